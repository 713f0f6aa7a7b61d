using System;
using System.IO;
using CatHotel;
using CatHotel.MiniGames;
using GameStart;
using UnityEngine;
using Xunit;

/// <summary>
/// Guests and their cats, played through the start's scenes and commands: a returning player
/// skips the tutorial at its prompt (its guest stays in box 1), buys a second star, and a new
/// day offers a guest for box 2.
/// </summary>
public class GuestAndCatTests : IDisposable
{
	private const string NewCat = "World/Cat#2";

	private readonly StringWriter output = new StringWriter();
	private readonly Game game;

	public GuestAndCatTests()
	{
		string path = Path.Combine(Path.GetTempPath(), "GuestAndCatTests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		File.WriteAllText(Path.Combine(path, "PlayerPrefs.json"), "{\"int\":{\"FirstAppStart\":0},\"float\":{},\"string\":{}}");
		// The same guests and walks each run.
		UnityEngine.Random.InitState(1);
		Scenes.Boot(path);
		game = new Game(output);
		Until(() => Shown("UI Root/UIMessageBoxYesNo/root/acceptButton"), 10f);
		Do("click UI Root/UIMessageBoxYesNo/root/acceptButton", "wait 2");
	}

	public void Dispose()
	{
		Engine.Quit();
	}

	private void Do(params string[] commands)
	{
		foreach (string command in commands)
		{
			game.Run(command);
		}
	}

	private string Screen()
	{
		output.GetStringBuilder().Clear();
		game.Run("screen");
		return output.ToString();
	}

	private static bool Shown(string path)
	{
		GameObject go = SceneKit.Find(path);
		return go && go.activeInHierarchy;
	}

	// On the screen, and the first thing a touch at its point meets in the world.
	private static bool InView(GameObject go)
	{
		Vector2 point;
		RaycastHit hit;
		return Finger.ScreenPoint(go, out point)
			&& Physics.Raycast(Camera.main.ScreenPointToRay(point), out hit, 1000f, ~(1 << SceneKit.UILayer))
			&& hit.collider.gameObject == go;
	}

	private void Until(Func<bool> done, float seconds)
	{
		for (float waited = 0f; waited < seconds && !done(); waited += 0.2f)
		{
			game.Run("wait 0.2");
		}
	}

	// The second star unlocks box 2; the new day starts the first hotel quest (its message and
	// dialog are closed) and then offers a guest for the free box.
	private void NewDayWithFreeBox()
	{
		LocalPlayer.Instance.Record.AddCredits(LocalPlayer.Instance.GetNextStarPrice());
		Assert.True(LocalPlayer.Instance.BuyHotelStar());
		MissionManager.Instance.OnDayStarted();
		Do("wait 3", "click UI Root/UIMentorMessageBox/root/closeButton", "wait 2",
			"click UI Root/UIGlobalQuestDialog/root/closeButton", "wait 2");
	}

	// The guest is accepted and examined: the analyze tool on the cat, then its file is closed.
	private CatAgent CheckedInGuest()
	{
		NewDayWithFreeBox();
		Do("click UI Root/UIMissionStartDialog/root/acceptButton", "wait 4",
			"drag UI Root/MiniGameMedical/analyzeToolDragAndDrop " + NewCat, "wait 3",
			"click UI Root/UICatFileDialog/root/closeButton", "wait 4");
		return CatBox.FindCatBoxWithId(2).Cat;
	}

	private static IMiniGame Current
	{
		get { return MiniGameManager.Instance.CurrentMiniGame; }
	}

	[Fact]
	public void NewDay_OffersAGuestForTheFreeBox_AcceptingBringsTheCatToTheCheckIn()
	{
		NewDayWithFreeBox();
		string offer = Screen();
		Assert.Contains("UI Root/UIMissionStartDialog/root/acceptButton", offer);

		Do("click UI Root/UIMissionStartDialog/root/acceptButton", "wait 4");

		CatAgent cat = CatBox.FindCatBoxWithId(2).Cat;
		Assert.NotNull(cat);
		Assert.Contains("catNameLabel: \"" + cat.Record.GetLocalizedName() + "\"", offer);
		Assert.Contains(cat.Record, LocalPlayer.Instance.Record.ActiveCats);
		Assert.True(MissionManager.Instance.CheckInPending);
		Assert.Contains("menu: MiniGameMedical", Screen());
		Assert.Empty(Engine.Exceptions);
	}

	// A refusal uses up the day's one offer for the one free box: it stays empty.
	[Fact]
	public void SkippingTheGuest_LeavesTheBoxEmptyAndCountsTheSkip()
	{
		NewDayWithFreeBox();
		Do("click UI Root/UIMissionStartDialog/root/skipButton", "wait 3");

		Assert.True(CatBox.FindCatBoxWithId(2).IsEmpty);
		Assert.Equal(1, LocalPlayer.Instance.Record.NumSkippedMissions);
		Assert.False(MissionManager.Instance.CheckInPending);
		Assert.Contains("menu: GameView", Screen());
	}

	[Fact]
	public void CheckIn_AnalyzeToolShowsTheCatFile_ClosingItCompletesTheCheckIn()
	{
		NewDayWithFreeBox();
		Do("click UI Root/UIMissionStartDialog/root/acceptButton", "wait 4",
			"drag UI Root/MiniGameMedical/analyzeToolDragAndDrop " + NewCat, "wait 3");
		CatAgent cat = CatBox.FindCatBoxWithId(2).Cat;
		Assert.Contains("UI Root/UICatFileDialog/root/nameLabel: \"" + cat.Record.GetLocalizedName() + "\"", Screen());
		Assert.False(cat.Record.CheckInComplete);

		Do("click UI Root/UICatFileDialog/root/closeButton", "wait 4");

		Assert.True(cat.Record.CheckInComplete);
		Assert.False(MissionManager.Instance.CheckInPending);
		Assert.Null(Current);
		Assert.Contains("menu: GameView", Screen());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TappingACatBox_OpensItsHub_SwipeGoesToTheNextBox_BackReturnsToTheGameView()
	{
		// With one box, a swipe selects the same box again: its cat walks out and back in, and
		// then drinks the water filled for her.
		CatAgent first = CatBox.FindCatBoxWithId(1).Cat;
		Do("tap World/CatBox1", "wait 3", "swipe left", "wait 3");
		Assert.Contains("UI Root/MiniGameCatBox/playButton: [button]", Screen());
		Do("drag UI Root/MiniGameCatBox/drinkDragAndDrop World/CatBox1/DrinkingBowl15201");
		Until(() => first.IsDrinking, 20f);
		Assert.True(first.IsDrinking);
		Do("click UI Root/MiniGameCatBox/backButton", "wait 3");

		CatAgent cat = CheckedInGuest();
		Do("tap World/CatBox2", "wait 3");

		Assert.IsType<MiniGameCatBox>(Current);
		Assert.Same(CatBox.FindCatBoxWithId(2), MiniGameManager.GetCurrentTarget<CatBox>());
		string hub = Screen();
		Assert.Contains("menu: MiniGameCatBox", hub);
		Assert.Contains("UI Root/MiniGameCatBox/catNameLabel: \"" + cat.Record.GetLocalizedName() + "\"", hub);
		Assert.Contains("UI Root/MiniGameCatBox/foodDragAndDrop: [drag]", hub);

		// A swipe moves to the neighbouring unlocked box.
		Do("swipe left", "wait 3");
		Assert.Same(CatBox.FindCatBoxWithId(1), MiniGameManager.GetCurrentTarget<CatBox>());

		Do("click UI Root/MiniGameCatBox/backButton", "wait 3");
		Assert.Null(Current);
		Assert.Contains("menu: GameView", Screen());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TappingAWanderingCat_OpensTheOutsideView_WhoseBoxButtonLeadsToItsHub()
	{
		CatAgent cat = CheckedInGuest();
		// Leaving the hub sends the cat out of its box; the player waits for it to come into view,
		// free, with nothing in front of it.
		Do("tap World/CatBox2", "wait 3", "click UI Root/MiniGameCatBox/backButton", "wait 3");
		Until(() => cat.CurrentCatState == CatState.Wander && !cat.IsEating && !cat.IsDrinking && InView(cat.gameObject), 60f);

		Do("tap " + NewCat, "wait 3");

		Assert.IsType<MiniGameOutside>(Current);
		Assert.Same(cat, MiniGameManager.GetCurrentTarget<CatAgent>());
		Assert.Contains("UI Root/MiniGameOutside/careButton: [button]", Screen());

		// The box button takes the cat home to its hub.
		Do("click UI Root/MiniGameOutside/catBoxButton", "wait 4");
		Assert.IsType<MiniGameCatBox>(Current);
		Assert.Same(cat.CatBox, MiniGameManager.GetCurrentTarget<CatBox>());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void StrokingTheCatInItsHub_PetsItThreeTimes_ThenTheHubReturns()
	{
		CheckedInGuest();
		Do("tap World/CatBox2", "wait 3", "stroke " + NewCat + " 2");
		Assert.IsType<MiniGamePet>(Current);

		// The pet camera settles, then each of the three poses wants a second of stroking.
		Do("wait 3");
		for (int i = 0; i < 6 && Current is MiniGamePet; i++)
		{
			Do("stroke " + NewCat + " 4");
		}

		Assert.IsType<MiniGameCatBox>(Current);
		Assert.True(LocalPlayer.Instance.Record.TimePettingTotal.TotalSeconds > 2.5f);
		Assert.Contains("menu: MiniGameCatBox", Screen());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BackInThePauseAfterTheLastPettingPose_ReturnsToTheHub()
	{
		CheckedInGuest();
		Do("tap World/CatBox2", "wait 3", "stroke " + NewCat + " 2", "wait 5");
		for (int pose = 1; pose < 3; pose++)
		{
			Do("stroke " + NewCat + " 2", "wait 5");
		}
		Do("stroke " + NewCat + " 2", "back", "wait 3");

		Assert.IsType<MiniGameCatBox>(Current);
		Assert.Empty(Engine.Exceptions);
	}

	// The player owns the default care set (bought, as after the skipped tutorial's care shop).
	[Fact]
	public void Grooming_BrushPowderCombAndGoodie_RaiseHygieneAndTakeEnergy()
	{
		CatAgent cat = CheckedInGuest();
		Assert.Equal(PurchaseResult.OK, LocalPlayer.Instance.PurchaseItem(MiniGameItemManager.Instance.CareItems[0]));
		Do("tap World/CatBox2", "wait 3", "click UI Root/MiniGameCatBox/careButton", "wait 3",
			"click UI Root/ToolSelection/grid/toolSelectionCard", "wait 3");
		Assert.IsType<MiniGameCare>(Current);
		int hygiene = cat.Record.Hygiene;
		int energy = cat.Record.Energy;

		Do("groom UI Root/MiniGameCare/firstBrushDragAndDrop " + NewCat + " 7", "wait 2");
		Assert.Equal(MiniGameCareState.Powder, MiniGameManager.GetMiniGame<MiniGameCare>().CurrentCareState);
		Do("groom UI Root/MiniGameCare/powderDragAndDrop " + NewCat + " 7", "wait 2",
			"groom UI Root/MiniGameCare/combDragAndDrop " + NewCat + " 7", "wait 2",
			"drag UI Root/MiniGameCare/goodieDragAndDrop " + NewCat, "wait 6");

		Assert.IsType<MiniGameCatBox>(Current);
		Assert.Equal(Mathf.Min(hygiene + 30, GameConfiguration.MaxCatPropertyValue), cat.Record.Hygiene);
		Assert.Equal(energy - 15, cat.Record.Energy);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CatFilesSubMenu_ListsTheGuests_AndOpensTheFileOfTheOneTapped()
	{
		CatAgent cat = CheckedInGuest();
		Do("click UI Root/GameView/catFilesButton", "wait 1");

		string list = Screen();
		Assert.Contains("UI Root/GameView/catFilesSubMenu/catNameLabels0: \"" + CatBox.FindCatBoxWithId(1).Cat.Record.GetLocalizedName() + "\"", list);
		Assert.Contains("UI Root/GameView/catFilesSubMenu/catNameLabels1: \"" + cat.Record.GetLocalizedName() + "\"", list);
		Assert.DoesNotContain("catNameLabels2", list);
		Assert.True(UIWorldInputHelper.Current.IsPaused);

		Do("click UI Root/GameView/catFilesSubMenu/catNameLabels1", "wait 2");
		Assert.Contains("UI Root/UICatFileDialog/root/nameLabel: \"" + cat.Record.GetLocalizedName() + "\"", Screen());

		Do("click UI Root/UICatFileDialog/root/closeButton", "wait 2", "click UI Root/GameView/catFilesSubMenu/blocker", "wait 2");
		Assert.False(Shown("UI Root/GameView/catFilesSubMenu"));
		Assert.False(UIWorldInputHelper.Current.IsPaused);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void PlayerInfoSubMenu_ShowsTheRecordsCounts()
	{
		NewDayWithFreeBox();
		Do("click UI Root/UIMissionStartDialog/root/skipButton", "wait 3", "click UI Root/GameView/playerStatsButton", "wait 1");

		Assert.Contains("UI Root/GameView/playerInfoSubMenu/skippedMissionsLabel: \"1\"", Screen());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void DecorationSubMenu_RoomButtonStartsDecoratingThatRoom()
	{
		Do("click UI Root/GameView/decorationButton", "wait 1", "click UI Root/GameView/decorationSubMenu/catRoomButton", "wait 3");

		Assert.False(Shown("UI Root/GameView/decorationSubMenu"));
		Assert.Contains("menu: CustomizationMenu", Screen());

		Do("click UI Root/CustomizationMenu/backButton", "wait 3");
		Assert.Contains("menu: GameView", Screen());
		Assert.False(UIWorldInputHelper.Current.IsPaused);
		Assert.Empty(Engine.Exceptions);
	}
}
