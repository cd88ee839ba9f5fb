using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PluginBase;
using Xunit;
using static SFCGENEditor.Tests.EditorFixture;

namespace SFCGENEditor.Tests
{
	/// <summary>
	/// Each dialog through the window's menu command that opens it, filled from the UI thread.
	/// </summary>
	[Collection( "editor" )]
	public class DialogTests
	{
		[Fact]
		public void Rom_info_dialog_shows_header_and_ok_writes_a_shorter_title_over_the_whole_field()
		{
			string rom = Prepare();
			Run( f =>
			{
				f.LoadROM( rom );
				string shown = null;
				WhenShown<ROMInfoForm>( d =>
				{
					var title = (TextBox)Get( d, "txtGameTitle" );
					shown = title.Text;
					title.Text = "NEW";
					Ok( d );
				} );
				Click( f, "EditROMInfo_Click" );
				Assert.Equal( "TEST ROM", shown );
				// The 21 bytes from 0x7FC0 are the title field; "NEW" must come back padded with
				// spaces to all 21, so no byte of the old title is left.
				Assert.Equal( "NEW".PadRight( 21 ), System.Text.Encoding.ASCII.GetString( SFCGENEditorGlobal.ROMAR.GetRange( 0x7FC0, 21 ).ToArray() ) );
			} );
		}

		[Fact]
		public void Settings_folder_dialog_loads_the_chosen_folder_and_exit_stores_no_show()
		{
			Prepare();
			Directory.CreateDirectory( "Alt" );
			// The Alt map renames PtrTable to AltTable, so finding AltTable proves the chosen
			// folder was loaded rather than Settings.
			File.WriteAllText( Path.Combine( "Alt", "RomMap.xml" ), string.Format( RomMap.Replace( "PtrTable", "AltTable" ), "TESTROM" ) );
			// ShowSSFolder=1 makes the folder dialog appear; ticking no-show there must leave
			// ShowSSFolder=0 in the file once the window has exited.
			File.WriteAllText( "SFCGENEditor.ini", "[APP]\nShowSSFolder=1\n" );
			Run( f =>
			{
				Assert.NotNull( ( (ROMDataSet)Get( f, "ds" ) ).GetBP( "AltTable" ) );
				Click( f, "Exit_Click" );
			}, () => WhenShown<SelectSettingsFolderForm>( d =>
			{
				( (ComboBox)Get( d, "cmbFolder" ) ).Text = "Alt";
				d.chkNoShow.Checked = true;
				Ok( d );
			} ) );
			Assert.Contains( "ShowSSFolder=0", File.ReadAllText( "SFCGENEditor.ini" ) );
		}

		[Fact]
		public void Rom_map_info_dialog_changes_hex_prefix_and_base_bank_and_the_map_keeps_routine_names()
		{
			Prepare();
			Run( f =>
			{
				string name = null;
				WhenShown<ROMMAPInfoForm>( d =>
				{
					name = d.txtROMName.Text;
					d.txtHexPrefix.Text = "0x";
					d.txtROMBaseBank.Text = "C0";
					Ok( d );
				} );
				Click( f, "ChangeROMMAPInfo_Click" );
				Assert.Equal( "TESTROM", name );
				Assert.Equal( "0x", UtilClass.HexPrefix );
				Assert.Equal( "C0", RomMapXMLInfo.ROMBaseBank );
				// read again, routine nodes are named "0x000010 Sub1"; the map keeps the bare names
				Click( f, "SaveROMMAP_Click" );
				Click( f, "ReloadROMMAP_Click" );
				Click( f, "SaveROMMAP_Click" );
				Assert.Contains( "name=\"Sub1\"", File.ReadAllText( Path.Combine( "Settings", "RomMap.xml" ) ) );
				// HexPrefix is static and shared with the other tests in the collection, so it is
				// put back to "$".
				UtilClass.HexPrefix = "$";
			} );
		}

		[Fact]
		public void Version_dialog_names_the_loaded_plugin()
		{
			Prepare();
			Run( f =>
			{
				string text = null;
				WhenShown<VersionInfoForm>( d =>
				{
					text = ( (Label)Get( d, "lblInfo" ) ).Text;
					Ok( d );
				} );
				Click( f, "VersionInfo_Click" );
				Assert.Contains( "SFCGENEditor", text );
				Assert.Contains( ( (ISFCEditorPlugin)Get( f, "Plugin" ) ).EditorName, text );
			} );
		}

		[Fact]
		public void Search_dialog_steps_through_the_tree_hits_and_reports_a_miss()
		{
			string rom = Prepare();
			Run( f =>
			{
				f.LoadROM( rom );
				f.ROMTreeV.Focus();
				var selected = new List<string>();
				string miss = null;
				WhenShown<SearchForm>( d =>
				{
					var text = (ComboBox)Get( d, "cmbText" );
					var next = (Button)Get( d, "btnNext" );
					text.Text = "Sub";
					next.PerformClick();
					selected.Add( f.ROMTreeV.SelectedNode.Name );
					next.PerformClick();
					selected.Add( f.ROMTreeV.SelectedNode.Name );
					( (Button)Get( d, "btnPrev" ) ).PerformClick();
					selected.Add( f.ROMTreeV.SelectedNode.Name );
					// The miss shows a message box; its text is captured to check that it names
					// the missing string.
					Answer( DialogResult.OK, t => miss = t );
					text.Text = "NoSuchNode";
					next.PerformClick();
					d.Close();
				} );
				Click( f, "Search_Click" );
				// The first Next searches and lands on the first hit; the following Next and Prev
				// only step within the results, giving Sub1, Sub2, Sub1.
				Assert.Equal( new[] { "$000010 Sub1", "$000020 Sub2", "$000010 Sub1" }, selected );
				Assert.Contains( "NoSuchNode", miss );
				Assert.Contains( "Sub", f.SearchingHistory );
			} );
		}

		[Fact]
		public void Import_of_a_whole_file_that_reaches_the_rom_end_fits()
		{
			string rom = Prepare();
			string bin = Path.GetFullPath( "tail.bin" );
			File.WriteAllBytes( bin, new byte[] { 1, 2, 3, 4 } );
			Run( f =>
			{
				f.LoadROM( rom );
				// Four bytes at 0xFFFC end exactly at 0x10000, the end of the prepared ROM, and
				// the import must still be accepted.
				ChooseFile( bin, () => Input( "FFFC", () => WhenShown<ImportOuterBinFileForm>( d =>
				{
					d.rdoAll.Checked = true;
					Answer( DialogResult.OK );
					Ok( d );
				} ) ) );
				Click( f, "ImportBinaryFile_Click" );
				Assert.Equal( new byte[] { 1, 2, 3, 4 }, SFCGENEditorGlobal.ROMAR.GetRange( 0xFFFC, 4 ) );
			} );
		}

		[Fact]
		public void Hex_editor_writes_an_edited_byte_of_the_second_page_and_cancel_keeps_the_rom()
		{
			string rom = Prepare();
			Run( f =>
			{
				f.LoadROM( rom );
				WhenShown<HexModeForm>( d =>
				{
					var box = (Be.Windows.Forms.HexBox)Get( d, "hexBox1" );
					box.Page = 1;
					( (DataGridView)Get( box, "grid" ) ).Rows[ 0 ].Cells[ 3 ].Value = "AB";
					Ok( d );
				} );
				Click( f, "ShowOnHexEditor_Click" );
				// Page 1 starts at 1 * 16 * 32 = 0x200, so row 0, column 3 is byte 0x203.
				Assert.Equal( 0xAB, SFCGENEditorGlobal.ROMAR[ 0x203 ] );

				WhenShown<HexModeForm>( d =>
				{
					var box = (Be.Windows.Forms.HexBox)Get( d, "hexBox1" );
					( (DataGridView)Get( box, "grid" ) ).Rows[ 0 ].Cells[ 0 ].Value = "00";
					( (Button)Get( d, "btnCancel" ) ).PerformClick();
				} );
				Click( f, "ShowOnHexEditor_Click" );
				// Cancel must drop the edit to byte 0, which keeps its prepared value.
				Assert.Equal( 0xC2, SFCGENEditorGlobal.ROMAR[ 0 ] );
			} );
		}
	}
}

namespace SFCGENEditor.Tests
{
	using System.Windows.Forms;
	using PluginBase;
	using Xunit;
	using static EditorFixture;

	/// <summary>
	/// The data-node manager and the table definition dialog it and Ctrl+T open.
	/// </summary>
	[Collection( "editor" )]
	public class DataDefinitionDialogTests
	{
		/// <summary>
		/// Start addresses are typed in hex: "200" means 0x200, which the byte checks below rely
		/// on.
		/// </summary>
		private static void Define( DATAInforForm d, string start, string size, string count )
		{
			( (TextBox)Get( d, "txtStartAddr" ) ).Text = start;
			( (TextBox)Get( d, "txtElementSize" ) ).Text = size;
			( (TextBox)Get( d, "txtElementCount" ) ).Text = count;
		}

		private static void Press( Form d, string button )
		{
			( (Button)Get( d, button ) ).PerformClick();
		}

		private static TreeView Tree( ManageTreeDataNodeForm d )
		{
			return (TreeView)Get( d, "tvData" );
		}

		[Fact]
		public void Manager_adds_a_folder_and_a_table_in_it()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				WhenShown<ManageTreeDataNodeForm>( m =>
				{
					Input( "F" );
					Press( m, "btnAddFolder" );
					WhenShown<DATAInforForm>( d =>
					{
						d.txtDataName.Text = "T1";
						Define( d, "200", "4", "2" );
						( (DataGridView)Get( d, "dgFields" ) ).Rows.Add( "v", "正整数", 1, 0, 8 );
						Ok( d );
					} );
					Press( m, "btnAddData" );
					Press( m, "btnCancel" );
				} );
				Click( f, "ManageDataTreeNode_Click" );
				Assert.Equal( "F", f.ROMTreeV.Nodes.Find( "T1", true )[ 0 ].Parent.Name );
				// With 4-byte records from 0x200, record 1 spans 0x204 to 0x207 and its field byte
				// is 0x205; record 0 keeps the prepared ROM's value.
				SFCGENEditorGlobal.ROMAR[ 0x205 ] = 0x42;
				Select( f, "T1" );
				Assert.Equal( new object[] { 255, 0x42 }, new[] { f.DataV.Rows[ 0 ].Cells[ "v" ].Value, f.DataV.Rows[ 1 ].Cells[ "v" ].Value } );
				// Adding nodes through the manager must mark the map as changed.
				Assert.True( (bool)Get( f, "ROMMAPDirty" ) );
			} );
		}

		[Fact]
		public void Manager_removes_a_folder_moving_its_table_up_and_removes_a_definition_only()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				WhenShown<ManageTreeDataNodeForm>( m =>
				{
					Tree( m ).SelectedNode = Tree( m ).Nodes.Find( "Tables", true )[ 0 ];
					Answer( DialogResult.Yes );
					Press( m, "btnRemove" );
					Assert.Equal( "Data", Tree( m ).Nodes.Find( "PtrTable", true )[ 0 ].Parent.Name );
					Tree( m ).SelectedNode = Tree( m ).Nodes.Find( "PtrTable", true )[ 0 ];
					// No removes only the table's definition; the check below shows a byte of the
					// table's ROM data is unchanged.
					Answer( DialogResult.No );
					Press( m, "btnRemove" );
					Press( m, "btnCancel" );
				} );
				Click( f, "ManageDataTreeNode_Click" );
				Assert.Empty( f.ROMTreeV.Nodes.Find( "Tables", true ) );
				Assert.Empty( f.ROMTreeV.Nodes.Find( "PtrTable", true ) );
				Assert.Null( ( (ROMDataSet)Get( f, "ds" ) ).GetBP( "PtrTable" ) );
				Assert.Equal( 0x30, SFCGENEditorGlobal.ROMAR[ 0x101 ] );
			} );
		}

		[Fact]
		public void Manager_renames_two_folders_and_the_history_drops_both_and_stays_on_its_current_node()
		{
			string rom = Prepare( map: RomMap.Replace( "<DNODE name=\"Tables\">", "<DNODE name=\"Other\"><DNODE name=\"Inner\"/></DNODE><DNODE name=\"Tables\">" ) );
			Run( f =>
			{
				Open( f, rom );
				// history: ROM索引, Init, Sub1 (current), Other, Tables
				foreach( string node in new[] { "$000000 Init", "$000010 Sub1", "Other", "Tables" } )
					Select( f, node );
				// Two steps back from Tables make Sub1 current, with Other and Tables after it in
				// the history.
				Click( f, "MovePrev_Click" );
				Click( f, "MovePrev_Click" );
				WhenShown<ManageTreeDataNodeForm>( m =>
				{
					foreach( string folder in new[] { "Other", "Tables" } )
					{
						Tree( m ).SelectedNode = Tree( m ).Nodes.Find( folder, true )[ 0 ];
						Input( folder + "2" );
						Press( m, "btnRename" );
					}
					Press( m, "btnCancel" );
				} );
				Click( f, "ManageDataTreeNode_Click" );
				Assert.Equal( "$000010 Sub1", f.ROMTreeV.SelectedNode.Name );
				// Both renamed folders leave the history, so 5 - 2 = 3 entries remain and Sub1
				// stays selected.
				Assert.Equal( 3, ( (System.Collections.IList)Get( f, "NodeHistory" ) ).Count );
			} );
		}

		[Fact]
		public void Change_table_definition_sets_the_record_count_and_cancel_keeps_it()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				Select( f, "PtrTable" );
				WhenShown<DATAInforForm>( d =>
				{
					Define( d, "100", "4", "2" );
					Ok( d );
				} );
				Click( f, "ChangeTableDefinition_Click" );
				Assert.Equal( 2, f.DataV.Rows.Count );
				WhenShown<DATAInforForm>( d =>
				{
					Define( d, "100", "4", "3" );
					// Cancel must keep the two records set by the previous change.
					Press( d, "btnCancel" );
				} );
				Click( f, "ChangeTableDefinition_Click" );
				Assert.Equal( 2, f.DataV.Rows.Count );
			} );
		}

		[Fact]
		public void Additional_info_of_a_vstr_field_changes_its_source_column()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				Select( f, "PtrTable" );
				string shownSource = null;
				WhenShown<DATAInforForm>( d =>
				{
					WhenShown<VstrRefernceForm>( v =>
					{
						var src = (ComboBox)Get( v, "cmbSrc" );
						shownSource = src.Text;
						src.Text = "flag";
						Ok( v );
					} );
					// Column 5 of field row 2; the grid's protected OnCellContentClick is invoked
					// as a click on that cell would.
					Call( Get( d, "dgFields" ), "OnCellContentClick", new DataGridViewCellEventArgs( 5, 2 ) );
					Ok( d );
				} );
				Click( f, "ChangeTableDefinition_Click" );
				Assert.Equal( "id", shownSource );
				Assert.Equal( "Beta", f.DataV.Rows[ 0 ].Cells[ "label" ].Value );
				Assert.Equal( "Gamma", f.DataV.Rows[ 1 ].Cells[ "label" ].Value );
			} );
		}

		[Fact]
		public void Additional_info_of_an_sa2_field_sets_another_bank_and_the_tables_own_bank_clears_it()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				Select( f, "PtrTable" );
				// Runs twice on the same table: bank 1 is stored as it is, then 0, the table's own
				// bank, must clear it to -1.
				foreach( string bank in new[] { "1", "0" } )
				{
					WhenShown<DATAInforForm>( d =>
					{
						WhenShown<SRAddressDefinitionForm>( s =>
						{
							var txt = (TextBox)Get( s, "txtBank" );
							// an unparsable bank keeps the dialog open
							txt.Text = "zz";
							Ok( s );
							Assert.True( s.Visible );
							txt.Text = bank;
							Ok( s );
						} );
						Call( Get( d, "dgFields" ), "OnCellContentClick", new DataGridViewCellEventArgs( 5, 3 ) );
						Ok( d );
					} );
					Click( f, "ChangeTableDefinition_Click" );
					Assert.Equal( bank == "1" ? 1 : -1, ( (SRAddrInfo)( (ROMDataSet)Get( f, "ds" ) ).GetTableDefinition( "PtrTable" )[ 3 ].Scm.addinfo ).bank );
				}
			} );
		}
	}
}
