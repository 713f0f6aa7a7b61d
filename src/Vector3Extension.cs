/*
 * Vector helpers: swizzles that pick or zero components, conversions that treat Vector2 as the x-z
 * plane, per-component scaling, and operations on Vector3 arrays used as paths.
 */
using System.Linq;
using UnityEngine;

public static class Vector3Extension
{
	/// <summary>
	/// Drops y: (1,2,3) becomes (1,3).
	/// </summary>
	public static Vector2 ToVector2(this Vector3 v)
	{
		return new Vector2(v.x, v.z);
	}
	
	/// <summary>
	/// Moves y into z and sets the height to zero: (1,2) becomes (1,0,2).
	/// </summary>
	public static Vector3 ToVector3(this Vector2 v)
	{
		return new Vector3(v.x, 0, v.y);
	}
	
	public static Vector3 ScaleBy(this Vector3 v, Vector3 s)
	{
		return new Vector3(v.x * s.x, v.y * s.y, v.z * s.z);
	}

	public static Vector3 ScaleBy(this Vector3 v, float x, float y, float z)
	{
		return new Vector3(v.x * x, v.y * y, v.z * z);
	}
	
	public static Vector2 xy(this Vector3 v) {
		return new Vector2(v.x, v.y);
	}
	
	public static Vector2 xz(this Vector3 v) {
		return new Vector2(v.x, v.z);
	}
	
	public static Vector2 yz(this Vector3 v) {
		return new Vector2(v.y, v.z);
	}
	
	public static Vector2 yx(this Vector3 v) {
		return new Vector2(v.y, v.x);
	}
	
	public static Vector2 zx(this Vector3 v) {
		return new Vector2(v.z, v.x);
	}
	
	public static Vector2 zy(this Vector3 v) {
		return new Vector2(v.z, v.y);
	}

	public static Vector3 _yz(this Vector3 v) {
		return new Vector3(0, v.y, v.z);
	}

	public static Vector3 x_z(this Vector3 v) {
		return new Vector3(v.x, 0, v.z);
	}
	
	public static Vector3 xy_(this Vector3 v) {
		return new Vector3(v.x, v.y, 0);
	}

	public static Vector3[] Transform(this Vector3[] array, Matrix4x4 matrix)
	{
		// Works on a copy, so the input array stays unchanged. MultiplyVector ignores the matrix's
		// translation.
		var output = array.ToArray();
		var len = output.Length;
		for(int i = 0; i < len; i++)
			output[i] = matrix.MultiplyVector(output[i]);
		return output;
	}

	public static float GetLength(this Vector3[] path)
	{
		float length = 0;
		var len = path.Length;
		// Sums segment lengths starting from the second point, so an empty path or a one-point
		// path gives 0.
		for(int i = 1; i < len; i++)
			length += Vector3.Distance(path[i - 1], path[i]);
		return length;
	}

	public static Vector2 Clamp(this Vector2 v, Rect rect)
	{
		// Clamps each axis into the range from min to max; for example, x 5 in a rect spanning 0
		// to 2 becomes 2.
		return new Vector2(Mathf.Max(Mathf.Min(v.x, rect.xMax), rect.xMin), Mathf.Max(Mathf.Min(v.y, rect.yMax), rect.yMin));
	}
}
