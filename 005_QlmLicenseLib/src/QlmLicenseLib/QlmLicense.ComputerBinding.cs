/*
 * Validates a license key against an identifier for the current machine, and works out that
 * identifier from a binding kind. ValidateLicenseEx4 gets a computer ID from GetComputerIDEx1 when
 * none is passed in. It then validates through ValidateLicenseEx2 and reads the status bits from
 * GetStatus after each attempt. Depending on those bits, it retries with each MAC address from
 * qlmHardware and with each key listed by EncryptionKeys(). GetComputerIDEx1 turns a binding into
 * a hardware or environment query, and resolves PerFeature through GetBindingFromFeature. The
 * encryption key is shared instance state that the key retry changes and then restores.
 */
using System;
using System.Security;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns the detail text from the last validation tried, or formatted exception text if
        /// the MAC retry throws.
        /// </summary>
        [SecuritySafeCritical]
        public string ValidateLicenseEx4(string licenseKey, string computerID, ELicenseBinding licenseBinding,
            bool skipWrites, bool skipExpiryValidation, bool usePreviousEncryptionKeys)
        {
            // An empty computerID is replaced by the binding's identifier, so a PerFeature binding
            // is resolved here using licenseKey.
            if (string.IsNullOrEmpty(computerID))
                computerID = GetComputerIDEx1(licenseBinding, licenseKey);

            var detailXml = ValidateLicenseEx2(licenseKey, computerID, skipWrites, skipExpiryValidation);

            // Status is held as an int so its bits can be tested, and every later validation
            // overwrites it.
            int features = (int)GetStatus();

            try
            {
                // Runs only for MAC binding while bit 256 or 8 is set; the address list is split
                // on ';' with empty entries dropped, so "A;;B" yields the two candidates A and B.
                if (licenseBinding == ELicenseBinding.MacAddress && NeedsRecheck(features))
                {
                    const string separatorString = ";";
                    var separator = separatorString.ToCharArray();
                    var iterrogatedString = qlmHardware.GetMACAddresses(true);
                    var baseMACAddress = iterrogatedString.Split(separator, StringSplitOptions.RemoveEmptyEntries);

                    var macAddressIndex = 0;
                    var firstMAC = string.Empty;
                    // The condition is checked before each attempt, so the loop stops at the first
                    // address that clears both bits or after the last one, and detailXml and
                    // features reflect that final attempt.
                    while (NeedsRecheck(features) && macAddressIndex < baseMACAddress.Length)
                    {
                        firstMAC = baseMACAddress[macAddressIndex];
                        detailXml = ValidateLicenseEx2(licenseKey, firstMAC, skipWrites, skipExpiryValidation);
                        features = (int)GetStatus();

                        macAddressIndex++;
                    }

                    // firstMAC holds the last address tried, not necessarily the first; if the
                    // recheck bits are clear and MatchesComputerID rejects GetLicenseComputerID(),
                    // that address becomes computerID for the key retry below, while an empty
                    // address list leaves computerID unchanged.
                    if (!NeedsRecheck(features) && !MatchesComputerID(GetLicenseComputerID()))
                        computerID = firstMAC;
                }
            }
            catch (Exception ex)
            {
                // features keeps its last value here, and that value still decides whether the key
                // retry runs.
                detailXml = ExceptionMessageFormatter.Format(ex);
            }

            //in this case, we need to perfom the validation a couple times with old key(s).
            if (usePreviousEncryptionKeys && (features & 8) != 0 && !string.IsNullOrEmpty(EncryptionKeys()))
            {
                // Reached only when bit 8 is still set and EncryptionKeys() is non-empty; the keys
                // are tried in list order.
                var keys = EncryptionKeys().Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                // Saved so the original key is restored whether a key succeeds, all keys fail, or
                // an exception ends the loop.
                var currentEncryptionKey = EncryptionKey();

                try
                {
                    foreach (var encryptionKeyToCheck in keys)
                    {
                        SetEncryptionKey(encryptionKeyToCheck);
                        detailXml = ValidateLicenseEx2(licenseKey, computerID, skipWrites, skipExpiryValidation);
                        features = (int)GetStatus();

                        // A key is accepted only when bits 8, 16, 256 and 128 are all clear; then
                        // ResetStatus(32) is called and the loop stops, otherwise the result of
                        // the last key tried is returned.
                        if ((features & 8) == 0 && (features & 16) == 0 && (features & 256) == 0 && (features & 128) == 0)
                        {
                            netLicenseMgr.ResetStatus(32);
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                    //ignored
                }

                // Restoring after the try keeps later validations on the original key.
                SetEncryptionKey(currentEncryptionKey);
            }

            return detailXml;
        }

        /// <summary>
        /// True when status bit 256 or bit 8 is set.
        /// </summary>
        private bool NeedsRecheck(int inFeatures)
        {
            return (inFeatures & 256) != 0 || (inFeatures & 8) != 0;
        }

        /// <summary>
        /// Each license feature can have a separeate ELicenseBinding. This functions will query for the feature specific ELicenseBinding
        /// </summary>
        public ELicenseBinding GetBindingFromFeature(string licenseKey)
        {
            // None marks that no feature entry matched; the fallback stays ComputerName unless an
            // entry "-1:-1:Name" replaces it.
            var binding = ELicenseBinding.None;
            var defaultBinding = ELicenseBinding.ComputerName;

            var issuedLicenseKey = !string.IsNullOrEmpty(licenseKey);

            // Without a key or without licenseBindingPerFeature, the method returns the
            // ComputerName default.
            if (issuedLicenseKey && !string.IsNullOrEmpty(licenseBindingPerFeature))
            {
                // The key is validated on the clone returned by CloneLicense, and IsFeatureEnabled
                // is then queried on that clone.
                var license = CloneLicense();
                license.ValidateLicenseEx(licenseKey, string.Empty, true, true);

                const string separatorString = ";";
                var separator = separatorString.ToCharArray();
                // Despite the variable name, these are binding entries; for
                // "-1:-1:MacAddress;3:4:VolumeSerialNumber" the default becomes MacAddress, and
                // VolumeSerialNumber is chosen if feature 3 with mask 4 is enabled.
                var encryptionKeys = licenseBindingPerFeature.Split(separator, StringSplitOptions.RemoveEmptyEntries);

                for (var encryptionKeyIndex = 0; encryptionKeyIndex < encryptionKeys.Length; encryptionKeyIndex++)
                {
                    var key = encryptionKeys[encryptionKeyIndex];

                    if (!string.IsNullOrEmpty(key))
                    {
                        // An entry with fewer than three parts, a failed number conversion or an
                        // unknown enum name throws and is skipped.
                        try
                        {
                            //format featureID:featureMask:ELicenseBinding
                            var features = key.Split(new[] { ':' });
                            var featureID = features[0].ToInt32();
                            var featureMask = features[1].ToInt32();
                            var binding1 = features[2];

                            // A later -1:-1 entry overrides an earlier one, but it has no effect
                            // once a feature entry has matched.
                            if (featureID == -1 && featureMask == -1)
                            {
                                defaultBinding = (ELicenseBinding)Enum.Parse(typeof(ELicenseBinding), binding1);
                                continue;
                            }

                            var featureEnable = license.IsFeatureEnabled(featureID, featureMask);

                            if (featureEnable)
                            {
                                // The first enabled feature in list order wins.
                                binding = (ELicenseBinding)Enum.Parse(typeof(ELicenseBinding), binding1);
                                break;
                            }
                        }
                        catch
                        {
                            //ignored
                        }
                    }
                }
            }

            // Also applies when the matched entry itself parses to None.
            if(binding == ELicenseBinding.None)
                binding = defaultBinding;

            return binding;

        }

        public string GetComputerID(ELicenseBinding licenseBinding)
        {
            // With an empty key, PerFeature resolves to ComputerName, which has no case below and
            // so falls to the default branch.
            return GetComputerIDEx1(licenseBinding, string.Empty);
        }

        public string GetComputerIDEx1(ELicenseBinding licenseBinding, string licenseKey)
        {
            var effectiveBinding = licenseBinding;
            if (licenseBinding == ELicenseBinding.PerFeature)
                effectiveBinding = GetBindingFromFeature(licenseKey);

            switch (effectiveBinding)
            {
                case ELicenseBinding.UserDefined:
                    // Returns the instance field computerID, not a value passed in.
                    return computerID;
                case ELicenseBinding.MacAddress:
                {
                    // A stored computerID takes precedence over the address returned by
                    // GetMACAddress(true).
                    return !string.IsNullOrEmpty(computerID) ? computerID : qlmHardware.GetMACAddress(true);
                }
                case ELicenseBinding.VolumeSerialNumber:
                    // Always reads the serial of volume "C".
                    return qlmHardware.GetVolumeSerialNumber("C");
                case ELicenseBinding.SystemManagementBiosUuid:
                    return qlmHardware.GetSystemManagementBiosUUID();
                case ELicenseBinding.MotherBoardSerialNumber:
                    return qlmHardware.GetMotherBoardSerialNumber();
                case ELicenseBinding.QlmUniqueSystemIdentifier1:
                    return qlmHardware.GetQLMUniqueSystemIdentifier1();
                case ELicenseBinding.QlmUniqueSystemIdentifier2:
                    {
                        string qlmUniqueSystemIdentifier2;
                        string commandLine = qlmHardware.GetOSPlatformID(out qlmUniqueSystemIdentifier2);
                        // Here the out value is logged when it is non-empty, and the returned
                        // string is used either way.
                        if (!string.IsNullOrEmpty(qlmUniqueSystemIdentifier2)) DiagnosticLogger.Log(4, 685, Resources.QLM_ERROR_UNSUPPORTED_PAL_VERSION, qlmUniqueSystemIdentifier2);
                        return commandLine;
                    }
                case ELicenseBinding.ActiveDirectoryComputerDomain:
                    {
                        string commandLine = qlmHardware.GetComputerDomain(out var AD_ERROR);
                        // This branch and the ones after it log only when the returned identifier
                        // is empty, and still return that empty value.
                        if (string.IsNullOrEmpty(commandLine)) DiagnosticLogger.Log(2, 425, Resources.QLM_ERROR_UNSUPPORTED_PAL_VERSION, AD_ERROR);
                        return commandLine;
                    }
                case ELicenseBinding.ActiveDirectoryAppDomain:
                    {
                        string policyStatus = qlmHardware.GetApplicationPoolIdentity(out var errorMessage);
                        if (string.IsNullOrEmpty(policyStatus)) DiagnosticLogger.Log(2, 430, Resources.QLM_ERROR_UNSUPPORTED_PAL_VERSION, errorMessage);
                        return policyStatus;
                    }
                case ELicenseBinding.LoggedInUser:
                    {
                        string computerIdentity = qlmHardware.GetUserIdentity(out var errorMessage);
                        if (string.IsNullOrEmpty(computerIdentity)) DiagnosticLogger.Log(2, 620, Resources.QLM_ERROR_UNSUPPORTED_PAL_VERSION, errorMessage);
                        return computerIdentity;
                    }
                case ELicenseBinding.USBKey:
                    {
                        string computerSerial = qlmHardware.GetUSBKeyId();
                        if (string.IsNullOrEmpty(computerSerial)) DiagnosticLogger.Log(2, 625, Resources.QLM_ERROR_UNSUPPORTED_PAL_VERSION, "USBKey");
                        return computerSerial;
                    }
                case ELicenseBinding.DockerContainer:
                    {
                        string computerSerial = qlmHardware.GetDockerContainerId();
                        if (string.IsNullOrEmpty(computerSerial)) DiagnosticLogger.Log(2, 675, Resources.QLM_ERROR_UNSUPPORTED_PAL_VERSION, "DockerSecret");
                        return computerSerial;
                    }
                case ELicenseBinding.None:
                    // An empty ID flows back into ValidateLicenseEx4 and is validated as is.
                    return string.Empty;
                default:
                    // ComputerName, PerFeature from a nested lookup, and any other unlisted
                    // binding end here.
                    return ServerErrorDefaults.GetDefault();
            }
        }


        [SecuritySafeCritical]
        public string GetLicenseDetails(string licenseKey, string computerID)
        {
            // Validates without writes and without expiry checks.
            return ValidateLicenseEx2(licenseKey, computerID, true, true);
        }
        [SecuritySafeCritical]
        public string ValidateLicenseEx2(string licenseKey, string computerID, bool skipWrites, bool skipExpiryValidation)
        {
            StartSession();

            var errorMessage = string.Empty;
            string result = string.Empty;
            bool v6ComputerIDMatch = false;

            // Integrity is checked only when validateIntegrity is set; on failure ResetStatus(8)
            // is called and the error text is returned.
            if (validateIntegrity && !ValidateLicenseIntegrity(out errorMessage))
            {
                netLicenseMgr.ResetStatus(8);
                return errorMessage;
            }

            // The ID is stored before the key check, so it is set even when the key is empty.
            SetComputerID(computerID);

            // An empty key calls ResetStatus(8) and returns LastErrorReader's text instead of
            // detail XML.
            if (string.IsNullOrEmpty(licenseKey))
            {
                netLicenseMgr.ResetStatus(8);
                return LastErrorReader.GetLastError();
            }

            // A failed binding check returns an empty result.
            if (!CheckLicenseBinding())
                return result;

            var v3ComputerID = ComputingMachineID(computerID);
            // Fills result by ref and returns whether the transformed ID matched.
            v6ComputerIDMatch = netLicenseMgr.SetV3ComputerID(licenseKey, v3ComputerID, skipWrites, skipExpiryValidation, ref result);

            // Short-circuit evaluation means CheckCompatibility and CheckFallbackLicense run only
            // when the earlier terms are false.
            if (v6ComputerIDMatch || !backwardCompatible || CheckCompatibility() || CheckFallbackLicense())
            {
                string licenseMessage;
                if (TryGetLicenseMessage(out licenseMessage))
                    result = string.Concat(result, licenseMessage);
            }

            return result;
        }

        public int Duration
        {
            [SecuritySafeCritical]
            get
            {
                // Read from netLicenseMgr on every get, so the value follows the latest
                // validation.
                var status = netLicenseMgr.GetLicenseDuration();
                return status;
            }
        }

        public int Features
        {
            [SecuritySafeCritical]
            get
            {
                var statusMask = netLicenseMgr.GetLicenseStatusMask();
                // Only the first element of the status mask array is exposed.
                return statusMask[0];
            }
        }

    }
}
