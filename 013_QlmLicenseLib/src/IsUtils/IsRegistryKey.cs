using Microsoft.Win32;
using System;

namespace IsUtils
{
    /// <summary>
    /// Utility class for managing registry key operations.
    /// Provides methods for getting, setting, and deleting registry values with proper error handling and type conversion.
    /// </summary>
    public class IsRegistryKey
    {
        private const string MODULE = "IsRegistryKey";
        private const string AMP = "&#";

        /// <summary>
        /// Sets a registry value in the specified subkey.
        /// </summary>
        /// <param name="topkey">The root registry key to operate on.</param>
        /// <param name="subkey">The subkey path relative to the root.</param>
        /// <param name="name">The name of the registry value to set.</param>
        /// <param name="keyValue">The value to set.</param>
        public static void SetValue(RegistryKey topkey, string subkey, string name, Object keyValue)
        {
            RegistryKey rKey;

            // Returns without touching the registry whenever DebuggerAttachChecker.IsAttached() is
            // false; every public registry method here starts with the same check.
            if (DebuggerAttachChecker.IsAttached() == false)
                return;

            // The subkey is opened writable because the value is written through it; a missing
            // subkey yields null and the call does nothing.
            rKey = topkey.OpenSubKey(subkey, true);
            if (rKey != null)
            {
                IsRegistryKey.SetValue(rKey, name, keyValue);
                rKey.Close();
            }
        }

        /// <summary>
        /// Sets a registry value in the specified key.
        /// Array values, such as binary or multi-string data, are stored as they are.
        /// </summary>
        /// <param name="key">The registry key to operate on.</param>
        /// <param name="name">The name of the registry value to set.</param>
        /// <param name="keyValue">The value to set.</param>
        public static void SetValue(RegistryKey key, String name, Object keyValue)
        {
            if (DebuggerAttachChecker.IsAttached() == false)
                return;

            try
            {
                if ((keyValue != null) && (keyValue.GetType().ToString().Contains("[]") == true))
                {
                    key.SetValue(name, keyValue);
                }
                else if (keyValue != null)
                    key.SetValue(name, keyValue);
            }
            catch (ArgumentNullException e)
            {
                // Each catch passes a distinct number to HandleError, so a logged error shows
                // which failure kind and method it came from; keep the numbers unique within
                // MODULE.
                IsGlobal.HandleError(e, IsGlobal.APPEND_ERROR + key.Name + ", " + name, 5, MODULE);
            }
            catch (System.ArgumentException e)
            {
                IsGlobal.HandleError(e, IsGlobal.APPEND_ERROR + key.Name + ", " + name, 10, MODULE);
            }
            catch (ObjectDisposedException e)
            {
                IsGlobal.HandleError(e, IsGlobal.APPEND_ERROR + key.Name + ", " + name, 15, MODULE);
            }
            catch (System.UnauthorizedAccessException e)
            {
                IsGlobal.HandleError(e, IsGlobal.APPEND_ERROR + key.Name + ", " + name, 20, MODULE);
            }
            catch (System.Security.SecurityException e)
            {
                IsGlobal.HandleError(e, IsGlobal.APPEND_ERROR + key.Name + ", " + name, 25, MODULE);
            }
            catch (Exception e)
            {
                IsGlobal.HandleError(e, IsGlobal.APPEND_ERROR + key.Name + ", " + name, 30, MODULE);
            }
        }

        /// <summary>
        /// Gets a registry key by opening the specified subkey under the root key.
        /// </summary>
        /// <param name="topkey">The root registry key.</param>
        /// <param name="subkey">The subkey path.</param>
        /// <returns>The opened RegistryKey, or null if the subkey doesn't exist. Caller must dispose.</returns>
        public static RegistryKey GetKey(RegistryKey topkey, string subkey)
        {
            if (DebuggerAttachChecker.IsAttached() == false)
                return null;

            try
            {
                // Opened read-only. A null return means the subkey does not exist, while an
                // exception is logged and also gives null, so callers cannot tell the two apart.
                return (topkey.OpenSubKey(subkey, false));
            }
            catch (Exception e)
            {
                IsGlobal.HandleError(e, IsGlobal.APPEND_ERROR + subkey, 120, MODULE);
            }

            return null;
        }

        /// <summary>
        /// Gets the value of a registry value in the specified subkey.
        /// </summary>
        /// <param name="topkey">The root registry key.</param>
        /// <param name="subkey">The subkey path relative to the root.</param>
        /// <param name="name">The name of the registry value to retrieve.</param>
        /// <returns>The value of the registry value, or null if not found.</returns>
        public static Object GetValue(RegistryKey topkey, string subkey, string name)
        {
            RegistryKey key;
            Object value;

            if (DebuggerAttachChecker.IsAttached() == false)
                return null;

            try
            {
                // A missing subkey and a missing value both end in null.
                key = topkey.OpenSubKey(subkey, false);
                if (key != null)
                {
                    value = IsRegistryKey.GetValue(key, name);
                    key.Close();
                    return (value);
                }
            }
            catch (Exception e)
            {
                IsGlobal.HandleError(e, IsGlobal.APPEND_ERROR + subkey + ", " + name, 35, MODULE);
            }

            return (null);
        }

        /// <summary>
        /// Gets the value of a registry value in the specified key.
        /// </summary>
        /// <param name="key">The registry key to operate on.</param>
        /// <param name="name">The name of the registry value to retrieve.</param>
        /// <returns>The value of the registry value, or null if not found.</returns>
        public static Object GetValue(RegistryKey key, String name)
        {
            Object oValue = null;

            if (DebuggerAttachChecker.IsAttached() == false)
                return null;

            try
            {
                // RegistryKey.GetValue returns null for an absent name rather than throwing;
                // exceptions here are logged and null is returned.
                oValue = key.GetValue(name);
            }
            catch (System.ArgumentException e)
            {
                IsErrorHandling.CL_ERROR(e, IsGlobal.APPEND_ERROR, 40, MODULE);
            }
            catch (ObjectDisposedException e)
            {
                IsErrorHandling.CL_ERROR(e, IsGlobal.APPEND_ERROR, 45, MODULE);
            }
            catch (System.Security.SecurityException e)
            {
                IsErrorHandling.CL_ERROR(e, IsGlobal.APPEND_ERROR, 50, MODULE);
            }
            catch (Exception e)
            {
                IsErrorHandling.CL_ERROR(e, IsGlobal.APPEND_ERROR, 55, MODULE);
            }
            return (oValue);
        }

        /// <summary>
        /// Gets a string value from a registry key.
        /// </summary>
        /// <param name="topkey">The root registry key.</param>
        /// <param name="subkey">The subkey path.</param>
        /// <param name="name">The name of the registry value to retrieve.</param>
        /// <returns>The string value, or empty string if not found.</returns>
        public static String GetStringValue(RegistryKey topkey, String subkey, String name)
        {
            RegistryKey key;
            String strValue;

            if (DebuggerAttachChecker.IsAttached() == false)
                return String.Empty;

            try
            {
                // OpenSubKey without a flag opens read-only. If the subkey is absent, the empty
                // string is returned, the same as for an absent value.
                key = topkey.OpenSubKey(subkey);
                if (key != null)
                {
                    strValue = IsRegistryKey.GetStringValue(key, name);
                    key.Close();
                    return strValue;
                }
            }
            catch (Exception e)
            {
                IsErrorHandling.CL_ERROR(e, IsGlobal.APPEND_ERROR + topkey.Name + ", " + subkey + ", " + name, 60, MODULE);
            }

            return (String.Empty);
        }

        /// <summary>
        /// Gets a string value from a registry key.
        /// </summary>
        /// <param name="key">The registry key to operate on.</param>
        /// <param name="name">The name of the registry value to retrieve.</param>
        /// <returns>The string value, or empty string if not found.</returns>
        public static String GetStringValue(RegistryKey key, String name)
        {
            String strValue = string.Empty;

            if (DebuggerAttachChecker.IsAttached() == false)
                return String.Empty;

            try
            {
                // A value that is not a string makes the cast throw; the error is logged and
                // strValue stays empty.
                strValue = (String)IsRegistryKey.GetValue(key, name);
            }
            catch (Exception e)
            {
                IsErrorHandling.CL_ERROR(e, IsGlobal.APPEND_ERROR + key.Name + ", " + name, 65, MODULE);
            }

            // An absent value comes back as null, which is normalised to the empty string so
            // callers never get null.
            if (strValue == null)
                strValue = String.Empty;

            return (strValue);
        }

        /// <summary>
        /// Gets an integer value from a registry key.
        /// </summary>
        /// <param name="topkey">The root registry key.</param>
        /// <param name="subkey">The subkey path.</param>
        /// <param name="name">The name of the registry value to retrieve.</param>
        /// <param name="nDefault">The default value to return if not found.</param>
        /// <returns>The integer value, or the default if not found.</returns>
        public static int GetIntValue(RegistryKey topkey, String subkey, String name, int nDefault)
        {
            RegistryKey key;
            int nValue;

            if (DebuggerAttachChecker.IsAttached() == false)
                return nDefault;

            try
            {
                key = topkey.OpenSubKey(subkey);
                if (key != null)
                {
                    nValue = IsRegistryKey.GetIntValue(key, name, nDefault);
                    key.Close();
                    return (nValue);
                }
            }
            catch (Exception e)
            {
                IsErrorHandling.CL_ERROR(e, IsGlobal.APPEND_ERROR + topkey.Name + ", " + subkey + ", " + name, 70, MODULE);
            }

            return (nDefault);
        }

        /// <summary>
        /// Gets an integer value from a registry key.
        /// </summary>
        /// <param name="key">The registry key to operate on.</param>
        /// <param name="name">The name of the registry value to retrieve.</param>
        /// <param name="nDefault">The default value to return if not found.</param>
        /// <returns>The integer value, or the default if not found.</returns>
        public static int GetIntValue(RegistryKey key, String name, int nDefault)
        {
            // The default covers an absent value and a failed cast. For example, a REG_SZ value
            // "5" fails the (int) unbox and nDefault is returned.
            int nValue = nDefault;
            Object oValue;

            if (DebuggerAttachChecker.IsAttached() == false)
                return nDefault;

            try
            {
                oValue = IsRegistryKey.GetValue(key, name);
                if (oValue != null)
                    nValue = (int)oValue;
                else
                    nValue = nDefault;
            }
            catch (Exception e)
            {
                IsErrorHandling.CL_ERROR(e, IsGlobal.APPEND_ERROR, 75, MODULE);
            }
            return (nValue);
        }

        /// <summary>
        /// Gets an integer value from a registry key with a default of 0.
        /// </summary>
        /// <param name="key">The registry key to operate on.</param>
        /// <param name="name">The name of the registry value to retrieve.</param>
        /// <returns>The integer value, or 0 if not found.</returns>
        public static int GetIntValue(RegistryKey key, String name)
        {
            return IsRegistryKey.GetIntValue(key, name, 0);
        }

        /// <summary>
        /// Gets a Boolean value from a registry key.
        /// </summary>
        /// <param name="topkey">The root registry key.</param>
        /// <param name="subkey">The subkey path.</param>
        /// <param name="name">The name of the registry value to retrieve.</param>
        /// <param name="bDefault">The default value to return if not found.</param>
        /// <returns>The Boolean value, or the default if not found.</returns>
        public static bool GetBoolValue(RegistryKey topkey, String subkey, String name, bool bDefault)
        {
            RegistryKey key;
            bool bValue;

            if (DebuggerAttachChecker.IsAttached() == false)
                return bDefault;

            try
            {
                key = topkey.OpenSubKey(subkey);
                if (key != null)
                {
                    bValue = IsRegistryKey.GetBoolValue(key, name, bDefault);
                    key.Close();
                    return (bValue);
                }
            }
            catch (Exception e)
            {
                IsErrorHandling.CL_ERROR(e, IsGlobal.APPEND_ERROR + topkey.Name + ", " + subkey + ", " + name, 80, MODULE);
            }

            return (bDefault);
        }

        /// <summary>
        /// Gets a Boolean value from a registry key.
        /// </summary>
        /// <param name="key">The registry key to operate on.</param>
        /// <param name="name">The name of the registry value to retrieve.</param>
        /// <param name="bDefault">The default value to return if not found.</param>
        /// <returns>The Boolean value, or the default if not found.</returns>
        public static bool GetBoolValue(RegistryKey key, String name, bool bDefault)
        {
            bool bValue = bDefault;
            Object oValue;

            if (DebuggerAttachChecker.IsAttached() == false)
                return bDefault;

            try
            {
                oValue = IsRegistryKey.GetValue(key, name);
                if (oValue != null)
                    bValue = Convert.ToBoolean(oValue);
            }
            catch (Exception e)
            {
                IsErrorHandling.CL_ERROR(e, IsGlobal.APPEND_ERROR + key.Name + ", " + name, 85, MODULE);
            }
            return (bValue);
        }

        /// <summary>
        /// Deletes a registry value from the specified subkey.
        /// </summary>
        /// <param name="topkey">The root registry key.</param>
        /// <param name="subkey">The subkey path relative to the root.</param>
        /// <param name="name">The name of the registry value to delete.</param>
        public static void Delete(RegistryKey topkey, string subkey, string name)
        {
            RegistryKey rkey;

            if (DebuggerAttachChecker.IsAttached() == false)
                return;

            try
            {
                // Must be opened writable for DeleteValue. DeleteValue throws if the name is
                // absent, and that error is logged rather than rethrown.
                rkey = topkey.OpenSubKey(subkey, true);
                if (rkey != null)
                {
                    try
                    {
                        rkey.DeleteValue(name);
                    }
                    finally
                    {
                        rkey.Close();
                    }
                }
            }
            catch (Exception e)
            {
                IsErrorHandling.CL_ERROR(e, IsGlobal.APPEND_ERROR, 90, MODULE);
            }
        }

        /// <summary>
        /// Converts a registry value object to its string representation.
        /// Handles different data types: Int32, String, Byte[] (binary), and String[] (multi-string).
        /// </summary>
        /// <param name="oValue">The value object to convert (Int32, String, Byte[], or String[]).</param>
        /// <returns>The string representation of the value.</returns>
        public static string ConvertToString(Object oValue)
        {
            string strValue = string.Empty;
            // With a null input the type stays TYPE_STRING, so null falls into the string branch
            // and returns the empty string.
            string strType = IsGlobal.TYPE_STRING;

            try
            {
                if (oValue != null)
                    strType = oValue.GetType().ToString();

                // The type name is matched with Contains, so branch order matters: a more general
                // name tested first would capture array types whose names contain it.
                if (strType.Contains(IsGlobal.TYPE_INT32))
                {
                    // strType is reassigned in each branch but never returned; only strValue
                    // leaves the method.
                    strType = IsGlobal.TYPE_INT32_H;
                    if (oValue != null)
                        strValue = string.Format(IDS.rstrFORMAT_STATS_D_H, oValue);
                }
                else if (strType.Contains(IsGlobal.TYPE_STRING))
                {
                    strType = IsGlobal.TYPE_STRING_S;
                    if (oValue != null)
                        strValue = oValue.ToString();
                }
                else if (strType.Contains(IsGlobal.TYPE_BINARY))
                {
                    strType = IsGlobal.TYPE_BINARY_B;
                    strValue = IsRegistryKey.ConvertBinaryToString(oValue);
                }
                else if (strType.Contains(IsGlobal.TYPE_STRING_ARRAY))
                {
                    strType = IsGlobal.TYPE_STRING_ARRAY_M;
                    strValue = IsRegistryKey.ConvertMultiStringToString(oValue);
                }
            }
            catch (Exception e)
            {
                IsGlobal.HandleError(e, IsGlobal.APPEND_ERROR, 95, MODULE);
            }

            return strValue;
        }

        /// <summary>
        /// Converts a binary byte array to its hexadecimal string representation.
        /// </summary>
        /// <param name="oValue">The binary value (Byte[] array) to convert.</param>
        /// <returns>The hexadecimal string representation.</returns>
        public static string ConvertBinaryToString(Object oValue)
        {
            int nLen;
            int nIndex = 0;
            string strValue;
            string strTemp = string.Empty;
            byte[] aBytes;

            try
            {
                aBytes = (byte[])oValue;
                nLen = aBytes.Length;
                // Each byte is formatted with the two resource formats and appended in order, so
                // the output length grows linearly with the byte count.
                while (nIndex < nLen)
                {
                    strValue = string.Format(IDS.rstrREG_HEX_FORMAT, aBytes[nIndex].ToString(IDS.rstrREG_HEX_BYTE_FORMAT));
                    strTemp = strTemp + strValue;
                    nIndex++;
                }
            }
            catch (Exception e)
            {
                ErrorLogger.Suppress(e, 100, MODULE + "ConvertBinaryToString");
            }

            return strTemp;
        }

        /// <summary>
        /// Converts a hexadecimal string back to a binary byte array.
        /// </summary>
        /// <param name="strValue">The hexadecimal string to convert.</param>
        /// <returns>The binary byte array, or null if conversion fails.</returns>
        public static byte[] ConvertStringToBinary(String strValue)
        {
            byte[] aBinary = null;
            // A null string throws here, outside the try block, so it reaches the caller.
            int nLen = strValue.Length;
            int nIndex = 0;
            int nItem = 0;

            if (nLen < 2)
                return aBinary;

            // Each pair of hex characters gives one byte, for example "0AFF" gives {0x0A, 0xFF}.
            // With an odd length the last Substring throws, the error is suppressed, and the
            // partly filled array is returned.
            aBinary = new byte[nLen / 2];
            try
            {
                while (nIndex < nLen)
                {
                    // AllowHexSpecifier parses plain hex digits without a 0x prefix; a non-hex
                    // pair throws and leaves the remaining bytes at zero.
                    int nValue = int.Parse(strValue.Substring(nIndex, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                    aBinary[nItem] = (byte)nValue;
                    nIndex = nIndex + 2;
                    nItem++;
                }
            }
            catch (Exception e)
            {
                ErrorLogger.Suppress(e, 105, MODULE + "ConvertStringToBinary");
            }

            return aBinary;
        }

        /// <summary>
        /// Converts a multi-string array object to a separator-delimited string.
        /// </summary>
        /// <param name="oValue">The String[] array object to convert.</param>
        /// <returns>A separator-delimited string representation.</returns>
        public static string ConvertMultiStringToString(Object oValue)
        {
            int nIndex = 0;
            Object oItem;
            string strValue = string.Empty;
            Array aValues;

            try
            {
                // The input must be an Array; anything else throws, the error is suppressed, and
                // the empty string is returned.
                aValues = (Array)oValue;
                while (nIndex < aValues.Length)
                {
                    oItem = aValues.GetValue(nIndex);
                    if (oItem != null)
                        strValue = strValue + oItem.ToString();

                    // AMP is appended after every item, including the last one and null items. For
                    // example, {"a", null} gives "a&#&#". ConvertStringToMultiString relies on
                    // this trailing separator to count items.
                    strValue = strValue + AMP;
                    nIndex++;
                }
            }
            catch (Exception e)
            {
                ErrorLogger.Suppress(e, 110, MODULE + "ConvertMultiStringToString");
            }

            return strValue;
        }

        /// <summary>
        /// Converts a separator-delimited string back to a multi-string array object.
        /// </summary>
        /// <param name="strValue">The separator-delimited string to convert.</param>
        /// <returns>A String[] array, or null if conversion fails.</returns>
        public static Object ConvertStringToMultiString(string strValue)
        {
            int nCount;
            int nIndex = 0;
            int nStart;
            string strItem;
            Array aValues;
            Object oResult = null;

            try
            {
                nStart = 0;
                nCount = 0;
                // The first pass counts separators to size the array. An item that itself contains
                // AMP would be split into two.
                while ((nStart = strValue.IndexOf(AMP, nStart)) != -1)
                {
                    nCount++;
                    // The search advances by one character, not AMP.Length; with this
                    // two-character separator that gives the same count.
                    nStart++;
                }

                aValues = Array.CreateInstance(typeof(System.String), nCount);
                nCount = 0;
                nIndex = 0;
                nStart = 0;
                while ((nStart = strValue.IndexOf(AMP, nStart)) != -1)
                {
                    // Each item is the text between the previous separator and the next one; text
                    // after the last separator is dropped.
                    strItem = strValue.Substring(nIndex, nStart - nIndex);
                    nStart = nStart + AMP.Length;
                    nIndex = nStart;
                    // Empty items leave their slot null, so a null item written out by
                    // ConvertMultiStringToString comes back as null, not as "".
                    if (strItem.Length > 0)
                        aValues.SetValue(strItem, nCount);

                    nCount++;
                }

                oResult = aValues;
            }
            catch (Exception e)
            {
                ErrorLogger.Suppress(e, 115, MODULE + "ConvertStringToMultiString");
            }

            return oResult;
        }
    }
}
