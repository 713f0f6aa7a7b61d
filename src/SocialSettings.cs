using UnityEngine;

/// <summary>
/// Settings a social manager starts with; none are read in this build.
/// </summary>
public class SocialSettings : ScriptableObject
{
}
