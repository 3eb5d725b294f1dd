/*
 * Converts and formats DateTime values. It shifts between UTC and local time by round-tripping
 * through fixed en-US text patterns, cuts times off to compare whole days, and builds end-of-day
 * UTC points. Text is parsed and printed with caller-given formats, and failures there are
 * answered with the current time or an empty string.
 */
using System;
using System.Globalization;

namespace IsUtils
{
    public class IsDate
    {
        private static readonly DateTime minSqlValue = new DateTime(1753, 1, 1);
        private static readonly DateTime minCOMValue = new DateTime(1899, 12, 30);
        private static readonly DateTime minAspValue = new DateTime(1901, 1, 1);

        public static DateTime UtcToLocal(DateTime dt) {
            string dateFormat = "yyyy-MM-dd HH:mm:ss";
            CultureInfo culture = new CultureInfo("en-US");
            // The value is printed without its Kind and re-read as UTC, which returns local time
            // and drops fractions of a second: 10:30:15.750 in a UTC+2 zone comes back as
            // 12:30:15.
            return DateTime.ParseExact(dt.ToString(dateFormat, culture), dateFormat, culture.DateTimeFormat, DateTimeStyles.AssumeUniversal);
        }

        public static DateTime LocalToUtc(string localDate) {
            string dateFormat = "MM-dd-yyyy HH:mm:ss";
            CultureInfo culture = new CultureInfo("en-US");
            // A mismatching string throws FormatException.
            return DateTime.ParseExact(localDate, dateFormat, culture.DateTimeFormat, DateTimeStyles.AssumeLocal | DateTimeStyles.AdjustToUniversal);
        }

        public static DateTime DatePartOnly(DateTime dt) {
            return new DateTime(dt.Year, dt.Month, dt.Day);
        }

        public static double CompareDays(DateTime dt1, DateTime dt2) {
            DateTime newDt1 = dt1.Date;
            // Both sides are cut to midnight, so the result is a whole number of days, positive
            // when dt2 is later; 23:59 on one day to 00:01 the next gives 1.
            TimeSpan diff = dt2.Date - newDt1;
            return diff.TotalDays;
        }

        public static DateTime AddDays(DateTime dt, int days, int timezoneOffset) {
            DateTime newDt;
            // The offset in hours moves dt into the caller's zone before the day is taken. For
            // example, 22:00 with offset 3 lands at 01:00 the next day, so the result is that
            // day's 23:59:59 UTC plus days.
            DateTime adjDt = dt.AddHours(timezoneOffset);
            newDt = new DateTime(adjDt.Year, adjDt.Month, adjDt.Day, 23, 59, 59, DateTimeKind.Utc);
            newDt = newDt.AddDays(days);
            return newDt;
        }

        public static DateTime MinSqlValue {
            get {
                return minSqlValue;
            }
        }

        public static DateTime MinCOMValue {
            get {
                return minCOMValue;
            }
        }

        public static DateTime MinAspValue {
            get {
                return minAspValue;
            }
        }

        public static DateTime ParseDate(string dtString, string dateFormat) {
            // A failed parse, including a null string, returns the current local time.
            DateTime dt = DateTime.Now;
            try {
                // A copy of the current culture's format object is changed, so the thread's
                // culture keeps its own pattern and a read-only culture does not throw.
                var culture = (DateTimeFormatInfo)System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.Clone();
                culture.ShortDatePattern = dateFormat;
                dt = DateTime.ParseExact(dtString, dateFormat, culture);
                return dt;
            } catch {
            }
            return dt;
        }

        public static string GetFormattedDate(DateTime dt, string dateFormat, bool convertToUtc) {
            string dtString = string.Empty;
            try {
                if (dt == DateTime.MinValue) {
                    // DateTime.MinValue is printed as the current time instead.
                    dt = DateTime.Now;
                }
                var culture = (DateTimeFormatInfo)System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.Clone();
                culture.ShortDatePattern = dateFormat;
                if (convertToUtc) {
                    dt = dt.ToUniversalTime();
                }
                // This fixed custom pattern does not read ShortDatePattern, so the text always has
                // this layout, and an Unspecified Kind was treated as local above.
                dtString = dt.ToString("yyyy-MM-dd HH:mm:ss", culture);
            } catch {
            }
            return dtString;
        }

    }
}
