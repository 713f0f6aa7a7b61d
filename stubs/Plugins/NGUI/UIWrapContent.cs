// Stand-in for the UI widget library: UIWrapContent, lines its children up at even steps along the scroll direction.
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	/// <summary>
	/// Distance between two children.
	/// </summary>
	public int itemSize = 100;

	/// <summary>
	/// Orders the children by name and lines them up from the first one.
	/// </summary>
	public void SortAlphabetically()
	{
		Transform trans = transform;
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < trans.childCount; i++)
			children.Add(trans.GetChild(i));
		UIGrid.StableSort(children, (a, b) => string.CompareOrdinal(a.name, b.name));

		UIScrollView scrollView = GetComponentInParent<UIScrollView>();
		bool horizontal = scrollView == null || scrollView.movement != UIScrollView.Movement.Vertical;
		for (int i = 0; i < children.Count; i++)
		{
			Transform t = children[i];
			float z = t.localPosition.z;
			t.localPosition = horizontal ? new Vector3(i * itemSize, 0f, z) : new Vector3(0f, -i * itemSize, z);
		}
	}
}
