using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace CatHotel
{
	/// <summary>
	/// Build settings readable at run time (such as "bundleIdentifier"), from the key to value
	/// table Resources/GenericPlayerSettings when the build has one.
	/// </summary>
	public static class GenericPlayerSettings
	{
		private const string TablePath = "GenericPlayerSettings";

		private static Dictionary<string, string> settings;

		public static string Get(string key, string defaultValue)
		{
			if (settings == null)
			{
				TextAsset table = Resources.Load<TextAsset>(TablePath);
				settings = table != null
					? JsonSerializer.Deserialize<Dictionary<string, string>>(table.text)
					: new Dictionary<string, string>();
			}

			string value;
			return settings.TryGetValue(key, out value) ? value : defaultValue;
		}
	}
}
