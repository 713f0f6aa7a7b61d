namespace CatHotel.UI
{
	using System;
	using UnityEngine;

	/// <summary>
	/// A modal dialog of which the scene holds one. Its visible part is root (the dialog's own
	/// object when root is not set). Show opens it over the current menu, takes that menu off the
	/// screen when HideCurrentMenu is set, fades in the blocker behind it, fills it (UpdateData)
	/// and tweens it in. Hide tweens it out, gives the menu back, then calls onHide and the
	/// completion callback. The close button, a tap on the blocker and Escape run
	/// PerformDefaultAction, which hides the dialog unless a subclass does otherwise.
	/// </summary>
	[AddComponentMenu("")]
	public abstract class AbstractDialog<T> : MonoBehaviourSingleton<T>, ITransitionContainer where T : MonoBehaviour, ISingleton
	{
		/// <summary>
		/// The part of the dialog that is shown and hidden.
		/// </summary>
		[SerializeField]
		protected Transform root;

		[SerializeField]
		protected GameObject closeButton;

		/// <summary>
		/// Full-screen widget behind the dialog; it keeps taps from reaching the menu.
		/// </summary>
		[SerializeField]
		private UIWidget blocker;

		[SerializeField]
		private float blockerAlpha = 0.5f;

		[SerializeField]
		private float blockerFadeTime = 0.25f;

		/// <summary>
		/// Called once the dialog has been hidden.
		/// </summary>
		protected Action onHide;

		private bool isHiding = true;

		private bool hideCurrentMenu = true;

		private Menu hiddenMenu;

		private GoTween blockerTween;

		/// <summary>
		/// True while the dialog is hidden or closing.
		/// </summary>
		public bool IsHiding
		{
			get { return isHiding; }
		}

		/// <summary>
		/// Whether the menu on screen is taken away while the dialog is open.
		/// </summary>
		public virtual bool HideCurrentMenu
		{
			get { return hideCurrentMenu; }
			set { hideCurrentMenu = value; }
		}

		/// <summary>
		/// Alpha the blocker starts its fade from.
		/// </summary>
		protected virtual float BlockerStartAlpha
		{
			get { return 0f; }
		}

		private GameObject Visual
		{
			get { return root ? root.gameObject : cachedGameObject; }
		}

		protected override void OnAwake()
		{
			base.OnAwake();

			if (closeButton)
			{
				UIEventListener.Get(closeButton).onClick = HandleCloseButtonClickedEvent;
			}
			if (blocker)
			{
				UIEventListener.Get(blocker.gameObject).onClick = HandleBlockerClickedEvent;
				NGUITools.SetActive(blocker.gameObject, false);
			}
			// Hidden until shown; a dialog without a root object is switched off by the scene.
			if (root && root != cachedTransform)
			{
				NGUITools.SetActive(root.gameObject, false);
			}
		}

		/// <summary>
		/// Fills the dialog from the data given to Show.
		/// </summary>
		public abstract void UpdateData();

		public virtual void Show(Action onHide = null, Action onCompleted = null)
		{
			this.onHide = onHide;
			isHiding = false;

			MenuManager menuManager = MonoBehaviourSingleton<MenuManager>.Instance;
			menuManager.SetDialogActive(this, true);
			if (HideCurrentMenu)
			{
				Menu menu = menuManager.currentMenu;
				if (menu && menu.gameObject.activeSelf)
				{
					hiddenMenu = menu;
					menu.Hide(null);
				}
			}

			NGUITools.SetActive(Visual, true);
			FadeBlocker(true);
			UpdateData();
			TweenIn(onCompleted);
		}

		public virtual void Hide(Action onComplete = null)
		{
			if (isHiding)
			{
				if (onComplete != null)
				{
					onComplete();
				}
				return;
			}
			isHiding = true;

			FadeBlocker(false);
			TweenOut(delegate
			{
				// A Show during the tween out wins; the dialog then stays up.
				if (!isHiding)
				{
					return;
				}
				NGUITools.SetActive(Visual, false);

				MenuManager menuManager = MonoBehaviourSingleton<MenuManager>.Instance;
				menuManager.SetDialogActive(this, false);
				// The hidden menu comes back only when no other menu took its place meanwhile.
				if (hiddenMenu && hiddenMenu == menuManager.currentMenu && !hiddenMenu.gameObject.activeSelf)
				{
					hiddenMenu.Show(null);
				}
				hiddenMenu = null;

				Action hidden = onHide;
				onHide = null;
				if (hidden != null)
				{
					hidden();
				}
				if (onComplete != null)
				{
					onComplete();
				}
			});
		}

		/// <summary>
		/// Plays the In transitions of the dialog.
		/// </summary>
		protected virtual void TweenIn(Action onCompleted = null)
		{
			Coroutine.Create(this.TweenIn(GetComponentsInChildren<AbstractTransition>(true), onCompleted), true);
		}

		/// <summary>
		/// Plays the Out transitions of the dialog.
		/// </summary>
		protected virtual void TweenOut(Action onCompleted = null)
		{
			Coroutine.Create(this.TweenOut(GetComponentsInChildren<AbstractTransition>(true), onCompleted), true);
		}

		/// <summary>
		/// What closing the dialog means (close button, blocker, Escape): hide it.
		/// </summary>
		protected virtual void PerformDefaultAction()
		{
			Hide();
		}

		protected virtual void HandleBlockerClickedEvent(GameObject go)
		{
			PerformDefaultAction();
		}

		private void HandleCloseButtonClickedEvent(GameObject go)
		{
			PerformDefaultAction();
		}

		protected virtual void Update()
		{
			if (!isHiding && Input.GetKeyDown(KeyCode.Escape))
			{
				PerformDefaultAction();
			}
		}

		private void FadeBlocker(bool show)
		{
			if (!blocker)
			{
				return;
			}
			if (blockerTween != null)
			{
				blockerTween.destroy();
				blockerTween = null;
			}
			if (show)
			{
				NGUITools.SetActive(blocker.gameObject, true);
				blocker.alpha = BlockerStartAlpha;
				blockerTween = Go.to(blocker, blockerFadeTime, new GoTweenConfig().floatProp("alpha", blockerAlpha));
			}
			else
			{
				UIWidget fading = blocker;
				blockerTween = Go.to(blocker, blockerFadeTime, new GoTweenConfig().floatProp("alpha", 0f).onComplete(t => NGUITools.SetActive(fading.gameObject, false)));
			}
		}
	}
}
