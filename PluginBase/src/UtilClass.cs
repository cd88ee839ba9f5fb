/*
 * Static helpers for parsing and formatting numbers, addresses, ROM sizes and subroutine
 * descriptions, plus a few UI and image utilities. Parsing accepts a "0x" prefix or the
 * configurable HexPrefix ("$" by default) before hex digits, and formatting writes HexPrefix back,
 * so the two round-trip while HexPrefix is unchanged. A subroutine description is HexPrefix, six
 * hex digits, a space and a name; MakeSRDescription builds one, and GetSRName and
 * ReplaceSRDescription take it apart. MagnifyImage scales indexed images by copying pixels and
 * other images by drawing them.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace PluginBase
{
	public static class UtilClass
	{
		/// <summary>
		/// 入力(文字列)が0x、$で始まる場合の対応 これは、プラグイン側で参照し、使用する
		/// </summary>
		/// <param name="input"></param>
		/// <returns>入力は0から始まる16進数表記か、10進数表記を想定。また指定内容が長く、intで指定できない場合を考慮する必要がある</returns>
		public static string GetHexBody( string input )
		{
			// Only the prefix is stripped; the rest is returned unparsed, so text too long for an
			// int still comes back whole.
			if( input.StartsWith( "0x" ) ) return input.Substring( 2 );
			else if( input.StartsWith( HexPrefix ) ) return input.Substring( HexPrefix.Length );
			else return input;
		}
		
		public static int ParseInt( string input )
		{
			input = input.Trim();
			// Without a prefix the text is read as decimal, so "10" gives 10 while "$10" gives 16.
			if( input.StartsWith( "0x" ) )
				return int.Parse( input.Substring( 2 ), System.Globalization.NumberStyles.AllowHexSpecifier );
			else if( input.StartsWith( HexPrefix ) )
				return int.Parse( input.Substring( HexPrefix.Length ), System.Globalization.NumberStyles.AllowHexSpecifier );
			else
				return int.Parse( input );
		}
		/// <summary>
		/// Reports only whether ParseInt succeeds; the parsed value is discarded.
		/// </summary>
		public static bool TryParseInt( string input )
		{
			try
			{
				ParseInt( input );
			}
			catch{ return false; }
			return true;
		}
		public static int ParseHex( string input )
		{
			// Unlike ParseInt, unprefixed text is read as hex here, and "$" is accepted even if
			// HexPrefix changes: "10" gives 16.
			if( input.StartsWith( "0x" ) )
				return int.Parse( input.Substring( 2 ), System.Globalization.NumberStyles.AllowHexSpecifier );
			else if( input.StartsWith( "$" ) )
				return int.Parse( input.Substring( 1 ), System.Globalization.NumberStyles.AllowHexSpecifier );
			else if( input.StartsWith( HexPrefix ) )
				return int.Parse( input.Substring( HexPrefix.Length ), System.Globalization.NumberStyles.AllowHexSpecifier );
			else
				return int.Parse( input, System.Globalization.NumberStyles.AllowHexSpecifier );
		}
		
		public static string FormatHex( int n, bool Prefix )
		{
			if( Prefix )
				return HexPrefix + FormatHex( n );
			else
				return FormatHex( n );
		}

		public static string FormatHex( int n )
		{
			// Uses the fewest digits the value needs, with a minimum of two: 255 gives "FF", 256
			// gives "100", 65536 gives "10000". Negative values take the first branch and print
			// all eight digits of their two's complement.
			if( n < 256 )				return n.ToString( "X2" );			else if( n < 4096 )				return n.ToString( "X3" );			else if( n < 65536 )				return n.ToString( "X4" );
			else if( n < 1048576 )				return n.ToString( "X5" );
			else					return n.ToString( "X6" );
		}
		
		public static string FormatAsAddress( int n )
		{
			// Always six digits: 0xB123 gives "$00B123" with the default prefix.
			return HexPrefix + n.ToString( "X6" );
		}
		
		public static int ParseIntAndCheckRange( string input )
		{
			try
			{
				int r = ParseInt( input );
				// Accepts 0 through 0x5FFFFF inclusive; anything else raises OverflowException,
				// and parse errors from ParseInt propagate as well.
				if( r <0 || r > 0x5FFFFF ) throw new OverflowException();
				return r;
			}
			catch( Exception e )
			{
				throw e;
			}
		}
		public static int ParseHexAndCheckRange( string input )
		{
			try
			{
				int r = ParseHex( input );
				// The hex variant allows values up to 0x7FFFFF.
				if( r <0 || r > 0x7FFFFF ) throw new OverflowException();
				return r;
			}
			catch( Exception e )
			{
				throw e;
			}
		}
		public static void ParseRange( string input, out int start, out int end )
		{
			start = -1;
			end = -1;
			// Example: "$10 - 20" gives start 16 and end 20. Without a dash, end stays -1; with
			// more than one dash, only the first part is read and end also stays -1.
			string[] parts = input.Split( '-' );
			start = ParseInt( parts[ 0 ].Trim() );
			if( parts.Length == 2 )
				end = ParseInt( parts[ 1 ].Trim() );
		}
		
		public static int ParseIntofTreeNode( string input )
		{
			string str = input.Trim();
			// Parses only the text before the first space, so "$00B123 Name" gives 0xB123.
			if( str.IndexOf( " " ) > -1 )
				return ParseInt( str.Substring( 0, str.IndexOf( " " ) ) );
			else
				return ParseInt( str );
		}
		
		public static int GetStartAddrofJSR( string input )
		{
			//jsr 00b317    
			//jsr (00b317,x)
			string str = input.Substring( 5 );
			if( str.StartsWith( "(" ) )
				return ParseHex( str.Substring( 2, 6 ) );
			else
				return ParseHex( str.Substring( 0, 6 ) );
		}
		
		public static int GetStartAddrofJMP( string input )
		{
			//jmp 00b317
			//jmp [00b317]
			//jml 00b317
			//jmp (00b317,x)
			string str = input.Substring( 7 );
			if( str.StartsWith( "(" ) )
				return ParseHex( str.Substring( 3, 6 ) );
			else
				return ParseHex( str.Substring( 1, 6 ) );
		}
		
		public static string GetSRName( string str )
		{
			//	00b123 Sound_clear_P1
			
			str = str.Trim();
			// The name follows the address (with its prefix, of any length) and a space; an
			// address alone gives "".
			int space = str.IndexOf( ' ' );
			if( space >= 0 )
				return str.Substring( space + 1 ).Trim();
			else
				return "";
		}
		
		/// <summary>
		/// Example: 0xB123 and "Sound_clear_P1" give "$00B123 Sound_clear_P1" with the default
		/// prefix.
		/// </summary>
		public static string MakeSRDescription( int startaddr, string name )
		{
			//	00b123 Sound_clear_P1
			return HexPrefix + startaddr.ToString( "X6" ) + " " + name;
		}
		
		public static string ReplaceSRDescription( int newaddr, string orgname )
		{
			//	00b123 Sound_clear_P1
			string name = GetSRName( orgname );
			// An empty name yields only the address, with no trailing space.
			if( name.Length > 0 )
				return MakeSRDescription( newaddr, name );
			else
				return HexPrefix + newaddr.ToString( "X6" );
		}
		
		public static int ParseRomSize( string str )
		{
			try
			{
				str = str.ToUpper().Trim();
				// The "MB" and "KB" suffixes are checked before "B", since they also end in "B".
				// Example: "512kb" is upper-cased to "512KB" and gives 524288. Any parse failure
				// returns -1.
				if( str.EndsWith( "MB" ) )
					 return ( int ) ( double.Parse( str.Substring( 0, str.Length-2 ) ) * 1048576 );
				else if( str.EndsWith( "KB" ) )
					 return ( int ) ( double.Parse( str.Substring( 0, str.Length-2 ) ) * 1024 );
				else if( str.EndsWith( "B" ) )
					 return int.Parse( str.Substring( 0, str.Length-1 ) );
				else
					 return int.Parse( str );
			}
			catch
			{}
			return -1;
		}
		
		public static int GetBankSize( ROMDataSet ds )
		{
			if( ROMBasicInfo.IsHiROM )
			    return 65535;
			else
			    return 32767;
		}
		
		public static string MakeRomSizeStr( int size )
		{
			// Picks the largest unit that divides the size exactly: 2097152 gives "2MB", 3072
			// gives "3KB", 1000 gives "1000B", and 0 gives "0MB". ParseRomSize reads all of these
			// back.
			if( size % 1048576 == 0 )
				return ( ( double ) ( size / 1048576 ) ).ToString() + "MB";
			else if( size % 1024 == 0 )
				return ( ( double ) ( size / 1024 ) ).ToString() + "KB";
			else
				return ( size ).ToString() + "B";
		}
		
		/// <summary>
		/// 配列を初期化する。
		/// </summary>
		/// <param name="ar">初期化する配列</param>
		public static void FillByteArrayByFF( ref byte[] ar ){ FillByteArray( ref ar, 0xFF ); }
		public static void FillByteArray( ref byte[] ar, byte bt )
		{
			// Overwrites every element in place with bt.
			for( int i = 0; i < ar.Length; i ++ )
				ar[ i ] = bt;
		}
		
		/// <summary>
		/// Inverts each RGB channel with XOR; the three-value FromArgb makes the result fully
		/// opaque.
		/// </summary>
		public static Color GetReversedColor( Color color ) { return Color.FromArgb( color.R ^ 0xFF, color.G ^ 0xFF, color.B ^ 0xFF ); }
		
		public static DialogResult ShowInputDialog( string title, string label, ref string defaultstring, ImeMode ime )
		{
			// defaultstring is updated only when the dialog returns OK; the form is disposed
			// before the result is returned.
			var form = new InputStringForm();
			form.InitDialog( title, label, defaultstring, ime );
			var result = form.ShowDialog();
			if( result == DialogResult.OK )
				defaultstring = form.GetInputString();
			form.Dispose();
			return result;
		}
		
		/// <summary>
		/// インデックスが妥当かチェックする。IndexOutOfRange 例外を投げる。
		/// </summary>
		/// <param name="index">判定するインデックス</param>
		/// <param name="bp">判定の対象</param>
		/// <returns>妥当ならtrue</returns>
		public static bool CheckIndexRange( int index, BinaryPosition bp )
		{
			// Valid indexes run from 0 to ElementCount - 1. Out-of-range values throw instead of
			// returning false, so the method only ever returns true.
			if( index < 0 ) throw new IndexOutOfRangeException( "インデックスは0以上を指定してください。" );
			if( index > bp.ElementCount - 1 ) throw new IndexOutOfRangeException( "インデックスは" + ( bp.ElementCount - 1 ).ToString() + "以下を指定してください。" );
			return true;
		}
		
		/// <summary>画像を等倍拡大する。4bbpp 8bpp以外はGraphicで描画するためフォールバック処理が焼ける。</summary>
		/// <param name="bmp">拡大したい画像</param>
		/// <param name="rate">拡大率</param>
		public static Bitmap MagnifyImage( Bitmap bmp, int rate )
		{
	    // The two indexed branches keep the source pixel format; other formats are redrawn into a
	    // new bitmap of the default format.
	    Bitmap dst_img = new Bitmap(bmp.Width * rate, bmp.Height * rate, bmp.PixelFormat);
	    if( bmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format4bppIndexed )
	    {
				// 操作対象のイメージの全体領域を指定する
				Rectangle rectSrc = new Rectangle( 0, 0, bmp.Width, bmp.Height );
				Rectangle rectDst = new Rectangle( 0, 0, dst_img.Width, dst_img.Height );
		    System.Drawing.Imaging.BitmapData bmdSrc = bmp.LockBits( rectSrc, System.Drawing.Imaging.ImageLockMode.ReadOnly, bmp.PixelFormat );
		    System.Drawing.Imaging.BitmapData bmdDst = dst_img.LockBits( rectDst, System.Drawing.Imaging.ImageLockMode.ReadWrite, bmp.PixelFormat );
		    
		    IntPtr ptrSrc = bmdSrc.Scan0;
		    // Buffer sizes use Stride, which includes row padding, so row i starts at byte i *
		    // Stride.
		    Int32 bpsSrc = bmdSrc.Stride * bmp.Height;
		    byte[] bgrSrc = new byte[ bpsSrc ];
		    
		    Marshal.Copy( ptrSrc, bgrSrc, 0, bpsSrc );

		    IntPtr ptrDst = bmdDst.Scan0;
		    Int32 bpsDst = bmdDst.Stride * dst_img.Height;
		    byte[] bgrDst = new byte[ bpsDst ];
		    // The destination bytes are copied out first because each 4bpp write below keeps the
		    // other nibble of its byte.
		    Marshal.Copy(ptrDst, bgrDst, 0, bpsDst);				

		    int linesrc = bmp.Width;
		    
		    for( int i = 0, imax = bmp.Height; i < imax; ++ i )
		    {
			    for( int j = 0; j < linesrc; ++ j )
			    {
				    byte temp =0x00;
				    // Two pixels share a byte: the even column is the high nibble and the odd
				    // column the low one. Example: for byte 0x3A, column 0 is 3 and column 1 is
				    // 0xA.
				    if( j % 2 == 1 )
				    {
					    temp = (byte) ( bgrSrc[ i * bmdSrc.Stride + j / 2 ] & 0x0F );
				    }
				    else
					{
				    	temp = (byte) ( ( bgrSrc[ i * bmdSrc.Stride + j / 2 ] & 0xF0 ) >> 4 );
				    }
				    for( int ii = 0; ii < rate; ii ++ )
				    {
				    	for( int jj = 0; jj < rate; jj ++ )
				    	{
						    // Each source pixel fills a rate by rate block; destination column j *
						    // rate + jj picks its byte (divided by 2) and nibble (odd or even) the
						    // same way as in the source.
						    byte temp2 = bgrDst[ ( j * rate + jj ) / 2 + ( i * rate + ii ) * bmdDst.Stride ];
						    if( ( j * rate + jj ) % 2 == 1 )
						    {
						    	bgrDst[ ( j * rate + jj ) / 2 + ( i * rate + ii ) * bmdDst.Stride ] = ( byte )( ( temp2 & 0xF0 ) + temp );
						    }
						    else
						    {
						    	bgrDst[ ( j * rate + jj ) / 2 + ( i * rate + ii ) * bmdDst.Stride ] = ( byte )( ( temp2 & 0x0F ) + ( temp << 4 ) );
						    }
				    	}
				    }
				  }
		    }
		    Marshal.Copy( bgrDst, 0, ptrDst, bpsDst );
		    bmp.UnlockBits( bmdSrc );
		    dst_img.UnlockBits( bmdDst );
		    // The new indexed bitmap gets the source palette, so its index values map to the same
		    // colors.
		    dst_img.Palette = bmp.Palette;
	    }
	    else if( bmp.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed )
	    {
				// 操作対象のイメージの全体領域を指定する
				Rectangle rectSrc = new Rectangle( 0, 0, bmp.Width, bmp.Height );
				Rectangle rectDst = new Rectangle( 0, 0, dst_img.Width, dst_img.Height );
		    System.Drawing.Imaging.BitmapData bmdSrc = bmp.LockBits( rectSrc, System.Drawing.Imaging.ImageLockMode.ReadOnly, bmp.PixelFormat );
		    System.Drawing.Imaging.BitmapData bmdDst = dst_img.LockBits( rectDst, System.Drawing.Imaging.ImageLockMode.ReadWrite, bmp.PixelFormat );
		    
		    IntPtr ptrSrc = bmdSrc.Scan0;
		    Int32 bpsSrc = bmdSrc.Stride * bmp.Height;
		    byte[] bgrSrc = new byte[ bpsSrc ];
		    
		    Marshal.Copy( ptrSrc, bgrSrc, 0, bpsSrc );

		    IntPtr ptrDst = bmdDst.Scan0;
		    Int32 bpsDst = bmdDst.Stride * dst_img.Height;
		    byte[] bgrDst = new byte[ bpsDst ];
		    
		    Marshal.Copy( ptrDst, bgrDst, 0, bpsDst );

		    int linesrc = bmp.Width;
		    
		    for( int i = 0, imax = bmp.Height; i < imax; ++ i )
		    {
			    for( int j = 0; j < linesrc; ++ j )
			    {
				    // One byte per pixel, so no nibble handling is needed; each index is written
				    // rate times in each of rate rows.
				    byte temp = bgrSrc[ j + i * bmdSrc.Stride ];
				    for( int ii = 0; ii < rate; ii ++ )
				    {
				    	for( int jj = 0; jj < rate; jj ++ )
				    	{
				    		bgrDst[ j * rate + jj + ( i * rate + ii ) * bmdDst.Stride ] = temp;
				    	}
				    }
				  }
		    }
		    Marshal.Copy( bgrDst, 0, ptrDst, bpsDst );

		    bmp.UnlockBits( bmdSrc );
		    dst_img.UnlockBits( bmdDst );
		    dst_img.Palette = bmp.Palette;
	    }
	    else
	    {
	    	// The bitmap created above is discarded and replaced with one in the default format,
	    	// which Graphics can draw into.
	    	dst_img.Dispose();
	    	dst_img = new Bitmap( bmp.Width * rate, bmp.Height * rate );
			using( Graphics g = Graphics.FromImage( dst_img ) )
			{
		    	// Nearest-neighbor keeps hard pixel edges when enlarging instead of blending
		    	// neighbors.
		    	if( rate > 1 ) g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
				Rectangle rect = new Rectangle( 0, 0, dst_img.Width, dst_img.Height );
				g.DrawImage( bmp, rect, 0, 0, bmp.Width, bmp.Height, GraphicsUnit.Pixel );
			}
	    }
		    return dst_img;
		}

		/// <summary>
		/// Shared by every parse and format helper: changing it alters all output and which input
		/// prefix is recognized, while "0x" is always accepted.
		/// </summary>
		public static string HexPrefix = "$";
	}
}
