namespace CatHotel
{
	/// <summary>
	/// The level table: the total experience needed to reach each level. Level 1 starts at 0 and
	/// every level needs 100 experience more than the one before (100, 300, 600, ...).
	/// </summary>
	public static class PlayerConfig
	{
		public const int MaxLevel = 50;
		private const int ExperienceStep = 100;

		/// <summary>
		/// Total experience at which the level after this one is reached; 0 for level 0 and below.
		/// </summary>
		public static int GetNeededXP(int level)
		{
			if (level <= 0)
			{
				return 0;
			}
			return ExperienceStep * level * (level + 1) / 2;
		}

		public static int GetLevel(int xp)
		{
			int level = 1;
			while (level < MaxLevel && xp >= GetNeededXP(level))
			{
				level++;
			}
			return level;
		}
	}
}
