/*
 * Scrolls the renderer's main texture offset by the reference's displacement since Awake, scaled
 * by speed. The reference defaults to the main camera.
 */
using UnityEngine;

[AddComponentMenu("ELBERO/Camera/ParallaxTextureScrolling")]
public class ParallaxTextureScrolling : CachedMonoBehaviour {
	public Transform referenceTransform;

	private Vector3 lastReferencePosition;
	private Vector3 referenceStartPosition;
	public Vector2 speed = Vector2.right;
	private Vector2 offset = Vector2.zero;

	Renderer cachedRenderer;

	protected override void Awake() {
		base.Awake();
		
		if (!referenceTransform) {
			referenceTransform = Camera.main.transform;
		}
		referenceStartPosition = referenceTransform.position;

		cachedRenderer = GetComponent<Renderer>();
	}
	
	private void LateUpdate()
	{
		var d = referenceStartPosition - referenceTransform.position;
		// The Vector2 speed widens to a Vector3 with z 0. With speed (1,0), a 3-unit move to the
		// right gives an offset of (3,0).
		offset = d.ScaleBy(speed * -1);
		cachedRenderer.material.mainTextureOffset = offset;
	}

	public void DoReset()
	{
		offset = Vector2.zero;
	}
}
