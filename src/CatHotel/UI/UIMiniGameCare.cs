/*
 * Runs the care mini-game menu. Each MiniGameCareState change, first from OnActivate and then from
 * outside callers of OnMiniGameCareStateChanged, sets the four tool slots (brush, powder, comb,
 * goodie), switches which particle system emits and, during the CareGame tutorial step, shows
 * mentor messages followed by swipe or drag hints. Pooled effect objects spawned here are kept in
 * effectInstances so StopAllEffects can hand them back on enable and deactivate. OnEnable applies
 * item icons and resets the tutorial flags. ActivationComplete opens the first tutorial message,
 * and its callbacks set the "read" flags that later states check.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CatHotel.MiniGames;

namespace CatHotel.UI
{
	[AddComponentMenu("CatHotel/UI/MiniGame/Care")]
	public class UIMiniGameCare : UIMiniGame<UIMiniGameCare>
	{
		#region Inspector Variables

		/// <summary>
		/// Read in TweenIn, so it must be set before the menu tweens in to affect the shop button.
		/// </summary>
		public bool HideShopButton { get; set; }

		[SerializeField]
		[Header("Effects")]
		private GameObject finishEffect = null;

		[SerializeField]
		private GameObject combEffect    = null;

		[SerializeField]
		private GameObject brushEffect   = null;

		[SerializeField]
		private GameObject powderEffect  = null;

		[SerializeField]
		private GameObject goodieEffect  = null;

		[SerializeField]
		private GameObject hookEffect    = null;

		[SerializeField]
		[Header("Bottom Bar")]
		private UIDragAndDropItemCare firstBrushDragAndDrop = null;

		[SerializeField]
		private UIDragAndDropItemCare powderDragAndDrop     = null;

		[SerializeField]
		private UIDragAndDropItemCare combDragAndDrop       = null;

		[SerializeField]
		private UIDragAndDropItemCare goodieDragAndDrop     = null;

		#endregion

		#region Private Variables

		// Current effect
		private ParticleSystem currentEffect	        = null;
		/// <summary>
		/// Set by ShowEffect and copied into the emission of the followed effect by UpdateEffect
		/// while input is available.
		/// </summary>
		private bool showEffect				        	= false;

		/// <summary>
		/// Every pooled instance spawned by the Play methods and ShowHookEffect, kept until
		/// StopAllEffects returns them.
		/// </summary>
		private List<GameObject> effectInstances = new List<GameObject>();

		// Tutorial
		private bool brushTutorialRead  = false;
		/// <summary>
		/// Each read flag turns true in a mentor box callback; once set, re-entering that state
		/// skips the message and starts the hint directly.
		/// </summary>
		private bool powderTutorialRead = false;
		private bool combTutorialRead   = false;
		private bool goodieTutorialRead = false;

		// State Management
		private MiniGameCareState lastCareState;

		#endregion

		#region Properties

		public override bool IsTutorialMode
		{
			get
			{
				var currentStep = MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep;
				// Asks the tutorial manager on each read, so the value follows tutorial progress
				// without being cached.
				return currentStep == TutorialStep.CareGame;
			}
		}

		#endregion

		#region Activation

		protected override void OnActivate()
		{
			base.OnActivate();

			// Initial State assign
			OnMiniGameCareStateChanged(MiniGameManager.GetMiniGame<MiniGameCare>().CurrentCareState);
		}

		public override void Deactivate(Action<Menu> onComplete)
		{
			if (UIDragAndDropItemExtended.Current)
			{
				// An unfinished drag is cancelled first so no drag stays active after the menu has
				// gone.
				UIDragAndDropItemExtended.Current.Cancel();
			}

			StopAllEffects();

			base.Deactivate(onComplete);
		}

		public override void ActivationComplete(Action<Menu> onComplete)
		{
			base.ActivationComplete(onComplete);

			// The opening mentor message starts only after activation has finished, and only in
			// the CareGame step.
			if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.CareGame)
				ShowCareTutorial();
		}

		public override void TweenIn(Action onComplete = null)
		{
			// The shop button is set before the tween, so it is already shown or hidden while the
			// menu slides in.
			SetShopButtonEnabled(!HideShopButton, false);

			base.TweenIn(() => { if (onComplete != null) onComplete(); });
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			// Initial item
			MiniGameCare miniGame = (MiniGame as MiniGameCare);
			// Slot icons come from the care game's current item set each time the menu is enabled.
			ApplyItemSet(miniGame.CurrentItemSet);

			StopAllEffects();

			// Flags are reset only in the tutorial step, so each tutorial run shows every message
			// again.
			if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.CareGame)
			{
				brushTutorialRead = false;
				powderTutorialRead = false;
				combTutorialRead = false;
				goodieTutorialRead = false;
			}
		}

		#endregion

		#region Tutorial

		private void ShowCareTutorial()
		{
			// Pose 2 opens the intro. Its onAccept swaps in message 3 on the open box through
			// ShowNewMessage, because a set onAccept replaces the box's default action.
			// ShowNewMessage clears onAccept, so the next accept runs the default action. The
			// brush hint starts from the onHide passed there.
			MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(Localizer.Get("Tutorial.Message.Care.2"),
				2,
				false,
				null,
				null,
				// Accept/Cancel
				() =>
				{
					MonoBehaviourSingleton<UIMentorMessageBox>.Instance.ShowNewMessage(Localizer.Get("Tutorial.Message.Care.3"),
					1,
					false,
					() => 
					{
						brushTutorialRead = true;
						Coroutine.Create(ShowSwipeTutorial(firstBrushDragAndDrop.gameObject));
					},
					null,
					null);
				});
		}

		/// <summary>
		/// Builds a swipe path from the highlighted slot to the cat, then back and forth between
		/// two tutorial nodes. It retries every frame until ShowTutorialSwipe returns true, then
		/// shows the indicator.
		/// </summary>
		private IEnumerator ShowSwipeTutorial(GameObject highlight)
		{
			SetActiveControls(false, true, highlight);
			// Seven points: the slot, then nodes 0,1,0,1,0,1, which gives three back-and-forth
			// strokes over the cat.
			Vector3[] path = new Vector3[7];
			Careroom careRoom = UnityEngine.Object.FindObjectOfType<Careroom>();
			var tutorialNodes = careRoom.CatTutorialNodes;
			path[0] = highlight.transform.position;
			// Node positions are converted through the care room camera so they line up with the
			// UI slot position in the path.
			path[1] = TutorialManager.TransformWorldObjectPosition(tutorialNodes[0], careRoom.Camera);
			path[2] = TutorialManager.TransformWorldObjectPosition(tutorialNodes[1], careRoom.Camera);
			path[3] = TutorialManager.TransformWorldObjectPosition(tutorialNodes[0], careRoom.Camera);
			path[4] = TutorialManager.TransformWorldObjectPosition(tutorialNodes[1], careRoom.Camera);
			path[5] = TutorialManager.TransformWorldObjectPosition(tutorialNodes[0], careRoom.Camera);
			path[6] = TutorialManager.TransformWorldObjectPosition(tutorialNodes[1], careRoom.Camera);

			while(!TutorialManager.ShowTutorialSwipe(path, true, 1.5f, -1, 1f))
				yield return null;
			
			MonoBehaviourSingleton<TutorialManager>.Instance.ShowIndicator(HighlightType.Medium, false, highlight);
		}

		/// <summary>
		/// Same as ShowSwipeTutorial, but with a single two-point stroke from the slot to the third
		/// tutorial node.
		/// </summary>
		private IEnumerator ShowDragDropTutorial(GameObject highlight)
		{
			SetActiveControls(false, true, highlight);
			Careroom careRoom = UnityEngine.Object.FindObjectOfType<Careroom>();
			Vector3[] path = new Vector3[2];
			path[0] = highlight.transform.position;
			path[1] = TutorialManager.TransformWorldObjectPosition(careRoom.CatTutorialNodes[2], careRoom.Camera);

			while (!TutorialManager.ShowTutorialSwipe(path, true, 0.5f, -1, 0.5f))
				yield return null;

			MonoBehaviourSingleton<TutorialManager>.Instance.ShowIndicator(HighlightType.Medium, false, highlight);
		}

		#endregion

		#region Button Event Hooks

		public void ExitMiniGame()
		{
			// If there is no cat target, nothing happens and the menu stays open.
			CatAgent cat = MiniGameManager.GetCurrentTarget<CatAgent>();

			if (cat)
			{
				// Returns to the cat box mini-game when the cat is in its box, and otherwise to
				// the outside mini-game.
				if (cat.IsInsideCatBox)
				{
					// back to catbox minigame
					MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGameCatBox>(), cat.CatBox, null);
				}
				else
				{
					// back to outside
					MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGameOutside>(), cat, null);
				}
			}
		}

		#endregion


		#region Effect Handling

		public void PlayFinishEffect()
		{
			Vector3 pos = InputHelper.GetInputScreenPosition();
			// The input screen position is converted through the UI camera for this menu's layer,
			// so the effect appears under the finger or pointer.
			Vector3 posInWorld = UICamera.FindCameraForLayer(cachedGameObject.layer).camera.ScreenToWorldPoint(pos);

			if (finishEffect)
				effectInstances.Add(GameObjectPool.Instantiate(finishEffect, cachedTransform, posInWorld));
		}

		public void PlayPowderEffect()
		{
			// The powder effect prefab comes from the current item set's care item, not from an
			// inspector field, and it spawns at the menu's own position.
			GameObject newInstance = MonoBehaviourSingleton<MiniGameItemManager>.Instance.GetCareItem(MiniGameManager.GetMiniGame<MiniGameCare>().CurrentItemSet).PowderParticleFX;
			if (newInstance != null)
				effectInstances.Add(GameObjectPool.Instantiate(newInstance, cachedTransform, cachedTransform.position));
		}

		public void PlayGoodieEffect()
		{
			// The goodie effect attaches to the cat's "tongue_tip" child rather than to this menu.
			Transform tongueTip = MiniGameManager.GetCurrentTarget<CatAgent>().cachedGameObject.FindChildWithName("tongue_tip", StringComparison.CurrentCultureIgnoreCase).transform;
			// The tongue tip is both the parent and the spawn point, so the effect follows the
			// cat's mouth.
			if (goodieEffect)
				effectInstances.Add(GameObjectPool.Instantiate(goodieEffect, tongueTip, tongueTip.position));
		}

		#endregion

		#region Relationship with Mini Game

		public void OnMiniGameCareStateChanged(MiniGameCareState state)
		{
			// Hints and inactive indicators left from the previous state are cleared before the
			// new state sets up its own.
			TutorialManager.CancelTutorialAnimations();
			MonoBehaviourSingleton<TutorialManager>.Instance.HideInactiveIndicators();

			switch (state)
			{
				// Each case gives the slots a pair of flags: (true,true) for finished steps,
				// (true,false) for the current step and (false,false) for later ones.
				case MiniGameCareState.None:
					firstBrushDragAndDrop.UpdateData(false, false);
					powderDragAndDrop.UpdateData(false, false);
					combDragAndDrop.UpdateData(false, false);
					goodieDragAndDrop.UpdateData(false, false);
					SwitchEffect(null);
					break;

				case MiniGameCareState.FirstBrush:
					firstBrushDragAndDrop.UpdateData(true, false);
					powderDragAndDrop.UpdateData(false, false);
					combDragAndDrop.UpdateData(false, false);
					goodieDragAndDrop.UpdateData(false, false);
					SwitchEffect(brushEffect.particleSystem);

					// The first brush hint is started here only after the intro is read. On the
					// first pass it is started from ShowCareTutorial's onHide instead.
					if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.CareGame && brushTutorialRead)
						Coroutine.Create(ShowSwipeTutorial(firstBrushDragAndDrop.gameObject));
					break;

				case MiniGameCareState.Powder:
					firstBrushDragAndDrop.UpdateData(true, true);
					powderDragAndDrop.UpdateData(true, false);
					combDragAndDrop.UpdateData(false, false);
					goodieDragAndDrop.UpdateData(false, false);
					SwitchEffect(powderEffect.particleSystem);

					// Don't play hook effect on back
					if (state != lastCareState)
					{
						ShowHookEffect(firstBrushDragAndDrop.transform);
					}

					if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.CareGame)
					{
						if (!powderTutorialRead)
						{
							// The four-argument Show turns this callback into onHide, so the hint
							// starts once the message closes.
							MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(Localizer.Get("Tutorial.Message.Care.4"),
								2,
								false,
								() =>
								{
									powderTutorialRead = true;
									Coroutine.Create(ShowSwipeTutorial(powderDragAndDrop.gameObject));
								});
						}
						else
						{
							Coroutine.Create(ShowSwipeTutorial(powderDragAndDrop.gameObject));
						}
					}
					break;

				case MiniGameCareState.Comb:
					firstBrushDragAndDrop.UpdateData(true, true);
					powderDragAndDrop.UpdateData(true, true);
					combDragAndDrop.UpdateData(true, false);
					goodieDragAndDrop.UpdateData(false, false);
					SwitchEffect(combEffect.particleSystem);

					// Don't play hook effect on back
					if (state != lastCareState)
					{
						ShowHookEffect(powderDragAndDrop.transform);
					}

					if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.CareGame)
					{
						if (!combTutorialRead)
						{
							MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(Localizer.Get("Tutorial.Message.Care.5"),
								1,
								false,
								() =>
								{
									combTutorialRead = true;
									Coroutine.Create(ShowSwipeTutorial(combDragAndDrop.gameObject));
								});
						}
						else
						{
							Coroutine.Create(ShowSwipeTutorial(combDragAndDrop.gameObject));
						}
					}
					break;

				case MiniGameCareState.Goodie:
					firstBrushDragAndDrop.UpdateData(true, true);
					powderDragAndDrop.UpdateData(true, true);
					combDragAndDrop.UpdateData(true, true);
					goodieDragAndDrop.UpdateData(true, false);
					// Goodie has no entry in GetEffectByState, so UpdateEffect does nothing for
					// this state.
					SwitchEffect(combEffect.particleSystem);

					// Don't play hook effect on back
					if (state != lastCareState)
					{
						ShowHookEffect(combDragAndDrop.transform);
					}

					if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.CareGame)
					{
						if (!goodieTutorialRead)
						{
							MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(Localizer.Get("Tutorial.Message.Care.6").Substitute("{CATNAME}", Localizer.Get("Cat.Name.Female.25")),
								1,
								false,
								() =>
								{
									goodieTutorialRead = true;
									Coroutine.Create(ShowDragDropTutorial(goodieDragAndDrop.gameObject));
								});
						}
						else
						{
							Coroutine.Create(ShowDragDropTutorial(goodieDragAndDrop.gameObject));
						}
					}
					break;

				// Here the slots, hook and controls change only on the first entry into Complete;
				// a repeated Complete skips all of it.
				case MiniGameCareState.Complete:
					// Don't play hook effect on back
					if (lastCareState != state)
					{
						firstBrushDragAndDrop.UpdateData(true, true);
						powderDragAndDrop.UpdateData(true, true);
						combDragAndDrop.UpdateData(true, true);
						goodieDragAndDrop.UpdateData(true, true);
						ShowHookEffect(goodieDragAndDrop.transform);
						SwitchEffect(null);
						SetActiveControls(false, true);
					}
					break;
			}

			UpdateData();

			// Emission starts off after every state change and turns on only through a later
			// ShowEffect(true).
			ShowEffect(false);
			// The back button is not re-enabled at Complete, which leaves it as the last
			// SetActiveControls call set it.
			if (state != MiniGameCareState.Complete)
				SetBackButtonEnabled(true, false);

			lastCareState = state;
		}

		public void ShowEffect(bool show)
		{
			showEffect = show;
			if (currentEffect)
			{
				// Emission and Play/Stop are both set so the effect starts or stops at once.
				currentEffect.enableEmission = show;
				if (show)
					currentEffect.Play();
				else
					currentEffect.Stop();
			}
		}

		protected override void HandleBackButtonClickEvent(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
			ExitMiniGame();
		}

		protected override void HandleShopButtonClickEvent(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);

			// PreviousMenuName tells the shop which menu to reopen when the player leaves it.
			UIMenuSingleton<UIShopRoomMenu>.Instance.Category = ShopCategory.CareRoomShop;
			UIMenuSingleton<UIShopRoomMenu>.Instance.PreviousCategory = ShopCategory.PreviousMenu;
			UIMenuSingleton<UIShopRoomMenu>.Instance.PreviousMenuName = "MiniGameCare";

			// Tutorial sub category select
			if (LocalPlayer.Instance.IsTutorial)
			{
				// The tutorial always opens the first subcategory; outside it a random one is
				// chosen.
				UIMenuSingleton<UIShopRoomMenu>.Instance.SelectSubCategory(ItemCategory.First);
			}
			else
			{
				ItemCategory category = ELBEROTools.GetRandomEnumValue((ItemCategory)(-1));
				UIMenuSingleton<UIShopRoomMenu>.Instance.SelectSubCategory(category);
			}
			
			UIShopOverview.ActivateShopMenu(ShopCategory.CareRoomShop);
		}

		#endregion

		#region Helper Functions

		private void ApplyItemSet(CareItemType itemType)
		{
			CareItem item = MonoBehaviourSingleton<MiniGameItemManager>.Instance.GetCareItem(itemType);

			firstBrushDragAndDrop.ApplyItemSprite(item.BrushIcon);
			powderDragAndDrop.ApplyItemSprite(item.PowderIcon);
			combDragAndDrop.ApplyItemSprite(item.CombIcon);
			goodieDragAndDrop.ApplyItemSprite(item.GoodieIcon);
		}

		/// <summary>
		/// Only one effect emits at a time: the old one is turned off before the new one is stored,
		/// and null turns all emission off.
		/// </summary>
		void SwitchEffect(ParticleSystem effect)
		{
			if (currentEffect)
				currentEffect.enableEmission = false;

			currentEffect = effect;

			if (currentEffect)
				currentEffect.enableEmission = true;
		}

		/// <summary>
		/// Only the three swipe tools have a following effect; every other state gives null.
		/// </summary>
		private GameObject GetEffectByState(MiniGameCareState careState)
		{
			switch (careState)
			{
				case MiniGameCareState.FirstBrush:
					return brushEffect;
				case MiniGameCareState.Powder:
					return powderEffect;
				case MiniGameCareState.Comb:
					return combEffect;
			}
			return null;
		}

		public void UpdateEffect(MiniGameCareState careState, bool enable)
		{
			GameObject effectInstance = GetEffectByState(careState);
			if (effectInstance)
			{
				// Without input, or when disabled, emission is forced off so the effect does not
				// stay at its last position.
				if (InputHelper.IsInputAvailable() && enable)
				{
					Vector3 pos = InputHelper.GetInputScreenPosition();
					Vector3 posInWorld = UICamera.FindCameraForLayer(effectInstance.layer).camera.ScreenToWorldPoint(pos);

					// Brush, Powder, Comb need to move it's position all the time
					if (careState == MiniGameCareState.FirstBrush || careState == MiniGameCareState.Powder || careState == MiniGameCareState.Comb)
						effectInstance.transform.position = posInWorld;
					
					effectInstance.particleSystem.enableEmission = showEffect;
				}
				else
				{
					effectInstance.particleSystem.enableEmission = false;
				}
			}
		}

		private GameObject ShowHookEffect(Transform target)
		{
			// The base menu state is checked, so hooks spawn only while the menu is fully active.
			// Otherwise null is returned and nothing is tracked.
			if (state == MenuState.Active)
			{
				GameObject instance = GameObjectPool.Instantiate(hookEffect, target, target.position);
				effectInstances.Add(instance);
				return instance;
			}
			
			return null;
		}

		private void StopAllEffects()
		{
			int count = effectInstances.Count;
			for (int i = 0; i < count; i++)
			{
				// An instance already in the pool is skipped, so a returned object is never
				// returned twice.
				if (!GameObjectPool.Contains(effectInstances[i]))
					GameObjectPool.ReturnToPool(effectInstances[i]);
			}
			effectInstances.Clear();

			// Deactivate if necessary
			if (brushEffect)
			{
				// Stop and Clear with true act on child systems too, removing particles still in
				// flight.
				brushEffect.particleSystem.Stop(true);
				brushEffect.particleSystem.Clear(true);
			}
			if (powderEffect)
			{
				powderEffect.particleSystem.Stop(true);
				powderEffect.particleSystem.Clear(true);
			}
			if (combEffect)
			{
				combEffect.particleSystem.Stop(true);
				combEffect.particleSystem.Clear(true);
			}
		}

		#endregion
	}
}
