/*
 * Pastes clipboard text into the data grid, removes program rows, resizes fixed-length records,
 * and searches for callers of a subroutine. It also keeps the ROM tree's history list valid and
 * drives the context and view menus. Most handlers first check what Bs1 is bound to through
 * ShowingProgramList, ShowingROMIndex or ShowingDataDT, and that choice decides the branch they
 * take. Reloaded pre-defined tables go to the plugin first, then into every loaded table whose
 * Vstr fields refer to them, and last to the visible grid through RefreshCurrentTable. After the
 * node manager dialog changes the tree, RemakeNodeHistory remaps NodeHistory and
 * CurrentHistoryIndex to nodes that are still in the tree.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml.Schema;
using Be.Windows.Forms;
using PluginBase;

namespace SFCGENEditor {
    public partial class SFCGENEditorForm : Form, ISFCEditorPluginHost {

        /// <summary>
        /// Pastes tab- or comma-separated text into the grid, starting at the current cell. The
        /// start cell is painted red and the selection is cleared so the red cell can be seen while
        /// the user confirms. Each value is converted by its column's type, and any cell that
        /// cannot be written is painted light blue. The finally block always makes the start cell
        /// current again and reports failures once.
        /// </summary>
        private void PasteFromClipboard_Click(object sender, EventArgs e) {
            IDataObject idat = Clipboard.GetDataObject();
            // A program list never takes a paste; the handler leaves before it touches the grid.
            if (this.ShowingProgramList()) {
                return;
            }

            // An empty clipboard gives no data object, and nothing is pasted.
            if (idat != null && (idat.GetDataPresent(DataFormats.CommaSeparatedValue) || idat.GetDataPresent(DataFormats.Text))) {
                // Tab is the default separator. A single comma anywhere in the text switches every
                // row to commas.
                char splitchar = '\t';
                // The start cell's own colours are saved here. Every cell that is written
                // successfully gets these colours, so pasted cells end up styled like the start
                // cell and lose any earlier failure colour.
                Color errorFore = this.DataV.CurrentCell.Style.ForeColor;
                Color errorBack = this.DataV.CurrentCell.Style.BackColor;
                int startRow = this.DataV.CurrentCell.RowIndex;
                int startColumn = this.DataV.CurrentCell.ColumnIndex;
                bool allEnabled = true;
                // This colour marks a cell that failed. The finally block compares against it so
                // that a failed start cell keeps its mark.
                Color failBack = Color.LightBlue;
                try {
                    DataV.CurrentCell.Style.ForeColor = Color.White;
                    DataV.CurrentCell.Style.BackColor = Color.Red;
                    // Clearing the current cell removes the selection highlight, which would
                    // otherwise hide the red start cell while the question is shown.
                    DataV.CurrentCell = null;
                    // No is the default button. Answering No returns inside the try, so the
                    // finally block still restores the start cell, and no failure message appears
                    // because allEnabled is still true.
                    if (MessageBox.Show("クリップボードデータの貼り付けを行います。現在赤くなっているセルを起点に処理を開始します。よろしいですか?", "クリップボードから貼付け", MessageBoxButtons.YesNo, MessageBoxIcon.Question,MessageBoxDefaultButton.Button2) == DialogResult.No) {
                        return;
                    }
                    string text = (string)idat.GetData(DataFormats.Text);
                    if (text.Contains(",")) {
                        splitchar = ',';
                    }
                    // CRLF is turned into LF before the split. A trailing newline gives a last
                    // empty row; that row yields one empty value, which is skipped.
                    string[] rows = text.Replace("\r\n", "\n").Split('\n');
                    for (int i = 0; i < rows.Length; i++) {
                        // Each value's position is an offset from the start cell. Example: with
                        // the start cell at column 2, row 3, the value at i = 1, x = 2 goes to
                        // column 4, row 4.
                        string[] cols = rows[i].Trim().Split(splitchar);
                        for (int x = 0; x < cols.Length; x++) {
                            // A blank value leaves its target cell unchanged, so empty fields can
                            // be used to skip over cells.
                            if (cols[x].Trim().Length == 0) {
                                continue;
                            }
                            // Any exception in this block, including a column or row index past
                            // the end of the grid, marks that cell as failed and the paste goes
                            // on.
                            try {

                                // Read-only columns are skipped without being counted as failures.
                                if (this.DataV.Columns[startColumn + x].ReadOnly) {
                                    continue;
                                }
                                if (this.DataV.Columns[startColumn + x] is DataGridViewComboBoxColumn) {
                                    DataGridViewComboBoxColumn dc = (DataGridViewComboBoxColumn)this.DataV.Columns[startColumn + x];
                                    // The text is matched against the display column of the
                                    // combo's DataTable source, and the matching row's value
                                    // member is stored. Single quotes are doubled so the text
                                    // stays one literal in the Select filter. Example: it's
                                    // becomes DisplayMember = 'it''s'.
                                    DataRow[] target = ((DataTable)dc.DataSource).Select(dc.DisplayMember + " = '" + cols[x].Trim().Replace("'", "''") + "'");
                                    // No match or more than one match leaves the value undecided,
                                    // so it counts as a failure.
                                    if (target.Length != 1) {
                                        throw new Exception();
                                    }
                                    this.DataV[startColumn + x,startRow+i].Value = target[0][dc.ValueMember];
                                } else if (this.DataV.Columns[startColumn + x] is DataGridViewCheckBoxColumn) {
                                    // Only TRUE or FALSE in any letter case is accepted; anything
                                    // else, such as 1 or yes, fails.
                                    if (cols[x].Trim().ToUpper() == "TRUE") {
                                        this.DataV[startColumn + x, startRow + i].Value = true;
                                    } else if (cols[x].Trim().ToUpper() == "FALSE") {
                                        this.DataV[startColumn + x, startRow + i].Value = false;
                                    } else {
                                        throw new Exception();
                                    }
                                } else {
                                    // Text that UtilClass accepts as an integer is stored as that
                                    // integer, for example in hex with the prefix. Any other text
                                    // is stored as the trimmed string.
                                    if (UtilClass.TryParseInt(cols[x].Trim())) {
                                        this.DataV[startColumn + x, startRow + i].Value = UtilClass.ParseInt(cols[x].Trim());
                                    } else {
                                        this.DataV[startColumn + x, startRow + i].Value = cols[x].Trim();
                                    }
                                }
                                // The start cell (x 0, i 0) keeps its red mark here. The finally
                                // block restores its colours afterwards.
                                if ((x != 0) || (i != 0)) {
                                    this.DataV.Rows[startRow+i].Cells[startColumn + x].Style.ForeColor = errorFore;
                                    this.DataV.Rows[startRow+i].Cells[startColumn + x].Style.BackColor = errorBack;
                                }
                            } catch {
                                // Setting the style is guarded too, because the failing index may
                                // not exist. In that case only allEnabled records the failure.
                                try {
                                    this.DataV.Rows[startRow+i].Cells[startColumn + x].Style.ForeColor = errorFore;
                                    this.DataV.Rows[startRow+i].Cells[startColumn + x].Style.BackColor = failBack;
                                } catch {
                                }
                                allEnabled = false;
                                continue;
                            }
                        }
                    }
                } finally {
                    // One message covers the whole paste instead of one message per cell.
                    if (!allEnabled) {
                        ErrorMessageBox.Show("一部のセルへのコピーに失敗しています。失敗したセルは背景色が変わっています。");
                    }
                    this.DataV.CurrentCell = this.DataV[startColumn,startRow];
                    // The start cell keeps the failure colour if its own write failed; otherwise
                    // it gets its saved colours back and loses the red mark.
                    if (this.DataV.CurrentCell.Style.BackColor != failBack) {
                        this.DataV.CurrentCell.Style.ForeColor = errorFore;
                        this.DataV.CurrentCell.Style.BackColor = errorBack;
                    }
                }
            }
        }

        /// <summary>
        /// Paste is turned off while a cell is being edited. PasteMenuEnabled records that paste
        /// was on, so CellEndEdit turns it back on.
        /// </summary>
        private void DataPartGridView_CellBeginEdit(Object sender, DataGridViewCellCancelEventArgs e) {
            if (this.PasteFromClipboard.Enabled) {
                PasteMenuEnabled = true;
                this.PasteFromClipboard.Enabled = false;
            }
        }

        private void DataPartGridView_CellEndEdit(Object sender, DataGridViewCellEventArgs e) {
            if (PasteMenuEnabled) {
                this.PasteFromClipboard.Enabled = true;
            }
        }

        private void DataGridMenuStrip_Opening(object sender, CancelEventArgs e) {
            // Read-only mode disables insert and remove here. This handler never enables them
            // again.
            if (this.ReadOnlyMode) {
                this.InsertRecord.Enabled = false;
                this.RemoveRecord.Enabled = false;
            }
        }

        /// <summary>
        /// A pane is emphasized by clearing the emphasis flags of the other two panes and
        /// repainting them. The chosen pane's own flag is left as it is.
        /// </summary>
        public void EmphasizeTreeViewPane() {
            this.RefreshDataVEmphed();
            this.RefreshBinImageVEmphed();
        }

        public void EmphasizeDataViewPane() {
            this.RefreshTreeVEmphed();
            this.RefreshBinImageVEmphed();
        }

        public void RefreshTreeVEmphed() {
            // The flag is cleared before Refresh so that the repaint sees the cleared value.
            this.ROMTVEmphed = false;
            this.ROMTreeView.Refresh();
        }

        public void RefreshDataVEmphed() {
            this.DataVEmphed = false;
            this.DataPartGridView.Refresh();
        }

        public void RefreshBinImageVEmphed() {
            this.BinImageVEmphed = false;
            this.ROMBinaryImage.Refresh();
        }

        /// <summary>
        /// Clears the emphasis on all three panes.
        /// </summary>
        public void RefreshControlsAndResetEmphFlags() {
            this.RefreshTreeVEmphed();
            this.RefreshDataVEmphed();
            this.RefreshBinImageVEmphed();
        }

        private void splitContainer1_Paint(Object sender, PaintEventArgs e) {

        }

        private void splitContainer2_Paint(Object sender, PaintEventArgs e) {

        }

        private void splitContainer2_Paint_1(Object sender, PaintEventArgs e) {

        }

        private void DataPartGridView_UserDeletingRow(Object sender, DataGridViewRowCancelEventArgs e) {
        }

        /// <summary>
        /// The order matters. The plugin receives the new pre-defined tables first, then the Vstr
        /// fields of loaded tables are rebuilt from them, and last the selected view is repainted
        /// or rebuilt.
        /// </summary>
        private void ReloadPDTables_Click(Object sender, EventArgs e) {
            List<PreDefinedDT> PDTs = this.ReadPreDefineTables();
            Plugin.RefreshPDTables(PDTs);
            this.UpdateRelatedTables();
            this.RefreshCurrentTable();
        }

        /// <summary>
        /// Only tables that are PreDefinedDT instances are passed on; other tables in ds are
        /// ignored.
        /// </summary>
        private void UpdateRelatedTables() {
            foreach (DataTable dt in ds.Tables) {
                if (dt is PreDefinedDT) {
                    UpdateRelatedLoadedTables((PreDefinedDT)dt);
                }
            }
        }

        /// <summary>
        /// Scans every field of every table definition. For each Vstr field whose VstrRefInfo.rel
        /// names this pre-defined table, the loaded table's Vstr data is rebuilt. Definitions whose
        /// table is not in ds.Tables are skipped. A table with two such fields is updated once per
        /// field.
        /// </summary>
        private void UpdateRelatedLoadedTables(PreDefinedDT pdt) {
            foreach (KeyValuePair<string, TableDefinition> kvp in ds.TDIndexTable) {
                TableDefinition td = kvp.Value;
                for (int i = 0; i < td.Count; i++) {
                    FieldDefinition fd = td[i];
                    if (fd.Scm.type is ROMFieldType_Vstr) {
                        VstrRefInfo vri = fd.Scm.addinfo as VstrRefInfo;
                        if ((vri != null) && (vri.rel == pdt.TableName) && ds.Tables.Contains(td.TableName)) {
                            DataDT dat = ds.Tables[td.TableName] as DataDT;
                            ds.UpdateVstrField(ref dat, td, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With no selected node, nothing happens. A table already loaded in the DataSet only needs
        /// a repaint. Any other node is rebuilt by calling the tree's AfterSelect handler again
        /// with a null sender.
        /// </summary>
        private void RefreshCurrentTable() {
            if (this.ROMTreeView.SelectedNode == null) {
                return;
            }
            string name = this.ROMTreeView.SelectedNode.Name;
            if (ds.Tables.Contains(name)) {
                this.DataV.Refresh();
                return;
            }
            TreeViewEventArgs tea = new TreeViewEventArgs(this.ROMTreeView.SelectedNode);
            this.ROMTreeView_AfterSelect(null, tea);
        }

        /// <summary>
        /// The dialog edits the tree under XMLDataNodeTop. RealDataNodeTop is the displayed copy,
        /// made by cloning that tree and removing its no-show nodes. After a change, the displayed
        /// copy is rebuilt from the dialog's result and put back at the top only when ROM data is
        /// loaded. History, selection and the map's dirty flag are updated after that.
        /// </summary>
        private void ManageDataTreeNode_Click(object sender, EventArgs e) {
            ManageTreeDataNodeForm mdnf = new ManageTreeDataNodeForm();
            mdnf.SetTreeView(this.XMLDataNodeTop);
            mdnf.main = this;
            mdnf.ds = this.ds;
            mdnf.ShowDialog();
            if (mdnf.Changed) {
                this.ROMTreeView.SuspendLayout();
                // Selection is cleared before the old displayed tree is removed from the view.
                this.ROMTreeView.SelectedNode = null;
                this.ROMTreeView.Nodes.Remove(RealDataNodeTop);
                this.XMLDataNodeTop = ((ROMTreeDataNode)mdnf.DataTopNode);
                RealDataNodeTop.Nodes.Clear();
                RealDataNodeTop = ((ROMTreeDataNode)XMLDataNodeTop.Clone());
                ROMTreeDataNode.RemoveNoShowTreeNode(RealDataNodeTop);
                if (SFCGENEditorGlobal.ROMAR.Count > 0) {
                    this.ROMTreeView.Nodes.Insert(0, RealDataNodeTop);
                    ExpandTreeViewNodes(RealDataNodeTop);
                }
                RemakeNodeHistory();
                this.ROMTreeView.ResumeLayout();
                // Selection returns to the history entry at CurrentHistoryIndex, after
                // RemakeNodeHistory has remapped the entries to the new tree.
                this.ROMTreeView.SelectedNode = NodeHistory[CurrentHistoryIndex];
                RefreshCurrentTable();
                SetROMMAPDirty();
            }
            GC.Collect();
        }

        /// <summary>
        /// Replaces history entries that are no longer in the tree with the first node of the same
        /// text found by search, or drops them if none is found. CurrentHistoryIndex moves back
        /// only for an entry dropped at or before it.
        /// </summary>
        private void RemakeNodeHistory() {
            for (int i = 0; i < NodeHistory.Count; i++) {
                // Nodes.Contains checks only top-level nodes, so every nested entry is looked up
                // again by Find.
                if (!this.ROMTreeView.Nodes.Contains(NodeHistory[i])) {
                    // Find matches node Name keys but is given the entry's Text, so a match
                    // depends on Name and Text being the same.
                    TreeNode[] tnc = this.ROMTreeView.Nodes.Find(NodeHistory[i].Text, true);
                    NodeHistory.RemoveAt(i);
                    if (tnc.Length != 0) {
                        NodeHistory.Insert(i,tnc[0]);
                    } else {
                        if (i <= CurrentHistoryIndex) {
                            CurrentHistoryIndex--;
                        }
                        // Stepping i back checks the entry that slid into this slot. Example: with
                        // 4 entries, CurrentHistoryIndex 2, and entry 1 dropped with no match, the
                        // index becomes 1 and the entry formerly at 2 is checked next at 1.
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Every matching entry is renamed. Both Text and Name change, so later lookups by key
        /// still find the node.
        /// </summary>
        public void UpdateNodeHistory(string orgname,string newname) {
            for (int i = 0; i < NodeHistory.Count; i++) {
                if (NodeHistory[i].Text == orgname) {
                    NodeHistory[i].Text = newname;
                    NodeHistory[i].Name = newname;
                }
            }
        }

        /// <summary>
        /// Only the first entry with this text is removed. Example: with current index 3, removing
        /// entry 1 gives 2, which still points at the same node; removing entry 3 gives 2, the
        /// entry before it.
        /// </summary>
        public void RemoveNodeHistory(string nodename) {
            for (int i = 0; i < NodeHistory.Count; i++) {
                if (NodeHistory[i].Text == nodename) {
                    NodeHistory.Remove(NodeHistory[i]);
                    if (i <= CurrentHistoryIndex) {
                        CurrentHistoryIndex--;
                    }
                    break;
                }
            }
        }

        private void ChangeROMMAPInfo_Click(Object sender, EventArgs e) {
            ROMMAPInfoForm rmif = new ROMMAPInfoForm();
            rmif.txtROMName.Text = RomMapXMLInfo.RomName;
            rmif.TargetRomName = RomMapXMLInfo.RomName;
            rmif.NewRommap = false;
            rmif.chkProgramSort.Checked = RomMapXMLInfo.ProgramPartSort;
            rmif.txtROMSize.Text = RomMapXMLInfo.RomSizeStr;
            rmif.txtHexPrefix.Text = UtilClass.HexPrefix;
            rmif.rtxtComment.Text = RomMapXMLInfo.RomMapTopComment.Trim();
            rmif.txtROMBaseBank.Text = RomMapXMLInfo.ROMBaseBank;
            // With ROM data loaded, the ROM name and size fields are locked in the dialog.
            if (SFCGENEditorGlobal.ROMAR.Count > 0) {
                rmif.txtROMName.Enabled = false;
                rmif.txtROMSize.Enabled = false;
            }
            if (rmif.ShowDialog() == DialogResult.OK) {
                RomMapXMLInfo.RomName = rmif.txtROMName.Text.Trim();
                UtilClass.HexPrefix = rmif.txtHexPrefix.Text.Trim();
                RomMapXMLInfo.RomSizeStr = rmif.txtROMSize.Text.Trim();
                RomMapXMLInfo.ProgramPartSort = rmif.chkProgramSort.Checked;
                // The comment is stored with a line break on each side.
                RomMapXMLInfo.RomMapTopComment = "\r\n" + rmif.rtxtComment.Text.Trim() + "\r\n";
                // A new name loads that name's plugin and reads the map again. The name and size
                // from the dialog are set again after the reread, so these values are the ones
                // kept.
                if (rmif.txtROMName.Text.Trim() != rmif.TargetRomName) {
                    LoadPlugin(RomMapXMLInfo.RomName);
                    ReadRomMapXML();
                    RomMapXMLInfo.RomName = rmif.txtROMName.Text.Trim();
                    RomMapXMLInfo.RomSizeStr = rmif.txtROMSize.Text.Trim();
                }
                // The base bank is set after any reread and is then passed to the disassembler.
                RomMapXMLInfo.ROMBaseBank = rmif.txtROMBaseBank.Text.Trim();
                SFCDisasm.SetROMBaseBank(RomMapXMLInfo.ROMBaseBank);
                SetROMMAPDirty();
                SetHexPrefix();
            }
        }

        private void DataPartGridView_DataError(Object sender, DataGridViewDataErrorEventArgs e) {

        }

        /// <summary>
        /// Finds the node to edit. In the ROM index view it comes from the selected row's name;
        /// otherwise it is the selected tree node. The matching node under XMLDataNodeTop is found
        /// as well, so a rename done by ChangeDataInfo can be copied to it.
        /// </summary>
        private void ChangeTableDefinition_Click(Object sender, EventArgs e) {
            TreeNode orgnode = this.ROMTreeView.SelectedNode;
            TreeNode savetop = this.ROMTreeView.TopNode;
            TreeNode xmlnode = null;
            if (ShowingROMIndex()) {
                int index = -1;
                // A selected row takes precedence over a selected cell.
                if (this.DataPartGridView.SelectedRows.Count > 0) {
                    index = this.DataPartGridView.SelectedRows[0].Index;
                } else if (this.DataPartGridView.SelectedCells.Count > 0) {
                    index = this.DataPartGridView.SelectedCells[0].RowIndex;
                }
                string nodename = DataPartGridView.Rows[index].Cells[ROMIndexDictionary.name].Value.ToString();
                TreeNode[] target = this.ROMTreeView.Nodes.Find(nodename, true);
                // If the name is in the displayed tree, its XML twin is found by the node's Name.
                // Otherwise the node exists only in the XML tree, that node is edited directly,
                // and there is no twin to update.
                if (target.Length != 0) {
                    orgnode = target[0];
                    target = this.XMLDataNodeTop.Nodes.Find(orgnode.Name, true);
                    if (target.Length != 0) {
                        xmlnode = target[0];
                    }
                } else {
                    target = this.XMLDataNodeTop.Nodes.Find(nodename, true);
                    if (target.Length != 0) {
                        orgnode = target[0];
                    }
                }
            } else {
                TreeNode[] target = this.XMLDataNodeTop.Nodes.Find(orgnode.Name, true);
                if (target.Length != 0) {
                    xmlnode = target[0];
                }
            }
            // ChangeDataInfo takes the nodes by ref. Only when it returns true does the XML twin
            // get the new name and text.
            if (ChangeDataInfo(ref orgnode, ref savetop, false)) {
                if (xmlnode != null) {
                    xmlnode.Name = orgnode.Name;
                    xmlnode.Text = orgnode.Text;
                }
                this.MoveToNode(this.ROMTreeView.SelectedNode);
            }
        }
        private void MainForm_Load(object sender, EventArgs e) {
            // Saved settings are restored before double buffering is turned on.
            ReadWindowState();
            ReadAutoDisasm();
            ReadDefaultIcon();
            ReadShowMX();
            this.EnableDataGridDoubleBuffered();
        }

        private void EnableDataGridDoubleBuffered() {
            // DoubleBuffered is a non-public property of DataGridView, so it is set through
            // reflection with NonPublic binding.
            typeof(DataGridView).GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(DataPartGridView, true, null);
        }

        private void DataPartGridView_UserDeletedRow(Object sender, DataGridViewRowEventArgs e) {
        }

        private void DataPartGridView_SelectionChanged(Object sender, EventArgs e) {

        }

        /// <summary>
        /// Rows are collected from the selected cells, so a partly selected row counts. Duplicates
        /// are dropped and the list is sorted. Every row except the first is emptied from the
        /// highest index down, with UpdateSR passed false. The first row is handled last, with
        /// true.
        /// </summary>
        private void RemoveRows_Click(Object sender, EventArgs e) {
            if (MessageBox.Show("選択している行を削除します。続行しますか?", "行の削除", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes) {
                List<int> rows = new List<int>();
                for (int i = 0; i < this.DataPartGridView.SelectedCells.Count; i++) {
                    if (!rows.Contains(this.DataPartGridView.SelectedCells[i].RowIndex)) {
                        rows.Add(this.DataPartGridView.SelectedCells[i].RowIndex);
                    }
                }
                rows.Sort();
                ProgramList pl = (ProgramList)this.Bs1.DataSource;
                // Going from the highest row down keeps the lower row indexes valid if emptying a
                // row changes the list.
                for (int j = rows.Count - 1; j >= 1; j--) {
                    pl[rows[j]].Vals = string.Empty;
                    UpdateSR(rows[j], pl, false);
                }
                // When every row is selected, the first row keeps the single value FF instead of
                // becoming empty. Example: in a list of 3 with all rows selected, rows 2 and 1 are
                // emptied and row 0 becomes FF.
                if (rows.Count == pl.Count) {
                    pl[rows[0]].Vals = "FF";
                } else {
                    pl[rows[0]].Vals = string.Empty;
                }
                UpdateSR(rows[0], pl, true);
                BinaryPosition bp = ds.GetBP(pl.TableName);
                this.dgrorg = null;
                this.dgrdst = null;
                // Jump addresses are checked against the table's binary position, then the whole
                // program is checked again.
                ds.CheckSRJUMPAddress(ref pl, bp);
                CheckProgram(pl);
            }
        }

        /// <summary>
        /// The hex editor receives the whole ROM. Its result is rejected if the length changed, and
        /// it is written back only when HasChanges reports edits.
        /// </summary>
        private void ShowOnHexEditor_Click(Object sender, EventArgs e) {
            HexModeForm hmf = new HexModeForm();
            hmf.SetBytes(SFCGENEditorGlobal.ROMAR);
            if (ReadOnlyMode) {
                hmf.SetReadonly();
            }
            if (hmf.ShowDialog() == DialogResult.OK) {
                List<byte> editedbytes = hmf.GetBytes().Bytes;
                if (SFCGENEditorGlobal.ROMAR.Count != editedbytes.Count) {
                    ErrorMessageBox.Show("編集前後で配列のサイズが異なっています。編集内容を破棄します。", "編集の失敗");
                    return;
                }
                if (hmf.GetBytes().HasChanges()) {
                    SFCGENEditorGlobal.ROMAR.SetBytes( editedbytes );
                    this.SetROMDirty();
                    // The range 0 to Count-1 covers the whole array, so empty-area data is
                    // recomputed for the entire ROM.
                    ds.UpdateEmptyArea(0, ds.ar.Count - 1);
                    // Unless chkReloadAll is checked, the current node is reloaded so the grid
                    // shows the new bytes.
                    if (!hmf.chkReloadAll.Checked) {
                        this.MoveToNode(this.ROMTreeView.SelectedNode);
                    }
                }
            }
        }

        private void AutoSRDisassemble_Click(Object sender, EventArgs e) {

        }

        private void AutoSRDisassemble_Context_Click(Object sender, EventArgs e) {

        }

        private bool ShowingROMIndex() {
            if (Bs1.DataSource is System.ComponentModel.BindingList<ROMIndexElem>) {
                return true;
            }
            return false;
        }

        private bool ShowingProgramList() {
            if (Bs1.DataSource is ProgramList) {
                return true;
            }
            return false;
        }

        private bool ShowingDataDT() {
            // Checks the table behind Bs1 rather than Bs1's source itself.
            if (this.GetDataTableFromDataSource(Bs1) is DataDT) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks every top-level program node and shows two reports. The first gives the count and
        /// names of nodes that CheckSRCalltypeCore judged wrong (1); the second gives those it
        /// could not decide (-1). Nodes that returned 0 are not listed.
        /// </summary>
        private void CheckSRCallType_Click(Object sender, EventArgs e) {
            StringBuilder err2 = new StringBuilder();
            StringBuilder suspect = new StringBuilder();
            int errcnt = 0;
            int suscnt = 0;
            foreach (TreeNode tn in this.RealProgramNodeTop.Nodes) {
                int r = CheckSRCalltypeCore(tn.Name);
                if (r == 1) {
                    errcnt++;
                    err2.AppendLine(tn.Name);
                } else if (r == -1) {
                    suscnt++;
                    suspect.AppendLine(tn.Name);
                }
            }
            MessageBox.Show(errcnt.ToString() + "\r\n" + err2.ToString(), "間違え");
            MessageBox.Show(suscnt.ToString() + "\r\n" + suspect.ToString(), "不明");
        }
        /// <summary>
        /// Returns -1 unless the name appears exactly once in ROMIndexTable. Otherwise it reads the
        /// byte at the entry's endpos. One of two byte values is expected with CallType 2 and the
        /// other with CallType 3. A matching pair returns 0, a swapped pair returns 1, and any
        /// other byte or call type returns -1.
        /// </summary>
        private int CheckSRCalltypeCore(string nodename) {
            List<ROMIndexElem> tlr = new List<ROMIndexElem>();
            foreach (KeyValuePair<int,ROMIndexElem> kvp in ds.ROMIndexTable) {
                if (kvp.Value.name == nodename) {
                    tlr.Add(kvp.Value);
                }
            }
            if (tlr.Count != 1) {
                return -1;
            }
            SRIndexElem sre = ds.SRIndexTable.GetBody(tlr[0].startpos);
            int v = tlr[0].endpos;
            if ((SFCGENEditorGlobal.ROMAR.Get1Byte(v) == 0x60) && (sre.CallType == 2)) return 0;
            if ((SFCGENEditorGlobal.ROMAR.Get1Byte(v) == 0x60) && (sre.CallType == 3)) return 1;
            if ((SFCGENEditorGlobal.ROMAR.Get1Byte(v) == 0x6b) && (sre.CallType == 3)) return 0;
            if ((SFCGENEditorGlobal.ROMAR.Get1Byte(v) == 0x6b) && (sre.CallType == 2)) return 1;
            return -1;
        }

        private void ROMTreeView_Enter(Object sender, EventArgs e) {
        }


        private void ViewMenu_Click(object sender, EventArgs e) {
            
        }

        /// <summary>
        /// Columns 4 and 5 are shown or hidden together with the menu check mark. Outside a program
        /// list, a click changes nothing.
        /// </summary>
        private void ShowMXStatus_Click(Object sender, EventArgs e) {
            if (this.ShowingProgramList()) {
                ShowMXStatus.Checked = !ShowMXStatus.Checked;
                this.DataPartGridView.Columns[4].Visible = ShowMXStatus.Checked;
                this.DataPartGridView.Columns[5].Visible = ShowMXStatus.Checked;
            }
        }

        private void ViewMenu_DropDownOpening(Object sender, EventArgs e) {
            // The item is enabled only for program lists, which matches the guard in
            // ShowMXStatus_Click.
            if (this.ShowingProgramList()) {
                ShowMXStatus.Enabled = true;
            } else {
                ShowMXStatus.Enabled = false;
            }
        }

        private void DataPartGridView_Scroll(object sender, ScrollEventArgs e) {
        }

        /// <summary>
        /// Stores the first displayed line and the focused line for each node. A value of -1 leaves
        /// that field unchanged, or at its default for a new entry. An empty node name stores
        /// nothing.
        /// </summary>
        private void SetDataPartGridLineInfo(string nodename,int FirstLine,int CurrentLine) {
            if (nodename == string.Empty) {
                return;
            }
            if (this.FocusedLineNo.ContainsKey(nodename)) {
                if (FirstLine != -1) {
                    this.FocusedLineNo[nodename].FirstDisplayLineIndex = FirstLine;
                }
                if (CurrentLine != -1) {
                    this.FocusedLineNo[nodename].FocusedLineIndex = CurrentLine;
                }
            } else {
                DataGridViewFocusInfo fi = new DataGridViewFocusInfo();
                if (FirstLine != -1) {
                    fi.FirstDisplayLineIndex = FirstLine;
                }
                if (CurrentLine != -1) {
                    fi.FocusedLineIndex = CurrentLine;
                }
                this.FocusedLineNo.Add(nodename, fi);
            }
        }

        private void DataPartGridView_ColumnWidthChanged(Object sender, DataGridViewColumnEventArgs e) {
            if (this.ShowingProgramList()) {
                // Widths are saved into the list for the current view, and an index outside that
                // list is ignored. Column widths in a DataDT view are not stored.
                if (e.Column.Index >= 0 && e.Column.Index < this.ProgramColumnWidth.Count) {
                    ProgramColumnWidth[e.Column.Index] = e.Column.Width;
                }
            } else if (this.ShowingROMIndex()) {
                if (e.Column.Index >= 0 && e.Column.Index < this.ROMIndexColumnWidth.Count) {
                    ROMIndexColumnWidth[e.Column.Index] = e.Column.Width;
                }
            }
        }

        private void InitRange_Click(object sender, EventArgs e) {

        }

        /// <summary>
        /// Finds the table and its binary position from the selected ROM index row or from the
        /// selected tree node. The plugin is asked first; if Plugin.ChangeElementSize returns true,
        /// the form does nothing more. Only fixed-length data goes on to be resized.
        /// </summary>
        private void ChangeElementSize_Click(Object sender, EventArgs e) {
            DataDT dt = GetDataTableFromDataSource(Bs1) as DataDT;
            int index = -1;
            if (this.DataPartGridView.SelectedRows.Count > 0) {
                index = this.DataPartGridView.SelectedRows[0].Index;
            } else if (this.DataPartGridView.SelectedCells.Count > 0) {
                index = this.DataPartGridView.SelectedCells[0].RowIndex;
            }
            BinaryPosition bp = null;
            if (ShowingROMIndex()) {
                bp = ds.GetBP(int.Parse(DataPartGridView.Rows[index].Cells[ROMIndexDictionary.startpos].Value.ToString()));
                dt = ds.CreateDataTable(DataPartGridView.Rows[index].Cells[ROMIndexDictionary.name].Value.ToString());
            } else {
                bp = ds.GetBP(ROMTreeView.SelectedNode.Name);
            }
            if (bp == null) {
                return;
            }
            if (Plugin.ChangeElementSize(dt, 0)) {
                return;
            }
            if (!(bp.Type is ROMIndexType_FLenData)) {
                return;
            }
            string newsizestr = "";
            // The new size can be typed in decimal, or in hex with the current HexPrefix.
            if (UtilClass.ShowInputDialog("レコードサイズの変更", "変更後のサイズを入力してください (16進表記で入力する場合は先頭に" + UtilClass.HexPrefix + "を付加)\r\n" + "現在サイズ:" + bp.ElementSize + "Byte", ref newsizestr, ImeMode.Disable) != DialogResult.OK) {
                return;
            }
            try {
                int newsize = UtilClass.ParseInt(newsizestr);
                if (newsize != bp.ElementSize) {
                    if (newsize > bp.ElementSize) {
                        // Growing the records needs ElementCount times the growth in free bytes
                        // right after the table. Example: 10 records growing from 4 to 6 bytes
                        // need 20 free bytes starting at EndPos + 1.
                        int temsz = bp.ElementCount * (newsize - bp.ElementSize);
                        if (!ds.CheckEmptyArea(bp.EndPos + 1, temsz)) {
                            ErrorMessageBox.Show("空き領域が不足しています");
                            return;
                        }
                    }
                    if (MessageBox.Show("レコードサイズの変更を行います(" + bp.ElementSize + "Byte → " + newsize + "Byte)。続行しますか？", "レコードサイズの変更", MessageBoxButtons.YesNo) == DialogResult.No) {
                        return;
                    }
                    // Added bytes are filled with 0 when the records grow; the fill byte is 0xFF
                    // when they shrink.
                    ds.ChangeElementSize(bp.StartPos, newsize, (newsize > bp.ElementSize) ? (byte)0 : (byte)0xff);
                    // Range info is refreshed for the selected tree node. Both dirty flags are
                    // then set directly, and the view is rebuilt.
                    this.SetRangeInfo(ROMTreeView.SelectedNode.Name);
                    ROMDirty = true;
                    ROMMAPDirty = true;
                    RefreshCurrentTable();
                }
            } catch {
                ErrorMessageBox.Show("レコードサイズの変更に失敗しました", "レコードサイズの変更");
            }
        }
        /// <summary>
        /// The search form is created once and kept. Later calls only give it the current ds. The
        /// static Main is set before the form is constructed.
        /// </summary>
        private void InitBinarySearchForm() {
            if (this.Sbhp != null) {
                this.Sbhp.ds = this.ds;
                return;
            }
            SearchByHexPatternForm.Main = this;
            this.Sbhp = new SearchByHexPatternForm();
            this.Sbhp.Owner = this;
        }

        private void SearchCallSRInPG_Click(object sender, EventArgs e) {
            // In a program list, the first cell of the first row holds the subroutine's start
            // address.
            int start = UtilClass.ParseInt(DataPartGridView.Rows[0].Cells[0].Value.ToString());
            SearchRefSRAddress(start);
        }

        /// <summary>
        /// Builds a hex byte pattern for a call to startaddr and runs the search form with it.
        /// CallType 2 uses a two-byte address and limits the search to the current bank. Other call
        /// types use a three-byte address and search the whole ROM. Address bytes are written
        /// lowest byte first.
        /// </summary>
        private void SearchRefSRAddress(int startaddr) {
            InitBinarySearchForm();
            ds.GetROMMapRow(startaddr);
            SRIndexElem sr = ds.GetSRInfo(startaddr);
            string pattern = "";
            int bs = -1;
            int be = ds.ar.Count;
            if (sr.CallType == 2) {
                bs = SFCDisasm.GetCurrentBank(startaddr);
                be = SFCDisasm.GetCurrentBankEnd(startaddr);
                string tmspattern = SFCDisasm.ConvertROMtoRAMAddressL2B(startaddr - bs, bs).ToString("X4");
                // Example: X4 text 8123 becomes "20 23 81".
                pattern = "20 " + tmspattern.Substring(2, 2) + " " + tmspattern.Substring(0, 2);
            } else {
                string tmspattern = SFCDisasm.ConvertROMtoRAMAddress(startaddr).ToString("X6");
                // Example: X6 text C08123 becomes "22 23 81 C0".
                pattern = "22 " + tmspattern.Substring(4, 2) + " " + tmspattern.Substring(2, 2) + " " + tmspattern.Substring(0, 2);
            }
            this.Sbhp.SearchWithCondition(pattern, bs, be, false, true, false);
        }

        private void SearchCallSRInROMIndex_Click(object sender, EventArgs e) {
            if (this.DataPartGridView.CurrentCell != null) {
                // In the ROM index grid, column 2 holds the start address. Rows that are not
                // subroutines are ignored.
                int startaddr = UtilClass.ParseInt(DataPartGridView.Rows[this.DataPartGridView.CurrentCell.RowIndex].Cells[2].Value.ToString());
                BinaryPosition bp = ds.GetBP(startaddr);
                if (bp == null) {
                    return;
                }
                if (!(bp.Type is ROMIndexType_SR)) {
                    return;
                }
                SearchRefSRAddress(startaddr);
            }
        }

        private void SearchCallSR_Click(object sender, EventArgs e) {
            // Dispatches the search according to the view that is showing.
            if (ShowingROMIndex()) {
                this.SearchCallSRInROMIndex_Click(sender, e);
            } else {
                this.SearchCallSRInPG_Click(sender, e);
            }
        }

        private void ChangePosInROMIndex_Click(object sender, EventArgs e) {
            this.ChangePos_Click(sender, e);
        }

        /// <summary>
        /// Every item starts disabled and is enabled again by the current row's type. A row with no
        /// binary position, or an uncategorized one, enables only the empty-area check. Subroutine
        /// rows enable remove, change and search. Other types leave all four items off.
        /// </summary>
        private void RomIndexMenuStrip_Opening(object sender, CancelEventArgs e) {
            RemoveSRInfoInROMIndex.Enabled = false;
            ChangeSRInfoInROMIndex.Enabled = false;
            SearchCallSRInROMIndex.Enabled = false;
            CheckEmptyAreaInROMIndex.Enabled = false;
            if (this.DataPartGridView.CurrentCell == null) {
                return;
            }
            int startaddr = UtilClass.ParseInt(DataPartGridView.Rows[this.DataPartGridView.CurrentCell.RowIndex].Cells[2].Value.ToString());
            BinaryPosition bp = ds.GetBP(startaddr);
            if (bp == null) {
                CheckEmptyAreaInROMIndex.Enabled = true;
                return;
            }
            if (bp.Type is ROMIndexType_Uncategorized) {
                CheckEmptyAreaInROMIndex.Enabled = true;
                return;
            }
            if (!(bp.Type is ROMIndexType_SR)) {
                return;
            }
            RemoveSRInfoInROMIndex.Enabled = true;
            ChangeSRInfoInROMIndex.Enabled = true;
            SearchCallSRInROMIndex.Enabled = true;
        }

        private void RemoveSRInfoInROMIndex_Click(object sender, EventArgs e) {
            RemoveSRInfo_Click(sender, e);
        }

        private void ChangeSRInfoInROMIndex_Click(object sender, EventArgs e) {
            ChangeSRInfo_Click(sender, e);
        }

        private void DefinNewSRInROMIndex_Click(object sender, EventArgs e) {
            DefineNewSR_Click(sender, e);
        }

        /// <summary>
        /// The three copy-format items act as a group. Each one unchecks the other two and sets the
        /// static hpm used by SFCGENEditorDataGridView.
        /// </summary>
        private void AddPrefix_Click(object sender, EventArgs e) {
            this.NoConvert.Checked = false;
            this.ConvertToDec.Checked = false;
            SFCGENEditorDataGridView.hpm = SFCGENEditorDataGridView.HexCopyMethod.Hex;
        }

        private void ConvertToDec_Click(object sender, EventArgs e) {
            this.NoConvert.Checked = false;
            this.AddPrefix.Checked = false;
            SFCGENEditorDataGridView.hpm = SFCGENEditorDataGridView.HexCopyMethod.Dec;
        }

        private void NoConvert_Click(object sender, EventArgs e) {
            this.ConvertToDec.Checked = false;
            this.AddPrefix.Checked = false;
            SFCGENEditorDataGridView.hpm = SFCGENEditorDataGridView.HexCopyMethod.None;
        }


    }
}
