/*
 * Shows one trick target in the teaser mini game as a small state machine of None, Active,
 * Succeeded and Failed. The state decides which pooled particle effects and which hook or fail
 * icon are shown. Activate only switches between None and Active, so after Succeed or Fail it is
 * ignored until DoReset goes back to None. Succeed and Fail replace any earlier finish effect with
 * a freshly played one. The looping active effect exists only while the state is Active and the
 * component is enabled.
 */
using UnityEngine;

namespace CatHotel.UI
{
    [AddComponentMenu("CatHotel/UI/MiniGame/Teaser/Trick Target")]
    public sealed class UITeaserTrickTarget : CachedMonoBehaviour, IReset
    {
        private enum State
        {
            None,
            Failed,
            Succeeded,
            Active,
        }

        [SerializeField]
        private GameObject hookIcon;

        [SerializeField]
        private GameObject failIcon;

        [SerializeField, Header("Effects")]
        private GameObject successEffect;

        [SerializeField]
        private GameObject failEffect;

        [SerializeField]
        private GameObject activeEffect;

        /// <summary>
        /// Starts as None; OnEnable reapplies whatever value is stored here.
        /// </summary>
        private State state = State.None;

        private GameObject activeEffectInstance;
        private GameObject finishEffectInstance;

        protected override void OnEnable()
        {
            base.OnEnable();

            // Reapplying Active here spawns a new active effect, since OnDisable returned the
            // previous one.
            SetState(state);
        }

        /// <summary>
        /// Only the looping active effect is returned here; a finish effect stays until the state
        /// goes back to None or another finish effect replaces it.
        /// </summary>
        private void OnDisable()
        {
            DisableActiveEffect();
        }

        /// <summary>
        /// Ignored in Succeeded and Failed. Passing false from Active returns to None, which also
        /// returns any finish effect.
        /// </summary>
        public void Activate(bool activate)
        {
            if (state == State.Active || state == State.None)
            {
                if (activate)
                {
                    SetState(State.Active);
                }
                else
                {
                    SetState(State.None);
                }
            }
        }

        public void Succeed()
        {
            if (successEffect)
            {
                // An earlier success or fail effect is returned before the new one replaces it.
                DisableFinishEffect();
                finishEffectInstance = GameObjectPool.Instantiate(successEffect, cachedTransform, cachedTransform.position);
                // Play(true) also starts the particle systems on child objects.
                finishEffectInstance.particleSystem.Play(true);
            }
            SetState(State.Succeeded);
        }

        public void Fail()
        {
            if (failEffect)
            {
                DisableFinishEffect();
                finishEffectInstance = GameObjectPool.Instantiate(failEffect, cachedTransform, cachedTransform.position);
                finishEffectInstance.particleSystem.Play(true);
            }
            SetState(State.Failed);
        }

        /// <summary>
        /// Each icon is shown only in its result state, so both icons are hidden in None and
        /// Active.
        /// </summary>
        public void UpdateData()
        {
            NGUITools.SetActive(hookIcon, state == State.Succeeded);
            NGUITools.SetActive(failIcon, state == State.Failed);
        }

        #region IReset implementation
        
        public void DoReset()
        {
            SetState(State.None);
            UpdateData();
        }

        #endregion

        private void DisableActiveEffect()
        {
            if (activeEffectInstance)
            {
                GameObjectPool.ReturnToPool(activeEffectInstance);
                activeEffectInstance = null;
            }
        }

        private void DisableFinishEffect()
        {
            if (finishEffectInstance)
            {
                GameObjectPool.ReturnToPool(finishEffectInstance);
                finishEffectInstance = null;
            }
        }

        /// <summary>
        /// The field is set before effects change, so UpdateData sees the new state. Succeeded and
        /// Failed only drop the active effect, leaving the finish effect spawned by Succeed or
        /// Fail. A missing active prefab logs a warning, but the state still becomes Active.
        /// </summary>
        private void SetState(State state)
        {
            this.state = state;
            switch (state)
            {
                case State.None:
                    {
                        DisableActiveEffect();
                        DisableFinishEffect();
                    }
                    break;
                case State.Active:
                    {
                        // A repeated Activate(true) returns the old instance first, so at most one
                        // active effect exists.
                        DisableActiveEffect();

                        if (activeEffect)
                        {
                            activeEffectInstance = GameObjectPool.Instantiate(activeEffect, cachedTransform, cachedTransform.position);
                        }
                        else
                        {
                            Debug.LogWarning("Active clicker count effect is not assigned", this);
                        }
                    }
                    break;
                case State.Failed:
                    {
                        DisableActiveEffect();
                    }
                    break;
                case State.Succeeded:
                    {
                        DisableActiveEffect();
                    }
                    break;
            }
            UpdateData();
        }
    }
}
