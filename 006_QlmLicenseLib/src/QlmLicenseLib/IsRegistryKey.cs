using System;
using System.Runtime.Versioning;
using Microsoft.Win32;

namespace QlmLicenseLib
{
    /// <summary>
    /// Summary description for IsRegistryKey.
    /// </summary>
    public class IsRegistryKey
    {
        const string cLogSource = "IsRegistryKey";
        /// <summary>
        /// This marker stands in for the separator between REG_MULTI_SZ entries when they are
        /// flattened to one string. It follows every entry, including the last.
        /// </summary>
        const string cMultiSZNULL = "&#";

        public IsRegistryKey()
        {
        }

		/// <summary>
		/// Writes a value to a registry subkey associated with the specified top key.
		/// </summary>
		/// <param name="topkey">A Microsoft.Win32.RegistryKey object representing the parent of
		/// the registry subkey for read only access to.</param>
		/// <param name="subkey">The subkey to open.</param>
		/// <param name="name">The name of the value to set.</param>
		/// <param name="keyValue">The value to set.</param>
		/// <returns>
		/// A Boolean indicating whether the value was successfully written. 
		/// </returns>
        [SupportedOSPlatform("windows")]
		public static bool SetValue(RegistryKey topkey, string subkey, string name, object keyValue)
		{
			try
			{
				// CreateSubKey opens the subkey, creating it and any missing parents if needed.
				// Writing a value therefore never needs the key to exist first.
				using RegistryKey key = topkey.CreateSubKey(subkey, RegistryKeyPermissionCheck.ReadWriteSubTree);
				if (key != null)
				{
					return SetValue(key, name, keyValue);
				}
			}
            catch (System.Security.SecurityException )
            {
                // Ignore
                return false;
            }
            catch (System.UnauthorizedAccessException )
            {
                // Ignore
                return false;
            }
            catch
            {
            }
			return false;
		}

		/// <summary>
		/// Writes a value to a specific registry key.
		/// </summary>
		/// <param name="key">A Microsoft.Win32.RegistryKey object representing the
		/// registry key to write to.</param>
		/// <param name="name">The name of the value to set.</param>
		/// <param name="keyValue">The value to set.</param>
		/// <returns>
		/// A Boolean indicating whether the value was successfully written.
		/// </returns>
        [SupportedOSPlatform("windows")]
		public static bool SetValue(RegistryKey key, string name, object keyValue)
		{
            bool bSetValue = false;

			if (keyValue != null)
			{
				try
				{
					// A bool is stored as the int 1 or 0, so it is written as a DWORD.
					// GetBoolValue converts it back with Convert.ToBoolean.
					if( keyValue.GetType().ToString() == "System.Boolean")
					{
						int val = Convert.ToInt32(keyValue); 
						key.SetValue(name, val);
						bSetValue = true;
					}
					else
					{
						// Other types go straight to RegistryKey.SetValue, which picks the
						// registry kind from the .NET type. Any failure leaves the result false,
						// and no exception escapes.
						key.SetValue(name, keyValue);
						bSetValue = true;
					}
				}
                catch (System.Security.SecurityException )
                {
                    // Ignore
                }
                catch (System.UnauthorizedAccessException )
                {
                    // Ignore
                }
                catch
				{
				}
			}
			return bSetValue;
		}

        /// <summary>
		/// Gets a value from a subkey associated with the current top key.
		/// </summary>
		/// <param name="topkey">A Microsoft.Win32.RegistryKey object representing the parent of
		/// the registry subkey for read only access to.</param>
		/// <param name="subkey">The subkey to open.</param>
		/// <param name="name">The name of the value to get.</param>
		/// <returns>
		/// Value previously set for the subkey.
		/// </returns>
        [SupportedOSPlatform("windows")]
		public static object GetValue(RegistryKey topkey, string subkey, string name)
		{
			// This opens the subkey read-only. A missing subkey gives null rather than an
			// exception.
			using RegistryKey key = topkey.OpenSubKey(subkey, false);
			if (key != null)
			{
				return GetValue(key, name);
			}
			return null;
		}

		/// <summary>
		/// Gets a previously set value associated with the current key.
		/// </summary>
		/// <param name="key">Key to retrieve value from.</param>
		/// <param name="name">Value to retrieve.</param>
		/// <returns>
		/// Value previously set for the key.
		/// </returns>
        [SupportedOSPlatform("windows")]
		public static object GetValue(RegistryKey key, string name)
		{
			return key.GetValue(name);
		}

		/// <summary>
		/// Gets a previously set value in the form of a string
		/// associated with the current key.
		/// </summary>
		/// <param name="topkey">A Microsoft.Win32.RegistryKey object representing the
		/// the registry subkey for read only access to.</param>
		/// <param name="subkey">Subkey to retrieve value from.</param>
		/// <param name="name">Value to retrieve.</param>
		/// <returns>
		/// String value previously set for the key.
		/// </returns>
        [SupportedOSPlatform("windows")]
		public static string GetStringValue(RegistryKey topkey, string subkey, string name)
		{
            try
            {
                // This overload swallows every exception and returns an empty string. The other
                // topkey overloads let exceptions through.
                using RegistryKey key = topkey.OpenSubKey(subkey);
                if (key != null)
                {
                    return GetStringValue(key, name);
                }
            }
            catch
            {
            }
			return string.Empty;
		}

		/// <summary>
		/// Gets a previously set value in the form of a string
		/// associated with the current key.
		/// </summary>
		/// <param name="key">Key to retrieve value from.</param>
		/// <param name="name">Value to retrieve.</param>
		/// <returns>
		/// String value previously set for the key.
		/// </returns>
        [SupportedOSPlatform("windows")]
		public static string GetStringValue(RegistryKey key, string name)
		{
			string strRet = string.Empty;
			// A missing value gives null, which becomes an empty string below. A value that is not
			// a string makes the cast throw.
			strRet = (string) GetValue(key, name);
			if (strRet == null) strRet = string.Empty;
			return strRet;
		}

		/// <summary>
		/// Gets a previously set value in the form of a Int32
		/// associated with the current key and subkey.
		/// </summary>
		/// <param name="topkey">A Microsoft.Win32.RegistryKey object representing the
		/// the registry subkey for read only access to.</param>
		/// <param name="subkey">Subkey to retrieve value from.</param>
		/// <param name="name">Value to retrieve.</param>
		/// <param name="nDefault">
		/// If the value previously set for the subkey is null, then this value is returned.		
		/// </param>
		/// <returns>
		/// Integer value previously set for the key.
		/// </returns>
        [SupportedOSPlatform("windows")]
		public static int GetIntValue(RegistryKey topkey, string subkey, string name, int nDefault)
		{
			using RegistryKey key = topkey.OpenSubKey(subkey);
			if (key != null)
			{
				return GetIntValue(key, name, nDefault);
			}
			return nDefault;
		}

		/// <summary>
		/// Gets a previously set value in the form of a Int32
		/// associated with the current key and subkey.
		/// </summary>
		/// <param name="key">Key to retrieve value from.</param>
		/// <param name="name">Value to retrieve.</param>
		/// <param name="nDefault">
		/// If the value previously set for the subkey is null, then this value is returned.		
		/// </param>
		/// <returns>
		/// Integer value previously set for the key.
		/// </returns>
        [SupportedOSPlatform("windows")]
		public static int GetIntValue(RegistryKey key, string name, int nDefault)
		{
			int nRet = nDefault;
			object val = GetValue(key, name);
			if (val != null)
			{
				// The unboxing cast needs a boxed int, which is what a DWORD value gives. A QWORD
				// (long) or a string value throws InvalidCastException.
				nRet = (int) val;
			}
			else
			{
				nRet = nDefault;
			}
			return nRet;
		}

        /// <summary>
        /// Gets a previously set value in the form of a Int32
        /// associated with the current key and subkey.
        /// If default is not specificied, 0 is returned
        /// </summary>
        /// <param name="key">Key to retrieve value from.</param>
        /// <param name="name">Value to retrieve.</param>
        /// <returns>
        /// Integer value previously set for the key.
        /// </returns>
        [SupportedOSPlatform("windows")]
        public static int GetIntValue(RegistryKey key, string name)
        {
            return GetIntValue(key, name, 0);
        }

		/// <summary>
		/// Gets a previously set value in the form of a bool
		/// associated with the current key and subkey.
		/// </summary>
		/// <param name="topkey">A Microsoft.Win32.RegistryKey object representing the
		/// the registry subkey for read only access to.</param>
		/// <param name="subkey">Subkey to retrieve value from.</param>
		/// <param name="name">Value to retrieve.</param>
		/// <param name="bDefault">
		/// If the value previously set for the subkey is null, then this value is returned.
		/// </param>
		/// <returns>
		/// Boolean value previously set for the key.
		/// </returns>
        [SupportedOSPlatform("windows")]
		public static bool GetBoolValue(RegistryKey topkey, string subkey, string name, bool bDefault)
		{
			using RegistryKey key = topkey.OpenSubKey(subkey);
			if (key != null)
			{
				return GetBoolValue(key, name, bDefault);
			}
			return bDefault;
		}

		/// <summary>
		/// Gets a previously set value in the form of a bool
		/// associated with the current key and subkey.
		/// </summary>
		/// <param name="key">Key to retrieve value from.</param>
		/// <param name="name">Value to retrieve.</param>
		/// <param name="bDefault">
		/// If the value previously set for the subkey is null, then this value is returned.		
		/// </param>
		/// <returns>
		/// Boolean value previously set for the key.
		/// </returns>
        [SupportedOSPlatform("windows")]
		public static bool GetBoolValue(RegistryKey key, string name, bool bDefault)
		{
			bool bRet = bDefault;
			object val = GetValue(key, name);
			if (val != null)
			{
				// A DWORD 0 gives false and any other number gives true. A string must read "True"
				// or "False", or Convert throws.
				bRet = Convert.ToBoolean(val);
			}
			return bRet;
		}

        /// <summary>
        /// Deletes a value.
        /// </summary>
        /// <param name="topkey">A Microsoft.Win32.RegistryKey object representing the
        /// the registry subkey for read only access to.</param>
		/// <param name="subkey">The subkey that contains the values to delete.</param>
        /// <param name="name">Value to delete.</param>
        [SupportedOSPlatform("windows")]
        public static void Delete(RegistryKey topkey, string subkey, string name)
        {
            using RegistryKey key = topkey.OpenSubKey(subkey, true);
            if (key != null)
            {
                // DeleteValue throws if the value does not exist, even when the subkey does.
                key.DeleteValue(name);
            }
        }        

        /// <summary>
        /// Deletes the subkey and any children.
        /// </summary>
        /// <param name="topkey">A Microsoft.Win32.RegistryKey object representing the
        /// top level of the registry - for example "CurrentUser" (RegistryKey.CurrentUser)</param>
        /// <param name="subkey">The Key to delete (for example "AddressBook")</param>
        [SupportedOSPlatform("windows")]
        public static void DeleteKey(RegistryKey topkey, string subkey)
        {
            // The subkey is checked first because DeleteSubKeyTree throws when the subkey is
            // absent.
            RegistryKey key = topkey?.OpenSubKey(subkey, false);
            key?.Dispose();
            if (key != null)
                topkey.DeleteSubKeyTree(subkey);
        }

		/// <summary>
		/// Converts value to string.
		/// </summary>
		/// <param name="oValue">Value to convert.</param>
		/// <returns>
		/// String representation of value.
		/// </returns>
		public static string ConvertToString(object oValue)
		{
			string valStr = string.Empty;
			string valType = @"System.String";
			// A null value is treated as a string and gives an empty result. Types other than the
			// four handled below also return an empty string.
			if( oValue != null ) valType = oValue.GetType().ToString();			

			if(valType == @"System.Int32")
			{
				valType = @"REG_DWORD";
				if (oValue != null)
				{
					valStr = string.Format("{0:d}", oValue);
				}
			}
				
			else if(valType == @"System.String")
			{
				valType = @"REG_SZ";
				if( oValue != null ) valStr = oValue.ToString();
			}
			else if(valType == @"System.Byte[]")
			{
				valType = @"REG_BINARY";
				valStr = ConvertBinaryToString(oValue);
			}
			else if(valType == @"System.String[]")
			{
				valType = @"REG_MULTI_SZ";
				valStr = ConvertMultiStringToString(oValue);
			}
			return valStr;
		}

		/// <summary>
		/// Converts value to string where value is saved in registry as REG_BINARY type.
		/// </summary>
		/// <param name="oValue">Value to convert.</param>
		/// <returns>
		/// String representation of value.
		/// </returns>
		public static string ConvertBinaryToString(object oValue)
		{
			string strRet = string.Empty;
			byte[] aVal = (byte[]) oValue;
			int nLength = aVal.GetLength(0);
			for(int i=0; i < nLength; i++)
			{
				// Each byte becomes two lowercase hex digits with no separator, so {0x0A, 0xFF}
				// becomes "0aff". ConvertStringToBinary reverses this.
				string bVal = string.Format("{0}", aVal[i].ToString("x2"));
				strRet += bVal;
			}
			return strRet;
		}

		/// <summary>
		/// Converts value to byte array where value is saved in registry as REG_BINARY type.
		/// </summary>
		/// <param name="strValue">Value to convert.</param>
		/// <returns>
		/// Byte array representation of value.
		/// </returns>
		public static byte[] ConvertStringToBinary(string strValue)
		{
			int nLength = strValue.Length;
			// Input shorter than two characters returns null rather than an empty array.
			if (nLength < 2) return null;

			// The string is read in pairs, one byte per two hex digits. For example, "0aff" gives
			// 2 bytes, {0x0A, 0xFF}; an odd final character is dropped.
			byte[] aVal = new byte[nLength/2];
			int ii = 0;
			int jj = 0;
			while(ii + 1 < nLength)
			{
				int intVal = int.Parse(strValue.Substring(ii,2), System.Globalization.NumberStyles.AllowHexSpecifier);
				aVal[jj] = Convert.ToByte(intVal);
				ii=ii+2;
				jj++;
			}
			return aVal;
		}
			
		/// <summary>
		/// Converts value type REG_MULTI_SZ to string value
		/// </summary>
		/// <param name="oValue">Value to convert.</param>
		/// <returns>
		/// String representing value.
		/// </returns>
		public static string ConvertMultiStringToString(object oValue)
		{
			string strRet = string.Empty;
			Array aVal = (Array) oValue;
			for(int i=0; i < aVal.Length; i++)
			{
				// A null entry adds nothing, so it comes out as an empty entry between markers.
				strRet += aVal.GetValue(i)?.ToString();
				// Every entry is followed by the marker, so {"a","b"} becomes "a&#b&#".
				strRet += cMultiSZNULL;
			}
			return strRet;
		}

		/// <summary>
		/// Converts string to value type REG_MULTI_SZ
		/// </summary>
		/// <param name="strValue">Value in string format.</param>
		/// <returns>
		/// Value.
		/// </returns>
		public static object ConvertStringToMultiString(string strValue)
		{
			int nIndex = 0;
			int aCount = 0;

			// Get total number of strings included
			while( (nIndex = strValue.IndexOf(cMultiSZNULL, nIndex)) != -1)
			{
				aCount ++;
				nIndex++;
			}

			// allocate array of strings
			Array aStrings = Array.CreateInstance(typeof(string), aCount);

			aCount = 0;
			nIndex = 0;
			int iEnd = 0;
			while( (nIndex = strValue.IndexOf(cMultiSZNULL, nIndex)) != -1)
			{
				string sRow = strValue.Substring(iEnd, nIndex-iEnd);
				nIndex+=cMultiSZNULL.Length;
				iEnd = nIndex;
				// An empty entry is kept as an empty string. For example, "a&#&#b&#" gives {"a",
				// "", "b"}.
				aStrings.SetValue(sRow, aCount);
				aCount++;
			}
			return aStrings;
		}		
    }
}
