/*
 * Plays a voice clip named by a voice3D tag, either as a file path in src or as an id, starts lip
 * sync on it, and holds the script while it plays. Begin resets the fields, picks and starts the
 * clip, and sends its output to the "Voice" mixer group. When wait is not "YES", Begin stores the
 * clip's controller key in the static playVoiceKey, where CommandVoiceWait and CommandWaitCustom
 * read it. UpdateCoroutine polls the weak reference each frame. When playback ends it stops lip
 * sync, then handles ScriptConfig's look-away state: after WAIT_TIME seconds it plays one of two
 * "look_" lines in turn, lowers FavorValue by one and moves the state to Wait.
 */
using UnityEngine; using System; using Prirobex;

public class CommandVoice3D : CommandBase
{
	/// <summary>
	/// Key of the voice last started with wait off; zero means none is registered, and
	/// CommandVoiceWait sets it back to zero once that voice stops.
	/// </summary>
	public static int playVoiceKey = 0;

	// 弱参照
	WeakReference voice;

	const float WAIT_TIME = 1.0f;

	/// <summary>
	/// Zero until the first look-away line plays, then 1 or 2, swapped after each line so the two
	/// lines alternate.
	/// </summary>
	int type; 
	bool anime = false;

	/// <summary>
	/// Seconds left to count down, both before a look-away line and while its Wait state lasts.
	/// </summary>
	float waitTime_ = WAIT_TIME;
	
//	//=================================================
//	//コンストラクタ
//	//=================================================

	public CommandVoice3D()
	{
	}
	
//	//=================================================
//	//完全一致するタグ名を取得
//	//=================================================

	public override string GetTagName()
    {
        return "voice3D";
    }

//	//=================================================
//	//開始処理
//	//=================================================

	public override bool Begin
	(
		ScriptContext context,
		CommandElement element
	)
	{
		MgrVoice mgr = MgrVoice.Instance;
		
		float inTime = 0.0f;

		// CommandTable keeps one shared instance of each command, so every field must be reset
		// here or it would carry state over from the previous voice3D tag.
		waitTime_ = WAIT_TIME;

		playVoiceKey = 0;
		voice = null;

		anime = false;

		// inTime属性取得
		if(!element.GetInTime(ref inTime))
		{
			inTime = 0.0f;
		}

		string src = string.Empty;
		
		// src属性の取得
		if(!element.GetSrc(ref src))
		{
			src = string.Empty;
		}
		
		// ID属性が存在するかどうか確認
		int id = 0;

		if(element.HasElementName("id"))
		{
			// ID属性を取得
			var name = element.GetValue("id") as string;
			// EnumNameToInt receives the upper-case form, so lower-case ids in the script name the
			// same entry.
			name = name.ToUpper();
			
			// ID属性が存在したら、Enumに変換しセットする
			if(!string.IsNullOrEmpty(name))
			{
				id = mgr.EnumNameToInt(name);
			}
		}

		// wait属性が存在するかどうか確認
		bool wait = true;
		if ( element.HasElementName("wait") )
		{
			var attr = element.GetValue("wait") as string;
			// Only the exact string "YES" keeps waiting on; any other value, "yes" included, turns
			// it off, and a missing attribute leaves it on.
			wait = attr == "YES" ? true : false;
		}

		if(mgr != null)
		{
			var setting = ScriptConfig.Instance.AudioSetting;
		
			// src wins when both are given, an id must be above zero to count, and with neither
			// every voice is stopped along with lip sync.
			if(!string.IsNullOrEmpty(src))
			{
				// ファイル指定
				voice = mgr.Play3D("Audio/Voice/" + src, inTime, 0, setting);

				ScriptConfig.Instance.LipSyncStart(voice);
			}
			else if (0 < id)
			{
				// ID指定
				voice = mgr.Play3D(id, inTime, 0, setting);

				ScriptConfig.Instance.LipSyncStart(voice);
			}
			else	// 何も指定しなかった引数
			{
				mgr.StopAll();
				ScriptConfig.Instance.LipSyncStop();
			}
		}

		if(voice != null)
		{
			var audioController = voice.Target as AudioController;
			// Routes the clip to the first mixer group whose path matches "Voice".
			if(audioController != null) audioController.Source.outputAudioMixerGroup = ScriptConfig.Instance.AudioMixer.FindMatchingGroups("Voice")[0];
		}

		// wait属性が偽だったら再生中ボイスを登録しておく
		if(!wait)
		{
			if(voice != null)
			{
				var audioController = voice.Target as AudioController;
				// The key is stored only when the script will not wait here, so a later voiceWait
				// or voice-type wait can find the clip.
				playVoiceKey = audioController.Key;
			}
		}

		// 継承先クラスのBeginを読んでからコルーチンを開始する
		base.Begin(context, element);

		// Returns the wait setting, so with wait off the script does not hold on this tag.
		return wait;
	}

//	//=================================================
//	//更新処理（コルーチン）
//	//=================================================

	public override bool UpdateCoroutine
	(
		ScriptContext context
	)
	{
		// The reference is weak, so a controller that is gone is treated the same as one that has
		// stopped playing.
		if(voice != null)
		{
			var audioController = voice.Target as AudioController;
			
			// 判定
			if(audioController != null && audioController.IsPlaying)
			{
				return true;
			}

			voice = null;
			ScriptConfig.Instance.LipSyncStop();


			// anime is set only by the look-away branch below, so the POSE01 and FACE01 crossfades
			// run only after a look-away line ends.
			if(anime)
			{
				anime = false;

				ScriptConfig.Instance.GirlAnim.CrossFadeInFixedTime("POSE01", 0.5f, 0);
				ScriptConfig.Instance.GirlAnim.CrossFadeInFixedTime("FACE01", 0.5f, 1);
			}
		}

		if(ScriptConfig.Instance.lookAway == ScriptConfig.LookAwayState.Start)
		{
			waitTime_ -= Time.deltaTime;

			if(waitTime_ > 0.0f)
			{
				return true;
			}

			var setting = ScriptConfig.Instance.AudioSetting;

			var dic = ScriptConfig.Instance.msgDic;

			if(type == 0)
			{
				// The integer overload of Random.Range excludes its upper bound, so this yields 1
				// or 2.
				type = UnityEngine.Random.Range(1, 3);
			}

			// For example, type 1 gives the key "look_01" in msgDic.
			string key = string.Format("look_{0:00}", type);
			voice = MgrVoice.Instance.Play3D(dic[key].voice_id, 0, 0, setting);

			MgrUI.Instance.DrawTextFunc("", "");
			MgrUI.Instance.DrawTextFunc(dic[key].msg, "");

			if(!string.IsNullOrEmpty(dic[key].anim))
			{
				ScriptConfig.Instance.GirlAnim.CrossFadeInFixedTime(dic[key].anim, 0.3f, 0);
			}

			if(!string.IsNullOrEmpty(dic[key].face))
			{
				ScriptConfig.Instance.GirlAnim.CrossFadeInFixedTime(dic[key].face, 0.3f, 1);
			}

			anime = true;

			ScriptConfig.Instance.lookAway = ScriptConfig.LookAwayState.Wait;

			ScriptConfig.Instance.LipSyncStart(voice);

			type = (type == 1) ? 2 : 1 ;

			waitTime_ = WAIT_TIME;

			// Each look-away line costs one point of favor.
			UserData.Instance.FavorValue--;



			return true;
		}

		// In the Wait state the script is held for another WAIT_TIME seconds after the reaction
		// started; the state itself is not changed here.
		if(ScriptConfig.Instance.lookAway == ScriptConfig.LookAwayState.Wait)
		{
			waitTime_ -= Time.deltaTime;
			if(waitTime_ > 0.0f)
			{
				return true;
			}
		}

		return false;
	}

}
