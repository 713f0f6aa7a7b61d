// Stand-in for the UI widget library: UITable, lays its children out in rows and columns sized by their widgets.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	/// <summary>
	/// Columns in a row; 0 keeps every child in one row.
	/// </summary>
	public int columns = 0;
	public Vector2 padding = Vector2.zero;
	public bool hideInactive = true;

	protected virtual void Start()
	{
		Reposition();
	}

	/// <summary>
	/// Places the children from the top left, each cell as wide as its column's widest child and
	/// as high as its row's highest one.
	/// </summary>
	public void Reposition()
	{
		Transform trans = transform;
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < trans.childCount; i++)
		{
			Transform t = trans.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf)
				children.Add(t);
		}
		if (children.Count == 0)
			return;

		int cols = columns > 0 ? columns : children.Count;
		int rows = (children.Count + cols - 1) / cols;
		Bounds[] bounds = new Bounds[children.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];
		for (int i = 0; i < children.Count; i++)
		{
			bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(children[i], children[i]);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].size.y);
		}

		float y = 0f;
		for (int row = 0; row < rows; row++)
		{
			float x = 0f;
			for (int col = 0; col < cols; col++)
			{
				int i = row * cols + col;
				if (i >= children.Count)
					break;
				Transform t = children[i];
				Bounds b = bounds[i];
				// The child's box starts at the cell's top left corner.
				t.localPosition = new Vector3(x + padding.x - b.min.x, -(y + padding.y) - b.max.y, t.localPosition.z);
				x += colWidth[col] + padding.x * 2f;
			}
			y += rowHeight[row] + padding.y * 2f;
		}
	}
}
