/*
 * Grants a growing credit bonus when the player returns one day after the last recorded login and
 * ends the streak after a longer gap. The last login time and the streak length are persisted
 * through PlayerPrefsManager. On awake a TimeTracker is started from the last login with a 24-hour
 * interval, HandleTimerInterval is subscribed to it and also run once directly, so the check
 * happens at startup and again on each interval.
 */
using CatHotel.UI;
using System;
using UnityEngine;

namespace CatHotel
{
  [AddComponentMenu("CatHotel/Social/Daily Login Bonus")]
  public class DailyLoginBonus : MonoBehaviourSingleton<DailyLoginBonus>
  {
    [SerializeField]
    private int[] bonusTable = new int[] { 50, 50, 75, 75, 100, 150 };

    private TimeTracker timeTracker;

    /// <summary>
    /// Stored as DateTime.ToString text and parsed back. A missing or unparsable value is replaced
    /// by the current time, which is saved, so the first read starts the clock now.
    /// </summary>
    public DateTime LastLogin
    {
      get
      {
        string lastLoginString = PlayerPrefsManager.GetString("DialyLoginBonus.LastLogin");
        DateTime lastLogin = System.DateTime.Now;

        if (DateTime.TryParse(lastLoginString, out lastLogin))
        {
          return lastLogin;
        }

        lastLogin = System.DateTime.Now;
        LastLogin = lastLogin;
        return lastLogin;
      }

      set
      {
        PlayerPrefsManager.SetString("DialyLoginBonus.LastLogin", value.ToString());
      }
    }

    private int NumberOfLoginsInRow
    {
      get
      {
        return PlayerPrefsManager.GetInt("DialyLoginBonus.NumberOfLoginsInRow");
      }

      set
      {
        PlayerPrefsManager.SetInt("DialyLoginBonus.NumberOfLoginsInRow", value);
      }
    }

    protected override void OnAwake()
    {
      base.OnAwake();
      timeTracker = new TimeTracker(LastLogin, 24 * 60 * 60);
      timeTracker.OnTimerInterval += HandleTimerInterval;
      HandleTimerInterval();
    }

    private void HandleTimerInterval()
    {
      System.DateTime lastLogin = LastLogin;
      System.DateTime currentPlayersLocalTime = System.DateTime.Now;
      TimeSpan difference = currentPlayersLocalTime.Subtract(lastLogin);
      // The cast truncates, so 1.9 elapsed days count as 1 and 0.9 as 0.
      int days = (int)difference.TotalDays;
      CheckLogin(days);
    }

    private void CheckLogin(int days)
    {
      System.DateTime currentTimeOnPlayersDevice = System.DateTime.Now;

      // Only a gap of exactly one whole day pays, and only at one hotel star or more. With fewer
      // stars LastLogin stays put, so the gap keeps growing toward the reset branch.
      if (days >= 1 && days < 2 && LocalPlayer.Instance.Record.HotelStars >= HotelStars.OneStar)
      {
        NumberOfLoginsInRow++;
        // Streak 1 pays the first entry, 50; streak 7 uses index Min(6, 5) = 5, 150, so every
        // streak past the table's end keeps paying the last entry.
        ShowLoginBonus(NumberOfLoginsInRow, bonusTable[Mathf.Min(NumberOfLoginsInRow - 1, bonusTable.Length - 1)]);
        LastLogin = currentTimeOnPlayersDevice;
      }
      else if (days >= 2)
      {
        // A gap of two or more days restarts the streak at 0 without a bonus, so the next
        // qualifying login counts as day 1 again.
        LastLogin = currentTimeOnPlayersDevice;
        NumberOfLoginsInRow = 0;
      }
    }

    private void ShowLoginBonus(int day, int bonus)
    {
      // The callback is passed as the dialog's onHide, so credits are added when the dialog
      // closes.
      UIDailyLoginBonusDialog.Instance.Show(day, bonus, () =>
          {
            LocalPlayer.Instance.AddCredits(bonus, true);
            PushNotificationManager.ReviewRequest(false);
          });
    }
  }
}
