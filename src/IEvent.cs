/// <summary>
/// An event sent through the game's EventSystem.
/// </summary>
public interface IEvent
{
}
