using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// Particle effects on the cat's body: effect prefabs are spawned on body-part colliders (e.g.
	/// grooming sparkles) and stopped again.
	/// </summary>
	[AddComponentMenu("CatHotel/GameLogic/Cat/Cat Effects")]
	public class CatEffects : AbstractCatComponent
	{
		[SerializeField]
		private Collider[] effectColliders;

		[SerializeField]
		private float stopDelay = 1.0f;

		private readonly Dictionary<Collider, List<GameObject>> playingEffects = new Dictionary<Collider, List<GameObject>>();

		/// <summary>
		/// The body-part colliders effects can be placed on.
		/// </summary>
		public Collider[] Collider
		{
			get { return effectColliders; }
		}

		/// <summary>
		/// Spawns one instance of prefab on each collider, returns the instances.
		/// </summary>
		public List<GameObject> PlayEffect(GameObject prefab, Collider[] at)
		{
			List<GameObject> instances = new List<GameObject>();
			if (prefab == null)
				return instances;

			for (int i = 0; i < at.Length; ++i)
			{
				Collider target = at[i];
				GameObject instance = GameObjectPool.Instantiate(prefab, target.transform, target.bounds.center);
				instances.Add(instance);

				List<GameObject> colliderEffects;
				if (!playingEffects.TryGetValue(target, out colliderEffects))
				{
					colliderEffects = new List<GameObject>();
					playingEffects[target] = colliderEffects;
				}
				colliderEffects.Add(instance);
			}
			return instances;
		}

		/// <summary>
		/// Stops the effects playing on these colliders: at once, or after their particles had time
		/// to fade.
		/// </summary>
		public void StopEffects(bool immediately, Collider[] at)
		{
			List<GameObject> stopped = new List<GameObject>();
			for (int i = 0; i < at.Length; ++i)
			{
				List<GameObject> colliderEffects;
				if (playingEffects.TryGetValue(at[i], out colliderEffects))
				{
					stopped.AddRange(colliderEffects);
					playingEffects.Remove(at[i]);
				}
			}

			if (immediately || !cachedGameObject.activeInHierarchy)
			{
				ReturnEffects(stopped);
			}
			else
			{
				for (int i = 0; i < stopped.Count; ++i)
				{
					if (stopped[i])
					{
						foreach (ParticleSystem system in stopped[i].GetComponentsInChildren<ParticleSystem>())
						{
							system.Stop();
						}
					}
				}
				StartCoroutine(ReturnEffectsDelayed(stopped));
			}
		}

		private IEnumerator ReturnEffectsDelayed(List<GameObject> effects)
		{
			yield return new WaitForSeconds(stopDelay);
			ReturnEffects(effects);
		}

		private static void ReturnEffects(List<GameObject> effects)
		{
			for (int i = 0; i < effects.Count; ++i)
			{
				if (effects[i])
				{
					GameObjectPool.ReturnToPool(effects[i]);
				}
			}
		}

		protected override void CleanUp()
		{
			base.CleanUp();
			StopEffects(true, new List<Collider>(playingEffects.Keys).ToArray());
		}
	}
}
