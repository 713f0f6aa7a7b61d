using UnityEngine;

namespace CatHotel.MiniGames
{
	/// <summary>
	/// A play room decoration that stands for one smasher item; the play room shows it only while
	/// the player owns that item.
	/// </summary>
	[AddComponentMenu("CatHotel/GameLogic/World/Smasher Decoration")]
	public class SmasherDecoration : CachedMonoBehaviour
	{
		[SerializeField] private SmasherItem item;

		public SmasherItem Item
		{
			get { return item; }
		}
	}
}
