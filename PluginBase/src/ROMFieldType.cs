/*
 * Defines the field types a table definition can use, and how types that need extra settings
 * create and edit them. ROMFieldType supplies the defaults: an int value type, a byte position, no
 * additional info, and an edit method that only shows a message and returns null. Virtual types
 * (counter, vstr) have no byte position. Real types split into fixed-length types, which have one,
 * and variable-length types, which do not. Each override of ChangeAdditionalFieldInfo fills in a
 * default info object when none is given, passes it to a modal form along with the data set and
 * table definition, and returns the form's result on OK or null otherwise.
 */
using System;
using System.Windows.Forms;

namespace PluginBase
{
	//------------------------------------------------------------------------
	//  ROMFieldType
	//------------------------------------------------------------------------

	public abstract class ROMFieldType : ROMType
	{
		/// <summary>
		/// The .NET type of a field's value; overrides below return string, short or bool instead
		/// of the int default.
		/// </summary>
		public virtual Type GetFieldType(){ return typeof( int ); }
		
		/// <summary>
		/// バイト単位のデータなら(VirtualFiのぞく)trueを返す。ビット単位のデータならfalse。
		/// </summary>
		public virtual bool HasBytePosInfo(){ return true; }
		
		/// <summary>
		/// Types that return true here also override CreateAdditionalFieldInfo and
		/// ChangeAdditionalFieldInfo to produce their own info class.
		/// </summary>
		public virtual bool HasAdditionalInfo(){ return false; }
		
		/// <summary>
		/// 追加の情報を必要とするフィールドタイプが、追加フィールド情報を作成して返す際に用いる。
		/// トレーサビリティに基づいて、ShowDialog をDialogResult OK で返ってきたときにリターンすることを想定している。
		/// </summary>
		public virtual AdditionalFieldInfo CreateAdditionalFieldInfo(){ return null; }

		/// <summary>
		/// 追加の情報を必要とするフィールドタイプが、追加フィールド情報を作成して返す(フィールド定義ウィンドウから)際に用いる。
		/// トレーサビリティに基づいて、ShowDialog をDialogResult OK で返ってきたときにリターンすることを想定している。
		/// </summary>
		public virtual AdditionalFieldInfo ChangeAdditionalFieldInfo( AdditionalFieldInfo obj, ROMDataSet ds, TableDefinition td, int CurrentIndex  )
		{
			// Base behavior for types without extra settings: it tells the user there is nothing
			// to set and returns null, so no info object results.
			MessageBox.Show( "追加で設定する項目はありません", "フィールド定義", MessageBoxButtons.OK, MessageBoxIcon.Information );
			return null;
		}
	}
	
	/// <summary>
	/// Marks fields that have no byte position in the data; the counter type adds nothing beyond
	/// this.
	/// </summary>
	public abstract class VirtualFieldType : ROMFieldType
	{
		public override bool HasBytePosInfo(){ return false; }
	}
	/// <summary>
	/// A virtual int field with no additional info; everything else is inherited.
	/// </summary>
	public sealed class ROMFieldType_Counter : VirtualFieldType
	{
		public ROMFieldType_Counter()
		{
			_TypeID = DefinedFieldTypeDictionary.Counter;
			_TypeName = "counter";
			_TypeDesc = "カウンタ";
		}
	}
	public sealed class ROMFieldType_Vstr : VirtualFieldType
	{
		public ROMFieldType_Vstr()
		{
			_TypeID = DefinedFieldTypeDictionary.Vstr;
			_TypeName = "vstr";
			_TypeDesc = "仮想文字列";
		}
		/// <summary>
		/// Vstr values are strings, configured by a VstrRefInfo that is edited in VstrRefernceForm.
		/// </summary>
		public override Type GetFieldType(){ return typeof( string ); }
		public override bool HasAdditionalInfo(){ return true; }
		public override AdditionalFieldInfo CreateAdditionalFieldInfo()
		{
			return new VstrRefInfo();
		}
		
		public override AdditionalFieldInfo ChangeAdditionalFieldInfo( AdditionalFieldInfo obj, ROMDataSet ds, TableDefinition td, int CurrentIndex )
		{
			// 型チェック
			if( obj == null )
				obj = new VstrRefInfo();
			else if( !( obj is VstrRefInfo ) )
				obj = new VstrRefInfo();
				
			// Both checks above leave obj as a VstrRefInfo, so this cast cannot yield null; info
			// of any other class is discarded, not converted.
			VstrRefInfo _obj = obj as VstrRefInfo;
			// -----
			VstrRefernceForm form = new VstrRefernceForm();
			form.ds = ds;
			form.td = td;
			// ds must be non-null here, since its table names are read to fill the form.
			form.InitTableInfo( ds.GetTableNames() );
			// The info is passed by ref, and the value returned on OK is form.VstrInfo rather than
			// _obj.
			form.SetVstrInfo( ref _obj );
			// Cancel or close gives null, the same result as the base class.
			if( form.ShowDialog() == DialogResult.OK )
				return form.VstrInfo;
			else
				return null;
		}
	}
	
	//------------------------------------------------------------------------
	//  definition 関連
	//------------------------------------------------------------------------

	public abstract class RealFieldType : ROMFieldType
	{}
	
	public abstract class ROMFieldType_FLen : RealFieldType
	{
		/// <summary>
		/// Fixed-length real fields are byte-positioned; this restates the base default.
		/// </summary>
		public override bool HasBytePosInfo(){ return true; }
	}
	
	public abstract class ROMFieldType_VLen : RealFieldType
	{
		/// <summary>
		/// Variable-length fields have no byte position, like the virtual types.
		/// </summary>
		public override bool HasBytePosInfo(){ return false; }
	}
	
	public class ROMFieldType_Uint : ROMFieldType_FLen
	{
		public ROMFieldType_Uint()
		{
			_TypeID = DefinedFieldTypeDictionary.Uint;
			_TypeName = "uint";
			_TypeDesc = "正整数";
		}
	}
	
	public class ROMFieldType_Sint : ROMFieldType_FLen
	{
		public ROMFieldType_Sint()
		{
			_TypeID = DefinedFieldTypeDictionary.Sint;
			_TypeName = "sint";
			_TypeDesc = "整数";
		}
		/// <summary>
		/// Signed values are typed as short, while uint keeps the int default.
		/// </summary>
		public override Type GetFieldType(){ return typeof( short ); }
	}
	
	public class ROMFieldType_Bool : ROMFieldType_FLen
	{
		public ROMFieldType_Bool()
		{
			_TypeID = DefinedFieldTypeDictionary.Bool;
			_TypeName = "bool";
			_TypeDesc = "ON/OFF";
		}
		public override Type GetFieldType(){ return typeof( bool ); }
	}
	
	/// <summary>
	/// SAドレス 型(2byte)
	/// </summary>
	public class ROMFieldType_SA2 : ROMFieldType_FLen
	{
		public ROMFieldType_SA2()
		{
			_TypeID = DefinedFieldTypeDictionary.Sa2;
			_TypeName = "sa2";
			_TypeDesc = "SRアドレス(2バイト)";
		}
		
		/// <summary>
		/// SR address fields carry an SRAddrInfo; sa2 uses the 2-byte variant.
		/// </summary>
		public override bool HasAdditionalInfo(){ return true; }
		public override AdditionalFieldInfo CreateAdditionalFieldInfo()
		{
			return new SRAddrInfo2B();
		}
		
		public override AdditionalFieldInfo ChangeAdditionalFieldInfo( AdditionalFieldInfo obj, ROMDataSet ds, TableDefinition td, int CurrentIndex )
		{
			// 型チェック
			if( obj == null )
				obj = new SRAddrInfo2B();
			else if( obj is SRAddrInfo3B )
				obj = new SRAddrInfo2B( obj as SRAddrInfo3B );
			else if( !( obj is SRAddrInfo2B ) )
				obj = new SRAddrInfo2B();
				
			// By this point obj is an SRAddrInfo2B: null or unrelated info is replaced by a new
			// one, and an SRAddrInfo3B is handed to the SRAddrInfo2B constructor, so a field
			// switched from sa3 to sa2 starts from its old info.
			SRAddrInfo _obj = obj as SRAddrInfo;
			// -----
			SRAddressDefinitionForm form = new SRAddressDefinitionForm();
			form.ds = ds;
			form.td = td;
			form.SetSRInfo( ref _obj );
			// Returns form.SRInfo on OK and null for any other dialog result.
			if( form.ShowDialog() == DialogResult.OK )
				return form.SRInfo;
			else
				return null;
		}
	}

	/// <summary>
	/// SAドレス 型(3byte)
	/// </summary>
	public class ROMFieldType_SA3 : ROMFieldType_FLen
	{
		public ROMFieldType_SA3()
		{
			_TypeID = DefinedFieldTypeDictionary.Sa3;
			_TypeName = "sa3";
			_TypeDesc = "SRアドレス(3バイト)";
		}

		public override bool HasAdditionalInfo(){ return true; }
		public override AdditionalFieldInfo CreateAdditionalFieldInfo()
		{
			return new SRAddrInfo3B();
		}
		
		public override AdditionalFieldInfo ChangeAdditionalFieldInfo( AdditionalFieldInfo obj, ROMDataSet ds, TableDefinition td, int CurrentIndex )
		{
			// 型チェック
			if( obj == null )
				obj = new SRAddrInfo3B();
			else if( obj is SRAddrInfo2B )
				obj = new SRAddrInfo3B( obj as SRAddrInfo2B );
			else if( !( obj is SRAddrInfo3B ) )
				obj = new SRAddrInfo3B();
				
			// Mirror of sa2: an SRAddrInfo2B is handed to the SRAddrInfo3B constructor, and any
			// other non-matching class is reset to a new default.
			SRAddrInfo _obj = obj as SRAddrInfo;
			// -----
			SRAddressDefinitionForm form = new SRAddressDefinitionForm();
			form.ds = ds;
			form.td = td;
			form.SetSRInfo( ref _obj );
			if( form.ShowDialog() == DialogResult.OK )
				return form.SRInfo;
			else
				return null;
		}
	}

	public class ROMFieldType_Cuint : ROMFieldType_FLen
	{
		public ROMFieldType_Cuint()
		{
			_TypeID = DefinedFieldTypeDictionary.Cuint;
			_TypeName = "cuint";
			_TypeDesc = "複合正整数";
		}
		
		/// <summary>
		/// An unsigned composite integer, configured through a CombinedUInt.
		/// </summary>
		public override bool HasAdditionalInfo(){ return true; }
		public override AdditionalFieldInfo CreateAdditionalFieldInfo()
		{
			return new CombinedUInt();
		}
		
		public override AdditionalFieldInfo ChangeAdditionalFieldInfo( AdditionalFieldInfo obj, ROMDataSet ds, TableDefinition td, int CurrentIndex )
		{
			// 型チェック
			if( obj == null )
				obj = new CombinedUInt();
				
			// Only null is replaced here. Any non-null obj is kept as it is, including a
			// CombinedSInt from a csint field, and becomes null in this cast if it is not a
			// CombinedValue.
			CombinedValue _obj = obj as CombinedValue;
			// -----
			CombinedValueForm form = new CombinedValueForm();
			form.ds = ds;
			form.td = td;
			form.SetInfo( ref _obj );
			if( form.ShowDialog() == DialogResult.OK )
				return form.CVInfo;
			else
				return null;
		}
	}

	public class ROMFieldType_Csint : ROMFieldType_FLen
	{
		public ROMFieldType_Csint()
		{
			_TypeID = DefinedFieldTypeDictionary.Csint;
			_TypeName = "csint";
			_TypeDesc = "複合整数";
		}

		/// <summary>
		/// csint values are typed as short, like sint.
		/// </summary>
		public override Type GetFieldType(){ return typeof( short ); }
		
		public override bool HasAdditionalInfo(){ return true; }
		
		public override AdditionalFieldInfo CreateAdditionalFieldInfo()
		{
			return new CombinedSInt();
		}

		public override AdditionalFieldInfo ChangeAdditionalFieldInfo( AdditionalFieldInfo obj, ROMDataSet ds, TableDefinition td, int CurrentIndex )
		{
			// 型チェック
			if( obj == null )
				obj = new CombinedSInt();
				
			// Same handling as cuint, with CombinedSInt as the default when obj is null.
			CombinedValue _obj = obj as CombinedValue;
			// -----
			CombinedValueForm form = new CombinedValueForm();
			form.ds = ds;
			form.td = td;
			form.SetInfo( ref _obj );
			// Both composite types share CombinedValueForm and return its CVInfo on OK.
			if( form.ShowDialog() == DialogResult.OK )
				return form.CVInfo;
			else
				return null;
		}
	}
}
