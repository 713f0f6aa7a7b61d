namespace CatHotel
{
	/// <summary>
	/// Pooled event for a change of the stored preferences; it carries nothing.
	/// </summary>
	public class PlayerPrefsEvent : GameEvent
	{
	}
}
