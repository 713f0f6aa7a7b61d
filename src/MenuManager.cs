using System;
using System.Collections.Generic;
using CatHotel.UI;
using UnityEngine;

/// <summary>
/// Switches the full-screen menus. Menus are the Menu components below the manager, known by the
/// name of their GameObject. ActivateMenu takes the current menu down (as the deactivation type
/// says), brings the named one up, and calls its ActivationComplete once it is shown. It also
/// keeps count of the dialogs that are open.
/// </summary>
public class MenuManager : MonoBehaviourSingleton<MenuManager>
{
	private Dictionary<string, Menu> menus = new Dictionary<string, Menu>();

	private HashSet<object> openDialogs = new HashSet<object>();

	private int pendingTransitions;

	/// <summary>
	/// The menu on screen (or coming up); null when none is.
	/// </summary>
	public Menu currentMenu { get; private set; }

	/// <summary>
	/// The menu that was current before the last switch.
	/// </summary>
	public Menu previousMenu { get; private set; }

	/// <summary>
	/// True while a menu is being switched in or out.
	/// </summary>
	public bool IsPendingTransition
	{
		get { return pendingTransitions > 0; }
	}

	/// <summary>
	/// True while a dialog is shown over the menus.
	/// </summary>
	public bool IsAnyDialogActive
	{
		get { return openDialogs.Count > 0; }
	}

	/// <summary>
	/// Shows the menu named menuName. The current menu is deactivated or hidden first (None leaves
	/// it up); then the menu is activated with its transitions, ActivationComplete runs and
	/// calls onComplete.
	/// </summary>
	public void ActivateMenu(string menuName, Action<Menu> onComplete = null, MenuDeactivationType deactivation = MenuDeactivationType.Deactivate)
	{
		Menu menu = GetMenu(menuName);
		if (!menu)
		{
			Debug.LogWarning("MenuManager: no menu named " + menuName);
			return;
		}

		Menu previous = currentMenu;
		if (previous != menu)
		{
			previousMenu = previous;
		}
		currentMenu = menu;
		pendingTransitions++;

		Action activate = delegate
		{
			menu.Activate(true, delegate
			{
				pendingTransitions--;
				Singleton<EventSystem>.Instance.SendEvent<MenuSwitchEvent>(e =>
				{
					e.PreviousMenu = previous;
					e.Menu = menu;
				});
				menu.ActivationComplete(onComplete);
			});
		};

		// The menu that was current is taken down even when a dialog has hidden it, so its
		// clean-up runs.
		if (previous && previous != menu)
		{
			switch (deactivation)
			{
				case MenuDeactivationType.Deactivate:
					previous.Deactivate(m => activate());
					return;
				case MenuDeactivationType.Hide:
					previous.Hide(m => activate());
					return;
			}
		}
		activate();
	}

	public void DeactivateMenu(string menuName, Action<Menu> onComplete = null)
	{
		Menu menu = GetMenu(menuName);
		if (!menu)
		{
			Debug.LogWarning("MenuManager: no menu named " + menuName);
			if (onComplete != null)
			{
				onComplete(null);
			}
			return;
		}
		DeactivateMenu(menu, onComplete);
	}

	/// <summary>
	/// Takes one menu down with its transitions; when it is the current menu there is no current
	/// menu afterwards. A menu that is neither current nor shown completes at once.
	/// </summary>
	public void DeactivateMenu(Menu menu, Action<Menu> onComplete = null)
	{
		bool wasCurrent = menu == currentMenu;
		if (wasCurrent)
		{
			previousMenu = menu;
			currentMenu = null;
		}

		if (!wasCurrent && !menu.gameObject.activeSelf)
		{
			if (onComplete != null)
			{
				onComplete(menu);
			}
			return;
		}

		pendingTransitions++;
		menu.Deactivate(delegate(Menu m)
		{
			pendingTransitions--;
			if (onComplete != null)
			{
				onComplete(m);
			}
		});
	}

	/// <summary>
	/// A dialog tells the manager when it opens and closes (IsAnyDialogActive).
	/// </summary>
	public void SetDialogActive(object dialog, bool active)
	{
		if (active)
		{
			openDialogs.Add(dialog);
		}
		else
		{
			openDialogs.Remove(dialog);
		}
	}

	private Menu GetMenu(string menuName)
	{
		Menu menu;
		if (menuName != null && menus.TryGetValue(menuName, out menu) && menu)
		{
			return menu;
		}
		// Menus can be added after the manager woke up, so an unknown name triggers a new look.
		menus.Clear();
		foreach (Menu m in GetComponentsInChildren<Menu>(true))
		{
			menus[m.gameObject.name] = m;
		}
		if (menuName != null && menus.TryGetValue(menuName, out menu))
		{
			return menu;
		}
		return null;
	}
}
