using UnityEngine;
using System;
using elbeRo.Localization;

namespace CatHotel.UI {
    /// <summary>
    /// Represents a generic item in the IAP items list. This gets handled by the UIIAPShopMenu
    /// and displayed accordingly.
    /// </summary>
    public class UIIAPShopItem : CachedMonoBehaviour {
       
        /// <summary>
        /// Occurs when a shop item is clicked
        /// This action is dispatched from the ui root, skipping in-between widgets, in order to support the collider hierarchy for the sprite background
        /// </summary>
        public event Action<UIIAPShopItem> OnClicked;

        public AbstractIAPItem CurrentItem { get { return currentItem; } }

        /// <summary>
        /// Gets or sets the image for the item's icon
        /// </summary>
        [SerializeField]
        private UISprite image;

        /// <summary>
        /// Gets or sets the label which shows the item's price
        /// </summary>
        [SerializeField]
        private UILabel priceLabel;

        /// <summary>
        /// Gets or sets the description label
        /// </summary>
        [SerializeField]
        private UILabel descriptionLabel;

        /// <summary>
        /// Gets or sets the buy button game object
        /// </summary>
        [SerializeField]
        private GameObject buyButton;

        /// <summary>
        /// Gets or sets the old price game object for viewing and hiding it
        /// </summary>
        [SerializeField]
        private GameObject oldPrice;

        /// <summary>
        /// Gets or sets the old price label for showing item sale
        /// </summary>
        [SerializeField]
        private UILabel oldPriceLabel;

        /// <summary>
        /// Gets or sets the banner go for banner visibility prefabs
        /// </summary>
        [SerializeField]
        private GameObject banner;

        /// <summary>
        /// Gets or sets the banner label for displaying sale banner
        /// </summary>
        [SerializeField]
        private UILabel bannerLabel;

        /// <summary>
        /// Localization for Banner text
        /// </summary>
        [SerializeField]
        [Header("Localization")]
        private LocalizationSelector bannerSaleText = new LocalizationSelector("Shop.Banner");

        /// <summary>
        /// Localization for banner test
        /// </summary>
        [SerializeField]
        private LocalizationSelector bannerBestValueText = new LocalizationSelector("Shop.Banner");

        /// <summary>
        /// Localization for banner test
        /// </summary>
        [SerializeField]
        private LocalizationSelector bannerNewText = new LocalizationSelector("Shop.Banner");

        /// <summary>
        /// Localization for banner test
        /// </summary>
        [SerializeField]
        private LocalizationSelector bannerPopularText = new LocalizationSelector("Shop.Banner");


        /// <summary>
        /// A reference to the current item
        /// </summary>
        private AbstractIAPItem currentItem;
        
        /// <summary>
        /// Awake this instance.
        /// </summary>
        protected override void Awake() {
            base.Awake();

            // The buy button is optional. Without it, OnClicked is never raised from here.
            if(buyButton)
                UIEventListener.Get(buyButton).onClick = HandleBuyButtonClickedEvent;
        }

        /// <summary>
        /// Handles the buy button clicked.
        /// </summary>
        /// <param name="go">Go.</param>
        private void HandleBuyButtonClickedEvent(GameObject go) {
            // Taps on items already marked purchased are swallowed. currentItem must be set
            // through UpdateData before the button is clicked, or this throws.
            if(!currentItem.IsPurchased && OnClicked != null) {
                OnClicked(this);
            }
        }

        /// <summary>
        /// Sets the item type. This is used in the initialization along with the visual representation.
        /// </summary>
        /// <param name="item">Item reference.</param>
        public void UpdateData(AbstractIAPItem item) {
            currentItem = item;
            image.ApplySerializedSprite(CurrentItem.Image);
            
            string sku = string.Empty;  //Gets filled in by TryGetIAPData
            string title = string.Empty;    //Gets filled in by TryGetIAPData
            string price = string.Empty;    //Gets filled in by TryGetIAPData
            string p = string.Empty;    //Gets filled in by GetPriceValue
            float pParsed = 0f; //Gets filled in by parsing the price value
            // TryGetIAPData's result is only logged on failure; sku, title and price keep whatever
            // it wrote to them, and processing continues either way.
            if(!IAPManager.Instance.TryGetIAPData(currentItem.SKU, out sku, out title, out price))
                Debug.LogError("UIIAPShopItem.UpdateData: Failed to retrieve IAP item data - sku: " + currentItem.SKU);
            // pParsed stays 0 when GetPriceValue returns false, and TryParse also sets it to 0
            // when parsing fails. In both cases the BaseValue checks below see a price of 0.
            if(IAPManager.Instance.GetPriceValue(currentItem.SKU, out p) && !float.TryParse(p, out pParsed))
                Debug.LogError("could not parse price float value");
            
            // A BaseValueString of "0" counts as "not set yet", so the first store price seen
            // becomes the reference shown as the old price.
            if(currentItem.BaseValueString == "0")
                currentItem.BaseValueString = price;
            // The first non-zero store price seen becomes the reference price. Later calls compare
            // against it to decide whether a sale is running.
            if(currentItem.BaseValue == 0)
                currentItem.BaseValue = pParsed;

            //Checking whether we're displaying reduced prices in case of huge prices (integers) => displaying amount changes from app store
            if(pParsed > currentItem.BaseValue) {
                currentItem.BaseValue = pParsed;
                currentItem.BaseValueString = price;
            }

            // we no longer retrieve & assume to have a title string => always displaying coin amount
            title = ((IAPItemCoinpack)currentItem).CoinAmount + "{COIN}";
            descriptionLabel.text = title;
            // The sale test is "current price below BaseValue". The old-price object, the banner
            // and the SALE text below all use this same condition.
            NGUITools.SetActive(oldPrice, pParsed < currentItem.BaseValue); //Display when sale is active
            priceLabel.text = price;
            oldPriceLabel.text = currentItem.BaseValueString;

            NGUITools.SetActive(banner, currentItem.IsNew || currentItem.IsMostPopular || currentItem.IsBestValue || pParsed < currentItem.BaseValue);
            if(bannerLabel) {
                // Sale has the highest priority, then New, Most Popular and Best Value. Only one
                // text is shown, even when several flags are set.
                if(pParsed < currentItem.BaseValue)
                    bannerLabel.text = (bannerSaleText.LocaID != string.Empty) ? Localizer.Get(bannerSaleText.LocaID) : "SALE!";
                else if(currentItem.IsNew)
                    bannerLabel.text = (bannerNewText.LocaID != string.Empty) ? Localizer.Get(bannerNewText.LocaID) : "NEW!";
                else if(currentItem.IsMostPopular)
                    bannerLabel.text = (bannerPopularText.LocaID != string.Empty) ? Localizer.Get(bannerPopularText.LocaID) : "POPULAR!";
                else if(currentItem.IsBestValue)
                    bannerLabel.text = (bannerBestValueText.LocaID != string.Empty) ? Localizer.Get(bannerBestValueText.LocaID) : "BEST VALUE!";
            }

        }

        /// <summary>
        /// Updates the reachability visuals.
        /// </summary>
        /// <param name="reachable">True if the app is connected to the internet, false otherwise.</param>
        public void UpdateReachability(bool reachable) {
            // When offline, only the price label is replaced. A full refresh through UpdateData
            // runs again once reachability returns.
            if(!reachable)
                priceLabel.text = Localizer.Get("IAPMenu.Button.Offline");
            else
                UpdateData(currentItem);
        }

        /// <summary>
        /// Raises the localize event.
        /// </summary>
        /// <param name="localizer">Localizer.</param>
        private void OnLocalize(Localizer localizer) {
            // Rebuilds every label so that localized banner and price texts follow a language
            // change. This requires currentItem to be set.
            UpdateData(currentItem);
        }

        /// <summary>
        /// Raises the returned to pool event. Used to reset events to null in order to prevent ref leaks.
        /// </summary>
        private void OnReturnedToPool() {
            // Called when the item goes back to the pool. Clearing the subscribers keeps the old
            // menu from getting clicks meant for the item's next use.
            OnClicked = null;
            currentItem = null;
        }
    }
}
