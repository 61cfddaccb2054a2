/*
 * Base class for script commands keyed by a tag name. Callers go through BeginCall, UpdateCall and
 * EndCall, which wrap the overridable Begin, UpdateCoroutine and End; subclasses return true from
 * Begin or UpdateCoroutine while they still have work. BeginCall and EndCall share the through
 * state of the tag manager. A failed flag or choice condition starts skipping at this tag,
 * commands met while skipping run neither Begin nor End, and the close of the same tag ends
 * skipping.
 */
using UnityEngine;

namespace Prirobex
{
	public abstract class CommandBase
	{
		public abstract string GetTagName();

		// 一意に判別できる整数を取得する
		public virtual int GetTagCode() 
		{
		    string tagName = GetTagName();
		    if( string.IsNullOrEmpty( tagName ) )
			{
				return string.Empty.GetHashCode();
			}
			return tagName.GetHashCode();
		}

		// 開始
		public virtual bool Begin( ScriptContext context, CommandElement element )
		{
			return false;
		}

		public bool BeginCall( ScriptContext context, CommandElement element )
		{
			// Tag-less commands such as the plain text command are logged and matched as "text".
			string tag = string.IsNullOrEmpty( GetTagName() ) ? "text" : GetTagName();
			CommandTagManager cmdTagMgr = MgrTextScript.Instance.CmdTagMgr;
			// Skipping starts when the element has a flag_result whose flag is off, or a
			// choice_result that differs from the current selection. During read-skip both Exist
			// checks report false, so no skip starts.
			if( ( element.ExistIsFlag() && ! element.IsEnableFlag() )
			 || ( element.ExistIsSelected() && ! element.IsEnableSelected() ) )
			{
				cmdTagMgr.StartThrough( tag );
			}
			if( ! cmdTagMgr.IsThrough )
			{
				string logstr = tag + " Initialize";
				logstr += string.Format( ", {0}", element.ToString() );
				Debug.SysLog( logstr );
				return Begin( context, element );
			}
			return false;
		}

		// 更新コルーチン
		public virtual bool UpdateCoroutine( ScriptContext context ) 
		{
			return false;
		}

		public bool UpdateCall( ScriptContext context )
		{
			return UpdateCoroutine( context );
		}

		// 終了
		public virtual bool End( ScriptContext context, CommandElement element )
		{
			return false;
		}

		public bool EndCall( ScriptContext context, CommandElement element )
		{
			string tag = string.IsNullOrEmpty( GetTagName() ) ? "text" : GetTagName();
			CommandTagManager cmdTagMgr = MgrTextScript.Instance.CmdTagMgr;
			bool ret = false;
			if( ! cmdTagMgr.IsThrough )
			{
				string logstr = "/" + tag + " Finalize";
				logstr += string.Format( ", {0}", element.ToString() );
				Debug.SysLog( logstr );
				ret = End( context, element );
			}
			// Only the close of the tag named when skipping began ends it, so the opening
			// command's own End is skipped as well.
			if( string.Equals( cmdTagMgr.ThroughTagName, tag ) )
			{
				cmdTagMgr.EndThrough();
			}
			return ret;
		}

		protected delegate T EnumNameToEnum<T>( string name );

		/// <summary>
		/// Resolves an enum from an attribute value: value types convert directly, and strings go
		/// through the caller's converter. If the result is still the default member, the string
		/// name (empty for value-type input) goes to CommandUtility.NameToIndex. A non-negative
		/// index then fetches a runtime parameter stored under this command's tag.
		/// </summary>
		protected T GetEnumID<T>( object elementValue, EnumNameToEnum<T> toEnum ) where T :  struct, System.IConvertible
		{
			T enm = default( T );
			if( elementValue != null )
			{
				string name = string.Empty;
				if( elementValue.GetType().IsValueType )
				{
					enm = (T)System.Enum.ToObject( typeof( T ), elementValue );
				}
				else
				{
					name = elementValue as string;
					if( ! string.IsNullOrEmpty( name ) )
					{
						enm = toEnum( name );
					}
				}
				if( enm.Equals( default( T ) ) )
				{
					int index = CommandUtility.NameToIndex( name );
					if( 0 <= index )
					{
						enm = (T)MgrTextScript.Instance.GetRuntimeParam( GetTagName(), index );
					}
				}
			}
			return enm;
		}
	}
}
