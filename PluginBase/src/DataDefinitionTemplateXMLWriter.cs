/*
 * Writes a data-definition template: an XML file whose root is a single DNODE with an empty name,
 * type 1 and "0x0" start, end, size and count. Inside that root it holds one ELEM entry per field
 * of the TableDefinition given through SetTableDefinition. The field entries come from the
 * inherited ExportDataXmlCore, with the tree flag set to true.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace PluginBase
{
    public class DataDefinitionTemplateXMLWriter:RomMapXMLWriter
    {
        private TableDefinition td;

        /// <summary>
        /// public constructor
        /// </summary>
        public DataDefinitionTemplateXMLWriter()
        {
        }

        public void SetTableDefinition(TableDefinition td)
        {
            this.td = td;
        }

		/// <summary>
		/// Unlike the full ROM map writer, this writes the top comment only when it is not blank.
		/// </summary>
		public override void WriteXMLFile(string FileName)
		{
            XmlWriterSettings ws = new XmlWriterSettings();
            ws.Encoding = System.Text.Encoding.GetEncoding(XMLEncoding);
            ws.Indent = true;
            ws.IndentChars="  ";
            ws.CloseOutput = true;

            XmlWriter xw = XmlWriter.Create(FileName, ws);

            try
            {
                xw.WriteStartDocument();

                if (RomMapXMLInfo.RomMapTopComment.Trim() != string.Empty)
                {
                    xw.WriteComment(RomMapXMLInfo.RomMapTopComment);
                }

                xw.WriteStartElement(RomMapXmlTag.DNODE);
                xw.WriteAttributeString(RomMapXmlTag.NAME, string.Empty, string.Empty);
                xw.WriteAttributeString(RomMapXmlTag.TYPE, string.Empty, "1");
                xw.WriteAttributeString(RomMapXmlTag.START, string.Empty, "0x0");
                xw.WriteAttributeString(RomMapXmlTag.END, string.Empty, "0x0");
                xw.WriteAttributeString(RomMapXmlTag.SIZE, string.Empty, "0x0");
                xw.WriteAttributeString(RomMapXmlTag.COUNT, string.Empty, "0x0");

                // With td null, ExportDataXmlCore writes nothing and the root DNODE gets no ELEM
                // children.
                ExportDataXmlCore(xw, td, true);
                xw.WriteEndElement(); // DNODE
            }
            catch(Exception ex)
            {
                // Errors are only shown; the finally block still closes the writer, and because
                // CloseOutput is set, closing the writer also closes the file.
                MessageBox.Show(ex.Message);
            }
            finally
            {
                xw.Close();
            }
		}
    }
}
