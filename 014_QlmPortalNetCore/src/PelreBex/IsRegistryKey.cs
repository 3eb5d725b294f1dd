using System;
using System.Text;
using Microsoft.Win32;

namespace PelreBex
{

/// <summary>
/// Static helpers over the Windows registry. On other systems every method returns at once with its
/// default (null, empty string or the given default) and writes nothing. Failures are logged
/// through IsApp and not rethrown, except where a subkey is opened outside a try.
/// </summary>
public class IsRegistryKey
{
	private static readonly string mcsModuleName = "IsRegistryKey";
	private static readonly string mcsStrSeperator = "&#";

	public IsRegistryKey ()
	{
	}

	/// <summary>
	/// Set registry value.
	/// </summary>
	/// <param name="topkey">Top registry key.</param>
	/// <param name="subkey">Sub registry key string.</param>
	/// <param name="name">Name of value to be stored.</param>
	/// <param name="keyValue">Value to be stored.</param>
	/// <returns>
	/// A void value...
	/// </returns>
	public static void
	SetValue(RegistryKey topkey, string subkey, string name, Object keyValue)
	{
		// The platform check also lets the analyzer accept the Windows-only registry calls below.
		if (!OperatingSystem.IsWindows()) {
		  return;
    }
		RegistryKey	key;

		// Opens for writing. A missing subkey is not created, so nothing is stored. Exceptions
		// from opening the subkey reach the caller.
		if ((key = topkey.OpenSubKey(subkey, true)) != null)
		{
			using (key)
				SetValue(key, name, keyValue);
		}
	}

	/// <summary>
	/// Set registry value.
	/// </summary>
	/// <param name="key">Registry key.</param>
	/// <param name="name">Name of value to be stored.</param>
	/// <param name="keyValue">Value to be stored.</param>
	/// <returns>
	/// A void value...
	/// </returns>
	public static void
	SetValue(RegistryKey key, string name, Object keyValue)
	{
		if (!OperatingSystem.IsWindows()) {
		  return;
    }		try
		{
			// A null value writes nothing and leaves any existing value unchanged.
			if (keyValue != null)
			{
				// RegistryKey.SetValue stores types other than int, string, string[] and byte[] as
				// their text. Converting first stores a bool as a DWORD 1 or 0, which GetBoolValue
				// reads back.
				if (keyValue.GetType().ToString() == "System.Boolean")
				{
					int		nValue	= Convert.ToInt32(keyValue);
					key.SetValue(name, nValue);
				}
				else
				{
					key.SetValue(name, keyValue);
				}
			}
		}
		catch (ArgumentNullException Ex)
		{
			IsApp.WriteException(Ex,
				string.Format("key={0}, name={1}", key.Name, name),
				5, mcsModuleName);
		}
		catch (ArgumentException Ex)
		{
			IsApp.WriteException(Ex,
				string.Format("key={0}, name={1}", key.Name, name),
				10, mcsModuleName);
		}
		catch (ObjectDisposedException Ex)
		{
			IsApp.WriteException(Ex,
				string.Format("key={0}, name={1}", key.Name, name),
				15, mcsModuleName);
		}
		catch (UnauthorizedAccessException Ex)
		{
			IsApp.WriteException(Ex,
				string.Format("key={0}, name={1}", key.Name, name),
				20, mcsModuleName);
		}
		catch (System.Security.SecurityException Ex)
		{
			IsApp.WriteException(Ex,
				string.Format("key={0}, name={1}", key.Name, name),
				25, mcsModuleName);
		}
		catch (Exception Ex)
		{
			IsApp.WriteException(Ex,
				string.Format("key={0}, name={1}", key.Name, name),
				30, mcsModuleName);
		}
	}

	/// <summary>
	/// Get registry key.
	/// </summary>
	/// <param name="topkey">Top registry key.</param>
	/// <param name="subkey">Sub registry key string.</param>
	/// <returns>
	/// A RegistryKey value...
	/// </returns>
	public static RegistryKey GetKey(RegistryKey topkey, string subkey)
	{
		if (!OperatingSystem.IsWindows()) {
		  return null;
    }
		RegistryKey		skey;

		try
		{
			// Opens read-only and returns null when the subkey is missing. The caller owns the
			// returned key.
			skey = topkey.OpenSubKey(subkey, false);
			return skey;
		} catch (Exception Ex) {
			IsApp.WriteException(Ex,
			string.Format("key={0}", subkey), 120, mcsModuleName);
		}
		return null;
	}

	/// <summary>
	/// Get registry value.
	/// </summary>
	/// <param name="topkey">Top registry key.</param>
	/// <param name="subkey">Sub registry key string.</param>
	/// <param name="name">Name of value to be read.</param>
	/// <returns>
	/// An object value...
	/// </returns>
	public static Object GetValue(RegistryKey topkey, string subkey, string name)
	{
		if (!OperatingSystem.IsWindows()) {
		  return null;
    }
		RegistryKey		key;
		Object		keyValue;

		try
		{
			// Any failure, including a null topkey, is logged and yields null.
			if ((key = topkey.OpenSubKey(subkey, false)) != null)
			{
				using (key)
					if ((keyValue = IsRegistryKey.GetValue(key, name)) != null)
					{
						return keyValue;
					}
			}
		} catch (Exception Ex) {
			IsApp.WriteException(Ex, 
			string.Format("key={0}, name={1}", subkey, name), 35, mcsModuleName);
		}
		return null;
	}

	/// <summary>
	/// Get registry value.
	/// </summary>
	/// <param name="key">Registry key.</param>
	/// <param name="name">Name of value to be read.</param>
	/// <returns>
	/// An object value...
	/// </returns>
	public static Object GetValue(RegistryKey key, string name)
	{
		Object		keyValue = null;
		if (!OperatingSystem.IsWindows()) {
		  return null;
    }		try
		{
			// Returns null when the value is missing. Otherwise the stored type is kept, e.g. int
			// for a DWORD, string[] for a multi-string and byte[] for binary. Failures are logged
			// as information and give null.
			keyValue = key.GetValue(name);
		}
		catch (ArgumentException Ex)
		{
			IsApp.WriteInformation(Ex,
				"IsRegistryKey.GetValue()",
				40, mcsModuleName);
		}
		catch (ObjectDisposedException Ex)
		{
			IsApp.WriteInformation(Ex,
				"IsRegistryKey.GetValue()",
				45, mcsModuleName);
		}
		catch (System.Security.SecurityException Ex)
		{
			IsApp.WriteInformation(Ex,
				"IsRegistryKey.GetValue()",
				50, mcsModuleName);
		}
		catch (Exception Ex)
		{
			IsApp.WriteInformation(Ex,
				"IsRegistryKey.GetValue()",
				55, mcsModuleName);
		}
		return keyValue;
	}

	/// <summary>
	/// Get registry value.
	/// </summary>
	/// <param name="topkey">Top registry key.</param>
	/// <param name="subkey">Sub registry key string.</param>
	/// <param name="name">Name of value to be read.</param>
	/// <returns>
	/// A string value...
	/// </returns>
	public static string GetStringValue(RegistryKey topkey, string subkey, string name)
	{
		if (!OperatingSystem.IsWindows()) {
		  return string.Empty;
    }
		RegistryKey		key;

		try
		{
			if ((key = topkey.OpenSubKey(subkey)) != null)
			{
				using (key)
					return GetStringValue(key, name);
			}
		}
		catch (Exception Ex)
		{
			IsApp.WriteInformation(Ex,
				string.Format("Exception getting value of {0}\\{1}, {2}",
							topkey.Name, subkey, name), 60, mcsModuleName);
		}
		return string.Empty;
	}

	/// <summary>
	/// Get registry value.
	/// </summary>
	/// <param name="key">Registry key.</param>
	/// <param name="name">Name of value to be read.</param>
	/// <returns>
	/// A string value...
	/// </returns>
	public static string GetStringValue(RegistryKey key, string name)
	{
		string		strValue = string.Empty;
		if (!OperatingSystem.IsWindows()) {
		  return string.Empty;
    }		try
		{
			// A value stored as a non-string, such as a DWORD, fails this cast. It is logged and
			// the result stays empty. Null also becomes empty, so the result is never null.
			strValue = (string)GetValue(key, name);
		}
		catch (Exception Ex)
		{
			IsApp.WriteInformation(Ex,
				string.Format("Exception getting value of {0}, {1}",
							  key.Name, name), 65, mcsModuleName);
		}
		if (strValue == null) {
			strValue = string.Empty;
		}
		return strValue;
	}

	/// <summary>
	/// Get registry value.
	/// </summary>
	/// <param name="topkey">Top registry key.</param>
	/// <param name="subkey">Sub registry key string.</param>
	/// <param name="name">Name of value to be read.</param>
	/// <param name="nDefault">Default value</param>
	/// <returns>
	/// An int value...
	/// </returns>
	public static int GetIntValue(RegistryKey topkey, string subkey, string name, int nDefault)
	{
		if (!OperatingSystem.IsWindows()) {
		  return nDefault;
    }
		RegistryKey	key;

		try
		{
			if ((key = topkey.OpenSubKey(subkey)) != null)
			{
				using (key)
					return GetIntValue(key, name, nDefault);
			}
		}
		catch (Exception Ex)
		{
			IsApp.WriteInformation(Ex,
				string.Format("Exception getting value of {0}\\{1}, {2}",
							topkey.Name, subkey, name), 70, mcsModuleName);
		}
		return nDefault;
	}

	/// <summary>
	/// Get registry value.
	/// </summary>
	/// <param name="key">Registry key.</param>
	/// <param name="name">Name of value to be read.</param>
	/// <param name="nDefault">Default value</param>
	/// <returns>
	/// An int value...
	/// </returns>
	public static int GetIntValue(RegistryKey key, string name, int nDefault)
	{
		int			nValue = nDefault;
		if (!OperatingSystem.IsWindows()) {
		  return nDefault;
    }		try
		{
			Object	objValue;
			if ((objValue = GetValue(key, name)) != null)
			{
				// Unboxing needs a DWORD. A string, QWORD or binary value throws and is logged,
				// and nDefault is returned because nValue keeps its initial value.
				nValue = (int)objValue;
			} else {
				nValue = nDefault;
			}
		}
		catch (Exception Ex) {
			IsApp.WriteInformation(Ex, "GetIntValue", 75, mcsModuleName);
		}

		return nValue;
	}

	/// <summary>
	/// Get registry value.
	/// </summary>
	/// <param name="key">Registry key.</param>
	/// <param name="name">Name of value to be read.</param>
	/// <returns>
	/// An int value...
	/// </returns>
	public static int GetIntValue(RegistryKey key, string name)
	{
		return GetIntValue(key, name, 0);
	}

	/// <summary>
	/// Get registry value.
	/// </summary>
	/// <param name="topkey">Top registry key.</param>
	/// <param name="subkey">Sub registry key string.</param>
	/// <param name="name">Name of value to be read.</param>
	/// <param name="bDefault">Default value</param>
	/// <returns>
	/// An bool value...
	/// </returns>
	public static bool GetBoolValue(RegistryKey topkey, string subkey, string name, bool bDefault)
	{
		if (!OperatingSystem.IsWindows()) {
		  return bDefault;
    }
		RegistryKey		key;

		try
		{
			if ((key = topkey.OpenSubKey(subkey)) != null)
			{
				using (key)
					return GetBoolValue(key, name, bDefault);
			}
		}
		catch (Exception Ex)
		{
			IsApp.WriteInformation(Ex,
				string.Format("Exception getting value of {0}\\{1}, {2}",
							topkey.Name, subkey, name), 80, mcsModuleName);
		}
		return bDefault;
	}

	/// <summary>
	/// Get registry value.
	/// </summary>
	/// <param name="key">Registry key.</param>
	/// <param name="name">Name of value to be read.</param>
	/// <param name="bDefault">Default value</param>
	/// <returns>
	/// A boolean value...
	/// </returns>
	public static bool GetBoolValue(RegistryKey key, string name, bool bDefault)
	{
		bool	bValue = bDefault;
		if (!OperatingSystem.IsWindows()) {
		  return bDefault;
    }		try
		{
			Object		objValue;
			if ((objValue = GetValue(key, name)) != null)
			{
				// Convert.ToBoolean gives true for any nonzero number, e.g. 2, and parses "True"
				// or "False" text. Any other text, or binary data, throws and bDefault is kept.
				bValue = Convert.ToBoolean(objValue);
			}
		}
		catch (Exception Ex)
		{
			IsApp.WriteInformation(Ex,
				string.Format("Exception getting value of {0}, {1}",
							key.Name, name), 85, mcsModuleName);
		}

		return bValue;
	}

	/// <summary>
	/// Delete registry's value entity.
	/// </summary>
	/// <param name="topkey">Top registry key.</param>
	/// <param name="subkey">Sub registry key string.</param>
	/// <param name="name">Name of value to be delete.</param>
	/// <returns>
	/// A void value...
	/// </returns>
	public static void Delete(RegistryKey topkey, string subkey, string name)
	{
		if (!OperatingSystem.IsWindows()) {
		  return;
    }
		RegistryKey		key;

		try
		{
			// Opened writable, and a missing subkey is skipped. DeleteValue throws when the value
			// is absent, which is only logged.
			if ((key = topkey.OpenSubKey(subkey, true)) != null)
			{
				using (key)
					key.DeleteValue(name);
			}
		}
		catch (Exception Ex)
		{
			IsApp.WriteInformation(Ex, "Delete", 90, mcsModuleName);
		}
	}

	/// <summary>
	/// Convert value to string.
	/// </summary>
	/// <param name="oValue">Object to be converted.</param>
	/// <returns>
	/// An string value...
	/// </returns>
	public static string ConvertToString(Object oValue)
	{
		// Maps a value to text by its runtime type, compared with looked-up type names. A null
		// value yields an empty string, as does an unmatched type.
		string	strValue = string.Empty;
		string	strType = ResourceStrings.GetString(420151);
		try
		{
			if (oValue != null)
			{
				strType = oValue.GetType().ToString();
			}
			if (strType == ResourceStrings.GetString(420097))
			{
				strType = ResourceStrings.GetString(420125);
				if (oValue != null)
				{
					strValue = string.Format(ResourceStrings.GetString(420179), oValue);
				}
			}
			else if (strType == ResourceStrings.GetString(420151))
			{
				strType = ResourceStrings.GetString(420984);
				if (oValue != null)
				{
					strValue = oValue.ToString();
				}
			}
			else if (strType == ResourceStrings.GetString(420931))
			{
				strType = ResourceStrings.GetString(420941);
				strValue = IsRegistryKey.ConvertBinaryToString(oValue);
			}
			else if (strType == ResourceStrings.GetString(420952))
			{
				strType = ResourceStrings.GetString(421288);
				strValue = IsRegistryKey.ConvertMultiStringToString(oValue);
			}
		}
		catch (Exception Ex)
		{
			IsApp.WriteException(Ex,
				ResourceStrings.GetString(421301),
				12, ResourceStrings.GetString(421271));
		}
		return strValue;
	}

	/// <summary>
	/// Convert binary to string.
	/// </summary>
	/// <param name="oValue">Object to be converted.</param>
	/// <returns>
	/// An string value...
	/// </returns>
	public static string ConvertBinaryToString(Object oValue)
	{
		string	strValue = string.Empty;
		try
		{
			// A non-byte[] input fails the cast and a null one fails on its length. Both are
			// logged and give an empty string.
			byte[]	abValue = (byte[])oValue;
			int		nLen = abValue.GetLength(0);

			for (int i = 0; i < nLen; i++)
			{
				string strOut = string.Format(ResourceStrings.GetString(421161), abValue[i].ToString(ResourceStrings.GetString(421180)));
				strValue += strOut;
			}
		}
		catch (Exception Ex)
		{
			IsApp.WriteException(Ex,
				41, ResourceStrings.GetString(421123));
		}
		return strValue;
	}

	/// <summary>
	/// Convert string to binary.
	/// </summary>
	/// <param name="strValue">String to be converted.</param>
	/// <returns>
	/// An object value...
	/// </returns>
	public static byte[] ConvertStringToBinary(string strValue)
	{
		int nLen = strValue.Length;

		if (nLen < 4) {
			return null;
		}

		// Every four hex characters become one byte, e.g. "00ff" gives 255. The length is floored,
		// so 10 characters give 2 bytes. Inputs under 4 characters give null.
		byte[]	abValue = new byte[nLen/4];

		try
		{
			for (int i = 0, j = 0; i < nLen; i += 4, j++)
			{
				int		nValue = int.Parse(strValue.Substring(i, 4),
										   System.Globalization.NumberStyles.AllowHexSpecifier);
				// Convert.ToByte throws above 255, e.g. for "0100". The error is logged and the
				// remaining bytes stay zero. Characters left past the last full group of four
				// throw the same way.
				abValue[j] = Convert.ToByte(nValue);
			}
		}
		catch (Exception Ex)
		{
			IsApp.WriteException(Ex, 
				28, ResourceStrings.GetString(421555));
		}
		return abValue;
	}

	/// <summary>
	/// Convert multiple string to string.
	/// </summary>
	/// <param name="oValue">Object to be converted.</param>
	/// <returns>
	/// An string value...
	/// </returns>
	public static string ConvertMultiStringToString(Object oValue)
	{
		string		strValue = string.Empty;
		try
		{
			// Each element is followed by the looked-up separator, so the result ends with one. A
			// null element adds just the separator.
			Array		aoName = (Array)oValue;

			for (int i = 0; i < aoName.Length; i++)
			{
				strValue += aoName.GetValue(i)?.ToString();
				strValue += ResourceStrings.GetString(421393);
			}
		}
		catch (Exception Ex)
		{
			IsApp.WriteException(Ex, 30, ResourceStrings.GetString(418041));
		}
		return strValue;
	}

	/// <summary>
	/// Convert string to multi-string.
	/// </summary>
	/// <param name="strValue">String to be converted.</param>
	/// <returns>
	/// An object value...
	/// </returns>
	public static Object ConvertStringToMultiString(string strValue)
	{
		// Returns null on any failure, including null input.
		Object		objValue = null;

		try
		{
			// The first pass counts separators to size the array. Text after the last separator is
			// not kept.
			int		nPos = 0, k = 0, nCnt = 0;
			while ((nPos = strValue.IndexOf(ResourceStrings.GetString(418008), nPos)) != -1)
			{
				nCnt++;
				nPos += 1;
			}

			Array		aoName = Array.CreateInstance(typeof(string), nCnt);
			nCnt = 0;
			k = 0;
			nPos = 0;
			while ((nPos = strValue.IndexOf(ResourceStrings.GetString(418008), nPos)) != -1)
			{
				string	strSubValue = strValue.Substring(k, nPos - k);
				nPos += ResourceStrings.GetString(418008).Length;
				k = nPos;
				// An empty segment leaves its slot null, not an empty string.
				if (strSubValue.Length > 0)
				{
					aoName.SetValue(strSubValue, nCnt);
				}
				nCnt++;
			}
			objValue = aoName;
		}
		catch (Exception Ex)
		{
			IsApp.WriteException(Ex, 38, ResourceStrings.GetString(417828));
		}
		return objValue;
	}
}
}
