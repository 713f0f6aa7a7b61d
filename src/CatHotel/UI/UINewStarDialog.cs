namespace CatHotel.UI
{
	using UnityEngine;

	/// <summary>
	/// Celebration after a hotel star was bought: shows the new star count.
	/// </summary>
	[AddComponentMenu("CatHotel/UI/Dialogs/NewStarDialog")]
	public class UINewStarDialog : AbstractDialog<UINewStarDialog>
	{
		[SerializeField]
		private UILabel starCountLabel;

		public override void UpdateData()
		{
			if (starCountLabel)
			{
				starCountLabel.text = ((int)LocalPlayer.Instance.Record.HotelStars).ToString();
			}
		}
	}
}
