using System;
using System.IO;
using Microsoft.Win32;

namespace IsUtils
{
	// class used to provide direct registry access and information
	public class IsRegistry
	{
		/// <summary>
		/// One entry in the data-type table. The id holds a RegistryValueKind cast to int, type
		/// holds the REG_* name and caption holds the display text.
		/// </summary>
		public class DataType
		{		
			public int id;
			public string type;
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

		// class name
		const string strThisClass = "IsRegistry";

		// data types
		private static DataType[] m_dataTypes = null;

		// constructors
		public IsRegistry(DataType[] _dataTypes)
		{
			// The table is static, so this replaces it for every instance, including ones created
			// later with the default constructor.
			m_dataTypes = _dataTypes;
		}
		
		public IsRegistry()
		{
			// table of data types
			if (m_dataTypes == null)
			{
				// This runs only while the shared table is still null, so a table supplied earlier
				// is kept. The slots are filled out of order; the final order is String,
				// ExpandString, Binary, DWord, MultiString.
				m_dataTypes = new DataType[5];
				m_dataTypes[0] = new DataType((int)RegistryValueKind.String, "REG_SZ", "String Value");
				m_dataTypes[1] = new DataType((int)RegistryValueKind.ExpandString, "REG_EXPAND_SZ", "Expandable String Value");
				m_dataTypes[3] = new DataType((int)RegistryValueKind.DWord, "REG_DWORD", "DWORD Value");
				m_dataTypes[2] = new DataType((int)RegistryValueKind.Binary, "REG_BINARY", "Binary Value");
				m_dataTypes[4] = new DataType((int)RegistryValueKind.MultiString, "REG_MULTI_SZ", "Multiple String Value");
			}
		}
		
		// get data types
		public DataType[] GetDataTypes()
		{
			return m_dataTypes;
		}
		
		// lookup data type by caption
		public DataType LookupDataTypeByCaption(string strDataType)
		{
			try
			{
				for (int nIndex = 0; nIndex < m_dataTypes.Length; nIndex++)
				{
					// The caption match ignores case.
					if (String.Compare(m_dataTypes[nIndex].caption, strDataType, true) == 0)
						return m_dataTypes[nIndex];
				}
			}
			catch (Exception ex)
			{
				IsError.Set(ex, 5, strThisClass);
			}

			// not found
			return null;
		}
		
		// lookup data type by type
		public DataType LookupDataTypeByType(string strDataType)
		{
			try
			{
				for (int nIndex = 0; nIndex < m_dataTypes.Length; nIndex++)
				{
					if (String.Compare(m_dataTypes[nIndex].type, strDataType, true) == 0)
						return m_dataTypes[nIndex];
				}
			}
			catch (Exception ex)
			{
				IsError.Set(ex, 10, strThisClass);
			}

			// not found
			return null;
		}
		
		// strip top key from key path
		public static string StripTopKeyFromKeyPath(string strPath)
		{
			// The part before the first backslash is the hive. "HKEY_CURRENT_USER\Software\X"
			// gives "Software\X". A path with no backslash comes back whole, so its subkey equals
			// the hive name.
			int nIndex = strPath.IndexOf('\\');
			if (nIndex != -1)
				return strPath.Substring(nIndex + 1);
			else
				return strPath;
		}
		
		// get top key from key path
		public static string GetTopKeyFromKeyPath(string strPath)
		{
			int nIndex = strPath.IndexOf('\\');
			if (nIndex != -1)
				return strPath.Substring(0, nIndex);
			else
				return strPath;
		}
		
		// deconstruct path and return top key and remaining subkey
		public static void DeconstructKeyPath(string strPath, ref RegistryKey key, ref string strSubkey)
		{
			// get subkey first
			strSubkey = IsRegistry.StripTopKeyFromKeyPath(strPath);
			
			// now get the top key
			string strTopKey = GetTopKeyFromKeyPath(strPath);
			key = GetTopKey(strTopKey);
		}
		
		// return key corresponding to top level key
		public static RegistryKey GetTopKey(string strTopKey)
		{
			// The match is exact and case-sensitive. Any other hive name gives null.
			if (String.Compare(strTopKey, "HKEY_LOCAL_MACHINE") == 0)
				return Registry.LocalMachine;
			else if (String.Compare(strTopKey, "HKEY_CLASSES_ROOT") == 0)
				return Registry.ClassesRoot;
			else if (String.Compare(strTopKey, "HKEY_CURRENT_CONFIG") == 0)
				return Registry.CurrentConfig;
			else if (String.Compare(strTopKey, "HKEY_CURRENT_USER") == 0)
				return Registry.CurrentUser;
			else if (String.Compare(strTopKey, "HKEY_PERFORMANCE_DATA") == 0)
				return Registry.PerformanceData;
			else if (String.Compare(strTopKey, "HKEY_USERS") == 0)
				return Registry.Users;
			
			else
				return null;
		}
		
		// get parent key
		public static RegistryKey GetParentKey(string strKey, bool bWritable)
		{
			RegistryKey topKey = null;
			string strSubkey = "";
			// An unknown hive leaves topKey null. The OpenSubKey call below then throws inside the
			// try, and the method returns null.
			DeconstructKeyPath(strKey, ref topKey, ref strSubkey);
			// This drops the last segment, so "SOFTWARE\A\B" gives "SOFTWARE\A".
			string strParentSubkey = Path.GetDirectoryName(strSubkey);
			try
			{
				return (RegistryKey)topKey.OpenSubKey(strParentSubkey, bWritable);
			}
			catch {};
			
			// not found
			return null;
		}
		
		// get writable version of registry key
		public static RegistryKey GetWritableKey(RegistryKey key)
		{
			RegistryKey topKey = null;
			string strSubkey = "";
			// Name includes the hive prefix, so the key is reopened for writing from its own top
			// key.
			DeconstructKeyPath(key.Name, ref topKey, ref strSubkey);
			return (RegistryKey)topKey.OpenSubKey(strSubkey, true);
		}
		
		// rename value
		public static bool RenameValue(RegistryKey key, string strNewName, string strOldName)
		{
			bool bFunctionReturnValue = true;

			try
			{
				// see if key is present
				object val = key.GetValue(strOldName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);

				// rename via creation of new value and deletion of old
				using (RegistryKey writeableKey = GetWritableKey(key))
				{
					// The new value is written before the old one is deleted, so a failed write leaves
					// the original in place. A missing old value makes val null, the write throws, and
					// the method returns false.
					writeableKey.SetValue(strNewName, val, key.GetValueKind(strOldName));

					// delete old value
					writeableKey.DeleteValue(strOldName);
				}
			}
			catch
			{
				bFunctionReturnValue = false;
			};

			return bFunctionReturnValue;
		}
		
		// get info about value
		public static void GetInfo(object oKey, ref string strValue, ref string strType)
		{
			// defaults...needed later for else case
			strType = "Undefined";

			if (oKey != null)
			{
				Type type = oKey.GetType();
				// When oKey is null, the type stays "Undefined" and strValue is left unchanged.
				strType = type.ToString();
			}

			if (strType == "System.Byte")
			{
				strType = "Byte";
				if (oKey != null)
					strValue = String.Format("{0} (0x{1:X2})", oKey, oKey);
			}
			else if (strType == "System.Int32")
			{
				strType = "Int32";
				if (oKey != null)
					strValue = oKey.ToString();
			}
			else if (strType == "System.Byte[]")
			{
				strType = "Byte Array";
				if (oKey != null)
				{
					byte[] arrayValue = (byte[])oKey;
					for (int i = 0; i < arrayValue.Length; i++)
					{
						byte byteValue = arrayValue[i];
						string strValueElem = String.Format("{0:X2}", byteValue);
						// Bytes are appended as hex without separators, so {0x01, 0xAB} gives
						// "01AB" after whatever strValue already held.
						strValue += strValueElem;
					}
				}
			}
			else if (strType == "System.String[]")
			{
				strType = "Multiple String";
				if (oKey != null)
				{
					string[] arrayValue = (string[])oKey;
					for (int i = 0; i < arrayValue.Length; i++)
					{
						string strValueElem = arrayValue[i];
						strValue += strValueElem;
						// Each string is followed by a space, so the result ends with a trailing
						// space.
						strValue += " ";
					}
				}
			}
		}
		
		// copy values (not including subkeys)
		public static bool CopyValues(RegistryKey keySrc, RegistryKey keyTgt)
		{
			// Only the source is checked here. The target must be writable.
			if ((object)keySrc == null)
				return false;

			// get all value names
			int nValueCount = keySrc.ValueCount;

			// SetValue below keeps each value's registry kind.
			string[] strValueNames = keySrc.GetValueNames();
			for (int i = 0; i < nValueCount; i++)
			{
				// get value name
				string strValueName = strValueNames[i];

				// copy to target
				keyTgt.SetValue(strValueName, keySrc.GetValue(strValueName, null, RegistryValueOptions.DoNotExpandEnvironmentNames), keySrc.GetValueKind(strValueName));
			}

			// success
			return true;
		}

		// copy key, values, and subkeys
		public static bool CopyKey(RegistryKey keyToCopy, RegistryKey keyParent, string strNewKeyName)
		{
			// get subkeys
			int nSubkeyCount = keyToCopy.SubKeyCount;
			// The names are read before the new key is created. If the copy is placed inside the
			// source, it is not in this list, so the recursion does not copy it again.
			string[] strSubkeyNames = keyToCopy.GetSubKeyNames();

			// create new subkey
			RegistryKey keyNew = keyParent.CreateSubKey(strNewKeyName);
			if ((object)keyNew == null)
				return false;

			// copy values to new subkey
			IsRegistry.CopyValues(keyToCopy, keyNew);

			// copy subkeys
			for (int i = 0; i < nSubkeyCount; i++)
			{
				// get desired subkey in source
				string strSubkeyName = strSubkeyNames[i];

				// A failing subkey is reported and skipped, and the rest are still copied. The
				// method returns false only when the target key cannot be created.
				try
				{
					// copy that subkey recursively
					using (RegistryKey keyToRecurseCopy = keyToCopy.OpenSubKey(strSubkeyName))
					{
						// Each child is copied under the name returned by IsFile.BackupFile, not under
						// its own name.
						string strSubkeyNameToCopy = IsFile.BackupFile(strSubkeyName);
						IsRegistry.CopyKey(keyToRecurseCopy, keyNew, strSubkeyNameToCopy);
					}
				}
				catch (Exception ex)
				{
					IsMessageBox.Show("Error copying registry key: " + ex.Message);
				}
			}

			keyNew.Close();

			// success
			return true;
		}
		
		// find key based on a given name and value
		public static RegistryKey FindKey(string strStartKey, string strNameToFind, string strValueToFind)
		{
			RegistryKey rootKey;
			string rootSubkey;
			string[] strRootSubkeyNames;
			RegistryKey startKey = null;
			
			try
			{
				// get start key information
				startKey = null;
				rootSubkey = string.Empty;
				rootKey = null;

				// get root key information from start key
				IsRegistry.DeconstructKeyPath(strStartKey, ref rootKey, ref rootSubkey);

				// get root subkeys information
				startKey = rootKey.OpenSubKey(rootSubkey);
				// Only the immediate children of the start key are searched, not deeper levels.
				strRootSubkeyNames = startKey.GetSubKeyNames();

				// check each subkey of the start key for the desired name and value
				for (int rootSubkeyIndex = 0; rootSubkeyIndex < strRootSubkeyNames.GetLength(0); rootSubkeyIndex++)
				{
					RegistryKey rootSubkey2 = null;
					try
					{
						rootSubkey2 = startKey.OpenSubKey(strRootSubkeyNames[rootSubkeyIndex]);
						if ((object)rootSubkey2 != null)
						{
							// Matching ignores case. A value that is not a string makes the cast
							// throw, and that subkey is skipped through the catch below.
							if (String.Compare((string)rootSubkey2.GetValue(strNameToFind), strValueToFind, true) == 0)
								return rootSubkey2;
							rootSubkey2.Close();
						}
					}
					catch (Exception ex)
					{
						if ((object)rootSubkey2 != null)
							rootSubkey2.Close();
						IsError.Set(ex, 15, strThisClass);
					}
				}
			}
			catch (Exception ex)
			{
				IsError.Set(ex, 20, strThisClass);
			}
			finally
			{
				if ((object)startKey != null)
					startKey.Close();
			}

			// not found
			return null;
		}
	}
}
