/*
 * Runs the in-app purchase shop screen. Each time it is enabled, it returns the previous item rows
 * to the pool and spawns one row from the template for each available item. The rows stay hidden
 * until the store connection is up. Purchase, restore, item-update and reachability events all
 * refresh the rows from their current items. Progress events show or hide a pooled loading effect
 * and set a flag that blocks new purchase clicks while a transaction runs. Back goes either to a
 * one-time menu name set by another menu or to a shop category.
 */
namespace CatHotel.UI
{
	using System;
	using elbeRo.Localization;
	using UnityEngine;
	
	public class UIIAPShopMenu : AbstractPlayerMenu<UIIAPShopMenu>
	{
		/// <summary>
		/// Reads and sets the container's active state. Without a container it reads false and
		/// setting it does nothing.
		/// </summary>
		public bool ItemsEnabled
		{
			get
			{
				if (itemsContainer)
				{
					return itemsContainer.activeSelf;
				}
				return false;
			}
			set
			{
				if (this.itemsContainer)
				{
					NGUITools.SetActive(this.itemsContainer, value);
				}
			}
		}
		
		/// <summary>
		/// When set, back opens this menu once and then clears the name, so later back presses use
		/// BackButtonTarget. UIShopHotelStarMenu sets it to its own object name before opening the
		/// coin shop.
		/// </summary>
		public string BackButtonMenu { get; set; }

		public ShopCategory BackButtonTarget
		{
			get
			{
				return this.backButtonTarget;
			}
			set
			{
				this.backButtonTarget = value;
			}
		}

		[SerializeField]
		[Header("Buttons")]
		private GameObject backButton;
		
		[SerializeField]
		[Header("Loading FX")]
		private GameObject loadingEffect;

		[SerializeField]
		private Transform loadingEffectPosition;
		
		[SerializeField]
		private GameObject itemsContainer;

		[SerializeField]
		[Header("Item List")]
		private GameObject iapItem;

		[SerializeField]
		private GameObject freeCoinsItem;
		
		[SerializeField]
		private UIGrid grid;

		[Header("Offerwall")]
		[SerializeField]
		private UILabel offerwallButtonLabel;

		[SerializeField]
		private UILabel offerwallDescriptionLabel;
		
		/// <summary>
		/// Holds the one spawned loading effect, so repeated show events do not stack effects and
		/// hide can return it to the pool.
		/// </summary>
		private GameObject loadingEffectInstance;
		
		/// <summary>
		/// True between show-progress and hide-progress. While it is true, item clicks start no
		/// purchase.
		/// </summary>
		private bool isHandlingTransaction;

		private ShopCategory backButtonTarget = ShopCategory.ShopOverview;

		[SerializeField]
		private LocalizationSelector offerwallButtonText = new LocalizationSelector("Offerwall");

		[SerializeField]
		private LocalizationSelector offerwallDescriptionText = new LocalizationSelector("Offerwall");

		/// <summary>
		/// These handlers are added here and removed in OnDestroy.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			IAPManager.Instance.OnPurchaseFinished += this.HandlePurchaseFinishedEvent;
			IAPManager.Instance.OnPurchaseRestoreFinishedEvent += this.HandlePurchaseRestoreFinishedEvent;
			EventSystem.Instance.AddListener<UpdateIAPItemsEvent>(this.HandleUpdateIAPItemsEvent);
			EventSystem.Instance.AddListener<NetworkReachabilityEvent>(this.HandleNetworkReachabilityEvent);
			IAPManager.Instance.OnShowProgress += this.HandleShowProgressEvent;
			IAPManager.Instance.OnHideProgress += this.HandleHideProgressEvent;
			if (this.backButton)
			{
				UIEventListener.Get(this.backButton).onClick = this.HandleBackButtonClickEvent;
			}
			if (this.freeCoinsItem)
			{
				// This row opens the offerwall instead of starting a store purchase.
				UIEventListener.Get(this.freeCoinsItem).onClick = delegate (GameObject go)
				{
					SupersonicManager.Instance.ShowOfferwall();
				};
			}
			// The template is hidden so that only its pooled copies appear in the list, and each
			// copy is activated right after it is spawned.
			NGUITools.SetActive(this.iapItem, false);
		}

		protected override void OnDestroy()
		{
			IAPManager.Instance.OnPurchaseFinished -= this.HandlePurchaseFinishedEvent;
			IAPManager.Instance.OnPurchaseRestoreFinishedEvent -= this.HandlePurchaseRestoreFinishedEvent;
			EventSystem.Instance.RemoveListener<UpdateIAPItemsEvent>(this.HandleUpdateIAPItemsEvent);
			EventSystem.Instance.RemoveListener<NetworkReachabilityEvent>(this.HandleNetworkReachabilityEvent);
			IAPManager.Instance.OnShowProgress -= this.HandleShowProgressEvent;
			IAPManager.Instance.OnHideProgress -= this.HandleHideProgressEvent;
			base.OnDestroy();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			// Returning the old rows first keeps rows from piling up when the menu is opened
			// again.
			this.Clear();
			if (!this.grid)
			{
				Debug.LogError("grid is undefined", this);
				return;
			}

			if (offerwallButtonLabel)
			{
				offerwallButtonLabel.text = string.IsNullOrEmpty(offerwallButtonText.LocaID) ? "FREE" : Localizer.Get(offerwallButtonText.LocaID);
			}

			if (offerwallDescriptionLabel)
			{
				offerwallDescriptionLabel.text = string.IsNullOrEmpty(offerwallDescriptionText.LocaID) ? "Earn{COIN}" : Localizer.Get(offerwallDescriptionText.LocaID);
			}
			
			if (this.iapItem)
			{
				AbstractIAPItem[] items = IAPItemManager.Instance.Items;
				int i = 0;
				int count = items.Length;
				while (i < count)
				{
					AbstractIAPItem item = items[i];
					// Unavailable items get no row. Purchased items still get one and are blocked
					// when clicked.
					if (item.IsAvailable)
					{
						GameObject itemObject = GameObjectPool.Instantiate(this.iapItem, this.grid.transform, null, null, null);
						NGUITools.SetActive(itemObject, true);
						UIIAPShopItem shopItem = itemObject.GetComponent<UIIAPShopItem>();
						shopItem.UpdateData(item);
						shopItem.OnClicked += this.HandleIAPItemClickEvent;
					}
					i++;
				}
			}
			else
			{
				Debug.LogError("catOverviewItem is undefined", this);
			}
			// The grid lays out the new rows, and any parent scroll view jumps back to its start.
			this.grid.Reposition();
			if (this.grid.GetComponentInParent<UIScrollView>() != null)
			{
				this.grid.GetComponentInParent<UIScrollView>().ResetPosition();
			}
			// The rows stay hidden while the store is disconnected. After TryConnect, ShowItems is
			// reached only through the reachability handler.
			this.ItemsEnabled = false;
			if (!IAPManager.Instance.IsConnected)
			{
				IAPManager.Instance.TryConnect();
				return;
			}
			this.ShowItems(true);
			this.HandleUpdateIAPItemsEvent(null);
		}

		protected virtual void Update()
		{
			// Escape acts as back only when no dialog is open and the tutorial has finished.
			if (Input.GetKeyDown(KeyCode.Escape) && !MenuManager.Instance.IsAnyDialogActive)
			{
				if (TutorialManager.Instance.CurrentTutorialStep == TutorialStep.Finished)
				{
					this.HandleBackButtonClickEvent(this.backButton);
				}
			}
		}

		public override void Deactivate(Action<Menu> onComplete)
		{
			// Clears the new-item markers when the shop closes, then deactivates as usual.
			IAPItemManager.Instance.ResetNewIAPItems();
			base.Deactivate(onComplete);
		}
		
		private void HandleUpdateIAPItemsEvent(UpdateIAPItemsEvent ev)
		{
			// Each row is fed its own item again, so its display follows the item's current state.
			// The event argument is unused, which is why callers pass null.
			UIIAPShopItem[] componentsInChildren = base.GetComponentsInChildren<UIIAPShopItem>();
			int i = 0;
			int count = componentsInChildren.Length;
			while (i < count)
			{
				UIIAPShopItem shopItem = componentsInChildren[i];
				shopItem.UpdateData(shopItem.CurrentItem);
				i++;
			}
		}

		private void HandleShowProgressEvent()
		{
			this.isHandlingTransaction = true;
			if (this.loadingEffect && !this.loadingEffectInstance)
			{
				this.loadingEffectInstance = GameObjectPool.Instantiate(this.loadingEffect, this.loadingEffectPosition, loadingEffectPosition.position, null, null);
			}
		}

		private void HandleHideProgressEvent()
		{
			this.isHandlingTransaction = false;
			if (this.loadingEffectInstance)
			{
				GameObjectPool.ReturnToPool(this.loadingEffectInstance);
				this.loadingEffectInstance = null;
			}
		}

		private void HandleIAPItemClickEvent(UIIAPShopItem item)
		{
			// A click is ignored during a transaction or when the item is already purchased.
			// Otherwise it logs a click and asks the store to buy the item's SKU.
			if (!this.isHandlingTransaction && !item.CurrentItem.IsPurchased)
			{
				CatHotelFlurryTracking.LogIAPEvent(item.CurrentItem.name, "Klick", string.Empty, LocalPlayer.Instance.Record.Level);
				IAPManager.Instance.PurchaseItem(item.CurrentItem.SKU);
			}
		}

		private void HandlePurchaseFinishedEvent(string sku, bool success)
		{
			// The success flag is not used; the matching row re-reads its item either way. An
			// unknown SKU refreshes nothing.
			UIIAPShopItem itemBySku = this.GetItemBySku(sku);
			if (itemBySku)
			{
				itemBySku.UpdateData(itemBySku.CurrentItem);
			}
		}

		public void HandleBackButtonClickEvent(GameObject go)
		{
			if (string.IsNullOrEmpty(BackButtonMenu))
			{
				UIShopOverview.ActivateShopMenu(this.backButtonTarget);
			}
			else
			{
				MenuManager.Instance.ActivateMenu(BackButtonMenu, null, MenuDeactivationType.Deactivate);
				// Clearing the name limits the override to a single back press.
				BackButtonMenu = string.Empty;
			}
		}
		
		public void HandleRestoreButtonClickEvent(GameObject go)
		{
			IAPManager.Instance.RestoreTransactions();
		}

		public void HandlePurchaseRestoreFinishedEvent()
		{
			this.HandleUpdateIAPItemsEvent(null);
		}
		
		public void HandleNetworkReachabilityEvent(NetworkReachabilityEvent ev)
		{
			// With no network, the message box returns through back when closed. With network but
			// no store connection, it reconnects. With both, it shows and refreshes the items.
			if (ev.Reachability == NetworkReachability.NotReachable)
			{
				UIMessageBox.Instance.Show("NoConnection.TitleIAP", "NoConnection.Message", false, true, delegate
				{
					this.HandleBackButtonClickEvent(this.backButton);
				});
			}
			else if (!IAPManager.Instance.IsConnected)
			{
				IAPManager.Instance.TryConnect();
			}
			else
			{
				this.ShowItems(true);
				this.HandleUpdateIAPItemsEvent(null);
			}
		}
		
		private UIIAPShopItem GetItemBySku(string sku)
		{
			UIIAPShopItem[] componentsInChildren = base.GetComponentsInChildren<UIIAPShopItem>();
			int i = 0;
			int count = componentsInChildren.Length;
			while (i < count)
			{
				UIIAPShopItem shopItem = componentsInChildren[i];
				// Skips rows that have no item or an empty SKU, returns the first match, and
				// returns null if nothing matches.
				if (shopItem.CurrentItem && !string.IsNullOrEmpty(shopItem.CurrentItem.SKU) && shopItem.CurrentItem.SKU.Equals(sku))
				{
					return shopItem;
				}
				i++;
			}
			return null;
		}
		
		private void Clear()
		{
			// By default GetComponentsInChildren finds only active rows, so the hidden template is
			// never returned to the pool.
			UIIAPShopItem[] componentsInChildren = base.GetComponentsInChildren<UIIAPShopItem>();
			int i = 0;
			int count = componentsInChildren.Length;
			while (i < count)
			{
				GameObjectPool.ReturnToPool(componentsInChildren[i].gameObject);
				i++;
			}
		}
		
		public void ShowItems(bool show)
		{
			// Showing tweens the container in and sets ItemsEnabled only after the tween ends.
			// Hiding tweens out and then disables it. A call that matches the current state does
			// nothing.
			if (show && !this.ItemsEnabled)
			{
				this.itemsContainer.transform.GetComponent<AbstractTransition>(true).TweenIn(delegate (AbstractTransition t)
				{
					this.ItemsEnabled = true;
				}, null);
				return;
			}
			if (!show && this.ItemsEnabled)
			{
				AbstractTransition component = this.itemsContainer.transform.GetComponent<AbstractTransition>(true);
				Action<AbstractTransition> onFinished = delegate (AbstractTransition t)
				{
					this.ItemsEnabled = false;
				};
				component.TweenOut(null, onFinished);
			}
		}
	}
}
