using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// The "decorated" effect of a decoration: its particle systems play and its sound sounds when
	/// a new variation is put up.
	/// </summary>
	[AddComponentMenu("CatHotel/GameLogic/World/Decoration Effect")]
	public class DecorationEffectContainer : CachedMonoBehaviour
	{
		[SerializeField] private AudioObject decorateAudio;

		public void ShowDecorateEffect()
		{
			ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>(true);
			for (int i = 0; i < systems.Length; ++i)
			{
				systems[i].Play(true);
			}

			if (decorateAudio)
			{
				AudioManager.Play(decorateAudio, cachedTransform);
			}
		}
	}
}
