/*
 * Quest goal met when the chosen room holds every decoration item type that room supports. The
 * supported types come from finding the room's component in the scene and reading
 * DecorationItemTypes as a flag mask. Progress is saved as a mask of the item types already
 * placed. ValidateValueChange turns a placement event into the bits to add, IsFinished compares
 * the saved mask with the room mask, and TargetAmount and GetProgressString count flags for
 * display.
 */
using System;
using UnityEngine;

namespace CatHotel
{
	public class GlobalQuestTargetDecorateRoom : GlobalQuestTarget
	{
		[SerializeField]
		private RoomType roomType;
		/// <summary>
		/// Fixed at 1 and hidden; the goal size shown to the player comes from TargetAmount, not
		/// from this field.
		/// </summary>
		[SerializeField, HideInInspector, Range(1, 1)]
		private int amount = 1;

		public override int TargetAmount
		{
			get
			{
				// Starts from the count of ItemType values before the last one (All), and
				// subtracts None and each one the room mask does not fully contain, as the
				// progress counts them.
				Array allValues = Enum.GetValues(typeof(ItemType));
				int targetValue = allValues.Length - 1;

				ItemType roomItemTypes = this.GetItemTypesForRoom(this.roomType);

				// Example: None, three flags and All where the room mask covers two of the flags
				// gives 4 - 2 = 2.
				for (int i = 0; i < allValues.Length - 1; i++)
				{
					ItemType itemType = (ItemType)Convert.ToInt32(allValues.GetValue(i));

					if (itemType == ItemType.None || (itemType & roomItemTypes) != itemType)
					{
						targetValue--;
					}
				}

				return targetValue;
			}
		}

		public override GlobalQuestTargetType TargetType
		{
			get
			{
				return GlobalQuestTargetType.DecorateRoom;
			}
		}

		/// <summary>
		/// Requires the saved mask to equal the room mask exactly, bit for bit, not merely to
		/// contain it.
		/// </summary>
		public override bool IsFinished(long currentSave)
		{
			ItemType currentValue = (ItemType)currentSave;
			ItemType roomTypes = this.GetItemTypesForRoom(this.roomType);

			return currentValue == roomTypes;
		}

		/// <summary>
		/// For events in this quest's room, value is the placed item type. It is returned only when
		/// some of its bits are missing from currentValue, and 0 is returned when it is already
		/// recorded, so repeated placements add nothing. For example, saved 0b0011 with event
		/// 0b0100 returns 0b0100, while event 0b0001 returns 0. Events from other rooms go to the
		/// base class.
		/// </summary>
		public override long ValidateValueChange(long value, int enumValue = 0, long currentValue = 0)
		{
			ItemType itemType = (ItemType)value;
			RoomType roomType = (RoomType)enumValue;
			if (roomType == this.roomType)
			{
				ItemType currentSave = (ItemType)currentValue;

				if ((currentSave & itemType) != itemType)
				{
					return (long)itemType;
				}

				return 0;
			}

			return base.ValidateValueChange(value, enumValue);
		}

		public override string GetLocalizedString(long currentValue = 0)
		{
			string localizedString = string.Empty;
			string baseLocalized = MonoBehaviourSingleton<GlobalQuestManager>.Instance.GetQuestTargetLocalization(this.TargetType);
			localizedString = Localizer.Get(baseLocalized);

			// {TARGETTYPE} receives the localized room name, and {TARGETVALUE} receives the
			// counted number of item types.
			localizedString = localizedString.Substitute("{TARGETTYPE}", CustomizableRoom.GetLocalizedType(roomType));
			localizedString = localizedString.Substitute("{TARGETVALUE}", this.TargetAmount.IntToStringCulture());

			return localizedString;
		}

		/// <summary>
		/// Counts the ItemType values, except the last, that share any bit with the saved mask;
		/// None is 0 and never matches. A saved mask holding two single-bit flags shows 2.
		/// </summary>
		public override string GetProgressString(long currentValue = 0)
		{
			Array allValues = Enum.GetValues(typeof(ItemType));
			int showValue = 0;

			for (int i = 0; i < allValues.Length - 1; i++)
			{
				ItemType itemType = (ItemType)Convert.ToInt32(allValues.GetValue(i));

				if (((int)currentValue & (int)itemType) != 0)
				{
					showValue++;
				}
			}

			return string.Format("{0} / {1}", showValue.IntToStringCulture(), this.TargetAmount.IntToStringCulture());
		}

		/// <summary>
		/// Takes the first scene object of the room's class, and all cat box types share one CatBox
		/// lookup. It returns None when the room type has no case or when no object is found.
		/// </summary>
		private ItemType GetItemTypesForRoom(RoomType room)
		{
			CustomizableObject customizableRoom = null;

			switch (room)
			{
				case RoomType.CareRoom:
					customizableRoom = GameObject.FindObjectOfType<Careroom>();
					break;
				case RoomType.PlayRoom:
					customizableRoom = GameObject.FindObjectOfType<Playroom>();
					break;
				case RoomType.MedicalRoom:
					customizableRoom = GameObject.FindObjectOfType<Medicalroom>();
					break;
				case RoomType.CatRoom:
					customizableRoom = GameObject.FindObjectOfType<CatRoom>();
					break;
				case RoomType.CatBox1:
				case RoomType.CatBox2:
				case RoomType.CatBox3:
				case RoomType.CatBox4:
				case RoomType.CatBox5:
				case RoomType.CatBox6:
				case RoomType.CatBoxes:
					customizableRoom = GameObject.FindObjectOfType<CatBox>();
					break;
				default:
					break;
			}

			return customizableRoom != null ? customizableRoom.DecorationItemTypes : ItemType.None;
		}

	}
}
