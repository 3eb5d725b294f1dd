/*
 * Reads, writes and deletes registry data in a chosen 32-bit or 64-bit registry view through
 * direct advapi32 calls. Callers pass a root handle such as those in RegHive and a RegSAM view
 * flag. Each public method ORs that flag into its access mask, does one operation and closes any
 * handle it opened. Reads go through GetRegistryValue, which sizes, fetches and converts the raw
 * value. Writes store ANSI strings whose length comes from AnsiByteCount.
 */
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    internal static class RegistryWOW6432
    {
        [DllImport("Advapi32.dll")]
        static extern uint RegOpenKeyEx(
            UIntPtr hKey,
            string lpSubKey,
            uint ulOptions,
            int samDesired,
            out UIntPtr phkResult);

        [DllImport("advapi32.dll", SetLastError = true)]
        static extern int RegDeleteKeyEx(
            UIntPtr hKey,
            string lpSubKey,
            int samDesired,
            uint Reserved
        );

        [DllImport("Advapi32.dll")]
        static extern uint RegCloseKey(
            UIntPtr hKey);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern uint RegQueryValueEx(UIntPtr hKey, string lpValueName, int lpReserved, ref RegistryValueKind lpType, System.IntPtr lpData, ref int lpcbData);

        [DllImport("advapi32.dll", SetLastError = true)]
        static extern int RegSetValueEx(
           UIntPtr hKey,
           [MarshalAs(UnmanagedType.LPStr)] string lpValueName,
           int Reserved,
           RegistryValueKind dwType,
           [MarshalAs(UnmanagedType.LPStr)] string lpData,
           int cbData
        );


        /// <summary>
        /// Returned by RegCreateKeyEx to say whether the key was newly made or already existed;
        /// Reg64SetString receives it but never inspects it.
        /// </summary>
        [Flags]
        public enum RegistryDispositionValue : uint
        {
            REG_CREATED_NEW_KEY = 0x00000001,
            REG_OPENED_EXISTING_KEY = 0x00000002,
        }



        [DllImport("advapi32.dll")]
        public static extern int RegCreateKeyEx(
            UIntPtr hKey,
            string lpSubKey,
            uint dwReserved,
            string lpClass,
            uint dwOptions,
            int samDesired,
            IntPtr lpSecurityAttributes,
            out UIntPtr phkResult,
            out RegistryDispositionValue lpdwDisposition
        );

        /// <summary>
        /// Read a value in register Key using WOW6432 mode and reading all value
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static string RegGetString64(UIntPtr inHive, string inKeyName, string inPropertyName)
        {
            return Reg64GetString(inHive, inKeyName, RegSAM.WOW64_64Key , inPropertyName);
        }

        /// <summary>
        /// Read a value in register Key using WOW6432 mode and reading all value
        /// </summary>
        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static string RegGetString32(UIntPtr inHive, string inKeyName, string inPropertyName)
        {
            return Reg64GetString(inHive, inKeyName, RegSAM.WOW64_32Key, inPropertyName);
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static string Reg64GetString(UIntPtr inHive, string inKeyName, RegSAM RW3264, string inPropertyName)
        {
            UIntPtr outKey = UIntPtr.Zero;
            string oRet = string.Empty;

            try
            {
                // The view flag is combined with the query right so that the same key path
                // resolves in the requested 32-bit or 64-bit view.
                uint hr = RegOpenKeyEx(inHive, inKeyName, 0, (int)RegSAM.QueryValue | (int)RW3264, out outKey);

                object oValName = GetRegistryValue(outKey, inPropertyName);

                // A missing value, a zero-length value or an unhandled value type yields null, so
                // the caller gets an empty string rather than null.
                if (oValName != null)
                    oRet = oValName.ToString();
            }
            catch (Exception e)
            {
                // Failures are only written to the console, and the method still returns the empty
                // string.
                Console.WriteLine(e.Message);
            }
            finally
            {
                // Closing the key
                if (UIntPtr.Zero != outKey) RegCloseKey(outKey);
            }

            return oRet;
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        public static bool Reg64SetString(UIntPtr inHive, string inKeyName, RegSAM RW3264, string inPropertyName, string value)
        {
            UIntPtr outKey = UIntPtr.Zero;

            bool retVal = false;

            try
            {
                RegistryDispositionValue disposition;

                // KEY_WRITE (0x20006)
                int hr = RegCreateKeyEx(inHive, inKeyName, 0, "", 0, 0x20006 | (int)RW3264, IntPtr.Zero, out outKey, out disposition);

                // Any nonzero Win32 status from opening or creating the key ends the call with
                // false.
                if (0 != hr)
                    return retVal;

                RegistryValueKind valType = RegistryValueKind.String;

                // The name and data are marshaled as ANSI, so cbData must be the ANSI byte length
                // including the terminator; for "abc" that is 4.
                retVal = RegSetValueEx(outKey, inPropertyName, 0, valType, value, AnsiByteCount(value)) == 0;

            }
            finally
            {
                // Closing the key
                if (UIntPtr.Zero != outKey) RegCloseKey(outKey);
            }

            return retVal;
        }


        /// <summary>
        /// Returns the raw Win32 status from RegDeleteKeyEx, widened to long, where 0 means
        /// success.
        /// </summary>
        public static long Reg64DeleteKey(UIntPtr inHive, string inKeyName, RegSAM RW3264)
        {
            uint Reserved = 0;
            // KEY_ALL_ACCESS (0xF003F)
            return RegDeleteKeyEx(inHive, inKeyName, 0xF003F | (int)RW3264, Reserved);
        }

        /// <summary>
        /// Counts the bytes of the string's ANSI form rather than its characters, because one
        /// character may take more than one byte in the active code page. The count includes the
        /// null terminator, so an empty string gives 1.
        /// </summary>
        internal static int AnsiByteCount(string s)
        {
            IntPtr p = Marshal.StringToHGlobalAnsi(s);
            try
            {
                int n = 0;
                while (Marshal.ReadByte(p, n) != 0) n++;
                return n + 1;
            }
            finally
            {
                Marshal.FreeHGlobal(p);
            }
        }

        [System.Runtime.Versioning.SupportedOSPlatform("windows")]
        private static object GetRegistryValue(UIntPtr hKey, string valName)
        {
            RegistryValueKind valType = RegistryValueKind.Unknown;
            int valLen = 0;
            IntPtr pData = IntPtr.Zero;
            object vRet = null;

            try
            {
                // The first call passes no buffer, so it only reports the value's type and its
                // byte size into valLen.
                RegQueryValueEx(hKey, valName, 0, ref valType, IntPtr.Zero, ref valLen);

                // If the first call reports no data, valLen stays 0 and the method returns null
                // without allocating a buffer.
                if (valLen == 0)
                    return null;

                pData = Marshal.AllocHGlobal(valLen);

                // The second call fills a buffer of the size reported by the first call. Any
                // failure here, such as the value growing in between, returns null, and the
                // finally block still frees the buffer.
                if (0u != RegQueryValueEx(hKey, valName, 0, ref valType, pData, ref valLen))
                    return null;

                // Only string, DWORD and QWORD values are converted; any other kind leaves vRet
                // null.
                switch (valType)
                {
                    case RegistryValueKind.String:
                        vRet = Marshal.PtrToStringAnsi(pData);
                        break;
                    case RegistryValueKind.DWord:
                        vRet = Marshal.ReadInt32(pData);
                        break;
                    case RegistryValueKind.QWord:
                        vRet = Marshal.ReadInt64(pData);
                        break;
                }
            }
            finally
            {
                if (pData != IntPtr.Zero)
                    Marshal.FreeHGlobal(pData);
            }

            return vRet;
        }
    }
}
