using UnityEngine;

public static class TouchExtension
{
	/// <summary>
	/// The touch's movement since the last frame as a part of the screen size (x by width, y by
	/// height), the same on every screen.
	/// </summary>
	public static Vector2 GetNormalizedDelta(this Touch touch)
	{
		return new Vector2(touch.deltaPosition.x / Screen.width, touch.deltaPosition.y / Screen.height);
	}

	/// <summary>
	/// The touch's movement since the last frame in inches.
	/// </summary>
	public static Vector2 GetDpiDelta(this Touch touch)
	{
		return touch.deltaPosition / Screen.dpi;
	}
}
