/// <summary>
/// Marks a class that has one instance, reached through its static Instance.
/// </summary>
public interface ISingleton
{
}
