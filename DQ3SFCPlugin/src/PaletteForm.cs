/*
 * Keeps a grid of 8 rows by 16 colour swatches, built from Label controls inside panelbase, in
 * step with a palette held by the owning plugin. The plugin sets how many swatches are usable with
 * SetMaxColor and fills them with SetPaletteColor or SetDefaultColor. It reads them back with
 * GetPaletteColor or UpdateDataRow, where a DataRow holds each colour as three 5-bit channels.
 * Clicking a swatch shows its hex index and RGB and numbers its row; double-clicking edits it
 * through a colour dialog. Palettes can be exported as raw RGB bytes or imported from an indexed
 * bitmap, after which the plugin saves them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;
using PluginBase;


namespace DQ3SFCPlugin
{
    public partial class PaletteForm : Form
    {
        #region 宣言

        /// <summary>
        /// Index in this list is row * 16 + column, the order InitColor128Panel creates them in;
        /// every other method addresses swatches by this index.
        /// </summary>
        List<Label> PaletteList = new List<Label>();//パレットの色を表す長方形

        /// <summary>
        /// Supplies ReadOnlyMode, which blocks colour editing on double-click.
        /// </summary>
        protected internal ISFCEditorPluginHost Host;
        /// <summary>
        /// Told to refresh its palette after every edit or import, and to save after an import.
        /// </summary>
        protected internal DQ3SFCPlugin parentPlugin;

        /// <summary>
        /// Index of the first swatch in the row whose hex digits are showing, always a multiple of
        /// 16, or -1 when no row is numbered.
        /// </summary>
        protected int CurrentIndex = -1;

        /// <summary>
        /// ChangeColor opens the colour dialog only while this is true.
        /// </summary>
        protected internal bool fDataShown = false;
        /// <summary>
        /// Set to true after a successful edit or import; nothing here sets it back to false.
        /// </summary>
        protected internal bool ColorChanged = false;
        /// <summary>
        /// Number of usable swatches, clamped to the 128 that exist; it also bounds export and
        /// import.
        /// </summary>
        private int MaxColor;

        readonly int RowCount = 8;
        readonly int ColumnCount = 16;
        #endregion

        public PaletteForm()
        {
            InitializeComponent();
            InitColor128Panel();
        }

        /// <summary>
        /// Lays swatches out on an 18-pixel pitch (16 wide plus 2 padding), with an extra 5 pixels
        /// after every fourth column and after every second row. For example, column 4 sits at x =
        /// 2 + 5 + 4 * 18 = 79, and row 2 at y = 5 + 5 + 2 * 18 = 46.
        /// </summary>
        private void InitColor128Panel()
        {
            int startposition = 2;
            Point pt = new Point(startposition, 5);

            int panelheight = 16;
            int panelwidth = 16;
            int skipCount=4;
            int padding=2;
            int skipPrix=5;
            int RowSkip=2;
            int rowskipPrix=5;

            for (int i = 0; i < RowCount; i++)
            {
                // X restarts for every row, while Y keeps the gaps added after earlier rows.
                pt.X = startposition;
                for (int j = 0; j < ColumnCount; j++)
                {
                    Label panel = new Label();
                    panel.Parent = this;
                    panel.Font = panelbase.Font;
                    panel.Name = "label" + ((i * 16 + j).ToString());
                    panel.Width = panelwidth;
                    panel.Height = panelheight;
                    panel.Left = pt.X + j * (panelwidth + padding);
                    panel.Top = pt.Y + i * (panelheight + padding);
                    panel.TextAlign = ContentAlignment.MiddleCenter;

                    panel.Click += panel_Click;
                    panel.MouseDoubleClick += panel_MouseDoubleClick;
                    panel.BackColor = SystemColors.Control;
                    // Text colour equal to the background hides a swatch's digit until panel_Click
                    // recolours it.
                    panel.ForeColor = panel.BackColor;

                    // Adding to panelbase replaces the form as parent set above, so Left and Top
                    // are relative to panelbase.
                    panelbase.Controls.Add(panel);

                    PaletteList.Add(panel);

                    if (j > 0)
                    {
                        // True for j = 3, 7, 11 and 15; the gap is added after the swatch is
                        // placed, so it shifts the next column onward.
                        if ((j % skipCount) == skipCount-1)
                        {
                            pt.X += skipPrix;
                        }
                    }
                }
                if (i > 0)
                {
                    // True after rows 1, 3, 5 and 7, so rows are grouped in pairs.
                    if ((i % RowSkip) == 1)
                    {
                        pt.Y += rowskipPrix;
                    }
                }
            }

            return;
        }

        /// <summary>
        /// A count of 200 is clamped to 128; a count of 48 enables swatches 0 to 47 and blanks and
        /// disables 48 to 127. The ID and RGB labels go back to their initial text.
        /// </summary>
        protected internal void SetMaxColor(int Count)
        {
            MaxColor = Count;

            if (Count > PaletteList.Count)
            {
                MaxColor = PaletteList.Count;
            }

            //パネルの使用可能指定
            for (int i = 0; i < MaxColor; i++)
            {
                PaletteList[i].Enabled = true;
            }

            // Clears the digits of the numbered row, if any, before the swatch states change.
            ResetForeColor(CurrentIndex, CurrentIndex + 16);

            //未使用パネルの背景と文字を無色化
            for (int i = MaxColor; i < PaletteList.Count; i++)
            {
                PaletteList[i].Enabled = false;
                PaletteList[i].BackColor = SystemColors.Control;
                PaletteList[i].ForeColor = PaletteList[i].BackColor;
            }
            this.label1.Text = "ID: " + "00";
            this.lblRGB.Text = "RGB: " + "(0, 0, 0)";
        }

        /// <summary>
        /// Matching ForeColor to the new colour also hides any digit shown on this swatch.
        /// </summary>
        protected internal void SetPaletteColor(int index, Color cl)
        {
            PaletteList[index].BackColor = cl;
            PaletteList[index].ForeColor = PaletteList[index].BackColor;
        }

        /// <summary>
        /// Column 0 is skipped; columns 1 + 3i to 3 + 3i hold R, G and B for column i as 0 to 31,
        /// scaled by 8, so 31 becomes 248.
        /// </summary>
        protected internal void SetPaletteColor(int Row, DataRow dr)
        {
            for (int i = 0; i < ColumnCount; i++)
            {
                int j = 1 + 3 * i;
                PaletteList[i + Row * 16].BackColor = Color.FromArgb(((int)dr[j]) * 8, ((int)dr[j + 1]) * 8, ((int)dr[j + 2]) * 8);
                PaletteList[i + Row * 16].ForeColor = PaletteList[i + Row * 16].BackColor;
            }
        }

        /// <summary>
        /// Returns a row of 16 swatches to the blank control colour.
        /// </summary>
        protected internal void SetDefaultColor(int Row)
        {
            for (int i = 0; i < ColumnCount; i++)
            {
                PaletteList[i + Row * 16].BackColor = SystemColors.Control;
                PaletteList[i + Row * 16].ForeColor = PaletteList[i + Row * 16].BackColor;
            }
        }

        protected internal Color GetPaletteColor(int index)
        {
            return PaletteList[index].BackColor;
        }

        private void PaletteForm_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        /// <summary>
        /// Each channel is rounded down to a multiple of 8, e.g. 250 to 248 and 7 to 0, so it fits
        /// the 5-bit values UpdateDataRow writes. The change is only recorded if the rounded colour
        /// differs from the current one.
        /// </summary>
        private void ChangeColor(Control label)
        {
            if (fDataShown)
            {
                ColorDialog cDialog = new ColorDialog();
                cDialog.Color = label.BackColor;
                cDialog.FullOpen = true;

                if (cDialog.ShowDialog() == DialogResult.OK)
                {
                    int r = (cDialog.Color).R;
                    int g = (cDialog.Color).G;
                    int b = (cDialog.Color).B;
                    r = r / 8 * 8;
                    g = g / 8 * 8;
                    b = b / 8 * 8;
                    if (label.BackColor != Color.FromArgb(r, g, b))
                    {
                        label.BackColor = Color.FromArgb(r, g, b);
                        // An inverse text colour keeps a digit readable if this swatch's row is
                        // numbered.
                        label.ForeColor = UtilClass.GetReversedColor(label.BackColor);
                        parentPlugin.UpdateColorPalette();
                        ColorChanged = true;
                    }
                }
            }
        }

        private void panel_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (Host.ReadOnlyMode) return;

            ChangeColor((Control)sender);
        }

        /// <summary>
        /// Reverse of the DataRow overload of SetPaletteColor: shifting right by 3 keeps the top 5
        /// bits, so 248 and 255 both store 31.
        /// </summary>
        protected internal void UpdateDataRow(int index, ref DataRow dr)
        {
            for (int i = 0; i < ColumnCount; i++)
            {
                int j = 1 + 3 * i;
                dr[j] = PaletteList[i + index * 16].BackColor.R >> 3;
                dr[j + 1] = PaletteList[i + index * 16].BackColor.G >> 3;
                dr[j + 2] = PaletteList[i + index * 16].BackColor.B >> 3;
            }
        }

        /// <summary>
        /// パレットをエクスポート
        /// </summary>
        private void ExportPalette_Click(object sender, EventArgs e)
        {
            // エクスポートするパレットをRGBのみのバイト列に変換
            ByteArrayList ms = new ByteArrayList(MaxColor*3);

            // The file holds MaxColor entries of three bytes each, R then G then B, using the
            // swatches' 8-bit values.
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "palファイル(*.pal)|*.pal|すべてのファイル(*.*)|*.*";
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                for (int i = 0; i < MaxColor; i++)
                {
                    ms.Set1Byte(i * 3, PaletteList[i].BackColor.R);
                    ms.Set1Byte(i * 3 + 1, PaletteList[i].BackColor.G);
                    ms.Set1Byte(i * 3 + 2, PaletteList[i].BackColor.B);
                }

                BinaryWriter wb=null;
                try
                {
                    wb = new BinaryWriter(File.Open(dialog.FileName, FileMode.Create, FileAccess.Write));
                    wb.Write(ms.GetBytes());
                    NoticeMessageBox.Show("保存が完了しました");
                }
                catch (Exception ex)
                {
                    // Closing and clearing the writer here keeps finally from closing it a second
                    // time.
                    ExceptionInfoMessageBox.Show(ex.Message, ex.StackTrace);
                    if (wb != null)
                    {
                        wb.Close();
                        wb = null;
                    }
                }
                finally
                {
                    if (wb != null)
                    {
                        wb.Flush();
                        wb.Close();
                    }
                }
            }
        }

        /// <summary>
        /// パレットを入力
        /// </summary>
        private void ImportPalette_Click(object sender, EventArgs e)
        {
            OpenFileDialog fd = new OpenFileDialog();
            fd.Multiselect = false;
            fd.Filter = "ビットマップファイル(*.bmp)|*.bmp";
            if (fd.ShowDialog() == DialogResult.OK)
            {
                string filename = fd.FileName;

                // Only .bmp files are passed on, matching the dialog filter.
                if (filename.EndsWith(".bmp", StringComparison.OrdinalIgnoreCase)) ImportPaletteFromBMP(filename);
            }
        }

        /// <summary>
        /// bmpファイルからのパレットインポート
        /// </summary>
        private void ImportPaletteFromBMP(string filename)
        {
            Image img=null;
            FileStream fs = null;
            try
            {
                fs = new System.IO.FileStream(filename, FileMode.Open, FileAccess.Read);
                img = Image.FromStream(fs);
            }
            catch
            {
                // Any failure to open or decode the file ends the import before a palette is
                // touched.
                ErrorMessageBox.Show(filename + " をビットマップとして読み込めませんでした");
                return;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Flush();
                    fs.Close();
                }
            }

            // Only 256- and 16-colour indexed images carry a palette this import uses; others are
            // rejected and the image is disposed.
            if (img.PixelFormat != PixelFormat.Format8bppIndexed && img.PixelFormat != PixelFormat.Format4bppIndexed)
            {
                ErrorMessageBox.Show("パレット数は256色もしくは16色のみ対応しています");
                img.Dispose();
                return;
            }

            try
            {
                ColorPalette cp = img.Palette;

                // 最大色数とパレットの実際の数のうち小さいほうの数を決める
                int count = PaletteList.Count>MaxColor?MaxColor:PaletteList.Count;
                // Copies the smallest of 128, MaxColor and the bitmap's palette size; a 16-colour
                // bitmap with MaxColor 128 fills swatches 0 to 15 only.
                count = count>cp.Entries.Length? cp.Entries.Length:count;

                for (int i = 0; i < count; i++)
                {
                    // Colours are copied unrounded, unlike ChangeColor.
                    SetPaletteColor(i, cp.Entries[i]);
                }

                parentPlugin.UpdateColorPalette();
                ColorChanged = true;

                //インポート後、save
                parentPlugin.SavePalette(false);
                MessageBox.Show("インポートが完了しました");
            }
            catch
            {
                ErrorMessageBox.Show("インポートが完了しませんでした");
            }
            // The image is disposed whether the import succeeded or not.
            img.Dispose();
        }

        /// <summary>
        /// palファイルからのパレットインポート
        /// </summary>
        private void ImportPaletteFromPal(string filename)
        {
        }

        /// <summary>
        /// RGBの羅列されたバイナリファイルからのパレットインポート
        /// </summary>
        private void ImportPaletteFromBin(string filename)
        {
        }

        /// <summary>
        /// パネル左クリック時、パネル情報を表示
        /// </summary>
        private void panel_Click(object sender, EventArgs e)
        {
            // Senders that are not swatches yield -1 and are ignored.
            int index = GetPanelIndex(sender);
            if (index < 0) return;

            Label lb = PaletteList[index];
            this.label1.Text = "ID: " + index.ToString("X2");
            this.lblRGB.Text = "RGB: " + "(" + lb.BackColor.R.ToString() + " ," + lb.BackColor.G.ToString() + " ," + lb.BackColor.B.ToString() + ")";

            // With numbering turned off, only the ID and RGB text are updated.
            if (this.SwitchNoNumberOnPanel.Checked) return;

            // Rounds down to the row start, e.g. index 37 gives 32; the digits of a different,
            // earlier row are cleared first.
            int start = (index / 16) * 16;
            if (start != CurrentIndex)
            {
                ResetForeColor(CurrentIndex, CurrentIndex + 16);
            }
            CurrentIndex = start;
            int end = start + 16;
            for (int i = start; i < end; i++)
            {
                PaletteList[i].ForeColor = UtilClass.GetReversedColor(PaletteList[i].BackColor);
                // Each swatch in the row shows its column as one hex digit, 0 to F.
                PaletteList[i].Text = (i % 16).ToString("X1");
            }
        }

        private int GetPanelIndex(object panel)
        {
            if (panel is Label)
            {
                return PaletteList.IndexOf((Label)panel);
            }
            return -1;
        }
        /// <summary>
        /// A start below 0 means no row is numbered; otherwise the range's digits are cleared and
        /// hidden again.
        /// </summary>
        private void ResetForeColor(int start, int end)
        {
            if (start < 0) return;

            for (int i = start; i < end; i++)
            {
                PaletteList[i].Text = string.Empty;
                PaletteList[i].ForeColor = PaletteList[i].BackColor;
            }
        }

        /// <summary>
        /// 数字表示切り替え
        /// </summary>
        private void NoNumber_Click(object sender, EventArgs e)
        {
            this.SwitchNoNumberOnPanel.Checked = !this.SwitchNoNumberOnPanel.Checked;
            if (this.SwitchNoNumberOnPanel.Checked)
            {
                // Turning numbering off clears all 128 swatches and forgets the numbered row;
                // turning it back on shows digits at the next click.
                ResetForeColor(0, 128);
                CurrentIndex = -1;
            }
        }

        private void PaletteForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A close by the user is cancelled and the window is hidden instead, so the same form
            // and its panels, with their colours, are reused when it is shown again. Any other
            // close, such as the application exiting, goes ahead.
            if (e.CloseReason != CloseReason.UserClosing)
                return;
            e.Cancel = true;
            parentPlugin.Paletteform.Hide();
        }

        /// <summary>
        /// Any sender other than a Label is ignored.
        /// </summary>
        private void panelbase_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            Label lb;
            if (sender is Label)
            {
                lb = (Label)sender;
            }
            else return;

            ChangeColor(lb);
        }

        private void panelbase_MouseMove(object sender, MouseEventArgs e)
        {
            return;
 
        }

        /// <summary>
        /// Hides the form and lets the plugin act on the hidden palette window.
        /// </summary>
        private void CloseMenu_Click(object sender, EventArgs e)
        {
            this.Visible = false;
            parentPlugin.HidePaletteWindow();
            return;
        }
    }
}
