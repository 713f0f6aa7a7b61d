// Stand-in for the UI widget library: NGUITools, helpers for showing objects and finding cameras.
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// Shows or hides the object and with it everything below it.
	/// </summary>
	public static void SetActive(GameObject go, bool state)
	{
		if (go)
			go.SetActive(state);
	}

	/// <summary>
	/// The camera that draws the layer: the UI camera's first, then any other camera.
	/// </summary>
	public static Camera FindCameraForLayer(int layer)
	{
		UICamera uiCam = UICamera.FindCameraForLayer(layer);
		if (uiCam != null)
			return uiCam.cachedCamera;

		int mask = 1 << layer;
		Camera[] cameras = Object.FindObjectsOfType<Camera>();
		for (int i = 0; i < cameras.Length; i++)
		{
			if ((cameras[i].cullingMask & mask) != 0)
				return cameras[i];
		}
		return null;
	}
}
