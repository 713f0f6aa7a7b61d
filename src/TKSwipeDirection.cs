using System;

/// <summary>
/// defines the directions that swipes are allowed in. Can be combined together to create a swipe recognizer that reacts
/// to swipes in multiple scenarios. A swipe in one of the directions given in this enum will result in that swipe being recognized.
/// </summary>
[Flags]
public enum TKSwipeDirection
{
    Left = 1 << 0,
    Right = 1 << 1,
    Up = 1 << 2,
    /// <summary>
    /// Down is 1 &lt;&lt; 4 (16), so Vertical is 4 | 16 = 20 and All is 23; the value 8 is unused.
    /// </summary>
    Down = 1 << 4,

    Horizontal = Left | Right,
    Vertical = Up | Down,
    All = Horizontal | Vertical,
}
