/// <summary>
/// Pooled event that carries the pause state, which resets to unpaused when the event returns to
/// the pool.
/// </summary>
public class GamePauseEvent : GameEvent
{
    public bool Paused { get; set; }

    public override void OnReturnedToPool()
    {
        base.OnReturnedToPool();
        Paused = false;
    }
}
