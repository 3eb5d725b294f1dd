/*
 * Reads and writes registry string values in a chosen registry view through direct advapi32 calls.
 * The read and write paths open a native key handle with the view flag OR-ed into the access mask,
 * do one value operation, and close the handle in a finally block. Values are read with two
 * queries, one for the size and one into an unmanaged buffer, and strings are handled as ANSI
 * bytes.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace QlmLicenseLib;
internal static class RegistryNative
{
	[Flags]
	public enum RegistryKeyDisposition : uint
	{
		Created = 1u,
		Opened = 2u
	}
	[DllImport("Advapi32.dll", EntryPoint = "RegOpenKeyEx")]
	private static extern uint RegOpenKeyEx(nuint hKey, string subKey, uint options, int samDesired, out nuint result);
	[DllImport("advapi32.dll", EntryPoint = "RegDeleteKeyEx", SetLastError = true)]
	private static extern int RegDeleteKeyEx(nuint hKey, string subKey, int samDesired, uint reserved);
	[DllImport("Advapi32.dll", EntryPoint = "RegCloseKey")]
	private static extern uint RegCloseKey(nuint hKey);
	[DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", SetLastError = true)]
	private static extern uint RegQueryValueEx(nuint hKey, string valueName, int reserved, ref RegistryValueKind kind, nint data, ref int dataSize);
	[DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", SetLastError = true)]
	private static extern int RegSetValueEx(nuint hKey, [MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPStr)] string valueName, int reserved, RegistryValueKind kind, [MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPStr)] string data, int dataSize);
	[DllImport("advapi32.dll", EntryPoint = "RegCreateKeyEx")]
	public static extern int RegCreateKeyEx(nuint hKey, string subKey, uint reserved, string className, uint options, int samDesired, nint securityAttributes, out nuint result, out RegistryKeyDisposition disposition);
	public static string ReadStringFrom64BitView(nuint hive, string subKey, string valueName)
	{
		return ReadStringValue(hive, subKey, RegSAM.WOW64_64Key, valueName);
	}

	public static string ReadStringFrom32BitView(nuint hive, string subKey, string valueName)
	{
		return ReadStringValue(hive, subKey, RegSAM.WOW64_32Key, valueName);
	}

	/// <summary>
	/// Returns an empty string if the value is missing, has no data, is a kind ReadValue does not
	/// convert, or if any exception is thrown; exceptions go to the trace output instead of
	/// propagating.
	/// </summary>
	public static string ReadStringValue(nuint hive, string subKey, RegSAM view, string valueName)
	{
		string text = string.Empty;
		nuint num = UIntPtr.Zero;
		try
		{
			RegOpenKeyEx(hive, subKey, 0u, 1 | (int)view, out num);
			object obj = ReadValue(num, valueName);
			if (obj != null)
			{
				text = Convert.ToString(obj);
			}
			return text;
		}
		catch (Exception ex)
		{
			Trace.WriteLine(ex.ToString());
			return text;
		}
		finally
		{
			// The handle is closed only if the open call stored one.
			if (num != UIntPtr.Zero)
			{
				RegCloseKey(num);
			}
		}
	}

	/// <summary>
	/// Returns true only when the create-or-open call and the value write both return zero;
	/// exceptions are not caught here and reach the caller after the handle is closed.
	/// </summary>
	public static bool TrySetStringValue(nuint hive, string subKey, RegSAM view, string valueName, string value)
	{
		bool result = false;
		nuint num = UIntPtr.Zero;
		try
		{
			RegistryKeyDisposition regDisposition = RegistryKeyDisposition.Created;
			if (RegCreateKeyEx(hive, subKey, 0u, string.Empty, 0u, 131078 | (int)view, IntPtr.Zero, out num, out regDisposition) != 0)
			{
				return result;
			}
			RegistryValueKind rvk = RegistryValueKind.String;
			// The size passed is the ANSI byte count including the terminator, matching the LPStr
			// marshalling of the data.
			result = RegSetValueEx(num, valueName, 0, rvk, value, AnsiByteCount(value)) == 0;
		}
		finally
		{
			if (num != UIntPtr.Zero)
			{
				RegCloseKey(num);
			}
		}
		return result;
	}

	private static int AnsiByteCount(string s)
	{
		// Size in bytes of the ANSI form of the string, including its terminating null.
		IntPtr p = Marshal.StringToHGlobalAnsi(s);
		try
		{
			int n = 0;
			// For "abc" the bytes are a, b, c, 0, so the loop stops at n = 3 and the method
			// returns 4.
			while (Marshal.ReadByte(p, n) != 0)
			{
				n++;
			}
			return n + 1;
		}
		finally
		{
			Marshal.FreeHGlobal(p);
		}
	}

	/// <summary>
	/// Passes a fixed access mask plus the view flag to RegDeleteKeyEx and returns its result code
	/// as a long.
	/// </summary>
	public static long QueryKeyInfo(nuint hive, string subKey, RegSAM view)
	{
		uint value = 0u;
		return RegDeleteKeyEx(hive, subKey, 983103 | (int)view, value);
	}

	private static object ReadValue(nuint key, string valueName)
	{
		RegistryValueKind rvk = default(RegistryValueKind);
		IntPtr intPtr = IntPtr.Zero;
		try
		{
			int pcbData2 = 0;
			rvk = RegistryValueKind.Unknown;
			// This first query passes no buffer, so only the data size is written to pcbData2; if
			// that size is still zero, the method returns null.
			RegQueryValueEx(key, valueName, 0, ref rvk, IntPtr.Zero, ref pcbData2);
			if (pcbData2 == 0)
			{
				return null;
			}
			intPtr = Marshal.AllocHGlobal(pcbData2);
			if (RegQueryValueEx(key, valueName, 0, ref rvk, intPtr, ref pcbData2) != 0)
			{
				return null;
			}
			// Only String, DWord and QWord are converted; any other kind falls through to the null
			// return after the buffer is freed.
			switch (rvk)
			{
			case RegistryValueKind.String:
				// The string is copied into managed memory before the finally block frees the
				// buffer.
				return Marshal.PtrToStringAnsi(intPtr);
			case RegistryValueKind.DWord:
				return Marshal.ReadInt32(intPtr);
			case RegistryValueKind.QWord:
				return Marshal.ReadInt64(intPtr);
			}
		}
		finally
		{
			if (intPtr != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(intPtr);
			}
		}
		return null;
	}
}
