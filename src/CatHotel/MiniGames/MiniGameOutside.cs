/*
 * Runs the outside mini game on a single cat. Entering puts the cat in the MiniGameOutside state,
 * and exiting returns it to Wander only if it is still in that state. Switching cats first sends
 * the current cat to Wander, then restarts this mini game through MiniGameManager on the
 * neighbour. CheckStart accepts every target, and the start sequence opens its menu and waits one
 * frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CatHotel.MiniGames
{
    [Serializable]
    public sealed class MiniGameOutside : AbstractCatMiniGame
    {
        public override void OnEnter(object context = null, Action onCompleted = null)
        {
            base.OnEnter ();

            this.cachedTarget.SetState (CatState.MiniGameOutside);

            if (onCompleted != null)
            {
                onCompleted ();
            }
        }

        public override void OnExit(IMiniGame target = null)
        {
            // A state set elsewhere during the mini game is not overwritten here.
            if (this.cachedTarget.CurrentCatState == CatState.MiniGameOutside)
            {
                this.cachedTarget.SetState (CatState.Wander);
            }

            base.OnExit (target);
        }

        public bool SelectNextCat()
        {
            var nextCat = this.cachedTarget.NextCat;
            if (nextCat)
            {
                this.cachedTarget.SetState (CatState.Wander);
                return this.SelectCat (nextCat);
            }

            return false;
        }

        public bool SelectPreviousCat()
        {
            var previousCat = this.cachedTarget.PreviousCat;
            if (previousCat)
            {
                this.cachedTarget.SetState (CatState.Wander);
                return this.SelectCat (previousCat);
            }

            return false;
        }

        /// <summary>
        /// A null cat returns false and starts nothing.
        /// </summary>
        public bool SelectCat(CatAgent cat)
        {
            if (cat)
            {
                MiniGameManager.Instance.StartMiniGame (MiniGameManager.GetMiniGame<MiniGameOutside> (), cat);
                return true;
            }

            return false;
        }

        public override MiniGameStartError CheckStart(IMiniGameTarget target, object context = null)
        {
            return MiniGameStartError.None;
        }

        /// <summary>
        /// The menu callback is null, so completion follows one frame later and does not wait for
        /// the activation to finish.
        /// </summary>
        protected override System.Collections.IEnumerator StartSequence(Action onCompleted)
        {
            MenuManager.Instance.ActivateMenu ("MiniGameOutside", null, MenuDeactivationType.Deactivate);

            yield return null;

            if (onCompleted != null)
            {
                onCompleted ();
            }
        }
    }
}
