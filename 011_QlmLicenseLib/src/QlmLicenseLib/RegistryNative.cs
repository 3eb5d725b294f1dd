/*
 * Reads and writes registry string values through direct advapi32 calls, so a caller can pick the
 * 64-bit or 32-bit registry view explicitly. ReadValue64 and ReadValue32 fix the view and delegate
 * to ReadStringValue, which opens the key, has QueryValue fetch the raw data and converts it to
 * text. WriteStringValue creates or opens the key and stores an ANSI string. Each key handle or
 * unmanaged buffer these methods obtain is released in a finally block.
 */
using Microsoft.Win32;
using QlmLicenseLib;
using System;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
namespace QlmLicenseLib
{
    /// <summary>
    /// Predefined root key handles, passed as the rootKey or hKey argument of the methods below.
    /// </summary>
    public static class RegHive
    {
        public static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);
        public static UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001u);
    }
}

internal static class RegistryNative
{
    [DllImport("Advapi32.dll", EntryPoint = "RegOpenKeyEx")]
    private static extern uint RegOpenKeyEx(UIntPtr hKey, string subKey, uint ulOptions, int samDesired, out UIntPtr hkResult);

    [DllImport("advapi32.dll", SetLastError = true)]
    private static extern int RegDeleteKeyEx(UIntPtr hkey, string subKey, int samDesired, uint Reserved);

    [DllImport("Advapi32.dll", EntryPoint = "RegCloseKey")]
    private static extern uint RegCloseKey(UIntPtr hKey);

    [DllImport("advapi32.dll", SetLastError = true)]
    private static extern uint RegQueryValueEx(UIntPtr keyhandle, string valuename, int reserved, ref RegistryValueKind vtype, IntPtr pvaluedata, ref int cbvaluedata);

    [DllImport("advapi32.dll", SetLastError = true)]
    private static extern int RegSetValueEx(UIntPtr keyhandle, [MarshalAs(UnmanagedType.LPStr)] string valueName, int reserved, RegistryValueKind valueKind, [MarshalAs(UnmanagedType.LPStr)] string data, int dataSize);

    [DllImport("advapi32.dll")]
    public static extern int RegCreateKeyEx(UIntPtr hKey, string lpSubKey, uint Reserved, string lpClass, uint dwOptions, int samDesired, IntPtr lpSecurityAttributes, out UIntPtr phkResult, out KeyDisposition lpdwDisposition);

    /// <summary>
    /// RegCreateKeyEx sets this to report whether the key was newly made (1) or already existed
    /// (2); WriteStringValue does not inspect it.
    /// </summary>
    [Flags]
    public enum KeyDisposition : uint
    {
        Created = 0x00000001,
        Opened = 0x00000002
    }

    [SupportedOSPlatform("windows")]
    public static string ReadValue64(UIntPtr hKey, string subKey, string valueName)
    {
        // ReadStringValue ORs the RegSAM view flag into the access mask, which selects the
        // registry view regardless of the process bitness.
        string result = ReadStringValue(hKey, subKey, RegSAM.WOW64_64Key, valueName);
        return result;
    }

    [SupportedOSPlatform("windows")]
    public static string ReadValue32(UIntPtr hKey, string subKey, string valueName)
    {
        string result = ReadStringValue(hKey, subKey, RegSAM.WOW64_32Key, valueName);
        return result;
    }

    /// <summary>
    /// Returns the value as text, or an empty string when the value is absent, has zero size, has a
    /// type other than string, DWord or QWord, or an exception occurs; a DWord of 5 comes back as
    /// "5".
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static string ReadStringValue(UIntPtr rootKey, string subKey, RegSAM view, string valueName)
    {
        object obj = null;
        bool flag = false;
        string result = string.Empty;
        UIntPtr intPtr = UIntPtr.Zero;

        try
        {
            // Requests read access combined with the view bits; the handle lands in intPtr so the
            // finally block can close it.
            uint test = RegOpenKeyEx(rootKey, subKey, 0u, 1 | (int)view, out intPtr);
            obj = QueryValue(intPtr, valueName);
            flag = obj != null;
            if (flag)
            {
                result = Convert.ToString(obj);
            }
        }
        catch (Exception ex)
        {
            // Exceptions are passed to Holder108.afdh and then Holder128.afev rather than
            // rethrown, so the caller still gets the empty result.
            Holder128.afev(Holder108.afdh(ex));
        }
        finally
        {
            UIntPtr zero = UIntPtr.Zero;
            // Closes the key only when a handle was actually obtained.
            bool flag2 = !(zero == intPtr);
            if (flag2)
            {
                RegCloseKey(intPtr);
            }
        }
        return result;
    }

    [SupportedOSPlatform("windows")]
    public static bool WriteStringValue(UIntPtr rootKey, string subKey, RegSAM view, string valueName, string value)
    {
        int num = 0;
        bool result = false;
        UIntPtr hKey = UIntPtr.Zero;
        RegistryNative.KeyDisposition regResult = KeyDisposition.Created;

        try
        {
            // The access mask combined with the view lets this call open an existing key or create
            // a missing one in the chosen view; a return of 0 means success.
            num = RegCreateKeyEx(rootKey, subKey, 0u, string.Empty, 0u, 131078 | (int)view, IntPtr.Zero, out hKey, out regResult);
            if (num == 0)
            {
                RegistryValueKind RvkType = RegistryValueKind.String;
                // The data is marshalled as an ANSI string, so its size is measured in ANSI bytes
                // rather than taken from value.Length.
                int test = RegSetValueEx(hKey, valueName, 0, RvkType, value, AnsiByteCount(value));
                // True only when both the create/open step and the set step returned 0.
                result = test == 0 ? true : false;
            }
        }
        finally
        {
            UIntPtr zero = UIntPtr.Zero;
            bool flag2 = !(zero == hKey);
            if (flag2)
            {
                RegCloseKey(hKey);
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
            // Counts bytes up to the first zero, so "abc" gives n = 3 and a return of 4; measuring
            // the converted bytes keeps multi-byte code pages correct.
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
    /// Deletes subKey under rootKey in the chosen view and returns the Win32 status widened to
    /// long, with 0 meaning success.
    /// </summary>
    public static long OpenKeyAllAccess(UIntPtr rootKey, string subKey, RegSAM view)
    {
        uint num = 0u;
        int result = RegDeleteKeyEx(rootKey, subKey, 983103 | (int)view, num);
        return result;
    }

    [SupportedOSPlatform("windows")]
    private static object QueryValue(UIntPtr hKey, string valueName)
    {
        RegistryValueKind regtype = default;
        int pcbData = 0;
        uint status;
        IntPtr intPtr = IntPtr.Zero;
        object result;
        try
        {
            regtype = RegistryValueKind.Unknown;
            // The first call passes no buffer, so the API only reports the data size in pcbData; a
            // size of zero means there is nothing to read.
            status = RegQueryValueEx(hKey, valueName, 0, ref regtype, IntPtr.Zero, ref pcbData);
            if (pcbData == 0)
            {
                return null;
            }
            intPtr = Marshal.AllocHGlobal(pcbData);
            // The second call fills a buffer of exactly that size and returns the value's type in
            // regtype.
            status = RegQueryValueEx(hKey, valueName, 0, ref regtype, intPtr, ref pcbData);
            if (status != 0u)
            {
                return null;
            }
            switch (regtype)
            {
                case RegistryValueKind.String:
                    // String data arrives in the ANSI form these declarations use by default, so
                    // it is decoded with PtrToStringAnsi.
                    result = Marshal.PtrToStringAnsi(intPtr);
                    break;
                case RegistryValueKind.DWord:
                    result = Marshal.ReadInt32(intPtr);
                    break;
                case RegistryValueKind.QWord:
                    result = Marshal.ReadInt64(intPtr);
                    break;
                // Other types, such as binary or multi-string, yield null, which ReadStringValue
                // turns into an empty string.
                default:
                    return null;
            }
        }
        finally
        {
            IntPtr zero = IntPtr.Zero;
            // Frees the buffer on every exit, including the early returns above.
            bool flag4 = !(zero == intPtr);
            if (flag4)
            {
                Marshal.FreeHGlobal(intPtr);
            }
        }
        return result;
    }
}
