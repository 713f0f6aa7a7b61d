/*
 * One inventory entry of item id and count, serialized by Unity and by data-contract serializers.
 */
using System;
using System.Runtime.Serialization;

namespace CatHotel
{
	[Serializable]
	public class SerializedItemPair
	{
		/// <summary>
		/// Defaults to SerializableItem.InvalidItemId when built through the parameterless
		/// constructor.
		/// </summary>
		[DataMember]
		public int id = SerializableItem.InvalidItemId;

		[DataMember]
		public int count;

		public SerializedItemPair()
		{
		}

		public SerializedItemPair(int id, int count)
		{
			this.id = id;
			this.count = count;
		}
	}
}
