/*
 * The cat room as a customizable room. It holds serialized references to sixteen decoration slots,
 * which are hidden from the inspector. It reports RoomType.CatRoom, which is the case the
 * decorate-room quest target uses to find this component in the scene.
 */
using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// Represents the cat's room in the house.
	/// </summary>
	[AddComponentMenu("CatHotel/GameLogic/World/Rooms/CatRoom")]
	public class CatRoom : CustomizableRoom
	{
		/// <summary>
		/// Each decoration reference is saved with the component but hidden from the inspector, so
		/// its value comes from serialized data, not from manual editing.
		/// </summary>
		[HideInInspector, SerializeField]
		private Decoration aquariumDecoration;
		[SerializeField, HideInInspector]
		private Decoration carpetDecoration;
		[SerializeField, HideInInspector]
		private Decoration chairDecoration;
		[SerializeField, HideInInspector]
		private Decoration chimneyDecoration;
		[SerializeField, HideInInspector]
		private Decoration couchDecoration;
		[SerializeField, HideInInspector]
		private Decoration cupboardDecoration;
		[SerializeField, HideInInspector]
		private Decoration curtainDecoration;
		[HideInInspector, SerializeField]
		private Decoration pavementDecoration;
		[SerializeField, HideInInspector]
		private Decoration pillowDecoration;
		[HideInInspector, SerializeField]
		private Decoration plantDecoration;
		[SerializeField, HideInInspector]
		private Decoration standingDecoDecoration;
		[SerializeField, HideInInspector]
		private Decoration standingLampDecoration;
		[SerializeField, HideInInspector]
		private Decoration tableDecoration;
		[HideInInspector, SerializeField]
		private Decoration tableFlowerDecoration;
		[SerializeField, HideInInspector]
		private Decoration wallDecoDecoration;
		[SerializeField, HideInInspector]
		private Decoration wallpaperDecoration;

		/// <summary>
		/// This constant selects the CatRoom key in CustomizableRoom.GetLocalizedType and the
		/// CatRoom lookup in the decorate-room quest target.
		/// </summary>
		public override RoomType RoomType
		{
			get
			{
				return RoomType.CatRoom;
			}
		}

		/// <summary>
		/// Writes nothing of its own; the base implementation fills the data, and its result is
		/// returned unchanged.
		/// </summary>
		public override bool WriteUserData(ref WorldObjectUserData data)
		{
			return base.WriteUserData(ref data);
		}
	}
}
