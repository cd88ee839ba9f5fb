using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PluginBase;

namespace SFCGENEditor.Tests
{
	/// <summary>
	/// Writes a small ROM image, RomMap.xml and CSV into a temporary working folder and runs the
	/// editor window there on an STA thread, as Program.Main does.
	/// </summary>
	public static class EditorFixture
	{
		public const string RomMap = @"<?xml version=""1.0"" encoding=""utf-8""?>
<!-- test map -->
<ROMINFO name=""{0}"" size=""64KB"">
  <ROMMAP hexprefix=""$"">
    <DATA name=""Data"">
      <DNODE name=""Tables"">
        <DNODE name=""PtrTable"" type=""FLenData"" start=""0x000100"" end=""0x00010F"" size=""0x04"" count=""0x04"">
          <ELEM name=""Num"" type=""counter""/>
          <ELEM name=""id"" type=""uint"" bytepos=""0"" bitpos=""0"" bitsize=""8""/>
          <ELEM name=""label"" type=""vstr"" src=""id"" relation=""Names"" elem=""Disp""/>
          <ELEM name=""ptr"" type=""sa2"" bytepos=""1"" bitpos=""0"" bitsize=""16""><VIEW fmt=""X4""/></ELEM>
          <ELEM name=""flag"" type=""uint"" bytepos=""3"" bitpos=""0"" bitsize=""8""><VIEW fmt=""X2""/></ELEM>
        </DNODE>
      </DNODE>
    </DATA>
    <PROGRAM name=""Program"" sort=""1"">
      <PNODE name=""Init"" ct=""2"" start=""0x000000"" end=""0x00000F""/>
      <PNODE name=""Sub1"" ct=""2"" start=""0x000010"" end=""0x000014"" post_m=""1""/>
      <PNODE name=""Sub2"" start=""0x000020"" end=""0x000021""/>
    </PROGRAM>
  </ROMMAP>
</ROMINFO>
";

		public static byte[] Rom()
		{
			byte[] rom = new byte[0x10000];
			for( int i = 0; i < rom.Length; i++ ) rom[ i ] = 0xFF;
			Put( rom, 0x0000, 0xC2, 0x30, 0xA9, 0x34, 0x12, 0x20, 0x10, 0x80, 0x22, 0x20, 0x80, 0x00, 0xF0, 0x01, 0xEA, 0x60 );
			Put( rom, 0x0010, 0xE2, 0x20, 0xA9, 0x05, 0x60 );
			Put( rom, 0x0020, 0x18, 0x6B );
			Put( rom, 0x0030, 0xEA, 0x60 );
			Put( rom, 0x0040, 0xEA, 0x60 );
			Put( rom, 0x0050, 0xEA, 0x60 );
			Put( rom, 0x0100, 0, 0x30, 0x80, 1, 1, 0x30, 0x80, 2, 2, 0x40, 0x80, 3, 0, 0x50, 0x80, 4 );
			Put( rom, 0x7FC0, System.Text.Encoding.ASCII.GetBytes( "TEST ROM             " ) );
			return rom;
		}

		public static void Put( byte[] rom, int at, params byte[] bytes )
		{
			Array.Copy( bytes, 0, rom, at, bytes.Length );
		}

		/// <summary>Makes the working folder and returns the ROM file path.</summary>
		public static string Prepare( string romName = "TESTROM", string map = null, byte[] rom = null )
		{
			string dir = Path.Combine( Path.GetTempPath(), "sfcgen" + Guid.NewGuid().ToString( "N" ) );
			Directory.CreateDirectory( Path.Combine( dir, "Settings", "PDTables" ) );
			File.WriteAllText( Path.Combine( dir, "Settings", "RomMap.xml" ), string.Format( map ?? RomMap, romName ) );
			File.WriteAllText( Path.Combine( dir, "Settings", "PDTables", "Names.csv" ), "Alpha\nBeta\nGamma\n" );
			File.WriteAllText( Path.Combine( dir, "SFCGENEditor.ini" ), "[APP]\nShowSSFolder=0\n" );
			string romPath = Path.Combine( dir, "test.sfc" );
			File.WriteAllBytes( romPath, rom ?? Rom() );
			Directory.SetCurrentDirectory( dir );
			return romPath;
		}

		/// <summary>Runs body on an STA thread with a new editor window made in the current folder.</summary>
		public static void Run( Action<SFCGENEditorForm> body, Action beforeStart = null )
		{
			Exception error = null;
			var t = new Thread( () =>
			{
				try
				{
					// a fresh process starts with empty globals
					SFCGENEditorGlobal.ROMAR.Clear();
					typeof( SFCGENEditorForm ).GetField( "ShortCutFileName", BindingFlags.Static | BindingFlags.NonPublic ).SetValue( null, "ShortCut.xml" );
					if( beforeStart != null ) beforeStart();
					using( var f = new SFCGENEditorForm() )
					{
						f.Show();
						f.Activate();
						Application.DoEvents();
						DialogFailure = null;
						Answered.Clear();
						body( f );
						if( DialogFailure != null ) throw DialogFailure;
						// windows the test left open (search, palette) go with their thread
						foreach( Form o in Application.OpenForms.Cast<Form>().ToArray() )
							if( o != f ) o.Dispose();
					}
				}
				catch( Exception ex ) { error = ex; }
			} );
			t.SetApartmentState( ApartmentState.STA );
			t.Start();
			if( !t.Join( TimeSpan.FromSeconds( 30 ) ) )
				throw new TimeoutException( "dialog failure: " + DialogFailure + " left open: " + string.Join( ", ", Application.OpenForms.Cast<Form>().Select( o => o.GetType().Name + " " + o.Text ) ) );
			if( error != null ) throw new Exception( "editor failed: " + error, error );
		}

		private static Exception DialogFailure;
		private static readonly System.Collections.Generic.HashSet<Form> Answered = new System.Collections.Generic.HashSet<Form>();

		/// <summary>Accepts the next modal dialog of type T after fill has set it up.</summary>
		public static void WhenShown<T>( Action<T> fill, Func<T, bool> which = null ) where T : Form
		{
			var timer = new System.Windows.Forms.Timer { Interval = 50 };
			timer.Tick += ( s, e ) =>
			{
				foreach( Form f in Application.OpenForms.Cast<Form>().ToArray() )
				{
					T d = f as T;
					// a dialog that was answered may still count as visible while it closes
					if( d != null && d.Visible && !Answered.Contains( d ) && ( which == null || which( d ) ) )
					{
						Answered.Add( d );
						timer.Stop();
						timer.Dispose();
						try { fill( d ); }
						catch( Exception ex )
						{
							// a failed check inside a dialog closes it and fails the test afterwards
							DialogFailure = DialogFailure ?? ex;
							d.Close();
						}
						return;
					}
				}
			};
			timer.Start();
		}

		/// <summary>Answers the next message box with result; seen gets its text.</summary>
		public static void Answer( DialogResult result, Action<string> seen = null )
		{
			WhenShown<Form>( m =>
			{
				if( seen != null ) seen( (string)Get( m, "msgbox_text" ) );
				m.DialogResult = result;
			}, m => m.GetType().Name == "MessageBoxForm" );
		}

		/// <summary>Types text into the next input dialog and accepts it.</summary>
		public static void Input( string text, Action then = null )
		{
			WhenShown<InputStringForm>( d =>
			{
				( (TextBox)Get( d, "txtInput" ) ).Text = text;
				if( then != null ) then();
				( (Button)Get( d, "btnOK" ) ).PerformClick();
			} );
		}

		/// <summary>Types path into the next open or save file dialog and accepts it.</summary>
		public static void ChooseFile( string path, Action then = null )
		{
			WhenShown<Form>( d =>
			{
				var fd = Get( d, "owner" );
				( (ComboBox)Get( fd, "fileNameComboBox" ) ).Text = path;
				if( then != null ) then();
				( (Button)Get( fd, "openSaveButton" ) ).PerformClick();
			}, d => d.GetType().Name == "DialogForm" );
		}

		/// <summary>
		/// Names the map after a game plug-in's target ROM through File &gt; Edit RomMap.xml info,
		/// which loads the plug-in from the plugins folder beside the program. The test host's
		/// program lies elsewhere, so the window is pointed at the tests' folder, where the build
		/// puts plugins\.
		/// </summary>
		public static void UseGamePlugin( SFCGENEditorForm f, string targetRom )
		{
			typeof( SFCGENEditorForm ).GetField( "AppDir", BindingFlags.Instance | BindingFlags.NonPublic ).SetValue( f, AppDomain.CurrentDomain.BaseDirectory.TrimEnd( '/' ) + "/" );
			WhenShown<ROMMAPInfoForm>( d =>
			{
				d.txtROMName.Text = targetRom;
				Ok( d );
			} );
			Click( f, "ChangeROMMAPInfo_Click" );
		}

		/// <summary>Opens the ROM through File &gt; Open ROM, which then shows the ROM index.</summary>
		public static void Open( SFCGENEditorForm f, string rom )
		{
			ChooseFile( rom );
			Click( f, "OpenROM_Click" );
		}

		public static void Ok( Form d )
		{
			( (Button)Get( d, "btnOK" ) ).PerformClick();
		}

		public static object Get( object o, string name )
		{
			var t = o.GetType();
			while( t != null )
			{
				var f = t.GetField( name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public );
				if( f != null ) return f.GetValue( o );
				var p = t.GetProperty( name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public );
				if( p != null ) return p.GetValue( o, null );
				t = t.BaseType;
			}
			throw new MissingMemberException( name );
		}

		/// <summary>Calls a menu handler or other member of the window by name.</summary>
		public static object Call( object o, string name, params object[] args )
		{
			var m = o.GetType().GetMethod( name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public );
			return m.Invoke( o, args );
		}

		public static void Click( SFCGENEditorForm f, string handler )
		{
			Call( f, handler, f, EventArgs.Empty );
		}

		/// <summary>Types text into a cell as a user does, so that validation runs.</summary>
		public static void Edit( DataGridView grid, int row, string column, string text )
		{
			grid.CurrentCell = grid.Rows[ row ].Cells[ column ];
			grid.BeginEdit( true );
			grid.EditingControl.Text = text;
			grid.EndEdit();
		}

		public static void Select( SFCGENEditorForm f, string nodeName )
		{
			var tv = f.ROMTreeV;
			var node = tv.Nodes.Find( nodeName, true )[ 0 ];
			tv.SelectedNode = node;
			Application.DoEvents();
		}
	}
}
