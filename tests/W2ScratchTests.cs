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
			game.Run(c);
		}
		foreach (Exception e in Engine.Exceptions) output.WriteLine("EXC " + e);
		File.WriteAllText("/tmp/w2scratch/out.txt", output.ToString());
		Engine.Quit();
	}
}
