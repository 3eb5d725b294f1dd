namespace IsUtils
{
	using System;
	using System.Globalization;

	public class IsDate
	{
		/// <summary>
		/// Round-tripping through a seconds-precision string drops milliseconds. The value is read as UTC and returned as
		/// local time.
		/// </summary>
		public static DateTime UtcToLocal(DateTime dt)
		{
			CultureInfo ci = new CultureInfo("de-DE");
			string dateFormat = "dd.MM.yyyy HH:mm:ss";
			return DateTime.ParseExact(dt.ToString(dateFormat, ci), dateFormat,
				ci.DateTimeFormat, DateTimeStyles.AssumeUniversal);
		}

		/// <summary>
		/// Expects "dd.MM.yyyy HH:mm:ss", e.g. "31.12.2020 23:00:00". The value is taken as local
		/// time and returned as UTC. Wrong format throws FormatException.
		/// </summary>
		public static DateTime LocalToUtc(string localDate)
		{
			CultureInfo ci = new CultureInfo("de-DE");
			string dateFormat = "dd.MM.yyyy HH:mm:ss";
			return DateTime.ParseExact(localDate, dateFormat,
				ci.DateTimeFormat, DateTimeStyles.AssumeLocal | DateTimeStyles.AdjustToUniversal);
		}

		public static DateTime DatePartOnly(DateTime dt)
		{
			return new DateTime(dt.Year, dt.Month, dt.Day);
		}

		/**
		 * CompareDays
		 * -----------
		 * Returns the number of days between two dates
		 */
		public static double CompareDays(DateTime dt1, DateTime dt2)
		{
			// Both sides go to UTC first, so mixed Kinds compare on one scale. The result is
			// negative when dt2 is earlier.
			DateTime dt1Date = dt1.ToUniversalTime();
			TimeSpan dt = dt2.ToUniversalTime() - dt1Date;
			return dt.TotalDays;
		}

		/**
		 * AddDays
		 * -------
		 * This function adds a number of days and returns end of day time
		 */
		public static DateTime AddDays(DateTime dt, int days,
			int timezoneOffset)
		{
			DateTime newDate = default(DateTime);
			// timezoneOffset is in minutes and moves dt to the caller's day before the day is
			// truncated.
			DateTime adjustedDt = dt.AddMinutes(timezoneOffset);
			// E.g. 10:00 plus 120 minutes, days 3 gives 23:59:59 UTC on the third day after.
			newDate = new DateTime(adjustedDt.Year,
				adjustedDt.Month, adjustedDt.Day, 23, 59, 59, DateTimeKind.Utc);
			newDate = newDate.AddDays(days);
			return newDate;
		}

		public static System.DateTime MinSqlValue
		{
			get { return new DateTime(1753, 01, 01); }
		}

		public static System.DateTime MinCOMValue
		{
			get { return new DateTime(1899, 12, 30); }
		}

		public static System.DateTime MinAspValue
		{
			get { return new DateTime(1901, 01, 01); }
		}

		public static DateTime ParseDate(string dtString, string dateFormat)
		{
			// Unparseable input silently returns the current local time.
			DateTime dt = DateTime.Now;
			try
			{
				System.Globalization.DateTimeFormatInfo dfi =
					new System.Globalization.DateTimeFormatInfo();
				dfi.FullDateTimePattern = dateFormat;
				dt = DateTime.ParseExact(dtString, dateFormat, dfi);
			}
			catch { }
			return dt;
		}

		public static string GetFormattedDate(DateTime dt, string dateFormat, bool convertToUtc)
		{
			string formattedDate = string.Empty;
			try
			{
				// MinValue is treated as unset and replaced by now.
				if (dt.Equals(DateTime.MinValue))
					dt = System.DateTime.Now;
				System.Globalization.DateTimeFormatInfo dfi = new
					System.Globalization.DateTimeFormatInfo();
				dfi.FullDateTimePattern = dateFormat;
				if (convertToUtc)
					dt = dt.ToUniversalTime();
				// Output is always the fixed ISO-like pattern, and an empty string comes back on
				// error.
				formattedDate = dt.ToString("yyyy-MM-ddTHH:mm:ssZ", dfi);
			}
			catch
			{
			}
			return formattedDate;
		}
	}															
}
