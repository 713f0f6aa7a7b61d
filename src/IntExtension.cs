using System;
using System.Globalization;
using System.Threading;

public static class IntExtension
{
  #region public methods

  /// <summary>
  /// Converts the int to string using numbers qualifier.
  /// Optionally specifies CultureInfo which overrides the current one.
  /// </summary>
  public static String IntToStringCulture(this Int32 i, String cultureInfo = null)
  {
    CultureInfo culture = Thread.CurrentThread.CurrentCulture;
    if (!String.IsNullOrEmpty(cultureInfo))
    {
      culture = new CultureInfo(cultureInfo, false);
    }
    // A neutral culture such as "de" cannot format numbers, so en-US is used instead.
    if (culture.IsNeutralCulture)
    {
      culture = CultureInfo.CreateSpecificCulture("en-US");
    }

    // "N0" adds group separators and no decimals, for example 12345 gives "12,345" in en-US.
    return i.ToString("N0", culture.NumberFormat);
  }

  /// <summary>
  /// Fib(0)=0, Fib(1)=1, Fib(10)=55; int overflows above n=46.
  /// </summary>
  public static int Fibonacci(this int n)
  {
    int first = 0, second = 1;
    for (int i = 0; i < n; i++)
    {
      int third = first;
      first = second;
      second = third + second;
    }
    return first;
  }
  #endregion
}
