using System;
using System.Collections.Generic;
using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// Local notifications of the device. Here the device is the desktop: a scheduled
	/// notification is kept (and logged) with its due time until it is cancelled.
	/// </summary>
	public static class PlatformUtils
	{
		private class Notification
		{
			public DateTime dueTime;
			public string title;
			public string text;
		}

		private static int lastId;
		private static readonly Dictionary<int, Notification> scheduled = new Dictionary<int, Notification>();

		/// <summary>
		/// Schedules a notification delaySeconds from now and returns its id.
		/// </summary>
		public static int ScheduleNotification(long delaySeconds, string title, string text)
		{
			int id = ++lastId;
			Notification notification = new Notification();
			notification.dueTime = DateTime.Now.AddSeconds(delaySeconds);
			notification.title = title;
			notification.text = text;
			scheduled[id] = notification;
			Debug.Log(string.Format("Notification {0} scheduled for {1}: {2}", id, notification.dueTime, title));
			return id;
		}

		public static void CancelNotification(int id)
		{
			scheduled.Remove(id);
		}
	}
}
