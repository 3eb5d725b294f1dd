/*
 * Wraps Microsoft.Win32.RegistryKey reads, writes and deletes so that callers get a typed value or
 * a supplied default instead of an exception, and converts registry values to and from single
 * strings. Each registry-touching method first checks WzSession.IsLoaded() and, when it is false,
 * returns its default without opening anything. Overloads taking a top key and subkey path open
 * the subkey for the call and dispose it on exit, some of them delegating to the overload that
 * takes an open key; GetKey instead hands the opened key back. Errors go to
 * Globals.ExceptionProcessor with a site number and context text instead of being thrown, except
 * in the subkey form of SetValue.
 */
using System;
using System.Globalization;
using Microsoft.Win32;

namespace IsUtils
{
    public class IsRegistryKey
    {
        private const string wzs = "IsRegistryKey";
        private const string wzt = "&#";

        /// <summary>
        /// Opens the subkey writable and writes keyValue unchanged, with no byte-array conversion.
        /// A missing subkey makes this a silent no-op, and since there is no try block, exceptions
        /// from opening or writing reach the caller.
        /// </summary>
        public static void SetValue(RegistryKey topkey, string subkey, string name, object keyValue)
        {
            if (!WzSession.IsLoaded())
                return;

            using (RegistryKey registryKey = topkey.OpenSubKey(subkey, true))
            if (registryKey != null)
            {
                registryKey.SetValue(name, keyValue);
            }
        }

        public static void SetValue(RegistryKey key, string name, object keyValue)
        {
            if (!WzSession.IsLoaded())
                return;

            try
            {
                // A null keyValue is skipped, leaving any existing value untouched.
                if (keyValue != null)
                {
                    // A byte[] is replaced by its hex text, so {0x0A, 0xFF} is stored as the
                    // string value "0AFF", which ConvertStringToBinary can turn back into bytes.
                    if (keyValue.GetType().Name.Equals("Byte[]"))
                    {
                        keyValue = IsRegistryKey.ConvertBinaryToString(keyValue);
                        key.SetValue(name, keyValue);
                    }
                    else
                    {
                        key.SetValue(name, keyValue);
                    }
                }
            }
            catch (ArgumentNullException anex)
            {
                // Each exception type is reported with its own site number and none is rethrown,
                // so a failed write shows up only through the exception processor.
                Globals.ExceptionProcessor.ProcessException(anex, string.Concat("SetValue. name: ", key.Name, name), 5, "IsRegistryKey");
            }
            catch (ArgumentException aex)
            {
                Globals.ExceptionProcessor.ProcessException(aex, string.Concat("SetValue. name: ", key.Name, name), 10, "IsRegistryKey");
            }
            catch (ObjectDisposedException odex)
            {
                Globals.ExceptionProcessor.ProcessException(odex, string.Concat("SetValue. name: ", key.Name, name), 15, "IsRegistryKey");
            }
            catch (UnauthorizedAccessException uaex)
            {
                Globals.ExceptionProcessor.ProcessException(uaex, string.Concat("SetValue. name: ", key.Name, name), 20, "IsRegistryKey");
            }
            catch (System.Security.SecurityException sex)
            {
                Globals.ExceptionProcessor.ProcessException(sex, string.Concat("SetValue. name: ", key.Name, name), 25, "IsRegistryKey");
            }
            catch (Exception ex)
            {
                Globals.ExceptionProcessor.ProcessException(ex, string.Concat("SetValue. name: ", key.Name, name), 30, "IsRegistryKey");
            }
        }

        /// <summary>
        /// Returns the subkey opened read-only, or null when it is missing, the session is not
        /// loaded or opening fails. The caller owns the returned key and should dispose it.
        /// </summary>
        public static RegistryKey GetKey(RegistryKey topkey, string subkey)
        {
            if (!WzSession.IsLoaded())
                return null;

            try
            {
                return topkey.OpenSubKey(subkey, false);
            }
            catch (Exception exc)
            {
                Globals.ExceptionProcessor.ProcessException(exc, string.Concat("IsRegistryKey::GetKey ", subkey), 120, "IsRegistryKey");
            }
            return null;
        }

        /// <summary>
        /// Returns the raw stored object as the registry gives it, with no conversion, or null when
        /// the subkey or value is missing or opening fails; the subkey is disposed before
        /// returning.
        /// </summary>
        public static object GetValue(RegistryKey topkey, string subkey, string name)
        {
            if (!WzSession.IsLoaded())
                return null;

            try
            {
                using (RegistryKey registryKey = topkey.OpenSubKey(subkey, false))
                if (registryKey != null)
                {
                    return registryKey.GetValue(name);
                }
            }
            catch (Exception ex)
            {
                Globals.ExceptionProcessor.ProcessException(ex, string.Concat("IsRegistryKey::GetValue ", subkey, name), 35, "IsRegistryKey");
            }
            return null;
        }

        public static object GetValue(RegistryKey key, string name)
        {
            // objValue starts null, so any caught failure returns null. Unlike the subkey
            // overload, each exception type is logged separately.
            object objValue = null;
            if (!WzSession.IsLoaded())
                return null;

            try
            {
                objValue = key.GetValue(name);
            }
            catch (ArgumentException argex)
            {
                Globals.ExceptionProcessor.ProcessException(argex, "GetValue_str", 40, "IsRegistryKey");
            }
            catch (ObjectDisposedException odex)
            {
                Globals.ExceptionProcessor.ProcessException(odex, "GetValue_str", 45, "IsRegistryKey");
            }
            catch (System.Security.SecurityException sex)
            {
                Globals.ExceptionProcessor.ProcessException(sex, "GetValue_str", 50, "IsRegistryKey");
            }
            catch (Exception ex)
            {
                Globals.ExceptionProcessor.ProcessException(ex, "GetValue_str", 55, "IsRegistryKey");
            }
            return objValue;
        }

        /// <summary>
        /// Never returns null: a missing subkey, a failure or a non-string value all give
        /// string.Empty.
        /// </summary>
        public static string GetStringValue(RegistryKey topkey, string subkey, string name)
        {
            if (!WzSession.IsLoaded())
                return string.Empty;

            try
            {
                using (RegistryKey registryKey = topkey.OpenSubKey(subkey))
                if (registryKey != null)
                {
                    return GetStringValue(registryKey, name);
                }
            }
            catch (Exception ex)
            {
                Globals.ExceptionProcessor.ProcessException(ex, string.Concat("IsRegistryKey: GetStringValue ", topkey.Name, subkey, name), 60, "IsRegistryKey");
            }
            return string.Empty;
        }

        public static string GetStringValue(RegistryKey key, string name)
        {
            string strValue = string.Empty;
            if (!WzSession.IsLoaded())
                return string.Empty;

            try
            {
                // The cast succeeds only for string kinds; a DWORD 5 throws InvalidCastException,
                // which is logged, and the result stays empty.
                strValue = (string)key.GetValue(name);
            }
            catch (Exception ex)
            {
                Globals.ExceptionProcessor.ProcessException(ex, string.Concat("GetStringValue_2str ", key.Name, name), 65, "IsRegistryKey");
            }
            // Covers a missing value, where GetValue returns null and the cast yields null.
            if (strValue == null)
                strValue = string.Empty;

            return strValue;
        }

        public static int GetIntValue(RegistryKey topkey, string subkey, string name, int nDefault)
        {
            if (!WzSession.IsLoaded())
                return nDefault;

            try
            {
                using (RegistryKey registryKey = topkey.OpenSubKey(subkey))
                if (registryKey != null)
                {
                    return GetIntValue(registryKey, name, nDefault);
                }
            }
            catch (Exception ex)
            {
                Globals.ExceptionProcessor.ProcessException(ex, string.Concat("GetIntValue ", topkey.Name, subkey, name), 70, "IsRegistryKey");
            }
            return nDefault;
        }

        public static int GetIntValue(RegistryKey key, string name, int nDefault)
        {
            // nValue starts at nDefault so that a failed cast keeps the default.
            int nValue = nDefault;
            if (!WzSession.IsLoaded())
                return nDefault;

            try
            {
                object objValue = key.GetValue(name);
                if (objValue != null)
                {
                    // Unboxing accepts only a boxed int, that is a DWORD: a string value "5" or a
                    // QWORD throws InvalidCastException, is logged, and nDefault is returned.
                    nValue = (int)objValue;
                }
                else
                {
                    nValue = nDefault;
                }
            }
            catch (Exception ex)
            {
                Globals.ExceptionProcessor.ProcessException(ex, "IsRegistryKey::GetIntValue", 75, "IsRegistryKey");
            }
            return nValue;
        }

        /// <summary>
        /// Shorthand with a default of 0.
        /// </summary>
        public static int GetIntValue(RegistryKey key, string name)
        {
            return GetIntValue(key, name, 0);
        }

        public static bool GetBoolValue(RegistryKey topkey, string subkey, string name, bool bDefault)
        {
            if (!WzSession.IsLoaded())
                return bDefault;

            try
            {
                using (RegistryKey registryKey = topkey.OpenSubKey(subkey))
                if (registryKey != null)
                {
                    return GetBoolValue(registryKey, name, bDefault);
                }
            }
            catch (Exception ex)
            {
                Globals.ExceptionProcessor.ProcessException(ex, string.Concat("GetBoolValue ", topkey.Name, subkey, name), 80, "IsRegistryKey");
            }
            return bDefault;
        }

        public static bool GetBoolValue(RegistryKey key, string name, bool bDefault)
        {
            bool bValue = bDefault;
            if (!WzSession.IsLoaded())
                return bDefault;

            try
            {
                object objValue = key.GetValue(name);
                if (objValue != null)
                {
                    // Convert.ToBoolean maps a DWORD 0 to false and any other number to true, and
                    // parses the strings "True" or "false" regardless of case; a string such as
                    // "1" throws FormatException, is logged, and bDefault is kept.
                    bValue = System.Convert.ToBoolean(objValue);
                }
            }
            catch (Exception ex)
            {
                Globals.ExceptionProcessor.ProcessException(ex, string.Concat("IsRegistryKey::GetBoolValue ", key.Name, name), 85, "IsRegistryKey");
            }
            return bValue;
        }

        public static void Delete(RegistryKey topkey, string subkey, string name)
        {
            if (!WzSession.IsLoaded())
                return;

            try
            {
                using (RegistryKey registryKey = topkey.OpenSubKey(subkey, true))
                if (registryKey != null)
                {
                    // DeleteValue throws when the value does not exist, so deleting an absent
                    // value is logged rather than ignored; a missing subkey is skipped without a
                    // log.
                    registryKey.DeleteValue(name);
                }
            }
            catch (Exception ex)
            {
                Globals.ExceptionProcessor.ProcessException(ex, "IsRegistryKey::Delete", 90, "IsRegistryKey");
            }
        }

        /// <summary>
        /// Turns a registry value into text according to its runtime type name: Int32 by
        /// Convert.ToString, string as it is, string[] through ConvertMultiStringToString and
        /// byte[] through ConvertBinaryToString. Null and any other type, such as a long, yield
        /// string.Empty.
        /// </summary>
        public static string ConvertToString(object oValue)
        {
            string strReturnValue = string.Empty;
            string strRegistryType = "string";

            try
            {
                if (oValue != null)
                {
                    strRegistryType = oValue.GetType().Name.ToLower();
                }
                if (strRegistryType.Equals("int32"))
                {
                    strRegistryType = "_dword";
                    if (oValue != null)
                    {
                        strReturnValue = System.Convert.ToString(oValue);
                    }
                }
                else if (strRegistryType.Equals("string"))
                {
                    strRegistryType = "_string";
                    if (oValue != null)
                    {
                        strReturnValue = oValue.ToString();
                    }
                }
                else if (strRegistryType.Equals("string[]"))
                {
                    strRegistryType = "_multi_string";
                    strReturnValue = IsRegistryKey.ConvertMultiStringToString(oValue);
                }
                else if (strRegistryType.Equals("byte[]"))
                {
                    strRegistryType = "_binary";
                    strReturnValue = IsRegistryKey.ConvertBinaryToString(oValue);
                }
            }
            catch (Exception ex)
            {
                Globals.ExceptionProcessor.ProcessException(ex, "IsRegistryKey::ConvertToString", 95, "IsRegistryKey");
            }
            return strReturnValue;
        }

        /// <summary>
        /// Renders each byte as two upper-case hex digits with no separator, so {0x0A, 0xFF} gives
        /// "0AFF" and an empty array gives string.Empty. A null or non-byte[] argument fails, is
        /// logged, and returns string.Empty.
        /// </summary>
        public static string ConvertBinaryToString(object oValue)
        {
            int nLength;
            int i;
            string strValue = default;
            string strReturnValue = string.Empty;
            try
            {
                var byteArray = (byte[])oValue;
                nLength = byteArray.GetLength(0);

                for (i = 0; i < nLength; i++)
                {
                    strValue = byteArray[i].ToString("X2");
                    strReturnValue = strReturnValue + strValue;
                }
            }
            catch (Exception ex)
            {
                Globals.ExceptionProcessor.ProcessException(ex, 100, "IsRegistryKey::ConvertBinaryToString");
            }
            return strReturnValue;
        }

        /// <summary>
        /// Reverses ConvertBinaryToString by reading two hex digits per byte: "0AFF" gives {10,
        /// 255}. A null string or one shorter than two characters returns null.
        /// </summary>
        public static byte[] ConvertStringToBinary(string strValue)
        {
            int nLength = strValue?.Length ?? 0;
            if (nLength < 2)
                return null;

            // The array is sized nLength / 2 up front. On an odd length such as "0AF", byte 0x0A
            // is filled, reading the lone last digit throws, the exception is logged, and the
            // one-byte array is still returned. A non-hex pair likewise stops parsing and leaves
            // the later bytes zero.
            var byteArray = new byte[nLength / 2];
            try
            {
                int k = 0;
                int i = 0;
                while (i < nLength)
                {
                    int j = int.Parse(strValue.Substring(i, 2), NumberStyles.AllowHexSpecifier);
                    byteArray[k] = System.Convert.ToByte(j);
                    i = i + 2;
                    k = k + 1;
                }
            }
            catch (Exception ex)
            {
                Globals.ExceptionProcessor.ProcessException(ex, 105, "IsRegistryKey::ConvertStringToBinary");
            }
            return byteArray;
        }

        /// <summary>
        /// Joins the elements, each followed by the "&amp;#" separator including the last, so {"a",
        /// "b"} gives "a&amp;#b&amp;#". A null element adds only the separator, and an empty array
        /// gives string.Empty.
        /// </summary>
        public static string ConvertMultiStringToString(object oValue)
        {
            int i;
            string strReturnValue = string.Empty;
            try
            {
                var vValue = (Array)oValue;
                for (i = 0; i < vValue.Length; i++)
                {
                    strReturnValue = strReturnValue + vValue.GetValue(i)?.ToString();
                    strReturnValue = strReturnValue + "&#";
                }
            }
            catch (Exception ex)
            {
                Globals.ExceptionProcessor.ProcessException(ex, 110, "IsRegistryKey::ConvertMultiStringToString");
            }
            return strReturnValue;
        }

        public static object ConvertStringToMultiString(string strValue)
        {
            int lStart = default;
            string strCheckValue = default;

            // A null strValue makes IndexOf throw; the exception is logged and null is returned.
            object returnObject = null;
            try
            {
                int i = 0;
                int j = 0;
                // The first pass counts separators to size the array, moving one character past
                // each match before searching again.
                while ((i = strValue.IndexOf("&#", i)) != -1)
                {
                    j = j + 1;
                    i = i + 1;
                }
                Array strArray = Array.CreateInstance(typeof(string), j);
                j = 0;
                i = 0;
                lStart = 0;
                // The second pass takes the text between separators: "a&#b&#" gives {"a", "b"}.
                // Text after the last separator is dropped, so "a&#b" gives {"a"}, and an empty
                // segment leaves its slot null, so "&#b&#" gives {null, "b"}.
                while ((i = strValue.IndexOf("&#", i)) != -1)
                {
                    strCheckValue = strValue.Substring(lStart, i - lStart);
                    i = i + "&#".Length;
                    lStart = i;
                    if (strCheckValue.Length > 0)
                    {
                        strArray.SetValue(strCheckValue, j);
                    }
                    j = j + 1;
                }
                returnObject = strArray;
            }
            catch (Exception ex)
            {
                Globals.ExceptionProcessor.ProcessException(ex, 115, "IsRegistryKey::ConvertStringToMultiString");
            }
            return returnObject;
        }
    }
}
