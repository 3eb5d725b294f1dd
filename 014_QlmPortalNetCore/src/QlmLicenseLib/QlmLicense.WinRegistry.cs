/*
 * Stores, reads and deletes a product's license key string in the Windows registry under
 * HKEY_CURRENT_USER, HKEY_LOCAL_MACHINE or both. Every public method first builds the same key
 * path from a base path (the QlmLicense .NET path or a caller override), the product name and
 * QlmLicense.REG_KEY_STORE_KEY. It then works through two access layers: IsRegistryKey over
 * Microsoft.Win32 hive objects, and RegistryValueAccess, which takes RegHive values, native hive
 * handles and RegSAM view flags. Writes and deletes pick their steps by the process bitness, read
 * from IntPtr.Size. Reads walk a fixed order of levels and 32/64-bit views and stop at the first
 * non-empty value. Failures are logged through LogEvent and either collected in an out error
 * string or swallowed.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Reflection.Emit;
using System.Security;
using System.Security.Principal;
using System.Runtime.Versioning;

using Microsoft.Win32;

namespace QlmLicenseLib
{
    /// <summary>
    /// All members are static, so the class is only a namespace for registry helpers, and the
    /// attribute marks every member as Windows-only for the platform compatibility analyzer.
    /// </summary>
    [SupportedOSPlatform("windows")]
    internal class RegistryLicenseStore
    {
        const string REG_KEY_REGISTRY_STORE = "IsRegistryStore";

        const string REG_KEY_CLASSES = @"Software\Classes\CLSID";

        const string REG_KEY_ELEVATION = "Elevation";

        const int REG_RETRY_COUNT = 5;

        /// <summary>
        /// Native handle of HKEY_LOCAL_MACHINE
        /// </summary>
        public static nuint LocalMachineHandle = new UIntPtr(0x80000002u);

        /// <summary>
        /// Native handle of HKEY_CURRENT_USER
        /// </summary>
        public static nuint CurrentUserHandle = new UIntPtr(0x80000001u);

        /// <summary>
        /// Stores the license key data for the specified product key name at the user level (HKEY_CURRENT_USER)
        /// and/or the machine level (HKEY_LOCAL_MACHINE).
        /// <para>
        /// In a 64-bit process the data can also be written through the native registry API.
        /// In a 32-bit process the data is additionally written through the 32-bit registry view.
        /// </para>
        /// </summary>
        /// <param name="name">The registry key name which usually derives from the product key</param>
        /// <param name="data">The data to insert into the registry entry</param>
        /// <param name="options">The registry entry selection option</param>
        /// <param name="write32BitEntries">Should the additional entries be written in a 64-bit process</param>
        /// <param name="overrideKeyStoreRegistry">Override the key location in the registry - see QlmLicense.KeyStoreRegistry</param>
        /// <returns>True - if the data was stored successfully at either level, otherwise false</returns>
        public static bool SaveLicenseKeys(string name, string data, EStoreKeysOptions options, bool write32BitEntries, string overrideKeyStoreRegistry,  out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            // The out flags start false, so a level that the options do not select reports false,
            // and the return value is the OR of the two flags.
            userLevelResult = false;
            machineLevelResult = false;
            errorMessage = string.Empty;

            string prodKeyPath;

            // A null or empty override falls back to the built-in .NET path. For example, an
            // override of Software\X and a name of ABC give Software\X\ABC before the store key
            // name is appended.
            if (string.IsNullOrEmpty(overrideKeyStoreRegistry))
            {
                prodKeyPath = Path.Combine(QlmLicense.REG_PATH_DOT_NET, name);
            }
            else
            {
                prodKeyPath = Path.Combine(overrideKeyStoreRegistry, name);
            }
            
            // Path.Combine on Windows joins the parts with backslashes, which matches registry
            // path syntax. A name that starts with a backslash would make Combine discard the base
            // path.
            prodKeyPath = Path.Combine(prodKeyPath, QlmLicense.REG_KEY_STORE_KEY);

            // The options are treated as bit flags, so User and Machine can both be set, and each
            // level runs in its own independent block.
            if ((options & EStoreKeysOptions.User) == EStoreKeysOptions.User)
            {
                // write to local user portion of the registry

                try
                {
                    // The first write goes through the managed hive object. A false result is only
                    // logged and does not stop the native write below, so either write alone can
                    // set userLevelResult.
                    if (IsRegistryKey.SetValue(Registry.CurrentUser, prodKeyPath, string.Empty, data))
                    {
                        // OR-ing with true simply sets the flag, and once set it stays true
                        // through later failed writes in this block, unless the outer catch below
                        // resets it.
                        userLevelResult |= true;
                    }
                    else
                    {
                        LogEvent("Registry entry is null", prodKeyPath, overrideKeyStoreRegistry, 672);
                    }

                    Registry.CurrentUser.OpenSubKey(prodKeyPath);

                    // Process bitness decides the second write. A 64-bit process does it only when
                    // write32BitEntries is set, and a 32-bit process always does it.
                    if (Is64BitProcess())
                    {
                        if (write32BitEntries)
                        {
                            #region Also write 32-bit

                            string prodKeyPath32;

                            // With an override, any occurrence of REG_PATH_DOT_NET inside the
                            // built path is replaced by REG_PATH_WOW6432. Without one, the path is
                            // used unchanged.
                            if (!string.IsNullOrEmpty(overrideKeyStoreRegistry))
                            {
                                prodKeyPath32 = prodKeyPath.Replace(QlmLicense.REG_PATH_DOT_NET, QlmLicense.REG_PATH_WOW6432);
                            }
                            else
                            {
                                prodKeyPath32 = prodKeyPath;
                            }

                            // The second write goes through the native accessor with the
                            // RegSAM.Read64 flag against HKEY_CURRENT_USER, using the same empty
                            // value name and data as the managed write.
                            if (RegistryValueAccess.SetValue(RegHive.HKEY_CURRENT_USER, prodKeyPath32, RegSAM.Read64, string.Empty, data))
                            {
                                userLevelResult |= true;
                            }
                            else
                            {
                                // errorMessage accumulates text across every failure in this
                                // method, one line per failed native write, and the same
                                // accumulated text is logged.
                                errorMessage += string.Format("Write1* Failed:{0} * data:{1}\n", prodKeyPath32, data);
                                LogEvent(errorMessage, prodKeyPath32, overrideKeyStoreRegistry, 60);
                            }
                            
                            #endregion
                        }
                    }
                    else
                    {
                        // This inner try keeps an exception from the native write from reaching
                        // the outer catch, so here an exception is logged but does not clear a
                        // flag already set by the managed write.
                        try
                        {
                            if (RegistryValueAccess.SetValue(RegHive.HKEY_CURRENT_USER, prodKeyPath, RegSAM.Read32, string.Empty, data))
                            {
                                userLevelResult |= true;
                            }
                            else
                            {
                                LogEvent("RegistryStore registry files",  prodKeyPath, overrideKeyStoreRegistry, 61);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogEvent(string.Format("RegistryKey SetValueAndConfirm (User) set exception {0}", ex.Message), prodKeyPath, overrideKeyStoreRegistry, 1133);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception that escapes to this point, for example from the managed write
                    // or the 64-bit native write, clears userLevelResult even if an earlier write
                    // in the block succeeded.
                    errorMessage += string.Format("RegistryStore.SetProductEntry (User) set exception {0}", ex.Message);

                    #region HKCU catches

                    LogEvent(errorMessage, prodKeyPath, overrideKeyStoreRegistry, 635);
                    userLevelResult = false;

                    #endregion
                }
               
            }

            // The machine block mirrors the user block step for step, but against
            // HKEY_LOCAL_MACHINE and the machineLevelResult flag.
            if ((options & EStoreKeysOptions.Machine) == EStoreKeysOptions.Machine)
            {
                // write to local machine portion of the registry

                try
                {
                    // Writing under HKEY_LOCAL_MACHINE normally needs elevated rights. If this
                    // throws, the outer catch records the failure and the method continues to its
                    // return.
                    if (IsRegistryKey.SetValue(Registry.LocalMachine, prodKeyPath, string.Empty, data))
                    {
                        machineLevelResult |= true;
                    }
                    else
                    {
                        LogEvent("Registry setValue is null", prodKeyPath, overrideKeyStoreRegistry, 62);
                    }

                    if (Is64BitProcess())
                    {
                        if (write32BitEntries)
                        {
                            #region Also write 32-bit

                            string prodKeyPath32;

                            if (!string.IsNullOrEmpty(overrideKeyStoreRegistry))
                            {
                                prodKeyPath32 = prodKeyPath.Replace(QlmLicense.REG_PATH_DOT_NET, QlmLicense.REG_PATH_WOW6432);
                            }
                            else
                            {
                                prodKeyPath32 = prodKeyPath;
                            }

                            if (RegistryValueAccess.SetValue(RegHive.HKEY_LOCAL_MACHINE, prodKeyPath32, RegSAM.Read64, string.Empty, data))
                            {
                                machineLevelResult |= true;
                            }
                            else
                            {
                                errorMessage += string.Format("RegistryKey write confirm32bit failed! key path {0}, data {1}", prodKeyPath, data);
                                LogEvent(errorMessage, prodKeyPath32, overrideKeyStoreRegistry, 63);
                            }

                            #endregion
                        }
                    }
                    else
                    {
                        try
                        {
                            // In a 32-bit process the native machine-level write uses
                            // RegSAM.Read32, wrapped in its own try so a failure only logs.
                            if (RegistryValueAccess.SetValue(RegHive.HKEY_LOCAL_MACHINE, prodKeyPath, RegSAM.Read32, string.Empty, data))
                            {
                                machineLevelResult |= true;
                            }
                            else
                            {
                                LogEvent(@"RegistryStore registry files", prodKeyPath, overrideKeyStoreRegistry, 65);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogEvent(string.Format("RegistryKey SetValueAndConfirm (Machine) exception {0}", ex.Message), prodKeyPath, overrideKeyStoreRegistry, 1134);
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorMessage += string.Format("RegistryStore.SetProductEntry (Machine) set exception {0}", ex.Message);
                    #region HKLM catches

                    LogEvent(errorMessage, prodKeyPath, overrideKeyStoreRegistry, 66);
                    // As in the user block, an escaped exception forces the machine flag back to
                    // false regardless of earlier success.
                    machineLevelResult = false;

                    #endregion
                }
            }

            // The non-short-circuit OR has both out flags already assigned. For example, user true
            // and machine false return true, and both false return false.
            return userLevelResult | machineLevelResult;

        }

        /// <summary>
        /// Stores the license key data for the specified product key name at the user level (HKEY_CURRENT_USER)
        /// and/or the machine level (HKEY_LOCAL_MACHINE), both through the .NET registry classes and the native registry API.
        /// </summary>
        /// <param name="name">The registry key name which usually derives from the product key</param>
        /// <param name="data">The data to insert into the registry entry</param>
        /// <param name="options">The registry entry selection option</param>
        /// <param name="overrideKeyStoreRegistry">Override the key location in the registry - see QlmLicense.KeyStoreRegistry</param>
        /// <returns>False if writing at a selected level threw an exception, otherwise true</returns>
        public static bool SaveLicenseKeysQuick(string name, string data, EStoreKeysOptions options, string overrideKeyStoreRegistry, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            // Unlike SaveLicenseKeys, the flags and the result start true and only an exception
            // turns them false. A level the options do not select therefore reports true.
            bool result = true;
            userLevelResult = true;
            machineLevelResult = true;
            errorMessage = string.Empty;


            string prodKeyPath;
            if (string.IsNullOrEmpty(overrideKeyStoreRegistry))
            {
                prodKeyPath = Path.Combine(QlmLicense.REG_PATH_DOT_NET, name);
            }
            else
            {
                prodKeyPath = Path.Combine(overrideKeyStoreRegistry, name);
            }

            prodKeyPath = Path.Combine(prodKeyPath, QlmLicense.REG_KEY_STORE_KEY);

            if ((options & EStoreKeysOptions.User) == EStoreKeysOptions.User)
            {
                // write to local user portion of the registry

                try
                {
                    // The boolean results of both writes are ignored, so a write that returns
                    // false without throwing still counts as success.
                    IsRegistryKey.SetValue(Registry.CurrentUser, prodKeyPath, string.Empty, data);

                    // The native write always uses RegSAM.Read64, whatever the process bitness,
                    // and no separate 32-bit path is derived.
                    RegistryValueAccess.SetValue(RegHive.HKEY_CURRENT_USER, prodKeyPath, RegSAM.Read64, string.Empty, data);
                }
                catch (Exception)
                {
                    // The user-level message carries no exception text, while the machine-level
                    // one below includes ex.Message.
                    errorMessage += string.Format("RegistryStore.SetProductEntry (User) set exception");

                    #region HKCU catches

                    result = false;
                    userLevelResult = false;

                    #endregion
                }

            }

            // The machine block has the same two writes against HKEY_LOCAL_MACHINE, and an
            // exception from either clears both result and machineLevelResult.
            if ((options & EStoreKeysOptions.Machine) == EStoreKeysOptions.Machine)
            {
                // write to local machine portion of the registry

                try
                {
                    IsRegistryKey.SetValue(Registry.LocalMachine, prodKeyPath, string.Empty, data);

                    RegistryValueAccess.SetValue(RegHive.HKEY_LOCAL_MACHINE, prodKeyPath, RegSAM.Read64, string.Empty, data);
                }
                catch (Exception ex)
                {
                    errorMessage += string.Format("RegistryStore.SetProductEntry (Machine) set exception {0}", ex.Message);
                    #region HKLM catches

                    result = false;
                    machineLevelResult = false;

                    #endregion
                }
            }

            // The result is true unless at least one selected level threw during its writes.
            return result;

        }


        /// <summary>
        /// Retrieve the stored license key string for the specified product key name, looking at the user level first.
        /// </summary>
        /// <param name="name">The product key name</param>
        /// <param name="overrideKeyStoreRegistry">Override the key location in the registry - see QlmLicense.KeyStoreRegistry</param>
        /// <returns>The license key string stored in the registry, empty if not found</returns>
        public static string ReadLicenseKey(string name, string overrideKeyStoreRegistry)
        {
            // Passing false makes the search start at the user level.
            return ReadLicenseKeyWithPreference(name, false, overrideKeyStoreRegistry);
        }

        /// <summary>
        /// Retrieve the stored license key string for the specified product key name.
        /// The preferred level is searched first, then the other level, each in the default and in the other registry view.
        /// </summary>
        /// <param name="name">The product key name</param>
        /// <param name="favorMachineLevelLicenseKey">Look at the machine level first</param>
        /// <param name="overrideKeyStoreRegistry">Override the key location in the registry - see QlmLicense.KeyStoreRegistry</param>
        /// <returns>The license key string stored in the registry, empty if not found</returns>
        public static string ReadLicenseKeyWithPreference(string name, bool favorMachineLevelLicenseKey, string overrideKeyStoreRegistry)
        {
            // First attempt to get a key at the machine or user level
            string currentKey = string.Empty;

            // The whole search sits in one try, so an exception at any step, including a null name
            // rejected by Path.Combine, skips the remaining lookups and keeps whatever currentKey
            // held at that point.
            try
            {
                string prodKeyPath = string.Empty;

                if (string.IsNullOrEmpty(overrideKeyStoreRegistry))
                {
                    prodKeyPath = Path.Combine(QlmLicense.REG_PATH_DOT_NET, name);
                }
                else
                {
                    prodKeyPath = Path.Combine(overrideKeyStoreRegistry, name);
                }
                
                prodKeyPath = Path.Combine(prodKeyPath, QlmLicense.REG_KEY_STORE_KEY);

                // In machine-first order the lookups are HKLM through the managed hive, HKLM in
                // the other registry view, then HKCU managed, then HKCU in the other view. The
                // search stops at the first non-empty value.
                if (favorMachineLevelLicenseKey)
                {
                    currentKey = IsRegistryKey.GetStringValue(Registry.LocalMachine, prodKeyPath, string.Empty);
                    if (string.IsNullOrEmpty(currentKey))
                    {
                        LogEvent("Could not find key in HKEY_LOCAL_MACHINE", prodKeyPath, overrideKeyStoreRegistry, 6);

                        // The other view is picked by bitness: a 32-bit process reads the 64-bit
                        // view, and a 64-bit process reads the 32-bit view.
                        if (Is32BitProcess())
                        {
                            LogEvent("Retrieving from 64-bit registry view...", prodKeyPath, overrideKeyStoreRegistry, 141);
                            currentKey = ReadLicenseKey64(name, true, overrideKeyStoreRegistry);
                        }
                        else
                        {
                            LogEvent("Retrieving from 32-bit registry view...", prodKeyPath, overrideKeyStoreRegistry, 641);
                            currentKey = ReadLicenseKey32(name, true, overrideKeyStoreRegistry);
                        }

                        // The user level is tried only after both machine-level lookups came back
                        // null or empty.
                        if (String.IsNullOrEmpty(currentKey))
                        {
                            //Retry on user level
                            currentKey = IsRegistryKey.GetStringValue(Registry.CurrentUser, prodKeyPath, string.Empty);
                            if (string.IsNullOrEmpty(currentKey))
                            {
                                LogEvent("Could not find key in HKEY_CURRENT_USER", prodKeyPath, overrideKeyStoreRegistry, 271);

                                if (Is32BitProcess())
                                {
                                    LogEvent("Retrieving from 64-bit registry view...", prodKeyPath, overrideKeyStoreRegistry, 148);
                                    currentKey = ReadLicenseKey64(name, false, overrideKeyStoreRegistry);
                                }
                                else
                                {
                                    LogEvent("Retrieving from 32-bit registry view...", prodKeyPath, overrideKeyStoreRegistry, 641);
                                    currentKey = ReadLicenseKey32(name, false, overrideKeyStoreRegistry);
                                }
                            }
                            else
                            {
                                LogEvent("Retrieved from HKEY_CURRENT_USER", prodKeyPath, overrideKeyStoreRegistry, 25);
                            }
                        }
                    }
                    else
                    {
                        LogEvent("Retrieved from HKEY_LOCAL_MACHINE", prodKeyPath, overrideKeyStoreRegistry, 23);
                    }
                }
                else
                {
                    // In user-first order the lookups are HKCU managed, HKCU in the other view,
                    // HKLM managed, then HKLM in the other view.
                    currentKey = IsRegistryKey.GetStringValue(Registry.CurrentUser, prodKeyPath, string.Empty);
                    if (!string.IsNullOrEmpty(currentKey))
                    {
                        LogEvent("Retrieved from HKEY_CURRENT_USER", prodKeyPath, overrideKeyStoreRegistry, 34);
                    }
                    else
                    {
                        LogEvent("Could not find key in HKEY_CURRENT_USER", prodKeyPath, overrideKeyStoreRegistry, 27);

                        // The same bitness rule picks the other view as in the machine-first
                        // branch, here for the user level.
                        if (Is32BitProcess())
                        {
                            LogEvent("Retrieving from 64-bit registry view...", prodKeyPath, overrideKeyStoreRegistry, 31);
                            currentKey = ReadLicenseKey64(name, false, overrideKeyStoreRegistry);
                        }
                        else
                        {
                            LogEvent("Retrieving from 32-bit registry view...", prodKeyPath, overrideKeyStoreRegistry, 50);
                            currentKey = ReadLicenseKey32(name, false, overrideKeyStoreRegistry);
                        }

                        // The machine level is consulted only when both user-level lookups found
                        // nothing.
                        if (String.IsNullOrEmpty(currentKey))
                        {
                            //Retry on Machine level
                            currentKey = IsRegistryKey.GetStringValue(Registry.LocalMachine, prodKeyPath, string.Empty);
                            if (!string.IsNullOrEmpty(currentKey))
                            {
                                LogEvent("* Retrieved on machine level after failing user level *", prodKeyPath, overrideKeyStoreRegistry, 656);
                            }
                            else
                            {
                                LogEvent("Could not find key in HKEY_LOCAL_MACHINE", prodKeyPath, overrideKeyStoreRegistry, 32);

                                if (Is32BitProcess())
                                {
                                    LogEvent("Retrieving from 64-bit registry view...", prodKeyPath, overrideKeyStoreRegistry, 33);
                                    currentKey = ReadLicenseKey64(name, true, overrideKeyStoreRegistry);
                                }
                                else
                                {
                                    LogEvent("Retrieving from 32-bit registry view...", prodKeyPath, overrideKeyStoreRegistry, 640);
                                    currentKey = ReadLicenseKey32(name, true, overrideKeyStoreRegistry);
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // ignored
            }

            // This last attempt runs after the try, so it also runs when the search above was cut
            // short by an exception. Only a 32-bit process makes it, and a 64-bit process returns
            // the empty result as is.
            if (string.IsNullOrEmpty(currentKey))
            {
                if (Is32BitProcess())
                {
                    LogEvent("Retrieving from 64-bit registry view...", string.Empty, overrideKeyStoreRegistry, 46);

                    // The fallback keeps the caller's level preference and reads through
                    // RegistryValueAccess.GetStringValue directly.
                    currentKey = ReadLicenseKeyFallback(name, favorMachineLevelLicenseKey, overrideKeyStoreRegistry);
                }
            }

            // The value here is whatever the last lookup produced. Callers get a non-empty string
            // only if some step found one.
            return currentKey;
        }

        /// <summary>
        /// Retrieve the stored license key string through the native registry API,
        /// looking at the preferred level first and then at the other level.
        /// </summary>
        /// <param name="name">The product key name</param>
        /// <param name="favorMachineLevelLicenseKey">Look at the machine level first</param>
        /// <param name="overrideKeyStoreRegistry">Override the key location in the registry - see QlmLicense.KeyStoreRegistry</param>
        /// <returns>The license key string stored in the registry, empty if not found</returns>
        public static string ReadLicenseKeyFallback(string name, bool favorMachineLevelLicenseKey, string overrideKeyStoreRegistry)
        {
            // currentKey stays empty if the path building or either lookup throws, because the
            // catch below discards the exception.
            string currentKey = string.Empty;

            // Attempt to get a key at the machine or user level
            try
            {
                string prodKeyPath = string.Empty;

                if (string.IsNullOrEmpty(overrideKeyStoreRegistry))
                {
                    prodKeyPath = Path.Combine(QlmLicense.REG_PATH_DOT_NET, name);
                }
                else
                {
                    prodKeyPath = Path.Combine(overrideKeyStoreRegistry, name);
                }

                prodKeyPath = Path.Combine(prodKeyPath, QlmLicense.REG_KEY_STORE_KEY);

                // Both levels are read through RegistryValueAccess.GetStringValue, the same
                // accessor ReadLicenseKeyFromView uses for its 64-bit branch, and the preferred
                // level is read first.
                if (favorMachineLevelLicenseKey)
                {
                    currentKey = RegistryValueAccess.GetStringValue(RegHive.HKEY_LOCAL_MACHINE, prodKeyPath, string.Empty);

                    // Only a null or empty preferred-level value triggers the second lookup. A
                    // non-empty value is returned without touching the other level.
                    if (string.IsNullOrEmpty(currentKey))
                    {
                        LogEvent("Failed to find product license key in (HKEY_LOCAL_MACHINE), trying (HKEY_CURRENT_USER)", prodKeyPath, overrideKeyStoreRegistry, 35);

                        currentKey = RegistryValueAccess.GetStringValue(RegHive.HKEY_CURRENT_USER, prodKeyPath, string.Empty);

                        if (string.IsNullOrEmpty(currentKey))
                        {
                            LogEvent("Failed to find license key on either machine or user levels", prodKeyPath, overrideKeyStoreRegistry, 43);
                        }
                        else
                        {
                            LogEvent("Retrieved(registry private store) from (HKEY_CURRENT_USER)", prodKeyPath, overrideKeyStoreRegistry, 438);
                        }
                    }
                    else
                    {
                        LogEvent("Retrieved from (HKEY_LOCAL_MACHINE)", prodKeyPath, overrideKeyStoreRegistry, 175);
                    }
                }
                else
                {
                    // In user-first order HKCU is read first and HKLM only if nothing was found.
                    currentKey = RegistryValueAccess.GetStringValue(RegHive.HKEY_CURRENT_USER, prodKeyPath, string.Empty);

                    if (string.IsNullOrEmpty(currentKey))
                    {
                        LogEvent("Failed to find product license key in (HKEY_CURRENT_USER), trying (HKEY_LOCAL_MACHINE)", prodKeyPath, overrideKeyStoreRegistry, 252);

                        currentKey = RegistryValueAccess.GetStringValue(RegHive.HKEY_LOCAL_MACHINE, prodKeyPath, string.Empty);

                        if (string.IsNullOrEmpty(currentKey))
                        {
                            LogEvent("Failed to find license key on either user or machine levels", prodKeyPath, overrideKeyStoreRegistry, 13);
                        }
                        else
                        {
                            LogEvent("Retrieved from (HKEY_LOCAL_MACHINE)", prodKeyPath, overrideKeyStoreRegistry, 12);
                        }
                    }
                    else
                    {
                        LogEvent("Retrieved(registry private store) from (HKEY_CURRENT_USER)", prodKeyPath, overrideKeyStoreRegistry, 41);
                    }
                }
            }
            catch
            {
                // ignored
            }

            // The result is empty when neither level held a value or when an exception occurred.
            return currentKey;
        }

        /// <summary>
        /// Retrieve the stored license key string from the 64-bit registry view.
        /// </summary>
        public static string ReadLicenseKey64(string name, bool machineLevelLicenseKey, string overrideKeyStoreRegistry)
        {
            // This wrapper fixes read64 to true, so the lookup uses
            // RegistryValueAccess.GetStringValue.
            return ReadLicenseKeyFromView(name, machineLevelLicenseKey, overrideKeyStoreRegistry, true);
        }

        /// <summary>
        /// Retrieve the stored license key string from the 32-bit registry view.
        /// </summary>
        public static string ReadLicenseKey32(string name, bool machineLevelLicenseKey, string overrideKeyStoreRegistry)
        {
            // This wrapper fixes read64 to false, so the lookup uses
            // RegistryValueAccess.GetStringValue32.
            return ReadLicenseKeyFromView(name, machineLevelLicenseKey, overrideKeyStoreRegistry, false);
        }

        /// <summary>
        /// Retrieve the stored license key string from the 64-bit or the 32-bit registry view.
        /// </summary>
        /// <param name="name">The product key name</param>
        /// <param name="machineLevelLicenseKey">Retrieve the key from machine level (admin or service access required)</param>
        /// <param name="overrideKeyStoreRegistry">Override the key location in the registry - see QlmLicense.KeyStoreRegistry</param>
        /// <param name="read64">Read from the 64-bit view instead of the 32-bit view</param>
        /// <returns>The license key string stored in the registry, empty if not found</returns>
        public static string ReadLicenseKeyFromView(string name, bool machineLevelLicenseKey, string overrideKeyStoreRegistry, bool read64)
        {
            // First attempt to get a key at the machine or user level
            string currentKey = string.Empty;

            // Exceptions are written to the console rather than the log, and the method then
            // returns the value found so far, which is empty if the failure came before a lookup.
            try
            {
                string prodKeyPath = string.Empty;

                if (string.IsNullOrEmpty(overrideKeyStoreRegistry))
                {
                    prodKeyPath = Path.Combine(QlmLicense.REG_PATH_DOT_NET, name);
                }
                else
                {
                    prodKeyPath = Path.Combine(overrideKeyStoreRegistry, name);
                }

                prodKeyPath = Path.Combine(prodKeyPath, QlmLicense.REG_KEY_STORE_KEY);

                // At machine level exactly one lookup is made, in the view chosen by read64, with
                // no retry.
                if (machineLevelLicenseKey)
                {
                    if (read64)
                    {
                        currentKey = RegistryValueAccess.GetStringValue(RegHive.HKEY_LOCAL_MACHINE, prodKeyPath, string.Empty);
                    }
                    else
                    {
                        // GetStringValue32 is the 32-bit-view counterpart of GetStringValue and is
                        // chosen whenever read64 is false.
                        currentKey = RegistryValueAccess.GetStringValue32(RegHive.HKEY_LOCAL_MACHINE, prodKeyPath, string.Empty);
                    }

                    if (String.IsNullOrEmpty(currentKey))
                    {
                        LogEvent("Failed to find product license key machine", prodKeyPath, overrideKeyStoreRegistry, 28);
                    }
                    else
                    {
                        LogEvent("Retrieved(registry files)", prodKeyPath, overrideKeyStoreRegistry, 30);
                    }
                }
                else
                {
                    // The user level gets a primary lookup in the chosen view and then a second
                    // try below.
                    if (read64)
                    {
                        currentKey = RegistryValueAccess.GetStringValue(RegHive.HKEY_CURRENT_USER, prodKeyPath, string.Empty);
                    }
                    else
                    {
                        currentKey = RegistryValueAccess.GetStringValue32(RegHive.HKEY_CURRENT_USER, prodKeyPath, string.Empty);
                    }

                    // The retry always uses GetStringValue32. When read64 is true this reaches the
                    // 32-bit view after the 64-bit view came back empty. When it is false the same
                    // 32-bit call is made again.
                    if (String.IsNullOrEmpty(currentKey))
                    {
                        currentKey = RegistryValueAccess.GetStringValue32(RegHive.HKEY_CURRENT_USER, prodKeyPath, string.Empty);
                    }

                    if (String.IsNullOrEmpty(currentKey))
                    {
                        LogEvent("Failed to find product license key user", prodKeyPath, overrideKeyStoreRegistry, 38);
                    }
                    else
                    {
                        LogEvent("Retrieved(registry files)", prodKeyPath, overrideKeyStoreRegistry, 44);
                    }
                }
            }
            catch(Exception ex)
            {
                // Only the exception message is printed, with no path, and currentKey keeps the
                // value assigned before the failure.
                Console.WriteLine(ex.Message);
            }

            return currentKey;
        }

        
        /// <summary>
        /// Removes a product key from the registry store from the user and/or machine locations as specified by the EStoreKeysOptions.
        /// </summary>
        /// <param name="name">The registry key name which usually derives from the product key</param>
        /// <param name="overrideKeyStoreRegistry">Override the key location in the registry - see QlmLicense.KeyStoreRegistry</param>
        /// <param name="options">An option selecting which part of the registry to look in</param>
        /// <param name="errorMessage">An error message returned if the method fails</param>
        /// <returns>True - if the product key was successfully removed</returns>
        public static bool DeleteLicenseKeys(string name, string overrideKeyStoreRegistry, EStoreKeysOptions options, out string errorMessage)
        {
            // blRet starts true and every counted failure sets it false, so the result is true
            // only if no step recorded a failure.
            bool blRet = true;
            string keyPath = string.Empty;
            // errorMsg holds the latest message for logging, while errorMessage concatenates all
            // of them with no separator between entries.
            string errorMsg = string.Empty;
            errorMessage = string.Empty;

            if (string.IsNullOrEmpty(overrideKeyStoreRegistry))
            {
                keyPath = Path.Combine(QlmLicense.REG_PATH_DOT_NET, name);
            }
            else
            {
                keyPath = Path.Combine(overrideKeyStoreRegistry, name);
            }

            keyPath = Path.Combine(keyPath, QlmLicense.REG_KEY_STORE_KEY);

            // Each level selected in the options runs its own delete sequence, and both run when
            // both flags are set.
            if ((options & EStoreKeysOptions.User) == EStoreKeysOptions.User)
            {
                //Deleting product from a user level

                try
                {
                    // A 64-bit process deletes only through the native handle, once with
                    // RegSAM.Read64 and once with RegSAM.Read32. Each call has its own try so a
                    // failure in the first does not skip the second.
                    if (Is64BitProcess())
                    {
                        long confirmRemove = 0;

                        try
                        {
                            // The status is compared only with 6. Any other return value,
                            // including other nonzero codes, leaves blRet unchanged and writes no
                            // message.
                            if ((confirmRemove = RegistryValueAccess.DeleteKey(CurrentUserHandle, keyPath, RegSAM.Read64)) == 6)
                            {
                                errorMsg = string.Format("Remove keypath entry as 64-bit (0x100) ,RegDeleteKeyEx returned {0}", confirmRemove);
                                errorMessage += errorMsg;
                                LogEvent(errorMsg, keyPath, overrideKeyStoreRegistry, 58);
                                blRet = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            errorMsg = string.Format("Remove keypath entry as 64-bit exception {0}", ex.Message);
                            errorMessage += errorMsg;
                            LogEvent(errorMsg, keyPath, overrideKeyStoreRegistry, 658);
                            blRet = false;
                        }

                        try
                        {
                            // The second native delete targets the same path with RegSAM.Read32,
                            // and its status is checked against the same single value.
                            if ((confirmRemove = RegistryValueAccess.DeleteKey(CurrentUserHandle, keyPath, RegSAM.Read32)) == 6)
                            {
                                errorMsg = string.Format("Remove keypath entry as 32-bit (0x0), RegDeleteKeyEx {0}", confirmRemove);
                                errorMessage += errorMsg;
                                LogEvent(errorMsg, keyPath, overrideKeyStoreRegistry, 59);
                                blRet = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            errorMsg = string.Format("Remove keypath entry(32-bit/64-bit) exception {0}", ex.Message);
                            errorMessage += errorMsg;
                            LogEvent(errorMsg, keyPath, overrideKeyStoreRegistry, 55);
                            blRet = false;
                        }
                    }
                    else
                    {
                        // A 32-bit process first deletes through the managed CurrentUser hive,
                        // then through the native handle with RegSAM.Read32.
                        try
                        {
                            IsRegistryKey.DeleteKey(Registry.CurrentUser, keyPath);
                        }
                        catch (Exception ex)
                        {
                            errorMsg = string.Format("RegistryStore.removeProductEntry exception {0} (in Elevated mode as service not required)", ex.Message);
                            errorMessage += errorMsg;
                            LogEvent(errorMsg, keyPath, overrideKeyStoreRegistry, 56);
                            blRet = false;
                        }

                        try
                        {
                            long confirmRemove = 0;

                            // The same status rule applies here: only a return of 6 is recorded as
                            // a failure.
                            if ((confirmRemove = RegistryValueAccess.DeleteKey(CurrentUserHandle, keyPath, RegSAM.Read32)) == 6)
                            {
                                errorMsg = string.Format("Remove keypath entry as 32-bit (0x0), RegDeleteKeyEx returned {0}", confirmRemove);
                                errorMessage += errorMsg;
                                LogEvent(errorMsg, keyPath, overrideKeyStoreRegistry, 59);
                                blRet = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            errorMsg = string.Format("RegistryStore.removeProductEntry for 32-bit exception {0} (in Elevated mode as service not required)", ex.Message);
                            errorMessage += errorMsg;
                            LogEvent(errorMsg, keyPath, overrideKeyStoreRegistry, 1093);
                            blRet = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception reaching this outer catch is logged and appended to
                    // errorMessage but, unlike the machine block, leaves blRet as it was.
                    errorMsg = string.Format("RegistryStore.removeProductEntry for User exception {0}", ex.Message);
                    errorMessage += errorMsg;
                    LogEvent(errorMsg, keyPath, overrideKeyStoreRegistry, 54);
                }
            }

            // The machine block has the same structure as the user block but uses
            // LocalMachineHandle and Registry.LocalMachine.
            if ((options & EStoreKeysOptions.Machine) == EStoreKeysOptions.Machine)
            {
                //Deleting product from the registry HKEY_LOCAL_MACHINE (admin level required)

                try
                {
                    if (Is64BitProcess())
                    {
                        long keyDeleteStatus = 0;

                        try
                        {
                            // The 64-bit machine delete uses RegSAM.Read64 first and counts only a
                            // status of 6 as failure.
                            if ((keyDeleteStatus = RegistryValueAccess.DeleteKey(LocalMachineHandle, keyPath, RegSAM.Read64)) == 6)
                            {
                                errorMsg = string.Format("Remove keypath entry as 64-bit (0x100) ,RegDeleteKeyEx returned {0}", keyDeleteStatus);
                                errorMessage += errorMsg;
                                LogEvent(errorMsg, keyPath, overrideKeyStoreRegistry, 272);
                                blRet = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            errorMsg = string.Format("Remove keypath entry(32bit/64bit) exception {0}", ex.Message);
                            errorMessage += errorMsg;
                            LogEvent(errorMsg, keyPath, overrideKeyStoreRegistry, 57);
                            blRet = false;
                        }

                        try
                        {
                            // The second delete uses RegSAM.Read32 and applies the same status
                            // rule as the first.
                            if ((keyDeleteStatus = RegistryValueAccess.DeleteKey(LocalMachineHandle, keyPath, RegSAM.Read32)) == 6)
                            {
                                errorMsg = string.Format("Remove keypath entry as 32-bit (0x0, RegDeleteKeyEx {0}", keyDeleteStatus);
                                errorMessage += errorMsg;
                                LogEvent(errorMsg, keyPath, overrideKeyStoreRegistry, 637);
                                blRet = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            errorMsg = string.Format("RegistryStore.removeProductEntry for 32-bit Machine exception {0}", ex.Message);
                            errorMessage += errorMsg;
                            LogEvent(errorMsg, keyPath, overrideKeyStoreRegistry, 51);
                            blRet = false;
                        }
                    }
                    else
                    {
                        try
                        {
                            // In a 32-bit process the managed delete runs first. An exception here
                            // is recorded but the native delete below still runs.
                            IsRegistryKey.DeleteKey(Registry.LocalMachine, keyPath);
                        }
                        catch (Exception ex)
                        {
                            errorMsg = string.Format("RegistryStore.removeProductEntry for Machine exception {0}", ex.Message);
                            errorMessage += errorMsg;
                            LogEvent(errorMsg, keyPath, overrideKeyStoreRegistry, 52);
                            blRet = false;
                        }

                        try
                        {
                            // The status returned here is discarded, so only an exception marks
                            // this step as failed.
                            RegistryValueAccess.DeleteKey(LocalMachineHandle, keyPath, RegSAM.Read32);
                        }
                        catch (Exception ex)
                        {
                            errorMsg = string.Format("RegistryStore.removeProductEntry for 32-bit Machine exception {0}", ex.Message);
                            errorMessage += errorMsg;
                            LogEvent(errorMsg, keyPath, overrideKeyStoreRegistry, 661);
                            blRet = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorMsg = string.Format("RegistryStore.removeProductEntry (Machine) exception {0}", ex.Message);
                    errorMessage += errorMsg;
                    LogEvent(errorMsg, keyPath, overrideKeyStoreRegistry, 702);
                    // The outer catch at machine level sets blRet false, so any escaped
                    // machine-level exception makes the method return false.
                    blRet = false;
                }
            }

            // The result is true when every selected level finished with no counted failure.
            return blRet;
        }

        /// <summary>
        /// True when running as a 32-bit process
        /// </summary>
        private static bool Is32BitProcess()
        {
            // IntPtr.Size is 4 in a 32-bit process and 8 in a 64-bit one. A size of 4 fails the
            // test and returns true, and a size of 8 returns false.
            if (IntPtr.Size >= 8)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True when running as a 64-bit process
        /// </summary>
        private static bool Is64BitProcess()
        {
            // This is the exact complement of Is32BitProcess, using the same pointer-size test, so
            // at any moment exactly one of the two returns true.
            if (IntPtr.Size >= 8)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Helper method writing registry store diagnostics to the log
        /// </summary>
        /// <param name="msg">The message to log</param>
        /// <param name="overrideKeyMsg">The registry path the message refers to</param>
        /// <param name="overrideKeyStoreRegistry">Override the key location in the registry - see QlmLicense.KeyStoreRegistry</param>
        private static void LogEvent(string msg, string overrideKeyMsg, string overrideKeyStoreRegistry, int eventID)
        {
            // Each message is formatted as the text followed by the path in parentheses and passed
            // to QlmLicense.LogEvent with the fixed leading argument 8, the caller's event id and
            // the source name RegistryStore.
            QlmLicense.LogEvent(8, eventID, "RegistryStore", string.Format("{0} (path: {1})", msg, overrideKeyMsg));
        }

        /// <summary>
        /// The constructor does nothing, and an instance holds no state because every field and
        /// method in the class is static.
        /// </summary>
        public RegistryLicenseStore()
        {
        }
    }

}
