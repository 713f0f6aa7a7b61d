namespace CatHotel.UI
{
	using System;
	using CatHotel.MiniGames;
	using UnityEngine;

	/// <summary>
	/// Shared screen parts of the mini games: back, shop, cat file and global quest buttons, the
	/// top bar with the current cat's name, energy and condition. While enabled it follows the
	/// state changes of the running mini game.
	/// </summary>
	[AddComponentMenu("")]
	public abstract class UIMiniGame<T> : UIMenuSingleton<T> where T : Menu
	{
		[SerializeField]
		[Header("Mini Game")]
		protected GameObject backButton;

		[SerializeField]
		protected GameObject shopButton;

		[SerializeField]
		protected GameObject globalQuestButton;

		[SerializeField]
		protected GameObject catFileButton;

		[SerializeField]
		private GameObject topRoot;

		[SerializeField]
		protected UILabel catNameLabel;

		[SerializeField]
		protected UISprite energyBar;

		[SerializeField]
		protected UISprite energyBarIcon;

		[SerializeField]
		protected UISprite conditionBar;

		private IMiniGame observedMiniGame;

		/// <summary>
		/// The mini game that is running.
		/// </summary>
		protected IMiniGame MiniGame
		{
			get { return MonoBehaviourSingleton<MiniGameManager>.Instance.CurrentMiniGame; }
		}

		protected override void Awake()
		{
			base.Awake();

			if (backButton)
			{
				UIEventListener.Get(backButton).onClick += HandleBackButtonClickEvent;
			}
			if (shopButton)
			{
				UIEventListener.Get(shopButton).onClick += HandleShopButtonClickEvent;
			}
			if (globalQuestButton)
			{
				UIEventListener.Get(globalQuestButton).onClick += HandleGlobalQuestButtonClickEvent;
			}
			if (catFileButton)
			{
				UIEventListener.Get(catFileButton).onClick += HandleCatFileButtonClickEvent;
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			observedMiniGame = MiniGame;
			if (observedMiniGame != null)
			{
				observedMiniGame.OnStateChanged += HandleMiniGameStateChangedEvent;
			}
		}

		protected override void OnDisable()
		{
			if (observedMiniGame != null)
			{
				observedMiniGame.OnStateChanged -= HandleMiniGameStateChangedEvent;
				observedMiniGame = null;
			}
			base.OnDisable();
		}

		/// <summary>
		/// Filled when shown: the mini game may have changed its state before the menu followed it.
		/// </summary>
		protected override void OnActivate()
		{
			base.OnActivate();
			UpdateData();
		}

		protected virtual void Update()
		{
			// Escape works like the back button once the tutorial is over.
			if (Input.GetKeyDown(KeyCode.Escape) && !MonoBehaviourSingleton<MenuManager>.Instance.IsAnyDialogActive
				&& MonoBehaviourSingleton<TutorialManager>.Instance.CurrentTutorialStep == TutorialStep.Finished
				&& backButton && backButton.activeInHierarchy && state == MenuState.Active)
			{
				HandleBackButtonClickEvent(backButton);
			}
		}

		/// <summary>
		/// Shows the current cat's name, energy and condition.
		/// </summary>
		public virtual void UpdateData()
		{
			CatAgent cat = MiniGameManager.GetCurrentTarget<CatAgent>();
			if (!cat)
			{
				CatBox catBox = MiniGameManager.GetCurrentTarget<CatBox>();
				cat = catBox ? catBox.Cat : null;
			}
			if (!cat)
			{
				return;
			}
			if (catNameLabel)
			{
				catNameLabel.text = cat.Record.GetLocalizedName();
			}
			if (energyBar)
			{
				energyBar.fillAmount = GameConfiguration.GetNormalizedCatPropertyValue(cat.Record.Energy);
			}
			if (conditionBar)
			{
				conditionBar.fillAmount = GameConfiguration.GetNormalizedCatPropertyValue(cat.Record.WellBeing);
			}
		}

		protected virtual void HandleMiniGameStateChangedEvent(IMiniGame miniGame)
		{
			UpdateData();
		}

		protected virtual void HandleBackButtonClickEvent(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
			TutorialManager.CancelTutorialAnimations();
		}

		protected virtual void HandleShopButtonClickEvent(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
			TutorialManager.CancelTutorialAnimations();
		}

		/// <summary>
		/// Opens the cat file of the current cat.
		/// </summary>
		protected virtual void HandleCatFileButtonClickEvent(GameObject go)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.HideIndicator(go);
			TutorialManager.CancelTutorialAnimations();
			CatAgent cat = MiniGameManager.GetCurrentTarget<CatAgent>();
			if (cat)
			{
				MonoBehaviourSingleton<UICatFileDialog>.Instance.Show(cat.Record, true);
			}
		}

		/// <summary>
		/// Opens the progress of the running global quest.
		/// </summary>
		protected virtual void HandleGlobalQuestButtonClickEvent(GameObject go)
		{
			if (LocalPlayer.Instance.Record.CurrentGlobalQuest != null)
			{
				MonoBehaviourSingleton<UIGlobalQuestDialog>.Instance.Show(LocalPlayer.Instance.Record.CurrentGlobalQuest, GlobalQuestState.Progress);
			}
		}

		protected void SetBackButtonEnabled(bool enabled, bool animate)
		{
			SetPartEnabled(backButton, enabled, animate);
		}

		protected void SetShopButtonEnabled(bool enabled, bool animate)
		{
			SetPartEnabled(shopButton, enabled, animate);
		}

		protected void SetTopRootEnabled(bool enabled, bool animate)
		{
			SetPartEnabled(topRoot, enabled, animate);
		}

		/// <summary>
		/// Shows or hides one part of the screen, through its transitions when animate is set.
		/// </summary>
		private void SetPartEnabled(GameObject part, bool enabled, bool animate)
		{
			if (!part)
			{
				return;
			}
			AbstractTransition[] transitions = part.GetComponentsInChildren<AbstractTransition>(true);
			if (!animate || transitions.Length == 0 || !part.activeInHierarchy && !enabled)
			{
				NGUITools.SetActive(part, enabled);
				return;
			}
			if (enabled)
			{
				NGUITools.SetActive(part, true);
				Coroutine.Create(this.TweenIn(transitions), true);
			}
			else
			{
				Coroutine.Create(this.TweenOut(transitions, delegate { NGUITools.SetActive(part, false); }), true);
			}
		}
	}
}
