/*
 * Shows shop cards for one room (care room, cat room, medical room, play room or cat boxes), split
 * into five sub-category tabs, and runs the shop steps of the tutorial. OnEnable finds the rooms
 * in the scene, sets the header and starts a coroutine that fades the scroll view out, returns old
 * cards to the pool, spawns new cards for the room and tab, and fades back in. A tab tap rebuilds
 * the cards through the same coroutine, and no second rebuild starts while updateCardsRoutine is
 * set. The back and decorate buttons leave for the previous menu, a shop overview or the room's
 * decoration mode, moving the tutorial step forward where one applies.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CatHotel.MiniGames;
using elbeRo.Localization;

namespace CatHotel.UI
{
    public class UIShopRoomMenu : AbstractPlayerMenu<UIShopRoomMenu>
    {
        /// <summary>
        /// Picks the room whose items are shown. OnEnable, UpdateShopCards and the decorate handler
        /// all read it, so set it before the menu is enabled.
        /// </summary>
        public ShopCategory Category { get; set; }
        /// <summary>
        /// Where the back button leads: the PreviousMenu value activates the menu named in
        /// PreviousMenuName, and any other value opens that shop through UIShopOverview.
        /// </summary>
        public ShopCategory PreviousCategory { get; set; }
        public string PreviousMenuName { get; set; }

        /// <summary>
        /// When a selector's LocaID is empty, the header falls back to "Cat Hotel - " plus the enum
        /// name, e.g. "Cat Hotel - CareRoomShop".
        /// </summary>
        [Header("Localization")]
        [SerializeField]
        LocalizationSelector shopCategoryCatBoxesText = new LocalizationSelector("Shop.Category");
        [SerializeField]
        LocalizationSelector shopCategoryCatRoomText = new LocalizationSelector("Shop.Category");
        [SerializeField]
        LocalizationSelector shopCategoryCareRoomText = new LocalizationSelector("Shop.Category");
        [SerializeField]
        LocalizationSelector shopCategoryMedicalRoomText = new LocalizationSelector("Shop.Category");
        [SerializeField]
        LocalizationSelector shopCategoryPlayRoomText = new LocalizationSelector("Shop.Category");

        [SerializeField]
        GameObject backButton;
        [SerializeField]
        GameObject decorateButton;
        [SerializeField]
        UILabel headerLabel;
        /// <summary>
        /// The five tab buttons match ItemCategory First to Fifth in UpdateCategoryButtons. The
        /// fifth one is the tab the Shop tutorial step points at.
        /// </summary>
        [SerializeField]
        UIShopCategoryButton firstCategoryButton;
        [SerializeField]
        UIShopCategoryButton secondCategoryButton;
        [SerializeField]
        UIShopCategoryButton thirdCategoryButton;
        [SerializeField]
        UIShopCategoryButton fourthCategoryButton;
        [SerializeField]
        UIShopCategoryButton fifthCategoryButton;

        /// <summary>
        /// Template card that is kept inactive. Every visible card is a pooled clone of it,
        /// parented under shopGrid.
        /// </summary>
        [SerializeField]
        GameObject shopCard;
        [SerializeField]
        UIGrid shopGrid;

        [SerializeField]
        UIScrollView scrollView;

        /// <summary>
        /// Kept across disable and enable. The back button resets it to First.
        /// </summary>
        private ItemCategory currentSubCategory = ItemCategory.First;

        /// <summary>
        /// Stays null until the first ClearCards creates it. OnEnable starts a rebuild only when it
        /// is null or empty.
        /// </summary>
        private List<UIShopCard> shopCardInstances = null;
        /// <summary>
        /// Fetched lazily from scrollView in both OnEnable and UpdateShopCards.
        /// </summary>
        private UIMenuTweenTransitionPanelAlpha scrollViewTween = null;

        /// <summary>
        /// Room references are cached once they are found. OnEnable searches with FindObjectOfType
        /// again only while a field is still null.
        /// </summary>
        private Playroom playroom = null;
        private Medicalroom medicalroom = null;
        private Careroom careroom = null;
        private CatRoom catroom = null;
        private CatBox catbox = null;

        /// <summary>
        /// Non-null while a card rebuild is running. It is cleared by OnJobComplete or by
        /// OnDisable, and SelectSubCategory refuses to start another rebuild while it is set.
        /// </summary>
        private Coroutine updateCardsRoutine = null;

        /// <summary>
        /// Holds for the four shop-related steps: CareShop, TeaserShop, Shop and DecoMode.
        /// </summary>
        public override bool IsTutorialMode {
            get {
                var step = MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep;
                return step == TutorialStep.CareShop || step == TutorialStep.TeaserShop || step == TutorialStep.Shop || step == TutorialStep.DecoMode;
            }
        }

        /// <summary>
        /// Click handlers are assigned with =, which replaces any handler already on onClick. All
        /// five tabs share one handler that reads its category from the clicked button's component.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            if (backButton) {
                UIEventListener.Get(backButton).onClick = HandleBackButtonClickedEvent;
            }
            if (decorateButton) {
                UIEventListener.Get(decorateButton).onClick = HandleDecorateButtonClickedEvent;
            }

            if (firstCategoryButton) {
                UIEventListener.Get(firstCategoryButton.gameObject).onClick = HandleCategoryButtonClickedEvent;
            }
            if (secondCategoryButton) {
                UIEventListener.Get(secondCategoryButton.gameObject).onClick = HandleCategoryButtonClickedEvent;
            }
            if (thirdCategoryButton) {
                UIEventListener.Get(thirdCategoryButton.gameObject).onClick = HandleCategoryButtonClickedEvent;
            }
            if (fourthCategoryButton) {
                UIEventListener.Get(fourthCategoryButton.gameObject).onClick = HandleCategoryButtonClickedEvent;
            }
            if (fifthCategoryButton) {
                UIEventListener.Get(fifthCategoryButton.gameObject).onClick = HandleCategoryButtonClickedEvent;
            }
        }

        /// <summary>
        /// Escape works as back only when no dialog is open and the tutorial is Finished, so a
        /// tutorial step can't be left by key press.
        /// </summary>
        protected virtual void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && !MonoBehaviourSingleton<MenuManager>.Instance.IsAnyDialogActive && MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Finished)
            {
                HandleBackButtonClickedEvent(backButton);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (scrollView != null && scrollViewTween == null) {
                scrollViewTween = scrollView.GetComponent<UIMenuTweenTransitionPanelAlpha>();
            }

            if (careroom == null) {
                careroom = FindObjectOfType<Careroom>();
            }

            if (catroom == null) {
                catroom = FindObjectOfType<CatRoom>();
            }

            if (medicalroom == null) {
                medicalroom = FindObjectOfType<Medicalroom>();
            }

            if (playroom == null) {
                playroom = FindObjectOfType<Playroom>();
            }

            if (catbox == null) {
                catbox = FindObjectOfType<CatBox>();
            }

            // Category values other than the five room shops leave the header text unchanged.
            switch(Category) {
                case ShopCategory.CareRoomShop:
                    headerLabel.text = shopCategoryCareRoomText.LocaID != string.Empty ? Localizer.Get(shopCategoryCareRoomText.LocaID) : "Cat Hotel - " + Category;
                    break;
                case ShopCategory.CatRoomShop:
                    headerLabel.text = shopCategoryCatRoomText.LocaID != string.Empty ? Localizer.Get(shopCategoryCatRoomText.LocaID) : "Cat Hotel - " + Category;
                    break;
                case ShopCategory.MedicalRoomShop:
                    headerLabel.text = shopCategoryMedicalRoomText.LocaID != string.Empty ? Localizer.Get(shopCategoryMedicalRoomText.LocaID) : "Cat Hotel - " + Category;
                    break;
                case ShopCategory.PlayRoomShop:
                    headerLabel.text = shopCategoryPlayRoomText.LocaID != string.Empty ? Localizer.Get(shopCategoryPlayRoomText.LocaID) : "Cat Hotel - " + Category;
                    break;
                case ShopCategory.CatBoxShop:
                    headerLabel.text = shopCategoryCatBoxesText.LocaID != string.Empty ? Localizer.Get(shopCategoryCatBoxesText.LocaID) : "Cat Hotel - " + Category;
                    break;
            }

            UpdateCategoryButtons();

            // OnDisable empties the card list, so in practice every enable rebuilds the cards,
            // while a repeated enable without a disable does not.
            if (shopCardInstances == null ||shopCardInstances.Count == 0) {
                updateCardsRoutine = Coroutine.Create(UpdateShopCards(), true);
                updateCardsRoutine.OnJobComplete += delegate(bool wasKilled) {
                    updateCardsRoutine = null;
                };
            }

            // The custom sort is installed before Reposition so the grid's children are ordered by
            // SortingOrder.
            shopGrid.onCustomSort = SortShopCards;
            shopGrid.Reposition();
        }
            
        /// <summary>
        /// Cards go back to the pool first. Then any running rebuild is killed and its handle set
        /// to null, so SelectSubCategory isn't blocked by a stale handle on the next enable.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            ClearCards();

            if (updateCardsRoutine != null)
            {
                updateCardsRoutine.KillCoroutine();
                updateCardsRoutine = null;
            }
        }

        /// <summary>
        /// Once activation completes, the current tutorial step is applied once, so the matching
        /// pointer or message shows up.
        /// </summary>
        public override void ActivationComplete(System.Action<Menu> onComplete)
        {
            base.ActivationComplete(onComplete);

            HandleTutorialStepChangedEvent(MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep);
        }

        /// <summary>
        /// Does nothing unless this menu is MenuManager's current menu. In DecoMode,
        /// SetActiveControls is given only the back button, and a tap hint is placed on it.
        /// </summary>
        void HandleTutorialStepChangedEvent(TutorialStep step)
        {
            if (MonoBehaviourSingleton<MenuManager>.Instance.currentMenu is UIShopRoomMenu) {
                switch (step) {
                    case TutorialStep.CareShop:
                        ShowCareShopTutorial();
                        break;
                    case TutorialStep.TeaserShop:
                        ShowTeaserShopTutorial();
                        break;
                    case TutorialStep.Shop:
                        ShowShopTutorial();
                        break;
                    case TutorialStep.DecoMode:
                        SetActiveControls(false, true, backButton);
                        TutorialManager.ShowTutorialTap(backButton.transform.position);
                        break;
                }
            }
        }

        /// <summary>
        /// Controls are locked, then a mentor message shows the tutorial money with {AMOUNT} filled
        /// in. After the player confirms, the money is credited and the default care item's card is
        /// found. Scrolling is stopped, the card becomes the only active control, a tap hint goes
        /// on its buy button, and the tutorial click handler is attached.
        /// </summary>
        void ShowCareShopTutorial()
        {
            SetActiveControls(false, true);

            var money = MonoBehaviourSingleton<TutorialManager>.Instance.TutorialMoney;
            var mentor = MonoBehaviourSingleton<UIMentorMessageBox>.Instance;
            var callback = new Action(()=>{
                LocalPlayer.Instance.AddCredits(money, true);

                var careSet = MonoBehaviourSingleton<MiniGameItemManager>.Instance.GetCareItem(CareItemType.Default);
                var cardInstance = shopCardInstances.Find(sc => sc.GetItemID() == careSet.Id);

                scrollView.enabled = false;
                SetActiveControls(false, true, cardInstance.gameObject);
                TutorialManager.ShowTutorialTap(cardInstance.GetBuyButton().transform.position);

                // Added with += next to the card's own handlers. HandleTutorialBuyButtonClicked
                // removes itself again after the first click.
                UIEventListener.Get(cardInstance.gameObject).onClick += HandleTutorialBuyButtonClicked;
            });
            mentor.Show(Localizer.Get("Tutorial.Message.Shop.5").Substitute("{AMOUNT}", money.ToString()), animate: false, iconType: MessageBoxIconType.InfoWithoutBorder, onEnterClickCallback: callback);
        }

        /// <summary>
        /// Same steps as the care-shop flow but without a message or credits: the card holding the
        /// tutorial teaser item is found and highlighted right away.
        /// </summary>
        void ShowTeaserShopTutorial()
        {
            SetActiveControls(false, true);

            var teaser = MonoBehaviourSingleton<TutorialManager>.Instance.TutorialTeaser;
            var cardInstance = shopCardInstances.Find(sc => sc.GetItemID() == teaser.Id);

            scrollView.enabled = false;
            SetActiveControls(false, true, cardInstance.gameObject);
            TutorialManager.ShowTutorialTap(cardInstance.GetBuyButton().transform.position);

            UIEventListener.Get(cardInstance.gameObject).onClick += HandleTutorialBuyButtonClicked;
        }

        /// <summary>
        /// Called from the fade-in callback once the Fifth tab is shown during the Shop step.
        /// SelectSubCategory has already locked the controls, so this only moves the hint from the
        /// fifth tab to the carpet card's buy button.
        /// </summary>
        void ShowCarpetShopTutorial()
        {
            MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(fifthCategoryButton.gameObject);

            var carpet = MonoBehaviourSingleton<TutorialManager>.Instance.TutorialCarpet;
            var cardInstance = shopCardInstances.Find(sc => sc.GetItemID() == carpet.Id);

            scrollView.enabled = false;
            TutorialManager.ShowTutorialTap(cardInstance.GetBuyButton().transform.position);

            UIEventListener.Get(cardInstance.gameObject).onClick += HandleTutorialBuyButtonClicked;
        }

        /// <summary>
        /// First part of the Shop step: only the fifth tab stays active, with a tap hint on it.
        /// </summary>
        void ShowShopTutorial()
        {
            SetActiveControls(false, true, fifthCategoryButton.gameObject);

            TutorialManager.ShowTutorialTap(fifthCategoryButton.transform.position);
        }

        /// <summary>
        /// Clears hints on the clicked card and on all five tabs, detaches itself and lets the
        /// scroll view move again, then branches on the step. CareShop moves to CareGame and
        /// TeaserShop moves to TeaserGame, both pointing at back. Shop shows a message whose
        /// confirmation points at the decorate button.
        /// </summary>
        void HandleTutorialBuyButtonClicked(GameObject go)
        {
            MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicators(go, firstCategoryButton.gameObject, secondCategoryButton.gameObject, thirdCategoryButton.gameObject, fourthCategoryButton.gameObject, fifthCategoryButton.gameObject);
            TutorialManager.CancelTutorialAnimations();

            UIEventListener.Get(go).onClick -= HandleTutorialBuyButtonClicked;

            scrollView.enabled = true;

            if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.CareShop) {
                SetActiveControls(false, true, backButton);
                TutorialManager.ShowTutorialTap(backButton.transform.position);

                MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.CareGame;
            } else if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.TeaserShop) {
                SetActiveControls(false, true, backButton);
                TutorialManager.ShowTutorialTap(backButton.transform.position);

                MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.TeaserGame;
            } else if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Shop) {
                var mentor = MonoBehaviourSingleton<UIMentorMessageBox>.Instance;
                var callback = new Action(()=>{
                    SetActiveControls(false, true, decorateButton);
                    TutorialManager.ShowTutorialTap(decorateButton.transform.position);
                });
                mentor.Show(Localizer.Get("Tutorial.Message.GlobalQuest.6"), animate: false, iconType: MessageBoxIconType.InfoWithoutBorder, onEnterClickCallback: callback);
            }
        }
        
        public void SelectSubCategory(ItemCategory category)
        {
            // In the Shop tutorial step, a sub-category tap while no card refresh is running removes
            // the pointer on the fifth button and locks all controls until the carpet card is shown.
            if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Shop && updateCardsRoutine == null) {
                MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicators(fifthCategoryButton.gameObject);
                TutorialManager.CancelTutorialAnimations();
                SetActiveControls(false, true);
            }

            // Tapping the tab that is already selected, or any tab while a rebuild runs, is
            // ignored. For example, tapping Fifth twice quickly starts one rebuild and drops the
            // second tap.
            if (currentSubCategory != category && updateCardsRoutine == null) {
                currentSubCategory = category;

                UpdateCategoryButtons();

                // When the menu is inactive, only the selection and the tab visuals change. The
                // cards are rebuilt on the next OnEnable, because OnDisable leaves the list empty.
                if (isActiveAndEnabled) {
                    updateCardsRoutine = Coroutine.Create(UpdateShopCards(), true);
                    updateCardsRoutine.OnJobComplete += delegate(bool wasKilled) {
                        updateCardsRoutine = null;
                    };
                }
            }
        }

        /// <summary>
        /// Every tab gets the cat-box sprite set when the shop is CatBoxShop and the room set
        /// otherwise. Exactly one tab is marked active.
        /// </summary>
        private void UpdateCategoryButtons()
        {
            firstCategoryButton.UpdateRoomSprite(Category == ShopCategory.CatBoxShop);
            secondCategoryButton.UpdateRoomSprite(Category == ShopCategory.CatBoxShop);
            thirdCategoryButton.UpdateRoomSprite(Category == ShopCategory.CatBoxShop);
            fourthCategoryButton.UpdateRoomSprite(Category == ShopCategory.CatBoxShop);
            fifthCategoryButton.UpdateRoomSprite(Category == ShopCategory.CatBoxShop);

            firstCategoryButton.SetCategoryActive(currentSubCategory == ItemCategory.First);
            secondCategoryButton.SetCategoryActive(currentSubCategory == ItemCategory.Second);
            thirdCategoryButton.SetCategoryActive(currentSubCategory == ItemCategory.Third);
            fourthCategoryButton.SetCategoryActive(currentSubCategory == ItemCategory.Fourth);
            fifthCategoryButton.SetCategoryActive(currentSubCategory == ItemCategory.Fifth);
        }

        private void ClearCards()
        {
            // Return all shop cards to the pool
            if (shopCardInstances == null)
            {
                // On the first call the list is created and the template is hidden so it never
                // shows up in the grid.
                shopCardInstances = new List<UIShopCard>();
                NGUITools.SetActive(shopCard, false);
            }
            else
            {
                // Walks the list backwards, marks each card's item as viewed and hands its object
                // back to GameObjectPool before the list is emptied.
                for (int i = shopCardInstances.Count; --i >= 0;) {
                    shopCardInstances[i].SetItemViewed();
                    GameObjectPool.ReturnToPool(shopCardInstances[i].cachedGameObject);
                }

                shopCardInstances.Clear();
            }
        }

        private IEnumerator UpdateShopCards()
        {
            if (scrollView != null && scrollViewTween == null) {
                scrollViewTween = scrollView.GetComponent<UIMenuTweenTransitionPanelAlpha>();
            }
                
            // The old cards are cleared inside the fade-out completion callback. The loop below
            // waits one frame at a time until that callback has run.
            var tweening = true;
            scrollViewTween.TweenOut(null, (t) => {
                ClearCards();
                tweening = false;
            });

            while (tweening) {
                yield return null;
            }

            scrollView.ResetPosition();

            // CatBoxShop and any other unlisted Category fall to the default branch, which uses
            // the cat-box filter and the cat box room.
            RoomType roomFilter = RoomType.All;
            CustomizableObject room = null;

            switch (Category)
            {
                case ShopCategory.CareRoomShop:
                    roomFilter = RoomType.CareRoom;
                    room = careroom;
                    break;
                case ShopCategory.CatRoomShop:
                    roomFilter = RoomType.CatRoom;
                    room = catroom;
                    break;
                case ShopCategory.MedicalRoomShop:
                    roomFilter = RoomType.MedicalRoom;
                    room = medicalroom;
                    break;
                case ShopCategory.PlayRoomShop:
                    roomFilter = RoomType.PlayRoom;
                    room = playroom;
                    break;
                default:
                    roomFilter = RoomType.CatBoxes;
				    room = catbox;
                    break;
            }
				
            // Spawn the items
            var categoryItemTypes = ItemSystem.GetItemTypesForCategory(currentSubCategory);
            // A sub-category item type is used only if the room's DecorationItemTypesList contains
            // it. Items are then queried for the room filter at the FiveStars hotel level.
            var categoryItems = new List<SerializableItem>();
            var available = room.DecorationItemTypesList;

            for (int i=0; i<categoryItemTypes.Count; i++) {
                if (available.Contains(categoryItemTypes[i])) {
                    var items = MonoBehaviourSingleton<ItemSystem>.Instance.GetItems(categoryItemTypes[i], roomFilter, HotelStars.FiveStars);
                    categoryItems.AddRange(items);
                }
            }

            // Mini-game items are added only on the First tab, before the decoration items. Their
            // final grid position still comes from SortingOrder.
            if (currentSubCategory == ItemCategory.First) {
                SpawnMinigameItems();
            }

            SpawnDecorationItems(categoryItems);

            // The scroll position is reset again now that the content has changed. repositionNow
            // asks the grid to lay out its new children on its own update.
            scrollView.ResetPosition();
            shopGrid.onCustomSort = SortShopCards;
            shopGrid.repositionNow = true;

            // Waits one frame so the grid can apply the pending reposition before the fade-in
            // starts.
            yield return null;

            // After the fade-in finishes, the carpet hint is shown, but only on the Fifth tab
            // during the Shop step.
            scrollViewTween.TweenIn(null, (t) => {
                if (currentSubCategory == ItemCategory.Fifth && MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Shop) {
                    ShowCarpetShopTutorial();   
                }
            });
        }

        /// <summary>
        /// Each decoration item gets a pooled clone of the template, which is activated, bound to
        /// the item, given enabled buttons and added to shopCardInstances so ClearCards can return
        /// it later.
        /// </summary>
        private void SpawnDecorationItems(List<SerializableItem> categoryItems)
        {
            for (int i = 0; i < categoryItems.Count; i++)
            {
                var item = categoryItems[i];
                var cardObject = GameObjectPool.Instantiate(shopCard, shopGrid.transform);
                NGUITools.SetActive(cardObject, true);
                var card = cardObject.GetComponent<UIShopCard>();
                card.SetItemType(item);
                card.EnableButtons();

                shopCardInstances.Add(card);
            }
        }

        /// <summary>
        /// CareRoomShop adds care items, MedicalRoomShop adds medical items, and PlayRoomShop adds
        /// laser pointer, smasher and teaser items in that order. CatRoomShop and CatBoxShop add
        /// nothing.
        /// </summary>
        private void SpawnMinigameItems()
        {
            var miniGameItems = new List<MiniGameItem>();

            switch(Category)
            {
                case ShopCategory.CareRoomShop:
                    miniGameItems.AddRange(MiniGameItemManager.Instance.CareItems);
                    break;
                case ShopCategory.MedicalRoomShop:
                    miniGameItems.AddRange(MiniGameItemManager.Instance.MedicalItems);
                    break;
                case ShopCategory.PlayRoomShop:
                    miniGameItems.AddRange(MiniGameItemManager.Instance.LaserpointerItems);
                    miniGameItems.AddRange(MiniGameItemManager.Instance.SmasherItems);
                    miniGameItems.AddRange(MiniGameItemManager.Instance.TeaserItems);
                    break;
            }

            for (int i = 0; i < miniGameItems.Count; i++)
            {
                var item = miniGameItems[i];
                var cardObject = GameObjectPool.Instantiate(shopCard, shopGrid.transform);
                NGUITools.SetActive(cardObject, true);
                var card = cardObject.GetComponent<UIShopCard>();
                card.SetItemType(item);
                card.EnableButtons();

                shopCardInstances.Add(card);
            }
        }

        /// <summary>
        /// Sorts ascending by each card's SortingOrder. Equal values compare as 0, so the grid
        /// decides how ties are ordered.
        /// </summary>
        int SortShopCards(Transform x, Transform y)
        {
            UIShopCard cardX = x.GetComponent<UIShopCard>();
            UIShopCard cardY = y.GetComponent<UIShopCard>();
            return cardX.SortingOrder.CompareTo(cardY.SortingOrder);
        }

        /// <summary>
        /// Resets the tab to First, so the shop opens on that tab next time. Leaving from DecoMode
        /// moves the tutorial on to GlobalQuestProgress before navigating.
        /// </summary>
        private void HandleBackButtonClickedEvent(GameObject go)
        {
            // reset to first page
            currentSubCategory = ItemCategory.First;
            MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
            TutorialManager.CancelTutorialAnimations();

            if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.DecoMode) {
                MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.GlobalQuestProgress;
            }

            if (PreviousCategory == ShopCategory.PreviousMenu)
            {
                MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu(PreviousMenuName);
            }
            else
            {
                UIShopOverview.ActivateShopMenu(PreviousCategory);
            }
        }

        /// <summary>
        /// Clears the hint on the tapped tab, then passes the button's own Category to
        /// SelectSubCategory, which applies the tutorial and running-rebuild checks.
        /// </summary>
        private void HandleCategoryButtonClickedEvent(GameObject go)
        {
            MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
            TutorialManager.CancelTutorialAnimations();

            var category = go.GetComponent<UIShopCategoryButton>();

            SelectSubCategory(category.Category);
        }

        /// <summary>
        /// During the Shop step this moves the tutorial to DecoMode. If the shop was opened from
        /// CustomizationMenu, it simply returns there. Otherwise it records Category in
        /// BackToCategory and starts decoration on the matching room; CatBoxShop uses the cat box
        /// with id 1, and only when that box is found and unlocked.
        /// </summary>
        private void HandleDecorateButtonClickedEvent(GameObject go)
        {
            MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
            TutorialManager.CancelTutorialAnimations();

            if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Shop) {
                MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.DecoMode;
            }

            if (PreviousCategory == ShopCategory.PreviousMenu && PreviousMenuName == "CustomizationMenu") {
                MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu(PreviousMenuName);
            } else {
                UICustomizationMenu.Instance.BackToCategory = Category;

                switch (Category)
                {
                    case ShopCategory.CareRoomShop:
                        var careRoom = FindObjectOfType<Careroom>();
                        careRoom.DecorateObject();
                        break;
                    case ShopCategory.CatRoomShop:
                        var catRoom = FindObjectOfType<CatRoom>();
                        catRoom.DecorateObject();
                        break;
                    case ShopCategory.MedicalRoomShop:
                        var medicalRoom = FindObjectOfType<Medicalroom>();
                        medicalRoom.DecorateObject();
                        break;
                    case ShopCategory.PlayRoomShop:
                        var playRoom = FindObjectOfType<Playroom>();
                        playRoom.DecorateObject();
                        break;
                    case ShopCategory.CatBoxShop:
                        var catBox = CatBox.FindCatBoxWithId(1);
                        if (catBox != null) {
                            if (catBox.IsUnlocked) {
                                catBox.DecorateObject();
                            }
                        }
                        break;
                }
            }
        }
    }
}
