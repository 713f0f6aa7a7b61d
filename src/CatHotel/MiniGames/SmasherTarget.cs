/*
 * Manages one slot of the smasher minigame: it holds a pooled SmasherObject and one particle
 * effect and keeps a private state. SpawnItem puts an item there hidden as a Ghost with a hint
 * effect. A dragged UI item dropped on the slot is judged against the slot's item type, giving
 * Correct or Fail. ShowFullItem reveals the item, and PushDown passes a cat push to it.
 * ObjectDestroyed books quest progress and the player's record, clears the slot and reports the
 * item's worth to the game. SetState does the visibility switching and effect swapping for every
 * state, and each entry point fetches the game when it is not yet cached.
 */
using UnityEngine;
using CatHotel.UI;

namespace CatHotel.MiniGames
{
    public class SmasherTarget : InteractibleWorldObject
    {
        /// <summary>
        /// None: empty; Ghost: item hidden with a hint effect; Correct/Fail: judged after a drop;
        /// FullItem: item shown and pushable.
        /// </summary>
        private enum TargetState
        {
            None,
            Ghost,
            Correct,
            Fail,
            FullItem
        }
        /// <summary>
        /// Passed to the game's drop callbacks so it knows which slot was judged.
        /// </summary>
        public enum TargetLocation
        {
            Left,
            MidLeft,
            MidRight,
            Right
        }

        [SerializeField]
        private TargetLocation location;

        [SerializeField]
        private Transform particlePosition;

        private TargetState currentState;

        /// <summary>
        /// None means no item; ResetItem sets it to None only when an object was present.
        /// </summary>
        private SmasherItemType currentItemType;

        private SmasherObject currentSmasherObject;

        private MiniGamePlaySmasher smasherGame;

        /// <summary>
        /// At most one effect is tracked; state changes return the previous one to the pool.
        /// </summary>
        private GameObject particleInstance;

        public SmasherItemType CurrentItemType
        {
            get
            {
                return this.currentItemType;
            }
        }

        public TargetLocation SmasherLocation
        {
            get
            {
                return this.location;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if(smasherGame == null)
            {
                smasherGame = MiniGameManager.GetMiniGame<MiniGamePlaySmasher>();
            }
        }

        /// <summary>
        /// Passing None only clears the slot. If the item lookup fails, the type is still stored
        /// but no object is spawned and the state is left unchanged.
        /// </summary>
        public void SpawnItem(SmasherItemType type)
        {
            // make sure we are resetting always first
            if(this.currentItemType != SmasherItemType.None)
            {
                ResetItem();
            }

            if(type != SmasherItemType.None)
            {
                this.currentItemType = type;
                SmasherItem smasherItem = MonoBehaviourSingleton<MiniGameItemManager>.Instance.GetSmasherItem(this.currentItemType);
                if(smasherItem != null &&
                   smasherItem.ObjectPrefab != null)
                {
                    // The object is parented to this slot at its position and given a reference
                    // back to it.
                    this.currentSmasherObject = GameObjectPool.Instantiate(smasherItem.ObjectPrefab, this.cachedTransform, this.cachedTransform.position).GetComponent<SmasherObject>();
                    this.currentSmasherObject.SmasherTarget = this;
                    // Ghost hides the new object and shows the item's ghost effect.
                    SetState(TargetState.Ghost);
                }
                else
                {
                    Debug.LogWarning("no item found, cannot spawn anything");
                }
            }
        }

        /// <summary>
        /// Returns the object and effect to the pool but leaves currentState unchanged; Clear also
        /// resets the state.
        /// </summary>
        public void ResetItem()
        {
            if(this.currentSmasherObject != null)
            {
                GameObjectPool.ReturnToPool(this.currentSmasherObject.cachedGameObject);
                this.currentSmasherObject = null;
                this.currentItemType = SmasherItemType.None;
            }

            if(this.particleInstance != null)
            {
                GameObjectPool.ReturnToPool(this.particleInstance);
                this.particleInstance = null;
            }
        }

        /// <summary>
        /// The item data is looked up before Clear, because Clear sets the type to None; after
        /// clearing, the worth is reported to the game.
        /// </summary>
        public void ObjectDestroyed()
        {
            if(smasherGame == null)
            {
                smasherGame = MiniGameManager.GetMiniGame<MiniGamePlaySmasher>();
            }
            SmasherItem smasherItem = MonoBehaviourSingleton<MiniGameItemManager>.Instance.GetSmasherItem(this.currentItemType);
            // Two SmashItems quest updates are made, one with a count of 1 and one with the item's
            // worth.
            GlobalQuestManager.Instance.ProcessValueChange(GlobalQuestTargetType.SmashItems, 1, 0, "Smashed item");
            GlobalQuestManager.Instance.ProcessValueChange(GlobalQuestTargetType.SmashItems, smasherItem.ItemWorth, 1, "Smashed item");
            LocalPlayer.Instance.Record.ValueSmashedTotal += smasherItem.ItemWorth;
            Clear();
            Handheld.Vibrate();

            smasherGame.OnSmasherItemHitFloor(smasherItem.ItemWorth);
        }

        /// <summary>
        /// Setting None first returns the effect, then ResetItem returns the object.
        /// </summary>
        public void Clear()
        {
            SetState(TargetState.None);
            ResetItem();
        }

        public void ShowFullItem()
        {
            SetState(TargetState.FullItem);
        }

        /// <summary>
        /// Only an item shown as FullItem can be pushed.
        /// </summary>
        public void PushDown(Vector3 catPosition)
        {
            if(currentState == TargetState.FullItem &&
               this.currentSmasherObject != null)
            {
                this.currentSmasherObject.PushDown(catPosition);
            }
        }

        /// <summary>
        /// Expects a UIDragAndDropSmasherItem on the dropped object. A drop counts only while the
        /// game runs and this slot is not already Correct or Fail. An empty slot rejects the drop
        /// without changing state. During the SmasherGame tutorial step, a wrong drop is rejected
        /// without setting Fail or telling the game.
        /// </summary>
        private void OnSmasherItemDrop(GameObject droppedObject)
        {
            if(smasherGame == null)
            {
                smasherGame = MiniGameManager.GetMiniGame<MiniGamePlaySmasher>();
            }

            if(smasherGame.IsRunning &&
               this.currentState != TargetState.Correct &&
               this.currentState != TargetState.Fail)
            {
                UIDragAndDropSmasherItem dragAndDrop = droppedObject.GetComponent<UIDragAndDropSmasherItem>();
                if(this.CurrentItemType == SmasherItemType.None)
                {
                    dragAndDrop.HandleFail();
                }
                else if(dragAndDrop.ItemType == this.CurrentItemType)
                {
                    SetState(TargetState.Correct);
                    dragAndDrop.HandleSuccess();
                    smasherGame.OnCorrectItemDrop(dragAndDrop.ItemType, location);
                    this.currentSmasherObject.PlayPlacementSound();
                }
                else
                {
                    dragAndDrop.HandleFail();
                    if(MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep != TutorialStep.SmasherGame)
                    {
                        SetState(TargetState.Fail);
                        smasherGame.OnWrongItemDropped(location);
                    }
                }
            }
        }

        /// <summary>
        /// The item data is null when the type is None, so no new effect is spawned then; every
        /// state except None reads currentSmasherObject, so an object must exist.
        /// </summary>
        private void SetState(TargetState newState)
        {
            if(smasherGame == null)
            {
                smasherGame = MiniGameManager.GetMiniGame<MiniGamePlaySmasher>();
            }
            this.currentState = newState;
            SmasherItem smasherItem = null;
            if(this.currentItemType != SmasherItemType.None)
            {
                smasherItem = MonoBehaviourSingleton<MiniGameItemManager>.Instance.GetSmasherItem(this.currentItemType);
            }

            switch(this.currentState)
            {
                case TargetState.None:
                    if(this.particleInstance != null)
                    {
                        GameObjectPool.ReturnToPool(this.particleInstance);
                        this.particleInstance = null;
                    }

                    break;
                case TargetState.Ghost:
                    NGUITools.SetActive(this.currentSmasherObject.gameObject, false);

                    if(smasherItem != null &&
                       smasherItem.GhostFX != null)
                    {
                        this.particleInstance = GameObjectPool.Instantiate(smasherItem.GhostFX, this.particlePosition, this.particlePosition.position);
                    }
                    break;

                case TargetState.Correct:                    
                    NGUITools.SetActive(this.currentSmasherObject.gameObject, true);

                    if(this.particleInstance != null)
                    {
                        GameObjectPool.ReturnToPool(this.particleInstance);
                    }

                    // do particle stuff
                    if(smasherItem != null &&
                       smasherItem.SuccessFX != null)
                    {
                        // The success effect is parented to the smasher UI menu's transform, at a
                        // position computed from particlePosition by TransformWorldObjectPosition.
                        Vector3 position = TutorialManager.TransformWorldObjectPosition(this.particlePosition, null, null);
                        this.particleInstance = GameObjectPool.Instantiate(smasherItem.SuccessFX, 
                                                                           UIMenuSingleton<UIMiniGamePlaySmasher>.Instance.cachedTransform,
                                                                           position);
                    }
                    break;

                case TargetState.Fail:
                    NGUITools.SetActive(this.currentSmasherObject.gameObject, false);

                    if(this.particleInstance != null)
                    {
                        GameObjectPool.ReturnToPool(this.particleInstance);
                    }

                    if(smasherItem != null &&
                       smasherItem.FailFX != null)
                    {
                        Vector3 position = TutorialManager.TransformWorldObjectPosition(this.particlePosition, null, null);
                        this.particleInstance = GameObjectPool.Instantiate(smasherItem.FailFX,
                                                                           UIMenuSingleton<UIMiniGamePlaySmasher>.Instance.cachedTransform,
                                                                           position);
                    }

                    break;

                // Shows the item and returns the current effect, without spawning a new one.
                case TargetState.FullItem:
                    NGUITools.SetActive(this.currentSmasherObject.gameObject, true);

                    if(this.particleInstance != null)
                    {
                        GameObjectPool.ReturnToPool(this.particleInstance);
                    }
                    break;
            }
        }

    }
}
