using System;
using System.Collections.Generic;

/// <summary>
/// Pools plain objects (events, trail sections) per type. CreateObject reuses a returned object
/// or makes a new one; ReturnObject tells an IPoolObject it is back and keeps it for reuse.
/// </summary>
public static class ObjectPoolManager
{
	private static readonly Dictionary<Type, Stack<object>> pools = new Dictionary<Type, Stack<object>>();

	public static T CreateObject<T>(Action<T> initializer = null) where T : new()
	{
		T obj;
		Stack<object> pool;
		if (pools.TryGetValue(typeof(T), out pool) && pool.Count > 0)
			obj = (T)pool.Pop();
		else
			obj = new T();

		if (initializer != null)
			initializer(obj);

		return obj;
	}

	public static void ReturnObject(object obj)
	{
		if (obj == null)
			return;

		var poolObject = obj as IPoolObject;
		if (poolObject != null)
			poolObject.OnReturnedToPool();

		Stack<object> pool;
		if (!pools.TryGetValue(obj.GetType(), out pool))
		{
			pool = new Stack<object>();
			pools.Add(obj.GetType(), pool);
		}

		if (!pool.Contains(obj))
			pool.Push(obj);
	}
}
