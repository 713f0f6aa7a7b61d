/*
 * Covers world objects and cats. A hidden object's visibility is written to user data and read
 * onto another object. An object's bounds are checked against its collider. A decoration's
 * variation change must play its sound once. Record values must reach the running state machine as
 * fractions. A cat box must subscribe and unsubscribe from its cat's record. A cat without a room
 * is tested against the room-lookup action, along with movement sound volumes and the cat's return
 * home at day's end. Private fields are filled through reflection to inject assets.
 */
using System;
using System.Reflection;
using CatHotel;
using UnityEngine;
using Xunit;

/// <summary>
/// World objects' saved data and bounds, and a cat's room, graph values, sounds and day's end.
/// </summary>
public class WorldAndCatTests
{
	/// <summary>
	/// Adds nothing, so only WorldObject's own behaviour is exercised.
	/// </summary>
	private class PlainWorldObject : WorldObject
	{
	}

	public WorldAndCatTests()
	{
		Engine.Reset();
	}

	[Fact]
	public void HiddenObject_SavesItsVisibility_AndALoadHidesTheOther()
	{
		PlainWorldObject hidden = new GameObject("Hidden").AddComponent<PlainWorldObject>();
		PlainWorldObject shown = new GameObject("Shown").AddComponent<PlainWorldObject>();
		hidden.Hide();

		WorldObjectUserData data = new WorldObjectUserData();
		// Data from the hidden object is read into the shown one, so a load must carry the hidden
		// state across.
		hidden.WriteUserData(ref data);
		shown.ReadUserData(data);

		// The default of true means a false result can only come from what was written.
		Assert.False(data.GetData("isVisible", true));
		Assert.False(shown.IsVisible);
	}

	[Fact]
	public void MovedAndTurnedObject_BoundsAreItsCollidersWorldBox()
	{
		GameObject go = new GameObject("Box");
		go.transform.position = new Vector3(10f, 0f, 4f);
		// The 45 degree turn makes the world box differ from the local one, so matching proves the
		// bounds follow rotation.
		go.transform.rotation = Quaternion.Euler(0f, 45f, 0f);
		Collider collider = go.AddComponent<Collider>();
		PlainWorldObject box = go.AddComponent<PlainWorldObject>();

		Assert.Equal(collider.bounds.min, box.WorldMin);
		Assert.Equal(collider.bounds.max, box.WorldMax);
	}

	[Fact]
	public void NewVariationOfADecorationWithTwo_ShowsTheDecorateEffectOnce()
	{
		BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
		AudioObject sound = ScriptableObject.CreateInstance<AudioObject>();
		DecorationEffectContainer effect = new GameObject("Effect").AddComponent<DecorationEffectContainer>();
		typeof(DecorationEffectContainer).GetField("decorateAudio", flags).SetValue(effect, sound);
		Decoration decoration = new Decoration();
		typeof(Decoration).GetField("effectContainer", flags).SetValue(decoration, effect);
		typeof(Decoration).GetField("variations", flags).SetValue(decoration, new Decoration.Variation[] {
			new Decoration.Variation { enabled = true, gameObject = new GameObject("Plain"), item = CatScene.Item(15101, 0) },
			new Decoration.Variation { enabled = true, gameObject = new GameObject("Fancy"), item = CatScene.Item(15102, 0) } });

		// Switches from the first variation to the second by its item id.
		decoration.SetCurrentVariation(15102, null, true);

		// Exactly one audio component may be playing the decorate sound.
		Assert.Single(UnityEngine.Object.FindObjectsOfType<AudioObjectComponent>(), c => c.CurrentAudioObject == sound);
	}

	[Fact]
	public void RecordValueChange_ReachesTheRunningGraphNormalized()
	{
		CatScene scene = CatScene.Build();
		scene.Cat.GetComponent<StateMachine.StateMachineBehaviour>().SetStateMachine(Resources.Load<StateMachine.StateMachine>("StateMachines/CatBox"));
		// Running a tenth of a second lets the state machine start before the record changes.
		CatScene.Run(0.1f);

		scene.Record.WellBeing = 30;
		scene.Record.Hygiene = 40;
		scene.Record.Fun = 60;
		scene.Record.Health = 70;

		float value;
		string[] names = { "WellBeing", "Hygiene", "Fun", "Health" };
		// Each record value out of 100 maps to a fraction, e.g. 30 to 0.3; comparison is to 4
		// decimal places.
		float[] expected = { 0.3f, 0.4f, 0.6f, 0.7f };
		for (int i = 0; i < names.Length; i++)
		{
			Assert.True(scene.Cat.Statemachine.TryGetFloat(names[i], out value));
			Assert.Equal(expected[i], value, 4);
		}
	}

	[Fact]
	public void RoomsCat_AssignedAgainOrRemoved_LeavesOneOrNoBoardHandlerOnItsRecord()
	{
		CatScene scene = CatScene.Build();
		FieldInfo wellBeingEvent = typeof(CatRecord).GetField("OnWellBeingChanged", BindingFlags.Instance | BindingFlags.NonPublic);
		// Counts only delegates on the private event whose target is the cat box, ignoring other
		// subscribers.
		Func<int> boardHandlers = () => Array.FindAll(((Delegate)wellBeingEvent.GetValue(scene.Record)).GetInvocationList(), d => ReferenceEquals(d.Target, scene.CatBox)).Length;

		scene.CatBox.Cat = scene.Cat;
		Assert.Equal(1, boardHandlers());

		// Clearing the cat must remove the box's handler, not leave a stale one.
		scene.CatBox.Cat = null;
		Assert.Equal(0, boardHandlers());
	}

	[Fact]
	public void GetCatBoxAction_ForACatWithoutARoom_FinishesAndStoresNothing()
	{
		CatScene scene = CatScene.Build();
		// The record names catBoxId 9; the test expects the action to find no room for it.
		scene.Cat.UpdateRecord(JsonUtility.FromJson<CatRecord>("{\"name\":\"Stray\",\"catBoxId\":9}"));

		StateMachine.Action.CatAgentGetCatBox action = ScriptableObject.CreateInstance<StateMachine.Action.CatAgentGetCatBox>();
		action.gameObject = ScriptableObject.CreateInstance<StateMachine.ObjectParameter>();
		action.gameObject.Value = scene.Cat.gameObject;
		action.storeObject = ScriptableObject.CreateInstance<StateMachine.ObjectParameter>();
		action.OnEnter();

		Assert.True(action.IsFinished);
		Assert.Null(action.storeObject.Value);
	}

	[Fact]
	public void MovementSounds_FollowSpeedAndKeepTheClipsVolume()
	{
		CatScene scene = CatScene.Build();
		AudioObject walk = ScriptableObject.CreateInstance<AudioObject>();
		AudioObject run = ScriptableObject.CreateInstance<AudioObject>();
		JsonUtility.FromJsonOverwrite("{\"volume\":0.8,\"loop\":true}", walk);
		JsonUtility.FromJsonOverwrite("{\"volume\":0.8,\"loop\":true}", run);
		BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
		typeof(CatAudio).GetField("walkingWoodAudio", flags).SetValue(scene.Cat.Audio, walk);
		typeof(CatAudio).GetField("runningWoodAudio", flags).SetValue(scene.Cat.Audio, run);
		// Finds the audio component playing the given clip and reads its live volume.
		Func<AudioObject, float> volume = sound => Array.Find(UnityEngine.Object.FindObjectsOfType<AudioObjectComponent>(), c => c.CurrentAudioObject == sound).audio.volume;

		// a little faster than the walk: the run loop sounds softly, the walk is silent
		scene.Cat.Audio.SetMovement(true, 0.6f, "GroundWood");
		Assert.Equal(0f, volume(walk), 4);
		// Both clips have volume 0.8, so 0.16 is a fifth of it; at speed 0.25 the walk plays at
		// half, 0.4.
		Assert.Equal(0.16f, volume(run), 4);

		scene.Cat.Audio.SetMovement(true, 0.25f, "GroundWood");
		Assert.Equal(0.4f, volume(walk), 4);
		Assert.Equal(0f, volume(run), 4);
	}

	[Fact]
	public void DayEnd_CatOutWalking_IsPutHomeAndStays()
	{
		CatScene.AddManager<World>();
		CatScene scene = CatScene.Build();
		// Sends the cat six units away; after 0.2 seconds it is still under way.
		scene.Cat.SteerTowards(scene.Cat.transform.position + new Vector3(6f, 0f, 0f), true, null);
		CatScene.Run(0.2f);
		Assert.True(scene.Cat.IsSteering);

		scene.Cat.OnDayEnded();
		CatScene.Run(1f);

		// The day's end must stop the steering and leave the cat within 0.1 of its box, in the
		// CatBox state.
		Assert.Equal(CatState.CatBox, scene.Cat.CurrentCatState);
		Assert.False(scene.Cat.IsSteering);
		Assert.True(Vector3.Distance(scene.CatBox.transform.position, scene.Cat.transform.position) < 0.1f);
		Assert.Empty(Engine.Exceptions);
	}
}
