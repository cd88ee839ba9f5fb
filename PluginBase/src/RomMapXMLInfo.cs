/*
 * Holds the shared names and state used to read and write the ROM map XML. RomMapXmlTag lists
 * element and attribute names as static strings, so reading and writing use the same spellings.
 * RomMapXMLInfo keeps ROM-level settings in static fields, one copy for the whole process.
 * RomMapXMLRWBase gives readers and writers common fields: the data set, the data node tree, the
 * program node tree and an address-ordered list of program nodes.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Schema;

namespace PluginBase
{
	//------------------------------------------------------------------------
	//    定義2を作っているときの辞書ファイル
	//------------------------------------------------------------------------

	/*
	  初期化 --> 出力
	  初期化 --> 読み込み
	  の２つで初めて使用できる
	*/

	public static class RomMapXmlTag
	{
          /// <summary>
          /// Each tag is a static readonly string, so the names are fixed after type initialization
          /// and shared by every reader and writer.
          /// </summary>
          public static readonly string TOP = "ROMINFO";
          public static readonly string ENCODING = "encoding";
          public static readonly string HEXPREFIX = "hexprefix";

          public static readonly string ROMMAP = "ROMMAP";
          public static readonly string DATA = "DATA";
          public static readonly string DNODE = "DNODE";
          public static readonly string NAME = "name";
          public static readonly string TYPE = "type";
          public static readonly string START = "start";
          public static readonly string END = "end";
          public static readonly string SIZE = "size";
          public static readonly string COUNT = "count";
          public static readonly string PP = "pp";
          public static readonly string SHOWTREE = "showtree";
          
          public static readonly string ELEM = "ELEM";
          /// <summary>
          /// ELEM and attELEM differ only in case; XML names are case-sensitive, so these are two
          /// distinct names.
          /// </summary>
          public static readonly string attELEM = "elem";
          
          public static readonly string VIEW = "VIEW";

          public static readonly string PROGRAM = "PROGRAM";
          public static readonly string SORT = "sort";
          public static readonly string BASEBANK = "BaseBank";
          public static readonly string PNODE = "PNODE";
          public static readonly string ALIGN = "al";
          public static readonly string FROZEN = "frozen";
          public static readonly string READONLY = "ro";
          public static readonly string VISIBLE = "vi";
          public static readonly string SRC = "src";
          
          public static readonly string RELATION = "relation";
          public static readonly string WIDTH = "width";
          public static readonly string FORMAT = "fmt";
          
          public static readonly string CALLTYPE = "ct";
          public static readonly string AD = "ad";
          public static readonly string M = "m";
          public static readonly string X = "x";
          public static readonly string Post_M = "post_m";
          public static readonly string Post_X = "post_x";
          
          public static readonly string ARGS = "ARGS";
          
          public static readonly string BYTEPOS = "bytepos";
          public static readonly string BITPOS = "bitpos";
          public static readonly string BITSIZE = "bitsize";

	}
	
	//------------------------------------------------------------------------
	//    XMLファイルの各領域を表すクラス
	//------------------------------------------------------------------------

	public static class RomMapXMLInfo
	{
		/// <summary>
		/// Kept as text with a unit, such as "2MB"; RomSize parses it again on every read.
		/// </summary>
		public static string RomSizeStr = string.Empty;
	     /// <summary>
	     /// Returns -1 when no size string is set, and ParseRomSize also returns -1 for text it
	     /// cannot parse, so -1 covers both cases. Example: "1.5MB" gives 1572864.
	     /// </summary>
	     public static int RomSize{ get{ if( RomSizeStr == string.Empty )return -1;return UtilClass.ParseRomSize( RomSizeStr ); } }
		
		public static string RomName = string.Empty;
		public static string RomMapTopComment = string.Empty;
		
		/// <summary>
		/// These are static fields, one value per process, shared by whatever map is currently
		/// loaded.
		/// </summary>
		public static bool ProgramPartSort = true;
		public static string ROMBaseBank = string.Empty;
	}

	//------------------------------------------------------------------------
	//   XML書き込み用 ROMIndexを書き込むときに利用
	//   XML読み込み用 XMLのROMIndexを読みこむときに利用
	//------------------------------------------------------------------------

	public abstract class RomMapXMLRWBase
	{
		/// <summary>
		/// Static, so one encoding name is shared by all readers and writers, while the fields
		/// below belong to each instance.
		/// </summary>
		public static string XMLEncoding = "utf-8";
		
		/// <summary>データソースへの参照</summary>
		public ROMDataSet ds;
		/// <summary>ROMTreeDataNodeからなるツリー構造（ツリー）のヘッド</summary>
		public ROMTreeDataNode XMLDataNodeTop;
		/// <summary>実体が挿入されたROMのTreeNodeからなるツリー構造（ツリー）のヘッド</summary>
		public TreeNode RealProgramNodeTop;
		/// <summary>SRアドレスを番号順に並べたもの</summary>
		public List<TreeNode> ProgramNodeList;
	}
}
