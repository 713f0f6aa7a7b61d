// Stand-in for the Go tween library: GoSpline, a path through a list of nodes.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// With straight lines the path runs through every node. Otherwise it is a Catmull-Rom curve: the
/// first and last nodes only shape the ends, and the curve runs from the second node to the one
/// before the last.
/// </summary>
public class GoSpline
{
	public List<Vector3> nodes { get; private set; }

	GoSplineType splineType;

	public GoSpline(Vector3[] nodes) : this(nodes, false)
	{
	}

	public GoSpline(Vector3[] nodes, bool useStraightLines)
	{
		this.nodes = new List<Vector3>(nodes);
		splineType = useStraightLines || nodes.Length < 4 ? GoSplineType.StraightLine : GoSplineType.CatmullRom;
	}

	/// <summary>
	/// The point at progress t (0 = start, 1 = end).
	/// </summary>
	public Vector3 getPointOnPath(float t)
	{
		if (nodes.Count == 1)
			return nodes[0];
		if (splineType == GoSplineType.StraightLine)
			return StraightLinePoint(t);

		int segments = nodes.Count - 3;
		float scaled = Mathf.Clamp01(t) * segments;
		int i = Mathf.Min((int)scaled, segments - 1);
		float u = scaled - i;
		Vector3 p0 = nodes[i], p1 = nodes[i + 1], p2 = nodes[i + 2], p3 = nodes[i + 3];
		return 0.5f * ((2f * p1) + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
	}

	// Moves along the lines at an even speed: t is a share of the total length.
	Vector3 StraightLinePoint(float t)
	{
		float total = 0f;
		for (int i = 1; i < nodes.Count; i++)
			total += Vector3.Distance(nodes[i - 1], nodes[i]);
		float remaining = Mathf.Clamp01(t) * total;
		for (int i = 1; i < nodes.Count; i++)
		{
			float length = Vector3.Distance(nodes[i - 1], nodes[i]);
			if (remaining <= length && length > 0f)
				return Vector3.Lerp(nodes[i - 1], nodes[i], remaining / length);
			remaining -= length;
		}
		return nodes[nodes.Count - 1];
	}
}
