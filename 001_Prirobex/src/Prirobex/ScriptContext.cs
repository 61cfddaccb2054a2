using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Prirobex
{
	/// <summary>
	/// Manages an executing script instance.
	/// Scripts support concurrent execution through the use of these contexts.<br/>
	/// </summary>
	public class ScriptContext
	{
		/// <summary>
		/// 完了通知をシーン側に返してあげるデリゲート.
		/// </summary>
		public delegate void CompleteFunction( object param );

		private string path_ = string.Empty;
		private int pathToHashCode_ = 0;
		private string[] lineArray_ = null;
		private uint currentLineIndex_ = 0;

		// 再生の順序.
		private int recordPriority_ = 0;

		// 終了リクエストが入っているかどうか？.
		private bool wait_ = false;

		// 読み込みを行うディレクトリの記録.
		private WeakReference link_ = null;

		// ループコルーチン管理.
		private Coroutine coroutine_ = null;

		// 終了時のコールバック.
		private CompleteFunction completeCallback_ = null;

		// 最終行計算時に除外する行数.
		private uint bodyEndIndex_ = 0;

		// 終了時に破棄を要求したいオブジェクトリスト.
		private List<GameObject> destroyList_ = new List<GameObject>();

		// ロード待ち時の読み込み待ちオブジェクトHashCodeリスト.
		private List<int> loadHashCodeList_ = new List<int>();
		// ロード完了のオブジェクトHashCodeリスト
		private List<int> exHashCodeList_ = new List<int>();
		// 識別名.
		private List<string> targetList_ = new List<string>();

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public ScriptContext( string path, string[] lineArray )
		{
			LineArray = lineArray;
			path_ = path;
			pathToHashCode_ = path.GetHashCode();

			currentLineIndex_ = 0;
		}

		/// <summary>
		/// 実際に再生している行.
		/// </summary>
		private string[] LineArray
		{
			get{ return lineArray_; }
			set
			{ 
				lineArray_ = value;
				// Setting the lines resets the body end to the full length; ReplaceLines moves it
				// back to the body's end.
				bodyEndIndex_ = (uint)lineArray_.Length;
			}
		}
		/// <summary>
		/// シナリオファイルのローカルディレクトリパス.
		/// </summary>
		public string Path
		{
			get{ return path_; }
		}
		/// <summary>
		/// シナリオファイルが持っているハッシュ値.
		/// </summary>
		public int PathToHashCode
		{
			get{ return pathToHashCode_; }
		}
		/// <summary>
		/// 読み込み時のlink情報.
		/// </summary>
		public WeakReference Link
		{
			get{ return link_; }
			set{ link_ = value; }
		}
		/// <summary>
		/// 現在再生している行の番号.
		/// </summary>
		public uint CurrentLineIndex
		{
			get{ return currentLineIndex_; }
			set{ currentLineIndex_ = value; }
		}
		/// <summary>
		/// 再生する行の終了を数える指標.
		/// </summary>
		public uint BodyEndIndex
		{
			get{ return bodyEndIndex_; }
			set{ bodyEndIndex_ = value; }
		}
		/// <summary>
		/// 現在再生している行の内容.
		/// </summary>
		public string CurrentLine
		{
			get
			{
				if( null != LineArray && currentLineIndex_ < LineArray.Length )
				{
					return LineArray[ currentLineIndex_ ];
				}
				return string.Empty;
			}
		}
		/// <summary>
		/// 終了フラグ.
		/// </summary>
		public bool Wait
		{
			get{ return wait_; }
			set{ wait_ = value; }
		}
		/// <summary>
		/// 管理しているコルーチンの管理.
		/// </summary>
		public Coroutine Coroutine_
		{
			get{ return coroutine_; }
			set{ coroutine_ = value; }
		}
		/// <summary>
		/// 終了コールバック.
		/// </summary>
		public CompleteFunction CompleteCallback
		{
			get{ return completeCallback_; }
			set{ completeCallback_ = value; }
		}

		/// <summary>
		/// ファイルのテキスト置き換え処理.
		/// </summary>
		/// <param name="newLine">New line.</param>
		public void ReplaceLine( string newLine )
		{
			// This has no bounds check, so an index at or past the end throws.
			LineArray[ currentLineIndex_ ] = newLine;
		}
		/// <summary>
		/// 複数行を入れる場合.
		/// </summary>
		/// <param name="newLines">New lines.</param>
		public void ReplaceLines( string[] newLines )
		{
			StringBuilder sb = new StringBuilder();
			Array.ForEach( LineArray, ( string text ) =>
				{
					sb.AppendLine( text );
				}
			);
			Debug.SysLog( "before LineArray:" + sb.ToString() );

			// 現在行を削って再構築する.
			int currentIndex = (int)CurrentLineIndex;
			uint bodyEndIndex = bodyEndIndex_;
			List<string> textList = new List<string>();
			textList.AddRange( LineArray );
			// The current line is swapped for newLines, and currentLineIndex_ now points at the
			// first inserted line.
			textList.RemoveAt( currentIndex );
			textList.InsertRange( currentIndex, newLines );
			LineArray = textList.ToArray();
			bodyEndIndex_ = bodyEndIndex + (uint)newLines.Length - 1;

			sb.Remove( 0, sb.Length );
			Array.ForEach( LineArray, ( string text ) =>
			              {
				sb.AppendLine( text );
			}
			              );
			Debug.SysLog( "after LineArray:" + sb.ToString() );
		}
		/// <summary>
		/// 終端に到達したかどうか？.
		/// </summary>
		/// <returns><c>true</c>, if end of file was ised, <c>false</c> otherwise.</returns>
		public bool IsEndOfFile()
		{
			if( null != LineArray )
			{
				return (LineArray.Length <= currentLineIndex_) ? true : false;
			}
			return true;
		}
		/// <summary>
		/// 登録された行数を記録していない場合は
		/// 全文から探す.
		/// </summary>
		/// <returns><c>true</c>, if body was ised, <c>false</c> otherwise.</returns>
		public bool IsBodyRange()
		{
			if( null != LineArray )
			{
				// Both branches give bodyEndIndex_, so the range is simply currentLineIndex_ below
				// bodyEndIndex_.
				int endIndex = (LineArray.Length != (int)bodyEndIndex_)
					? (int)bodyEndIndex_
						: LineArray.Length;
				if( currentLineIndex_ < endIndex )
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// GetLineLength.
		/// </summary>
		/// <returns>The line length.</returns>
		public int GetLineLength()
		{
			if( null != LineArray )
			{
				return LineArray.Length;
			}
			return 0;
		}
		/// <summary>
		/// GetLine.
		/// </summary>
		/// <returns>The line.</returns>
		/// <param name="lineIndex">Line index.</param>
		public string GetLine( int lineIndex )
		{
			if( null != LineArray && lineIndex < LineArray.Length )
			{
				return LineArray[ lineIndex ];
			}
			return string.Empty;
		}
		/// <summary>
		/// 現在行の処理が終わったので、次の行を返す要求.
		/// </summary>
		/// <returns><c>true</c>, if line was ised, <c>false</c> otherwise.</returns>
		public bool NextLine()
		{
			// The index can move one past the last line, so IsEndOfFile becomes true and
			// CurrentLine returns empty.
			if( null != LineArray && ( currentLineIndex_ + 1) <= LineArray.Length )
			{
				currentLineIndex_++;
				return true;
			}
			return false;
		}

		/// <summary>
		/// 前回保存した再生中の行か？.
		/// </summary>
		/// <returns><c>true</c>, if equals reading line was ised, <c>false</c> otherwise.</returns>
		public bool IsEqualsReadingLine()
		{
			if( null == LineArray )
			{
				return false;
			}
			MgrTextScript mgr = MgrTextScript.Instance;
			// The match holds only when ReadingFilePath is empty, and it clears ReadingLineIndex
			// so it fires just once.
			if( true == string.IsNullOrEmpty( mgr.ReadingFilePath ) &&
				0 <= mgr.ReadingLineIndex &&
				mgr.ReadingLineIndex <= currentLineIndex_ )
			{
				mgr.ReadingLineIndex = -1;
				return true;
			}
			return false;
		}

		/// <summary>
		/// ファイル内から任意のタグを探し、ファイルインデックスを返す.
		/// </summary>
		/// <returns>The line from tag.</returns>
		/// <param name="tagName">Tag name.</param>
		public int FindLineFromTag( string tagName )
		{
			if( null != LineArray && false == string.IsNullOrEmpty( tagName ) )
			{
				return Array.FindIndex( LineArray, 
				                        delegate( string line ) 
				                        {
					// This is a plain substring match, so the first line that contains tagName
					// anywhere is returned.
					return ( 0 <= line.IndexOf( tagName ) ) ? true : false; 
				}
				                      );
			}
			return -1;
		}

		/// <summary>
		/// 並列再生する場合の再生順を記録しておく.
		/// </summary>
		/// <param name="uniquePriority">Unique priority.</param>
		public void RecordPriority( int uniquePriority )
		{
			recordPriority_ = uniquePriority;
		}
		/// <summary>
		/// 並列再生する場合の再生順を復元する.
		/// </summary>
		/// <param name="uniquePriority">Unique priority.</param>
		public void RestorePriority( ref int uniquePriority )
		{
			uniquePriority = recordPriority_;
		}
		/// <summary>
		/// 画像やモデルなど、次の行に進んだら破棄したい物を指示.
		/// </summary>
		/// <param name="gameObject">Game object.</param>
		public void AddDestroyList( GameObject gameObject )
		{
			if( null != destroyList_ )
			{
				destroyList_.Add( gameObject );
			}
		}
		/// <summary>
		/// 外部読み込みを行うために遅延処理で設定.
		/// </summary>
		/// <param name="hashCode">Hash code.</param>
		public void StartLoadAsync( int hashCode )
		{
			loadHashCodeList_.Add( hashCode );
		}
		/// <summary>
		/// 全ての読み込みが終わった状態か？.
		/// </summary>
		/// <value><c>true</c> if is load async complete; otherwise, <c>false</c>.</value>
		public bool IsLoadAsyncComplete
		{
			get{ return ( loadHashCodeList_.Count <= 0 ) ? true : false; }
		}
		/// <summary>
		/// 外部ファイルの追加.
		/// </summary>
		/// <param name="hashCode">Hash code.</param>
		/// <param name="target">Target.</param>
		/// <param name="obj">Object.</param>
		public void AddExternalFile( int hashCode, string target, object obj )
		{
			MgrTextScript.Instance.CmdExDataMgr.Add( hashCode, target, obj );
			targetList_.Add( target );
			exHashCodeList_.Add( hashCode );

			// Removing the hash here is what finally lets IsLoadAsyncComplete turn true.
			loadHashCodeList_.Remove( hashCode );
		}
		/// <summary>
		/// 登録する前の読み込みが完了していない場合は
		/// 一時「キャンセルしたい..」等
		/// </summary>
		/// <returns><c>true</c>, if exist external file was ised, <c>false</c> otherwise.</returns>
		/// <param name="existHashCode">Exist hash code.</param>
		public bool IsExistExternalFile( int existHashCode )
		{
			return ( exHashCodeList_.Exists( 
				delegate( int hashCode ) 
				{
					return ( hashCode == existHashCode );
				}
			) );
		}
		/// <summary>
		/// 外部ロードが完了しているかどうか.
		/// </summary>
		/// <returns><c>true</c>, if load complete external file was ised, <c>false</c> otherwise.</returns>
		/// <param name="existHashCode">Exist hash code.</param>
		public bool IsLoadCompleteExternalFile( int existHashCode )
		{
			bool exist = loadHashCodeList_.Exists(
				delegate( int hashCode )
				{
					return ( hashCode == existHashCode );
				}
			);
			return ( exist ) ? false : true;
		}

		/// <summary>
		/// 開放.
		/// </summary>
		public void Release()
		{
			// 画像を閉じる.
			if( null != destroyList_ && 0 < destroyList_.Count )
			{
				GameObject gameObject = null;
				// Objects are destroyed from the end of the list backwards, so removing by index
				// does not shift entries still to be visited.
				for( int i = destroyList_.Count-1; 0 <= i; i-- )
				{
					gameObject = destroyList_[ i ];
					destroyList_.RemoveAt( i );
					UnityEngine.Object.Destroy( gameObject );
				}
				destroyList_.Clear();
			}

			// 外部データを破棄リストに推す.
			exHashCodeList_.RemoveAll( 
				delegate( int hashCode )
				{
					// 削除リストに積む.
					MgrTextScript.Instance.CmdExDataMgr.Remove( hashCode, targetList_.ToArray() );
					return true;
				}
				);
			exHashCodeList_.Clear();
			targetList_.Clear();

			MgrTextScript.Instance.Touch = false;
			link_ = null;
			completeCallback_ = null;
			lineArray_ = null;
			pathToHashCode_ = 0;
			currentLineIndex_ = 0;
			recordPriority_ = 0;
			coroutine_ = null;
			bodyEndIndex_ = 0;
		}
	}
}
