using System;
using Microsoft.Win32;

namespace IsUtils
{
    public class IsRegistry
    {
        const string _className = "IsRegistry";
        static DataType[] m_DataType;

        public IsRegistry(DataType[] _dataTypes)
        {
            // This replaces the shared static table for every instance, including any table set up
            // earlier by the parameterless constructor.
            m_DataType = _dataTypes;
        }

        public IsRegistry()
        {
            // The table is static, so it is filled only once; later parameterless instances reuse
            // whatever table is already there.
            if (m_DataType == null)
            {
                m_DataType = new DataType[5];

                // Initialize registry data types
                m_DataType[0] = new DataType(1, "System.String", "String");
                m_DataType[1] = new DataType(2, "System.String", "Expand");
                m_DataType[2] = new DataType(3, "System.Int32", "Integer");
                m_DataType[3] = new DataType(4, "System.Byte[]", "Binary");
                m_DataType[4] = new DataType(7, "System.String[]", "Multiple");
            }
        }

        public DataType[] GetDataTypes()
        {
            return m_DataType;
        }

        /// <summary>
        /// This method returns the Registry data type based on the caption of the datatype passed in.
        /// </summary>
        /// <param name="strDataType">The data type name to lookup</param>
        /// <returns>A reference to the DataType in memory</returns>
        public DataType LookupDataTypeByCaption(string strDataType)
        {
            try
            {
                for (int i = 0; i < m_DataType.Length; i++)
                {
                    // The comparison ignores case, and the first matching entry wins when captions
                    // repeat.
                    if (String.Compare(m_DataType[i].caption, strDataType, true) == 0)
                        return m_DataType[i];
                }
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, 5, "Error in LookupDataTypeByCaption()");
            }

            // Null means no entry matched, or the lookup failed and the error was reported.
            return null;
        }

        /// <summary>
        /// This method returns the Registry data type based on the type of the datatype passed in.
        /// </summary>
        /// <param name="strDataType">The full name of the type to lookup</param>
        /// <returns>A reference to the DataType in memory</returns>
        public DataType LookupDataTypeByType(string strDataType)
        {
            try
            {
                for (int i = 0; i < m_DataType.Length; i++)
                {
                    // Several entries can share one type name ("System.String" appears twice), so
                    // this always returns the first of them.
                    if (String.Compare(m_DataType[i].type, strDataType, true) == 0)
                        return m_DataType[i];
                }
            }
            catch (Exception ex)
            {
                IsApp.WriteException(ex, 10, "Error in LookupDataTypeByType()");
            }

            return null;
        }

        /// <summary>
        /// Given a path to a Registry key with the starting HK shortcut (eg, "HKCU\Software\..."),
        /// remove the starting node and return the remainder.
        /// ie, "Software\..."
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public static string StripTopKeyFromKeyPath(string strPath)
        {
            // Only the first backslash counts, so "HKEY_CURRENT_USER\Software\A" gives
            // "Software\A".
            int iChar = strPath.IndexOf('\\');
            if (iChar != -1)
            {
                return strPath.Substring(iChar + 1);
            }
            // With no backslash the whole path comes back unchanged, so a bare hive name is
            // returned as its own subkey path.
            return strPath;
        }

        public static string GetTopKeyFromKeyPath(string strPath)
        {
            // For "HKEY_USERS\S\A" this gives "HKEY_USERS"; with no backslash the whole string is
            // returned.
            int iChar = strPath.IndexOf('\\');
            if (iChar != -1)
            {
                return strPath.Substring(0, iChar);
            }
            return strPath;
        }


        /// <summary>
        /// This method splits the passed in full path of the registry key into its key and subkey components.
        /// The key component is a RegistryKey object, while the subkey component is a string.
        /// </summary>
        /// <param name="strPath"></param>
        /// <param name="key"></param>
        /// <param name="strSubkey"></param>
        public static void DeconstructKeyPath(string strPath, ref RegistryKey key, ref string strSubkey)
        {
            string strTopKey;

            // Lets determine the root hive and the rest of the path
            strSubkey = strPath.IndexOf('\\') != -1 ? StripTopKeyFromKeyPath(strPath) : "";

            // The key comes back null when the first segment is not one of the full hive names
            // that GetTopKey matches.
            strTopKey = GetTopKeyFromKeyPath(strPath);
            key = GetTopKey(strTopKey);  // Convert string to key.
        }

        /// <summary>
        /// Returns the RegistryKey object based on the given top key name
        /// </summary>
        /// <param name="strTopKey"></param>
        /// <returns></returns>
        public static RegistryKey GetTopKey(string strTopKey)
        {
            if (strTopKey == null)
                return null;

            // The match is exact and case-sensitive, and only full hive names are accepted; a
            // short form such as "HKCU" falls through to null.
            switch (strTopKey)
            {
                case "HKEY_LOCAL_MACHINE":
                    return Registry.LocalMachine;
                case "HKEY_CLASSES_ROOT":
                    return Registry.ClassesRoot;
                case "HKEY_CURRENT_CONFIG":
                    return Registry.CurrentConfig;
                case "HKEY_CURRENT_USER":
                    return Registry.CurrentUser;
                case "HKEY_DYN_DATA":
#if NETFRAMEWORK
                    return Registry.DynData;
#else
                    return null; // the Windows 9x hive: .NET (Core) has no such key
#endif
                case "HKEY_PERFORMANCE_DATA":
                    return Registry.PerformanceData;
                case "HKEY_USERS":
                    return Registry.Users;
            }

            return null;
        }

        /// <summary>
        /// This method retrieves the parent of the key passed in, if it exits, and returns it to the caller
        /// </summary>
        /// <param name="strKey">The key to search</param>
        /// <param name="bWritable"/>Specifies whether to return a writable RegistryKey</param>
        /// <returns>The parent Registry key</returns>
        public static RegistryKey GetParentKey(string strKey, bool bWritable)
        {
            // The subkey path starts as an empty string so that it is never null when it is passed
            // by reference.
            string strCurrentFolder = "", strParentFolder;
            RegistryKey currentKey = null;

            // For "HKEY_CURRENT_USER\Software\A\B" this yields the current-user hive and
            // "Software\A\B".
            DeconstructKeyPath(strKey, ref currentKey, ref strCurrentFolder);

            // remove last part
            strParentFolder = System.IO.Path.GetDirectoryName(strCurrentFolder);

            // return parent key
            try
            {
                // GetDirectoryName drops the last segment, so "Software\A\B" becomes "Software\A".
                // Any exception here, including an unknown hive, gives null.
                return currentKey.OpenSubKey(strParentFolder, bWritable);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// A RegistryKey's Name is its full path beginning with the hive name, so the key can be
        /// reopened from that path with write access.
        /// </summary>
        public static RegistryKey GetWritableKey(RegistryKey key)
        {
            string strCurrentFolder = "";
            RegistryKey pCurKey = null;

            // Get RegistryKey of key
            DeconstructKeyPath(key.Name, ref pCurKey, ref strCurrentFolder);

            // return writable key
            return pCurKey.OpenSubKey(strCurrentFolder, true);
        }

        /// <summary>
        /// This method renames a Registry Value name.  First it copies it to a new value name, then delete the old one.
        /// </summary>
        /// <param name="key">The key containing the value</param>
        /// <param name="strNewName">The new value name</param>
        /// <param name="strOldName">The old value name</param>
        /// <returns>True on success.</returns>
        public static bool RenameValue(RegistryKey key, string strNewName, string strOldName)
        {
            // Any exception along the way, including a missing old value that yields null data,
            // turns into a false result.
            bool _retVal = true;

            try
            {
                // Get data associated with old key
                object obj = key.GetValue(strOldName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);

                // Write data associated to new key
                using RegistryKey newKey = GetWritableKey(key);
                // The new value is written before the old one is deleted, so a failed write leaves
                // the original value in place.
                newKey.SetValue(strNewName, obj, key.GetValueKind(strOldName));

                // Delete old key
                if (String.Compare(strNewName, strOldName, true) != 0)
                    newKey.DeleteValue(strOldName);
            }
            catch
            {
                _retVal = false;
            }

            return _retVal;
        }

        /// <summary>
        /// This method determines the value and type of data represented in a registry value.
        /// </summary>
        /// <param name="oKey"></param>
        /// <param name="strValue"></param>
        /// <param name="strType"></param>
        public static void GetInfo(object oKey, ref string strValue, ref string strType)
        {
            // This default is kept only when the object is null; it then falls into the REG_SZ
            // branch with no value assigned.
            strType = "<Unknown Data Type>";

            if (oKey != null)
            {
                Type pType = oKey.GetType();
                strType = pType.Name;
            }

            if (String.Compare(strType, "Byte[]") == 0)
            {
                strType = "REG_BINARY";
                if (oKey != null)
                {
                    strValue = IsVariant.VarToString("IsRegistry::GetInfo()", oKey, oKey);
                }
            }
            else if (String.Compare(strType, "<Unknown Data Type>") == 0 || String.Compare(strType, "String") == 0)
            {
                // treat unknown data type as a string
                strType = "REG_SZ";
                if (oKey != null)
                {
                    strValue = oKey.ToString();
                }
            }
            else if (String.Compare(strType, "Int32") == 0)
            {
                strType = "REG_DWORD";
                if (oKey != null)
                {
                    strValue = oKey.ToString();
                }
            }
            else if (String.Compare(strType, "String[]") == 0)
            {
                strType = "REG_MULTI_SZ";
                if (oKey != null)
                {
                    string[] strList = (string[])oKey;
                    // Every element is followed by a semicolon, so {"a","b"} gives "a;b;", and the
                    // text is appended to whatever strValue already held.
                    foreach (string s in strList)
                        strValue += s + ";";
                }
            }
        }

        /// <summary>
        /// This method copies all the values from a source key to a target key.
        /// </summary>
        /// <param name="pKeySrc"></param>
        /// <param name="pKeyTgt"></param>
        /// <returns></returns>
        static public bool CopyValues(RegistryKey keySrc, RegistryKey keyTgt)
        {
            // Only a null source is checked; a null target throws on the first value.
            if (keySrc == null)
                return false;

            int iCount = keySrc.ValueCount;
            string[] strNames = keySrc.GetValueNames();
            // The count and the names are read in two separate calls, and each name is fetched
            // again when its data is copied.
            for (int i = 0; i < iCount; i++)
            {
                // Get data associated with old key
                string strName = strNames[i];
                // The data is copied unexpanded with the source value kind.
                keyTgt.SetValue(strName, keySrc.GetValue(strName, null, RegistryValueOptions.DoNotExpandEnvironmentNames), keySrc.GetValueKind(strName));
            }

            return true;
        }

        /// <summary>
        /// This method copies a key and all its contents, including subkeys and values, to another location in the Registry.
        /// </summary>
        /// <param name="keyToCopy"></param>
        /// <param name="keyParent"></param>
        /// <param name="strNewKeyName"></param>
        /// <returns></returns>
        static public bool CopyKey(RegistryKey keyToCopy, RegistryKey keyParent, string strNewKeyName)
        {
            // Get the number of sub keys of the key to copy
            int iSubCount = keyToCopy.SubKeyCount;

            // Create the key to hold the new entry
            using RegistryKey keyTarget = keyParent.CreateSubKey(strNewKeyName);

            // Get the names of the sub keys
            string[] strNames = keyToCopy.GetSubKeyNames();

            // Abort if we don't have a valid key to copy to
            if (keyTarget == null)
                return false;

            // Copy the current key to the new entry
            CopyValues(keyToCopy, keyTarget);

            // Copy all the sub keys of the current key
            for (int i = 0; i < iSubCount; i++)
            {
                string strName = strNames[i];
                // A subkey that fails to copy is written to the console and skipped, and the copy
                // still returns true.
                try
                {
                    using RegistryKey keyTmp = keyToCopy.OpenSubKey(strName);
                    // Subkey names contain no backslash, so GetFileName leaves the name as it is.
                    string strNewName = System.IO.Path.GetFileName(strName);
                    // The recursion descends through the whole tree, one call for each subkey.
                    CopyKey(keyTmp, keyTarget, strNewName);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error in CopyKey()" + ex.Message);
                }
            }

            return true;
        }


        /// <summary>
        /// This method searches the sub keys of a registry key for a key containing a value name and value with the search parameters passed in.
        /// </summary>
        /// <param name="strStartKey">The key whose sub keys are searched</param>
        /// <param name="strNameToFind">The value name to search for</param>
        /// <param name="strValueToFind">The value to search for</param>
        /// <returns>The found registry key, else null if not found</returns>
        public static RegistryKey FindKey(string strStartKey, string strNameToFind, string strValueToFind)
        {
            try
            {
                RegistryKey startKey = null;
                string strSubkey = string.Empty;

                int iLoop = 0;
                string[] strFolders;

                DeconstructKeyPath(strStartKey, ref startKey, ref strSubkey);

                // Only the direct children of the start key are searched, not deeper levels.
                using RegistryKey child = startKey.OpenSubKey(strSubkey);
                strFolders = child.GetSubKeyNames();

                while (iLoop < strFolders.Length)
                {
                    RegistryKey key = null;
                    try
                    {
                        // The children are opened read-only; the key returned on a match is left
                        // open for the caller.
                        key = child.OpenSubKey(strFolders[iLoop]);

                        if (key != null)
                        {
                            // The comparison ignores case. When the value is not a string, the
                            // cast throws, the error is reported, and the search continues with
                            // the next child.
                            if (String.Compare((string)key.GetValue(strNameToFind), strValueToFind, true) == 0)
                                return key;
                            key.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        key?.Close();
                        IsApp.WriteException(ex, 15, "Error in FindKey()");
                    }

                    iLoop++;
                }
            }
            catch (Exception ex)
            {
                // This catch also covers a start path that cannot be resolved or opened; the
                // method then returns null.
                IsApp.WriteException(ex, 20, "Error in FindKey()");
            }

            // Not Found
            return null;
        }

        /// <summary>
        /// Each registry value is of a certain type.  Each type, its id, caption and type, called a DataType, is 
        /// stored in a collection for easier lookup.  The initializations are done in the constructor of this class.
        /// </summary>
        public class DataType
        {
            /// <summary>
            /// The id of the data type (Named for and corresponding with the registry.windows.h file's VALUE_TYPE enumeration).
            /// </summary>
            public int id;

            /// <summary>
            /// The type of the registry data type, either returned by GetType() or System.Type.GetType("System.String"
            /// </summary>
            public string type;
            /// <summary>
            /// The caption is the name used by LookupDataTypeByCaption and the text shown by
            /// ToString.
            /// </summary>
            public string caption;
            public DataType(int _id, string _type, string _caption)
            {
                id = _id;
                type = _type;
                caption = _caption;
            }

            public override string ToString()
            {
                return caption;
            }
        }

    }
}
