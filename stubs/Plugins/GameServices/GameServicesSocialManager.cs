// Stand-in for the platform's game services (sign-in, achievements, leaderboards): always signed out.
using System;
using UnityEngine.SocialPlatforms;

public class GameServicesSocialManager : ISocialManager
{
	public event Action OnAuthenticated;
	public event Action OnAuthenticationFailed;
	public event Action OnAchievementsLoaded;
	public event Action<string> OnAchievementReported;

	public bool IsUserAuthenticated { get { return false; } }
	public bool ShowDefaultAchievementPopup { get { return false; } }
	public bool HasDefaultAchievementsBanner { get { return false; } }
	public IAchievement[] achievements { get { return new IAchievement[0]; } }

	/// <summary>
	/// Sign-in fails: there is no service to sign in to.
	/// </summary>
	public void Initialize(SocialSettings settings, Action<bool> onSuccess)
	{
		if (OnAuthenticationFailed != null)
		{
			OnAuthenticationFailed();
		}
		if (onSuccess != null)
		{
			onSuccess(false);
		}
	}

	public void ResetAchievements()
	{
	}

	public bool IsAchievementCompleted(string achievementId)
	{
		return false;
	}

	/// <summary>
	/// The report is not taken while signed out.
	/// </summary>
	public void ReportAchievementProgress(string achievementId, float progressCompleted, bool notify, Action<bool, string, float, bool> onReported)
	{
		if (onReported != null)
		{
			onReported(false, achievementId, progressCompleted, false);
		}
	}

	public void ReportScore(long score, string leaderboardID, Action<bool> onSuccess = null)
	{
		if (onSuccess != null)
		{
			onSuccess(false);
		}
	}

	public IAchievement GetAchievement(string achievementId)
	{
		return null;
	}

	public void ShowDefaultAchievementUI()
	{
	}

	public void ShowDefaultLeaderboardUI()
	{
	}

	public void ShowDefaultChallengesUI()
	{
	}
}
