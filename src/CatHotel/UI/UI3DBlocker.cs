namespace CatHotel.UI
{
	using UnityEngine;

	/// <summary>
	/// A collider over the world that keeps touches on the UI from reaching world objects. It is
	/// switched off while a UI item is dragged, so the drop reaches the world object below.
	/// </summary>
	public class UI3DBlocker : MonoBehaviourSingleton<UI3DBlocker>
	{
		public bool BlockerActive
		{
			set { cachedGameObject.EnableColliders(value); }
		}
	}
}
