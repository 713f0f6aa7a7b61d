/*
 * Checks global quest progress and its reward, and mission rewards by star rating. The constructor
 * wipes the data folder and creates the managers the quest and mission code uses. It then builds
 * one quest in code: id 2, a 500 credit reward and a single target of three pets, set into the
 * quest manager's private list by reflection. QuestDialog builds the quest dialog from empty child
 * objects through FillReferences, so finishing a quest has UI to show without a scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CatHotel;
using CatHotel.UI;
using UnityEngine;
using Xunit;

public class QuestAndMissionTests
{
	private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	private readonly LocalPlayer player;
	private readonly GlobalQuestManager quests;
	private readonly GlobalQuest petQuest;

	public QuestAndMissionTests()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "QuestAndMissionTests");
		if (Directory.Exists(dataPath))
		{
			Directory.Delete(dataPath, true);
		}
		Engine.Reset(dataPath);
		new GameObject("TutorialManager").AddComponent<TutorialManager>();
		new GameObject("MenuManager").AddComponent<MenuManager>();
		new GameObject("Achievements").AddComponent<CatHotelAchievementsManager>();
		quests = new GameObject("GlobalQuestManager").AddComponent<GlobalQuestManager>();
		player = new GameObject("LocalPlayer").AddComponent<LocalPlayer>();

		var petCat = ScriptableObject.CreateInstance<GlobalQuestTargetPetCat>();
		JsonUtility.FromJsonOverwrite("{\"amount\":3}", petCat);
		petQuest = ScriptableObject.CreateInstance<GlobalQuest>();
		JsonUtility.FromJsonOverwrite("{\"id\":2,\"creditsReward\":500}", petQuest);
		Set(petQuest, "targets", new GlobalQuestTarget[] { petCat });
		Set(quests, "globalQuests", new[] { petQuest });
	}

	/// <summary>
	/// Searches each type from the object's own up through its bases with DeclaredOnly, so a
	/// private field of a base class is found; an unknown name throws ArgumentException carrying
	/// the field name.
	/// </summary>
	private static void Set(object target, string field, object value)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, Fields | BindingFlags.DeclaredOnly);
			if (f != null)
			{
				f.SetValue(target, value);
				return;
			}
		}
		throw new ArgumentException(field);
	}

	/// <summary>
	/// Gives each empty GameObject or component field of the component a child object of that type.
	/// </summary>
	private static void FillReferences(Component component)
	{
		// Stops at MonoBehaviour, so only fields declared by the component's own classes are
		// filled.
		for (Type t = component.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
			{
				bool reference = f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType);
				// Skips non-references, abstract field types that AddComponent cannot create, and
				// fields that already hold a live object; the as-cast plus Unity's bool operator
				// treats destroyed objects as empty.
				if (!reference || f.FieldType.IsAbstract || f.GetValue(component) as UnityEngine.Object)
				{
					continue;
				}
				var child = new GameObject(f.Name);
				child.transform.parent = component.transform;
				object value = child;
				// Transform fields take the child's own transform, since a GameObject cannot get a
				// second Transform.
				if (f.FieldType == typeof(Transform))
				{
					value = child.transform;
				}
				else if (f.FieldType != typeof(GameObject))
				{
					value = child.AddComponent(f.FieldType);
				}
				f.SetValue(component, value);
			}
		}
	}

	private UIGlobalQuestDialog QuestDialog()
	{
		var dialog = new GameObject("UIGlobalQuestDialog").AddComponent<UIGlobalQuestDialog>();
		FillReferences(dialog);
		var container = new GameObject("TargetContainer").AddComponent<UIGlobalQuestTargetContainer>();
		FillReferences(container);
		// The filled container replaces the one FillReferences made and sits under a Grid whose
		// transform becomes the dialog's grid.
		Set(dialog, "targetContainer", container.gameObject);
		var grid = new GameObject("Grid").AddComponent<UIGrid>();
		container.transform.parent = grid.transform;
		Set(dialog, "grid", grid.transform);
		return dialog;
	}

	[Fact]
	public void PetQuestFinishesAfterTheRightNumberOfPets()
	{
		player.Record.StartGlobalQuest(petQuest);
		GlobalQuestTargetRecord target = player.Record.CurrentGlobalQuest.targetRecords[0];
		int finishedEvents = 0;
		quests.OnQuestTargetFinished += () => finishedEvents++;

		// Two pets from cat box 1 and one CatsSupplied value: only the pets count, giving 2 of 3.
		quests.ProcessValueChange(GlobalQuestTargetType.PetXTimes, 1, 1, "CatBox1");
		quests.ProcessValueChange(GlobalQuestTargetType.PetXTimes, 1, 1, "CatBox1");
		quests.ProcessValueChange(GlobalQuestTargetType.CatsSupplied, 1, 1, "Food");
		Assert.False(target.IsFinished);
		Assert.False(player.Record.CurrentGlobalQuest.IsFinished);
		Assert.Equal(0, finishedEvents);

		// The third pet reaches the amount of 3, so the target and the quest finish and the event
		// fires once.
		quests.ProcessValueChange(GlobalQuestTargetType.PetXTimes, 1, 1, "CatBox1");
		Assert.True(target.IsFinished);
		Assert.True(player.Record.CurrentGlobalQuest.IsFinished);
		Assert.Equal(1, finishedEvents);
	}

	[Fact]
	public void FinishedQuestPaysItsRewardOnce()
	{
		QuestDialog();
		player.Record.StartGlobalQuest(petQuest);
		for (int i = 0; i < 3; i++)
		{
			// Three pets from cat box 2 finish the quest's only target.
			quests.ProcessValueChange(GlobalQuestTargetType.PetXTimes, 1, 2, "CatBox2");
		}

		// Checked twice with frames between, and credits end at 500, not 1000: the reward is paid
		// only once and the quest is cleared.
		quests.CheckGlobalQuestProgress();
		Engine.Run(2f);
		quests.CheckGlobalQuestProgress();
		Engine.Run(2f);

		Assert.Equal(500, player.Record.Credits);
		Assert.True(player.Record.HasFinishedGlobalQuest(petQuest));
		Assert.Null(player.Record.CurrentGlobalQuest);
	}

	[Fact]
	public void MissionRewardFollowsTheStarRating()
	{
		var missions = new GameObject("MissionManager").AddComponent<MissionManager>();
		// Well-being 40 against the target of 80 earns the three-star reward; 80 of 80 earns the
		// five-star one.
		Assert.Equal(missions.ThreeStarReward.Credits, FinishStay(40));
		Assert.Equal(missions.FiveStarReward.Credits, FinishStay(80));
	}

	/// <summary>
	/// Finishes the stay of a cat whose one target is well-being 80, and gives the credits it paid.
	/// </summary>
	private int FinishStay(int wellBeing)
	{
		var mission = new MissionRecord();
		mission.missionTarget = CatPropertyType.WellBeing;
		var target = new MissionTargetMapping();
		target.target = CatPropertyType.WellBeing;
		target.value = 80;
		mission.missionTargetValues = new List<MissionTargetMapping> { target };
		var properties = new CatProperties();
		properties.wellBeing = wellBeing;
		var cat = new CatRecord();
		// Created with no variation; only the mission and well-being matter to the reward.
		cat.Initialize("Cat.Name.Male.19", Gender.Male, null, null, mission, properties);
		player.Record.AddCat(cat);

		int before = player.Record.Credits;
		// FinishMission takes the cat off the active list; the change in credits is what it paid.
		player.FinishMission(cat, new MissionResult(cat));
		Assert.DoesNotContain(cat, player.Record.ActiveCats);
		return player.Record.Credits - before;
	}
}
