using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

namespace CatHotel.MiniGames
{
	/// <summary>
	/// The mini-game items the player holds, stored as id and count pairs like
	/// SerializedItemArray; ids are resolved to items through the MiniGameItemManager.
	/// </summary>
	[Serializable]
	public class MiniGameItemArray : IItemArray
	{
		[SerializeField, DataMember]
		private List<SerializedItemPair> items = new List<SerializedItemPair>();

		private SerializedItemPair GetItemPair(int id)
		{
			for (int i = 0; i < items.Count; ++i)
			{
				if (items[i].id == id)
				{
					return items[i];
				}
			}
			return null;
		}

		/// <summary>
		/// The held item with this id, or null when it is not held or no item has this id.
		/// </summary>
		public IItem GetItem(int id)
		{
			if (GetItemPair(id) == null)
			{
				return null;
			}
			return FindItem(id);
		}

		private static MiniGameItem FindItem(int id)
		{
			MiniGameItemManager manager = MonoBehaviourSingleton<MiniGameItemManager>.Instance;
			foreach (MiniGameItemType type in Enum.GetValues(typeof(MiniGameItemType)))
			{
				MiniGameItem[] typeItems = manager.GetItemsByType(type);
				for (int i = 0; i < typeItems.Length; ++i)
				{
					if (typeItems[i] && typeItems[i].Id == id)
					{
						return typeItems[i];
					}
				}
			}
			return null;
		}

		public bool Contains(int id)
		{
			return GetItemPair(id) != null;
		}

		public bool Contains(IItem item)
		{
			return Contains(item.Id);
		}

		/// <summary>
		/// Adds count of the item; a non-stackable item is held once.
		/// </summary>
		public bool AddItem(IItem item, int count = 1)
		{
			SerializedItemPair pair = GetItemPair(item.Id);
			if (pair == null)
			{
				items.Add(new SerializedItemPair(item.Id, item.Stackable ? count : 1));
			}
			else
			{
				pair.count = item.Stackable ? pair.count + count : 1;
			}
			return true;
		}

		public bool RemoveItem(IItem item, int count = 1)
		{
			SerializedItemPair pair = GetItemPair(item.Id);
			if (pair == null)
			{
				return false;
			}
			pair.count = item.Stackable ? pair.count - count : 0;
			if (pair.count <= 0)
			{
				items.Remove(pair);
			}
			return true;
		}

		public void Clear()
		{
			items.Clear();
		}

		public int Count(IItem item)
		{
			return Count(item.Id);
		}

		public int Count(int id)
		{
			SerializedItemPair pair = GetItemPair(id);
			return pair != null ? pair.count : 0;
		}

		/// <summary>
		/// Number of different items held.
		/// </summary>
		public int Count()
		{
			return items.Count;
		}

		public MiniGameItem GetItemAt(int index)
		{
			return FindItem(items[index].id);
		}
	}
}
