namespace CatHotel
{
	/// <summary>
	/// Tuning values of the cats: the property range and the night's energy regeneration.
	/// </summary>
	public static class GameConfiguration
	{
		/// <summary>Cat properties run from 0 to this value.</summary>
		public const int MaxCatPropertyValue = 100;
		/// <summary>Energy a cat regains in a night.</summary>
		public const int EnergyRegeneration = 50;
		/// <summary>Extra energy for having eaten, and again for having drunk, that day.</summary>
		public const int EnergyBonus = 25;

		/// <summary>
		/// A property value as a fraction of the maximum, e.g. 87 gives 0.87.
		/// </summary>
		public static float GetNormalizedCatPropertyValue(float value)
		{
			return value / MaxCatPropertyValue;
		}
	}
}
