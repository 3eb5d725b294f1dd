/*
 * Reads, writes and deletes Windows registry values under a parent key and subkey, and converts
 * binary and multi-string values to and from flat text. Each overload that takes a top key and a
 * subkey opens or creates that subkey, hands it to the overload that takes an open key, and
 * disposes it when that call returns. Booleans are stored as integers and read back through
 * Convert.ToBoolean, so a stored 1 reads as true. Writes and string reads turn failures into false
 * or an empty string, while the other reads, the deletes and the converters let exceptions reach
 * the caller.
 */
using System;
using Microsoft.Win32;
using System.Security;
using System.Security.Permissions;

namespace QlmLicenseLib
{
    public class IsRegistryKey
    {
        const string asb = "IsRegistryKey";
        const string MultiStringSeparator = "&#";

        public IsRegistryKey()
        {
            
        }
#pragma warning disable CA1416
        /// <summary>
        /// CreateSubKey opens the subkey or creates it together with any missing parents, so a
        /// write does not fail because the path is absent; a null key or any exception yields
        /// false.
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static bool SetValue(RegistryKey topkey, string subkey, string name, object keyValue)
        {
            try
            {
                using RegistryKey key = topkey.CreateSubKey(subkey, RegistryKeyPermissionCheck.ReadWriteSubTree);

                if (key != null)
                {
                    return SetValue(key, name, keyValue);
                }
            }
            catch (SecurityException)
            { }
            catch (UnauthorizedAccessException)
            { }
            catch
            { }
            return false;
        }

        /// <summary>
        /// Returns true only after the registry write has returned; a null value writes nothing and
        /// returns false, and every exception is turned into false.
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static bool SetValue(RegistryKey key, string name, object keyValue)
        {
            bool bRval = false;
            if (keyValue != null)
            {
                try
                {
                    // Booleans become 1 or 0, so they are stored as an integer value rather than
                    // as text; GetBoolValue converts them back.
                    if (keyValue.GetType().ToString() == "System.Boolean")
                    {
                        int nValue = Convert.ToInt32(keyValue);
                        key.SetValue(name, nValue);
                        bRval = true;
                    }
                    else
                    {
                        key.SetValue(name, keyValue);
                        bRval = true;
                    }
                }
                catch (SecurityException)
                { }
                catch (UnauthorizedAccessException)
                { }
                catch
                { }
            }
            return bRval;
        }

        /// <summary>
        /// Opens the subkey read-only; a missing subkey gives null, and so does a missing value in
        /// GetValue(key, name).
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static object GetValue(RegistryKey topkey, string subkey, string name)
        {
            using RegistryKey key = topkey.OpenSubKey(subkey, false);
            if (key != null)
            {
                return GetValue(key, name);
            }
            return null;
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static object GetValue(RegistryKey key, string name)
        {
            return key.GetValue(name);
        }

        /// <summary>
        /// Any failure, including a stored value that is not a string and so fails the cast in the
        /// key overload, becomes an empty string here.
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static string GetStringValue(RegistryKey topkey, string subkey, string name)
        {
            try
            {
                using RegistryKey key = topkey.OpenSubKey(subkey);
                if (key != null)
                {
                    return GetStringValue(key, name);
                }
            }
            catch (Exception)
            {
            }
            return String.Empty;
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static string GetStringValue(RegistryKey key, string name)
        {
            string strValue = String.Empty;
            // The cast throws InvalidCastException for non-string values such as integers; only a
            // missing value maps to an empty string.
            strValue = (string)GetValue(key, name);
            if (strValue == null)
            {
                strValue = String.Empty;
            }
            return strValue;
        }

        /// <summary>
        /// A missing subkey or a missing value returns nDefault instead.
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static int GetIntValue(RegistryKey topkey, string subkey, string name, int nDefault)
        {
            using RegistryKey key = topkey.OpenSubKey(subkey);
            if (key != null)
            {
                return GetIntValue(key, name, nDefault);
            }
            return nDefault;
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static int GetIntValue(RegistryKey key, string name, int nDefault)
        {
            int nValue = nDefault;
            object oValue = GetValue(key, name);
            if (oValue != null)
            {
                // Unboxing needs the stored value to be an Int32 (a DWORD); other kinds, such as
                // the string "5", throw InvalidCastException to the caller.
                nValue = (int)oValue;
            }
            else
            {
                nValue = nDefault;
            }
            return nValue;
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static int GetIntValue(RegistryKey key, string name)
        {
            return GetIntValue(key, name, 0);
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static bool GetBoolValue(RegistryKey topkey, string subkey, string name, bool bDefault)
        {
            using RegistryKey key = topkey.OpenSubKey(subkey);
            if (key != null)
            {
                return GetBoolValue(key, name, bDefault);
            }
            return bDefault;
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static bool GetBoolValue(RegistryKey key, string name, bool bDefault)
        {
            bool bValue = bDefault;
            object oValue = GetValue(key, name);
            if (oValue != null)
            {
                // Convert.ToBoolean accepts a stored integer, where nonzero is true, or the text
                // "True" or "False"; any other string throws FormatException.
                bValue = Convert.ToBoolean(oValue);
            }
            return bValue;
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static void Delete(RegistryKey topkey, string subkey, string name)
        {
            using RegistryKey key = topkey.OpenSubKey(subkey, true);
            if (key != null)
            {
                // DeleteValue without a flag throws ArgumentException if the value is absent,
                // while a missing subkey is silently skipped.
                key.DeleteValue(name);
            }
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static void DeleteKey(RegistryKey topkey, string subkey)
        {
            if (topkey != null)
            {
                // The probe only tests whether the subkey exists and is closed before the tree is
                // deleted; a missing subkey or a null topkey does nothing.
                RegistryKey existing = topkey.OpenSubKey(subkey, false);
                if (existing != null)
                {
                    existing.Close();
                    topkey.DeleteSubKeyTree(subkey);
                }
            }
        }

        /// <summary>
        /// Picks the text form by runtime type: booleans become "True" or "False", strings pass
        /// through, byte arrays become hex and string arrays become separator-joined text; null and
        /// any other type, such as an int, give an empty string.
        /// </summary>
        public static string ConvertToString(object oValue)
        {
            string strValue = String.Empty;
            string strType = "System.String";

            if (oValue != null) strType = oValue.GetType().ToString();

            if (strType == "System.Boolean")
            {
                strType = "System.Int32";
                if (oValue != null) strValue = String.Format("{0}", oValue);
            }
            else if (strType == "System.String")
            {
                strType = "System.String";
                if (oValue != null) strValue = oValue.ToString();
            }
            else if (strType == "System.Byte[]")
            {
                strValue = ConvertBinaryToString(oValue);
            }
            else if (strType == "System.String[]")
            {
                strType = "System.String[]";
                strValue = ConvertMultiStringToString(oValue);
            }
            return strValue;
        }

        public static string ConvertBinaryToString(object oValue)
        {
            string strValue = String.Empty;
            byte[] bArray = (byte[])oValue;
            string strHex;
            int k, i;
            k = bArray.GetLength(0);

            for (i = 0; i < k; i++)
            {
                // Each byte becomes two uppercase hex digits, so { 0x0A, 0xFF } gives "0AFF".
                strHex = String.Format("{0:X2}", bArray[i]);
                strValue = strValue + strHex;
            }
            return strValue;
        }

        /// <summary>
        /// Reverses ConvertBinaryToString, so "0AFF" gives { 0x0A, 0xFF }. A string shorter than
        /// two characters gives null, and the input needs an even number of hex digits for every
        /// two-character Substring to fit.
        /// </summary>
        public static byte[] ConvertStringToBinary(string strValue)
        {
            int nLen = strValue.Length;
            if (nLen < 2)
            {
                return null;
            }

            byte[] bySource = new byte[(nLen / 2)];
            int i = 0, j = 0;
            string strHex;
            int nHex;

            while (i < nLen)
            {
                strHex = strValue.Substring(i, 2);
                nHex = int.Parse(strHex, System.Globalization.NumberStyles.AllowHexSpecifier);
                bySource[j] = System.Convert.ToByte(nHex);

                j++;
                i += 2;
            }
            return bySource;
        }

        public static string ConvertMultiStringToString(object oValue)
        {
            string strValue = String.Empty;
            Array sArray = (Array)oValue;
            int i = 0;

            while (i < sArray.Length)
            {
                // Every element is followed by "&#", the last one included, so { "a", "b" } gives
                // "a&#b&#"; a null element adds nothing before its separator.
                strValue = strValue + sArray.GetValue(i) + "&#";
                i++;
            }

            return strValue;
        }

        /// <summary>
        /// Works in two passes: the first counts separators to size the array, and the second
        /// copies the text that comes before each one. Empty segments stay null and text after the
        /// last separator is dropped, so "a&amp;#&amp;#b&amp;#" gives { "a", null, "b" } and
        /// "a&amp;#b" gives { "a" }.
        /// </summary>
        public static object ConvertStringToMultiString(string strValue)
        {
            int nIndex = 0;
            int nStart = 0;
            int nCount = 0;
            int k;
            while ((nIndex = strValue.IndexOf("&#",nIndex)) != -1)
            {
                // Moving one character past each match is enough here, because "&#" cannot overlap
                // itself.
                nIndex++;
                nCount++;
            }
            Array oArray = Array.CreateInstance(typeof(string), nCount);
            nIndex = 0;
            nCount = 0;
            while ((nIndex = strValue.IndexOf("&#", nIndex)) != -1)
            {
                k = nIndex - nStart;
                string svalue = strValue.Substring(nStart, k);
                if (svalue.Length > 0)
                {
                    oArray.SetValue(svalue, nCount);
                }
                nCount++;
                nIndex += ("&#").Length;
                nStart = nIndex;
            }

            return oArray;
        }
#pragma warning restore CA1416
    }
}
