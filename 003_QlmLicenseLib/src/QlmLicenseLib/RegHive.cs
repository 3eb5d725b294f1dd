/*
 * Supplies hive handles as UIntPtr values for the native registry calls that take a hive.
 */
using System;
using System.Runtime.Versioning;
using Microsoft.Win32;

namespace QlmLicenseLib
{
    public static class RegHive
    {
        /// <summary>
        /// Not readonly, so any caller can reassign these handles.
        /// </summary>
        public static UIntPtr HKEY_LOCAL_MACHINE = new UIntPtr(0x80000002u);
        public static UIntPtr HKEY_CURRENT_USER = new UIntPtr(0x80000001u);
    }
}
