namespace CatHotel.UI
{
	using CatHotel.MiniGames;
	using UnityEngine;

	/// <summary>
	/// Screen of the smasher game: the countdown and the items in play to drag onto the shelf;
	/// back cancels the round.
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
				smasherGame.OnSpawnItem += HandleSpawnItemEvent;
				smasherGame.OnClearItems += HandleClearItemsEvent;
			}
		}

		/// <summary>
		/// A new round starts with no items; the cat file hides and shows the menu during a round.
		/// </summary>
		protected override void OnActivate()
		{
			base.OnActivate();
			HandleClearItemsEvent();
		}

		protected override void OnDisable()
		{
			if (smasherGame != null)
			{
				smasherGame.OnCountDown -= HandleCountdownEvent;
				smasherGame.OnSpawnItem -= HandleSpawnItemEvent;
				smasherGame.OnClearItems -= HandleClearItemsEvent;
			}
			base.OnDisable();
		}

		/// <summary>
		/// Only the items in play are offered: none until the game spawns them.
		/// </summary>
		private void HandleSpawnItemEvent(SmasherItemType itemType)
		{
			foreach (UIDragAndDropSmasherItem item in GetComponentsInChildren<UIDragAndDropSmasherItem>(true))
			{
				if (item.ItemType == itemType)
				{
					NGUITools.SetActive(item.gameObject, true);
				}
			}
		}

		private void HandleClearItemsEvent()
		{
			foreach (UIDragAndDropSmasherItem item in GetComponentsInChildren<UIDragAndDropSmasherItem>(true))
			{
				NGUITools.SetActive(item.gameObject, false);
			}
		}

		protected override void HandleBackButtonClickEvent(GameObject go)
		{
			smasherGame.Cancel();
			base.HandleBackButtonClickEvent(go);
		}
	}
}
