/*
 * Backs the editor form's row jump in the data grid, the plugin bitmap preview with zoom and
 * panning, the moving of ROM map entries to a new address, back and forward history over tree
 * nodes, and text search across the tree and the grid. The preview runs in a chain: the plugin
 * fills DrawnImage, DrawBitmap enlarges it into MagnifiedImage, and MakeShownImage shifts that by
 * StartPoint before it goes into pictureBox1. The arrow handlers change StartPoint by 10 pixels
 * and set each other's Enabled state, and they read the MagnifiedImage left by the last
 * DrawBitmap. NodeHistory and CurrentHistoryIndex are shared by the history handlers. The search
 * dialog calls back into DoSearch, MoveFocusToNextSearchingResult and ChangeSearchingTarget, and
 * results are ordered by comparing zero-padded position strings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using System.Data;
using System.Drawing;
using PluginBase;

namespace SFCGENEditor
{
    public partial class SFCGENEditorForm : Form, ISFCEditorPluginHost
    {
        //メインフォーム
        private void LineJump_Click(object sender, EventArgs e)
        {
            // The jump works only while the grid is visible and its binding source yields a
            // DataTable; otherwise the click does nothing.
            DataTable Dt = GetDataTableFromDataSource(Bs1);
            if (DataPartGridView.Visible && Dt != null)
            {
                BinaryPosition BP = null;
                // The ROM index view takes its row count from the table itself, while other tables
                // take their element count from the BinaryPosition that ds holds under the table's
                // name.
                if (ShowingROMIndex())
                {
                    BP = new BinaryPosition();
                    BP.ElementCount = Dt.Rows.Count;
                }
                else
                {
                    BP = ds.GetBP(Dt.TableName);
                }
                string jumpval = "";
                // jumpval starts empty, and the rest runs only when the dialog returns OK.
                if (UtilClass.ShowInputDialog("指定行にジャンプ", "ジャンプする行番号を(0-" + (BP.ElementCount - 1).ToString() + ")の範囲で入力してください (16進表記で入力する場合は先頭に" + UtilClass.HexPrefix + "を付加)", ref jumpval, ImeMode.Disable) == DialogResult.OK)
                {
                    try
                    {
                        int offset = 0;
                        // The first character is dropped and the rest is parsed as hexadecimal;
                        // any other text is read as decimal.
                        if (jumpval.StartsWith(UtilClass.HexPrefix))
                        {
                            offset = int.Parse(jumpval.Substring(1), System.Globalization.NumberStyles.AllowHexSpecifier);
                        }
                        else
                        {
                            offset = int.Parse(jumpval);
                        }
                        // Values outside 0 to ElementCount - 1 are ignored with no message, and
                        // parse errors fall through to the empty catch.
                        if (offset >= 0 && offset < BP.ElementCount)
                        {
                            DataPartGridView.FirstDisplayedScrollingRowIndex = offset;
                            // The ROM index view selects column 1 and other tables select column
                            // 0, so that the current cell lands on the column each view uses.
                            if (ShowingROMIndex())
                            {
                                DataPartGridView.Rows[offset].Cells[1].Selected = true;
                                DataPartGridView.CurrentCell = DataPartGridView.Rows[offset].Cells[1];
                            }
                            else
                            {
                                DataPartGridView.Rows[offset].Cells[0].Selected = true;
                                DataPartGridView.CurrentCell = DataPartGridView.Rows[offset].Cells[0];
                            }
                        }
                    }
                    catch
                    {
                        ;
                    }
                }
            }
        }


        /// <summary>
        /// Decodes and shows the plugin bitmap under a wait cursor, swallowing any exception so the
        /// cursor is always restored.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            Cursor defaultcr = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                ShowBitmap();
            }
            catch
            {
            }
            this.Cursor = defaultcr;
            // Forces a collection after the redraw, because each redraw replaces whole bitmaps and
            // leaves the old ones unreferenced.
            GC.Collect();
        }
        /// <summary>
        /// Puts the pan offset back at the origin and turns all four arrow buttons on. It runs
        /// whenever the zoom, the box size or the decoded image changes, because the arrows' limits
        /// depend on those sizes.
        /// </summary>
        private void ResetImageShiftInfo()
        {
            StartPoint.X = 0;
            StartPoint.Y = 0;
            buttonLeft.Enabled = true;
            buttonUP.Enabled = true;
            buttonRight.Enabled = true;
            buttonDown.Enabled = true;
        }

        /// <summary>
        /// Returns true only when the plugin yields a bitmap. In that case the pan is reset and the
        /// image is redrawn. A null result clears the picture box and returns false, and an
        /// exception returns false without touching the box.
        /// </summary>
        private bool ShowBitmap()
        {
            try
            {
                DrawnImage = Plugin.DecodeBitmap();
                if (DrawnImage != null)
                {
                    ResetImageShiftInfo();
                    DrawBitmap();
                    return true;
                }
                else
                {
                    pictureBox1.Image = null;
                    return false;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Does nothing until an image has been decoded. MagnifiedImage is stored in a field
        /// because the arrow handlers read its width and height for their limits.
        /// </summary>
        private void DrawBitmap()
        {
            if (DrawnImage != null)
            {
                // The zoom factor is the combo box index plus one, so index 0 shows 1x and index 2
                // shows 3x.
                MagnifiedImage = UtilClass.MagnifyImage(DrawnImage, comboBox1.SelectedIndex + 1);
                pictureBox1.Image = MakeShownImage(MagnifiedImage);
            }
        }

        /// <summary>
        /// Builds the shown bitmap by shifting bm by StartPoint. A positive offset adds a blank
        /// margin of that size on the left or top. A negative offset starts the copy that many
        /// pixels into the source and makes the result narrower by the same amount.
        /// </summary>
        private Bitmap MakeShownImage(Bitmap bm)
        {
            Point desp = new Point();
            Point csp = new Point();
            int w2 = bm.Width;
            int h2 = bm.Height;
            int cropwidth = bm.Width;
            int cropheight = bm.Height;

            // Example for a width of 40: with X = 10 the result is 50 wide and the image is drawn
            // from column 10; with X = -10 the result is 30 wide and the copy starts at source
            // column 10.
            if (StartPoint.X > 0)
            {
                desp.X = StartPoint.X;
                csp.X = 0;
            }
            else if (StartPoint.X < 0)
            {
                // cropwidth becomes width minus X, which is larger than the source width here; the
                // drawing is still bounded by the result bitmap, whose width is set below.
                cropwidth = cropwidth - StartPoint.X;
                desp.X = 0;
                csp.X = csp.X - StartPoint.X;
            }
            // Both cases share this width: the original width plus the signed offset.
            int newwidth = w2 + StartPoint.X;

            if (StartPoint.Y > 0)
            {
                desp.Y = StartPoint.Y;
                csp.Y = 0;
            }
            else if (StartPoint.Y < 0)
            {
                cropheight = cropheight - StartPoint.Y;
                desp.Y = 0;
                csp.Y = csp.Y - StartPoint.Y;
            }
            // The height follows the same rule as the width, using StartPoint.Y.
            int newheight = h2 + StartPoint.Y;

            Bitmap result = new Bitmap(newwidth, newheight);

            Graphics g = Graphics.FromImage(result);
            try
            {
                Rectangle drect = new Rectangle(desp.X, desp.Y, cropwidth, cropheight);
                // Copies the cropwidth by cropheight region that starts at csp in the source into
                // the rectangle at desp, in pixel units.
                g.DrawImage(bm, drect, csp.X, csp.Y, cropwidth, cropheight, GraphicsUnit.Pixel);
            }
            finally
            {
                if (g != null)
                    g.Dispose();
            }
            return result;
        }

        /// <summary>
        /// A new zoom changes MagnifiedImage's size, so the pan is reset before redrawing.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            ResetImageShiftInfo();

            DrawBitmap();
        }

        /// <summary>
        /// The plugin turns the current decoded image into a new one for the chosen option. The
        /// result replaces DrawnImage, so later zoom changes and pans use the converted image.
        /// </summary>
        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (DrawnImage == null)
                return;
            // This also runs on every call when an image exists; the early return above skips the
            // plugin while nothing has been decoded.
            DrawnImage = Plugin.SelectionChanged_OptionComboBox(DrawnImage);
            DrawBitmap();
        }

        /// <summary>
        /// Moves the image 10 pixels to the left. The right button is turned back on once the start
        /// lies more than one step left of the box's right edge.
        /// </summary>
        private void buttonLeft_Click(object sender, EventArgs e)
        {
            StartPoint.X -= 10;

            // The test looks one step ahead (-10), so the button turns off before the image can
            // vanish. Example: width 40 and StartPoint.X at -30 after the step gives -40 + 40 = 0,
            // so it turns off while 10 columns are still shown.
            if (StartPoint.X - 10 + MagnifiedImage.Width <= 0)
            {
                buttonLeft.Enabled = false;
            }
            // Example with a box 200 wide: at X = 150, 160 - 200 is negative, so the right button
            // is turned on again.
            if (StartPoint.X + 10 - pictureBox1.Width < 0)
            {
                buttonRight.Enabled = true;
            }
            DrawBitmap();
        }

        /// <summary>
        /// Moves the image 10 pixels to the right. Like the left button, it checks one step ahead.
        /// </summary>
        private void buttonRight_Click(object sender, EventArgs e)
        {
            StartPoint.X += 10;

            // The left button comes back as soon as the image would still show after another step
            // left.
            if (StartPoint.X - 10 + MagnifiedImage.Width > 0)
            {
                buttonLeft.Enabled = true;
            }
            // With a box 200 wide, reaching X = 200 gives 210 - 200 > 0, so the button turns off
            // before the image start leaves the box.
            if (StartPoint.X + 10 - pictureBox1.Width > 0)
            {
                buttonRight.Enabled = false;
            }
            DrawBitmap();
        }

        /// <summary>
        /// Vertical counterpart of the left button: it uses MagnifiedImage.Height and
        /// pictureBox1.Height with the same one-step-ahead test.
        /// </summary>
        private void buttonUP_Click(object sender, EventArgs e)
        {
            StartPoint.Y -= 10;

            // Example: height 40 and Y at -30 after the step gives -40 + 40 = 0, so the button
            // turns off while 10 rows are still shown.
            if (StartPoint.Y - 10 + MagnifiedImage.Height <= 0)
            {
                buttonUP.Enabled = false;
            }
            if (StartPoint.Y + 10 - pictureBox1.Height < 0)
            {
                buttonDown.Enabled = true;
            }
            DrawBitmap();
        }

        /// <summary>
        /// Vertical counterpart of the right button.
        /// </summary>
        private void buttonDown_Click(object sender, EventArgs e)
        {
            StartPoint.Y += 10;

            if (StartPoint.Y - 10 + MagnifiedImage.Height > 0)
            {
                buttonUP.Enabled = true;
            }
            if (StartPoint.Y + 10 - pictureBox1.Height > 0)
            {
                buttonDown.Enabled = false;
            }
            DrawBitmap();
        }

        /// <summary>
        /// The right and down limits depend on the box size, so resizing resets the pan and
        /// redraws.
        /// </summary>
        private void pictureBox1_SizeChanged(object sender, EventArgs e)
        {
            ResetImageShiftInfo();

            DrawBitmap();
        }

        /// <summary>
        /// イメージを画面に描画します。
        /// </summary>
        /// <param name="Image">描画するImage構造体オブジェクトを指定</param>
        public void RedrawImage(Bitmap Image)
        {
            // Unlike ShowBitmap, this keeps the current pan offset and the arrow button states.
            DrawnImage = Image;
            DrawBitmap();
        }

        /// <summary>
        /// Steps the element number in textBox1 down by one and redisplays. The new value is
        /// written back in hex after HexPrefix if the old text started with it, otherwise in
        /// decimal.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            try
            {
                // Example: "5" becomes 4 and is written back as "4"; "0" gives -1, which fails the
                // range check, so nothing changes.
                int tval = UtilClass.ParseInt(textBox1.Text) - 1;
                if (tval >= 0 && tval < ElementNum)
                {
                    if (textBox1.Text.StartsWith(UtilClass.HexPrefix))
                    {
                        textBox1.Text = UtilClass.HexPrefix + tval.ToString("X");
                    }
                    else
                    {
                        textBox1.Text = tval.ToString();
                    }
                    // The text box is updated before button1_Click so that the plugin's decode
                    // reads the new element number.
                    button1_Click(sender, e);
                }
            }
            catch
            {
            }
            GC.Collect();
        }

        /// <summary>
        /// Mirror of button2_Click, stepping up by one. It stops once the next value would reach
        /// ElementNum.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            try
            {
                int tval = UtilClass.ParseInt(textBox1.Text) + 1 ;
                if (tval >= 0 && tval < ElementNum)
                {
                    if (textBox1.Text.StartsWith(UtilClass.HexPrefix))
                    {
                        textBox1.Text = UtilClass.HexPrefix + tval.ToString("X");
                    }
                    else
                    {
                        textBox1.Text = tval.ToString();
                    }

                    button1_Click(sender, e);
                }
            }
            catch
            {
            }
            GC.Collect();
        }

        /// <summary>
        /// Rebinds NodeHistory to the tree's current nodes after the tree has been rebuilt. Each
        /// entry is swapped for the first node found anywhere in the tree with the same Name, and
        /// entries with no match are dropped.
        /// </summary>
        private void UpdateNodeHitory()
        {
            // The loop runs backwards so that RemoveAt never shifts an entry the loop has not
            // visited yet.
            for (int i = NodeHistory.Count - 1; i >= 0; i--)
            {
                TreeNode tn = NodeHistory[i];
                TreeNode[] UpdatedNode = ROMTreeView.Nodes.Find(tn.Name, true);
                if (UpdatedNode.Length != 0)
                {
                    NodeHistory.RemoveAt(i);
                    // The replacement goes back into the same slot, so the history keeps its
                    // order.
                    NodeHistory.Insert(i, UpdatedNode[0]);
                }
                else
                {
                    NodeHistory.RemoveAt(i);
                }
            }
            // After rebinding, the current position is always the newest entry, or -1 if nothing
            // is left.
            CurrentHistoryIndex = NodeHistory.Count - 1;
        }


        /// <summary>
        /// Moves the selected ROM map entry to a start address entered in hex. This works only in
        /// the ROM index view, and not for the Uncategorized or ConstInSR types.
        /// </summary>
        private void ChangePos_Click(object sender, EventArgs e)
        {
            // ROM再配置するテキストボックス表示
            if (!ShowingROMIndex())
                return;
            // With no selection the index stays -1 and nothing is moved.
            int SelectedIndex = -1;
            if (DataPartGridView.SelectedRows.Count > 0)
                SelectedIndex = DataPartGridView.SelectedRows[0].Index;
            else if (DataPartGridView.SelectedCells.Count > 0)
                SelectedIndex = DataPartGridView.SelectedCells[0].RowIndex;
            if (SelectedIndex == -1)
                return;

            // The as cast gives null for any other cell value; null matches neither excluded type,
            // so such rows go on.
            ROMIndexType rit = DataPartGridView.Rows[SelectedIndex].Cells["Type"].Value as ROMIndexType;
            if (!(rit is ROMIndexType_Uncategorized) && !(rit is ROMIndexType_ConstInSR))
            {
                try
                {
                    // Length comes from the grid cell's text. Any parse failure is caught below
                    // and shown with its stack trace.
                    int reallength = int.Parse(DataPartGridView.Rows[SelectedIndex].Cells["Length"].Value.ToString());

                    string name = DataPartGridView.Rows[SelectedIndex].Cells[ROMIndexDictionary.name].Value.ToString();
                    string inputaddr = "";
                    if (UtilClass.ShowInputDialog("ROM内移動", name + "の移動先のスタートアドレスを (0-" + (SFCGENEditorGlobal.ROMAR.Count - 1).ToString("X6") + ")の範囲で入力してください (16進表記)", ref inputaddr, ImeMode.Disable) == DialogResult.OK)
                    {
                        int inputaddrint = UtilClass.ParseHex(inputaddr);
                        int newaddr = inputaddrint;
                        int newlength = reallength;
                        int osc_sp = int.Parse(DataPartGridView.Rows[SelectedIndex].Cells[ROMIndexDictionary.startpos].Value.ToString());
                        int osc_ep = int.Parse(DataPartGridView.Rows[SelectedIndex].Cells[ROMIndexDictionary.endpos].Value.ToString());
                        // The entry's own old area will be freed by the move, so only the part of
                        // the target range outside it must be empty. Example: old 0x100-0x1FF,
                        // length 0x100, target 0x80: the target runs past 0x100, so only 0x80-0xFF
                        // is checked.
                        if (inputaddrint < osc_sp && (inputaddrint + reallength) > osc_sp)
                        {
                            newlength = osc_sp - inputaddrint;
                        }

                        // Example: old 0x100-0x1FF, target 0x180: 0x180 + 0x100 - 0x1FF - 1 =
                        // 0x80, so only 0x200-0x27F is checked.
                        if (inputaddrint < osc_ep && (inputaddrint + reallength) > osc_ep)
                        {
                            newlength = inputaddrint + reallength - osc_ep - 1;
                            newaddr = osc_ep + 1;
                        }
                        // The adjusted range is used for this check only; the move itself below
                        // uses the original start and the entered address.
                        if (ds.CheckEmptyArea(newaddr, newlength))
                        {
                            //元の領域がEmpty化
                            //移動先に配置
                            BinaryPosition bpos = ds.GetBP(osc_sp);
                            int jumpdest = int.Parse(DataPartGridView.Rows[SelectedIndex].Cells[ROMIndexDictionary.startpos].Value.ToString());
                            // bpos is taken before the move, so its Type reflects the entry as it
                            // was at its old start.
                            ds.MovePosition(jumpdest, inputaddrint);
                            if (bpos.Type is ROMIndexType_SR)
                            {
                                // SR entries have a tree node whose name encodes the address. The
                                // node is renamed and reinserted only when exactly one node
                                // matches.
                                TreeNode[] UpdatedNode = ROMTreeView.Nodes.Find(name, true);
                                if (UpdatedNode.Length == 1)
                                {
                                    //撤去
                                    UpdatedNode[0].Remove();
                                    // The node is detached first so it can be reinserted under
                                    // RealProgramNodeTop at its new sorted place.
                                    UpdatedNode[0].Name = UtilClass.ReplaceSRDescription(inputaddrint, UpdatedNode[0].Name);
                                    UpdatedNode[0].Text = UtilClass.ReplaceSRDescription(inputaddrint, UpdatedNode[0].Text);
                                    // In sorted mode the node goes right after the node of the
                                    // last SR found before the new address, or first if there is
                                    // none. In unsorted mode it is appended at the end.
                                    if (RomMapXMLInfo.ProgramPartSort)
                                    {
                                        ROMIndexElem rie = ds.GetROMMapRowLastSR(inputaddrint - 1);
                                        if (rie != null)
                                        {
                                            TreeNode[] HoleSRNodes = ROMTreeView.Nodes.Find(rie.name, true);
                                            RealProgramNodeTop.Nodes.Insert(HoleSRNodes[0].Index + 1, UpdatedNode[0]);
                                        }
                                        else
                                        {
                                            RealProgramNodeTop.Nodes.Insert(0, UpdatedNode[0]);
                                        }
                                    }
                                    else
                                    {
                                        RealProgramNodeTop.Nodes.Add(UpdatedNode[0]);
                                    }

                                }
                            }
                            if (ShowingROMIndex())
                            {
                                //再配置通知
                                int current_top_index = DataPartGridView.FirstDisplayedScrollingRowIndex;
                                // The visible window is recorded before the grid is rebound, so
                                // the view can stay put if the moved row is still on screen.
                                int current_top_count = DataPartGridView.DisplayedRowCount(false);
                                RefreshROMIndex();
                                int new_index = DoBinarySearchInROMMAPIndexByAddress(inputaddrint);
                                // The grid scrolls only when the moved row lies outside the old
                                // visible window; otherwise the old top row is restored after the
                                // rebind.
                                if (new_index < current_top_index || new_index > (current_top_index + current_top_count))
                                {
                                    DataPartGridView.FirstDisplayedScrollingRowIndex = new_index;
                                }
                                else
                                    DataPartGridView.FirstDisplayedScrollingRowIndex = current_top_index;

                                DataPartGridView.Rows[new_index].Cells[1].Selected = true;
                                DataPartGridView.CurrentCell = DataPartGridView.Rows[new_index].Cells[1];
                            }
                            // Both flags are set because the move changes the ROM bytes and the
                            // map records alike.
                            ROMDirty = true;
                            ROMMAPDirty = true;
                        }
                        else
                        {
                            ErrorMessageBox.Show("空き領域がありません");
                        }
                    }
                }
                catch (Exception exp)
                {
                    ExceptionInfoMessageBox.Show(exp.Message, exp.StackTrace);
                }
            }
        }

        /// <summary>
        /// Rebinds the grid to fresh ROM map records and sorts ascending by the third column.
        /// </summary>
        private void RefreshROMIndex()
        {
            Bs1.DataSource = ds.GetRomMapRecords();
            DataPartGridView.DataSource = Bs1;
            DataPartGridView.Sort(DataPartGridView.Columns[2], ListSortDirection.Ascending);
        }

        /// <summary>
        /// Cells whose column format contains "X" take typed input through UtilClass.ParseHex. If
        /// that throws, ParsingApplied stays false and the grid's own parsing handles the value.
        /// </summary>
        private void dataGridView1_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            if (DataPartGridView.Columns[e.ColumnIndex].DefaultCellStyle.Format.Contains("X"))
            {
                try
                {
                    string tval = e.Value.ToString();
                    e.Value = UtilClass.ParseHex(tval);
                    e.ParsingApplied = true;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Removes all plugin option entries from comboBox2.
        /// </summary>
        private void RemoveSelectionFromComboBox()
        {
            comboBox2.Items.Clear();
        }

        /// <summary>
        /// A double click follows a reference to its tree node. In the ROM index view that is the
        /// row's own entry; in the program list it is the target of the instruction at that row's
        /// address.
        /// </summary>
        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            DataTable dt = GetDataTableFromDataSource(Bs1);
            if (ShowingROMIndex())
            {
                string tval = "";

                // Header clicks have RowIndex -1, and rows whose column 5 is DBNull have no name,
                // so tval stays empty.
                if (e.RowIndex > -1 && DataPartGridView.Rows[e.RowIndex].Cells[5].Value != DBNull.Value)
                {
                    tval =
                        (string)DataPartGridView.Rows[e.RowIndex].Cells[ROMIndexDictionary.name].Value;
                }
                TreeNode[] nodes = ROMTreeView.Nodes.Find(tval, true);
                if (nodes.Length != 0)
                {
                    ROMTreeView.SelectedNode = nodes[0];
                }
            }
            else if (ShowingProgramList())
            {
                ProgramList plist = Bs1.DataSource as ProgramList;
                // Double clicks on the command name column are ignored, leaving that column free
                // for other use.
                if (e.RowIndex > -1 && e.ColumnIndex != ((int)PROGRAMLIST.commandname))
                {
                    int address = plist[e.RowIndex].Addr;
                    // The first byte at the row's address picks the branch: IsNormalJSRJMP, then
                    // 0xfc or 0x7c, and any other byte does nothing.
                    byte codeval = SFCGENEditorGlobal.ROMAR.Get1Byte(address);
                    if (SFCDisasm.IsNormalJSRJMP(codeval))
                    {
                        //ジャンプ、またはコールの場合
                        int destination = SFCDisasm.GetDestinationAddress(address);
                        // For 0x22 and 0x20 the destination must be the start of a ROM map entry.
                        // The tree node is then found by that entry's description.
                        if (codeval == 0x22 || codeval == 0x20)
                        {
                            if (ds.GetBP(destination) == null)
                            {
                                return;
                            }
                            string tval = ds.GetDescriptionOfRommap(destination);
                            TreeNode[] nodes = ROMTreeView.Nodes.Find(tval, true);
                            if (nodes.Length != 0)
                            {
                                ROMTreeView.SelectedNode = nodes[0];
                            }
                        }
                        else
                        {
                            // Other jump forms need only land inside a non-empty ROM map entry and
                            // are passed to JumpAddressOfTreeView.
                            if (ds.GetOverlapRecROMIndexWithoutEmpty(destination, destination).Count == 0)
                            {
                                return;
                            }
                            JumpAddressOfTreeView(destination);
                            return;
                        }
                    }
                    else if (codeval == 0xfc || codeval == 0x7c)
                    {
                        // SRまたはアドレスリストの場合
                        int datatableaddr = SFCDisasm.GetDestinationAddress(address);
                        // The operand points to a table that must start a known BinaryPosition.
                        // Its ElementCount limits the index the user can enter.
                        BinaryPosition bpos = ds.GetBP(datatableaddr);
                        if (bpos == null)
                        {
                            return;
                        }
                        string mes = "ジャンプするSR番号を(0-" + (bpos.ElementCount - 1).ToString() + ")の範囲で入力してください (16進表記で入力する場合は先頭に" + UtilClass.HexPrefix + "を付加)";
                        // Only the prompt text differs for 0x7c; both opcodes share the lookup
                        // below.
                        if (codeval == 0x7c)
                        {
                            mes = "ジャンプするアドレスリスト番号を(0-" + (bpos.ElementCount - 1).ToString() + ")の範囲で入力してください (16進表記で入力する場合は先頭に" + UtilClass.HexPrefix + "を付加)";
                        }

                        string jumpval = "";
                        if (UtilClass.ShowInputDialog("指定SRにジャンプ", mes, ref jumpval, ImeMode.Disable) == DialogResult.OK)
                        {
                            try
                            {
                                int offset = UtilClass.ParseInt(jumpval);
                                if (offset >= 0 && offset < bpos.ElementCount)
                                {
                                    // The chosen table entry is resolved to a real address, with
                                    // the instruction's own address also passed in. A result of -1
                                    // ends the jump with no message.
                                    int realaddr = ds.GetSRAddressInTable(ds.GetDataTableFromStartAddr(datatableaddr), offset, address);
                                    if (realaddr == -1)
                                        return;
                                    string tval = ds.GetDescriptionOfRommap(realaddr);
                                    TreeNode[] nodes = ROMTreeView.Nodes.Find(tval, true);
                                    if (nodes.Length != 0)
                                    {
                                        ROMTreeView.SelectedNode = nodes[0];
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Moves the program nodes buffered in tmpProgramNodeList under RealProgramNodeTop, sorted
        /// by text when ProgramPartSort is set. In LiteMode nothing happens and the buffer is kept.
        /// </summary>
        private void SetProgramTreeNode()
        {
            if (LiteMode)
                return;

            if (RomMapXMLInfo.ProgramPartSort)
                tmpProgramNodeList.Sort(delegate(TreeNode a, TreeNode b)
                {
                    return a.Text.CompareTo(b.Text);
                }
                );

            RealProgramNodeTop.Nodes.AddRange(tmpProgramNodeList.ToArray());
            // The buffer is emptied so that a later call cannot add the same nodes twice.
            tmpProgramNodeList.Clear();
        }


       /// <summary>
       /// ROMマップにジャンプ。ボタンクリック時に行う動作
       /// </summary>
       /// <param name="sender"></param>
       /// <param name="e"></param>
        private void JumpToRommap_Click(object sender, EventArgs e)
        {
            // The search is top level only, and [0] takes the first root node named
            // ROMDataSet.ROMIndex.
            TreeNode romtn = ROMTreeView.Nodes.Find(ROMDataSet.ROMIndex, false)[0];
            if (romtn == null)
                return;
            // Clicking while the ROM index node is already selected does nothing.
            if (ROMTreeView.SelectedNode != null && romtn.Name == ROMTreeView.SelectedNode.Name)
                return;
            TreeViewEventArgs tree = new TreeViewEventArgs(romtn);
            // The after-select handler is called directly with the node before the tree selection
            // is set.
            ROMTreeView_AfterSelect(sender, tree);
            ROMTreeView.SelectedNode = romtn;
        }

        /// <summary>
        /// 戻るボタンクリック時に実行するメソッド
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MovePrev_Click(object sender, EventArgs e)
        {
            // Null entries are removed first so that CurrentHistoryIndex points into the cleaned
            // list before it is moved.
            RemoveNullElementFromNodeHistory();
            // At the oldest entry, or with an empty history, the click does nothing.
            if (CurrentHistoryIndex - 1 >= 0)
            {
                CurrentHistoryIndex--;
                TreeNode tn = NodeHistory[CurrentHistoryIndex];
                MoveToNode(tn);
                dataGridView1_SelectionChanged(sender, e);
            }
        }

        private void MoveNext_Click(object sender, EventArgs e)
        {
            RemoveNullElementFromNodeHistory();
            // At the newest entry the click does nothing.
            if (CurrentHistoryIndex + 1 <= NodeHistory.Count - 1)
            {
                CurrentHistoryIndex++;
                TreeNode tn = NodeHistory[CurrentHistoryIndex];
                MoveToNode(tn);
                dataGridView1_SelectionChanged(sender, e);
            }
        }

        // xmlの途中でツリービューのタイトルを変更した場合、
        // 変更前のツリービューを履歴ビューが保持しているため、
        // 移動先のツリービューが選択できない。
        // そのようなケースでNULLとなった要素を履歴ビューから削除する
        private void RemoveNullElementFromNodeHistory()
        {
            for (int i = NodeHistory.Count - 1; i >= 0; i--)
            {
                if (NodeHistory[i] == null)
                {
                    NodeHistory.RemoveAt(i);
                    // Removing an entry at or before the current position moves the index back by
                    // one, so it stays on the same node. Example: [A, null, B] with index 2
                    // becomes [A, B] with index 1, still B.
                    if (i <= CurrentHistoryIndex)
                        CurrentHistoryIndex--;
                }
            }

            // An empty history always ends with the index at -1, whatever the decrements did.
            if (NodeHistory.Count == 0)
                CurrentHistoryIndex = -1;
        }

        #region ジャンプメニューのイベント

        /// <summary>
        /// The sender's string form is used as the name of the tree node to select.
        /// </summary>
        private void JumpToCustomizedMenu_Click(object sender, EventArgs e)
        {
            ChangeSelectedTreeNode(sender.ToString());
        }

        /// <summary>
        /// Maps '0'-'9' to Keys.D0-D9 and uppercase 'A'-'Z' to the letter keys.
        /// </summary>
        private Keys GetKeyValue(char c)
        {
            if (c == '0')
                return Keys.D0;
            else if (c == '1')
                return Keys.D1;
            else if (c == '2')
                return Keys.D2;
            else if (c == '3')
                return Keys.D3;
            else if (c == '4')
                return Keys.D4;
            else if (c == '5')
                return Keys.D5;
            else if (c == '6')
                return Keys.D6;
            else if (c == '7')
                return Keys.D7;
            else if (c == '8')
                return Keys.D8;
            else if (c == '9')
                return Keys.D9;
            else if (c == 'A')
                return Keys.A;
            else if (c == 'B')
                return Keys.B;
            else if (c == 'C')
                return Keys.C;
            else if (c == 'D')
                return Keys.D;
            else if (c == 'E')
                return Keys.E;
            else if (c == 'F')
                return Keys.F;
            else if (c == 'G')
                return Keys.G;
            else if (c == 'H')
                return Keys.H;
            else if (c == 'I')
                return Keys.I;
            else if (c == 'J')
                return Keys.J;
            else if (c == 'K')
                return Keys.K;
            else if (c == 'L')
                return Keys.L;
            else if (c == 'M')
                return Keys.M;
            else if (c == 'N')
                return Keys.N;
            else if (c == 'O')
                return Keys.O;
            else if (c == 'P')
                return Keys.P;
            else if (c == 'Q')
                return Keys.Q;
            else if (c == 'R')
                return Keys.R;
            else if (c == 'S')
                return Keys.S;
            else if (c == 'T')
                return Keys.T;
            else if (c == 'U')
                return Keys.U;
            else if (c == 'V')
                return Keys.V;
            else if (c == 'W')
                return Keys.W;
            else if (c == 'X')
                return Keys.X;
            else if (c == 'Y')
                return Keys.Y;
            else if (c == 'Z')
                return Keys.Z;

            // Any other character, lowercase letters included, gives Keys.None.
            return Keys.None;
        }

        #endregion

        /// <summary>
        /// Opens the version dialog modally, with this form as owner.
        /// </summary>
        private void VersionInfo_Click(object sender, EventArgs e)
        {
            VersionInfoForm vif = new VersionInfoForm(this);
            vif.ShowDialog(this);
        }

        /// <summary>
        /// Opens the search dialog and passes it three callbacks into this form, so the dialog
        /// drives the search and moves between hits here.
        /// </summary>
        private void Search_Click(object sender, EventArgs e)
        {
            SearchForm sf = new SearchForm();
            SearchingAction sa = new SearchingAction(DoSearch);
            MoveFocusToNextSearchingResult mfnsr = new MoveFocusToNextSearchingResult(this.MoveFocusToNextSearchingResult);
            ChangeSearchingTarget cst = new ChangeSearchingTarget(this.ChangeSearchingTarget);
            sf.sa = sa;
            sf.mfnsr = mfnsr;
            sf.cst = cst;
            sf.InitComboBox(DataPartGridView.Enabled);
            // The default target is the data grid only when it holds focus inside the right-hand
            // split. All other cases default to the tree pane.
            if (GetActiveControl() == DataPartGridView)
            {
                sf.SetDefaultSearchingTarget(SearchingTarget.DataView);
            }
            else
            {
                sf.SetDefaultSearchingTarget(SearchingTarget.TreeViewPane);
            }
            // The dialog is handed the form's own history list, which AddSearchingHistory keeps up
            // to date.
            sf.SetSearchingHistory(SearchingHistory);
            sf.ShowDialog(this);
            // This runs after the modal dialog closes and clears the emphasis the search put on
            // the panes.
            RefreshControlsAndResetEmphFlags();
        }

        
        /// <summary>
        /// Selects the first node anywhere in the tree whose Name equals str. If none matches, the
        /// selection stays as it is.
        /// </summary>
        public void ChangeSelectedTreeNode(string str)
        {
            TreeNode[] nodes = ROMTreeView.Nodes.Find(str, true);
            if (nodes.Length != 0)
            {
                ROMTreeView.SelectedNode = nodes[0];
            }
        }


        /// <summary>
        /// Returns the control with focus inside splitContainer2, or the tree view whenever focus
        /// lies anywhere else.
        /// </summary>
        Control GetActiveControl()
        {
            if (splitContainer1.ActiveControl == splitContainer2)
            {
                return splitContainer2.ActiveControl;
            }
            else
            {
                return ROMTreeView;
            }
        }

        /// <summary>
        /// Highlights the pane for the chosen target. Other targets change nothing.
        /// </summary>
        void ChangeSearchingTarget(SearchingTarget st)
        {
            switch (st)
            {
                case SearchingTarget.TreeViewPane:
                    EmphasizeTreeViewPane();
                    break;
                case SearchingTarget.DataView:
                    EmphasizeDataViewPane();
                    break;
            }
        }
        /// <summary>
        /// 検索実行
        /// </summary>
        /// <param name="text"></param>
        /// <param name="st"></param>
        /// <param name="UpDown"></param>
        /// <param name="CompleteMatch"></param>
        /// <param name="CurrentIndex"></param>
        /// <returns></returns>
        Array DoSearch(string text, SearchingTarget st, bool UpDown, bool CompleteMatch, ref int CurrentIndex)
        {
            // Emphasis from an earlier search is cleared before any branch runs, including the
            // unsupported one.
            RefreshControlsAndResetEmphFlags();

            switch (st)
            {
                case SearchingTarget.TreeViewPane:
                    TreeNode[] results = null;
                    List<TreeNode> resultlist = new List<TreeNode>();
                    // Walks every root and all its descendants depth first, collecting matches in
                    // tree order.
                    for (int i = 0; i < ROMTreeView.Nodes.Count; i++)
                    {
                        SearchTreeNodeByString(ROMTreeView.Nodes[i], ref resultlist, text, CompleteMatch);
                    }
                    results = resultlist.ToArray();
                    if (results.Length != 0)
                    {
                        // CurrentIndex is set to the position of the chosen hit in the returned
                        // array, so the dialog can step through the same array.
                        CurrentIndex = SearchNearestHitTreeNode(results,ROMTreeView.SelectedNode, UpDown);
                        ChangeSelectedTreeNode(results[CurrentIndex].Name);
                        AddSearchingHistory(text);
                        return results;
                    }
                    else
                    {
                        return null;
                    }
                case SearchingTarget.DataView:
                    List<DataGridViewCell> DGCResultList = new List<DataGridViewCell>();
                    for (int i = 0; i < DataPartGridView.Rows.Count; i++)
                    {
                        for (int j = 0; j < DataPartGridView.Columns.Count; j++)
                        {
                            // In the ROM index view only the column named "name", in any case, is
                            // searched.
                            if (ShowingROMIndex() && DataPartGridView.Columns[j].Name.ToLower() != "name")
                                continue;
                            if (DataPartGridView.Columns[j].Visible == false)
                                 continue;
                            // Both modes compare the shown FormattedValue after ToUpper, so "abc"
                            // finds "ABC". A complete match needs the whole text to be equal.
                            if (CompleteMatch)
                            {
                                if (DataPartGridView.Rows[i].Cells[j].FormattedValue.ToString().ToUpper() == text.ToUpper())
                                {
                                    DGCResultList.Add(DataPartGridView.Rows[i].Cells[j]);
                                }
                            }
                            else
                            {
                                if (DataPartGridView.Rows[i].Cells[j].FormattedValue.ToString().ToUpper().Contains(text.ToUpper()))
                                {
                                    DGCResultList.Add(DataPartGridView.Rows[i].Cells[j]);
                                }
                            }
                        }
                    }
                    // A search with no hits returns null and leaves CurrentIndex and the history
                    // unchanged.
                    if (DGCResultList.Count > 0)
                    {
                        DataGridViewCell[] result = DGCResultList.ToArray();
                        CurrentIndex = SearchNearestHitCell(result, DataPartGridView.CurrentCell, UpDown);
                        DataPartGridView.CurrentCell = DGCResultList[CurrentIndex];
                        AddSearchingHistory(text);
                        return result;
                    }
                    else
                    {
                        return null;
                    }

                default:
                    ErrorMessageBox.Show("現バージョンでは追加情報ペインの検索は対応していません");
                    // CurrentIndex is set to -100 for a target this method does not search, and
                    // null is returned.
                    CurrentIndex = -100;
                    return null;
            }
        }


        /// <summary>
        /// Adds tn and every matching descendant to tnlist, matching on Name. The walk goes into
        /// all children whether or not tn itself matched.
        /// </summary>
        void SearchTreeNodeByString(TreeNode tn, ref List<TreeNode> tnlist, string text, bool CompleteMatch)
        {
            if (CompleteMatch)
            {
                //Programndの場合は、0000 xxxのように表示されているのをスペースで
                //分割して、完全一致させる
                if (tn.Parent != null && tn.Parent.Name == RealProgramNodeTop.Name)
                {
                    // Program nodes are named like "0000 xxx", so a complete match compares only
                    // the second word. Example: "0000 Foo" matches "foo", and a name with no space
                    // never matches.
                    string[] words = tn.Name.Split(new char[] { ' ' });
                    if (words.Length > 1)
                    {
                        if (words[1].Trim().ToUpper() == text.ToUpper())
                        {
                            tnlist.Add(tn);
                        }
                    }
                }
                else if (tn.Name.ToUpper() == text.ToUpper())
                {
                    tnlist.Add(tn);
                }
            }
            else if (tn.Name.ToUpper().Contains(text.ToUpper()))
            {
                tnlist.Add(tn);
            }
            foreach (var item in tn.Nodes)
            {
                SearchTreeNodeByString((TreeNode)item, ref tnlist, text, CompleteMatch);
            }
        }

        /// <summary>
        /// Finds the hit next to the current node in tree order. Each hit's index path is added to
        /// a sorted list along with the current node's path, and the entry beside the current path
        /// is taken. UpDown picks the following entry and false the preceding one.
        /// </summary>
        int SearchNearestHitTreeNode(TreeNode[] tns, TreeNode CurrentNode, bool UpDown)
        {
            List<string> res = new List<string>();
            Dictionary<String, int> di = new Dictionary<string, int>();
            // di maps each path back to its position in tns, so the chosen path can be turned into
            // the index returned to DoSearch.
            for(int i = 0; i < tns.Length; i++)
            {
                string path = string.Empty;
                path = GetTreeNodePathByIndex(tns[i], path);
                di.Add(path, i);
                res.Add(path);
            }
            string MyPath = string.Empty;
            MyPath = GetTreeNodePathByIndex(CurrentNode, MyPath);

                // Adding the current path lets its place in sorted order mark where the nearest
                // hits lie.
                res.Add(MyPath);


            // Plain string comparison gives tree order because GetTreeNodePathByIndex zero-pads
            // indexes among siblings.
            res.Sort(delegate(String a, String b)
                {
                    return a.CompareTo(b);
                });
            int myIndex = res.IndexOf(MyPath);
            // The list holds tns.Length + 1 entries. When the current path sorts last, moving
            // forward takes the entry just before it instead.
            if (UpDown)
            {
                if (myIndex + 1 > tns.Length)
                    myIndex = tns.Length - 1;
                else
                    myIndex = myIndex + 1;
            }
            else
            {
                // When the current path sorts first, moving backward takes entry 1, the one just
                // after it.
                if (myIndex - 1 < 0)
                    myIndex = 1;
                else
                    myIndex = myIndex - 1;
            }
            return di[res[myIndex]];

        }
        /// <summary>
        /// Builds a dash-separated path of sibling indexes from the root down. Example: node 3
        /// under root 0 gives "3-", then "0-3-", and the trailing dash is cut to "0-3".
        /// </summary>
        string GetTreeNodePathByIndex(TreeNode tn, string path)
        {
            int tnmax = 0;
            if (tn.Parent != null)
                tnmax = tn.Parent.Nodes.Count - 1;
            string format = string.Empty;
            // When the largest sibling index has two or more digits, indexes are padded to that
            // width. Example: 12 siblings make the largest index 11, so "D2" writes 3 as "03" and
            // it sorts before "10".
            if (tnmax > 9)
            {
                format = "D" + tnmax.ToString().Length.ToString();
            }
            path = tn.Index.ToString(format) + '-' + path;
            // Root nodes have no parent, so tnmax stays 0 and their index is not padded.
            if (tn.Parent == null)
                return path.Substring(0, path.Length - 1);
            else
                return GetTreeNodePathByIndex(tn.Parent, path);

        }

        /// <summary>
        /// Works like SearchNearestHitTreeNode for grid cells, except that stepping past either end
        /// wraps around. Example: hits "03-1" and "07-1" with current "05-1": forward gives "07-1"
        /// and backward gives "03-1".
        /// </summary>
        int SearchNearestHitCell(DataGridViewCell[] cells, DataGridViewCell CurrentCell, bool UpDown)
        {
            List<string> res = new List<string>();
            Dictionary<String, int> di = new Dictionary<string, int>();
            for(int i = 0; i < cells.Length; i++)
            {
                string path = GetCellPositionByIndex(cells[i]);
                di.Add(path, i);
                res.Add(path);
            }
            // The current cell's position is added so its place in sorted order marks the
            // neighbours.
            string MyPath = GetCellPositionByIndex(CurrentCell);
            res.Add(MyPath);

            res.Sort(delegate(String a, String b)
            {
                return a.CompareTo(b);
            });
            int myIndex = res.IndexOf(MyPath);
            // At the end of the sorted list the search wraps to index 0, and at the start it wraps
            // to the last index.
            if (UpDown)
            {
                if (myIndex == res.Count - 1)
                    myIndex = 0;
                else
                    myIndex = myIndex + 1;
            }
            else
            {
                if (myIndex == 0)
                    myIndex = res.Count - 1;
                else
                    myIndex = myIndex - 1;
            }
            return di[res[myIndex]];
        }

        /// <summary>
        /// Encodes a cell as "row-column", each part zero-padded to the digit count of the largest
        /// index in the grid, so that string order follows row first, then column.
        /// </summary>
        string GetCellPositionByIndex(DataGridViewCell cell)
        {
            string rowformat = string.Empty;
            string colformat = string.Empty;
            if (DataPartGridView.Rows.Count - 1 > 9)
            {
                rowformat = "D" + (DataPartGridView.Rows.Count - 1).ToString().Length.ToString();
            }
            if (DataPartGridView.Columns.Count - 1 > 9)
            {
                colformat = "D" + (DataPartGridView.Columns.Count - 1).ToString().Length.ToString();
            }
            // Example: in a 120-row grid row 5 becomes "005". With 10 columns or fewer column
            // indexes are not padded.
            return cell.RowIndex.ToString(rowformat) + '-' + cell.ColumnIndex.ToString(colformat);
        }

        /// <summary>
        /// Puts item at the front of the search history and moves it there if it is already
        /// present.
        /// </summary>
        public void AddSearchingHistory(string item)
        {
                // Trimming happens before the insert and only when Count exceeds MaxHistory, so
                // the list stays at MaxHistory + 1 entries at most.
                if(SearchingHistory.Count > MaxHistory)
                {
                    SearchingHistory.RemoveAt(SearchingHistory.Count - 1);
                }
                // Removing the old copy keeps each text in the list only once.
                if(SearchingHistory.Contains(item))
                {
                    SearchingHistory.Remove(item);
                }
                SearchingHistory.Insert(0, item);
        }

        /// <summary>
        /// Moves to a hit chosen in the search dialog. Tree hits are looked up again by name, while
        /// grid hits become the current cell directly.
        /// </summary>
        void MoveFocusToNextSearchingResult(SearchingTarget st, object next)
        {
            switch (st)
            {
                case SearchingTarget.TreeViewPane:
                    TreeNode tn = next as TreeNode;
                    ChangeSelectedTreeNode(tn.Name);
                    break;
                case SearchingTarget.DataView:
                    DataGridViewCell dgc = next as DataGridViewCell;
                    // The grid branch does nothing when next is not a DataGridViewCell.
                    if (dgc != null)
                    {
                        DataPartGridView.CurrentCell = dgc;
                    }
                    break;
            }
        }
    }
}
