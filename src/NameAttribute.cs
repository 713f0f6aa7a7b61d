/*
 * Carries a name string that a property drawer can read for a serialized field.
 */
using UnityEngine;

public class NameAttribute : PropertyAttribute {
    public string name;

    public NameAttribute (string name)
    {
        this.name = name;
    }

}
