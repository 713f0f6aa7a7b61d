/// <summary>
/// Receives notifications when a game day ends and when one starts.
/// </summary>
public interface IDayCycleReceiver
{
    void OnDayEnded();
    void OnDayStarted();
}
