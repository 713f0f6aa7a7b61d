namespace CatHotel.MiniGames
{
	/// <summary>
	/// Results of IMiniGame.CheckStart as the tool selection reads them: Ok is "no error".
	/// </summary>
	public static class MiniGameCheckStatus
	{
		public const MiniGameStartError Ok = MiniGameStartError.None;
	}
}
