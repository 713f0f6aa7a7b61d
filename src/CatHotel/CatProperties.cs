using System;

namespace CatHotel
{
	/// <summary>
	/// The rolled traits of a new guest: favourite toy, illness and the start values of its
	/// properties (0 to GameConfiguration.MaxCatPropertyValue).
	/// </summary>
	[Serializable]
	public class CatProperties
	{
		public CatToyType favoriteToy;
		public CatHealthType healthStatus;

		public int wellBeing;
		public int hygiene;
		public int fun;
		public int health;
		public int energy;
	}
}
