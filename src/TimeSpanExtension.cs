using System;

public static class TimeSpanExtension
{
	/// <summary>
	/// Hours, minutes and seconds of the span as "h:mm:ss", e.g. 1:30:00 for an hour and a half.
	/// </summary>
	public static string ToDayTimeString(this TimeSpan span)
	{
		return string.Format("{0}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
	}
}
