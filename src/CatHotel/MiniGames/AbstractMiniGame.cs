/*
 * Runs the shared life cycle of a mini-game: it tracks a state (None, Running, Canceled,
 * Completed), a pause flag and a target, and raises OnStateChanged on every state change. Start
 * informs the target, then runs the subclass's StartSequence as a coroutine, and its completion
 * calls OnStart to enter Running. Cancel and Complete set Canceled or Completed, then the base
 * hooks return to None and notify the target, so listeners see two changes per ending. A target
 * must be set before Start, because Start and the base ending hooks call into Target.
 */
using System;
using System.Collections;
using UnityEngine;

namespace CatHotel.MiniGames
{
    [Serializable]
    public abstract class AbstractMiniGame<T> : IMiniGame, IPausable, IReset where T : class, IMiniGameTarget
    {
        [Header("Audio")]
        [SerializeField] protected AudioObject successAudio;
        [SerializeField] protected AudioObject failAudio;
        [SerializeField] protected AudioObject subgoalSucceededAudio;
        [SerializeField] protected AudioObject subgoalFailedAudio;

        [field: NonSerialized]
        public event Action<IMiniGame> OnStateChanged;

        public bool IsPaused { get; private set; } = false;
        public MiniGameState CurrentState => currentState;
        public IMiniGameTarget Target { get; private set; } = null;
        /// <summary>
        /// A paused game reports false here even though its state stays Running.
        /// </summary>
        public bool IsRunning { get => currentState == MiniGameState.Running && !IsPaused; }

        public virtual bool CanPet => true;
        public virtual MiniGameType MiniGameType => MiniGameType.None;

        private MiniGameState currentState = MiniGameState.None;

        /// <summary>
        /// Holds Target cast to T, refreshed by SetTarget; it is null when the target is not a T.
        /// </summary>
        protected T cachedTarget = null;

        /// <summary>
        /// Non-null only while the intro coroutine is pending; OnExit, Cancel, OnStart and the
        /// coroutine's own completion callback clear it.
        /// </summary>
        private Coroutine startSequenceCoroutine = null;

        #region Interface Implementation
        public virtual void OnEnter(object context = null, Action onCompleted = null)
        {
            onCompleted?.Invoke();
        }

        public virtual void OnExit(IMiniGame target = null)
        {
            if (startSequenceCoroutine != null)
            {
                startSequenceCoroutine.KillCoroutine();
                startSequenceCoroutine = null;
            }

            SetTarget(null);
        }

        public abstract MiniGameStartError CheckStart(IMiniGameTarget target, object context = null);

        public void Start()
        {
            Target.OnMiniGameStarted(this);
            // The callback clears the field before calling OnStart, so OnStart's kill check skips
            // a coroutine that has already finished.
            startSequenceCoroutine = Coroutine.Create(StartSequence(onCompleted: () =>
            {
                startSequenceCoroutine = null;
                OnStart();
            }), true);
        }
        
        public virtual void Update()
        {
        }

        public virtual void FixedUpdate()
        {
        }

        public virtual void LateUpdate()
        {
        }

        public void Cancel(Action<IMiniGame> onCanceled = null)
        {
            // Stops a pending intro so OnStart cannot fire after the cancel.
            if (startSequenceCoroutine != null)
            {
                startSequenceCoroutine.KillCoroutine();
                startSequenceCoroutine = null;
            }

            SetState(MiniGameState.Canceled);
            OnCanceled();
            onCanceled?.Invoke(this);
        }

        /// <summary>
        /// With the base OnCompleted, listeners see Completed and then None, and onCompleted runs
        /// after the target has been told.
        /// </summary>
        public void Complete(Action<IMiniGame> onCompleted = null)
        {
            SetState(MiniGameState.Completed);
            OnCompleted();
            onCompleted?.Invoke(this);
        }

        protected virtual void OnCanceled()
        {
            // Target is dereferenced here, so it must still be set when a cancel happens.
            SetState(MiniGameState.None);
            Target.OnMiniGameCanceled(this);
        }

        protected virtual void OnCompleted()
        {
            SetState(MiniGameState.None);
            Target.OnMiniGameCompleted(this);
        }

        protected virtual void OnStart()
        {
            if (startSequenceCoroutine != null)
            {
                startSequenceCoroutine.KillCoroutine();
                startSequenceCoroutine = null;
            }
            
            SetState(MiniGameState.Running);
        }

        public C GetTarget<C>() where C : class, IMiniGameTarget
        {
            return Target as C;
        }

        /// <summary>
        /// The outgoing target, if any, is notified before it is replaced; passing null only
        /// releases it and clears cachedTarget.
        /// </summary>
        public virtual void SetTarget(IMiniGameTarget target)
        {
            if (Target != null)
            {
                Target.OnMiniGameTarget(this);
            }

            Target = target;
            cachedTarget = GetTarget<T>();
        }

        /// <summary>
        /// Returns true only when the flag actually flips, so a second Pause returns false; the
        /// state itself is unchanged and only IsRunning reflects the pause.
        /// </summary>
        public virtual bool Pause()
        {
            if (!IsPaused)
            {
                IsPaused = true;
                return true;
            }

            return false;
        }

        public virtual bool Continue()
        {
            if (IsPaused)
            {
                IsPaused = false;
                return true;
            }

            return false;
        }
        #endregion

        #region Utility Methods
        public virtual void DoReset()
        {
            SetTarget(null);
        }

        /// <summary>
        /// Yields a Unity WaitForSeconds of the given time, then invokes the callback if one was
        /// given.
        /// </summary>
        private IEnumerator Wait(float time, Action onCompleted)
        {
            yield return new WaitForSeconds(time);
            onCompleted?.Invoke();
        }

        /// <summary>
        /// Implementations must invoke onCompleted when the intro ends, or OnStart never runs and
        /// the state never becomes Running.
        /// </summary>
        protected abstract IEnumerator StartSequence(Action onCompleted);

        private void SetState(MiniGameState state)
        {
            currentState = state;
            OnStateChanged?.Invoke(this);
        }

        /// <summary>
        /// Unity's object truth test skips playback when no clip asset is assigned in the
        /// inspector.
        /// </summary>
        protected void PlaySuccessAudio()
        {
            if (successAudio)
            {
                AudioManager.Play(successAudio, null);
            }
        }

        protected void PlayFailAudio()
        {
            if (failAudio)
            {
                AudioManager.Play(failAudio, null);
            }
        }

        protected void PlaySubGoalSucceededAudio()
        {
            if (subgoalSucceededAudio)
            {
                AudioManager.Play(subgoalSucceededAudio, null);
            }
        }

        protected void PlaySubGoalFailedAudio()
        {
            if (subgoalFailedAudio)
            {
                AudioManager.Play(subgoalFailedAudio, null);
            }
        }
        #endregion
    }
}
