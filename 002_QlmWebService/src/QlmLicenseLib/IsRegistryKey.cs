/*
 * Wraps Windows registry reads, writes and deletes in static helpers, and converts registry values
 * to and from strings. Each accessor has two overloads: one opens a subkey under a parent key,
 * hands the opened key to the other and disposes it afterwards. Booleans are written as 1 or 0 and
 * read back through Convert.ToBoolean. The conversion helpers come in pairs: binary values
 * round-trip as uppercase hex text, and string arrays as comma-terminated text.
 */
using System;
using System.Globalization;
using Microsoft.Win32;
using System.Runtime.Versioning;

namespace QlmLicenseLib
{
  public class IsRegistryKey
  {
    private const string RegKeyTag = "IsRegistryKey";
    private const string HexStringHeader = "&#";

    public IsRegistryKey()
    {
    }

    [SupportedOSPlatform("windows")]
    public static bool SetValue(RegistryKey topkey, string subkey, string name, object keyValue)
    {
      // CreateSubKey opens the subkey or creates it if absent, so a missing path is built rather
      // than reported; any exception yields false.
      try
      {
        using RegistryKey key = topkey.CreateSubKey(subkey, RegistryKeyPermissionCheck.ReadWriteSubTree);
        if (key != null)
        {
          return SetValue(key, name, keyValue);
        }
      }
      catch (System.Security.SecurityException)
      {
        return false;
      }
      catch (UnauthorizedAccessException)
      {
        return false;
      }
      catch
      {
      }
      return false;
    }

    [SupportedOSPlatform("windows")]
    public static bool SetValue(RegistryKey key, string name, object keyValue)
    {
      bool bRet = false;
      // A null value writes nothing and returns false; every exception is also swallowed into
      // false.
      if (keyValue != null)
      {
        try
        {
          // A bool is stored as its integer form, so true becomes 1 and false becomes 0, and
          // GetBoolValue turns a nonzero number back into true.
          if (keyValue.GetType() == typeof(bool))
          {
            int nValue = Convert.ToInt32(keyValue);
            key.SetValue(name, nValue);
            bRet = true;
          }
          else
          {
            key.SetValue(name, keyValue);
            bRet = true;
          }
        }
        catch (System.Security.SecurityException)
        {
        }
        catch (UnauthorizedAccessException)
        {
        }
        catch
        {
        }
      }
      return bRet;
    }

    [SupportedOSPlatform("windows")]
    public static object GetValue(RegistryKey topkey, string subkey, string name)
    {
      using RegistryKey parentKey = topkey.OpenSubKey(subkey, false);
      // OpenSubKey returns null for a missing subkey, so a missing path gives null like a missing
      // value name.
      if (parentKey != null)
      {
        return GetValue(parentKey, name);
      }
      return null;
    }

    [SupportedOSPlatform("windows")]
    public static object GetValue(RegistryKey key, string name)
    {
      return key.GetValue(name);
    }

    [SupportedOSPlatform("windows")]
    public static string GetStringValue(RegistryKey topkey, string subkey, string name)
    {
      // The catch also covers the string cast in the inner overload, so a non-string value read
      // through this path gives an empty string instead of throwing.
      try
      {
        using RegistryKey parentKey = topkey.OpenSubKey(subkey);
        if (parentKey != null)
        {
          return GetStringValue(parentKey, name);
        }
      }
      catch
      {
      }
      return string.Empty;
    }

    [SupportedOSPlatform("windows")]
    public static string GetStringValue(RegistryKey key, string name)
    {
      string strValue = string.Empty;
      // Outside the try above, a stored value that is not a string makes this cast throw
      // InvalidCastException.
      strValue = (string)GetValue(key, name);
      if (strValue == null)
      {
        strValue = string.Empty;
      }
      return strValue;
    }

    [SupportedOSPlatform("windows")]
    public static int GetIntValue(RegistryKey topkey, string subkey, string name, int nDefault)
    {
      using RegistryKey parentKey = topkey.OpenSubKey(subkey);
      if (parentKey != null)
      {
        return GetIntValue(parentKey, name, nDefault);
      }
      return nDefault;
    }

    [SupportedOSPlatform("windows")]
    public static int GetIntValue(RegistryKey key, string name, int nDefault)
    {
      int nRet = nDefault;
      object obj = GetValue(key, name);
      if (obj != null)
      {
        // Only a boxed int unboxes here; a value stored under another type throws
        // InvalidCastException, and a missing value gives nDefault.
        nRet = (int)obj;
      }
      else
      {
        nRet = nDefault;
      }
      return nRet;
    }

    [SupportedOSPlatform("windows")]
    public static int GetIntValue(RegistryKey key, string name)
    {
      return GetIntValue(key, name, 0);
    }

    [SupportedOSPlatform("windows")]
    public static bool GetBoolValue(RegistryKey topkey, string subkey, string name, bool bDefault)
    {
      using RegistryKey parentKey = topkey.OpenSubKey(subkey);
      if (parentKey != null)
      {
        return GetBoolValue(parentKey, name, bDefault);
      }
      return bDefault;
    }

    [SupportedOSPlatform("windows")]
    public static bool GetBoolValue(RegistryKey key, string name, bool bDefault)
    {
      bool bRet = bDefault;
      object obj = GetValue(key, name);
      if (obj != null)
      {
        // Convert.ToBoolean maps a stored 0 to false and any other number to true, matching how
        // SetValue writes booleans.
        bRet = Convert.ToBoolean(obj);
      }
      return bRet;
    }

    [SupportedOSPlatform("windows")]
    public static void Delete(RegistryKey topkey, string subkey, string name)
    {
      using RegistryKey key = topkey.OpenSubKey(subkey, true);
      if (key != null)
      {
        // DeleteValue with a single argument throws if the name does not exist; a missing subkey
        // is silently ignored.
        key.DeleteValue(name);
      }
    }

    [SupportedOSPlatform("windows")]
    public static void DeleteKey(RegistryKey topkey, string subkey)
    {
      if (topkey != null)
      {
        // The read-only open only checks that the subkey exists, and the handle is disposed before
        // the whole tree under the subkey is removed.
        RegistryKey key = topkey.OpenSubKey(subkey, false);
        if (key != null)
        {
          key.Dispose();
          topkey.DeleteSubKeyTree(subkey);
        }
      }
    }

    /// <summary>
    ///Convert object oValue to String
    /// </summary>
    /// <param name="oValue">object to convert</param>
    /// <returns>string</returns>
    public static string ConvertToString(object oValue)
    {
      string strRet = string.Empty;
      // Starting with the Boolean name sends a null input into the Boolean branch, which returns
      // an empty string.
      string strTypeName = "System.Boolean";
      if (oValue != null)
      {
        strTypeName = oValue.GetType().ToString();
      }

      // Only string, bool, byte array and string array produce text; any other type, such as an
      // int, returns an empty string.
      if (String.Equals(strTypeName, "System.String"))
      {
        // this is a string
        strTypeName = "System.String";
        if (oValue != null)
        {
          strRet = oValue.ToString();
        }
      }
      else if (String.Equals(strTypeName, "System.Boolean"))
      {
        // this is a boolean
        strTypeName = "System.Boolean";
        if (oValue != null)
        {
          strRet = oValue.ToString();
        }
      }
      else if (String.Equals(strTypeName, "System.Byte[]"))
      {
        strTypeName = "System.Byte[]";
        strRet = ConvertBinaryToString(oValue);
      }
      else if (String.Equals(strTypeName, "System.String[]"))
      {
        strTypeName = "System.Array";
        strRet = ConvertMultiStringToString(oValue);
      }
      return strRet;
    }

    /// <summary>
    /// Convert System.Byte[] to Hex String
    /// </summary>
    /// <param name="oValue">object to convert</param>
    /// <returns>Hex String</returns>
    public static string ConvertBinaryToString(object oValue)
    {
      byte[] bytes = (byte[])oValue;
      int nCount = bytes.GetLength(0);
      string strHex = string.Empty;
      for (int i = 0; i < nCount; i++)
      {
        // Each byte becomes two uppercase hex digits, so {0x0A, 0xFF} gives "0AFF".
        strHex = string.Concat(strHex, ((byte)bytes[i]).ToString("X2"));
      }
      return strHex;
    }

    /// <summary>
    /// Convert Hex String to byte[]
    /// </summary>
    /// <param name="strValue">Hex String</param>
    /// <returns>byte[]</returns>
    public static byte[] ConvertStringToBinary(string strValue)
    {
      int nSize = (int)strValue.Length;
      // Text shorter than two characters returns null, not an empty array.
      if (nSize < 2)
      {
        // container must at least contain 1 byte
        return null;
      }
      // Every two characters become one byte, so "0AFF" gives a 2-byte array {10, 255}.
      byte[] bytes = new byte[nSize / 2];
      int nByteRet = 0;
      int nIndex = 0;
      for (int i = 0; i < nSize; i += 2)
      {
        nByteRet = Int32.Parse(strValue.Substring(i, 2), NumberStyles.AllowHexSpecifier);
        bytes[nIndex] = (byte)nByteRet;
        nIndex++;
      }
      return bytes;
    }

    public static string ConvertMultiStringToString(object oValue)
    {
      Array strArray = (Array)oValue;
      int nCount = strArray.GetLength(0);
      string strRet = string.Empty;
      for (int i = 0; i < nCount; i++)
      {
        // A null element adds nothing but still gets its comma.
        strRet = string.Concat(strRet, strArray.GetValue(i)?.ToString());
        // Every element is followed by a comma, so {"a", "b"} gives "a,b,", the form
        // ConvertStringToMultiString expects.
        strRet += ",";
      }
      return strRet;
    }

    public static object ConvertStringToMultiString(string strValue)
    {
      int nStart = 0;
      string strTemp;
      int nCount = 0;
      // The first pass counts commas to size the array: "a,b," has two commas and gives a
      // 2-element array.
      while ((nStart = strValue.IndexOf(",", nStart)) != -1)
      {
        nCount++;
        nStart++;
      }
      Array strArray = Array.CreateInstance(typeof(string), nCount);

      nStart = 0;
      nCount = 0;
      int nPrev = 0;
      while ((nStart = strValue.IndexOf(",", nStart)) != -1)
      {
        // Each segment ends at a comma, so text after the last comma is not stored; "a,b" gives a
        // 1-element array {"a"}.
        strTemp = strValue.Substring(nPrev, nStart - nPrev);
        // An empty segment leaves its slot null, so "a,,b," gives {"a", null, "b"}.
        if (strTemp.Length > 0)
        {
          strArray.SetValue(strTemp, nCount);
        }
        nStart++;
        nPrev = nStart;
        nCount++;
      }
      return strArray;
    }
  }
}
