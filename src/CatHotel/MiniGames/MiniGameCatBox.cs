/*
 * Runs the mini game for one cat box. Entering selects the box and, unless the context is the pet
 * mini game UI, sends its cat into the box if it is not already there. Moving to a neighbouring
 * box restarts this same mini game through MiniGameManager on that box. The feeding, drinking and
 * cleaning handlers each find the cat's box by its id, turn the matching bonus into a one-entry
 * WellBeing change and apply it to the cat's record; feeding and drinking also set an energy bonus
 * flag. The start sequence waits for the menu activation callback before it reports completion.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CatHotel.MiniGames
{
    [Serializable]
    public sealed class MiniGameCatBox : AbstractMiniGame<CatBox>
    {
        /// <summary>
        /// base.OnEnter gets neither the context nor the callback. onCompleted runs synchronously
        /// at the end, whichever branch is taken.
        /// </summary>
        public override void OnEnter(object context = null, Action onCompleted = null)
        {
            base.OnEnter ();

            // A UIMiniGamePet context skips both the box selection and moving the cat.
            if (context == null || !(context is UI.UIMiniGamePet))
            {
                this.cachedTarget.OnSelectCatBox ();

                // These three states mean the cat is already in the box, entering it, or inside
                // this mini game, so EnterCatBox is not called again.
                if (this.cachedTarget.Cat &&
                    (this.cachedTarget.Cat.CurrentCatState != CatState.CatBox &&
                    this.cachedTarget.Cat.CurrentCatState != CatState.EnterCatBox &&
                    this.cachedTarget.Cat.CurrentCatState != CatState.MiniGameCatBox))
                {
                    this.cachedTarget.Cat.EnterCatBox (true);
                }
            }

            if (onCompleted != null)
            {
                onCompleted ();
            }
        }

        public override void OnExit(IMiniGame target = null)
        {
            base.OnExit (target);
        }

        /// <summary>
        /// The neighbour must exist and be unlocked. Only then is the current box deselected, so a
        /// failed move leaves the selection as it was and returns false.
        /// </summary>
        public bool SelectNextCatBox()
        {
            var nextCatBox = this.cachedTarget.Next;
                    
            if (nextCatBox && nextCatBox.IsUnlocked)
            {
                this.cachedTarget.OnDeselectCatBox ();
                return this.SelectCatBox (nextCatBox);
            }
            return false;
        }

        public bool SelectPreviousCatBox()
        {
            var previousCatBox = this.cachedTarget.Previous;
            if (previousCatBox && previousCatBox.IsUnlocked)
            {
                this.cachedTarget.OnDeselectCatBox ();
                return this.SelectCatBox (previousCatBox);
            }
            return false;
        }

        /// <summary>
        /// Restarts the shared MiniGameCatBox instance on the given box; a null box returns false
        /// and starts nothing.
        /// </summary>
        public bool SelectCatBox(CatBox catBox)
        {
            if (catBox)
            {
                MiniGameManager.Instance.StartMiniGame (MiniGameManager.GetMiniGame<MiniGameCatBox> (), catBox);
                return true;
            }

            return false;
        }

        public void OnFeedingCompleted(CatRecord cat)
        {
            // Looks up the box by cat.catBoxId rather than using cachedTarget, so the bonus comes
            // from the cat's own box.
            var feedingBowlBonus = CatBox.FindCatBoxWithId (cat.catBoxId).FeedingBowlBonus.GetValue (CatPropertyType.WellBeing);

            var change = new MiniGames.MiniGameCatPropertiesChange ()
            {
                data = new MiniGames.MiniGameCatPropertiesChange.Data[]
                {
                    new MiniGames.MiniGameCatPropertiesChange.Data ()
                    {
                        target = CatPropertyType.WellBeing,
                            value = feedingBowlBonus
                    }
                }
            };

            MiniGames.MiniGameCatPropertiesChange.ApplyValuesToCat (cat, change, true, false);

            // Set only after the WellBeing change has been applied.
            cat.EnergyBonusFeeding = true;
        }

        public void OnDrinkingCompleted(CatRecord cat)
        {
            var drinkingBowlBonus = CatBox.FindCatBoxWithId (cat.catBoxId).DrinkingBowlBonus.GetValue (CatPropertyType.WellBeing);

            var change = new MiniGames.MiniGameCatPropertiesChange ()
            {
                data = new MiniGames.MiniGameCatPropertiesChange.Data[]
                {
                    new MiniGames.MiniGameCatPropertiesChange.Data ()
                    {
                        target = CatPropertyType.WellBeing,
                            value = drinkingBowlBonus
                    }
                }
            };

            MiniGames.MiniGameCatPropertiesChange.ApplyValuesToCat (cat, change, true, false);

            cat.EnergyBonusDrinking = true;
        }

        /// <summary>
        /// Unlike feeding and drinking, cleaning sets no energy bonus flag.
        /// </summary>
        public void OnCleaningCompleted(CatRecord cat)
        {
            var litterboxBonus = CatBox.FindCatBoxWithId (cat.catBoxId).LitterBoxBonus.GetValue (CatPropertyType.WellBeing);

            var change = new MiniGames.MiniGameCatPropertiesChange ()
            {
                data = new MiniGames.MiniGameCatPropertiesChange.Data[]
                {
                    new MiniGames.MiniGameCatPropertiesChange.Data ()
                    {
                        target = CatPropertyType.WellBeing,
                            value = litterboxBonus
                    }
                }
            };

            MiniGames.MiniGameCatPropertiesChange.ApplyValuesToCat (cat, change, true, false);
        }

        /// <summary>
        /// Accepts every target and context.
        /// </summary>
        public override MiniGameStartError CheckStart(IMiniGameTarget target, object context = null)
        {
            return MiniGameStartError.None;
        }

        protected override System.Collections.IEnumerator StartSequence(Action onCompleted)
        {
            bool wait = true;

            // The activation callback clears wait. Until it does, the loop below yields one frame
            // at a time and onCompleted is not called.
            MenuManager.Instance.ActivateMenu ("MiniGameCatBox", _ => wait = false, MenuDeactivationType.Deactivate);

            while (wait)
            {
                yield return null;
            }

            if (onCompleted != null)
            {
                onCompleted ();
            }
        }

    }
}
