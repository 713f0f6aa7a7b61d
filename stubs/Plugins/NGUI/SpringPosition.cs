// Stand-in for the UI widget library: SpringPosition, eases an object's local position to a target over frames.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public bool ignoreTimeScale = false;

	void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		Transform trans = transform;
		Vector3 pos = trans.localPosition;
		// The remaining distance shrinks by the same share each second, faster for a stronger spring.
		float t = 1f - Mathf.Exp(-strength * delta);
		pos = pos + (target - pos) * t;

		if ((target - pos).sqrMagnitude < 0.0001f)
		{
			pos = target;
			enabled = false;
		}
		trans.localPosition = pos;
	}

	/// <summary>
	/// Starts (or redirects) the spring on the object towards pos.
	/// </summary>
	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null)
			sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		if (!sp.enabled)
			sp.enabled = true;
		return sp;
	}
}
