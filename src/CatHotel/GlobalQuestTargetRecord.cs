using System;
using System.Runtime.Serialization;

namespace CatHotel
{
	/// <summary>
	/// Saved progress of one goal of the current global quest. The goal itself is found through
	/// the quest's id and the goal's place in the quest.
	/// </summary>
	[Serializable]
	[DataContract]
	public class GlobalQuestTargetRecord
	{
		[DataMember]
		private int globalQuestId;
		[DataMember]
		private int targetIndex;
		[DataMember]
		private long currentValue;
		[DataMember]
		private bool isFinished;
		/// <summary>Days started since the goal's time window began.</summary>
		[DataMember]
		private int daysInTimelimit;

		public long CurrentValue { get { return currentValue; } set { currentValue = value; } }
		public bool IsFinished { get { return isFinished; } set { isFinished = value; } }
		public int DaysInTimelimit { get { return daysInTimelimit; } set { daysInTimelimit = value; } }

		public GlobalQuestTarget Target
		{
			get { return MonoBehaviourSingleton<GlobalQuestManager>.Instance.GetGlobalQuest(globalQuestId).Targets[targetIndex]; }
		}

		public GlobalQuestTargetType TargetType { get { return Target.TargetType; } }

		public GlobalQuestTargetRecord(int globalQuestId, int targetIndex)
		{
			this.globalQuestId = globalQuestId;
			this.targetIndex = targetIndex;
		}

		public string GetLocalizedString()
		{
			return Target.GetLocalizedString(currentValue);
		}

		public string GetProgressString()
		{
			return Target.GetProgressString(currentValue);
		}
	}
}
