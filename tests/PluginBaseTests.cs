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
			Assert.Equal( new byte[] { 0x50, 0x41, 0x54, 0x43, 0x48, 0x00, 0x01, 0x23, 0x00, 0x02, 0xAA, 0xBB, 0x45, 0x4F, 0x46 }, File.ReadAllBytes( path ) );
		}

		private class OneRecordIPS : IPSMaker
		{
			protected override void AddBody( ref ByteArrayList dst )
			{
				AddPosSizeBody( 0x123, ref dst, new ByteArrayList { 0xAA, 0xBB } );
			}
		}
	}
}
