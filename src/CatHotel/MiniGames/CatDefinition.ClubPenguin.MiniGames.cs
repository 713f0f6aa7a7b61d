/*
 * Contracts and enums for the mini games. An IMiniGame works against an IMiniGameTarget: it offers
 * enter and exit, start, the three Unity update ticks, and complete or cancel with optional
 * callbacks, and it exposes its MiniGameState through CurrentState and the OnStateChanged event.
 * The target takes started, completed, canceled and targeted notifications and supplies a camera
 * pose for the game. ITrick describes gesture-driven tricks on a CatAgent, and the remaining enums
 * name items, errors and per-game states.
 */
using System;

using UnityEngine;

namespace CatHotel.MiniGames
{
    /// <summary>
    /// Also extends IPausable and IReset, so an instance can be paused, continued and reset for
    /// reuse.
    /// </summary>
    public interface IMiniGame : IPausable, IReset
    {
        event Action<IMiniGame> OnStateChanged;

        MiniGameState CurrentState { get; }
        bool IsRunning { get; }

        IMiniGameTarget Target { get; }

        bool CanPet { get; }

        void OnEnter(object context = null, Action onCompleted = null);
        void OnExit(IMiniGame target = null);

        void Start();

        void Update();
        void FixedUpdate();
        void LateUpdate();

        void Complete(Action<IMiniGame> onCompleted = null);
        void Cancel(Action<IMiniGame> onCanceled = null);

        /// <summary>
        /// Generic lookup of the target as type C, which must be a reference type implementing
        /// IMiniGameTarget.
        /// </summary>
        C GetTarget<C>() where C : class, IMiniGameTarget;
        void SetTarget(IMiniGameTarget target);

        /// <summary>
        /// Checks if a minigame can transit into another minigame.
        /// </summary>
        MiniGameStartError CheckStart(IMiniGameTarget target, object context = null);
    };

    public interface IMiniGameTarget
    {
        void OnMiniGameStarted(IMiniGame miniGame);
        void OnMiniGameCompleted(IMiniGame miniGame);
        void OnMiniGameCanceled(IMiniGame miniGame);

        void OnMiniGameTarget(IMiniGame miniGame);

        /// <summary>
        /// Outputs a camera pose for the game; fov and farPlane are nullable, so a target can leave
        /// them without a value.
        /// </summary>
        void GetCameraTarget(IMiniGame miniGame, Camera source,
            out Vector3 position, out Quaternion rotation,
            out float? fov, out float? farPlane, out CameraState.Type state);
    }

    /// <summary>
    /// Game lifecycle values; None is 0 and so is the default.
    /// </summary>
    public enum MiniGameState
    {
        None,
        Running,
        Canceled,
        Completed,
    }

    [Flags]
    public enum MiniGameStartError
    {
        None = 0,
        /// <summary>
        /// ToTired is 1 and CanNotBeTransit is 2. None is zero: a CheckStart result with no error
        /// bit set.
        /// </summary>
        ToTired = (1 << 0),
        CanNotBeTransit = (1 << 1),
    }

    /// <summary>
    /// Smasher items are bits 1 to 256, with None at 0.
    /// </summary>
    [Flags]
    public enum SmasherItemType
    {
        None = 0,
        Cake = (1 << 0),
        CandyBowl = (1 << 1),
        Cup = (1 << 2),
        DogTrophy = (1 << 3),
        Duck = (1 << 4),
        Egg = (1 << 5),
        Iphone = (1 << 6),
        Pig = (1 << 7),
        Vase = (1 << 8),
    }

    /// <summary>
    /// No zero member; the five items are bits 1 to 16.
    /// </summary>
    [Flags]
    public enum LaserpointerItemType
    {
        CrystalGlasses = (1 << 0),
        CardboardBox = (1 << 1),
        Cardhouse = (1 << 2),
        FoamCubes = (1 << 3),
        Ball = (1 << 4),
    }

    /// <summary>
    /// Bits can combine, so a missing camera and a missing cat together give 3.
    /// </summary>
    [Flags]
    public enum LaserpointerError
    {
        None = 0,
        MissingCamera = (1 << 0),
        MissingCat = (1 << 1),
    }

    /// <summary>
    /// Laserpointer round phases from None at 0 to Failed at 6.
    /// </summary>
    public enum LaserpointerState
    {
        None = 0,

        Countdown,

        Start,

        Idle,

        Moving,

        Finished,

        Failed,
    }

    [Flags]
    public enum MedicalItemType
    {
        Default = (1 << 0),
        Silver = (1 << 1),
        Gold = (1 << 2),
    }

    public enum MedicalMiniGameType
    {
        CheckIn,
        Treatment,
        Tutorial,
    }

    [Flags]
    public enum TeaserItemType
    {
        FeatherTeaser = (1 << 0),
        FairyTeaser = (1 << 1),
        MouseTeaser = (1 << 2),
    }

    [Flags]
    public enum CareItemType
    {
        Default = (1 << 0),
        Silver = (1 << 1),
        Gold = (1 << 2),
    }

    /// <summary>
    /// Care steps: FirstBrush 1 through Goodie 4, then Complete 5.
    /// </summary>
    public enum MiniGameCareState
    {
        None = 0,
        FirstBrush,
        Powder,
        Comb,
        Goodie,

        Complete,
    }

    public enum MiniGameType
    {
        None,
        Care,
        Medical,
        PlayLaserpointer,
        PlaySmasher,
        PlayTeaser,
    }

    public enum MiniGamePlayState
    {
        Selection,
        Teaser,
        Laserpointer,
        Smasher,
        Complete,
    }

    public enum MiniGameMedicalState
    {
        None,
        CheckIn,
        Treating,
        Complete,
    }

    /// <summary>
    /// Used to mark different mini game items.
    /// </summary>
    public enum MiniGameItemType
    {
        /// <summary>
        /// Invalid is 0, so an unset value reads as Invalid; the item kinds then run from 1 to 5.
        /// </summary>
        Invalid = 0,
        SmasherItem = 1,
        LaserpointerItem,
        TeaserItem,
        CareItem,
        MedicalItem,
    }

    /// <summary>
    /// Trick contract, also pausable and resettable: Activate takes a CatAgent, and events report
    /// success, failure and activation.
    /// </summary>
    public interface ITrick : IPausable, IReset
    {
        event Action<ITrick> OnSucceeded;
        event Action<ITrick> OnFailed;
        event Action<ITrick> OnActivated;

        bool Enabled { get; }

        CatAgent Target { get; }

        SerializedSprite TrickImage { get; }

        bool IsTutorialEnabled { get; set; }

        void Activate(CatAgent catAgent);
        void Deactivate();

        void ShowTutorial();

        /// <summary>
        /// Both perform methods take a callback that receives the trick.
        /// </summary>
        void PerformTrick(Action<ITrick> onCompleted);
        void PerformFail(Action<ITrick> onCompleted);

        bool OnGesture(OneDollar.NBestList result);
    }

    /// <summary>
    /// Petting zones numbered 0 to 5, with Idle first.
    /// </summary>
    public enum PetZone
    {
        Idle,
        Head,
        Chin,
        Back,
        Side,
        Belly
    }
}
