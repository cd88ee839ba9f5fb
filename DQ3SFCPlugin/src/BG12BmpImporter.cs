/*
 * Converts an 8-bit indexed bitmap into SNES background data and writes it into the ROM data set.
 * ConvertBitmap cuts the image into 16x16 map parts of four 8x8 4bpp tiles, merges tiles equal up
 * to a flip, merges identical map parts, maps each tile slot to a ROM tile number (reusing tiles
 * listed in CheckTargetSNES4BPPinROM), and in Append mode merges with the map parts in
 * CheckTargetMPDinROM. DoImport then writes the tiles, graphic position rows, map part rows and
 * the BG12 cell map into ds. The caller sets ImportBmp and the public IDs and addresses first, and
 * must call ConvertBitmap before DoImport, which reads the lists it fills.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;

using PluginBase;

namespace DQ3SFCPlugin
{
    /// <summary>
    /// Reshapes a list of entries into a grid: a Num column holding the row number, then 16 string
    /// columns named 00 to 0F, so entry i lands in row i / 16, column i % 16.
    /// </summary>
    public class DQ36FontTable : DataTable
    {
        static readonly int MaxCol = 16;
        public DQ36FontTable()
        {
            this.Columns.Add("Num", typeof(int));
            this.Columns.Add("00", typeof(string));
            this.Columns.Add("01", typeof(string));
            this.Columns.Add("02", typeof(string));
            this.Columns.Add("03", typeof(string));
            this.Columns.Add("04", typeof(string));
            this.Columns.Add("05", typeof(string));
            this.Columns.Add("06", typeof(string));
            this.Columns.Add("07", typeof(string));
            this.Columns.Add("08", typeof(string));
            this.Columns.Add("09", typeof(string));
            this.Columns.Add("0A", typeof(string));
            this.Columns.Add("0B", typeof(string));
            this.Columns.Add("0C", typeof(string));
            this.Columns.Add("0D", typeof(string));
            this.Columns.Add("0E", typeof(string));
            this.Columns.Add("0F", typeof(string));
        }

        /// <summary>
        /// Copies column 1 of each row of dt into the grid, 16 per row. Example: 20 source rows
        /// give row 0 with 00 to 0F filled and row 1 with 00 to 03 filled, the rest of row 1 left
        /// unset. An empty dt adds no rows.
        /// </summary>
        public void ConvertFontTable(DataTable dt)
        {
            DataRow newrow = null;
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // A row is added to the table when the next row is started; the last row, full or
                // partly filled, is added after the loop.
                if (i % MaxCol == 0)
                {
                    if (newrow != null)
                    {
                        Rows.Add(newrow);
                    }
                    newrow = NewRow();
                    // Rows.Count does not yet include the row being built, so Num is its
                    // zero-based row number.
                    newrow[0] = this.Rows.Count;
                }
                int n = i % MaxCol + 1;
                newrow[n] = dt.Rows[i][1];
            }
            if (newrow != null)
            {
                Rows.Add(newrow);
            }
        }
    }
    /// <summary>
    /// Adds nothing to RomMapXMLReader; it only calls the base constructor.
    /// </summary>
    class DQ36RomMapXMLReader : RomMapXMLReader
    {
        public DQ36RomMapXMLReader() : base()
        {
        }
    }
    /// <summary>
    /// Adds nothing to RomMapXMLWriter; it only calls the base constructor.
    /// </summary>
    class DQ36RomMapXMLWriter : RomMapXMLWriter
    {
        public DQ36RomMapXMLWriter()
            : base()
        {
        }
    }
	class BG12BmpImporter
	{
		/// <summary>
		/// Holds the ROM bytes (ar) and the table rows that DoImport writes into.
		/// </summary>
		protected DQ3SFCROMDataSet ds;
		public Bitmap ImportBmp;
		public int BG12ID;
		public int BG12Addr;
		public int MapPartsID;
		public int MapPartsStartID;
		public int GraphicPositionID;
		public int GraphicStartID;
		public int PaletteAccessID = -1;
		public int PaletteID = -1;
		/// <summary>
		/// First ROM tile number given to tiles not found among the existing ones;
		/// ImportSNES4BPPData writes those tiles from this slot on.
		/// </summary>
		public int SNES4BPPIndex;
		/// <summary>
		/// When true, ConvertBitmap merges the result with the tiles and map parts already listed
		/// for the ROM.
		/// </summary>
		public bool Append;
		public List<Color> Colors = new List<Color>();
		/// <summary>
		/// One map part index per 16x16 cell, row by row.
		/// </summary>
		public List<int> bg12ar = new List<int>();
		/// <summary>
		/// Index 0 is a blank map part; part k of the image starts at index k + 1.
		/// </summary>
		public List<MapPartsData> MPDs = new List<MapPartsData>();
		/// <summary>
		/// For each tile slot that map parts refer to, the ROM tile number it uses.
		/// </summary>
		public List<int> GraphicPos = new List<int>();
		/// <summary>
		/// Index 0 is an all-zero tile; the four tiles of cell k start at 4k + 1.
		/// </summary>
		public List<SNES4BPP> ConvertedSNES4BPPs = new List<SNES4BPP>();
		/// <summary>
		/// ROM tile numbers to compare against and reuse; it has to be filled before ConvertBitmap
		/// for any reuse to happen.
		/// </summary>
		public List<int> CheckTargetSNES4BPPinROM = new List<int>();
		/// <summary>
		/// Map parts already in the ROM; in Append mode they keep their indexes and new parts
		/// follow them.
		/// </summary>
		public List<MapPartsData> CheckTargetMPDinROM = new List<MapPartsData>();
		public static readonly int MapPartsSize = 16;
		public Snes4bppsConverter[] snes4bppconvert;


		public BG12BmpImporter(DQ3SFCROMDataSet tmpds)
		{
			ds = tmpds;
		}

		/// <summary>
		/// Runs the steps in order, each relying on the index layout the previous one leaves. Tile
		/// merging comes before map part merging, since two parts only compare equal once their
		/// tiles share indexes and flip codes. Width and height are divided by 16 with the
		/// remainder dropped, so a 40x40 image yields 2x2 map parts. Always returns true.
		/// </summary>
		public bool ConvertBitmap()
		{
			int allMPCount = (ImportBmp.Width / MapPartsSize) * (ImportBmp.Height / MapPartsSize);
			MakeBG12Data(allMPCount);
			ConvertToSNES4BPP();
			MakeMapPartsData(allMPCount);
			RemoveDuplicatedBmp();
			RemoveDuplicatedMapParts();
			MakeGraphicPosData(GraphicPos, SNES4BPPIndex);
			AdjustAppendCase();

			return true;
		}

		//結果はインスタンス変数BG12に格納される


		private void MakeBG12Data(int count)
		{
			// Starts at 1 because map part 0 is the blank part MakeMapPartsData adds first, so
			// cell i points at part i + 1.
			int TileCount = 1;

			for (int i = 0; i < count; i++)
			{
				bg12ar.Add(TileCount++);
			}

		}

		/// <summary>
		/// Each cell gives four tiles in the order top-left, top-right, bottom-left, bottom-right,
		/// after the all-zero tile at index 0. Cells go row by row, so cell k's tiles land at 4k +
		/// 1 to 4k + 4, the layout SetMapPartsOneRecordInfo relies on.
		/// </summary>
		private void ConvertToSNES4BPP()
		{
			SNES4BPP zeromp = SNES4BPP.GetAllZero();
			ConvertedSNES4BPPs.Add(zeromp);

			int TateCount = ImportBmp.Height / MapPartsSize;
			int YokoCount = ImportBmp.Width / MapPartsSize;

			for (int y = 0; y < TateCount; y++)
			{
				for (int x = 0; x < YokoCount; x++)
				{
					SNES4BPP lt = new SNES4BPP();
					lt.ImportBitmapFrom8BPP(ImportBmp, new Point(x * 16 + 0 * 8, y * 16 + 0 * 8));
					ConvertedSNES4BPPs.Add(lt);
					SNES4BPP rt = new SNES4BPP();
					rt.ImportBitmapFrom8BPP(ImportBmp, new Point(x * 16 + 1 * 8, y * 16 + 0 * 8));
					ConvertedSNES4BPPs.Add(rt);
					SNES4BPP lb = new SNES4BPP();
					lb.ImportBitmapFrom8BPP(ImportBmp, new Point(x * 16 + 0 * 8, y * 16 + 1 * 8));
					ConvertedSNES4BPPs.Add(lb);
					SNES4BPP rb = new SNES4BPP();
					rb.ImportBitmapFrom8BPP(ImportBmp, new Point(x * 16 + 1 * 8, y * 16 + 1 * 8));
					ConvertedSNES4BPPs.Add(rb);
				}
			}


		}

		/// <summary>
		/// Adds the blank part at index 0, then one part per cell, so the list lines up with the
		/// 1-based values in bg12ar.
		/// </summary>
		private void MakeMapPartsData(int count)
		{
			MPDs.Add(new MapPartsData());
			for (int i = 0; i < count; i++)
			{
				MapPartsData mpd = new MapPartsData();
				SetMapPartsOneRecordInfo(i, ref mpd);
				MPDs.Add(mpd);
			}
		}

		/// <summary>
		/// Fills one map part: its tile indexes follow the ConvertToSNES4BPP layout, and each
		/// quadrant's palette is its top-left pixel byte divided by 16. Example: a 64-pixel-wide
		/// image has 4 parts per row, so index 5 is x 1, y 1, its tiles are 21 to 24, and a
		/// top-left value 0x23 gives palette 2.
		/// </summary>
		private void SetMapPartsOneRecordInfo(int index, ref MapPartsData mpd)
		{
			// The position steps by the real image width in map parts, as ConvertToSNES4BPP does.
			int xPointCount = index % (ImportBmp.Width / MapPartsSize);
			int yPointCount = index / (ImportBmp.Width / MapPartsSize);

			Rectangle rect = new Rectangle(0, 0, ImportBmp.Width, ImportBmp.Height);
			// The whole bitmap is locked and copied on each call, once per map part.
			BitmapData bd = ImportBmp.LockBits(rect, ImageLockMode.ReadOnly, ImportBmp.PixelFormat);
			IntPtr p = bd.Scan0;
			int bytesize = bd.Stride * ImportBmp.Height;
			byte[] getScanLines = new byte[bytesize];
			System.Runtime.InteropServices.Marshal.Copy(p, getScanLines, 0, bytesize);

			// Byte offset of the cell's top-left pixel at one byte per pixel; the samples below
			// add 8 bytes for the right half and 8 strides for the bottom half.
			int pos = bd.Stride * yPointCount * 16 + xPointCount * 16;

			mpd.GIndex[0] = index * 4 + 1;
			mpd.GIndex[1] = index * 4 + 2;
			mpd.GIndex[2] = index * 4 + 3;
			mpd.GIndex[3] = index * 4 + 4;
			mpd.GPal[0] = getScanLines[pos] / 0x10;
			mpd.GPal[1] = getScanLines[pos + 8] / 0x10;
			mpd.GPal[2] = getScanLines[pos + bd.Stride * 8] / 0x10;
			mpd.GPal[3] = getScanLines[pos + bd.Stride * 8 + 8] / 0x10;

			ImportBmp.UnlockBits(bd);
			return;
		}

		/// <summary>
		/// Merges each tile equal to an earlier one as is or flipped, with flip code 0 none, 1
		/// horizontal, 2 vertical, 3 both. Walking from the end and comparing only with earlier
		/// tiles means a removal never shifts indexes still to be checked, and any all-zero tile
		/// merges into tile 0.
		/// </summary>
		private void RemoveDuplicatedBmp()
		{
			int count = ConvertedSNES4BPPs.Count;
			for (int remobj_index = ConvertedSNES4BPPs.Count - 1; remobj_index >= 0; remobj_index--)
			{
				SNES4BPP remobj = ConvertedSNES4BPPs[remobj_index];
				for (int orgobj_index = 0; orgobj_index < remobj_index; orgobj_index++)
				{
					int rev = -1;
					if (remobj.IsSame(ConvertedSNES4BPPs[orgobj_index]))
					{
						rev = 0;
					}
					else if (remobj.IsHorizontalInverted(ConvertedSNES4BPPs[orgobj_index]))
					{
						rev = 1;
					}
					else if (remobj.IsVerticalInverted(ConvertedSNES4BPPs[orgobj_index]))
					{
						rev = 2;
					}
					else if (remobj.IsHoriVerInverted(ConvertedSNES4BPPs[orgobj_index]))
					{
						rev = 3;
					}
					if (rev >= 0)
					{
						ConvertedSNES4BPPs.RemoveAt(remobj_index);
						//配列からだけ消す




						for (int i = 0; i < MPDs.Count; i++)
						{
							// Quadrants that used the removed tile now point at the kept one with
							// the found flip code, replacing their old code; then every index
							// above the removed one drops by one to match the shorter list. The
							// kept index is lower, so the decrease leaves it alone.
							MPDs[i].ReplaceGIndex(remobj_index, orgobj_index, rev);
							MPDs[i].DecreaseGIndex(remobj_index);
						}
						break;
					}
				}
			}
		}

		private void RemoveZeroBmp()
		{
			for (int remobj_index = 0; remobj_index < ConvertedSNES4BPPs.Count; remobj_index++)
			{
				if (ConvertedSNES4BPPs[remobj_index].IsAllZero())
				{
					ConvertedSNES4BPPs.RemoveAt(remobj_index);
					return;
				}
			}
		}

		/// <summary>
		/// Merges map parts equal to an earlier one (same tile, palette and flip in all four
		/// quadrants), walking from the end as RemoveDuplicatedBmp does, and redirects bg12ar
		/// through AdjustBG12Data.
		/// </summary>
		private void RemoveDuplicatedMapParts()
		{
			for (int remobj_index = MPDs.Count - 1; remobj_index >= 0; remobj_index--)
			{
				MapPartsData remobj = MPDs[remobj_index];
				for (int orgobj_index = 0; orgobj_index < remobj_index; orgobj_index++)
				{
					if (remobj.IsSame(MPDs[orgobj_index]))
					{
						//ここでリブインデックスのチェックが必要であるが、この場合は２つともまったく同じことからチェックの前にもう終わらせる
						MPDs.RemoveAt(remobj_index);
						AdjustBG12Data(remobj_index, orgobj_index);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Redirects cells from the removed part to the kept one and shifts later parts down by
		/// one. Example: removing part 5 in favour of part 2 turns 5 into 2 and 7 into 6, while 3
		/// stays 3.
		/// </summary>
		private void AdjustBG12Data(int oldID, int newID)
		{
			for (int i = 0; i < bg12ar.Count; i++)
			{
				if (bg12ar[i] == oldID)
				{
					bg12ar[i] = newID;
				}
				else if (bg12ar[i] > oldID)
				{
					bg12ar[i]--;
				}
			}
		}

		/// <summary>
		/// Builds one GraphicPos entry per tile slot: 0 for an all-zero tile, the ROM tile number
		/// when the tile matches one in CheckTargetSNES4BPPinROM, or the next free number from
		/// StartPos for a new tile. Zero and matched tiles leave ConvertedSNES4BPPs, so only new
		/// tiles remain, in their old order. The GraphicPos parameter hides the field of the same
		/// name; ConvertBitmap passes the field.
		/// </summary>
		private void MakeGraphicPosData(List<int> GraphicPos, int StartPos)
		{
			int count = ConvertedSNES4BPPs.Count;

			int GraphicNewPos = StartPos;

			BinaryPosition bnpos = ds.GetBP(DQ36TableNames.GraphicContents);


			// Walking backwards while inserting at the front keeps GraphicPos in slot order.
			// Example: slots [zero, A, B] with B matching ROM tile 57 flipped and StartPos 300
			// give [0, -1, 57], then [0, 300, 57], leaving only A to write.
			for (int remobj_index = ConvertedSNES4BPPs.Count - 1; remobj_index >= 0; remobj_index--)
			{
				bool isNew = true;
				if (ConvertedSNES4BPPs[remobj_index].IsAllZero())
				{
					GraphicPos.Insert(0, 0);
					ConvertedSNES4BPPs.RemoveAt(remobj_index);
				}
				else
				{
					int orgobj_index = 0;
					for (;orgobj_index < CheckTargetSNES4BPPinROM.Count;orgobj_index++)
					{
						SNES4BPP remobj = ConvertedSNES4BPPs[remobj_index];
						// Each ROM candidate is decoded from ds.ar at its tile number times
						// SNES4BPP.DataSize past the graphic start address.
						SNES4BPP readsnes = new SNES4BPP(ds.ar, DQ36BMP.GraphicStartAddress + CheckTargetSNES4BPPinROM[orgobj_index] * SNES4BPP.DataSize, null);
						if (remobj.IsSame(readsnes))
						{
							isNew = false;
							break;
						}
						else if (remobj.IsHorizontalInverted(readsnes))
						{
							// A flipped match is kept by folding the flip into the map parts that
							// use this slot.
							UpdateMapPartsInfo(remobj_index, 1);
							isNew = false;
							break;
						}
						else if (remobj.IsVerticalInverted(readsnes))
						{
							UpdateMapPartsInfo(remobj_index, 2);
							isNew = false;
							break;
						}
						else if (remobj.IsHoriVerInverted(readsnes))
						{
							UpdateMapPartsInfo(remobj_index, 3);
							isNew = false;
							break;
						}

					}
					if (isNew)
					{
						//FirstFreeIDからの置き換え
						GraphicPos.Insert(0, -1);
					}
					else
					{
						GraphicPos.Insert(0, CheckTargetSNES4BPPinROM[orgobj_index]);
						ConvertedSNES4BPPs.RemoveAt(remobj_index);
					}
				}
			}

			// New tiles get consecutive numbers in slot order, the same order ImportSNES4BPPData
			// writes them from SNES4BPPIndex.
			for (int i = 0; i < GraphicPos.Count; i++)
			{
				if (GraphicPos[i] == -1)
				{
					GraphicPos[i] = GraphicNewPos++;
				}
			}

		}

		/// <summary>
		/// XORs the flip code into each quadrant using tile slot id, so an existing horizontal flip
		/// (1) with a horizontal match (1) gives 0, and 1 with 2 gives 3.
		/// </summary>
		private void UpdateMapPartsInfo(int id, int rotate)
		{
			for (int i = 0; i < MPDs.Count; i++)
			{
				MPDs[i].AdjustRev(id, rotate);
			}
		}

		private void AdjustAppendCase()
		{
			if (Append)
			{
				AdjustGraphicPosition();
				AdjustMapPartsData();
			}
			else
			{
				AdjustNewMapParts();
			}

			return;
		}

		private void AdjustNewMapParts()
		{
		}

		private bool CheckLeftTopMapPartsIsZero()
		{
			if (MPDs[0].IsAllZero(ConvertedSNES4BPPs))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Renumbers tile slots so the existing ROM list comes first and new positions follow. A
		/// slot whose ROM number is in CheckTargetSNES4BPPinROM takes that list's index; the others
		/// take the list size plus their order among the rest. ReplaceGIndexAndPri marks each
		/// changed quadrant, so one already moved from slot 0 to 5 is not moved again when slot 5
		/// is handled. Priority becomes 0 on every remapped quadrant.
		/// </summary>
		private void AdjustGraphicPosition()
		{
			List<int> posCands = new List<int>();
			List<int> posCandsData = new List<int>();

			for (int i = 0; i < GraphicPos.Count; i++)
			{
				int idx = CheckTargetSNES4BPPinROM.IndexOf(GraphicPos[i]);
				if (idx == -1)
				{
					posCands.Add(i);
					posCandsData.Add(GraphicPos[i]);
				}
				else
				{
					for (int j = 0; j < MPDs.Count; j++)
					{
						MPDs[j].ReplaceGIndexAndPri(i, idx, 0);
					}
				}
			}

			int TargetArraySize = CheckTargetSNES4BPPinROM.Count;

			for (int i = 0; i < posCands.Count; i++)
			{
				for (int j = 0; j < MPDs.Count; j++)
				{
					MPDs[j].ReplaceGIndexAndPri(posCands[i], TargetArraySize + i, 0);
				}
			}

			// GraphicPos now holds the existing ROM numbers followed by the numbers of the other
			// slots, matching the new indexes.
			GraphicPos.Clear();
			GraphicPos.AddRange(CheckTargetSNES4BPPinROM);
			GraphicPos.AddRange(posCandsData);

			return;
		}

		private void ReplaceExistingGraphicPos(ref List<int> gindexes,ref List<int> graphicpos)
		{
			List<int> NotReplace = new List<int>();
			NotReplace.Add(138);
			NotReplace.Add(146);
			NotReplace.Add(147);
			NotReplace.Add(149);
			NotReplace.Add(157);
			NotReplace.Add(222);
			NotReplace.Add(236);
			NotReplace.Add(250);
			NotReplace.Add(260);
			NotReplace.Add(271);
			NotReplace.Add(581);
			NotReplace.Add(604);
			NotReplace.Add(616);
			NotReplace.Add(632);
			NotReplace.Add(735);
			NotReplace.Add(750);

			for (int i = 0; i < CheckTargetMPDinROM.Count; i++)
			{
				for (int j = 0; j < NotReplace.Count; j++)
				{
					CheckTargetMPDinROM[i].ReplaceGIndexAndPri(NotReplace[j], 107, 0);
				}
			}

			for (int i = (NotReplace.Count - 1) > (gindexes.Count - 1) ? gindexes.Count - 1 : NotReplace.Count - 1; i >= 0; i--)
			{
				CheckTargetSNES4BPPinROM[NotReplace[i]] = graphicpos[i];
				for (int j = 0; j < MPDs.Count; j++)
				{
					MPDs[j].ReplaceGIndexAndPri(gindexes[i], NotReplace[i], 0);
				}
				gindexes.RemoveAt(i);
				graphicpos.RemoveAt(i);
			}

			return;
		}



		private void RemoveDuplicatedSNES4BPP(ref List<int> list)
		{
			int count = list.Count;

			for (int remobj_index = list.Count - 1; remobj_index >= 0; remobj_index--)
			{
				SNES4BPP remobj = new SNES4BPP(ds.ar, DQ36BMP.GraphicStartAddress + list[remobj_index] * SNES4BPP.DataSize, null);
				for (int orgobj_index = 0; orgobj_index < remobj_index; orgobj_index++)
				{
					SNES4BPP orgobj = new SNES4BPP(ds.ar, DQ36BMP.GraphicStartAddress + list[orgobj_index] * SNES4BPP.DataSize, null);
					if (remobj.IsSame(orgobj))
					{
						list.RemoveAt(remobj_index);
						break;
					}
					else if (remobj.IsHorizontalInverted(orgobj))
					{
						list.RemoveAt(remobj_index);
						break;
					}
					else if (remobj.IsVerticalInverted(orgobj))
					{
						list.RemoveAt(remobj_index);
						break;
					}
					else if (remobj.IsHoriVerInverted(orgobj))
					{
						list.RemoveAt(remobj_index);
						break;

					}
				}
			}

			if (count - list.Count > 0)
			{
				MessageBox.Show((count - list.Count).ToString() + "個削除できました");
			}

			return;
		}

		/// <summary>
		/// Merges with the map parts already in the ROM. Parts already present reuse their ROM
		/// index, the first of several that match, and new parts are added after them.
		/// </summary>
		private void AdjustMapPartsData()
		{
			List<int> newIDx = new List<int>();
			Dictionary<int, int> newOrgConvert = new Dictionary<int, int>();
			List<MapPartsData> todoMPD = new List<MapPartsData>();

			// Each local part maps to the first equal ROM part. Example: ROM parts [P0, P1, P2]
			// and local [blank, X, Y], with blank equal to P0 and Y equal to P2, give 0 to 0 and 2
			// to 2 here, then 1 to 3 below.
			for (int i = 0; i < MPDs.Count; i++)
			{
				bool isnew = true;
				for (int j = 0; j < CheckTargetMPDinROM.Count; j++)
				{
					if (CheckTargetMPDinROM[j].IsSame(MPDs[i]))
					{
						newOrgConvert.Add(i, j);
						isnew = false;
						break;
					}
				}
				if (isnew)
				{
					newIDx.Add(i);
					todoMPD.Add(MPDs[i]);
				}
			}

			int TargetArraySize = CheckTargetMPDinROM.Count;
			for (int i = 0; i < newIDx.Count; i++)
			{
				newOrgConvert.Add(newIDx[i], TargetArraySize + i);
			}

			List<int> newBG12Data = new List<int>();
			for (int i = 0; i < bg12ar.Count; i++)
			{
				// Each cell's part index is translated through the map; every local index has an
				// entry, since each i is added exactly once above.
				newBG12Data.Add(newOrgConvert[bg12ar[i]]);
			}

			MPDs.Clear();
			MPDs.AddRange(CheckTargetMPDinROM);
			MPDs.AddRange(todoMPD);
			bg12ar.Clear();
			bg12ar.AddRange(newBG12Data);
		}


		/// <summary>
		/// Writes the converted data into ds and has to follow ConvertBitmap. Any exception in a
		/// step returns false, and writes made by earlier steps stay in ds.
		/// </summary>
		public bool DoImport()
		{
			try
			{



				ImportSNES4BPPData();
				ImportGraphicPositionIndexForBG12();
				ImportGraphicPosDataForBG12();
				ImportMapPartsIndexForBG12();
				ImportMapPartsDataForBG12();
				ImportBG12IndexForBG12();
				ImportBG12Data();
			}
			catch
			{
				return false;
			}
			return true;

		}

		/// <summary>
		/// Overwrites one tile's bytes per slot from SNES4BPPIndex on, removing and inserting at
		/// the same place; an all-zero tile is not written and its slot keeps its old bytes.
		/// </summary>
		private void ImportSNES4BPPData()
		{
			int startLoc = DQ36BMP.GraphicStartAddress + SNES4BPPIndex * SNES4BPP.DataSize;

			for (int i = 0; i < ConvertedSNES4BPPs.Count; i++)
			{
				if (!ConvertedSNES4BPPs[i].IsAllZero())
				{
					ds.ar.RemoveRange(startLoc + i * SNES4BPP.DataSize, SNES4BPP.DataSize);
					ds.ar.InsertRange(startLoc + i * SNES4BPP.DataSize, ConvertedSNES4BPPs[i].EncodeSNES4BPPS());
				}
			}
			return;
		}

		/// <summary>
		/// Sets the graphic index row: column 1 the first graphic position row, column 2 the entry
		/// count, column 3 zero. Like the other table writers, it does nothing when GetBP returns
		/// null for its table.
		/// </summary>
		private void ImportGraphicPositionIndexForBG12()
		{
			if (ds.GetBP(DQ36TableNames.GraphicIndex) != null)
			{
				DataRow row = ds.GetOneRowInfo(DQ36TableNames.GraphicIndex, GraphicPositionID);
				row[1] = GraphicStartID;
				row[2] = GraphicPos.Count;
				row[3] = 0;
				ds.UpdateData(row, GraphicPositionID);
			}

		}

		/// <summary>
		/// Writes GraphicPos into consecutive graphic position rows starting at GraphicStartID.
		/// </summary>
		private void ImportGraphicPosDataForBG12()
		{
			if (ds.GetBP(DQ36TableNames.GraphicPosition) != null)
			{
				for (int i = 0; i < GraphicPos.Count; i++)
				{
					DataRow row = ds.GetOneRowInfo(DQ36TableNames.GraphicPosition, GraphicStartID + i);
					row[1] = GraphicPos[i];
					ds.UpdateData(row, GraphicStartID + i);
				}
			}
		}

		/// <summary>
		/// Points the map part index row at the graphic position row, the first map part row and
		/// the part count.
		/// </summary>
		private void ImportMapPartsIndexForBG12()
		{
			if (ds.GetBP(DQ36TableNames.MapParts1Index) != null)
			{
				DataRow row = ds.GetOneRowInfo(DQ36TableNames.MapParts1Index, MapPartsID);
				row[1] = GraphicPositionID;
				row[2] = MapPartsStartID;
				row[3] = MPDs.Count;
				row[4] = 0;
				ds.UpdateData(row, MapPartsID);
			}
		}

		/// <summary>
		/// Each map part row holds four quadrant groups of tile index, palette, priority and flip;
		/// quadrant j uses columns 4j + 1 to 4j + 4, so bottom-left (j = 2) fills 9 to 12.
		/// </summary>
		private void ImportMapPartsDataForBG12()
		{
			if (ds.GetBP(DQ36TableNames.MapParts1) != null)
			{
				for (int i = 0; i < MPDs.Count; i++)
				{
					DataRow row = ds.GetOneRowInfo(DQ36TableNames.MapParts1, MapPartsStartID + i);
					for (int j = 0; j < 4; j++)
					{
						row[j * 4 + 1] = MPDs[i].GIndex[j];
						row[j * 4 + 2] = MPDs[i].GPal[j];
						row[j * 4 + 3] = MPDs[i].GPri[j];
						row[j * 4 + 4] = MPDs[i].GRev[j];
					}
					ds.UpdateData(row, MapPartsStartID + i);
				}
			}
		}

		/// <summary>
		/// Records the map size in map parts (columns 3 and 4), the map part index row and the BG12
		/// data address; columns 1 and 2 are set to 0.
		/// </summary>
		private void ImportBG12IndexForBG12()
		{
			if (ds.GetBP(DQ36TableNames.BG12_Index) != null)
			{
				DataRow row = ds.GetOneRowInfo(DQ36TableNames.BG12_Index, BG12ID);
				row[1] = 0;
				row[2] = 0;
				row[3] = ImportBmp.Width / MapPartsSize;
				row[4] = ImportBmp.Height / MapPartsSize;
				row[5] = MapPartsID;
				row[6] = BG12Addr;
				ds.UpdateData(row, BG12ID);
			}
		}

		/// <summary>
		/// Replaces as many bytes as the new map data holds at the ROM address converted from
		/// BG12Addr, so the ROM length is unchanged.
		/// </summary>
		private void ImportBG12Data()
		{
			ByteArrayList bg12data = MakeBG12Data();
			ds.ar.RemoveRange(SFCDisasm.ConvertRAMtoROMAddress(BG12Addr), bg12data.Count);
			ds.ar.InsertRange(SFCDisasm.ConvertRAMtoROMAddress(BG12Addr), bg12data);
			return;
		}

		/// <summary>
		/// Encodes bg12ar uncompressed with MapCompressor, one entry per cell.
		/// </summary>
		private ByteArrayList MakeBG12Data()
		{
			MapCompressor mc = new MapCompressor();
			mc.Count = bg12ar.Count;
			return mc.MakeMapDataNoCompress(bg12ar);
		}

	}

	/// <summary>
	/// One 16x16 map part: four quadrants, top-left, top-right, bottom-left, bottom-right, each
	/// with a tile index, palette, priority and flip code.
	/// </summary>
	public class MapPartsData
    {
		public List<int> GIndex = new List<int>() { 0, 0, 0, 0 };
		public List<int> GPal = new List<int>() { 0, 0, 0, 0 };
		public List<int> GPri = new List<int>() { 0, 0, 0, 0 };
		public List<int> GRev = new List<int>() { 0, 0, 0, 0 };
		/// <summary>
		/// Once a quadrant's flag is true, ReplaceGIndexAndPri leaves that quadrant alone.
		/// </summary>
		public List<bool> Converted = new List<bool>() { false, false, false, false };

		/// <summary>
		/// Repoints every quadrant using orgIndex and overwrites its flip code with Rev.
		/// </summary>
		public void ReplaceGIndex(int orgIndex, int newIndex, int Rev)
        {
			for (int i = 0; i < GIndex.Count; i++)
			{
				if (GIndex[i] == orgIndex)
				{
					GIndex[i] = newIndex;
					GRev[i] = Rev;
				}
			}

		}

		/// <summary>
		/// Like ReplaceGIndex, but sets priority instead of flip, skips quadrants already converted
		/// and marks the ones it changes.
		/// </summary>
		public void ReplaceGIndexAndPri(int orgIndex, int newIndex, int Pri)
		{
			for (int i = 0; i < GIndex.Count; i++)
			{
				if (!Converted[i])
				{
					if (GIndex[i] == orgIndex)
					{
						GIndex[i] = newIndex;
						GPri[i] = Pri;
						Converted[i] = true;
					}
				}
			}

		}

		public void IncreaseGIndex(int val)
        {
			for (int i = 0; i < GIndex.Count; i++)
			{
				if (GIndex[i] > val)
				{
					GIndex[i]++;
				}
			}

		}

		/// <summary>
		/// Shifts indexes above val down by one after tile val is removed; val itself stays.
		/// </summary>
		public void DecreaseGIndex(int val)
        {
			for (int i = 0; i < GIndex.Count; i++)
			{
				if (GIndex[i] > val)
				{
					GIndex[i]--;
				}
			}

		}

		public void AdjustRev(int val, int Rev)
        {
			for (int i = 0; i < GIndex.Count; i++)
			{
				if (GIndex[i] == val)
				{
					GRev[i] = GRev[i] ^ Rev;
				}
			}

		}

		public bool IsAllZero(List<SNES4BPP> bmplist)
        {
			for (int i = 0; i < GIndex.Count; i++)
			{
				if (!bmplist[GIndex[i]].IsAllZero())
				{
					return false;
				}
			}
			return true;
        }

		/// <summary>
		/// Equal when tile index, palette and flip match in all four quadrants; priority and
		/// Converted are not compared. A null argument gives false.
		/// </summary>
		public bool IsSame(MapPartsData mpd)
        {
			if (mpd == null)
			{
				return false;
			}

			for (int i = 0; i < GIndex.Count; i++)
			{
				if (GIndex[i] != mpd.GIndex[i])
				{
					return false;
				}
				if (GPal[i] != mpd.GPal[i])
				{
					return false;
				}
				if (GRev[i] != mpd.GRev[i])
				{
					return false;
				}
			}
			return true;
        }
	}
}
