/// <summary>
/// Base of the game's pooled events. After an event has been sent it goes back to the
/// ObjectPoolManager, which calls OnReturnedToPool so the event can clear its fields.
/// </summary>
public abstract class GameEvent : IEvent, IPoolObject
{
	public GameEvent()
	{
	}

	public virtual void OnReturnedToPool()
	{
	}
}
