/*
 * Moves this object along with the reference's displacement since Awake, scaled per axis by speed,
 * so a speed of 0.5 on x moves it half as far. The reference defaults to the main camera, and
 * DoReset puts the object back at its start position.
 */
using UnityEngine;

[AddComponentMenu("ELBERO/Camera/ParallaxLayer")]
public class ParallaxLayer : CachedMonoBehaviour, IReset 
{
	public Transform referenceTransform;
	
	private Vector3 startPosition;
	private Vector3 referenceStartPosition;
	public Vector3 speed = Vector3.right;
	
	protected override void Awake() {
		base.Awake();

		if (!referenceTransform) {
			referenceTransform = Camera.main.transform;
		}
		referenceStartPosition = referenceTransform.position;
		startPosition = cachedTransform.position;
	}
	
	private void LateUpdate()
	{
		cachedTransform.position = startPosition - (referenceStartPosition - referenceTransform.position).ScaleBy(speed);
	}

	public void DoReset()
	{
		cachedTransform.position = startPosition;
	}
}
