// Stand-in for the Unity engine: AudioClip and AudioSource. Nothing is heard; a source plays for its clip's length (or until stopped when looping).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.samples = lengthSamples;
			clip.channels = channels;
			clip.frequency = frequency;
			clip.length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
			return clip;
		}
	}

	public class AudioSource : Behaviour
	{
		private bool playing;
		private bool paused;

		public AudioSource()
		{
			volume = 1f;
			pitch = 1f;
		}

		public AudioClip clip { get; set; }
		public float volume { get; set; }
		public float pitch { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float time { get; set; }

		public bool isPlaying { get { return playing && !paused; } }

		// Starts the clip from the beginning; without a clip nothing plays.
		public void Play()
		{
			if (clip == null) {
				return;
			}
			playing = true;
			paused = false;
			time = 0f;
		}

		public void Stop()
		{
			playing = false;
			paused = false;
			time = 0f;
		}

		public void Pause()
		{
			paused = true;
		}

		public void UnPause()
		{
			paused = false;
		}

		/// <summary>
		/// Empty in this stub, unlike Unity, which plays the clip once without replacing the
		/// source's current clip.
		/// </summary>
		public void PlayOneShot(AudioClip clip)
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		private void Update()
		{
			if (!isPlaying) {
				return;
			}
			if (clip == null) {
				Stop();
				return;
			}
			time += Time.deltaTime * pitch;
			if (time >= clip.length) {
				if (loop && clip.length > 0f) {
					time %= clip.length;
				} else if (!loop) {
					Stop();
				}
			}
		}
	}
}
