using System;
using System.IO;
using System.Reflection;
using CatHotel;
using CatHotel.MiniGames;
using CatHotel.UI;
using GameStart;
using UnityEngine;
using Xunit;

public class ScreenTests : IDisposable
{
	private Game game;

	public void Dispose()
	{
		Engine.Quit();
	}

	// The game started through the start's scenes, at the given tutorial step (a new player
	// without one).
	private void Boot(TutorialStep? step = null)
	{
		string path = Path.Combine(Path.GetTempPath(), "ScreenTests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		if (step.HasValue)
		{
			File.WriteAllText(Path.Combine(path, "PlayerPrefs.json"),
				"{\"int\":{\"Tutorial.Step\":" + (int)step.Value + ",\"FirstAppStart\":0},\"float\":{},\"string\":{}}");
		}
		// The plain singletons keep the listeners of earlier tests' scenes in statics; each test
		// starts without them.
		typeof(Singleton<IAPManager>).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		typeof(Singleton<EventSystem>).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		UnityEngine.Random.InitState(1);
		Scenes.Boot(path);
		game = new Game(new StringWriter());
		Run("wait 3");
	}

	private void Run(params string[] commands)
	{
		foreach (string command in commands)
		{
			game.Run(command);
		}
	}

	// How many handlers of the event on source belong to objects of type T.
	private static int Handlers<T>(object source, string eventName)
	{
		Delegate handlers = (Delegate)source.GetType().GetField(eventName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(source);
		return handlers == null ? 0 : Array.FindAll(handlers.GetInvocationList(), d => d.Target is T).Length;
	}

	// A bubble whose visible part is a child of its own: dropped out and in again, it shows at
	// its size again.
	[Fact]
	public void SpeechBubbleWithItsOwnRootComesBackAfterDroppingOut()
	{
		Engine.Reset(Path.Combine(Path.GetTempPath(), "ScreenTests-" + Guid.NewGuid().ToString("N")));
		GameObject go = new GameObject("bubble");
		go.SetActive(false);
		GameObject root = new GameObject("root");
		root.transform.parent = go.transform;
		UICatSpeechBubble bubble = go.AddComponent<UICatSpeechBubble>();
		MenuTests.SetField(bubble, "root", root.transform);
		go.SetActive(true);

		bubble.DropIn(null);
		Engine.Run(1f);
		bubble.DropOut(null);
		Engine.Run(1f);
		bubble.DropIn(null);
		Engine.Run(1f);

		Assert.Equal(1f, root.transform.lossyScale.x, 3);
		Assert.Empty(Engine.Exceptions);
	}

	// A new message on the open mentor box calls its completion once its text has come in.
	[Fact]
	public void MentorsNewMessageCallsItsCompletion()
	{
		Boot(TutorialStep.Finished);
		bool completed = false;
		UIMentorMessageBox.Instance.Show("First");
		Run("wait 1");
		UIMentorMessageBox.Instance.ShowNewMessage("Second", 1, false, null, () => completed = true);
		Run("wait 2");

		Assert.True(completed);
		Assert.Equal("Second", SceneKit.Find("UI Root/UIMentorMessageBox/root/textLabel").GetComponent<UILabel>().text);
		Assert.Empty(Engine.Exceptions);
	}

	// At the teaser shop step, the cat box screen leaves only its play button on when its data is
	// filled again.
	[Fact]
	public void CatBoxKeepsTheTeaserShopStepsPlayOnlyButtons()
	{
		Boot();
		Run("tap World/Cat", "wait 2", "stroke World/Cat 8", "wait 3", "stroke World/Cat 8", "wait 2");
		TutorialTests.Messages(game);
		Run("drag UI Root/MiniGameMedical/analyzeToolDragAndDrop World/Cat", "wait 3");
		TutorialTests.Messages(game);
		Run("click UI Root/UICatFileDialog/root/closeButton", "wait 2");
		TutorialTests.Messages(game);
		Assert.Same(UIMiniGameCatBox.Instance, MenuManager.Instance.currentMenu);

		TutorialManager.Instance.CurrentTutorialStep = TutorialStep.TeaserShop;
		Run("wait 2");
		TutorialTests.Messages(game);
		UIMiniGameCatBox.Instance.UpdateData();

		Assert.True(SceneKit.Find("UI Root/MiniGameCatBox/playButton").GetComponent<Collider>().enabled);
		Assert.False(SceneKit.Find("UI Root/MiniGameCatBox/careButton").GetComponent<Collider>().enabled);
		Assert.False(SceneKit.Find("UI Root/MiniGameCatBox/medicalButton").GetComponent<Collider>().enabled);
		Assert.Empty(Engine.Exceptions);
	}
	// A shop card that is given an item while it is put away shows that item's state when it is
	// shown again: an owned carpet without its buy button.
	[Fact]
	public void ShopCardGivenAnItemWhileHiddenShowsItsStateWhenShown()
	{
		Boot(TutorialStep.Finished);
		SerializableItem carpet = ItemSystem.Instance.GetItem(21302);
		Run("click UI Root/GameView/shopButton", "wait 2", "click UI Root/ShopOverview/catRoomButton", "wait 2",
			"click UI Root/ShopRoomMenu/secondCategoryButton", "wait 2");
		UIShopCard card = Array.Find(SceneKit.Find("UI Root/ShopRoomMenu/shopGrid").GetComponentsInChildren<UIShopCard>(), c => c.GetItemID() == carpet.Id);
		GameObject buyButton = card.GetBuyButton();
		Assert.True(buyButton.activeSelf);

		card.gameObject.SetActive(false);
		LocalPlayer.Instance.Record.AddItems(carpet, 1);
		card.SetItemType(carpet);
		card.gameObject.SetActive(true);

		Assert.False(buyButton.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	// The game view, shown again after the shop, follows the quest's targets once; a tap on the
	// page button after an earlier trip out of the app still opens the page in the browser when
	// the app link does not leave the game.
	[Fact]
	public void GameViewListensOnceAndOpensThePageAfterAnEarlierPause()
	{
		Boot(TutorialStep.Finished);
		for (int i = 0; i < 2; i++)
		{
			Run("click UI Root/GameView/shopButton", "wait 2", "click UI Root/ShopOverview/backButton", "wait 2");
		}
		Assert.Same(UIGameView.Instance, MenuManager.Instance.currentMenu);
		Assert.Equal(1, Handlers<UIGameView>(GlobalQuestManager.Instance, "OnQuestTargetFinished"));

		Engine.Pause(true);
		Engine.Pause(false);
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			Run("click UI Root/GameView/facebookButton", "wait 2");
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("OpenURL: https://www.facebook.com/", log.ToString());
		Assert.Empty(Engine.Exceptions);
	}

	// Once the game view and the coin shop are gone, the store's and the network's events no
	// longer reach them.
	[Fact]
	public void DestroyedGameViewAndCoinShopHearNoMoreEvents()
	{
		Boot(TutorialStep.Finished);
		Run("click UI Root/GameView/shopButton", "wait 2", "click UI Root/ShopOverview/IAPButton", "wait 3",
			"click UI Root/ShopIAP/backButton", "wait 2", "click UI Root/ShopOverview/backButton", "wait 2");
		Assert.Equal(1, Handlers<UIIAPShopMenu>(IAPManager.Instance, "OnPurchaseFinished"));

		UnityEngine.Object.Destroy(SceneKit.Find("UI Root/ShopIAP"));
		UnityEngine.Object.Destroy(SceneKit.Find("UI Root/GameView"));
		Engine.Step();
		Assert.Equal(0, Handlers<UIIAPShopMenu>(IAPManager.Instance, "OnPurchaseFinished"));
		Assert.Equal(0, Handlers<UIIAPShopMenu>(IAPManager.Instance, "OnShowProgress"));

		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			EventSystem.Instance.SendEvent(new NetworkReachabilityEvent { Reachability = NetworkReachability.NotReachable });
			Engine.Run(1f);
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.DoesNotContain("MainMenu.", log.ToString());
		Assert.False(SceneKit.Find("UI Root/UIMessageBox/root").activeSelf);
		Assert.Empty(Engine.Exceptions);
	}
}
