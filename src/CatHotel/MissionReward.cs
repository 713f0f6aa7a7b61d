using System;
using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// What a finished stay pays at one star rating: experience and credits.
	/// </summary>
	[Serializable]
	public class MissionReward
	{
		[SerializeField]
		private int xp;
		[SerializeField]
		private int credits;

		public int XP { get { return xp; } }
		public int Credits { get { return credits; } }

		public MissionReward(int xp, int credits)
		{
			this.xp = xp;
			this.credits = credits;
		}
	}
}
