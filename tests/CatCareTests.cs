/*
 * Exercises the cat hotel's care jobs (filling the feeding bowl, cleaning the litter box and
 * medical treatment) and checks what they do to a cat's record: well-being, health, energy and
 * achievement progress. Most tests assemble a small scene with BuildHotel and trigger a care
 * handler directly through SendMessage. One test instead starts the full game and plays it with
 * text commands such as tap, wait and drag. The constructor calls Engine.Reset before every test,
 * because xUnit builds a new instance of the class for each one, so every test starts from a
 * freshly reset engine.
 */
using System;
using System.IO;
using System.Reflection;
using CatHotel;
using CatHotel.MiniGames;
using UnityEngine;
using Xunit;

public class CatCareTests
{
	public CatCareTests()
	{
		Engine.Reset();
	}

	/// <summary>
	/// The managers the care jobs reach, a cat box whose bowls and litter box are decorated with
	/// items that carry a WellBeing bonus, and its cat.
	/// </summary>
	private static CatScene BuildHotel(int energy = 80)
	{
		CatScene.AddManager<LocalPlayer>();
		CatScene.AddManager<World>();
		CatScene.AddManager<TutorialManager>();
		CatScene.AddManager<GlobalQuestManager>();
		CatScene.AddManager<CatHotelAchievementsManager>();
		CatScene.AddManager<MenuManager>();
		CatScene.AddManager<MiniGameManager>();
		CatScene.AddManager<CatHotel.UI.UIMiniGameCatBox>();

		MiniGameItemManager miniGameItems = CatScene.AddManager<MiniGameItemManager>();
		MedicalItem medicalSet = ScriptableObject.CreateInstance<MedicalItem>();
		JsonUtility.FromJsonOverwrite("{\"itemType\":\"Default\"}", medicalSet);
		miniGameItems.MedicalItems.Add(medicalSet);

		// ItemSystem is added with false, and its gameObject is switched on only after its private
		// items field has been filled by reflection, so the three items are already there when it
		// becomes active.
		ItemSystem items = CatScene.AddManager<ItemSystem>(false);
		// The second argument to CatScene.Item is the WellBeing bonus the tests check. Filling
		// bowl 15101 adds 10, so well-being of 60 becomes 70, and cleaning litter box 15301 adds
		// 5.
		SerializableItem bowl = CatScene.Item(15101, 10);
		SerializableItem water = CatScene.Item(15201, 7);
		SerializableItem litter = CatScene.Item(15301, 5);
		typeof(ItemSystem).GetField("items", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(items, new SerializableItem[] { bowl, water, litter });
		items.gameObject.SetActive(true);

		// Build takes the cat's starting energy and the three decorated items. The medical test
		// passes 10 so that its cat starts too tired to play.
		return CatScene.Build(energy, bowl, water, litter);
	}

	[Fact]
	public void FillingTheEmptyFeedingBowl_RaisesWellBeingByTheBowlBonus_OnlyOnce()
	{
		CatScene scene = BuildHotel();
		int before = scene.Record.WellBeing;

		scene.FeedingBowl.gameObject.SendMessage("FillFeedingBowl", scene.FeedingBowl.gameObject);
		// An empty Engine.Exceptions makes the test fail on any exception the engine recorded
		// while the handler ran.
		Assert.Empty(Engine.Exceptions);
		Assert.Equal(before + 10, scene.Record.WellBeing);
		Assert.Equal(BowlState.Filled, scene.CatBox.FeedingBowlState);

		// A second fill of a bowl that is already Filled must leave well-being at before + 10, so
		// the bonus comes only once per empty bowl.
		scene.FeedingBowl.gameObject.SendMessage("FillFeedingBowl", scene.FeedingBowl.gameObject);
		Assert.Equal(before + 10, scene.Record.WellBeing);
	}

	// In the started game the player fills the first guest's feeding bowl, item 15101 of the
	// game's data: the guest's well-being rises by the bowl's bonus.
	[Fact]
	public void FillingTheFeedingBowlInPlay_RaisesWellBeingByTheBowlItemsBonus()
	{
		GameStart.Game game = DayAndProgressTests.StartAfterTutorial(new System.IO.StringWriter());
		// FirstGuest's commands bring the started game to the point where cat box 1 holds a cat
		// whose record can be read.
		foreach (string command in DayAndProgressTests.FirstGuest)
		{
			game.Run(command);
		}
		CatRecord cat = CatBox.FindCatBoxWithId(1).Cat.Record;
		int before = cat.WellBeing;

		// The tap opens the cat box's mini-game UI, and the drag drops its food control onto the
		// bowl object named after item 15101. The waits give the game time between these steps
		// before the check.
		game.Run("tap World/CatBox1");
		game.Run("wait 3");
		game.Run("drag UI Root/MiniGameCatBox/foodDragAndDrop World/CatBox1/FeedingBowl15101");
		game.Run("wait 2");

		Assert.Equal(before + 10, cat.WellBeing);
		Assert.Empty(Engine.Exceptions);
		// Ends the game that StartAfterTutorial started.
		Engine.Quit();
	}

	[Fact]
	public void CleaningTheDirtyLitterBox_GivesItsBonus()
	{
		CatScene scene = BuildHotel();
		// The box is made dirty by hand, so the only change under test is cleaning it: Clean state
		// and before + 5, the litter item's bonus.
		scene.CatBox.CurrentLitterBoxState = LitterBoxState.Dirty;
		int before = scene.Record.WellBeing;

		scene.CatBox.LitterBox.gameObject.SendMessage("CleanLitterBox", scene.CatBox.LitterBox.gameObject);

		Assert.Equal(LitterBoxState.Clean, scene.CatBox.CurrentLitterBoxState);
		Assert.Equal(before + 5, scene.Record.WellBeing);
	}

	// Signed out (the sign-in stand-in always is), the achievement's report waits to be sent.
	[Fact]
	public void CleaningTheDirtyLitterBox_CountsForItsAchievement_WhoseReportWaitsWhileSignedOut()
	{
		// Engine.Reset gets a folder under the temp path that is new on every run, named with a
		// fresh Guid, so the PlayerPrefs values read below can't come from an earlier run.
		Engine.Reset(Path.Combine(Path.GetTempPath(), "CatCareTests-" + Guid.NewGuid().ToString("N")));
		CatScene scene = BuildHotel();
		// Gives the AchievementsManager singleton the CleanCatBoxs achievement by overwriting its
		// achievements list from JSON.
		JsonUtility.FromJsonOverwrite("{\"achievements\":[\"Achievements/CleanCatBoxs\"]}", MonoBehaviourSingleton<AchievementsManager>.Instance);
		scene.CatBox.CurrentLitterBoxState = LitterBoxState.Dirty;

		scene.CatBox.LitterBox.gameObject.SendMessage("CleanLitterBox", scene.CatBox.LitterBox.gameObject);

		// One cleaning counts once. The progress and the reported flag are read back from
		// PlayerPrefs under keys ending in the achievement's name.
		Assert.Equal(1, CatHotelAchievementsManager.NumberOfCleanedCatBoxs);
		Assert.Equal(2f, PlayerPrefs.GetFloat("AchievementProgressCleanCatBoxs"));
		Assert.Equal(1, PlayerPrefs.GetInt("AchievementReportedCleanCatBoxs"));
	}

	[Fact]
	public void MedicalTreatment_RaisesHealthAndTakesEnergy_AndIsRefusedWhenTooTired()
	{
		CatScene scene = BuildHotel(10);
		MiniGameMedical medical = MiniGameManager.GetMiniGame<MiniGameMedical>();

		MiniGameStartError refused = MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(medical, scene.Cat);
		// The start error is a set of flags, so masking it with ToTired checks that flag alone,
		// whatever other flags come with it. Energy stays at 10 because nothing was played.
		Assert.Equal(MiniGameStartError.ToTired, refused & MiniGameStartError.ToTired);
		Assert.Equal(10, scene.Record.Energy);

		// Energy is raised high enough to play, and healthStatus is set from JSON to Vaccination.
		// The treatment steps then run in order on a freshly added Medicalroom.
		scene.Record.Energy = 80;
		JsonUtility.FromJsonOverwrite("{\"healthStatus\":\"Vaccination\"}", scene.Record);
		CatScene.AddManager<Medicalroom>();
		medical.SetTarget(scene.Cat);
		medical.MedicalMiniGameType = MedicalMiniGameType.Treatment;
		medical.OnEnter();
		medical.StartTreatment();
		medical.OnVaccinationDrop(null, "Syringe");
		// Four seconds of engine time let the treatment finish. The expected health goes from 50
		// to 80 and energy from 80 to 65, a 30 gain and a 15 cost.
		CatScene.Run(4f);

		Assert.Equal(50 + 30, scene.Record.Health);
		Assert.Equal(80 - 15, scene.Record.Energy);
	}
}
