// Stand-in for the Go tween library: Go, the entry point that starts and runs the tweens.
using System.Collections.Generic;
using UnityEngine;

public static class Go
{
	static List<GoTween> tweens = new List<GoTween>();
	static GoKitRunner runner;

	public static GoTween to<T>(T target, float duration, GoTweenConfig config)
	{
		return addTween(new GoTween(target, duration, config, false));
	}

	/// <summary>
	/// Animates from the config's values to the target's current ones.
	/// </summary>
	public static GoTween from<T>(T target, float duration, GoTweenConfig config)
	{
		return addTween(new GoTween(target, duration, config, true));
	}

	/// <summary>
	/// The tweens on the target that have not finished or been destroyed yet (waiting on their
	/// delay included).
	/// </summary>
	public static List<GoTween> tweensWithTarget(object target, bool traverseCollections = false)
	{
		return tweens.FindAll(t => ReferenceEquals(t.target, target));
	}

	public static void killAllTweensWithTarget(object target)
	{
		foreach (var tween in tweensWithTarget(target))
			tween.destroy();
	}

	static GoTween addTween(GoTween tween)
	{
		if (!runner)
		{
			// Without a runner (none yet, or destroyed with its world) no tween could run on.
			tweens.Clear();
			var go = new GameObject("GoKit");
			go.hideFlags = HideFlags.HideInHierarchy;
			Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<GoKitRunner>();
		}
		tweens.Add(tween);
		return tween;
	}

	internal static void removeTween(AbstractGoTween tween)
	{
		tweens.Remove(tween as GoTween);
	}

	internal static void update(float deltaTime)
	{
		// A copy, since completion handlers start and stop tweens.
		foreach (var tween in tweens.ToArray())
			tween.update(deltaTime);
	}
}

/// <summary>
/// The hidden object whose Update advances every tween by the frame's time.
/// </summary>
class GoKitRunner : MonoBehaviour
{
	void Update()
	{
		Go.update(Time.deltaTime);
	}
}
