/*
 * Shop scene for one scenario SKU. Start registers the SKU with the purchase controller and,
 * unless the local Rea flag is already set, checks the store inventory before fading in. Buy,
 * Restore and the inventory check set and save that flag only for purchases whose receipt passes
 * VerifyReceipt, which rebuilds a Google Play receipt from the raw JSON and signature and checks
 * it with Unity IAP's CrossPlatformValidator. Result texts come from MgrLocalization keys.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Security;
using Prirobex;
using Prirobex.Plugins;

public class Shop : SceneBase
{
	[Serializable]
	public class PurchaseButton {
		public Button button;
		public Text	priceString;		//!< 価格.
		public Text	textString;			//!< テキスト.
	}
	/*---- read/write property ----*/
	public Dialog dialog;
	/// <summary>
	/// Indexed by SceneShop.SELECT, so YES (0) is the scenario's button.
	/// </summary>
	public PurchaseButton[] bottons = null;
	public GameObject restoreButton;

	/// <summary>
	/// True while the fade-in waits for the CheckInventory callback, which runs it once and clears
	/// this.
	/// </summary>
	private bool isFade;

	private const string Scenario_Rea_ID = "jp.co.prirobex.vrcafe.scenario.rea";
  /*---- public method ----*/
  void Start() {
		isFade = false;
	  var skus = new System.Collections.Generic.List<string>();
		skus.Add(Scenario_Rea_ID);
		MgrPlugin.Instance.PurchaseController.SetSkus(skus.ToArray());

		InitButton();
		if (!UserData.Instance.LocalSaveBlock.IsFlag((int)UserData.SaveKey.Rea)) {
			isFade = true;
			CheckInventory();
		}
		else {
			MgrTransition.Instance.InnerTransition(MgrTransition.Type.FadeBlack);
		}
  }

	void InitButton() {
		// Only moves the button to its purchased state, never back; the restore button is hidden
		// on every call.
		if (UserData.Instance.LocalSaveBlock.IsFlag((int)UserData.SaveKey.Rea)) {
			bottons[(int)SceneShop.SELECT.YES].button.interactable = false;
			bottons[(int)SceneShop.SELECT.YES].priceString.text = string.Empty;
			bottons[(int)SceneShop.SELECT.YES].textString.text = MgrLocalization.Instance.Get("Purchased");
		}
		restoreButton.SetActive(false);
	}

	public void BackTitle() {
		// The scene change waits until the fade-out has finished.
		MgrTransition.Instance.OuterTransition(MgrTransition.Type.FadeBlack, () => {
			Prirobex.MgrScene.Instance.SetNext(SceneTable.ID.TITLE);
		});
	}

	public void ButtonSE() {
		MgrSE.Instance.Play((int)SETable.ID.SE_CLICK, 0.0f);
	}

	public void Buy() {
		dialog.Show(false);
		var inst = MgrPlugin.Instance.PurchaseController;
		inst.Buy((int)SceneShop.SELECT.YES, (PurchaseController.eStatus status, PurchaseController.PurchaseData data) => {
			Debug.LogConsole("Buy status:"+status);
			if (status == PurchaseController.eStatus.Success) {
				// A success status alone unlocks nothing; the flag is set in memory and saved only
				// after the receipt verifies.
				if (VerifyReceipt(data)) {
					// 購入記録を取る
					UserData.Instance.LocalSaveBlock.SetFlag((int)UserData.SaveKey.Rea);
					MgrPlayerPrefs.Instance.SaveBlock((int)UserData.SaveKey.Rea);

					dialog.Show(true);
          dialog.SetText(MgrLocalization.Instance.Get("PurchaseResult"), MgrLocalization.Instance.Get("PurchaseSuccess"));
					InitButton();
				}
				else {
					dialog.Show(true);
          dialog.SetText(MgrLocalization.Instance.Get("PurchaseResult"), MgrLocalization.Instance.Get("PurchaseFailed"));
				}
			}
			else {
				dialog.Show(true);
        dialog.SetText(MgrLocalization.Instance.Get("PurchaseResult"), MgrLocalization.Instance.Get("PurchaseFailed"));
			}
		});
	}

	public void Consume() {
		var inst = MgrPlugin.Instance.PurchaseController;
		inst.Consum((int)SceneShop.SELECT.YES, (PurchaseController.eStatus status, PurchaseController.PurchaseData data) => {
			Debug.LogConsole("Consume status:"+status);
		});
	}

	public void CheckInventory() {
		var inst = MgrPlugin.Instance.PurchaseController;
		inst.CheckInventory((PurchaseController.eStatus status) => {
			Debug.LogConsole("CheckInventory status:"+status);
			// Checks every pending item; each verified one for this SKU sets and saves the flag,
			// and a repeat only sets it again.
			foreach (var item in inst.InterruptionItems) {
				if (item.sku == Scenario_Rea_ID && VerifyReceipt(item)) {
					UserData.Instance.LocalSaveBlock.SetFlag((int)UserData.SaveKey.Rea);
					MgrPlayerPrefs.Instance.SaveBlock((int)UserData.SaveKey.Rea);
					InitButton();
				}
			}
			// The fade-in runs regardless of the inventory status.
			if (isFade) {
				MgrTransition.Instance.InnerTransition(MgrTransition.Type.FadeBlack);
				isFade = false;
			}
		});
	}

	public void Restore() {
		dialog.Show(false);
		var inst = MgrPlugin.Instance.PurchaseController;
		inst.Restore((PurchaseController.eStatus status, PurchaseController.PurchaseData data) => {
			Debug.LogConsole("Restore status:"+status);
			dialog.Show(true);
			if (status == PurchaseController.eStatus.Success) {
				// RestoreConsume unlocks only verified items; the message follows the restore
				// status.
				RestoreConsume();
				dialog.SetText(MgrLocalization.Instance.Get("RestoreResult"), MgrLocalization.Instance.Get("RestoreSuccess"));
			}
			else {
				dialog.SetText(MgrLocalization.Instance.Get("RestoreResult"), MgrLocalization.Instance.Get("RestoreFailed"));
			}
		});
	}

	void RestoreConsume() {
		var inst = MgrPlugin.Instance.PurchaseController;
		foreach(var item in inst.InterruptionItems) {
			if (item.sku == Scenario_Rea_ID && VerifyReceipt(item)) {
				// 購入記録を取る
				UserData.Instance.LocalSaveBlock.SetFlag((int)UserData.SaveKey.Rea);
				MgrPlayerPrefs.Instance.SaveBlock((int)UserData.SaveKey.Rea);
				InitButton();
			}
		}
		InitButton();
	}

	bool VerifyReceipt(PurchaseController.PurchaseData purchaseData) {
		var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);

		string payload = string.Empty;
		// Parsed only to read orderId; a receipt without it fails here.
		var parameters = MiniJSON.Json.Deserialize(purchaseData.receipt) as Dictionary<string, object>;
		if (!parameters.ContainsKey("orderId")) {
			// キーがない
			Debug.LogConsole("Invalid receipt, orderId key not found");
			return false;
		}
		var orderId = parameters["orderId"] as string;
		// MiniJSONの封印は全部バックスラッシュ切る感じで行われている
		string jsonstr = purchaseData.receipt.Replace("\"", "\\\"");
		string signature = "{\"json\": \"" + jsonstr + "\"," + " \"signature\": \"" + purchaseData.signature + "\"}";
		signature = signature.Replace("\\", "\\\\").Replace("\"", "\\\"");

		// Follows Unity IAP's unified receipt shape, with orderId as TransactionID.
		payload = "{ \"Store\": \"GooglePlay\"," + " \"TransactionID\": \"" + orderId + "\", \"Payload\": \"" + signature + "\" }";

		try {
			// Validate all grants for this game, on Google Play or Apple, on your callbackDelegate.
			var result = validator.Validate(payload);
			Debug.LogConsole("Receipt is valid. Contents:");
			foreach (IPurchaseReceipt productReceipt in result) {
				Debug.LogConsole(productReceipt.productID);
				Debug.LogConsole(productReceipt.purchaseDate);
				Debug.LogConsole(productReceipt.transactionID);
				// Valid only when a receipt in the result matches this purchase's SKU; a validated
				// receipt for another product returns false.
				if (string.Equals(purchaseData.sku, productReceipt.productID)) {
					return true;
				}
			}
		}
		catch (IAPSecurityException) {
			Debug.LogConsole("Invalid receipt, not unlocking content");
			return false;
		}
		return false;
	}

}

/// <summary>
/// The Shop scene's selection: YES is the one SKU and its button.
/// </summary>
public static class SceneShop {
	public enum SELECT { YES = 0 }
}
