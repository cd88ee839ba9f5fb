/*
 * Draws font glyphs from the ROM into a 1-bit-per-pixel bitmap, 16 glyphs per row.
 * CreateFont(index) reads the glyph size, count and data offset from a FontIndex entry and passes
 * the packed bits to the second overload, which sizes the bitmap and calls SetFont to place each
 * glyph.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using PluginBase;

namespace DQ3SFCPlugin
{
    class DQ36FontBMP : DQ36BMP
    {
        protected PixelFormat pixs = PixelFormat.Format1bppIndexed;
        protected DQ3SFCROMDataSet ds;
        public int GIndex = -1;

        public DQ36FontBMP(DQ3SFCROMDataSet tmpds)
        {
            ds = tmpds;
        }

        public void CreateFont(int index)
        {
            //FontIndex
            BinaryPosition bp = ds.GetBP(DQ36TableNames.FontIndex);
            // Entry fields: data offset from the 2 bytes at +2, width from the high nibble of byte
            // +1, height from bits 2 to 5 of byte +4, glyph count from the low 10 bits at +0.
            int GraphicOffset = ds.ar.Get2Byte(bp.StartPos + bp.ElementSize * index + 2);
            int Width = (ds.ar.Get1Byte(bp.StartPos + bp.ElementSize * index + 1) & 0xF0) >> 4;
            int Height = (ds.ar.Get1Byte(bp.StartPos + bp.ElementSize * index + 4) & 0x3C) >> 2;
            int Count = ds.ar.Get2Byte(bp.StartPos + bp.ElementSize * index) & 0x3FF;
            // Glyph bits are packed with no padding, so the byte count rounds up: width 11, height
            // 12, count 1 is 132 bits, 16 bytes plus 1.
            int TotalSize = Width * Height * Count / 8 + (((Width * Height * Count) % 8) == 0 ? 0 : 1);
            CreateFont(ds.ar.GetRangeAr2(0x10000 + GraphicOffset, TotalSize), Width, Height, Count);
        }
        public void CreateFont(ByteArrayList ar, int width, int height, int count)
        {
            // Up to 16 glyphs make one row as wide as the glyphs; more use 16 columns and count /
            // 16 rounded up rows, so 20 glyphs give 2 rows.
            int TateCount = count / 16 + ((count % 16) == 0 ? 0 : 1);
            if (count > 16)
            {
                bm = new Bitmap(width * 16, height * TateCount, pixs);
            }
            else
            {
                bm = new Bitmap(width * count, height, pixs);
            }
            SetFont(ar, width, height, count);
        }

        /// <summary>
        /// Source bits are read lowest bit first and run on across glyphs with no padding. Pos is
        /// the byte holding the glyph's left edge and nokori its bit offset there; each glyph row
        /// is written from its rightmost pixel leftward. Example: width 12, glyph 3 starts at pixel
        /// 36, so Pos is byte 4, nokori 4, and the first bit lands on pixel 47, the lowest bit of
        /// byte 5.
        /// </summary>
        private void SetFont(ByteArrayList ar, int width, int height, int count)
        {
            Rectangle rect = new Rectangle(0, 0, bm.Width, bm.Height);
            BitmapData bd = bm.LockBits(rect, ImageLockMode.ReadWrite, pixs);
            IntPtr p = bd.Scan0;
            int bytesize = bd.Stride * bm.Height;
            byte[] setScanLines = new byte[bytesize];
            Marshal.Copy(p, setScanLines, 0, bytesize);


            int ArPos = 0;
            int BitPos = 0;
            int Pos = 0;
            int nokori = 0;
            int NowBit = 0;
            int LineCount = width * height;
            int TateCount = 0;
            for (int i = 0; i < count; i++)
            {
                if (i > 0 && i % 16 == 0)
                {
                    TateCount++;
                    Pos = TateCount * bd.Stride * height;
                    nokori = 0;
                }
                else
                {
                    Pos = TateCount * bd.Stride * height + (i % 16) * width / 8;
                    nokori = (i % 16)* width % 8;
                }

                int PixelPos = Pos;
                NowBit = nokori + width - 1;


                for (; NowBit >= 8; NowBit -= 8)
                {
                    PixelPos++;
                }

                int nn = 0;

                for (int n = 0; n < LineCount; n++)
                {
                    if ((ar.Get1Byte(ArPos) >> BitPos & 0x1) == 1)
                    {
                        // In 1bpp the highest bit is the leftmost pixel, hence 7 - NowBit.
                        setScanLines[PixelPos] += (byte)(1 << (7 - NowBit));
                    }
                    BitPos++;
                    if (BitPos == 8)
                    {
                        BitPos = 0;
                        ArPos++;
                    }
                    NowBit--;
                    if (NowBit < 0)
                    {
                        NowBit = 7;
                        PixelPos--;
                    }

                    // At the end of each glyph row, restarts at the same place on the next scan
                    // line.
                    if ((n % width) == (width - 1))
                    {
                        nn++;
                        PixelPos = bd.Stride * nn + Pos;
                        NowBit = nokori + width - 1;

                        for (; NowBit >= 8; NowBit -= 8)
                        {
                            PixelPos++;
                        }
                    }
                }

            }

            // Copies the filled buffer back before unlocking; the edits were made to the managed
            // copy only.
            Marshal.Copy(setScanLines, 0, p, bytesize);
            bm.UnlockBits(bd);

            return;
        }
    }
}
