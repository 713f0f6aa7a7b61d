using System;

/// <summary>
/// Marks a field of a world object that is saved with the world's user data under its field name.
/// </summary>
[AttributeUsage(AttributeTargets.Field, Inherited = true)]
public class SerializedDataAttribute : Attribute
{
}
