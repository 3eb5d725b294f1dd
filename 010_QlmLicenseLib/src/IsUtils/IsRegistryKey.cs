/*
 * Static helpers that read, write and delete named values under a Win32 registry key, and convert
 * registry values to and from strings. The overloads that take a root key and a subkey path open
 * that subkey, pass it to the overload that takes an already open key, and dispose it afterwards.
 * A missing subkey makes the call do nothing or return its fallback. Exceptions are reported
 * through IsSystemMessage.SetMessage or IsLog.Error instead of being thrown, so callers get null,
 * an empty string or the supplied default. Each handler passes its own numeric code, which tells
 * the catch sites apart.
 */
using System;

namespace IsUtils
{
    public class IsRegistryKey
    {
        /// <summary>
        /// Passed as the last argument of every SetMessage and IsLog.Error call and added to the
        /// message text, so reports can be traced to this class.
        /// </summary>
        const string IsMessageFile = "IsRegistryKey";
        const string DefaultPrefix = "&#";

        public IsRegistryKey() { }

        #region SetValue 함수들

        /// <summary>
        /// 레지스트리에 key 값을 넣는다.
        /// </summary>
        /// <param name="topkey">-1L 이전에 생성된 root key(HKEY_LOCAL_MACHINE, HKEY_USERS, ...)</param>
        /// <param name="subkey">topkey보다 하위에 key를 생성하려면 상위 key와 "\"로 구분하여 subkey 파라메타로 입력</param>
        /// <param name="name">key name</param>
        /// <param name="keyValue">key value</param>
        public static void SetValue(Microsoft.Win32.RegistryKey topkey, string subkey, string name, object keyValue)
        {
            // The key is opened writable because a value is written to it. OpenSubKey does not
            // create keys, so a missing subkey returns null and the whole call silently does
            // nothing.
            Microsoft.Win32.RegistryKey regKey = topkey.OpenSubKey(subkey, true);
            if (regKey != null)
            {
                // Only the subkey opened here is disposed; topkey stays open and remains owned by
                // the caller.
                using (regKey)
                {
                    SetValue(regKey, name, keyValue);
                }
            }
        }

        /// <summary>
        /// 레지스트리에 key 값을 넣는다.
        /// </summary>
        /// <param name="key">레지스트리 key</param>
        /// <param name="name">key name</param>
        /// <param name="keyValue">key value</param>
        public static void SetValue(Microsoft.Win32.RegistryKey key, string name, object keyValue)
        {
            try
            {
                // A null keyValue is skipped without writing anything or reporting a message.
                if (keyValue != null)
                {
                    // The match is on the exact runtime type name, so only string arrays take this
                    // branch; they are stored as they are, as multi-string data.
                    if (keyValue.GetType().ToString().Equals("System.String[]"))
                    {
                        key.SetValue(name, keyValue);
                    }
                    else
                    {
                        // RegistryKey.SetValue picks the registry kind from the runtime type, so
                        // an int is stored as a DWORD and a string as a string value.
                        key.SetValue(name, keyValue);
                    }
                }
            }
            catch (System.ArgumentNullException ne)
            {
                IsSystemMessage.SetMessage(ne,
                    IsMessage.DebugBase + 25438000 + IsMessage.ExceptionOcurred + IsRegistryKey.IsMessageFile + ":" +
                    key.Name + ":" + name,
                    5,
                    IsRegistryKey.IsMessageFile);
            }
            catch (System.ArgumentException e)
            {
                IsSystemMessage.SetMessage(e,
                    IsMessage.DebugBase + 25438000 + IsMessage.ExceptionOcurred + IsRegistryKey.IsMessageFile + ":" +
                    key.Name + ":" + name,
                    10,
                    IsRegistryKey.IsMessageFile);
            }
            catch(System.ObjectDisposedException oe)
            {
                IsSystemMessage.SetMessage(oe,
                    IsMessage.DebugBase + 25438000 + IsMessage.ExceptionOcurred + IsRegistryKey.IsMessageFile + ":" +
                    key.Name + ":" + name,
                    15,
                    IsRegistryKey.IsMessageFile);
            }
            catch (System.UnauthorizedAccessException ue)
            {
                IsSystemMessage.SetMessage(ue,
                    IsMessage.DebugBase + 25438000 + IsMessage.ExceptionOcurred + IsRegistryKey.IsMessageFile + ":" +
                    key.Name + ":" + name,
                    20,
                    IsRegistryKey.IsMessageFile);
            }
            catch (System.Security.SecurityException se)
            {
                IsSystemMessage.SetMessage(se,
                    IsMessage.DebugBase + 25438000 + IsMessage.ExceptionOcurred + IsRegistryKey.IsMessageFile + ":" +
                    key.Name + ":" + name,
                    25,
                    IsRegistryKey.IsMessageFile);
            }
            catch (Exception ex)
            {
                IsSystemMessage.SetMessage(ex,
                    IsMessage.DebugBase + 25438000 + IsMessage.ExceptionOcurred + IsRegistryKey.IsMessageFile + ":" +
                    key.Name + ":" + name,
                    30,
                    IsRegistryKey.IsMessageFile);
            }
        }

        #endregion

        #region GetKey 함수들
        /// <summary>
        /// 레지스트리에 key를 얻는다.
        /// </summary>
        /// <param name="topkey">-1L 이전에 생성된 root key(HKEY_LOCAL_MACHINE, HKEY_USERS, ...)</param>
        /// <param name="subkey">topkey보다 하위에 key를 생성하려면 상위 key와 "\"로 구분하여 subkey 파라메타로 입력</param>
        /// <returns>레지스트리에 key 클래스</returns>
        public static Microsoft.Win32.RegistryKey GetKey(Microsoft.Win32.RegistryKey topkey, string subkey)
        {
            // Stays null when the subkey is missing or opening it throws, so callers must check
            // for null.
            Microsoft.Win32.RegistryKey retKey = null;

            try
            {
                // Opened read-only. The caller owns the returned key and must dispose it.
                retKey = topkey.OpenSubKey(subkey, false);
            }
            catch (Exception e)
            {
                IsSystemMessage.SetMessage(e,
                    IsMessage.DebugBase + 25121 + IsMessage.ExceptionOcurred + IsRegistryKey.IsMessageFile + ":" + subkey,
                    120,
                    IsRegistryKey.IsMessageFile);
            }

            return retKey;
        }
        #endregion

        #region GetValue 함수들
        /// <summary>
        /// 레지스트리에 key의 name에 해당하는 값을 리턴한다.
        /// </summary>
        /// <param name="topkey">-1L 이전에 생성된 root key(HKEY_LOCAL_MACHINE, HKEY_USERS, ...)</param>
        /// <param name="subkey">topkey보다 하위에 key를 생성하려면 상위 key와 "\"로 구분하여 subkey 파라메타로 입력</param>
        /// <param name="name">key name</param>
        /// <returns>레지스트리에 key의 name Value</returns>
        public static object GetValue(Microsoft.Win32.RegistryKey topkey, string subkey, string name)
        {
            // Stays null when the subkey or the value is missing, or when reading fails.
            object objValue = null;

            try
            {
                // The key opened here is disposed once the value has been read.
                Microsoft.Win32.RegistryKey regKey = topkey.OpenSubKey(subkey, false);
                if (regKey != null)
                {
                    using (regKey)
                    {
                        objValue = GetValue(regKey, name);
                    }
                }
            }
            catch (Exception e)
            {
                IsSystemMessage.SetMessage(e,
                    IsMessage.DebugBase + 25103 + IsMessage.ExceptionOcurred + IsRegistryKey.IsMessageFile + ":" +
                    subkey + ":" + name,
                    35,
                    IsRegistryKey.IsMessageFile);
            }

            return objValue;
        }

        /// <summary>
        /// 레지스트리에 key의 name에 해당하는 값을 리턴한다.
        /// </summary>
        /// <param name="key">레지스트리 key</param>
        /// <param name="name">key name</param>
        /// <returns>레지스트리에 key의 name Value</returns>
        public static object GetValue(Microsoft.Win32.RegistryKey key, string name)
        {
            object objValue = null;

            try
            {
                // RegistryKey.GetValue returns null when no value has this name. A null or empty
                // name reads the key's default value.
                objValue = key.GetValue(name);
            }
            catch (System.ArgumentException ae)
            {
                IsSystemMessage.SetMessage(ae,
                    IsMessage.DebugBase + 25087 + IsMessage.ExceptionOcurred + IsRegistryKey.IsMessageFile,
                    40,
                    IsRegistryKey.IsMessageFile);
            }
            catch (System.ObjectDisposedException oe)
            {
                IsSystemMessage.SetMessage(oe,
                    IsMessage.DebugBase + 25087 + IsMessage.ExceptionOcurred + IsRegistryKey.IsMessageFile,
                    45,
                    IsRegistryKey.IsMessageFile);
            }
            catch (System.Security.SecurityException se)
            {
                IsSystemMessage.SetMessage(se,
                    IsMessage.DebugBase + 25087 + IsMessage.ExceptionOcurred + IsRegistryKey.IsMessageFile,
                    50,
                    IsRegistryKey.IsMessageFile);
            }
            catch (Exception ex)
            {
                IsSystemMessage.SetMessage(ex,
                    IsMessage.DebugBase + 25087 + IsMessage.ExceptionOcurred + IsRegistryKey.IsMessageFile,
                    55,
                    IsRegistryKey.IsMessageFile);
            }

            return objValue;
        }

        /// <summary>
        /// 스트링으로 리턴
        /// </summary>
        /// <param name="topkey">root key</param>
        /// <param name="subkey">subkey</param>
        /// <param name="name">name</param>
        /// <returns>문자형 value</returns>
        public static string GetStringValue(Microsoft.Win32.RegistryKey topkey, string subkey, string name)
        {
            // Returned unchanged when the subkey does not exist or opening it fails.
            string retValue = string.Empty;

            try
            {
                // This single-argument OpenSubKey opens the key read-only.
                Microsoft.Win32.RegistryKey key = topkey.OpenSubKey(subkey);
                if (key != null)
                {
                    using (key)
                    {
                        retValue = GetStringValue(key, name);
                    }
                }
            }
            catch (Exception ex)
            {
                IsSystemMessage.SetMessage(ex,
                    IsMessage.DebugBase + 25112 + IsMessage.ExceptionOcurred + IsRegistryKey.IsMessageFile + ":" +
                    topkey.Name + ":" + subkey + ":" + name,
                    60,
                    IsRegistryKey.IsMessageFile);
            }

            return retValue;
        }

        /// <summary>
        /// 스트링으로 리턴
        /// </summary>
        /// <param name="key">레지스트리 key</param>
        /// <param name="name">name</param>
        /// <returns>문자형 value</returns>
        public static string GetStringValue(Microsoft.Win32.RegistryKey key, string name)
        {
            string retValue = string.Empty;

            try
            {
                // The cast succeeds only for string values or null. For example, a DWORD value
                // boxes an int, so the cast throws InvalidCastException, which is reported with
                // code 65, and retValue stays empty.
                retValue = (string)IsRegistryKey.GetValue(key, name);
            }
            catch (Exception ex)
            {
                IsSystemMessage.SetMessage(ex,
                    IsMessage.DebugBase + 25118 + IsMessage.ExceptionOcurred + IsRegistryKey.IsMessageFile + ":" +
                    key.Name + ":" + name,
                    65,
                    IsRegistryKey.IsMessageFile);
            }

            // Turns a null result from a missing value into an empty string, so this method never
            // returns null.
            if (retValue == null)
            {
                retValue = string.Empty;
            }

            return retValue;
        }

        /// <summary>
        /// 정수형으로 리턴
        /// </summary>
        /// <param name="topkey">root key</param>
        /// <param name="subkey">subkey</param>
        /// <param name="name">name</param>
        /// <returns>정수형 value</returns>
        public static int GetIntValue(Microsoft.Win32.RegistryKey topkey, string subkey, string name, int nDefault)
        {
            try
            {
                Microsoft.Win32.RegistryKey key = topkey.OpenSubKey(subkey);
                if (key != null)
                {
                    using (key)
                    {
                        // Returning from inside using still disposes the key before the caller
                        // gets the value.
                        return GetIntValue(key, name, nDefault);
                    }
                }
            }
            catch (Exception ex)
            {
                IsSystemMessage.SetMessage(ex,
                    IsMessage.DebugBase + 25122 + IsMessage.ExceptionOcurred + IsRegistryKey.IsMessageFile + ":" +
                    topkey.Name + ":" + subkey + ":" + name,
                    70,
                    IsRegistryKey.IsMessageFile);
            }

            // Reached when the subkey is missing or an exception was reported.
            return nDefault;
        }

        /// <summary>
        /// 정수형으로 리턴
        /// </summary>
        /// <param name="key">레지스트리 key</param>
        /// <param name="name">name</param>
        /// <returns>정수형 value</returns>
        public static int GetIntValue(Microsoft.Win32.RegistryKey key, string name, int nDefault)
        {
            // This starts as the fallback so that any exception below leaves nDefault as the
            // result.
            int retValue = nDefault;

            try
            {
                object objValue = IsRegistryKey.GetValue(key, name);
                if (objValue != null)
                {
                    // Unboxing works only for a boxed Int32 such as a DWORD. A QWORD (boxed long)
                    // or a string such as "5" throws InvalidCastException, which is reported with
                    // code 75, and the result stays nDefault.
                    retValue = (int)objValue;
                }
                else
                {
                    retValue = nDefault;
                }
            }
            catch (Exception ex)
            {
                IsSystemMessage.SetMessage(ex,
                    IsMessage.DebugBase + 25127 + IsMessage.ExceptionOcurred + IsRegistryKey.IsMessageFile,
                    75,
                    IsRegistryKey.IsMessageFile);
            }

            return retValue;
        }

        /// <summary>
        /// 정수형으로 리턴
        /// </summary>
        /// <param name="key">레지스트리 key</param>
        /// <param name="name">name</param>
        /// <returns>정수형 value</returns>
        public static int GetIntValue(Microsoft.Win32.RegistryKey key, string name)
        {
            // Uses 0 as the fallback when the value is missing or not an Int32.
            return IsRegistryKey.GetIntValue(key, name, 0);
        }

        /// <summary>
        /// Boolean으로 리턴
        /// </summary>
        /// <param name="topkey">root key</param>
        /// <param name="subkey">subkey</param>
        /// <param name="name">name</param>
        /// <returns>Boolean value</returns>
        public static bool GetBoolValue(Microsoft.Win32.RegistryKey topkey, string subkey, string name, bool bDefault)
        {
            try
            {
                Microsoft.Win32.RegistryKey key = topkey.OpenSubKey(subkey);
                if (key != null)
                {
                    using (key)
                    {
                        // The key is disposed before the result returns. A missing subkey falls
                        // through to bDefault.
                        return GetBoolValue(key, name, bDefault);
                    }
                }
            }
            catch (Exception ex)
            {
                IsSystemMessage.SetMessage(ex,
                    IsMessage.DebugBase + 25829 + IsMessage.ExceptionOcurred + IsRegistryKey.IsMessageFile + ":" +
                    topkey.Name + ":" + subkey + ":" + name,
                    80,
                    IsRegistryKey.IsMessageFile);
            }

            return bDefault;
        }

        /// <summary>
        /// Boolean으로 리턴
        /// </summary>
        /// <param name="key">레지스트리 key</param>
        /// <param name="name">name</param>
        /// <returns>Boolean value</returns>
        public static bool GetBoolValue(Microsoft.Win32.RegistryKey key, string name, bool bDefault)
        {
            // Stays bDefault when the value is missing or converting it throws.
            bool retValue = bDefault;

            try
            {
                object objValue = IsRegistryKey.GetValue(key, name);
                if (objValue != null)
                {
                    retValue = IsConvert.ToBoolean(objValue);
                }
            }
            catch (Exception ex)
            {
                IsSystemMessage.SetMessage(ex,
                    IsMessage.DebugBase + 25830 + IsMessage.ExceptionOcurred + IsRegistryKey.IsMessageFile + ":" +
                    key.Name + ":" + name,
                    85,
                    IsRegistryKey.IsMessageFile);
            }

            return retValue;
        }

        #endregion

        #region Delete 함수들
        /// <summary>
        /// 레지스트리에 key에 해당하는 name 값을 삭제한다.
        /// </summary>
        /// <param name="topkey">-1L 이전에 생성된 root key(HKEY_LOCAL_MACHINE, HKEY_USERS, ...)</param>
        /// <param name="subkey">topkey보다 하위에 key를 생성하려면 상위 key와 "\"로 구분하여 subkey 파라메타로 입력</param>
        /// <param name="name">key name</param>
        public static void Delete(Microsoft.Win32.RegistryKey topkey, string subkey, string name)
        {
            try
            {
                // Opened writable because a value is deleted. A missing subkey makes the call do
                // nothing.
                Microsoft.Win32.RegistryKey regKey = topkey.OpenSubKey(subkey, true);
                if (regKey != null)
                {
                    using (regKey)
                    {
                        // The single-argument DeleteValue throws ArgumentException when the name
                        // does not exist. A missing value is therefore reported with code 90, not
                        // ignored.
                        regKey.DeleteValue(name);
                    }
                }
            }
            catch (Exception e)
            {
                IsSystemMessage.SetMessage(e,
                    IsMessage.DebugBase + 25144 + IsMessage.ExceptionOcurred + IsRegistryKey.IsMessageFile,
                    90,
                    IsRegistryKey.IsMessageFile);
            }
        }
        #endregion

        #region Convert 함수
        /// <summary>
        /// Picks a conversion by the value's runtime type name. A null value is treated as a string
        /// and yields an empty string. Any type other than Int32, String, Byte[] or String[] also
        /// yields an empty string.
        /// </summary>
        public static string ConvertToString(object oValue)
        {
            string strValue = string.Empty;
            string strValueType = "System.String";

            try
            {
                if (oValue != null)
                {
                    strValueType = oValue.GetType().ToString();
                }

                if (strValueType.Equals("System.Int32"))
                {
                    // System.Int32 타입
                    strValueType = "Integer";
                    if (oValue != null)
                    {
                        strValue = IsConvert.ConvertToString(oValue);
                    }
                }
                else if (strValueType.Equals("System.String"))
                {
                    // System.String 타입
                    strValueType = "String";
                    if (oValue != null)
                    {
                        strValue = oValue.ToString();
                    }
                }
                else if (strValueType.Equals("System.Byte[]"))
                {
                    // System.Byte[] 타입
                    strValueType = "Binary";
                    // For example, new byte[] { 0x0A, 0xFF } becomes "0aff".
                    strValue = ConvertBinaryToString(oValue);
                }
                else if (strValueType.Equals("System.String[]"))
                {
                    // System.String[] 타입
                    strValueType = "MultiString";
                    strValue = ConvertMultiStringToString(oValue);
                }
            }
            catch (Exception e)
            {
                IsSystemMessage.SetMessage(e, IsMessage.DebugBase + 25130 + IsMessage.ExceptionOcurred + IsRegistryKey.IsMessageFile,
                    95,
                    IsRegistryKey.IsMessageFile);
            }

            return strValue;
        }

        /// <summary>
        /// Writes each byte as two lowercase hex digits with no separator, so the string is twice
        /// as long as the array. Anything that is not a byte array fails the cast; the error is
        /// logged with code 100 and an empty string is returned.
        /// </summary>
        public static string ConvertBinaryToString(object oValue)
        {
            string strValue = string.Empty;
            string strWork;

            try
            {
                byte[] ba = (byte[])oValue;
                int nLen = ba.Length;
                for (int i = 0; i < nLen; i++)
                {
                    strWork = String.Format("{0:x2}", ba[i]);
                    strValue += strWork;
                }
            }
            catch (Exception ex)
            {
                IsLog.Error(ex, 100, IsRegistryKey.IsMessageFile);
            }

            return strValue;
        }

        public static byte[] ConvertStringToBinary(string strValue)
        {
            // A null strValue throws here, outside the try block, so the exception reaches the
            // caller.
            int nLen = strValue.Length;
            // Strings shorter than two characters return null rather than an empty array.
            if (nLen > 1)
            {
                // Each byte takes two hex characters, so the length is halved and rounded down.
                byte[] ba = new byte[nLen / 2];

                try
                {
                    int nIndex = 0;
                    // Trace for "0aff": nLen is 4 and ba has 2 bytes. i=0 parses "0a" as 10 and
                    // i=1 parses "ff" as 255, then nIndex reaches 4 and the loop stops.
                    for (int i = 0; nIndex < nLen; i++)
                    {
                        int nValue = int.Parse(IsString.Substring(strValue, nIndex, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                        ba[i] = System.Convert.ToByte(nValue);
                        nIndex += 2;
                    }
                }
                catch (Exception ex)
                {
                    // After a non-hex pair or an odd length, the exception is logged with code
                    // 105. The array is still returned, with the bytes before the failure filled
                    // and the rest left 0.
                    IsLog.Error(ex, 105, IsRegistryKey.IsMessageFile);
                }

                return ba;
            }

            return null;
        }

        /// <summary>
        /// Concatenates the string form of each element with nothing between them, so { "a", "b" }
        /// gives "ab". C# string concatenation treats null as empty, so null elements add nothing.
        /// </summary>
        public static string ConvertMultiStringToString(object oValue)
        {
            string retStr = string.Empty;

            try
            {
                System.Array oArray = (System.Array)oValue;
                for (int i = 0; i < oArray.Length; i++)
                {
                    retStr += oArray.GetValue(i)?.ToString() + null;
                }
            }
            catch (Exception e)
            {
                // A value that is not an array is logged with code 110, and the text built so far
                // is returned.
                IsLog.Error(e, 110, IsRegistryKey.IsMessageFile);
            }

            return retStr;
        }

        /// <summary>
        /// The first pass counts matches found by IsString.IndexOf to size the array. The second
        /// pass stores the text between consecutive matches, and empty pieces leave their slot
        /// null. Any exception is logged with code 115 and null is returned.
        /// </summary>
        public static object ConvertStringToMultiString(string strValue)
        {
            object oValue = null;
            try
            {
                int nCnt = 0;
                int nIndex = 0;

                while ((nIndex = IsString.IndexOf(strValue, null, nIndex)) != -1)
                {
                    nIndex += "".Length;
                    nCnt++;
                }

                System.Array oArray = System.Array.CreateInstance(typeof(string), nCnt);

                int nPos = 0;
                nIndex = 0;
                nCnt = 0;

                while ((nIndex = IsString.IndexOf(strValue, null, nIndex)) != -1)
                {
                    string retStr = IsString.Substring(strValue, nPos, nIndex - nPos);
                    if (IsString.Length(retStr) > 0)
                    {
                        oArray.SetValue(retStr, nCnt);
                    }
                    nIndex += "".Length;
                    nPos = nIndex;
                    nCnt++;
                }

                oValue = oArray;
            }
            catch (Exception e)
            {
                IsLog.Error(e, 115, IsRegistryKey.IsMessageFile);
            }

            return oValue;
        }
        #endregion
    }
}
