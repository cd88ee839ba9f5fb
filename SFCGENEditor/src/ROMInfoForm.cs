/*
 * Shows the ROM header values held in ROMBasicInfo in a dialog and writes the user's edits back.
 * SetROMInfo fills the controls from ROMBasicInfo and sets their read-only state. btnOK_Click only
 * checks the input and closes the dialog, and ModifyROMInfo is the step that writes. The public
 * CheckSumAutoAdjust checkbox is left for the caller to read.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PluginBase;

namespace SFCGENEditor
{
    /// <summary>
    /// ROMヘッダ (タイトル、マッピング、チェックサム) の表示と変更
    /// </summary>
    public partial class ROMInfoForm : Form
    {
        public ROMInfoForm()
        {
            InitializeComponent();
        }

        public void SetROMInfo(bool ReadOnly)
        {
            // Trailing whitespace is trimmed for display only; ModifyROMInfo writes back whatever
            // text is in the box.
            txtGameTitle.Text = ROMBasicInfo.GameTitle.TrimEnd();
            lblMapping.Text = (ROMBasicInfo.IsHiROM ? "HiROM" : "LoROM") + (ROMBasicInfo.IsFastROM ? " (FastROM)" : " (SlowROM)");
            // The checksum is shown as four uppercase hex digits after HexPrefix, so a value of
            // 6699 appears as 1A2B.
            txtCheckSum.Text = UtilClass.HexPrefix + ROMBasicInfo.ROMCheckSum.ToString("X4");
            txtGameTitle.ReadOnly = ReadOnly;
            txtCheckSum.ReadOnly = ReadOnly;
        }

        /// <summary>
        /// 入力したタイトルとチェックサムを ROM に書き込む
        /// </summary>
        public void ModifyROMInfo()
        {
            // Both boxes are set read-only together in SetROMInfo, so the title box alone serves
            // as the read-only test and nothing is written.
            if (txtGameTitle.ReadOnly)
                return;
            ROMBasicInfo.GameTitle = txtGameTitle.Text;
            // There is no try here, so any exception from parsing reaches the caller. A value that
            // passed btnOK_Click is within 0 to 0xFFFF and fits the ushort cast unchanged.
            ROMBasicInfo.ROMCheckSum = (ushort)UtilClass.ParseHex(txtCheckSum.Text.Trim());
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            bool InputOK;
            try
            {
                int sum = UtilClass.ParseHex(txtCheckSum.Text.Trim());
                // The title limit counts characters, not bytes. As a range example, FFFF (65535)
                // passes and 10000 (65536) fails.
                InputOK = sum >= 0 && sum <= 0xFFFF && txtGameTitle.Text.Length <= 21;
            }
            catch
            {
                // Any exception from parsing counts as invalid input.
                InputOK = false;
            }
            // When DialogResult is not set the dialog stays open for correction; setting it to OK
            // closes the modal form.
            if (!InputOK)
                ErrorMessageBox.Show("タイトルは21文字以内、チェックサムは16進4桁で入力してください。", "入力エラー");
            else
                DialogResult = DialogResult.OK;
        }
    }
}
