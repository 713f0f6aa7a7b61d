/*
 * Holds a set of cat property changes and applies them to a cat record, adding each value to the
 * matching property and showing the nonzero changes on the cat's UI.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

namespace CatHotel.MiniGames
{
	[Serializable]
	public sealed class MiniGameCatPropertiesChange
	{
		[Serializable]
		public class Data
		{
			public CatPropertyType target;
			public int value;
		}

		public Data[] data = new Data[0];

		/// <summary>
		/// Targets outside the five handled cases are skipped. When the cat has an agent,
		/// ShowProperties is called even if nothing was collected and is handed onCompleted;
		/// without an agent onCompleted runs directly.
		/// </summary>
		public static void ApplyValuesToCat(CatRecord record, MiniGameCatPropertiesChange changes, bool display = true, bool favorite = false, Action onCompleted = null)
		{
			List<Data> displayList = new List<Data>();
			int length = changes.data.Length;
			for (int i = 0; i < length; ++i)
			{
				Data propertyChange = changes.data[i];
				switch (propertyChange.target)
				{
					case CatPropertyType.WellBeing:
						record.WellBeing += propertyChange.value;
						break;
					case CatPropertyType.Hygiene:
						record.Hygiene += propertyChange.value;
						break;
					case CatPropertyType.Fun:
						record.Fun += propertyChange.value;
						break;
					case CatPropertyType.Health:
						record.Health += propertyChange.value;
						break;
					case CatPropertyType.Energy:
						record.Energy += propertyChange.value;
						break;
				}
				if (display && record.CatAgent)
				{
					if (propertyChange.value != 0)
					{
						displayList.Add(propertyChange);
					}
				}
			}
			if (record.CatAgent)
			{
				record.CatAgent.UI.ShowProperties(1f, favorite, onCompleted, displayList.ToArray());
			}
			else if (onCompleted != null)
			{
				onCompleted();
			}
		}

		/// <summary>
		/// First matching entry wins; returns 0 when the type has no entry.
		/// </summary>
		public int GetValue(CatPropertyType type)
		{
			int length = data.Length;
			for (int i = 0; i < length; ++i)
			{
				var d = data[i];
				if (d.target == type)
				{
					return d.value;
				}
			}
			return 0;
		}

		/// <summary>
		/// Only the first matching entry changes, through the shared Data reference; a type with no
		/// entry is not added.
		/// </summary>
		public void SetValue(CatPropertyType type, int value)
		{
			int length = data.Length;
			for (int i = 0; i < length; ++i)
			{
				var d = data[i];
				if (d.target == type)
				{
					d.value = value;
					break;
				}
			}
		}
	}
}
