using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays AudioObjects on pooled AudioObjectComponents and mutes whole categories (music, sound
/// effects); the mute settings are kept in the PlayerPrefs.
/// </summary>
public static class AudioManager
{
	public static readonly string musicCategoryId = "Music";
	public static readonly string sfxCategoryId = "SFX";

	private const string MuteKeyPrefix = "AudioManager.Mute.";

	private static GameObject template;
	private static readonly List<AudioObjectComponent> playing = new List<AudioObjectComponent>();

	/// <summary>
	/// Plays the sound. With a parent the sound sits on it and follows it, otherwise it plays
	/// without a position. Returns the playing instance; a sound without clips (or none at all)
	/// ends at once.
	/// </summary>
	public static AudioObjectComponent Play(AudioObject audio, Transform parent = null)
	{
		if (!template)
		{
			template = new GameObject("AudioObject");
			template.SetActive(false);
			template.AddComponent<AudioSource>();
			template.AddComponent<AudioObjectComponent>();
			Object.DontDestroyOnLoad(template);
		}

		var instance = GameObjectPool.Instantiate(template, parent, parent ? parent.position : Vector3.zero);
		var component = instance.GetComponent<AudioObjectComponent>();
		component.Play(audio);
		return component;
	}

	public static void Mute(string categoryId, bool mute)
	{
		PlayerPrefsManager.SetBool(MuteKeyPrefix + categoryId, mute);

		playing.RemoveAll(c => !c);
		foreach (var component in playing.ToArray())
		{
			if (component.CurrentAudioObject && component.CurrentAudioObject.CategoryId == categoryId)
				component.ApplyVolume();
		}
	}

	public static bool GetIsMuted(string categoryId)
	{
		return PlayerPrefsManager.GetBool(MuteKeyPrefix + categoryId);
	}

	internal static void Register(AudioObjectComponent component)
	{
		if (!playing.Contains(component))
			playing.Add(component);
	}

	internal static void Unregister(AudioObjectComponent component)
	{
		playing.Remove(component);
	}
}
