/*
 * Plays an effect named by a src path or by an ID at the tag's position, looping if the tag asks
 * for it. ID names are mapped to numbers through the MgrEffect instance, while playback goes
 * through the static MgrEffect.Play.
 */
namespace Prirobex
{
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Command effect.
	/// 
	/// エフェクトを再生する
	/// </summary>
	public class CommandEffect : CommandBase
	{
		public CommandEffect() : base()
		{
		}

		public override string GetTagName()
		{
			return TAG_NAME;
		}

		public override bool Begin(ScriptContext context, CommandElement element)
		{
			string src = string.Empty;
			if(!element.GetSrc(ref src)) src = string.Empty;

			MgrEffect mgrEffect = MgrEffect.Instance;
			if(mgrEffect == null)
			{
				// Without a manager, nothing is read or played and the base result is returned.
				return base.Begin(context, element);
			}

			int key = 0;
			if(!element.GetID(ref key, mgrEffect.EnumNameToInt)) key = 0;

			bool isLoop = element.IsLoop();

			Vector3 pos = Vector3.zero;
			if(!element.GetPosition(ref pos)) pos = Vector3.zero;

			// src takes precedence; an ID of 0 or less with no src plays nothing.
			if(!string.IsNullOrEmpty(src))
			{
				MgrEffect.Play(src, pos, isLoop);
			}
			else if(0 < key)
			{
				MgrEffect.Play(key, pos, isLoop);
			}

			base.Begin(context, element);

			// Begin returns false whatever was played, and the base Begin's result is discarded.
			return false;
		}

		public override bool UpdateCoroutine(ScriptContext context)
		{
			return base.UpdateCoroutine(context);
		}

		private const string TAG_NAME = "effect";
	}
}
