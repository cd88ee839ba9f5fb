/*
 * Writes the ROM map XML file that RomMapXMLReader reads back. The file holds a top comment and a
 * TOP element with the ROM name and an optional size; inside TOP, a ROMMAP element carries the hex
 * prefix, a DATA tree and a PROGRAM list. WriteXMLFile drives the output. ExportDataXml writes
 * each data tree node as a nested DNODE, looking up its BinaryPosition and TableDefinition in ds
 * by the node's text, and ExportDataXmlCore adds one ELEM per field. ExportProgramXml gathers
 * program entries from ds, either bank by bank or as one range, and ExportPNODEXml writes a PNODE
 * for each entry.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace PluginBase
{
    /// <summary>
	/// XmlDocumentによる ROMマップファイル作成用クラス
	/// </summary>
    public class RomMapXMLWriter:RomMapXMLRWBase
	{
        /// <summary>
        /// public constructor
        /// </summary>
        public RomMapXMLWriter() {}

		/// <summary>
		/// ROMマップファイルの書き込み
		/// </summary>
		/// <param name="FileName">書き出すファイルのパス名</param>
        public virtual void WriteXMLFile(string FileName)
		{
            XmlWriterSettings ws = new XmlWriterSettings();
            // The file is written in the encoding named by XMLEncoding, the same name the reader
            // places in its wrapper declarations; an unknown name throws here, outside the try
            // block.
            ws.Encoding = System.Text.Encoding.GetEncoding(XMLEncoding);
            ws.Indent = true;
            ws.IndentChars="  ";
            ws.CloseOutput = true;

            // Created outside the try, so a failure to open the file reaches the caller instead of
            // the message box.
            XmlWriter xw = XmlWriter.Create(FileName, ws);

            try
            {
                // The top comment is written even when empty; without any comment, ReadXMLFile's
                // first loop would read past every element.
                xw.WriteStartDocument();

                // Top Comment 書き出し
                xw.WriteComment(RomMapXMLInfo.RomMapTopComment);
                xw.WriteStartElement(RomMapXmlTag.TOP);
                xw.WriteAttributeString(RomMapXmlTag.NAME, "", RomMapXMLInfo.RomName);

                // 指定した場合にのみ、size属性を記録/16進はA1などをAN1変換して符号が混じるためそれを避けている
                if (RomMapXMLInfo.RomSize != -1) {
                    xw.WriteAttributeString(RomMapXmlTag.SIZE, "", RomMapXMLInfo.RomSizeStr);
                }

                // ROMMAP ツリー出力
                xw.WriteStartElement(RomMapXmlTag.ROMMAP);
                // The reader stores this prefix in UtilClass.HexPrefix before it reads PROGRAM,
                // where the prefix is used in program node names.
                xw.WriteAttributeString(RomMapXmlTag.HEXPREFIX, string.Empty, UtilClass.HexPrefix);

                // ROMマップ DATA ツリー出力
                xw.WriteStartElement(RomMapXmlTag.DATA);
                xw.WriteAttributeString(RomMapXmlTag.NAME, "", XMLDataNodeTop.Text);
                // Only the children of XMLDataNodeTop are written as DNODEs; the top node itself
                // contributes just the DATA name.
                foreach (TreeNode tn1 in XMLDataNodeTop.Nodes) {
                    ExportDataXml(xw, tn1);
                }
                xw.WriteEndElement(); // DATA

                // ROMマップ プログラム ツリー出力
                xw.WriteStartElement(RomMapXmlTag.PROGRAM);
                xw.WriteAttributeString(RomMapXmlTag.NAME, "", RealProgramNodeTop.Text);
                // SORT is written only when it is true; on reading, a missing SORT leaves
                // ProgramPartSort at its current value.
                if (RomMapXMLInfo.ProgramPartSort) {
                    xw.WriteAttributeString(RomMapXmlTag.SORT, string.Empty, "1");
                }
                if (RomMapXMLInfo.ROMBaseBank != string.Empty) {
                    xw.WriteAttributeString(RomMapXmlTag.BASEBANK, string.Empty, RomMapXMLInfo.ROMBaseBank);
                }
                ExportProgramXml(xw, RomMapXMLInfo.ProgramPartSort);
                xw.WriteEndElement(); // PROGRAM

                xw.WriteEndElement(); // ROMMAP
                xw.WriteEndElement(); // TOP
            }
            catch(Exception ex)
            {
                // Errors are only shown, and whatever was written so far stays in the file; the
                // finally block still closes the writer.
                MessageBox.Show(ex.Message);
            }
            finally
            {
                xw.Close();
            }
			return;
		}

        /// <summary>
        /// データ部を書き出し用XMLに落す
        /// </summary>
        /// <param name="xw">XmlWriterオブジェクト</param>
        /// <param name="node">処理対象のツリーノード</param>
        protected void ExportDataXml(XmlWriter xw, TreeNode node)
        {
            bool ShowTree = true;

            xw.WriteStartElement(RomMapXmlTag.DNODE);
            xw.WriteAttributeString(RomMapXmlTag.NAME, string.Empty, node.Text);

            // Both lookups are keyed by the node's display text.
            BinaryPosition bp = ds.GetBP(node.Text);
            TableDefinition td = ds.GetTableDefinition(node.Text);

            // Nodeを表示しない場合
            if (node is NoShowTreeNode) { ShowTree = false; }

            // A node without a BinaryPosition is written with its name only; the reader then finds
            // no START, keeps start at -1 and treats the node as a folder.
            if (bp != null) // DATATableをもっているNode
            {
                xw.WriteAttributeString(RomMapXmlTag.TYPE, string.Empty, bp.Type.TypeName);
                // Start and end are written as 0x followed by six hex digits, so 0x1234 becomes
                // "0x001234"; size and count go through UtilClass.FormatHex.
                xw.WriteAttributeString(RomMapXmlTag.START, string.Empty, "0x"+bp.StartPos.ToString("X6"));
                xw.WriteAttributeString(RomMapXmlTag.END, string.Empty, "0x"+bp.EndPos.ToString("X6"));
                xw.WriteAttributeString(RomMapXmlTag.SIZE, string.Empty, "0x"+UtilClass.FormatHex(bp.ElementSize));
                xw.WriteAttributeString(RomMapXmlTag.COUNT, string.Empty, "0x"+UtilClass.FormatHex(bp.ElementCount));
                if ( ShowTree == false )
                {
                    xw.WriteAttributeString(RomMapXmlTag.SHOWTREE, string.Empty, "0");
                }
                // Field entries are written before the child DNODEs, so each DNODE lists its ELEM
                // entries first.
                ExportDataXmlCore(xw,td,ShowTree);
            }
            else
            {
                if ( ShowTree == false )
                {
                    xw.WriteAttributeString(RomMapXmlTag.SHOWTREE, string.Empty, "0");
                }
            }

            // Node以下Generation処理
            foreach ( TreeNode node1 in node.Nodes )
			{
				// Children are written inside this DNODE, so the nesting in the file mirrors the
				// tree; a NoShowTreeNode is written like any other node but carries SHOWTREE 0.
				ExportDataXml(xw, node1);
			}
			xw.WriteEndElement(); // DNODE
		}

        /// <summary>
        /// DATACORE部を書き出し用XMLに落す
        /// </summary>
        /// <param name="xw">XmlWriterオブジェクト</param>
        /// <param name="td">指定したDATATableへのリファレンス</param>
        /// <param name="ShowTree">ファイルツリーに表示する場合はture、そうでなければfalse</param>
        protected void ExportDataXmlCore(XmlWriter xw, TableDefinition td, bool ShowTree)
        {
            // A null table definition writes nothing, and the DNODE then has no ELEM children.
            if (td != null)
            {
                for (int i = 0; i < td.Count; i++)
                {
                    FieldDefinition fd = td[i];
                    ScmElem scm = fd.Scm;
                    xw.WriteStartElement(RomMapXmlTag.ELEM);
                    xw.WriteAttributeString(RomMapXmlTag.NAME, string.Empty, scm.name);
                    xw.WriteAttributeString(RomMapXmlTag.TYPE, string.Empty, scm.type.TypeName);

                    // Position attributes are written only for types that report HasBytePosInfo,
                    // and each one only when it is 0 or more, so a negative value means the
                    // attribute is absent.
                    if (scm.type.HasBytePosInfo())
                    {
                        if (scm.bytepos >= 0)
                        {
                            xw.WriteAttributeString(RomMapXmlTag.BYTEPOS, string.Empty, scm.bytepos.ToString());
                        }
                        if (scm.bitpos >= 0)
                        {
                            xw.WriteAttributeString(RomMapXmlTag.BITPOS, string.Empty, scm.bitpos.ToString());
                        }
                        if (scm.bitsize >= 0)
                        {
                            xw.WriteAttributeString(RomMapXmlTag.BITSIZE, string.Empty, scm.bitsize.ToString());
                        }
                    }

                    // Extra type information is written by the addinfo object itself, directly
                    // into the open ELEM.
                    if (scm.type.HasAdditionalInfo() && scm.addinfo != null)
                    {
                        scm.addinfo.WriteAdditionalInfoToXML(xw);
                    }

                    ViewElem sbx = fd.View;
                    // A VIEW child is written only when the view's dft flag is false; inside it,
                    // an attribute appears only when it differs from the value tested here: width
                    // 0, empty format or relation, alignments other than right and center, frozen
                    // and read-only false, visible true.
                    if (sbx.dft == false)
                    {
                        xw.WriteStartElement(RomMapXmlTag.VIEW);
                        if (sbx.width != 0)
                        {
                            xw.WriteAttributeString(RomMapXmlTag.WIDTH, string.Empty, sbx.width.ToString());
                        }

                        if (sbx.fmt != string.Empty)
                        {
                            xw.WriteAttributeString(RomMapXmlTag.FORMAT, string.Empty, sbx.fmt);
                        }

                        // A relation also writes its elem value, and its display text goes under
                        // the NAME tag on VIEW.
                        if (sbx.rel != string.Empty)
                        {
                            xw.WriteAttributeString(RomMapXmlTag.RELATION, string.Empty, sbx.rel);
                            xw.WriteAttributeString(RomMapXmlTag.attELEM, string.Empty, sbx.elem);
                            xw.WriteAttributeString(RomMapXmlTag.NAME, string.Empty, sbx.disp);
                        }
                        
                        if (sbx.al == DataGridViewContentAlignment.MiddleRight)
                        {
                            xw.WriteAttributeString(RomMapXmlTag.ALIGN, string.Empty, "right");
                        }
                        else if (sbx.al == DataGridViewContentAlignment.MiddleCenter)
                        {
                            xw.WriteAttributeString(RomMapXmlTag.ALIGN, string.Empty, "center");
                        }

                        if (sbx.frz == true)
                        {
                            xw.WriteAttributeString(RomMapXmlTag.FROZEN, string.Empty, bool.TrueString);
                        }
                        if (sbx.ro == true)
                        {
                            xw.WriteAttributeString(RomMapXmlTag.READONLY, string.Empty, bool.TrueString);
                        }
                        if (sbx.vi == false)
                        {
                            xw.WriteAttributeString(RomMapXmlTag.VISIBLE, string.Empty, bool.FalseString);
                        }
                        xw.WriteEndElement();
                    }
                    
                    // Closes the ELEM opened at the top of the loop.
                    xw.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// プログラムを書き出し用XMLに落す
        /// </summary>
        /// <param name="xw">XmlWriterオブジェクト</param>
        /// <param name="ProgramPartSort">バンクごとに情報を処理するかどうか</param>
		protected void ExportProgramXml(XmlWriter xw, bool ProgramPartSort)
		{
            if (ProgramPartSort == true)
            {
                // Sorted output walks 96 banks of 65536 bytes each, up to 0x5FFFFF in total; bank
                // 2, for example, covers 0x020000 to 0x02FFFF. An empty bank writes nothing, and
                // every other bank is preceded by a comment of "SR:BANK " plus the hex prefix and
                // two hex digits, such as 02.
                for (int n = 0; n < 96; n++)
                {
                    System.Collections.Generic.List<ROMIndexElem> ar = ds.GetProgramInfo(n * 65536, n * 65536 + 65535, ProgramPartSort);
                    if (ar == null || ar.Count == 0)
                    {
                        continue;
                    }
                    xw.WriteComment("SR:BANK " + UtilClass.HexPrefix + n.ToString("X2"));
                    ExportPNODEXml(xw, ar);
                }
            }
            else
            {
                // Unsorted output asks ds for the single range from 0 to RomSize.
                System.Collections.Generic.List<ROMIndexElem> ar = ds.GetProgramInfo(0, RomMapXMLInfo.RomSize, ProgramPartSort);
                ExportPNODEXml(xw, ar);
            }
		}
        
        /// <summary>
        /// ROMINDEXをXML書出しするルーチン
        /// </summary>
        /// <param name="xw">Xml書出しオブジェクト</param>
        /// <param name="ar">RomIndexのArrayList</param>
        protected void ExportPNODEXml(XmlWriter xw, System.Collections.Generic.List<ROMIndexElem> ar)
        {
            foreach (ROMIndexElem obj in ar)
            {
                // Entries whose SR info is marked AutoDis are skipped and never written to the
                // file.
                SRIndexElem sri = ds.GetSRInfo(obj.startpos);
                if (sri.AutoDis == true)
                {
                    continue;
                }

                xw.WriteStartElement(RomMapXmlTag.PNODE);
                xw.WriteAttributeString(RomMapXmlTag.NAME, string.Empty, UtilClass.GetSRName(obj.name));
                // On reading, a CALLTYPE of "2" gives call type 2 and any other value gives 3.
                xw.WriteAttributeString(RomMapXmlTag.CALLTYPE, string.Empty, sri.CallType.ToString());
                xw.WriteAttributeString(RomMapXmlTag.START, string.Empty, "0x" + obj.startpos.ToString("X6"));
                xw.WriteAttributeString(RomMapXmlTag.END, string.Empty, "0x" + obj.endpos.ToString("X6"));
                // m and x are written only when true, since the reader defaults both to false.
                if (sri.m == true)
                {
                    xw.WriteAttributeString(RomMapXmlTag.M, string.Empty, "1");
                }
                if (sri.x == true)
                {
                    xw.WriteAttributeString(RomMapXmlTag.X, string.Empty, "1");
                }
                // A post state is written only when its numeric value is above zero, with mxTrue
                // written as "1" and any other such state as "0"; on reading, a missing attribute
                // becomes Nochange.
                if ((int)sri.post_m > 0)
                {
                    if (sri.post_m == PostmxState.mxTrue)
                    {
                        xw.WriteAttributeString(RomMapXmlTag.Post_M, string.Empty, "1");
                    }
                    else
                    {
                        xw.WriteAttributeString(RomMapXmlTag.Post_M, string.Empty, "0");
                    }
                }
                if ((int)sri.post_x > 0)
                {
                    if (sri.post_x == PostmxState.mxTrue)
                    {
                        xw.WriteAttributeString(RomMapXmlTag.Post_X, string.Empty, "1");
                    }
                    else
                    {
                        xw.WriteAttributeString(RomMapXmlTag.Post_X, string.Empty, "0");
                    }
                }

                if (sri.ArgList != null)
                {
                    // Arguments are written in order as ARGS children and stop at the first blank
                    // one, the same rule CreateBP applies when copying them into a BinaryPosition.
                    for (int n = 0; n < sri.ArgList.Count; n++)
                    {
                        if (sri.ArgList[n].Trim().Length == 0) break;

                        xw.WriteStartElement(RomMapXmlTag.ARGS);
                        xw.WriteString(sri.ArgList[n].ToString());
                        xw.WriteEndElement();
                    }
                }
                xw.WriteEndElement();
            }           
        }
	}
}
