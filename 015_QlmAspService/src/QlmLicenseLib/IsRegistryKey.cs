using Microsoft.Win32;
using System;

namespace QlmLicenseLib
{
    public partial class IsRegistryKey
    {
        /// <summary>
        /// Registry helpers return false, an empty string, null or the caller's default on failure
        /// instead of throwing, except where a read or delete is left unguarded.
        /// </summary>
        private const string sEncType = "IsRegistryKey";
        private const string sZero = "&#";

        /// <summary>
        /// Sets the specified value of a subkey
        /// </summary>
        /// <param name="topkey">Top level key (HKEY_CURRENT_USER)</param>
        /// <param name="subkey">Subkey to read/write value from/to</param>
        /// <param name="name">Name of value</param>
        /// <param name="keyValue">Actual value to set</param>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static bool SetValue(RegistryKey topkey, string subkey, string name, object keyValue)
        {
            try
            {
                // Opens with write access, since the value is set through this handle; a missing
                // subkey yields null and the method returns false.
                using RegistryKey key = topkey.OpenSubKey(subkey, RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (key != null)
                {
                    return SetValue(key, name, keyValue);
                }
            }
            catch (System.Security.SecurityException securityExpt)
            {
                return false;
            }
            catch (System.UnauthorizedAccessException uaExt)
            {
                return false;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Sets the specified value of a key
        /// </summary>
        /// <param name="key">Registry key to set</param>
        /// <param name="name">Name of value</param>
        /// <param name="keyValue">Actual value to set</param>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static bool SetValue(RegistryKey key, string name, object keyValue)
        {
            int nValue = 0;
            bool bRet = false;

            // A null value is never written; the method returns false without touching the key.
            if (keyValue != null)
            {
                try
                {
                    // The type name is compared as text, so only a boxed uint takes this path;
                    // every other type goes straight to RegistryKey.SetValue.
                    if (keyValue.GetType().ToString() == "System.UInt32")
                    {
                        // Convert.ToInt32 throws OverflowException for values above int.MaxValue,
                        // such as 3000000000; the bare catch turns that into a false return.
                        nValue = Convert.ToInt32(keyValue);
                        key.SetValue(name, nValue);
                        bRet = true;
                    }
                    else
                    {
                        key.SetValue(name, keyValue);
                        bRet = true;
                    }
                }
                catch (System.Security.SecurityException securityExpt)
                {
                }
                catch (System.UnauthorizedAccessException uaExt)
                {
                }
                catch
                {
                }
            }

            return bRet;
        }

        /// <summary>
        /// Gets a specified Registry value
        /// </summary>
        /// <param name="topkey">Top level key (HKEY_CURRENT_USER)</param>
        /// <param name="subkey">Subkey to read value from</param>
        /// <param name="name">Name of value to retrieve</param>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static object GetValue(RegistryKey topkey, string subkey, string name)
        {
            // Read-only open; a missing subkey gives null. Unlike SetValue, this is not wrapped in
            // try, so access errors reach the caller.
            using RegistryKey key = topkey.OpenSubKey(subkey, false);
            if (key != null)
            {
                return GetValue(key, name);
            }

            return null;
        }

        /// <summary>
        /// Gets a specified Registry value
        /// </summary>
        /// <param name="key">Registry key to read</param>
        /// <param name="name">Name of value to retrieve</param>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static object GetValue(RegistryKey key, string name)
        {
            return key.GetValue(name, null);
        }

        /// <summary>
        /// Gets a specified Registry value as a string
        /// </summary>
        /// <param name="topkey">Registry key to read</param>
        /// <param name="subkey">Subkey to read value from</param>
        /// <param name="name">Name of value to retrieve</param>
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
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets a specified Registry value as a string
        /// </summary>
        /// <param name="key">Registry key to read</param>
        /// <param name="name">Name of value to retrieve</param>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static string GetStringValue(RegistryKey key, string name)
        {
            string cRet = string.Empty;
            // The cast throws InvalidCastException if the stored value is not a string, for
            // example a DWORD; only the subkey overload catches that.
            cRet = (string)key.GetValue(name);
            if (cRet == null)
            {
                cRet = string.Empty;
            }
            return cRet;
        }

        /// <summary>
        /// Gets a specified Registry value as an integer
        /// </summary>
        /// <param name="topkey">Registry key to read</param>
        /// <param name="subkey">Subkey to read value from</param>
        /// <param name="name">Name of value to retrieve</param>
        /// <param name="nDefault">Default value</param>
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

        /// <summary>
        /// Gets a specified Registry value as an integer
        /// </summary>
        /// <param name="key">Registry key to read</param>
        /// <param name="name">Name of value to retrieve</param>
        /// <param name="nDefault">Default value</param>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static int GetIntValue(RegistryKey key, string name, int nDefault)
        {
            int nRet = nDefault;
            object oValue = key.GetValue(name, null);

            if (oValue != null)
            {
                // Direct unboxing succeeds only for a stored DWORD (int); a string such as "5" or
                // a QWORD throws InvalidCastException to the caller.
                nRet = (int)oValue;
            }
            else
            {
                nRet = nDefault;
            }

            return nRet;
        }

        /// <summary>
        /// Gets a specified Registry value as an integer
        /// </summary>
        /// <param name="key">Registry key to read</param>
        /// <param name="name">Name of value to retrieve</param>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static int GetIntValue(RegistryKey key, string name)
        {
            return GetIntValue(key, name, 0);
        }

        /// <summary>
        /// Gets a specified Registry value as a boolean
        /// </summary>
        /// <param name="topkey">Registry key to read</param>
        /// <param name="subkey">Subkey to read value from</param>
        /// <param name="name">Name of value to retrieve</param>
        /// <param name="bDefault">Default value</param>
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

        /// <summary>
        /// Gets a specified Registry value as a boolean
        /// </summary>
        /// <param name="key">Registry key to read</param>
        /// <param name="name">Name of value to retrieve</param>
        /// <param name="bDefault">Default value</param>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static bool GetBoolValue(RegistryKey key, string name, bool bDefault)
        {
            bool bRet = bDefault;
            object oValue = key.GetValue(name, null);

            if (oValue != null)
            {
                // Convert.ToBoolean accepts a DWORD (nonzero is true) or the strings
                // "True"/"False"; other text throws FormatException.
                bRet = Convert.ToBoolean(oValue);
            }
            return bRet;
        }

        /// <summary>
        /// Deletes a specified value
        /// </summary>
        /// <param name="topkey">Registry key to work with</param>
        /// <param name="subkey">Subkey to read value from</param>
        /// <param name="name">Name of value</param>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static void Delete(RegistryKey topkey, string subkey, string name)
        {
            using RegistryKey key = topkey.OpenSubKey(subkey, true);

            if (key != null)
            {
                // DeleteValue without a throwOnMissingValue argument throws ArgumentException when
                // the named value does not exist.
                key.DeleteValue(name);
            }
        }

        /// <summary>
        /// Deletes a specified subkey
        /// </summary>
        /// <param name="topkey">Registry key to work with</param>
        /// <param name="subkey">Subkey to be deleted</param>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static void DeleteKey(RegistryKey topkey, string subkey)
        {
            if (topkey != null)
            {
                // Checking first avoids the ArgumentException DeleteSubKeyTree throws for a
                // missing subkey, so deleting an absent key is a no-op.
                using RegistryKey key = topkey.OpenSubKey(subkey, false);
                if (key != null)
                {
                    topkey.DeleteSubKeyTree(subkey);
                }
            }
        }

        public static string ConvertToString(object oValue)
        {
            string cRet = string.Empty;
            // "String" is a sentinel for a null input, not a real type name; a null therefore
            // falls into the string branch and returns an empty string.
            string cValue = "String";

            if (oValue != null)
            {
                cValue = oValue.GetType().ToString();
            }

            // Values of any type not listed here, including a boxed int or long, return an empty
            // string.
            if (cValue == "System.UInt32")
            {
                cValue = "System.Int32";

                if (oValue != null)
                {
                    cRet = string.Format(@"{0}", oValue);
                }
            }
            else if (cValue == "String" || cValue == "System.String")
            {
                cValue = "System.String";

                if (oValue != null)
                {
                    cRet = Convert.ToString(oValue);
                }
            }
            else if (cValue == "System.Byte[]")
            {
                cValue = "System.Byte[]";
                // bytesToStringConverted and stringArrayToString are outside this file; the
                // reassignments of cValue in these branches do not affect the result.
                cRet = bytesToStringConverted((byte[])oValue);
            }
            else if (cValue == "System.String[]")
            {
                cValue = "System.String[]";
                cRet = stringArrayToString((string[])oValue);
            }
            return cRet;
        }

        public static string ConvertBinaryToString(object oValue)
        {
            string cRet = string.Empty;

            // Extract the binary data
            byte[] regBinDataBuffer = (byte[])oValue;

            // Get the length of the data
            int ncbRegData = regBinDataBuffer.GetLength(0);

            // Each byte becomes two uppercase hex digits, so { 0x0A, 0xFF } gives "0AFF" and the
            // output is twice the input length.
            for (int ctr = 0; ctr < ncbRegData; ctr++)
            {
                cRet += String.Format("{0:X2}", regBinDataBuffer[ctr]);
            }
            return cRet;
        }

        public static byte[] ConvertStringToBinary(string strValue)
        {
            byte[] bBufRet;
            int nByteLen;
            int nLen;
            int nSize;

            nSize = strValue.Length;

            // Strings shorter than two characters return null rather than an empty array.
            if (nSize < 2)
            {
                return null;
            }
            // For an odd length the last loop step reads past the end, so Substring throws; input
            // must be an even number of hex digits, e.g. "0AFF" gives { 0x0A, 0xFF }.
            bBufRet = new byte[nSize / 2];

            nLen = 0;
            for (nByteLen = 0; nByteLen < nSize; nByteLen = nByteLen + 2)
            {
                int iVal;
                string cVal = strValue.Substring(nByteLen, 2);

                // AllowHexSpecifier accepts digits without a "0x" prefix; any non-hex character
                // throws FormatException.
                iVal = Int32.Parse(cVal, System.Globalization.NumberStyles.AllowHexSpecifier);

                bBufRet[nLen] = (byte)iVal;
                nLen++;
            }
            return bBufRet;
        }

        public static string ConvertMultiStringToString(object oValue)
        {
            string cRet = string.Empty;
            int nCount = 0;

            Array aryValues = (Array)oValue;
            for (nCount = 0; nCount < aryValues.Length; nCount++)
            {
                cRet += Convert.ToString(aryValues.GetValue(nCount));
                // Every element, including the last, is followed by a line feed, so { "a", "b" }
                // gives "a\nb\n"; ConvertStringToMultiString expects this trailing terminator.
                cRet += '\x0A';
            }
            return cRet;
        }

        public static object ConvertStringToMultiString(string strValue)
        {
            int nLen = 0;
            int nSize = 0;
            int nIndex = 0;
            int nCount = 0;

            // First pass counts line feeds so the array is sized once; text after the last line
            // feed is not counted and is dropped.
            while ((nIndex = strValue.IndexOf('\x0A', nIndex)) != -1)
            {
                nCount++;
                nIndex++;
            }
            Array aryString = Array.CreateInstance(typeof(string), nCount);

            nSize = 0;
            nIndex = 0;
            nCount = 0;
            while ((nIndex = strValue.IndexOf('\x0A', nIndex)) != -1)
            {
                // nSize marks the start of the current line and nIndex its terminating line feed,
                // so "a\nb\n" yields lines at 0..1 and 2..3.
                nLen = nIndex - nSize;

                string cReplace = strValue.Substring(nSize, nLen);

                nIndex++;
                nSize = nIndex;

                // An empty line leaves its slot null instead of "", so "a\n\nb\n" gives { "a",
                // null, "b" }.
                if (cReplace.Length > 0)
                {
                    aryString.SetValue(cReplace, nCount);
                }

                nCount++;
            }
            return aryString;
        }
    }
}
