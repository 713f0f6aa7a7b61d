/// <summary>
/// Allows to pause and continue an object.
/// </summary>
public interface IPausable
{
    /// <summary>
    /// Checks if the paused object is paused.
    /// </summary>
    bool IsPaused { get; }

    /// <summary>
    /// Pauses the paused object.
    /// </summary>
    /// <returns>True if pausing was successful.</returns>
    bool Pause();

    /// <summary>
    /// Continues the paused object.
    /// </summary>
    /// <returns>True if continuing was sucessful.</returns>
    bool Continue();
}
