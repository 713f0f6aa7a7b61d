using CatHotel.UI;
using UnityEngine;

/// <summary>
/// A menu of which the scene holds exactly one; Instance is set in Awake (or found among the
/// MenuManager's menus before that) and cleared when it is destroyed. Menus live in the UI scene, so nothing is kept across scene loads here.
/// </summary>
[AddComponentMenu("")]
public abstract class UIMenuSingleton<T> : Menu where T : Menu
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (!instance)
			{
				// A menu that has not been shown yet has not woken up; it is found among the
				// manager's menus, so it can be set up before it is activated.
				MenuManager manager = MonoBehaviourSingleton<MenuManager>.Instance;
				if (manager)
				{
					instance = manager.GetComponentInChildren<T>(true);
				}
			}
			return instance;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		instance = this as T;
	}

	protected virtual void OnDestroy()
	{
		if (instance == this as T)
		{
			instance = null;
		}
	}
}
