/*
 * Reads and writes registry values through direct advapi32 calls, so the caller's RegSAM flag
 * picks the registry view a key is opened in. Reads open the key for querying, then RegGetValue
 * sizes and fills an unmanaged buffer and turns string, DWORD and QWORD data into managed objects.
 * Writes create or open the key, then store the text as an ANSI string value. Each routine closes
 * the key handle it opened in a finally block.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Microsoft.Win32;

namespace QlmLicenseLib
{
    internal static class RegistryApi
    {
        [DllImport("Advapi32.dll")]
        static extern uint RegOpenKeyEx(UIntPtr hKey, string subKey, uint ulOptions, int samDesired, out UIntPtr hkResult);
        [DllImport("advapi32.dll", SetLastError = true)]
        static extern int RegDeleteKeyEx(UIntPtr hKey, string subKey, int samDesired, uint reserved);
        [DllImport("Advapi32.dll")]
        static extern uint RegCloseKey(UIntPtr hKey);
        [DllImport("advapi32.dll", SetLastError = true)]
        static extern uint RegQueryValueEx(UIntPtr hKey, string lpValueName, int lpReserved, ref RegistryValueKind lpType, IntPtr lpData, ref int lpcbData);
        [DllImport("advapi32.dll", SetLastError = true)]
        static extern int RegSetValueEx(UIntPtr hKey, [MarshalAs(UnmanagedType.LPStr)] string lpValueName, int Reserved, RegistryValueKind dwType, [MarshalAs(UnmanagedType.LPStr)] string lpData, int cbData);
        [DllImport("advapi32.dll", EntryPoint = "RegCreateKeyEx")]
        public static extern int CreateKeyEx(UIntPtr hKey, string lpSubKey, uint Reserved, string lpClass, uint dwOptions, int samDesired, IntPtr lpSecurityAttributes, out UIntPtr phkResult, out RegistryKeyDisposition lpdwDisposition);

        /// <summary>
        /// Outcome reported by CreateKeyEx through its last out parameter, telling whether the key
        /// was newly made or already existed.
        /// </summary>
        [Flags]
        public enum RegistryKeyDisposition : uint
        {
            CreatedNewKey = 0x00000001,
            OpenedExistingKey = 0x00000002
        }



        /// <summary>
        /// Reads the value from the view chosen by RegSAM.WOW64_64Key; ReadString32 does the same
        /// with WOW64_32Key.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public static string ReadString64(UIntPtr rootKey, string keyPath, string valueName)
        {
            return ReadStringValue(rootKey, keyPath, RegSAM.WOW64_64Key, valueName);
        }

        [SupportedOSPlatform("windows")]
        public static string ReadString32(UIntPtr rootKey, string keyPath, string valueName)
        {
            return ReadStringValue(rootKey, keyPath, RegSAM.WOW64_32Key, valueName);
        }

        /// <summary>
        /// Returns string.Empty when the value is missing or of an unsupported type, or when any
        /// exception occurs; exceptions are logged rather than thrown.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public static string ReadStringValue(UIntPtr rootKey, string keyPath, RegSAM regFlag, string valueName)
        {
            string value = string.Empty;
            UIntPtr keyHandle = UIntPtr.Zero;

            try
            {
                // The access mask joins query permission with regFlag, so one call both grants
                // reading and selects the view.
                uint result = RegOpenKeyEx((UIntPtr)(rootKey), keyPath, 0, (int)(RegSAM.Query_Value) | (int)(regFlag), out keyHandle);

                object ob = RegGetValue(keyHandle, valueName);
                // DWORD and QWORD results arrive as boxed numbers and are turned into text here
                // too, so a DWORD of 5 comes back as "5" if NullToStr formats it that way.
                if (ob != null)
                    value = StringUtils.NullToStr(ob);


            }
            catch (Exception ex)
            {
                TextLogger.TextError(StringUtils.GetExceptionStr(ex));
            }
            finally
            {
                // Closing only a non-zero handle keeps a failed open from passing an empty handle
                // to RegCloseKey.
                if ((UIntPtr.Zero != keyHandle))
                {
                    RegCloseKey((UIntPtr)(keyHandle));
                }
            }



            return value;
        }


        /// <summary>
        /// Unlike the reader, this has no catch, so exceptions reach the caller; the finally block
        /// still closes the handle.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public static bool WriteStringValue(UIntPtr rootKey, string keyPath, RegSAM regFlag, string valueName, string value)
        {
            bool ret = false;
            UIntPtr keyHandle = UIntPtr.Zero;

            try
            {
                RegistryKeyDisposition option = RegistryKeyDisposition.CreatedNewKey;
                // Creates the key if absent or opens it if present; the fixed mask 0x20006 is
                // combined with regFlag to select the view.
                int result = CreateKeyEx((UIntPtr)(rootKey), keyPath, 0, string.Empty, 0, 0x20006 | (int)(regFlag), IntPtr.Zero, out keyHandle, out option);
                if (result != (int)(DLLError.ERROR_SUCCESS))
                {
                    return ret;
                }


                RegistryValueKind dataType = RegistryValueKind.String;

                // The string is marshalled as ANSI and stored with type String; the byte count
                // passed is whatever StringUtils.StrCharCount returns for value.
                ret = (RegSetValueEx((UIntPtr)(keyHandle), valueName, 0, dataType, value, StringUtils.StrCharCount(value)) == (int)(DLLError.ERROR_SUCCESS));

            }
            finally
            {
                if ((UIntPtr.Zero != keyHandle))
                {
                    RegCloseKey((UIntPtr)(keyHandle));
                }
            }





            return ret;
        }


        /// <summary>
        /// Despite its name, this calls RegDeleteKeyEx on keyPath under rootKey and returns the raw
        /// Win32 status, where zero means success.
        /// </summary>
        public static long OpenKeyAllAccess(UIntPtr rootKey, string keyPath, RegSAM regFlag)
        {
            uint reserved = 0;
            long iRet = RegDeleteKeyEx((UIntPtr)(rootKey), keyPath, (int)(RegSAM.AllAccess) | (int)(regFlag), reserved);

            return iRet;
        }


        /// <summary>
        /// Uses the usual two-call pattern: the first query only learns the data size, and the
        /// second fills a buffer of that size.
        /// </summary>
        [SupportedOSPlatform("windows")]
        static object RegGetValue(UIntPtr keyHandle, string valueName)
        {
            RegistryValueKind valueType = new RegistryValueKind();
            IntPtr valueData = IntPtr.Zero;

            try
            {
                int valueSize = 0;
                valueType = RegistryValueKind.Unknown;
                // The return code is ignored here; only valueSize matters, and it stays 0 when
                // nothing can be read.
                RegQueryValueEx((UIntPtr)(keyHandle), valueName, 0, ref valueType, IntPtr.Zero, ref valueSize);

                if (valueSize == 0)
                    return null;

                // For a DWORD the first call sets valueSize to 4, so 4 bytes are allocated; a
                // QWORD gets 8.
                valueData = Marshal.AllocHGlobal(valueSize);
                uint result = RegQueryValueEx((UIntPtr)(keyHandle), valueName, 0, ref valueType, valueData, ref valueSize);
                if (result != (uint)(DLLError.ERROR_SUCCESS))
                {
                    return null;
                }

                switch (valueType)
                {
                    case RegistryValueKind.String:
                        {
                            // The default DllImport character set binds the ANSI query, so
                            // PtrToStringAnsi reads up to the terminating null.
                            return Marshal.PtrToStringAnsi(valueData);
                        }

                    case RegistryValueKind.DWord:
                        return Marshal.ReadInt32(valueData);
                    case RegistryValueKind.QWord:
                        return Marshal.ReadInt64(valueData);


                    // Other types, such as multi-string or binary data, yield null, and the caller
                    // then returns an empty string.
                    default:
                        return null;
                }
            }
            finally
            {
                // Frees the unmanaged buffer on every path, including the early returns inside the
                // try.
                if (IntPtr.Zero != valueData)
                {
                    Marshal.FreeHGlobal(valueData);
                }
            }

        }



    }

}
