/*
 * Stores an inventory as serialized pairs of item id and count, with one pair per distinct id.
 * Lookups run a linear search over the array. Adding or removing an id allocates a new array.
 * Turning an id back into an item needs the ItemSystem singleton, so GetItem, Contains and
 * GetItemAt depend on it while the count methods do not.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine;

namespace CatHotel
{
	[Serializable]
	public class SerializedItemArray : IItemArray
	{
		[SerializeField, DataMember]
		private SerializedItemPair[] items = new SerializedItemPair[0];

		public IItem GetItem(int id)
		{
			SerializedItemPair itemPair = this.GetItemPair(id);
			// Returns null when the id is not stored or when no ItemSystem instance exists.
			if (itemPair != null && MonoBehaviourSingleton<ItemSystem>.Instance)
			{
				return MonoBehaviourSingleton<ItemSystem>.Instance.GetItem(itemPair.id);
			}
			return null;
		}

		public int GetNumberOfItems(SerializableItem item)
		{
			// Returns 0 for an item that is not stored.
			SerializedItemPair itemPair = this.GetItemPair(item.Id);
			if (itemPair != null)
			{
				return itemPair.count;
			}
			return 0;
		}

		/// <summary>
		/// Returns the first pair with this id, or null when none has it.
		/// </summary>
		private SerializedItemPair GetItemPair(int id)
		{
			int count = this.items.Length;
			for (int i = 0; i < count; i++)
			{
				if (this.items[i].id == id)
				{
					return this.items[i];
				}
			}
			return null;
		}

		public bool Contains(int id)
		{
			// Checks that ItemSystem can resolve the id, so this is false without an ItemSystem
			// instance even if the id is stored.
			return this.GetItem(id) != null;
		}

		public bool Contains(IItem item)
		{
			return this.GetItem(item.Id) != null;
		}

		public bool AddItem(IItem item, int count = 1)
		{
			SerializedItemPair serializedItemPair = this.GetItemPair(item.Id);
			if (serializedItemPair == null)
			{
				// A new id is appended with the given count, or with 1 for a non-stackable item.
				this.items = this.items.Concat(new SerializedItemPair[]
				{
					new SerializedItemPair(item.Id, item.Stackable ? count : 1)
				}).ToArray<SerializedItemPair>();
			}
			else
			{
				// A stackable item adds to its count, for example 3 plus 2 gives 5; a
				// non-stackable one stays at 1. Either way the call returns true.
				serializedItemPair.count = (item.Stackable ? (serializedItemPair.count + count) : 1);
			}
			return true;
		}

		public bool RemoveItem(IItem item, int count = 1)
		{
			SerializedItemPair pair = this.GetItemPair(item.Id);
			if (pair != null)
			{
				// A stackable count goes down and may drop below zero, for example 3 minus 5 gives
				// -2. Any count of zero or less removes the pair, and a non-stackable item is
				// always removed.
				pair.count = (item.Stackable ? (pair.count - count) : 0);
				if (pair.count <= 0)
				{
					this.items = (from p in this.items
								  where p != pair
								  select p).ToArray<SerializedItemPair>();
				}
				// Returns true whenever the id was present, and false when it was not.
				return true;
			}
			return false;
		}

		public void Clear()
		{
			this.items = new SerializedItemPair[0];
		}

		public int Count(IItem item)
		{
			return this.Count(item.Id);
		}

		public int Count(int id)
		{
			SerializedItemPair itemPair = this.GetItemPair(id);
			return (itemPair != null) ? itemPair.count : 0;
		}

		public int Count()
		{
			// The number of distinct ids, not the number of items; Count(id) gives the amount of
			// one id.
			return this.items.Length;
		}

		public SerializableItem GetItemAt(int index)
		{
			// Throws IndexOutOfRangeException for an index outside the array, and
			// InvalidCastException if the resolved item is not a SerializableItem.
			return (SerializableItem)this.GetItem(this.items[index].id);
		}
	}
}
