/*
 * Holds the script at a voiceWait tag until the voice whose key CommandVoice3D.playVoiceKey stores
 * has stopped, then clears that key.
 */
using Prirobex;

public class CommandVoiceWait : CommandBase
{
	public CommandVoiceWait()
	{
	}
	
//	//=================================================
//	//完全一致するタグ名を取得
//	//=================================================

	public override string GetTagName()
    {
		// ボイスの再生完了待ち
        return "voiceWait";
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
		// 継承先クラスのBeginを読んでからコルーチンを開始する
		base.Begin(context, element);

		return true;
	}

//	//=================================================
//	//更新処理（コルーチン）
//	//=================================================

	public override bool UpdateCoroutine
	(
		ScriptContext context
	)
	{
		var mgr = MgrVoice.Instance;

		// 再生チェック
		// 登録されたボイスが再生中かどうか
		if(mgr.IsPlaying(CommandVoice3D.playVoiceKey))
		{
			return true;
		}

		// Clearing the key keeps a later voiceWait or voice-type wait from looking up this
		// finished voice again.
		CommandVoice3D.playVoiceKey = 0;

		return false;
	}
}
