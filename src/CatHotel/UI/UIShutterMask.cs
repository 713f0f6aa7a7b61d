namespace CatHotel.UI
{
	using UnityEngine;

	/// <summary>
	/// Full-screen cover shown around camera switches and scene changes: Show fades it in (the
	/// completion callback runs once the screen is covered), Hide fades it out. Taps on it do
	/// nothing.
	/// </summary>
	[AddComponentMenu("CatHotel/UI/Dialogs/ShutterMask")]
	public class UIShutterMask : AbstractDialog<UIShutterMask>
	{
		public override void UpdateData()
		{
		}

		protected override void PerformDefaultAction()
		{
		}
	}
}
