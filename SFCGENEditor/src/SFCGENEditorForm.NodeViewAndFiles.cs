/*
 * Drives the editor's main view and file commands. Selecting a tree node records it in NodeHistory
 * and calls MoveToNode. MoveToNode saves the grid position, lets Plugin show the node if it can,
 * and otherwise binds DataPartGridView through Bs1 to the ROM index, a data table or a
 * disassembled ProgramList, then restores the saved scroll and focus rows. Cell edits pass through
 * CellValidating and then CellValueChanged: data rows go to the plugin, and program rows go to
 * UpdateSR, which rewrites SFCGENEditorGlobal.ROMAR. The file handlers save, close and reload the
 * ROM and RomMap, and ROMDirty and ROMMAPDirty mark unsaved changes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using PluginBase;

namespace SFCGENEditor
{
    public partial class SFCGENEditorForm : Form, ISFCEditorPluginHost
    {
        #region ツリーとビュー
        /// <summary>
        /// Before adding, entries after CurrentHistoryIndex are dropped, as in a browser history
        /// after going back.
        /// </summary>
        private void ROMTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e == null || e.Node == null)
                return;
            // 履歴: 現在位置より先を捨てて追加する
            if (CurrentHistoryIndex < NodeHistory.Count - 1)
                NodeHistory.RemoveRange(CurrentHistoryIndex + 1, NodeHistory.Count - CurrentHistoryIndex - 1);
            // Selecting the node that is already the newest entry adds nothing, so there are no
            // consecutive duplicates.
            if (NodeHistory.Count == 0 || NodeHistory[NodeHistory.Count - 1] != e.Node)
                NodeHistory.Add(e.Node);
            // The oldest entry is dropped to respect the cap. For example, with MaxHistory 3 and
            // history [A,B,C], selecting D gives [B,C,D].
            if (NodeHistory.Count > MaxHistory)
                NodeHistory.RemoveAt(0);
            // After every selection the index points at the newest entry.
            CurrentHistoryIndex = NodeHistory.Count - 1;
            MoveToNode(e.Node);
        }

        /// <summary>
        /// ノードの内容を表示する (ROM索引 / データテーブル / プログラムリスト / プラグインの画像)
        /// </summary>
        protected internal void MoveToNode(TreeNode tn)
        {
            if (tn == null)
                return;
            // Stores the grid's first-displayed and current rows under the name of the node now
            // selected in the tree, before the grid is rebound and those values are lost.
            TreeNode old = ROMTreeView.SelectedNode;
            if (old != null && DataPartGridView.CurrentCell != null)
                SetDataPartGridLineInfo(old.Name, DataPartGridView.FirstDisplayedScrollingRowIndex, DataPartGridView.CurrentCell.RowIndex);
            if (ROMTreeView.SelectedNode != tn)
            {
                // tveh is detached so that setting SelectedNode from code does not run
                // ROMTreeView_AfterSelect again and add a history entry. IgnoreSRCheck is true
                // only during the assignment.
                ROMTreeView.AfterSelect -= tveh;
                IgnoreSRCheck = true;
                ROMTreeView.SelectedNode = tn;
                IgnoreSRCheck = false;
                ROMTreeView.AfterSelect += tveh;
            }
            // MovingToNode runs before the switch and MovedToNode after it, whether or not the
            // plugin handled the display.
            Plugin.MovingToNode(tn);
            // dgeh is detached while the grid is rebound so that intermediate selection changes do
            // not overwrite saved positions. The finally block reattaches it even if an exception
            // occurs.
            DataPartGridView.SelectionChanged -= dgeh;
            try
            {
                // A false result means the plugin did not display the node, so the host shows it
                // in the grid.
                if (!Plugin.MoveToNode(tn))
                {
                    // Each branch below sets its own context menu, so the menu is cleared first.
                    ShowImageControls(false);
                    RemoveSelectionFromComboBox();
                    DataPartGridView.ContextMenuStrip = null;
                    if (tn.Name == ROMDataSet.ROMIndex)
                    {
                        // RefreshROMIndex は表を結んだまま Bs1 を入れ替えるので、BindGrid と同じ理由で先に外す
                        DataPartGridView.DataSource = null;
                        RefreshROMIndex();
                        // The loop stops at the shorter of the column count and the saved width
                        // list, and a saved width of 0 hides the column.
                        for (int i = 0; i < DataPartGridView.Columns.Count && i < ROMIndexColumnWidth.Count; i++)
                        {
                            // 0列目(種別)は幅0にできないので非表示にする
                            if (ROMIndexColumnWidth[i] == 0)
                                DataPartGridView.Columns[i].Visible = false;
                            else
                                DataPartGridView.Columns[i].Width = ROMIndexColumnWidth[i];
                        }
                        // The ROM index is always read-only, whatever ReadOnlyMode is.
                        DataPartGridView.ReadOnly = true;
                        DataPartGridView.ContextMenuStrip = RomIndexMenuStrip;
                        SetRangeInfo(tn.Name);
                    }
                    else
                    {
                        // A node with no BinaryPosition gets an empty grid.
                        BinaryPosition bp = ds.GetBP(tn.Name);
                        if (bp == null)
                        {
                            BindGrid(null);
                            SetRangeInfo(tn.Name);
                        }
                        else if (bp.Type is ROMIndexType_SR)
                        {
                            // A subroutine entry is shown as disassembled code instead of a data
                            // table.
                            PrepareProgramDataGrid(tn);
                            SetFunctionInfo(bp);
                        }
                        else
                        {
                            PrepareDataDataGrid(tn);
                            SetRangeInfo(tn.Name);
                        }
                        // 追加情報欄と現在位置は前のノードのものを消し、下でこのノードの現在行を表示する
                        ROMBinaryImage.Text = string.Empty;
                        Current.Text = string.Empty;
                    }
                    // 前回表示していた位置に戻す
                    if (FocusedLineNo.ContainsKey(tn.Name) && DataPartGridView.Rows.Count > 0)
                    {
                        DataGridViewFocusInfo fi = FocusedLineNo[tn.Name];
                        // Saved rows are clamped into the current row range. With 50 rows, a saved
                        // 120 becomes 49 and a saved -3 becomes 0.
                        int first = Math.Min(Math.Max(fi.FirstDisplayLineIndex, 0), DataPartGridView.Rows.Count - 1);
                        int cur = Math.Min(Math.Max(fi.FocusedLineIndex, 0), DataPartGridView.Rows.Count - 1);
                        try
                        {
                            DataPartGridView.FirstDisplayedScrollingRowIndex = first;
                            // Focus goes to the first visible cell because a hidden cell cannot be
                            // current. If First finds no visible cell, the empty catch below
                            // leaves the position unrestored.
                            DataPartGridView.CurrentCell = DataPartGridView.Rows[cur].Cells.Cast<DataGridViewCell>().First(c => c.Visible);
                        }
                        catch { }
                    }
                    // Called directly because the handler is detached, so the status bar and saved
                    // position follow the restored row.
                    dataGridView1_SelectionChanged(DataPartGridView, EventArgs.Empty);
                }
                Plugin.MovedToNode(tn);
            }
            finally
            {
                DataPartGridView.SelectionChanged += dgeh;
            }
        }

        /// <summary>
        /// 表を Bs1 経由で source に結び直す。Mono の DataGridView は、結んだままの Bs1 の中身が
        /// 変わると例外を出し、同じ Bs1 を設定し直しても列を作り直さないので、いったん外す。
        /// </summary>
        private void BindGrid(object source)
        {
            // Mono の DataGridView は横スクロールした先頭列を列が減っても持ち続け、描画で例外を出す。
            // 現在のセルを行の最初の表示列へ移すと左端へスクロールし直すので、外す前にそうする
            if (DataPartGridView.CurrentRow != null)
                DataPartGridView.CurrentCell = DataPartGridView.CurrentRow.Cells.Cast<DataGridViewCell>().First(c => c.Visible);
            DataPartGridView.DataSource = null;
            // Bs1 is shared state: CheckProgram, the selection and edit handlers, and
            // ShowingProgramList decide what the grid shows from Bs1.DataSource.
            Bs1.DataSource = source;
            DataPartGridView.DataSource = Bs1;
        }

        private void PrepareDataDataGrid(TreeNode tn)
        {
            // A null table gives an empty grid and no column setup.
            DataDT dt = ds.CreateDataTable(tn.Name);
            if (dt == null)
            {
                BindGrid(null);
                return;
            }
            TableDefinition td = ds.GetTableDefinition(tn.Name);
            // Data is read from the ROM only when the table has no rows yet.
            if (dt.Rows.Count == 0)
                ds.LoadData(dt, td);
            // DataSet.Tables.Add throws on a duplicate table name, so the table is added only
            // once.
            if (!ds.Tables.Contains(dt.TableName))
                ds.Tables.Add(dt);

            // Removing and then adding keeps exactly one CellParsing subscription however often
            // this method runs.
            DataPartGridView.CellParsing -= dataGridView1_CellParsing;
            DataPartGridView.CellParsing += dataGridView1_CellParsing;
            DataPartGridView.AutoGenerateColumns = true;
            DataPartGridView.AllowUserToAddRows = false;
            DataPartGridView.AllowUserToDeleteRows = false;
            DataPartGridView.ReadOnly = ReadOnlyMode;
            // AutoGenerateColumns creates the columns at binding, so the per-column setup must
            // come after this call.
            BindGrid(dt);
            // Grid column i is matched to field i of the definition. The loop stops at the shorter
            // count and is skipped when td is null.
            for (int i = 0; td != null && i < td.Count && i < DataPartGridView.Columns.Count; i++)
            {
                FieldDefinition fd = td[i];
                ViewElem v = fd.View;
                DataGridViewColumn col = DataPartGridView.Columns[i];
                // rel, elem and disp must all be non-empty for a lookup column; the combo shows
                // disp and stores elem.
                if (v.rel != string.Empty && v.elem != string.Empty && v.disp != string.Empty)
                {
                    // 関連テーブルを参照するコンボボックス列に置き換える
                    DataGridViewComboBoxColumn cmb = new DataGridViewComboBoxColumn();
                    cmb.Name = col.Name;
                    cmb.HeaderText = col.HeaderText;
                    cmb.DataPropertyName = col.DataPropertyName;
                    cmb.DataSource = ds.GetDataTableForRelateion(v.rel, v.disp);
                    cmb.DisplayMember = v.disp;
                    cmb.ValueMember = v.elem;
                    // The combo is inserted at the same index to keep column order, and col is
                    // pointed at it so the styling below applies to the new column.
                    DataPartGridView.Columns.RemoveAt(i);
                    DataPartGridView.Columns.Insert(i, cmb);
                    col = cmb;
                }
                if (v.width > 0)
                    col.Width = v.width;
                col.DefaultCellStyle.Alignment = v.al;
                col.DefaultCellStyle.Format = v.fmt;
                col.Visible = v.vi;
                col.Frozen = v.frz;
                // A column is read-only in global read-only mode, when its view says so, or for
                // Counter and Vstr fields.
                col.ReadOnly = ReadOnlyMode || v.ro || fd.Scm.type is ROMFieldType_Counter || fd.Scm.type is ROMFieldType_Vstr;
                // Sorting is disabled so that a grid row index always equals the table row index,
                // which GetBinaryImage, UpdateData and the validators rely on.
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
            }
            DataPartGridView.ContextMenuStrip = DataGridMenuStrip;
        }

        private void PrepareProgramDataGrid(TreeNode tn)
        {
            ProgramList pl = ds.CreateDisassembledCode(tn.Name);
            // Definition info for subroutines is merged into the list before it is bound.
            ds.UpdateSRDefinitionInfo(ref pl);
            DataPartGridView.AutoGenerateColumns = true;
            DataPartGridView.AllowUserToAddRows = false;
            // Editing is controlled per column below, not for the whole grid.
            DataPartGridView.ReadOnly = false;
            BindGrid(pl);
            for (int i = 0; i < DataPartGridView.Columns.Count; i++)
            {
                DataGridViewColumn col = DataPartGridView.Columns[i];
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
                // 編集できるのは命令のバイト列(Vals)のみ
                col.ReadOnly = (i != 1) || ReadOnlyMode;
                // Columns without a saved width in ProgramColumnWidth are hidden.
                if (i < ProgramColumnWidth.Count)
                    col.Width = ProgramColumnWidth[i];
                else
                    col.Visible = false;
            }
            // Column 0 shows the address as six hex digits, so 0x8000 appears as 008000.
            DataPartGridView.Columns[0].DefaultCellStyle.Format = "X6";
            // The ShowMXStatus menu check decides whether columns 4 and 5 are shown.
            DataPartGridView.Columns[4].Visible = ShowMXStatus.Checked;
            DataPartGridView.Columns[5].Visible = ShowMXStatus.Checked;
            DataPartGridView.ContextMenuStrip = ProgramMenuStrip;
            // Rows are colored only after binding, because CheckProgram requires pl to be the list
            // bound to Bs1.
            CheckProgram(pl);
        }

        /// <summary>
        /// サブルーチンの範囲などをステータスバーに表示する
        /// </summary>
        private void SetFunctionInfo(BinaryPosition bp)
        {
            if (bp == null)
            {
                // With no subroutine, the status fields are set by SetRangeInfo with an empty
                // name.
                SetRangeInfo(string.Empty);
                return;
            }
            dataRange.Text = UtilClass.HexPrefix + bp.StartPos.ToString("X6") + "-" + UtilClass.HexPrefix + bp.EndPos.ToString("X6");
            // The range is inclusive: 008000-0080FF gives 256Byte.
            dataSize.Text = (bp.EndPos - bp.StartPos + 1).ToString() + "Byte";
            // A true m or x flag shows as 8bit. Arguments are joined with commas, and a subroutine
            // found by automatic analysis gets a marker.
            ElemInfo.Text = "m:" + (bp.m ? "8bit" : "16bit") + " x:" + (bp.x ? "8bit" : "16bit") + (bp.args.Count > 0 ? " 引数:" + string.Join(",", bp.args.ToArray()) : "") + (bp.autodisam ? " 自動解析" : "");
        }

        /// <summary>
        /// データの範囲などをステータスバーに表示する
        /// </summary>
        private void SetRangeInfo(string name)
        {
            BinaryPosition bp = ds.GetBP(name);
            if (bp == null)
            {
                dataRange.Text = string.Empty;
                dataSize.Text = string.Empty;
                ElemInfo.Text = string.Empty;
                return;
            }
            dataRange.Text = UtilClass.HexPrefix + bp.StartPos.ToString("X6") + "-" + UtilClass.HexPrefix + bp.EndPos.ToString("X6");
            dataSize.Text = (bp.EndPos - bp.StartPos + 1).ToString() + "Byte";
            // Shows element size times count, for example 4Byte x 32.
            ElemInfo.Text = bp.ElementSize.ToString() + "Byte x " + bp.ElementCount.ToString();
        }

        /// <summary>
        /// ジャンプ先の検査結果で行を色分けする
        /// </summary>
        private void CheckProgram(ProgramList pl)
        {
            // Nothing is colored if the grid is no longer bound to this list.
            if (Bs1.DataSource != pl)
                return;
            for (int i = 0; i < pl.Count && i < DataPartGridView.Rows.Count; i++)
            {
                // Only the first matching status colors the row, in order: invalid jump,
                // out-of-range jump, undefined subroutine, long address. Other rows are reset to
                // DefaultCellBK, which clears earlier coloring.
                Color c = DefaultCellBK;
                if (pl[i].js == JumpStatus.INVALID)
                    c = InvalidJump;
                else if (pl[i].js == JumpStatus.OUTRANGE)
                    c = JumptoOutRange;
                else if (pl[i].srundefined)
                    c = SRUnDefined;
                else if (pl[i].longaddress)
                    c = InvalidStore;
                DataPartGridView.Rows[i].DefaultCellStyle.BackColor = c;
            }
        }

        private void ExpandTreeViewNodes(TreeNode tn)
        {
            tn.ExpandAll();
        }

        /// <summary>
        /// 画像モード: データ表を隠して画像と操作部品を表示する
        /// </summary>
        private void BringPictureBoxToFront()
        {
            ShowImageControls(true);
        }

        private void ShowImageControls(bool image)
        {
            // The grid and the image controls are toggled together so that only one of them is
            // visible.
            DataPartGridView.Enabled = !image;
            DataPartGridView.Visible = !image;
            foreach (Control c in new Control[] { pictureBox1, textBox1, button1, comboBox1, comboBox2, button2, button3, buttonLeft, buttonRight, buttonUP, buttonDown })
                c.Visible = image;
            if (image)
                pictureBox1.BringToFront();
        }
        #endregion

        #region データ表
        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            if (DataPartGridView.CurrentCell == null || ROMTreeView.SelectedNode == null)
                return;
            int row = DataPartGridView.CurrentCell.RowIndex;
            // The position is saved on every selection change; MoveToNode restores it when the
            // node is shown again.
            SetDataPartGridLineInfo(ROMTreeView.SelectedNode.Name, DataPartGridView.FirstDisplayedScrollingRowIndex, row);
            DataDT dt = GetDataTableFromDataSource(Bs1) as DataDT;
            if (dt != null)
            {
                // If the plugin does not handle the selection, the host shows the row number and
                // the row's bytes in hex, so bytes 1 and 255 show as 01 FF.
                if (!Plugin.SelectionChanged_DataV(dt, row))
                {
                    Current.Text = "No." + row.ToString();
                    ByteArrayList bal = ds.GetBinaryImage(dt.TableName, row);
                    ROMBinaryImage.Text = bal == null ? string.Empty : string.Join(" ", bal.Select(b => b.ToString("X2")).ToArray());
                }
            }
            else if (ShowingProgramList())
            {
                ProgramList pl = (ProgramList)Bs1.DataSource;
                // ジャンプ先の行を強調する
                if (dgrdst != null && dgrdst.Index >= 0)
                    dgrdst.DefaultCellStyle.BackColor = dgrdstBK;
                dgrdst = null;
                dgrorg = DataPartGridView.Rows[row];
                // A negative JumpTo means there is no target. A linear search marks the first row
                // whose Addr matches, and nothing is marked if none matches.
                if (row < pl.Count && pl[row].JumpTo >= 0)
                {
                    for (int i = 0; i < pl.Count; i++)
                    {
                        if (pl[i].Addr == pl[row].JumpTo)
                        {
                            dgrdst = DataPartGridView.Rows[i];
                            dgrdstBK = dgrdst.DefaultCellStyle.BackColor;
                            dgrdst.DefaultCellStyle.BackColor = JumpRelation;
                            break;
                        }
                    }
                }
                Current.Text = UtilClass.HexPrefix + pl[row].Addr.ToString("X6");
            }
        }

        private void dataGridView1_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Header rows, read-only columns and focus changes with no edit in progress are not
            // validated.
            if (e.RowIndex < 0 || DataPartGridView.Columns[e.ColumnIndex].ReadOnly || !DataPartGridView.IsCurrentCellInEditMode)
                return;
            DataDT dt = GetDataTableFromDataSource(Bs1) as DataDT;
            if (dt != null)
            {
                // A true result means the plugin handled the check, so the host checks nothing
                // further.
                if (Plugin.CellValidating_DataV(dt, e.RowIndex, ref e))
                    return;
                TableDefinition td = ds.GetTableDefinition(dt.TableName);
                // Only real-number fields in plain text columns are range-checked here.
                if (td == null || e.ColumnIndex >= td.Count || !(td[e.ColumnIndex].Scm.type is RealFieldType)
                    || DataPartGridView.Columns[e.ColumnIndex] is DataGridViewComboBoxColumn
                    || DataPartGridView.Columns[e.ColumnIndex] is DataGridViewCheckBoxColumn)
                    return;
                string text = e.FormattedValue.ToString().Trim();
                try
                {
                    // A column whose format contains X is shown in hex, so the input is parsed as
                    // hex and passed on as decimal: 1F becomes 31. If parsing fails, the raw text
                    // goes to CheckInputDataValidation.
                    if (DataPartGridView.Columns[e.ColumnIndex].DefaultCellStyle.Format.Contains("X"))
                        text = UtilClass.ParseHex(text).ToString();
                    else
                        text = UtilClass.ParseInt(text).ToString();
                }
                catch { }
                if (!ds.CheckInputDataValidation(dt.TableName, e.ColumnIndex, text))
                {
                    // Cancel keeps the cell in edit mode until valid input is given.
                    e.Cancel = true;
                    ErrorMessageBox.Show("入力値が範囲外か、形式が正しくありません。", "データの入力");
                }
            }
            else if (ShowingProgramList())
            {
                // Instruction bytes may be separated by spaces or commas and may carry HexPrefix.
                // Each must be a hex byte: A9 10 passes and A9 100 fails, while blank input passes
                // with no bytes.
                foreach (string s in e.FormattedValue.ToString().Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    byte b;
                    if (!byte.TryParse(s.Replace(UtilClass.HexPrefix, ""), System.Globalization.NumberStyles.HexNumber, null, out b))
                    {
                        e.Cancel = true;
                        ErrorMessageBox.Show("16進数のバイト列を入力してください。", "命令の入力");
                        return;
                    }
                }
            }
        }

        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
                return;
            DataDT dt = GetDataTableFromDataSource(Bs1) as DataDT;
            if (dt != null)
            {
                // Rows beyond the table's row count are ignored.
                if (e.RowIndex >= dt.Rows.Count)
                    return;
                Plugin.UpdateData(dt, e.RowIndex);
                Plugin.UpdateInfo(dt.TableName);
                // The plugin gets the edited row and the table's info is refreshed before the ROM
                // is marked unsaved.
                ROMDirty = true;
            }
            else if (ShowingProgramList())
            {
                // last is false here, so UpdateSR does not disassemble again; the deferred
                // MoveToNode rebuilds the list through PrepareProgramDataGrid.
                UpdateSR(e.RowIndex, (ProgramList)Bs1.DataSource, false);
                // 編集の確定中に表を結び直すと Mono の表が空になるので、確定後に逆アセンブルし直して表示する
                BeginInvoke((MethodInvoker)delegate { MoveToNode(ROMTreeView.SelectedNode); });
            }
        }

        /// <summary>
        /// 編集された命令のバイト列をROMに書き込む。長さが変わった分はサブルーチンの後ろをずらし、
        /// ROMのサイズは変えない。last のときに索引を更新して逆アセンブルし直す。
        /// </summary>
        private void UpdateSR(int row, ProgramList pl, bool last)
        {
            // A table name with no index entry leaves the ROM untouched.
            ROMIndexElem re = ds.ROMIndexTable.GetIndexByName(pl.TableName);
            if (re == null)
                return;
            int addr = pl[row].Addr;
            // The old length is the distance to the next instruction, or to endpos + 1 for the
            // last row. If the instruction is at 0x8010 and the next at 0x8012, oldlen is 2.
            int oldlen = (row + 1 < pl.Count ? pl[row + 1].Addr : re.endpos + 1) - addr;
            ByteArrayList nb = new ByteArrayList();
            // The text was checked as hex bytes in CellValidating before it got here.
            foreach (string s in pl[row].Vals.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
                nb.Add(Convert.ToByte(s.Replace(UtilClass.HexPrefix, ""), 16));
            int delta = nb.Count - oldlen;
            ByteArrayList ar = SFCGENEditorGlobal.ROMAR;
            // The instruction's bytes are replaced in place, which shifts everything after it by
            // delta.
            ar.RemoveRange(addr, oldlen);
            ar.InsertRange(addr, nb);
            int oldend = re.endpos;
            // This keeps the ROM size fixed. Growing removes the delta bytes that followed the
            // subroutine. Shrinking adds 0xFF after the new end: with oldend 0x80FF and delta -2
            // the end becomes 0x80FD, and 0x80FE-0x80FF become FF, so later data keeps its
            // addresses.
            if (delta > 0)
                ar.RemoveRange(oldend + delta + 1, delta);
            else if (delta < 0)
                ar.InsertRange(oldend + delta + 1, Enumerable.Repeat((byte)0xFF, -delta));
            // Later instructions move by delta, so their Addr values match the rewritten bytes.
            for (int i = row + 1; i < pl.Count; i++)
                pl[i].Addr += delta;
            // The index entry, its length and the data set's position records change only when the
            // size changes, and only then is the RomMap marked unsaved. The ROM is always marked.
            if (delta != 0)
            {
                re.endpos = oldend + delta;
                re.UpdateLength();
                ds.ChangePosition(re.startpos, oldend, re, ds.GetSRInfo(re.startpos));
                ROMMAPDirty = true;
            }
            ROMDirty = true;
            if (last)
            {
                // With last set, the code is disassembled again, the grid is refreshed and the
                // status bar shows the new range.
                ds.UpdateDisassembledCode(ref pl);
                Bs1.ResetBindings(false);
                SetFunctionInfo(ds.GetBP(pl.TableName));
            }
        }
        #endregion

        #region ファイルとRomMap
        private void SaveROM_Click(object sender, EventArgs e)
        {
            // Returns without a message when there is no ROM, it is read-only or it has no path.
            if (SFCGENEditorGlobal.ROMAR.Count == 0 || ReadOnlyMode || RomFilePath == string.Empty)
                return;
            // The self-assignment runs the ROMCheckSum setter with its current value before the
            // bytes are written.
            if (CheckSumAutoAdjust)
                ROMBasicInfo.ROMCheckSum = ROMBasicInfo.ROMCheckSum;
            try
            {
                // The whole ROMAR is written. On failure, ROMDirty and the stored hash stay as
                // they were.
                File.WriteAllBytes(RomFilePath, SFCGENEditorGlobal.ROMAR.ToArray());
            }
            catch (Exception ex)
            {
                ErrorMessageBox.Show("ROMの保存に失敗しました。\r\n" + ex.Message, "ROMの保存");
                return;
            }
            // The hash of the saved image becomes the new baseline in orgROMImageMD5.
            UpdateROMImageMD5();
            ROMDirty = false;
        }

        private void CloseROM_Click(object sender, EventArgs e)
        {
            // A null sender skips the save prompt; ReloadROMMAP_Click passes null after saving
            // itself.
            if (sender != null && IsSaveDirtyROMImage())
                SaveROM_Click(sender, e);
            // 表を空にすると現在のセルも消えるので、その前に外す (BindGrid が左端へ戻せるように)
            BindGrid(null);
            ds.UnloadROMImage();
            SFCGENEditorGlobal.ROMAR.Clear();
            ROMTreeView.BeginUpdate();
            // The real nodes are swapped back for the placeholders. The program placeholder is
            // inserted at 0 first and the data one second, so data ends up above program.
            if (ROMTreeView.Nodes.Contains(RealDataNodeTop))
                ROMTreeView.Nodes.Remove(RealDataNodeTop);
            if (LiteMode == false)
            {
                if (ROMTreeView.Nodes.Contains(RealProgramNodeTop))
                    ROMTreeView.Nodes.Remove(RealProgramNodeTop);
                RealProgramNodeTop.Nodes.Clear();
                if (!ROMTreeView.Nodes.Contains(DummyProgramNodeTop))
                    ROMTreeView.Nodes.Insert(0, DummyProgramNodeTop);
            }
            if (!ROMTreeView.Nodes.Contains(DummyDataNodeTop))
                ROMTreeView.Nodes.Insert(0, DummyDataNodeTop);
            ROMTreeView.EndUpdate();
            pictureBox1.Image = null;
            ROMBinaryImage.Text = string.Empty;
            SetRangeInfo(string.Empty);
            Current.Text = string.Empty;
            this.Text = AppName;
            RomFilePath = string.Empty;
            CurrentROMFileName = string.Empty;
            // Read-only mode and the file name are reset so that the next ROM starts clean; the
            // hash is taken of the now-empty ROMAR.
            ReadOnlyModeVal = false;
            UpdateROMImageMD5();
            ROMDirty = false;
        }

        private void SaveROMMAP_Click(object sender, EventArgs e)
        {
            SaveRomMapXML();
            ROMMAPDirty = false;
        }

        private void ReloadROMMAP_Click(object sender, EventArgs e)
        {
            // Asks for confirmation only if there are unsaved RomMap changes.
            if (ROMMAPDirty && MessageBox.Show("RomMapの変更を破棄して再読み込みしますか?", "RomMap.xmlの再読み込み",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
                return;
            // The path is kept because CloseROM_Click clears RomFilePath.
            string rom = RomFilePath;
            if (rom != string.Empty)
            {
                if (IsSaveDirtyROMImage())
                    SaveROM_Click(sender, e);
                CloseROM_Click(null, null);
            }
            ReadRomMapXML();
            ROMMAPDirty = false;
            if (rom != string.Empty)
            {
                // The ROM is reopened with the new map, and loading it does not count as a change.
                LoadROM(rom);
                ROMDirty = false;
                JumpToRommap_Click(sender, e);
            }
        }

        private void ReadRomMapXML()
        {
            ClearRomMap();
            // The plugin fills the root nodes and the program list through ref parameters, and the
            // tree is rebuilt from them.
            Plugin.ReadRomMapXML(RomMapFilePath, ref XMLDataNodeTop, ref RealProgramNodeTop, ref UserDefinedProgramNodeList);
            BuildTreeTopNodes();
            SetHexPrefix();
        }

        /// <summary>
        /// 読み込み済みの RomMap (定義テーブル、索引、ノード) を空にする。定義済みテーブルは残る。
        /// </summary>
        private void ClearRomMap()
        {
            ds.ClearTables();
            SFCGENEditorGlobal.ROMIndexTable.Clear();
            SFCGENEditorGlobal.SRIndexTable.Clear();
            UserDefinedProgramNodeList.Clear();
            RealProgramNodeTop.Nodes.Clear();
            XMLDataNodeTop.Nodes.Clear();
        }

        /// <summary>
        /// 表示用のデータノード、疑似ノード (ROM を開く前に表示) と ROM索引 のルートを作る
        /// </summary>
        private void BuildTreeTopNodes()
        {
            // The displayed tree is a copy with its hidden nodes removed. XMLDataNodeTop stays
            // complete, and it is what SaveRomMapXML saves.
            RealDataNodeTop = (ROMTreeDataNode)XMLDataNodeTop.Clone();
            ROMTreeDataNode.RemoveNoShowTreeNode(RealDataNodeTop);
            // The placeholders copy only the roots' name and text, with no children.
            DummyDataNodeTop = new ROMTreeDataNode();
            DummyDataNodeTop.Name = XMLDataNodeTop.Name;
            DummyDataNodeTop.Text = XMLDataNodeTop.Text;
            DummyProgramNodeTop = new TreeNode(RealProgramNodeTop.Text);
            DummyProgramNodeTop.Name = RealProgramNodeTop.Name;
            // tveh is detached so that clearing and adding nodes does not trigger selection
            // handling.
            ROMTreeView.AfterSelect -= tveh;
            ROMTreeView.BeginUpdate();
            ROMTreeView.Nodes.Clear();
            ROMTreeView.Nodes.Add(DummyDataNodeTop);
            if (!LiteMode)
                ROMTreeView.Nodes.Add(DummyProgramNodeTop);
            // MoveToNode recognizes the index node by this name.
            TreeNode root = new TreeNode(ROMDataSet.ROMIndex);
            root.Name = ROMDataSet.ROMIndex;
            ROMTreeView.Nodes.Add(root);
            ROMTreeView.EndUpdate();
            ROMTreeView.AfterSelect += tveh;
            // ノードを選ぶまではデータ表の表示にしておく
            ShowImageControls(false);
        }

        private void SaveRomMapXML()
        {
            Plugin.SaveRomMapXML(RomMapFilePath, XMLDataNodeTop, RealProgramNodeTop);
        }

        /// <summary>
        /// 新規RomMap用の空のノードを用意する
        /// </summary>
        private void PrepareEmptyNodes()
        {
            ClearRomMap();
            // Both roots get fixed names, so the new map has the usual Data and Program roots.
            XMLDataNodeTop.Name = XMLDataNodeTop.Text = "Data";
            RealProgramNodeTop.Name = RealProgramNodeTop.Text = "Program";
            BuildTreeTopNodes();
        }

        /// <summary>
        /// ROM名に合うプラグインを読み込み、このウィンドウをホストとして初期化する
        /// </summary>
        private void LoadPlugin(string RomName)
        {
            try
            {
                // Any exception from the search falls back to PlainPlugin.
                Plugin = SearchPluginDLL(RomName);
            }
            catch (Exception)
            {
                PluginFileName = AppDir + PlainPluginName;
                Plugin = new PlainPlugin();
            }
            // ds shares the global ROM array and index tables, so edits through ds show up in
            // SFCGENEditorGlobal. A TDIndexTable is created only when ds has none.
            ds.ar = SFCGENEditorGlobal.ROMAR;
            ds.ROMIndexTable = SFCGENEditorGlobal.ROMIndexTable;
            ds.SRIndexTable = SFCGENEditorGlobal.SRIndexTable;
            if (ds.TDIndexTable == null)
                ds.TDIndexTable = new TableDefinitionDictionary();
            // PluginBase は読み込んだプラグインによらずこのウィンドウをホストとして参照する
            PlainPlugin._PluginHost = this;
            ROMDataSet.PluginHost = this;
            Plugin.PluginHost = this;
            // Init runs only after the host references and tables are set.
            Plugin.Init(ref ds);
            // The plugin's icon is used unless UseDefaultIcon is set.
            if (Plugin.PluginIcon != null && !UseDefaultIcon)
                this.Icon = Plugin.PluginIcon;
        }

        private void InitPluginAndROMDataSet()
        {
            ds.TDIndexTable = new TableDefinitionDictionary();
            LoadPlugin(new RomMapXMLReader().GetTargetRomName(RomMapFilePath));
        }

        /// <summary>
        /// Settings\PDTables\*.csv をすべて定義済みテーブルとして読み込む
        /// </summary>
        private List<PreDefinedDT> ReadPreDefineTables()
        {
            List<PreDefinedDT> list = new List<PreDefinedDT>();
            string dir = WorkingPath + SettingsFolderName + @"PDTables\";
            // A missing folder gives an empty list, and files that return null are skipped.
            if (!Directory.Exists(dir))
                return list;
            foreach (string f in Directory.GetFiles(dir, "*.csv"))
            {
                PreDefinedDT pdt = ds.ReadPreDefineTable(new FileInfo(f));
                if (pdt != null)
                    list.Add(pdt);
            }
            return list;
        }

        /// <summary>
        /// Settings\ShortCut.xml の ITEM (node=ノード名, key=0-9/A-Z) を Ctrl+Shift+キー の移動メニューにする
        /// </summary>
        private void ReadShortCutXML()
        {
            if (!File.Exists(ShortCutFileName))
                return;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(ShortCutFileName);
                foreach (XmlElement item in doc.GetElementsByTagName("ITEM"))
                {
                    ShortCutMenu sc = new ShortCutMenu();
                    sc.mn.Text = item.GetAttribute("node");
                    // The key is uppercased, so a becomes A. Keys that are not a single character
                    // or have no mapping still add the menu item, without a shortcut.
                    string key = item.GetAttribute("key").Trim().ToUpper();
                    if (key.Length == 1 && GetKeyValue(key[0]) != Keys.None)
                        sc.mn.ShortcutKeys = Keys.Control | Keys.Shift | GetKeyValue(key[0]);
                    sc.mn.Click += JumpToCustomizedMenu_Click;
                    SCArray.Add(sc);
                    MoveToolStripMenuItem.DropDownItems.Add(sc.mn);
                }
            }
            catch (Exception ex)
            {
                // One error message covers the whole file, and items added before the error remain
                // in the menu.
                ErrorMessageBox.Show(ShortCutFileName + " を読み込めませんでした。\r\n" + ex.Message, "ShortCut.xml");
            }
        }

        private void UpdateROMImageMD5()
        {
            // The old hash is cleared before the current image's hash is added.
            orgROMImageMD5.Clear();
            orgROMImageMD5.AddBytes(md5.ComputeHash(SFCGENEditorGlobal.ROMAR.GetBytes()));
        }
        #endregion
    }
}
