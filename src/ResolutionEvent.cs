/// <summary>
/// Game event that adds no data or pool reset of its own to GameEvent.
/// </summary>
public class ResolutionEvent : GameEvent
{
}
