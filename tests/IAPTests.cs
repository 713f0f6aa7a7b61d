/*
 * Runs the in-app purchase shop end to end. It builds the shop menu and its managers by hand,
 * loads the item manager's data from a resource, and presses an item's buy button through its
 * click listener. The constructor wipes the data folder and clears the singleton statics, so each
 * test gets fresh managers and a fresh player record. Dispose sets the purchase answer back to
 * false, so a later test does not start with an approved purchase.
 */
using System;
using System.IO;
using System.Reflection;
using CatHotel;
using CatHotel.UI;
using UnityEngine;
using Xunit;

public class IAPTests : IDisposable
{
	public IAPTests()
	{
		string path = Path.Combine(Path.GetTempPath(), "IAPTests");
		if (Directory.Exists(path))
		{
			Directory.Delete(path, true);
		}
		Engine.Reset(path);
		// Singletons keep their first instance in statics; each test starts without one.
		ResetSingleton<IAPItemManager>();
		ResetSingleton<GlobalQuestManager>();
		ResetSingleton<AchievementsManager>();
		// IAPManager's singleton base keeps its own static instance field, cleared the same way
		// but with no IsInitialized flag to reset.
		typeof(Singleton<IAPManager>).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
	}

	public void Dispose()
	{
		IAPManager.SetPurchaseAnswer(false);
	}

	/// <summary>
	/// Clears both statics that MonoBehaviourSingleton keeps for T: the cached instance and the
	/// IsInitialized flag.
	/// </summary>
	private static void ResetSingleton<T>() where T : MonoBehaviour, ISingleton
	{
		Type type = typeof(MonoBehaviourSingleton<T>);
		type.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		type.GetProperty("IsInitialized", BindingFlags.Static | BindingFlags.Public).SetValue(null, false);
	}

	/// <summary>
	/// Walks up the base types because GetField on a derived type does not return private fields
	/// declared on a base class; if no type in the chain has the name, field stays null and
	/// SetValue throws.
	/// </summary>
	private static void SetField(object target, string name, object value)
	{
		Type type = target.GetType();
		FieldInfo field = null;
		while (field == null && type != null)
		{
			field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			type = type.BaseType;
		}
		field.SetValue(target, value);
	}

	private static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	private static UIIAPShopMenu BuildShop()
	{
		var managers = new GameObject("Managers");
		managers.AddComponent<LocalPlayer>();
		managers.AddComponent<GlobalQuestManager>();
		managers.AddComponent<CatHotelAchievementsManager>();
		IAPItemManager itemManager = managers.AddComponent<IAPItemManager>();
		// Overwrites the manager's serialized fields with the saved JSON, giving it the same item
		// list as in the game.
		JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("Scene/IAPItemManager").text, itemManager);

		var menuObject = new GameObject("ShopIAP");
		// The menu object stays inactive while its fields are wired, so the menu's Awake and
		// OnEnable run only after SetActive(true) below, when every field is set.
		menuObject.SetActive(false);
		UIIAPShopMenu menu = menuObject.AddComponent<UIIAPShopMenu>();
		// The items container has been awake since the scene loaded, as the shop's other parts.
		var container = new GameObject("Items");
		container.AddComponent<UIMenuTweenTransitionMoveIn>();
		container.transform.parent = menuObject.transform;
		UIGrid grid = Child(container, "Grid").AddComponent<UIGrid>();
		GameObject template = Child(menuObject, "Item");
		UIIAPShopItem item = template.AddComponent<UIIAPShopItem>();
		SetField(item, "image", Child(template, "Image").AddComponent<UISprite>());
		SetField(item, "priceLabel", Child(template, "Price").AddComponent<UILabel>());
		SetField(item, "descriptionLabel", Child(template, "Description").AddComponent<UILabel>());
		SetField(item, "buyButton", Child(template, "Buy"));
		GameObject oldPrice = Child(template, "OldPrice");
		SetField(item, "oldPrice", oldPrice);
		SetField(item, "oldPriceLabel", Child(oldPrice, "Label").AddComponent<UILabel>());
		SetField(item, "banner", Child(template, "Banner"));
		SetField(menu, "itemsContainer", container);
		SetField(menu, "grid", grid);
		SetField(menu, "iapItem", template);
		menuObject.SetActive(true);
		return menu;
	}

	/// <summary>
	/// Finds the shop entry showing the SKU and invokes its buy button's onClick delegate directly,
	/// as a tap would; throws if no entry shows that SKU.
	/// </summary>
	private static void ClickBuy(UIIAPShopMenu menu, string sku)
	{
		foreach (UIIAPShopItem item in menu.GetComponentsInChildren<UIIAPShopItem>())
		{
			if (item.CurrentItem.SKU == sku)
			{
				GameObject buy = (GameObject)typeof(UIIAPShopItem).GetField("buyButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(item);
				UIEventListener.Get(buy).onClick(buy);
				return;
			}
		}
		throw new InvalidOperationException("no shop item for " + sku);
	}

	[Fact]
	public void CoinPackPurchaseCreditsCoinsOnlyWhenPaid()
	{
		UIIAPShopMenu menu = BuildShop();
		// A second of frames runs before the entries are searched, so the opened menu has filled
		// its grid.
		Engine.Run(1f);
		PlayerRecord record = LocalPlayer.Instance.Record;
		int credits = record.Credits;
		var pack = Resources.Load<IAPItemCoinpack>("IAPItems/coinpack2");

		// With no paid answer set, this purchase must leave the credits as they were.
		ClickBuy(menu, pack.SKU);
		Assert.Equal(credits, record.Credits);

		IAPManager.SetPurchaseAnswer(true);
		ClickBuy(menu, pack.SKU);
		// The paid purchase adds exactly coinpack2's CoinAmount to the credits read before the
		// first click.
		Assert.Equal(credits + pack.CoinAmount, record.Credits);
		Assert.Empty(Engine.Exceptions);
	}
}
