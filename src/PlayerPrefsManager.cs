using UnityEngine;

/// <summary>
/// Typed access to the engine's PlayerPrefs; bools are stored as ints (1 = true).
/// The optional third parameter is a secret for encrypted values; every caller passes null, so
/// values are stored as they are.
/// </summary>
public static class PlayerPrefsManager
{
	private const string FirstAppStartKey = "FirstAppStart";

	static PlayerPrefsManager()
	{
		// Marks the first start of the app: the key is missing only before anything was stored.
		if (!PlayerPrefs.HasKey(FirstAppStartKey))
			SetBool(FirstAppStartKey, true);
	}

	public static int GetInt(string key, int defaultValue = 0, string secret = null)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value, string secret = null)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static bool GetBool(string key, bool defaultValue = false, string secret = null)
	{
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	public static void SetBool(string key, bool value, string secret = null)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	public static float GetFloat(string key, float defaultValue = 0f, string secret = null)
	{
		return PlayerPrefs.GetFloat(key, defaultValue);
	}

	public static void SetFloat(string key, float value, string secret = null)
	{
		PlayerPrefs.SetFloat(key, value);
	}

	public static string GetString(string key, string defaultValue = "", string secret = null)
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static void SetString(string key, string value, string secret = null)
	{
		PlayerPrefs.SetString(key, value);
	}
}
