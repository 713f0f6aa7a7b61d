using System;
using System.Collections;

namespace CatHotel
{
	/// <summary>
	/// Raises OnTimerInterval each time another whole interval has passed since the start time,
	/// checked every frame while the game runs.
	/// </summary>
	public class TimeTracker
	{
		private readonly TimeSpan interval;
		private DateTime nextInterval;

		public event Action OnTimerInterval;

		public TimeTracker(DateTime start, int intervalSeconds)
		{
			interval = TimeSpan.FromSeconds(intervalSeconds);
			nextInterval = start + interval;
			while (nextInterval <= DateTime.Now)
			{
				nextInterval += interval;
			}
			Coroutine.Create(Track(), true, true);
		}

		private IEnumerator Track()
		{
			while (true)
			{
				if (DateTime.Now >= nextInterval)
				{
					nextInterval += interval;
					if (OnTimerInterval != null)
					{
						OnTimerInterval();
					}
				}
				yield return null;
			}
		}
	}
}
