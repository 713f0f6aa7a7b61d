using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// Analytics events of the game: button clicks, decorations used and shop (IAP) actions. No
	/// analytics service is linked into this build, so each event is written to the log.
	/// </summary>
	public static class CatHotelFlurryTracking
	{
		public static void LogButtonClickedEvent(string buttonName, int playerLevel)
		{
			LogEvent("ButtonClicked", "Button=" + buttonName + " Level=" + playerLevel);
		}

		public static void LogDecoUsedEvent(string roomType, string itemType, string itemName)
		{
			LogEvent("DecoUsed", "Room=" + roomType + " Type=" + itemType + " Item=" + itemName);
		}

		public static void LogIAPEvent(string itemName, string action, string extra, int playerLevel)
		{
			LogEvent("IAP", "Item=" + itemName + " Action=" + action + " Extra=" + extra + " Level=" + playerLevel);
		}

		private static void LogEvent(string eventName, string parameters)
		{
			Debug.Log("Analytics: " + eventName + " " + parameters);
		}
	}
}
