/*
 * Collects the RomMap ROM settings (name, hex prefix, size, base bank, sort flag, comment) through
 * public controls that the caller reads after the dialog closes with OK. TargetRomName and
 * NewRommap are public fields for the caller, and this form's own code never reads them.
 * btnOK_Click validates the input before closing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PluginBase;

namespace SFCGENEditor
{
    /// <summary>
    /// RomMap.xml の ROM 情報 (新規作成時と編集時)
    /// </summary>
    public partial class ROMMAPInfoForm : Form
    {
        /// <summary>編集前の ROM 名</summary>
        public string TargetRomName = string.Empty;
        /// <summary>新規 RomMap の作成なら true</summary>
        public bool NewRommap = true;

        public ROMMAPInfoForm()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string msg = string.Empty;
            // The checks run in order and the first failure gives the message. The name is
            // required, while base bank and size are checked only when not blank. The hex prefix
            // and comment are not checked.
            if (txtROMName.Text.Trim() == string.Empty)
                msg = "ROM名を入力してください。";
            else if (txtROMBaseBank.Text.Trim() != string.Empty && !SFCDisasm.CheckBankStr(txtROMBaseBank.Text.Trim()))
                msg = "ベースバンクは16進2桁で入力してください。";
            else if (txtROMSize.Text.Trim() != string.Empty)
            {
                // The parsed size is thrown away; the call only tests that text such as 2MB or
                // 512KB parses, and any exception gives the size message.
                try { UtilClass.ParseRomSize(txtROMSize.Text.Trim()); }
                catch { msg = "ROMサイズが正しくありません。(例: 2MB, 512KB)"; }
            }
            if (msg != string.Empty)
            {
                ErrorMessageBox.Show(msg, "入力エラー");
                return;
            }
            // This is reached only when msg is still empty.
            DialogResult = DialogResult.OK;
        }
    }
}
