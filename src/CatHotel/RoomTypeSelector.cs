/*
 * Holds whether a room type is chosen, and which one.
 */
using System;
using UnityEngine;

namespace CatHotel
{
	[Serializable]
	public class RoomTypeSelector
	{
		[HideInInspector]
		public bool specifyType;

		[HideInInspector]
		public RoomType roomType;
	}
}
