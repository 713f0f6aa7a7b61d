namespace CatHotel.UI
{
	using CatHotel.MiniGames;
	using UnityEngine;

	/// <summary>
	/// Screen of the smasher game: the countdown and the items to drag onto the shelf; back
	/// cancels the round.
	/// </summary>
	[AddComponentMenu("CatHotel/UI/MiniGame/Play Smasher")]
	public class UIMiniGamePlaySmasher : UISubMiniGame<UIMiniGamePlaySmasher>
	{
		private MiniGamePlaySmasher smasherGame;

		protected override void OnEnable()
		{
			base.OnEnable();
			smasherGame = MiniGameManager.GetMiniGame<MiniGamePlaySmasher>();
			if (smasherGame != null)
			{
				smasherGame.OnCountDown += HandleCountdownEvent;
			}
		}

		protected override void OnDisable()
		{
			if (smasherGame != null)
			{
				smasherGame.OnCountDown -= HandleCountdownEvent;
			}
			base.OnDisable();
		}

		protected override void HandleBackButtonClickEvent(GameObject go)
		{
			smasherGame.Cancel();
			base.HandleBackButtonClickEvent(go);
		}
	}
}
