using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

using UnityEngine;
using CatHotel.MiniGames;

namespace CatHotel.UI
{
	/// <summary>
	/// UI handler for the Medical minigame. Driven by IMiniGame state changed notifications.
	/// </summary>
	[AddComponentMenu("CatHotel/UI/MiniGame/Medical")]
	public class UIMiniGameMedical : UIMiniGame<UIMiniGameMedical>
	{
		#region Inspector Properties
		
		#region Bottom Bar
		
		[HeaderAttribute("Bottom Bar")]
		
		/// <summary>
		/// Refrence to the UIDragAndDropItem for the medical analyze tool.
		/// </summary>
		[SerializeField]
		UIDragAndDropItemMedical analyzeToolDragAndDrop = null;
		
		/// <summary>
		/// Refrence to the UIDragAndDropItem for the medical vaccination tool.
		/// </summary>
		[SerializeField]
		UIDragAndDropItemMedical vaccinationDragAndDrop = null;
		
		/// <summary>
		/// Refrence to the UIDragAndDropItem for the medical worm attack tool.
		/// </summary>
		[SerializeField]
		UIDragAndDropItemMedical wormAttackDragAndDrop = null;
		
		/// <summary>
		/// Refrence to the UIDragAndDropItem for the medical ear mites tool.
		/// </summary>
		[SerializeField]
		UIDragAndDropItemMedical earMitesDragAndDrop = null;
		
		/// <summary>
		/// Tweening GameObject for the shelf tool container.
		/// </summary>
		[SerializeField]
		AbstractMenuTransition shelfTween = null;
		
		#endregion
		
		#region Effects
		
		[HeaderAttribute("Effects")]
		
		/// <summary>
		/// Prefab instantiated when the Cat's Health Status Has Reached "Healthy."
		/// </summary>
		[SerializeField]
		GameObject finishEffect = null;
		
		#endregion
		#endregion
		
		#region Member Variables
		
		/// <summary>
		/// Cache of the last set medical state.
		/// </summary>
		MiniGameMedicalState lastMedicalState = MiniGameMedicalState.None;
		
		/// <summary>
		/// Cache of the minigame.
		/// </summary>
		MiniGameMedical medicalGame = null;
		
		/// <summary>
		/// The instantiated finish effect.
		/// </summary>
		GameObject finishEffectInstance = null;
		
		#endregion

		#region Event Handlers

		/// <summary>
		/// Overrides the OnEnable to hook up events and initialize the display.
		/// </summary>
		protected override void OnEnable()
		{
			medicalGame = MiniGameManager.GetMiniGame<MiniGameMedical>();
			if (medicalGame != null)
			{
				medicalGame.OnMedicalDropped += HandleMedicalDroppedEvent;
			}
			
			// medicalGame is used here without the null check above, so this line requires the
			// medical minigame to be registered.
			ApplyItemSet(medicalGame.CurrentItemSet);
			
			// Destroy the finish effect
			if (finishEffectInstance != null)
			{
				GameObjectPool.ReturnToPool(finishEffectInstance);
				finishEffectInstance = null;
			}
			
			base.OnEnable();
		}

		/// <summary>
		/// Overrides the OnDisable to unhook events.
		/// </summary>
		protected override void OnDisable()
		{
			// Unsubscribing mirrors the subscription in OnEnable so the handler is not called
			// while this menu is disabled.
			if (medicalGame != null)
			{
				medicalGame.OnMedicalDropped -= HandleMedicalDroppedEvent;
			}
			
			base.OnDisable();
		}
		
		#endregion

		/// <summary>
		/// Exits the minigame. Called by the UI back button.
		/// </summary>
		public void ExitMiniGame()
		{
			// This function should NOT be called while check in is running.
			if (lastMedicalState != MiniGameMedicalState.CheckIn)
			{
				// Leaving is ignored during check in; the cat goes to the cat box if it is inside
				// one or the ChoresOne tutorial step is running, otherwise outside.
				CatAgent currentCat = MiniGameManager.GetCurrentTarget<CatAgent>();
				if (currentCat)
				{
					// Transition the Cat to the outside room or to the cat box.
					if (currentCat.IsInsideCatBox ||
						MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.ChoresOne)
					{
						MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(
							MiniGameManager.GetMiniGame<MiniGameCatBox>(),
							currentCat.CatBox,
							null);
					}
					else
					{
						MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(
							MiniGameManager.GetMiniGame<MiniGameOutside>(),
							currentCat,
							null);
					}
				}
			}
		}

		/// <summary>
		/// Tweens the shelf into or out of view.
		/// </summary>
		/// <param name='show'>
		/// True if show, false if they should be hidden.
		/// </param>
		/// <param name='onComplete'>
		/// Delegate to call when the tween completes.
		/// </param>
		public void TweenShelf(bool show, System.Action<AbstractTransition> onComplete = null)
		{
			// The shelf object is activated even when hiding, because a tween cannot run on an
			// inactive GameObject.
			NGUITools.SetActive(shelfTween.gameObject, true);
			
			if (show)
			{
				shelfTween.TweenIn(null, onComplete);
			}
			else
			{
				shelfTween.TweenOut(null, onComplete);
			}
		}

		/// <summary>
		/// Overrides the Activate function to handle custom UI behaviours.
		/// </summary>
		/// <param name='fade'>True to tween active, false to snap active.</param>
		/// <param name='onComplete'>Delegate to call when the tween completes.</param>
		public override void Activate(bool fade, System.Action<Menu> onComplete)
		{
			// Enable Back, TopRoot and Shop Menu if it's not Check - In state
			SetBackButtonEnabled(lastMedicalState != MiniGameMedicalState.CheckIn, false);
			// During check in the back, top and shop controls are all disabled so the player
			// cannot leave or shop mid check in.
			SetTopRootEnabled(lastMedicalState != MiniGameMedicalState.CheckIn, false);
			SetShopButtonEnabled(lastMedicalState != MiniGameMedicalState.CheckIn, false);
			base.Activate(fade, onComplete);
		}

		/// <summary>
		/// Overrides the Deactivate function to cleanup specific items.
		/// </summary>
		/// <param name='onComplete'>Delegate to call when the tween completes.</param>
		public override void Deactivate(System.Action<Menu> onComplete)
		{
			// Enable Back, TopRoot and Shop Menu if it's not Check - In state
			SetBackButtonEnabled(lastMedicalState != MiniGameMedicalState.CheckIn, false);
			SetTopRootEnabled(lastMedicalState != MiniGameMedicalState.CheckIn, false);
			SetShopButtonEnabled(lastMedicalState != MiniGameMedicalState.CheckIn, false);
			
			// Cancel any items which are being dragged.
			if (UIDragAndDropItemExtended.Current)
			{
				UIDragAndDropItemExtended.Current.Cancel();
			}
			// Clear tutorial indicators
			MonoBehaviourSingleton<TutorialManager>.Instance.HideInactiveIndicators();
			TutorialManager.CancelTutorialAnimations();
			
			base.Deactivate(onComplete);
		}
		
		/// <summary>
		/// Overrides the Activate function to handle custom UI behaviours once an activation is complete.
		/// </summary>
		/// <param name='onComplete'>Delegate to call when the tween completes.</param>
		public override void ActivationComplete(System.Action<Menu> onComplete)
		{
			// The tutorial step is re-applied only after activation completes, because
			// HandleTutorialStepChangedEvent requires this menu to be the current one.
			base.ActivationComplete(onComplete);
			HandleTutorialStepChangedEvent(MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep);
		}

		
		/// <summary>
		/// Applys the item set sprites to the drag and drop items.
		/// </summary>
		/// <param name="itemType">
		/// A <see cref="MedicalItemType"/>
		/// </param>
		void ApplyItemSet(MedicalItemType itemType)
		{
			MedicalItem item = MonoBehaviourSingleton<MiniGameItemManager>.Instance.GetMedicalItem(itemType);
			
			analyzeToolDragAndDrop.ApplyItemSprite(item.AnalyzeIcon);
			vaccinationDragAndDrop.ApplyItemSprite(item.VaccinationIcon);
			wormAttackDragAndDrop.ApplyItemSprite(item.WormAttackIcon);
			earMitesDragAndDrop.ApplyItemSprite(item.EarMitesIcon);
		}
		
		/// <summary>
		/// Override of the back button click event handler to add additional functionality.
		/// </summary>
		/// <param name= "go">
		/// A <see cref="GameObject"/>
		/// </param>
		protected override void HandleBackButtonClickEvent(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
			
			TutorialStep tutorialStep = MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep;
			// Back is ignored in these tutorial steps, including None, so the player must finish
			// the guided step here.
			bool disableBackButton = tutorialStep == TutorialStep.None ||
				tutorialStep == TutorialStep.CheckIn ||
				tutorialStep == TutorialStep.Petting ||
				tutorialStep == TutorialStep.Treatment;
			
			// Perform Base Back click event handling unless we are in one of the above scenarios.
			if (!disableBackButton)
			{
				ExitMiniGame();
			}
		}
		
		/// <summary>
		/// Override of the Shop Button click event handler to add additional functionality.
		/// </summary>
		/// <param name= "go">
		/// The GameObject for the button received an event
		/// </param>
		protected override void HandleShopButtonClickEvent(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
		
			// The shop opens only outside check in, and remembers this menu by name so it can
			// return here.
			if (lastMedicalState != MiniGameMedicalState.CheckIn)
			{		
				UIMenuSingleton<UIShopRoomMenu>.Instance.Category = ShopCategory.MedicalRoomShop;
				UIMenuSingleton<UIShopRoomMenu>.Instance.PreviousCategory = ShopCategory.PreviousMenu;
				UIMenuSingleton<UIShopRoomMenu>.Instance.PreviousMenuName = "MiniGameMedical";
				
				
				// Outside the tutorial a sub category is picked at random.
				if (LocalPlayer.Instance.IsTutorial)
				{
					UIMenuSingleton<UIShopRoomMenu>.Instance.SelectSubCategory(ItemCategory.First);
				}
				else
				{
					ItemCategory subCategory = ELBEROTools.GetRandomEnumValue<ItemCategory>((ItemCategory)(-1));
					UIMenuSingleton<UIShopRoomMenu>.Instance.SelectSubCategory(subCategory);
				}
			
				UIShopOverview.ActivateShopMenu(ShopCategory.MedicalRoomShop);
			}
		}

		/// <summary>
		/// Called when minigame state is changed.
		/// </summary>
		/// <param name="miniGame">
		/// A <see cref="IMiniGame"/>
		/// </param>
		protected override void HandleMiniGameStateChangedEvent(IMiniGame miniGame)
		{
			base.HandleMiniGameStateChangedEvent(miniGame);
		}

		/// <summary>
		/// Plays the finish effect.
		/// </summary>
		public void PlayFinishEffect()
		{
			// Get the point where we have clicked.
			Vector2 screenPosition = UICamera.lastEventPosition;
			
			// Screen to world point.
			Vector3 effectPosition = UICamera.FindCameraForLayer(cachedGameObject.layer).camera.ScreenToWorldPoint(screenPosition);
			
			// Any earlier effect instance is returned to the pool before a new one is taken, so at
			// most one exists at a time.
			if (finishEffect)
			{
				if (finishEffectInstance != null)
				{
					GameObjectPool.ReturnToPool(finishEffectInstance);
					finishEffectInstance = null;
				}
				
				finishEffectInstance
					= GameObjectPool.Instantiate(finishEffect, cachedTransform, effectPosition, null, null);
			}
		}

		#region Event Handlers

		/// <summary>
		/// Handles the medical dropped event.
		/// </summary>
		private void HandleMedicalDroppedEvent()
		{
			// After a tool is dropped, the shelf hides, every control is disabled and the effect
			// plays at the last touch position.
			TweenShelf(false, null);
			
			// Disable everything and let the treatment finish.
			SetActiveControls(false, true, new GameObject[0]);
			PlayFinishEffect();
		}

		#endregion
		/// <summary>
		/// Event handler for MiniGame state changed.
		/// </summary>
		/// <param name="state"></param>
		public void OnMiniGameMedicalStateChanged(MiniGameMedicalState state)
		{
			#region Setup
			switch (state)
			{
			// Every tool is disabled; when coming back from check in, only UpdateData runs and
			// lastMedicalState keeps CheckIn.
			case MiniGameMedicalState.None:
				analyzeToolDragAndDrop.UpdateData(false, false);
				vaccinationDragAndDrop.UpdateData(false, false);
				wormAttackDragAndDrop.UpdateData(false, false);
				earMitesDragAndDrop.UpdateData(false, false);
				
				// If Last Medical State was CheckIn go to the Stats view
				if (lastMedicalState == MiniGameMedicalState.CheckIn)
				{
					// Show Stats and Update Data
					UpdateData();
					return;
				}
				break;
			case MiniGameMedicalState.CheckIn:
				// In the CheckIn tutorial step the tools are left untouched, because
				// ShowCheckInTutorial sets them itself.
				if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep != TutorialStep.CheckIn)
				{
					// Hide Stats
					analyzeToolDragAndDrop.UpdateData(true, false);
					vaccinationDragAndDrop.UpdateData(false, false);
					wormAttackDragAndDrop.UpdateData(false, false);
					earMitesDragAndDrop.UpdateData(false, false);
				}
				break;
			case MiniGameMedicalState.Treating:
				// The analyze tool is always disabled once treating starts, whatever the tutorial
				// step.
				analyzeToolDragAndDrop.UpdateData(false, false);
				
				if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Treatment)
				{
					// Show tutorial
					Coroutine.Create(ShowTreatmentTutorial(), true);
				}
				else if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.DailyTreatment)
				{
					// Show tutorial
					MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(
						Localizer.Get("Tutorial.Message.Sickness.Daily.3"),
						1,
						false,
						() => Coroutine.Create(ShowTreatmentTutorial(), true));
				}
				else
				{
					CatAgent currentCat = MiniGameManager.GetCurrentTarget<CatAgent>();
					if (currentCat)
					{
						// Outside the tutorial only the tool matching the cat's current disease is
						// enabled.
						CatHealthType disease = currentCat.Record.HealthStatus;
						
						vaccinationDragAndDrop.UpdateData(disease == CatHealthType.Vaccination, false);
						wormAttackDragAndDrop.UpdateData(disease == CatHealthType.WormAttack, false);
						earMitesDragAndDrop.UpdateData(disease == CatHealthType.EarMites, false);
					}
				}
				
				// If Last Medical State was CheckIn go to the Stats view
				if (lastMedicalState == MiniGameMedicalState.CheckIn)
				{
					// Show Stats and Update Data
					UpdateData();
					return;
				}
				break;
			case MiniGameMedicalState.Complete:
				SetActiveControls(false, true, new GameObject[0]);
				break;
			}
			#endregion
			
			// Cache Last Medical State
			lastMedicalState = state;
			UpdateData();
		}
		
		/// <summary>
		/// Event handler for TutorialManager step change.
		/// </summary>
		/// <param name= "step">
		/// A <see cref="TutorialStep"/>
		/// </param>
		void HandleTutorialStepChangedEvent(TutorialStep step)
		{
			// Must be active before we handle this event!
			if (MonoBehaviourSingleton<MenuManager>.Instance.currentMenu is UIMiniGameMedical)
			{
				switch (step)
				{
					case TutorialStep.CheckIn:
					{
						// Show the tutorial if it's time.
						if (lastMedicalState == MiniGameMedicalState.CheckIn)
							Coroutine.Create(ShowCheckInTutorial(), true);
						break;
					}
					
					case TutorialStep.Finished:
					{
						// When the tutorial finishes, the current state is replayed so the tools
						// switch from tutorial setup to normal play.
						OnMiniGameMedicalStateChanged(medicalGame.CurrentMedicalState);
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// Shows the upCheckInTutorial coroutine.
		/// </summary>
		/// <returns>
		/// A <see cref="IEnumerator"/>
		/// </returns>
		IEnumerator ShowCheckInTutorial()
		{
			// Disable controls initially
			SetActiveControls(false, true, new GameObject[]{analyzeToolDragAndDrop.gameObject});
			
			analyzeToolDragAndDrop.UpdateData(true, false);
			vaccinationDragAndDrop.UpdateData(false, false);
			wormAttackDragAndDrop.UpdateData(false, false);
			earMitesDragAndDrop.UpdateData(false, false);
			
			// Define the swipe path.
			Vector3[] path = new Vector3[2];
			path[0] = analyzeToolDragAndDrop.transform.position;
			
			Medicalroom medicalRoom = FindObjectOfType(typeof(Medicalroom)) as Medicalroom;
			Transform[] tutorialNodes = medicalRoom.CatTutorialNodes;
			// The third tutorial node is the swipe target, so CatTutorialNodes must hold at least
			// three entries or this throws.
			Vector3 catPosition = TutorialManager.TransformWorldObjectPosition(tutorialNodes[2]);
			path[1] = catPosition;
			
			// Wait until the tutorial swipe can be shown.
			while (!TutorialManager.ShowTutorialSwipe(path, true, 0.5f))
			{
				yield return null;
			}
			
			// Show the medium indicator.
			MonoBehaviourSingleton<TutorialManager>.Instance.ShowIndicator(HighlightType.Medium,
																		false,
																		new GameObject[]{analyzeToolDragAndDrop.gameObject});
		}

		/// <summary>
		/// Shows the treatment tutorial.
		/// </summary>
		/// <returns>
		/// A <see cref="IEnumerator"/>
		/// </returns>
		IEnumerator ShowTreatmentTutorial()
		{
			// Disable controls inititally
			SetActiveControls(false, true, new GameObject[0]);
			
			// Wait for shelf to open.
			yield return new WaitForSeconds(shelfTween.time);
			
			CatAgent currentCat = MiniGameManager.GetCurrentTarget<CatAgent>();
			if (currentCat)
			{
				// Define the swipe path.
				Vector3[] path = new Vector3[2];
				Medicalroom medicalRoom = FindObjectOfType(typeof(Medicalroom)) as Medicalroom;
				Transform[] tutorialNodes = medicalRoom.CatTutorialNodes;
				Vector3 catPosition = TutorialManager.TransformWorldObjectPosition(tutorialNodes[2]);
				path[1] = catPosition;
				
				CatHealthType disease = currentCat.Record.HealthStatus;
				// A health status other than the three handled ones leaves path[0] at its default
				// zero vector and leaves all controls disabled.
				switch (disease)
				{
					case CatHealthType.EarMites:
						// Enable proper control and set path.
						SetActiveControls(false, true, new GameObject[]{earMitesDragAndDrop.gameObject});
						path[0] = earMitesDragAndDrop.transform.position;
						break;
					case CatHealthType.Vaccination:
						// Enable proper control and set path.
						SetActiveControls(false, true, new GameObject[]{vaccinationDragAndDrop.gameObject});
						path[0] = vaccinationDragAndDrop.transform.position;
						break;
					case CatHealthType.WormAttack:
						// Enable proper control and set path.
						SetActiveControls(false, true, new GameObject[]{wormAttackDragAndDrop.gameObject});
						path[0] = wormAttackDragAndDrop.transform.position;
						break;
				}
				
				// Only the tool matching the cat's disease is made available; the other two are
				// passed false.
				vaccinationDragAndDrop.UpdateData(disease == CatHealthType.Vaccination, false);
				wormAttackDragAndDrop.UpdateData(disease == CatHealthType.WormAttack, false);
				earMitesDragAndDrop.UpdateData(disease == CatHealthType.EarMites, false);
				
				// Wait until the tutorial swipe can be shown.
				while (!TutorialManager.ShowTutorialSwipe(path, true, 0.5f))
				{
					yield return null;
				}
				
				// The indicator is placed on the same tool that the swipe started from, chosen by
				// the same disease value.
				switch (disease)
				{
					case CatHealthType.EarMites:
						// Show medium indicator
						MonoBehaviourSingleton<TutorialManager>.Instance.ShowIndicator(HighlightType.Medium,
																	false,
																	new GameObject[]{earMitesDragAndDrop.gameObject});
						break;
					case CatHealthType.Vaccination:
						// Show medium indicator
						MonoBehaviourSingleton<TutorialManager>.Instance.ShowIndicator(HighlightType.Medium,
																	false,
																	new GameObject[]{vaccinationDragAndDrop.gameObject});
						break;
					case CatHealthType.WormAttack:
						// Show medium indicator
						MonoBehaviourSingleton<TutorialManager>.Instance.ShowIndicator(HighlightType.Medium,
																	false,
																	new GameObject[]{wormAttackDragAndDrop.gameObject});
						break;
				}
			}
		}
	}
}
