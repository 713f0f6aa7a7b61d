/*
 * Holds the player's saved state: name, gender, the two inventories, XP, credits, cat unlocks,
 * missions, global quests, hotel stars and play statistics. The fields are marked for Unity
 * serialization, DataContract serialization and BinaryFormatter, which ToByteArray and
 * FromByteArray use with a custom binder. Most mutators broadcast a PlayerRecordEvent with a
 * change flag through the shared EventSystem. HotelStars and the statistic counters change
 * silently. MergeRecord reconciles this record with a cloud copy by taking maxima and unions, so
 * local progress is never reduced.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization.Formatters.Binary;
using CatHotel.MiniGames;

namespace CatHotel
{
	[Serializable]
	[DataContract]
	public class PlayerRecord
	{
		[SerializeField][DataMember] private string playerName;
		[SerializeField][DataMember] private Gender gender = Gender.Male;
		
		[SerializeField][DataMember] private SerializedItemArray decorationInventory = new SerializedItemArray();
		[SerializeField][DataMember] private MiniGameItemArray miniGameItemInventory = new MiniGameItemArray();
		
		[SerializeField][DataMember] private int xp;
		[SerializeField][DataMember] private GlobalQuestRecord currentGlobalQuest;
		[SerializeField][DataMember] private List<int> playedMissions = new List<int>();
		[SerializeField][DataMember] private List<int> finishedGlobalquests = new List<int>();
		
		[SerializeField][DataMember] private int credits;
		[SerializeField][DataMember] private int totalCredits;
		[SerializeField][DataMember] private int totalCreditsSpent;

		/// <summary>
		/// Six breeds start unlocked. CatType values are flags combined with |, so one field holds
		/// every unlocked breed.
		/// </summary>
		[SerializeField][DataMember] private CatType unlockedCatType = CatType.MainCoon | CatType.BritishShorthair | CatType.AmericanShorthair | CatType.Ragdoll | CatType.NorwegianForestCat | CatType.Burmese;
		/// <summary>
		/// Breeds unlocked but not yet reported by NewUnlocked.
		/// </summary>
		[SerializeField][DataMember] private CatType newUnlockedCatType;
		[SerializeField][DataMember] private List<CatRecord> activeCats = new List<CatRecord>();

		[SerializeField][DataMember] private WorldData worldData = new WorldData();
		[SerializeField][DataMember] private HotelStars hotelStars;
		[SerializeField][DataMember] private int daysPlayed = 1;

		/// <summary>
		/// Stored as text and parsed back by TimeCreated.
		/// </summary>
		[SerializeField][DataMember] private string timeCreated = string.Empty;
		/// <summary>
		/// Seconds, converted by TimeTotal.
		/// </summary>
		[SerializeField][DataMember] private double timeTotal;
		[SerializeField][DataMember] private double timePettingTotal;

		[SerializeField][DataMember] private int numSkippedMissions;
		[SerializeField][DataMember] private int numFinishedMissions;
		[SerializeField][DataMember] private int numPerfectMissions;
		[SerializeField][DataMember] private int valueSmashedTotal;

		// Cache
		[NonSerialized][IgnoreDataMember] private Player player;
		public SerializedItemArray DecorationInventory { get { return decorationInventory; } }
		public MiniGameItemArray MiniGameItemInventory { get { return miniGameItemInventory; } }
		public WorldData WorldData { get { return worldData; } }
		/// <summary>
		/// Recomputed from XP on every read rather than stored.
		/// </summary>
		public int Level { get { return PlayerConfig.GetLevel(XP); } }
		public int XP { get { return xp; } }
		public string Name { get { return playerName; } set { playerName = value; SendEvent(PlayerRecordEvent.RecordChangeType.Name); } }
		public List<CatRecord> ActiveCats { get { return activeCats; } }
		public GlobalQuestRecord CurrentGlobalQuest { get { return currentGlobalQuest; } }
		public int DaysPlayed { get { return daysPlayed; } set { daysPlayed = value; SendEvent(PlayerRecordEvent.RecordChangeType.DaysPlayed); } }
		public CatType UnlockedCatType { get { return unlockedCatType; } }

		public int Credits { get { return credits; } }
		public int TotalCredits { get { return totalCredits; } }
		public int TotalCreditsSpent { get { return totalCreditsSpent; } }
		public HotelStars HotelStars { get { return hotelStars; } set { hotelStars = value; } }
		
		/// <summary>
		/// Parses the stored text. If it is empty or unparseable, the getter stamps the current
		/// time into the field and returns that, so the first read initializes it.
		/// </summary>
		public DateTime TimeCreated 
		{
			get
			{
				var time = DateTime.Now;
				if (DateTime.TryParse(timeCreated, out time))
				{
					return time;
				}
				this.TimeCreated = DateTime.Now;
				return DateTime.Now;
			}
			// Round-trips through DateTime.ToString and DateTime.TryParse, both of which use the
			// current culture's format.
			set { timeCreated = value.ToString(); }
		}
		
		/// <summary>
		/// Kept as total seconds, for example 90 minutes is stored as 5400.
		/// </summary>
		public TimeSpan TimeTotal { get { return TimeSpan.FromSeconds(timeTotal); } set { timeTotal = value.TotalSeconds; } }
		public TimeSpan TimePettingTotal { get { return TimeSpan.FromSeconds(timePettingTotal); } set { timePettingTotal = value.TotalSeconds; } }

		public int NumSkippedMissions { get { return numSkippedMissions; } set { numSkippedMissions = value; } }
		public int NumFinishedMissions { get { return numFinishedMissions; } set { numFinishedMissions = value; } }
		public int NumPerfectMissions { get { return numPerfectMissions; } set { numPerfectMissions = value; } }
		public int ValueSmashedTotal { get { return valueSmashedTotal; } set { valueSmashedTotal = value; } }

		public PlayerRecord()
		{			
			unlockedCatType = CatType.MainCoon | CatType.BritishShorthair | CatType.AmericanShorthair | CatType.Ragdoll | CatType.NorwegianForestCat | CatType.Burmese;
			
			Singleton<EventSystem>.Instance.AddListener<PlayerPrefsEvent>(HandlePlayerPrefsEvent);
		}
		
		~PlayerRecord()
		{
			Singleton<EventSystem>.Instance.RemoveListener<PlayerPrefsEvent>(HandlePlayerPrefsEvent);
		}
		
		public PlayerRecord MergeRecord(PlayerRecord cloudSave)
		{
			// Starts with no flags. Each area that differs ORs in its flag, and one event carrying
			// all of them is sent at the end, even when the value is zero.
			var changes = (PlayerRecordEvent.RecordChangeType)0;
			
			if (this.totalCredits != cloudSave.TotalCredits || this.totalCreditsSpent != cloudSave.TotalCreditsSpent)
			{
				this.totalCredits = Mathf.Max(totalCredits, cloudSave.TotalCredits);
				this.totalCreditsSpent = Mathf.Max(this.totalCreditsSpent, cloudSave.TotalCreditsSpent);
				// Credits are rebuilt from the merged totals. For example, local 500 earned and
				// 200 spent against cloud 400 earned and 300 spent gives 500 − 300 = 200.
				this.credits = this.totalCredits - this.totalCreditsSpent;
				changes |= PlayerRecordEvent.RecordChangeType.Credits;
			}
			
			if (this.hotelStars != cloudSave.HotelStars)
			{
				// The higher star value wins, compared as integers.
				this.hotelStars = (HotelStars)Math.Max((int)this.hotelStars, (int)cloudSave.HotelStars);
				changes |= PlayerRecordEvent.RecordChangeType.HotelStarsChanged;
			}
			
			if (this.xp != cloudSave.XP)
			{
				this.xp = Mathf.Max(this.xp, cloudSave.XP);
				changes |= PlayerRecordEvent.RecordChangeType.XP;
			}
			
			// Quests merge only when the cloud copy has finished more, and IDs are unioned without
			// duplicates.
			if (cloudSave.finishedGlobalquests.Count > this.finishedGlobalquests.Count)
			{
				for (var i = 0; i < cloudSave.finishedGlobalquests.Count; i++)
				{
					if (!this.finishedGlobalquests.Contains(cloudSave.finishedGlobalquests[i]))
					{
						this.finishedGlobalquests.Add(cloudSave.finishedGlobalquests[i]);
					}
				}
				
				if (cloudSave.CurrentGlobalQuest != null)
				{
					var quest = MonoBehaviourSingleton<GlobalQuestManager>.Instance.GetGlobalQuest(cloudSave.CurrentGlobalQuest.GlobalQuestId);
					// StartGlobalQuest succeeds only if the quest isn't finished locally and no
					// local quest is running. Only then is the cloud's target progress copied
					// over.
					if (this.StartGlobalQuest(quest))
					{
						this.currentGlobalQuest.targetRecords = cloudSave.CurrentGlobalQuest.targetRecords;
					}
				}
				else
				{
					// The cloud has no quest in progress, so the local one is dropped.
					this.currentGlobalQuest = null;
				}
			}
			
			if (this.decorationInventory != cloudSave.DecorationInventory)
			{
				for (var i = 0; i < cloudSave.DecorationInventory.Count(); i++)
				{
					var item = cloudSave.DecorationInventory.GetItemAt(i);
					// Items are only ever added, leaving each item at the larger of the two
					// counts. For example, local 2 against cloud 5 adds 3, and local 5 against
					// cloud 2 adds nothing.
					var amount = cloudSave.DecorationInventory.Count(item) - this.decorationInventory.Count(item);
					if (amount > 0)
					{
						this.decorationInventory.AddItem(item, amount);
					}
				}
				changes |= PlayerRecordEvent.RecordChangeType.Inventory;
			}
			
			// Same per-item rule as the decoration inventory, reported under the same Inventory
			// flag.
			if (this.miniGameItemInventory != cloudSave.MiniGameItemInventory)
			{
				for (var i = 0; i < cloudSave.MiniGameItemInventory.Count(); i++)
				{
					var item = cloudSave.MiniGameItemInventory.GetItemAt(i);
					var amount = cloudSave.MiniGameItemInventory.Count(item) - this.miniGameItemInventory.Count(item);
					if (amount > 0)
					{
						this.miniGameItemInventory.AddItem(item, amount);
					}
				}
				changes |= PlayerRecordEvent.RecordChangeType.Inventory;
			}
			
			SendEvent(changes);
			return this;
		}
		
		/// <summary>
		/// Serializes the whole object graph. The cached Player is marked NonSerialized, so it is
		/// not written.
		/// </summary>
		public byte[] ToByteArray()
		{
			var bf = new BinaryFormatter();
			bf.Binder = new CustomSerializationBinder();
			var ms = new MemoryStream();
			bf.Serialize(ms, this);
			return ms.ToArray();
		}
		
		/// <summary>
		/// Returns null when the data fails with a SerializationException. Other exceptions, such
		/// as a failed cast, propagate.
		/// </summary>
		public static PlayerRecord FromByteArray(byte[] serializedData)
		{
			var bf = new BinaryFormatter();
			bf.Binder = new CustomSerializationBinder();
			var ms = new MemoryStream(serializedData);
			try
			{
				return (PlayerRecord)bf.Deserialize(ms);
			}
			catch (SerializationException)
			{
				return null;
			}
		}
		
		void HandlePlayerPrefsEvent (PlayerPrefsEvent e)
		{
		}
		
		#region Properties
		[IgnoreDataMember] public Player Player { get { return player; } set { player = value; } }
		[IgnoreDataMember] public Gender Gender { get { return gender; } }
		#endregion
		
		#region Inventory
		/// <summary>
		/// Adds to both the balance and the lifetime total. This keeps credits equal to
		/// totalCredits minus totalCreditsSpent, which MergeRecord depends on.
		/// </summary>
		public void AddCredits(int credits, bool animate = false)
		{
			this.credits += credits;
			this.totalCredits += credits;
			SendEvent(PlayerRecordEvent.RecordChangeType.Credits, animate);
		}
		
		/// <summary>
		/// Mirrors AddCredits on the spent side, so the same balance rule holds.
		/// </summary>
		public void SpendCredits(int credits, bool animate = false)
		{
			this.credits -= credits;
			this.totalCreditsSpent += credits;
			SendEvent(PlayerRecordEvent.RecordChangeType.Credits, animate);
		}
		
		/// <summary>
		/// Caps the stack at MaxStackableAmount. For example, with a maximum of 10, 8 owned and 5
		/// requested, only 2 are added. When notify is set, the event is sent even if nothing fit.
		/// </summary>
		public bool AddItems(SerializableItem item, int count, bool notify = true)
		{
			var result = false;
			var itemCount = decorationInventory.Count(item);
			if (itemCount + count <= item.MaxStackableAmount)
			{
				result = decorationInventory.AddItem(item, count);
			}
			else
			{
				// can only add how many times the item can fit
				count = item.MaxStackableAmount - itemCount;
				result = decorationInventory.AddItem(item, count);
			}
			
			if (notify)
			{
				SendEvent(PlayerRecordEvent.RecordChangeType.Inventory);
			}
			return result;
		}
		
		public bool RemoveItems(SerializableItem item, int count, bool notify = true)
		{
			var result = decorationInventory.RemoveItem(item, count);
			if (notify)
			{
				SendEvent(PlayerRecordEvent.RecordChangeType.Inventory);
			}
			return result;
		}
		
		/// <summary>
		/// Same cap as decoration items. For example, with a maximum of 3, 1 owned and 4 requested,
		/// numberToAdd is 2.
		/// </summary>
		public bool AddItems(MiniGameItem item, int count, bool notify = true)
		{
			var result = false;
			
			// we check to make sure the user doesn't have tooooooo many items
			var itemCount = miniGameItemInventory.Count(item);
			var numberToAdd = 0;
			
			if (itemCount + count <= item.MaxStackableAmount) 
			{
				numberToAdd = count;
			}
			else
			{
				// can only add how many times the item can stack
				numberToAdd = item.MaxStackableAmount - itemCount;
			}
			result = miniGameItemInventory.AddItem(item, numberToAdd);
			if (notify)
			{
				SendEvent(PlayerRecordEvent.RecordChangeType.Inventory);
			}
			return result;
		}
		
		public bool RemoveItems(MiniGameItem item, int count, bool notify = true)
		{
			var result = miniGameItemInventory.RemoveItem(item, count);
			if (notify)
			{
				SendEvent(PlayerRecordEvent.RecordChangeType.Inventory);
			}
			return result;
		}
		
		/// <summary>
		/// Walks the full catalogue of this type from MiniGameItemManager and keeps the items
		/// present in the inventory, in catalogue order.
		/// </summary>
		public List<MiniGameItem> GetOwnedItems(MiniGameItemType type)
		{
			var itemsOwned = new List<MiniGameItem>();
			
			var items = MonoBehaviourSingleton<MiniGameItemManager>.Instance.GetItemsByType(type);
			
			for (int i = 0; i < items.Length; i++) {
				if (miniGameItemInventory.Contains(items[i])) {
					itemsOwned.Add(items[i]);
				}
			}
			
			return itemsOwned;
		}

		/// <summary>
		/// True only when every bit of catType is unlocked, so a combined query needs all of its
		/// breeds.
		/// </summary>
		public bool IsCatTypeUnlocked(CatType catType)
		{
			return (unlockedCatType & catType) == catType;
		}
		
		public void UnlockCatType(CatType catType)
		{
			unlockedCatType |= catType;
			newUnlockedCatType |= catType;
		}

		/// <summary>
		/// Reports each unlock once: the flag is cleared on the first true, so later calls return
		/// false until the breed is unlocked again.
		/// </summary>
		public bool NewUnlocked(CatType catType)
		{
			if ((newUnlockedCatType & catType) == catType)
			{
				newUnlockedCatType &= ~catType;
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Contains prevents the same record being added twice.
		/// </summary>
		public bool AddCat(CatRecord catRecord)
		{
			if (!activeCats.Contains(catRecord))
			{
				activeCats.Add(catRecord);
				return true;
			}
			return false;
		}
		
		public bool RemoveCat(CatRecord catRecord)
		{
			if (activeCats.Contains(catRecord))
			{
				activeCats.Remove(catRecord);
				return true;
			}
			return false;
		}
		#endregion
		
		#region Missions
		/// <summary>
		/// Without a type, this returns the raw length of playedMissions, where repeat plays count
		/// each time. With a type, it counts the distinct missions of that type that appear at
		/// least once.
		/// </summary>
		public int NumberOfFinishedMissions(MissionType? type = null)
		{
			var finished = 0;
			
			var missions = new Mission[] { };
			if (type != null) 
			{
				missions = MonoBehaviourSingleton<MissionManager>.Instance.GetMissionsByType((MissionType)type);
			} 
			else 
			{
				// type isn't specified, return everything 
				return playedMissions.Count;
			}
			
			for (var i = 0; i < missions.Length; i++)
			{
				finished += HasFinishedMission(missions[i]) ? 1 : 0;
			}
			return finished;

		}
		
		public bool HasFinishedMission(Mission mission)
		{
			for (var i = playedMissions.Count - 1; 0 <= i; i--)
			{
				if (playedMissions[i] == mission.Id)
				{
					return true;
				}
			}
			return false;
		}
		#endregion
		
		#region GlobalQuests
		public bool HasFinishedGlobalQuest(GlobalQuest quest)
		{
			for (int i = finishedGlobalquests.Count - 1; 0 <= i; i--)
			{
				if (finishedGlobalquests[i] == quest.Id)
				{
					return true;
				}
			}
			return false;
		}
		
		public bool HasFinishedGlobalQuest(int questId)
		{
			for (int i = finishedGlobalquests.Count - 1; 0 <= i; i--)
			{
				if (finishedGlobalquests[i] == questId)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Only one global quest can run at a time. When one starts, the current level is reported
		/// to GlobalQuestManager so level targets can be checked immediately.
		/// </summary>
		public bool StartGlobalQuest(GlobalQuest quest)
		{
			if (!HasFinishedGlobalQuest(quest) && currentGlobalQuest == null)
			{
				currentGlobalQuest = quest.Record;
				MonoBehaviourSingleton<GlobalQuestManager>.Instance.ProcessValueChange(GlobalQuestTargetType.PlayerLevel, Level);
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Appends the ID and frees the slot for the next StartGlobalQuest.
		/// </summary>
		public void FinishGlobalQuest(GlobalQuest quest)
		{
			finishedGlobalquests.Add(quest.Id);
			currentGlobalQuest = null;
		}
		
		/// <summary>
		/// Returns the largest finished quest ID, or 0 when none are finished.
		/// </summary>
		public int LastFinishedGlobalQuest()
		{
			var last = 0;
			for(int i = 0; i < finishedGlobalquests.Count; i++)
			{
				if (finishedGlobalquests[i] > last)
				{
					last = finishedGlobalquests[i];
				}
			}
			
			return last;
		}
		#endregion

		/// <summary>
		/// A mission counts as active when any active cat's mission record carries its ID.
		/// </summary>
		public bool IsMissionActive(Mission mission)
		{
			for (var i = activeCats.Count - 1; 0 <= i; i--)
			{
				if (activeCats[i].MissionRecord.missionId == mission.Id)
				{
					return true;
				}
			}
			return false;
		}
		
		public void OnFinishedMission(Mission mission)
		{
			// track missions played
			playedMissions.Add(mission.Id);
			// Every finish appends an entry, so playedMissions can hold the same ID more than
			// once.
			SendEvent(PlayerRecordEvent.RecordChangeType.MissionProgress);
		}
		
		public PlayerProgressResult AddExperience(int points, bool animate = false)
		{
			var result = PlayerProgressResult.None;
			// The level is captured before adding so a change can be detected. A jump of several
			// levels still sends one Level event, and reports 1 here where StartGlobalQuest
			// reports the full level.
			var level = PlayerConfig.GetLevel(xp);
			xp += points;
			SendEvent(PlayerRecordEvent.RecordChangeType.XP, animate);
			if (PlayerConfig.GetLevel(xp) != level)
			{
				SendEvent(PlayerRecordEvent.RecordChangeType.Level);
				result |= PlayerProgressResult.LevelUp;
				MonoBehaviourSingleton<GlobalQuestManager>.Instance.ProcessValueChange(GlobalQuestTargetType.PlayerLevel, 1);
			}
			return result;
		}
		
		public void SendEvent(PlayerRecordEvent.RecordChangeType changeType, bool animate = false)
		{
			// The event object is taken from ObjectPoolManager and filled in by the callback
			// before it is sent. Player is whatever was assigned, possibly null.
			Singleton<EventSystem>.Instance.SendEvent(ObjectPoolManager.CreateObject<PlayerRecordEvent>(playerRecordEvent => {
				playerRecordEvent.ChangeType = changeType;
				playerRecordEvent.player = Player;
				playerRecordEvent.Animate = animate;
			}));
		}
	}
}
