/*
 * Serializable data for a mission given to a cat: current and new owner, mission id, targeted cat
 * properties as a flag mask with per-target values, mission type, difficulty, XP and credit
 * rewards, and length in days. OwnerRecord pairs an owner id with a name.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using UnityEngine;

namespace CatHotel
{
	[Serializable]
	[DataContractAttribute]
	public class MissionRecord
	{
		[SerializeField]
		[DataMemberAttribute]
		public OwnerRecord owner;
		[DataMemberAttribute]
		[SerializeField]
		public OwnerRecord newOwner;
		[DataMemberAttribute]
		[SerializeField]
		public int missionId = Mission.InvalidMissionId;
		[DataMemberAttribute]
		[EnumFlagMaskAttribute]
		[SerializeField]
		public CatPropertyType missionTarget;
		[DataMemberAttribute]
		[SerializeField]
		public List<MissionTargetMapping> missionTargetValues;
		[DataMemberAttribute]
		[SerializeField]
		public MissionType missionType = MissionType.Wellbeing;
		[DataMemberAttribute]
		[SerializeField]
		public HotelStars difficulty;
		[DataMemberAttribute]
		[SerializeField()]
		public int rewardXP;
		[DataMemberAttribute]
		[SerializeField]
		public int rewardCredits;
		[DataMemberAttribute]
		[SerializeField]
		public int missionDays = 5;

		/// <summary>
		/// True only when every flag in target is set in missionTarget; with Hygiene and Fun set,
		/// HasTarget(Fun) is true but HasTarget(Fun | Health) is false.
		/// </summary>
		public bool HasTarget(CatPropertyType target)
		{
			return (missionTarget & target) == target;
		}

		public string GetLocalizedMissionTitle()
		{
			return Mission.GetLocalizedType(missionType);
		}
	}

	[Serializable]
	public class OwnerRecord
	{
		[DataMemberAttribute]
		public int ownerId = Owner.InvalidOwnerId;
		[DataMemberAttribute]
		public string name;

		public OwnerRecord(int ownerId, string name)
		{
			this.ownerId = ownerId;
			this.name = name;
		}

		/// <summary>
		/// Leaves ownerId at Owner.InvalidOwnerId and name null.
		/// </summary>
		public OwnerRecord()
		{
		}
	}
}
