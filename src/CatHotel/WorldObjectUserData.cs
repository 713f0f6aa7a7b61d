using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CatHotel
{
	/// <summary>
	/// A world object's saved values by key (field names, decoration slots, bowl states). Values
	/// are plain serializable values: numbers, flags and enums.
	/// </summary>
	[Serializable]
	[DataContract]
	public class WorldObjectUserData
	{
		[DataMember]
		private Dictionary<string, object> data = new Dictionary<string, object>();

		public int Count { get { return data.Count; } }

		/// <summary>
		/// The value stored under the key, or defaultValue when there is none.
		/// </summary>
		public T GetData<T>(string key, T defaultValue)
		{
			object value;
			if (data.TryGetValue(key, out value) && value is T)
			{
				return (T)value;
			}
			return defaultValue;
		}

		public void SetData(string key, object value)
		{
			data[key] = value;
		}
	}
}
