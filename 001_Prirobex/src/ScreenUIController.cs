using System.Collections;
using UnityEngine;

/// <summary>
/// 画面遷移シーンのコントローラ.
/// </summary>
public class ScreenUIController : MonoBehaviour
{
	#region :SerializeField variables

	/// <summary>
	/// コライダ2D.
	/// </summary>
	[SerializeField]
	private BoxCollider2D boxCollider2d_;

	/// <summary>
	/// コントローラ.
	/// </summary>
	[SerializeField]
	private Prirobex.RootObjectController rootController_;

	/// <summary>
	/// レジスト条件.
	/// </summary>
	[SerializeField]
	private ScreenUIRegisterType registerType_ = ScreenUIRegisterType.SceneChange;

	/// <summary>
	/// 開くアニメーション.
	/// </summary>
	[SerializeField]
	private ExternalAnimation openAnimation_;

	/// <summary>
	/// 閉じるアニメーション.
	/// </summary>
	[SerializeField]
	private ExternalAnimation closeAnimation_;
	#endregion

	#region :Private variables

	/// <summary>
	/// 待機コルーチン.
	/// </summary>
	private Coroutine waitCoroutine_;

	/// <summary>
	/// 状態.
	/// </summary>
	private State state_;

	/// <summary>
	/// 表示は完了したか.
	/// </summary>
	private bool openComplete_;

	/// <summary>
	/// 非表示は完了したか.
	/// </summary>
	private bool closeComplete_;

	/// <summary>
	/// タイプ.
	/// </summary>
	private ScreenUIType uiType_ = ScreenUIType.NowLoading;
	#endregion

	#region :Enumlator
	/// <summary>
	/// 状態.
	/// </summary>
	private enum State
	{
		/// <summary>
		/// The values are single bits, but state_ only ever holds one of them at a time.
		/// </summary>
		None	= 0,
		Opening	= 1 << 0,
		Open	= 1 << 1,
		Closing	= 1 << 2,
		Close	= 1 << 3,
	}
	#endregion

	#region // Public functions.

	/// <summary>
	/// 閉じるアニメーションは完了したか.
	/// </summary>
	public bool IsCloseComplete
	{
		// This stays false while closing, and also after an Open, because Open does not set
		// closeComplete_ back to true.
		get
		{
			// 非表示化中.
			if(this.state_ == State.Closing)		return false;

			return this.closeComplete_;
		}
	}

	/// <summary>
	/// 開いているか.
	/// </summary>
	public bool IsOpen
	{
		get
		{
			// アニメーションを更新中.
			if(this.state_ == State.Opening || this.state_ == State.Open)	return true;

			// Closing clears openComplete_ once it completes.
			return this.openComplete_;
		}
	}

	/// <summary>
	/// UIの種類.
	/// </summary>
	public ScreenUIType UIType
	{
		get {	return this.uiType_; }
	}

	/// <summary>
	/// レジスト条件.
	/// </summary>
	public ScreenUIRegisterType RegisterType
	{
		get {	return this.registerType_; }
	}

	/// <summary>
	/// テキストの変更が必須か.
	/// </summary>
	protected bool IsChangeText
	{
		get
		{
			// Only these loading-style types send a text-change message when they open.
			if(this.uiType_ == ScreenUIType.Initializing ||
			   this.uiType_ == ScreenUIType.Loading ||
			   this.uiType_ == ScreenUIType.NowLoading ||
			   this.uiType_ == ScreenUIType.Downloading)
			{
				return true;
			}

			return false;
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
		Prirobex.MgrScreenTransition.Instance.Regist(this.registerType_, this);
		// The controller is registered by its register type, so only one live controller can hold
		// each type.
		Prirobex.MgrScreenTransition.Instance.Add(this);

		// コントローラ初期化.
		this.rootController_.OnInitialize(this);

		// 非表示化.
		this.rootController_.RootObject.SetActive(false);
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
		Prirobex.MgrScreenTransition mgr = Prirobex.MgrScreenTransition.Instance;
		if(mgr != null)
		{
			// 破棄準備.
			mgr.Remove(this);

			// レジストリ解除.
			mgr.Unregist(this.registerType_);
		}
	}
	#endregion

	#region // Private functions.

	/// <summary>
	/// 開く処理の更新.
	/// </summary>
	/// <returns>コルーチン.</returns>
	private IEnumerator UpdateActivate()
	{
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

		// 開くのを完了した.
		this.openComplete_	= true;

		// つまり開いている.
		this.state_		= State.Open;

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

		// 閉じたのを完了した.
		this.closeComplete_ = true;
		this.openComplete_ = false;
		// The state goes back to None, not Close; the Close value is never assigned anywhere in
		// this class.
		this.state_			= State.None;

		// コルーチン終了を知らせる.
		this.waitCoroutine_ = null;
	}

	/// <summary>
	/// 待機用コルーチンの終了.
	/// </summary>
	private void StopWaitCoroutineImpl()
	{
		if(this.waitCoroutine_ == null) return;

		StopCoroutine(this.waitCoroutine_);
		this.waitCoroutine_ = null;
	}
	#endregion

	#region // Protected functions.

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

		// 閉じた.
		this.closeComplete_ = true;
		// Destroying the controller counts as a finished close, so anyone waiting on
		// IsCloseComplete is released.
		this.state_			= State.None;

		// コルーチン終了を知らせる.
		this.waitCoroutine_ = null;
	}
	#endregion

	#region // Public accessor functions.

	/// <summary>
	/// 開く.
	/// </summary>
	/// <param name="param">UIのタイプ.</param>
	public void Open(object param)
	{
		// 更新を止める.
		this.StopWaitCoroutineImpl();

		// UIの種類を決めておく.
		this.uiType_ = (ScreenUIType)param;

		// 開いたか.
		this.openComplete_ = false;

		// 表示化中を知らせる.
		this.state_ = State.Opening;


		// 表示化.
		this.boxCollider2d_.enabled = true;

		// 表示化.
		this.rootController_.RootObject.SetActive(true);


		// テキスト変更メッセージ送信.
		if(this.IsChangeText)
		{
			// Components on this object can handle MsgOnChangeText and receive the type name; with
			// DontRequireReceiver, no error is raised when none do.
			this.gameObject.SendMessage("MsgOnChangeText", this.uiType_ .ToString(), SendMessageOptions.DontRequireReceiver);
		}

		// 更新開始.
		this.waitCoroutine_ = StartCoroutine(this.UpdateActivate());
	}

	/// <summary>
	/// 閉じる.
	/// </summary>
	public void Close()
	{
		// 更新を終了する.
		this.StopWaitCoroutineImpl();

		// 閉じたか.
		this.closeComplete_ = false;

		// 非表示化中を知らせる.
		this.state_ = State.Closing;

		// 更新開始.
		this.waitCoroutine_ = StartCoroutine(this.UpdateDeactivate());
	}
	#endregion
}
