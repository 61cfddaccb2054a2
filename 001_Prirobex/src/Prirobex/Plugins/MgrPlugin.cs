/*
 * Keeps one persistent MgrPlugin for the app. Awake destroys any extra component and marks the
 * survivor DontDestroyOnLoad. When usePurchase is on, it also adds a PurchaseController and an
 * ActivityController. Activity results reach the purchase code in two steps: ActivityController
 * queues them, then this component's Update drains the queue so OnActivityResult can forward each
 * one to PurchaseController.
 */
using System;

using UnityEngine;



namespace Prirobex.Plugins {

	// 各種Plugin管理

	public class MgrPlugin : MonoBehaviour {

		private ActivityController mActivityController = null;

	    private PurchaseController mPurchaseController = null;

		private static MgrPlugin mInstance = null;



	    public bool usePurchase = true;



	    private MgrPlugin() { }



	    public PurchaseController PurchaseController { get { return mPurchaseController; } }



		public WebViewObject AddWebViewComponent(GameObject gameObject, string url, Action<string> callback) {

			WebViewObject webObj = gameObject.AddComponent<WebViewObject>();

			webObj.Init(callback);

			// A null or empty url leaves the view created and initialized but with no page loaded.
			if (false == string.IsNullOrEmpty(url)) {

				webObj.LoadURL(url);

			}

			return webObj;

		}



		static public MgrPlugin Instance {

			get {

				// The lookup runs only while mInstance is null and takes whichever MgrPlugin Unity
				// finds first; when none exists it logs an error and returns null.
				if (null == mInstance) {

					mInstance = FindObjectOfType(typeof(MgrPlugin)) as MgrPlugin;



					if (null == mInstance) {

						Debug.LogError("MgrPlugin をアタッチしているGameObjectはありません");

					}

				}



				return mInstance;

			}

		}

		

		

		// 初期化処理.

		private void Initialize() {

	        if (usePurchase) {

				mPurchaseController = this.gameObject.AddComponent<PurchaseController>();

				mActivityController = new ActivityController();

		        mActivityController.Initialize();

		        // Each Initialize call adds another subscription to the static listener. Only the
		        // instance that survives Awake reaches this point.
		        ActivityController.OnActivityResultListener += OnActivityResult;

	        }

		}

	

		private void OnActivityResult(ActivityController.OnActivityResultParam param) {

			if (null != mPurchaseController) {

				mPurchaseController.OnActivityResult(param);

			}

		}



		/// <summary>
		/// When the lookup found a different instance, only this component is destroyed, not its
		/// GameObject.
		/// </summary>
		void Awake () {

			// ゲームオブジェクトにアタッチされているインスタンスを取得

			if (this != Instance) {

				// アタッチされているGameObjectにこのコンポーネントは自身以外沢在するなら、それらを破棄

				UnityEngine.Object.Destroy(this);

				Debug.LogError(

					 " は既に他のGameObjectにアタッチされているため、コンポーネントを破棄しました." +

					 " アタッチされているGameObjectは " +

					 Instance.gameObject.name + " です.");

				return;

			}

		

			mInstance = this;



		    // シーン遷移でオブジェクトを破棄しない

		    DontDestroyOnLoad(this.gameObject);

				

	        // 各種初期化処理.

			Initialize();

		}



		void Update () {

			// Null until Initialize runs with usePurchase on. In that case no activity results are
			// dispatched.
			if (null != mActivityController) {

				mActivityController.Update();

			}

		}

	}

}
