using System.Collections.Generic;

public static class StringExtension
{
	/// <summary>
	/// Replaces every occurrence of the placeholder (e.g. "{CATNAME}") with the value.
	/// </summary>
	public static string Substitute(this string text, string placeholder, string value)
	{
		if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(placeholder))
			return text;

		return text.Replace(placeholder, value ?? string.Empty);
	}

	/// <summary>
	/// Replaces each placeholder of the map with its value.
	/// </summary>
	public static string Substitute(this string text, Dictionary<string, string> replacements)
	{
		foreach (var pair in replacements)
			text = text.Substitute(pair.Key, pair.Value);

		return text;
	}
}
