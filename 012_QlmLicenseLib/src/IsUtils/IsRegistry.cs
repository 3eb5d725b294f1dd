/*
 * Wraps Windows registry access for code that works with key paths as text, such as
 * "HKEY_CURRENT_USER\Volatile Environment". The path helpers split such a string into a root
 * RegistryKey and a subkey path, and GetParentKey, GetWritableKey and FindKey open keys from that
 * split. RenameValue, CopyValues and CopyKey work on keys that are already open, and CopyKey
 * recurses through subkeys with CopyValues. A static array of DataType entries is shared by every
 * instance and pairs each root name with an Id and a display caption, so a root can be looked up
 * by caption or by type. On failure, methods return null or false, and some also pass the
 * exception to IsMessage.ShowError with a numeric code.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace IsUtils
{
    public class IsRegistry
    {
        private const string mstrClsName = "IsRegistry";

        /// <summary>
        /// データ型。型に対応した表示名を保持。
        /// </summary>
        public class DataType
        {

            /// <summary>
            /// ID。データベース登録されている順序にしている。
            /// </summary>
            public int Id = 0;

            /// <summary>
            /// レジストリ型。Microsoft.Win32.Registry と同じ
            /// </summary>
            public string type = "";
            /// <summary>
            /// 画面上の型。C# 標準ではない。
            /// </summary>
            public string caption = "";

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="_id"></param>
            /// <param name="_type"></param>
            /// <param name="_caption"></param>
            public DataType(int _id, string _type, string _caption)
            {
                Id = _id;
                type = _type;
                caption = _caption;
            }

            /// <summary>
            /// 文字列表現を返す。表示用
            /// </summary>
            /// <returns></returns>
            public override string? ToString()
            {
                return caption;
            }

        }

        /// <summary>
        /// Static, so the array is shared by all IsRegistry instances, not held per object.
        /// </summary>
        static DataType[] mDataTypes;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public IsRegistry(DataType[] _dataTypes)
        {
            // Replaces the shared array for every existing and future instance, and a later
            // parameterless construction keeps this array.
            mDataTypes = _dataTypes;
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public IsRegistry()
        {
            // Defaults are filled only while no array has been set, so a caller-supplied array is
            // never overwritten here.
            if (mDataTypes == null)
            {
                mDataTypes = new DataType[5];
                // The Ids are 1, 2, 3, 4 and 7, and each entry uses the root's Name, e.g.
                // "HKEY_LOCAL_MACHINE", as both type and caption, so both lookups match the same
                // text.
                mDataTypes[0] = new DataType(1, Registry.LocalMachine.Name, Registry.LocalMachine.Name);
                mDataTypes[1] = new DataType(2, Registry.CurrentUser.Name, Registry.CurrentUser.Name);
                mDataTypes[2] = new DataType(3, Registry.ClassesRoot.Name, Registry.ClassesRoot.Name);
                mDataTypes[3] = new DataType(4, Registry.Users.Name, Registry.Users.Name);
                mDataTypes[4] = new DataType(7, Registry.CurrentConfig.Name, Registry.CurrentConfig.Name);
            }

        }
        /// <summary>
        /// データ型を返す。
        /// </summary>
        /// <returns></returns>
        public DataType[] GetDataTypes()
        {
            // Returns the shared array reference itself, so changes to its items are seen through
            // every instance.
            return mDataTypes;
        }
        /// <summary>
        /// 指定した画面上の名前（表示名）を持つデータ型を返す。
        /// </summary>
        /// <param name="strDataType"></param>
        /// <returns></returns>
        public DataType? LookupDataTypeByCaption(string strDataType)
        {
            try
            {
                for (int i = 0; i < mDataTypes.Length; i++)
                {
                    // Case-insensitive linear search, and with duplicate captions the first entry
                    // wins. An exception, such as from a null array given to the other
                    // constructor, goes to the catch and null is returned.
                    if (string.Compare(mDataTypes[i].caption, strDataType, true) == 0)
                    {
                        return mDataTypes[i];
                    }
                }

            }
            catch (Exception ex)
            {
                IsMessage.ShowError(ex, 5, "LookupDataTypeByCaption");
            }
            return null;
        }
        /// <summary>
        /// 指定した型の名前を持つデータ型を返す。
        /// </summary>
        /// <param name="strDataType"></param>
        /// <returns></returns>
        public DataType? LookupDataTypeByType(string strDataType)
        {
            try
            {
                for (int i = 0; i < mDataTypes.Length; i++)
                {
                    // Same rules as the caption lookup: case-insensitive, first match, null when
                    // nothing matches or the search throws.
                    if (string.Compare(mDataTypes[i].type, strDataType, true) == 0)
                    {
                        return mDataTypes[i];
                    }
                }

            }
            catch (Exception ex)
            {
                IsMessage.ShowError(ex, 10, "LookupDataTypeByType");
            }
            return null;
        }

        /// <summary>
        /// 指定したパスの先頭のキーを削除する。
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public static string StripTopKeyFromKeyPath(string strPath)
        {
            // Splits at the first backslash, so "HKEY_USERS\A\B" gives "A\B". A path with no
            // backslash comes back whole, e.g. "HKEY_USERS" stays "HKEY_USERS".
            int iPos = strPath.IndexOf(@"\");
            if (iPos != -1)
            {
                return strPath.Substring(iPos + 1);
            }
            return strPath;
        }
        /// <summary>
        /// 指定したパスの先頭のキーを返す。
        /// 「HKEY_CURRENT_USER\Volatile Environment」 の場合、
        /// 「HKEY_CURRENT_USER」 を返す。
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public static string GetTopKeyFromKeyPath(string strPath)
        {
            int iPos = strPath.IndexOf(@"\");
            if (iPos != -1)
            {
                return strPath.Substring(0, iPos);
            }
            return strPath;
        }

        /// <summary>
        /// 指定したパスを分解。
        /// 「HKEY_CURRENT_USER\Volatile Environment」 の場合、
        /// イテレータ 「HKEY_CURRENT_USER」
        /// ByRef 「Volatile Environment」
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public static void DeconstructKeyPath(string strPath, ref RegistryKey key, ref string strSubkey)
        {
            string strTopKey = GetTopKeyFromKeyPath(strPath);
            // The backslash is checked here because StripTopKeyFromKeyPath would return the root
            // name itself for a bare root; "HKEY_USERS" therefore gives key Registry.Users and an
            // empty subkey.
            strSubkey = strPath.IndexOf(@"\") != -1 ? StripTopKeyFromKeyPath(strPath) : "";
            key = GetTopKey(strTopKey);

            return;
        }

        /// <summary>
        /// 指定した先頭キーを返す。
        /// </summary>
        /// <param name="strTopKey"></param>
        /// <returns></returns>
        public static RegistryKey GetTopKey(string strTopKey)
        {
            // Exact, case-sensitive matches against six root names, including
            // HKEY_PERFORMANCE_DATA, which the default data types do not list; any other text
            // returns null.
            if (strTopKey == "HKEY_LOCAL_MACHINE")
            {
                return Registry.LocalMachine;
            }
            if (strTopKey == "HKEY_CLASSES_ROOT")
            {
                return Registry.ClassesRoot;
            }
            if (strTopKey == "HKEY_CURRENT_CONFIG")
            {
                return Registry.CurrentConfig;
            }
            if (strTopKey == "HKEY_CURRENT_USER")
            {
                return Registry.CurrentUser;
            }
            if (strTopKey == "HKEY_PERFORMANCE_DATA")
            {
                return Registry.PerformanceData;
            }
            if (strTopKey == "HKEY_USERS")
            {
                return Registry.Users;
            }

            return null;
        }
        /// <summary>
        /// 指定したキーの親キーを返す。
        /// 「HKEY_CURRENT_USER\Volatile Environment」 の場合、
        /// 「HKEY_CURRENT_USER」 キーを返す。
        /// </summary>
        /// <param name="strKey"></param>
        /// <param name="bWritable">書き込み可能で開くか。</param>
        /// <returns></returns>
        public static RegistryKey GetParentKey(string strKey, bool bWritable)
        {
            RegistryKey? parent = null;
            string strSubkey = "";
            DeconstructKeyPath(strKey, ref parent, ref strSubkey);

            // For "HKEY_CURRENT_USER\Software\A" the subkey is "Software\A" and the parent subkey
            // is "Software". A key directly under the root yields an empty parent subkey.
            int iPos = strSubkey.LastIndexOf(@"\");
            string strParentSubkey = iPos != -1 ? strSubkey.Substring(0, iPos) : "";

            RegistryKey? keyParent = null;
            try
            {
                // An unknown root leaves parent null, and the exception this raises here is
                // swallowed along with any other failure, so the caller only sees null.
                keyParent = parent.OpenSubKey(strParentSubkey, bWritable);    // 存在しないパスでは null を返す
            }
            catch { }
            return keyParent;    // 失敗したら null
        }

        /// <summary>
        /// 渡された RegistryKey が Read のみのせいで書き込めない場合、
        /// 同じキーを Writable で開きなおす。
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static RegistryKey GetWritableKey(RegistryKey key)
        {
            RegistryKey? parent = null;
            string strSubkey = "";
            // Reopens the same path from key.Name, so the name must start with a root that
            // GetTopKey recognises. The returned handle is new and owned by the caller.
            DeconstructKeyPath(key.Name, ref parent, ref strSubkey);
            return parent.OpenSubKey(strSubkey, true);
        }
        /// <summary>
        /// 指定した値の名前を変更する。
        /// </summary>
        /// <param name="key"></param>
        /// <param name="strNewName"></param>
        /// <param name="strOldName"></param>
        /// <returns></returns>
        public static bool RenameValue(RegistryKey key, string strNewName, string strOldName)
        {
            bool bRt = true;
            try
            {
                // The value is read unexpanded and written back with its original kind, so
                // environment references in an expandable string are kept as text.
                object ov = key.GetValue(strOldName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                using RegistryKey keyWr = GetWritableKey(key);
                keyWr.SetValue(strNewName, ov, key.GetValueKind(strOldName));
                // Registry value names are case-insensitive, so a rename that changes only case
                // would delete the value just written; deletion is skipped in that case. A missing
                // old value makes GetValueKind throw, which ends in false.
                if (string.Compare(strNewName, strOldName, true) != 0)
                {
                    keyWr.DeleteValue(strOldName);
                }
            }
            catch
            {
                bRt = false;
            }
            return bRt;
        }
        /// <summary>
        /// 指定したレジストリの値をデータ型と表示用の値に変換する。
        /// </summary>
        /// <param name="oKey"></param>
        /// <param name="strValue"></param>
        /// <param name="strType"></param>
        public static void GetInfo(object oKey, ref string strValue, ref string strType)
        {
            string strVa = "";
            strType = "String";

            // Only a non-null value has a runtime type; the type name comes from Type.Name.
            if (oKey != null)
            {
                Type t = oKey.GetType();
                strType = t.Name;
            }

            // The type name chooses the label: String and null give REG_EXPAND_SZ, Int32 gives
            // REG_DWORD, Byte[] gives REG_BINARY and String[] gives REG_MULTI_SZ. Any other type,
            // e.g. Int64, leaves its .NET name in strType and strValue unchanged.
            if (string.Compare(strType, "String") == 0)
            {
                //文字列の場合
                strType = "REG_EXPAND_SZ";
                if (oKey != null)
                {
                    // Every string value is wrapped in the label and quotes, e.g. abc becomes 文字列
                    // "abc".
                    strValue = string.Format("文字列 \"{0}\"", oKey, oKey);
                }
            }
            else if (string.Compare(strType, "Int32") == 0)
            {
                //32ビット整数の場合
                strType = "REG_DWORD";
                if (oKey != null)
                {
                    strValue = oKey.ToString();
                }
            }
            else if (string.Compare(strType, "Byte[]") == 0)
            {
                //バイナリデータの場合
                strType = "REG_BINARY";
                if (oKey != null)
                {
                    // Bytes are appended to whatever strValue already holds as two hex digits plus
                    // a space, so {0x0A, 0xFF} adds "0A FF ".
                    byte[] bin = (byte[])oKey;
                    foreach (byte b in bin)
                    {
                        strVa = String.Format("{0:X2} ", b);
                        strValue = String.Concat(strValue, strVa);
                    }
                }
            }
            else if (string.Compare(strType, "String[]") == 0)
            {
                //複数行文字列の場合
                strType = "REG_MULTI_SZ";
                if (oKey != null)
                {
                    // Each line is appended with a trailing space, so {"a","b"} adds "a b " to the
                    // existing strValue.
                    string[] strs = (string[])oKey;
                    foreach (string s in strs)
                    {
                        strValue = string.Concat(strValue, s);
                        strValue = string.Concat(strValue, " ");
                    }
                }
            }
        }

        /// <summary>
        /// 指定したキー下の値をコピー
        /// </summary>
        /// <param name="keySrc"></param>
        /// <param name="keyTgt"></param>
        /// <returns></returns>
        public static bool CopyValues(RegistryKey keySrc, RegistryKey keyTgt)
        {
            // Only a null source gives false; a failure while writing to keyTgt propagates to the
            // caller.
            if (keySrc == null)
            {
                return false;
            }
            int iCount = keySrc.ValueCount;
            string[] lps = keySrc.GetValueNames();
            // Names are read once up front; values are copied unexpanded with the source value
            // kind.
            for (int i = 0; i < iCount; i++)
            {
                string lp = lps[i];
                // SetValue overwrites any same-named value already in keyTgt, which must be open
                // for writing.
                keyTgt.SetValue(lp, keySrc.GetValue(lp, null, RegistryValueOptions.DoNotExpandEnvironmentNames), keySrc.GetValueKind(lp));
            }
            return true;
        }

        /// <summary>
        /// 指定したキーをコピー。
        /// </summary>
        /// <param name="keyToCopy"></param>
        /// <param name="keyParent"></param>
        /// <param name="strNewKeyName"></param>
        /// <returns></returns>
        public static bool CopyKey(RegistryKey keyToCopy, RegistryKey keyParent, string strNewKeyName)
        {
            int iCount = keyToCopy.SubKeyCount;
            string[] lpStrSubkeys = keyToCopy.GetSubKeyNames();
            using RegistryKey lpNewKey = keyParent.CreateSubKey(strNewKeyName);
            if (lpNewKey == null)
            {
                return false;
            }
            // Values are copied before descending, and each child is then copied under the new
            // key, giving a depth-first copy of the whole subtree.
            CopyValues(keyToCopy, lpNewKey);
            for (int i = 0; i < iCount; i++)
            {
                string subkey = lpStrSubkeys[i];
                try
                {
                    //次のキーからコピーする。。
                    using RegistryKey lpSubkey = keyToCopy.OpenSubKey(subkey);
                    // GetFileName keeps the text after the last path separator, which becomes the
                    // child key's name under lpNewKey.
                    string strBefKeyName = System.IO.Path.GetFileName(subkey);
                    //ここでコピー
                    CopyKey(lpSubkey, lpNewKey, strBefKeyName);
                }
                catch (Exception ex)
                {
                    // A failing child subtree is only written to debug output and skipped, so the
                    // copy can be partial.
                    System.Diagnostics.Debug.WriteLine("レジストリのコピーに失敗 [" + ex.ToString() + "]");
                }
            }
            // True means the top key was created, not that every subtree was copied.
            return true;
        }
        /// <summary>
        /// 指定したキーの直下のキーを探す
        /// 名前と値で見つからない場合はnull
        /// </summary>
        /// <param name="strStartKey">探すキーのトップ</param>
        /// <param name="strNameToFind"></param>
        /// <param name="strValueToFind"></param>
        /// <returns></returns>
        public static RegistryKey FindKey(string strStartKey, string strNameToFind, string strValueToFind)
        {
            try
            {
                RegistryKey? baseKey = null;
                string subKey = "";
                // Only the direct children of strStartKey are checked, not deeper levels. If the
                // start path cannot be opened, the exception reaches the outer catch and null is
                // returned.
                DeconstructKeyPath(strStartKey, ref baseKey, ref subKey);
                using RegistryKey? newKey = baseKey.OpenSubKey(subKey);
                string[] subkeys = newKey.GetSubKeyNames();
                for (int i = 0; i < subkeys.Length; i++)
                {
                    RegistryKey? foundKey = null;
                    try
                    {
                        foundKey = newKey.OpenSubKey(subkeys[i]);
                        if (foundKey != null)
                        {
                            // The value is cast to string, so a non-string value throws and that
                            // child is skipped after ShowError code 15. A missing value is null
                            // and matches only a null strValueToFind. Names are compared
                            // case-insensitively.
                            if (string.Compare((string)foundKey.GetValue(strNameToFind), strValueToFind, true) == 0)
                            {
                                RegistryKey matchedKey = foundKey;
                                // Clearing foundKey stops the finally block from closing the key
                                // being returned; the caller owns it and must close it.
                                foundKey = null;
                                return matchedKey;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        IsMessage.ShowError(ex, 15, "");
                    }
                    finally
                    {
                        // Closes each child that did not match or that threw, so only a returned
                        // key stays open.
                        foundKey?.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                IsMessage.ShowError(ex, 20, "");
            }
            return null;
        }
    }

}
