/// <summary>
/// Chooses float or integer number handling; Float is 0 and the default.
/// </summary>
public enum NumberType
{
    Float,
    Int
}
