using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CatHotel;
using CatHotel.UI;
using GameStart;
using UnityEngine;
using Xunit;

public class ShopAndExtrasTests : IDisposable
{
	private readonly StringWriter output = new StringWriter();
	private Game game;

	public void Dispose()
	{
		Engine.Quit();
	}

	// The game started through the start's scenes, by a player who has finished the tutorial;
	// more saved prefs (ints and strings) may be given.
	private void Boot(Dictionary<string, object> prefs = null)
	{
		string path = Path.Combine(Path.GetTempPath(), "ShopAndExtrasTests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		StringBuilder ints = new StringBuilder("\"Tutorial.Step\":" + (int)TutorialStep.Finished + ",\"FirstAppStart\":0");
		StringBuilder strings = new StringBuilder();
		if (prefs != null)
		{
			foreach (KeyValuePair<string, object> p in prefs)
			{
				if (p.Value is int)
				{
					ints.Append(",\"" + p.Key + "\":" + p.Value);
				}
				else
				{
					strings.Append((strings.Length > 0 ? "," : "") + "\"" + p.Key + "\":\"" + p.Value + "\"");
				}
			}
		}
		File.WriteAllText(Path.Combine(path, "PlayerPrefs.json"), "{\"int\":{" + ints + "},\"float\":{},\"string\":{" + strings + "}}");
		Scenes.Boot(path);
		game = new Game(output);
		Run("wait 3");
	}

	private void Run(params string[] commands)
	{
		foreach (string command in commands)
		{
			game.Run(command);
		}
	}

	private static UIShopCard Card(int itemId)
	{
		foreach (UIShopCard card in SceneKit.Find("UI Root/ShopRoomMenu/shopGrid").GetComponentsInChildren<UIShopCard>())
		{
			if (card.GetItemID() == itemId)
			{
				return card;
			}
		}
		return null;
	}

	private static PlayerRecord SavedRecord()
	{
		return PlayerRecord.FromByteArray(Convert.FromBase64String(PlayerPrefs.GetString(LocalPlayer.RecordKey)));
	}

	[Fact]
	public void ShopCardBuysACarpetWithCredits()
	{
		Boot();
		LocalPlayer.Instance.AddCredits(400, false);
		SerializableItem carpet = ItemSystem.Instance.GetItem(21302);

		Run("click UI Root/GameView/shopButton", "wait 2", "click UI Root/ShopOverview/catRoomButton", "wait 2",
			"click UI Root/ShopRoomMenu/secondCategoryButton", "wait 2");
		Card(21302).SendMessage("OnClick");
		Run("wait 1");

		Assert.Equal(250, LocalPlayer.Instance.Record.Credits);
		Assert.True(LocalPlayer.Instance.OwnsItem(carpet));
		Assert.Equal(1, SavedRecord().DecorationInventory.Count(carpet));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void DecoratingTheCatRoomPutsTheOwnedCarpetInAndSavesIt()
	{
		Boot();
		LocalPlayer.Instance.Record.AddItems(ItemSystem.Instance.GetItem(21302), 1);

		Run("click UI Root/GameView/shopButton", "wait 2", "click UI Root/ShopOverview/catRoomButton", "wait 2",
			"click UI Root/ShopRoomMenu/decorateButton", "wait 3", "click UI Root/CustomizationMenu/nextItemCategoryButton", "wait 2");
		SceneKit.Find("UI Root/CustomizationMenu/itemGrid/21302").SendMessage("OnClick");
		Run("wait 1");

		Assert.True(SceneKit.Find("World/CatRoom/Carpet21302").activeSelf);
		Assert.False(SceneKit.Find("World/CatRoom/Carpet21301").activeSelf);
		int catRoomId = SceneKit.Find("World/CatRoom").GetComponent<CatRoom>().InstanceID;
		WorldObjectData saved = Array.Find(SavedRecord().WorldData.staticWorldObjects, o => o.instanceId == catRoomId);
		Assert.Equal(21302, saved.userData.GetData<int>("carpetDecoration", 0));
		Assert.Empty(Engine.Exceptions);
	}
}
