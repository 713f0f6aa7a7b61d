using System;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>
/// Useful extension methods for the <see cref="float"/> type.
/// </summary>
public static class FloatExtension
{
    /// <summary>
    /// Converts the specified number of seconds into a <see cref="TimeSpan"/> instance.
    /// </summary>
    public static TimeSpan ToTimeSpan(this float seconds)
    {
        var s = (double)seconds;

        // Clamps to the TimeSpan range first, because TimeSpan.FromSeconds throws when the value
        // is out of range.
        if (s <= TimeSpan.MinValue.TotalSeconds)
        {
            return TimeSpan.MinValue;
        }
        if (s >= TimeSpan.MaxValue.TotalSeconds)
        {
            return TimeSpan.MaxValue;
        }

        return TimeSpan.FromSeconds(seconds);
    }

    /// <summary>
    /// Converts a float to a string using the current culture and a currency format.
    /// </summary>
    /// <param name="f">
    /// The float.
    /// </param>
    /// <param name="cultureInfo">
    /// The culture info. If not specified the current culture is used
    /// </param>
    /// <returns>
    /// The converted string.
    /// </returns>
    public static string ToStringCultureCurrency(this float f, string cultureInfo = null)
    {
        var culture = Thread.CurrentThread.CurrentCulture;

        if (!string.IsNullOrEmpty(cultureInfo))
        {
            // An explicit culture name overrides the current thread culture. false ignores user
            // overrides of that culture.
            culture = new CultureInfo(cultureInfo, false);
        }

        return f.ToString("C", culture);
    }

    public static string ToStringCulture(this float f, int digits = 0, string cultureInfo = null)
    {
        var culture = Thread.CurrentThread.CurrentCulture;

        if (!string.IsNullOrEmpty(cultureInfo))
        {
            culture = new CultureInfo(cultureInfo, false);
        }

        // Builds the format mask: 2 digits gives "0.00", and 0 digits gives "0." with no decimals
        // shown.
        string digitString = "0.";
        digitString = digitString.PadRight(digits + 2, '0');

        return f.ToString(digitString, culture.NumberFormat);
    }

    public static bool HaveSameSign(this float first, float second)
    {
        // Mathf.Sign returns 1 for zero, so zero counts as the same sign as any positive number.
        return Mathf.Sign(first) == Mathf.Sign(second);
    }
}
