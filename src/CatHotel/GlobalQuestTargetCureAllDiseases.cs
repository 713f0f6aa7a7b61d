/*
 * Tracks a quest goal of curing three cat health conditions, with progress kept as a bitmask of
 * CatHealthType flags. ValidateValueChange reports a flag only while it is still missing from the
 * mask. IsFinished checks that the mask equals the three flags. GetProgressString lists the three
 * names and wraps completed ones in [s] tags.
 */
using System;
using UnityEngine;

namespace CatHotel
{
  public class GlobalQuestTargetCureAllDiseases : GlobalQuestTarget
  {
    #region public properties

    public override int TargetAmount
    {
      get
      {
        // Counts the named CatHealthType values minus one; with four values the target shown is 3.
        return Enum.GetValues(typeof(CatHealthType)).Length - 1;
      }
    }

    public override GlobalQuestTargetType TargetType
    {
      get
      {
        return GlobalQuestTargetType.CureAllDiseases;
      }
    }
    #endregion

    #region public methods
    public override bool IsFinished(long currentSave)
    {
      CatHealthType progress = (CatHealthType)currentSave;

      // Exact equality: a mask carrying any bit besides these three does not count as finished.
      return progress == (CatHealthType.EarMites | CatHealthType.Vaccination | CatHealthType.WormAttack);
    }

    public override long ValidateValueChange(long value, int enumValue = 0, long currentValue = 0)
    {
      CatHealthType completed = (CatHealthType)currentValue;
      CatHealthType incoming = (CatHealthType)enumValue;

      // A new flag returns just that flag, not the merged mask; with ear mites done and a worm
      // attack incoming, the result is WormAttack. A flag already done, or an enumValue of 0, goes
      // to the base handling.
      if ((completed & incoming) != incoming)
      {
        return (long)incoming;
      }

      return base.ValidateValueChange(value, enumValue, currentValue);
    }

    public override String GetLocalizedString(long currentValue = 0)
    {
      String localizedString = String.Empty;

      String localizationId = GlobalQuestManager.Instance.GetQuestTargetLocalization(TargetType);
      localizedString = elbeRo.Localization.Localizer.Get(localizationId);
      localizedString = localizedString.Substitute("{TARGETVALUE}", TargetAmount.IntToStringCulture());

      return localizedString;
    }

    public override String GetProgressString(long currentValue = 0)
    {
      String earMitesString = CatRecord.GetLocalizedType(CatHealthType.EarMites);
      String wormAttackString = CatRecord.GetLocalizedType(CatHealthType.WormAttack);
      String vaccinationString = CatRecord.GetLocalizedType(CatHealthType.Vaccination);

      // Each condition is tested on its own, so the output order stays ear mites, worm attack,
      // vaccination whatever the order they were completed in.
      if (((int)currentValue & (int)CatHealthType.EarMites) == (int)CatHealthType.EarMites)
      {
        earMitesString = "[s]" + earMitesString + "[/s]";
      }

      if (((int)currentValue & (int)CatHealthType.WormAttack) == (int)CatHealthType.WormAttack)
      {
        wormAttackString = "[s]" + wormAttackString + "[/s]";
      }

      if (((int)currentValue & (int)CatHealthType.Vaccination) == (int)CatHealthType.Vaccination)
      {
        vaccinationString = "[s]" + vaccinationString + "[/s]";
      }

      return String.Format("{0}\n{1}\n{2}", earMitesString, wormAttackString, vaccinationString);
    }
    #endregion

    #region private and protected fields

    [Range(1, 1)]
    [SerializeField]
    [HideInInspector]
    private int amount = 1;
    #endregion
  }
}
