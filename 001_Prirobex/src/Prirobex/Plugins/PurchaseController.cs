/*
 * Drives in-app purchases through the static Purchase bridge and turns the Java side's string
 * replies into eStatus callbacks. Start passes this GameObject to Purchase.Setup, and the private
 * methods that take one string are the reply handlers, matched by name. A non-empty mRunningSku
 * means a buy or consume is in progress: Buy answers IsProcess and Consum returns silently while
 * it is set. Items reported by the store or bought here collect in mInterruptionItems until a
 * successful consume removes them.
 */
using System;

using System.Collections.Generic;

using System.Reflection;




using UnityEngine;



namespace Prirobex.Plugins {
	public class PurchaseController : MonoBehaviour {

		public enum eStatus {

			Success,

			Cancel,

			IsProcess,

			InterruptionItem,

			Failure,

		}

		public class PurchaseData {

			public string sku;

			public string signature;

			public string receipt;					

		}

		

		private string[] mSkus = null;

		private Action<eStatus, PurchaseData> mCallback = null;

		private Action<eStatus> mCheckInventoryCallback = null;

		private List<PurchaseData> mInterruptionItems = new List<PurchaseData>();



		private ActivityController mActivityController = null;



		private string mRunningSku = string.Empty;



		public List<PurchaseData> InterruptionItems { get { return mInterruptionItems; } }

	

	#region Public method.

		public void SetSkus(string[] skus) {

			mSkus = skus;

		}



		/// <summary>
		/// Clears the item list before asking, so after CheckInventoryResult it holds only the
		/// items from this check; the callback fires once and is then dropped.
		/// </summary>
		public void CheckInventory(Action<eStatus> callback) {

			InterruptionItems.Clear();            

			mCheckInventoryCallback = callback;

			Purchase.CheckInventory(mSkus);



		}

	

		public void Buy(int num, Action<eStatus, PurchaseData> callback) {

			// Looks the SKU up by position, so SetSkus must have run and num must be within the
			// array.
			Buy(mSkus[num], callback);

		}

		

		public void Buy(string sku, Action<eStatus, PurchaseData> callback) {

	        if (!string.IsNullOrEmpty(mRunningSku)) {

	            AddLogError("Buy mRunningSku " + mRunningSku);

				callback(eStatus.IsProcess, null);

	            return;

	        }

			mCallback = callback;

			mRunningSku = sku;



			Purchase.Buy(mRunningSku);

		}

	

		public void Consum(int num, Action<eStatus, PurchaseData> callback) {

			Consum(mSkus[num], callback);

		}



		public void Consum(string sku, Action<eStatus, PurchaseData> callback) {

			AddLog("Consum sku:" + sku + " mRunningSku" + mRunningSku);

			if (!string.IsNullOrEmpty(mRunningSku)) {

				return;

			}

			mCallback = callback;

			mRunningSku = sku;

	

			Purchase.Consum(mRunningSku);

		}

	

		public void Restore(Action<eStatus, PurchaseData> callback) {

			// Replaces mCallback without checking mRunningSku, so a pending buy or consume would
			// report to this callback instead.
			mCallback = callback;

			Purchase.Restore();

		}

	#endregion

		

	

	#region Activity Acceces Method.

		// 課金モジュールのSetupの処理が成功したかを渡される(msg=success|failure).

		private void SetupResult(string msg) {

			if (msg.Equals("success")) {

			}

		}



		private void CheckInventoryResult(string msg) {

			if (null == mCheckInventoryCallback) {

				AddLogError("Unexpected result");

				return;

			}



			if (msg.Equals("success")) {

				mCheckInventoryCallback(eStatus.Success);

			} else {

				mCheckInventoryCallback(eStatus.Failure);

			}

			mCheckInventoryCallback = null;

		}

	

		private void InterruptionItem(string msg) {

			AddLog("InterruptionItemSku " + msg);

	        if (!string.IsNullOrEmpty(mRunningSku)) {

	            AddLogError("mRunningSku " + mRunningSku);

	            return;

	        }



			// Expects exactly three fields joined by ";;;": sku, signature and receipt. For
			// example, "a;;;b;;;c" splits into 3 parts and is kept; any other count is logged and
			// dropped.
			string[] msgArray = msg.Split(new string[] { ";;;" }, StringSplitOptions.None);

			if (3 != msgArray.Length) {

				AddLogError("Unexpected value msgArray.Length " + msgArray.Length);

				return;

			}

			PurchaseData data = new PurchaseData();

			data.sku   = msgArray[0];

			data.signature = msgArray[1];

			data.receipt   =  msgArray[2];

			mInterruptionItems.Add(data);

		}

	

		//	課金モジュールのBuyの処理が成功したかを渡される(msg=success|cancel|failure).

		private void BuyResult(string msg) {

			// On success nothing is reported yet and mRunningSku stays set; the purchase is
			// reported when SignatureAndToken arrives.
			if (msg.Equals("success")) {

			} else if (msg.Equals("cancel")) {

				mRunningSku = null;

				mCallback(eStatus.Cancel, null);

			} else {

				mRunningSku = null;

				mCallback(eStatus.Failure, null);

			}

		}

	

		private void SignatureAndToken(string msg) {

			AddLog("SignatureAndToken " + msg);

			// Cleared before parsing, so even a malformed reply frees the in-progress mark, though
			// in that case no callback fires.
			mRunningSku = null;

			string[] msgArray = msg.Split(new string[] { ";;;" }, StringSplitOptions.None);

			if (3 != msgArray.Length) {

				AddLogError("Unexpected value msgArray.Length " + msgArray.Length);

				return;

			}

	

			PurchaseData data = new PurchaseData();

			data.sku   = msgArray[0];

			data.signature = msgArray[1];

			data.receipt   =  msgArray[2];

			mInterruptionItems.Add(data);

			mCallback(eStatus.Success, data);

		}



		//	課金モジュールのConsumの処理が成功したかを渡される(msg=success|failure).

		private void ConsumResult(string msg) {

			AddLog("ConsumResult " + msg);

			if (msg.Equals("success")) {

				foreach (var data in mInterruptionItems) {

					if (data.sku == mRunningSku) {

						mInterruptionItems.Remove(data);

						// Leaving the loop right after Remove is needed, since continuing a
						// foreach over a changed list would throw; only the first matching item is
						// removed.
						break;

					}

				}

	            mCallback(eStatus.Success, null);

			}

			else {

				mCallback(eStatus.Failure, null);

			}



			// Cleared only after the callback returns, so a Buy or Consum issued from inside the
			// callback still sees a purchase in progress.
			mRunningSku = null;

		}

	

		// 課金モジュールのRestoreの処理が成功したかを渡される(msg=success|failure).

		private void RestoreResult(string msg) {

			AddLog("RestoreResult " + msg);

			if (msg.Equals("success")) {

				mCallback(eStatus.Success, null);

			} else {

				mCallback(eStatus.Failure, null);

			}

		}

	

		// Debug.Logを表示する.

		// ログ出力系.

		private void AddLog(string msg) {

			Debug.Log(msg);



	        // プロジェクトにコンパイルされていなければ処理を行わない.

	        var mi = typeof(Debug).GetMethod("LogConsole", new Type[] { typeof(object) });

			// The Debug type in scope may lack LogConsole(object); looking it up by reflection
			// lets this compile either way, and adds the second output only when the method
			// exists.
			if (null != mi) {

				object[] parameters = { msg };

				mi.Invoke(null, parameters);

			}

		}

		

		private void AddLogError(string msg) {

			Debug.LogError(msg);



	        // プロジェクトにコンパイルされていなければ処理を行わない.

	        var mi = typeof(Debug).GetMethod("LogConsoleError", new Type[] { typeof(object) });

			if (null != mi) {

				object[] parameters = { msg };

				mi.Invoke(null, parameters);

			}

		}

	#endregion

	

	

		

	

	

		public void OnActivityResult(ActivityController.OnActivityResultParam param) {

			Purchase.OnActivityResult(param.requestCode, param.resultCode, param.data);

		}

	

		private void Start() {

	        Purchase.Setup(this.gameObject);

		}

	}

}
