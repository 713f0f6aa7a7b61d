namespace CatHotel.UI
{
	using UnityEngine;

	/// <summary>
	/// One entry of a navigation menu; a disabled entry is greyed out and takes no taps.
	/// </summary>
	public class UINavigationSubButton : CachedMonoBehaviour
	{
		[SerializeField]
		private UIWidget icon;

		[SerializeField]
		private float disabledAlpha = 0.5f;

		public bool IsEnabled
		{
			set
			{
				cachedGameObject.EnableColliders(value);
				if (icon)
				{
					icon.alpha = value ? 1f : disabledAlpha;
				}
			}
		}
	}
}
