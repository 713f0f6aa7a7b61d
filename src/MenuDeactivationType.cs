/*
 * Menu deactivation options: none, deactivate, or hide.
 */
using UnityEngine;

public enum MenuDeactivationType
{
    None,
    Deactivate,
    Hide
}
