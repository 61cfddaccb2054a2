/*
 * Plays a sound effect by src path or positive ID through MgrSE, using the tag's fade-in time, and
 * Preload passes the element to the manager in advance.
 */
namespace Prirobex
{
	using UnityEngine;

	public class CommandSE : CommandBase, ICommandPreload
	{
		public CommandSE() : base()
		{
		}

		public override string GetTagName()
		{
			return TAG_NAME;
		}

		public override bool Begin(ScriptContext context, CommandElement element)
		{
			MgrSE mgrSE = MgrSE.Instance;
			
			float inTime = 0f;
			if(!element.GetInTime(ref inTime)) inTime = 0f;
			
			string src = string.Empty;
			if(!element.GetSrc(ref src)) src = string.Empty;
			
			int key = 0;
			// Without a manager, the ID is never read and stays 0.
			if(mgrSE == null || !element.GetID(ref key, mgrSE.EnumNameToInt)) key = 0;
			
			if(mgrSE != null)
			{
				if(!string.IsNullOrEmpty(src))
				{
					mgrSE.Play(src, inTime);
				}
				else if(0 < key)
				{
					mgrSE.Play(key, inTime);
				}
				else
				{
					// A tag with neither src nor a positive ID stops every sound effect at once,
					// with no fade.
					mgrSE.StopAll(0f);
				}
			}
			
			return base.Begin(context, element);
		}

		public void Preload(CommandElement element)
		{
			MgrSE.Instance.Preload(element);
		}

		private const string TAG_NAME = "se";
	}
}
