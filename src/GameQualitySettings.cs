/// <summary>
/// Quality switches of the game: whether reflections are rendered in real time, and the size of
/// their cubemaps.
/// </summary>
public static class GameQualitySettings
{
	public static bool realtimeReflection = false;
	public static int realtimeReflectionQuality = 128;
}
