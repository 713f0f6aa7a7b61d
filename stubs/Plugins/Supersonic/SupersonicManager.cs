// Stand-in for the offerwall SDK's manager: SupersonicManager; it shows no offerwall and credits nothing.
using UnityEngine;

public class SupersonicManager
{
	private static SupersonicManager instance;

	public static SupersonicManager Instance
	{
		get
		{
			if (instance == null)
				instance = new SupersonicManager();
			return instance;
		}
	}

	/// <summary>
	/// Would open the offerwall; no offers are available here, so nothing is shown.
	/// </summary>
	public void ShowOfferwall()
	{
		Debug.Log("SupersonicManager: no offerwall available");
	}
}
