using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// The main QLM License SDK. You will use this API to validate QLM product keys (license keys).
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region ValidateLicense
        /*****************************************************************************/

        /// <summary>
        /// <para>Validates the specified license key.</para>
        /// </summary>
        /// <param name="licenseKey">The license key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="licenseBinding">The license binding that was used when the key was created.</param>
        /// <param name="skipWrites">If set to <c>true</c> the validation does not write anything to the
        /// current directory, registry or anywhere on the machine.</param>
        /// <param name="skipExpiryValidation">if set to <c>true</c> [skip expiry validation].</param>
        /// <param name="usePreviousEncryptionKeys">if set to <c>true</c> [use previous encryption keys].</param>
        /// <returns>A <see cref="string"/>.</returns>
        [System.Security.SecuritySafeCritical]
        public string ValidateLicenseEx4(string licenseKey, string computerID, ELicenseBinding licenseBinding, bool skipWrites, bool skipExpiryValidation, bool usePreviousEncryptionKeys)
        {
            var ret = String.Empty;

            if (String.IsNullOrEmpty(computerID))
            {
                computerID = GetComputerIDEx1(licenseBinding, licenseKey);
            }

            ret = ValidateLicenseEx2(licenseKey, computerID, skipWrites, skipExpiryValidation);

            var iRetVal = (int)LicenseStatus;

            try
            {
                // Only a MAC address binding falls back to trying every network address. A machine
                // with several adapters may have been licensed against any one of them, and the
                // default ID carries just one.
                if (licenseBinding == ELicenseBinding.MacAddress && IsInvalidStatus(iRetVal))
                {
                    var computerIDAll = qlmHardware.GetComputerID(true);

                    var computerIDArray = computerIDAll.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);


                    var ctr = 0;

                    var computerIdNew = string.Empty;


                    // Stops at the first address that validates. LicenseStatus always reflects the
                    // last attempt, so if none match, the status from the final address is what
                    // the caller sees.
                    while (IsInvalidStatus(iRetVal) && ctr < computerIDArray.Length)
                    {
                        computerIdNew = computerIDArray[ctr];

                        ret = ValidateLicenseEx2(licenseKey, computerIdNew, skipWrites, skipExpiryValidation);
                        iRetVal = (int)LicenseStatus;
                        ctr++;
                    }

                    var licenseChecked = !IsInvalidStatus(iRetVal) && !IsProductObfuscated(Product);


                    if (licenseChecked)
                        computerID = computerIdNew;


                }
            }
            catch (Exception ex)
            {
                ret = ex.Message;
            }


            // Retry with each older encryption key only when the first pass set status bit 8. The
            // first matching key sets status 32 and stops the loop. The current key is put back
            // afterwards, even when a key throws, so the instance always leaves with its own
            // EncryptionKey.
            if (usePreviousEncryptionKeys && QlmUtils.BitChk(iRetVal, 8) && !String.IsNullOrEmpty(PreviousEncryptionKeys))
            {
                //Split into key array
                var keys = PreviousEncryptionKeys.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                //Too keep track of currentKeys
                var currentkey = EncryptionKey;

                try
                {
                    //Validate against all preious encryptions keys
                    foreach (var encryptionKey in keys)
                    {
                        EncryptionKey = encryptionKey;

                        //Try each key
                        ret = ValidateLicenseEx2(licenseKey, computerID, skipWrites, skipExpiryValidation);
                        iRetVal = (int)LicenseStatus;


                        //If a valid license is found then exit the loop
                        if (!QlmUtils.BitChk(iRetVal, 8) && !QlmUtils.BitChk(iRetVal, 16) &&
                            !QlmUtils.BitChk(iRetVal, 256) && !QlmUtils.BitChk(iRetVal, 128))
                        {
                            netLicenseMgr.SetStatus(32);
                            break;
                        }

                    }
                }
                catch (Exception)
                {
                    //The catch here is to swallow any exception because in the case where there are many previous encryption keys none will validate
                    //and if one throws an exception because it is a hard fail then we dont want this method to throw so
                    //lets ignore and keep validating
                }

                //Restore current encryption key
                EncryptionKey = currentkey;

            }
            return ret;


        }
        /*****************************************************************************/
        private bool HasCompatibilityFlags(int status)
        {
            return QlmUtils.BitChk(status, 256) || QlmUtils.BitChk(status, 8);
        }

        /*****************************************************************************/

        /// <summary>
        /// <para>Gets the binding from the license key.</para>
        /// </summary>
        /// <param name="licenseKey">The license key.</param>
        /// <returns>
        /// <see cref="ELicenseBinding" />
        /// </returns>
        public ELicenseBinding GetBindingFromFeature(string licenseKey)
        {
            var binding = ELicenseBinding.None;
            var detectedBinding = ELicenseBinding.ComputerName;
            char[] separator = new char[] { ';' };

            if (!String.IsNullOrEmpty(licenseKey) && !String.IsNullOrEmpty(licenseBindingPerFeature))
            {
                // A separate instance validates the key with writes and expiry checks skipped.
                // Feature flags can then be read without touching this instance's status or
                // computer ID.
                var lic = new QlmLicense();
                lic.ValidateLicenseEx2(licenseKey, string.Empty, true, true);

                var items = licenseBindingPerFeature.Split(separator, StringSplitOptions.RemoveEmptyEntries);

                foreach (var item in items)
                {
                    if (String.IsNullOrEmpty(item))
                        continue;

                    try
                    {
                        // Entries look like "featureSet:feature:BindingName", for example
                        // "2:4:MacAddress". A malformed entry, with too few parts, non-numeric
                        // values or an unknown enum name, throws and is skipped by the empty
                        // catch.
                        var values = item.Split(':');

                        var featureSet = Convert.ToInt32(values[0]);
                        var feature = Convert.ToInt32(values[1]);
                        var featureValue = values[2];

                        // An entry of -1:-1 gives the fallback binding, which is used when no
                        // enabled feature matches. The last such entry wins. With no entry the
                        // fallback is ComputerName.
                        if (featureSet == -1 && feature == -1)
                        {
                            detectedBinding = (ELicenseBinding)Enum.Parse(typeof(ELicenseBinding), featureValue);
                        }
                        else if (lic.IsFeatureEnabledEx(featureSet, feature))
                        {
                            binding = (ELicenseBinding)Enum.Parse(typeof(ELicenseBinding), featureValue);
                            break;
                        }
                    }
                    catch
                    {

                    }
                }
            }


            // If the key or licenseBindingPerFeature is empty, the result is the ComputerName
            // fallback, never None.
            if (binding == ELicenseBinding.None)
                binding = detectedBinding;

            return binding;
        }

        /*****************************************************************************/
        /// <summary>
        /// <para>Gets the computer id based on specified binding.</para>
        /// </summary>
        /// <param name="licenseBinding">The license binding.</param>
        /// <returns>A <see cref="string"/>.</returns>
        public string GetComputerID(ELicenseBinding licenseBinding)
        {
            return GetComputerIDEx1(licenseBinding, string.Empty);
        }
        /*****************************************************************************/
        /// <summary>
        /// <para>Gets the computer id based on specified binding.</para>
        /// </summary>
        /// <param name="licenseBinding">The license binding.</param>
        /// <param name="licenseKey">The license key.</param>
        /// <returns>A <see cref="string"/>.</returns>
        public string GetComputerIDEx1(ELicenseBinding licenseBinding, string licenseKey)
        {
            var ret = string.Empty;

            var isPerFeature = licenseBinding == ELicenseBinding.PerFeature;

            // PerFeature is resolved to a concrete binding first, so the switch never sees
            // PerFeature itself. If that binding is not handled by a case, it reaches the default
            // and uses the machine name.
            if (isPerFeature)
            {
                licenseBinding = GetBindingFromFeature(licenseKey);
            }

            switch (licenseBinding)
            {
                case ELicenseBinding.UserDefined:
                    ret = computerID;
                    break;
                case ELicenseBinding.MacAddress:
                    // A computerID that was already set takes priority over the detected MAC
                    // address.
                    if (String.IsNullOrEmpty(computerID))
                        ret = qlmHardware.GetMacAddress(true);
                    else
                        ret = computerID;
                    break;

                case ELicenseBinding.VolumeSerialNumber:
                    // Only the C drive is read. The result changes if the system volume is
                    // reformatted.
                    ret = qlmHardware.GetVolumeSerialNumber("C");
                    break;

                case ELicenseBinding.SystemManagementBiosUuid:
                    ret = qlmHardware.GetSystemManagementBiosUUID();
                    break;

                case ELicenseBinding.MotherBoardSerialNumber:
                    ret = qlmHardware.GetMotherBoardSerialNumber();
                    break;
                case ELicenseBinding.QlmUniqueSystemIdentifier1:
                    ret = qlmHardware.GetDmiDecodeUUID();
                    break;

                case ELicenseBinding.QlmUniqueSystemIdentifier2:
                    ret = qlmHardware.GetDmiDecodeUUID2(out var error);
                    if (!string.IsNullOrEmpty(error))
                    {
                        Bratelor.Logging.LogProvider.Error(4, 685, "QlmLicense", error);
                    }

                    break;

                case ELicenseBinding.ActiveDirectoryComputerDomain:
                    ret = qlmHardware.GetADDomain(out var errorDomain);
                    // For these bindings an empty value is logged but still returned. Validating
                    // with an empty ID then fails instead of throwing.
                    if (string.IsNullOrEmpty(ret))
                    {
                        Bratelor.Logging.LogProvider.Error(2, 425, "QlmLicense", errorDomain);
                    }

                    break;

                case ELicenseBinding.ActiveDirectoryAppDomain:
                    ret = qlmHardware.GetADAppDomain(out var errorAdAppDomain);
                    if (string.IsNullOrEmpty(ret))
                    {
                        Bratelor.Logging.LogProvider.Error(2, 430, "QlmLicense", errorAdAppDomain);
                    }

                    break;

                case ELicenseBinding.LoggedInUser:
                    ret = qlmHardware.GetLoginNameWithDomainName(out var error1);
                    if (string.IsNullOrEmpty(ret))
                    {
                        Bratelor.Logging.LogProvider.Error(2, 620, "QlmLicense", error1);
                    }

                    break;

                case ELicenseBinding.USBKey:
                    ret = qlmHardware.DetectUSBKey();
                    if (String.IsNullOrEmpty(ret))
                    {
                        Bratelor.Logging.LogProvider.Error(2, 625, "QlmLicense", "Please confirm the Crypto device is connected / trasferred (RDP) to the current machine.");
                    }
                    break;
                case ELicenseBinding.DockerContainer:
                    ret = qlmHardware.GetDockerContainerCpuId();
                    if (String.IsNullOrEmpty(ret))
                    {
                        Bratelor.Logging.LogProvider.Error(2, 675, "QlmLicense", "Docker Container CpuId detection failed");
                    }
                    break;
                case ELicenseBinding.None:
                    ret = String.Empty;
                    break;
                // ComputerName and any other unlisted binding use the NetBIOS machine name.
                default:
                    ret = Environment.MachineName;
                    break;
            }

            return ret;
        }
        /*****************************************************************************/

        /// <summary>
        /// Gets the license details after calling ValidateLicense for example
        /// </summary>
        /// <param name="licenseKey">The license key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <returns>A <see cref="string"/>.</returns>
        [System.Security.SecuritySafeCritical]
        public string GetLicenseDetails(string licenseKey, string computerID)
        {
            return ValidateLicenseEx2(licenseKey, computerID, true, true);
        }

        /*****************************************************************************/

        /// <summary>
        /// <para>Validates the license key.</para>
        /// </summary>
        /// <param name="licenseKey">The license key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="skipWrites">If set to <c>true</c> the validation does not write anything to the
        /// current directory, registry or anywhere on the machine.</param>
        /// <param name="skipExpiryValidation">if set to <c>true</c> the validation skips the license expiry date
        ///     checking.</param>
        /// <returns>A <see cref="string"/>.</returns>
        [System.Security.SecuritySafeCritical]
        public string ValidateLicenseEx2(string licenseKey, string computerID, bool skipWrites, bool skipExpiryValidation)
        {
            // The status is cleared first, so LicenseStatus describes only this call. The retry
            // loops in ValidateLicenseEx4 rely on this.
            ResetLicenseStatus();

            var ret = string.Empty;
            var singleFeature = string.Empty;
            var validateKey = false;

            // Status 8 is used both for a failed integrity check and for an empty key. This is the
            // same bit that starts the encryption key retry in ValidateLicenseEx4.
            if (validateIntegrity && !CheckIntegrity(ref ret))
            {
                netLicenseMgr.SetStatus(8);
                return ret;
            }

            // The stored computer ID is updated before the empty key check, so the update happens
            // even when validation returns early.
            UpdateComputerID(computerID);

            if (String.IsNullOrEmpty(licenseKey))
            {
                netLicenseMgr.SetStatus(8);
                return QlmResources.LicenseKeyEmpty;
            }

            if (IsProductInfoValid())
            {
                var effectiveComputerID = GetEffectiveComputerID(computerID);

                //validate license
                validateKey = netLicenseMgr.ValidateLicense(licenseKey, effectiveComputerID, skipWrites, skipExpiryValidation, out singleFeature);

                var checkInfo = true;

                // Legacy validation is attempted only for keys in the old format, and only when
                // backward compatibility is on. If it returns false, no additional info is
                // appended.
                if (!validateKey && backwardCompatible && !IsNewKeyFormat())
                    checkInfo = ValidateLegacyLicense();

                if (checkInfo)
                {
                    string additionalInfo = null;

                    if (TryGetAdditionalInfo(ref additionalInfo))
                        singleFeature = singleFeature + additionalInfo;
                }
            }

            // Returns the feature text, with additional info appended when it is available.
            // Returns empty when the product info is invalid. The outcome of the validation is in
            // LicenseStatus, not in this string.
            return singleFeature;
        }

        /*****************************************************************************/

        /// <summary>
        /// <para>Gets the current encryption routine duration.</para>
        /// </summary>
        /// <value>The duration.</value>
        public int Duration
        {
            [System.Security.SecuritySafeCritical]
            get
            {
                return netLicenseMgr.Duration;
            }

        }
        /*****************************************************************************/
        /// <summary>
        /// <para>Gets the license features.</para>
        /// </summary>
        /// <value>The features.</value>
        public int Features
        {
            [System.Security.SecuritySafeCritical]
            get
            {
                // Only the first feature set is exposed here.
                return netLicenseMgr.LicFeatures[0];
            }
        }
        #endregion

    }
}
