/*
 * Extends a byte list with helpers for reading and writing little-endian integers of one to three
 * bytes, bit fields inside a three-byte window, big-endian writes, range copies and replacements,
 * and a sequence search. The fixed-width getters and setters all go through the private GetValue
 * and SetValue pair, and the bit-field methods build on Get3Byte and Set3Byte. Setters overwrite
 * existing bytes in place and never grow the list, so callers must size it first, for example with
 * the count constructors. The Insert, Add and SetBytes methods change its length.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace PluginBase
{
    public class ByteArrayList : List<Byte>
    {
        public ByteArrayList()
            : base()
        {
        }

        /// <summary>
        /// Fills the list with count zero bytes so the in-place setters have room to write. A count
        /// of zero or less leaves it empty.
        /// </summary>
        public ByteArrayList(int count)
            : base()
        {
            for (int i = 0; i < count; i++)
                this.Add(0x00);
        }

        /// <summary>
        /// Like the count constructor, but every byte is val.
        /// </summary>
        public ByteArrayList(int count, Byte val)
            : base()
        {
            for (int i = 0; i < count; i++)
                this.Add(val);
        }

        #region private関数

        /// <summary>
        /// 指定した位置、長さから値を取得
        /// </summary>
        private int GetValue(int pos, int length)
        {
            // A range running past the end yields 0 rather than an exception, so a result of 0 can
            // also mean the bytes are missing.
            if ((pos + length) > this.Count) return 0;

            // Assembles the value little-endian, shifting each later byte eight bits further left:
            // bytes 0x34 then 0x12 give 0x1234.
            int value = this[pos];
            for (int i = 1; i < length; i++)
                value += (this[pos + i] << (i * 8));

            return value;
        }

        /// <summary>
        /// 指定した位置、長さに値を設定
        /// </summary>
        private void SetValue(int pos, int length, int value)
        {
            // Writes length bytes low byte first over existing entries, so 0x123456 with length 3
            // becomes 0x56 0x34 0x12. Bits above length bytes are dropped, and the target range
            // must already exist because the indexer is used.
            Byte bValue = (Byte)(value & 0xFF);
            this[pos] = bValue;

            for (var i = 1; i < length; i++)
            {
                bValue = (Byte)((value >> (i * 8)) & 0xFF);
                this[pos + i] = bValue;
            }
        }

        /// <summary>
        /// 指定した位置、長さに値を設定
        /// </summary>
        private void SetValueAsBigEndian(int pos, int length, int value)
        {
            // i counts down through the byte shifts while j walks forward through the positions,
            // so 0x123456 with length 3 is written as 0x12 0x34 0x56.
            int j = 0;
            for (var i = length - 1; i >= 0; i--)
            {
                var bValue = (Byte)((value >> (i * 8)) & 0xFF);
                this[pos + j] = bValue;
                j++;
            }
        }

        #endregion

        #region bit

        /// <summary>
        /// ビット位置、ビット長さから値を取得
        /// </summary>
        public int GetValue(int bytepos, int bitpos, int bitsize) //actually this should be called Get3ByteValue
        {
            // Reads the three bytes at bytepos as one little-endian value, shifts the field down
            // by bitpos and masks off bitsize bits. Bytes 0xF0 0x0F 0x00 give 0x000FF0, and bitpos
            // 4 with bitsize 8 then returns 0xFF.
            if (bitsize > 24) throw new OverflowException();
            return ((this.Get3Byte(bytepos) >> bitpos) & ((int)Math.Pow(2, bitsize) - 1));
        }

        /// <summary>
        /// ビット位置、ビット長さに値を設定する
        /// </summary>
        public void SetValue(int bytepos, int bitpos, int bitsize, uint val) //actually this should be called Set3ByteValue
        {
            if (bitsize > 24) throw new OverflowException();
            // Rejects a val that needs more than bitsize bits; with bitsize 8 the limit is 255.
            if ((int)Math.Pow(2, bitsize) - 1 < val) throw new OverflowException();

            int b = 0;
            int v = (int)val;

            // This is a read-modify-write of the three-byte window. Subtracting the masked bits
            // clears just the field, since those bits are set in b, and adding the shifted val
            // cannot carry into neighbouring bits. With b 0x000FF0, bitpos 4, bitsize 8 and val
            // 0x12, the field 0xFF0 is removed and 0x120 added, leaving bytes 0x20 0x01 0x00.
            b = GetValue(bytepos, 3);
            v <<= bitpos;

            b -= ((b & (((int)Math.Pow(2, bitsize) - 1) << bitpos)));
            b += v;

            Set3Byte(bytepos, b);
        }

        #endregion

        #region 1 Byte

        /// <summary>
        /// ListをByteで見たとき、指定した位置のByte値を取得
        /// </summary>
        public Byte Get1Byte(int pos)
        {
            // Returns the byte at pos, or 0 when pos is at or past the end.
            return (this.GetValue(pos, 1) < 0x100 ? (Byte)this.GetValue(pos, 1) : byte.MaxValue);
        }

        /// <summary>
        /// ListをByteで見たとき、指定した位置のByte値をsbyteで取得
        /// </summary>
        public sbyte Get1ByteSByte(int pos)
        {
            // Reinterprets the byte as signed, so 0xFF reads as -1.
            return (sbyte)this.GetValue(pos, 1);
        }

        /// <summary>
        /// ListをByteで見たとき、指定した位置にByte値を設定
        /// </summary>
        public void Set1Byte(int pos, Byte value)
        {
            this.SetValue(pos, 1, value);
        }

        /// <summary>
        /// ListをByteで見たとき、指定した位置にByte値を設定
        /// </summary>
        public void Set1Byte(int pos, int value)
        {
            // Only the low eight bits of value are stored.
            this.SetValue(pos, 1, value);
        }

        public void Set1ByteSByte(int pos, sbyte value)
        {
        }

        public void Set1ByteSByte(int pos, int value)
        {
        }

        #endregion

        #region 2 Byte

        /// <summary>
        /// ListをByteで見たとき、指定した位置から2Byteの値を取得
        /// </summary>
        public int Get2Byte(int pos)
        {
            return this.GetValue(pos, 2);
        }

        public short Get2ByteShort(int pos)
        {
            // Reads the two bytes as a signed 16-bit value, so 0xFF 0xFF gives -1 here while
            // Get2Byte gives 65535.
            return (short)this.GetValue(pos, 2);
        }

        /// <summary>
        /// ListをByteで見たとき、指定した位置に2Byteの値を設定
        /// </summary>
        public void Set2Byte(int pos, int value)
        {
            this.SetValue(pos, 2, value);
        }

        /// <summary>
        /// Writes the high byte first, so 0x1234 becomes 0x12 0x34, the reverse of Set2Byte.
        /// </summary>
        public void Set2ByteAsBigEndian(int pos, int value)
        {
            this.SetValueAsBigEndian(pos, 2, value);
        }

        #endregion

        #region 3 Byte

        /// <summary>
        /// 指定した位置から3Byteの値を取得
        /// </summary>
        public int Get3Byte(int pos)
        {
            return this.GetValue(pos, 3);
        }

        /// <summary>
        /// 指定した位置に3Byteの値を設定
        /// </summary>
        public void Set3Byte(int pos, int value)
        {
            this.SetValue(pos, 3, value);
        }

        public void Set3ByteAsBigEndian(int pos, int value)
        {
            this.SetValueAsBigEndian(pos, 3, value);
        }

        #endregion

        #region setbytes

        /// <summary>
        /// Returns an independent copy of count bytes starting at pos, so later edits to either
        /// list do not affect the other.
        /// </summary>
        public ByteArrayList GetRangeAr2(int pos, int count)
        {
            ByteArrayList ar = new ByteArrayList();
            byte[] src = new byte[count];
            this.CopyTo(pos, src, 0, count);
            ar.AddRange(src);
            return ar;
        }

        public void ReplaceBytes(int pos, byte[] newbytes)
        {
            // Overwrites in place byte by byte, so the length stays the same and every target
            // position must already exist.
            for (int i = 0; i < newbytes.Length; i++)
                this.Set1Byte(pos + i, newbytes[i]);
        }

        /// <summary>
        /// 現在のバイト列を同じ長さのバイト列で置き換えます
        /// </summary>
        /// <param name="pos">置き換える位置</param>
        /// <param name="ar">置き換えるバイト列</param>
        public void ReplaceBytes(int pos, ByteArrayList ar)
        {
            // Removing ar.Count bytes and then inserting ar keeps the total length unchanged. If
            // fewer than ar.Count bytes follow pos, RemoveRange throws.
            this.RemoveRange(pos, ar.Count);

            this.InsertRange(pos, ar);
        }

        public void Insert1Byte(int pos, byte val)
        {
            this.Insert(pos, val);
        }

        public void Insert2Byte(int pos, int val)
        {
            // Inserts the low byte at pos and the high byte after it, so the list grows by two
            // with the value stored little-endian.
            this.Insert1Byte(pos, (byte)(val & 0xFF));
            this.Insert1Byte(pos + 1, (byte)(val >> 8));
        }

        public void AddBytes(byte[] val)
        {
            this.AddRange(val);
        }

        public byte[] GetBytes(int start, int len)
        {
            // A zero or negative len yields an empty array.
            byte[] bytes = new byte[len > 0 ? len : 0];
            for (int i = 0; i < len; i++)
                bytes[i] = this[start + i];
            return bytes;
        }

        public byte[] GetBytes()
        {
            return this.GetBytes(0, this.Count);
        }

        public void SetBytes(List<Byte> val)
        {
            // Replaces the whole content with a copy of val.
            this.Clear();
            this.AddRange(val.GetRange(0, val.Count));
        }

        public void SetBytes(byte[] val)
        {
            this.Clear();
            for (int i = 0; i < val.Length; i++)
                this.Add(val[i]);
        }

        #endregion

        #region IndexOf

        public int IndexOf(int start, ByteArrayList ar)
        {

            // Jumps between occurrences of the pattern's first byte with List.IndexOf and checks
            // the full pattern at each one. After a mismatch the scan resumes one past that
            // position, so overlapping matches are found. An empty ar makes Get1Byte(0) return 0
            // and CheckMatch succeed, so the first zero byte at or after start is returned.
            int pos = this.IndexOf(ar.Get1Byte(0), start);
            if (pos == -1) return -1;

            while (pos >= 0 && pos < this.Count)
            {
                if (this.CheckMatch(pos, ar))
                {
                    return pos;
                }
                pos++;
                pos = this.IndexOf(ar.Get1Byte(0), pos);
                if (pos == -1) return -1;
            }

            return -1;
        }

        private bool CheckMatch(int start, ByteArrayList ar)
        {
            for (int i = 0; i < ar.Count; i++)
            {
                // A pattern that would run past the end counts as no match.
                if (start + i >= this.Count)
                {
                    return false;
                }
                if (this[start + i] != ar[i])
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region Compare

        public bool Compare(ByteArrayList ar)
        {
            // Lists are equal only when the lengths match and every byte matches.
            if (this.Count != ar.Count) return false;

            for (int i = 0; i < this.Count; i++)
                if (this[i] != ar[i]) return false;

            return true;
        }
        #endregion
    }
}
