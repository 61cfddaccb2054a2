using System;
using UnityEngine;
using UnityEngine.UI;

namespace Prirobex
{
	/// <summary>
	/// ダイアログのUI.
	/// </summary>
	public class DialogUIBase : MonoBehaviour
	{
		#region :SerializeField variables

		[SerializeField]
		private DialogControllerBase.ExternalDialogAnimation[] reposAnims_;

		/// <summary>
		/// ボタンコントローラ.
		/// </summary>
		[SerializeField]
		private ButtonController[] buttons_;

		/// <summary>
		/// タイトルテキスト.
		/// </summary>
		[SerializeField]
		private Text title_;

		/// <summary>
		/// 説明テキスト.
		/// </summary>
		[SerializeField]
		private Text description_;
		#endregion

		#region // Private functions.

		/// <summary>
		/// テキストのセットアップ.
		/// </summary>
		/// <param name="buttonTexts">ボタンテキストの情報.</param>
		private void SetupText(string[] buttonTexts)
		{
			for(int i = 0; i < this.buttons_.Length; i++)
			{
				// Extra buttons keep their old labels when fewer texts are given.
				if(buttonTexts.Length <= i) break;

				this.buttons_[i].SetText(buttonTexts[i]);
			}
		}

		/// <summary>
		/// イベントのセットアップ.
		/// </summary>
		/// <param name="actionArray">アクション配列.</param>
		private void SetupEvent(UnityEngine.Events.UnityAction[] actionArray)
		{
			for(int i = 0; i < this.buttons_.Length; i++)
			{
				// イベントのクリア.
				this.buttons_[i].RemoveAllEvent();

				// NOTE:
				// 要素数を超過している場合は無視する

				// イベントの登録.
				if(i < actionArray.Length)
				{
					this.buttons_[i].AddEvent(actionArray[i]);
				}
			}
		}
		#endregion

		#region // Public functions.

		/// <summary>
		/// 有効化の通知.
		/// </summary>
		public virtual void OnActivate()
		{
		}

		/// <summary>
		/// 有効化.
		/// </summary>
		/// <param name="info">ダイアログの情報.</param>
		/// <param name="actionArray">アクション配列.</param>
		public void Activate(DialogInformation info, UnityEngine.Events.UnityAction[] actionArray)
		{
			// テキストのセットアップ.
			this.title_.text			= info.title_;
			// A null info throws here, before any buttons are set up.
			this.description_.text		= info.description_;

			// テキストがある.
			if(info.buttonTexts_ != null && 0 < info.buttonTexts_.Length)
			{
				this.SetupText(info.buttonTexts_);
			}

			// 設定がある.
			if(actionArray != null && 0 < actionArray.Length)
			{
				this.SetupEvent(actionArray);
			}

			// アクティブ化処理を通知.
			this.OnActivate();
		}

		/// <summary>
		/// 無効化.
		/// </summary>
		public virtual void Deactivate(){}

		/// <summary>
		/// ボタンのコントローラを取得する.
		/// </summary>
		/// <param name="index">取得するコントローラのインデックス.</param>
		/// <returns></returns>
		public ButtonController GetButtonController(int index)
		{
			// Returns null for a bad index or a missing array.
			if(index < 0 || this.buttons_ == null || this.buttons_.Length <= index)	return null;

			return this.buttons_[index];
		}

		/// <summary>
		/// クリックしたボタンのテキストを取得する.
		/// </summary>
		/// <param name="index">クリックされたボタンのインデックス.</param>
		/// <returns></returns>
		public string GetClickButtonText(int index)
		{
			ButtonController controller = this.GetButtonController(index);

			// A bad index makes controller null, and this call then throws.
			return controller.GetText();
		}

		/// <summary>
		/// 再配置のアニメーションを待つ.
		/// </summary>
		/// <returns></returns>
		public System.Collections.IEnumerator WaitRepositioningAnim(DialogControllerBase.Type nextType)
		{
			// アニメーションのサーチ.
			DialogControllerBase.ExternalDialogAnimation findAnim = System.Array.Find(this.reposAnims_, animation => animation.type_ == nextType);
			// With no matching reposition animation, the coroutine ends at once.
			if(findAnim != null)
			{
				// アニメーション再生.
				findAnim.Play();

				// アニメーションの完了を待つ.
				while(findAnim.IsPlaying())
				{
					yield return null;
				}
			}

			yield break;
		}
		#endregion
	}
}
