/// <summary>
/// Postcard identifiers with fixed codes, -1 for invalid and level-up cards 401 to 408, plus
/// postcard categories.
/// </summary>
public enum PostcardID
{
    InvalidID = -1,

    Missions_Milestone = 101,

    LevelUp_5 = 401,
    LevelUp_10 = 402,
    LevelUp_15 = 403,
    LevelUp_20 = 404,
    LevelUp_25 = 405,
    LevelUp_30 = 406,
    LevelUp_35 = 407,
    LevelUp_36 = 408
}

public enum PostcardType
{
    Decoration,
    Mission,
    Achievement,
    IAP,
    LevelUp
}
