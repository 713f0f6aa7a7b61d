/*
 * Internal hooks for a finished in-app purchase and for SKU validity checks.
 */
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
	interface IInAppPurchaseListener
	{
		void FireOnInAppPurchaseFinished(IInAppPurchaseResult result);
		bool FireIsValidPurchase(string sku);
	}
}
