using System;
using CatHotel.MiniGames;
using CatHotel.UI;
using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// Runs the hotel-wide quests: hands out the next quest, counts the value changes the game
	/// reports against the current quest's goals, and closes a quest whose goals are all met
	/// (dialog, reward, a pause of some days before the next one).
	/// </summary>
	public class GlobalQuestManager : MonoBehaviourSingleton<GlobalQuestManager>
	{
		private const string QuestDelayKey = "GlobalQuest.Delay";
		private const string MissionsTodayKey = "GlobalQuest.MissionsToday";

		[SerializeField]
		private GlobalQuest[] globalQuests;

		[Header("Localization")]
		[SerializeField]
		private string startDialogTitleLoca = "GlobalQuest.Dialog.Start.Title";
		[SerializeField]
		private string progressDialogTitleLoca = "GlobalQuest.Dialog.Progress.Title";
		[SerializeField]
		private string finishDialogTitleLoca = "GlobalQuest.Dialog.Finish.Title";
		[SerializeField]
		private string targetLocaPrefix = "GlobalQuest.Target.";

		/// <summary>
		/// Raised when a goal of the current quest is met.
		/// </summary>
		public event Action OnQuestTargetFinished;

		public string StartDialogTitleLoca { get { return startDialogTitleLoca; } }
		public string ProgressDialogTitleLoca { get { return progressDialogTitleLoca; } }
		public string FinishDialogTitleLoca { get { return finishDialogTitleLoca; } }

		/// <summary>
		/// Days still to wait before the next quest may start.
		/// </summary>
		public int CurrentQuestDelay
		{
			get { return PlayerPrefsManager.GetInt(QuestDelayKey); }
			private set { PlayerPrefsManager.SetInt(QuestDelayKey, value); }
		}

		/// <summary>
		/// Localization key of a goal's text; the variant is the goal's alternative wording.
		/// </summary>
		public string GetQuestTargetLocalization(GlobalQuestTargetType type, bool variant = false)
		{
			return targetLocaPrefix + type.ToString() + (variant ? ".Variant" : string.Empty);
		}

		public GlobalQuest GetGlobalQuest(int id)
		{
			for (int i = 0; i < globalQuests.Length; ++i)
			{
				if (globalQuests[i] && globalQuests[i].Id == id)
				{
					return globalQuests[i];
				}
			}
			return null;
		}

		/// <summary>
		/// The unfinished quest with the lowest id that the player's hotel stars allow, or null.
		/// </summary>
		public GlobalQuest GetNextGlobalQuest()
		{
			return GetNextGlobalQuest(LocalPlayer.Instance.Record.HotelStars);
		}

		public GlobalQuest GetNextGlobalQuest(HotelStars stars)
		{
			PlayerRecord record = LocalPlayer.Instance.Record;
			GlobalQuest next = null;
			for (int i = 0; i < globalQuests.Length; ++i)
			{
				GlobalQuest quest = globalQuests[i];
				if (quest && quest.RequiredStars <= stars && !record.HasFinishedGlobalQuest(quest)
					&& (next == null || quest.Id < next.Id))
				{
					next = quest;
				}
			}
			return next;
		}

		/// <summary>
		/// Makes the quest the current one, if it is not done and no other quest runs, and tells
		/// whether it started.
		/// </summary>
		public void StartGlobalQuest(GlobalQuest quest, Action<bool> onStarted)
		{
			bool started = quest != null && LocalPlayer.Instance.Record.StartGlobalQuest(quest);
			if (onStarted != null)
			{
				onStarted(started);
			}
		}

		public void ProcessValueChange(GlobalQuestTargetType type, int value)
		{
			ProcessValueChange(type, value, 0, null);
		}

		/// <summary>
		/// A value of the game changed (a cat petted, credits earned...): every open goal of the
		/// current quest that counts this type of change takes the part its target accepts.
		/// </summary>
		public void ProcessValueChange(GlobalQuestTargetType type, int value, int enumValue, string debugText)
		{
			CountAchievement(type, value, enumValue);

			GlobalQuestRecord questRecord = LocalPlayer.Instance.Record.CurrentGlobalQuest;
			if (questRecord == null)
			{
				return;
			}

			for (int i = 0; i < questRecord.targetRecords.Count; ++i)
			{
				GlobalQuestTargetRecord targetRecord = questRecord.targetRecords[i];
				GlobalQuestTarget target = targetRecord.Target;
				if (targetRecord.IsFinished || target.TargetType != type)
				{
					continue;
				}

				targetRecord.CurrentValue += target.ValidateValueChange(value, enumValue, targetRecord.CurrentValue);
				if (target.IsFinished(targetRecord.CurrentValue))
				{
					targetRecord.IsFinished = true;
					if (OnQuestTargetFinished != null)
					{
						OnQuestTargetFinished();
					}
				}
			}
		}

		/// <summary>
		/// The achievements count the same changes as the quests, whether a quest runs or not.
		/// </summary>
		private void CountAchievement(GlobalQuestTargetType type, int value, int enumValue)
		{
			switch (type)
			{
				case GlobalQuestTargetType.LitterBoxesCleaned:
					CatHotelAchievementsManager.NumberOfCleanedCatBoxs += value;
					break;
				case GlobalQuestTargetType.CatsSupplied:
					if (enumValue == (int)SupplyType.Food)
					{
						CatHotelAchievementsManager.NumberOfCatsFed += value;
					}
					break;
				case GlobalQuestTargetType.UseDecoration:
					CatHotelAchievementsManager.NumberOfDecorationsPlaced += value;
					break;
				case GlobalQuestTargetType.PetXTimes:
					CatHotelAchievementsManager.NumberOfCatsPet += value;
					break;
				case GlobalQuestTargetType.PlayMinigame:
					if (enumValue == (int)MiniGameType.Care)
					{
						CatHotelAchievementsManager.NumberOfCatsCared += value;
					}
					else if (enumValue != (int)MiniGameType.Medical)
					{
						CatHotelAchievementsManager.NumberOfToysPlayed += value;
					}
					break;
				case GlobalQuestTargetType.LocalQuestsCompleted:
					if (enumValue == (int)MissionType.Wellgroomed)
					{
						CatHotelAchievementsManager.NumberOfFinishedCareMissions += value;
					}
					break;
				case GlobalQuestTargetType.LocalQuestsPerDay:
					int missionsToday = PlayerPrefsManager.GetInt(MissionsTodayKey) + value;
					PlayerPrefsManager.SetInt(MissionsTodayKey, missionsToday);
					CatHotelAchievementsManager.CheckMissionPerDayAchievement(missionsToday, true);
					break;
			}
		}

		public void CheckGlobalQuestProgress()
		{
			CheckGlobalQuestProgress(null);
		}

		/// <summary>
		/// Closes the current quest when all its goals are met: it is recorded as finished, the
		/// finished dialog shows it while its reward is paid, and the next quest waits its delay.
		/// Calls back when the dialog is closed, or at once when there is nothing to close.
		/// </summary>
		public void CheckGlobalQuestProgress(Action onCompleted)
		{
			PlayerRecord record = LocalPlayer.Instance.Record;
			GlobalQuestRecord questRecord = record.CurrentGlobalQuest;
			if (questRecord == null || !questRecord.IsFinished)
			{
				if (onCompleted != null)
				{
					onCompleted();
				}
				return;
			}

			GlobalQuest quest = GetGlobalQuest(questRecord.GlobalQuestId);
			record.FinishGlobalQuest(quest);
			CurrentQuestDelay = quest.NextQuestDelay;

			// Paid while the dialog is up, so the coins fly from its reward label.
			MonoBehaviourSingleton<UIGlobalQuestDialog>.Instance.Show(questRecord, GlobalQuestState.Finished, true, onCompleted);
			LocalPlayer.Instance.AddCredits(quest.CreditsReward, true);
		}

		/// <summary>
		/// A new day: the wait for the next quest shrinks, the day's finished missions start from
		/// none, and goals with a time limit whose window is over start over.
		/// </summary>
		public void OnDayStarted()
		{
			if (CurrentQuestDelay > 0)
			{
				CurrentQuestDelay = CurrentQuestDelay - 1;
			}
			PlayerPrefsManager.SetInt(MissionsTodayKey, 0);

			GlobalQuestRecord questRecord = LocalPlayer.Instance.Record.CurrentGlobalQuest;
			if (questRecord == null)
			{
				return;
			}

			for (int i = 0; i < questRecord.targetRecords.Count; ++i)
			{
				GlobalQuestTargetRecord targetRecord = questRecord.targetRecords[i];
				int timelimit = targetRecord.Target.Timelimit;
				if (targetRecord.IsFinished || timelimit <= 0)
				{
					continue;
				}

				targetRecord.DaysInTimelimit++;
				if (targetRecord.DaysInTimelimit >= timelimit)
				{
					targetRecord.DaysInTimelimit = 0;
					targetRecord.CurrentValue = 0;
				}
			}
		}
	}
}
