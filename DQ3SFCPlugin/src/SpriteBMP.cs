/*
 * Builds 4bpp indexed sprite bitmaps from SpriteBlockInfo lists, and SetBits draws each block at
 * its X and Y with its direction and transparency. The first two constructors differ only in
 * whether the palette comes from a DataRow or a Color array, and both read tile graphics from a
 * byte list by address. The third takes graphics held in a dictionary and re-encodes each one. The
 * last wraps an existing Bitmap.
 */
using System.Collections.Generic;
using PluginBase;
using System.Drawing;
using System.Drawing.Imaging;
using System.Data;

namespace DQ3SFCPlugin
{
	class SpriteBMP : DQ36BMP
	{
		public SpriteBMP(ByteArrayList ar, int widthcount, int heightcount, List<SpriteBlockInfo> ar2, DataRow Palette)
		{
			pf = PixelFormat.Format4bppIndexed;
			// The canvas measures widthcount by heightcount base tiles, matching the width and
			// height that ParseOneSprite returns.
			bm = new Bitmap(widthcount * SNES4BPP.basewidth, heightcount * SNES4BPP.baseheight, pf);
			Set4BPPPalette(Palette);

			for (int i = 0; i < ar2.Count; ++i)
			{
				SpriteBlockInfo sbi = ar2[i];
				// Blocks whose GraphicIndex equals GraphicStartAddress are left undrawn.
				if (sbi.GraphicIndex != DQ36BMP.GraphicStartAddress)
				{
					SetBits(ar, sbi.GraphicIndex,
							sbi.X, sbi.Y, 0, sbi.Direction, sbi.Transparent);
				}
			}
		}

		public SpriteBMP(ByteArrayList ar, int widthcount, int heightcount, List<SpriteBlockInfo> ar2, Color[] colors)
		{
			pf = PixelFormat.Format4bppIndexed;
			bm = new Bitmap(widthcount * SNES4BPP.basewidth, heightcount * SNES4BPP.baseheight, pf);
			Set4BPPPalette(colors);

			for (int i = 0; i < ar2.Count; ++i)
			{
				SpriteBlockInfo sbi = ar2[i];
				if (sbi.GraphicIndex != DQ36BMP.GraphicStartAddress)
				{
					SetBits(ar, sbi.GraphicIndex,
							sbi.X, sbi.Y, 0, sbi.Direction, sbi.Transparent);
				}
			}
		}

		// for Graphic on memory
		public SpriteBMP(Dictionary<int, DQ36BMP> ht, int widthcount, int heightcount, List<SpriteBlockInfo> ar2, Color[] colors)
		{
			pf = PixelFormat.Format4bppIndexed;
			bm = new Bitmap(widthcount * SNES4BPP.basewidth, heightcount * SNES4BPP.baseheight, pf);
			Set4BPPPalette(colors);

			for (int i = 0; i < ar2.Count; ++i)
			{
				SpriteBlockInfo sbi = ar2[i];
				// Every block's GraphicIndex has to be a key in ht, or the lookup throws; no block
				// is skipped here.
				SetBits(ht[sbi.GraphicIndex].EncodeSNES4BPPS(),
						0, sbi.X, sbi.Y, 0, sbi.Direction, sbi.Transparent);
			}
		}

		/// <summary>
		/// No pixel format or palette is set here, so pf stays at its default.
		/// </summary>
		public SpriteBMP(Bitmap bmp)
		{
			bm = bmp;
		}

		public int SprWidth
		{
			get
			{
				return bm.Width;
			}
		}

		public int SprHeight
		{
			get
			{
				return bm.Height;
			}
		}

	}

}
