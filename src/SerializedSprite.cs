/*
 * An inspector-editable sprite reference made of an atlas, a sprite name, and a tint that defaults
 * to white.
 */
using UnityEngine;
using System;

[Serializable]
public class SerializedSprite {
	public UIAtlas atlas;
	public string spriteName;
	public Color color = Color.white;
}
