// Stand-in for the Unity engine: ParticleSystem, which keeps its play and emission state and shows no particles.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private bool playing;

		public ParticleSystem()
		{
			enableEmission = true;
			loop = true;
		}

		public bool enableEmission { get; set; }
		public bool loop { get; set; }

		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren)) {
				system.playing = true;
			}
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren)) {
				system.playing = false;
			}
		}

		public void Clear()
		{
			Clear(true);
		}

		// There are no live particles to remove.
		public void Clear(bool withChildren)
		{
		}

		private ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
		}
	}
}
