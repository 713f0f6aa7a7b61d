using System;
using System.Collections.Generic;
using CatHotel.MiniGames;
using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// The player on this device. Its record is saved with PlayerRecord.ToByteArray under the key
	/// "PlayerRecord" in the stored preferences and loaded back from there; the World's state and
	/// the guest cats are restored from the record. Also runs the player's progress: hotel stars,
	/// finished stays and the day's turn.
	/// </summary>
	public class LocalPlayer : Player
	{
		public const string RecordKey = "PlayerRecord";

		/// <summary>
		/// Price of the first to the fifth hotel star.
		/// </summary>
		[SerializeField]
		private int[] starPrices = new int[] { 1000, 2500, 5000, 10000, 20000 };

		/// <summary>
		/// The toys a new hotel starts with: the tutorial's first play games use them before any
		/// shop visit.
		/// </summary>
		[SerializeField]
		private MiniGameItem[] startItems = new MiniGameItem[0];

		private bool isWorldLoaded;

		/// <summary>
		/// The day whose start has been run; the day's start can be called more than once.
		/// </summary>
		private int startedDay;

		public static LocalPlayer Instance { get; private set; }

		public bool IsWorldLoaded { get { return isWorldLoaded; } }

		/// <summary>
		/// True until the tutorial has been played to its end (or skipped).
		/// </summary>
		public bool IsTutorial
		{
			get { return MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep != TutorialStep.Finished; }
		}

		/// <summary>
		/// The saved record (or an empty one) exists from the start, so what wakes with the scene
		/// (menus, the daily login bonus) finds the player's record before the game loads it.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			Instance = this;
			LoadRecord(null);
		}

		protected virtual void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		/// <summary>
		/// Counts the time played.
		/// </summary>
		protected virtual void Update()
		{
			Record.TimeTotal += TimeSpan.FromSeconds(Time.unscaledDeltaTime);
		}

		#region Saving
		/// <summary>
		/// Loads the saved record, or starts a new one when nothing (or nothing readable) is saved,
		/// then calls back.
		/// </summary>
		public void LoadRecord(Action onLoaded)
		{
			PlayerRecord loaded = null;
			string saved = PlayerPrefsManager.GetString(RecordKey);
			if (!string.IsNullOrEmpty(saved))
			{
				loaded = PlayerRecord.FromByteArray(Convert.FromBase64String(saved));
			}
			SetRecord(loaded ?? NewRecord());
			startedDay = Record.DaysPlayed;
			isWorldLoaded = false;

			if (onLoaded != null)
			{
				onLoaded();
			}
		}

		/// <summary>
		/// Stores the record, with the World's current state once the record's world is loaded into it.
		/// </summary>
		public void SavePlayer()
		{
			if (World.Instance && isWorldLoaded)
			{
				Record.WorldData.staticWorldObjects = World.Instance.GenerateWorldData().staticWorldObjects;
			}
			PlayerPrefsManager.SetString(RecordKey, Convert.ToBase64String(Record.ToByteArray()));
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Applies the record to the World: the saved state of its objects, and a cat in its box
		/// for every guest.
		/// </summary>
		public void LoadWorld()
		{
			World.Instance.LoadWorldData(Record.WorldData);
			List<CatRecord> cats = Record.ActiveCats;
			for (int i = 0; i < cats.Count; ++i)
			{
				SpawnCat(cats[i]);
			}
			isWorldLoaded = true;
		}

		/// <summary>
		/// Removes the guests from the World and puts its objects back to their start state; the
		/// record keeps them.
		/// </summary>
		public void ClearWorld()
		{
			World.Instance.DoReset();
			isWorldLoaded = false;
		}

		/// <summary>
		/// Starts over with a new record and a cleared World.
		/// </summary>
		public void DoReset()
		{
			ClearWorld();
			SetRecord(NewRecord());
			startedDay = Record.DaysPlayed;
		}

		private PlayerRecord NewRecord()
		{
			PlayerRecord record = new PlayerRecord();
			for (int i = 0; i < startItems.Length; i++)
			{
				record.AddItems(startItems[i], 1, false);
			}
			return record;
		}

		/// <summary>
		/// Guests whose check-in was never finished leave, so they are not saved.
		/// </summary>
		public void RemovePendingCats()
		{
			CatRecord[] cats = Record.ActiveCats.ToArray();
			for (int i = 0; i < cats.Length; ++i)
			{
				if (!cats[i].CheckInComplete)
				{
					RemoveCat(cats[i]);
				}
			}
		}
		#endregion

		#region Hotel stars
		/// <summary>
		/// Price of the next hotel star, or -1 when all are bought.
		/// </summary>
		public int GetNextStarPrice()
		{
			int stars = (int)Record.HotelStars;
			return stars < starPrices.Length ? starPrices[stars] : -1;
		}

		public bool BuyHotelStar()
		{
			int price = GetNextStarPrice();
			if (price <= 0 || Record.Credits < price)
			{
				return false;
			}
			Record.SpendCredits(price);
			OnCreditsSpent(price);
			Record.HotelStars = Record.HotelStars + 1;
			Record.SendEvent(PlayerRecordEvent.RecordChangeType.HotelStarsChanged, true);
			return true;
		}

		/// <summary>
		/// The global quests of these stars are all done (no next quest is left for them) and
		/// another star can be bought.
		/// </summary>
		public bool IsChapterComplete(HotelStars stars)
		{
			return (int)stars < starPrices.Length && MonoBehaviourSingleton<GlobalQuestManager>.Instance.GetNextGlobalQuest(stars) == null;
		}
		#endregion

		#region Missions and days
		/// <summary>
		/// Pays the finished stay (its star rating's experience and credits), counts it, reports
		/// it to the global quests and lets the cat leave. Returns the level-up flag.
		/// </summary>
		public PlayerProgressResult FinishMission(CatRecord catRecord, MissionResult result)
		{
			PlayerProgressResult progress = Record.AddExperience(result.XP, true);
			AddCredits(result.Credits, true);

			Record.NumFinishedMissions++;
			bool perfect = result.ResultType == MissionResultType.Bonus;
			if (perfect)
			{
				Record.NumPerfectMissions++;
			}

			MissionManager missionManager = MonoBehaviourSingleton<MissionManager>.Instance;
			Mission mission = missionManager.GetMission(catRecord.MissionRecord.missionId);
			if (mission)
			{
				Record.OnFinishedMission(mission);
				missionManager.OnFinishedQuest(mission);
			}

			GlobalQuestManager quests = MonoBehaviourSingleton<GlobalQuestManager>.Instance;
			quests.ProcessValueChange(GlobalQuestTargetType.LocalQuestsCompleted, 1, (int)catRecord.MissionRecord.missionType, catRecord.MissionRecord.missionType.ToString());
			quests.ProcessValueChange(GlobalQuestTargetType.LocalQuestsPerDay, 1);
			quests.ProcessValueChange(GlobalQuestTargetType.LocalQuestsPerfect, perfect ? 1 : 0);

			CatHotelAchievementsManager.NumberOfFinishedMissions++;

			RemoveCat(catRecord);
			return progress;
		}

		/// <summary>
		/// A new day: the global quests count it once, however often the day's start is run.
		/// </summary>
		public void OnDayStarted()
		{
			if (startedDay != Record.DaysPlayed)
			{
				startedDay = Record.DaysPlayed;
				MonoBehaviourSingleton<GlobalQuestManager>.Instance.OnDayStarted();
			}
		}

		/// <summary>
		/// The day is over and counted as played.
		/// </summary>
		public void OnDayEnded()
		{
			Record.DaysPlayed++;
		}
		#endregion
	}
}
