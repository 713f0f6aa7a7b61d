using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// A hotel-wide quest: its goals, the mentor's introduction, the reward, the hotel stars it
	/// needs and the days until the next quest may start once it is done.
	/// </summary>
	public class GlobalQuest : ScriptableObject
	{
		[SerializeField]
		private int id;
		[SerializeField]
		private string flavourText;
		[SerializeField]
		private int creditsReward;
		[SerializeField]
		private HotelStars requiredStars;
		[SerializeField]
		private int nextQuestDelay;
		[SerializeField]
		private GlobalQuestTarget[] targets;

		public int Id { get { return id; } }
		/// <summary>Localization key of the mentor's introduction.</summary>
		public string FlavourText { get { return flavourText; } }
		public int CreditsReward { get { return creditsReward; } }
		public HotelStars RequiredStars { get { return requiredStars; } }
		public int NextQuestDelay { get { return nextQuestDelay; } }
		public GlobalQuestTarget[] Targets { get { return targets; } }

		/// <summary>
		/// A new record for starting the quest: no progress on any goal.
		/// </summary>
		public GlobalQuestRecord Record
		{
			get { return new GlobalQuestRecord(this); }
		}
	}
}
