using System;
using System.IO;
using CatHotel;
using GameStart;
using UnityEngine;
using Xunit;

public class W3ScratchTests
{
	[Fact]
	public void Explore()
	{
		string path = Path.Combine(Path.GetTempPath(), "w3-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		File.WriteAllText(Path.Combine(path, "PlayerPrefs.json"), "{\"int\":{\"Tutorial.Step\":31,\"FirstAppStart\":0},\"float\":{},\"string\":{}}");
		Scenes.Boot(path);
		StringWriter output = new StringWriter();
		Game game = new Game(output);
		game.Run("wait 3");
		LocalPlayer.Instance.AddCredits(400, false);
		foreach (string c in File.ReadAllLines("/tmp/w3/cmds.txt"))
		{
			output.WriteLine("> " + c);
			if (c.StartsWith("sendclick "))
			{
				SceneKit.Find(c.Substring(10)).SendMessage("OnClick");
				continue;
			}
			if (c == "dump")
			{
				foreach (Transform t in SceneKit.Find("UI Root/CustomizationMenu/itemGrid").GetComponentsInChildren<Transform>(true)) output.WriteLine("grid " + t.name + " " + t.gameObject.activeSelf);
				foreach (Transform t in SceneKit.Find("World/CatRoom").GetComponentsInChildren<Transform>(true)) output.WriteLine("room " + t.name + " " + t.gameObject.activeSelf);
				continue;
			}
			game.Run(c);
		}
		output.WriteLine("credits " + LocalPlayer.Instance.Record.Credits);
		foreach (Exception e in Engine.Exceptions) output.WriteLine("EXC " + e);
		File.WriteAllText("/tmp/w3/out.txt", output.ToString());
		Engine.Quit();
	}
}
