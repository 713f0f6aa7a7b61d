namespace CatHotel.UI
{
	using System;
	using UnityEngine;

	/// <summary>
	/// One full-screen UI screen. Its GameObject name is the id MenuManager activates it by
	/// ("GameView", "ShopRoomMenu", ...). Activate shows it and plays its In transitions,
	/// Deactivate plays the Out transitions and switches it off.
	/// </summary>
	[AddComponentMenu("")]
	public abstract class Menu : CachedMonoBehaviour, ITransitionContainer
	{
		[NonSerialized]
		public MenuState state = MenuState.Deactivated;

		/// <summary>
		/// True while the menu guides a tutorial step.
		/// </summary>
		public virtual bool IsTutorialMode
		{
			get { return false; }
		}

		/// <summary>
		/// Switches the menu on with all controls usable, tweens it in when fade is set, and calls
		/// onComplete once it is fully shown. MenuManager calls ActivationComplete afterwards.
		/// </summary>
		public virtual void Activate(bool fade, Action<Menu> onComplete)
		{
			state = MenuState.Pending;
			gameObject.SetActive(true);
			SetActiveControls(true, true);
			OnActivate();

			Action done = delegate
			{
				state = MenuState.Active;
				if (onComplete != null)
				{
					onComplete(this);
				}
			};

			if (fade)
			{
				TweenIn(done);
			}
			else
			{
				done();
			}
		}

		/// <summary>
		/// Called when the menu is up; menus replay their tutorial step after this base call.
		/// </summary>
		public virtual void ActivationComplete(Action<Menu> onComplete)
		{
			if (onComplete != null)
			{
				onComplete(this);
			}
		}

		/// <summary>
		/// Tweens the menu out and switches it off, then calls onComplete.
		/// </summary>
		public virtual void Deactivate(Action<Menu> onComplete)
		{
			Hide(onComplete);
		}

		/// <summary>
		/// Takes the menu off the screen without the Deactivate clean-up of the subclasses
		/// (MenuDeactivationType.Hide, and a dialog that hides the current menu).
		/// </summary>
		public void Hide(Action<Menu> onComplete)
		{
			state = MenuState.Pending;
			TweenOut(delegate
			{
				gameObject.SetActive(false);
				state = MenuState.Deactivated;
				if (onComplete != null)
				{
					onComplete(this);
				}
			});
		}

		/// <summary>
		/// Brings back a menu taken off by Hide, with its tween.
		/// </summary>
		public void Show(Action<Menu> onComplete)
		{
			state = MenuState.Pending;
			gameObject.SetActive(true);
			TweenIn(delegate
			{
				state = MenuState.Active;
				if (onComplete != null)
				{
					onComplete(this);
				}
			});
		}

		protected virtual void OnActivate()
		{
		}

		/// <summary>
		/// Plays every In transition of the menu and calls onComplete when all have finished.
		/// </summary>
		public virtual void TweenIn(Action onComplete = null)
		{
			Coroutine.Create(this.TweenIn(GetComponentsInChildren<AbstractTransition>(true), onComplete), true);
		}

		/// <summary>
		/// Plays every Out transition of the menu and calls onComplete when all have finished.
		/// </summary>
		public virtual void TweenOut(Action onComplete = null)
		{
			Coroutine.Create(this.TweenOut(GetComponentsInChildren<AbstractTransition>(true), onComplete), true);
		}

		/// <summary>
		/// Switches the input (colliders) of everything in the menu on or off. The objects in
		/// except stay usable, so a tutorial step can force one tap. Unless skipTutorial is set,
		/// a running tutorial finger animation is cancelled too.
		/// </summary>
		public void SetActiveControls(bool isActive, bool skipTutorial = false, params GameObject[] except)
		{
			Collider[] colliders = GetComponentsInChildren<Collider>(true);
			for (int i = 0; i < colliders.Length; i++)
			{
				colliders[i].enabled = isActive || IsExcepted(colliders[i].transform, except);
			}

			if (!skipTutorial)
			{
				TutorialManager.CancelTutorialAnimations();
			}
		}

		private static bool IsExcepted(Transform t, GameObject[] except)
		{
			if (except == null)
			{
				return false;
			}
			for (int i = 0; i < except.Length; i++)
			{
				if (except[i] && (t == except[i].transform || t.IsChildOf(except[i].transform)))
				{
					return true;
				}
			}
			return false;
		}
	}
}
