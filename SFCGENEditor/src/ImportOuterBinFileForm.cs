/*
 * Asks which part of an outer binary file to import. The caller sets StartPos and EndPos, calls
 * SetRange to show them, and after OK reads rdoAll or the two range fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PluginBase;

namespace SFCGENEditor
{
    /// <summary>
    /// 外部バイナリファイルの取り込み範囲 (全体か、開始位置から終了位置まで)
    /// </summary>
    public partial class ImportOuterBinFileForm : Form
    {
        /// <summary>ファイル内の開始位置</summary>
        public int StartPos = 0;
        /// <summary>ファイル内の終了位置 (この位置を含む)</summary>
        public int EndPos = 0;

        public ImportOuterBinFileForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// StartPos, EndPos を入力欄に表示する
        /// </summary>
        public void SetRange()
        {
            txtStartPos.Text = UtilClass.HexPrefix + StartPos.ToString("X6");
            txtEndPos.Text = UtilClass.HexPrefix + EndPos.ToString("X6");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // A whole-file import skips parsing and leaves StartPos and EndPos as they were.
            if (rdoAll.Checked)
            {
                DialogResult = DialogResult.OK;
                return;
            }
            bool InputOK;
            try
            {
                int s = UtilClass.ParseHex(txtStartPos.Text.Trim());
                int en = UtilClass.ParseHex(txtEndPos.Text.Trim());
                // Accepts a start from 0 up to the end inclusive, so equal values select one byte,
                // while 0x10 to 0x0F is rejected. The public fields change only on valid input.
                InputOK = s >= 0 && s <= en;
                if (InputOK)
                {
                    StartPos = s;
                    EndPos = en;
                }
            }
            catch
            {
                InputOK = false;
            }
            if (!InputOK)
                ErrorMessageBox.Show("開始位置が終了位置より後ろになっているか、16進数ではありません。", "入力エラー");
            else
                DialogResult = DialogResult.OK;
        }
    }
}
