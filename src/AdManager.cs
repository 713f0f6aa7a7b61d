using UnityEngine;
using System;
using System.Collections;
using GoogleMobileAds;
using GoogleMobileAds.Api;

/// <summary>
/// Full-screen ads are preloaded and shown between scenes, with an optional cooldown between two
/// ads.
/// </summary>
public class AdManager : MonoBehaviourSingleton<AdManager>
{
	#region banners
	
	[SerializeField]
	[Header("Banners")]
	string iOSBannerAdUnitId;
	
	[SerializeField]
	string googleBannerAdUnitId;
	
	[SerializeField]
	string amazonBannerAdUnitId;
	
	#endregion

	#region interstitials
	
	[SerializeField]
	[Header("Interstitials")]
	string iOSInterstitialAdUnitId;
	
	[SerializeField]
	string googleInterstitialAdUnitId;
	
	[SerializeField]
	string amazonInterstitialAdUnitId;
	
	/// <summary>
	/// hasInterstitial means an ad has loaded and has not been shown yet; requestingInterstitial
	/// blocks a second request while one is pending.
	/// </summary>
	bool hasInterstitial = false;
	bool requestingInterstitial = false;
	bool displayingInterstitial = false;

	InterstitialAd interstitialInstance;

	/// <summary>
	/// The minimum time between two interstitials in seconds
	/// </summary>
	[Tooltip("The minimum time between two interstitials in seconds")]
	[SerializeField]
	float interstitialDelay = 120.0f;
	bool interstitialTimerReady = true;

	/// <summary>
	/// A new value applies only to the next cooldown, because WaitForNextInterstitial reads it when
	/// it starts.
	/// </summary>
	public float InterstitialDelay
	{
		get { return interstitialDelay; }
		set { interstitialDelay = value; }
	}
	
	/// <summary>
	/// Preloads an interstitial ad
	/// INFO: please call this before you would like to use an interstitial example in main menu
	/// USAGE: [adsmanager].PreloadInterstitial()
	/// </summary>
	/// <param name="test">True if you want to show test ads.</param>
	public void PreloadInterstitial(bool test = false)
	{
		// Both handlers share this flag, so a load event that arrives after a failure does not
		// mark the ad ready.
		bool failed = false;
		// A loaded ad that has not been shown is kept rather than replaced.
		if(!hasInterstitial && !requestingInterstitial)
		{
			requestingInterstitial = true;
			Debug.Log("loading interstitial...");
			if(interstitialInstance != null)
			{
				interstitialInstance.Destroy();
			}
			interstitialInstance = RequestInterstitial(test);
			interstitialInstance.AdFailedToLoad += (sender, arguments) =>
			{
				failed = true;
				hasInterstitial = false;
				requestingInterstitial = false;
			};

			interstitialInstance.AdLoaded += (sender, arguments) =>
			{
				if(interstitialInstance.IsLoaded() && !failed)
				{
					hasInterstitial = true;
					requestingInterstitial = false;
				}
				else
				{
					hasInterstitial = false;
					requestingInterstitial = false;
				}
			};
		}
	}
	
	/// <summary>
	/// Shows the interstitial with nice waiting times.
	/// Useful for when you quit a level to play an add, wait until level is loaded, continue game.
	/// INFO: Internally coroutine is used (no performance or memory issues should appear)
	/// USAGE: StartCoroutine([adsmanager].ShowInterstitial(() => { [callMethodHere] }, true, 30)); where 30 is the time to wait until the add should be shown.
	/// </summary>
	/// <param name="onComplete">Callback as action to pass after showing interstitial / delay time has passed.</param>
	/// <param name="useDelayTimer">Defines if the opportunity should only appear after the interstitialDelay time has passed. (recommended to prevent spamming)</param>
	/// <param name="waitForSeconds">Wait for seconds.</param>
	public IEnumerator ShowInterstitial(Action onComplete, bool useDelayTimer = false, float waitForSeconds = 0.0f)
	{
		float timer = 0.0f;
		// Starting the load here lets the wait loop pick up an ad that finishes loading during
		// waitForSeconds.
		PreloadInterstitial();
		if(interstitialTimerReady || !useDelayTimer)
		{
			// With waitForSeconds at zero this loop never runs, so no ad is shown even when one is
			// loaded.
			while(timer < waitForSeconds)
			{
				if(hasInterstitial)
				{
					// Cleared before Show so the next preload requests a fresh ad.
					hasInterstitial = false;
					displayingInterstitial = true;
					interstitialInstance.AdClosing += (sender, arguments) =>
					{
						displayingInterstitial = false;
					};
					Debug.Log("showing interstitial...");
					interstitialInstance.Show();
					timer = waitForSeconds;
				}
				else
				{
					timer += Time.deltaTime;
					yield return null;
				}
			}
			if(!displayingInterstitial)
			{
				Debug.Log("no interstitial was loaded... continue game");
			}
			else
			{
				// onComplete runs only after the ad closes.
				while(displayingInterstitial)
				{
					yield return null;
				}
				// The cooldown starts only after an ad was actually shown, so a missed ad does not
				// block the next one.
				if(useDelayTimer)
				{
					Coroutine.Create(WaitForNextInterstitial());

				}
			}
		}
		else
		{
			// During the cooldown no ad is shown, but the caller still waits waitForSeconds before
			// onComplete runs.
			while(timer < waitForSeconds)
			{
				timer += Time.deltaTime;
				yield return null;
			}
		}
		
		if(onComplete != null) onComplete();
	}

	/// <summary>
	/// Waits for next interstitial, i.e. sets interstitialTimerReady to false, waits interstitialDelay seconds and sets it to true
	/// </summary>
	IEnumerator WaitForNextInterstitial()
	{
		interstitialTimerReady = false;
		yield return new WaitForSeconds(interstitialDelay);
		interstitialTimerReady = true;
	}

	InterstitialAd RequestInterstitial(bool test = false)
	{
		string id = "unexpected_platform";
		
		id = googleInterstitialAdUnitId;
		
		InterstitialAd interstitial = new InterstitialAd(id);
		AdRequest.Builder builder = new AdRequest.Builder();
		if(test)
		{
			builder.AddTestDevice("YOUR_TEST_DEVICE_ID");
		}
		AdRequest request = builder.Build();
		interstitial.LoadAd(request);
		return interstitial;
	}

	#endregion
}
