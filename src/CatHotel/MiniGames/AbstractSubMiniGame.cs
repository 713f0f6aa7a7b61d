/*
 * Base for a sub-game played inside a MiniGamePlay against one cat target of type T, tracking a
 * MiniGameState and a pause flag and reporting each state change through OnStateChanged. A caller
 * sets the target with SetTarget, places camera and cat with Initialize, then calls Start, which
 * notifies the target and runs the subclass's StartSequence as a coroutine; only if that coroutine
 * ends without being killed does OnStart switch to Running. Complete and Cancel pass through
 * Completed or Canceled back to None and notify the target, while OnExit and cancellation hand
 * control back through ParentMiniGame.SubMiniGameFinished.
 */
using UnityEngine;
using System;
using System.Collections;
using elbeRo.Localization;

namespace CatHotel.MiniGames
{
    [Serializable]
    public abstract class AbstractSubMiniGame<T> : IMiniGame, IPausable, IReset where T : CatAgent
    {
        /// <summary>
        /// Targets the event's backing field, so subscribed handlers are not serialized with the
        /// object.
        /// </summary>
        [field: NonSerialized]
        public event Action<IMiniGame> OnStateChanged;

        [SerializeField]
        protected LocalizationSelector dialogTitle = new LocalizationSelector("MiniGamePlay.Dialog");

        [SerializeField]
        protected LocalizationSelector dialogFinishMessage = new LocalizationSelector("MiniGamePlay.Dialog");

        [SerializeField]
        protected LocalizationSelector dialogFailedMessage = new LocalizationSelector("MiniGamePlay.Dialog");

        /// <summary>
        /// The current target as T, refreshed by SetTarget; null when no target is set or the
        /// target is not a T, so Initialize and FavoriteToyUsed need a T target first.
        /// </summary>
        protected T cachedTarget;

        protected Action onShutterComplete;

        public MiniGamePlay ParentMiniGame { get; set; }

        public virtual CatToyType ToyType
        {
            get { return CatToyType.None; }
        }

        public bool IsPaused { get; private set; }
        public MiniGameState CurrentState { get { return this.currentState; } }
        public IMiniGameTarget Target { get; private set; }

        public bool IsRunning
        {
            get
            {
                return this.currentState == MiniGameState.Running && !this.IsPaused;
            }
        }

        public virtual bool CanPet
        {
            get { return true; }
        }

        public virtual MiniGameType MiniGameType
        {
            get
            {
                return MiniGameType.None;
            }
        }

        /// <summary>
        /// Compares the cat's favorite toy with this game's ToyType, which subclasses set by
        /// overriding ToyType; read by Complete and GetValueChanges.
        /// </summary>
        protected bool FavoriteToyUsed
        {
            get
            {
                var toyType = this.cachedTarget.Record.FavoriteToy;

                if (this.ToyType == toyType)
                {
                    return true;
                }

                return false;
            }
        }

        public virtual MiniGameStartError CheckStart(IMiniGameTarget target, object context = null)
        {
            return MiniGameStartError.None;
        }

        /// <summary>
        /// The cat is warped through cachedTarget to the attach node's position and rotation, so
        /// SetTarget must come first; onCompleted runs synchronously before returning.
        /// </summary>
        public virtual void Initialize(Camera targetCamera, Transform catAttachNode, Action onCompleted = null)
        {
            MonoBehaviourSingleton<IsometricCamera>.Instance.ApplyCamera(targetCamera);
            this.cachedTarget.Warp(catAttachNode.position, catAttachNode.rotation);

            if (onCompleted != null)
            {
                onCompleted();
            }
        }

        public virtual void OnEnter(object context = null, Action onCompleted = null)
        {
            if (onCompleted != null)
            {
                onCompleted();
            }
        }

        private Coroutine startSequenceCoroutine;

        /// <summary>
        /// Killing the start sequence first keeps OnStart from firing after exit; clearing the
        /// target then notifies the old one before control returns to the parent.
        /// </summary>
        public virtual void OnExit(IMiniGame target = null)
        {
            if (this.startSequenceCoroutine != null)
            {
                this.startSequenceCoroutine.KillCoroutine();
                this.startSequenceCoroutine = null;
            }

            this.SetTarget(null);
            this.ParentMiniGame.SubMiniGameFinished(this.onShutterComplete);
        }

        /// <summary>
        /// The target is told first, then StartSequence runs with no callback. The handler checks
        /// wasKilled so a sequence stopped by OnExit or Cancel never reaches OnStart, and clears
        /// the field before OnStart so nothing is left to kill.
        /// </summary>
        public void Start()
        {
            this.Target.OnMiniGameStarted(this);

            this.startSequenceCoroutine = Coroutine.Create(this.StartSequence(null), true);

            this.startSequenceCoroutine.OnJobComplete += (wasKilled) =>
            {
                if (!wasKilled)
                {
                    this.startSequenceCoroutine = null;
                    this.OnStart();
                }
            };
        }

        protected abstract IEnumerator StartSequence(Action onCompleted);

        public virtual void Update()
        {
            
        }

        public virtual void FixedUpdate()
        {
            
        }

        public virtual void LateUpdate()
        {

        }

        /// <summary>
        /// Complete and valid the mini-game (if favorite toy used, then report it to the global quests)
        /// </summary>
        /// <param name="onCompleted">Event called when completed.</param>
        public virtual void Complete(Action<IMiniGame> onCompleted = null)
        {
            // OnStateChanged fires twice, with Completed here and None from OnCompleted; the
            // caller's onCompleted runs only after the target has been notified.
            if (FavoriteToyUsed)
            {
                MonoBehaviourSingleton<GlobalQuestManager>.Instance.ProcessValueChange(GlobalQuestTargetType.PlayFavoriteToy, 1, 0, "Favorite toy used");
            }

            this.SetState(MiniGameState.Completed);
            this.OnCompleted();

            if (onCompleted != null)
            {
                onCompleted(this);
            }
        }

        public virtual void Cancel(Action<IMiniGame> onCanceled = null)
        {
            // Stops a start sequence still running so OnStart cannot fire after the cancel.
            if (this.startSequenceCoroutine != null)
            {
                this.startSequenceCoroutine.KillCoroutine();
                this.startSequenceCoroutine = null;
            }

            this.SetState(MiniGameState.Canceled);
            this.OnCanceled();

            if (onCanceled != null)
            {
                onCanceled(this);
            }
        }

        protected virtual void OnCanceled()
        {
            this.SetState(MiniGameState.None);
            this.Target.OnMiniGameCanceled(this);
            this.ParentMiniGame.SubMiniGameFinished(this.onShutterComplete);
        }

        /// <summary>
        /// Unlike OnCanceled, this leaves ParentMiniGame.SubMiniGameFinished to OnExit.
        /// </summary>
        protected virtual void OnCompleted()
        {
            this.SetState(MiniGameState.None);
            this.Target.OnMiniGameCompleted(this);
        }

        /// <summary>
        /// From Start's handler the field is already null; if a subclass calls this earlier, the
        /// running sequence is killed, so its handler sees wasKilled and does not call OnStart
        /// again.
        /// </summary>
        protected virtual void OnStart()
        {
            if (this.startSequenceCoroutine != null)
            {
                this.startSequenceCoroutine.KillCoroutine();
                this.startSequenceCoroutine = null;
            }

            this.SetState(MiniGameState.Running);
        }

        protected virtual MiniGameCatPropertiesChange GetValueChanges()
        {
            return this.FavoriteToyUsed ? this.ParentMiniGame.FavoriteToyValueChanges : this.ParentMiniGame.ValueChanges;
        }

        public C GetTarget<C>() where C : class, IMiniGameTarget
        {
            return this.Target as C;
        }

        /// <summary>
        /// The outgoing target is told through OnMiniGameTarget before being replaced; passing null
        /// clears both Target and cachedTarget, as OnExit and DoReset do.
        /// </summary>
        public virtual void SetTarget(IMiniGameTarget target)
        {
            if (this.Target != null)
            {
                this.Target.OnMiniGameTarget(this);
            }

            this.Target = target;
            this.cachedTarget = this.GetTarget<T>();
        }

        /// <summary>
        /// Returns true only when the flag actually changes, so a second Pause returns false;
        /// Continue mirrors this.
        /// </summary>
        public virtual bool Pause()
        {
            if (!this.IsPaused)
            {
                this.IsPaused = true;
                return true;
            }

            return false;
        }

        public virtual bool Continue()
        {
            if (this.IsPaused)
            {
                this.IsPaused = false;
                return true;
            }

            return false;
        }

        public virtual void DoReset()
        {
            this.SetTarget(null);
        }

        /// <summary>
        /// Every state change goes through here; the field is written before the event fires, so
        /// handlers reading CurrentState see the new value.
        /// </summary>
        private void SetState(MiniGameState state)
        {
            this.currentState = state;

            if (this.OnStateChanged != null)
            {
                this.OnStateChanged(this);
            }
        }

        private MiniGameState currentState;
    }
}
