/*
 * Flag constants for decoration and furniture item kinds, one bit each from Aquarium (1) to
 * PlayRoom (1 << 27), so several kinds combine in one mask, plus flags for reasons a purchase
 * fails.
 */
using CatHotel;

using System;

/// <summary>
/// Provides constants for various game item types.
/// </summary>
[Flags]
public enum ItemType
{
    None = 0,

    Aquarium = 1 << 0,
    Blackboard = 1 << 1,
    Carpet = 1 << 2,
    CatBasket = 1 << 3,
    CatBoxCarpet = 1 << 4,
    Chair = 1 << 5,
    Chaiselounge = 1 << 6,
    Chimney = 1 << 7,
    Commode = 1 << 8,
    Couch = 1 << 9,
    Cupboard = 1 << 10,
    Curtain = 1 << 11,
    Desk = 1 << 12,
    DrinkingBowl = 1 << 13,
    FeedingBowl = 1 << 14,
    LitterBox = 1 << 15,
    MedicalTable = 1 << 16,
    Pavement = 1 << 17,
    Pillow = 1 << 18,
    Plant = 1 << 19,
    StandingLamp = 1 << 20,
    StandingDecoration = 1 << 21,
    Table = 1 << 22,
    TableFlower = 1 << 23,
    WallDecoration = 1 << 24,
    Wallpaper = 1 << 25,
    Windowsill = 1 << 26,
    PlayRoom = 1 << 27,

    /// <summary>
    /// All is ~0 with every bit set, so masking any kind with it keeps that kind.
    /// </summary>
    All = ~0,
}

/// <summary>
/// Purchase errors are bits 1, 2 and 4, so several reasons can be reported together.
/// </summary>
[Flags]
public enum ItemPurchaseError
{
    NotEnoughCredits = (1 << 0),
    OwnsItem = (1 << 1),
    TargetLevelToLow = (1 << 2)
}
