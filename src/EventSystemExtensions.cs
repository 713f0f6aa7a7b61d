/*
 * Gets a T from ObjectPoolManager, passing along the optional initializer, and sends it through
 * the event system.
 */
using System;

public static class EventSystemExtensions
{
    public static void SendEvent<T>(this EventSystem es, Action<T> initializer = null) where T : IEvent, new()
    {
        es.SendEvent(ObjectPoolManager.CreateObject<T>(initializer));
    }
}
