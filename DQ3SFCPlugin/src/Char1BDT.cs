/*
 * Maps single-byte character codes to display strings and back. The constructor fills codes 0–255
 * with private-use placeholders, and ReplaceFontTable then overwrites entries from Value/Disp
 * rows. The conversion methods read whatever the map holds at call time, so real characters appear
 * only after ReplaceFontTable has run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PluginBase;

namespace DQ3SFCPlugin
{
    //1バイト文字コード⇔文字の変換テーブル
    public class Char1BDT : Dictionary<int, string>
    {
        /// <summary>
        /// 文字データは持たないので、既定では各コードを私用領域の1文字 (U+E000 + コード) に対応させる。
        /// 実際の文字は小フォント差分テーブルから ReplaceFontTable で上書きする。
        /// </summary>
        public Char1BDT()
        {
            for (int i = 0; i < 256; i++)
            {
                Add(i, ((char)(0xE000 + i)).ToString());
            }
        }

        public string ConvertToString(int code)
        {
            if (ContainsKey(code))
            {
                return this[code];
            }
            // Fallback for a code not in the map: 300 gives "[12C]", because X2 sets a minimum
            // width of two hex digits rather than a fixed one.
            return "[" + code.ToString("X2") + "]";
        }

        /// <summary>
        /// 1文字、または "[XX]" 形式のコードをバイト値に変換する。変換できなければ例外を投げる。
        /// </summary>
        public int ConvertToByte(string str)
        {
            // This is a linear search by value. If several codes share a string, the pair that
            // enumeration reaches first wins, and a code mapped to text like "[41]" matches here
            // before the bracket parse below.
            foreach (KeyValuePair<int, string> pair in this)
                if (pair.Value == str) return pair.Key;
            // "[7F]" parses as hex to 127; non-hex digits such as "[ZZ]" make Convert.ToByte throw
            // instead of reaching the throw below.
            if (str.Length == 4 && str.StartsWith("[") && str.EndsWith("]"))
                return Convert.ToByte(str.Substring(1, 2), 16);
            throw new Exception();
        }

        /// <summary>
        /// 行 i がコード i になる表 (Value, Disp)
        /// </summary>
        public DataTable ConvertToDataTable()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Value", typeof(int));
            dt.Columns.Add("Disp", typeof(string));
            for (int i = 0; i < 256; i++)
            {
                dt.Rows.Add(i, ConvertToString(i));
            }
            return dt;
        }

        /// <summary>
        /// 差分テーブルの各行 (Value=コード, Disp=文字) で既定の文字を置き換える
        /// </summary>
        public void ReplaceFontTable(PreDefinedDT pdt)
        {
            foreach (DataRow dr in pdt.Rows)
            {
                this[(int)dr["Value"]] = (string)dr["Disp"];
            }
        }
    }
}
