/*
 * Static helpers that read, write and delete Windows registry values, and turn registry values
 * into text and back. Each overload taking a top key and subkey path opens (or, for writes,
 * creates) that subkey, disposes it, and hands off to the matching overload taking an open key.
 * Failures come back as false, an empty string or the caller's default in some overloads, while
 * others let exceptions through. The Convert methods pair up: ConvertBinaryToString with
 * ConvertStringToBinary (hex text), and ConvertMultiStringToString with ConvertStringToMultiString
 * ("|"-terminated lists). No state is shared between calls.
 */
using System;
using Microsoft.Win32;

using System.Runtime.Versioning;

namespace QlmLicenseLib
{
    // IsRegistryKey
    public class IsRegistryKey
    {
        private const string vas = "IsRegistryKey";
        private const string vat = "&#";

        public IsRegistryKey()
        {
        }

        [SupportedOSPlatform("windows")]
        public static bool SetValue(RegistryKey topkey, string subkey, string name,  Object keyValue)
        {
            // CreateSubKey opens the subkey or creates it if missing. Access errors and any other
            // exception all end in false rather than being thrown.
            try
            {
                using RegistryKey key = topkey.CreateSubKey(subkey, RegistryKeyPermissionCheck.ReadWriteSubTree);

                if (key != null)
                {
                    return SetValue(key,name,keyValue);
                }
            }
            catch (System.Security.SecurityException)
            {
                return false;
            }
            catch (System.UnauthorizedAccessException)
            {
                return false;
            }
            catch
            {
            }

            return false;
        }

        [SupportedOSPlatform("windows")]
        public static bool SetValue(RegistryKey key, string name,  Object keyValue)
        {
            bool bStoreSucceeded = false;

            if (keyValue != null)
            {
                try
                {
                    // The type code name is compared case-sensitively with "object". On a match
                    // the value is stored as an Int32. Any other value goes to
                    // RegistryKey.SetValue unchanged, which picks the registry kind from the
                    // runtime type. Any exception leaves the result false.
                    if (String.Compare(Type.GetTypeCode(keyValue.GetType()).ToString(), "object", false) == 0)
                    {
                        int nValue = Convert.ToInt32(keyValue);

                        key.SetValue(name, nValue);
                        bStoreSucceeded = true;
                    }
                    else
                    {
                        key.SetValue(name, keyValue);
                        bStoreSucceeded = true;
                    }
                }
                catch (System.Security.SecurityException)
                {
                }
                catch (System.UnauthorizedAccessException)
                {
                }
                catch
                {
                }
            }

            return (bStoreSucceeded);
        }

        [SupportedOSPlatform("windows")]
        public static Object GetValue(RegistryKey topkey, string subkey, string name)
        {
            using RegistryKey key = topkey.OpenSubKey(subkey, false);

            if (key != null)
            {
                // The subkey is opened read-only. A missing subkey gives null, but exceptions from
                // opening it are not caught here.
                return GetValue(key,name);
            }

            return null;
        }

        [SupportedOSPlatform("windows")]
        public static Object GetValue(RegistryKey key, string name)
        {
            return key.GetValue(name);
        }

        [SupportedOSPlatform("windows")]
        public static string GetStringValue(RegistryKey topkey, string subkey, string name)
        {
            // Every exception is swallowed here, so a missing subkey, denied access or a
            // non-string value all return an empty string.
            try
            {
                using RegistryKey key = topkey.OpenSubKey(subkey);

                if (key != null)
                {
                    return GetStringValue(key,name);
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

            // The cast throws InvalidCastException if the stored value is not a string, such as a
            // DWORD. A missing value (null) becomes an empty string.
            strValue = (string)key.GetValue(name);
            if (strValue == null)
            {
                strValue = string.Empty;
            }

            return strValue;
        }

        [SupportedOSPlatform("windows")]
        public static int GetIntValue(RegistryKey topkey, string subkey, string name, int nDefault)
        {
            using RegistryKey key = topkey.OpenSubKey(subkey);

            if (key != null)
            {
                return GetIntValue(key,name,nDefault);
            }

            return nDefault;            
        }

        [SupportedOSPlatform("windows")]
        public static int GetIntValue(RegistryKey key, string name, int nDefault)
        {
            int nValue = nDefault;
            object oValue = key.GetValue(name);

            if (oValue != null)
            {
                // Unboxing needs a boxed Int32, such as a REG_DWORD value. A string value like "5"
                // would throw InvalidCastException instead of being parsed.
                nValue = (int)oValue;
            }
            else
            {
                nValue = nDefault;

            }

            return nValue;            
        }

        [SupportedOSPlatform("windows")]
        public static int GetIntValue(RegistryKey key, string name)
        {
            return GetIntValue(key, name, 0);
        }

        [SupportedOSPlatform("windows")]
        public static bool GetBoolValue(RegistryKey topkey, string subkey, string name, bool bDefault)
        {
            using RegistryKey key = topkey.OpenSubKey(subkey);

            if (key != null)
            {
                return GetBoolValue(key,name,bDefault);
            }

            return bDefault;            
        }

        [SupportedOSPlatform("windows")]
        public static bool GetBoolValue(RegistryKey key, string name, bool bDefault)
        {
            bool bValue = bDefault;
            object oValue = key.GetValue(name);

            if (oValue != null)
            {
                // Convert.ToBoolean accepts numbers (a DWORD of 1 gives true, 0 gives false) and
                // the strings "True"/"False". Other strings throw FormatException.
                bValue = Convert.ToBoolean(oValue);
            }

            return bValue;            
        }

        [SupportedOSPlatform("windows")]
        public static void Delete(RegistryKey topkey, string subkey, string name) 
        {
            using RegistryKey key = topkey.OpenSubKey(subkey, true);

            if (key != null)
            {
                key.DeleteValue(name);
            }
        }

        [SupportedOSPlatform("windows")]
        public static void DeleteKey(RegistryKey topkey, string subkey) 
        {
            if (topkey != null)
            {
                // The subkey is opened only to test that it exists. It is closed before
                // DeleteSubKeyTree removes it and everything under it.
                RegistryKey key = topkey.OpenSubKey(subkey,false);
                if (key != null)
                {
                    key.Close();
                    topkey.DeleteSubKeyTree(subkey);
                }
            }
        }

        public static string ConvertToString(object oValue)
        {
            string strValue = string.Empty;
            // A null value keeps the "Int32" default, so it takes the REG_DWORD branch and returns
            // an empty string.
            string vFuel = "Int32";

            if (oValue != null)
            {
                vFuel = Type.GetTypeCode(oValue.GetType()).ToString();
            }

            if(String.Compare(vFuel, "String",false) == 0)
            {
                vFuel = "REG_SZ";
                if (oValue != null)
                {
                    // Strings come back wrapped in single quotes, e.g. abc becomes 'abc'. Integers
                    // come back as plain digits, e.g. 5 becomes "5".
                    strValue = string.Format("{0}{1}{2}","'",oValue,"'");
                }
            }
            else if(String.Compare(vFuel, "Int32",false) == 0)
            {
                vFuel = "REG_DWORD";
                if (oValue != null)
                {
                    strValue = oValue.ToString();
                }
            }
            else if (String.Compare(vFuel, "Object",false) == 0 && oValue is byte[])
            {
                vFuel = "REG_BINARY";
                strValue = ConvertBinaryToString(oValue);
            }
            else if (oValue is string[])
            {
                vFuel = "REG_MULTI_SZ";
                strValue = ConvertMultiStringToString(oValue);
            }

            return strValue;
        }

        public static string ConvertBinaryToString(object oValue)
        {
            string strValue = string.Empty;

            byte[] binData = (byte[])oValue;
            int nLen = binData.GetLength(0);
            for (int i=0; i < nLen; i++)
            {
                // Each byte becomes two uppercase hex digits with no separator, e.g. {0x0A, 0xFF}
                // gives "0AFF". An empty array gives an empty string.
                strValue = strValue + String.Format("{0:X2}",Convert.ToByte(binData[i]));
            }

            return strValue;
        }

        public static byte[] ConvertStringToBinary(string strValue)
        {
            int nLen = strValue.Length;

            // Inputs shorter than one hex pair yield null rather than an empty array.
            if (nLen < 2)
            {
                return null;
            }

            byte [] binData = new byte[nLen/2];
            int nByteIdx = 0;
            int nValueIdx = 0;

            while (nValueIdx < nLen)
            {
                // Each two-character pair is parsed as base 16, e.g. "0AFF" gives {10, 255}. With
                // an odd length such as "ABC", the array holds one byte and Substring(2, 2) throws
                // ArgumentOutOfRangeException. Non-hex characters throw FormatException.
                binData[nByteIdx] = (byte)(Convert.ToInt16(strValue.Substring(nValueIdx, 2), 16));

                nValueIdx += 2;
                nByteIdx++;
            }

            return binData;
        }

        public static string ConvertMultiStringToString(object oValue)
        {
            string strValue = string.Empty;

            Array aValue = (Array)oValue;

            int nIndex = 0;
            while (nIndex < aValue.Length)
            {
                // Every element, including the last, is followed by "|", e.g. {"a", "b"} gives
                // "a|b|". An empty array gives an empty string.
                strValue = strValue + aValue.GetValue(nIndex);
                strValue = strValue + "|";
                nIndex++;
            }

            return strValue;
        }

        public static Object ConvertStringToMultiString(string strValue)
        {
            int nNext = 0;
            string strString;

            int nCount = 0;
            int nIndex = 0;

            // The first pass counts separators only, to size the result. Text after the final "|"
            // has no slot and is dropped.
            while ((nNext = strValue.IndexOf("|",nNext)) != -1)
            {
                nNext += "|".Length;
                nCount++;
            }

            Array aValue = Array.CreateInstance(typeof(string),nCount);

            nCount = 0;
            nNext = 0;
            while ((nNext = strValue.IndexOf("|",nNext)) != -1)
            {
                strString = strValue.Substring(nIndex,nNext-nIndex);
                // Empty segments leave their slot null instead of holding an empty string, e.g.
                // "a||b|" gives {"a", null, "b"}. An element that contained "|" before
                // ConvertMultiStringToString comes back split in two.
                if (strString.Length > 0)
                {
                    aValue.SetValue(strString,nCount);
                }

                nNext += "|".Length;
                nIndex = nNext;
                nCount++;
            }

            return aValue;
        }
    }
}
