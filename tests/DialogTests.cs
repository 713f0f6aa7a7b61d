using System;
using System.Collections;
using System.IO;
using System.Reflection;
using CatHotel;
using CatHotel.UI;
using elbeRo.Localization;
using GameStart;
using UnityEngine;
using Xunit;

/// <summary>
/// The dialogs, the shop overview and the tutorial's finger, played through the start's scenes
/// by a player who has finished the tutorial.
/// </summary>
public class DialogTests : IDisposable
{
	private Game game;

	public void Dispose()
	{
		Engine.Quit();
	}

	private void Play(params string[] commands)
	{
		foreach (string command in commands)
		{
			game.Run(command);
		}
	}

	private CatRecord FirstGuest()
	{
		game = DayAndProgressTests.StartAfterTutorial(new StringWriter());
		Play(DayAndProgressTests.FirstGuest);
		return CatBox.FindCatBoxWithId(1).Cat.Record;
	}

	private static string Label(string path)
	{
		return SceneKit.Find(path).GetComponent<UILabel>().text;
	}

	// A swipe hint stopped halfway leaves the finger where the next hint puts it.
	[Fact]
	public void TutorialFinger_AStoppedSwipeNoLongerMovesTheFinger()
	{
		game = DayAndProgressTests.StartAfterTutorial(new StringWriter());
		Transform finger = SceneKit.Find("UI Root/TutorialFinger/finger").transform;
		Vector3 tap = Scenes.UIOrigin + new Vector3(0.2f, 0.1f, 0f);

		TutorialFinger.Instance.ShowSwipe(1f, false, false, null, Scenes.UIOrigin, Scenes.UIOrigin + new Vector3(1f, 0f, 0f));
		Engine.Run(0.8f);
		TutorialFinger.Instance.KillAnimations();
		TutorialFinger.Instance.ShowTap(tap);
		Engine.Run(0.5f);

		Assert.Equal(tap, finger.position);
		Assert.Empty(Engine.Exceptions);
	}

	// Once the condition bar has shown the stay's new progress, the next opening starts from it.
	[Fact]
	public void CatFile_OpenedAgain_StartsTheConditionBarAtTheProgressShownLast()
	{
		CatRecord cat = FirstGuest();
		cat.WellBeing = cat.WellBeing / 2;
		Assert.NotEqual(cat.LastShownMissionProgress, cat.MissionProgress);
		UISprite bar = SceneKit.Find("UI Root/UICatFileDialog/root/conditionBar").GetComponent<UISprite>();

		UICatFileDialog.Instance.Show(cat);
		Play("wait 3", "click UI Root/UICatFileDialog/root/closeButton", "wait 2");
		UICatFileDialog.Instance.Show(cat);

		Assert.Equal(cat.MissionProgress / 100f, bar.fillAmount, 3);
		Assert.Empty(Engine.Exceptions);
	}

	// A stay of 123 days shows 2 and 3 as its last two digits, in the mission's dialog and the cat file.
	[Fact]
	public void AStayOfMoreThanNinetyNineDays_ShowsOneDigitInEachDayLabel()
	{
		CatRecord cat = FirstGuest();
		cat.MissionRecord.missionDays = 123;

		UIMissionStartDialog.Instance.Show(cat, LocalPlayer.Instance, null);
		UICatFileDialog.Instance.Show(cat);

		Assert.Equal("3", Label("UI Root/UIMissionStartDialog/root/careDaysRightLabel"));
		Assert.Equal("2", Label("UI Root/UIMissionStartDialog/root/careDaysLeftLabel"));
		Assert.Equal("3", Label("UI Root/UICatFileDialog/root/daysRightLabel"));
		Assert.Equal("2", Label("UI Root/UICatFileDialog/root/daysLeftLabel"));
	}

	// With no reward text chosen, the quest dialog names the reward in plain English, the amount once.
	[Fact]
	public void QuestDialogWithoutRewardText_ShowsTheEnglishRewardWithItsAmount()
	{
		game = DayAndProgressTests.StartAfterTutorial(new StringWriter());
		LocalizationSelector rewardText = (LocalizationSelector)SceneKit.Field(typeof(UIGlobalQuestDialog), "rewardText").GetValue(UIGlobalQuestDialog.Instance);
		SceneKit.Field(typeof(LocalizationSelector), "locaID").SetValue(rewardText, string.Empty);

		Play("click UI Root/GameView/endDayButton", "wait 7", "click UI Root/UIMentorMessageBox/root/closeButton", "wait 2");

		int reward = GlobalQuestManager.Instance.GetGlobalQuest(LocalPlayer.Instance.Record.CurrentGlobalQuest.GlobalQuestId).CreditsReward;
		Assert.Equal("Your Reward: " + reward + "{COIN}", Label("UI Root/UIGlobalQuestDialog/root/rewardLabel"));
	}

	// Closing the seasonal reward accepts it: the caller hears of it.
	[Fact]
	public void SeasonalReward_ClosedTellsTheCallerItWasAccepted()
	{
		game = DayAndProgressTests.StartAfterTutorial(new StringWriter());
		bool? accepted = null;

		UISeasonalRewardDialog.Instance.Show(ScriptableObject.CreateInstance<SeasonalSpecial>(), false, 50, a => accepted = a);
		Play("wait 2", "click UI Root/UISeasonalRewardDialog/root/closeButton", "wait 2");

		Assert.True(accepted);
		Assert.Empty(Engine.Exceptions);
	}

	// A coin pack whose store price cannot be read is not on sale: no SALE banner on the coin shop's tile.
	[Fact]
	public void ShopOverview_ShowsNoSaleForACoinPackWithoutAStorePrice()
	{
		game = DayAndProgressTests.StartAfterTutorial(new StringWriter());
		AbstractIAPItem pack = IAPItemManager.Instance.Items[0];
		float baseValue = pack.BaseValue;
		try
		{
			// The reference price seen in the store on an earlier day.
			pack.BaseValue = 0.99f;
			Play("click UI Root/GameView/shopButton", "wait 2");

			Assert.False(SceneKit.Find("UI Root/ShopOverview/IAPButton/banner/bannerLabel").activeInHierarchy);
		}
		finally
		{
			pack.BaseValue = baseValue;
		}
	}

	// Gone with the quit, the shop overview and the postcard dialog no longer listen for the network.
	[Fact]
	public void ShopOverviewAndPostcardDialog_StopListeningWhenDestroyed()
	{
		game = DayAndProgressTests.StartAfterTutorial(new StringWriter());
		UIShopOverview overview = UIShopOverview.Instance;
		UIPostcardDialog postcard = UIPostcardDialog.Instance;

		Engine.Quit();

		IDictionary listeners = (IDictionary)typeof(EventSystem).GetField("listeners", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(EventSystem.Instance);
		foreach (object listener in (IEnumerable)listeners[typeof(NetworkReachabilityEvent)])
		{
			object target = ((Delegate)listener.GetType().GetField("handler").GetValue(listener)).Target;
			Assert.False(ReferenceEquals(target, overview) || ReferenceEquals(target, postcard));
		}
	}

	// A success then a fail on one trick target: the reset returns both effects to the pool.
	[Fact]
	public void TeaserTrickTarget_ResetReturnsAnEarlierFinishEffect()
	{
		game = DayAndProgressTests.StartAfterTutorial(new StringWriter());
		UITeaserTrickTarget target = SceneKit.Find("UI Root/MiniGamePlayTeaser/trickTargets0").GetComponent<UITeaserTrickTarget>();

		target.Succeed();
		GameObject success = target.transform.GetChild(target.transform.childCount - 1).gameObject;
		target.Fail();
		target.DoReset();

		Assert.True(GameObjectPool.Contains(success));
	}

	// Two level-ups in a row leave no effect behind, and the pooled effect, once taken by another,
	// stays with it when the dialog is hidden again.
	[Fact]
	public void LevelUpDialog_ReturnsEachEffectOnce()
	{
		game = DayAndProgressTests.StartAfterTutorial(new StringWriter());
		GameObject prefab = (GameObject)SceneKit.Field(typeof(UILevelUpDialog), "levelUpEffect").GetValue(UILevelUpDialog.Instance);
		Transform dialog = UILevelUpDialog.Instance.transform;

		UILevelUpDialog.Instance.Show(LocalPlayer.Instance);
		GameObject first = dialog.GetChild(dialog.childCount - 1).gameObject;
		UILevelUpDialog.Instance.Show(LocalPlayer.Instance);
		Play("wait 5");
		Assert.True(GameObjectPool.Contains(first));

		GameObject reused = GameObjectPool.Instantiate(prefab);
		UILevelUpDialog.Instance.Hide();
		Assert.False(GameObjectPool.Contains(reused));
		Assert.Empty(Engine.Exceptions);
	}
}
