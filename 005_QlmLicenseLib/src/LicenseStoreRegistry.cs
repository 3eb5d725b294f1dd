/*
 * Removes, checks and reads per-user and per-machine license-store keys in the Windows registry.
 * Each public method builds the same kind of store path: a base path, either a resource string or
 * a caller-supplied override, joined with the subkey and then with a fixed resource-string
 * segment. Deletes go through a managed writer and a native remover. Which registry view the
 * native remover uses (32-bit or 64-bit) depends on whether the operating system is WoW64. Reads
 * try one hive and then the other, and can fall back to alternate or last-resort readers. The
 * methods share no state except the two public hive handles.
 */
using Microsoft.Win32;

using QlmLicenseLib;

/// <summary>
/// Marks the class as Windows-only for the platform analyzer, since every method reaches the
/// registry through Microsoft.Win32 or native registry helpers.
/// </summary>
[System.Runtime.Versioning.SupportedOSPlatform("windows")]
internal class LicenseStoreRegistry
{
    private const string IS_REGISTRY_STORE = "IsRegistryStore";
    private const string CLASSES_KEY = @"Software\Classes\CLSID";
    private const string NODE_ELEVATION = "Elevation";
    private const int LANGID_NEUTRAL = 5;

    /// <summary>
    /// Hive handles passed to NativeRegistryKeyRemover.DeleteKey in VerifyStoreKeysRemoved. They
    /// are public, static and not readonly, so any code in the program can change which hive those
    /// native deletes reach.
    /// </summary>
    public static nuint LocalMachineHive = 0x80000002u;
    public static nuint CurrentUserHive = 0x80000001u;

    /// <summary>
    /// Deletes the license store key tree for each scope whose bit is set in storeKeysOptions. It
    /// deletes first through the managed RegistryValueWriter and then through the native
    /// RegistryKeyTreeRemover, using a view picked by the WoW64 checks. It returns true when either
    /// out flag ends true. lastDeleteError collects messages only from failed 32-bit native deletes
    /// and from the outer catch blocks. Other failures are traced only.
    /// </summary>
    public static bool RemoveLicenseStoreKeys(string subkey, string licenseID, EStoreKeysOptions storeKeysOptions, bool isWoW64, string redirectedHKCU_PerUserStoresPath,
        out bool deletedPerUserStores, out bool deletedPerMachineStores, out string lastDeleteError)
    {
        // Starts true and nothing in this method sets it false, so every "| result" below acts as
        // "| true".
        bool result = true;
        deletedPerUserStores = false;
        deletedPerMachineStores = false;
        lastDeleteError = string.Empty;

        //check if there is a redirected HCKU hive path
        string regKeyStore;
        // A null or empty redirected path means the default base path from the resource table is
        // used. Otherwise the redirected path becomes the base.
        if (StringChecks.IsNullOrEmpty(redirectedHKCU_PerUserStoresPath))
        {
            regKeyStore = PathCombiner.Combine(ResourceStrings.GetString(21458), subkey);
        }
        else
        {
            regKeyStore = PathCombiner.Combine(redirectedHKCU_PerUserStoresPath, subkey);
        }
        // The subkey always sits between the base and this fixed segment. Example: a redirected
        // path "R" and subkey "S" give Combine(Combine("R", "S"), segment).
        regKeyStore = PathCombiner.Combine(regKeyStore, ResourceStrings.GetString(21392));
        // This is a bit test, so per-user and per-machine removal can both run in one call. If
        // neither bit is set, nothing is deleted and the method returns false.
        bool bRemoveUserPerMachineRunOnce = ((storeKeysOptions & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser);
        if (bRemoveUserPerMachineRunOnce)
        {
            try
            {
                // The managed delete's return value sets the per-user flag first. A later native
                // delete that succeeds can still raise the flag to true even if this call returned
                // false.
                deletedPerUserStores = RegistryValueWriter.DeleteKeyTree(Registry.CurrentUser, regKeyStore, string.Empty, licenseID);
                if (!deletedPerUserStores)
                {
                    TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(21413), regKeyStore, redirectedHKCU_PerUserStoresPath, 230/*No handling of this*/);
                }
                else
                {
                    result = result && true;
                }
                RegistryKey theRegistryKey = RegistryKeyGetter.CreateSubKey(Registry.CurrentUser, regKeyStore);
                // On a WoW64 operating system the native delete runs only when the caller passes
                // isWoW64, and then only in the 32-bit view. On other systems the native delete
                // always runs in the 64-bit view.
                if (WoW64Detector.IsWoW64OperatingSystem())
                {
                    if (isWoW64)
                    {
                        string regKeyStore_WoW64_32;
                        //if this HKCU is being redirected override the regkey to be stored
                        if (!StringChecks.IsNullOrEmpty(redirectedHKCU_PerUserStoresPath))
                        {
                            // When HKCU is redirected, the 32-bit path is built by replacing one
                            // resource string with another in the store path. Without redirection
                            // the path is used as is.
                            regKeyStore_WoW64_32 = StringReplacer.Replace(regKeyStore, ResourceStrings.GetString(21324), ResourceStrings.GetString(21335));
                        }
                        else
                        {
                            regKeyStore_WoW64_32 = regKeyStore;
                        }

                        // A failed 32-bit delete adds a formatted message to lastDeleteError as
                        // well as tracing it. The 64-bit branch below only traces.
                        if (!RegistryKeyTreeRemover.DeleteKeyTree(RegHive.HKEY_CURRENT_USER, regKeyStore_WoW64_32, RegSAM.WOW64_32Key, string.Empty, licenseID))
                        {
                            lastDeleteError = StringConcatenator.Concat(lastDeleteError, MessageFormatter3.Format(ResourceStrings.GetString(21356), regKeyStore_WoW64_32, licenseID));
                            TraceHelper.qtrace_downloadlicense(lastDeleteError, regKeyStore_WoW64_32, redirectedHKCU_PerUserStoresPath, 235/*No handling of this*/);
                        }
                        else
                        {
                            // Because result is always true here, a successful native delete sets
                            // the per-user flag to true.
                            deletedPerUserStores = deletedPerUserStores | result;
                        }
                    }
                }
                else
                {
                    // This inner try keeps a native 64-bit failure from reaching the outer catch.
                    // The per-user flag therefore keeps the managed delete's value instead of
                    // being cleared.
                    try
                    {
                        if (!RegistryKeyTreeRemover.DeleteKeyTree(RegHive.HKEY_CURRENT_USER, regKeyStore, RegSAM.WOW64_64Key, string.Empty, licenseID))
                        {
                            TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(21284), regKeyStore, redirectedHKCU_PerUserStoresPath, 240/*No handling of this*/);
                        }
                        else
                        {
                            deletedPerUserStores = deletedPerUserStores | result;
                        }
                    }
                    catch (System.Exception e)
                    {
                        TraceHelper.qtrace_downloadlicense(MessageFormatter2.Format(ResourceStrings.GetString(21212), ExceptionFormatter.GetDetails(e)),
                            regKeyStore, redirectedHKCU_PerUserStoresPath, 241/*No handling of this*/);
                    }
                }
            }
            catch (System.Exception e)
            {
                // This catch handles any exception from the managed delete, the subkey creation or
                // the 32-bit branch. It clears the per-user flag even if an earlier step set it,
                // and skips the remaining per-user steps. Per-machine removal below still runs.
                lastDeleteError = StringConcatenator.Concat(lastDeleteError, MessageFormatter2.Format(ResourceStrings.GetString(21157), ExceptionFormatter.GetDetails(e)));
                TraceHelper.qtrace_downloadlicense(lastDeleteError, regKeyStore, redirectedHKCU_PerUserStoresPath, 245/*No handling of this*/);
                deletedPerUserStores = false;
            }
        }

        // Per-machine removal runs on its own, whatever the per-user outcome was.
        bool bRemoveMachineGenericRunOnce = ((storeKeysOptions & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine);
        if (bRemoveMachineGenericRunOnce)
        {
            try
            {
                // The HKLM delete uses the same regKeyStore as the per-user part. When a
                // redirected HKCU path is supplied, the machine path is built under that
                // redirected base as well.
                deletedPerMachineStores = RegistryValueWriter.DeleteKeyTree(Registry.LocalMachine, regKeyStore, string.Empty, licenseID);
                if (!deletedPerMachineStores)
                {
                    TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(21073), regKeyStore, redirectedHKCU_PerUserStoresPath, 250/*No handling of this*/);
                }
                else
                {
                    result = result && true;
                }
                // The WoW64 branching mirrors the per-user part: a 32-bit view delete only when
                // isWoW64 is set on a WoW64 operating system, and a 64-bit view delete otherwise.
                if (WoW64Detector.IsWoW64OperatingSystem())
                {
                    if (isWoW64)
                    {
                        string regKeyStore_WoW64_32;
                        //if this HKCU is being redirected override the regkey to be stored
                        if (!StringChecks.IsNullOrEmpty(redirectedHKCU_PerUserStoresPath))
                        {
                            // Same path replacement as in the per-user part, applied only when a
                            // redirected path was given.
                            regKeyStore_WoW64_32 = StringReplacer.Replace(regKeyStore, ResourceStrings.GetString(21324), ResourceStrings.GetString(21335));
                        }
                        else
                        {
                            regKeyStore_WoW64_32 = regKeyStore;
                        }
                        if (!RegistryKeyTreeRemover.DeleteKeyTree(RegHive.HKEY_LOCAL_MACHINE, regKeyStore_WoW64_32, RegSAM.WOW64_32Key, string.Empty, licenseID))
                        {
                            lastDeleteError = StringConcatenator.Concat(lastDeleteError, MessageFormatter3.Format(ResourceStrings.GetString(21116), regKeyStore, licenseID));
                            TraceHelper.qtrace_downloadlicense(lastDeleteError, regKeyStore_WoW64_32, redirectedHKCU_PerUserStoresPath, 255/*No handling of this*/);
                        }
                        else
                        {
                            deletedPerMachineStores = deletedPerMachineStores | result;
                        }
                    }
                }
                else
                {
                    // A native 64-bit exception is only traced here. deletedPerMachineStores keeps
                    // the managed delete's value.
                    try
                    {
                        if (!RegistryKeyTreeRemover.DeleteKeyTree(RegHive.HKEY_LOCAL_MACHINE, regKeyStore, RegSAM.WOW64_64Key, string.Empty, licenseID))
                        {
                            TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(21046), regKeyStore, redirectedHKCU_PerUserStoresPath, 260/*No handling of this*/);
                        }
                        else
                        {
                            deletedPerMachineStores = deletedPerMachineStores | result;
                        }
                    }
                    catch (System.Exception e)
                    {
                        TraceHelper.qtrace_downloadlicense(MessageFormatter2.Format(ResourceStrings.GetString(11363), ExceptionFormatter.GetDetails(e)), regKeyStore, redirectedHKCU_PerUserStoresPath, 261/*No handling of this*/);
                    }
                }
            }
            catch (System.Exception e)
            {
                // This catch clears the per-machine flag and adds the exception details to
                // lastDeleteError.
                lastDeleteError = StringConcatenator.Concat(lastDeleteError, MessageFormatter2.Format(ResourceStrings.GetString(12184), ExceptionFormatter.GetDetails(e)));
                TraceHelper.qtrace_downloadlicense(lastDeleteError, regKeyStore, redirectedHKCU_PerUserStoresPath, 265/*No handling of this*/);
                deletedPerMachineStores = false;
            }
        }
        // A non-short-circuit OR. One deleted scope is enough to return true, even if the other
        // scope failed or was not selected.
        return (deletedPerUserStores | deletedPerMachineStores);
    }

    /// <summary>
    /// Deletes the store key tree in each selected scope, through the managed writer and then
    /// through the native remover's 32-bit view. The return values of those deletes are ignored,
    /// and only an exception marks a scope as false. Both out flags start true, so a scope that is
    /// not selected in storeKeysOptions is still reported as true.
    /// </summary>
    public static bool ValidateStoreKeys(string subkey, string licenseID, EStoreKeysOptions storeKeysOptions, string redirectedHKCU_PerUserStoresPath,
        out bool existsPerUserStores, out bool existsPerMachineStores, out string lastExistError)
    {
        bool result = true;
        existsPerUserStores = true;
        existsPerMachineStores = true;
        lastExistError = string.Empty;

        //check if there is a redirected HCKU hive path
        string regKeyStore;
        if (StringChecks.IsNullOrEmpty(redirectedHKCU_PerUserStoresPath))
        {
            regKeyStore = PathCombiner.Combine(ResourceStrings.GetString(10837), subkey);
        }
        else
        {
            regKeyStore = PathCombiner.Combine(redirectedHKCU_PerUserStoresPath, subkey);
        }
        // The path is built the same way as in RemoveLicenseStoreKeys, from its own resource
        // entries. There is no extra 32-bit path rewrite for redirected HKCU.
        regKeyStore = PathCombiner.Combine(regKeyStore, ResourceStrings.GetString(10814));

        bool bDoSoftwareUserRunOnce = ((storeKeysOptions & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser);
        if (bDoSoftwareUserRunOnce)
        {
            try
            {
                // The native 32-bit delete always runs after the managed one, without any WoW64
                // check.
                RegistryValueWriter.DeleteKeyTree(Registry.CurrentUser, regKeyStore, string.Empty, licenseID);
                RegistryKeyTreeRemover.DeleteKeyTree(RegHive.HKEY_CURRENT_USER, regKeyStore, RegSAM.WOW64_32Key, string.Empty, licenseID);
            }
            catch (System.Exception)
            {
                // The per-user message is built from the resource string alone and carries no
                // exception details. The per-machine catch below does include them.
                lastExistError = StringConcatenator.Concat(lastExistError, MessageFormatter4.Format(ResourceStrings.GetString(8890)));
                result = false;
                existsPerUserStores = false;
            }
        }

        bool bDoSoftwareMachineRunOnce = ((storeKeysOptions & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine);
        if (bDoSoftwareMachineRunOnce)
        {
            try
            {
                // The machine deletes use the same path as the user deletes, including any
                // redirected base.
                RegistryValueWriter.DeleteKeyTree(Registry.LocalMachine, regKeyStore, string.Empty, licenseID);
                RegistryKeyTreeRemover.DeleteKeyTree(RegHive.HKEY_LOCAL_MACHINE, regKeyStore, RegSAM.WOW64_32Key, string.Empty, licenseID);
            }
            catch (System.Exception e)
            {
                lastExistError = StringConcatenator.Concat(lastExistError, MessageFormatter2.Format(ResourceStrings.GetString(8793), ExceptionFormatter.GetDetails(e)));
                result = false;
                existsPerMachineStores = false;
            }
        }

        // Returns false if either selected scope threw, and true if neither scope is selected.
        return result;
    }

    /// <summary>
    /// Delegates to RegistryKeyStore.GetValue with false as the second argument, passing the subkey
    /// and override path through unchanged.
    /// </summary>
    public static string GetStoreKeyValue(string subkey, string overrideRegKeyPath)
    {
        string result = RegistryKeyStore.GetValue(subkey, false, overrideRegKeyPath);
        return result;
    }

    /// <summary>
    /// Looks up the store value with a chain of fallbacks. It reads the preferred hive through
    /// RegistryValueGetter, then a store reader for that scope, then the other hive, then a store
    /// reader for the other scope. Each step runs only while the result is still null or empty.
    /// </summary>
    public static string ResolveStoredValue(string subkey, bool preferLocalMachine, string overrideRegKeyPath)
    {
        string result = string.Empty;
        try
        {
            string regKeyStore;
            // When overrideRegKeyPath is null or empty, the default base comes from the resource
            // table. Otherwise the override becomes the base.
            if (StringChecks.IsNullOrEmpty(overrideRegKeyPath))
            {
                regKeyStore = PathCombiner.Combine(ResourceStrings.GetString(15851), subkey);
            }
            else
            {
                regKeyStore = PathCombiner.Combine(overrideRegKeyPath, subkey);
            }
            regKeyStore = PathCombiner.Combine(regKeyStore, ResourceStrings.GetString(15790));

            // preferLocalMachine decides the order: HKLM first when true, HKCU first when false.
            // Either way both hives can end up being read.
            if (preferLocalMachine)
            {
                //in the read process we have to check first if exists in the store
                result = RegistryValueGetter.GetValue(Registry.LocalMachine, regKeyStore, string.Empty);
                if (StringChecks.IsNullOrEmpty(result))
                {
                    TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(15643), regKeyStore, overrideRegKeyPath, 5);
                    // AlternateStoreSettings.IsEnabled chooses between AlternateStoreReader and
                    // FallbackStoreReader. The boolean argument is true for machine-scope lookups
                    // and false for user-scope lookups, matching the hive just tried.
                    if (AlternateStoreSettings.IsEnabled())
                    {
                        TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(15562), regKeyStore, overrideRegKeyPath, 10);
                        result = AlternateStoreReader.ReadValue(subkey, true, overrideRegKeyPath);
                    }
                    else
                    {
                        TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(15507), regKeyStore, overrideRegKeyPath, 130);
                        result = FallbackStoreReader.ReadValue(subkey, true, overrideRegKeyPath);
                    }

                    // The HKCU read happens only if both the HKLM registry read and the store
                    // reader for machine scope returned nothing.
                    if (StringChecks.IsNullOrEmpty(result))
                    {
                        // Example: HKLM is empty, the alternate store is disabled and
                        // FallbackStoreReader returns "". The value then comes from HKCU if HKCU
                        // has it. If HKCU is also empty, FallbackStoreReader is called again with
                        // false.
                        result = RegistryValueGetter.GetValue(Registry.CurrentUser, regKeyStore, string.Empty);
                        if (StringChecks.IsNullOrEmpty(result))
                        {
                            TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(15448), regKeyStore, overrideRegKeyPath, 15);
                            if (AlternateStoreSettings.IsEnabled())
                            {
                                TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(15562), regKeyStore, overrideRegKeyPath, 20);
                                result = AlternateStoreReader.ReadValue(subkey, false, overrideRegKeyPath);
                            }
                            else
                            {
                                TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(15507), regKeyStore, overrideRegKeyPath, 130);
                                result = FallbackStoreReader.ReadValue(subkey, false, overrideRegKeyPath);
                            }
                        }
                        else
                        {
                            TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(15368), regKeyStore, overrideRegKeyPath, 25);
                        }
                    }
                }
                else
                {
                    TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(15403), regKeyStore, overrideRegKeyPath, 30);
                }
            }
            else
            {
                // The order mirrors the branch above with the hives swapped: HKCU, then the
                // user-scope reader, then HKLM, then the machine-scope reader.
                result = RegistryValueGetter.GetValue(Registry.CurrentUser, regKeyStore, string.Empty);
                if (StringChecks.IsNullOrEmpty(result))
                {
                    TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(15448), regKeyStore, overrideRegKeyPath, 35);
                    if (AlternateStoreSettings.IsEnabled())
                    {
                        TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(15562), regKeyStore, overrideRegKeyPath, 40);
                        result = AlternateStoreReader.ReadValue(subkey, false, overrideRegKeyPath);
                    }
                    else
                    {
                        TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(15507), regKeyStore, overrideRegKeyPath, 135);
                        result = FallbackStoreReader.ReadValue(subkey, false, overrideRegKeyPath);
                    }

                    if (StringChecks.IsNullOrEmpty(result))
                    {
                        // HKLM is read only after both the HKCU registry read and the user-scope
                        // store reader came back null or empty.
                        result = RegistryValueGetter.GetValue(Registry.LocalMachine, regKeyStore, string.Empty);
                        if (StringChecks.IsNullOrEmpty(result))
                        {
                            TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(15643), regKeyStore, overrideRegKeyPath, 45);
                            if (AlternateStoreSettings.IsEnabled())
                            {
                                TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(15562), regKeyStore, overrideRegKeyPath, 50);
                                result = AlternateStoreReader.ReadValue(subkey, true, overrideRegKeyPath);
                            }
                            else
                            {
                                TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(15507), regKeyStore, overrideRegKeyPath, 140);
                                result = FallbackStoreReader.ReadValue(subkey, true, overrideRegKeyPath);
                            }
                        }
                        else
                        {
                            TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(16346), regKeyStore, overrideRegKeyPath, 185);
                        }
                    }
                }
                else
                {
                    TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(15368), regKeyStore, overrideRegKeyPath, 55);
                }
            }
        }
        catch
        {
        }

        // The empty catch above swallows any exception, so result keeps whatever was last assigned
        // before the throw. If result is still empty and the alternate store is enabled,
        // LastResortStoreReader gets one more try with the original preference. When that store is
        // disabled, an empty string is returned.
        if (StringChecks.IsNullOrEmpty(result) && AlternateStoreSettings.IsEnabled())
        {
            TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(15562), string.Empty, overrideRegKeyPath, 66);
            result = LastResortStoreReader.ReadValue(subkey, preferLocalMachine, overrideRegKeyPath);
        }

        return result;
    }

    /// <summary>
    /// Reads the store value through RegistryHiveReader, first from the preferred hive and then
    /// from the other one. Unlike ResolveStoredValue, it never calls the alternate, fallback or
    /// last-resort readers.
    /// </summary>
    public static string ReadStoreValue(string subkey, bool preferLocalMachine, string overrideRegKeyPath)
    {
        string result = string.Empty;
        try
        {
            string regKeyStore;
            if (StringChecks.IsNullOrEmpty(overrideRegKeyPath))
            {
                // The path is built the same way as in the other methods, from this method's own
                // resource entries for the default base and the trailing segment.
                regKeyStore = PathCombiner.Combine(ResourceStrings.GetString(14402), subkey);
            }
            else
            {
                regKeyStore = PathCombiner.Combine(overrideRegKeyPath, subkey);
            }
            regKeyStore = PathCombiner.Combine(regKeyStore, ResourceStrings.GetString(15242));

            if (preferLocalMachine)
            {
                // With preferLocalMachine set, an empty HKLM result leads to an HKCU read.
                // Whichever value is found first is returned.
                result = RegistryHiveReader.GetKeyValue(RegHive.HKEY_LOCAL_MACHINE, regKeyStore, string.Empty);
                if (StringChecks.IsNullOrEmpty(result))
                {
                    TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(53699), regKeyStore, overrideRegKeyPath, 65);
                    result = RegistryHiveReader.GetKeyValue(RegHive.HKEY_CURRENT_USER, regKeyStore, string.Empty);
                    if (StringChecks.IsNullOrEmpty(result))
                    {
                        TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(53675), regKeyStore, overrideRegKeyPath, 70);
                    }
                    else
                    {
                        // Traces that follow an HKCU hit include the value that was read.
                        TraceHelper.qtrace_downloadlicense(StringConcatenator.Concat(ResourceStrings.GetString(53618), result), regKeyStore, overrideRegKeyPath, 75);
                    }
                }
                else
                {
                    TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(53564), regKeyStore, overrideRegKeyPath, 80);
                }
            }
            else
            {
                // With preferLocalMachine cleared, HKCU is read first and HKLM only if HKCU
                // returned null or empty.
                result = RegistryHiveReader.GetKeyValue(RegHive.HKEY_CURRENT_USER, regKeyStore, string.Empty);
                if (StringChecks.IsNullOrEmpty(result))
                {
                    TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(53429), regKeyStore, overrideRegKeyPath, 85);
                    result = RegistryHiveReader.GetKeyValue(RegHive.HKEY_LOCAL_MACHINE, regKeyStore, string.Empty);
                    if (StringChecks.IsNullOrEmpty(result))
                    {
                        TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(53373), regKeyStore, overrideRegKeyPath, 90);
                    }
                    else
                    {
                        TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(53564), regKeyStore, overrideRegKeyPath, 95);
                    }
                }
                else
                {
                    TraceHelper.qtrace_downloadlicense(StringConcatenator.Concat(ResourceStrings.GetString(53311), result), regKeyStore, overrideRegKeyPath, 100);
                }
            }
        }
        catch
        {
        }

        // Any exception is swallowed by the empty catch. The caller gets an empty string, or the
        // value read before the throw.
        return result;
    }

    /// <summary>
    /// Differs from ReadStoreEntryUnchecked only in passing true, instead of false, as the last
    /// argument to StoreKeyDataReader.Read.
    /// </summary>
    public static string ReadStoreEntry(string subkey, bool useLocalMachine, string overrideRegKeyPath)
    {
        string result = StoreKeyDataReader.Read(subkey, useLocalMachine, overrideRegKeyPath, true);
        return result;
    }

    /// <summary>
    /// Same call as ReadStoreEntry but with false as the final argument.
    /// </summary>
    public static string ReadStoreEntryUnchecked(string subkey, bool useLocalMachine, string overrideRegKeyPath)
    {
        string result = StoreKeyDataReader.Read(subkey, useLocalMachine, overrideRegKeyPath, false);
        return result;
    }

    /// <summary>
    /// Reads the store value from one hive only, chosen by useLocalMachine; the other hive is never
    /// read. useDefaultView chooses between RegistryHiveReader and RegistryHiveForcedViewReader.
    /// </summary>
    public static string ReadStoreKeyData(string subkey, bool useLocalMachine, string overrideRegKeyPath, bool useDefaultView)
    {
        string result = string.Empty;
        try
        {
            string regKeyStore;
            if (StringChecks.IsNullOrEmpty(overrideRegKeyPath))
            {
                regKeyStore = PathCombiner.Combine(ResourceStrings.GetString(53964), subkey);
            }
            else
            {
                regKeyStore = PathCombiner.Combine(overrideRegKeyPath, subkey);
            }
            // The path is built from this method's own resource entries, or from the override,
            // joined with the subkey and then the trailing segment.
            regKeyStore = PathCombiner.Combine(regKeyStore, ResourceStrings.GetString(43220));

            if (useLocalMachine)
            {
                // The HKLM branch makes exactly one read. A null or empty result is only traced,
                // with no second read through the other reader.
                if (useDefaultView)
                {
                    result = RegistryHiveReader.GetKeyValue(RegHive.HKEY_LOCAL_MACHINE, regKeyStore, string.Empty);
                }
                else
                {
                    result = RegistryHiveForcedViewReader.GetKeyValue(RegHive.HKEY_LOCAL_MACHINE, regKeyStore, string.Empty);
                }

                if (StringChecks.IsNullOrEmpty(result))
                {
                    TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(43138), regKeyStore, overrideRegKeyPath, 105);
                }
                else
                {
                    TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(43760), regKeyStore, overrideRegKeyPath, 110);
                }
            }
            else
            {
                if (useDefaultView)
                {
                    result = RegistryHiveReader.GetKeyValue(RegHive.HKEY_CURRENT_USER, regKeyStore, string.Empty);
                }
                else
                {
                    result = RegistryHiveForcedViewReader.GetKeyValue(RegHive.HKEY_CURRENT_USER, regKeyStore, string.Empty);
                }

                // The per-user branch gets a second read through the forced-view reader whenever
                // the first read came back null or empty, whichever reader made that first read.
                if (StringChecks.IsNullOrEmpty(result))
                {
                    result = RegistryHiveForcedViewReader.GetKeyValue(RegHive.HKEY_CURRENT_USER, regKeyStore, string.Empty);
                }

                if (StringChecks.IsNullOrEmpty(result))
                {
                    TraceHelper.qtrace_downloadlicense(ResourceStrings.GetString(43674), regKeyStore, overrideRegKeyPath, 115);
                }
                else
                {
                    TraceHelper.qtrace_downloadlicense(StringConcatenator.Concat(ResourceStrings.GetString(41762), result), regKeyStore, overrideRegKeyPath, 120);
                }
            }
        }
        catch (System.Exception e)
        {
            // Exceptions are logged through ErrorLogger instead of being swallowed silently. The
            // caller still gets an empty string, or the value assigned before the throw.
            ErrorLogger.Log(ExceptionFormatter.GetDetails(e));
        }

        return result;
    }

    /// <summary>
    /// Deletes the store key in each selected scope through NativeRegistryKeyRemover and reports
    /// whether every step went through. On a WoW64 operating system it deletes in both the 32-bit
    /// and the 64-bit views. On other systems it runs a managed subtree delete followed by a native
    /// 64-bit delete. A native status of exactly 5 counts as a failure, and any other returned
    /// status is accepted. Every failure message is appended to lastDeleteError.
    /// </summary>
    public static bool VerifyStoreKeysRemoved(string subkey, string redirectedHKCU_PerUserStoresPath, EStoreKeysOptions storeKeysOptions, out string lastDeleteError)
    {
        bool result = true;
        string regKeyStore = string.Empty;
        string message = string.Empty;
        lastDeleteError = string.Empty;

        //check if there is a redirected HCKU hive path
        if (StringChecks.IsNullOrEmpty(redirectedHKCU_PerUserStoresPath))
        {
            // The path is built the same way as in the other methods, from this method's own
            // resource entries. The redirected path, if any, is used for both hives.
            regKeyStore = PathCombiner.Combine(ResourceStrings.GetString(41506), subkey);
        }
        else
        {
            regKeyStore = PathCombiner.Combine(redirectedHKCU_PerUserStoresPath, subkey);
        }
        regKeyStore = PathCombiner.Combine(regKeyStore, ResourceStrings.GetString(41531));

        // Bit test as in RemoveLicenseStoreKeys. If neither bit is set, nothing is deleted and the
        // method returns true.
        bool bRemoveUserPerMachineRunOnce = ((storeKeysOptions & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser);
        if (bRemoveUserPerMachineRunOnce)
        {
            try
            {
                if (WoW64Detector.IsWoW64OperatingSystem())
                {
                    // Kept in a variable so that the status returned by DeleteKey can go into the
                    // formatted failure message.
                    long status = 0L;
                    try
                    {
                        // The assignment inside the condition stores the status and compares it to
                        // 5 in one step. Only that value sets result false.
                        if ((status = NativeRegistryKeyRemover.DeleteKey(CurrentUserHive, regKeyStore, RegSAM.WOW64_32Key)) == 5L)
                        {
                            message = MessageFormatter2.Format(ResourceStrings.GetString(48581), status);
                            lastDeleteError = StringConcatenator.Concat(lastDeleteError, message);
                            TraceHelper.qtrace_downloadlicense(message, regKeyStore, redirectedHKCU_PerUserStoresPath, 205);
                            result = false;
                        }
                    }
                    catch (System.Exception e)
                    {
                        message = MessageFormatter2.Format(ResourceStrings.GetString(48514), ExceptionFormatter.GetDetails(e));
                        lastDeleteError = StringConcatenator.Concat(lastDeleteError, message);
                        TraceHelper.qtrace_downloadlicense(message, regKeyStore, redirectedHKCU_PerUserStoresPath, 145);
                        result = false;
                    }
                    // The 64-bit delete is attempted even after the 32-bit delete failed or threw,
                    // because each delete has its own try.
                    try
                    {
                        if ((status = NativeRegistryKeyRemover.DeleteKey(CurrentUserHive, regKeyStore, RegSAM.WOW64_64Key)) == 5L)
                        {
                            message = MessageFormatter2.Format(ResourceStrings.GetString(48455), status);
                            lastDeleteError = StringConcatenator.Concat(lastDeleteError, message);
                            TraceHelper.qtrace_downloadlicense(message, regKeyStore, redirectedHKCU_PerUserStoresPath, 210);
                            result = false;
                        }
                    }
                    catch (System.Exception e)
                    {
                        message = MessageFormatter2.Format(ResourceStrings.GetString(48388), ExceptionFormatter.GetDetails(e));
                        lastDeleteError = StringConcatenator.Concat(lastDeleteError, message);
                        TraceHelper.qtrace_downloadlicense(message, regKeyStore, redirectedHKCU_PerUserStoresPath, 150);
                        result = false;
                    }
                }
                else
                {
                    try
                    {
                        // If the managed subtree delete throws, the failure is recorded but the
                        // native 64-bit delete below still runs.
                        RegistrySubKeyTreeRemover.DeleteSubKeyTree(Registry.CurrentUser, regKeyStore);
                    }
                    catch (System.Exception e)
                    {
                        message = MessageFormatter2.Format(ResourceStrings.GetString(48332), ExceptionFormatter.GetDetails(e));
                        lastDeleteError = StringConcatenator.Concat(lastDeleteError, message);
                        TraceHelper.qtrace_downloadlicense(message, regKeyStore, redirectedHKCU_PerUserStoresPath, 155);
                        result = false;
                    }
                    try
                    {
                        long status = 0L;
                        if ((status = NativeRegistryKeyRemover.DeleteKey(CurrentUserHive, regKeyStore, RegSAM.WOW64_64Key)) == 5L)
                        {
                            message = MessageFormatter2.Format(ResourceStrings.GetString(48265), status);
                            lastDeleteError = StringConcatenator.Concat(lastDeleteError, message);
                            TraceHelper.qtrace_downloadlicense(message, regKeyStore, redirectedHKCU_PerUserStoresPath, 210);
                            result = false;
                        }
                    }
                    catch (System.Exception e)
                    {
                        message = MessageFormatter2.Format(ResourceStrings.GetString(48200), ExceptionFormatter.GetDetails(e));
                        lastDeleteError = StringConcatenator.Concat(lastDeleteError, message);
                        TraceHelper.qtrace_downloadlicense(message, regKeyStore, redirectedHKCU_PerUserStoresPath, 190);
                        result = false;
                    }
                }
            }
            catch (System.Exception e)
            {
                // This outer catch appends and traces the message but leaves result unchanged,
                // unlike the per-machine outer catch, which sets result false.
                message = MessageFormatter2.Format(ResourceStrings.GetString(48144), ExceptionFormatter.GetDetails(e));
                lastDeleteError = StringConcatenator.Concat(lastDeleteError, message);
                TraceHelper.qtrace_downloadlicense(message, regKeyStore, redirectedHKCU_PerUserStoresPath, 175);
            }
        }

        bool bRemoveMachineGenericRunOnce = ((storeKeysOptions & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine);
        if (bRemoveMachineGenericRunOnce)
        {
            try
            {
                // Same two-view sequence as for HKCU, using the LocalMachineHive handle.
                if (WoW64Detector.IsWoW64OperatingSystem())
                {
                    long status = 0L;
                    try
                    {
                        if ((status = NativeRegistryKeyRemover.DeleteKey(LocalMachineHive, regKeyStore, RegSAM.WOW64_32Key)) == 5L)
                        {
                            message = MessageFormatter2.Format(ResourceStrings.GetString(49096), status);
                            lastDeleteError = StringConcatenator.Concat(lastDeleteError, message);
                            TraceHelper.qtrace_downloadlicense(message, regKeyStore, redirectedHKCU_PerUserStoresPath, 215);
                            result = false;
                        }
                    }
                    catch (System.Exception e)
                    {
                        message = MessageFormatter2.Format(ResourceStrings.GetString(49048), ExceptionFormatter.GetDetails(e));
                        lastDeleteError = StringConcatenator.Concat(lastDeleteError, message);
                        TraceHelper.qtrace_downloadlicense(message, regKeyStore, redirectedHKCU_PerUserStoresPath, 160);
                        result = false;
                    }
                    try
                    {
                        if ((status = NativeRegistryKeyRemover.DeleteKey(LocalMachineHive, regKeyStore, RegSAM.WOW64_64Key)) == 5L)
                        {
                            message = MessageFormatter2.Format(ResourceStrings.GetString(48924), status);
                            lastDeleteError = StringConcatenator.Concat(lastDeleteError, message);
                            TraceHelper.qtrace_downloadlicense(message, regKeyStore, redirectedHKCU_PerUserStoresPath, 220);
                            result = false;
                        }
                    }
                    catch (System.Exception e)
                    {
                        message = MessageFormatter2.Format(ResourceStrings.GetString(48862), ExceptionFormatter.GetDetails(e));
                        lastDeleteError = StringConcatenator.Concat(lastDeleteError, message);
                        TraceHelper.qtrace_downloadlicense(message, regKeyStore, redirectedHKCU_PerUserStoresPath, 165);
                        result = false;
                    }
                }
                else
                {
                    try
                    {
                        // A managed delete from Registry.LocalMachine. An exception is recorded
                        // and the native delete still follows.
                        RegistrySubKeyTreeRemover.DeleteSubKeyTree(Registry.LocalMachine, regKeyStore);
                    }
                    catch (System.Exception e)
                    {
                        message = MessageFormatter2.Format(ResourceStrings.GetString(48804), ExceptionFormatter.GetDetails(e));
                        lastDeleteError = StringConcatenator.Concat(lastDeleteError, message);
                        TraceHelper.qtrace_downloadlicense(message, regKeyStore, redirectedHKCU_PerUserStoresPath, 170);
                        result = false;
                    }
                    try
                    {
                        // A refused HKLM 64-bit delete (status 5) sets result false.
                        if (NativeRegistryKeyRemover.DeleteKey(LocalMachineHive, regKeyStore, RegSAM.WOW64_64Key) == 5L)
                        {
                            // No message is added to lastDeleteError for this case, so this step
                            // alone can make the method return false while lastDeleteError has no
                            // entry for it.
                            result = false;
                        }
                    }
                    catch (System.Exception e)
                    {
                        message = MessageFormatter2.Format(ResourceStrings.GetString(48862), ExceptionFormatter.GetDetails(e));
                        lastDeleteError = StringConcatenator.Concat(lastDeleteError, message);
                        TraceHelper.qtrace_downloadlicense(message, regKeyStore, redirectedHKCU_PerUserStoresPath, 195);
                        result = false;
                    }
                }
            }
            catch (System.Exception e)
            {
                message = MessageFormatter2.Format(ResourceStrings.GetString(48738), ExceptionFormatter.GetDetails(e));
                lastDeleteError = StringConcatenator.Concat(lastDeleteError, message);
                TraceHelper.qtrace_downloadlicense(message, regKeyStore, redirectedHKCU_PerUserStoresPath, 180);
                result = false;
            }
        }

        // Returns true only if no step set result false. An exception in the per-user outer catch
        // does not change that.
        return result;
    }
}
