using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools game objects per prefab. Instantiate takes an unused instance of the prefab from its
/// pool (or clones the prefab), places it and activates it; ReturnToPool sends OnReturnedToPool
/// to the instance, deactivates it and keeps it under the pool's root for the next Instantiate.
/// </summary>
public static class GameObjectPool
{
	private class PrefabPool
	{
		public GameObject prefab;
		public readonly Stack<GameObject> unused = new Stack<GameObject>();
	}

	private static readonly Dictionary<GameObject, PrefabPool> poolsByPrefab = new Dictionary<GameObject, PrefabPool>();
	private static readonly Dictionary<GameObject, PrefabPool> poolsByInstance = new Dictionary<GameObject, PrefabPool>();
	private static readonly HashSet<GameObject> pooled = new HashSet<GameObject>();
	private static Transform root;

	private static Transform Root
	{
		get
		{
			if (!root)
			{
				var go = new GameObject("_GameObjectPool");
				go.SetActive(false);
				root = go.transform;
			}

			return root;
		}
	}

	/// <summary>
	/// Returns an active instance of the prefab under parent. Position and rotation are in world
	/// space, scale is the local scale; what is not given keeps the prefab's own local value.
	/// </summary>
	public static GameObject Instantiate(GameObject prefab, Transform parent = null, Vector3? position = null, Quaternion? rotation = null, Vector3? scale = null)
	{
		PrefabPool pool;
		if (!poolsByPrefab.TryGetValue(prefab, out pool))
		{
			pool = new PrefabPool { prefab = prefab };
			poolsByPrefab.Add(prefab, pool);
		}

		GameObject instance = null;
		while (pool.unused.Count > 0 && !instance)
		{
			instance = pool.unused.Pop();
			pooled.Remove(instance);
		}

		if (!instance)
		{
			instance = Object.Instantiate(prefab);
			instance.name = prefab.name;
			poolsByInstance[instance] = pool;
		}

		var t = instance.transform;
		var prefabTransform = prefab.transform;
		t.parent = parent;
		t.localPosition = prefabTransform.localPosition;
		t.localRotation = prefabTransform.localRotation;
		t.localScale = prefabTransform.localScale;

		if (position.HasValue)
			t.position = position.Value;
		if (rotation.HasValue)
			t.rotation = rotation.Value;
		if (scale.HasValue)
			t.localScale = scale.Value;

		instance.SetActive(true);
		return instance;
	}

	/// <summary>
	/// Puts an instance back into its pool. An object that did not come from the pool is destroyed.
	/// </summary>
	public static void ReturnToPool(this GameObject go)
	{
		if (!go || pooled.Contains(go))
			return;

		PrefabPool pool;
		if (!poolsByInstance.TryGetValue(go, out pool))
		{
			Object.Destroy(go);
			return;
		}

		go.SendMessage("OnReturnedToPool", SendMessageOptions.DontRequireReceiver);
		go.SetActive(false);
		go.transform.parent = Root;
		pool.unused.Push(go);
		pooled.Add(go);
	}

	/// <summary>
	/// True when the object is back in the pool, waiting to be used again.
	/// </summary>
	public static bool Contains(GameObject go)
	{
		return go && pooled.Contains(go);
	}

	/// <summary>
	/// Called before a scene is loaded. The pool's root and the instances in the scene go with
	/// the old scene, so the pools forget every instance.
	/// </summary>
	public static void PreSceneLoad()
	{
		poolsByPrefab.Clear();
		poolsByInstance.Clear();
		pooled.Clear();
	}
}
