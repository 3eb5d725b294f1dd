/*
 * Wraps advapi32 registry calls through P/Invoke so that callers can choose the 32-bit or 64-bit
 * registry view by OR-ing a RegSAM view flag into the access mask. Reads open a key and query the
 * value in two passes, first for its size and then for its data. The string, DWORD or QWORD result
 * is turned into text, and any exception is logged and produces an empty string. Writes create or
 * open the key and store an ANSI string whose byte count includes the terminator. Opened key
 * handles and unmanaged buffers are released in finally blocks.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Microsoft.Win32;

namespace QlmLicenseLib;

internal static class RegistryAccess
{
    /// <summary>
    /// Returns a Win32 status code, where zero means phkResult holds a handle that must later be
    /// passed to RegCloseKey.
    /// </summary>
    [DllImport("Advapi32.dll", EntryPoint = "RegOpenKeyEx")]
    private static extern uint RegOpenKeyEx(nuint hKey,
                                            string lpSubKey,
                                            uint ulOptions,
                                            int samDesired,
                                            out nuint phkResult);

    [DllImport("advapi32.dll", EntryPoint = "RegDeleteKeyEx", SetLastError = true)]
    private static extern int RegDeleteKeyEx(nuint hKey,
                                             string lpSubKey,
                                             int samDesired,
                                             uint Reserved);

    [DllImport("Advapi32.dll", EntryPoint = "RegCloseKey")]
    private static extern uint RegCloseKey(nuint hKey);

    /// <summary>
    /// When lpData is IntPtr.Zero, only the value type and the required byte count come back;
    /// GetRegValue relies on this for its sizing pass.
    /// </summary>
    [DllImport("advapi32.dll", EntryPoint = "RegQueryValueEx", SetLastError = true)]
    private static extern uint RegQueryValueEx(nuint hKey,
                                               string lpValueName,
                                               int lpReserved,
                                               ref RegistryValueKind lpType,
                                               IntPtr lpData,
                                               ref int lpcbData);

    /// <summary>
    /// The name and the data are both marshalled as ANSI, so cbData must be the ANSI byte length
    /// including the terminating zero.
    /// </summary>
    [DllImport("advapi32.dll", EntryPoint = "RegSetValueEx", SetLastError = true)]
    private static extern int RegSetValueEx(nuint hKey,
                                            [MarshalAs(UnmanagedType.LPStr)] string lpValueName,
                                            int Reserved,
                                            RegistryValueKind dwType,
                                            [MarshalAs(UnmanagedType.LPStr)] string lpData,
                                            int cbData);

    /// <summary>
    /// Opens the key if it exists and creates it otherwise; lpdwDisposition reports which of the
    /// two happened.
    /// </summary>
    [DllImport("advapi32.dll", EntryPoint = "RegCreateKeyEx")]
    public static extern int RegCreateKeyEx(nuint hKey,
                                            string lpSubKey,
                                            uint dwReserved,
                                            string lpClass,
                                            uint dwOptions,
                                            int samDesired,
                                            IntPtr lpSecurityAttributes,
                                            out nuint phkResult,
                                            out KeyDisposition lpdwDisposition);

    /// <summary>
    /// Reads from the 64-bit registry view whatever the process bitness.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static string GetStringValue64(nuint inHive,
                                          string inKeyName,
                                          string inPropertyName)
    {
        return GetStringValue(inHive, inKeyName, RegSAM.WOW64_64Key, inPropertyName);
    }

    /// <summary>
    /// Reads from the 32-bit registry view whatever the process bitness.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static string GetStringValue32(nuint inHive,
                                          string inKeyName,
                                          string inPropertyName)
    {
        return GetStringValue(inHive, inKeyName, RegSAM.WOW64_32Key, inPropertyName);
    }

    /// <summary>
    /// 读取注册表的键值
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static string GetStringValue(nuint inHive,
                                        string inKeyName,
                                        RegSAM samDesired,
                                        string inPropertyName)
    {
        // Stays empty when the value is missing, unreadable or of an unhandled type, so callers
        // receive an empty string rather than null.
        var sRet = string.Empty;
        var hKey = (nuint)0;

        try
        {
            //打开注册表中的某个子键
            RegOpenKeyEx(inHive, inKeyName, 0, (int)RegSAM.QueryValue | (int)samDesired, out hKey);

            var objVal = GetRegValue(hKey, inPropertyName);

            if (objVal is not null)
            {
                // objVal is a string, int or long, depending on the registry type that GetRegValue
                // found.
                sRet = ValueConverter.ToText(objVal);
            }

            return sRet;
        }
        catch (Exception ex)
        {
            Logger.Error(ExceptionFormatter.GetExceptionText(ex));
            return sRet;
        }
        finally
        {
            // A zero handle means nothing was opened, so there is nothing to close.
            if (hKey != UIntPtr.Zero)
            {
                _ = RegCloseKey(hKey);
            }
        }
    }

    /// <summary>
    /// 增加或修改注册表值
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static bool SetStringValue(nuint inHive,
                                      string inKeyName,
                                      RegSAM samDesired,
                                      string inPropertyName,
                                      string value)
    {
        var bResult = false;
        var key = (nuint)0;

        try
        {
            var lpdwDisposition = KeyDisposition.CreatedNewKey;
            // Requests write access combined with the view flag; a zero option value creates a
            // persistent, non-volatile key.
            int r = RegCreateKeyEx(inHive,
                               inKeyName,
                               0,
                               string.Empty,
                               0,
                               (int)RegSAM.Write | (int)samDesired,
                               IntPtr.Zero,
                               out key,
                               out lpdwDisposition);
            // Zero is the Win32 success code; on any other code nothing is written and the method
            // returns false.
            if (r == 0)
            {
                RegistryValueKind dwType = RegistryValueKind.String;
                // The value is stored as REG_SZ, and the write counts as successful only on a zero
                // return; "abc" is sent as 4 bytes.
                bResult = RegSetValueEx(key, inPropertyName, 0, dwType, value, AnsiTextByteCount(value)) == 0;
            }
        }
        finally
        {
            // With no catch here, exceptions reach the caller, though only after the key handle
            // has been closed.
            if (key != UIntPtr.Zero)
            {
                _ = RegCloseKey(key);
            }
        }

        return bResult;
    }

    /// <summary>
    /// Byte count of the text as marshalled to ANSI, including the terminating zero.
    /// </summary>
    private static int AnsiTextByteCount(string text)
    {
        // Counting the bytes actually marshalled gives the true ANSI length, which can differ from
        // text.Length under multi-byte code pages.
        var p = Marshal.StringToHGlobalAnsi(text);
        try
        {
            var n = 0;
            while (Marshal.ReadByte(p, n) != 0)
            {
                n++;
            }

            // Adds one for the terminating zero, so "abc" gives 3 + 1 = 4.
            return n + 1;
        }
        finally
        {
            // Frees the unmanaged copy even when reading it throws.
            Marshal.FreeHGlobal(p);
        }
    }

    /// <summary>
    /// 删除指定的键值
    /// </summary>
    public static long DeleteKey(nuint inHive,
                                 string inKeyName,
                                 RegSAM samDesired)
    {
        const uint reserved = 0;
        // Returns the raw Win32 status widened to long, where zero means the key was deleted; the
        // view flag selects which registry view is affected.
        return RegDeleteKeyEx(inHive, inKeyName, (int)RegSAM.AllAccess | (int)samDesired, reserved);
    }

    /// <summary>
    /// 获取指定键值
    /// </summary>
    [SupportedOSPlatform("windows")]
    private static object? GetRegValue(nuint hKey, string valName)
    {
        RegistryValueKind regType = default;
        var dataLen = 0;
        var p = IntPtr.Zero;

        try
        {
            // Sizing pass: with no buffer, the call fills only regType and dataLen.
            RegQueryValueEx(hKey, valName, 0, ref regType, IntPtr.Zero, ref dataLen);

            // A zero length, as when the value does not exist, yields null.
            if (dataLen <= 0)
            {
                return null;
            }

            p = Marshal.AllocHGlobal(dataLen);

            // The second pass fills the buffer; a non-zero status, for example when the value grew
            // between the two calls, yields null.
            if (RegQueryValueEx(hKey, valName, 0, ref regType, p, ref dataLen) != 0)
            {
                return null;
            }

            switch (regType)
            {
                // Strings are read as ANSI up to the first zero byte, DWORDs as 32-bit and QWORDs
                // as 64-bit integers.
                case RegistryValueKind.String:
                    return Marshal.PtrToStringAnsi(p);
                case RegistryValueKind.DWord:
                    return Marshal.ReadInt32(p);
                case RegistryValueKind.QWord:
                    return Marshal.ReadInt64(p);
                // Other kinds, such as binary, multi-string or expandable strings, are not
                // converted and yield null.
                default:
                    return null;
            }
        }
        finally
        {
            // Frees the buffer on every path once it has been allocated.
            if (p != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(p);
            }
        }
    }

    /// <summary>
    /// These values match the Win32 codes that RegCreateKeyEx returns for a newly created key and
    /// for an existing one.
    /// </summary>
    [Flags]
    public enum KeyDisposition : uint
    {
        CreatedNewKey = 0x00000001,
        OpenedExistingKey = 0x00000002,
    }
}
