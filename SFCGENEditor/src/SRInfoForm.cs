/*
 * Dialog for creating or editing one subroutine definition: name, start and end address, return
 * opcode, m/x flags, optional post-return m/x flags, and an argument list. The caller fills it
 * with SetNewSRInfo or SetExistingSRInfo, may call EnableAutoEndCalc, sets parent and shows it.
 * btnOK_Click then validates the input, writes it back into ROMIndexInfo and SRIndexInfo (creating
 * them when null) and sets DialogResult. Arguments are edited in ArgTable, which is bound to
 * dgArgs only while chkTakeArg is checked, and are stored as "startbyte:size" strings.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections.Generic;
using PluginBase;

namespace SFCGENEditor
{
    public partial class SRInfoForm : Form
    {
        /// <summary>
        /// Columns are the row label, the start byte as text and the size. Rows stay in the table
        /// while the grid is unbound, so unchecking and rechecking chkTakeArg brings them back.
        /// </summary>
        private DataTable ArgTable;
        /// <summary>
        /// Both elements are held by reference and edited in place by btnOK_Click. They stay null
        /// for a new definition until OK creates them with -1.
        /// </summary>
        public ROMIndexElem ROMIndexInfo = null;
        public SRIndexElem SRIndexInfo = null;

        /// <summary>
        /// Used only by btnOK_Click to check start-address conflicts, so it must be set before OK
        /// is pressed whenever the start address changes.
        /// </summary>
        public SFCGENEditorForm parent;

        /// <summary>
        /// Copied from SRIndexElem.AutoDis. It is cleared once the user agrees to edit an
        /// auto-disassembled definition, and then written back.
        /// </summary>
        private bool AutoDisasmed;

        // 旧mx連動機能使用.postmxフラグを表示する
        public static bool ShowPostMX = false;

        public SRInfoForm()
        {
            InitializeComponent();
            chkTakeArg.Checked = false;
            dgArgs.Enabled = false;

            // The empty-string default for the start byte makes a newly added row count as a blank
            // row, which both CheckArgInput and btnOK_Click use as the end of the list.
            ArgTable = new DataTable();
            ArgTable.Columns.Add("引数", typeof(String));
            ArgTable.Columns.Add("スタートバイト", typeof(String));
            ArgTable.Columns.Add("サイズ", typeof(Int32));
            ArgTable.Columns[1].DefaultValue = "";
            ArgTable.Columns[2].DefaultValue = 0;

            if (!ShowPostMX)
            {
                // This must run after InitializeComponent because it moves controls relative to
                // their designer positions.
                HidePostMX();
            }
        }

        // 旧mx連動機能非使用.postmx関連のコントロールを削除してOKボタン等の位置を調整
        private void HidePostMX()
        {
            cmbpostMType.Enabled = false;
            cmbpostMType.Visible = false;
            cmbpostXType.Enabled = false;
            cmbpostXType.Visible = false;
            label7.Visible = false;
            label8.Visible = false;
            label9.Visible = false;
            // Each control below the hidden post-mx row moves up 30 px, and the window shrinks by
            // the same amount to close the gap.
            chkTakeArg.Location = new System.Drawing.Point(chkTakeArg.Location.X, chkTakeArg.Location.Y - 30);
            dgArgs.Location = new System.Drawing.Point(dgArgs.Location.X, dgArgs.Location.Y - 30);
            btnOK.Location = new System.Drawing.Point(btnOK.Location.X, btnOK.Location.Y - 30);
            btnCancel.Location = new System.Drawing.Point(btnCancel.Location.X, btnCancel.Location.Y - 30);
            this.Size = new System.Drawing.Size(this.Width, this.Height - 30);
        }

        // 終了アドレス自動取得ボタンは常に隠す
        public void EnableAutoEndCalc(bool Enable)
        {
            // The button is hidden whatever the argument is; Enable only decides whether the
            // layout is compacted. For example, label3 moves from x 218 to 162 and btnOK from 178
            // to 140.
            btnEndCalc.Enabled = false;
            btnEndCalc.Visible = false;
            if (!Enable)
            {
                // 終了アドレス関連のコントロールを左に詰めてウィンドウを短くする
                int dx = 56;
                label3.Left -= dx;
                textEndAddr.Left -= dx;
                dx = 38;
                btnOK.Left -= dx;
                btnCancel.Left -= dx;
                dgArgs.Width -= dx;
                this.Width -= 25;
            }
        }

        public void SetExistingSRInfo(ref ROMIndexElem dr, ref SRIndexElem sdr)
        {
            // 保持しておく
            ROMIndexInfo = dr;
            SRIndexInfo = sdr;

            // The full name is rebuilt from the start address and this text by MakeSRDescription
            // when OK is pressed.
            this.textSRName.Text = UtilClass.GetSRName(dr.name);
            // Six hex digits, so a start of 0x8000 shows as HexPrefix + "008000".
            this.textStartAddr.Text = UtilClass.HexPrefix + dr.startpos.ToString("X6");
            this.textEndAddr.Text = UtilClass.HexPrefix + dr.endpos.ToString("X6");
            // Index 0 is "6B" (RTL) for CallType.Long, and any other CallType selects "60" (RTS).
            this.cmbReturnType.SelectedIndex = (sdr.CallType == (int)CallType.Long) ? 0 : 1;
            // Changing these indexes fires the handlers that copy them into the post combos. That
            // is why the post combos are set only afterwards, so the stored values win.
            this.cmbMType.SelectedIndex = (sdr.m == false) ? 0 : 1;
            this.cmbXType.SelectedIndex = (sdr.x == false) ? 0 : 1;
            // PostmxState.Yes selects index 0, and every other state selects index 1. btnOK_Click
            // maps index 0 back to Yes and any other index to No.
            this.cmbpostMType.SelectedIndex = (sdr.post_m == PostmxState.Yes) ? 0 : 1;
            this.cmbpostXType.SelectedIndex = (sdr.post_x == PostmxState.Yes) ? 0 : 1;

            bool noArg = true;

            AutoDisasmed = sdr.AutoDis;

            // Reading stops at the first blank entry, matching the empty placeholders written for
            // blank rows. For "0:2" the start cell gets "0" and the size comes from
            // GetArgumentSize on the whole string.
            if (SRIndexInfo != null && SRIndexInfo.ArgList != null)
            {
                for (int i = 0; i < SRIndexInfo.ArgList.Count; i++)
                {
                    string srArg = SRIndexInfo.ArgList[i].ToString();
                    if (srArg.Trim().Length == 0)
                    {
                        break;
                    }
                    string[] srArgArray = srArg.Split(':');
                    // header , startbyte , size
                    DataRow dRow = ArgTable.NewRow();
                    dRow[0] = "引数" + (i + 1);
                    dRow[1] = srArgArray[0];
                    dRow[2] = Mnemonic65816SC.GetArgumentSize(srArg);

                    // Setting Checked fires chkTakeArg_CheckedChanged, which also enables and
                    // binds the grid.
                    chkTakeArg.Checked = true;
                    dgArgs.Enabled = true;

                    ArgTable.Rows.Add(dRow);
                    noArg = false;
                }
            }

            // With no stored arguments the box stays unchecked as set by the constructor, and the
            // grid stays unbound.
            if (noArg)
            {
                dgArgs.Enabled = false;
                dgArgs.DataSource = null;
            }
            else
            {
                dgArgs.Enabled = true;
                AttachDT();
            }
            this.Text = "既存SR定義変更";
        }

        /// <summary>
        /// Both elements are left null, so btnOK_Click creates new ones. Setting the m/x combos
        /// from -1 to 0 also fires their handlers, which puts the post combos at index 0.
        /// </summary>
        public void SetNewSRInfo()
        {
            this.textStartAddr.Text = UtilClass.HexPrefix;
            this.textEndAddr.Text = UtilClass.HexPrefix;
            this.cmbReturnType.SelectedIndex = 0;
            this.cmbMType.SelectedIndex = 0;
            this.cmbXType.SelectedIndex = 0;
            this.Text = "新規SR定義";
        }

        private void chkTakeArg_CheckedChanged(object sender, EventArgs e)
        {
            if (chkTakeArg.Checked)
            {
                dgArgs.Enabled = true;
                AttachDT();
            }
            else
            {
                dgArgs.Enabled = false;
                dgArgs.DataSource = null;
            }
        }

        /// <summary>
        /// Columns are generated again on each bind, so widths, read-only state and alignment are
        /// reapplied every time. Column 0 is read-only because the row label is filled in
        /// automatically.
        /// </summary>
        private void AttachDT()
        {
            dgArgs.DataSource = ArgTable;
            dgArgs.Columns[0].Width = 50;
            dgArgs.Columns[0].ReadOnly = true;
            dgArgs.Columns[1].Width = 70;
            dgArgs.Columns[1].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            dgArgs.Columns[2].Width = 70;
            dgArgs.Columns[2].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        }

        /// <summary>
        /// Each failed check shows a message and returns without setting DialogResult, so the
        /// dialog stays open. The OK button has no DialogResult of its own.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            int startpos;
            int endpos;

            /**** 入力チェック 非常に長い(鬱) ****/
            try
            { 
                startpos = UtilClass.ParseHexAndCheckRange(this.textStartAddr.Text); 
            }
            catch
            {
                ErrorMessageBox.Show("開始アドレスの入力が不正です", "SR定義チェック");
                return;
            }

            try
            {
                endpos = UtilClass.ParseHexAndCheckRange(this.textEndAddr.Text); 
            }
            catch
            {
                ErrorMessageBox.Show("終了アドレスの入力が不正です", "SR定義チェック");
                return;
            }

            if (startpos > endpos)
            {
                ErrorMessageBox.Show("開始アドレスが終了アドレスより後ろになっています", "SR定義チェック");
                return;
            }

            // The end address must fall in the same bank as the start address.
            int bank_end = SFCDisasm.GetCurrentBankEnd(startpos);

            if (endpos > bank_end)
            {
                ErrorMessageBox.Show("終了アドレスが現在のバンクの最終アドレスより後ろになっています", "SR定義チェック");
                return;
            }

            if (ROMIndexInfo == null)
            {
                ROMIndexInfo = new ROMIndexElem(-1);
            }

            // Conflicts are checked only when the start changes, so an existing definition is
            // never tested against its own start.
            if (startpos != ROMIndexInfo.startpos)
            {
                if (parent.CheckSRStartPos(startpos))
                {
                    ROMIndexInfo.ChangeStartPos(startpos);
                }
                else
                {
                    ErrorMessageBox.Show("指定した開始位置はすでに別のデータ/SRとして定義されています", "SR定義チェック");
                    return;
                }
            }

            if (!CheckArgInput())
            {
                ErrorMessageBox.Show("引数の入力が正しくありません。レジスタ(A,X,Y)以外の引数は連続している必要があります", "SR定義チェック");
                return;
            }

            if (AutoDisasmed)
            {
                if (MessageBox.Show("このSRは自動逆アセンブルによって定義されています。SR情報を変更すると自動逆アセンブルの対象から外れます。続けますか?",
                                    "SR定義チェック", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No)
                {
                    return;
                }
                AutoDisasmed = false;
            }

            if (SRIndexInfo == null)
            {
                SRIndexInfo = new SRIndexElem(-1);
            }

            // 引数情報主題理
            if (chkTakeArg.Checked)
            {
                // Each row becomes "start:size", for example start "0" and size 2 give "0:2". A
                // row with a blank start is kept as an empty string.
                SRIndexInfo.ArgList = new List<string>();

                for (int i = 0; i < ArgTable.Rows.Count; i++)
                {
                    if (ArgTable.Rows[i][1].ToString() != string.Empty)
                    {
                        SRIndexInfo.ArgList.Add(ArgTable.Rows[i][1] + ":" + ArgTable.Rows[i][2].ToString());
                    }
                    else
                    {
                        SRIndexInfo.ArgList.Add(string.Empty);
                    }
                }
            }
            else
            {
                SRIndexInfo.ArgList = null;
            }

            ROMIndexInfo.endpos = endpos;
            SRIndexInfo.ChangeStartPos(ROMIndexInfo.startpos);
            // Index 0 ("OFF") means false.
            SRIndexInfo.m = (cmbMType.SelectedIndex == 0) ? false : true;
            SRIndexInfo.x = (cmbXType.SelectedIndex == 0) ? false : true;

            if (ShowPostMX)
            {
                SRIndexInfo.post_m = (cmbpostMType.SelectedIndex == 0) ? PostmxState.Yes : PostmxState.No;
                SRIndexInfo.post_x = (cmbpostXType.SelectedIndex == 0) ? PostmxState.Yes : PostmxState.No;
            }
            else
            {
                // With the post-mx controls hidden, the post flags are stored as None rather than
                // read from the hidden combos.
                SRIndexInfo.post_m = PostmxState.None;
                SRIndexInfo.post_x = PostmxState.None;
            }

            ROMIndexInfo.name = UtilClass.MakeSRDescription(ROMIndexInfo.startpos, this.textSRName.Text.Trim());
            // By this point the flag has been cleared if it was set, so the refcount is reset
            // together with it.
            SRIndexInfo.AutoDis = AutoDisasmed;
            if (!AutoDisasmed)
            {
                SRIndexInfo.refcount = 0;
            }
            // CallType is left unchanged when the combo is disabled.
            if (this.cmbReturnType.Enabled)
            { // 有効な場合のみ 連続するSRでは無効化している
                SRIndexInfo.CallType = (this.cmbReturnType.SelectedIndex == 0) ? (int)CallType.Long : (int)CallType.Short;
            }
            // Setting DialogResult closes the modal dialog and reports OK to the caller.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 引数が正しい形の記述になっているかチェックする
        /// 
        /// + レジスタA,X,Y以外の記述はすべて連続していなければならない
        /// + サイズは1以上
        /// + 空の行以降はチェックしない
        /// </summary>
        /// <returns>正しく記述されていればtrueを、正しくない形であればfalseを返す</returns>
        private bool CheckArgInput()
        {
            if (chkTakeArg.Checked == false)
            { return true; }

            // Non-register arguments must run back to back from byte 0. For rows (A,1), (0,2),
            // (2,1): A is only checked for size, 0 matches prevStartByte 0 and moves it to 2, then
            // 2 matches and the result is true. For rows (0,1), (2,1), 2 does not match 1, so the
            // result is false.
            int prevStartByte = 0;

            for (int i = 0; i < ArgTable.Rows.Count; i++)
            {
                if (ArgTable.Rows[i][1].ToString() == string.Empty)
                {
                    break;
                }

                try
                {
                    string strStartByte = ArgTable.Rows[i][1].ToString().Trim();

                    if (strStartByte != SFCDisasm.A &&
                        strStartByte != SFCDisasm.X &&
                        strStartByte != SFCDisasm.Y)
                    // レジスタ以外は連続しているかチェックする
                    {
                        int intStartByte = UtilClass.ParseInt(strStartByte);

                        if (prevStartByte != intStartByte)
                        {
                            return false;
                        }

                        prevStartByte += int.Parse(ArgTable.Rows[i][2].ToString());
                    }

                    if (int.Parse(ArgTable.Rows[i][2].ToString()) <= 0)
                    {
                        return false;
                    }
                }
                catch
                {
                    // A start byte or size that does not parse lands here and counts as invalid
                    // input.
                    return false;
                }
            }

            return true;
        }

        private void dgArgs_DefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
        {
            // New rows get a 1-based label taken from their grid index.
            e.Row.Cells[0].Value = "引数" + (e.Row.Index + 1).ToString();
        }

        private void dgArgs_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            try
            {
                // 行を削除したときに、残りの行の引数番号も更新する
                for (int i = 0; i < dgArgs.Rows.Count; i++)
                {
                    // Every row is renumbered from 1 so the labels stay contiguous; after deleting
                    // 引数2 of three rows, the old 引数3 becomes 引数2.
                    dgArgs.Rows[i].Cells[0].Value = "引数" + (i + 1).ToString();
                }
            }
            catch
            { }
        }

        private void btnCalc_Click(object sender, EventArgs e)
        {
        }

        private void cmbMType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The post combo takes the same index as the m combo, so editing m resets the post
            // choice.
            cmbpostMType.SelectedIndex = cmbMType.SelectedIndex;
        }

        private void cmbXType_SelectedIndexChanged(object sender, EventArgs e)
        {
            cmbpostXType.SelectedIndex = cmbXType.SelectedIndex;
        }

        private void btnEndCalc_Click(object sender, EventArgs e)
        {
        }
    }
}
