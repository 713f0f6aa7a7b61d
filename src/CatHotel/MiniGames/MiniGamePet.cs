/*
 * Runs the cat petting mini game. While a touch moves over the cat fast enough, petting time
 * builds toward a random target for each cycle; after maxPetCycles cycles the game completes and
 * returns to the mini game it was entered from. OnEnter stores that previous game from the
 * context, subscribes to touch events and shuffles the pet zone order. OnStart then runs an idle
 * transition whose callback, ChangePettingAnimation, picks a zone, resets progress and rearms
 * petting after transitionTime. Each finished cycle repeats that idle-then-change step. During the
 * Petting tutorial step one fixed zone and time are used, and a single cycle ends the game.
 */
using System;
using System.Linq;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using CatHotel.UI;

namespace CatHotel.MiniGames
{
	[Serializable]
	public sealed class MiniGamePet : AbstractCatMiniGame
	{
		[Header("Mini Game Value")]
		[SerializeField] private Vector2 pettingTimeRange = Vector2.one;
		/// <summary>
		/// Minimum normalized touch delta a move event needs for the frame's time to count.
		/// </summary>
		[SerializeField] private float minDelta = 0.1f;

		[SerializeField][Tooltip("Must be equal to or greater than the max pet cycles amount")] List<PetZone> petZones;

		/// <summary>
		/// Each cycle indexes the shuffled zone list with the cycle number, so with 3 cycles,
		/// indices 0, 1 and 2 are read.
		/// </summary>
		[SerializeField][Tooltip("Must be equal to or smaller than the amount of pet zones")] private int maxPetCycles = 3;

		[SerializeField] private float transitionTime = 2.0f;

		[Header("Audio")]
		[SerializeField] AudioObject petAudio;

		[Header("Tutorial")]
		[SerializeField] private PetZone tutorialPettingZone = PetZone.Belly;
		[SerializeField] private float tutorialPettingTime = 3.0f;
		
		private float currentPetMovement;
		/// <summary>
		/// Starts at 1 so the progress division has a nonzero divisor before DoReset or
		/// ChangePettingAnimation draws a target.
		/// </summary>
		private float targetPetMovement = 1f;

		private AudioObjectComponent audioInstance = null;

		private IMiniGame lastMiniGame;

		public IMiniGame LastMiniGame => lastMiniGame;

		private int currentPetCycle;
		private bool pettingEnabled;

		private List<int> randomizedAnimationOrder;
		private Coroutine idleCoroutine;

		public bool PettingEnabled => pettingEnabled;

		public override void OnEnter(object context = null, Action onCompleted = null)
		{
			base.OnEnter();

			currentPetMovement = 0;
			currentPetCycle = 0;

			// The context is cast, so it must be an IMiniGame or null; this is the game started
			// again on completion.
			lastMiniGame = (IMiniGame) context;

			cachedTarget.TouchExit += HandleTouchExitEvent;
			cachedTarget.TouchMove += HandleTouchMoveEvent;

			cachedTarget.SetState(CatState.MiniGamePet);

			randomizedAnimationOrder = new List<int>( Enumerable.Range(0, petZones.Count) );
			// Random comparer results reorder the zone indices on each entry.
			randomizedAnimationOrder.Sort((a, b) => UnityEngine.Random.value >= 0.5f ? 1 : -1);

			if (onCompleted != null)
				onCompleted();
		}

		public override void OnExit(IMiniGame target = null)
		{
			// Only a return to the cat box game sets the CatBox state here; other targets leave
			// the cat state to the next game.
			if (target != null && target is MiniGameCatBox)
			{
				cachedTarget.SetState(CatState.CatBox);
			}

			cachedTarget.TouchExit -= HandleTouchExitEvent;
			cachedTarget.TouchMove -= HandleTouchMoveEvent;

			cachedTarget.Animation.EnablePetting(false);

			if (audioInstance)
			{
				GameObjectPool.ReturnToPool( audioInstance.gameObject );
				audioInstance = null;
			}

			// A pending idle transition is killed so its callback cannot change the animation or
			// complete the game after exit.
			if (idleCoroutine != null) {
				idleCoroutine.KillCoroutine();
				idleCoroutine = null;
			}

			// Leaving during the petting tutorial step moves the tutorial on to CheckIn.
			if(MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Petting) {
				MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.CheckIn;
			}
			
			base.OnExit(target);
		}

		protected override void OnStart()
		{
			base.OnStart();

			currentPetMovement = 0f;
			
			// Petting stays off until the idle transition and WaitAndReenablePetting have both
			// run: 2 s plus transitionTime, so 4 s with the defaults.
			pettingEnabled = false;
			cachedTarget.Animation.EnablePetting(true);

			// isStart true skips the idle zone activation for the first cycle.
			idleCoroutine = Coroutine.Create(IdleTransition(() => {
				ChangePettingAnimation();
			}, true));
		}

		private void HandleTouchExitEvent(GameObject go, Touch touch)
		{
			UIMenuSingleton<UIMiniGamePet>.Instance.ShowEffect(false);

			var progress = currentPetMovement / targetPetMovement;

			// Lifting the finger mid-cycle in the tutorial replays the swipe hint; progress below
			// 1 means the cycle is unfinished.
			if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Petting && pettingEnabled && progress < 1) {
				ShowPettingTutorial(); 
			}
		}

		private void HandleTouchMoveEvent(GameObject go, Touch touch)
		{
			// Only one pet audio instance is kept; the OnRecycled handler clears the field when
			// the pool takes it back, so the next move starts a new one.
			if (audioInstance == null)
			{
				audioInstance = AudioManager.Play(petAudio, null);
				audioInstance.OnRecycled += component => audioInstance = null;
			}

			TutorialManager.CancelTutorialAnimations();
			UIMenuSingleton<UIMiniGamePet>.Instance.ShowEffect(true);

			if (IsRunning && pettingEnabled)
			{
				// Check current timing progress
				Vector2 delta = touch.GetNormalizedDelta();

				// Example: with minDelta 0.1, a delta of 0.05 adds no time, while 0.3 adds this
				// frame's deltaTime and reports 30 to the MetersPetted quest.
				if (delta.magnitude >= minDelta)
				{
					currentPetMovement += Time.deltaTime;
					LocalPlayer.Instance.Record.TimePettingTotal += TimeSpan.FromSeconds(Time.deltaTime);
					MonoBehaviourSingleton<GlobalQuestManager>.Instance.ProcessValueChange(GlobalQuestTargetType.MetersPetted, Mathf.FloorToInt(delta.magnitude * 100), 0, "CM petted");
				}
				
				var progress = currentPetMovement / targetPetMovement;

				UIMenuSingleton<UIMiniGamePet>.Instance.UpdatePetProgress(currentPetMovement, targetPetMovement);

				// Progress reaches 1 once the accumulated time equals the target, for example 2.4
				// s of a 2.4 s target.
				if (progress >= 1)
				{
					TutorialManager.CancelTutorialAnimations();

					pettingEnabled = false;
					
					if(MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Petting) {
						// Forcing the counter to the maximum makes the tutorial end after one
						// cycle.
						currentPetCycle = maxPetCycles;
					}

					if(currentPetCycle < maxPetCycles) {

						UIMenuSingleton<UIMiniGamePet>.Instance.PlayCycleTransitionEffect();
						
						// The next cycle follows an idle pose; ChangePettingAnimation then rearms
						// petting.
						idleCoroutine = Coroutine.Create(IdleTransition(() => {
							ChangePettingAnimation();
						}));
					}
					else {
						currentPetCycle = 0;
						
						MonoBehaviourSingleton<GlobalQuestManager>.Instance.ProcessValueChange(GlobalQuestTargetType.PetXTimes, 1, cachedTarget.CatBox.Id, "Cat petted");
						MonoBehaviourSingleton<GlobalQuestManager>.Instance.ProcessValueChange(GlobalQuestTargetType.PetAllCats, 1, cachedTarget.CatBox.Id, "Cat petted");

						UIMenuSingleton<UIMiniGamePet>.Instance.PlayFinishEffect();

						idleCoroutine = Coroutine.Create(IdleTransition(() => {
							cachedTarget.Animation.PettingFinished();
							// The completion callback restarts the previous mini game: the cat box
							// game on the cat's CatBox, any other game on the cat itself.
							Complete((miniGame) => {
								PlaySuccessAudio();

								// Take a look at the cat
								if (cachedTarget)
								{
									if (lastMiniGame is MiniGameCatBox)
									{
										MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(lastMiniGame, cachedTarget.CatBox, this);
									}
									else
									{
										MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(lastMiniGame, cachedTarget, this);
									}
								}
							});
						}));
					}
				}
			}
		}

		/// <summary>
		/// Draws a fresh target and detaches the touch handlers, so none stay attached to the cat
		/// after a reset; OnEnter subscribes them again.
		/// </summary>
		public override void DoReset()
		{
			Debug.Log("DoReset");
			currentPetMovement = 0;
			targetPetMovement = UnityEngine.Random.Range( pettingTimeRange.x, pettingTimeRange.y );

			if (cachedTarget)
			{
				cachedTarget.TouchExit -= HandleTouchExitEvent;
				cachedTarget.TouchMove -= HandleTouchMoveEvent;
			}

			base.DoReset();
		}

		public override MiniGameStartError CheckStart(IMiniGameTarget target, object context = null)
		{
			var parentMiniGame = (IMiniGame) context;
			MiniGameStartError status = MiniGameStartError.None;

			var cat = (CatAgent) target;
			// Petting is refused when the parent game forbids it, the target is not a live
			// CatAgent, or the cat is tired. The context must be the parent IMiniGame, because it
			// is dereferenced.
			if ( !parentMiniGame.CanPet || !cat || cat.IsTired )
			{
				status = MiniGameStartError.CanNotBeTransit;
			}

			return status;
		}

		protected override IEnumerator StartSequence(Action onCompleted)
		{
			MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("MiniGamePet");
			UIMenuSingleton<UIMiniGamePet>.Instance.UpdatePetProgress(0f, targetPetMovement);

			// Let the cat look at the camera
			var wait = true;
			// The sequence polls each frame until TurnTowards calls back; the reachedTarget value
			// is ignored, so any callback ends the wait.
			cachedTarget.TurnTowards(Camera.main.transform.position, 0.2f, reachedTarget =>
			{
				wait = false;
			});

			while (wait)
				yield return null;

			if (onCompleted != null)
				onCompleted();
		}

		/// <summary>
		/// Shows the idle zone (except on the first cycle), waits 2 s, then runs onComplete.
		/// </summary>
		IEnumerator IdleTransition(Action onComplete = null, bool isStart = false)
		{
			if (!isStart)
				cachedTarget.Animation.ActivatePettingZone(PetZone.Idle);
			
			yield return new WaitForSeconds(2f);
			
			Debug.Log("reached idle, can change to next pose now");

			if (onComplete != null)
				onComplete();
		}

		IEnumerator WaitAndReenablePetting(float delay)
		{
			TutorialManager.CancelTutorialAnimations();
			yield return new WaitForSeconds(delay);
			// Touch movement only counts toward progress after this point.
			pettingEnabled = true;

			if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Petting)
			{
				ShowPettingTutorial();
			}
		}

		static void ShowPettingTutorial()
		{
			// Uses the medical room's tutorial nodes and petting camera; the swipe alternates
			// between the first two nodes three times.
			var room = UnityEngine.Object.FindObjectOfType<Medicalroom>();
			var nodes = room.CatTutorialNodes;
			var points = new Vector3[] {
				TutorialManager.TransformWorldObjectPosition(nodes[0], room.CameraPetting),
				TutorialManager.TransformWorldObjectPosition(nodes[1], room.CameraPetting),
                TutorialManager.TransformWorldObjectPosition(nodes[0], room.CameraPetting),
                TutorialManager.TransformWorldObjectPosition(nodes[1], room.CameraPetting),
                TutorialManager.TransformWorldObjectPosition(nodes[0], room.CameraPetting),
                TutorialManager.TransformWorldObjectPosition(nodes[1], room.CameraPetting)
			};

			TutorialManager.ShowTutorialSwipe(points, true, 1.25f);
		}

		private void ChangePettingAnimation()
		{
			// The zone comes from the shuffled order at the current cycle index; for example,
			// order [2,0,1] at cycle 1 picks petZones[0].
			var newZone = petZones[randomizedAnimationOrder[currentPetCycle]];
			
			// reset progress for next part of minigame
			currentPetMovement = 0f;
			targetPetMovement = UnityEngine.Random.Range( pettingTimeRange.x, pettingTimeRange.y );
			
			if(MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Petting) {
				// The tutorial overrides both the random target and the shuffled zone.
				targetPetMovement = tutorialPettingTime;
				cachedTarget.Animation.ActivatePettingZone(tutorialPettingZone);
			}
			else {
				cachedTarget.Animation.ActivatePettingZone(newZone);
			}

			Coroutine.Create(WaitAndReenablePetting(transitionTime));

			UIMenuSingleton<UIMiniGamePet>.Instance.UpdatePetProgress(currentPetMovement, targetPetMovement);
			// Incremented last, so the check in HandleTouchMoveEvent compares the number of cycles
			// already started.
			currentPetCycle++;
		}
	}
}
