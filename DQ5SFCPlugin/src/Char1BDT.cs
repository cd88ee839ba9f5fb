using System;
using System.Collections.Generic;

namespace DQ5SFCPlugin
{
    //1バイト文字コード→文字の変換テーブル (表示用)
    public class Char1BDT : Dictionary<int, string>
    {
        /// <summary>
        /// 文字データは持たないので、ページ (0: 接頭なし, 1: 0x83 の後, 2: 0x84 の後) とコードの組ごとに
        /// 私用領域の1文字 (U+E000 + ページ * 256 + コード) を割り当てる。
        /// </summary>
        public Char1BDT()
        {
            for (int i = 0; i < 256 * 3; i++)
            {
                Add(i, ((char)(0xE000 + i)).ToString());
            }
        }

        public string ConvertToString(int b)
        {
            return ConvertToString(b, 0);
        }

        public string ConvertToString(int b, int page)
        {
            if (ContainsKey(page * 256 + b))
            {
                return this[page * 256 + b];
            }
            return "[" + b.ToString("X2") + "]";
        }
    }
}
