using System.IO;
using CatHotel;
using CatHotel.MiniGames;
using GameStart;
using UnityEngine;
using Xunit;

/// <summary>
/// Touches on the start's scene, through its commands, by a player past the tutorial.
/// </summary>
public class SceneInputTests
{
	// The night screen's blocker takes a tap on the world (and does nothing with it): the box is not opened.
	[Fact]
	public void AWorldTapWithADialogOpen_ReachesOnlyTheDialogsBlocker()
	{
		Game game = DayAndProgressTests.StartAfterTutorial(new StringWriter());
		game.Run("click UI Root/GameView/endDayButton");
		game.Run("wait 1");
		game.Run("tap World/CatBox1");
		game.Run("wait 1");

		Assert.True(SceneKit.Find("UI Root/UINightScreenDialog/root").activeInHierarchy);
		Assert.Null(MiniGameManager.Instance.CurrentMiniGame);
		Assert.Empty(Engine.Exceptions);
		Engine.Quit();
	}

	// Spreading two fingers brings the camera nearer, down to its nearest distance; closing them takes it back.
	[Fact]
	public void PinchOut_ZoomsInDownToTheNearestDistance_PinchIn_ZoomsOut()
	{
		Game game = DayAndProgressTests.StartAfterTutorial(new StringWriter());
		IsometricCamera camera = Camera.main.GetComponent<IsometricCamera>();
		float start = camera.Distance;

		game.Run("pinch out");
		Assert.True(camera.Distance < start);
		for (int i = 0; i < 90; i++)
		{
			game.Run("pinch out");
		}
		game.Run("wait 1");
		Assert.Equal(camera.MinDistance, camera.Distance, 3);

		game.Run("pinch in");
		game.Run("wait 1");
		Assert.True(camera.Distance > camera.MinDistance);
		Assert.Empty(Engine.Exceptions);
		Engine.Quit();
	}
}
