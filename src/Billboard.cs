/*
 * Each LateUpdate, turns this object to look at a target, which is the main camera by default. It
 * can pin one coordinate of the look point and take its up direction from the target's rotation.
 */
using UnityEngine;

[ExecuteInEditMode, AddComponentMenu("ELBERO/Camera/Billboard")]
public class Billboard : CachedMonoBehaviour
{
	public enum Axis
	{
		Up,
		Down,
		Left,
		Right,
		Forward,
		Back
	}

	public enum Constrain
	{
		None,
		X,
		Y,
		Z
	}

	public Transform target;
	public bool flipForward;
	public Axis axis;
	public Constrain constrain;
	public bool alwaysUseMain = true;
	public bool applyTargetUp = true;

	private static Vector3[] axisVectors = {
		Vector3.up,
		Vector3.down,
		Vector3.left,
		Vector3.right,
		Vector3.forward,
		Vector3.back
	};

	protected override void OnEnable() {
		base.OnEnable();
	}

	protected virtual void OnDisable() {
	}

	private void LateUpdate()
	{
		// With alwaysUseMain set, an inspector-assigned target is replaced by the main camera
		// every frame.
		if(alwaysUseMain || !target)
			target = Camera.main.transform;

		if(target)
		{
			// flipForward mirrors the target through this object so that it looks away: with the
			// object at 0 and the target at 2, the look point is -2.
			var pos = flipForward ? cachedTransform.position + (cachedTransform.position - target.position) : target.position;

			switch (constrain)
			{
				case Constrain.X:
					pos.x = cachedTransform.position.x;
					break;
				case Constrain.Y:
					pos.y = cachedTransform.position.y;
					break;
				case Constrain.Z:
					pos.z = cachedTransform.position.z;
					break;
			}

			cachedTransform.LookAt(pos, (applyTargetUp ? target.rotation : Quaternion.identity) * axisVectors[(int)axis]);
		}
	}
}
