/*
 * Internal interstitial client contract: create for an ad unit, load, check whether loaded, show,
 * destroy, and pass an in-app purchase listener with an Android public key.
 */
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    interface IGoogleMobileAdsInterstitialClient
    {
        void CreateInterstitialAd(string adUnitId);

        void LoadAd(AdRequest request);

        bool IsLoaded();

        void ShowInterstitial();

        void DestroyInterstitial();

		void SetInAppPurchaseParams (IInAppPurchaseListener listener, string androidPublicKey);

    }
}
