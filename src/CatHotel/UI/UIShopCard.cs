using UnityEngine;
using System;
using elbeRo.Localization;
using CatHotel.MiniGames;

namespace CatHotel.UI {
    /// <summary>
    /// UIShopCard is the view class that represents how a decorationsitem should
    /// look like in the 3d stage. Stars, etc.
    /// </summary>
    public class UIShopCard : CachedMonoBehaviour {

        public int SortingOrder {
            get;
            set;
        }

        public Animator Animator {
            get;
            private set;
        }

		/// <summary>
		/// Sets the type of the item  - only sets the decoration type -.
		/// </summary>
		/// <param name="newItem">New item.</param>
        public void SetItemType(SerializableItem newItem) {
            miniGameItem = null;
			decoItem = newItem;
			SortingOrder = newItem.SortingOrder;
			UpdateDecoItemTypeData();
		}

        public int GetItemID() {
            // Assumes one of the two items has been assigned. Calling this before either
            // SetItemType overload throws.
            return (decoItem != null) ? decoItem.Id : miniGameItem.Id;
        }

        public GameObject GetBuyButton() {
            return buyButton;
        }
        
        public void EnableButtons() {
            // Turns the colliders back on for the card, the info button and the back side, so all
            // three accept taps again.
            collider.enabled = true;
            infoButton.collider.enabled = true;
            backContainer.collider.enabled = true;
        }

        public void SetItemViewed() {
            if(decoItem != null)
                decoItem.IsNew = false;

            if(miniGameItem != null)
                miniGameItem.IsNew = false;
        }
		
		/// <summary>
		/// Updates the decoration item type data.
		/// </summary>
		private	void UpdateDecoItemTypeData() {
			cardTypeLabel.text = Decoration.GetLocalizedItemTypeName(decoItem.ItemType);
			// Set the labels accordingly
			string labelText = decoItem.Price.IntToStringCulture() + "{COIN}";
			buyButtonLabel.text = labelText;
			buyButtonLabelUnavailable.text = labelText;
            priceLockedLabel.text = labelText;
			cardNameLabel.text = decoItem.ItemName != string.Empty ? Localizer.Get(decoItem.ItemName) : decoItem.name;
			cardDescriptionLabel.text = decoItem.Description != string.Empty ? Localizer.Get(decoItem.Description) : string.Empty;
			// With no shop sprite name, both icons keep whatever sprite they had before. A pooled
			// card can therefore show the previous item's icon.
			if(decoItem.ShopIcon.spriteName != string.Empty) {
            	objectIcon.ApplySerializedSprite(decoItem.ShopIcon);
            	lockedObjectIcon.ApplySerializedSprite(decoItem.ShopIcon);
            	lockedObjectIcon.alpha = 0.25f;
            }
			
            bool hasStarsToUnlock = LocalPlayer.Instance.Record.HotelStars >= decoItem.StarsToUnlock;
            // The item counts as owned only when the count equals MaxStackableAmount exactly. A
            // count above the maximum does not show Owned.
            bool hasMaxAmountOfItem = LocalPlayer.Instance.Record.DecorationInventory.Count(decoItem) == decoItem.MaxStackableAmount;
            bool hasEnoughCredits = LocalPlayer.Instance.Record.Credits >= decoItem.Price;
            
            // Set the state of the card according to the following order:
            // 1.) If the item is not unlocked yet (missing hotels stars), we're using the Locked state
            // 2.) If the player already owns the maximum amount of items, we're using the Owned state
            // 3.) If the player is theoretically able to buy the item, but doesn't have enough credits, we're using the Unavailable state
            // 4.) Otherwise, we're using the active Front state, which allows buying the item
            if(!hasStarsToUnlock) {
                SetCardState(ShopCardState.Locked);
            } else if(hasMaxAmountOfItem) {
                SetCardState(ShopCardState.Owned);
            } else if(!hasEnoughCredits)     {
                SetCardState(ShopCardState.Unavailable);
            } else {
                SetCardState(ShopCardState.Front);
            }
            
            // Display the correct banner
            UpdateBanner();
            
            // Display the icon modules
            NGUITools.SetActive(modulesBackground, (decoItem.HasBonusEffect || decoItem.Stackable || decoItem.IsAutomatic));
            NGUITools.SetActive(moduleAutomatic, decoItem.IsAutomatic);
            NGUITools.SetActive(moduleCount, decoItem.Stackable);
            
            // IF the item is stackable, start at the current amount the player has
            if(decoItem.Stackable) {
                int rollingCounterStart = LocalPlayer.Instance.Record.DecorationInventory.Count(decoItem);
                moduleCount.GetComponent<UICountModule>().SetCounter(rollingCounterStart);
            }
            
            // Disabled at the moment
			NGUITools.SetActive(moduleSkin, false);
            
            bool isBoosted = false;    // wellbeing boost of 8 or more
            bool isDoubleBoosted = false;   // wellbeing boost of 12 or more
            // Only WellBeing targets are summed for decorations. For example, 5 and 4 make 9,
            // which shows the single boost; 12 or more shows only the double boost. The two flags
            // are never both set.
            if(decoItem.HasBonusEffect) {
                int amount = decoItem.BonusValues.data.Length;
                int wellbeingPercentage = 0;    // total percentage the item increases wellbeing
                for(int i = 0; i < amount; i++) {
                    if(decoItem.BonusValues.data[i].target == CatPropertyType.WellBeing)
                        wellbeingPercentage += decoItem.BonusValues.data[i].value;
                }

                // The thresholds are 8 and 12. Below 8 neither boost module is shown.
                if(wellbeingPercentage >= 8) {
                    isBoosted = true;
                    if(wellbeingPercentage >= 12) {
                        isBoosted = false;
                        isDoubleBoosted = true;
                    }
                }
            }
            NGUITools.SetActive(moduleBoost, (decoItem.HasBonusEffect && isBoosted));
            NGUITools.SetActive(moduleDoubleBoost, (decoItem.HasBonusEffect && isDoubleBoosted));

		}

        public void SetItemType(MiniGames.MiniGameItem newMiniGameItem)
        {
            miniGameItem = newMiniGameItem;
            decoItem = null;
            SortingOrder = newMiniGameItem.SortingOrder;
            UpdateMinigameItemTypeData();
        }

        private void UpdateMinigameItemTypeData()
        {
            cardTypeLabel.text = MiniGames.MiniGameItem.GetLocalizedItemTypeName(miniGameItem.MiniGameType);
            // Set the labels accordingly
            string labelText = miniGameItem.Price.IntToStringCulture() + "{COIN}";
            buyButtonLabel.text = labelText;
            buyButtonLabelUnavailable.text = labelText;
            priceLockedLabel.text = labelText;
            cardNameLabel.text = miniGameItem.ItemName != string.Empty ? Localizer.Get(miniGameItem.ItemName) : miniGameItem.name;
            cardDescriptionLabel.text = miniGameItem.Description != string.Empty ? Localizer.Get(miniGameItem.Description) : string.Empty;

            if (miniGameItem.ShopIcon.spriteName != string.Empty)
            {
                objectIcon.ApplySerializedSprite(miniGameItem.ShopIcon);
                lockedObjectIcon.ApplySerializedSprite(miniGameItem.ShopIcon);
                lockedObjectIcon.alpha = 0.25f;
            }


            bool hasStarsToUnlock = LocalPlayer.Instance.Record.HotelStars >= miniGameItem.StarsToUnlock;
            // Ownership for mini-game items comes from LocalPlayer.OwnsItem. The banner below
            // counts MiniGameItemInventory against MaxStackableAmount instead, so the two checks
            // can disagree.
            bool hasMaxAmountOfItem = LocalPlayer.Instance.OwnsItem(miniGameItem);
            bool hasEnoughCredits = LocalPlayer.Instance.Record.Credits >= miniGameItem.Price;

            // Set the state of the card according to the following order:
            // 1.) If the item is not unlocked yet (missing hotels stars), we're using the Locked state
            // 2.) If the player already owns the maximum amount of items, we're using the Owned state
            // 3.) If the player is theoretically able to buy the item, but doesn't have enough credits, we're using the Unavailable state
            // 4.) Otherwise, we're using the active Front state, which allows buying the item
            if (!hasStarsToUnlock)
            {
                SetCardState(ShopCardState.Locked);
            }
            else if (hasMaxAmountOfItem)
            {
                SetCardState(ShopCardState.Owned);
            }
            else if (!hasEnoughCredits)
            {
                SetCardState(ShopCardState.Unavailable);
            }
            else
            {
                SetCardState(ShopCardState.Front);
            }

            // Display the correct banner
            UpdateBanner();

            // Display the icon modules
            NGUITools.SetActive(modulesBackground, (miniGameItem.HasBonusEffect || miniGameItem.HasVisualEffect));
            // Mini-game items never show the automatic or count modules. The skin module appears
            // when the item has a visual effect.
            NGUITools.SetActive(moduleAutomatic, false);
            NGUITools.SetActive(moduleCount, false);
            NGUITools.SetActive(moduleSkin, miniGameItem.HasVisualEffect);

            bool isBoosted = false;    // wellbeing boost of 8 or more
            bool isDoubleBoosted = false;   // wellbeing boost of 12 or more
            if (miniGameItem.HasBonusEffect)
            {
                int amount = miniGameItem.BonusValues.data.Length;
                int wellbeingPercentage = 0;    // total percentage the item increases wellbeing
                for (int i = 0; i < amount; i++)
                {
                    MiniGameCatPropertiesChange.Data data = miniGameItem.BonusValues.data[i];
                    // For mini-game items, wellbeing is the sum of Fun, Health and Hygiene, using
                    // the same 8 and 12 thresholds as decorations.
                    if (data.target == CatPropertyType.Fun || 
                        data.target == CatPropertyType.Health ||
                        data.target == CatPropertyType.Hygiene)
                        wellbeingPercentage += data.value;
                }

                if (wellbeingPercentage >= 8)
                {
                    isBoosted = true;
                    if (wellbeingPercentage >= 12)
                    {
                        isBoosted = false;
                        isDoubleBoosted = true;
                    }
                }
            }
            NGUITools.SetActive(moduleBoost, (miniGameItem.HasBonusEffect && isBoosted));
            NGUITools.SetActive(moduleDoubleBoost, (miniGameItem.HasBonusEffect && isDoubleBoosted));
        }
        
        /// <summary>
        /// Update the banner and its text.
        /// </summary>
        private void UpdateBanner() {
            // The banner reads currentState, so it has to run after SetCardState. A card showing
            // its back always hides the banner.
            if (banner)
            {
                if (decoItem != null) {
                    NGUITools.SetActive(banner.gameObject, ((decoItem.IsNew || LocalPlayer.Instance.Record.DecorationInventory.Count(decoItem) == decoItem.MaxStackableAmount ||
                                            currentState == ShopCardState.Locked) && currentState != ShopCardState.Back));
                    
                    if (bannerLabel) {
                        // A locked card shows the banner with empty text. Sold out takes priority
                        // over New.
                        if (currentState != ShopCardState.Locked) {
                            if(LocalPlayer.Instance.Record.DecorationInventory.Count(decoItem) == decoItem.MaxStackableAmount)
                                bannerLabel.text = (bannerSoldOutText.LocaID != string.Empty) ? Localizer.Get(bannerSoldOutText.LocaID) : "SOLD OUT!";
                            else if(decoItem.IsNew)
                                bannerLabel.text = (bannerNewText.LocaID != string.Empty) ? Localizer.Get(bannerNewText.LocaID) : "NEW!";
                        } else
                            bannerLabel.text = string.Empty;
                    }
                }

                if (miniGameItem != null)
                {
                    NGUITools.SetActive(banner.gameObject, ((miniGameItem.IsNew || LocalPlayer.Instance.Record.MiniGameItemInventory.Count(miniGameItem) == miniGameItem.MaxStackableAmount ||
                                            currentState == ShopCardState.Locked) && currentState != ShopCardState.Back));

                    if (bannerLabel)
                    {
                        if (currentState != ShopCardState.Locked)
                        {
                            if (LocalPlayer.Instance.Record.MiniGameItemInventory.Count(miniGameItem) == miniGameItem.MaxStackableAmount)
                                bannerLabel.text = (bannerSoldOutText.LocaID != string.Empty) ? Localizer.Get(bannerSoldOutText.LocaID) : "SOLD OUT!";
                            else if (miniGameItem.IsNew)
                                bannerLabel.text = (bannerNewText.LocaID != string.Empty) ? Localizer.Get(bannerNewText.LocaID) : "NEW!";
                        }
                        else
                            bannerLabel.text = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the state of the card.
        /// </summary>
        /// <param name="state">State.</param>
        /// <param name="animate">If set to <c>true</c> animate.</param>
		public void SetCardState(ShopCardState state, bool animate = false) {
            // lastState records the state held before this call. TurnCard uses it to restore the
            // front after the card is flipped to its back.
            lastState = currentState;
            
    			NGUITools.SetActive(frontContainer, false);
    			NGUITools.SetActive(lockedContainer, false);
    			NGUITools.SetActive(backContainer, false);
    			
    			switch(state) {
                    case ShopCardState.Front :
                        // Show the buy button overlay container
                        NGUITools.SetActive(frontContainer, true);
                        NGUITools.SetActive(infoButton, true);
                        NGUITools.SetActive(buyButton, true);
                        NGUITools.SetActive(buyButtonLabel.gameObject, true);
                        NGUITools.SetActive(buyButtonLabelUnavailable.gameObject, false);
                        frameSprite.ApplySerializedSprite(lilacFrame);
                        buyButtonSprite.ApplySerializedSprite(lilacButton);
                        banner.ApplySerializedSprite(lilacBanner);
                        break;
                    
                    case ShopCardState.Back :
                        // Show the back of the card
                        NGUITools.SetActive(backContainer, true);
                        NGUITools.SetActive(infoButton, false);
                        break;
                        
                    case ShopCardState.Locked :
                        // Show the Locked container
                        NGUITools.SetActive(lockedContainer, true);
                        NGUITools.SetActive(infoButton, true);
                        frameSprite.ApplySerializedSprite(grayFrame);
                        banner.ApplySerializedSprite(grayBanner);
                        
                        // Stars are drawn only when exactly five star objects are assigned. Filled
                        // stars mark the player's current star level. Only the first StarsToUnlock
                        // stars are shown: with 3 stars needed and 1 owned, three stars appear and
                        // one of them is filled.
                        if(stars.Length == 5) {
                            if(decoItem != null || miniGameItem != null) {
                                // Go through all the stars and apply sprites and set active
                                HotelStars currentStars = LocalPlayer.Instance.Record.HotelStars;
                                HotelStars starsToUnlock = decoItem != null ? decoItem.StarsToUnlock : miniGameItem.StarsToUnlock;
                                
                                for(int i = 0; i < 5; i++) {
                                    stars[i].GetComponent<UISprite>().ApplySerializedSprite((currentStars > (HotelStars)i) ? activeStar : inactiveStar);
                                    NGUITools.SetActive(stars[i], (starsToUnlock > (HotelStars)i));
                                }
                                // The grid is repositioned so the visible stars close the gaps
                                // left by the hidden ones.
                                starsGrid.Reposition();
                            }
                        }
                        break;
                        
                    case ShopCardState.Owned :
                        // Show the buy button overlay container
                        NGUITools.SetActive(frontContainer, true);
                        NGUITools.SetActive(infoButton, true);
                        NGUITools.SetActive(buyButton, false);
                        frameSprite.ApplySerializedSprite(greenFrame);
                        banner.ApplySerializedSprite(greenBanner);
                        break;
    
                    case ShopCardState.Unavailable :
                        // Show the buy button overlay container
                        NGUITools.SetActive(frontContainer, true);
                        NGUITools.SetActive(infoButton, true);
                        NGUITools.SetActive(buyButton, true);
                        NGUITools.SetActive(buyButtonLabel.gameObject, false);
                        NGUITools.SetActive(buyButtonLabelUnavailable.gameObject, true);
                        frameSprite.ApplySerializedSprite(redFrame);
                        buyButtonSprite.ApplySerializedSprite(redButton);
                        banner.ApplySerializedSprite(redBanner);
                        break;
                }
			
			// Assigned after all the visuals are done, so that lastState above still holds the
			// previous value.
			currentState = state;
		}
        
        /// <summary>
        /// Starts the tween for turning the card around (eases out, swaps the state of the card, eases in, stops the tween)
        /// </summary>
        /// <param name="back">If set to <c>true</c> the card is turned to its back side, otherwise back to its previous state</param>
        private void TurnCard(bool back) {
            // A new flip starts only once turnCardTween is cleared, so taps during a flip are
            // ignored. It is cleared only when the second half finishes.
            if(turnCardTween == null) {
                // The first half rotates the card by 90° around Y so it turns edge-on. The state
                // swap happens at that moment, while the card face cannot be seen.
                GoTweenConfig cardTweenConfig = new GoTweenConfig().localRotation(Quaternion.Euler(new Vector3(0.0f, 90.0f, 0.0f)), true).setEaseType(easeTypeHalf);
                cardTweenConfig.onComplete(delegate(AbstractGoTween t) {
                    // Swap the state to the next one (either from front to back or from back to state before)
                    if(back) {
                        SetCardState(ShopCardState.Back);
                    } else {
                        SetCardState(lastState);
                    }
                    
                    // Refreshed after the state swap, so that the banner is hidden on the back and
                    // restored on the front.
                    UpdateBanner();
                    
                    // The second half rotates by a further -90°, back to the starting angle, now
                    // showing the new face.
                    GoTweenConfig finishTweenConfig = new GoTweenConfig().localRotation(Quaternion.Euler(new Vector3(0.0f, -90.0f, 0.0f)), true).setEaseType(easeTypeFinish);
                    finishTweenConfig.onComplete(delegate(AbstractGoTween q) {
                        turnCardTween = null;
                    });
                    
                    Go.to(cachedTransform, tweenTime, finishTweenConfig);
                });
                
                turnCardTween = Go.to(cachedTransform, tweenTime, cardTweenConfig);
            }
        }
		
		/// <summary>
		/// Raises the MonoBehavior awake event.
		/// </summary>
		protected override void Awake() {
		    base.Awake();
			UIEventListener.Get(cachedGameObject).onClick = HandleCardClickedEvent;
			
			if(infoButton != null)
				UIEventListener.Get(infoButton).onClick = HandleInfoButtonClickedEvent;

            if(backContainer != null)
				UIEventListener.Get(backContainer).onClick = HandleBackSideButtonClickedEvent;
			
			// Applies the default Locked state on Awake, so the containers match currentState
			// before any item is set.
			SetCardState(currentState);
		}

        /// <summary>
        /// Raises the enable event.
        /// </summary>
        protected override void OnEnable() {
            // Subscribed only while the card is enabled, so hidden cards skip refreshes. OnDisable
            // removes the listener to match.
            Singleton<EventSystem>.Instance.AddListener<PlayerRecordEvent>(HandlePlayerRecordEvent);
            base.OnEnable();
        }

        private void OnDisable()
        {
            Singleton<EventSystem>.Instance.RemoveListener<PlayerRecordEvent>(HandlePlayerRecordEvent);
        }

        /// <summary>
        /// Handles the event when the player record has changed
        /// </summary>
        /// <param name="ev"></param>
        private void HandlePlayerRecordEvent(PlayerRecordEvent ev) {
            if(ev.player == LocalPlayer.Instance) {
                // Only changes to credits, inventory or hotel stars trigger a refresh. Each of
                // these can change the card's state or its banner.
                if((ev.ChangeType & PlayerRecordEvent.RecordChangeType.Credits) == PlayerRecordEvent.RecordChangeType.Credits || 
                    (ev.ChangeType & PlayerRecordEvent.RecordChangeType.Inventory) == PlayerRecordEvent.RecordChangeType.Inventory ||
                    (ev.ChangeType & PlayerRecordEvent.RecordChangeType.HotelStarsChanged) == PlayerRecordEvent.RecordChangeType.HotelStarsChanged) {
                    if(decoItem != null) {
                        UpdateDecoItemTypeData();
                    } else if(miniGameItem != null) {
                        UpdateMinigameItemTypeData();
                    }
                }
            }
		}
		
		/// <summary>
		/// Handles the card clicked event.
		/// </summary>
        /// <param name="go">Go.</param>
        private void HandleCardClickedEvent(GameObject go) {
            // Back-side taps are handled by the back container, and owned cards ignore taps. A tap
            // on a locked card explains how many stars are needed.
            switch (currentState) {
                case ShopCardState.Back:
                    // Handled by the HandleBackSideBouttonClicked event
                    break;
                case ShopCardState.Owned:
                    break;
                case ShopCardState.Locked:
                    ShowLockedDialog();
                    break;
                default: {
                        if (decoItem)
                        {
                            // Any result other than OK is reported as a lack of money, even when
                            // PurchaseResult gives another reason.
                            bool hasBoughtItem = LocalPlayer.Instance.PurchaseItem(decoItem) == PurchaseResult.OK;

                            if (hasBoughtItem)
                            {
                                // purchase the item
                                AudioManager.Play(purchaseSound);
                                decoItem.IsNew = false;
                                // The card is refreshed and the item is no longer marked new
                                // before the save, so the card shows Owned or Unavailable right
                                // away.
                                UpdateDecoItemTypeData();

                                if (buyButtonFX)
                                {
                                    GameObjectPool.Instantiate(buyButtonFX, cachedTransform, cachedTransform.position);
                                }

                                LocalPlayer.Instance.SavePlayer();
                            }
                            else
                            {
                                ShowNoMoneyDialog();
                            }
                        }
                        else if (miniGameItem)
                        {
                            bool hasBoughtItem = LocalPlayer.Instance.PurchaseItem(miniGameItem) == PurchaseResult.OK;

                            if (hasBoughtItem)
                            {
                                // purchase the item
                                AudioManager.Play(purchaseSound);
                                miniGameItem.IsNew = false;
                                UpdateMinigameItemTypeData();

                                if (buyButtonFX)
                                {
                                    GameObjectPool.Instantiate(buyButtonFX, cachedTransform, cachedTransform.position);
                                }

                                // If it is a smasher, we need to update picture on wall instantly
                                if (miniGameItem.MiniGameType == MiniGameItemType.SmasherItem)
                                {
                                    var playroom = FindObjectOfType<Playroom>();

                                    if (playroom)
                                    {
                                        playroom.UpdateSmasherDecorations();
                                    }
                                }

                                LocalPlayer.Instance.SavePlayer();
                            }
                            else
                            {
                                ShowNoMoneyDialog();
                            }
                        }
                    } break;
            }
        }
        
        /// <summary>
        /// Displays a message box when trying to buy an item is not possible because
        /// of not enough cat coins.
        /// </summary>
        private void ShowNoMoneyDialog() {
            // No dialog opens during the tutorial, so the purchase fails without any message.
            if(MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Finished) {
                // The LocaID itself is passed as the text, not Localizer.Get of it. The dialog
                // receives the ID or the English fallback.
                string titleText = (noMoneyDialogTitle.LocaID != string.Empty) ? noMoneyDialogTitle.LocaID : "Not enough Coins";
                string messageText = (noMoneyDialogMessage.LocaID != string.Empty) ? noMoneyDialogMessage.LocaID : "Go to coin pack shop?";
                
                MonoBehaviourSingleton<UINoMoneyDialog>.Instance.Show(
                    titleText,
                    messageText,
                    MessageBoxButtons.Yes | MessageBoxButtons.No,
                    (() => {
                        // The menu switches to the IAP shop only when the device has network
                        // access and the IAP manager is connected. Otherwise a retry dialog starts
                        // TryConnect.
                        if(Application.internetReachability != NetworkReachability.NotReachable && Singleton<IAPManager>.Instance.IsConnected) {
                            // Close menu and go to IAP Shop
                            MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu("ShopRoomMenu", (Menu m) => {
                                // Runs once the room menu is deactivated, so the IAP shop's back
                                // button can return to the same shop category.
                                UIMenuSingleton<UIIAPShopMenu>.Instance.BackButtonTarget = UIMenuSingleton<UIShopRoomMenu>.Instance.Category;
                                UIShopOverview.ActivateShopMenu(ShopCategory.IAPShop);
							});
                            return;
                        } else {
                            // Show no connection dialog with a retry connecting option
                            MonoBehaviourSingleton<UIMessageBox>.Instance.Show("NoConnection.TitleIAP", "NoConnection.Message", false, true,
	                            () => { Singleton<IAPManager>.Instance.TryConnect();
	                            });
                        }
                    })
                );
            }
        }
        
        /// <summary>
        /// Displays a message box when trying to buy an item, that is still to expensive 
        /// for the player, meaning its not unlocked yet.
        /// </summary>
        private void ShowLockedDialog() {
            if(MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Finished) {
                string messageText = (lockedDialogMessage.LocaID != string.Empty) ? Localizer.Get(lockedDialogMessage.LocaID) : "you need {TARGETVALUE} stars to unlock this item";
                // {TARGETVALUE} is replaced with the numeric star requirement, for example "you
                // need 3 stars to unlock this item".
                messageText = messageText.Substitute("{TARGETVALUE}", decoItem != null ? ((int)decoItem.StarsToUnlock).ToString() : ((int)miniGameItem.StarsToUnlock).ToString());
                
                MonoBehaviourSingleton<UIMessageBoxYesNo>.Instance.Show(
                    string.Empty,
                    messageText,
                    MessageBoxButtons.Yes | MessageBoxButtons.No,
                    (() => {
                        // The star shop records the room menu as the menu to go back to before it
                        // opens.
                        UIShopHotelStarMenu.Instance.PreviousMenuName = UIShopRoomMenu.Instance.cachedGameObject.name;
                        MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("ShopHotelStars");
                    })
                );
            }
        }
        
        /// <summary>
        /// Handles the info button clicked event. This will toggle between the front view
        /// and the back view of the shop item - Used for debugging atm.
        /// </summary>
        /// <param name="go">Go.</param>
        private void HandleInfoButtonClickedEvent(GameObject go) {
            // Opening the details counts as having seen the item, so it clears the New flag.
            TurnCard(true);
            
            if(decoItem != null)
                decoItem.IsNew = false;

            if(miniGameItem != null)
                miniGameItem.IsNew = false;
        }

        /// <summary>
        /// Handles the back side buttog clicked event. This will toggle between the front view
        /// and the back view of the shop item - Used for debugging atm.
        /// </summary>
        /// <param name="go">Go.</param>
        private void HandleBackSideButtonClickedEvent(GameObject go) {
            // Flips the card back to the state it had before it was turned.
            TurnCard(false);
        }

        /// <summary>
        /// The previous state of the card.
        /// </summary>
        private ShopCardState lastState;

        /// <summary>
        /// The decoration item this UIShopCard is displaying
        /// </summary>
        private SerializableItem decoItem;

        /// <summary>
        /// The mini game item this UIShopCard is displaying
        /// </summary>
        private MiniGames.MiniGameItem miniGameItem;

        /// <summary>
        /// The icon of the decoration item.
        /// </summary>
		[SerializeField]
		private UISprite objectIcon;

        /// <summary>
        /// The icon of the locked decoration item.
        /// </summary>
		[SerializeField]
		private UISprite lockedObjectIcon;

        /// <summary>
        /// The cat hotel star container .
        /// </summary>
		[SerializeField]
		private UIGrid starsGrid;

        /// <summary>
        /// The Name label.
        /// </summary>
		[SerializeField]
		private UILabel cardNameLabel;

        /// <summary>
        /// The Type label.
        /// </summary>
        [SerializeField]
        private UILabel cardTypeLabel;

        /// <summary>
        /// The Description label.
        /// </summary>
		[SerializeField]
		private UILabel cardDescriptionLabel;

        /// <summary>
        /// The front container.
        /// </summary>
		[SerializeField]
		[Header("Container")]
		private GameObject frontContainer;

        /// <summary>
        /// The back container.
        /// </summary>
		[SerializeField]
		private GameObject backContainer;

        /// <summary>
        /// The locked container.
        /// </summary>
		[SerializeField]
		private GameObject lockedContainer;

        /// <summary>
        /// The stars.
        /// </summary>
		[SerializeField]
		private GameObject[] stars;

        /// <summary>
        /// The active star sprite.
        /// </summary>
		[SerializeField]
		private SerializedSprite activeStar;

        /// <summary>
        /// The inactive star sprite.
        /// </summary>
		[SerializeField]
		private SerializedSprite inactiveStar;

        /// <summary>
        /// The frame sprite of the card.
        /// </summary>
        [SerializeField]
        [Header("Frame")]
        private UISprite frameSprite;

        /// <summary>
        /// The lilac frame of the card.
        /// </summary>
        [SerializeField]
        private SerializedSprite lilacFrame;

        /// <summary>
        /// The green frame of the card.
        /// </summary>
        [SerializeField]
        private SerializedSprite greenFrame;

        /// <summary>
        /// The red frame of the card.
        /// </summary>
        [SerializeField]
        private SerializedSprite redFrame;
        
        /// <summary>
        /// The gray frame of the card.
        /// </summary>
        [SerializeField]
        private SerializedSprite grayFrame;

        /// <summary>
        /// Banner of the shop card
        /// </summary>
        [SerializeField]
        [Header("Banner")]
        private UISprite banner;

        /// <summary>
        /// Banner label of the shop card
        /// </summary>
        [SerializeField]
        private UILabel bannerLabel;

		/// <summary>
		/// The banner of the card.
		/// </summary>
		[SerializeField]
		private SerializedSprite greenBanner;

        /// <summary>
        /// The banner of the card.
        /// </summary>
        [SerializeField]
        private SerializedSprite lilacBanner;

        /// <summary>
        /// The banner of the card.
        /// </summary>
		[SerializeField]
		private SerializedSprite grayBanner;

        /// <summary>
        /// The banner of the card.
        /// </summary>
		[SerializeField]
		private SerializedSprite redBanner;

        /// <summary>
        /// The info button.
        /// </summary>
		[SerializeField]
        [Header("Buttons")]
		private GameObject infoButton;

		/// <summary>
		/// The buy button.
		/// </summary>
		[SerializeField]
		private GameObject buyButton;

        /// <summary>
        /// The buy button sprite.
        /// </summary>
        [SerializeField]
        private UISprite buyButtonSprite;

        /// <summary>
        /// The red button sprite.
        /// </summary>
		[SerializeField]
		private SerializedSprite redButton;
		
		/// <summary>
		/// The lilac button sprite.
		/// </summary>
		[SerializeField]
        private SerializedSprite lilacButton;
		
		/// <summary>
		/// The button label.
		/// </summary>
		[SerializeField]
		private UILabel buyButtonLabel;

        /// <summary>
        /// The button label used when item is unavailable for buying.
        /// </summary>
		[SerializeField]
		private UILabel buyButtonLabelUnavailable;

        /// <summary>
        /// Price shown when card is locked
        /// </summary>
        [SerializeField]
        private UILabel priceLockedLabel;
        
        /// <summary>
        /// The current state of the card.
        /// </summary>
        private ShopCardState currentState = ShopCardState.Locked;

		/// <summary>
		/// The modules background.
		/// </summary>
		[SerializeField]
		[Header("Modules")]
		private GameObject modulesBackground;

		/// <summary>
		/// The module skin.
		/// </summary>
		[SerializeField]
		private GameObject moduleSkin;

		/// <summary>
		/// The module count.
		/// </summary>
		[SerializeField]
		private GameObject moduleCount;

        /// <summary>
        /// The module automatic.
        /// </summary>
        [SerializeField]
        private GameObject moduleAutomatic;

		/// <summary>
		/// The module boost.
		/// </summary>
		[SerializeField]
		private GameObject moduleBoost;

		/// <summary>
		/// The module double boost.
		/// </summary>
		[SerializeField]
		private GameObject moduleDoubleBoost;


		/// <summary>
		/// On puchase sound.
		/// </summary>
		[SerializeField]
		[Header("Sound")]
		private AudioObject purchaseSound;

        /// <summary>
        /// The tween time for turning the card in sec.
        /// </summary>
        [SerializeField]
        private float tweenTime = 0.5f;
        
        /// <summary>
        /// The easing function for easing in and out.
        /// </summary>
        [SerializeField]
        [Header("Card Tween")]
        private GoEaseType easeTypeHalf;
        
        /// <summary>
        /// The easing function for easing in and out.
        /// </summary>
        [SerializeField]
        private GoEaseType easeTypeFinish;

        /// <summary>
        /// Fx played when player buys buy button is clicked
        /// </summary>
        [SerializeField]
        [Header("FX")]
        private GameObject buyButtonFX;

        /// <summary>
        /// The Tween component for turning the card. To prevent multiple instances at a time, we need to save a reference.
        /// </summary>
        private GoTween turnCardTween;

        /// <summary>
        /// Localization for Banner text
        /// </summary>
        [SerializeField]
        [Header("Localization")]
        private LocalizationSelector bannerSoldOutText = new LocalizationSelector("Shop.Banner");

        /// <summary>
        /// Localization for banner test
        /// </summary>
        [SerializeField]
        private LocalizationSelector bannerNewText = new LocalizationSelector("Shop.Banner");

        /// <summary>
        /// Localization for not enough cat coin message box title
        /// </summary>
        [SerializeField]
        private LocalizationSelector noMoneyDialogTitle = new LocalizationSelector("Shop.Dialogue");

        /// <summary>
        /// Localization for not enough cat coin message box message
        /// </summary>
        [SerializeField]
        private LocalizationSelector noMoneyDialogMessage = new LocalizationSelector("Shop.Dialogue");

        /// <summary>
        /// Localization for not unlocked item message box
        /// </summary>
        [SerializeField]
        private LocalizationSelector lockedDialogMessage = new LocalizationSelector("Shop.Dialogue");

        /// <summary>
        /// Localization for locked item card stars
        /// </summary>
        [SerializeField]
        private LocalizationSelector hotelStarsForUnlock = new LocalizationSelector("Shop.Locked");

    }
}
