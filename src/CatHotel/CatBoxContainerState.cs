namespace CatHotel
{
	/// <summary>
	/// The fill states a cat box's bowls are compared with in the box hub; they are the bowls' own
	/// BowlState values.
	/// </summary>
	public static class CatBoxContainerState
	{
		public const BowlState Empty = BowlState.Empty;
	}
}
