/*
 * Static helpers that read, write and delete Windows registry values, plus converters between
 * registry value objects and text. Most accessors come in pairs. One overload takes a parent key
 * and a subkey path, opens or creates the subkey with a using declaration, and hands the open key
 * to the overload that does the work. Writes report failure as false instead of throwing. Reads
 * fall back to null, an empty string or the caller's default when the subkey or value is absent.
 */
using System;

namespace QlmLicenseLib
{
    public class IsRegistryKey
    {
        private const string ClassName = "IsRegistryKey";
        /// <summary>
        /// Ends each element in multi-string text; ConvertMultiStringToString writes the same two
        /// characters as a literal, while ConvertStringToMultiString splits on this constant.
        /// </summary>
        private const string MultiStringSeparator = "&#";

        //
        // set registry key & value
        //
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static bool SetValue(Microsoft.Win32.RegistryKey topkey, string subkey, string name, object keyValue)
        {
            // CreateSubKey opens the subkey if it exists and creates it otherwise, so a write to a
            // fresh path still succeeds; security, access and any other exception all end in
            // false.
            try {
                using Microsoft.Win32.RegistryKey   key = topkey.CreateSubKey(subkey, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (key != null) {
                    // The using declaration disposes the subkey only after the open-key overload
                    // has written the value.
                    return SetValue(key, name, keyValue);
                }
            }
            catch(System.Security.SecurityException) {
                return false;
            }
            catch(System.UnauthorizedAccessException) {
                return false;
            }
            catch {
            }

            return false;
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static bool SetValue(Microsoft.Win32.RegistryKey key, string name, object keyValue)
        {
            int     dwordValue = 0;
            bool    bRes = false;

            if (keyValue != null) {
                try {
                    // The registry has no boolean kind, so true is stored as the integer 1 and
                    // false as 0; GetBoolValue turns them back with Convert.ToBoolean.
                    if (keyValue.GetType().ToString() == "System.Boolean") {
                        dwordValue = Convert.ToInt32(keyValue);
                        key.SetValue(name, dwordValue);
                    }
                    else {
                        // RegistryKey.SetValue picks the value kind from the runtime type, e.g. a
                        // string becomes REG_SZ, an int REG_DWORD and a byte[] REG_BINARY.
                        key.SetValue(name, keyValue);
                    }
                    // Reached only when the write did not throw; a null keyValue skips the write
                    // and leaves the result false.
                    bRes = true;
                }
                catch(System.Security.SecurityException) {
                }
                catch(System.UnauthorizedAccessException) {
                }
                catch {
                }
            }

            return bRes;
        }

        //
        // get registry key & value
        //
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static object GetValue(Microsoft.Win32.RegistryKey topkey, string subkey, string name)
        {
            using Microsoft.Win32.RegistryKey key = topkey.OpenSubKey(subkey);
            // A missing subkey gives null, the same result as a missing value name.
            if (key != null) {
                return GetValue(key, name);
            }

            return null;
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static object GetValue(Microsoft.Win32.RegistryKey key, string name)
        {
            return key.GetValue(name);
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static string GetStringValue(Microsoft.Win32.RegistryKey topkey, string subkey, string name)
        {
            try {
                using Microsoft.Win32.RegistryKey   key = topkey.OpenSubKey(subkey);
                if (key != null) {
                    return GetStringValue(key, name);
                }
            }
            catch {
            }

            // Reached when the subkey is missing or when anything in the open-key overload throws,
            // including a stored value that is not a string.
            return String.Empty;
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static string GetStringValue(Microsoft.Win32.RegistryKey key, string name)
        {
            string  strRet = String.Empty;

            // Only a missing value becomes an empty string; a stored value of another kind, such
            // as a DWORD, makes the cast throw InvalidCastException.
            strRet = (string)key.GetValue(name);
            if (strRet == null) {
                strRet = String.Empty;
            }

            return strRet;
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static int GetIntValue(Microsoft.Win32.RegistryKey topkey, string subkey, string name, int nDefault)
        {
            using Microsoft.Win32.RegistryKey   key = topkey.OpenSubKey(subkey);

            if (key != null) {
                return GetIntValue(key, name, nDefault);
            }

            return nDefault;
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static int GetIntValue(Microsoft.Win32.RegistryKey key, string name, int nDefault)
        {
            int          ret = nDefault;
            object       oRet = key.GetValue(name);

            if (oRet != null) {
                // The unboxing cast needs a stored DWORD (a boxed int); any other kind throws here
                // instead of falling back to nDefault.
                ret = (int)oRet;
            }
            else {
                ret = nDefault;
            }

            return ret;
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static int GetIntValue(Microsoft.Win32.RegistryKey key, string name)
        {
            return GetIntValue(key, name, 0);
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static bool GetBoolValue(Microsoft.Win32.RegistryKey topkey, string subkey, string name, bool bDefault)
        {
            using Microsoft.Win32.RegistryKey   key = topkey.OpenSubKey(subkey);

            if (key != null) {
                return IsRegistryKey.GetBoolValue(key, name, bDefault);
            }

            return bDefault;
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static bool GetBoolValue(Microsoft.Win32.RegistryKey key, string name, bool bDefault)
        {
            bool         ret = bDefault;
            object       oRet = key.GetValue(name);

            if (oRet != null) {
                // Convert.ToBoolean maps a stored 0 to false and any other number to true; a
                // stored string must read "True" or "False".
                ret = Convert.ToBoolean(oRet);
            }

            return ret;
        }

        //
        // delete registry key
        //
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static void Delete(Microsoft.Win32.RegistryKey topkey, string subkey, string name)
        {
            using Microsoft.Win32.RegistryKey   key = topkey.OpenSubKey(subkey, true);
            if (key != null) {
                // A missing subkey does nothing, but DeleteValue throws if the named value does
                // not exist.
                key.DeleteValue(name);
            }
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static void DeleteKey(Microsoft.Win32.RegistryKey topkey, string subkey)
        {
            if (topkey != null) {
                // Opened only to test that the subkey exists, then disposed before deletion;
                // DeleteSubKey refuses a key that still has child subkeys.
                Microsoft.Win32.RegistryKey   key = topkey.OpenSubKey(subkey);
                if (key != null) {
                    key.Dispose();
                    topkey.DeleteSubKey(subkey);
                }
            }
        }

        // Convert functions

        public static string ConvertToString(object oValue)
        {
            string   strMsg = String.Empty,
                       strType = "Undefined";

            if (oValue != null) {
                strType = oValue.GetType().Name;
            }

            // Only Int32, String, Byte[] and String[] produce text; any other type, and null, give
            // an empty string. An Int32 is formatted as uppercase hex with a trailing space, e.g.
            // 255 gives "FF ".
            if (strType == "Int32") {
                strType = "System.Byte";
                if (oValue != null) {
                    strMsg = string.Format("{0:X2} ", oValue);
                }
            }
            else if (strType == "String") {
                strType = "System.String";
                if (oValue != null) {
                    strMsg = Convert.ToString(oValue);
                }
            }
            else if (strType == "Byte[]") {
                strType = "System.DWORD";
                strMsg = ConvertBinaryToString(oValue);
            }
            else if (strType == "String[]") {
                strType = "System.MultiString";
                strMsg = ConvertMultiStringToString(oValue);
            }

            return strMsg;
        }

        /// <summary>
        /// Each byte becomes two uppercase hex digits and a space, so {0x0A, 0xFF} gives "0A FF ".
        /// </summary>
        public static string ConvertBinaryToString(object oValue)
        {
            byte[]    data;
            string      strValue = string.Empty,
                        strMsg;
            int         i;
            int         nLen;

            data = (byte[])oValue;
            nLen = data.GetUpperBound(0) + 1;

            for (i = 0; i < nLen; i++) {
                strMsg = string.Format("{0} ", data[i].ToString("X2"));
                strValue += strMsg;
            }

            return strValue;
        }

        public static byte[] ConvertStringToBinary(string strValue)
        {
            byte[]      data;
            string      strMsg;
            int         i, j;
            int         nLen;

            nLen = strValue.Length;
            // Expects unbroken hex digit pairs with no spaces, so "0AFF" yields {0x0A, 0xFF};
            // fewer than two characters returns null.
            if (nLen < 2) {
                return null;
            }

            data = new byte[nLen / 2];

            for (i = j = 0; i < nLen; i += 2, ++j) {
                strMsg = strValue.Substring(i, 2);
                data[j] = (byte)System.Int32.Parse(strMsg, System.Globalization.NumberStyles.AllowHexSpecifier);
            }

            return data;
        }

        public static string ConvertMultiStringToString(object oValue)
        {
            Array     array;
            string      str = string.Empty;
            int         i;

            array = (Array)oValue;
            for (i = 0; i < array.GetUpperBound(0) + 1; i++) {
                // Every element, including a null one, is followed by the separator, so {"a", "b"}
                // becomes "a&#b&#".
                str += array.GetValue(i)?.ToString();
                str += "&#";
            }

            return str;
        }

        public static object ConvertStringToMultiString(string strValue)
        {
            Array   array;
            string    item;
            int       index = 0;
            int       count = 0,
                      pos;

            pos = index;
            // The first pass only counts separators to size the array; moving pos one step past
            // each match keeps the scan going, so "a&#b&#" counts 2.
            while ((pos = strValue.IndexOf(IsRegistryKey.MultiStringSeparator, pos)) != -1) {
                pos++;
                ++count;
            }
            array = Array.CreateInstance(typeof(String), count);

            for (pos = index, count = 0; ; ++count) {
                if ((pos = strValue.IndexOf(IsRegistryKey.MultiStringSeparator, pos)) == -1) {
                    break;
                }

                // The item is the text between the end of the previous separator and this one.
                // Advancing index by the separator length starts the next item after it.
                item = strValue.Substring(index, pos - index);
                pos += IsRegistryKey.MultiStringSeparator.Length;

                index = pos;
                // Empty items leave null in their slot, so "a&#&#b&#" gives {"a", null, "b"}; text
                // after the last separator is dropped, so "a&#b" gives only {"a"}.
                if (item.Length > 0)
                    array.SetValue(item.ToString(), count);
            }

            return array;
        }
    }
}
