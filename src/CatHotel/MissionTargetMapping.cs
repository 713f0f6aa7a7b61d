/*
 * Serializable record pairing a cat property type with an integer value, both exposed as data
 * members.
 */
using System;
using System.Runtime.Serialization;

namespace CatHotel
{
	/// <summary>
	/// ネコターゲット記録
	/// </summary>
	[Serializable]
	public class MissionTargetMapping
	{
		[DataMember]
		public CatPropertyType target;

		[DataMember]
		public int value;
	}
}
