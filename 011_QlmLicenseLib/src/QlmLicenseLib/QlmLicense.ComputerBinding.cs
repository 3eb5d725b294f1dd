/*
 * Works out a machine identifier for a chosen binding kind and validates a license key against it,
 * retrying when the result carries certain flags. ValidateLicenseEx4 fills in a missing identifier
 * through GetComputerIDEx1 and calls ValidateLicenseEx2. It then reads flags from
 * GetFeatureCollection; while bit 8 or 256 is set it retries with each MAC binding entry, then
 * with each previous private key. GetComputerIDEx1 reads a hardware source through qlmHardware,
 * and for PerFeature it first asks GetBindingFromFeature to pick the binding. The flags are read
 * again after every ValidateLicenseEx2 call, so that call must come first.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Security;
using System.Xml.Serialization;
using QlmLicenseLib.Properties;
using MelleVio;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns the text from the last validation attempt, or the exception text if the MAC
        /// retry throws; computerID may be replaced by a MAC candidate before the previous-key
        /// retry uses it.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public string ValidateLicenseEx4(string licenseKey, string computerID, ELicenseBinding licenseBinding, bool skipWrites, bool skipExpiryValidation, bool usePreviousEncryptionKeys)
        {
            var licenceDetails = string.Empty;

            // Null or empty computerID is derived from the binding, so PerFeature and MacAddress
            // resolution happen here.
            if (string.IsNullOrEmpty(computerID))
                computerID = GetComputerIDEx1(licenseBinding, licenseKey);

            licenceDetails = ValidateLicenseEx2(licenseKey, computerID, skipWrites, skipExpiryValidation);
            var status = (int)GetFeatureCollection();
            try
            {
                // Only MacAddress bindings get the per-address retry, and only when bit 8 or 256
                // is set after the first attempt.
                if (licenseBinding == ELicenseBinding.MacAddress && HasRestrictiveFlags(status))
                {
                    var bindingData = qlmHardware.GetComputerNameAndMacAddresses(true);
                    var macAddresses = bindingData.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    var c = 0;
                    var computerIdCandidate = string.Empty;

                    // Stops at the first candidate that clears both restrictive bits, or after the
                    // last entry; with two entries where the second succeeds, c ends at 2 and
                    // computerIdCandidate holds the second entry.
                    while (HasRestrictiveFlags(status) && c < macAddresses.Length)
                    {
                        computerIdCandidate = macAddresses[c];

                        licenceDetails = ValidateLicenseEx2(licenseKey, computerIdCandidate, skipWrites, skipExpiryValidation);
                        status = (int)GetFeatureCollection();

                        c++;
                    }

                    // The identifier is swapped only on success and when the old licensing system
                    // is not in use, so a failed scan leaves the caller's value for the
                    // previous-key retry.
                    if (!HasRestrictiveFlags(status) && !IsUsingOldLicensingSystem(GetLicenseLibVersion()))
                        computerID = computerIdCandidate;
                }
            }
            catch (Exception ex)
            {
                // Status keeps whatever value the last completed read gave, so the previous-key
                // retry below can still run after an exception.
                licenceDetails = ex.ToString();
            }

            // Previous keys are tried only while bit 8 is set and the semicolon-separated key list
            // is non-empty.
            if (usePreviousEncryptionKeys && (status & 8) == 8 && !string.IsNullOrEmpty(PreviousEncryptionPrivateKeysInPEMFormat))
            {
                var privateKeys = PreviousEncryptionPrivateKeysInPEMFormat.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                // Saved so the current encryption key can be put back after the retries, whether
                // or not one succeeds.
                var originalKeyData = LicenseEncryptionPrivateKeyInPEMFormat;

                try
                {
                    foreach (var item in privateKeys)
                    {
                        SetLicenseEncryptionKey(item);

                        licenceDetails = ValidateLicenseEx2(licenseKey, computerID, skipWrites, skipExpiryValidation);
                        status = (int)GetFeatureCollection();

                        // A key is accepted only when bits 8, 16, 128 and 256 are all clear;
                        // otherwise the loop moves to the next key and the text from the last
                        // attempt is kept.
                        if ((status & 8) != 8 && (status & 16) != 16 && (status & 256) != 256 && (status & 128) != 128)
                        {
                            netLicenseMgr.SetLicenseStatus(ELicenseStatus.EKeyPreviousEncryptionKey);
                            break;
                        }
                    }
                }
                catch (Exception) { }
                // Runs after every retry loop because the catch above swallows any exception.
                SetLicenseEncryptionKey(originalKeyData);
            }
            return licenceDetails;
        }

        /// <summary>
        /// True when bit 256 or bit 8 is set; for example 264 gives true and 16 gives false.
        /// </summary>
        private bool HasRestrictiveFlags(int licenseSupportFlags)
        {
            return (licenseSupportFlags & 256) == 256 || ((licenseSupportFlags & 8) == 8);
        }

        /// <summary>
        /// Entries in licenseBindingPerFeature have the form set:id:name, separated by semicolons;
        /// with no key or no configuration the result is ComputerName.
        /// </summary>
        public ELicenseBinding GetBindingFromFeature(string licenseKey)
        {
            var binding = ELicenseBinding.None;

            var defaultBinding = ELicenseBinding.ComputerName;

            if (!string.IsNullOrEmpty(licenseKey) && !string.IsNullOrEmpty(licenseBindingPerFeature))
            {
                // The key is validated on the instance from CreateLicenseInstance, and feature
                // checks below query that instance rather than this one.
                var license = CreateLicenseInstance();
                license.ValidateLicenseEx2(licenseKey, string.Empty, true, true);

                var licenseBindingsPerFeature = licenseBindingPerFeature.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                int c = 0;
                while (c < licenseBindingsPerFeature.Length)
                {
                    var featureBinding = licenseBindingsPerFeature[c];
                    bool p = !string.IsNullOrEmpty(featureBinding);
                    if (p)
                    {
                        try
                        {
                            var bindingInfo = featureBinding.Split(':');
                            var featureSet = bindingInfo[0].ToInt();
                            var featureId = bindingInfo[1].ToInt();
                            var bindingName = bindingInfo[2];

                            // A -1:-1 entry sets the fallback and the scan goes on, so a later
                            // -1:-1 entry overrides an earlier one.
                            if (featureSet == -1 && featureId == -1)
                            {
                                defaultBinding = (ELicenseBinding)Enum.Parse(typeof(ELicenseBinding), bindingName);
                            }
                            else if (license.IsFeatureEnabledEx(featureSet, featureId))
                            {
                                binding = (ELicenseBinding)Enum.Parse(typeof(ELicenseBinding), bindingName);
                                break;
                            }
                        }
                        catch { }
                    }
                    c++;
                }
            }

            // An entry that names None explicitly also falls back to the default.
            if (binding == ELicenseBinding.None)
                binding = defaultBinding;

            return binding;
        }

        public string GetComputerID(ELicenseBinding licenseBinding)
        {
            String computerID;

            // With an empty key, a PerFeature binding always resolves to ComputerName.
            computerID = GetComputerIDEx1(licenseBinding, string.Empty);

            return computerID;
        }

        public string GetComputerIDEx1(ELicenseBinding licenseBinding, string licenseKey)
        {
            var computerID = String.Empty;

            bool isPerFeature = (licenseBinding == ELicenseBinding.PerFeature);

            // If the configuration names PerFeature itself, the switch below treats it as an
            // unlisted value and returns the machine name.
            if (isPerFeature)
                licenseBinding = GetBindingFromFeature(licenseKey);

            switch (licenseBinding)
            {
                case ELicenseBinding.UserDefined:
                    // Returns the stored computerID field as is, which may be null or empty.
                    computerID = this.computerID;
                    break;

                case ELicenseBinding.MacAddress:
                    // A stored computerID takes precedence over the hardware lookup for MAC
                    // binding.
                    if (string.IsNullOrEmpty(this.computerID))
                    {
                        computerID = qlmHardware.GetComputerNameAndMacAddresses(true);
                    }
                    else
                    {
                        computerID = this.computerID;
                    }
                    break;

                case ELicenseBinding.VolumeSerialNumber:
                    // Always reads the serial of drive C.
                    computerID = qlmHardware.GetVolumeSerialNumber("C");
                    break;

                case ELicenseBinding.SystemManagementBiosUuid:
                    computerID = qlmHardware.GetSystemManagementBiosUuid();
                    break;

                case ELicenseBinding.MotherBoardSerialNumber:
                    computerID = qlmHardware.GetMotherBoardSerialNumber();
                    break;

                case ELicenseBinding.QlmUniqueSystemIdentifier1:
                    computerID = qlmHardware.GetQlmUniqueSystemIdentifier1();
                    break;

                case ELicenseBinding.QlmUniqueSystemIdentifier2:
                    computerID = qlmHardware.GetQlmUniqueSystemIdentifier2(out string promptUserForDeviceJson);
                    // Unlike the cases below, the user is notified whenever prompt text comes
                    // back, even if an identifier was also returned.
                    if (!string.IsNullOrEmpty(promptUserForDeviceJson))
                    {
                        QlmLicenseDeviceNotifier.NotifyUserAboutUntrustedDevice(4, 685, Resources.UNTRUSTED_COMPUTER_TITLE, promptUserForDeviceJson);
                    }
                    break;

                case ELicenseBinding.ActiveDirectoryComputerDomain:
                    computerID = qlmHardware.GetActiveDirectoryComputerDomain(out string promptUserForDeviceJson1);
                    // An empty identifier triggers the untrusted-device notice, but the empty
                    // value is still returned.
                    if (string.IsNullOrEmpty(computerID))
                    {
                        QlmLicenseDeviceNotifier.NotifyUserAboutUntrustedDevice(2, 425, Resources.UNTRUSTED_COMPUTER_TITLE, promptUserForDeviceJson1);
                    }
                    break;
                case ELicenseBinding.ActiveDirectoryAppDomain:
                    computerID = qlmHardware.GetActiveDirectoryAppDomain(out string promptUserForDeviceJson2);
                    if (string.IsNullOrEmpty(computerID))
                    {
                        QlmLicenseDeviceNotifier.NotifyUserAboutUntrustedDevice(2, 430, Resources.UNTRUSTED_COMPUTER_TITLE, promptUserForDeviceJson2);
                    }
                    break;
                case ELicenseBinding.LoggedInUser:
                    computerID = qlmHardware.GetIdentity(out string promptUserForDeviceJson3);
                    if (string.IsNullOrEmpty(computerID))
                    {
                        QlmLicenseDeviceNotifier.NotifyUserAboutUntrustedDevice(2, 620, Resources.UNTRUSTED_COMPUTER_TITLE, promptUserForDeviceJson3);
                    }
                    break;
                case ELicenseBinding.USBKey:
                    computerID = qlmHardware.GetDongleID();
                    if (string.IsNullOrEmpty(computerID))
                    {
                        QlmLicenseDeviceNotifier.NotifyUserAboutUntrustedDevice(2, 625, Resources.UNTRUSTED_COMPUTER_TITLE, Resources.DONGLE_NOT_FOUND_MSG);
                    }
                    break;
                case ELicenseBinding.DockerContainer:
                    computerID = qlmHardware.GetDockerContainerID();
                    if (string.IsNullOrEmpty(computerID))
                    {
                        QlmLicenseDeviceNotifier.NotifyUserAboutUntrustedDevice(2, 675, Resources.UNTRUSTED_COMPUTER_TITLE, Resources.DOCKER_CONTAINER_NOT_FOUND_MSG);
                    }
                    break;
                // Any binding value not listed falls through to the machine name.
                default:
                case ELicenseBinding.ComputerName:
                    computerID = Environment.MachineName;
                    break;
                case ELicenseBinding.None:
                    computerID = string.Empty;
                    break;
            }
            return computerID;
        }

        [System.Security.SecuritySafeCritical]
        public string GetLicenseDetails(string licenseKey, string computerID)
        {
            // Skips writes and expiry checks, so the details can be read without changing stored
            // state.
            return ValidateLicenseEx2(licenseKey, computerID, true, true);
        }

        [System.Security.SecuritySafeCritical]
        public string ValidateLicenseEx2(string licenseKey, string computerID, bool skipWrites, bool skipExpiryValidation)
        {
            var response = string.Empty;

            // Must run before any call on netLicenseMgr below, including the status updates.
            EnsureLicenseManager();

            bool valid = false;

            string integrityHash = string.Empty;

            // When integrity checking is on and fails, the integrity error text is returned and
            // the key is not validated.
            if (this.validateIntegrity && !ValidateIntegrity(out string integrityError))
            {
                netLicenseMgr.SetLicenseStatus(ELicenseStatus.EKeyInvalid);
                return integrityError;
            }

            // Reporting happens before the empty-key check, so it runs even when no key is
            // supplied.
            ReportAppVersionToServer(computerID);

            if (string.IsNullOrEmpty(licenseKey))
            {
                netLicenseMgr.SetLicenseStatus(ELicenseStatus.EKeyInvalid);
                return Resources.NoLicense;
            }

            // If the manager is not ready, an empty string comes back and no status is set.
            if (IsLicenseManagerReady())
            {
                var referenceKey = GetReferenceKey(computerID);

                valid = netLicenseMgr.ValidateLicense(licenseKey, referenceKey, skipWrites, skipExpiryValidation, out response);

                // The integrity hash is appended to a valid result, and to an invalid one when
                // backward compatibility is off or server validation or a required hash applies.
                if (valid || !backwardCompatible || IsServerValidationEnabled() || IsIntegrityHashRequired())
                {
                    if (GetIntegrityHash(out integrityHash))
                        response = string.Concat(response, integrityHash);
                }
            }

            return response;
        }

        #region Server Properties
        public int Duration
        {
            [System.Security.SecuritySafeCritical]
            get
            {
                return netLicenseMgr.GetCustomerUsageInformation();
            }
        }
        #endregion

        public int Features
        {
            [System.Security.SecuritySafeCritical]
            get
            {
                // Reads the first entry of the manager's customer information array.
                return netLicenseMgr.CustomerInformations[0];
            }
        }
    }
}
