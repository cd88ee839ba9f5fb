/*
 * Compares two list items by one property for sorting, in a chosen direction. For ROMIndexElem
 * items, the upper-cased property name selects startpos, endpos, length, elemcount, elemsize or
 * name and compares that member directly, integers numerically and names as text. Any other T is
 * read by reflection and compared by its ToString text. Descending order negates the ascending
 * result.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace PluginBase
{
	public class ROMIndexElemComparer<T> : IComparer<T>
	{
		#region private メンバ変数

		private PropertyDescriptor _prop;
		private ListSortDirection _direction;

		#endregion private メンバ変数

		#region public メソッド(コンストラクタ)

		public ROMIndexElemComparer(PropertyDescriptor prop, ListSortDirection direction)
		{
			_prop = prop;
			_direction = direction;
		}

		#endregion public メソッド(コンストラクタ)	

		#region private メソッド

		private object GetPropValue(T val, string prop)
		{
			// If T has no public property with this name, GetProperty returns null and this line
			// throws.
			return val.GetType().GetProperty(prop).GetValue(val, null);
		}

		#endregion private メソッド

		#region IComparer<T> メンバ

		int IComparer<T>.Compare(T x, T y)
		{
			// The branch is chosen from x alone; y is converted with as.
			if( x is ROMIndexElem )
			{
				ROMIndexElem _x = x as ROMIndexElem;
				ROMIndexElem _y = y as ROMIndexElem;
				
				if( _direction == ListSortDirection.Ascending )
					return CompareAsc( _x, _y, _prop.Name.ToUpper() );
				else
					return CompareDesc( _x, _y, _prop.Name.ToUpper() );
			}
			else
			{
				object _curX = GetPropValue( x, _prop.Name );
				object _curY = GetPropValue( y, _prop.Name );
				if( _direction == ListSortDirection.Ascending )
					return CompareAsc( _curX, _curY );
				else
					return CompareDesc( _curX, _curY );
			}
		}
		
		private int CompareAsc( ROMIndexElem x, ROMIndexElem y, string name )
		{
			// If the name matches none of the keys, both values stay -1 and the items compare as
			// equal.
			int x_val = -1;
			int y_val = -1;
			if( name == ROMIndexDictionary.startpos.ToUpper() )
			{
				x_val = x.startpos;
				y_val = y.startpos;
			}
			else if( name == ROMIndexDictionary.endpos.ToUpper() )
			{
				x_val = x.endpos;
				y_val = y.endpos;
			}
			else if( name == ROMIndexDictionary.length.ToUpper() )
			{
				x_val = x.length;
				y_val = y.length;
			}
			else if( name == ROMIndexDictionary.elemcount.ToUpper() )
			{
				x_val = x.elemcount;
				y_val = y.elemcount;
			}
			else if( name == ROMIndexDictionary.elemsize.ToUpper() )
			{
				x_val = x.elemsize;
				y_val = y.elemsize;
			}
			else if( name == ROMIndexDictionary.name.ToUpper() )
			{
				string x_name = x.name;
				string y_name = y.name;
				return CompareAsc( x_name, y_name );
			}
			
			if( x_val < y_val ) return -1;
			else if( x_val > y_val ) return 1;
			else return 0;			
		}
		
		private int CompareDesc( ROMIndexElem x, ROMIndexElem y, string name )
		{
			// Negating the result reverses the order; equal items stay at 0.
			return -1 * CompareAsc( x, y, name );
		}
		private int CompareAsc( object x, object y )
		{
			// Values are compared as text, so numbers compare digit by digit: 10 sorts before 9.
			return x.ToString().CompareTo( y.ToString() );
		}
		
		private int CompareDesc( int x, int y ) { return -1 * CompareAsc( x, y ); }
		private int CompareDesc( object x, object y ) { return -1 * CompareAsc( x, y ); }
		
		#endregion IComparer<T> メンバ
	}
}
