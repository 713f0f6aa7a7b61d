using UnityEngine;

/// <summary>
/// Hidden host that runs the game's Coroutine wrappers. It creates itself on first access and
/// survives scene loads, so a routine keeps running while scenes change.
/// </summary>
[AddComponentMenu("")]
public class CoroutineManager : MonoBehaviour
{
	private static CoroutineManager instance;

	public static CoroutineManager Instance
	{
		get
		{
			if (!instance)
			{
				var go = new GameObject("_CoroutineManager");
				go.hideFlags = HideFlags.HideAndDontSave;
				DontDestroyOnLoad(go);
				instance = go.AddComponent<CoroutineManager>();
			}

			return instance;
		}
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}
}
