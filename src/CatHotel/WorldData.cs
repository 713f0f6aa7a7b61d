using System;
using System.Runtime.Serialization;

namespace CatHotel
{
	/// <summary>
	/// Saved state of the World: the user data of each saved static world object.
	/// </summary>
	[Serializable]
	[DataContract]
	public class WorldData
	{
		[DataMember]
		public WorldObjectData[] staticWorldObjects = new WorldObjectData[0];
	}
}
