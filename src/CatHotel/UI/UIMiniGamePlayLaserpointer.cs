/*
 * Drives the on-screen side of the laser pointer mini game. On enable it fetches the game from
 * MiniGameManager, subscribes to its countdown, time-update and object-hit events, and fills the
 * time, distance and hit labels from the game's current values. Each time update refreshes those
 * labels. Each object hit spawns a pooled copy of the countdown label that flies out showing the
 * bonus seconds, then returns itself to the pool. The stats panel stays hidden until the countdown
 * completes and then tweens in. The back button cancels the game before the base handling runs.
 */
using UnityEngine;

using CatHotel.MiniGames;

namespace CatHotel.UI
{
    public class UIMiniGamePlayLaserpointer : UISubMiniGame<UIMiniGamePlayLaserpointer>
    {
        [SerializeField, Header("Effects")]
        private GameObject finishEffect;

        [Header("Sound"), SerializeField]
        private AudioObject swipeSound;
        /// <summary>
        /// This class only ever plays, pauses or resumes this one instance.
        /// </summary>
        private AudioObjectComponent swipeSoundInstance;

        [SerializeField, Header("Stats")]
        private UILabel timeLeftLabel;

        [SerializeField]
        private UILabel distanceCoveredLabel;

        [SerializeField]
        private UILabel objectsHitLabel;

        [SerializeField]
        private UIMenuTweenTransitionMoveIn statsTweenRoot;

        [SerializeField]
        private Vector3 bonusTimeLabelOffset;

        [SerializeField]
        private Vector2 bonusPositionRandomX;

        [SerializeField]
        private Vector2 bonusPositionRandomY;

        [Header("Localization"), SerializeField]
        private elbeRo.Localization.LocalizationSelector timeLeftLoca = new elbeRo.Localization.LocalizationSelector("MiniGame.Laserpointer");

        [SerializeField]
        private elbeRo.Localization.LocalizationSelector distanceCoveredLoca = new elbeRo.Localization.LocalizationSelector("MiniGame.Laserpointer");

        private MiniGamePlayLaserpointer laserpointerGame;

        /// <summary>
        /// Read from TutorialManager on every access, so it reflects the current step; true for
        /// both the Laserpointer and the CareShop steps.
        /// </summary>
        public override bool IsTutorialMode
        {
			get
            {
                TutorialStep tutorialStep = MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep;
                bool isTutorial = tutorialStep == TutorialStep.Laserpointer || tutorialStep == TutorialStep.CareShop;
                return isTutorial;
            }
		}

        protected override void OnEnable()
        {
            base.OnEnable();

            // Get game instance
            laserpointerGame = MiniGameManager.GetMiniGame<MiniGamePlayLaserpointer>();
            if (laserpointerGame != null)
            {
                // Add event handler
                laserpointerGame.OnCountDown += HandleCountdownEvent;
                laserpointerGame.OnMiniGameTimeUpdate += HandleMiniGameTimeUpdate;
                laserpointerGame.OnObjectHit += HandleObjectHitEvent;
            }

            // The initial labels show GameDuration and DistanceCovered rounded to whole numbers,
            // e.g. a duration of 29.6 shows 30; later frames use UpdateDisplayStats, which formats
            // through ToStringCulture instead.
            timeLeftLabel.text = Localizer.Get(timeLeftLoca.LocaID).Substitute("{VALUE}",
                                     Mathf.Round(laserpointerGame.GameDuration).ToString());
            distanceCoveredLabel.text = Localizer.Get(distanceCoveredLoca.LocaID).Substitute("{VALUE}",
                Mathf.Round(laserpointerGame.DistanceCovered).ToString());
            objectsHitLabel.text = laserpointerGame.ObjectsHit.ToString();
           
            // The stats panel starts hidden and is only shown and tweened in by
            // OnCountdownComplete.
            if (statsTweenRoot)
            {
                NGUITools.SetActive(statsTweenRoot.gameObject, false);
            }
        }

        protected override void OnDisable()
        {
            // Removes the handlers added in OnEnable so a disabled UI stops reacting to game
            // events; this is skipped while the application is shutting down.
            if (!CachedMonoBehaviour.IsApplicationShuttingDown)
            {
                laserpointerGame.OnCountDown -= HandleCountdownEvent;
                laserpointerGame.OnMiniGameTimeUpdate -= HandleMiniGameTimeUpdate;
                laserpointerGame.OnObjectHit -= HandleObjectHitEvent;
            }

            base.OnDisable();
        }

        /// <summary>
        /// Converts the screen position to world space, using the distance from the UI camera to
        /// this object as depth, so the pooled effect appears at about this object's distance and
        /// is parented to it.
        /// </summary>
        public void PlayFinishEffect(Vector2 screenPosition)
        {
            Vector3 worldPosition = UICamera.FindCameraForLayer(cachedGameObject.layer).camera.
                                    ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y,
                                                                   (UICamera.FindCameraForLayer(cachedGameObject.layer).camera.transform.position - cachedTransform.position).magnitude));
            GameObjectPool.Instantiate(finishEffect, cachedTransform, worldPosition);
        }

        private void HandleMiniGameTimeUpdate()
        {
            UpdateDisplayStats();
        }

        private void HandleObjectHitEvent(float bonusTime)
        {
            ShowBonusTime(bonusTime);
        }

        protected override void HandleBackButtonClickEvent(GameObject go)
        {
            // The game is cancelled before the base handler runs its own back-button handling.
            laserpointerGame.Cancel();
            base.HandleBackButtonClickEvent(go);
        }
        
        /// <summary>
        /// The first enable starts the sound and keeps the instance; later calls only resume or
        /// pause that same instance. A disable before any sound was played does nothing.
        /// </summary>
        public void EnableSwipeSound(bool enable)
        {
            if (!swipeSoundInstance && enable)
            {
                swipeSoundInstance = AudioManager.Play(swipeSound);
            }
            else if (swipeSoundInstance && enable)
            {
                swipeSoundInstance.Continue();
            }
            else if (swipeSoundInstance && !enable)
            {
                swipeSoundInstance.Pause();
            }
        }

        protected override void OnCountdownComplete()
        {
            // Base countdown handling runs first, then the stats panel is activated and tweened
            // in.
            base.OnCountdownComplete();
            if (statsTweenRoot)
            {
                NGUITools.SetActive(statsTweenRoot.gameObject, true);
                statsTweenRoot.TweenIn();
            }
        }

        private void UpdateDisplayStats()
        {
            // A negative time left shows a bare "0" without the localized text; otherwise the
            // localized string gets the time left formatted by ToStringCulture.
            timeLeftLabel.text = laserpointerGame.GameTimeLeft >= 0 ?
                                 Localizer.Get(timeLeftLoca.LocaID).Substitute("{VALUE}", 
                                     laserpointerGame.GameTimeLeft.ToStringCulture(1)) 
                                 : "0";
            distanceCoveredLabel.text = Localizer.Get(distanceCoveredLoca.LocaID).Substitute(
                                                             "{VALUE}",
                                                             laserpointerGame.DistanceCovered.ToStringCulture(2));
            objectsHitLabel.text = laserpointerGame.ObjectsHit.ToString();
        }

        private void ShowBonusTime(float bonusTime)
        {
            // Takes a pooled clone of the base class's countdown label under the same parent, so
            // it shares that label's look. Scale, rotation and alpha are reset because a pooled
            // object may still carry the state of an earlier tween.
            GameObject goLabel = GameObjectPool.Instantiate(countdownLabel.cachedGameObject,
                                                            countdownLabel.cachedTransform.parent);
            UILabel label = goLabel.GetComponent<UILabel>();
            NGUITools.SetActive(goLabel, true);
            label.cachedTransform.localScale = countdownInitialScale;
            label.cachedTransform.localRotation = Quaternion.identity;
            label.alpha = 0;
            label.text = "+" + bonusTime.ToString() + "s";
            label.cachedTransform.localPosition = bonusTimeLabelOffset;
            // Each axis moves by a random amount within its configured range, with a random sign.
            // Mathf.Sign gives +1 or -1, and +1 for zero. With bonusPositionRandomX of (20, 40),
            // the label ends 20 to 40 units left or right of bonusTimeLabelOffset.
            Vector3 targetPosition = label.cachedTransform.localPosition +
                                    Mathf.Sign(Random.Range(-1f, 1f)) * Random.Range(bonusPositionRandomX.x, bonusPositionRandomX.y) * Vector3.right +
                                    Mathf.Sign(Random.Range(-1f, 1f)) * Random.Range(bonusPositionRandomY.x, bonusPositionRandomY.y) * Vector3.up;

            // Go.from grows the label from almost zero up to countdownInitialScale over one
            // second, while it moves to targetPosition and fades in. It then shakes about Z for
            // 0.2 s. After a 0.1 s delay it shrinks and fades out over one second.
            Go.from(label.cachedTransform, 1f,
                    new GoTweenConfig().scale(countdownInitialScale * 0.0001f, false)
                                       .setEaseType(GoEaseType.BackOut)
                                       .onStart((tween) =>
                                               {
                                                        Go.to(label.cachedTransform, 1.0f,
                                                              new GoTweenConfig().localPosition(targetPosition, false).setEaseType(GoEaseType.BackOut));
                                                        Go.to(label, 1f,
                                                              new GoTweenConfig().floatProp("alpha", 1f, false));
                                               })
                                       .onComplete((tween) =>
                                               {
                                                        Go.to(label.cachedTransform, 0.2f,
                                                              new GoTweenConfig().shake(Vector3.forward * 15, GoShakeType.Eulers, 1, false).onComplete(
                                                                  (midTween) =>
                                                                  {
                                                                              Go.to(label.cachedTransform, 1f,
                                                                                    new GoTweenConfig().scale(countdownInitialScale * 0.00001f, false).setDelay(0.1f)
                                                                                                       .setEaseType(GoEaseType.BackIn)
                                                                                                       .onStart((finishTween) =>
                                                                                                               {
                                                                                                                   Go.to(label, 1f,
                                                                                                                         new GoTweenConfig().floatProp("alpha", 0f, false));
                                                                                                               })
                                                                                                       .onComplete((finishTween) =>
                                                                                                               {
                                                                                                                   // The clone goes back to the pool only after its
                                                                                                                   // last tween finishes, so it cannot be reused
                                                                                                                   // mid-animation.
                                                                                                                   GameObjectPool.ReturnToPool(goLabel);

                                                                                                               })
                                                                            );
                                                                  })
                                                            );
                                               })
                      );
        }
    }
}
