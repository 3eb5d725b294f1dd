using System;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Microsoft.Win32;
using QlmLicenseLib;

/// <summary>
/// Thin wrappers over advapi32 registry calls. Every opened or created handle is closed in a
/// finally block, and read failures give an empty string.
/// </summary>
internal static class RegistryInterop {
    private const uint ERROR_SUCCESS = 0;
    private const int KEY_WRITE = 0x20006;
    private const int KEY_ALL_ACCESS = 0xF003F;

    /// <summary>
    /// Win32 API import declarations
    /// </summary>
    [DllImport("Advapi32.dll", EntryPoint = "RegOpenKeyEx", CallingConvention = CallingConvention.Winapi)]
    private static extern uint RegOpenKeyEx(UIntPtr hKey, string subKey, uint options, int sam, out UIntPtr phkResult);

    /// <summary>
    /// RegDeleteKeyEx takes the view flag in samDesired, so a key deleted in one view stays in the
    /// other.
    /// </summary>
    [DllImport("advapi32.dll", SetLastError = true, EntryPoint = "RegDeleteKeyEx")]
    private static extern int RegDeleteKeyEx(UIntPtr hKey, string lpSubKey, int samDesired, uint Reserved);

    [DllImport("Advapi32.dll", EntryPoint = "RegCloseKey", CallingConvention = CallingConvention.Winapi)]
    private static extern uint RegCloseKey(UIntPtr hKey);

    [DllImport("advapi32.dll", SetLastError = true, EntryPoint = "RegQueryValueEx")]
    private static extern uint RegQueryValueEx(
        UIntPtr hKey,
        string lpValueName,
        int lpReserved,
        ref RegistryValueKind lpType,
        IntPtr lpData,
        ref int lpcbData
    );

    [DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", SetLastError = true)]
    private static extern int RegSetValueEx(
        UIntPtr hKey,
        [MarshalAs(UnmanagedType.LPStr)] string lpValueName,
        int Reserved,
        RegistryValueKind dwType,
        [MarshalAs(UnmanagedType.LPStr)] string lpData,
        int dwSize
    );

    [DllImport("advapi32.dll", EntryPoint = "RegCreateKeyEx", CallingConvention = CallingConvention.Winapi)]
    public static extern int RegCreateKeyEx(
        UIntPtr hKey,
        string lpSubKey,
        uint Reserved,
        string lpClass,
        uint dwOptions,
        int samDesired,
        IntPtr lpSecurityAttributes,
        out UIntPtr phkResult,
        out KeyDisposition disposition);

    /// <summary>
    /// Enum: Registry Creation Disposition Options
    /// </summary>
    [Flags]
    public enum KeyDisposition : uint {
        CreatedNew = 0x00000001, OpenedExisting = 0x00000002
    }

    /// <summary>
    /// Get a 64-bit string value from the registry
    /// </summary>
    /// <param name="hive">Registry hive (local_machine/current_user)</param>
    /// <param name="regkey">Registry key value</param>
    /// <param name="valuename">Registry value</param>
    /// <returns>Returned registry string val</returns>
    [SupportedOSPlatform("windows")]
    public static string ReadStringValue64(UIntPtr hive, string regkey, string valuename) {
        return ReadStringValue(hive, regkey, RegSAM.WOW64_64Key, valuename);
    }

    /// <summary>
    /// Get a 32-bit string value from the registry
    /// </summary>
    /// <param name="hive">Registry hive (local_machine/current_user)</param>
    /// <param name="regkey">Registry key value</param>
    /// <param name="valuename">Registry value</param>
    /// <returns>Returned registry string val</returns>
    [SupportedOSPlatform("windows")]
    public static string ReadStringValue32(UIntPtr hive, string regkey, string valuename) {
        return ReadStringValue(hive, regkey, RegSAM.WOW64_32Key, valuename);
    }

    /// <summary>
    /// Get a string value from the registry
    /// </summary>
    /// <param name="hive">Registry hive (local_machine/current_user)</param>
    /// <param name="regkey">Registry key value</param>
    /// <param name="sam">SAM use</param>
    /// <param name="valuename">Registry value</param>
    /// <returns>Returned registry string val</returns>
    [SupportedOSPlatform("windows")]
    public static string ReadStringValue(UIntPtr hive, string regkey, RegSAM sam, string valuename) {
        var retval = "";
        var HKey = System.UIntPtr.Zero;
        try {
            // The view flag from sam is OR'd with QueryValue, so the key opens in the chosen
            // 32-bit or 64-bit view with read access to values.
            uint i = RegOpenKeyEx(hive, regkey, 0, (int)sam | (int)RegSAM.QueryValue, out HKey);

            // A nonzero result leaves retval as the empty string, so a missing key and an empty
            // value both read as "".
            if (i == ERROR_SUCCESS) {
                object val = QueryValue(HKey, valuename);
                // A DWORD or QWORD value comes back boxed and is turned into its decimal text
                // here.
                retval = (val == null) ? string.Empty : val.ToString();
            }
        } catch (Exception ex) {
            RegUtil.LogThis(ex.ToQlmMessage());
        } finally {
            // HKey stays Zero if the open never set it, and only a nonzero handle is closed.
            if (UIntPtr.Zero != HKey) {
                RegCloseKey(HKey);
            }
        }
        return retval;
    }

    /// <summary>
    /// Set a string value in the registry
    /// </summary>
    /// <param name="hive">Registry hive (local_machine/current_user)</param>
    /// <param name="subkey">Registry key value</param>
    /// <param name="sam">SAM use</param>
    /// <param name="valuename">Registry value</param>
    /// <param name="val">String to store</param>
    /// <returns>Write success state</returns>
    [SupportedOSPlatform("windows")]
    public static bool WriteStringValue(UIntPtr hive, string subkey, RegSAM sam, string valuename, string val) {

        bool flag = false;
        UIntPtr hkey = System.UIntPtr.Zero;
        KeyDisposition exists = KeyDisposition.CreatedNew;

        try {
            // Opens the key or creates it with any missing parents; exists reports which happened.
            int keyresult = RegCreateKeyEx(hive, subkey, 0, string.Empty, 0, KEY_WRITE | (int)sam, System.IntPtr.Zero, out hkey, out exists);
            if (keyresult == 0) {
                RegistryValueKind rvk = RegistryValueKind.String;
                // lpValueName and lpData are marshalled as ANSI strings, and the size passed is
                // val.Length plus one for the terminating null. A null val throws
                // here, and that is not caught in this method.
                int num = RegSetValueEx(hkey, valuename, 0, rvk, val, val.Length + 1);
                if (num == ERROR_SUCCESS) {
                    flag = true;
                }
            }
        } finally {
            if (System.UIntPtr.Zero != hkey) {
                _ = RegCloseKey(hkey);
            }
        }
        return flag;
    }

    /// <summary>
    /// Delete a registry key
    /// </summary>
    /// <param name="hive">Registry hive (local_machine/current_user)</param>
    /// <param name="subkey">Registry key value</param>
    /// <param name="sam">SAM use</param>
    /// <returns>Win32 result code of the deletion</returns>
    public static long OpenKeyStatus(UIntPtr hive, string subkey, RegSAM sam) {
        // Must be zero for RegDeleteKeyEx.
        uint Reserved = 0;
        try {
            // The raw Win32 code is returned; zero means the key was deleted.
            int ret = RegDeleteKeyEx(hive, subkey, (KEY_ALL_ACCESS | (int)sam), Reserved);
            return ret;
        } finally {
        }
    }


    /// <summary>
    /// Query Value for existence of valuename
    /// </summary>
    /// <param name="keyStart">Key start value</param>
    /// <param name="valuename">Registry value</param>
    /// <returns>Query result</returns>
    [SupportedOSPlatform("windows")]
    private static object QueryValue(UIntPtr keyStart, string valuename) {
        RegistryValueKind lpType = RegistryValueKind.Unknown;

        IntPtr zero = IntPtr.Zero;
        int lpcbData = 0;
        // First call passes no buffer and only asks for the size in bytes in lpcbData; its return
        // code is not checked.
        uint num = RegQueryValueEx(keyStart, valuename, 0, ref lpType, IntPtr.Zero, ref lpcbData);
        // A zero size means the value is missing or has no data, and this gives null rather than
        // an empty string.
        if (lpcbData == 0) {
            return null;
        }
        try {
            // The second call reads into a buffer of exactly the size reported by the first call.
            zero = Marshal.AllocHGlobal(lpcbData);
            num = RegQueryValueEx(keyStart, valuename, 0, ref lpType, zero, ref lpcbData);
            if (num != 0) {
                return null;
            }
            // Only REG_SZ, DWORD and QWORD are decoded; any other type, such as expandable or
            // multi-string values, gives null.
            return lpType == RegistryValueKind.String ? Marshal.PtrToStringAnsi(zero) : lpType == RegistryValueKind.DWord ? Marshal.ReadInt32(zero) : lpType == RegistryValueKind.QWord ? Marshal.ReadInt64(zero) : null;
        } finally {
            if (IntPtr.Zero != zero) {
                Marshal.FreeHGlobal(zero);
            }
        }
    }
}
