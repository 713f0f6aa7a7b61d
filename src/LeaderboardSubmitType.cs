using UnityEngine;

/// <summary>
/// Declares types of leaderboards available.
/// </summary>
public enum LeaderboardSubmitType
{
    /// <summary>
    /// World is 0 and Level is 1.
    /// </summary>
    World,
    Level
}
