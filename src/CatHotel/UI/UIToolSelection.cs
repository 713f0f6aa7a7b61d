/*
 * Lists the items the player owns in the current Category as pooled cards in a scrolling grid.
 * Clicking a card marks it as the active tool, records the choice on the matching mini-game, and
 * either returns to PreviousMenuName or starts the teaser game. Category must be set before the
 * menu is enabled, because OnEnable rebuilds the cards from it. After activation, the CareShop,
 * CareGame and TeaserGame tutorial steps run guided prompts. The back button does nothing during
 * CareShop and CareGame. The shop button opens the shop category that matches Category and tells
 * the shop to return here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CatHotel.MiniGames;
using CatHotel;

namespace CatHotel.UI
{
	public class UIToolSelection : UIMiniGame<UIToolSelection>
	{
		public ToolSelectionCategory Category { get; set; }
		public string PreviousMenuName { get; set; }

		[SerializeField]
		private GameObject toolSelectionCard;
		[SerializeField]
		private GameObject selectCardFX;
		[SerializeField]
		private UIScrollView scrollView;
		[SerializeField]
		private UIGrid grid;

		private List<UIToolSelectionCard> toolCardInstances;
		private GameObject toolSelectFxInstance;

		/// <summary>
		/// True for the CareShop, CareGame, DailyTreatment and TeaserGame steps.
		/// </summary>
		public override bool IsTutorialMode
		{
			get
			{
				TutorialStep currentStep = MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep;
				bool isShopTutorial = currentStep == TutorialStep.CareShop;
				bool isCareGameTutorial = currentStep == TutorialStep.CareGame;
				bool isTreatmentTutorial = currentStep == TutorialStep.DailyTreatment;
				bool isTeaserTutorial = currentStep == TutorialStep.TeaserGame;

				bool isTutorial = isShopTutorial || isCareGameTutorial || isTreatmentTutorial || isTeaserTutorial;
				return isTutorial;
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			// The selection effect is returned on enable because a click spawns a new one only
			// while this field is null.
			if (toolSelectFxInstance != null)
			{
				GameObjectPool.ReturnToPool(toolSelectFxInstance);
				toolSelectFxInstance = null;
			}

			UpdateCards();
		}

		public override void ActivationComplete(Action<Menu> onComplete)
		{
			base.ActivationComplete(onComplete);
			// Runs the prompt for the current step once activation has finished. The handler only
			// acts while this menu is the current menu.
			HandleTutorialStepChangedEvent(MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep);
		}

		private void UpdateCards()
		{
			// On the first call this creates the list and hides the template card; on later calls
			// it returns the old cards to the pool.
			ClearCards();

			scrollView.ResetPosition();

			List<MiniGameItem> itemList = new List<MiniGameItem>();
			// None leaves the list empty, so no cards are built.
			switch (Category)
			{
				case ToolSelectionCategory.None:
					break;
				case ToolSelectionCategory.Medical:
					{
						itemList.AddRange(MonoBehaviourSingleton<MiniGameItemManager>.Instance.MedicalItems);
					}
					break;
				case ToolSelectionCategory.Care:
					{
						itemList.AddRange(MonoBehaviourSingleton<MiniGameItemManager>.Instance.CareItems);
					}
					break;
				case ToolSelectionCategory.Teaser:
					{
						itemList.AddRange(MonoBehaviourSingleton<MiniGameItemManager>.Instance.TeaserItems);
					}
					break;
				case ToolSelectionCategory.Laserpointer:
					{
						itemList.AddRange(MonoBehaviourSingleton<MiniGameItemManager>.Instance.LaserpointerItems);
					}
					break;
				case ToolSelectionCategory.Smasher:
					{
						itemList.AddRange(MonoBehaviourSingleton<MiniGameItemManager>.Instance.SmasherItems);
					}
					break;
			}

			// Walks from the end so that each removal shifts only indices that have already been
			// checked.
			int removeCount = itemList.Count;
			while (--removeCount >= 0)
			{
				if (!LocalPlayer.Instance.OwnsItem(itemList[removeCount]))
				{
					itemList.Remove(itemList[removeCount]);
				}
			}

			for (int i = 0; i < itemList.Count; i++)
			{
				MiniGameItem itemData = itemList[i];

				// The card is taken from the pool under the grid and activated, since ClearCards
				// deactivates the template.
				GameObject cardInstance = GameObjectPool.Instantiate(toolSelectionCard, grid.transform);
				NGUITools.SetActive(cardInstance, true);

				UIToolSelectionCard toolCard = cardInstance.GetComponent<UIToolSelectionCard>();
				toolCard.Item = itemData;

				if (toolCard.toolIcon)
				{
					toolCard.toolIcon.ApplySerializedSprite(itemData.ShopIcon, false, true);
				}

				if (toolCard.nameLabel)
				{
					toolCard.nameLabel.text = Localizer.Get(itemData.ItemName);
				}

				if (toolCard.modulesBackground)
				{
					NGUITools.SetActive(toolCard.modulesBackground, itemData.HasVisualEffect || itemData.HasBonusEffect);
				}

				if (toolCard.moduleSkin)
				{
					NGUITools.SetActive(toolCard.moduleSkin, itemData.HasVisualEffect);
				}

				bool isBoosted = false;
				bool isDoubleBoosted = false;
				// Sums the bonus values that target Fun, Health and Hygiene. A sum of 8 to 11
				// shows the boost badge; 12 or more shows only the double-boost badge. Example:
				// values 4 and 5 give 9, which is boosted; 6 and 6 give 12, which is
				// double-boosted. Other targets do not count.
				if(itemData.HasBonusEffect)
				{
					int effectCount = itemData.BonusValues.data.Length;
					int boostValue = 0;
					for(int p = 0; p < effectCount; ++p)
					{
						MiniGameCatPropertiesChange.Data effect = itemData.BonusValues.data[p];
						if(effect.target == CatPropertyType.Fun || effect.target == CatPropertyType.Health ||
							effect.target == CatPropertyType.Hygiene)
						{
							boostValue += effect.value;
						}
					}

					if(boostValue >= 8)
					{
						isBoosted = true;

						if(boostValue >= 12)
						{
							isBoosted = false;
							isDoubleBoosted = true;
						}
					}
				}

				if (toolCard.moduleBoost)
				{
					NGUITools.SetActive(toolCard.moduleBoost, itemData.HasBonusEffect && isBoosted);
				}

				if (toolCard.moduleDoubleBoost)
				{
					NGUITools.SetActive(toolCard.moduleDoubleBoost, itemData.HasBonusEffect && isDoubleBoosted);
				}

				bool isActiveTool = false;
				// Only Medical, Care and Teaser can mark a card active, by comparing the item's
				// type with the selection the mini-game holds. The casts rely on the item lists
				// matching their category.
				switch (Category)
				{
					case ToolSelectionCategory.Medical:
						{
							isActiveTool = MiniGameManager.GetMiniGame<MiniGameMedical>().CurrentItemSet == ((MedicalItem)itemData).ItemType;
						}
						break;
					case ToolSelectionCategory.Care:
						{
							isActiveTool = MiniGameManager.GetMiniGame<MiniGameCare>().CurrentItemSet == ((CareItem)itemData).ItemType;
						}
						break;
					case ToolSelectionCategory.Teaser:
						{
							isActiveTool = MiniGameManager.GetMiniGame<MiniGamePlay>().SelectedTeaserItem == ((TeaserItem)itemData).ItemType;
						}
						break;
				}

				if (toolCard.activeFrame)
				{
					NGUITools.SetActive(toolCard.activeFrame, isActiveTool);
				}
				if (toolCard.inactiveFrame)
				{
					NGUITools.SetActive(toolCard.inactiveFrame, !isActiveTool);
				}

				// Assignment replaces any handler left on a reused pooled card, so handlers do not
				// pile up.
				UIEventListener.Get(cardInstance).onClick = HandleToolCardClickedEvent;
				toolCardInstances.Add(toolCard);
			}

			// Lays out the grid after all cards are added.
			grid.Reposition();
		}

		private void ClearCards()
		{
			if (toolCardInstances == null)
			{
				toolCardInstances = new List<UIToolSelectionCard>();
				NGUITools.SetActive(toolSelectionCard, false);
			}
			else
			{
				// Each card goes back to the pool, then the list is emptied.
				int removeCount = toolCardInstances.Count;
				while (--removeCount >= 0)
				{
					GameObjectPool.ReturnToPool(toolCardInstances[removeCount].cachedGameObject);
				}
				toolCardInstances.Clear();
			}
		}

		private void ShowShopTutorial()
		{
			// Shows shop message 3, then message 4 from its callback, and after that allows only
			// the shop button to be used and shows a tap hint on it.
			MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(Localizer.Get("Tutorial.Message.Shop.3"), 1, false, null, null, delegate
			{
				MonoBehaviourSingleton<UIMentorMessageBox>.Instance.ShowNewMessage(Localizer.Get("Tutorial.Message.Shop.4"),
				1, false, delegate
				{
					SetActiveControls(false, true, shopButton);
					TutorialManager.ShowTutorialTap(shopButton.transform.position);
				});
			});
		}

		private void ShowCareGameTutorial()
		{
			MonoBehaviourSingleton<UIMentorMessageBox>.Instance.Show(Localizer.Get("Tutorial.Message.Care.1"), 1, false, delegate
			{
				SetActiveControls(false, true);

				// Assumes at least one card exists; the tutorial points at the first owned tool.
				UIToolSelectionCard card = toolCardInstances[0];
				SetActiveControls(false, true, card.gameObject);
				TutorialManager.ShowTutorialTap(card.transform.position);
			});
		}

		private void ShowTeaserGameTutorial()
		{
			// Controls are restricted the same way as in the care tutorial, with no message shown
			// first.
			SetActiveControls(false, true);

			UIToolSelectionCard card = toolCardInstances[0];
			SetActiveControls(false, true, card.gameObject);
			TutorialManager.ShowTutorialTap(card.transform.position);
		}

		private void HandleTutorialStepChangedEvent(TutorialStep step)
		{
			if (MonoBehaviourSingleton<MenuManager>.Instance.currentMenu is UIToolSelection)
			{
				switch (step)
				{
					case TutorialStep.CareShop:
						{
							ShowShopTutorial();
						}
						break;
					case TutorialStep.CareGame:
						{
							ShowCareGameTutorial();
						}
						break;
					case TutorialStep.TeaserGame:
						{
							ShowTeaserGameTutorial();
						}
						break;
				}
			}
		}

		protected override void HandleBackButtonClickEvent(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
			TutorialManager.CancelTutorialAnimations();

			TutorialStep currentStep = MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep;
			bool isShopTutorial = currentStep == TutorialStep.CareShop;
			bool isCareGameTutorial = currentStep == TutorialStep.CareGame;
			bool isFirstCareTutorial = isShopTutorial || isCareGameTutorial;

			// Back does nothing during the first care tutorial steps, so the player cannot leave
			// them.
			if (!isFirstCareTutorial)
			{
				switch (Category)
				{
					case ToolSelectionCategory.Medical:
						{
							// Medical and Care close this menu and leave their mini-game entirely.
							MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu(this);
							UIMenuSingleton<UIMiniGameMedical>.Instance.ExitMiniGame();
						}
						break;
					case ToolSelectionCategory.Care:
						{
							MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu(this);
							UIMenuSingleton<UIMiniGameCare>.Instance.ExitMiniGame();
						}
						break;
					// Teaser, Laserpointer, Smasher and None return to PreviousMenuName.
					case ToolSelectionCategory.Teaser:
					default:
						{
							MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu(PreviousMenuName, null, MenuDeactivationType.Deactivate);
						}
						break;
				}
			}
		}

		protected override void HandleShopButtonClickEvent(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
			TutorialManager.CancelTutorialAnimations();

			// The shop is set to come back to this menu by its name.
			UIMenuSingleton<UIShopRoomMenu>.Instance.PreviousCategory = ShopCategory.PreviousMenu;
			UIMenuSingleton<UIShopRoomMenu>.Instance.PreviousMenuName = "ToolSelection";

			ShopCategory currentCategory = ShopCategory.None;
			// Teaser, Laserpointer and Smasher all open the play room shop; None leaves
			// ShopCategory.None.
			switch (Category)
			{
				case ToolSelectionCategory.Medical:
					{
						currentCategory = ShopCategory.MedicalRoomShop;
					}
					break;
				case ToolSelectionCategory.Care:
					{
						currentCategory = ShopCategory.CareRoomShop;
					}
					break;
				case ToolSelectionCategory.Teaser:
				case ToolSelectionCategory.Laserpointer:
				case ToolSelectionCategory.Smasher:
					{
						currentCategory = ShopCategory.PlayRoomShop;
					}
					break;
			}

			UIMenuSingleton<UIShopRoomMenu>.Instance.Category = currentCategory;
			UIMenuSingleton<UIShopRoomMenu>.Instance.SelectSubCategory(ItemCategory.First);
			UIShopOverview.ActivateShopMenu(currentCategory);
		}

		private void HandleToolCardClickedEvent(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
			TutorialManager.CancelTutorialAnimations();

			UIToolSelectionCard clicked = go.GetComponent<UIToolSelectionCard>();

			// At most one selection effect is live, parented to the first card clicked. It stays
			// until the next OnEnable returns it.
			if (selectCardFX && toolSelectFxInstance == null)
			{
				toolSelectFxInstance = GameObjectPool.Instantiate(selectCardFX, go.transform, go.transform.position);
			}

			// Frames on all cards change at once, so only the clicked card shows as active.
			for (int i = 0; i < toolCardInstances.Count; i++)
			{
				UIToolSelectionCard currentCard = toolCardInstances[i];
				NGUITools.SetActive(currentCard.activeFrame, currentCard == clicked);
				NGUITools.SetActive(currentCard.inactiveFrame, currentCard != clicked);
			}

			switch (Category)
			{
				case ToolSelectionCategory.Medical:
					{
						// Medical records the item set, starts treatment, and returns to the
						// previous menu. Care only records the item set before returning.
						MiniGameManager.GetMiniGame<MiniGameMedical>().CurrentItemSet = ((MedicalItem)clicked.Item).ItemType;
						MiniGameManager.GetMiniGame<MiniGameMedical>().StartTreatment();
						MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu(PreviousMenuName, null, MenuDeactivationType.Deactivate);
					}
					break;
				case ToolSelectionCategory.Care:
					{
						MiniGameManager.GetMiniGame<MiniGameCare>().CurrentItemSet = ((CareItem)clicked.Item).ItemType;
						MonoBehaviourSingleton<MenuManager>.Instance.ActivateMenu(PreviousMenuName, null, MenuDeactivationType.Deactivate);
					}
					break;
				case ToolSelectionCategory.Teaser:
					{
						// The teaser game starts only if the check on the current cat returns Ok.
						// It starts in the deactivation callback, after this menu has closed. On
						// any other status the menu stays open, with the frames already changed.
						var status = MiniGameManager.GetMiniGame<MiniGamePlay>().CheckStart(MiniGameManager.GetCurrentTarget<CatAgent>(), null);
						if (status == MiniGameCheckStatus.Ok)
						{
							MonoBehaviourSingleton<MenuManager>.Instance.DeactivateMenu(this, (m) =>
							{
								MiniGameManager.GetMiniGame<MiniGamePlay>().StartTeaserGame(((TeaserItem)clicked.Item).ItemType);
							});
						}
					}
					break;
			}
		}
	}
}
