using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using PluginBase;

namespace DQ3SFCPlugin
{
	/// <summary>
	/// Draws a town or dungeon map as one 8bpp image from its BG1 and BG2 tile layers, with BG2
	/// drawn first and BG1 laid over it.
	/// </summary>
	class SubMapBMP : BG12BMP
	{
		Rectangle rectALL;
		Rectangle rectBG1;
		Rectangle rectBG2;
		Rectangle rectBG3;

		public SubMapBMP(DQ3SFCROMDataSet tmpds)
			: base(tmpds)
		{
			UnitSize = 16;
			pf = PixelFormat.Format8bppIndexed;
		}

		public void CreateBitmap()
		{
			// The bitmap reaches from the origin to the far edge of the union, so a layer that
			// starts at Left 2 with Width 10 gives 12 units, which is 192 pixels at 16 per unit.
			Width = (rectALL.Left + rectALL.Width) * UnitSize;
			Height = (rectALL.Top + rectALL.Height) * UnitSize;
			bm = new Bitmap(Width, Height, PixelFormat.Format8bppIndexed);
		}

		public void SetSubMapRect(DataRow drBG1, DataRow drBG2, DataRow drBG3)
		{
			rectBG1 = new Rectangle((int)drBG1["Left"], (int)drBG1["Top"], (int)drBG1["Width"], (int)drBG1["Height"]);
			rectBG2 = new Rectangle((int)drBG2["Left"], (int)drBG2["Top"], (int)drBG2["Width"], (int)drBG2["Height"]);
			// The rectangles are in map units. The union covers both layers even when they differ
			// in offset or size.
			rectALL = Rectangle.Union(rectBG1, rectBG2);
			rectBG3 = new Rectangle();
			// With a null BG3 row, rectBG3 stays empty and the union is left as BG1 and BG2 only.
			if (drBG3 != null)
			{
				rectBG3 = new Rectangle((int)drBG3["Left"], (int)drBG3["Top"], (int)drBG3["Width"], (int)drBG3["Height"]);
				rectALL = Rectangle.Union(rectALL, rectBG3);
			}
		}

		private Rectangle GetBG1Rect()
		{
			return new Rectangle(rectBG1.Left * UnitSize, rectBG1.Top * UnitSize, rectBG1.Width * UnitSize, rectBG1.Height * UnitSize);
		}

		private Rectangle GetBG2Rect()
		{
			return new Rectangle(rectBG2.Left * UnitSize, rectBG2.Top * UnitSize, rectBG2.Width * UnitSize, rectBG2.Height * UnitSize);
		}

		private Rectangle GetBG3Rect()
		{
			return new Rectangle(rectBG3.Left * UnitSize, rectBG3.Top * UnitSize, rectBG3.Width * UnitSize, rectBG3.Height * UnitSize);
		}

		void SetBG1Data(List<Bitmap> bmAr)
		{
			CopyBitmapImagePartly(bmAr, rectBG1.Left, rectBG1.Top, rectBG1.Width, rectBG1.Height);
		}

		void SetBG2Data(List<Bitmap> bmAr)
		{
			CopyBitmapImagePartly(bmAr, rectBG2.Left, rectBG2.Top, rectBG2.Width, rectBG2.Height);
		}

		void SetBG3Data()
		{
		}

		/// <summary>
		/// On an out-of-range index this returns early with an empty info string and an all-zero
		/// palette index array, and nothing is drawn.
		/// </summary>
		public void SetSubMapInfo(int index, bool fDaytime, out string infostr, out int[] drx)
		{
			infostr = "";
			drx = new int[8];

			BinaryPosition bp = ds.GetBP(DQ36TableNames.SubMapData);
			if ((index < 0) || (bp.ElementCount <= index))
			{
				return;
			}
			string BG1Str = "";
			string BG2Str = "";
			DataRow OneRow = ds.GetOneRowInfo(DQ36TableNames.SubMapData, index);
			int BG1No = (int)OneRow["BG1"];
			int BG2No = (int)OneRow["BG2"];
			int BG3daytimeNo = (int)OneRow["BG3昼"];
			int BG3nightNo = (int)OneRow["BG3夜"];

			// BG3 is not passed here, so the image size depends only on BG1 and BG2.
			SetSubMapRect(ds.GetOneRowInfo(DQ36TableNames.BG12_Index, BG1No),
						  ds.GetOneRowInfo(DQ36TableNames.BG12_Index, BG2No), null);
			// The bitmap and its palette have to exist before either layer is copied in.
			CreateBitmap();

			DataRow[] drs;
			if (fDaytime)
			{
				drs = ds.GetPaletteRows((int)OneRow["パレットアクセスID昼"]);
				drx = ds.GetPaletteIndex((int)OneRow["パレットアクセスID昼"]);
			}
			else
			{
				drs = ds.GetPaletteRows((int)OneRow["パレットアクセスID夜"]);
				drx = ds.GetPaletteIndex((int)OneRow["パレットアクセスID夜"]);
			}
			Set8BPPPalette(drs);

			bp = ds.GetBP(DQ36TableNames.BG12_Index);
			int width;
			int height = 0;
			int count = 0;
			DataRow BG12Row = null;
			int mapparts = 0;
			int maxpartsnum = 0;
			List<int> aryint = null;

			#region BG2生成
			Rectangle rectbg2;
			try
			{
				BG12Row = ds.GetOneRowInfo(DQ36TableNames.BG12_Index, BG2No);
				width = (int)BG12Row["width"];
				height = (int)BG12Row["height"];
				count = width * height;
				aryint = ds.GetMapPatternArray(
					SFCDisasm.ConvertRAMtoROMAddress((int)BG12Row["データアドレス"]), count);
				List<Bitmap> ar = new List<Bitmap>();
				mapparts = (int)BG12Row["マップパーツ群ID"];
				maxpartsnum = (int)ds.GetOneRowInfo(DQ36TableNames.MapPartsGroup, mapparts)["マップパーツ数"];
				Dictionary<int, Bitmap> ht = new Dictionary<int, Bitmap>();
				SubMapPartsBMP smbmp = new SubMapPartsBMP(ds);
				int mappartsentry = ds.GetMapPartsStartEntry(mapparts);
				smbmp.SetMapPartsStartPos(mappartsentry);
				// Each distinct part number is rendered once and cached, so repeated tiles share
				// the same Bitmap instance.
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
				// If anything in this block throws, the layer is skipped silently and the info
				// text still reports the rectangle and the last part values that were read.
				SetBG2Data(ar);
			}
			catch { }
			rectbg2 = GetBG2Rect();
			BG2Str = "BG2:" + BG2No.ToString("X3");
			BG2Str += "(Left:" + rectbg2.Left.ToString() + " Top:" + rectbg2.Top.ToString()
					  + " Width:" + rectbg2.Width.ToString() + " Height:" + rectbg2.Height.ToString() + ")";
			BG2Str += " マップパーツ群ID:" + mapparts.ToString("X2")
					  + " マップパーツ数:" + maxpartsnum.ToString() + "\r\n";
			#endregion

			#region BG1生成
			Rectangle rectbg1;
			try
			{
				BG12Row = ds.GetOneRowInfo(DQ36TableNames.BG12_Index, BG1No);
				width = (int)BG12Row["width"];
				height = (int)BG12Row["height"];
				count = width * height;
				aryint = ds.GetMapPatternArray(
					SFCDisasm.ConvertRAMtoROMAddress((int)BG12Row["データアドレス"]), count);
				List<Bitmap> ar = new List<Bitmap>();
				mapparts = (int)BG12Row["マップパーツ群ID"];
				maxpartsnum = (int)ds.GetOneRowInfo(DQ36TableNames.MapPartsGroup, mapparts)["マップパーツ数"];
				Dictionary<int, Bitmap> ht = new Dictionary<int, Bitmap>();
				SubMapPartsBMP smbmp = new SubMapPartsBMP(ds);
				int mappartsentry = ds.GetMapPartsStartEntry(mapparts);
				smbmp.SetMapPartsStartPos(mappartsentry);
				for (int i = 0; i < count; ++i)
				{
					Bitmap bm1 = null;
					// In BG1, part 0 becomes a null entry and is left undrawn so that BG2 shows
					// through. BG2 has no such check, so every one of its cells is drawn.
					if (aryint[i] != 0)
					{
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
					}
					ar.Add(bm1);
				}
				// This must be set before BG1 is copied so that the overlay keeps BG2 visible
				// underneath it.
				transparent = true;
				SetBG1Data(ar);
			}
			catch { }
			rectbg1 = GetBG1Rect();
			BG1Str = "BG1:" + BG1No.ToString("X3");
			BG1Str += "(Left:" + rectbg1.Left.ToString() + " Top:" + rectbg1.Top.ToString()
						+ " Width:" + rectbg1.Width.ToString() + " Height:" + rectbg1.Height.ToString() + ")";
			BG1Str += " マップパーツ群ID:" + mapparts.ToString("X2")
					  + " マップパーツ数:" + maxpartsnum.ToString() + "\r\n";
			#endregion

			// The BG1 line is written before the BG2 line, even though BG2 is drawn first.
			infostr += "Width:" + bm.Width.ToString() + " Height:" + bm.Height.ToString() + "\r\n";
			infostr += BG1Str;
			infostr += BG2Str;
			infostr += "パレットアクセスID昼:" + ((int)OneRow["パレットアクセスID昼"]).ToString("X3") + "\r\n";
			infostr += "パレットアクセスID夜:" + ((int)OneRow["パレットアクセスID夜"]).ToString("X3") + "\r\n";
		}
	}
}
