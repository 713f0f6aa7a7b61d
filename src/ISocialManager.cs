using System;

using UnityEngine.SocialPlatforms;

/// <summary>
/// Declares a transparent social manager.
/// </summary>
public interface ISocialManager
{
    /// <summary>
    /// Gets called when user authenticates successfully.
    /// </summary>
    event Action OnAuthenticated;

    /// <summary>
    /// Gets called when user fails to authenticate.
    /// </summary>
    event Action OnAuthenticationFailed;

    /// <summary>
    /// Gets called when achievements are loaded from the cloud.
    /// </summary>
    event Action OnAchievementsLoaded;

    /// <summary>
    /// Gets called when an achievement is reported.
    /// </summary>
    event Action<string> OnAchievementReported;

    /// <summary>
    /// Checks if user is authenticated.
    /// </summary>
    bool IsUserAuthenticated { get; }

    /// <summary>
    /// Checks if this social manager wants to display the default achievement pop up when an achievement was reported.
    /// </summary>
    bool ShowDefaultAchievementPopup { get; }

    /// <summary>
    /// Checks if this social manager wants to display the default achievement banner.
    /// </summary>
    bool HasDefaultAchievementsBanner { get; }

    /// <summary>
    /// Gain access to the achievement list.
    /// </summary>
    IAchievement[] achievements { get; }

    /// <summary>
    /// Activates social module.
    /// </summary>
    /// <param name="onSuccess">Callback to be called when social module successfully initialized.</param>
    void Initialize(SocialSettings settings, Action<bool> onSuccess);

    /// <summary>
    /// Resets all achievements progress.
    /// </summary>
    void ResetAchievements();

    /// <summary>
    /// Checks if a registered achievement is completed.
    /// </summary>
    /// <param name="achievementId">Achievement id to search for.</param>
    bool IsAchievementCompleted(string achievementId);

    /// <summary>
    /// Increments the progress of an achievement.
    /// </summary>
    /// <param name="achievementId">Achievement id to be updated.</param>
    /// <param name="progressCompleted">Progress to be added to the achievement in percent. Range from 0.0f to 100.0f.</param>
    /// <param name="notify">Should the achievement manager show the default pop up if he has one?</param>
    void ReportAchievementProgress(string achievementId, float progressCompleted, bool notify, Action<bool, string, float, bool> onReported);

    /// <summary>
    /// Report Score (Global Leaderboards)
    /// </summary>
    void ReportScore(long score, string leaderboardID, Action<bool> onSuccess = null);

    /// <summary>
    /// Gets an achievement by id.
    /// </summary>
    /// <param name="achievementId">Achievement id to search for.</param>
    IAchievement GetAchievement(string achievementId);

    /// <summary>
    /// Displays the default UI for achievements.
    /// </summary>
    void ShowDefaultAchievementUI();

    /// <summary>
    /// Displays the default UI for leaderboards.
    /// </summary>
    void ShowDefaultLeaderboardUI();

    /// <summary>
    /// Displays the default UI for challenges.
    /// </summary>
    void ShowDefaultChallengesUI();
}
