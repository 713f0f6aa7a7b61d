/// <summary>
/// Level event that adds no members and differs from LevelEvent only by its type.
/// </summary>
public class SkippedLevelEvent<T> : LevelEvent<T>  where T : ILevel
{
}
