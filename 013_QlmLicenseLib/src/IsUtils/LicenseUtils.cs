/*
 * Helpers for license keys: they insert dashes into keys, convert between string and SecureString,
 * and build numbered file names.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace IsUtils;

public class LicenseUtils
{
  /// <summary>
  /// Any failure, such as a null key, is swallowed and returns an empty string.
  /// </summary>
  public static string FormatLicenseKey(string strKey, int licenseKeyFormatGroupSize, int licenseKeyFormatMaxGroupSize)
  {
    int strHeadSize = 0, strTailSize = 0;
    string final = string.Empty;

    try
    {
      string strProcessedKey = strKey;
      // A key that already contains a dash is treated as formatted and returned unchanged.
      if (strKey.Contains("-"))
      {
        return strProcessedKey;
      }
      // If we want to leave the string as it was.. just strip the dashes.
      else if (licenseKeyFormatGroupSize == 0)
      {
        strProcessedKey = strKey.Replace("-", "");
        return strProcessedKey;
      }
      int strKeySize = strKey.Length;

      // The head holds the leftover characters that do not fill a whole group.
      strHeadSize = strKeySize % licenseKeyFormatGroupSize;

      // When the max group size is larger, the last group absorbs the leftover: length 10, group 4
      // and max 8 give tail 4, so the result is "ABCD-EFGHIJ".
      if (licenseKeyFormatMaxGroupSize > licenseKeyFormatGroupSize)
      {
        strTailSize = strKeySize - licenseKeyFormatGroupSize - strHeadSize;
      }
      else
      {
        strTailSize = strKeySize - strHeadSize;
      }

      for (int i = 0; i < strKeySize; i += licenseKeyFormatGroupSize)
      {
        string strPart;
        // Without a larger max, length 10 and group 4 give head 2 and tail 8, so the result is
        // "ABCD-EFGH-IJ".
        if (i < strTailSize)
        {
          strPart = strKey.Substring(i, licenseKeyFormatGroupSize);
          strPart = strPart + "-";
        }
        else
        {
          strPart = strKey.Substring(i, strKeySize - i);
          // Pushes i past the end so the remainder is appended once and the loop stops.
          i += licenseKeyFormatGroupSize;
        }
        final += strPart;
      }

      final = IsString.EnsureEnding(final, '-');
    }
    catch { }
    return final;
  }

  public static System.Security.SecureString StringToSecureString(string s)
  {
    char[] stringChars = s.ToCharArray();

    SecureString ss = new SecureString();

    for (int i = 0; i < stringChars.Length; i++)
    {
      char c = stringChars[i];
      ss.AppendChar(c);
    }

    // Unlike the IsCrypt version, this result is locked read-only.
    ss.MakeReadOnly();

    return ss;
  }

  public static string SecureStringToString(SecureString value)
  {
    IntPtr ptr = System.IntPtr.Zero;
    try
    {
      // The plain copy sits in unmanaged memory, and the finally block zeroes it before freeing
      // it.
      ptr = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(value);
      return System.Runtime.InteropServices.Marshal.PtrToStringUni(ptr);
    }
    finally
    {
      System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(ptr);
    }
  }

  /// <summary>
  /// "dir/report.txt" with index 3 becomes "dir/report_3.txt"; a path without an extension gets
  /// just the suffix.
  /// </summary>
  public static string InsertIndexBeforeExtension(string filePath, int index)
  {
    string dir = Path.GetDirectoryName(filePath);
    string name = Path.GetFileNameWithoutExtension(filePath);
    string ext = Path.GetExtension(filePath);
    string idStr = $"{index}";
    string element = $"{name}_{idStr}{ext}";
    return Path.Combine(dir, element);
  }
}
