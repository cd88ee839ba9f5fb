/*
 * Checks PluginBase's IPS writer, 65816 disassembler, ROM map save and reload, combined signed
 * fields, partial data reloads, header reading, 4bpp tile codec and table template XML round trip.
 * The first class needs no editor window. Tests in the second class share the "editor" collection;
 * most call Prepare to build a ROM file and then act on the form inside Run, loading the ROM
 * before they read the tree or the data set. The header and tile tests work on a plain
 * ByteArrayList instead.
 */
using System.IO;
using PluginBase;
using Xunit;

namespace SFCGENEditor.Tests
{
	public class PluginBaseTests
	{
		[Fact]
		public void Ips_patch_holds_offset_size_and_bytes()
		{
			var path = Path.GetTempFileName();
			new OneRecordIPS().WriteIPSFile( path );
			// The record for offset 0x123 is its three offset bytes 00 01 23, its two size bytes
			// 00 02, then AA BB, placed between the format's header and end marker bytes.
			Assert.Equal( new byte[] { 0x50, 0x41, 0x54, 0x43, 0x48, 0x00, 0x01, 0x23, 0x00, 0x02, 0xAA, 0xBB, 0x45, 0x4F, 0x46 }, File.ReadAllBytes( path ) );
		}

		/// <summary>
		/// Supplies exactly one record by overriding AddBody; WriteIPSFile adds the surrounding
		/// bytes.
		/// </summary>
		private class OneRecordIPS : IPSMaker
		{
			protected override void AddBody( ref ByteArrayList dst )
			{
				AddPosSizeBody( 0x123, ref dst, new ByteArrayList { 0xAA, 0xBB } );
			}
		}
	}
}

namespace SFCGENEditor.Tests
{
	using System.Linq;
	using System.Windows.Forms;
	using static EditorFixture;

	/// <summary>
	/// PluginBase jobs, driven through the data set and host that the editor window wires up.
	/// </summary>
	[Collection( "editor" )]
	public class PluginBaseThroughEditorTests
	{
		/// <summary>
		/// Reads the form's member named ds through the fixture's Get helper, so tests can reach
		/// the data set the window built.
		/// </summary>
		private static ROMDataSet Ds( SFCGENEditorForm f ) { return (ROMDataSet)Get( f, "ds" ); }

		[Fact]
		public void Parse_auto_disassembles_sa2_targets_and_lists_routine_with_jump_status_and_post_m()
		{
			string rom = Prepare();
			Run( f =>
			{
				f.LoadROM( rom );
				// Names of the child nodes under the Program tree node; each pointer target found
				// by the disassembler appears here under its address.
				var names = f.ROMTreeV.Nodes.Find( "Program", false )[ 0 ].Nodes.Cast<TreeNode>().Select( n => n.Name ).ToList();
				Assert.Contains( names, n => n.StartsWith( "$000030 PtrTable_ptr" ) );
				Assert.Contains( names, n => n.StartsWith( "$000040 PtrTable_ptr" ) );
				Select( f, "$000000 Init" );
				// Selecting the Init node makes Bs1 carry that routine's disassembled lines as a
				// ProgramList.
				var pl = (ProgramList)( (BindingSource)Get( f, "Bs1" ) ).DataSource;
				Assert.Equal( 7, pl.Count );
				Assert.Equal( JumpStatus.CORRECT, pl.Single( p => p.Source.StartsWith( "BEQ" ) ).js );
				// Sub1 is declared post_m="1": after the JSR the accumulator is 8-bit
				Assert.True( pl.Single( p => p.Source.StartsWith( "JSR" ) ).post_m );
				// NOP, RTS: instructions without operands print no operator or argument
				Assert.Equal( string.Empty, pl.Single( p => p.Source.StartsWith( "NOP" ) ).Comment.Trim() );
			} );
		}

		[Fact]
		public void Indirect_long_and_indexed_opcodes_read_their_operand_like_their_sibling_rows()
		{
			byte[] image = Rom();
			// ORA [dp] / EOR [dp], AND [dp],Y / EOR [dp],Y, ORA (dp),Y / EOR (dp),Y, ADC (dp,X) / EOR (dp,X), CMP (dp) / EOR (dp)
			Put( image, 0x200, 0x07, 0x12, 0x47, 0x12, 0x37, 0x12, 0x57, 0x12, 0x11, 0x12, 0x51, 0x12, 0x61, 0x12, 0x41, 0x12, 0xD2, 0x12, 0x52, 0x12, 0xD1, 0x12, 0x51, 0x12, 0x27, 0x12, 0x47, 0x12, 0x67, 0x12, 0x47, 0x12 );
			Put( image, 0x220, 0xAF, 0x10, 0x00, 0x01 );
			string rom = Prepare( rom: image );
			Run( f =>
			{
				f.LoadROM( rom );
				var ds = Ds( f );
				// Each four-byte step holds two opcode and operand pairs, each with operand 0x12,
				// so the step compares the opcode at pos with its sibling at pos + 2.
				for( int pos = 0x200; pos < 0x220; pos += 4 )
				{
					var a = new ProgramElem(); var b = new ProgramElem();
					int p1 = pos, p2 = pos + 2;
					SFCDisasm.Parse( ref p1, ref a );
					SFCDisasm.Parse( ref p2, ref b );
					// The operand text starts at the first '$', '(' or '[' in the comment, which
					// drops the mnemonic before the operand.
					string argA = a.Comment.Substring( a.Comment.IndexOfAny( new[] { '$', '(', '[' } ) );
					string argB = b.Comment.Substring( b.Comment.IndexOfAny( new[] { '$', '(', '[' } ) );
					Assert.Contains( argB, argA );
				}
				// LDA $010010 (RAM mirror): a long operand outside the ROM range is shown as the address itself
				var ram = new ProgramElem(); int p3 = 0x220;
				SFCDisasm.Parse( ref p3, ref ram );
				Assert.EndsWith( "$010010", ram.Comment.Trim() );
			} );
		}

		[Fact]
		public void Map_with_self_closing_vstr_and_sa2_fields_keeps_them_after_save_and_reload()
		{
			string rom = Prepare();
			Run( f =>
			{
				Click( f, "SaveROMMAP_Click" );
				// The sa2 field must be written out with its type and byte position, or the column
				// list checked below would be missing ptr.
				Assert.Contains( "type=\"sa2\" bytepos=\"1\"", File.ReadAllText( Path.Combine( "Settings", "RomMap.xml" ) ) );
				Click( f, "ReloadROMMAP_Click" );
				f.LoadROM( rom );
				Select( f, "PtrTable" );
				Assert.Equal( new[] { "Num", "id", "label", "ptr", "flag" }, f.DataV.Columns.Cast<DataGridViewColumn>().Select( c => c.Name ).ToArray() );
				Assert.NotEmpty( f.ROMTreeV.Nodes.Find( "Program", false )[ 0 ].Nodes.Find( "$000050 PtrTable_ptr_0003 (Alpha)", false ) );
			} );
		}

		[Fact]
		public void Combined_signed_field_reads_and_writes_twos_complement_across_its_parts()
		{
			Prepare();
			Run( f =>
			{
				var ar = new ByteArrayList { 0x0F, 0x0E, 0, 0 };
				var cs = new CombinedSInt();
				cs.ScmList.Add( new ScmElem { bytepos = 0, bitpos = 0, bitsize = 4 } );
				cs.ScmList.Add( new ScmElem { bytepos = 1, bitpos = 0, bitsize = 4 } );
				// The first part supplies the low four bits and the second the high four: 0xF from
				// byte 0 and 0xE from byte 1 give 0xEF, which is -17 over the combined 8 bits.
				Assert.Equal( -17, cs.GetValue( ar, 0 ) );     // 0xEF in 8 bits
				// -2 is 0xFE, so byte 0 gets the low nibble 0xE and byte 1 the high nibble 0xF.
				cs.SetValue( ar, 0, (short)-2 );                // 0xFE
				Assert.Equal( new byte[] { 0x0E, 0x0F, 0, 0 }, ar.ToArray() );
				Assert.Equal( -2, cs.GetValue( ar, 0 ) );
			} );
		}

		[Fact]
		public void Reload_partly_refreshes_only_loaded_tables_in_the_range()
		{
			string rom = Prepare();
			Run( f =>
			{
				f.LoadROM( rom );
				Select( f, "PtrTable" );
				var ds = Ds( f );
				SFCGENEditorGlobal.ROMAR[ 0x10B ] = 0x77;
				// The range 0x300 to 0x303 holds no PtrTable data, so row 2 keeps its old flag of
				// 3.
				ds.ReloadDataPartly( 0x300, 4 );
				Assert.Equal( 3, (int)ds.Tables[ "PtrTable" ].Rows[ 2 ][ "flag" ] );
				// The range 0x108 to 0x10B covers row 2's flag byte at 0x10B, so the table picks
				// up 0x77.
				ds.ReloadDataPartly( 0x108, 4 );
				Assert.Equal( 0x77, (int)ds.Tables[ "PtrTable" ].Rows[ 2 ][ "flag" ] );
			} );
		}

		[Fact]
		public void Header_is_lorom_with_title_and_checksum_setter_writes_sum_and_complement()
		{
			var ar = new ByteArrayList();
			ar.AddRange( Rom() );
			ROMBasicInfo.ar = ar;
			Assert.False( ROMBasicInfo.IsHiROM );
			Assert.Equal( "TEST ROM", ROMBasicInfo.GameTitle.Trim() );
			ROMBasicInfo.ROMCheckSum = 0x1234;
			Assert.Equal( 0x1234, ar.Get2Byte( 0x7FDE ) );
			// The complement is stored beside the sum: 0xFFFF ^ 0x1234 is 0xEDCB.
			Assert.Equal( 0xFFFF ^ 0x1234, ar.Get2Byte( 0x7FDC ) );
		}

		[Fact]
		public void Snes_tiles_decode_and_encode_back_to_the_same_bytes()
		{
			var ar = new ByteArrayList();
			// Thirty-two bytes are one 8x8 tile at four bits per pixel; i * 37 wraps when cast, so
			// i = 7 gives 259, stored as 3.
			for( int i = 0; i < 32; i++ ) ar.Add( (byte)( i * 37 ) );
			// Sixteen distinct grey shades, so each 4-bit index maps to its own color and encoding
			// back finds the same index.
			var colors = Enumerable.Range( 0, 16 ).Select( i => System.Drawing.Color.FromArgb( i * 16, i * 16, i * 16 ) ).ToArray();
			Assert.Equal( ar.ToArray(), new SNES4BPP( ar, 0, colors ).EncodeSNES4BPPS().ToArray() );
		}

		[Fact]
		public void Data_definition_template_round_trips_the_fields()
		{
			Prepare();
			Run( f =>
			{
				var ds = Ds( f );
				var td = ds.GetTableDefinition( "PtrTable" );
				var w = new DataDefinitionTemplateXMLWriter { ds = ds };
				w.SetTableDefinition( td );
				string path = Path.GetTempFileName();
				w.WriteXMLFile( path );
				var back = new TableDefinition();
				var r = new DataDefinitionTemplateXMLReader { ds = ds, XMLDataNodeTop = new ROMTreeDataNode() };
				r.SetScmandViewDT( back );
				r.ReadXMLFile( path );
				// the template file is free again once it has been read
				w.WriteXMLFile( path );
				Assert.Equal( td.Select( d => d.Scm.name + d.Scm.type.TypeName + d.Scm.bytepos + d.Scm.bitsize ), back.Select( d => d.Scm.name + d.Scm.type.TypeName + d.Scm.bytepos + d.Scm.bitsize ) );
			} );
		}
	}
}
