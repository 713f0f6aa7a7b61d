/*
 * Runs a cat's visit to the medical room as a mini game with three flows, chosen by miniGameType:
 * the tutorial intro, a check-in examination and a treatment. OnEnter moves the cat into the room,
 * remembering where to send it back, and OnExit returns it, except when it comes from or goes to a
 * pet mini game, where the cat stays put. StartSequence then opens the menu or tutorial messages
 * for the flow. UI drop handlers start a timed sequence held in medicalCoroutine, which blocks
 * further drops until its callback moves the game to Complete. currentMedicalState is assigned
 * only in SetMedicalState, which runs the completion logic and chains the next mini game.
 */
using UnityEngine;
using System.Collections.Generic;
using CatHotel.UI;
using System;

namespace CatHotel.MiniGames
{
    [Serializable]
    public sealed class MiniGameMedical : AbstractCatMiniGame
    {
        /// <summary>
        /// Raised when a drop is accepted: for the analyze tool whenever no sequence is running,
        /// and for medicine only when it matches the cat's health status.
        /// </summary>
        [NonSerialized]
        public Action OnMedicalDropped;
        
        /// <summary>
        /// Defaults of Energy -15 and Health +30. CheckStart reads the Energy value to refuse tired
        /// cats. The treatment path works on a Clone() of this field, where the Health value can be
        /// replaced by the medical item's bonus.
        /// </summary>
        [HeaderAttribute("Value Changes")]
        [SerializeField]
        private MiniGameCatPropertiesChange valueChanges = new MiniGameCatPropertiesChange
        {
            data =  new MiniGameCatPropertiesChange.Data[]
            {
                new MiniGameCatPropertiesChange.Data{ target = CatPropertyType.Energy, value = -15},
                new MiniGameCatPropertiesChange.Data{ target = CatPropertyType.Health, value = 30}
            }
        };

        /// <summary>
        /// Each sound is played only when it is assigned in the inspector.
        /// </summary>
        [SerializeField]
        AudioObject analyzeToolSound;
        [SerializeField]
        AudioObject treatSyringeSound;
        [SerializeField]
        AudioObject treatEarsSound;
        [SerializeField]
        AudioObject treatPillsSound;

        /// <summary>
        /// The pose captured in OnEnter and restored by Warp in OnExit. It is not updated when
        /// entering from a pet mini game, and OnExit into a pet mini game does not use it.
        /// </summary>
        private Vector3 lastTargetPosition;
        private Quaternion lastTargetRotation;

        /// <summary>
        /// Read-only, so every change goes through SetMedicalState and its side effects.
        /// </summary>
        public MiniGameMedicalState CurrentMedicalState
        {
            get
            {
                return currentMedicalState;
            }
        }

        /// <summary>
        /// Set from outside before the game starts, but also changed here: Tutorial becomes CheckIn
        /// on re-entry from a pet game, and CheckIn becomes Treatment when a sick cat finishes
        /// check-in.
        /// </summary>
        public MedicalMiniGameType MedicalMiniGameType
        {
            get { return miniGameType; }
            set { miniGameType = value; }
        }

        /// <summary>
        /// Selects the medical item whose bonus can replace the Health gain when treatment
        /// completes.
        /// </summary>
        public MedicalItemType CurrentItemSet
        {
            get { return currentItemSet; }
            set { currentItemSet = value; }
        }
        /// <summary>
        /// Non-null while an animation sequence runs; the drop handlers return early then.
        /// SetMedicalState kills it and clears it, which re-enables drops.
        /// </summary>
        private Coroutine medicalCoroutine;

        private MiniGameMedicalState currentMedicalState;

        private MedicalMiniGameType miniGameType = MedicalMiniGameType.Treatment;
        private MedicalItemType currentItemSet = MedicalItemType.Default;

        /// <summary>
        /// Coming from the pet UI or the pet mini game means the cat is already in the room, so it
        /// is only turned. Otherwise the return pose is stored for the current type, the state is
        /// reset and the cat is warped to the room's attach node.
        /// </summary>
        public override void OnEnter(object context = null, System.Action onCompleted = null)
        {
            // The base is called without onCompleted; this method invokes onCompleted itself at
            // the end.
            base.OnEnter(context);

            cachedTarget.Animation.StopAllAnimations();

            if((context is UIMiniGamePet != true) && (context is MiniGamePet != true))
            {
                // Resetting to None matters for StartSequence: in the Treatment flow, None opens
                // tool selection. The pet branch skips this reset, so a Treating state set earlier
                // leads straight back to the treatment screen.
                SetMedicalState(MiniGameMedicalState.None);

                // The room is looked up in the scene on each entry. Its CatAttachNode gives the
                // place where the cat is put.
                Medicalroom medicalRoom = UnityEngine.Object.FindObjectOfType<Medicalroom>();
                var attachNodeRotation = medicalRoom.CatAttachNode.rotation;
                switch (miniGameType)
                {
                    case MedicalMiniGameType.Tutorial:
                        // The tutorial sends the cat back to its box turned half a circle: for
                        // example, a box yaw of 30 gives a return yaw of 210. In the room the cat
                        // faces a fixed yaw of 300 instead of the node's rotation.
                        this.lastTargetPosition = cachedTarget.CatBox.cachedTransform.position;
                        this.lastTargetRotation = Quaternion.Euler(cachedTarget.CatBox.cachedTransform.rotation.eulerAngles + new Vector3(0, 180, 0));
                        attachNodeRotation = Quaternion.Euler(Vector3.up * 300);
                        break;
                    case MedicalMiniGameType.CheckIn:
                        // A cat coming to check-in returns to its box's default cat position.
                        var catBox = cachedTarget.CatBox;
                        this.lastTargetPosition = catBox.DefaultCatPosition.position;
                        this.lastTargetRotation = catBox.DefaultCatPosition.rotation;
                        break;
                    case MedicalMiniGameType.Treatment:
                        // A cat coming for treatment returns to wherever it stood.
                        this.lastTargetPosition = cachedTarget.cachedTransform.position;
                        this.lastTargetRotation = cachedTarget.cachedTransform.rotation;
                        break;
                    // Any other type keeps the pose stored on an earlier visit.
                    default:
                        break;
                }                

                cachedTarget.Warp(medicalRoom.CatAttachNode.position, attachNodeRotation);
            }
            else
            {
                Medicalroom medicalRoom = UnityEngine.Object.FindObjectOfType<Medicalroom>();
                // The target is one unit ahead of the attach node along its forward axis, and the
                // cat turns toward it with the value 0.3.
                var cameraPosition = medicalRoom.CatAttachNode.position + medicalRoom.CatAttachNode.forward;
                cachedTarget.TurnTowards(cameraPosition, 0.3f);

                // On return from a pet game the tutorial type becomes CheckIn, so the intro flow
                // is not picked again.
                if(miniGameType == MedicalMiniGameType.Tutorial)
                {
                    MedicalMiniGameType = MedicalMiniGameType.CheckIn;
                }
            }

            // Both branches end here, so the cat always enters the medical state with the medical
            // animation on.
            cachedTarget.SetState(CatState.MiniGameMedical);
            cachedTarget.Animation.EnableMedical(true);
            onCompleted.SafeInvoke();
        }

        public override void OnExit(IMiniGame target = null)
        {
            // When leaving for a pet mini game, the cat stays in the room and the medical state is
            // kept, so a later OnEnter from the pet game can resume it.
            if(target != null && (target is MiniGamePet == true))
            {
                TutorialManager.CancelTutorialAnimations();
                cachedTarget.Animation.EnableMedical(false);
                cachedTarget.Animation.EnableNervous(false);
                base.OnExit(target);
                return;
            }

            cachedTarget.Warp(lastTargetPosition, lastTargetRotation);

            // During the ChoresOne tutorial step the cat goes to the CatBox state even when it is
            // not inside its box.
            if (cachedTarget.IsInsideCatBox || MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.ChoresOne)
            {
                cachedTarget.SetState(CatState.CatBox);
            }
            else
            {
                cachedTarget.SetState(CatState.Wander);
            }
            cachedTarget.Animation.EnableMedical(false);
            cachedTarget.Animation.EnableNervous(false);
            // Resetting to None also kills any running sequence and cancels a drag, before the
            // base exit runs.
            SetMedicalState(MiniGameMedicalState.None);
            base.OnExit(target);
        }

        /// <summary>
        /// Public entry used to move straight into the treating screen.
        /// </summary>
        public void StartTreatment()
        {
            SetMedicalState(MiniGameMedicalState.Treating);
        }

        /// <summary>
        /// Kills any pending sequence first, stores the state, runs the side effects for that
        /// state, and then tells the UI. The CheckIn-to-Treatment hand-off returns early, before
        /// the UI call.
        /// </summary>
        private void SetMedicalState(MiniGameMedicalState state)
        {
            if (medicalCoroutine != null)
            {
                medicalCoroutine.KillCoroutine();
                medicalCoroutine = null;
            }

            currentMedicalState = state;

            switch (CurrentMedicalState)
            {
                case MiniGameMedicalState.None:
                case MiniGameMedicalState.CheckIn:
                    // None and CheckIn only drop any item still being dragged.
                    CancelDragAndDrop();
                    break;
                case MiniGameMedicalState.Treating:
                    // The nervous animation stays on until a medicine animation finishes or the
                    // game exits.
                    cachedTarget.Animation.EnableNervous(true);
                    CancelDragAndDrop();
                    break;
                case MiniGameMedicalState.Complete:
                    CancelDragAndDrop();

                    switch (miniGameType)
                    {
                        case MedicalMiniGameType.CheckIn:
                            // A sick cat does not leave after check-in: the flow switches to
                            // Treatment and Start() runs again. The return skips the UI
                            // notification for Complete.
                            if (cachedTarget.Record.HealthStatus != CatHealthType.None) //Cat needs treatment
                            {
                                miniGameType = MedicalMiniGameType.Treatment;
                                Start();
                                return;
                            }
                            else //Cat is healthy
                            {
                                // A healthy cat ends the visit. After Complete, check-in is marked
                                // done and treatment unavailable. In the ChoresOne step the cat
                                // walks into its box; otherwise StartMiniGame is called with no
                                // mini game for the cat.
                                MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu("MiniGameMedical");

                                Complete((miniGame) =>
                                {
                                    // The callback runs after Complete, so the cat may be gone by
                                    // then.
                                    if (cachedTarget != null)
                                    {
                                        cachedTarget.CatBox.UpdateBlackBoard();
                                        cachedTarget.CatBox.UpdateAutomatics();
                                        cachedTarget.Record.CheckInComplete = true;
                                        cachedTarget.Record.MedicalTreatmentAvailable = false;

                                        if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.ChoresOne)
                                        {
                                            // The walkable flags combine the main room with this
                                            // cat's box layer.
                                            cachedTarget.SetWalkableLayer(CatAgent.WalkableLayer.Mainroom | cachedTarget.CatBoxLayer);
                                            cachedTarget.CatBox.EnterCatBox();
                                        }
                                        else
                                        {
                                            MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(null, cachedTarget);
                                        }                                        
                                    }
                                });
                            }
                            break;
                        case MedicalMiniGameType.Treatment:
                            {
                                MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu("MiniGameMedical");
                                // The defaults are cloned, and an item with a bonus effect passes
                                // its Health bonus to SetValue on the clone, not on valueChanges.
                                var catPropertiesChange = valueChanges.Clone();

                                MedicalItem medicalItem = MonoBehaviourSingleton<MiniGameItemManager>.Instance.GetMedicalItem(currentItemSet);

                                if (medicalItem.HasBonusEffect)
                                {
                                    int bonusValue = medicalItem.BonusValues.GetValue(CatPropertyType.Health);
                                    catPropertiesChange.SetValue(CatPropertyType.Health, bonusValue);
                                }

                                // When the values are applied, the callback adds 1 to the
                                // PlayMinigame quest progress for the Medical game, then completes
                                // the game and picks where the cat goes next.
                                MiniGameCatPropertiesChange.ApplyValuesToCat(cachedTarget.Record, catPropertiesChange, true, false, delegate
                                {
                                    MonoBehaviourSingleton<GlobalQuestManager>.Instance.ProcessValueChange(GlobalQuestTargetType.PlayMinigame, 1, (int)MiniGameType.Medical, MiniGameType.Medical.ToString());

                                    Complete((miniGame) =>
                                    {
                                        if (cachedTarget)
                                        {
                                            cachedTarget.Record.MedicalTreatmentAvailable = false;

                                            // A treatment reached from check-in has not finished
                                            // check-in yet, so it is finished here, in the same
                                            // way as the healthy check-in path.
                                            if (cachedTarget.Record.CheckInComplete == false)
                                            {                                                
                                                cachedTarget.CatBox.UpdateBlackBoard();
                                                cachedTarget.CatBox.UpdateAutomatics();
                                                cachedTarget.Record.CheckInComplete = true;
                                                MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(null, cachedTarget);
                                            }
                                            else
                                            {
                                                // In the DailyTreatment tutorial step a mentor
                                                // message is shown first, and closing it moves the
                                                // tutorial to FreeMode before the cat is sent on.
                                                if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.DailyTreatment)
                                                {
                                                    MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(Localizer.Get("Tutorial.Message.Sickness.Daily.4"), 1, false, delegate
                                                    {
                                                        MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.FreeMode;

                                                        if (cachedTarget.IsInsideCatBox)
                                                        {
                                                            MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGameCatBox>(), cachedTarget.CatBox);
                                                        }
                                                        else
                                                        {
                                                            MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGameOutside>(), cachedTarget);
                                                        }
                                                        
                                                    });
                                                }
                                                else
                                                {
                                                    // The cat resumes the box mini game if it is inside
                                                    // its box, and the outside mini game if not.
                                                    if (cachedTarget.IsInsideCatBox)
                                                    {
                                                        MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGameCatBox>(), cachedTarget.CatBox);
                                                    }
                                                    else
                                                    {
                                                        MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGameOutside>(), cachedTarget);
                                                    }
                                                }                                                
                                            }     
                                        }
                                    });
                                });
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
            
            // Skipped when the medical UI does not exist.
            if(UIMiniGameMedical.Instance)
            {
                UIMiniGameMedical.Instance.OnMiniGameMedicalStateChanged(currentMedicalState);
            }
        }

        /// <summary>
        /// Cancels the item the player is dragging, if there is one.
        /// </summary>
        private void CancelDragAndDrop()
        {
            if (UIDragAndDropItemExtended.Current)
            {
                UIDragAndDropItemExtended.Current.Cancel();
            }
        }

        /// <summary>
        /// Dropping the analyze tool is ignored while a sequence runs. Otherwise it moves the
        /// CheckIn tutorial step to CatFile, waits one second, shows the cat file dialog, and on
        /// close completes the check-in.
        /// </summary>
        public void OnAnalyzeToolDrop(UIAtlas atlas, string spriteName)
        {
            if (medicalCoroutine != null)
                return;

            if (OnMedicalDropped != null)
            {
                OnMedicalDropped();
            }

            if (analyzeToolSound)
            {
                AudioManager.Play(analyzeToolSound, null);
            }

            TutorialManager.CancelTutorialAnimations();

            if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.CheckIn)
            {
                MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.CatFile;
            }

            medicalCoroutine = Coroutine.Create(PlayCheckInAnimation(delegate
            {
                MonoBehaviourSingleton<UICatFileDialog>.Instance.Show(cachedTarget.Record, true, delegate
                {
                    SetMedicalState(MiniGameMedicalState.Complete);
                });
            }));
        }

        /// <summary>
        /// The sound plays after HandleMedicineDrop whether or not the drop was accepted; the same
        /// holds for the two handlers below.
        /// </summary>
        public void OnVaccinationDrop(UIAtlas atlas, string spriteName)
        {
            HandleMedicineDrop(CatHealthType.Vaccination);

            if (treatSyringeSound)
            {
                AudioManager.Play(treatSyringeSound, null);
            }
        }

        public void OnWormAttackDrop(UIAtlas atlas, string spriteName)
        {
            HandleMedicineDrop(CatHealthType.WormAttack);

            if (treatPillsSound)
            {
                AudioManager.Play(treatPillsSound, null);
            }
        }

        public void OnEarMitesDrop(UIAtlas atlas, string spriteName)
        {
            HandleMedicineDrop(CatHealthType.EarMites);

            if (treatEarsSound)
            {
                AudioManager.Play(treatEarsSound, null);
            }
        }

        /// <summary>
        /// Tutorial hints are cancelled even for a rejected drop. The drop is rejected while a
        /// sequence runs or when the medicine is wrong: a cat with EarMites ignores a Vaccination
        /// drop because the types differ.
        /// </summary>
        private void HandleMedicineDrop(CatHealthType medicalType)
        {
            TutorialManager.CancelTutorialAnimations();

            if (medicalCoroutine != null)
                return;

            if (cachedTarget.Record.HealthStatus != medicalType)
                return;


            if (OnMedicalDropped != null)
            {
                OnMedicalDropped();
            }

            // When the animation ends the cat stops looking nervous. In the Treatment tutorial
            // step two mentor messages come first, and the step becomes ChoresThree before the
            // game completes.
            medicalCoroutine = Coroutine.Create(PlayAnimation(medicalType, true, delegate
            {
                cachedTarget.Animation.EnableNervous(false);

                if(MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Treatment)
                {
                    MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(Localizer.Get("Tutorial.Message.Sickness.5"), 1, false, null, null, delegate()
                    {
                        MonoBehaviourSingleton<UIMentorMessageBox>.Instance.ShowNewMessage(Localizer.Get("Tutorial.Message.Sickness.6"), 1, false, delegate
                        {
                            MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.ChoresThree;
                            SetMedicalState(MiniGameMedicalState.Complete);
                        });
                    });
                }
                else
                {
                    SetMedicalState(MiniGameMedicalState.Complete);
                }

            }));
        }

        /// <summary>
        /// Each treatment type starts its animation and waits 2 seconds. None and unlisted types
        /// call onComplete at once.
        /// </summary>
        System.Collections.IEnumerator PlayAnimation(CatHealthType medicalType, bool correct , Action onComplete = null)
        {
            switch (medicalType)
            {
                case CatHealthType.None:
                    break;
                case CatHealthType.EarMites:
                    cachedTarget.Animation.TreatEars();
                    yield return new WaitForSeconds(2);
                    break;
                case CatHealthType.WormAttack:
                    cachedTarget.Animation.TreatPills();
                    yield return new WaitForSeconds(2);
                    break;
                case CatHealthType.Vaccination:
                    cachedTarget.Animation.TreatSyringe();
                    yield return new WaitForSeconds(2);
                    break;
                default:
                    break;
            }

            onComplete.SafeInvoke();
        }

        /// <summary>
        /// Gives the analyze step a one-second pause before its callback.
        /// </summary>
        System.Collections.IEnumerator PlayCheckInAnimation(Action onComplete = null)
        {
            yield return new WaitForSeconds(1.0f);

            onComplete.SafeInvoke();
        }

        /// <summary>
        /// Sets ToTired when the energy change would push energy below zero. For example, Energy 10
        /// plus -15 gives -5, which is refused, while 15 gives 0, which is allowed. The target must
        /// be a CatAgent or null, since the cast throws for other types.
        /// </summary>
        public override MiniGameStartError CheckStart(IMiniGameTarget target, object context = null)
        {
            var result = MiniGameStartError.None;

            var catAgent = (CatAgent)target;
            if (catAgent)
            {
                int energy = valueChanges.GetValue(CatPropertyType.Energy);
                if ((catAgent.Record.Energy + energy) < 0)
                {
                    result |= MiniGameStartError.ToTired;
                }
            }

            return result;
        }

        protected override System.Collections.IEnumerator StartSequence(System.Action onCompleted)
        {
            // Waits one frame before choosing the opening for the flow.
            yield return null;

            switch (miniGameType)
            {
                // The tutorial opens TutorialView. When the FirstAppStart flag reads false, the
                // player is asked whether to skip the tutorial; otherwise the first hint shows
                // directly.
                case MedicalMiniGameType.Tutorial:
                    MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("TutorialView", delegate
                    {
                        var isFirst = PlayerPrefsManager.GetBool("FirstAppStart");
                        if(isFirst == false)
                        {
                            MonoBehaviourSingleton<UIMessageBoxYesNo>.Instance.Show(string.Empty, "Tutorial.Skip.Request", MessageBoxButtons.Yes | MessageBoxButtons.No, 
                                delegate // on yes
                                {
                                    MonoBehaviourSingleton<TutorialManager>.Instance.SkipTutorial();
                                },
                                delegate // on no
                                {
                                    ShowFirstTutorial();
                                });
                        }
                        else
                        {
                            ShowFirstTutorial();
                        }

                        // The flag is cleared after the choice, so later tutorial starts offer the
                        // skip question.
                        PlayerPrefsManager.SetBool("FirstAppStart", false);
                    }, MenuDeactivationType.Deactivate);
                    break;
                case MedicalMiniGameType.CheckIn:                    
                    var tutManager = MonoBehaviourSingleton<TutorialManager>.Instance;
                    // At the CheckIn tutorial step the intro messages run first. Both paths end in
                    // the CheckIn state with the MiniGameMedical menu.
                    if(tutManager.CurrentTutorialStep == TutorialStep.CheckIn)
                    {
                        ShowCheckInTutorial();
                    }
                    else
                    {
                        SetMedicalState(MiniGameMedicalState.CheckIn);
                        MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("MiniGameMedical", null, MenuDeactivationType.Deactivate);                    
                    }

                    break;
                case MedicalMiniGameType.Treatment:
                    // The None state is left by OnEnter, and it opens tool selection set to return
                    // to MiniGameMedical. Any other state goes straight to Treating.
                    if (CurrentMedicalState == MiniGameMedicalState.None)
                    {
                        UIMenuSingleton<UIToolSelection>.Instance.Category = ToolSelectionCategory.Medical;
                        UIMenuSingleton<UIToolSelection>.Instance.PreviousMenuName = "MiniGameMedical";
                        MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("ToolSelection", null, MenuDeactivationType.Deactivate);
                    }
                    else
                    {
                        SetMedicalState(MiniGameMedicalState.Treating);
                        MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("MiniGameMedical", null, MenuDeactivationType.Deactivate);
                    }
                    break;
                default:
                    break;
            }

            // Invoked once the menus or messages are requested, not when the player finishes them.
            onCompleted.SafeInvoke();
        }

        /// <summary>
        /// Acts only while the tutorial view is the current menu, and only for the Petting step,
        /// where it shows the swipe hint.
        /// </summary>
        private void HandleTutorialStepChangedEvent(TutorialStep step)
        {
			if(MonoBehaviourSingleton<MenuManager>.Instance.currentMenu is UITutorialView)
			{
                switch (step)
                {
                    case TutorialStep.Petting:
                        ShowPettingTutorial();
                        break;
                    default:
                        break;
                }
			}
        }

        #region Tutorial
        private void ShowFirstTutorial()
        {
            // Registers for step changes so that the Petting step can later show its swipe hint.
            // The tap marker sits at the cat's screen position in the room camera, with -1 passed
            // as the second argument.
            MonoBehaviourSingleton<TutorialManager>.Instance.onTutorialStepChanged += HandleTutorialStepChangedEvent;

            var medRoom = UnityEngine.Object.FindObjectOfType<Medicalroom>();
            var tapPosition = TutorialManager.TransformWorldObjectPosition(cachedTarget.cachedTransform, medRoom.Camera);
            TutorialManager.ShowTutorialTap(tapPosition, -1);
        }

        private void ShowPettingTutorial()
        {
            var medRoom = UnityEngine.Object.FindObjectOfType<Medicalroom>();

            var handNodes = medRoom.CatTutorialNodes;

            // The four points alternate between the first two hand nodes, so the swipe goes back
            // and forth twice. The room needs at least two tutorial nodes.
            Vector3[] tutorialSwipepoints = new Vector3[4];
            tutorialSwipepoints[0] = TutorialManager.TransformWorldObjectPosition(handNodes[0], medRoom.Camera);
            tutorialSwipepoints[1] = TutorialManager.TransformWorldObjectPosition(handNodes[1], medRoom.Camera);
            tutorialSwipepoints[2] = TutorialManager.TransformWorldObjectPosition(handNodes[0], medRoom.Camera);
            tutorialSwipepoints[3] = TutorialManager.TransformWorldObjectPosition(handNodes[1], medRoom.Camera);
            TutorialManager.ShowTutorialSwipe(tutorialSwipepoints, true);
        }

        private void ShowCheckInTutorial()
        {
            // Three mentor messages are chained through their close callbacks, with the mentor's
            // name put into the second one. Only the last one opens the check-in state and menu.
            MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(Localizer.Get("Tutorial.Message.Intro.1"), 1, false, null, null, delegate()
            {
                MonoBehaviourSingleton<UIMentorMessageBox>.Instance.ShowNewMessage(Localizer.Get("Tutorial.Message.Intro.2").Substitute("{MENTORNAME}", Localizer.Get("Mentor.Name")), 1, false, null, null, delegate()
                {
                    MonoBehaviourSingleton<UIMentorMessageBox>.Instance.ShowNewMessage(Localizer.Get("Tutorial.Message.Intro.3"), 1, false, delegate
                    {
                        SetMedicalState(MiniGameMedicalState.CheckIn);
                        MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu("MiniGameMedical", null, MenuDeactivationType.Deactivate);
                    });
                });
            });
        }
        #endregion Tutorial
    }
}
