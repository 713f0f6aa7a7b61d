namespace CatHotel.UI
{
	/// <summary>
	/// How a message box shows its icon.
	/// </summary>
	public enum MessageBoxIconType
	{
		Info,
		InfoWithoutBorder,
	}
}
