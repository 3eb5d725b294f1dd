/*
 * Reads and writes registry values through direct advapi32 calls so the caller can pick the 64-bit
 * or 32-bit registry view with a RegSAM flag. RegHive supplies the predefined root handles.
 * ReadValueWithView opens a key and ReadRegValue fetches and decodes the value, with the key
 * handle closed in finally. TrySetStringValue creates or opens a key and writes an ANSI REG_SZ
 * value whose byte length AnsiByteCount computes.
 */
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System;
using System.Runtime.Versioning;
using System.Security.AccessControl;
using QlmLicenseLib;

namespace QlmLicenseLib
{
    public static class RegHive
    {
        /// <summary>
        /// Win32 predefined root key handles, passed as the hKey argument of the NativeRegistry
        /// methods.
        /// </summary>
        public static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002);
        public static UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001);
    }
}

internal static class NativeRegistry
{
    #region Win32 Reigstry Functions

    [DllImport("Advapi32.dll")]
    static extern uint RegOpenKeyEx(UIntPtr hKey, string lpSubKey, uint ulOptions, int samDesired, out UIntPtr phkResult);
    [DllImport("Advapi32.dll")]
    static extern uint RegCloseKey(UIntPtr hKey);

    /// <summary>
    /// With no CharSet given, the ANSI entry point is used, so string data comes back as ANSI
    /// bytes, which ReadRegValue decodes with PtrToStringAnsi.
    /// </summary>
    [DllImport("advapi32.dll", SetLastError = true)]
    static extern uint RegQueryValueEx(UIntPtr hKey, string lpValueName, int lpReserved, ref RegistryValueKind lpType, System.IntPtr lpData, ref int lpcbData);


    /// <summary>
    /// Both strings are marshalled as ANSI, so cbData must be a byte count of the ANSI form; the
    /// caller passes that byte count including the terminating null.
    /// </summary>
    [DllImport("advapi32.dll", SetLastError = true)]
    static extern int RegSetValueEx(
        UIntPtr hKey,
        [MarshalAs(UnmanagedType.LPStr)] string lpValueName,
        int Reserved,
        RegistryValueKind dwType,
        [MarshalAs(UnmanagedType.LPStr)] string lpData,
        int cbData);

    [DllImport("advapi32.dll", SetLastError = true)]
    static extern int RegDeleteKeyEx(UIntPtr hKey, string lpSubKey, int samDesired, uint Resrved);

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
    out RegCreateDisposition lpdwDisposition);
    #endregion

    #region Supporting Functions

    /// <summary>
    /// The WOW64_64Key flag asks for the 64-bit view, so a 32-bit process is not redirected to its
    /// own 32-bit copy of redirected keys.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static string ReadValueFrom64BitView(UIntPtr hKey, string subKey, string valueName)
    {
        var value = ReadValueWithView(hKey, subKey, RegSAM.WOW64_64Key, valueName);
        return value ;
    }

    /// <summary>
    /// The reverse case: the 32-bit view, which a 64-bit process otherwise does not see under
    /// redirected keys.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static string ReadValueFrom32BitView(UIntPtr hKey, string subKey, string valueName)
    {
        var value = ReadValueWithView(hKey, subKey, RegSAM.WOW64_32Key, valueName);
        return value;
    }

    /// <summary>
    /// Returns the value as a string: REG_SZ text as read, DWORD and QWORD as decimal text. A
    /// missing value, any other value type or any exception gives an empty string, and the
    /// exception is only written to the console.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static string ReadValueWithView(UIntPtr hKey, string subKey, RegSAM regsam, string valueName)
    {
        // Return single value as string
        string value= string.Empty;
        UIntPtr hk = UIntPtr.Zero;
        try
        {
           
            // The view flag is OR'd into the access mask because RegOpenKeyEx takes the WOW64 view
            // bits in samDesired.
            uint flags = (UInt32)RegistryRights.QueryValues;
            UInt32 err = RegOpenKeyEx(hKey, subKey, 0, (int)flags | (int)regsam, out hk);

            var readValue = ReadRegValue(hk,valueName);
            if ( readValue!= null)
            {
                value= readValue.ToString();
            }

            return value;
        }
        catch (Exception exc)
        {
            Console.WriteLine(exc.Message);
           return value;
        }
        finally
        {
            // Closing in finally releases the key on every path, including the normal return and
            // the catch.
            if (UIntPtr.Zero != hk)
            {
                RegCloseKey(hk);
            }
        }
    }

    /// <summary>
    /// Returns true only when the key is opened or created and RegSetValueEx returns 0.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public static bool TrySetStringValue(UIntPtr hKey, string regPath, RegSAM regsam,  string valueName, string valueData)
    {
        bool result = false;
        UIntPtr hKresult = UIntPtr.Zero;

        try
        {
            RegCreateDisposition disp = RegCreateDisposition.CreatedNewKey;

            // RegCreateKeyEx opens the key if it exists and creates it otherwise. disp reports
            // which of the two happened but is not read.
            var err = RegCreateKeyEx(hKey, regPath, 0, string.Empty, 0, (int)RegistryRights.WriteKey | (int)regsam, IntPtr.Zero, out hKresult, out disp);
            if (err != 0)
            {
                return result;
            }

                // valueData must not be null.
                var rs = RegSetValueEx(hKresult, valueName, 0, RegistryValueKind.String, valueData, AnsiByteCount(valueData));
                result= rs == 0;

        }
        finally
        {
            if (UIntPtr.Zero != hKresult)
            {
                RegCloseKey(hKresult);
            }
        }

        return result;
    }

    /// <summary>
    /// Counts the bytes of s in the current ANSI code page and adds one for the terminator, which
    /// is the cbData that RegSetValueEx needs. Counting bytes rather than using s.Length matters
    /// for double-byte code pages. Example: "abc" marshals to 3 bytes, giving 4.
    /// </summary>
    private static int AnsiByteCount(string s)
    {
        IntPtr p = Marshal.StringToHGlobalAnsi(s);
        try
        {
            int n = 0;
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
    /// Returns the Win32 status code, widened to long, with 0 meaning success.
    /// </summary>
    public static long DeleteKey(UIntPtr hKey, string regPath, RegSAM regsam)
    {
        uint Reserved = 0;
        long result = RegDeleteKeyEx(hKey, regPath, (int)RegistryRights.FullControl | (int)regsam, Reserved);

        return result;
    }

    /// <summary>
    /// Two-call pattern: the first query returns only the size, the second fills a buffer of
    /// that size plus one terminating byte.
    /// </summary>
    [SupportedOSPlatform("windows")]
    private static object ReadRegValue(UIntPtr hKey, string valueName)
    {
        IntPtr retBuff = IntPtr.Zero;
        try
        {
            // Get required buffer size
            int valueSize = 0;
            RegistryValueKind lpType = RegistryValueKind.Unknown;
            uint result = RegQueryValueEx(hKey, valueName, 0, ref lpType, IntPtr.Zero, ref valueSize);
            // A size of zero means the value is missing or empty, and null is returned.
            if (valueSize == 0)
            {
                return null;
            }
            // Allocate buffer and retrieve value
            retBuff = Marshal.AllocHGlobal(valueSize + 1);
            // The extra byte is zeroed so that a REG_SZ stored without its terminator still ends
            // in a null for PtrToStringAnsi.
            Marshal.WriteByte(retBuff, valueSize, 0);
            result = RegQueryValueEx(hKey, valueName, 0, ref lpType, retBuff, ref valueSize);

            if (result != 0)
            {
                // failure
                return null;
            }

            switch (lpType)
            {
                case RegistryValueKind.String:
                    // return sz
                    return Marshal.PtrToStringAnsi(retBuff);

                case RegistryValueKind.DWord:
                    // return dword
                    return Marshal.ReadInt32(retBuff);

                case RegistryValueKind.QWord:
                    // return qword
                    return Marshal.ReadInt64(retBuff);

                // Other types, such as REG_MULTI_SZ or REG_BINARY, fall through to null.
                default:
                    break;
            }
        }
        finally
        {
            // releasing allocated memory
            if (retBuff != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(retBuff);
            }
        }
        return null;
    }

    #endregion

    [Flags]
    public enum RegCreateDisposition : uint
    {
        /// <summary>
        /// Values that RegCreateKeyEx writes to lpdwDisposition.
        /// </summary>
        CreatedNewKey = 1,
        OpenedExistingKey = 2
    }
}
