/*
 * The "wait" command holds the script until the condition named by its type attribute is met:
 * "time" waits for a duration, "touch" for a touch or a voice timeout, and "select" for a choice.
 * Begin picks the matching handler from propertyArray_, wraps it in a Token and returns true.
 * UpdateCoroutine calls the token each frame with the element and keeps running while the handler
 * returns true. Every handler ends the wait at once during read-skip.
 */
using UnityEngine;

namespace Prirobex
{
	public class CommandWait : CommandBase
	{
		public CommandWait ()
		{
		}
	
		public override string GetTagName() 
		{
			return "wait";
		}

		/// <summary>
		/// param is the command element, and updateParam carries the token's elapsed time, boxed as
		/// an object, from one frame to the next.
		/// </summary>
		private delegate bool UpdateToken( object param, ref object updateParam );
		private static string _TYPE_NAME_TIME   = "time";
		private static string _TYPE_NAME_TOUCH  = "touch";
		private static string _TYPE_NAME_SELECT = "select";
		private TokenProperty[] propertyArray_ = new TokenProperty[]{
				  new TokenProperty( _TYPE_NAME_TIME,   UpdateWaitTime )
				, new TokenProperty( _TYPE_NAME_TOUCH,  UpdateWaitTouch )
				, new TokenProperty( _TYPE_NAME_SELECT, UpdateWaitSelect )
		};
		private Token currentToken_;
		private CommandElement element_;
		private float progressTime_;

		private class TokenProperty
		{
			public UpdateToken updateFunc_;
			public string typeName_ = string.Empty;

			public TokenProperty( string name, UpdateToken func )
			{
				typeName_   = name;
				updateFunc_ = func;
			}
		}

		private class Token
		{
			private TokenProperty property_;
			private float progressTime_;
			
			public Token( TokenProperty property )
			{
				property_     = property;
				progressTime_ = 0f;
			}

			public void Release()
			{
				property_ = null;
				progressTime_ = 0f;
			}
			
			public bool Update( object param )
			{
				if( property_ != null )
				{
					// The float is boxed for the ref object call and unboxed afterwards, so a
					// handler must leave a float in updateParam; touch and select leave it
					// untouched.
					object obj = progressTime_;
					bool ret = property_.updateFunc_( param, ref obj );
					progressTime_ = (float)obj;
					return ret;
				}
				return false;
			}
		}

		private static bool UpdateWaitTime( object param, ref object updateParam )
		{
			MgrTextScript inst = MgrTextScript.Instance;
			if( inst.ReadSkip )
			{
				return false;
			}
			// Elapsed time grows by the frame's deltaTime before the comparison. Example: with
			// time "0.5" and 0.02 s frames, the wait holds for about 25 frames.
			float progressTime = (float)updateParam;
			progressTime += Time.deltaTime;
			updateParam = progressTime;

			CommandElement element = param as CommandElement;
			if( element != null )
			{
				// Without a time attribute the wait ends on the first update.
				if( element.HasElementName( "time" ) )
				{
					float time = 0f;
					// Skip mode uses SkipPlayTime and auto mode uses AutoPlayTime in place of the
					// attribute, and skip takes precedence.
					if( inst.Skip )
					{
						time = inst.SkipPlayTime;
					}
					else if( inst.Auto )
					{
						time = inst.AutoPlayTime;
					}
					else
					{
						time = (float)ObjectUtility.TryParse<float>( element.GetValue( "time" ) );
					}
					if( progressTime < time )
					{
						return true;
					}
				}
			}
			return false;
		}

		private static bool UpdateWaitTouch( object param, ref object updateParam )
		{
			MgrTextScript inst = MgrTextScript.Instance;
			if( inst.ReadSkip )
			{
				return false;
			}

			// 音声待ち時間切れかどうか
			if( inst.UpdatePlayTime() )
			{
				// When the voice wait has run out, the wait ends and the play timer is reset.
				inst.ClearPlayTime();
				return false;
			}
			// タッチきたかどうか
			bool ret = true;
			if( inst.IsTouch ) 
			{
				ret = false;
			}
			// The touch flag is cleared every frame, so only a touch registered since the last
			// frame counts.
			inst.Touch = false;
			return ret;
		}

		private static bool UpdateWaitSelect( object param, ref object updateParam )
		{
			MgrTextScript inst = MgrTextScript.Instance;
			if( inst.ReadSkip )
			{
				return false;
			}
			// Auto and skip are turned off every frame while a choice is pending; after the
			// choice, auto returns only in full-auto mode.
			inst.Auto = false;
			inst.Skip = false;
			if( inst.CmdSelectMgr.IsSelected )
			{
				if( inst.FullAuto )
				{
					inst.Auto = inst.FullAuto;
				}
				return false;
			}
			return true;
		}

		public override bool Begin( ScriptContext context, CommandElement element )
		{
			base.Begin( context, element );
			string typeValue = element.GetValue( "type" ) as string;
			if( ! string.IsNullOrEmpty( typeValue ) )
			{
				// Type names match case-sensitively, and an unknown or missing type returns false,
				// so the command ends without waiting.
				int index = System.Array.FindIndex<TokenProperty>( propertyArray_, (match) =>
						{
							return match.typeName_.Equals( typeValue );
						} );
				if( 0 <= index )
				{
					currentToken_ = new Token( propertyArray_[index] );
					element_ = element;
					progressTime_ = 0f;
				    return true;
				}
			}
		    return false;
		}

		public override bool UpdateCoroutine( ScriptContext context ) 
		{
			if( currentToken_ != null )
			{
				bool ret = currentToken_.Update( element_ );
				if( ! ret )
				{
					// The finished token is dropped, so later updates fall through to the base and
					// return false.
					currentToken_.Release();
					currentToken_ = null;
				}
				return ret;
			}
			return base.UpdateCoroutine( context );
		}
	}
}
