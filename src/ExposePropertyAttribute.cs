using System;

/// <summary>
/// Inspector hint: show the property in the inspector.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class ExposePropertyAttribute : Attribute
{
}
