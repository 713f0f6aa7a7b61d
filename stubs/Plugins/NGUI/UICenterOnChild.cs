// Stand-in for the UI widget library: UICenterOnChild, scrolls its scroll view so the nearest child is in the centre.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	/// <summary>
	/// Centres the scroll view above on the active child of this object nearest to the view's centre.
	/// </summary>
	public void Recenter()
	{
		UIScrollView scrollView = GetComponentInParent<UIScrollView>();
		if (scrollView == null)
			return;

		Transform view = scrollView.transform;
		Transform parent = view.parent;
		Vector3 center = parent != null ? parent.TransformPoint(scrollView.viewCenter) : scrollView.viewCenter;

		Transform trans = transform;
		Transform closest = null;
		float min = float.MaxValue;
		for (int i = 0; i < trans.childCount; i++)
		{
			Transform t = trans.GetChild(i);
			if (!t.gameObject.activeInHierarchy)
				continue;
			float d = (t.position - center).sqrMagnitude;
			if (d < min)
			{
				min = d;
				closest = t;
			}
		}
		if (closest == null)
			return;

		Vector3 from = parent != null ? parent.InverseTransformPoint(closest.position) : closest.position;
		Vector3 to = parent != null ? parent.InverseTransformPoint(center) : center;
		scrollView.MoveRelative(to - from);
	}
}
