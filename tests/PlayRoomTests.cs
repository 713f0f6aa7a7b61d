/*
 * Each test opens the play room through DayAndProgressTests' start after the tutorial and gives
 * the player one item of each play tool. It enters play from cat box 1 and sets the guest to 100
 * energy and 50 fun. Tools are chosen by dragging them onto the cat, and gestures are sent as draw
 * commands of screen points. Results are read from the cat's record after the result box's OK.
 * Dispose quits the engine.
 */
using System;
using System.IO;
using CatHotel;
using CatHotel.MiniGames;
using GameStart;
using UnityEngine;
using Xunit;

/// <summary>
/// The play room's games, played through the start's scenes and commands with a checked-in guest
/// in box 1 and the player owning one teaser, one laser-pointer toy and one smasher item.
/// </summary>
public class PlayRoomTests : IDisposable
{
	/// <summary>
	/// Collects the text every command writes; the screen command's listing is searched in it.
	/// </summary>
	private readonly StringWriter output = new StringWriter();
	private Game game;
	/// <summary>
	/// Record of the guest in box 1, held for the fun and energy checks.
	/// </summary>
	private CatRecord cat;

	private void Play(params string[] commands)
	{
		foreach (string command in commands)
		{
			game.Run(command);
		}
	}

	private void OpenPlayRoom()
	{
		game = DayAndProgressTests.StartAfterTutorial(output);
		Play(DayAndProgressTests.FirstGuest);
		MiniGameItemManager items = MonoBehaviourSingleton<MiniGameItemManager>.Instance;
		LocalPlayer.Instance.Record.AddItems(items.TeaserItems[0], 1);
		LocalPlayer.Instance.Record.AddItems(items.LaserpointerItems[0], 1);
		LocalPlayer.Instance.Record.AddItems(items.SmasherItems[0], 1);
		Play("tap World/CatBox1", "wait 3", "click UI Root/MiniGameCatBox/playButton", "wait 4");
		cat = CatBox.FindCatBoxWithId(1).Cat.Record;
		// Set after entering play, so every test starts from 100 energy and 50 fun.
		cat.Energy = 100;
		cat.Fun = 50;
	}

	public void Dispose()
	{
		Engine.Quit();
	}

	[Fact]
	public void TeaserTricks_TwoOfThreeGesturesRight_GiveTwoThirdsOfTheFun()
	{
		OpenPlayRoom();
		Play("drag UI Root/MiniGamePlay/selectionRoot/teaserDragAndDrop World/Cat", "wait 2",
			"click UI Root/ToolSelection/grid/toolSelectionCard", "wait 3");
		int fun = cat.Fun;

		// The trick's gesture is a V; a straight line is not.
		Play("draw 500 500 600 300 700 500", "wait 1", "draw 500 300 700 300", "wait 1", "draw 500 500 600 300 700 500", "wait 2",
			"click UI Root/UIMessageBox/root/okButton", "wait 4");

		// 20 * 2 / 3 is integer math: 40 / 3 = 13, so two right gestures of three add 13 fun; the
		// round costs 15 energy.
		Assert.Equal(fun + 20 * 2 / 3, cat.Fun);
		Assert.Equal(100 - 15, cat.Energy);
		Assert.Equal(MiniGamePlayState.Selection, MiniGameManager.GetMiniGame<MiniGamePlay>().CurrentPlayState);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TeaserRound_MarksEachTrickOnItsTarget_AndBackEndsItWithNoChangeToTheCat()
	{
		OpenPlayRoom();
		Play("drag UI Root/MiniGamePlay/selectionRoot/teaserDragAndDrop World/Cat", "wait 2",
			"click UI Root/ToolSelection/grid/toolSelectionCard", "wait 3",
			"draw 500 500 600 300 700 500", "wait 1", "draw 500 300 700 300", "wait 1",
			"click UI Root/MiniGamePlayTeaser/catFileButton", "wait 2", "click UI Root/UICatFileDialog/root/closeButton", "wait 2");
		// Clearing the builder leaves the screen command's listing as the only text searched.
		output.GetStringBuilder().Clear();
		Play("screen");
		string screen = output.ToString();

		// After two tricks, target 0 shows the hook (the V was right), target 1 the fail mark (the
		// straight line), and target 2 the active effect for the next trick.
		Assert.Contains("menu: MiniGamePlayTeaser", screen);
		Assert.Contains("MiniGamePlayTeaser/trickTargets0/hookIcon: sprite TeaserHook", screen);
		Assert.Contains("MiniGamePlayTeaser/trickTargets1/failIcon: sprite TeaserFail", screen);
		Assert.Contains("MiniGamePlayTeaser/trickTargets2/activeEffect#2: sprite TeaserTrick", screen);

		Play("back", "wait 3");
		Assert.Equal(MiniGamePlayState.Selection, MiniGameManager.GetMiniGame<MiniGamePlay>().CurrentPlayState);
		// Back leaves fun and energy at their set values, 50 and 100.
		Assert.Equal(50, cat.Fun);
		Assert.Equal(100, cat.Energy);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void Smasher_TheCatKnocksEveryRightlyPlacedItemOffTheShelf()
	{
		OpenPlayRoom();
		Play("drag UI Root/MiniGamePlay/selectionRoot/smasherDragAndDrop World/Cat", "wait 5",
			"click UI Root/MiniGamePlaySmasher/catFileButton", "wait 2", "click UI Root/UICatFileDialog/root/closeButton", "wait 2");
		int fun = cat.Fun;

		for (int slot = 1; slot <= 4; slot++)
		{
			Play("drag UI Root/MiniGamePlaySmasher/cakeDragAndDrop World/Playroom/SmasherTarget" + slot);
		}
		// Twenty seconds for the cat to reach the shelf and knock the items off before the result
		// box is closed.
		Play("wait 20", "click UI Root/UIMessageBox/root/okButton", "wait 4");

		// Three cakes of worth 10 each were smashed.
		Assert.Equal(30, LocalPlayer.Instance.Record.ValueSmashedTotal);
		// The full smash round adds 20 fun and costs 15 energy.
		Assert.Equal(fun + 20, cat.Fun);
		Assert.Equal(100 - 15, cat.Energy);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LaserPointer_TheCatChasesThePointOnTheFloorAndHitsAToy()
	{
		OpenPlayRoom();
		Play("drag UI Root/MiniGamePlay/selectionRoot/laserpointerDragAndDrop World/Cat", "wait 6");
		MiniGamePlayLaserpointer laser = MiniGameManager.GetMiniGame<MiniGamePlayLaserpointer>();
		Transform catTransform = CatBox.FindCatBoxWithId(1).Cat.transform;

		// The finger points at the floor a little way from the cat towards the nearest toy.
		for (int i = 0; i < 20 && laser.ObjectsHit == 0; i++)
		{
			// Picks the toy nearest the cat anew each pass, since toys can move or be hit between
			// draws.
			LaserpointerObject toy = null;
			foreach (LaserpointerObject candidate in UnityEngine.Object.FindObjectsOfType<LaserpointerObject>())
			{
				if (!toy || Vector3.Distance(candidate.transform.position, catTransform.position) < Vector3.Distance(toy.transform.position, catTransform.position))
				{
					toy = candidate;
				}
			}
			// ClampMagnitude keeps the point at most 1.5 units from the cat on the line to the
			// toy; a toy 4 units east gives a point 1.5 units east.
			Vector3 towards = catTransform.position + Vector3.ClampMagnitude(toy.transform.position - catTransform.position, 1.5f);
			// This local cat is the cat's screen point; outside the loop, cat is the record field
			// again.
			Vector3 cat = Camera.main.WorldToScreenPoint(catTransform.position);
			Vector3 point = Camera.main.WorldToScreenPoint(towards);
			// Invariant formatting writes a dot as the decimal separator whatever the culture, so
			// the command gets the numbers as written.
			Play(FormattableString.Invariant($"draw {cat.x} {cat.y} {point.x} {point.y}"), "wait 0.5");
		}

		Assert.True(laser.ObjectsHit > 0);
		Assert.True(laser.DistanceCovered > 0f);

		// The round ends after its time; the fun is the share of a perfect round's nine hits.
		int fun = cat.Fun;
		Play("wait 40");
		// Hits are read before OK closes the round; for example, 3 hits give (int)(20 * 3 / 9) = 6
		// fun, and 9 or more give 20.
		int hits = laser.ObjectsHit;
		Play("click UI Root/UIMessageBox/root/okButton", "wait 4");
		Assert.Equal(fun + (int)(20 * Mathf.Clamp01(hits / 9f)), cat.Fun);
		Assert.Equal(100 - 15, cat.Energy);
		Assert.Empty(Engine.Exceptions);
	}
}
