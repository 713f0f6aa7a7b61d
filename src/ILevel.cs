/// <summary>
/// Interface for a level which is part of a TWorld.
/// </summary>
public interface ILevel
{
    int Id { get; }
    string Scene { get; }
    /// <summary>
    /// IsUnlocked can be set from outside, while IsVisible is read-only.
    /// </summary>
    bool IsUnlocked { get; set; }
    bool IsVisible { get; }
}
