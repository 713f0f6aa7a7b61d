/*
 * Holds the game's decoration item catalogue as a serialized array and answers queries over it:
 * lookup by id, filtering by type, room and unlock stars, free items, and counts of new or
 * affordable items. The two counting methods check ownership, inventory and funds through
 * LocalPlayer.Instance. Static helpers map item types to five categories and back, and order items
 * by stars then price. GetValidIdForType combines the catalogue with the id ranges from
 * SerializableItem to propose the next unused id for a type and room.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using elbeRo.Localization;

namespace CatHotel
{
  /// <summary>
  /// Singleton class that stores and manages SerializableItems.
  /// </summary>
  public class ItemSystem : MonoBehaviourSingleton<ItemSystem>
  {
    #region public properties

    /// <summary>
    /// Returns the stored array itself, so changes to its entries show up in every later query.
    /// </summary>
    public SerializableItem[] Items
    {
      get
      {
        return items;
      }
    }

    #endregion


    #region public methods
    /// <summary>
    /// Single cat boxes share one id range, so they are folded into CatBoxes before the search.
    /// Items are gathered at FiveStars so that unlock requirements do not hide ids already taken.
    /// </summary>
    public int GetValidIdForType(ItemType itemType, RoomType roomType)
    {
      if (roomType == RoomType.CatBox1 ||
        roomType == RoomType.CatBox2 ||
        roomType == RoomType.CatBox3 ||
        roomType == RoomType.CatBox4 ||
        roomType == RoomType.CatBox5 ||
        roomType == RoomType.CatBox6)
      {
        roomType = RoomType.CatBoxes;
      }

      SerializableItem[] items = GetItems(itemType, roomType, HotelStars.FiveStars);

      int itemsAmount = items.Length;

      // Starts just above the range base; with a base of 15100 and items 15101 and 15102 taken,
      // the loop returns 15103. A type with no range has base -1, so the search starts at 0.
      int id = SerializableItem.GetTypeSpecificBaseID(itemType, roomType) + 1;

      List<int> takenIds = new List<int>();
      for (int i = 0; i < itemsAmount; ++i)
      {
        takenIds.Add(items[i].Id);
      }

      // At most itemsAmount increments are needed, since n taken ids can block at most n
      // consecutive candidates.
      for (int i = 0; i < itemsAmount; ++i)
      {
        if (takenIds.Contains(id))
        {
          ++id;
        }
        else
        {
          break;
        }
      }

      return id;
    }

    /// <summary>
    /// Linear search that skips null slots and returns the first item with the id, or null.
    /// </summary>
    public SerializableItem GetItem(int id)
    {
      int amount = items.Length;
      for (int i = 0; i < amount; ++i)
      {
        if (items[i] == null)
          continue;
        if (items[i].Id == id)
        {
          return items[i];
        }
      }
      return null;
    }

    public SerializableItem[] GetItems(ItemType itemType, RoomType roomType, HotelStars stars)
    {
      List<SerializableItem> filteredItems = new List<SerializableItem>();

      int amount = items.Length;
      for (int i = 0; i < amount; ++i)
      {
        SerializableItem item = items[i];
        if (!item)
        {
          continue;
        }
        // Subset tests: an item passes when all its type and room flags lie inside the given
        // masks, so passing Chair | Table returns chairs and tables. StarsToUnlock is compared by
        // the enum's numeric order.
        if ((item.ItemType & itemType) == item.ItemType &&
          (item.RoomType & roomType) == item.RoomType &&
          item.StarsToUnlock <= stars)
        {
          filteredItems.Add(item);
        }
      }
      return filteredItems.ToArray();
    }

    public SerializableItem[] GetFreeItems(HotelStars stars)
    {
      List<SerializableItem> filteredItems = new List<SerializableItem>();

      int amount = items.Length;
      for (int i = 0; i < amount; ++i)
      {
        SerializableItem item = items[i];
        if (!item)
        {
          continue;
        }
        // Free means a price of exactly 0; stars are compared as in GetItems.
        if (item.Price == 0 &&
          item.StarsToUnlock <= stars)
        {
          filteredItems.Add(item);
        }
      }
      return filteredItems.ToArray();
    }

    public int GetNumberOfNewDecoItems(HotelStars stars, RoomType roomFilter = RoomType.None, bool debugLog = false)
    {
      int numberOfNewItems = 0;
      string itemNames = "new " + roomFilter.ToString() + " items: \n";
      int amount = items.Length;
      for (int i = 0; i < amount; ++i)
      {
        SerializableItem item = items[i];
        if (!item)
        {
          continue;
        }
        // An item counts when it is flagged new, is unlocked at the given stars and is not owned
        // by the local player.
        if (item.IsNew && item.StarsToUnlock <= stars && !LocalPlayer.Instance.OwnsItem(item))
        {
          // Unlike GetItems, the room filter here is an exact match, and None counts items of
          // every room.
          if (roomFilter == RoomType.None || item.RoomType == roomFilter)
          {
            itemNames += item.name + "\n";
            ++numberOfNewItems;
          }
        }
      }

      return numberOfNewItems;
    }

    public int GetNumberOfAffordableItems(HotelStars stars, RoomType roomFilter = RoomType.None, bool debugLog = false)
    {
      int numberOfAffordableItems = 0;
      string itemNames = "affordable " + roomFilter.ToString() + " items: \n";
      int amount = items.Length;
      for (int i = 0; i < amount; ++i)
      {
        SerializableItem item = items[i];
        if (!item)
        {
          continue;
        }
        // Counts unlocked items the player still has room to stack and can pay for; with
        // MaxStackableAmount 1, an item already in the inventory is skipped.
        if (item.StarsToUnlock <= stars && LocalPlayer.Instance.Record.DecorationInventory.Count(item) < item.MaxStackableAmount && LocalPlayer.Instance.CanAffordItem(item))
        {
          if (roomFilter == RoomType.None || item.RoomType == roomFilter)
          {
            itemNames += item.name + "\n";
            ++numberOfAffordableItems;
          }
        }
      }

      return numberOfAffordableItems;
    }

    public static ItemCategory GetCategoryForType(ItemType type)
    {
      // Types not listed below, and combined flags, fall back to First.
      ItemCategory category = ItemCategory.First;
      switch (type)
      {
        // First
        case ItemType.Aquarium:
        case ItemType.Chaiselounge:
        case ItemType.Chimney:
        case ItemType.Commode:
        case ItemType.Desk:
        case ItemType.FeedingBowl:
        case ItemType.MedicalTable:
        case ItemType.Windowsill:
        case ItemType.PlayRoom:
          category = ItemCategory.First;
          break;
        // Second
        case ItemType.Carpet:
        case ItemType.Curtain:
        case ItemType.DrinkingBowl:
        case ItemType.Pavement:
        case ItemType.Wallpaper:
          category = ItemCategory.Second;
          break;
        // Third
        case ItemType.LitterBox:
        case ItemType.Pillow:
        case ItemType.StandingLamp:
        case ItemType.StandingDecoration:
        case ItemType.WallDecoration:
          category = ItemCategory.Third;
          break;
        // Fourth
        case ItemType.Blackboard:
        case ItemType.Chair:
        case ItemType.Couch:
        case ItemType.Cupboard:
        case ItemType.Table:
          category = ItemCategory.Fourth;
          break;
        // Fifth
        case ItemType.CatBasket:
        case ItemType.CatBoxCarpet:
        case ItemType.Plant:
        case ItemType.TableFlower:
          category = ItemCategory.Fifth;
          break;
      }

      return category;
    }

    /// <summary>
    /// Reverses GetCategoryForType. Each list starts with the bowl or litter box type of its
    /// category where it has one, and an unknown category yields an empty list.
    /// </summary>
    public static List<ItemType> GetItemTypesForCategory(ItemCategory category)
    {
      List<ItemType> types = new List<ItemType>();
      switch (category)
      {
        case ItemCategory.First:
          types.Add(ItemType.FeedingBowl);
          types.Add(ItemType.Aquarium);
          types.Add(ItemType.Chaiselounge);
          types.Add(ItemType.Chimney);
          types.Add(ItemType.Commode);
          types.Add(ItemType.Desk);
          types.Add(ItemType.MedicalTable);
          types.Add(ItemType.PlayRoom);
          types.Add(ItemType.Windowsill);
          break;
        case ItemCategory.Second:
          types.Add(ItemType.DrinkingBowl);
          types.Add(ItemType.Carpet);
          types.Add(ItemType.Curtain);
          types.Add(ItemType.Pavement);
          types.Add(ItemType.Wallpaper);
          break;
        case ItemCategory.Third:
          types.Add(ItemType.LitterBox);
          types.Add(ItemType.Pillow);
          types.Add(ItemType.StandingDecoration);
          types.Add(ItemType.StandingLamp);
          types.Add(ItemType.WallDecoration);
          break;
        case ItemCategory.Fourth:
          types.Add(ItemType.Blackboard);
          types.Add(ItemType.Chair);
          types.Add(ItemType.Couch);
          types.Add(ItemType.Cupboard);
          types.Add(ItemType.Table);
          break;
        case ItemCategory.Fifth:
          types.Add(ItemType.CatBasket);
          types.Add(ItemType.CatBoxCarpet);
          types.Add(ItemType.Plant);
          types.Add(ItemType.TableFlower);
          break;
      }

      return types;
    }

    /// <summary>
    /// Sorts by stars, then by price; equal stars and prices return 0. A single null returns 0, as
    /// if equal.
    /// </summary>
    public static int CompareFunc(SerializableItem a, SerializableItem b)
    {
      // Equal references, including two nulls, return 0 at once.
      if (a != b)
      {
        if (a != null && b != null)
        {
          // もしstarが違ったら、そこから判定
          if (a.StarsToUnlock < b.StarsToUnlock)
          {
            return -1;
          }
          else if (a.StarsToUnlock > b.StarsToUnlock)
          {
            return 1;
          }

          // priceで判定
          return a.Price.CompareTo(b.Price);
        }
      }
      return 0;
    }
    #endregion

    #region private and protected fields

    [SerializeField]
    private UnityEngine.Object priceTable;

    [SerializeField]
    [HideInInspector]
    private SerializableItem[] items;

    #endregion
  }
}
