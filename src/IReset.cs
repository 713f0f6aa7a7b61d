/// <summary>
/// Interface for Objects that need to be resetted before being reused.
/// </summary>
public interface IReset
{
    /// <summary>
    /// Resets the object to a position where it can be reused.
    /// </summary>
    void DoReset();
}
