/*
 * Reads, writes and deletes Windows registry values under a parent key, and turns registry data
 * into text and back. Most accessors come in pairs: the overload taking a parent key and subkey
 * path opens the subkey, disposes it through a using declaration, and hands the open key to the
 * overload that takes only a key. A missing subkey gives that method's fallback (false, null, an
 * empty string or the caller's default) rather than creating the subkey. The conversion helpers
 * pick an encoding by runtime type and have inverse parsers for the hex and null-separated forms.
 */
using Microsoft.Win32;
using System;

namespace QlmLicenseLib
{
    public class IsRegistryKey
    {
        private const string ISREGISTRYKEY = "IsRegistryKey";
        private const string GETSTRING = "&#";


        // Helper functions to manage the registry

        public IsRegistryKey()
        {

        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static bool SetValue(RegistryKey topkey, string subkey, string name, object keyValue)
        {
            try
            {
                // Opened with write access because the value is written through this handle; a
                // missing subkey returns null here, so nothing is created and the method returns
                // false.
                using var regK = topkey.OpenSubKey(subkey, RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (regK != null)
                {
                    return (SetValue(regK, name, keyValue));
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

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static bool SetValue(RegistryKey key, string name, object keyValue)
        {
            int value = 0;
            bool ret = false;

            // A null value is never written and the method returns false.
            if (null != keyValue)
            {
                try
                {

                    // A UInt32 is converted to a signed int before writing, so 5u is stored as the
                    // int 5; Convert.ToInt32 throws OverflowException above int.MaxValue, which
                    // the bare catch turns into false.
                    if (keyValue.GetType().Name == "UInt32")
                    {
                        value = Convert.ToInt32(keyValue);
                        key.SetValue(name, (object)value);
                        ret = true;
                    }
                    else
                    {
                        key.SetValue(name, keyValue);
                        ret = true;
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

            return ret;
        }


        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static object GetValue(RegistryKey topkey, string subkey, string name)
        {
            // Opened read-only and outside any try block, so registry exceptions reach the caller;
            // a missing subkey yields null.
            using var regK = topkey.OpenSubKey(subkey, false);
            if (regK != null)
            {
                return (GetValue(regK, name));
            }

            return null;
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static object GetValue(RegistryKey key, string name)
        {
            return (key.GetValue(name));
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static string GetStringValue(RegistryKey topkey, string subkey, string name)
        {
            // Get the value from the registry.
            try
            {
                // Unlike the key overload, every exception here, including a cast failure on a
                // non-string value, is swallowed and an empty string returned.
                using var regK = topkey.OpenSubKey(subkey);
                if (regK != null)
                    return (GetStringValue(regK, name));
            }
            catch
            {

            }
            return (string.Empty);
        }


        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static string GetStringValue(RegistryKey key, string name)
        {
            var strRegKeyValue = string.Empty;
            // Retrieve registry key value
            strRegKeyValue = (string)key.GetValue(name);
            // An absent value comes back as null and is normalised to an empty string.
            if (strRegKeyValue == null)
            {
                strRegKeyValue = string.Empty;
            }

            return (strRegKeyValue);
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static int GetIntValue(RegistryKey topkey, string subkey, string name, int nDefault)
        {
            using var regK = topkey.OpenSubKey(subkey);
            if (regK != null)
            {
                return (GetIntValue(regK, name, nDefault));
            }

            return (nDefault);
        }


        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static int GetIntValue(RegistryKey key, string name, int nDefault)
        {
            int nRegValue = nDefault;
            // Retrieve registry key value
            var nObjValue = key.GetValue(name);
            if (nObjValue != null)
            {
                // Unboxing requires the stored value to be exactly an int; any other stored type
                // makes this cast throw.
                nRegValue = (int)nObjValue;
            }
            else
            {
                nRegValue = nDefault;
            }

            return (nRegValue);
        }


        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static int GetIntValue(RegistryKey key, string name)
        {
            // Absent values read as 0 through this overload.
            return GetIntValue(key, name, 0);
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static bool GetBoolValue(RegistryKey topkey, string subkey, string name, bool bDefault)
        {
            using var regK = topkey.OpenSubKey(subkey);
            if (regK != null)
            {
                return (GetBoolValue(regK, name, bDefault));
            }

            return (bDefault);
        }


        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static bool GetBoolValue(RegistryKey key, string name, bool bDefault)
        {

            bool bRegValue = bDefault;
            // Retrieve registry key value
            var nObjValue = key.GetValue(name);
            if (nObjValue != null)
            {
                // The interpretation of the stored object is left to QlmLicense.IsTrue; only an
                // absent value falls back to bDefault.
                bRegValue = QlmLicense.IsTrue(nObjValue);
            }

            return (bRegValue);
        }


        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static void Delete(RegistryKey topkey, string subkey, string name)
        {
            using var regK = topkey.OpenSubKey(subkey, true);
            if (regK != null)
            {
                // DeleteValue throws ArgumentException if the named value does not exist; a
                // missing subkey simply does nothing.
                regK.DeleteValue(name);
            }
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static void DeleteKey(RegistryKey topkey, string subkey)
        {
            if (topkey != null)
            {
                // The subkey is opened only to test that it exists, so DeleteSubKeyTree, which
                // removes the subkey and everything beneath it, runs only on an existing path.
                var regK = topkey.OpenSubKey(subkey);
                if (regK != null)
                {
                    topkey.DeleteSubKeyTree(subkey);
                }
            }
        }

        /// <summary>
        /// Returns decimal text for Int32, the text itself for String, null-separated text for
        /// String[] and uppercase hex for Byte[]; a null or any other type, such as Int64, returns
        /// an empty string.
        /// </summary>
        public static string ConvertToString(object oValue)
        {
            var strValue = string.Empty;
            var strType = "String";

            if (oValue != null)
            {
                strType = oValue.GetType().Name;
            }

            if (strType == "Int32")
            {
                strType = "D";
                if (oValue != null)
                {
                    strValue = string.Format("{0}", oValue);
                }
            }
            else if (strType == "String")
            {
                strType = "S";
                if (oValue != null)
                {
                    strValue = oValue.ToString();
                }
            }
            else if (strType == "String[]")
            {
                strType = "M";
                strValue = ConvertMultiStringToString(oValue);
            }
            else if (strType == "Byte[]")
            {
                strType = "X";
                strValue = ConvertBinaryToString(oValue);
            }

            return (strValue);
        }

        public static string ConvertBinaryToString(object oValue)
        {
            int nLength;
            int i;
            string strOneByte;
            var strValue = string.Empty;
            byte[] t = (byte[])oValue;

            for (i = 0, nLength = t.Length; nLength > i; i++)
            {
                // Each byte becomes exactly two uppercase hex digits, so {0x0A, 0xFF} yields
                // "0AFF" and the result is always twice the array length.
                strOneByte = string.Format("{0:X2}", t[i]);
                strValue = strValue + strOneByte;
            }

            return (strValue);
        }

        public static byte[] ConvertStringToBinary(string strValue)
        {
            int i = 0;
            int j = 0;

            int nLength = strValue.Length;
            // Inputs shorter than two characters, including an empty string, return null instead
            // of an empty array.
            if (nLength < 2)
            {
                return (null);
            }

            // Two hex characters form one byte: "0AFF" has length 4, giving a 2-byte array {0x0A,
            // 0xFF}.
            byte[] t = new byte[nLength / 2];

            while (j < nLength)
            {
                string s = strValue.Substring(j, 2);
                int k = int.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier);

                t[i] = ((Byte)k);
                j += 2;
                i++;
            }

            return (t);
        }

        public static string ConvertMultiStringToString(object oValue)
        {
            Int32 i;
            string strTmp;
            var strValue = string.Empty;
            Array multiString = (Array)oValue;

            // We need to enumerate the String array.
            for (i = 0; i < multiString.GetLength(0); i++)
            {
                // A null element contributes no text but still gets its terminating "\0", so
                // {"aa", null} becomes "aa\0\0".
                strTmp = multiString.GetValue(i)?.ToString();
                strValue += strTmp;
                // Every element, the last included, is followed by a null character: {"aa", "bb"}
                // gives "aa\0bb\0".
                strValue += ("\0");
            }

            return (strValue);
        }

        // Our multistring is of the form "aaa\0bbb\0ccc\0ddd\0\0\"
        public static object ConvertStringToMultiString(string strValue)
        {
            Int32 j = 0;
            Int32 i;
            Int32 k;
            string strTmp;
            const string seperator = "\0";
            Int32 nCount = 0;
            // The array length equals the number of null characters, so text after the last
            // separator is never stored.
            for (i = 0; (i = strValue.IndexOf(seperator, i)) != -1; i++)
            {
                nCount++;
            }

            Array multiString = Array.CreateInstance(typeof(string), nCount);
            i = 0;
            j = 0;
            k = 0;

            // Tracing "aa\0bb\0\0": separators at 2, 5 and 6 give three slots, holding "aa", "bb"
            // and null.
            while ((j = strValue.IndexOf(seperator, j)) != -1)
            {
                strTmp = strValue.Substring(i, j - i);
                // Empty segments leave their slot null instead of holding an empty string.
                if (strTmp.Length > 0)
                {
                    multiString.SetValue(strTmp, k);
                }
                // Advancing past the separator lets the next IndexOf find the following one;
                // without it the loop would match the same position forever.
                j = j + seperator.Length;
                i = j;
                k++;
            }

            return (multiString);
        }
    }
}
