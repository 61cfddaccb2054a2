/*
 * Registers scene objects under position names, keyed by the hash code of the lower-cased name so
 * lookups ignore case. Callers add a target with SetTarget, fetch it by position with GetTarget,
 * and look up its key from the object's name with GetTargetKey. They remove it by position or by
 * object reference. Missing or repeated positions are reported with a warning log and a null or
 * false result.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Prirobex
{
	public class CommandCharacterManager : ICommandManager
	{
		public CommandCharacterManager()
		{
		}
		
		public void Release()
		{
			if( dict_ != null )
			{
				dict_.Clear();
			}
		}

		// 対象の挿入
		public void SetTarget( string position, GameObject target )
		{
			int hashCode = GetHashCode( position );
			// A null or empty position gets key -1 and skips the duplicate check.
			if( ! string.IsNullOrEmpty( position ) && dict_.ContainsKey( hashCode ) )
			{
				Debug.SysLogWarning( string.Format( "target posision({0}) regist already!!}}", position ) );
				return;
			}
			dict_.Add( hashCode, target );
		}

		// 対象の取得
		public object GetTarget( string position )
		{
			int hashCode = GetHashCode( position );
			if( ! string.IsNullOrEmpty( position ) && dict_.ContainsKey( hashCode ) )
			{
				return dict_[ hashCode ];
			}
			Debug.SysLogWarning( string.Format( "target posision({0}) regist not found!!}}", position ) );
			return null;
		}

		/// <summary>
		/// Returns the key of the first stored object whose name equals valueName, or -1 when none
		/// matches or the map is empty. The value and key arrays come from the same dictionary,
		/// whose Keys and Values enumerate in matching order, so one index pairs them.
		/// </summary>
		public int GetTargetKey( string valueName )
		{
			if( 0 < dict_.Count )
			{
				GameObject[] valueArray = new GameObject[ dict_.Count ];
				dict_.Values.CopyTo( valueArray, 0 );
				int index = System.Array.FindIndex<GameObject>( valueArray, (match) =>
									{
										return match.name.Equals( valueName );
									} );
				if( 0 <= index )
				{
					int[] hashArray = new int[ dict_.Count ];
					dict_.Keys.CopyTo( hashArray, 0 );
					return hashArray[ index ];
				}
			}
			return -1;
		}
		// 対象の削除
		public bool ClearTarget( string position )
		{
			int hashCode = GetHashCode( position );
			if( ! string.IsNullOrEmpty( position ) && dict_.ContainsKey( hashCode ) )
			{
				dict_.Remove( hashCode );
				return true;
			}
			Debug.SysLogWarning( string.Format( "target posision({0}) regist not found!!}}", position ) );
			return false;
		}
		// 対象の削除
		public bool ClearTarget( GameObject target )
		{
			// Uses the same index pairing as GetTargetKey; only the first entry holding this
			// object is removed.
			GameObject[] valueArray = new GameObject[ dict_.Count ];
			dict_.Values.CopyTo( valueArray, 0 );
			int index = System.Array.FindIndex<GameObject>( valueArray, (match) =>
						{
							return target.Equals( match );
						} );
			if( 0 <= index )
			{
				int[] hashArray = new int[ dict_.Count ];
				dict_.Keys.CopyTo( hashArray, 0 );
				dict_.Remove( hashArray[ index ] );
				return true;
			}
			Debug.SysLogWarning( "target object regist not found!!}" );
			return false;
		}


		// 位置からキーを取得
		protected int GetHashCode( string position )
		{
			// Example: "Left" and "LEFT" both become "left" and share one key.
			if( ! string.IsNullOrEmpty( position ) )
			{
				position = position.ToLower();
				return position.GetHashCode();
			}
			return -1;
		}
		
		/// <summary>
		/// Holds every registered target; Release empties it.
		/// </summary>
		private Dictionary<int, GameObject> dict_ = new Dictionary<int, GameObject>();
	}
}
