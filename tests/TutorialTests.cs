using System;
using System.Collections.Generic;
using System.IO;
using CatHotel;
using CatHotel.MiniGames;
using GameStart;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	private Game game;

	// A new player, through the start's commands, goes on from the check-in: the cat file, the
	// bowls, the laser pointer in the play room, the cat file again, the care shop and the
	// grooming; the end of the first day brings the next morning's chores, the teaser bought in
	// the play room's shop and its tricks, and the smasher game; the check-out at the day's end
	// brings the second guest, whose check-in finds him sick and leads through his treatment; his
	// chores bring the hotel quest, two carpets bought in the cat box shop and one placed, the next
	// day's treatment, his check-out with the level-up and the quest done, and the first star.
	[Fact]
	public void NewPlayerIsLedThroughTheTutorialToItsEnd()
	{
		UnityEngine.Random.InitState(1);
		Scenes.Boot(Path.Combine(Path.GetTempPath(), "TutorialTests-" + Guid.NewGuid().ToString("N")));
		game = new Game(new StringWriter());
		List<TutorialStep> steps = new List<TutorialStep>();
		Run("wait 3");
		TutorialManager.Instance.onTutorialStepChanged += steps.Add;

		Run("tap World/Cat", "wait 2", "stroke World/Cat 8", "wait 3", "stroke World/Cat 8", "wait 2");
		Messages();
		Run("drag UI Root/MiniGameMedical/analyzeToolDragAndDrop World/Cat", "wait 3");
		Messages();
		Run("click UI Root/UICatFileDialog/root/closeButton", "wait 2");
		Messages();
		Run("drag UI Root/MiniGameCatBox/foodDragAndDrop World/CatBox1/FeedingBowl15101", "wait 2");
		Messages();
		Run("drag UI Root/MiniGameCatBox/drinkDragAndDrop World/CatBox1/DrinkingBowl15201", "wait 2");
		Messages();
		Run("click UI Root/MiniGameCatBox/navigationButton", "wait 1", "click UI Root/MiniGameCatBox/playButton", "wait 3");
		Messages();
		Assert.Equal(TutorialStep.Laserpointer, TutorialManager.Instance.CurrentTutorialStep);

		Run("drag UI Root/MiniGamePlay/selectionRoot/laserpointerDragAndDrop World/Cat", "wait 2");
		Messages();
		ChaseToys(4);
		Run("wait 35", "click UI Root/UIMessageBox/root/okButton", "wait 4");
		Messages();
		Assert.Equal(TutorialStep.PlayFinished, TutorialManager.Instance.CurrentTutorialStep);

		Run("click UI Root/MiniGamePlay/catFileButton", "wait 2");
		// The finger's tap on the cat file button stops once it is tapped.
		Assert.DoesNotContain("finger:", Screen());
		Messages();
		// Closed, the cat file leaves the way back to the cat box, and the play room's shop is shut.
		Run("click UI Root/UICatFileDialog/root/closeButton", "wait 2", "click UI Root/MiniGamePlay/shopButton", "wait 2");
		Assert.Contains("finger: points at UI Root/MiniGamePlay/backButton", Screen());
		Run("click UI Root/MiniGamePlay/backButton", "wait 3");
		Messages();
		Run("click UI Root/MiniGameCatBox/navigationButton", "wait 1", "click UI Root/MiniGameCatBox/careButton", "wait 3");
		Messages();
		Run("click UI Root/ToolSelection/shopButton", "wait 3");
		Messages();
		Run("click UI Root/ShopRoomMenu/shopGrid/shopCard", "wait 3", "click UI Root/ShopRoomMenu/backButton", "wait 3");
		Messages();
		Run("click UI Root/ToolSelection/grid/toolSelectionCard", "wait 3");
		Messages();
		foreach (string tool in new string[] { "firstBrushDragAndDrop", "powderDragAndDrop", "combDragAndDrop" })
		{
			Run("groom UI Root/MiniGameCare/" + tool + " World/Cat 7", "wait 2");
			Messages();
		}
		Run("drag UI Root/MiniGameCare/goodieDragAndDrop World/Cat", "wait 6");
		Messages();
		Run("click UI Root/MiniGameCatBox/backButton", "wait 3");
		Messages();
		Run("click UI Root/GameView/endDayButton", "wait 5");
		Messages();

		Assert.Equal(2, LocalPlayer.Instance.Record.DaysPlayed);

		Run("drag UI Root/MiniGameCatBox/litterDragAndDrop World/CatBox1/LitterBox15401", "wait 2");
		Messages();
		Run("drag UI Root/MiniGameCatBox/foodDragAndDrop World/CatBox1/FeedingBowl15101", "wait 2");
		Messages();
		Run("drag UI Root/MiniGameCatBox/drinkDragAndDrop World/CatBox1/DrinkingBowl15201", "wait 2");
		Messages();
		Run("click UI Root/MiniGameCatBox/navigationButton", "wait 1", "click UI Root/MiniGameCatBox/playButton", "wait 3");
		Messages();
		Run("click UI Root/MiniGamePlay/shopButton", "wait 3");
		Messages();
		// A tap where the finger points, on the teaser card's buy button, buys it.
		TapFinger();
		Run("wait 2", "click UI Root/ShopRoomMenu/backButton", "wait 3");
		Messages();
		Run("drag UI Root/MiniGamePlay/selectionRoot/teaserDragAndDrop World/Cat", "wait 3",
			"click UI Root/ToolSelection/grid/toolSelectionCard", "wait 3");
		// The V's hint is drawn.
		FingerOnScreen();
		Messages();
		Run("draw 500 500 600 300 700 500", "wait 1", "draw 500 500 600 300 700 500", "wait 1", "draw 500 500 600 300 700 500", "wait 3",
			"click UI Root/UIMessageBox/root/okButton", "wait 4");
		Messages();
		Run("drag UI Root/MiniGamePlay/selectionRoot/smasherDragAndDrop World/Cat", "wait 3");
		Messages();
		Run("drag UI Root/MiniGamePlaySmasher/cupDragAndDrop World/Playroom/SmasherTarget1", "wait 1",
			"drag UI Root/MiniGamePlaySmasher/vaseDragAndDrop World/Playroom/SmasherTarget2", "wait 1",
			"drag UI Root/MiniGamePlaySmasher/duckDragAndDrop World/Playroom/SmasherTarget3", "wait 10");
		Messages();
		Run("click UI Root/UIMessageBox/root/okButton", "wait 4", "click UI Root/MiniGamePlay/backButton", "wait 3",
			"click UI Root/MiniGameCatBox/backButton", "wait 4", "click UI Root/GameView/endDayButton", "wait 6");
		Messages();
		Run("click UI Root/UIMissionResultDialog/root/closeButton", "wait 5", "click UI Root/UINightScreenDialog/root/closeButton", "wait 5");
		Messages();
		Run("click UI Root/UIMissionStartDialog/root/acceptButton", "wait 5");
		Messages();
		Assert.Equal("Oscar", CatBox.FindCatBoxWithId(1).Cat.Record.GetLocalizedName());
		Run("drag UI Root/MiniGameMedical/analyzeToolDragAndDrop World/Cat", "wait 3");
		Messages();
		Assert.Contains("UI Root/UICatFileDialog/root/healthVaccinationSprite: sprite HealthVaccination", Screen());
		Run("click UI Root/UICatFileDialog/root/closeButton", "wait 3");
		Messages();
		Run("drag UI Root/MiniGameMedical/vaccinationDragAndDrop World/Cat", "wait 4");
		Messages();
		Run("tap World/CatBox1", "wait 3");
		Messages();
		Run("drag UI Root/MiniGameCatBox/foodDragAndDrop World/CatBox1/FeedingBowl15101", "wait 2");
		Messages();
		Run("drag UI Root/MiniGameCatBox/drinkDragAndDrop World/CatBox1/DrinkingBowl15201", "wait 3");
		Messages();
		Run("click UI Root/UIGlobalQuestDialog/root/closeButton", "wait 3", "click UI Root/MiniGameCatBox/shopButton", "wait 3",
			"click UI Root/ShopRoomMenu/fifthCategoryButton", "wait 3");
		// The soft box rug too: the decorating points at it, and placed, it counts for the quest.
		Run("click UI Root/ShopRoomMenu/shopGrid/shopCard#3/frontContainer/buyButton", "wait 2");
		TapFinger();
		Run("wait 3");
		Messages();
		Run("click UI Root/ShopRoomMenu/decorateButton", "wait 3");
		Messages();
		Run("click UI Root/CustomizationMenu/previousItemCategoryButton", "wait 3");
		Messages();
		TapFinger();
		Run("wait 3");
		Messages();
		Run("click UI Root/CustomizationMenu/backButton", "wait 3", "click UI Root/ShopRoomMenu/backButton", "wait 3");
		Messages();
		Run("click UI Root/MiniGameCatBox/globalQuestButton", "wait 5");
		Messages();
		// Opened a second time, the quest dialog lists each of its two targets once.
		Assert.Equal(2, SceneKit.Find("UI Root/UIGlobalQuestDialog/root/grid").GetComponentsInChildren<CatHotel.UI.UIGlobalQuestTargetContainer>().Length);
		Run("click UI Root/UIGlobalQuestDialog/root/closeButton", "wait 3", "click UI Root/MiniGameCatBox/backButton", "wait 4",
			"click UI Root/GameView/endDayButton", "wait 6");
		Messages();
		Run("tap World/CatBox1", "wait 3");
		Messages();
		Run("click UI Root/MiniGameCatBox/navigationButton", "wait 1", "click UI Root/MiniGameCatBox/medicalButton", "wait 3",
			"click UI Root/ToolSelection/grid/toolSelectionCard", "wait 3");
		Messages();
		Run("drag UI Root/MiniGameMedical/vaccinationDragAndDrop World/Cat", "wait 4");
		Messages();
		Run("click UI Root/MiniGameCatBox/backButton", "wait 4", "click UI Root/GameView/endDayButton", "wait 6");
		int credits = LocalPlayer.Instance.Record.Credits;
		Run("click UI Root/UIMissionResultDialog/root/closeButton", "wait 5");
		Messages();
		Assert.Equal(credits + 250, LocalPlayer.Instance.Record.Credits);
		Run("click UI Root/UIGlobalQuestDialog/root/closeButton", "wait 4");
		Messages();
		Run("click UI Root/GameView/hotelStarButton", "wait 4");
		Messages();
		Run("click UI Root/ShopHotelStars/cardContainer", "wait 4", "click UI Root/UINewStarDialog/root/closeButton", "wait 4");
		Messages();
		Run("click UI Root/ShopHotelStars/backButton", "wait 4");
		Messages();

		Assert.Equal(new TutorialStep[] {
			TutorialStep.Petting, TutorialStep.CheckIn, TutorialStep.CatFile, TutorialStep.ChoresOne,
			TutorialStep.Fun, TutorialStep.Laserpointer, TutorialStep.PlayFinished, TutorialStep.CareShop, TutorialStep.CareGame,
			TutorialStep.EndDay, TutorialStep.Regeneration, TutorialStep.ChoresTwo, TutorialStep.TeaserShop, TutorialStep.TeaserGame,
			TutorialStep.SmasherGame, TutorialStep.CheckOut, TutorialStep.StartDay, TutorialStep.Treatment,
			TutorialStep.ChoresThree, TutorialStep.GlobalQuest, TutorialStep.Shop, TutorialStep.DecoMode, TutorialStep.GlobalQuestProgress,
			TutorialStep.EndSecondDay, TutorialStep.DailyTreatment, TutorialStep.FreeMode, TutorialStep.LevelUP,
			TutorialStep.GlobalQuestFinished, TutorialStep.FirstStar, TutorialStep.StarBought, TutorialStep.Finished }, steps);
		Assert.Empty(Engine.Exceptions);
		Engine.Quit();
	}

	private void Run(params string[] commands)
	{
		foreach (string command in commands)
		{
			game.Run(command);
		}
	}

	private static string Screen()
	{
		StringWriter output = new StringWriter();
		new Game(output).Run("screen");
		return output.ToString();
	}

	// The tutorial's finger is shown and points at a place on the screen.
	private static Vector3 FingerOnScreen()
	{
		GameObject finger = SceneKit.Find("UI Root/TutorialFinger/finger");
		Vector3 p = UICamera.FindCameraForLayer(finger.layer).cachedCamera.WorldToScreenPoint(finger.transform.position);
		Assert.True(finger.activeInHierarchy && p.x >= 0f && p.x <= UnityEngine.Screen.width && p.y >= 0f && p.y <= UnityEngine.Screen.height, "finger at " + p);
		return p;
	}

	// A tap where the tutorial's finger points.
	private void TapFinger()
	{
		Vector3 p = FingerOnScreen();
		Run(FormattableString.Invariant($"draw {p.x} {p.y} {p.x} {p.y}"));
	}

	private void Messages()
	{
		Messages(game);
	}

	// Reads the mentor's messages: closes each one shown, until none has come for a while.
	internal static void Messages(Game game)
	{
		for (int quiet = 0; quiet < 4; quiet++)
		{
			GameObject close = SceneKit.Find("UI Root/UIMentorMessageBox/root/closeButton");
			if (close && close.activeInHierarchy)
			{
				game.Run("click UI Root/UIMentorMessageBox/root/closeButton");
				quiet = -1;
			}
			game.Run("wait 1.5");
		}
	}

	// Points the laser at the floor a little way from the cat towards the nearest toy, until the
	// cat has hit enough of them.
	private void ChaseToys(int hits)
	{
		MiniGamePlayLaserpointer laser = MiniGameManager.GetMiniGame<MiniGamePlayLaserpointer>();
		Transform cat = CatBox.FindCatBoxWithId(1).Cat.transform;
		for (int i = 0; i < 60 && laser.ObjectsHit < hits; i++)
		{
			LaserpointerObject toy = null;
			foreach (LaserpointerObject candidate in UnityEngine.Object.FindObjectsOfType<LaserpointerObject>())
			{
				if (!toy || Vector3.Distance(candidate.transform.position, cat.position) < Vector3.Distance(toy.transform.position, cat.position))
				{
					toy = candidate;
				}
			}
			if (!toy)
			{
				Run("wait 0.5");
				continue;
			}
			Vector3 from = Camera.main.WorldToScreenPoint(cat.position);
			Vector3 to = Camera.main.WorldToScreenPoint(cat.position + Vector3.ClampMagnitude(toy.transform.position - cat.position, 1.5f));
			Run(FormattableString.Invariant($"draw {from.x} {from.y} {to.x} {to.y}"), "wait 0.5");
		}
	}
}
