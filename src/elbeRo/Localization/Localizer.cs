using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace elbeRo.Localization
{
	/// <summary>
	/// The game's texts by key, in one language, read from the table Resources/Localization (a
	/// JSON object of key to text). A key without a text gives the key itself. The screens'
	/// OnLocalize(Localizer) messages take the instance.
	/// </summary>
	public class Localizer
	{
		private const string TablePath = "Localization";
		private const string TableLanguage = "English";

		private static Localizer current;

		private readonly Dictionary<string, string> texts;

		private Localizer(Dictionary<string, string> texts)
		{
			this.texts = texts;
		}

		private static Localizer Current
		{
			get
			{
				if (current == null)
				{
					var table = Resources.Load<TextAsset>(TablePath);
					var texts = table != null
						? JsonSerializer.Deserialize<Dictionary<string, string>>(table.text)
						: new Dictionary<string, string>();
					current = new Localizer(texts);
				}

				return current;
			}
		}

		/// <summary>
		/// The text for the key in the table's language, or in the language named. A key with no
		/// text there (and any key in another language) gives the key itself.
		/// </summary>
		public static string Get(string key, string language = null)
		{
			var localizer = Current;
			string text;
			if (key != null && (language == null || language == TableLanguage) && localizer.texts.TryGetValue(key, out text))
				return text;

			return key;
		}
	}
}
