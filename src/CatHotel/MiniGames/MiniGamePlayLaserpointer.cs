/*
 * Runs the laserpointer play session for one cat. The cat is walked to tapped points, and pooled
 * objects spawned on the playroom navmesh award bonus seconds when hit. SetLaserpointerState
 * drives the session: Start launches a three-second countdown, which spawns objectAmount objects
 * and then starts the game timer and sets Idle. When the timer runs out the state becomes
 * Finished, which shows the results and applies the cat's value changes scaled by hits. The list
 * of live objects, gameTimeLeft, DistanceCovered and ObjectsHit are shared by the hit callbacks,
 * the two timer coroutines and the teardown paths (OnExit, Cancel, RestartLaserpointer).
 * Initialize must set the camera target and lastCatPosition before OnEnter runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CatHotel.MiniGames
{

    /// <summary>
    /// Sub-game typed on CatAgent, where the inherited cachedTarget is the cat that is moved,
    /// measured and scored; Serializable so the SerializeField values below come from serialized
    /// data.
    /// </summary>
    [Serializable]
    public class MiniGamePlayLaserpointer : AbstractSubMiniGame<CatAgent>
    {
        #region Properties

        /// <summary>
        /// Base round length in seconds, copied into gameTimeLeft when the timer starts; hits add
        /// time on top of it.
        /// </summary>
        [SerializeField] private float gameDuration = 30.0f;

        #endregion

        #region Events

        /// <summary>
        /// Countdown event
        /// </summary>
        [field: NonSerialized]
        public event Action<float> OnCountDown;

        /// <summary>
        /// Triggered when the mini game time has been updated
        /// </summary>
		[field: NonSerialized]
        public event Action OnMiniGameTimeUpdate;

        /// <summary>
        /// Triggered when an object has been hit
        /// </summary>
        [field: NonSerialized]
        public event Action<float> OnObjectHit;

        #endregion


        public MiniGamePlayLaserpointer()
        {
        }


        #region Variables

        /// <summary>
        /// Hit count that counts as a perfect run: fun is scaled by ObjectsHit / perfectGameObjects
        /// (capped at 1), it fills {TARGETAMOUNT}, and reaching it triggers the PlayMinigame quest.
        /// </summary>
        [SerializeField] private int perfectGameObjects = 9;
        /// <summary>
        /// Only read through ObjectForceMultiplier; nothing else in this class uses it.
        /// </summary>
        [SerializeField] private float objectForceMultiplier = 10f;
        /// <summary>
        /// Objects spawned when the countdown ends; each hit respawns one while the round is
        /// active, so about this many stay on the field.
        /// </summary>
        [SerializeField] private int objectAmount = 2;

        /// <summary>
        /// Optional; the hit callback plays it only when it is set.
        /// </summary>
        [SerializeField] private AudioObject objectHitSound;

        #endregion

        #region Data

        /// <summary>
        /// Seconds left before the round starts; ends slightly below zero because the loop stops
        /// only once the value is negative.
        /// </summary>
        public float CurrentCountdown { get; private set; }

        public LaserpointerState CurrentLaserpointerState => this.laserpointerState;

        /// <summary>
        /// World units the cat has travelled during the timed round; reset to 0 by the None state
        /// and by Cancel.
        /// </summary>
        public float DistanceCovered { get; set; } = 0;

        public int ObjectsHit { get; set; } = 0;

        public float GameDuration => this.gameDuration;

        /// <summary>
        /// Can go slightly negative on the last timer frame, and grows whenever an object is hit.
        /// </summary>
        public float GameTimeLeft => this.gameTimeLeft;

        public float ObjectForceMultiplier => this.objectForceMultiplier;

        #endregion

        /// <summary>
        /// Starts at None; SetLaserpointerState ignores requests for the current state, so entering
        /// the same state twice has no side effects.
        /// </summary>
        private LaserpointerState laserpointerState = LaserpointerState.None;

        /// <summary>
        /// Live spawned objects, created lazily in OnEnter. A hit object is removed before it
        /// fades, so teardown never returns it to the pool a second time.
        /// </summary>
        private List<LaserpointerObject> laserpointerObjectInstances;

        /// <summary>
        /// Coroutine handles are kept so KillCoroutines can stop them; each coroutine clears its
        /// own handle when it finishes normally.
        /// </summary>
        private Coroutine countdownCoroutineInstance = null;

        private Coroutine startSequenceCoroutine = null;

        private Coroutine durationTimerCoroutineInstance = null;

        private float gameTimeLeft = 0.0f;

        #region Play State Methods

        /// <summary>
        /// Reference point for distance tracking; seeded in Initialize and moved forward each timer
        /// frame in which the cat has moved.
        /// </summary>
        private Vector3 lastCatPosition;

        #endregion

        public override MiniGameType MiniGameType => MiniGameType.PlayLaserpointer;

        public override CatToyType ToyType => CatToyType.Laserpointer;

        /// <summary>
        /// Tears the session down: resets state, releases the camera, returns every live object to
        /// the pool, stops coroutines, then hands over to the base exit.
        /// </summary>
        public override void OnExit(IMiniGame target = null)
        {
            // Switching to None first means fade callbacks of objects already hit will not respawn
            // new ones, because they check for None and Finished.
            this.SetLaserpointerState(LaserpointerState.None);

            MonoBehaviourSingleton<IsometricCamera>.Instance.SetTarget(null);

            int objectCount = this.laserpointerObjectInstances.Count;

            if (objectCount > 0)
            {
                for (int i = objectCount - 1; i >= 0; i--)
                {
                    GameObjectPool.ReturnToPool(this.laserpointerObjectInstances[i].cachedGameObject);
                }

                this.laserpointerObjectInstances.Clear();
            }

            // Needed even after the None switch, because SetLaserpointerState does nothing (and
            // kills nothing) if the state was already None.
            this.KillCoroutines();

            base.OnExit(target);
        }

        /// <summary>
        /// onCompleted is not forwarded to the base; it runs here once the camera follows the cat.
        /// </summary>
        public override void Initialize(Camera targetCamera, Transform catAttachNode, Action onCompleted = null)
        {
            base.Initialize(targetCamera, catAttachNode);

            MonoBehaviourSingleton<IsometricCamera>.Instance.SetTarget(this.cachedTarget.cachedTransform);
            // Runs the camera's Update directly, so it processes the new target now instead of
            // waiting for its next frame.
            MonoBehaviourSingleton<IsometricCamera>.Instance.Update();

            // Without this, the first timer frame would add the distance from a stale position.
            this.lastCatPosition = this.cachedTarget.cachedTransform.position;

            onCompleted?.Invoke();
        }

        /// <summary>
        /// For each object, picks a random owned laserpointer item, places its prefab under the
        /// playroom and wires the hit callback that extends time and respawns.
        /// </summary>
        private void SpawnObjects(int amount = 1)
        {
            Playroom playRoom = UnityEngine.Object.FindObjectOfType<Playroom>();

            for (int i = 0; i < amount; i++)
            {
                // Precondition: the player owns at least one LaserpointerItem, since
                // Random.Range(0, 0) returns 0 and indexing an empty list throws; every owned item
                // of this type is cast to LaserpointerItem.
                List<MiniGameItem> miniGameItems = LocalPlayer.Instance.Record.GetOwnedItems(MiniGameItemType.LaserpointerItem);

                // The integer Random.Range excludes its upper bound, so with three owned items
                // itemIndex is 0, 1 or 2.
                int itemIndex = UnityEngine.Random.Range(0, miniGameItems.Count);

                LaserpointerItem item = (LaserpointerItem)miniGameItems[itemIndex];

                Vector3 spawnPosition = FindObjectSpawnPosition(playRoom);

                GameObject laserpointerObjectGo = GameObjectPool.Instantiate(item.ObjectPrefab, playRoom.cachedTransform, spawnPosition);

                LaserpointerObject laserObject = laserpointerObjectGo.GetComponent<LaserpointerObject>();

                // Closure over item and laserObject, so each spawned object awards its own item's
                // BonusTime.
                laserObject.onHitItem = () =>
                {
                    if (this.objectHitSound)
                    {
                        AudioManager.Play(this.objectHitSound);
                    }

                    this.gameTimeLeft += item.BonusTime;

                    this.ObjectsHit++;

                    this.OnMiniGameTimeUpdate?.Invoke();
                    this.OnObjectHit?.Invoke(item.BonusTime);

                    // Removed now, before the fade finishes, so the Finished state and the
                    // teardown loops skip it.
                    this.laserpointerObjectInstances.Remove(laserObject);

                    laserObject.Fade(() =>
                    {
                        GameObjectPool.ReturnToPool(laserObject.cachedGameObject);

                        // A replacement spawns only while the round is still running; after
                        // Finished or a cancel the faded object just goes back to the pool.
                        if (this.CurrentLaserpointerState != LaserpointerState.None && this.CurrentLaserpointerState != LaserpointerState.Finished)
                        {
                            this.SpawnObjects(1);
                        }
                    });
                };


                this.laserpointerObjectInstances.Add(laserObject);
            }
        }

        /// <summary>
        /// Tries random points on the playroom's XZ plane: radius 9 first, radius 8 on retries, at
        /// most 20 retries. A point is rejected if it is not within 0.1 of the "Playroom" navmesh
        /// area, if a Cat or LaserpointerObject collider lies within 2 units, or if it is within
        /// sqrt(2) (about 1.41) of the room centre.
        /// </summary>
        private static Vector3 FindObjectSpawnPosition(Playroom playRoom)
        {
            Vector2 spawnRandom = UnityEngine.Random.insideUnitCircle * 9.0f;

            Vector3 spawnPosition = playRoom.cachedTransform.position + new Vector3(spawnRandom.x, 0.0f, spawnRandom.y);

            NavMeshHit navMeshSpawnPosition = new NavMeshHit();

            const int failLimit = 20;

            int failCounter = 0;

            // Navmesh area index shifted into a bitmask, e.g. area 3 gives 1 << 3 = 8.
            int playroomMask = 1 << NavMesh.GetNavMeshLayerFromName("Playroom");

            while (failCounter < failLimit && 
                  (!NavMesh.SamplePosition(spawnPosition, out navMeshSpawnPosition, 0.1f, playroomMask) ||
                   Physics.OverlapSphere(spawnPosition, 2.0f, LayerMask.GetMask("Cat", "LaserpointerObject")).Length > 0 ||
                   spawnRandom.sqrMagnitude < 2.0f))
            {
                // Each rejected candidate is drawn yellow in the Scene view for 10 seconds; the
                // final choice is drawn green.
                Debug.DrawLine(playRoom.cachedTransform.position, spawnPosition, Color.yellow, 10.0f);

                failCounter++;

                spawnRandom = UnityEngine.Random.insideUnitCircle * 8f;

                spawnPosition = playRoom.cachedTransform.position + new Vector3(spawnRandom.x, 0.0f, spawnRandom.y);
            }

            // Uses the navmesh-snapped point when the last sample hit; otherwise falls back to the
            // room centre.
            if (navMeshSpawnPosition.hit)
            {
                spawnPosition = navMeshSpawnPosition.position;
            }
            else
            {
                spawnPosition = playRoom.cachedTransform.position;
            }

            Debug.DrawLine(playRoom.cachedTransform.position, spawnPosition, Color.green, 10.0f);

            return spawnPosition;
        }

        /// <summary>
        /// The object list must exist before StartLaserpointerGame, which switches to None; later
        /// Finished, hits and teardown all touch the list.
        /// </summary>
        public override void OnEnter(object context = null, Action onCompleted = null)
        {
            base.OnEnter(context, onCompleted);

            if(this.laserpointerObjectInstances == null)
            {
                this.laserpointerObjectInstances = new List<LaserpointerObject>();
            }

            this.StartLaserpointerGame(this.cachedTarget.Record, onCompleted);
        }

        /// <summary>
        /// Entering Start is what launches the countdown coroutine.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            this.SetLaserpointerState(LaserpointerState.Start);
        }

        protected override void OnCanceled()
        {
            base.OnCanceled();

            this.SetLaserpointerState(LaserpointerState.None);
        }

        /// <summary>
        /// Same teardown as OnExit, but it stops coroutines and zeroes the counters explicitly
        /// first, in case the state is already None and the switch below does nothing.
        /// </summary>
        public override void Cancel(Action<IMiniGame> onCanceled = null)
        {
            this.KillCoroutines();

			DistanceCovered = 0f;
			ObjectsHit = 0;

            this.SetLaserpointerState(LaserpointerState.None);

            int objectCount = this.laserpointerObjectInstances.Count;

            if (objectCount > 0)
            {
                for (int i = objectCount - 1; i >= 0; i--)
                {
                    GameObjectPool.ReturnToPool(this.laserpointerObjectInstances[i].cachedGameObject);
                }

                this.laserpointerObjectInstances.Clear();
            }

            MonoBehaviourSingleton<IsometricCamera>.Instance.SetTarget(null);

            base.Cancel(onCanceled);
        }

        /// <summary>
        /// Sets Countdown, waits for the tutorial mentor message to be dismissed when on the
        /// laserpointer tutorial step, then counts down per frame. Once the value is negative it
        /// spawns the objects and runs onComplete. At 60 fps, 3.0 seconds takes about 181 frames.
        /// </summary>
        private IEnumerator StartCountdown(float time, Action onComplete)
        {
            this.CurrentCountdown = time;

            this.SetLaserpointerState(LaserpointerState.Countdown);

            if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Laserpointer)
            {
                bool tutorial = true;

                MonoBehaviourSingleton<UI.UIMentorMessageBox>.Instance.Show(Localizer.Get("Tutorial.Message.Fun.5").Substitute("{CATNAME}", Localizer.Get("Cat.Name.Female.25")), 1, false, ()=> { tutorial = false; });

                // Polls once per frame until the message box's close callback clears the flag.
                while (tutorial)
                {
                    yield return null;
                }
            }

            while (this.CurrentCountdown >= 0.0f)
            {
                this.CurrentCountdown -= Time.deltaTime;

                this.OnCountDown?.Invoke(this.CurrentCountdown);

                yield return 0;
            }

            this.SpawnObjects(objectAmount);

            // Cleared before onComplete, so KillCoroutines never kills a coroutine that has
            // already finished.
            this.countdownCoroutineInstance = null;

            onComplete?.Invoke();
        }

        /// <summary>
        /// Accepted only in Idle or Moving, so taps during the countdown or after Finished are
        /// ignored. A tap while Moving retargets the cat, and arrival returns it to Idle.
        /// </summary>
        public void MoveToPoint(Vector3 point)
        {
            if (this.laserpointerState == LaserpointerState.Idle || this.laserpointerState == LaserpointerState.Moving)
            {
                if (this.laserpointerState == LaserpointerState.Idle)
                {
                    this.SetLaserpointerState(LaserpointerState.Moving);
                }

                this.cachedTarget.MoveToPoint(point, false, false, ()=>
                                                                   {
                                                                       this.HandleReachedMoveTarget();
                                                                   });
            }
        }

        /// <summary>
        /// Adds time like a hit does, but raises no OnMiniGameTimeUpdate.
        /// </summary>
        public void AddBonusGameTime(float bonusTime)
        {
            this.gameTimeLeft += bonusTime;
        }

        /// <summary>
        /// Used after a failed tutorial round: closes the menu, clears objects and coroutines, then
        /// behind the shutter mask re-initializes with the playroom's laserpointer camera and
        /// attach node. After the mask hides, it re-enters and calls the inherited Start.
        /// </summary>
        private void RestartLaserpointer()
        {
            MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu(nameof(MiniGamePlayLaserpointer), (m) =>
            {
                this.SetLaserpointerState(LaserpointerState.None);

                int objectCount = this.laserpointerObjectInstances.Count;

                if (objectCount > 0)
                {
                    for (int i = objectCount - 1; i >= 0; i--)
                    {
                        GameObjectPool.ReturnToPool(this.laserpointerObjectInstances[i].cachedGameObject);
                    }

                    this.laserpointerObjectInstances.Clear();
                }

                this.KillCoroutines();

                MonoBehaviourSingleton<UI.UIShutterMask>.Instance.Show(null, () =>
                {
                    Playroom playRoom = UnityEngine.Object.FindObjectOfType<Playroom>();

                    this.Initialize(playRoom.LaserpointerCamera, playRoom.CatAttachNodeLaserpointer);

                    MonoBehaviourSingleton<UI.UIShutterMask>.Instance.Hide(() =>
                    {
                        this.OnEnter(this, () => { Start(); });
                    });
                });
            });
        }

        /// <summary>
        /// Resets to None (clearing counters and coroutines) and then checks the setup result;
        /// errors are bit flags, so both messages can be logged for one result.
        /// </summary>
        private void StartLaserpointerGame(CatRecord cat, Action onCompleted)
        {
            this.SetLaserpointerState(LaserpointerState.None);

            LaserpointerError error = this.InitializeLaserpointer();

            if (error != LaserpointerError.None)
            {
                if ((error & LaserpointerError.MissingCamera) == LaserpointerError.MissingCamera)
                {
                    Debug.LogError("Laserpointer Camera can not be found, please add one to the scene!");
                }

                if ((error & LaserpointerError.MissingCat) == LaserpointerError.MissingCat)
                {
                    Debug.LogError("Cat could not be spawned!");
                }
            }

            onCompleted?.Invoke();
        }

        private LaserpointerError InitializeLaserpointer()
        {
            return LaserpointerError.None;
        }

        /// <summary>
        /// Arrival after the round has finished must not pull the state back to Idle.
        /// </summary>
        private void HandleReachedMoveTarget()
        {
            if (this.laserpointerState != LaserpointerState.Finished)
            {
                this.SetLaserpointerState(LaserpointerState.Idle);
            }
        }

        /// <summary>
        /// Flags ToTired when the cat's energy plus the energy change would go below zero, e.g.
        /// energy 5 with a change of -10 gives -5.
        /// </summary>
        public MiniGameStartError CanRestart()
        {
            MiniGameStartError error = MiniGameStartError.None;

            MiniGameCatPropertiesChange propertyChanges = this.GetValueChanges();

            if (this.cachedTarget.Record.Energy + propertyChanges.GetValue(CatPropertyType.Energy) < 0)
            {
                error |= MiniGameStartError.ToTired;
            }

            return error;
        }

        /// <summary>
        /// Same energy rule as CanRestart, applied to the given target; a null cat skips the check,
        /// and a target that is not a CatAgent fails the cast.
        /// </summary>
        public override MiniGameStartError CheckStart(IMiniGameTarget target, object context = null)
        {
            MiniGameStartError error = MiniGameStartError.None;

            CatAgent cat = (CatAgent)target;

            MiniGameCatPropertiesChange propertyChanges = this.GetValueChanges();

            if (cat && cat.Record.Energy + propertyChanges.GetValue(CatPropertyType.Energy) < 0)
            {
                error |= MiniGameStartError.ToTired;
            }

            return error;
        }

        /// <summary>
        /// Waits one frame, then opens the menu registered under this class's name.
        /// </summary>
        protected override IEnumerator StartSequence(Action onCompleted)
        {
            yield return null;

            MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu(nameof(MiniGamePlayLaserpointer));

            onCompleted?.Invoke();
        }

        #region New Play Methods
        /// <summary>
        /// Counts gameTimeLeft down per frame while hits may raise it, e.g. 30 s plus two 5 s
        /// bonuses lasts about 40 s. Each frame it also adds the straight-line distance the cat
        /// moved since the previous frame.
        /// </summary>
        protected IEnumerator StartGameTimer(Action onComplete)
        {
            this.gameTimeLeft = this.gameDuration;

            while (this.gameTimeLeft >= 0.0f)
            {
                this.gameTimeLeft -= Time.deltaTime;

                Vector3 currentPosition = this.cachedTarget.cachedTransform.position;
                if (currentPosition != this.lastCatPosition)
                {
                    this.DistanceCovered += Vector3.Distance(this.lastCatPosition, currentPosition);
                    this.lastCatPosition = currentPosition;
                }

                this.OnMiniGameTimeUpdate?.Invoke();

                yield return 0;
            }

            // Handle is cleared before onComplete, which switches to Finished.
            this.durationTimerCoroutineInstance = null;
            onComplete?.Invoke();
        }

        /// <summary>
        /// Applies side effects only on an actual change: None resets counters and coroutines,
        /// Start chains countdown, timer and Idle, and Finished runs the result flow.
        /// </summary>
        private void SetLaserpointerState(LaserpointerState state)
        {
            if (state != this.laserpointerState)
            {
                this.laserpointerState = state;

                switch (this.laserpointerState)
                {
                    case LaserpointerState.None:
                        this.DistanceCovered = 0;
                        this.ObjectsHit = 0;
                        this.KillCoroutines();
                        break;

                    case LaserpointerState.Start:
                        if (this.countdownCoroutineInstance != null)
                        {
                            this.countdownCoroutineInstance.KillCoroutine();
                        }

                        // Any earlier countdown is killed first. When the countdown ends, any
                        // running timer is replaced, and the timer's end sets Finished.
                        this.countdownCoroutineInstance = Coroutine.Create(this.StartCountdown(3.0f, () =>
                        {
                            if (this.durationTimerCoroutineInstance != null)
                            {
                                this.durationTimerCoroutineInstance.KillCoroutine();
                            }

                            this.durationTimerCoroutineInstance = Coroutine.Create(this.StartGameTimer(() =>
                            {
                                this.SetLaserpointerState(LaserpointerState.Finished);
                            }));

                            // Set after the timer exists, so MoveToPoint starts accepting taps
                            // only once time is running.
                            this.SetLaserpointerState(LaserpointerState.Idle);
                        }));
                        break;
                    case LaserpointerState.Idle:
                        break;
                    case LaserpointerState.Moving:
                        break;
                    // Remaining objects disappear but stay in the list until OnExit returns them
                    // to the pool. On the laserpointer tutorial step, fewer than 4 hits shows a
                    // fail message and restarts; otherwise the results dialog is shown.
                    case LaserpointerState.Finished:
                        {
                            int objectCount = this.laserpointerObjectInstances.Count;

                            for (int i = objectCount - 1; i >= 0; i--)
                            { 
                                this.laserpointerObjectInstances[i].Disappear();
                            }

                            if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Laserpointer && this.ObjectsHit < 4)
                            {
                                MonoBehaviourSingleton<UI.UIMentorMessageBox>.Instance.Show(Localizer.Get("Tutorial.Message.Fun.Laserpointer.Fail"), 1, false, ()=> { this.RestartLaserpointer(); });
                            }
                            else
                            {
                                // Captured before the menu closes and reused in the dialog's close
                                // callback.
                                MiniGameCatPropertiesChange propertyValueChanges = this.GetValueChanges();

                                MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu(nameof(MiniGamePlayLaserpointer), (m) =>
                                {
                                    string dialogMessageTitle = Localizer.Get(this.dialogTitle.LocaID);
                                    dialogMessageTitle = dialogMessageTitle.Substitute("{MINIGAMETYPE}", MiniGameManager.GetLocalizedTargetTypeName(this.MiniGameType));

                                    // Any hit at all selects the finish message; zero hits selects
                                    // the failed message.
                                    string localizedMessage = Localizer.Get(this.ObjectsHit > 0 ? this.dialogFinishMessage.LocaID : this.dialogFailedMessage.LocaID);

                                    localizedMessage = localizedMessage.Substitute(new Dictionary<string, string>
                                    {
                                        { "{DISTANCE}", this.DistanceCovered.ToStringCulture(2) },
                                        { "{TARGETAMOUNT}", this.perfectGameObjects.IntToStringCulture() },
                                        { "{AMOUNT}", this.ObjectsHit.ToString() },
                                        { "{CATNAME}", this.cachedTarget.Record.GetLocalizedName() }
                                    });

                                    this.ParentMiniGame.PlaySubMiniGameFinishedSound(ObjectsHit > 0);

                                    MonoBehaviourSingleton<UI.UIMessageBox>.Instance.Show(dialogMessageTitle, localizedMessage, false, false,
                                                                                          () =>
                                                                                          {
                                                                                              // Fun scaled by hit ratio, e.g. a change of 20 with
                                                                                              // 4 of 9 hits gives 20 × 0.444 ≈ 8.89, truncated to
                                                                                              // 8 by the int cast below; the clamp keeps runs with
                                                                                              // extra hits at the full value.
                                                                                              float fun = propertyValueChanges.GetValue(CatPropertyType.Fun) * Mathf.Clamp01(this.ObjectsHit / (float)this.perfectGameObjects);

                                                                                              // No matter how badly the cat performed, it should have at least the minimum fun increase on a tutorial run.
                                                                                              if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Laserpointer)
                                                                                              {
                                                                                                  fun = propertyValueChanges.GetValue(CatPropertyType.Fun);
                                                                                              }

                                                                                              // The scaled fun is set on the clone, so
                                                                                              // propertyValueChanges keeps its unscaled values.
                                                                                              MiniGameCatPropertiesChange valueChanges = propertyValueChanges.Clone();

                                                                                              valueChanges.SetValue(CatPropertyType.Fun, (int)fun);

                                                                                              // Distance is sent in hundredths, e.g. 12.345 units
                                                                                              // becomes 1235.
                                                                                              MonoBehaviourSingleton<GlobalQuestManager>.Instance.ProcessValueChange(GlobalQuestTargetType.LaserpointerTarget, Mathf.RoundToInt(DistanceCovered * 100), ObjectsHit, "Laserpointer Distance / Objects");

                                                                                              MiniGameCatPropertiesChange.ApplyValuesToCat(this.cachedTarget.Record, valueChanges, true, this.FavoriteToyUsed, () =>
                                                                                              {
                                                                                                  // The PlayMinigame quest step counts only for runs
                                                                                                  // that reach the perfect hit count.
                                                                                                  if (ObjectsHit >= perfectGameObjects)
                                                                                                  {
                                                                                                      MonoBehaviourSingleton<GlobalQuestManager>.Instance.ProcessValueChange(GlobalQuestTargetType.PlayMinigame, 1, (int)MiniGameType.PlayLaserpointer, nameof(MiniGameType.PlayLaserpointer));
                                                                                                  }

                                                                                                  if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Laserpointer)
                                                                                                  {
                                                                                                      MonoBehaviourSingleton<UI.UIMentorMessageBox>.Instance.Show(Localizer.Get("Tutorial.Message.Fun.6"), 2, false, () =>
                                                                                                        {
                                                                                                            // The tutorial step is advanced before Complete, so
                                                                                                            // the exit runs with the new step.
                                                                                                            MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.PlayFinished;
                                                                                                            this.Complete((miniGame) => { this.OnExit(); });
                                                                                                        });
                                                                                                  }
                                                                                                  else
                                                                                                  {
                                                                                                      this.Complete((miniGame) => { this.OnExit(); });
                                                                                                  }
                                                                                              });
                                                                                          });
                                });
                            }

                            break;
                        }

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Waits a certain time and then executes the onComplete callback. You must retain a reference to the coroutine in order to cancel it later, or you may kill it with the coroutine extension method.
        /// </summary>
        /// <param name="time">The callbacks will be invoked after this amount of time has passed.</param>
        /// <param name="onComplete">The callback, invoked after the specified time has passed.</param>
        private IEnumerator WaitAndExecute(float time, Action onComplete = null)
        {
            // Waits in scaled game time, so a paused or slowed time scale delays the callback.
            yield return new WaitForSeconds(time);

            onComplete?.Invoke();
        }

        /// <summary>
        /// Kills each running coroutine and nulls its handle, so repeated calls, as OnExit and
        /// Cancel make, do no further work.
        /// </summary>
        private void KillCoroutines()
        {
            if (this.durationTimerCoroutineInstance != null)
            {
                this.durationTimerCoroutineInstance.KillCoroutine();

                this.durationTimerCoroutineInstance = null;
            }

            if (this.startSequenceCoroutine != null)
            {
                this.startSequenceCoroutine.KillCoroutine();

                this.startSequenceCoroutine = null;
            }

            if (this.countdownCoroutineInstance != null)
            {
                this.countdownCoroutineInstance.KillCoroutine();

                this.countdownCoroutineInstance = null;
            }
        }



        #endregion
    }
}
