/*
 * Runs the shop hub menu, with one button each for in-app purchases, the four rooms and cat boxes,
 * plus a back button. Awake wires each assigned button to a handler and subscribes to network
 * reachability events, and OnDestroy removes that subscription. OnEnable refreshes the NEW and
 * SALE banners from new-item counts and store prices and greys the purchase button when the device
 * is offline. Every click goes through HandleOverviewButtonClickedEvent, which sets up the
 * destination menu's back target and category before ActivateShopMenu switches menus by name
 * through MenuManager.
 */
using System;
using elbeRo.Localization;
using UnityEngine;

namespace CatHotel.UI
{
    public class UIShopOverview : AbstractPlayerMenu<UIShopOverview>
    {
        [SerializeField]
        private UIShopOverviewButton IAPButton;

        [SerializeField]
        private UIShopOverviewButton catBoxesButton;

        [SerializeField]
        private UIShopOverviewButton catRoomButton;

        [SerializeField]
        private UIShopOverviewButton playRoomButton;

        [SerializeField]
        private UIShopOverviewButton medicalRoomButton;

        [SerializeField]
        private UIShopOverviewButton careRoomButton;

        [SerializeField]
        private GameObject backButton;

        [SerializeField]
        private UILabel headerLabel;

        [Header("Localization")]
        [SerializeField]
        LocalizationSelector shopHeaderText = new LocalizationSelector("Shop.Header");

        [SerializeField]
        LocalizationSelector shopBannerNew = new LocalizationSelector("Shop.Banner");

        /// <summary>
        /// Starts with the same key as shopBannerNew, so the SALE and NEW texts differ only when
        /// the inspector sets different keys.
        /// </summary>
        [SerializeField]
        LocalizationSelector shopBannerSale = new LocalizationSelector("Shop.Banner");

        protected override void Awake()
        {
            base.Awake();

            // Paired with RemoveListener in OnDestroy, so the subscription lasts as long as the
            // object, not only while the menu is enabled.
            EventSystem.Instance.AddListener<NetworkReachabilityEvent>(this.HandleNetworkReachabilityEvent);

            // Each button is optional and skipped when unassigned; assigning onClick replaces any
            // handler set earlier on that listener.
            if (IAPButton)
            {
                UIEventListener.Get(IAPButton.gameObject).onClick = this.HandleIAPButtonClickedEvent;
            }

            if (catBoxesButton)
            {
                UIEventListener.Get(catBoxesButton.gameObject).onClick = this.HandleCatBoxesButtonClickedEvent;
            }

            if (catRoomButton)
            {
                UIEventListener.Get(catRoomButton.gameObject).onClick = this.HandleCatRoomButtonClickedEvent;
            }

            if (playRoomButton)
            {
                UIEventListener.Get(playRoomButton.gameObject).onClick = this.HandlePlayButtonClickedEvent;
            }

            if (medicalRoomButton)
            {
                UIEventListener.Get(medicalRoomButton.gameObject).onClick = this.HandleMedicalRoomButtonClickedEvent;
            }

            if (careRoomButton)
            {
                UIEventListener.Get(careRoomButton.gameObject).onClick = this.HandleCareButtonClickedEvent;
            }

            if (backButton)
            {
                UIEventListener.Get(backButton).onClick = this.HandleBackButtonClickedEvent;
            }
        }

        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveListener<NetworkReachabilityEvent>(this.HandleNetworkReachabilityEvent);
            base.OnDestroy();
        }

        protected virtual void Update()
        {
            // Player pressed back button, we emulate a call to the screen-specific handler.
            if (Input.GetKeyDown(KeyCode.Escape) && !MonoBehaviourSingleton<MenuManager>.Instance.IsAnyDialogActive && MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Finished)
            {
                // Escape is ignored while any dialog is open or before the tutorial has finished;
                // the handler never reads its argument.
                HandleBackButtonClickedEvent(this.backButton);
            }
        }

        /// <summary>
        /// Returns true as soon as one item's parsed store price is below its BaseValue, e.g.
        /// BaseValue 4.99 and store price "2.99"; items with no price are skipped, and unparsable
        /// prices are logged and skipped.
        /// </summary>
        private bool HasIAPSale()
        {
            AbstractIAPItem[] items = MonoBehaviourSingleton<IAPItemManager>.Instance.Items;
            // Without a store connection no prices are checked, so no sale is reported.
            if (Singleton<IAPManager>.Instance.IsConnected)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    float price = 0f;
                    string priceString = String.Empty;
                    if (Singleton<IAPManager>.Instance.GetPriceValue(items[i].SKU, out priceString))
                    {
                        if (!float.TryParse(priceString, out price))
                        {
                            Debug.LogError("could not parse price float value");
                        }
                        else if (price < items[i].BaseValue)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Runs on every opening, so the banners reflect items unlocked since the last visit.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            int iapCounter = MonoBehaviourSingleton<IAPItemManager>.Instance.GetNumberOfNewIAPItems();
            // New-item counts for each room depend on the player's current hotel stars.
            int catRoomCounter = MonoBehaviourSingleton<ItemSystem>.Instance.GetNumberOfNewDecoItems(LocalPlayer.Instance.Record.HotelStars, RoomType.CatRoom);
            int catBoxesCounter = MonoBehaviourSingleton<ItemSystem>.Instance.GetNumberOfNewDecoItems(LocalPlayer.Instance.Record.HotelStars, RoomType.CatBoxes);
            int playRoomCounter = MonoBehaviourSingleton<ItemSystem>.Instance.GetNumberOfNewDecoItems(LocalPlayer.Instance.Record.HotelStars, RoomType.PlayRoom);
            int careRoomCounter = MonoBehaviourSingleton<ItemSystem>.Instance.GetNumberOfNewDecoItems(LocalPlayer.Instance.Record.HotelStars, RoomType.CareRoom);
            int medicalRoomCounter = MonoBehaviourSingleton<ItemSystem>.Instance.GetNumberOfNewDecoItems(LocalPlayer.Instance.Record.HotelStars, RoomType.MedicalRoom);

            if (IAPButton)
            {
                // Greys on device reachability alone here, while HandleNetworkReachabilityEvent
                // also requires a store connection.
                SetButtonColor(this.IAPButton.gameObject, (Application.internetReachability != NetworkReachability.NotReachable) ? Color.white : Color.grey);

                // SALE takes precedence, so a discount hides the NEW banner even when new purchase
                // items exist.
                if (HasIAPSale())
                {
                    IAPButton.ShowBanner(true, (shopBannerSale.LocaID != String.Empty) ? Localizer.Get(shopBannerSale.LocaID) : "SALE!");
                }
                else
                {
                    IAPButton.ShowBanner((iapCounter > 0), (shopBannerNew.LocaID != String.Empty) ? Localizer.Get(shopBannerNew.LocaID) : "NEW!");
                }

            }

            if (catBoxesButton)
            {
                catBoxesButton.ShowBanner((catBoxesCounter > 0), (shopBannerNew.LocaID != String.Empty) ? Localizer.Get(shopBannerNew.LocaID) : "NEW!");
            }

            if (catRoomButton)
            {
                catRoomButton.ShowBanner((catRoomCounter > 0), (shopBannerNew.LocaID != String.Empty) ? Localizer.Get(shopBannerNew.LocaID) : "NEW!");
            }

            if (playRoomButton)
            {
                playRoomButton.ShowBanner((playRoomCounter > 0), (shopBannerNew.LocaID != String.Empty) ? Localizer.Get(shopBannerNew.LocaID) : "NEW!");
            }

            if (medicalRoomButton)
            {
                medicalRoomButton.ShowBanner((medicalRoomCounter > 0), (shopBannerNew.LocaID != String.Empty) ? Localizer.Get(shopBannerNew.LocaID) : "NEW!");
            }

            if (careRoomButton)
            {
                careRoomButton.ShowBanner((careRoomCounter > 0), (shopBannerNew.LocaID != String.Empty) ? Localizer.Get(shopBannerNew.LocaID) : "NEW!");
            }

            if (headerLabel)
            {
                headerLabel.text = (shopHeaderText.LocaID != String.Empty) ? Localizer.Get(shopHeaderText.LocaID) : "Cat Hotel - Shop"; 
            }
        }

        /// <summary>
        /// Maps a shop category to a menu name and activates that menu. All five room and cat-box
        /// categories share ShopRoomMenu, whose content must be set through UIShopRoomMenu before
        /// this call. PreviousMenu returns without switching, and any value without a case leaves
        /// the target empty and only logs a warning.
        /// </summary>
        public static void ActivateShopMenu(ShopCategory category)
        {
            string target = String.Empty;

            switch (category)
            {
                case ShopCategory.None:
                    // Going back to the game view also resets its sub menu before the switch.
                    UIGameView.Instance.ResetSubMenu();
                    target = "GameView";
                    break;
                case ShopCategory.PreviousMenu:
                    return;
                case ShopCategory.IAPShop:
                    target = "ShopIAP";
                    break;
                case ShopCategory.ShopOverview:
                    target = "ShopOverview";
                    break;
                case ShopCategory.CatRoomShop:
                    target = "ShopRoomMenu";
                    break;
                case ShopCategory.PlayRoomShop:
                    target = "ShopRoomMenu";
                    break;
                case ShopCategory.MedicalRoomShop:
                    target = "ShopRoomMenu";
                    break;
                case ShopCategory.CareRoomShop:
                    target = "ShopRoomMenu";
                    break;
                case ShopCategory.CatBoxShop:
                    target = "ShopRoomMenu";
                    break;
                default:
                    break;
            }

            if (target != String.Empty)
            {
                MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu(target, null, MenuDeactivationType.Deactivate);
   
            }
            else
            {
                Debug.LogWarning("empty shop target");
            }

        }

        /// <summary>
        /// Includes inactive child widgets and leaves labels untouched, so text keeps its color
        /// while the button is greyed.
        /// </summary>
        private void SetButtonColor(GameObject button, Color color)
        {
            UIWidget[] widgets = button.GetComponentsInChildren<UIWidget>(true);
            for (int i = widgets.Length; i-- > 0; )
            {
                if(!(widgets[i] is UILabel))
                    widgets[i].color = color;
            }
        }

        /// <summary>
        /// The IAP shop gets the overview as its back target, while room shops get the overview as
        /// previous menu, the chosen category, and the First sub category. None skips this setup
        /// and returns to the game view.
        /// </summary>
        private void HandleOverviewButtonClickedEvent(ShopCategory category)
        {

            if (category == ShopCategory.IAPShop)
            {
                UIIAPShopMenu.Instance.BackButtonTarget = ShopCategory.ShopOverview;
            }
            else if(category != ShopCategory.None)
            {
                UIShopRoomMenu.Instance.PreviousCategory = ShopCategory.ShopOverview;
                UIShopRoomMenu.Instance.Category = category;
                UIShopRoomMenu.Instance.SelectSubCategory(ItemCategory.First); 
            }

            ActivateShopMenu(category);
          
        }

        private void HandleBackButtonClickedEvent(GameObject go)
        {           
            HandleOverviewButtonClickedEvent(ShopCategory.None);
        }

        private void HandleIAPButtonClickedEvent(GameObject go)
        {
            // Needs both device reachability and a store connection; otherwise a message box
            // offers to reconnect.
            if(Application.internetReachability != NetworkReachability.NotReachable && Singleton<IAPManager>.Instance.IsConnected)
            {
                HandleOverviewButtonClickedEvent(ShopCategory.IAPShop);
            }
            else
            {
                // OK only retries the store connection, so the player has to press the purchase
                // button again once it succeeds.
                MonoBehaviourSingleton<UIMessageBox>.Instance.Show("NoConnection.TitleIAP", "NoConnection.Message", buttons: new ButtonCallback[0], okCallback: () => {
                        Singleton<IAPManager>.Instance.TryConnect();
                });              
            }
        }

        private void HandleCatBoxesButtonClickedEvent(GameObject go)
        {
            HandleOverviewButtonClickedEvent(ShopCategory.CatBoxShop);
        }

        private void HandleCatRoomButtonClickedEvent(GameObject go)
        {
            HandleOverviewButtonClickedEvent(ShopCategory.CatRoomShop);
        }

        private void HandlePlayButtonClickedEvent(GameObject go)
        {
            HandleOverviewButtonClickedEvent(ShopCategory.PlayRoomShop);
        }

        private void HandleMedicalRoomButtonClickedEvent(GameObject go)
        {
            HandleOverviewButtonClickedEvent(ShopCategory.MedicalRoomShop);
        }

        private void HandleCareButtonClickedEvent(GameObject go)
        {
            HandleOverviewButtonClickedEvent(ShopCategory.CareRoomShop);
        }

        /// <summary>
        /// Retries the store connection whenever it is down, then greys the purchase button unless
        /// the store is connected and the new reachability is not NotReachable.
        /// </summary>
        public void HandleNetworkReachabilityEvent(NetworkReachabilityEvent ev)
        {
            if(!Singleton<IAPManager>.Instance.IsConnected)
            {
                Singleton<IAPManager>.Instance.TryConnect();
            }

            bool reachable = ev.Reachability != NetworkReachability.NotReachable;

            if (IAPButton)
            {
                SetButtonColor(this.IAPButton.gameObject, (Singleton<IAPManager>.Instance.IsConnected && reachable) ? Color.white : Color.grey);                
            }
            else
            {
                Debug.LogWarning("ShopOverview.HandleNetworkReachabilityEvent: IAPButton is not assigned.");
            }
        }
    }
}
