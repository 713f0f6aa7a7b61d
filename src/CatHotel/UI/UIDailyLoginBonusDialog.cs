/*
 * Dialog showing the login streak day and its credit bonus; Show stores both values before
 * opening, and UpdateData writes them into the labels.
 */
using System;
using UnityEngine;
using CatHotel.UI;

namespace CatHotel.UI
{
  [AddComponentMenu("CatHotel/UI/Dialogs/Daily Login Bonus")]
  public class UIDailyLoginBonusDialog : AbstractDialog<UIDailyLoginBonusDialog>
  {
    [Header("Dynamic Data")]
    [SerializeField]
    private UILabel bonusLabel;
    [SerializeField]
    private UILabel dayLabel;

    private int currentDay;
    private int currentBonus;

    public override bool HideCurrentMenu { get; set; }

    public void Show(int day, int bonus, Action onHide = null, Action onCompleted = null)
    {
      currentDay = day;
      currentBonus = bonus;
      // Reset on every show so this dialog leaves the current menu in place.
      HideCurrentMenu = false;

      Show(onHide, onCompleted);
    }

    public override void UpdateData()
    {
      string currentLanguageCulture = Localizer.Get("CultureInfo");
      // The bonus is formatted with the culture name read from the localization key "CultureInfo",
      // then the literal "{COIN}" text is appended.
      bonusLabel.text = currentBonus.IntToStringCulture(currentLanguageCulture) + "{COIN}";

      dayLabel.text = currentDay.ToString();
    }
  }
}
