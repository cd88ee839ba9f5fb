/*
 * Measures and walks message strings in which a bracketed tag such as "[...]" counts as one
 * character, and moves the graphic tiles of one map-part group. The Count methods and the Get1Char
 * methods share one index rule. After a tag, the position sits on its closing bracket, so the
 * caller's loop increment steps past it. EmbedDQ3KMixTitleSNES4BPP edits ds.ar in place: it first
 * renumbers entries in the graphic position table, then copies each affected tile to its new slot
 * and overwrites the old slot.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using PluginBase;
using System.Drawing.Imaging;

namespace DQ3SFCPlugin
{
    static class DQ36SFCUtilClass
    {
        /// <summary>
        /// 戦闘メッセージ用の文字列の長さを得る
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static int CountBattleMsgLength(string input)
        {
            int count = 0;

            for (int i = 0; i < input.Length; i++)
            {
                // A "[" starts a tag that counts as one character however long it is, so "AB[XY]C"
                // counts as 4.
                if (input.Substring(i, 1) == "[")
                {
                    int last = input.IndexOf("]", i);

                    // With no closing "]", the bracket is counted alone and scanning resumes at
                    // the next character.
                    if (last != -1)
                    {
                        i = last;
                    }

                    count++;
                }
                else
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// 戦闘メッセージ用の文字列から1文字を取得する
        /// </summary>
        /// <param name="input"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string Get1CharOfBattleMsg(string input, ref int index)
        {
            if (input.Substring(index, 1) == "[")
            {
                // The whole tag up to "]" is returned and index is left on the "]". From index 0,
                // "[AB]C" yields "[AB]" with index 3, and the caller's next increment lands on
                // "C".
                int pos = input.IndexOf("]", index);
                string output = input.Substring(index, pos - index + 1);
                index = pos;
                return output;
            }
            else
            {
                return input.Substring(index, 1);
            }
        }

        /// <summary>
        /// 通常メッセージ用の文字列から1文字を取得する
        /// </summary>
        /// <param name="input"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string Get1CharOfMsg(string input, ref int index)
        {
            try
            {
                // A two-character Gaiji1 prefix starts a seven-character unit, which is returned
                // whole; index moves to its last character.
                if (input.Substring(index, 2) == Char2BDT.Gaiji1)
                {
                    string output = input.Substring(index, 7);
                    index = index + (output.Length - 1);
                    return output;
                }
            }
            catch
            {
                // Near the end of the string, Substring throws when fewer than two characters
                // remain (or fewer than seven after a prefix match), and this catch then returns
                // the single character at index.
                return input.Substring(index, 1);
            }

            // Apart from the prefix case, the tag and single-character rules are the same as in
            // Get1CharOfBattleMsg.
            if (input.Substring(index, 1) == "[")
            {
                int pos = input.IndexOf("]", index);
                string output = input.Substring(index, pos - index + 1);
                index = pos;
                return output;
            }
            else
            {
                return input.Substring(index, 1);
            }
        }

        /// <summary>
        /// 通常メッセージ用の文字列の長さを得る
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static int CountMsgLength(string input)
        {
            int count = 0;

            // Counts with the same tag rule as CountBattleMsgLength.
            for (int i = 0; i < input.Length; i++)
            {
                if (input.Substring(i, 1) == "[")
                {
                    int last = input.IndexOf("]", i);

                    if (last != -1)
                    {
                        i = last;
                    }

                    count++;
                }
                else
                {
                    count++;
                }
            }

            return count;
        }

        public static void EmbedDQ3KMixTitleSNES4BPP(DQ3SFCROMDataSet ds)
        {
            // DQ3KMixTitleSNES4BPP
            // 不足しているデータを差し込み
            int index = 158;
            // Returns without any change when either the map-part row or its graphic index row is
            // absent.
            DataRow drMapParts1IndexRow = ds.GetOneRowInfo(DQ36TableNames.MapParts1Index, index);

            if (drMapParts1IndexRow == null)
            {
                return;
            }

            int graphicposdataid = (int)drMapParts1IndexRow["グラフィック読み込みデータID"];
            DataRow drGraphicIndex = ds.GetOneRowInfo(DQ36TableNames.GraphicIndex, graphicposdataid);

            if (drGraphicIndex == null)
            {
                return;
            }

            // Starts one entry after the group's first load position and handles one fewer entry
            // than the group holds, so the group's first entry is left alone.
            int pos = (int)drGraphicIndex["グラフィック読み込み位置"] + 1;
            int cnt = (int)drGraphicIndex["グラフィック読み込み数"] - 1;
            Dictionary<int, int> dopos = new Dictionary<int, int>();

            int movepos = 0x16A1;
            BinaryPosition bpGraphicInfo = ds.GetBP(DQ36TableNames.GraphicPosition);
            // startpos is the value stored at the first handled entry, and entry i is renumbered
            // to startpos + i, packing the group into consecutive tile slots. With startpos
            // 0x1700, an entry holding 0x1800 at i = 2 becomes 0x1702. Entry 0 already equals
            // startpos, so it is never moved.
            int startpos = ds.ar.Get2Byte(bpGraphicInfo.StartPos + pos * bpGraphicInfo.ElementSize);
            
            for (int i = 0; i < cnt; i++)
            {
                int imagepos = ds.ar.Get2Byte(bpGraphicInfo.StartPos + (pos + i) * bpGraphicInfo.ElementSize);

                // Only positions above 0x16A1 are moved; lower ones keep their value, and so does
                // one already in its slot. Two entries with the same old position would make
                // dopos.Add throw.
                if (imagepos > movepos && imagepos != startpos + i)
                {
                    ds.ar.Set2Byte(bpGraphicInfo.StartPos + (pos + i) * bpGraphicInfo.ElementSize, startpos + i);
                    dopos.Add(imagepos, i + startpos);
                }
            }

            ByteArrayList clearByteArray = new ByteArrayList(SNES4BPP.DataSize, 0xFF);

            // Each old tile is copied to its new slot, then the old slot is overwritten with the
            // block built from SNES4BPP.DataSize and 0xFF. Tile n sits at GraphicStartAddress + n
            // * SNES4BPP.DataSize, so in the example above the tile at 0x1800 moves to 0x1702.
            foreach (KeyValuePair<int, int> pair in dopos)
            {
                ByteArrayList tmp = ds.ar.GetRangeAr2(DQ36BMP.GraphicStartAddress + pair.Key * SNES4BPP.DataSize, SNES4BPP.DataSize);
                ds.ar.ReplaceBytes(DQ36BMP.GraphicStartAddress + pair.Value * SNES4BPP.DataSize, tmp.GetBytes());
                ds.ar.ReplaceBytes(DQ36BMP.GraphicStartAddress + pair.Key * SNES4BPP.DataSize, clearByteArray);
            }
        }
    }
}
