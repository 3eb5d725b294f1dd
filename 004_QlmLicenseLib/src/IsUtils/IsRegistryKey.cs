/*
 * Static helpers that read, write and delete Windows registry values, and that convert raw
 * registry value objects to and from strings. Each registry method first checks
 * OperatingSystem.IsWindows, either directly or through the overload it delegates to. On other
 * platforms it returns its default: nothing, null, string.Empty or the caller's default. The
 * overloads taking a parent key and subkey path open the subkey, pass the open key to the matching
 * overload, and dispose it; a missing subkey gives the default. The string, int and bool readers
 * all build on the object GetValue, and most failures are caught and logged through IsApp rather
 * than rethrown.
 */
using System;
using Microsoft.Win32;

namespace IsUtils
{
    public class IsRegistryKey
    {
        // Debug
        const string MODULE = "IsRegistryKey";
        const string BINARY_SEP = "&#";

        // OS Key read Functions

        public IsRegistryKey() { }


        #region Set Methods

        // SetValue
        public static void SetValue(RegistryKey topkey, string subkey, string name,
                                    object keyValue)
        {
            // The Microsoft.Win32 registry API works only on Windows, so on other platforms the
            // call returns without doing anything.
            if (!OperatingSystem.IsWindows())
                return;

            RegistryKey key;

            // Opened writable; a missing subkey means nothing is written and nothing is logged.
            // The opened key is disposed once the write completes.
            using (key = topkey.OpenSubKey(subkey, true))
            {
                if (key != null)
                    SetValue(key, name, keyValue);
            }
        }

        // SetValue
        public static void SetValue(RegistryKey key, string name, object keyValue)
        {
            if (!OperatingSystem.IsWindows())
                return;

            try
            {
                // A null value is skipped without writing, because RegistryKey.SetValue rejects
                // null.
                if (keyValue != null)
                {
                    // A boxed bool is stored as its integer form, so true becomes 1 and false
                    // becomes 0, which GetBoolValue reads back through Convert.ToBoolean. Any
                    // other type goes straight to RegistryKey.SetValue, which picks the registry
                    // kind from the runtime type.
                    if (keyValue.GetType().ToString() == "System.Boolean")
                    {
                        int value;
                        value = Convert.ToInt32(keyValue);
                        key.SetValue(name, value);
                    }
                    else
                    {
                        key.SetValue(name, keyValue);
                    }
                }
            }
            catch (ArgumentNullException e)
            {
                // Each catch logs with its own code (5 to 30 in this method), so the log shows
                // which kind of failure happened; nothing is rethrown.
                IsApp.WriteException(e,
                                     string.Format("key={0}, name={1}", key.Name, name),
                                     5, MODULE);
            }
            catch (ArgumentException e)
            {
                IsApp.WriteException(e,
                                     string.Format("key={0}, name={1}", key.Name, name),
                                     10, MODULE);
            }
            catch (ObjectDisposedException e)
            {
                // Reading key.Name on a disposed key would itself throw ObjectDisposedException,
                // so only the value name is logged here.
                IsApp.WriteException(e,
                                     string.Format("name={0}", name),
                                     15, MODULE);
            }
            catch (UnauthorizedAccessException e)
            {
                IsApp.WriteException(e,
                                     string.Format("key={0}, name={1}", key.Name, name),
                                     20, MODULE);
            }
            catch (System.Security.SecurityException e)
            {
                IsApp.WriteException(e,
                                     string.Format("key={0}, name={1}", key.Name, name),
                                     25, MODULE);
            }
            catch (System.Exception e)
            {
                IsApp.WriteException(e,
                                     string.Format("key={0}, name={1}", key.Name, name),
                                     30, MODULE);
            }
        }

        #endregion


        #region Get Methods

        // GetKey
        public static RegistryKey GetKey(RegistryKey topkey, string subkey)
        {
            if (!OperatingSystem.IsWindows())
                return null;

            try
            {
                // Opens read-only and returns the key without disposing it, so the caller owns it.
                // A missing subkey returns null without logging.
                return topkey.OpenSubKey(subkey, false);
            }
            catch (System.Exception e)
            {
                IsApp.WriteException(e,
                                     string.Format("key={0}", subkey),
                                     120, MODULE);
            }
            return null;
        }

        // GetValue
        public static object GetValue(RegistryKey topkey, string subkey, string name)
        {
            if (!OperatingSystem.IsWindows())
                return null;

            try
            {
                RegistryKey key;

                // Returning from inside the using block still disposes the key; the value object
                // it returns does not need the key to stay open.
                using (key = topkey.OpenSubKey(subkey, false))
                {
                    if (key != null)
                        return GetValue(key, name);
                }
            }
            catch (System.Exception e)
            {
                IsApp.WriteException(e,
                                     string.Format("key={0}, name={1}", subkey, name),
                                     35, MODULE);
            }
            // Reached when the subkey is missing or when opening it threw.
            return null;
        }

        // GetValue
        public static object GetValue(RegistryKey key, string name)
        {
            object value = null;

            if (!OperatingSystem.IsWindows())
                return null;

            try
            {
                // A missing value name gives null. A failure, including a null key landing in the
                // last catch, is logged as information with a code from 40 to 55, and the method
                // also returns null.
                value = key.GetValue(name);
            }
            catch (ArgumentException e)
            {
                IsApp.WriteInformation(e, "IsRegistryKey.GetValue()", 40, MODULE);
            }
            catch (ObjectDisposedException e)
            {
                IsApp.WriteInformation(e, "IsRegistryKey.GetValue()", 45, MODULE);
            }
            catch (System.Security.SecurityException e)
            {
                IsApp.WriteInformation(e, "IsRegistryKey.GetValue()", 50, MODULE);
            }
            catch (System.Exception e)
            {
                IsApp.WriteInformation(e, "IsRegistryKey.GetValue()", 55, MODULE);
            }

            return value;
        }

        // GetStringValue
        public static string GetStringValue(RegistryKey topkey, string subkey, string name)
        {
            if (!OperatingSystem.IsWindows())
                return string.Empty;

            try
            {
                using RegistryKey key = topkey.OpenSubKey(subkey);
                if (key != null)
                    return GetStringValue(key, name);
            }
            catch (System.Exception e)
            {
                IsApp.WriteInformation(e,
                                       string.Format("Exception getting value of {0}\\{1}, {2}", topkey.Name, subkey, name),
                                       60, MODULE);
            }

            return string.Empty;
        }

        // GetStringValue
        public static string GetStringValue(RegistryKey key, string name)
        {
            string value = string.Empty;

            if (!OperatingSystem.IsWindows())
                return string.Empty;

            try
            {
                // The cast throws InvalidCastException for a non-string value such as a DWORD;
                // that is logged and value stays string.Empty.
                value = (string)GetValue(key, name);
            }
            catch (System.Exception e)
            {
                IsApp.WriteInformation(e,
                                       string.Format("Exception getting value of {0}, {1}", key.Name, name),
                                       65, MODULE);
            }

            // A missing value also becomes string.Empty, so this method never returns null.
            if (value == null)
                value = string.Empty;

            return value;
        }

        // GetIntValue
        public static int GetIntValue(RegistryKey topkey, string subkey, string name, int nDefault)
        {
            if (!OperatingSystem.IsWindows())
                return nDefault;

            try
            {
                using RegistryKey key = topkey.OpenSubKey(subkey);
                if (key != null)
                    return GetIntValue(key, name, nDefault);
            }
            catch (System.Exception e)
            {
                IsApp.WriteInformation(e,
                                       string.Format("Exception getting value of {0}\\{1}, {2}", topkey.Name, subkey, name),
                                       70, MODULE);
            }

            return nDefault;
        }

        // GetIntValue
        public static int GetIntValue(RegistryKey key, string name, int nDefault)
        {
            int value = nDefault;

            if (!OperatingSystem.IsWindows())
                return nDefault;

            try
            {
                // (int)v unboxes and succeeds only when the stored object is an int, as a DWORD
                // reads back. A QWORD (long) or a string such as "5" throws, is logged with code
                // 75, and value keeps nDefault.
                var v = GetValue(key, name);
                if (v != null)
                    value = (int)v;
                else
                    value = nDefault;
            }
            catch (System.Exception e)
            {
                IsApp.WriteInformation(e, "GetIntValue", 75, MODULE);
            }

            return value;
        }

        // GetIntValue
        public static int GetIntValue(RegistryKey key, string name)
        {
            // Uses 0 as the default when the value is missing or unreadable.
            return GetIntValue(key, name, 0);
        }

        // GetBoolValue
        public static bool GetBoolValue(RegistryKey topkey, string subkey, string name, bool bDefault)
        {
            if (!OperatingSystem.IsWindows())
                return bDefault;

            try
            {
                using RegistryKey key = topkey.OpenSubKey(subkey);
                if (key != null)
                    return GetBoolValue(key, name, bDefault);
            }
            catch (System.Exception e)
            {
                IsApp.WriteInformation(e,
                                       string.Format("Exception getting value of {0}\\{1}, {2}", topkey.Name, subkey, name),
                                       80, MODULE);
            }

            return bDefault;
        }

        // GetBoolValue
        public static bool GetBoolValue(RegistryKey key, string name, bool bDefault)
        {
            bool value = bDefault;

            if (!OperatingSystem.IsWindows())
                return bDefault;

            try
            {
                object oValue = GetValue(key, name);
                // Convert.ToBoolean treats any non-zero number as true, so a stored 1 reads back
                // true and 0 reads back false. A string must be "True" or "False"
                // (case-insensitive); otherwise the FormatException is logged and bDefault is
                // returned.
                if (oValue != null)
                    value = Convert.ToBoolean(oValue);
            }
            catch (System.Exception e)
            {
                IsApp.WriteInformation(e,
                                       string.Format("Exception getting value of {0}, {1}", key.Name, name),
                                       85, MODULE);
            }

            return value;
        }

        #endregion


        #region Delete Methods

        // Delete
        public static void Delete(RegistryKey topkey, string subkey, string name)
        {
            if (!OperatingSystem.IsWindows())
                return;

            try
            {
                using RegistryKey key = topkey.OpenSubKey(subkey, true);
                if (key != null)
                    key.DeleteValue(name);
            }
            catch (System.Exception e)
            {
                IsApp.WriteInformation(e, "Delete", 90, MODULE);
            }
        }

        #endregion


        #region Conversion Methods

        // ConvertToString
        public static string ConvertToString(object oValue)
        {
            string result = string.Empty;
            // When oValue is null, Type keeps this starting value, which is the same one the
            // second branch tests. A null input therefore takes that branch and returns
            // string.Empty.
            string Type = ik.a(300702);

            try
            {
                if (oValue != null)
                    Type = oValue.GetType().ToString();

                // Dispatches on the runtime type name. The first branch formats the value, the
                // second uses ToString, the third renders a byte array and the fourth joins an
                // array. Any other type returns string.Empty.
                if (Type == ik.a(300727))
                {
                    Type = ik.a(300744);
                    if (oValue != null)
                        result = string.Format(ik.a(300754), oValue);
                }
                else if (Type == ik.a(300702))
                {
                    Type = ik.a(295038);
                    if (oValue != null)
                        result = oValue.ToString();
                }
                else if (Type == ik.a(295033))
                {
                    Type = ik.a(295063);
                    result = ConvertBinaryToString(oValue);
                }
                else if (Type == ik.a(295082))
                {
                    Type = ik.a(295098);
                    result = ConvertMultiStringToString(oValue);
                }
            }
            catch (System.Exception e)
            {
                IsApp.WriteException(e, ik.a(295119), 95, ik.a(295121));
            }

            return result;
        }

        // ConvertBinaryToString
        public static string ConvertBinaryToString(object oValue)
        {
            string result = string.Empty;

            try
            {
                // Input that is not a byte[] fails this cast, and a null input fails at GetLength.
                // Both are logged and give string.Empty.
                byte[] bin = (byte[])oValue;
                int nLength = bin.GetLength(0);
                string value;
                for (int i = 0; i < nLength; i++)
                {
                    // Each byte is formatted with the same format strings and appended in order,
                    // so the output grows by one fixed-pattern piece per byte.
                    value = string.Format(ik.a(296974), bin[i].ToString(ik.a(297196)));
                    result += value;
                }
            }
            catch (System.Exception e)
            {
                IsApp.WriteException(e, 100, ik.a(297195));
            }

            return result;
        }

        // ConvertStringToBinary
        public static byte[] ConvertStringToBinary(string strValue)
        {
            int nLength = strValue.Length;
            // Strings shorter than two characters return null rather than an empty array.
            if (nLength < 2)
                return null;

            // Each pair of characters is one byte, so "0AFF" (length 4) gives a 2-byte array
            // holding 0x0A and 0xFF.
            byte[] binVal = new byte[nLength / 2];
            try
            {
                int n = 0;
                // i indexes the output and n the input; the loop ends on n, which advances by two
                // each pass.
                for (int i = 0; n < nLength; i++)
                {
                    // AllowHexSpecifier reads the pair as hex digits without a 0x prefix. A
                    // non-hex pair, or the lone last character of an odd-length string such as
                    // "0AF", throws. That is logged, and the array is returned with the bytes
                    // filled so far and zeros after them.
                    int val = int.Parse(strValue.Substring(n, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                    binVal[i] = Convert.ToByte(val);
                    n = n + 2;
                }
            }
            catch (System.Exception e)
            {
                IsApp.WriteException(e, 105, ik.a(297221));
            }

            return binVal;
        }

        // ConvertMultiStringToString
        public static string ConvertMultiStringToString(object oValue)
        {
            string result = string.Empty;

            try
            {
                Array array = (Array)oValue;
                for (int i = 0; i < array.Length; i++)
                {
                    // The separator is appended after every element, including the last one, so
                    // the text always ends with the separator unless the array is empty.
                    result += array.GetValue(i) + ik.a(297264);
                }
            }
            catch (System.Exception e)
            {
                IsApp.WriteException(e, 110, ik.a(297295));
            }

            return result;
        }

        // ConvertStringToMultiString
        public static object ConvertStringToMultiString(string strValue)
        {
            int n, nStartPos;
            string strTemp;

            object result = null;
            try
            {
                string seperator = ik.a(297281);
                int i = 0, val = 0;
                // The first pass counts separator occurrences to size the array, one slot per
                // occurrence. Text after the last separator gets no slot, so output from
                // ConvertMultiStringToString gives one slot per element.
                while ((i = strValue.IndexOf(seperator, i)) != -1)
                {
                    val++;
                    i++;
                }

                Array array = Array.CreateInstance(typeof(string), val);

                i = 0;
                n = 0;
                nStartPos = 0;
                while ((i = strValue.IndexOf(seperator, i)) != -1)
                {
                    strTemp = strValue.Substring(nStartPos, i - nStartPos);
                    i += seperator.Length;
                    nStartPos = i;
                    // An empty segment between two separators in a row leaves its slot null but
                    // still advances n, so the slot count matches the separator count.
                    if (strTemp.Length > 0)
                        array.SetValue(strTemp, n);
                    n++;
                }

                result = array;
            }
            catch (System.Exception e)
            {
                IsApp.WriteException(e, 115, ik.a(297321));
            }

            // Returns null when strValue is null or when any step throws.
            return result;
        }

        #endregion
    }
}
