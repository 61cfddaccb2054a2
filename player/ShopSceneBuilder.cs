using UnityEngine;
using UnityEngine.UI;
using static SceneBuilders;

/// <summary>
/// The Shop scene as the engine's scene file would hold it: only the objects, components, field
/// references and event wiring that Shop and its Dialog use. Each button plays the click sound.
/// </summary>
public static class ShopSceneBuilder
{
	/// <summary>Builds the Shop scene: the buy button (price and text labels), the restore and back buttons, and the result dialog (closed).</summary>
	public static void Build()
	{
		GameObject root = new GameObject("Shop");
		Shop shop = root.AddComponent<Shop>();

		Shop.PurchaseButton buy = new Shop.PurchaseButton();
		buy.button = CreateButton("BuyButton", root, shop);
		buy.button.onClick.AddListener(shop.Buy);
		buy.priceString = CreateText("Price", buy.button.gameObject);
		buy.textString = CreateText("Text", buy.button.gameObject);
		shop.bottons = new Shop.PurchaseButton[] { buy };

		Button restore = CreateButton("RestoreButton", root, shop);
		restore.onClick.AddListener(shop.Restore);
		shop.restoreButton = restore.gameObject;

		CreateButton("BackButton", root, shop).onClick.AddListener(shop.BackTitle);

		GameObject dialogObject = CreateObject("Dialog", root);
		Dialog dialog = dialogObject.AddComponent<Dialog>();
		dialog.title = CreateText("DialogTitle", dialogObject);
		dialog.message = CreateText("DialogMessage", dialogObject);
		CreateButton("DialogCloseButton", dialogObject, shop).onClick.AddListener(() => dialog.Show(false));
		shop.dialog = dialog;
		dialogObject.SetActive(false);
	}

	//====================================================
	// Parts
	//====================================================

	/// <summary>A button that plays the shop's click sound.</summary>
	static Button CreateButton(string name, GameObject parent, Shop shop)
	{
		Button button = CreateObject(name, parent).AddComponent<Button>();
		button.onClick.AddListener(shop.ButtonSE);
		return button;
	}
}
