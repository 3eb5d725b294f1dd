using System;
using System.Globalization;
using System.Runtime.Versioning;
using Microsoft.Win32;

// ReSharper disable once CheckNamespace
namespace IsUtils {
	/// <summary>
	/// Defines utility methods for creating, modifying and deleting registry keys and associated values
	/// </summary>
	public class IsRegistryKey {
		private const string c_ModuleName = "IsRegistryKey"; ///< Name of module
		private const string c_MultiStringDelimiter = "&#"; ///< String to use as a multistring (REG_MULTI_SZ) delimiter

		/// <summary>
		/// Method to set a value based on a top level key and additional sub key string
		/// </summary>
		/// <param name="topkey">The registry key</param>
		/// <param name="subkey">The additional key</param>
		/// <param name="name">The value to be set</param>
		/// <param name="keyValue">The value</param>
		[SupportedOSPlatform("windows")]
		public static void SetValue(RegistryKey topkey, string subkey, string name, object keyValue) {
			if (!OperatingSystem.IsWindows()) {
				return;
			}
			using RegistryKey regkey = topkey.OpenSubKey(subkey, true);
			if (regkey != null) {
				SetValue(regkey, name, keyValue);
			}
		}

		/// <summary>
		/// Method to set a value based on an instance of RegistryKey
		/// </summary>
		/// <param name="key">The registry key</param>
		/// <param name="name">The value to be set</param>
		/// <param name="keyValue">The value</param>
		[SupportedOSPlatform("windows")]
		public static void SetValue(RegistryKey key, string name, object keyValue) {
			if (!OperatingSystem.IsWindows()) {
				return;
			}
			try {
				if (keyValue != null) {
					if (keyValue.GetType().ToString() == "System.Boolean") {
						int keyValueInt = Convert.ToInt32(keyValue);
						key.SetValue(name, keyValueInt);
					}
					else {
						key.SetValue(name, keyValue);
					}
				}
			}
			catch (ArgumentNullException e) {
				IsApp.WriteException(e, $"key={key.Name}, name={name}", 5, c_ModuleName);
			}
			catch (ArgumentException e) {
				IsApp.WriteException(e, $"key={key.Name}, name={name}", 10, c_ModuleName);
			}
			catch (ObjectDisposedException e) {
				IsApp.WriteException(e, $"name={name}", 15, c_ModuleName);
			}
			catch (UnauthorizedAccessException e) {
				IsApp.WriteException(e, $"key={key.Name}, name={name}", 20, c_ModuleName);
			}
			catch (System.Security.SecurityException e) {
				IsApp.WriteException(e, $"key={key.Name}, name={name}", 25, c_ModuleName);
			}
			catch (Exception e) {
				IsApp.WriteException(e, $"key={key.Name}, name={name}", 30, c_ModuleName);
			}
		}

		/// <summary>
		/// Method to get the RegistryKey for a specified key (non-writeable)
		/// </summary>
		/// <param name="topkey">The registry key</param>
		/// <param name="subkey">The additional key</param>
		/// <returns>The RegistryKey</returns>
		[SupportedOSPlatform("windows")]
		public static RegistryKey GetKey(RegistryKey topkey, string subkey) {
			if (!OperatingSystem.IsWindows()) {
				return null;
			}
			try {
				return topkey.OpenSubKey(subkey, false);
			}
			catch (Exception e) {
				IsApp.WriteException(e, $"key={subkey}", 120, c_ModuleName);
			}

			return null;
		}

		/// <summary>
		/// Method to get a value based on top level key and additional sub key string
		/// </summary>
		/// <param name="topkey">The registry key</param>
		/// <param name="subkey">The additional key</param>
		/// <param name="name">The value to get</param>
		/// <returns>The value</returns>
		[SupportedOSPlatform("windows")]
		public static object GetValue(RegistryKey topkey, string subkey, string name) {
			if (!OperatingSystem.IsWindows()) {
				return null;
			}
			try {
				using RegistryKey regkey = topkey.OpenSubKey(subkey, false);
				if (regkey != null) {
					return GetValue(regkey, name);
				}
			}
			catch (Exception e) {
				IsApp.WriteException(e, $"key={subkey}, name={name}", 35, c_ModuleName);
			}

			return null;
		}

		/// <summary>
		/// Method to get a value based on an instance of RegistryKey
		/// </summary>
		/// <param name="key">The registry key</param>
		/// <param name="name">The value</param>
		/// <returns>The value</returns>
		[SupportedOSPlatform("windows")]
		public static object GetValue(RegistryKey key, string name) {
			object returnValue = null;
			if (!OperatingSystem.IsWindows()) {
				return null;
			}

			try {
				returnValue = key.GetValue(name);
			}
			catch (ArgumentException e) {
				IsApp.WriteInformation(e, "IsRegistryKey.GetValue()", 40, c_ModuleName);
			}
			catch (ObjectDisposedException e) {
				IsApp.WriteInformation(e, "IsRegistryKey.GetValue()", 45, c_ModuleName);
			}
			catch (System.Security.SecurityException e) {
				IsApp.WriteInformation(e, "IsRegistryKey.GetValue()", 50, c_ModuleName);
			}
			catch (Exception e) {
				IsApp.WriteInformation(e, "IsRegistryKey.GetValue()", 55, c_ModuleName);
			}
			return returnValue;
		}

		/// <summary>
		/// Method to get a string value based on top level key and additional sub key string
		/// </summary>
		/// <param name="topkey">The registry key</param>
		/// <param name="subkey">The additional key</param>
		/// <param name="name">The value to get</param>
		/// <returns>The value as a string</returns>
		[SupportedOSPlatform("windows")]
		public static string GetStringValue(RegistryKey topkey, string subkey, string name) {
			if (!OperatingSystem.IsWindows()) {
				return string.Empty;
			}
			try {
				using RegistryKey regkey = topkey.OpenSubKey(subkey);
				if (regkey != null) {
					return GetStringValue(regkey, name);
				}
			}
			catch (Exception e) {
				IsApp.WriteInformation(e, $"Exception getting value of {topkey.Name}\\{subkey}, {name}", 60, c_ModuleName);
			}

			return string.Empty;
		}

		/// <summary>
		/// Method to get a string value based on an instance of RegistryKey
		/// </summary>
		/// <param name="key">The registry key</param>
		/// <param name="name">The value to get</param>
		/// <returns>The value as a string</returns>
		[SupportedOSPlatform("windows")]
		public static string GetStringValue(RegistryKey key, string name) {
			string returnValue = string.Empty;
			if (!OperatingSystem.IsWindows()) {
				return string.Empty;
			}
			try {
				returnValue = (string)GetValue(key, name);
			}
			catch (Exception e) {
				IsApp.WriteInformation(e, $"Exception getting value of {key.Name}, {name}", 65, c_ModuleName);
			}
			if (returnValue == null) {
				returnValue = string.Empty;
			}
			return returnValue;
		}

		/// <summary>
		/// Method to get an int value based on a top level key and additional sub key string
		/// </summary>
		/// <param name="topkey">The registry key</param>
		/// <param name="subkey">The additional key</param>
		/// <param name="name">The value to get</param>
		/// <param name="nDefault">The default value to return if the value cannot be retrieved</param>
		/// <returns>The value as an int</returns>
		[SupportedOSPlatform("windows")]
		public static int GetIntValue(RegistryKey topkey, string subkey, string name, int nDefault) {
			if (!OperatingSystem.IsWindows()) {
				return nDefault;
			}
			try {
				using RegistryKey regkey = topkey.OpenSubKey(subkey);
				if (regkey != null) {
					return GetIntValue(regkey, name, nDefault);
				}
			}
			catch (Exception e) {
				IsApp.WriteInformation(e, $"Exception getting value of {topkey.Name}\\{subkey}, {name}", 70, c_ModuleName);
			}

			return nDefault;
		}

		/// <summary>
		/// Method to get an int value based on an instance of RegistryKey
		/// </summary>
		/// <param name="key">The registry key</param>
		/// <param name="name">The value to get</param>
		/// <returns>The value as an int</returns>
		[SupportedOSPlatform("windows")]
		public static int GetIntValue(RegistryKey key, string name) {
			return GetIntValue(key, name, 0);
		}

		/// <summary>
		/// Method to get an int value based on an instance of RegistryKey
		/// </summary>
		/// <param name="key">The registry key</param>
		/// <param name="name">The value to get</param>
		/// <param name="nDefault">The default value to return if the value cannot be retrieved</param>
		/// <returns>The value as an int</returns>
		[SupportedOSPlatform("windows")]
		public static int GetIntValue(RegistryKey key, string name, int nDefault) {
			int returnValue = nDefault;
			if (!OperatingSystem.IsWindows()) {
				return nDefault;
			}
			try {
				object oValue = GetValue(key, name);
				if (oValue != null) {
					returnValue = (int)oValue;
				}
				else {
					returnValue = nDefault;
				}
			}
			catch (Exception e) {
				IsApp.WriteInformation(e, "GetIntValue", 75, c_ModuleName);
			}
			return returnValue;
		}

		/// <summary>
		/// Method to get a boolean value based on a top level key and additional sub key string
		/// </summary>
		/// <param name="topkey">The registry key</param>
		/// <param name="subkey">The additional key</param>
		/// <param name="name">The value to get</param>
		/// <param name="bDefault">The default value to return if the value cannot be retrieved</param>
		/// <returns>The value as a bool</returns>
		[SupportedOSPlatform("windows")]
		public static bool GetBoolValue(RegistryKey topkey, string subkey, string name, bool bDefault) {
			if (!OperatingSystem.IsWindows()) {
				return bDefault;
			}
			try {
				using RegistryKey regkey = topkey.OpenSubKey(subkey);
				if (regkey != null) {
					return GetBoolValue(regkey, name, bDefault);
				}
			}
			catch (Exception e) {
				IsApp.WriteInformation(e, $"Exception getting value of {topkey.Name}\\{subkey}, {name}", 80, c_ModuleName);
			}

			return bDefault;
		}

		/// <summary>
		/// Method to get a boolean value based on an instance of RegistryKey
		/// </summary>
		/// <param name="key">The registry key</param>
		/// <param name="name">The value to get</param>
		/// <param name="bDefault">The default value to return if the value cannot be retrieved</param>
		/// <returns>The value as a bool</returns>
		[SupportedOSPlatform("windows")]
		public static bool GetBoolValue(RegistryKey key, string name, bool bDefault) {
			bool returnValue = bDefault;
			if (!OperatingSystem.IsWindows()) {
				return bDefault;
			}
			try {
				object oValue = GetValue(key, name);
				if (oValue != null) {
					returnValue = Convert.ToBoolean(oValue);
				}
			}
			catch (Exception e) {
				IsApp.WriteInformation(e, $"Exception getting value of {key.Name}, {name}", 85, c_ModuleName);
			}
			return returnValue;
		}

		/// <summary>
		/// Method to delete a registry value based on a registry key and sub key
		/// </summary>
		/// <param name="topkey">The registry key</param>
		/// <param name="subkey">The additional key</param>
		/// <param name="name">The value to be deleted</param>
		[SupportedOSPlatform("windows")]
		public static void Delete(RegistryKey topkey, string subkey, string name) {
			if (!OperatingSystem.IsWindows()) {
				return;
			}

			try {
				using RegistryKey regkey = topkey.OpenSubKey(subkey, true);
				if (regkey != null) {
					regkey.DeleteValue(name);
				}
			}
			catch (Exception e) {
				IsApp.WriteInformation(e, "Delete", 90, c_ModuleName);
			}
		}

		/// <summary>
		/// Method to convert an object to a string
		/// </summary>
		/// <param name="oValue">The value to be converted</param>
		/// <returns>The value converted to a string</returns>
		public static string ConvertToString(object oValue) {
			string returnValue = string.Empty;
			string regType = "System.String";
			try {
				if (oValue != null) {
					regType = oValue.GetType().ToString();
				}
				if (regType == "System.Int32") {
					regType = "REG_DWORD";
					if (oValue != null) {
						returnValue = $"{oValue:d}";
					}
				}
				else if (regType == "System.String") {
					regType = "REG_SZ";
					if (oValue != null) {
						returnValue = oValue.ToString();
					}
				}
				else if (regType == "System.Byte[]") {
					regType = "REG_BINARY";
					returnValue = ConvertBinaryToString(oValue);
				}
				else if (regType == "System.String[]") {
					regType = "REG_MULTI_SZ";
					returnValue = ConvertMultiStringToString(oValue);
				}
			}
			catch (Exception e) {
				IsApp.WriteException(e, "IsRegistryKey.ConvertToString", 95, c_ModuleName);
			}
			return returnValue;
		}

		/// <summary>
		/// Method to convert a binary value to a string
		/// </summary>
		/// <param name="oValue">The value to convert</param>
		/// <returns>The converted value</returns>
		public static string ConvertBinaryToString(object oValue) {
			string sValue = string.Empty;
			try {
				byte[] sBinaryVal = (byte[])oValue;
				int gCount = sBinaryVal.GetLength(0);
				for (int i = 0; i < gCount; i++) {
					string strBuff = $"{sBinaryVal[i]:x2}";
					sValue += strBuff;
				}
			}
			catch (Exception e) {
				IsApp.WriteException(e, 100, c_ModuleName);
			}
			return sValue;
		}

		/// <summary>
		/// Method to convert a string value to binary
		/// </summary>
		/// <param name="strValue">The string value</param>
		/// <returns>The converted value as a byte[]</returns>
		public static byte[] ConvertStringToBinary(string strValue) {
			int nStrSize = strValue.Length;
			if (nStrSize < 2) {
				return null;
			}

			byte[] data = new byte[nStrSize / 2];
			try {
				int i = 0;
				int dataIndex = 0;
				while (i + 1 < nStrSize) {
					int val = int.Parse(strValue.Substring(i, 2), NumberStyles.AllowHexSpecifier);
					data[dataIndex] = Convert.ToByte(val);
					i += 2;
					dataIndex += 1;
				}
			}
			catch (Exception e) {
				IsApp.WriteException(e, 105, c_ModuleName);
				data = null;
			}
			return data;
		}

		/// <summary>
		/// Method to convert a multistring value to a string
		/// </summary>
		/// <param name="oValue">The string value</param>
		/// <returns>The converted value</returns>
		public static string ConvertMultiStringToString(object oValue) {
			string returnValue = string.Empty;
			try {
				Array oMultiStr = (Array)oValue;
				for (int i = 0; i < oMultiStr.Length; i++) {
					returnValue += oMultiStr.GetValue(i);
					returnValue += c_MultiStringDelimiter; // Delimiter
				}
			}
			catch (Exception e) {
				IsApp.WriteException(e, 110, c_ModuleName);
			}
			return returnValue;
		}

		/// <summary>
		/// Method to convert a string value to an multistring value
		/// </summary>
		/// <param name="strValue">The string value</param>
		/// <returns>The converted multistring value</returns>
		public static object ConvertStringToMultiString(string strValue) {
			object returnValue = null;
			try {
				int nCount = 0;
				int iCounter = 0;
				while ((nCount = strValue.IndexOf(c_MultiStringDelimiter, nCount)) != -1) {
					iCounter++;
					nCount++;
				}
				Array oMultiStr = Array.CreateInstance(typeof(string), iCounter);
				iCounter = 0;
				nCount = 0;
				int startIndex = 0;
				while ((nCount = strValue.IndexOf(c_MultiStringDelimiter, nCount)) != -1) {
					string subStr = strValue.Substring(startIndex, nCount - startIndex);
					nCount += c_MultiStringDelimiter.Length;
					startIndex = nCount;
					if (subStr.Length > 0) {
						oMultiStr.SetValue(subStr, iCounter);
					}
					else {
						oMultiStr.SetValue(string.Empty, iCounter);
					}
					iCounter++;
				}
				returnValue = oMultiStr;
			}
			catch (Exception e) {
				IsApp.WriteException(e, 115, c_ModuleName);
			}

			return returnValue;
		}
	}
}
