using UnityEngine;

/// <summary>
/// A world contains generic levels.
/// </summary>
public interface IWorld<TLevel> where TLevel : ILevel
{
    int Id { get; }
    /// <summary>
    /// Levels of this world as an array of TLevel; IsUnlocked is settable and IsVisible is
    /// read-only.
    /// </summary>
    TLevel[] Level { get; }
    bool IsUnlocked { get; set; }
    bool IsVisible { get; }
}
