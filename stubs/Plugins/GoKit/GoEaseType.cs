// Stand-in for the Go tween library: the ease types and their curves.
using UnityEngine;

public enum GoEaseType
{
	Linear,
	SineIn,
	SineInOut,
	QuadOut,
	QuadInOut,
	BackIn,
	BackOut,
	BounceIn,
	BounceOut
}

/// <summary>
/// Maps the linear progress t (0..1) of a tween to the eased progress.
/// </summary>
static class GoEase
{
	const float backOvershoot = 1.70158f;

	public static float Evaluate(GoEaseType type, float t)
	{
		switch (type)
		{
			case GoEaseType.SineIn: return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
			case GoEaseType.SineInOut: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
			case GoEaseType.QuadOut: return -t * (t - 2f);
			case GoEaseType.QuadInOut: return t < 0.5f ? 2f * t * t : -2f * t * t + 4f * t - 1f;
			case GoEaseType.BackIn: return t * t * ((backOvershoot + 1f) * t - backOvershoot);
			case GoEaseType.BackOut: t -= 1f; return t * t * ((backOvershoot + 1f) * t + backOvershoot) + 1f;
			case GoEaseType.BounceIn: return 1f - BounceOut(1f - t);
			case GoEaseType.BounceOut: return BounceOut(t);
			default: return t;
		}
	}

	static float BounceOut(float t)
	{
		if (t < 1f / 2.75f)
			return 7.5625f * t * t;
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return 7.5625f * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return 7.5625f * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
