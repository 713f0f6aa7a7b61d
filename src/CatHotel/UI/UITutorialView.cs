using UnityEngine;

namespace CatHotel.UI
{
	/// <summary>
	/// Tutorial view.
	/// </summary>
	[AddComponentMenu("CatHotel/UI/TutorialView")]
	public class UITutorialView : AbstractPlayerMenu<UITutorialView>
	{

	}
}
