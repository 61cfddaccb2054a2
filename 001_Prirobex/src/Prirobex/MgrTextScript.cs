/*
 * Runs text scripts as a lazily created manager singleton: each script path is loaded, split into
 * lines, stripped of comment lines and wrapped in a ScriptContext that is appended to a shared
 * context list. Play first runs the commands between the head tags, then points the context at the
 * first line after the body tag and starts one coroutine per context. That coroutine waits for
 * resource loading, runs a replace pass and then either a read-skip pass or a preload pass, and
 * then executes each body line's tags in turn. Interrupt commands queued through this manager run
 * after the current line's command. A frame-based wait time is also shared by all contexts. When a
 * context reaches its end, its completion callback removes it and may start a queued request.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Prirobex
{
	/// <summary>
	/// The singleton comes from MgrBase; through IReturnToStartScene, ReturnToStartScene calls
	/// StopAll.
	/// </summary>
	public class MgrTextScript : MgrBase<MgrTextScript>, IReturnToStartScene
	{
		public MgrTextScript()
		{
		}
		//----------------------------------------------------------
		// プロパティ
		//----------------------------------------------------------
		public static MgrTextScript Instance
		{
			get
			{
				// The first read creates the manager through the inherited CreateManagerInstance,
				// so later reads return the same object.
				if (instance_ == null)
				{
					instance_ = CreateManagerInstance();
				}
				return instance_;
			}
		}
		/// <summary>
		/// Unlike Instance, this check never creates the manager, so shutdown code can test for it
		/// without bringing it back.
		/// </summary>
		public static bool IsValidateInstance()
		{
			if (instance_ == null)
			{
				return false;
			}
			return true;
		}
		public CommandTagManager CmdTagMgr
		{
			get
			{
				// Sub-managers are created on first use here and again in OnStart, so one exists
				// whichever runs first; after OnFinalize nulls them, a later read builds a fresh
				// one.
				if (cmdTagMgr_ == null)
				{
					cmdTagMgr_ = new CommandTagManager();
				}
				return cmdTagMgr_;
			}
		}
		public CommandImgManager CmdImgMgr
		{
			get
			{
				if (cmdImgMgr_ == null)
				{
					cmdImgMgr_ = new CommandImgManager();
				}
				return cmdImgMgr_;
			}
		}
		public CommandTextManager CmdTextMgr
		{
			get
			{
				if (cmdTextMgr_ == null)
				{
					cmdTextMgr_ = new CommandTextManager();
				}
				return cmdTextMgr_;
			}
		}
		public CommandCharacterManager CmdCharaMgr
		{
			//キャラクターコマンド管理
			get
			{
				if (cmdCharaMgr_ == null)
				{
					cmdCharaMgr_ = new CommandCharacterManager();
				}
				return cmdCharaMgr_;
			}
			set
			{
				cmdCharaMgr_ = value;
			}
		}

		public CommandSelectManager CmdSelectMgr
		{
			//コマンド選択肢管理
			get
			{
				if (cmdSelectMgr_ == null)
				{
					cmdSelectMgr_ = new CommandSelectManager();
				}
				return cmdSelectMgr_;
			}
			set
			{
				cmdSelectMgr_ = value;
			}
		}

		public CommandExternalDataManager CmdExDataMgr
		{
			//外部データコマンド管理
			get
			{
				if (cmdExDataMgr_ == null)
				{
					cmdExDataMgr_ = new CommandExternalDataManager();
				}
				return cmdExDataMgr_;
			}
			set
			{
				cmdExDataMgr_ = value;
			}
		}
		public ConfigBase ConfigInstance
		{
			get
			{
				return config_;
			}
		}
		public int UniquePriority
		{
			get
			{
				// Each read increments the counter before returning it, so reads after a fresh
				// start give 1, 2, 3 and so on; reading it only to inspect also uses up a value.
				return ++uniquePriority_;
			}
		}
		public float WaitTime
		{
			get
			{
				return waitTime_;
			}
			set
			{
				waitTime_ = value;
			}
		}
		public bool Skip
		{
			get
			{
				// Skip mode is represented by the existence of the skipPlay_ timer, not by a
				// separate flag.
				return skipPlay_ != null ? true : false;
			}
			set
			{
				if (value)
				{
					// Setting true again keeps the existing timer and its accumulated time; only
					// setting false clears and drops it.
					if (skipPlay_ == null)
					{
						skipPlay_ = new PlayerTimer();
					}
				}
				else
				{
					if (skipPlay_ != null)
					{
						skipPlay_.Clear();
						skipPlay_ = null;
					}
				}
			}
		}
		public float SkipPlayTime
		{
			get
			{
				return skipPlayTime_;
			}
			set
			{
				skipPlayTime_ = value;
			}
		}
		public bool FullAuto
		{
			get
			{
				return fullAuto_;
			}
			set
			{
				fullAuto_ = value;
				// Turning FullAuto off also turns Auto off, and Startup turns Auto back on at each
				// Play while FullAuto stays set.
				Auto = value;
			}
		}
		public bool Auto
		{
			get
			{
				return autoPlay_ != null ? true : false;
			}
			set
			{
				if (value)
				{
					if (autoPlay_ == null)
					{
						autoPlay_ = new PlayerTimer();
					}
				}
				else
				{
					if (autoPlay_ != null)
					{
						autoPlay_.Clear();
						autoPlay_ = null;
					}
				}
			}
		}
		public float AutoPlayTime
		{
			get
			{
				return autoPlayTime_;
			}
			set
			{
				autoPlayTime_ = value;
			}
		}
		public int RequestKey
		{
			get
			{
				// With no pending request the key is 0; otherwise it is what GetKey returns for
				// the stored path.
				if (string.IsNullOrEmpty(requestPath_))
				{
					return 0;
				}
				return GetKey(requestPath_);
			}
			set
			{
				requestPath_ = GetValue(value);
			}
		}
		public string RequestPath
		{
			get
			{
				return requestPath_;
			}
			set
			{
				requestPath_ = value;
			}
		}
		//コマンドインターラプトリスト
		protected List<CommandInterrupt> CommandInterruptList
		{
			get
			{
				// The list is rebuilt when missing, so code that queues interrupts after
				// OnFinalize or StopAll still gets a list.
				if (commandInterruptList_ == null)
				{
					commandInterruptList_ = new List<CommandInterrupt>();
				}
				return commandInterruptList_;
			}
		}
		//コマンドを変更しているか
		public bool IsCommandReplacing
		{
			// This is true only while UpdateCommandReplace's pass is running.
			get;
			protected set;
		}
		public bool IsTouch
		{
			get
			{
				return touch_;
			}
		}
		/// <summary>
		/// The write side of the flag is split from IsTouch; StopAll resets it to false.
		/// </summary>
		public bool Touch
		{
			set
			{
				touch_ = value;
			}
		}
		//----------------------------------------------------------
		// ライフサイクル
		//----------------------------------------------------------
		protected override void OnInitialize()
		{
			contextList_ = new List<ScriptContext>();
			if (commandInterruptList_ == null)
			{
				commandInterruptList_ = new List<CommandInterrupt>();
			}

			// Enabling FullAuto here also creates the auto timer, so scripts advance automatically
			// unless a caller turns this off.
			FullAuto = true;
		}
		protected override void OnStart()
		{
			// Creating every sub-manager here lets OnFinalize and StopAll call Release on the
			// fields directly.
			if (cmdTagMgr_ == null)
			{
				cmdTagMgr_ = new CommandTagManager();
			}
			if (cmdImgMgr_ == null)
			{
				cmdImgMgr_ = new CommandImgManager();
			}
			if (cmdTextMgr_ == null)
			{
				cmdTextMgr_ = new CommandTextManager();
			}
			if (cmdCharaMgr_ == null)
			{
				cmdCharaMgr_ = new CommandCharacterManager();//キャラクターコマンド管理
			}
			//コマンド選択肢管理初期化
			if (cmdSelectMgr_ == null)
			{
				cmdSelectMgr_ = new CommandSelectManager();
			}
			//外部データコマンド管理初期化
			if (cmdExDataMgr_ == null)
			{
				cmdExDataMgr_ = new CommandExternalDataManager();
			}
		}
		protected override void OnFinalize()
		{
			sendMessageList_.Clear();
			sendMessageList_ = null;
			TextAssetLoader.Destroy();
			TextAssetAnalysis.Destroy();
			if (contextList_ != null)
			{
				int l = contextList_.Count;
				// Coroutines are stopped before Release, so no running coroutine touches a
				// released context; walking backwards keeps indices valid during RemoveAt.
				for (int i = l - 1; 0 <= i; --i)
				{
					if (contextList_[i].Coroutine_ != null)
					{
						StopCoroutine(contextList_[i].Coroutine_);
						contextList_[i].Coroutine_ = null;
					}
					contextList_[i].Release();
					contextList_.RemoveAt(i);
				}
				contextList_.Clear();
			}
			// Every sub-manager is released before its field is nulled, so a getter called later
			// builds a new one.
			cmdTagMgr_.OnFinalize();
			cmdImgMgr_.Release();
			cmdTextMgr_.Release();
			cmdCharaMgr_.Release();
			cmdSelectMgr_.Release();
			cmdExDataMgr_.Release();
			if (config_ != null)
			{
				config_.Destroy();
				config_ = null;
			}
			runtimeParam_.Clear();
			commandInterruptList_.Clear();
			runtimeParam_ = null;
			contextList_ = null;
			commandInterruptList_ = null;
			cmdTagMgr_ = null;
			cmdImgMgr_ = null;
			cmdTextMgr_ = null;
			cmdCharaMgr_ = null;
			cmdSelectMgr_ = null;
			cmdExDataMgr_ = null;
		}

		//----------------------------------------------------------
		// 内部処理
		//----------------------------------------------------------
		protected delegate void ExecuteCommand(ScriptContext context, CommandBase cmd, CommandElement element);
		/// <summary>
		/// This is a shared line walker for the replace and preload passes: from the current line
		/// to the last one, it takes only the first tag of each line and hands the resolved command
		/// to the callback.
		/// </summary>
		protected IEnumerator UpdateCommandImpl(ScriptContext context, ExecuteCommand callback)
		{
			float startTime = Time.realtimeSinceStartup; //コルーチン負荷対策
			while (context != null)
			{
				// The walker yields once the real time spent in this frame passes the last frame's
				// deltaTime. For example, with a deltaTime of 0.016 s and 0.02 s of work, it
				// yields and restarts the timer.
				if (Time.deltaTime < Time.realtimeSinceStartup - startTime)
				{
					yield return null;
					startTime = Time.realtimeSinceStartup;
				}
				//1行ずつ解析して、コマンドインスタンス取得
				string line= context.CurrentLine;
				string tag = string.Empty;
				if (!string.IsNullOrEmpty(line))
				{
					tag = TextAssetAnalysis.GetTag(ref line);
				}
				CommandElement element = new CommandElement();
				CommandBase cmd = CmdTagMgr.GetCommandFromTag(tag, ref line, ref element);
				if (cmd != null)
				{
					if (callback != null)
					{
						callback.Invoke(context, cmd, element);
					}
				}
				// The loop stops only when NextLine fails, so it runs past the body end tag;
				// callers restore the line index afterwards.
				if (!context.NextLine())
				{
					break;
				}
			}
		}
		protected void OnCommandReplaceImpl(ScriptContext context, CommandBase cmd, CommandElement element)
		{
			// Only commands that implement ICommandReplacer and accept the current line are
			// rewritten. A single result replaces the line in place, and several results go
			// through ReplaceLines.
			ICommandReplacer replace = cmd as ICommandReplacer;
			if (replace == null)
			{
				return;
			}
			if (!replace.IsReplace(context.CurrentLine))
			{
				return;
			}
			string[] newLines = replace.Replaces(element);
			if(newLines == null || newLines.Length <= 0)
			{
				Debug.LogWarning("newLines == null || newLines.Length <= 0");
				return;
			}
			if (newLines.Length == 1)
			{
				Debug.Log("currentList:" + context.CurrentLine + " -> newLine:" + newLines[0]);
				context.ReplaceLine(newLines[0]);
			}
			else
			{
				context.ReplaceLines(newLines);
			}
		}
		protected IEnumerator UpdateCommandReplace(ScriptContext context)
		{
			// The pass moves the index through the whole script, so the start index is saved and
			// restored. Execution then begins at the first body line again.
			uint tempIndex = context.CurrentLineIndex;
			IsCommandReplacing = true;
			yield return StartCoroutine(UpdateCommandImpl(context, OnCommandReplaceImpl));
			context.CurrentLineIndex = tempIndex;
			IsCommandReplacing = false;
		}
		protected IEnumerator UpdateReadSkip(ScriptContext context)
		{
			// This loop matches the main loop in UpdateAnalysisLine, except for the line stepping
			// after each line and for when it stops.
			while (context != null)
			{
				//Bodyの範囲か調べる
				if(!context.IsBodyRange())
				{
					context.CompleteCallback(context);
					context.CompleteCallback = null;
					break;
				}
				if (UpdateWait())
				{
					// UpdateWait has already subtracted this frame's delta, so only the time left
					// is waited here, and then the wait is over.
					yield return new WaitForSeconds(waitTime_);
					waitTime_ = 0f;
				}
				else
				{
					string line = context.CurrentLine;
					// A line can hold several tags. Each pass handles one tag, and AnalysisTagEnd
					// consumes up to its end, until the line is empty. An empty line still runs
					// once with an empty tag.
					do
					{
						//タグ解析
						string tag = string.Empty;
						if (!string.IsNullOrEmpty(line))
						{
							tag = TextAssetAnalysis.GetTag(ref line);
						}
						CommandElement element = new CommandElement();
						{
							CommandBase cmd = CmdTagMgr.GetCommand(context, tag, ref line, ref element);
							if (cmd != null && !CmdTagMgr.IsThrough)
							{
								// BeginCall reports whether the command still needs time.
								// UpdateCall is then polled once per fixed update until it returns
								// false.
								context.Wait = cmd.BeginCall(context, element);
								yield return new WaitForFixedUpdate();
								while (context.Wait)
								{
									context.Wait = cmd.UpdateCall(context);
									yield return new WaitForFixedUpdate();
								}
							}
						}
						// Queued interrupts run in order, each to completion, after the line's
						// command. Because Count is read on every iteration, interrupts added
						// while others run are also executed before the list is cleared.
						if (0 < CommandInterruptList.Count)
						{
							for (int i = 0; i < CommandInterruptList.Count; ++i)
							{
								context.Wait = CommandInterruptList[i].Update(context);
								yield return new WaitForFixedUpdate();
								while (context.Wait)
								{
									context.Wait = CommandInterruptList[i].Update(context);
									yield return new WaitForFixedUpdate();
								}
							}
							CommandInterruptList.Clear();
						}
						if (!string.IsNullOrEmpty(tag))
						{
							TextAssetAnalysis.AnalysisTagEnd(ref line);
						}
					} while (!string.IsNullOrEmpty(line));
					// In read-skip mode the walk moves to the next line and stops when it reaches
					// the recorded reading line. That check comes before the end-of-script check,
					// so the context is left positioned there for the main loop.
					if (ReadSkip)
					{
						bool hasNextLine = context.NextLine();
						if (context.IsEqualsReadingLine())
						{
							break;
						}
						if (!hasNextLine)
						{
							context.CompleteCallback(context);
							context.CompleteCallback = null;
							break;
						}
					}
					else
					{
						// If ReadSkip is turned off while a line runs, the pass ends after that
						// line.
						break;
					}
					yield return new WaitForFixedUpdate();
				}
			}
		}
		protected void OnCommandPreloadImpl(ScriptContext context, CommandBase cmd, CommandElement element)
		{
			// Only commands that implement ICommandPreload take part, with the element parsed from
			// their line.
			ICommandPreload preload = cmd as ICommandPreload;
			if (preload == null)
			{
				return;
			}
			preload.Preload(element);
		}
		protected IEnumerator UpdateCommandPreload(ScriptContext context)
		{
			// The index is saved and restored for the same reason as in the replace pass.
			uint tempIndex = context.CurrentLineIndex;
			yield return StartCoroutine(UpdateCommandImpl(context, OnCommandPreloadImpl));
			context.CurrentLineIndex = tempIndex;
		}
		protected void ExecuteHeaderCommand(ScriptContext context)
		{
			//現在の列番目から逐一、「<head>」コマンドの情報を取得する
			string tag = string.Empty;
			string lastTag = string.Empty;
			string line = string.Empty;
			bool inHeader = false;//ボディ開始かどうか
			// The scan starts at index 0 on every call, regardless of CurrentLineIndex. Tags
			// before the head start tag are ignored. For tags head, x, /head in that order, only x
			// is run.
			for (int i = 0; i < context.GetLineLength(); ++i)
			{
				line = context.GetLine(i);
				//タグのみ解析
				tag = TextAssetAnalysis.GetTag(line);
				Debug.SysLog(string.Format("<head> line:{0}, tag:{1}", i, tag));
				if (string.IsNullOrEmpty(tag))
				{
					continue;
				}
				//タグ判定
				lastTag = !inHeader ? _TAG_HEADER_START : _TAG_HEADER_END;
				if(lastTag.Equals(tag))
				{
					if(inHeader)
					{
						break;	//<head>ブロック終端
					}
					//<head>ブロック開始
					inHeader = true;
				}
				else if(inHeader)
				{
					//コマンドタグ実行
					CmdTagMgr.Runnable(context, tag, ref line);
				}
			}
		}
		protected void Startup()
		{
			// Auto is re-enabled at each Play while FullAuto is on, because other code may have
			// switched Auto off on its own.
			if(FullAuto)
			{
				Auto = true;
			}
		}
		/// <summary>
		/// Before a read skip, the UI canvas is hidden and the volumes of the audio managers are
		/// recorded. Ready puts both back. NullOrInstance is used so that missing managers are not
		/// created here.
		/// </summary>
		protected void ReadSkipStartup()
		{
			if(MgrUI.NullOrInstance != null)
			{
				MgrUI.Instance.Canvas_.enabled = false;
			}
			if(MgrBGM.NullOrInstance != null)
			{
				MgrBGM.Instance.RecordVolume(true);
			}
			if(MgrSE.NullOrInstance != null)
			{
				MgrSE.Instance.RecordVolume(true);
			}
			if(MgrVoice.NullOrInstance != null)
			{
				MgrVoice.Instance.RecordVolume(true);
			}
		}
		protected void Ready()
		{
			// While ReadSkip is still set, the hidden UI and recorded volumes stay as they are.
			if(ReadSkip)
			{
				return;
			}
			if(MgrUI.NullOrInstance != null && !MgrUI.Instance.Canvas_.enabled)
			{
				MgrUI.Instance.Canvas_.enabled = true;
			}
			if(MgrBGM.NullOrInstance != null && MgrBGM.Instance.IsRecordVolume)
			{
				MgrBGM.Instance.RestoreVolume();
			}
			if(MgrSE.NullOrInstance != null && MgrSE.Instance.IsRecordVolume)
			{
				MgrSE.Instance.RestoreVolume();
			}
			if(MgrVoice.NullOrInstance != null && MgrVoice.Instance.IsRecordVolume)
			{
				MgrVoice.Instance.RestoreVolume();
			}
		}

		//----------------------------------------------------------
		// メソッド
		//----------------------------------------------------------
		public void InitializeOnce(ConfigBase config, CommandBase[] useCommandArray)
		{
			// The configured auto and skip times are read once here and used by UpdatePlayTime as
			// the timers' periods.
			config_ = config;
			AutoPlayTime = config.TryParse<float>(ConfigBase.KEY_AUTO_TIME);
			SkipPlayTime = config.TryParse<float>(ConfigBase.KEY_SKIP_TIME);
			if(CmdTagMgr != null)
			{
				CmdTagMgr.InitializeOnce(useCommandArray);
			}
		}
		//クリック入力待機リービング(テキスト送りクリック)を予約
		public void InterruptTouchWait()
		{
			// The queued interrupt is a wait command whose element has type set to touch. It runs
			// after the current line's command in the main loop.
			CommandElement element = new CommandElement();
			if(element != null)
			{
				element.Add("type", "touch");
			}
			CommandInterrupt cmdInterrupt = CmdTagMgr.CreateCommandInterrupt("wait", element);
			AddInterrupt(cmdInterrupt);
		}
		//テキストのクリアを予約
		public void InterruptClearText()
		{
			CommandElement element = new CommandElement();
			if (element != null)
			{
				element.Add("text", string.Empty);
			}
			CommandInterrupt cmdInterrupt = CmdTagMgr.CreateCommandInterrupt(string.Empty, element);
			AddInterrupt(cmdInterrupt);
		}
		//データ読み込んで、分割配列取得
		public static string[] LoadAndSplits(string path)
		{
			//データ取得
			string text = TextAssetLoader.LoadText(path, false);
			if (string.IsNullOrEmpty(text))
			{
				Debug.SysLogError("LoadText Failed!!, path:" + path);
				return null;
			}
			//行分割
			string[] texts = TextAssetAnalysis.SplitText(text, StringSplitOptions.None);
			if (texts != null && 0 < texts.Length)
			{
				return texts;
			}
			Debug.SysLogError("SetCurrent Failed!!, path:" + path);
			return null;
		}
		//設定
		public void SetCurrent(string path)
		{
			//コンテキスト作成、初期化
			Debug.SysLog("SetCurrent Script:" + path);
			//対象ファイルと再生対象のファイルの名前が同じだった場合は空にする
			if (!string.IsNullOrEmpty(ReadingFilePath) && string.Equals(path, ReadingFilePath))
			{
				// Clearing the reading path when it matches the script can turn ReadSkip off
				// through its setter, but only when ReadingLineIndex is also negative.
				ReadingFilePath = string.Empty;
			}
			string[] texts = LoadAndSplits(path);
			if (texts != null)
			{
				//コメントアウト除外
				ScriptContext context = new ScriptContext(path, TextAssetAnalysis.RemoveCommentLine(texts));
				// Each new context takes the next unique priority before it is added to the end of
				// the list.
				context.RecordPriority(UniquePriority);
				Debug.SysLog("new ScriptContext:" + path);
				contextList_.Add(context);
			}
			else
			{
				Debug.SysLogError("path:" + path + ", LoadAndSplits Failed!!");
			}
		}
		//ランタイムパラメータ設定
		public void SetRuntimeParam(object param)
		{
			// Only a Dictionary<string, object> is accepted. Each value is appended to a per-key
			// List<object>, so repeated calls add up. For example, {"a":1} and then {"a":2} leave
			// "a" holding [1, 2].
			Dictionary<string, object> param_d = param as Dictionary<string, object>;
			if(param_d == null)
			{
				return;
			}
			foreach(var kvp in param_d)
			{
				if(runtimeParam_.ContainsKey(kvp.Key))
				{
					List<object> temp_list = runtimeParam_[kvp.Key] as List<object>;
					temp_list.Add(kvp.Value);
				}
				else
				{
					List<object> list = new List<object>();
					list.Add(kvp.Value);
					runtimeParam_.Add(kvp.Key,list);
				}
			}
		}
		public bool IsValidateIndex(int index)
		{
			if (0 <= index && index < contextList_.Count)
			{
				return true;
			}
			return false;
		}
		//指定したキーのコンテキストが再生できるかチェック
		public bool IsAvailablePlay(int key)
		{
			string path = GetValue(key);
			if(string.IsNullOrEmpty(path))
			{
				return false;
			}
			return IsAvailablePlay(path);
		}
		//指定したパスのコンテキストが再生できるかチェック
		public bool IsAvailablePlay(string path)
		{
			// A path can be played when no context has a PathToHashCode equal to
			// path.GetHashCode(); an empty list always allows play.
			if (contextList_.Count == 0)
			{
				return true;
			}
			int findHashCode = path.GetHashCode();
			ScriptContext context = contextList_.Find( match =>
				{
					return (match.PathToHashCode == findHashCode) ? true : false;
				});
			if (context == null)
			{
				return true;
			}
			return false;
		}
		//必要に応じてコマンドを新規作成して、再生
		public WeakReference Play(string path, object param = null)
		{
			if(string.IsNullOrEmpty(path))
			{
				return null;
			}
			//ランタイムパラメータ設定
			if(param != null)
			{
				SetRuntimeParam(param);
			}
			//コンテキスト作成して、設定
			SetCurrent(path);
			ScriptContext context = GetLastContext();
			if(context == null)
			{
				return null;
			}
			if(!ReadSkip)
			{
				//開始に必要なコマンド呼び出し
				Startup();
			}
			else
			{
				//開始に必要なコマンド呼び出し
				ReadSkipStartup();
			}
			//ヘッダーコマンド呼び出し
			ExecuteHeaderCommand(context);
			//1行目確認
			int startIndex = context.FindLineFromTag(_TAG_BODY_START);
			context.CurrentLineIndex = (uint)(startIndex + 1);
			//終端確認
			context.BodyEndIndex = (uint)context.FindLineFromTag(_TAG_BODY_END);
			//完了時コールバック設定
			context.CompleteCallback = CompleteContext;
			//１行ずつコマンド呼び出しを行う
			context.Coroutine_ = StartCoroutine(UpdateAnalysisLine(context));
			// A weak reference lets the caller observe the context without keeping it alive after
			// it is released and removed.
			return new WeakReference(context);
		}
		public WeakReference Play(int key, object param = null)
		{
			string path = GetValue(key);
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			return Play(path, param);
		}
		public WeakReference RequestPlay()
		{
			//再生する内容がないか、再生できないなら何もしない
			if(string.IsNullOrEmpty(RequestPath) || !IsAvailablePlay(RequestPath))
			{
				return null;
			}
			string path = RequestPath;
			RequestPath = string.Empty;
			return Play(path);
		}
		//完全停止
		public void StopAll()
		{
			touch_ = false;
			//コンテキストの中断
			if (contextList_ != null)
			{
				int l = contextList_.Count;
				for (int i = l - 1; 0 <= i; --i)
				{
					if (contextList_[i].Coroutine_ != null)
					{
						StopCoroutine(contextList_[i].Coroutine_);
						contextList_[i].Coroutine_ = null;
					}
					contextList_[i].Release();
					contextList_.RemoveAt(i);
				}
				contextList_.Clear();
			}
			//コマンドが共有している中断するコマンドのリセット
			commandInterruptList_.Clear();
			//ランタイムパラメータの削除
			runtimeParam_.Clear();
			//各種リソースリリース
			cmdTagMgr_.Release();
			cmdImgMgr_.Release();
			cmdTextMgr_.Release();
			cmdCharaMgr_.Release();
			cmdSelectMgr_.Release();
			cmdExDataMgr_.Release();
			//通知
			sendMessageList_.ForEach((go) => { go.SendMessage("MsgOnTextScriptStopAll", SendMessageOptions.DontRequireReceiver); });
		}
		//指定したインデックスのコンテキストの中断
		public void Stop(int contextIndex)
		{
			// Releases and removes the context at contextIndex, so every later context's index
			// drops by one.
			if (contextList_ != null && contextIndex < contextList_.Count)
			{
				contextList_[contextIndex].Release();
				contextList_.RemoveAt(contextIndex);
			}
		}
		//指定したパスのコンテキストの中断
		public void Stop(string contextPath)
		{
			if (contextList_ != null)
			{
				// Only the first context whose path hash matches is released and removed.
				int findCode = contextPath.GetHashCode();
				int index = contextList_.FindIndex(match => match.PathToHashCode == findCode);                
				if (0 <= index)
				{
					contextList_[index].Release();
					contextList_.RemoveAt(index);
				}
			}
		}
		//ウェイトタイムが設定されているか
		public bool IsWaitTime()
		{
			// A wait counts only from float.Epsilon upward, so a zero or negative value means no
			// wait.
			return float.Epsilon <= waitTime_ ? true : false;
		}
		//指定したインデックスのコンテキストを取得
		public ScriptContext GetContext(int index)
		{
			if (0 <= index && index < contextList_.Count)
			{
				return contextList_[index];
			}
			return null;
		}
		//最後のコンテキストを取得
		public ScriptContext GetLastContext()
		{
			// With an empty list the index is -1, so null is returned.
			return GetContext(contextList_.Count - 1);
		}
		//名前指定でランタイムパラメータ取得
		public object GetRuntimeParam(string key, int index = -1)
		{
			if(runtimeParam_ == null) { return null; }
			if(!runtimeParam_.ContainsKey(key)) { return null; }
			// A negative index returns the whole stored value, which is a List<object> when it
			// came through SetRuntimeParam. For example, with "a" holding [1, 2], index 1 gives 2
			// and index 5 gives null.
			if(index < 0)
			{
				return runtimeParam_[key];
			}
			object[] array = runtimeParam_[key] as object[];
			if (array != null && 0 <= index && index < array.Length)
			{
				return array[index];
			}
			List<object> list = runtimeParam_[key] as List<object>;
			if(list != null && 0 <= index && index < list.Count)
			{
				return list[index];
			}
			return null;
		}
		//送信オブジェクトのリストに追加
		public void AddSendTarget(GameObject sendTarget)
		{
			// A target added twice receives the stop notification twice.
			sendMessageList_.Add(sendTarget);
		}
		//再生キューの処理の事前処理(ユーザー入力による場合はその限りではない)
		public bool UpdatePlayTime()
		{
			// Skip takes precedence over auto: when both timers exist, only the skip timer
			// advances. With neither, nothing advances and false is returned.
			if (skipPlay_ != null)
			{
				skipPlay_.UpdateTime(SkipPlayTime, Time.deltaTime);
				return skipPlay_.IsNext;
			}
			if (autoPlay_ != null)
			{
				autoPlay_.UpdateTime(AutoPlayTime, Time.deltaTime);
				return autoPlay_.IsNext;
			}
			return false;
		}
		//プレイ時間リセット
		public void ClearPlayTime()
		{
			if (skipPlay_ != null)
			{
				skipPlay_.Clear();
			}
			if (autoPlay_ != null)
			{
				autoPlay_.Clear();
			}
		}
		//タイトルシーンに戻る前に必ず呼び出す
		public void ReturnToStartScene()
		{
			// Calling StopAll here leaves no script coroutine or context running once the start
			// scene loads.
			StopAll();
		}

		//----------------------------------------------------------
		// 読み飛ばし対応
		//----------------------------------------------------------
		public string ReadingFilePath {
			get {
				return readingFilePath_;
			}
			set {
				readingFilePath_ = value;
				// Read skip ends only when both the reading path is empty and the line index is
				// negative; clearing just one of them keeps it on.
				if(string.IsNullOrEmpty(value) && ReadingLineIndex < 0)
				{
					ReadSkip = false;
				}
			}
		}
		public int ReadingLineIndex {
			get {
				return readingLineIndex_;
			}
			set {
				readingLineIndex_ = value;
				if(value < 0 && string.IsNullOrEmpty(ReadingFilePath))
				{
					ReadSkip = false;
				}
			}
		}
		public bool ReadSkip {
			get {
				return readSkip_;
			}
			set {
				readSkip_ = value;
			}
		}
		public void SetupReadSkip(string startFileName, string currentFileName, int currentLineIndex)
		{
			// ReadSkip is set last because the two setters above may turn it off when given an
			// empty name or a negative index. RequestPath makes the start file the next script for
			// RequestPlay.
			ReadingFilePath = currentFileName;
			ReadingLineIndex = currentLineIndex;
			RequestPath = startFileName;
			ReadSkip = true;
		}

		//----------------------------------------------------------
		// 内部処理
		//----------------------------------------------------------
		void AddInterrupt(CommandInterrupt cmdInterrupt)
		{
			if (CommandInterruptList != null)
			{
				CommandInterruptList.Add(cmdInterrupt);
			}
		}
		//ウェイトタイム更新
		bool UpdateWait()
		{
			// Subtracts one frame and reports that a wait is active. For example, 0.5 s minus
			// 0.016 leaves 0.484, which the caller then waits out. A remainder below Epsilon is
			// set to zero.
			if (float.Epsilon <= waitTime_)
			{
				waitTime_ -= Time.deltaTime;
				if (waitTime_ < float.Epsilon)
				{
					waitTime_ = 0f;
				}
				return true;
			}
			return false;
		}
		//順次実行指示するコンテキストを制限
		void CompleteContext(object param)
		{
			// Stops the context's coroutine, returns its priority through the shared counter, and
			// clears the Link of any other context pointing to the same path hash. The context is
			// then released and removed. If that leaves no contexts and a request is pending, the
			// request starts.
			ScriptContext targetContext = param as ScriptContext;
			if (targetContext == null)
			{
				return;
			}
			//コルーチン停止
			if (targetContext.Coroutine_ != null)
			{
				StopCoroutine(targetContext.Coroutine_);
				targetContext.Coroutine_ = null;
			}
			//指定されたpriorityを復旧
			targetContext.RestorePriority(ref uniquePriority_);
			//リンクしているコンテキストの依存を解除
			contextList_.ForEach(context =>
				{
					if (context.Link != null)
					{
						ScriptContext link = (context.Link.Target) as ScriptContext;
						if (link != null && link.PathToHashCode == targetContext.PathToHashCode)
						{
							context.Link = null;
						}
					}
				});
			//コンテキストはリリース
			targetContext.Release();
			//要素削除
			contextList_.Remove(targetContext);
			//再生するコンテキストがなくなったら、リクエストがないか調べて、再生
			if(contextList_.Count <= 0 && !string.IsNullOrEmpty(RequestPath))
			{
				RequestPlay();
			}
		}
		/// <summary>
		/// Resources are awaited both before the replace pass and again after preload, because
		/// preloading can start new loads.
		/// </summary>
		IEnumerator UpdateAnalysisLine(object param)
		{
			//リソース取得が終了するまで待機
			while(!MgrResource.Instance.IsLoadAsyncComplete)
			{
				yield return new WaitForEndOfFrame();
			}
			ScriptContext context = param as ScriptContext;
			yield return StartCoroutine(UpdateCommandReplace(context));
			if (ReadSkip)
			{
				yield return StartCoroutine(UpdateReadSkip(context));
			}
			else
			{
				//プリロード
				yield return StartCoroutine(UpdateCommandPreload(context));
				//プリロードが終わったら、再度Imgのダウンロード終了を待つ
				while(!MgrResource.Instance.IsLoadAsyncComplete)
				{
					yield return new WaitForEndOfFrame();
				}
			}
			// Ready runs only after the read-skip or preload pass, so the UI and volume are
			// restored just before normal execution.
			Ready();
			while (context != null)
			{
				//Bodyの範囲か調べる
				if (!context.IsBodyRange())
				{
					context.CompleteCallback(context);
					context.CompleteCallback = null;
					break;
				}
				if (UpdateWait())
				{
					yield return new WaitForSeconds(waitTime_);
					waitTime_ = 0f;
				}
				else
				{
					string line = context.CurrentLine;
					do
					{
						//タグ解析
						string tag = string.Empty;
						if (!string.IsNullOrEmpty(line))
						{
							tag = TextAssetAnalysis.GetTag(ref line);
						}
						CommandElement element = new CommandElement();
						{
							CommandBase cmd = CmdTagMgr.GetCommand(context, tag, ref line, ref element);
							if (cmd != null && !CmdTagMgr.IsThrough)
							{
								context.Wait = cmd.BeginCall(context, element);
								yield return new WaitForFixedUpdate();
								while (context.Wait)
								{
									context.Wait = cmd.UpdateCall(context);
									yield return new WaitForFixedUpdate();
								}
							}
						}
						if (0 < CommandInterruptList.Count)
						{
							for (int i = 0; i < CommandInterruptList.Count; ++i)
							{
								context.Wait = CommandInterruptList[i].Update(context);
								yield return new WaitForFixedUpdate();
								while (context.Wait)
								{
									context.Wait = CommandInterruptList[i].Update(context);
									yield return new WaitForFixedUpdate();
								}
							}
							CommandInterruptList.Clear();
						}
						if (!string.IsNullOrEmpty(tag))
						{
							TextAssetAnalysis.AnalysisTagEnd(ref line);
						}
					} while (!string.IsNullOrEmpty(line));
				
					// Running out of lines also completes the context, even when no body end tag
					// was reached.
					if(!context.NextLine())
					{
						context.CompleteCallback(context);
						context.CompleteCallback = null;
						break;
					}
					yield return new WaitForFixedUpdate();
				}
			}
		}

		//----------------------------------------------------------
		// フィールド
		//----------------------------------------------------------
		const string _TAG_HEADER_START = "head";
		const string _TAG_HEADER_END = "/head";
		const string _TAG_BODY_START = "body";
		const string _TAG_BODY_END = "/body";
		/// <summary>
		/// Entries added through SetRuntimeParam are always List&lt;object&gt;.
		/// </summary>
		protected Dictionary<string, object> runtimeParam_ = new Dictionary<string, object>();//ランタイムパラメータ
		List<GameObject> sendMessageList_ = new List<GameObject>();
		CommandTagManager cmdTagMgr_;	// コマンドタグマネージャ
		CommandImgManager cmdImgMgr_;	// 画像コマンド管理
		CommandTextManager cmdTextMgr_;	// テキストコマンド管理
		CommandCharacterManager cmdCharaMgr_;	//キャラクターコマンド管理
		CommandSelectManager cmdSelectMgr_;		//コマンド選択肢管理
		CommandExternalDataManager cmdExDataMgr_; //外部データコマンド管理
		/// <summary>
		/// Stays null until OnInitialize creates it, so methods that use it need the manager to be
		/// initialized.
		/// </summary>
		List<ScriptContext> contextList_ = null;
		List<CommandInterrupt> commandInterruptList_ = null;//コマンドが共有している中断するコマンド
		ConfigBase config_;
		/// <summary>
		/// Seconds to wait, shared by all contexts and consumed by UpdateWait.
		/// </summary>
		float waitTime_ = 0f;
		int uniquePriority_ = 0;
		bool fullAuto_ = false;	//自動送り
		float skipPlayTime_ = 0f;	//スキップ再生時間
		/// <summary>
		/// When non-null, skip mode is on; the same rule applies to autoPlay_ and auto mode.
		/// </summary>
		PlayerTimer skipPlay_;
		float autoPlayTime_ = 0f;	//オート再生時間
		PlayerTimer autoPlay_;
		string requestPath_ = string.Empty;	//再生要求
		//クリック入力待機
		bool touch_ = false;
		//読み飛ばし
		bool readSkip_ = false;
		string readingFilePath_ = string.Empty;
		/// <summary>
		/// A value of -1 means that no reading line has been recorded.
		/// </summary>
		int readingLineIndex_ = -1;
	}
}
