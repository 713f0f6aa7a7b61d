/*
 * Swipe directions Left, Right, Up, Down, numbered 0 to 3.
 */
using UnityEngine;

public enum SwipeDirection
{
    Left,
    Right,
    Up,
    Down
}
