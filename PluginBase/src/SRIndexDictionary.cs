/*
 * Tracks subroutines by start address, with reference counts for those found by automatic
 * disassembly. SRIndexDictionary maps each start address to an SRIndexElem that stores the same
 * address. Moves therefore go through the dictionary's ChangeStartPos so the key and the element
 * stay in step. Only elements with AutoDis set take part in reference counting, and DecRefCount
 * removes such an element once its count reaches zero.
 */
using System.Windows.Forms;
using System.Collections.Generic;

namespace PluginBase
{
	/// <summary>
	/// SRの情報を保有するdictionary
	/// </summary>
	public class SRIndexDictionary : Dictionary<int, SRIndexElem>
	{
		/// <summary>
		/// Lookup that returns null instead of throwing for an unknown address.
		/// </summary>
		public SRIndexElem GetBody( int key )
		{
			if( ContainsKey( key ) )
				return this[ key ];
			else
				return null;
		}
		
		public void ChangeStartPos( int addr, int newaddr )
		{
			// Unlike GetBody, the indexer throws KeyNotFoundException when addr is absent.
			SRIndexElem elem = this[ addr ];
			ChangeStartPos( elem, newaddr );
		}
		public void ChangeStartPos( SRIndexElem elem, int newaddr )
		{
			if( elem == null ) return;
			if( !ContainsKey( elem.StartPos ) ) return;
			// Removes, updates, then re-adds the element under its new key. newaddr must be free:
			// Add throws if it already holds an element, and this one is then left out of the
			// dictionary.
			Remove( elem.StartPos );
			elem.ChangeStartPos( newaddr );
			Add( elem.StartPos, elem );
		}
		
		public void IncRefCount( int address )
		{
			var elem = GetBody( address );
			if( elem != null && elem.AutoDis == true )
				elem.IncRefCount();
		}
		public bool DecRefCount( int address )
		{
			var elem = GetBody( address );
			if( elem != null && elem.AutoDis == true )
			{
				elem.DecRefCount();
				// Example: a count of 1 drops to 0, CheckRefCount returns false, the entry is
				// removed and true is returned. Entries without AutoDis are never counted or
				// removed here.
				if( elem.CheckRefCount() == false )
				{
					Remove( elem.StartPos );
					return true;
				}
			}
			return false;			
		}

		public List<SRIndexElem> GetAutoDisasmedSRIndex()
		{
			var list = new List<SRIndexElem>();
			foreach( var n in this )
			{
				if( n.Value.AutoDis == true )
					list.Add( n.Value );
			}
			return list;
		}

	}

	/// <summary>
	/// SubRoutineの情報を保持するクラス
	/// </summary>
	public class SRIndexElem
	{
		// フィールド
		private int _StartPos;
		
		public int CallType = 3;
		// jsr0 jsr1 jsr2 jsl
		// jmp0 jmp1 jmp2 jml
		public bool m;
		public bool x;
		public PostmxState post_m;
		public PostmxState post_x;
		public bool AutoDis;
		public int refcount;
		public List<string> ArgList;

		// コンストラクタ
		public SRIndexElem( int addr )
		{
			_StartPos = addr;
		}
		
		public int StartPos{ get { return _StartPos; } }
		public void ChangeStartPos( int addr ){ _StartPos = addr; }
		
		public void IncRefCount(){ refcount ++; }
		/// <summary>
		/// Clamped at zero, so extra decrements have no effect.
		/// </summary>
		public void DecRefCount(){ refcount --; if( refcount <0 ) refcount = 0; }		
		public bool CheckRefCount(){ if( refcount > 0 ) return true; else return false; }
		
		
		public void SetArg( List<string> args )
		{
			// Stores the given list reference itself, so later changes to that list show here.
			ArgList = args;
		}
	}
}
