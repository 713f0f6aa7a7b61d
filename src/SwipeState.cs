/*
 * Swipe progress states; Idle is 0 and the default.
 */
using UnityEngine;

public enum SwipeState
{
    Idle,
    Running,
    Finished
}
