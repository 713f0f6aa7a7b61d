/*
 * Tracks a quest goal of placing both bowl kinds in the same cat box. Progress is a long holding
 * one slot per cat box, read with GetValueAtIndex for indices 0 to 5. ValidateValueChange maps a
 * bowl placed in a box to the value for that box's slot, and IsFinished looks for a slot holding
 * 3. GetProgressString turns the best slot into 0, 1 or 2 out of TargetAmount.
 */
using UnityEngine;

namespace CatHotel
{
  public class GlobalQuestTargetDecorateBowls : GlobalQuestTarget
  {
    #region public properties

    public override int TargetAmount
    {
      get
      {
        return amount;
      }
    }

    public override GlobalQuestTargetType TargetType
    {
      get
      {
        return GlobalQuestTargetType.DecorateBowls;
      }
    }
    #endregion

    #region public methods
    public override bool IsFinished(long currentSave)
    {
      for (int i = 0; i < 6; i++)
      {
        // Any single box reaching 3 is enough; the remaining boxes are not checked.
        if (currentSave.GetValueAtIndex(i, 1) == 3)
        {
          return true;
        }
      }

      return false;
    }

    public override long ValidateValueChange(long value, int enumValue = 0, long currentValue = 0)
    {
      BowlType bowl = (BowlType)value;
      RoomType incomingRoom = (RoomType)enumValue;
      int roomIndex = GetRoomIndex(incomingRoom);

      // Only single cat boxes pass; no room, a combined flag or another room falls through to the
      // base handling.
      if ((incomingRoom & boxes) == incomingRoom && roomIndex >= 0)
      {
        long roomState = currentValue.GetValueAtIndex(roomIndex, 1);

        switch (roomState)
        {
          // An empty box returns the bowl's own enum value in its slot.
          case 0:
            return ((long)bowl).ToIndexedValue(roomIndex, 1);
          // Values 2 and 1 pair with the missing bowl: a box at 2 receiving a feeding bowl returns
          // 1, a box at 1 receiving a drinking bowl returns 2, and each pair sums to 3, the state
          // IsFinished looks for.
          case 2:
            if (bowl == BowlType.Feeding)
            {
              return 1L.ToIndexedValue(roomIndex, 1);
            } 
            break;
          case 1:
            if (bowl == BowlType.Drinking)
            {
              return 2L.ToIndexedValue(roomIndex, 1);
            }
            break;
        }
      }

      // A repeated bowl, a box already at 3, or any room that is not a single cat box ends up
      // here.
      return base.ValidateValueChange(value, enumValue, currentValue);
    }

    public override string GetLocalizedString(long currentValue = 0)
    {
      string localizedString = string.Empty;

      string localizationId = GlobalQuestManager.Instance.GetQuestTargetLocalization(TargetType);
      localizedString = elbeRo.Localization.Localizer.Get(localizationId);
      localizedString = localizedString.Substitute("{TARGETVALUE}", TargetAmount.IntToStringCulture());

      return localizedString;
    }

    public override string GetProgressString(long currentValue = 0)
    {
      int fraction = 0;

      for (int i = 0; i < 6; i++)
      {
        long roomState = currentValue.GetValueAtIndex(i, 1);
        // A partly filled box sets 1 but the scan goes on, so a finished box later in the list
        // still yields 2; slots 1, 0, 3 give 2 / 2.
        if (roomState == 2 || roomState == 1)
        {
          fraction = 1;
        }
        if (roomState == 3)
        {
          fraction = 2;
          break;
        }
      }

      return string.Format("{0} / {1}", fraction.IntToStringCulture(), TargetAmount.IntToStringCulture());
    }
    #endregion

    #region private and protected methods

    private int GetRoomIndex(RoomType room)
    {
      switch (room)
      {
        case RoomType.CatBox1:
          return 0;
        case RoomType.CatBox2:
          return 1;
        case RoomType.CatBox3:
          return 2;
        case RoomType.CatBox4:
          return 3;
        case RoomType.CatBox5:
          return 4;
        case RoomType.CatBox6:
          return 5;
        default:
          // Any value other than a single cat box, including combined flags, gives -1.
          return -1;
      }
    }
    #endregion

    #region private and protected fields
    /// <summary>
    /// The Range attribute pins the inspector value to 2, matching the 0, 1 and 2 fractions
    /// GetProgressString produces.
    /// </summary>
    [HideInInspector]
    [Range(2, 2)]
    [SerializeField]
    private int amount = 2;
    private RoomType boxes = RoomType.CatBox1 | RoomType.CatBox2 | RoomType.CatBox3 | 
      RoomType.CatBox4 | RoomType.CatBox5 | RoomType.CatBox6;
    #endregion
  }
}
