using UnityEngine;

/// <summary>
/// A sound asset: the clips to pick from, its volume, whether it loops, the category that mutes
/// it, and how long it fades out when stopped.
/// </summary>
public class AudioObject : ScriptableObject
{
	[SerializeField]
	private AudioClip[] clips = new AudioClip[0];
	[SerializeField, Range(0f, 1f)]
	private float volume = 1f;
	[SerializeField]
	private bool loop;
	[SerializeField]
	private string categoryId = AudioManager.sfxCategoryId;
	[SerializeField]
	private float fadeOutTime = 0.5f;

	public float Volume { get { return volume; } }
	public bool Loop { get { return loop; } }
	public string CategoryId { get { return categoryId; } }
	public float FadeOutTime { get { return fadeOutTime; } }

	/// <summary>
	/// One of the clips, picked at random; null when there is none.
	/// </summary>
	public AudioClip GetClip()
	{
		return clips.Length > 0 ? clips[Random.Range(0, clips.Length)] : null;
	}
}
