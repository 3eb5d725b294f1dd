/*
 * Checks and activates portal client-access licenses against a license server and reads a few
 * registry options and analytics calls that share the same object state. ValidatePortalCALs and
 * ActivatePortalCALs each build and configure a fresh QlmLicense, then loop over the given keys,
 * so keys share one license object inside a call but not across calls.
 * GetErrorsFromLicenseInfoList turns the ILicenseInfo list that ActivatePortalCALs fills into one
 * error string. The lastServerError and LastServerErrorMessage fields, written by ref during
 * server validation, are read again by the analytics methods to decide whether to contact the
 * server at all.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

using Microsoft.Win32;

using QlmLicenseLib;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        /// <summary>
        /// Counts the licenses granted by every portal key and reports which keys need activation;
        /// the result is true only if setup succeeds and no key clears it, and numLicenses sums the
        /// counts of the keys that pass.
        /// </summary>
        public bool ValidatePortalCALs(List<ILicenseInfo> portalLicenseKeys, string computerID, out int numLicenses, out bool requiresActivation, out string keysToReactivate, out string errorMsg)
        {
            bool returnValue = false;
            int status = 0;
            bool mustReactivate = false;

            // The out values are reset first, so an early return or a swallowed exception still
            // hands back zero, false and empty strings.
            requiresActivation = false;
            keysToReactivate = string.Empty;
            numLicenses = 0;
            errorMsg = string.Empty;

            // A null or empty list returns false before any license object is built.
            bool keys = (portalLicenseKeys == null || portalLicenseKeys.Count == 0);
            if (keys == true) { return false; }

            try
            {
                // create the license object
                QlmLicense license = LicenseFactory.Create(false);

                // The setters configure the license before LicenseInitializer.Initialize runs
                // last; the same sequence appears in ActivatePortalCALs, which omits the two
                // setters at 46 and 47.
                LicenseCheckBridge.Attach(this, license);
                LicenseEngineSetter.Set(license, ELicenseEngineLibrary.DotNet);
                LicenseProductNameSetter.Set(license, ProductEdition);
                LicenseConfigurer.DefineProduct(license, 12, StringTable.Get(77505), QLM_TORBEREL_MAJOR_VERSION, 0, "", StringTable.Get(86513));
                LicenseActivator.Apply(license, StringTable.Get(86465));
                LicenseAutoSetter.Set(license, false);
                LicenseStorageSetter.Set(license, EStoreKeysTo.EFileCommonData);
                CommunicationKeyWriter.Write(license, productKey);
                LicenseNameSetter.Set(license, StringTable.Get(86448));
                LicenseFlagSetter2.Set(license, true);
                LicenseEncryptionSetter.Set(license, QlmEncryptionAlgorigthm.None);
                LicenseBoolSetter.Set(license, false);
                LicenseFlagSetter.Set(license, true);
                LicenseTimeoutSetter.Set(license, 720);
                LicenseLinker2.Link(license, LicenseContextProvider.Get(this));
                LicenseInitializer.Initialize(this, license);

                // Set true only once setup has finished, so an exception during setup returns
                // false; after this each key can only clear it, never set it back.
                returnValue = true;

                foreach (ILicenseInfo portalLicenseKey in portalLicenseKeys)
                {
                    // The license id is preferred; the activation key is used only when the id is
                    // null or empty.
                    string theKey = (StringChecks.IsNullOrEmpty(LicenseIdNormalizer.Get(portalLicenseKey)) ? ActivationKeyNormalizer.Get(portalLicenseKey) : LicenseIdNormalizer.Get(portalLicenseKey));

                    bool licenseFound = false;
                    // errorMsg is overwritten for every key, so after the loop it holds the last
                    // key's message unless a failed server check replaced it.
                    errorMsg = LicenseActivator3.Activate(license, theKey, computerID, true, true);

                    // The value read here is treated as a set of bit flags; bit 512 is kept aside
                    // because it is tested again in two later branches.
                    status = (int)LicenseCountReader.Read(license);
                    mustReactivate = LicenseFlagChecker.HasFlag(this, status, 512);

                    // Any of bits 8, 16, 256 or 128 fails the whole call for this key, adds no
                    // count and does not list the key for reactivation.
                    if (LicenseFlagChecker.HasFlag(this, status, 8) || LicenseFlagChecker.HasFlag(this, status, 16) ||
                            LicenseFlagChecker.HasFlag(this, status, 256) || LicenseFlagChecker.HasFlag(this, status, 128))
                    {
                        returnValue = false;
                    }
                    else if (LicenseFlagChecker.HasFlag(this, status, 4) == true)
                    {
                        // With bits 4 and 64 both set, the key still counts within 24 hours of its
                        // expiry date: for an elapsed 10 hours the count is added and returnValue
                        // stays as it was, for 30 hours nothing is added and returnValue becomes
                        // false; either way the key is listed.
                        if (LicenseFlagChecker.HasFlag(this, status, 64) == true)
                        {
                            TimeSpan elapsed = Clock.Now() - ExpiryDateReader.Read(license);
                            if (DurationConverter.ToHours(ref elapsed) < 24d)
                            {
                                numLicenses += LicenseCountReader2.Read(license);
                            }
                            else
                            {
                                returnValue = false;
                            }
                            requiresActivation = true;
                            // Keys are joined with a trailing semicolon, so two keys give "A;B;".
                            keysToReactivate += ActivationKeyNormalizer.Get(portalLicenseKey) + ";";
                        }
                        else if (mustReactivate == true)
                        {
                            requiresActivation = true;
                            keysToReactivate += ActivationKeyNormalizer.Get(portalLicenseKey) + ";";
                        }
                        else
                        {
                            // Only this branch and the bit 2 branch below set licenseFound, so
                            // only these keys go on to server validation.
                            numLicenses += LicenseCountReader2.Read(license);
                            licenseFound = true;
                        }
                    }
                    else if (LicenseFlagChecker.HasFlag(this, status, 32) == true)
                    {
                        returnValue = false;
                        requiresActivation = true;
                        keysToReactivate += ActivationKeyNormalizer.Get(portalLicenseKey) + ";";
                    }
                    else if (mustReactivate == true)
                    {
                        returnValue = false;
                        requiresActivation = true;
                        keysToReactivate += ActivationKeyNormalizer.Get(portalLicenseKey) + ";";
                    }
                    else if (LicenseFlagChecker.HasFlag(this, status, 2) == true)
                    {
                        licenseFound = true;
                        numLicenses += LicenseCountReader2.Read(license);
                    }

                    // A key that was counted is confirmed with the server; licInfo is filled by
                    // ref and read below.
                    if (licenseFound == true)
                    {
                        ILicenseInfo licInfo = LicenseInfoFactory.Create();

                        // lastServerError and LastServerErrorMessage are object fields written by
                        // ref here, so their values outlive this call and are read by the
                        // analytics methods.
                        bool success = ServerLicenseValidator.Validate(license, string.Empty, ActivationKeyNormalizer.Get(portalLicenseKey), LicenseIdNormalizer.Get(portalLicenseKey), computerID, MachineIdProvider2.Get(), false, ref licInfo, ref lastServerError, ref LastServerErrorMessage);
                        if(success == false)
                        {
                            // Only a computer-key mismatch or a key not activated on the server
                            // lists the key; other server errors just fail the call and copy the
                            // message.
                            bool keyMismatch = (lastServerError == EServerErrorCode.License_ComputerKeyMismatch || lastServerError == EServerErrorCode.License_NotActivatedOnServer);
                            if(keyMismatch == true)
                            {
                                requiresActivation = true;
                                keysToReactivate += ActivationKeyNormalizer.Get(portalLicenseKey) + ";";
                            }
                            errorMsg = LastServerErrorMessage;
                            returnValue = false;
                        }
                        if(lastServerError == EServerErrorCode.NoError)
                        {
                            // The |= keeps any earlier true, so requiresActivation is never
                            // cleared here; it becomes true if the date is DateTime.MinValue, the
                            // string is non-empty, or the compared value is not -1.
                            requiresActivation |= LicenseDateReader.Read(licInfo) == DateTime.MinValue || StringChecks.IsNullOrEmpty(LicenseStringReader.Read(licInfo)) == false || LicenseCompareReader.Read(licInfo) != -1;

                            if(requiresActivation == true)
                            {
                                keysToReactivate += ActivationKeyNormalizer.Get(portalLicenseKey) + ";";
                            }
                        }
                    }


                }


            }
            catch
            {
            }

            // Any exception in the try block is swallowed, and the value reached so far is
            // returned.
            return returnValue;
        } 
        /// <summary>
        /// Joins the non-empty error texts of all entries with no separator; a null list gives an
        /// empty string, and so does a list with no errors.
        /// </summary>
        public static string GetErrorsFromLicenseInfoList(List<ILicenseInfo> licenseInfoList)
        {
            if (licenseInfoList == null) return string.Empty;

            StringBuilder activationErrorsSB = new StringBuilder();

            foreach (ILicenseInfo licenseInfo in licenseInfoList)
            {
                bool hasError = (StringChecks.IsNullOrEmpty(LicenseErrorReader.Read(licenseInfo)) == false);
                if (hasError == true)
                {
                    activationErrorsSB.Append(LicenseErrorReader.Read(licenseInfo));
                }
            }

            string activationErrors = activationErrorsSB.ToString();

            return activationErrors;
        }
        /// <summary>
        /// Activates each key in a comma- or semicolon-separated list and appends one ILicenseInfo
        /// per key, failed or not, to licenseInfoList; returns true if any key was accepted.
        /// </summary>
        public bool ActivatePortalCALs(string portalCALs, string computerID, string computerName, ref List<ILicenseInfo> licenseInfoList)
        {
            bool returnValue = false;

            // An empty or null list counts as success, with no server call and nothing added to
            // the list.
            if (StringChecks.IsNullOrEmpty(portalCALs) == true)
            {
                return true;
            }

            try
            {
                // create the license object
                QlmLicense license = LicenseFactory.Create(false);

                LicenseCheckBridge.Attach(this, license);
                LicenseEngineSetter.Set(license, ELicenseEngineLibrary.DotNet);
                LicenseProductNameSetter.Set(license, ProductEdition);
                LicenseConfigurer.DefineProduct(license, 12, StringTable.Get(87117), QLM_TORBEREL_MAJOR_VERSION, 0, "", StringTable.Get(87059));
                LicenseActivator.Apply(license, StringTable.Get(87256));
                LicenseAutoSetter.Set(license, false);
                LicenseStorageSetter.Set(license, EStoreKeysTo.EFileCommonData);
                CommunicationKeyWriter.Write(license, productKey);
                LicenseNameSetter.Set(license, StringTable.Get(87500));
                LicenseFlagSetter2.Set(license, true);
                LicenseEncryptionSetter.Set(license, QlmEncryptionAlgorigthm.None);
                LicenseBoolSetter.Set(license, false);
                LicenseLinker2.Link(license, LicenseContextProvider.Get(this));
                LicenseInitializer.Initialize(this, license);


                // Empty entries are dropped, so "A,B;;C" yields three keys: A, B and C.
                string[] keys = portalCALs.Split(new [] {',', ';'}, StringSplitOptions.RemoveEmptyEntries);
                string theKey = null;
                string alternateKey = null;
                for(int index = 0; index < keys.Length; index++)
                {
                    // Each entry is split into a primary and an alternate key; the alternate is
                    // used when the primary is null or empty.
                    CsvLineSplitter.Split(keys[index], ref theKey, ref alternateKey);

                    if (StringChecks.IsNullOrEmpty(theKey) == true)
                    {
                        theKey = alternateKey;
                    }

                    QlmHardware qlmHardware = LicenseHardwareFactory.Create();
                    // The computer type sent to the server depends on HardwareChecker's result for
                    // a new QlmHardware, built again for every key.
                    EComputerType computerType = HardwareChecker.Check(qlmHardware) ? EComputerType.VirsInstant : EComputerType.Workstation;
                    string activationXmlData = string.Empty;

                    // The activation reply comes back by ref in activationXmlData, which
                    // ActivationGate.Accept then parses into licInfo and activationError.
                    ActivationRequester.Activate(license, string.Empty, theKey, string.Empty, computerID, computerName, ProductEdition, string.Empty, string.Empty, computerType, true, false, ref activationXmlData);

                    ILicenseInfo licInfo = LicenseInfoFactory.Create();
                    string activationError = string.Empty;

                    bool success = ActivationGate.Accept(license, activationXmlData, ref licInfo, ref activationError);

                    if (success == true)
                    {
                        returnValue = true;
                    }

                    // The entry is added whether or not activation succeeded;
                    // GetErrorsFromLicenseInfoList can later gather the errors from these entries.
                    licenseInfoList.Add(licInfo);

                }

            }
            catch
            {

            }

            return returnValue;
        }

        /// <summary>
        /// The defaults are assigned before anything else, so an early return or a swallowed
        /// registry error leaves the debug options off and the virtual file system on.
        /// </summary>
        public static void GetLoggingOptions(out bool enableBADebug, out bool loadFromDll, out bool enableVirtualRegistry, out bool enableVirtualFileSystem)
        {
            enableBADebug = false;
            enableVirtualRegistry = false;
            enableVirtualFileSystem = true;
            loadFromDll = false;

            try
            {
                // The registry values are read only when DebuggerAttachChecker.Check returns true.
                bool perm = DebuggerAttachChecker.Check();
                if (perm == false) { return; }

                // All four values come from one key under the current user; a missing value falls
                // back to the default given as the last argument.
                enableBADebug = RegistryReader.ReadBool(Registry.CurrentUser, "SOFTWARE\\Quick License Manager", "EnableBADebug", false);
                loadFromDll = RegistryReader.ReadBool(Registry.CurrentUser, "SOFTWARE\\Quick License Manager", "LoadQLMFunctionsFromLocalDLL", false);
                enableVirtualRegistry = RegistryReader.ReadBool(Registry.CurrentUser, "SOFTWARE\\Quick License Manager", "EnableVirtualRegistry", false);
                enableVirtualFileSystem = RegistryReader.ReadBool(Registry.CurrentUser, "SOFTWARE\\Quick License Manager", "EnableVirtualFileSystem", true);
            }
            catch
            {

            }


        }
        #region Analytics
        /// <summary>
        /// Sends analytics for this license, registering a new record when no license key is known
        /// yet and a simple update otherwise.
        /// </summary>
        public bool AddLicense(string customData1, string customData2, string customData3)
        {
            bool success = false;

            // Any stored server error from an earlier validation skips analytics and returns true.
            bool serverError = (lastServerError != EServerErrorCode.NoError);
            if (serverError == true) { return true; }

            QlmAnalytics analytics = AnalyticsFactory.Create(License);

            Assembly executingAssembly = Assembly.GetExecutingAssembly();

            Version version = executingAssembly.GetName().Version;

            string customKey = null;
            // A missing LicenseKey is first looked up through LicenseTokenReader; only if it is
            // still empty does the full publish run.
            if (StringChecks.IsNullOrEmpty(LicenseKey) == true)
            {
                LicenseKey = LicenseTokenReader.Read(this, analytics, ref customKey);
            }

            bool containsData = (StringChecks.IsNullOrEmpty(LicenseKey) == false);

            if (containsData == false)
            {
                // The full publish returns the new key by ref into LicenseKey, and registration
                // runs only if the publish succeeded.
                success = AnalyticsPublisher2.Publish(analytics, version.ToString(), MachineIdProvider.Get(analytics), MachineIdProvider2.Get(), LicenseTimestampProvider.Get(), activationKey, computerKey, IsEvaluation2, "", LicenseValueReader.Read(License), LicenseValueReader2.Read(License), customData1, customData2, customData3, ref LicenseKey);

                if (success == true)
                {
                    string sourceNum = string.Empty;
                    success = AnalyticsRegistrar.Register(this, analytics, ref sourceNum);
                }
            }
            else
            {
                success = AnalyticsSimplePublisher.Publish(analytics, LicenseKey, version.ToString(), MachineIdProvider.Get(analytics), MachineIdProvider2.Get(), LicenseTimestampProvider.Get(), activationKey, computerKey, IsEvaluation2, "", LicenseValueReader.Read(License), LicenseValueReader2.Read(License), customData1, customData2, customData3);
            }

            return success;
        } 
        /// <summary>
        /// Updates the last-accessed date for this license's analytics record; returns false when
        /// no license key can be found.
        /// </summary>
        public bool AnalyticsUpdateLastAccessedDate()
        {
            bool success = false;

            // As in AddLicense, a stored server error skips the call and reports true.
            bool serverError = (lastServerError != EServerErrorCode.NoError);
            if (serverError == true) { return true; }

            QlmAnalytics analytics = AnalyticsFactory.Create(License);

            // The key is looked up once when empty, and the update runs only if that produced a
            // non-empty key.
            bool emptyFilePath = StringChecks.IsNullOrEmpty(LicenseKey);

            if (emptyFilePath == true)
            {
                string customKey = null;
                LicenseKey = LicenseTokenReader.Read(this, analytics, ref customKey);
            }

            bool exists = !StringChecks.IsNullOrEmpty(LicenseKey);

            if (exists == true)
            {
                success = AnalyticsAccessUpdater.Update(analytics, LicenseKey);
            }

            return success;
        }
        #endregion
    }

}
