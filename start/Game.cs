using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace GameStart
{
	/// <summary>
	/// The player's commands, one a line (see README): each runs frames of the engine with the
	/// finger's touches, or prints the screen.
	/// </summary>
	public class Game
	{
		private readonly TextWriter output;

		public Game(TextWriter output)
		{
			this.output = output;
		}

		/// <summary>
		/// Runs one command line; false once the application has quit.
		/// </summary>
		public bool Run(string line)
		{
			string[] words = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
			{
				return !Engine.HasQuit;
			}
			try
			{
				Execute(words);
			}
			catch (FormatException)
			{
				output.WriteLine("? " + line.Trim() + ": a number was expected");
			}
			output.Flush();
			return !Engine.HasQuit;
		}

		// Paths may hold spaces ("UI Root/GameView"): a path is the rest of the line, a number
		// after it is the last word, and two paths split where both name an object.
		private void Execute(string[] w)
		{
			string rest = string.Join(" ", w, 1, w.Length - 1);
			// Widgets the game copied or moved since get places of their own on the screen.
			Scenes.GiveCells();
			switch (w[0])
			{
				case "wait":
					Need(w, 2);
					Engine.Run(Number(w[1]));
					break;
				case "click":
				case "tap":
				{
					Need(w, 2);
					Vector2 p;
					if (Point(rest, out p))
					{
						Finger.Tap(p);
					}
					break;
				}
				case "drag":
				{
					Need(w, 3);
					string from = w[1], to = string.Join(" ", w, 2, w.Length - 2);
					for (int i = 2; i < w.Length; i++)
					{
						string a = string.Join(" ", w, 1, i - 1), b = string.Join(" ", w, i, w.Length - i);
						if (SceneKit.Find(a) && SceneKit.Find(b))
						{
							from = a;
							to = b;
							break;
						}
					}
					Vector2 fromPoint, toPoint;
					if (Point(from, out fromPoint) && Point(to, out toPoint))
					{
						Finger.Drag(fromPoint, toPoint, 8);
					}
					break;
				}
				case "groom":
				{
					// groom TOOL TARGET S: the two paths split where both name an object.
					Need(w, 4);
					float seconds = Number(w[w.Length - 1]);
					for (int i = 2; i < w.Length - 1; i++)
					{
						string tool = string.Join(" ", w, 1, i - 1), target = string.Join(" ", w, i, w.Length - 1 - i);
						Vector2 toolPoint, targetPoint;
						if (SceneKit.Find(tool) && SceneKit.Find(target))
						{
							if (Point(tool, out toolPoint) && Point(target, out targetPoint))
							{
								Finger.Groom(toolPoint, targetPoint, seconds);
							}
							break;
						}
					}
					break;
				}
				case "stroke":
				{
					Need(w, 3);
					float seconds = Number(w[w.Length - 1]);
					Vector2 p;
					if (Point(string.Join(" ", w, 1, w.Length - 2), out p))
					{
						Finger.Stroke(p, seconds);
					}
					break;
				}
				case "swipe":
					Need(w, 2);
					switch (w[1])
					{
						case "left": Finger.Swipe(Vector2.left); break;
						case "right": Finger.Swipe(Vector2.right); break;
						case "up": Finger.Swipe(Vector2.up); break;
						case "down": Finger.Swipe(Vector2.down); break;
						default: output.WriteLine("? swipe left|right|up|down"); break;
					}
					break;
				case "pinch":
					Need(w, 2);
					switch (w[1])
					{
						case "in": Finger.Pinch(false); break;
						case "out": Finger.Pinch(true); break;
						default: output.WriteLine("? pinch in|out"); break;
					}
					break;
				case "draw":
				{
					// draw X1 Y1 X2 Y2 ...: a line through screen points (a teaser trick's gesture).
					Need(w, 5);
					Vector2[] points = new Vector2[(w.Length - 1) / 2];
					for (int i = 0; i < points.Length; i++)
					{
						points[i] = new Vector2(Number(w[1 + 2 * i]), Number(w[2 + 2 * i]));
					}
					Finger.Draw(points);
					break;
				}
				case "screen":
					output.Write(ScreenText.Describe());
					break;
				case "back":
					// The phone's back button: the escape key, for one frame.
					Input.PressKey(KeyCode.Escape);
					Engine.Step();
					break;
				case "quit":
					Engine.Quit();
					break;
				default:
					output.WriteLine("? commands: wait S, click PATH, tap PATH, drag PATH TARGET, stroke PATH S, groom TOOL TARGET S, swipe left|right|up|down, pinch in|out, draw X1 Y1 X2 Y2..., back, screen, quit");
					break;
			}
		}

		private static void Need(string[] w, int count)
		{
			if (w.Length < count)
			{
				throw new FormatException();
			}
		}

		private static float Number(string s)
		{
			return float.Parse(s, CultureInfo.InvariantCulture);
		}

		// The screen point of the object at the path; says why when there is none.
		private bool Point(string path, out Vector2 point)
		{
			point = Vector2.zero;
			GameObject go = SceneKit.Find(path);
			if (!go)
			{
				output.WriteLine("? nothing at " + path);
				return false;
			}
			if (!go.activeInHierarchy)
			{
				output.WriteLine("? " + path + " is not shown");
				return false;
			}
			if (!Finger.ScreenPoint(go, out point))
			{
				output.WriteLine("? " + path + " is not on the screen");
				return false;
			}
			return true;
		}
	}
}
