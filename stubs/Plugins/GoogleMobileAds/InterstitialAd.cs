// Stand-in for the mobile ads SDK: InterstitialAd. There is no ad service here: no ad ever loads or shows.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	/// <summary>
	/// Every load request fails: AdFailedToLoad is raised on the next frame, as the answer of a
	/// real request would come later than the call (callers subscribe after LoadAd returns).
	/// </summary>
	public class InterstitialAd
	{
		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<EventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdClosing;

		readonly string adUnitId;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			Debug.Log("ads stand-in: no ad service, interstitial " + adUnitId + " failed to load");
			AdAnswers.Later(() =>
			{
				if (AdFailedToLoad != null)
					AdFailedToLoad(this, EventArgs.Empty);
			});
		}

		public bool IsLoaded()
		{
			return false;
		}

		/// <summary>
		/// Nothing is loaded, so there is nothing to show.
		/// </summary>
		public void Show()
		{
		}

		/// <summary>
		/// Releases the ad: its handlers are dropped, so no later answer reaches them.
		/// </summary>
		public void Destroy()
		{
			AdLoaded = null;
			AdFailedToLoad = null;
			AdClosing = null;
		}
	}

	/// <summary>
	/// A hidden object kept across scenes that delivers the service's answers on the next frame.
	/// </summary>
	class AdAnswers : MonoBehaviour
	{
		static AdAnswers instance;
		readonly List<Action> pending = new List<Action>();

		public static void Later(Action answer)
		{
			if (!instance)
			{
				var go = new GameObject("Ads");
				go.hideFlags = HideFlags.HideInHierarchy;
				DontDestroyOnLoad(go);
				instance = go.AddComponent<AdAnswers>();
			}
			instance.pending.Add(answer);
		}

		void Update()
		{
			var answers = pending.ToArray();
			pending.Clear();
			foreach (var answer in answers)
				answer();
		}
	}
}
