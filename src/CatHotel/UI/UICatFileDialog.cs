/*
 * Shows one cat's record as labels, icons and six fill bars, and runs the tutorial steps tied to
 * this screen. UpdateData draws the bars and illness icons from the record's LastShown values, and
 * AnimateProgress, started once the base dialog has finished showing, tweens only the bars whose
 * current value differs from the last shown one, writing each new value into LastShown when its
 * tween completes so the next opening starts from there. Show also reads the TutorialManager step:
 * for four steps it greys out the close button and runs a chained tutorial, and
 * PerformDefaultAction ignores the default action until tutorialFinished is set.
 */
namespace CatHotel.UI
{
    using UnityEngine;
    using System;

    using elbeRo.Localization;

    /// <summary>
    /// This dialog show a cat file with its informations.
    /// </summary>
    public class UICatFileDialog : AbstractDialog<UICatFileDialog>
    {
        /// <summary>
        /// Text and sprites filled by UpdateData from the cat passed to Show.
        /// </summary>
        [Header("Dynamic Cat Data")]
        [SerializeField]
        private UILabel nameLabel;
        [SerializeField]
        private UILabel briefingLabel;
        [SerializeField]
        private UILabel raceLabel;
        [SerializeField]
        private UILabel daysLabel;
        [SerializeField]
        private UILabel daysRightLabel;
        [SerializeField]
        private UILabel daysLeftLabel;
        [SerializeField]
        private UISprite genderIcon;
        [SerializeField]
        private UISprite image;
        [SerializeField]
        private UISprite ownerImage;
        [SerializeField]
        private UILabel missionTitle;


        /// <summary>
        /// The four property bars, each tweened by AnimateProgress and marked by UpdateData when
        /// its property is a mission target.
        /// </summary>
        [Header("Dynamic Cat Data Bars")]
        [SerializeField]
        private UICatFileBar wellBeingBar;
        [SerializeField]
        private UICatFileBar funBar;
        [SerializeField]
        private UICatFileBar hygieneBar;
        [SerializeField]
        private UICatFileBar healthBar;
        
        /// <summary>
        /// Ease and duration shared by all six bar tweens in AnimateProgress.
        /// </summary>
        [SerializeField]
        private GoEaseType fillBarEaseType;
        [SerializeField]
        private float fillBarTime;
        /// <summary>
        /// Spawned through GameObjectPool at a bar's icon when that bar's tween completes;
        /// energyDroppedFX takes its place for the energy bar. Leaving either unassigned means no
        /// effect is spawned.
        /// </summary>
        [SerializeField]
        private GameObject barFilledFX;
        [SerializeField]
        private GameObject energyDroppedFX;

        /// <summary>
        /// Each illness icon matches a different HealthStatus value, so at most one is active, and
        /// the container shows for any status other than None; the checkmark follows
        /// MedicalTreatmentAvailable instead, shown when no treatment is available.
        /// </summary>
        [Header("Health Status")]
        [SerializeField]
        private GameObject healthStatus;
        [SerializeField]
        private GameObject healthEarMitesSprite;
        [SerializeField]
        private GameObject healthWormAttackSprite;
        [SerializeField]
        private GameObject healthVaccinationSprite;
        [SerializeField]
        private GameObject healthCheckmarkSprite;
        
        /// <summary>
        /// At most one of the toy icons is active, and the container shows for any favorite toy
        /// other than None.
        /// </summary>
        [Header("Favorite Toy")]
        [SerializeField]
        private GameObject favoriteToySprite;
        [SerializeField]
        private GameObject teaserSprite;
        [SerializeField]
        private GameObject laserpointerSprite;
        [SerializeField]
        private GameObject smasherSprite;

        /// <summary>
        /// Plain UISprites filled through fillAmount instead of UICatFileBar; the icons are where
        /// the energy and mission effects spawn.
        /// </summary>
        [Header("Bars")]
        [SerializeField]
        private UISprite energyBar;
        [SerializeField]
        private UISprite energyBarIcon;
        [SerializeField]
        private UISprite conditionBar;
        [SerializeField]
        private UISprite conditionBarIcon;

        /// <summary>
        /// Set by Show; UpdateData reads it and AnimateProgress writes its LastShown values.
        /// </summary>
        private CatRecord currentCat;

        /// <summary>
        /// Keys for the four bar names; an empty LocaID makes UpdateData use a fixed English
        /// fallback.
        /// </summary>
        [Header("Localization")]
        [SerializeField]
        private LocalizationSelector wellBeingBarText = new LocalizationSelector("CatFile");
        [SerializeField]
        private LocalizationSelector hygieneBarText = new LocalizationSelector("CatFile");
        [SerializeField]
        private LocalizationSelector funBarText = new LocalizationSelector("CatFile");
        [SerializeField]
        private LocalizationSelector healthBarText = new LocalizationSelector("CatFile");

        public override bool HideCurrentMenu { get; set; }

        /// <summary>
        /// onHide goes to the base Show; bar animation and the tutorial start in the base's
        /// completion callback, so they run only after the dialog has finished showing.
        /// </summary>
        public void Show(CatRecord cat, bool hideCurrent = false, Action onHide = null, Action onCompleted = null)
        {
            this.currentCat = cat;
            this.HideCurrentMenu = hideCurrent;
            // Reset on every Show so PerformDefaultAction ignores the default action until a
            // tutorial path or the default case sets it again.
            this.tutorialFinished = false;

            // Disable close button while tutorial is shown.
            var currentTutorialStep = MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep;
            // These four steps are exactly the tutorial cases below; the button is greyed out
            // before the dialog appears, and every tutorial path re-enables it when it ends.
            if (currentTutorialStep == TutorialStep.CatFile || 
                currentTutorialStep == TutorialStep.PlayFinished || 
                currentTutorialStep == TutorialStep.CareShop ||
                currentTutorialStep == TutorialStep.Treatment)
            {
                this.SetActiveBackButton(false);
            }
            else
            {
                this.SetActiveBackButton(true);
            }

            // The step is read again after showing; any step without a tutorial re-enables the
            // button and marks the tutorial finished at once, so the close action works straight
            // away.
            base.Show(onHide, () => 
            {
                //Fill Bars
                this.AnimateProgress();

                //Tutorial.
                switch (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep)
                {
                    case TutorialStep.CatFile:
                        this.ShowCatFileTutorial();
                        break;
                    case TutorialStep.PlayFinished:
                        this.ShowPlayFinishedTutorial();
                        break;
                    case TutorialStep.CareShop:
                        this.ShowCareTutorial();
                        break;
                    case TutorialStep.Treatment:
                        this.ShowTreatmentTutorial();
                        break;
                    default:
                        this.SetActiveBackButton(true);
                        this.tutorialFinished = true;
                        break;
                }
            });
        }

        /// <summary>
        /// Disabling turns off the button's colliders and dims every child sprite, inactive ones
        /// included, to half alpha; enabling restores colliders and full alpha.
        /// </summary>
        private void SetActiveBackButton(bool enable)
        {
            this.closeButton.EnableColliders(enable);
            UISprite[] sprites = this.closeButton.GetComponentsInChildren<UISprite>(true);
            for (int i = 0; i < sprites.Length; i++)
            {
                sprites[i].alpha = enable ? 1f : 0.5f;
            }
        }

        /// <summary>
        /// UpdateData sets the bars from the LastShown values; here each changed bar moves to its
        /// current value and, when its tween ends, spawns its effect and stores the current value
        /// as LastShown. Example: LastShownFun 40 and Fun 70 tweens the fun bar and then sets
        /// LastShownFun to 70; opening again with Fun still 70 skips the fun bar and its effect.
        /// </summary>
        private void AnimateProgress()
        {
            //Well being 
            if (this.currentCat.LastShownWellBeing != this.currentCat.WellBeing)
            {
                this.wellBeingBar.AnimateFillAmount(this.currentCat.WellBeing, this.fillBarTime, this.fillBarEaseType, () =>
                    {
                        //Activate FX when the fill bar is filled
                        if (this.barFilledFX && this.wellBeingBar.FillBarIcon)
                        {
                            GameObjectPool.Instantiate(this.barFilledFX, this.wellBeingBar.FillBarIcon.transform, this.wellBeingBar.FillBarIcon.transform.position);
                        }

                        this.currentCat.LastShownWellBeing = this.currentCat.WellBeing;
                    });
            }

            //Hygiene
            if (this.currentCat.LastShownHygiene != this.currentCat.Hygiene)
            {
                this.hygieneBar.AnimateFillAmount(this.currentCat.Hygiene, this.fillBarTime, this.fillBarEaseType, () =>
                    {
                        //Activate FX when the fill bar is filled
                        if (this.barFilledFX && this.hygieneBar.FillBarIcon)
                        {
                            GameObjectPool.Instantiate(this.barFilledFX, this.hygieneBar.FillBarIcon.transform, this.hygieneBar.FillBarIcon.transform.position);
                        }

                        this.currentCat.LastShownHygiene = this.currentCat.Hygiene;
                    });
            }

            //Fun
            if (this.currentCat.LastShownFun != this.currentCat.Fun)
            {
                this.funBar.AnimateFillAmount(this.currentCat.Fun, this.fillBarTime, this.fillBarEaseType, () =>
                    {
                        //Activate FX when the fill bar is filled
                        if (this.barFilledFX && this.funBar.FillBarIcon)
                        {
                            GameObjectPool.Instantiate(this.barFilledFX, this.funBar.FillBarIcon.transform, this.funBar.FillBarIcon.transform.position);
                        }

                        this.currentCat.LastShownFun = this.currentCat.Fun;
                    });
            }

            //Health
            if(this.currentCat.LastShownHealth != this.currentCat.Health)
            {
                // This callback also switches the illness icons from LastShownHealthStatus, as
                // UpdateData drew them, to the current HealthStatus; when Health is unchanged this
                // block does not run and the icons stay as UpdateData drew them.
                this.healthBar.AnimateFillAmount(this.currentCat.Health, this.fillBarTime, this.fillBarEaseType, () =>
                    {
                        //Activate FX when the fill bar is filled
                        if (this.barFilledFX && this.healthBar.FillBarIcon)
                        {
                            GameObjectPool.Instantiate(this.barFilledFX, this.healthBar.FillBarIcon.transform, this.healthBar.FillBarIcon.transform.position);
                        }

                        this.currentCat.LastShownHealth = this.currentCat.Health;

                        //Health Status
                        NGUITools.SetActive(this.healthStatus, this.currentCat.HealthStatus != CatHealthType.None);
                        NGUITools.SetActive(this.healthEarMitesSprite, this.currentCat.HealthStatus == CatHealthType.EarMites);
                        NGUITools.SetActive(this.healthVaccinationSprite, this.currentCat.HealthStatus == CatHealthType.Vaccination);
                        NGUITools.SetActive(this.healthWormAttackSprite, this.currentCat.HealthStatus == CatHealthType.WormAttack);
                        NGUITools.SetActive(this.healthCheckmarkSprite, !this.currentCat.MedicalTreatmentAvailable); 
                    });
            }

            //Energy
            if(this.currentCat.LastShownEnergy != this.currentCat.Energy)
            {
                //fill amount dont use the percentage value -> 87 -> 87f / 100 -> 0,87
                float value = this.currentCat.Energy / 100f;

                // Energy is tweened directly on the UISprite's fillAmount through Go, and
                // completion spawns energyDroppedFX at the energy icon instead of the shared fill
                // effect.
                Go.to(this.energyBar, this.fillBarTime, new GoTweenConfig()
                    .setEaseType(this.fillBarEaseType)
                    .floatProp("fillAmount", value)
                    .onComplete((t) =>
                        {
                            //Activate FX when the fill bar is filled
                            if (this.energyDroppedFX)
                            {
                                GameObjectPool.Instantiate(this.energyDroppedFX, this.energyBarIcon.transform, this.energyBarIcon.transform.position);
                            }

                            this.currentCat.LastShownEnergy = this.currentCat.Energy;
                        }));
            }

            //Mission progress
            if (this.currentCat.LastShownMissionProgress != this.currentCat.MissionProgress)
            {
                //fill amount dont use the percentage value -> 87 -> 87f / 100 -> 0,87
                float value = this.currentCat.MissionProgress / 100f;

                // Same tween for the mission progress bar; the fill effect spawns at the condition
                // icon with only the prefab checked.
                Go.to(this.conditionBar, this.fillBarTime, new GoTweenConfig()
                    .setEaseType(this.fillBarEaseType)
                    .floatProp("fillAmount", value)
                    .onComplete((t) =>
                    {
                        //Activate FX when the fill bar is filled
                        if (this.barFilledFX)
                        {
                            GameObjectPool.Instantiate(this.barFilledFX, this.conditionBarIcon.transform, this.conditionBarIcon.transform.position);
                        }

                        this.currentCat.LastShownMissionProgress = this.currentCat.MissionProgress;
                    }));
            }
        }

        /// <summary>
        /// Needs currentCat from Show. Bars and illness icons are drawn from LastShown values,
        /// leaving the move to current values to AnimateProgress, while the checkmark and favorite
        /// toy use current values.
        /// </summary>
        public override void UpdateData()
        {
            this.nameLabel.text = currentCat.GetLocalizedName();
            this.raceLabel.text = CatRecord.GetLocalizedType(currentCat.Type);
            this.missionTitle.text = this.currentCat.MissionRecord.GetLocalizedMissionTitle();
            this.briefingLabel.text = this.currentCat.GetLocalizedMissionBriefing();

            // The +1 counts today as remaining: a 10-day mission shows 10 on CurrentDay 1 and 1 on
            // CurrentDay 10.
            int remainingDays = (this.currentCat.MissionRecord.missionDays - this.currentCat.CurrentDay) + 1;

            // The count is split across two labels; 7 days shows 0 on the left and 7 on the right,
            // 15 days shows 1 and 5.
            int tens = (remainingDays / 10) % 10;
            // Units is the last digit, so for 123 days tens is 2 and units is 3; a negative count
            // gives a negative units digit, e.g. -3 gives tens 0 and units -3.
            int units = remainingDays % 10;

            this.daysLabel.text = Localizer.Get("Mission.Progress.Days").ToUpper();
            this.daysLeftLabel.text = tens.IntToStringCulture();
            this.daysRightLabel.text = units.IntToStringCulture();

            //Owner image.
            Owner owner = MonoBehaviourSingleton<OwnerManager>.Instance.GetOwner(this.currentCat.Owner.ownerId);
            // With no owner found, the owner image keeps whatever sprite it showed before.
            if (owner)
            {
                this.ownerImage.ApplySerializedSprite(owner.image, false, true);
            }

            //Gender icon.
            this.genderIcon.ApplySerializedSprite(MonoBehaviourSingleton<UIResourceManager>.Instance.GetGenderIcon(this.currentCat.gender), false, true);

            //Cat image.
            CatVariation variation = this.currentCat.Variation;
            // As with the owner, a missing variation leaves the previous cat image in place.
            if (variation)
            {
                this.image.ApplySerializedSprite(variation.image, false, true);
            }

            // missionTarget is a set of flags tested by masking, so a mission targeting WellBeing
            // and Fun marks both of those bars and leaves the other two unmarked.
            CatPropertyType missionTarget = this.currentCat.MissionRecord.missionTarget;
            this.wellBeingBar.IsMissionTarget = (missionTarget & CatPropertyType.WellBeing) == CatPropertyType.WellBeing;
            this.hygieneBar.IsMissionTarget = (missionTarget & CatPropertyType.Hygiene) == CatPropertyType.Hygiene;
            this.funBar.IsMissionTarget = (missionTarget & CatPropertyType.Fun) == CatPropertyType.Fun;
            this.healthBar.IsMissionTarget = (missionTarget & CatPropertyType.Health) == CatPropertyType.Health;

            // Values are normalized by GameConfiguration before being used as fill amounts.
            this.wellBeingBar.FillAmount = GameConfiguration.GetNormalizedCatPropertyValue(this.currentCat.LastShownWellBeing);
            this.hygieneBar.FillAmount = GameConfiguration.GetNormalizedCatPropertyValue(this.currentCat.LastShownHygiene);
            this.funBar.FillAmount = GameConfiguration.GetNormalizedCatPropertyValue(this.currentCat.LastShownFun);
            this.healthBar.FillAmount = GameConfiguration.GetNormalizedCatPropertyValue(this.currentCat.LastShownHealth);

            // An empty LocaID falls back to the fixed English name after the colon.
            this.wellBeingBar.LocalizedName = this.wellBeingBarText.LocaID != string.Empty ? Localizer.Get(this.wellBeingBarText.LocaID) : "Satiety";
            this.funBar.LocalizedName = this.funBarText.LocaID != string.Empty ? Localizer.Get(this.funBarText.LocaID) : "Fun";
            this.hygieneBar.LocalizedName = this.hygieneBarText.LocaID != string.Empty ? Localizer.Get(this.hygieneBarText.LocaID) : "Cleanliness";
            this.healthBar.LocalizedName = this.healthBarText.LocaID != string.Empty ? Localizer.Get(this.healthBarText.LocaID) : "Healthiness";

            //Health Status
            NGUITools.SetActive(this.healthStatus, this.currentCat.LastShownHealthStatus != CatHealthType.None);
            NGUITools.SetActive(this.healthEarMitesSprite, this.currentCat.LastShownHealthStatus == CatHealthType.EarMites);
            NGUITools.SetActive(this.healthVaccinationSprite, this.currentCat.LastShownHealthStatus == CatHealthType.Vaccination);
            NGUITools.SetActive(this.healthWormAttackSprite, this.currentCat.LastShownHealthStatus == CatHealthType.WormAttack);
            NGUITools.SetActive(this.healthCheckmarkSprite, !this.currentCat.MedicalTreatmentAvailable);

            //Favorite Toy.
            NGUITools.SetActive(this.favoriteToySprite, this.currentCat.FavoriteToy != CatToyType.None);
            NGUITools.SetActive(this.teaserSprite, this.currentCat.FavoriteToy == CatToyType.Teaser);
            NGUITools.SetActive(this.laserpointerSprite, this.currentCat.FavoriteToy == CatToyType.Laserpointer);
            NGUITools.SetActive(this.smasherSprite, this.currentCat.FavoriteToy == CatToyType.Smasher);
         
            //Energy
            this.energyBar.fillAmount = GameConfiguration.GetNormalizedCatPropertyValue(this.currentCat.LastShownEnergy);

            // Condition
            this.conditionBar.fillAmount = GameConfiguration.GetNormalizedCatPropertyValue(this.currentCat.LastShownMissionProgress);
        }

        /// <summary>
        /// Gates PerformDefaultAction: false from Show until the active tutorial path ends, or set
        /// at once when the step has no tutorial.
        /// </summary>
        private bool tutorialFinished;

        //Tutorial - CatFile
        private void ShowCatFileTutorial()
        {
            // Each step starts in the previous step's callback, so the sequence runs strictly in
            // order: two mentor messages, then four one-second highlights on the well-being, fun,
            // hygiene and health bar icons (each icon is the last argument of its
            // ShowTimedIndicator call, so the outermost call highlights well-being), then three
            // more messages with {CATNAME} filled by a localized cat name. The last callback marks
            // the tutorial finished, re-enables the close button and points a tap hint at it.
            UIMentorMessageBox.Instance.Show(Localizer.Get("Tutorial.Message.Intro.4"), 
                2,
                false, null, null, () =>
                {
                    UIMentorMessageBox.Instance.ShowNewMessage(Localizer.Get("Tutorial.Message.Intro.5"), 1,
                        false, () =>
                        {
                            MonoBehaviourSingleton<TutorialManager>.Instance.ShowTimedIndicator(HighlightType.Small, 
                                false, 1f, () =>
                                {
                                    MonoBehaviourSingleton<TutorialManager>.Instance.ShowTimedIndicator(HighlightType.Small, 
                                        false, 1f, () =>
                                        {
                                            MonoBehaviourSingleton<TutorialManager>.Instance.ShowTimedIndicator(HighlightType.Small, 
                                                false, 1f, () =>
                                                {
                                                    MonoBehaviourSingleton<TutorialManager>.Instance.ShowTimedIndicator(HighlightType.Small, 
                                                        false, 1f, () =>
                                                        {
                                                            UIMentorMessageBox.Instance.Show(Localizer.Get("Tutorial.Message.Intro.6"), 1,
                                                                false, null, null, () =>
                                                                {
                                                                    UIMentorMessageBox.Instance.ShowNewMessage(StringExtension.Substitute(Localizer.Get("Tutorial.Message.Intro.11"), "{CATNAME}", Localizer.Get("Cat.Name.Female.25")), 
                                                                        1,
                                                                        false, null, null, () =>
                                                                        {
                                                                            UIMentorMessageBox.Instance.ShowNewMessage(Localizer.Get("Tutorial.Message.Intro.12"), 
                                                                                1,
                                                                                false, () => 
                                                                                { 
                                                                                    this.tutorialFinished = true; 
                                                                                    this.SetActiveBackButton(true);
                                                                                    TutorialManager.ShowTutorialTap(this.closeButton.transform.position);
                                                                                });
                                                                        });
                                                                });
                                                        }, this.healthBar.BarIcon);
                                                }, this.hygieneBar.BarIcon);
                                        }, this.funBar.BarIcon);
                                }, this.wellBeingBar.BarIcon);
                        });
                });
        }

        /// <summary>
        /// After a message, highlights the fun bar's fill icon, and after a second message the
        /// energy icon, three seconds each; instead of finishing, it sets the step to CareShop and
        /// continues straight into ShowCareTutorial, which re-enables the close button and sets
        /// tutorialFinished.
        /// </summary>
        private void ShowPlayFinishedTutorial()
        {
            UIMentorMessageBox.Instance.Show(Localizer.Get("Tutorial.Message.Fun.8"), 1,
                                false, () =>
                                {
                                    MonoBehaviourSingleton<TutorialManager>.Instance.ShowTimedIndicator(HighlightType.Small,
                                        false, 3f, () =>
                                        {
                                            UIMentorMessageBox.Instance.Show(Localizer.Get("Tutorial.Message.Fun.9"), 1,
                                                                false, () =>
                                                                {
                                                                    MonoBehaviourSingleton<TutorialManager>.Instance.ShowTimedIndicator(HighlightType.Small,
                                                                        false, 3f, () =>
                                                                        {
                                                                            MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.CareShop;
                                                                            ShowCareTutorial();
                                                                        }, new[] { this.energyBarIcon.gameObject });
                                                                });
                                                        }, this.funBar.FillBarIcon);
                                });
        }

        /// <summary>
        /// Reached from Show for the CareShop step or from the end of ShowPlayFinishedTutorial;
        /// highlights the hygiene bar's fill icon for three seconds between two messages, then ends
        /// like the other paths.
        /// </summary>
        private void ShowCareTutorial()
        {
            UIMentorMessageBox.Instance.Show(StringExtension.Substitute(Localizer.Get("Tutorial.Message.Shop.1"), "{CATNAME}",Localizer.Get("Cat.Name.Female.25")), 
                1,
                false, () =>
                {
                    MonoBehaviourSingleton<TutorialManager>.Instance.ShowTimedIndicator(HighlightType.Small,
                                        false, 3f, () =>
                                        {
                                            UIMentorMessageBox.Instance.Show(Localizer.Get("Tutorial.Message.Shop.2"), 
                                                1,
                                                false, () =>
                                            {
                                                this.SetActiveBackButton(true);
                                                TutorialManager.ShowTutorialTap(this.closeButton.transform.position);
                                                this.tutorialFinished = true;
                                            });
                                        }, this.hygieneBar.FillBarIcon);
                });
        }

        /// <summary>
        /// Highlights the health status container, which UpdateData shows only when
        /// LastShownHealthStatus is not None, then ends like the other paths with {CATNAME} filled
        /// by a localized cat name.
        /// </summary>
        private void ShowTreatmentTutorial()
        {
            UIMentorMessageBox.Instance.Show(Localizer.Get("Tutorial.Message.Sickness.3"), 1,
                                false, () =>
                                {
                                    MonoBehaviourSingleton<TutorialManager>.Instance.ShowTimedIndicator(HighlightType.Small,
                                        false, 3f, () =>
                                        {
                                            UIMentorMessageBox.Instance.Show(StringExtension.Substitute(Localizer.Get("Tutorial.Message.Sickness.4"), "{CATNAME}", Localizer.Get("Cat.Name.Male.19")), 
                                                1, 
                                                false, () =>
                                            {
                                                this.SetActiveBackButton(true);
                                                TutorialManager.ShowTutorialTap(this.closeButton.transform.position);
                                                this.tutorialFinished = true;
                                            });
                                        }, this.healthStatus);
                                });
        }

        /// <summary>
        /// Does nothing until tutorialFinished is true, so the default action cannot close the
        /// dialog mid-tutorial. Once finished it clears tutorial indicators and animations; only
        /// the CatFile step advances here, to ChoresOne, and other steps are left as they are
        /// before the base action runs.
        /// </summary>
        protected override void PerformDefaultAction()
        {
            if (this.tutorialFinished)
            {
                //hide indicators.
                MonoBehaviourSingleton<TutorialManager>.Instance.HideInactiveIndicators();
                TutorialManager.CancelTutorialAnimations();

                TutorialStep currentTutorialStep = MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep;
                if (currentTutorialStep == TutorialStep.CatFile)
                {
                    MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.ChoresOne;
                }

                base.PerformDefaultAction();
            }
        }
    }
}
