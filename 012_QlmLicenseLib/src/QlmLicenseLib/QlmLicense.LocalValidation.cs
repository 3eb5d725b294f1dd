/*
 * Validates license keys on the local machine and builds the machine identifier a key is checked
 * against. ValidateLicenseEx2 is the core pass: it runs the optional integrity checks, records the
 * computer ID, hands the key to netLicenseMgr and may append a verification code.
 * ValidateLicenseEx4 wraps that pass with retries, first against each MAC address of the machine
 * and then against each previous encryption key, reading the shared status through GetStatus after
 * every attempt. GetComputerIDEx1 maps a binding kind to a hardware or account value from
 * qlmHardware, and for per-feature binding asks GetBindingFromFeature which binding the enabled
 * features select.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Resources;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// When computerID is empty it is derived from licenseBinding, then validated once. Under
        /// MAC binding, if the status still fails IsMacBindingInvalid, each address is retried. If
        /// status bit 8 is set and previous keys are allowed, each previous key is retried. The
        /// returned string is the one from the last attempt, or an exception's text.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public string ValidateLicenseEx4(string licenseKey, string computerID, ELicenseBinding licenseBinding,
            bool skipWrites, bool skipExpiryValidation, bool usePreviousEncryptionKeys)
        {
            string result = string.Empty;
            if (string.IsNullOrEmpty(computerID))
            {
                computerID = GetComputerIDEx1(licenseBinding, licenseKey);
            }

            result = ValidateLicenseEx2(licenseKey, computerID, skipWrites, skipExpiryValidation);

            // Status is read from shared state after each ValidateLicenseEx2 call, so it always
            // describes the most recent attempt.
            int status = (int)GetStatus();

            //Try each MAC address of the system until one matches the license
            try
            {
                if (licenseBinding == ELicenseBinding.MacAddress && IsMacBindingInvalid(status))
                {
                    // GetMacAddresses returns a semicolon-joined list; empty entries are dropped,
                    // so "A;B;" gives two addresses.
                    string[] macAddresses = qlmHardware.GetMacAddresses(true).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                    string macAddress = string.Empty;

                    // The loop stops at the first address whose status passes IsMacBindingInvalid;
                    // with no addresses it never runs and the status stays invalid.
                    for (int i = 0; IsMacBindingInvalid(status) && i < macAddresses.Length; i++)
                    {
                        macAddress = macAddresses[i];
                        result = ValidateLicenseEx2(licenseKey, macAddress, skipWrites, skipExpiryValidation);
                        status = (int)GetStatus();
                    }

                    // computerID is replaced only by a matching, unexpired address, so the
                    // previous-key retries below reuse that address rather than the original ID.
                    if ((IsMacBindingInvalid(status) == false) &&
                        (IsExpired(ExpiryDate) == false))
                    {
                        computerID = macAddress;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception text becomes the return value, while status keeps the value read
                // before the failure.
                result = ex.ToString();
            }

            // Previous keys are tried only when requested, when status bit 8 is set and when the
            // key list is not empty.
            if (usePreviousEncryptionKeys == true && (status & 8) == 8 && string.IsNullOrEmpty(PreviousEncryptionKeys) == false)
            {
                string[] previousKeys = PreviousEncryptionKeys.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                // The active key is saved because EncryptionKey is overwritten for each retry and
                // must be put back afterwards.
                string currentKey = EncryptionKey;
                // Every exception inside the loop is swallowed, so the restore after the catch
                // always runs.
                try
                {
                    foreach (string previousKey in previousKeys)
                    {
                        EncryptionKey = previousKey;
                        result = ValidateLicenseEx2(licenseKey, computerID, skipWrites, skipExpiryValidation);
                        status = (int)GetStatus();
                        // A previous key is accepted only when none of bits 8, 16, 128 or 256 are
                        // set in the new status; e.g. status 4 passes, status 136 does not.
                        if ((status & 8) == 0 && (status & 16) == 0 && (status & 256) == 0 && (status & 128) == 0)
                        {
                            // 32 is passed to SetStatus once a previous key validates, and the
                            // loop stops so the result of that attempt is the one returned.
                            netLicenseMgr.SetStatus(32);
                            break;
                        }
                    }
                }
                catch
                {
                }
                //Restore the current encryption key
                EncryptionKey = currentKey;
            }

            return result;
        }

        /// <summary>
        /// True when bit 256 or bit 8 is set; e.g. 264 gives true, 16 gives false.
        /// </summary>
        private bool IsInvalidStatus(int state)
        {
            bool result = (state & 256) == 256 || (state & 8) == 8;
            return result;
        }

        /// <summary>
        /// licenseBindingPerFeature holds semicolon-separated "module:feature:binding" entries. For
        /// "-1:-1:VolumeSerialNumber;1:4:MacAddress" the result is MacAddress if feature 4 of
        /// module 1 is enabled, otherwise VolumeSerialNumber. With no entries, an empty key or no
        /// match, ComputerName is returned.
        /// </summary>
        public ELicenseBinding GetBindingFromFeature(string licenseKey)
        {
            ELicenseBinding result = ELicenseBinding.None;
            ELicenseBinding fallbackLicenseType = ELicenseBinding.ComputerName;

            if (string.IsNullOrEmpty(licenseBindingPerFeature) == false)
            {
                //Process for Per Feature Computer ID Lock
                if (string.IsNullOrEmpty(licenseKey) == false)
                {
                    // A clone is validated so this instance's status is untouched; it passes an
                    // empty computer ID and true for both skip flags, and only its feature flags
                    // are read.
                    QlmLicense featureLicense = CloneLicense();
                    featureLicense.ValidateLicenseEx2(licenseKey, string.Empty, true, true);

                    string[] licenseKeys = licenseBindingPerFeature.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                    for (int i = 0; i < licenseKeys.Length; i++)
                    {
                        string focfeature = licenseKeys[i];
                        if (string.IsNullOrEmpty(focfeature) == false)
                        {
                            // An entry with fewer than three parts, or with a binding name the
                            // enum lacks, throws here and is skipped.
                            try
                            {
                                string[] items = focfeature.Split(':');
                                int productModuleID = IntegerParser.ToInt(items[0]);
                                int featureID = IntegerParser.ToInt(items[1]);
                                string bindingstring = items[2];

                                // A -1:-1 entry only sets the fallback and the loop continues; a
                                // later -1:-1 entry overwrites an earlier one.
                                if ((productModuleID == -1) &&
                                    (featureID == -1))
                                {
                                    fallbackLicenseType = (ELicenseBinding)Enum.Parse(typeof(ELicenseBinding), bindingstring);
                                }
                                else if (featureLicense.IsFeatureEnabled(productModuleID, featureID) == true)
                                {
                                    // The first enabled feature wins; later entries are not
                                    // examined.
                                    result = (ELicenseBinding)Enum.Parse(typeof(ELicenseBinding), bindingstring);
                                    break;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }

            // An enabled entry that names None also ends up with the fallback.
            if (result == ELicenseBinding.None)
            {
                result = fallbackLicenseType;
            }

            return result;
        }

        public string GetComputerID(ELicenseBinding licenseBinding)
        {
            // With an empty key, PerFeature binding always resolves to ComputerName, because the
            // feature entries are never read.
            return GetComputerIDEx1(licenseBinding, string.Empty);
        }

        /// <summary>
        /// PerFeature is resolved to a concrete binding first; ComputerName and any binding without
        /// its own case fall to the default branch.
        /// </summary>
        public string GetComputerIDEx1(ELicenseBinding licenseBinding, string licenseKey)
        {
            string result = string.Empty;
            ELicenseBinding licenseType = default(ELicenseBinding);
            if (licenseBinding == ELicenseBinding.PerFeature)
            {
                licenseType = GetBindingFromFeature(licenseKey);
            }
            else
            {
                //Per License Computer ID Lock
                licenseType = licenseBinding;
            }

            switch (licenseType)
            {
                case ELicenseBinding.UserDefined:
                    // The computerID field is returned as stored, even if empty.
                    result = computerID;
                    break;
                case ELicenseBinding.MacAddress:
                    // A stored computerID takes priority over reading hardware addresses.
                    if (string.IsNullOrEmpty(computerID) == false)
                    {
                        //If a mac ID is manually specified use it. I.e This stops auto generation
                        result = computerID;
                    }
                    else
                    {
                        // All addresses are returned as one semicolon-joined string, the form
                        // ValidateLicenseEx4 splits.
                        result = qlmHardware.GetMacAddresses(true);
                    }
                    break;
                case ELicenseBinding.VolumeSerialNumber:
                    result = qlmHardware.GetVolumeSerialNumber(MessageKeys.Resolve(107723));
                    break;
                case ELicenseBinding.SystemManagementBiosUuid:
                    result = qlmHardware.GetSystemManagementBiosUuid();
                    break;
                case ELicenseBinding.MotherBoardSerialNumber:
                    result = qlmHardware.GetMotherBoardSerialNumber();
                    break;
                case ELicenseBinding.QlmUniqueSystemIdentifier1:
                    result = qlmHardware.GetQlmUniqueSystemIdentifier1();
                    break;
                case ELicenseBinding.QlmUniqueSystemIdentifier2:
                    {
                        string machineGUID;
                        result = qlmHardware.GetQlmUniqueSystemIdentifier2(out machineGUID);
                        // Unlike the cases below, this logs when the out value is non-empty rather
                        // than when the result is empty.
                        if (string.IsNullOrEmpty(machineGUID) == false)
                        {
                            EventLogger.ErrorToErrorLog(4, 685, MessageKeys.Resolve(108329), machineGUID);
                        }
                    }
                    break;
                case ELicenseBinding.ActiveDirectoryComputerDomain:
                    {
                        string domainControllerFQDN;
                        result = qlmHardware.GetActiveDirectoryComputerDomain(out domainControllerFQDN);
                        // An empty domain is logged with the domain controller name returned
                        // through the out parameter.
                        if (string.IsNullOrEmpty(result))
                        {
                            EventLogger.ErrorToErrorLog(2, 425, MessageKeys.Resolve(108329), domainControllerFQDN);
                        }
                    }
                    break;
                case ELicenseBinding.ActiveDirectoryAppDomain:
                    {
                        string appDomain;
                        result = qlmHardware.GetActiveDirectoryAppDomain(out appDomain);
                        if (string.IsNullOrEmpty(result))
                        {
                            EventLogger.ErrorToErrorLog(2, 430, MessageKeys.Resolve(108329), appDomain);
                        }
                    }
                    break;
                case ELicenseBinding.LoggedInUser:
                    {
                        string id;
                        result = qlmHardware.GetLoggedInUser(out id);
                        if (string.IsNullOrEmpty(result))
                        {
                            EventLogger.ErrorToErrorLog(2, 620, MessageKeys.Resolve(108329), id);
                        }
                    }
                    break;
                case ELicenseBinding.USBKey:
                    result = qlmHardware.GetUsbKey();
                    if (string.IsNullOrEmpty(result))
                    {
                        EventLogger.ErrorToErrorLog(2, 625, MessageKeys.Resolve(108329), MessageKeys.Resolve(108301));
                    }
                    break;
                case ELicenseBinding.DockerContainer:
                    result = qlmHardware.GetDockerContainer();
                    if (string.IsNullOrEmpty(result))
                    {
                        EventLogger.ErrorToErrorLog(2, 675, MessageKeys.Resolve(108329), MessageKeys.Resolve(108252));
                    }
                    break;
                // None yields an empty identifier.
                case ELicenseBinding.None:
                    result = string.Empty;
                    break;
                default:
                    result = SelfHolder516.GetValue();
                    break;
            }
            return result;
        }

        #region QLM 5 2020
        /// <summary>
        /// Both skip flags are passed as true, so no writes are made and expiry validation is
        /// skipped while the details are read.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public string GetLicenseDetails(string licenseKey, string computerID)
        {
            string result = ValidateLicenseEx2(licenseKey, computerID, true, true);
            return result;
        }

        /// <summary>
        /// Steps run in order: initialisation, optional integrity check, computer ID registration,
        /// empty-key check, then key validation and verification code. An early failure sets status
        /// 8 and returns its own message. If CheckIntegrity fails, an empty string is returned
        /// without setting status here.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public string ValidateLicenseEx2(string licenseKey, string computerID, bool skipWrites, bool skipExpiryValidation)
        {
            // Initialisation runs on every call, before anything else.
            ServiceInitializer.Initialize(this);

            string integrityResult = string.Empty;
            string result = string.Empty;
            bool validated = false;

            if (validateIntegrity == true && VerifyIntegrity(ref integrityResult) == false)
            {
                netLicenseMgr.SetStatus(8);
                return integrityResult;
            }

            // The computer ID is registered before the empty-key check, so it is recorded even
            // when no key is given.
            RegisterComputerID(computerID);

            if (string.IsNullOrEmpty(licenseKey))
            {
                netLicenseMgr.SetStatus(8);
                return InstanceHolder382.GetValue();
            }

            if (CheckIntegrity() == true)
            {
                string computerIDToUse = ResolveComputerID(computerID);
                validated = netLicenseMgr.ValidateLicenseKey(licenseKey, computerIDToUse, skipWrites, skipExpiryValidation, ref result);

                bool appendVerificationCode = true;
                // The legacy path runs only when normal validation failed, backward compatibility
                // is on and the key is not in the current format. ValidateLegacyKey's result then
                // decides whether a verification code is appended.
                if (validated == false && backwardCompatible == true && IsCurrentKeyFormat() == false)
                {
                    appendVerificationCode = ValidateLegacyKey();
                }

                if (appendVerificationCode == true)
                {
                    string tempResult = null;
                    // The code is appended only when GetVerificationCode succeeds; otherwise
                    // result stays as validation left it.
                    if (GetVerificationCode(ref tempResult) == true)
                    {
                        result = AppendVerificationCode(result, tempResult);
                    }
                }
            }

            return result;
        }
        #endregion

        public int Duration
        {
            [System.Security.SecuritySafeCritical]
            get
            {
                // Read straight from netLicenseMgr, so it reflects the last validation.
                return netLicenseMgr.Duration;
            }
        }

        public int Features
        {
            [System.Security.SecuritySafeCritical]
            get
            {
                // Only the first element of netLicenseMgr.Features is exposed.
                return netLicenseMgr.Features[0];
            }
        }
    }
}
