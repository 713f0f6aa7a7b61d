// Stand-in for the one-stroke gesture recognizer library: OneDollar and its result list NBestList.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The $1 unistroke recognizer: a stroke is resampled to evenly spaced points, rotated so the line
/// from its centre to its first point lies at angle zero, scaled into a square and moved to the
/// origin; it is then compared with each template (prepared the same way) at the best rotation
/// within a small range, and the templates are ranked by score (1 = identical).
/// </summary>
public class OneDollar
{
	const int sampleCount = 64;
	const float squareSize = 250f;
	const float angleRange = 45f * Mathf.Deg2Rad;
	const float anglePrecision = 2f * Mathf.Deg2Rad;
	static readonly float goldenRatio = 0.5f * (-1f + Mathf.Sqrt(5f));
	static readonly float halfDiagonal = 0.5f * Mathf.Sqrt(2f * squareSize * squareSize);

	readonly List<string> templateNames = new List<string>();
	readonly List<Vector2[]> templates = new List<Vector2[]>();

	/// <summary>
	/// The matches, best score first.
	/// </summary>
	public class NBestList
	{
		readonly List<string> names = new List<string>();
		readonly List<float> scores = new List<float>();

		public int Count { get { return names.Count; } }
		public string Name { get { return Count > 0 ? names[0] : string.Empty; } }
		public float Score { get { return Count > 0 ? scores[0] : 0f; } }

		public string GetName(int index) { return names[index]; }
		public float GetScore(int index) { return scores[index]; }

		internal void Add(string name, float score)
		{
			int index = 0;
			while (index < scores.Count && scores[index] >= score)
				index++;
			names.Insert(index, name);
			scores.Insert(index, score);
		}
	}

	public void AddTemplate(string name, IList<Vector2> points)
	{
		templateNames.Add(name);
		templates.Add(Normalize(points));
	}

	public NBestList Recognize(IList<Vector2> points)
	{
		var result = new NBestList();
		Vector2[] candidate = Normalize(points);
		for (int i = 0; i < templates.Count; i++)
		{
			float distance = DistanceAtBestAngle(candidate, templates[i]);
			result.Add(templateNames[i], 1f - distance / halfDiagonal);
		}
		return result;
	}

	static Vector2[] Normalize(IList<Vector2> stroke)
	{
		Vector2[] points = Resample(stroke);
		Vector2 centre = Centroid(points);
		points = Rotate(points, -Mathf.Atan2(points[0].y - centre.y, points[0].x - centre.x));
		// Scale to the square, then move the centre to the origin.
		Vector2 min = points[0], max = points[0];
		foreach (var p in points)
		{
			min = Vector2.Min(min, p);
			max = Vector2.Max(max, p);
		}
		float width = Mathf.Max(max.x - min.x, 1e-5f), height = Mathf.Max(max.y - min.y, 1e-5f);
		for (int i = 0; i < points.Length; i++)
			points[i] = new Vector2(points[i].x * squareSize / width, points[i].y * squareSize / height);
		centre = Centroid(points);
		for (int i = 0; i < points.Length; i++)
			points[i] -= centre;
		return points;
	}

	static Vector2[] Resample(IList<Vector2> stroke)
	{
		float length = 0f;
		for (int i = 1; i < stroke.Count; i++)
			length += Vector2.Distance(stroke[i - 1], stroke[i]);
		float interval = length / (sampleCount - 1);
		var result = new List<Vector2> { stroke[0] };
		var points = new List<Vector2>(stroke);
		float walked = 0f;
		for (int i = 1; i < points.Count && interval > 0f; i++)
		{
			float d = Vector2.Distance(points[i - 1], points[i]);
			if (walked + d >= interval)
			{
				Vector2 q = points[i - 1] + (points[i] - points[i - 1]) * ((interval - walked) / d);
				result.Add(q);
				points.Insert(i, q);
				walked = 0f;
			}
			else
			{
				walked += d;
			}
		}
		// Rounding can leave the last point out.
		while (result.Count < sampleCount)
			result.Add(stroke[stroke.Count - 1]);
		return result.GetRange(0, sampleCount).ToArray();
	}

	static Vector2 Centroid(Vector2[] points)
	{
		Vector2 sum = Vector2.zero;
		foreach (var p in points)
			sum += p;
		return sum / points.Length;
	}

	static Vector2[] Rotate(Vector2[] points, float radians)
	{
		Vector2 c = Centroid(points);
		float cos = Mathf.Cos(radians), sin = Mathf.Sin(radians);
		var result = new Vector2[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			Vector2 d = points[i] - c;
			result[i] = new Vector2(d.x * cos - d.y * sin + c.x, d.x * sin + d.y * cos + c.y);
		}
		return result;
	}

	static float PathDistance(Vector2[] a, Vector2[] b)
	{
		float sum = 0f;
		for (int i = 0; i < a.Length; i++)
			sum += Vector2.Distance(a[i], b[i]);
		return sum / a.Length;
	}

	// Golden section search for the rotation of the candidate that fits the template best.
	static float DistanceAtBestAngle(Vector2[] candidate, Vector2[] template)
	{
		float a = -angleRange, b = angleRange;
		float x1 = goldenRatio * a + (1f - goldenRatio) * b;
		float f1 = PathDistance(Rotate(candidate, x1), template);
		float x2 = (1f - goldenRatio) * a + goldenRatio * b;
		float f2 = PathDistance(Rotate(candidate, x2), template);
		while (Mathf.Abs(b - a) > anglePrecision)
		{
			if (f1 < f2)
			{
				b = x2;
				x2 = x1;
				f2 = f1;
				x1 = goldenRatio * a + (1f - goldenRatio) * b;
				f1 = PathDistance(Rotate(candidate, x1), template);
			}
			else
			{
				a = x1;
				x1 = x2;
				f1 = f2;
				x2 = (1f - goldenRatio) * a + goldenRatio * b;
				f2 = PathDistance(Rotate(candidate, x2), template);
			}
		}
		return Mathf.Min(f1, f2);
	}
}
