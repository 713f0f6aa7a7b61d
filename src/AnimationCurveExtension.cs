/*
 * Makes an AnimationCurve piecewise linear by setting each key's in and out tangents to the slopes
 * of its neighbouring segments.
 */
using UnityEngine;

public static class AnimationCurveExtension
{
	public static void MakeLinear(this AnimationCurve curve)
	{
		Keyframe[] keys = curve.keys;
    	for (int i = 0; i < keys.Length; i++) {
            if (i > 0) {
                keys[i].inTangent = (keys[i].value - keys[i - 1].value) / (keys[i].time - keys[i - 1].time);
            }
            if (i < keys.Length - 1) {
                keys[i].outTangent = (keys[i + 1].value - keys[i].value) / (keys[i + 1].time - keys[i].time);
            }
    	}
		// curve.keys hands back a copy, so the edited keys only take effect once they are assigned
		// back.
		curve.keys = keys;
	}
}
