using System.Collections;
using UnityEngine;

public static class TransformExtension
{
	/// <summary>
	/// Wobbles the transform's scale again and again: waits a random time from frequency (in
	/// seconds), then swings the scale by strength and back to its own scale over time seconds.
	/// Runs until the returned routine is killed.
	/// </summary>
	public static Coroutine Wobble(this Transform transform, Vector3 strength, float time, MinMaxFloat frequency)
	{
		return Coroutine.Create(DoWobble(transform, strength, time, frequency));
	}

	private static IEnumerator DoWobble(Transform transform, Vector3 strength, float time, MinMaxFloat frequency)
	{
		var baseScale = transform.localScale;
		while (transform)
		{
			yield return new WaitForSeconds(frequency.RandomRange());

			for (float elapsed = 0f; elapsed < time && transform; elapsed += Time.deltaTime)
			{
				float p = elapsed / time;
				// Two swings that fade out towards the end.
				transform.localScale = baseScale + strength * (Mathf.Sin(p * Mathf.PI * 4f) * (1f - p));
				yield return null;
			}

			if (transform)
				transform.localScale = baseScale;
		}
	}
}
