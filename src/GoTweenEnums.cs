using UnityEngine;

public enum GoSplineType
{
    StraightLine,
    QuadraticBezier,
    CubicBezier,
    CatmullRom,
}

public enum GoTweenState
{
    Running,
    Paused,
    Complete,
    Destroyed,
}

/// <summary>
/// Defines how the shake is applied over time
/// </summary>
[System.Flags]
public enum GoShakeType
{
    /// <summary>
    /// Flags: Position | Scale is 3, which shakes both at once.
    /// </summary>
    Position = 1 << 0,
    Scale = 1 << 1,
    Eulers = 1 << 2,
}
