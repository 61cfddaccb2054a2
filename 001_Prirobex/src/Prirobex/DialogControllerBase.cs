using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Prirobex
{


	/// <summary>
	/// ダイアログのコントローラ.
	/// </summary>
	public abstract class DialogControllerBase : MonoBehaviour
	{
		#region // Sub classes.

		/// <summary>
		/// 外部アニメーション.
		/// </summary>
		[System.Serializable]
		public class ExternalDialogAnimation : ExternalAnimation
		{
			/// <summary>
			/// ダイアログの種類.
			/// </summary>
			public Type	type_ = Type.None;
		}
		#endregion

		#region :Enumlator

		/// <summary>
		/// ボタンの種類.
		/// </summary>
		public enum Type
		{
			/// <summary>
			/// GetButtonType maps a button count to this enum as count - 1, so Button1 is 0 for one
			/// button and Button2 is 1 for two.
			/// </summary>
			Button1	= 0,
			Button2,
			/// <summary>
			/// None is kept well above the count-derived values so it never matches a real button
			/// count.
			/// </summary>
			None	= 15,
			Invalid = byte.MaxValue,
		}
		#endregion

		#region :SerializeField variables

		/// <summary>
		/// コライダ2D.
		/// </summary>
		[SerializeField]
		protected BoxCollider2D boxCollider2d_;

		/// <summary>
		/// コントローラ.
		/// </summary>
		[SerializeField]
		protected RootObjectController rootController_;

		/// <summary>
		/// 開くアニメーション.
		/// </summary>
		[SerializeField]
		protected ExternalAnimation openAnimation_;

		/// <summary>
		/// 閉じるアニメーション.
		/// </summary>
		[SerializeField]
		protected ExternalAnimation closeAnimation_;

		/// <summary>
		/// UI.
		/// </summary>
		[SerializeField]
		private DialogUIBase dialogUI_;
		#endregion

		#region :Private variables

		/// <summary>
		/// ユーザーが選択したアクション.
		/// </summary>
		private UnityAction<string> userAction_;

		/// <summary>
		/// 待機コルーチン.
		/// </summary>
		private Coroutine waitCoroutine_;

		/// <summary>
		/// 再生したか.
		/// </summary>
		private bool playCloseAnim_;

		/// <summary>
		/// タイプ.
		/// </summary>
		private Type currentType_ = Type.None;
		#endregion

		#region // Public functions.

		/// <summary>
		/// 閉じるアニメーションは完了したか.
		/// </summary>
		public bool IsCloseComplete
		{
			get
			{
				// 開始していない.
				if(this.playCloseAnim_ == false) return false;

				// 再生中か?
				if(this.closeAnimation_ == null) return true;
				// Closing has started but the animation is still running, so the dialog is not
				// done yet.
				if(this.closeAnimation_.IsPlaying()) return false;


				return true;
			}
		}
		#endregion

		#region // Protected functions.

		/// <summary>
		/// 起動時の処理.
		/// </summary>
		protected void Awake()
		{
			// レジストリ登録.
			MgrDialog.Instance.Regist(this.GetKey(), this);
			// Registration comes before the root is hidden, so the manager knows the dialog even
			// while it is inactive.
			MgrDialog.Instance.Add(this);

			// コントローラ初期化.
			this.rootController_.OnInitialize(this);

			// 非表示化.
			this.rootController_.RootObject.SetActive(false);

			// Initialize.
			this.OnInitialize();
		}

		/// <summary>
		/// 最初のフレーム更新の直前に呼ばれる処理.
		/// </summary>
		protected void Start()
		{
			this.OnStart();
		}

		/// <summary>
		/// フレーム更新時処理を行う.
		/// </summary>
		protected void Update()
		{
			this.OnUpdate();
		}

		/// <summary>
		/// 破棄時の処理.
		/// </summary>
		protected void OnDestroy()
		{
			// Finalize.
			this.OnFinalize();

			// コントローラの終了化.
			this.rootController_.OnFinalize();

			// マネージャの参照を消す.
			MgrDialog mgr = MgrDialog.Instance;
			// The manager may already be gone during application or scene teardown, so
			// unregistering is skipped in that case.
			if(mgr != null)
			{
				// 破棄準備.
				mgr.Remove(this);

				// レジストリ解除.
				mgr.Unregist(this.GetKey());
			}
		}
		#endregion

		#region // Private functions.

		/// <summary>
		/// 開く処理の更新.
		/// </summary>
		/// <returns>コルーチン.</returns>
		private IEnumerator UpdateActivate(Type nextType)
		{
			// 再配置.
			if(this.currentType_ != nextType && this.dialogUI_ != null)
			{
				// When the button layout changes, the open animation waits for the reposition
				// animation to finish first.
				yield return StartCoroutine(this.dialogUI_.WaitRepositioningAnim(nextType));
			}
			// The type is stored after repositioning, so a dialog stopped partway will reposition
			// again on the next Open.
			this.currentType_ = nextType;

			// 開くアニメ再生.
			if(this.openAnimation_ != null)
			{
				// アニメーション開始.
				this.openAnimation_.Play();

				// アニメーションの完了を待つ.
				while(this.openAnimation_.IsPlaying())
				{
					yield return null;
				}
			}

			// コルーチン終了を知らせる.
			this.waitCoroutine_ = null;
		}

		/// <summary>
		/// 閉じる処理.
		/// </summary>
		/// <returns>コルーチン.</returns>
		private IEnumerator UpdateDeactivate()
		{
			// 閉じるアニメ再生.
			if(this.closeAnimation_ != null)
			{
				// アニメーション開始.
				this.closeAnimation_.Play();

				// アニメーションの完了を待つ.
				while(this.closeAnimation_.IsPlaying())
				{
					yield return null;
				}
			}

			// 非表示化.
			this.rootController_.RootObject.SetActive(false);

			// 非表示化.
			this.boxCollider2d_.enabled = false;		

			// コルーチン終了を知らせる.
			this.waitCoroutine_ = null;
		}

		/// <summary>
		/// ボタン1の処理.
		/// </summary>
		private void OnClickButton0()
		{
			// ユーザーが選んだ行動を通知する.
			if(this.userAction_ != null)
			{
				// The callback gets the pressed button's label text, not its index.
				this.userAction_(this.dialogUI_.GetClickButtonText(0));
			}

			// 閉じる.
			this.Close();
		}

		/// <summary>
		/// ボタン2の処理.
		/// </summary>
		private void OnClickButton1()
		{
			// ユーザーが選んだ行動を通知する.
			if(this.userAction_ != null)
			{
				this.userAction_(this.dialogUI_.GetClickButtonText(1));
			}

			// 閉じる.
			this.Close();
		}

		/// <summary>
		/// タイプの取得.
		/// </summary>
		/// <returns></returns>
		private Type GetButtonType(string[] buttons)
		{
			if(buttons == null || buttons.Length <= 0)	return Type.None;

			// For example, two labels give (Type)1, which is Button2; three or more labels give
			// values with no named member.
			return (Type)(buttons.Length - 1);
		}

		/// <summary>
		/// 待機用コルーチンの終了.
		/// </summary>
		private void StopWaitCoroutineImpl()
		{
			if(this.waitCoroutine_ == null) return;

			// Stopping the running open or close routine keeps two of them from toggling the same
			// objects at once.
			StopCoroutine(this.waitCoroutine_);
			this.waitCoroutine_ = null;
		}
		#endregion

		#region // Protected functions.

		/// <summary>
		/// オブジェクトが初期化された時の処理.
		/// </summary>
		protected virtual void OnInitialize(){}

		/// <summary>
		/// 更新開始直前の処理.
		/// </summary>
		protected virtual void OnStart(){}

		/// <summary>
		/// 更新の処理を行う.
		/// </summary>
		protected virtual void OnUpdate(){}

		/// <summary>
		/// オブジェクトの終了化時の処理.
		/// </summary>
		protected virtual void OnFinalize()
		{
			// 閉じるアニメは終了か?
			if(this.closeAnimation_ != null)
			{
				// アニメ停止.
				this.closeAnimation_.Stop();
			}

			// 非表示化.
			this.rootController_.RootObject.SetActive(false);

			// 非表示化.
			this.boxCollider2d_.enabled = false;
		}

		/// <summary>
		/// 開く瞬間の処理.
		/// </summary>
		protected virtual void Activate(object param = null) {}

		/// <summary>
		/// 閉じる瞬間の処理.
		/// </summary>
		protected virtual void Deactivate() {}

		/// <summary>
		/// キーを取得する.
		/// </summary>
		/// <returns>キー.</returns>
		protected abstract System.Enum GetKey();
		#endregion

		#region // Public functions.

		/// <summary>
		/// ダイアログを開く.
		/// </summary>
		public void Open(DialogInformation info, UnityAction<string> action = null)
		{
			// 更新を止める.
			this.StopWaitCoroutineImpl();

			// ユーザーのアクションを保存する.
			this.userAction_ = action;

			// 再生したか.
			this.playCloseAnim_ = false;


			// 表示化.
			this.boxCollider2d_.enabled = true;

			// 表示化.
			this.rootController_.RootObject.SetActive(true);

			// UIの設定.
			if(this.dialogUI_ != null)
			{
				// Button 0 and button 1 are always wired to OnClickButton0 and OnClickButton1,
				// whatever the number of labels.
				this.dialogUI_.Activate(info, new UnityAction[]
				{
					this.OnClickButton0,
					this.OnClickButton1,
				});
			}

			// オープン.
			this.Activate();

			// 更新開始.
			this.waitCoroutine_ = StartCoroutine(this.UpdateActivate(this.GetButtonType(info.buttonTexts_)));
		}

		/// <summary>
		/// ダイアログを閉じる.
		/// </summary>
		public void Close()
		{
			// 更新を終了する.
			this.StopWaitCoroutineImpl();

			// 再生したか.
			this.playCloseAnim_ = true;

			// UIの設定.
			if(this.dialogUI_ != null)
			{
				// Closing also runs from a click, after the user callback has fired; the close
				// animation restarts even if one is already running.
				this.dialogUI_.Deactivate();
			}

			// クローズ.
			this.Deactivate();

			// 更新開始.
			this.waitCoroutine_ = StartCoroutine(this.UpdateDeactivate());
		}
		#endregion
	}
}
