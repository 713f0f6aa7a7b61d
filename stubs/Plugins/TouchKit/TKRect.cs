// Stand-in for the TK touch library: TKRect, a screen rectangle (origin bottom left, pixels).
using UnityEngine;

public struct TKRect
{
	public float x;
	public float y;
	public float width;
	public float height;

	public bool contains(Vector2 point)
	{
		return point.x >= x && point.x <= x + width && point.y >= y && point.y <= y + height;
	}
}
