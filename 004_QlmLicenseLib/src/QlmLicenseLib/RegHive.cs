/*
 * Predefined Win32 root key handles, passed as the hive argument to the registry helpers.
 */
using System;

namespace QlmLicenseLib
{
    public static class RegHive
    {
        public static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);
        public static UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001u);
    }
}
