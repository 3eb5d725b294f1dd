/*
 * Static helpers that read, write and delete Windows registry values through
 * Microsoft.Win32.RegistryKey, plus converters between registry value objects and text. Most
 * operations come in pairs: the overload taking a parent key and subkey path opens the subkey,
 * disposes it through a using declaration, and delegates to the overload taking an already open
 * key. The SetValue pair swallows exceptions and reports false, while most readers fall back to
 * null, an empty string or a caller default when the subkey or value is absent. The converters
 * turn byte arrays into hex text and back, and join string arrays with the separator
 * QlmFile.QFileHelperClass.FilePath, which ConvertStringToMultiString splits on again.
 */
using System;
using Microsoft.Win32;
using System.Runtime.Versioning;

#nullable disable

namespace QlmLicenseLib
{
    /// <summary>
    /// This is a helper class used for registering keys in Windows registry
    /// </summary>
    public class IsRegistryKey
    {
        #region Constructors
        private const string sModuleName = "IsRegistryKey";

        private const string sGD_QlmS = "&#";

        public IsRegistryKey()
        {
        }
        #endregion
        #region Methods
        /// <summary>
        /// Opens the subkey with write access but never creates it, so a missing subkey gives
        /// false, as does any exception raised while opening or writing.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public static bool SetValue(RegistryKey topkey, string subkey, string name, object keyValue)
        {
            bool bReturn = false;
            try
            {
                using RegistryKey nKey = topkey.OpenSubKey(subkey, RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (nKey != null)
                {
                    bReturn = SetValue(nKey, name, keyValue);
                }
            }
            catch (System.Security.SecurityException ex)
            {
                bReturn = false;
            }
            catch (UnauthorizedAccessException ex)
            {
                bReturn = false;
            }
            catch
            {
            }

            return bReturn;
        }

        /// <summary>
        /// A null keyValue returns false without touching the registry. Every exception is caught,
        /// so the caller only ever sees true or false.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public static bool SetValue(RegistryKey key, string name, object keyValue)
        {
            string strTypeName = null;
            int inKeyValue = 0;
            bool bReturn = false;

            if (keyValue != null)
            {
                try
                {
                    // GetType().ToString() yields the fully qualified type name, for example
                    // "System.Boolean", which is compared against
                    // QlmFile.QFileHelperClass.PathDirChar; on a match the value is stored as an
                    // Int32, otherwise RegistryKey.SetValue infers the registry kind from the
                    // object.
                    strTypeName = keyValue.GetType().ToString();
                    if (strTypeName.Equals(QlmFile.QFileHelperClass.PathDirChar))
                    {
                        inKeyValue = Convert.ToInt32(keyValue);
                        key.SetValue(name, inKeyValue);
                        bReturn = true;
                    }
                    else
                    {
                        key.SetValue(name, keyValue);
                        bReturn = true;
                    }
                }
                catch (System.Security.SecurityException ex)
                {
                }
                catch (UnauthorizedAccessException ex)
                {
                }
                catch
                {
                }
            }

            return bReturn;
        }

        /// <summary>
        /// The subkey is opened read-only; null comes back both when the subkey is missing and when
        /// the value is absent, and exceptions from OpenSubKey are not caught here.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public static object GetValue(RegistryKey topkey, string subkey, string name)
        {
            using RegistryKey nKey = topkey.OpenSubKey(subkey, false);
            if (nKey != null)
                return nKey.GetValue(name);
            else
                return null;
        }

        [SupportedOSPlatform("windows")]
        public static object GetValue(RegistryKey key, string name)
        {
            return key.GetValue(name);
        }

        /// <summary>
        /// Returns an empty string when the subkey is missing and also when the inner overload
        /// throws, for instance on a value that is not a string.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public static string GetStringValue(RegistryKey topkey, string subkey, string name)
        {
            try
            {
                using RegistryKey nKey = topkey.OpenSubKey(subkey);
                if (nKey != null)
                {
                    return GetStringValue(nKey, name);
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
            string strReturn = string.Empty;
            // A direct cast, so a DWORD or binary value throws InvalidCastException; an absent
            // value becomes an empty string.
            strReturn = (String)key.GetValue(name);
            if (strReturn == null)
                strReturn = string.Empty;

            return strReturn;
        }

        /// <summary>
        /// Falls back to nDefault only when the subkey is missing; a missing value is handled by
        /// the inner overload.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public static int GetIntValue(RegistryKey topkey, string subkey, string name, int nDefault)
        {
            using RegistryKey nKey = topkey.OpenSubKey(subkey);
            if (nKey != null)
            {
                return GetIntValue(nKey, name, nDefault);
            }
            else
            {
                return nDefault;
            }

        }

        [SupportedOSPlatform("windows")]
        public static int GetIntValue(RegistryKey key, string name, int nDefault)
        {
            int nReturn = nDefault;
            object Value = key.GetValue(name);
            if (Value != null)
            {
                // Unboxing requires the stored object to be an Int32 (a DWORD); a string or QWORD
                // value throws InvalidCastException, which is not caught.
                nReturn = (int)Value;
            }
            else
            {
                nReturn = nDefault;
            }

            return nReturn;
        }

        [SupportedOSPlatform("windows")]
        public static int GetIntValue(RegistryKey key, string name)
        {
            // Uses 0 as the default for an absent value.
            return GetIntValue(key, name, 0);

        }

        [SupportedOSPlatform("windows")]
        public static bool GetBoolValue(RegistryKey topkey, string subkey, string name, bool bDefault)
        {
            using RegistryKey nKey = topkey.OpenSubKey(subkey);
            if (nKey != null)
            {
                return GetBoolValue(nKey, name, bDefault);
            }
            else
            {
                return bDefault;
            }

        }

        [SupportedOSPlatform("windows")]
        public static bool GetBoolValue(RegistryKey key, string name, bool bDefault)
        {
            bool bReturn = bDefault;
            object Value = key.GetValue(name);
            if (Value != null)
            {
                // Convert.ToBoolean maps a stored DWORD of 1 to true and 0 to false; a string
                // value must read "True" or "False", ignoring case, or a FormatException is
                // thrown.
                bReturn = Convert.ToBoolean(Value);
            }
            else
            {
                bReturn = bDefault;
            }

            return bReturn;
        }

        /// <summary>
        /// A missing subkey is silently ignored, but RegistryKey.DeleteValue(name) throws
        /// ArgumentException when the named value does not exist.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public static void Delete(RegistryKey topkey, string subkey, string name)
        {
            using RegistryKey nKey = topkey.OpenSubKey(subkey, true);
            if (nKey != null)
                nKey.DeleteValue(name);
            return;
        }

        [SupportedOSPlatform("windows")]
        public static void DeleteKey(RegistryKey topkey, string subkey)
        {
            if (topkey != null)
            {
                // The probe only checks that the subkey exists; it is disposed before
                // DeleteSubKeyTree removes the key and all of its descendants, and a null topkey
                // does nothing.
                RegistryKey probe = topkey.OpenSubKey(subkey, false);
                probe?.Dispose();
                if (probe != null)
                    topkey.DeleteSubKeyTree(subkey);
            }
        }

        /// <summary>
        /// Converts a registry value to its string representation
        /// </summary>
        /// <param name="oValue"></param>
        /// <returns></returns>
        public static string ConvertToString(object oValue)
        {
            // Chooses the conversion from the runtime type name. Null is treated as "String" and
            // yields an empty string; byte[] { 0x0A, 0xFF } becomes "hex:0aff"; an Int32 of 42
            // becomes "42"; a string[] is joined by ConvertMultiStringToString; any other type,
            // such as Int64, yields an empty string.
            string Results = string.Empty;
            string sValueType = "String";

            if (oValue != null)
                sValueType = oValue.GetType().Name;

            if (sValueType.Equals("Byte[]"))
            {
                sValueType = "Binary";
                if (oValue != null)
                {
                    Results = string.Format("hex:{0}", ConvertBinaryToString(oValue));
                }
            }
            else if (sValueType.Equals("String"))
            {
                sValueType = "String";
                if (oValue != null)
                {
                    Results = (string)oValue;
                }
            }
            else if (sValueType.Equals("Int32"))
            {
                sValueType = "Uint32";
                Results = Convert.ToString(oValue);
            }
            else if (sValueType.Equals("String[]"))
            {
                sValueType = "Multi_String";
                Results = ConvertMultiStringToString(oValue);
            }

            return Results;
        } /*ConvertToString*/

        /// <summary>
        /// Converts binary data to a hex string
        /// </summary>
        /// <param name="oValue"></param>
        /// <returns></returns>
        public static string ConvertBinaryToString(object oValue)
        {
            // Each byte is written as lowercase hex and padded to two characters, so 5 becomes "5"
            // and then "05", and { 0x05, 0xFF } becomes "05ff". An empty array gives an empty
            // string.
            string sDigits;
            string sHexRepr;
            byte[] BinValues;
            int iByteIndex, iMaxNumBytes;
            string strReturn = string.Empty;

            BinValues = (byte[])oValue;
            iByteIndex = 0;
            iMaxNumBytes = BinValues.Length;
            while (iByteIndex < iMaxNumBytes)
            {
                sHexRepr = Convert.ToString(BinValues[iByteIndex], 16);
                if (sHexRepr.Length == 1)
                    sHexRepr = string.Format("0{0}", sHexRepr);
                strReturn = string.Format("{0}{1}", strReturn, sHexRepr);
                iByteIndex += 1;
            }

            return strReturn;
        } /*ConvertBinaryToString*/


        /// <summary>
        /// Converts a hex string to binary data
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public static byte[] ConvertStringToBinary(string strValue)
        {
            // Expects an even number of hex digits with no prefix; each pair becomes one byte, so
            // "0aff" gives { 0x0A, 0xFF }. Input shorter than two characters returns null, and a
            // non-hex pair makes Convert.ToInt32 throw FormatException.
            byte[] Results;
            int iByteIndex, iStrIndex;
            int iMaxNumBytes;
            string hexRepr;

            iMaxNumBytes = strValue.Length;

            if (iMaxNumBytes < 2)
                return null;

            // One byte per two characters, so a six-character string allocates three bytes.
            Results = new byte[(iMaxNumBytes / 2)];
            iByteIndex = 0;
            iStrIndex = 0;
            while (iStrIndex < iMaxNumBytes)
            {
                hexRepr = strValue.Substring(iStrIndex, 2);
                Results[iByteIndex] = Convert.ToByte(Convert.ToInt32(hexRepr, 16));
                iStrIndex += 2;
                iByteIndex += 1;
            }

            return Results;
        } /*ConvertStringToBinary*/



        /// <summary>
        /// ConvertMultiStringToString(object oValue) as string
        /// </summary>
        public static string ConvertMultiStringToString(object oValue)
        {
            // Every element is followed by the separator, the last one included, so { "a", "b" }
            // becomes "a", separator, "b", separator. A null element contributes only the
            // separator, and an empty array gives an empty string.
            string strReturn = string.Empty;
            string strRegParam = null;
            Array aryMultiValues;

            int iIndex = 0;
            aryMultiValues = (Array)oValue;
            while (iIndex < aryMultiValues.Length)
            {
                strRegParam = aryMultiValues.GetValue(iIndex)?.ToString();
                strReturn = string.Concat(strReturn, (String)strRegParam);
                strReturn = string.Concat(strReturn, QlmFile.QFileHelperClass.FilePath);
                iIndex += 1;
            }

            return strReturn;
        } 	/*ConvertMultiStringToString*/

        /// <summary>
        /// ConvertStringToMultiString(string strValue) As Object
        /// </summary>
        public static object ConvertStringToMultiString(string strValue)
        {
            // The first pass counts separator occurrences to size the array; the second pass
            // copies the text between consecutive separators. Text after the last separator is
            // dropped, which matches the trailing separator ConvertMultiStringToString writes, so
            // "a", separator, "b", separator gives { "a", "b" }.
            string strRegValue;
            int iRegPtr;
            int iLinkPtr;
            int iCount = 0;
            int iPathLen;
            Array array;

            //' Count the number of substrings first.
            iRegPtr = 0;
            while ((iRegPtr = strValue.IndexOf(QlmFile.QFileHelperClass.FilePath, iRegPtr)) != -1)
            {
                iCount += 1;
                iRegPtr += 1;
            }

            array = Array.CreateInstance(typeof(string), iCount);

            iRegPtr = 0;
            iCount = 0;
            while ((iLinkPtr = strValue.IndexOf(QlmFile.QFileHelperClass.FilePath, iRegPtr)) != -1)
            {
                iPathLen = iLinkPtr - iRegPtr;
                strRegValue = strValue.Substring(iRegPtr, iPathLen);
                iLinkPtr += QlmFile.QFileHelperClass.FilePath.Length;
                iRegPtr = iLinkPtr;
                // An empty segment, produced by two adjacent separators, leaves its array slot
                // null rather than an empty string, while iCount still advances to keep the later
                // elements in position.
                if (strRegValue.Length > 0)
                {
                    array.SetValue(strRegValue, iCount);
                }
                iCount += 1;
            }

            return array;
        } /*ConvertStringToMultiString*/

        #endregion    
    }
}
