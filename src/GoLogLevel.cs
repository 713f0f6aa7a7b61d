/// <summary>
/// Contains different LogLevels
/// </summary>
public enum GoLogLevel
{
    /// <summary>
    /// The implicit order None &lt; Info &lt; Warn &lt; Error allows threshold comparisons.
    /// </summary>
    None,
    Info,
    Warn,
    Error
}
