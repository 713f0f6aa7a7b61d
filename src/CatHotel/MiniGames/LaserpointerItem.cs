using UnityEngine;

namespace CatHotel.MiniGames
{
	/// <summary>
	/// Shop item for the laser-pointer game: a toy placed in the play room; hitting it adds bonus
	/// time to the round.
	/// </summary>
	public class LaserpointerItem : MiniGameItem
	{
		[SerializeField, HideInInspector]
		private LaserpointerItemType itemType;

		[SerializeField, HideInInspector]
		private float bonusTime;

		public LaserpointerItemType ItemType { get { return this.itemType; } }

		public float BonusTime { get { return this.bonusTime; } }

		public override MiniGameItemType MiniGameType
		{
			get { return MiniGameItemType.LaserpointerItem; }
		}

		public override string ItemTypeName
		{
			get { return this.itemType.ToString(); }
		}
	}
}
