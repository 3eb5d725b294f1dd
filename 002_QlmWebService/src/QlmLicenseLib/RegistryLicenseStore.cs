/*
 * Stores, reads and deletes a product's license string as the default value of a per-product key
 * in the Windows registry, at user level (HKEY_CURRENT_USER), machine level (HKEY_LOCAL_MACHINE)
 * or both. Every public method builds the key path the same way: the override root, or
 * QlmConstants.SoftwareKeyLM when the override is empty, then the product name, then a settings
 * suffix. The suffix differs by method, so the write, read and delete paths only meet where they
 * use the same suffix. Which registry view (plain, 32-bit or 64-bit) is used depends on the
 * version number from OsVersionProvider, tested through IsVersion8OrLater and IsBeforeVersion8.
 * Failures are reported through LogStoreRegistryMessage and an accumulated errorMessage rather
 * than thrown.
 */
namespace QlmLicenseLib {
    using System;
    using System.Text.RegularExpressions;
    using Microsoft.Win32;
    using System.Security.Principal;
    using System.Linq;
    using System.Runtime.Versioning;

    // **********************************
    // Helper functions to get and set keys
    // from the Windows Registry
    // **********************************
    [SupportedOSPlatform("windows")]
    internal class RegistryLicenseStore {
        private const string IsRegistryStore = "IsRegistryStore";
        /// <summary>
        /// Raw hive handle values, matching the Windows API's predefined HKEY_LOCAL_MACHINE and
        /// HKEY_CURRENT_USER handles, given to RegistryAccess.DeleteKey, which takes a handle
        /// rather than a RegHive value.
        /// </summary>
        public static UIntPtr LocalMachineHive = new UIntPtr(0x80000002);
        public static UIntPtr CurrentUserHive = new UIntPtr(0x80000001);

        const string regStringLocal = "Software\\Classes\\CLSID";

        const string regStringLocalElevation = "Elevation";
        const int Request_Registry_Values = 5;

        /// <summary>
        /// Event type passed to QlmLicense.LogEvent for every message this class logs.
        /// </summary>
        const int InformationEventType = 4;

        #region      StoreRegistry 
        // ********************************
        // Methods to get and set entries to - and
        // from the Registry
        // ********************************

        // Store a registry value in either HKEY_CURREN_USER or HKEY_LOCAL_MACHINE
        public static bool WriteLicenseKeys(string name, string data, EStoreKeysOptions options, bool write32BitEntries, string overrideKeyStoreRegistry, out bool userLevelResult, out bool machineLevelResult, out string errorMessage) {
            // WriteLicenseKeys returns false only when an exception escapes a whole level's block;
            // a write that merely returns false is logged and leaves the result true. The out
            // flags are set true as soon as any write at that level succeeds, so userLevelResult
            // can be true even when a later 32-bit write fails.
            bool result = true;
            userLevelResult = false;
            machineLevelResult = false;
            errorMessage = String.Empty;

            // The override root is joined to the name with no separator, so it must supply its own
            // trailing backslash; for example, root "Software\\Vendor\\" with name "App" gives
            // "Software\\Vendor\\App" plus the suffix.
            string productKey;
            if (String.IsNullOrEmpty(overrideKeyStoreRegistry)) {
                productKey = QlmConstants.SoftwareKeyLM + name;
            }
            else {
                productKey = overrideKeyStoreRegistry + name;
            }

            // SettingsKey is the suffix that ReadStoredLicenseKey and DeleteStoreKeys also use, so
            // keys written here are the ones those methods look up and remove first.
            productKey = productKey + QlmConstants.SettingsKey;

            // Store in user level registry
            if ((options & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser) {
                try {
                    // First write goes through IsRegistryKey using the process's default registry
                    // view; the value name "" targets the key's default value.
                    if (!IsRegistryKey.SetValue(Registry.CurrentUser, productKey, "", data)) {
                        LogStoreRegistryMessage(QlmLicense.QlmCouldNotStoreLicenseString, productKey, overrideKeyStoreRegistry, 230);
                    }
                    else {
                        userLevelResult = true;
                    }

                    // Runs whether or not the write above succeeded, and only for the user-level
                    // key.
                    Holder329.SetHiddenFlag(Registry.CurrentUser, productKey);

                    // On version 8 or later, the extra write happens only when write32BitEntries
                    // is set. Before version 8 a 64-bit view write always follows and the flag is
                    // ignored.
                    if (IsVersion8OrLater()) {
                        // Do 32 bit entries too
                        if (write32BitEntries) {
                            // Without an override, the 32-bit path is built by replacing
                            // QlmConstants.WOWNode with WOWNode32. Regex.Replace reads WOWNode as
                            // a pattern, and the path is unchanged when nothing matches. With an
                            // override, the same path is written in the 32-bit view.
                            string productKey32;
                            if (String.IsNullOrEmpty(overrideKeyStoreRegistry)) {
                                productKey32 = Regex.Replace(productKey, QlmConstants.WOWNode, QlmConstants.WOWNode32);
                            }
                            else {
                                productKey32 = productKey;
                            }
                            // Writes through the explicit WOW64_32Key view, so the value lands in
                            // the 32-bit registry view whatever the bitness of the calling
                            // process.
                            if (!RegistryAccess.SetStringValue(RegHive.HKEY_CURRENT_USER, productKey32, RegSAM.WOW64_32Key, "", data)) {
                                errorMessage += ": " + String.Format(QlmLicense.QlmLicenseLibraryConstants.QlmCouldNotStoreLicenseString32, productKey32, data);
                                LogStoreRegistryMessage(errorMessage, productKey32, overrideKeyStoreRegistry, 235);
                            }
                            else {
                                userLevelResult = true;
                            }
                        }
                    }
                    else {
                        // This inner try keeps a failed 64-bit write from reaching the outer
                        // catch, so it is logged but never clears result.
                        try {
                            // Do 64 bit entries
                            if (!RegistryAccess.SetStringValue(RegHive.HKEY_CURRENT_USER, productKey, RegSAM.WOW64_64Key, "", data)) {
                                LogStoreRegistryMessage(QlmLicense.QlmLicenseLibraryConstants.QlmCouldNotStoreLicenseString, productKey, overrideKeyStoreRegistry, 240);
                            }
                            else {
                                userLevelResult = true;
                            }
                        }
                        catch (Exception e) {
                            LogStoreRegistryMessage(QlmLicense.QlmLicenseLibraryConstants.QlmCouldNotStoreLicenseString64 + ": " + ExceptionFormatter.GetExceptionText(e), productKey, overrideKeyStoreRegistry, 241);
                        }
                    }

                }
                catch (Exception e) {
                    // errorMessage collects ": "-prefixed fragments across both levels, so a
                    // caller can get messages from several failures in one string.
                    errorMessage += ": " + QlmLicense.QlmCouldNotStoreLicenseString + ": " + ExceptionFormatter.GetExceptionText(e);
                    result = false;
                    LogStoreRegistryMessage(errorMessage, productKey, overrideKeyStoreRegistry, 245);
                }
            }

            // Store in machine level registry
            if ((options & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine) {
                try {
                    // Machine-level writes repeat the user-level steps against HKEY_LOCAL_MACHINE,
                    // without the hidden-flag step. Writing there usually needs an elevated
                    // process; a failure is caught and logged like any other.
                    if (!IsRegistryKey.SetValue(Registry.LocalMachine, productKey, "", data)) {
                        LogStoreRegistryMessage(QlmLicense.QlmLicenseLibraryConstants.QlmCouldNotLoadLicenses, productKey, overrideKeyStoreRegistry, 250);
                    }
                    else {
                        machineLevelResult = true;
                    }

                    // Same version split as at user level: on version 8 or later an optional
                    // 32-bit copy, before version 8 a 64-bit copy.
                    if (IsVersion8OrLater()) {
                        // Do 32 bit entries too
                        if (write32BitEntries) {
                            string productKey32;
                            if (String.IsNullOrEmpty(overrideKeyStoreRegistry)) {
                                // Same regex swap of WOWNode for WOWNode32 as the user-level
                                // branch, applied to the machine-level key.
                                productKey32 = Regex.Replace(productKey, QlmConstants.WOWNode, QlmConstants.WOWNode32);
                            }
                            else {
                                productKey32 = productKey;
                            }

                            // Only this branch adds text to errorMessage when the write returns
                            // false. The plain and 64-bit write failures are logged but leave
                            // errorMessage unchanged.
                            if (!RegistryAccess.SetStringValue(RegHive.HKEY_LOCAL_MACHINE, productKey32, RegSAM.WOW64_32Key, "", data)) {
                                errorMessage += ": " + String.Format(QlmLicense.QlmLicenseLibraryConstants.QlmCouldNotStoreLicenseString32, productKey32, data);
                                LogStoreRegistryMessage(errorMessage, productKey32, overrideKeyStoreRegistry, 255);
                            }
                            else {
                                machineLevelResult = true;
                            }
                        }
                    }
                    else {
                        // Do 64 bit entries
                        try {
                            // As at user level, a returned false or a thrown exception here is
                            // logged only and does not change result.
                            if (!RegistryAccess.SetStringValue(RegHive.HKEY_LOCAL_MACHINE, productKey, RegSAM.WOW64_64Key, "", data)) {
                                LogStoreRegistryMessage(QlmLicense.QlmLicenseLibraryConstants.QlmCouldNotStoreLicenseString64, productKey, overrideKeyStoreRegistry, 260);
                            }
                            else {
                                machineLevelResult = true;
                            }
                        }
                        catch (Exception e) {
                            LogStoreRegistryMessage(QlmLicense.QlmLicenseLibraryConstants.QlmCouldNotStoreLicenseString64 + ": " + ExceptionFormatter.GetExceptionText(e), productKey, overrideKeyStoreRegistry, 261);
                        }
                    }
                }
                catch (Exception e) {
                    // Reached only when an exception escapes the machine-level block, for example
                    // from IsRegistryKey.SetValue. Both result and errorMessage then show the
                    // failure.
                    errorMessage += ": " + QlmLicense.QlmCouldNotStoreLicenseString + ": " + ExceptionFormatter.GetExceptionText(e);
                    result = false;
                    LogStoreRegistryMessage(errorMessage, productKey, overrideKeyStoreRegistry, 265);
                }
            }

            // Order matters to callers: the user level is always attempted before the machine
            // level, and a failure at one level does not stop the other.
            return result;

        } // END Store Registry
        #endregion



        #region      StoreRegistry2
        /// <summary>
        /// A variant that writes under QlmConstants.SettingsKeyHidden rather than SettingsKey, so
        /// ReadStoredLicenseKey and DeleteStoreKeys never reach these entries. Out flags start true
        /// and only an exception turns them false. The boolean results of the two writes are
        /// ignored, so a write that returns false still counts as success.
        /// </summary>
        public static bool WriteLicenseKeysWithoutResults(string name, string data, EStoreKeysOptions options, string overrideKeyStoreRegistry, out bool userLevelResult, out bool machineLevelResult, out string errorMessage) {
            bool result = true;
            machineLevelResult = true;
            userLevelResult = true;
            errorMessage = String.Empty;
            string productKey;
            if (String.IsNullOrEmpty(overrideKeyStoreRegistry)) {
                productKey = QlmConstants.SoftwareKeyLM + name;
            }
            else {
                productKey = overrideKeyStoreRegistry + name;
            }
            // SettingsKeyHidden is the only suffix the write here uses. The path is otherwise
            // built the same way as in WriteLicenseKeys.
            productKey = productKey + QlmConstants.SettingsKeyHidden;

            // Store in user level registry
            if ((options & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser) {
                try {
                    // Each level writes the same path twice: once in the default view through
                    // IsRegistryKey and once in the 32-bit view through RegistryAccess. There is
                    // no OS version check and no WOWNode substitution.
                    IsRegistryKey.SetValue(Registry.CurrentUser, productKey, "", data);
                    RegistryAccess.SetStringValue(RegHive.HKEY_CURRENT_USER, productKey, RegSAM.WOW64_32Key, "", data);
                }
                catch (Exception) {
                    // The user-level catch adds a fixed message without the exception text. The
                    // machine-level catch below includes the exception text.
                    errorMessage += ": " + String.Format(QlmLicenseLibraryConstants.QlmCouldNotStoreInHKEY_CURRENT_USER_Error);
                    result = false;
                    userLevelResult = false;
                }
            }

            // Store in machine level registry
            if ((options & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine) {
                try {
                    // If the first write throws, the 32-bit write below is skipped for this level.
                    IsRegistryKey.SetValue(Registry.LocalMachine, productKey, "", data);
                    RegistryAccess.SetStringValue(RegHive.HKEY_LOCAL_MACHINE, productKey, RegSAM.WOW64_32Key, "", data);
                }
                catch (Exception e) {
                    errorMessage += ": " + QlmLicense.QlmCouldNotStoreLicenseString + ": " + ExceptionFormatter.GetExceptionText(e);
                    result = false;
                    machineLevelResult = false;
                }
            }

            // True unless at least one level threw; with neither option flag set, nothing is
            // written and true is returned.
            return result;
        } // END Store Registry
        #endregion


        /// <summary>
        /// Convenience entry point that always prefers the user-level license, with
        /// HKEY_CURRENT_USER checked before HKEY_LOCAL_MACHINE.
        /// </summary>
        public static string GetStoredLicenseKey(string name, string overrideKeyStoreRegistry) {
            return ReadStoredLicenseKey(name, false, overrideKeyStoreRegistry);
        }

        /// <summary>
        /// Returns the first non-empty license string found, or string.Empty. For each hive it
        /// reads the SettingsKey path in the default view, then the SettingsKeyWOW64 path in a
        /// version-chosen view (64-bit before version 8, 32-bit otherwise). The preferred hive is
        /// fully tried before the other. Example, favor false on version 10: HKEY_CURRENT_USER
        /// plain, HKEY_CURRENT_USER 32-bit, HKEY_LOCAL_MACHINE plain, HKEY_LOCAL_MACHINE 32-bit,
        /// with the last fallback skipped.
        /// </summary>
        public static string ReadStoredLicenseKey(string name, bool favorMachineLevelLicenseKey, string overrideKeyStoreRegistry) {
            string result = string.Empty;

            try {
                string productKey = string.Empty;

                // Get the Entitlements key name
                if (String.IsNullOrEmpty(overrideKeyStoreRegistry)) {
                    productKey = QlmConstants.SoftwareKeyLM + name;
                }
                else {
                    productKey = overrideKeyStoreRegistry + name;
                }

                // SettingsKey applies only to the IsRegistryKey reads in this method. The
                // view-specific helpers build their own paths with other suffixes.
                productKey = productKey + QlmConstants.SettingsKey;

                // favorMachineLevelLicenseKey only changes the order of the hives; either way both
                // are searched until a value is found.
                if (favorMachineLevelLicenseKey) {
                    // First check HKEY_LOCAL_MACHINE
                    result = IsRegistryKey.GetStringValue(Registry.LocalMachine, productKey, "");
                    // An empty string and a missing value are treated the same: both move the
                    // search on to the next location.
                    if (String.IsNullOrEmpty(result)) {
                        LogStoreRegistryMessage(QlmLicense.QlmLibraryCheckingMachineLevelLicense, productKey, overrideKeyStoreRegistry, 5);
                        // The view to try is chosen by OS version: the 64-bit view before version
                        // 8, the 32-bit view from version 8 onward.
                        if (IsBeforeVersion8()) {
                            LogStoreRegistryMessage(QlmLicense.QlmLibraryChecking64BitMachineLevelLicense, productKey, overrideKeyStoreRegistry, 10);
                            result = ReadLicenseKey64(name, true, overrideKeyStoreRegistry);
                        }
                        else {
                            LogStoreRegistryMessage(QlmLicense.QlmLibraryChecking32BitMachineLevelLicense, productKey, overrideKeyStoreRegistry, 130);
                            result = ReadLicenseKey32(name, true, overrideKeyStoreRegistry);
                        }
                        // No Machine level so check user level HKEY_CURRENT_USER
                        if (String.IsNullOrEmpty(result)) {
                            // Reached only when every machine-level lookup returned empty; the
                            // user-level search then follows the same two steps.
                            result = IsRegistryKey.GetStringValue(Registry.CurrentUser, productKey, "");
                            if (String.IsNullOrEmpty(result)) {
                                LogStoreRegistryMessage(QlmLicense.QlmLibraryChecking64BitUserLevelLicense, productKey, overrideKeyStoreRegistry, 15);
                                if (IsBeforeVersion8()) {
                                    LogStoreRegistryMessage(QlmLicense.QlmLibraryChecking2264BitUserLevelLicense, productKey, overrideKeyStoreRegistry, 20);
                                    result = ReadLicenseKey64(name, false, overrideKeyStoreRegistry);
                                }
                                else {
                                    LogStoreRegistryMessage(QlmLicense.QlmLibraryChecking32BitUserLevelLicense, productKey, overrideKeyStoreRegistry, 130);
                                    result = ReadLicenseKey32(name, false, overrideKeyStoreRegistry);
                                }
                            }
                            else {
                                LogStoreRegistryMessage(QlmLicense.QlmLibraryNoUserLevelLicense, productKey, overrideKeyStoreRegistry, 25);
                            }
                        }
                    }
                    else {
                        LogStoreRegistryMessage(QlmLicense.QlmLibraryNoMachineLevelLicense, productKey, overrideKeyStoreRegistry, 30);
                    }
                }
                else {
                    // Try User Level First
                    result = IsRegistryKey.GetStringValue(Registry.CurrentUser, productKey, "");
                    // The user-first branch mirrors the machine-first one with the hives swapped.
                    if (String.IsNullOrEmpty(result)) {
                        LogStoreRegistryMessage(QlmLicense.QlmLibraryNoUserLevelLicense, productKey, overrideKeyStoreRegistry, 35);
                        if (IsBeforeVersion8()) {
                            LogStoreRegistryMessage(QlmLicense.QlmLibraryChecking64BitUserLevelLicense, productKey, overrideKeyStoreRegistry, 40);
                            result = ReadLicenseKey64(name, false, overrideKeyStoreRegistry);
                        }
                        else {
                            LogStoreRegistryMessage(QlmLicense.QlmLibraryChecking32BitUserLevelLicense, productKey, overrideKeyStoreRegistry, 135);
                            result = ReadLicenseKey32(name, false, overrideKeyStoreRegistry);
                        }
                        // Then check machine level
                        if (String.IsNullOrEmpty(result)) {
                            // Only runs when both user-level lookups came back empty.
                            result = IsRegistryKey.GetStringValue(Registry.LocalMachine, productKey, "");
                            if (String.IsNullOrEmpty(result)) {
                                LogStoreRegistryMessage(QlmLicense.QlmLibraryCheckingMachineLevelLicense, productKey, overrideKeyStoreRegistry, 45);
                                if (IsBeforeVersion8()) {
                                    LogStoreRegistryMessage(QlmLicense.QlmLibraryChecking64BitMachineLevelLicense, productKey, overrideKeyStoreRegistry, 50);
                                    result = ReadLicenseKey64(name, true, overrideKeyStoreRegistry);
                                }
                                else {
                                    LogStoreRegistryMessage(QlmLicense.QlmLibraryChecking32BitMachineLevelLicense, productKey, overrideKeyStoreRegistry, 140);
                                    result = ReadLicenseKey32(name, true, overrideKeyStoreRegistry);
                                }
                            }
                            else {
                                LogStoreRegistryMessage(QlmLicense.QlmLibraryNoMachineLevelLicense, productKey, overrideKeyStoreRegistry, 185);
                            }
                        }
                    }
                    else {
                        LogStoreRegistryMessage(QlmLicense.QlmLibraryNoUserLevelLicense, productKey, overrideKeyStoreRegistry, 55);
                    }
                }
            }
            catch {
                // Do nothing intentionally
            }

            // if not found in regular registry check in WOW64 registry node
            if (String.IsNullOrEmpty(result)) {
                // The catch above drops any exception, and execution still reaches this point with
                // whatever result held. On versions before 8 one more lookup is tried, through
                // ReadLicenseKeyFromHive under the SettingsKeyWOW641 suffix; from version 8 onward
                // an empty result is returned as is.
                if (IsBeforeVersion8()) {
                    LogStoreRegistryMessage(QlmLicense.QlmLibraryChecking32BitLevelLicense, "", overrideKeyStoreRegistry, 66);
                    result = ReadLicenseKeyFromHive(name, favorMachineLevelLicenseKey, overrideKeyStoreRegistry);
                }
            }
            // string.Empty means no location held a non-empty value or an exception cut the search
            // short; the two cases look the same to the caller.
            return result;
        }

        /// <summary>
        /// Last fallback lookup: reads the SettingsKeyWOW641 path in the 64-bit view, first from
        /// the preferred hive and then from the other. Any exception is swallowed and the value
        /// found so far is returned.
        /// </summary>
        public static string ReadLicenseKeyFromHive(string name, bool favorMachineLevelLicenseKey, string overrideKeyStoreRegistry) {
            string result = string.Empty;

            try {
                string productKey = string.Empty;

                // Entitlements
                if (String.IsNullOrEmpty(overrideKeyStoreRegistry)) {
                    productKey = QlmConstants.SoftwareKeyLM + name;
                }
                else {
                    productKey = overrideKeyStoreRegistry + name;
                }
                // This suffix differs from the SettingsKeyWOW64 one in ReadLicenseKeyFromRegistry,
                // so the two methods read different keys.
                productKey = productKey + QlmConstants.SettingsKeyWOW641;

                // Machine-first order: HKEY_LOCAL_MACHINE, then HKEY_CURRENT_USER, both in the
                // 64-bit view.
                if (favorMachineLevelLicenseKey) {
                    result = RegistryAccess.GetStringValue64(RegHive.HKEY_LOCAL_MACHINE, productKey, "");
                    if (String.IsNullOrEmpty(result)) {
                        LogStoreRegistryMessage(QlmLicense.QlmLibraryNotFoundLicsenseInHKEY_LM, productKey, overrideKeyStoreRegistry, 65);
                        result = RegistryAccess.GetStringValue64(RegHive.HKEY_CURRENT_USER, productKey, "");
                        if (String.IsNullOrEmpty(result)) {
                            LogStoreRegistryMessage(QlmLicense.QlmLibraryFoundLicsenseInHKEY_LM, productKey, overrideKeyStoreRegistry, 70);
                        }
                        else {
                            LogStoreRegistryMessage(QlmLicense.QlmLibraryValue + result, productKey, overrideKeyStoreRegistry, 75);
                        }
                    }
                    else {
                        LogStoreRegistryMessage(QlmLicense.QlmLibraryNotFoundLicsenseInHKEY_CU, productKey, overrideKeyStoreRegistry, 80);
                    }
                }
                else {
                    // User-first order: HKEY_CURRENT_USER, then HKEY_LOCAL_MACHINE. These calls
                    // only log; the value returned is whichever read gave a non-empty string.
                    result = RegistryAccess.GetStringValue64(RegHive.HKEY_CURRENT_USER, productKey, "");
                    if (String.IsNullOrEmpty(result)) {
                        LogStoreRegistryMessage(QlmLicense.QlmLibraryFoundLicsenseInHKEY_CU, productKey, overrideKeyStoreRegistry, 85);
                        result = RegistryAccess.GetStringValue64(RegHive.HKEY_LOCAL_MACHINE, productKey, "");
                        if (String.IsNullOrEmpty(result)) {
                            LogStoreRegistryMessage(QlmLicense.QlmLibraryFoundLicsenseInHKEY_LM, productKey, overrideKeyStoreRegistry, 90);
                        }
                        else {
                            LogStoreRegistryMessage(QlmLicense.QlmLibraryNotFoundLicsenseInHKEY_CU, productKey, overrideKeyStoreRegistry, 95);
                        }
                    }
                    else {
                        LogStoreRegistryMessage(QlmLicense.QlmLibraryNotFoundLicsenseInHKEY_CU + result, productKey, overrideKeyStoreRegistry, 100);
                    }
                }
            }
            catch {
                // Intentionally do nothing
            }
            // Returns string.Empty when neither hive holds the value or a read throws.
            return result;
        }

        /// <summary>
        /// Reads the SettingsKeyWOW64 path in the 64-bit view of the chosen hive.
        /// </summary>
        public static string ReadLicenseKey64(string name, bool machineLevelLicenseKey, string overrideKeyStoreRegistry) {
            return ReadLicenseKeyFromRegistry(name, machineLevelLicenseKey, overrideKeyStoreRegistry, true);
        }

        /// <summary>
        /// Reads the SettingsKeyWOW64 path in the 32-bit view of the chosen hive.
        /// </summary>
        public static string ReadLicenseKey32(string name, bool machineLevelLicenseKey, string overrideKeyStoreRegistry) {
            return ReadLicenseKeyFromRegistry(name, machineLevelLicenseKey, overrideKeyStoreRegistry, false);
        }

        /// <summary>
        /// Shared reader for ReadLicenseKey64 and ReadLicenseKey32. read64 picks GetStringValue64
        /// or GetStringValue32, and machineLevelLicenseKey picks the hive, so each call reads one
        /// hive only. Exceptions are written to the console instead of being thrown, and the method
        /// then returns whatever result held.
        /// </summary>
        public static string ReadLicenseKeyFromRegistry(string name, bool machineLevelLicenseKey, string overrideKeyStoreRegistry, bool read64) {
            string result = string.Empty;

            try {
                string productKey = string.Empty;

                // Entitlements
                if (String.IsNullOrEmpty(overrideKeyStoreRegistry)) {
                    productKey = QlmConstants.SoftwareKeyLM + name;
                }
                else {
                    productKey = overrideKeyStoreRegistry + name;
                }
                // Every view-specific lookup uses the SettingsKeyWOW64 suffix, not SettingsKey, so
                // these reads target a different path from the one the default-view reads use.
                productKey = productKey + QlmConstants.SettingsKeyWOW64;

                if (machineLevelLicenseKey) {
                    // Machine-level reads make one attempt in the requested view and have no
                    // second try.
                    if (read64) {
                        result = RegistryAccess.GetStringValue64(RegHive.HKEY_LOCAL_MACHINE, productKey, "");
                    }
                    else {
                        result = RegistryAccess.GetStringValue32(RegHive.HKEY_LOCAL_MACHINE, productKey, "");
                    }

                    if (String.IsNullOrEmpty(result)) {
                        LogStoreRegistryMessage(QlmLicense.QlmLibraryFoundMachineLevelLicense, productKey, overrideKeyStoreRegistry, 105);
                    }
                    else {
                        LogStoreRegistryMessage(QlmLicense.QlmLibraryNoMachineLevelLicense, productKey, overrideKeyStoreRegistry, 110);
                    }
                }
                else {
                    if (read64) {
                        result = RegistryAccess.GetStringValue64(RegHive.HKEY_CURRENT_USER, productKey, "");
                    }
                    else {
                        result = RegistryAccess.GetStringValue32(RegHive.HKEY_CURRENT_USER, productKey, "");
                    }

                    // At user level an empty first read is always retried in the 32-bit view. A
                    // 64-bit user lookup therefore falls back to the 32-bit view, while a 32-bit
                    // one just repeats the same read.
                    if (String.IsNullOrEmpty(result)) {
                        result = RegistryAccess.GetStringValue32(RegHive.HKEY_CURRENT_USER, productKey, "");
                    }

                    if (String.IsNullOrEmpty(result)) {
                        LogStoreRegistryMessage(QlmLicense.QlmLibraryFoundUserLevelLicense, productKey, overrideKeyStoreRegistry, 115);
                    }
                    else {
                        LogStoreRegistryMessage(QlmLicense.QlmLibraryNoLicense + result, productKey, overrideKeyStoreRegistry, 120);
                    }
                }
            }
            catch (Exception ex) {
                // The exception text goes only to standard output, not to the event log used
                // elsewhere in this class.
                Console.WriteLine(ExceptionFormatter.GetExceptionText(ex));
            }
            return result;
        }

        /// <summary>
        /// Deletes the SettingsKey license key at the levels chosen in options. Every delete step
        /// has its own try, so a failed step does not stop the later ones. The method returns false
        /// if any inner step fails, and errorMessage joins the text of each failure.
        /// </summary>
        public static bool DeleteStoreKeys(string name, string overrideKeyStoreRegistry, EStoreKeysOptions options, out string errorMessage) {
            bool result = true;

            string productKey = string.Empty;
            errorMessage = string.Empty;

            // Entitlements
            if (String.IsNullOrEmpty(overrideKeyStoreRegistry)) {
                productKey = QlmConstants.SoftwareKeyLM + name;
            }
            else {
                productKey = overrideKeyStoreRegistry + name;
            }
            // Same suffix as WriteLicenseKeys and ReadStoredLicenseKey, so it removes the key
            // those methods write and read first. Keys under SettingsKeyHidden, SettingsKeyWOW64
            // or SettingsKeyWOW641 are not touched.
            productKey = productKey + QlmConstants.SettingsKey;

            // Remove from user level registry
            if ((options & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser) {
                try {
                    // On version 8 or later the key is deleted in the 32-bit view and then in the
                    // 64-bit view. Before version 8 it is deleted in the default view and then in
                    // the 64-bit view.
                    if (IsVersion8OrLater()) {
                        // Remove 32-bit Key
                        try {
                            // RegistryAccess.DeleteKey returns a numeric status; only a status of
                            // exactly 5 is treated as failure here, and every other value,
                            // including a missing-key code, passes silently.
                            long regResult = RegistryAccess.DeleteKey(CurrentUserHive, productKey, RegSAM.WOW64_32Key);
                            // For example, a status of 2 leaves result true and errorMessage
                            // unchanged, while 5 adds the formatted code to errorMessage and sets
                            // result false.
                            if (regResult == 5) {
                                string errorMessage64 = QlmLicense.QlmLibraryCouldNotDeleteUserLevelLicenseFromRegistry64Key + "  " + String.Format(QlmLicense.QlmLibraryErrorCode, regResult);
                                errorMessage = errorMessage + errorMessage64;
                                LogStoreRegistryMessage(errorMessage64, productKey, overrideKeyStoreRegistry, 205);
                                result = false;
                            }
                        }
                        catch (Exception e) {
                            string errorMessage64 = QlmLicense.QlmLibraryCouldNotDeleteUserLevelLicenseFromRegistry64Key + "  " + ExceptionFormatter.GetExceptionText(e);
                            errorMessage = errorMessage + errorMessage64;
                            LogStoreRegistryMessage(errorMessage64, productKey, overrideKeyStoreRegistry, 145);
                            result = false;
                        }
                        // 64-Bit Key
                        try {
                            // The 64-bit delete runs even when the 32-bit one above failed or
                            // threw.
                            long regResult = RegistryAccess.DeleteKey(CurrentUserHive, productKey, RegSAM.WOW64_64Key);
                            if (regResult == 5) {
                                string errorMessage64 = QlmLicense.QlmLibraryCouldNotDeleteUserLevelLicenseFromRegistry64Key + "  " + String.Format(QlmLicense.QlmLibraryErrorCode, regResult);
                                errorMessage = errorMessage + errorMessage64;
                                LogStoreRegistryMessage(errorMessage64, productKey, overrideKeyStoreRegistry, 210);
                                result = false;
                            }
                        }
                        catch (Exception e) {
                            string errorMessage64 = QlmLicense.QlmLibraryCouldNotDeleteUserLevelLicenseFromRegistry64Key + "  " + ExceptionFormatter.GetExceptionText(e);
                            errorMessage = errorMessage + errorMessage64;
                            LogStoreRegistryMessage(errorMessage64, productKey, overrideKeyStoreRegistry, 150);
                            result = false;
                        }
                    }
                    else {
                        // Remove Key
                        try {
                            // Deletes in the process's default view through IsRegistryKey. Only a
                            // thrown exception counts as failure for this step.
                            IsRegistryKey.DeleteKey(Registry.CurrentUser, productKey);
                        }
                        catch (Exception e) {
                            string errorMessage64 = QlmLicense.QlmLibraryCouldNotDeleteUserLevelLicenseFromRegistry64Bit + "  " + ExceptionFormatter.GetExceptionText(e);
                            errorMessage = errorMessage + errorMessage64;
                            LogStoreRegistryMessage(errorMessage64, productKey, overrideKeyStoreRegistry, 155);
                            result = false;
                        }
                        // Remove 64-bit Key
                        try {
                            // Same status-5 rule as the version 8 branch: other return codes leave
                            // result untouched.
                            long regResult = RegistryAccess.DeleteKey(CurrentUserHive, productKey, RegSAM.WOW64_64Key);
                            if (regResult == 5) {
                                string errorMessage32 = QlmLicense.QlmLibraryCouldNotDeleteUserLevelLicenseFromRegistry64Key + "  " + String.Format(QlmLicense.QlmLibraryErrorCode, regResult);
                                errorMessage = errorMessage + errorMessage32;
                                LogStoreRegistryMessage(errorMessage32, productKey, overrideKeyStoreRegistry, 210);
                                result = false;
                            }
                        }
                        catch (Exception e) {
                            string errorMessage32 = QlmLicense.QlmLibraryCouldNotDeleteUserLevelLicenseFromRegistry64Key + "  " + ExceptionFormatter.GetExceptionText(e);
                            errorMessage = errorMessage + errorMessage32;
                            LogStoreRegistryMessage(errorMessage32, productKey, overrideKeyStoreRegistry, 190);
                            result = false;
                        }
                    }

                }
                catch (Exception e) {
                    // This outer user-level catch adds the exception text to errorMessage but does
                    // not change result; only the inner steps set it false.
                    string removeMessage = ": " + ExceptionFormatter.GetExceptionText(e);
                    errorMessage += removeMessage;
                    LogStoreRegistryMessage(removeMessage, productKey, overrideKeyStoreRegistry, 175);
                }
            }

            // Remove from machine level registry
            if ((options & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine) {
                try {
                    // The machine-level branch repeats the user-level sequence against the
                    // LocalMachineHive handle. Its messages are fixed English strings rather than
                    // QlmLicense resources.
                    if (IsVersion8OrLater()) {
                        // 32-bit Key
                        try {
                            // Deleting under HKEY_LOCAL_MACHINE generally needs an elevated
                            // process; a status of 5 is recorded as failure like at user level.
                            long regResult = RegistryAccess.DeleteKey(LocalMachineHive, productKey, RegSAM.WOW64_32Key);
                            if (regResult == 5) {
                                string aRResult = "HKEY_LOCAL_MACHINE deletion result: " + regResult;
                                LogStoreRegistryMessage(aRResult, productKey, overrideKeyStoreRegistry, 215);
                                errorMessage += aRResult;
                                result = false;
                            }
                        }
                        catch (Exception e) {
                            string aRResult = "Could not delete machine level license from registry: " + ExceptionFormatter.GetExceptionText(e);
                            errorMessage += aRResult;
                            LogStoreRegistryMessage(aRResult, productKey, overrideKeyStoreRegistry, 160);
                            result = false;
                        }
                        // 64-bit Key
                        try {
                            long regResult = RegistryAccess.DeleteKey(LocalMachineHive, productKey, RegSAM.WOW64_64Key);
                            if (regResult == 5) {
                                string aRResult = "HKEY_LOCAL_MACHINE deletion result: " + regResult;
                                errorMessage += aRResult;
                                LogStoreRegistryMessage(aRResult, productKey, overrideKeyStoreRegistry, 220);
                                result = false;
                            }
                        }
                        catch (Exception e) {
                            string aRResult = "Could not delete machine level license from registry: " + ExceptionFormatter.GetExceptionText(e);
                            errorMessage += aRResult;
                            LogStoreRegistryMessage(aRResult, productKey, overrideKeyStoreRegistry, 165);
                            result = false;
                        }
                    }
                    else {
                        // Remove Key
                        try {
                            // Default-view delete of the machine-level key; any exception is
                            // logged and clears result.
                            IsRegistryKey.DeleteKey(Registry.LocalMachine, productKey);
                        }
                        catch (Exception e) {
                            string aRResult = "Could not delete machine level license from registry: " + ExceptionFormatter.GetExceptionText(e);
                            errorMessage += aRResult;
                            LogStoreRegistryMessage(aRResult, productKey, overrideKeyStoreRegistry, 170);
                            result = false;
                        }
                        // 64-bit Key
                        try {
                            // A return code of 5 or an exception marks this step as failed.
                            long regResult = RegistryAccess.DeleteKey(LocalMachineHive, productKey, RegSAM.WOW64_64Key);
                            if (regResult == 5) {
                                string aRResult = "HKEY_LOCAL_MACHINE deletion result: " + regResult;
                                errorMessage += aRResult;
                                LogStoreRegistryMessage(aRResult, productKey, overrideKeyStoreRegistry, 220);
                                result = false;
                            }
                        }
                        catch (Exception e) {
                            string aRResult = "Could not delete machine level license from registry: " + ExceptionFormatter.GetExceptionText(e);
                            errorMessage += aRResult;
                            LogStoreRegistryMessage(aRResult, productKey, overrideKeyStoreRegistry, 195);
                            result = false;
                        }
                    }
                }
                catch (Exception e) {
                    // Unlike the user-level outer catch, this one also sets result to false.
                    string removeMessage = ": " + ExceptionFormatter.GetExceptionText(e);
                    errorMessage += removeMessage;
                    result = false;
                    LogStoreRegistryMessage(removeMessage, productKey, overrideKeyStoreRegistry, 180);
                }
            }

            // True when no step failed by exception or by a status of 5; with neither option flag
            // set it returns true without touching the registry.
            return result;
        } // END Remove Registry

        /// <summary>
        /// True when OsVersionProvider reports 8 or more; every view choice in this class is based
        /// on this threshold.
        /// </summary>
        static bool IsVersion8OrLater() {
            if (OsVersionProvider.GetVersion() >= 8) {
                return true;
            }


            return false;
        }

        /// <summary>
        /// The exact negation of IsVersion8OrLater, using the same threshold of 8. Each call
        /// queries OsVersionProvider again.
        /// </summary>
        static bool IsBeforeVersion8() {
            if (OsVersionProvider.GetVersion() >= 8) {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Logs "msg: overrideKeyMsg" as an information event with the caller's eventID under
        /// QlmLicenseBaseSource. Callers pass the registry key path as overrideKeyMsg. The eventID
        /// values are fixed per call site, so a logged event points back to the step that produced
        /// it.
        /// </summary>
        static void LogStoreRegistryMessage(string msg, string overrideKeyMsg, string overrideKeyStoreRegistry, int eventID) {
            if (!String.IsNullOrEmpty(overrideKeyStoreRegistry)) {
                // Both branches send the same text and event type, so overrideKeyStoreRegistry
                // does not change the logged message.
                QlmLicense.LogEvent(InformationEventType, eventID, QlmLicense.QlmLicenseBaseSource, String.Format("{0}: {1}", msg, overrideKeyMsg));
            }
            else {
                QlmLicense.LogEvent(InformationEventType, eventID, QlmLicense.QlmLicenseBaseSource, String.Format("{0}: {1}", msg, overrideKeyMsg));
            }
        }
    }
}
