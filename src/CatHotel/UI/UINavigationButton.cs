/*
 * Each click on this GameObject shows or hides the menu. The menu starts hidden in Awake, and
 * DeactivateNavigationMenu hides it from outside. Every step does nothing when no menu is
 * assigned.
 */
namespace CatHotel.UI
{
	using UnityEngine;

	/// <summary>
	/// A button that opens and closes a small menu of UINavigationSubButtons.
	/// </summary>
	public class UINavigationButton : CachedMonoBehaviour
	{
		[SerializeField]
		private GameObject navigationMenu;

		protected override void Awake()
		{
			base.Awake();
			UIEventListener.Get(cachedGameObject).onClick += HandleClickEvent;
			if (navigationMenu)
			{
				NGUITools.SetActive(navigationMenu, false);
			}
		}

		public void DeactivateNavigationMenu()
		{
			if (navigationMenu)
			{
				NGUITools.SetActive(navigationMenu, false);
			}
		}

		private void HandleClickEvent(GameObject go)
		{
			if (navigationMenu)
			{
				NGUITools.SetActive(navigationMenu, !navigationMenu.activeSelf);
			}
		}
	}
}
