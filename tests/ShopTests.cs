using System.Collections.Generic;
using Prirobex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The Shop, entered from the title as the player does, on the billing stand-in: it answers
/// unpaid unless a test says otherwise, and the receipt validator refuses every receipt.
/// </summary>
public class ShopTests : EngineTest
{
	private const string ReaSku = "jp.co.prirobex.vrcafe.scenario.rea";

	private readonly List<string> log_ = new List<string>();

	/// <summary>Starts the engine on the save folder, loads the title and clicks the shop button; returns once the Shop is built.</summary>
	private Shop EnterShop()
	{
		StartEngine();
		Application.logMessageReceivedThreaded += (message, stackTrace, type) => log_.Add(message);
		SceneBuilders.RegisterAll();
		SceneManager.LoadScene("Title");
		EngineHost.RunSeconds(1f);
		Assert.True(UIHost.Click(GameObject.Find("ShopButton")));
		RunUntil(() => GameObject.Find("Shop") != null, 2f);
		return GameObject.Find("Shop").GetComponent<Shop>();
	}

	/// <summary>Clicks the named button, then runs half a second.</summary>
	private static void ClickAndWait(string name)
	{
		Click(name);
		EngineHost.RunSeconds(0.5f);
	}

	//---------------------------------------------------------------------------
	// Jobs
	//---------------------------------------------------------------------------
	[Fact]
	public void EnteringTheShop_ChecksInventoryThenFadesIn_BuyEnabledUnlessTheSavedFlagIsSet()
	{
		Shop shop = EnterShop();
		RawImage fade = GameObject.Find("UIFadeImage").GetComponent<RawImage>();
		int checkedFrame = -1;
		int fadingFrame = -1;
		for (int frame = 0; frame < 120 && fadingFrame < 0; frame++) {
			EngineHost.Step();
			if (checkedFrame < 0 && log_.Contains("CheckInventory status:Success")) {
				checkedFrame = frame;
			}
			if (fade.color.a < 1f) {
				fadingFrame = frame;
			}
		}
		Assert.True(0 <= checkedFrame && checkedFrame < fadingFrame, "check " + checkedFrame + ", fade " + fadingFrame);
		Assert.True(shop.bottons[0].button.interactable);
		Assert.False(shop.restoreButton.activeSelf);

		// The flag saved as the game saves it (written out on quit), then a new start reads the save.
		UserData.Instance.LocalSaveBlock.SetFlag((int)UserData.SaveKey.Rea);
		MgrPlayerPrefs.Instance.SaveBlock((int)UserData.SaveKey.Rea);
		EngineHost.Quit();
		shop = EnterShop();
		EngineHost.RunSeconds(1f);
		Assert.False(shop.bottons[0].button.interactable);
		Assert.Equal(MgrLocalization.Instance.Get("Purchased"), shop.bottons[0].textString.text);
		Assert.NotEqual(string.Empty, shop.bottons[0].textString.text);
		Assert.False(shop.restoreButton.activeSelf);
	}

	[Fact]
	public void Buying_FailsUnpaid_AndABoughtAnswerStillFailsTheReceiptCheck()
	{
		Shop shop = EnterShop();
		EngineHost.RunSeconds(1f);
		ClickAndWait("BuyButton");
		Assert.Contains("Buy status:Failure", log_);
		Assert.True(shop.dialog.gameObject.activeSelf);
		Assert.Equal(MgrLocalization.Instance.Get("PurchaseResult"), shop.dialog.title.text);
		Assert.Equal(MgrLocalization.Instance.Get("PurchaseFailed"), shop.dialog.message.text);
		Assert.NotEqual(string.Empty, shop.dialog.message.text);
		ClickAndWait("DialogCloseButton");
		Assert.False(shop.dialog.gameObject.activeSelf);

		BillingStandIn.SetBuyAnswer(ReaSku, "c2lnbmF0dXJl", "{\"orderId\":\"GPA.0000-0000\",\"productId\":\"" + ReaSku + "\"}");
		ClickAndWait("BuyButton");
		Assert.Contains("Buy status:Success", log_);
		Assert.Equal(MgrLocalization.Instance.Get("PurchaseFailed"), shop.dialog.message.text);
		Assert.False(UserData.Instance.LocalSaveBlock.IsFlag((int)UserData.SaveKey.Rea));
		Assert.True(shop.bottons[0].button.interactable);
	}

	[Fact]
	public void BackButton_ReturnsToTheTitle()
	{
		EnterShop();
		EngineHost.RunSeconds(1f);
		ClickAndWait("BackButton");
		EngineHost.RunSeconds(1f);
		Assert.Null(GameObject.Find("Shop"));
		Assert.NotNull(GameObject.Find("Title").GetComponent<Title>());
	}
}
