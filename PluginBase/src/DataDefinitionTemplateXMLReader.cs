/*
 * Reads a data-definition template file into the inherited state. For each DNODE element the
 * reader reaches, its name attribute is copied into XMLDataNodeTop. If the element has content,
 * the reader is moved to its first nested DNODE and handed to ds.SetDataFormatAndView together
 * with the table definition held in td. SetScmandViewDT should be called first so that td holds
 * the target definition.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace PluginBase
{
    public class DataDefinitionTemplateXMLReader:RomMapXMLReader
    {
        private TableDefinition td;

        /// <summary>
        /// public constructor
        /// </summary>
        public DataDefinitionTemplateXMLReader()
        {
        }

        public void SetScmandViewDT(TableDefinition td)
        {
            this.td = td;
        }

        /// <summary>
        /// Replaces the full ROM map reading; unlike the base version, this one does not clear
        /// XMLDataNodeTop first and does not call ds.SetSubsetROMIndex at the end.
        /// </summary>
        public override bool ReadXMLFile(string RomMapFilePath)
        {
            if (File.Exists(RomMapFilePath) == false)
            {
                return false;
            }

            try
            {
                // XMLファイル読込オブジェクトの生成
                XmlReaderSettings rs = new XmlReaderSettings();
                rs.IgnoreComments = false;
                rs.IgnoreWhitespace = true;
                rs.ProhibitDtd = false;
                rs.XmlResolver = null;
                XmlReader xr = XmlReader.Create(new MemoryStream(File.ReadAllBytes(RomMapFilePath)), rs);

                while (xr.Read())
                {
                    // DNODEチェック
                    if ((xr.NodeType == XmlNodeType.Element) && ( xr.Name == RomMapXmlTag.DNODE) )
                    {
                        // Read while the reader is still on the element, before the attribute loop
                        // moves it onto an attribute.
                        bool IsEmptyElem = xr.IsEmptyElement;
                        while (xr.MoveToNextAttribute())
                        {
                            if (xr.Name == RomMapXmlTag.NAME)
                            {
                                XMLDataNodeTop.Name = xr.Value.Trim();
                                XMLDataNodeTop.Text = xr.Value.Trim();
                            }
                        }

                        if (IsEmptyElem == false)
                        {
                            xr.ReadToDescendant(RomMapXmlTag.DNODE);
                            // td is passed by reference, so the call may replace the definition
                            // this reader holds.
                            ds.SetDataFormatAndView(string.Empty, xr, string.Empty,ref td);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any read or parse error is shown in a message box and reported as false instead
                // of being rethrown.
                MessageBox.Show(ex.Message + "\r\n" + ex.StackTrace);
                return false;
            }
        }
    }
}
