/*
 * Builds IPS patch bodies for sprite, monster graphic and BG1,2 edits, and converts SNES 4bpp tile
 * data to and from indexed Bitmaps. A caller fills each exporter with addresses, element sizes,
 * IDs and byte lists; its AddBody then hands each address and byte list to AddPosSizeBody in a
 * fixed order. DQ36BMP extends SNES4BPP with palette conversion from data-table rows, tile-address
 * arithmetic around GraphicStartAddress, compositing of tile bitmaps into its own bitmap, and
 * magnified drawing. CharacterBMP assembles an eight-frame character strip from six tiles per
 * frame and splits a strip back into tiles in the same order. SpriteBlockInfo orders sprite blocks
 * by row, then by column.
 */
using System;
using System.Collections.Generic;
using PluginBase;
using System.Drawing;
using System.Drawing.Imaging;
using System.Data;

namespace DQ3SFCPlugin
{
    class DQ36SpriteExporter : IPSMaker
    {
        public int SpriteID;
        public int SpriteIDStartAddress;
        public int SpriteIDElementSize;
        public ByteArrayList SpriteIDByte;

        public int SpriteImportAddress;
        public ByteArrayList SpriteByte;

        public int Snes4bppsIndex;
        public int Snes4bppsStartAddress;
        public ByteArrayList SNES4BPPSByte;

        /// <summary>
        /// Converted on each read from SpriteImportAddress with SFCDisasm.ConvertROMtoRAMAddress,
        /// so it follows any later change to that field.
        /// </summary>
        public int SpriteImportAddressRAM
        {
            get
            {
                return SFCDisasm.ConvertROMtoRAMAddress(SpriteImportAddress);
            }
        }

        public DQ36SpriteExporter()
        {
            // The byte lists start empty; a caller fills them before the patch body is built.
            SpriteIDByte = new ByteArrayList();
            SpriteByte = new ByteArrayList();
            SNES4BPPSByte = new ByteArrayList();
        }

        protected override void AddBody(ref ByteArrayList array)
        {
            // Adds three records in this order: the sprite's ID table entry at start + element
            // size × SpriteID, the sprite data at its import address, and one tile at its index in
            // the tile area.
            AddPosSizeBody(SpriteIDStartAddress + SpriteIDElementSize * SpriteID, ref array, SpriteIDByte);
            AddPosSizeBody(SpriteImportAddress, ref array, SpriteByte);
            AddPosSizeBody(Snes4bppsStartAddress + SNES4BPP.DataSize * Snes4bppsIndex, ref array, SNES4BPPSByte);
        }
    }
    /// <summary>
    /// IPSエクスポートを実装
    /// </summary>
    class DQ36MonsterGraphicExporter : IPSMaker
    {
        // モンスターグラフィック情報
        public int MonGraID;
        public int MonGraIDStartAddress;
        public int MonGraElementSize;
        public ByteArrayList MonGraIDByte;

        // BG3グラフィック情報
        public int SpriteID;
        public int SpriteIDStartAddress;
        public int SpriteIDElementSize;
        public ByteArrayList SpriteIDByte;

        public int SpriteImportAddress;
        public ByteArrayList SpriteByte;

        // グラフィックデータIndex
        public int Snes4bppsIndex;
        public int Snes4bppsStartAddress;
        public ByteArrayList SNES4BPPSByte;

        public int PaletteImportAddress;
        public ByteArrayList PaletteByte;

        public int SpriteImportAddressRAM
        {
            get
            {
                return SFCDisasm.ConvertROMtoRAMAddress(SpriteImportAddress);
            }
        }

        public DQ36MonsterGraphicExporter()
        {
            MonGraIDByte = new ByteArrayList();
            SpriteIDByte = new ByteArrayList();
            SpriteByte = new ByteArrayList();
            SNES4BPPSByte = new ByteArrayList();
            PaletteByte = new ByteArrayList();
        }

        protected override void AddBody(ref ByteArrayList array)
        {
            // Adds five records: the same three as the sprite exporter, preceded by the monster
            // graphic entry and followed by the palette bytes at PaletteImportAddress.
            AddPosSizeBody(MonGraIDStartAddress + MonGraElementSize * MonGraID, ref array, MonGraIDByte);
            AddPosSizeBody(SpriteIDStartAddress + SpriteIDElementSize * SpriteID, ref array, SpriteIDByte);
            AddPosSizeBody(SpriteImportAddress, ref array, SpriteByte);
            AddPosSizeBody(Snes4bppsStartAddress + SNES4BPP.DataSize * Snes4bppsIndex, ref array, SNES4BPPSByte);
            AddPosSizeBody(PaletteImportAddress, ref array, PaletteByte);
        }
    }

    internal class SpriteBlockInfo : IComparable
    {
        public int X;
        public int Y;
        public int GraphicIndex;
        public int Direction;
        public bool Transparent;

        public SpriteBlockInfo(int x, int y, int index, int direction, bool transparent)
        {
            X = x;
            Y = y;
            GraphicIndex = index;
            Direction = direction;
            Transparent = transparent;
        }

        public string MakeDebugStr()
        {
            // GraphicIndex is printed as six hex digits and also turned into a tile number by
            // GetGraphicPos, which treats it as a ROM address; 0xE0080 prints as "0E0080(0000)".
            return GraphicIndex.ToString("X6") + "(" + DQ36BMP.GetGraphicPos(GraphicIndex).ToString("X4") + ")" + " X:" + X.ToString() + " Y:" + Y.ToString();
        }

        public int  CompareTo(object obj1)
        {
            // obj1 must be a SpriteBlockInfo; any other object makes this cast throw.
            SpriteBlockInfo sbinfo = (SpriteBlockInfo)obj1;
        
            // Sorts top to bottom, then left to right, so (8, 0) comes before (0, 8). Blocks at
            // the same position compare equal whatever their graphic, direction or transparency.
            if (this.Y < sbinfo.Y)
            {
                return -1;
            }
            else if (this.Y > sbinfo.Y)
            {
                return 1;
            }
            else if (this.X < sbinfo.X)
            {
                return -1;
            }
            else if (this.X > sbinfo.X)
            {
                return 1;
            }

            return 0;
        }
    }

    // IPSファイルエクスポート用
    class DQ36BG12Exporter : IPSMaker
    {
        // マップパーツインデックス
        public int MapParts1IndexID;
        public int MapParts1IndexStartAddress;
        public int MapParts1IndexElementSize;
        public ByteArrayList MapParts1IndexByte;

        // マップパーツ1
        public int MapParts1ID;
        public int MapParts1StartAddress;
        public int MapParts1ElementSize;
        public ByteArrayList MapParts1Byte;

        // 読み込み位置情報インデックス
        public int GraphicPosition1IndexID;
        public int GraphicPosition1IndexStartAddress;
        public int GraphicPosition1IndexElementSize;
        public ByteArrayList GraphicPosition1IndexByte;

        // 読み込み位置情報データ
        public int GraphicPosition1DataID;
        public int GraphicPosition1DataStartAddress;
        public int GraphicPosition1DataElementSize;
        public ByteArrayList GraphicPos1Byte;

        // グラフィックデータIndex
        public int Snes4bppsID;
        public int Snes4bppsStartAddress;
        public ByteArrayList SNES4BPPSByte;

        // BG1,2用
        public int BG12IndexID;
        public int BG12IndexStartAddress;
        public int BG12IndexElementSize;
        public ByteArrayList BG12IndexByte;

        public int BG12DataImportAddress;
        public ByteArrayList BG12DataByte;

        public DQ36BG12Exporter()
        {
            BG12IndexByte = new ByteArrayList();
            BG12DataByte = new ByteArrayList();
            GraphicPosition1IndexByte = new ByteArrayList();
            GraphicPos1Byte = new ByteArrayList();
            SNES4BPPSByte = new ByteArrayList();
            MapParts1IndexByte = new ByteArrayList();
            MapParts1Byte = new ByteArrayList();
        }

        /// <summary>
        /// Each group is written only when its ID is not -1. Int fields start at 0, so a caller
        /// must set an ID to -1 to leave its group out.
        /// </summary>
        protected override void AddBody(ref ByteArrayList array)
        {
            // BG1,2のマップパーツの移動
            if (BG12IndexID != -1)
            {
                AddPosSizeBody(BG12IndexStartAddress + BG12IndexID * BG12IndexElementSize, ref array, BG12IndexByte);
                AddPosSizeBody(BG12DataImportAddress, ref array, BG12DataByte);
            }

            // This group is gated by MapParts1IndexID alone, but it writes both the index entry
            // and the MapParts1ID entry.
            if (MapParts1IndexID != -1)
            {
                AddPosSizeBody(MapParts1IndexStartAddress + MapParts1IndexID * MapParts1IndexElementSize, ref array, MapParts1IndexByte);
                AddPosSizeBody(MapParts1StartAddress + MapParts1ID * MapParts1ElementSize, ref array, MapParts1Byte);
            }

            // Likewise gated by the index ID alone, this writes both the position index entry and
            // the position data entry.
            if (GraphicPosition1IndexID != -1)
            {
                AddPosSizeBody(GraphicPosition1IndexStartAddress + GraphicPosition1IndexID * GraphicPosition1IndexElementSize, ref array, GraphicPosition1IndexByte);
                AddPosSizeBody(GraphicPosition1DataStartAddress + GraphicPosition1DataID * GraphicPosition1DataElementSize, ref array, GraphicPos1Byte);
            }

            if (Snes4bppsID != -1)
            {
                // The tile's address is Snes4bppsStartAddress plus Snes4bppsID tiles of
                // SNES4BPP.DataSize bytes each.
                AddPosSizeBody(Snes4bppsStartAddress + Snes4bppsID * SNES4BPP.DataSize, ref array, SNES4BPPSByte);
            }
        }
    }

    class DQ36BMP : SNES4BPP
    {
        protected DQ3SFCROMDataSet ds;
        public bool transparent;
        /// <summary>
        /// The palette setters and the compositing dispatch compare against this format;
        /// CharacterBMP assigns it again in its constructor.
        /// </summary>
        protected PixelFormat pf = PixelFormat.Format4bppIndexed;

        /// <summary>
        /// Base address for tile numbers; GetGraphicAddr and GetGraphicPos convert between a tile
        /// number and its ROM address from here.
        /// </summary>
        public static int GraphicStartAddress = 0xE0080; // 一番最初のグラフィックのある場所

        public static int GraphicStartAddress2 = 0x238EA0; // 2330272

        public int GIndex = -1;

        public DQ36BMP()
            : base()
        {
            
        }

        public DQ36BMP(ByteArrayList ar, int startpos, DataRow dr)
            : base()
        {
            // The bitmap must exist before Set4BPPPalette runs, since that method returns false
            // when bm is null; SetBits then fills the pixels from startpos.
            bm = new Bitmap(Width, Height, pf);
            Set4BPPPalette(dr);
            SetBits(ar, startpos, 0, 0, 0, 0, false);
        }

        public DQ36BMP(ByteArrayList ar, int startpos , Color[] colors)
            : base(ar, startpos, colors)
        {
           
        }

        
        public bool Set4BPPPalette(DataRow drPalette)
        {
            // Only a bitmap whose format matches pf receives the palette; otherwise nothing
            // changes and false is returned.
            if (bm != null && bm.PixelFormat == pf)
            {
                Color[] colors = Create4BPPColorFromPalette(drPalette);
                base.Set4BPPPalette(colors);
                return true;
            }

            return false;
        }

        /// <summary>
        /// 4BPPの画像をデータテーブルから実際のColor配列に変換する。
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public static Color[] Create4BPPColorFromPalette(System.Data.DataRow dr)
        {
            Color[] colors = new Color[Colors4BPP];

            for (int j = 0; j < Colors4BPP; j++)
            {
                // Column 0 of the row is skipped, and entry j reads red, green and blue from
                // columns 1 + 3j, 2 + 3j and 3 + 3j. Each value is multiplied by 8, so a stored 31
                // becomes 248; a stored value above 31 would exceed 255 and make Color.FromArgb
                // throw.
                int index = 1 + j * 3;
                colors[j] = Color.FromArgb((int)dr[index] * 8, (int)dr[index + 1] * 8, (int)dr[index + 2] * 8);
            }

            return colors;
        }

        public bool Set8BPPPalette(Color [] colors)
        {
            if (bm != null && bm.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                // Bitmap.Palette returns a copy, so the edited palette takes effect only when it
                // is assigned back below.
                ColorPalette palette = bm.Palette;

                // colors must hold at least Colors8BPP entries; entries from Colors8BPP up to 255
                // are then set to black.
                for (int j = 0; j < Colors8BPP; j++)
                {
                    palette.Entries[j] = colors[j];
                }

                for (int j = Colors8BPP; j < 0x100; j++)
                {
                    palette.Entries[j] = Color.Black;
                }

                bm.Palette = palette;
                return true;
            }

            return false;
        }

        public bool Set8BPPPalette(DataRow [] drPalette)
        {
            if (bm != null && bm.PixelFormat == PixelFormat.Format8bppIndexed)
            {
                // drPalette needs Colors8BPP / Colors4BPP rows, one per block of Colors4BPP
                // entries, each laid out as in Create4BPPColorFromPalette.
                Color[] colors = Create8BPPColorFromPalette(drPalette);
                Set8BPPPalette(colors);
                return true;
            }

            return false;
        }

        /// <summary>
        /// 8BPPの画像をデータテーブルから実際のColor配列に変換する。
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public static Color[] Create8BPPColorFromPalette(System.Data.DataRow [] dr)
        {
            Color[] colors = new Color[Colors8BPP];

            // Row i fills entries from i * Colors4BPP onward, so the rows form consecutive
            // sub-palettes.
            for (int i = 0; i < Colors8BPP / Colors4BPP; i++)
            {
                for (int j = 0; j < Colors4BPP; j++)
                {
                    int index = 1 + j * 3;
                    colors[i * Colors4BPP + j] = Color.FromArgb((int)dr[i][index] * 8, (int)dr[i][index + 1] * 8, (int)dr[i][index + 2] * 8);
                }
            }

            return colors;
        }

        public static void ReplaceColorPalette(ref Bitmap bm, DataRow[] Palette)
        {
            ColorPalette palette = bm.Palette;

            // Fills exactly 8 rows of 16 entries, which is entries 0 to 127, and later entries
            // keep their values. Palette must have at least 8 rows, and the bitmap at least 128
            // palette entries.
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 16; j++)
                {
                    int index = 1 + j * 3;
                    palette.Entries[i * 16 + j] = Color.FromArgb((int)Palette[i][index] * 8, (int)Palette[i][index + 1] * 8, (int)Palette[i][index + 2] * 8);
                }
            }

            bm.Palette = palette;
        }

        protected void CopyBitmapImage(List<Bitmap> bmAr, int widthcount, int heightcount)
        {
            CopyBitmapImagePartly(bmAr, 0, 0, widthcount, heightcount);
        }

        /// <summary>
        /// bmの画像に、list[0]をコピーした画像を成形する
        /// </summary>
        /// <param name="bm"></param>
        /// <param name="list"></param>
        protected virtual void CopyBitmapImagePartly(List<Bitmap> bmAr, int leftcount, int topcount, int widthcount, int heightcount)
        {
            // The routine is chosen from pf, not from the format bm actually has.
            if (pf == PixelFormat.Format8bppIndexed)
            {
                CopyBitmapImagePartly8BPP(bmAr, leftcount, topcount, widthcount, heightcount);
                return;
            }

            CopyBitmapImagePartly4BPP(bmAr, leftcount, topcount, widthcount, heightcount);
        }

        protected void CopyBitmapImagePartly4BPP(List<Bitmap> bmAr, int leftcount, int topcount, int widthcount, int heightcount)
        {

        }

        // 差分画像のコピー
        protected void CopyBitmapImagePartly8BPP(List<Bitmap> bmAr, int leftcount, int topcount, int widthcount, int heightcount)
        {
            Rectangle rect = new Rectangle(0, 0, bm.Width, bm.Height);
            // The whole destination is copied into rgbValues and edited there. The finally block
            // writes it back before unlocking, so tiles composited before an error are kept.
            BitmapData bmpData = bm.LockBits(rect, ImageLockMode.ReadWrite, pf);

            IntPtr ptr = bmpData.Scan0;
            int byteLen = bmpData.Stride * bm.Height;
            byte[] rgbValues = new byte[byteLen];
            System.Runtime.InteropServices.Marshal.Copy(ptr, rgbValues, 0, byteLen);

            // leftcount and topcount are in units of UnitSize pixels. With topcount 1 and
            // leftcount 2, the first byte written is UnitSize rows down and 2 × UnitSize bytes to
            // the right.
            int startpos = topcount * UnitSize * bmpData.Stride + leftcount * UnitSize;

            try
            {
                for (int j = 0; j < heightcount; j++)
                {
                    for (int i = 0; i < widthcount; i++)
                    {
                        // bmAr is read row by row, with widthcount images per row; a null entry
                        // leaves its area of the destination untouched.
                        Bitmap bmSource = bmAr[j * widthcount + i];

                        if (bmSource == null)
                        {
                            continue;
                        }

                        Rectangle rect2 = new Rectangle(0, 0, bmSource.Width, bmSource.Height);
                        BitmapData bmpData2 = null;

                        try
                        {
                            bmpData2 = bmSource.LockBits(rect2, ImageLockMode.ReadWrite, bmSource.PixelFormat);
                            int byteLen2 = bmpData2.Stride * bmSource.Height;
                            byte[] rgbValues2 = new byte[byteLen2];
                            System.Runtime.InteropServices.Marshal.Copy(bmpData2.Scan0, rgbValues2, 0, byteLen2);

                            // Grid cell (i, j) is placed j source heights down and i source widths
                            // across from startpos, one pixel row at a time.
                            for (int w = 0; w < bmSource.Height; w++)
                            {
                                // 高さ * 行の長さ + 一行のデータの長さ
                                int writepos = startpos + (j * bmSource.Height + w) * bmpData.Stride + bmSource.Width * i;

                                for (int x = 0; x < bmSource.Width; x++)
                                {
                                       // 見てくれが透明だと判定したら、 % 16 == 0となっている。
                                       if (transparent && rgbValues2[w * bmSource.Width + x] % 16 == 0)
                                       {
                                           // When transparent is set, a source index divisible by
                                           // 16 (the first entry of its 16-color block, as 0x20 is
                                           // but 0x21 is not) is replaced by the destination byte
                                           // already there, so the lower image shows through.
                                           rgbValues2[w * bmSource.Width + x] = rgbValues[writepos + x];
                                       }
                                }

                                Array.Copy(rgbValues2, w * bmSource.Width, rgbValues, writepos, bmSource.Width);
                            }
                        }
                        catch (Exception ex)
                        {
                            // An error in one tile is shown in a message box, and the loop
                            // continues with the next tile.
                            ExceptionInfoMessageBox.Show(ex.Message, ex.StackTrace);
                        }
                        finally
                        {
                            bmSource.UnlockBits(bmpData2);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionInfoMessageBox.Show(ex.Message, ex.StackTrace);
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.Copy(rgbValues, 0, ptr, byteLen);
                bm.UnlockBits(bmpData);
            }
        }

        // 画像のアドレスの取得
        // 数は1つなので、計算はしない。
        public static int GetGraphicAddr(int pos)
        {
            // Converts a tile number to a ROM address. GetGraphicPos is its inverse, and its
            // integer division maps any address inside a tile to that tile's number.
            return pos * DataSize + GraphicStartAddress;
        }

        // 画像のアドレスの取得
        // 数は1つなので、計算はしない。
        public static int GetGraphicPos(int addr)
        {
            return (addr - GraphicStartAddress) / DataSize;
        }

        // 拡大率とともに、矩形を指定してビットマップデータを取得する
        public static Bitmap DrawMagnifiedImage(Bitmap bmp, int MagRate, Rectangle TargetRect)
        {
            if (MagRate == 1)
            {
                // At rate 1 the input bitmap itself is returned, not a copy, and TargetRect is
                // ignored.
                return bmp;
            }

            // The result is sized from the whole source, but only TargetRect is drawn, shifted so
            // its top-left corner lands at (0, 0); the rest stays as the new bitmap was created.
            Bitmap b = new Bitmap(bmp.Width * MagRate, bmp.Height * MagRate);
            Graphics g = Graphics.FromImage(b);

            // 補間無しの設定
            if (MagRate > 1)
            {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            }

            // 拡大率分だけ増やして表示する
            for (int i = TargetRect.Top; i < TargetRect.Bottom; i++)
            {
                Color c1 = bmp.GetPixel(TargetRect.Left, i);
                SolidBrush color = null;
                int cc = TargetRect.Left;

                // Each row is drawn as runs of equal color, one rectangle per run. With colors A A
                // B at rate 2, A is filled 4 pixels wide at x 0 when B is met, and B is filled 2
                // pixels wide at x 4 after the loop.
                for (int j = TargetRect.Left; j < TargetRect.Right; j++)
                {
                    //比較
                    if (c1 != bmp.GetPixel(j , i))
                    {
                        color = new SolidBrush(c1);
                        g.FillRectangle(color, (cc - TargetRect.Left) * MagRate, (i - TargetRect.Top) * MagRate, (j - cc) * MagRate, 1 * MagRate);
                        color.Dispose();
                        c1 = bmp.GetPixel(j, i);
                        cc = j;
                    }
                }

                // Fills the last run up to the right edge.
                color = new SolidBrush(c1);
                g.FillRectangle(color, (cc - TargetRect.Left) * MagRate, (i - TargetRect.Top) * MagRate, (TargetRect.Right - cc) * MagRate, 1 * MagRate);
                color.Dispose();
            }

            // The Graphics object is released here; the returned bitmap belongs to the caller.
            g.Dispose();
            return b;
        }
    }

    class CharacterBMP : DQ36BMP
    {
        // グラフィック読み込み位置を渡すことにより画像変換を実施する。
        public CharacterBMP(ByteArrayList ar, int count , DataRow dr, DataRow drPalette)
        {
            // countはグラフィック読み込み位置なので、特に意味はないと思われる。
            Width = 16;
            // The strip holds Images frames of Width × Height side by side, which makes 128 × 24
            // pixels here.
            Height = 24;
            Images = 8;
            pf = PixelFormat.Format4bppIndexed;
            bm = new Bitmap(Width * Images, Height, pf);

            this.Set4BPPPalette(drPalette);

            Size s;
            s = new Size();

            // Each frame uses six tiles: pp / 3 picks the column (0 or 1) and pp % 3 the row (0 to
            // 2). Tile j = 10 is frame 1, column 1, row 1, drawn at x = 16 + basewidth and y =
            // baseheight. The tile number comes from column 4 + 3j of dr, and column 6 + 3j is
            // passed as the fifth argument to SetBits.
            for (int j = 0; j < Images * 6; j++)
            {
                int pp = j % 6;
                s.Width = pp / 3;
                s.Height = pp % 3;
                SetBits(ar, GraphicStartAddress + DataSize * (int)dr[4 + j * 3], j / 6 * Width + s.Width * SNES4BPP.basewidth, s.Height * SNES4BPP.baseheight, 0, (int)dr[6 + j * 3], false);
            }
        }

        /// <summary>
        /// 読みこんだビットマップデータをSNES4BPPに変換する。
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static List<SNES4BPP> ConvertToSNES4BPP(Bitmap bmp)
        {
            // 配置が決められているので、それに従って行う
            List<SNES4BPP> list = new List<SNES4BPP>();

            // The offsets list column 0 from top to bottom, then column 8, in the same order the
            // constructor reads tiles, so a strip splits back into tiles in their stored order.
            List<Point> pointList = new List<Point>();
            pointList.Add(new Point(0 , 0));
            pointList.Add(new Point(0 , 8));       
            pointList.Add(new Point(0 , 16));
            pointList.Add(new Point(8, 0));
            pointList.Add(new Point(8, 8));
            pointList.Add(new Point(8, 16));

            // Any format other than 4bpp indexed yields an empty list.
            if (bmp.PixelFormat != PixelFormat.Format4bppIndexed)
            {
                // アウト
                return list;
            }

            // Eight frames 16 pixels apart, six tiles each, make 48 tiles in all.
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    SNES4BPP baseSNES4BPP = new SNES4BPP();
                    baseSNES4BPP.ImportBitmap(bmp, new Point(i * 16 + pointList[j].X, pointList[j].Y));                    
                    list.Add(baseSNES4BPP);
                }
            }

            return list;
        }
    }
}
