/*
 * Saves the position and rotation as float arrays rather than Unity types; the properties convert
 * them to and from Vector3 and Quaternion.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// One saved world object: its static id, its user data and, for cats, its pose.
	/// </summary>
	[Serializable]
	[DataContract]
	public class WorldObjectData
	{
		public const int InvalidInstanceId = -1;

		[DataMember]
		public int instanceId = InvalidInstanceId;
		[DataMember]
		public WorldObjectUserData userData;

		[DataMember]
		private float[] position = new float[3];
		[DataMember]
		private float[] rotation = new float[] { 0f, 0f, 0f, 1f };

		[IgnoreDataMember]
		public Vector3 Position
		{
			get { return new Vector3(position[0], position[1], position[2]); }
			set { position = new float[] { value.x, value.y, value.z }; }
		}

		[IgnoreDataMember]
		public Quaternion Rotation
		{
			get { return new Quaternion(rotation[0], rotation[1], rotation[2], rotation[3]); }
			set { rotation = new float[] { value.x, value.y, value.z, value.w }; }
		}
	}
}
