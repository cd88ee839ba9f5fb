/*
 * Decodes a 16-byte SNES 2bpp tile into an 8×8 4bpp indexed bitmap, then compares that bitmap with
 * SNES4BPP tiles or draws it enlarged. The constructor creates the bitmap and installs a 16-color
 * palette before it calls SetBits, which locks the bitmap, unpacks two bit planes per row into
 * nibbles and copies the buffer back before unlocking. The flip checks flip a clone of this tile's
 * bitmap with RotateFlip and compare raw index bytes, so palettes play no part. Get4XBitmap reads
 * colors through the palette and paints each pixel as a 4×4 block.
 */
namespace PluginBase {
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;
    using System.Linq;

    /// <summary>
    /// A 2bpp tile: 16 bytes, holding plane 0 and plane 1 for each row as byte pairs. It is stored
    /// in a 4bpp indexed bitmap, so the nibble packing and flips work the same way as in SNES4BPP.
    /// </summary>
    public class SNES2BPP {
        /// <summary>
        /// Eight rows times two plane bytes per row.
        /// </summary>
        public static readonly int DataSize = 16;
        protected static readonly int basewidth = 8;
        protected static readonly int baseheight = 8;

        public static readonly int Colors2BPP = 4;
        public static readonly int Colors4BPP = 16;
        public static readonly int Colors8BPP = 128;

        protected Bitmap bm;
        protected int Width = 8;
        protected int Height = 8;
        protected int Images = 1;
        protected int UnitSize = 8;

        public SNES2BPP() {}

        public SNES2BPP(ByteArrayList ar, int startpos, Color[] colors) {
            // Width and Height fix the bitmap at 8×8. Each row is 4 bytes of packed nibbles, so
            // SetBits can index it by Stride.
            this.bm = new Bitmap(this.Width, this.Height, PixelFormat.Format4bppIndexed);

            // colors must hold 16 entries and must not be null, because this method has no null
            // check.
            this.Set2BPPPalette(colors);
            this.SetBits(ar, startpos, 0, 0, 0, 0, false);

            return;
        }


        /// <summary>
        /// (ビット単位で)SNES2BPP クラスに数値をセットする。
        /// </summary>
        protected virtual void SetBits(ByteArrayList ar, int startpos, int bmleft, int bmtop, int clstart, int rotate, bool transparent) {
            // rotate bit 0 flips horizontally and bit 1 flips vertically, so 3 does both. bmleft
            // and bmtop are pixel offsets, and the tile must fit inside the bitmap.
            Rectangle rect = new Rectangle(0, 0, this.bm.Width, this.bm.Height);
            BitmapData data = null;
            IntPtr ptr = IntPtr.Zero;
            int length = 0;
            byte[] pixels = null;

            try {
                data = this.bm.LockBits(rect, ImageLockMode.ReadWrite, this.bm.PixelFormat);
                ptr = data.Scan0;
                // Rows are Stride bytes apart, and Stride includes padding up to a multiple of 4
                // bytes, so length covers the padding too.
                length = data.Stride * this.bm.Height;
                pixels = new byte[length];
                Marshal.Copy(ptr, pixels, 0, length);

                // Byte offset of the tile's top row.
                int bmp_pos = bmtop * data.Stride;

                // ここからbitmapデータセット
                for (int height = 0;height < baseheight;height++) {
                    // Row n comes from bytes 2n and 2n+1. For example, row 7 uses bytes 14 and 15.
                    int CC0 = ar.Get1Byte(startpos + height * 2);
                    int CC1 = ar.Get1Byte(startpos + height * 2 + 1);

                    // A vertical flip reads source row 7-n into destination row n. For example,
                    // destination row 0 takes bytes 14 and 15.
                    if ((rotate & 2) == 2) {
                        CC0 = ar.Get1Byte(startpos + (7 - height) * 2);
                        CC1 = ar.Get1Byte(startpos + (7 - height) * 2 + 1);
                    }


                    // pixe_pos is the byte column where the tile starts. pixe_odd moves every
                    // pixel into the other nibble when bmleft is odd.
                    int pixe_pos = bmleft / 2;

                    int pixe_odd = 0;
                    if (bmleft % 2 == 1) pixe_odd = 1;

                    for (int width = 0;width < basewidth;width++) {
                        // Bit 7 of each plane byte is the leftmost pixel. If bit 7 is set in CC1
                        // only and clstart is 4, pixval = 2 + 4 = 6.
                        int pixval = (((CC0 >> (7 - width)) & 1) << 0) +
                                        (((CC1 >> (7 - width)) & 1) << 1) +
                                        clstart;

                        // Here only a pixel whose plane bits are both 0 is skipped, since that is
                        // the only case where pixval equals clstart.
                        if (transparent && pixval == clstart) continue;	// 透過パレットの場合

                        int targetpos = 0;
                        byte targetvalue = 0;

                        switch (rotate & 1) {
                            case 0:
                                // With bmleft 0, width 3 gives byte 1 and parity 1, so the low
                                // nibble. With bmleft 1, width 0 gives byte 0 and parity 1, so
                                // pixel 0 lands in pixel column 1.
                                targetpos = bmp_pos + pixe_pos + (width + pixe_odd) / 2;

                                targetvalue = pixels[targetpos];
                                if (((width + pixe_odd) % 2) == 1) {
                                    // In transparent mode a nonzero nibble that is already there
                                    // is kept, so pixels drawn earlier stay on top.
                                    if (transparent && ((targetvalue & 0x0f) != 0)) continue;
                                    // Only the low 4 bits of pixval are stored. With clstart 0x14,
                                    // pixval 0x15 is stored as 5.
                                    targetvalue = (byte)((targetvalue & 0xf0) + (pixval & 0x0f));
                                } else {
                                    if (transparent && ((targetvalue & 0xf0) != 0)) continue;
                                    targetvalue = (byte)((targetvalue & 0x0f) + ((pixval & 0x0f) << 4));
                                }

                                pixels[targetpos] = targetvalue;
                                break;
                            case 1:
                                // A horizontal flip writes source column w to destination column
                                // 7-w. With bmleft 0, width 0 goes to byte 3, low nibble.
                                targetpos = bmp_pos + pixe_pos + (7 + pixe_odd - width) / 2;

                                targetvalue = pixels[targetpos];
                                if (((7 + pixe_odd - width) % 2) == 1) {
                                    if (transparent && ((targetvalue & 0x0f) != 0)) continue;
                                    targetvalue = (byte)((targetvalue & 0xf0) + (pixval & 0x0f));
                                } else {
                                    if (transparent && ((targetvalue & 0xf0) != 0)) continue;
                                    targetvalue = (byte)((targetvalue & 0x0f) + ((pixval & 0x0f) << 4));
                                }
                                pixels[targetpos] = targetvalue;
                                break;
                        }
                    }
                    // Moves down one row of bytes.
                    bmp_pos += data.Stride;
               }
            } finally {
                // The edited buffer is written back to the locked memory before UnlockBits, so the
                // changes reach the bitmap.
                Marshal.Copy(pixels, 0, ptr, length);
                this.bm.UnlockBits(data);
            }
            return;
        }

        /// <summary>
        /// 4 BPP パレット 16 色を作成。
        /// </summary>
        public bool Set2BPPPalette(Color[] colors) {
            // Returns false and changes nothing when there is no bitmap or it is not 4bpp indexed.
            // colors must have at least 16 entries.
            if (this.bm != null && this.bm.PixelFormat == PixelFormat.Format4bppIndexed) {
                ColorPalette pal = this.bm.Palette;
                for (int i = 0;i < SNES2BPP.Colors4BPP;i++) {
                    pal.Entries[i] = colors[i];
                }

                // Bitmap.Palette returns a copy, so the edited palette only takes effect once it
                // is assigned back here.
                this.bm.Palette = pal;
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// True only when every index byte, row padding included, is 0. The palette is ignored.
        /// </summary>
        public bool IsAllZero() {
            bool result = true;
            Bitmap bm = this.GetBitmap();
            Rectangle rect = new Rectangle(0, 0, bm.Width, bm.Height);
            BitmapData data = bm.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format4bppIndexed);
            IntPtr ptr = data.Scan0;
            int length = data.Stride * bm.Height;
            byte[] pixels = new byte[length];
            Marshal.Copy(ptr, pixels, 0, length);


            for (int i = 0;i < length;i++) {
                if (pixels[i] != 0x00) {
                    result = false;
                    break;
                }
            }

            bm.UnlockBits(data);
            return result;
        }

        /// <summary>
        /// Compares against a SNES4BPP using raw index bytes only.
        /// </summary>
        public bool IsSame(SNES4BPP tmp) {
            // Both tiles hold 4bpp indexed bitmaps, so the comparison works across the two tile
            // types.
            Bitmap thisbmp = this.GetBitmap();
            Bitmap bm = tmp.GetBitmap();

            return CompareBitmaps(thisbmp, bm);
        }


        public bool IsHorizontalInverted(SNES4BPP tmp) {
            // The bitmap is cloned so that RotateFlip leaves this tile as it was. The clone is
            // disposed after the comparison.
            Bitmap thisbmp = (Bitmap)this.GetBitmap().Clone();
            Bitmap bm = tmp.GetBitmap();
            thisbmp.RotateFlip(RotateFlipType.RotateNoneFlipX);

            bool ret = CompareBitmaps(thisbmp, bm);
            thisbmp.Dispose();
            return ret;
        }



        public bool IsVerticalInverted(SNES4BPP tmp) {
            Bitmap thisbmp = (Bitmap)this.GetBitmap().Clone();
            Bitmap bm = tmp.GetBitmap();
            // Rotating by 180 degrees and then flipping X gives a pure vertical flip.
            thisbmp.RotateFlip(RotateFlipType.Rotate180FlipX);

            bool ret = CompareBitmaps(thisbmp, bm);
            thisbmp.Dispose();
            return ret;
        }


        public bool IsHoriVerInverted(SNES4BPP tmp) {
            Bitmap thisbmp = (Bitmap)this.GetBitmap().Clone();
            Bitmap bm = tmp.GetBitmap();
            // Rotating by 180 degrees is the same as flipping both horizontally and vertically.
            thisbmp.RotateFlip(RotateFlipType.Rotate180FlipNone);

            bool ret = CompareBitmaps(thisbmp, bm);
            thisbmp.Dispose();
            return ret;
        }


        private bool CompareBitmaps(Bitmap thisbmp, Bitmap tmp) {
            Rectangle rect = new Rectangle(0, 0, thisbmp.Width, thisbmp.Height);
            BitmapData data = thisbmp.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format4bppIndexed);
            // The second bitmap is locked with thisbmp's rectangle, so it must be at least as
            // large.
            BitmapData tdata = tmp.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format4bppIndexed);

            IntPtr ptr = data.Scan0;
            IntPtr tptr = tdata.Scan0;

            int length = data.Stride * thisbmp.Height;
            byte[] pixels = new byte[length];
            byte[] pixels2 = new byte[length];

            Marshal.Copy(ptr, pixels, 0, length);
            Marshal.Copy(tptr, pixels2, 0, length);

            // Unlocking before the comparison is fine, because the arrays are managed copies.
            thisbmp.UnlockBits(data);
            tmp.UnlockBits(tdata);

            // Compares every byte, stride padding included.
            return pixels.SequenceEqual(pixels2);
        }

        public Bitmap GetBitmap() {
            return this.bm;
        }

        public Bitmap Get4XBitmap() {
            Bitmap bm_base = GetBitmap();
            Size size_new = new Size();
            size_new.Width = bm_base.Width * 4;
            size_new.Height = bm_base.Height * 4;

            // The output uses the default pixel format rather than an indexed one, so colors are
            // drawn through Graphics.
            Bitmap bm = new Bitmap(size_new.Width, size_new.Height);
            using (Graphics g = Graphics.FromImage(bm)) {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;

                Rectangle rect = new Rectangle(0, 0, size_new.Width, size_new.Height);

                // Scale factor: each source pixel becomes a 4×4 block.
                int DotByte = 4;

                for (int y = 0;y < bm_base.Height;y++) {
                    Color col = bm_base.GetPixel(rect.Left, y);
                    SolidBrush brs = null;
                    int startx = rect.Left;

                    for (int x = 0;x < bm_base.Width;x++) {
                        // When the color changes, the run from startx up to x is filled. For
                        // example, colors A A B give one 8-pixel-wide fill for A.
                        if (col != bm_base.GetPixel(x, y)) {
                            brs = new SolidBrush(col);
                            g.FillRectangle(brs, (startx - rect.Left) * DotByte, (y - rect.Top) * DotByte, (x - startx) * DotByte, DotByte);
                            brs.Dispose();
                            col = bm_base.GetPixel(x, y);
                            startx = x;
                        }
                    }

                    brs = new SolidBrush(col);
                    // The last run is filled up to rect.Right, which is 32, and the part beyond
                    // the 32-pixel image is clipped.
                    g.FillRectangle(brs, (startx - rect.Left) * DotByte, (y - rect.Top) * DotByte, (rect.Right - startx) * DotByte, DotByte);
                    brs.Dispose();
                }
            }
            return bm;
        }
    }
}
