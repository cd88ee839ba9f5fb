/*
 * Describes kinds of ROM map regions as capability flags, which the rest of the program reads
 * through getter-only properties. ROMIndexType starts every flag at true except
 * LimitDataCountToOne, and each subclass constructor changes the flags its kind needs. Base
 * constructors run first, so a derived constructor's assignments win; ConstInSR relies on this to
 * re-enable options that ROMIndexType_Program clears. Concrete types also set their ID, name and
 * description.
 */
namespace PluginBase
{
	public abstract class ROMIndexType : ROMType
	{
		/// <summary>
		/// These are defaults that subclasses adjust in their constructors; the properties below
		/// expose them without setters, so the flags are fixed once an instance is built.
		/// </summary>
		protected bool _ShowInROMMAP = true;
		protected bool _ShowInDataDefinition = true;
		protected bool _ChangableRecordSize = true;
		protected bool _LimitDataCountToOne = false;
		protected bool _EditDropDownData = true;
		protected bool _EnableCopyRow = true;
		protected bool _ChangableDataDefinition = true;
		protected bool _ChangablePosition = true;
		
		public bool ShowInROMMAP{ get{ return _ShowInROMMAP; } }
		public bool ShowInDataDefinition{ get{ return _ShowInDataDefinition; } }
		public bool ChangableRecordSize{ get{ return _ChangableRecordSize; } }
		public bool LimitDataCountToOne{ get{ return _LimitDataCountToOne; } }
		public bool EditDropDownData{ get{ return _EditDropDownData; } }
		public bool EnableCopyRow{ get{ return _EnableCopyRow; } }
		public bool ChangableDataDefinition{ get{ return _ChangableDataDefinition; } }
		public bool ChangablePosition{ get{ return _ChangablePosition; } }
	}
	public abstract class ROMIndexType_Uncategorized : ROMIndexType
	{
		/// <summary>
		/// Empty and undefined regions are shown in the map and hold at most one data entry; their
		/// size, row copying, definition and position cannot be changed.
		/// </summary>
		protected ROMIndexType_Uncategorized()
		{
			_ShowInROMMAP = true;
			_LimitDataCountToOne = true;
			_ChangableRecordSize = false;
			_EnableCopyRow = false;
			_ChangableDataDefinition = false;
			_ChangablePosition = false;
		}
	}
	public sealed class ROMIndexType_Empty : ROMIndexType_Uncategorized
	{
		public ROMIndexType_Empty()
		{
			// Sets only the ID and description; no type name is assigned for this kind.
			_TypeID = DefinedTypeDictionary.Empty;
			_TypeDesc = "空き";
		}
	}
	/// <summary>
	/// Space that holds other bytes than one repeated 0x00 or 0xFF.
	/// </summary>
	public sealed class ROMIndexType_Undefined : ROMIndexType_Uncategorized
	{
		public ROMIndexType_Undefined()
		{
			_TypeID = DefinedTypeDictionary.Undefined;
			_TypeDesc = "未解析";
		}
	}
	
	//------------------------------------------------------------------------
	//  Data
	//------------------------------------------------------------------------
	public abstract class ROMIndexType_Data : ROMIndexType
	{
	}
	public class ROMIndexType_FLenData : ROMIndexType_Data
	{
		public ROMIndexType_FLenData()
		{
			_TypeID = DefinedTypeDictionary.FLenData;
			_TypeName = "FLenData";
			_TypeDesc = "固定長データ";
		}
	}
	public class ROMIndexType_AddrList : ROMIndexType_FLenData
	{
		public ROMIndexType_AddrList()
		{
			_TypeID = DefinedTypeDictionary.AddressList;
			_TypeName = "AddrList";
			_TypeDesc = "アドレスリスト";
			// An address list inherits fixed-length data behavior; this assignment restates the
			// inherited true for record size.
			_ChangableRecordSize = true;
		}
	}
	public class ROMIndexType_DataInPart : ROMIndexType_FLenData
	{
		public ROMIndexType_DataInPart()
		{
			_TypeID = DefinedTypeDictionary.DataInPart;
			_TypeName = "DataInPart";
			_TypeDesc = "固定長データ(一部)";
			// Part of a fixed-length data block: hidden from the ROM map, with a fixed record size
			// and no row copying.
			_ShowInROMMAP = false;
			_ChangableRecordSize = false;
			_EnableCopyRow = false;
		}
	}
	public class ROMIndexType_VLenData : ROMIndexType_Data
	{
		public ROMIndexType_VLenData()
		{
			_TypeID = DefinedTypeDictionary.VLenData;
			_TypeName = "VLenData";
			_TypeDesc = "可変長データ";
			// Variable-length data differs from the defaults only by disallowing row copying.
			_EnableCopyRow = false;
		}
	}
	
	//------------------------------------------------------------------------
	//  プログラム
	//------------------------------------------------------------------------	
	public abstract class ROMIndexType_Program : ROMIndexType
	{
		/// <summary>
		/// Program regions are hidden from data definition and lock drop-down editing, record size,
		/// row copying and definition changes; position stays changeable.
		/// </summary>
		public ROMIndexType_Program()
		{
			_ShowInDataDefinition = false;
			_EditDropDownData = false;
			_ChangableRecordSize = false;
			_EnableCopyRow = false;
			_ChangableDataDefinition = false;
		}
	}       
     
	public sealed class ROMIndexType_SR : ROMIndexType_Program
	{
		public ROMIndexType_SR()
		{
			_TypeID = DefinedTypeDictionary.SR;
			_TypeName = "SR";
			_TypeDesc = "プログラム";
		}
	}       
       
	public sealed class ROMIndexType_ConstInSR : ROMIndexType_Program
	{
		public ROMIndexType_ConstInSR()
		{
			_TypeID = DefinedTypeDictionary.ConstInSR;
			_TypeName = "ConstInSR";
			_TypeDesc = "SR内定数";
			// Constants inside a program undo part of the base settings: they appear in data
			// definition, allow drop-down editing and definition changes, and hold one data entry,
			// but they are hidden from the ROM map. Record size and row copying stay locked.
			_ShowInROMMAP = false;
			_ShowInDataDefinition = true;
			_EditDropDownData = true;
			_LimitDataCountToOne = true;
			_ChangableDataDefinition = true;
		}
	}
	
}
