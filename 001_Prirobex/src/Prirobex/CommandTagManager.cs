/*
 * Maps script tag names to registered CommandBase handlers and parses a tag plus the rest of its
 * script line into a CommandElement. InitializeOnce stores each command under its GetTagCode
 * value, while every lookup hashes the tag string with GetHashCode, so a command is found only
 * when those two numbers match. Runnable parses the tag and calls BeginCall at once. GetCommand
 * and GetCommandFromTag parse it and return the command, and a closing tag such as "/name" is sent
 * to EndCall instead. The through flag and tag name are only stored here, for callers to read.
 */
using System;
using System.Collections.Generic;

namespace Prirobex
{
	/// <summary>
	/// タグ制御クラス.
	/// </summary>
	public class CommandTagManager : ICommandManager
	{
		/// <summary>
		/// タグコマンド.
		/// </summary>
		private Dictionary<int,CommandBase> commandDict_ = null;
		/// <summary>
		/// スルーするタグの名前.
		/// StartThrough,EndThrough内でのみ設定する.
		/// </summary>
		private string throughTagName_ = string.Empty;
		/// <summary>
		/// スルー中か？.
		/// </summary>
		private bool through_ = false;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public CommandTagManager()
		{
			if( null == commandDict_ )
			{
				// キーがぶつかった事はないので
				// ソートしたければ利用変更する
				commandDict_ = new Dictionary<int,CommandBase>();
			}
		}

		/// <summary>
		/// コマンド辞書を要求要塞で返す.
		/// モードに応じ新規作成を行う.
		/// </summary>
		protected Dictionary<int,CommandBase> CommandDictionary
		{
			get
			{
				// OnFinalize sets the field to null, so this builds a new empty dictionary on next
				// use; commands registered before that are not restored.
				if( null == commandDict_ )
				{
					// キーがぶつかった事はないので
					// ソートしたければ利用変更する
					commandDict_ = new Dictionary<int,CommandBase>();
				}
				return commandDict_;
			}
		}
		/// <summary>
		/// スルー中か？.
		/// </summary>
		public bool IsThrough
		{
			get{ return through_; }
		}
		/// <summary>
		/// Through.
		/// </summary>
		protected bool Through
		{
			set{ through_ = value; }
		}
		/// <summary>
		/// スルー時のタグを保存します.
		/// </summary>
		public string ThroughTagName
		{
			get{ return throughTagName_; }
			set{ throughTagName_ = value; }
		}

		/// <summary>
		/// コアコマンドを作る.
		/// </summary>
		/// <returns>The command impl.</returns>
		/// <param name="dict">Dict.</param>
		private void RegisterCommand( ref Dictionary<int,CommandBase> dict,
		                              CommandBase command )
		{
			if( null != dict && null != command )
			{
				int hashCode = command.GetTagCode();
				// When a tag code repeats, the first command stays and only a warning is logged; a
				// null dictionary or null command is skipped silently.
				if( false == dict.ContainsKey( hashCode ) )
				{
					dict.Add( hashCode, command );
				}
				else
				{
					Debug.SysLogWarning( string.Format( "tagCode:{0}, tagName:{1}, is Already Regist Error!!",
					                                    hashCode, command.GetTagName() ) );
				}
			}
		}
		/// <summary>
		/// Interrupts the text command.
		/// </summary>
		/// <returns>The interrupt text command.</returns>
		/// <param name="tag">Tag.</param>
		/// <param name="text">Text.</param>
		public CommandInterrupt CreateCommandInterrupt( string tag, CommandElement element )
		{
			bool close = false;
			string pattern = "/";
			// Everything up to and including the first '/' is cut off and marks a closing tag:
			// "/ruby" is looked up as "ruby" with close = true, while a tag without '/' is looked
			// up unchanged with close = false.
			int tagHead = tag.IndexOf( pattern );
			if( 0 <= tagHead )
			{
				close = true;
				tag = tag.Substring( tagHead + pattern.Length );
			}
			int hashTagCode = tag.GetHashCode();
			if( true == CommandDictionary.ContainsKey( hashTagCode ) &&
				null != CommandDictionary[ hashTagCode ] )
			{
                return new CommandInterrupt( CommandDictionary[ hashTagCode ],
				                             element, close );
			}
			Debug.SysLogWarning( string.Format( "Runnable tag:{0}, hashCode:{1}, Command = null Error!!",
			                                    tag, hashTagCode ) );
			return null;
		}
		/// <summary>
		/// Initializes the once.
		/// </summary>
		/// <param name="useCommandArray">Use command array.</param>
		public void InitializeOnce( CommandBase[] useCommandArray )
		{
			// A null or empty array registers nothing; repeat calls add to the entries already
			// stored, so only new tag codes take effect.
			if( null != useCommandArray && 0 < useCommandArray.Length )
			{
				Dictionary<int,CommandBase> dict = CommandDictionary;
				for( int i = 0; i < useCommandArray.Length; i++ )
				{
					RegisterCommand( ref dict, useCommandArray[ i ] );
				}
			}
		}
		/// <summary>
		/// リリース処理.
		/// </summary>
		public void Release()
		{
			EndThrough();
		}
		/// <summary>
		/// 破棄処理.
		/// </summary>
		public void OnFinalize()
		{
			// 登録したコアコマンドを全て破棄.
			if( null != commandDict_ && 0 < commandDict_.Count )
			{
				// The keys are copied to an array first because removing entries while enumerating
				// Keys would throw.
				int[] keyArray = new int[ commandDict_.Count ];
				commandDict_.Keys.CopyTo( keyArray, 0 );
				for( int i = 0; i < keyArray.Length; i++ )
				{
					commandDict_.Remove( keyArray[ i ] );
				}
				commandDict_.Clear();
			}
			commandDict_ = null;

			Release();
		}

		/// <summary>
		/// コマンドのスルーを開始する.
		/// </summary>
		/// <param name="tagName">Tag name.</param>
		public void StartThrough( string tagName )
		{
			Debug.SysLog( "StartThrough tagName:" + tagName );
			Through = true;
			ThroughTagName = tagName;
		}
		/// <summary>
		/// コマンドのスルーを終了する.
		/// ThroughTagName, Throughを初期化する.
		/// </summary>
		public void EndThrough()
		{
			Debug.SysLog( "EndThrough tagName:" + ThroughTagName );
			ThroughTagName = string.Empty;
			Through = false;
		}

		/// <summary>
		/// タグからコマンドを取得する.
		/// </summary>
		/// <returns>The command.</returns>
		/// <param name="tag">Tag.</param>
		public CommandBase GetCommand( ScriptContext context, string tag, 
		                               ref string line,
		                               ref CommandElement element )
		{
			// Both paths fill element through GetCommandFromTag, so a null element is rejected
			// before any parsing starts.
			if( null == element )
			{
				Debug.SysLogWarning( "GetCommand element = null, Error!!" );
				return null;
			}

			// 最終終了タグ処理を行う指示がのこっている場合.
			string endTagStr = "/";
			int headIndex = tag.IndexOf( endTagStr );
			// For a closing tag, the name after '/' is parsed like an opening tag, which consumes
			// its arguments from line into element. EndCall then runs, and null is returned so the
			// caller has nothing to begin.
			if( 0 <= headIndex )
			{
				tag = tag.Substring( headIndex + endTagStr.Length );
				CommandBase command = GetCommandFromTag( tag, ref line, ref element );
				if( null != command )
				{
					command.EndCall( context, element );
				}
				return null;
			}

			return GetCommandFromTag( tag, ref line, ref element );
		}

		/// <summary>
		/// コマンドを実行する.
		/// </summary>
		public bool Runnable( ScriptContext context, string tag, ref string line )
		{
			// Stays true when the tag is unknown or its command is null, so the caller keeps
			// going; otherwise it is whatever BeginCall returns.
			bool nextRequest = true;
			int hashTagCode = tag.GetHashCode();
			if( true == CommandDictionary.ContainsKey( hashTagCode ) )
			{
				CommandElement element = new CommandElement();
				// An empty tag is plain text, handled by whichever command is registered under the
				// empty string's hash code.
				if( string.IsNullOrEmpty( tag ) )
				{
					// タグが見つからなかった
					// ed.タグ独自処理を許すため、Commandを実装しておく.
					int textEndIndex = line.IndexOf( "<" );
					// Text runs up to the next '<': line "Hello<wait>" gives text "Hello" and
					// leaves "<wait>" in line. With no '<', the whole line plus "\n" becomes the
					// text and line is emptied.
					if( 0 <= textEndIndex )
					{
						string addLine = line.Substring( 0, textEndIndex );
						element.Add( "text", addLine );
						line = line.Substring( textEndIndex );
					}
					else
					{
						element.Add( "text", line + "\n" );
						line = string.Empty;
					}
					nextRequest = CommandDictionary[ hashTagCode ].BeginCall( context, element );
				}
				else if( null != CommandDictionary[ hashTagCode ] )
				{
					// タグから引数分解.
					// 引数を分解する場合はfloat, int型で分解する.
					object value = null;
					
					//１つ目のタグはいらないので削除しておく.
					int notUseStartIndex = line.IndexOf( tag );
					// Cuts line through the first occurrence of the tag name, so argument parsing
					// starts after it.
					if( 0 <= notUseStartIndex )
					{
						line = line.Substring( notUseStartIndex + tag.Length );
					}

					// =まで一個づつ削る.
					string elementName = string.Empty;
					// The loop body runs at least once, so one name/value pair is read even for a
					// tag without arguments. An empty name is warned about but still added.
					// Reading stops when IsAnalysisTagEnd reports the end of the tag.
					while( true )
					{
						elementName = TextAssetAnalysis.GetElementName( ref line );
						if( true == string.IsNullOrEmpty( elementName ) )
						{
							Debug.SysLogWarning( "string.IsNullOrEmpty (elementName) Warning!!" );
						}

						value = TextAssetAnalysis.GetValue( ref line );
						element.Add( elementName, value );

						if( true == TextAssetAnalysis.IsAnalysisTagEnd( line ) )
						{
							// Commandのtag解析を終了する.
							break;
						}
					}

					// コマンドの実行
					nextRequest = CommandDictionary[ hashTagCode ].BeginCall( context, element );
				}
				else
				{
					Debug.SysLogWarning( "Runnable tag:" + tag + ", hashCode:" + hashTagCode 
					                   		+ ", Command = null Error!!" );
				}
			}
			else
			{
				Debug.SysLogWarning( "Runnable tag:" + tag + ", Unknown!!" );
			}
			return nextRequest;
		}

		/// <summary>
		/// Parses the same way as Runnable, but returns the command instead of beginning it, and
		/// does not cut the tag name out of line first.
		/// </summary>
		public CommandBase GetCommandFromTag( string tag, ref string line, 
			                                  ref CommandElement element )
		{
			CommandBase command = null;
			int hashTagCode = tag.GetHashCode();
			if( true == CommandDictionary.ContainsKey( hashTagCode ) )
			{
				if( string.IsNullOrEmpty( tag ) )
				{
					// タグが見つからなかった
					// text.タグ独自処理を許すため、Commandを実装しておく.
					// タグがほんかい検索する.
					int textEndIndex = line.IndexOf( "<" );
					// The text ends at the next '<' and line keeps the rest from '<' on. Without
					// '<', the remaining line plus "\n" (or only "\n" for an empty line) becomes
					// the text and line is emptied.
					if( 0 <= textEndIndex )
					{
						// 見つかれば、そこまでがテキスト
						string addLine = line.Substring( 0, textEndIndex );
						line = line.Substring( textEndIndex );

						// A newline is added only when TextAssetAnalysis.IsExistText is false for
						// the part of line left after the text.
						if( false == TextAssetAnalysis.IsExistText( line ) )
						{
							addLine += "\n";
						}
						element.Add( "text", addLine );
					}
					else
					{
						// タグが見つからない場合
						//行数がなくなるまでテキストになる.
						if( !string.IsNullOrEmpty( line ) )
						{
							element.Add( "text", 
							             line + "\n" );
							line = string.Empty;
						}
						else
						{
							element.Add( "text", 
							             "\n" );
							line = string.Empty;
						}
					}

					command = CommandDictionary[ hashTagCode ];
				}
				else if( null != CommandDictionary[ hashTagCode ] )
				{
					// タグから引数分解.
					// 引数を分解する場合はfloat, int型で分解する.
					object value = null;
					
					// =まで一個づつ削る.
					string elementName = string.Empty;
					// Unlike Runnable, the end check comes before the first pair, so a tag without
					// arguments adds nothing to element.
					while( false == TextAssetAnalysis.IsAnalysisTagEnd( line ) )
					{
						elementName = TextAssetAnalysis.GetElementName( ref line );
						if( true == string.IsNullOrEmpty( elementName ) )
						{
							Debug.SysLogWarning( "string.IsNullOrEmpty (elementName) Warning!!" );
						}

						value = TextAssetAnalysis.GetValue( ref line );
						element.Add( elementName, value );

						if( true == TextAssetAnalysis.IsAnalysisTagEnd( line ) )
						{
							// Commandのtag解析を終了する.
							break;
						}
					}
					command = CommandDictionary[ hashTagCode ];
				}
				else
				{
                    Debug.SysLogWarning( "GetCommandFromTag tag:" + tag + ", hashCode:" + hashTagCode 
					                    + ", Command = null Error!!" );
				}
			}
			else
			{
				// An unknown tag returns null and leaves line and element untouched.
				Debug.SysLogWarning( "GetCommandFromTag tag:" + tag + ", Unknown!!" );
			}
			return command;
		}
	}
}
