/*
 * Every Update, and in edit mode as well, rotates this object to face the target GameObject with
 * world up kept.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraTarget : CachedMonoBehaviour
{
	public GameObject target;

	protected override void OnEnable() {
		base.OnEnable();
	}

	private void OnDisable()
	{
	}

	private void Update()
	{
		if(target)
			cachedTransform.rotation = Quaternion.LookRotation(target.transform.position - cachedTransform.position, Vector3.up);
	}
}
