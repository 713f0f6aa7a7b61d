/*
 * Shared enums and small types for the cat hotel game. Many enums here are [Flags] with one bit
 * per member, so values combine with | and are tested with &, and several define All as ~0 to
 * cover every bit. Enums tagged DataContract or EnumMember take part in
 * System.Runtime.Serialization data contracts. CameraState bundles a camera pose, field of view
 * and a named state, and IPlayer exposes a player record.
 */
using System;
using System.Runtime.Serialization;

using UnityEngine;

namespace CatHotel
{
    /// <summary>
    /// Each room kind owns one bit, so a mask such as CatRoom | PlayRoom (1 + 128 = 129) names
    /// several rooms at once.
    /// </summary>
    [Flags]
    public enum RoomType
    {
        None = 0,

        CatRoom = 1 << 0,

        CatBox1 = 1 << 1,
        CatBox2 = 1 << 2,
        CatBox3 = 1 << 3,
        CatBox4 = 1 << 4,
        CatBox5 = 1 << 5,
        CatBox6 = 1 << 6,

        PlayRoom = 1 << 7,
        CareRoom = 1 << 8,
        MedicalRoom = 1 << 9,

        /// <summary>
        /// CatBoxes is its own bit, 1024, and is not the union of CatBox1 to CatBox6, which
        /// together make 126.
        /// </summary>
        CatBoxes = 1 << 10,

        /// <summary>
        /// ~0 is -1 as an int with every bit set, so masking any member with All keeps that member.
        /// </summary>
        All = ~0,
    }

    /// <summary>
    /// Three floor, three wall and three air tricks take bits 0 to 8, values 1 to 256.
    /// </summary>
    [Flags]
    public enum TrickType
    {
        None = 0,

        Floor01 = 1 << 0,
        Floor02 = 1 << 1,
        Floor03 = 1 << 2,
        Wall01 = 1 << 3,
        Wall02 = 1 << 4,
        Wall03 = 1 << 5,
        Air01 = 1 << 6,
        Air02 = 1 << 7,
        Air03 = 1 << 8,

        All = ~0,
    }

    /// <summary>
    /// Snapshot of a camera: world position, rotation, field of view and the named state it belongs
    /// to.
    /// </summary>
    public struct CameraState
    {
        /// <summary>
        /// Enum to mark different camera states.
        /// </summary>
        public enum Type
        {
            Default,
            CatBox,
            Detail,
            Pet,
            Care,
            Medical,
            Play,
            Decorating,
            Outside
        };

        public Vector3 position;
        public Quaternion rotation;
        public float fov;
        public CameraState.Type state;
    };

    /// <summary>
    /// Error bits are 1, 4, 8 and 16, so one check can report several reasons together, e.g.
    /// LevelToLow | ThemeIsLocked is 24.
    /// </summary>
    [Flags]
    public enum DecorationError
    {
        None = 0,
        PlayerDoesNotOwnItem = (1 << 0),
        TargetDecorationNotFound = (1 << 2),
        LevelToLow = (1 << 3),
        ThemeIsLocked = (1 << 4),
    }

    /// <summary>
    /// Ordinal categories numbered 0 to 4.
    /// </summary>
    public enum ItemCategory
    {
        First,
        Second,
        Third,
        Fourth,
        Fifth
    }

    /// <summary>
    /// Bowl fill states numbered 0 to 2; WasFilled is a value of its own, apart from Empty and
    /// Filled.
    /// </summary>
    public enum BowlState
    {
        Empty,
        Filled,
        WasFilled,
    }

    /// <summary>
    /// Not marked [Flags]; values run None 0, Feeding 1, Drinking 2, All 3.
    /// </summary>
    public enum BowlType
    {
        None,
        Feeding,
        Drinking,
        All
    }

    public enum LitterBoxState
    {
        Clean,
        Dirty,
    }

    public enum SupplyType
    {
        Food,
        Water,
    }

    /// <summary>
    /// Cat animation actions numbered from None at 0 up to Drink at 16.
    /// </summary>
    public enum CatActionType
    {
        None,
        Sit,
        Sleep,
        StretchYawn,
        ShakeLegs,
        LayBack,
        LayBelly,
        LaySide,
        ShakeBody,
        ScareJump,
        ScareJump2,
        GroomingLeft,
        GroomingRight,
        GroomingPrivate,
        GroomingExtra,
        Eat,
        Drink,
    }

    /// <summary>
    /// Flag values 1 and 2 with EnumMember marks; Male | Female gives 3.
    /// </summary>
    [Flags]
    public enum Gender
    {
        [System.Runtime.Serialization.EnumMember]
        Male = (1 << 0),

        [System.Runtime.Serialization.EnumMember]
        Female = (1 << 1),
    }

    /// <summary>
    /// In a DataContract enum only members marked EnumMember are part of the contract; every breed
    /// here is marked, each with its own bit from 1 to 32.
    /// </summary>
    [Flags]
    [System.Runtime.Serialization.DataContract]
    public enum CatType
    {
        [System.Runtime.Serialization.EnumMember]
        None = 0,
        [System.Runtime.Serialization.EnumMember]
        MainCoon = (1 << 0),
        [System.Runtime.Serialization.EnumMember]
        BritishShorthair = (1 << 1),
        [System.Runtime.Serialization.EnumMember]
        AmericanShorthair = (1 << 2),
        [System.Runtime.Serialization.EnumMember]
        Ragdoll = (1 << 3),
        [System.Runtime.Serialization.EnumMember]
        NorwegianForestCat = (1 << 4),
        [System.Runtime.Serialization.EnumMember]
        Burmese = (1 << 5)
    }

    /// <summary>
    /// Sequential cat states from None at 0 to MiniGamePlay at 10, all marked as data contract
    /// members.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public enum CatState
    {
        [System.Runtime.Serialization.EnumMember]
        None,

        [System.Runtime.Serialization.EnumMember]
        CatBox,

        [System.Runtime.Serialization.EnumMember]
        Wander,

        [System.Runtime.Serialization.EnumMember]
        LeaveCatBox,

        [System.Runtime.Serialization.EnumMember]
        EnterCatBox,

        [System.Runtime.Serialization.EnumMember]
        MiniGameCatBox,

        [System.Runtime.Serialization.EnumMember]
        MiniGamePet,

        [System.Runtime.Serialization.EnumMember]
        MiniGameOutside,

        [System.Runtime.Serialization.EnumMember]
        MiniGameCare,

        [System.Runtime.Serialization.EnumMember]
        MiniGameMedical,

        [System.Runtime.Serialization.EnumMember]
        MiniGamePlay,
    }

    /// <summary>
    /// Toy kinds 0 to 3, with None first so the default value is None.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public enum CatToyType
    {
        [System.Runtime.Serialization.EnumMember]
        None,

        [System.Runtime.Serialization.EnumMember]
        Teaser,

        [System.Runtime.Serialization.EnumMember]
        Laserpointer,

        [System.Runtime.Serialization.EnumMember]
        Smasher,
    }

    /// <summary>
    /// Five property bits, 1 to 16, with no zero member; a mask of all five is 31.
    /// </summary>
    [Flags]
    [System.Runtime.Serialization.DataContract]
    public enum CatPropertyType
    {
        [System.Runtime.Serialization.EnumMember]
        WellBeing = (1 << 0),
        
        [System.Runtime.Serialization.EnumMember]
        Hygiene = (1 << 1),
        
        [System.Runtime.Serialization.EnumMember]
        Fun = (1 << 2),
        
        [System.Runtime.Serialization.EnumMember]
        Health = (1 << 3),

        [System.Runtime.Serialization.EnumMember]
        Energy = (1 << 4),
    }

    /// <summary>
    /// Health issue bits are 1, 4 and 8 with None at 0; ear mites plus worm attack gives 9.
    /// </summary>
    [Flags]
    [System.Runtime.Serialization.DataContract]
    public enum CatHealthType
    {
        [System.Runtime.Serialization.EnumMember]
        None = 0,

        [System.Runtime.Serialization.EnumMember]
        EarMites = (1 << 0),

        [System.Runtime.Serialization.EnumMember]
        Vaccination = (1 << 2),

        [System.Runtime.Serialization.EnumMember]
        WormAttack = (1 << 3),
    }

    /// <summary>
    /// Holds one bit, DirtyCatBox = 1, for a day result mask.
    /// </summary>
    [Flags]
    public enum DayCycleResult
    {
        DirtyCatBox = (1 << 0),
    }

    /// <summary>
    /// None at 0 means no progress event is set; LevelUp is the bit value 1.
    /// </summary>
    [Flags]
    public enum PlayerProgressResult
    {
        None = 0,
        LevelUp = (1 << 0),
    }

    /// <summary>
    /// Numeric value equals the star count, so (HotelStars)3 is ThreeStars and casting back gives
    /// 3.
    /// </summary>
    public enum HotelStars
    {
        [System.Runtime.Serialization.EnumMember]
        ZeroStars = 0,

        [System.Runtime.Serialization.EnumMember]
        OneStar = 1,

        [System.Runtime.Serialization.EnumMember]
        TwoStars = 2,

        [System.Runtime.Serialization.EnumMember]
        ThreeStars = 3,

        [System.Runtime.Serialization.EnumMember]
        FourStars = 4,

        [System.Runtime.Serialization.EnumMember]
        FiveStars = 5,
    }

    /// <summary>
    /// Enumeration of all possible game feature switches.
    /// Used to mark the different builds.
    /// </summary>
    [Flags]
    public enum GameFeature
    {
        /// <summary>
        /// Goldmaster build.
        /// </summary>
        Goldmaster = (1 << 0),
    }

    /// <summary>
    /// Seasonal kinds numbered 0 to 3, with None as the default.
    /// </summary>
    public enum SeasonalSpecialType
    {
        None,
        Easter,
        Christmas,
        Summer
    }

    /// <summary>
    /// Quest target kinds take bits 0 to 26, so PlayerMoney is 1 &lt;&lt; 23 = 8388608; All sets
    /// every bit.
    /// </summary>
    [Flags]
    public enum GlobalQuestTargetType
    {
        None = 0,

        CatsOfType = 1 << 0,
        CatsSupplied = 1 << 1,
        CatsCured = 1 << 2,
        CureAllDiseases = 1 << 3,
        LitterBoxesCleaned = 1 << 4,
        LocalQuestsCompleted = 1 << 5,
        LocalQuestsPerDay = 1 << 6,
        LocalQuestsPerfect = 1 << 7,
        PetAllCats = 1 << 8,
        PetXTimes = 1 << 9,
        MetersPetted = 1 << 10,
        SmashItems = 1 << 11,
        PlayMinigame = 1 << 12,
        TeaserReactions = 1 << 13,
        LaserpointerTarget = 1 << 14,
        PlayFavoriteToy = 1 << 15,
        UseDecoration = 1 << 16,
        DecorateRoom = 1 << 17,
        DecorateBowls = 1 << 18,
        BuyDecorations = 1 << 19,
        PlayerLevel = 1 << 20,
        PlayerMoneyChange = 1 << 21,
        MoneyOverTime = 1 << 22,
        PlayerMoney = 1 << 23,
        AllCatsAsleep = 1 << 24,
        MetersGroomed = 1 << 25,
        SpecialGroomed = 1 << 26,

        All = ~0,
    }

    /// <summary>
    /// Owner traits as bits 1 to 64, so one owner can combine them, e.g. Family | Kid = 3.
    /// </summary>
    [Flags]
    public enum OwnerType
    {
        Family = (1 << 0),

        Kid = (1 << 1),
        Adult = (1 << 2),
        Elder = (1 << 3),

        Police = (1 << 4),
        Fireman = (1 << 5),
        Lifeguard = (1 << 6),
    }

    /// <summary>
    /// Result tiers numbered 0 to 2 in the order Low, Default, Bonus.
    /// </summary>
    public enum MissionResultType
    {
        /// <summary>
        /// Nothing done and result failed.
        /// </summary>
        Low,

        /// <summary>
        /// Mission is completed.
        /// </summary>
        Default,

        /// <summary>
        /// All conditions were met and overachieved.
        /// </summary>
        Bonus
    }

    /// <summary>
    /// EnumMember here resolves through the System.Runtime.Serialization using directive; the three
    /// mini games are bits 1, 2 and 4.
    /// </summary>
    [Flags]
    public enum MissionMiniGames
    {
        [EnumMember]
        Care = (1 << 0),
        [EnumMember]
        Medical = (1 << 1),
        [EnumMember]
        Play = (1 << 2),
    }

    /// <summary>
    /// Mission kinds are bits 1 to 64, and Random is its own bit, 128, not a combination of the
    /// others.
    /// </summary>
    [Flags]
    public enum MissionType
    {
        [EnumMember]
        Wellbeing = (1 << 0),
        [EnumMember]
        Excitement = (1 << 1),
        [EnumMember]
        Wellgroomed = (1 << 2),
        [EnumMember]
        Deluxe = (1 << 3),
        [EnumMember]
        HealthFamily = (1 << 4),
        [EnumMember]
        HealthAstray = (1 << 5),
        [EnumMember]
        HealthFate = (1 << 6),

        [EnumMember]
        Random = (1 << 7),
    }

    /// <summary>
    /// The four swipes take bits 1 to 8, Tap is 16 and LongPress 32.
    /// </summary>
    [Flags]
    public enum TrickGesture
    {
        SwipeUp = (1 << 0),
        SwipeDown = (1 << 1),
        SwipeLeft = (1 << 2),
        SwipeRight = (1 << 3),

        Tap = (1 << 4),
        LongPress = (1 << 5),
    }

    public enum InteractibleObjectState
    {
        None,
        Detail
    }

    /// <summary>
    /// Starts at 1, so Small 1, Medium 2, Big 3, and the default value 0 matches no name.
    /// </summary>
    public enum HighlightType
    {
        Small = 1,
        Medium,
        Big,
    }

    public enum TutorialStep
    {
        /// <summary>
        /// No tutorial step; Welcome and BeforeStart are the names the code uses for the intro step.
        /// </summary>
        None = -1,
        Intro,
        /// <summary>
        /// These aliases share value 0 with Intro, so Enum.ToString on 0 may return any one of the
        /// three names.
        /// </summary>
        Welcome = Intro,
        BeforeStart = Intro,
        /// <summary>
        /// Counting resumes after the aliases, so Petting is 1 and the last step, Finished, is 31.
        /// </summary>
        Petting,
        CheckIn,
        CatFile,
        ChoresOne,
        Fun,
        Laserpointer,
        PlayFinished,
        CareShop,
        CareGame,
        EndDay,
        Regeneration,
        ChoresTwo,
        TeaserShop,
        TeaserGame,
        SmasherGame,
        CheckOut,
        StartDay,
        Treatment,
        ChoresThree,
        GlobalQuest,
        Shop,
        DecoMode,
        GlobalQuestProgress,
        EndSecondDay,
        DailyTreatment,
        FreeMode,
        LevelUP,
        GlobalQuestFinished,
        FirstStar,
        StarBought,
        Finished,
    }

    /// <summary>
    /// Exposes the player's record through a read-only property.
    /// </summary>
    public interface IPlayer
    {
        PlayerRecord Record { get; }
    }

    /// <summary>
    /// [Serializable] lets Unity store the two public int fields, a collectable amount and a
    /// reward, for each season day.
    /// </summary>
    [Serializable]
    public struct SeasonDay
    {
        public int collectableAmount;
        public int reward;
    }
}
