/*
 * Converts date-times between local time and UTC through a fixed "yyyy-MM-dd HH:mm:ss" text form.
 * It also compares and shifts calendar days and parses or formats dates with a caller-chosen
 * pattern. Fallback minimum dates stand in for unset values.
 */
using System.Globalization;
using System.Threading;

namespace IsUtils;

public class IsDate
{
  /// <summary>
  /// Round-tripping through text drops fractional seconds. AssumeUniversal without
  /// AdjustToUniversal makes ParseExact return the instant converted to local time with Kind Local.
  /// </summary>
  public static DateTime UtcToLocal(DateTime dt)
  {
    string format = string.Empty;

    CultureInfo ci = new CultureInfo("en-US");

    format = "yyyy-MM-dd HH:mm:ss";

    return DateTime.ParseExact(dt.ToString(format, ci), format, ci.DateTimeFormat, DateTimeStyles.AssumeUniversal);
  }

  public static DateTime LocalToUtc(string localDate)
  {
    string format = string.Empty;

    CultureInfo ci = new CultureInfo("en-US");

    format = "yyyy-MM-dd HH:mm:ss";

    // The string must match the pattern exactly; it is read as local time and converted to UTC.
    return DateTime.ParseExact(localDate, format, ci.DateTimeFormat, DateTimeStyles.AssumeLocal | DateTimeStyles.AdjustToUniversal);
  }

  /// <summary>
  /// The result keeps midnight of the same day with Kind Unspecified.
  /// </summary>
  public static DateTime DatePartOnly(DateTime dt) => new DateTime(dt.Year, dt.Month, dt.Day);

  /// <summary>
  /// Times of day are ignored: 23:00 on one day against 01:00 the next gives 1, and an earlier dt2
  /// gives a negative count.
  /// </summary>
  public static double CompareDays(DateTime dt1, DateTime dt2)
  {
    DateTime d1 = IsDate.DatePartOnly(dt1);
    return (IsDate.DatePartOnly(dt2) - d1).TotalDays;
  }

  public static DateTime AddDays(DateTime dt, int days, int timezoneOffset)
  {
    DateTime dtResult = DateTime.MinValue;

    DateTime dtUtc = DateTimeHelper.LocalToRemote(ref dt, timezoneOffset);

    // The shifted date is pinned to 23:59:59 UTC, the last whole second of that day, before the
    // days are added.
    dtResult = new DateTime(dtUtc.Year, dtUtc.Month, dtUtc.Day, 23, 59, 59, DateTimeKind.Utc);

    dtResult = dtResult.AddDays(days);

    return dtResult;
  }

  /// <summary>
  /// Text that does not match dateFormat exactly returns MinAspValue instead of throwing.
  /// </summary>
  public static DateTime ParseDate(string dtString, string dateFormat)
  {
    DateTime dt = IsDate.MinAspValue; ;
    try
    {
      DateTimeFormatInfo dfi = new DateTimeFormatInfo();

      dfi.ShortDatePattern = dateFormat;

      dt = DateTime.ParseExact(dtString, dateFormat, dfi);
    }
    catch { }

    return dt;
  }

  public static string GetFormattedDate(DateTime dt, string dateFormat, bool convertToUtc)
  {
    string return_date = string.Empty;
    try
    {
      // DateTime.MinValue stands for "no date" and prints as MinAspValue.
      if (dt == DateTime.MinValue)
      {
        dt = IsDate.MinAspValue;
      }

      DateTimeFormatInfo dfi = new DateTimeFormatInfo();
      dfi.ShortDatePattern = dateFormat;

      if (convertToUtc)
        dt = DateTimeHelper.LocalToRemote(ref dt);

      // "G" combines dfi's ShortDatePattern, set to dateFormat above, with the default long time
      // pattern of a new DateTimeFormatInfo.
      return_date = dt.ToString("G", dfi);
    }
    catch { }

    return return_date;
  }

  public static DateTime MinSqlValue { get => new DateTime(1753, 1, 1); }
  public static DateTime MinCOMValue { get => new DateTime(1899, 12, 30); }
  public static DateTime MinAspValue { get => new DateTime(1901, 01, 01); }
}
