/*
 * Represents one 8×8 SNES 4-bits-per-pixel tile as a 4bpp indexed Bitmap and converts between the
 * 32-byte planar SNES layout and that bitmap. The constructor builds the bitmap, applies a
 * 16-colour palette and decodes the bytes through SetBits; ImportBitmap and ImportBitmapFrom8BPP
 * instead replace the bitmap with pixels cut from a larger image, and EncodeSNES4BPPS turns the
 * current bitmap back into 32 bytes. Comparison helpers test whether another tile equals this one
 * as-is or flipped, and Get4XBitmap draws an enlarged copy. Pixel access works on a managed copy
 * of the bytes between LockBits and UnlockBits.
 */
namespace PluginBase {
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;
    using System.Linq;

    public class SNES4BPP {
        /// <summary>
        /// A tile is 8 rows by 4 bit planes, one byte per plane per row, so 8 × 4 = 32 bytes.
        /// </summary>
        public static readonly int DataSize = 32;
        public static readonly int basewidth = 8;
        public static readonly int baseheight = 8;

        public static readonly int Colors4BPP = 16;
        public static readonly int Colors8BPP = 128;

        /// <summary>
        /// Width and Height set the size of every bitmap this class creates.
        /// </summary>
        protected Bitmap bm;
        protected int Width = 8;
        protected int Height = 8;
        protected int Images = 1;
        protected int UnitSize = 8;

        /// <summary>
        /// Leaves bm null, so EncodeSNES4BPPS returns 32 zero bytes and Set4BPPPalette returns
        /// false; methods that go through GetBitmap need ImportBitmap or ImportBitmapFrom8BPP to
        /// create a bitmap first.
        /// </summary>
        public SNES4BPP() {}

        public SNES4BPP(ByteArrayList ar, int startpos, Color[] colors) {
            // The bitmap must exist before Set4BPPPalette, which changes nothing when bm is null;
            // a null colors array also skips the palette.
            this.bm = new Bitmap(this.Width, this.Height, PixelFormat.Format4bppIndexed);

            this.Set4BPPPalette(colors);
            // Decodes the tile at startpos into the top-left corner with no palette offset, no
            // flip and no transparency.
            this.SetBits(ar, startpos, 0, 0, 0, 0, false);

            return;
        }

        /// <summary>
        /// すべて　0 の SNES4BPP を生成
        /// </summary>
        public static SNES4BPP GetAllZero() {
            // Passes null colours, so no palette is set and only the pixel indices come from the
            // bytes.
            return new SNES4BPP(new ByteArrayList(DataSize), 0, null);
        }
        
        /// <summary>
        /// (ビット単位で)SNES4BPP クラスに数値をセットする。
        /// </summary>
        protected virtual void SetBits(ByteArrayList ar, int startpos, int bmleft, int bmtop, int clstart, int rotate,bool transparent) {
            Rectangle rect = new Rectangle(0, 0, this.bm.Width, this.bm.Height);
            // The current pixels are read first so nibbles this call does not write keep their
            // values, which the transparent mode relies on.
            BitmapData data = this.bm.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format4bppIndexed);
            IntPtr ptr = data.Scan0;
            int length = data.Stride * this.bm.Height;
            byte[] pixels = new byte[length];
            Marshal.Copy(ptr, pixels, 0, length);

            // bmtop picks the first destination row; each tile row then advances one stride.
            int bmp_pos = bmtop * data.Stride;

            // ここからbitmapデータセット
            for (int height = 0;height < baseheight;height++) {
                // Row h of planes 0 and 1 is at bytes 2h and 2h+1, and of planes 2 and 3 at 2h+16
                // and 2h+17; row 3 reads bytes 6, 7, 22 and 23.
                int CC0 = ar.Get1Byte(startpos + height * 2);
                int CC1 = ar.Get1Byte(startpos + height * 2 +  1);
                int CC2 = ar.Get1Byte(startpos + height * 2 + 16);
                int CC3 = ar.Get1Byte(startpos + height * 2 + 17);

                // Bit 1 of rotate flips vertically by reading source row 7-h for destination row
                // h.
                if ((rotate & 2) == 2) {
                    CC0 = ar.Get1Byte(startpos + (7 - height) * 2);
                    CC1 = ar.Get1Byte(startpos + (7 - height) * 2 + 1);
                    CC2 = ar.Get1Byte(startpos + (7 - height) * 2 + 16);
                    CC3 = ar.Get1Byte(startpos + (7 - height) * 2 + 17);
                }


                // Two pixels share a byte, so bmleft becomes a byte offset plus an odd flag;
                // bmleft 3 gives byte 1 with pixe_odd 1, so width 0 lands in the low nibble of
                // byte 1, which is column 3.
                int pixe_pos = bmleft / 2;

                int pixe_odd = 0;
                if (bmleft % 2 == 1) pixe_odd = 1;

                for (int width = 0;width < basewidth;width++) {
                    // Bit 7-width of each plane byte supplies one bit of the colour index, plane 0
                    // lowest, so the leftmost pixel comes from each byte's top bit; CC0=0x80,
                    // CC1=0x80, CC2=CC3=0 makes pixel 0 index 3 before clstart is added.
                    int pixval = (((CC0 >> (7 - width)) &1) << 0) +
                                    (((CC1 >> (7 - width)) &1) << 1) + 
                                    (((CC2 >> (7 - width)) &1) << 2) +
                                    (((CC3 >> (7 - width)) &1) << 3) +
                                    clstart;

                    // Transparency is judged after adding clstart, so any multiple of 16 is
                    // skipped: clstart 16 with index 0 gives 16 and is not drawn.
                    if (transparent && pixval % 0x10 == 0) {	// 透過させる場合で、色が 0 (0-15) の場合
                        continue;
                    }

                    int targetpos = 0;
                    byte targetvalue = 0;
                    // Bit 0 of rotate flips horizontally by writing to tile column 7-width instead
                    // of width.
                    switch (rotate & 1) {
                        case 0 :
                            targetpos = bmp_pos + pixe_pos + (width + pixe_odd) / 2;

                            targetvalue = pixels[targetpos];
                            // An odd column goes to the low nibble and an even one to the high
                            // nibble, keeping the byte's other nibble.
                            if (((width + pixe_odd) % 2) == 1) {
                                // With transparency on, a destination nibble that is already
                                // non-zero is left alone, so pixels drawn earlier stay over later
                                // ones.
                                if (transparent && ((targetvalue & 0x0f) != 0)) continue;
                                // Only the low 4 bits of pixval are stored, so clstart 16 with
                                // index 3 stores 3; an offset above 15 affects only the
                                // transparency test.
                                targetvalue = (byte)((targetvalue & 0xf0) + (pixval &0x0f));
                            } else {
                                if (transparent && ((targetvalue & 0xf0) != 0)) continue;
                                targetvalue = (byte)((targetvalue & 0x0f) + ((pixval & 0x0f) << 4));
                            }

                            pixels[targetpos] = targetvalue;
                            break;
                        case 1 :
                            targetpos = bmp_pos + pixe_pos + (7 + pixe_odd - width) / 2;

                            targetvalue = pixels[targetpos];
                            if (((7 + pixe_odd - width) % 2) == 1) {
                                if (transparent && ((targetvalue & 0x0f) != 0)) continue;
                                targetvalue = (byte)((targetvalue & 0xf0) + (pixval &0x0f));
                            } else {
                                if (transparent && ((targetvalue & 0xf0) != 0)) continue;
                                targetvalue = (byte)((targetvalue & 0x0f) + ((pixval & 0x0f) << 4));
                            }
                            pixels[targetpos] = targetvalue;
                            break;
                    }
                }
                bmp_pos += data.Stride;


            }

            // The edited bytes are written back before UnlockBits so the changes reach the bitmap.
            Marshal.Copy(pixels, 0, ptr, length);
            this.bm.UnlockBits(data);

            return;
        }


        /// <summary>
        /// bitmap から 1 タイルをインポート
        /// </summary>
        public bool ImportBitmap(Bitmap bmporg, Point pt) {
            // Any format other than 4bpp indexed returns false and leaves bm unchanged.
            if (bmporg.PixelFormat != PixelFormat.Format4bppIndexed) return false;

            // ビットマップデータオブジェクトを作成

            Rectangle rectorg = new Rectangle(0, 0, bmporg.Width, bmporg.Height);
            BitmapData dataorg = bmporg.LockBits(rectorg, ImageLockMode.ReadOnly, PixelFormat.Format4bppIndexed);

            // bm is replaced by a fresh 8×8 bitmap, so the palette set by the constructor is not
            // kept.
            this.bm = new Bitmap(this.Width, this.Height, PixelFormat.Format4bppIndexed);

            Rectangle rect = new Rectangle(0, 0, this.bm.Width, this.bm.Height);
            BitmapData data = this.bm.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format4bppIndexed);

            // BYTE配列を作成 1Byte に 2px 分の値が入っている
            IntPtr ptrorg = dataorg.Scan0;
            IntPtr ptr = data.Scan0;

            byte[] pixelsorg = new byte[dataorg.Stride * bmporg.Height];
            byte[] pixels = new byte[data.Stride * this.bm.Height];

            Marshal.Copy(ptrorg, pixelsorg, 0, dataorg.Stride * bmporg.Height);
            Marshal.Copy(ptr, pixels, 0, data.Stride * this.bm.Height);

            for (int j = 0;j < SNES4BPP.baseheight;j++) {
                // Each source row gives 4 bytes (8 pixels) starting at byte pt.X/2; an odd pt.X
                // rounds down, so the tile starts one column to the left. Rows pt.Y to pt.Y+7 and
                // those bytes must lie inside the source.
                int targetpos = dataorg.Stride * (pt.Y + j) + (pt.X)/2;		// 8 ppx / 2 = 4 byte
                Array.Copy(pixelsorg, targetpos, pixels, data.Stride * j, SNES4BPP.basewidth / 2);
            }

            Marshal.Copy(pixels, 0, ptr, pixels.Length);

            bmporg.UnlockBits(dataorg);
            this.bm.UnlockBits(data);


            return true;
        }



        /// <summary>
        /// 8BPP Bitmap から 1 タイルをインポート
        /// </summary>
        public bool ImportBitmapFrom8BPP(Bitmap bmporg, Point pt) {
            // Accepts only 8bpp indexed sources, which hold one byte per pixel.
            if (bmporg.PixelFormat != PixelFormat.Format8bppIndexed) return false;

            // ビットマップデータオブジェクトを作成

            Rectangle rectorg = new Rectangle(0, 0, bmporg.Width, bmporg.Height);
            BitmapData dataorg = bmporg.LockBits(rectorg, ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);

            this.bm = new Bitmap(this.Width, this.Height, PixelFormat.Format4bppIndexed);

            Rectangle rect = new Rectangle(0, 0, this.bm.Width, this.bm.Height);
            BitmapData data = this.bm.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format4bppIndexed);

            // BYTE配列を作成 1Byte に 1px,4byte 分の値が入っている
            IntPtr ptrorg = dataorg.Scan0;
            IntPtr ptr = data.Scan0;

            byte[] pixelsorg = new byte[dataorg.Stride * bmporg.Height];
            byte[] pixels = new byte[data.Stride * this.bm.Height];

            Marshal.Copy(ptrorg, pixelsorg, 0, dataorg.Stride * bmporg.Height);
            Marshal.Copy(ptr, pixels, 0, data.Stride * this.bm.Height);

            int targetpos = pt.Y * dataorg.Stride + pt.X;

            for (int j = 0;j < SNES4BPP.baseheight;j++) {
                for (int i = 0;i < SNES4BPP.basewidth;i++) {
                    // Keeping the low nibble maps index 0x23 to 3.
                    int tmp = pixelsorg[targetpos + i + dataorg.Stride * j] % 0x10;		// 8BPP で 0 から 15 がパレット 0 、0x10 から 0x1f がパレット 1 なので
                    int targetvalue = pixels[i / 2 + j * data.Stride];
                    // Even columns fill the high nibble and odd ones the low nibble, the same
                    // layout SetBits writes.
                    if (i % 2 == 0) {
                        targetvalue = ((targetvalue & 0x0F)) + (tmp << 4);
                    } else {
                        targetvalue = ((targetvalue & 0xF0)) + (tmp);
                    }
                    pixels[i / 2 + j * data.Stride] = (byte)targetvalue;
                }
            }

            Marshal.Copy(pixels, 0, ptr, pixels.Length);

            bmporg.UnlockBits(dataorg);
            this.bm.UnlockBits(data);
            return true;
        }

        /// <summary>
        /// SNES 4BPP (32byte) に変換
        /// </summary>
        public ByteArrayList EncodeSNES4BPPS() {
            // Starts from 32 zero bytes so Set1Byte has positions to overwrite; with no bitmap
            // these zeros are returned.
            ByteArrayList result = new ByteArrayList();

            for (int i = 0;i < DataSize;i++) {
                result.Add(0x00);
            }


            if (this.bm != null) {

                Rectangle rect = new Rectangle(0, 0, this.bm.Width, this.bm.Height);
                BitmapData data = this.bm.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format4bppIndexed);
                IntPtr ptr = data.Scan0;
                byte[] pixels = new byte[data.Stride * this.bm.Height];
                Marshal.Copy(ptr, pixels, 0, data.Stride * this.bm.Height);



                // Each row is 4 bytes holding pixels 0 to 7, high nibble first. c0 gathers bit 0
                // of every pixel with pixel 0 at bit 7, and c1 to c3 gather bits 1 to 3 the same
                // way; row bytes 0x12,0,0,0 (pixels 1 and 2) give c0 0x80 and c1 0x40.
                for (int i = 0;i < SNES4BPP.baseheight;i++) {
                    int c0 = 0;
                    int c1 = 0;
                    int c2 = 0;
                    int c3 = 0;

                    c0 = ((pixels[i * data.Stride + 0] & 0x01) << 6) + ((pixels[i * data.Stride + 0] & 0x10) << 3) +
                            ((pixels[i * data.Stride + 1] & 0x01) << 4) + ((pixels[i * data.Stride + 1] & 0x10) << 1) +
                            ((pixels[i * data.Stride + 2] & 0x01) << 2) + ((pixels[i * data.Stride + 2] & 0x10) >> 1) +
                            ((pixels[i * data.Stride + 3] & 0x01) << 0) + ((pixels[i * data.Stride + 3] & 0x10) >> 3);

                    c1 = ((pixels[i * data.Stride + 0] & 0x02) << 5) + ((pixels[i * data.Stride + 0] & 0x20) << 2) +
                            ((pixels[i * data.Stride + 1] & 0x02) << 3) + ((pixels[i * data.Stride + 1] & 0x20) << 0) +
                            ((pixels[i * data.Stride + 2] & 0x02) << 1) + ((pixels[i * data.Stride + 2] & 0x20) >> 2) +
                            ((pixels[i * data.Stride + 3] & 0x02) >> 1) + ((pixels[i * data.Stride + 3] & 0x20) >> 4);

                    c2 = ((pixels[i * data.Stride + 0] & 0x04) << 4) + ((pixels[i * data.Stride + 0] & 0x40) << 1) +
                            ((pixels[i * data.Stride + 1] & 0x04) << 2) + ((pixels[i * data.Stride + 1] & 0x40) >> 1) +
                            ((pixels[i * data.Stride + 2] & 0x04) << 0) + ((pixels[i * data.Stride + 2] & 0x40) >> 3) +
                            ((pixels[i * data.Stride + 3] & 0x04) >> 2) + ((pixels[i * data.Stride + 3] & 0x40) >> 5);

                    c3 = ((pixels[i * data.Stride + 0] & 0x08) << 3) + ((pixels[i * data.Stride + 0] & 0x80) >> 0) +
                            ((pixels[i * data.Stride + 1] & 0x08) << 1) + ((pixels[i * data.Stride + 1] & 0x80) >> 2) +
                            ((pixels[i * data.Stride + 2] & 0x08) >> 1) + ((pixels[i * data.Stride + 2] & 0x80) >> 4) +
                            ((pixels[i * data.Stride + 3] & 0x08) >> 3) + ((pixels[i * data.Stride + 3] & 0x80) >> 6);

                    // The planes go to the offsets SetBits reads from, so decoding with no flip or
                    // offset and then encoding gives back the original 32 bytes.
                    result.Set1Byte(i * 2, c0);
                    result.Set1Byte(i * 2 + 1, c1);
                    result.Set1Byte(i * 2 + 16, c2);
                    result.Set1Byte(i * 2 + 17, c3);
                }
                this.bm.UnlockBits(data);

            }
            return result;
        }


        /// <summary>
        /// 4 BPP パレット 16 色を作成。
        /// </summary>
        public bool Set4BPPPalette(Color[] colors) {
            // colors needs at least 16 entries and only the first 16 are used; the method returns
            // false without changes when colors or bm is null or bm is not 4bpp.
            if (colors == null) return false;

            if (this.bm != null && this.bm.PixelFormat == PixelFormat.Format4bppIndexed) {
                ColorPalette pal = this.bm.Palette;
                for (int i = 0;i < SNES4BPP.Colors4BPP;i++) {
                    pal.Entries[i] = colors[i];
                }

                // Palette returns a copy, so the edited palette must be assigned back to take
                // effect.
                this.bm.Palette = pal;
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// True only when every pixel has index 0; palette colours are not considered.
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


            for (int i = 0;i < length; i++) {
                if (pixels[i] != 0x00) {
                    result = false;
                    break;
                }
            }

            bm.UnlockBits(data);
            return result;
        }


        /// <summary>
        /// Compares pixel indices only, not palettes.
        /// </summary>
        public bool IsSame(SNES4BPP tmp) {
            Bitmap thisbmp = this.GetBitmap();
            Bitmap bm = tmp.GetBitmap();

            return CompareBitmaps(thisbmp, bm);
        }


        public bool IsHorizontalInverted(SNES4BPP tmp) {
            // A clone is flipped so this tile's bitmap stays unchanged, and the clone is disposed
            // after the comparison.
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
            // Rotating 180° and then flipping horizontally amounts to a vertical flip.
            thisbmp.RotateFlip(RotateFlipType.Rotate180FlipX);

            bool ret = CompareBitmaps(thisbmp, bm);
            thisbmp.Dispose();
            return ret;
        }


        public bool IsHoriVerInverted(SNES4BPP tmp) {
            Bitmap thisbmp = (Bitmap)this.GetBitmap().Clone();
            Bitmap bm = tmp.GetBitmap();
            // A 180° rotation equals a horizontal plus a vertical flip.
            thisbmp.RotateFlip(RotateFlipType.Rotate180FlipNone);

            bool ret = CompareBitmaps(thisbmp, bm);
            thisbmp.Dispose();
            return ret;
        }


        /// <summary>
        /// The second bitmap is locked with the first one's rectangle and read for the same byte
        /// length, so both must share size; equality is byte-by-byte over the index data.
        /// </summary>
        private bool CompareBitmaps(Bitmap thisbmp, Bitmap tmp) {
            Rectangle rect = new Rectangle(0, 0, thisbmp.Width, thisbmp.Height);
            BitmapData data = thisbmp.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format4bppIndexed);
            BitmapData tdata = tmp.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format4bppIndexed);

            IntPtr ptr = data.Scan0;
            IntPtr tptr = tdata.Scan0;

            int length = data.Stride * thisbmp.Height;
            byte[] pixels = new byte[length];
            byte[] pixels2 = new byte[length];

            Marshal.Copy(ptr, pixels, 0, length);
            Marshal.Copy(tptr, pixels2, 0, length);

            bool result = pixels.SequenceEqual(pixels2);

            thisbmp.UnlockBits(data);
            tmp.UnlockBits(tdata);

            return result;
        }

        /// <summary>
        /// Returns the live bitmap, not a copy, so changes made through it alter this tile.
        /// </summary>
        public Bitmap GetBitmap() {
            return this.bm;
        }

        /// <summary>
        /// Each row is drawn as runs of equal colour, four output pixels per source pixel in both
        /// directions; for a row A A B, reaching x=2 fills x 0 to 7 of the output in colour A.
        /// </summary>
        public Bitmap Get4XBitmap() {
            Bitmap bm_base = GetBitmap();
            Size size_new = new Size();
            size_new.Width = bm_base.Width * 4;
            size_new.Height = bm_base.Height * 4;

            // The output is a new 32×32 bitmap in the default, non-indexed format, since Graphics
            // cannot draw onto an indexed bitmap.
            Bitmap bm = new Bitmap(size_new.Width, size_new.Height);
            using (Graphics g = Graphics.FromImage(bm)) {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;

                Rectangle rect = new Rectangle(0, 0, size_new.Width, size_new.Height);

                int DotByte = 4;

                for (int y = 0;y < bm_base.Height;y++) {
                    Color col = bm_base.GetPixel(rect.Left, y);
                    SolidBrush brs = null;
                    int startx = rect.Left;

                    for (int x = 0;x < bm_base.Width;x++) {
                        if (col != bm_base.GetPixel(x, y)) {
                            brs = new SolidBrush(col);
                            g.FillRectangle(brs, (startx - rect.Left) * DotByte, (y - rect.Top) * DotByte, (x - startx) * DotByte, DotByte);
                            brs.Dispose();
                            col = bm_base.GetPixel(x, y);
                            startx = x;
                        }
                    }

                    // After the scan the last run is painted from its start to the right edge.
                    brs = new SolidBrush(col);
                    g.FillRectangle(brs, (startx - rect.Left) * DotByte, (y - rect.Top) * DotByte, (rect.Right - startx) * DotByte, DotByte);
                    brs.Dispose();
                }
            }
            return bm;
        }


    }
}
