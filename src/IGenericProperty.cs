/// <summary>
/// Specifies an owner with generic properties.
/// </summary>
public interface IGenericProperty
{
    /// <summary>
    /// Gets the name of this property.
    /// </summary>
    string propertyName { get; }
}
