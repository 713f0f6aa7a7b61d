/*
 * Describes one decoration item as a ScriptableObject asset: serialized fields exposed through
 * mostly read-only properties, plus a few settable properties whose setters discard the value.
 * Whether the item counts as new is kept in player prefs under a key built from its id, and
 * defaults to whether the local player lacks the item. Static helpers say which item types may be
 * automatic or carry bonus effects. They also give each type and room pair an id band of 100: a
 * room base from 10000 to 50000 plus a type offset, with valid ids lying strictly between the
 * band's base and max.
 */
using System;
using UnityEngine;
using elbeRo.Localization;
using CatHotel.MiniGames;


namespace CatHotel
{
  /// <summary>
  /// Stores decoration item information.
  /// </summary>
  public class SerializableItem : ScriptableObject, IItem
  {
    /// <summary>
    /// Marks an item without an id; GetTypeSpecificBaseID and GetTypeSpecificMaxID also return it
    /// for type and room pairs they do not map.
    /// </summary>
    public static readonly int InvalidItemId = -1;

    [SerializeField]
    [HideInInspector]
    [Tooltip("Must be unique.")]
    private int id = InvalidItemId;

    [SerializeField]
    [HideInInspector]
    private string variationName = "Default";

    [HideInInspector]
    [SerializeField]
    private ItemType itemType = ItemType.Wallpaper;

    [HideInInspector]
    [SerializeField]
    private RoomType roomType;

    [SerializeField]
    [HideInInspector]
    private LocalizationSelector itemName = new LocalizationSelector("Item.Name");

    [HideInInspector]
    [SerializeField]
    private LocalizationSelector description = new LocalizationSelector("Item.Description");

    [HideInInspector]
    [SerializeField]
    private SerializedSprite decorationIcon = null;

    [SerializeField]
    [HideInInspector]
    private SerializedSprite shopIcon = null;

    [SerializeField]
    [HideInInspector]
    protected int sortingOrder = -1;

    /// <summary>
    /// The default of 1 makes Stackable false; any value above 1 makes it true.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected int maxStackableAmount = 1;

    [HideInInspector]
    [SerializeField]
    private HotelStars starsToUnlock;

    [HideInInspector]
    [SerializeField]
    private int price;

    [HideInInspector]
    [SerializeField]
    private bool bonusEffect;

    [SerializeField]
    [HideInInspector]
    private MiniGameCatPropertiesChange bonusValues = new MiniGameCatPropertiesChange { data = new MiniGameCatPropertiesChange.Data[0] };

    [SerializeField]
    [HideInInspector]
    private bool automatic = false;

    [SerializeField]
    [HideInInspector]
    private bool hasVisualEffect = false;

    /// <summary>
    /// The empty setter discards any assignment, so the id can only come from the serialized field.
    /// </summary>
    public int Id { get { return id; } set { } }

    public int SortingOrder { get { return sortingOrder; } }

    public string Name { get { return variationName; } set { } }

    public ItemType ItemType
    {
      get
      {
        return itemType;
      }
    }

    public RoomType RoomType
    {
      get
      {
        return roomType;
      }
    }

    /// <summary>
    /// Returns the localization id, not localized text; pass it to the localizer to get the name.
    /// </summary>
    public string ItemName { get { return itemName.LocaID; } }

    public string Description { get { return description.LocaID; } set { } }

    public bool Stackable
    {
      get
      {
        return maxStackableAmount > 1;
      }

      set
      {
      }
    }

    public int MaxStackableAmount
    {
      get
      {
        return maxStackableAmount;
      }
    }

    public SerializedSprite DecorationIcon
    {
      get
      {
        return decorationIcon;
      }
    }

    public SerializedSprite ShopIcon
    {
      get
      {
        return shopIcon;
      }
    }

    public HotelStars StarsToUnlock
    {
      get
      {
        return starsToUnlock;
      }
    }

    public int Price
    {
      get
      {
        return price;
      }
    }

    public bool HasBonusEffect
    {
      get
      {
        return bonusEffect;
      }
    }

    public MiniGameCatPropertiesChange BonusValues
    {
      get
      {
        return bonusValues;
      }
    }

    public bool IsAutomatic
    {
      get
      {
        return automatic;
      }
    }

    public bool HasVisualEffect
    {
      get
      {
        return hasVisualEffect;
      }
    }

    /// <summary>
    /// A plain auto-property, which Unity does not serialize, so it lives only in memory.
    /// </summary>
    public bool IsNewlyUnlockedItem
    {
      get;
      set;
    }

    public virtual bool IsNew
    {
      get
      {
        // With no stored value, an item counts as new exactly when the local player does not own
        // it. Once a value has been set, the stored flag wins regardless of ownership.
        return PlayerPrefsManager.GetBool("DecoItem.IsNew." + id, !LocalPlayer.Instance.OwnsItem(this));
      }
      set
      {
        PlayerPrefsManager.SetBool("DecoItem.IsNew." + id, value);
      }
    }

    /// <summary>
    /// Only the two bowls and the litter box qualify; CanHaveBonusEffect and MustHaveBonusEffect
    /// use the same three types.
    /// </summary>
    public static bool CanBeAutomatic(ItemType type)
    {
      switch (type)
      {
        case ItemType.DrinkingBowl:
        case ItemType.FeedingBowl:
        case ItemType.LitterBox:
          return true;
        default:
          return false;
      }
    }

    public static bool CanHaveBonusEffect(ItemType type)
    {
      switch (type)
      {
        case ItemType.DrinkingBowl:
        case ItemType.FeedingBowl:
        case ItemType.LitterBox:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// The three specifics block effect type bonus modifiers. Other effect types can have them optionally.
    /// </summary>
    /// <returns><c>true</c>, if effect must have a block effect <c>false</c> otherwise.</returns>
    /// <param name="type">Type.</param>
    public static bool MustHaveBonusEffect(ItemType type)
    {
      switch (type)
      {
        case ItemType.DrinkingBowl:
        case ItemType.FeedingBowl:
        case ItemType.LitterBox:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Both bounds are exclusive: wallpaper in the cat room has base 21000 and max 21100, so 21001
    /// to 21099 pass. Pairs with no mapping give -1 for both bounds and reject every id.
    /// </summary>
    public static bool IsIdValidForType(ItemType itemType, RoomType roomType, int id)
    {
      if (id == InvalidItemId)
      {
        return false;
      }

      return id > GetTypeSpecificBaseID(itemType, roomType) &&
        id < GetTypeSpecificMaxID(itemType, roomType);
    }

    /// <summary>
    /// The room picks a base from 10000 to 50000. Types specific to that room add 5000 or more, and
    /// other types fall through to the shared table below. Cat box rooms return from their inner
    /// switch for every type, so they never reach the shared table.
    /// </summary>
    public static int GetTypeSpecificBaseID(ItemType itemType, RoomType roomType)
    {
      int baseId = 0;

      switch (roomType)
      {
        case RoomType.CatBox1:
        case RoomType.CatBox2:
        case RoomType.CatBox3:
        case RoomType.CatBox4:
        case RoomType.CatBox5:
        case RoomType.CatBox6:
        case RoomType.CatBoxes:
          baseId = 10000;
          switch (itemType)
          {
            case ItemType.Blackboard: return baseId + 5000;
            case ItemType.FeedingBowl: return baseId + 5100;
            case ItemType.DrinkingBowl: return baseId + 5200;
            case ItemType.CatBoxCarpet: return baseId + 5300;
            case ItemType.LitterBox: return baseId + 5400;
            case ItemType.CatBasket: return baseId + 5500;
            // Any other type in a cat box gets 10000 here and also from GetTypeSpecificMaxID, so
            // its range holds no valid id.
            default: return baseId;
          }
        case RoomType.CatRoom:
          baseId = 20000;
          switch (itemType)
          {
            case ItemType.Chimney: return baseId + 5000;
            case ItemType.Aquarium: return baseId + 5100;
          }
          // Types not matched for this room continue to the shared offsets with this room's base.
          break;
        case RoomType.CareRoom:
          baseId = 30000;
          switch (itemType)
          {
            case ItemType.Windowsill: return baseId + 5000;
            case ItemType.Chaiselounge: return baseId + 5100;
          }
          break;
        case RoomType.MedicalRoom:
          baseId = 40000;
          switch (itemType)
          {
            case ItemType.MedicalTable: return baseId + 5000;
            case ItemType.Desk: return baseId + 5100;
          }
          break;
        case RoomType.PlayRoom:
          baseId = 50000;
          switch (itemType)
          {
            case ItemType.Commode: return baseId + 5000;
            case ItemType.PlayRoom: return baseId + 5100;
          }
          break;
      }

      // Shared offsets stay below 5000, so they never overlap the room-specific ones. A room not
      // listed above leaves the base at 0, so wallpaper there gives 1000.
      switch (itemType)
      {
        // background common
        case ItemType.Wallpaper: return baseId + 1000;
        case ItemType.Pavement: return baseId + 1100;
        case ItemType.Pillow: return baseId + 1200;
        case ItemType.Carpet: return baseId + 1300;
        // interior 
        case ItemType.Plant: return baseId + 1400;
        case ItemType.Curtain: return baseId + 1500;
        case ItemType.WallDecoration: return baseId + 1600;
        case ItemType.Couch: return baseId + 1700;
        case ItemType.Table: return baseId + 1800;
        case ItemType.Chair: return baseId + 1900;
        case ItemType.TableFlower: return baseId + 2000;
        case ItemType.Cupboard: return baseId + 2100;
        case ItemType.StandingLamp: return baseId + 2200;
        case ItemType.StandingDecoration: return baseId + 2300;
      }
      // Types with no offset anywhere get InvalidItemId.
      return InvalidItemId;
    }

    /// <summary>
    /// Mirrors GetTypeSpecificBaseID with every offset raised by 100, so a band's max equals the
    /// next type's base; wallpaper's max of 1100 is pavement's base.
    /// </summary>
    public static int GetTypeSpecificMaxID(ItemType itemType, RoomType roomType)
    {
      int baseId = 0;

      switch (roomType)
      {
        case RoomType.CatBox1:
        case RoomType.CatBox2:
        case RoomType.CatBox3:
        case RoomType.CatBox4:
        case RoomType.CatBox5:
        case RoomType.CatBox6:
        case RoomType.CatBoxes:
          baseId = 10000;
          switch (itemType)
          {
            case ItemType.Blackboard: return baseId + 5100;
            case ItemType.FeedingBowl: return baseId + 5200;
            case ItemType.DrinkingBowl: return baseId + 5300;
            case ItemType.CatBoxCarpet: return baseId + 5400;
            case ItemType.LitterBox: return baseId + 5500;
            case ItemType.CatBasket: return baseId + 5600;
            default: return baseId;
          }
        case RoomType.CatRoom:
          baseId = 20000;
          switch (itemType)
          {
            case ItemType.Chimney: return baseId + 5100;
            case ItemType.Aquarium: return baseId + 5200;
          }
          break;
        case RoomType.CareRoom:
          baseId = 30000;
          switch (itemType)
          {
            case ItemType.Windowsill: return baseId + 5100;
            case ItemType.Chaiselounge: return baseId + 5200;
          }
          break;
        case RoomType.MedicalRoom:
          baseId = 40000;
          switch (itemType)
          {
            case ItemType.MedicalTable: return baseId + 5100;
            case ItemType.Desk: return baseId + 5200;
          }
          break;
        case RoomType.PlayRoom:
          baseId = 50000;
          switch (itemType)
          {
            case ItemType.Commode: return baseId + 5100;
            case ItemType.PlayRoom: return baseId + 5200;
          }
          break;
      }

      switch (itemType)
      {
        // background common
        case ItemType.Wallpaper: return baseId + 1100;
        case ItemType.Pavement: return baseId + 1200;
        case ItemType.Pillow: return baseId + 1300;
        case ItemType.Carpet: return baseId + 1400;
        // interior 
        case ItemType.Plant: return baseId + 1500;
        case ItemType.Curtain: return baseId + 1600;
        case ItemType.WallDecoration: return baseId + 1700;
        case ItemType.Couch: return baseId + 1800;
        case ItemType.Table: return baseId + 1900;
        case ItemType.Chair: return baseId + 2000;
        case ItemType.TableFlower: return baseId + 2100;
        case ItemType.Cupboard: return baseId + 2200;
        case ItemType.StandingLamp: return baseId + 2300;
        case ItemType.StandingDecoration: return baseId + 2400;
      }
      return InvalidItemId;
    }
  }
}
