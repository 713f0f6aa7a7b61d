/*
 * Controls one hotel cat and ties its navigation agent, its attached cat components and its needs
 * record to the rest of the game. UpdateRecord binds a record and finds the matching cat box, so
 * every member that reads CatBox needs it to have run first. SetState is the central switch: it
 * tunes speed, tag, agent radius and collider for each state, then forwards the new state to every
 * component gathered in Awake. Eating, drinking, sleeping and timed actions run as coroutines
 * whose non-null handles double as the IsEating, IsDrinking and IsSleeping flags, and a finished
 * meal checks the water bowl and vice versa. Touch input, tutorial steps and the day cycle start
 * mini-games, place the camera and move the cat between its box and the main room.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CatHotel.MiniGames;
using CatHotel.UI;

namespace CatHotel
{
	/// <summary>
	/// This is the cat that lives in a <see cref="CatBox"/>
	/// 
	/// The cat has following components:
	/// <see cref="CatEffects"/>
	/// <see cref="CatStatemachine"/>
	/// <see cref="CatAudio"/>
	/// <see cref="CatAnimation"/>
	/// <see cref="CatUI"/>
	/// 
	/// NOTE: the cat has <see cref="NavMeshAgent"/> attached to it:
	/// http://docs.unity3d.com/ScriptReference/NavMeshAgent.html
	/// 
	/// Most of the cats properties are carried within our serializable class <see cref="Record"/>:
	/// Most useful for us might be <see cref="CatRecord.catBoxId"/>, which will return the id of the box the cat belongs to
	/// </summary>
	[AddComponentMenu("CatHotel/GameLogic/Cat/Cat Agent")]
	public class CatAgent : WorldAgent, IMiniGameTarget, IPausable
	{
		/// <summary>
		/// Tag given to the cat only in the Wander state; the string also serves as a physics layer
		/// name when the outside camera probe tests what it hit.
		/// </summary>
		private const string activateTag = "Cat";
		/// <summary>
		/// Tag used for every state except Wander.
		/// </summary>
		private const string inactivateTag = "DeactivatedCat";
		private const float playSpeedFactor = 1.0f;
		private const float maxSpeedFactor = 1.0f;
		/// <summary>
		/// The speed factors scale the agent's full speed and acceleration captured in Awake. With
		/// a full speed of 4, the medium factor gives 2.8 and the slow factor gives 2.
		/// </summary>
		private const float mediumSpeedFactor = 0.7f;
		private const float slowSpeedFactor = 0.5f;
		
		/// <summary>
		/// Raised by SmashItem with the index it receives; it is skipped when nobody has
		/// subscribed.
		/// </summary>
		public System.Action<int> OnSmashItem;
		
		[Header("Sound")]
		[SerializeField] private AudioObject tapSound;

		[SerializeField]
		float catGroundedDistance = 0.25f;
		/// <summary>
		/// Radius of the sphere cast and overlap check used to find a clear camera spot for the
		/// outside mini-game.
		/// </summary>
		[SerializeField]
		float sphereCastRadius = 0.5f;
		/// <summary>
		/// ~0 sets every bit, so by default the camera probe tests all layers.
		/// </summary>
		[SerializeField]
		LayerMask sphereCastLayer = ~0;
		
		[Header("Navigation")]
		[SerializeField]
		float avoidanceRadius = 2.0f;
		[SerializeField]
		float defaultRadius = 0.17f;
		
		[Header("General Settings")]
		[SerializeField]
		private float startPetTime = 1.0f;
		[SerializeField]
		float energyForSleep = 20.0f;


		[SerializeField]
		private CatRecord record;

		/// <summary>
		/// Grows by the frame time while a touch moves over the cat. It is only reset when it
		/// reaches startPetTime, so time adds up across separate drags.
		/// </summary>
		private float currentTouchMoveTime = 0.0f;
		/// <summary>
		/// Filled on first use by EnableInteraction and includes colliders on inactive children.
		/// </summary>
		private Collider[] colliders;
		
		private CatState currentState = CatState.CatBox;
		
		private CatActionType currentAction = CatActionType.None;

		/// <summary>
		/// Full navigation speed and acceleration read in Awake. SetSpeedMultiplier always scales
		/// from these, never from the current values.
		/// </summary>
		private float maximumSpeed;
		private float maximumAcceleration;
		/// <summary>
		/// Stopping distance saved before SleepRoutine shrinks it for the precise approach to the
		/// basket; OnDayStarted restores it.
		/// </summary>
		private float defaultStoppingDistance;
		/// <summary>
		/// A non-null handle means the activity is running. The Is* properties read these, so every
		/// path that ends an activity must clear its handle.
		/// </summary>
		private Coroutine eatingCoroutine;
		private Coroutine drinkingCoroutine;
		private Coroutine sleepingCoroutine;
		private Coroutine actionCoroutine;

		/// <summary>
		/// Starts empty so the component loops are no-ops if anything runs before Awake fills the
		/// array.
		/// </summary>
		private AbstractCatComponent[] catComponents = new AbstractCatComponent[0];

		/// <summary>
		/// The game's own bit flags for walkable regions. SetWalkableLayer turns them into navmesh
		/// layer bits by looking up the layers by name, so these bit positions do not have to match
		/// the navmesh's.
		/// </summary>
		[System.Flags]
		public enum WalkableLayer
		{
			Mainroom = 1 << 0,
			Playroom = 1 << 1,
			CatBox1 = 1 << 2,
			CatBox2 = 1 << 3,
			CatBox3 = 1 << 4,
			CatBox4 = 1 << 5,
			CatBox5 = 1 << 6,
			CatBox6 = 1 << 7,
			CameraRoom = 1 << 8
		}
		
		
		/// <summary><see cref="WorldAgent.IsDynamic"/></summary>
		public override bool IsDynamic { get { return true; } }



		public Fur			Fur { get; private set; }
		public bool			IsInsideCatBox { get; private set; }
		public CatRecord	Record { get { return record; } }

		public GameObject	ClosestCat { get; set; }
		
		public CatState		CurrentCatState
		{
			get { return currentState; }
			set {
				SetState(value);
			}
		}

		public CatActionType CurrentAction
		{
			get { return currentAction; }
		}

		public CatBox CatBox { get; private set; }

		/// <summary>
		/// Maps box ids 1 to 6 to their flag; any other id falls back to Mainroom. CatBox must
		/// already be set, or this throws.
		/// </summary>
		public WalkableLayer CatBoxLayer
		{
			get
			{
				switch(CatBox.Id)
				{
					case 1:
						return WalkableLayer.CatBox1;
					case 2:
						return WalkableLayer.CatBox2;
					case 3:
						return WalkableLayer.CatBox3;
					case 4:
						return WalkableLayer.CatBox4;
					case 5:
						return WalkableLayer.CatBox5;
					case 6:
						return WalkableLayer.CatBox6;
				}

				return WalkableLayer.Mainroom;
			}
		}
		
		public bool			IsEating 	{ get { return eatingCoroutine != null; } }
		public bool			IsDrinking 	{ get { return drinkingCoroutine != null; } }
		public bool			IsSleeping 	{ get { return sleepingCoroutine != null; } }
		/// <summary>
		/// True while energy is below energyForSleep. With the default 20, energy 19.9 is tired and
		/// 20 is not.
		/// </summary>
		public bool			IsTired		{ get { return Record.Energy < energyForSleep; } }

		public CatEffects	Effects		{ get; private set; }
		public CatUI		UI			{ get; private set; }
		public CatAudio		Audio		{ get; private set; }
		public CatAnimation	Animation	{ get; private set; }
		public CatStatemachine Statemachine { get; private set; }
		public bool IsPaused { get; private set; }
		
		
		
		/// <summary>
		/// The first collider's enabled state stands for all of them; with no colliders the getter
		/// reports false. The setter switches every cached collider.
		/// </summary>
		public override bool EnableInteraction
		{
			get {
				if(colliders == null) {
					colliders = cachedGameObject.GetComponentsInChildren<Collider>(true);
				}
				
				if(colliders.Length > 0) {
					return colliders[0].enabled;
				}
				
				return false;
			}
			
			set {
				if(colliders == null) {
					colliders = cachedGameObject.GetComponentsInChildren<Collider>(true);
				}
				
				for(int i = 0, length = colliders.Length; i < length; ++i) {
					colliders[i].enabled = value;
				}
			}
		}

		/// <summary>Returns the cat that is living on the previous box</summary>
		public CatAgent PreviousCat
		{
			get
			{
				// Searches the scene on every access. The id wraps, so with 4 cats the cat in box
				// 1 gets box 4. This assumes box ids run 1 to count; with no match it returns
				// null.
				CatAgent[] cats = FindObjectsOfType<CatAgent>();
				var catCount = cats.Length;
				var prevId = CatBox.Id - 1 >= 1 ? CatBox.Id - 1 : catCount;
				for (int i = 0; i < catCount; i++)
				{
					CatAgent cat = cats[i];
					if (cat.CatBox.Id == prevId)
					{
						return cat;
					}
				}
				return null;
			}
		}
		
		/// <summary>Returns the cat that is living on the next box</summary>
		public CatAgent NextCat
		{
			get
			{
				CatAgent[] cats = FindObjectsOfType<CatAgent>();
				var catCount = cats.Length;
				// Wraps past the last id: with 4 cats, the cat in box 4 gets box 1.
				var nextId = CatBox.Id + 1 <= catCount ? CatBox.Id + 1 : 1;
				for (int i = 0; i < catCount; i++)
				{
					CatAgent cat = cats[i];
					if (cat.CatBox.Id == nextId)
					{
						return cat;
					}
				}
				return null;
			}
		}

		/// <summary><see cref="MonoBehaviour.Awake"/></summary>
		protected override void Awake ()
		{
			base.Awake();
			
			// These are the full values that SetSpeedMultiplier scales, so they are taken before
			// any state change lowers them.
			maximumSpeed = NavMeshAgent.speed;
			maximumAcceleration = NavMeshAgent.acceleration;

			Fur = GetComponentInChildren<Fur>();
			
			// Each component receives this agent before the typed references below are looked up.
			catComponents = GetComponents<AbstractCatComponent>();
			for(int i = 0, length = catComponents.Length; i < length; ++i) {
				catComponents[i].Initialize(this);
			}
			
			Effects		= GetComponent<CatEffects>();
			UI			= GetComponent<CatUI>();
			Animation	= GetComponent<CatAnimation>();
			Statemachine = GetComponent<CatStatemachine>();
			Audio		= GetComponent<CatAudio>();
		}

		/// <summary>
		/// Detaches from the record's events and clears the box's back-reference so the box does
		/// not keep a destroyed cat.
		/// </summary>
		public void OnDestroy()
		{
			UnregisterRecordEvents();

			if(CatBox)
				CatBox.Cat = null;
		}

		/// <summary><see cref="MonoBehaviour.OnEnable"/></summary>
		protected override void OnEnable ()
		{
			base.OnEnable();
			
			SceneManager.OnStartLoadLevel		+= HandlePreSceneLoadEvent;

			// Braking stays off while the cat roams. SleepRoutine switches it on for the exact
			// stop in the basket and StopSleeping switches it off again.
			NavMeshAgent.autoBraking = false;
		}

		/// <summary><see cref="MonoBehaviour.OnDisable"/></summary>
		protected override void OnDisable ()
		{
			// Unsubscribes before CleanUp so a scene load cannot call CleanUp on a disabled cat.
			SceneManager.OnStartLoadLevel		-= HandlePreSceneLoadEvent;
			
			CleanUp();

			base.OnDisable();
		}

		protected override void Update()
		{
            base.Update();
            // Combines linear and turning speed into a 0 to 1 amount. A speed of 2 out of 4 with
            // an angular speed of 0.4 gives 0.5 + 0.2 = 0.7; the sum is clamped at 1.
            float movementQuantity = Mathf.Clamp01(Mathf.Abs(CurrentSpeed) / maximumSpeed
			                                      + Mathf.Abs(CurrentAngularSpeed) * 0.5f);
			string groundTag = LastGroundHit.collider ? LastGroundHit.collider.tag : null;

			// Movement sound plays only when the cat is grounded and not sleeping. The ground tag
			// picks the surface sound and is null in the air.
			Audio.SetMovement(IsGrounded && !IsSleeping,
			                  movementQuantity,
			                  IsGrounded ? groundTag : null);
		}
		
		void OnDrawGizmos()
		{
			if(ClosestCat)
			{
				Debug.DrawLine(transform.position, ClosestCat.transform.position, Color.red);
			}
		}
		
		private void HandlePreSceneLoadEvent(string sceneName)
		{
			CleanUp();
		}
		
		/// <summary>
		/// Ends eating and drinking at once, without chaining to the other bowl, then shuts down
		/// every cat component. Runs on disable and when a level starts loading.
		/// </summary>
		private void CleanUp()
		{
			StopDrinking(true);
			StopFeeding(true);
			
			for(int i = 0, length = catComponents.Length; i < length; ++i) {
				catComponents[i].Shutdown();
			}
		}

		/// <summary><see cref="WorldAgent.OnClick"/></summary>
		protected override void OnClick()
		{
			// Before the tutorial starts, a tap only plays the intro and moves the tutorial on.
			// Real interaction needs the tutorial finished, free mode, or the outside mini-game's
			// tutorial mode.
			if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.BeforeStart)
			{
				Coroutine.Create(PlayTutorialAnimation(), true);
			}
			else if ((MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Finished
			     	|| MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.FreeMode
			     	|| UIMiniGameOutside.Instance.IsTutorialMode))
			{
				// Taps are ignored while the cat eats or drinks.
				if (!IsDrinking && !IsEating)
				{
					IMiniGame miniGame = MonoBehaviourSingleton<MiniGameManager>.Instance.CurrentMiniGame;
					// "standard petting" (this happens outside of a MiniGame)
					if (miniGame == null && MonoBehaviourSingleton<MenuManager>.Instance.currentMenu is UIGameView && !MonoBehaviourSingleton<MenuManager>.Instance.IsPendingTransition)
					{
						base.OnClick();

						// Only a wandering cat starts the outside mini-game; in other states the
						// tap reaches only the base handler.
						if (CurrentCatState == CatState.Wander)
						{
							if (tapSound)
								AudioManager.Play(tapSound);
							
							MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(
								MiniGameManager.GetMiniGame<MiniGameOutside>(), this);
						}
					} // "interact" during a MiniGame (only in certain milestones this is possible)
					else if (miniGame is MiniGameOutside || miniGame is MiniGameCatBox)
					{
						base.OnClick();
						Animation.Tap();
					}
				}
			}
		}
		
		/// <summary>
		/// Waits one second after stopping the tutorial animations, then sets the Petting step,
		/// which OnMove accepts for starting the pet mini-game.
		/// </summary>
		private IEnumerator PlayTutorialAnimation()
		{
			TutorialManager.CancelTutorialAnimations();
			Animation.EnableTutorial(false);
			yield return new WaitForSeconds(1.0f);
			MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.Petting;
		}

		/// <summary><see cref="WorldAgent.OnMove"/></summary>
		protected override void OnMove(Touch touch)
		{
			// Petting by dragging works only in the finished, free-mode and petting tutorial
			// steps, only when no item is being dragged, and only in the listed states.
			if(MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Finished
			   || MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.FreeMode
			   || MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Petting)
			{
				if(UIDragAndDropItemExtended.Current == null)
				{
					if(CurrentCatState == CatState.CatBox ||
					   CurrentCatState == CatState.MiniGameOutside ||
					   CurrentCatState == CatState.MiniGameMedical ||
					   CurrentCatState == CatState.MiniGamePlay ||
					   CurrentCatState == CatState.MiniGameCare ||
					   CurrentCatState == CatState.MiniGameCatBox)
					{
						if(!IsDrinking && !IsEating)
						{
							currentTouchMoveTime += Time.deltaTime;
							
							if(currentTouchMoveTime >= startPetTime)
							{
								currentTouchMoveTime = 0.0f;
								
								// Starts petting with the running mini-game passed along, so the
								// pet game can come on top of it.
								MiniGameStartError error = MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(
									MiniGameManager.GetMiniGame<MiniGamePet>(), this, MonoBehaviourSingleton<MiniGameManager>.Instance.CurrentMiniGame);
								
								// The result is a flag set; only the tired flag gets a reaction,
								// the tired emotion.
								if((error & MiniGameStartError.ToTired) == MiniGameStartError.ToTired)
								{
									UI.ShowEmotion(CatEmotion.Tired);
								}
							}
						}
					}
				}
			}
			
			// Always forwarded to the base handler, whether or not petting started.
			base.OnMove(touch);
		}

		/// <summary>Change the state of the cat and adapt its current state accordingly</summary>
		///<param name="state"><see cref="CatState"/></param>
		public void SetState(CatState state)
		{
			// The whole call is ignored while sleeping, so neither the state nor the components
			// change until StopSleeping runs.
			if (IsSleeping)
				return;
		
			currentState = state;

			// Disabled for every state; only Wander and MiniGameOutside enable it again below.
			collider.enabled = false;

			if(CatBox!=null)
				CatBox.UpdateCatBoxUI();
			
			switch(currentState)
			{
			case CatState.None:
				{
					// Unlike the plain box and wander states, None also halts movement.
					StopMovement(true);
					StopAllActions();
					ResetClosestCat();
					gameObject.tag = inactivateTag;
					ClosestCat = null;
					SetSpeedMultiplier(maxSpeedFactor);
					
					NavMeshAgent.radius = defaultRadius;
					
					break;
				}

			case CatState.CatBox:
				{
					StopAllActions();
					ResetClosestCat();
					SetSpeedMultiplier(slowSpeedFactor);
					// IsInsideCatBox is only set in CatBox, Wander and LeaveCatBox. Other states
					// keep the last value, which MiniGamePet reads to choose its radius.
					IsInsideCatBox = true;
					gameObject.tag = inactivateTag;
					// Entering the box state lets the cat start on a non-empty bowl right away.
					CheckBowls();
					
					NavMeshAgent.radius = defaultRadius;
					
					break;
				}

			case CatState.Wander:
				{
					StopAllActions();
					ResetClosestCat();
					SetSpeedMultiplier(maxSpeedFactor);
					IsInsideCatBox = false;
					gameObject.tag = activateTag;
					
					NavMeshAgent.radius = defaultRadius;
					
					collider.enabled = true;

					break;
				}

			case CatState.LeaveCatBox:
				{
					IsInsideCatBox = false;
					gameObject.tag = inactivateTag;
					
					StopAllActions();
					ResetClosestCat();
					
					SetSpeedMultiplier(maxSpeedFactor);
					
					NavMeshAgent.radius = defaultRadius;
					
					break;
				}

			case CatState.EnterCatBox:
				{
					gameObject.tag = inactivateTag;
					StopAllActions();
					ResetClosestCat();
					SetSpeedMultiplier(mediumSpeedFactor);
					
					NavMeshAgent.radius = defaultRadius;
					
					break;
				}

			case CatState.MiniGameCatBox:
				{
					SetSpeedMultiplier(slowSpeedFactor);
					gameObject.tag = inactivateTag;
					StopAllActions();
					ResetClosestCat();
					
					NavMeshAgent.radius = defaultRadius;
					
					break;
				}

			case CatState.MiniGamePet:
				{
					// Petting ends any meal or drink at once and stops movement so the cat holds
					// still.
					StopDrinking(true);
					StopFeeding(true);
					SetSpeedMultiplier(slowSpeedFactor);
					gameObject.tag = inactivateTag;
					StopAllActions();
					StopMovement(true);
					ResetClosestCat();
					
					// Inside the box the default radius is kept; outside, the larger radius pushes
					// other cats away.
					NavMeshAgent.radius = IsInsideCatBox ? defaultRadius : avoidanceRadius;
					
					break;
				}
			
			case CatState.MiniGamePlay:
				{
					StopDrinking(true);
					StopFeeding(true);
					SetSpeedMultiplier(maxSpeedFactor);
					gameObject.tag = inactivateTag;
					StopAllActions();
					StopMovement(true);
					ResetClosestCat();
					
					NavMeshAgent.radius = avoidanceRadius;
					
					break;
				}
			
			case CatState.MiniGameCare:
				{
					StopDrinking(true);
					StopFeeding(true);
					SetSpeedMultiplier(slowSpeedFactor);
					gameObject.tag = inactivateTag;
					StopAllActions();
					StopMovement(true);
					ResetClosestCat();
					
					NavMeshAgent.radius = avoidanceRadius;
					
					break;
				}
			
			case CatState.MiniGameMedical:
				{
					StopDrinking(true);
					StopFeeding(true);
					SetSpeedMultiplier(slowSpeedFactor);
					gameObject.tag = inactivateTag;
					StopAllActions();
					StopMovement(true);
					ResetClosestCat();
					
					NavMeshAgent.radius = avoidanceRadius;
					
					break;
				}
			
			case CatState.MiniGameOutside:
				{
					StopDrinking(true);
					StopFeeding(true);
					SetSpeedMultiplier(slowSpeedFactor);
					gameObject.tag = inactivateTag;
					StopAllActions();
					ResetClosestCat();
					
					NavMeshAgent.radius = avoidanceRadius;
					
					collider.enabled = true;
					
					// Cats within the avoidance radius on this cat's layer are made to flee from
					// this spot.
					CleanArea(avoidanceRadius);
					
					break;
				}
			}
			
			// Components hear of the change after the agent's own settings are in place.
			for(int i = 0, length = catComponents.Length; i < length; ++i) {
				catComponents[i].OnStateChange(state);
			}
		}
		
		/// <summary>
		/// Food comes first. Water is checked only if no meal is running, none could start, and the
		/// cat is not drinking.
		/// </summary>
		public void CheckBowls()
		{
			if(!IsEating && !CheckForFood())
			{
				if(!IsDrinking)
				{
					CheckForWater();
				}
			}
		}
		
		/// <summary>
		/// Starts eating only if the box has a non-empty feeding bowl and the cat is neither eating
		/// nor sleeping. It cancels any running action first.
		/// </summary>
		private bool CheckForFood()
		{
			if(CatBox.FeedingBowl && !CatBox.FeedingBowl.IsEmpty)
			{
				if(!IsEating && !IsSleeping)
				{
					StopAllActions();
					eatingCoroutine = Coroutine.Create(EatRoutine(), true);

					// A natural end (not killed) finishes the meal and then checks the water bowl,
					// so the cat alternates between bowls while they hold content.
					eatingCoroutine.OnJobComplete += (bool wasKilled) => {
						if (!wasKilled)
							OnFinishedEating(true);
					};

					CatBox.UpdateCatBoxUI();
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Mirror of CheckForFood for the drinking bowl; a natural end goes on to check the food
		/// bowl.
		/// </summary>
		private bool CheckForWater()
		{
			if(CatBox.DrinkingBowl && !CatBox.DrinkingBowl.IsEmpty)
			{
				if(!IsDrinking && !IsSleeping)
				{
					StopAllActions();
					drinkingCoroutine = Coroutine.Create(DrinkRoutine(), true);

					drinkingCoroutine.OnJobComplete += (bool wasKilled) => {
						if (!wasKilled)
							OnFinishedDrinking(true);
					};

					CatBox.UpdateCatBoxUI();
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Resets the box, the animation and the state machine flag, then clears the handle so
		/// IsDrinking becomes false before the optional food check.
		/// </summary>
		private void OnFinishedDrinking(bool checkFood)
		{
			CatBox.OnFinishedDrinking();
			Animation.EnableDrinking(false);
			Statemachine.SetParameter("Drinking", false);
			
			drinkingCoroutine = null;
			
			if(checkFood)
			{
				CheckForFood();
			}
		}
		
		private void OnFinishedEating(bool checkWater)
		{
			CatBox.OnFinishedFeeding();
			Animation.EnableEating(false);
			Statemachine.SetParameter("Feeding", false);
			
			eatingCoroutine = null;
			
			if(checkWater)
			{
				CheckForWater();
			}
		}
		
		/// <summary>
		/// Sets the feeding energy bonus and raises the state machine's Feeding flag. The routine
		/// ends once the flag is cleared or can no longer be read, which ends the meal.
		/// </summary>
		private IEnumerator EatRoutine()
		{
			Record.EnergyBonusFeeding = true;
			Statemachine.SetParameter("Feeding", true);
			
			bool isFeeding = false;
			while(Statemachine.TryGetBool("Feeding", out isFeeding) && isFeeding)
			{
				yield return null;
			}
		}
		
		private IEnumerator DrinkRoutine()
		{
			Record.EnergyBonusDrinking = true;
			Statemachine.SetParameter("Drinking", true);
			
			bool isDrinking = false;
			while(Statemachine.TryGetBool("Drinking", out isDrinking) && isDrinking)
			{
				yield return null;
			}
		}
		
		/// <summary>
		/// Turns off the basket's navigation obstacle and waits until it is inactive so the cat can
		/// path into the basket.
		/// </summary>
		private IEnumerator SleepRoutine()
		{
			CatBox.CatBasket.obstacle.SetActive(false);
			while(CatBox.CatBasket.obstacle.IsActive())
				yield return null;
			
			defaultStoppingDistance = NavMeshAgent.stoppingDistance;
			// A tiny stopping distance with braking on makes the cat stop on the sleep spot
			// instead of overshooting.
			NavMeshAgent.stoppingDistance = 0.01f;
			NavMeshAgent.autoBraking = true;
			SteerTowards(CatBox.CatBasket.sleepPosition.transform.position, true, (bool move) => {
				TurnTowards(CatBox.CatBasket.sleepPosition.transform.position + CatBox.CatBasket.sleepPosition.transform.forward, 0.3f, (bool turn) => {
					// Sets the destination one unit ahead of the current facing before the sleep
					// pose starts.
					NavMeshAgent.SetDestination(cachedTransform.position + cachedTransform.forward);
					
					Statemachine.SetParameter("Angle", 0.0f);
					Animation.Animator.SetBool("Sleep", true);
					Audio.EnableSleeping(true);
					
					// Reports one cat asleep for this box id to the global quest tracking.
					MonoBehaviourSingleton<GlobalQuestManager>.Instance.ProcessValueChange(GlobalQuestTargetType.AllCatsAsleep, 1, CatBox.Id, "Cat Asleep " + CatBox.Id);
				});
			});
			// Never ends on its own, so sleepingCoroutine stays non-null and IsSleeping true until
			// StopSleeping kills it.
			while(true)
				yield return null;
		}
		
		/// <summary>
		/// Immediate mode kills the routine and tidies up right away, with no chaining to food, and
		/// calls onCompleted synchronously. Otherwise it clears the state machine flag so the
		/// routine ends on its next check and queues onCompleted for that end.
		/// </summary>
		private void StopDrinking(bool immediately, System.Action onCompleted = null)
		{
			if(IsDrinking)
			{
				if(immediately)
				{
					drinkingCoroutine.KillCoroutine();
					drinkingCoroutine = null;
					
					// The kill reports wasKilled, so the chaining handler from CheckForWater does
					// nothing; this direct call with false does the cleanup instead.
					OnFinishedDrinking(false);
					
					CatBox.DrinkingBowl.PlayUseEffect(false);

					if (onCompleted != null)
						onCompleted();
				}
				else
				{
					Statemachine.SetParameter("Drinking", false);
					drinkingCoroutine.OnJobComplete += (bool wasKilled) => {
						if (onCompleted != null)
							onCompleted();
					};
				}
			}
		}
		
		/// <summary>
		/// Same two modes as StopDrinking, applied to the meal and the feeding bowl.
		/// </summary>
		private void StopFeeding(bool immediately, System.Action onCompleted = null)
		{
			if(IsEating)
			{
				if(immediately)
				{
					eatingCoroutine.KillCoroutine();
					eatingCoroutine = null;
					
					OnFinishedEating(false);
					
					CatBox.FeedingBowl.PlayUseEffect(false);

					if (onCompleted != null)
						onCompleted();
				}
				else
				{
					Statemachine.SetParameter("Feeding", false);
					eatingCoroutine.OnJobComplete += (bool wasKilled) => {
						if (onCompleted != null)
							onCompleted();
					};
				}
			}
		}
		
		/// <summary>
		/// Kills the endless sleep routine, restores braking-off, ends the sleep pose and sound,
		/// then calls onCompleted synchronously. Nothing happens when the cat is awake, and
		/// onCompleted is then not called.
		/// </summary>
		private void StopSleeping(System.Action onCompleted = null)
		{
			if(IsSleeping)
			{
				sleepingCoroutine.KillCoroutine();
				sleepingCoroutine = null;
				
				NavMeshAgent.autoBraking = false;
				
				Animation.Animator.SetBool("Sleep", false);
				Audio.EnableSleeping(false);
				
				if(onCompleted != null)
				{
					onCompleted();
				}
			}
		}

		/// <summary>
		/// Clears the link from every other cat that had this cat as its closest one, then this
		/// cat's own link.
		/// </summary>
		public void ResetClosestCat()
		{
			CatAgent[] allCats = FindAllCats();
			for(int i = 0, length = allCats.Length; i < length; ++i)
			{
				CatAgent cat = allCats[i];
				
				if(cat.ClosestCat == cachedGameObject)
				{
					cat.ClosestCat = null;
				}
			}
			
			ClosestCat = null;
		}

		/// <summary>
		/// Unregisters first because Record still returns the old record at this point. The old
		/// record is detached before the new one is linked both ways.
		/// </summary>
		public void UpdateRecord(CatRecord record)
		{
			UnregisterRecordEvents();

			if (this.record != null)
				this.record.CatAgent = null;

			this.record = record;

			if (this.record != null)
				this.record.CatAgent = this;

			if (Record != null)
			{
				// A null record leaves CatBox at its previous value; otherwise the box is looked
				// up by the record's box id and linked back to this cat.
				CatBox = CatBox.FindCatBoxWithId(Record.catBoxId);
				if(CatBox)
					CatBox.Cat = this;

				if(Fur)
				{
					CatVariation variation = Record.Variation;
					if(variation)
					{
						Fur.SetFurTextures(variation.regular, variation.eyes);
					}
					else
					{
						Debug.LogWarning("CatAgent.SetCatRecord: variation could not be found: " + record.variationId);
					}
				}

				// Animation and state machine values are refreshed from the new record before its
				// change events are subscribed.
				Animation.UpdateAnimatorValue();
				Statemachine.UpdateStateMachineValues();

				RegisterRecordEvents();
			}
		}

		private void RegisterRecordEvents()
		{
			if (Record != null)
			{
				Record.OnWellBeingChanged += HandleWellBeingChangedEvent;
				Record.OnHygieneChanged += HandleHygieneChangedEvent;
				Record.OnFunChanged += HandleFunChangedEvent;
				Record.OnHealthChanged += HandleHealthChangedEvent;
				Record.OnEnergyChanged += HandleEnergyChangedEvent;
			}
		}

		private void UnregisterRecordEvents()
		{
			if (Record != null)
			{
				Record.OnWellBeingChanged -= HandleWellBeingChangedEvent;
				Record.OnHygieneChanged -= HandleHygieneChangedEvent;
				Record.OnFunChanged -= HandleFunChangedEvent;
				Record.OnHealthChanged -= HandleHealthChangedEvent;
				Record.OnEnergyChanged -= HandleEnergyChangedEvent;
			}
		}
		
		/// <summary>
		/// Each record change event is fanned out to every cat component.
		/// </summary>
		private void HandleWellBeingChangedEvent()
		{
			for (int i = 0, length = catComponents.Length; i < length; i++)
			{
				catComponents[i].OnWellBeingChanged();
			}
		}

		private void HandleHygieneChangedEvent()
		{
			for (int i = 0, length = catComponents.Length; i < length; i++)
			{
				catComponents[i].OnHygieneChanged();
			}
		}

		private void HandleFunChangedEvent()
		{
			for (int i = 0, length = catComponents.Length; i < length; i++)
			{
				catComponents[i].OnFunChanged();
			}
		}

		private void HandleHealthChangedEvent()
		{
			for (int i = 0, length = catComponents.Length; i < length; i++)
			{
				catComponents[i].OnHealthChanged();
			}
		}

		private void HandleEnergyChangedEvent()
		{
            for (int i = 0, length = catComponents.Length; i < length; i++)
            {
                catComponents[i].OnEnergyChanged();
            }
        }

		/// <summary>
		/// Only the box mini-game, and only while the cat is inside its box, changes the state
		/// here.
		/// </summary>
		public void OnMiniGameStarted(IMiniGame miniGame)
		{
			if(miniGame is MiniGameCatBox && IsInsideCatBox)
			{
				SetState(CatState.MiniGameCatBox);
			}
		}
		
        public void OnMiniGameCompleted(IMiniGame miniGame)
        {
        }

		public void OnMiniGameCanceled(IMiniGame miniGame)
		{
		}

		public void OnMiniGameTarget(IMiniGame miniGame)
		{
		}

		/// <summary>
		/// Default framing targets the world-space centre of mass. The petting game picks the
		/// camera of the current camera state, and other mini-games use their room camera when one
		/// is found.
		/// </summary>
		public void GetCameraTarget(IMiniGame miniGame, Camera source, out Vector3 position, out Quaternion rotation, out float? fov, out float? farPlane, out CameraState.Type state)
		{
			fov			= source.fieldOfView;
			state		= CameraState.Type.Default;
			position	= transform.TransformPoint(rigidbody.centerOfMass);
			
			if(miniGame is MiniGamePet)
			{
				CameraState.Type currentState = IsometricCamera.Instance.GetCameraState().state;
				
				Camera miniGameCamera = null;
				
				// Petting uses the box's or room's petting camera when the camera is in that
				// state.
				if(currentState == CameraState.Type.CatBox)
				{
					miniGameCamera = CatBox.CameraPetting;
				}
				else if(currentState == CameraState.Type.Play)
				{
					miniGameCamera = FindObjectOfType<Playroom>().PettingCamera;
				}
				else if(currentState == CameraState.Type.Medical)
				{
					miniGameCamera = FindObjectOfType<Medicalroom>().CameraPetting;
				}
				else if(currentState == CameraState.Type.Care)
				{
					miniGameCamera = FindObjectOfType<Careroom>().CameraPetting;
				}
				
				if(miniGameCamera)
				{
					fov			= miniGameCamera.fieldOfView;
					farPlane 	= miniGameCamera.farClipPlane;
					position	= miniGameCamera.transform.position;
					rotation	= miniGameCamera.transform.rotation;
				}
				else
				{
					// Without a petting camera, a fixed 35 degree view is placed 1 up and 2 back
					// from the cat and turned toward where the isometric camera sits.
					fov = 35.0f;
					farPlane = 1000.0f;
					
					Vector3 cameraForward = IsometricCamera.Instance.cachedTransform.position - position;
					
					Vector3 startLocalOffset = new Vector3(0.0f, 1.0f, -2.0f);
					
					// Vector2.Angle is unsigned (0 to 180), so a camera to the left or the right
					// of the start direction gives the same yaw. A camera straight back along -z
					// gives 0 and keeps the offset at (0, 1, -2).
					float yawZX = Vector2.Angle(new Vector2(startLocalOffset.x, startLocalOffset.z), new Vector2(cameraForward.x, cameraForward.z));
					
					Quaternion yawZXRot = Quaternion.Euler(0.0f, yawZX, 0.0f);
					
					position += yawZXRot * startLocalOffset;
					rotation = Quaternion.LookRotation(transform.TransformPoint(rigidbody.centerOfMass) - position);
				}
				
				state		= CameraState.Type.Detail;
			}
			else
			{
				Camera miniGameCamera	= null;
				
				if(miniGame is MiniGameOutside)
				{
					fov			= 35.0f;
					farPlane	= 1000.0f;
					
					// The outside camera starts 1 up and 4 back and is rotated around the cat in
					// 10 degree steps until a spot is found.
					Vector3 localOffset = new Vector3(0.0f, 1.0f, -4.0f);
					Vector3 offset = position + localOffset;
					
					RaycastHit raycastHit;
					
					int yaw = 0;
					bool validResult = false;
					
					// Tries yaw 0 to 360, 37 spots at most. A spot is accepted when its sphere
					// overlaps nothing and the cast toward the cat first hits something on the
					// layer named like the cat tag. If none works, the last tried spot (yaw 360,
					// the same as 0) is used.
					while(!validResult && yaw <= 360)
					{
						Quaternion yawRot = Quaternion.Euler(0.0f, yaw, 0.0f);
						offset = position + yawRot * localOffset;
						
						Vector3 direction = position - offset;
						
						Physics.SphereCast(offset, sphereCastRadius, direction, out raycastHit, 200.0f, sphereCastLayer);
						
						bool hitOverlay = Physics.CheckSphere(offset, sphereCastRadius, sphereCastLayer);
						
						if(raycastHit.collider == null || hitOverlay)
						{
							yaw += 10;
						}
						else if(raycastHit.collider.gameObject.layer != LayerMask.NameToLayer(activateTag))
						{
							yaw += 10;
						}
						else
						{
							validResult = true;
						}
					}
					
					position = offset;
					state		= CameraState.Type.Detail;
				}
				else if(miniGame is MiniGamePlay)
				{
					miniGameCamera = FindObjectOfType<Playroom>().RoomCamera;
					state		= CameraState.Type.Play;
				}
				else if(miniGame is MiniGameMedical)
				{
					miniGameCamera = FindObjectOfType<Medicalroom>().Camera;
					state 		= CameraState.Type.Medical;
				}
				else if(miniGame is MiniGameCare)
				{
					miniGameCamera = FindObjectOfType<Careroom>().Camera;
					state		= CameraState.Type.Care;
				}
				
				if(miniGameCamera)
				{
					fov		 = miniGameCamera.fieldOfView;
					farPlane = miniGameCamera.farClipPlane;
					position = miniGameCamera.transform.position;
					rotation = miniGameCamera.transform.rotation;
				}
				else
				{
					// With no room camera the view simply looks from the chosen position at the
					// cat's centre of mass.
					rotation	= Quaternion.LookRotation(transform.TransformPoint(rigidbody.centerOfMass) - position);
					farPlane	= 1000.0f;
				}
			}
		}
		
		
		// Medicalroom
		private void OnAnalyzeToolDrop(GameObject droppedObject)
		{
			// The analysis drop counts only while the medical game runs, the cat is in its medical
			// state and the game is at check-in. The dragged icon's atlas and sprite name identify
			// the tool.
			if(MiniGameManager.GetMiniGame<MiniGameMedical>().IsRunning && CurrentCatState == CatState.MiniGameMedical && MiniGameManager.GetMiniGame<MiniGameMedical>().CurrentMedicalState == MiniGameMedicalState.CheckIn)
			{
				UISprite sprite = droppedObject.GetComponent<UIDragAndDropItemExtended>().Icon;
				
				MiniGameManager.GetMiniGame<MiniGameMedical>().OnAnalyzeToolDrop(sprite.atlas, sprite.spriteName);
			}
		}
		
		private void OnVaccinationDrop(GameObject droppedObject)
		{
			// Treatment drops need the medical game in its treating step.
			if(MiniGameManager.GetMiniGame<MiniGameMedical>().IsRunning && CurrentCatState == CatState.MiniGameMedical && MiniGameManager.GetMiniGame<MiniGameMedical>().CurrentMedicalState == MiniGameMedicalState.Treating)
			{
				UISprite sprite = droppedObject.GetComponent<UIDragAndDropItemExtended>().Icon;
				
				MiniGameManager.GetMiniGame<MiniGameMedical>().OnVaccinationDrop(sprite.atlas, sprite.spriteName);
			}
		}
		
		private void OnWormAttackDrop(GameObject droppedObject)
		{
			if(MiniGameManager.GetMiniGame<MiniGameMedical>().IsRunning && CurrentCatState == CatState.MiniGameMedical && MiniGameManager.GetMiniGame<MiniGameMedical>().CurrentMedicalState == MiniGameMedicalState.Treating)
			{
				UISprite sprite = droppedObject.GetComponent<UIDragAndDropItemExtended>().Icon;
				
				MiniGameManager.GetMiniGame<MiniGameMedical>().OnWormAttackDrop(sprite.atlas, sprite.spriteName);
			}
		}
		
		private void OnEarMitesDrop(GameObject droppedObject)
		{
			if(MiniGameManager.GetMiniGame<MiniGameMedical>().IsRunning && CurrentCatState == CatState.MiniGameMedical && MiniGameManager.GetMiniGame<MiniGameMedical>().CurrentMedicalState == MiniGameMedicalState.Treating)
			{
				UISprite sprite = droppedObject.GetComponent<UIDragAndDropItemExtended>().Icon;
				
				MiniGameManager.GetMiniGame<MiniGameMedical>().OnEarMitesDrop(sprite.atlas, sprite.spriteName);
			}
		}
		
		// Careroom
		private void OnGoodieDrop(GameObject droppedObject)
		{
			// Care drops need the care game running and the cat in the care state.
			if(MiniGameManager.GetMiniGame<MiniGameCare>().IsRunning && CurrentCatState == CatState.MiniGameCare)
			{
				UISprite sprite = droppedObject.GetComponent<UIDragAndDropItemExtended>().Icon;
				
				MiniGameManager.GetMiniGame<MiniGameCare>().OnGoodieDrop(sprite.atlas, sprite.spriteName);
			}
		}

		private void OnTeaserAnimationFinished(int succeeded)
		{
			// Any positive value counts as success.
			MiniGameManager.GetMiniGame<MiniGamePlayTeaser>().TrickAnimationDone(succeeded>0);
		}
		
		// Playroom
		private void OnTeaserDrop(GameObject droppedObject)
		{
			// Playroom drops need the play game running and the cat in the play state.
			if(MiniGameManager.GetMiniGame<MiniGamePlay>().IsRunning && CurrentCatState == CatState.MiniGamePlay)
			{
				UISprite sprite = droppedObject.GetComponent<UIDragAndDropItemExtended>().Icon;
				
				MiniGameManager.GetMiniGame<MiniGamePlay>().OnTeaserDrop(sprite.atlas, sprite.spriteName);
			}
		}
		
		private void OnLaserpointerDrop(GameObject droppedObject)
		{
			if(MiniGameManager.GetMiniGame<MiniGamePlay>().IsRunning && CurrentCatState == CatState.MiniGamePlay)
			{
				UISprite sprite = droppedObject.GetComponent<UIDragAndDropItemExtended>().Icon;
				
				MiniGameManager.GetMiniGame<MiniGamePlay>().OnLaserpointerDrop(sprite.atlas, sprite.spriteName);
			}
		}
		
		private void OnSmasherDrop(GameObject droppedObject)
		{
			if(MiniGameManager.GetMiniGame<MiniGamePlay>().IsRunning && CurrentCatState == CatState.MiniGamePlay)
			{
				UISprite sprite = droppedObject.GetComponent<UIDragAndDropItemExtended>().Icon;
				
				MiniGameManager.GetMiniGame<MiniGamePlay>().OnSmasherDrop(sprite.atlas, sprite.spriteName);
			}
		}
		
		private void SmashItem(int index)
		{
			if(OnSmashItem != null){
				OnSmashItem(index);
			}
		}

        /// <summary>
        /// Halts movement, ends meals and drinks at once and cuts the record and box links before
        /// the base removal.
        /// </summary>
        public override void OnRemovedFromWorld(World world)
        {
            Stop(true);

            StopDrinking(true);
            StopFeeding(true);
            UnregisterRecordEvents();

            if(CatBox)
                CatBox.Cat = null;

            base.OnRemovedFromWorld(world);
        }

        public void WarpToCatBox()
        {
            // Places the cat on the box's attach node facing world back, then enters the box
            // state.
            Warp(CatBox.CatAttachNode.position, Quaternion.LookRotation(Vector3.back));
            SetState(CatState.CatBox);
        }

        public void CleanArea(float areaRadius)
        {
            // Looks only at colliders on this cat's own physics layer. Several colliders of one
            // body are counted once, and this cat's body and children are skipped.
            Collider[] areaColliders = Physics.OverlapSphere(cachedTransform.position, areaRadius, LayerMaskUtils.OnlyIncluding(cachedGameObject.layer));
            int length = areaColliders.Length;
            List<Rigidbody> affectObjects = new List<Rigidbody>();
            for(int i = 0; i < length; i++)
            {
                Rigidbody rb = areaColliders[i].rigidbody;
                if(rb && rb != rigidbody && !affectObjects.Contains(rb) && !rb.transform.IsChildOf(cachedTransform))
                {
                    affectObjects.Add(rb);
                }
            }

            length = affectObjects.Count;
            for(int i = 0; i < length; i++)
            {
                // Each collected body is expected to carry a CatAgent, which is told to flee from
                // this cat's position.
                affectObjects[i].GetComponent<CatAgent>().Flee(cachedTransform.position);
            }
		}

        public void Flee(Vector3 position)
        {
            // Only sets state machine parameters; the state machine performs the flight, with the
            // position to flee from as Destination.
            Statemachine.SetParameter("Flee", true);
            Statemachine.SetParameter("Destination", position);
        }

		public override void OnDayEnded()
		{
			base.OnDayEnded();
			
			// A steering cat that is awake is warped home at day end and put into the box state.
			Effects.StopEffects(false, Effects.Collider);
			
			// if this cat was walking around, then force him to go home (there are no other catbox cats considered outside)
			if(!IsSleeping && IsSteering)
			{
				StopSteering();
				Warp(CatBox.cachedTransform.position, CatBox.DefaultCatPosition.rotation);
				SetState(CatState.CatBox);
			}
		}
		
		private void SetSpeedMultiplier(float factor)
		{
			// Both values scale from the captured maximums; for example factor 0.5 with speed 4
			// and acceleration 8 gives 2 and 4.
			NavMeshAgent.speed = maximumSpeed * factor;
			NavMeshAgent.acceleration = maximumAcceleration * factor;
		}

		public override void OnDayStarted()
		{
			base.OnDayStarted();
			
			// A sleeping cat is woken: its stopping distance is restored and it walks to the
			// basket's entry point. There the obstacle comes back and the cat leaves its box.
			if(IsSleeping)
			{
				StopSleeping(() => {
					NavMeshAgent.stoppingDistance = defaultStoppingDistance;
					SteerTowards(CatBox.CatBasket.enterPosition.transform.position, true, (bool move) => {
						Statemachine.SetParameter("Sleeping", false);

						CatBox.CatBasket.obstacle.SetActive(true);
						
						LeaveCatBox();
					});
				});
			}
			
			// The record's day advances on every call, whether or not the cat slept.
			Record.IncreaseDay();
		}
		
		/// <summary>
		/// Event hooks that only forward to the matching cat sounds; jump and landing pass the tag
		/// of the last ground hit.
		/// </summary>
		public void OnMeow()
		{
			Audio.MeowNeutral();
		}
		
		public void OnYawn()
		{
			Audio.StretchYawn();
		}
		
		public void OnJump()
		{
			string groundTag = LastGroundHit.collider ? LastGroundHit.collider.tag : null;
			Audio.Jump(groundTag);
		}
		
		public void OnStartled()
		{
			Audio.MeowStartled();
		}
		
		public void OnGrounded()
		{
			string groundTag = LastGroundHit.collider ? LastGroundHit.collider.tag : null;
			Audio.LandOnFloor(IsGrounded ? groundTag : null);
		}
		
		public void OnCatchTeaser()
		{
			Audio.CatchTeaser();
		}
		
		public bool EnableAction(CatActionType action, bool enable)
		{
			// The current action is always switched off first, even when the new one is then
			// refused.
			EnableActionInternal(currentAction, false);
			
			// necessary for drink/eat "dance" animations
			if(action == CatActionType.Drink || action == CatActionType.Eat || (!IsDrinking && !IsEating))
			{
				EnableActionInternal(action, enable);
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Enabling sets currentAction. Disabling clears it only if it matches, and the animation
		/// switch below runs either way.
		/// </summary>
		private void EnableActionInternal(CatActionType action, bool enable)
		{
			if(enable)
			{
				currentAction = action;
			}
			else if(currentAction == action)
			{
				currentAction = CatActionType.None;
			}
			
			switch(action)
			{
				case CatActionType.Sleep:
				{
					// Sleep can only be started here; disabling Sleep does nothing, so waking goes
					// through StopSleeping.
					if(!IsSleeping && enable)
					{
						StopAllActions();
						sleepingCoroutine = Coroutine.Create(SleepRoutine(), true);
					}
					break;
				}
				case CatActionType.StretchYawn:
				{
					Animation.StretchYawn();
					break;
				}
				case CatActionType.Sit:
				{
					Animation.EnableSit(enable);
					break;
				}
				case CatActionType.ShakeLegs:
				{
					Animation.ShakeLegs();
					break;
				}
				case CatActionType.ShakeBody:
				{
					Animation.ShakeBody();
					break;
				}
				case CatActionType.LayBack:
				{
					Animation.EnableLayBack(enable);
					break;
				}
				case CatActionType.LayBelly:
				{
					Animation.EnableLayBelly(enable);
					break;
				}
				case CatActionType.LaySide:
				{
					Animation.EnableLaySide(enable);
					break;
				}
				case CatActionType.ScareJump:
				{
					Animation.ScareJump();
					break;
				}
				case CatActionType.ScareJump2:
				{
					Animation.ScareJump2();
					break;
				}
				case CatActionType.GroomingLeft:
				{
					Animation.GroomingLeft();
					break;
				}
				case CatActionType.GroomingRight:
				{
					Animation.GroomingRight();
					break;
				}
				case CatActionType.GroomingPrivate:
				{
					Animation.GroomingPrivate();
					break;
				}
				case CatActionType.GroomingExtra:
				{
					Animation.GroomingExtra();
					break;
				}
				case CatActionType.Eat:
				{
					Animation.EnableEating(enable);
					break;
				}
				case CatActionType.Drink:
				{
					Animation.EnableDrinking(enable);
					break;
				}
				// None turns off the sleep sound and every looping pose, which resets the cat to
				// neutral.
				case CatActionType.None:
				{
					Audio.EnableSleeping(false);
					
					Animation.EnableSit(false);
					Animation.EnableLayBack(false);
					Animation.EnableLayBelly(false);
					Animation.EnableLaySide(false);

					break;
				}
			}
		}

		/// <summary>
		/// Runs the action for a set time. If the routine is killed, the action is disabled in the
		/// completion handler, since the timed disable never ran.
		/// </summary>
		public void PerformAction(CatActionType action, float time)
		{
			actionCoroutine = Coroutine.Create(PerformActionInternal(action, time), true);
			actionCoroutine.OnJobComplete += (bool wasKilled) => {
				if (wasKilled)
					EnableAction(action, false);

				actionCoroutine = null;
			};
		}
		
		private IEnumerator PerformActionInternal(CatActionType action, float time)
		{
			// A refused action ends the routine at once without waiting.
			if(EnableAction(action, true))
			{
				yield return new WaitForSeconds(time);
				
				EnableAction(action, false);
			}

			actionCoroutine = null;
		}
		
		/// <summary>
		/// Kills any timed action, then switches off whatever action is current.
		/// </summary>
		public void StopAllActions()
		{
			if (actionCoroutine != null)
			{
				actionCoroutine.KillCoroutine();
				actionCoroutine = null;
			}
			
			EnableActionInternal(currentAction, false);
		}
		
		/// <summary>
		/// Ends meals and drinks at once, steers to the box's exit point, and scares others on the
		/// way. Only on arrival does it open the main room and own box layers and switch to Wander.
		/// </summary>
		public void LeaveCatBox()
		{
			if(IsEating)
			{
				StopFeeding(true);
			}
			
			if(IsDrinking)
			{
				StopDrinking(true);
			}
			
			StopSteering();
			
			SetState(CatState.LeaveCatBox);
			
			ScareOthers = true;
			
			SteerTowards(CatBox.WorldLeaveCatBoxTarget, true, (bool reachedDestination) => {
				if(reachedDestination)
				{
					SetWalkableLayer(WalkableLayer.Mainroom | CatBoxLayer);
					SetState(CatState.Wander);
					
					ScareOthers = false;
				}
			});
		}
		
		public void EnterCatBox(bool warp = true)
		{
			Transform defaultCatPosition = CatBox.DefaultCatPosition;
			
			// A cat more than 3 units from its box is warped to the default spot first, unless it
			// is in the middle of leaving or warp is false.
			if(CurrentCatState != CatState.LeaveCatBox && warp && Vector3.Distance(cachedTransform.position, CatBox.cachedTransform.position) > 3.0f)
			{
				Warp(defaultCatPosition.position, defaultCatPosition.rotation);
			}

			StopSteering();
			ScareOthers = true;
			SetWalkableLayer(WalkableLayer.Mainroom | CatBoxLayer);
			SetState(CatState.EnterCatBox);
			SteerTowards(CatBox.cachedTransform.position, true, (bool reachedDestination) => {
				if(reachedDestination)
				{
					SetState(CatState.CatBox);
					ScareOthers = false;
					CheckBowls();

					// After arriving, a cat with energy at or above the sleep threshold leaves
					// again unless the box mini-game is running; a failed path also makes it
					// leave.
					if(Record.Energy >= energyForSleep && !(MonoBehaviourSingleton<MiniGameManager>.Instance.CurrentMiniGame is MiniGameCatBox))
					{
						LeaveCatBox();
					}
				}
				else
				{
					LeaveCatBox();
				}
			});
		}

		public void SetWalkableLayer(WalkableLayer mask)
		{
			// For example, Mainroom | CatBox2 sets the bits of the navmesh layers named Mainroom
			// and CatBox2. Masking with 0x1F keeps each shift count in 0 to 31.
			int result = 0;
			if((mask & WalkableLayer.Mainroom) != 0)
			{
				result |= 1 << (NavMesh.GetNavMeshLayerFromName("Mainroom") & 0x1F);
			}
			if((mask & WalkableLayer.Playroom) != 0)
			{
				result |= 1 << (NavMesh.GetNavMeshLayerFromName("Playroom") & 0x1F);
			}
			if((mask & WalkableLayer.CatBox1) != 0)
			{
				result |= 1 << (NavMesh.GetNavMeshLayerFromName("CatBox1") & 0x1F);
			}
			if((mask & WalkableLayer.CatBox2) != 0)
			{
				result |= 1 << (NavMesh.GetNavMeshLayerFromName("CatBox2") & 0x1F);
			}
			if((mask & WalkableLayer.CatBox3) != 0)
			{
				result |= 1 << (NavMesh.GetNavMeshLayerFromName("CatBox3") & 0x1F);
			}
			if((mask & WalkableLayer.CatBox4) != 0)
			{
				result |= 1 << (NavMesh.GetNavMeshLayerFromName("CatBox4") & 0x1F);
			}
			if((mask & WalkableLayer.CatBox5) != 0)
			{
				result |= 1 << (NavMesh.GetNavMeshLayerFromName("CatBox5") & 0x1F);
			}
			if((mask & WalkableLayer.CatBox6) != 0)
			{
				result |= 1 << (NavMesh.GetNavMeshLayerFromName("CatBox6") & 0x1F);
			}
			if((mask & WalkableLayer.CameraRoom) != 0)
			{
				result |= 1 << (NavMesh.GetNavMeshLayerFromName("CameraRoom") & 0x1F);
			}
			NavMeshAgent.walkableMask = result;
		}
		
		/// <summary>
		/// Reads the world's registry rather than searching the scene.
		/// </summary>
		public static CatAgent[] FindAllCats()
		{
			return World.Instance.GetWorldObjects<CatAgent>();
		}

		#region IPausable implementation

		/// <summary><see cref="IPausable.Pause()"/></summary>
		public virtual bool Pause()
		{
			// Pausing twice has no effect; the return value tells whether this call changed
			// anything. Continue mirrors it.
			if (!IsPaused)
			{
				IsPaused = true;
				NavMeshAgent.Stop ();

				for (int i = 0, length = catComponents.Length; i < length; ++i)
				{
					catComponents [i].Pause();
				}
				return true;
			}
			return false;
		}

		/// <summary><see cref="IPausable.Continue()"/></summary>
		public virtual bool Continue()
		{
			if (IsPaused)
			{
				IsPaused = false;
				NavMeshAgent.Resume ();

				for (int i = 0, length = catComponents.Length; i < length; ++i)
				{
					catComponents [i].Continue();
				}
				return true;
			}

			return false;
		}
		#endregion

		public override void DoReset()
		{
			// Resets the base agent and then every cat component.
			base.DoReset();
			
			for(int i = 0, length = catComponents.Length; i < length; ++i) {
				catComponents[i].DoReset();
			}
		}
	}
}
