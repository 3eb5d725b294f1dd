/*
 * Configures a QlmLicense object for one product and the server at ServerUrl, then uses it to
 * validate or activate portal-CAL keys one at a time. The same lic instance is reused across each
 * loop, so every status or response read belongs to the key just passed to ValidateLicense or
 * Activate. ValidatePortalCALs adds up license counts and collects keys that need reactivation.
 * ActivatePortalCALs appends one parsed info object per key to the caller's list, and
 * GetErrorsFromLicenseInfoList joins the server messages of such a list. The remaining methods
 * read registry switches for administrators and report installs through the analytics object of
 * License, loading a stored LicenseKey first when it is empty.
 */
using QlmLicenseLib;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Microsoft.Win32;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        /// <summary>
        /// Validates a list of portal-CAL license keys and, for the keys that pass the local check,
        /// confirms them against the server.
        /// </summary>
        /// <param name="numLicenses">Out parm that returns the number of portal-CALs of the valid keys.</param>
        /// <param name="requiresActivation">Out param that returns true if there is something wrong with 
        /// with a key and the key needs to be reactivated.</param>
        /// <returns>True if no key in the list failed; false for a null or empty list.</returns>
        public bool ValidatePortalCALs(List<ILicenseInfo> portalLicenseKeys, string computerID, out int numLicenses, out bool requiresActivation, out string keysToReactivate, out string errorMsg)
        {
            // success stays false until configuration finishes, so an exception during setup makes
            // the method return false.
            bool success = false;
            int infobits;
            bool keyValid;
            requiresActivation = false;
            errorMsg = string.Empty;
            keysToReactivate = string.Empty;
            numLicenses = 0;

            // A null or empty list returns false with every out value still at its default, so
            // numLicenses is 0.
            if (portalLicenseKeys == null || portalLicenseKeys.Count == 0)
                return false;

            try
            {
                // Every setting is applied to lic before any key is checked, because the
                // validation and server calls in the loop work through this one object.
                QlmLicense lic = StaticHolder121.CreateLicense(false);
                StaticHolder235.InitializeLicense(this, lic);
                StaticHolder122.SetLicenseEngineLibrary(lic, ELicenseEngineLibrary.DotNet);
                LicenseOwnerSetter.Set(lic, ProductId);
                StaticHolder124.DefineProduct(lic, 12, StringTable.Lookup(153985), QLM_TORBEREL_MAJOR_VERSION, 0, "", StringTable.Lookup(153663));
                StaticHolder125.SetKey(lic, StringTable.Lookup(153624));
                StaticHolder123.Apply(lic, false);
                StaticHolder129.SetStoreKeysLocation(lic, EStoreKeysTo.EFileCommonData);
                Holder330.SetServerUrl(lic, ServerUrl);
                Holder335.SetKey(lic, StringTable.Lookup(153847));
                StaticHolder140.Apply(lic, true);
                StaticHolder132.SetEncryptionAlgorithm(lic, QlmEncryptionAlgorigthm.None);
                StaticHolder144.Apply(lic, false);
                StaticHolder142.Apply(lic, true);
                StaticHolder143.Apply(lic, 720);
                StaticHolder116.Apply(lic, StaticHolder150.GetValue(this));
                StaticHolder244.Configure(this, lic);
                // From here a failing key clears success, and nothing sets it back to true, so the
                // result is true only if no key failed.
                success = true;

                foreach (ILicenseInfo li in portalLicenseKeys)
                {
                    string activationKey;
                    // The computer key of the info is preferred, and the activation key is used
                    // only when the computer key is null or empty.
                    if (String.IsNullOrEmpty(StaticHolder203.GetComputerKey(li)))
                        activationKey = LicenseIdReader.GetActivationKey(li);
                    else
                        activationKey = StaticHolder203.GetComputerKey(li);

                    keyValid = false;
                    // errorMsg is overwritten for each key, so after the loop it holds the message
                    // of the last validation or server failure.
                    errorMsg = StaticHolder236.ValidateLicense(lic, activationKey, computerID, true, true);
                    // The status bits are read right after ValidateLicense, so they describe the
                    // current key only.
                    infobits = (int)StaticHolder170.GetStatus(lic);
                    bool reactivationPending = StaticHolder210.HasStatus(this, infobits, 512);
                    // If any of bits 8, 16, 128 or 256 is set, this branch wins over all the
                    // others: the key fails, adds no count and is not queued for reactivation.
                    bool invalid = StaticHolder210.HasStatus(this, infobits, 8) ||
                                   StaticHolder210.HasStatus(this, infobits, 16) ||
                                   StaticHolder210.HasStatus(this, infobits, 256) ||
                                   StaticHolder210.HasStatus(this, infobits, 128);

                    if (invalid)
                    {
                        success = false;
                    }
                    else if (StaticHolder210.HasStatus(this, infobits, 4))
                    {
                        // With bit 64 set alongside bit 4, the key is still counted for 24 hours
                        // after its license date. For example, a date 10 hours old gives
                        // TotalHours 10, so the count is added and success is unchanged; a date 30
                        // hours old clears success. In both cases the key is queued and keyValid
                        // stays false, so it skips the server check.
                        if (StaticHolder210.HasStatus(this, infobits, 64))
                        {
                            TimeSpan age = DateDifferenceCalculator.Subtract(Holder094.GetNow(), StaticHolder167.GetLicenseDate(lic));
                            if (age.TotalHours < 24d)
                            {
                                numLicenses += StaticHolder218.GetLicenseCount(lic);
                            }
                            else
                            {
                                success = false;
                            }
                            requiresActivation = true;
                            // Each queued activation key is joined onto keysToReactivate together
                            // with a string-table value.
                            keysToReactivate = Holder109.Concat(keysToReactivate, LicenseIdReader.GetActivationKey(li), StringTable.Lookup(153733));
                        }
                        else if (reactivationPending)
                        {
                            // With bit 4 and a pending reactivation, the key is queued, but
                            // success is left as it is and no count is added.
                            requiresActivation = true;
                            keysToReactivate = Holder109.Concat(keysToReactivate, LicenseIdReader.GetActivationKey(li), StringTable.Lookup(153733));
                        }
                        else
                        {
                            // Only this branch and the bit-2 branch set keyValid, which sends the
                            // key on to the server check below.
                            numLicenses += StaticHolder218.GetLicenseCount(lic);
                            keyValid = true;
                        }
                    }
                    else if (StaticHolder210.HasStatus(this, infobits, 32))
                    {
                        // Bit 32 without bit 4 fails the key and queues it for reactivation.
                        success = false;
                        requiresActivation = true;
                        keysToReactivate = Holder109.Concat(keysToReactivate, LicenseIdReader.GetActivationKey(li), StringTable.Lookup(153733));
                    }
                    else if (reactivationPending)
                    {
                        success = false;
                        requiresActivation = true;
                        // This branch joins the key through Holder242.Concat, which takes no
                        // string-table value, unlike the other branches.
                        keysToReactivate = Holder242.Concat(keysToReactivate, LicenseIdReader.GetActivationKey(li));
                    }
                    else if (StaticHolder210.HasStatus(this, infobits, 2))
                    {
                        // Bit 2 is reached only when none of the invalid bits, bit 4, bit 32 or
                        // the pending flag is set.
                        keyValid = true;
                        numLicenses += StaticHolder218.GetLicenseCount(lic);
                    }

                    // The count for this key was already added, so a server failure below clears
                    // success but does not subtract it.
                    if (keyValid)
                    {
                        ILicenseInfo runtimeLicenseInfo = Holder369.CreateLicenseInfo();
                        // Activate is passed the info's computer key directly, without the
                        // fallback used above. It writes the shared LastServerError and
                        // LastServerMessage fields by ref, and AddLicense and
                        // AnalyticsUpdateLastAccessedDate later test those same fields.
                        if (!StaticHolder192.Activate(lic, string.Empty, LicenseIdReader.GetActivationKey(li), StaticHolder203.GetComputerKey(li), computerID, MachineNameProvider.GetMachineName(), false, ref runtimeLicenseInfo, ref LastServerError, ref LastServerMessage))
                        {
                            // Only these two server errors queue the key; any other failure just
                            // clears success and sets errorMsg.
                            if (LastServerError == EServerErrorCode.License_ComputerKeyMismatch || LastServerError == EServerErrorCode.License_NotActivatedOnServer)
                            {
                                requiresActivation = true;
                                keysToReactivate = Holder109.Concat(keysToReactivate, LicenseIdReader.GetActivationKey(li), StringTable.Lookup(153733));
                            }
                            errorMsg = LastServerMessage;
                            success = false;
                        }

                        // This check runs whenever LastServerError was left at NoError, whatever
                        // Activate returned.
                        if (LastServerError == EServerErrorCode.NoError)
                        {
                            bool requiresReactivation;
                            // A release date of MinValue requires reactivation. An empty
                            // expiration type requires it unless the expiration count is -1, and
                            // any non-empty expiration type always requires it. For example, a set
                            // release date, an empty type and a count of -1 gives false.
                            if (StaticHolder193.GetDateTimeReleased(runtimeLicenseInfo) == DateTime.MinValue)
                            {
                                requiresReactivation = true;
                            }
                            else if (string.IsNullOrEmpty(StaticHolder194.GetExpirationType(runtimeLicenseInfo)))
                            {
                                requiresReactivation = StaticHolder195.GetExpirationCount(runtimeLicenseInfo) != -1;
                            }
                            else
                            {
                                requiresReactivation = true;
                            }
                            // The OR carries across keys: once any key sets requiresActivation,
                            // every later key that reaches this point is also appended below.
                            requiresActivation = requiresActivation | requiresReactivation;

                            if (requiresActivation)
                            {
                                keysToReactivate = Holder109.Concat(keysToReactivate, LicenseIdReader.GetActivationKey(li), StringTable.Lookup(153733));
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            // The empty catch means an exception after setup returns success as it stood at that
            // moment, with the out values as filled so far.
            return success;
        }


        /// <summary>
        /// Concatenates the server messages held by a list of license info objects.
        /// </summary>
        public static string GetErrorsFromLicenseInfoList(List<ILicenseInfo> licenseInfoList)
        {
            string result;
            // A null list gives an empty string, and an empty list gives the same result through
            // the builder.
            if (licenseInfoList == null)
            {
                result = string.Empty;
            }
            else
            {
                StringBuilder errorList = new StringBuilder();
                foreach (ILicenseInfo licInfo in licenseInfoList)
                {
                    // Messages are appended in list order with nothing between them, and infos
                    // whose message is null or empty add nothing.
                    bool hasError = !string.IsNullOrEmpty(Holder371.GetLastServerMessage(licInfo));
                    if (hasError)
                        errorList.Append(Holder371.GetLastServerMessage(licInfo));
                }
                result = errorList.ToString();
            }
            return result;
        }

        /// <summary>
        /// Activates each key on the server and adds one parsed info object per key to
        /// licenseInfoList. Returns true for a null or empty string, and otherwise true if at least
        /// one response parsed.
        /// </summary>
        public bool ActivatePortalCALs(string portalCALs, string computerID, string computerName, ref List<ILicenseInfo> licenseInfoList)
        {
            bool success = false;
            char[] delimiters = new char[] { ',', ';' };
            string[] keys = null;
            string activationKey = null;
            string alternateKey = null;

            // Unlike ValidatePortalCALs, an empty input counts as success, and the list is left
            // untouched.
            if (String.IsNullOrEmpty(portalCALs))
                return true;

            try
            {
                // This setup matches the one in ValidatePortalCALs but uses different string-table
                // entries and leaves out the StaticHolder142 and StaticHolder143 settings.
                QlmLicense lic = StaticHolder121.CreateLicense(false);
                StaticHolder235.InitializeLicense(this, lic);
                StaticHolder122.SetLicenseEngineLibrary(lic, ELicenseEngineLibrary.DotNet);
                LicenseOwnerSetter.Set(lic, ProductId);
                StaticHolder124.DefineProduct(lic, 12, StringTable.Lookup(155558), QLM_TORBEREL_MAJOR_VERSION, 0, "", StringTable.Lookup(155371));
                StaticHolder125.SetKey(lic, StringTable.Lookup(155348));
                StaticHolder123.Apply(lic, false);
                StaticHolder129.SetStoreKeysLocation(lic, EStoreKeysTo.EFileCommonData);
                Holder330.SetServerUrl(lic, ServerUrl);
                Holder335.SetKey(lic, StringTable.Lookup(155472));
                StaticHolder140.Apply(lic, true);
                StaticHolder132.SetEncryptionAlgorithm(lic, QlmEncryptionAlgorigthm.None);
                StaticHolder144.Apply(lic, false);
                StaticHolder116.Apply(lic, StaticHolder150.GetValue(this));
                StaticHolder244.Configure(this, lic);

                // RemoveEmptyEntries drops blank pieces, so "A,,B;" yields the two keys A and B.
                keys = portalCALs.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                success = false;
                for (int i = 0; i < keys.Length; i++)
                {
                    string key = keys[i];
                    // activationKey and alternateKey are declared outside the loop and passed by
                    // ref, so they are not reset between keys; an empty activation key falls back
                    // to the alternate one.
                    StaticHolder257.ParseKey(key, ref activationKey, ref alternateKey);
                    if (string.IsNullOrEmpty(activationKey))
                        activationKey = alternateKey;

                    // The hardware is probed again for each key, and a portable result reports the
                    // computer as a laptop, otherwise as a desktop.
                    QlmHardware portableDevice = HardwareDetector.GetHardware();
                    EComputerType computerType = StaticHolder245.IsPortableComputer(portableDevice) ? EComputerType.ELaptop : EComputerType.EDesktop;

                    string response = string.Empty;
                    // The server reply is returned through response and is only interpreted by the
                    // parse call below.
                    StaticHolder246.Activate(lic, string.Empty, activationKey, string.Empty, computerID, computerName, ProductId, string.Empty, string.Empty, computerType, true, false, ref response);

                    ILicenseInfo runtimeData = Holder369.CreateLicenseInfo();
                    string errorMessage = string.Empty;
                    // success is never reset to false, so one key that parses makes the whole call
                    // return true even if the others fail.
                    if (Holder370.ParseActivationResponse(lic, response, ref runtimeData, ref errorMessage))
                    {
                        success = true;
                    }
                    // The info is added whether or not parsing succeeded, so the list grows by one
                    // entry per key. A null list makes Add throw, and the catch swallows that
                    // exception, which ends the loop.
                    licenseInfoList.Add(runtimeData);
                }
            }
            catch
            {
            }
            return success;
        }


        /// <summary>
        /// This method can be used to return the VelsaTo debug options, as they are used on this machine. 
        /// </summary>
        public static void GetLoggingOptions(out bool enableBADebug, out bool loadFromDll, out bool enableVirtualRegistry, out bool enableVirtualFileSystem)
        {
            // These are the defaults returned to callers who are not administrators or when the
            // registry read throws: only the virtual file system flag starts as true.
            enableBADebug = false;
            enableVirtualRegistry = false;
            enableVirtualFileSystem = true;
            loadFromDll = false;
            try
            {
                // Non-administrators return here before any registry access.
                if (!AdminCheck.IsAdministrator())
                    return;
                // All four flags come from the same current-user subkey under separate value
                // names, each with a fallback equal to its starting value.
                enableBADebug = StaticHolder263.ReadBool(Registry.CurrentUser, StringTable.Lookup(152923), StringTable.Lookup(152888), false);
                loadFromDll = StaticHolder263.ReadBool(Registry.CurrentUser, StringTable.Lookup(152923), StringTable.Lookup(152841), false);
                enableVirtualRegistry = StaticHolder263.ReadBool(Registry.CurrentUser, StringTable.Lookup(152923), StringTable.Lookup(153087), false);
                enableVirtualFileSystem = StaticHolder263.ReadBool(Registry.CurrentUser, StringTable.Lookup(152923), StringTable.Lookup(152858), true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Registers this install with analytics, or updates the existing record, using the stored
        /// LicenseKey.
        /// </summary>
        public bool AddLicense(string customData1, string customData2, string customData3)
        {
            bool success = false;
            // Any LastServerError other than the enum default returns true without contacting
            // analytics.
            if (LastServerError != default(EServerErrorCode))
                return true;

            QlmAnalytics analytics = StaticHolder161.GetAnalytics(License);
            Assembly assm = Assembly.GetExecutingAssembly();
            // The version of the executing assembly is sent as its string form.
            Version ver = assm.GetName().Version;
            string storedKeyMessage = null;
            if (String.IsNullOrEmpty(LicenseKey))
            {
                // LicenseKey is loaded from storage when empty, and the message returned with it
                // is ignored.
                LicenseKey = StaticHolder162.ReadLicenseKey(this, analytics, ref storedKeyMessage);
            }

            if (String.IsNullOrEmpty(LicenseKey))
            {
                // A new install fills LicenseKey by ref, and only a successful add goes on to
                // store it; the result of storing becomes the return value.
                success = StaticHolder267.AddInstall(analytics, ver.ToString(), StaticHolder264.GetInfo(analytics), MachineNameProvider.GetMachineName(), ComputerIdProvider3.GetComputerId(), ActivationKey2, ComputerKey2, IsServerCheckPending, StringTable.Lookup(152963), StaticHolder265.GetMajorVersion(License), StaticHolder266.GetMinorVersion(License), customData1, customData2, customData3, ref LicenseKey);
                if (success)
                {
                    string storeMessage = string.Empty;
                    success = StaticHolder268.StoreLicenseKey(this, analytics, ref storeMessage);
                }
            }
            else
            {
                // With a known key, the existing install record is updated with the same data.
                success = StaticHolder269.UpdateInstall(analytics, LicenseKey, ver.ToString(), StaticHolder264.GetInfo(analytics), MachineNameProvider.GetMachineName(), ComputerIdProvider3.GetComputerId(), ActivationKey2, ComputerKey2, IsServerCheckPending, StringTable.Lookup(152963), StaticHolder265.GetMajorVersion(License), StaticHolder266.GetMinorVersion(License), customData1, customData2, customData3);
            }
            return success;
        }

        /// <summary>
        /// Sends the last-accessed date for the stored license key; returns false when no key can
        /// be found.
        /// </summary>
        public bool AnalyticsUpdateLastAccessedDate()
        {
            bool success = false;
            // As in AddLicense, any non-default LastServerError returns true at once.
            if (LastServerError != default(EServerErrorCode))
                return true;

            QlmAnalytics analytics = StaticHolder161.GetAnalytics(License);
            string storedKeyMessage = null;
            if (String.IsNullOrEmpty(LicenseKey))
            {
                LicenseKey = StaticHolder162.ReadLicenseKey(this, analytics, ref storedKeyMessage);
            }
            if (!String.IsNullOrEmpty(LicenseKey))
            {
                success = StaticHolder270.UpdateLastAccessedDate(analytics, LicenseKey);
            }
            return success;
        }
    }
}
