using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CatHotel
{
	/// <summary>
	/// Saved progress of the current global quest: the quest's id and one record per goal.
	/// </summary>
	[Serializable]
	[DataContract]
	public class GlobalQuestRecord
	{
		[DataMember]
		private int globalQuestId;
		[DataMember]
		public List<GlobalQuestTargetRecord> targetRecords = new List<GlobalQuestTargetRecord>();

		public int GlobalQuestId { get { return globalQuestId; } }

		/// <summary>
		/// Every goal is met.
		/// </summary>
		public bool IsFinished
		{
			get
			{
				for (int i = 0; i < targetRecords.Count; ++i)
				{
					if (!targetRecords[i].IsFinished)
					{
						return false;
					}
				}
				return true;
			}
		}

		public GlobalQuestRecord(GlobalQuest quest)
		{
			globalQuestId = quest.Id;
			for (int i = 0; i < quest.Targets.Length; ++i)
			{
				targetRecords.Add(new GlobalQuestTargetRecord(quest.Id, i));
			}
		}
	}
}
