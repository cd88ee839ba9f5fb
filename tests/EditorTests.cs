using System.IO;
using System.Linq;
using System.Windows.Forms;
using PluginBase;
using Xunit;
using static SFCGENEditor.Tests.EditorFixture;

namespace SFCGENEditor.Tests
{
	[Collection( "editor" )]
	public class EditorTests
	{
		[Fact]
		public void Opens_rom_shows_table_edits_cell_and_saves_rom_and_map()
		{
			string rom = Prepare();
			Run( f =>
			{
				Assert.Equal( new[] { "Data", "Program", ROMDataSet.ROMIndex }, f.ROMTreeV.Nodes.Cast<TreeNode>().Select( n => n.Text ).ToArray() );
				f.LoadROM( rom );
				Select( f, "PtrTable" );
				var grid = f.DataV;
				Assert.Equal( 4, grid.Rows.Count );
				Assert.Equal( new[] { "Alpha", "Beta", "Gamma", "Alpha" }, grid.Rows.Cast<DataGridViewRow>().Select( r => r.Cells[ "label" ].Value.ToString() ).ToArray() );
				grid.Rows[ 1 ].Cells[ "flag" ].Value = 0x55;
				Assert.Equal( 0x55, SFCGENEditorGlobal.ROMAR[ 0x107 ] );
				Click( f, "SaveROM_Click" );
				Assert.Equal( 0x55, File.ReadAllBytes( rom )[ 0x107 ] );
				Click( f, "SaveROMMAP_Click" );
			} );
			string saved = File.ReadAllText( Path.Combine( "Settings", "RomMap.xml" ) );
			Assert.Contains( "name=\"label\"", saved );
			Assert.Contains( "name=\"flag\"", saved );
		}
	}
}
