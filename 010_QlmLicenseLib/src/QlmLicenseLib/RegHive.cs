/*
 * Holds the hive handles that the `UIntPtr`-based registry helpers in this library receive, one
 * per machine-wide and per-user hive.
 */
using System;

namespace QlmLicenseLib
{
    public static class RegHive
    {
        /// <summary>
        /// Handle for the machine-wide hive; `RegistryLicenseStore` passes it to `bho.yob`,
        /// `bhv.yop` and `bhx.yot`. These are mutable static fields, so a reassignment would change
        /// every later call that reads them.
        /// </summary>
        public static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(2147483650L);

        /// <summary>
        /// Handle for the current user's hive. It is used the same way, for every per-user call
        /// that takes a `UIntPtr` hive.
        /// </summary>
        public static UIntPtr HKEY_CURRENT_USER = new UIntPtr(2147483649L);
    }
}
