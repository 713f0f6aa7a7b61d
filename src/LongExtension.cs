using System;
using System.Globalization;
using System.Threading;

public static class LongExtension
{
	/// <summary>
	/// Converts the long to a string with group separators and no decimals, like
	/// IntExtension.IntToStringCulture. Optionally names the culture that overrides the current one.
	/// </summary>
	public static string LongToStringCulture(this long l, string cultureInfo = null)
	{
		CultureInfo culture = Thread.CurrentThread.CurrentCulture;
		if (!string.IsNullOrEmpty(cultureInfo))
		{
			culture = new CultureInfo(cultureInfo, false);
		}
		if (culture.IsNeutralCulture)
		{
			culture = CultureInfo.CreateSpecificCulture("en-US");
		}

		return l.ToString("N0", culture.NumberFormat);
	}
}
