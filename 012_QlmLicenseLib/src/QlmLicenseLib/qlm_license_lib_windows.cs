using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Runtime.Versioning;

namespace QlmLicenseLib {

    public static class RegHive {
        public static nuint HKEY_LOCAL_MACHINE = (nuint)0x80000002u;
        public static nuint HKEY_CURRENT_USER = (nuint)0x80000001u;
    }
}

internal static class RegistryNative
{
    /// <summary>
    /// The RegOpenKeyEx function opens the specified registry key.
    /// </summary>
    /// <param name="hKey">handle to an open key</param>
    /// <param name="lpSubKey">Pointer to a null-terminated string containing the name of the subkey to open.
    /// If this parameter is <c>null</c> or a pointer to an empty string, the set of registry entries will be attached to the key handle specified by the hKey parameter.</param>
    /// <param name="ulOptions">Specifies the option to apply when opening the key.</param>
    /// <param name="samDesired">A mask that specifies the access rights for the key to be opened.</param>
    /// <param name="phkResult">Pointer to a variable that receives a handle to the opened key. If the key is not one of the predefined registry keys,
    /// call the RegCloseKey function after you have finished using the handle.</param>
    /// <returns>Returns error code</returns>
    [DllImport("Advapi32.dll")]
    private static extern uint RegOpenKeyEx(
                  nuint hKey,
                  string lpSubKey,
                  uint ulOptions,
                  int samDesired,
                  out nuint phkResult);
    /// <summary>
    /// The RegDeleteKeyEx function deletes a subkey and its values from the specified platform-specific view of the registry.
    /// </summary>
    /// <param name="hKey">A handle to an open registry key. The key must have been opened with the KEY_WOW64_32KEY or KEY_WOW64_64KEY access right.</param>
    /// <param name="lpSubKey">Pointer to a null-terminated string specifying the name of the subkey to delete.</param>
    /// <param name="samDesired">The WOW64 registry view. This parameter can be one of the following values.</param>
    /// <param name="Reserved">This parameter is reserved and must be zero.</param>
    /// <returns>If the function succeeds, the return value is 0.
    /// If the function fails, the return value is Error Code.</returns>
    [DllImport("advapi32.dll", SetLastError = true)]
    static extern int RegDeleteKeyEx(
        nuint hKey,
        [MarshalAs(UnmanagedType.LPStr)] string lpSubKey,
        int samDesired,
        uint Reserved);
    /// <summary>
    /// The RegCloseKey function closes a handle to the specified registry key.
    /// </summary>
    /// <param name="hKey">Pointer to an open key</param>
    /// <returns>Returns error code</returns>
    [DllImport("Advapi32.dll")]
    private static extern uint RegCloseKey(nuint hKey);
    /// <summary>
    /// The RegQueryValueEx function retrieves the type and data for the specified value name associated with an open registry key.
    /// </summary>
    /// <param name="hKey">Pointer to an open key</param>
    /// <param name="lpValueName">Pointer to a null-terminated string containing the name of the value to query.or an empty string, the function retrieves the type and data for the key's hKey.</param>
    /// <param name="lpReserved">This parameter is reserved and must be <c>null</c>.</param>
    /// <param name="lpType">Pointer to a variable that receives a code indicating the type of data stored in the specified value.</param>
    /// <param name="lpData">Pointer to a buffer that receives the value's data</param>
    /// <param name="lpcbData">Pointer to a variable that specifies the size of the buffer pointed to by the lpData parameter, in bytes.
    /// When the function returns, this variable contains the size of the data copied to lpData.</param>
    /// <returns>Returns error code</returns>
    [DllImport("advapi32.dll", SetLastError = true)]
    static extern uint RegQueryValueEx(
        nuint hKey,
        string lpValueName,
        int lpReserved,
        ref RegistryValueKind lpType,
        IntPtr lpData,
        ref int lpcbData);
    /// <summary>
    /// The RegSetValueEx function sets the data and type of a specified value under a registry key.
    /// </summary>
    ///  <param name="hKey">Pointer to an open key</param>
    /// <param name="lpValueName">Pointer to a null-terminated string containing the name of the value to set.
    ///If a value with this name is not already present in the key, the function adds it to the key.
    ///If lpValueName is <c>null</c> or an empty string, then the data and type of the keys unnamed value are set.</param>
    ///  <param name="lpReserved">This parameter is reserved and must be <c>null</c>.</param>
    ///  <param name="dwType">Type of data pointed to by the lpData parameter.</param>
    /// <param name="lpData">String value</param>
    /// <param name="cbData">Size of the data</param>
    /// <returns>Returns error code</returns>
    [DllImport("advapi32.dll", SetLastError = true)]
    static extern int RegSetValueEx(
        nuint hKey,
        [MarshalAs(UnmanagedType.LPStr)] string lpValueName,
        int lpReserved,
        RegistryValueKind dwType,
        [MarshalAs(UnmanagedType.LPStr)] string lpData,
        int cbData);
    /// <summary>
    /// The RegCreateKeyEx function creates the specified registry key.
    /// If the key already exists, the function opens it.
    /// Note that key names are not case sensitive.
    /// </summary>
    /// <param name="hKey">handle to an open key or one of the predefined reserved handle values</param>
    /// <param name="lpSubKey">pointer to a null-terminated string containing the name of the key this function creates or opens
    /// This key must be a subkey of the key identified by the hKey parameter.
    /// </param>
    /// <param name="Reserved">This parameter is reserved and must be zero.</param>
    /// <param name="lpClass">Pointer to a null-terminated string containing the class (object type) of this key.</param>
    /// <param name="dwOptions">default:0</param>
    /// <param name="samDesired">A mask that specifies the access rights for the key.</param>
    /// <param name="lpSecurityAttributes">Pointer to a SECURITY_ATTRIBUTES structure that determines whether the returned handle can be inherited by child processes.</param>
    ///  <param name="phkResult">Pointer to a variable that receives a handle to the opened or created key.</param>
    ///  <param name="lpdwDisposition">Pointer to a variable that receives one of the following disposition values.</param>
    ///  <returns>If the function succeeds, the return value is ERROR_SUCCESS.
    /// If the function fails, the return value is a nonzero error code defined in Winerror.h.
    /// You can use the FormatMessage function with the FORMAT_MESSAGE_FROM_SYSTEM flag to get a generic description of the error.</returns>
    [DllImport("advapi32.dll")]
    public static extern int RegCreateKeyEx(
        nuint hKey,
        string lpSubKey,
        uint Reserved,
        string lpClass,
        uint dwOptions,
        int samDesired,
        nint lpSecurityAttributes,
        out nuint phkResult,
        out KeyDisposition lpdwDisposition);

    /// <summary>
    /// Reads a string value from the 64-bit view of the registry.
    /// </summary>
    /// <param name="hive">Hive</param>
    /// <param name="subKey">Key</param>
    /// <param name="valueName">Value name</param>
    /// <returns>The value as text, or an empty string if it could not be read.</returns>
    [SupportedOSPlatform("windows")]
    public static string ReadStringFrom64BitView(nuint hive, string subKey, string valueName)
    {
        // The request is forced into the 64-bit view, so a 32-bit process reads the same keys that
        // a 64-bit process would see.
        return RegistryNative.ReadStringValue(hive, subKey, QlmLicenseLib.RegSAM.WOW64_64Key, valueName);
    }
    /// <summary>
    /// Reads a string value from the 32-bit view of the registry.
    /// </summary>
    /// <param name="hive">Hive</param>
    /// <param name="subKey">Key</param>
    /// <param name="valueName">Value name</param>
    /// <returns>The value as text, or an empty string if it could not be read.</returns>
    [SupportedOSPlatform("windows")]
    public static string ReadStringFrom32BitView(nuint hive, string subKey, string valueName)
    {
        // The request is forced into the 32-bit view, which is where redirected keys written by
        // 32-bit processes are stored.
        return RegistryNative.ReadStringValue(hive, subKey, QlmLicenseLib.RegSAM.WOW64_32Key, valueName);
    }
    /// <summary>
    /// Reads a value from a registry key and returns it as text.
    /// </summary>
    /// <param name="hive">hive</param>
    /// <param name="subKey">key (not including the hive)</param>
    /// <param name="sam">reg sam</param>
    /// <param name="valueName">value name</param>
    /// <returns>The value as text if it exists, otherwise an empty string.</returns>
    [SupportedOSPlatform("windows")]
    public static string ReadStringValue(nuint hive, string subKey, QlmLicenseLib.RegSAM sam, string valueName)
    {
        string result = string.Empty;
        nuint key = new UIntPtr(0);
        try
        {
            // open the key with query access
            uint openResult = RegistryNative.RegOpenKeyEx(hive, subKey, 0, 0x0001 | (int)sam, out key);
            // if call is successful (ERROR_SUCCESS)
            object value = null;
            bool found = false;
            // A nonzero result means the key could not be opened, for example because it is
            // missing or access is denied. In that case the result stays empty and no exception is
            // raised.
            if (openResult == 0)
            {
                value = RegistryNative.ReadValue(key, valueName);
                // A null from ReadValue covers a missing value, a zero-length value and an
                // unsupported kind alike. Callers cannot tell these cases apart.
                found = value != null;
            }
            if (found)
            {
                result = SelfHolder0302.ToText(value);
            }
            return result;
        }
        catch (Exception err)
        {
            SelfHolder0332.Write(ExceptionFormatter.Format(err));
        }
        finally
        {
            // The key is closed only if it was actually opened. When the open fails, key stays
            // zero and no handle exists to release.
            if (!(new UIntPtr(0) == key))
            {
                RegistryNative.RegCloseKey(key);
            }
        }
        return result;
    }

    /// <summary>
    /// Set key in registry
    /// </summary>
    /// <param name="hive">hive</param>
    /// <param name="subKey">path</param>
    /// <param name="sam">reg sam</param>
    /// <param name="valueName">value in registry</param>
    /// <param name="value">value to set</param>
    [SupportedOSPlatform("windows")]
    public static bool WriteStringValue(nuint hive, string subKey, QlmLicenseLib.RegSAM sam, string valueName, string value)
    {
        // This is only an initial value. RegCreateKeyEx overwrites it through its out parameter.
        KeyDisposition disposition = KeyDisposition.Created; // CREATED or OPENED value for Disposition

        bool success = false;
        nuint key = new UIntPtr(0);
        try
        {
            // pass Reg path, etc to create key; if succesfull return is 0
            int createResult = RegistryNative.RegCreateKeyEx(hive, subKey, 0, string.Empty, 0, 0x00020006 | (int)sam, System.IntPtr.Zero, out key, out disposition);

            RegistryValueKind kind;
            int setResult;

            // if create key in registry is successful, set key with value
            if (createResult == 0)
            {
                kind = RegistryValueKind.String;
                // The value is stored as a string kind. The byte count passed is the size of the
                // ANSI form of value including its terminator, so a null value throws here before
                // the call is made.
                setResult = RegistryNative.RegSetValueEx(key, valueName, 0, kind, value, AnsiByteCount(value));
                if (setResult == 0)
                {
                    success = true;
                }
            }
        }
        finally
        {
            if (!(new UIntPtr(0) == key))
            {
                RegistryNative.RegCloseKey(key);
            }
        }
        // Returns true only when the key was created or opened and the value was then set, both
        // with result code 0.
        return success;
    }

    /// <summary>
    /// Returns the size in bytes of the ANSI form of a string, including the terminating zero.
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
    /// Disposition of a key created or opened in the registry
    /// </summary>
    [Flags]
    public enum KeyDisposition : uint
    {
        /// <summary>
        /// Key has been created
        /// </summary>
        Created = 0x00000001,
        /// <summary>
        /// Key has been opened not created
        /// </summary>
        Opened = 0x00000002
    }

    /// <summary>
    /// Deletes a registry key in the given registry view.
    /// </summary>
    /// <param name="hive">Hive</param>
    /// <param name="subKey">Key (not including hive)</param>
    /// <param name="sam">Reg Sam</param>
    /// <returns>The error code of the call.</returns>
    public static long OpenKeyForAllAccess(nuint hive,
                                 string subKey,
                                 QlmLicenseLib.RegSAM sam)
    {
        UInt32 reserved = 0;
        // The access bits are combined with the view flag and passed as samDesired. The Win32
        // error code is returned unchanged, where 0 means the key was deleted.
        int result = RegistryNative.RegDeleteKeyEx(hive, subKey, (int)0xF003F | (int)sam, reserved);
        return result;
    }
    /// <summary>
    /// Reads the data of a value under an open registry key.
    /// </summary>
    /// <param name="key">Handle of the open key</param>
    /// <param name="valueName">Value name</param>
    /// <returns>The string, DWORD or QWORD data, or <c>null</c>.</returns>
    [SupportedOSPlatform("windows")]
    private static Object ReadValue(nuint key, string valueName)
    {
        RegistryValueKind kind = RegistryValueKind.Unknown;
        uint queryResult = 0;
        bool isEmpty = false;
        IntPtr buffer = IntPtr.Zero;
        int size = 0;
        try
        {
            // The first query passes no buffer, so it only reports the data size in bytes. A size
            // of zero is treated as "nothing to read" and ends the method with null before
            // anything is allocated.
            queryResult = RegistryNative.RegQueryValueEx(key, valueName, 0, ref kind, System.IntPtr.Zero, ref size);
            isEmpty = size == 0;
            if (isEmpty)
            {
                return null;
            }
            else
            {
                // The buffer is sized from the first query. The second query writes into it and
                // updates size to the number of bytes actually copied.
                buffer = Marshal.AllocHGlobal(size);
                queryResult = RegistryNative.RegQueryValueEx(key, valueName, 0, ref kind, buffer, ref size);
            }
            if (queryResult == 0)
            {
                // Only string, DWORD and QWORD data are converted. Any other kind falls through to
                // the final null, and ReadStringValue turns that null into an empty string.
                switch (kind)
                {
                    case RegistryValueKind.String:
                        // The string data is read as ANSI up to the first zero byte.
                        return Marshal.PtrToStringAnsi(buffer);
                    case RegistryValueKind.DWord:
                        return Marshal.ReadInt32(buffer);
                    case RegistryValueKind.QWord:
                        return Marshal.ReadInt64(buffer);
                }
            }
        }
        finally
        {
            // The buffer is freed whether the method returns early, returns converted data or
            // throws. Copies made by PtrToStringAnsi and the ReadInt calls do not depend on the
            // buffer afterwards.
            if (!(IntPtr.Zero == buffer))
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
        return null;
    }
}
