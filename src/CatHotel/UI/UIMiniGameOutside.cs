/*
 * Drives the menu shown while a cat is in the outside mini game: four action buttons each start a
 * mini game for the current target cat through MiniGameManager, and a navigation button advances
 * the tutorial. UpdateData refreshes the cat's name and bars and turns each action on or off from
 * the cat's mission rules. During tutorial steps, the step handlers narrow the controls to one
 * target and show a tap hint on it. Activate registers swipe gestures only once the tutorial is
 * finished, and Deactivate removes them.
 */
using CatHotel.MiniGames;
using System;
using UnityEngine;

namespace CatHotel.UI
{
	[AddComponentMenu("CatHotel/UI/MiniGame/Outside")]
	public class UIMiniGameOutside : UIMiniGame<UIMiniGameOutside>
	{
		/// <summary>
		/// Awake skips any button left unassigned, but UpdateData and the tutorial handlers call
		/// GetComponent on these without a null check, so those paths need all of them set.
		/// </summary>
		[SerializeField]
		[Header("Buttons")]
		private GameObject careButton;

		[SerializeField]
		private GameObject medicalButton;

		[SerializeField]
		private GameObject playButton;

		[SerializeField]
		private GameObject catBoxButton;

		/// <summary>
		/// Its click is appended to the listener rather than replacing it, unlike the four action
		/// buttons.
		/// </summary>
		[SerializeField]
		private GameObject navigationButton;

		/// <summary>
		/// Created on the first Activate callback and reused on every later activation.
		/// </summary>
		private TKSwipeRecognizer swipeRecognizer;

		public override bool IsTutorialMode
		{
			get
			{
				// True for exactly four steps: ChoresThree, CareGame, DailyTreatment and
				// EndSecondDay.
				TutorialStep currentTutorialStep = MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep;
				return currentTutorialStep == TutorialStep.ChoresThree || currentTutorialStep == TutorialStep.CareGame || currentTutorialStep == TutorialStep.DailyTreatment || currentTutorialStep == TutorialStep.EndSecondDay;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			if (careButton)
			{
				// Plain assignment replaces whatever onClick the listener already held.
				UIEventListener.Get(careButton).onClick = HandleCareButtonClickEvent;
			}
			if (medicalButton)
			{
				UIEventListener.Get(medicalButton).onClick = HandleMedicalButtonClickEvent;
			}
			if (playButton)
			{
				UIEventListener.Get(playButton).onClick = HandlePlayButtonClickEvent;
			}
			if (catBoxButton)
			{
				UIEventListener.Get(catBoxButton).onClick = HandleCatBoxButtonClickEvent;
			}
			if (navigationButton)
			{
				UIEventListener listener = UIEventListener.Get(navigationButton.gameObject);
				// Delegate.Combine keeps any handler already on the navigation listener, so a
				// click runs that handler and then HandleNavigationButtonClickEvent.
				listener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(listener.onClick, new UIEventListener.VoidDelegate(HandleNavigationButtonClickEvent));
			}
		}

		public override void UpdateData()
		{
			base.UpdateData();
			// With no target, the label, bars and button states keep their previous values.
			CatAgent currentTarget = MiniGameManager.GetCurrentTarget<CatAgent>();
			if (currentTarget)
			{
				catNameLabel.text = currentTarget.Record.GetLocalizedName();
				energyBar.fillAmount = GameConfiguration.GetNormalizedCatPropertyValue(currentTarget.Record.Energy);
				conditionBar.fillAmount = GameConfiguration.GetNormalizedCatPropertyValue(currentTarget.Record.MissionProgress);
				if (currentTarget)
				{
					int missionId = currentTarget.Record.MissionRecord.missionId;
					Mission mission = MonoBehaviourSingleton<MissionManager>.Instance.GetMission(missionId);
					bool careAllowed = mission.IsMiniGameAllowed(MissionMiniGames.Care);
					// Medical needs both mission permission and the record's own treatment
					// availability; either one false disables it.
					bool medicalAllowed = mission.IsMiniGameAllowed(MissionMiniGames.Medical) && currentTarget.Record.MedicalTreatmentAvailable;
					bool playAllowed = mission.IsMiniGameAllowed(MissionMiniGames.Play);
					// The cat box is never restricted by the mission.
					bool catBoxAllowed = true;
					// A disallowed button gets a null handler, so a tap does nothing; a later
					// UpdateData with the game allowed puts the handler back.
					UIEventListener.Get(careButton).onClick = ((!careAllowed) ? null : new UIEventListener.VoidDelegate(HandleCareButtonClickEvent));
					UIEventListener.Get(medicalButton).onClick = ((!medicalAllowed) ? null : new UIEventListener.VoidDelegate(HandleMedicalButtonClickEvent));
					UIEventListener.Get(playButton).onClick = ((!playAllowed) ? null : new UIEventListener.VoidDelegate(HandlePlayButtonClickEvent));
					UIEventListener.Get(catBoxButton).onClick = ((!catBoxAllowed) ? null : new UIEventListener.VoidDelegate(HandleCatBoxButtonClickEvent));
					careButton.GetComponent<UINavigationSubButton>().IsEnabled = careAllowed;
					medicalButton.GetComponent<UINavigationSubButton>().IsEnabled = medicalAllowed;
					playButton.GetComponent<UINavigationSubButton>().IsEnabled = playAllowed;
					catBoxButton.GetComponent<UINavigationSubButton>().IsEnabled = catBoxAllowed;
				}
			}
		}

		/// <summary>
		/// Each tutorial step points the player from the navigation button to its next target:
		/// ChoresThree to the cat box, DailyTreatment to the medical button, EndSecondDay to the
		/// back button. Any other step does nothing here.
		/// </summary>
		private void HandleNavigationButtonClickEvent(GameObject go)
		{
			switch (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep)
			{
			case TutorialStep.ChoresThree:
				TutorialManager.CancelTutorialAnimations();
				MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(navigationButton);
				SetActiveControls(isActive: false, skipTutorial: true, catBoxButton);
				TutorialManager.ShowTutorialTap(catBoxButton.transform.position);
				break;
			case TutorialStep.DailyTreatment:
				TutorialManager.CancelTutorialAnimations();
				MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(navigationButton);
				SetActiveControls(isActive: false, skipTutorial: true, medicalButton);
				TutorialManager.ShowTutorialTap(medicalButton.transform.position);
				break;
			// Unlike the other two cases, this one neither cancels animations nor hides the
			// navigation indicator.
			case TutorialStep.EndSecondDay:
				SetActiveControls(isActive: false, skipTutorial: true, backButton);
				TutorialManager.ShowTutorialTap(backButton.transform.position);
				break;
			}
		}

		protected override void HandleBackButtonClickEvent(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
			TutorialManager.CancelTutorialAnimations();
			TutorialStep currentTutorialStep = MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep;
			// Only the CareGame step is advanced here, to EndDay; in every other step the back
			// button leaves the tutorial step unchanged.
			if (currentTutorialStep == TutorialStep.CareGame)
			{
				MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.EndDay;
			}
			// Called with no mini game and no target.
			MonoBehaviourSingleton<CatHotel.MiniGames.MiniGameManager>.Instance.StartMiniGame(null, null, null);
		}

		protected override void HandleShopButtonClickEvent(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
			TutorialManager.CancelTutorialAnimations();
			UIMenuSingleton<UIShopRoomMenu>.Instance.Category = ShopCategory.CatRoomShop;
			UIMenuSingleton<UIShopRoomMenu>.Instance.PreviousCategory = ShopCategory.PreviousMenu;
			// Records this menu's name as the shop's previous menu.
			UIMenuSingleton<UIShopRoomMenu>.Instance.PreviousMenuName = "MiniGameOutside";
			// In the tutorial the first sub category is always chosen; otherwise a random one is
			// picked.
			if (LocalPlayer.Instance.IsTutorial)
			{
				UIMenuSingleton<UIShopRoomMenu>.Instance.SelectSubCategory(ItemCategory.First);
			}
			else
			{
				ItemCategory subCategory = ELBEROTools.GetRandomEnumValue<ItemCategory>((ItemCategory)(-1));
				UIMenuSingleton<UIShopRoomMenu>.Instance.SelectSubCategory(subCategory);
			}
			UIShopOverview.ActivateShopMenu(ShopCategory.CatRoomShop);
		}

		private void HandleCareButtonClickEvent(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
			TutorialManager.CancelTutorialAnimations();
			CatAgent currentTarget = MiniGameManager.GetCurrentTarget<CatAgent>();
			// Care also accepts a cat in the Wander state, while the other three actions require
			// MiniGameOutside.
			if (currentTarget && (currentTarget.CurrentCatState == CatState.Wander || currentTarget.CurrentCatState == CatState.MiniGameOutside))
			{
				MiniGameStartError miniGameStartError = MonoBehaviourSingleton<CatHotel.MiniGames.MiniGameManager>.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGameCare>(), currentTarget, null);
				// The result is tested as a bit flag, so the tired emotion shows even when ToTired
				// comes combined with other errors.
				if ((miniGameStartError & MiniGameStartError.ToTired) == MiniGameStartError.ToTired)
				{
					currentTarget.UI.ShowEmotion(CatEmotion.Tired);
				}
			}
		}

		private void HandleMedicalButtonClickEvent(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
			TutorialManager.CancelTutorialAnimations();
			CatAgent currentTarget = MiniGameManager.GetCurrentTarget<CatAgent>();
			if (currentTarget && currentTarget.CurrentCatState == CatState.MiniGameOutside)
			{
				// The type is set on the shared medical mini game before it starts, so this entry
				// always runs it as a treatment.
				MiniGameManager.GetMiniGame<MiniGameMedical>().MedicalMiniGameType = MedicalMiniGameType.Treatment;
				MiniGameStartError miniGameStartError = MonoBehaviourSingleton<CatHotel.MiniGames.MiniGameManager>.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGameMedical>(), currentTarget, null);
				if ((miniGameStartError & MiniGameStartError.ToTired) == MiniGameStartError.ToTired)
				{
					currentTarget.UI.ShowEmotion(CatEmotion.Tired);
				}
			}
		}

		private void HandlePlayButtonClickEvent(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
			TutorialManager.CancelTutorialAnimations();
			CatAgent currentTarget = MiniGameManager.GetCurrentTarget<CatAgent>();
			if (currentTarget && currentTarget.CurrentCatState == CatState.MiniGameOutside)
			{
				MiniGameStartError miniGameStartError = MonoBehaviourSingleton<CatHotel.MiniGames.MiniGameManager>.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGamePlay>(), currentTarget, null);
				if ((miniGameStartError & MiniGameStartError.ToTired) == MiniGameStartError.ToTired)
				{
					currentTarget.UI.ShowEmotion(CatEmotion.Tired);
				}
			}
		}

		private void HandleCatBoxButtonClickEvent(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
			TutorialManager.CancelTutorialAnimations();
			CatAgent currentTarget = MiniGameManager.GetCurrentTarget<CatAgent>();
			if (currentTarget && currentTarget.CurrentCatState == CatState.MiniGameOutside)
			{
				// The cat box game takes the cat's CatBox as its target and uses the two-argument
				// overload; no tired check follows.
				MonoBehaviourSingleton<CatHotel.MiniGames.MiniGameManager>.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGameCatBox>(), currentTarget.CatBox);
			}
		}

		private void SelectPreviousCat()
		{
			MiniGameManager.GetMiniGame<MiniGameOutside>().SelectPreviousCat();
		}

		private void SelectNextCat()
		{
			MiniGameManager.GetMiniGame<MiniGameOutside>().SelectNextCat();
		}

		private void HandleSwipe(TKSwipeRecognizer recognizer)
		{
			// Left selects the previous cat, right the next, and up acts as the back button; any
			// other direction is ignored.
			switch (recognizer.completedSwipeDirection)
			{
			case TKSwipeDirection.Left:
			{
				SelectPreviousCat();
				break;
			}
			case TKSwipeDirection.Right:
			{
				SelectNextCat();
				break;
			}
			case TKSwipeDirection.Up:
			{
				HandleBackButtonClickEvent(backButton);
				break;
			}
			}
		}

		public override void Activate(bool fade, Action<Menu> onComplete)
		{
			base.Activate(fade, delegate
			{
				if (swipeRecognizer == null)
				{
					swipeRecognizer = new TKSwipeRecognizer(150f, 35f);
					swipeRecognizer.gestureRecognizedEvent += HandleSwipe;
				}
				// Registration waits for TutorialStep.Finished, so during the tutorial swipes
				// never change the cat or leave the menu.
				if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Finished)
				{
					TouchKit.addGestureRecognizer(swipeRecognizer);
				}
				// The caller's callback runs only after the recognizer is set up and, if allowed,
				// registered.
				if (onComplete != null)
				{
					onComplete(this);
				}
			});
		}

		public override void ActivationComplete(Action<Menu> onComplete)
		{
			base.ActivationComplete(onComplete);
			// Replays the current tutorial step so the right button is highlighted as soon as the
			// menu has opened.
			HandleTutorialStepChangedEvent(MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep);
		}

		public override void Deactivate(Action<Menu> onComplete)
		{
			// An item still being dragged is cancelled before the menu goes away.
			if (UIDragAndDropItemExtended.Current)
			{
				UIDragAndDropItemExtended.Current.Cancel();
			}
			// The membership check is needed because the recognizer is added only when the
			// tutorial was finished at activation.
			if (TouchKitExtension.ContainsRecognizer(TouchKit.instance, swipeRecognizer))
			{
				TouchKit.removeGestureRecognizer(swipeRecognizer);
			}
			base.Deactivate(onComplete);
		}

		private void HandleTutorialStepChangedEvent(TutorialStep step)
		{
			// Acts only while this menu is the current one.
			if (MonoBehaviourSingleton<MenuManager>.Instance.currentMenu is UIMiniGameOutside)
			{
				switch (step)
				{
				case TutorialStep.ChoresThree:
					// ChoresThree leaves only the cat box enabled, then hints at the navigation
					// button, which leads there.
					careButton.GetComponent<UINavigationSubButton>().IsEnabled = false;
					medicalButton.GetComponent<UINavigationSubButton>().IsEnabled = false;
					playButton.GetComponent<UINavigationSubButton>().IsEnabled = false;
					catBoxButton.GetComponent<UINavigationSubButton>().IsEnabled = true;
					SetActiveControls(isActive: false, skipTutorial: true, navigationButton);
					TutorialManager.ShowTutorialTap(navigationButton.transform.position);
					break;
				case TutorialStep.CareGame:
					// Shows the message sequence that follows the care game.
					ShowCareFinishedTutorial();
					break;
				case TutorialStep.DailyTreatment:
				{
					UIMentorMessageBox instance = MonoBehaviourSingleton<UIMentorMessageBox>.Instance;
					// The buttons are changed only after the mentor message is hidden, so the
					// player reads it before the medical button becomes the only enabled action.
					Action onHidden = delegate
					{
						careButton.GetComponent<UINavigationSubButton>().IsEnabled = false;
						medicalButton.GetComponent<UINavigationSubButton>().IsEnabled = true;
						playButton.GetComponent<UINavigationSubButton>().IsEnabled = false;
						catBoxButton.GetComponent<UINavigationSubButton>().IsEnabled = false;
						SetActiveControls(isActive: false, skipTutorial: true, navigationButton);
						TutorialManager.ShowTutorialTap(navigationButton.transform.position);
					};
					instance.Show(Localizer.Get("Tutorial.Message.Sickness.Daily.2"), 1, iconIsRight: false, onHidden);
					break;
				}
				case TutorialStep.EndSecondDay:
					// Same narrowing to the back button as the navigation handler's EndSecondDay
					// case.
					SetActiveControls(isActive: false, skipTutorial: true, backButton);
					TutorialManager.ShowTutorialTap(backButton.transform.position);
					break;
				}
			}
		}

		private void ShowCareFinishedTutorial()
		{
			UIMentorMessageBox instance = MonoBehaviourSingleton<UIMentorMessageBox>.Instance;
			// A chain of callbacks: the message hides, then a timed indicator shows on the energy
			// bar icon, and when that finishes the controls narrow to the back button with a tap
			// hint on it.
			Action onHidden = delegate
			{
				MonoBehaviourSingleton<TutorialManager>.Instance.ShowTimedIndicator(HighlightType.Small, highlightBackgroundObject: false, 3f, delegate
				{
					SetActiveControls(isActive: false, skipTutorial: true, backButton);
					TutorialManager.ShowTutorialTap(backButton.transform.position);
				}, energyBarIcon.gameObject);
			};
			instance.Show(Localizer.Get("Tutorial.Message.Care.8"), 1, iconIsRight: false, onHidden);
		}
	}
}
