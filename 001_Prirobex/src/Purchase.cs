/*
 * Static bridge to one Java purchase class. Every method loads the class by name, fetches its
 * singleton through GetInstance and calls one Java method on it. The using blocks dispose both
 * Java references after each call. CheckInventory must make its calls in order: clear the SKU
 * list, add each SKU, then start the check. Setup sends the GameObject's name, which the Java side
 * can use to address replies.
 */
using UnityEngine;



public class Purchase {

	private static string mClassName = "jp.co.fantasi_sta.develop.inapppurchase.ConsumptionPurchase";

	

	public static void Setup(GameObject obj) {

		// Java側の初期化処理を実行する.

		using (AndroidJavaClass jcls_ = new AndroidJavaClass(Purchase.mClassName)) {

			using (AndroidJavaObject jobj_ = jcls_.CallStatic<AndroidJavaObject>("GetInstance")) {



				jobj_.Call("Setup", obj.name, false);

			}

		}

	}



	public static void CheckInventory(string[] skuArray) {

		using (AndroidJavaClass jcls_ = new AndroidJavaClass(Purchase.mClassName)) {

			using (AndroidJavaObject jobj_ = jcls_.CallStatic<AndroidJavaObject>("GetInstance")) {



				jobj_.Call("ClearSkus");

				// A null skuArray throws here, after ClearSkus has already run.
				for (int i = 0; i < skuArray.Length; ++i) {

					jobj_.Call("AddSku", skuArray[i]);

				}



				jobj_.Call("CheckInventory");

			}

		}

	}



	public static void Buy(string sku) {

		using (AndroidJavaClass jcls_ = new AndroidJavaClass(Purchase.mClassName)) {

			using (AndroidJavaObject jobj_ = jcls_.CallStatic<AndroidJavaObject>("GetInstance")) {



				jobj_.Call("Buy", sku);

			}

		}	

	}



	public static void Consum(string sku) {

		using (AndroidJavaClass jcls_ = new AndroidJavaClass(Purchase.mClassName)) {

			using (AndroidJavaObject jobj_ = jcls_.CallStatic<AndroidJavaObject>("GetInstance")) {



				jobj_.Call("Consum", sku);

			}

		}	

	}



	public static void Restore() {

	}



	public static void OnActivityResult(int requestCode, int resultCode, AndroidJavaObject data) {

		using (AndroidJavaClass jcls_ = new AndroidJavaClass(Purchase.mClassName)) {

			using (AndroidJavaObject jobj_ = jcls_.CallStatic<AndroidJavaObject>("GetInstance")) {



				jobj_.Call("onActivityResult", requestCode, resultCode, data);

			}

		}

	}

}
