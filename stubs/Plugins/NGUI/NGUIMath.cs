// Stand-in for the UI widget library: NGUIMath, the bounds of widgets.
using UnityEngine;

public static class NGUIMath
{
	/// <summary>
	/// The box around every active widget under content (content included), in relativeTo's space.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>();
		bool any = false;
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;

		for (int i = 0; i < widgets.Length; i++)
		{
			UIWidget w = widgets[i];
			if (!w.enabled)
				continue;
			Vector3[] corners = w.localCorners;
			for (int c = 0; c < corners.Length; c++)
			{
				Vector3 p = relativeTo.InverseTransformPoint(w.cachedTransform.TransformPoint(corners[c]));
				if (!any)
				{
					min = p;
					max = p;
					any = true;
				}
				else
				{
					min = Vector3.Min(min, p);
					max = Vector3.Max(max, p);
				}
			}
		}

		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		if (any)
			b.SetMinMax(min, max);
		return b;
	}
}
