/*
 * Lists the decoration items the player owns for the current customizable target, grouped by item
 * category, and applies a chosen item to that target. Enabling the menu or calling SetTarget runs
 * Initialize. It rebuilds one category selector per ItemCategory value and then selects the first.
 * Selecting a category runs CreateItems, which fades the item list out, returns old entries to the
 * pool and fills it with owned items for the target's room type. A swipe recognizer, limited to a
 * screen rectangle, is added on activation and removed on deactivation; its left and right swipes
 * step between cat boxes. During the DecoMode tutorial step, the menu chains mentor messages and
 * tap hints.
 */
namespace CatHotel.UI
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using System;

	/// <summary>
	/// UI Customization menu. Used to decorate rooms.
	/// </summary>
	public class UICustomizationMenu : AbstractPlayerMenu<UICustomizationMenu>
	{
		#region Inspector Variables
		/// <summary>
		/// A rectangle in the menu's local space; Activate converts it to screen coordinates to
		/// limit where swipes are recognized.
		/// </summary>
		[SerializeField]
		Rect gestureBoundaryFrame;

		[SerializeField, Header("Buttons")]
		GameObject backButton;
		[SerializeField]
		GameObject previousItemCategoryButton;
		[SerializeField]
		GameObject nextItemCategoryButton;
		[SerializeField]
		GameObject shopButton;

		[SerializeField, Header("Item Grid")]
		UIGrid itemGrid;
		[SerializeField]
		UIScrollView scrollView;
		[SerializeField]
		UIMenuTweenTransitionPanelAlpha scrollViewTween;
		[SerializeField]
		GameObject gridItem;

		[SerializeField, Header("Category Grid")]
		UITable itemCategoryGrid;
		[SerializeField]
		UIScrollView itemCategoryScrollView;
		[SerializeField]
		GameObject itemCategorySelector;
		#endregion
		/// <summary>
		/// Set by SetTarget and dereferenced without null checks by most handlers, so a target must
		/// be set before the menu is used.
		/// </summary>
		CustomizableObject currentTarget;

		ItemCategory currentItemCategory;
		/// <summary>
		/// When not None, the back and shop buttons return to this shop category and then reset it
		/// to None, so it applies to one exit only.
		/// </summary>
		ShopCategory backToCategory;

		/// <summary>
		/// Selectors in creation order; previous/next category navigation walks this list.
		/// </summary>
		List<UICustomizationItemTypeSelector> itemCategoryInstances = new List<UICustomizationItemTypeSelector>();
		TKSwipeRecognizer swipeRecognizer;


		public ShopCategory BackToCategory { get { return backToCategory; } set { backToCategory = value; } }

		public override bool IsTutorialMode
		{
			get
			{
				var step = MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep;
				bool inTutorial = step == TutorialStep.DecoMode;

				return inTutorial;
			}
		}

		#region Unity's lifecycle

		protected override void Awake()
		{
			base.Awake();
			if (backButton)
				UIEventListener.Get(backButton).onClick = HandleBackButtonClickEvent;
			if (previousItemCategoryButton)
				UIEventListener.Get(previousItemCategoryButton).onClick = HandlePreviousItemTypeButtonClickEvent;
			if (nextItemCategoryButton)
				UIEventListener.Get(nextItemCategoryButton).onClick = HandleNextItemTypeButtonClickEvent;
			if (shopButton)
				UIEventListener.Get(shopButton).onClick = HandleShopButtonClickEvent;

			NGUITools.SetActive(gridItem, false);
			NGUITools.SetActive(itemCategorySelector, false);

			// Keeps the template outside the category grid that UpdateItemCategories fills with
			// pooled copies.
			itemCategorySelector.transform.parent = itemCategoryScrollView.transform;
		}

		public override void Activate(bool fade, Action<Menu> onComplete)
		{
			base.Activate(fade, (m) =>
			{
				// The recognizer and its boundary are built only on the first activation; later
				// activations reuse them.
				if (swipeRecognizer == null)
				{
					swipeRecognizer = new TKSwipeRecognizer(50, 35);
					swipeRecognizer.gestureRecognizedEvent += HandleSwipe;

					var cam = UICamera.FindCameraForLayer(cachedGameObject.layer);
					// Each corner goes from local to world to screen space through the camera for
					// the menu's layer; Abs keeps width and height positive whichever corner ends
					// up higher.
					var min = cam.cachedCamera.WorldToScreenPoint(transform.TransformPoint(gestureBoundaryFrame.min));
					var max = cam.cachedCamera.WorldToScreenPoint(transform.TransformPoint(gestureBoundaryFrame.max));

					swipeRecognizer.boundaryFrame = new TKRect()
					{
						x = min.x,
						y = min.y,
						width = Mathf.Abs(max.x - min.x),
						height = Mathf.Abs(max.y - min.y)
					};
				}

				// Added on every activation; Deactivate removes it again.
				TouchKit.addGestureRecognizer(swipeRecognizer);

				if(onComplete != null)
					onComplete(this);
			});
		}

		public override void ActivationComplete(Action<Menu> onComplete)
		{
			base.ActivationComplete(onComplete);
			// The tutorial is checked once, after activation finishes, against the current step.
			HandleTutorialStepChangedEvent(MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep);
		}

		public override void Deactivate(Action<Menu> onComplete)
		{
			TouchKit.removeGestureRecognizer(swipeRecognizer);
			base.Deactivate(onComplete);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			// OnDisable returns all entries to the pool, so every enable rebuilds them.
			Coroutine.Create(Initialize(), true);
		}

		protected override void OnDisable()
		{
			ClearItemCategories();
			ClearItems();

			// The wrap component stays off while the grid is empty; UpdateItemCategories turns it
			// back on after filling it.
			itemCategoryGrid.GetComponent<UIWrapContent>().enabled = false;
			base.OnDisable();
		}

		/// <summary>
		/// The selectors are built first, and one frame passes before they are sorted and one is
		/// selected. UpdateItemCategories resets currentItemCategory, so the first category is
		/// always the one selected here.
		/// </summary>
		IEnumerator Initialize()
		{
			UpdateItemCategories();
			yield return null;

			itemCategoryGrid.GetComponent<UIWrapContent>().SortAlphabetically();
			SelectItemType(currentItemCategory);
			yield return null;
		}

		protected virtual void Update()
		{
			// Escape acts as the back button only when no dialog is open and the tutorial is
			// finished.
			if (Input.GetKeyDown(KeyCode.Escape) && 
				!MonoBehaviourSingleton<MenuManager>.Instance.IsAnyDialogActive &&
				MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Finished)
			{
				HandleBackButtonClickEvent(backButton);
			}
		}
		#endregion

		void HandleTutorialStepChangedEvent(TutorialStep step)
		{
			// Acts only while the menu manager's current menu is a customization menu.
			var customMenu = MonoBehaviourSingleton<MenuManager>.Instance.currentMenu as UICustomizationMenu;
			if (customMenu != null)
			{
				switch (step)
				{
					case TutorialStep.DecoMode: ShowDecoModeTutorial(); break;
				}
			}
		}

		#region Tutorial
		/// <summary>
		/// First tutorial message: leaves the previous and next category buttons active and
		/// highlighted. Choosing the category named Fifth with them leads to
		/// ShowDecorateItemTutorial.
		/// </summary>
		void ShowDecoModeTutorial()
		{
			var mentorMessageBox = MonoBehaviourSingleton<UIMentorMessageBox>.Instance;
			Action onTutorialStarting = () =>
			{
				SetActiveControls(false, true, previousItemCategoryButton, nextItemCategoryButton);
				MonoBehaviourSingleton<TutorialManager>.Instance.ShowIndicator(HighlightType.Small, false,
					previousItemCategoryButton, nextItemCategoryButton
				);
			};

			mentorMessageBox.Show(Localizer.Get("Tutorial.Message.GlobalQuest.7"), 1, false, onTutorialStarting);
		}

		/// <summary>
		/// Hides the category highlights, then points a tap at the first grid item whose type is
		/// CatBoxCarpet and hooks its click. If no such item is in the grid, no hint or handler is
		/// added.
		/// </summary>
		void ShowDecorateItemTutorial()
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicators(previousItemCategoryButton, nextItemCategoryButton);
			SetActiveControls(false, true);

			var mentorMessageBox = MonoBehaviourSingleton<UIMentorMessageBox>.Instance;
			Action onTutorialStarting = () =>
			{
				var items = itemGrid.GetChildList();
				var count = items.Count;
				for (int i = 0; i < count; i++)
				{
					var uiItem = items[i].GetComponent<UICustomizationItem>();
					if (uiItem && uiItem.CurrentItem.ItemType == ItemType.CatBoxCarpet)
					{
						TutorialManager.ShowTutorialTap(uiItem.transform.position);
						UIEventListener.Get(uiItem.gameObject).onClick += HandleDecorateTutorialClicked;
						break;
					}
				}
			};

			mentorMessageBox.Show(Localizer.Get("Tutorial.Message.GlobalQuest.8"), 1, false, onTutorialStarting);
		}

		/// <summary>
		/// Unsubscribes itself so it runs once. After one second it shows the last message and
		/// points at the back button, which closes the deco mode.
		/// </summary>
		void HandleDecorateTutorialClicked(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
			TutorialManager.CancelTutorialAnimations();
			UIEventListener.Get(go).onClick -= HandleDecorateTutorialClicked;

			MonoBehaviourSingleton<TutorialManager>.Instance.WaitAndExecute(1f, () =>
			{
				var mentorMessageBox = MonoBehaviourSingleton<UIMentorMessageBox>.Instance;
				Action onTutorialStarting = () =>
				{
					SetActiveControls(false, true, backButton);
					TutorialManager.ShowTutorialTap(backButton.transform.position);
				};
				
				mentorMessageBox.Show(Localizer.Get("Tutorial.Message.GlobalQuest.9"), 2, false, onTutorialStarting);
			});
		}
		#endregion
		/// <summary>
		/// If the menu is inactive, OnEnable's Initialize picks up the new target later.
		/// </summary>
		public void SetTarget(CustomizableObject target)
		{
			currentTarget = target;
			if (gameObject.activeInHierarchy)
			{
				Coroutine.Create(Initialize(), true);
			}
		}

		#region Event listener
		void HandleBackButtonClickEvent(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
			TutorialManager.CancelTutorialAnimations();

			// With no shop category to return to, decorating ends in place; otherwise the target
			// is left and that shop tab opens.
			if (backToCategory == ShopCategory.None)
			{
				currentTarget.FinishDecorating();
			}
			else
			{
				currentTarget.LeaveForShop();
				UIShopOverview.ActivateShopMenu(backToCategory);
				backToCategory = ShopCategory.None;
			}
		}

		void HandlePreviousItemTypeButtonClickEvent(GameObject go)
		{
			// Wraps from the first category to the last.
			SelectItemType(GetPreviousItemCategory(currentItemCategory));
		}

		void HandleNextItemTypeButtonClickEvent(GameObject go)
		{
			// Wraps from the last category to the first.
			SelectItemType(GetNextItemCategory(currentItemCategory));
		}

		void HandleShopButtonClickEvent(GameObject go)
		{
			if (backToCategory != ShopCategory.None)
			{
				currentTarget.LeaveForShop();
				UIShopOverview.ActivateShopMenu(backToCategory);
				backToCategory = ShopCategory.None;
			}
			else
			{
				Debug.Log("Open shop with tab: "+currentItemCategory.ToString());

				// Room types not listed below keep the general shop overview.
				var category = ShopCategory.ShopOverview;
				switch (currentTarget.RoomType)
				{
					case RoomType.CareRoom: category = ShopCategory.CareRoomShop; break;
					case RoomType.CatRoom: category = ShopCategory.CatRoomShop; break;
					case RoomType.MedicalRoom: category = ShopCategory.MedicalRoomShop; break;
					case RoomType.PlayRoom: category = ShopCategory.PlayRoomShop; break;
					case RoomType.CatBox1:
					case RoomType.CatBox2:
					case RoomType.CatBox3:
					case RoomType.CatBox4:
					case RoomType.CatBox5:
					case RoomType.CatBox6:
					case RoomType.CatBoxes: category = ShopCategory.CatBoxShop; break;
				}

				// The shop room menu gets its sub category, category and return target before
				// activation, so it opens on the current item category and can return here.
				UIMenuSingleton<UIShopRoomMenu>.Instance.SelectSubCategory(currentItemCategory);
				UIMenuSingleton<UIShopRoomMenu>.Instance.Category = category;
				UIMenuSingleton<UIShopRoomMenu>.Instance.PreviousMenuName = "CustomizationMenu";
				UIMenuSingleton<UIShopRoomMenu>.Instance.PreviousCategory = ShopCategory.PreviousMenu;
				UIShopOverview.ActivateShopMenu(category);
			}

			CatHotelFlurryTracking.LogButtonClickedEvent("Shop-Button", LocalPlayer.Instance.Record.Level);
		}

		void HandleDecorateButtonClickEvent(UICustomizationItem item)
		{
			// On success, the clicked entry is refreshed, UpdateItems refreshes every other entry
			// against the target, and the player is saved.
			var error = currentTarget.Decorate(LocalPlayer.Instance, item.CurrentItem);
			if (error == DecorationError.None)
			{
				CatHotelFlurryTracking.LogDecoUsedEvent(item.CurrentItem.RoomType.ToString(), item.CurrentItem.ItemType.ToString(), 
					Localizer.Get(item.CurrentItem.ItemName, "German"));

				item.UpdateData(item.CurrentItem, currentTarget);
				UpdateItems();
				LocalPlayer.Instance.SavePlayer();
			}
			else
			{
				Debug.LogWarning("Error applying the Decoration");
			}
		}

		public bool SelectNextCatBox()
		{
			// The cast throws if the target is not a CatBox; HandleSwipe only calls this for cat
			// box room types. A missing or locked neighbour leaves the current box in deco mode.
			var catBox = ((CatBox)currentTarget).Next;
			if (catBox && catBox.IsUnlocked)
			{
				((CatBox)currentTarget).ExitDecoMode();
				catBox.DecorateObject();
			}
			return false;
		}

		public bool SelectPreviousCatBox()
		{
			var catBox = ((CatBox)currentTarget).Previous;
			if (catBox && catBox.IsUnlocked)
			{
				((CatBox)currentTarget).ExitDecoMode();
				catBox.DecorateObject();
			}
			return false;
		}

		void HandleSwipe(TKSwipeRecognizer recognizer)
		{
			// Swipes only act on the shared cat boxes room and the six single cat boxes.
			if (currentTarget.RoomType == RoomType.CatBoxes ||
				currentTarget.RoomType == RoomType.CatBox1 || currentTarget.RoomType == RoomType.CatBox2 ||
				currentTarget.RoomType == RoomType.CatBox3 || currentTarget.RoomType == RoomType.CatBox4 ||
				currentTarget.RoomType == RoomType.CatBox5 || currentTarget.RoomType == RoomType.CatBox6)
			{
				switch (recognizer.completedSwipeDirection)
				{
					case TKSwipeDirection.Left: SelectPreviousCatBox(); break;
					case TKSwipeDirection.Right: SelectNextCatBox(); break;
				}
			}
		}
		#endregion

		/// <summary>
		/// If the category has no selector, currentItemCategory stays unchanged, but the item list
		/// is still rebuilt for it.
		/// </summary>
		void SelectItemType(ItemCategory itemCategory)
		{
			var categorySelector = GetItemCategorySelector(itemCategory);
			if (categorySelector)
			{
				if (itemCategoryScrollView)
					itemCategoryScrollView.DisableSpring();

				var centerOnChild = categorySelector.GetComponent<UICenterOnChild>();
				if (centerOnChild)
					centerOnChild.Recenter();
				else
					Debug.LogError("Missing CenterOnChild component", this);
				currentItemCategory = itemCategory;
			}
			
			Coroutine.Create(CreateItems(), true);
			// Choosing the category named Fifth during DecoMode starts the item tutorial step.
			if (MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.DecoMode &&
				itemCategory == ItemCategory.Fifth)
			{
				ShowDecorateItemTutorial();
			}
		}

		/// <summary>
		/// With selectors [A, B, C], B gives A. A is skipped by the loop starting at 1 and wraps to
		/// C, and a category not in the list also gives C.
		/// </summary>
		ItemCategory GetPreviousItemCategory(ItemCategory itemCategory)
		{
			if (itemCategoryInstances.Count == 0)
				return itemCategory;

			// Do not loop over the first element - wrap to last instead.
			var count = itemCategoryInstances.Count;
			for (int i = 1; i < count; i++)
			{
				if (itemCategoryInstances[i].CurrentItemCategory == itemCategory)
				{
					return itemCategoryInstances[i - 1].CurrentItemCategory;
				}
			}
			return itemCategoryInstances[itemCategoryInstances.Count - 1].CurrentItemCategory;
		}

		/// <summary>
		/// With selectors [A, B, C], B gives C. C wraps to A, and an unknown category also gives A.
		/// </summary>
		ItemCategory GetNextItemCategory(ItemCategory itemCategory)
		{
			if (itemCategoryInstances.Count == 0)
				return itemCategory;

			// Do not loop over the last element - wrap to first instead.
			var count = itemCategoryInstances.Count;
			for (int i = 0; i < count - 1; i++)
			{
				if (itemCategoryInstances[i].CurrentItemCategory == itemCategory)
				{
					return itemCategoryInstances[i + 1].CurrentItemCategory;
				}
			}
			return itemCategoryInstances[0].CurrentItemCategory;
		}

		UICustomizationItemTypeSelector GetItemCategorySelector(ItemCategory itemCategory)
		{
			var count = itemCategoryInstances.Count;
			for (int i = 0; i < count; i++)
			{
				if (itemCategoryInstances[i].CurrentItemCategory == itemCategory)
					return itemCategoryInstances[i];
			}
			return null;
		}

		IEnumerator CreateItems()
		{
			// ClearItems runs in the fade-out callback, so old entries are removed only once the
			// list is invisible.
			var tweening = true;
			scrollViewTween.TweenOut(null, t =>
				{
					ClearItems();
					tweening = false;
				}
			);
			while (tweening)
				yield return null;

			scrollView.ResetPosition();

			// All single cat boxes share the item pool of the CatBoxes room type.
			var category = currentTarget.RoomType;
			switch (category)
			{
				case RoomType.CatBox1:
				case RoomType.CatBox2:
				case RoomType.CatBox3:
				case RoomType.CatBox4:
				case RoomType.CatBox5:
				case RoomType.CatBox6: category = RoomType.CatBoxes; break;
			}

			var itemTypes = ItemSystem.GetItemTypesForCategory(currentItemCategory);
			var categoryItems = new List<SerializableItem>();

			for (int i = 0; i < itemTypes.Count; i++)
			{
				categoryItems.AddRange(MonoBehaviourSingleton<ItemSystem>.Instance.GetItems(itemTypes[i], category, LocalPlayer.Instance.Record.HotelStars));
			}
			// Items from every type in the category are merged and sorted by id, so their order
			// does not depend on the order of the item types.
			categoryItems = categoryItems.OrderBy(i => i.Id).ToList();
			var count = categoryItems.Count;
			for (int i = 0; i < count; i++)
			{
				SerializableItem item = categoryItems[i];
				// Only owned items get a grid entry.
				if (LocalPlayer.Instance.OwnsItem(item))
				{
					var go = GameObjectPool.Instantiate(gridItem, itemGrid.transform);
					go.SetActive(true);

					var uiItem = go.GetComponent<UICustomizationItem>();
					uiItem.UpdateData(item, currentTarget);
					// ClearItems removes this subscription before pooling, so reused entries do
					// not pile up handlers.
					uiItem.OnDecorateButtenClick += HandleDecorateButtonClickEvent;
					go.name = uiItem.CurrentItem.Id.ToString();
				}
			}

			scrollView.ResetPosition();
			itemGrid.repositionNow = true;
			// Two frames pass after the reposition request before the list fades back in.
			yield return null;
			yield return null;

			scrollViewTween.TweenIn();
		}

		void UpdateItems()
		{
			var uiItems = itemGrid.GetChildList();
			for (int i = 0; i < uiItems.Count; i++)
			{
				UICustomizationItem item = uiItems[i].GetComponent<UICustomizationItem>();
				if (item && item.CurrentItem) // ClearItems might be called already
				{
					item.UpdateData(item.CurrentItem, currentTarget);
				}
			}
		}

		void UpdateItemCategories()
		{
			ClearItemCategories();

			var itemCategories = new List<ItemCategory>();
			// Enum.GetValues returns the values sorted by their underlying numbers, so the
			// selectors follow that order.
			var categoryValues = Enum.GetValues(typeof(ItemCategory));
			var count = categoryValues.Length;
			for (int i = 0; i < count; i++)
			{
				var category = (ItemCategory)categoryValues.GetValue(i);
				itemCategories.Add(category);
			}
			count = itemCategories.Count;
			for (int i = 0; i < count; i++)
			{
				var go = GameObjectPool.Instantiate(itemCategorySelector, itemCategoryGrid.transform);
				go.SetActive(true);

				var selector = go.GetComponent<UICustomizationItemTypeSelector>();
				itemCategoryInstances.Add(selector);
				selector.UpdateData(itemCategories[i], currentTarget is CatBox);
				// Zero-padded prefixes keep numeric order under alphabetical sorting: index 5
				// gives "005_" and index 10 gives "010_".
				go.name = (i < 10 ? "00" : "0") + i + "_" + itemCategories[i].ToString();
			}
			// Every rebuild resets the current category to the first value.
			currentItemCategory = itemCategories[0];

			itemCategoryGrid.GetComponent<UIWrapContent>().enabled = true;
			itemCategoryGrid.Reposition();
			if (itemCategoryGrid.GetComponentInParent<UIScrollView>() != null)
			{
				itemCategoryGrid.GetComponentInParent<UIScrollView>().ResetPosition();
			}
		}

		void ClearItems()
		{
			// Inactive children are included, so the template is found too and is skipped by
			// reference. Pooled copies get the template's name back before they are returned.
			var items = GetComponentsInChildren<UICustomizationItem>(true);
			var count = items.Length;
			for (int i = 0; i < count; i++)
			{
				var item = items[i];
				if (item.gameObject != gridItem)
				{
					item.name = gridItem.name;
					item.OnDecorateButtenClick -= HandleDecorateButtonClickEvent;
					GameObjectPool.ReturnToPool(item.gameObject);
				}
			}
		}

		void ClearItemCategories()
		{
			var categories = GetComponentsInChildren<UICustomizationItemTypeSelector>(true);
			var count = categories.Length;
			for (int i = 0; i < count; i++)
			{
				if (categories[i].gameObject != itemCategorySelector)
				{
					categories[i].gameObject.name = itemCategorySelector.name;
					GameObjectPool.ReturnToPool(categories[i].gameObject);
				}
			}
			// Cleared so that previous/next navigation no longer sees pooled selectors.
			itemCategoryInstances.Clear();
		}
	}
}
