/*
 * Parses an object's ToString text into the numeric, bool or char type T with that type's TryParse
 * and returns the boxed result. It returns null after a warning when obj is null, the text does
 * not parse, or T is none of the handled types. Strings come back as the ToString text, and arrays
 * are returned as they are.
 */
using System;

namespace Prirobex
{
	/// <summary> オブジェクト関連ユーティリティ. </summary>
	public sealed class ObjectUtility
	{
		/// <summary>
		/// 文字列から指定型へのパース処理
		/// </summary>
		/// <param name="obj">文字列</param>
		/// <returns>変換した型</returns>
		public static object TryParse<T>( object obj )
		{
			Type type = typeof( T );

			if( null == obj ) {
				Debug.SysLogWarning( string.Format( "<color=red>obj is Invalid!!</color>" ) );
				return null;
			} else if( type == typeof( System.Boolean ) ) {
				int val;
				// Booleans are read as integers: "0" gives false, any other integer such as "2" or
				// "-1" gives true, and text like "true" fails and yields null.
				if( int.TryParse( obj.ToString(), out val ) ) {
					return ( ( 0 == val ) ? false : true );
				}
			} else if( type == typeof( int ) ) {
				int val;
				if( int.TryParse( obj.ToString(), out val ) ) {
					return val;
				}
			} else if( type == typeof( uint ) ) {
				uint val;
				if( uint.TryParse( obj.ToString(), out val ) ) {
					return val;
				}
			} else if( type == typeof( short ) ) {
				short val;
				if( short.TryParse( obj.ToString(), out val ) ) {
					return val;
				}
			} else if( type == typeof( ushort ) ) {
				ushort val;
				if( ushort.TryParse( obj.ToString(), out val ) ) {
					return val;
				}
			} else if( type == typeof( long ) ) {
				long val;
				if( long.TryParse( obj.ToString(), out val ) ) {
					return val;
				}
			} else if( type == typeof( ulong ) ) {
				ulong val;
				if( ulong.TryParse( obj.ToString(), out val ) ) {
					return val;
				}
			} else if( type == typeof( byte ) ) {
				byte val;
				if( byte.TryParse( obj.ToString(), out val ) ) {
					return val;
				}
			} else if( type == typeof( char ) ) {
				char val;
				if( char.TryParse( obj.ToString(), out val ) ) {
					return val;
				}
			} else if( type == typeof( float ) ) {
				float val;
				if( float.TryParse( obj.ToString(), out val ) ) {
					return val;
				}
			} else if( type == typeof( double ) ) {
				double val;
				if( double.TryParse( obj.ToString(), out val ) ) {
					return val;
				}
			} else if( type == typeof( string ) ) {
				return obj.ToString();
			} else if( type.IsArray ) {
				// Arrays are not parsed; the same object comes back whatever its element type.
				return obj;
			}
			
			// Failed parses and unhandled types such as decimal both end here.
			Debug.SysLogWarning( string.Format( "TryParse Result false!!" ) );
			return null;
		}

	} // class ObjectUtility
} // namespace Prirobex
