/*
 * Names an update loop to use, including one independent of time scale.
 */
using UnityEngine;

public enum GoUpdateType
{
    Update,
    LateUpdate,
    FixedUpdate,
    TimeScaleIndependentUpdate
}
