/*
 * Tracks persistent per-activity counters and turns them into achievement progress reports. Each
 * counter property stores its value in PlayerPrefsManager under an "Achievements." key, and its
 * setter then calls CheckAchievement, which converts count against target into a percentage and
 * reports it to the base manager only while that achievement is still locked. Credits and
 * missions-per-day have no counter here; callers check them through static methods and supply the
 * current value themselves. When any report reaches 100 percent, OnAchievementReported shows the
 * postcard matched to that achievement id. GetAchievementsIdForReport translates internal ids into
 * game-service ids and falls back to the base class for the rest.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CatHotel
{
  public class CatHotelAchievementsManager : AchievementsManager
  {
    #region Archievement Values

    /// <summary>
    /// Targets that mark 100 percent for each tracked activity, e.g. 25 placed decorations gives 25
    /// / 25 * 100 = 100 percent, and 10 placed gives 40 percent.
    /// </summary>
    private const int numberOfDecorationsPlaced = 25;
    private const int numberOfCatsFed = 50;
    private const int numberOfTaughtCommands = 30;
    private const int numberOfCleanedCatBoxs = 50;
    private const int numberOfCatsCared = 50;
    /// <summary>
    /// Compared against a count the caller passes to CheckMissionPerDayAchievement, not against a
    /// stored counter.
    /// </summary>
    private const int numberOfCompletedMissionsPerDay = 4;
    private const int numberOfFinishedParcours = 25;
    private const int numberOfCatsPet = 30;
    private const int numberOfToysPlayed = 25;
    private const int numberOfFinishedMissions = 100;
    private const int numberOfFinishedCareMissions = 25;
    /// <summary>
    /// Compared against the local player's credit balance in CheckPlayerAchievements.
    /// </summary>
    private const int numberOfCredits = 10000;
    private const int numberOfSkippedMissions = 20;
    private const int numberOfFinishedClickerTrainings = 30;

    #endregion

    /// <summary>
    /// Never read or written.
    /// </summary>
    private static Dictionary<string, int> achievementUnlockedCounts;

    /// <summary>
    /// Every counter property below follows this pattern: the setter writes the prefs key, reads
    /// the value back through the getter, and reports progress with notification on.
    /// </summary>
    public static int NumberOfDecorationsPlaced
    {
      get { return PlayerPrefsManager.GetInt("Achievements.NumberOfDecorationsPlaced"); }
      set
      {
        PlayerPrefsManager.SetInt("Achievements.NumberOfDecorationsPlaced", value);
        // The checked value is whatever the prefs store returns after the write. Callers usually
        // increment, e.g. NumberOfDecorationsPlaced++ reads, adds one, writes and reports.
        CheckAchievement("DecorationElements", NumberOfDecorationsPlaced, numberOfDecorationsPlaced, true);
      }
    }

    public static int NumberOfCatsFed
    {
      get { return PlayerPrefsManager.GetInt("Achievements.NumberOfCatsFed"); }
      set
      {
        PlayerPrefsManager.SetInt("Achievements.NumberOfCatsFed", value);
        CheckAchievement("FeedingBowl", NumberOfCatsFed, numberOfCatsFed, true);
      }
    }

    public static int NumberOfTaughtCommands
    {
      get { return PlayerPrefsManager.GetInt("Achievements.NumberOfTaughtCommands"); }
      set
      {
        PlayerPrefsManager.SetInt("Achievements.NumberOfTaughtCommands", value);
        CheckAchievement("TeachCommands", NumberOfTaughtCommands, numberOfTaughtCommands, true);
      }
    }

    public static int NumberOfCleanedCatBoxs
    {
      get { return PlayerPrefsManager.GetInt("Achievements.NumberOfCleanedCatBoxs"); }
      set
      {
        PlayerPrefsManager.SetInt("Achievements.NumberOfCleanedCatBoxs", value);
        CheckAchievement("CleanCatBoxs", NumberOfCleanedCatBoxs, numberOfCleanedCatBoxs, true);
      }
    }

    public static int NumberOfCatsCared
    {
      get { return PlayerPrefsManager.GetInt("Achievements.NumberOfCatsCared"); }
      set
      {
        PlayerPrefsManager.SetInt("Achievements.NumberOfCatsCared", value);
        CheckAchievement("CaredCats", NumberOfCatsCared, numberOfCatsCared, true);
      }
    }

    public static int NumberOfFinishedParcours
    {
      get { return PlayerPrefsManager.GetInt("Achievements.NumberOfFinishedParcours"); }
      set
      {
        PlayerPrefsManager.SetInt("Achievements.NumberOfFinishedParcours", value);
        CheckAchievement("CompleteParcours", NumberOfFinishedParcours, numberOfFinishedParcours, true);
      }
    }

    public static int NumberOfCatsPet
    {
      get { return PlayerPrefsManager.GetInt("Achievements.NumberOfCatsPet"); }
      set
      {
        PlayerPrefsManager.SetInt("Achievements.NumberOfCatsPet", value);
        CheckAchievement("MetersPetting", NumberOfCatsPet, numberOfCatsPet, true);
      }
    }

    public static int NumberOfToysPlayed
    {
      get { return PlayerPrefsManager.GetInt("Achievements.NumberOfToysPlayed"); }
      set
      {
        PlayerPrefsManager.SetInt("Achievements.NumberOfToysPlayed", value);
        CheckAchievement("PlayToys", NumberOfToysPlayed, numberOfToysPlayed, true);
      }
    }

    public static int NumberOfFinishedMissions
    {
      get { return PlayerPrefsManager.GetInt("Achievements.NumberOfFinishedMissions"); }
      set
      {
        PlayerPrefsManager.SetInt("Achievements.NumberOfFinishedMissions", value);
        CheckAchievement("CompletedMissions", NumberOfFinishedMissions, numberOfFinishedMissions, true);
      }
    }

    public static int NumberOfFinishedCareMissions
    {
      get { return PlayerPrefsManager.GetInt("Achievements.NumberOfFinishedCareMissions"); }
      set
      {
        PlayerPrefsManager.SetInt("Achievements.NumberOfFinishedCareMissions", value);
        CheckAchievement("MissionTypeCare", NumberOfFinishedCareMissions, numberOfFinishedCareMissions, true);
      }
    }

    public static int NumberOfSkippedMissions
    {
      get { return PlayerPrefsManager.GetInt("Achievements.NumberOfSkippedMissions"); }
      set
      {
        PlayerPrefsManager.SetInt("Achievements.NumberOfSkippedMissions", value);
        CheckAchievement("SkipMissions", NumberOfSkippedMissions, numberOfSkippedMissions, true);
      }
    }

    public static int NumberOfFinishedClickerTrainings
    {
      get { return PlayerPrefsManager.GetInt("Achievements.NumberOfFinishedClickerTrainings"); }
      set
      {
        PlayerPrefsManager.SetInt("Achievements.NumberOfFinishedClickerTrainings", value);
        CheckAchievement("ClickerTraining", NumberOfFinishedClickerTrainings, numberOfFinishedClickerTrainings, true);
      }
    }

    public override void CheckAllAchievements(bool notify = true)
    {
      base.CheckAllAchievements(notify);
    }

    public override void ResetAchievements()
    {
      base.ResetAchievements();
    }

    /// <summary>
    /// Returns without reporting when there is no local player or no record yet. Example: 5000
    /// credits gives 5000 / 10000 * 100 = 50 percent for "Riches".
    /// </summary>
    public static void CheckPlayerAchievements(bool notify)
    {
      LocalPlayer localPlayer = LocalPlayer.Instance;

      if (localPlayer == null || localPlayer.Record == null)
        return;

      CheckAchievement("Riches", localPlayer.Record.Credits, numberOfCredits, notify);
    }

    /// <summary>
    /// The count comes from the caller. With the target of 4, two missions report 50 percent and
    /// six report 150 percent, since progress is not clamped.
    /// </summary>
    public static void CheckMissionPerDayAchievement(int numberOfMissionsPerDay, bool notify)
    {
      CheckAchievement("MissionsPerDay", numberOfMissionsPerDay, numberOfCompletedMissionsPerDay, notify);
    }

    /// <summary>
    /// Reports full completion only when not yet unlocked, so repeated calls do not report again.
    /// </summary>
    public static void UnlockAchievement(string achievementId, bool notify)
    {
      if (!Instance.HasUnlockedAchievement(achievementId))
        Instance.ReportAchievement(achievementId, 100f, notify);
    }

    /// <summary>
    /// Reports 0 percent with notification on, and only for an achievement that is currently
    /// unlocked.
    /// </summary>
    public static void LockAchievement(string achievementId)
    {
      if (Instance.HasUnlockedAchievement(achievementId))
        Instance.ReportAchievement(achievementId, 0f, true);
    }

    /// <summary>
    /// The base handling runs first. Values above 100 also show the postcard, because counter
    /// progress is not capped at the target.
    /// </summary>
    protected override void OnAchievementReported(string id, float percentCompleted, bool displayed)
    {
      base.OnAchievementReported(id, percentCompleted, displayed);

      // Only 100 percent or more triggers the postcard, so partial progress never shows one.
      if (percentCompleted >= 100f)
      {
        MonoBehaviourSingleton<PostcardManager>.instance.ShowPostcard(PostcardManager.GetPostcardID(null, id));
      }
    }

    /// <summary>
    /// Once an achievement is unlocked this reports nothing more, so extra counting past the target
    /// has no further effect. Example: 60 fed cats against 50 reports 120 percent.
    /// </summary>
    private static void CheckAchievement(string achievementId, int current, int target, bool notify)
    {
      float progress = CalculateProgress(current, target);

      if (!Instance.HasUnlockedAchievement(achievementId))
        Instance.ReportAchievement(achievementId, progress, notify);
    }

    /// <summary>
    /// Ids without a case here, and any id when no case matches, are resolved by the base class.
    /// </summary>
    public override string GetAchievementsIdForReport(SerializedAchievement achievement)
    {
      switch (achievement.Id)
      {
        case "DecorationElements":
          return "<GAME_SERVICES_ACHIEVEMENT_ID_01>";
        case "CatsInGarden":
          return "<GAME_SERVICES_ACHIEVEMENT_ID_02>";
        case "FeedingBowl":
          return "<GAME_SERVICES_ACHIEVEMENT_ID_03>";
        case "TeachCommands":
          return "<GAME_SERVICES_ACHIEVEMENT_ID_04>";
        case "CleanCatBoxs":
          return "<GAME_SERVICES_ACHIEVEMENT_ID_05>";
        case "CleanCats":
          return "<GAME_SERVICES_ACHIEVEMENT_ID_06>";
        case "CompleteParcours":
          return "<GAME_SERVICES_ACHIEVEMENT_ID_07>";
        case "MissionsPerDay":
          return "<GAME_SERVICES_ACHIEVEMENT_ID_08>";
        case "MetersPetting":
          return "<GAME_SERVICES_ACHIEVEMENT_ID_09>";
        case "PlayToys":
          return "<GAME_SERVICES_ACHIEVEMENT_ID_10>";
        case "Crosspromotion":
          return "<GAME_SERVICES_ACHIEVEMENT_ID_11>";
        case "NumberPoodle":
          return "<GAME_SERVICES_ACHIEVEMENT_ID_12>";
        case "CompletedMissions":
          return "<GAME_SERVICES_ACHIEVEMENT_ID_13>";
        case "PirateSet":
          return "<GAME_SERVICES_ACHIEVEMENT_ID_14>";
        case "Facebook":
          return "<GAME_SERVICES_ACHIEVEMENT_ID_15>";
        case "MissionTypeCare":
          return "<GAME_SERVICES_ACHIEVEMENT_ID_16>";
        case "Riches":
          return "<GAME_SERVICES_ACHIEVEMENT_ID_17>";
        case "BigCats":
          return "<GAME_SERVICES_ACHIEVEMENT_ID_18>";
        case "SkipMissions":
          return "<GAME_SERVICES_ACHIEVEMENT_ID_19>";
        case "ClickerTraining":
          return "<GAME_SERVICES_ACHIEVEMENT_ID_20>";
        case "Complete":
          return "<GAME_SERVICES_ACHIEVEMENT_ID_21>";
      }

      return base.GetAchievementsIdForReport(achievement);
    }

    /// <summary>
    /// The float cast keeps fractions: 1 of 50 gives 2 percent instead of 0 from integer division.
    /// Every target passed in this class is a non-zero constant.
    /// </summary>
    private static float CalculateProgress(int current, int target)
    {
      return ((float)current / target) * 100f;
    }
  }
}
