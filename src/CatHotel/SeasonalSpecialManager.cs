using System;
using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// The running seasonal special: which of its days it is, and what has been collected on each
	/// day (kept in the preferences).
	/// </summary>
	public class SeasonalSpecialManager : MonoBehaviourSingleton<SeasonalSpecialManager>
	{
		private const string ProgressKey = "SeasonalSpecial.Progress.";

		/// <summary>
		/// First day of the special (year, month, day).
		/// </summary>
		[SerializeField]
		private int[] startDate = new int[] { 2000, 1, 1 };

		/// <summary>
		/// Index of today among the special's days.
		/// </summary>
		public int CurrentProgressDay
		{
			get
			{
				DateTime start = new DateTime(startDate[0], startDate[1], startDate[2]);
				return (int)(DateTime.Today - start).TotalDays;
			}
		}

		/// <summary>
		/// Collectables found on the day.
		/// </summary>
		public int LoadProgress(int dayIndex)
		{
			return PlayerPrefsManager.GetInt(ProgressKey + dayIndex);
		}
	}
}
