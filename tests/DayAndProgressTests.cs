using System;
using System.IO;
using CatHotel;
using GameStart;
using UnityEngine;
using Xunit;

/// <summary>
/// The hotel's day and the player's progress, played through the start's scenes and commands by
/// a player who has finished the tutorial: ending the day, a guest's check-out with its reward,
/// the level up and buying a hotel star.
/// </summary>
public class DayAndProgressTests : IDisposable
{
	private readonly StringWriter output = new StringWriter();
	private Game game;

	// The guest of the first new day: the night passes, the day's quest is shown, the guest is
	// accepted into box 1 and checked in.
	public static readonly string[] FirstGuest = {
		"click UI Root/GameView/endDayButton", "wait 7",
		"click UI Root/UIMentorMessageBox/root/closeButton", "wait 2",
		"click UI Root/UIGlobalQuestDialog/root/closeButton", "wait 2",
		"click UI Root/UIMissionStartDialog/root/acceptButton", "wait 3",
		"drag UI Root/MiniGameMedical/analyzeToolDragAndDrop World/Cat", "wait 3",
		"click UI Root/UICatFileDialog/root/closeButton", "wait 4" };

	/// <summary>
	/// A new game past its tutorial, showing the game view with an empty hotel.
	/// </summary>
	public static Game StartAfterTutorial(TextWriter output)
	{
		UnityEngine.Random.InitState(1);
		Scenes.Boot(Path.Combine(Path.GetTempPath(), "DayAndProgressTests-" + Guid.NewGuid().ToString("N")));
		PlayerPrefs.SetInt("Tutorial.Step", (int)TutorialStep.Finished);
		Game game = new Game(output);
		game.Run("wait 3");
		return game;
	}

	private void Play(params string[] commands)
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

	public void Dispose()
	{
		Engine.Quit();
	}

	[Fact]
	public void EndingTheDay_CountsItAndOffersTheFreeBoxAGuestInTheMorning()
	{
		game = StartAfterTutorial(output);
		int days = LocalPlayer.Instance.Record.DaysPlayed;

		Play("click UI Root/GameView/endDayButton", "wait 1");
		Assert.Contains("UI Root/UINightScreenDialog/root", Screen());

		Play("wait 6", "click UI Root/UIMentorMessageBox/root/closeButton", "wait 2",
			"click UI Root/UIGlobalQuestDialog/root/closeButton", "wait 2");
		Assert.Equal(days + 1, LocalPlayer.Instance.Record.DaysPlayed);
		Assert.Contains("UI Root/UIMissionStartDialog/root/acceptButton", Screen());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AGuestWhoseStayIsOver_IsPaidOnCheckOutAndLeaves_AndTheLevelUpIsShown()
	{
		game = StartAfterTutorial(output);
		Play(FirstGuest);
		CatBox box = CatBox.FindCatBoxWithId(1);
		Assert.NotNull(box.Cat);

		PlayerRecord record = LocalPlayer.Instance.Record;
		int credits = record.Credits;

		// The guest leaves at the end of her last day, not before.
		for (int day = 1; day < box.Cat.Record.MissionRecord.missionDays; day++)
		{
			Play("click UI Root/GameView/endDayButton", "wait 8");
			Assert.DoesNotContain("UIMissionResultDialog", Screen());
		}
		Play("click UI Root/GameView/endDayButton", "wait 2");
		string result = Screen();
		Play("click UI Root/UIMissionResultDialog/root/closeButton", "wait 3");
		Assert.True(record.Credits > credits);
		Assert.Contains("UI Root/UIMissionResultDialog/root/creditsLabel: \"" + (record.Credits - credits) + "\"", result);
		Assert.Empty(record.ActiveCats);
		Assert.Null(box.Cat);
		Assert.True(record.Level > 1);
		Assert.Contains("UI Root/UILevelUpDialog/root/levelLabel: \"" + record.Level + "\"", Screen());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ExperiencePastTheLevelsNeed_RaisesTheLevelShownInTheTopBar()
	{
		game = StartAfterTutorial(output);

		PlayerProgressResult progress = LocalPlayer.Instance.Record.AddExperience(150, true);
		Play("wait 3");

		Assert.Equal(PlayerProgressResult.LevelUp, progress & PlayerProgressResult.LevelUp);
		Assert.Contains("UI Root/GameView/levelLabel: \"2\"", Screen());
	}

	[Fact]
	public void BuyingAHotelStar_PaysItsPriceAndOpensTheSecondCatBox()
	{
		game = StartAfterTutorial(output);
		LocalPlayer.Instance.AddCredits(1500, false);
		Assert.False(SceneKit.Find("World/CatBox2").activeSelf);

		Play("click UI Root/GameView/hotelStarButton", "wait 2", "click UI Root/ShopHotelStars/cardContainer", "wait 2");

		Assert.Equal(HotelStars.OneStar, LocalPlayer.Instance.Record.HotelStars);
		Assert.Equal(500, LocalPlayer.Instance.Record.Credits);
		Assert.True(SceneKit.Find("World/CatBox2").activeSelf);
		Assert.Contains("UI Root/UINewStarDialog/root", Screen());
	}

	[Fact]
	public void AStarTooDearForTheCredits_IsNotSold()
	{
		game = StartAfterTutorial(output);
		LocalPlayer.Instance.AddCredits(900, false);

		Play("click UI Root/GameView/hotelStarButton", "wait 2", "click UI Root/ShopHotelStars/cardContainer", "wait 2");

		Assert.Equal(HotelStars.ZeroStars, LocalPlayer.Instance.Record.HotelStars);
		Assert.Equal(900, LocalPlayer.Instance.Record.Credits);
		Assert.Contains("UI Root/UINoMoneyDialog/root", Screen());
	}
}
