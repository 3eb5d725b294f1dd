/*
 * Wraps Windows registry access. It keeps a table of supported value types, splits key paths into
 * a hive and a subkey, opens keys, renames and copies values and key trees, and finds a child key
 * by one of its values. DeconstructKeyPath splits a path at its first backslash and maps the hive
 * name through GetTopKey, and GetParentKey, GetWritableKey and FindKey all go through it. The type
 * table is a static field shared by every instance. The parameterless constructor fills it only
 * while it is null, and the other constructor replaces it.
 */
using System;
using System.Diagnostics;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlTypes;
using Microsoft.Win32;

namespace IsUtils
{
    public class IsRegistry
    {
        private const string msMODULE = "IsRegistry";

        /// <summary>
        /// Pairs a numeric id, a registry type name and a display caption; ToString returns the
        /// caption, so that is what shows when the object is used as text.
        /// </summary>
        public class DataType
        {
            public int id;
            public string type;
            public string caption;

            public DataType(int _id, string _type, string _caption) {id = _id; type = _type; caption = _caption;}

            public override string ToString() { return caption; }
        }
        /// <summary>
        /// Static, so passing an array to one constructor changes the table for all instances, and
        /// later parameterless constructions keep that array.
        /// </summary>
        private static DataType[] maDataTypes;

        /// <summary>
        /// use the given data types
        /// </summary>

        public IsRegistry(DataType[] _dataTypes) {maDataTypes = _dataTypes;}

        /// <summary>
        /// add supported data types
        /// </summary>
        public IsRegistry()
        {
            if ( maDataTypes == null )
            {
                // Ids are stored as given and are not used by either lookup, which match on
                // caption or type only.
                maDataTypes = new DataType[5];
                maDataTypes[0] = new DataType(1,"REG_SZ","String");
                maDataTypes[1] = new DataType(2,"REG_DWORD","Dword");
                maDataTypes[2] = new DataType(3,"REG_MULTI_SZ","Multi-String");
                maDataTypes[3] = new DataType(4,"REG_EXPAND_SZ","Expandable String");
                maDataTypes[4] = new DataType(7,"REG_BINARY","Binary Data");
            }
        }

        /// <summary>
        /// return the available data types
        /// </summary>
        public DataType[] GetDataTypes() {return maDataTypes;}

        /// <summary>
        /// lookup the actual data type by the caption string
        /// </summary>

        public DataType LookupDataTypeByCaption(string strDataType)
        {
            try
            {
                // The comparison ignores case, so "dword" finds the "Dword" entry and the first
                // match wins. A null table throws on Length, is reported, and null is returned.
                for ( int i = 0; i < maDataTypes.Length; ++i )
                    if ( String.Compare(maDataTypes[i].caption, strDataType, true) == 0 ) return maDataTypes[i];
            }
            catch( Exception e )
            { IsException.Report(e,5,"IsRegistry.LookupDataTypeByCaption()"); }
            return null;
        }

        /// <summary>
        /// lookup the actual data type by type string
        /// </summary>

        public DataType LookupDataTypeByType(string strDataType)
        {
            try
            {
                // Same scan as the caption lookup but on the type name, so "reg_sz" finds the
                // "REG_SZ" entry.
                for ( int i = 0; i < maDataTypes.Length; ++i )
                    if ( String.Compare(maDataTypes[i].type, strDataType, true) == 0 ) return maDataTypes[i];
            }
            catch( Exception e )
            { IsException.Report(e,10,"IsRegistry.LookupDataTypeByType()"); }
            return null;
        }

        /// <summary>
        /// removes the top-level key from the registry key path
        /// </summary>

        public static string StripTopKeyFromKeyPath (string strPath)
        {
            // "HKEY_CURRENT_USER\Software\App" gives "Software\App"; a path with no backslash is
            // returned whole, so a bare hive name also becomes its own subkey.
            int iPos = strPath.IndexOf("\\");
            return (iPos == -1) ?  strPath : strPath.Substring(iPos+1);
        }

        /// <summary>
        /// get the top key name out of the key path
        /// </summary>

        public static string GetTopKeyFromKeyPath (string strPath)
        {
            // The same example gives "HKEY_CURRENT_USER"; with no backslash the whole string is
            // returned.
            int iPos = strPath.IndexOf("\\");
            return (iPos == -1) ?  strPath : strPath.Substring(0,iPos);
        }

        /// <summary>
        /// separate the registry key path into the top key and the subkey string
        /// </summary>

        public static void DeconstructKeyPath(string strPath, ref RegistryKey key, ref string strSubkey)
        {
            strSubkey = IsRegistry.StripTopKeyFromKeyPath(strPath);
            string strTopKey = IsRegistry.GetTopKeyFromKeyPath(strPath);
            // key is null when the top name is not one of the hive names GetTopKey recognizes.
            key = IsRegistry.GetTopKey(strTopKey);
        }

        /// <summary>
        /// lookup the top level key in the registry
        /// </summary>

        public static RegistryKey GetTopKey (string strTopKey)
        {
            // Matching is exact and case-sensitive, so "hkey_local_machine" or a short form such
            // as "HKLM" returns null.
            if ( String.Compare(strTopKey,"HKEY_LOCAL_MACHINE") == 0 ) return Registry.LocalMachine;
            if ( String.Compare(strTopKey,"HKEY_CLASSES_ROOT") == 0 ) return Registry.ClassesRoot;
            if ( String.Compare(strTopKey,"HKEY_CURRENT_CONFIG") == 0 ) return Registry.CurrentConfig;
            if ( String.Compare(strTopKey,"HKEY_CURRENT_USER") == 0 ) return Registry.CurrentUser;
            if ( String.Compare(strTopKey,"HKEY_PERFORMANCE_DATA") == 0 ) return Registry.PerformanceData;
            if ( String.Compare(strTopKey,"HKEY_USERS") == 0 ) return Registry.Users;
            return null;
        }

        /// <summary>
        /// open the key given by its full path
        /// </summary>

        public static RegistryKey GetParentKey (string strKey, bool bWritable)
        {
            // Opens the key named by the whole path, not the key above it.
            RegistryKey parentKey = null;
            string strParentKey = "";
            IsRegistry.DeconstructKeyPath(strKey, ref parentKey, ref strParentKey);
            string strSubkey = strParentKey.Trim();
            try
            {
                // An unknown hive leaves parentKey null; that exception, like any thrown by
                // OpenSubKey, is swallowed and null is returned. A missing subkey also gives null.
                return parentKey.OpenSubKey(strSubkey, bWritable);
            }
            catch {}
            return null;
        }

        /// <summary>
        /// get a writable version of the key
        /// </summary>

        public static RegistryKey GetWritableKey (RegistryKey key)
        {
            RegistryKey _key = null;
            string strSubkey = "";
            // A RegistryKey's ToString gives its full name, such as
            // "HKEY_LOCAL_MACHINE\Software\App", which is split and reopened with write access.
            // Failures here are not caught, and the caller owns the returned key.
            IsRegistry.DeconstructKeyPath(key.ToString(), ref _key, ref strSubkey);
            return _key.OpenSubKey(strSubkey, true);
        }

        /// <summary>
        /// rename the value in the key
        /// </summary>

        public static bool RenameValue (RegistryKey key, string strNewName, string strOldName)
        {
            bool b = true;
            try
            {
                // When the old name does not exist, o is null. The write then throws, and the
                // method returns false.
                object o = key.GetValue(strOldName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                using RegistryKey keyWritable = IsRegistry.GetWritableKey(key);
                // The new value is written before the old one is deleted, so a failed delete
                // leaves both names and returns false. If the two names are equal, the delete
                // removes the value just written.
                keyWritable.SetValue(strNewName,o,key.GetValueKind(strOldName));
                keyWritable.DeleteValue(strOldName);
            }
            catch {b=false;}
            return b;
        }

        /// <summary>
        /// converts from the object to string type and value
        /// </summary>

        public static void GetInfo (object oKey, ref string strValue, ref string strType)
        {
            // Null input reports "String" and leaves strValue unchanged. The name of the object's
            // type, as IsConvert.ToString gives it, picks the branch; a type not listed keeps that
            // name and leaves strValue as it was.
            strType = "System.String";
            if ( oKey != null ) strType = IsConvert.ToString(oKey.GetType());
            if ( String.Compare(strType,"System.Int32"    ) == 0 ) { strType = "Dword"              ; if (oKey != null) strValue =        oKey.ToString(); }
            else
            {
                if ( String.Compare(strType,"System.String"   ) == 0 ) { strType = "String"             ; if (oKey != null) strValue =  IsConvert.ToString(oKey);      }
                else
                {
                    // Bytes are appended in unpadded hex, each followed by a space, so {0x0A,
                    // 0xFF} adds "a ff ". Because it appends, the caller should pass strValue in
                    // empty.
                    if ( String.Compare(strType,"System.Byte[]"  ) == 0 ) { strType = "Binary Data"         ; if (oKey != null) { Byte[] bA = ((Byte[]) oKey); for (int i = 0; i < bA.Length ; ++i) { Byte b = bA[i]; strValue += String.Format("{0:x} ", b); }} }
                    else
                    {
                        // Strings are joined with trailing spaces, so {"a","b"} adds "a b ".
                        if ( String.Compare(strType,"System.String[]") == 0 ) { strType = "Multi-String"        ; if (oKey != null) { String[] sA = ((String[]) oKey); for (int i = 0; i < sA.Length; ++i) { String s = sA[i];                strValue += s+" "; }} }
                    }
                }
            }
        }

        /// <summary>
        /// copies the values from a source key to a target key
        /// </summary>

        public static bool CopyValues (RegistryKey keySrc, RegistryKey keyTgt)
        {
            // A null source returns false. A null or read-only target throws, and the exception is
            // not caught here.
            if ( keySrc == null ) return false;
            int iCnt = keySrc.ValueCount;
            string[] sNames = keySrc.GetValueNames();
            int i;
            string s;
            for (i = 0; i < iCnt; ++i)
            {
                s = sNames[i];
                // The value kind is copied from the source, and the data is read unexpanded.
                keyTgt.SetValue(s,keySrc.GetValue(s,null,RegistryValueOptions.DoNotExpandEnvironmentNames),keySrc.GetValueKind(s));
            }
            return true;
        }

        /// <summary>
        /// copy the key to a given parent
        /// </summary>

        public static bool CopyKey (RegistryKey keyToCopy, RegistryKey keyParent, string strNewKeyName)
        {
            // The target is created under keyParent, or opened if it already exists. Values are
            // copied first, then each child key is copied depth-first into it.
            int iCnt = keyToCopy.SubKeyCount;
            string[] sNames = keyToCopy.GetSubKeyNames();
            using RegistryKey keyTgt = keyParent.CreateSubKey(strNewKeyName);
            if ( keyTgt == null ) return false;
            IsRegistry.CopyValues(keyToCopy,keyTgt);

            for ( int i = 0; i < iCnt; ++i )
            {
                string s = sNames[i];
                try
                {
                    using RegistryKey keyCheckType = keyToCopy.OpenSubKey(s);
                    string strSubKey = IsString.Trim(s);
                    IsRegistry.CopyKey(keyCheckType ,keyTgt,strSubKey);
                }
                catch ( Exception e ) { Debug.WriteLine("Error copying registry key: " + IsException.GetMessage(e)); }
            }
            return true;
        }

        /// <summary>
        /// finds the first key that has a matching value
        /// </summary>

        public static RegistryKey FindKey (string strStartKey, string strNameToFind, string strValueToFind)
        {
            // Only the direct children of the start key are examined, not deeper levels.
            try
            {
                RegistryKey keyParent = null;
                string _strSubkey = String.Empty;
                string[] sSubKeys = null;
                IsRegistry.DeconstructKeyPath(strStartKey,ref keyParent,ref _strSubkey);
                using RegistryKey key = keyParent.OpenSubKey(_strSubkey);
                sSubKeys = key.GetSubKeyNames();
                for (int i = 0; i < sSubKeys.Length; ++i)
                {
                    RegistryKey trialKey = null;
                    try
                    {
                        trialKey = key.OpenSubKey(sSubKeys[i], false);
                        if ( trialKey != null )
                        {
                            // The match ignores case. A missing value reads as null, so a null
                            // strValueToFind matches the first child that lacks the value. A
                            // non-string value fails the cast; it is reported, the key is closed
                            // and the search goes on.
                            if ( String.Compare((string)trialKey.GetValue(strNameToFind), strValueToFind, true) == 0 )
                                return trialKey;
                            trialKey.Close();
                        }
                    }
                    catch( Exception e )
                    { trialKey?.Close(); IsException.Report(e,15,"IsRegistry.FindKey()"); }
                }

            }
            catch( Exception e )
            { IsException.Report(e,20,"IsRegistry.FindKey()"); }
            // Reached on no match, a bad start path or any failure reported above.
            return null;
        }

    }
}
