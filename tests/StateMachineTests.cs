using System;
using System.Collections.Generic;
using System.Reflection;
using CatHotel;
using UnityEngine;
using Xunit;

/// <summary>
/// A cat living in cat box 1 (feeding bowl, drinking bowl, basket), built in code the way the scene
/// holds them: every null serialized reference to a component or GameObject gets a child object of
/// that type named after the field.
/// </summary>
internal sealed class CatScene
{
	public CatBox CatBox;
	public FeedingBowl FeedingBowl;
	public DrinkingBowl DrinkingBowl;
	public CatAgent Cat;
	public CatRecord Record;

	/// <summary>
	/// The items decorate the feeding bowl, drinking bowl and litter box (their default
	/// variations); without them the decorations stay empty.
	/// </summary>
	public static CatScene Build(int energy = 80, SerializableItem feedingItem = null, SerializableItem drinkingItem = null, SerializableItem litterItem = null)
	{
		CatScene scene = new CatScene();

		// the player's record unlocks box 1
		if (!LocalPlayer.Instance)
			AddManager<LocalPlayer>();

		GameObject box = new GameObject("CatBox1");
		box.SetActive(false);
		scene.CatBox = box.AddComponent<CatBox>();
		JsonUtility.FromJsonOverwrite("{\"id\":1}", scene.CatBox);
		Decorate(scene.CatBox, "feedingBowlDecoration", feedingItem, null);
		Decorate(scene.CatBox, "drinkingBowlDecoration", drinkingItem, null);
		if (litterItem)
		{
			GameObject litter = new GameObject("LitterBox");
			litter.transform.parent = box.transform;
			litter.AddComponent<LitterBox>();
			Decorate(scene.CatBox, "litterBoxDecoration", litterItem, litter);
		}
		GameObject feeding = new GameObject("FeedingBowl");
		feeding.transform.parent = box.transform;
		feeding.transform.position = new Vector3(3f, 0f, 1f);
		scene.FeedingBowl = feeding.AddComponent<FeedingBowl>();
		GameObject drinking = new GameObject("DrinkingBowl");
		drinking.transform.parent = box.transform;
		drinking.transform.position = new Vector3(-3f, 0f, 1f);
		scene.DrinkingBowl = drinking.AddComponent<DrinkingBowl>();
		FillReferences(box, 2);
		box.SetActive(true);

		GameObject cat = new GameObject("Cat");
		cat.SetActive(false);
		cat.AddComponent<Animator>();
		cat.AddComponent<NavMeshAgent>();
		cat.AddComponent<Collider>();
		scene.Cat = cat.AddComponent<CatAgent>();
		cat.AddComponent<CatAnimation>();
		cat.AddComponent<CatAudio>();
		cat.AddComponent<CatEffects>();
		cat.AddComponent<CatUI>();
		cat.AddComponent<CatStatemachine>();
		cat.AddComponent<StateMachine.StateMachineBehaviour>();
		FillReferences(cat, 2);
		cat.SetActive(true);

		scene.Record = JsonUtility.FromJson<CatRecord>("{\"name\":\"Tiger\",\"catBoxId\":1,\"wellBeing\":50,\"hygiene\":50,\"fun\":50,\"health\":50,\"energy\":" + energy + ",\"missionRecord\":{\"missionDays\":3}}");
		scene.Cat.UpdateRecord(scene.Record);
		return scene;
	}

	private static void Decorate(CatBox box, string field, SerializableItem item, GameObject variationObject)
	{
		if (!item)
			return;
		BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
		object decoration = typeof(CatBox).GetField(field, flags).GetValue(box);
		typeof(Decoration).GetField("defaultVariation", flags).SetValue(decoration, item);
		Decoration.Variation variation = new Decoration.Variation { enabled = true, gameObject = variationObject, item = item };
		typeof(Decoration).GetField("variations", flags).SetValue(decoration, new Decoration.Variation[] { variation });
	}

	/// <summary>
	/// A scene manager on its own object; a singleton runs its one-time set-up again (the engine
	/// was reset since the last test made one).
	/// </summary>
	public static T AddManager<T>(bool activate = true) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		T component = go.AddComponent<T>();
		for (Type t = typeof(T); t != null; t = t.BaseType)
		{
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(MonoBehaviourSingleton<>))
				t.GetProperty("IsInitialized").GetSetMethod(true).Invoke(null, new object[] { false });
		}
		FillReferences(go, 2);
		if (activate)
			go.SetActive(true);
		return component;
	}

	/// <summary>
	/// A decoration item with a WellBeing bonus.
	/// </summary>
	public static SerializableItem Item(int id, int wellBeingBonus)
	{
		SerializableItem item = ScriptableObject.CreateInstance<SerializableItem>();
		JsonUtility.FromJsonOverwrite("{\"id\":" + id + ",\"bonusEffect\":true,\"bonusValues\":{\"data\":[{\"target\":\"WellBeing\",\"value\":" + wellBeingBonus + "}]}}", item);
		return item;
	}

	/// <summary>
	/// Gives each null serialized Component/GameObject field of the object's components a child
	/// object of that type, down to depth levels of children.
	/// </summary>
	public static void FillReferences(GameObject go, int depth)
	{
		if (depth <= 0)
			return;

		foreach (Component component in go.GetComponents<Component>())
		{
			for (Type t = component.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsNotSerialized || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
						continue;
					Type type = field.FieldType;
					bool isComponent = typeof(Component).IsAssignableFrom(type) && !type.IsAbstract;
					if (!isComponent && type != typeof(GameObject))
						continue;
					UnityEngine.Object value = field.GetValue(component) as UnityEngine.Object;
					if (value)
						continue;

					GameObject child = new GameObject(field.Name);
					child.transform.parent = go.transform;
					child.transform.localPosition = Vector3.zero;
					if (isComponent)
					{
						Component added = type == typeof(Transform) ? child.transform : child.AddComponent(type);
						field.SetValue(component, added);
						// scripts in the scene that take input (drag items, buttons) carry a collider
						if (added is MonoBehaviour)
							child.AddComponent<Collider>();
					}
					else
					{
						field.SetValue(component, child);
						child.AddComponent<Collider>();
					}
					FillReferences(child, depth - 1);
				}
			}
		}
	}

	public static void Run(float seconds, Func<bool> until = null)
	{
		float end = Time.time + seconds;
		while (Time.time < end)
		{
			Engine.Step();
			if (until != null && until())
				return;
		}
	}
}

public class StateMachineTests
{
	public StateMachineTests()
	{
		Engine.Reset();
	}

	[Fact]
	public void WanderGraphWithFeedingSet_CatGoesToItsFeedingBowlAndEats()
	{
		CatScene scene = CatScene.Build();
		StateMachine.StateMachineBehaviour runner = scene.Cat.GetComponent<StateMachine.StateMachineBehaviour>();
		runner.SetStateMachine(Resources.Load<StateMachine.StateMachine>("StateMachines/Wander"));
		CatScene.Run(1f);

		runner.executingStateMachine.SetParameter("Feeding", true);
		CatScene.Run(20f, () => scene.Cat.CurrentAction == CatActionType.Eat);

		Assert.Equal(CatActionType.Eat, scene.Cat.CurrentAction);
		Assert.True(Vector3.Distance(scene.Cat.transform.position, scene.FeedingBowl.transform.position) < 0.3f);

		// after eating the graph clears Feeding and the cat goes on wandering
		CatScene.Run(10f, () => scene.Cat.CurrentAction != CatActionType.Eat);
		bool feeding;
		Assert.True(scene.Cat.Statemachine.TryGetBool("Feeding", out feeding));
		Assert.False(feeding);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void WanderGraphWithFleeSet_CatRunsAwayFromThePositionThenWandersAgain()
	{
		CatScene scene = CatScene.Build();
		StateMachine.StateMachineBehaviour runner = scene.Cat.GetComponent<StateMachine.StateMachineBehaviour>();
		runner.SetStateMachine(Resources.Load<StateMachine.StateMachine>("StateMachines/Wander"));
		CatScene.Run(1f);

		Vector3 scarer = scene.Cat.transform.position + Vector3.left;
		scene.Cat.Flee(scarer);
		CatScene.Run(0.1f);
		Assert.Equal("Flee", runner.executingStateMachine.CurrentState.name);

		CatScene.Run(10f, () => runner.executingStateMachine.CurrentState.name != "Flee");
		Assert.Equal("Wander", runner.executingStateMachine.CurrentState.name);
		Assert.True(Vector3.Distance(scene.Cat.transform.position, scarer) > 3.5f);
		bool flee;
		Assert.True(scene.Cat.Statemachine.TryGetBool("Flee", out flee));
		Assert.False(flee);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ConditionThatDoesNotHold_KeepsTheGraphInItsState()
	{
		CatScene scene = CatScene.Build();
		StateMachine.StateMachineBehaviour runner = scene.Cat.GetComponent<StateMachine.StateMachineBehaviour>();
		runner.SetStateMachine(Resources.Load<StateMachine.StateMachine>("StateMachines/CatBox"));

		// rested, nothing to eat or drink: every condition out of Idle fails
		CatScene.Run(3f);
		Assert.Equal("Idle", runner.executingStateMachine.CurrentState.name);

		runner.executingStateMachine.SetParameter("Drinking", true);
		CatScene.Run(0.5f);
		Assert.NotEqual("Idle", runner.executingStateMachine.CurrentState.name);
		Assert.Empty(Engine.Exceptions);
	}
}
