/*
 * Three test classes drive the main editor window through its menu and grid handlers, each test
 * preparing an image and map with Prepare and working inside Run on the form. WindowTests covers
 * closing, exiting, reloading, navigation, searches and clipboard formats. EditCommandTests edits
 * PtrTable's records and checks the bytes in SFCGENEditorGlobal.ROMAR. ProgramCommandTests
 * defines, moves and deletes routines and runs the hex-pattern and caller searches. Replies to
 * message boxes and input prompts are set through Answer and Input before the Click that raises
 * them. Handlers are invoked by name through Click and Call.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PluginBase;
using Xunit;
using static SFCGENEditor.Tests.EditorFixture;

namespace SFCGENEditor.Tests
{
	/// <summary>
	/// The window's File, Move, View and Tools commands on the test image and map of EditorFixture.
	/// </summary>
	[Collection( "editor" )]
	public class WindowTests
	{
		private static int Row( SFCGENEditorForm f )
		{
			// Row index of the grid's current cell, used to check where a jump landed.
			return f.DataV.CurrentCell.RowIndex;
		}

		[Fact]
		public void Close_rom_offers_to_save_the_edited_image_and_shows_the_empty_tree_again()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				Select( f, "PtrTable" );
				// Record 0's flag sits at 0x100 + 3 = 0x103, the byte checked in the saved file.
				f.DataV.Rows[ 0 ].Cells[ "flag" ].Value = 0x66;
				Answer( DialogResult.Yes );
				Click( f, "CloseROM_Click" );
				Assert.Equal( 0x66, File.ReadAllBytes( rom )[ 0x103 ] );
				// The image buffer is emptied on close as well as the tree.
				Assert.Empty( SFCGENEditorGlobal.ROMAR );
				Assert.Empty( f.ROMTreeV.Nodes.Find( "PtrTable", true ) );
				Assert.Equal( "SFCGENEditor", f.Text );
			} );
		}

		[Fact]
		public void Reopening_after_close_shows_every_column_finds_the_auto_disassembled_routines_again_and_closes_after_an_edit()
		{
			string rom = Prepare();
			Run( f =>
			{
				// Counts the Program nodes created for the routines that PtrTable's pointers lead
				// to.
				System.Func<int> routines = () => f.ROMTreeV.Nodes.Find( "Program", false )[ 0 ].Nodes.Cast<TreeNode>().Count( n => n.Name.Contains( "PtrTable_ptr" ) );
				Open( f, rom );
				Select( f, "PtrTable" );
				// Four records give three routines, since records 0 and 1 both hold 30 80.
				Assert.Equal( 3, routines() );
				Click( f, "CloseROM_Click" );
				Open( f, rom );
				// The same three nodes come back after a close and reopen, with no duplicates.
				Assert.Equal( 3, routines() );
				Select( f, "PtrTable" );
				Assert.Equal( new[] { "1", "2", "3", "4" }, f.DataV.Rows.Cast<DataGridViewRow>().Select( r => r.Cells[ "flag" ].Value.ToString() ).ToArray() );
				Edit( f.DataV, 0, "flag", "9" );
				// No declines saving the edit, and the image still closes.
				Answer( DialogResult.No );
				Click( f, "CloseROM_Click" );
				Assert.Empty( SFCGENEditorGlobal.ROMAR );
			} );
		}

		[Fact]
		public void A_table_scrolled_to_the_right_gives_way_to_a_folder_and_to_close_rom()
		{
			string rom = Prepare();
			Run( f =>
			{
				// A narrow window makes the grid scroll horizontally when the flag cell becomes
				// current.
				f.Width = 400;
				Open( f, rom );
				// The first pass leaves the table for a folder node, and the null pass closes the
				// ROM; both must leave the grid with no columns.
				foreach( string folder in new[] { "Tables", null } )
				{
					Select( f, "PtrTable" );
					f.DataV.CurrentCell = f.DataV.Rows[ 0 ].Cells[ "flag" ];
					Assert.True( f.DataV.HorizontalScrollingOffset > 0 );
					if( folder != null )
						Select( f, folder );
					else
						Click( f, "CloseROM_Click" );
					// Refresh forces a repaint with the old scroll offset, so a stale offset on an
					// empty grid would show here.
					f.DataV.Refresh();
					Assert.Equal( 0, f.DataV.ColumnCount );
				}
			} );
		}

		[Fact]
		public void Additional_info_pane_and_status_follow_the_node_shown()
		{
			string rom = Prepare();
			Run( f =>
			{
				var pane = (RichTextBox)Get( f, "ROMBinaryImage" );
				var range = (ToolStripItem)Get( f, "dataRange" );
				Open( f, rom );
				Select( f, "PtrTable" );
				f.DataV.CurrentCell = f.DataV.Rows[ 2 ].Cells[ "flag" ];
				Select( f, "$000010 Sub1" );
				// A routine shows no bytes in the pane, only its range $000010-$000014 in the
				// status bar.
				Assert.Equal( "", pane.Text );
				Assert.Equal( "$000010-$000014", range.Text );
				Select( f, "PtrTable" );
				// Returning to PtrTable restores the current record 2 (02 40 80 03) in the pane
				// and as No.2 in the status.
				Assert.Equal( "02 40 80 03", pane.Text );
				Assert.Equal( "No.2", ( (ToolStripItem)Get( f, "Current" ) ).Text );
				Click( f, "CloseROM_Click" );
				Assert.Equal( "", range.Text );
			} );
		}

		[Fact]
		public void Exit_saves_the_edited_image_first_and_closes_on_the_next_exit()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				Select( f, "PtrTable" );
				f.DataV.Rows[ 0 ].Cells[ "flag" ].Value = 0x67;
				Answer( DialogResult.Yes );
				Click( f, "Exit_Click" );
				Assert.Equal( 0x67, File.ReadAllBytes( rom )[ 0x103 ] );
				// The first Exit only saves, after the Yes answer; the form closes on the second.
				Assert.False( f.IsDisposed );
				Click( f, "Exit_Click" );
				Assert.True( f.IsDisposed );
			} );
		}

		[Fact]
		public void Reload_pdtables_relabels_the_vstr_column()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				Select( f, "PtrTable" );
				// The rewritten list replaces the names the label column is drawn from, so only
				// the reload makes them appear.
				File.WriteAllText( Path.Combine( "Settings", "PDTables", "Names.csv" ), "Uno\nDos\nTres\n" );
				Click( f, "ReloadPDTables_Click" );
				Assert.Equal( new[] { "Uno", "Dos", "Tres", "Uno" }, f.DataV.Rows.Cast<DataGridViewRow>().Select( r => r.Cells[ "label" ].Value.ToString() ) );
			} );
		}

		[Fact]
		public void Reload_rom_map_reads_the_changed_map_and_keeps_the_image_open()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				string map = Path.Combine( "Settings", "RomMap.xml" );
				// Renaming the table in the map file changes nothing until the reload.
				File.WriteAllText( map, File.ReadAllText( map ).Replace( "PtrTable", "Pointers" ) );
				Click( f, "ReloadROMMAP_Click" );
				Assert.Empty( f.ROMTreeV.Nodes.Find( "PtrTable", true ) );
				Select( f, "Pointers" );
				Assert.Equal( 4, f.DataV.Rows.Count );
			} );
		}

		[Fact]
		public void Back_and_forward_follow_the_node_history()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				Select( f, "PtrTable" );
				Select( f, "$000000 Init" );
				Click( f, "MovePrev_Click" );
				// The history runs index, PtrTable, Init; two steps back reach the index, and two
				// forward return to Init.
				Assert.Equal( "PtrTable", f.ROMTreeV.SelectedNode.Name );
				Assert.Equal( 4, f.DataV.Rows.Count );
				Click( f, "MovePrev_Click" );
				Assert.Equal( ROMDataSet.ROMIndex, f.ROMTreeV.SelectedNode.Name );
				Click( f, "MoveNext_Click" );
				Click( f, "MoveNext_Click" );
				Assert.Equal( "$000000 Init", f.ROMTreeV.SelectedNode.Name );
			} );
		}

		[Fact]
		public void Jump_to_current_position_selects_the_nodes_row_in_the_rom_index()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				Select( f, "PtrTable" );
				Click( f, "JumpToCurrentPosInROMMAP_Click" );
				Assert.Equal( ROMDataSet.ROMIndex, f.ROMTreeV.SelectedNode.Name );
				// The index row that is selected after the jump names PtrTable.
				Assert.Equal( "PtrTable", f.DataV.Rows[ Row( f ) ].Cells[ ROMIndexDictionary.name ].Value );
			} );
		}

		[Fact]
		public void Shortcut_file_adds_a_jump_item_to_the_move_menu()
		{
			string rom = Prepare();
			// key="1" becomes Ctrl+Shift+1 on a Move menu item named after the node.
			File.WriteAllText( Path.Combine( "Settings", "ShortCut.xml" ), "<SHORTCUT><ITEM node=\"PtrTable\" key=\"1\"/></SHORTCUT>" );
			Run( f =>
			{
				Open( f, rom );
				var item = ( (ToolStripMenuItem)Get( f, "MoveToolStripMenuItem" ) ).DropDownItems.Cast<ToolStripItem>().OfType<ToolStripMenuItem>().Single( i => i.Text == "PtrTable" );
				Assert.Equal( Keys.Control | Keys.Shift | Keys.D1, item.ShortcutKeys );
				item.PerformClick();
				Assert.Equal( "PtrTable", f.ROMTreeV.SelectedNode.Name );
			} );
		}

		[Fact]
		public void Line_jump_takes_decimal_and_prefixed_hex_row_numbers()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				Select( f, "PtrTable" );
				// "2" is read as decimal and "$3" as hex, selecting rows 2 and 3.
				Input( "2" );
				Click( f, "LineJump_Click" );
				Assert.Equal( 2, Row( f ) );
				Input( "$3" );
				Click( f, "LineJump_Click" );
				Assert.Equal( 3, Row( f ) );
			} );
		}

		[Fact]
		public void Address_jump_selects_the_rom_index_row_or_elsewhere_the_tables_record()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				Click( f, "MoveToData_Click" );
				// 0x109 lies in PtrTable (0x100 to 0x10F).
				Input( "109" );
				Click( f, "AddressJump_Click" );
				Assert.Equal( ROMDataSet.ROMIndex, f.ROMTreeV.SelectedNode.Name );
				Assert.Equal( "PtrTable", f.DataV.Rows[ Row( f ) ].Cells[ ROMIndexDictionary.name ].Value );
				// away from the ROM index the jump goes through the tree
				Select( f, "$000000 Init" );
				Input( "109" );
				Click( f, "AddressJump_Click" );
				Assert.Equal( "PtrTable", f.ROMTreeV.SelectedNode.Name );
				// (0x109 - 0x100) / 4 = 2, so the record holding the address is row 2.
				Assert.Equal( 2, Row( f ) );
			} );
		}

		[Fact]
		public void Quick_lookup_lists_the_entries_holding_an_address()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				string found = null, none = null;
				// 0x105 lies inside PtrTable.
				Input( "105" );
				Answer( DialogResult.OK, t => found = t );
				Click( f, "QuickSearch_Click" );
				Assert.Contains( "PtrTable", found );
				// 0x20000 lies past the end of the image, so no entry holds it and the fixed
				// no-match text is shown.
				Input( "20000" );
				Answer( DialogResult.OK, t => none = t );
				Click( f, "QuickSearch_Click" );
				Assert.Equal( "該当する項目は存在しません", none );
			} );
		}

		[Fact]
		public void Show_mx_flags_toggles_the_program_list_columns()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				Select( f, "$000000 Init" );
				// Columns 4 and 5 are compared with their earlier state, so the test holds
				// whichever way they start.
				bool before = f.DataV.Columns[ 4 ].Visible;
				Click( f, "ShowMXStatus_Click" );
				Assert.Equal( !before, f.DataV.Columns[ 4 ].Visible );
				Assert.Equal( !before, f.DataV.Columns[ 5 ].Visible );
			} );
		}

		[Fact]
		public void File_menu_enables_save_close_and_header_only_with_an_image()
		{
			string rom = Prepare();
			Run( f =>
			{
				var save = (ToolStripMenuItem)Get( f, "SaveROM" );
				var close = (ToolStripMenuItem)Get( f, "CloseROM" );
				// The drop-down handler sets the items' enabled state, so it is called before each
				// check.
				Call( f, "FileMenu_DropDownOpening", f, System.EventArgs.Empty );
				Assert.False( save.Enabled || close.Enabled );
				Open( f, rom );
				Call( f, "FileMenu_DropDownOpening", f, System.EventArgs.Empty );
				Assert.True( save.Enabled && close.Enabled );
			} );
		}

		[Fact]
		public void Save_with_checksum_auto_adjust_writes_checksum_and_complement()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				WhenShown<ROMInfoForm>( d =>
				{
					d.CheckSumAutoAdjust.Checked = true;
					Ok( d );
				} );
				Click( f, "EditROMInfo_Click" );
				Click( f, "SaveROM_Click" );
				byte[] saved = File.ReadAllBytes( rom );
				// The checksum is read little-endian from 0x7FDE and the complement from 0x7FDC;
				// e.g. a sum of 0x1234 needs 0xEDCB, and together they make 0xFFFF.
				int sum = saved[ 0x7FDE ] | saved[ 0x7FDF ] << 8;
				Assert.Equal( ROMBasicInfo.ROMCheckSum, sum );
				Assert.Equal( 0xFFFF, sum + ( saved[ 0x7FDC ] | saved[ 0x7FDD ] << 8 ) );
			} );
			// Checked after Run, so the setting has been written to the ini file by then.
			Assert.Contains( "CheckSumAutoAdjust=1", File.ReadAllText( "SFCGENEditor.ini" ) );
		}

		[Fact]
		public void Each_view_gives_the_grid_its_context_menu()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				Assert.Same( Get( f, "RomIndexMenuStrip" ), f.DataV.ContextMenuStrip );
				// with no current cell the menu opens with its routine items off
				f.DataV.CurrentCell = null;
				var menu = (ContextMenuStrip)Get( f, "RomIndexMenuStrip" );
				menu.Show( f.DataV, 10, 10 );
				Assert.False( ( (ToolStripItem)Get( f, "ChangeSRInfoInROMIndex" ) ).Enabled );
				menu.Close();
				Select( f, "PtrTable" );
				Assert.Same( Get( f, "DataGridMenuStrip" ), f.DataV.ContextMenuStrip );
				Select( f, "$000000 Init" );
				Assert.Same( Get( f, "ProgramMenuStrip" ), f.DataV.ContextMenuStrip );
			} );
		}

		[Fact]
		public void Focus_commands_move_the_focus_between_the_panes()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				Click( f, "MoveToTreeView_Click" );
				// DoEvents lets the focus change be processed before Focused is read.
				Application.DoEvents();
				Assert.True( f.ROMTreeV.Focused );
				Click( f, "MoveToData_Click" );
				Application.DoEvents();
				Assert.True( f.DataV.Focused );
				Click( f, "MoveToAdditional_Click" );
				Application.DoEvents();
				Assert.True( ( (Control)Get( f, "ROMBinaryImage" ) ).Focused );
			} );
		}

		[Fact]
		public void Copy_format_adds_the_prefix_converts_to_decimal_or_leaves_hex_cells()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				Select( f, "PtrTable" );
				f.DataV.ClearSelection();
				f.DataV.Rows[ 0 ].Cells[ "ptr" ].Selected = true;
				Click( f, "AddPrefix_Click" );
				// Record 0's ptr bytes 30 80 read little-endian as 0x8030, shown as $8030, 32816
				// in decimal, or bare hex.
				Assert.Equal( "$8030", f.DataV.GetClipboardContent().GetText().Trim() );
				Click( f, "ConvertToDec_Click" );
				Assert.Equal( "32816", f.DataV.GetClipboardContent().GetText().Trim() );
				Click( f, "NoConvert_Click" );
				Assert.Equal( "8030", f.DataV.GetClipboardContent().GetText().Trim() );
				// the unselected first cell of the top row keeps its place
				f.DataV.ClearSelection();
				f.DataV.Rows[ 0 ].Cells[ "flag" ].Selected = true;
				f.DataV.Rows[ 1 ].Cells[ "ptr" ].Selected = true;
				Click( f, "AddPrefix_Click" );
				// The block spans ptr to flag over two rows; the unselected ptr cell of row 0
				// leaves an empty field, so the text opens with a tab before $01.
				Assert.StartsWith( "\t$01", f.DataV.GetClipboardContent().GetText() );
				Click( f, "ConvertToDec_Click" );
				Assert.StartsWith( "\t1", f.DataV.GetClipboardContent().GetText() );
			} );
		}
	}
}

namespace SFCGENEditor.Tests
{
	using System.Linq;
	using System.Windows.Forms;
	using PluginBase;
	using Xunit;
	using static EditorFixture;

	/// <summary>
	/// The Edit menu's and the data grid's commands on PtrTable (0x100, four records of id, ptr, flag).
	/// </summary>
	[Collection( "editor" )]
	public class EditCommandTests
	{
		private static byte[] Bytes( int at, int count )
		{
			// Copies the bytes to an array so that assertions compare values rather than a live
			// range.
			return SFCGENEditorGlobal.ROMAR.GetRange( at, count ).ToArray();
		}

		private static int Count( SFCGENEditorForm f, string table )
		{
			return ( (ROMDataSet)Get( f, "ds" ) ).GetBP( table ).ElementCount;
		}

		private static void OpenTable( SFCGENEditorForm f, string rom )
		{
			Open( f, rom );
			Select( f, "PtrTable" );
		}

		[Fact]
		public void Typed_cell_value_is_written_and_one_out_of_the_fields_range_is_refused()
		{
			string rom = Prepare();
			Run( f =>
			{
				OpenTable( f, rom );
				Edit( f.DataV, 0, "flag", "31" );
				// 31 decimal is written as 0x1F at record 0's flag, 0x103.
				Assert.Equal( 0x1F, SFCGENEditorGlobal.ROMAR[ 0x103 ] );
				string refused = null;
				Answer( DialogResult.OK, t => refused = t );
				Edit( f.DataV, 1, "flag", "300" );
				// The refused edit is cancelled so the cell does not stay in edit mode.
				f.DataV.CancelEdit();
				Assert.NotNull( refused );
				// Record 1's flag at 0x107 keeps its 0x02, since 300 does not fit the field.
				Assert.Equal( 0x02, SFCGENEditorGlobal.ROMAR[ 0x107 ] );
			} );
		}

		[Fact]
		public void Signed_fields_read_their_sign_and_write_a_value_of_any_bit_size()
		{
			byte[] image = EditorFixture.Rom();
			// Record 3's byte 3 at 0x10F = 0xFC reads as -4 through the 8-bit signed field s.
			image[ 0x10F ] = 0xFC;
			string rom = Prepare( rom: image, map: RomMap.Replace( "<VIEW fmt=\"X2\"/></ELEM>", "<VIEW fmt=\"X2\"/></ELEM><ELEM name=\"s\" type=\"sint\" bytepos=\"3\" bitpos=\"0\" bitsize=\"8\"/><ELEM name=\"n\" type=\"sint\" bytepos=\"3\" bitpos=\"4\" bitsize=\"4\"/>" ) );
			Run( f =>
			{
				OpenTable( f, rom );
				Assert.Equal( (short)-4, f.DataV.Rows[ 3 ].Cells[ "s" ].Value );
				Edit( f.DataV, 1, "n", "3" );
				// n is the upper nibble of byte 3; 3 over record 1's 0x02 gives 0x32.
				Assert.Equal( 0x32, SFCGENEditorGlobal.ROMAR[ 0x107 ] );
				Edit( f.DataV, 2, "n", "-2" );
				// -2 in four bits is 0xE, so record 2's 0x03 becomes 0xE3.
				Assert.Equal( 0xE3, SFCGENEditorGlobal.ROMAR[ 0x10B ] );
			} );
		}

		[Fact]
		public void Paste_from_clipboard_fills_cells_from_the_current_one_down()
		{
			string rom = Prepare();
			Run( f =>
			{
				OpenTable( f, rom );
				Clipboard.SetText( "7\r\n8\r\n" );
				f.DataV.CurrentCell = f.DataV.Rows[ 1 ].Cells[ "flag" ];
				Answer( DialogResult.Yes );
				Click( f, "PasteFromClipboard_Click" );
				// Two lines from row 1's flag fill records 1 and 2: 0x107 = 7 and 0x10B = 8.
				Assert.Equal( new byte[] { 7 }, Bytes( 0x107, 1 ) );
				Assert.Equal( new byte[] { 8 }, Bytes( 0x10B, 1 ) );
				// an empty clipboard pastes nothing
				Clipboard.Clear();
				Click( f, "PasteFromClipboard_Click" );
				Assert.Equal( new byte[] { 7 }, Bytes( 0x107, 1 ) );
				// the read-only record number is passed over
				Clipboard.SetText( "9\t2" );
				f.DataV.CurrentCell = f.DataV.Rows[ 0 ].Cells[ "Num" ];
				Answer( DialogResult.Yes );
				Click( f, "PasteFromClipboard_Click" );
				// "9" meets the read-only Num column and is dropped, while "2" still lands in the
				// id column at 0x100.
				Assert.Equal( 0, f.DataV.Rows[ 0 ].Cells[ "Num" ].Value );
				Assert.Equal( new byte[] { 2 }, Bytes( 0x100, 1 ) );
			} );
		}

		[Fact]
		public void Record_count_and_record_size_change_into_free_space()
		{
			string rom = Prepare();
			Run( f =>
			{
				OpenTable( f, rom );
				Input( "5", () => Answer( DialogResult.Yes ) );
				Click( f, "ChangeElementCount_Click" );
				Assert.Equal( 5, Count( f, "PtrTable" ) );
				Assert.Equal( 5, f.DataV.Rows.Count );
				Input( "5", () => Answer( DialogResult.Yes ) );
				Click( f, "ChangeElementSize_Click" );
				Assert.Equal( 5, ( (ROMDataSet)Get( f, "ds" ) ).GetBP( "PtrTable" ).ElementSize );
				// Five records of 5 bytes span 25 = 0x19 bytes, so the table ends at 0x100 + 0x19
				// - 1 = 0x118.
				Assert.Equal( 0x118, ( (ROMDataSet)Get( f, "ds" ) ).GetBP( "PtrTable" ).EndPos );
			} );
		}

		[Fact]
		public void Copy_given_record_overwrites_the_current_one()
		{
			string rom = Prepare();
			Run( f =>
			{
				OpenTable( f, rom );
				f.DataV.CurrentCell = f.DataV.Rows[ 3 ].Cells[ "flag" ];
				Input( "1", () => Answer( DialogResult.Yes ) );
				Click( f, "CopySpecifiedRecord_Click" );
				// Record 1 (01 30 80 02) is copied over record 3 at 0x10C.
				Assert.Equal( new byte[] { 0x01, 0x30, 0x80, 0x02 }, Bytes( 0x10C, 4 ) );
			} );
		}

		[Fact]
		public void Record_insert_and_remove_shift_the_following_records()
		{
			string rom = Prepare();
			Run( f =>
			{
				OpenTable( f, rom );
				f.DataV.CurrentCell = f.DataV.Rows[ 1 ].Cells[ "flag" ];
				Input( "1", () => Answer( DialogResult.Yes ) );
				Click( f, "InsertRecord_Click" );
				Assert.Equal( 5, Count( f, "PtrTable" ) );
				// One zeroed record goes in at row 1, pushing the old record 1 to 0x108.
				Assert.Equal( new byte[] { 0, 0, 0, 0, 0x01, 0x30, 0x80, 0x02 }, Bytes( 0x104, 8 ) );
				f.DataV.CurrentCell = f.DataV.Rows[ 1 ].Cells[ "flag" ];
				Input( "2", () => Answer( DialogResult.Yes ) );
				Click( f, "RemoveRecord_Click" );
				Assert.Equal( 3, Count( f, "PtrTable" ) );
				// Removing two records from row 1 drops the zero record and the old record 1,
				// leaving 3, with record 2's bytes moved up to 0x104.
				Assert.Equal( new byte[] { 0x02, 0x40, 0x80, 0x03 }, Bytes( 0x104, 4 ) );
			} );
		}

		[Fact]
		public void Record_insert_and_remove_from_the_context_menu_while_a_value_cell_is_edited()
		{
			string rom = Prepare();
			Run( f =>
			{
				OpenTable( f, rom );
				foreach( var handler in new[] { "InsertRecord_Click", "RemoveRecord_Click" } )
				{
					f.DataV.CurrentCell = f.DataV.Rows[ 1 ].Cells[ "flag" ];
					// The flag cell is left in edit mode while the handler runs.
					f.DataV.BeginEdit( true );
					Input( "1", () => Answer( DialogResult.Yes ) );
					Click( f, handler );
					Application.DoEvents();
					// Every row must still format its flag after the insert and remove.
					foreach( DataGridViewRow r in f.DataV.Rows )
						Assert.NotNull( r.Cells[ "flag" ].FormattedValue );
				}
				Assert.Equal( 4, Count( f, "PtrTable" ) );
				Assert.Equal( 4, f.DataV.Rows.Count );
				// One insert and one remove bring the table back to four records with record 1
				// unchanged.
				Assert.Equal( new byte[] { 0x01, 0x30, 0x80, 0x02 }, Bytes( 0x104, 4 ) );
			} );
		}

		[Fact]
		public void Empty_area_check_marks_space_holding_other_bytes_as_not_analysed()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				System.Func<int, string> type = start => (string)f.DataV.Rows.Cast<DataGridViewRow>()
					.Single( r => System.Convert.ToInt32( r.Cells[ "startpos" ].Value ) == start ).Cells[ "typedesc" ].Value;
				Assert.Equal( "空き", type( 0x22 ) );
				SFCGENEditorGlobal.ROMAR[ 0x25 ] = 0x12;
				Click( f, "CheckEmptyArea_Click" );
				// A nonzero byte at 0x25 changes the area from 0x22 to the not-analysed label,
				// while the area from 0x15 stays empty.
				Assert.Equal( "未解析", type( 0x22 ) );
				Assert.Equal( "空き", type( 0x15 ) );
			} );
		}

		[Fact]
		public void Move_within_rom_moves_the_selected_index_entry_to_free_space()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				var row = f.DataV.Rows.Cast<DataGridViewRow>().Single( r => (string)r.Cells[ ROMIndexDictionary.name ].Value == "PtrTable" );
				f.DataV.CurrentCell = row.Cells[ 1 ];
				Input( "200" );
				Click( f, "ChangePos_Click" );
				// "200" is the new start, 0x200, and record 0's bytes 00 30 80 01 now begin there.
				Assert.Equal( 0x200, ( (ROMDataSet)Get( f, "ds" ) ).GetBP( "PtrTable" ).StartPos );
				Assert.Equal( new byte[] { 0x00, 0x30, 0x80, 0x01 }, Bytes( 0x200, 4 ) );
			} );
		}
	}
}

namespace SFCGENEditor.Tests
{
	using System;
	using System.Linq;
	using System.Windows.Forms;
	using PluginBase;
	using Xunit;
	using static EditorFixture;

	/// <summary>
	/// Subroutine (SR) commands, the program listing's commands and the searches on the test image:
	/// Init (0x00) calls Sub1 (0x10, JSR) and Sub2 (0x20, which ends in RTL although the map does
	/// not declare it long).
	/// </summary>
	[Collection( "editor" )]
	public class ProgramCommandTests
	{
		private static string[] ProgramNodes( SFCGENEditorForm f )
		{
			return f.ROMTreeV.Nodes.Find( "Program", false )[ 0 ].Nodes.Cast<TreeNode>().Select( n => n.Name ).ToArray();
		}

		/// <summary>The test map with Sub2 declared short (2, a mismatch with its RTL) or long (3).</summary>
		private static string Sub2CallType( int ct )
		{
			// Inserts a ct attribute into Sub2's entry of the map.
			return RomMap.Replace( "<PNODE name=\"Sub2\"", "<PNODE name=\"Sub2\" ct=\"" + ct + "\"" );
		}

		private static void WaitUntil( Func<bool> done )
		{
			// At most 200 rounds of 10 ms, about two seconds; when time runs out it returns
			// quietly and the following assertions report the failure.
			for( int i = 0; i < 200 && !done(); i++ )
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep( 10 );
			}
		}

		[Fact]
		public void Define_new_sr_adds_its_node_and_listing()
		{
			byte[] image = EditorFixture.Rom();
			// EA 60 at 0x60 is a NOP and an RTS, the two-line routine the new definition covers.
			Put( image, 0x60, 0xEA, 0x60 );
			string rom = Prepare( rom: image );
			Run( f =>
			{
				Open( f, rom );
				Select( f, "$000000 Init" );
				WhenShown<SRInfoForm>( d =>
				{
					( (TextBox)Get( d, "textSRName" ) ).Text = "Sub3";
					( (TextBox)Get( d, "textStartAddr" ) ).Text = "$000060";
					( (TextBox)Get( d, "textEndAddr" ) ).Text = "$000061";
					( (ComboBox)Get( d, "cmbReturnType" ) ).SelectedIndex = 1;
					Ok( d );
				} );
				Click( f, "DefineNewSR_Click" );
				Assert.Contains( "$000060 Sub3", ProgramNodes( f ) );
				Select( f, "$000060 Sub3" );
				Assert.Equal( 2, f.DataV.Rows.Count );
			} );
		}

		[Fact]
		public void Sr_commands_from_the_rom_index_define_change_and_delete_a_routine()
		{
			byte[] image = EditorFixture.Rom();
			Put( image, 0x60, 0xEA, 0x60 );
			string rom = Prepare( rom: image );
			Run( f =>
			{
				Open( f, rom );
				WhenShown<SRInfoForm>( d =>
				{
					( (TextBox)Get( d, "textSRName" ) ).Text = "Sub3";
					( (TextBox)Get( d, "textStartAddr" ) ).Text = "$000060";
					( (TextBox)Get( d, "textEndAddr" ) ).Text = "$000061";
					Ok( d );
				} );
				Click( f, "DefinNewSRInROMIndex_Click" );
				Assert.Contains( "$000060 Sub3", ProgramNodes( f ) );
				Assert.Equal( "$000060 Sub3", f.DataV.CurrentRow.Cells[ ROMIndexDictionary.name ].Value );

				WhenShown<SRInfoForm>( d =>
				{
					( (TextBox)Get( d, "textSRName" ) ).Text = "Helper";
					Ok( d );
				} );
				Click( f, "ChangeSRInfoInROMIndex_Click" );
				Assert.Contains( "$000060 Helper", ProgramNodes( f ) );

				f.DataV.ClearSelection();
				// Selecting a cell of the current row picks the routine to remove; No answers the
				// prompt.
				f.DataV.CurrentRow.Cells[ 1 ].Selected = true;
				Answer( DialogResult.No );
				Click( f, "RemoveSRInfoInROMIndex_Click" );
				Assert.DoesNotContain( "$000060 Helper", ProgramNodes( f ) );
				Select( f, "PtrTable" );
				// PtrTable still shows its four records after the removal.
				Assert.Equal( 4, f.DataV.Rows.Count );
			} );
		}

		[Fact]
		public void Moving_a_routine_frees_its_bytes_and_renames_and_reorders_its_node_under_a_two_character_prefix()
		{
			string rom = Prepare( map: RomMap.Replace( "hexprefix=\"$\"", "hexprefix=\"0x\"" ) );
			Run( f =>
			{
				Open( f, rom );
				f.DataV.CurrentCell = f.DataV.Rows.Cast<DataGridViewRow>().Single( r => (string)r.Cells[ ROMIndexDictionary.name ].Value == "0x000020 Sub2" ).Cells[ 1 ];
				Input( "80" );
				Click( f, "ChangePosInROMIndex_Click" );
				// Sub2's bytes 18 6B now sit at 0x80 and 0x81, and the old place is filled with
				// FF.
				Assert.Equal( new byte[] { 0x18, 0x6B, 0xFF, 0xFF }, new[] { 0x80, 0x81, 0x20, 0x21 }.Select( a => SFCGENEditorGlobal.ROMAR[ a ] ).ToArray() );
				// 0x80 is above every other routine start, so the renamed node sorts last.
				Assert.Equal( "0x000080 Sub2", ProgramNodes( f ).Last() );
				Click( f, "SaveROMMAP_Click" );
			} );
			// The saved map carries the new start with the two-character prefix.
			Assert.Matches( "name=\"Sub2\"[^>]* start=\"0x000080\"", System.IO.File.ReadAllText( System.IO.Path.Combine( "Settings", "RomMap.xml" ) ) );
		}

		[Fact]
		public void Change_sr_definition_renames_its_node()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				Select( f, "$000010 Sub1" );
				WhenShown<SRInfoForm>( d =>
				{
					( (TextBox)Get( d, "textSRName" ) ).Text = "Helper";
					Ok( d );
				} );
				Click( f, "ChangeSRInfo_Click" );
				Assert.Contains( "$000010 Helper", ProgramNodes( f ) );
				Assert.DoesNotContain( "$000010 Sub1", ProgramNodes( f ) );
				// a new start on the old end moves the index entry to that start
				WhenShown<SRInfoForm>( d =>
				{
					( (TextBox)Get( d, "textStartAddr" ) ).Text = "$000014";
					( (TextBox)Get( d, "textEndAddr" ) ).Text = "$000018";
					Ok( d );
				} );
				Click( f, "ChangeSRInfo_Click" );
				// The start moved to 0x14, the old end, and the index entry is now keyed at 0x14
				// under the new name.
				Assert.Equal( "$000014 Helper", ( (ROMDataSet)Get( f, "ds" ) ).ROMIndexTable[ 0x14 ].name );
			} );
		}

		[Fact]
		public void Delete_sr_definition_with_its_bytes_fills_them_with_ff()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				Select( f, "$000010 Sub1" );
				Answer( DialogResult.Yes );
				Click( f, "RemoveSRInfo_Click" );
				Assert.DoesNotContain( "$000010 Sub1", ProgramNodes( f ) );
				// Sub1's five bytes 0x10 to 0x14 become FF.
				Assert.All( SFCGENEditorGlobal.ROMAR.GetRange( 0x10, 5 ), b => Assert.Equal( 0xFF, b ) );
			} );
		}

		[Fact]
		public void Check_sr_definitions_reports_a_routine_whose_return_contradicts_its_call_type()
		{
			string rom = Prepare( map: Sub2CallType( 2 ) );
			Run( f =>
			{
				Open( f, rom );
				string wrong = null;
				// The first reply captures the report and sets a reply for the message that
				// follows.
				Answer( DialogResult.OK, t => { wrong = t; Answer( DialogResult.OK ); } );
				Click( f, "CheckSRCallType_Click" );
				// The report opens with the count 1 and then the one routine at fault.
				Assert.StartsWith( "1\r\n$000020 Sub2", wrong );
			} );
		}

		[Fact]
		public void Leaving_a_listing_that_contradicts_its_call_type_offers_to_edit_it()
		{
			string rom = Prepare( map: Sub2CallType( 2 ) );
			Run( f =>
			{
				Open( f, rom );
				Select( f, "$000020 Sub2" );
				string asked = null;
				Answer( DialogResult.No, t => asked = t );
				Select( f, "PtrTable" );
				Assert.Contains( "SRの定義(6B, 60)と実装が異なっています", asked );
				// After the No answer, the selection still moves to PtrTable.
				Assert.Equal( "PtrTable", f.ROMTreeV.SelectedNode.Name );
			} );
		}

		[Fact]
		public void Deleting_selected_lines_removes_their_bytes_from_the_routine()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				Select( f, "$000010 Sub1" );
				f.DataV.ClearSelection();
				f.DataV.Rows[ 1 ].Cells[ 0 ].Selected = true;
				Answer( DialogResult.Yes );
				Click( f, "RemoveRows_Click" );
				var pl = (ProgramList)( (BindingSource)Get( f, "Bs1" ) ).DataSource;
				Assert.DoesNotContain( pl, p => p.Source.StartsWith( "LDA" ) );
				// Row 1 is the 2-byte LDA at 0x12; once it is deleted, the RTS from 0x14 moves up
				// to 0x12.
				Assert.Equal( 0x60, SFCGENEditorGlobal.ROMAR[ 0x12 ] );
			} );
		}

		[Fact]
		public void Typed_instruction_bytes_are_written_and_the_listing_disassembled_again()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				Select( f, "$000010 Sub1" );
				Edit( f.DataV, 1, "Vals", "A9 1F" );
				Application.DoEvents();
				// Row 1 starts at 0x12, so the operand 1F lands at 0x13.
				Assert.Equal( 0x1F, SFCGENEditorGlobal.ROMAR[ 0x13 ] );
				// The listing is rebuilt after the edit, leaving no cell in edit mode and still
				// three lines.
				Assert.False( f.DataV.IsCurrentCellInEditMode );
				Assert.Equal( 3, f.DataV.Rows.Count );
				Assert.Contains( "#$1F", (string)f.DataV.Rows[ 1 ].Cells[ "Source" ].Value );
				Select( f, "PtrTable" );
				Assert.Equal( 4, f.DataV.Rows.Count );
			} );
		}

		[Fact]
		public void Double_click_opens_a_rom_index_entry_and_a_called_routine()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				int row = f.DataV.Rows.Cast<DataGridViewRow>().Single( r => (string)r.Cells[ ROMIndexDictionary.name ].Value == "$000000 Init" ).Index;
				Call( f, "dataGridView1_CellDoubleClick", f.DataV, new DataGridViewCellEventArgs( 1, row ) );
				Assert.Equal( "$000000 Init", f.ROMTreeV.SelectedNode.Name );
				var pl = (ProgramList)( (BindingSource)Get( f, "Bs1" ) ).DataSource;
				// Row of the JSR line, whose double click opens the called routine.
				int jsr = pl.IndexOf( pl.Single( p => p.Source.StartsWith( "JSR" ) ) );
				Call( f, "dataGridView1_CellDoubleClick", f.DataV, new DataGridViewCellEventArgs( 0, jsr ) );
				Assert.Equal( "$000010 Sub1", f.ROMTreeV.SelectedNode.Name );
			} );
		}

		[Fact]
		public void Binary_pattern_search_and_callers_of_a_routine_list_their_addresses()
		{
			string rom = Prepare( map: Sub2CallType( 3 ) );
			Run( f =>
			{
				Open( f, rom );
				Click( f, "SearchByPattern_Click" );
				var search = (SearchByHexPatternForm)Get( f, "Sbhp" );
				var results = (ListView)Get( search, "lvResult" );
				( (ComboBox)Get( search, "cmbSearchString" ) ).Text = "A9 34 12";
				( (Button)Get( search, "btnOK" ) ).PerformClick();
				WaitUntil( () => !search.Searching );
				// The pattern A9 34 12 is found at 0x000002 in Init.
				Assert.Contains( results.Items.Cast<ListViewItem>(), i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Any( s => s.Text.Contains( "000002" ) ) );

				// Init calls the long routine Sub2 with JSL $008020 at 0x000008; a search still
				// running gives way to this one
				Select( f, "$000020 Sub2" );
				( (Button)Get( search, "btnOK" ) ).PerformClick();
				Click( f, "SearchCallSR_Click" );
				WaitUntil( () => !search.Searching );
				// File offset 0x20 is CPU address $008020, so the JSL pattern is 22 20 80 00.
				Assert.Equal( "22 20 80 00", ( (ComboBox)Get( search, "cmbSearchString" ) ).Text );
				Assert.Contains( results.Items.Cast<ListViewItem>(), i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Any( s => s.Text.Contains( "000008" ) ) );
			} );
		}

		[Fact]
		public void Callers_of_a_short_routine_and_of_a_long_one_on_an_odd_page_are_searched_under_their_cpu_address()
		{
			byte[] image = new byte[ 0x20000 ];
			EditorFixture.Rom().CopyTo( image, 0 );
			// The upper 64 KB are filled with FF, so only the bytes placed below can match.
			for( int i = 0x10000; i < image.Length; i++ ) image[ i ] = 0xFF;
			// the routines that PtrTable points to at 0x30 and 0x50 call them
			Put( image, 0x30, 0x22, 0x60, 0x80, 0x03, 0x60 );
			Put( image, 0x50, 0x20, 0x10, 0x80, 0x60 );
			Put( image, 0x18060, 0xEA, 0x6B );
			string map = RomMap.Replace( "size=\"64KB\"", "size=\"128KB\"" )
				.Replace( "</PROGRAM>", "<PNODE name=\"Far\" ct=\"3\" start=\"0x018060\" end=\"0x018061\"/></PROGRAM>" );
			string rom = Prepare( map: map, rom: image );
			Run( f =>
			{
				Open( f, rom );
				Click( f, "SearchByPattern_Click" );
				var search = (SearchByHexPatternForm)Get( f, "Sbhp" );
				var results = (ListView)Get( search, "lvResult" );
				System.Func<string, bool> found = a => results.Items.Cast<ListViewItem>().Any( i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Any( s => s.Text.Contains( a ) ) );

				Select( f, "$000010 Sub1" );
				Click( f, "SearchCallSR_Click" );
				WaitUntil( () => !search.Searching );
				// Sub1 at 0x10 is CPU $8010, so its JSR pattern is 20 10 80, found at 0x05 and
				// 0x50.
				Assert.Equal( "20 10 80", ( (ComboBox)Get( search, "cmbSearchString" ) ).Text );
				Assert.True( found( "000005" ) && found( "000050" ) );

				Select( f, "$018060 Far" );
				Click( f, "SearchCallSR_Click" );
				WaitUntil( () => !search.Searching );
				// 0x18060 lies on page 0x18060 / 0x8000 = 3 at offset 0x60, so its CPU address is
				// $038060 and its pattern 22 60 80 03.
				Assert.Equal( "22 60 80 03", ( (ComboBox)Get( search, "cmbSearchString" ) ).Text );
				Assert.True( found( "000030" ) );
			} );
		}
	}
}
