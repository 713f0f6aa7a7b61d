/*
 * Runs the cat grooming mini game, which has four timed steps. Brushing, powdering and combing
 * each fill a progress bar while the player drags a care item over the cat. A dropped treat (the
 * goodie) then finishes the game. Progress comes from touch-move events on the cat and is kept in
 * currentMovement. Each step change goes through SetCareState, which resets sound, drag state and
 * progress, and tells the care UI. On completion, the property changes are applied to the cat's
 * record, quests are updated, and the next mini game starts. OnEnter must run before OnStart,
 * because OnEnter sets up the effect list and the cat's pose that later steps use.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


using CatHotel.UI;

namespace CatHotel.MiniGames
{
    [Serializable]
    public sealed class MiniGameCare : AbstractCatMiniGame
    {
        /// <summary>
        /// Amount of qualifying drag time needed to finish brushing. At the default of 5.0, about
        /// 300 qualifying frames at 60 fps fill the bar.
        /// </summary>
        [HeaderAttribute("Mini Game Value")]
        [SerializeField]
        private float brushTargetMovement = 5.0f;
        /// <summary>
        /// Amount of qualifying drag time needed to finish the powder step.
        /// </summary>
        [SerializeField]
        private float powderTargetMovement = 5.0f;
        /// <summary>
        /// Amount of qualifying drag time needed to finish the comb step.
        /// </summary>
        [SerializeField]
        private float combTargetMovement = 5.0f;
        /// <summary>
        /// Smallest normalized touch delta per move event that counts toward progress; smaller
        /// jitter is ignored.
        /// </summary>
        [SerializeField]
        private float minDelta = 0.1f;

        /// <summary>
        /// Default cost is 15 energy and the gain is 30 hygiene. CheckStart reads the energy cost,
        /// and the Complete state applies a clone of these values, possibly with a bonus hygiene
        /// value.
        /// </summary>
        [HeaderAttribute("Value Changes")]
        [SerializeField]
        private MiniGameCatPropertiesChange valueChanges = new MiniGameCatPropertiesChange()
        {
            data = new MiniGameCatPropertiesChange.Data[]
            {
                new MiniGameCatPropertiesChange.Data(){ target = CatPropertyType.Energy, value = -15 },
                new MiniGameCatPropertiesChange.Data(){ target = CatPropertyType.Hygiene, value = 30 },
            }
        };

        [HeaderAttribute("Audio")]
        [SerializeField]
        private AudioObject brushAudio;
        [SerializeField]
        private AudioObject powderAudio;
        [SerializeField]
        private AudioObject combAudio;
        [SerializeField]
        private AudioObject goodieAudio;

        // Runtime
        private float currentMovement = 0.0f;
        /// <summary>
        /// Pooled audio component of the loop that is playing now. It is null when nothing plays,
        /// and StopSound hands it back to the pool.
        /// </summary>
        private AudioObjectComponent currentSoundInstance;
        /// <summary>
        /// Clip chosen for the current step by SetCareState and started from the touch handlers.
        /// </summary>
        private AudioObject currentSound;

        /// <summary>
        /// Cat pose saved in OnEnter when it does not come from petting. OnExit warps the cat back
        /// to it when not leaving to petting.
        /// </summary>
        private Vector3 lastTargetPosition = Vector3.zero;
        private Quaternion lastTargetRotation = Quaternion.identity;

        private Vector3 lastCameraPosition = Vector3.zero;
        private Quaternion lastCameraRotation = Quaternion.identity;

        private MiniGameCareState currentCareState = MiniGameCareState.None;

        /// <summary>
        /// Particle objects spawned during combing. They are owned here until OnExit stops their
        /// emission or the list is cleared on re-entry.
        /// </summary>
        private List<GameObject> currentEffectInstances;

        /// <summary>
        /// Selects the CareItem whose bonus hygiene value and comb special effect are used.
        /// </summary>
        private CareItemType currentItemSet = CareItemType.Default;

        public MiniGameCareState CurrentCareState => currentCareState;
        /// <summary>
        /// Petting is offered only at the very start of brushing, before any progress has been
        /// made.
        /// </summary>
        public override bool CanPet => currentCareState == MiniGameCareState.FirstBrush && currentMovement == 0.0f;

        public CareItemType CurrentItemSet
        {
            get => currentItemSet;
            set => currentItemSet = value;
        }

        /// <summary>
        /// Calls base with a null callback and invokes onCompleted itself at the end, so the caller
        /// runs only after the cat is positioned and switched to care animation.
        /// </summary>
        public override void OnEnter(object context = null, Action onCompleted = null)
        {
            base.OnEnter(context, null);

            // Resets sound, drag and progress, and shows the shop button again, before anything
            // else is set up.
            SetCareState(MiniGameCareState.None);

            if (currentEffectInstances == null)
            {
                currentEffectInstances = new List<GameObject>();
            }
            else
            {
                currentEffectInstances.Clear();
            }

            cachedTarget.Animation.StopAllAnimations();

            // Coming from petting, the cat is already in the care room, so it only turns toward a
            // point one unit in front of the attach node, taking 0.3 as the turn value. Its pose
            // is not saved in this branch.
            if (context is UIMiniGamePet || context is MiniGamePet)
            {
                Careroom room = GameObject.FindObjectOfType<Careroom>();
                Vector3 position = room.CatAttachNode.position + room.CatAttachNode.forward;
                cachedTarget.TurnTowards(position, 0.3f);
            }
            else
            {
                // From anywhere else, the cat's current pose is stored for OnExit before it is
                // warped onto the room's attach node.
                Careroom room = GameObject.FindObjectOfType<Careroom>();
                lastTargetPosition = cachedTarget.cachedTransform.position;
                lastTargetRotation = cachedTarget.cachedTransform.rotation;
                cachedTarget.Warp(room.CatAttachNode.position, room.CatAttachNode.rotation);
            }

            cachedTarget.SetState(CatState.MiniGameCare);
            cachedTarget.Animation.EnableCare(true);

            if (onCompleted != null)
            {
                onCompleted();
            }
        }

        public override void OnExit(IMiniGame target = null)
        {
            // Leaving before completion stops emission and looping on each spawned particle
            // system, so running particles fade out instead of being cut off; the list is then
            // dropped.
            if (CurrentCareState != MiniGameCareState.Complete)
            {
                // Clear remaining effects
                if (currentEffectInstances != null)
                {
                    for (int i = 0; i < currentEffectInstances.Count; i++)
                    {
                        currentEffectInstances[i].GetComponent<ParticleSystem>().enableEmission = false;
                        currentEffectInstances[i].GetComponent<ParticleSystem>().loop = false;
                    }
                    currentEffectInstances.Clear();
                }
            }

            // Switching to petting keeps the cat in the care room, so there is no warp back and no
            // wander or cat box state.
            if (target != null && target is MiniGamePet)
            {
                UnregisterTouchInput();
                cachedTarget.Animation.EnableCare(false);
                SetCareState(MiniGameCareState.None);
                base.OnExit(target);
            }
            else
            {
                // Any other exit returns the cat to the pose saved in OnEnter, then gives it back
                // its cat box or wander state.
                UnregisterTouchInput();
                cachedTarget.Warp(lastTargetPosition, lastTargetRotation);
                if (cachedTarget.IsInsideCatBox)
                {
                    cachedTarget.SetState(CatState.CatBox);
                }
                else
                {
                    cachedTarget.SetState(CatState.Wander);
                }

                // The progress dialog may still be open if the game is left mid-drag.
                if (MonoBehaviourSingleton<UIProgressDialog>.Instance.cachedGameObject.activeSelf)
                {
                    MonoBehaviourSingleton<UIProgressDialog>.Instance.Hide();
                }

                cachedTarget.Animation.EnableCare(false);
                currentCareState = MiniGameCareState.None;

                base.OnExit(target);
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Entering FirstBrush also registers the touch handlers that drive progress.
            SetCareState(MiniGameCareState.FirstBrush);
        }

        public override void Update()
        {
            base.Update();

            // The UI effect is told each frame whether an item is being dragged, so the brushing
            // visual follows the drag.
            if (IsRunning && UIMenuSingleton<UIMiniGameCare>.Instance)
            {
                bool isBrushing = UIDragAndDropItemExtended.Current != null;
                UIMenuSingleton<UIMiniGameCare>.Instance.UpdateEffect(currentCareState, isBrushing);
            }
        }

        public override void LateUpdate()
        {
            // The goodie step has no progress bar, so dragging the treat does not open the
            // progress dialog.
            if (currentCareState != MiniGameCareState.Goodie)
            {
                ShowProgress(UIDragAndDropItemExtended.Current != null);
            }
        }

        /// <summary>
        /// The dropped sprite arguments are not used; the animation is started in a coroutine so
        /// its waits do not block the drop callback.
        /// </summary>
        public void OnGoodieDrop(UIAtlas atlas, string spriteName)
        {
            TutorialManager.CancelTutorialAnimations();
            MonoBehaviourSingleton<TutorialManager>.Instance.HideInactiveIndicators();

            Coroutine.Create(PlayGoodieAnimation());
        }

        /// <summary>
        /// Plays the treat animation, waits 1.25 s, plays the goodie sound (currentSound is
        /// goodieAudio from the Goodie state), then waits 2.75 s more. About 4 s after the drop,
        /// the game records the special-grooming quest and completes.
        /// </summary>
        private IEnumerator PlayGoodieAnimation()
        {
            cachedTarget.Animation.TreatGoodie();
            PlaySubGoalSucceededAudio();

            if (UIMenuSingleton<UIMiniGameCare>.Instance)
            {
                UIMenuSingleton<UIMiniGameCare>.Instance.OnMiniGameCareStateChanged(MiniGameCareState.Complete);
            }

            yield return new WaitForSeconds(1.25f);

            AudioManager.Play(currentSound);
            UIMenuSingleton<UIMiniGameCare>.Instance.PlayGoodieEffect();
            yield return new WaitForSeconds(2.75f);

            MonoBehaviourSingleton<GlobalQuestManager>.Instance.ProcessValueChange(GlobalQuestTargetType.SpecialGroomed, 1, 1, "goodie used");

            // During the care tutorial step, completion waits until the mentor message's callback
            // runs.
            if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.CareGame)
            {
                MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(
                    Localizer.Get("Tutorial.Message.Care.7"), 2, false,
                    () =>
                    {
                        SetCareState(MiniGameCareState.Complete);
                    }
                );
            }
            else
            {
                SetCareState(MiniGameCareState.Complete);
            }
        }

        /// <summary>
        /// Every case stops the running sound and cancels any drag. Every state except Complete
        /// also zeroes currentMovement, so each step's bar starts empty.
        /// </summary>
        private void SetCareState(MiniGameCareState state)
        {
            currentCareState = state;
            switch (CurrentCareState)
            {
                case MiniGameCareState.None:
                    StopSound();
                    currentSound = null;
                    CancelDragAndDrop();
                    currentMovement = 0.0f;
                    UIMenuSingleton<UIMiniGameCare>.Instance.HideShopButton = false;
                    break;
                case MiniGameCareState.FirstBrush:
                    StopSound();
                    currentSound = brushAudio;
                    CancelDragAndDrop();
                    currentMovement = 0.0f;
                    // Handlers are added here and removed in Complete, OnExit and DoReset.
                    // Entering FirstBrush twice without an unregister in between would add them
                    // twice.
                    RegisterTouchInput();
                    break;
                case MiniGameCareState.Powder:
                    StopSound();
                    currentSound = powderAudio;
                    CancelDragAndDrop();
                    currentMovement = 0.0f;
                    break;
                case MiniGameCareState.Comb:
                    StopSound();
                    currentSound = combAudio;
                    CancelDragAndDrop();
                    currentMovement = 0.0f;
                    break;
                case MiniGameCareState.Goodie:
                    StopSound();
                    currentSound = goodieAudio;
                    CancelDragAndDrop();
                    currentMovement = 0.0f;
                    break;
                case MiniGameCareState.Complete:
                    StopSound();
                    currentSound = null;
                    CancelDragAndDrop();
                    UnregisterTouchInput();

                    MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu("MiniGameCare");

                    // Works on a clone so the serialized defaults stay unchanged when a bonus
                    // hygiene value replaces the default 30.
                    MiniGameCatPropertiesChange clone = valueChanges.Clone();
                    CareItem item = MonoBehaviourSingleton<MiniGameItemManager>.Instance.GetCareItem(currentItemSet);
                    if (item.HasBonusEffect)
                    {
                        int hygieneBonus = item.BonusValues.GetValue(CatPropertyType.Hygiene);
                        clone.SetValue(CatPropertyType.Hygiene, hygieneBonus);
                    }

                    PlaySuccessAudio(); // This has to be before the cat properties changed to fix the issue with audio ducking
                    // After the values are applied, the play count is recorded, and the game
                    // completes. Its callback starts the cat box game if the cat is in a box, and
                    // the outside game otherwise, and only if a current target is found.
                    MiniGameCatPropertiesChange.ApplyValuesToCat(cachedTarget.Record, clone, true, false, () =>
                    {
                        MonoBehaviourSingleton<GlobalQuestManager>.Instance.ProcessValueChange(GlobalQuestTargetType.PlayMinigame, 1, (int)MiniGameType.Care, MiniGameType.Care.ToString());

                        Complete
                        (
                            (IMiniGame miniGame) =>
                            {
                                CatAgent currentTarget = MiniGameManager.GetCurrentTarget<CatAgent>();
                                if (currentTarget)
                                {
                                    if (currentTarget.IsInsideCatBox)
                                    {
                                        MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGameCatBox>(), currentTarget.CatBox);
                                    }
                                    else
                                    {
                                        MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGameOutside>(), currentTarget);
                                    }
                                }
                            }
                        );
                    });
                    break;
            }

            // The care UI hears about the new state only when it is the active menu.
            if (UIMenuSingleton<UIMiniGameCare>.Instance && MonoBehaviourSingleton<MenuManager>.Instance.currentMenu is UIMiniGameCare)
            {
                UIMenuSingleton<UIMiniGameCare>.Instance.OnMiniGameCareStateChanged(currentCareState);
            }
        }

        /// <summary>
        /// Starts the step's sound only if nothing is playing, so re-entering the cat does not
        /// stack loops.
        /// </summary>
        private void HandleTouchEnterEvent(GameObject go, Touch touch)
        {
            if (IsRunning && UIDragAndDropItemExtended.Current)
            {
                if (currentSoundInstance == null || !currentSoundInstance.IsPlaying)
                {
                    StartSound(currentSound);
                }
                UIMenuSingleton<UIMiniGameCare>.Instance.ShowEffect(true);
            }
        }

        private void HandleTouchExitEvent(GameObject go, Touch touch)
        {
            if (IsRunning && UIDragAndDropItemExtended.Current)
            {
                UIMenuSingleton<UIMiniGameCare>.Instance.ShowEffect(false);
            }
        }

        /// <summary>
        /// Each move while dragging may spawn an effect on the touched collider and adds progress
        /// if the move was large enough.
        /// </summary>
        private void HandleTouchMoveEvent(GameObject go, Touch touch)
        {
            if (IsRunning && UIDragAndDropItemExtended.Current)
            {
                if (currentSoundInstance == null || !currentSoundInstance.IsPlaying)
                {
                    StartSound(currentSound);
                }

                Collider closestCollider = GetClosestTouchedCollider(touch);
                if (closestCollider)
                {
                    ActivateEffect(closestCollider, currentCareState);
                }

                Vector2 delta = touch.GetNormalizedDelta();
                UpdateProgress(delta);
            }
        }

        /// <summary>
        /// Touch handlers are removed before the base reset runs. Removing handlers that were never
        /// added does nothing for C# events.
        /// </summary>
        public override void DoReset()
        {
            UnregisterTouchInput();

            base.DoReset();
        }

        /// <summary>
        /// Shared by each state change. It drops the held item, silences the loop, and hides the
        /// progress bar and effect.
        /// </summary>
        private void CancelDragAndDrop()
        {
            if (UIDragAndDropItemExtended.Current)
            {
                UIDragAndDropItemExtended.Current.Cancel();
            }
            StopSound();
            ShowProgress(false);
            UIMenuSingleton<UIMiniGameCare>.Instance.ShowEffect(false);
        }

        /// <summary>
        /// Only the three drag steps have a target. Other states get -1, so GetProgress there is
        /// never at or above 1 and cannot advance a step.
        /// </summary>
        private float GetTargetMovement(MiniGameCareState state)
        {
            switch (state)
            {
                case MiniGameCareState.FirstBrush:
                    return brushTargetMovement;
                case MiniGameCareState.Powder:
                    return powderTargetMovement;
                case MiniGameCareState.Comb:
                    return combTargetMovement;
                default:
                    return -1f;
            }
        }

        private void RegisterTouchInput()
        {
            cachedTarget.TouchEnter += HandleTouchEnterEvent;
            cachedTarget.TouchExit += HandleTouchExitEvent;
            cachedTarget.TouchMove += HandleTouchMoveEvent;
        }

        private void UnregisterTouchInput()
        {
            cachedTarget.TouchEnter -= HandleTouchEnterEvent;
            cachedTarget.TouchExit -= HandleTouchExitEvent;
            cachedTarget.TouchMove -= HandleTouchMoveEvent;
        }

        /// <summary>
        /// Casts from the main camera through the touch point against the cat's effect colliders.
        /// </summary>
        private Collider GetClosestTouchedCollider(Touch touch)
        {
            Ray ray = Camera.main.ScreenPointToRay(touch.position);

            return RaycastTarget(ray);
        }

        /// <summary>
        /// Each effect collider is tested on its own. The hit is checked against the collider
        /// because a missed Raycast leaves hit with no collider. The nearest hit wins, and null is
        /// returned if none is hit.
        /// </summary>
        private Collider RaycastTarget(Ray ray)
        {
            CatEffects effects = cachedTarget.Effects;
            Collider closestCollider = null;
            float closestDistance = Mathf.Infinity;
            for (int i = 0, count = effects.Collider.Length; i < count; ++i)
            {
                Collider collider = effects.Collider[i];

                RaycastHit hit;
                collider.Raycast(ray, out hit, Mathf.Infinity);
                if (hit.collider == collider && hit.distance < closestDistance)
                {
                    closestDistance = hit.distance;
                    closestCollider = collider;
                }
            }

            return closestCollider;
        }

        /// <summary>
        /// Sphere cast limited to the layer of the cat's own GameObject; it returns the first
        /// collider hit, or null.
        /// </summary>
        private Collider SphereCastTarget(Ray ray, float radius)
        {
            int[] layers = new int[] { cachedTarget.cachedGameObject.layer };
            if (Physics.SphereCast(ray, radius, out RaycastHit hit, Mathf.Infinity, LayerMaskUtils.OnlyIncluding(layers)))
            {
                return hit.collider;
            }

            return null;
        }

        /// <summary>
        /// Puts the touch at the cat's distance from the camera and sets its local x to zero, so
        /// the point lies on the cat's centre line. It then sphere-casts straight down from there
        /// with radius 0.1.
        /// </summary>
        private Collider GetClosestColliderVertical(Vector2 touchPosition)
        {

            Camera camera = Camera.main;
            float distance = Vector3.Distance(camera.transform.position, cachedTarget.cachedTransform.position);
            Vector3 worldPosition = Camera.main.ScreenToWorldPoint(new Vector3(touchPosition.x, touchPosition.y, distance));
            Vector3 localPosition = cachedTarget.cachedTransform.InverseTransformPoint(worldPosition);
            localPosition.x = 0;
            worldPosition = cachedTarget.cachedTransform.TransformPoint(localPosition);
            Ray ray = new Ray(worldPosition, Vector3.down);

            return SphereCastTarget(ray, 0.1f);
        }

        /// <summary>
        /// Only the comb step spawns anything: the selected item's special effect, if it has one,
        /// on the touched collider. The spawned objects are kept for OnExit.
        /// </summary>
        private void ActivateEffect(Collider closestCollider, MiniGameCareState state)
        {
            CatEffects effects = cachedTarget.Effects;
            switch (currentCareState)
            {
                case MiniGameCareState.FirstBrush:
                    break;
                case MiniGameCareState.Powder:
                    break;
                case MiniGameCareState.Comb:
                    GameObject effectToSpawn = MonoBehaviourSingleton<MiniGameItemManager>.Instance.GetCareItem(currentItemSet).SpecialEffect;
                    if (effectToSpawn != null)
                    {
                        currentEffectInstances.AddRange(effects.PlayEffect(effectToSpawn, new Collider[] { closestCollider }));
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Fraction of the step done. For example, 2.5 of 5.0 gives 0.5 on the progress dialog.
        /// </summary>
        private float GetProgress()
        {
            return currentMovement / GetTargetMovement(currentCareState);
        }

        private void UpdateProgress(Vector2 deltaMovement)
        {
            // Progress grows by frame time, not distance, so holding a fast or slow drag fills the
            // bar at the same rate. A frame counts only if its normalized delta is at least
            // minDelta. The quest gets floor(magnitude*100), so a delta of 0.25 adds 25.
            if (deltaMovement.magnitude >= minDelta)
            {
                currentMovement += Time.deltaTime;
                MonoBehaviourSingleton<GlobalQuestManager>.Instance.ProcessValueChange(GlobalQuestTargetType.MetersGroomed, Mathf.FloorToInt(deltaMovement.magnitude * 100.0f), 0, "CM groomed");
            }

            float progress = GetProgress();
            UIMenuSingleton<UIMiniGameCare>.Instance.HideShopButton = true;
            // On reaching 1, the finish effect and sub-goal sound play, and the next step begins:
            // brush, then powder, then comb, then goodie. SetCareState resets progress, so a step
            // advances only once.
            if (progress >= 1.0f)
            {
                UIMenuSingleton<UIMiniGameCare>.Instance.PlayFinishEffect();
                switch (currentCareState)
                {
                    case MiniGameCareState.FirstBrush:
                        PlaySubGoalSucceededAudio();
                        SetCareState(MiniGameCareState.Powder);
                        break;
                    case MiniGameCareState.Powder:
                        PlaySubGoalSucceededAudio();
                        SetCareState(MiniGameCareState.Comb);
                        // A non-default item set counts as special powder once the powder step is
                        // finished.
                        if(CurrentItemSet != CareItemType.Default)
                        {
                            MonoBehaviourSingleton<GlobalQuestManager>.Instance.ProcessValueChange(GlobalQuestTargetType.SpecialGroomed, 1, 0, "special powder used");
                        }
                        break;
                    case MiniGameCareState.Comb:
                        PlaySubGoalSucceededAudio();
                        SetCareState(MiniGameCareState.Goodie);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Showing hands the dialog the dragged item's icon and the GetProgress delegate, so the
        /// bar reads live progress. It runs only when the dialog is not already open, and requires
        /// a current drag item.
        /// </summary>
        public void ShowProgress(bool show)
        {
            if (show)
            {
                if (!MonoBehaviourSingleton<UIProgressDialog>.Instance.cachedGameObject.activeSelf)
                {
                    MonoBehaviourSingleton<UIProgressDialog>.Instance.Show(
                        UIDragAndDropItemExtended.Current.Icon.atlas,
                        UIDragAndDropItemExtended.Current.Icon.spriteName,
                        GetProgress
                    );
                    UIMenuSingleton<UIMiniGameCare>.Instance.TweenOut();
                }
            }
            else
            {
                // Hide runs only when the dialog is not already hiding. The care menu tweens back
                // in unless the game is complete, because then the menu has been deactivated.
                if (!MonoBehaviourSingleton<UIProgressDialog>.Instance.IsHiding)
                {
                    MonoBehaviourSingleton<UIProgressDialog>.Instance.Hide();
                    if (currentCareState != MiniGameCareState.Complete)
                    {
                        UIMenuSingleton<UIMiniGameCare>.Instance.TweenIn();
                    }
                }
            }
        }

        private void StartSound(AudioObject sound)
        {
            currentSoundInstance = AudioManager.Play(sound);
        }

        public void StopSound()
        {
            if (currentSoundInstance)
            {
                // The instance is copied to a local, so the stop callback still returns the right
                // object to the pool after the field is cleared below.
                AudioObjectComponent instance = currentSoundInstance;
                currentSoundInstance.Stop(false, () =>
                {
                    GameObjectPool.ReturnToPool(instance.gameObject);
                });
                currentSoundInstance = null;
            }
        }

        /// <summary>
        /// Reports ToTired when the cat's energy plus the energy change would go below zero. For
        /// example, energy 10 with -15 gives -5, which is an error. Energy 15 gives 0, which is
        /// allowed.
        /// </summary>
        public override MiniGameStartError CheckStart(IMiniGameTarget target, object context = null)
        {
            MiniGameStartError error = default(MiniGameStartError);

            CatAgent catAgent = (CatAgent)target;
            if (catAgent)
            {
                int energyValue = valueChanges.GetValue(CatPropertyType.Energy);
                if (catAgent.Record.Energy + energyValue < 0)
                {
                    error |= MiniGameStartError.ToTired;
                }
            }

            return error;
        }

        protected override IEnumerator StartSequence(Action onCompleted)
        {
            // Waits one frame, then opens tool selection in the Care category, with "MiniGameCare"
            // as the menu to return to, before signalling completion.
            yield return null;

            UIMenuSingleton<UIToolSelection>.Instance.Category = ToolSelectionCategory.Care;
            UIMenuSingleton<UIToolSelection>.Instance.PreviousMenuName = "MiniGameCare";
            MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("ToolSelection");

            if (onCompleted != null)
            {
                onCompleted();
            }
        }
    }
}
