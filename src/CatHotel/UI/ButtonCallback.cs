namespace CatHotel.UI
{
	using System;

	/// <summary>
	/// One extra button of a message box: its label (a localization key) and what a tap does.
	/// </summary>
	public class ButtonCallback
	{
		public string LabelLocaId { get; private set; }

		public Action OnClick { get; private set; }

		public ButtonCallback(string labelLocaId, Action onClick)
		{
			LabelLocaId = labelLocaId;
			OnClick = onClick;
		}
	}
}
