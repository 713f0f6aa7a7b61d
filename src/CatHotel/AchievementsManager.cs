using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// Keeps the achievements' progress (each SerializedAchievement stores its own in the
	/// preferences) and reports it to the platform's game service. A report the service does not
	/// take (for instance while signed out) stays pending and is sent again by
	/// CheckAllAchievements.
	/// </summary>
	public class AchievementsManager : MonoBehaviourSingleton<AchievementsManager>
	{
		[SerializeField]
		private SerializedAchievement[] achievements;

		private ISocialManager socialManager;

		protected override void OnAwake()
		{
			base.OnAwake();
			socialManager = new GameServicesSocialManager();
		}

		private SerializedAchievement GetAchievement(string id)
		{
			for (int i = 0; i < achievements.Length; ++i)
			{
				if (achievements[i] && achievements[i].Id == id)
				{
					return achievements[i];
				}
			}
			return null;
		}

		public bool HasUnlockedAchievement(string id)
		{
			SerializedAchievement achievement = GetAchievement(id);
			return achievement && achievement.Progress >= 100f;
		}

		/// <summary>
		/// Stores the achievement's progress in percent and reports it.
		/// </summary>
		public void ReportAchievement(string id, float percentCompleted, bool notify)
		{
			SerializedAchievement achievement = GetAchievement(id);
			if (!achievement)
			{
				return;
			}
			achievement.Progress = percentCompleted;
			achievement.IsReportPending = true;
			SendReport(achievement, notify);
		}

		/// <summary>
		/// Sends every report that is still pending.
		/// </summary>
		public virtual void CheckAllAchievements(bool notify = true)
		{
			for (int i = 0; i < achievements.Length; ++i)
			{
				if (achievements[i] && achievements[i].IsReportPending)
				{
					SendReport(achievements[i], notify);
				}
			}
		}

		public virtual void ResetAchievements()
		{
			for (int i = 0; i < achievements.Length; ++i)
			{
				if (achievements[i])
				{
					achievements[i].DoReset();
				}
			}
			socialManager.ResetAchievements();
		}

		/// <summary>
		/// The id the game service knows the achievement by.
		/// </summary>
		public virtual string GetAchievementsIdForReport(SerializedAchievement achievement)
		{
			return string.IsNullOrEmpty(achievement.GameServicesId) ? achievement.Id : achievement.GameServicesId;
		}

		/// <summary>
		/// The game service took a report: it is sent on as an AchievementEvent.
		/// </summary>
		protected virtual void OnAchievementReported(string id, float percentCompleted, bool displayed)
		{
			Singleton<EventSystem>.Instance.SendEvent(ObjectPoolManager.CreateObject<AchievementEvent>(e =>
			{
				e.AchievementId = id;
				e.Completed = percentCompleted >= 100f;
				e.ShouldDisplayNotification = !displayed;
			}));
		}

		private void SendReport(SerializedAchievement achievement, bool notify)
		{
			if (!socialManager.IsUserAuthenticated)
			{
				return;
			}
			string id = achievement.Id;
			socialManager.ReportAchievementProgress(GetAchievementsIdForReport(achievement), achievement.Progress, notify, (success, reportedId, percent, displayed) =>
			{
				if (success)
				{
					achievement.IsReportPending = false;
					OnAchievementReported(id, percent, displayed);
				}
			});
		}
	}
}
