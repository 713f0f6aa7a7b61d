using System;
using UnityEngine;

/// <summary>
/// One playing sound, taken from the GameObjectPool by AudioManager.Play. A sound that does not
/// loop is recycled when it has played; Stop fades it out (or stops it at once) and recycles it.
/// Recycling raises OnRecycled and puts the object back into the pool.
/// </summary>
[AddComponentMenu("")]
public class AudioObjectComponent : CachedMonoBehaviour, IPausable
{
	private AudioSource source;
	private bool isStopping;
	private float fadeTime;
	private float fadeVolume;
	private Action onStopped;

	public event Action<AudioObjectComponent> OnRecycled;

	public AudioObject CurrentAudioObject { get; private set; }

	/// <summary>
	/// True from Play until the sound is recycled (also while paused).
	/// </summary>
	public bool IsPlaying { get; private set; }

	public bool IsPaused { get; private set; }

	/// <summary>
	/// The sound's own volume, zero while its category is muted.
	/// </summary>
	public float FinalVolume
	{
		get
		{
			if (!CurrentAudioObject || AudioManager.GetIsMuted(CurrentAudioObject.CategoryId))
				return 0f;
			return CurrentAudioObject.Volume;
		}
	}

	public new AudioSource audio
	{
		get
		{
			if (!source)
				source = GetComponent<AudioSource>();
			return source;
		}
	}

	internal void Play(AudioObject audioObject)
	{
		CurrentAudioObject = audioObject;
		IsPlaying = true;
		IsPaused = false;
		isStopping = false;
		onStopped = null;

		audio.clip = audioObject ? audioObject.GetClip() : null;
		audio.loop = audioObject && audioObject.Loop;
		ApplyVolume();
		audio.Play();

		AudioManager.Register(this);
	}

	internal void ApplyVolume()
	{
		audio.volume = FinalVolume;
	}

	public bool Pause()
	{
		if (IsPaused || !IsPlaying)
			return false;

		IsPaused = true;
		audio.Pause();
		return true;
	}

	public bool Continue()
	{
		if (!IsPaused)
			return false;

		IsPaused = false;
		audio.UnPause();
		return true;
	}

	/// <summary>
	/// Stops the sound, fading it out over the AudioObject's fade time unless immediately is set,
	/// then recycles it and calls onStopped.
	/// </summary>
	public void Stop(bool immediately = false, Action onStopped = null)
	{
		if (!IsPlaying)
		{
			if (onStopped != null)
				onStopped();
			return;
		}

		this.onStopped += onStopped;

		if (immediately || !CurrentAudioObject || CurrentAudioObject.FadeOutTime <= 0f)
		{
			Recycle();
			return;
		}

		if (!isStopping)
		{
			isStopping = true;
			fadeTime = 0f;
			fadeVolume = audio.volume;
			if (IsPaused)
				Continue();
		}
	}

	/// <summary>
	/// Stops the sound at once and destroys its object instead of returning it to the pool.
	/// </summary>
	public void Destroy()
	{
		IsPlaying = false;
		audio.Stop();
		AudioManager.Unregister(this);
		UnityEngine.Object.Destroy(cachedGameObject);
	}

	void Update()
	{
		if (!IsPlaying || IsPaused)
			return;

		if (isStopping)
		{
			fadeTime += Time.deltaTime;
			float duration = CurrentAudioObject.FadeOutTime;
			audio.volume = Mathf.Lerp(fadeVolume, 0f, fadeTime / duration);
			if (fadeTime >= duration)
				Recycle();
		}
		else if (!audio.isPlaying)
		{
			// A sound that does not loop has played to its end.
			Recycle();
		}
	}

	private void Recycle()
	{
		var callback = onStopped;
		GameObjectPool.ReturnToPool(cachedGameObject);
		if (callback != null)
			callback();
	}

	// Sent by the GameObjectPool, also when a caller returns this object to the pool itself.
	private void OnReturnedToPool()
	{
		if (!IsPlaying)
			return;

		IsPlaying = false;
		IsPaused = false;
		isStopping = false;
		onStopped = null;
		audio.Stop();
		AudioManager.Unregister(this);

		var handler = OnRecycled;
		OnRecycled = null;
		if (handler != null)
			handler(this);
	}
}
