namespace CatHotel
{
	/// <summary>
	/// The rating of a finished stay. The cat's mission progress (0 to 100) gives one to five
	/// stars, one per started fifth; the stars pick MissionManager's reward, to which the
	/// mission's own reward is added.
	/// </summary>
	public class MissionResult
	{
		private const int MaxStars = 5;

		private readonly CatRecord catRecord;
		private readonly int stars;
		private readonly MissionReward reward;

		public CatRecord CatRecord { get { return catRecord; } }
		public int Stars { get { return stars; } }
		public int XP { get { return reward.XP + catRecord.MissionRecord.rewardXP; } }
		public int Credits { get { return reward.Credits + catRecord.MissionRecord.rewardCredits; } }

		/// <summary>
		/// Low up to two stars, Bonus with all five, Default in between.
		/// </summary>
		public MissionResultType ResultType
		{
			get
			{
				if (stars >= MaxStars)
				{
					return MissionResultType.Bonus;
				}
				return stars <= 2 ? MissionResultType.Low : MissionResultType.Default;
			}
		}

		public MissionResult(CatRecord catRecord)
		{
			this.catRecord = catRecord;
			this.stars = UnityEngine.Mathf.Clamp((catRecord.MissionProgress + 19) / 20, 1, MaxStars);
			this.reward = GetReward(stars);
		}

		private static MissionReward GetReward(int stars)
		{
			MissionManager manager = MonoBehaviourSingleton<MissionManager>.Instance;
			switch (stars)
			{
				case 1:
					return manager.OneStarReward;
				case 2:
					return manager.TwoStarReward;
				case 3:
					return manager.ThreeStarReward;
				case 4:
					return manager.FourStarReward;
				default:
					return manager.FiveStarReward;
			}
		}
	}
}
