/*
 * Keeps a ROM map over a byte image and turns its regions into editable tables. Definitions come
 * in through SetDataTableInfo and SetProgramInfo while a map is read, and SetSubsetROMIndex must
 * run after that to attach deferred sub-entries. Regions live in ROMIndexTable keyed by start
 * address, subroutine details in SRIndexTable, and table layouts in TDIndexTable keyed by table
 * name. ReloadROMImage then auto-disassembles subroutines found through pointer fields and fills
 * every gap with empty records. Rows are parsed from ar into DataDT tables, and edits are written
 * back into ar. Moves and resizes rebuild the empty records around the changed range.
 */
using System;
using System.IO;
using System.Data;
using System.Collections;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using Microsoft.VisualBasic.FileIO;

namespace PluginBase
{
    public class ROMDataSet : DataSet
    {
        public static string ROMIndex = "ROM索引";

        /// <summary>
        /// Shared by every instance. ParseOneRowSRAutoDisasm adds program tree nodes through it and
        /// RemoveSRDefinition removes them, so it must be set before either runs.
        /// </summary>
        public static ISFCEditorPluginHost PluginHost;

        /// <summary>
        /// Timing report rebuilt by each ReloadROMImage call, with one CRLF-terminated line per
        /// phase.
        /// </summary>
        public string TimeBD;

        /// <summary>
        /// Region index keyed by start position; each entry spans startpos..endpos inclusive and
        /// may be a data table, a subroutine or an empty gap. The constructor does not create it,
        /// so it must be assigned before any method here uses it.
        /// </summary>
        public ROMIndexDictionary ROMIndexTable;

        /// <summary>
        /// Subroutine details keyed by start address, with a reference count per entry so that one
        /// subroutine can be reached from several pointers.
        /// </summary>
        public SRIndexDictionary SRIndexTable = new SRIndexDictionary();

        /// <summary>
        /// Table layouts keyed by table name. The constructor does not create it, so it must be
        /// assigned before any lookup by name.
        /// </summary>
        public TableDefinitionDictionary TDIndexTable;

        /// <summary>
        /// Byte list that every row read, field write, move, resize and disassembly step indexes by
        /// absolute address.
        /// </summary>
        public ByteArrayList ar;

        /// <summary>
        /// Region types and field types; both are created in the constructor before
        /// PreparePreDefineDTs runs, so an override can fill them.
        /// </summary>
        public DefinedTypeDictionary TypeTable;
        public DefinedFieldTypeDictionary FieldTypeTable;

        /// <summary>
        /// True only while DisassembleSRs runs. Its negation is passed as AdjustPos, so bulk
        /// disassembly skips the per-entry empty-area rebuild and leaves it to the single
        /// MakeEmptyArea pass that ReloadROMImage runs afterwards.
        /// </summary>
        protected bool InitDisasm;

        /// <summary>
        /// Holds entries of the DataInPart type collected while a map is read, until
        /// SetSubsetROMIndex attaches them to the entry at the same start address.
        /// </summary>
        private List<ROMIndexElem> tmpList = new List<ROMIndexElem>();

        #region constructor/initrecords

        /// <summary>
        /// The two type dictionaries are created first, because PreparePreDefineDTs is virtual and
        /// an override fills them. The override runs before any derived constructor body.
        /// </summary>
        public ROMDataSet()
        {
            TypeTable = new DefinedTypeDictionary();
            FieldTypeTable = new DefinedFieldTypeDictionary();
            PreparePreDefineDTs();
        }

        /// <summary>
        /// Empty hook for subclasses that register predefined types.
        /// </summary>
        protected virtual void PreparePreDefineDTs()
        {
        }

        #endregion


        #region General Informations XML Operations

        /// <summary>
        /// A table counts as present when it is loaded in Tables or only defined in TDIndexTable,
        /// since definitions exist before their data is read.
        /// </summary>
        public virtual bool ContainsTable(string str)
        {
            if (Tables.Contains(str))
                return true;
            if (TDIndexTable.ContainsKey(str))
                return true;
            return false;
        }

        /// <summary>
        /// Loaded table names come first, then defined names. A table that is both loaded and
        /// defined appears twice in the list.
        /// </summary>
        public virtual List<string> GetTableNames()
        {
            List<string> tmpList = new List<string>();
            for (int i = 0; i < Tables.Count; i++)
                tmpList.Add(Tables[i].TableName);
            foreach (var item in TDIndexTable)
                tmpList.Add(item.Key);
            return tmpList;
        }

        /// <summary>
        /// If a loaded table lacks the column, the check still falls through to the definition's
        /// field names.
        /// </summary>
        public virtual bool ContainsField(string TableName, string Field)
        {
            if (Tables.Contains(TableName) && Tables[TableName].Columns.Contains(Field))
                return true;
            if (TDIndexTable.ContainsKey(TableName))
            {
                TableDefinition td = TDIndexTable[TableName];
                for (int i = 0; i < td.Count; i++)
                    if (td[i].Scm.name == Field)
                        return true;
            }
            return false;
        }

        /// <summary>
        /// The loaded table's columns win over the definition. An unknown table name gives an empty
        /// list.
        /// </summary>
        public List<string> GetFieldNames(string TableName)
        {
            List<string> lstr = new List<string>();
            if (Tables.Contains(TableName))
            {
                for (int j = 0; j < Tables[TableName].Columns.Count; j++)
                    lstr.Add(Tables[TableName].Columns[j].ColumnName);
            }
            else if (TDIndexTable.ContainsKey(TableName))
            {
                for (int j = 0; j < TDIndexTable[TableName].Count; j++)
                    lstr.Add(TDIndexTable[TableName][j].Scm.name);
            }
            return lstr;
        }

        /// <summary>
        /// Adds the six fixed region types in a fixed order, each as a row of display text and type
        /// object, so dt must already have two matching columns.
        /// </summary>
        public virtual void GetROMIndexTypeInROMIndex(ref DataTable dt)
        {
            dt.Rows.Add(new object[] { TypeTable[DefinedTypeDictionary.Empty].TypeDesc, TypeTable[DefinedTypeDictionary.Empty] });
            dt.Rows.Add(new object[] { TypeTable[DefinedTypeDictionary.FLenData].TypeDesc, TypeTable[DefinedTypeDictionary.FLenData] });
            dt.Rows.Add(new object[] { TypeTable[DefinedTypeDictionary.AddressList].TypeDesc, TypeTable[DefinedTypeDictionary.AddressList] });
            dt.Rows.Add(new object[] { TypeTable[DefinedTypeDictionary.VLenData].TypeDesc, TypeTable[DefinedTypeDictionary.VLenData] });
            dt.Rows.Add(new object[] { TypeTable[DefinedTypeDictionary.ConstInSR].TypeDesc, TypeTable[DefinedTypeDictionary.ConstInSR] });
            dt.Rows.Add(new object[] { TypeTable[DefinedTypeDictionary.SR].TypeDesc, TypeTable[DefinedTypeDictionary.SR] });
        }

        /// <summary>
        /// Adds only the region types flagged ShowInDataDefinition, as rows of display text and
        /// type object.
        /// </summary>
        public virtual void GetROMIndexTypeInDataDefinition(ref DataTable dt)
        {
            foreach (var item in TypeTable)
            {
                if (item.Value.ShowInDataDefinition)
                    dt.Rows.Add(new object[] { item.Value.TypeDesc, item.Value });
            }
        }

        /// <summary>
        /// Adds every field type, as rows of display text and type object.
        /// </summary>
        public virtual void GetROMFieldTypeInDataDefinition(ref DataTable dt)
        {
            foreach (var item in FieldTypeTable)
                dt.Rows.Add(new object[] { item.Value.TypeDesc, item.Value });
        }

        /// <summary>
        /// A type name is tried first, trimmed and upper-cased, and a numeric key second. For "3"
        /// with no type named "3", int.Parse gives 3 and TypeTable[3] is returned. Any exception,
        /// such as non-numeric text, a missing key or a null value, yields null.
        /// </summary>
        public virtual ROMIndexType ParseType(string value)
        {
            int ivalue = -1;
            try
            {
                ROMIndexType tmp = TypeTable.GetTypeByName(value.Trim().ToUpper());
                if (tmp != null)
                    return tmp;
                ivalue = int.Parse(value);
                return TypeTable[ivalue];
            }
            catch { return null; }
        }

        /// <summary>
        /// Case-insensitive comparison through ToUpper; null when no field type matches.
        /// </summary>
        public virtual ROMFieldType ParseFieldType(string value)
        {
            foreach (var item in FieldTypeTable)
                if (item.Value.TypeName.ToUpper() == value.ToUpper())
                    return item.Value;
            return null;
        }

        /// <summary>
        /// Registers the region, then, unless noelem is set, builds a TableDefinition and reads its
        /// fields from xr. Returns SetDataFormatAndView's result, which is true when the reader
        /// stopped on the start of the next data node. Any exception, including a duplicate table
        /// name, gives false.
        /// </summary>
        public virtual bool SetDataTableInfo(XmlReader xr,
            string type, string name, int start, int end, int elementsize, int elementcount, bool noelem, int count)
        {
            try
            {
                ROMIndexElem tmp = AddRomIndexInfoForData(type, name, start, end, elementsize, elementcount, count);
                if (tmp != null && !noelem)
                {
                    TableDefinition td = new TableDefinition();
                    td.StartAddr = start;
                    td.TableName = name;

                    // The definition is indexed only when the type parsed. SetDataFormatAndView
                    // still runs either way, so the reader consumes this node's field elements.
                    if (tmp.type != null)
                        TDIndexTable.Add(td.TableName, td);

                    return SetDataFormatAndView(tmp.name, xr, type, ref td);
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Any failure while adding a subroutine from the map is swallowed, so one bad entry does
        /// not stop the caller's loop.
        /// </summary>
        public virtual void SetProgramInfo(XmlReader xr,
            string name, int start, int end, int calltype, bool m, bool x, PostmxState post_m, PostmxState post_x, bool bEmpty, int count)
        {
            try
            {
                AddRomIndexInfoForProgram(xr, name, start, end, calltype, m, x, post_m, post_x, bEmpty, count);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads a comma-separated file into a PreDefinedDT named after the file minus its last
        /// four characters, so "items.csv" becomes "items". Lines starting with # are comments. An
        /// existing table of that name is cleared and reused. A failure, including an existing
        /// table that is not a PreDefinedDT, returns null.
        /// </summary>
        public PreDefinedDT ReadPreDefineTable(FileInfo fi)
        {
            using (Microsoft.VisualBasic.FileIO.TextFieldParser parser = new Microsoft.VisualBasic.FileIO.TextFieldParser(fi.FullName, Encoding.Default))
            {
                try
                {
                    string tablename = fi.Name.Substring(0, fi.Name.Length - 4);

                    PreDefinedDT dt;
                    if (Tables.Contains(tablename))
                    {
                        dt = (PreDefinedDT)Tables[tablename];
                        dt.Clear();
                    }
                    else
                    {
                        dt = new PreDefinedDT();
                        dt.TableName = tablename;
                        this.Tables.Add(dt);
                    }

                    parser.TextFieldType = Microsoft.VisualBasic.FileIO.FieldType.Delimited;
                    parser.SetDelimiters(new string[] { "," });
                    parser.CommentTokens = new string[] { "#" };

                    // c carries the running value. A line without a second field takes the
                    // previous value plus one, so lines "a,5", "b", "c,10", "d" give 5, 6, 10 and
                    // 11; with no numbers at all the values start at 0.
                    int c = 0;
                    while (!parser.EndOfData)
                    {
                        string[] buf = parser.ReadFields();
                        DataRow dr = dt.NewRow();
                        dr["Disp"] = buf[0];
                        if (buf.Length > 1)
                        {
                            c = UtilClass.ParseInt(buf[1]);
                        }
                        dr["Value"] = c++;
                        dt.Rows.Add(dr);
                    }
                    return dt;
                }
                catch
                {
                }
            }
            return null;
        }

        #endregion


        #region General Informations Operations

        /// <summary>
        /// Returns the region index as a list for binding.
        /// </summary>
        public virtual IList GetRomMapRecords()
        {
            return ROMIndexTable.GetList();
        }

        /// <summary>
        /// Builds an entry from the start, name, end, size, count and type attributes of an XML
        /// node. This overload does not set length and adds the entry even when its type is null. A
        /// missing attribute or a duplicate start address is caught and gives null.
        /// </summary>
        protected ROMIndexElem AddRomIndexInfoForData(XmlNode node, int count)
        {
            try
            {
                ROMIndexElem re = new ROMIndexElem(UtilClass.ParseInt(node.Attributes["start"].Value));
                re.name = node.Attributes["name"].Value;
                re.endpos = UtilClass.ParseInt(node.Attributes["end"].Value);
                re.elemsize = UtilClass.ParseInt(node.Attributes["size"].Value);
                re.elemcount = UtilClass.ParseInt(node.Attributes["count"].Value);
                re.type = ParseType(node.Attributes["type"].Value);
                re.orderoftree = count;

                ROMIndexTable.Add(re.startpos, re);
                return re;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Length counts both ends, so start 0x1000 and end 0x10FF give 0x100. A DataInPart entry
        /// is deferred to tmpList because its parent may not be indexed yet. An entry with an
        /// unknown type is returned but not indexed, and a duplicate start throws, which is caught
        /// and gives null.
        /// </summary>
        protected ROMIndexElem AddRomIndexInfoForData(string type, string name,
            int start, int end, int elementsize, int elementcount, int count)
        {
            try
            {
                ROMIndexElem re = new ROMIndexElem(start);
                re.name = name;
                re.endpos = end;
                re.length = end - start + 1;
                re.elemsize = elementsize;
                re.elemcount = elementcount;
                re.type = ParseType(type);
                re.orderoftree = count;

                if (re.type is ROMIndexType_DataInPart)
                {
                    tmpList.Add(re);
                }
                else if (re.type != null)
                    ROMIndexTable.Add(start, re);
                return re;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// The name becomes HexPrefix, the start as six hex digits, a space and the given name,
        /// trimmed; start 0x8000 and name "Init" give HexPrefix + "008000 Init". The subroutine
        /// starts with reference count 1 and is not marked auto-disassembled. AdjustEmpty is false
        /// because empty areas are rebuilt in one pass later.
        /// </summary>
        protected ROMIndexElem AddRomIndexInfoForProgram(XmlReader xr,
            string name, int start, int end, int calltype, bool m, bool x, PostmxState post_m, PostmxState post_x, bool bEmpty, int count)
        {
            ROMIndexElem re = new ROMIndexElem(start);
            re.name = (UtilClass.HexPrefix + start.ToString("X6") + " " + name).Trim();
            re.endpos = end;
            re.length = end - start + 1;
            re.elemsize = 0;
            re.elemcount = 0;
            re.orderoftree = count;
            re.type = TypeTable[DefinedTypeDictionary.SR];

            SRIndexElem se = new SRIndexElem(start);
            se.CallType = calltype;
            se.m = m;
            se.x = x;
            se.post_m = post_m;
            se.post_x = post_x;
            se.AutoDis = false;
            se.IncRefCount();

            // A non-empty program node carries argument elements. Their text is collected until
            // the node's end tag, leaving the reader on that end tag.
            if (!bEmpty)
            {
                List<string> argl = new List<string>();
                // The test runs before Read, so the node the reader is on at entry is checked as
                // well.
                do
                {
                    if (xr.NodeType == XmlNodeType.Element && xr.Name == RomMapXmlTag.ARGS)
                    {
                        argl.Add(xr.ReadString());
                    }
                    if (xr.NodeType == XmlNodeType.EndElement && xr.Name == RomMapXmlTag.PNODE)
                        break;
                } while (xr.Read());
                se.SetArg(argl);
            }

            this.AddSRDefinition(re, se, false);
            return re;
        }

        /// <summary>
        /// Walks field elements until a data node tag is met, appending one FieldDefinition per
        /// field element in document order. UpdateData later reads row columns by that position.
        /// Returns true only if the stop tag is a start element, so the caller can tell that the
        /// next data node has already been reached. noread tells the finally block not to advance
        /// the reader when it already stands on the next node to handle.
        /// </summary>
        public virtual bool SetDataFormatAndView(string TableName, XmlReader xr, string type, ref TableDefinition td)
        {
            bool ret = false;

            bool next = true;
            bool noread = false;
            while (next)
            {
                try
                {
                    if (xr.NodeType != XmlNodeType.Element &&
                        xr.NodeType != XmlNodeType.EndElement)
                    {
                        // The continue still passes through the finally block, which advances the
                        // reader.
                        continue;
                    }

                    if (xr.NodeType == XmlNodeType.Element)
                    {
                        #region Read Element Tags

                        if (xr.Name == RomMapXmlTag.ELEM)
                        {
                            // Captured now, because MoveToNextAttribute moves the reader onto the
                            // attributes.
                            bool EmptyElem = xr.IsEmptyElement;

                            FieldDefinition fd = new FieldDefinition();
                            ScmElem se = fd.Scm;
                            Dictionary<string, string> dic = new Dictionary<string, string>();

                            // Attribute names and values are trimmed and kept in a dictionary that
                            // is also handed to the additional-info reader.
                            while (xr.MoveToNextAttribute())
                            {
                                dic.Add(xr.Name.Trim(), xr.Value.Trim());
                            }

                            // An empty element gets an empty placeholder document, so the info
                            // reader still gets parsable XML.
                            string innerxml = "<dummy></dummy>";
                            if (!EmptyElem)
                            {
                                // MoveToContent returns from the attributes to the element so that
                                // ReadInnerXml reads its children. ReadInnerXml leaves the reader
                                // on the following node, which is why noread is set.
                                xr.MoveToContent();
                                innerxml = xr.ReadInnerXml();
                                // The children are wrapped in a dummy root with an XML declaration
                                // so they parse as one document.
                                innerxml = "<?xml version=\"1.0\" encoding=\""+RomMapXMLRWBase.XMLEncoding+"\"?><dummy>" + innerxml + "</dummy>";
                                noread = true; // ここでMoveして、ループでも読むと、
                            }

                            if (dic.ContainsKey(RomMapXmlTag.NAME))
                            {
                                se.name = dic[RomMapXmlTag.NAME];
                            }
                            if (dic.ContainsKey(RomMapXmlTag.BYTEPOS))
                            {
                                se.bytepos = UtilClass.ParseInt(dic[RomMapXmlTag.BYTEPOS]);
                            }
                            if (dic.ContainsKey(RomMapXmlTag.BITPOS))
                            {
                                se.bitpos = UtilClass.ParseInt(dic[RomMapXmlTag.BITPOS]);
                            }
                            if (dic.ContainsKey(RomMapXmlTag.BITSIZE))
                            {
                                se.bitsize = UtilClass.ParseInt(dic[RomMapXmlTag.BITSIZE]);
                            }
                            if (dic.ContainsKey(RomMapXmlTag.TYPE))
                            {
                                se.type = ParseFieldType(dic[RomMapXmlTag.TYPE]);
                                if (se.type != null)
                                {
                                    // The additional info gets back-references to its table
                                    // definition and to this data set before it reads its XML.
                                    se.addinfo = se.type.CreateAdditionalFieldInfo();
                                    if (se.addinfo != null)
                                    {
                                        se.addinfo.td = td;
                                        se.addinfo.ds = this;
                                        ReadAdditionalInfo(ref se, innerxml, dic);
                                    }
                                }
                            }

                            if (!EmptyElem)
                            {
                                ReadViewDeifinition(ref fd.View, innerxml);
                            }
                            // The field is appended even when its type or name attribute is
                            // missing.
                            td.Add(fd);
                        }
                        #endregion
                    }

                    // Checked for both start and end tags; the reader is not advanced, so the
                    // caller sees the data node tag itself.
                    if (xr.Name == RomMapXmlTag.DNODE)
                    {
                        #region Read Datanode no tag
                        if (xr.NodeType == XmlNodeType.Element)
                        {
                            ret = true;
                        }
                        noread = true;
                        break;
                        #endregion
                    }
                }
                finally
                {
                    // The reader is advanced here unless an earlier step already moved it. When
                    // Read returns false at the end of input, the loop ends with the current ret.
                    if (!noread)
                        next = xr.Read();
                    else
                        noread = false;
                }
            } // while

            return ret;
        }

        /// <summary>
        /// The returned reader stands on the dummy root's start element.
        /// </summary>
        private XmlReader PrepareInnerXmlReader(string innerxml)
        {
            XmlReader xr = XmlReader.Create(new StringReader(innerxml));
            xr.MoveToContent(); // dummy要素のStart Elementに移動
            return xr;
        }

        /// <summary>
        /// Hands the inner XML and the element's attributes to the field's additional info. The
        /// reader is closed even if reading throws. The exception reaches SetDataTableInfo's catch,
        /// which returns false.
        /// </summary>
        private void ReadAdditionalInfo(ref ScmElem se, string innerxml, Dictionary<string, string> val)
        {
            XmlReader xr = null;

            xr = PrepareInnerXmlReader(innerxml);
            try
            {
                se.addinfo.ReadAdditionalInfoFromXML(xr, val);
            }
            finally
            {
                if (xr != null)
                    xr.Close();
            }
        }

        /// <summary>
        /// Reads every VIEW element at any depth, so a later VIEW overwrites values from an earlier
        /// one. Alignment is recognized only as exact "right" or "center". Frozen and read-only can
        /// only be switched on and visible only switched off. dft is cleared once any VIEW is seen.
        /// Parse errors are swallowed.
        /// </summary>
        private void ReadViewDeifinition(ref ViewElem ve, string innerxml)
        {
            XmlReader xr = PrepareInnerXmlReader(innerxml);
            try
            {
                while (xr.Read())
                {
                    if (xr.NodeType == XmlNodeType.Element ||
                        xr.NodeType == XmlNodeType.EndElement)
                    {
                        if (xr.NodeType == XmlNodeType.Element)
                        {
                            if (xr.Name == RomMapXmlTag.VIEW)
                            {
                                while (xr.MoveToNextAttribute())
                                {
                                    if (xr.Name == RomMapXmlTag.NAME)
                                    {
                                        ve.disp = xr.Value.Trim();
                                    }
                                    else if (xr.Name == RomMapXmlTag.RELATION)
                                    {
                                        ve.rel = xr.Value.Trim();
                                    }
                                    else if (xr.Name == RomMapXmlTag.attELEM)
                                    {
                                        ve.elem = xr.Value.Trim();
                                    }
                                    else if (xr.Name == RomMapXmlTag.FORMAT)
                                    {
                                        ve.fmt = xr.Value.Trim();
                                    }
                                    else if (xr.Name == RomMapXmlTag.WIDTH)
                                    {
                                        ve.width = UtilClass.ParseInt(xr.Value.Trim());
                                    }
                                    else if (xr.Name == RomMapXmlTag.ALIGN)
                                    {
                                        if (xr.Value == "right")
                                            ve.al = DataGridViewContentAlignment.MiddleRight;
                                        else if (xr.Value == "center")
                                            ve.al = DataGridViewContentAlignment.MiddleCenter;
                                    }
                                    else if (xr.Name == RomMapXmlTag.FROZEN)
                                    {
                                        if (xr.Value.Trim().ToUpper() == bool.TrueString.ToUpper())
                                        {
                                            ve.frz = true;
                                        }
                                    }
                                    else if (xr.Name == RomMapXmlTag.READONLY)
                                    {
                                        if (xr.Value.Trim().ToUpper() == bool.TrueString.ToUpper())
                                        {
                                            ve.ro = true;
                                        }
                                    }
                                    else if (xr.Name == RomMapXmlTag.VISIBLE)
                                    {
                                        if (xr.Value.Trim().ToUpper() == bool.FalseString.ToUpper())
                                        {
                                            ve.vi = false;
                                        }
                                    }
                                }
                                ve.dft = false;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                xr.Close();
            }
        }

        /// <summary>
        /// Must run after all definitions are read, so that parent entries are indexed. Each
        /// deferred entry becomes a sub-item of the entry at the same start, or becomes an entry of
        /// its own when no such entry exists. The list is then emptied.
        /// </summary>
        public void SetSubsetROMIndex()
        {
            foreach (ROMIndexElem re in tmpList)
            {
                ROMIndexElem p = ROMIndexTable.GetIndex(re.startpos);
                if (p != null)
                {
                    if (p.SubItem == null)
                        p.SubItem = new List<ROMIndexElem>();
                    p.SubItem.Add(re);
                }
                else
                    ROMIndexTable.Add(re.startpos, re);
            }
            tmpList.Clear();
        }

        /// <summary>
        /// A table already in Tables is returned as it is, and a table of another type gives null.
        /// A new DataDT is built from the definition but not added to Tables, so later lookups do
        /// not find it.
        /// </summary>
        public virtual DataDT PrepareTableSchema(string TableName, TableDefinition dtsc)
        {
            if (Tables.Contains(TableName))
            {
                return Tables[TableName] as DataDT;
            }
            DataDT ddt = new DataDT();
            ddt.TableName = TableName;
            if (dtsc != null)
                ddt.StartAddr = dtsc.StartAddr;
            PrepareTableSchemaCore(ref ddt, dtsc);
            return ddt;
        }

        /// <summary>
        /// Rebuilds the column set from the definition. The primary key is cleared before the
        /// columns, since a column in a primary key cannot be removed. A Counter field becomes the
        /// primary key; with several Counter fields, the last one wins. dtsc must not be null.
        /// </summary>
        protected virtual void PrepareTableSchemaCore(ref DataDT ddt, TableDefinition dtsc)
        {
            ddt.Rows.Clear();
            ddt.PrimaryKey = null;
            ddt.Columns.Clear();
            for (int i = 0; i < dtsc.Count; i++)
            {
                FieldDefinition fd = dtsc[i];
                ddt.Columns.Add(fd.Scm.name, fd.Scm.type.GetFieldType());
                if (fd.Scm.type is ROMFieldType_Counter)
                {
                    // Columns[i] matches field i because the columns are added in definition order
                    // into an empty collection.
                    DataColumn[] newPkId ={ ddt.Columns[i] };
                    ddt.PrimaryKey = newPkId;
                }
            }
        }

        /// <summary>
        /// Looks the region up by name. Empty regions give null as well as missing ones. The
        /// subroutine body is passed along and may be absent for data regions.
        /// </summary>
        public BinaryPosition GetBP(string category)
        {
            ROMIndexElem re = ROMIndexTable.GetIndexByName(category);
            if (re == null)
                return null;
            // 空き領域は名前が空なので、名前でも番地と同じく空き領域は返さない
            if (re.IsEmpty())
                return null;
            return BinaryPosition.CreateBP(re, SRIndexTable.GetBody(re.startpos));
        }

        /// <summary>
        /// Looks the region up by start address; empty regions give null as well as missing ones.
        /// </summary>
        public BinaryPosition GetBP(int startaddr)
        {
            ROMIndexElem re = ROMIndexTable.GetIndex(startaddr);
            if (re == null)
                return null;
            if (re.IsEmpty())
                return null;
            return BinaryPosition.CreateBP(re, SRIndexTable.GetBody(re.startpos));
        }

        #endregion

        #region Data Operations

        /// <summary>
        /// Totals and maximum single times in milliseconds for disassembly and for registration
        /// during one reload.
        /// </summary>
        private long DisasmTime, RegisterTime, DisasmTimeMax, RegisterTimeMax;

        /// <summary>
        /// Returns false without work when ar is empty. Auto-disassembly is skipped in the host's
        /// Lite mode. MakeEmptyArea then covers the whole image once, since bulk disassembly did
        /// not adjust empty areas per entry. The NodeCount argument is not changed.
        /// </summary>
        public virtual bool ReloadROMImage(ref int NodeCount)
        {
            if (ar.Count == 0)
                return false;

            Stopwatch watch0 = new Stopwatch();
            TimeBD = "";

            // These two timed sections are empty, so StringParseTime and DataPartBuildTime are always
            // close to zero.
            watch0.Start();
            watch0.Stop();
            long StringParseTime = watch0.ElapsedMilliseconds;
            watch0.Reset();

            watch0.Start();
            watch0.Stop();
            long DataPartBuildTime = watch0.ElapsedMilliseconds;
            watch0.Reset();

            watch0.Start();
            DisasmTime = 0; RegisterTime = 0; DisasmTimeMax = 0; RegisterTimeMax = 0;

            long CodePartBuildTime, EmptyAreaBuildTime;

            int n = 0;
            if (!PlainPlugin._PluginHost.Lite)
                n = this.DisassembleSRs();
            
            watch0.Stop();
            CodePartBuildTime = watch0.ElapsedMilliseconds;
            watch0.Reset();

            watch0.Start();
            MakeEmptyArea();
            watch0.Stop();
            // EmptyAreaBuildTime is divided by 1000 and so is in seconds, though the report below
            // labels it "ms".
            EmptyAreaBuildTime = watch0.ElapsedMilliseconds/1000;

            TimeBD += "--DataPart Building:" + DataPartBuildTime.ToString() + "ms\r\n";
            TimeBD += "--CodePart Building:" + CodePartBuildTime.ToString() + "ms Auto Disasm SR Count:" + n.ToString() +"\r\n";
            TimeBD += "--EmptyArea Making:" + EmptyAreaBuildTime.ToString() + "ms\r\n";

            System.GC.Collect();

            return true;
        }

        /// <summary>
        /// Tables are handled only when they have subroutine pointer fields (SA2 or SA3) or a Vstr
        /// label field. Each table's pointer rows are disassembled and counted. A failure in one
        /// table is swallowed so the others still run. Returns the number of new program nodes.
        /// </summary>
        protected int DisassembleSRs()
        {
            InitDisasm = true;

            int NodeCount = 0;

            foreach (var de in TDIndexTable)
            {
                try
                {
                    #region Install SR Additional Informations
                    TableDefinition tableDefinition = de.Value;
                    List<string> alFDest = new List<string>();
                    bool bHasVstrField = false;
                    for (int j = 0; j < tableDefinition.Count; j++)
                    {
                        if (tableDefinition[j].Scm.type is ROMFieldType_Vstr || tableDefinition[j].Scm.type is ROMFieldType_SA2 || tableDefinition[j].Scm.type is ROMFieldType_SA3)
                        {
                            // Only the first Vstr field is collected, because GetLabelString only
                            // reads the first one. Fields Vstr A, SA2 P and Vstr B give [A, P].
                            if (!(tableDefinition[j].Scm.type  is ROMFieldType_Vstr) || !bHasVstrField)
                            {
                                if (tableDefinition[j].Scm.type is ROMFieldType_Vstr)
                                    bHasVstrField = true;
                                alFDest.Add(tableDefinition[j].Scm.name);
                            }
                        }
                    }
                    // A table with none of these field types has nothing to disassemble.
                    if (alFDest.Count == 0)
                        continue;
                    #endregion

                    // An already-loaded table is reused as it stands (one emptied by
                    // UnloadROMImage is not); otherwise only the pointer and label columns are
                    // read from the ROM, which is enough for disassembly. An emptied table is still
                    // in Tables and PrepareTableSchema hands it back, so it is emptied again
                    // afterwards and showing it reads every column, as on the first open.
                    DataDT dt = null;
                    bool emptied = false;
                    if (Tables.Contains(tableDefinition.TableName) && Tables[tableDefinition.TableName].Rows.Count > 0)
                    {
                        dt = Tables[tableDefinition.TableName] as DataDT;
                    }
                    else
                    {
                        dt = PrepareTableSchema(tableDefinition.TableName, tableDefinition);
                        emptied = Tables.Contains(dt.TableName) && Tables[dt.TableName] == dt;
                        this.LoadDataSomeColumns(ref dt, tableDefinition, alFDest);
                    }
                    // Each row's pointer fields are followed. A new node is registered or an
                    // existing subroutine's reference count is raised.
                    ParseSRAutoDisasmFullTable(dt, tableDefinition, ref NodeCount);
                    if (emptied)
                        dt.Rows.Clear();
                }
                catch
                {
                    ;
                }
            }
            InitDisasm = false;
            return NodeCount;
        }

        /// <summary>
        /// True only when a non-empty entry starts exactly at addr; a pointer into the middle of a
        /// region does not count.
        /// </summary>
        protected bool CheckEntry(int addr)
        {
            ROMIndexElem re = this.ROMIndexTable.GetIndex(addr);
            if (re == null)
                return false;
            if (re.IsEmpty())
                return false;
            return true;
            
        }

        /// <summary>
        /// Adds one reference to the subroutine at addr.
        /// </summary>
        public void IncAutoDisasmRefCount(int addr)
        {
            SRIndexTable.IncRefCount(addr);
        }

        /// <summary>
        /// ClearAutoDisasmSRInfo removes the subroutine definition when this returns true.
        /// </summary>
        public bool DecAutoDisasmRefCount(int addr)
        {
            return SRIndexTable.DecRefCount(addr);
        }

        /// <summary>
        /// Leaves dt untouched when the region has no position. Otherwise the schema is rebuilt,
        /// which clears all rows, and ElementCount rows are read at ElementSize strides. With
        /// StartPos 0x2000 and size 4, row 2 reads from 0x2008. Vstr columns are filled after all
        /// rows exist.
        /// </summary>
        public virtual void LoadData(DataDT dt, TableDefinition dtsc)
        {
            BinaryPosition bp = this.GetBP(dt.StartAddr);
            if (bp == null)
                return;
            int pos = bp.StartPos;
            this.PrepareTableSchemaCore(ref dt, dtsc);
            for (int i = 0; i < bp.ElementCount; i++)
            {
                DataRow dr = dt.NewRow();
                ParseOneRowData(ref dr, dtsc, i, pos, null);
                pos += bp.ElementSize;
                dt.Rows.Add(dr);
            }
            UpdateVstrField(ref dt, dtsc, null);
        }

        public void ParseSRAutoDisasmFullTable(DataDT dt, TableDefinition dtsc, ref int count)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ParseOneRowSRAutoDisasm(dt.Rows[i], dtsc, i, ref count);
            }
        }

        /// <summary>
        /// Releases the references that this table's pointer fields hold. Each pointer is converted
        /// to a ROM address the same way as during auto-disassembly. When the count reports the
        /// last reference gone, the subroutine is removed together with its empty-area adjustment
        /// and its bytes are kept.
        /// </summary>
        public void ClearAutoDisasmSRInfo(DataDT dt, TableDefinition dtsc)
        {
            foreach (var fd in dtsc)
            {
                if (fd.Scm.type is ROMFieldType_SA2)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // SA2 pointers use the bank of the table's own start address.
                        int bank = SFCDisasm.GetCurrentBank(dt.StartAddr);
                        int romaddr = SFCDisasm.ConvertRAMtoROMAddressL2B((int)dr[fd.Scm.name], bank) + bank;
                        if (DecAutoDisasmRefCount(romaddr))
                            RemoveSRDefinition(romaddr, false, true);
                    }
                }
                else if (fd.Scm.type is ROMFieldType_SA3)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        int romaddr = SFCDisasm.ConvertRAMtoROMAddress((int)dr[fd.Scm.name]);
                        if (DecAutoDisasmRefCount(romaddr))
                            RemoveSRDefinition(romaddr, false, true);
                    }
                }
            }

        }

        /// <summary>
        /// A null column list means every field. Counter fields get the row index, Vstr fields are
        /// filled later from related tables, and combined types are read through CombinedValue.
        /// Other types take the raw bit value. Fields with bytepos -1 and unlisted fields stay
        /// DBNull.
        /// </summary>
        protected void ParseOneRowData(ref DataRow dr, TableDefinition dtsc, int index, int startpos, List<string> columns)
        {
            for (int i = 0; i < dtsc.Count; i++)
            {
                FieldDefinition fd = dtsc[i];

                if (columns == null || columns.Contains(fd.Scm.name))
                {
                    if (fd.Scm.type is ROMFieldType_Counter)
                        dr[fd.Scm.name] = index;
                    else if (fd.Scm.type is ROMFieldType_Vstr)
                        continue; //Vstrはすべて計算してからアサインするので、いったんスルー
                    else if (fd.Scm.type is ROMFieldType_Sint)
                    {
                        int bytepos = fd.Scm.bytepos;
                        int bitpos = fd.Scm.bitpos;
                        int bitsize = fd.Scm.bitsize;
                        if (bytepos != -1)
                        {
                            // Sint values are sign-extended from their bit size, so an 8-bit value
                            // of 0xFF reads as -1.
                            short value = (short)(ar.GetValue(startpos + bytepos, bitpos, bitsize) << (32 - bitsize) >> (32 - bitsize));
                            dr[fd.Scm.name] = value;
                        }
                    }
                    else if (fd.Scm.type is ROMFieldType_Cuint || fd.Scm.type is ROMFieldType_Csint)
                    {
                        CombinedValue scmcv = fd.Scm.addinfo as CombinedValue;
                        if (scmcv != null)
                        {
                            dr[fd.Scm.name] = scmcv.GetValue(ar, startpos);
                        }
                    }
                    else
                    {
                        int bytepos = fd.Scm.bytepos;
                        int bitpos = fd.Scm.bitpos;
                        int bitsize = fd.Scm.bitsize;
                        if (bytepos != -1)
                            dr[fd.Scm.name] = ar.GetValue(startpos + bytepos, bitpos, bitsize);
                    }
                }
            }
        }

        /// <summary>
        /// For each SA2 or SA3 field, the row's pointer is turned into a ROM address. A subroutine
        /// already indexed there only gains a reference. A new address is disassembled, registered
        /// and added as a tree node. The node name joins table, field, the row index as four hex
        /// digits and the label, so table "Ev", field "Ptr", row 10 and label "Open" give
        /// "Ev_Ptr_000A (Open)".
        /// </summary>
        private void ParseOneRowSRAutoDisasm(DataRow dr, TableDefinition dtsc, int index, ref int NodeCount)
        {
            for (int i = 0; i < dtsc.Count; i++)
            {
                FieldDefinition fd = dtsc[i];
                int romaddr = 0;
                // SA3 fields without SRAddrInfo3B keep call type 3 and both flags false.
                int calltype = 3;
                string nodename = dtsc.TableName + "_" + fd.Scm.name + "_" + index.ToString("X4") + this.GetLabelString(dr, dtsc);
                bool m = false, x = false;

                if (fd.Scm.type is ROMFieldType_SA2)
                {
                    SRAddrInfo2B scmsa2 = fd.Scm.addinfo as SRAddrInfo2B;
                    int bank = SFCDisasm.GetCurrentBank(dtsc.StartAddr);
                    calltype = 2; // if specification of DatanodeRoot lacks. Asm->2 C->1
                    if (scmsa2 != null)
                    {
                        // An explicit bank in the field info replaces the table's bank; bank 3
                        // gives 0x30000.
                        if (scmsa2.bank != -1)
                            bank = scmsa2.bank << 16;
                        m = scmsa2.m;
                        x = scmsa2.x;
                        calltype = scmsa2.calltype;
                    }
                    romaddr = SFCDisasm.ConvertRAMtoROMAddressL2B((int)dr[fd.Scm.name], bank) + bank;
                }
                else if (fd.Scm.type is ROMFieldType_SA3)
                {
                    SRAddrInfo3B scmsa3 = fd.Scm.addinfo as SRAddrInfo3B;
                    if (scmsa3 != null)
                    {
                        m = scmsa3.m;
                        x = scmsa3.x;
                        calltype = scmsa3.calltype;
                    }
                    romaddr = (int)dr[fd.Scm.name];

                    // SA3 values outside the range that CheckROMRangeOnRAM accepts are skipped and
                    // neither disassembled nor counted.
                    if (!SFCDisasm.CheckROMRangeOnRAM(romaddr))
                        continue;

                    romaddr = SFCDisasm.ConvertRAMtoROMAddress(romaddr);
                }
                else
                    continue;

                // An existing subroutine at the target only gets one more reference; no second
                // entry or tree node is created.
                if (CheckEntry(romaddr))
                {
                    IncAutoDisasmRefCount(romaddr);
                    continue;
                }
                // A leading space is added because AutoDisasm_toGetEndpos appends the name
                // directly after the six-digit address.
                nodename = nodename.Trim();
                if (nodename != string.Empty)
                    nodename = " " + nodename;

                // nodename comes back as the full registered name, which is also the tree node's
                // label.
                AutoDisasm_toGetEndpos(ref nodename, romaddr, calltype, m, x, ref NodeCount, true, !InitDisasm);

                NodeCount++;
                PluginHost.AddProgramTreeNode(nodename, romaddr, true, !InitDisasm);
            }
        }

        /// <summary>
        /// Only the first Vstr field is used. A blank value yields an empty string rather than the
        /// next Vstr field, and a non-blank value is wrapped as " (value)".
        /// </summary>
        private string GetLabelString(DataRow dr, TableDefinition td)
        {
            for (int i = 0; i < td.Count; i++)
            {
                if (td[i].Scm.type is ROMFieldType_Vstr)
                {
                    string t = dr[td[i].Scm.name].ToString().Trim();
                    if (t != string.Empty)
                        return " (" + t + ")";
                    break;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// A loaded table's row is returned directly, and an index beyond its rows throws.
        /// Otherwise one row is parsed from the bytes into an unregistered table.
        /// </summary>
        public DataRow GetOneRowInfo(string str, int index)
        {
            if (Tables.Contains(str))
                return Tables[str].Rows[index];

            TableDefinition td = this.GetTableDefinition(str);
            DataDT dt = PrepareTableSchema(str, td);
            return this.LoadDataOneRow(dt, td, index);
        }

        /// <summary>
        /// The row starts at StartPos + index × ElementSize. It is created by dt but not added to
        /// it, and its Vstr fields are resolved against freshly prepared related tables.
        /// </summary>
        public DataRow LoadDataOneRow(DataDT dt, TableDefinition dtsc, int index)
        {
            BinaryPosition bp = this.GetBP(dt.StartAddr);
            if (bp == null)
                return null;
            int pos = bp.StartPos + index * bp.ElementSize;
            DataRow dr = dt.NewRow();
            ParseOneRowData(ref dr, dtsc, index, pos, null);
            UpdateVstrFieldOnRow(ref dr, dtsc, null, PrepareRelatedTables(dtsc, null));
            return dr;
        }

        /// <summary>
        /// A loaded table is returned whole. Otherwise a new unregistered table is read with only
        /// the requested column, Num and any Vstr source columns, so every call reads the bytes
        /// again.
        /// </summary>
        public virtual DataTable GetDataTableForRelateion(string str, string column)
        {
            if (Tables.Contains(str))
                return Tables[str];

            TableDefinition td = this.GetTableDefinition(str);
            DataDT dt = PrepareTableSchema(str, td);
            List<string> cl = new List<string>();
            cl.Add(column);
            this.LoadDataSomeColumns(ref dt, td, cl);
            return dt;
        }

        /// <summary>
        /// The column named Num is always read, plus the source column of each requested Vstr
        /// field, so the Vstr lookup has its index. Existing rows are cleared first, and nothing
        /// changes when the region has no position.
        /// </summary>
        public void LoadDataSomeColumns(ref DataDT dt, TableDefinition dtsc, List<string> cl)
        {
            BinaryPosition bp = this.GetBP(dt.StartAddr);
            if (bp == null)
                return;
            List<string> colnames = new List<string>();
            if (!cl.Contains("Num"))
            {
                colnames.Add("Num");
            }
            colnames.AddRange(cl);
            for (int i = 0; i < cl.Count; i++)
            {
                FieldDefinition fd = dtsc.GetFieldByName(cl[i]);
                if (fd != null && fd.Scm.type is ROMFieldType_Vstr)
                {
                    VstrRefInfo scmvs = fd.Scm.addinfo as VstrRefInfo;
                    if (scmvs != null)
                    {
                        colnames.Add(scmvs.src);
                    }
                }
            }


            int pos = bp.StartPos;
            dt.Rows.Clear();
            for (int i = 0; i < bp.ElementCount; i++)
            {
                DataRow dr = dt.NewRow();
                ParseOneRowData(ref dr, dtsc, i, pos, colnames);
                pos += bp.ElementSize;
                dt.Rows.Add(dr);
            }
            this.UpdateVstrField(ref dt, dtsc, colnames);
        }

        /// <summary>
        /// Related tables are prepared once for the whole table, and then every row's Vstr fields
        /// are resolved. Duplicate display values are numbered last.
        /// </summary>
        public void UpdateVstrField(ref DataDT dt, TableDefinition dtsc, List<string> columns)
        {
            Dictionary<string, DataTable> dr = this.PrepareRelatedTables(dtsc, columns);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow r = dt.Rows[i];
                this.UpdateVstrFieldOnRow(ref r, dtsc, columns, dr);
            }

            AdjustVstrTable(ref dt, dtsc, columns);
        }

        /// <summary>
        /// One related table is fetched per source column. Two Vstr fields with the same source
        /// share the table chosen by the first of them.
        /// </summary>
        private Dictionary<string, DataTable> PrepareRelatedTables(TableDefinition dtsc, List<string> columns)
        {
            Dictionary<string, DataTable> RelationTables = new Dictionary<string, DataTable>();
            for (int i = 0; i < dtsc.Count; i++)
            {
                FieldDefinition fd = dtsc[i];
                if (columns == null || columns.Contains(fd.Scm.name))
                {
                    if (fd.Scm.type is ROMFieldType_Vstr)
                    {
                        VstrRefInfo scmvs = fd.Scm.addinfo as VstrRefInfo;
                        if (scmvs != null)
                        {
                            string src = scmvs.src;
                            if (!RelationTables.ContainsKey(src))
                            {
                                DataTable rdt = this.GetDataTableForRelateion(scmvs.rel, scmvs.elem);
                                if (rdt != null)
                                    RelationTables.Add(src, rdt);
                            }
                        }
                    }
                }
            }
            return RelationTables;
        }

        /// <summary>
        /// The integer in the source column selects a row of the related table, and that row's elem
        /// column becomes the display text. A source column with no related table throws, naming
        /// this table and the missing one. An out-of-range index pads a PreDefinedDT with dummy
        /// rows, and otherwise leaves an empty string.
        /// </summary>
        private void UpdateVstrFieldOnRow(ref DataRow dr, TableDefinition dtsc, List<string> columns, Dictionary<string, DataTable> RelationTables)
        {
            for (int i = 0; i < dtsc.Count; i++)
            {
                FieldDefinition fd = dtsc[i];

                if (columns == null || columns.Contains(fd.Scm.name))
                {
                    if (fd.Scm.type is ROMFieldType_Vstr)
                    {
                        VstrRefInfo scmvs = fd.Scm.addinfo as VstrRefInfo;
                        if (scmvs != null)
                        {
                            string src = scmvs.src;
                            if (!RelationTables.ContainsKey(src))
                            {
                                throw new Exception("項目:" + dtsc.TableName + " で指定している外部参照テーブル:" + scmvs.rel + " が存在しません。指定されたテーブルが存在するか確認してください。");
                            }

                            DataTable tab = RelationTables[src];
                            // With source value 7 and a five-row PreDefinedDT, rows 5 to 7 are
                            // added as dummies and row 7 is then used.
                            if ((int)dr[src] >= tab.Rows.Count)//万一外部テーブルから参照できなかったら
                            {
                                AdjustDummyRecords(tab, (int)dr[src]);
                            }

                            if ((int)dr[src] < tab.Rows.Count)
                            {
                                dr[fd.Scm.name] = (string)tab.Rows[(int)dr[src]][scmvs.elem];
                            }
                            else
                                dr[fd.Scm.name] = string.Empty;

                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// For Vstr fields with ad set, repeated display values get a running suffix. "Slime",
        /// "Slime" and "Slime" become "Slime", "Slime(2)" and "Slime(3)". The counting dictionary
        /// is shared by all such fields of the table.
        /// </summary>
        protected void AdjustVstrTable(ref DataDT dt, TableDefinition dtsc, List<string> columns)
        {
            Dictionary<string, int> noduplist = new Dictionary<string, int>();
            string fname = "";
            for (int i = 0; i < dtsc.Count; i++)
            {
                FieldDefinition fd = dtsc[i];
                if (columns == null || columns.Contains(fd.Scm.name))
                {
                    if (fd.Scm.type is ROMFieldType_Vstr)
                    {
                        VstrRefInfo scmvs = fd.Scm.addinfo as VstrRefInfo;
                        if (scmvs != null)
                        {
                            if (scmvs.ad)
                            {
                                fname = fd.Scm.name;
                                for (int j = 0; j < dt.Rows.Count; j++)
                                {
                                    if (noduplist.ContainsKey((string)dt.Rows[j][fname]))
                                    {
                                        int k = noduplist[(string)dt.Rows[j][fname]] + 1;
                                        string s = (string)dt.Rows[j][fname];
                                        dt.Rows[j][fname] = s + "(" + k + ")";
                                        noduplist[s]++;
                                    }
                                    else
                                        noduplist.Add((string)dt.Rows[j][fname], 1);
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Only a PreDefinedDT is padded. Rows from the current count up to Index inclusive are
        /// added with a numbered dummy display text in column 0 and their index in column 1.
        /// Returns whether padding was possible.
        /// </summary>
        protected bool AdjustDummyRecords(DataTable dt, int Index)
        {
            if (dt is PreDefinedDT)
            {
                for (int i = dt.Rows.Count; i <= Index; i++)
                {
                    DataRow dr = dt.NewRow();
                    dr[0] = "*Dummy" + i;
                    dr[1] = i;
                    dt.Rows.Add(dr);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 読み込み済みのデータテーブルのうち、address から length バイトの範囲にかかっているものを読み直す
        /// </summary>
        public void ReloadDataPartly(int address, int length)
        {
            foreach (DataTable t in Tables)
            {
                DataDT dt = t as DataDT;
                ROMIndexElem elem = (dt == null ? null : ROMIndexTable.GetIndexByName(dt.TableName));
                // Both ranges are inclusive. Address 0x100 with length 0x10 covers 0x100 to 0x10F,
                // so a table starting at 0x10F is reloaded and one starting at 0x110 is not.
                if (elem != null && elem.startpos < address + length && address <= elem.endpos)
                {
                    this.LoadData(dt, this.GetTableDefinition(dt.TableName));
                }
            }
        }

        /// <summary>
        /// The region must be a subroutine found by the list's table name; a missing one throws.
        /// Each Parse call advances pos past one instruction until pos passes EndPos. Jump targets
        /// are classified afterwards.
        /// </summary>
        protected void DisassembleCode(ref ProgramList pl)
        {
            BinaryPosition bp = this.GetBP(pl.TableName);
            SFCDisasm.ClearInfo();
            int pos = bp.StartPos;
            SFCDisasm.SetMX(bp.m, bp.x);
            while (pos <= bp.EndPos)
            {
                ProgramElem pe = new ProgramElem();
                SFCDisasm.Parse(ref pos, ref pe);
                pl.Add(pe);
            }
            this.CheckSRJUMPAddress(ref pl, bp);
        }

        /// <summary>
        /// Later checks override earlier ones. A jump with a resolvable destination starts as
        /// CORRECT, becomes INVALID if the list has no instruction there, and becomes OUTRANGE
        /// outside the subroutine. A branch whose next byte is 0 becomes NOJUMP. Instructions with
        /// opcodes 0x6c and 0xdc are UNKNOWN.
        /// </summary>
        public void CheckSRJUMPAddress(ref ProgramList pl, BinaryPosition bp)
        {
            for (int i = 0; i < pl.Count; i++)
            {
                ProgramElem pe = pl[i];
                int addr = pe.Addr;
                byte opcode = ar.Get1Byte(addr);

                if (SFCDisasm.IsNormalJMP(opcode))
                {
                    int dest = SFCDisasm.GetDestinationAddress(addr);
                    if (dest != -1)
                    {
                        pe.js = JumpStatus.CORRECT;
                        if (!pl.CheckJumpAddressValidity(dest))
                            pe.js = JumpStatus.INVALID;
                        if (dest < bp.StartPos || dest > bp.EndPos)
                            pe.js = JumpStatus.OUTRANGE;
                        if (SFCDisasm.IsBranch(opcode) && ar.Get1Byte(addr + 1) == 0)
                            pe.js = JumpStatus.NOJUMP;
                    }
                }
                else if (opcode == 0x6c || opcode == 0xdc)
                {
                    pe.js = JumpStatus.UNKNOWN;
                }

                // For long-argument instructions, longaddress is set from the three-byte operand:
                // for opcodes 0x8f and 0x9f when CheckROMRangeOnRAM accepts it, for the rest when
                // it rejects it and the operand lies outside 0x7e0000 to 0x7fffff.
                if (SFCDisasm.TakeLongArg(opcode))
                {
                    if (opcode == 0x8f || opcode == 0x9f)
                    {
                        if (SFCDisasm.CheckROMRangeOnRAM(ar.Get3Byte(addr + 1)))
                            pe.longaddress = true;
                    }
                    else
                    {
                        int target = ar.Get3Byte(addr + 1);
                        if (!SFCDisasm.CheckROMRangeOnRAM(target) && (target < 0x7e0000 || target > 0x7fffff))
                            pe.longaddress = true;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the subroutine's end by repeating ParseAuto2 until it returns a nonnegative
        /// result, then registers it. When CheckDisassembable rejects the start, endpos stays at
        /// StartPos and a one-byte entry is registered. str is replaced by the full registered
        /// name. Returns the end address.
        /// </summary>
        public int AutoDisasm_toGetEndpos(ref string str, int StartPos, int CallType, bool m, bool x, ref int count, bool autodis, bool AdjustPos)
        {
            SFCDisasm.SetMX(m, x);
            int endpos = StartPos;
            int pos = StartPos;
            int result = -1;

            Stopwatch watch = new Stopwatch();
            watch.Start();
            if (SFCDisasm.CheckDisassembable(StartPos, CallType))
            {
                while (result < 0)
                    result = SFCDisasm.ParseAuto2(StartPos, ref pos, ref endpos);
            }
            watch.Stop();
            // DisasmTime and DisasmTimeMax add up the disassembly time over one ReloadROMImage,
            // RegisterTime and RegisterTimeMax the time spent registering the entry; ReloadROMImage
            // resets all four before DisassembleSRs.
            DisasmTime += watch.ElapsedMilliseconds;
            if (DisasmTimeMax < watch.ElapsedMilliseconds)
                DisasmTimeMax = watch.ElapsedMilliseconds;
            watch.Reset();

            watch.Start();
            ROMIndexElem re = new ROMIndexElem(StartPos);
            re.name = (UtilClass.HexPrefix + StartPos.ToString("X6") + str).Trim();
            re.endpos = endpos;
            re.length = endpos - StartPos + 1;
            re.elemsize = 0;
            re.elemcount = 0;
            re.type = TypeTable[DefinedTypeDictionary.SR];
            str = re.name;

            SRIndexElem se = new SRIndexElem(StartPos);
            se.CallType = CallType;
            se.m = m;
            se.x = x;
            se.AutoDis = autodis;
            // An auto-disassembled entry starts with one reference, which ClearAutoDisasmSRInfo
            // later releases.
            if (autodis)
                se.IncRefCount();

            this.AddSRDefinition(re, se, AdjustPos);
            watch.Stop();
            RegisterTime += watch.ElapsedMilliseconds;
            if (RegisterTimeMax < watch.ElapsedMilliseconds)
                RegisterTimeMax = watch.ElapsedMilliseconds;

            return endpos;
        }

        /// <summary>
        /// After one row is written, Vstr text is recomputed for the whole table, since a changed
        /// index can alter the duplicate numbering.
        /// </summary>
        public virtual void UpdateData(DataDT dt, int index)
        {
            UpdateData(dt.Rows[index], index);
            TableDefinition tableDefinition = this.GetTableDefinition(dt.TableName);
            this.UpdateVstrField(ref dt, tableDefinition, null);
        }
        /// <summary>
        /// Index -1 or an index beyond the element count is ignored. Each real field is written
        /// from row column i, so the row's columns must follow definition order. Vstr fields are
        /// then refreshed from the related row. The table's name must resolve through GetBP, or
        /// this throws.
        /// </summary>
        public virtual void UpdateData(DataRow dr, int index)
        {
            BinaryPosition bp = this.GetBP(dr.Table.TableName);
            if (index == -1 || index >= bp.ElementCount)
                return;
            int pos = bp.StartPos + index * bp.ElementSize;

            TableDefinition tableDefinition = this.GetTableDefinition(dr.Table.TableName);
            if (tableDefinition == null)
                return;
            for (int i = 0; i < tableDefinition.Count; i++)
            {
                FieldDefinition fd = tableDefinition[i];
                if (fd.Scm.type is RealFieldType)
                    UpdateBytes(fd.Scm, pos, dr[i]);
                else if (fd.Scm.type is ROMFieldType_Vstr)
                {
                    VstrRefInfo scmvs = fd.Scm.addinfo as VstrRefInfo;
                    if (scmvs != null)
                    {
                        string src = scmvs.src;
                        DataRow dr2 = GetOneRowInfo(scmvs.rel, (int)dr[src]);
                        if (dr2 != null)
                            dr[fd.Scm.name] = dr2[scmvs.elem].ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Writes one field value back into the ROM image. Negative Sint values are stored in two's
        /// complement of their bit size, e.g. -3 in 8 bits is 256 - 3 = 253 (0xFD). A write
        /// failure is shown as a message box, not thrown.
        /// </summary>
        public void UpdateBytes(ScmElem Scm, int StartPos, object Input)
        {
            // Only real field types are written; other field types are left untouched.
            if (Scm.type is RealFieldType)
            {
                if (Scm.type is ROMFieldType_Csint || Scm.type is ROMFieldType_Cuint)
                {
                    CombinedValue scmcv = Scm.addinfo as CombinedValue;
                    if (scmcv != null)
                    {
                        try
                        {
                            scmcv.SetValue(ar, StartPos, Input);
                        }
                        catch
                        {
                            MessageBox.Show("このデータは編集できません", "データの反映", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
                else
                {
                    int bytepos = Scm.bytepos;
                    int bitpos = Scm.bitpos;
                    int bitsize = Scm.bitsize;
                    int value = 0;
                    // Input must box an int for Uint, SA2 and SA3, a short for Sint and a bool for
                    // Bool. Cast failures happen here, outside the guarded write, and are thrown.
                    if (Scm.type is ROMFieldType_Uint)
                    {
                        value = (int)Input;
                    }
                    else if (Scm.type is ROMFieldType_Sint)
                    {
                        if ((short)Input < 0)
                        {
                            // -3 in 16 bits gives 65536 - 3 = 65533; other sizes use 1 << bitsize.
                            if (bitsize == 8)
                                value = 256 - System.Math.Abs((short)Input);
                            else if (bitsize == 16)
                                value = 65536 - System.Math.Abs((short)Input);
                            else
                                value = (1 << bitsize) - System.Math.Abs((short)Input);
                        }
                        else
                        {
                            if (bitsize == 8)
                                value = System.Math.Abs((short)Input);
                            else
                                value = System.Math.Abs((short)Input);
                        }
                    }
                    else if (Scm.type is ROMFieldType_SA3)
                    {
                        value = (int)Input;
                    }
                    else if (Scm.type is ROMFieldType_SA2)
                    {
                        value = (int)Input;
                    }
                    else if (Scm.type is ROMFieldType_Bool)
                    {
                        value = ((bool)Input)?1:0;
                    }
                    try
                    {
                        // The value is written with the field's byte offset and bit layout
                        // relative to the row start.
                        ar.SetValue(StartPos + Scm.bytepos, Scm.bitpos, Scm.bitsize, (uint)value);
                    }
                    catch
                    {
                        MessageBox.Show("このデータは編集できません", "データの反映", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Validates text typed into a column, by definition column index. A field with bitsize -1
        /// accepts anything. Numeric text that fails to parse and values out of range both give
        /// false. Types not handled below give false.
        /// </summary>
        public virtual bool CheckInputDataValidation(string TableName, int ColumnIndex, string value)
        {
            TableDefinition td = this.GetTableDefinition(TableName);
            if (td == null)
                return false;

            FieldDefinition fd = td[ColumnIndex];
            int bitsize = fd.Scm.bitsize;
            ROMFieldType retype = fd.Scm.type;

            if (bitsize == -1) return true;

            if (retype is ROMFieldType_Uint || retype is ROMFieldType_Cuint)
            {
                try
                {
                    int i = int.Parse(value);
                    // Unsigned range is 0 to 2^bitsize - 1; 4 bits allow 0 to 15.
                    int borderintvalue = (int)System.Math.Pow(2.0, bitsize) - 1;
                    if (i >= 0 && i <= borderintvalue)
                        return true;
                }
                catch
                {
                    return false;
                }
            }
            else if (retype is ROMFieldType_SA3)
            {
                try
                {
                    int i = int.Parse(value);
                    if (i >= 0x000000 && i <= 0xffffff)
                        return true;
                }
                catch
                {
                    return false;
                }
            }
            else if (retype is ROMFieldType_SA2)
            {
                try
                {
                    int i = int.Parse(value);
                    if (i >= 0x0000 && i <= 0xffff)
                        return true;
                }
                catch
                {
                    return false;
                }
            }
            else if (retype is ROMFieldType_Sint || retype is ROMFieldType_Csint)
            {
                try
                {
                    short d = short.Parse(value);
                    // Signed range is -2^(bitsize-1) to 2^(bitsize-1) - 1; 8 bits allow -128 to
                    // 127.
                    short w = (short)((int)System.Math.Pow(2.0, bitsize - 1) - 1);
                    short s = (short)(-(int)System.Math.Pow(2.0, bitsize - 1));
                    if (d >= s && d <= w)
                        return true;
                }
                catch
                {
                    return false;
                }
            }
            else if (retype is ROMFieldType_Bool)
            {
                // Bool accepts "true" or "false" in any letter case.
                if (value.ToLower() == "true" || value.ToLower() == "false")
                    return true;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Rows are cleared but tables stay in Tables, which DisassembleSRs relies on when it later
        /// reuses and re-empties them. PreDefinedAbsDT tables keep their rows. Auto-disassembled
        /// subroutines are then dropped from both indexes.
        /// </summary>
        public void UnloadROMImage()
        {
            for (int t = Tables.Count-1; t > 0; t--)
            {
                DataTable dt = Tables[t];
                if (!(dt is PreDefinedAbsDT))
                {
                    dt.Rows.Clear();
                }
            }

            RemoveAllAutoDisasmSRs();
        }

        /// <summary>
        /// Entries are removed from both indexes. Empty areas and tree nodes are not rebuilt here.
        /// </summary>
        public void RemoveAllAutoDisasmSRs()
        {
            List<SRIndexElem> srlist = SRIndexTable.GetAutoDisasmedSRIndex();
            foreach (var item in srlist)
            {
                ROMIndexElem re = ROMIndexTable.GetIndex(item.StartPos);
                ROMIndexTable.Remove(re.startpos);
                SRIndexTable.Remove(item.StartPos);
            }
        }

        /// <summary>
        /// Copies one element's bytes into a new list. An unknown region, an empty image or an
        /// out-of-range index gives an empty list.
        /// </summary>
        public ByteArrayList GetBinaryImage(string type, int index)
        {
            BinaryPosition bp = this.GetBP(type);
            ByteArrayList bal = new ByteArrayList();
            if (bp == null)
                return bal;
            if (ar.Count == 0)
                return bal;
            if (index == -1 || index >= bp.ElementCount)
                return bal;
            int pos = bp.StartPos + index * bp.ElementSize;
            for (int i = 0; i < bp.ElementSize; i++)
                bal.Add(ar[pos + i]);
            return bal;
        }

        #endregion

        #region Location Related Operations

        /// <summary>
        /// Rebuilds empty records over the union of the old and new ranges, widened by one byte on
        /// each side and then out to any overlapping record. VacantAmount grows by the old length
        /// and shrinks by the new one. Old 0x100 to 0x1FF and new 0x100 to 0x17F add 0x100 and
        /// subtract 0x80, a net gain of 0x80.
        /// </summary>
        public void ChangeStartEndForEmptyArea(int startaddr, int endaddr, int newstartaddr, int newendaddr)
        {
            int MinusOneStart, PlusOneEnd;
            MinusOneStart = (startaddr < newstartaddr ? startaddr : newstartaddr) - 1;
            PlusOneEnd = (endaddr > newendaddr ? endaddr : newendaddr) + 1;

            this.GetRelatedAddressForUpdate(ref MinusOneStart, ref PlusOneEnd);
            MakeEmptyAreaPartly(MinusOneStart, PlusOneEnd);

            ROMIndexTable.VacantAmount += (endaddr - startaddr + 1);
            ROMIndexTable.VacantAmount -= (newendaddr - newstartaddr + 1);
        }

        /// <summary>
        /// True when a single empty record covers StartPos to StartPos + length - 1. Empty 0x100 to
        /// 0x1FF holds StartPos 0x180 with length 0x80, whose last byte is 0x1FF.
        /// </summary>
        public bool CheckEmptyArea(int StartPos, int length)
        {
            ROMIndexElem re;
            foreach (KeyValuePair<int, ROMIndexElem> item in this.ROMIndexTable)
            {
                re = item.Value;
                if (re.IsEmpty())
                {
                    int st = re.startpos,
                        en = re.endpos;
                    if (st <= StartPos && en >= StartPos + length - 1)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The entry object is rekeyed and its bytes moved. Empty records are rebuilt at the old
        /// place first and then at the new one, after the empty record at the new start is removed
        /// to free the key. The byte copy happens after the rebuilds, so the empty types of both
        /// areas are recomputed at the end. A subroutine is renamed and rekeyed in SRIndexTable,
        /// and a data table's definition gets the new start.
        /// </summary>
        public void MovePosition(int OldStartPos, int NewStartPos)
        {
            ROMIndexElem oldre = this.ROMIndexTable.GetIndex(OldStartPos);
            // An unknown start address leaves everything unchanged.
            if (oldre == null)
            {
                return;
            }
            int OldEndPos = oldre.endpos;
            int length = oldre.length;
            int NewEndPos = NewStartPos + length - 1;
            oldre.ChangeStartPos(NewStartPos);
            oldre.endpos = NewEndPos;
            int OldMinusOne = OldStartPos - 1,
                EndPlusOne = OldEndPos + 1;
            this.GetRelatedAddressForUpdate(ref OldMinusOne, ref EndPlusOne);
            this.ROMIndexTable.Remove(OldStartPos);
            MakeEmptyAreaPartly(OldMinusOne, EndPlusOne);

            int NewMinusOne = NewStartPos - 1,
                NewEndPlusOne = NewEndPos + 1;
            this.GetRelatedAddressForUpdate(ref NewMinusOne, ref NewEndPlusOne);
            this.RemoveEmptyRow(NewStartPos);

            this.ROMIndexTable.Add(NewStartPos, oldre);
            MakeEmptyAreaPartly(NewMinusOne, NewEndPlusOne);

            // The bytes are saved before the old place is filled with 0xFF, so overlapping old and
            // new ranges still carry the original data.
            byte[] oldplace = new byte[length];
            ar.CopyTo(OldStartPos, oldplace, 0, length);
            byte[] blankplace = new byte[length];
            UtilClass.FillByteArrayByFF(ref blankplace);
            this.ar.ReplaceBytes(OldStartPos, blankplace);
            this.ar.ReplaceBytes(NewStartPos, oldplace);

            this.UpdateEmptyArea(OldMinusOne, EndPlusOne);
            this.UpdateEmptyArea(NewMinusOne, NewEndPlusOne);

            if (oldre.IsSR())
            {
                oldre.name = UtilClass.ReplaceSRDescription(NewStartPos, oldre.name);
                // SRIndexTable still uses the old key here, since only the region index was
                // rekeyed above.
                SRIndexElem se = this.GetSRInfo(OldStartPos);
                if (se != null)
                {
                    this.SRIndexTable.ChangeStartPos(se, NewStartPos);
                }
            }
            else if (oldre.IsData() && TDIndexTable.ContainsKey(oldre.name))
            {
                TDIndexTable[oldre.name].StartAddr = NewStartPos;
            }

        }

        /// <summary>
        /// elem already holds its new positions, and oldstartpos and oldendpos give its previous
        /// range. If another entry already starts at the new position and is not Uncategorized,
        /// elem is not re-added.
        /// </summary>
        public void ChangePosition(int oldstartpos, int oldendpos, ROMIndexElem elem, SRIndexElem selem)
        {
            // The entry is rekeyed only when its start position changed.
            if (oldstartpos != elem.startpos)
            {
                this.ROMIndexTable.Remove(oldstartpos);

                if (!this.ROMIndexTable.ContainsKey(elem.startpos))
                {
                    this.ROMIndexTable.Add(elem.startpos, elem);
                }
                else
                {
                    // An Uncategorized entry at the new start is cut to begin after elem and kept
                    // only if it is still non-empty. New 0x100 to 0x13F over Uncategorized 0x100
                    // to 0x1FF leaves 0x140 to 0x1FF.
                    if (this.ROMIndexTable[elem.startpos].type is ROMIndexType_Uncategorized)
                    {
                        //put edge empty
                        ROMIndexElem tmpelem = this.ROMIndexTable[elem.startpos];
                        tmpelem.ChangeStartPos(elem.endpos + 1);
                        tmpelem.UpdateLength();
                        tmpelem.type = this.GetEmptyType(tmpelem.startpos, tmpelem.endpos);

                        this.ROMIndexTable.Remove(elem.startpos);
                        this.ROMIndexTable.Add(elem.startpos, elem);

                        if (tmpelem.length > 0)
                            this.ROMIndexTable.Add(tmpelem.startpos, tmpelem);
                    }
                }
                if (selem != null)
                {
                    this.SRIndexTable.Remove(oldstartpos);
                    this.SRIndexTable.Add(selem.StartPos, selem);
                }
            }
            if (oldstartpos != elem.startpos ||
                oldendpos != elem.endpos)
            {
                this.ChangeStartEndForEmptyArea(oldstartpos, oldendpos, elem.startpos, elem.endpos);
            }
            
        }

        /// <summary>
        /// Re-types empty records lying wholly inside the range, after their bytes may have
        /// changed.
        /// </summary>
        public void UpdateEmptyArea(int startaddr, int endaddr)
        {
            List<ROMIndexElem> alre = this.GetEmptyRecordsInRange(startaddr, endaddr);

            for (int i = 0; i < alre.Count; i++)
            {
                alre[i].type = this.GetEmptyType(alre[i].startpos, alre[i].endpos);
            }
        }
        /// <summary>
        /// Empty when every byte is one uniform filler value, otherwise Undefined.
        /// </summary>
        public ROMIndexType GetEmptyType(int startaddr, int endaddr)
        {
            return TypeTable[this.CheckRealEmpty(startaddr, endaddr) ? DefinedTypeDictionary.Empty : DefinedTypeDictionary.Undefined];
        }
        /// <summary>
        /// A region counts as truly empty only when every byte is the same and that byte is 0x00 or
        /// 0xFF; a single-byte region of either value counts. GetEmptyType gives such a region the
        /// Empty type and any other the Undefined type.
        /// </summary>
        public bool CheckRealEmpty(int startaddr, int endaddr)
        {
            byte b = ar.Get1Byte(startaddr);
            switch (b)
            {
                case 0x00:
                case 0xff:
                    for (int i = startaddr + 1; i <= endaddr; i++)
                    {
                        if (b != this.ar.Get1Byte(i))
                            return false;
                    }
                    return true;
                default:
                    break;
            }
            return false;
        }
        /// <summary>
        /// On failure the message gives the first address whose byte differs, or the start address
        /// when its first byte is neither filler. On success it gives the range and the shared
        /// byte.
        /// </summary>
        public bool CheckRealEmpty(int startaddr, int endaddr, out string result)
        {
            result = "";
            byte b = ar.Get1Byte(startaddr);
            switch (b)
            {
                case 0x00:
                case 0xff:
                    for (int i = startaddr + 1; i <= endaddr; i++)
                    {
                        if (b != this.ar.Get1Byte(i))
                        {
                            result = "アドレス:" + i.ToString("X6") + " が " + this.ar.Get1Byte(i).ToString("X2") + "です";
                            return false;
                        }
                    }
                    result += startaddr.ToString("X6") + " ～ " + endaddr.ToString("X6");
                    result += ("すべて " + b.ToString("X2") + " です");
                    return true;
                default:
                    break;
            }
            result = "アドレス:" + startaddr.ToString("X6") + " が " + this.ar.Get1Byte(startaddr).ToString("X2") + "です";

            return false;
        }

        /// <summary>
        /// Changes the element count while keeping the image's total length. Growing removes the
        /// extra bytes just past the old end and inserts fill bytes at element StartChangeIndex.
        /// Shrinking inserts fill after the old end and removes elements at that index. Runs only
        /// when exactly one entry starts at StartPos; a loaded table is then reread and the vacant
        /// total recomputed.
        /// </summary>
        public void ChangeElementCount(int StartPos, int NewElementCount, int StartChangeIndex, byte AddByte)
        {
            BinaryPosition bp = GetBP(StartPos);

            List<ROMIndexElem> lstr = new List<ROMIndexElem>();
            foreach (KeyValuePair<int, ROMIndexElem> item in ROMIndexTable)
            {
                if (item.Value.startpos == StartPos)
                    lstr.Add(item.Value);
            }

            if (lstr.Count == 1)
            {
                int oldendpos = lstr[0].endpos;
                int elemcount = lstr[0].elemcount;
                int newendpos = StartPos + bp.ElementSize * NewElementCount - 1;

                lstr[0].length = bp.ElementSize * NewElementCount;
                lstr[0].endpos = newendpos;
                lstr[0].elemcount = NewElementCount;

                // With size 4, start 0x1000 and 10 to 12 elements at index 3, the old end 0x1027
                // becomes 0x102F. Eight bytes go at 0x1028 and eight AddByte bytes go in at
                // 0x100C.
                if (newendpos > oldendpos)
                {
                    byte[] blank = new byte[bp.ElementSize * (NewElementCount - elemcount)];
                    UtilClass.FillByteArray(ref blank, AddByte);
                    ar.RemoveRange(oldendpos + 1, blank.Length);
                    ar.InsertRange(StartPos + StartChangeIndex * bp.ElementSize, blank);

                    // The end is passed one past the region, so the neighbouring empty record is
                    // rebuilt too.
                    newendpos++;
                    this.GetRelatedAddressForUpdate(ref StartPos, ref newendpos);
                    this.MakeEmptyAreaPartly(StartPos, newendpos);
                }
                else
                {
                    // Shrinking 10 to 8 inserts eight bytes at 0x1028 and removes eight at 0x100C.
                    // The new end is 0x101F, and 0x1020 to 0x1027 becomes AddByte filler.
                    byte[] blank = new byte[bp.ElementSize * (elemcount - NewElementCount)];
                    UtilClass.FillByteArray(ref blank, AddByte);
                    ar.InsertRange(oldendpos + 1, blank);
                    ar.RemoveRange(StartPos + StartChangeIndex * bp.ElementSize, blank.Length);

                    oldendpos++;
                    GetRelatedAddressForUpdate(ref StartPos, ref oldendpos);
                    this.MakeEmptyAreaPartly(StartPos, oldendpos);
                }

                DataDT dt = Tables[lstr[0].name] as DataDT;
                if (dt != null)
                {
                    this.LoadData(dt, this.GetTableDefinition(dt.TableName));
                }
                this.ROMIndexTable.RecalcVacantAmount();
            }
        }

        /// <summary>
        /// Changes the element size while keeping the image's total length. Growing removes the
        /// bytes that the larger table will cover from just past the old end, then inserts padding
        /// after each element's old bytes. Shrinking cuts each element's tail and appends the same
        /// number of fill bytes after the new end. Runs only when exactly one entry starts at
        /// StartPos.
        /// </summary>
        public void ChangeElementSize(int StartPos, int NewElementSize, byte AddByte)
        {
            BinaryPosition bp = GetBP(StartPos);

            List<ROMIndexElem> lstr = new List<ROMIndexElem>();
            foreach (KeyValuePair<int, ROMIndexElem> item in ROMIndexTable)
            {
                if (item.Value.startpos == StartPos)
                    lstr.Add(item.Value);
            }

            if (lstr.Count == 1)
            {
                int oldendpos = lstr[0].endpos;
                int elementsize = lstr[0].elemsize;
                int newendpos = StartPos + bp.ElementCount * NewElementSize - 1;

                lstr[0].length = bp.ElementCount * NewElementSize;
                lstr[0].endpos = newendpos;
                lstr[0].elemsize = NewElementSize;

                if (newendpos > oldendpos)
                {
                    byte[] blank = new byte[NewElementSize - elementsize];
                    UtilClass.FillByteArray(ref blank, AddByte);
                    ar.RemoveRange(oldendpos + 1, newendpos - oldendpos);

                    // With count 3, size 2 to 4 and start 0x1000, six bytes are removed at 0x1006,
                    // then two are inserted at 0x1002, 0x1006 and 0x100A, each after its element's
                    // original bytes.
                    int tmp = bp.StartPos + bp.ElementSize;
                    for (int i = 0; i < bp.ElementCount; i++)
                    {
                        ar.InsertRange(tmp, blank);
                        tmp += NewElementSize;
                    }

                    newendpos++;
                    this.GetRelatedAddressForUpdate(ref StartPos, ref newendpos);
                    this.MakeEmptyAreaPartly(StartPos, newendpos);
                }
                else
                {
                    // With size 4 to 2 and count 3, two bytes are removed at 0x1002, 0x1004 and
                    // 0x1006, and six fill bytes are inserted at 0x1006.
                    int l = bp.ElementSize - NewElementSize;
                    int p = bp.StartPos + NewElementSize;
                    for (int i = 0; i < bp.ElementCount; i++)
                    {
                        ar.RemoveRange(p, l);
                        p += NewElementSize;
                    }

                    byte[] blank = new byte[l * bp.ElementCount];
                    UtilClass.FillByteArray(ref blank, AddByte);
                    ar.InsertRange(newendpos + 1, blank);

                    oldendpos++;
                    GetRelatedAddressForUpdate(ref StartPos, ref oldendpos);
                    this.MakeEmptyAreaPartly(StartPos, oldendpos);
                }

                DataDT dt = Tables[lstr[0].name] as DataDT;
                if (dt != null)
                {
                    this.LoadData(dt, this.GetTableDefinition(dt.TableName));
                }
                this.ROMIndexTable.RecalcVacantAmount();
            }
        }

        /// <summary>
        /// Rebuilds empty records over the whole image and recomputes the vacant total.
        /// </summary>
        protected void MakeEmptyArea()
        {
            MakeEmptyAreaPartly(0, ar.Count - 1);
            this.ROMIndexTable.RecalcVacantAmount();
        }

        /// <summary>
        /// Clamps the range to the image, then widens it to cover every record that touches it.
        /// 0x0FF to 0x200 with a record at 0x080 to 0x120 becomes 0x080 to 0x200.
        /// </summary>
        public void GetRelatedAddressForUpdate(ref int startaddr, ref int endaddr)
        {
            if (startaddr < 0)
                startaddr = 0;
            if (endaddr >= ar.Count)
                endaddr = ar.Count - 1;

            List<ROMIndexElem> lre = this.GetOverlapRec(startaddr, endaddr);
            int ms = startaddr,
                me = endaddr;
            foreach (ROMIndexElem re in lre)
            {
                if (ms > re.startpos)
                    ms = re.startpos;
                if (me < re.endpos)
                    me = re.endpos;
            }
            startaddr = ms;
            endaddr = me;
        }

        public void GetRelatedAddressForAppend(ref int startaddr, ref int endaddr)
        {
            this.GetRelatedAddressForUpdate(ref startaddr, ref endaddr);
        }

        /// <summary>
        /// Removes the empty records inside the range, marks bytes covered by records lying wholly
        /// inside, and adds one empty record per unmarked run. A record that straddles an edge is
        /// not marked, so callers widen the range first with GetRelatedAddressForUpdate.
        /// </summary>
        public void MakeEmptyAreaPartly(int startaddr, int endaddr)
        {
            foreach (ROMIndexElem re in this.GetEmptyRecordsInRange(startaddr, endaddr))
            {
                this.ROMIndexTable.Remove(re.startpos);
            }

            List<bool> used = new List<bool>();
            used.AddRange(new bool[endaddr - startaddr + 1]);

            foreach (var re in this.GetRecordsInRange(startaddr, endaddr))
            {
                try
                {
                    for (int i = re.startpos; i <= re.endpos; i++)
                        used[i - startaddr] = true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(re.startpos.ToString("X6") + " " + re.endpos.ToString("X6") + " " + ex.Message + "\r\n" + ex.StackTrace);
                }
            }

            int startpoint = -1;
            // For [free, free, used, used, free] from 0x100, 0x100 to 0x101 is added in the loop,
            // and 0x104 to 0x104 after it when the final IndexOf finds no used byte.
            for (int i = 0; i < used.Count; i++)
            {
                if (used[i] == false)
                {
                    startpoint = i;
                    int num = used.IndexOf(true, i);
                    if (num == -1) break;
                    this.InsertNewEmptyRow(startpoint + startaddr, num + startaddr - 1);
                    i = num - 1;
                }
                else
                {
                    int num = used.IndexOf(false, i);
                    if (num == -1)
                        break;
                    i = num - 1;
                }
            }
            // When the range ends with used bytes, startpoint still names a run already added, and
            // InsertNewEmptyRow ignores the repeated start key.
            if (startpoint >= 0 && used.Count - startpoint > 0)
                InsertNewEmptyRow(startpoint + startaddr, used.Count - 1 + startaddr);

            this.UpdateEmptyArea(startaddr, endaddr);
        }

        #endregion

        #region SR Disassemble Operations

        /// <summary>
        /// A loaded table is returned as it is. A new one is read in full but not added to Tables,
        /// and an undefined name gives null.
        /// </summary>
        public DataDT CreateDataTable(string str)
        {
            if (Tables.Contains(str))
            {
                return Tables[str] as DataDT;
            }

            TableDefinition td = GetTableDefinition(str);
            if (td == null)
                return null;
            DataDT dt = PrepareTableSchema(str, td);
            LoadData(dt, td);
            return dt;
        }

        public ProgramList CreateDisassembledCode(string str)
        {
            ProgramList pl = new ProgramList();
            pl.TableName = str;
            this.DisassembleCode(ref pl);
            return pl;
        }

        public void UpdateDisassembledCode(ref ProgramList pl)
        {
            pl.Clear();
            this.DisassembleCode(ref pl);
        }

        /// <summary>
        /// For instructions whose first byte is 0x20, 0x22 or 0xfc, marks whether the destination
        /// has a subroutine entry.
        /// </summary>
        public void UpdateSRDefinitionInfo(ref ProgramList pl)
        {
            for (int i = 0; i < pl.Count; i++)
            {
                if (ar.Get1Byte(pl[i].Addr) == 0x20 || ar.Get1Byte(pl[i].Addr) == 0x22 || ar.Get1Byte(pl[i].Addr) == 0xfc)
                {
                    int addr = SFCDisasm.GetDestinationAddress(pl[i].Addr);
                    if (!this.SRIndexTable.ContainsKey(addr))
                        pl[i].srundefined = true;
                    else
                        pl[i].srundefined = false;
                }
            }
        }

        /// <summary>
        /// The entry starting at startaddr, or null when missing or empty.
        /// </summary>
        public ROMIndexElem GetROMMapRow(int startaddr)
        {
            ROMIndexElem re = ROMIndexTable.GetIndex(startaddr);
            if (re == null)
                return null;
            if (!re.IsEmpty())
                return re;
            return null;
        }

        /// <summary>
        /// Matches either the entry at startaddr or one of its sub-items by name. Empty entries
        /// give null.
        /// </summary>
        public ROMIndexElem GetROMMapRow(int startaddr, string nodename)
        {
            ROMIndexElem re = ROMIndexTable.GetIndex(startaddr);

            if (!re.IsEmpty())
            {
                if (re.name == nodename)
                    return re;
                else if (re.SubItem != null)
                {
                    foreach(ROMIndexElem p in re.SubItem)
                    {
                        if (p.name == nodename)
                            return p;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Every non-empty entry whose range includes addr, including overlapping ones.
        /// </summary>
        public List<ROMIndexElem> GetROMMapRowIncluding(int addr)
        {
            List<ROMIndexElem> lr = new List<ROMIndexElem>();

            foreach (KeyValuePair<int, ROMIndexElem> item in ROMIndexTable)
            {
                if (item.Value.startpos <= addr && item.Value.endpos >= addr && !item.Value.IsEmpty())
                    lr.Add(item.Value);
            }

            return lr;
        }

        /// <summary>
        /// Only an empty entry starting at startaddr is returned.
        /// </summary>
        public ROMIndexElem GetROMMapRowEmpty(int startaddr)
        {
            ROMIndexElem re = ROMIndexTable.GetIndex(startaddr);
            if (re == null)
                return null;
            if (re.IsEmpty())
                return re;
            return null;
        }

        /// <summary>
        /// Only an empty entry ending at endaddr is returned.
        /// </summary>
        public ROMIndexElem GetROMMapRowEmptyByEndAddr(int endaddr)
        {
            foreach(KeyValuePair<int, ROMIndexElem> item in ROMIndexTable)
            {
                if (item.Value.endpos == endaddr && item.Value.IsEmpty())
                    return item.Value;
            }
            return null;
        }

        /// <summary>
        /// Picks the subroutine with the highest start among those lying wholly at or before addr;
        /// one containing addr is excluded unless it ends at addr.
        /// </summary>
        public ROMIndexElem GetROMMapRowLastSR(int addr)
        {
            List<ROMIndexElem> lre = new List<ROMIndexElem>();
            foreach (KeyValuePair<int, ROMIndexElem> item in ROMIndexTable)
            {
                if (item.Value.startpos <= addr && item.Value.endpos <= addr && item.Value.IsSR())
                    lre.Add(item.Value);
            }

            if (lre.Count == 0)
                return null;

            lre.Sort(delegate(ROMIndexElem a, ROMIndexElem b) { return b.startpos - a.startpos; });

            return lre[0];
        }

        /// <summary>
        /// A start address already in the index is left alone. num takes the current entry count,
        /// and the type depends on whether the bytes are uniform filler.
        /// </summary>
        public void InsertNewEmptyRow(int startaddr, int endaddr)
        {
            if (this.ROMIndexTable.ContainsKey(startaddr))
            {
                return;
            }
            ROMIndexElem re = new ROMIndexElem(startaddr);
            re.num = this.ROMIndexTable.Count;
            re.endpos = endaddr;
            re.length = endaddr - startaddr + 1;
            re.name = string.Empty;
            re.type = this.GetEmptyType(re.startpos, re.endpos);

            this.ROMIndexTable.Add(re.startpos, re);
        }

        /// <summary>
        /// Removes only an empty entry at startaddr and reports whether one was removed.
        /// </summary>
        public bool RemoveEmptyRow(int startaddr)
        {
            ROMIndexElem re = this.GetROMMapRowEmpty(startaddr);
            if (re != null)
            {
                this.ROMIndexTable.Remove(re.startpos);
                return true;
            }
            return false;
        }

        public string GetDescriptionOfRommap(int startaddr)
        {
            ROMIndexElem re = GetROMMapRow(startaddr);
            if (re == null)
                return string.Empty;
            return re.name;
        }
        /// <summary>
        /// An unknown address gives a fixed marker text. Otherwise the name is returned from its
        /// eighth character on, and a name shorter than seven characters throws.
        /// </summary>
        public string GetFunctionName(int startaddr)
        {
            string t = GetDescriptionOfRommap(startaddr);
            if (t == string.Empty) return " (未解析)";
            return t.Substring(7);
        }

        public DataTable GetDataTableFromStartAddr(int startaddr)
        {
            ROMIndexElem re = GetROMMapRow(startaddr);
            if (re == null)
                return null;
            return CreateDataTable(re.name);
        }

        /// <summary>
        /// The first SA2 or SA3 field of row index gives the address. SA2 values take the bank of
        /// currentaddr. Any failure gives -1.
        /// </summary>
        public int GetSRAddressInTable(DataTable dt, int index, int currentaddr)
        {
            TableDefinition tableDefinition;
            try
            {
                tableDefinition = this.GetTableDefinition(dt.TableName);
                for (int i = 0; i < tableDefinition.Count; i++)
                {
                    FieldDefinition fd = tableDefinition[i];
                    if (fd.Scm.type is ROMFieldType_SA2)
                    {
                        return SFCDisasm.ConvertRAMtoROMAddressL2B((int)dt.Rows[index][i], currentaddr) + SFCDisasm.GetCurrentBank(currentaddr);
                    }
                    else if (fd.Scm.type is ROMFieldType_SA3)
                    {
                        return SFCDisasm.ConvertRAMtoROMAddress((int)dt.Rows[index][i]);
                    }
                }
            }
            catch { ;}
            return -1;
        }

        #endregion

        #region ROMIndex Operations

        /// <summary>
        /// Collects entries with orderoftree above -1 whose name contains str, or, when the entry
        /// does not match, its matching sub-items. With completematch, a subroutine is kept if its
        /// second space-separated word equals str or its name has no space. Any other entry is kept
        /// only on an exact name.
        /// </summary>
        public List<ROMIndexElem> SearchROMIndexRecordsByDescription(string str, bool completematch)
        {
            List<ROMIndexElem> lr = new List<ROMIndexElem>();

            foreach (var item in ROMIndexTable)
            {
                if (item.Value.orderoftree > -1)
                {
                    if (item.Value.name.Contains(str))
                    {
                        lr.Add(item.Value);
                    }
                    else if (item.Value.SubItem != null)
                    {
                        foreach (ROMIndexElem p in item.Value.SubItem)
                        {
                            if (p.name.Contains(str))
                            {
                                lr.Add(p);
                            }
                        }
                    }
                }
            }

            // Walks backwards so that removals do not shift entries not yet checked.
            for (int i = lr.Count - 1; i >= 0; i--)
            {
                ROMIndexElem re = lr[i];
                if (completematch)
                {
                    if (re.IsSR())
                    {
                        string[] s = re.name.Split(' ');
                        if (s.Length > 1 && s[1].Trim() != str)
                        {
                            lr.Remove(re);
                        }
                    }
                    else
                    {
                        if (re.name != str)
                        {
                            lr.Remove(re);
                        }
                    }
                }
            }
            return lr;
        }
        /// <summary>
        /// Only non-subroutine entries whose exact name equals str are returned, sorted by tree
        /// order. With completematch false the result is always empty.
        /// </summary>
        public List<ROMIndexElem> SearchROMIndexDataRecordsByDescription(string str, bool completematch)
        {
            List<ROMIndexElem> lr = new List<ROMIndexElem>();

            List<ROMIndexElem> @ret = new List<ROMIndexElem>();
            foreach (var item in ROMIndexTable)
            {
                if (item.Value.orderoftree > -1)
                {
                    if (item.Value.name.Contains(str))
                    {
                        lr.Add(item.Value);
                    }
                }
            }

            foreach (ROMIndexElem re in lr)
            {
                if (!re.IsSR())
                {
                    if (completematch && re.name == str)
                    {
                        @ret.Add(re);
                    }
                }
            }

            @ret.Sort(delegate(ROMIndexElem a, ROMIndexElem b) { return a.orderoftree - b.orderoftree; });
            lr.Clear();
            return @ret;
        }

        /// <summary>
        /// Exact or substring match over all entries, including empty ones, sorted by start in
        /// either direction.
        /// </summary>
        public List<ROMIndexElem> SearchROMIndexRecordsOrderByStartPos(string str, bool completematch, bool Ascending)
        {
            List<ROMIndexElem> lr = new List<ROMIndexElem>();

            foreach (KeyValuePair<int, ROMIndexElem> item in ROMIndexTable)
            {
                if (completematch)
                {
                    if (item.Value.name == str)
                    {
                        lr.Add(item.Value);
                    }
                }
                else
                {
                    if (item.Value.name.Contains(str))
                    {
                        lr.Add(item.Value);
                    }
                }
            }

            if (Ascending)
                lr.Sort(delegate(ROMIndexElem a, ROMIndexElem b) { return a.startpos - b.startpos; });
            else
                lr.Sort(delegate(ROMIndexElem a, ROMIndexElem b) { return b.startpos - a.startpos; });
            
            return lr;
        }

        /// <summary>
        /// Tree position of the first exact match, or -1.
        /// </summary>
        public int GetCurrentTreeViewIndex(string str)
        {
            List<ROMIndexElem> lr = SearchROMIndexRecordsByDescription(str, true);
            if (lr.Count > 0)
                return lr[0].orderoftree;
            return -1;

        }

        /// <summary>
        /// Subroutines lying wholly within start to end that were not auto-disassembled. Every such
        /// entry needs an SRIndexTable body.
        /// </summary>
        public List<ROMIndexElem> GetProgramInfo(int start, int end, bool sort)
        {
            List<ROMIndexElem> lre = new List<ROMIndexElem>();
            foreach (var item in ROMIndexTable)
            {
                if (item.Value.IsSR())
                {
                    if (item.Value.startpos >= start && item.Value.endpos <= end)
                    {
                        if (!SRIndexTable.GetBody(item.Value.startpos).AutoDis)
                        {
                            lre.Add(item.Value);
                        }
                    }
                }
            }

            if (sort)
                lre.Sort(delegate(ROMIndexElem a, ROMIndexElem b) { return a.startpos - b.startpos; });

            return lre;
        }

        /// <summary>
        /// Only entries lying wholly inside the range, sorted by start.
        /// </summary>
        public List<ROMIndexElem> GetRecordsInRange(int startaddr, int endaddr)
        {
            List<ROMIndexElem> li = new List<ROMIndexElem>();

            foreach (var item in ROMIndexTable)
            {
                if (item.Value.startpos >= startaddr && item.Value.endpos <= endaddr)
                    li.Add(item.Value);
            }
            li.Sort(delegate(ROMIndexElem a, ROMIndexElem b) { return a.startpos - b.startpos; });
            return li;
        }

        /// <summary>
        /// Only empty entries lying wholly inside the range, sorted by start.
        /// </summary>
        public List<ROMIndexElem> GetEmptyRecordsInRange(int startaddr, int endaddr)
        {
            List<ROMIndexElem> li = new List<ROMIndexElem>();

            foreach (KeyValuePair<int, ROMIndexElem> item in ROMIndexTable)
            {
                if (item.Value.IsEmpty() &&
                    item.Value.startpos >= startaddr && item.Value.endpos <= endaddr)
                    li.Add(item.Value);
            }
            li.Sort(delegate(ROMIndexElem a, ROMIndexElem b) { return a.startpos - b.startpos; });
            return li;
        }

        /// <summary>
        /// Any overlap counts: the entry's end inside the range, its start inside the range, or the
        /// entry covering the whole range.
        /// </summary>
        public List<ROMIndexElem> GetOverlapRec(int startaddr, int endaddr)
        {
            List<ROMIndexElem> li = new List<ROMIndexElem>();

            foreach (KeyValuePair<int, ROMIndexElem> item in this.ROMIndexTable)
            {
                if ((item.Value.endpos >= startaddr && item.Value.endpos <= endaddr) ||
                    (item.Value.startpos <= endaddr && item.Value.startpos >= startaddr) ||
                    (item.Value.startpos <= startaddr && item.Value.endpos >= endaddr))
                    li.Add(item.Value);
            }
            li.Sort(delegate(ROMIndexElem a, ROMIndexElem b) { return a.startpos - b.startpos; });
            return li;
        }

        /// <summary>
        /// Overlapping entries of the data, Uncategorized, in-subroutine constant and subroutine
        /// types only.
        /// </summary>
        public List<ROMIndexElem> GetOverlapRecROMIndex(int startaddr, int endaddr)
        {
            List<ROMIndexElem> li = new List<ROMIndexElem>();

            foreach (KeyValuePair<int, ROMIndexElem> item in ROMIndexTable)
            {
                if (item.Value.startpos <= endaddr && item.Value.endpos >= startaddr)
                {
                    if (item.Value.type is ROMIndexType_Data ||
                        item.Value.type is ROMIndexType_Uncategorized ||
                        item.Value.type is ROMIndexType_ConstInSR ||
                        item.Value.type is ROMIndexType_SR)
                        li.Add(item.Value);
                }
            }
            li.Sort(delegate(ROMIndexElem a, ROMIndexElem b) { return a.startpos - b.startpos; });
            return li;
        }

        /// <summary>
        /// Same as GetOverlapRecROMIndex without Uncategorized entries.
        /// </summary>
        public List<ROMIndexElem> GetOverlapRecROMIndexWithoutEmpty(int startaddr, int endaddr)
        {
            List<ROMIndexElem> li = GetOverlapRecROMIndex(startaddr, endaddr);

            for (int i = li.Count - 1; i >= 0; i--)
            {
                if (li[i].type is ROMIndexType_Uncategorized)
                    li.RemoveAt(i);
            }
            li.Sort(delegate(ROMIndexElem a, ROMIndexElem b) { return a.startpos - b.startpos; });
            return li;
        }

        /// <summary>
        /// Blank data record for an editor to fill in: start 0, end 0, fixed-length data type.
        /// </summary>
        public virtual ROMIndexElem CreateNewROMIndexDataRec()
        {
            return new ROMIndexElem(0){
                num = this.ROMIndexTable.Count, endpos = 0,
                type = this.TypeTable[DefinedTypeDictionary.FLenData] };
        }

        /// <summary>
        /// Blank subroutine record for an editor to fill in, with endpos -1.
        /// </summary>
        public virtual ROMIndexElem CreateNewROMIndexProgramRec()
        {
            return new ROMIndexElem(0){
                num = this.ROMIndexTable.Count, endpos = -1,
                type = this.TypeTable[DefinedTypeDictionary.SR] };
        }

        /// <summary>
        /// Subroutine with the lowest start at or after addr, or null.
        /// </summary>
        public ROMIndexElem GetNextSRROMIndex(int addr)
        {
            List<ROMIndexElem> lr = new List<ROMIndexElem>();
            foreach(var item in ROMIndexTable)
            {
                if (item.Value.IsSR() && item.Value.startpos >= addr)
                {
                    lr.Add(item.Value);
                }
            }

            lr.Sort(delegate(ROMIndexElem a, ROMIndexElem b) { return a.startpos - b.startpos; });

            if (lr.Count > 0)
                return lr[0];

            return null;
        }

        #endregion

        #region Data Definition Operations

        /// <summary>
        /// Renames the index entry, the loaded table and the definition, and updates Vstr
        /// references to the old name in every definition. A view's relation is updated only for
        /// fields with Vstr info.
        /// </summary>
        public bool ChangeDataTableName(string orgname, string newname)
        {
            BinaryPosition bp = GetBP(orgname);
            if (bp == null)
                return false;
            ROMIndexElem re = GetROMMapRow(bp.StartPos);
            if (re == null)
                return false;

            re.name = newname;

            if (Tables.Contains(orgname))
            {
                Tables[orgname].TableName = newname;
            }
            if (TDIndexTable.ContainsKey(orgname))
            {
                TDIndexTable[orgname].TableName = newname;
                foreach(var item in TDIndexTable)
                {
                    for (int i = 0; i < item.Value.Count; i++)
                    {
                        FieldDefinition fd = item.Value[i];
                        VstrRefInfo scmvs = fd.Scm.addinfo as VstrRefInfo;
                        if (scmvs != null)
                        {
                            if (scmvs.rel == orgname)
                                scmvs.rel = newname;
                            if (fd.View.rel == orgname)
                                fd.View.rel = newname;
                        }
                    }
                }
            }
            return true;
        }

        public TableDefinition GetTableDefinition(string TableName)
        {
            return this.TDIndexTable.GetTable(TableName);
        }

        /// <summary>
        /// Removes all loaded tables except PreDefinedAbsDT ones and drops every definition.
        /// </summary>
        public void ClearTables()
        {
            for (int t = Tables.Count - 1; t >= 0; t--)
            {
                DataTable dt = Tables[t];
                if (!(dt is PreDefinedAbsDT))
                {
                    Tables.Remove(dt);
                }
            }
            TDIndexTable.Clear();
        }

        /// <summary>
        /// True when a definition over startaddr to endaddr named name may be stored. That holds
        /// with no overlap, with only its own entry, or with an exact fixed-length match when the
        /// region at startaddr is a DataInPart. Otherwise another entry starting at startaddr with
        /// a different name refuses it.
        /// </summary>
        public bool CheckDataDefinitionOverlapped(int startaddr, int endaddr, string name, out List<ROMIndexElem> drs)
        {
            drs = this.GetOverlapRecROMIndexWithoutEmpty(startaddr, endaddr);

            if (drs.Count == 0)
                return true;
            else if (drs.Count == 1 && drs[0].name == name)
                return true;
            else if (drs.Count == 1)
            {
                BinaryPosition bp = GetBP(startaddr);
                if (drs[0].startpos == startaddr && drs[0].endpos == endaddr && bp.Type is ROMIndexType_DataInPart && drs[0].type is ROMIndexType_FLenData)
                    return true;
            }

            for (int i = 0; i < drs.Count; i++)
            {
                if (drs[i].startpos == startaddr && drs[i].name != name)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Collects fixed-length data entries with exactly this range.
        /// </summary>
        public bool CheckDataDefinitionExists(int startaddr, int endaddr, out List<ROMIndexElem> ar)
        {
            ar = new List<ROMIndexElem>();

            foreach (var item in ROMIndexTable)
            {
                if (item.Value.type is ROMIndexType_FLenData && item.Value.startpos == startaddr && item.Value.endpos == endaddr)
                {
                    ar.Add(item.Value);
                }
            }
            if (ar.Count > 0)
                return true;

            return false;
        }

        /// <summary>
        /// The widening is computed before the entry is added, so the empty records on both sides
        /// are rebuilt. The empty record at the start is removed first to free the key. A duplicate
        /// start or table name throws from Add.
        /// </summary>
        public void AddDataDefinition(ROMIndexElem dr, TableDefinition td, bool AdjustEmpty)
        {
            int MinusOneStart, PlusOneEnd;
            MinusOneStart = dr.startpos - 1;
            PlusOneEnd = dr.endpos + 1;
            this.GetRelatedAddressForAppend(ref MinusOneStart, ref PlusOneEnd);

            this.RemoveEmptyRow(dr.startpos);

            ROMIndexTable.Add(dr.startpos, dr);
            TDIndexTable.Add(td.TableName, td);

            if (AdjustEmpty)
            {
                MakeEmptyAreaPartly(MinusOneStart, PlusOneEnd);
                ROMIndexTable.VacantAmount -= dr.length;
            }
        }

        /// <summary>
        /// With RemoveData, the bytes are replaced by 0xFF through a remove and insert of equal
        /// length, so the image keeps its size. Auto-disassembled subroutines reached through this
        /// table are released while its definition still exists. References from other tables are
        /// cleared, then the entry is removed and the empty records rebuilt.
        /// </summary>
        public void RemoveDataDefinition(int startaddr, bool RemoveData)
        {
            ROMIndexElem re = this.GetROMMapRow(startaddr);
            if (re == null)
                return;
            int endaddr = re.endpos;
            if (RemoveData)
            {
                byte[] arb = new byte[re.endpos - re.startpos + 1];
                UtilClass.FillByteArray(ref arb, 0xff);
                ar.RemoveRange(re.startpos, arb.Length);
                ar.InsertRange(re.startpos, arb);
            }
            TableDefinition td = GetTableDefinition(re.name);
            RemoveAutoDisasmSR(startaddr);

            //erase refering infos
            int i = startaddr - 1, j = endaddr + 1;
            // The widening is computed before the entry is removed, so the rebuilt span covers its
            // whole range.
            this.GetRelatedAddressForUpdate(ref i, ref j);
            foreach(var item in TDIndexTable)
            {
                for (int x = 0; x < item.Value.Count; x++)
                {
                    FieldDefinition fd = item.Value[x];
                    VstrRefInfo scmvs = fd.Scm.addinfo as VstrRefInfo;
                    if (scmvs != null)
                    {
                        if (scmvs.rel == re.name)
                        {
                            scmvs.rel = string.Empty;
                            scmvs.src = string.Empty;
                            scmvs.elem = string.Empty;
                        }
                        if (fd.View.rel == re.name)
                        {
                            fd.View.rel = string.Empty;
                            fd.View.disp = string.Empty;
                            fd.View.elem = string.Empty;
                        }
                    }
                }
            }

            if (td != null)
            {
                this.TDIndexTable.Remove(td.TableName);
            }
            this.ROMIndexTable.Remove(re.startpos);
            this.MakeEmptyAreaPartly(i, j);
            this.ROMIndexTable.VacantAmount += re.length;
        }

        /// <summary>
        /// Only fixed-length data tables with SA2 or SA3 fields release references. Their pointer
        /// columns are read into a fresh table for this.
        /// </summary>
        public void RemoveAutoDisasmSR(int startaddr)
        {
            ROMIndexElem re = GetROMMapRow(startaddr);
            if (re == null)
                return;
            if (!(re.type is ROMIndexType_FLenData))
                return;

            TableDefinition td = GetTableDefinition(re.name);
            if (td != null)
            {
                List<string> lscmname = new List<string>();
                for (int i = 0; i < td.Count; i++)
                {
                    if (td[i].Scm.type is ROMFieldType_SA2 || td[i].Scm.type is ROMFieldType_SA3)
                        lscmname.Add(td[i].Scm.name);
                }
                if (lscmname.Count > 0)
                {
                    DataDT dt = PrepareTableSchema(re.name, td);
                    LoadDataSomeColumns(ref dt, td, lscmname);
                    ClearAutoDisasmSRInfo(dt, td);
                }
            }
        }

        #endregion

        #region SR Definition Operations

        /// <summary>
        /// The widening is computed before the entry is added. If the subroutine is already known,
        /// the existing SRIndexTable entry gains a reference and selem is dropped. The region type
        /// is always forced to subroutine, and a duplicate start key throws.
        /// </summary>
        public void AddSRDefinition(ROMIndexElem relem, SRIndexElem selem, bool AdjustEmpty)
        {
            int zenkaiStart = relem.startpos,
                zenkaiEnd = relem.endpos;
            if (AdjustEmpty)
            {
                zenkaiStart = relem.startpos - 1;
                zenkaiEnd = relem.endpos + 1;
                this.GetRelatedAddressForUpdate(ref zenkaiStart, ref zenkaiEnd);
            }

            if (relem != null)
            {
                if (AdjustEmpty)
                {
                    this.RemoveEmptyRow(relem.startpos);
                }
                relem.type = TypeTable[DefinedTypeDictionary.SR];
                this.ROMIndexTable.Add(relem.startpos, relem);


                if (selem != null)
                {
                    if (this.SRIndexTable.ContainsKey(selem.StartPos))
                    {
                        this.SRIndexTable[selem.StartPos].IncRefCount();
                    }
                    else
                    {
                        this.SRIndexTable.Add(selem.StartPos, selem);
                    }
                }
            }
            if (AdjustEmpty)
            {
                MakeEmptyAreaPartly(zenkaiStart, zenkaiEnd);
                ROMIndexTable.VacantAmount -= relem.endpos - relem.startpos + 1;
            }
        }

        /// <summary>
        /// With RemoveImplementation, the bytes become 0xFF. The local array shadows the field, so
        /// the field is reached as this.ar. The tree node is removed by name before the entries are
        /// deleted.
        /// </summary>
        public void RemoveSRDefinition(int startaddr, bool RemoveImplementation, bool AdjustEmpty)
        {
            ROMIndexElem re = this.GetROMMapRow(startaddr);
            int endaddr = re.endpos;
            int MinusOneStart = startaddr - 1, PlusOneEnd = endaddr + 1;
            if (AdjustEmpty)
                GetRelatedAddressForUpdate(ref MinusOneStart, ref PlusOneEnd);

            if (RemoveImplementation)
            {
                byte[] ar = new byte[re.endpos - re.startpos + 1];
                UtilClass.FillByteArray(ref ar, 0xff);
                this.ar.ReplaceBytes(re.startpos, ar);
            }

            PluginHost.RemoveProgramTreeNode(re.name);
            this.ROMIndexTable.Remove(re.startpos);
            SRIndexElem se = this.GetSRInfo(startaddr);
            if (se != null)
            {
                this.SRIndexTable.Remove(se.StartPos);
            }

            if (AdjustEmpty)
            {
                this.MakeEmptyAreaPartly(MinusOneStart, PlusOneEnd);
                ROMIndexTable.VacantAmount += re.length;
            }
        }

        /// <summary>
        /// Subroutine details stored under startaddr.
        /// </summary>
        public SRIndexElem GetSRInfo(int startaddr)
        {
            return this.SRIndexTable.GetBody(startaddr);
        }
        #endregion

    }
}
