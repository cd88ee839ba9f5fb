/*
 * Holds the names of the data tables the plugin looks up in its ROM data set, plus small classes
 * that register the plugin's own record and field types. The name constants are passed to calls
 * such as GetOneRowInfo and GetBP, so a table is reached only through the exact string stored
 * here. Each DT class fixes a TableName in its constructor, tying a variable-length string table
 * type to one of these names. The two dictionary classes register the compressed-string and string
 * record types, and the start-address and string field types, under IDs 20 and 21. The type
 * classes copy these same IDs into their own _TypeID.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Imaging;
using PluginBase;

namespace DQ3SFCPlugin
{
    /// <summary>
    /// These strings act as lookup keys, so each must match the table name the data set was built
    /// with; changing one breaks every lookup made through it.
    /// </summary>
    static class DQ36TableNames
    {
        public static readonly string Monster = "モンスター基本データ";
        public static readonly string MonsterGraphicImage = "モンスター画像";
        public static readonly string SpriteGraphicImage = "スプライト画像";
        public static readonly string BG12GraphicImage = "BG1,2画像";
        
        public static readonly string CharacterGraphicInfo = "キャラクターグラフィック構成データ";
        public static readonly string CharacterGraphicImage = "キャラクターグラフィック画像";

        // テーブル名
        public static readonly string SmallFontTable = "小フォントテーブル";
        public static readonly string BigFontTable = "大フォントテーブル";
        public static readonly string SmallFontDiffTable = "小フォント差分テーブル";
        public static readonly string BigFontDiffTable = "大フォント差分テーブル";
        public static readonly string FontIndex = "大フォントデータインデックス";
        public static readonly string FontImage = "大フォント画像";

        public static readonly string Msg = "メッセージ";
        public static readonly string MsgIndex = "メッセージインデックス";
        public static readonly string MsgHuffmanTree = "メッセージハフマン木";
        public static readonly string BattleMsg = "戦闘メッセージ";
        public static readonly string BattleMsgIndex = "戦闘メッセージインデックス";

        public static readonly string StaticString = "固定文字列";
        public static readonly string StaticStringIndex = "固定文字列インデックス";
        public static readonly string MenuString = "メニュー文字列";
        public static readonly string StaticString2Bytes = "固定文字列(2バイト)";
        public static readonly string StaticString2BytesIndex = "固定文字列(2バイト)インデックス";
        
        public static readonly string Character1BMap = "文字マップ(1Byte)";
        public static readonly string Character2BMap = "文字マップ(2Byte)";

        public static readonly string MapPartsGroup = "マップパーツ群データ";
        public static readonly string MapParts2Group = "マップパーツ2群データ";

        public static readonly string BG12_Index = "BG1,2インデックス";
        public static readonly string FieldMapIndex = "フィールドマップデータ";
        public static readonly string FieldMapImage = "フィールドマップ画像";
        public static readonly string BattleFieldData = "戦闘背景データ";
        public static readonly string BattleFieldImage = "戦闘背景画像";
        public static readonly string SubMapData = "サブマップインデックス";
        public static readonly string SubMapImage = "サブマップ画像";

        public static readonly string BG3_Index = "BG3インデックス";
        public static readonly string BG3Image = "BG3画像";

        public static readonly string GraphicIndex = "グラフィックインデックス";
        public static readonly string GraphicIndex2 = "グラフィックインデックス2";

        public static readonly string GraphicPosition = "グラフィック読み込み位置データ";
        public static readonly string GraphicPosition2 = "グラフィック2読み込み位置データ";

        /// <summary>
        /// MapParts1Index holds the same string as MapPartsGroup, so both names reach the same
        /// table.
        /// </summary>
        public static readonly string MapParts1Index = "マップパーツ群データ";
        public static readonly string MapParts1 = "マップパーツ1";
        public static readonly string MapParts1Image = "マップパーツ1画像";
        public static readonly string MapParts1List = "マップパーツ1一覧画像";
        public static readonly string FieldParts = "フィールド構成パーツデータ";

        public static readonly string FieldMapPattern = "フィールドマップパターン";
        public static readonly string FieldMapPatternImage = "フィールドマップパターン画像";

        public static readonly string MapParts2 = "マップパーツ2";
        public static readonly string MapParts2Image = "マップパーツ2画像";

        public static readonly string PaletteAccess = "パレットアクセスデータ";
        public static readonly string Palette = "パレットデータ";

        public static readonly string WorldMapIndex1 = "地図グラフィックデータ1";
        public static readonly string WorldMapIndex2 = "地図グラフィックデータ2";
        public static readonly string WorldMapImage = "ワールドマップ画像";

        public static readonly string GraphicContents = "画像データ(SNES4BPP)";
        public static readonly string GraphicContents2 = "画像データ(SNES2BPP)";

        public static readonly string SpriteGraphicIndex = "スプライトグラフィックインデックス";
        public static readonly string SpriteGraphicData = "スプライトグラフィックデータ";

        public static readonly string MonsterGraphicInfo = "モンスターグラフィック構成データ";

        public static readonly string SoundIndex = "音楽データインデックス";
        public static readonly string WaveStartAddress = "波形データアドレス";
        public static readonly string APUEngineAddress = "APU用サウンドエンジン";

        public static readonly string MovingIndex = "通行構成データ";
        public static readonly string MovingData = "通行構成実データ";

        public static readonly string LoopAnimationIndex12 = "ループアニメーションインデックス(BG1,2用)";
        public static readonly string LoopAnimationIndex3 = "ループアニメーションインデックス(BG3用)";

    }

    #region 文章表示データ

    // クラス名が、DT。同時に下類をTableごとに作る
    public abstract class VLenStringDT : DataDT
    {
        /// <summary>
        /// LastAddr and RealCount are per-table values inherited by every variable-length string
        /// table type below.
        /// </summary>
        public int LastAddr;
        public int RealCount;
    }

    public class MsgDataDT : VLenStringDT
    {
        public MsgDataDT()
        {
            // Binds this type to the table named by DQ36TableNames.Msg; the other DT classes do
            // the same with their own names.
            this.TableName = DQ36TableNames.Msg;
        }

        /// <summary>
        /// Starts as true for each new instance.
        /// </summary>
        public bool fCompressed = true;
    }

    public class StaticStrDataDT : VLenStringDT
    {
        public StaticStrDataDT()
        {
            this.TableName = DQ36TableNames.StaticString;
        }
    }

    public class StaticStr2BytesDataDT : VLenStringDT
    {
        public StaticStr2BytesDataDT()
        {
            this.TableName = DQ36TableNames.StaticString2Bytes;
        }
    }

    public class BattleMsgDataDT : VLenStringDT
    {
        public BattleMsgDataDT()
        {
            this.TableName = DQ36TableNames.BattleMsg;
        }

    }

    public class MenuStringDT : VLenStringDT
    {
        public MenuStringDT()
        {
        }
    }

    #endregion

    #region RomType
    public class DQ36DefinedTypeDictionary : DefinedTypeDictionary
    {
        /// <summary>
        /// These are plain static fields, read by the type constructors below when they set
        /// _TypeID.
        /// </summary>
        public static int CompressedStr = 20;
        public static int Str = 21;

        public DQ36DefinedTypeDictionary()
        {
            ROMIndexType_DQ36CompressedStr t1 = new ROMIndexType_DQ36CompressedStr();
            ROMIndexType_DQ36Str t2 = new ROMIndexType_DQ36Str();
            // Each type is keyed by its own TypeID, which equals the static ID its constructor
            // copied.
            Add(t1.TypeID, t1);
            Add(t2.TypeID, t2);
        }
    }

    public class ROMIndexType_DQ36CompressedStr : ROMIndexType_VLenData
    {
        public ROMIndexType_DQ36CompressedStr()
        {
            this._TypeID = DQ36DefinedTypeDictionary.CompressedStr;
            this._TypeDesc = "圧縮文字列";
            this._TypeName = "CompressedStr";
        }
    }

    public class ROMIndexType_DQ36Str : ROMIndexType_VLenData
    {
        public ROMIndexType_DQ36Str()
        {
            this._TypeID = DQ36DefinedTypeDictionary.Str;
            this._TypeDesc = "文字列";
            this._TypeName = "Str";
        }
    }
    #endregion

    #region RomFieldType
    public class DQ36DefinedFieldTypeDictionary : DefinedFieldTypeDictionary
    {
        /// <summary>
        /// Field-type IDs live in a separate dictionary from the record-type IDs, so both
        /// dictionaries can use 20 and 21.
        /// </summary>
        public static readonly int Vaddr = 20;
        public static readonly int Str = 21;

        public DQ36DefinedFieldTypeDictionary()
        {
            ROMFieldType_DQ36VAddr t1 = new ROMFieldType_DQ36VAddr();
            ROMFieldType_DQ36Str t2 = new ROMFieldType_DQ36Str();
            // Entries are keyed by the static IDs directly; the field type constructors set the
            // same values as _TypeID, so each key and TypeID agree.
            Add(Vaddr, t1);
            Add(Str , t2);
        }

    }
    public class ROMFieldType_DQ36VAddr : VirtualFieldType
    {
        public ROMFieldType_DQ36VAddr()
        {
            this._TypeID = DQ36DefinedFieldTypeDictionary.Vaddr;
            this._TypeDesc = "開始アドレス";
            this._TypeName = "vsaddr";
        }
    }

    public class ROMFieldType_DQ36Str : ROMFieldType_VLen
    {
        public ROMFieldType_DQ36Str()
        {
            this._TypeID = DQ36DefinedFieldTypeDictionary.Str;
            this._TypeDesc = "文字列";
            this._TypeName = "string";
        }

        public override Type GetFieldType()
        {
            // Reports string as the field's .NET type, so a column of this field type holds text
            // values.
            return typeof(string);
        }
    }
    #endregion
}
