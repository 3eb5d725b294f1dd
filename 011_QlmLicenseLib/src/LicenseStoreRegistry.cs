/*
 * Reads, writes and deletes one per-service registry value in HKEY_CURRENT_USER and
 * HKEY_LOCAL_MACHINE on Windows. Each method that touches the registry itself first builds the
 * same kind of key path: a table-looked-up root or the products code, then the service name, then
 * a table-looked-up suffix. It then works on one or both hives, chosen by EStoreKeysOptions flags
 * or a per-machine bool. Writes and deletes go either through the managed Registry API or through
 * helpers that take a hive plus an explicit 32- or 64-bit view, and StaticHolder454.IsEnabled()
 * decides which. Reads fall back from the preferred hive to the other hive and to further reader
 * helpers while the result is empty. Most failures are caught, logged through LogForDebugging with
 * a numeric call-site tag, and reported as bool results and accumulated error text rather than
 * rethrown.
 */
using System;
using System.Runtime.Versioning;
using Microsoft.Win32;
using QlmLicenseLib;

/// <summary>
/// Windows-only, so platform analyzers flag callers that may run elsewhere; every member depends on
/// the Windows registry.
/// </summary>
[SupportedOSPlatform("windows")]
internal class LicenseStoreRegistry
{
    private const string registryStorePath = "IsRegistryStore";
    private const string clsidPath = "Software\\Classes\\CLSID";
    private const string elevationKey = "Elevation";
    /// <summary>
    /// Win32 error code for access denied. VerifyStoreKeyAccess compares native delete results
    /// against it, and any other nonzero result does not count as a failure there.
    /// </summary>
    private const int accessDeniedCode = 5;

    /// <summary>
    /// Predefined Win32 handle values for HKEY_LOCAL_MACHINE and HKEY_CURRENT_USER. They are passed
    /// to StaticHolder464.DeleteKey, which takes a raw hive handle rather than a RegistryKey.
    /// </summary>
    public static UIntPtr LocalMachineHiveHandle = new UIntPtr(0x80000002u);
    public static UIntPtr CurrentUserHiveHandle = new UIntPtr(0x80000001u);

    /// <summary>
    /// Writes pwd1 as the unnamed (default) value of the service key in each hive selected by
    /// options, and returns true if at least one write in any selected hive reported success. bUser
    /// and bMachine say which hive got at least one successful write, and errorMessage collects
    /// text only from specific failure paths.
    /// </summary>
    public static bool DeleteLicenseKeys(string servicename, string pwd1, EStoreKeysOptions options, bool bUseDevice, string productsCode,
        out bool bUser, out bool bMachine, out string errorMessage)
    {
        bUser = false;
        bMachine = false;
        errorMessage = string.Empty;

        string strKeyPath;
        // An empty products code falls back to a fixed table root, so the same service name gives
        // different paths with and without a products code.
        if (StringChecks.IsNullOrEmpty(productsCode))
            strKeyPath = PathCombiner.Combine(StringTable.Lookup(74021), servicename);
        else
            strKeyPath = PathCombiner.Combine(productsCode, servicename);
        strKeyPath = PathCombiner.Combine(strKeyPath, StringTable.Lookup(74011));

        // The flags are tested independently. Options that carry both the per-user and per-machine
        // bits run both blocks, and options with neither bit write nothing and return false.
        if ((options & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser)
        {
            try
            {
                // The value name is empty, so this sets the key's default value. A false result is
                // only logged, and the later writes in this block still run.
                bool bStoring = RegistryKeyProbe.WriteValue(Microsoft.Win32.Registry.CurrentUser, strKeyPath, "", pwd1);
                if (bStoring == false)
                    LogForDebugging(StringTable.Lookup(74232), strKeyPath, productsCode, 230);
                else
                    bUser = true;

                var theKey = RegistryKeyOpener3.OpenKey(Microsoft.Win32.Registry.CurrentUser, strKeyPath);

                // When StaticHolder454 is enabled, the second write happens only if bUseDevice is
                // set, and it goes to the 32-bit view. Otherwise the second write always goes to
                // the 64-bit view at the unmodified path.
                if (StaticHolder454.IsEnabled())
                {
                    if (bUseDevice)
                    {
                        string pathToStore;
                        // With a products code, one table string in the path is swapped for
                        // another before the 32-bit write. Without one, the path used for the
                        // managed write is reused as is.
                        if (StringChecks.IsNullOrEmpty(productsCode) == false)
                            pathToStore = StringReplacer.Replace(strKeyPath, StringTable.Lookup(74161), StringTable.Lookup(74889));
                        else
                            pathToStore = strKeyPath;

                        // Any successful write in this block sets bUser, so a failed managed write
                        // followed by a successful view write still counts as stored for the user.
                        bStoring = StaticHolder455.WriteValue(RegHive.HKEY_CURRENT_USER, pathToStore, RegSAM.WOW64_32Key, "", pwd1);
                        if (bStoring == false)
                        {
                            errorMessage = Holder242.Concat(errorMessage, ErrorFormatter.Format(StringTable.Lookup(75620), pathToStore, pwd1));
                            LogForDebugging(errorMessage, pathToStore, productsCode, 235);
                        }
                        else
                            bUser = true;
                    }
                }
                else
                {
                    // This inner try only logs, so an exception from the 64-bit write leaves bUser
                    // as the earlier managed write set it.
                    try
                    {
                        bStoring = StaticHolder455.WriteValue(RegHive.HKEY_CURRENT_USER, strKeyPath, RegSAM.WOW64_64Key, "", pwd1);
                        if (bStoring == false)
                            LogForDebugging(StringTable.Lookup(75555), strKeyPath, productsCode, 240);
                        else
                            bUser = true;
                    }
                    catch (Exception ex1)
                    {
                        LogForDebugging(MessageFormatter2.Format(StringTable.Lookup(75547), Holder108.GetMessage(ex1)), strKeyPath, productsCode, 241);
                    }
                }
            }
            catch (Exception ex1)
            {
                // The outer catch clears bUser even when the first write already succeeded. An
                // exception anywhere in the block therefore reports the user hive as not stored.
                errorMessage = Holder242.Concat(errorMessage, MessageFormatter2.Format(StringTable.Lookup(75658), Holder108.GetMessage(ex1)));
                LogForDebugging(errorMessage, strKeyPath, productsCode, 245);
                bUser = false;
            }
        }

        // Mirrors the per-user block for HKEY_LOCAL_MACHINE, with bMachine as the flag and the
        // same branch choice on StaticHolder454 and bUseDevice.
        if ((options & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine)
        {
            try
            {
                var bSaved = RegistryKeyProbe.WriteValue(Microsoft.Win32.Registry.LocalMachine, strKeyPath, "", pwd1);

                if (bSaved == false)
                    LogForDebugging(StringTable.Lookup(75390), strKeyPath, productsCode, 250);
                else
                    bMachine = true;

                if (StaticHolder454.IsEnabled())
                {
                    if (bUseDevice)
                    {
                        string pathToStore;
                        if (StringChecks.IsNullOrEmpty(productsCode) == false)
                            pathToStore = StringReplacer.Replace(strKeyPath, StringTable.Lookup(74161), StringTable.Lookup(74889));
                        else
                            pathToStore = strKeyPath;

                        var bStoring = StaticHolder455.WriteValue(RegHive.HKEY_LOCAL_MACHINE, pathToStore, RegSAM.WOW64_32Key, "", pwd1);
                        if (bStoring == false)
                        {
                            errorMessage = Holder242.Concat(errorMessage, ErrorFormatter.Format(StringTable.Lookup(75308), strKeyPath, pwd1));
                            LogForDebugging(errorMessage, pathToStore, productsCode, 255);
                        }
                        else
                            bMachine = true;
                    }
                }
                else
                {
                    try
                    {
                        var bStoring = StaticHolder455.WriteValue(RegHive.HKEY_LOCAL_MACHINE, strKeyPath, RegSAM.WOW64_64Key, "", pwd1);
                        if (bStoring == false)
                            LogForDebugging(StringTable.Lookup(75489), strKeyPath, productsCode, 260);
                        else
                            bMachine = true;
                    }
                    catch (Exception ex1)
                    {
                        LogForDebugging(MessageFormatter2.Format(StringTable.Lookup(75393), Holder108.GetMessage(ex1)), strKeyPath, productsCode, 261);
                    }
                }
            }
            catch (Exception ex1)
            {
                errorMessage = Holder242.Concat(errorMessage, MessageFormatter2.Format(StringTable.Lookup(72009), Holder108.GetMessage(ex1)));
                LogForDebugging(errorMessage, strKeyPath, productsCode, 265);
                // As in the user block, an exception here clears bMachine even if an earlier write
                // in this block had set it.
                bMachine = false;
            }
        }
        // Example: the user write succeeds and the machine write throws, giving bUser = true and
        // bMachine = false, so the method returns true.
        bool iSaved = bUser | bMachine;
        return (iSaved);
    }

    /// <summary>
    /// Writes pwd1 as the default value through both the managed API and the 32-bit view helper for
    /// each selected hive. Only exceptions count as failure; the helpers' bool results are not
    /// checked.
    /// </summary>
    public static bool DeleteLicenseKeysReport(string servicename, string pwd1, EStoreKeysOptions options, string productsCode,
        out bool bUser, out bool bMachine, out string errorMessage)
    {
        bool bResult = true;
        // Both flags start true, so a hive that options does not select is still reported as true.
        // Only a caught exception turns a flag, and the result, to false.
        bUser = true;
        bMachine = true;
        errorMessage = string.Empty;

        string strKeyPath = string.Empty;
        if (StringChecks.IsNullOrEmpty(productsCode))
            strKeyPath = PathCombiner.Combine(StringTable.Lookup(72617), servicename);
        else
            strKeyPath = PathCombiner.Combine(productsCode, servicename);
        strKeyPath = PathCombiner.Combine(strKeyPath, StringTable.Lookup(72270));

        if ((options & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser)
        {
            try
            {
                // If the managed write throws, the 32-bit view write is skipped, because both
                // calls share one try block.
                RegistryKeyProbe.WriteValue(Microsoft.Win32.Registry.CurrentUser, strKeyPath, "", pwd1);
                StaticHolder455.WriteValue(RegHive.HKEY_CURRENT_USER, strKeyPath, RegSAM.WOW64_32Key, "", pwd1);
            }
            catch (Exception)
            {
                // The per-user error text carries only the table message. The per-machine catch
                // below also appends the exception message.
                errorMessage = Holder242.Concat(errorMessage, MessageFormatter.Format(StringTable.Lookup(72276)));
                bResult = false;
                bUser = false;
            }
        }

        if ((options & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine)
        {
            try
            {
                RegistryKeyProbe.WriteValue(Microsoft.Win32.Registry.LocalMachine, strKeyPath, "", pwd1);
                StaticHolder455.WriteValue(RegHive.HKEY_LOCAL_MACHINE, strKeyPath, RegSAM.WOW64_32Key, "", pwd1);
            }
            catch (Exception ex1)
            {
                errorMessage = Holder242.Concat(errorMessage, MessageFormatter2.Format(StringTable.Lookup(72247), Holder108.GetMessage(ex1)));
                bResult = false;
                bMachine = false;
            }
        }
        return bResult;
    }

    /// <summary>
    /// Delegates the whole read to StaticHolder456 with false as the second argument, and builds no
    /// path of its own.
    /// </summary>
    public static string ReadLicenseKeyValue(string servicename, string productsCode)
    {
        string theValue = StaticHolder456.ReadValue(servicename, false, productsCode);
        return theValue;
    }

    /// <summary>
    /// Returns the first non-empty value found along a fallback chain that starts at the hive named
    /// by bPerMachine. Each registry read is backed by a helper read, StaticHolder458 or
    /// StaticHolder459 depending on StaticHolder457.IsEnabled(). The other hive is then tried the
    /// same way, and StaticHolder460 is the last resort.
    /// </summary>
    public static string ResolveStoreValue(string servicename, bool bPerMachine, string productsCode)
    {
        string theValue = string.Empty;
        try
        {
            string strKeyPath = string.Empty;
            if (StringChecks.IsNullOrEmpty(productsCode))
                strKeyPath = PathCombiner.Combine(StringTable.Lookup(73018), servicename);
            else
                strKeyPath = PathCombiner.Combine(productsCode, servicename);
            strKeyPath = PathCombiner.Combine(strKeyPath, StringTable.Lookup(72979));

            // Per-machine order: managed HKLM read, helper read with true, managed HKCU read,
            // helper read with false. Each step runs only when every earlier step returned null or
            // empty.
            if (bPerMachine)
            {
                theValue = RegistryValueReader2.ReadValue(Microsoft.Win32.Registry.LocalMachine, strKeyPath, "");
                if (StringChecks.IsNullOrEmpty(theValue))
                {
                    LogForDebugging(StringTable.Lookup(73187), strKeyPath, productsCode, 5);
                    if (StaticHolder457.IsEnabled())
                    {
                        LogForDebugging(StringTable.Lookup(70511), strKeyPath, productsCode, 10);
                        theValue = StaticHolder458.ReadValue(servicename, true, productsCode);
                    }
                    else
                    {
                        LogForDebugging(StringTable.Lookup(70440), strKeyPath, productsCode, 130);
                        theValue = StaticHolder459.ReadValue(servicename, true, productsCode);
                    }

                    // Reached only after both the HKLM registry read and the per-machine helper
                    // read came back empty.
                    if (StringChecks.IsNullOrEmpty(theValue))
                    {
                        theValue = RegistryValueReader2.ReadValue(Microsoft.Win32.Registry.CurrentUser, strKeyPath, "");
                        if (StringChecks.IsNullOrEmpty(theValue))
                        {
                            LogForDebugging(StringTable.Lookup(70641), strKeyPath, productsCode, 15);
                            if (StaticHolder457.IsEnabled())
                            {
                                LogForDebugging(StringTable.Lookup(70511), strKeyPath, productsCode, 20);
                                theValue = StaticHolder458.ReadValue(servicename, false, productsCode);
                            }
                            else
                            {
                                LogForDebugging(StringTable.Lookup(70440), strKeyPath, productsCode, 130);
                                theValue = StaticHolder459.ReadValue(servicename, false, productsCode);
                            }
                        }
                        else
                            LogForDebugging(StringTable.Lookup(67723), strKeyPath, productsCode, 25);
                    }
                }
                else
                    LogForDebugging(StringTable.Lookup(68431), strKeyPath, productsCode, 30);
            }
            else
            {
                // Per-user order reverses the hives: managed HKCU read, helper read with false,
                // managed HKLM read, helper read with true.
                theValue = RegistryValueReader2.ReadValue(Microsoft.Win32.Registry.CurrentUser, strKeyPath, "");
                if (StringChecks.IsNullOrEmpty(theValue))
                {
                    LogForDebugging(StringTable.Lookup(70641), strKeyPath, productsCode, 35);
                    if (StaticHolder457.IsEnabled())
                    {
                        LogForDebugging(StringTable.Lookup(70511), strKeyPath, productsCode, 40);
                        theValue = StaticHolder458.ReadValue(servicename, false, productsCode);
                    }
                    else
                    {
                        LogForDebugging(StringTable.Lookup(70440), strKeyPath, productsCode, 135);
                        theValue = StaticHolder459.ReadValue(servicename, false, productsCode);
                    }

                    // Example: an empty HKCU read and an empty helper read lead to the HKLM
                    // registry read, and a non-empty result there ends the chain without calling
                    // any further helper.
                    if (StringChecks.IsNullOrEmpty(theValue))
                    {
                        theValue = RegistryValueReader2.ReadValue(Microsoft.Win32.Registry.LocalMachine, strKeyPath, "");
                        if (StringChecks.IsNullOrEmpty(theValue))
                        {
                            LogForDebugging(StringTable.Lookup(73187), strKeyPath, productsCode, 45);
                            if (StaticHolder457.IsEnabled())
                            {
                                LogForDebugging(StringTable.Lookup(70511), strKeyPath, productsCode, 50);
                                theValue = StaticHolder458.ReadValue(servicename, true, productsCode);
                            }
                            else
                            {
                                LogForDebugging(StringTable.Lookup(70440), strKeyPath, productsCode, 140);
                                theValue = StaticHolder459.ReadValue(servicename, true, productsCode);
                            }
                        }
                        else
                            LogForDebugging(StringTable.Lookup(65986), strKeyPath, productsCode, 185);
                    }
                }
                else
                    LogForDebugging(StringTable.Lookup(67723), strKeyPath, productsCode, 55);
            }
        }
        catch
        {
        }

        // Runs after the try block even when an exception cut the chain short. It applies only
        // when StaticHolder457 is enabled and nothing was found, and it passes the original
        // bPerMachine choice.
        if (StringChecks.IsNullOrEmpty(theValue) && StaticHolder457.IsEnabled())
        {
            LogForDebugging(StringTable.Lookup(70511), "", productsCode, 66);
            theValue = StaticHolder460.ReadValue(servicename, bPerMachine, productsCode);
        }
        return theValue;
    }

    /// <summary>
    /// Reads the default value with StaticHolder461 from the preferred hive and, if that is empty,
    /// from the other hive. Unlike ResolveStoreValue it uses no helper fallbacks, and it swallows
    /// every exception, returning what it found so far.
    /// </summary>
    public static string ReadStoreValueFromHives(string servicename, bool bPerMachine, string productsCode)
    {
        string theValue = string.Empty;
        try
        {
            string strKeyPath = string.Empty;
            if (StringChecks.IsNullOrEmpty(productsCode))
                strKeyPath = PathCombiner.Combine(StringTable.Lookup(66829), servicename);
            else
                strKeyPath = PathCombiner.Combine(productsCode, servicename);
            strKeyPath = PathCombiner.Combine(strKeyPath, StringTable.Lookup(67030));

            // Two reads at most: bPerMachine picks which hive is tried first, and the second hive
            // is read only when the first gave null or empty.
            if (bPerMachine)
            {
                theValue = StaticHolder461.ReadValue(RegHive.HKEY_LOCAL_MACHINE, strKeyPath, "");
                if (StringChecks.IsNullOrEmpty(theValue))
                {
                    LogForDebugging(StringTable.Lookup(130371), strKeyPath, productsCode, 65);
                    theValue = StaticHolder461.ReadValue(RegHive.HKEY_CURRENT_USER, strKeyPath, "");
                    if (StringChecks.IsNullOrEmpty(theValue))
                        LogForDebugging(StringTable.Lookup(130334), strKeyPath, productsCode, 70);
                    else
                        LogForDebugging(Holder242.Concat(StringTable.Lookup(128620), theValue), strKeyPath, productsCode, 75);
                }
                else
                    LogForDebugging(StringTable.Lookup(124376), strKeyPath, productsCode, 80);
            }
            else
            {
                theValue = StaticHolder461.ReadValue(RegHive.HKEY_CURRENT_USER, strKeyPath, "");
                if (StringChecks.IsNullOrEmpty(theValue))
                {
                    LogForDebugging(StringTable.Lookup(124317), strKeyPath, productsCode, 85);
                    theValue = StaticHolder461.ReadValue(RegHive.HKEY_LOCAL_MACHINE, strKeyPath, "");
                    if (StringChecks.IsNullOrEmpty(theValue))
                        LogForDebugging(StringTable.Lookup(123993), strKeyPath, productsCode, 90);
                    else
                        LogForDebugging(StringTable.Lookup(124376), strKeyPath, productsCode, 95);
                }
                else
                    LogForDebugging(Holder242.Concat(StringTable.Lookup(121513), theValue), strKeyPath, productsCode, 100);
            }
        }
        catch
        {
        }
        return theValue;
    }

    /// <summary>
    /// The strict and lenient entry points differ only in the bStrict flag passed to
    /// ReadStoreKeyData.
    /// </summary>
    public static string ReadLicenseValueStrict(string servicename, bool bPerMachine, string productsCode)
    {
        return ReadStoreKeyData(servicename, bPerMachine, productsCode, true);
    }

    public static string ReadLicenseValueLenient(string servicename, bool bPerMachine, string productsCode)
    {
        return ReadStoreKeyData(servicename, bPerMachine, productsCode, false);
    }

    /// <summary>
    /// Reads the default value from a single hive, using StaticHolder461 when bStrict is true and
    /// StaticHolder463 otherwise. Exceptions are written to Holder128's log, and an empty string is
    /// returned unless a value was already read.
    /// </summary>
    public static string ReadStoreKeyData(string servicename, bool bPerMachine, string productsCode, bool bStrict)
    {
        string theValue = string.Empty;
        try
        {
            string strKeyPath = string.Empty;
            if (StringChecks.IsNullOrEmpty(productsCode))
                strKeyPath = PathCombiner.Combine(StringTable.Lookup(121965), servicename);
            else
                strKeyPath = PathCombiner.Combine(productsCode, servicename);
            strKeyPath = PathCombiner.Combine(strKeyPath, StringTable.Lookup(121917));

            // The per-machine branch reads HKLM only and has no fallback to HKCU or to another
            // reader.
            if (bPerMachine)
            {
                if (bStrict)
                    theValue = StaticHolder461.ReadValue(RegHive.HKEY_LOCAL_MACHINE, strKeyPath, "");
                else
                    theValue = StaticHolder463.ReadValue(RegHive.HKEY_LOCAL_MACHINE, strKeyPath, "");

                if (StringChecks.IsNullOrEmpty(theValue))
                    LogForDebugging(StringTable.Lookup(121859), strKeyPath, productsCode, 105);
                else
                    LogForDebugging(StringTable.Lookup(122660), strKeyPath, productsCode, 110);
            }
            else
            {
                if (bStrict)
                    theValue = StaticHolder461.ReadValue(RegHive.HKEY_CURRENT_USER, strKeyPath, "");
                else
                    theValue = StaticHolder463.ReadValue(RegHive.HKEY_CURRENT_USER, strKeyPath, "");

                // Per-user only: an empty result is retried once with StaticHolder463 on HKCU. In
                // strict mode this is a fallback from StaticHolder461. In lenient mode it repeats
                // the same read.
                if (StringChecks.IsNullOrEmpty(theValue))
                    theValue = StaticHolder463.ReadValue(RegHive.HKEY_CURRENT_USER, strKeyPath, "");

                if (StringChecks.IsNullOrEmpty(theValue))
                    LogForDebugging(StringTable.Lookup(122632), strKeyPath, productsCode, 115);
                else
                    LogForDebugging(Holder242.Concat(StringTable.Lookup(122831), theValue), strKeyPath, productsCode, 120);
            }
        }
        catch (Exception ex1)
        {
            // Unlike the other readers, this one does not swallow exceptions silently; the message
            // goes to Holder128.WriteLog before the current value is returned.
            Holder128.WriteLog(Holder108.GetMessage(ex1));
        }
        return theValue;
    }

    /// <summary>
    /// Deletes the service key in each selected hive and returns false when a delete reports access
    /// denied or throws. Every failure message is appended to errorMessage, so one call can report
    /// several. Each delete has its own try, so a failure in one view or hive does not stop the
    /// others.
    /// </summary>
    public static bool VerifyStoreKeyAccess(string servicename, string productsCode, EStoreKeysOptions options, out string errorMessage)
    {
        bool bOk = true;
        string strKeyPath = string.Empty;
        string theMessage = string.Empty;
        errorMessage = string.Empty;

        if (StringChecks.IsNullOrEmpty(productsCode))
            strKeyPath = PathCombiner.Combine(StringTable.Lookup(122571), servicename);
        else
            strKeyPath = PathCombiner.Combine(productsCode, servicename);
        strKeyPath = PathCombiner.Combine(strKeyPath, StringTable.Lookup(122549));

        if ((options & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser)
        {
            try
            {
                // With StaticHolder454 enabled, the key is deleted through the raw HKCU handle in
                // both the 32-bit and the 64-bit view. Otherwise the managed subtree delete
                // replaces the 32-bit native delete.
                if (StaticHolder454.IsEnabled())
                {
                    long theResult = 0L;
                    try
                    {
                        theResult = StaticHolder464.DeleteKey(CurrentUserHiveHandle, strKeyPath, RegSAM.WOW64_32Key);
                        // Only result code 5 counts as failure. A zero or any other code leaves
                        // bOk unchanged and logs nothing.
                        if (theResult == accessDeniedCode)
                        {
                            theMessage = MessageFormatter2.Format(StringTable.Lookup(119082), (object)theResult);
                            errorMessage = Holder242.Concat(errorMessage, theMessage);
                            LogForDebugging(theMessage, strKeyPath, productsCode, 205);
                            bOk = false;
                        }
                    }
                    catch (Exception ex1)
                    {
                        theMessage = MessageFormatter2.Format(StringTable.Lookup(119208), Holder108.GetMessage(ex1));
                        errorMessage = Holder242.Concat(errorMessage, theMessage);
                        LogForDebugging(theMessage, strKeyPath, productsCode, 145);
                        bOk = false;
                    }
                    try
                    {
                        theResult = StaticHolder464.DeleteKey(CurrentUserHiveHandle, strKeyPath, RegSAM.WOW64_64Key);
                        if (theResult == accessDeniedCode)
                        {
                            theMessage = MessageFormatter2.Format(StringTable.Lookup(118877), (object)theResult);
                            errorMessage = Holder242.Concat(errorMessage, theMessage);
                            LogForDebugging(theMessage, strKeyPath, productsCode, 210);
                            bOk = false;
                        }
                    }
                    catch (Exception ex1)
                    {
                        theMessage = MessageFormatter2.Format(StringTable.Lookup(118814), Holder108.GetMessage(ex1));
                        errorMessage = Holder242.Concat(errorMessage, theMessage);
                        LogForDebugging(theMessage, strKeyPath, productsCode, 150);
                        bOk = false;
                    }
                }
                else
                {
                    try
                    {
                        // Deletes through the managed RegistryKey for HKCU before the native
                        // 64-bit delete below, and both always run.
                        StaticHolder465.DeleteSubKeyTree(Microsoft.Win32.Registry.CurrentUser, strKeyPath);
                    }
                    catch (Exception ex1)
                    {
                        theMessage = MessageFormatter2.Format(StringTable.Lookup(118950), Holder108.GetMessage(ex1));
                        errorMessage = Holder242.Concat(errorMessage, theMessage);
                        LogForDebugging(theMessage, strKeyPath, productsCode, 155);
                        bOk = false;
                    }
                    try
                    {
                        long theResult = 0L;
                        theResult = StaticHolder464.DeleteKey(CurrentUserHiveHandle, strKeyPath, RegSAM.WOW64_64Key);
                        if (theResult == accessDeniedCode)
                        {
                            theMessage = MessageFormatter2.Format(StringTable.Lookup(119574), (object)theResult);
                            errorMessage = Holder242.Concat(errorMessage, theMessage);
                            LogForDebugging(theMessage, strKeyPath, productsCode, 210);
                            bOk = false;
                        }
                    }
                    catch (Exception ex1)
                    {
                        theMessage = MessageFormatter2.Format(StringTable.Lookup(119760), Holder108.GetMessage(ex1));
                        errorMessage = Holder242.Concat(errorMessage, theMessage);
                        LogForDebugging(theMessage, strKeyPath, productsCode, 190);
                        bOk = false;
                    }
                }
            }
            catch (Exception ex1)
            {
                // This outer per-user catch records the message but leaves bOk unchanged; the
                // per-machine outer catch below sets it to false.
                theMessage = MessageFormatter2.Format(StringTable.Lookup(120547), Holder108.GetMessage(ex1));
                errorMessage = Holder242.Concat(errorMessage, theMessage);
                LogForDebugging(theMessage, strKeyPath, productsCode, 175);
            }
        }

        // Mirrors the per-user block for HKEY_LOCAL_MACHINE, using LocalMachineHiveHandle for the
        // native deletes.
        if ((options & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine)
        {
            try
            {
                if (StaticHolder454.IsEnabled())
                {
                    long theResult = 0L;
                    try
                    {
                        theResult = StaticHolder464.DeleteKey(LocalMachineHiveHandle, strKeyPath, RegSAM.WOW64_32Key);
                        if (theResult == accessDeniedCode)
                        {
                            theMessage = MessageFormatter2.Format(StringTable.Lookup(120493), (object)theResult);
                            errorMessage = Holder242.Concat(errorMessage, theMessage);
                            LogForDebugging(theMessage, strKeyPath, productsCode, 215);
                            bOk = false;
                        }
                    }
                    catch (Exception ex1)
                    {
                        theMessage = MessageFormatter2.Format(StringTable.Lookup(117401), Holder108.GetMessage(ex1));
                        errorMessage = Holder242.Concat(errorMessage, theMessage);
                        LogForDebugging(theMessage, strKeyPath, productsCode, 160);
                        bOk = false;
                    }
                    try
                    {
                        theResult = StaticHolder464.DeleteKey(LocalMachineHiveHandle, strKeyPath, RegSAM.WOW64_64Key);
                        if (theResult == accessDeniedCode)
                        {
                            theMessage = MessageFormatter2.Format(StringTable.Lookup(118027), (object)theResult);
                            errorMessage = Holder242.Concat(errorMessage, theMessage);
                            LogForDebugging(theMessage, strKeyPath, productsCode, 220);
                            bOk = false;
                        }
                    }
                    catch (Exception ex1)
                    {
                        theMessage = MessageFormatter2.Format(StringTable.Lookup(118238), Holder108.GetMessage(ex1));
                        errorMessage = Holder242.Concat(errorMessage, theMessage);
                        LogForDebugging(theMessage, strKeyPath, productsCode, 165);
                        bOk = false;
                    }
                }
                else
                {
                    try
                    {
                        StaticHolder465.DeleteSubKeyTree(Microsoft.Win32.Registry.LocalMachine, strKeyPath);
                    }
                    catch (Exception ex1)
                    {
                        theMessage = MessageFormatter2.Format(StringTable.Lookup(117874), Holder108.GetMessage(ex1));
                        errorMessage = Holder242.Concat(errorMessage, theMessage);
                        LogForDebugging(theMessage, strKeyPath, productsCode, 170);
                        bOk = false;
                    }
                    try
                    {
                        // Here an access-denied result sets bOk to false without adding any text
                        // to errorMessage or logging it.
                        if (StaticHolder464.DeleteKey(LocalMachineHiveHandle, strKeyPath, RegSAM.WOW64_64Key) == accessDeniedCode)
                            bOk = false;
                    }
                    catch (Exception ex1)
                    {
                        theMessage = MessageFormatter2.Format(StringTable.Lookup(118238), Holder108.GetMessage(ex1));
                        errorMessage = Holder242.Concat(errorMessage, theMessage);
                        LogForDebugging(theMessage, strKeyPath, productsCode, 195);
                        bOk = false;
                    }
                }
            }
            catch (Exception ex1)
            {
                theMessage = MessageFormatter2.Format(StringTable.Lookup(115552), Holder108.GetMessage(ex1));
                errorMessage = Holder242.Concat(errorMessage, theMessage);
                LogForDebugging(theMessage, strKeyPath, productsCode, 180);
                bOk = false;
            }
        }
        return bOk;
    }

    #region support functions

    /// <summary>
    /// True when StaticHolder466.GetSize() is below 8. For example, 4 gives true, and 8 or 16 gives
    /// false.
    /// </summary>
    private static bool IsBelowSizeThreshold()
    {
        bool bWide = StaticHolder466.GetSize() >= 8;
        if (bWide)
            return false;
        return true;
    }

    /// <summary>
    /// The exact complement of IsBelowSizeThreshold: true for a size of 8 or more.
    /// </summary>
    private static bool IsAtSizeThreshold()
    {
        bool bWide = StaticHolder466.GetSize() >= 8;
        if (bWide)
            return true;
        return false;
    }

    /// <summary>
    /// Writes one log entry at the first argument 4, tagged with the caller's numeric call-site
    /// value and combining the message with the key path. productsCode is accepted but not included
    /// in the entry.
    /// </summary>
    private static void LogForDebugging(string message, string keyPath, string productsCode, int line)
    {
        StaticHolder118.WriteLog(4, line, StringTable.Lookup(115895), ErrorFormatter.Format(StringTable.Lookup(116430), message, keyPath));
    }

    #endregion
}
