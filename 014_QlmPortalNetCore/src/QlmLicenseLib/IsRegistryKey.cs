/*
 * Static helpers around Microsoft.Win32.RegistryKey that read, write and delete values under a
 * subkey of a caller-supplied top key, plus conversions between registry value types and strings.
 * Most accessors come in pairs: the overload taking a top key and subkey path opens or creates
 * that subkey, disposes it on return, and delegates to the overload that takes an already open
 * key. The write paths and the top-key string read swallow exceptions and return false or an empty
 * string, while the int, bool and raw reads and both deletes let registry exceptions reach the
 * caller. The conversion region renders Boolean, Int32, byte array and string array values as
 * text, with reverse functions for byte arrays and string arrays that undo the formats produced
 * here.
 */
using Microsoft.Win32;
using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// <para>
    /// 레지스트리 조작을 위한 함수 집합
    /// </para>
    /// </summary>
    public class IsRegistryKey
    {
        private const String ClassName = "IsRegistryKey"; //$NON-NLS-1$

        /// <summary>
        /// Placed after every element when a string array is flattened to text, and searched for
        /// when the text is split back into an array.
        /// </summary>
        private const String VALUE_SEPERATOR = "&#"; //$NON-NLS-1$

        public IsRegistryKey()
        {

        }

        /// <summary>
        /// 값을 설정한다.
        /// </summary>
        /// <param name="topkey">탑키</param>
        /// <param name="subkey">서브키</param>
        /// <param name="name">이름</param>
        /// <param name="keyValue">값</param>
        /// <returns>입력성공여부</returns>
        [System.Runtime.Versioning.SupportedOSPlatformAttribute("windows")]
        public static bool SetValue(RegistryKey topkey, String subkey, String name, Object keyValue)
        {
            // CreateSubKey opens the path for writing and creates any missing levels, so writing
            // under a subkey that does not exist yet still succeeds.
            try
            {
                using RegistryKey openedKey = topkey.CreateSubKey(subkey, RegistryKeyPermissionCheck.ReadWriteSubTree);

                if (openedKey != null)
                {
                    return IsRegistryKey.SetValue(openedKey, name, keyValue);
                }
            }
            catch (System.Security.SecurityException ex)
            {
                // Permission failures while opening or creating the key are reported only as
                // false, with no detail.
                return false;
            }
            catch (System.UnauthorizedAccessException uae)
            {
                return false;
            }
            catch
            {

            }

            // Reached when CreateSubKey returned null or any other exception was caught, so every
            // failure looks the same to the caller.
            return false;
        }

        /// <summary>
        /// 값을 설정한다.
        /// </summary>
        /// <param name="key">키</param>
        /// <param name="name">이름</param>
        /// <param name="keyValue">값</param>
        /// <returns>입력성공여부</returns>
        [System.Runtime.Versioning.SupportedOSPlatformAttribute("windows")]
        public static bool SetValue(RegistryKey key, String name, Object keyValue)
        {
            bool bResult = false;
            // A null value writes nothing and leaves any existing value untouched, returning
            // false.
            if (keyValue != null)
            {
                try
                {
                    
                    // Booleans are matched by full type name and stored as Int32 1 or 0, so they
                    // land as a DWORD; GetBoolValue later turns a nonzero DWORD back into true.
                    if (keyValue.GetType().ToString() == "System.Boolean")
                    {
                        int intValue = Convert.ToInt32(keyValue);
                        key.SetValue(name, intValue);
                        bResult = true;
                    }
                    else
                    {
                        // RegistryKey.SetValue picks the registry kind from the runtime type, for
                        // example string as REG_SZ, string[] as REG_MULTI_SZ, byte[] as REG_BINARY
                        // and int as DWORD.
                        key.SetValue(name, keyValue);
                        bResult = true;
                    }
                }
                catch(System.Security.SecurityException ex)
                {
                }
                catch(System.UnauthorizedAccessException uae)
                {
                }
                catch
                {
                    
                }                
            }

            // True only when the SetValue call completed; every caught exception leaves it false.
            return bResult;
        }

        /// <summary>
        /// 값을 가져온다.
        /// </summary>
        /// <param name="topkey">탑키</param>
        /// <param name="subkey">서브키</param>
        /// <param name="name">이름</param>
        /// <returns>값</returns>
        [System.Runtime.Versioning.SupportedOSPlatformAttribute("windows")]
        public static Object GetValue(RegistryKey topkey, String subkey, String name)
        {
            using RegistryKey openedKey = topkey.OpenSubKey(subkey, false);

            // The subkey is opened read-only; a missing subkey returns null, and there is no try
            // block, so access errors propagate.
            if (openedKey != null)
            {
                return IsRegistryKey.GetValue(openedKey, name);
            }

            return null;
        }

        /// <summary>
        /// 값을 가져온다.
        /// </summary>
        /// <param name="key">키</param>
        /// <param name="name">이름</param>
        /// <returns>값</returns>
        [System.Runtime.Versioning.SupportedOSPlatformAttribute("windows")]
        public static Object GetValue(RegistryKey key, String name)
        {
            // Returns null when the value name does not exist under the key.
            return key.GetValue(name);
        }

        /// <summary>
        /// 스트링 값을 가져온다.
        /// </summary>
        /// <param name="topkey">탑키</param>
        /// <param name="subkey">서브키</param>
        /// <param name="name">이름</param>
        /// <returns>스트링 값</returns>
        [System.Runtime.Versioning.SupportedOSPlatformAttribute("windows")]
        public static String GetStringValue(RegistryKey topkey, String subkey, String name)
        {
            // The try covers both opening and reading, so a missing subkey, a missing value or a
            // value that is not a string all become an empty string.
            try
            {
                using RegistryKey openedKey = topkey.OpenSubKey(subkey);

                if (openedKey != null)
                {
                    return IsRegistryKey.GetStringValue(openedKey, name);
                }

            }
            catch
            {

            }

            return String.Empty;
        }

        /// <summary>
        /// 스트링 값을 가져온다.
        /// </summary>
        /// <param name="key">키</param>
        /// <param name="name">이름</param>
        /// <returns>스트링 값</returns>
        [System.Runtime.Versioning.SupportedOSPlatformAttribute("windows")]
        public static String GetStringValue(RegistryKey key, String name)
        {
            String resultValue = String.Empty;

            // A stored value of another kind, such as a DWORD, makes this cast throw
            // InvalidCastException, which only the top-key overload catches.
            resultValue = (String)IsRegistryKey.GetValue(key, name);

            // A missing value is turned into an empty string, so callers never receive null.
            if (resultValue == null)
            {
                resultValue = String.Empty;
            }

            return resultValue;
        }

        /// <summary>
        /// 정수형 값을 가져온다.
        /// </summary>
        /// <param name="topkey">탑키</param>
        /// <param name="subkey">서브키</param>
        /// <param name="name">이름</param>
        /// <param name="nDefault">디폴트값</param>
        /// <returns>정수형 값</returns>
        [System.Runtime.Versioning.SupportedOSPlatformAttribute("windows")]
        public static int GetIntValue(RegistryKey topkey, String subkey, String name, int nDefault)
        {
            using RegistryKey openedKey = topkey.OpenSubKey(subkey);

            // A missing subkey yields the caller's default without reading anything.
            if (openedKey != null)
            {
                return IsRegistryKey.GetIntValue(openedKey, name, nDefault);
            }

            return nDefault;
        }

        /// <summary>
        /// 정수형 값을 가져온다.
        /// </summary>
        /// <param name="key">키</param>
        /// <param name="name">이름</param>
        /// <param name="nDefault">디폴트값</param>
        /// <returns>정수형 값</returns>
        [System.Runtime.Versioning.SupportedOSPlatformAttribute("windows")]
        public static int GetIntValue(RegistryKey key, String name, int nDefault)
        {
            int nResultValueInt = nDefault;
            Object objValue = IsRegistryKey.GetValue(key, name);
            if (objValue != null)
            {
                // Unboxing requires the stored value to be an Int32 (a DWORD); a REG_SZ such as
                // "5" makes this throw InvalidCastException, which is not caught.
                nResultValueInt = (Int32)objValue;
            }
            else
            {
                nResultValueInt = nDefault;
            }

            return nResultValueInt;
        }

        /// <summary>
        /// 정수형 값을 가져온다.
        /// </summary>
        /// <param name="key">키</param>
        /// <param name="name">이름</param>
        /// <returns>정수형 값</returns>
        [System.Runtime.Versioning.SupportedOSPlatformAttribute("windows")]
        public static int GetIntValue(RegistryKey key, String name)
        {
            // Same read with 0 as the default when the value is absent.
            return GetIntValue(key, name, 0);
        }

        /// <summary>
        /// 불형 값을 가져온다.
        /// </summary>
        /// <param name="topkey">탑키</param>
        /// <param name="subkey">서브키</param>
        /// <param name="name">이름</param>
        /// <param name="bDefault">디폴트값</param>
        /// <returns></returns>
        [System.Runtime.Versioning.SupportedOSPlatformAttribute("windows")]
        public static bool GetBoolValue(RegistryKey topkey, String subkey, String name, bool bDefault)
        {
            using RegistryKey openedKey = topkey.OpenSubKey(subkey);

            if (openedKey != null)
            {
                return IsRegistryKey.GetBoolValue(openedKey, name, bDefault);
            }

            return bDefault;
        }

        /// <summary>
        /// 불형 값을 가져온다.
        /// </summary>
        /// <param name="key">키</param>
        /// <param name="name">이름</param>
        /// <param name="bDefault">디폴트값</param>
        /// <returns></returns>
        [System.Runtime.Versioning.SupportedOSPlatformAttribute("windows")]
        public static bool GetBoolValue(RegistryKey key, String name, bool bDefault)
        {
            bool bResultValue = bDefault;
            Object objValue = IsRegistryKey.GetValue(key, name);
            if (objValue != null)
            {
                // Convert.ToBoolean maps DWORD 0 to false and any nonzero number to true, and
                // parses "True"/"False" strings case-insensitively; other strings throw
                // FormatException.
                bResultValue = Convert.ToBoolean(objValue);
            }

            return bResultValue;
        }

        /// <summary>
        /// 값을 지운다.
        /// </summary>
        /// <param name="topkey">탑키</param>
        /// <param name="subkey">서브키</param>
        /// <param name="name">이름</param>
        [System.Runtime.Versioning.SupportedOSPlatformAttribute("windows")]
        public static void Delete(RegistryKey topkey, String subkey, String name)
        {
            using RegistryKey openedKey = topkey.OpenSubKey(subkey, true);

            // The subkey is opened writable so the value can be removed; a missing subkey is
            // silently ignored.
            if (openedKey != null)
            {
                // DeleteValue with only a name throws ArgumentException when the value does not
                // exist, and that exception is not caught here.
                openedKey.DeleteValue(name);
            }
        }

        /// <summary>
        /// 키를 지운다.
        /// </summary>
        /// <param name="topkey">탑키</param>
        /// <param name="subkey">서브키</param>
        [System.Runtime.Versioning.SupportedOSPlatformAttribute("windows")]
        public static void DeleteKey(RegistryKey topkey, String subkey)
        {
            // A null top key does nothing.
            if (topkey != null)
            {
                using RegistryKey openedKey = topkey.OpenSubKey(subkey, false);

                // The read-only open serves only as an existence check, so DeleteSubKeyTree is not
                // called for a path that is absent.
                if (openedKey != null)
                {
                    // Removes the subkey together with every key and value beneath it.
                    topkey.DeleteSubKeyTree(subkey);
                }
            }
        }

        #region 변환

        /// <summary>
        /// String으로 형변환
        /// </summary>
        public static String ConvertToString(Object oValue)
        {
            String retValue = String.Empty;
            // A sentinel type name for null input, which matches none of the branches below and so
            // yields an empty string.
            String strType = "System.NULL";

            if (oValue != null)
            {
                strType = oValue.GetType().ToString();
            }

            if (strType == "System.Boolean")
            {
                strType = "System.Boolean";
                if (oValue != null)
                {
                    // Booleans become "True" or "False".
                    retValue = String.Format("{0}", oValue);
                }
            }
            else if (strType == "System.Int32")
            {
                strType = "System.Int32";
                if (oValue != null)
                {
                    retValue = oValue.ToString();
                }
            }
            else if (strType == "System.Byte[]")
            {
                strType = "System.Byte[]";
                // Each byte becomes four decimal digits; see ConvertBinaryToString.
                retValue = ConvertBinaryToString(oValue);
            }
            else if (strType == "System.String[]")
            {
                strType = "System.String[]";
                // Elements are joined with the separator after each one; see
                // ConvertMultiStringToString.
                retValue = ConvertMultiStringToString(oValue);
            }

            // Any other type, including a plain string, leaves the result empty.
            return retValue;
        }

        /// <summary>
        /// 바이너리로 형변환
        /// </summary>
        public static String ConvertBinaryToString(Object oValue)
        {
            String retValue = String.Empty;

            byte[] aByte = null;
            Int32 i = 0;
            Int32 iByteCount = 0;

            aByte = (byte[])oValue;
            iByteCount = aByte.GetLength(0);
            for (i = 0; i < iByteCount; i++)
            {
                // Each byte is zero-padded to four digits, for example {7, 255} becomes
                // "00070255", so ConvertStringToBinary can split the text every four characters.
                String temp = String.Format("{0:0000}", aByte[i]); //$NON-NLS-1$
                retValue = retValue + temp;
            }
            return retValue;
        }

        /// <summary>
        /// 바이너리로 형변환
        /// </summary>
        public static Byte[] ConvertStringToBinary(String strValue)
        {
            Int32 i = 0;
            Int32 k = 0;
            Int32 iValueCount = strValue.Length;

            // Input shorter than one four-character group, including an empty string, returns null
            // rather than an empty array.
            if (iValueCount < 4)
            {
                return null;
            }

            // One byte per four characters, for example "00070255" (length 8) gives a two-byte
            // array.
            Byte[] retValue = new Byte[iValueCount / 4]; //분할수 4


            for (i = 0; i < iValueCount; i = i + 4)
            {
                // Each group may carry surrounding spaces or a sign, for example " 007" still
                // parses as 7.
                Int32 number = Int32.Parse(strValue.Substring(i, 4), System.Globalization.NumberStyles.AllowLeadingWhite
                    | System.Globalization.NumberStyles.AllowTrailingWhite
                    | System.Globalization.NumberStyles.AllowLeadingSign
                    | System.Globalization.NumberStyles.AllowDecimalPoint);
                // Convert.ToByte throws OverflowException for a group outside 0..255, such as
                // "0300" or "-001".
                retValue[k] = Convert.ToByte(number);
                k = k + 1;
            }

            return retValue;
        }

        /// <summary>
        /// Multi-String로 형변환
        /// </summary>
        public static String ConvertMultiStringToString(Object oValue)
        {
            String retValue = String.Empty;
            Int32 i = 0;

            Array aSimple = (Array)oValue;

            for (i = 0; i < aSimple.Length; i++)
            {
                // The separator follows every element including the last, so {"a","b"} becomes
                // "a&#b&#" and an empty array becomes an empty string.
                retValue = retValue + aSimple.GetValue(i);
                retValue = retValue + VALUE_SEPERATOR;
            }
            return retValue;
        }

        /// <summary>
        /// Multi-String로 형변환
        /// </summary>
        public static Object ConvertStringToMultiString(String strValue)
        {
            String temp = String.Empty;
            Int32 first = 0;
            Int32 last = 0;
            Int32 cnt = 0;
            Int32 colum = 0;

            // A first pass counts separators to size the array; advancing by one character is
            // enough to move past each match before searching again.
            while ((last = strValue.IndexOf(VALUE_SEPERATOR, last)) != -1)
            {
                cnt = cnt + 1;
                last = last + 1;
            }

            Array Simple = Array.CreateInstance(typeof(string), cnt);
            last = 0;
            while ((last = strValue.IndexOf(VALUE_SEPERATOR, last)) != -1)
            {
                // Takes the text between the end of the previous separator and this one, so
                // "a&#b&#" yields {"a","b"}; anything after the last separator is not included.
                temp = strValue.Substring(first, last - first);
                first = last + VALUE_SEPERATOR.Length;
                last = last + VALUE_SEPERATOR.Length;
                // An empty segment leaves its slot null, for example "&#b&#" yields {null, "b"}.
                if (temp.Length > 0)
                {
                    Simple.SetValue(temp, colum);
                }

                // The index advances for every separator, so each element keeps its position even
                // when an earlier segment was empty.
                colum = colum + 1;
            }
            return Simple;
        }
        #endregion
    }
}
