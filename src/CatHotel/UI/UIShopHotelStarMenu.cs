/*
 * Shows a card that offers the next hotel star for coins. UpdateData sets texts, visibility and
 * sprites from the next star price and the player's credits, and it runs again halfway through a
 * card flip after each purchase. The tutorial-step handler runs on every step change and again
 * when activation completes. It gates buying through tutorialFinished and guides the player with
 * mentor messages during the first-star steps. A failed purchase offers a jump to the coin shop
 * and registers this menu there as the one-time back target.
 */
namespace CatHotel.UI
{
	using System;
	using elbeRo.Localization;
	using UnityEngine;

	public class UIShopHotelStarMenu : AbstractPlayerMenu<UIShopHotelStarMenu>
	{
		
		public string PreviousMenuName { get; set; }

		/// <summary>
		/// The menu counts as tutorial mode during the FirstStar and StarBought steps.
		/// </summary>
		public override bool IsTutorialMode
		{
			get
			{
				TutorialStep step = TutorialManager.Instance.CurrentTutorialStep;
				return step == TutorialStep.FirstStar || step == TutorialStep.StarBought;
			}
		}

		[SerializeField]
		private GameObject mentorSprite;

		[SerializeField]
		private GameObject backButton;

		[SerializeField]
		private GameObject cardContainer;

		[SerializeField]
		private GameObject buyStarButton;

		[SerializeField]
		private UILabel buyStarButtonLabel;

		[SerializeField]
		private UILabel buyStarButtonUnavailableLabel;

		[SerializeField]
		private UILabel headerLabel;

		[SerializeField]
		private UILabel hotelStarLabel;

		[SerializeField]
		private UILabel messageTopLabel;

		[SerializeField]
		private UILabel messageBottomLabel;

		[Header("Sprites")]
		[SerializeField]
		private UISprite buyButtonSprite;

		[SerializeField]
		private SerializedSprite redButton;
	
		[SerializeField]
		private SerializedSprite lilacButton;

		[SerializeField]
		private UISprite frameSprite;

		[SerializeField]
		private SerializedSprite lilacFrame;

		[SerializeField]
		private SerializedSprite greenFrame;

		[SerializeField]
		private SerializedSprite redFrame;

		/// <summary>
		/// Gates buy clicks. Every step change resets it to false. It becomes true for non-tutorial
		/// steps, or once the FirstStar message closes.
		/// </summary>
		private bool tutorialFinished;

		[Header("Localization")]

		[SerializeField]
		private LocalizationSelector shopHeaderText = new LocalizationSelector("Shop.Header");

		[SerializeField]
		private LocalizationSelector nextStarTopMessage = new LocalizationSelector("Shop.NextStar");

		[SerializeField]
		private LocalizationSelector nextStarBottomMessage = new LocalizationSelector("Shop.NextStar");

		[SerializeField]
		private LocalizationSelector allStarsMessage = new LocalizationSelector("Shop.AllStars");

		[SerializeField]
		private LocalizationSelector hotelStar = new LocalizationSelector("Shop.hotelStar");

		[SerializeField]
		private LocalizationSelector noMoneyDialogTitle = new LocalizationSelector("Shop.Dialogue");

		[SerializeField]
		private LocalizationSelector noMoneyDialogMessage = new LocalizationSelector("Shop.Dialogue");

		
		public override void ActivationComplete(Action<Menu> onComplete)
		{
			base.ActivationComplete(onComplete);
			// The step-changed event fires only on changes, and steps that arrive while another
			// menu is current are ignored. Rerunning the handler here applies the current step.
			HandleTutorialStepChangedEvent(TutorialManager.Instance.CurrentTutorialStep);
		}

		protected override void Awake()
		{
			base.Awake();
			if (backButton)
			{
				UIEventListener.Get(backButton).onClick = HandleBackButtonClickedEvent;
			}

			if (cardContainer)
			{
				// The whole card takes buy clicks, not just the button object.
				UIEventListener.Get(cardContainer).onClick = HandleBuyStarButtonClickedEvent;
			}

			TutorialManager.Instance.onTutorialStepChanged += HandleTutorialStepChangedEvent;
		}

		protected virtual void Update()
		{
			if (Input.GetKeyDown(KeyCode.Escape) && !MenuManager.Instance.IsAnyDialogActive)
			{
				if (TutorialManager.Instance.CurrentTutorialStep == TutorialStep.Finished)
				{
					HandleBackButtonClickedEvent(backButton);
				}
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (headerLabel)
			{
				// An empty localization ID falls back to a built-in text. UpdateData does the same
				// for each of its labels.
				headerLabel.text = shopHeaderText.LocaID != string.Empty ? Localizer.Get(shopHeaderText.LocaID) : "Buy Hotel Stars";
			}
			UpdateData();
		}

		private void UpdateData()
		{
			// For example, price 500 with 300 credits shows the unavailable label, a red frame and
			// a red button. With 800 credits it shows the available label and lilac sprites. Price
			// -1 hides the buy button, shows the all-stars message, leaves the bottom text empty
			// and picks the green frame.
			int price = LocalPlayer.Instance.GetNextStarPrice();
			NGUITools.SetActive(mentorSprite, TutorialManager.Instance.CurrentTutorialStep == TutorialStep.Finished);
			NGUITools.SetActive(buyStarButton.gameObject, price > 0);
			hotelStarLabel.text = hotelStar.LocaID != string.Empty ? Localizer.Get(hotelStar.LocaID) : "Hotelstern";
			messageTopLabel.text = price > 0 ? (nextStarTopMessage.LocaID != string.Empty ? Localizer.Get(nextStarTopMessage.LocaID) : "Mit jedem Stern kannst du eine Katze mehr aufnehmen.") : (allStarsMessage.LocaID != string.Empty ? Localizer.Get(allStarsMessage.LocaID) : "Super, du hast alle 5 Hotelsterne!");
			messageBottomLabel.text = price > 0 ? (nextStarBottomMessage.LocaID != string.Empty ? Localizer.Get(nextStarBottomMessage.LocaID) : "Du schlatest außerdem neue Gegenstände im Shop frei.") : string.Empty;
			buyStarButtonLabel.text = "{AMOUNT}{COIN}".Substitute("{AMOUNT}", price.IntToStringCulture());
			buyStarButtonUnavailableLabel.text = "{AMOUNT}{COIN}".Substitute("{AMOUNT}", price.IntToStringCulture());
			
			NGUITools.SetActive(buyStarButtonLabel.gameObject, price <= LocalPlayer.Instance.Record.Credits);
			NGUITools.SetActive(buyStarButtonUnavailableLabel.gameObject, price > LocalPlayer.Instance.Record.Credits);
			
			frameSprite.ApplySerializedSprite(price == -1 ? greenFrame : price <= LocalPlayer.Instance.Record.Credits ? lilacFrame : redFrame);
			buyButtonSprite.ApplySerializedSprite(price <= LocalPlayer.Instance.Record.Credits ? lilacButton : redButton);
		}

		private void HandleTutorialStepChangedEvent(TutorialStep step)
		{
			// Resetting before the menu check means buying stays blocked while another menu is
			// current, until ActivationComplete runs this again.
			this.tutorialFinished = false;

			if (!(MenuManager.Instance.currentMenu is UIShopHotelStarMenu))
			{
				return;
			}

			switch (step)
			{
				case TutorialStep.FirstStar:
					// Disables all controls, shows the mentor message, then enables only the buy
					// button, points a tap hint at it and allows buying.
					SetActiveControls(false);
					UIMentorMessageBox.Instance.Show(Localizer.Get("Tutorial.Message.FirstStar.4", null), 1, false, delegate ()
					{
						SetActiveControls(false, true, new GameObject[]{ buyStarButton });
						TutorialManager.ShowTutorialTap(buyStarButton.transform.position, -1, 0f);
						this.tutorialFinished = true;
					}, null, null);
					break;
				case TutorialStep.StarBought:
					// Shows two chained mentor messages, calls SetActiveControls and points the
					// tap hint at the back button. tutorialFinished stays false, so the card
					// cannot buy again in this step.
					SetActiveControls(false);
					UIMentorMessageBox.Instance.Show(Localizer.Get("Tutorial.Message.FirstStar.5", null), 1, false, null, null, delegate ()
					{
						UIMentorMessageBox.Instance.ShowNewMessage(Localizer.Get("Tutorial.Message.FirstStar.6", null), 1, false, delegate ()
						{
							SetActiveControls(true, false);
							TutorialManager.ShowTutorialTap(backButton.transform.position, -1, 0f);
						}, null, null);
					});
					break;
				default:
					this.tutorialFinished = true;
					break;
			}
		}

		private void HandleBackButtonClickedEvent(GameObject go)
		{
			TutorialManager.CancelTutorialAnimations();
			MenuManager.Instance.ActivateMenu(this.PreviousMenuName, null, MenuDeactivationType.Deactivate);
		}

		private void TurnCard()
		{
			// The card turns 90 degrees over 0.35 seconds and updates while edge-on, so the new
			// data appears unseen. A second 0.35-second tween then turns it back.
			Go.to(cardContainer.transform, 0.35f, new GoTweenConfig().localRotation(Quaternion.Euler(new Vector3(0f, 90f, 0f)), true).setEaseType(GoEaseType.BounceIn).onComplete(delegate (AbstractGoTween t)
			{
				UpdateData();
				Go.to(cardContainer.transform, 0.35f, new GoTweenConfig().localRotation(Quaternion.Euler(new Vector3(0f, -90f, 0f)), true).setEaseType(GoEaseType.BounceOut));
			}));
		}

		private void HandleBuyStarButtonClickedEvent(GameObject go)
		{
			if (this.tutorialFinished)
			{
				// A false result means no star was bought, and it leads to the no-money dialog.
				if (LocalPlayer.Instance.BuyHotelStar())
				{
					TutorialManager.CancelTutorialAnimations();
					UINewStarDialog.Instance.Show(delegate ()
					{
						TurnCard();
						// Buying during FirstStar moves the tutorial to StarBought. Clearing the
						// flag first blocks a second buy until that step's handler runs.
						if (TutorialManager.Instance.CurrentTutorialStep == TutorialStep.FirstStar)
						{
							this.tutorialFinished = false;
							TutorialManager.Instance.CurrentTutorialStep = TutorialStep.StarBought;
						}
					}, null);
				}
				else
				{
					// The dialog gets the localization IDs themselves, or built-in text when an ID
					// is empty.
					string title = this.noMoneyDialogTitle.LocaID != string.Empty ? this.noMoneyDialogTitle.LocaID : "Not enough Coins";
					string description = this.noMoneyDialogMessage.LocaID != string.Empty ? this.noMoneyDialogMessage.LocaID : "Go to coin pack shop?";
					UINoMoneyDialog.Instance.Show(title, description, MessageBoxButtons.Yes | MessageBoxButtons.No, delegate ()
					{
						// On Yes, the coin shop opens only with network and a store connection,
						// and its back button returns to this menu by object name. Otherwise a
						// message box appears and retries the connection when closed.
						if ((Application.internetReachability != NetworkReachability.NotReachable) && IAPManager.Instance.IsConnected)
						{
							UIIAPShopMenu.Instance.BackButtonMenu = base.cachedGameObject.name;
							UIShopOverview.ActivateShopMenu(ShopCategory.IAPShop);
						}
						else
						{
							UIMessageBox.Instance.Show("NoConnection.TitleIAP", "NoConnection.Message", false, true, delegate ()
							{
								IAPManager.Instance.TryConnect();
							});
						}
					}, null, false, null, null);
				}
			}
		}
	}
}
