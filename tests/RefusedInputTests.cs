/*
 * Each test drives one editor dialog through a refused input and then a corrected one, with
 * Refused as the bridge between them. Refused presses OK on the bad values and answers the error
 * message. A hundred milliseconds later, if the dialog is still visible, it runs the correction,
 * which ends in a second OK. The assertions after the triggering Click then check that only the
 * corrected values took effect. A dialog that had closed on the bad input would leave the
 * correction unrun, and the test would fail.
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
	/// A refused input keeps its dialog open with the input in it: the caller applies nothing,
	/// and a corrected input is then accepted by the same dialog.
	/// </summary>
	[Collection( "editor" )]
	public class RefusedInputTests
	{
		/// <summary>
		/// Presses OK on a refused input and answers its error message; back in the dialog's own
		/// loop, where a dialog that took the refused input has closed, correct runs on the
		/// dialog that stayed open.
		/// </summary>
		private static void Refused( Form d, System.Action correct )
		{
			// The reply is set before Ok so that the error message raised by the refused input is
			// answered instead of left waiting.
			Answer( DialogResult.OK );
			Ok( d );
			// A WinForms Timer ticks on the UI thread, so correct runs only once control is back
			// in the dialog's message loop, after its handling of the refused OK has finished.
			var later = new Timer { Interval = 100 };
			later.Tick += ( s, e ) =>
			{
				// Stopped and disposed on the first tick, so the correction runs at most once.
				later.Stop();
				later.Dispose();
				// If the dialog closed on the refused input, correct is skipped and the test's own
				// assertions fail instead.
				if( d.Visible ) correct();
			};
			later.Start();
		}

		private static void Text( Form d, string box, string text )
		{
			( (TextBox)Get( d, box ) ).Text = text;
		}

		[Fact]
		public void New_sr_with_its_start_after_its_end_is_refused_then_defined()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				Select( f, "$000000 Init" );
				var program = f.ROMTreeV.Nodes.Find( "Program", false )[ 0 ].Nodes;
				int before = program.Count;
				WhenShown<SRInfoForm>( d =>
				{
					Text( d, "textSRName", "Sub3" );
					Text( d, "textStartAddr", "$000061" );
					// Start $000061 after end $000060 is the refused case; moving the start to
					// $000060 then gives a one-byte range that is accepted.
					Text( d, "textEndAddr", "$000060" );
					Refused( d, () =>
					{
						Text( d, "textStartAddr", "$000060" );
						Ok( d );
					} );
				} );
				Click( f, "DefineNewSR_Click" );
				// Exactly one node more than before, so the refused attempt left nothing behind.
				Assert.Equal( before + 1, program.Count );
				Assert.NotEmpty( f.ROMTreeV.Nodes.Find( "$000060 Sub3", true ) );
			} );
		}

		[Fact]
		public void New_rom_map_at_start_refuses_an_empty_name_then_saves_the_new_map()
		{
			Prepare();
			// With the map file gone, the start-up path asks for a new map, which the second
			// argument to Run answers with Yes and fills through the map dialog.
			File.Delete( Path.Combine( "Settings", "RomMap.xml" ) );
			Run( f => Assert.Equal( "TESTROM2", RomMapXMLInfo.RomName ), () =>
			{
				Answer( DialogResult.Yes );
				WhenShown<ROMMAPInfoForm>( d =>
				{
					// The name box is still empty when OK is first pressed, which is the refused
					// input.
					Refused( d, () =>
					{
						d.txtROMName.Text = "TESTROM2";
						d.txtROMSize.Text = "1MB";
						d.rtxtComment.Text = "made by test";
						Ok( d );
					} );
				} );
			} );
			// Read after Run returns, once the new map has been written to disk.
			string map = File.ReadAllText( Path.Combine( "Settings", "RomMap.xml" ) );
			Assert.Contains( "name=\"TESTROM2\"", map );
			Assert.Contains( "made by test", map );
		}

		[Fact]
		public void Rom_title_longer_than_its_field_is_refused_then_a_short_one_written()
		{
			string rom = Prepare();
			Run( f =>
			{
				f.LoadROM( rom );
				var header = SFCGENEditorGlobal.ROMAR.GetRange( 0x7FC0, 0x17 );
				WhenShown<ROMInfoForm>( d =>
				{
					// 23 characters, more than the 21 bytes from 0x7FC0 up to 0x7FD5.
					Text( d, "txtGameTitle", "ABCDEFGHIJKLMNOPQRSTUVW" );
					Refused( d, () =>
					{
						Text( d, "txtGameTitle", "NEW NAME" );
						Ok( d );
					} );
				} );
				Click( f, "EditROMInfo_Click" );
				Assert.Equal( "NEW NAME", ROMBasicInfo.GameTitle.Trim() );
				// header holds 0x17 bytes from 0x7FC0; skipping 0x15 leaves the two at 0x7FD5 and
				// 0x7FD6, which the new title must not touch.
				Assert.Equal( header.Skip( 0x15 ), SFCGENEditorGlobal.ROMAR.GetRange( 0x7FD5, 2 ) );
			} );
		}

		[Fact]
		public void Import_refuses_an_address_that_does_not_parse_and_a_reversed_range_then_writes_the_range()
		{
			string rom = Prepare();
			string bin = Path.GetFullPath( "import.bin" );
			// Sixteen bytes 0xA0 to 0xAF, so file position n holds 0xA0 + n.
			File.WriteAllBytes( bin, Enumerable.Range( 0, 16 ).Select( i => (byte)( 0xA0 + i ) ).ToArray() );
			Run( f =>
			{
				f.LoadROM( rom );
				string done = null;
				// The address "XYZ" is refused first; the OK answer dismisses its error, and "200"
				// is given next.
				ChooseFile( bin, () => Input( "XYZ", () =>
				{
					Answer( DialogResult.OK );
					Input( "200", () => WhenShown<ImportOuterBinFileForm>( d =>
					{
						d.rdoRange.Checked = true;
						Text( d, "txtStartPos", "8" );
						// Start 8 after end 4 is the reversed range the dialog refuses.
						Text( d, "txtEndPos", "4" );
						Refused( d, () =>
						{
							Text( d, "txtStartPos", "4" );
							Text( d, "txtEndPos", "7" );
							Answer( DialogResult.OK, t => done = t );
							Ok( d );
						} );
					} ) );
				} ) );
				Click( f, "ImportBinaryFile_Click" );
				Assert.Contains( "正常にインポート", done );
				// Positions 4 to 7 give A4 to A7 at 0x200 to 0x203, while the neighbours 0x1FF and
				// 0x204 keep 0xFF.
				Assert.Equal( new byte[] { 0xFF, 0xA4, 0xA5, 0xA6, 0xA7, 0xFF }, SFCGENEditorGlobal.ROMAR.GetRange( 0x1FF, 6 ) );
			} );
		}

		[Fact]
		public void Manager_refuses_a_table_at_the_start_of_another_then_adds_it()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				WhenShown<ManageTreeDataNodeForm>( m =>
				{
					WhenShown<DATAInforForm>( d =>
					{
						d.txtDataName.Text = "T1";
						// Start 100 is where PtrTable already begins, so the new table is refused
						// until its start moves to 200.
						Text( d, "txtStartAddr", "100" );
						Text( d, "txtElementSize", "4" );
						Text( d, "txtElementCount", "2" );
						( (DataGridView)Get( d, "dgFields" ) ).Rows.Add( "v", "正整数", 1, 0, 8 );
						Refused( d, () =>
						{
							Text( d, "txtStartAddr", "200" );
							Ok( d );
						} );
					} );
					( (Button)Get( m, "btnAddData" ) ).PerformClick();
					( (Button)Get( m, "btnCancel" ) ).PerformClick();
				} );
				Click( f, "ManageDataTreeNode_Click" );
				Assert.NotEmpty( f.ROMTreeV.Nodes.Find( "T1", true ) );
				Assert.NotNull( ( (ROMDataSet)Get( f, "ds" ) ).GetBP( "T1" ) );
			} );
		}

		[Fact]
		public void Table_definition_refuses_a_zero_count_keeping_the_other_edits()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				Select( f, "PtrTable" );
				WhenShown<DATAInforForm>( d =>
				{
					Text( d, "txtElementSize", "8" );
					// The zero count is refused, and the size of 8 typed before it must survive
					// into the accepted definition, as the last assertion checks.
					Text( d, "txtElementCount", "0" );
					Refused( d, () =>
					{
						Text( d, "txtElementCount", "2" );
						Ok( d );
					} );
				} );
				Click( f, "ChangeTableDefinition_Click" );
				// Two records are shown after the accepted count of 2.
				Assert.Equal( 2, f.DataV.Rows.Count );
				Assert.Equal( 8, ( (ROMDataSet)Get( f, "ds" ) ).GetBP( "PtrTable" ).ElementSize );
			} );
		}

		[Fact]
		public void Vstr_reference_refuses_an_empty_source_then_takes_the_new_one()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				Select( f, "PtrTable" );
				WhenShown<DATAInforForm>( d =>
				{
					WhenShown<VstrRefernceForm>( v =>
					{
						var src = (ComboBox)Get( v, "cmbSrc" );
						// The empty source is refused; "flag" is then accepted.
						src.Text = "";
						Refused( v, () =>
						{
							src.Text = "flag";
							Ok( v );
						} );
					} );
					Call( Get( d, "dgFields" ), "OnCellContentClick", new DataGridViewCellEventArgs( 5, 2 ) );
					Ok( d );
				} );
				Click( f, "ChangeTableDefinition_Click" );
				Assert.Equal( "Beta", f.DataV.Rows[ 0 ].Cells[ "label" ].Value );
			} );
		}

		[Fact]
		public void Combined_value_refuses_no_parts_then_reads_the_parts_given()
		{
			string rom = Prepare();
			Run( f =>
			{
				Open( f, rom );
				Select( f, "PtrTable" );
				WhenShown<DATAInforForm>( d =>
				{
					var fields = (DataGridView)Get( d, "dgFields" );
					fields.Rows.Add( "both", "複合正整数" );
					WhenShown<CombinedValueForm>( c =>
					{
						Refused( c, () =>
						{
							var parts = (System.Data.DataTable)Get( c, "scmdt" );
							parts.Rows.Add( 3, 0, 8 );
							parts.Rows.Add( 0, 0, 8 );
							Ok( c );
						} );
					} );
					// Count - 2 skips the grid's trailing new-row line to reach the row just
					// added.
					Call( fields, "OnCellContentClick", new DataGridViewCellEventArgs( 5, fields.Rows.Count - 2 ) );
					Ok( d );
				} );
				Click( f, "ChangeTableDefinition_Click" );
				// Record 1 holds 01 30 80 02, so byte 3 (0x02) placed above byte 0 (0x01) gives
				// 0x0102.
				Assert.Equal( 0x0102, System.Convert.ToInt32( f.DataV.Rows[ 1 ].Cells[ "both" ].Value ) );
			} );
		}
	}
}
