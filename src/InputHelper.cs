using UnityEngine;

/// <summary>
/// The player's pointer input read from the engine's touches.
/// </summary>
public static class InputHelper
{
	public static int TouchCount
	{
		get { return Input.touchCount; }
	}

	public static Touch[] Touches
	{
		get { return Input.touches; }
	}

	/// <summary>
	/// True while a finger is on the screen.
	/// </summary>
	public static bool IsInputAvailable()
	{
		return Input.touchCount > 0;
	}

	/// <summary>
	/// The screen position of the first finger (zero when there is none).
	/// </summary>
	public static Vector3 GetInputScreenPosition()
	{
		if (Input.touchCount > 0)
			return Input.touches[0].position;

		return Vector3.zero;
	}
}
