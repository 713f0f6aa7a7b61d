using System;
using System.IO;
using CatHotel;
using GameStart;
using UnityEngine;
using Xunit;

public class StartTests
{
	// A new player, through the start's own scenes and commands: the game comes up, the
	// tutorial's first guest is put into cat box 1, and after the welcome (a tap on the cat,
	// petting, the mentor's messages) the screen shows the medical check-in.
	[Fact]
	public void NewPlayerGetsTheFirstGuestInBoxOneAndTheCheckIn()
	{
		UnityEngine.Random.InitState(1);
		Scenes.Boot(Path.Combine(Path.GetTempPath(), "StartTests-" + Guid.NewGuid().ToString("N")));
		StringWriter output = new StringWriter();
		Game game = new Game(output);

		game.Run("wait 3");
		CatBox box = CatBox.FindCatBoxWithId(1);
		Assert.NotNull(box.Cat);
		Assert.Equal(1, box.Cat.Record.catBoxId);

		foreach (string command in new string[] {
			"tap World/Cat", "wait 2", "stroke World/Cat 8", "wait 3", "stroke World/Cat 8", "wait 2",
			"click UI Root/UIMentorMessageBox/root/closeButton", "wait 2",
			"click UI Root/UIMentorMessageBox/root/closeButton", "wait 2",
			"click UI Root/UIMentorMessageBox/root/closeButton", "wait 2" })
		{
			game.Run(command);
		}
		output.GetStringBuilder().Clear();
		game.Run("screen");
		string screen = output.ToString();

		Assert.Contains("menu: MiniGameMedical", screen);
		Assert.Contains("UI Root/MiniGameMedical/analyzeToolDragAndDrop: [drag]", screen);
		Engine.Quit();
	}
}
