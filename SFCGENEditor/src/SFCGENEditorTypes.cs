/*
 * Starts the editor, holds the ROM data shared across the editor, and provides a managed INI
 * reader and writer plus the small enums and delegate types that connect the search dialog to its
 * host. The INI methods read the whole file again on every call and match section and key names
 * trimmed and case-insensitively. A write always rewrites the whole file as UTF-8. The delegates
 * fix the contract SearchForm uses: the host runs the search, reports results, and moves focus to
 * each result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using PluginBase;

namespace SFCGENEditor
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // SetCompatibleTextRenderingDefault throws if any window already exists, so both
            // settings come before the main form is created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new SFCGENEditorForm());
        }
    }

    /// <summary>
    /// エディタ全体で共有する ROM イメージと索引。逆アセンブラと ROMBasicInfo が参照を保持するので、
    /// 作り直さずにクリアして使う。
    /// </summary>
    public static class SFCGENEditorGlobal
    {
        public static readonly ByteArrayList ROMAR = new ByteArrayList();
        public static readonly ROMIndexDictionary ROMIndexTable = new ROMIndexDictionary();
        public static readonly SRIndexDictionary SRIndexTable = new SRIndexDictionary();
    }

    /// <summary>
    /// INI ファイルの読み書き (Win32 の同名 API と同じ呼び方をするマネージド実装)。
    /// ファイルやキーが無ければ既定値を返す。
    /// </summary>
    public static class IniFileOperator
    {
        /// <summary>
        /// Falls back to def when the file, section or key is missing, and keeps at most size - 1
        /// characters: with size 4 and value "ABCDE", buf gets "ABC" and 3 is returned. A size of 0
        /// makes Substring get a negative length.
        /// </summary>
        public static uint GetPrivateProfileString(string section, string key, string def, StringBuilder buf, uint size, string file)
        {
            string value = ReadValue(section, key, file) ?? def;
            if (value.Length >= size) value = value.Substring(0, (int)size - 1);
            // Clearing first makes buf hold only this value, not text from an earlier call.
            buf.Length = 0;
            buf.Append(value);
            return (uint)value.Length;
        }

        /// <summary>
        /// A value that int.TryParse rejects, such as "12abc", gives def just like a missing key.
        /// </summary>
        public static int GetPrivateProfileInt(string section, string key, int def, string file)
        {
            int result;
            string value = ReadValue(section, key, file);
            return (value != null && int.TryParse(value, out result)) ? result : def;
        }

        /// <summary>
        /// Finds the first section with this name and updates a key inside it, inserts a new key
        /// before the next header, or appends a new section at the end of the file. Returns true in
        /// every case that finishes; I/O errors propagate.
        /// </summary>
        public static bool WritePrivateProfileString(string section, string key, string value, string file)
        {
            List<string> lines = File.Exists(file) ? new List<string>(File.ReadAllLines(file, Encoding.UTF8)) : new List<string>();
            int sectionLine = -1, end = lines.Count;
            for (int i = 0; i < lines.Count; i++)
            {
                string l = lines[i].Trim();
                if (l.StartsWith("[") && l.EndsWith("]"))
                {
                    // The first header after the matched section ends it; without a later header,
                    // end stays at lines.Count.
                    if (sectionLine >= 0) { end = i; break; }
                    if (string.Equals(l.Substring(1, l.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase)) sectionLine = i;
                }
            }
            if (sectionLine < 0)
            {
                lines.Add("[" + section + "]");
                lines.Add(key + "=" + value);
            }
            else
            {
                int found = -1;
                for (int i = sectionLine + 1; i < end; i++)
                    if (string.Equals(KeyOf(lines[i]), key, StringComparison.OrdinalIgnoreCase)) found = i;
                if (found >= 0) lines[found] = key + "=" + value;
                else lines.Insert(end, key + "=" + value);
            }
            File.WriteAllLines(file, lines.ToArray(), Encoding.UTF8);
            return true;
        }

        public static bool WritePrivateProfileInt(string section, string key, int value, string file)
        {
            return WritePrivateProfileString(section, key, value.ToString(), file);
        }

        /// <summary>
        /// Returns null for lines with no '=', a leading '=', or a leading ';', so those lines
        /// never match any key.
        /// </summary>
        private static string KeyOf(string line)
        {
            int eq = line.IndexOf('=');
            return (eq <= 0 || line.TrimStart().StartsWith(";")) ? null : line.Substring(0, eq).Trim();
        }

        /// <summary>
        /// inSection is reset at every header, so a repeated section with the same name is searched
        /// again. Only the text after the first '=' is kept: "Path = a=b " gives "a=b".
        /// </summary>
        private static string ReadValue(string section, string key, string file)
        {
            if (!File.Exists(file)) return null;
            bool inSection = false;
            foreach (string raw in File.ReadAllLines(file, Encoding.UTF8))
            {
                string l = raw.Trim();
                if (l.StartsWith("[") && l.EndsWith("]"))
                    inSection = string.Equals(l.Substring(1, l.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                else if (inSection && string.Equals(KeyOf(l), key, StringComparison.OrdinalIgnoreCase))
                    return l.Substring(l.IndexOf('=') + 1).Trim();
            }
            return null;
        }
    }

    /// <summary>プログラムリストの列 (ダブルクリックでジャンプしない列)</summary>
    public enum PROGRAMLIST
    {
        commandname = 1
    }

    /// <summary>ROM索引の列</summary>
    public static class IDX
    {
        public const int STARTADDRESS = 2;
        public const int ENDADDRESS = 3;
    }

    /// <summary>サブルーチンの戻り方 (2: 60/RTS, 3: 6B/RTL)</summary>
    public enum CallType
    {
        Short = 2,
        Long = 3
    }

    public enum ROMBinaryLineInfoType
    {
        none
    }

    public enum SearchingTarget
    {
        TreeViewPane,
        DataView
    }

    public delegate void ChangeSearchingTarget(SearchingTarget st);
    /// <summary>
    /// SearchForm passes its CurrentIndex by ref and treats a null return as no match. It then
    /// steps through the returned array from whatever index the call leaves.
    /// </summary>
    public delegate Array SearchingAction(string text, SearchingTarget st, bool UpDown, bool CompleteMatch, ref int CurrentIndex);
    public delegate void MoveFocusToNextSearchingResult(SearchingTarget st, object next);
    public delegate int NotifyFoundAddressDlg(int Address);
    public delegate void EndSearchingDlg(int n);
}
