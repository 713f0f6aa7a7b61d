/// <summary>
/// Pooled event that carries a level, which reverts to default when the event returns to the pool.
/// </summary>
public class LevelEvent<T> : GameEvent where T:ILevel
{
    public T Level { get; set; }
    
    public override void OnReturnedToPool()
    {
        base.OnReturnedToPool();
        Level = default(T);
    }
}
