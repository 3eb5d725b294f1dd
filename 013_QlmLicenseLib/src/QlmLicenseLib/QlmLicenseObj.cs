using System;
using System.Security;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region ValidateLicenseEx4

        /// <summary>
        /// Call this method to validate the license key against the Computer ID specified.
        /// </summary>
        /// <param name="licenseKey">License key string to validate.</param>
        /// <param name="computerID">Target Computer ID to validate license against. The value "" or <c>null</c> 
        /// will validate against current computer.</param>
        /// <param name="licenseBinding">License binding method to use to generate the Computer ID used to 
        /// validate the license <paramref name="licenseKey"></paramref>.</param>
        /// <param name="skipWrites">True to skip writing the expected ComputerID value to the License.</param>
        /// <param name="skipExpiryValidation">True to skip License Key expiry check.</param>
        /// <param name="usePreviousEncryptionKeys">When true and ValidateLicenseEx4 fails to validate the license 
        /// with the current encryption keys, it is retried using the <see cref="PreviousEncryptionKeys">previous encryption keys</see>.</param>
        /// <returns>Error message or string.Empty.</returns>
        [SecuritySafeCritical]
        public string ValidateLicenseEx4(string licenseKey,
            string computerID,
            ELicenseBinding licenseBinding,
            bool skipWrites,
            bool skipExpiryValidation,
            bool usePreviousEncryptionKeys
            )
        {
            // An empty or null computer ID is derived from the binding. For the per-feature
            // binding the license key is passed so the binding can be read from the key's
            // features.
            if (StringChecks.IsNullOrEmpty(computerID))
                computerID = GetComputerIDEx1(licenseBinding, licenseKey);

            string less = string.Empty;
            // The first attempt uses the derived or given ID. Its flags decide whether the
            // network-identifier and previous-key retries below run at all.
            less = ValidateLicenseEx2(licenseKey, computerID, skipWrites, skipExpiryValidation);
            int flags = (int)GetFlags();

            try
            {
                // Only the MacAddress binding retries. It does so only while flag 256 or 8 is set
                // after the first attempt.
                if (licenseBinding == ELicenseBinding.MacAddress
                    && HasLicenseFlags(flags))
                {
                    // GetMachineIDs returns a ';'-separated list. Empty entries are dropped, so
                    // "A;;B" gives two candidates.
                    string[] computerList =
                        qlmHardware.GetMachineIDs(true).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                    int count = 0;
                    string comp = string.Empty; // actual machine ID

                    //look for the correct machine id
                    while (HasLicenseFlags(flags) && count < computerList.Length)
                    {
                        comp = computerList[count];
                        less = ValidateLicenseEx2(licenseKey, comp, skipWrites, skipExpiryValidation);

                        //update flags
                        flags = (int)GetFlags();

                        count++;
                    }

                    // computerID is replaced with the matching machine ID only on success and when
                    // CheckLicenseBinding is false. The replaced value is then used by the
                    // previous-key retry below.
                    if (!HasLicenseFlags(flags) &&
                       !CheckLicenseBinding(GetLicenseBindingFromString()))
                        computerID = comp;
                }
            }
            catch (Exception ex)
            {
                // An exception replaces the message, but flags keep the value from the last
                // completed validation. So the previous-key retry can still run afterwards.
                less = ExceptionFormatter.GetExceptionMessage(ex);
            }

            // Previous keys are tried only when flag 8 is still set after the attempts above and
            // the list is non-empty.
            if (usePreviousEncryptionKeys && FlagTester.IsSet(flags, 8)
                && !StringChecks.IsNullOrEmpty(PreviousEncryptionKeys))
            {
                //validate license using the previous public and private keys
                string[] keys = PreviousEncryptionKeys.Split(new char[] { ';' },
                    StringSplitOptions.RemoveEmptyEntries);

                // remember the out going public key.
                string oldpubkey = GetPublicKey();

                try
                {
                    foreach (string key in keys) //loop the sets of keys
                    {
                        SetPublicKey(key);

                        less = ValidateLicenseEx2(licenseKey, computerID, skipWrites, skipExpiryValidation);
                        flags = (int)GetFlags();

                        // A key set counts as valid only when none of flags 8, 16, 256 or 128
                        // remains set.
                        if (!FlagTester.IsSet(flags, 8) && !FlagTester.IsSet(flags, 16) &&
                            !FlagTester.IsSet(flags, 256) && !FlagTester.IsSet(flags, 128))
                        {
                            //license is valid
                            netLicenseMgr.SetStatus(32);
                            // The first key set that validates wins and the remaining sets are not
                            // tried. The returned message is from that attempt, or from the last
                            // key if none matched.
                            break;
                        }
                    }
                }
                catch (Exception) { }
                finally
                {
                    //switch public keys back to previous setting.
                    SetPublicKey(oldpubkey);
                }
            }
            // The message comes from the last validation that ran, which may be a retry rather
            // than the first call.
            return less;
        }

        /// <summary>
        /// True when either flag 256 or flag 8 is set. This is the condition that triggers the
        /// machine-ID retries.
        /// </summary>
        private bool HasLicenseFlags(int flags) => FlagTester.IsSet(flags, 256) || FlagTester.IsSet(flags, 8);

        #endregion

        #region GetBindingFromFeature

        /// <summary>
        /// Get the license binding from a single pre-defined feature in the License Key or the last 
        /// application pre-defined feature.
        /// </summary>
        public ELicenseBinding GetBindingFromFeature(string licenseKey)
        {
            // This stays None until a feature match is found. If it is still None after the loop,
            // the application fallback is used.
            ELicenseBinding licenseBinding = ELicenseBinding.None;

            // ComputerName is the result when no per-feature list is set, or when no entry matches
            // and no -1:-1 entry is given.
            ELicenseBinding appLicenseBinding = ELicenseBinding.ComputerName;

            // An empty key yields None here, even if a per-feature list exists.
            if (StringChecks.IsNullOrEmpty(licenseKey))
                return ELicenseBinding.None;

            if (!StringChecks.IsNullOrEmpty(licenseBindingPerFeature))
            {
                // Each ';'-separated entry has the form "featLow:featHigh:bindingName".
                string[] bindings = licenseBindingPerFeature.Split(new char[] { ';' },
                    StringSplitOptions.RemoveEmptyEntries);

                // A separate license object is validated, so this instance's license state is not
                // reset by the lookup.
                QlmLicense qlmLicense = GetQLMLicenseObject();

                // Writes and expiry checks are skipped because this validation only serves to read
                // the licensed features.
                qlmLicense.ValidateLicenseEx2(licenseKey, string.Empty, true, true);

                for (var i = 0; i < bindings.Length; i++)
                {
                    string binding = bindings[i];

                    if (StringChecks.IsNullOrEmpty(binding) == false)
                    {
                        try
                        {
                            string[] feat = binding.Split(new char[] { ':' },
                                StringSplitOptions.None);
                            //featLow featHigh binding


                            int featLow = General.ConvertToInteger(feat[0]), featHigh = General.ConvertToInteger(feat[1]);

                            string val = feat[2];

                            // A -1:-1 entry sets the fallback binding. If several such entries
                            // exist, the last one wins, and the loop continues either way.
                            if (featLow == -1 && featHigh == -1)
                            {
                                //binding used when no feature matches
                                appLicenseBinding = (ELicenseBinding)Enum.Parse(typeof(ELicenseBinding), val);
                            }
                            else if (qlmLicense.IsFeatureLicensed(featLow, featHigh))
                            {
                                //we found the binding for this feature
                                licenseBinding = (ELicenseBinding)Enum.Parse(typeof(ELicenseBinding), val);
                                // The first entry whose feature is licensed wins, so the order of
                                // entries matters.
                                break;
                            }
                        }
                        catch {   /* invalid per feature value could cause exception */ }
                    }
                }

                // An entry that explicitly maps to None is also replaced by the fallback.
                if (licenseBinding == ELicenseBinding.None)
                    licenseBinding = appLicenseBinding;
            }
            else
                licenseBinding = appLicenseBinding;
            
            return licenseBinding;
        }

        #endregion

        #region GetComputerID

        /// <summary>
        /// Call this method to get the computer id this license manager instance has generated.
        /// </summary>
        /// <param name="licenseBinding">License binding profile to use to generate computer id</param>
        /// <returns>Computer ID for the specified License Binding profile.</returns>
        public string GetComputerID(ELicenseBinding licenseBinding)
        {
            string computerID = GetComputerIDEx1(licenseBinding, string.Empty);
            return computerID;
        }

        /// <summary>
        /// Call this method to get the computer id this license manager instance has generated.
        /// For the per feature binding, the binding is taken from the license key.
        /// </summary>
        /// <param name="licenseBinding">License binding profile to use to generate computer id</param>
        /// <param name="licenseKey">License Key to extract per feature binding mode.</param>
        /// <returns>Computer ID for the specified License Binding profile.</returns>
        public string GetComputerIDEx1(ELicenseBinding licenseBinding, string licenseKey)
        {
            string computerID = string.Empty;

            // The per-feature binding is resolved to a concrete binding before the switch.
            if (licenseBinding == ELicenseBinding.PerFeature)
            {
                licenseBinding = GetBindingFromFeature(licenseKey);
            }

            string temp;

            switch (licenseBinding)
            {
                case ELicenseBinding.UserDefined:
                    computerID = this.computerID;
                    break;
                case ELicenseBinding.MacAddress:
                    // An explicitly set computer ID takes precedence. Otherwise the full
                    // ';'-separated list of machine IDs is returned.
                    if (StringChecks.IsNullOrEmpty(this.computerID))
                        computerID = qlmHardware.GetMachineIDs(true);
                    else
                        computerID = this.computerID;
                    break;
                case ELicenseBinding.VolumeSerialNumber:
                    computerID = qlmHardware.GetSystemDriveVolumeSerialNumber(StringTable.Get(93918));
                    break;
                case ELicenseBinding.SystemManagementBiosUuid:
                    computerID = qlmHardware.GetBiosUuid();
                    break;
                case ELicenseBinding.MotherBoardSerialNumber:
                    computerID = qlmHardware.GetMotherBoardMfg();
                    break;
                case ELicenseBinding.QlmUniqueSystemIdentifier1:
                    computerID = qlmHardware.GetQlmArpManufacturerKeyValue1();
                    break;
                case ELicenseBinding.QlmUniqueSystemIdentifier2:
                    // A non-empty out value is logged; the returned ID is kept as is.
                    computerID = qlmHardware.GetQlmArpManufacturerKeyValue2(out temp);
                    if (StringChecks.IsNullOrEmpty(temp) == false)
                        Logger3.LogToQlmHardwareEventKey(4, 685, StringTable.Get(93891), temp);
                    break;
                case ELicenseBinding.ActiveDirectoryComputerDomain:
                    computerID = qlmHardware.GetDomainName(out string domain);
                    // The three following cases log when they return an empty ID. They still
                    // return that empty string.
                    if (StringChecks.IsNullOrEmpty(computerID))
                        Logger3.LogToQlmHardwareEventKey(2, 425, StringTable.Get(93891), domain);
                    break;
                case ELicenseBinding.ActiveDirectoryAppDomain:
                    computerID = qlmHardware.GetActiveDirectoryDomainName(out string old);
                    if (StringChecks.IsNullOrEmpty(computerID))
                        Logger3.LogToQlmHardwareEventKey(2, 430, StringTable.Get(93891), old);
                    break;
                case ELicenseBinding.LoggedInUser:
                    computerID = qlmHardware.GetLoggedInUserName(out string user);
                    if (StringChecks.IsNullOrEmpty(computerID))
                        Logger3.LogToQlmHardwareEventKey(2, 620, StringTable.Get(93891), user);
                    break;
                case ELicenseBinding.USBKey:
                    computerID = qlmHardware.GetDiskDriveSerialNumber();
                    if (StringChecks.IsNullOrEmpty(computerID))
                        Logger3.LogToQlmHardwareEventKey(2, 625, StringTable.Get(93891), StringTable.Get(93883));
                    break;
                case ELicenseBinding.DockerContainer:
                    computerID = qlmHardware.GetDockerContainerSystemID();
                    if (StringChecks.IsNullOrEmpty(computerID))
                        Logger3.LogToQlmHardwareEventKey(2, 675, StringTable.Get(93891), StringTable.Get(93834));
                    break;
                // None yields an empty ID rather than the default ID.
                case ELicenseBinding.None:
                    computerID = string.Empty;
                    break;
                default:
                    // Every binding without its own case falls through to the default machine ID.
                    computerID = MachineIdProvider2.GetDefaultComputerID();
                    break;
            }

            return computerID;
        }
        #endregion

        #region License details

        /// <summary>
        /// Call this method to get license key details.
        /// </summary>
        /// <param name="licenseKey">Fully validated license key.</param>
        /// <param name="computerID">Computer ID associated with the license key.</param>
        /// <returns>Validation message.</returns>
        [SecuritySafeCritical]
        public string GetLicenseDetails(string licenseKey, string computerID)
        {
            return ValidateLicenseEx2(licenseKey, computerID, true, true);
        }

        /// <summary>
        /// Call this method to validate the license key against the Computer ID specified.
        /// </summary>
        /// <param name="licenseKey">License key string to validate.</param>
        /// <param name="computerID">Computer ID to validate the license against.</param>
        /// <param name="skipWrites">True to skip writing the expected ComputerID value to the License.</param>
        /// <param name="skipExpiryValidation">True to skip License Key expiry check.</param>
        /// <returns>Validation message.</returns>
        [SecuritySafeCritical]
        public string ValidateLicenseEx2(string licenseKey, string computerID,
            bool skipWrites, bool skipExpiryValidation)
        {
            // State is reset on every call, so flags and status reflect only this validation. The
            // retry loops depend on this.
            ResetLicenseState();

            string integrityMessage = string.Empty;
            string message = string.Empty;
            bool valid = false;

            // An integrity failure returns before the computer ID is stored and sets status 8.
            if (validateIntegrity && !CheckIntegrity(ref integrityMessage))
            {
                netLicenseMgr.SetStatus(8);
                return integrityMessage;
            }

            // The computer ID is stored before the empty-key check, so it is set even when no key
            // is given.
            SetComputerID(computerID);

            // An empty key sets status 8 and returns the computer name instead of a validation
            // message.
            if (StringChecks.IsNullOrEmpty(licenseKey))
            {
                netLicenseMgr.SetStatus(8);
                return ComputerNameProvider.GetComputerName();
            }

            if (CanValidateLicense())
            {
                string resolvedComputerID = ResolveComputerID(computerID);
                valid = netLicenseMgr.ValidateLicense(licenseKey, resolvedComputerID,
                    skipWrites, skipExpiryValidation, ref message);

                bool proceed = true;
                // The fallback runs only when validation failed, backward compatibility is enabled
                // and its check is false. Its result decides whether a status warning is appended.
                if (!valid && backwardCompatible && !CheckBackwardCompatibility())
                    proceed = ValidateWithFallback();

                if (proceed)
                {
                    string warning = null;
                    // The warning is appended after the validation message, with no separator.
                    if (GetLicenseStatusMessage(ref warning))
                        message = message + warning;
                }
            }

            return message;
        }

        #endregion

        #region netLicenseLib methods

        #region IQlmLicense.Duration

        /// <summary>
        /// Call this property to get the duration of an evaluation license. 
        /// </summary>
        /// <returns>An integer which can be used to express the duration of a license.</returns>
        public int Duration
        {
            [SecuritySafeCritical]
            get
            {
                return netLicenseMgr.Duration;
            }
        }

        #endregion

        /// <summary>
        /// Call this property to get the features associated with this license. 
        /// </summary>
        /// <returns>An integer representing the features in this license.</returns>
        public int Features
        {
            [SecuritySafeCritical]
            get
            {
                // Only the first element of the feature array is exposed.
                return netLicenseMgr.Features[0];
            }
        }

        #endregion
    }
}
