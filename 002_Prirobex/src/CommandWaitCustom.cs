/*
 * Extends the plain wait command. With type="voice" it instead waits until the voice stored in
 * CommandVoice3D.playVoiceKey passes a given playback time. The static WaitSkip flag ends any wait
 * on the next update.
 */
using UnityEngine; using Prirobex;

public class CommandWaitCustom : CommandWait
{
	/// <summary>
	/// Reset to false at each Begin; once set, the next UpdateCoroutine returns false whatever the
	/// timers say.
	/// </summary>
	public static bool WaitSkip = false;

	bool voiceTime;
	float waitTime;

	System.WeakReference voice;
	
//	//=================================================
//	//コンストラクタ
//	//=================================================

	public CommandWaitCustom()
	{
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
		WaitSkip = false;
		voiceTime = false;
		waitTime = 0;
		voice = null;


		var wait = base.Begin(context, element);

		// 属性の取得
		System.String attr = element.GetValue("type") as string;
		if(!string.IsNullOrEmpty(attr))
		{
			if(attr == "voice")
			{
				// The voice branch applies only when a registered controller is found; otherwise
				// the base wait result is kept.
				var controller = MgrVoice.Instance.FindController(CommandVoice3D.playVoiceKey);

				if(controller != null)
				{
					// time is a position in the clip; for example 2.5 holds the script until the
					// clip's time passes 2.5 seconds.
					element.GetTime(ref waitTime);

					voiceTime = true;
					// Only the AudioSource is held, weakly; if it is gone, GetSource returns null
					// and the base wait result is used.
					voice = new System.WeakReference(controller.Source);
					wait = true;
				}
			}	
		}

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
		bool wait = base.UpdateCoroutine(context);

		var src = GetSource();

		if(voiceTime && src != null)
		{
			wait = src.time <= waitTime ;
		}

		if(WaitSkip == true)
		{
			return false;
		}

		return wait;
	}

	AudioSource GetSource()
	{
		if(voice != null)
		{
			return voice.Target as AudioSource;
		}

		return null;
	}
}
