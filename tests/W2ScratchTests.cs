using System;
using System.IO;
using CatHotel;
using GameStart;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class W2ScratchTests
{
	private readonly ITestOutputHelper log;
	public W2ScratchTests(ITestOutputHelper log) { this.log = log; }

	[Fact]
	public void Explore()
	{
		Scenes.Boot(Path.Combine(Path.GetTempPath(), "W2-" + Guid.NewGuid().ToString("N")));
		PlayerPrefs.SetInt("Tutorial.Step", (int)TutorialStep.Finished);
		StringWriter output = new StringWriter();
		Game game = new Game(output);
		foreach (string c in File.ReadAllLines("/tmp/w2scratch/cmds.txt"))
		{
			output.WriteLine("> " + c);
			if (c.StartsWith("!credits")) { LocalPlayer.Instance.AddCredits(int.Parse(c.Substring(9)), false); continue; }
			if (c.StartsWith("!state")) { output.WriteLine("stars " + LocalPlayer.Instance.Record.HotelStars + " credits " + LocalPlayer.Instance.Record.Credits + " level " + LocalPlayer.Instance.Record.Level + " xp " + LocalPlayer.Instance.Record.XP + " days " + LocalPlayer.Instance.Record.DaysPlayed + " cats " + LocalPlayer.Instance.Record.ActiveCats.Count + " box2 " + SceneKit.Find("World/CatBox2").activeSelf); continue; }
			if (c == "!own") { var m = CatHotel.MiniGames.MiniGameItemManager.Instance; LocalPlayer.Instance.Record.AddItems(m.TeaserItems[0], 1); LocalPlayer.Instance.Record.AddItems(m.LaserpointerItems[0], 1); LocalPlayer.Instance.Record.AddItems(m.SmasherItems[0], 1); continue; }
			if (c == "!cat") { var r = CatBox.FindCatBoxWithId(1).Cat.Record; output.WriteLine("fun " + r.Fun + " energy " + r.Energy + " state " + CatBox.FindCatBoxWithId(1).Cat.CurrentCatState + " mg " + (CatHotel.MiniGames.MiniGameManager.Instance.CurrentMiniGame == null ? "none" : CatHotel.MiniGames.MiniGameManager.Instance.CurrentMiniGame.GetType().Name)); continue; }
			if (c.StartsWith("!hits ")) { GameObject go = SceneKit.Find(c.Substring(6)); Vector2 pt; Finger.ScreenPoint(go, out pt); Camera uc = UICamera.FindCameraForLayer(5).cachedCamera; output.WriteLine("pos " + go.transform.position + " pt " + pt); foreach (RaycastHit h in Physics.RaycastAll(uc.ScreenPointToRay(new Vector3(pt.x, pt.y, 0)), 1000f, 1 << 5)) output.WriteLine("  hit " + SceneKit.PathOf(h.collider.transform) + " " + h.distance); continue; }
			if (c.StartsWith("!lis ")) { GameObject go = SceneKit.Find(c.Substring(5)); var l = go.GetComponent<UIEventListener>(); output.WriteLine("listener " + (l == null ? "none" : (l.onClick == null ? "no click" : l.onClick.Method.Name)) + " cur " + MenuManager.Instance.currentMenu); continue; }
			if (c == "!play") { var p = CatHotel.MiniGames.MiniGameManager.GetMiniGame<CatHotel.MiniGames.MiniGamePlay>(); output.WriteLine("playstate " + p.CurrentPlayState + " sub " + (p.CurrentSubMiniGame == null ? "none" : p.CurrentSubMiniGame.GetType().Name + " " + p.CurrentSubMiniGame.CurrentState)); continue; }
			if (c.StartsWith("!xp ")) { output.WriteLine("result " + LocalPlayer.Instance.Record.AddExperience(int.Parse(c.Substring(4)), true)); continue; }
			if (c == "!teaser") { var t = CatHotel.MiniGames.MiniGameManager.GetMiniGame<CatHotel.MiniGames.MiniGamePlayTeaser>(); foreach (var f in new[]{"tricksDone","tricksSucceeded","waitingForAnimation","currentTrick","stroke"}) { var fi = t.GetType().GetField(f, System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.NonPublic); var v = fi.GetValue(t); output.WriteLine(f + "=" + (v is System.Collections.Generic.List<Vector2> l ? l.Count.ToString() : (v == null ? "null" : v.ToString()))); } output.WriteLine("touches " + InputHelper.TouchCount); continue; }
			if (c == "!trig") { var an = CatBox.FindCatBoxWithId(1).Cat.GetComponent<Animator>(); var hs = (System.Collections.Generic.HashSet<int>)typeof(Animator).GetField("triggers", System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.NonPublic).GetValue(an); output.WriteLine("triggers " + string.Join(",", hs) + " fail=" + Animator.StringToHash("Fail")); var rec = new OneDollar(); rec.AddTemplate("V", new[]{new Vector2(0,100),new Vector2(50,0),new Vector2(100,100)}); var r = rec.Recognize(new[]{new Vector2(500,300),new Vector2(550,300),new Vector2(600,300),new Vector2(650,300),new Vector2(700,300)}); output.WriteLine("line score " + r.Score); continue; }
			game.Run(c);
		}
		foreach (Exception e in Engine.Exceptions) output.WriteLine("EXC " + e);
		File.WriteAllText("/tmp/w2scratch/out.txt", output.ToString());
		Engine.Quit();
	}
}
