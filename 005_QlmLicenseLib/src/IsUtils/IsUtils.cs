// vim: tabstop=4 shiftwidth=4 autoindent smartindent
using System;
using System.IO;
using System.Linq;
using System.Data.Common;
using System.Security.Cryptography;
namespace IsUtils
{
    public class IsBool
    {
        /// <summary>
        /// The three shared instances use the values -1, 0 and 1, so they order as false &lt; not
        /// set &lt; true; the &amp; and | operators below depend on this order.
        /// </summary>
        public static readonly IsBool IsNotSet = new IsBool(0);
        public static readonly IsBool IsFalse = new IsBool(-1);
        public static readonly IsBool IsTrue = new IsBool(1);
        protected int value;
        /// <summary>
        /// Any int is accepted. The comparison and logic operators only look at the sign, but
        /// ToString only handles -1, 0 and 1.
        /// </summary>
        public IsBool(int value)
        {
            this.value = value;
        }
        public static implicit operator IsBool(bool x)
        {
            return x == false ? IsFalse : IsTrue;
        }
        /// <summary>
        /// A not-set value converts to false, so the cast cannot tell false apart from not set.
        /// Compare against IsNotSet when that difference matters.
        /// </summary>
        public static explicit operator bool(IsBool x)
        {
            if (x.value == 0)
                return false;
            return x.value > 0;
        }
        public static explicit operator int(IsBool x)
        {
            return x.value;
        }
        public static bool operator ==(IsBool x, IsBool y)
        {
            return ReferenceEquals(x, y) || (x is not null && y is not null && x.value == y.value);
        }
        public static bool operator !=(IsBool x, IsBool y)
        {
            return !(x == y);
        }
        /// <summary>
        /// Negation flips the sign. True and false swap, and not set (0) stays not set.
        /// </summary>
        public static IsBool operator !(IsBool x)
        {
            return new IsBool(-x.value);
        }
        /// <summary>
        /// This is three-valued AND, done by taking the minimum. For example, IsTrue &amp; IsNotSet
        /// gives 0 (not set), and anything &amp; IsFalse gives -1.
        /// </summary>
        public static IsBool operator &(IsBool x, IsBool y)
        {
            return new IsBool(x.value < y.value ? x.value : y.value);
        }
        /// <summary>
        /// This is three-valued OR, done by taking the maximum. For example, IsFalse | IsNotSet
        /// gives 0, and anything | IsTrue gives 1.
        /// </summary>
        public static IsBool operator |(IsBool x, IsBool y)
        {
            return new IsBool(x.value > y.value ? x.value : y.value);
        }
        /// <summary>
        /// Together with operator false, this lets &amp;&amp; and || short-circuit. A not-set value
        /// is neither true nor false, so both sides get evaluated and combined with &amp; or |.
        /// </summary>
        public static bool operator true(IsBool x)
        {
            return x.value > 0;
        }
        public static bool operator false(IsBool x)
        {
            return x.value < 0;
        }
        /// <summary>
        /// The implicit string form is lower case ("true", "false", "null"), while ToString returns
        /// "True" and "False". Which text a caller gets depends on whether it converts implicitly
        /// or calls ToString.
        /// </summary>
        public static implicit operator string(IsBool x)
        {
            return (x.value > 0) ? "true" :
            (x.value < 0) ? "false" : "null";
        }
        public override bool Equals(object o)
        {
            // A non-IsBool argument throws inside the cast and is reported as not equal; null is
            // not equal.
            try
            {
                return (bool)(this == (IsBool)o);
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// The hash is the stored value itself, which keeps it consistent with the value-based ==.
        /// </summary>
        public override int GetHashCode()
        {
            return value;
        }
        public override string ToString()
        {
            switch (value)
            {
                case -1:
                    return "False";
                case 0:
                    return "null";
                case 1:
                    return "True";
                default:
                    throw new InvalidOperationException();
            }
        }
        public static IsBool ConvertToIsBool(string val)
        {
            // The comparisons ignore case, so "y", "TRUE" and "1" all give IsTrue. A null or
            // unrecognised string falls through to IsNotSet, because String.Compare orders null
            // without throwing.
            if ((String.Compare(val, "1", true) == 0) || (String.Compare(val, "Y", true) == 0) || (String.Compare(val, "true", true) == 0))
                return IsBool.IsTrue;

            if ((String.Compare(val, "N", true) == 0) || (String.Compare(val, "0", true) == 0) || (String.Compare(val, "false", true) == 0))
                return IsBool.IsFalse;

            return IsBool.IsNotSet;
        }
    }
    public partial class IsCrypt
    {
        const string cTag = "IsCrypt";
        /// <summary>
        /// Aes.Create defaults to CBC mode with PKCS7 padding, so the output is the input padded up
        /// to the next 16-byte multiple. A 20-byte input becomes 32 bytes, and a 16-byte input also
        /// becomes 32. Key must be 16, 24 or 32 bytes and IV 16 bytes, or the setters throw.
        /// </summary>
        public static byte[] Encrypt(byte[] clearData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            using Aes alg = Aes.Create();
            alg.Key = Key;
            alg.IV = IV;
            using ICryptoTransform encryptor = alg.CreateEncryptor();
            using CryptoStream cs = new CryptoStream(ms,
                encryptor, CryptoStreamMode.Write);
            cs.Write(clearData, 0, clearData.Length);
            // Closing the CryptoStream writes the final padded block. ms.ToArray is still valid on
            // the closed MemoryStream, so the full ciphertext is read after Close.
            cs.Close();
            byte[] cipherData = ms.ToArray();
            return cipherData;
        }
        /// <summary>
        /// Key and IV must match those given to Encrypt.
        /// </summary>
        public static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV)
        {
            byte[] clearData = null;

            try
            {
                MemoryStream ms = new MemoryStream();
                using Aes alg = Aes.Create();

                alg.Key = Key;
                alg.IV = IV;

                using ICryptoTransform decryptor = alg.CreateDecryptor();
                using CryptoStream cs = new CryptoStream(ms,
                    decryptor, CryptoStreamMode.Write);

                cs.Write(cipherData, 0, cipherData.Length);

                // The padding check happens at Close, so a wrong key or IV usually throws a
                // CryptographicException here rather than at Write.
                cs.Close();
                clearData = ms.ToArray();
            }
            catch (Exception ex)
            {
                // The failure is logged only when the application event log is set, with event
                // code 10 and this class's tag. It is then rethrown either way, so callers still
                // see the exception.
                if (IsApp.m_evtLog != null)
                    IsApp.m_evtLog.WriteException(ex, 10, cTag);
                throw ex;
            }
            return clearData;
        }
        /// <summary>
        /// The secret is copied into an unmanaged Unicode buffer and read back as a managed string.
        /// Any failure, such as a null argument, returns an empty string instead of throwing.
        /// </summary>
        public static string SecureStringToString(System.Security.SecureString ss)
        {
            string unmanagedString = string.Empty;
            IntPtr unmanagedPtr = IntPtr.Zero;
            try
            {
                unmanagedPtr = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(ss);
                unmanagedString = System.Runtime.InteropServices.Marshal.PtrToStringUni(unmanagedPtr);
            }
            catch
            {
                unmanagedString = "";
            }
            finally
            {
                // The buffer is zeroed before it is freed, so the plain text does not stay in
                // unmanaged memory. This is skipped if allocation never happened.
                if (unmanagedPtr != IntPtr.Zero)
                    System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(unmanagedPtr);
            }
            return unmanagedString;
        }
        /// <summary>
        /// Unlike the LicenseUtils version, the result is left writable. A null string throws from
        /// ToCharArray.
        /// </summary>
        public static System.Security.SecureString StringToSecureString(string s)
        {
            char[] charArray = s.ToCharArray();

            System.Security.SecureString ss = new System.Security.SecureString();
            for (int i = 0; i < charArray.Length; i++)
            {
                ss.AppendChar(charArray[i]);
            }
            return ss;
        }
    }
    public class IsDate
    {
        private static DateTime nMinSqlValue = new DateTime(1753, 1, 1);
        private static DateTime nMinCOMValue = new DateTime(1899, 12, 30);
        private static DateTime nMinAspValue = new DateTime(1901, 1, 1);

        public static DateTime UtcToLocal(DateTime dt)
        {
            string iDate = "en-US";
            System.Globalization.CultureInfo myCI = new System.Globalization.CultureInfo(iDate);
            String format = "";
            return DateTime.ParseExact(dt.ToString(format, myCI), format, myCI.DateTimeFormat,
                                         System.Globalization.DateTimeStyles.AssumeUniversal);
        }
        public static DateTime LocalToUtc(string localDate)
        {
            string iDate = "en-US";
            System.Globalization.CultureInfo myCI = new System.Globalization.CultureInfo(iDate);
            String format = "";
            return DateTime.ParseExact(localDate, format, myCI.DateTimeFormat,
                                         System.Globalization.DateTimeStyles.AssumeLocal | System.Globalization.DateTimeStyles.AdjustToUniversal);
        }
        /// <summary>
        /// Only the time of day is dropped, and the result's Kind is Unspecified whatever dt's Kind
        /// was.
        /// </summary>
        public static DateTime DatePartOnly(DateTime dt)
        {
            DateTime dtDatePartOnly = new DateTime(dt.Year, dt.Month, dt.Day);
            return dtDatePartOnly;
        }
        /// <summary>
        /// Only calendar days are counted. For example, 23:00 on one day and 01:00 the next day
        /// give 1.0 even though they are two hours apart. The result is negative when dt2 is the
        /// earlier day.
        /// </summary>
        public static double CompareDays(DateTime dt1, DateTime dt2)
        {
            DateTime dtDatePartOnlyFrom = IsDate.DatePartOnly(dt1);
            TimeSpan dtDateDiff = IsDate.DatePartOnly(dt2) - dtDatePartOnlyFrom;
            return dtDateDiff.TotalDays;
        }
        /// <summary>
        /// timezoneOffset is in minutes. The shifted time decides the day, the result is pinned to
        /// 23:59:59 of that day marked as UTC, and then days is added. For example, 22:30 with
        /// offset 120 becomes 00:30 the next day, so the result is the end of the next day plus
        /// days.
        /// </summary>
        public static DateTime AddDays(DateTime dt, int days, int timezoneOffset)
        {
            DateTime desiredTime = dt.AddMinutes(timezoneOffset);
            DateTime myDate = new DateTime(desiredTime.Year, desiredTime.Month, desiredTime.Day, 23, 59, 59,
                                                  DateTimeKind.Utc);
            myDate = myDate.AddDays(days);
            return myDate;
        }
        /// <summary>
        /// A new DateTimeFormatInfo is culture-independent, so only dateFormat decides what is
        /// accepted. A mismatch, a null input or a bad format gives DateTime.MinValue rather than
        /// an exception.
        /// </summary>
        public static DateTime ParseDate(string dtString, string dateFormat)
        {
            DateTime result = System.DateTime.MinValue;
            try
            {
                System.Globalization.DateTimeFormatInfo provider = new System.Globalization.DateTimeFormatInfo();
                provider.ShortDatePattern = dateFormat;
                result = DateTime.ParseExact(dtString, dateFormat, provider);
            }
            catch { }
            return result;
        }
        /// <summary>
        /// The "G" pattern is the short date pattern plus the long time pattern. Setting
        /// ShortDatePattern therefore makes dateFormat control the date part, while the time uses
        /// the invariant "HH:mm:ss". Any failure returns an empty string.
        /// </summary>
        public static string GetFormattedDate(DateTime dt, string dateFormat, Boolean convertToUtc)
        {
            string htmlDate = String.Empty;
            try
            {
                if (DateTime.Compare(dt, DateTime.MinValue) == 0)
                    dt = System.DateTime.MinValue;
                System.Globalization.DateTimeFormatInfo provider = new System.Globalization.DateTimeFormatInfo();
                provider.ShortDatePattern = dateFormat;
                // ToUniversalTime treats an Unspecified value as local time.
                if (convertToUtc)
                    dt = dt.ToUniversalTime();
                htmlDate = dt.ToString("G", provider);
            }
            catch { }

            return htmlDate;
        }
        public static DateTime MinSqlValue
        {
            get { return nMinSqlValue; }
        }
        public static DateTime MinCOMValue
        {
            get { return nMinCOMValue; }
        }
        public static DateTime MinAspValue
        {
            get { return nMinAspValue; }
        }
    }
    public class LicenseUtils
    {
        /// <summary>
        /// A key that already has dashes is returned unchanged. A group size of 0 returns the key
        /// as it is, which also avoids the modulo by zero below. A null key or any exception gives
        /// an empty string.
        /// </summary>
        public static string FormatLicenseKey(string strKey, int licenseKeyFormatGroupSize, int licenseKeyFormatMaxGroupSize)
        {
            string strFormattedKey = string.Empty;
            try
            {
                if (strKey.Contains("-"))
                    return strKey;

                if (licenseKeyFormatGroupSize == 0)
                {
                    strKey = strKey.Replace("-", "");
                    return strKey;
                }
                int strKeyLength = strKey.Length;
                // When the max group size is larger than the group size, the last group takes the
                // group plus the remainder. For example, length 10, group 4, max 5 gives remainder
                // 2 and divider 4, so the result is "ABCD-EFGHIJ". Otherwise divider is 8 and the
                // result is "ABCD-EFGH-IJ".
                int remainder = strKeyLength % licenseKeyFormatGroupSize;
                int divider;
                if (licenseKeyFormatMaxGroupSize > licenseKeyFormatGroupSize)
                {
                    divider = strKeyLength - licenseKeyFormatGroupSize - remainder;
                }
                else
                {
                    divider = strKeyLength - remainder;
                }
                string strGroupedPart;
                for (int index = 0; index < strKeyLength; index += licenseKeyFormatGroupSize)
                {
                    if (index >= divider)
                    {
                        strGroupedPart = strKey.Substring(index);
                        // The tail is shorter than two groups, so this extra step plus the loop's
                        // own step always moves index past the end and stops the loop after the
                        // tail.
                        index = index + licenseKeyFormatGroupSize;
                    }
                    else
                    {
                        strGroupedPart = strKey.Substring(index, licenseKeyFormatGroupSize);
                        strGroupedPart = strGroupedPart + "-";
                    }

                    strFormattedKey = strFormattedKey + strGroupedPart;
                }

                // This drops the dash left after the last full group when the key length divides
                // evenly into groups.
                strFormattedKey = strFormattedKey.TrimEnd('-');
            }
            catch { }
            return strFormattedKey;
        }
        public static System.Security.SecureString StringToSecureString(string s)
        {
            char[] charArray = s.ToCharArray();

            System.Security.SecureString ss = new System.Security.SecureString();
            for (int i = 0; i < charArray.Length; i++)
            {
                ss.AppendChar(charArray[i]);
            }
            // Making the string read-only means callers cannot append to or change it.
            ss.MakeReadOnly();
            return ss;
        }
        /// <summary>
        /// Exceptions are not caught here and reach the caller. The buffer is still zeroed and
        /// freed in finally.
        /// </summary>
        public static string SecureStringToString(System.Security.SecureString value)
        {
            IntPtr valuePtr = IntPtr.Zero;
            try
            {
                valuePtr = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(value);
                return System.Runtime.InteropServices.Marshal.PtrToStringUni(valuePtr);
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
            }
        }
        public static string InsertIndexBeforeExtension(string filePath, int index)
        {
            string baseDir = Path.GetDirectoryName(filePath);
            string originalFileName = Path.GetFileNameWithoutExtension(filePath);
            string extension = Path.GetExtension(filePath);
            // The index is padded to at least two digits: 3 becomes "03", and 123 stays "123".
            string strIndex = index.ToString("00");
            // The text " (" and the padded index go between the name and the extension. For
            // example, "report.pdf" with index 3 gives "report (03.pdf" inside the same directory.
            string newFileName = originalFileName + " (" + strIndex + extension;
            return Path.Combine(baseDir, newFileName);
        }
    }
}
