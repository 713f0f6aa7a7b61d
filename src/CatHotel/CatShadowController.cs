/*
 * Keeps a shadow projector beside the cat's skinned mesh each frame, offset sideways along a
 * configurable light direction.
 */
using UnityEngine;

namespace CatHotel
{
	public class CatShadowController : AbstractCatComponent
	{
		[SerializeField]
		private Projector projector;
		private SkinnedMeshRenderer skinnedMeshRenderer;

		[SerializeField]
		private Vector3 lightDirection = new Vector3(1, -1, -1);

		[SerializeField]
		private float strength = 1.0f;

		protected override void Awake()
		{
			base.Awake();
			skinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
		}

		protected override void Update()
		{
			base.Update();
			Vector3 modifiedDir = lightDirection.normalized;
			modifiedDir.x *= strength;
			// Dropping y keeps the offset horizontal: the default (1,-1,-1) normalizes to about
			// (0.577,-0.577,-0.577), giving an offset of (0.577, 0, -0.577) at strength 1.
			modifiedDir.y = 0;
			modifiedDir.z *= strength;
			Bounds bounds = skinnedMeshRenderer.bounds;
			projector.transform.position = bounds.center;
			projector.transform.position += modifiedDir;
		}
	}
}
