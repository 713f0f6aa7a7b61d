using System;
using UnityEngine;

namespace GameStart
{
	/// <summary>
	/// Starts the game (the Loader scene, then Main) and plays the player's commands from standard
	/// input, one a line, until quit or the end of the input.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			Scenes.Boot();
			Game game = new Game(Console.Out);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (!game.Run(line))
				{
					break;
				}
			}
			Engine.Quit();
			return 0;
		}
	}
}
