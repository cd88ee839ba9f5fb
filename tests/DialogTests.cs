using System.Windows.Forms;
using PluginBase;
using Xunit;
using static SFCGENEditor.Tests.EditorFixture;

namespace SFCGENEditor.Tests
{
	[Collection( "editor" )]
	public class DialogTests
	{
		[Fact]
		public void Rom_info_dialog_shows_header_and_ok_writes_the_new_title()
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
					title.Text = "NEW TITLE";
					( (Button)Get( d, "btnOK" ) ).PerformClick();
				} );
				Click( f, "EditROMInfo_Click" );
				Assert.Equal( "TEST ROM", shown );
				Assert.Equal( "NEW TITLE", ROMBasicInfo.GameTitle.Trim() );
			} );
		}
	}
}
