/*
 * Plays a movie from a src path or a positive ID through MgrMovie and holds the script while the
 * manager reports it playing.
 */
namespace Prirobex
{
	using UnityEngine;
	using UnityEngine.UI;

	public class CommandMovie : CommandBase
	{
		public CommandMovie() : base()
		{
		}

		public override string GetTagName()
		{
			return TAG_NAME;
		}

		public override bool Begin(ScriptContext context, CommandElement element)
		{
			// リソースのパスを取得
			string path = string.Empty;
			if(!element.GetSrc(ref path)) path = string.Empty;

			// リソースの登録番号を取得
			MgrMovie mgrMovie = MgrMovie.Instance;
			if(mgrMovie == null)
			{
				// Without a manager, only the base Begin runs and its result is returned.
				return base.Begin(context, element);
			}
			int key = 0;
			if(!element.GetID(ref key, mgrMovie.EnumNameToInt)) key = 0;
			
			base.Begin(context, element);

			// src takes precedence over the ID.
			if(!string.IsNullOrEmpty(path))
			{
				mgrMovie.Play(path);
				return true;
			}
			else if(0 < key)
			{
				mgrMovie.Play(key);
				return true;
			}

			// With neither src nor a positive ID, nothing plays and Begin returns false.
			return false;
		}

		public override bool UpdateCoroutine(ScriptContext context)
		{
			base.UpdateCoroutine(context);

			// The wait lasts for as long as the manager exists and reports IsPlaying, checked on
			// each update.
			if(MgrMovie.Instance != null && MgrMovie.Instance.IsPlaying)
			{
				return true;
			}

			return false;
		}

		private const string TAG_NAME = "video";
	}
}
