// Stand-in for the UI widget library: UIGrid, lays its children out in cells of a fixed size.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public enum Sorting
	{
		None,
		Alphabetic,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;

	/// <summary>
	/// Cells in a line before the next line starts; 0 keeps everything in one line.
	/// </summary>
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	/// <summary>
	/// When set, the order of the children.
	/// </summary>
	public Comparison<Transform> onCustomSort;

	bool mReposition = false;

	/// <summary>
	/// Set to lay the children out at the next update.
	/// </summary>
	public bool repositionNow
	{
		get { return mReposition; }
		set
		{
			if (value)
			{
				mReposition = true;
				enabled = true;
			}
		}
	}

	protected virtual void Start()
	{
		Reposition();
	}

	protected virtual void Update()
	{
		if (mReposition)
			Reposition();
	}

	/// <summary>
	/// The children in layout order (active ones only when hideInactive is set).
	/// </summary>
	public List<Transform> GetChildList()
	{
		Transform trans = transform;
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < trans.childCount; i++)
		{
			Transform t = trans.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf)
				children.Add(t);
		}

		if (onCustomSort != null)
			StableSort(children, onCustomSort);
		else if (sorting == Sorting.Alphabetic)
			StableSort(children, (a, b) => string.CompareOrdinal(a.name, b.name));
		return children;
	}

	/// <summary>
	/// Puts the children into their cells, row by row from the top left.
	/// </summary>
	public virtual void Reposition()
	{
		mReposition = false;
		List<Transform> children = GetChildList();
		for (int i = 0; i < children.Count; i++)
		{
			int along = maxPerLine > 0 ? i % maxPerLine : i;
			int across = maxPerLine > 0 ? i / maxPerLine : 0;
			Transform t = children[i];
			float z = t.localPosition.z;
			if (arrangement == Arrangement.Horizontal)
				t.localPosition = new Vector3(cellWidth * along, -cellHeight * across, z);
			else
				t.localPosition = new Vector3(cellWidth * across, -cellHeight * along, z);
		}
	}

	// Sorts keeping the hierarchy order of equal children.
	internal static void StableSort(List<Transform> items, Comparison<Transform> comparison)
	{
		List<Transform> copy = new List<Transform>(items);
		List<int> order = new List<int>();
		for (int i = 0; i < copy.Count; i++)
			order.Add(i);
		order.Sort((a, b) =>
		{
			int c = comparison(copy[a], copy[b]);
			return c != 0 ? c : a.CompareTo(b);
		});
		for (int i = 0; i < order.Count; i++)
			items[i] = copy[order[i]];
	}
}
