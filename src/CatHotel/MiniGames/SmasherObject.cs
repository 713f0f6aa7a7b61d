using System.Collections;
using UnityEngine;

namespace CatHotel.MiniGames
{
	/// <summary>
	/// The breakable object standing on a smasher shelf slot. Pushed by the cat it falls off the
	/// shelf away from the cat, and when it lands it breaks and reports to its slot.
	/// </summary>
	[AddComponentMenu("CatHotel/GameLogic/MiniGames/Smasher Object")]
	public class SmasherObject : CachedMonoBehaviour
	{
		[SerializeField] private AudioObject placementSound;
		[SerializeField] private AudioObject breakSound;
		[SerializeField] private GameObject breakEffect;

		[SerializeField] private float pushDistance = 0.5f;
		[SerializeField] private float fallTime = 0.6f;

		/// <summary>
		/// Height of the floor the object breaks on, in world space.
		/// </summary>
		[SerializeField] private float floorHeight = 0.0f;

		public SmasherTarget SmasherTarget { get; set; }

		public void PlayPlacementSound()
		{
			if (placementSound)
			{
				AudioManager.Play(placementSound, cachedTransform);
			}
		}

		public void PushDown(Vector3 catPosition)
		{
			Vector3 away = cachedTransform.position - catPosition;
			away.y = 0.0f;
			if (away.sqrMagnitude < 0.0001f)
			{
				away = cachedTransform.forward;
			}
			StartCoroutine(Fall(away.normalized * pushDistance));
		}

		/// <summary>
		/// Moves off the shelf by offset while dropping to the floor, then breaks.
		/// </summary>
		private IEnumerator Fall(Vector3 offset)
		{
			Vector3 start = cachedTransform.position;
			Vector3 end = start + offset;
			end.y = floorHeight;

			float time = 0.0f;
			while (time < fallTime)
			{
				time += Time.deltaTime;
				float t = Mathf.Clamp01(time / fallTime);
				Vector3 position = Vector3.Lerp(start, end, t);
				// falls faster and faster: the height follows t squared
				position.y = Mathf.Lerp(start.y, end.y, t * t);
				cachedTransform.position = position;
				yield return null;
			}

			if (breakEffect)
			{
				GameObjectPool.Instantiate(breakEffect, null, cachedTransform.position);
			}
			if (breakSound)
			{
				AudioManager.Play(breakSound, cachedTransform);
			}
			if (SmasherTarget)
			{
				SmasherTarget.ObjectDestroyed();
			}
		}
	}
}
