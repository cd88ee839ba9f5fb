/*
 * Handles the tree view and move-menu actions of the editor form. It enables context-menu items by
 * the kind of ROM entry selected, jumps from a node to its row in the ROM map grid, checks a
 * subroutine's declared call type against the listing shown, and runs empty-area checks. Several
 * tree-view handlers simply forward to shared click handlers, so one piece of logic serves the
 * program, data and tree-view menus. All of it works through the shared `ds` store, `ROMTreeView`
 * and `DataPartGridView`.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PluginBase;


namespace SFCGENEditor
{
	public partial class SFCGENEditorForm : System.Windows.Forms.Form, ISFCEditorPluginHost
	{
		private void JumpToCurrentPosInROMMAP_Click(object sender, EventArgs e)
		{
			TreeNode SelectedNode = ROMTreeView.SelectedNode;
			if (SelectedNode == null) {
				return;
			}
			// The lookup is by node name. A null result means the node has no ROM entry, so there
			// is no address to jump to.
			BinaryPosition BP = ds.GetBP(SelectedNode.Name);
			if (BP == null) {
				return;
			}

			// The view must switch to the ROM map first, because `MoveToAddressInROMMAP` does
			// nothing unless the ROM index is already showing.
			JumpToRommap_Click(sender, e);
			this.MoveToAddressInROMMAP(BP.StartPos);
		}
		private void MoveToAddressInROMMAP(int address)
		{
			if (!this.ShowingROMIndex()) {
				return;
			}

			// The row found by binary search is scrolled to the top, and its column 1 cell becomes
			// both selected and current.
			var idx = this.DoBinarySearchInROMMAPIndexByAddress(address);
			this.DataPartGridView.FirstDisplayedScrollingRowIndex = idx;
			this.DataPartGridView.Rows[idx].Cells[1].Selected = true;
			this.DataPartGridView.CurrentCell = this.DataPartGridView.Rows[idx].Cells[1];
		}

		private void MoveToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
		{
			// Both jump items are enabled only while a view other than the ROM map is showing.
			if (ShowingROMIndex()) {
				JumpToRommap.Enabled = false;
				JumpToCurrentPosInROMMAP.Enabled = false;
			} else {
				JumpToRommap.Enabled = true;
				JumpToCurrentPosInROMMAP.Enabled = true;
			}
		}

		private void JumpToCurrentPosInROMMAPfromProgram_Click(object sender, EventArgs e)
		{
			JumpToCurrentPosInROMMAP_Click(sender, e);
		}
		private void JumpToCurrentPosInROMMAPfromData_Click(object sender, EventArgs e)
		{
			JumpToCurrentPosInROMMAP_Click(sender, e);
		}

		private void JumpToCurrentPosInROMMAPfromTreeView_Click(object sender, EventArgs e)
		{
			JumpToCurrentPosInROMMAP_Click(sender, e);
		}


		private void ChangeSRInfoInTreeView_Click(object sender, EventArgs e)
		{
			this.ChangeSRInfo_Click(sender, e);
		}
		private void RemoveSRInfoInTreeView_Click(object sender, EventArgs e)
		{
			this.RemoveSRInfo_Click(sender, e);
		}

		/// <summary>
		/// Items are enabled by entry type: data entries get jump and table definition, and program
		/// entries get jump and the three SR items. For a type that is neither, each item keeps the
		/// state it had at the last opening.
		/// </summary>
		private void TreeViewMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (this.ROMTreeView.SelectedNode == null) {
				JumpToCurrentPosInROMMAPfromTreeView.Enabled = false;
				ChangeTableDefinitionInTreeView.Enabled = false;
				ChangeSRInfoInTreeView.Enabled = false;
				RemoveSRInfoInTreeView.Enabled = false;
				SearchCallSRInPGinTreeView.Enabled = false;
				return;
			}

			string name = ROMTreeView.SelectedNode.Name;
			BinaryPosition BP = ds.GetBP(name);
			if (BP == null) {
				JumpToCurrentPosInROMMAPfromTreeView.Enabled = false;
				ChangeTableDefinitionInTreeView.Enabled = false;
				ChangeSRInfoInTreeView.Enabled = false;
				RemoveSRInfoInTreeView.Enabled = false;
				SearchCallSRInPGinTreeView.Enabled = false;
			} else if (BP.Type is ROMIndexType_Data) {
				JumpToCurrentPosInROMMAPfromTreeView.Enabled = true;
				ChangeTableDefinitionInTreeView.Enabled = true;
				ChangeSRInfoInTreeView.Enabled = false;
				RemoveSRInfoInTreeView.Enabled = false;
				SearchCallSRInPGinTreeView.Enabled = false;
			} else if (BP.Type is ROMIndexType_Program) {
				JumpToCurrentPosInROMMAPfromTreeView.Enabled = true;
				ChangeTableDefinitionInTreeView.Enabled = false;
				ChangeSRInfoInTreeView.Enabled = true;
				RemoveSRInfoInTreeView.Enabled = true;
				SearchCallSRInPGinTreeView.Enabled = true;
			}
		}

		private void ChangeTableDefinitionInTreeView_Click(object sender, EventArgs e)
		{
			this.ChangeTableDefinition_Click(sender, e);
		}

		private void SearchCallSRInPGinTreeView_Click(object sender, EventArgs e)
		{
			// The start address comes from the first cell of the grid's first row, so the grid
			// must hold at least one row.
			int StartAddr = UtilClass.ParseInt(DataPartGridView.Rows[0].Cells[0].Value.ToString());
			SearchRefSRAddress(StartAddr);
		}

		private string GetDefaultPath()
		{
			// An empty default ROM path falls back to the working path.
			if (this.ROMDefaultPath.Length == 0) {
				return WorkingPath;
			}
			return ROMDefaultPath;
		}

		private void ROMTreeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			// The check runs only while a program listing is shown, just before the selection
			// leaves it.
			if (!this.ShowingProgramList()) {
				return;
			}
			if (IgnoreSRCheck) return;
			
			int StartAddr = UtilClass.ParseInt(DataPartGridView.Rows[0].Cells[0].Value.ToString());
			SRIndexElem SRInfo;
			if (CheckSRDefinitionAndImplementationFor606B(StartAddr, out SRInfo) == false) {
				// The message reports that the SR definition differs from its implementation. The
				// implementation shown is simply the opposite code of the defined call type.
				DialogResult result = MessageBox.Show("SRの定義(6B, 60)と実装が異なっています" +
					"(定義:" + ((SRInfo.CallType == /*SRB*/3) ? "6B" : "60") + " 実装:" + ((SRInfo.CallType == /*SRB*/3) ? "60" : "6B") + ")。" +
					"SRの定義を変更しますか?", "SR定義不一致検知",
					MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				if (result == DialogResult.Yes) {
					// Cancelling the selection keeps the current listing in the grid, so the
					// change dialog acts on that subroutine.
					e.Cancel = true;
					ChangeSRInfo_Click(sender, e);
				}
			}
		}
		/// <summary>
		/// Column 2 of every row is scanned. A mnemonic from entry 0x6B requires CallType 3, and
		/// one from entry 0x60 requires CallType 2; the first mismatch returns false. Rows with
		/// neither are ignored, so a listing with none returns true. `elem` is set before the scan
		/// so the caller can use its CallType in the warning.
		/// </summary>
		private bool CheckSRDefinitionAndImplementationFor606B(int StartAddr, out SRIndexElem elem)
		{
			elem = ds.GetSRInfo(StartAddr);
			for (int pos = 0; pos < DataPartGridView.Rows.Count; pos++) {
				if (DataPartGridView.Rows[pos].Cells[2].Value.ToString().StartsWith(SFCDisasm.mnlist[0x6B].Mnemonic)) {
					if (elem.CallType != /*SRB*/3) return false;
				} else if (DataPartGridView.Rows[pos].Cells[2].Value.ToString().StartsWith(SFCDisasm.mnlist[0x60].Mnemonic)) {
					if (elem.CallType != /*SR*/2) return false;
				}
			}
			return true;
		}
		

		private void CheckEmptyArea_Click(object sender, EventArgs e)
		{
			// The whole range of `ds.ar`, from 0 to Count - 1, is rechecked. The selected node is
			// then redisplayed if the ROM index is shown.
			ds.UpdateEmptyArea(0, ds.ar.Count - 1);
			if (ShowingROMIndex()) {
				MoveToNode(ROMTreeView.SelectedNode);
			}
		}

		/// <summary>
		/// 指定領域の連続した0x00をチェックします
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CheckEmptyAreaInROMIndex_Click(object sender, EventArgs e)
		{
			if (this.DataPartGridView.CurrentCell != null) {
				// The start and end addresses come from the current row, and `CheckRealEmpty`
				// fills `message` for the dialog.
				int startaddr = UtilClass.ParseInt(this.DataPartGridView.Rows[this.DataPartGridView.CurrentCell.RowIndex].Cells[IDX.STARTADDRESS].Value.ToString());
				int endaddr = UtilClass.ParseInt(this.DataPartGridView.Rows[this.DataPartGridView.CurrentCell.RowIndex].Cells[IDX.ENDADDRESS].Value.ToString());
				string message = "";
				ds.CheckRealEmpty(startaddr, endaddr, out message);
				MessageBox.Show(message, "空き領域チェック");
			}
		}

		#region dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
	}
}
