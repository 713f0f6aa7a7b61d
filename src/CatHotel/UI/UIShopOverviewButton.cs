namespace CatHotel.UI
{
	using UnityEngine;

	/// <summary>
	/// A shop category tile with a banner ("NEW!", "SALE!").
	/// </summary>
	public class UIShopOverviewButton : CachedMonoBehaviour
	{
		[SerializeField]
		private GameObject banner;

		[SerializeField]
		private UILabel bannerLabel;

		public void ShowBanner(bool show, string text)
		{
			if (banner)
			{
				NGUITools.SetActive(banner, show);
			}
			if (bannerLabel)
			{
				bannerLabel.text = text;
			}
		}
	}
}
