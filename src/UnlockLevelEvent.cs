/// <summary>
/// Pooled level-unlock event with a pending flag, which resets to false when the event returns to
/// the pool.
/// </summary>
public class UnlockLevelEvent<T> : LevelEvent<T> where T : ILevel
{
    public bool IsPending { get; set; }

    public override void OnReturnedToPool()
    {
        base.OnReturnedToPool();
        IsPending = false;
    }
}

/// <summary>
/// World counterpart of the level-unlock event: it carries the world and the same pending flag, and
/// both reset when it returns to the pool.
/// </summary>
public class UnlockWorldEvent<TWorld, TLevel> : GameEvent where TWorld : IWorld<TLevel> where TLevel : ILevel
{
    public bool IsPending { get; set; }
    public TWorld World { get; set; }
    
    public override void OnReturnedToPool()
    {
        base.OnReturnedToPool();
        World = default(TWorld);
        IsPending = false;
    }
}
