/*
 * Drives the main in-game view. Awake wires its buttons, and the view keeps the audio toggle
 * icons, the shop's new-item badge and the global quest highlight in sync. The cat files,
 * decoration and player info buttons open sub menus, and SwitchSubMenu keeps at most one of them
 * open. Opening a sub menu pauses world input, and closing it resumes input. In certain tutorial
 * steps the view reports tutorial mode and, once activated, shows that step's mentor messages and
 * tap hints. Network reachability events tint the shop button, and the escape key quits only when
 * nothing else is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace CatHotel.UI
{
    [AddComponentMenu ("CatHotel/UI/GameView")]
    public class UIGameView : AbstractPlayerMenu<UIGameView>
    {
        #region Assignables

        /// <summary>
        /// Button references are optional: Awake attaches a click handler only to those that are
        /// assigned.
        /// </summary>
        [Header ("Buttons")]
        [SerializeField]
        private GameObject endDayButton = null;
        [SerializeField]
        private GameObject seasonalSpecialButton = null;
        [SerializeField]
        private GameObject globalQuestButton = null;
        [SerializeField]
        private GameObject catFilesButton = null;
        [SerializeField]
        private GameObject shopButton = null;
        [SerializeField]
        private GameObject decorationButton = null;
        [SerializeField]
        private GameObject optionsButton = null;
        [SerializeField]
        private GameObject musicButton = null;
        [SerializeField]
        private GameObject sfxButton = null;
        [SerializeField]
        private GameObject facebookButton = null;
        [SerializeField]
        private GameObject playerStatsButton = null;
        [SerializeField]
        private GameObject rotateLeftButton = null;
        [SerializeField]
        private GameObject rotateRightButton = null;

        /// <summary>
        /// For each pair, exactly one object is active, chosen by the category's mute state.
        /// </summary>
        [Header ("Audio Settings")]
        [SerializeField]
        private GameObject musicOn = null;
        [SerializeField]
        private GameObject musicOff = null;
        [SerializeField]
        private GameObject sfxOn = null;
        [SerializeField]
        private GameObject sfxOff = null;

        /// <summary>
        /// Hidden on enable and on a global quest click; shown when a quest target finishes after
        /// the tutorial.
        /// </summary>
        [Header ("Global Quest")]
        [SerializeField]
        private GameObject globalQuestTargetHighlight = null;

        [Header ("Shop Settings")]
        [SerializeField]
        private UILabel newItemsLabel = null;
        [SerializeField]
        private GameObject shopIndicator = null;
        [SerializeField]
        private GameObject shopSparkles = null;

        /// <summary>
        /// Passed to the Wobble extension when the shop indicator first gets items to show.
        /// </summary>
        [SerializeField]
        private float indicatorWobbleTime = 2.0f;
        [SerializeField]
        private MinMaxFloat indicatorWobbleFrequency = new MinMaxFloat (3.0f, 6.0f);
        [SerializeField]
        private float indicatorWobbleStrength = 0.25f;

        [Header ("Seasonal Special Settings")]
        [SerializeField]
        private UILabel seasonalSpecialLabel = null;
        [SerializeField]
        private UISprite seasonalSpecialIcon = null;
        [SerializeField]
        private UISprite seasonalSpecialCheckmark = null;

        /// <summary>
        /// Deactivated in Awake; afterwards SwitchSubMenu activates only currentSubMenu.
        /// </summary>
        [Header ("Sub Menus")]
        [SerializeField]
        private AbstractGameViewSubMenu playerInfoSubMenu = null;
        [SerializeField]
        private AbstractGameViewSubMenu catFilesSubMenu = null;
        [SerializeField]
        private AbstractGameViewSubMenu decorationSubMenu = null;

        #endregion

        #region Variables

        /// <summary>
        /// Set by UpdateNewItems and killed and cleared in OnDisable. While it is non-null, no
        /// second wobble is started.
        /// </summary>
        private Coroutine wobbleCoroutine;

        /// <summary>
        /// Null when no sub menu is open; Update checks it to block quitting.
        /// </summary>
        private AbstractGameViewSubMenu currentSubMenu;

        /// <summary>
        /// Set by OnApplicationPause and read by OpenFacebookPage one second after it opens the app
        /// page.
        /// </summary>
        private bool leftApp;

        public override bool IsTutorialMode
        {
            get
            {
                var step = TutorialManager.Instance.CurrentTutorialStep;

                // True for exactly these eight steps; every other step, including Finished,
                // returns false.
                var isTutorialMode = (step == TutorialStep.EndDay ||
                    step == TutorialStep.Regeneration ||
                    step == TutorialStep.ChoresThree ||
                    step == TutorialStep.EndSecondDay ||
                    step == TutorialStep.DailyTreatment ||
                    step == TutorialStep.FirstStar ||
                    step == TutorialStep.StarBought ||
                    step == TutorialStep.CheckOut);

                return isTutorialMode;
            }
        }

        #endregion

        #region Methods

        protected override void Awake()
        {
            base.Awake ();

            // Added here and removed in OnDestroy, so the listener lasts for the component's whole
            // lifetime, not just while it is enabled.
            EventSystem.Instance.AddListener<NetworkReachabilityEvent> (HandleNetworkReachabilityEvent);

            if (endDayButton)
            {
                UIEventListener.Get (endDayButton).onClick = HandleEndDayButtonClickEvent;
            }
            if (facebookButton)
            {
                UIEventListener.Get (facebookButton).onClick = HandleFacebookButtonClickEvent;
            }
            if (musicButton)
            {
                UIEventListener.Get (musicButton).onClick = HandleMusicButtonClickEvent;
            }
            if (sfxButton)
            {
                UIEventListener.Get (sfxButton).onClick = HandleSfxButtonClickEvent;
            }
            if (optionsButton)
            {
                UIEventListener.Get (optionsButton).onClick = HandleOptionsButtonClickEvent;
            }
            if (globalQuestButton)
            {
                UIEventListener.Get (globalQuestButton).onClick = HandleGlobalQuestButtonClickEvent;
            }
            if (catFilesButton)
            {
                UIEventListener.Get (catFilesButton).onClick = HandleCatFilesButtonClickedEvent;
            }
            if (decorationButton)
            {
                UIEventListener.Get (decorationButton).onClick = HandleDecorationButtonClickedEvent;
            }
            if (playerStatsButton)
            {
                UIEventListener.Get (playerStatsButton).onClick = HandlePlayerStatsButtonClickedEvent;
            }
            if (shopButton)
            {
                UIEventListener.Get (shopButton).onClick = HandleShopButtonClickEvent;
            }
            // Both rotate buttons start hidden.
            if (rotateLeftButton)
            {
                NGUITools.SetActive (rotateLeftButton, false);
            }
            if (rotateRightButton)
            {
                NGUITools.SetActive (rotateRightButton, false);
            }

            // Sub menus start inactive, which matches currentSubMenu being null.
            if (catFilesSubMenu)
            {
                catFilesSubMenu.Deactivate ();
            }
            if (decorationSubMenu)
            {
                decorationSubMenu.Deactivate ();
            }
            if (playerInfoSubMenu)
            {
                playerInfoSubMenu.Deactivate ();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable ();

            // The audio icons are refreshed on every enable.
            this.UpdateMusicButton ();
            this.UpdateSfxButton ();

            if (globalQuestTargetHighlight)
            {
                NGUITools.SetActive (globalQuestTargetHighlight, false);
            }

            // Subscribed while the view is enabled; OnDisable removes it again.
            GlobalQuestManager.Instance.OnQuestTargetFinished += this.HandleGlobalQuestTargetFinishedEvent;
        }

        protected override void OnDisable()
        {
            if (wobbleCoroutine != null)
            {
                wobbleCoroutine.KillCoroutine ();
                wobbleCoroutine = null;
            }

            // Guards the unsubscribe for the case where the manager instance is already gone.
            if (GlobalQuestManager.Instance)
            {
                GlobalQuestManager.Instance.OnQuestTargetFinished -= this.HandleGlobalQuestTargetFinishedEvent;
            }

            base.OnDisable ();
        }

        protected override void OnDestroy()
        {
            EventSystem.Instance.RemoveListener<NetworkReachabilityEvent> (HandleNetworkReachabilityEvent);

            base.OnDestroy ();
        }

        protected virtual void Update()
        {
            //Quit on android back button press
            if (Input.GetKeyDown (KeyCode.Escape) &&
                !MenuManager.Instance.IsAnyDialogActive && currentSubMenu == null &&
                TutorialManager.Instance.CurrentTutorialStep == TutorialStep.Finished)
            {
                Application.Quit ();
            }
        }

        private void OnApplicationPause()
        {
            // Any call sets the flag; OpenFacebookPage clears it before opening the page, so only
            // a pause after that counts.
            this.leftApp = true;
        }

        protected override void UpdateAllProperties(bool animate = false)
        {
            base.UpdateAllProperties (animate);

            // Every property refresh also recounts the shop badge.
            UpdateNewItems ();
        }

        public override void ActivationComplete(Action<Menu> onComplete)
        {
            base.ActivationComplete (onComplete);

            // On activation the badge is recounted and the message for the current tutorial step
            // is replayed.
            UpdateNewItems ();

            HandleTutorialStepChangedEvent (TutorialManager.Instance.CurrentTutorialStep);
        }

        private void UpdateNewItems()
        {
            // Items are counted only after the tutorial. For example, 2 affordable items plus 1
            // affordable mini game item makes 3, which shows the indicator and sparkles and sets
            // the label to "3". During the tutorial the count stays 0, which hides both and sets
            // the label to "0".
            var numItems = 0;
            if (TutorialManager.Instance.CurrentTutorialStep == TutorialStep.Finished)
            {
                numItems += ItemSystem.Instance.GetNumberOfAffordableItems (LocalPlayer.Instance.Record.HotelStars);
                numItems += MiniGames.MiniGameItemManager.Instance.GetNumberOfAffordableItems (LocalPlayer.Instance.Record.HotelStars);
            }

            if (shopIndicator)
            {
                NGUITools.SetActive (shopIndicator, numItems > 0);

                if (wobbleCoroutine == null && numItems > 0)
                {
                    wobbleCoroutine = shopIndicator.transform.Wobble (Vector3.one * indicatorWobbleStrength,
                        indicatorWobbleTime, indicatorWobbleFrequency);
                }
            }

            if (shopSparkles)
            {
                NGUITools.SetActive (shopSparkles, numItems > 0);
            }

            if (newItemsLabel)
            {
                newItemsLabel.text = numItems.ToString ();
            }
        }

        private void HandleTutorialStepChangedEvent(TutorialStep step)
        {
            // Does nothing unless this view is the current menu. Steps without a case are ignored.
            if (MenuManager.Instance.currentMenu is UIGameView)
            {
                switch (step)
                {
                    case TutorialStep.EndDay:
                        // The controls are narrowed to the end day button, and the tap hint is
                        // shown, only after the mentor message's callback runs.
                        UIMentorMessageBox.Instance.Show (Localizer.Get ("Tutorial.Message.Care.9").Substitute ("{CATNAME}", Localizer.Get ("Cat.Name.Female.25")), 1, false, () =>
                        {
                            this.SetActiveControls (false, true, endDayButton);
                            TutorialManager.ShowTutorialTap (endDayButton.transform.position);
                        });
                        break;
                    case TutorialStep.EndSecondDay:
                    case TutorialStep.CheckOut:
                        this.SetActiveControls (false, true, endDayButton);
                        TutorialManager.ShowTutorialTap (endDayButton.transform.position);
                        break;
                    case TutorialStep.ChoresThree:
                        UIMentorMessageBox.Instance.Show (Localizer.Get ("Tutorial.Message.Sickness.7").Substitute ("{CATNAME}", Localizer.Get ("Cat.Name.Male.19")), 1, false);
                        break;
                    case TutorialStep.DailyTreatment:
                        UIMentorMessageBox.Instance.Show (Localizer.Get ("Tutorial.Message.Sickness.Daily.1").Substitute ("{CATNAME}", Localizer.Get ("Cat.Name.Male.19")), 1, false);
                        break;
                    case TutorialStep.FirstStar:
                        // Three messages are chained through the last callback argument of each;
                        // the final one points the tap hint at the hotel star button.
                        UIMentorMessageBox.Instance.Show (Localizer.Get ("Tutorial.Message.FirstStar.1"), 1, false, null, null, () =>
                        {
                            UIMentorMessageBox.Instance.ShowNewMessage (Localizer.Get ("Tutorial.Message.FirstStar.2"), 1, false, null, null, () =>
                            {
                                UIMentorMessageBox.Instance.ShowNewMessage (Localizer.Get ("Tutorial.Message.FirstStar.3"), 1, false, () =>
                                {
                                    TutorialManager.ShowTutorialTap (hotelStarButton.transform.position);
                                });
                            });
                        });
                        break;
                    case TutorialStep.StarBought:
                        // After the last message the tutorial is marked Finished and the day's
                        // missions start, which also lets UpdateNewItems count items from then on.
                        UIMentorMessageBox.Instance.Show (Localizer.Get ("Tutorial.Message.FirstStar.7"), 2, false, null, null, () =>
                        {
                            UIMentorMessageBox.Instance.ShowNewMessage (Localizer.Get ("Tutorial.Message.FirstStar.8"), 1, false, () =>
                            {
                                TutorialManager.Instance.CurrentTutorialStep = TutorialStep.Finished;
                                MissionManager.Instance.OnDayStarted ();
                            });
                        });
                        break;
                }
            }
        }

        /// <summary>
        /// Closes any open sub menu and resumes world input.
        /// </summary>
        public void ResetSubMenu()
        {
            SwitchSubMenu (null);
        }

        /// <summary>
        /// Selecting the menu that is already open does nothing, so the button does not toggle it
        /// closed. The old menu is deactivated and its blocker callback cleared before the new one
        /// opens. Switching from cat files to decoration calls Pause again with no Continue in
        /// between; only switching to null calls Continue.
        /// </summary>
        private void SwitchSubMenu(AbstractGameViewSubMenu subMenu)
        {
            if (currentSubMenu != subMenu)
            {
                if (currentSubMenu != null)
                {
                    currentSubMenu.Deactivate ();
                    currentSubMenu.OnBlockerClicked = null;
                }

                currentSubMenu = subMenu;

                if (subMenu != null)
                {
                    UIWorldInputHelper.Current.Pause ();

                    // Opening a sub menu also closes the options navigation menu.
                    optionsButton.GetComponent<UINavigationButton> ().DeactivateNavigationMenu ();

                    currentSubMenu.Activate ();
                    // Clicking the sub menu's blocker routes back through SwitchSubMenu(null), so
                    // input is resumed.
                    currentSubMenu.OnBlockerClicked = () =>
                    {
                        SwitchSubMenu (null);
                    };
                }
                else
                {
                    UIWorldInputHelper.Current.Continue ();
                }
            }
        }

        private void SetButtonColor(GameObject button, Color color)
        {
            // The true argument includes inactive children, so hidden widgets are tinted too.
            var widgets = button.GetComponentsInChildren<UIWidget> (true);
            for (int i = 0, m = widgets.Length; i < m; i++)
            {
                widgets [i].color = color;
            }
        }


        private IEnumerator OpenFacebookPage()
        {
            // Only a pause after this tap counts as having left the game.
            leftApp = false;
            // Tries the app link first; if no pause was seen within one second, the web address is
            // opened instead.
            Application.OpenURL ("fb://page/1000000000000000");
            yield return new WaitForSeconds (1);

            if (leftApp)
            {
                leftApp = false;
            }
            else
            {
                Application.OpenURL ("https://www.facebook.com/1000000000000000");
            }
        }

        #endregion

        #region Event Handler

        private void HandleEndDayButtonClickEvent(GameObject go)
        {
            TutorialManager.Instance.HideIndicator (endDayButton);
            TutorialManager.CancelTutorialAnimations ();

            // The tutorial step is advanced before the day ends: EndDay becomes Regeneration and
            // EndSecondDay becomes DailyTreatment. Other steps, such as CheckOut, stay as they
            // are. EndDay is called in every case.
            if (TutorialManager.Instance.CurrentTutorialStep == TutorialStep.EndDay)
            {
                TutorialManager.Instance.CurrentTutorialStep = TutorialStep.Regeneration;
            }
            else if (TutorialManager.Instance.CurrentTutorialStep == TutorialStep.EndSecondDay)
            {
                TutorialManager.Instance.CurrentTutorialStep = TutorialStep.DailyTreatment;
            }

            DayCycle.EndDay ();
        }

        private void HandleGlobalQuestButtonClickEvent(GameObject go)
        {
            if (globalQuestTargetHighlight)
            {
                NGUITools.SetActive (globalQuestTargetHighlight, false);
            }

            // An active quest shows its progress. Otherwise, if the chapter is complete at the
            // current star count, the player is offered the star shop. In all other cases a mentor
            // message says no quest is active.
            if (LocalPlayer.Instance.Record.CurrentGlobalQuest != null)
            {
                UIGlobalQuestDialog.Instance.Show (LocalPlayer.Instance.Record.CurrentGlobalQuest, GlobalQuestState.Progress);
            }
            else if (LocalPlayer.Instance.IsChapterComplete (LocalPlayer.Instance.Record.HotelStars))
            {
                UIMessageBoxYesNo.Instance.Show ("Shop.StarHeader", "GlobalQuest.Dialogue.NeedStar", MessageBoxButtons.Yes | MessageBoxButtons.No, () =>
                {
                    // Records this view's name on the star shop so it can return here.
                    UIShopHotelStarMenu.Instance.PreviousMenuName = cachedGameObject.name;
                    MenuManager.Instance.ActivateMenu ("ShopHotelStars", null, MenuDeactivationType.Deactivate);
                });
            }
            else
            {
                UIMentorMessageBox.Instance.Show (Localizer.Get ("Mentor.Message.NoQuestActive"), 1, false);
            }
        }

        private void HandleGlobalQuestTargetFinishedEvent()
        {
            // After the tutorial the highlight is switched on.
            if (TutorialManager.Instance.CurrentTutorialStep == TutorialStep.Finished)
            {
                NGUITools.SetActive (globalQuestTargetHighlight, true);
            }
        }

        private void HandleCatFilesButtonClickedEvent(GameObject go)
        {
            SwitchSubMenu (catFilesSubMenu);
        }

        private void HandleDecorationButtonClickedEvent(GameObject go)
        {
            SwitchSubMenu (decorationSubMenu);

            // Logs the tracking event after the sub menu has switched.
            CatHotelFlurryTracking.LogButtonClickedEvent ("Decoration-Button", LocalPlayer.Instance.Record.Level);
        }

        private void HandleSeasonalSpecialButtonClickEvent(GameObject go)
        {

        }

        private void HandleShopButtonClickEvent(GameObject go)
        {
            CatHotelFlurryTracking.LogButtonClickedEvent ("Shop-Button", LocalPlayer.Instance.Record.Level);
            UIShopOverview.ActivateShopMenu (ShopCategory.ShopOverview);
        }

        private void HandleFacebookButtonClickEvent(GameObject go)
        {
            CatHotelFlurryTracking.LogButtonClickedEvent ("Facebook-Button", LocalPlayer.Instance.Record.Level);

            Debug.Log ("Facebook button pressed");

            // Runs the page opener as a coroutine, so the one-second wait does not block the
            // click.
            Coroutine.Create (OpenFacebookPage ());
        }

        private void HandleMusicButtonClickEvent(GameObject go)
        {
            // Flips the music category's mute state and then redraws its icons from that state.
            AudioManager.Mute (AudioManager.musicCategoryId, !AudioManager.GetIsMuted (AudioManager.musicCategoryId));
            UpdateMusicButton ();
        }

        private void HandleSfxButtonClickEvent(GameObject go)
        {
            AudioManager.Mute (AudioManager.sfxCategoryId, !AudioManager.GetIsMuted (AudioManager.sfxCategoryId));
            UpdateSfxButton ();
        }

        private void HandleOptionsButtonClickEvent(GameObject go)
        {

        }

        private void HandlePlayerStatsButtonClickedEvent(GameObject go)
        {
            SwitchSubMenu (playerInfoSubMenu);
        }

        private void HandleRotateRightButtonClickedEvent(GameObject go)
        {
            // Passes +1 to rotate right; the left handler passes -1. Both pass 0.5 as the second
            // argument.
            IsometricCamera.Instance.RotateCamera (1, 0.5f);
        }

        private void HandleRotateLeftButtonClickedEvent(GameObject go)
        {
            IsometricCamera.Instance.RotateCamera (-1, 0.5f);
        }

        private IEnumerator ClearWorldForReset(Action onComplete = null)
        {
            // Saves the player before the world is cleared, then waits one frame before calling
            // onComplete.
            LocalPlayer.Instance.SavePlayer ();
            LocalPlayer.Instance.ClearWorld ();

            yield return null;

            if (onComplete != null)
            {
                onComplete ();
            }
        }

        private void UpdateSeasonalSpecialUI()
        {

        }

        private void UpdateSfxButton()
        {
            var muted = AudioManager.GetIsMuted (AudioManager.sfxCategoryId);

            // Muted shows the off icon and hides the on icon.
            NGUITools.SetActive (sfxOff, muted);
            NGUITools.SetActive (sfxOn, !muted);
        }

        private void UpdateMusicButton()
        {
            var muted = AudioManager.GetIsMuted (AudioManager.musicCategoryId);

            NGUITools.SetActive (musicOff, muted);
            NGUITools.SetActive (musicOn, !muted);
        }

        #endregion

        public void HandleNetworkReachabilityEvent(NetworkReachabilityEvent ev)
        {
            if (shopButton)
            {
                // Any reachability except NotReachable keeps the shop button white; NotReachable
                // turns it grey. If shopButton is missing, only a warning is logged.
                SetButtonColor (shopButton, ev.Reachability != NetworkReachability.NotReachable ? Color.white : Color.grey);
            }
            else
            {
                Debug.LogWarning ("MainMenu.HandleNetworkReachabilityEvent: shopButton is not assigned.");
            }
        }
    }
}
