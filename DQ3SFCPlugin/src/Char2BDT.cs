using System;
using System.Collections.Generic;
using System.Data;
using PluginBase;

namespace DQ3SFCPlugin
{
    //2バイト文字コード⇔文字の変換テーブル
    public class Char2BDT : Dictionary<int, string>
    {
        /// <summary>
        /// 文字の無いコード (外字) は Gaiji1 + 16進4桁 + Gaiji2 の7文字で表す。
        /// "[" で始まるので1単位として数えられ、2文字目は16進数字でないので "[XX]" の制御コードと区別できる。
        /// </summary>
        public static string Gaiji1 = "[$";
        public static string Gaiji2 = "]";

        /// <summary>
        /// 文字データは持たないので空で始まり、すべてのコードが外字として表示される。
        /// 実際の文字は大フォント差分テーブルから ReplaceFontTable で追加する。
        /// </summary>
        public Char2BDT()
        {
        }

        public string ConvertToString(int code)
        {
            if (ContainsKey(code))
            {
                return this[code];
            }
            return Gaiji1 + code.ToString("X4") + Gaiji2;
        }

        /// <summary>
        /// 文字をコードに変換する。未知の文字は例外を投げる。
        /// </summary>
        public int ConvertToInt(string ch)
        {
            foreach (KeyValuePair<int, string> pair in this)
                if (pair.Value == ch) return pair.Key;
            throw new Exception();
        }

        /// <summary>
        /// 差分テーブルの各行 (Value=コード, Disp=文字) を登録する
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
