/*
 * Wraps Windows registry access for reading, finding, copying and renaming keys and values, and
 * keeps a table of value kinds. Full paths such as "HKEY_CURRENT_USER\Software\X" are split into a
 * hive name and a remainder, GetTopKey turns the hive name into a root key, and the other methods
 * open subkeys from there. The DataType table is a static field shared by every instance: the
 * constructor taking an array replaces it, while the parameterless constructor fills in defaults
 * only when nothing is set yet. Both lookups scan that table ignoring case and return null when
 * nothing matches.
 */
namespace PelreBex
{
    using global::QlmLicenseLib;
    using Microsoft.Win32;
    using System;
    using System.IO;

    public class IsRegistry
    {
        private const string TAG = "IsRegistry";
        /// <summary>
        /// Static, so all IsRegistry instances see one table, and the last array passed to the
        /// first constructor replaces it for everyone.
        /// </summary>
        private static DataType[] dataTypes;

        public IsRegistry(DataType[] _dataTypes)
        {
            dataTypes = _dataTypes;
        }

        public IsRegistry()
        {
            if (dataTypes == null)
            {
                // Slot 2 is never assigned and stays null, so the lookups below check each entry
                // for null before comparing.
                dataTypes = new DataType[6];
                dataTypes[0] = new DataType(1, "RegistrySZ", "Registry  String");
                dataTypes[1] = new DataType(4, "RegistryDword", "Registry  Dword");
                dataTypes[3] = new DataType(3, "RegistryBinary", "Registry  Binary");
                dataTypes[4] = new DataType(7, "RegistryMultiSZ", "Registry  MultiString");
                dataTypes[5] = new DataType(0x25, "File", "File");
            }
        }

        public DataType[] GetDataTypes()
        {
            return dataTypes;
        }

        /// <summary>
        /// Linear scan comparing captions ignoring case, so "registry  string" (two spaces, as
        /// stored) returns entry 0. An exception, such as a table that was never set, is logged and
        /// gives null.
        /// </summary>
        public DataType LookupDataTypeByCaption(string strDataType)
        {
            try
            {
                for (int i = 0; i < dataTypes.GetLength(0); i++)
                {
                    if ((dataTypes[i] != null) && (string.Compare(dataTypes[i].caption, strDataType, true) == 0))
                    {
                        return dataTypes[i];
                    }
                }
            }
            catch (Exception exception)
            {
                IsApp.WriteException(exception, "DataType", "LookupDataTypeByCaption");
            }
            return null;
        }

        /// <summary>
        /// Same scan as the caption lookup but on the type name, so "registrydword" returns the
        /// entry with id 4; no match or an exception gives null.
        /// </summary>
        public DataType LookupDataTypeByType(string strDataType)
        {
            try
            {
                for (int i = 0; i < dataTypes.GetLength(0); i++)
                {
                    if ((dataTypes[i] != null) && (string.Compare(dataTypes[i].type, strDataType, true) == 0))
                    {
                        return dataTypes[i];
                    }
                }
            }
            catch (Exception exception)
            {
                IsApp.WriteException(exception, "LookupDataTypeByType", "DataType");
            }
            return null;
        }

        /// <summary>
        /// Example: "HKEY_LOCAL_MACHINE\SOFTWARE\A" gives key = LocalMachine and strSubkey =
        /// "SOFTWARE\A". A path without a backslash yields the whole path as both parts, and an
        /// unknown hive name leaves key null.
        /// </summary>
        public static void DeconstructKeyPath(string strPath, ref RegistryKey key, ref string strSubkey)
        {
            strSubkey = StripTopKeyFromKeyPath(strPath);
            string strTopKey = GetTopKeyFromKeyPath(strPath);
            key = GetTopKey(strTopKey);
        }

        /// <summary>
        /// Opens the start key read-only and checks only its direct children, not deeper levels. It
        /// returns the first child whose value strNameToFind equals strValueToFind ignoring case;
        /// that key is left open and the caller must close it. A bad start path is logged and gives
        /// null.
        /// </summary>
        public static RegistryKey FindKey(string strStartKey, string strNameToFind, string strValueToFind)
        {
            try
            {
                RegistryKey key = null;
                RegistryKey key2 = null;
                string strSubkey = string.Empty;
                DeconstructKeyPath(strStartKey, ref key2, ref strSubkey);
                key = key2.OpenSubKey(strSubkey);
                string[] subKeyNames = key.GetSubKeyNames();
                for (int i = 0; i < subKeyNames.GetLength(0); i++)
                {
                    RegistryKey key3 = null;
                    try
                    {
                        key3 = key.OpenSubKey(subKeyNames[i]);
                        // The string cast throws for non-string values, which is caught below so
                        // the scan moves on to the next child.
                        if ((key3 != null) && (string.Compare((string) key3.GetValue(strNameToFind), strValueToFind, true) == 0))
                        {
                            key.Close();
                            return key3;
                        }
                    }
                    catch (Exception exception)
                    {
                        IsApp.WriteException(exception, 15, "IsRegistry");
                    }
                    // Non-matching children are closed before the next one is opened.
                    if (key3 != null)
                    {
                        key3.Close();
                    }
                }
                key.Close();
            }
            catch (Exception exception2)
            {
                IsApp.WriteException(exception2, 20, "IsRegistry");
            }
            return null;
        }

        /// <summary>
        /// Turns a raw value object into text and a type name. Bytes become hex pairs, each
        /// followed by a space, so {0x0A, 0xFF} gives "0A FF ", and each string of a multi-string
        /// is followed by "\n". Results are appended to strValue, so it should start empty. A null
        /// object gives type "File" with strValue unchanged, and any other type keeps its full CLR
        /// name, e.g. "System.Int32", with no value text.
        /// </summary>
        public static void GetInfo(object oKey, ref string strValue, ref string strType)
        {
            string str6;
            strType = "None";
            if (oKey != null)
            {
                Type type = oKey.GetType();
                strType = type.ToString();
            }
            if (strType == "System.String")
            {
                strType = "RegistrySZ";
                if (oKey != null)
                {
                    strValue = oKey.ToString();
                }
            }
            else if (strType == "None")
            {
                strType = "File";
                if (oKey != null)
                {
                    strValue = oKey.ToString();
                }
            }
            else if (strType == "System.Byte[]")
            {
                strType = "RegistryBinary";
                if (oKey != null)
                {
                    foreach (byte num in (byte[]) oKey)
                    {
                        str6 = string.Format("{0:X2} ", num);
                        strValue = strValue + str6;
                    }
                }
            }
            else if (strType == "System.String[]")
            {
                strType = "RegistryMultiSZ";
                if (oKey != null)
                {
                    foreach (string str7 in (string[]) oKey)
                    {
                        strValue = strValue + str7;
                        strValue = strValue + "\n";
                    }
                }
            }
        }

        /// <summary>
        /// Opens the key one level above strKey. Path.GetDirectoryName treats the backslash as a
        /// separator, so "HKEY_CURRENT_USER\A\B" opens "A" under CurrentUser. Any exception is
        /// swallowed and gives null.
        /// </summary>
        public static RegistryKey GetParentKey(string strKey, bool bWritable)
        {
            RegistryKey topKey = null;
            string strSubkey = "";
            DeconstructKeyPath(strKey, ref topKey, ref strSubkey);
            string directoryName = Path.GetDirectoryName(strSubkey);
            RegistryKey key2 = null;
            try
            {
                key2 = topKey.OpenSubKey(directoryName, bWritable);
            }
            catch
            {
            }
            return key2;
        }

        /// <summary>
        /// Matches the full hive names exactly and case-sensitively; abbreviations such as "HKLM"
        /// give null, and callers that then open a subkey on it throw.
        /// </summary>
        public static RegistryKey GetTopKey(string strTopKey)
        {
            if (strTopKey == "HKEY_LOCAL_MACHINE")
            {
                return Microsoft.Win32.Registry.LocalMachine;
            }
            if (strTopKey == "HKEY_CLASSES_ROOT")
            {
                return Microsoft.Win32.Registry.ClassesRoot;
            }
            if (strTopKey == "HKEY_CURRENT_CONFIG")
            {
                return Microsoft.Win32.Registry.CurrentConfig;
            }
            if (strTopKey == "HKEY_CURRENT_USER")
            {
                return Microsoft.Win32.Registry.CurrentUser;
            }
            if (strTopKey == "HKEY_PERFORMANCE_DATA")
            {
                return Microsoft.Win32.Registry.PerformanceData;
            }
            if (strTopKey == "HKEY_USERS")
            {
                return Microsoft.Win32.Registry.Users;
            }
            return null;
        }

        /// <summary>
        /// Reopens the same key by its full Name with write access; the caller owns and must close
        /// the returned key.
        /// </summary>
        public static RegistryKey GetWritableKey(RegistryKey key)
        {
            RegistryKey topKey = null;
            string strSubkey = "";
            DeconstructKeyPath(key.Name, ref topKey, ref strSubkey);
            return topKey.OpenSubKey(strSubkey, true);
        }

        /// <summary>
        /// Example: "HKEY_USERS\S\X" gives "HKEY_USERS"; without a backslash the whole string is
        /// returned.
        /// </summary>
        public static string GetTopKeyFromKeyPath(string strPath)
        {
            int length = strPath.IndexOf(@"\");
            if (length != -1)
            {
                return strPath.Substring(0, length);
            }
            return strPath;
        }

        /// <summary>
        /// Example: "HKEY_USERS\S\X" gives "S\X"; without a backslash the whole string is returned,
        /// not an empty one.
        /// </summary>
        public static string StripTopKeyFromKeyPath(string strPath)
        {
            int startIndex = strPath.IndexOf(@"\");
            if (startIndex != -1)
            {
                return strPath.Substring(startIndex + 1);
            }
            return strPath;
        }

        /// <summary>
        /// Copies every value from source to target by name, overwriting same-named values in the
        /// target. Each value is written with SetValue's default kind for its object type. A null
        /// source gives false; the target must be writable.
        /// </summary>
        public static bool CopyValues(RegistryKey keySrc, RegistryKey keyTgt)
        {
            if (keySrc == null)
            {
                return false;
            }
            int valueCount = keySrc.ValueCount;
            string[] valueNames = keySrc.GetValueNames();
            for (int i = 0; i < valueCount; i++)
            {
                string name = valueNames[i];
                keyTgt.SetValue(name, keySrc.GetValue(name));
            }
            return true;
        }
  
        /// <summary>
        /// Deep copy: creates or opens strNewKeyName under keyParent, copies its values, then
        /// recurses into each subkey. keyParent must be writable. A failing child is printed and
        /// skipped, so the result can be partial while still returning true.
        /// </summary>
        public static bool CopyKey(RegistryKey keyToCopy, RegistryKey keyParent, string strNewKeyName)
        {
            int subKeyCount = keyToCopy.SubKeyCount;
            string[] subKeyNames = keyToCopy.GetSubKeyNames();
            RegistryKey key = keyParent.CreateSubKey(strNewKeyName);
            if (key == null)
            {
                return false;
            }
            CopyValues(keyToCopy, key);
            for (int i = 0; i < subKeyCount; i++)
            {
                string keyName = subKeyNames[i];
                try
                {
                    using (RegistryKey key2 = keyToCopy.OpenSubKey(keyName))
                    {
                        // Names from GetSubKeyNames hold no backslash, so GetFileName returns them
                        // unchanged.
                        string fileName = Path.GetFileName(keyName);
                        CopyKey(key2, key, fileName);
                    }
                }
                catch (Exception exception)
                {
                    Console.WriteLine("Exception in F: " + exception.Message);
                }
            }
            // Only the key created here is closed; keyToCopy and keyParent stay with the caller.
            key.Close();
            return true;
        }
  
        /// <summary>
        /// Reads the old value through key, which may be read-only, then writes and deletes through
        /// a writable reopening. Writing before deleting means a failed delete leaves both names
        /// rather than losing the value. A missing old name gives a null value, SetValue throws on
        /// it, and the method returns false.
        /// </summary>
        public static bool RenameValue(RegistryKey key, string strNewName, string strOldName)
        {
            bool flag = true;
            try
            {
                object obj2 = key.GetValue(strOldName);
                using (RegistryKey writableKey = GetWritableKey(key))
                {
                    writableKey.SetValue(strNewName, obj2);
                    writableKey.DeleteValue(strOldName);
                }
            }
            catch
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Row of the kind table; ToString returns the caption, so anything that formats a DataType
        /// as text shows the caption.
        /// </summary>
        public class DataType
        {
            public int id;
            public string type;
            public string caption;

            public DataType(int _id, string _type, string _caption)
            {
                this.id = _id;
                this.type = _type;
                this.caption = _caption;
            }

            public override string ToString()
            {
                return this.caption;
            }
        }
    }
}
