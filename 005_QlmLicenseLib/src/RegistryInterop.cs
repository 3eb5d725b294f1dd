/*
 * Reads, writes and deletes registry keys through advapi32 calls that name an explicit 32-bit or
 * 64-bit registry view. ReadString32 and ReadString64 pass to ReadStringValue, which opens the
 * key, lets m_RegQueryValueEx size, fetch and unpack the value, then turns it into a string.
 * SetStringValue creates or opens the key and stores an ANSI string. Key handles and query buffers
 * are released in finally blocks.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using QlmLicenseLib;
using System.Runtime.Versioning;

internal static class RegistryInterop
{
	/// <summary>
	/// These are the standard Win32 access masks for query, write and full access. Each is OR-ed
	/// with a RegSAM value so that the call targets one registry view.
	/// </summary>
	private const int KeyQueryValue = 0x0001;
	private const int KeyWrite = 0x20006;
	private const int KeyAllAccess = 0xF003F;

	/// <summary>
	/// RegOpenKeyEx
	/// </summary>
	[DllImport("Advapi32.dll")]
	private static extern uint RegOpenKeyEx(
		UIntPtr hKey, 
		string subKey, 
		uint options, 
		int sam, 
		out UIntPtr phkResult);

	/// <summary>
	/// RegDeleteKeyEx
	/// </summary>
	[DllImport("advapi32.dll", SetLastError = true)]
	private static extern int RegDeleteKeyEx(
		UIntPtr hKey, 
		string subKey, 
		int regSAM, 
		uint reserved); 

	/// <summary>
	/// RegCloseKey
	/// </summary>
	[DllImport("Advapi32.dll")]
	private static extern uint RegCloseKey(
		UIntPtr hKey);

	/// <summary>
	/// RegQueryValueEx
	/// </summary>
	[DllImport("advapi32.dll", SetLastError = true)]
	private static extern uint RegQueryValueEx(
		UIntPtr hKey,
		string lpValueName,
		int lpReserved,
		ref RegistryValueKind lpType,
		IntPtr lpData,
		ref int lpcbData);

	/// <summary>
	/// RegSetValueEx
	/// </summary>
	[DllImport("advapi32.dll", SetLastError = true)]
	private static extern int RegSetValueEx(
		UIntPtr hKey,
		[MarshalAs(UnmanagedType.LPStr)] string lpValueName,
		int reserved,
		RegistryValueKind dwType,
		[MarshalAs(UnmanagedType.LPStr)] String lpData,
		int cbData);

	/// <summary>
	/// RegCreateKeyEx
	/// </summary>
	[DllImport("advapi32.dll")]
	public static extern int RegCreateKeyEx(
		UIntPtr hKey, 
		string lpSubKey, 
		uint Reserved, 
		string lpClass, 
		uint dwOptions,
		int samDesired, 
		IntPtr lpSecurityAttributes, 
		out UIntPtr phkResult, 
		out KeyDisposition lpdwDisposition);

	/// <summary>
	/// Reads a string value from the 32-bit registry view.
	/// </summary>
	[SupportedOSPlatform("windows")]
	public static String ReadString32(UIntPtr p_uintptr, String a_strValue, String a_strName)
	{
		String strRet = "";

		strRet = ReadStringValue(p_uintptr, a_strValue, RegSAM.WOW64_32Key, a_strName);

		return strRet;
	}

	/// <summary>
	/// Reads a string value from the 64-bit registry view.
	/// </summary>
	[SupportedOSPlatform("windows")]
	public static String ReadString64(UIntPtr p_uintptr, String a_strValue, String a_strName)
	{
		String strRet = "";

		strRet = ReadStringValue(p_uintptr, a_strValue, RegSAM.WOW64_64Key, a_strName);

		return strRet;
	}

	/// <summary>
	/// Reads a value from the given registry view and returns it as a string.
	/// </summary>
	[SupportedOSPlatform("windows")]
	public static String ReadStringValue(UIntPtr p_uintptr, String a_strValue, RegSAM a_rsam, String a_strName)
	{
		UIntPtr uintptr = UIntPtr.Zero;
		String strRet = "";
		object obj;

		try
		{
			uint iReturn = RegOpenKeyEx(p_uintptr,
				a_strValue, 
				(uint)0, 
				KeyQueryValue | (int)a_rsam, 
				out uintptr);

			// The result is null when the value has zero size, when the second query fails, or
			// when its type is not String, DWord or QWord; the empty string is then returned.
			obj = m_RegQueryValueEx(uintptr, a_strName);

			if (obj != null)
			{
				strRet = StringConverter.ToString(obj);
			}
		}

		catch (Exception ex)
		{
			// Any exception is logged and becomes the empty string, so callers see the same result
			// as for a value that is absent.
			strRet = "";
			ErrorLogger.LogError(ExceptionFormatter.Format(ex));
		}

		finally
		{
			if (UIntPtr.Zero != uintptr)
				RegCloseKey(uintptr);
		}

		return strRet;
	}

	/// <summary>
	/// Writes a string value to the given registry view, creating the key if needed.
	/// </summary>
	[SupportedOSPlatform("windows")]
	public static bool SetStringValue(UIntPtr p_uintptr, String a_strValue, RegSAM a_rsam, String a_strName, String a_strData)
	{
		bool fRet = false;
		UIntPtr uintptrSubKey = UIntPtr.Zero;

		try
		{
			KeyDisposition rkd = KeyDisposition.CreatedNewKey;

			// RegCreateKeyEx opens the key if it exists and creates it otherwise. A nonzero status
			// returns false before any write.
			int iReturn1 = RegCreateKeyEx(p_uintptr,
				a_strValue, (uint)0, string.Empty, (uint)0, 
				KeyWrite | (int)a_rsam, 
				IntPtr.Zero, out uintptrSubKey, out rkd);

			if (iReturn1 != 0)
				return fRet;

			// The value name and data are marshalled as ANSI strings, as the LPStr attributes
			// require. The byte count comes from StringLengthHelper.GetLength.
			int iReturn2 = RegSetValueEx(uintptrSubKey,
				a_strName, 0, RegistryValueKind.String, 
				a_strData, StringLengthHelper.GetLength(a_strData));

			fRet = (iReturn2 == 0) ? true : false;
		}

		finally
		{
			// There is no catch here, so an exception reaches the caller after the key handle is
			// closed.
			if (UIntPtr.Zero != uintptrSubKey)
				RegCloseKey(uintptrSubKey);
		}

		return fRet;
	}

	/// <summary>
	/// Calls RegDeleteKeyEx with full access rights on the given registry view.
	/// </summary>
	public static long OpenKeyWithAllAccess(UIntPtr p_uintptr,
		String a_strValue, RegSAM a_rsam)
	{
		uint dwOptions = 0;

		try
		{
			// Deletes the subkey in the chosen view and returns the Win32 status unchanged, with 0
			// on success.
			return RegDeleteKeyEx(p_uintptr,
				a_strValue, KeyAllAccess | (int)a_rsam, 
				dwOptions);
		}

		finally
		{

		}
	}

	/// <summary>
	/// m_RegQueryValueEx
	/// </summary>
	[SupportedOSPlatform("windows")]
	private static object m_RegQueryValueEx(UIntPtr p_uintptr, String a_strName)
	{
		int iSize = 0;
		RegistryValueKind rvk = RegistryValueKind.Unknown;

		uint uiReturn;
		IntPtr intptrData = IntPtr.Zero;

		bool fIf;
		bool fMultiple;

		try 
		{
			// The first call passes no buffer, so only the value's size is written to iSize. A
			// size of zero ends the lookup with null.
			uiReturn = RegQueryValueEx(p_uintptr, a_strName, 0, ref rvk, IntPtr.Zero, ref iSize);

			fIf = (iSize == 0) ? true : false;	

			if (fIf)
				return null;

			intptrData   = Marshal.AllocHGlobal(iSize);

			// The second call fills the buffer sized by the first call. For example, a DWORD value
			// reports 4, so four bytes are allocated and ReadInt32 returns them as a boxed int.
			uiReturn = RegQueryValueEx(p_uintptr, a_strName, 0, ref rvk, intptrData, ref iSize);
			fMultiple = (uiReturn != 0u) ? true : false;	

			if (fMultiple)
			{
				return null;
			}

			// Strings are read as ANSI. Other kinds fall through to the final return null.
			switch(rvk)
			{
				case RegistryValueKind.String:
					return Marshal.PtrToStringAnsi(intptrData);
				case RegistryValueKind.DWord:
					return Marshal.ReadInt32(intptrData);
				case RegistryValueKind.QWord:
					return Marshal.ReadInt64(intptrData);
			}
		}

		finally 
		{

			// This runs on every return path, so the buffer is freed after early returns too.
			if (IntPtr.Zero != intptrData)
			{
				Marshal.FreeHGlobal(intptrData);
			}
		}
	
		return null;
    } // m_RegQueryValueEx  

	/// <summary>
	/// Result of RegCreateKeyEx
	/// </summary>
	[Flags]
	public enum KeyDisposition : uint
	{
		/// <summary>
		/// These match RegCreateKeyEx's dispositions: 1 for a newly created key and 2 for an
		/// existing one.
		/// </summary>
		CreatedNewKey = 1,
		OpenedExistingKey = 2,
	}
}
