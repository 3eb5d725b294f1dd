/*
 * Supplies the local-machine and current-user root handles that the native registry wrappers take
 * as their hive argument.
 */
using System;

namespace QlmLicenseLib
{
    public static class RegHive
    {
        public static nuint HKEY_LOCAL_MACHINE = new UIntPtr( 0x80000002u );
        public static nuint HKEY_CURRENT_USER = new UIntPtr( 0x80000001u );
    }
}
