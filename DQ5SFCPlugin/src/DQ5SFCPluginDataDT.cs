/*
 * Declares the table names, the variable-length string tables for messages, battle messages and
 * fixed strings, and two ROM index types for compressed and plain strings.
 * DQ5DefinedTypeDictionary registers both index types under IDs 20 and 21. Each index type's
 * constructor copies its ID from that dictionary's static fields, so the dictionary keys and the
 * types' own TypeID always match.
 */
using PluginBase;

namespace DQ5SFCPlugin
{
    /// <summary>
    /// These strings are used as DataDT table names; MsgDataDT and BattleMsgDataDT assign theirs in
    /// their constructors.
    /// </summary>
    static class DQ5TableNames
    {
        public static string StaticStringAddrList = "固定文字列開始アドレスリスト";
        public static string PCName = "キャラクター文字列";
        public static string OCName = "職業文字列";
        public static string SexName = "性別文字列";
        public static string SpecialName = "呪文特技文字列";
        public static string ItemName = "アイテム文字列";
        public static string MonsterName = "モンスター文字列";
        public static string TacticsName = "作戦文字列";
        public static string FriendMonsterName = "仲間モンスター文字列";
        public static string WarpDestinationName = "ルーラ先文字列";
        public static string Msg = "メッセージ";
        public static string MsgIndex = "メッセージインデックス";
        public static string MsgHuffmanTree = "メッセージハフマン木";
        public static string BattleMsg = "戦闘メッセージ";
        public static string BattleMsgIndex = "戦闘メッセージインデックス";
        public static string BattleMsgHuffmanTree = "戦闘メッセージハフマン木";
        public static string StaticString = "固定文字列";
        public static string MenuString = "メニュー文字列";
        public static string StaticStringIndex = "固定文字列インデックス";
        public static string Character1BMap = "文字マップ(1Byte)";
        public static string Character2BMap = "文字マップ(2Byte)";
    }
    class HuffmanNode
    {
        public int type; //0->Node , 1->Terminal
        public int val;
    }
    public abstract class VLenStringDT : DataDT
    {
        public int LastAddr;
        public int RealCount;
    }
    public class MsgDataDT : VLenStringDT
    {
        /// <summary>
        /// New message tables are treated as compressed unless this flag is cleared.
        /// </summary>
        public bool fCompressed = true;
        public MsgDataDT()
        {
            TableName = DQ5TableNames.Msg;
        }
    }
    public class BattleMsgDataDT : VLenStringDT
    {
        public bool fCompressed = true;
        public BattleMsgDataDT()
        {
            TableName = DQ5TableNames.BattleMsg;
        }
    }
    public class StaticStrDataDT : VLenStringDT
    {
    }
    public class DQ5DefinedTypeDictionary : DefinedTypeDictionary
    {
        /// <summary>
        /// IDs shared by the dictionary and the index type constructors; they are public static and
        /// writable, so they must be set before any of those constructors run.
        /// </summary>
        public static int CompressedStr = 20;
        public static int Str = 21;
        public DQ5DefinedTypeDictionary()
        {
            ROMIndexType_DQ5CompressedStr rit_cstr = new ROMIndexType_DQ5CompressedStr();
            ROMIndexType_DQ5Str rit_str = new ROMIndexType_DQ5Str();

            this.Add(rit_cstr.TypeID, rit_cstr);
            this.Add(rit_str.TypeID, rit_str);
        }
    }
    public class ROMIndexType_DQ5CompressedStr : ROMIndexType_VLenData
    {
        public ROMIndexType_DQ5CompressedStr()
        {
            _TypeID = DQ5DefinedTypeDictionary.CompressedStr;
            _TypeDesc = "圧縮文字列";
            _TypeName = "CompressedStr";
        }

    }
    public class ROMIndexType_DQ5Str : ROMIndexType_VLenData
    {
        public ROMIndexType_DQ5Str()
        {
            _TypeID = DQ5DefinedTypeDictionary.Str;
            _TypeDesc = "文字列";
            _TypeName = "Str";
        }

    }
}
