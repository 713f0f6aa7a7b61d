using CatHotel.UI;
using UnityEngine;

/// <summary>
/// A menu of which the scene holds exactly one; Instance is set in Awake and cleared when it is
/// destroyed. Menus live in the UI scene, so nothing is kept across scene loads here.
/// </summary>
[AddComponentMenu("")]
public abstract class UIMenuSingleton<T> : Menu where T : Menu
{
	private static T instance;

	public static T Instance
	{
		get { return instance; }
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
