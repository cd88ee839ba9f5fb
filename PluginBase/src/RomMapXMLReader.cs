/*
 * Loads a ROM map XML file into the shared state inherited from RomMapXMLRWBase. GetTargetRomName
 * is a light pass that reads the declared encoding into XMLEncoding and returns the name on the
 * TOP element. ReadXMLFile reads the top comment, the ROM name and size, and the hex prefix. It
 * then reads the DATA subtree into XMLDataNodeTop through ReadDNODEXml and the PROGRAM entries
 * into ProgramNodeList through ReadPNODEXml, passing each node's values to ds. The DATA and
 * PROGRAM contents are re-parsed as separate documents under a dummy root whose declaration names
 * the encoding held in XMLEncoding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace PluginBase
{
    /// <summary>
    /// RomMap.xml読込みクラス
    /// </summary>
    public class RomMapXMLReader:RomMapXMLRWBase
    {
        /// <summary>
        /// public constructor
        /// </summary>
        public RomMapXMLReader()
        {
        }

        /// <summary>
        /// Romマップファイルから、TargetROMの名前を取り出す
        /// </summary>
        /// <param name="RomMapFilePath">Romマップファイルのパス名</param>
        /// <returns>ROM名</returns>
        public string GetTargetRomName(string RomMapFilePath)
        {
            string ret;

            // A missing file yields an empty string, which is the same result as a file with no
            // named TOP element or a failed read.
            if (File.Exists(RomMapFilePath) == false)
            {
                return string.Empty;
            }

            try
            {
                // XMLファイル読込オブジェクトの生成
                XmlReaderSettings rs = new XmlReaderSettings();
                // Comments must be kept, because the first comment in the file is the point where
                // the name search begins.
                rs.IgnoreComments = false;
                rs.IgnoreWhitespace = true;
                rs.ProhibitDtd = false;
                rs.XmlResolver = null;
                // The whole file is read into memory first, so the file itself is not held open
                // while parsing.
                XmlReader xr = XmlReader.Create(new System.IO.MemoryStream(System.IO.File.ReadAllBytes(RomMapFilePath)), rs);

                // xml文書の属性文字コードの取得
                while (xr.Read())
                {
                    // Only the attributes of the XML declaration are examined in this pass.
                    if (xr.NodeType == XmlNodeType.XmlDeclaration)
                    {
                        if (xr.HasAttributes == true)
                        {
                            for (int n=0; n < xr.AttributeCount; n++)
                            {
                                xr.MoveToAttribute(n);
                                if (xr.Name.ToLower() == RomMapXmlTag.ENCODING)
                                {
                                    if (xr.HasValue == true)
                                    {
                                        // This is the encoding that ReadXMLFile later writes into
                                        // its wrapper declarations; ReadXMLFile does not read the
                                        // declaration itself.
                                        XMLEncoding = xr.Value.ToString().Trim();
                                    }
                                }
                            }
                        }
                    }
                    else if (xr.NodeType == XmlNodeType.Comment)
                    {
                        // Stops at the first comment and the TOP search resumes from there; in a
                        // file with no comment, this loop reads to the end and the second loop
                        // finds nothing.
                        break;
                    }
                }

                // TOPのTargetROMの名前を読み込み
                while (xr.Read())
                {
                    if (xr.NodeType == XmlNodeType.Element)
                    {
                        if (xr.Name == RomMapXmlTag.TOP)
                        {
                            while (xr.MoveToNextAttribute())
                            {
                                if (xr.Name == RomMapXmlTag.NAME)
                                {
                                    ret = xr.Value.Trim();
                                    // Returns as soon as the first TOP element's name attribute is
                                    // found; later attributes and elements are not read.
                                    return ret;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown and reported as an empty string rather than rethrown.
                MessageBox.Show(ex.Message + "\r\n" + ex.StackTrace);
                return string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// ROMマップファイルを読込む
        /// </summary>
        /// <param name="RomMapFilePath">Romマップファイルのパス名</param>
        /// <returns>true:正常終了, false:異常終了</returns>
        public virtual bool ReadXMLFile(string RomMapFilePath)
        {
            // The data tree is emptied before the file check, so even a missing file leaves
            // XMLDataNodeTop with no children.
            XMLDataNodeTop.Nodes.Clear();

            if (File.Exists(RomMapFilePath) == false)
            {
                return false;
            }

            // The finally block calls ds.SetSubsetROMIndex after both a successful and a failed
            // parse, but not when the file was missing, because that return happens before the
            // try.
            try {
                // XMLファイル読込オブジェクトの生成
                XmlReaderSettings rs = new XmlReaderSettings();
                // Comments must be kept: the first comment is both the stop point of the skip
                // below and the source of RomMapTopComment.
                rs.IgnoreComments = false;
                rs.IgnoreWhitespace = true;
                rs.ProhibitDtd = false;
                rs.XmlResolver = null;
                XmlReader xr = XmlReader.Create(new System.IO.MemoryStream(System.IO.File.ReadAllBytes(RomMapFilePath)), rs);

                // xml文書の属性文字コードの取得
                while(xr.Read()) {
                    // This pass only skips ahead to the first comment node; XMLEncoding is not
                    // read here and keeps the value it already holds, for example one set by
                    // GetTargetRomName.
                    if (xr.NodeType == XmlNodeType.Comment) {
                        break;
                    }
                }

                // ファイル先頭のコメントを取得
                if (xr.NodeType == XmlNodeType.Comment) {
                        // The reader is still on a comment only if the loop broke on it; otherwise
                        // the stream has ended and RomMapTopComment keeps its previous value.
                        RomMapXMLInfo.RomMapTopComment = xr.Value;
                }

                // Elements are matched by name wherever they occur, with no check on how TOP,
                // ROMMAP, DATA and PROGRAM are nested.
                while(xr.Read())  {
                    // ROM MAP TOPチェック
                    if (xr.NodeType == XmlNodeType.Element) {
                        if (xr.Name == RomMapXmlTag.TOP) {
                            while(xr.MoveToNextAttribute()) {
                                if (xr.Name == RomMapXmlTag.NAME) {
                                    // The ROM size is kept as trimmed text here; the writer uses
                                    // RomSize to decide whether to write it back.
                                    RomMapXMLInfo.RomName = xr.Value.Trim();
                                }
                                else if (xr.Name == RomMapXmlTag.SIZE) {
                                    RomMapXMLInfo.RomSizeStr = xr.Value.Trim();
                                }
                            }
                        }

                        if (xr.Name == RomMapXmlTag.ROMMAP) {
                            while (xr.MoveToNextAttribute()) {
                                if (xr.Name == RomMapXmlTag.HEXPREFIX) {
                                    // The prefix is stored globally in UtilClass, so ROMMAP has to
                                    // come before PROGRAM for ReadPNODEXml to build program node
                                    // names with it.
                                    UtilClass.HexPrefix = xr.Value.Trim();
                                }
                            }
                        }

                        // DATAツリー情報取得
                        if (xr.Name == RomMapXmlTag.DATA) {
                            // Read before the attribute loop, which leaves the reader on an
                            // attribute.
                            bool IsEmptyElem = xr.IsEmptyElement;
                            while (xr.MoveToNextAttribute())  {
                                if (xr.Name == RomMapXmlTag.NAME) {
                                    XMLDataNodeTop.Name = xr.Value.Trim();
                                    XMLDataNodeTop.Text = xr.Value.Trim();
                                }
                            }

                            if (IsEmptyElem == false) {
                                // Moves the reader from the last attribute back to the DATA
                                // element, so that ReadInnerXml takes that element's content.
                                xr.MoveToContent();
                                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                                // The inner XML is wrapped in a declaration and a dummy root so it
                                // forms a document of its own; ReadDNODEXml then runs on a
                                // separate reader that ends at that root. ReadInnerXml also leaves
                                // the outer reader on the node after DATA's end tag, so a PROGRAM
                                // element that follows directly is caught by the PROGRAM check
                                // below in this same pass.
                                sb.Append("<?xml version=\"1.0\" encoding=\"" + XMLEncoding + "\"?><dummy>");
                                sb.Append(xr.ReadInnerXml());
                                sb.Append("</dummy>");
                                XmlReader xr1 = XmlReader.Create(new System.IO.StringReader(sb.ToString()));
                                xr1.MoveToContent();
                                // xr1 now sits on the dummy root, and each top-level DNODE is
                                // added under XMLDataNodeTop.
                                ReadDNODEXml(xr1, ref XMLDataNodeTop);
                            }
                        }

                        // プログラムツリー情報取得
                        if (xr.Name == RomMapXmlTag.PROGRAM) {
                            bool IsEmptyElem = xr.IsEmptyElement;
                            while (xr.MoveToNextAttribute()) {
                                if (xr.Name == RomMapXmlTag.SORT) {
                                    // A SORT value of 1 turns on per-bank sorting and any other
                                    // number turns it off; a non-numeric value throws and ends the
                                    // whole read through the catch below.
                                    if (int.Parse(xr.Value) == 1) {
                                        RomMapXMLInfo.ProgramPartSort = true;
                                    }
                                    else {
                                        RomMapXMLInfo.ProgramPartSort = false;
                                    }
                                }
                                else if (xr.Name == RomMapXmlTag.BASEBANK) {
                                    // A base bank that fails SFCDisasm.CheckBankStr is ignored and
                                    // the previous ROMBaseBank stays in place.
                                    if (SFCDisasm.CheckBankStr(xr.Value)) {
                                        RomMapXMLInfo.ROMBaseBank = xr.Value;
                                        SFCDisasm.SetROMBaseBank(RomMapXMLInfo.ROMBaseBank);
                                    }
                                }
                                else if (xr.Name == RomMapXmlTag.NAME) {
                                    RealProgramNodeTop.Name = xr.Value.Trim();
                                    RealProgramNodeTop.Text = xr.Value.Trim();
                                }
                            }

                            // An empty PROGRAM element only applies its attributes and adds no
                            // program entries.
                            if (IsEmptyElem == false) {
                                xr.MoveToContent();
                                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                                sb.Append("<?xml version=\"1.0\" encoding=\"" + XMLEncoding + "\"?><dummy>");
                                sb.Append(xr.ReadInnerXml());
                                sb.Append("</dummy>");
                                XmlReader xr1 = XmlReader.Create(new System.IO.StringReader(sb.ToString()));
                                xr1.MoveToContent();
                                // Program entries are collected as a flat list in ProgramNodeList,
                                // not as children of RealProgramNodeTop.
                                ReadPNODEXml(xr1, ref ProgramNodeList);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex) {
                // Any failure is shown and reported as false; nodes already read before the
                // failure stay in the trees.
                MessageBox.Show(ex.Message + "\r\n" + ex.StackTrace);
                return false;
            }
            finally { ds.SetSubsetROMIndex(); }
        }

        /// <summary>
        /// DNODE要素情報をXMLから取得する
        /// </summary>
        /// <param name="xr">XmlReaderオブジェクト</param>
        /// <param name="xmltn">DNODEの親Node</param>
        protected void ReadDNODEXml(XmlReader xr, ref ROMTreeDataNode xmltn)
        {
            // Each call handles one DNODE and its attributes, then recurses for that node's
            // children and again for its next sibling, with all calls sharing one reader. A call
            // returns once the reader stands on a DNODE end tag, an empty element or the DATA end
            // tag.
            bool ShowTreeFlag = true;

            do
            {
                if ( xr.NodeType == XmlNodeType.Element || xr.NodeType == XmlNodeType.EndElement )
                {
                    // DNODE情報を取得
                    if ( xr.NodeType == XmlNodeType.Element && xr.Name == RomMapXmlTag.DNODE)
                    {
                        // Read while the reader is still on the element, before the attribute loop
                        // moves it away.
                        bool IsEmptyElem = xr.IsEmptyElement;
                        ROMTreeDataNode tn = new ROMTreeDataNode();
                        // Reset for each DNODE because the flag is declared outside the do-while
                        // loop and would otherwise carry over from the previous node.
                        ShowTreeFlag = true;

                        // DNODE Attribute属性値を取得する
                        string Type = string.Empty;
                        // -1 is the sentinel tested below for a missing START attribute; end, size
                        // and count default to 0.
                        int start = -1;
                        int end = 0;
                        int size = 0;
                        int count = 0;
                        while ( xr.MoveToNextAttribute() )
                        {
                            if ( xr.Name == RomMapXmlTag.TYPE)
                            {
                                Type = xr.Value.Trim();
                            }
                            else if ( xr.Name == RomMapXmlTag.NAME)
                            {
                                tn.Name = xr.Value.Trim();
                                tn.Text = tn.Name;
                            }
                            else if ( xr.Name == RomMapXmlTag.SHOWTREE)
                            {
                                // Only the exact value "0" hides a node; any other value, or a
                                // missing attribute, leaves it shown.
                                if ( xr.Value == "0" ) { ShowTreeFlag=false; }
                            }
                            else if ( xr.Name == RomMapXmlTag.START)
                            {
                                start = UtilClass.ParseInt(xr.Value);
                            }
                            else if ( xr.Name == RomMapXmlTag.END)
                            {
                                end = UtilClass.ParseInt(xr.Value);
                            }
                            else if ( xr.Name == RomMapXmlTag.SIZE)
                            {
                                size = UtilClass.ParseInt(xr.Value);
                            }
                            else if ( xr.Name == RomMapXmlTag.COUNT)
                            {
                                count = UtilClass.ParseInt(xr.Value);
                            }
                        }

                        bool nodereadflag = false;
                        if ( ShowTreeFlag == true )
                        {
                            xmltn.Nodes.Add(tn);
                        }
                        else
                        {
                            // Nodeを表示しない場合はNoShowTreeNode属性
                            NoShowTreeNode noShowNode = new NoShowTreeNode();
                            // The hidden entry is a NoShowTreeNode copy holding just the name and
                            // text, while tn remains the node passed to ds and to the child
                            // recursion below.
                            noShowNode.Name = tn.Name;
                            noShowNode.Text = tn.Text;
                            xmltn.Nodes.Add(noShowNode);
                        }

                        if ( start != -1 ) // データ情報がないのはそのディレクトリのみの意味
                        {
                            // The result decides how children are reached: true recurses on the
                            // reader where the call left it, while false falls back to searching
                            // for a descendant DNODE.
                            nodereadflag = ds.SetDataTableInfo(xr,Type,tn.Name,start,end,size,count,IsEmptyElem,0);
                        }
                        if ( nodereadflag == true )
                        {
                            ReadDNODEXml(xr, ref tn);
                        }
                        else if ( xr.IsEmptyElement == false)
                        {
                            // After the attribute loop the reader sits on an attribute;
                            // MoveToContent returns it to the owning element, so ReadToDescendant
                            // searches this DNODE's children.
                            while ( xr.NodeType != XmlNodeType.Element && xr.NodeType != XmlNodeType.EndElement)
                            {
                                xr.MoveToContent();
                            }
                            if ( xr.ReadToDescendant(RomMapXmlTag.DNODE) == true )
                            {
                                ReadDNODEXml(xr, ref tn);
                            }
                        }
                        // The next sibling is handled by a recursive call with the same parent, so
                        // the recursion depth grows with the number of siblings as well as with
                        // nesting.
                        if ( xr.ReadToNextSibling(RomMapXmlTag.DNODE) == true )
                        {
                            ReadDNODEXml(xr, ref xmltn);
                        }
                    }

                    // These exits end the current level; the caller then carries on from wherever
                    // the shared reader now stands.
                    if ( xr.NodeType == XmlNodeType.EndElement && xr.Name == RomMapXmlTag.DNODE) { return; }
                    if ( xr.NodeType == XmlNodeType.Element && xr.IsEmptyElement) { return; }
                    if ( xr.NodeType == XmlNodeType.EndElement && xr.Name == RomMapXmlTag.DATA) { return; }
                }
            } while (xr.Read() );
        }

        /// <summary>
        /// PNODE要素情報をXMLから取得する
        /// </summary>
        /// <param name="xr">XmlReaderオブジェクト</param>
        /// <param name="tnlist">PNODEを追加するNodeのリスト</param>
        protected void ReadPNODEXml(XmlReader xr, ref List<TreeNode> tnlist)
        {
            // Scans every remaining node and turns each PNODE element into one flat TreeNode; a
            // nested PNODE is added to the same list, not as a child.
            do
            {
                if ( xr.NodeType == XmlNodeType.Element || xr.NodeType == XmlNodeType.EndElement )
                {
                    // PNODE情報を取得
                    if ( xr.NodeType == XmlNodeType.Element && xr.Name == RomMapXmlTag.PNODE)
                    {
                        bool IsEmptyElem = xr.IsEmptyElement;
                        // The tree node receives only a name; start, end and the flags go to ds
                        // instead.
                        TreeNode tn = new TreeNode();

                        // Name, start, end 属性値を取得する
                        string label = "";
                        // Defaults used when an attribute is missing: start and end 0, call type
                        // 3, m and x false, and both post states Nochange.
                        int start = 0;
                        int end = 0;
                        int ct = 3;
                        bool m = false;
                        bool x = false;

                        PostmxState post_m = PostmxState.Nochange;
                        PostmxState post_x = PostmxState.Nochange;

                        while ( xr.MoveToNextAttribute() )
                        {
                            if ( xr.Name == RomMapXmlTag.NAME)
                            {
                                label = xr.Value.Trim();
                            }
                            else if ( xr.Name == RomMapXmlTag.START) {
                                start = UtilClass.ParseInt(xr.Value); }
                            else if ( xr.Name == RomMapXmlTag.END) {
                                end = UtilClass.ParseInt(xr.Value); }
                            else if ( xr.Name == RomMapXmlTag.CALLTYPE) {
                                // Only "2" changes the call type; any other value keeps 3.
                                if ( xr.Value == "2" )
                                {
                                    ct=2;
                                }
                            }
                            else if ( xr.Name == RomMapXmlTag.M) {
                                if ( xr.Value == "1") { m=true; }
                            }
                            else if ( xr.Name == RomMapXmlTag.X) {
                                if ( xr.Value == "1") { x=true; }
                            }
                            else if ( xr.Name == RomMapXmlTag.Post_M) {
                                // Values other than "1" and "0" leave the post state at Nochange,
                                // and the same rule applies to post_x.
                                if ( xr.Value == "1") { post_m = PostmxState.mxTrue; }
                                else if (xr.Value=="0") { post_m = PostmxState.mxFalse; }
                            }
                            else if ( xr.Name == RomMapXmlTag.Post_X) {
                                if ( xr.Value == "1") { post_x = PostmxState.mxTrue; }
                                else if (xr.Value=="0") { post_x = PostmxState.mxFalse; }
                            }
                        }
                        
                        // The name combines the hex prefix, the six-digit start and the label;
                        // with prefix "$", start 0x8000 and label "Init" it is "$008000 Init", and
                        // when there is no label the trailing space is trimmed.
                        tn.Name = (UtilClass.HexPrefix + start.ToString("X6") + " " + label).Trim();
                        tn.Text = tn.Name;
                        ds.SetProgramInfo(xr,label, start, end, ct, m, x, post_m, post_x, IsEmptyElem, 0);
                        tnlist.Add(tn);                        
                    }
                }
            } while (xr.Read() );
        }
    }
}
