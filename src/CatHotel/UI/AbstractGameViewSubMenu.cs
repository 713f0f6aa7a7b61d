namespace CatHotel.UI
{
	using System;
	using UnityEngine;

	/// <summary>
	/// A panel that opens over the game view (player info, cat files, decoration). While it is
	/// open a blocker covers the rest of the screen; a tap on it calls OnBlockerClicked.
	/// </summary>
	public abstract class AbstractGameViewSubMenu : CachedMonoBehaviour, ITransitionContainer
	{
		[SerializeField]
		private GameObject blocker;

		public Action OnBlockerClicked;

		protected override void Awake()
		{
			base.Awake();
			if (blocker)
			{
				UIEventListener.Get(blocker).onClick = HandleBlockerClickedEvent;
			}
		}

		public virtual void Activate()
		{
			NGUITools.SetActive(cachedGameObject, true);
			if (blocker)
			{
				NGUITools.SetActive(blocker, true);
			}
			Coroutine.Create(this.TweenIn(GetComponentsInChildren<AbstractTransition>(true)), true);
		}

		public virtual void Deactivate()
		{
			if (blocker)
			{
				NGUITools.SetActive(blocker, false);
			}
			if (!cachedGameObject.activeInHierarchy)
			{
				NGUITools.SetActive(cachedGameObject, false);
				return;
			}
			Coroutine.Create(this.TweenOut(GetComponentsInChildren<AbstractTransition>(true), delegate
			{
				NGUITools.SetActive(cachedGameObject, false);
			}), true);
		}

		private void HandleBlockerClickedEvent(GameObject go)
		{
			if (OnBlockerClicked != null)
			{
				OnBlockerClicked();
			}
		}
	}
}
