/*
 * Handles address navigation and definition editing in the ROM map editor window: jumping to a hex
 * address, listing the ROM map entries that contain an address, and adding, changing or removing
 * subroutine and data-table definitions. Edits go through the shared data set `ds`, and then the
 * tree view nodes, the grid bound through Bs1, the node history and the dirty flags are updated to
 * match. The binary searches assume the ROM index grid rows are in ascending address order. The
 * edit menu's enabled items are rebuilt on each opening from the current selection. Read-only and
 * lite modes are applied last, and then the plugin adds its own items.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml.Serialization;
using PluginBase;
using Be.Windows.Forms;

namespace SFCGENEditor
{
	public partial class SFCGENEditorForm : Form, ISFCEditorPluginHost
	{
		#region post-search

		/// <summary>
		/// Returns the grid row whose start position equals startpos; `high` holds the lowest
		/// candidate row and `low` the highest. For example, with starts 0x8000, 0x8100 and 0x8200
		/// and startpos 0x8200: current=1 is too small, so high=2, and current=2 matches.
		/// </summary>
		private int DoBinarySearchInROMMAPIndexByStartPos(int startpos)
		{
			//バイナリサーチ
			int high = 0;									//バイナリサーチ上端
			int low = DataPartGridView.Rows.Count - 1;		//バイナリサーチ下端
			int current = 0;								//バイナリサーチ現在行
			while (low >= high)
			{
				current = (high + low) / 2;
				int currentstartpos = UtilClass.ParseInt(DataPartGridView.Rows[current].Cells[ROMIndexDictionary.startpos].Value.ToString());
				if (startpos == currentstartpos)
				{
					return current;
				}
				else if (currentstartpos < startpos)
				{
					high = current + 1;
				}
				else
				{
					low = current - 1;
				}
			}
			// When the range empties without an exact match, row 0 is returned.
			return 0;
		}

		/// <summary>
		/// Returns the grid row whose [startpos, endpos] range contains address; it relies on the
		/// rows being sorted and non-overlapping, so that comparing against the end position
		/// decides which half to keep. For example, with a row 0x8000-0x80FF and address 0x8010,
		/// that row is returned. When no range contains the address, row 0 is returned.
		/// </summary>
		private int DoBinarySearchInROMMAPIndexByAddress(int address)
		{
			//バイナリサーチ
			int high = 0;									//バイナリサーチ上端
			int low = DataPartGridView.Rows.Count - 1;		//バイナリサーチ下端
			int current = 0;								//バイナリサーチ現在行
			while (low >= high)
			{
				current = (high + low) / 2;
				int currentstartpos = UtilClass.ParseInt(DataPartGridView.Rows[current].Cells[ROMIndexDictionary.startpos].Value.ToString());
				int currentendpos = UtilClass.ParseInt(DataPartGridView.Rows[current].Cells[ROMIndexDictionary.endpos].Value.ToString());
				if (currentstartpos <= address && currentendpos >= address)
				{
					return current;
				}
				else if (currentendpos < address)
				{
					high = current + 1;
				}
				else
				{
					low = current - 1;
				}
			}
			return 0;
		}
		
		#endregion
		
		#region focus controller

		private void MoveToTreeView_Click(object sender, EventArgs e)
		{
			this.ROMTreeView.Focus();
		}

		/// <summary>
		/// Focus moves to the grid only while it is enabled, so a disabled grid never takes
		/// keyboard focus.
		/// </summary>
		private void MoveToData_Click(object sender, EventArgs e)
		{
			if (this.DataPartGridView.Enabled)
			{
				this.DataPartGridView.Focus();
			}
		}

		private void MoveToAdditional_Click(object sender, EventArgs e)
		{
			this.ROMBinaryImage.Focus();
		}

		#endregion focus controller

		#region address jump menu

		/// <summary>アドレスジャンプ(メニュークリック)</summary>
		private void AddressJump_Click(object sender, EventArgs e)
		{
			// The input is hex with or without the prefix; the prefix is added when missing before
			// parsing, so "8000" and prefix+"8000" give the same address.
			string input = "";
			if (UtilClass.ShowInputDialog("アドレスジャンプ", "ジャンプ先のアドレスを16進表記で入力してください", ref input, ImeMode.Disable) == DialogResult.OK)
			{
				// Any parse or lookup exception is swallowed by the empty catch below, so bad
				// input simply leaves the view unchanged.
				try
				{
					input = input.Trim();
					int address = 0;
					if (input.StartsWith(UtilClass.HexPrefix))
					{
						address = UtilClass.ParseInt(input);
					}
					else
					{
						address = UtilClass.ParseInt(UtilClass.HexPrefix + input);
					}
					// The grid is searched only when it has focus and is showing the ROM index;
					// otherwise the jump goes through the tree view.
					SearchingTarget st = SearchingTarget.TreeViewPane;
					if ((this.GetActiveControl()) == this.DataPartGridView && this.ShowingROMIndex())
					{
						st = SearchingTarget.DataView;
					}
					if (st == SearchingTarget.DataView)
					{
						//info行の検索
						if (ds.GetOverlapRecROMIndex(address, address).Count == 0)
						{
							return;
						}
						if (this.ShowingROMIndex())
						{
							// The grid is searched only when column 2 (start position) is sorted
							// ascending; any other sort order gets an error message and no jump.
							if (this.DataPartGridView.SortedColumn == this.DataPartGridView.Columns[2] && this.DataPartGridView.SortOrder == System.Windows.Forms.SortOrder.Ascending)
							{
								//開始位置で昇順ソートされている場合のみ有効
								this.MoveToAddressInROMMAP(address);
							}
							else
							{
								PluginBase.ErrorMessageBox.Show("現バージョンではROMインデックスはStartPosが昇順でソートされる場合のみ対応しています");
								return;
							}
						}
						else
						{
							st = SearchingTarget.TreeViewPane;
						}
					}
					if (st == SearchingTarget.TreeViewPane)
					{
						JumpAddressOfTreeView(address);
					}
				}
				catch { }
			}
		}

		/// <summary>
		/// Selects the tree node for the ROM map entry that covers address and, for a table view,
		/// scrolls the grid to the matching row. If the covering entry has no tree node, the search
		/// repeats with the entry that begins right after its end, until a node is found or no
		/// entry remains.
		/// </summary>
		public void JumpAddressOfTreeView(int address)
		{
			//まず、アドレスに対して存在するROMIndexを検索
			List<ROMIndexElem> dr = ds.GetOverlapRec(address, address);
			if (dr.Count == 0)
			{
				return;
			}
			//ノードに存在するかを確認し、存在しなければ一つ隣のアドレスで同じことを繰り返す
			
			TreeNode[] SearchResult = this.ROMTreeView.Nodes.Find(dr[0].name, true);
			while (SearchResult.Length == 0)
			{
				dr = ds.GetOverlapRec(dr[0].endpos + 1, dr[0].endpos + 1);
				if (dr.Count == 0)
				{
					return;
				}
				SearchResult = this.ROMTreeView.Nodes.Find(dr[0].name, true);
			}

			// The selection handler is called directly with a null sender. Bs1.DataSource is
			// cleared first, so a non-null value afterwards shows that the handler bound a table
			// for this node.
			TreeViewEventArgs tva = new System.Windows.Forms.TreeViewEventArgs(SearchResult[0]);
			tva.Node.Name = SearchResult[0].Name;
			Bs1.DataSource = null;
			this.ROMTreeView_AfterSelect(null, tva);
			if (!this.ShowingROMIndex())
			{
				if (Bs1.DataSource != null)
				{
					//データソースが取得できているようなら、テーブルのはずだから数値で検索するのではなく、どの行が一致するか全行検索する
					BinaryPosition bp = ds.GetBP(this.ROMTreeView.SelectedNode.Name);
					// Row 0 is used when the address falls outside the node's range or no row is
					// found.
					int i = 0;
					if (ShowingProgramList())
					{
						if (address >= bp.StartPos && address <= bp.EndPos)
						{
							ProgramList pl = Bs1.DataSource as ProgramList;
							try
							{
								// Finds the last program line whose Addr is not above address: the
								// scan stops at the first larger Addr and then steps back one. For
								// Addrs 0x8000, 0x8003, 0x8005 and address 0x8004, the scan stops
								// at i=2, giving row 1. Running past the end throws, and the catch
								// ends the scan.
								while (address >= pl[i].Addr)
								{
									i++;
								}
							}
							catch { }//データがない時どうも飛ばない
							if (i > 0)
							{
								i--;
							}
						}
					}
					else if (ShowingDataDT())
					{
						if (address >= bp.StartPos && address <= bp.EndPos)
						{
							// Records are fixed size, so the row is the byte offset divided by the
							// element size; for StartPos 0x10000, ElementSize 4 and address
							// 0x1000A, the row is 10/4 = 2.
							i = (address - bp.StartPos) / bp.ElementSize;
						}
					}

					this.DataPartGridView.Rows[i].Cells[0].Selected = true;

					this.DataPartGridView.CurrentCell = this.DataPartGridView.Rows[i].Cells[0];
					this.DataPartGridView.FirstDisplayedCell = this.DataPartGridView[0, i];
					// For data tables, the selection-changed handler is run by hand so that views
					// depending on the selected row are refreshed.
					if (this.ShowingDataDT())
					{
						dataGridView1_SelectionChanged(null, null);
					}
				}
			}
		}

		private void QuickSearch_Click(object sender, EventArgs e)
		{
			string input = "";
			if (UtilClass.ShowInputDialog("アドレス早引き", "調べたいアドレスを入力してください (16進表記)", ref input, ImeMode.Disable) == DialogResult.OK)
			{
				try
				{
					int address = 0;
					if (input.StartsWith(UtilClass.HexPrefix))
					{
						address = UtilClass.ParseInt(input);
					}
					else
					{
						address = UtilClass.ParseInt(UtilClass.HexPrefix + input);
					}
					// Every ROM map row that includes the address is listed, one "type
					// description: name" line per row, for example when a data part lies inside a
					// larger block.
					List<ROMIndexElem> dr = ds.GetROMMapRowIncluding(address);
					if (dr.Count > 0)
					{
						string msg = "";
						foreach (ROMIndexElem rie in dr)
						{
							msg += rie.type.TypeDesc + ": ";
							msg += rie.name + "\r\n";
						}
						PluginBase.NoticeMessageBox.Show(msg);
					}
					else
					{
						PluginBase.NoticeMessageBox.Show("該当する項目は存在しません");
					}
				}
				catch { }
			}
		}

		#endregion

		#region define new function

		//追加
		private void DefineNewSR_Click(object sender, EventArgs e)
		{
			// The dialog is seeded with a fresh program record from ds; nothing is added unless
			// the user confirms with OK.
			SRInfoForm infoform = new SRInfoForm();
            infoform.parent = this;
			infoform.EnableAutoEndCalc(this.EnableAutoDisasm);
			infoform.SetNewSRInfo();
			infoform.ROMIndexInfo = ds.CreateNewROMIndexProgramRec();
			if (infoform.ShowDialog() == DialogResult.OK)
			{
				ROMIndexElem dr = infoform.ROMIndexInfo;
				SRIndexElem srinf = infoform.SRIndexInfo;
				// The definition is stored in ds before the tree node is created, so
				// DefineNewSRCore can look up its neighbours.
				ds.AddSRDefinition(dr, srinf, true);
				DefineNewSRCore(dr.startpos, dr.endpos, dr.name);
			}
		}

        //追加のノード追加
        public TreeNode InsertSRTreeNode(int startaddr, string nodename, bool AutoDisasm, bool Sort)
        {
			// Nodes that are not from auto-disassembly are recorded in UserDefinedProgramNodeList.
			TreeNode node = new TreeNode();
			node.Name = nodename;
			node.Text = nodename;
			if (!AutoDisasm)
			{
				UserDefinedProgramNodeList.Add(node);
			}
			// With sorting on, the node goes in front of the node for the next subroutine that ds
			// reports after startaddr, which keeps the program nodes in address order. If that
			// node is not in the tree, an error is shown and the new node is appended at the end.
			if (Sort)
			{
				ROMIndexElem nextsr = ds.GetNextSRROMIndex(startaddr);
				if (nextsr != null)
				{
					TreeNode[] tn = RealProgramNodeTop.Nodes.Find(nextsr.name, true);
					if (tn.Length == 0)
					{
						ErrorMessageBox.Show(nextsr.name + " not found in treeview");
						RealProgramNodeTop.Nodes.Add(node);
					}
					else
					{
						RealProgramNodeTop.Nodes.Insert(tn[0].Index, node);
					}
				}
				else
				{
					RealProgramNodeTop.Nodes.Add(node);
				}
			}
			else
			{
				RealProgramNodeTop.Nodes.Add(node);
			}
            return node;
        }

		/// <summary>
		/// Adds the tree node for a newly stored subroutine, marks the ROM map dirty and refreshes
		/// whichever grid is showing.
		/// </summary>
		private void DefineNewSRCore(int startaddr, int endaddr, string SRName)
		{
			//ノードの追加
			this.InsertSRTreeNode(startaddr + 1, SRName, false, RomMapXMLInfo.ProgramPartSort);
			this.ROMMAPDirty = true;
			//データグリッドの選択
			if (this.ShowingROMIndex())
			{
				// The first visible row is saved before MoveToNode rebinds the grid and restored
				// afterwards, so the view does not jump back to the top.
				int firstrow = this.DataPartGridView.FirstDisplayedScrollingRowIndex;
				this.MoveToNode(this.ROMTreeView.SelectedNode);
				if (firstrow < this.DataPartGridView.RowCount)
				{
					this.DataPartGridView.FirstDisplayedCell = this.DataPartGridView[1, firstrow];
					// The new row is located by address, which relies on the grid being in
					// ascending start order.
					int index = this.DoBinarySearchInROMMAPIndexByAddress(startaddr);
					this.DataPartGridView.Rows[index].Cells[1].Selected = true;
					this.DataPartGridView.CurrentCell = this.DataPartGridView.Rows[index].Cells[1];
				}
			}
			else if (this.ShowingProgramList())
			{
				// In the program list, the listing's function info and subroutine definitions are
				// refreshed and the listing is re-checked to pick up the new entry.
				ProgramList pl = (this.Bs1.DataSource as ProgramList);
				if (pl != null)
				{
					BinaryPosition bp = this.ds.GetBP(pl.TableName);
					this.SetFunctionInfo(bp);
					ds.UpdateSRDefinitionInfo(ref pl);
					this.CheckProgram(pl);
					this.dataGridView1_SelectionChanged(null, null);
					this.ROMTreeView.SelectedNode.EnsureVisible();
				}
			}
		}

		#endregion

		#region change sr info

		// 情報変更
		private void ChangeSRInfo_Click(object sender, EventArgs e)
		{
			SRInfoForm infoform = new SRInfoForm();
            infoform.parent = this;
			infoform.EnableAutoEndCalc(this.EnableAutoDisasm);
			// The name comes from the tree selection, or, when the ROM index is showing, from the
			// name column of the grid's selected row or selected cell.
			string searchstr = this.ROMTreeView.SelectedNode.Name;
			TreeNode node = this.ROMTreeView.SelectedNode;
			if (this.ShowingROMIndex())
			{
				int row = -1;
				if (this.DataPartGridView.SelectedRows.Count > 0)
				{
					row = this.DataPartGridView.SelectedRows[0].Index;
				}
				else if (this.DataPartGridView.SelectedCells.Count > 0)
				{
					row = this.DataPartGridView.SelectedCells[0].RowIndex;
				}
				searchstr = this.DataPartGridView.Rows[row].Cells[ROMIndexDictionary.name].Value.ToString();
			}
			BinaryPosition bp = ds.GetBP(searchstr);
			if (bp != null)
			{
				ROMIndexElem dr = ds.GetROMMapRow(bp.StartPos);
				SRIndexElem srdr = ds.GetSRInfo(bp.StartPos);
				// The records are passed by ref, so the dialog's edits are made to dr and srdr,
				// which are then used below.
				infoform.SetExistingSRInfo(ref dr, ref srdr);
				if (infoform.ShowDialog() == DialogResult.OK)
				{
					// The tree node is still found under its old name (searchstr) and then renamed
					// to the edited name.
					TreeNode[] SearchResult = this.RealProgramNodeTop.Nodes.Find(searchstr, true);
					SearchResult[0].Name = dr.name;
					SearchResult[0].Text = dr.name;
					if (!srdr.AutoDis && !UserDefinedProgramNodeList.Contains(SearchResult[0]))
					{
						UserDefinedProgramNodeList.Add(SearchResult[0]);
					}
					// The old bounds from bp tell ChangePosition which range to replace with the
					// edited records.
					ds.ChangePosition(bp.StartPos , bp.EndPos, dr, srdr);
					if (this.ShowingROMIndex())
					{
						int firstrow = this.DataPartGridView.FirstDisplayedScrollingRowIndex;
						this.MoveToNode(this.ROMTreeView.SelectedNode);
						if (firstrow < this.DataPartGridView.RowCount)
						{
							this.DataPartGridView.FirstDisplayedCell = this.DataPartGridView[1, firstrow];
						}
					}
					else
					{
						this.PrepareProgramDataGrid(this.ROMTreeView.SelectedNode);
						this.SetFunctionInfo(ds.GetBP(dr.startpos));
					}
					this.ROMMAPDirty = true;
				}
			}
		}
		
		/// <summary>
		/// After a range moves from bp (old) to dr (new), blank ROM map rows are adjusted so that
		/// the uncovered gap stays blank. For example, when old 0x100-0x1FF becomes new
		/// 0x120-0x1FF, a blank ending at 0xFF is extended to 0x11F; if there is no such blank, a
		/// new blank 0x100-0x11F is inserted.
		/// </summary>
		private void ChangeNearROMIndex(ROMIndexElem dr, BinaryPosition bp)
		{
			//前や後ろのノードの影響を受ける部分を変更する
			//前後が空白部分(ROMで指定されていない部分)～変更対象の間にある空白部分を潰すように指定しなおす
			List<ROMIndexElem> temprow = ds.GetOverlapRec(dr.startpos, dr.endpos);
			if (bp.StartPos < dr.startpos)
			{
				ROMIndexElem reblank = ds.GetROMMapRowEmptyByEndAddr(bp.StartPos - 1);
				if (reblank != null)
				{
					reblank.endpos = dr.startpos - 1;
				}
				else
				{
					ds.InsertNewEmptyRow(bp.StartPos, dr.startpos - 1);
				}
			}
			else if (bp.StartPos > dr.startpos)
			{
				// When the range moved earlier, the blank before the old start either ends just
				// before the new start, or is removed when the new range covers it completely.
				ROMIndexElem reblank = ds.GetROMMapRowEmptyByEndAddr(bp.StartPos - 1);
				if (reblank != null)
				{
					if (reblank.startpos < dr.startpos)
					{
						//元位置の前がブランクで、元位置が挿入したい位置に引っかかってる
						reblank.endpos = dr.startpos - 1;
					}
					else
					{
						//そうでないならブランクの開始アドレスから一つ後ろのアドレスより後に元位置がある(けど挿入したい位置にはない)ので
						//現在のブランクを削除
						ds.RemoveEmptyRow(reblank.startpos);
					}
				}
			}
			// The end side mirrors the start side: a shrinking end moves the start of the
			// following blank to dr.endpos+1, or inserts a blank up to the old end; a growing end
			// trims or removes that blank.
			if (bp.EndPos > dr.endpos)
			{
				ROMIndexElem nextblank = ds.GetROMMapRowEmpty(bp.EndPos + 1);
				if (nextblank != null)
				{
					SFCGENEditorGlobal.ROMIndexTable.ChangeStartPos(nextblank, dr.endpos + 1);
				}
				else
				{
					ds.InsertNewEmptyRow(dr.endpos + 1, bp.EndPos);
				}
			}
			else if (bp.EndPos < dr.endpos)
			{
				ROMIndexElem nextblank = ds.GetROMMapRowEmpty(bp.EndPos + 1);
				if (nextblank != null)
				{
					if (nextblank.endpos > dr.endpos)
					{
						//元位置が挿入したい位置に引っかかってる
						SFCGENEditorGlobal.ROMIndexTable.ChangeStartPos(nextblank, dr.endpos + 1);
					}
					else
					{
						//そうでないならブランクの終了アドレスより後に元位置がある(けど挿入したい位置にはない)ので
						ds.RemoveEmptyRow(nextblank.startpos);
					}
				}
			}
		}

		/// <summary>
		/// A start address is accepted only when no ROM map row already begins there.
		/// </summary>
		public bool CheckSRStartPos(int addr)
		{
			if(ds.GetROMMapRow(addr)!=null)
			{
				return false;
			}
			return true;
		}

		public ROMIndexElem MakeROMIndexNewRow()
		{
			return ds.CreateNewROMIndexProgramRec();
		}

		private void Edit_DropDownOpening(object sender, System.EventArgs e)
		{
			// The finally block runs even after the early returns, so the read-only and lite
			// overrides and the plugin items are always applied last.
			string name = this.ROMTreeView.SelectedNode.Name;
			try
			{
				this.ResetEditMenuStatus();
				
				if (this.ShowingROMIndex())
				{
					if (this.EnableEditMenusShowingROMIndex())
					{
						return;
					}
				}
				else
				{
					// In tree mode, items for the selected node are enabled only when it has a
					// BinaryPosition and a ROM map row with the same start and name.
					if (this.pictureBox1.Image != null)
					{
						this.SaveImageAsBMP.Enabled = true;
					}
					BinaryPosition bp = ds.GetBP(name);
					if (bp == null)
					{
						return;
					}
					if (ds.GetROMMapRow(bp.StartPos, name) == null)
					{
						return;
					}
					this.ChangePos.Enabled = bp.Type.ChangablePosition;
					// Data-table types enable the table items; other types are treated as
					// subroutines and enable the subroutine items. Removal is offered only for
					// subroutines that are not from auto-disassembly.
					if (bp.Type.EditDropDownData)
					{
						this.LineJump.Enabled = true;
						this.ChangeTableDefinition.Enabled = bp.Type.ChangableDataDefinition;
						this.ChangeElementCount.Enabled = !bp.Type.LimitDataCountToOne;
						this.ChangeElementSize.Enabled = bp.Type.ChangableRecordSize;
						this.CopyRecords.Enabled = bp.Type.EnableCopyRow;
						this.ReloadTable.Enabled = true;
						this.PasteFromClipboard.Enabled = true;
					}
					else
					{
						this.ChangeSRInfo.Enabled = true;
						this.SearchCallSR.Enabled = true;
						SRIndexElem srinf = ds.GetSRInfo(bp.StartPos);
						if (!srinf.AutoDis)
						{
							this.RemoveSRInfo.Enabled = true;
						}
					}
				}
			}
			finally
			{
				// These overrides come after all other enabling, so read-only and lite modes win
				// whatever the selection is.
				if (this.ReadOnlyMode)
				{
					this.PasteFromClipboard.Enabled = false;
					this.ChangePos.Enabled = false;
					this.ChangeElementCount.Enabled = false;
					this.CopyRecords.Enabled = false;
				}
				if (LiteMode)
				{
					this.DefineNewSR.Enabled = false;
					this.ChangeSRInfo.Enabled = false;
					this.RemoveSRInfo.Enabled = false;
					this.CheckSRCallType.Enabled = false;
				}
				// Removes every item after CustomMenuSeparator, which drops the plugin items from
				// the previous opening before the plugin adds them again.
				while (this.EditMenu.DropDownItems[this.EditMenu.DropDownItems.Count - 1] != this.CustomMenuSeparator)
				{
					this.EditMenu.DropDownItems.RemoveAt(this.EditMenu.DropDownItems.Count - 1);
				}
				this.CustomMenuSeparator.Visible = false;
				this.Plugin.Edit_DropDownOpening(this.EditMenu,sender,e);
			}
		}

		/// <summary>
		/// Puts every edit item in its base state: search, jump and definition commands on, and
		/// selection-dependent commands off.
		/// </summary>
		private void ResetEditMenuStatus()
		{
			this.Search.Enabled = true;
			this.SearchByPattern.Enabled = true;
			this.AddressJump.Enabled = true;
			this.QuickSearch.Enabled = true;
			this.ManageDataTreeNode.Enabled = true;
			this.DefineNewSR.Enabled = true;
			this.CheckSRCallType.Enabled = true;
			this.ShowOnHexEditor.Enabled = true;
			this.LineJump.Enabled = false;
			this.ChangePos.Enabled = false;
			this.ChangeTableDefinition.Enabled = false;
			this.PasteFromClipboard.Enabled = false;
			this.ReloadTable.Enabled = false;
			this.ChangeElementCount.Enabled = false;
			this.ChangeElementSize.Enabled = false;
			this.CopyRecords.Enabled = false;
			this.ChangeSRInfo.Enabled = false;
			this.RemoveSRInfo.Enabled = false;
			this.SearchCallSR.Enabled = false;
			this.SaveImageAsBMP.Enabled = false;
		}
		
		/// <summary>
		/// Enables items for the ROM index row that is selected. It returns true when no row is
		/// selected, when the row is data, or when the subroutine can be removed, and false
		/// otherwise; the caller stops in both cases, so the value changes nothing there.
		/// </summary>
		private bool EnableEditMenusShowingROMIndex()
		{
			int row = -1;
			if (this.DataPartGridView.SelectedRows.Count > 0)
			{
				row = this.DataPartGridView.SelectedRows[0].Index;
			}
			else if (this.DataPartGridView.SelectedCells.Count > 0)
			{
				row = this.DataPartGridView.SelectedCells[0].RowIndex;
			}
			if (row < 0)
			{
				return true;
			}
			ROMIndexType type = this.DataPartGridView.Rows[row].Cells[ROMIndexDictionary.type].Value as ROMIndexType;
			string searchstr = this.DataPartGridView.Rows[row].Cells[ROMIndexDictionary.name].Value.ToString();
			this.ChangePos.Enabled = type.ChangablePosition;
			if (type.EditDropDownData)
			{
				this.ChangeTableDefinition.Enabled = type.ChangableDataDefinition;
				this.ChangeElementCount.Enabled = !type.LimitDataCountToOne;
				this.ChangeElementSize.Enabled = type.ChangableRecordSize;
				// Reload is offered only when ds already holds a loaded table with this name.
				if (this.ds.Tables.Contains(searchstr))
				{
					this.ReloadTable.Enabled = true;
				}
				return true;
			}
			else
			{
				// This start-position cell is read with int.Parse, not UtilClass.ParseInt.
				SRIndexElem srinf = ds.GetSRInfo(int.Parse(this.DataPartGridView.Rows[row].Cells[ROMIndexDictionary.startpos].Value.ToString()));
				this.ChangeSRInfo.Enabled = true;
				this.SearchCallSR.Enabled = true;
				if (srinf != null && !srinf.AutoDis)
				{
					this.RemoveSRInfo.Enabled = true;
					return true;
				}
			}
			return false;
		}
		#endregion

		#region Data definition adding routines

		/// <summary>
		/// dataGridView1のフォーマットを変換する
		/// </summary>
		private void dataGridView1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			if (this.ShowingDataDT())
			{
				if (this.DataPartGridView.CurrentCell != null)
				{
					// The format is taken from the current cell's column, not from e.ColumnIndex,
					// so only columns whose format contains "X" switch between the two displays.
					string format = this.DataPartGridView.Columns[this.DataPartGridView.CurrentCell.ColumnIndex].DefaultCellStyle.Format;
					if (format.Contains("X"))
					{
						// The cell being edited shows the prefix plus hex digits; other cells drop
						// their first character when the text starts with the prefix. Parse errors
						// keep the value unchanged.
						if (this.DataPartGridView.CurrentCell.IsInEditMode && e.RowIndex == this.DataPartGridView.CurrentCell.RowIndex && e.ColumnIndex == this.DataPartGridView.CurrentCell.ColumnIndex)
						{
							//多分ここはエディットモードの時
							//値を16進数で表示するように修正
							try
							{
								e.Value = UtilClass.HexPrefix + int.Parse(e.Value.ToString()).ToString(format);
							}
							catch { }
						}
						else
						{
							//多分ここはそうでない時
							try
							{
								if (e.Value.ToString().StartsWith(UtilClass.HexPrefix))
								{
									e.Value = e.Value.ToString().Substring(1);
								}
							}
							catch { }
						}
					}
				}
			}
			else if (this.ShowingProgramList())
			{
				if (this.DataPartGridView.CurrentCell != null && this.DataPartGridView.CurrentCell.IsInEditMode && e.RowIndex == this.DataPartGridView.CurrentCell.RowIndex && e.ColumnIndex == this.DataPartGridView.CurrentCell.ColumnIndex)
				{
					// While an instruction is being edited, its raw bytes are read from the ROM at
					// the row's address and split using the row's m and x flags.
					int Addr = UtilClass.ParseInt(this.DataPartGridView.Rows[e.RowIndex].Cells[0].Value.ToString());
					ProgramList pl = this.Bs1.DataSource as ProgramList;
					e.Value = SFCDisasm.SplitBytesForEdit(SFCGENEditorGlobal.ROMAR, Addr, pl[e.RowIndex].m, pl[e.RowIndex].x);
				}
			}
		}

		/// <summary>
		/// When ds rejects the rename, the history and dirty flags are left unchanged.
		/// </summary>
		public bool ChangeDataNodeText(string orgname, string newname)
		{
			if (!ds.ChangeDataTableName(orgname, newname))
			{
				return false;
			}
			//履歴リストの再定義
			UpdateNodeHistory(orgname, newname);
			this.SetROMMAPDirty();
			return true;
		}

		/// <summary>
		/// データ定義を新規追加する
		/// </summary>
        /// <returns>データが追加されたかどうか</returns>
		public bool DefineDataInfo(out TreeNode tn , ref TreeNode TargetTopNode)
		{
			// tn starts as a visible data node and is replaced by a NoShowTreeNode when the
			// dialog's checkbox is checked. tn is set even when false is returned.
			DATAInforForm dataForm = new DATAInforForm();
			//下のルートにノードを追加
			tn = new ROMTreeDataNode();
			//下の形でデータテーブルを作る
			TableDefinition td = new TableDefinition();
			ROMIndexElem roe = ds.CreateNewROMIndexDataRec();

			dataForm.SetData("", ref roe, ref td, false, true, ds);//NoShowTree

			if (dataForm.ShowDialog() == DialogResult.OK)
			{
				try
				{
					roe.name = dataForm.txtDataName.Text.Trim();
					//データテーブルに反映
					td.TableName = roe.name;
					td.StartAddr = roe.startpos;
					ds.AddDataDefinition(roe, td, true);
					//最後に追加後の名前を取る
					if (dataForm.chkShowTree.Checked)
					{
						tn = new NoShowTreeNode();
					}
					tn.Text = roe.name;
					tn.Name = roe.name;

					TargetTopNode.Nodes.Add(tn);
					// After the node is added, the table schema is built, rows are loaded from the
					// ROM, and subroutines referenced from the table are auto-disassembled;
					// SRCount receives their count.
					DataDT dt = ds.PrepareTableSchema(roe.name, td);
					ds.LoadData(dt, td);
					int SRCount = 0;
					ds.ParseSRAutoDisasmFullTable(dt, td, ref SRCount);
					return true;
				}
				catch (Exception ex)
				{
					MessageBox.Show("エラーが発生しました。定義を追加しません。\r\n\r\n" + ex.Message, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Error);
					//一貫性保護で、追加が失敗していたら、追加したと思われるデフィニションを削除
					try
					{
						// On failure, the table definition and the tree node are removed again;
						// errors during this cleanup are ignored so that false is still returned.
						if (ds.TDIndexTable.ContainsKey(td.TableName))
						{
							ds.TDIndexTable.Remove(td.TableName);
						}
					}
					catch { }
					try
					{
						// The node was added under TargetTopNode, so it is removed from there.
						if (TargetTopNode.Nodes.Contains(tn))
						{
							TargetTopNode.Nodes.Remove(tn);
						}
					}
					catch { }
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// データ定義の構成を変更する
		/// </summary>
        /// <returns>変更が行われたかどうか</returns>
		/// <remarks>
		/// 変更の内容に伴いROMIndexも変更されなければならない
		/// </remarks>
		public bool ChangeDataInfo(ref TreeNode tn , ref TreeNode TargetTopNode, bool NoShowTree)
		{
			//対象データのROMIndexを取る
			BinaryPosition bp = ds.GetBP(tn.Text);
			// The old name is kept because tn may be renamed below, and the loaded table is stored
			// under the old name.
			string oldname = tn.Text;
			if (bp != null)
			{
				DATAInforForm dataForm = new DATAInforForm();
				//プロパティダイアログを開く前に対象データのROMIndexを取る
				ROMIndexElem roe = ds.GetROMMapRow(bp.StartPos, tn.Text);
				TableDefinition td = ds.GetTableDefinition(tn.Text);
				if (td == null)
				{
					td = new TableDefinition();
				}
				//変更前の開始位置を保持しておく
				int removedStartPos = bp.StartPos;
				//データテーブルを更新する
				dataForm.SetData(tn.Text, ref roe, ref td, tn is NoShowTreeNode, tn.Nodes.Count == 0 && NoShowTree, ds);
				if (dataForm.ShowDialog() == DialogResult.OK)
				{
					string newname = dataForm.txtDataName.Text;
					//ツリービューの書き換え
					if (tn is ROMTreeDataNode  && dataForm.chkShowTree.Checked)
					{
						//非表示指定にする場合、普通のノードと置き換える
						TreeNode dataNode = new NoShowTreeNode();
						dataNode.Name = tn.Name;
						dataNode.Text = tn.Text;
						// The swapped node is inserted before the old one and the old one is then
						// removed, so it keeps the same position among its siblings.
						tn.Parent.Nodes.Insert(tn.Parent.Nodes.IndexOf(tn), dataNode);
						tn.Parent.Nodes.Remove(tn);
						tn = dataNode;
					}
					else if (tn is NoShowTreeNode && !dataForm.chkShowTree.Checked)
					{
						//表示指定にする場合、データノードと置き換える
						TreeNode dataNode = new ROMTreeDataNode();
						dataNode.Name = tn.Name;
						dataNode.Text = tn.Text;
						tn.Parent.Nodes.Insert(tn.Parent.Nodes.IndexOf(tn), dataNode);
						tn.Parent.Nodes.Remove(tn);
						tn = dataNode;
					}
					if (newname != tn.Text)
					{
						// ChangeDataNodeText renames the table in ds and in the history; the node
						// and the record are renamed after it.
						this.ChangeDataNodeText(tn.Text, newname);
						tn.Name = newname;
						tn.Text = newname;
						roe.name = newname;
					}
					ds.ChangePosition(bp.StartPos, bp.EndPos, roe, null);
					if (!dataForm.chkShowTree.Checked && !ds.TDIndexTable.ContainsKey(td.TableName))
					{
						//表示指定でデータテーブル一覧になければ登録する
						ds.TDIndexTable.Add(td.TableName, td);
					}
					// Subroutines auto-disassembled from the old start are removed, the old table
					// is dropped, and the table is rebuilt and parsed again under the new name.
					ds.RemoveAutoDisasmSR(removedStartPos);
					DataDT dt = null;
					if (ds.Tables.Contains(oldname))
					{
						ds.Tables.Remove(oldname);
					}
					TableDefinition newtd = ds.GetTableDefinition(newname);
					if (newtd != null)
					{
						dt = ds.PrepareTableSchema(newname, newtd);
						ds.LoadData(dt, newtd);
						int SRCount = 0;
						ds.ParseSRAutoDisasmFullTable(dt, newtd, ref SRCount);
					}
					this.SetROMMAPDirty();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 固定長データを削除
		/// </summary>
		/// <param name="str">データ名</param>
        /// <returns>実際に削除が行われたかどうか</returns>
		/// <remarks>
		/// データごと削除する場合、データのあった部分は0xFFで初期化される
		/// </remarks>
		public bool RemoveDataInfo(string str, ref TreeNode TargetTopNode)
		{			
			BinaryPosition bp = ds.GetBP(str);
			ROMIndexElem dr = ds.ROMIndexTable.GetIndexByName(str);
			DialogResult DeleteData ;
			if (bp != null)
			{
				// A table that still has part definitions (SubItem) cannot be removed; their names
				// are listed and nothing is changed.
				if (dr.SubItem != null )
				{
					string msg = string.Empty;
					foreach (ROMIndexElem iroe in dr.SubItem)
					{
						msg += iroe.name + "\r\n";
					}
					MessageBox.Show("固定長データ:" + dr.name + " には以下の固定長データ(一部)の定義が存在します。これらの定義を削除しないとこの固定長データは削除できません。\r\n\r\n" + msg, "データ定義の削除", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
				// In read-only mode and for data parts only the definition can be removed, so a
				// Yes is turned into No, which means "definition only". For other data, Yes also
				// wipes the data, No removes only the definition, and Cancel aborts.
				if (this.ReadOnlyMode || dr.type is ROMIndexType_DataInPart)
				{
					DeleteData = System.Windows.Forms.MessageBox.Show(str + "\r\n\r\nの定義を削除しますか?", "データ定義の削除", MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button2);
					if (DeleteData == DialogResult.No)
					{
						return false;
					}
					DeleteData = DialogResult.No;
				}
				else
				{
					DeleteData = System.Windows.Forms.MessageBox.Show(str + "\r\n\r\nを完全に削除しますか?(データのあった部分はFFで初期化されます)\r\n定義のみを削除する場合は「いいえ」を選んでください。", "データ定義の削除", MessageBoxButtons.YesNoCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button2);
				}
			}
			else
			{
				// Without a BinaryPosition, the name is only a tree node, so confirming just
				// deletes the node.
				DeleteData = System.Windows.Forms.MessageBox.Show(str + "\r\n\r\nのノードを削除しますか?", "ノードの削除", MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button2);
				if (DeleteData == DialogResult.No)
				{
					return false;
				}
				DeleteData = DialogResult.No;
			}
			if (DeleteData != DialogResult.Cancel)
			{
				try
				{
					if (bp != null)
					{
						if (bp.Type is ROMIndexType_DataInPart)
						{
							//データの所属部分を削除しているのなら、データの所属部分が削除される
							ROMIndexElem srdr = ds.GetROMMapRow(bp.StartPos);
							// A data part is detached from its parent record's SubItem list after
							// the subroutines auto-disassembled from its start are removed.
							ds.RemoveAutoDisasmSR(bp.StartPos);//Remove the programs associated with the data part
							srdr.SubItem.Remove(dr);			
						}
						else
						{
							ROMIndexElem sourcerec = ds.GetROMMapRow(bp.StartPos);
							ds.RemoveDataDefinition(bp.StartPos, DeleteData == DialogResult.Yes);
							if (DeleteData == DialogResult.Yes)
							{
								SetROMDirty(); 
							}
						}
					}
					//データの削除(データでも固定長パートでも)
					System.Windows.Forms.TreeNode[] node = TargetTopNode.Nodes.Find(str, true);
					if (node.Length != 0)
					{
						//内部にあるノードをすべて外部のノードに移動
						for (int inserted = node[0].Nodes.Count - 1; inserted >= 0; inserted--)
						{
							TreeNode tns = node[0].Nodes[inserted];
							tns.Remove();
							node[0].Parent.Nodes.Insert(node[0].Index + 1, tns);
						}
						node[0].Remove();
					}
					// The name is removed from the node history, and the ROM map is marked dirty.
					// The ROM is also marked dirty when data was wiped. Any exception in this
					// block makes the method return false.
					RemoveNodeHistory(str);
					if (DeleteData == DialogResult.Yes)
					{
						SetROMDirty();
					}
					SetROMMAPDirty();
					return true;
				}
				catch { }
			}
			return false;
		}

		#endregion
	}

}
