namespace CatHotel.UI
{
	using UnityEngine;

	/// <summary>
	/// The game view's decoration choice: a button for each room and one for the cat boxes (box 1,
	/// the others are reached by swiping). A tap closes the sub menu and starts decorating.
	/// </summary>
	public class UIDecorationSubMenu : AbstractGameViewSubMenu
	{
		[SerializeField]
		private GameObject catRoomButton;
		[SerializeField]
		private GameObject careroomButton;
		[SerializeField]
		private GameObject medicalroomButton;
		[SerializeField]
		private GameObject playroomButton;
		[SerializeField]
		private GameObject catBoxButton;

		protected override void Awake()
		{
			base.Awake();
			UIEventListener.Get(catRoomButton).onClick = (go) => Decorate(FindObjectOfType<CatRoom>());
			UIEventListener.Get(careroomButton).onClick = (go) => Decorate(FindObjectOfType<Careroom>());
			UIEventListener.Get(medicalroomButton).onClick = (go) => Decorate(FindObjectOfType<Medicalroom>());
			UIEventListener.Get(playroomButton).onClick = (go) => Decorate(FindObjectOfType<Playroom>());
			UIEventListener.Get(catBoxButton).onClick = (go) => Decorate(CatBox.FindCatBoxWithId(1));
		}

		private void Decorate(CustomizableObject target)
		{
			UIGameView.Instance.ResetSubMenu();
			target.DecorateObject();
		}
	}
}
