/*
 * Serializable flag and MissionType that limit a quest's counting to one type.
 */
using System;
using UnityEngine;

namespace CatHotel
{
	[Serializable]
	public class LocalQuestTypeSelector
	{
		[HideInInspector]
		public bool specifyType;
		[HideInInspector]
		public MissionType questType;
	}
}
