using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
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
public class ShopTests : IDisposable
{
	private const string ReaSku = "jp.co.prirobex.vrcafe.scenario.rea";

	private readonly string dataDir_ = Directory.CreateTempSubdirectory("shop-tests").FullName;
	private readonly List<string> log_ = new List<string>();

	public void Dispose()
	{
		EngineHost.Reset();
		Directory.Delete(dataDir_, true);
	}

	/// <summary>The game's resources folder, found from this source file's place in the repository.</summary>
	private static string ResourcesDir([CallerFilePath] string sourceFile = "")
	{
		return Path.Combine(Path.GetDirectoryName(sourceFile), "..", "002_Prirobex", "Resources");
	}

	/// <summary>Starts the engine on the save folder, loads the title and clicks the shop button; returns once the Shop is built.</summary>
	private Shop EnterShop()
	{
		EngineHost.Start(ResourcesDir(), dataDir_);
		Application.logMessageReceived += (message, stackTrace, type) => log_.Add(message);
		SceneBuilders.RegisterAll();
		SceneManager.LoadScene("Title");
		EngineHost.RunSeconds(1f);
		Assert.True(UIHost.Click(GameObject.Find("ShopButton")));
		for (int frame = 0; frame < 120 && GameObject.Find("Shop") == null; frame++) {
			EngineHost.Step();
		}
		return GameObject.Find("Shop").GetComponent<Shop>();
	}

	private static void Click(string name)
	{
		Assert.True(UIHost.Click(GameObject.Find(name)), name);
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
		Click("BuyButton");
		Assert.Contains("Buy status:Failure", log_);
		Assert.True(shop.dialog.gameObject.activeSelf);
		Assert.Equal(MgrLocalization.Instance.Get("PurchaseResult"), shop.dialog.title.text);
		Assert.Equal(MgrLocalization.Instance.Get("PurchaseFailed"), shop.dialog.message.text);
		Assert.NotEqual(string.Empty, shop.dialog.message.text);
		Click("DialogCloseButton");
		Assert.False(shop.dialog.gameObject.activeSelf);

		BillingStandIn.SetBuyAnswer(ReaSku, "c2lnbmF0dXJl", "{\"orderId\":\"GPA.0000-0000\",\"productId\":\"" + ReaSku + "\"}");
		Click("BuyButton");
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
		Click("BackButton");
		EngineHost.RunSeconds(1f);
		Assert.Null(GameObject.Find("Shop"));
		Assert.NotNull(GameObject.Find("Title").GetComponent<Title>());
	}
}
