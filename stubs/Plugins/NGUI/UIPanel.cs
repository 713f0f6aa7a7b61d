// Stand-in for the UI widget library: UIPanel, the alpha of a group of widgets and the area they are kept inside.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] float mAlpha = 1f;

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// The panel that the transform belongs to: on it or on the nearest parent, or null.
	/// </summary>
	public static UIPanel Find(Transform trans)
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			UIPanel panel = t.GetComponent<UIPanel>();
			if (panel != null)
				return panel;
		}
		return null;
	}

	/// <summary>
	/// Moves the target so that the bounds (measured in the panel's space) lie inside the part of
	/// the screen that the panel's camera shows.
	/// </summary>
	public void ConstrainTargetToBounds(Transform target, ref Bounds targetBounds, bool immediate)
	{
		UICamera uiCam = UICamera.FindCameraForLayer(gameObject.layer);
		Camera cam = uiCam != null ? uiCam.cachedCamera : null;
		if (cam == null || target == null)
			return;

		// The visible area at the panel's depth, in the panel's space.
		Transform trans = transform;
		float z = cam.WorldToScreenPoint(trans.position).z;
		Vector3 min = trans.InverseTransformPoint(cam.ViewportToWorldPoint(new Vector3(0f, 0f, z)));
		Vector3 max = trans.InverseTransformPoint(cam.ViewportToWorldPoint(new Vector3(1f, 1f, z)));

		Vector3 offset = Vector3.zero;
		offset.x = ConstrainOffset(targetBounds.min.x, targetBounds.max.x, Mathf.Min(min.x, max.x), Mathf.Max(min.x, max.x));
		offset.y = ConstrainOffset(targetBounds.min.y, targetBounds.max.y, Mathf.Min(min.y, max.y), Mathf.Max(min.y, max.y));
		if (offset.x == 0f && offset.y == 0f)
			return;

		Vector3 pos = target.localPosition + offset;
		if (immediate)
			target.localPosition = pos;
		else
			SpringPosition.Begin(target.gameObject, pos, 13f);
		targetBounds.center = targetBounds.center + offset;
	}

	// The shift that brings [lo, hi] inside [areaLo, areaHi]; a span larger than the area keeps its low side inside.
	static float ConstrainOffset(float lo, float hi, float areaLo, float areaHi)
	{
		if (hi - lo > areaHi - areaLo)
			return areaLo - lo;
		if (lo < areaLo)
			return areaLo - lo;
		if (hi > areaHi)
			return areaHi - hi;
		return 0f;
	}
}
