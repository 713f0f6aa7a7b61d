namespace CatHotel
{
	/// <summary>
	/// Answer to a purchase: OK, or why nothing was bought.
	/// </summary>
	public enum PurchaseResult
	{
		OK,
		NotEnoughCredits,
		InventoryFull,
		Locked,
	}
}
