/*
 * Four scroll directions: Up 0, Down 1, Left 2, Right 3.
 */
using UnityEngine;

public enum ScrollDirection
{
    Up,
    Down,
    Left,
    Right
}
