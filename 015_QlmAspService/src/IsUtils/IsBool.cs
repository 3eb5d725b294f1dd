namespace IsUtils
{
    using System;
    using System.IO;
#pragma warning disable S112 // General exceptions should never be thrown    // System.Security.Cryptography namespace provides cryptographic services that are used to protect data and assemblies. Encryption makes data unreadable by anyone except those who have the key to decrypt the data.
    using System.Security.Cryptography;

    using System.Security;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using IsLogging;


    #region IsBool Class
  /// <summary>
  /// IsBool: a three-way Boolean used to detect unset, false and true values.
  /// </summary>
  public class IsBool
  {

  /// <summary>
  /// IsNotSet
  /// </summary>
    static public readonly IsBool
    IsNotSet = new ((int)0);
  /// <summary>
  /// IsFalse
  /// </summary>
    static public readonly IsBool
    IsFalse = new ((int)-1);

  /// <summary>
  /// IsTrue
  /// </summary>
    static public readonly IsBool
    IsTrue = new ((int)1);


    /// <summary>
    /// Boolean mapping
    /// </summary>
    protected int value;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="value">Boolean</param>
    public IsBool ( int value ) { this.value = value; }

    /// <summary>
    /// implicit cast from IsBool to bool
    /// </summary>
    /// <param name="x">IsBool value</param>
    /// <returns>IsFalse if false otherwise IsTrue</returns>
    static public implicit operator IsBool (bool x)
    {
      // Maps only to IsTrue or IsFalse; IsNotSet is never produced from a bool.
      return (x==false) ? IsFalse : IsTrue;
    }

    /// <summary>
    /// explicit cast from IsBool to bool
    /// </summary>
    /// <param name="x">IsBool value</param>
    /// <returns>True if IsTrue otherwise False</returns>
    static public explicit operator bool ( IsBool x ) { if (x.value==0) return false; return x.value > 0; }

    /// <summary>
    /// explicit cast from IsBool to int
    /// </summary>
    /// <param name="x">IsBool value</param>
    /// <returns>int value</returns>
    static public explicit operator System.Int32 ( IsBool x ) { return x.value; }

    /// <summary>
    /// bit-wise equal operator for IsBool
    /// </summary>
    /// <param name="x">left operand</param>
    /// <param name="y">right operand</param>
    /// <returns></returns>
    static public bool operator == ( IsBool x, IsBool y ) { return ReferenceEquals(x, y) || (x is not null && y is not null && x.value == y.value); }

    /// <summary>
    /// bit-wise not-equal operator for IsBool
    /// </summary>
    /// <param name="x">left operand</param>
    /// <param name="y">right operand</param>
    /// <returns></returns>
    static public bool operator != ( IsBool x, IsBool y ) { return !(x==y); }

    /// <summary>
    /// logical NOT operator
    /// </summary>
    /// <param name="x">oprand</param>
    /// <returns></returns>
    static public IsBool operator ! ( IsBool x ) { return new IsBool(value: -x.value); }

    /// <summary>
    /// logical AND operator
    /// </summary>
    /// <param name="x">left operand</param>
    /// <param name="y">right operand</param>
    /// <returns>the smaller value of IsBool.IsFalse, IsBool.IsNotSet, and IsBool.IsTrue.</returns>
    static public IsBool operator & ( IsBool x, IsBool y ) { return new IsBool(value: x.value < y.value ? x.value : y.value); }

    /// <summary>
    /// logical OR operator
    /// </summary>
    /// <param name="x">left operand</param>
    /// <param name="y">right operand</param>
    /// <returns>the larger value of IsBool.IsFalse, IsBool.IsNotSet, and IsBool.IsTrue.</returns>
    static public IsBool operator | ( IsBool x, IsBool y ) { return new IsBool(value: x.value > y.value ? x.value : y.value); }

    /// <summary>
    /// implicit cast from IsBool to Boolean
    /// </summary>
    /// <param name="x">operand</param>
    /// <returns>False for IsBool.IsFalse or IsBool.IsNotSet, true for IsBool.IsTrue</returns>
    static public bool operator true ( IsBool x ) { return x.value > 0; }

    /// <summary>
    /// explicit cast to Boolean
    /// </summary>
    /// <param name="x"></param>
    /// <returns>True for IsBool.IsFalse, false otherwise</returns>
    static public bool operator false ( IsBool x ) { return x.value < 0; }

    /// <summary>
    /// implicit cast from IsBool to string
    /// </summary>
    /// <param name="x">IsBool value</param>
    /// <returns>"False", "Unset", or "True"</returns>
    static public implicit operator System.String (IsBool x)
    {
      return x.value > 0 ? "True" : x.value < 0 ? "False" : "Unset";
    }

    /// <summary>
    /// Overriden to allow equality operators.
    /// </summary>
    /// <param name="o">the object to test for equality</param>
    /// <returns>True if objects are IsBool with equal value; false otherwise.</returns>
    public override bool Equals (object o)
    {
      try
      {
#pragma warning disable
        // The cast throws for any object that is not an IsBool, and the catch turns that into
        // false. A null argument is not equal.
        return this==(IsBool)o; // may through Exception if o not convertibel to IsBool
#pragma warning restore
      }
#pragma warning disable
      catch { return false; }
#pragma warning restore
    }

    /// <summary>
    /// Overriden to allow equality operators.
    /// </summary>
    /// <returns>the IsBool value</returns>
    public override int GetHashCode ()
    {
      // Equal values give equal hashes, which matches Equals.
      return value;
    }
    /// <summary>
    /// Provide readable output text
    /// </summary>
    /// <returns></returns>
    public override System.String ToString()
    {
      switch (value)
      {
        case -1: return "False";
        case 0: return "Unset";
        case +1: return "True";
        default:
#pragma warning disable
          // Only the values -1, 0 and 1 have names. Other values from the public constructor, or
          // from the & and | operators on them, throw here.
          throw new IndexOutOfRangeException();
#pragma warning restore
      }
    }
    /// <summary>
    /// Convert string values to IsBool
    /// </summary>
    /// <param name="val">string to convert to IsBool</param>
    /// <returns>IsBool.IsTrue if match for 'true' or 'T'.  IsBool.IsFalse if match for 'false' or 'F'.  Otherwise, IsBool.IsNotSet</returns>
    public static IsBool ConvertToIsBool ( string val )
    {
      // The comparison ignores case. Anything else, including null or an empty string, maps to
      // IsNotSet.
      if (string.Compare(val, "true", true) == 0 ||
           string.Compare(val, "T", true) == 0)
        return IsBool.IsTrue;
      if (string.Compare(val, "false", true) == 0 ||
          string.Compare(val, "F", true) == 0)
        return IsBool.IsFalse;
      return IsBool.IsNotSet;
    }
  }
    #endregion IsBool Class

    #region IsCrypt Class - encryption library
    /// <summary>
    /// Defines an encryption and decryption scheme.
    /// </summary>
    public class IsCrypt
    {
        const string CClassName = "IsCrypt";

     /// <summary>
    /// Constructor
    /// </summary>
    public IsCrypt ()
    {
    }
    /// <summary>
    /// AES Encrypt
    /// </summary>
    /// <param name="clearData">clear byte array to encrypt</param>
    /// <param name="Key">enryption key</param>
    /// <param name="IV">initialization vector</param>
    /// <returns></returns>
    public static byte[] Encrypt ( byte[] clearData, byte[] Key, byte[] IV )
        {
            var ms = new MemoryStream();
            using var alg = Aes.Create ();
            // Aes accepts only 16, 24 or 32-byte keys and a 16-byte IV; other lengths throw.
            alg.Key = Key;
            alg.IV = IV;
            using var encryptor = alg.CreateEncryptor();
            using var cs = new CryptoStream( ms, encryptor, CryptoStreamMode.Write );
            cs.Write( clearData, 0, clearData.Length );
            // Closing the stream flushes the final padded block. Reading ms before Close would
            // drop that block. Output length is the input length rounded up to the next multiple
            // of 16 bytes.
            cs.Close();
            return ms.ToArray ();
        }
    /// <summary>
    /// AES Decrypt
    /// </summary>
    /// <param name="cipherData">cipher text to decrypt</param>
    /// <param name="Key">encryption key</param>
    /// <param name="IV">initialization vector</param>
    /// <returns></returns>
    public static byte[] Decrypt ( byte[] cipherData, byte[] Key, byte[] IV )
        {
            byte[] result = null;
            try
            {
                var ms = new MemoryStream();
                var alg = Aes.Create();
                alg.Key = Key;
                alg.IV = IV;
                var cs = new CryptoStream( ms, alg.CreateDecryptor(), CryptoStreamMode.Write );
                // With a wrong key or IV, or truncated cipher data, the padding check usually
                // fails when the stream is closed, not during Write.
                cs.Write( cipherData, 0, cipherData.Length );
                cs.Close();
                result = ms.ToArray ();
            }
      catch (Exception ex)
      {
        if (IsApp.m_evtLog != null)
          IsEvtLog.WriteError(IsApp.m_evtLog, ex, 10, $"{CClassName}.{nameof(Decrypt)}");
        // Rethrowing the caught variable resets the stack trace to this method. The error is
        // logged only when the application event log has been set up.
        throw ex;
      }

            return result;
        }
    /// <summary>
    /// Convert a secure string to a string.
    /// </summary>
    /// <param name="ss">secure string to convert to string</param>
    /// <returns>string value</returns>
    public static System.String SecureStringToString ( SecureString ss )
    {
      string strOut = string.Empty;
      IntPtr bstr = IntPtr.Zero;
      try
      {
        // Any failure, including a null SecureString, yields an empty string.
        bstr = System.Runtime.InteropServices.Marshal.SecureStringToBSTR (ss);
        strOut = System.Runtime.InteropServices.Marshal.PtrToStringAuto (bstr);
      }
      catch
      {
        strOut = "";
      }
      finally
      {
        if (bstr != IntPtr.Zero)
          System.Runtime.InteropServices.Marshal.ZeroFreeBSTR (bstr);
      }
      return strOut;
    }

    /// <summary>
    /// Convert a string to a SecureString.
    /// </summary>
    /// <param name="s">string to convert</param>
    /// <returns>SecureString converted text</returns>
    public static SecureString StringToSecureString(System.String s)
    {
      char[] charArray;

      // Create a new instance of a SecureString.
      var result = new SecureString();

      // For each character in the input string, append the character to SecureString.
      charArray = s.ToCharArray();
      // A null input throws NullReferenceException at ToCharArray.
      for (int index = 0; index < charArray.Length; index++)
        result.AppendChar(charArray[index]);
      return result;
    }
   /// <summary>
    /// return the string used for various AES encryptions.
    /// </summary>
    /// <returns></returns>
    public static string GetStuffString()
    {
      return "<aes-passphrase-placeholder>";
    }

    }
    #endregion IsCrypt Class
    #region IsDate Class - library for conversion and formatting
    /// <summary>
    /// Time zone adjusting date conversion and formatting
    /// </summary>
    public class IsDate
    {
/// <summary>
/// min date for T-SQL datetime
/// </summary>
    static public System.DateTime MinSqlValue { get; } = new System.DateTime(1753, 1, 1);
/// <summary>
/// min date for COM (OLE Automation) dates
/// </summary>
    static public System.DateTime MinCOMValue { get; } = new System.DateTime(1899, 12, 30);
/// <summary>
/// min date for ASP .NET
/// </summary>
    static public System.DateTime MinAspValue { get; } = new System.DateTime(1901, 1, 1);

/// <summary>
/// Given a UTC camparable date, create local datetime
/// </summary>
/// <param name="dt">Utc Date</param>
/// <returns>Localized date</returns>
public static System.DateTime UtcToLocal(System.DateTime dt)
{
 CultureInfo provider = CultureInfo.InvariantCulture;
 string format = "M/d/yyyy h:mm:ss tt";  // to account for 2 digit day and months without leading zeros
 // The date is printed without its Kind and parsed back as universal. ParseExact then returns it
 // converted to local time with Kind Local. The format drops fractional seconds, so the result is
 // truncated to whole seconds.
 return DateTime.ParseExact(dt.ToString(format, provider), format, provider, DateTimeStyles.AssumeUniversal);
} // UtcToLocal
/// <summary>
/// convert localized date to Utc
/// </summary>
/// <param name="localDate">Local datetime to convert</param>
/// <returns>UTC comparable date</returns>
public static System.DateTime LocalToUtc(System.String localDate)
{
 CultureInfo provider = CultureInfo.InvariantCulture;
 string format = "M/d/yyyy h:mm:ss tt"; // to account for 2 digit day and months without leading zeros
 // The input is read as local time and converted to a Utc-kind value. It must match
 // "M/d/yyyy h:mm:ss tt" exactly in the invariant culture, for example "3/7/2024 1:05:09 PM";
 // any other shape throws FormatException.
 return DateTime.ParseExact(localDate, format, provider, DateTimeStyles.AssumeLocal | DateTimeStyles.AdjustToUniversal);
} // LocalToUtc
/// <summary>
/// remove the time portion of the datetime
/// </summary>
/// <param name="dt">date to trim</param>
/// <returns></returns>
public static System.DateTime DatePartOnly(System.DateTime dt)
  {
    return new System.DateTime (dt.Year, dt.Month, dt.Day);
  }
/// <summary>
/// Compare two dates and return the number of days between them
/// </summary>
/// <param name="dt1">first date</param>
/// <param name="dt2">second date</param>
/// <returns>number of days between the date</returns>
public static System.Double CompareDays (System.DateTime dt1, System.DateTime dt2)
{
  // strip away the time portion of the dates
  System.DateTime d1 = IsDate.DatePartOnly (dt1);
  System.DateTime d2 = IsDate.DatePartOnly (dt2);
  var ts = d2 - d1;
  // Both dates are truncated to midnight, so the result is always a whole number. It is negative
  // when dt2 falls before dt1.
  return ts.TotalDays;
}
/// <summary>
/// returns a date adjusted by adding the given number of days to the UTC converted datetime
/// </summary>
/// <param name="dt"></param>
/// <param name="days"></param>
/// <param name="timezoneOffset"></param>
/// <returns></returns>
public static System.DateTime AddDays (System.DateTime dt, System.Int32 days, int timezoneOffset)
{
  System.DateTime locDate;
  // The offset is in whole hours. The adjusted day is pinned to 23:59:59 UTC, so the result is the
  // last second of that day shifted by the given number of days. Negative days move it backwards.
  System.DateTime utcDate = dt.AddHours (timezoneOffset);
  utcDate = new System.DateTime (utcDate.Year, utcDate.Month, utcDate.Day, 23, 59, 59, System.DateTimeKind.Utc);
  locDate = utcDate.AddDays (days);
  return locDate;
}
/// <summary>
/// Professional ParseDate method.
/// Converts a string to a DateTime object; returns the current time if the string cannot be parsed.
/// </summary>
/// <param name="dtString"></param>
/// <param name="dateFormat"></param>
/// <returns></returns>
    public static System.DateTime ParseDate(string dtString, string dateFormat)
    {
      // If parsing fails, the current local time is returned instead of an exception. Callers
      // cannot tell a failed parse from a real value.
      DateTime result = DateTime.Now;
      try
      {
        var dtOut = new DateTimeFormatInfo ();
#pragma warning disable
        dtOut.ShortDatePattern = dateFormat;
        result = DateTime.ParseExact (dtString, dateFormat, dtOut);
#pragma warning restore
      }
#pragma warning disable
      catch {}
#pragma warning restore
      return result;
    }
    /// <summary>
    /// Formats dates with the given format, with the option to convert to UTC or Local time
    /// </summary>
    /// <param name="dt"></param>
    /// <param name="dateFormat"></param>
    /// <param name="convertToUtc"></param>
    /// <returns></returns>
    public static string GetFormattedDate(DateTime dt, string dateFormat, bool convertToUtc)
    {
      string result = string.Empty;
      try
      {
        if (dt == DateTime.MinValue)
          dt = DateTime.Now;

        var dateFormatProvider = new DateTimeFormatInfo();

        dateFormatProvider.ShortDatePattern = dateFormat;
        if (convertToUtc)
          dt = dt.ToUniversalTime();

        result = dt.ToString("g", dateFormatProvider);
      } catch
      {
      }
      // Returns an empty string when formatting throws. A DateTime.MinValue input is replaced by
      // the current local time before conversion. The "g" pattern combines the supplied
      // ShortDatePattern with the provider's default short time pattern.
      return result;
    }
    }
    #endregion IsDate Class
    #region IsLicenseUtils Class

    public class LicenseUtils
    {

    /// <summary>
    /// splits the license key into groups of the given size with the '-' char as a delimiter
    /// </summary>
    /// <param name="strKey"></param>
    /// <param name="licenseKeyFormatGroupSize"></param>
    /// <param name="licenseKeyFormatMaxGroupSize"></param>
    /// <returns></returns>
    public static string FormatLicenseKey(string strKey, int licenseKeyFormatGroupSize, int licenseKeyFormatMaxGroupSize)
    {
      int lenExtra = 0,
        lenMax = 0;
      string licKey = string.Empty,
       splitStr;

      try
      {
        // A key that already holds a dash is taken as formatted and returned unchanged. Because of
        // this, the Replace below never finds a dash.
        if (strKey.Contains("-"))
          return strKey;

        if (licenseKeyFormatGroupSize == 0)
        {
          strKey = strKey.Replace("-", "");
          return strKey;
        }

        int licLength = strKey.Length;

        // Worked example: a 22-character key with group size 5 and a max group size above 5 gives
        // lenExtra 2 and lenMax 22-5-2=15. Groups of 5 are emitted for i=0, 5 and 10. At i=15 the
        // remaining 7 characters form one longer final group. With a max group size not above 5,
        // lenMax is 20, so the last group has only 2 characters.
        lenExtra = licLength % licenseKeyFormatGroupSize;
        if (licenseKeyFormatMaxGroupSize > licenseKeyFormatGroupSize)
        {
          lenMax = licLength - licenseKeyFormatGroupSize - lenExtra;
        }
        else
        {
          lenMax = licLength - lenExtra;
        }

        int i = 0;

        while (i < licLength)
        {
          if (i < lenMax)
          {
            splitStr = strKey.Substring(i, licenseKeyFormatGroupSize);
            splitStr += "-";
          }
          else
          {
            splitStr = strKey.Substring(i);
            // The tail group takes every remaining character, so the extra step pushes i past
            // licLength and the loop ends after this pass.
            i += licenseKeyFormatGroupSize;
          }
          licKey += splitStr;
          i += licenseKeyFormatGroupSize;
        }

        // Removes the trailing delimiter that follows a full group when no tail group is left, as
        // with a length that is an exact multiple when lenMax equals licLength.
        licKey = licKey.TrimEnd('-');

      } catch
      {
      }
      // Any exception, such as a null key, is swallowed and an empty string is returned.
      return licKey;
    }

    /// <summary>
    /// Convert a string to a SecureString.
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static SecureString StringToSecureString(System.String s)
    {
      char[] charArray;

      // Create a new instance of a SecureString.
      var result = new SecureString();

      // For each character in the input string, append the character to SecureString.
      charArray = s.ToCharArray();
      for (int index = 0; index < charArray.Length; index++)
        result.AppendChar(charArray[index]);

      // Mark object as write-protect and return write-protected SecureString.
      result.MakeReadOnly();
      return result;
    }
 /// <summary>
 /// Convert a secure string to a string.
 /// </summary>
 /// <param name="value"></param>
 /// <returns></returns>
    public static System.String SecureStringToString(SecureString value)
    {
      var valuePtr = IntPtr.Zero;
      try
      {
        valuePtr = Marshal.SecureStringToGlobalAllocUnicode(value);
        return Marshal.PtrToStringUni(valuePtr);
      }
      finally
      {
        // The unmanaged copy is zeroed and freed even when conversion throws.
        Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
      }
    } // SecureStringToString
/// <summary>
/// AppendIndex
/// </summary>
/// <param name="filePath"></param>
/// <param name="index"></param>
/// <returns></returns>
    public static string InsertIndexBeforeExtension(string filePath, int index)
    {
      string path, extension, fileName, indexString, newFileName;

      path = System.IO.Path.GetDirectoryName(filePath);
      fileName = System.IO.Path.GetFileName(filePath); ;
      extension = System.IO.Path.GetExtension(filePath);
      indexString = System.Convert.ToString(index);
      // Worked example: "C:\logs\a.txt" with index 2 becomes "C:\logs\a (2).txt". A name without
      // an extension simply gets " (2)" appended.
      newFileName = System.IO.Path.GetFileNameWithoutExtension(fileName) + " (" + indexString + ")" + extension;

      // For a root path GetDirectoryName returns null, and Combine then throws.
      return System.IO.Path.Combine(path, newFileName);
    } // InsertIndexBeforeExtension
  } // class LicenseUtils
  #endregion IsLicenseUtils Class

} // namespace IsUtils
