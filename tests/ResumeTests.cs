using System;
using System.IO;
using CatHotel;
using GameStart;
using UnityEngine;
using Xunit;

public class ResumeTests : IDisposable
{
	public void Dispose()
	{
		Engine.Quit();
	}

	// A player past the tutorial with a checked-in guest, a new carpet in the cat room and a
	// filled bowl quits, then starts the game again: all of it is back as it was left.
	[Fact]
	public void QuitAndStartAgainBringsBackCreditsGuestAndWorld()
	{
		Game game = DayAndProgressTests.StartAfterTutorial(new StringWriter());
		foreach (string command in DayAndProgressTests.FirstGuest)
		{
			game.Run(command);
		}
		CatBox box = CatBox.FindCatBoxWithId(1);
		box.FeedingBowl.gameObject.SendMessage("FillFeedingBowl", box.FeedingBowl.gameObject);
		SerializableItem carpet = ItemSystem.Instance.GetItem(21302);
		LocalPlayer.Instance.Record.AddItems(carpet, 1);
		Assert.Equal((DecorationError)0, SceneKit.Find("World/CatRoom").GetComponent<CatRoom>().Decorate(LocalPlayer.Instance, carpet));
		LocalPlayer.Instance.AddCredits(250, false);
		BowlState bowl = box.FeedingBowlState;
		string catName = box.Cat.Record.Name;
		int credits = LocalPlayer.Instance.Record.Credits;
		Assert.NotEqual(BowlState.Empty, bowl);
		game.Run("quit");

		Scenes.Boot(Application.persistentDataPath);
		game = new Game(new StringWriter());
		game.Run("wait 3");

		Assert.Equal(credits, LocalPlayer.Instance.Record.Credits);
		box = CatBox.FindCatBoxWithId(1);
		Assert.Equal(catName, box.Cat.Record.Name);
		Assert.Equal(bowl, box.FeedingBowlState);
		Assert.True(SceneKit.Find("World/CatRoom/Carpet21302").activeSelf);
		Assert.False(SceneKit.Find("World/CatRoom/Carpet21301").activeSelf);
		Assert.Contains("menu: GameView", Screen());
		Assert.Empty(Engine.Exceptions);
	}

	private static string Screen()
	{
		StringWriter output = new StringWriter();
		new Game(output).Run("screen");
		return output.ToString();
	}
}
