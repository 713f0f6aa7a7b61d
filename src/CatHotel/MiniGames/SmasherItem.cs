using UnityEngine;

namespace CatHotel.MiniGames
{
	/// <summary>
	/// Shop item for the smasher game: the object the cat knocks off the shelf, with its worth and
	/// the effects shown for its ghost, a correct and a wrong placement.
	/// </summary>
	public class SmasherItem : MiniGameItem
	{
		[SerializeField, HideInInspector]
		private SmasherItemType itemType;

		[SerializeField, HideInInspector]
		private int itemWorth;

		[SerializeField, HideInInspector]
		private GameObject ghostFX;

		[SerializeField, HideInInspector]
		private GameObject successFX;

		[SerializeField, HideInInspector]
		private GameObject failFX;

		public SmasherItemType ItemType { get { return this.itemType; } }

		public int ItemWorth { get { return this.itemWorth; } }

		public GameObject GhostFX { get { return this.ghostFX; } }

		public GameObject SuccessFX { get { return this.successFX; } }

		public GameObject FailFX { get { return this.failFX; } }

		public override MiniGameItemType MiniGameType
		{
			get { return MiniGameItemType.SmasherItem; }
		}

		public override string ItemTypeName
		{
			get { return this.itemType.ToString(); }
		}
	}
}
