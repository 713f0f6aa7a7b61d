/*
 * Plays a cat trick for a teaser. It uses the configured trick type, or picks one of five at
 * random when set to All, then reports a TeaserReactions quest event. It asks the target's
 * animation for a trigger hash and fires it on TeaserAnimator. A failed trick plays the target's
 * fail animation instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CatHotel.MiniGames
{
    [Serializable]
    public class TeaserTrick : AbstractTrick
    {
        /// <summary>
        /// Not serialized, so it must be assigned before the trick runs.
        /// </summary>
        public Animator TeaserAnimator
        {
            get;
            set;
        }
        [SerializeField]
        private TrickType trickType = TrickType.All;

        public TrickType TrickType
        {
            get
            {
                return this.trickType;
            }
        }

        protected override IEnumerator PerformTrickInternal()
        {
            TrickType trick = TrickType.None;

            if(this.trickType == TrickType.All)
            {
                // Range's upper bound is exclusive for ints, giving index 0 to 4, so each of the
                // five is equally likely.
                TrickType[] possibleTricks = new TrickType[]{ TrickType.Floor01, TrickType.Floor02, TrickType.Floor03, TrickType.Air01, TrickType.Air02};
                trick = possibleTricks[UnityEngine.Random.Range(0, possibleTricks.Length)];
            }
            else
            {
                trick = this.trickType;
            }

            // process quest
            GlobalQuestManager.Instance.ProcessValueChange(GlobalQuestTargetType.TeaserReactions, 1, (int)trick, trick.ToString());

            int animationHash = this.Target.Animation.EnableTeaserAnimation(trick);

            this.TeaserAnimator.SetTrigger(animationHash);

            // Returns after one frame, without waiting for the animation.
            yield return null;
        }

        protected override IEnumerator PerformFailInternal()
        {
            this.Target.Animation.Fail();
            yield return null;
        }
    }
}
