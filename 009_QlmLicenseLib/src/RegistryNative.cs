/*
 * Wraps advapi32 registry functions so callers can read, write and delete keys in a chosen
 * registry view, picked by OR-ing a RegSAM value into the access mask. Reads open the key, fetch
 * the value with a two-call query that gets the size and then the data, turn the result into a
 * string and close the handle. Writes create or open the key, store one string value and close the
 * handle. Each handle opened here is closed in a finally block, while DeleteKeyForView hands the
 * raw Win32 result code straight back to the caller.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Runtime.Versioning;
using QlmLicenseLib;

internal static class RegistryNative
{
    /// <summary>
    /// Win32 success code; SetStringValue counts a write as done only when RegSetValueEx returns
    /// this.
    /// </summary>
    private const int ERROR_SUCCESS = 0;
    private const int KEY_QUERY_VALUE = 0x0001;
    private const int KEY_WRITE = 0x20006;
    private const int KEY_ALL_ACCESS = 0xF003F;


    /// <summary>
    /// No CharSet is given, so the default ANSI marshalling applies and string arguments go to the
    /// ANSI entry point; the same holds for the other imports here that set no CharSet.
    /// </summary>
    [DllImport("Advapi32.dll")]
    static extern uint RegOpenKeyEx(UIntPtr hKey,
        string subKey,
        uint ulOptions,
        int samDesired,
        out UIntPtr hkResult);

    [DllImport("advapi32.dll", SetLastError = true)]
    static extern int RegDeleteKeyEx(
        UIntPtr hKey,
        string lpSubKey,
        int samDesired,
        uint Reserved);

    [DllImport("Advapi32.dll")]
    static extern uint RegCloseKey(UIntPtr hKey);

    /// <summary>
    /// Takes a raw buffer pointer so the private overload below can first pass a null buffer to
    /// learn the size, then pass an allocated one; under the default ANSI marshalling, string data
    /// comes back as ANSI bytes.
    /// </summary>
    [DllImport("advapi32.dll", SetLastError = true)]
    static extern uint RegQueryValueEx(
        UIntPtr hKey,
        string lpValueName,
        int lpReserved,
        ref RegistryValueKind lpType,
        IntPtr lpData,
        ref int lpcbData);

    /// <summary>
    /// Name and data are both marshalled as ANSI strings, so cbData must be the ANSI byte count of
    /// the data, which SetStringValue takes from RegistryWOW6432.AnsiByteCount.
    /// </summary>
    [DllImport("advapi32.dll", SetLastError = true)]
    static extern int RegSetValueEx(
        UIntPtr hKey,
        [MarshalAs(UnmanagedType.LPStr)] string lpValueName,
        int Reserved,
        RegistryValueKind dwType,
        [MarshalAs(UnmanagedType.LPStr)] string lpData,
        int cbData);

    /// <summary>
    /// Tells whether RegCreateKeyEx made a new key or opened an existing one; SetStringValue
    /// receives it but does not act on it.
    /// </summary>
    [Flags]
    public enum RegKeyDisposition : uint
    {
        CreatedNew = 0x00000001,
        OpenedExisting = 0x00000002,
    }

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
        out RegKeyDisposition lpdwDisposition);



    [SupportedOSPlatform("windows")]
    public static string ReadString64(UIntPtr aRegHive, string aRegPath, string aValueName)
    {
        return ReadStringFromView(aRegHive, aRegPath, RegSAM.WOW64_64Key, aValueName);
    }

    [SupportedOSPlatform("windows")]
    public static string ReadString32(UIntPtr aRegHive, string aRegPath, string aValueName)
    {
        return ReadStringFromView(aRegHive, aRegPath, RegSAM.WOW64_32Key, aValueName);
    }

    [SupportedOSPlatform("windows")]
    public static string ReadStringFromView(UIntPtr aRegHive, string aRegPath, RegSAM aWow6432Node, string aValueName)
    {
        string strRtn = string.Empty;
        UIntPtr hkey = UIntPtr.Zero;


        try
        {
            // The view flag is OR'ed into the query right, so the same path is read from either
            // the 32-bit or the 64-bit view.
            RegOpenKeyEx(aRegHive, aRegPath, 0, KEY_QUERY_VALUE | (int)aWow6432Node, out hkey);
            object oValue = RegQueryValueEx(hkey, aValueName);
            if (oValue != null)
            {
                // Non-string results are turned into text here; for example, a DWORD value of 5
                // becomes "5".
                strRtn = oValue.ToString();
            }

            return strRtn;
        }
        catch (Exception e)
        {
            // Any exception is written to the console and the empty string is returned, so callers
            // see a failure and an absent value in the same way.
            Console.WriteLine(e.Message);
            return strRtn;
        }
        finally
        {
            // Only a nonzero handle is closed, so a key that was never opened is not passed to
            // RegCloseKey.
            if (UIntPtr.Zero != hkey)
                RegCloseKey(hkey);
        }
    }

    [SupportedOSPlatform("windows")]
    public static bool SetStringValue( UIntPtr aRegHive
                                     , string aRegPath
                                     , RegSAM aWow6432Node
                                     , string aValueName
                                     , string aValue
                                     )
    {
        bool rtn = false;
        UIntPtr hkey = UIntPtr.Zero;
        try
        {
            RegKeyDisposition disposition = RegKeyDisposition.CreatedNew;

            // Creates the key path if it is missing or opens it if it exists, with write rights in
            // the requested view.
            int createResult = RegCreateKeyEx(aRegHive,
                aRegPath,
                0,
                string.Empty,
                0,
                KEY_WRITE | (int)aWow6432Node,
                IntPtr.Zero,
                out hkey,
                out disposition);

            // A nonzero result means there is no usable handle, so the method returns false
            // without trying the write.
            if (createResult != 0)
                return rtn;

            RegistryValueKind valueKind = RegistryValueKind.String;

            rtn = RegSetValueEx(hkey, aValueName, 0, valueKind, aValue, RegistryWOW6432.AnsiByteCount(aValue)) == ERROR_SUCCESS;
            return rtn;
        }
        finally
        {
            if (UIntPtr.Zero != hkey)
                RegCloseKey(hkey);
        }
    }


    /// <summary>
    /// Returns the RegDeleteKeyEx result unchanged: zero on success, otherwise a Win32 error code
    /// such as 5 for access denied, which DeleteStoreKeys checks for. The hkey local only supplies
    /// zero for the reserved parameter.
    /// </summary>
    public static long DeleteKeyForView( UIntPtr aRegHive
                                       , string aRegPath
                                       , RegSAM aWow6432Node
                                       )
    {
        uint hkey = 0;
        return RegDeleteKeyEx( aRegHive
                             , aRegPath
                             , KEY_ALL_ACCESS | (int)aWow6432Node
                             , hkey
                             );
    }




    /// <summary>
    /// Uses the two-call pattern: the first call, with a null buffer, reports the data size in
    /// cbData, and the second fills a buffer of that size. A zero size or a failed second call
    /// gives null, as does any type other than string, DWORD or QWORD. The buffer is freed in
    /// finally on every path.
    /// </summary>
    [SupportedOSPlatform("windows")]
    private static object RegQueryValueEx(UIntPtr hKey, string valueName)
    {
        IntPtr ptrBuf = IntPtr.Zero;

        try
        {
            int cbData = 0;
            RegistryValueKind lpType = RegistryValueKind.Unknown;
            RegQueryValueEx(hKey, valueName, 0, ref lpType, IntPtr.Zero, ref cbData);
            if (cbData == 0)
                return null;
            ptrBuf = Marshal.AllocHGlobal(cbData);

            if (RegQueryValueEx(hKey, valueName, 0, ref lpType, ptrBuf, ref cbData) != 0)
                return null;

            switch (lpType)
            {
                case RegistryValueKind.String:
                    // String data is read as ANSI up to its terminating null.
                    string s = Marshal.PtrToStringAnsi(ptrBuf);
                    return s;
                case RegistryValueKind.DWord:
                    return Marshal.ReadInt32(ptrBuf);
                case RegistryValueKind.QWord:
                    return Marshal.ReadInt64(ptrBuf);
            }
        }
        finally
        {
            if (ptrBuf != IntPtr.Zero)
                Marshal.FreeHGlobal(ptrBuf);
        }
        return null;
    }
}
