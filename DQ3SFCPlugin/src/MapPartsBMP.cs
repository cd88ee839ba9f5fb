/*
 * Decodes SNES tile graphics from a ROM data set into 8-bit indexed bitmaps and builds them up in
 * stages: four 8x8 tiles make a 16x16 map part, map parts make 64x64 field patterns or background
 * grids, and patterns make field maps. The map part classes turn each quadrant's tile offset into
 * a tile number through a graphic index table and a tile position table. They then decode the tile
 * bytes into palette indices shifted by a per-tile palette base. The larger composers cache
 * decoded parts by index within one call, so a repeated part is decoded once and the same Bitmap
 * object appears several times in the list. Composers set Width and Height to cell counts first
 * and overwrite them with pixel sizes when assembling.
 */
using System;
using System.Collections.Generic;
using PluginBase;
using System.Drawing;
using System.Data;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace DQ3SFCPlugin
{
    /// <summary>
    /// Base for the 4bpp map part decoders. bp2 is the tile position table and bp3 the graphic
    /// index table. The bp3 entry at MapPartsStartPos is added to each quadrant's tile offset
    /// before bp2 is read.
    /// </summary>
    abstract class MapPartsBMP : DQ36BMP
    {
        /// <summary>
        /// Each tile's palette number is multiplied by this to get its first color index, so
        /// palette 2 starts at entry 32 of the 256-color bitmap palette.
        /// </summary>
        public static readonly int PaletteSlot = 16;

        protected BinaryPosition bp2;
        protected BinaryPosition bp3;

        /// <summary>
        /// -1 marks "not set", as MapPartsStartPosHasValue tests. SetInfoForIntermediateBitmap
        /// reads bp3 at this position as it stands, so callers set it first through
        /// SetMapPartsStartPos, SetInfoForFinalBitmap or direct assignment.
        /// </summary>
        public int MapPartsStartPos = -1;
        public MapPartsBMP(DQ3SFCROMDataSet tmpds)
        {
            ds = tmpds;
            bp2 = ds.GetBP(DQ36TableNames.GraphicPosition);
            bp3 = ds.GetBP(DQ36TableNames.GraphicIndex);
            pf = PixelFormat.Format8bppIndexed;
        }
        public virtual void SetMapPartsStartPos(int index)
        {
            // The argument goes through ds.GetMapPartsStartPos, so callers pass an entry value
            // that the data set translates, not the bp3 position itself.
            MapPartsStartPos = ds.GetMapPartsStartPos(index);
        }
        public bool MapPartsStartPosHasValue()
        {
            if (MapPartsStartPos == -1)
                return false;
            return true;
        }
        /// <summary>
        /// Builds one map part with its palette and a text summary. The out values default to an
        /// empty string and an eight-element array, and keep those defaults when index is outside
        /// the MapParts1 table.
        /// </summary>
        public virtual void SetInfoForFinalBitmap(int index, int paltype,out string infostr, out int[] drx)
        {
            infostr = "";
            drx = new int[8];
            BinaryPosition bp = ds.GetBP(DQ36TableNames.MapParts1);
            if (index >= 0 && index < bp.ElementCount)
            {
                MapPartsStartPos = ds.GetMapPartsStartPos(index);
                DataRow mptmp = ds.GetOneRowInfo(DQ36TableNames.MapParts1, index);
                // Working on a detached copy keeps the table's stored offsets and palette numbers
                // intact while the copy's columns are rewritten to absolute tile numbers and color
                // bases.
                DataRow mptmp2 = mptmp.Table.NewRow();
                for (int i = 0; i < mptmp.Table.Columns.Count; i++)
                {
                    mptmp2[i] = mptmp[i];
                }
                int index1 = ds.ar.Get2Byte(bp3.StartPos + MapPartsStartPos * bp3.ElementSize);
                int gr1 = 0;
                // Each quadrant uses four columns: 1+4i is the tile offset, 2+4i the palette
                // number and 4+4i the flip flags; quadrants run TL, TR, BL, BR. For example,
                // index1 0x120 with offset 3 gives grp 0x123, whose bp2 entry is the tile number.
                for (int i = 0; i < 4; i++)
                {
                    int grp = index1 + (Int32)mptmp[i * 4 + 1];
                    gr1 = ds.ar.Get2Byte(bp2.StartPos + grp * bp2.ElementSize);
                    // A zero entry is replaced by the entry just before it.
                    // SetInfoForIntermediateBitmap has no such step and keeps zero entries as they
                    // are.
                    if (gr1 == 0)
                        gr1 = ds.ar.Get2Byte(bp2.StartPos + (grp - 1) * bp2.ElementSize);
                    mptmp2[i * 4 + 1] = gr1;
                    mptmp2[i * 4 + 2] = (Int32)mptmp2[i * 4 + 2] * PaletteSlot;
                }
                // Palette access IDs step by 16 per paltype starting at 19: paltype 2 gives 51,
                // printed below as 033.
                DataRow[] dr2 = ds.GetPaletteRows(19 + paltype * 16);
                drx = ds.GetPaletteIndex(19 + paltype * 16);
                // AssembleBMP creates a new bm, so the palette can only be applied after it.
                AssembleBMP(ds.ar, mptmp2);
                Set8BPPPalette(dr2);

                // Tile numbers are printed as four hex digits in quadrant order, taken from the
                // rewritten copy.
                infostr += "Width:" + bm.Width.ToString() + " Height:" + bm.Height.ToString() + "\r\n";
                infostr += "TL:" + ((Int32)mptmp2[1]).ToString("X4") + " TR:" + ((Int32)mptmp2[5]).ToString("X4");
                infostr += " BL:" + ((Int32)mptmp2[9]).ToString("X4") + " BR:" + ((Int32)mptmp2[13]).ToString("X4") + "\r\n";
                infostr += "パレットアクセスID:" + ((19 + paltype * 16).ToString("X3") + "\r\n");
            }
        }
        /// <summary>
        /// Decodes one part with no palette or summary, for use inside larger composites; the
        /// caller applies the palette to the final image.
        /// </summary>
        public virtual void SetInfoForIntermediateBitmap(int index)
        {
            BinaryPosition bp = ds.GetBP(DQ36TableNames.MapParts1);
            if (index >= 0 && index < bp.ElementCount)
            {
                DataRow mptmp = ds.GetOneRowInfo(DQ36TableNames.MapParts1, index);
                DataRow mptmp2 = mptmp.Table.NewRow();
                for (int i = 0; i < mptmp.Table.Columns.Count; i++)
                {
                    mptmp2[i] = mptmp[i];
                }
                int index1 = ds.ar.Get2Byte(bp3.StartPos + MapPartsStartPos * bp3.ElementSize);
                for (int i = 0; i < 4; i++)
                {
                    int grp = index1 + (Int32)mptmp2[i * 4 + 1];
                    int gr = ds.ar.Get2Byte(bp2.StartPos + grp * bp2.ElementSize);
                    mptmp2[i * 4 + 1] = gr;
                    mptmp2[i * 4 + 2] = (Int32)mptmp2[i * 4 + 2] * PaletteSlot;
                }
                AssembleBMP(ds.ar, mptmp2);
            }
        }
        /// <summary>
        /// Places Images tiles in a two-column grid: i%2 picks the column and i/2 the row, so four
        /// images land at tile cells (0,0), (1,0), (0,1) and (1,1), scaled by the tile base width
        /// and height. Each source address is GraphicStartAddress plus the tile number times the
        /// tile byte size; column 3+4i is not read here.
        /// </summary>
        protected virtual void AssembleBMP(ByteArrayList ar, DataRow dr)
        {
            bm = new Bitmap(Width, Height, PixelFormat.Format8bppIndexed);
            for (int i = 0; i < Images; i++)
            {
                Size gs = new Size();
                gs.Width = i % 2;
                gs.Height = i / 2;
                SetBits(ar, GraphicStartAddress + SNES4BPP.DataSize * ((Int32)dr[1 + i * 4]), gs.Width * SNES4BPP.basewidth,
                    gs.Height * SNES4BPP.baseheight, (Int32)dr[2 + i * 4], (Int32)dr[4 + i * 4], false);
            }
        }
    }
    /// <summary>
    /// A 16x16 part made of four 8x8 tiles in 4-bit planar format.
    /// </summary>
    class MapParts1BMP : MapPartsBMP
    {
        public MapParts1BMP(DQ3SFCROMDataSet tmpds) : base(tmpds)
        {
            Width = 16;
            Height = 16;
            Images = 4;
            pf = PixelFormat.Format8bppIndexed;
        }
        /// <summary>
        /// Decodes one 8x8 tile into bm at (bmleft, bmtop). The bitmap is locked, copied into a
        /// managed buffer, edited there, then copied back and unlocked. Row n takes bit planes 0
        /// and 1 from bytes 2n and 2n+1, and planes 2 and 3 from bytes 2n+16 and 2n+17, so one tile
        /// spans 32 bytes.
        /// </summary>
        protected override void SetBits(ByteArrayList ar, int startpos, int bmleft, int bmtop, int clstart, int rotate, bool transparent)
        {
            Rectangle rc = new Rectangle(0, 0, bm.Width, bm.Height);
            BitmapData data = bm.LockBits(rc, ImageLockMode.ReadWrite, pf);
            IntPtr ptr = data.Scan0;
            int size = data.Stride * bm.Height;
            byte[] gb = new byte[size];
            Marshal.Copy(ptr, gb, 0, size);
            int pos, linePos;
            //dr(0)のcolorofsetは割り算にして渡す
            pos = bmtop * data.Stride + bmleft;
            //一行ごと
            for (int i = 0; i < 8; i++)
            {
                //行のスタートアドレス
                int line1, line2, line3, line4;
                //bmp番号(0-3)3ビット目 + 画素番号(0-7) Xffb6だったらline1が13,line2が13
                line1 = ar.Get1Byte(startpos + i * 2);
                //bmp番号(0-3)2ビット目 + 画素番号(0-7)
                line2 = ar.Get1Byte(startpos + i * 2 + 1);
                //bmp番号(0-3)1ビット目 + 画素番号(0-7)
                line3 = ar.Get1Byte(startpos + i * 2 + 16);
                //bmp番号(0-3)0ビット目 + 画素番号(0-7)
                line4 = ar.Get1Byte(startpos + i * 2 + 17);
                //行の格納先アドレス
                linePos = pos;
                // With bit 1 of rotate set, row i is written at tile row 7-i: pos already points
                // at row i, and adding 7-2i rows moves it there. For example, i=0 lands on row 7
                // and i=7 on row 0.
                if ((rotate & 2) == 2)
                    linePos += ( 7 - 2 * i) * data.Stride;
                //一行の値
                byte[] tmpline = new byte[8];
                for (int j = 0; j < 8; j++)
                {
                    // The pixel value joins plane bits 0-3 from line1 to line4 and adds clstart.
                    // With the line1 and line3 bits set and clstart 32, it is 1+4+32=37. Bit 0 of
                    // rotate mirrors the row by storing pixel j at 7-j.
                    byte wk = (byte)((line1 >> 7 - j & 1) + ((line2 >> 7 - j & 1) << 1) + ((line3 >> 7 - j & 1) << 2) + ((line4 >> 7 - j & 1) << 3) + clstart);
                    switch (rotate & 1)
                    {
                        case 0:
                            tmpline[j] = wk;
                            break;
                        case 1:
                            tmpline[7 - j] = wk;
                            break;
                        default:
                            break;
                    }
                    // The line is copied after every pixel; the copy made after j=7 holds all
                    // eight values, so the buffer ends with the full row.
                    Array.Copy(tmpline, 0, gb, linePos, 8);
                }
                pos += data.Stride;
            }
            // Writing the buffer back before UnlockBits is what makes the changes reach the
            // bitmap.
            Marshal.Copy(gb, 0, ptr, size);
            bm.UnlockBits(data);
        }
    }
    /// <summary>
    /// A separate 2bpp decoder for the second map part table. It keeps its own data set, tables and
    /// start position and shares no state with MapPartsBMP.
    /// </summary>
    class MapParts2BMP : SNES2BPP
    {
        protected DQ3SFCROMDataSet ds;
        protected BinaryPosition bp2;
        protected BinaryPosition bp3;
        protected PixelFormat pixs = PixelFormat.Format8bppIndexed;
        protected int MapPartsStartPos = -1;
        public MapParts2BMP(DQ3SFCROMDataSet tmpds)
        {
            ds = tmpds;
            bp2 = ds.GetBP(DQ36TableNames.GraphicPosition2);
            bp3 = ds.GetBP(DQ36TableNames.GraphicIndex2);
            pixs = PixelFormat.Format8bppIndexed;
            Width = 16;
            Height = 16;
            Images = 4;
        }
        /// <summary>
        /// Copies the first Colors8BPP colors into the bitmap palette and sets the rest of the 256
        /// entries to black. It returns false and changes nothing when bm is null or not 8bpp
        /// indexed; colors must hold at least Colors8BPP entries.
        /// </summary>
        public bool Set8BPPPalette(Color[] colors)
        {
            if (bm != null && bm.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                ColorPalette cpalette = bm.Palette;
                for (int ind = 0; ind < Colors8BPP; ind++)
                {
                    cpalette.Entries[ind] = colors[ind];
                }
                for (int ind = Colors8BPP; ind < 256; ind++)
                {
                    cpalette.Entries[ind] = Color.Black;
                }
                bm.Palette = cpalette;
                return true;
            }
            return false;
        }
        public bool Set8BPPPalette(DataRow[] drPalette)
        {
            if (bm != null && bm.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                Color[] col = Create8BPPColorFromPalette(drPalette);
                Set8BPPPalette(col);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Row i fills entries from i*Colors4BPP onward. Color j reads columns 1+3j, 2+3j and 3+3j
        /// as red, green and blue, each multiplied by 8, so 31 becomes 248. dr must hold
        /// Colors8BPP/Colors4BPP rows.
        /// </summary>
        public static Color[] Create8BPPColorFromPalette(DataRow[] dr)
        {
            Color[] cdr = new Color[Colors8BPP];
            for (int i = 0; i < Colors8BPP / Colors4BPP; i++)
            {
                for (int j = 0; j < Colors4BPP; j++)
                {
                    int ind = 1 + j * 3;
                    cdr[i * Colors4BPP + j] = Color.FromArgb((Int32)dr[i][ind] * 8, (Int32)dr[i][ind + 1] * 8, (Int32)dr[i][ind + 2] * 8);
                }
            }
            return cdr;
        }
        /// <summary>
        /// Uses the same conversion with fixed sizes: eight rows of sixteen colors rewrite entries
        /// 0-127 of the given bitmap's palette and leave 128-255 as they were. The palette is
        /// assigned back because the Bitmap.Palette getter returns a copy.
        /// </summary>
        public static void ReplaceColorPalette(ref Bitmap bm, DataRow[] Palette)
        {
            ColorPalette cpa = bm.Palette;
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 16; j++)
                {
                    int ind = 1 + j * 3;
                    cpa.Entries[i * 16 + j] = Color.FromArgb((Int32)Palette[i][ind] * 8, (Int32)Palette[i][ind + 1] * 8, (Int32)Palette[i][ind + 2] * 8);
                }
            }
            bm.Palette = cpa;
        }
        public void SetMapPartsStartPos(int index)
        {
            MapPartsStartPos = ds.GetMapParts2StartPos(index);
        }
        /// <summary>
        /// Row n's two bit planes are bytes 2n and 2n+1, so pixel values are 0-3 plus clstart. The
        /// flips pick the target row or column directly, so each pixel is written once.
        /// </summary>
        protected override void SetBits(ByteArrayList ar, int startpos, int bmleft, int bmtop, int clstart, int rotate, bool transparent)
        {
            Rectangle rc = new Rectangle(0, 0, bm.Width, bm.Height);
            BitmapData data = bm.LockBits(rc, ImageLockMode.ReadWrite, pixs);
            IntPtr ptr = data.Scan0;
            int size = data.Stride * bm.Height;
            byte[] gb = new byte[size];
            Marshal.Copy(ptr, gb, 0, size);
            for (int i = 0; i < 8; i++)
            {
                // 行 n はバイト 2n (ビット0) と 2n+1 (ビット1)
                int line1 = ar.Get1Byte(startpos + i * 2);
                int line2 = ar.Get1Byte(startpos + i * 2 + 1);
                // rotate のビット1で上下反転
                int linePos = (bmtop + ((rotate & 2) == 2 ? 7 - i : i)) * data.Stride + bmleft;
                for (int j = 0; j < 8; j++)
                {
                    // 1画素1バイト、rotate のビット0で左右反転
                    gb[linePos + ((rotate & 1) == 1 ? 7 - j : j)] = (byte)((line1 >> 7 - j & 1) + ((line2 >> 7 - j & 1) << 1) + clstart);
                }
            }
            Marshal.Copy(gb, 0, ptr, size);
            bm.UnlockBits(data);
        }
        /// <summary>
        /// Same layout as MapPartsBMP.AssembleBMP, but tile addresses start at GraphicStartAddress2
        /// and use the 2bpp tile size and dimensions.
        /// </summary>
        protected void AssembleBMP(ByteArrayList ar, DataRow dr)
        {
            bm = new Bitmap(Width, Height, PixelFormat.Format8bppIndexed);
            for (int i = 0; i < Images; i++)
            {
                Size gs = new Size();
                gs.Width = i % 2;
                gs.Height = i / 2;
                SetBits(ar, DQ36BMP.GraphicStartAddress2 + SNES2BPP.DataSize * ((Int32)dr[1 + i * 4]), gs.Width * SNES2BPP.basewidth,
                    gs.Height * SNES2BPP.baseheight, (Int32)dr[2 + i * 4], (Int32)dr[4 + i * 4], false);
            }
        }
        /// <summary>
        /// Works like the 4bpp version, with three differences: the palette access ID arrives
        /// directly as PAID, the palette base uses a literal 16, and infostr prints tile numbers in
        /// decimal.
        /// </summary>
        public void SetInfoForFinalBitmap(int index, int PAID, out string infostr, out int[] drx)
        {
            infostr = "";
            drx = new int[8];
            BinaryPosition bp = ds.GetBP(DQ36TableNames.MapParts2);
            if (index >= 0 && index < bp.ElementCount)
            {
                MapPartsStartPos = ds.GetMapParts2StartPos(index);
                DataRow mptmp = ds.GetOneRowInfo(DQ36TableNames.MapParts2, index);
                DataRow mptmp2 = mptmp.Table.NewRow();
                for (int i = 0; i < mptmp.Table.Columns.Count; i++)
                {
                    mptmp2[i] = mptmp[i];
                }
                Int32 index1 = ds.ar.Get2Byte(bp3.StartPos + MapPartsStartPos * bp3.ElementSize);
                Int32 gr1 = 0;
                for (int i = 0; i < 4; i++)
                {
                    Int32 grp = index1 + (Int32)mptmp[i * 4 + 1];
                    gr1 = ds.ar.Get2Byte(bp2.StartPos + grp * bp2.ElementSize);
                    if (gr1 == 0)
                        gr1 = ds.ar.Get2Byte(bp2.StartPos + (grp - 1) * bp2.ElementSize);
                    mptmp2[i * 4 + 1] = gr1;
                    mptmp2[i * 4 + 2] = (Int32)mptmp2[i * 4 + 2] * 16;
                }
                DataRow[] dr2 = ds.GetPaletteRows(PAID);
                drx = ds.GetPaletteIndex(PAID);
                AssembleBMP(ds.ar, mptmp2);
                Set8BPPPalette(dr2);

                infostr += "Width:" + bm.Width.ToString() + " Height:" + bm.Height.ToString() + "\r\n";
                infostr += "TL:" + mptmp2[1].ToString() + " TR:" + mptmp2[5].ToString();
                infostr += " BL:" + mptmp2[9].ToString() + " BR:" + mptmp2[13].ToString() + "\r\n";
                infostr += "パレットアクセスID:" + (PAID.ToString("X3") + "\r\n");
            }
        }
        /// <summary>
        /// MapPartsStartPos must be set first through SetMapPartsStartPos, which translates through
        /// GetMapParts2StartPos.
        /// </summary>
        public void SetInfoForIntermediateBitmap(int index)
        {
            BinaryPosition bp = ds.GetBP(DQ36TableNames.MapParts2);
            if (index >= 0 && index < bp.ElementCount)
            {
                DataRow mptmp = ds.GetOneRowInfo(DQ36TableNames.MapParts2, index);
                DataRow mptmp2 = mptmp.Table.NewRow();
                for (int i = 0; i < mptmp.Table.Columns.Count; i++)
                {
                    mptmp2[i] = mptmp[i];
                }
                Int32 index1 = ds.ar.Get2Byte(bp3.StartPos + MapPartsStartPos * bp3.ElementSize);
                for (int i = 0; i < 4; i++)
                {
                    Int32 grp = index1 + (Int32)mptmp2[i * 4 + 1];
                    Int32 gr = ds.ar.Get2Byte(bp2.StartPos + grp * bp2.ElementSize);
                    mptmp2[i * 4 + 1] = gr;
                    mptmp2[i * 4 + 2] = (Int32)mptmp2[i * 4 + 2] * 16;
                }
                AssembleBMP(ds.ar, mptmp2);
            }
        }
    }
    /// <summary>
    /// A background built from a grid of 16x16 map parts listed in a pattern array; Width and
    /// Height hold cell counts until AssembleBMP turns them into pixel sizes.
    /// </summary>
    class BG12BMP : DQ36BMP
    {
        /// <summary>
        /// Static, so a change reaches every BG12BMP and subclass instance; MapParts1ListBMP writes
        /// it in its constructor.
        /// </summary>
        public static int MapPatternSize = 16;
        public BG12BMP(DQ3SFCROMDataSet tmpds)
        {
            ds = tmpds;
            pf = PixelFormat.Format8bppIndexed;
        }
        public virtual void SetInfo(int index, out string infostr, out int[] drx)
        {
            Int32 images = 0;
            // Width and Height still hold cell counts here, so multiplying by MapPatternSize gives
            // the pixel size. Palette access ID 1 supplies both the colors and drx.
            List<Bitmap> gls = SetInfoAndGetBMPArray(index, out images, out infostr, out drx);
            DataRow[] dr2 = ds.GetPaletteRows(1);
            AssembleBMP(gls, Width * MapPatternSize, Height * MapPatternSize, images, dr2);
        }
        /// <summary>
        /// Reads the background row: the width and height in parts, and Width*Height part numbers
        /// from the row's data address after conversion from a RAM to a ROM address. Returns an
        /// empty list with images 0 when index is outside BG12_Index.
        /// </summary>
        public List<Bitmap> SetInfoAndGetBMPArray(int index, out int images, out string infostr, out int[] drx)
        {
            List<Bitmap> bmlist = new List<Bitmap>();
            images = 0;
            infostr = "";
            drx = new int[8];
            BinaryPosition bp = ds.GetBP(DQ36TableNames.BG12_Index);
            if (index >= 0 && index < bp.ElementCount)
            {
                List<Int32> arMapPat = null;
                drx = ds.GetPaletteIndex(1);
                DataRow drbg1 = ds.GetOneRowInfo(DQ36TableNames.BG12_Index, index);
                Width = (int)drbg1["width"];
                Height = (int)drbg1["height"];
                images = Width * Height;
                arMapPat = ds.GetMapPatternArray(SFCDisasm.ConvertRAMtoROMAddress((int)drbg1["データアドレス"]), images);

                //パターン一覧作成
                Int32 mpspgroup = (int)drbg1["マップパーツ群ID"];
                DataRow drmpsp = ds.GetOneRowInfo(DQ36TableNames.MapPartsGroup, mpspgroup);
                int MaxImages = (Int32)drmpsp["マップパーツ数"];
                // The group's graphic ID becomes the bp3 position in DecodeBMPs, while the group's
                // start entry offsets every part number.
                Int32 GPindex = (Int32)drmpsp["グラフィック読み込みデータID"];
                MapParts1BMP bmp1 = new MapParts1BMP(ds);

                bmlist = DecodeBMPs(arMapPat, bmp1,
                    ds.GetMapPartsStartEntry(mpspgroup), GPindex, images);

            }
            return bmlist;
        }
        /// <summary>
        /// Each pattern value is shifted by MapPartsStartEntry and decoded through the shared bmp,
        /// whose MapPartsStartPos is assigned directly without translation. For example, values 5,
        /// 5, 7 with start entry 100 decode parts 105 and 107 once each and give a list of three,
        /// the first two being the same Bitmap. arMapPat must hold at least images values.
        /// </summary>
        protected List<Bitmap> DecodeBMPs(List<Int32> arMapPat, MapPartsBMP bmp, int MapPartsStartEntry, int GraphicPositionID, int images)
        {
            List<Bitmap> bmlist = new List<Bitmap>();
            Dictionary<int, Bitmap> dicBMP = new Dictionary<int, Bitmap>();
            bmp.MapPartsStartPos = GraphicPositionID;
            for (Int32 i = 0; i < images; i++)
            {
                Bitmap mp = null;
                Int32 mindex = arMapPat[i] + MapPartsStartEntry;
                if (dicBMP.ContainsKey(mindex))
                {
                    mp = dicBMP[mindex];
                }
                else
                {
                    bmp.SetInfoForIntermediateBitmap(mindex);
                    mp = bmp.GetBitmap();
                    dicBMP.Add(mindex, mp);
                }
                bmlist.Add(mp);
            }
            return bmlist;
        }
        /// <summary>
        /// Overwrites Width, Height and Images with the output size, so Width/MapPatternSize gives
        /// back the cell counts passed to CopyBitmapImage; the palette is applied before the parts
        /// are copied in.
        /// </summary>
        protected void AssembleBMP(List<Bitmap> ar, int width_out, int height_out, int images, DataRow[] drs)
        {
            Width = width_out;
            Height = height_out;
            Images = images;
            bm = new Bitmap(Width, Height, PixelFormat.Format8bppIndexed);
            Set8BPPPalette(drs);
            CopyBitmapImage(ar, Width / MapPatternSize, Height / MapPatternSize);
        }
    }
    /// <summary>
    /// A 64x64 field pattern: a 4x4 grid of sixteen 16x16 map parts.
    /// </summary>
    class FieldMapPatternBMP : MapPartsBMP
    {
        public FieldMapPatternBMP(DQ3SFCROMDataSet tmpds) : base(tmpds)
        {
            UnitSize = 16;
            Width = UnitSize * 4;
            Height = UnitSize * 4;
            Images = 16;
            pf = PixelFormat.Format8bppIndexed;
        }
        public void SetInfo(int index, int TimeZone, out string infostr, out int[] drx)
        {
            infostr = "";
            drx = new int[8];
            BinaryPosition bp1 = ds.GetBP(DQ36TableNames.FieldParts);
            List<Bitmap> tmpmpbmps = new List<Bitmap>();
            MapParts1BMP mp1bmp = new MapParts1BMP(ds);
            Dictionary<int, Bitmap> dicBMP = new Dictionary<int, Bitmap>();
            int mpsgid = ds.GetMapPartsGroupID(index);
            int mpstartentry = ds.GetMapPartsStartEntry(mpsgid);
            // The start entry is translated through GetMapPartsStartPos to give the bp3 position
            // used for every part.
            mp1bmp.SetMapPartsStartPos(mpstartentry);
            DataRow[] dr2 = ds.GetPaletteRows(19 + TimeZone * 16);
            drx = ds.GetPaletteIndex(19 + TimeZone * 16);
            for (Int32 i = 0; i < Images; i++)
            {
                // The FieldParts table stores the sixteen cells as planes of ElementCount/16 bytes
                // each, so cell i of pattern index sits at plane i plus index. With ElementCount
                // 4096, cell 3 of pattern 10 is read at StartPos+768+10. The byte is a part number
                // relative to the group's start entry, and infostr stays empty.
                Int32 mindex = ds.ar.Get1Byte(bp1.StartPos + i * (bp1.ElementCount / 16) + index) + mpstartentry;
                Bitmap mp = null;
                if (dicBMP.ContainsKey(mindex))
                {
                    mp = dicBMP[mindex];
                }
                else
                {
                    mp1bmp.SetInfoForIntermediateBitmap(mindex);
                    mp = mp1bmp.GetBitmap();
                    dicBMP.Add(mindex, mp);
                }
                tmpmpbmps.Add(mp);
            }
            AssembleBMP(tmpmpbmps, dr2);
        }
        /// <summary>
        /// CopyBitmapImage gets a 4 by 4 grid, since Width and Height are 64 and UnitSize is 16.
        /// </summary>
        protected void AssembleBMP(List<Bitmap> ar, DataRow[] drs)
        {
            bm = new Bitmap(Width, Height, PixelFormat.Format8bppIndexed);
            Set8BPPPalette(drs);
            CopyBitmapImage(ar, Width / UnitSize, Height / UnitSize);
        }
    }
    /// <summary>
    /// A field map built from 64x64 patterns. The index carries the map number in its last two
    /// decimal digits and, for large maps, an 8x8 block number in the digits above them.
    /// </summary>
    class FieldMapBMP : DQ36BMP
    {
        public static int MapPatternSize = 64;
        public FieldMapBMP(DQ3SFCROMDataSet tmpds)
        {
            ds = tmpds;
            pf = PixelFormat.Format8bppIndexed;
        }
        public void SetInfo(int index, int TimeZone, out string infostr, out int[] drx)
        {
            infostr = "";
            drx = new int[8];
            int tmpin = index;
            // For example, index 1305 selects map 5 and, below, block 13.
            index = index % 100;
            BinaryPosition bpnew = ds.GetBP(DQ36TableNames.FieldMapIndex);
            // An out-of-range map leaves the default out values and does not touch bm.
            if (index < 0 || index >= bpnew.ElementCount)
                return;
            DataRow[] dr2 = ds.GetPaletteRows(19 + TimeZone * 16);
            drx = ds.GetPaletteIndex(19 + TimeZone * 16);
            List<Int32> arMapPat = null;
            //データのスタートアドレス=ここに出てくる数*64のアドレスにマッピングする
            DataRow drbg1 = ds.GetOneRowInfo(DQ36TableNames.FieldMapIndex, index);
            List<Bitmap> tmpmpbmps = new List<Bitmap>();
            Width = (int)drbg1["width"];
            Height = (int)drbg1["height"];
            int images = Width * Height;
            arMapPat = ds.GetMapPatternArray(SFCDisasm.ConvertRAMtoROMAddress((int)drbg1["データアドレス"]), images);
            
            DataRow drbg2 = ds.GetOneRowInfo(DQ36TableNames.FieldMapPattern, index);
            Int32 startpatid = (int)drbg2["マップパターン先頭ID"];
            int ptstartentry = ds.GetMapPartsStartEntry((int)drbg2["マップパーツ群データID"]);
            FieldMapPatternBMP mpbmp = new FieldMapPatternBMP(ds);
            mpbmp.SetMapPartsStartPos(ptstartentry);
            // Maps with more than four patterns render only an 8x8 window of 64 patterns, which is
            // 512x512 pixels. Block b starts at column (b%8)*8 and row (b/8)*8 of a pattern array
            // read as 64 patterns per row. For block 13, cell (0,0) is ij = 5*8 + 64*8 = 552.
            if (images > 4)
            {
                Width = 8;
                Height = 8;
                images = 64;
                tmpin = tmpin / 100;
                SortedDictionary<int, Bitmap> dicBMP = new SortedDictionary<int, Bitmap>();
                for (int j = 0; j < 8; j++)
                {
                    for (int i = 0; i < 8; i++)
                    {
                        Int32 ij = i + (tmpin % 8) * 8 + 64 * (j + (tmpin / 8) * 8);
                        int mindex = startpatid + arMapPat[ij];
                        Bitmap mp = null;
                        if (dicBMP.ContainsKey(mindex))
                        {
                            mp = dicBMP[mindex];
                        }
                        else
                        {
                            // FieldMapPatternBMP.SetInfo resets infostr to empty and refills drx
                            // from the same time zone, so infostr ends up holding only the lines
                            // appended below.
                            mpbmp.SetInfo(mindex, TimeZone, out infostr, out drx);
                            mp = mpbmp.GetBitmap();
                            dicBMP.Add(mindex, mp);
                        }
                        tmpmpbmps.Add(mp);
                    }
                }
            }
            else
            {
                // Small maps decode every pattern in order with no cache and lay them out Width by
                // Height.
                for (int i = 0; i < images; i++)
                {
                    int mindex = startpatid + arMapPat[i];
                    mpbmp.SetInfo(mindex, TimeZone, out infostr, out drx);
                    Bitmap mp = mpbmp.GetBitmap();
                    tmpmpbmps.Add(mp);
                }
            }
            // Width and Height are still cell counts here, so the output is 64 pixels per cell.
            AssembleBMP(tmpmpbmps, MapPatternSize * Width, MapPatternSize * Height, images, dr2);

            infostr += "Width:" + bm.Width.ToString() + " Height:" + bm.Height.ToString() + "\r\n";
            infostr += "パレットアクセスID:" + (19 + TimeZone * 16).ToString("X3") + "\r\n";
        }
        protected void AssembleBMP(List<Bitmap> ar, int width_out, int height_out, int images, DataRow[] drs)
        {
            Width = width_out;
            Height = height_out;
            Images = images;
            bm = new Bitmap(Width, Height, PixelFormat.Format8bppIndexed);
            Set8BPPPalette(drs);
            CopyBitmapImage(ar, Width / MapPatternSize, Height / MapPatternSize);
        }
    }
    /// <summary>
    /// A battle background: a battle field row supplies a BG12 row and its own palette access ID,
    /// and parts are decoded as in BG12BMP.
    /// </summary>
    class BattleFieldBMP : BG12BMP
    {
        public BattleFieldBMP(DQ3SFCROMDataSet tmpds) : base(tmpds)
        {
            pf = PixelFormat.Format8bppIndexed;
        }
        public override void SetInfo(int index, out string infostr, out int[] drx)
        {
            infostr = "";
            drx = new int[8];
            BinaryPosition bp = ds.GetBP(DQ36TableNames.BattleFieldData);
            // A missing table raises TableNotExistException, and CheckIndexRange then validates
            // index against it.
            if (bp == null)
            {
                throw (new TableNotExistException(TableNotExistException.Prefix + DQ36TableNames.BattleFieldData + "が存在しません"));
            }
            UtilClass.CheckIndexRange(index, bp);
            List<Int32> arMapPat = null;
            DataRow drbf = ds.GetOneRowInfo(DQ36TableNames.BattleFieldData, index);
            Int32 bg12id = (int)drbf["BG12ID"];
            Int32 palid = (int)drbf["パレットアクセスID"];
            DataRow[] dr2 = ds.GetPaletteRows(palid);
            drx = ds.GetPaletteIndex(palid);
            DataRow drbg1 = ds.GetOneRowInfo(DQ36TableNames.BG12_Index, bg12id);
            Width = (int)drbg1["width"];
            Height = (int)drbg1["height"];
            int images = Width * Height;
            arMapPat = ds.GetMapPatternArray(SFCDisasm.ConvertRAMtoROMAddress((int)drbg1["データアドレス"]), images);

            List<Bitmap> mpls = new List<Bitmap>();
            Int32 mpspgroup = (int)drbg1["マップパーツ群ID"];
            Int32 MaxImages = (Int32)ds.GetOneRowInfo(DQ36TableNames.MapPartsGroup, mpspgroup)["マップパーツ数"];
            Dictionary<int, Bitmap> dicbm = new Dictionary<int, Bitmap>();
            MapParts1BMP mpBMP = new MapParts1BMP(ds);
            int mpsentry = ds.GetMapPartsStartEntry(mpspgroup);
            // Unlike BG12BMP.DecodeBMPs, this gets the bp3 position by translating the start entry
            // through SetMapPartsStartPos.
            mpBMP.SetMapPartsStartPos(mpsentry);
            for (Int32 i = 0; i < images; i++)
            {
                Bitmap mp = null;
                Int32 mindex = arMapPat[i] + mpsentry;
                if (dicbm.ContainsKey(mindex))
                {
                    mp = dicbm[mindex];
                }
                else
                {
                    mpBMP.SetInfoForIntermediateBitmap(mindex);
                    mp = mpBMP.GetBitmap();
                    dicbm.Add(mindex, mp);
                }
                mpls.Add(mp);
            }
            // Uses the inherited AssembleBMP; infostr is left empty.
            AssembleBMP(mpls, Width * MapPatternSize, Height * MapPatternSize, images, dr2);
        }
    }
    /// <summary>
    /// A MapParts1BMP with UnitSize set to 16.
    /// </summary>
    class SubMapPartsBMP : MapParts1BMP
    {
        public SubMapPartsBMP(DQ3SFCROMDataSet tmpds):base(tmpds)
        {
            UnitSize = 16;
            pf = PixelFormat.Format8bppIndexed;
        }
    }
    /// <summary>
    /// Lists every map part of one group in a grid sixteen parts wide.
    /// </summary>
    class MapParts1ListBMP:BG12BMP
    {
        public MapParts1ListBMP(DQ3SFCROMDataSet tmpds) : base(tmpds)
        {
            // A static write, so it reaches every BG12BMP instance, not only this one.
            BG12BMP.MapPatternSize = 16;
        }
        /// <summary>
        /// cbindex is the palette access ID. Any exception is swallowed, and infostr stays empty
        /// then, because lines are appended only after all parts are built.
        /// </summary>
        public void SetInfo(int groupid, int cbindex, out string infostr)
        {
            infostr = "";
            BinaryPosition tmpbp = ds.GetBP(DQ36TableNames.BG12_Index);
            List<Bitmap> bmlist = new List<Bitmap>();
            int basewidth = 0, baseheight = 0, elements = 0;
            int maxmp = 0;
            try
            {
                maxmp = (int)ds.GetOneRowInfo(DQ36TableNames.MapPartsGroup, groupid)["マップパーツ数"];
                DataRow[] newdr = ds.GetPaletteRows(cbindex);
                Set8BPPPalette(newdr);
                basewidth = 16;
                // Rows round up: 40 parts give 3 rows, or 48 cells.
                baseheight = maxmp % 16 == 0 ? (maxmp / 16) : (maxmp / 16 + 1);
                elements = basewidth * baseheight;
                SubMapPartsBMP mpBMP = new SubMapPartsBMP(ds);
                int mpsentry = ds.GetMapPartsStartEntry(groupid);
                mpBMP.SetMapPartsStartPos(mpsentry);
                for (int i = 0; i < maxmp; i++)
                {
                    Bitmap mp = null;
                    int mindex = i + mpsentry;
                    mpBMP.SetInfoForIntermediateBitmap(mindex);
                    mp = mpBMP.GetBitmap();
                    bmlist.Add(mp);
                }
                //16の倍数でないときはあまりを１で埋める
                if (maxmp % 16 != 0)
                {
                    Bitmap mp = null;
                    //最初のBitmap読み込み
                    int mindex = mpsentry;
                    // The last row is padded with copies of the group's first part, so 40 parts
                    // get 8 copies appended.
                    mpBMP.SetInfoForIntermediateBitmap(mindex);
                    mp = mpBMP.GetBitmap();
                    for (int i = maxmp % 16; i < 16; i++)
                    {
                        bmlist.Add(mp);
                    }
                }
                // AssembleBMP creates a new bitmap and applies newdr to it, so the listed parts
                // take their colors from cbindex.
                AssembleBMP(bmlist, basewidth * MapPatternSize, baseheight * MapPatternSize, elements, newdr);
                infostr += "マップパーツ開始Index:" + mpsentry.ToString() + "\r\n";
                infostr += "マップパーツ数:" + maxmp.ToString();
            }
            catch
            {
            }
        }
    }
}
