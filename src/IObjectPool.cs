/// <summary>
/// Interface for pool instances.
/// </summary>
public interface IObjectPool
{
    /// <summary>
    /// Frees an object and brings it back to the pool.
    /// </summary>
    void Free(object obj);
}
