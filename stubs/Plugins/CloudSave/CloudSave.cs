// Stand-in for the cloud save service: signed out, it has nothing stored.
using CatHotel;

public static class CloudSave
{
	/// <summary>
	/// The record stored in the cloud under the key, or null when there is none (always, here).
	/// </summary>
	public static PlayerRecord GetPlayerRecord(string key)
	{
		return null;
	}
}
