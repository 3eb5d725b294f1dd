/*
 * Validates license keys against a computer identifier and exposes the license data held by
 * netLicenseMgr after the most recent validation. ValidateLicenseEx2 is the core step: it resets
 * license state, checks the error log, salts with the computer ID and passes the key to
 * netLicenseMgr. ValidateLicenseEx4 and GetLicenseDetails build on it, and ValidateLicenseEx4 can
 * retry it over further MAC addresses and over previous encryption keys. GetComputerIDEx1 picks
 * the identifier for a binding type, resolving per-feature binding through GetBindingFromFeature.
 * The getters and feature queries read netLicenseMgr only after CheckOrCreateAndResetErrorLog
 * succeeds, and otherwise return a fallback such as 0, null, false or a zero date.
 */
using System;
using MelleVio;
using System.IO;
using IsUtils;
using System.Security;
using System.Security.Cryptography;
using System.Security.AccessControl;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Runs ValidateLicenseEx2 once, then may retry it in two further stages: with each MAC
        /// address of the machine under MAC binding, then with each previous encryption key when
        /// status bit 8 is set. The result string and status of the last validation run are what
        /// the caller gets, and netLicenseMgr keeps the state of that last run.
        /// </summary>
        [SecuritySafeCritical]
        public string ValidateLicenseEx4(string licenseKey, string computerID, ELicenseBinding licenseBinding,
            bool skipWrites, bool skipExpiryValidation, bool usePreviousEncryptionKeys)
        {
            // With no caller-supplied ID the ID comes from the binding; for PerFeature the license
            // key is passed along so the binding can be derived from the key's enabled features.
            if (string.IsNullOrEmpty(computerID))
            {
                computerID = GetComputerIDEx1(licenseBinding, licenseKey);
            }

            // The status is kept as an int so single bits can be tested with CheckStatus in the
            // retry stages below.
            string result = ValidateLicenseEx2(licenseKey, computerID, skipWrites, skipExpiryValidation);
            int status = (int)GetStatus();
            try
            {
                // GetComputerIDEx1 supplies only one MAC address for this binding, so a machine
                // with several adapters may need the others tried before the key matches.
                if (licenseBinding == ELicenseBinding.MacAddress)
                {
                    if (ValidateAgainstMacAddressBinding(status))
                    {
                        string bindings = qlmHardware.GetMacAddresses(true);

                        string[] separator = new string[] { ";" };

                        string[] arrayBinding = bindings.Split(separator, StringSplitOptions.RemoveEmptyEntries);

                        string current = string.Empty;

                        // The condition is re-evaluated after every validation, so the loop stops
                        // at the first address that no longer calls for a retry. With addresses
                        // A;B;C where B matches, A and B are validated and current ends as B.
                        for (int i = 0; ((ValidateAgainstMacAddressBinding(status)) && (i < arrayBinding.Length)); i++)
                        {
                            current = arrayBinding[i];

                            result = ValidateLicenseEx2(licenseKey, current, skipWrites, skipExpiryValidation);
                            status = (int)GetStatus();
                        }

                        // The matching address becomes the computer ID used by the encryption key
                        // retries below, but only when the license is not revoked; if no address
                        // matched, computerID is left as it was.
                        if (!(ValidateAgainstMacAddressBinding(status)) &&
                            !(IsLicenseRevoked(GetLicenseType())))
                            computerID = current;
                    }
                }
            }
            catch (Exception exc)
            {
                // A failure inside the MAC stage only replaces the result text; status keeps its
                // last value, so the encryption key stage still runs on it.
                result = exc.Message;
            }

            if (usePreviousEncryptionKeys)
            {
                // Previous keys are tried only when status bit 8 is set after the stages above.
                if (CheckStatus(status, 8))
                {
                    if (!string.IsNullOrEmpty(GetPreviousEncryptionKeys()))
                    {
                        // Keys are separated by semicolons and empty entries are dropped, so a
                        // trailing or doubled separator adds no empty key.
                        string[] arrayKeys = GetPreviousEncryptionKeys().Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

                        // The current key is saved so it can be restored after the loop; the empty
                        // catch below means the restore also runs when a validation attempt
                        // throws.
                        string origValue = GetCurrentEncryptionKey();

                        try
                        {
                            foreach (string Key in arrayKeys)
                            {
                                SetCurrentEncryptionKey(Key);

                                result = ValidateLicenseEx2(licenseKey, computerID, skipWrites, skipExpiryValidation);
                                status = (int)GetStatus();

                                // The first key whose status has none of bits 8, 16, 256 or 128
                                // ends the search, after ClearStatus(32) is applied. If no key
                                // passes, the result and status of the last key tried are
                                // returned.
                                if (!(CheckStatus(status, 8)) &&
                                    !(CheckStatus(status, 16)) &&
                                    !(CheckStatus(status, 256)) &&
                                    !(CheckStatus(status, 128)))
                                {
                                    netLicenseMgr.ClearStatus(32);

                                    break;
                                }
                            }
                        }
                        catch (Exception){}

                        // Only the key is restored; the license state from the last validation in
                        // the loop stays in netLicenseMgr.
                        SetCurrentEncryptionKey(origValue);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// True when status bit 256 or bit 8 is set.
        /// </summary>
        private bool HasSkipFlags(int status)
        {
            return CheckStatus(status, 256) || CheckStatus(status, 8);
        }

        /// <summary>
        /// Reads licenseBindingPerFeature as semicolon-separated entries of the form
        /// featureSet:featureID:bindingName and returns the binding of the first entry whose
        /// feature is enabled in the given key. With two entries where only the second entry's
        /// feature is enabled, the second entry's binding name is parsed and returned.
        /// </summary>
        public ELicenseBinding GetBindingFromFeature(string licenseKey)
        {
            ELicenseBinding result = ELicenseBinding.None;

            // Fallback used when the key or the setting is empty, when no entry matches, or when
            // parsing fails everywhere.
            ELicenseBinding licenseBinding = ELicenseBinding.ComputerName;

            if ((!string.IsNullOrEmpty(licenseKey)) && (!string.IsNullOrEmpty(licenseBindingPerFeature)))
            {
                try
                {
                    // A separate instance is validated so that ResetLicenseState and the new
                    // license data do not overwrite the state of this instance.
                    QlmLicense qlmLicense = new QlmLicense();

                    // Must parse licenses at least once before calling GetBindingFromFeature
                    qlmLicense.ValidateLicenseEx2(licenseKey, string.Empty, true, true);

                    string[] separator = new string[] { ";" };

                    string[] arrayFeatures = licenseBindingPerFeature.Split(separator, StringSplitOptions.RemoveEmptyEntries);

                    string currentLicense = string.Empty;

                    for (int i = 0; i < arrayFeatures.Length; i++)
                    {
                        currentLicense = arrayFeatures[i];

                        if (!string.IsNullOrEmpty(currentLicense))
                        {
                            try
                            {
                                // An entry with fewer than three fields throws on indexing, and an
                                // unknown binding name makes Enum.Parse throw; the inner catch
                                // skips such an entry and the search goes on with the next one.
                                string[] arrayCurrentLicense = currentLicense.Split(new char[] { ':' });

                                int featureSet = qlmLicense.ParseFeatureSet(arrayCurrentLicense[0]);

                                int featureID = qlmLicense.ParseFeatureID(arrayCurrentLicense[1]);

                                string paramBinding = arrayCurrentLicense[2];

                                // Either parser returning -1 marks the entry as unusable, so it is
                                // skipped without checking the feature.
                                if ((featureSet != -1) && (featureID != -1))
                                {
                                    if (qlmLicense.IsFeatureEnabledEx(featureSet, featureID))
                                    {
                                        result = (ELicenseBinding)Enum.Parse(typeof(ELicenseBinding), paramBinding);

                                        // Stop iterating
                                        break;
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                }
                catch { }
            }

            // This also catches an entry whose binding name is None, so the method returns
            // ComputerName rather than None in that case.
            if (result == ELicenseBinding.None)
            {
                result = licenseBinding;
            }

            return result;
        }

        /// <summary>
        /// Get the Computer ID without which you won't be able to validate a license key
        /// </summary>
        public string GetComputerID(ELicenseBinding licenseBinding)
        {
            // The empty key means a PerFeature binding resolves to ComputerName, since
            // GetBindingFromFeature skips parsing when the key is empty.
            return GetComputerIDEx1(licenseBinding, string.Empty);
        }

        /// <summary>
        /// Maps a binding type to the identifier string used as the computer ID; several hardware
        /// lookups log a message when they come back empty, but an empty result is still returned.
        /// </summary>
        public string GetComputerIDEx1(ELicenseBinding licenseBinding, string licenseKey)
        {
            string result = string.Empty;

            ELicenseBinding licenseBindingLocal = licenseBinding;

            // If license binding is per feature then the license key from the calling application should
            // be provided so that we can derive the binding from that license key
            if (licenseBinding == ELicenseBinding.PerFeature)
            {
                // GetBindingFromFeature never returns None, since it swaps None for ComputerName;
                // a binding it returns that has no case below falls to the machine name.
                licenseBindingLocal = GetBindingFromFeature(licenseKey);
            }

            switch (licenseBindingLocal)
            {
                case ELicenseBinding.UserDefined:
                    // The explicitly set computerID field is returned as is, even when it is
                    // empty.
                    result = this.computerID;
                    break;

                case ELicenseBinding.MacAddress:
                    if (!string.IsNullOrEmpty(this.computerID))
                    {
                        // A computer ID that was set explicitly is used as is
                        result = this.computerID;
                    }
                    else
                    {
                        // Only one address is returned here; ValidateLicenseEx4 tries the
                        // remaining ones when the first does not match.
                        result = qlmHardware.GetMacAddress(true);
                    }
                    break;

                case ELicenseBinding.VolumeSerialNumber:
                    // The serial is read from drive "c" only.
                    result = qlmHardware.GetVolumeSerial("c");
                    break;

                case ELicenseBinding.SystemManagementBiosUuid:
                    result = qlmHardware.GetUUID();
                    break;

                case ELicenseBinding.MotherBoardSerialNumber:
                    result = qlmHardware.GetMotherBoardSerialNumber();
                    break;

                case ELicenseBinding.QlmUniqueSystemIdentifier1:
                    result = qlmHardware.GetQlmUniqueSystemIdentifier1();
                    break;

                case ELicenseBinding.QlmUniqueSystemIdentifier2:
                    result = qlmHardware.GetQlmUniqueSystemIdentifier2(out string error2);
                    // Unlike the other cases, this one logs only when the call reports error text,
                    // not when the result is empty.
                    if (!string.IsNullOrEmpty(error2))
                    {
                        QlmLicense.QlmLogMessage(4, 685, "GetQlmUniqueSystemIdentifier2 error", error2);
                    }
                    break;

                case ELicenseBinding.ActiveDirectoryComputerDomain:
                    result = qlmHardware.GetDomainName(out string error3);
                    if (string.IsNullOrEmpty(result))
                    {
                        QlmLicense.QlmLogMessage(2, 425, "GetDomainName error", error3);
                    }
                    break;

                case ELicenseBinding.ActiveDirectoryAppDomain:
                    result = qlmHardware.GetNtDomain(out string error4);
                    if (string.IsNullOrEmpty(result))
                    {
                        QlmLicense.QlmLogMessage(2, 430, "GetNtDomain error", error4);
                    }
                    break;

                case ELicenseBinding.LoggedInUser:
                    result = qlmHardware.GetWindowsIdentity(out string error1);
                    if (string.IsNullOrEmpty(result))
                    {
                        QlmLicense.QlmLogMessage(2, 620, "GetWindowsIdentity error", error1);
                    }
                    break;

                case ELicenseBinding.USBKey:
                    result = qlmHardware.GetUsbKey();
                    if (string.IsNullOrEmpty(result))
                    {
                        QlmLicense.QlmLogMessage(2, 625, "GetUsbKey error", "A Key is not inserted.");
                    }
    
                    break;

                case ELicenseBinding.DockerContainer:
                    result = qlmHardware.GetDockerContainerID();
                    if (string.IsNullOrEmpty(result))
                    {
                        QlmLicense.QlmLogMessage(2, 675, "GetDockerContainerID error", "Docker not installed or configured to run on Linux containers.");
                    }

                    break;

                case ELicenseBinding.None:
                    result = string.Empty;
                    break;

                default:
                    // ComputerName and any binding without its own case use the machine name.
                    result = Environment.MachineName;
                    break;
            }
            return result;
        }

        [SecuritySafeCritical]
        public string GetLicenseDetails(string licenseKey, string computerID)
        {
            // Writes and expiry validation are both skipped, so the license data can be read
            // without persisting anything or failing on expiry.
            return ValidateLicenseEx2(licenseKey, computerID, true, true);
        }

        [SecuritySafeCritical]
        public string ValidateLicenseEx2(string licenseKey, string computerID, bool skipWrites, bool skipExpiryValidation)
        {
                // Resetting first means an early return below leaves no data from a previously
                // validated key readable through the getters.
                ResetLicenseState();

                string result = string.Empty;

                string tempFolder = string.Empty;

                string errorPath = string.Empty;

                // With integrity validation on, a failed log check returns the errorPath text in
                // place of a license result, after ClearStatus(8) is applied.
                if (validateIntegrity && !CheckOrCreateAndResetErrorLog(out errorPath))
                {
                    netLicenseMgr.ClearStatus(8);
                    return errorPath;
                }

                // The salt is set from the computer ID before the empty key check, so it changes
                // even when no key is validated.
                SetSalt(computerID);

                // An empty key returns an empty string after ClearStatus(8), with license state
                // already reset.
                if (string.IsNullOrEmpty(licenseKey))
                {
                    netLicenseMgr.ClearStatus(8);
                    return string.Empty;
                }

                // If this check fails, the empty result is returned without validating.
                if (CheckOrCreateAndResetErrorLog())
                {
                    string licenseComputerID = GetLicenseComputerID(computerID);

                    // The license result string comes back through the out parameter.
                    netLicenseMgr.ValidateFromLicenseKey(licenseKey, licenseComputerID, skipWrites, skipExpiryValidation, out result);

                    // When AntiTamperingTempFolderInfo returns true, its folder text is appended
                    // to the validation result.
                    if (AntiTamperingTempFolderInfo(out tempFolder))
                    {
                        result = string.Concat(result, tempFolder);
                    }

                    return result;
                }

                return result;
        }

        /// <summary>
        /// The getters below share one pattern: read netLicenseMgr when
        /// CheckOrCreateAndResetErrorLog succeeds, otherwise pass the license error to RaiseError
        /// and return a fallback, and also return the fallback if anything throws.
        /// </summary>
        public int Duration
        {
            [SecuritySafeCritical]
            get
            {
                try
                {
                    if (CheckOrCreateAndResetErrorLog())
                        return netLicenseMgr.Duration;

                    RaiseError(GetLicenseError(), IntPtr.Zero);

                    return 0;
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Returns feature set 0 only; GetFeatures(int) reads the other sets.
        /// </summary>
        public int Features
        {
            [SecuritySafeCritical]
            get
            {
                try
                {
                    if (CheckOrCreateAndResetErrorLog())
                        return netLicenseMgr.Features[0];

                    RaiseError(GetLicenseError(), IntPtr.Zero);

                    return 0;
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// An index outside the Features array, negative included, throws and is caught, so 0 is
        /// returned.
        /// </summary>
        [SecuritySafeCritical]
        public int GetFeatures(int featureSet)
        {
            try
            {
                if (CheckOrCreateAndResetErrorLog())
                    return netLicenseMgr.Features[featureSet];

                RaiseError(GetLicenseError(), IntPtr.Zero);

                return 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// The array is returned as netLicenseMgr exposes it, or null when the check fails or
        /// anything throws.
        /// </summary>
        [SecuritySafeCritical]
        public int[] GetFeatures()
        {
            try
            {
                if (CheckOrCreateAndResetErrorLog())
                    return netLicenseMgr.Features;

                RaiseError(GetLicenseError(), IntPtr.Zero);

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Concatenates one string per feature set 0 to 3 whose value is above zero. With set 0 at
        /// 5 and set 2 at 3, the strings for ("0","5") and ("2","3") are joined and sets 1 and 3
        /// are skipped; no positive set gives an empty string.
        /// </summary>
        [SecuritySafeCritical]
        public string GetFeaturesAsString()
        {
            string result = string.Empty;

            int maxFeatureSets = 4;

            if (CheckOrCreateAndResetErrorLog())
            {
                for (int i = 0; i < maxFeatureSets; i++)
                {
                    int value = netLicenseMgr.GetFeatures(i);

                    if (value > 0)
                    {
                        result = string.Concat(result, QlmLicense.GetFeatureSetAndFeatureIDString(i.ToString(), value.ToString()));
                    }
                }

                return result;
            }

            // Null is returned here, both after RaiseError returns and if it throws, which callers
            // can tell apart from the empty string of a license with no features.
            try
            {
                RaiseError(GetLicenseError(), IntPtr.Zero);

                return null;
            }
            catch
            {
                return null;
            }
        }

        public int ProductID
        {
            [SecuritySafeCritical]
            get
            {
                try
                {
                    if (CheckOrCreateAndResetErrorLog())
                        return netLicenseMgr.ProductID;

                    // Here the fallback depends on RaiseError: 0 when it returns false, -1 when it
                    // returns true or when anything throws.
                    if (!RaiseError(GetLicenseError(), IntPtr.Zero))
                        return 0;

                    return -1;
                }
                catch
                {
                    return -1;
                }
            }
        }

        public int MajorVersion
        {
            [SecuritySafeCritical]
            get
            {
                try
                {
                    if (CheckOrCreateAndResetErrorLog())
                        return netLicenseMgr.MajorVersion;

                    RaiseError(GetLicenseError(), IntPtr.Zero);

                    return 0;
                }
                catch
                {
                    return 0;
                }
            }
        }

        public int MinorVersion
        {
            [SecuritySafeCritical]
            get
            {
                try
                {
                    if (CheckOrCreateAndResetErrorLog())
                        return netLicenseMgr.MinorVersion;

                    RaiseError(GetLicenseError(), IntPtr.Zero);

                    return 0;
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Checks a feature in set 0; a failed check or an exception gives false without calling
        /// RaiseError.
        /// </summary>
        [SecuritySafeCritical]
        public bool IsFeatureEnabled(int featureID)
        {
            try
            {
                if (CheckOrCreateAndResetErrorLog())
                    return netLicenseMgr.IsFeatureEnabled(0, featureID);
            }
            catch {}

            return false;
        }

        [SecuritySafeCritical]
        public bool IsFeatureEnabledEx(int featureSet, int featureID)
        {
            try
            {
                if (CheckOrCreateAndResetErrorLog())
                    return netLicenseMgr.IsFeatureEnabled(featureSet, featureID);
            }
            catch { }

            return false;
        }

        public int DaysLeft
        {
            [SecuritySafeCritical]
            get
            {
                try
                {
                    if (CheckOrCreateAndResetErrorLog())
                        return netLicenseMgr.DaysLeft;

                    RaiseError(GetLicenseError(), IntPtr.Zero);

                    return 0;
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// The getter falls back to true; the setter is silently ignored when the log check fails.
        /// </summary>
        public bool ExpiryDateRoundHoursUp
        {
            [SecuritySafeCritical]
            get
            {
                try
                {
                    if (CheckOrCreateAndResetErrorLog())
                        return netLicenseMgr.ExpiryDateRoundHoursUp;
                }
                catch{}
                return true;
            }
            set
            {
                if (CheckOrCreateAndResetErrorLog())
                    netLicenseMgr.ExpiryDateRoundHoursUp = value;
            }
        }

        public DateTime ExpiryDate
        {
            [SecuritySafeCritical]
            get
            {
                try
                {
                    if (CheckOrCreateAndResetErrorLog())
                        return netLicenseMgr.ExpiryDate;

                    // new DateTime(0) equals DateTime.MinValue, so every failure path of this
                    // getter returns MinValue.
                    DateTime expiryDate = new DateTime(0);

                    if (!RaiseError(GetLicenseError(), IntPtr.Zero))
                        return expiryDate;

                    return expiryDate;
                }
                catch
                {
                    return DateTime.MinValue;
                }
            }
        }

        public DateTime InstallationDate
        {
            [SecuritySafeCritical]
            get
            {
                try
                {
                    if (CheckOrCreateAndResetErrorLog())
                        return netLicenseMgr.InstallationDate;

                    // As with ExpiryDate, every failure path returns DateTime.MinValue.
                    DateTime expiryDate = new DateTime(0);

                    if (!RaiseError(GetLicenseError(), IntPtr.Zero))
                        return expiryDate;

                    return expiryDate;
                }
                catch
                {
                    return DateTime.MinValue;
                }
            }
        }

        public string LogFile
        {
            [SecuritySafeCritical]
            set
            {
                // Environment variables are expanded only for netLicenseMgr; the derived
                // QlmLogFile below uses the value as given.
                if (CheckOrCreateAndResetErrorLog())
                    netLicenseMgr.LogFile = Environment.ExpandEnvironmentVariables(value);

                else if (RaiseError(GetLicenseError(), IntPtr.Zero))
                    return;

                // A QlmLogFile not yet set is derived next to this file with "_qlm" added, so
                // C:\logs\app.log gives C:\logs\app_qlm.log and a bare app.log gives app_qlm.log.
                if (string.IsNullOrEmpty(QlmLogFile))
                {
                    string extension = Path.GetExtension(value);

                    QlmLicense.QlmLogFile = string.Concat(Path.Combine(Path.GetDirectoryName(value), Path.GetFileNameWithoutExtension(value)), "_qlm", extension);
                }
            }
        }

        /// <summary>
        /// Sets the path to a file where all QlmLicense APIs will be logged.
        /// </summary>
        public static string QlmLogFile
        {
            get
            {
                try
                {
                    return qlmLogFile;
                }
                catch
                {
                    return string.Empty;
                }
            }

            // The static value is shared by all instances, and every assignment also calls
            // InitializeQlmLog with the new path.
            set
            {
                qlmLogFile = value;

                QlmLicense.InitializeQlmLog(value);
            }
        }

        /// <summary>
        /// Sets the Version of the license that should be validated.
        /// </summary>
        public void SetVersion(string version)
        {
            // Goes through the Version setter, so the same engine version check applies.
            this.Version = version;
        }

        /// <summary>
        /// Gets or Sets the version of the license that should be validated.
        /// </summary>
        /// <example>
        ///    QlmLicense.Version = "1.0"
        /// </example>
        public string Version
        {
            [SecuritySafeCritical]
            get
            {
                // Reads the version back from netLicenseMgr, which can differ from the value
                // assigned when that value failed ValidEngineVersion.
                if (CheckOrCreateAndResetErrorLog())
                    return netLicenseMgr.Version;

                RaiseError(GetLicenseError(), IntPtr.Zero);

                return string.Empty;
            }
            [SecuritySafeCritical]
            set
            {
                // A value that fails ValidEngineVersion is replaced by qlmEngineVersion;
                // engineVersion is updated even when the log check below fails and netLicenseMgr
                // is left unchanged.
                if (ValidEngineVersion(value))
                    engineVersion = value;

                else engineVersion = QlmLicense.qlmEngineVersion;

                if (CheckOrCreateAndResetErrorLog())
                {
                    netLicenseMgr.Version = engineVersion;
                    return;
                }

                RaiseError(GetLicenseError(), IntPtr.Zero);
            }
        }
    }
}
