/*
 * Holds the shared data of mini-game items as a ScriptableObject and implements IItem. The data
 * covers id, prefab, shop icon, price, unlock stars, localization ids, bonus values and stack
 * limit. Subclasses override MiniGameType and ItemTypeName. Static helpers check whether an id
 * lies in the range reserved for a mini-game type and localize a type name. A per-item "new" flag
 * is kept in player prefs, keyed by id.
 */
using System.Collections.Generic;
using elbeRo.Localization;
using UnityEngine;

namespace CatHotel.MiniGames
{
	public class MiniGameItem : ScriptableObject, IItem
	{
		/// <summary>
		/// Set to -1 in the static constructor, which runs before any instance field initializer
		/// reads it.
		/// </summary>
		public static readonly int InvalidID;

		[SerializeField, HideInInspector]
		protected int id = MiniGameItem.InvalidID;

		[SerializeField, HideInInspector]
		protected GameObject objectPrefab;

		[HideInInspector, SerializeField]
		protected SerializedSprite shopIcon;

		[SerializeField, HideInInspector]
		protected int price;

		[HideInInspector, SerializeField]
		private HotelStars starsToUnlock;

		[SerializeField, HideInInspector]
		private LocalizationSelector itemName = new LocalizationSelector("Item.Name");

		[SerializeField, HideInInspector]
		private LocalizationSelector description = new LocalizationSelector("Item.Description");

		[SerializeField, HideInInspector]
		protected bool bonusEffect;

		[SerializeField, HideInInspector]
		protected bool hasVisualEffect;

		[SerializeField, HideInInspector]
		protected MiniGameCatPropertiesChange bonusValues = new MiniGameCatPropertiesChange
		{
			data = new MiniGameCatPropertiesChange.Data[0]
		};

		/// <summary>
		/// Defaults to -1 when the asset does not set an order.
		/// </summary>
		[SerializeField, HideInInspector]
		protected int sortingOrder = -1;

		/// <summary>
		/// A value above 1 makes the item stackable; 1 allows a single copy.
		/// </summary>
		[HideInInspector, SerializeField]
		protected int maxStackableAmount = 1;

		/// <summary>
		/// Maps each concrete mini-game item type to the localization id of its display name.
		/// MiniGameItemType.Invalid has no entry.
		/// </summary>
		private static Dictionary<MiniGameItemType, string> itemTypeLocaIds;

		static MiniGameItem()
		{
			MiniGameItem.InvalidID = -1;
			Dictionary<MiniGameItemType, string> dictionary = new Dictionary<MiniGameItemType, string>();
			dictionary.Add(MiniGameItemType.CareItem, "MiniGameItemType.Name.CareItem");
			dictionary.Add(MiniGameItemType.LaserpointerItem, "MiniGameItemType.Name.LaserpointerItem");
			dictionary.Add(MiniGameItemType.MedicalItem, "MiniGameItemType.Name.MedicalItem");
			dictionary.Add(MiniGameItemType.SmasherItem, "MiniGameItemType.Name.SmasherItem");
			dictionary.Add(MiniGameItemType.TeaserItem, "MiniGameItemType.Name.TeaserItem");
			MiniGameItem.itemTypeLocaIds = dictionary;
		}

		public int Id
		{
			get
			{
				return this.id;
			}
			// The setter discards the value, so the id can only come from serialized data. Name,
			// Description and Stackable work the same way.
			set
			{
			}
		}

		public virtual MiniGameItemType MiniGameType
		{
			get
			{
				return MiniGameItemType.Invalid;
			}
		}

		public int SortingOrder
		{
			get
			{
				return this.sortingOrder;
			}
		}

		public GameObject ObjectPrefab
		{
			get
			{
				return this.objectPrefab;
			}
		}

		public bool HasVisualEffect
		{
			get
			{
				return this.hasVisualEffect;
			}
		}

		public SerializedSprite ShopIcon
		{
			get
			{
				return this.shopIcon;
			}
		}

		public int Price
		{
			get
			{
				return this.price;
			}
		}

		public HotelStars StarsToUnlock
		{
			get
			{
				return this.starsToUnlock;
			}
		}

		public string Name
		{
			get
			{
				// The name of the Unity asset object, not the localized item name.
				return base.name;
			}
			set
			{
			}
		}

		public string ItemName
		{
			get
			{
				// Returns the localization id, not the translated text; callers must pass it to
				// the localizer.
				return this.itemName.LocaID;
			}
		}

		public string Description
		{
			get
			{
				return this.description.LocaID;
			}
			set
			{
			}
		}

		public bool HasBonusEffect
		{
			get
			{
				return this.bonusEffect;
			}
		}

		public MiniGameCatPropertiesChange BonusValues
		{
			get
			{
				return this.bonusValues;
			}
		}

		public virtual string ItemTypeName
		{
			get
			{
				return string.Empty;
			}
		}

		public bool Stackable
		{
			get
			{
				return this.maxStackableAmount > 1;
			}
			set
			{
			}
		}

		public int MaxStackableAmount
		{
			get
			{
				return this.maxStackableAmount;
			}
		}

		public virtual bool IsNew
		{
			get
			{
				// Keyed by id, for example "MiniGameItem.IsNew.412". Until the flag is set, an
				// item counts as new exactly when the local player does not own it.
				return PlayerPrefsManager.GetBool("MiniGameItem.IsNew." + this.id, !LocalPlayer.Instance.OwnsItem(this), null);
			}
			set
			{
				PlayerPrefsManager.SetBool("MiniGameItem.IsNew." + this.id, value, null);
			}
		}

		public static bool IsIdValidForType(MiniGameItemType type, int id)
		{
			// -1 is never valid, whatever the type.
			if (id == MiniGameItem.InvalidID)
			{
				return false;
			}
			switch (type)
			{
			// Each type owns the ids strictly between two hundreds. For example, 250 is a
			// laserpointer id, while 100, 200 and 300 belong to no type.
			case MiniGameItemType.SmasherItem:
				return id > 100 && id < 200;
			case MiniGameItemType.LaserpointerItem:
				return id > 200 && id < 300;
			case MiniGameItemType.TeaserItem:
				return id > 300 && id < 400;
			case MiniGameItemType.CareItem:
				return id > 400 && id < 500;
			case MiniGameItemType.MedicalItem:
				return id > 500 && id < 600;
			default:
				return false;
			}
		}

		public static string GetLocalizedItemTypeName(MiniGameItemType itemType)
		{
			string loca;
			if (MiniGameItem.itemTypeLocaIds.TryGetValue(itemType, out loca))
			{
				return Localizer.Get(loca, null);
			}
			// A type without a mapping, such as Invalid, logs a warning and returns null, so
			// callers must handle null.
			Debug.LogWarning("Missing loca id for item type: " + itemType);
			return null;
		}
	}
}
