/*
 * A mini-game shop item that reports itself as a teaser item and gives the enum name of its
 * serialized, inspector-hidden TeaserItemType as its type name.
 */
using UnityEngine;

namespace CatHotel.MiniGames
{
	/// <summary>
	/// Shop item for the teaser game.
	/// </summary>
	public class TeaserItem : MiniGameItem
	{
		[SerializeField, HideInInspector]
		private TeaserItemType itemType;

		public TeaserItemType ItemType { get { return this.itemType; } }

		public override MiniGameItemType MiniGameType
		{
			get { return MiniGameItemType.TeaserItem; }
		}

		public override string ItemTypeName
		{
			get { return this.itemType.ToString(); }
		}
	}
}
