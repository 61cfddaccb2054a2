/*
 * A sound-effect manager built on MgrAudioBase. The Instance getter creates the singleton under
 * the name "MgrSE" on first access, and IsValidateInstance checks for it without creating one.
 * Both Play overloads forward to the base Play and pass its WeakReference back only when its
 * target is a live AudioController; otherwise they return null.
 */
using System;

namespace Prirobex
{
	/// <summary>
	/// SEマネージャー
	/// </summary>
	public class MgrSE : MgrAudioBase<MgrSE>
	{
		/// <summary>
		/// インスタンス.
		/// </summary>
		public new static MgrSE Instance
		{
			get
			{
                if (instance_ == null)
                {
					instance_ = CreateManagerInstance("MgrSE");
                }
				return instance_;
			}
		}

        /// <summary>
        /// インスタンスに代入が行われているかどうかを調べます。
        /// </summary>
		public static bool IsValidateInstance()
        {
            return instance_ == null ? false : true;
        }

		/// <summary>
		/// SEをキーマッピングファイルから指定して再生する.
		/// </summary>
		/// <returns>AudioController 管理者</returns>
		public WeakReference Play(int key, float fadeinSec = 0.0f)
		{
			var result = Play(key, fadeinSec, 0.0f, null);

			if (result == null)
			{
				return null;
			}

			// Target is null once the controller has been collected, so this cast check also
			// filters out dead references.
			var controller = result.Target as AudioController;
			if (controller == null)
			{
				return null;
			}

			return result;
		}

		/// <summary>
		/// SEを直接指定して再生する.
		/// </summary>
		/// <returns>AudioController 管理者</returns>
		public WeakReference Play(string path, float fadeinSec = 0.0f)
		{
			var result = Play(path, fadeinSec, 0.0f);

			if (result == null)
			{
				return null;
			}

			var controller = result.Target as AudioController;
			if (controller == null)
			{
				return null;
			}

			return result;
		}
	

		/// <summary>
		/// キーの値を取得する
		/// </summary>
		private static string GetPath(int key)
		{
			return string.Empty;
		}
	}
}
