using System;
using System.IO;
using CatHotel;
using GameStart;
using UnityEngine;
using Xunit;

public class QuestDialogTests : IDisposable
{
	public void Dispose()
	{
		Engine.Quit();
	}

	// The first morning's hotel quest: its dialog names the reward with the quest's credits
	// (the coin symbol follows the amount), no placeholder left in it.
	[Fact]
	public void QuestDialogShowsTheRewardCredits()
	{
		Game game = DayAndProgressTests.StartAfterTutorial(new StringWriter());
		foreach (string command in new string[] { "click UI Root/GameView/endDayButton", "wait 7", "click UI Root/UIMentorMessageBox/root/closeButton", "wait 2" })
		{
			game.Run(command);
		}

		int reward = GlobalQuestManager.Instance.GetGlobalQuest(LocalPlayer.Instance.Record.CurrentGlobalQuest.GlobalQuestId).CreditsReward;
		Assert.Equal("Your reward: " + reward + "{COIN}", SceneKit.Find("UI Root/UIGlobalQuestDialog/root/rewardLabel").GetComponent<UILabel>().text);
		Assert.Empty(Engine.Exceptions);
	}
}
