using UnityEngine;

public static class UISpriteExtension
{
	/// <summary>
	/// Shows the serialized sprite (its atlas and sprite name) on the widget, tinted with its
	/// color when applyColor is set, and snapped to whole pixels when makePixelPerfect is set.
	/// </summary>
	public static void ApplySerializedSprite(this UISprite sprite, SerializedSprite serializedSprite, bool applyColor = true, bool makePixelPerfect = false)
	{
		sprite.ApplySprite(serializedSprite.atlas, serializedSprite.spriteName, serializedSprite.color, applyColor, makePixelPerfect);
	}

	/// <summary>
	/// Shows the named sprite of the atlas on the widget, tinted with color when applyColor is set,
	/// and snapped to whole pixels when makePixelPerfect is set.
	/// </summary>
	public static void ApplySprite(this UISprite sprite, UIAtlas atlas, string spriteName, Color color, bool applyColor, bool makePixelPerfect)
	{
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;

		if (applyColor)
			sprite.color = color;

		if (makePixelPerfect)
			sprite.MakePixelPerfect();
	}
}
