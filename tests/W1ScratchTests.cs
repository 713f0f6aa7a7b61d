using System;
using System.IO;
using CatHotel;
using GameStart;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class W1ScratchTests
{
	private readonly ITestOutputHelper log;
	public W1ScratchTests(ITestOutputHelper log) { this.log = log; }

	[Fact]
	public void Explore()
	{
		string path = Path.Combine(Path.GetTempPath(), "w1-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		File.WriteAllText(Path.Combine(path, "PlayerPrefs.json"), "{\"int\":{\"FirstAppStart\":0},\"float\":{},\"string\":{}}");
		Scenes.Boot(path);
		StringWriter output = new StringWriter();
		Game game = new Game(output);
		game.Run("wait 3");
		for (int i = 0; i < 100 && !SceneKit.Find("UI Root/UIMessageBoxYesNo/root/acceptButton").activeInHierarchy; i++) game.Run("wait 0.1");
		game.Run("click UI Root/UIMessageBoxYesNo/root/acceptButton");
		game.Run("wait 2");
		game.Run("wait 3");
		LocalPlayer.Instance.Record.AddCredits(LocalPlayer.Instance.GetNextStarPrice());
		LocalPlayer.Instance.BuyHotelStar();
		MissionManager.Instance.OnDayStarted();
		foreach (string c in File.ReadAllLines("/tmp/w1/cmds.txt"))
		{
			output.WriteLine("> " + c);
			game.Run(c);
		}
		output.WriteLine("free " + MissionManager.FindFreeBoxes().Count + " stars " + LocalPlayer.Instance.Record.HotelStars + " pending " + MissionManager.Instance.CheckInPending + " mission " + MissionManager.Instance.GetRandomMission(LocalPlayer.Instance.Record, new System.Collections.Generic.List<Mission>()));
		foreach (CatBox b in UnityEngine.Object.FindObjectsOfType<CatBox>()) output.WriteLine("box " + b.Id + " unlocked " + b.IsUnlocked + " empty " + b.IsEmpty);
		for (int i = 0; i < World.Instance.transform.childCount; i++) { Transform t = World.Instance.transform.GetChild(i); output.WriteLine("child " + t.name + " active " + t.gameObject.activeSelf + " " + t.gameObject.activeInHierarchy); }
		foreach (CatAgent c in UnityEngine.Object.FindObjectsOfType<CatAgent>()) output.WriteLine("cat " + c.Record.Name + " box " + c.Record.catBoxId + " state " + c.CurrentCatState + " checkin " + c.Record.CheckInComplete + " at " + c.transform.position + " screen " + Camera.main.WorldToScreenPoint(c.GetComponent<Collider>().bounds.center) + " cam " + Camera.main.transform.position + " fwd " + Camera.main.transform.forward + " col " + c.GetComponent<Collider>().bounds);
		foreach (Exception e in Engine.Exceptions) output.WriteLine("EXC " + e);
		File.WriteAllText("/tmp/w1/out.txt", output.ToString());
		Engine.Quit();
	}
}
