/*
 * Adapts the ROM editor host to DRAGONQUEST5. Init wraps the host's data set in a
 * DQ5SFCROMDataSet, keeps it in ds and registers a game-specific BRK mnemonic with the
 * disassembler. ParseROM, UpdateData and the ROM map XML load and save all forward to that ds, so
 * Init has to run before any of them. Most other host callbacks return fixed values.
 * Mnemonic65816DQ5BRK reads the byte after BRK as a subcode and looks up how many argument bytes
 * follow. It uses that count to print hex bytes, source text and a readable description, and to
 * step past the instruction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PluginBase;

namespace DQ5SFCPlugin
{
    public class DQ5SFCPlugin : ISFCEditorPlugin
    {
        /// <summary>
        /// Stays null until Init runs, and every method that forwards to it depends on that call
        /// coming first.
        /// </summary>
        private DQ5SFCROMDataSet ds = null;

        public DQ5SFCPlugin()
        { }

        public string EditorName
        {
            get { return "DQ5SFCEditor"; }
        }

        public string TargetROM
        {
            get { return "DRAGONQUEST5"; }
        }

        public string Version
        {
            get { return "1.00"; }
        }

        public string Description
        {
            get { return ""; }
        }

        public string Token
        {
            get { return ""; }
        }

        public Icon PluginIcon
        {
            get { return null; }
        }

        /// <summary>
        /// Both accessors go to the static ROMDataSet.PluginHost, so the value is shared
        /// process-wide rather than held by this plugin instance.
        /// </summary>
        public ISFCEditorPluginHost PluginHost
        {
            get { return ROMDataSet.PluginHost;}
            set { ROMDataSet.PluginHost = value;}
        }

        /// <summary>
        /// rds is passed by ref so that after the call the host's variable points at the
        /// DQ5SFCROMDataSet wrapper instead of the plain set it passed in, and ds keeps that same
        /// object for the plugin's own calls.
        /// </summary>
        public void Init(ref ROMDataSet rds)
        {
            ds = new DQ5SFCROMDataSet(rds);
            rds = ds;

            //gotoコードが利用可能かを判定するリストにBRKを登録する
            SFCDisasm.ReplaceBRK(new Mnemonic65816DQ5BRK() { Mnemonic = "BRK", ArgSize = 3, at = ArgType.VariableArgument, Contents = "goto " + UtilClass.HexPrefix + "000F80" });
        }

        public void ParseROM(ref int NodeCount)
        {
            // NodeCount is passed through by ref, so the data set updates the host's counter
            // directly.
            ds.ReloadROMImage(ref NodeCount);
        }

        public Bitmap DecodeBitmap()
        {
            // Any exception from reading the selected node, picture index or option box is shown
            // in a message box rather than propagated, and if the palette text does not parse it
            // falls back to 0; in every case the method returns null.
            try
            {
                string NodeName = PluginHost.ROMTreeV.SelectedNode.Text;
                int TypeCode = UtilClass.ParseInt(PluginHost.PicIndex);
                ComboBox OptionComboBox = PluginHost.OptionComboBox;
                int PalNum;
                try
                {
                    PalNum = UtilClass.ParseInt(OptionComboBox.SelectedText);
                }
                catch
                {
                    PalNum = 0;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return null;
        }

        public bool MovingToNode(TreeNode node)
        {
            return true;
        }

        public bool MoveToNode(TreeNode node)
        {
            return false;
        }

        public bool MovedToNode(TreeNode node)
        {
            return true;
        }

        public bool CellValidating_DataV(DataDT dt, int rowindex, ref DataGridViewCellValidatingEventArgs e)
        {
            return false;
        }

        public void UpdateData(DataDT dt, int index)
        {
            ds.UpdateData(dt, index);
        }

        public void UpdateInfo(string TableName)
        {
        }

        public bool SelectionChanged_DataV(DataDT dt, int index)
        {
            return false;
        }

        public bool ChangeElementSize(DataDT dt, int count)
        {
            return false;
        }

        public bool InsertElementSize(DataDT dt, int count)
        {
            return false;
        }

        public bool RemoveElementSize(DataDT dt, int count)
        {
            return false;
        }

        public void Edit_DropDownOpening(System.Windows.Forms.ToolStripMenuItem EditMenu, object sender, System.EventArgs e)
        {
        }

        public bool ReadXml(string FileName)
        {
            return false;
        }

        public bool WriteXml(string FileName)
        {
            return false;
        }

        public Bitmap SelectionChanged_OptionComboBox(Bitmap CurrentBitmap)
        {
            return CurrentBitmap;
        }

        #region ロード

        /// <summary>
        /// The reader gets the same ds as the plugin plus the host's node roots and list, and the
        /// method returns exactly what ReadXMLFile reports.
        /// </summary>
        public bool ReadRomMapXML(string FilePath, ref ROMTreeDataNode XMLDataNodeTop, ref TreeNode RealProgramNodeTop, ref List<TreeNode> UserDefinedProgramNodeList)
        {
            RomMapXMLReader rmr = new RomMapXMLReader();
            rmr.ds = ds;
            rmr.XMLDataNodeTop = XMLDataNodeTop;
            rmr.RealProgramNodeTop = RealProgramNodeTop;
            rmr.ProgramNodeList = UserDefinedProgramNodeList;

            if (rmr.ReadXMLFile(FilePath))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region 保存

        /// <summary>
        /// ユーザー定義ROM構造を保存する
        /// </summary>
        /// <param name="FilePath">ファイルパス</param>
        public void SaveRomMapXML(string FilePath, ROMTreeDataNode XMLDataNodeTop, TreeNode RealProgramNodeTop)
        {
            // The writer shares ds with the reader used by ReadRomMapXML, so a saved map is
            // written from the same data set that loading fills.
            RomMapXMLWriter rmw = new RomMapXMLWriter();
            rmw.ds = ds;
            rmw.XMLDataNodeTop = XMLDataNodeTop;
            rmw.RealProgramNodeTop = RealProgramNodeTop;
            rmw.WriteXMLFile(FilePath);
        }
        #endregion

        public void RefreshPDTables(List<PreDefinedDT> pdts)
        {
        }
    }
    /// <summary>
    /// Disassembler entry for BRK whose length varies with the byte after it; every formatting
    /// method calls GetArgSizeforBRK first, so the two always agree on how many bytes belong to the
    /// instruction.
    /// </summary>
    public class Mnemonic65816DQ5BRK : Mnemonic65816
    {
        public Mnemonic65816DQ5BRK()
        {
        }

        /// <summary>
        /// Returns the number of bytes after the BRK byte that belong to it, including the subcode
        /// byte itself, since callers read pos+1 through pos+ArgSize.
        /// </summary>
        private int GetArgSizeforBRK(ByteArrayList ar, int pos)
        {
            int brk = (0x000000ff & ar.Get1Byte(pos + 1));
            int ret = 1;

            // For subcodes below 0x80 the lookup is shifted by one: the subcode is decremented
            // before the switch, so byte 0x04 selects case 0x03 and gives 3. Subcode 0 becomes -1,
            // matches no case and keeps 1, and any subcode from 0x1B to 0x7F also matches nothing
            // and gives 1.
            if (brk < 0x80)
            {
                if (brk == 0)
                {
                    ret = 1;
                }
                brk--;
                switch (brk)
                {   //!! 特殊コードの構造定義 !!
                    case 0x00: ret = 1; break;// 文字走査終了
                    case 0x01: ret = 1; break;// 半角スペース
                    case 0x02: ret = 1; break;// 右改行
                    case 0x03: ret = 3; break;// 左枠作成
                    case 0x04: ret = 4; break;// 右枠閉じ
                    case 0x05: ret = 1; break;// 改行
                    case 0x06: ret = 2; break;// 伏せ字
                    case 0x07: ret = 1; break;// 改ページ
                    case 0x08: ret = 2; break;// 戦闘特技表示
                    case 0x09: ret = 1; break;// 右枠閉じ
                    case 0x0A: ret = 3; break;// 数値出力
                    case 0x0B: ret = 3; break;// 条件実行            0x0B00[Addr2Byte]
                    case 0x0C: ret = 3; break;// 条件実行2           0x0C[Byteパラメータ][Addr2Byte]
                    case 0x0D: ret = 1; break;// 次のブランチ        0x0D
                    case 0x0E: ret = 2; break;// フラグOFF
                    case 0x0F: ret = 2; break;// フラグON
                    case 0x10: ret = 2; break;// フラグ反転
                    case 0x11: ret = 2; break;// フィールドメッセージフラグONOFF
                    case 0x12: ret = 2; break;// 商品取得            0x1200[ItemID]
                    case 0x13: ret = 2; break;// 商品変更            0x1300[ItemID]
                    case 0x14: ret = 3; break;
                    case 0x15: ret = 3; break;
                    case 0x16: ret = 3; break;
                    case 0x17: ret = 3; break;
                    case 0x18: ret = 3; break;
                    case 0x19: ret = 1; break;
                }
            }else if (brk < 0x94){
                // Listed subcodes from 0x80 to 0x93 have fixed sizes. The others add one byte when
                // odd, so 0x85 gives 2, while even ones such as 0x84 keep 1.
                switch (brk)
                {   //!! 特殊コードの構造定義 !!
                    case 0x80: ret = 2; break;// 現在見ているメモリアドレスを見て2字表示
                    case 0x88: ret = 2; break;// 要素数を取得して解釈値に読み込み
                    case 0x89: ret = 3; break;// 値を取得して解釈値に読み込み-Word/Long
                    case 0x8A: ret = 2; break;
                    case 0x8B: ret = 3; break;// 値を取得して解釈値に加算-Word/Long
                    case 0x8C: ret = 2; break;// パーティに参加しているpcの数を取得
                    case 0x8D: ret = 3; break;// 値を取得して解釈値から減算-Word/Long
                    case 0x8E: ret = 2; break;// ポインタ変数アドレス移動
                    case 0x8F: ret = 3; break;
                    case 0x90: ret = 2; break;// ポインタ変数の値をテーブルに
                    default: if (brk % 2 == 1) { ret += 1; } break;
                }
            }else if(brk>=0x94){
                // From 0x94 upward, unlisted subcodes give 2; 0xB9, 0xD9 and 0xE2 give 3 and 0xEE
                // gives 1.
                switch (brk)
                {   //!! 特殊コードの構造定義 !!
                    case 0x9E: ret = 2; break;
                    case 0x9F: ret = 2; break;
                    case 0xA0: ret = 2; break;
                    case 0xA1: ret = 2; break;
                    case 0xA2: ret = 2; break;
                    case 0xA3: ret = 2; break;
                    case 0xA4: ret = 2; break;
                    case 0xA5: ret = 2; break;
                    case 0xA6: ret = 2; break;
                    case 0xA7: ret = 2; break;
                    case 0xA8: ret = 2; break;
                    case 0xA9: ret = 2; break;
                    case 0xB9: ret = 3; break;
                    case 0xD9: ret = 3; break;
                    case 0xE2: ret = 3; break;
                    case 0xEE: ret = 1; break;
                    default: ret = 2; break;
                }
            }
            else
            {
                ret = 3;
            }
            return ret;
        }
        /// <summary>
        /// Prints the BRK byte and then ArgSize following bytes, each as two hex digits and a
        /// space; for bytes 00 0B 08 23, subcode 0x0B selects case 0x0A, which gives 3, so the
        /// result is "00 0B 08 23 ".
        /// </summary>
        public override string MakeVal(ByteArrayList ar, int pos, bool m, bool x, ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg)
        {
            string ret = ar.Get1Byte(pos).ToString("X2") + " ";
            int ArgSize = GetArgSizeforBRK(ar,pos);
            for (int i = 0; i < ArgSize; i++)
            {
                ret += ar.Get1Byte(pos + i + 1).ToString("X2") + " ";
            }
            return ret;
        }

        /// <summary>
        /// Same bytes as MakeVal; trimming and appending one space leaves exactly one trailing
        /// space.
        /// </summary>
        public override string MakeValForEdit(ByteArrayList ar, int pos, bool m, bool x, ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg)
        {
            string ret = ar.Get1Byte(pos).ToString("X2") + " ";
            int ArgSize = GetArgSizeforBRK(ar,pos);
            for (int i = 0; i < ArgSize; i++)
            {
                ret += ar.Get1Byte(pos + i + 1).ToString("X2") + " ";
            }
            return ret.Trim() + " ";
        }

        /// <summary>
        /// Writes the mnemonic followed by each argument byte as an immediate operand, "#" plus
        /// HexPrefix plus two hex digits, with no trailing space.
        /// </summary>
        public override string MakeSource(ByteArrayList ar, int pos, bool m, bool x, ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg)
        {
            string ret = "";
            ret += Mnemonic + " ";

            int ArgSize = GetArgSizeforBRK(ar,pos);
            for (int i = 0; i < ArgSize; i++)
            {
                ret += "#" + UtilClass.HexPrefix + ar.Get1Byte(pos + i + 1).ToString("X2") + " ";
            }
            return ret.Trim();
        }

        /// <summary>
        /// Starts from Contents (the goto text set in Init) and the argument bytes, then appends a
        /// description when the subcode and its parameters match a known pattern; pos is moved
        /// forward through the ref argument.
        /// </summary>
        public override string MakeContents(ByteArrayList ar, ref int pos, ref bool m, ref bool x, ROMIndexDictionary ROMIndex, SRIndexDictionary SRArg, ref Dictionary<int, BranchInfo> BrInfo)
        {
            string ret = "";
            ret += Contents + " ";

            int ArgSize = GetArgSizeforBRK(ar,pos);
            for (int i = 0; i < ArgSize; i++)
            {
                ret += "#" + UtilClass.HexPrefix + ar.Get1Byte(pos + i + 1).ToString("X2") + " ";
            }

            // This is the raw subcode at pos+1, compared without the decrement that
            // GetArgSizeforBRK applies to values below 0x80.
            int opecode = ar.Get1Byte(pos + 1);
            if (opecode == 0x0B)
            {
                byte Comp = ar.Get1Byte(pos + 2);
                int Param = ar.Get1Byte(pos + 3);
                if (Comp == 0x08 && Param == 0x23)
                {
                    ret += "嫁判定(ビアンカz=off)";
                }
            }
            else if (opecode == 0x88)
            {
                int Param = ar.Get1Byte(pos + 2);
                if (Param == 0x45)
                {
                    ret += "パーティ人数取得";
                }
                else if (Param == 0xA6)
                {
                    ret += "待機モンスター数取得";
                }
            }
            else if (opecode == 0x89)
            {
                int CompType = ar.Get1Byte(pos + 2);
                int Param = ar.Get1Byte(pos + 3);
                if (CompType == 0x80)
                {
                    // Parameter 0x40 deliberately appends nothing, unlike the other listed values.
                    switch (Param)
                    {
                            /*
                            0x40 - wisis (Data)
                            0x20 - kashikosa
                            0x3E - status
                            0x3F - write status
                            0x41 - battle status
                            0x42 - write battle status
                             */
                        case 0x40:
                            //賢さ
                            break;
                        case 0x20:
                            ret += "賢さ取得";
                            break;
                        case 0x3E:
                            ret += "ステータス取得";
                            break;
                        case 0x3F:
                            ret += "ステータス変更";
                            break;
                        case 0x41:
                            ret += "戦闘中ステータス取得";
                            break;
                        case 0x42:
                            ret += "戦闘中ステータス変更";
                            break;
                    }
                }else if(CompType == 0x08 && Param == 0x45){
                    ret += "戦闘参加人数取得";
                }
            }
            else if(opecode == 0x95)
            {
                ret += "ウィンドウ表示";
            }
            else if (opecode >= 0x9E && opecode <=0xA9)
            {
                // Subcodes 0x9E to 0xA9 form four groups of three that each cover pages 0, 1 and 2
                // of a 16-bit index. For example, 0xA2 with byte 0x15 gives 0x15 + 0x100 × (0xA2 −
                // 0x9E − 3) = 0x115, printed as four hex digits.
                int ix = ar.Get1Byte(pos + 2);
                if (opecode <= 0xA0)
                {
                    ix = ix + (0x100 * (opecode - 0x9E));
                }
                else if (opecode <= 0xA3)
                {
                    ix = ix + (0x100 * (opecode - 0x9E - 3));
                }
                else if (opecode <= 0xA6)
                {
                    ix = ix + (0x100 * (opecode - 0x9E - 6));
                }
                else if (opecode <= 0xA9)
                {
                    ix = ix + (0x100 * (opecode - 0x9E - 9));
                }
                
                ret += "戦闘メッセージ表示 #" + UtilClass.HexPrefix + ix.ToString("X4");
            }

            // Args occupy pos+1 through pos+ArgSize, so pos is left on the last argument byte.
            pos = pos + ArgSize;
            return ret.Trim();
        }

        /// <summary>
        /// Skips the same span as MakeContents, leaving pos on the instruction's last argument byte
        /// without producing any text.
        /// </summary>
        public override void SearchInstructionEnd(ByteArrayList ar, ref int pos, ref bool m, ref bool x, ROMIndexDictionary ROMMapIndex, SRIndexDictionary SRArg)
        {
            int ArgSize = GetArgSizeforBRK(ar,pos);
            pos += ArgSize;
        }
    }
}
