/*
 * Exercises the player record's save and load, its merge with another record, and buying without
 * enough credits. The constructor wipes the data folder, resets the engine there and adds a
 * GlobalQuestManager before the LocalPlayer, so the player is created with the quest manager
 * present. Items are made with only an id and a price filled from JSON. Cats come with a fixed
 * mission, properties and the CatVariations/4 resource.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CatHotel;
using UnityEngine;
using Xunit;

public class PlayerRecordTests
{
	private readonly LocalPlayer player;

	public PlayerRecordTests()
	{
		string dataPath = Path.Combine(Path.GetTempPath(), "PlayerRecordTests");
		if (Directory.Exists(dataPath))
		{
			Directory.Delete(dataPath, true);
		}
		Engine.Reset(dataPath);
		new GameObject("GlobalQuestManager").AddComponent<GlobalQuestManager>();
		player = new GameObject("LocalPlayer").AddComponent<LocalPlayer>();
	}

	/// <summary>
	/// The JSON overwrite sets only id and price; for example, id 1201 and price 100 give
	/// {"id":1201,"price":100}.
	/// </summary>
	private static SerializableItem Item(int id, int price)
	{
		var item = ScriptableObject.CreateInstance<SerializableItem>();
		JsonUtility.FromJsonOverwrite("{\"id\":" + id + ",\"price\":" + price + "}", item);
		return item;
	}

	private static CatRecord Cat()
	{
		var mission = new MissionRecord();
		mission.missionId = 3;
		mission.missionDays = 2;
		mission.owner = new OwnerRecord(1, "Owner.Name.1");
		mission.missionTargetValues = new List<MissionTargetMapping>();
		var properties = new CatProperties();
		properties.favoriteToy = CatToyType.Teaser;
		properties.wellBeing = 40;
		properties.energy = 90;
		var cat = new CatRecord();
		cat.Initialize("Cat.Name.Female.25", Gender.Female, Resources.Load<CatVariation>("CatVariations/4"), null, mission, properties);
		return cat;
	}

	[Fact]
	public void SavedRecordLoadsBackEqual()
	{
		SerializableItem carpet = Item(1201, 100);
		PlayerRecord record = player.Record;
		record.AddCredits(750);
		record.AddExperience(60);
		record.AddItems(carpet, 1);
		record.AddCat(Cat());
		var userData = new WorldObjectUserData();
		userData.SetData("feedingBowlState", 1);
		userData.SetData("isVisible", false);
		var objectData = new WorldObjectData();
		objectData.instanceId = 7;
		objectData.userData = userData;
		// Replaces the world's static objects with one whose user data holds an int and a bool, so
		// both value kinds are checked after loading.
		record.WorldData.staticWorldObjects = new[] { objectData };

		player.SavePlayer();
		bool loaded = false;
		// Loads what SavePlayer wrote; loaded is checked below, so the callback must have run
		// before LoadRecord returns.
		player.LoadRecord(() => loaded = true);

		PlayerRecord back = player.Record;
		Assert.True(loaded);
		// A new record object, so the values below come from the saved data and not from the old
		// instance.
		Assert.NotSame(record, back);
		Assert.Equal(750, back.Credits);
		Assert.Equal(60, back.XP);
		Assert.Equal(1, back.DecorationInventory.Count(carpet));
		CatRecord cat = Assert.Single(back.ActiveCats);
		Assert.Equal("Cat.Name.Female.25", cat.Name);
		// Cat() never sets the type; Ragdoll comes from the loaded variation 4.
		Assert.Equal(CatType.Ragdoll, cat.Type);
		Assert.Equal(4, cat.Variation.Id);
		Assert.Equal(3, cat.MissionRecord.missionId);
		Assert.Equal(40, cat.WellBeing);
		Assert.Equal(CatToyType.Teaser, cat.FavoriteToy);
		WorldObjectData savedObject = Assert.Single(back.WorldData.staticWorldObjects);
		Assert.Equal(7, savedObject.instanceId);
		Assert.Equal(1, savedObject.userData.GetData<int>("feedingBowlState", 0));
		// Read back as object: the stored false must come back, not the default true.
		Assert.Equal(false, savedObject.userData.GetData<object>("isVisible", true));
	}

	[Fact]
	public void MergeKeepsLargerCreditsAndAddsMissingInventory()
	{
		SerializableItem carpet = Item(1201, 100);
		SerializableItem bowl = Item(1301, 50);
		var itemSystem = new GameObject("ItemSystem").AddComponent<ItemSystem>();
		// ItemSystem's private items array gets both items, so both are known to it during the
		// merge.
		typeof(ItemSystem).GetField("items", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(itemSystem, new[] { carpet, bowl });

		PlayerRecord local = player.Record;
		local.AddCredits(100);
		local.AddItems(carpet, 1);
		var cloud = new PlayerRecord();
		cloud.AddCredits(300);
		cloud.AddItems(carpet, 1);
		cloud.AddItems(bowl, 1);

		// Credits take the larger of 100 and 300; the carpet both records own stays at 1, and the
		// bowl only the cloud has is added.
		local.MergeRecord(cloud);

		Assert.Equal(300, local.Credits);
		Assert.Equal(1, local.DecorationInventory.Count(carpet));
		Assert.Equal(1, local.DecorationInventory.Count(bowl));
	}

	[Fact]
	public void BuyingWithoutEnoughCreditsChangesNothing()
	{
		SerializableItem carpet = Item(1201, 100);
		player.Record.AddCredits(60);

		// 60 credits against a price of 100.
		PurchaseResult result = player.PurchaseItem(carpet);

		Assert.Equal(PurchaseResult.NotEnoughCredits, result);
		Assert.Equal(60, player.Record.Credits);
		Assert.False(player.OwnsItem(carpet));
	}
}
