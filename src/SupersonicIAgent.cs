/*
 * Platform agent contract for an ad network: start, resume and pause, user age and gender, then
 * rewarded video, interstitial and offerwall, each with an init call taking an app key and user
 * id, plus show and availability checks.
 */
using UnityEngine;

public interface SupersonicIAgent
{
    void start();

    void onResume();

    void onPause();

    void setAge(int age);

    void setGender(string gender);

    /// <summary>
    /// RewardedVideo
    /// </summary>
    void initRewardedVideo(string appKey, string userId);

    void showRewardedVideo();

    bool isRewardedVideoAvailable();

    /// <summary>
    /// This overload names a placement; getPlacementInfo looks up a placement by name.
    /// </summary>
    void showRewardedVideo(string placementName);

    SupersonicPlacement getPlacementInfo(string name);

    /// <summary>
    /// Interstitial
    /// </summary>
    void initInterstitial(string appKey, string userId);

    void showInterstitial();

    bool isInterstitialAdAvailalbe();

    /// <summary>
    /// Offerwall
    /// </summary>
    void initOfferwall(string appKey, string userId);

    void showOfferwall();

    bool isOfferwallAvailable();

    void getOfferwallCredits();
}
