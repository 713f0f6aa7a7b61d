using System;

/// <summary>
/// Attribute to add documentation to a state machine action.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
public sealed class InfoAttribute : Attribute
{
    /// <summary>
    /// Documentation text for one action class. At most one is allowed per class.
    /// </summary>
    public string category;
    public string description;
    public string url;
}
