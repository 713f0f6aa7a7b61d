/// <summary>
/// Gets a callback when the object is handed back to its pool.
/// </summary>
public interface IPoolObject
{
    void OnReturnedToPool();
}
