namespace GoogleMobileAds.Api
{
    ///<summary>
    /// InAppPurhcaseHandler is used to handle Ad initiated InAppPurchase
    /// @see <see> IAPPurchaseListener and IAPPurchaseResult in https://developers.google.com/mobile-ads-sdk/release-notes/android/59</see>
    ///<summary>
    public interface IInAppPurchaseHandler
    {

		/// <summary>
		/// Receives the result of an ad-initiated purchase; the result carries ProductId and
		/// FinishPurchase.
		/// </summary>
		void OnInAppPurchaseFinished(IInAppPurchaseResult result);

		/// <summary>
		/// Decides from the sku whether the purchase counts as valid.
		/// </summary>
		bool IsValidPurchase(string sku);

		// Retrieve the Public Key from Play Console.
		string AndroidPublicKey {
			// Read-only key of the kind SetInAppPurchaseParams takes as androidPublicKey.
			get;
		}
    }

    ///<summary>
    /// An IAPPurchase result contains information about the product being purchased.
    /// @see <see>Google Mobile Ads Android Release Notes</see>
    ///<summary>
    public interface IInAppPurchaseResult
    {
		void FinishPurchase();
		string ProductId {
			get;
		}
	}
}
