/*
 * Represents one decoratable spot whose look is chosen from a serialized list of variations, each
 * pairing a scene object with the item it shows. SetCurrentVariation takes an item id and stores
 * it. It then switches every variation object on or off by comparing that id with the variation's
 * item, and can play one effect afterwards. GetVariationInstance finds the object for an id by the
 * same comparison. A static table, filled by the static constructor, maps item types to
 * localization ids for GetLocalizedItemTypeName.
 */
using System;
using System.Collections.Generic;
using elbeRo.Localization;
using UnityEngine;

namespace CatHotel
{
  [Serializable]
  public enum DecorationActivationType
  {
    ItemId,
    ActiveId
  }

  [Serializable]
  public class Decoration
  {
    #region public properties

    /// <summary>
    /// Holds an item id, not an index into Variations; it reads InvalidItemId until
    /// SetCurrentVariation runs.
    /// </summary>
    public int CurrentVariation
    {
      get
      {
        return currentVariation;
      }
    }

    public SerializableItem DefaultVariation
    {
      get
      {
        return defaultVariation;
      }
    }

    public Decoration.Variation[] Variations
    {
      get
      {
        return variations;
      }
    }

    public ItemType ItemType
    {
      get
      {
        return itemType;
      }
    }

    #endregion

    #region  public methods

    /// <summary>
    /// The id is stored even when no variation matches it, and in that case every variation object
    /// is hidden. If several variations share the id, all of them are shown.
    /// </summary>
    public void SetCurrentVariation(int itemId, CustomizableObject target, bool showEffect = false)
    {
      currentVariation = itemId;

      int amount = variations.Length;
      for (int i = 0; i < amount; ++i)
      {
        Variation variation = variations[i];
        // Null entries and entries without an object are skipped and keep whatever active state
        // they had.
        if (variation == null)
          continue;

        if (!variation.gameObject)
        {
          continue;
        }

        // A variation with no item is always hidden; with item id 12 and variations for 11 and 12,
        // only the second object stays active.
        bool active = variation.item && itemId == variation.item.Id;

        variation.gameObject.SetActive(active);
      }

      // Once per call, after the variations are switched.
      if (effectContainer && showEffect)
      {
        effectContainer.ShowDecorateEffect();
      }
    }

    /// <summary>
    /// Returns the first matching object in array order, or null when no variation has an item with
    /// that id; it does not look at CurrentVariation.
    /// </summary>
    public GameObject GetVariationInstance(int itemId)
    {
      int amount = variations.Length;
      for (int i = 0; i < amount; ++i)
      {
        Variation variation = variations[i];
        if (variation == null)
        {
          continue;
        }
        if (!variation.gameObject)
        {
          continue;
        }
        if (variation.item && itemId == variation.item.Id)
        {
          return variation.gameObject;
        }
      }
      return null;
    }


    /// <summary>
    /// Returns null and logs a warning for any type missing from the table, such as a value
    /// combining several flags.
    /// </summary>
    public static String GetLocalizedItemTypeName(ItemType itemType)
    {
      string itemTypeLocaId;
      if (itemTypeLocaIds.TryGetValue(itemType, out itemTypeLocaId))
      {
        return Localizer.Get(itemTypeLocaId);
      }
      else
      {
        Debug.LogWarning("Missing loca id for item type: " + itemType);
        return null;
      }
    }

    #endregion

    #region constructor

    /// <summary>
    /// Runs once before the first static use, so the lookup table exists by the time
    /// GetLocalizedItemTypeName reads it.
    /// </summary>
    static Decoration()
    {
      itemTypeLocaIds = new Dictionary<ItemType, string> {
        { ItemType.Aquarium, "ItemType.Name.Aquarium" },
        { ItemType.Blackboard, "ItemType.Name.Blackboard" },
        { ItemType.Carpet, "ItemType.Name.Carpet" },
        { ItemType.CatBasket, "ItemType.Name.CatBasket" },
        { ItemType.CatBoxCarpet, "ItemType.Name.CatBoxCarpet" },
        { ItemType.Chair, "ItemType.Name.Chair" },
        { ItemType.Chaiselounge, "ItemType.Name.Chaiselounge" },
        { ItemType.Chimney, "ItemType.Name.Chimney" },
        { ItemType.Commode, "ItemType.Name.Commode" },
        { ItemType.Couch, "ItemType.Name.Couch" },
        { ItemType.Cupboard, "ItemType.Name.Cupboard" },
        { ItemType.Curtain, "ItemType.Name.Curtain" },
        { ItemType.Desk, "ItemType.Name.Desk" },
        { ItemType.DrinkingBowl, "ItemType.Name.DrinkingBowl" },
        { ItemType.FeedingBowl, "ItemType.Name.FeedingBowl" },
        { ItemType.LitterBox, "ItemType.Name.LitterBox" },
        { ItemType.MedicalTable, "ItemType.Name.MedicalTable" },
        { ItemType.Pavement, "ItemType.Name.Pavement" },
        { ItemType.Pillow, "ItemType.Name.Pillow" },
        { ItemType.Plant, "ItemType.Name.Plant" },
        { ItemType.PlayRoom, "ItemType.Name.PlayRoom" },
        { ItemType.StandingDecoration, "ItemType.Name.StandingDecoration" },
        { ItemType.StandingLamp, "ItemType.Name.StandingLamp" },
        { ItemType.Table, "ItemType.Name.Table" },
        { ItemType.TableFlower, "ItemType.Name.TableFlower" },
        { ItemType.WallDecoration, "ItemType.Name.WallDecoration" },
        { ItemType.Wallpaper, "ItemType.Name.Wallpaper" },
        { ItemType.Windowsill, "ItemType.Name.Windowsill" }
      };
    }

    #endregion

    #region private and protected fields

    [SerializeField]
    private SerializableItem defaultVariation;

    [SerializeField]
    private DecorationEffectContainer effectContainer;

    /// <summary>
    /// Not serialized, so every loaded instance starts at InvalidItemId.
    /// </summary>
    private int currentVariation = SerializableItem.InvalidItemId;

    [SerializeField]
    private Variation[] variations;

    [SerializeField]
    private ItemType itemType;

    private static Dictionary<ItemType, string> itemTypeLocaIds;
    #endregion

    #region nested classes

    [Serializable]
    public class Variation
    {
      public bool enabled;
      public GameObject gameObject;
      public SerializableItem item;
    }
    #endregion
  }
}
