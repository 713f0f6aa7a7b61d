// Stand-in for the TK touch library: TouchKit, which feeds the engine's touches to the recognizers.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lives on a hidden object kept across scenes, made on first use. Each frame its Update hands
/// Input.touches to every registered, enabled recognizer; disabling it suspends recognition.
/// </summary>
public class TouchKit : MonoBehaviour
{
	static TouchKit _instance;

	internal List<TKAbstractGestureRecognizer> gestureRecognizers = new List<TKAbstractGestureRecognizer>();

	public static TouchKit instance
	{
		get
		{
			if (!_instance)
			{
				var go = new GameObject("TouchKit");
				go.hideFlags = HideFlags.HideInHierarchy;
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<TouchKit>();
			}
			return _instance;
		}
	}

	public static void addGestureRecognizer(TKAbstractGestureRecognizer recognizer)
	{
		instance.gestureRecognizers.Add(recognizer);
	}

	public static void removeGestureRecognizer(TKAbstractGestureRecognizer recognizer)
	{
		instance.gestureRecognizers.Remove(recognizer);
	}

	void Update()
	{
		Touch[] touches = Input.touches;
		foreach (var recognizer in gestureRecognizers.ToArray())
		{
			if (recognizer.enabled)
				recognizer.recognizeTouches(touches);
		}
	}
}

public static class TouchKitExtension
{
	public static bool ContainsRecognizer(this TouchKit touchKit, TKAbstractGestureRecognizer recognizer)
	{
		return touchKit.gestureRecognizers.Contains(recognizer);
	}
}
