namespace CatHotel.UI
{
	using System;
	using System.Collections;
	using CatHotel.MiniGames;
	using UnityEngine;

	/// <summary>
	/// The play room screen: the toys to drag onto the cat. The toy selection shows only while
	/// the play game waits for a choice; back leaves the play room.
	/// </summary>
	[AddComponentMenu("CatHotel/UI/MiniGame/Play")]
	public class UIMiniGamePlay : UIMiniGame<UIMiniGamePlay>
	{
		[SerializeField]
		private GameObject selectionRoot;

		[SerializeField]
		private GameObject teaserDragAndDrop;

		[SerializeField]
		private GameObject laserpointerDragAndDrop;

		[SerializeField]
		private GameObject smasherDragAndDrop;

		/// <summary>
		/// Replays the current tutorial step once the menu is shown: the play steps point at the
		/// toy to drop on the cat, and after a toy game at the cat file or the way back.
		/// </summary>
		public override void ActivationComplete(Action<Menu> onComplete)
		{
			base.ActivationComplete(onComplete);

			switch (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep)
			{
				case TutorialStep.Fun:
					EnableToys(laserpointerDragAndDrop);
					MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(Localizer.Get("Tutorial.Message.Fun.3"), 1, false, () =>
					{
						MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(Localizer.Get("Tutorial.Message.Fun.4").Substitute("{CATNAME}", Localizer.Get("Cat.Name.Female.25")), 1, false, () =>
						{
							MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep = TutorialStep.Laserpointer;
							Coroutine.Create(ShowDragDropTutorial(laserpointerDragAndDrop), true);
						});
					});
					break;
				case TutorialStep.Laserpointer:
					EnableToys(laserpointerDragAndDrop);
					Coroutine.Create(ShowDragDropTutorial(laserpointerDragAndDrop), true);
					break;
				case TutorialStep.TeaserGame:
					EnableToys(teaserDragAndDrop);
					Coroutine.Create(ShowDragDropTutorial(teaserDragAndDrop), true);
					break;
				case TutorialStep.SmasherGame:
					EnableToys(smasherDragAndDrop);
					Coroutine.Create(ShowDragDropTutorial(smasherDragAndDrop), true);
					break;
				case TutorialStep.TeaserShop:
					// The teaser is bought in the play room's shop.
					EnableToys();
					TutorialManager.ShowTutorialTap(shopButton.transform.position);
					break;
				case TutorialStep.PlayFinished:
					// The cat file shows what the game did for the cat; it moves on to the care shop.
					EnableToys();
					MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(Localizer.Get("Tutorial.Message.Fun.7"), 1, false, () =>
					{
						TutorialManager.ShowTutorialTap(catFileButton.transform.position);
					});
					break;
				case TutorialStep.CareShop:
				case TutorialStep.CheckOut:
					// Back to the cat box, which goes on with the step; nothing else is usable.
					SetActiveControls(false, true, backButton);
					TutorialManager.ShowTutorialTap(backButton.transform.position);
					break;
				default:
					EnableToys(teaserDragAndDrop, laserpointerDragAndDrop, smasherDragAndDrop);
					break;
			}
		}

		/// <summary>
		/// Only the given toys can be dragged.
		/// </summary>
		private void EnableToys(params GameObject[] enabledToys)
		{
			GameObject[] toys = { teaserDragAndDrop, laserpointerDragAndDrop, smasherDragAndDrop };
			for (int i = 0; i < toys.Length; i++)
			{
				if (toys[i] && toys[i].collider)
				{
					toys[i].collider.enabled = Array.IndexOf(enabledToys, toys[i]) >= 0;
				}
			}
		}

		/// <summary>
		/// Swipes the tutorial finger from the toy to the cat until the toy is dropped.
		/// </summary>
		private IEnumerator ShowDragDropTutorial(GameObject toy)
		{
			CatAgent cat = MiniGameManager.GetCurrentTarget<CatAgent>();
			if (!toy || !cat)
			{
				yield break;
			}
			Vector3[] path = { toy.transform.position, TutorialManager.TransformWorldObjectPosition(cat.transform) };
			while (!TutorialManager.ShowTutorialSwipe(path, true, 0.5f, -1, 0.5f))
			{
				yield return null;
			}
			MonoBehaviourSingleton<TutorialManager>.Instance.ShowIndicator(HighlightType.Medium, false, toy);
		}

		public void OnMiniGamePlayStateChanged(MiniGamePlayState playState)
		{
			bool selecting = playState == MiniGamePlayState.Selection;
			if (selectionRoot)
			{
				NGUITools.SetActive(selectionRoot, selecting);
			}
			SetBackButtonEnabled(selecting, false);
		}

		/// <summary>
		/// Opens the play room's shop, which comes back here when it is closed.
		/// </summary>
		protected override void HandleShopButtonClickEvent(GameObject go)
		{
			base.HandleShopButtonClickEvent(go);

			UIMenuSingleton<UIShopRoomMenu>.Instance.PreviousCategory = ShopCategory.PreviousMenu;
			UIMenuSingleton<UIShopRoomMenu>.Instance.PreviousMenuName = "MiniGamePlay";
			UIMenuSingleton<UIShopRoomMenu>.Instance.Category = ShopCategory.PlayRoomShop;
			UIMenuSingleton<UIShopRoomMenu>.Instance.SelectSubCategory(ItemCategory.First);
			UIShopOverview.ActivateShopMenu(ShopCategory.PlayRoomShop);
		}

		/// <summary>
		/// The cat file moves the tutorial on while it is open, so the step is played again here
		/// once it is closed.
		/// </summary>
		protected override void HandleCatFileButtonClickEvent(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
			TutorialManager.CancelTutorialAnimations();
			CatAgent cat = MiniGameManager.GetCurrentTarget<CatAgent>();
			if (cat)
			{
				MonoBehaviourSingleton<UICatFileDialog>.Instance.Show(cat.Record, true, () => ActivationComplete(null));
			}
		}

		protected override void HandleBackButtonClickEvent(GameObject go)
		{
			base.HandleBackButtonClickEvent(go);

			CatAgent cat = MiniGameManager.GetCurrentTarget<CatAgent>();
			if (!cat)
			{
				return;
			}
			if (cat.IsInsideCatBox)
			{
				MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGameCatBox>(), cat.CatBox, null);
			}
			else
			{
				MonoBehaviourSingleton<MiniGameManager>.Instance.StartMiniGame(MiniGameManager.GetMiniGame<MiniGameOutside>(), cat, null);
			}
		}
	}
}
