/*
 * Shows a dialog with a sprite and a fill bar whose value is polled every frame from a function
 * the caller supplies. Show stores the sprite, getter and back-button flag, and UpdateData applies
 * them. Hide drops the getter, which stops polling. Each tween runs in one tracked coroutine, and
 * that coroutine is killed before a new tween starts or when the object is disabled.
 */
using System;
using UnityEngine;

namespace CatHotel.UI
{
	public class UIProgressDialog : AbstractDialog<UIProgressDialog>
	{
		[SerializeField]
		private UISprite image;
		[SerializeField]
		private UISprite progressBar;

		private Func<float> progressGetter;
		private UIAtlas currentAtlas;
		private string currentSpriteName;
		private bool showBackButton;

		private Coroutine tweenCoroutine;

		public override bool HideCurrentMenu
		{
			get
			{
				// Returning false leaves the current menu visible beneath the dialog.
				return false;
			}
		}

		private void OnDisable()
		{
			// The coroutine is killed only during play and not while the application shuts down.
			if (!IsApplicationShuttingDown && Application.isPlaying)
			{
				if (tweenCoroutine != null)
				{
					tweenCoroutine.KillCoroutine();
					tweenCoroutine = null;
				}
			}
		}

		protected override void Update()
		{
			base.Update();

			if (progressGetter != null)
			{
				if (progressBar)
				{
					// NGUI fill amounts run from 0 to 1, so the getter is expected to return a
					// value in that range.
					progressBar.fillAmount = progressGetter();
				}
			}
		}


		public void Show(UIAtlas atlas, string spriteName,
			Func<float> progressGetter, bool showBackButton = false,
			Action onHide = null, Action onCompleted = null)
		{
			this.progressGetter = progressGetter;
			currentAtlas = atlas;
			currentSpriteName = spriteName;
			this.showBackButton = showBackButton;

			base.Show(onHide, onCompleted);
		}

		public override void Hide(Action onComplete = null)
		{
			// Cleared before the base hide so that Update stops polling during the tween out.
			progressGetter = null;

			base.Hide(onComplete);
		}

		protected override void TweenIn(Action onCompleted = null)
		{
			if (tweenCoroutine != null)
			{
				tweenCoroutine.KillCoroutine();
			}

			// Every AbstractTransition under this dialog, inactive ones included, is tweened
			// together.
			tweenCoroutine = Coroutine.Create(this.TweenIn(GetComponentsInChildren<AbstractTransition>(true), onCompleted), true);
		}

		protected override void TweenOut(Action onCompleted = null)
		{
			if (tweenCoroutine != null)
			{
				tweenCoroutine.KillCoroutine();
			}

			tweenCoroutine = Coroutine.Create(this.TweenOut(GetComponentsInChildren<AbstractTransition>(true), onCompleted), true);
		}

		public override void UpdateData()
		{
			image.ApplySprite(currentAtlas, currentSpriteName, Color.white, true, false);

			if (closeButton)
			{
				NGUITools.SetActive(closeButton, showBackButton);
			}

			if (progressGetter != null)
			{
				if (progressBar)
				{
					progressBar.fillAmount = progressGetter();
				}
			}
		}
	}
}
