using System;
using System.Collections.Generic;

/// <summary>
/// The game's event bus. Listeners register per event type; SendEvent calls the listeners of the
/// event's type and of its base types, then returns the event to the ObjectPoolManager.
/// </summary>
public class EventSystem : Singleton<EventSystem>
{
	private class Listener
	{
		public Delegate handler;
		public Action<IEvent> invoke;
	}

	private readonly Dictionary<Type, List<Listener>> listeners = new Dictionary<Type, List<Listener>>();

	public void AddListener<T>(Action<T> handler) where T : IEvent
	{
		// Locked because listeners are also removed from finalizers (PlayerRecord), which run on
		// another thread.
		lock (listeners)
		{
			List<Listener> list;
			if (!listeners.TryGetValue(typeof(T), out list))
			{
				list = new List<Listener>();
				listeners.Add(typeof(T), list);
			}

			list.Add(new Listener { handler = handler, invoke = e => handler((T)e) });
		}
	}

	public void RemoveListener<T>(Action<T> handler) where T : IEvent
	{
		lock (listeners)
		{
			List<Listener> list;
			if (listeners.TryGetValue(typeof(T), out list))
			{
				int index = list.FindIndex(l => l.handler.Equals(handler));
				if (index >= 0)
					list.RemoveAt(index);
			}
		}
	}

	public void SendEvent(IEvent ev)
	{
		for (var type = ev.GetType(); type != null; type = type.BaseType)
		{
			// A copy, so listeners may add or remove listeners while the event is sent.
			Listener[] copy = null;
			lock (listeners)
			{
				List<Listener> list;
				if (listeners.TryGetValue(type, out list))
					copy = list.ToArray();
			}

			if (copy != null)
			{
				foreach (var listener in copy)
					listener.invoke(ev);
			}
		}

		ObjectPoolManager.ReturnObject(ev);
	}
}
