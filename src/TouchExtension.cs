using UnityEngine;

public static class TouchExtension
{
	/// <summary>
	/// The touch's speed in screens per second: its movement since the last frame as a part of the
	/// screen size (x by width, y by height), divided by the time that movement took. So it is the
	/// same on every screen and at every frame rate; zero while the finger rests.
	/// </summary>
	public static Vector2 GetNormalizedDelta(this Touch touch)
	{
		float seconds = touch.deltaTime > 0f ? touch.deltaTime : Time.deltaTime;
		if (seconds <= 0f)
			return Vector2.zero;

		return new Vector2(touch.deltaPosition.x / Screen.width, touch.deltaPosition.y / Screen.height) / seconds;
	}

	/// <summary>
	/// The touch's movement since the last frame in inches.
	/// </summary>
	public static Vector2 GetDpiDelta(this Touch touch)
	{
		return touch.deltaPosition / Screen.dpi;
	}
}
