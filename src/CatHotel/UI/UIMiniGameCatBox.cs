/*
 * Runs the menu shown while one cat box is open: it mirrors the current cat's energy and mission
 * progress in two bars, enables the care, medical and play sub-buttons from the cat's mission and
 * state, and marks which food, water and litter chores are done. Clicks and swipes start other
 * mini-games, cycle through cat boxes or leave the box through MiniGameManager, and each handler
 * looks up the current CatBox target afresh. During tutorial steps, HandleTutorialStepChangedEvent
 * runs both on step changes and from ActivationComplete. It chains mentor messages, indicators and
 * tap or swipe hints, narrows the usable controls, and the chore callbacks move the step on as the
 * player acts. Pooled effects spawned by the chore callbacks are recorded in effectInstances, and
 * Deactivate returns them along with dropping the swipe recognizer and any running tutorial
 * animation.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CatHotel.MiniGames;
using CatHotel.UI;
using Menu = CatHotel.UI.Menu;

namespace CatHotel.UI
{
	/// <summary>
	/// Fields such as energyBar, conditionBar, energyBarIcon, catNameLabel, backButton, shopButton
	/// and globalQuestButton are not declared here and come from the UIMiniGame base.
	/// </summary>
	[AddComponentMenu("CatHotel/UI/MiniGame/CatBox")]
	public class UIMiniGameCatBox : UIMiniGame<UIMiniGameCatBox>
	{
		//! Successful interaction effect
		[HeaderAttribute("Effects")]
		[SerializeField]
		GameObject finishEffect;

		//! Button references for three main actions
		[HeaderAttribute("Buttons")]
		[SerializeField]
		GameObject careButton;

		[SerializeField]
		GameObject medicalButton;

		[SerializeField]
		GameObject playButton;

		/// <summary>
		/// Segmented control over the three sub-buttons; its click listener is added with += while
		/// the sub-buttons use =, and during tutorial steps its handler moves the tap hint on to
		/// the one allowed sub-button.
		/// </summary>
		[SerializeField]
		UINavigationButton navigationButton;

		//! Monitor game object for highlighting which of the three main interaction
		//! actions have been completed
		[HeaderAttribute("Feeding Hooks")]
		[SerializeField]
		GameObject feedingHook;

		[SerializeField]
		GameObject drinkingHook;

		[SerializeField]
		GameObject litterHook;

		//! draggable object references for three main interactions
		[SerializeField]
		GameObject foodDragAndDrop;

		[SerializeField]
		GameObject drinkDragAndDrop;
		
		[SerializeField]
		GameObject litterDragAndDrop;

		/// <summary>
		/// Spawned under the matching hook, at the hook's position, each time a chore completes.
		/// </summary>
		[SerializeField]
		[HeaderAttribute("Effects")]
		GameObject accomplishedEffect;

		/// <summary>
		/// Both header and interaction are activated only while the box holds a cat, and ShowHeader
		/// tweens their child transitions in.
		/// </summary>
		[HeaderAttribute("Header")]
		[SerializeField]
		Transform	header;

		[SerializeField]
		Transform	interaction;

		[HeaderAttribute("Sound")]
		[SerializeField]
		AudioObject	swipeAudio;

		[SerializeField]
		AudioObject	feedSound;

		/// <summary>
		/// Created once on the first OnEnable that finds a target and reused after that; it is
		/// registered with TouchKit only when the tutorial is Finished and removed in Deactivate.
		/// </summary>
		TKSwipeRecognizer	swipeRecognizer;

		/// <summary>
		/// Every effect this menu pulls from GameObjectPool goes in here so Deactivate can hand
		/// them back; StopAllEffects empties the list.
		/// </summary>
		List<GameObject> effectInstances = new List<GameObject>();

		#region Properties
		/// <summary>
		/// True for fourteen tutorial steps; while it holds, UpdateData leaves the sub-button
		/// listeners, their enabled state, the navigation button and the drag colliders as the
		/// tutorial code set them.
		/// </summary>
		public override bool IsTutorialMode
		{
			get
			{
				TutorialStep step = MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep;
				return step == TutorialStep.ChoresOne ||
					step == TutorialStep.ChoresTwo ||
					step == TutorialStep.ChoresThree ||
					step == TutorialStep.CheckOut ||
					step == TutorialStep.Regeneration ||
					step == TutorialStep.CareShop ||
					step == TutorialStep.CareGame ||
					step == TutorialStep.TeaserShop ||
					step == TutorialStep.Shop ||
					step == TutorialStep.GlobalQuest ||
					step == TutorialStep.GlobalQuestProgress ||
					step == TutorialStep.EndSecondDay ||
					step == TutorialStep.DailyTreatment ||
					step == TutorialStep.Fun;
			}
		}
		#endregion

		#region Unity methods
		/// <summary>
		/// Sub-button listeners are assigned with =, so any earlier onClick on those objects is
		/// replaced; each listener is only set when its reference is assigned.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			if (careButton)
				UIEventListener.Get(careButton).onClick = HandleCareButtonClickEvent;

			if (medicalButton)
				UIEventListener.Get(medicalButton).onClick = HandleMedicalButtonClickEvent;

			if (playButton)
				UIEventListener.Get(playButton).onClick = HandlePlayButtonClickEvent;

			if (navigationButton)
				UIEventListener.Get(navigationButton.gameObject).onClick += HandleNavigationButtonClickEvent;

			// hook changed event
			MonoBehaviourSingleton<TutorialManager>.Instance.onTutorialStepChanged += HandleTutorialStepChangedEvent;
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			// Without a cat box target, the data refresh and the swipe setup are both skipped.
			CatBox catBox = MiniGameManager.GetCurrentTarget<CatBox>();
			if (catBox == null)
				return;

			UpdateData();

			if (swipeRecognizer == null)
			{
				swipeRecognizer = new TKSwipeRecognizer(50f, 35f);
				swipeRecognizer.gestureRecognizedEvent += HandleSwipe;
			}

			// Swipes are live only after the tutorial has finished; in every other step, including
			// steps outside IsTutorialMode, swiping does nothing.
			if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Finished)
				TouchKit.addGestureRecognizer(swipeRecognizer);
		}

		/// <summary>
		/// Refreshes only the two bars each frame; buttons and hooks change only through
		/// UpdateData.
		/// </summary>
		protected override void Update()
		{
			base.Update();

			// The menu can still be updating while another mini-game is current, so the bars are
			// left untouched then.
			if (!(MonoBehaviourSingleton<MiniGameManager>.Instance.CurrentMiniGame is MiniGameCatBox))
				return;
		
			CatBox catBox = MiniGameManager.GetCurrentTarget<CatBox>();
			if (catBox && catBox.Cat)
			{
				energyBar.fillAmount = GameConfiguration.GetNormalizedCatPropertyValue(catBox.Cat.Record.Energy);

				conditionBar.fillAmount = GameConfiguration.GetNormalizedCatPropertyValue(catBox.Cat.Record.MissionProgress);
			}
		}
		#endregion
		
		#region Callbacks
		void HandleTutorialStepChangedEvent(TutorialStep step)
		{
			if (!(MonoBehaviourSingleton<MenuManager>.Instance.currentMenu is UIMiniGameCatBox))
				return;

			CatBox catBox = MiniGameManager.GetCurrentTarget<CatBox>();

			// Steps with no case here, such as Finished, leave the menu as it is.
			switch (step)
			{
				case TutorialStep.ChoresOne:
					MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(
						Localizer.Get("Tutorial.Message.Wellbeing.0").Substitute(
							"{CATNAME}",
							Localizer.Get("Cat.Name.Female.25")),
						1,
						false,
						() =>
						{
							// catBox is captured when the step event ran, so the drag hint targets
							// that box's feeding bowl even though it starts later from the
							// callback.
							Coroutine.Create(ShowDragDropTutorial(foodDragAndDrop, catBox.FeedingBowl.cachedTransform), true);
						},
						null,
						null);
					break;

				case TutorialStep.ChoresTwo:
					// ChoresTwo starts with the litter chore; OnCleaningFinished then opens the
					// food and drink draggables.
					Coroutine.Create(ShowDragDropTutorial(litterDragAndDrop, catBox.LitterBox.cachedTransform), true);
					break;

				case TutorialStep.ChoresThree:
					SetActiveControls(false, true, foodDragAndDrop, drinkDragAndDrop);
					break;

				case TutorialStep.Regeneration:
					ShowRegenerationTutorial();
					break;

				case TutorialStep.CareShop:
					ShowCareTutorial();
					break;

				case TutorialStep.Fun:
					ShowFunTutorial();
					break;

				case TutorialStep.CareGame:
					ShowCareFinishedTutorial();
					break;

				case TutorialStep.TeaserShop:
					ShowTeaserShopTutorial();
					break;

				case TutorialStep.CheckOut:
				case TutorialStep.EndSecondDay:
					// CheckOut and EndSecondDay both end at the back button, whose handler takes
					// the player out of the box.
					SetActiveControls(false, true, backButton);
					TutorialManager.ShowTutorialTap(backButton.transform.position);
					break;

				case TutorialStep.GlobalQuest:
					ShowGlobalQuestTutorial();
					break;

				case TutorialStep.Shop:
					ShowShopTutorial();
					break;

				case TutorialStep.GlobalQuestProgress:
					ShowGlobalQuestProgressTutorial();
					break;

				case TutorialStep.DailyTreatment:
					ShowDailyTreatmentTutorial();
					break;
			}
		}

		/// <summary>
		/// Coroutine that restricts controls to one draggable, builds a two-point path from the
		/// draggable's position to the target converted by TransformWorldObjectPosition, and
		/// retries ShowTutorialSwipe every frame until it reports true. Only after that does it put
		/// an indicator on the draggable.
		/// </summary>
		IEnumerator ShowDragDropTutorial(GameObject highlight, Transform target)
		{
			SetActiveControls(false, true, highlight);

			Vector3[] path = new Vector3[2];
			Vector3 targetPosition = TutorialManager.TransformWorldObjectPosition(target);
			path[0] = highlight.transform.position;
			path[1] = targetPosition;

			while (!TutorialManager.ShowTutorialSwipe(path, true, 0.5f, -1, 0.5f))
				yield return null;

			MonoBehaviourSingleton<TutorialManager>.Instance.ShowIndicator(HighlightType.Medium, false, highlight);
		}

		/// <summary>
		/// Reached from ShowDrinkingDoneEffect in ChoresOne: three chained messages, then a
		/// 3-second indicator on the box's wellbeing blackboard, and only when that ends is the
		/// step set to Fun.
		/// </summary>
		void ShowBlackboardTutorial()
		{
			MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(
				Localizer.Get("Tutorial.Message.Wellbeing.3").Substitute("{CATNAME}", Localizer.Get("Cat.Name.Female.25")),
				2,
				false,
				null,
				null,
				() =>
				{
					// The target is looked up when the second message opens, not when this method
					// starts.
					CatBox catBox = MiniGameManager.GetCurrentTarget<CatBox>();

					MonoBehaviourSingleton<UIMentorMessageBox>.Instance.ShowNewMessage(
						Localizer.Get("Tutorial.Message.Wellbeing.4"),
						1,
						false,
						null,
						null,
						() =>
						{
							MonoBehaviourSingleton<UIMentorMessageBox>.Instance.ShowNewMessage(
								Localizer.Get("Tutorial.Message.Wellbeing.5"),
								1,
								false,
								() =>
								{
									MonoBehaviourSingleton<TutorialManager>.Instance.ShowTimedIndicator(HighlightType.Medium, true, 3f, () =>
										{
											MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.Fun;
										}, catBox.BlackboardWellbeing);
								},
								null,
								null);
						});
				});
		}

		/// <summary>
		/// Chain for the Fun step: message, 3-second indicator on the fun blackboard, second
		/// message, then a tap hint on the navigation button with only play enabled.
		/// HandleNavigationButtonClickEvent then moves the hint to play.
		/// </summary>
		void ShowFunTutorial()
		{
			CatBox catBox = MiniGameManager.GetCurrentTarget<CatBox>();
			
			MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(
				Localizer.Get("Tutorial.Message.Fun.1").Substitute("{CATNAME}", Localizer.Get("Cat.Name.Female.25")),
				1,
				false,
				() =>
				{
					MonoBehaviourSingleton<TutorialManager>.Instance.ShowTimedIndicator(
						HighlightType.Medium,
						true,
						3f,
						() => {
							MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(
								Localizer.Get("Tutorial.Message.Fun.2").Substitute("{CATNAME}", Localizer.Get("Cat.Name.Female.25")),
								1,
								false,
								() =>
								{
									SetActiveControls(false, true, navigationButton.gameObject);
									TutorialManager.ShowTutorialTap(navigationButton.transform.position);

									playButton.GetComponent<UINavigationSubButton>().IsEnabled = true;
									careButton.GetComponent<UINavigationSubButton>().IsEnabled = false;
									medicalButton.GetComponent<UINavigationSubButton>().IsEnabled = false;
								},
								null,
								null);
						},
						catBox.BlackboardFun);
				},
				null,
				null);
		}

		/// <summary>
		/// Same navigation setup as the Fun step, but with only care enabled, so the navigation
		/// click leads to the care sub-button.
		/// </summary>
		void ShowCareTutorial()
		{
			SetActiveControls(false, true, navigationButton.gameObject);
			TutorialManager.ShowTutorialTap(navigationButton.transform.position);

			playButton.GetComponent<UINavigationSubButton>().IsEnabled = false;
			careButton.GetComponent<UINavigationSubButton>().IsEnabled = true;
			medicalButton.GetComponent<UINavigationSubButton>().IsEnabled = false;
		}

		/// <summary>
		/// Runs in CareGame: message, 3-second indicator on the energy icon, then the back button
		/// hint; pressing back in this step sets the step to EndDay.
		/// </summary>
		void ShowCareFinishedTutorial()
		{
			MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(
				Localizer.Get("Tutorial.Message.Care.8"),
				1,
				false,
				() =>
				{
					MonoBehaviourSingleton<TutorialManager>.Instance.ShowTimedIndicator(
						HighlightType.Small,
						false,
						3f,
						() => {
							SetActiveControls(false, true, backButton);
							TutorialManager.ShowTutorialTap(backButton.transform.position);
						},
						energyBarIcon.gameObject);	
				},
				null,
				null);
		}

		void ShowRegenerationTutorial()
		{
			// Checks the step again so a call made in any other step shows nothing.
			if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Regeneration)
			{
				MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(
					Localizer.Get("Tutorial.Message.Regeneration.2").Substitute("{CATNAME}", Localizer.Get("Cat.Name.Female.25")),
					2,
					false,
					() =>
					{
						MonoBehaviourSingleton<TutorialManager>.Instance.ShowTimedIndicator(
							HighlightType.Small,
							false,
							3f,
							() => {
								MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(
									Localizer.Get("Tutorial.Message.Regeneration.3"),
									1,
									false,
									null,
									null,
									() =>
									{
										MonoBehaviourSingleton<UIMentorMessageBox>.Instance.ShowNewMessage(
											Localizer.Get("Tutorial.Message.Regeneration.4"),
											1,
											false,
											null,
											null,
											() =>
											{
												MonoBehaviourSingleton<UIMentorMessageBox>.Instance.ShowNewMessage(
													Localizer.Get("Tutorial.Message.Regeneration.5"),
													1,
													false,
													() =>
													{
														// Four messages lead here; ChoresTwo then starts the
														// litter drag hint through the step handler.
														MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.ChoresTwo;
													},
													null,
													null);
											});
									});
							},
							energyBarIcon.gameObject);
					},
					null,
					null);
			}
		}

		/// <summary>
		/// Reached from ChoresTwo once both bowls hold something; it reuses the play-only
		/// navigation setup.
		/// </summary>
		void ShowTeaserShopTutorial()
		{
			MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(
				Localizer.Get("Tutorial.Message.Teaser.1"),
				1,
				false,
				() =>
				{
					SetActiveControls(false, true, navigationButton.gameObject);
					TutorialManager.ShowTutorialTap(navigationButton.transform.position);

					playButton.GetComponent<UINavigationSubButton>().IsEnabled = true;
					careButton.GetComponent<UINavigationSubButton>().IsEnabled = false;
					medicalButton.GetComponent<UINavigationSubButton>().IsEnabled = false;
				},
				null,
				null);
		}

		/// <summary>
		/// Three chained messages, then starts the global quest returned by GetGlobalQuest(1); the
		/// quest dialog opens only if the start callback reports success.
		/// </summary>
		void ShowGlobalQuestTutorial()
		{
			MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(
				Localizer.Get("Tutorial.Message.GlobalQuest.1"),
				2,
				false,
				null,
				null,
				() =>
				{
					MonoBehaviourSingleton<UIMentorMessageBox>.Instance.ShowNewMessage(
						Localizer.Get("Tutorial.Message.GlobalQuest.2"),
						1,
						false,
						null,
						null,
						() =>
						{
							MonoBehaviourSingleton<UIMentorMessageBox>.Instance.ShowNewMessage(
								Localizer.Get("Tutorial.Message.GlobalQuest.3"),
								1,
								false,
								() =>
								{
									MonoBehaviourSingleton<GlobalQuestManager>.Instance.StartGlobalQuest(
										MonoBehaviourSingleton<GlobalQuestManager>.Instance.GetGlobalQuest(1),
										questStarted =>
										{
											if (questStarted)
											{
												MonoBehaviourSingleton<UIGlobalQuestDialog>.Instance.Show(
													LocalPlayer.Instance.Record.CurrentGlobalQuest,
													GlobalQuestState.Progress);
											}
										});
								},
								null,
								null);
						});
				});
		}

		void ShowGlobalQuestProgressTutorial()
		{
			MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(
				Localizer.Get("Tutorial.Message.GlobalQuest.10"),
				1,
				false,
				() =>
				{
					SetActiveControls(false, true, globalQuestButton);
					TutorialManager.ShowTutorialTap(globalQuestButton.transform.position);
				},
				null,
				null);
		}

		/// <summary>
		/// Needs no message, only the tap hint on the shop button.
		/// </summary>
		void ShowShopTutorial()
		{
			SetActiveControls(false, true, shopButton);
			TutorialManager.ShowTutorialTap(shopButton.transform.position);
		}

		/// <summary>
		/// Medical-only navigation setup, so the navigation click leads on to the medical
		/// sub-button.
		/// </summary>
		void ShowDailyTreatmentTutorial()
		{
			MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(
				Localizer.Get("Tutorial.Message.Sickness.Daily.2"),
				1,
				false,
				() =>
				{
					SetActiveControls(false, true, navigationButton.gameObject);
					TutorialManager.ShowTutorialTap(navigationButton.transform.position);

					playButton.GetComponent<UINavigationSubButton>().IsEnabled = false;
					careButton.GetComponent<UINavigationSubButton>().IsEnabled = false;
					medicalButton.GetComponent<UINavigationSubButton>().IsEnabled = true;
				},
				null,
				null);
		}
		#endregion

		#region UIMenu implementation
		/// <summary>
		/// Replays the current step after activation so a step already set before the menu opened
		/// still gets its hints; the handler only acts once this menu is currentMenu.
		/// </summary>
		public override void ActivationComplete(Action<Menu> onComplete)
		{
			base.ActivationComplete(onComplete);
			HandleTutorialStepChangedEvent(MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep);
		}

		/// <summary>
		/// Clears tutorial visuals and pooled effects first and cancels any drag in progress; the
		/// recognizer is removed only if TouchKit holds it, since it is only added in the Finished
		/// step.
		/// </summary>
		public override void Deactivate(Action<Menu> onComplete)
		{
			TutorialManager.CancelTutorialAnimations();
			MonoBehaviourSingleton<TutorialManager>.Instance.HideInactiveIndicators();

			StopAllEffects();

			if (UIDragAndDropItemExtended.Current)
				UIDragAndDropItemExtended.Current.Cancel();

			if (TouchKit.instance.ContainsRecognizer(swipeRecognizer))
				TouchKit.removeGestureRecognizer(swipeRecognizer);

			base.Deactivate(onComplete);
		}
		#endregion
		
		#region Public methods
		/// <summary>
		/// Called from OnEnable and OnLocalize. Does nothing without a target; with a cat it fills
		/// the name and bars and tweens the header in, and without one it hides the three
		/// sub-buttons. Example: a cat in CatState.CatBox whose mission allows Care and Play but
		/// not Medical gets care and play enabled and medical disabled.
		/// </summary>
		public override void UpdateData()
		{
			CatBox catBox = MiniGameManager.GetCurrentTarget<CatBox>();

			// update button states
			if (catBox)
			{
				CatAgent cat = catBox.Cat;

				if (cat)
				{
					if (catNameLabel)
						catNameLabel.text = cat.Record.GetLocalizedName();

					energyBar.fillAmount = GameConfiguration.GetNormalizedCatPropertyValue(cat.Record.Energy);

					conditionBar.fillAmount = GameConfiguration.GetNormalizedCatPropertyValue(cat.Record.MissionProgress);

					ShowHeader(true);

					int missionId = cat.Record.MissionRecord.missionId;
					Mission mission = MonoBehaviourSingleton<MissionManager>.Instance.GetMission(missionId);

					// Both the plain box state and the mini-game state count; any other state
					// disables all three sub-buttons.
					bool isInsideCatBox = cat.CurrentCatState == CatState.CatBox || cat.CurrentCatState == CatState.MiniGameCatBox;

					if (!IsTutorialMode)
					{
						bool careAllowed = mission.IsMiniGameAllowed(MissionMiniGames.Care) && isInsideCatBox;
						// Medical also needs MedicalTreatmentAvailable on the record, beyond
						// mission permission and location.
						bool medicalAllowed = mission.IsMiniGameAllowed(MissionMiniGames.Medical) && isInsideCatBox &&
							cat.Record.MedicalTreatmentAvailable;
						bool playAllowed = mission.IsMiniGameAllowed(MissionMiniGames.Play) && isInsideCatBox;

						// Reassigned with = on every refresh outside the tutorial, restoring the
						// same handlers Awake set.
						UIEventListener.Get(careButton).onClick = HandleCareButtonClickEvent;
						UIEventListener.Get(medicalButton).onClick = HandleMedicalButtonClickEvent;
						UIEventListener.Get(playButton).onClick = HandlePlayButtonClickEvent;

						careButton.GetComponent<UINavigationSubButton>().IsEnabled = careAllowed;
						medicalButton.GetComponent<UINavigationSubButton>().IsEnabled = medicalAllowed;
						playButton.GetComponent<UINavigationSubButton>().IsEnabled = playAllowed;
					}
				}
				else
				{
					NGUITools.SetActive(careButton, false);

					NGUITools.SetActive(medicalButton, false);

					NGUITools.SetActive(playButton, false);
				}

				if (header)
					NGUITools.SetActive(header.gameObject, cat);
				if (interaction)
					NGUITools.SetActive(interaction.gameObject, cat);

				if (!IsTutorialMode)
				{
					if (navigationButton)
						NGUITools.SetActive(navigationButton.gameObject, cat);

					// Each draggable stays usable only until its chore is done; the done callbacks
					// also switch the collider off straight away.
					if (foodDragAndDrop && foodDragAndDrop.collider)
						foodDragAndDrop.collider.enabled = !catBox.HadFood;

					if (drinkDragAndDrop && drinkDragAndDrop.collider)
						drinkDragAndDrop.collider.enabled = !catBox.HadWater;

					if (litterDragAndDrop && litterDragAndDrop.collider)
						litterDragAndDrop.collider.enabled = !catBox.HadLitter;
				}

				// Hooks follow the box flags in every mode, tutorial included.
				NGUITools.SetActive(feedingHook, catBox.HadFood);
				NGUITools.SetActive(drinkingHook, catBox.HadWater);
				NGUITools.SetActive(litterHook, catBox.HadLitter);
			}
		}
		#endregion

		#region Event handlers
		/// <summary>
		/// Also called by an upward swipe with backButton. In CareGame the step moves to EndDay
		/// before leaving, and the box is deselected before StartMiniGame gets a null mini-game
		/// with the box as target.
		/// </summary>
		protected override void HandleBackButtonClickEvent(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
			TutorialManager.CancelTutorialAnimations();

			TutorialStep tutorialStep = MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep;

			if (tutorialStep == TutorialStep.CareGame)
				MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.EndDay;

			CatBox catBox = MiniGameManager.GetCurrentTarget<CatBox>();
			if (catBox)
				catBox.OnDeselectCatBox();

			MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(null, catBox);
		}

		void HandleNavigationButtonClickEvent(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
			TutorialManager.CancelTutorialAnimations();

			// navigation button selects the next sub-button (segmented control design)
			switch (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep)
			{
				case TutorialStep.Fun:
				case TutorialStep.TeaserShop:
					SetActiveControls(false, true, playButton);
					TutorialManager.ShowTutorialTap(playButton.transform.position);
					break;

				case TutorialStep.CareShop:
					SetActiveControls(false, true, careButton);
					TutorialManager.ShowTutorialTap(careButton.transform.position);
					break;

				case TutorialStep.DailyTreatment:
					SetActiveControls(false, true, medicalButton);
					TutorialManager.ShowTutorialTap(medicalButton.transform.position);
					break;
			}
		}

		/// <summary>
		/// Records the cat box menu as the place to return to. In the tutorial the shop opens on
		/// ItemCategory.First; otherwise ELBEROTools picks a random ItemCategory.
		/// </summary>
		protected override void HandleShopButtonClickEvent(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
			TutorialManager.CancelTutorialAnimations();

			UIMenuSingleton<UIShopRoomMenu>.Instance.Category = ShopCategory.CatBoxShop;
			UIMenuSingleton<UIShopRoomMenu>.Instance.PreviousCategory = ShopCategory.PreviousMenu;
			UIMenuSingleton<UIShopRoomMenu>.Instance.PreviousMenuName = "MiniGameCatBox";
			if (LocalPlayer.Instance.IsTutorial)
				UIMenuSingleton<UIShopRoomMenu>.Instance.SelectSubCategory(ItemCategory.First);
			else
			{
				ItemCategory category = ELBEROTools.GetRandomEnumValue<ItemCategory>((ItemCategory)(-1));
				UIMenuSingleton<UIShopRoomMenu>.Instance.SelectSubCategory(category);
			}
				
			UIShopOverview.ActivateShopMenu(ShopCategory.CatBoxShop);
		}

		protected override void HandleCatFileButtonClickEvent(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
			TutorialManager.CancelTutorialAnimations();

			// The file dialog opens only when the box holds a cat.
			CatBox catBox = MiniGameManager.GetCurrentTarget<CatBox>();
			if (catBox && catBox.Cat)
				MonoBehaviourSingleton<UICatFileDialog>.Instance.Show(catBox.Cat.Record, true);
		}

		protected override void HandleGlobalQuestButtonClickEvent(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
			TutorialManager.CancelTutorialAnimations();

			base.HandleGlobalQuestButtonClickEvent(go);
		}

		void HandleCareButtonClickEvent(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
			TutorialManager.CancelTutorialAnimations();

			CatBox catBox = MiniGameManager.GetCurrentTarget<CatBox>();
			CatAgent cat = catBox ? catBox.Cat : null;

			if (catBox && cat)
			{
				// deselect catbox if we start minigame from minigame_catbox state
				if (!cat.IsInsideCatBox)
					catBox.OnDeselectCatBox();

				MiniGameStartError result =
					MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGameCare>(), cat);
	
				// The result is tested as bit flags, so the tired emotion shows whenever the
				// ToTired bit is set, even alongside other error bits.
				if ((result & MiniGameStartError.ToTired) == MiniGameStartError.ToTired)
					cat.UI.ShowEmotion(CatEmotion.Tired);
			}
		}

		void HandleMedicalButtonClickEvent(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
			TutorialManager.CancelTutorialAnimations();

			CatBox catBox = MiniGameManager.GetCurrentTarget<CatBox>();
			CatAgent cat = catBox ? catBox.Cat : null;

			if (catBox && cat)
			{
				// deselect catbox if we start minigame from minigame_catbox state
				if (!cat.IsInsideCatBox)
					catBox.OnDeselectCatBox();

				// Set before starting, so the shared medical mini-game runs as a treatment when
				// opened from this menu.
				MiniGameManager.GetMiniGame<MiniGameMedical>().MedicalMiniGameType = MedicalMiniGameType.Treatment;
				MiniGameStartError result =
					MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGameMedical>(), cat);

				if ((result & MiniGameStartError.ToTired) == MiniGameStartError.ToTired)
					cat.UI.ShowEmotion(CatEmotion.Tired);
			}
		}

		void HandlePlayButtonClickEvent(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
			TutorialManager.CancelTutorialAnimations();

			CatBox catBox = MiniGameManager.GetCurrentTarget<CatBox>();
			CatAgent cat = catBox ? catBox.Cat : null;

			if (catBox && cat)
			{
				// deselect catbox if we start minigame from minigame_catbox state
				if (!cat.IsInsideCatBox)
					catBox.OnDeselectCatBox();

				MiniGameStartError result =
					MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGamePlay>(), cat);

				if ((result & MiniGameStartError.ToTired) == MiniGameStartError.ToTired)
					cat.UI.ShowEmotion(CatEmotion.Tired);
			}
		}

		/// <summary>
		/// Left selects the previous box, right the next, and up acts like the back button; other
		/// directions play no sound and do nothing.
		/// </summary>
		void HandleSwipe(TKSwipeRecognizer recognizer)
		{
			switch (recognizer.completedSwipeDirection)
			{
				case TKSwipeDirection.Left:
					AudioManager.Play(swipeAudio);
					SelectPreviousCatBox();
					break;

				case TKSwipeDirection.Right:
					AudioManager.Play(swipeAudio);
					SelectNextCatBox();
					break;

				case TKSwipeDirection.Up:
					AudioManager.Play(swipeAudio);
					HandleBackButtonClickEvent(backButton);
					break;
			}
		}
		#endregion

		#region Local helper methods
		/// <summary>
		/// Casts the current mini-game, which must be a MiniGameCatBox or the cast throws.
		/// </summary>
		void SelectPreviousCatBox()
		{
			((MiniGameCatBox)MonoBehaviourSingleton<MiniGameManager>.Instance.CurrentMiniGame).SelectPreviousCatBox();
		}

		void SelectNextCatBox()
		{
			((MiniGameCatBox)MonoBehaviourSingleton<MiniGameManager>.Instance.CurrentMiniGame).SelectNextCatBox();
		}

		/// <summary>
		/// Showing tweens in the transitions below interaction and header, and the navigation
		/// button's own transitions only when the box has a cat; hiding tweens all three out.
		/// </summary>
		void ShowHeader(bool show)
		{
			if (show)
			{
				this.TweenIn(interaction.GetComponentsInChildren<AbstractTransition>(true));
				this.TweenIn(header.GetComponentsInChildren<AbstractTransition>(true));

				if (MiniGameManager.GetCurrentTarget<CatBox>().Cat != null)
					this.TweenIn(navigationButton.GetComponents<AbstractTransition>(true));
			}
			else
			{
				this.TweenOut(interaction.GetComponentsInChildren<AbstractTransition>(true));
				this.TweenOut(header.GetComponentsInChildren<AbstractTransition>(true));
				this.TweenOut(navigationButton.GetComponents<AbstractTransition>(true));
			}
		}

		// play special effect at the input position
		public void PlayFinishEffect()
		{
			// Converts the input screen position to world space with the UI camera for this
			// object's layer and spawns the effect under this transform there.
			Vector3 pos = InputHelper.GetInputScreenPosition();
			Vector3 worldPos = UICamera.FindCameraForLayer(cachedGameObject.layer).camera.ScreenToWorldPoint(pos);

			effectInstances.Add(GameObjectPool.Instantiate(finishEffect, cachedTransform, worldPos));
		}

		// show effect when food was successfully placed at the feeding bowls
		public void ShowFeedingDoneEffect()
		{
			// play a sound when feeding
			if (feedSound)
				AudioManager.Play(feedSound);

			if (accomplishedEffect)
				effectInstances.Add(GameObjectPool.Instantiate(accomplishedEffect, feedingHook.transform, feedingHook.transform.position));

			// Blocks a second drag of food; UpdateData turns it back on only once HadFood is false
			// again.
			foodDragAndDrop.collider.enabled = false;

			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(foodDragAndDrop);
			TutorialManager.CancelTutorialAnimations();

			CatBox catBox = MiniGameManager.GetCurrentTarget<CatBox>();

			// In ChoresOne feeding leads on to the drink drag. In ChoresTwo and ChoresThree the
			// step advances only once the drinking bowl is not Empty, so either order works: water
			// first, then food, advances here.
			switch (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep)
			{
				case TutorialStep.ChoresOne:
					Coroutine.Create(ShowDragDropTutorial(drinkDragAndDrop, catBox.DrinkingBowl.cachedTransform), true);
					break;

				case TutorialStep.ChoresTwo:
					if (catBox.DrinkingBowlState != CatBoxContainerState.Empty)
						MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.TeaserShop;
					break;
				
				case TutorialStep.ChoresThree:
					if (catBox.DrinkingBowlState != CatBoxContainerState.Empty)
						MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.GlobalQuest;
					break;
			}
		}

		// show effect when water was successfully placed at the drinking bowls
		public void ShowDrinkingDoneEffect()
		{
			// play a sound when drinking
			if (feedSound)
				AudioManager.Play(feedSound);

			if (accomplishedEffect)
				effectInstances.Add(GameObjectPool.Instantiate(accomplishedEffect, drinkingHook.transform, drinkingHook.transform.position));

			drinkDragAndDrop.collider.enabled = false;

			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(drinkDragAndDrop);
			TutorialManager.CancelTutorialAnimations();

			CatBox catBox = MiniGameManager.GetCurrentTarget<CatBox>();

			switch (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep)
			{
				case TutorialStep.ChoresOne:
					// With no objects passed, only the blackboard chain that follows guides the
					// player.
					SetActiveControls(false, true);
					ShowBlackboardTutorial();
					break;

				case TutorialStep.ChoresTwo:
					if (catBox.FeedingBowlState != CatBoxContainerState.Empty)
						MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.TeaserShop;
					break;
				
				// Mirrors the feeding case: drink after food advances to GlobalQuest in
				// ChoresThree.
				case TutorialStep.ChoresThree:
					if (catBox.FeedingBowlState != CatBoxContainerState.Empty)
						MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.GlobalQuest;
					break;
			}
		}

		// show effect when the litter box was successfully cleaned
		public void ShowLitterDoneEffect()
		{
			// play a sound when littering
			if (feedSound)
				AudioManager.Play(feedSound);

			// Litter completion never changes the step; OnCleaningFinished drives the ChoresTwo
			// follow-up.
			if (accomplishedEffect)
				effectInstances.Add(GameObjectPool.Instantiate(accomplishedEffect, litterHook.transform, litterHook.transform.position));

			litterDragAndDrop.collider.enabled = false;

			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(litterDragAndDrop);
			TutorialManager.CancelTutorialAnimations();
		}

		public void OnFeedingFinished()
		{
		}

		public void OnDrinkingFinished()
		{
		}

		/// <summary>
		/// In ChoresTwo, after the litter is cleaned, a message opens the food and drink
		/// draggables; the feed and drink callbacks then advance the step.
		/// </summary>
		public void OnCleaningFinished()
		{
			if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.ChoresTwo)
			{
				MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(
					Localizer.Get("Tutorial.Message.Regeneration.6"),
					2,
					false,
					() =>
					{
						SetActiveControls(false, true, foodDragAndDrop, drinkDragAndDrop);
					},
					null,
					null);
			}
		}

		/// <summary>
		/// Walks the recorded instances and hands back those that GameObjectPool.Contains reports
		/// as absent, then empties the list.
		/// </summary>
		void StopAllEffects()
		{
			int length = effectInstances.Count;
			for (int i = 0; i < length; ++i)
			{
				if (!GameObjectPool.Contains(effectInstances[i]))
					GameObjectPool.ReturnToPool(effectInstances[i]);
			}

			effectInstances.Clear();
		}
		#endregion

		#region Localization
		/// <summary>
		/// Refreshes the data so the cat name label picks up the new language.
		/// </summary>
		void OnLocalize(Localizer localizer)
		{
			UpdateData();
		}
		#endregion
	}

}
