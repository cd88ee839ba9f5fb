/*
 * Renders one BG3 layer entry as an 8bpp image. SetInfo reads the entry's size, its map pattern
 * array and its parts group from the data set. It renders each distinct part once through
 * MapParts2BMP, caching it by part number. It then hands the tile list and palette rows to
 * AssembleBMP. Any exception is swallowed, so the out values stay as far as they had been set.
 */
using System.Collections.Generic;
using PluginBase;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
namespace DQ3SFCPlugin
{
	class BG3BMP : BG12BMP
	{
		public BG3BMP(DQ3SFCROMDataSet tmpds)
			: base(tmpds)
		{
			pf = PixelFormat.Format8bppIndexed;
		}

		/// <summary>
		/// Change BMP's Image.
		/// </summary>
		public void SetInfo(int index, int PAID, out string infostr, out int[] drx)
		{
			infostr = "";
			drx = new int[8];

			try
			{
				BinaryPosition bp = ds.GetBP(DQ36TableNames.BG3_Index);
				// An out-of-range index returns with an empty info string and an all-zero
				// eight-entry drx array, and nothing is drawn.
				if ((index < 0) || (bp.ElementCount <= index))
				{
					return;
				}

				DataRow OneRow = ds.GetOneRowInfo(DQ36TableNames.BG3_Index, index);
				List<int> aryint = null;
				Width = (int)OneRow["width"];
				Height = (int)OneRow["height"];

				int count = Width * Height;
				DataRow[] drs = ds.GetPaletteRows(PAID);
				drx = ds.GetPaletteIndex(PAID);
				aryint = ds.GetMapPatternArray(
					SFCDisasm.ConvertRAMtoROMAddress((int)OneRow["データアドレス"]), count);
				List<Bitmap> ar = new List<Bitmap>();
				int mapparts = (int)OneRow["マップパーツ2群ID"];
				int maxpartsnum = (int)ds.GetOneRowInfo(DQ36TableNames.MapParts2Group, mapparts)["マップパーツ数"];
				Dictionary<int, Bitmap> ht = new Dictionary<int, Bitmap>();
				MapParts2BMP smbmp = new MapParts2BMP(ds);
				int mappartsentry = ds.GetMapParts2StartEntry(mapparts);
				smbmp.SetMapPartsStartPos(mappartsentry);
				for (int i = 0; i < count; ++i)
				{
					Bitmap bm1 = null;
					int partsindex = aryint[i] + mappartsentry;
					if (ht.ContainsKey(partsindex))
					{
						bm1 = ht[partsindex];
					}
					else
					{
						smbmp.SetInfoForIntermediateBitmap(partsindex);
						bm1 = smbmp.GetBitmap();
						ht.Add(partsindex, bm1);
					}
					ar.Add(bm1);
				}
				// The pixel size is the tile count times MapPatternSize on each axis, so 4 by 3
				// tiles give 4*MapPatternSize by 3*MapPatternSize pixels.
				AssembleBMP(ar, Width * MapPatternSize, Height * MapPatternSize, count, drs);
			}
			catch { }
		}
	}
}
