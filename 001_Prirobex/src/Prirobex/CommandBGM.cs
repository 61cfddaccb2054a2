/*
 * Turns a bgm tag into a call on the BGM manager. A src path is played first, otherwise a positive
 * ID, otherwise the music stops; each case uses the tag's fade-in and fade-out times. Preload
 * hands the element to the manager ahead of execution.
 */
namespace Prirobex
{
	using UnityEngine;

	public class CommandBGM : CommandBase, ICommandPreload
	{
		public CommandBGM() : base()
		{
		}

		public override string GetTagName()
		{
			return TAG_NAME;
		}

		public override bool Begin(ScriptContext context, CommandElement element)
		{
			MgrBGM mgrBGM = MgrBGM.Instance;

			float inTime = 0f;
			if(!element.GetInTime(ref inTime)) inTime = 0f;

			float outTime = 0f;
			if(!element.GetOutTime(ref outTime)) outTime = 0f;

			string src = string.Empty;
			if(!element.GetSrc(ref src)) src = string.Empty;

			int key = 0;
			// Without a manager the ID is never read and stays 0.
			if(mgrBGM == null || !element.GetID(ref key, mgrBGM.EnumNameToInt)) key = 0;

			if(mgrBGM != null)
			{
				if(!string.IsNullOrEmpty(src))
				{
					mgrBGM.Play(src, inTime, outTime);
				}
				else if(0 < key)
				{
					mgrBGM.Play(key, inTime, outTime);
				}
				else
				{
					// A tag with neither src nor a positive ID stops the music, fading out over
					// the out time.
					mgrBGM.Stop(null, outTime);
				}
			}

			return base.Begin(context, element);
		}

		public void Preload(CommandElement element)
		{
			MgrBGM.Instance.Preload(element);
		}

		private const string TAG_NAME = "bgm";
	}
}
