/*
 * Dialog that replaces one character's graphic in the ROM data set with tiles converted from a
 * 16-colour bitmap. The caller sets ds, calls CheckBMPValidity and then InitData, and shows the
 * dialog. CheckBMPValidity both checks the bitmap and stores its converted tiles, and btnOK_Click
 * later uses those stored tiles. On a successful replacement it marks the ROM dirty through the
 * plugin host.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using PluginBase;

namespace DQ3SFCPlugin
{
    /// <summary>
    /// ビットマップ (幅128, 16色) の48タイルでキャラクタグラフィックを置き換えるダイアログ
    /// </summary>
    partial class ImportCharacterGraphicForm : Form
    {
        protected internal DQ3SFCROMDataSet ds;
        /// <summary>CheckBMPValidity が false を返した理由</summary>
        public string errcause = string.Empty;

        private List<SNES4BPP> tiles;

        public ImportCharacterGraphicForm()
        {
            InitializeComponent();
        }

        public bool CheckBMPValidity(Bitmap bmp)
        {
            if (bmp.PixelFormat != PixelFormat.Format4bppIndexed)
            {
                errcause = "キャラクタグラフィックには16色ビットマップのみ使用できます。";
                return false;
            }
            // The converted tiles are stored in the field before the count check, so they are kept
            // even when the check below fails.
            tiles = CharacterBMP.ConvertToSNES4BPP(bmp);
            // Exactly 48 tiles are accepted; any other count, including zero, rejects the bitmap
            // with errcause set.
            if (tiles.Count != 48)
            {
                errcause = "48タイル分のグラフィックがありません。";
                return false;
            }
            return true;
        }

        public void InitData(Bitmap bmp)
        {
            picPreview.Image = bmp;
            // 置き換え先は表示中のキャラクタ
            txtIndex.Text = ROMDataSet.PluginHost.PicIndex;
            txtPalType.Text = "0";
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            int index, paltype;
            try
            {
                // A parse failure in either box shows one message and leaves the dialog open for
                // another try.
                index = UtilClass.ParseInt(txtIndex.Text.Trim());
                paltype = UtilClass.ParseInt(txtPalType.Text.Trim());
            }
            catch
            {
                MessageBox.Show("番号を正しく入力してください。");
                return;
            }
            try
            {
                // Any exception thrown by the replaceability check is reported as an out-of-range
                // index.
                if (!ds.CheckCharacterGraphicReplacable(index))
                {
                    MessageBox.Show("このキャラクタのグラフィックは置き換えできません。");
                    return;
                }
            }
            catch
            {
                MessageBox.Show("キャラクタ番号が範囲外です。");
                return;
            }
            if (ds.ReplaceCharacterGraphic(index, paltype, tiles))
            {
                ROMDataSet.PluginHost.SetROMDirty();
            }
            // The dialog closes with OK even when ReplaceCharacterGraphic returns false; only the
            // dirty flag depends on that result.
            DialogResult = DialogResult.OK;
        }
    }
}
