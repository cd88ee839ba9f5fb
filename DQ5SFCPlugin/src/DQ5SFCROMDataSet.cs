/*
 * Builds DQ5 data tables from the ROM image. Three kinds of string table get their own DataDT
 * subclasses and decoders, and every other table is handled by the base ROMDataSet. Schemas come
 * from PrepareTableSchema or SetDataFormatAndView. LoadData or ReloadROMImage then fills them by
 * reading the byte source ar at positions found through GetBP. Static name tables hold
 * length-prefixed byte strings, while the battle-message and message tables are Huffman-coded bit
 * streams decoded with trees read from their own tree tables. The decoders look tables up in
 * Tables by name, so a table must be added there before it is decoded; otherwise decoding does
 * nothing or throws.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;

using PluginBase;

namespace DQ5SFCPlugin
{
    class DQ5SFCROMDataSet : ROMDataSet
    {
        /// <summary>
        /// Names of the tables built as StaticStrDataDT and decoded by DecodeStaticStrings. Only
        /// InitStaticTableNames fills this list, and only the copy constructor calls it, so with
        /// the parameterless constructor these names get the default handling.
        /// </summary>
        private List<string> StaticTableNames = new List<string>();
        /// <summary>
        /// Converts single bytes to text, taking an extra mode argument of 1 or 2 for a byte that
        /// follows a 0x83 or 0x84 prefix; used by the static-string and battle-message decoders.
        /// </summary>
        private Char1BDT c1bdt = new Char1BDT();
        /// <summary>
        /// Converts the Huffman leaf values of the message table to text.
        /// </summary>
        private Char2BDT c2bdt = new Char2BDT();

        /// <summary>
        /// Installs the DQ5 type and field-type dictionaries so that IDs such as CompressedStr, Str
        /// and Vaddr resolve to this plugin's types.
        /// </summary>
        public DQ5SFCROMDataSet()
        {
            TypeTable = new DQ5DefinedTypeDictionary();
            FieldTypeTable = new DQ5DefinedFieldTypeDictionary();
        }
        
        /// <summary>
        /// Rebuilds a DQ5 data set from a generic one, taking over its tables, index tables and ROM
        /// bytes, then registers the static string table names.
        /// </summary>
        public DQ5SFCROMDataSet(ROMDataSet ds)
        {
            TypeTable = new DQ5DefinedTypeDictionary();
            FieldTypeTable = new DQ5DefinedFieldTypeDictionary();

            // A DataTable can belong to only one DataSet, so the tables are copied into an array
            // and ds is emptied before they are added here; adding them while ds still owns them
            // would throw.
            DataTable[] dts = new DataTable[ds.Tables.Count];
            ds.Tables.CopyTo(dts, 0);
            ds.Tables.Clear();
            base.Tables.Clear();
            base.Tables.AddRange(dts);

            // The index tables and ar are taken from ds as they are, so GetBP and the decoders see
            // the same positions and bytes that ds had.
            this.ROMIndexTable = ds.ROMIndexTable;
            this.SRIndexTable = ds.SRIndexTable;
            this.TDIndexTable = ds.TDIndexTable;
            ar = ds.ar;

            InitStaticTableNames();
        }

        private void InitStaticTableNames()
        {
            StaticTableNames.Add(DQ5TableNames.PCName);
            StaticTableNames.Add(DQ5TableNames.OCName);
            StaticTableNames.Add(DQ5TableNames.SexName);
            StaticTableNames.Add(DQ5TableNames.SpecialName);
            StaticTableNames.Add(DQ5TableNames.MonsterName);
            StaticTableNames.Add(DQ5TableNames.ItemName);
            StaticTableNames.Add(DQ5TableNames.TacticsName);
            StaticTableNames.Add(DQ5TableNames.FriendMonsterName);
            StaticTableNames.Add(DQ5TableNames.WarpDestinationName);
        }

        /// <summary>
        /// Appends the two DQ5 string index types after the base rows; each row pairs a type's
        /// description with the type object itself.
        /// </summary>
        public override void GetROMIndexTypeInROMIndex(ref DataTable dt)
        {
            base.GetROMIndexTypeInROMIndex(ref dt);

            dt.Rows.Add(new object[]{this.TypeTable[DQ5DefinedTypeDictionary.CompressedStr].TypeDesc,this.TypeTable[DQ5DefinedTypeDictionary.CompressedStr]});
            dt.Rows.Add(new object[]{this.TypeTable[DQ5DefinedTypeDictionary.Str].TypeDesc,this.TypeTable[DQ5DefinedTypeDictionary.Str]});
        }

        #region ROMのロード・解析全般

        /// <summary>
        /// Decodes all string tables, disassembles subroutines through the base class and builds
        /// the empty-area list, writing the time of each stage into TimeBD. When ar holds no bytes
        /// it returns false and leaves TimeBD untouched.
        /// </summary>
        public override bool ReloadROMImage(ref int NodeCount)
        {
            if (ar.Count == 0)
            {
                //ROMがなければ解析しない
                return false;
            }

            #region データテーブルの設計

            //処理時間計測用
            Stopwatch w = new Stopwatch();
            long StringParseTime, DataPartBuildTime, CodePartBuildTime, EmptyAreaBuildTime;
            //処理時間追加分
            TimeBD = "";
            long StaticStringParseTime = 0;
            long BattleMsgParseTime = 0;
            long MsgParseTime = 0;

            #region 文字列解析
            //文字列解析
            string strAddInfo = String.Empty;
            w.Start();
            
            // Each decoder runs inside its own try/catch, so a failure in one table still lets the
            // others be decoded. Errors are swallowed, and the failing table is left empty or
            // partly filled.
            try
            {
                //ストップウォッチ
                Stopwatch sw = new Stopwatch();
                sw.Start();

                
                foreach (string tName in StaticTableNames)
                {
                    try
                    {
                        DecodeStaticStrings(tName);
                    }
                    catch
                    {
                    }
                }

                sw.Stop();
                // Each stage time is read from the stage stopwatch, so it is that stage's own time.
                StaticStringParseTime = sw.ElapsedMilliseconds;
                sw.Reset();

                sw.Start();
                try
                {
                    DecodeBattleMsg();
                }
                catch
                {
                }
                sw.Stop();
                BattleMsgParseTime = sw.ElapsedMilliseconds;
                sw.Reset();

                sw.Start();
                try
                {
                    DecodeMsg();
                }
                catch
                {
                }
                sw.Stop();
                MsgParseTime = sw.ElapsedMilliseconds;
            }
            catch (Exception)
            {
            }
            w.Stop();
            StringParseTime = w.ElapsedMilliseconds;
            w.Reset();
            #endregion

            #region データ部解析

            w.Start();
            w.Stop();
            DataPartBuildTime = w.ElapsedMilliseconds;
            w.Reset();
            #endregion

            w.Start();
            // Returns the number of subroutines disassembled, which is reported on the CodePart
            // line of TimeBD.
            int DisasmedSRCount = base.DisassembleSRs();
            w.Stop();
            CodePartBuildTime = w.ElapsedMilliseconds;
            w.Reset();

            w.Start();
            MakeEmptyArea();
            w.Stop();
            EmptyAreaBuildTime = w.ElapsedMilliseconds;

            TimeBD += "--String Parsing:" + StringParseTime.ToString() + "sec\r\n";
            strAddInfo += "---String(StaticString) Parsing:" + StaticStringParseTime.ToString() + "ms \r\n";
            // The per-table lines add row counts and are written only when the table exists, since
            // Tables[name] returns null for a missing name.
            if (Tables.Contains(DQ5TableNames.BattleMsg))
            {
                strAddInfo += "---String(BattleMsg) Parsing:" + BattleMsgParseTime.ToString() + "ms Count:" + Tables[DQ5TableNames.BattleMsg].Rows.Count.ToString() + "\r\n";    
            }
            if (Tables.Contains(DQ5TableNames.Msg))
            {
                strAddInfo += "---String(Msg) Parsing:" + MsgParseTime.ToString() + "ms Count:" + Tables[DQ5TableNames.Msg].Rows.Count.ToString() + "\r\n";
            }
            TimeBD += strAddInfo;
            TimeBD += "--DataPart Building:" + DataPartBuildTime.ToString() + "s\r\n";
            TimeBD += "--CodePart Building:" + CodePartBuildTime.ToString() + "s " + DisasmedSRCount.ToString() + "\r\n";
            TimeBD += "--EmptyArea Making:" + EmptyAreaBuildTime.ToString() + "s\r\n";

            GC.Collect();

            return true;
        }

        /// <summary>
        /// Picks the DataDT subclass by table name: static name tables, the battle-message table
        /// and the message table get their string-specific classes, and anything else gets a plain
        /// DataDT. A null definition yields null.
        /// </summary>
        public override DataDT PrepareTableSchema(string TableName, TableDefinition dtsc)
        {
            if (dtsc == null)
            {
                return null;
            }
            if (this.StaticTableNames.Contains(TableName))
            {
                return PrepareStaticStrTableSchema(TableName, dtsc);
            }
            else if (TableName == DQ5TableNames.BattleMsg)
            {
                return PrepareBattleMsgTableSchema(TableName, dtsc);
            }
            else if (TableName == DQ5TableNames.Msg)
            {
                return PrepareMsgTableSchema(TableName, dtsc);
            }
            else
            {
                DataDT dt = new DataDT();
                dt.StartAddr = dtsc.StartAddr;
                dt.TableName = TableName;
                PrepareTableSchemaCore(ref dt, dtsc);
                return dt;
            }
        }

        /// <summary>
        /// Returns the table already in Tables when there is one, so repeated calls for the same
        /// name give the same object instead of a fresh empty one.
        /// </summary>
        private StaticStrDataDT PrepareStaticStrTableSchema(string TableName, TableDefinition dtsc)
        {
            if (this.Tables.Contains(TableName))
            {
                return (this.Tables[TableName] as StaticStrDataDT);
            }
            else
            {
                StaticStrDataDT dt = new StaticStrDataDT();
                dt.StartAddr = dtsc.StartAddr;
                dt.TableName = TableName;
                // A ref argument must be a variable of exactly the parameter type, so the subclass
                // object goes through a DataDT local. dt is what gets returned, so any other
                // object PrepareTableSchemaCore puts into buf is dropped.
                DataDT buf = dt;
                PrepareTableSchemaCore(ref buf, dtsc);
                return dt;
            }
        }

        /// <summary>
        /// Always builds a new table whose StartAddr comes from the definition; column setup is
        /// left to PrepareTableSchemaCore.
        /// </summary>
        private BattleMsgDataDT PrepareBattleMsgTableSchema(string TableName, TableDefinition dtsc)
        {
            BattleMsgDataDT dt = new BattleMsgDataDT();
            dt.StartAddr = dtsc.StartAddr;

            DataDT buf = dt;
            PrepareTableSchemaCore(ref buf, dtsc);
            return dt;
        }

        private MsgDataDT PrepareMsgTableSchema(string TableName, TableDefinition dtsc)
        {
            MsgDataDT dt = new MsgDataDT();
            dt.StartAddr = dtsc.StartAddr;
            // If the index entry at the table's start address has the plain DQ5 string type, the
            // table is marked uncompressed. DecodeMsg then adds no rows, because all of its
            // decoding runs only under fCompressed.
            BinaryPosition bp = base.GetBP(dt.StartAddr);
            if (bp != null)
            {
                if (bp.Type is ROMIndexType_DQ5Str)
                {
                    dt.fCompressed = false;
                }
            }
            DataDT buf = dt;
            PrepareTableSchemaCore(ref buf, dtsc);
            return dt;
        }

        /// <summary>
        /// The base reads the definition from the XML first. Then the matching string-specific
        /// table is added to Tables so the decoders can find it by name; other tables are left to
        /// the base.
        /// </summary>
        public override bool SetDataFormatAndView(string TableName, System.Xml.XmlReader xr, string type, ref TableDefinition td)
        {
            bool buf = base.SetDataFormatAndView(TableName, xr, type, ref td);
            if (this.StaticTableNames.Contains(TableName))
            {
                this.Tables.Add(PrepareStaticStrTableSchema(TableName, td));
            }
            else if (TableName == DQ5TableNames.BattleMsg)
            {
                this.Tables.Add(PrepareBattleMsgTableSchema(TableName, td));
            }
            else if (TableName == DQ5TableNames.Msg)
            {
                this.Tables.Add(PrepareMsgTableSchema(TableName, td));
            }
            return buf;
        }

        /// <summary>
        /// For the three string-table kinds, dt is put into Tables when it is the right subclass
        /// and not yet present, and the table is then decoded straight from the ROM. Every other
        /// table is loaded by the base class.
        /// </summary>
        public override void LoadData(DataDT dt, TableDefinition dtsc)
        {
            if (this.StaticTableNames.Contains(dtsc.TableName))
            {
                if ((dt is StaticStrDataDT)&&(!this.Tables.Contains(dt.TableName)))
                {
                    this.Tables.Add(dt);
                }
                DecodeStaticStrings(dtsc.TableName);
            }
            else if (dt.TableName == DQ5TableNames.BattleMsg)
            {
                if ((dt is BattleMsgDataDT)&&(!this.Tables.Contains(dt.TableName)))
                {
                    this.Tables.Add(dt);
                }
                DecodeBattleMsg();
            }
            else if (dt.TableName == DQ5TableNames.Msg)
            {
                if ((dt is MsgDataDT) && (!this.Tables.Contains(dt.TableName)))
                {
                    this.Tables.Add(dt);
                }
                DecodeMsg();
            }
            else
            {
                base.LoadData(dt, dtsc);
            }
        }
    
        /// <summary>
        /// Reads ElementCount entries from the table's start position, each a length byte followed
        /// by that many content bytes. It replaces all rows of the table with one row per entry,
        /// and returns quietly when the position or the table is missing.
        /// </summary>
        private void DecodeStaticStrings(string TableName)
        {
            BinaryPosition bp = GetBP(TableName);
            if (bp == null) { return; }

            int StartAddr = bp.StartPos;

            StaticStrDataDT dt = (Tables[TableName] as StaticStrDataDT);
            if (dt == null) { return; }
            dt.Rows.Clear();

            for (int i = 0; i < bp.ElementCount; i++)
            {
                // The row's Address is the address of the length byte; the content starts one byte
                // later.
                int len = ar.Get1Byte(StartAddr);
                string str = String.Empty;
                DataRow dr = dt.NewRow();
                dr["Num"] = i;
                dr["Address"] = StartAddr;
                dr["Length"] = len;
                StartAddr++;
                for (int j = 0; j < len; j++)
                {
                    // A 0x83 or 0x84 byte is a prefix: together with the byte after it, it makes
                    // one character converted in mode 1 or 2. Both bytes count toward len.
                    if((ar.Get1Byte(StartAddr+j)==0x83)||(ar.Get1Byte(StartAddr+j)==0x84))
                    {
                        str +=c1bdt.ConvertToString(ar.Get1Byte(StartAddr + j + 1),(ar.Get1Byte(StartAddr + j)==0x83)?1:2);
                        j++;
                    }
                    else
                    {
                        str += c1bdt.ConvertToString(ar.Get1Byte(StartAddr + j));
                    }
                }

                dr["Contents"] = str;

                dt.Rows.Add(dr);
                // Example: len 3 at address A puts the content at A+1..A+3 and the next entry's
                // length byte at A+4.
                StartAddr += len;
            }
        }

        #endregion

        #region 文字列処理

        /// <summary>
        /// Walks the Huffman tree bit by bit over every byte from StartPos to EndPos inclusive. It
        /// collects leaf bytes until a terminator, then writes one row holding the string's start
        /// address and bit offset. The rows are cleared even when the table is not marked
        /// compressed, in which case nothing is decoded.
        /// </summary>
        private void DecodeBattleMsg()
        {
            BinaryPosition bp = GetBP(DQ5TableNames.BattleMsg);
            if (bp == null) { return; }

            int CharStartAddr = bp.StartPos;
            int CharStartBitPos = 0;//表示開始ビット位置
            int strNum = 0;//文字列番号

            int BlankStrPos = 0;//空白文字列の開始位置

            BattleMsgDataDT newdt = (Tables[DQ5TableNames.BattleMsg] as BattleMsgDataDT);
            newdt.Rows.Clear();
            newdt.LastAddr = 0;
            newdt.RealCount = 0;

            if (newdt.fCompressed)
            {
                //Huffman木読み込み
                List<HuffmanNode> OnList;
                List<HuffmanNode> OffList;

                // The tree's root is the last entry of each half, so the walk starts at the half
                // size minus one.
                int rootJump = PrepareBattleMsgOnOffList(out OnList, out OffList) - 1;

                ByteArrayList bal = new ByteArrayList();

                int j = rootJump;
                // Bits are read from the least significant end, bit i of a byte before bit i+1. A
                // 1 follows OnList and a 0 follows OffList.
                for (int addr = bp.StartPos; addr <= bp.EndPos; addr++)
                {
                    int b = ar.Get1Byte(addr);
                    for (int i = 0; i < 8; i++)
                    {
                        List<HuffmanNode> TargetList = null;//参照リスト
                        TargetList = (((b >> i) & 0x1) == 1) ? OnList : OffList;//参照リスト判定

                        // Type 0 is an inner node whose val is the index of the next node, used in
                        // both lists. Otherwise the node is a leaf and val is the decoded byte.
                        if (TargetList[j].type == 0)
                        {
                            j = TargetList[j].val;
                        }
                        else
                        {
                            int v = TargetList[j].val;//文字末尾

                            bal.Add((byte)v);
                            BlankStrPos++;
                            // These three byte values end a string. Bytes after the last
                            // terminator that never reach one produce no row.
                            if ((v == 0xFE) || (v == 0xEF) || (v == 0xE7))
                            {
                                DataRow row = newdt.NewRow();
                                row["Num"] = strNum;
                                row["Address"] = CharStartAddr;
                                row["Bitpos"] = CharStartBitPos;
                                string str = String.Empty;

                                // BlankStrPos equals the number of bytes gathered in bal for this
                                // string, terminator included.
                                for (int k = 0; k < BlankStrPos; k++)
                                {
                                    if (bal.Get1Byte(k) == 0x83 || bal.Get1Byte(k) == 0x84)
                                    {
                                        str += c1bdt.ConvertToString(bal.Get1Byte(k + 1), (bal.Get1Byte(k) == 0x83) ? 1 : 2);
                                        k++;
                                    }
                                    else
                                    {
                                        str += c1bdt.ConvertToString(bal.Get1Byte(k));
                                    }
                                }

                                bal.Clear();
                                row["Contents"] = str;
                                newdt.Rows.Add(row);
                                newdt.RealCount++;

                                // After the loop, LastAddr holds the address of the byte
                                // containing the last bit of the last complete string.
                                newdt.LastAddr = addr;

                                CharStartAddr = addr;
                                // The next string starts at the bit after the terminating leaf.
                                // Ending on bit 3 of address A gives A, bit 4; ending on bit 7
                                // gives A+1, bit 0.
                                CharStartBitPos = (i + 1 == 8) ? 0 : i + 1;
                                if (i + 1 == 8)
                                {
                                    CharStartAddr++;
                                }
                                strNum++;
                                BlankStrPos = 0;
                            }
                            // After every leaf the walk goes back to the root for the next code.
                            j = rootJump;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Reads the battle-message tree from the BattleMsgHuffmanTree position and returns its
        /// half size. A null position makes PrepareHuffmanOnOffList throw.
        /// </summary>
        private int PrepareBattleMsgOnOffList(out List<HuffmanNode> OnList, out List<HuffmanNode> OffList)
        {
            return this.PrepareHuffmanOnOffList(GetBP(DQ5TableNames.BattleMsgHuffmanTree), out OnList, out OffList);
        }

        /// <summary>
        /// Reads ElementCount two-byte entries. The first half becomes OnList and the rest becomes
        /// OffList, so the same index in both lists gives the two branches of one node. Returns the
        /// size of the first half.
        /// </summary>
        private int PrepareHuffmanOnOffList(BinaryPosition bp, out List<HuffmanNode> OnList, out List<HuffmanNode> OffList)
        {
            OnList = new List<HuffmanNode>();
            OffList = new List<HuffmanNode>();

            int addr = bp.StartPos;
            int ElementAllCount = bp.ElementCount;
            // Integer division: with 7 entries, OnList gets 3 and OffList gets 4, and the root
            // index used by the callers is 2.
            int ElementEachCount = (bp.ElementCount) / 2;

            for(int i = 0 ; i< ElementEachCount;i ++)
            {
                int v = ar.Get2Byte(addr);
                HuffmanNode node = new HuffmanNode();
                // The top bit marks a leaf, and the low 15 bits are either the leaf value or the
                // next node index. For example, 0x8041 is a leaf with value 0x41, and 0x0003
                // points to node 3.
                node.type = ((v & 0X8000) == 0x8000) ? 1 : 0;
                if (node.type == 0)
                {
                    node.type = 0;
                    node.val = (v & 0x7fff);
                }
                else
                {
                    node.type = 1;
                    node.val = (v & 0x7fff);
                }
                OnList.Add(node);
                addr += 2;
            }

            for (int i = ElementEachCount; i < ElementAllCount; i++)
            {
                int v = ar.Get2Byte(addr);
                HuffmanNode node = new HuffmanNode();
                node.type = ((v & 0X8000) == 0x8000) ? 1 : 0;
                if (node.type == 0)
                {
                    node.type = 0;
                    node.val = (v & 0x7fff);
                }
                else
                {
                    node.type = 1;
                    node.val = (v & 0x7fff);
                }
                OffList.Add(node);
                addr += 2;
            }

            return ElementEachCount;

        }
        
        /// <summary>
        /// Decodes the message table with the same tree walk and position bookkeeping as
        /// DecodeBattleMsg. Here each leaf value, up to 15 bits, is converted at once through
        /// c2bdt, and strings end on this table's own three terminator values.
        /// </summary>
        private void DecodeMsg()
        {
            BinaryPosition bp = GetBP(DQ5TableNames.Msg);
            if (bp == null) { return; }

            int CharStartAddr = bp.StartPos;
            int CharStartBitPos = 0;
            int strNum = 0;

            int BlankStrPos = 0;

            MsgDataDT newdt = (Tables[DQ5TableNames.Msg] as MsgDataDT);
            newdt.Rows.Clear();
            newdt.LastAddr = 0;
            newdt.RealCount = 0;

            if (newdt.fCompressed)
            {
                //Huffman木読み込み
                List<HuffmanNode> OnList;
                List<HuffmanNode> OffList;

                int rootJump = PrepareMsgOnOffList(out OnList, out OffList) - 1;

                StringBuilder ConvertedString = new StringBuilder();

                int j = rootJump;
                for (int addr = bp.StartPos; addr <= bp.EndPos; addr++)
                {
                    int b = ar.Get1Byte(addr);
                    for (int i = 0; i < 8; i++)
                    {
                        List<HuffmanNode> TargetList = null;//参照リスト
                        TargetList = (((b >> i) & 0x1) == 1) ? OnList : OffList;//参照リスト判定

                        if (TargetList[j].type == 0)
                        {
                            j = TargetList[j].val;
                        }
                        else
                        {
                            int v = TargetList[j].val;//文字末尾
                            
                            // Every leaf, the terminator included, is appended to the string
                            // before the terminator check.
                            ConvertedString.Append(c2bdt.ConvertToString(v));
                            BlankStrPos++;

                            switch(v)
                            {
                                case 0x1001:
                                case 0x1010:
                                case 0x1018:
                                    DataRow row = newdt.NewRow();
                                    row["Num"] = strNum;
                                    row["Address"] = CharStartAddr;
                                    row["Bitpos"] = CharStartBitPos;
                                    row["Contents"] = ConvertedString.ToString();
                                    // Empties the builder so that the next string starts fresh.
                                    ConvertedString.Remove(0, ConvertedString.Length);
                                    newdt.Rows.Add(row);
                                    newdt.RealCount++;

                                    newdt.LastAddr = addr;

                                    CharStartAddr = addr;
                                    CharStartBitPos = (i + 1 == 8) ? 0 : i + 1;
                                    if (i + 1 == 8)
                                    {
                                        CharStartAddr++;
                                    }
                                    strNum++;
                                    BlankStrPos = 0;
                                    break;
                                default:
                                    break;
                            }
                            j = rootJump;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The message tree comes from the MsgHuffmanTree position and has the same layout as the
        /// battle-message tree.
        /// </summary>
        private int PrepareMsgOnOffList(out List<HuffmanNode> OnList, out List<HuffmanNode> OffList)
        {
            return this.PrepareHuffmanOnOffList(GetBP(DQ5TableNames.MsgHuffmanTree), out OnList, out OffList);
        }
        #endregion
    }
        
    #endregion
}
