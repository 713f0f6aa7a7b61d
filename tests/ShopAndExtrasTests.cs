using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CatHotel;
using CatHotel.UI;
using elbeRo.Localization;
using GameStart;
using UnityEngine;
using Xunit;

public class ShopAndExtrasTests : IDisposable
{
	private readonly StringWriter output = new StringWriter();
	private Game game;

	public void Dispose()
	{
		Engine.Quit();
	}

	// The game started through the start's scenes, by a player who has finished the tutorial;
	// more saved prefs (ints and strings) may be given.
	private void Boot(Dictionary<string, object> prefs = null)
	{
		string path = Path.Combine(Path.GetTempPath(), "ShopAndExtrasTests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		StringBuilder ints = new StringBuilder("\"Tutorial.Step\":" + (int)TutorialStep.Finished + ",\"FirstAppStart\":0");
		StringBuilder strings = new StringBuilder();
		if (prefs != null)
		{
			foreach (KeyValuePair<string, object> p in prefs)
			{
				if (p.Value is int)
				{
					ints.Append(",\"" + p.Key + "\":" + p.Value);
				}
				else
				{
					strings.Append((strings.Length > 0 ? "," : "") + "\"" + p.Key + "\":\"" + p.Value + "\"");
				}
			}
		}
		File.WriteAllText(Path.Combine(path, "PlayerPrefs.json"), "{\"int\":{" + ints + "},\"float\":{},\"string\":{" + strings + "}}");
		UnityEngine.Random.InitState(1);
		Scenes.Boot(path);
		game = new Game(output);
		Run("wait 3");
	}

	private void Run(params string[] commands)
	{
		foreach (string command in commands)
		{
			game.Run(command);
		}
	}

	// The path of the shop card of an item.
	private static string Card(int itemId)
	{
		foreach (UIShopCard card in SceneKit.Find("UI Root/ShopRoomMenu/shopGrid").GetComponentsInChildren<UIShopCard>())
		{
			if (card.GetItemID() == itemId)
			{
				return SceneKit.PathOf(card.transform);
			}
		}
		return null;
	}

	// The texts of the labels that an item's card shows.
	private static string[] Labels(int itemId)
	{
		return Array.ConvertAll(SceneKit.Find(Card(itemId)).GetComponentsInChildren<UILabel>(), l => l.text);
	}

	private static PlayerRecord SavedRecord()
	{
		return PlayerRecord.FromByteArray(Convert.FromBase64String(PlayerPrefs.GetString(LocalPlayer.RecordKey)));
	}

	[Fact]
	public void ShopCardBuysACarpetWithCredits()
	{
		Boot();
		LocalPlayer.Instance.AddCredits(400, false);
		SerializableItem carpet = ItemSystem.Instance.GetItem(21302);

		Run("click UI Root/GameView/shopButton", "wait 2");
		// A tile's banner text goes with its banner: none on the coin shop's tile, with no new coin pack.
		Assert.False(SceneKit.Find("UI Root/ShopOverview/IAPButton/banner/bannerLabel").activeInHierarchy);
		Assert.True(SceneKit.Find("UI Root/ShopOverview/catRoomButton/banner/bannerLabel").activeInHierarchy);
		Run("click UI Root/ShopOverview/catRoomButton", "wait 2", "click UI Root/ShopRoomMenu/secondCategoryButton", "wait 2");
		// Each card shows only the labels its state sets: its price before the buy, the sold-out banner after it.
		Assert.Single(Labels(21302), t => t.EndsWith("{COIN}"));
		// A tap on the card's buy button buys as a tap on the card does.
		Run("click " + Card(21302) + "/frontContainer/buyButton", "wait 1");

		Assert.DoesNotContain(Labels(21302), t => t.EndsWith("{COIN}"));
		Assert.Contains("SOLD OUT!", Labels(21302));
		Assert.Equal(250, LocalPlayer.Instance.Record.Credits);
		Assert.True(LocalPlayer.Instance.OwnsItem(carpet));
		Assert.Equal(1, SavedRecord().DecorationInventory.Count(carpet));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void DecoratingTheCatRoomPutsTheOwnedCarpetInAndSavesIt()
	{
		Boot();
		LocalPlayer.Instance.Record.AddItems(ItemSystem.Instance.GetItem(21302), 1);
		// No carpet stands before one is placed.
		Assert.False(SceneKit.Find("World/CatRoom/Carpet21301").activeSelf);

		Run("click UI Root/GameView/shopButton", "wait 2", "click UI Root/ShopOverview/catRoomButton", "wait 2",
			"click UI Root/ShopRoomMenu/decorateButton", "wait 3", "click UI Root/CustomizationMenu/nextItemCategoryButton", "wait 2");
		Run("click UI Root/CustomizationMenu/itemGrid/21302", "wait 1");
		output.GetStringBuilder().Clear();
		Run("screen");

		// An item that is not newly unlocked shows no "NEW!" banner.
		Assert.DoesNotContain("NEW!", output.ToString());
		Assert.True(SceneKit.Find("World/CatRoom/Carpet21302").activeSelf);
		Assert.False(SceneKit.Find("World/CatRoom/Carpet21301").activeSelf);
		int catRoomId = SceneKit.Find("World/CatRoom").GetComponent<CatRoom>().StaticID;
		WorldObjectData saved = Array.Find(SavedRecord().WorldData.staticWorldObjects, o => o.instanceId == catRoomId);
		Assert.Equal(21302, saved.userData.GetData<int>("carpetDecoration", 0));
		Assert.Empty(Engine.Exceptions);
	}

	// A one-star player back a day after the last login, on the third day in a row: the bonus
	// dialog comes up at the start, and closing it pays that day's bonus.
	[Fact]
	public void LoginADayLaterPaysTheStreakBonusWhenTheDialogCloses()
	{
		PlayerRecord record = new PlayerRecord();
		record.HotelStars = HotelStars.OneStar;
		Boot(new Dictionary<string, object> {
			{ LocalPlayer.RecordKey, Convert.ToBase64String(record.ToByteArray()) },
			{ "DialyLoginBonus.LastLogin", DateTime.Now.AddHours(-30).ToString() },
			{ "DialyLoginBonus.NumberOfLoginsInRow", 2 } });

		Assert.True(SceneKit.Find("UI Root/UIDailyLoginBonusDialog/root").activeInHierarchy);
		Assert.Equal(0, LocalPlayer.Instance.Record.Credits);
		Run("click UI Root/UIDailyLoginBonusDialog/root/closeButton", "wait 2");

		Assert.Equal(75, LocalPlayer.Instance.Record.Credits);
		Assert.Equal(3, PlayerPrefsManager.GetInt("DialyLoginBonus.NumberOfLoginsInRow"));
		Assert.Empty(Engine.Exceptions);
	}

	// A one-star player is asked for a review; yes opens the store page and the question is not
	// asked again.
	[Fact]
	public void ReviewRequestIsAskedUntilAnswered()
	{
		Boot();
		LocalPlayer.Instance.Record.HotelStars = HotelStars.OneStar;
		int completed = 0;
		PushNotificationManager.CheckForReviewRequest(() => completed++);
		Run("wait 2");
		GameObject yes = null;
		foreach (UILabel label in SceneKit.Find("UI Root/UIMessageBox/root/buttonGrid").GetComponentsInChildren<UILabel>())
		{
			if (label.text == Localizer.Get("ReviewWindow.Yes"))
			{
				yes = label.transform.parent.gameObject;
			}
		}
		Run("click " + SceneKit.PathOf(yes.transform), "wait 2");

		Assert.Equal(1, completed);
		Assert.True(PlayerPrefsManager.GetBool("Review.Done"));
		Assert.False(SceneKit.Find("UI Root/UIMessageBox/root").activeInHierarchy);
		PushNotificationManager.CheckForReviewRequest(() => completed++);
		Run("wait 2");
		Assert.Equal(2, completed);
		Assert.False(SceneKit.Find("UI Root/UIMessageBox/root").activeInHierarchy);
		Assert.Empty(Engine.Exceptions);
	}

	// The music button mutes the music (kept in the prefs) and shows it off; a second tap turns
	// it back on.
	[Fact]
	public void MusicButtonTogglesTheMusic()
	{
		Boot();

		Run("click UI Root/GameView/musicButton", "wait 1");
		Assert.True(AudioManager.GetIsMuted(AudioManager.musicCategoryId));
		Assert.False(AudioManager.GetIsMuted(AudioManager.sfxCategoryId));
		Assert.True(SceneKit.Find("UI Root/GameView/musicOff").activeSelf);
		Assert.False(SceneKit.Find("UI Root/GameView/musicOn").activeSelf);

		Run("click UI Root/GameView/musicButton", "wait 1");
		Assert.False(AudioManager.GetIsMuted(AudioManager.musicCategoryId));
		Assert.True(SceneKit.Find("UI Root/GameView/musicOn").activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	// Back leads from a shop back to the overview, and from the game view out of the game.
	[Fact]
	public void BackLeavesTheShopThenTheGame()
	{
		Boot();
		Run("click UI Root/GameView/shopButton", "wait 2", "click UI Root/ShopOverview/catRoomButton", "wait 2");

		Run("back", "wait 2");
		Assert.Same(UIShopOverview.Instance, MenuManager.Instance.currentMenu);
		Assert.False(Engine.HasQuit);
		Run("back", "wait 2");
		Assert.Same(UIGameView.Instance, MenuManager.Instance.currentMenu);
		Assert.False(Engine.HasQuit);
		Run("back");
		Assert.True(Engine.HasQuit);
	}

	// With a star the night waits for an interstitial; no ad comes, and the next day starts.
	[Fact]
	public void NightGoesOnToTheNextDayWithoutAnAd()
	{
		Boot();
		LocalPlayer.Instance.Record.HotelStars = HotelStars.OneStar;
		int day = LocalPlayer.Instance.Record.DaysPlayed;

		Run("click UI Root/GameView/endDayButton", "wait 10");

		Assert.Equal(day + 1, LocalPlayer.Instance.Record.DaysPlayed);
		Assert.False(SceneKit.Find("UI Root/UINightScreenDialog/root").activeInHierarchy);
		Assert.Empty(Engine.Exceptions);
	}

	// The free-coins item opens the offerwall; none is shown here, and the coin shop stays as it
	// was, with nothing credited.
	[Fact]
	public void FreeCoinsWithoutAnOfferwallLeaveTheCoinShopAsItWas()
	{
		Boot();
		Run("click UI Root/GameView/creditsButton", "wait 2");
		Assert.Same(UIIAPShopMenu.Instance, MenuManager.Instance.currentMenu);
		// Only the packs whose data set a banner (the most popular, the best value) show its label.
		Assert.Equal(2, Array.FindAll(UIIAPShopMenu.Instance.GetComponentsInChildren<UILabel>(), l => l.name == "bannerLabel").Length);

		Run("click UI Root/ShopIAP/freeCoinsItem", "wait 2");

		Assert.Same(UIIAPShopMenu.Instance, MenuManager.Instance.currentMenu);
		Assert.Equal(0, LocalPlayer.Instance.Record.Credits);
		Assert.Empty(Engine.Exceptions);
	}

	// Too few credits for a card: the no-money dialog offers the coin shop, and the coin shop's
	// back button returns to the same room shop.
	[Fact]
	public void NoMoneyForACardLeadsToTheCoinShopAndBack()
	{
		Boot();
		Run("click UI Root/GameView/shopButton", "wait 2", "click UI Root/ShopOverview/catRoomButton", "wait 2",
			"click UI Root/ShopRoomMenu/secondCategoryButton", "wait 2");
		Run("click " + Card(21302) + "/frontContainer/buyButton", "wait 2", "click UI Root/UINoMoneyDialog/root/acceptButton", "wait 3");

		Assert.Same(UIIAPShopMenu.Instance, MenuManager.Instance.currentMenu);
		Run("click UI Root/ShopIAP/backButton", "wait 3");
		Assert.Same(UIShopRoomMenu.Instance, MenuManager.Instance.currentMenu);
		Assert.Equal(ShopCategory.CatRoomShop, UIShopRoomMenu.Instance.Category);
		Assert.Equal(0, LocalPlayer.Instance.Record.Credits);
		Assert.Empty(Engine.Exceptions);
	}

	// Each app start re-arms the daily reminder: the platform's id for it is kept under its
	// title, and the next start replaces it with a new one.
	[Fact]
	public void EveryStartSchedulesTheReminderAgain()
	{
		Engine.Reset(Path.Combine(Path.GetTempPath(), "ShopAndExtrasTests-" + Guid.NewGuid().ToString("N")));
		PushNotification reminder = ScriptableObject.CreateInstance<PushNotification>();
		JsonUtility.FromJsonOverwrite("{\"day\":1,\"titleLoca\":{\"locaID\":\"PushNotification.Title.1Day\"},\"messageLoca\":{\"locaID\":\"PushNotification.Content.1Day\"}}", reminder);

		int first = StartPushNotifications(reminder);
		int second = StartPushNotifications(reminder);

		Assert.True(first > 0);
		Assert.True(second > first);
		Assert.Empty(Engine.Exceptions);
	}

	// A fresh app start's notification manager (its singleton forgotten); the stored id after it.
	private static int StartPushNotifications(PushNotification notification)
	{
		Type singleton = typeof(MonoBehaviourSingleton<PushNotificationManager>);
		singleton.GetField("instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
		singleton.GetProperty("IsInitialized").SetValue(null, false);
		GameObject go = new GameObject("PushNotificationManager");
		go.SetActive(false);
		PushNotificationManager manager = go.AddComponent<PushNotificationManager>();
		typeof(PushNotificationManager).GetField("pushNotifications", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(manager, new[] { notification });
		go.SetActive(true);
		UnityEngine.Object.DestroyImmediate(go);
		return PlayerPrefsManager.GetInt(notification.Title, -1);
	}
}
