namespace CatHotel.UI
{
	using UnityEngine;

	/// <summary>
	/// A sub-category tab of the room shop. Rooms and cat boxes have their own icon for each
	/// category; the selected tab shows its marker.
	/// </summary>
	public class UIShopCategoryButton : CachedMonoBehaviour
	{
		[SerializeField]
		private ItemCategory category;

		[SerializeField]
		private UISprite icon;

		[SerializeField]
		private SerializedSprite roomSprite;

		[SerializeField]
		private SerializedSprite catBoxSprite;

		[SerializeField]
		private GameObject activeMarker;

		public ItemCategory Category
		{
			get { return category; }
		}

		public void UpdateRoomSprite(bool catBoxShop)
		{
			if (icon)
			{
				icon.ApplySerializedSprite(catBoxShop ? catBoxSprite : roomSprite);
			}
		}

		public void SetCategoryActive(bool active)
		{
			if (activeMarker)
			{
				NGUITools.SetActive(activeMarker, active);
			}
		}
	}
}
