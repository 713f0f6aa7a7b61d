namespace CatHotel.UI
{
	using CatHotel.MiniGames;
	using UnityEngine;

	/// <summary>
	/// An item of the smasher game, dragged onto a shelf slot. The slot answers with HandleSuccess
	/// (the item fits) or HandleFail.
	/// </summary>
	[AddComponentMenu("CatHotel/UI/Drag and Drop Smasher Item")]
	public class UIDragAndDropSmasherItem : UIDragAndDropItemExtended
	{
		[SerializeField]
		private SmasherItemType itemType;

		public SmasherItemType ItemType
		{
			get { return itemType; }
		}

		/// <summary>
		/// The item pops.
		/// </summary>
		public void HandleSuccess()
		{
			Vector3 scale = transform.localScale;
			transform.localScale = scale * 1.3f;
			Go.to(transform, 0.3f, new GoTweenConfig().scale(scale).setEaseType(GoEaseType.BackOut));
		}

		/// <summary>
		/// The item shakes.
		/// </summary>
		public void HandleFail()
		{
			Go.to(transform, 0.3f, new GoTweenConfig().shake(new Vector3(10f, 0f, 0f), GoShakeType.Position, 1, true));
		}
	}
}
