/*
 * Reads and writes registry values through advapi32, with each call's access mask ORed with a
 * RegSAM flag that picks the 32-bit or 64-bit registry view. A read opens the key, and QueryValue
 * then asks for the value's size, fills a buffer of that size and decodes it. A write creates or
 * opens the key and stores an ANSI string whose byte length comes from AnsiByteCount. Every opened
 * key handle and every unmanaged buffer is released in a finally block.
 */
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using System;
using System.Runtime.Versioning;
using System.Runtime.InteropServices;

internal static class RegistryNative
{
    [DllImport("Advapi32.dll", EntryPoint = "RegOpenKeyEx")]
    private static extern uint RegOpenKeyEx(UIntPtr hKey, string subKey, uint options, int samDesired, out UIntPtr result);

    [DllImport("advapi32.dll", EntryPoint = "RegDeleteKeyEx", SetLastError = true)]
    private static extern int RegDeleteKeyEx(UIntPtr hKey, string subKey, int samDesired, uint reserved);

    [DllImport("Advapi32.dll", EntryPoint = "RegCloseKey")]
    private static extern uint RegCloseKey(UIntPtr hKey);

    [DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", SetLastError = true)]
    private static extern uint RegQueryValueEx(UIntPtr hKey, string valueName, int reserved, ref RegistryValueKind type, IntPtr data, ref int dataSize);

    /// <summary>
    /// Both strings are marshalled as ANSI, so dataSize must be an ANSI byte count rather than a
    /// character count.
    /// </summary>
    [DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", SetLastError = true)]
    private static extern int RegSetValueEx(UIntPtr hKey, [MarshalAs(UnmanagedType.LPStr)] string valueName, int reserved, RegistryValueKind type, [MarshalAs(UnmanagedType.LPStr)] string data, int dataSize);

    /// <summary>
    /// Opens the key, creating it when absent; disposition reports which of the two happened.
    /// </summary>
    [DllImport("advapi32.dll", EntryPoint = "RegCreateKeyEx")]
    public static extern int RegCreateKeyEx(UIntPtr hKey, string subKey, uint reserved, string className, uint options, int samDesired, IntPtr securityAttributes, out UIntPtr result, out RegistryNative.RegKeyDisposition disposition);

    [SupportedOSPlatform("windows")]
    public static string ReadValue64(UIntPtr hive, string subKey, string valueName)
    {
        // Reads the value from the 64-bit view, returning an empty string when the value is
        // missing or the read fails.
        return ReadStringValue(hive, subKey, QlmLicenseLib.RegSAM.WOW64_64Key, valueName);
    }

    [SupportedOSPlatform("windows")]
    public static string ReadValue32(UIntPtr hive, string subKey, string valueName)
    {
        // Same as ReadValue64 but reads the 32-bit view.
        return ReadStringValue(hive, subKey, QlmLicenseLib.RegSAM.WOW64_32Key, valueName);
    }

    [SupportedOSPlatform("windows")]
    public static string ReadStringValue(UIntPtr hive, string subKey, QlmLicenseLib.RegSAM sam, string valueName)
    {
        object value = null;
        bool flag = false;
        string result = string.Empty;
        UIntPtr uintPtr = UIntPtr.Zero;
        try
        {
            // The sam flag is ORed into the read access mask so the key opens in the requested
            // view.
            RegOpenKeyEx(hive, subKey, 0U, 1 | (int)sam, out uintPtr);
            value = QueryValue(uintPtr, valueName);
            flag = (value != null);
            if (flag)
            {
                // Non-string values are converted with ToString, so a DWORD of 5 comes back as
                // "5".
                result = value.ToString();
            }
        }
        catch (Exception ex)
        {
            // Exceptions are logged and give the same empty result as a missing value.
            ErrorLogger2.vic(ExceptionFormatter.viw(ex));
            result = string.Empty;
        }
        finally
        {
            // A handle is closed only when the open produced one.
            if (!(UIntPtr.Zero == uintPtr))
            {
                RegCloseKey(uintPtr);
            }
        }
        return result;
    }

    [SupportedOSPlatform("windows")]
    public static bool WriteStringValue(UIntPtr hive, string subKey, QlmLicenseLib.RegSAM sam, string valueName, string value)
    {
        bool result = false;
        UIntPtr uintPtr = UIntPtr.Zero;
        try
        {
            // The disposition is discarded, so creating a new key and reusing an existing one are
            // treated alike.
            bool flag2 = RegCreateKeyEx(hive, subKey, 0U, string.Empty, 0U, 131078 | (int)sam, IntPtr.Zero, out uintPtr, out RegistryNative.RegKeyDisposition disposition) == 0;
            if (flag2)
            {
                RegistryValueKind v = RegistryValueKind.String;
                // The size passed is the ANSI byte count including the terminating null byte;
                // for "abc" dataSize is 4. A null value throws here and no
                // exception handler catches it.
                int num = RegSetValueEx(uintPtr, valueName, 0, v, value, AnsiByteCount(value));
                // The method returns true only when both the create and the set return 0.
                result = (num == 0);
            }
        }
        finally
        {
            if (!(UIntPtr.Zero == uintPtr))
            {
                RegCloseKey(uintPtr);
            }
        }
        return result;
    }

    /// <summary>
    /// Converts the string to ANSI in unmanaged memory and counts the bytes up to the first null
    /// byte, then frees the buffer.
    /// </summary>
    private static int AnsiByteCount(string s)
    {
        IntPtr p = Marshal.StringToHGlobalAnsi(s);
        try
        {
            int n = 0;
            // Bytes are counted rather than characters, so a character that converts to several
            // bytes is counted in full.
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
    /// Calls RegDeleteKeyEx to remove subKey in the view chosen by sam and returns its Win32 status
    /// widened to long, which is 0 on success.
    /// </summary>
    public static long OpenKeyHandle(UIntPtr hive, string subKey, QlmLicenseLib.RegSAM sam)
    {
        uint num = 0U;
        return (long)RegDeleteKeyEx(hive, subKey, 0 | 983040 | 63 | (int)sam, num);
    }

    [SupportedOSPlatform("windows")]
    private static object QueryValue(UIntPtr hKey, string valueName)
    {
        object result = null;
        RegistryValueKind v = RegistryValueKind.Unknown;
        int num = 0;
        IntPtr intPtr = IntPtr.Zero;
        uint num2;
        bool flag2;
        bool flag3;
        try
        {
            // The first call passes no buffer and only learns the data size in num.
            num2 = RegQueryValueEx(hKey, valueName, 0, ref v, IntPtr.Zero, ref num);
            // A zero size, which covers a missing value, skips allocation and returns null.
            flag2 = (num == 0);
            if (!flag2)
            {
                intPtr = Marshal.AllocHGlobal(num);
                num2 = RegQueryValueEx(hKey, valueName, 0, ref v, intPtr, ref num);
                flag3 = (num2 != 0U);
                if (!flag3)
                {
                    RegistryValueKind registryValueKind = v;
                    RegistryValueKind registryValueKind2 = registryValueKind;
                    // Only string, DWORD and QWORD data are decoded; any other kind leaves the
                    // result null.
                    if (registryValueKind2 != RegistryValueKind.String)
                    {
                        if (registryValueKind2 == RegistryValueKind.DWord)
                        {
                            result = Marshal.ReadInt32(intPtr);
                        }
                        else
                        {
                            if (registryValueKind2 == RegistryValueKind.QWord)
                            {
                                result = Marshal.ReadInt64(intPtr);
                            }
                        }
                    }
                    else
                    {
                        // The string is read up to its first null byte.
                        result = Marshal.PtrToStringAnsi(intPtr);
                    }
                }
            }
        }
        finally
        {
            if (!(IntPtr.Zero == intPtr))
            {
                Marshal.FreeHGlobal(intPtr);
            }
        }
        return result;
    }

    /// <summary>
    /// Receives from RegCreateKeyEx whether the key was newly created or already existed.
    /// </summary>
    [Flags]
    public enum RegKeyDisposition : uint
    {
        CreatedNew = 1U,
        OpenedExisting = 2U
    }
}
