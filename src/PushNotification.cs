/*
 * Asset describing a push notification: an id, localization ids for title and message, and a delay
 * computed from stored date and time fields.
 */
using UnityEngine;
using System;

public class PushNotification : ScriptableObject
{
  [SerializeField, HideInInspector]
  private int year;
  [SerializeField, HideInInspector]
  private int month;
  [SerializeField, HideInInspector]
  private int day;
  [SerializeField, HideInInspector]
  private int hour;
  [SerializeField, HideInInspector]
  private int minute;
  [SerializeField, HideInInspector]
  private int second;
  [SerializeField]
  private int id = -1;
  [SerializeField]
  private bool repeatedNotification = true;

  [SerializeField]
  private elbeRo.Localization.LocalizationSelector titleLoca = new elbeRo.Localization.LocalizationSelector("PushNotification");
  [SerializeField]
  private elbeRo.Localization.LocalizationSelector messageLoca = new elbeRo.Localization.LocalizationSelector("PushNotification");

  public int ID
  {
    get {  return id; }
  }

  /// <summary>
  /// For repeated notifications the fields form an interval, e.g. day 1, hour 2 gives 26 hours, and
  /// year and month are ignored. Otherwise they form an absolute local date and the result is the
  /// time left until it, negative once it has passed.
  /// </summary>
  public TimeSpan TimeSpan
  {
    get 
    {
      return repeatedNotification ? new TimeSpan(day, hour, minute, second)
                                  : new DateTime(year, month, day, hour, minute, second) - DateTime.Now;
    }
  }

  public string Title
  {
    get { return titleLoca.LocaID; }
  }

  public string Message
  {
    get { return messageLoca.LocaID; }
  }

  public bool IsRepeated 
  { 
    get { return repeatedNotification; } 
  }
}
