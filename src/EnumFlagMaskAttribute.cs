using UnityEngine;

/// <summary>
/// Inspector hint: edit a [Flags] enum field as a mask.
/// </summary>
public class EnumFlagMaskAttribute : PropertyAttribute
{
}
