/*
 * Wraps Microsoft.Win32 registry access behind path strings of the form "HKEY_...\sub\key". Key
 * paths are split at the first backslash by DeconstructKeyPath, which maps the root name to a
 * RegistryKey through GetTopKey; GetParentKey, GetWritableKey and FindKey all open keys this way.
 * RenameValue, CopyValues and CopyKey move values and whole trees between open keys, preserving
 * each value's kind and leaving environment references unexpanded. A static table of DataType
 * entries, shared by every instance, supplies registry type names and display captions for lookup.
 */
using Microsoft.Win32;
using System;
using System.IO;

namespace IsUtils
{
    public class IsRegistry
    {
        #region Init

        const String moduleName = "IsRegistry";

        /// <summary>
        /// Pairs a registry type name with an id and a caption; ToString returns the caption, so
        /// list controls that call ToString show the caption text.
        /// </summary>
        public class DataType
        {
            public int id;
            public String type;
            public String caption;
            public DataType(int _id, String _type, String _caption)
            {
                id = _id;
                type = _type;
                caption = _caption;
            }
            public override String ToString()
            {
                return (caption);
            }
        }
        /// <summary>
        /// Static, so it is shared by all instances: the array constructor replaces it for
        /// everyone, and the parameterless constructor fills in defaults only while it is still
        /// null, never overwriting a table set earlier.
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
                dataTypes = new DataType[5];
                dataTypes[0] = new DataType(1, "REG_DWORD", "ADMGUI_LBL_DWORD");
                dataTypes[1] = new DataType(2, "REG_SZ", "ADMGUI_LBL_REGSTRING");
                dataTypes[2] = new DataType(3, "REG_BINARY", "ADMGUI_LBL_BINARY");
                dataTypes[3] = new DataType(4, "REG_MULTI_SZ", "ADMGUI_LBL_MULTISZ");
                dataTypes[4] = new DataType(7, "REG_EXPAND_SZ", "ADMIN_REGTOOL_EXPAND_REG_SZ_VALUE_HEADING");
            }
        }
        public DataType[] GetDataTypes() { return (dataTypes); }
        /// <summary>
        /// Linear scan compared with IsString.eqi; the first match wins and null is returned when
        /// nothing matches or the scan throws.
        /// </summary>
        public DataType LookupDataTypeByCaption(String strDataType)
        {
            try
            {
                for (int i = 0; i < IsArrayUtils.GetSize(dataTypes); i++)
                {
                    if (IsString.eqi(dataTypes[i].caption, strDataType))
                        return (dataTypes[i]);
                }
            }
            catch (Exception e) { aex.catchException(e); }
            return (null);
        }
        /// <summary>
        /// Same scan as LookupDataTypeByCaption but against the type name, e.g. "REG_SZ" yields the
        /// entry captioned "ADMGUI_LBL_REGSTRING".
        /// </summary>
        public DataType LookupDataTypeByType(String strDataType)
        {
            try
            {
                for (int i = 0; i < IsArrayUtils.GetSize(dataTypes); i++)
                {
                    if (IsString.eqi(dataTypes[i].type, strDataType))
                        return (dataTypes[i]);
                }
            }
            catch (Exception e) { aex.catchException(e); }
            return (null);
        }
        /// <summary>
        /// "HKEY_CURRENT_USER\Software\A" gives "Software\A"; a path with no backslash is returned
        /// whole, so a bare root name comes back unchanged.
        /// </summary>
        public static String StripTopKeyFromKeyPath(String strPath)
        {
            int pos = IsString.indexOf(strPath, "\\");
            if (pos != -1)
                return (IsString.substring(strPath, pos + 1));
            else
                return (strPath);
        }
        /// <summary>
        /// "HKEY_CURRENT_USER\Software\A" gives "HKEY_CURRENT_USER"; without a backslash the whole
        /// string is treated as the root.
        /// </summary>
        public static String GetTopKeyFromKeyPath(String strPath)
        {
            int pos = IsString.indexOf(strPath, "\\");
            if (pos != -1)
                return (IsString.substring(strPath, 0, pos));
            else
                return (strPath);
        }
        /// <summary>
        /// Splits a full path into an open root key and the remainder; key is null when the root
        /// name is not one GetTopKey recognises.
        /// </summary>
        public static void DeconstructKeyPath(String strPath, ref RegistryKey key, ref String strSubkey)
        {
            String strTopLevelKey;

            strSubkey = IsRegistry.StripTopKeyFromKeyPath(strPath);
            strTopLevelKey = IsRegistry.GetTopKeyFromKeyPath(strPath);
            key = IsRegistry.GetTopKey(strTopLevelKey);
        } // DeconstructKeyPath
        /// <summary>
        /// Only the full root names listed are matched with IsString.eq; any other spelling returns
        /// null, which callers then dereference or catch.
        /// </summary>
        public static RegistryKey GetTopKey(String strTopKey)
        {
            // Find the top level key for the specified key path
            // --------------------------------------------------
            if (IsString.eq(strTopKey, "HKEY_LOCAL_MACHINE"))
                return (Microsoft.Win32.Registry.LocalMachine);
            else if (IsString.eq(strTopKey, "HKEY_CLASSES_ROOT"))
                return (Microsoft.Win32.Registry.ClassesRoot);
            else if (IsString.eq(strTopKey, "HKEY_CURRENT_CONFIG"))
                return (Microsoft.Win32.Registry.CurrentConfig);
            else if (IsString.eq(strTopKey, "HKEY_CURRENT_USER"))
                return (Microsoft.Win32.Registry.CurrentUser);
            else if (IsString.eq(strTopKey, "HKEY_PERFORMANCE_DATA"))
                return (Microsoft.Win32.Registry.PerformanceData);
            else if (IsString.eq(strTopKey, "HKEY_USERS"))
                return (Microsoft.Win32.Registry.Users);
            else
                return (null);
        }
        /// <summary>
        /// Opens the key one level above strKey, e.g. "HKEY_LOCAL_MACHINE\SOFTWARE\A\B" opens
        /// "SOFTWARE\A"; returns null on any failure, including an unknown root.
        /// </summary>
        public static RegistryKey GetParentKey(String strKey, bool bWritable)
        {
            String strSubkey = "";
            String strParentPath = null;
            RegistryKey keyTop = null;
            RegistryKey keyParent = null;

            IsRegistry.DeconstructKeyPath(strKey, ref keyTop, ref strSubkey);
            // Path.GetDirectoryName drops the last path segment, so "SOFTWARE\A\B" becomes
            // "SOFTWARE\A".
            strParentPath = Path.GetDirectoryName(strSubkey);
            try
            {
                keyParent = keyTop.OpenSubKey(strParentPath, bWritable);
            }
            catch
            {
            }
            return (keyParent);
        } // GetParentKey
        /// <summary>
        /// Reopens the same key with write access by parsing its full name from
        /// RegistryKey.ToString; unlike GetParentKey, failures are not caught here.
        /// </summary>
        public static RegistryKey GetWritableKey(RegistryKey key)
        {
            String strSubkey = "";
            RegistryKey keyParent = null;

            IsRegistry.DeconstructKeyPath(key.ToString(), ref keyParent, ref strSubkey);
            return (keyParent.OpenSubKey(strSubkey, true));
        }
        #endregion

        #region RegistryKey
        /// <summary>
        /// Returns false if any step throws, for example when strOldName does not exist and
        /// SetValue receives a null value.
        /// </summary>
        public static bool RenameValue(RegistryKey key, String strNewName, String strOldName)
        {
            bool b = true;
            try
            {
                // DoNotExpandEnvironmentNames keeps %VAR% text intact so an expandable string is
                // copied as stored rather than resolved.
                Object value = key.GetValue(strOldName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                using RegistryKey parent = IsRegistry.GetWritableKey(key);
                // The new value is written before the old one is deleted, so a failed write leaves
                // the original in place.
                parent.SetValue(strNewName, value, key.GetValueKind(strOldName));
                parent.DeleteValue(strOldName);
            }
            catch { b = false; }
            return (b);
        }
        #endregion

        #region RegistryValue
        /// <summary>
        /// Classifies a value read from the registry by its .NET type and fills strType with a REG_
        /// name; any other type leaves strType as the .NET type name and strValue untouched.
        /// </summary>
        public static void GetInfo(object oKey, ref String strValue, ref String strType)
        {
            // A null value therefore falls into the REG_DWORD branch with strValue unchanged.
            strType = "System.Int32";
            if (oKey != null)
            {
                System.Type t = IsObject.getType(oKey);
                strType = IsObject.getTypeName(t);
            }

            // REG_SZ -> String
            // ----------------
            if (IsString.eq(strType, "System.String"))
            {
                strType = "REG_SZ";
                if (oKey != null)
                    strValue = IsString.sprintf("%s", oKey, oKey);
            }
            // REG_DWORD -> Int32
            // ------------------
            else if (IsString.eq(strType, "System.Int32"))
            {
                strType = "REG_DWORD";
                if (oKey != null)
                    strValue = IsObject.getTypeName(oKey);
            }
            // REG_BINARY -> Byte[]
            // --------------------
            else if (IsString.eq(strType, "System.Byte[]"))
            {
                strType = "REG_BINARY";
                if (oKey != null)
                {
                    // strValue is not cleared first; each byte is formatted with " %02x" and
                    // combined onto it, so the caller should pass it in empty.
                    Byte[] bytes = (Byte[])oKey;
                    foreach (Byte b in bytes)
                    {
                        String s = IsString.sprintf(" %02x", b);
                        strValue = IsString.getString(strValue, s);
                    }
                }
            }
            // REG_MULTI_SZ -> String[]
            // ------------------------
            else if (IsString.eq(strType, "System.String[]"))
            {
                strType = "REG_MULTI_SZ";
                if (oKey != null)
                {
                    // Each string is followed by IsString.NL, so the text ends with a trailing
                    // newline.
                    String[] values = (String[])oKey;
                    foreach (String sz in values)
                    {
                        strValue = IsString.getString(strValue, sz);
                        strValue = IsString.getString(strValue, IsString.NL);
                    }
                }
            }
        }
        #endregion

        #region RegistryCopyTree
        /// <summary>
        /// Returns false only for a null source; failures while writing into keyTgt propagate to
        /// the caller.
        /// </summary>
        public static bool CopyValues(RegistryKey keySrc, RegistryKey keyTgt)
        {
            String[] names;

            if (keySrc == null)
                return false;

            int iCount = keySrc.ValueCount;
            names = keySrc.GetValueNames();
            for (int index = 0; index < iCount; index++)
            {
                String name = names[index];
                // Values keep their kind and unexpanded text, as in RenameValue.
                keyTgt.SetValue(name, keySrc.GetValue(name, null, RegistryValueOptions.DoNotExpandEnvironmentNames), keySrc.GetValueKind(name));
            }
            return true;
        }
        /// <summary>
        /// Depth-first recursive copy: the target is created or opened under keyParent, its values
        /// are copied, then each child is copied into it.
        /// </summary>
        public static bool CopyKey(RegistryKey keyToCopy, RegistryKey keyParent, String strNewKeyName)
        {
            int iCount = keyToCopy.SubKeyCount;
            String[] arrSubKeyNames = arrSubKeyNames = keyToCopy.GetSubKeyNames();
            using RegistryKey keyTgt = keyParent.CreateSubKey(strNewKeyName);
            // CreateSubKey opens the key if it already exists, so copying onto an existing key
            // merges values and overwrites those with matching names.
            if (keyTgt == null)
                return false;
            IsRegistry.CopyValues(keyToCopy, keyTgt);

            for (int i = 0; i < iCount; i++)
            {
                try
                {
                    String strKeyName = arrSubKeyNames[i];
                    using RegistryKey subKey = keyToCopy.OpenSubKey(strKeyName);
                    String strKey = IsPath.getFilename(strKeyName);
                    IsRegistry.CopyKey(subKey, keyTgt, strKey);
                }
                catch (Exception e) { ios.print(IsString.getString("xxx ", IsException.getMessage(e))); }
            }
            return true;
        }
        #endregion

        #region RegistryFind
        /// <summary>
        /// Searches only the direct children of strStartKey, not deeper levels, for the first one
        /// whose value strNameToFind matches strValueToFind.
        /// </summary>
        public static RegistryKey FindKey(String strStartKey, String strNameToFind, String strValueToFind)
        {
            RegistryKey keyTopLevel = null;
            String strBase = String.Empty;
            RegistryKey key = null;
            String[] arrSubkeys;
            RegistryKey keyHit = null;
            int iIndex;

            try
            {
                key = null;
                IsRegistry.DeconstructKeyPath(strStartKey, ref keyTopLevel, ref strBase);
                key = keyTopLevel.OpenSubKey(strBase);
                arrSubkeys = key.GetSubKeyNames();
                iIndex = 0;
                while (iIndex < IsArrayUtils.GetSize(arrSubkeys))
                {
                    try
                    {
                        keyHit = key.OpenSubKey(arrSubkeys[iIndex]);
                        if (keyHit != null)
                        {
                            // The returned key stays open and becomes the caller's to close; a
                            // non-string value makes the cast throw, which the inner catch handles
                            // before moving to the next child.
                            if (IsString.eqi((String)keyHit.GetValue(strNameToFind), strValueToFind))
                                return (keyHit);
                            // Non-matching children are closed at once so handles do not build up
                            // during the scan.
                            keyHit.Close();
                        }
                    }
                    catch (Exception e) { keyHit?.Close(); aex.catchException(e, "IsRegistry::find()/2"); }
                    iIndex++;
                }
            }
            catch (Exception e) { aex.catchException(e, "IsRegistry::find()/2"); }
            finally { key?.Close(); }
            return (null);
        }
        #endregion
    }; // IsRegistry
}; // IsUtils
