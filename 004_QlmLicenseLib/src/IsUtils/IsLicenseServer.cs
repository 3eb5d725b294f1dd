using System;
using System.Linq;
using System.Globalization;
using System.Threading;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Security;

namespace IsUtils
{
    /// <summary>
    /// Date Utility class for date related operations. Contains methods
    /// for date conversion between local and UTC time and a few additional 
    /// utility methods. All dates are handled in the server.
    /// </summary>
    public class IsDate
    {
        /// <summary>
        /// Returns a date in local time from a UTC date
        /// </summary>
        /// <returns>DateTime</returns>
        public static DateTime UtcToLocal(DateTime dt)
        {
            CultureInfo ci = new CultureInfo("en-US");
            string strDateTimeFormat;

            strDateTimeFormat = "M/d/yyyy h:mm:ss tt";
            // This changes the culture of the calling thread until the method returns.
            CultureInfo prevCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = ci;
            try
            {
                // The string round trip drops fractions of a second. AssumeUniversal reads the text as
                // UTC and hands back the result converted to local time.
                return (DateTime.ParseExact(dt.ToString(strDateTimeFormat), strDateTimeFormat, ci.DateTimeFormat, DateTimeStyles.AssumeUniversal));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = prevCulture;
            }
        }

        /// <summary>
        /// Returns a date in UTC time from a local date
        /// </summary>
        /// <returns>DateTime</returns>
        public static DateTime LocalToUtc(string localDate)
        {
            CultureInfo ci = new CultureInfo("en-US");
            string strDateTimeFormat;

            strDateTimeFormat = "M/d/yyyy h:mm:ss tt";
            // The text must match the pattern exactly, for example "1/5/2003 3:04:05 PM". With no
            // offset in it, the text is read as local time and the result is converted to UTC.
            return (DateTime.ParseExact(localDate, strDateTimeFormat, ci.DateTimeFormat, DateTimeStyles.AssumeLocal | DateTimeStyles.AdjustToUniversal));
        }

        /// <summary>
        /// Extracts only the date part from a DateTime
        /// </summary>
        /// <returns>Datetime</returns>
        public static DateTime DatePartOnly(DateTime dt)
        {
            return new DateTime(dt.Year, dt.Month, dt.Day);
        }
        
        /// <summary>
        /// Returns number of days between 2 dates (without including time
        /// portion in the calculations)
        /// </summary>
        /// <returns>double</returns>
        public static double CompareDays(DateTime dt1, DateTime dt2)
        {
            DateTime 
                dtDateOnly1 = IsDate.DatePartOnly(dt1);

            // The result is positive when dt2 is later than dt1, and it is always a whole number
            // because both times are cut to midnight. The DateTimeKind of the inputs is not taken
            // into account.
            return IsDate.DatePartOnly(dt2).Subtract(dtDateOnly1).TotalDays;
        }
        
        /// <summary>
        /// Add number of days to a date and make sure that time of the new 
        /// date is set to end of day (adjusted for current timezone) - 
        /// Useful to set end of interval - for example month from Jan-2003 to 
        /// Jan-2003 is same as Jan-01-2003 12:00:00 to Jan-302003 23:59:59 
        /// Note: time is assumed to be in UTC.
        /// </summary>
        /// <returns>DateTime</returns>
        public static DateTime AddDays(DateTime dt, int days, int timezoneOffset)
        {       
            DateTime 
                dtReturn, 
                tmp;

            // Example: 2003-01-30 22:00 UTC with offset 3 becomes 2003-01-31 01:00, so the end of
            // that day, 2003-01-31 23:59:59 UTC, is the base before the days are added.
            tmp = dt.AddHours((double)timezoneOffset);
            dtReturn = new DateTime(tmp.Year, tmp.Month, tmp.Day, 23, 59, 59, DateTimeKind.Utc);
            dtReturn = dtReturn.AddDays((double)days);

            return dtReturn;
        }

        /// <summary>
        /// Parse a string into a date object. Invalid date formats or strings
        /// will return minimum SQL allowed date value - 1/1/1753. UTC
        /// dates are changed to local dates depending on local timezone.
        /// </summary>
        /// <returns>DateTime</returns>
        public static DateTime ParseDate(String dtString, String dateFormat)
        {
            DateTime dt = IsDate.MinSqlValue;


            try
            {
                DateTimeFormatInfo dtInfo = new DateTimeFormatInfo();

                dtInfo.ShortDatePattern = dateFormat;
                // Only dateFormat decides the parse. A mismatch or a null string is caught and
                // returns MinSqlValue.
                dt = DateTime.ParseExact(dtString, dateFormat, dtInfo);
            }
            catch
            {
            }

            return (dt);
        }

        /// <summary>
        /// Formats a date given a date format. Invalid date formats or 
        /// strings will return an empty string. Local dates are changed to 
        /// UTC dates if convertToUtc is set to true.
        /// </summary>
        /// <returns>string</returns>
        public static string GetFormattedDate(DateTime dt, string dateFormat, bool convertToUtc)
        {
            string dtString = string.Empty;
            
            
            try
            {
                // DateTime.MinValue is replaced before any UTC conversion, so it is always written
                // as 1753-01-01.
                if (dt == DateTime.MinValue)
                {
                    dt = IsDate.MinSqlValue;
                }
            
                DateTimeFormatInfo dtInfo = new DateTimeFormatInfo();
                dtInfo.ShortDatePattern = dateFormat;

                if (convertToUtc == true)
                {
                    dt = dt.ToUniversalTime();
                }

                // The "s" sortable pattern fixes the output layout, so the ShortDatePattern set
                // above does not change the text.
                dtString = dt.ToString("s", dtInfo);
            }
            catch
            {
            }

            return (dtString);
        }

        #region Properties
        /// <summary>
        /// Gets the min value for a date in SQL
        /// </summary>
        /// <returns>DateTime</returns>
        public static DateTime MinSqlValue
        {
            get {return(IsDate.minSqlValue);}
        }
        
        /// <summary>
        /// Gets the min value for a date in COM
        /// </summary>
        /// <returns>DateTime</returns>
        public static DateTime MinCOMValue
        {
            get {return(IsDate.minComValue);}
        }
        
        /// <summary>
        /// Gets the min value for a date in ASP
        /// </summary>
        /// <returns>DateTime</returns>
        public static DateTime MinAspValue
        {
            get {return(IsDate.minAspValue);}
        }
        #endregion
        
        #region Privates
        private static DateTime minSqlValue = new DateTime(1753, 1, 1);
        private static DateTime minComValue = new DateTime(1899, 12, 30);
        private static DateTime minAspValue = new DateTime(1901, 1, 1);
        #endregion
    }

    /// <summary>
    /// License Key Utility class. Contains methods for manipulating a license key and
    /// marshalling a license to string and viceversa. 
    /// </summary>
    public class LicenseUtils
    {   
        /// <summary>
        /// Formats a license key into groups separated by dashes
        /// </summary>
        /// <returns>string</returns>
        public static string FormatLicenseKey(string strKey, int licenseKeyFormatGroupSize, int licenseKeyFormatMaxGroupSize)
        {
            int 
                i, 
                totalLen, 
                remainder, 
                showLen = 0;
            string 
                retKey = string.Empty;

            try
            {
				// A key that already holds any dash is returned as it is, without checking the
				// group sizes.
				if (strKey.Contains("-"))
				{	
					// Key is already formatted.
					return (strKey);
				}
			
                if (licenseKeyFormatGroupSize == 0)
                {
                    return (strKey);
                }

                totalLen = strKey.Length;
                remainder = totalLen % licenseKeyFormatGroupSize;

                if (licenseKeyFormatMaxGroupSize > licenseKeyFormatGroupSize)
                {
                    // The last group also takes the remainder.
                    showLen = totalLen - licenseKeyFormatGroupSize - remainder;
                }
                else
                {
                    // With the same key and max group size 4 or less, showLen is 8 and the result
                    // is "ABCD-EFGH-IJ".
                    showLen = totalLen - remainder;
                }

                for (i = 0; i < totalLen; ) 
                {
                    if (i < showLen)
                    {
                        retKey = retKey + strKey.Substring(i, licenseKeyFormatGroupSize) + "-";
                    }
                    else
                    {
                        retKey = retKey + strKey.Substring(i);
                        // Together with the step below, this pushes i past totalLen so the loop
                        // stops once the tail has been appended.
                        i = i + licenseKeyFormatGroupSize;
                    }

                    i = i + licenseKeyFormatGroupSize;
                }

                // When the length divides evenly, for example 8 characters in groups of 4, the
                // loop ends right after a dash, and that trailing dash is removed here.
                retKey = retKey.TrimEnd('-');
            }
            catch
            {
            }

            return (retKey);
        }
        
        /// <summary>
        /// Converts a normal string into an equivalent secure string type
        /// </summary>
        /// <returns>SecureString</returns>
        public static SecureString StringToSecureString(string s)
        {
            SecureString 
                ss = new SecureString();
            char[] 
                charArray = s.ToCharArray();
            
            
            for (int idx = 0; idx < charArray.Length; idx++)
            {
                char c = charArray[idx];
                
                ss.AppendChar(c);
            }
            
            // Making the string read-only stops callers from appending to it. A null argument
            // throws at ToCharArray.
            ss.MakeReadOnly();
            
            return (ss);
        }    

        /// <summary>
        /// Converts secure string type into a normal unsecured string type
        /// </summary>
        /// <returns>string</returns>
        public static string SecureStringToString(SecureString value)
        {
            IntPtr 
                ptr = IntPtr.Zero;
            
            
            try 
            {
                ptr = Marshal.SecureStringToGlobalAllocUnicode(value);

                return Marshal.PtrToStringUni(ptr);
            } 
            finally 
            {
                // This runs even if the copy fails, and the unmanaged buffer is zeroed before it
                // is freed.
                Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }
        }
        
        /// <summary>
        /// Inserts a new index before the file extension (example: file.ext
        /// with index 6 becomes file-0006.ext)
        /// </summary>
        /// <returns>string</returns>
        public static string InsertIndexBeforeExtension(string filePath, int index)
        {
            string   
                path = System.IO.Path.GetDirectoryName(filePath),
                fileName = System.IO.Path.GetFileNameWithoutExtension(filePath),
                ext = System.IO.Path.GetExtension(filePath),
                indexAsStr = index.ToString("000#");
            string
                newFileName = fileName + "-" + indexAsStr + ext;
            
            
            return (System.IO.Path.Combine(path, newFileName));
        }    
    }
}
