/*
 * Drives the screen feedback for the petting mini-game: a trail object follows the pointer while a
 * running MiniGamePet is current, and heart and fur particles are switched on or off by outside
 * calls to ShowEffect. Update compares this frame's input with last frame's, so a new touch
 * restarts the swipe particles at the touch point and a held touch only moves the trail. Each
 * screen position goes to world space through the UI camera that renders this object's layer.
 * Finish effects come from GameObjectPool, are parented to this menu, and are returned in
 * Deactivate. The back button restarts the previous mini-game on the current cat, except during
 * the Petting tutorial step.
 */
using CatHotel.MiniGames;
using System;
using UnityEngine;

namespace CatHotel.UI
{
    [AddComponentMenu("CatHotel/UI/MiniGame/Pet")]
    public class UIMiniGamePet : UIMiniGame<UIMiniGamePet>
    {
		[HeaderAttribute("Pet")]
		[SerializeField]
		private GameObject trail;
		[SerializeField]
		private GameObject finishEffect;
		[SerializeField]
		private GameObject positionFinishedEffect;
		[SerializeField]
		private ParticleSystem heartEffect;
		[SerializeField]
		private ParticleSystem furEffect;
		[SerializeField]
		private ParticleSystem swipeEffect;
		[SerializeField]
		private UILabel progressBar;

		[SerializeField]
		private LayerMask catLayer = 1 << 10;

		/// <summary>
		/// hasInput and hadInput together detect the press edge: hasInput is this frame's input
		/// state, and hadInput is the state from the last frame in which the pet game was running.
		/// </summary>
		private bool hasInput = false;
		private bool hadInput = false;

		/// <summary>
		/// Kept so that Deactivate can return the pooled instance; null when none is live.
		/// </summary>
		private GameObject finisheEffectInstance;
		private GameObject positionFinishedEffectInstance;

		protected override void OnEnable()
        {
			base.OnEnable();

			// We need to position the pet minigame item to the current item position.
			// If we don't do so, the item will always return to the 0 position on enable.
			Vector3 screenPosition = InputHelper.GetInputScreenPosition();

            // Emission is stopped here, and the particles already alive are cleared below, so no
            // hearts or fur from a previous session show on enable.
            ShowEffect(false);
			trail.SetActive(false);
            Vector3 trailPosition = UICamera.FindCameraForLayer(this.gameObject.layer).camera.ScreenToWorldPoint(screenPosition);
			trail.transform.position = trailPosition;
			trail.SetActive(true);

			if (heartEffect)
			{
				// Clear(true) also clears particles of child particle systems.
				heartEffect.Clear(true);
			}
			if(furEffect)
			{
				furEffect.Clear(true);
			}

			// The Petting tutorial step hides the back button; HandleBackButtonClickEvent also
			// ignores clicks during that step.
			if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Petting)
			{
				SetBackButtonEnabled(false, false);
			}
			else
			{
				SetBackButtonEnabled(true, false);
			}

			if (progressBar)
			{
				NGUITools.SetActive(progressBar.gameObject, false);

			}
		}

		protected override void OnDisable()
        {
            ShowEffect(false);
            base.OnDisable();
		}

		protected override void Update()
		{
			base.Update();

			IMiniGame currentMinigame = MiniGameManager.Instance.CurrentMiniGame;
			// Outside a running pet game, hadInput is not updated, so it keeps the value from the
			// last running frame.
			if ((currentMinigame is MiniGamePet) && currentMinigame.IsRunning)
			{
				hasInput = InputHelper.IsInputAvailable();
				// Example: frame 1 with no touch does nothing; frame 2 with a touch calls
				// ResetTrail; frame 3 with the touch held calls UpdateTrail; frame 4 with no touch
				// does nothing and leaves hadInput false.
				if (hasInput && !hadInput)
				{
					Vector3 inputPos = InputHelper.GetInputScreenPosition();
					ResetTrail(inputPos);
				}
				else if (hasInput)
				{
					Vector3 inputPos = InputHelper.GetInputScreenPosition();
					UpdateTrail(inputPos);
				}
				hadInput = hasInput;
			}
		}

        #region External
        public void PlayFinishEffect()
        {
			Vector3 screenPosition = InputHelper.GetInputScreenPosition();

			// The effect is placed at the current pointer position in the world space of this
			// menu's camera.
			Vector3 finishedEffectPosition = UICamera.FindCameraForLayer(cachedGameObject.layer).camera.ScreenToWorldPoint(screenPosition);
			finisheEffectInstance = GameObjectPool.Instantiate(finishEffect, cachedTransform, finishedEffectPosition);
            // The back button tweens out as the finish effect plays.
            backButton.GetComponent<AbstractTransition>().TweenOut(null);
        }

		public void PlayCycleTransitionEffect()
		{
			Vector3 screenPosition = InputHelper.GetInputScreenPosition();

			Vector3 cycleEffectPosition = UICamera.FindCameraForLayer(cachedGameObject.layer).camera.ScreenToWorldPoint(screenPosition);
			positionFinishedEffectInstance = GameObjectPool.Instantiate(positionFinishedEffect, cachedTransform, cycleEffectPosition);
        }

        public void UpdatePetProgress(float current, float target)
        {
        }

        /// <summary>
        /// Only emission is toggled, so particles already emitted finish their lifetime.
        /// </summary>
        public void ShowEffect(bool show)
        {
            if (heartEffect)
                heartEffect.enableEmission = show;

            if (furEffect)
                furEffect.enableEmission = show;
        }
        #endregion

        #region Internal
        /// <summary>
        /// Outside the Petting tutorial step, this restarts the mini-game that ran before petting
        /// on the same cat. If that game was the cat box game, it targets the cat's CatBox rather
        /// than the cat.
        /// </summary>
        protected override void HandleBackButtonClickEvent(GameObject go)
		{
			if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep != TutorialStep.Petting)
			{
				TutorialManager.CancelTutorialAnimations();
				CatAgent currentTarget = MiniGameManager.GetCurrentTarget<CatAgent>();
				if (currentTarget)
				{
					IMiniGame lastMiniGame = (MiniGameManager.Instance.CurrentMiniGame as MiniGamePet).LastMiniGame;
					if(lastMiniGame is MiniGameCatBox)
					{
						MiniGameManager.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGameCatBox>(), currentTarget.CatBox, this);
					}
					else
					{
						MiniGameManager.Instance.StartMiniGame(lastMiniGame, currentTarget, this);
					}
				}
			}
		}

		public void UpdateTrail(Vector3 screenPosition)
		{
			Vector3 trailPosition = UICamera.FindCameraForLayer(this.gameObject.layer).camera.ScreenToWorldPoint(screenPosition);
			trail.transform.position = trailPosition;
		}

		/// <summary>
		/// Needs swipeEffect to be assigned; unlike the heart and fur effects it is not
		/// null-checked. The particle object is turned off, moved with the trail to the new press
		/// point, then turned on, so the swipe starts at the touch point.
		/// </summary>
		public void ResetTrail(Vector3 screenPosition)
		{
			swipeEffect.gameObject.SetActive(false);
			swipeEffect.enableEmission = false;

			Vector3 trailPosition = UICamera.FindCameraForLayer(this.gameObject.layer).camera.ScreenToWorldPoint(screenPosition);
			trail.transform.position = trailPosition;
			swipeEffect.enableEmission = true;
			swipeEffect.gameObject.SetActive(true);
		}
        #endregion

        /// <summary>
        /// Each pooled effect is returned and its field nulled, so a second Deactivate does not
        /// return the same instance again.
        /// </summary>
        public override void Deactivate(Action<Menu> onComplete)
		{
			if(finisheEffectInstance)
			{
				GameObjectPool.ReturnToPool(finisheEffectInstance);
				finisheEffectInstance = null;
			}
			if(positionFinishedEffectInstance)
			{
				GameObjectPool.ReturnToPool(positionFinishedEffectInstance);
				positionFinishedEffectInstance = null;
			}

			base.Deactivate(onComplete);
		}
    }
}
