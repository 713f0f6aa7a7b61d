using CatHotel.UI;
using UnityEngine;

namespace GameStart
{
	/// <summary>
	/// The menus wake with the scene (wire their buttons, register themselves) but are not
	/// enabled; this, woken after them, switches them off, to be enabled when MenuManager shows
	/// them.
	/// </summary>
	public class MenusOff : MonoBehaviour
	{
		private void Awake()
		{
			foreach (Menu menu in GetComponentsInChildren<Menu>(true))
			{
				menu.gameObject.SetActive(false);
				menu.enabled = true;
			}
		}
	}
}
