/*
 * Holds one script tag's attributes as parallel name, hash-code and value lists in source order,
 * with duplicates kept. HasElementName and GetValue ignore case and use the first match, while
 * Remove and RemoveLast match the exact name's hash. The typed getters read known attributes such
 * as position, name, time and src, and write their ref argument only on success, so otherwise the
 * caller's default stays. ExistIs* and IsEnable* decide whether BeginCall skips a command. Apply
 * passes the element's flag and choice settings to the player prefs and the select manager.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Prirobex
{
	public class CommandElement
	{
		/// <summary>
		/// Turns the text of an id attribute into an integer key, as used by GetID.
		/// </summary>
		public delegate int EnumNameToKey( string name );
		/// <summary>
		/// The three lists stay index-aligned: Add appends to each, and the Remove methods drop the
		/// same index from each.
		/// </summary>
		private List<string>	elementNameList_;
		private List<int>		elementHashCodeList_;
		private List<object>	elementObjectList_;

		public CommandElement ()
		{
			elementNameList_	= new List<string>();
			elementHashCodeList_= new List<int>();
			elementObjectList_	= new List<object>();
		}

		/// <summary>
		/// Returns false during read-skip whatever the attributes are, so flag conditions cause no
		/// skipping then; the default key is flag_result.
		/// </summary>
		public bool ExistIsFlag( string key = "" )
		{
			if( MgrTextScript.Instance.ReadSkip )
			{
				return false;
			}
			if( string.IsNullOrEmpty( key ) )
			{
				key = ELEMENT_KEY_FLAG_RESULT;
			}
			return HasElementName( key );
		}

		public bool ExistIsSelected( string key = "" )
		{
			if( MgrTextScript.Instance.ReadSkip )
			{
				return false;
			}
			if( string.IsNullOrEmpty( key ) )
			{
				key = ELEMENT_KEY_CHOICE_RESULT;
			}
			return HasElementName( key );
		}

		// フラグ判定
		public bool IsEnableFlag( string key = "" )
		{
			if( string.IsNullOrEmpty( key ) )
			{
				key = ELEMENT_KEY_FLAG_RESULT;
			}
			if( HasElementName( key ) )
			{
				string flag = GetValue( key ) as string;
				if( string.IsNullOrEmpty( flag ) )
				{
					return false;
				}
				// The flag_result text is parsed as an integer flag number, and that flag's state
				// in the player prefs decides; a missing or empty value counts as disabled.
				int ivalue = (int)ObjectUtility.TryParse<int>( flag );
				return MgrPlayerPrefs.Instance.IsFlag( ivalue );
			}
			return false;
		}

		// 選択肢判定
		public bool IsEnableSelected( string key = "" )
		{
			if( string.IsNullOrEmpty( key ) )
			{
				key = ELEMENT_KEY_CHOICE_RESULT;
			}
			if( HasElementName( key ) )
			{
				string result = GetValue( key ) as string;
				if( string.IsNullOrEmpty( result ) )
				{
					return false;
				}
				// The command is enabled only when the choice_result text equals the select
				// manager's current selection.
				string value = ObjectUtility.TryParse<string>( result ) as string;
				return string.Equals( value, MgrTextScript.Instance.CmdSelectMgr.Selected );
			}
			return false;
		}

		public void UpdateFlag()
		{
			// setflag raises and clearflag lowers the numbered player-prefs flag; an element may
			// carry both, and then both apply, set first.
			string key = "setflag";
			if( HasElementName( key ) )
			{
				int ivalue = (int)ObjectUtility.TryParse<int>( GetValue( key ) as string );
				MgrPlayerPrefs.Instance.SetFlag( ivalue );
			}
			string key2 = "clearflag";
			if( HasElementName( key2 ) )
			{
				int ivalue = (int)ObjectUtility.TryParse<int>( GetValue( key2 ) as string );
				MgrPlayerPrefs.Instance.ClearFlag( ivalue );
			}
		}

		// 選択肢の反映
		public void UpdateChoice()
		{
			// Stores the choice attribute as the current selection, which later choice_result
			// attributes are compared with in IsEnableSelected.
			if( HasElementName( ELEMENT_KEY_CHOICE ) )
			{
				string value = ObjectUtility.TryParse<string>( GetValue( ELEMENT_KEY_CHOICE ) ) as string;
				MgrTextScript.Instance.CmdSelectMgr.Selected = value;
			}
		}

		/// <summary>
		/// On success id takes the callback's result, not the attribute text.
		/// </summary>
		public bool GetID( ref int id, EnumNameToKey callback )
		{
			string key = "id";
			if( HasElementName( key ) )
			{
				string value = GetValue( key ) as string;
				if( ! string.IsNullOrEmpty( value ) )
				{
					id = callback( value );
					return true;
				}
			}
			return false;
		}

		public bool GetName( ref string name )
		{
			string key = "name";
			if( HasElementName( key ) )
			{
				string value = GetValue( key ) as string;
				if( ! string.IsNullOrEmpty( value ) )
				{
					name = value;
					return true;
				}
			}
			return false;
		}

		public bool GetData( ref string data )
		{
			string key = "data";
			if( HasElementName( key ) )
			{
				string value = GetValue( key ) as string;
				if( ! string.IsNullOrEmpty( value ) )
				{
					data = value;
					return true;
				}
			}
			return false;
		}

		public bool GetType( ref string typename )
		{
			string key = "type";
			if( HasElementName( key ) )
			{
				string value = GetValue( key ) as string;
				if( ! string.IsNullOrEmpty( value ) )
				{
					typename = value;
					return true;
				}
			}
			return false;
		}

		public bool GetPosition( ref string posText )
		{
			if( HasElementName( ELEMENT_KEY_POSITION ) )
			{
				string positionValue = GetValue( ELEMENT_KEY_POSITION ) as string;
				if( ! string.IsNullOrEmpty( positionValue ) )
				{
					posText = positionValue;
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// The position text goes through StringUtility.SplitCSV into a vector, whereas the string
		/// overload above returns it raw.
		/// </summary>
		public bool GetPosition( ref Vector2 outPos )
		{
			if( HasElementName( ELEMENT_KEY_POSITION ) )
			{
				string positionValue = GetValue( ELEMENT_KEY_POSITION ) as string;
				if( ! string.IsNullOrEmpty( positionValue ) )
				{
					outPos = (Vector2)StringUtility.SplitCSV<Vector2>( positionValue );
					return true;
				}
			}
			return false;
		}

		public bool GetPosition( ref Vector3 outPos )
		{
			if( HasElementName( ELEMENT_KEY_POSITION ) )
			{
				string positionValue = GetValue( ELEMENT_KEY_POSITION ) as string;
				if( ! string.IsNullOrEmpty( positionValue ) )
				{
					outPos = (Vector3)StringUtility.SplitCSV<Vector3>( positionValue );
					return true;
				}
			}
			return false;
		}

		// 左右反転
		public bool IsFlipX
		{
			get 
			{
				string key = "flipX";
				if( HasElementName( key ) )
				{
					// The stored object goes to TryParse<bool> without first being cast to string;
					// a missing flip attribute means false.
					return (bool)ObjectUtility.TryParse<bool>( GetValue( key ) );
				}
				return false;
			}
		}
		// 上下反転
		public bool IsFlipY
		{
			get 
			{
				string key = "flipY";
				if( HasElementName( key ) )
				{
					return (bool)ObjectUtility.TryParse<bool>( GetValue( key ) );
				}
				return false;
			}
		}

		public Vector3 GetScale()
		{
			// A missing or empty scale gives Vector3.one; otherwise two values set x and y, and z
			// stays 1.
			string key = "scale";
			if( HasElementName( key ) )
			{
				string scaleValue = GetValue( key ) as string;
				if( string.IsNullOrEmpty( scaleValue ) )
				{
					return Vector3.one;
				}
				Vector2 outVec = (Vector2)StringUtility.SplitCSV<Vector2>( scaleValue );
				return new Vector3( outVec.x, outVec.y, 1f );
			}
			return Vector3.one;
		}

		public bool GetSrc( ref string path )
		{
			string key = "src";
			if( HasElementName( key ) )
			{
				string srcValue = GetValue( key ) as string;
				if( ! string.IsNullOrEmpty( srcValue ) )
				{
					path = srcValue;
					return true;
				}
			}
			return false;
		}

		public bool IsPreload()
		{
			string key = "preload";
			if( HasElementName( key ) )
			{
				string srcValue = GetValue( key ) as string;
				if( ! string.IsNullOrEmpty( srcValue ) )
				{
					// Only the exact, case-sensitive value "metadata" turns preloading on.
					if( srcValue.Equals( "metadata" ) )
					{
						return true;
					}
				}
			}
			return false;
		}

		public bool IsLoop()
		{
			string key = "loop";
			if( HasElementName( key ) )
			{
				string loopValue = GetValue( key ) as string;
				if( ! string.IsNullOrEmpty( loopValue ) )
				{
					// Any nonzero integer means loop, for example "1" or "-1"; "0" means no loop.
					int ivalue = (int)ObjectUtility.TryParse<int>( loopValue );
					return ( 0 == ivalue ) ? false : true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// time, in-time and out-time are read the same way: a non-empty value is parsed as a float
		/// and the method returns true.
		/// </summary>
		public bool GetTime( ref float time )
		{
			string key = "time";
			if( HasElementName( key ) )
			{
				string value = GetValue( key ) as string;
				if( ! string.IsNullOrEmpty( value ) )
				{
					time = (float)ObjectUtility.TryParse<float>( value );
					return true;
				}
			}
			return false;
		}
		public bool GetInTime( ref float time )
		{
			string key = "in-time";
			if( HasElementName( key ) )
			{
				string value = GetValue( key ) as string;
				if( ! string.IsNullOrEmpty( value ) )
				{
					time = (float)ObjectUtility.TryParse<float>( value );
					return true;
				}
			}
			return false;
		}

		public bool GetOutTime( ref float time )
		{
			string key = "out-time";
			if( HasElementName( key ) )
			{
				string value = GetValue( key ) as string;
				if( ! string.IsNullOrEmpty( value ) )
				{
					time = (float)ObjectUtility.TryParse<float>( value );
					return true;
				}
			}
			return false;
		}

		// 同名別名の属性を持っているかを取得する
		public bool HasElementName( string elementName = null )
		{
			// Null or empty names never match. Example: a stored "FlipX" matches a query of
			// "flipx" through the lower-cased comparison.
			if( ! string.IsNullOrEmpty( elementName ) )
			{
				string elementNameLower = elementName.ToLowerInvariant();
				int index = elementNameList_.FindIndex( (match) => 
						{ 
							string lowerMatch = match.ToLowerInvariant();
							return ( elementName.Equals( match ) || elementNameLower.Equals( lowerMatch ) );
						} );
				if( 0 <= index )
				{
					return true;
				}
			}
			return false;
		}

		public string GetElementName( int index = 0 )
		{
			// An index at or past the count gives an empty string.
			if( index < elementNameList_.Count )
			{
	            return elementNameList_[ index ];
			}
            return string.Empty;
		}

		public string[] GetElementNames()
		{
			return elementNameList_.ToArray();
		}

		/// <summary>
		/// With no name, returns the first attribute's value, which commands treat as the tag's
		/// main value, such as the text of a plain text command or the size of a size tag. Returns
		/// null when the element has no attributes or the name is absent.
		/// </summary>
		public object GetValue( string elementName = null )
		{
			if( 0 < elementNameList_.Count )
			{
				if( ! string.IsNullOrEmpty( elementName ) )
				{
					string elementNameLower = elementName.ToLowerInvariant();
					int index = elementNameList_.FindIndex( (match) => 
							{ 
								string lowerMatch = match.ToLowerInvariant();
								return ( elementName.Equals( match ) || elementNameLower.Equals( lowerMatch ) ); 
							} );
					if( 0 <= index )
					{
						return elementObjectList_[ index ];
					}
				}
				else
				{
					return elementObjectList_[ 0 ];
				}
			}
			return null;
		}

		/// <summary>
		/// Duplicate names are appended, not replaced, and GetValue then returns the earliest one.
		/// </summary>
		public void Add( string elementName, object obj )
		{
			elementNameList_.Add( elementName );
			elementHashCodeList_.Add( elementName.GetHashCode() );
			elementObjectList_.Add( obj );
		}
		
		/// <summary>
		/// Matches by the hash of the exact name, so unlike the lookups this is case-sensitive; it
		/// removes the first occurrence, and RemoveLast removes the last.
		/// </summary>
		public void Remove( string tag )
		{
			var hashCode = tag.GetHashCode();
			int index = elementHashCodeList_.FindIndex( ( match ) => match == hashCode );
			if( 0 <= index )
			{
				elementNameList_.RemoveAt( index );
				elementHashCodeList_.RemoveAt( index );
				elementObjectList_.RemoveAt( index );
			}
		}

		public void RemoveLast( string tag )
		{
			var hashCode = tag.GetHashCode();
			int index = elementHashCodeList_.FindLastIndex( ( match ) => match == hashCode );
			if( 0 <= index )
			{
				elementNameList_.RemoveAt( index );
				elementHashCodeList_.RemoveAt( index );
				elementObjectList_.RemoveAt( index );
			}
		}
		
		/// <summary>
		/// Flags are updated before the choice.
		/// </summary>
		public void Apply()
		{
			UpdateFlag();
			UpdateChoice();
		}

		/// <summary>
		/// Lists one line per attribute with name, hash and value, as written to the logs by
		/// BeginCall and EndCall.
		/// </summary>
		public override string ToString ()
		{
			string str = string.Empty;
			for( int i = 0; i < elementHashCodeList_.Count; ++ i )
			{
				str += "\n";
				str += string.Format( "elementName:{0}", elementNameList_[i] );
				str += string.Format( ", hashCode:{0}", elementHashCodeList_[i] );
				str += string.Format( ", obj:{0}", elementObjectList_[i] );
			}
			return str;
		}

		private const string ELEMENT_KEY_POSITION 	 = "position";
		private const string ELEMENT_KEY_FLAG_RESULT = "flag_result";
		private const string ELEMENT_KEY_CHOICE 	 = "choice";
		private const string ELEMENT_KEY_CHOICE_RESULT = "choice_result";
	}

}
