/*
 * Checks engine helper behaviour under the test engine: a trail renderer reset while paused, a
 * follow camera across a zero time scale, hierarchy traversal with ForEach, and a delayed
 * coroutine kill. The constructor resets the engine into its own temp folder, so each test starts
 * from an empty scene. Tests then move time with Engine.Step or Engine.Run, so component updates
 * happen only when the test advances frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class HelperTests
{
	public HelperTests()
	{
		Engine.Reset(Path.Combine(Path.GetTempPath(), "HelperTests"));
	}

	/// <summary>
	/// Endless routine that yields once a frame, so only an outside kill can make it stop running.
	/// </summary>
	private static IEnumerator Forever()
	{
		while (true)
		{
			yield return null;
		}
	}

	[Fact]
	public void TrailResetWhilePausedKeepsEmittingOnceUnpaused()
	{
		var go = new GameObject("Trail");
		var trail = go.AddComponent<ExtendedTrailRenderer>();
		trail.paused = true;
		trail.Reset();
		Engine.Step();
		Engine.Step();

		trail.paused = false;
		// Four moves of one unit each, one per frame, give the unpaused trail new positions from
		// which to lay sections.
		for (int i = 0; i < 4; i++)
		{
			go.transform.position += Vector3.right;
			Engine.Step();
		}

		Assert.True(trail.activeTrail.active);
		Assert.True(trail.activeTrail.sections.Count > 1);
	}

	[Fact]
	public void FollowPanFollowsASidewaysTargetLevelAndSurvivesAPauseWithTimeScaleZero()
	{
		var target = new GameObject("Target").transform;
		target.position = new Vector3(0f, 0f, 10f);
		var cam = new GameObject("Camera");
		cam.AddComponent<Camera>();
		var follow = cam.AddComponent<FollowPan>();
		follow.Target = target;

		for (int i = 0; i < 10; i++)
		{
			target.position += Vector3.right * 0.2f;
			Engine.Step();
		}
		Assert.True(cam.transform.position.x > 0f);
		Assert.Equal(0f, cam.transform.position.y, 4);

		// A frame at time scale zero has zero delta time; the asserts check that position, field
		// of view and rotation do not turn NaN from it.
		Time.timeScale = 0f;
		Engine.Step();
		Time.timeScale = 1f;
		Assert.False(float.IsNaN(cam.transform.position.x));
		Assert.False(float.IsNaN(cam.GetComponent<Camera>().fieldOfView));
		Assert.False(float.IsNaN(cam.transform.rotation.w));
	}

	[Fact]
	public void ForEachVisitsTheObjectAndEachChildOnce()
	{
		var root = new GameObject("Root");
		new GameObject("A").transform.parent = root.transform;
		new GameObject("B").transform.parent = root.transform;
		var visits = new List<string>();

		root.ForEach(g => visits.Add(g.name));

		// The root comes first, then the children in the order they were parented.
		Assert.Equal(new[] { "Root", "A", "B" }, visits);
	}

	[Fact]
	public void DelayedKillStopsTheRoutineAfterItsDelay()
	{
		var routine = Coroutine.Create(Forever());
		routine.KillCoroutine(1f);
		// Forcing a collection and finalizers before time advances checks that the scheduled kill
		// still fires after garbage collection.
		GC.Collect();
		GC.WaitForPendingFinalizers();

		// Half a second is before the 1 s delay, so the routine must still run; one more second
		// passes the delay.
		Engine.Run(0.5f);
		Assert.True(routine.IsRunning);
		Engine.Run(1f);
		Assert.False(routine.IsRunning);
	}
}
