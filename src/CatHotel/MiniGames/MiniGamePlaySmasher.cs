/*
 * Runs a single-round smashing mini-game for a cat. After the menu opens, either the tutorial
 * layout or a three-second countdown leads into Round1, which places items on the playroom's
 * smasher positions. Drop callbacks record per-slot success in correctDrops and count down
 * currentItems. When that count reaches zero, a coroutine has the cat smash each correctly filled
 * slot in random order, waiting for each floor-hit callback before the next one. After a delay the
 * state becomes Finished, which shows a result dialog and applies Fun scaled by the share of items
 * smashed. Exit and cancel stop both coroutines and reset the counters once the menu has closed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CatHotel.UI;

namespace CatHotel.MiniGames
{
	[System.Serializable]
	public class MiniGamePlaySmasher : AbstractSubMiniGame<CatAgent>
	{
		/// <summary>
		/// currentSmasherState starts at its default None, so a first SetState(None) returns early
		/// and does nothing.
		/// </summary>
		private enum SmasherState
		{
			None,
			Round1,
			Finished,
		}

		public float CurrentCountdown { get; private set; }
		public float HintFadingSpeed { get { return hintFadingSpeed; } }

		public override MiniGameType MiniGameType { get { return MiniGameType.PlaySmasher; } }
		public override CatToyType ToyType { get { return CatToyType.Smasher; } }

		[field: System.NonSerialized]
		public event System.Action<float> OnCountDown;

		[field: System.NonSerialized]
		public event System.Action OnPushItemsDown;

		[field: System.NonSerialized]
		public event System.Action<int, int> OnStartRound;

		[field: System.NonSerialized]
		public event System.Action<SmasherItemType> OnSpawnItem;

		[field: System.NonSerialized]
		public event System.Action OnClearItems;

		[SerializeField]
		private float hintFadingSpeed = 0.1f;
		
		[SerializeField]
		private AudioObject objectHitSound;
		
		[SerializeField]
		private AudioObject placeFail;

		[SerializeField]
		private float reappearDelay = 10f;

		/// <summary>
		/// Slot i is true when a correct item was dropped at location i. PushItemsDown smashes only
		/// true slots, and ClearItems resets every slot to false.
		/// </summary>
		private bool[] correctDrops = new bool[4]; // Number of slots

		private Coroutine countdownCoroutineInstance;

		private Coroutine pushItemsDownCoroutineInstance;

		private Playroom playroom;
		private SmasherState currentSmasherState;
		
		/// <summary>
		/// Items still waiting to be dropped this round. The spawn methods set it, each drop
		/// callback decrements it, and reaching zero starts PushItemsDown.
		/// </summary>
		private int currentItems;
		/// <summary>
		/// Target total shown as {TARGETAMOUNT} and used as the divisor when scaling Fun. Round1
		/// adds 3 to it, and the None state resets it.
		/// </summary>
		private int itemsToSmash;
		private int totalSmashed;
		private int smashedValue;
		/// <summary>
		/// Set while one smash is in flight. PushItemsDown polls it, and OnSmasherItemHitFloor
		/// clears it.
		/// </summary>
		private bool itemDropping;

		public override void Initialize(Camera targetCamera, Transform catAttachNode, System.Action onCompleted = null)
		{
			MonoBehaviourSingleton<IsometricCamera>.Instance.ApplyCamera(targetCamera, false);
			cachedTarget.SetWalkableLayer(CatAgent.WalkableLayer.CameraRoom);
			cachedTarget.Warp(catAttachNode.position, catAttachNode.rotation);

			if (onCompleted != null)
			{
				onCompleted();
			}
		}

		public override void OnEnter(object context = null, System.Action onCompleted = null)
		{
			base.OnEnter(context);

			cachedTarget.Animation.EnableSmash(true);

			// ClearItems, both spawn methods and PushItemsDown all dereference playroom, so they
			// depend on this lookup having run first.
			playroom = UnityEngine.Object.FindObjectOfType<Playroom>();

			if (onCompleted != null) onCompleted();
		}

		public override void OnExit(IMiniGame target = null)
		{
			// Stopping both coroutines first keeps them from touching items or state after the
			// reset below.
			if (countdownCoroutineInstance != null)
			{
				countdownCoroutineInstance.KillCoroutine();
				countdownCoroutineInstance = null;
			}

			if (pushItemsDownCoroutineInstance != null)
			{
				pushItemsDownCoroutineInstance.KillCoroutine();
				pushItemsDownCoroutineInstance = null;
			}

			// The reset runs inside the menu deactivation callback, so counters keep their values
			// until the menu has closed. base.OnExit is called right after the request, not inside
			// the callback.
			MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu(
				"MiniGamePlaySmasher", (Menu m) =>
				{
					SetState(SmasherState.None);
					ClearItems();
					cachedTarget.Animation.EnableSmash(false);
					currentItems = 0;
					totalSmashed = 0;
					itemsToSmash = 0;
					smashedValue = 0;
					cachedTarget.SetWalkableLayer(CatAgent.WalkableLayer.Playroom);
				});

			base.OnExit(target);
		}

		/// <summary>
		/// Same teardown as OnExit, but it finishes through base.Cancel with the caller's callback.
		/// </summary>
		public override void Cancel(System.Action<IMiniGame> onCanceled = null)
		{
			if (countdownCoroutineInstance != null)
			{
				countdownCoroutineInstance.KillCoroutine();
				countdownCoroutineInstance = null;
			}

			if (pushItemsDownCoroutineInstance != null)
			{
				pushItemsDownCoroutineInstance.KillCoroutine();
				pushItemsDownCoroutineInstance = null;
			}

			MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu(
				"MiniGamePlaySmasher", (Menu m) =>
				{
					SetState(SmasherState.None);
					ClearItems();
					cachedTarget.Animation.EnableSmash(false);
					currentItems = 0;
					totalSmashed = 0;
					itemsToSmash = 0;
					smashedValue = 0;
					cachedTarget.SetWalkableLayer(CatAgent.WalkableLayer.Playroom);
				});

			base.Cancel(onCanceled);
		}

		public void OnWrongItemDropped(SmasherTarget.TargetLocation location)
		{
			if(placeFail)
				AudioManager.Play(placeFail);

			cachedTarget.UI.ShowEmotion(CatEmotion.What);
			// A false slot is cleared rather than smashed in PushItemsDown.
			correctDrops[(int)location] = false;
			currentItems--;

			// The smash phase starts after the last placement, whether that placement was right or
			// wrong.
			if (currentItems == 0)
			{
				pushItemsDownCoroutineInstance = Coroutine.Create(PushItemsDown());
			}
		}

		public void OnCorrectItemDrop(SmasherItemType itemType, SmasherTarget.TargetLocation location)
		{
			correctDrops[(int)location] = true;
			currentItems--;

			if (currentItems == 0)
			{
				pushItemsDownCoroutineInstance = Coroutine.Create(PushItemsDown());
			}
		}

		/// <summary>
		/// Each floor hit counts one smash, whatever its value. Clearing itemDropping releases the
		/// wait loop in PushItemsDown.
		/// </summary>
		public void OnSmasherItemHitFloor(int itemValue = 0)
		{
			totalSmashed++;
			smashedValue += itemValue;

			cachedTarget.UI.ShowEmotion(CatEmotion.Happy);
			itemDropping = false;
		}

		/// <summary>
		/// Raises OnPushItemsDown and waits 2 s. It then fills correct slots and clears the others,
		/// and smashes the correct ones one at a time in random order. After reappearDelay it
		/// detaches the smash handler and moves to Finished.
		/// </summary>
		IEnumerator PushItemsDown()
		{
			if (OnPushItemsDown != null)
				OnPushItemsDown();

			yield return new WaitForSeconds(2f);

			// The cat's animation reports a slot index; that position is pushed down away from the
			// cat's current position, with an optional hit sound.
			cachedTarget.OnSmashItem = (index) =>
			{
				playroom.SmasherPositions[index].PushDown(cachedTarget.cachedTransform.position);
				if (objectHitSound)
					AudioManager.Play(objectHitSound);
			};

			for (int i = 0; i < playroom.SmasherPositions.Length; i++)
			{
				if (correctDrops[i])
					playroom.SmasherPositions[i].ShowFullItem();
				else
					playroom.SmasherPositions[i].Clear();
			}

			List<int> targets = new List<int>() { 0, 1, 2, 3 };
			// Sorting with a comparer that returns a random sign puts the slot indices in random
			// order.
			targets.Sort((a, b) => UnityEngine.Random.value >= 0.5f ? 1 : -1 );

			for (int i = 0; i < targets.Count; i++)
			{
				// Example: correctDrops {true,false,true,false} with shuffled order 2,0,3,1
				// smashes slot 2, waits for its floor hit plus 0.5 s, then smashes slot 0.
				if (correctDrops[targets[i]])
				{
					cachedTarget.Animation.Smash(targets[i]);
					itemDropping = true;

					// Blocks until OnSmasherItemHitFloor clears the flag; if the item never
					// reports a floor hit, the sequence never reaches Finished.
					while (itemDropping)
						yield return null;

					yield return new WaitForSeconds(.5f);
				}
			}

			// reappearDelay defaults to 10 s before the handler is removed and the game finishes.
			yield return new WaitForSeconds(reappearDelay);

			cachedTarget.OnSmashItem = null;

			SetState(SmasherState.Finished);
		}
		
		private void ClearItems()
		{
			for (int i = 0; i < playroom.SmasherPositions.Length; i++)
			{
				correctDrops[i] = false;
				playroom.SmasherPositions[i].Clear();
			}
			
			if (OnClearItems != null)
				OnClearItems();
		}

		/// <summary>
		/// ORs the item types of all owned smasher items into one flag mask. It shuffles the
		/// positions and fills the first count of them, each with a type drawn from that mask by
		/// ELBEROTools.GetRandomEnumValue. Example: owning a Cup and a Vase gives the mask
		/// Cup|Vase.
		/// </summary>
		private void SpawnRandomItems(int count)
		{
			ClearItems();

			List<MiniGameItem> ownedItems = LocalPlayer.Instance.Record.GetOwnedItems(MiniGameItemType.SmasherItem);

			SmasherItemType possibleTypes = SmasherItemType.None;
			for (int i = 0; i < ownedItems.Count; i++)
				possibleTypes |= ((SmasherItem)ownedItems[i]).ItemType;

			// Get a new list of all the targets, randomize it to pick random spots:
			List<SmasherTarget> targets = new List<SmasherTarget>();
			targets.AddRange(playroom.SmasherPositions);
			targets.Sort((a, b) => UnityEngine.Random.value >= 0.5f ? 1 : -1 );

			// count must not exceed the number of smasher positions, because targets[i] indexes
			// the shuffled list; Round1 passes 3.
			for (int i = 0; i < count; i++)
			{
				var randomItemType = ELBEROTools.GetRandomEnumValue<SmasherItemType>(possibleTypes);
				var target = targets[i];

				target.SpawnItem(randomItemType);

				if (OnSpawnItem != null)
					OnSpawnItem(randomItemType);
			}

			currentItems = count;
		}

		/// <summary>
		/// Uses the first three positions in list order with a fixed Cup, Vase and Duck, matching
		/// the 3 that Round1 adds to itemsToSmash.
		/// </summary>
		private void SpawnTutorialItems()
		{
			ClearItems();

			// Get a new list of all the targets:
			List<SmasherTarget> targets = new List<SmasherTarget>();
			targets.AddRange(playroom.SmasherPositions);

			targets[0].SpawnItem(SmasherItemType.Cup);
			targets[1].SpawnItem(SmasherItemType.Vase);
			targets[2].SpawnItem(SmasherItemType.Duck);

			if (OnSpawnItem != null)
			{
				OnSpawnItem(SmasherItemType.Cup);
				OnSpawnItem(SmasherItemType.Vase);
				OnSpawnItem(SmasherItemType.Duck);
			}

			currentItems = 3;
		}

		/// <summary>
		/// Waits one frame, then opens the menu. The tutorial step goes straight to Round1, while
		/// normal play runs a 3 s countdown first. In both cases onCompleted is invoked before the
		/// round starts.
		/// </summary>
		protected override IEnumerator StartSequence(System.Action onCompleted)
		{
			yield return null;

			MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu(
				"MiniGamePlaySmasher", (Menu m) =>
				{
					// Start the tutorial
					if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.SmasherGame)
					{
						if (onCompleted != null) onCompleted();
						SetState(SmasherState.Round1);
					}
					else
					{
						countdownCoroutineInstance = Coroutine.Create(StartCountdown(3f, () =>
						{
							if (onCompleted != null) onCompleted();
							SetState(SmasherState.Round1);
						}), true);
					}
				}, MenuDeactivationType.Deactivate);
		}

		/// <summary>
		/// Subtracts the frame time every frame and reports each new value. The loop stops only
		/// once the value drops below zero, so the last value reported is negative. Example: 3 s at
		/// 0.02 s per frame gives about 151 frames.
		/// </summary>
		private IEnumerator StartCountdown(float time, System.Action onComplete)
		{
			CurrentCountdown = time;
			while (CurrentCountdown >= 0.0f)
			{
				CurrentCountdown -= Time.deltaTime;
				if (OnCountDown != null) OnCountDown(CurrentCountdown);
				yield return 0;
			}
			// The handle is cleared before onComplete so a later OnExit or Cancel does not kill a
			// finished coroutine.
			countdownCoroutineInstance = null;
			if (onComplete != null) onComplete();
		}

		private void SetState(SmasherState state)
		{
			// Re-entering the current state is ignored, so each state's setup runs once per
			// transition.
			if (currentSmasherState == state) return;

			currentSmasherState = state;
			var newRoundCount = 0;
			switch (currentSmasherState)
			{
				case SmasherState.None:
					itemsToSmash = 0;
					break;

				case SmasherState.Round1:
					// totalSmashed resets here each round, while itemsToSmash accumulates and is
					// cleared only in None.
					totalSmashed = 0;
					newRoundCount = 3;
					itemsToSmash += newRoundCount;
					if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.SmasherGame)
						SpawnTutorialItems();
					else
						SpawnRandomItems(newRoundCount);

					if (OnStartRound != null)
						OnStartRound(1, newRoundCount);
					break;

				case SmasherState.Finished:
					// Finishing during the tutorial advances it to the checkout step.
					if(MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.SmasherGame)
						MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.CheckOut;

					// The value changes are read before the menu closes and are captured by the
					// dialog callback.
					MiniGameCatPropertiesChange valueChanges = GetValueChanges();

					MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu(
						"MiniGamePlaySmasher", (Menu m) =>
						{
							var dialogMessageTitle = Localizer.Get(dialogTitle.LocaID);
							dialogMessageTitle = dialogMessageTitle.Substitute("{MINIGAMETYPE}", MiniGameManager.GetLocalizedTargetTypeName(MiniGameType));

							// Any smash at all shows the finish message; zero smashes shows the
							// failed message.
							var localizedMessageIdentifier = totalSmashed > 0 ? dialogFinishMessage.LocaID : dialogFailedMessage.LocaID;
							var localizedMessage = Localizer.Get(localizedMessageIdentifier);
							localizedMessage = localizedMessage.Substitute(new System.Collections.Generic.Dictionary<string, string> { { "{AMOUNT}", totalSmashed.ToString() }, { "{TARGETAMOUNT}", itemsToSmash.ToString() } });

							ParentMiniGame.PlaySubMiniGameFinishedSound(totalSmashed > 0);

							MonoBehaviourSingleton<UIMessageBox>.Instance.Show(
								dialogMessageTitle,
								localizedMessage,
								false,
								false,
								() =>
								{
									// Fun is scaled by the smashed fraction, capped at 1, then
									// truncated. Example: Fun 30 with 2 of 3 smashed gives 30 ×
									// 0.667 = 20.
									var funValue = valueChanges.GetValue(CatPropertyType.Fun) * Mathf.Clamp01((float)totalSmashed / itemsToSmash);
									var scaledChanges = valueChanges.Clone();
									scaledChanges.SetValue(CatPropertyType.Fun, (int)funValue);

									MiniGameCatPropertiesChange.ApplyValuesToCat(cachedTarget.Record, scaledChanges, true, FavoriteToyUsed, () =>
									{
										// The quest counts only when every target item was
										// smashed.
										if (totalSmashed == itemsToSmash)
											MonoBehaviourSingleton<GlobalQuestManager>.Instance.ProcessValueChange(GlobalQuestTargetType.PlayMinigame, 1, (int)MiniGameType.PlaySmasher, MiniGameType.PlaySmasher.ToString());

										// OnExit runs only after Complete reports back, which
										// triggers the teardown.
										Complete((IMiniGame miniGame) =>
										{
											OnExit(null);
										});
									});
								},
								null,
								new ButtonCallback[0]);
						});
					break;
			}
		}

		/// <summary>
		/// The result depends on the current state field, not on the argument: Round1 leads to
		/// Finished, and every other state to None.
		/// </summary>
		private SmasherState GetNextState(SmasherState state)
		{
			switch (currentSmasherState)
			{
				case SmasherState.Round1:
					return SmasherState.Finished;
				default:
					return SmasherState.None;
			}
		}
	}
}
