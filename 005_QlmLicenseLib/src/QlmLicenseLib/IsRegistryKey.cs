/*
 * Reads, writes and deletes Windows registry values and keys through static helpers, and converts
 * registry value objects to and from flat strings. Most operations come in pairs: one overload
 * takes a root key and subkey path, opens the subkey (or creates it, for writes), disposes it on
 * return, and delegates to the overload that works on an already-open key. Reads of a missing
 * subkey or value fall back to null, an empty string or a default given by the caller. The
 * conversion methods turn int, string, byte[] and string[] values into text and back, writing byte
 * arrays as hex digits and ending each string array element with "&#".
 */
using System;
using Microsoft.Win32;
using System.Globalization;

namespace QlmLicenseLib
{
    public class IsRegistryKey
    {
        //API属性
        private const string KeyName = "IsRegistryKey";
        /// <summary>
        /// The multi-string conversions below use this same delimiter, written as a literal.
        /// </summary>
        private const string Separator = "&#";

        //API方法
        //这个是构造函数
        public IsRegistryKey() { }
        /// <summary>
        /// Opens the subkey with read-write access, creating it and any missing parents, then
        /// writes through the open-key overload. A security failure, an access failure or any other
        /// exception returns false.
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static bool SetValue(RegistryKey topkey, string subkey, string name, Object keyValue)
        {
            try
            {
                using RegistryKey key = topkey.CreateSubKey(subkey, RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (key != null)
                {
                    return SetValue(key, name, keyValue);
                }
            }
            catch (System.Security.SecurityException sse)
            {
                return false;
            }
            catch (System.UnauthorizedAccessException uae)
            {
                return false;
            }
            catch { }
            return false;
        }
        /// <summary>
        /// Returns true only when the write call completes, and a null value writes nothing and
        /// returns false. Byte arrays are written explicitly as Binary. Other values let
        /// RegistryKey.SetValue infer the kind, so an int becomes DWord and a string[] becomes
        /// MultiString.
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static bool SetValue(RegistryKey key, string name, Object keyValue)
        {
            int buffer = 0;
            bool succ = false;
            if (keyValue != null)
            {
                try
                {
                    if (keyValue.GetType().Name.Equals("Byte[]"))
                    {
                        buffer = ((byte[])keyValue).Length;
                        key.SetValue(name, (byte[])keyValue, RegistryValueKind.Binary);
                        succ = true;
                    }
                    else
                    {
                        key.SetValue(name, keyValue);
                        succ = true;
                    }
                }
                catch (System.Security.SecurityException sse)
                {
                }
                catch (System.UnauthorizedAccessException uae)
                {
                }
                catch { }
            }
            return succ;
        }
        /// <summary>
        /// Opens the subkey read-only, and a missing subkey or value yields null.
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static object GetValue(RegistryKey topkey, string subkey, string name)
        {
            using RegistryKey key = topkey.OpenSubKey(subkey, false);
            if (key != null)
            {
                return key.GetValue(name);
            }
            else
            {
                return null;
            }
        }
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static object GetValue(RegistryKey key, string name)
        {
            return key.GetValue(name);
        }
        /// <summary>
        /// A missing subkey, a missing value, or a value that is not a string (its cast throws and
        /// is caught here) all yield an empty string.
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
            catch { }
            return string.Empty;
        }
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static string GetStringValue(RegistryKey key, string name)
        {
            string sValue = string.Empty;
            // The cast throws InvalidCastException for values that are not strings, such as a
            // DWord, and this overload does not catch it.
            sValue = (string)(key.GetValue(name));
            if (sValue == null)
            {
                sValue = string.Empty;
            }
            return sValue;
        }
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static int GetIntValue(RegistryKey topkey, string subkey, string name, int nDefault)
        {
            using RegistryKey key = topkey.OpenSubKey(subkey);
            if (key != null)
            {
                return GetIntValue(key, name, nDefault);
            }
            else
            {
                return nDefault;
            }
        }
        /// <summary>
        /// Unboxes directly to int, so only DWord values succeed, and a QWord (long) or string
        /// value throws. A missing value returns nDefault.
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static int GetIntValue(RegistryKey key, string name, int nDefault)
        {
            int nValue = nDefault;
            Object result = GetValue(key, name);
            if (result != null)
            {
                nValue = (int)result;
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
            else
            {
                return bDefault;
            }
        }
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static bool GetBoolValue(RegistryKey key, string name, bool bDefault)
        {
            bool bValue = bDefault;
            Object oValue = GetValue(key, name);
            if (oValue != null)
            {
                // Convert.ToBoolean maps a DWord 0 to false and any other number to true, and
                // parses strings such as "True". Any other string throws FormatException.
                bValue = System.Convert.ToBoolean(oValue);
            }
            return bValue;
        }
        /// <summary>
        /// Does nothing when the subkey is missing, but DeleteValue throws ArgumentException when
        /// the value is missing.
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static void Delete(RegistryKey topkey, string subkey, string name)
        {
            using RegistryKey key = topkey.OpenSubKey(subkey, true);
            if (key != null)
            {
                key.DeleteValue(name);
            }
        }
        /// <summary>
        /// Removes the subkey and all of its descendants. A null root or a missing subkey does
        /// nothing.
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static void DeleteKey(RegistryKey topkey, string subkey)
        {
            if (topkey != null)
            {
                if (topkey.OpenSubKey(subkey) != null)
                {
                    topkey.DeleteSubKeyTree(subkey);
                }
            }
        }
        /// <summary>
        /// Picks the conversion by runtime type name. Int32 uses the invariant culture, so 1234
        /// gives "1234", and byte[] and string[] go to the helpers below. Null and any other type,
        /// such as Int64, return an empty string.
        /// </summary>
        public static string ConvertToString(Object oValue)
        {
            string sType = "String";
            string sValue = string.Empty;
            if (oValue != null)
            {
                sType = oValue.GetType().Name;
            }
            //根据不同的数据类型来进行转换
            if (sType.Equals("Int32"))
            {
                sType = "Int";
                if (oValue != null)
                {
                    sValue = System.Convert.ToString(oValue, CultureInfo.InvariantCulture);
                }
            } 
            else if (sType.Equals("String"))
            {
                sType = "String";
                if (oValue != null)
                {
                    sValue = System.Convert.ToString(oValue);
                }
            }
            else if (sType.Equals("Byte[]"))
            {
                sType = "Binary";
                sValue = ConvertBinaryToString(oValue);
            }
            else if (sType.Equals("String[]"))
            {
                sType = "MultiString";
                sValue = ConvertMultiStringToString(oValue);
            }
            return sValue;
        }
        public static string ConvertBinaryToString(Object oValue)
        {
            string strValue = string.Empty;
            byte[] oByteValue = (byte[])oValue;
            int nLen = oByteValue.Length;
            for (int n = 0; n < nLen; n++)
            {
                // X2 yields two uppercase hex digits per byte, so {0x0A, 0xFF} becomes "0AFF".
                strValue += string.Format("{0:X2}", oByteValue[n].ToString("X2"));
            }
            return strValue;
        }
        /// <summary>
        /// 将一个String转换成按照Hex转换的Byte[]
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public static byte[] ConvertStringToBinary(string strValue)
        {
            // Reads two characters at a time as one hex byte, so "0AFF" gives {10, 255}. Input
            // shorter than two characters returns null.
            int nLen = strValue.Length;
            if (nLen < 2)
                return null;
            byte[] byteValue = new byte[nLen / 2];
            int nRead = 0;
            while (nRead < nLen)
            {
                int oValue = int.Parse(strValue.Substring(nRead, 2), NumberStyles.AllowHexSpecifier);
                byteValue[nRead/2] = Convert.ToByte(oValue);
                nRead = nRead + 2;
            }
            return byteValue;
        }
        /// <summary>
        /// Appends "&amp;#" after every element, including the last, so {"a", "b"} becomes
        /// "a&amp;#b&amp;#" and an empty array gives an empty string.
        /// </summary>
        public static string ConvertMultiStringToString(Object oValue)
        {
            System.Array oArray = (Array)oValue;
            string strValue = string.Empty;
            for (int nLen = 0; nLen < oArray.Length; nLen++)
            {
                strValue += oArray.GetValue(nLen);
                strValue += "&#";
            }
            return strValue;
        }
        /// <summary>
        /// 将一个字符串转换成对应类型的对象，"&#"是分割符
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public static object ConvertStringToMultiString(string strValue)
        {
            //首先获取总共有多少Length
            int nStep = 0;
            int nCount = 0;
            // The first pass counts separators to size the result. Moving one character past each
            // match is enough because the two separator characters differ.
            while ((nStep = strValue.IndexOf("&#", nStep)) != -1)
            {
                nCount++;
                nStep++;
            }
            System.Array oResult = Array.CreateInstance(typeof(string), nCount);
            nCount = 0;
            int nPre = 0;
            int i = 0;
            // The second pass takes the text before each separator as one element. An empty
            // segment leaves a null slot, and text after the last separator is dropped: "a&#&#b"
            // gives {"a", null}, while "a&#b&#" gives back {"a", "b"}.
            while ((nPre = strValue.IndexOf("&#", nPre)) != -1)
            {
                string sub = strValue.Substring(i, nPre - i);
                nPre = nPre + "&#".Length;
                i = nPre;
                if (sub.Length > 0)
                {
                    oResult.SetValue(sub, nCount);
                }
                nCount++;
            }
            return oResult;
        }
    }
}
