/*
 * Checks localized text lookup and touch-to-click handling. The second test treats a lookup that
 * returns its own key as missing text, and scans the game's source for tutorial message keys. The
 * touch tests build a camera, a collider box straight ahead and a touch manager. They then feed
 * one finger's began, moved and ended phases, one frame each, and count the clicks raised.
 */
using CatHotel;
using elbeRo.Localization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class LocalizationAndInputTests
{
	public LocalizationAndInputTests()
	{
		Engine.Reset(Path.Combine(Path.GetTempPath(), "LocalizationAndInputTests"));
	}

	[Fact]
	public void TextWithPlaceholderComesOutFilledIn()
	{
		string text = Localizer.Get("Tutorial.Message.Intro.11").Substitute("{CATNAME}", Localizer.Get("Cat.Name.Female.25"));

		Assert.Equal("Luna is healthy. Let's take her to her cat box.", text);
	}

	// Every mentor message that a tutorial step shows, as the code names it, has its text.
	[Fact]
	public void EveryTutorialMessageInTheCodeHasItsText()
	{
		string root = AppContext.BaseDirectory;
		// Climbs parent folders from the test binaries until one holds src/Game.csproj; at the
		// file system root GetDirectoryName returns null and Path.Combine throws.
		while (!File.Exists(Path.Combine(root, "src", "Game.csproj")))
		{
			root = Path.GetDirectoryName(root);
		}
		List<string> missing = new List<string>();
		foreach (string file in Directory.GetFiles(Path.Combine(root, "src"), "*.cs", SearchOption.AllDirectories))
		{
			// Matches only quoted literals such as "Tutorial.Message.Intro.11"; keys assembled at
			// run time from parts are not seen.
			foreach (Match key in Regex.Matches(File.ReadAllText(file), "\"(Tutorial\\.Message\\.[\\w.]+)\""))
			{
				if (Localizer.Get(key.Groups[1].Value) == key.Groups[1].Value)
				{
					missing.Add(key.Groups[1].Value);
				}
			}
		}

		Assert.Empty(missing);
	}

	/// <summary>
	/// Test-only subclass with no changes, put on the box so its Click event can be counted.
	/// </summary>
	private class TouchTarget : InteractibleWorldObject
	{
	}

	private static void Finger(TouchPhase phase, Vector2 position)
	{
		Input.SetTouches(new Touch { fingerId = 0, phase = phase, position = position });
		Engine.Step();
	}

	private int CountClicks(Vector2 movedTo)
	{
		var camera = new GameObject("Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		var box = new GameObject("Box");
		box.AddComponent<Collider>();
		// Ten units in front of the camera at the origin, so a touch at the screen centre lands on
		// the box.
		box.transform.position = new Vector3(0f, 0f, 10f);
		var target = box.AddComponent<TouchTarget>();
		int clicks = 0;
		target.Click += go => clicks++;
		// The result is not kept; the test relies on the manager acting during the frames stepped
		// after it.
		new CatHotelTouchManager(-1);
		Engine.Step();

		// The touch begins at the screen centre, on the box.
		var onBox = new Vector2(Screen.width / 2f, Screen.height / 2f);
		Finger(TouchPhase.Began, onBox);
		Finger(TouchPhase.Moved, movedTo);
		Finger(TouchPhase.Ended, movedTo);
		return clicks;
	}

	[Fact]
	public void TouchThatStartsAndEndsOnAnObjectClicksIt()
	{
		// Five pixels to the side still lies on the box, so the touch gives exactly one click.
		Assert.Equal(1, CountClicks(new Vector2(Screen.width / 2f + 5f, Screen.height / 2f)));
	}

	[Fact]
	public void TouchThatLeavesTheObjectDoesNotClickIt()
	{
		// The point (50, 50) near a screen corner is off the box, so ending there gives no click.
		Assert.Equal(0, CountClicks(new Vector2(50f, 50f)));
	}
}
