/*
 * Extends the plugin's ROM data set with the DQ36 string tables, text editing, graphic views and
 * export helpers, all working on the ROM bytes held in ar. ReloadROMImage and LoadData scan each
 * string region into an in-memory table of Num, Address and Contents rows. An edit goes through
 * UpdateData, which re-encodes the entry in ar and trims or pads the end of the region so the
 * region keeps its size. It then shifts the Address of later rows and rewrites the block pointers
 * in the matching index region. The Check* methods test input characters, remaining bytes and
 * record slots, so a caller can reject an edit or append before it changes ar. The bitmap getters
 * and exporters resolve rows through GetBP and GetOneRowInfo and pass them to helper classes that
 * draw images or collect patch bytes, while c1bdt and c2bdt convert between text and 1-byte or
 * 2-byte codes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using PluginBase;

namespace DQ3SFCPlugin
{
    /// <summary>
    /// Derives from ROMDataSet and overrides type parsing, schema preparation, loading and updating
    /// for the five string tables; every other table is passed to the base class.
    /// </summary>
    class DQ3SFCROMDataSet : ROMDataSet
    {
        /// <summary>
        /// Set when RomMapXMLInfo.RomSize is 0x600000 or more. Only the monster bitmap and monster
        /// export read it, to add 1024 to the palette access ID.
        /// </summary>
        private Boolean DQ3Extended = false;
        /// <summary>
        /// Converter between single-byte codes and text, used by the battle message, static string
        /// and menu string tables; its generated table also stands in for Character1BMap.
        /// </summary>
        public Char1BDT c1bdt;
        /// <summary>
        /// Converter between 2-byte codes and text, used by the message and 2-byte static string
        /// tables and for Huffman leaf values of 0x200 and above.
        /// </summary>
        public Char2BDT c2bdt;
        /// <summary>
        /// Per-table string parsing times built up by ReloadROMImage, then appended into TimeBD
        /// after the overall string parsing line.
        /// </summary>
        private String TimeBD2 = String.Empty;
        /// <summary>
        /// Builds an empty set with the DQ36 type dictionaries and default converters; no tables or
        /// ROM bytes are attached until the copy constructor or a load runs.
        /// </summary>
        public DQ3SFCROMDataSet()
            : base()
        {
            this.TypeTable = new DQ36DefinedTypeDictionary();
            this.FieldTypeTable = new DQ36DefinedFieldTypeDictionary();
            this.c1bdt = new Char1BDT();
            this.c2bdt = new Char2BDT();
        }
        /// <summary>
        /// Takes over the tables, index tables and ROM byte array of an already loaded set ds,
        /// which ends up with no tables of its own.
        /// </summary>
        public DQ3SFCROMDataSet(ROMDataSet ds)
            : base()
        {
            // ROMs of 0x600000 bytes or more use the extended layout, which shifts monster palette
            // access IDs.
            if (RomMapXMLInfo.RomSize >= 0x600000)
            {
                DQ3Extended = true;
            }

            this.TypeTable = new DQ36DefinedTypeDictionary();
            this.FieldTypeTable = new DQ36DefinedFieldTypeDictionary();
            c1bdt = new Char1BDT();
            c2bdt = new Char2BDT();
            // The tables are moved from the source set into this one. Clearing the source first is
            // needed, because a DataTable can only belong to a single DataSet.
            DataTable[] tArray = new DataTable[ds.Tables.Count];
            // CopyTo takes a snapshot of the tables first, because the source collection is
            // cleared before they are added here.
            ds.Tables.CopyTo(tArray, 0);
            ds.Tables.Clear();
            base.Tables.Clear();
            base.Tables.AddRange(tArray);
            // A small font difference table in the loaded set replaces the font table of the
            // 1-byte converter, so later decoding uses that table; the cast requires it to be a
            // PreDefinedDT.
            if (this.Tables.Contains(DQ36TableNames.SmallFontDiffTable))
            {
                this.c1bdt.ReplaceFontTable((PreDefinedDT)this.Tables[DQ36TableNames.SmallFontDiffTable]);
            }
            // The big font difference table does the same for the 2-byte converter used by
            // messages.
            if (this.Tables.Contains(DQ36TableNames.BigFontDiffTable))
            {
                this.c2bdt.ReplaceFontTable((PreDefinedDT)this.Tables[DQ36TableNames.BigFontDiffTable]);
            }
            // The index tables and ar come from ds, so GetBP and every byte read in this class
            // resolve against the ROM that ds loaded.
            this.ROMIndexTable = ds.ROMIndexTable;
            this.SRIndexTable = ds.SRIndexTable;
            this.TDIndexTable = ds.TDIndexTable;
            this.ar = ds.ar;
        }
        #region override methods
        /// <summary>
        /// Character1BMap has no DataTable in the set; it is generated from c1bdt on request, so it
        /// is reported present here and served by GetDataTableForRelateion.
        /// </summary>
        public override Boolean ContainsTable(String str)
        {
            if (str == DQ36TableNames.Character1BMap)
            {
                return true;
            }
            return base.ContainsTable(str);
        }
        /// <summary>
        /// For Character1BMap a table is generated from c1bdt on each call, only to check the
        /// column name.
        /// </summary>
        public override Boolean ContainsField(String TableName, String Field)
        {
            if (TableName == DQ36TableNames.Character1BMap)
            {
                return this.c1bdt.ConvertToDataTable().Columns.Contains(Field);
            }
            return base.ContainsField(TableName, Field);
        }
        /// <summary>
        /// The base ROM index types are listed first, then the compressed and the plain DQ36 string
        /// types, each as a description and type pair.
        /// </summary>
        public override void GetROMIndexTypeInROMIndex(ref DataTable dt)
        {
            base.GetROMIndexTypeInROMIndex(ref dt);

            dt.Rows.Add(((DQ36DefinedTypeDictionary)TypeTable)[DQ36DefinedTypeDictionary.CompressedStr].TypeDesc,
                ((DQ36DefinedTypeDictionary)TypeTable)[DQ36DefinedTypeDictionary.CompressedStr]);
            dt.Rows.Add(((DQ36DefinedTypeDictionary)TypeTable)[DQ36DefinedTypeDictionary.Str].TypeDesc,
                ((DQ36DefinedTypeDictionary)TypeTable)[DQ36DefinedTypeDictionary.Str]);

        }
        /// <summary>
        /// A type name is tried first after trimming and upper-casing, and a number second.
        /// Example: "5" parses but returns null, and text that is neither a known name nor a number
        /// fails Int32.Parse, which also returns null.
        /// </summary>
        public override ROMIndexType ParseType(String value)
        {
            Int32 ret = -1;
            try
            {
                ROMIndexType type = this.TypeTable.GetTypeByName(value.Trim().ToUpper());
                if (type != null)
                {
                    return type;
                }
                // Numeric type 5 is rejected. Any other number is looked up in the type
                // dictionary, and a bad value returns null by way of the catch.
                ret = Int32.Parse(value);
                if (ret == 5)
                {
                    return null;
                }
                return ((DQ36DefinedTypeDictionary)TypeTable)[ret];
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Returns a table object for TableName with its schema filled from dtsc, choosing the
        /// matching subclass for the five string tables and a plain DataDT otherwise. A null dtsc
        /// gives null. The table is not added to the set here, though the two static string cases
        /// can return one already in it.
        /// </summary>
        public override DataDT PrepareTableSchema(String TableName, TableDefinition dtsc)
        {
            if (dtsc == null)
            {
                return null;
            }
            if (TableName == DQ36TableNames.BattleMsg)
            {
                return PrepareBattleMsgTableSchema(TableName, dtsc);
            }
            if (TableName == DQ36TableNames.Msg)
            {
                return PrepareMsgTableSchema(TableName, dtsc);
            }
            if (TableName == DQ36TableNames.StaticString)
            {
                return PrepareStaticStrTableSchema(TableName, dtsc);
            }
            if (TableName == DQ36TableNames.StaticString2Bytes)
            {
                return PrepareStaticStr2BytesTableSchema(TableName, dtsc);
            }
            if (TableName == DQ36TableNames.MenuString)
            {
                return PrepareMenuStringTableSchema(TableName, dtsc);
            }
            // Only this generic branch and the menu string branch set TableName on the new object
            // before PrepareTableSchemaCore runs.
            DataDT dt = new DataDT();
            dt.StartAddr = dtsc.StartAddr;
            dt.TableName = TableName;
            PrepareTableSchemaCore(ref dt, dtsc);
            return dt;
        }
        private StaticStrDataDT PrepareStaticStrTableSchema(String TableName, TableDefinition dtsc)
        {
            // An existing table is reused rather than built again; a second table with the same
            // name could not be added to the set.
            if (this.Tables.Contains(DQ36TableNames.StaticString))
            {
                return this.Tables[DQ36TableNames.StaticString] as StaticStrDataDT;
            }
            // parentDT exists because a ref argument must have exactly the parameter's declared
            // type; dt is the object that is returned.
            StaticStrDataDT dt = new StaticStrDataDT();
            dt.StartAddr = dtsc.StartAddr;
            DataDT parentDT = dt;
            PrepareTableSchemaCore(ref parentDT, dtsc);
            return dt;
        }
        private StaticStr2BytesDataDT PrepareStaticStr2BytesTableSchema(String TableName, TableDefinition dtsc)
        {
            if (this.Tables.Contains(DQ36TableNames.StaticString2Bytes))
            {
                return this.Tables[DQ36TableNames.StaticString2Bytes] as StaticStr2BytesDataDT;
            }
            StaticStr2BytesDataDT dt = new StaticStr2BytesDataDT();
            dt.StartAddr = dtsc.StartAddr;
            DataDT parentDT = dt;
            PrepareTableSchemaCore(ref parentDT, dtsc);
            return dt;
        }
        /// <summary>
        /// Unlike the static string builders, this always creates a new table, even when one with
        /// this name is already in the set.
        /// </summary>
        private BattleMsgDataDT PrepareBattleMsgTableSchema(String TableName, TableDefinition dtsc)
        {
            BattleMsgDataDT dt = new BattleMsgDataDT();
            dt.StartAddr = dtsc.StartAddr;
            DataDT parentDT = dt;
            PrepareTableSchemaCore(ref parentDT, dtsc);
            return dt;
        }
        /// <summary>
        /// fCompressed is decided here from the ROM index type at the table's start address, before
        /// any row is read; SetMsgInfo, UpdateMsgDT and CheckMsgLengthChange all branch on it. If
        /// no position is found at that address, the flag keeps MsgDataDT's default.
        /// </summary>
        private MsgDataDT PrepareMsgTableSchema(String TableName, TableDefinition dtsc)
        {
            MsgDataDT dt = new MsgDataDT();
            dt.StartAddr = dtsc.StartAddr;
            BinaryPosition bp = this.GetBP(dt.StartAddr);
            if (bp != null)
            {
                // The message table counts as compressed unless its position is typed as a plain
                // DQ36 string.
                if (bp.Type is ROMIndexType_DQ36Str)
                {
                    dt.fCompressed = false;
                }
                else
                {
                    dt.fCompressed = true;
                }
            }
            DataDT parentDT = dt;
            PrepareTableSchemaCore(ref parentDT, dtsc);
            return dt;
        }
        private MenuStringDT PrepareMenuStringTableSchema(String TableName, TableDefinition dtsc)
        {
            MenuStringDT dt = new MenuStringDT();
            dt.StartAddr = dtsc.StartAddr;
            dt.TableName = TableName;
            DataDT parentDT = dt;
            PrepareTableSchemaCore(ref parentDT, dtsc);
            return dt;
        }
        /// <summary>
        /// After the base class reads the format definition, each string table gets its typed table
        /// object added to the set. MenuString goes through PrepareTableSchema, which also sets the
        /// table name, and Msg falls through to the shared return.
        /// </summary>
        public override Boolean SetDataFormatAndView(String TableName, XmlReader xr, String type, ref TableDefinition td)
        {
            Boolean ret = base.SetDataFormatAndView(TableName, xr, type, ref td);
            if (TableName == DQ36TableNames.StaticString)
            {
                this.Tables.Add(this.PrepareStaticStrTableSchema(TableName, td));
                return ret;
            }
            if (TableName == DQ36TableNames.StaticString2Bytes)
            {
                this.Tables.Add(this.PrepareStaticStr2BytesTableSchema(TableName, td));
                return ret;
            }
            if (TableName == DQ36TableNames.BattleMsg)
            {
                this.Tables.Add(this.PrepareBattleMsgTableSchema(TableName, td));
                return ret;
            }
            if (TableName == DQ36TableNames.MenuString)
            {
                this.Tables.Add(this.PrepareTableSchema(TableName, td));
                return ret;
            }
            if (TableName == DQ36TableNames.Msg)
            {
                this.Tables.Add(this.PrepareMsgTableSchema(TableName, td));
            }
            return ret;
        }
        /// <summary>
        /// Rebuilds the string tables from ar, then runs subroutine disassembly and empty area
        /// building, and records each stage's time in TimeBD. An empty ar returns false at once;
        /// otherwise the result is true even when string parsing threw part way through.
        /// </summary>
        public override Boolean ReloadROMImage(ref Int32 NodeCount)
        {
			if(this.ar.Count == 0)
			{
				return false;
			}
            // The size is checked again here, so the extended flag is also set for a ROM whose
            // size becomes known at reload time.
            if (RomMapXMLInfo.RomSize >= 0x600000)
            {
                DQ3Extended = true;
            }
            Stopwatch sw = new Stopwatch();

            Int64 StringParseTime;
            Int64 DataPartBuildTime;
            Int64 CodePartBuildTime;
            Int64 EmptyAreaBuildTime;
            this.TimeBD = String.Empty;
            this.TimeBD2 = String.Empty;

            sw.Start();
            try
            {
                // sw1 times each string table on its own, while sw times the whole string stage.
                Int64 StringParseTime1 = 0, StringParseTime2 = 0, StringParseTime3 = 0, StringParseTime4 = 0;
                Stopwatch sw1 = new Stopwatch();
                sw1.Start();
                // Each step is timed separately for the breakdown report. An exception ends the
                // string stage early, and the later stages still run.
                this.SetStringInfo();
                sw1.Stop();
                StringParseTime1 = sw1.ElapsedMilliseconds;
                sw1.Reset();
                sw1.Start();
                this.SetBattleMsgInfo();
                sw1.Stop();
                StringParseTime2 = sw1.ElapsedMilliseconds;
                sw1.Reset();
                sw1.Start();
                this.SetMsgInfo();
                sw1.Stop();
                StringParseTime3 = sw1.ElapsedMilliseconds;
                sw1.Reset();
                // SetStaticString2BytesInfo runs between Reset and Start, so its time is counted
                // in no per-table figure, only in the overall string stage.
                this.SetStaticString2BytesInfo();
                sw1.Start();
                this.SetMenuString();
                sw1.Stop();
                StringParseTime4 = sw1.ElapsedMilliseconds;
                // These lines index the four tables directly by name; if one is missing, the
                // exception goes to the empty catch and TimeBD2 is left partly filled.
                this.TimeBD2 += "---String(StaticString) Parsing:" + StringParseTime1.ToString() + "ms Count:" + this.Tables[DQ36TableNames.StaticString].Rows.Count.ToString() + "\r\n";
                this.TimeBD2 += "---String(BattleMsg) Parsing:" + StringParseTime2.ToString() + "ms Count:" + this.Tables[DQ36TableNames.BattleMsg].Rows.Count.ToString() + "\r\n";
                this.TimeBD2 += "---String(Msg) Parsing:" + StringParseTime3.ToString() + "ms Count:" + this.Tables[DQ36TableNames.Msg].Rows.Count.ToString() + "\r\n";
                this.TimeBD2 += "---String(MenuString) Parsing:" + StringParseTime4.ToString() + "ms Count:" + this.Tables[DQ36TableNames.MenuString].Rows.Count.ToString() + "\r\n";
            }
            catch (Exception)
            {
            }
            sw.Stop();
            StringParseTime = sw.ElapsedMilliseconds;
            sw.Reset();
            sw.Start();
            sw.Stop();
            DataPartBuildTime = sw.ElapsedMilliseconds;
            sw.Reset();
            sw.Start();
            Int32 SRCount = 0;
            // In Lite mode no subroutines are disassembled and the reported count stays 0.
            if (!PluginHost.Lite)
            {
                SRCount = this.DisassembleSRs();
            }
            sw.Stop();
            CodePartBuildTime = sw.ElapsedMilliseconds;
            sw.Reset();
            sw.Start();
            // The empty area pass runs after the string tables have been rebuilt from the current
            // bytes.
            this.MakeEmptyArea();
            sw.Stop();
            EmptyAreaBuildTime = sw.ElapsedMilliseconds;
            this.TimeBD += "--String Parsing:" + StringParseTime.ToString() + "ms\r\n";
            this.TimeBD += this.TimeBD2;
            this.TimeBD += "--DataPart Building:" + DataPartBuildTime.ToString() + "ms\r\n";
            this.TimeBD += "--CodePart Building:" + CodePartBuildTime.ToString() +
                "ms Auto Disasm SR Count:" + SRCount.ToString() + "\r\n";
            this.TimeBD += "--EmptyArea Making:" + EmptyAreaBuildTime.ToString() + "ms\r\n";
            System.GC.Collect();
            return true;
        }
        /// <summary>
        /// For the five string tables, the given table is added only when it has the matching
        /// subclass and the set has no table with that name, and then the table in the set is
        /// refilled from ar. The string paths ignore dtsc; every other table goes to the base
        /// loader with it.
        /// </summary>
        public override void LoadData(DataDT dt, TableDefinition dtsc)
        {
            if (dt.TableName == DQ36TableNames.BattleMsg)
            {
                if (dt is BattleMsgDataDT)
                {
                    if (!this.Tables.Contains(dt.TableName))
                    {
                        this.Tables.Add(dt);
                    }
                }
                this.SetBattleMsgInfo();
            }
            else if (dt.TableName == DQ36TableNames.Msg)
            {
                if (dt is MsgDataDT)
                {
                    if (!this.Tables.Contains(dt.TableName))
                    {
                        this.Tables.Add(dt);
                    }
                }
                this.SetMsgInfo();
            }
            else if (dt.TableName == DQ36TableNames.StaticString)
            {
                if (dt is StaticStrDataDT)
                {
                    if (!this.Tables.Contains(dt.TableName))
                    {
                        this.Tables.Add(dt);
                    }
                }
                this.SetStringInfo();
            }
            else if (dt.TableName == DQ36TableNames.StaticString2Bytes)
            {
                if (dt is StaticStr2BytesDataDT)
                {
                    if (!this.Tables.Contains(dt.TableName))
                    {
                        this.Tables.Add(dt);
                    }
                }
                this.SetStaticString2BytesInfo();
            }
            else if (dt.TableName == DQ36TableNames.MenuString)
            {
                if (dt is MenuStringDT)
                {
                    if (!this.Tables.Contains(dt.TableName))
                    {
                        this.Tables.Add(dt);
                    }
                }
                this.SetMenuString();
            }
            else
            {
                base.LoadData(dt,dtsc);
            }
        }
        /// <summary>
        /// Called after a row's Contents has been edited; index selects the entry to re-encode into
        /// ar. The branch is chosen by the row's table name, MenuString and all other tables go to
        /// the base update, and the status bar remainder is refreshed afterwards in every case.
        /// </summary>
        public override void UpdateData(DataDT dt, Int32 index)
        {
            DataRow dr = dt.Rows[index];
            if (dr.Table.TableName == DQ36TableNames.StaticString)
            {
                this.UpdateStaticStringDT(index);
            }
            else if (dr.Table.TableName == DQ36TableNames.StaticString2Bytes)
            {
                this.UpdateStaticString2BytesDT(index);
            }
            else if (dr.Table.TableName == DQ36TableNames.BattleMsg)
            {
                this.UpdateBattleMsgDT(index);
            }
            else if (dr.Table.TableName == DQ36TableNames.Msg)
            {
                this.UpdateMsgDT(index);
            }
            else
            {
                base.UpdateData(dt, index);
            }   
            this.UpdateRestInfo(dr.Table.TableName);
        }
        /// <summary>
        /// Only acts on variable-length string tables; for any other table the status bar is left
        /// as it was.
        /// </summary>
        public void UpdateRestInfo(String TableName)
        {
            // The remaining bytes and remaining record slots are shown for the edited
            // variable-length string table.
            if (this.Tables[TableName] is VLenStringDT)
            {
                BinaryPosition bp = this.GetBP(TableName);
                if (bp == null)
                {
                    // Without a position for the table, both status items are blanked.
                    PluginHost.OptionStatusStrip.Items[2].Text = "";
                    PluginHost.OptionStatusStrip.Items[3].Text = "";
                    return;
                }
                VLenStringDT vdt = this.Tables[TableName] as VLenStringDT;
                // Example: EndPos 0x1000 and LastAddr 0xFF0 show 16 bytes left, and ElementCount
                // 300 with RealCount 290 shows 10 free record slots. For 2-byte tables the first
                // figure is still in bytes.
                Int32 withnull = bp.EndPos - vdt.LastAddr;
                Int32 withoutnull = bp.ElementCount - vdt.RealCount;

                PluginHost.OptionStatusStrip.Items[2].Text = "";
                PluginHost.OptionStatusStrip.Items[3].Text = "残り容量:" + withnull.ToString() + " 残りレコード数:" + withoutnull.ToString();
            }
        }
        #endregion
        /// <summary>
        /// Character1BMap is generated from c1bdt here, so fields related to it resolve against the
        /// converter's current mapping; all other names go to the base class.
        /// </summary>
        public override DataTable GetDataTableForRelateion(String str, String column)
        {
            if (str == DQ36TableNames.Character1BMap)
            {
                return c1bdt.ConvertToDataTable();
            }
            return base.GetDataTableForRelateion(str, column);
        }

        /// <summary>
        /// Scans the battle message region one byte at a time from StartPos to EndPos inclusive,
        /// ending an entry at each terminator. Bytes after the last terminator become no row.
        /// LastAddr ends at the last terminator, and the gap from there to EndPos is the free space
        /// the length checks use. Example: bytes 41 42 AC AC at 0x100 give row 0 at 0x100 with two
        /// decoded bytes, row 1 at 0x103 with empty text, and LastAddr 0x103.
        /// </summary>
        private void SetBattleMsgInfo()
        {
            BinaryPosition bp = this.GetBP(DQ36TableNames.BattleMsg);
            if (bp == null)
            {
                return;
            }

            Int32 add = bp.StartPos;
            Int32 num = 0;
            Int32 txtcnt = 0;
            String str = "";
            // The table must already be in the set, from SetDataFormatAndView or LoadData; its old
            // rows are discarded before the scan.
            BattleMsgDataDT dt = this.Tables[DQ36TableNames.BattleMsg] as BattleMsgDataDT;
            dt.Rows.Clear();
            dt.LastAddr = bp.StartPos;
            dt.RealCount = 0;
            while (add <= bp.EndPos)
            {
                // Both 0xAC (172) and 0xAE (174) end a battle message. The terminator byte itself
                // is not part of the Contents.
                if ((this.ar.Get1Byte(add) == 172) || (this.ar.Get1Byte(add) == 174))
                {
                    DataRow dr = dt.NewRow();
                    dr["Num"] = num;
                    // txtcnt counts the bytes read since the last terminator, so this gives the
                    // address of the entry's first byte.
                    dr["Address"] = (add - txtcnt);
                    dr["Contents"] = str;
                    dt.Rows.Add(dr);
                    num++;
                    str = "";
                    txtcnt = 0;
                    dt.RealCount++;
                    dt.LastAddr = add;
                }
                else
                {

                    // txtcnt counts bytes, not decoded characters, so the row address stays
                    // correct even when one byte decodes to several characters.
                    str += this.c1bdt.ConvertToString(this.ar.Get1Byte(add));
                    txtcnt++;
                }
                add++;
            }
        }
        /// <summary>
        /// Re-encodes the edited row in place: the old text and its terminator are removed, the new
        /// codes and an 0xAC are inserted, and the end of the region is trimmed or padded so ar
        /// keeps its length. The terminator written is always 0xAC, whichever byte ended the entry
        /// before.
        /// </summary>
        public void UpdateBattleMsgDT(Int32 index)
        {
            BinaryPosition bp = this.GetBP(DQ36TableNames.BattleMsg);
            if (bp == null)
            {
                return;
            }
            BattleMsgDataDT dt = this.Tables[DQ36TableNames.BattleMsg] as BattleMsgDataDT;
            Int32 OriginalLength = 0;
            // txtlen is the new length in bytes as counted by CountBattleMsgLength. It has to
            // equal the number of units Get1CharOfBattleMsg splits out in the loop below, or the
            // terminator lands at the wrong place.
            Int32 txtlen = DQ36SFCUtilClass.CountBattleMsgLength(dt.Rows[index]["Contents"].ToString());
            if (index < dt.RealCount - 1)
            {
                // Length is the gap to the next entry minus its 1-byte terminator. The last entry
                // measures up to LastAddr, which is the position of its own terminator.
                OriginalLength = (Int32)dt.Rows[index + 1]["Address"]
                    - (Int32)dt.Rows[index]["Address"] - 1;
            }
            else
            {
                // LastAddr points at the final terminator, so this difference is the text length
                // without the terminator.
                OriginalLength = dt.LastAddr - (Int32)dt.Rows[index]["Address"];
            }
            DataRow dr = dt.Rows[index];
            String str = dr["Contents"].ToString();
            Int32 AddrOffset = (Int32)dr["Address"];
            // checkcount records the array length so that the net size change of the whole edit
            // can be verified below.
            Int32 checkcount = this.ar.Count;
			//まず文字列を含めて、その位置データを削除する
			ar.RemoveRange(AddrOffset, OriginalLength + 1);

            Int32 count = 0;
            for (Int32 i = 0; i < str.Length; i++)
            {
                // Get1CharOfBattleMsg returns one unit and can move i past extra characters, so
                // each pass writes exactly one byte.
                String tstr = DQ36SFCUtilClass.Get1CharOfBattleMsg(str, ref i);
                Byte b = (Byte)this.c1bdt.ConvertToByte(tstr);
                this.ar.Insert1Byte(AddrOffset + count, b);
                count++;
            }
            // The 0xAC terminator goes after txtlen units. The insert loop above must place
            // exactly txtlen bytes for the terminator to follow the text directly.
            this.ar.Insert1Byte(AddrOffset + txtlen, 0xAC);
            // The table region keeps a fixed size. Growth is taken out of the 0xFF padding at the
            // end, and shrinkage is refilled with 0xFF there, so every table after it keeps its
            // address. The ar.Count check below reports any mismatch.
            if (OriginalLength != txtlen)
            {
                // Example: a 5-byte entry edited to 8 bytes gives diff 3. Three bytes are removed
                // at EndPos, LastAddr grows by 3, every later row's Address moves by 3, and the
                // index pointers are rewritten.
                Int32 diff = txtlen - OriginalLength;
                if (diff > 0)
                {
                    this.ar.RemoveRange(bp.EndPos, diff);
                }
                else
                {
                    for (int i = diff; i < 0; i++)
                    {
                        // The padding is inserted before EndPos so that the region ends at the
                        // same position it had before the edit.
                        this.ar.Insert1Byte(bp.EndPos + diff, 0xFF);
                    }
                }
                dt.LastAddr += diff;
                if (this.ar.Count != checkcount)
                {
                    ErrorMessageBox.Show("operation error new:" + (this.ar.Count - checkcount).ToString());
                }
                // Only later rows and later index blocks move, so this call is skipped when the
                // length is unchanged.
                UpdateBattleMsgOffsetPos(index, diff);
            }
            // Vstr fields in other tables that refer to this entry number get the new text,
            // whether or not the length changed.
            this.UpdateRelatedTables(DQ36TableNames.BattleMsg, index, 
                dt.Rows[index]["Contents"].ToString());
        }
        /// <summary>
        /// Moves the Address of every row after index by diff bytes and then rewrites the 3-byte
        /// block pointers from those rows. Each pointer holds an offset from the region start, not
        /// an absolute ROM address.
        /// </summary>
        private void UpdateBattleMsgOffsetPos(Int32 index, Int32 diff)
        {
            BinaryPosition bp = this.GetBP(DQ36TableNames.BattleMsg);
            BinaryPosition bp2 = this.GetBP(DQ36TableNames.BattleMsgIndex);
            BattleMsgDataDT dt = this.Tables[DQ36TableNames.BattleMsg] as BattleMsgDataDT;

            for (Int32 i = index + 1; i < dt.RealCount; i++)
            {
                dt.Rows[i]["Address"] = (Int32)dt.Rows[i]["Address"] + diff;
            }
            // The battle message index keeps one 3-byte pointer per 8 entries, stored relative to
            // the table start. startoffset is the first block whose first entry lies after the
            // edited one, or the block that begins at the edited entry. Example: index 9 gives
            // startoffset 2, so the pointers of entries 16, 24 and so on are rewritten.
            Int32 startoffset = (index % 8 == 0) ? (index / 8) : ((index / 8) + 1);
            // The last block is (RealCount - 1) / 8. For 20 rows that is block 2, covering rows 16
            // to 19, so every block holding at least one row gets a pointer.
            for (Int32 i = startoffset; i <= (dt.RealCount - 1) / 8; i++)
            {
                Int32 AddrData = (Int32)dt.Rows[i * 8]["Address"];
                this.ar.Set3Byte(bp2.StartPos + i * bp2.ElementSize, AddrData - bp.StartPos);
            }
        }
        /// <summary>
        /// Returns true when the encoded input is no longer than the entry's current text, or when
        /// the extra bytes fit between the last terminator and EndPos. Example: current length 5,
        /// new length 9, LastAddr 0x1F0 and EndPos 0x1F8 give diff 4 against 8 free bytes, so the
        /// edit is allowed.
        /// </summary>
        public Boolean CheckBattleMsgLengthChange(Int32 index, String input)
        {
            BattleMsgDataDT dt = this.Tables[DQ36TableNames.BattleMsg] as BattleMsgDataDT;
            BinaryPosition bp = this.GetBP(DQ36TableNames.BattleMsg);
            Int32 OriginalLength = 0;
            // The length is derived the same way as in UpdateBattleMsgDT, so the check and the
            // edit agree on the entry's size.
            if (index < dt.RealCount - 1)
            {
                OriginalLength = (Int32)dt.Rows[index + 1]["Address"]
                    - (Int32)dt.Rows[index]["Address"] - 1;
            }
            else
            {
                OriginalLength = dt.LastAddr - (Int32)dt.Rows[index]["Address"];
            }
            if (OriginalLength >= DQ36SFCUtilClass.CountBattleMsgLength(input))
            {
                return true;
            }
            Int32 diff = DQ36SFCUtilClass.CountBattleMsgLength(input) - OriginalLength;
            if ((bp.EndPos - dt.LastAddr) >= diff)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True when count more rows would stay within the region's ElementCount, the same record
        /// limit the status bar reports.
        /// </summary>
        public Boolean CheckBattleMsgCount(Int32 count)
        {
            BattleMsgDataDT dt = this.Tables[DQ36TableNames.BattleMsg] as BattleMsgDataDT;
            BinaryPosition bp = this.GetBP(DQ36TableNames.BattleMsg);
            if (dt.RealCount + count > bp.ElementCount)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Example: with LastAddr 0x1F0 and EndPos 0x1F3, one entry is placed at 0x1F1. The next
        /// test, 0x1F3 &lt; 0x1F3, fails, so a second requested entry is not added.
        /// </summary>
        public void AddEmptyBattleMsg(Int32 count)
        {
            BattleMsgDataDT dt = this.Tables[DQ36TableNames.BattleMsg] as BattleMsgDataDT;
            BinaryPosition bp = this.GetBP(DQ36TableNames.BattleMsg);
            Int32 RealCountOrg = dt.RealCount;
            for (Int32 i = 0; i < count; i++)
            {
                // Each empty entry takes one byte, a bare 0xAC placed just after the current last
                // terminator. Entries are only added while at least 2 bytes of room remain before
                // EndPos; any request beyond that is dropped without notice.
                if ((dt.LastAddr + 0x02) < bp.EndPos)
                {
                    // Set1Byte overwrites a padding byte instead of inserting one, so ar keeps its
                    // length and no later address moves.
                    this.ar.Set1Byte(dt.LastAddr + 1, 0xAC);
                    DataRow dr = dt.NewRow();
                    dr["Num"] = dt.RealCount;
                    dr["Address"] = dt.LastAddr + 1;
                    dr["Contents"] = "";
                    dt.Rows.Add(dr);
                    dt.LastAddr += 1;
                    dt.RealCount++;
                }
            }
            // With diff 0, only the index pointers from the block after the old last entry onward
            // are rewritten. The new rows need pointers of their own, and no existing address has
            // moved.
            this.UpdateBattleMsgOffsetPos(RealCountOrg - 1, 0);
        }
        /// <summary>
        /// Runs each unit of input through the 1-byte converter, using the same split
        /// UpdateBattleMsgDT encodes with. It returns the first unit that throws, or an empty
        /// string when every unit converts.
        /// </summary>
        public String CheckBattleMsgInput(String input)
        {
            String error = "";
            try
            {
                for (Int32 i = 0; i < input.Length; i++)
                {
                    error = DQ36SFCUtilClass.Get1CharOfBattleMsg(input, ref i);
                    Int32 jj = this.c1bdt.ConvertToByte(error);
                }
                return string.Empty;
            }
            catch
            {
                return error;
            }
        }
        /// <summary>
        /// Rebuilds the message rows in one of two ways, chosen by fCompressed: a Huffman bit
        /// stream decoded through the two node lists, or plain 2-byte units. In both, a row is cut
        /// at 0xAC or 0xAE, and a final 0xAE is kept in the text as [AE] while 0xAC is not.
        /// </summary>
        private void SetMsgInfo()
        {
            BinaryPosition bp = this.GetBP(DQ36TableNames.Msg);
            if (bp == null)
            {
                return;
            }

            Int32 add = bp.StartPos;
            // starttextpos holds the byte where the current entry began and becomes each row's
            // Address.
            Int32 starttextpos = bp.StartPos;
            Int32 num = 0;
            Int32 txtcnt = 0;
            String str = "";
            MsgDataDT dt = this.Tables[DQ36TableNames.Msg] as MsgDataDT;
            dt.Rows.Clear();
            dt.LastAddr = bp.StartPos;
            dt.RealCount = 0;
            StringBuilder sb = null;
            if (dt.fCompressed)
            {
                List<HuffmanNode> OnList;
                List<HuffmanNode> OffList;
                // The tree is read from ar on every rebuild, so an edited tree region is picked up
                // by the next reload.
                this.PrepareMsgOnOffList(out OnList, out OffList);
                // Index 1001 is the root of the decode tree. Decoding returns to it after every
                // leaf, and the tables read by PrepareMsgOnOffList hold entries 0 to 1001.
                Int32 cNowIndex = 1001;
                sb = new StringBuilder();
                while (add <= bp.EndPos)
                {
                    // Each byte supplies eight bits, and cNowIndex carries across bytes, so one
                    // character's code can span a byte boundary.
                    Int32 b = this.ar.Get1Byte(add);
                    for (Int32 j = 0; j < 8; j++)
                    {
                        List<HuffmanNode> TargetList;
                        // Bits are read from most significant to least significant. A set bit
                        // follows OnList and a clear bit follows OffList.
                        if ((b & (1 << (7 - j))) != 0)
                        {
                            TargetList = OnList;
                        }
                        else
                        {
                            TargetList = OffList;
                        }
                        // type 0 means an inner node, whose val is the index of the next node; any
                        // other type is a leaf, whose val is a character code.
                        if (TargetList[cNowIndex].type == 0)
                        {
                            //ノード
                            cNowIndex = TargetList[cNowIndex].val;
                        }
                        else
                        {
                            //リーフ
                            if (TargetList[cNowIndex].val < 0x200)
                            {
                                //制御文字
                                if ((TargetList[cNowIndex].val == 0xAC) || (TargetList[cNowIndex].val == 0xAE))
                                {
                                    // Of the codes below 0x200, only these two end a row; 0xAE is
                                    // appended as [AE] before the row is cut, while 0xAC only ends
                                    // it.
                                    if (TargetList[cNowIndex].val == 0xAE)
                                    {
                                        sb.Append("[" + TargetList[cNowIndex].val.ToString("X2") + "]");
                                    }
                                    DataRow dr1 = dt.NewRow();
                                    dr1["Num"] = num;
                                    // For compressed text the Address is the byte where the
                                    // entry's bit stream begins, taken as the byte after the one
                                    // in which the previous entry ended. An entry that ends in the
                                    // middle of a byte therefore shares that byte with the next
                                    // one.
                                    dr1["Address"] = starttextpos;
                                    dr1["Contents"] = sb.ToString();
                                    dt.Rows.Add(dr1);
                                    dt.RealCount++;
                                    // LastAddr is the byte in which the terminating code ended,
                                    // which for compressed text can also hold the first bits of
                                    // the next entry.
                                    dt.LastAddr = add;
                                    num++;
                                    sb.Remove(0, sb.Length);
                                    txtcnt = 0;
                                    starttextpos = (add + 1);
                                }
                                else
                                {
                                    // Control codes other than the terminators are kept in the
                                    // text as bracketed hex of at least two digits.
                                    sb.Append("[" + TargetList[cNowIndex].val.ToString("X2") + "]");
                                }
                            }
                            else
                            {
                                sb.Append(
                                    c2bdt.ConvertToString(TargetList[cNowIndex].val));

                                txtcnt++;
                            }
                            cNowIndex = 1001;
                        }
                    }
                    add++;
                }
                // Text left over without a terminator becomes a final row, but only when it is not
                // blank and starts before EndPos; this keeps trailing padding from appearing as a
                // row.
                if ((sb.ToString().Trim().Length > 0) && (starttextpos < bp.EndPos))
                {
                    DataRow dr1 = dt.NewRow();
                    dr1["Num"] = num;
                    dr1["Address"] = starttextpos;
                    dr1["Contents"] = sb.ToString();
                    dt.Rows.Add(dr1);
                    dt.RealCount++;
                    // Here LastAddr is the last byte scanned, not a terminator position.
                    dt.LastAddr = add - 1;
                    num++;
                }
            }
            else
            {
                sb = new StringBuilder();
                while (add <= bp.EndPos)
                {
                    // Uncompressed messages are read as 2-byte units. Values below 0x200 are
                    // control codes, and 0xFFFF padding ends the scan.
                    if (this.ar.Get2Byte(add) < 0x200)
                    {
                        if (this.ar.Get2Byte(add) == 0xAC)
                        {
                            DataRow dr1 = dt.NewRow();
                            dr1["Num"] = num;
                            dr1["Address"] = starttextpos;
                            dr1["Contents"] = sb.ToString();
                            dt.Rows.Add(dr1);
                            dt.RealCount++;
                            dt.LastAddr = add;
                            num++;
                            sb.Remove(0, sb.Length);
                            txtcnt = 0;
                            // The next entry begins after the 2-byte terminator.
                            starttextpos = add + 2;
                        }
                        else if (this.ar.Get2Byte(add) == 0xAE)
                        {
                            // In the plain form 0xAE stays in the text as [AE], so re-encoding
                            // writes it back as the entry's final unit and UpdateMsgDT then adds
                            // no 0xAC.
                            sb.Append("[" + this.ar.Get2Byte(add).ToString("X2") + "]");
                            txtcnt += 2;
                            DataRow dr1 = dt.NewRow();
                            dr1["Num"] = num;
                            dr1["Address"] = starttextpos;
                            dr1["Contents"] = sb.ToString();
                            dt.Rows.Add(dr1);
                            dt.RealCount++;
                            dt.LastAddr = add;
                            num++;
                            sb.Remove(0, sb.Length);
                            txtcnt = 0;
                            starttextpos = add + 2;
                        }
                        else
                        {
                            sb.Append("[" + this.ar.Get2Byte(add).ToString("X2") + "]");
                            txtcnt += 2;
                        }
                    }
                    else
                    {
                        if (this.ar.Get2Byte(add) == 0xFFFF)
                        {
                            break;
                        }
                        // Values of 0x200 and above that are not 0xFFFF are characters decoded
                        // through c2bdt.
                        sb.Append(c2bdt.ConvertToString(this.ar.Get2Byte(add)));
                        txtcnt += 2;
                    }
                    add += 2;
                }
                // After a 0xFFFF stop, add still points at the padding unit, so LastAddr becomes
                // the byte just before it.
                if ((sb.ToString().Trim().Length > 0) && (starttextpos < bp.EndPos))
                {
                    DataRow dr1 = dt.NewRow();
                    dr1["Num"] = num;
                    dr1["Address"] = starttextpos;
                    dr1["Contents"] = sb.ToString();
                    dt.Rows.Add(dr1);
                    dt.RealCount++;
                    dt.LastAddr = add - 1;
                    num++;
                }
            }
        }
        /// <summary>
        /// Reads the Huffman tree from the MsgHuffmanTree region into two lists indexed by node
        /// number. OffList[k] holds word k, and OnList[k] holds word 1002 + k, so starting the
        /// decode at node 1001 needs an ElementCount of at least 2004.
        /// </summary>
        private void PrepareMsgOnOffList(out List<HuffmanNode> OnList, out List<HuffmanNode> OffList)
        {
            OnList = new List<HuffmanNode>();
            OffList = new List<HuffmanNode>();
            BinaryPosition bp2 = this.GetBP(DQ36TableNames.MsgHuffmanTree);
            Int32 huffbase = bp2.StartPos;
            Int32 ucount = bp2.ElementCount;
            // The first 1002 words form the clear-bit table, and the words from index 1002 up to
            // ElementCount form the set-bit table; each word is 2 bytes.
            for (Int32 i = 0; i <= 1001; i++)
            {
                Int32 huffval = this.ar.Get2Byte(huffbase);
                HuffmanNode hn = new HuffmanNode();
                // If the top bit is clear, the word is a leaf with a 15-bit value. If it is set,
                // the word is a node, and the remaining bits hold a child index that is stored
                // doubled, so it is halved here.
                hn.type = (huffval & 0x8000) >> 15;
                // Example: word 0x0123 becomes a leaf with value 0x123, and word 0x8010 becomes a
                // node that points to index 8.
                if (hn.type == 0)
                {
                    hn.type = 1;
                    hn.val = huffval & 0x7FFF;
                }
                else
                {
                    hn.type = 0;
                    hn.val = (huffval & 0x7FFF) >> 1;
                }
                OffList.Add(hn);
                huffbase += 2;
            }
            for (Int32 i = 1002; i < ucount; i++)
            {
                Int32 huffval = this.ar.Get2Byte(huffbase);
                HuffmanNode hn = new HuffmanNode();
                hn.type = (huffval & 0x8000) >> 15;
                if (hn.type == 0)
                {
                    hn.type = 1;
                    hn.val = huffval & 0x7FFF;
                }
                else
                {
                    hn.type = 0;
                    hn.val = (huffval & 0x7FFF) >> 1;
                }
                OnList.Add(hn);
                huffbase += 2;
            }
        }
        /// <summary>
        /// Rewrites an uncompressed message in 2-byte units: the old text and its 2-byte terminator
        /// are removed, one unit is inserted per token, an 0xAC unit follows unless the text ends
        /// with [AE], and the region end is trimmed or padded in 2-byte steps before later rows and
        /// index pointers are moved.
        /// </summary>
        private void UpdateMsgDT(Int32 index)
        {
            BinaryPosition bp = this.GetBP(DQ36TableNames.Msg);
            MsgDataDT dt = this.Tables[DQ36TableNames.Msg] as MsgDataDT;
            // Only uncompressed messages can be rewritten. Changing a Huffman stream would move
            // bit boundaries that this code does not re-encode.
            if (dt.fCompressed)
            {
                ErrorMessageBox.Show("圧縮文字列の編集には対応していません");
                return;
            }
            Int32 OriginalLength = 0;
            Int32 txtlen = DQ36SFCUtilClass.CountMsgLength(dt.Rows[index]["Contents"].ToString());
            if (index < dt.RealCount - 1)
            {
                // Entries are made of 2-byte units, so the byte gap is halved and the 0xAC unit is
                // subtracted. Example: addresses 0x100 and 0x10A give (10/2)-1 = 4 characters.
                OriginalLength = ((Int32)dt.Rows[index + 1]["Address"]
                    - (Int32)dt.Rows[index]["Address"]) / 2 - 1;
            }
            else
            {
                // For the last entry, LastAddr points at its terminator, so the halved distance is
                // the unit count without the terminator.
                OriginalLength = (dt.LastAddr - (Int32)dt.Rows[index]["Address"]) / 2;
            }
            // checkcount lets the net change in ar's length be verified after the padding step.
            Int32 checkcount = this.ar.Count;
            DataRow dr = dt.Rows[index];
            String str = dr["Contents"].ToString();
            //まず文字列を含めて、その位置データを削除する
            this.ar.RemoveRange((Int32)dr["Address"], OriginalLength * 2 + 2);
            Int32 count = 0;
            for (Int32 i = 0; i < str.Length; i++)
            {
                // Each token becomes one 2-byte unit: a token starting with Char2BDT.Gaiji1
                // carries its own four hex digits, a bracketed token carries its hex code, and
                // anything else goes through c2bdt.
                String tstr = DQ36SFCUtilClass.Get1CharOfMsg(str, ref i);

                if (tstr.StartsWith(Char2BDT.Gaiji1))
                {
                    String hexstr = tstr.Substring(2, 4);
                    Int32 val = UtilClass.ParseInt(UtilClass.HexPrefix + hexstr);
                    this.ar.Insert2Byte((Int32)dr["Address"] + count, val);
                }
                else if (tstr.StartsWith("["))
                {
                    String hexstr = tstr.Substring(1, tstr.Length - 2);
                    Int32 val = UtilClass.ParseInt("$" + hexstr);
                    this.ar.Insert2Byte((Int32)dr["Address"] + count, val);
                }
                else
                {
                    Int32 val = this.c2bdt.ConvertToInt(tstr);
                    this.ar.Insert2Byte((Int32)dr["Address"] + count, val);
                }
                // count advances 2 bytes per token, so it ends as the byte length of the text just
                // written.
                count += 2;
            }
            // If the last unit written is 0xAE, that control code already ends the entry, so no
            // 0xAC is appended. txtlen is reduced by one so that the length comparison below
            // matches the units actually inserted.
            Int32 cval = this.ar.Get2Byte((Int32)dr["Address"] + count - 2);
            if (cval != 0xAE)
            {
                // The terminator is placed at txtlen units, which matches count only when
                // CountMsgLength agrees with the token split above.
                this.ar.Insert2Byte((Int32)dr["Address"] + txtlen * 2, 0xAC);
            }
            else
            {
                // The [AE] code was counted in txtlen but takes the place of the terminator, so
                // one unit is taken off to keep the byte balance.
                txtlen--;
            }
            if (OriginalLength != txtlen)
            {
                // Example: an entry of 4 units edited to 6 gives diff 2, so 4 bytes are removed at
                // EndPos and later addresses move by 4 bytes.
                Int32 diff = txtlen - OriginalLength;
                if (diff > 0)
                {
                    this.ar.RemoveRange(bp.EndPos, diff * 2);
                }
                else
                {
                    for (Int32 i = diff; i < 0; i++)
                    {
                        // Each pass inserts one 2-byte 0xFFFF unit; over -diff passes this refills
                        // the space the entry gave up at the end of the region.
                        this.ar.Insert2Byte(bp.EndPos + diff * 2, 0xFFFF);
                    }
                }
                // LastAddr is kept in bytes, while diff is counted in 2-byte units.
                dt.LastAddr += diff * 2;
                if (this.ar.Count != checkcount)
                {
                    ErrorMessageBox.Show("operation error new:" + (this.ar.Count - checkcount).ToString());
                }
                // The diff is passed in bytes, so UpdateMsgOffsetPos can add it directly to row
                // addresses.
                UpdateMsgOffsetPos(index, diff * 2);
            }
            this.UpdateRelatedTables(DQ36TableNames.Msg, index,
                dt.Rows[index]["Contents"].ToString());
        }
        /// <summary>
        /// Moves later message rows by diff bytes and rewrites the MsgIndex block pointers; with
        /// diff 0 it only gives appended rows their pointers.
        /// </summary>
        private void UpdateMsgOffsetPos(Int32 index, Int32 diff)
        {
            BinaryPosition bp = this.GetBP(DQ36TableNames.Msg);
            BinaryPosition bp2 = this.GetBP(DQ36TableNames.MsgIndex);
            MsgDataDT dt = this.Tables[DQ36TableNames.Msg] as MsgDataDT;

            for (Int32 i = index + 1; i < dt.RealCount; i++)
            {
                dt.Rows[i]["Address"] = (Int32)dt.Rows[i]["Address"] + diff;
            }
            // The message index keeps one pointer per 8 entries, as the battle message index does;
            // the diff passed in here is already in bytes, so each text unit counts 2.
            Int32 startoffset = (index % 8 == 0) ? (index / 8) : ((index / 8) + 1);
            for (Int32 i = startoffset; i <= (dt.RealCount - 1) / 8; i++)
            {
                Int32 AddrData = (Int32)dt.Rows[i * 8]["Address"];
                this.ar.Set3Byte(bp2.StartPos + i * bp2.ElementSize, AddrData - bp.StartPos);
            }
        }
        /// <summary>
        /// Any exception, such as a missing table or an index outside the rows, gives false.
        /// Example: an entry of 4 units edited to 6 needs 4 more bytes, so LastAddr 0x7F0 with
        /// EndPos 0x7F4 passes.
        /// </summary>
        public Boolean CheckMsgLengthChange(Int32 index, String input)
        {
            try
            {
                MsgDataDT dt = this.Tables[DQ36TableNames.Msg] as MsgDataDT;
                BinaryPosition bp = this.GetBP(DQ36TableNames.Msg);
                if (!dt.fCompressed)
                {
                    Int32 OriginalLength = 0;
                    if (index < dt.RealCount - 1)
                    {
                        OriginalLength = ((Int32)dt.Rows[index + 1]["Address"] - 
                            (Int32)dt.Rows[index]["Address"]) / 2 - 1;
                    }
                    else
                    {
                        OriginalLength = (dt.LastAddr - (Int32)dt.Rows[index]["Address"]) / 2;
                    }
                    if (OriginalLength >= DQ36SFCUtilClass.CountMsgLength(input))
                    {
                        return true;
                    }
                    Int32 diff = DQ36SFCUtilClass.CountMsgLength(input) - OriginalLength;
                    // The free space is the number of bytes between the last terminator and
                    // EndPos. It must cover the growth in bytes, at 2 bytes per unit.
                    if ((bp.EndPos - dt.LastAddr) >= diff * 2)
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    // A compressed message only passes the check when its text is unchanged, which
                    // matches UpdateMsgDT refusing to edit compressed text.
                    if (input.Equals((String)dt.Rows[index]["Contents"]))
                    {
                        return true;
                    }
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// True when count more rows would stay within the region's ElementCount.
        /// </summary>
        public Boolean CheckMsgCount(Int32 count)
        {
            MsgDataDT dt = this.Tables[DQ36TableNames.Msg] as MsgDataDT;
            BinaryPosition bp = this.GetBP(DQ36TableNames.Msg);
            if ((dt.RealCount + count) > bp.ElementCount)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Example: LastAddr 0x7F0 and EndPos 0x7F5 allow one entry at 0x7F2. The next test, 0x7F6
        /// &lt; 0x7F5, fails, so any further requested entries are not added.
        /// </summary>
        public void AddEmptyMsg(Int32 count)
        {
            MsgDataDT dt = this.Tables[DQ36TableNames.Msg] as MsgDataDT;
            BinaryPosition bp = this.GetBP(DQ36TableNames.Msg);

            Int32 RealCountOrg = dt.RealCount;
            for (Int32 i = 0; i < count; i++)
            {
                if ((dt.LastAddr + 0x04) < bp.EndPos)
                {
                    // Message entries are 2 bytes long, so each empty entry is one 2-byte 0xAC
                    // unit, and room for 4 bytes is required before it is added.
                    this.ar.Set2Byte(dt.LastAddr + 0x02, 0xAC);
                    DataRow dr = dt.NewRow();
                    dr["Num"] = dt.RealCount;
                    dr["Address"] = dt.LastAddr + 0x02;
                    dr["Contents"] = "";
                    dt.Rows.Add(dr);
                    dt.LastAddr += 0x02;
                    dt.RealCount++;
                }
            }
            // The pointers are rewritten from the block after the former last row, as in the
            // battle message append.
            this.UpdateMsgOffsetPos(RealCountOrg - 1, 0);
        }
        /// <summary>
        /// Checks each token with the same split UpdateMsgDT uses and returns the first rejected
        /// token, or an empty string. A plain character fails only if c2bdt.ConvertToInt throws on
        /// it.
        /// </summary>
        public String CheckMsgInput(String input)
        {
            String error = "";
            try
            {
                for (Int32 i = 0; i < input.Length; i++)
                {
                    error = DQ36SFCUtilClass.Get1CharOfMsg(input, ref i);
                    if (error.StartsWith(Char2BDT.Gaiji1))
                    {
                        // An external character token is expected to be 7 characters long, with
                        // its 4 hex digits at offset 2.
                        if (error.Length != 7)
                        {
                            return error;
                        }
                        String hexstr = error.Substring(2, 4);
                        if (!UtilClass.TryParseInt(UtilClass.HexPrefix + hexstr))
                        {
                            return error;
                        }
                    }
                    else if (error.StartsWith("["))
                    {
                        // A control token has the form [XX], which is 4 characters with two hex
                        // digits.
                        if (error.Length != 4)
                        {
                            return error;
                        }
                        // Int32.Parse throws on a non-hex digit, and the catch then returns the
                        // token.
                        Int32 code = Int32.Parse(error.Substring(1, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                        if ((code < 0x00) || (code > 0xFF))
                        {
                            return error;
                        }
                    }
                    else
                    {
                        var jj = this.c2bdt.ConvertToInt(error);
                    }
                }
                return string.Empty;
            }
            catch
            {
                return error;
            }
        }
        /// <summary>
        /// Scans the static string region one byte at a time and cuts an entry at each 0xAC. Unlike
        /// battle messages, 0xAE is decoded as an ordinary byte here. Text after the last 0xAC gets
        /// no row.
        /// </summary>
        private void SetStringInfo()
        {
            BinaryPosition bp = this.GetBP(DQ36TableNames.StaticString);
            if (bp == null)
            {
                return;
            }

            Int32 add = bp.StartPos;
            Int32 num = 0;

            String str = "";
            StaticStrDataDT dt = this.Tables[DQ36TableNames.StaticString] as StaticStrDataDT;
            dt.Rows.Clear();
            dt.LastAddr = bp.StartPos;
            dt.RealCount = 0;
            while (add <= bp.EndPos)
            {
                if (this.ar.Get1Byte(add) == 0xAC)
                {
                    DataRow dr = dt.NewRow();
                    dr["Num"] = num;
                    // The Address is the position of the terminator minus the number of decoded
                    // characters. This assumes that ConvertToString returns exactly one character
                    // per byte.
                    dr["Address"] = add - str.Length;
                    // Entry 35 is shown as (空) in place of its decoded text; its bytes are not
                    // changed by this.
                    if (num == 35)
                    {
                        str = "(空)";
                    }
                    dr["Contents"] = str;
                    dt.Rows.Add(dr);
                    num++;
                    str = "";
                    dt.LastAddr = add;
                    dt.RealCount++;
                }
                else
                {
                    str += this.c1bdt.ConvertToString(this.ar.Get1Byte(add));
                }
                add++;
            }
        }
        /// <summary>
        /// Same in-place rewrite as UpdateBattleMsgDT, but the new length is the string length,
        /// since each character is one byte, and the index uses 16-entry blocks.
        /// </summary>
        public void UpdateStaticStringDT(Int32 index)
        {
            BinaryPosition bp = this.GetBP(DQ36TableNames.StaticString);
            StaticStrDataDT dt = this.Tables[DQ36TableNames.StaticString] as StaticStrDataDT;
            Int32 OriginalLength = 0;
            if (index < dt.RealCount - 1)
            {
                OriginalLength = (Int32)dt.Rows[index + 1]["Address"]
                    - (Int32)dt.Rows[index]["Address"] - 1;
            }
            else
            {
                OriginalLength = dt.LastAddr - (Int32)dt.Rows[index]["Address"];
            }
            DataRow dr = dt.Rows[index];
            String str = dr["Contents"].ToString();
            Int32 AddrOffset = (Int32)dr["Address"];
            Int32 checkcount = this.ar.Count;
			//まず文字列を含めて、その位置データを削除する
			//その上で追加していく
			ar.RemoveRange(AddrOffset, OriginalLength + 1);

            for (Int32 i = 0; i < str.Length; i++)
            {
                // Static strings map one character to one byte. A character that c1bdt cannot
                // convert throws, so CheckStaticStringInput is expected to run first.
                Byte b = (Byte)this.c1bdt.ConvertToByte(str.Substring(i, 1));
                this.ar.Insert1Byte(AddrOffset + i, b);
            }
            // The terminator goes right after the characters, because the string length equals the
            // number of bytes just inserted.
            this.ar.Insert1Byte(AddrOffset + str.Length, 0xAC);
            if (OriginalLength != str.Length)
            {
                // Example: an entry of 5 bytes edited to 2 characters gives diff -3, so three 0xFF
                // bytes are put back before EndPos and LastAddr and later addresses move back by
                // 3.
                Int32 diff = str.Length - OriginalLength;
                if (diff > 0)
                {
                    ar.RemoveRange(bp.EndPos, diff);
                }
                else
                {
                    for (int i = diff; i < 0; i++)
                    {
                        this.ar.Insert1Byte(bp.EndPos + diff, 0xFF);
                    }
                }
                dt.LastAddr += diff;
                if (ar.Count != checkcount)
                {
                    ErrorMessageBox.Show("operation error new:" + (ar.Count - checkcount).ToString());
                }
                UpdateStringOffsetPos(index, diff);
            }
            this.UpdateRelatedTables(DQ36TableNames.StaticString, index,
                dt.Rows[index]["Contents"].ToString());
        }
        /// <summary>
        /// Moves later static string rows by diff bytes and rewrites the 3-byte pointers for the
        /// blocks after the edited entry.
        /// </summary>
        private void UpdateStringOffsetPos(Int32 index, Int32 diff)
        {
            BinaryPosition bp = this.GetBP(DQ36TableNames.StaticString);
            BinaryPosition bp2 = this.GetBP(DQ36TableNames.StaticStringIndex);
            StaticStrDataDT dt = this.Tables[DQ36TableNames.StaticString] as StaticStrDataDT;

            for (Int32 i = index + 1; i < dt.RealCount; i++)
            {
                dt.Rows[i]["Address"] = (Int32)dt.Rows[i]["Address"] + diff;
            }
            // The index keeps one 3-byte pointer per 16 entries, so only blocks starting after the
            // edited entry move. Example: index 17 gives startoffset 2 and rewrites the pointers
            // of entries 32, 48 and so on, while index 16 gives startoffset 1 and rewrites from
            // entry 16 onward, because a block's first entry does not move when its own contents
            // change length.
            Int32 startoffset = (index % 16 == 0) ? (index / 16) : ((index / 16) + 1);
            for (Int32 i = startoffset; i <= (dt.RealCount - 1) / 16; i++)
            {
                Int32 AddrData = (Int32)dt.Rows[i * 16]["Address"];
                this.ar.Set3Byte(bp2.StartPos + i * bp2.ElementSize, AddrData - bp.StartPos);
            }
        }

        /// <summary>
        /// Walks every table definition and, for each Vstr field whose reference names TableName,
        /// writes input into that field in every row whose source column equals index. The filter
        /// is a DataTable.Select expression, so vri.src has to be a column name in that table.
        /// </summary>
        private void UpdateRelatedTables(String TableName, Int32 index, String input)
        {
            foreach (KeyValuePair<String, TableDefinition> kvp in this.TDIndexTable)
            {
                TableDefinition td = kvp.Value;
                for (Int32 j = 0; j < td.Count; j++)
                {
                    FieldDefinition fd = td[j];
                    if (fd.Scm.type is ROMFieldType_Vstr)
                    {
                        // A Vstr field without VstrRefInfo, one that refers to another table, or
                        // one whose table is not loaded is skipped.
                        VstrRefInfo vri = fd.Scm.addinfo as VstrRefInfo;
                        if (vri == null)
                        {
                            continue;
                        }
                        if (vri.rel != TableName)
                        {
                            continue;
                        }
                        if (!this.Tables.Contains(td.TableName))
                        {
                            continue;
                        }
                        // Every row whose source column holds this entry number gets its cached
                        // display text refreshed, which keeps Vstr fields that point into this
                        // table in step with the new text.
                        DataRow[] drs = this.Tables[td.TableName].Select(vri.src + " = " + index.ToString());
                        foreach (DataRow dr in drs)
                        {
                            dr[fd.Scm.name] = input;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// input.Length is used as the encoded length, matching the one byte per character that
        /// UpdateStaticStringDT writes. Example: a 3-character entry edited to 6 needs 3 free bytes
        /// between LastAddr and EndPos.
        /// </summary>
        public Boolean CheckStaticStringLengthChange(Int32 index, String input)
        {
            StaticStrDataDT dt = this.Tables[DQ36TableNames.StaticString] as StaticStrDataDT;
            BinaryPosition bp = this.GetBP(DQ36TableNames.StaticString);
            Int32 OriginalLength = 0;
            if (index < dt.RealCount - 1)
            {
                OriginalLength = (Int32)dt.Rows[index + 1]["Address"]
                    - (Int32)dt.Rows[index]["Address"] - 1;
            }
            else
            {
                OriginalLength = dt.LastAddr - (Int32)dt.Rows[index]["Address"];
            }
            if (OriginalLength >= input.Length)
            {
                return true;
            }
            Int32 diff = input.Length - OriginalLength;
            // The comparison against EndPos does not include a byte for the terminator, because no
            // new terminator is added; only the text grows.
            if ((bp.EndPos - dt.LastAddr) >= diff)//bpに改行文字分が含まれていないため
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True when count more rows would stay within the region's ElementCount.
        /// </summary>
        public Boolean CheckStaticStringCount(Int32 count)
        {
            StaticStrDataDT dt = this.Tables[DQ36TableNames.StaticString] as StaticStrDataDT;
            BinaryPosition bp = this.GetBP(DQ36TableNames.StaticString);
            if (dt.RealCount + count > bp.ElementCount)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same append rule as AddEmptyBattleMsg: one 0xAC byte per entry while LastAddr + 2 is
        /// below EndPos, followed by a refresh of the 16-entry index pointers.
        /// </summary>
        public void AddEmptyStaticString(Int32 count)
        {
            StaticStrDataDT dt = this.Tables[DQ36TableNames.StaticString] as StaticStrDataDT;
            BinaryPosition bp = this.GetBP(DQ36TableNames.StaticString);
            Int32 RealCountOrg = dt.RealCount;
            for (Int32 i = 0; i < count; i++)
            {
                if ((dt.LastAddr + 0x02) < bp.EndPos)
                {
                    this.ar.Set1Byte(dt.LastAddr + 1, 0xAC);
                    DataRow dr = dt.NewRow();
                    dr["Num"] = dt.RealCount;
                    dr["Address"] = dt.LastAddr + 1;
                    dr["Contents"] = "";
                    dt.Rows.Add(dr);
                    dt.LastAddr += 1;
                    dt.RealCount++;
                }
            }
            this.UpdateStringOffsetPos(RealCountOrg - 1, 0);
        }
        /// <summary>
        /// Checks characters one at a time, the same split UpdateStaticStringDT encodes with, and
        /// returns the first one c1bdt cannot convert, or an empty string.
        /// </summary>
        public String CheckStaticStringInput(String input)
        {
            String error = "";
            try
            {
                for (Int32 i = 0; i < input.Length; i++)
                {
                    error = input.Substring(i, 1);
                    Int32 jj = this.c1bdt.ConvertToByte(error);
                }
                return string.Empty;
            }
            catch
            {
                return error;
            }
        }
        /// <summary>
        /// Scans the 2-byte static string region in 2-byte steps and cuts an entry at each 0xAC
        /// unit, while cnt follows the current entry's start. Every other unit goes through c2bdt,
        /// and there is no 0xFFFF stop. Example: units at 0x200 and 0x202 and an 0xAC at 0x204 give
        /// a row at 0x200 and LastAddr 0x204, and the next row starts at 0x206.
        /// </summary>
        private void SetStaticString2BytesInfo()
        {
            BinaryPosition bp = this.GetBP(DQ36TableNames.StaticString2Bytes);
            if (bp == null)
            {
                return;
            }

            Int32 add = bp.StartPos;
            Int32 cnt = add;
            Int32 num = 0;

            String str = "";
            StaticStr2BytesDataDT dt = this.Tables[DQ36TableNames.StaticString2Bytes] as StaticStr2BytesDataDT;
            dt.Rows.Clear();
            dt.LastAddr = bp.StartPos;
            dt.RealCount = 0;
            while (add <= bp.EndPos)
            {
                if (this.ar.Get2Byte(add) == 0xAC)
                {
                    DataRow dr = dt.NewRow();
                    dr["Num"] = num;
                    dr["Address"] = cnt;
                    dr["Contents"] = str;
                    dt.Rows.Add(dr);
                    num++;
                    str = "";
                    dt.LastAddr = add;
                    cnt = add + 2;
                    dt.RealCount++;
                }
                else
                {
                    str += this.c2bdt.ConvertToString(this.ar.Get2Byte(add));
                }
                add += 2;
            }
        }
        /// <summary>
        /// Follows the same steps as UpdateMsgDT on the 2-byte static string region, with its
        /// 16-entry index; the new length is counted with CountMsgLength.
        /// </summary>
        public void UpdateStaticString2BytesDT(Int32 index)
        {
            BinaryPosition bp = this.GetBP(DQ36TableNames.StaticString2Bytes);
            StaticStr2BytesDataDT dt = this.Tables[DQ36TableNames.StaticString2Bytes] as StaticStr2BytesDataDT;
            Int32 OriginalLength = 0;
            Int32 txtlen = DQ36SFCUtilClass.CountMsgLength(dt.Rows[index]["Contents"].ToString());
            if (index < dt.RealCount - 1)
            {
                OriginalLength = ((Int32)dt.Rows[index + 1]["Address"]
                    - (Int32)dt.Rows[index]["Address"]) / 2 - 1;
            }
            else
            {
                OriginalLength = (dt.LastAddr - (Int32)dt.Rows[index]["Address"]) / 2;
            }
            Int32 checkcount = this.ar.Count;
            DataRow dr = dt.Rows[index];
            String str = dr["Contents"].ToString();
            //まず文字列を含めて、その位置データを削除する
            this.ar.RemoveRange((Int32)dr["Address"], OriginalLength * 2 + 2);
            Int32 count = 0;
            for (Int32 i = 0; i < str.Length; i++)
            {
                String tstr = DQ36SFCUtilClass.Get1CharOfMsg(str, ref i);

                if (tstr.StartsWith(Char2BDT.Gaiji1))
                {
                    String hexstr = tstr.Substring(2, 4);
                    Int32 val = UtilClass.ParseInt(UtilClass.HexPrefix + hexstr);
                    this.ar.Insert2Byte((Int32)dr["Address"] + count, val);
                }
                else if (tstr.StartsWith("["))
                {
                    String hexstr = tstr.Substring(1, tstr.Length - 2);
                    Int32 val = UtilClass.ParseInt("$" + hexstr);
                    this.ar.Insert2Byte((Int32)dr["Address"] + count, val);
                }
                else
                {
                    Int32 val = this.c2bdt.ConvertToInt(tstr);
                    this.ar.Insert2Byte((Int32)dr["Address"] + count, val);
                }
                count += 2;
            }
            // As in UpdateMsgDT, a final [AE] unit stands in for the terminator and takes one unit
            // off txtlen.
            Int32 cval = this.ar.Get2Byte((Int32)dr["Address"] + count - 2);
            if (cval != 0xAE)
            {
                this.ar.Insert2Byte((Int32)dr["Address"] + txtlen * 2, 0xAC);
            }
            else
            {
                txtlen--;
            }
            if (OriginalLength != txtlen)
            {
                Int32 diff = txtlen - OriginalLength;
                if (diff > 0)
                {
                    this.ar.RemoveRange(bp.EndPos, diff * 2);
                }
                else
                {
                    for (Int32 i = diff; i < 0; i++)
                    {
                        this.ar.Insert2Byte(bp.EndPos + diff * 2, 0xFF);
                    }
                }
                dt.LastAddr += diff * 2;
                if (this.ar.Count != checkcount)
                {
                    ErrorMessageBox.Show("operation error new:" + (this.ar.Count - checkcount).ToString());
                }
                // diff is passed in bytes, matching the row addresses it is added to.
                UpdateStaticString2BytesOffsetPos(index, diff * 2);
            }
            this.UpdateRelatedTables(DQ36TableNames.StaticString2Bytes, index,
                dt.Rows[index]["Contents"].ToString());
        }
        private void UpdateStaticString2BytesOffsetPos(Int32 index, Int32 diff)
        {
            BinaryPosition bp = this.GetBP(DQ36TableNames.StaticString2Bytes);
            BinaryPosition bp2 = this.GetBP(DQ36TableNames.StaticString2BytesIndex);
            StaticStr2BytesDataDT dt = this.Tables[DQ36TableNames.StaticString2Bytes] as StaticStr2BytesDataDT;

            for (Int32 i = index + 1; i < dt.RealCount; i++)
            {
                dt.Rows[i]["Address"] = (Int32)dt.Rows[i]["Address"] + diff;
            }
            // The 2-byte static strings use the same 16-entry pointer blocks as the 1-byte static
            // strings; the diff passed in here is already in bytes.
            Int32 startoffset = (index % 16 == 0) ? (index / 16) : ((index / 16) + 1);
            for (Int32 i = startoffset; i <= (dt.RealCount - 1) / 16; i++)
            {
                Int32 AddrData = (Int32)dt.Rows[i * 16]["Address"];
                this.ar.Set3Byte(bp2.StartPos + i * bp2.ElementSize, AddrData - bp.StartPos);
            }
        }
        public Boolean CheckStaticString2BytesLengthChange(Int32 index, String input)
        {
            return false;
        }
        /// <summary>
        /// True when count more rows would stay within the region's ElementCount.
        /// </summary>
        public Boolean CheckStaticString2BytesCount(Int32 count)
        {
            StaticStr2BytesDataDT dt = this.Tables[DQ36TableNames.StaticString2Bytes] as StaticStr2BytesDataDT;
            BinaryPosition bp = this.GetBP(DQ36TableNames.StaticString2Bytes);
            if (dt.RealCount + count > bp.ElementCount)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Appends empty entries as single 2-byte 0xAC units at LastAddr + 2, while LastAddr + 2
        /// stays below EndPos, and then refreshes the index pointers from the old last row's block.
        /// </summary>
        public void AddEmptyStaticString2Bytes(Int32 count)
        {
            StaticStr2BytesDataDT dt = this.Tables[DQ36TableNames.StaticString2Bytes] as StaticStr2BytesDataDT;
            BinaryPosition bp = this.GetBP(DQ36TableNames.StaticString2Bytes);
            Int32 RealCountOrg = dt.RealCount;
            for (Int32 i = 0; i < count; i++)
            {
                if ((dt.LastAddr + 0x02) < bp.EndPos)
                {
                    this.ar.Set2Byte(dt.LastAddr + 0x02, 0xAC);
                    DataRow dr = dt.NewRow();
                    dr["Num"] = dt.RealCount;
                    dr["Address"] = dt.LastAddr + 0x02;
                    dr["Contents"] = "";
                    dt.Rows.Add(dr);
                    dt.LastAddr += 0x02;
                    dt.RealCount++;
                }
            }
            this.UpdateStaticString2BytesOffsetPos(RealCountOrg - 1, 0);
        }
        /// <summary>
        /// Unlike CheckMsgInput, bracketed tokens get no case of their own and go to c2bdt. For an
        /// external token whose digits do not parse, the returned text is rebuilt from Gaiji1, the
        /// four characters and Char2BDT.Gaiji2.
        /// </summary>
        public String CheckStaticString2BytesInput(String input)
        {
            String error = "";
            try
            {
                for (Int32 i = 0; i < input.Length; i++)
                {
                    error = DQ36SFCUtilClass.Get1CharOfMsg(input, ref i);
                    if (error.StartsWith(Char2BDT.Gaiji1))
                    {
                        String hexstr = error.Substring(2, 4);
                        if (!UtilClass.TryParseInt(UtilClass.HexPrefix + hexstr))
                        {
                            return Char2BDT.Gaiji1 + hexstr + Char2BDT.Gaiji2;
                        }
                    }
                    else
                    {
                        var jj = this.c2bdt.ConvertToInt(error);
                    }
                }
                return string.Empty;
            }
            catch
            {
                return error;
            }
        }
        /// <summary>
        /// Menu rows are rebuilt without LastAddr or RealCount, and editing them goes through the
        /// base UpdateData.
        /// </summary>
        private void SetMenuString()
        {
            BinaryPosition bp = this.GetBP(DQ36TableNames.MenuString);
            if (bp == null)
            {
                return;
            }
            // Menu strings start one byte past the region start. A 0x00 byte ends an entry, and
            // the byte after it is skipped, so the next entry starts 2 bytes after the 0x00.
            Int32 add = bp.StartPos + 1;
            Int32 cnt = add;
            Int32 num = 0;
            String str = "";
            this.Tables[DQ36TableNames.MenuString].Rows.Clear();
            while (add <= bp.EndPos)
            {
                // Example: with StartPos 0x300 and bytes 41 00 07 42 00 from 0x301, row 0 has
                // Address 0x301 and one decoded byte. The 00 at 0x302 ends it, row 1 gets Address
                // 0x303, whose byte is skipped, and its text is read from 0x304.
                if (this.ar.Get1Byte(add) == 0x00)
                {
                    DataRow dr = this.Tables[DQ36TableNames.MenuString].NewRow();
                    dr["Num"] = num;
                    dr["Address"] = cnt;
                    dr["Contents"] = str;
                    this.Tables[DQ36TableNames.MenuString].Rows.Add(dr);
                    add++;
                    cnt = add;
                    num++;
                    str = "";
                    add++;
                    continue;
                }
                // Codes 0x03 and 0x04 are followed by one byte. That byte is shown first and the
                // code second, and both bytes are consumed.
                if ((this.ar.Get1Byte(add) == 0x04) || (this.ar.Get1Byte(add) == 0x03))
                {
                    str += this.c1bdt.ConvertToString(this.ar.Get1Byte(add + 1));
                    str += this.c1bdt.ConvertToString(this.ar.Get1Byte(add));
                    add++;
                }
                else
                {
                    str += this.c1bdt.ConvertToString(this.ar.Get1Byte(add));
                }
                add++;
            }
        }
        /// <summary>
        /// Draws a character from row index of the graphic info table. A copy of the row has column
        /// 1 and the first column of each tile group replaced by graphic positions, and
        /// CharacterBMP receives that copy, the count in column 2, and the Palette row one past the
        /// first tile's palette column. An index out of range returns null with an empty infostr
        /// and a zeroed drx.
        /// </summary>
        public Bitmap GetCharacterBitmap(Int32 index, out String infostr, out Int32[] drx)
        {
            infostr = "";
            drx = new Int32[8];
            BinaryPosition bp = this.GetBP(DQ36TableNames.CharacterGraphicInfo);
            if ((index >= 0) && (index < bp.ElementCount))
            {
                DataRow drinfo = this.GetOneRowInfo(DQ36TableNames.CharacterGraphicInfo, index);
                // The positions are written into a copy, so the info row in the table keeps its
                // offsets.
                DataRow drnew = drinfo.Table.NewRow();
                for (Int32 ii = 0; ii < drinfo.Table.Columns.Count; ii++)
                {
                    drnew[ii] = drinfo[ii];
                }
                BinaryPosition positionInfoBP = this.GetBP(DQ36TableNames.GraphicPosition);
                BinaryPosition graphicIndexBP = this.GetBP(DQ36TableNames.GraphicIndex);
                // Column 1 selects a GraphicIndex entry whose 2-byte value is the base index into
                // GraphicPosition; each tile offset below is added to this base.
                Int32 positionIndex = this.ar.Get2Byte(graphicIndexBP.StartPos
                    + (Int32)drnew[1] * graphicIndexBP.ElementSize);
                Int32 Pos = this.ar.Get2Byte(positionInfoBP.StartPos
                    + positionIndex * positionInfoBP.ElementSize);
                // A zero position is replaced by the entry before it, in the same way
                // AdjustMapParts1Row does.
                if (Pos == 0)
                {
                    Pos = this.ar.Get2Byte(positionInfoBP.StartPos
                    + (positionIndex - 1) * positionInfoBP.ElementSize);
                }
                drnew[1] = Pos;
                // The character info row holds 48 tiles as groups of three columns starting at
                // column 4; the first column of each group is a tile offset, which is turned into
                // a graphic position here.
                for (Int32 i = 0; i < 48; i++)
                {
                    // Example: a base of 100 and a tile offset of 3 read the GraphicPosition word
                    // of entry 103.
                    Int32 graphicsindex = positionIndex + (Int32)drinfo[4 + 3 * i];
                    Pos = this.ar.Get2Byte(positionInfoBP.StartPos
                        + graphicsindex * positionInfoBP.ElementSize);
                    drnew[4 + i * 3] = Pos;
                }
                Bitmap bm = new CharacterBMP(ar, (Int32)drinfo[2], drnew,
                    this.GetOneRowInfo(DQ36TableNames.Palette, (Int32)drinfo[5] + 1)).GetBitmap();

                infostr += "Width:" + bm.Width.ToString() + " Height:" + bm.Height.ToString() + "\r\n";
                infostr += "パレットアクセスID:0x001";
                // drx[0] carries the Palette row number used for the image; the other seven slots
                // stay 0.
                drx[0] = (Int32)drinfo[5] + 1;
                return bm;
            }
            return null;
        }
        /// <summary>
        /// Writes 48 encoded tiles at the positions found as in GetCharacterBitmap, sets every
        /// tile's palette column to PalType, and saves the info row through UpdateData. An index
        /// outside the table returns false with nothing written; CheckCharacterGraphicReplacable
        /// tests for a 48-tile character.
        /// </summary>
        public Boolean ReplaceCharacterGraphic(Int32 index, Int32 PalType, List<SNES4BPP> list)
        {
            BinaryPosition bp = this.GetBP(DQ36TableNames.CharacterGraphicInfo);
            if ((index >= 0) && (index < bp.ElementCount))
            {
                DataRow drinfo = this.GetOneRowInfo(DQ36TableNames.CharacterGraphicInfo, index);
                DataRow drnew = drinfo.Table.NewRow();
                for (Int32 ii = 0; ii < drinfo.Table.Columns.Count; ii++)
                {
                    drnew[ii] = drinfo[ii];
                }
                BinaryPosition positionInfoBP = this.GetBP(DQ36TableNames.GraphicPosition);
                BinaryPosition graphicIndexBP = this.GetBP(DQ36TableNames.GraphicIndex);
                Int32 positionIndex = this.ar.Get2Byte(graphicIndexBP.StartPos
                    + (Int32)drnew[1] * graphicIndexBP.ElementSize);
                Int32 Pos = this.ar.Get2Byte(positionInfoBP.StartPos
                    + positionIndex * positionInfoBP.ElementSize);
                if (Pos == 0)
                {
                    Pos = this.ar.Get2Byte(positionInfoBP.StartPos
                    + (positionIndex - 1) * positionInfoBP.ElementSize);
                }
                drnew[1] = Pos;
                for (Int32 i = 0; i < 48; i++)
                {
                    Int32 graphicsindex = positionIndex + (Int32)drinfo[4 + 3 * i];
                    Pos = this.ar.Get2Byte(positionInfoBP.StartPos
                        + graphicsindex * positionInfoBP.ElementSize);
                    drnew[4 + i * 3] = Pos;
                    // Each tile's palette column is set to PalType on the original row, which
                    // UpdateData below writes back to the ROM.
                    drinfo[5 + i * 3] = PalType;
                }
                BinaryPosition gbp = this.GetBP(DQ36TableNames.GraphicContents);
                for (Int32 i = 0; i < 48; i++)
                {
                    // Each tile is written as a fixed block of SNES4BPP.DataSize bytes at its
                    // graphic position. The list must hold at least 48 tiles.
                    Int32 sp = gbp.StartPos + ((Int32)drnew[4 + i * 3]) * SNES4BPP.DataSize;
                    // Each tile block is replaced in place, so ar keeps its length.
                    this.ar.ReplaceBytes(sp, list[i].EncodeSNES4BPPS().GetBytes(0, SNES4BPP.DataSize));
                }
                this.UpdateData(drinfo, index);
                return true;
            }
            return false;
        }
        /// <summary>
        /// These view methods each build a drawing helper over this set, let it read its tables and
        /// fill infostr and drx, and return its bitmap.
        /// </summary>
        public Bitmap GetMapParts1Bitmap(Int32 index, Int32 paltype, out String infostr, out Int32[] drx)
        {
            drx = new Int32[8];
            MapParts1BMP bmp = new MapParts1BMP(this);
            bmp.SetInfoForFinalBitmap(index, paltype, out infostr, out drx);
            return bmp.GetBitmap();
        }
        public Bitmap GetSubMapPartsBitmap(Int32 index, Int32 paltype, out String infostr, out Int32[] drx)
        {
            SubMapPartsBMP bmp = new SubMapPartsBMP(this);
            bmp.SetInfoForFinalBitmap(index, paltype, out infostr, out drx);
            return bmp.GetBitmap();
        }
        public Bitmap GetMapParts2Bitmap(Int32 index, Int32 paltype, out String infostr, out Int32[] drx)
        {
            MapParts2BMP bmp = new MapParts2BMP(this);
            bmp.SetInfoForFinalBitmap(index, paltype, out infostr, out drx);
            return bmp.GetBitmap();
        }
        
        public Bitmap GetFieldMapPatternBitmap(Int32 index, Int32 paltype, out String infostr, out Int32[] drx)
        {
            FieldMapPatternBMP bmp = new FieldMapPatternBMP(this);
            bmp.SetInfo(index, paltype, out infostr, out drx);
            return bmp.GetBitmap();
        }
        public Bitmap GetFieldMapBitmap(Int32 index, Int32 paltype, out String infostr, out Int32[] drx)
        {
            FieldMapBMP bmp = new FieldMapBMP(this);
            bmp.SetInfo(index, paltype, out infostr, out drx);
            return bmp.GetBitmap();
        }
        /// <summary>
        /// After the helper draws, the image size and the entry's palette access ID, as three hex
        /// digits, are added to infostr.
        /// </summary>
        public Bitmap GetBattleFieldBitmap(Int32 index, out String infostr, out Int32[] drx)
        {
            BattleFieldBMP bmp = new BattleFieldBMP(this);
            bmp.SetInfo(index, out infostr, out drx);
            Bitmap bm = bmp.GetBitmap();
            infostr += "Width:" + bm.Width.ToString() + " Height:" + bm.Height.ToString() + "\r\n";
            DataRow dr = this.GetOneRowInfo(DQ36TableNames.BattleFieldData, index);
            infostr += "パレットアクセスID:" + ((Int32)dr["パレットアクセスID"]).ToString("X3") + "\r\n";

            return bm;
        }
        /// <summary>
        /// fDaytime is passed to the helper, which picks the day or night form of the sub map.
        /// </summary>
        public Bitmap GetSubMapBitmap(Int32 index, Boolean fDaytime, out String infostr, out Int32[] drx)
        {
            SubMapBMP bmp = new SubMapBMP(this);
            bmp.SetSubMapInfo(index, fDaytime, out infostr, out drx);
            return bmp.GetBitmap();
        }
        public Bitmap GetBG3Bitmap(Int32 index, Int32 cbindex, out String infostr, out Int32[] drx)
        {
            BG3BMP bmp = new BG3BMP(this);
            bmp.SetInfo(index, cbindex, out infostr, out drx);
            return bmp.GetBitmap();
        }
        public Bitmap GetMapParts1ListBitmap(Int32 index, Int32 cbindex, out String infostr)
        {
            MapParts1ListBMP bmp = new MapParts1ListBMP(this);
            bmp.SetInfo(index, cbindex, out infostr);
            return bmp.GetBitmap();
        }
        
        /// <summary>
        /// Throws TableNotExistException when FontIndex is not defined, and lets CheckIndexRange
        /// reject an index outside it before one glyph is drawn.
        /// </summary>
        public Bitmap GetFontBitmap(Int32 index, out String infostr)
        {
            infostr = "";
            BinaryPosition bp = this.GetBP(DQ36TableNames.FontIndex);
            if (bp == null)
            {
                throw new TableNotExistException(TableNotExistException.Prefix +
                    DQ36TableNames.FontIndex + "が存在しません");
            }
            UtilClass.CheckIndexRange(index, bp);
            DQ36FontBMP fontbmp = new DQ36FontBMP(this);
            fontbmp.CreateFont(index);
            return fontbmp.GetBitmap();
        }

        
        /// <summary>
        /// Reads the FontIndex region and draws through DQ36FontBMP in the same way as
        /// GetFontBitmap.
        /// </summary>
        public Bitmap WorldMapBitmap(Int32 index, out String infostr)
        {
            BinaryPosition bp = this.GetBP(DQ36TableNames.FontIndex);
            infostr = "";
            if (bp == null)
            {
                throw new TableNotExistException(TableNotExistException.Prefix +
                    DQ36TableNames.FontIndex + "が存在しません");
            }
            UtilClass.CheckIndexRange(index, bp);
            DQ36FontBMP fontbmp = new DQ36FontBMP(this);
            fontbmp.CreateFont(index);
            return fontbmp.GetBitmap();
        }

        public Boolean CheckCharacterGraphicReplacable(Int32 Index)
        {
            DataRow dr = this.GetOneRowInfo(DQ36TableNames.CharacterGraphicInfo, Index);
            // Only characters whose column 2 equals 48 can be replaced, which matches the fixed
            // count of 48 tiles in ReplaceCharacterGraphic.
            if ((Int32)dr[2] == 48)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A paletteaccess of -1 selects access entry 1. The eight Palette rows of that entry
        /// replace the bitmap's colors, and drx receives their row numbers.
        /// </summary>
        public Bitmap GetBG12Bitmap(Int32 index, Int32 paletteaccess, out String infostr, out Int32[] drx)
        {
            BG12BMP bmp = new BG12BMP(this);
            bmp.SetInfo(index, out infostr, out drx);
            Bitmap bm = bmp.GetBitmap();
            if (paletteaccess == -1)
            {
                paletteaccess = 1;
            }
            DQ36BMP.ReplaceColorPalette(ref bm, GetPaletteRows(paletteaccess));
            drx = GetPaletteIndex(paletteaccess);
            infostr += "Width:" + bm.Width.ToString() + " Height:" + bm.Height.ToString() + "\r\n";
            return bm;
        }
        /// <summary>
        /// Resolves a sprite through SpriteGraphicIndex: its start and animation start RAM
        /// addresses are converted to ROM offsets, the end is found by scanning from the animation
        /// start, and the parsed blocks are drawn with the first palette of access entry 1.
        /// SpriteCount is passed through to the parser by ref.
        /// </summary>
        public Bitmap GetSpriteBitmap(Int32 index, out String infostr, out Int32[] drx, ref Int32 SpriteCount)
        {
            infostr = "";
            drx = new Int32[8];
            Int32 width = 0;
            Int32 height = 0;
            BinaryPosition bpSpriteGraphicIndex = this.GetBP(DQ36TableNames.SpriteGraphicIndex);
            if (bpSpriteGraphicIndex == null)
            {
                throw new TableNotExistException(TableNotExistException.Prefix +
                    DQ36TableNames.SpriteGraphicIndex + "が存在しません");
            }
            UtilClass.CheckIndexRange(index, bpSpriteGraphicIndex);
            DataRow spriteGraphicIndex = this.GetOneRowInfo(DQ36TableNames.SpriteGraphicIndex, index);
            List<SpriteBlockInfo> lsbi = null;

            lsbi = GetSpriteArray(SFCDisasm.ConvertRAMtoROMAddress((Int32)spriteGraphicIndex["開始アドレス"]),
                SFCDisasm.ConvertRAMtoROMAddress((Int32)spriteGraphicIndex["アニメ開始アドレス"]),
                SpriteExtractor.GetSpriteEndAddr(SFCDisasm.ConvertRAMtoROMAddress((Int32)spriteGraphicIndex["アニメ開始アドレス"]), this.ar), 
                out width,
                out height,
                ref SpriteCount);
            infostr += "Width:" + width.ToString() + " Height:" + height.ToString() + " "
                + (width * height).ToString() + "Block\r\n";
            for (Int32 j = 0; j < lsbi.Count; j++)
            {
                infostr += lsbi[j].MakeDebugStr() + "  ";
            }
            // Column 1 of the access row is the first of its eight Palette row numbers.
            DataRow paletteSetInfo = this.GetOneRowInfo(DQ36TableNames.PaletteAccess, 1);
            DataRow palInfo = this.GetOneRowInfo(DQ36TableNames.Palette, (Int32)paletteSetInfo[1]);
            SpriteBMP bmp = new SpriteBMP(this.ar, width, height, lsbi, palInfo);

            drx = GetPaletteIndex(1);
            return bmp.GetBitmap();
        }
        /// <summary>
        /// Copies the sprite's index entry and its rebased sprite and tile bytes into obj and
        /// writes obj as an IPS file. If SpriteGraphicIndex is not defined, the file holds only
        /// what obj already contained.
        /// </summary>
        public void ExportSpriteGraphic(Int32 index, String filename, DQ36SpriteExporter obj)
        {
            Int32 SpID = index;
            BinaryPosition spritegraphicIndex = this.GetBP(DQ36TableNames.SpriteGraphicIndex);
            if (spritegraphicIndex != null)
            {
                DataRow dr = this.GetOneRowInfo(DQ36TableNames.SpriteGraphicIndex, SpID);
                Int32 SpriteRamEndAddr = SpriteExtractor.GetSpriteEndAddr(
                    SFCDisasm.ConvertRAMtoROMAddress((Int32)dr["アニメ開始アドレス"]), this.ar);
                // The index entry sits at StartPos plus ElementSize times the sprite ID.
                Int32 SpriteIDIndexPos = spritegraphicIndex.StartPos + spritegraphicIndex.ElementSize * SpID;
                // This is the offset between the import RAM address and the original start
                // address. It is added to every address in the exported sprite so the data works
                // at its new place.
                Int32 AddressShift = obj.SpriteImportAddressRAM
                    - (Int32)dr["開始アドレス"];
                obj.SpriteIDByte.AddRange(
                    this.ar.GetRange(SpriteIDIndexPos, spritegraphicIndex.ElementSize));
                obj.SpriteIDElementSize = spritegraphicIndex.ElementSize;
                // The copied index entry holds two 3-byte addresses, the start at offset 0 and the
                // animation start at offset 3, and both are rebased here.
                obj.SpriteIDByte.Set3Byte(0, obj.SpriteImportAddressRAM);
                // Example: an original start of 0x8000 and an import address of 0x9000 give a
                // shift of 0x1000, so an animation start of 0x8200 is written as 0x9200.
                obj.SpriteIDByte.Set3Byte(3, (Int32)dr["アニメ開始アドレス"] + AddressShift);
                SpriteExtractor se2 = new SpriteExtractor();
                se2.StartPos = SFCDisasm.ConvertRAMtoROMAddress((Int32)dr["開始アドレス"]);
                se2.StartPos2 = SFCDisasm.ConvertRAMtoROMAddress((Int32)dr["アニメ開始アドレス"]);
                se2.EndPos = SpriteRamEndAddr;
                se2.ShiftAddr(ar, AddressShift, obj.Snes4bppsIndex,
                    ref obj.SpriteByte, ref obj.SNES4BPPSByte);
            }
            obj.WriteIPSFile(filename);
        }

        /// <summary>
        /// Follows the monster row to its graphic info row and then to the sprite index entry, and
        /// draws the parsed blocks with the first palette of the monster's palette access entry.
        /// drx has a single slot, holding that palette's row number.
        /// </summary>
        public Bitmap GetMonsterBitmap(Int32 index, out String infostr, out Int32[] drx, ref Int32 SpriteCount)
        {
            BinaryPosition bpMonsters = this.GetBP(DQ36TableNames.Monster);
            if (bpMonsters == null)
            {
                throw new TableNotExistException("テーブル: " + DQ36TableNames.Monster + "が定義されていません。");
            }
            UtilClass.CheckIndexRange(index, bpMonsters);
            infostr = "";
            drx = new Int32[1];
            Int32 width = 0;
            Int32 height = 0;
            DataRow dr = this.GetOneRowInfo(DQ36TableNames.Monster, index);
            Int32 MonsterGraphicIndex = (Int32)dr["グラフィックID"];
            Int32 MonsterPaletteIndex = (Int32)dr["パレットアクセスID"];
            if(DQ3Extended)
            {
                // On ROMs of 0x600000 bytes or more, monster palette access IDs are shifted by
                // 1024.
                MonsterPaletteIndex += 1024;
            }
            // The graphic info row gives the sprite ID that selects the SpriteGraphicIndex entry.
            DataRow dr_ga = this.GetOneRowInfo(DQ36TableNames.MonsterGraphicInfo, MonsterGraphicIndex);
            Int32 SpID = (Int32)dr_ga["スプライトグラフィックデータID"];
            Int32 MonDir = (Int32)dr_ga["Width"];
            DataRow SpriteGraphicIndexRow = this.GetOneRowInfo(DQ36TableNames.SpriteGraphicIndex, SpID);
            Int32 SpriteRamEndAddr = SpriteExtractor.GetSpriteEndAddr(
                SFCDisasm.ConvertRAMtoROMAddress((Int32)SpriteGraphicIndexRow["アニメ開始アドレス"]), this.ar);
            List<SpriteBlockInfo> lsbi = null;
            lsbi = GetSpriteArray(
                SFCDisasm.ConvertRAMtoROMAddress((Int32)SpriteGraphicIndexRow["開始アドレス"]),
                SFCDisasm.ConvertRAMtoROMAddress((Int32)SpriteGraphicIndexRow["アニメ開始アドレス"]),
                SpriteRamEndAddr,
                out width,
                out height,
                ref SpriteCount);

            infostr += "Width:" + width.ToString() + " Height:" + height.ToString() + " " + (width * height).ToString() + "Block\r\n";
            DataRow paletteSetInfo = this.GetOneRowInfo(DQ36TableNames.PaletteAccess, MonsterPaletteIndex);
            DataRow palInfo = this.GetOneRowInfo(DQ36TableNames.Palette, (Int32)paletteSetInfo[1]);
            SpriteBMP bmp = new SpriteBMP(this.ar, width, height, lsbi, palInfo);
            Int32[] tdrx = GetPaletteIndex(MonsterPaletteIndex);
            drx[0] = tdrx[0];
            lsbi.Sort();
            for (Int32 j = 0; j < lsbi.Count; j++)
            {
                infostr += lsbi[j].MakeDebugStr() + "  ";
            }
            return bmp.GetBitmap();
        }
        /// <summary>
        /// モンスター登録IDを指定
        /// </summary>
        /// <param name="index"></param>
        /// <param name="filename"></param>
        /// <param name="obj"></param>
        public void ExportMonsterGraphic(Int32 index, String filename, DQ36MonsterGraphicExporter obj)
        {
            // index is a monster entry number. The patch in obj is built from three pieces, each
            // only when its region is defined: the graphic info entry with its first 2 bytes set
            // to obj.SpriteID, the sprite index entry and sprite bytes rebased to the import
            // address, and the Palette row of the monster's palette access entry.
            DataRow dr = this.GetOneRowInfo(DQ36TableNames.Monster, index);
            Int32 MonsterGraphicIndex = (Int32)dr["グラフィックID"];
            Int32 MonsterPaletteIndex = (Int32)dr["パレットアクセスID"];
            if(DQ3Extended)
            {
                MonsterPaletteIndex += 1024;
            }
            DataRow dr_ga = this.GetOneRowInfo(DQ36TableNames.MonsterGraphicInfo, MonsterGraphicIndex);
            Int32 SpID = (Int32)dr_ga["スプライトグラフィックデータID"];
            Int32 Width = (Int32)dr_ga["Width"];
            BinaryPosition monGraIdxBP = this.GetBP(DQ36TableNames.MonsterGraphicInfo);
            if (monGraIdxBP != null)
            {
                // The copied entry is the one for this monster's graphic ID, at StartPos plus
                // ElementSize times that ID.
                Int32 monsterIDIndexPos = monGraIdxBP.StartPos + monGraIdxBP.ElementSize * MonsterGraphicIndex;
                obj.MonGraIDByte.AddRange(this.ar.GetRange(monsterIDIndexPos, monGraIdxBP.ElementSize));
                obj.MonGraElementSize = monGraIdxBP.ElementSize;
                obj.MonGraIDByte.Set2Byte(0, obj.SpriteID);
            }
            BinaryPosition spriteGIBP = this.GetBP(DQ36TableNames.SpriteGraphicIndex);
            if (spriteGIBP != null)
            {
                DataRow dr_sg = this.GetOneRowInfo(DQ36TableNames.SpriteGraphicIndex, SpID);
                Int32 SpriteRamEndAddr = SpriteExtractor.GetSpriteEndAddr(
                    SFCDisasm.ConvertRAMtoROMAddress((Int32)dr_sg["アニメ開始アドレス"]), this.ar);

                Int32 spriteGraphicIndexPos = spriteGIBP.StartPos + spriteGIBP.ElementSize * SpID;
                Int32 AddressShift = obj.SpriteImportAddressRAM
                    - (Int32)dr_sg["開始アドレス"];
                obj.SpriteIDByte.AddRange(
                    this.ar.GetRange(spriteGraphicIndexPos, spriteGIBP.ElementSize));
                obj.SpriteIDElementSize = spriteGIBP.ElementSize;
                obj.SpriteIDByte.Set3Byte(0, obj.SpriteImportAddressRAM);
                obj.SpriteIDByte.Set3Byte(3, (Int32)dr_sg["アニメ開始アドレス"] + AddressShift);
                SpriteExtractor se2 = new SpriteExtractor();
                se2.StartPos = SFCDisasm.ConvertRAMtoROMAddress((Int32)dr_sg["開始アドレス"]);
                se2.StartPos2 = SFCDisasm.ConvertRAMtoROMAddress((Int32)dr_sg["アニメ開始アドレス"]);
                se2.EndPos = SpriteRamEndAddr;
                se2.ShiftAddr(ar, AddressShift, obj.Snes4bppsIndex,
                    ref obj.SpriteByte, ref obj.SNES4BPPSByte);
            }
            BinaryPosition palBP = this.GetBP(DQ36TableNames.Palette);
            if (palBP != null)
            {
                DataRow PaletteAccessRow = this.GetOneRowInfo(DQ36TableNames.PaletteAccess, MonsterPaletteIndex);
                // Column 1 of the access row is the first Palette row number, and only that one
                // row is exported.
                Int32 palettepos = palBP.StartPos + palBP.ElementSize * (Int32)PaletteAccessRow[1];
                obj.PaletteByte.AddRange(this.ar.GetRange(palettepos, palBP.ElementSize));
            }
            obj.WriteIPSFile(filename);
        }
        /// <summary>
        /// Follows BG12_Index to a map parts entry and then to a graphic index entry. Each piece
        /// whose target ID in obj is not -1 is copied into obj, with the IDs inside the copied
        /// bytes replaced by obj's new values, and the patch is then written to filename.
        /// </summary>
        public void ExportBG12Graphic(Int32 index, String filename, DQ36BG12Exporter obj)
        {
            DataRow bg12drs = this.GetOneRowInfo(DQ36TableNames.BG12_Index, index);
            Int32 mappartindex = (Int32)bg12drs["マップパーツ群ID"];
            DataRow mappartsdrs = this.GetOneRowInfo(DQ36TableNames.MapParts1Index, mappartindex);
            Int32 graphindex = (Int32)mappartsdrs["グラフィック読み込みデータID"];
            DataRow graphicdrs = this.GetOneRowInfo(DQ36TableNames.GraphicIndex, graphindex);
            Int32 graphpos = (Int32)graphicdrs["グラフィック読み込み位置"];
            if (obj.BG12IndexID != -1)
            {
                BinaryPosition bp = this.GetBP(DQ36TableNames.BG12_Index);
                obj.BG12IndexByte = this.ar.GetRangeAr2(bp.StartPos + index * bp.ElementSize, bp.ElementSize);
                // Offset 6 of the copied entry holds the data address, written as the RAM form of
                // obj.BG12DataImportAddress.
                obj.BG12IndexByte.Set3Byte(6, SFCDisasm.ConvertROMtoRAMAddress(obj.BG12DataImportAddress));

                Int32 begin = SFCDisasm.ConvertRAMtoROMAddress((Int32)bg12drs["データアドレス"]);
                Int32 end = 0;
                if (index < bp.ElementCount - 1)
                {
                    // The data block ends one byte before the next entry's data address; the last
                    // entry runs to EndPos.
                    end = SFCDisasm.ConvertRAMtoROMAddress((Int32)this.GetOneRowInfo(DQ36TableNames.BG12_Index, index + 1)["データアドレス"]) - 1;
                }
                else
                {
                    end = bp.EndPos;
                }
                if (obj.MapParts1IndexID != -1)
                {
                    obj.BG12IndexByte.Set2Byte(4, obj.MapParts1IndexID);
                }
                // Both ends are included. Example: begin 0x1000 and end 0x10FF copy 0x100 bytes.
                obj.BG12DataByte = this.ar.GetRangeAr2(begin, end - begin + 1);
            }
            if (obj.MapParts1IndexID != -1)
            {
                BinaryPosition bp = this.GetBP(DQ36TableNames.MapParts1Index);
                obj.MapParts1IndexByte = this.ar.GetRangeAr2(bp.StartPos + mappartindex * bp.ElementSize, bp.ElementSize);
                Int32 tv = obj.MapParts1IndexByte.Get3Byte(1);
                // Bits 2 to 17 of the 3-byte field at offset 1 hold the map parts ID; the other
                // bits are kept.
                tv &= 0xFC0003;
                // Example: 0x012345 masks to 0x000001, and an ID of 5 shifted left by 2 then gives
                // 0x000015.
                tv += obj.MapParts1ID << 2;
                obj.MapParts1IndexByte.Set3Byte(1, tv);
                if (obj.GraphicPosition1IndexID != -1)
                {
                    tv = obj.MapParts1IndexByte.Get2Byte(0);
                    // The low 10 bits hold the graphic position index, and the upper 6 bits are
                    // kept.
                    tv &= 0xFC00;
                    tv += obj.GraphicPosition1IndexID;
                    obj.MapParts1IndexByte.Set2Byte(0, tv);
                }
                bp = this.GetBP(DQ36TableNames.MapParts1);
                tv = obj.MapParts1IndexByte.Get2Byte(3);
                // Bits 2 to 11 of the word at offset 3 give the number of map parts to copy.
                tv &= 0xFFC;
                // Example: a word of 0x0028 masks to 0x28 and shifts to 10, so ten map parts
                // entries are copied.
                tv >>= 2;
                obj.MapParts1Byte = this.ar.GetRangeAr2(
                        bp.StartPos + (Int32)mappartsdrs["マップパーツ先頭ID"] * bp.ElementSize,
                        bp.ElementSize * tv);
            }


            if (obj.GraphicPosition1IndexID != -1)
            {
                BinaryPosition bp = this.GetBP(DQ36TableNames.GraphicIndex);
                obj.GraphicPosition1IndexByte = this.ar.GetRangeAr2(
                     bp.StartPos + bp.ElementSize * graphindex, bp.ElementSize);
                // The first 2 bytes of the copied graphic index entry are replaced by the new
                // position data ID.
                obj.GraphicPosition1IndexByte.Set2Byte(0, obj.GraphicPosition1DataID);
                Int32 graphicnum = (Int32)graphicdrs["グラフィック読み込み数"];
                bp = this.GetBP(DQ36TableNames.GraphicPosition);
                obj.GraphicPos1Byte = this.ar.GetRangeAr2(bp.StartPos
                    + bp.ElementSize * graphpos, bp.ElementSize * graphicnum);
                if (obj.Snes4bppsID != -1)
                {
                    Int32 cnt = 0;
                    for (Int32 k = 0; k < graphicnum; k++)
                    {
                        // Only nonzero positions get new IDs, which are numbered one after another
                        // from Snes4bppsID; zero entries stay zero, matching the tiles skipped in
                        // the loop below.
                        if (obj.GraphicPos1Byte.Get2Byte(k * bp.ElementSize) != 0)
                        {
                            obj.GraphicPos1Byte.Set2Byte(k * bp.ElementSize,
                                obj.Snes4bppsID + cnt);
                            cnt++;
                        }
                    }
                }

            }
            if (obj.Snes4bppsID != -1)
            {
                Int32 graphicnum = (Int32)graphicdrs["グラフィック読み込み数"];
                BinaryPosition gbp = this.GetBP(DQ36TableNames.GraphicPosition);
                for (Int32 i = 0; i < graphicnum; i++)
                {
                    // Tiles are read in the same order and with the same zero skips as the
                    // renumbering above, so the copied tiles line up with the new IDs.
                    Int32 gp = this.ar.Get2Byte(gbp.StartPos + (graphpos + i) * gbp.ElementSize);
                    if (gp == 0)
                        continue;
                    Int32 addr = DQ36BMP.GraphicStartAddress + SNES4BPP.DataSize * gp;
                    obj.SNES4BPPSByte.AddRange(this.ar.GetRangeAr2(addr, SNES4BPP.DataSize));
                }
            }
            obj.WriteIPSFile(filename);
        }
        public void ReplaceFieldMapPalette(ref Bitmap bm, Int32 paltype)
        {
            // Field map palettes begin at access ID 19, with 16 IDs per palette type; for example,
            // paltype 2 gives 51.
            Int32 pal = 19 + paltype * 16;
            DataRow[] drs = this.GetPaletteRows(pal);
            DQ36BMP.ReplaceColorPalette(ref bm, drs);
        }
        /// <summary>
        /// Returns the eight Palette rows named by columns 1 to 8 of access entry index, in that
        /// order.
        /// </summary>
        public DataRow[] GetPaletteRows(Int32 index)
        {
            DataRow[] ds = new DataRow[8];
            for (Int32 i = 0; i < 8; i++)
            {
                DataRow dr = this.GetOneRowInfo(DQ36TableNames.PaletteAccess, index);
                DataRow dr2 = this.GetOneRowInfo(DQ36TableNames.Palette, (Int32)dr[i + 1]);
                ds[i] = dr2;
            }
            return ds;
        }
        /// <summary>
        /// Returns the Palette row numbers from the same columns that GetPaletteRows reads, without
        /// fetching the rows.
        /// </summary>
        public Int32[] GetPaletteIndex(Int32 index)
        {
            Int32[] ds = new Int32[8];
            for (Int32 i = 0; i < 8; i++)
            {
                DataRow dr = this.GetOneRowInfo(DQ36TableNames.PaletteAccess, index);
                ds[i] = (Int32)dr[i + 1];
            }
            return ds;
        }
        /// <summary>
        /// Parses count map pattern values starting at ROM offset startaddress through
        /// MapExtractor.
        /// </summary>
        public List<Int32> GetMapPatternArray(Int32 startaddress, Int32 count)
        {
            List<Int32> data = new List<Int32>();
            MapExtractor me = new MapExtractor();
            me.StartPos = startaddress;
            me.Count = count;
            data.AddRange(me.ParseArray(ar));
            return data;
        }
        /// <summary>
        /// Sets up a SpriteExtractor with the three ROM offsets and returns its parsed blocks;
        /// Width and Height come from the parser.
        /// </summary>
        private List<SpriteBlockInfo> GetSpriteArray(Int32 startaddress, 
            Int32 startaddress2,
            Int32 endaddress,
            out Int32 Width, out Int32 Height, ref Int32 SpriteCount)
        {
            List<SpriteBlockInfo> data = new List<SpriteBlockInfo>();
            SpriteExtractor se = new SpriteExtractor();
            se.StartPos = startaddress;
            se.StartPos2 = startaddress2;
            se.EndPos = endaddress;
            data.AddRange(se.ParseOneSprite(ar, out Width, out Height, ref SpriteCount));
            return data;
        }
        /// <summary>
        /// Returns 0 when FieldMapPattern is not defined, and the last group's ID when no group
        /// starts above index. Example: first IDs 0, 40 and 90 with index 55 stop at the third row
        /// and return the group ID of the second.
        /// </summary>
        public Int32 GetMapPartsGroupID(Int32 index)
        {
            BinaryPosition bp = this.GetBP(DQ36TableNames.FieldMapPattern);
            if (bp == null)
            {
                return 0;
            }
            for (Int32 i = 0; i < bp.ElementCount; i++)
            {
                DataRow FieldMapPattern = this.GetOneRowInfo(DQ36TableNames.FieldMapPattern, i);
                if ((Int32)FieldMapPattern["マップパターン先頭ID"] > index)
                {
                    // The pattern groups are sorted by their first ID, and the group in use is the
                    // last one whose first ID is not greater than index. An index below the first
                    // group's ID leads to row -1.
                    return (Int32)GetOneRowInfo(DQ36TableNames.FieldMapPattern, i - 1)["マップパーツ群データID"];
                }
            }
            return (Int32)this.GetOneRowInfo(DQ36TableNames.FieldMapPattern, bp.ElementCount - 1)["マップパーツ群データID"];
        }
        /// <summary>
        /// Direct lookup of a map parts group's first ID; no range check is made here.
        /// </summary>
        public Int32 GetMapPartsStartEntry(Int32 index)
        {
            return (Int32)this.GetOneRowInfo(DQ36TableNames.MapPartsGroup, index)["マップパーツ先頭ID"];
        }
        public Int32 GetMapParts2StartEntry(Int32 index)
        {
            return (Int32)this.GetOneRowInfo(DQ36TableNames.MapParts2Group, index)["マップパーツ2先頭ID"];
        }
        /// <summary>
        /// Example: groups starting at 0, 40 and 90 with index 40 return the graphic ID of the
        /// second group, because a start equal to index counts as reached. An index below every
        /// start returns 0.
        /// </summary>
        public Int32 GetMapPartsStartPos(Int32 index)
        {
            Int32 res = 0;
            BinaryPosition bp = this.GetBP(DQ36TableNames.MapPartsGroup);
            for (Int32 i = 0; i < bp.ElementCount; i++)
            {
                DataRow dr = this.GetOneRowInfo(DQ36TableNames.MapPartsGroup, i);
                // The result is the graphic ID of the last group that starts at or below index.
                if ((Int32)dr["マップパーツ先頭ID"] > index)
                {
                    return res;
                }
                else
                {
                    res = (Int32)dr["グラフィック読み込みデータID"];
                }
            }
            return res;
        }
        /// <summary>
        /// Same search over MapParts2Group, returning 0 when that region is not defined or index
        /// lies below the first group's start.
        /// </summary>
        public Int32 GetMapParts2StartPos(Int32 index)
        {
            Int32 res = 0;
            BinaryPosition bp = this.GetBP(DQ36TableNames.MapParts2Group);
            if (bp == null)
            {
                return 0;
            }
            for (Int32 i = 0; i < bp.ElementCount; i++)
            {
                DataRow dr = this.GetOneRowInfo(DQ36TableNames.MapParts2Group, i);
                if ((Int32)dr["マップパーツ2先頭ID"] > index)
                {
                    return res;
                }
                else
                {
                    res = (Int32)dr["グラフィック読み込みデータ2ID"];
                }
            }
            return res;
        }
        /// <summary>
        /// Returns a copy of a MapParts1 row prepared for drawing, and leaves dr unchanged. For
        /// each of four groups of four columns, pos plus the group's column 1 offset selects a
        /// GraphicPosition word, or the word before it when that is 0. Example: pos 200 and offset
        /// 5 read entry 205, and a 3 in column 2 becomes 48.
        /// </summary>
        public DataRow AdjustMapParts1Row(Int32 pos, DataRow dr)
        {
            BinaryPosition bp = this.GetBP(DQ36TableNames.GraphicPosition);
            BinaryPosition mp1 = this.GetBP(DQ36TableNames.MapParts1);
            DataRow newdr = dr.Table.NewRow();
            for (Int32 i = 0; i < dr.Table.Columns.Count; i++)
            {
                newdr[i] = dr[i];
            }
            for (Int32 i = 0; i < 4; i++)
            {
                Int32 val = pos + (Int32)newdr[i * 4 + 1];

                Int32 graphpositiondata = this.ar.Get2Byte(
                    bp.StartPos + val * bp.ElementSize);
                if (graphpositiondata == 0)
                {
                    graphpositiondata = this.ar.Get2Byte(
                    bp.StartPos + (val - 1) * bp.ElementSize);
                }
                newdr[i * 4 + 1] = graphpositiondata;

                // Column 2 of each group of four is scaled by 16 in the returned copy.
                newdr[i * 4 + 2] = (Int32)newdr[i * 4 + 2] * 16;

            }
            return newdr;
        }
        /// <summary>
        /// Gathers the flag number of every row in the three pickup tables, skips the IDs in
        /// exclude, and shows whether any flag number is used by more than one row. A table without
        /// a definition contributes no rows.
        /// </summary>
        internal void CheckFlagsDuplicated(String exclude)
        {
            // The exclusion list holds IDs separated by commas, and each piece must parse as a
            // number.
            String[] exc = exclude.Split(',');
            List<Int32> excludlist = new List<Int32>();
            for (Int32 i = 0; i < exc.Length; i++)
            {
                excludlist.Add(UtilClass.ParseInt(exc[i]));
            }
            Dictionary<Int32, List<DataRow>> FlagChecker = new Dictionary<Int32, List<DataRow>>();

            DataTable dt = null;
            TableDefinition td = this.GetTableDefinition("アイテム拾得");
            DataTable dt2 = null;
            TableDefinition td2 = this.GetTableDefinition("ゴールド拾得");
            DataTable dt3 = null;
            TableDefinition td3 = this.GetTableDefinition("宝箱モンスター");
            if (td != null)
            {
                dt = this.GetDataTableFromStartAddr(td.StartAddr);
            }
            if (td2 != null)
            {
                dt2 = this.GetDataTableFromStartAddr(td2.StartAddr);
            }
            if (td3 != null)
            {
                dt3 = this.GetDataTableFromStartAddr(td3.StartAddr);
            }
            // Item, gold and treasure-chest-monster pickups share a single flag space, so all
            // three tables go into one map before it is checked.
            this.BuildFlagHash(ref FlagChecker, dt, excludlist);
            this.BuildFlagHash(ref FlagChecker, dt2, excludlist);
            this.BuildFlagHash(ref FlagChecker, dt3, excludlist);
            if (this.CheckFlagHash(FlagChecker))
            {
                NoticeMessageBox.Show("重複はありません");
            }
            else
            {
                ErrorMessageBox.Show("重複が存在します");
            }
        }
        /// <summary>
        /// Rows are grouped into the caller's dictionary by flag number, so calls for several
        /// tables add to the same groups. Example: flag 0x10 in an item row and in a gold row ends
        /// in one list of two rows.
        /// </summary>
        private void BuildFlagHash(ref Dictionary<Int32, List<DataRow>> FlagChecker, DataTable dt
            , List<Int32> exclude)
        {
            if (dt == null)
            {
                return;
            }
            for (Int32 i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                // The flag column is read through its text form, so any value UtilClass.ParseInt
                // accepts is grouped by its numeric value.
                Int32 FlagID = UtilClass.ParseInt(dr["フラグ管理番号"].ToString());

                if (exclude.Contains(FlagID))
                {
                    continue;
                }

                if (FlagChecker.ContainsKey(FlagID))
                {
                    FlagChecker[FlagID].Add(dr);
                }
                else
                {
                    List<DataRow> dl = new List<DataRow>();
                    dl.Add(dr);
                    FlagChecker.Add(FlagID, dl);
                }
            }
        }
        /// <summary>
        /// Returns true when each flag number has exactly one row; otherwise it stops at the first
        /// shared number and shows that number.
        /// </summary>
        private Boolean CheckFlagHash(Dictionary<Int32, List<DataRow>> FlagChecker)
        {
            foreach (Int32 key in FlagChecker.Keys)
            {
                if (FlagChecker[key].Count > 1)
                {
                    // Only the first duplicated flag found is shown, as 4 hex digits.
                    MessageBox.Show(key.ToString("X4"));
                    return false;
                }
            }
            return true;
        }
    }
}
