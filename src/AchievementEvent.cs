/// <summary>
/// Pooled game event that reports an achievement's id, whether it is completed, and whether to show
/// a notification. Returning it to the pool clears all three.
/// </summary>
public class AchievementEvent : GameEvent
{
    public string AchievementId { get; set; }
    public bool Completed { get; set; }
    public bool ShouldDisplayNotification { get; set; }

    public override void OnReturnedToPool()
    {
        base.OnReturnedToPool();
        AchievementId = null;
        ShouldDisplayNotification = false;
        Completed = false;
    }
}
