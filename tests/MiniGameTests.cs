/*
 * Each test except two starts a game past the tutorial and checks in the first guest through
 * DayAndProgressTests. It then drives the game with text commands such as tap, wait, drag, stroke
 * and groom, addressed to UI or world object paths. The mini-game in play is read from
 * MiniGameManager. Dispose quits the engine, so the next test starts a fresh one. Some tests call
 * mini-game methods or pooled objects directly to reach a state the commands cannot.
 */
using System;
using System.IO;
using CatHotel;
using CatHotel.MiniGames;
using GameStart;
using UnityEngine;
using Xunit;

/// <summary>
/// The mini-games' own steps: their start and cancel, the values they give the cat, petting,
/// care, the smasher's shelf and the laser pointer's toys. Most are played through the start's
/// scenes and commands by a player past the tutorial with a checked-in guest in box 1.
/// </summary>
public class MiniGameTests : IDisposable
{
	/// <summary>
	/// Receives the game's command output; these tests do not read it.
	/// </summary>
	private readonly StringWriter output = new StringWriter();
	private Game game;

	private void Play(params string[] commands)
	{
		foreach (string command in commands)
		{
			game.Run(command);
		}
	}

	/// <summary>
	/// Energy is set to 100, so every test starts the guest from the same known value.
	/// </summary>
	private CatAgent Guest()
	{
		game = DayAndProgressTests.StartAfterTutorial(output);
		Play(DayAndProgressTests.FirstGuest);
		CatAgent cat = CatBox.FindCatBoxWithId(1).Cat;
		cat.Record.Energy = 100;
		return cat;
	}

	private static IMiniGame Current
	{
		get { return MiniGameManager.Instance.CurrentMiniGame; }
	}

	public void Dispose()
	{
		Engine.Quit();
	}

	[Fact]
	public void CancelDuringTheIntro_TheGameDoesNotStartAfterwards()
	{
		CatAgent cat = Guest();
		MiniGameOutside outside = MiniGameManager.GetMiniGame<MiniGameOutside>();
		outside.SetTarget(cat);
		outside.Start();
		outside.Cancel();
		// One second of frames follows the cancel; an intro still running in that time would start
		// the game.
		Play("wait 1");

		Assert.Equal(MiniGameState.None, outside.CurrentState);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ValuesAppliedToACatRecordWithoutItsAgent_ChangeItAndCallBack()
	{
		CatRecord record = new CatRecord();
		int fun = record.Fun;
		bool called = false;
		MiniGameCatPropertiesChange change = new MiniGameCatPropertiesChange();
		change.data = new MiniGameCatPropertiesChange.Data[] { new MiniGameCatPropertiesChange.Data() { target = CatPropertyType.Fun, value = 10 } };

		// No agent exists for this record; the values still land on it and the callback fires.
		MiniGameCatPropertiesChange.ApplyValuesToCat(record, change, true, false, () => called = true);

		// Fun rises by exactly the 10 in the data.
		Assert.Equal(fun + 10, record.Fun);
		Assert.True(called);
	}

	[Fact]
	public void PettingAgainAfterLeavingAtTheLastPose_TakesAllThePosesAgain()
	{
		Guest();
		// Three stroke rounds reach the last pose; back then returns to the cat box game.
		Play("tap World/CatBox1", "wait 3", "stroke World/Cat 2", "wait 5", "stroke World/Cat 2", "wait 5",
			"stroke World/Cat 2", "wait 5", "back", "wait 3");
		Assert.IsType<MiniGameCatBox>(Current);

		// Still being in MiniGamePet after two more strokes shows that the poses started again
		// from the first.
		Play("stroke World/Cat 2", "wait 5", "stroke World/Cat 2", "wait 4");

		Assert.IsType<MiniGamePet>(Current);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BackWhileTheCatSmashesTheShelf_ShowsNoResultAfterwards()
	{
		CatAgent cat = Guest();
		int fun = cat.Record.Fun;
		Play("tap World/CatBox1", "wait 3", "click UI Root/MiniGameCatBox/playButton", "wait 4",
			"drag UI Root/MiniGamePlay/selectionRoot/smasherDragAndDrop World/Cat", "wait 5",
			"click UI Root/MiniGamePlaySmasher/catFileButton", "wait 2", "click UI Root/UICatFileDialog/root/closeButton", "wait 2");
		// One cake is dragged onto each of the four shelf slots.
		for (int slot = 1; slot <= 4; slot++)
		{
			Play("drag UI Root/MiniGamePlaySmasher/cakeDragAndDrop World/Playroom/SmasherTarget" + slot);
		}
		// Back comes during the smashing; the long wait gives any result box time to appear.
		Play("wait 8", "back", "wait 15");

		Assert.False(SceneKit.Find("UI Root/UIMessageBox/root").activeInHierarchy);
		Assert.Equal(MiniGamePlayState.Selection, MiniGameManager.GetMiniGame<MiniGamePlay>().CurrentPlayState);
		// Fun is unchanged, so the cancelled round gave the cat nothing.
		Assert.Equal(fun, cat.Record.Fun);
		Assert.Empty(Engine.Exceptions);
	}

	// Every slot is cleared at each round's start, also one left empty since its last smash.
	[Fact]
	public void ClearingAnEmptySlot_LeavesTheEffectAnotherSlotShows()
	{
		Guest();
		// An inactive particle object is set as the cake's ghostFX through reflection, so spawned
		// cakes carry an effect the test can find.
		GameObject ghostFX = new GameObject("GhostFX");
		ghostFX.AddComponent<ParticleSystem>();
		ghostFX.SetActive(false);
		SceneKit.Field(typeof(SmasherItem), "ghostFX").SetValue(MiniGameItemManager.Instance.GetSmasherItem(SmasherItemType.Cake), ghostFX);
		SmasherTarget[] slots = UnityEngine.Object.FindObjectOfType<Playroom>().SmasherPositions;

		// Slot 0 is filled and cleared, so the second Clear below acts on an empty slot.
		slots[0].SpawnItem(SmasherItemType.Cake);
		slots[0].Clear();
		slots[1].SpawnItem(SmasherItemType.Cake);
		ParticleSystem ghost = slots[1].GetComponentInChildren<ParticleSystem>();
		slots[0].Clear();

		// Clearing the empty slot must neither hide slot 1's effect nor give it back to the pool.
		Assert.True(ghost.gameObject.activeInHierarchy);
		Assert.False(GameObjectPool.Contains(ghost.gameObject));
	}

	[Fact]
	public void PettingFromCareAndBack_GroomingCountsEachStrokeOnce()
	{
		CatAgent cat = Guest();
		LocalPlayer.Instance.Record.AddItems(MiniGameItemManager.Instance.CareItems[0], 1);
		Play("tap World/CatBox1", "wait 3", "click UI Root/MiniGameCatBox/careButton", "wait 3",
			"click UI Root/ToolSelection/grid/toolSelectionCard", "wait 3", "stroke World/Cat 2", "wait 5");
		Assert.IsType<MiniGamePet>(Current);
		// Up to four more strokes; the loop stops as soon as petting hands back to care.
		for (int i = 0; i < 4 && Current is MiniGamePet; i++)
		{
			Play("stroke World/Cat 2", "wait 5");
		}
		Assert.IsType<MiniGameCare>(Current);

		// The first brush wants five seconds of grooming.
		Play("click UI Root/ToolSelection/grid/toolSelectionCard", "wait 3", "groom UI Root/MiniGameCare/firstBrushDragAndDrop World/Cat 4", "wait 2");

		// Four seconds of grooming, short of five, must leave the care game at the first brush;
		// counting each stroke twice would pass it.
		Assert.Equal(MiniGameCareState.FirstBrush, MiniGameManager.GetMiniGame<MiniGameCare>().CurrentCareState);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LaserPointerInitialize_CallsBackWhenDone()
	{
		CatAgent cat = Guest();
		MiniGamePlayLaserpointer laser = MiniGameManager.GetMiniGame<MiniGamePlayLaserpointer>();
		Playroom room = UnityEngine.Object.FindObjectOfType<Playroom>();
		bool initialized = false;
		laser.SetTarget(cat);

		// The callback has run by the time Initialize returns, with no frames stepped.
		laser.Initialize(room.LaserpointerCamera, room.CatAttachNodeLaserpointer, () => initialized = true);

		Assert.True(initialized);
	}

	[Fact]
	public void LaserPointerToy_UsedAgainAndAgain_KeepsOneEffectAndPlaysIt()
	{
		// A fresh, uniquely named data folder, so this test shares no saved state with the others.
		Engine.Reset(Path.Combine(Path.GetTempPath(), "MiniGameTests-" + Guid.NewGuid().ToString("N")));
		GameObject sparkle = new GameObject("Sparkle");
		sparkle.AddComponent<ParticleSystem>();
		sparkle.SetActive(false);
		GameObject toy = new GameObject("Toy");
		toy.SetActive(false);
		GameObject piece = new GameObject("Piece");
		piece.transform.parent = toy.transform;
		piece.AddComponent<MeshRenderer>().sharedMaterial = new Material("Toy");
		SceneKit.Field(typeof(LaserpointerObject), "particleFX").SetValue(toy.AddComponent<LaserpointerObject>(), sparkle);

		GameObject used = null;
		for (int i = 0; i < 3; i++)
		{
			// Each round takes the toy from the pool, calls Disappear and gives four seconds for
			// it to finish; the fourth Instantiate then reuses the object.
			used = GameObjectPool.Instantiate(toy);
			used.GetComponent<LaserpointerObject>().Disappear();
			Engine.Run(4f);
		}
		used = GameObjectPool.Instantiate(toy);

		ParticleSystem[] effects = used.GetComponentsInChildren<ParticleSystem>(true);
		// Only one particle system after three uses, so no use added a copy of the sparkle, and it
		// emits on the fourth.
		Assert.Single(effects);
		Assert.True(effects[0].enableEmission);
		Assert.Empty(Engine.Exceptions);
	}
}
