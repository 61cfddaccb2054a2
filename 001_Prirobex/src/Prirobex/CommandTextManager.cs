/*
 * Builds the visible message text from a pending request string, pushes each change to the UI
 * through MgrUI.DrawText, and keeps a bounded backlog. Update reveals characters over time at a
 * speed chosen by MgrTextScript's Skip flag, while Flush reveals everything at once. Once the
 * request is used up, both ask MgrTextScript for a touch wait and a text clear, unless auto mode
 * is on and the line limit is not yet reached. StartRichText and EndRichText keep an open markup
 * span closed in the drawn text while its content is still being revealed. Speeds and the log size
 * come from ConfigBase when the object is built.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Prirobex
{
	/// <summary>
	/// バックログの構造体.
	/// </summary>
	public struct BackLogQueue
	{
		public string name_;
		public string message_;

		/// <summary>
		/// 配列から初期化.
		/// </summary>
		/// <param name="paramArray">Parameter array.</param>
		public BackLogQueue( string[] paramArray )
		{
			int valueIndex = 0;
			// paramArray[0] is the message and [1] is the name; a missing entry becomes an empty
			// string, so AddLog("text") logs a message with no name.
			message_ = ( valueIndex < paramArray.Length ) ? paramArray[ valueIndex ] : string.Empty;  ++valueIndex;
			name_ = ( valueIndex < paramArray.Length ) ? paramArray[ valueIndex ] : string.Empty; ++valueIndex;
		}
	}

	/// <summary>
	/// 文章、タグ制御クラス.
	/// </summary>
	public class CommandTextManager : ICommandManager
	{
		/// <summary>
		/// 描画文字指示.
		/// </summary>
		private const string DRAW_TEXT_FORMAT = "{0}{1}";
		/// <summary>
		/// スキップ時のデフォルト待ち時間.
		/// </summary>
		private const float DEFAULT_SKIP_WAIT_TIME = 0.1f;
		/// <summary>
		/// 描画用のテキスト.
		/// </summary>
		private StringBuilder drawText_ = new StringBuilder();
		/// <summary>
		/// Closing markup appended to the drawn text while a rich-text span is open; an empty value
		/// means no span is open.
		/// </summary>
		private string richTextEnd_ = string.Empty;
		/// <summary>
		/// 現在表示している文章.
		/// </summary>
		private StringBuilder currentText_ = new StringBuilder();
		/// <summary>
		/// トークネーム.
		/// </summary>
		private string talkName_ = string.Empty;
		/// <summary>
		/// トーク位置.
		/// </summary>
		private string textPosition_ = string.Empty;
		/// <summary>
		/// バックログ記録用リスト.
		/// </summary>
		private List<BackLogQueue> logList_ = null;
		/// <summary>
		/// バックログの最大数.
		/// </summary>
		private int logSize_ = 0;
		/// <summary>
		/// 進捗描画用.
		/// </summary>
		private float progressTime_ = 0.0f;
		/// <summary>
		/// UI文字を取得するobject.
		/// </summary>
		private MgrUI cachedUIMgr_ = MgrUI.Instance;
		/// <summary>
		/// リニア文字表記の最大行数.
		/// </summary>
		private int lineMaxSize_ = 0;
		/// <summary>
		/// オート機能時の経過時間.
		/// </summary>
		private float autoWaitTime_ = 0.0f;
		/// <summary>
		/// スキップ機能時の自動待機時間.
		/// </summary>
		private float skipWaitTime_ = 0.0f;
		/// <summary>
		/// スキップの速度.
		/// </summary>
		private float skipSpeed_ = 0.0f;
		/// <summary>
		/// キーボードのスキップ速度.
		/// </summary>
		private float defaultMessageSpeed_ = 0.0f;
		/// <summary>
		/// Flip x.
		/// </summary>
		private bool flipX_ = false;
		/// <summary>
		/// Flip y.
		/// </summary>
		private bool flipY_ = false;

		private MgrTextScript cachedTextScriptMgr_ = null;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public CommandTextManager()
		{
			Initialize();
            cachedTextScriptMgr_ = MgrTextScript.Instance;
            ConfigBase configBase = ConfigBase.Instance;
			// If ConfigBase or a key is missing, the speeds, times and log size stay at 0. A log
			// size of 0 leaves the backlog list null, so AddLog records nothing.
			if( null != configBase )
			{
				autoWaitTime_ = configBase.TryParse<float>( ConfigBase.KEY_AUTO_TIME );
				skipWaitTime_ = configBase.TryParse<float>( ConfigBase.KEY_SKIP_TIME );
				skipSpeed_ = configBase.TryParse<float>( ConfigBase.KEY_SKIP_SPEED );
				defaultMessageSpeed_ = configBase.TryParse<float>( ConfigBase.KEY_MESSAGE_SPEED );
				LogSize = configBase.TryParse<int>( ConfigBase.KEY_LOG_SIZE );
			}
			cachedUIMgr_ = MgrUI.Instance;
		}

		/// <summary>
		/// 現在の描画文字.
		/// </summary>
		public string CurrentText
		{
			get{ return currentText_.ToString(); }
			set
			{ 
				currentText_.Remove( 0, currentText_.Length );
                if( false == string.IsNullOrEmpty( value ) )
                {
                    currentText_.Append( value ); 
                }
            }
		}
		/// <summary>
		/// 描画テキスト.
		/// </summary>
		public string DrawText
		{
			get
			{
				// While a span is open, the closing tag is added only to the returned copy. For
				// example, current "<b>Hel" with end "</b>" draws "<b>Hel</b>". currentText_ stays
				// unclosed, so later characters still land inside the span.
				if( false == string.IsNullOrEmpty( richTextEnd_ ) )
				{
					drawText_.Remove( 0, drawText_.Length );
					// テキストリッチの終了処理.
					drawText_.AppendFormat( DRAW_TEXT_FORMAT,
					                        currentText_.ToString(), richTextEnd_ );

					return drawText_.ToString();
				}
				return CurrentText;
			}
		}
        /// <summary>
        /// 描画したテキストのネーム.
        /// </summary>
        public string TalkName
        {
			get{ return talkName_; }
			set{ talkName_ = value; }
        }
        /// <summary>
        /// 描画した場所.
        /// </summary>
        public string TextPosition
        {
			get{ return textPosition_; }
			set{ textPosition_ = value; }
        }
        /// <summary>
        /// 文字表記の最大行数.
        /// </summary>
        public int LineMaxSize
        {
			get
			{
				// A value of 0 means not yet set: the limit is read from ConfigBase on first use
				// (3 in the base GetMessageLineMax), and setting 0 makes it read again.
				if( 0 == lineMaxSize_ )
				{
					lineMaxSize_ = ConfigBase.Instance.GetMessageLineMax();
				}
				return lineMaxSize_;
			}
			set{ lineMaxSize_ = value; }
        }
        /// <summary>
        /// X軸フリップ.
        /// </summary>
        public bool FlipX
        {
			get{ return flipX_; }
			set{ flipX_ = value; }
        }
        /// <summary>
        /// Y軸フリップ.
        /// </summary>
        public bool FlipY
        {
			get{ return flipY_; }
			set{ flipY_ = value; }
        }

		/// <summary>
		/// オート機能時の経過時間.
		/// </summary>
		public float AutoWaitTime
		{
			get{ return autoWaitTime_; }
			set{ autoWaitTime_ = value; }
		}
		/// <summary>
		/// スキップ機能時の自動待機時間.
		/// </summary>
		public float SkipWaitTime
		{
			get{ return skipWaitTime_; }
			set{ skipWaitTime_ = value; }
		}
		/// <summary>
		/// スキップの速度.
		/// </summary>
		public float SkipSpeed
		{
			get{ return skipSpeed_; }
			set{ skipSpeed_ = value; }
		}
		/// <summary>
		/// キーボードのスキップ速度.
		/// </summary>
		public float DefaultMessageSpeed
		{
			get{ return defaultMessageSpeed_; }
			set{ defaultMessageSpeed_ = value; }
		}
		/// <summary>
		/// バックログ管理リスト.
		/// </summary>
		public List<BackLogQueue> LogList
		{
			get{ return logList_; }
		}
		private int LogSize
		{
			get{ return logSize_; }
			set
			{ 
				// Only a positive size creates a list, and that list replaces any existing one and
				// drops its entries; a size of 0 or less keeps the current list.
				if( 0 < value )
				{
					logList_ = new List<BackLogQueue>();
				}
				logSize_ = value;
			}
		}

		/// <summary>
		/// 初期化処理.
		/// </summary>
		private void Initialize()
		{
			CurrentText = string.Empty;
			talkName_ = string.Empty;
			textPosition_ = string.Empty;

			progressTime_ = 0f;
		}
		/// <summary>
		/// 文字表記範囲の行数をオーバーしたか？.
		/// </summary>
		private bool IsCurrentTextLineOver()
		{
			string[] textLines = CurrentText.Split( StringUtility.LINE_FEED_CODE_SPLIT_KEYS, StringSplitOptions.None );
			// Counts line breaks as pieces minus one: with LineMaxSize 3, text holding three
			// breaks splits into 4 pieces, and 3 <= 3 reports the area as full.
			return ( LineMaxSize <= textLines.Length - 1 );
		}
		/// <summary>
		/// 現在使用している文字送りの速度を取得する.
		/// </summary>
		/// <returns>The message speed.</returns>
		private float GetMessageSpeed()
		{
			// Skipモードは送り速度が早い.
            if( null != cachedTextScriptMgr_ && cachedTextScriptMgr_.Skip )
			{
				return skipSpeed_;
			}
			return defaultMessageSpeed_;
		}

		/// <summary>
		/// メッセージを消去.
		/// </summary>
		public void ClearText()
		{
			cachedUIMgr_.DrawText( string.Empty );
			CurrentText = string.Empty;
			TextPosition = string.Empty;
			TalkName = string.Empty;

			// The text was just emptied, so only the pending rich-text end tag is dropped.
			richTextEnd_ = string.Empty;
		}
		/// <summary>
		/// テキストリッチの開始処理.
		/// </summary>
		/// <param name="begin">Begin.</param>
		/// <param name="end">End.</param>
		public void StartRichText( string begin, string end )
		{
			// The opening markup goes into the text at once, and the end is held until
			// EndRichText. Only one end is held, so a second StartRichText replaces the first end.
			currentText_.Append( begin );
			richTextEnd_ = end;
		}
		/// <summary>
		/// テキストリッチの終了処理.
		/// </summary>
		public void EndRichText()
		{
			// Bakes the closing markup into the stored text by copying DrawText, which already
			// appends it, then clears the pending end.
			string drawText = DrawText;
			currentText_.Remove( 0, currentText_.Length );
			currentText_.Append( drawText );

			richTextEnd_ = string.Empty;
		}

		/// <summary>
		/// リリース.
		/// </summary>
		public void Release()
		{
			ClearText();
			Initialize();
		}
		/// <summary>
		/// テキスト表示待ち無し.
		/// </summary>
		public void Flush( ref string requestText, bool interrupt = true )
		{
			if( string.IsNullOrEmpty( requestText ) )
			{
				progressTime_ = 0.0f;
				return;
			}
			// All pending text is appended in one step and the caller's string is emptied through
			// ref, so the end-of-text handling below runs on every non-empty call.
			currentText_.Append( requestText );
			// テキスト要求の消費.
			requestText = string.Empty;

			// DrawText(UIに設定)は文字番号が変わった場合のみ.
			cachedUIMgr_.DrawText( DrawText );

            if( string.IsNullOrEmpty( requestText ) )
            {
                // Consume text.
                progressTime_ = 0.0f;
				// タッチ指示.
                if( null == cachedTextScriptMgr_ )
				{
					return;
				}

				// 自動送りの場合は改行を待ち、強制改行を行わない
				if( true == interrupt )
                {
                    // With interrupt false, or in auto mode while the text is below the line
                    // limit, no touch wait is requested and text keeps flowing; otherwise
                    // MgrTextScript waits for a touch, then clears.
                    if( false == cachedTextScriptMgr_.Auto || 
                        true == IsCurrentTextLineOver() )
                    {
						cachedTextScriptMgr_.InterruptTouchWait();
						cachedTextScriptMgr_.InterruptClearText();
                    }
                }
            }
		}
		/// <summary>
		/// Update to dll Script.
		/// </summary>
		public void Update( ref string requestText )
		{
			if( string.IsNullOrEmpty( requestText ) )
			{
				progressTime_ = 0.0f;
				return;
			}

			float messageSpeed = GetMessageSpeed();

			// Time accumulates across frames, and each character costs messageSpeed seconds. For
			// example, speed 0.05 with 0.12 s accumulated reveals two characters and keeps 0.02 s
			// for the next frame. The strict < needs the time to exceed the speed. A speed of 0
			// reveals all remaining text in one frame once any time has passed.
			progressTime_ += Time.deltaTime;
			// 次の文字を描画するまでの
			// 経過時間を確認(文字の描画はループ)
            while( messageSpeed < progressTime_ && 0 < requestText.Length  )
			{
                // ポールしたテキストが0以下になるまで文字描画.
                currentText_.Append(requestText.Substring(0,1));
                requestText = requestText.Substring(1);
                progressTime_ -= messageSpeed;

				// DrawText(UIに設定)は文字番号が変わった場合のみ.
				cachedUIMgr_.DrawText( DrawText );
			}

			// Same end-of-text rule as Flush, but without the interrupt switch: outside auto mode,
			// or once the line limit is reached, MgrTextScript waits for a touch and clears.
			if( string.IsNullOrEmpty( requestText ) )
			{
                // Consume text.
                progressTime_ = 0.0f;
				// タッチ指示.
                if( null == cachedTextScriptMgr_ )
				{
					return;
				}

				// 自動送りの場合は改行を待ち、強制改行を行わない
				if( false == cachedTextScriptMgr_.Auto ||
                    true == IsCurrentTextLineOver() )
				{
					cachedTextScriptMgr_.InterruptTouchWait();
					cachedTextScriptMgr_.InterruptClearText();
				}
			}
		}

		/// <summary>
		/// 一度だけ文章ボタンを描画する.
		/// </summary>
		public void UpdateOneShot( object[] objArray )
		{
			// Entries that are not CommandElement become null elements. The button labels come
			// from CmdSelectMgr.ToStringArray, which uses its registered delegate or else each
			// element's GetValue(null). The original objects are passed to DrawTextArray along
			// with the labels.
			CommandElement[] elementArray 
				= Array.ConvertAll<object, CommandElement>( objArray, 
				                                            delegate (object input ) { return input as CommandElement; } );
			if( null == elementArray )
			{
				return;
			}
			string[] buttonTextArray 
				= MgrTextScript.Instance.CmdSelectMgr.ToStringArray( elementArray );
			cachedUIMgr_.DrawTextArray( buttonTextArray, objArray );
		}

		/// <summary>
		/// バックログにテキストを追加する.
		/// </summary>
		/// <param name="paramArray">Parameter array.</param>
		public void AddLog( params string[] paramArray )
		{
			if( null == logList_ )
			{
				return;
			}
			logList_.Add( new BackLogQueue( paramArray ) );

			// バックログの最大数を超えた場合は消去.
			if( logList_.Count <= LogSize )
			{
				return;
			}

			// Each AddLog call adds one entry, so as long as only AddLog adds to the list, it is
			// one over LogSize here and a single pass removes the oldest entry at index 0.
			for( int i = 0; i < logList_.Count-LogSize; i++ )
			{
				logList_.RemoveAt( 0 );
			}
		}
		/// <summary>
		/// バックログをクリアする.
		/// </summary>
		public void ClearLog()
		{
			if( null != logList_ )
			{
				// Empties the list but keeps it, so logging can continue afterwards.
				logList_.Clear();
			}
		}
	}
}
