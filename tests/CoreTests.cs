/*
 * Checks three engine behaviours the game relies on. A coroutine advances across frames, waits out
 * WaitForSeconds and stops when killed. A MonoBehaviourSingleton removes a second copy.
 * SceneManager.LoadScene ignores a load requested while another is under way. Each test starts
 * from Engine.Reset on a fixed folder under the temp path.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class CoreTests
{
	public class CoreTestSingleton : MonoBehaviourSingleton<CoreTestSingleton>
	{
	}

	public CoreTests()
	{
		Engine.Reset(Path.Combine(Path.GetTempPath(), "CoreTests"));
	}

	private static IEnumerator Steps(List<string> log)
	{
		log.Add("first");
		yield return null;
		log.Add("second");
		yield return new WaitForSeconds(1f);
		log.Add("waited");
		while (true)
		{
			log.Add("tick");
			yield return null;
		}
	}

	[Fact]
	public void CoroutineRunsOverFramesWaitsAndStopsOnKill()
	{
		var log = new List<string>();
		bool? killed = null;
		var routine = Coroutine.Create(Steps(log));
		routine.OnJobComplete += k => killed = k;
		Assert.Empty(log);

		// Creating the coroutine ran nothing. Three frames bring it to the WaitForSeconds(1f),
		// with only first and second logged.
		Engine.Step();
		Engine.Step();
		Engine.Step();
		Assert.Equal(new[] { "first", "second" }, log);

		// 0.8 s falls short of the one-second wait. The 0.4 s that follows passes it, so waited
		// and at least one tick are logged.
		Engine.Run(0.8f);
		Assert.DoesNotContain("waited", log);

		Engine.Run(0.4f);
		Assert.Contains("waited", log);
		Assert.Contains("tick", log);

		// After the kill, half a second of frames adds no entries, and OnJobComplete has received
		// true.
		routine.KillCoroutine();
		int count = log.Count;
		Engine.Run(0.5f);
		Assert.Equal(count, log.Count);
		Assert.False(routine.IsRunning);
		Assert.True(killed);
	}

	[Fact]
	public void SecondSingletonCopyDestroysItsOwnGameObject()
	{
		var first = new GameObject("First").AddComponent<CoreTestSingleton>();
		var second = new GameObject("Second");
		second.AddComponent<CoreTestSingleton>();
		Engine.Step();

		// second == null relies on the engine's null comparison for destroyed objects: the second
		// copy removed its whole GameObject, not just the component.
		Assert.True(second == null);
		Assert.True(first);
		Assert.Same(first, CoreTestSingleton.Instance);
	}

	[Fact]
	public void LoadSceneSkipsASecondLoadAndCallsBackWhenTheFirstIsDone()
	{
		var loaded = new List<string>();
		Engine.RegisterScene("CoreTestsA", () => new GameObject("InA"));
		Engine.RegisterScene("CoreTestsB", () => new GameObject("InB"));

		SceneManager.LoadScene("CoreTestsA", name => loaded.Add(name));
		SceneManager.LoadScene("CoreTestsB", name => loaded.Add(name));
		Assert.True(SceneManager.IsCurrentlyLoading);

		Engine.Run(1f);
		// Only the first load's callback ran, so the second LoadScene call was dropped rather than
		// queued.
		Assert.Equal(new[] { "CoreTestsA" }, loaded);
		Assert.False(SceneManager.IsCurrentlyLoading);
		Assert.Equal("CoreTestsA", Application.loadedLevelName);
	}
}
