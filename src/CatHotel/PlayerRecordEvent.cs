using System;

namespace CatHotel
{
	/// <summary>
	/// Pooled event telling the listeners (top bars, shop cards, cat boxes) which parts of a
	/// player's record changed, and whether the change is to be animated.
	/// </summary>
	public class PlayerRecordEvent : GameEvent
	{
		[Flags]
		public enum RecordChangeType
		{
			Name = 1 << 0,
			Credits = 1 << 1,
			XP = 1 << 2,
			Level = 1 << 3,
			Inventory = 1 << 4,
			HotelStarsChanged = 1 << 5,
			MissionProgress = 1 << 6,
			DaysPlayed = 1 << 7,
		}

		public Player player;

		public RecordChangeType ChangeType { get; set; }
		public bool Animate { get; set; }

		public override void OnReturnedToPool()
		{
			base.OnReturnedToPool();
			player = null;
			ChangeType = (RecordChangeType)0;
			Animate = false;
		}
	}
}
