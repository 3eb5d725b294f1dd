using System;
using System.IO;
using System.Security;
using VelsaTo;

namespace QlmLicenseLib
{
    /// <summary>
    /// Key functionality class for managing the license. This class wraps the MelleVio.LicenceManager class.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, System.IDisposable
    {
        /// <summary>
        /// Validates the key against a computer ID, with two fallbacks. For a MAC address binding
        /// it tries every MAC of the machine. With usePreviousEncryptionKeys set, it then tries
        /// each previous public key. The returned details and the final status come from the last
        /// validation that ran.
        /// </summary>
        [SecuritySafeCritical()]
        public string ValidateLicenseEx4(string licenseKey, string computerID, ELicenseBinding licenseBinding, bool skipWrites, bool skipExpiryValidation, bool usePreviousEncryptionKeys)
        {
            string[] arComputerIDs;
            int index;
            string sCompID = string.Empty;
            string licenseDetails = string.Empty;

            // An empty computerID is replaced by the ID derived from the binding, so a PerFeature
            // binding first resolves the binding from the key's features.
            if (string.IsNullOrEmpty(computerID))
            {  
                computerID = this.GetComputerIDEx1(licenseBinding, licenseKey);
            }

            licenseDetails = this.ValidateLicenseEx2(licenseKey, computerID, skipWrites, skipExpiryValidation);
            // The status is cached as an int here and refreshed after every later validation. The
            // flag checks below always test the latest attempt.
            int status = (int)this.GetStatus();

            try
            {
                // special case for MAC address, check all MACs
                if (licenseBinding == ELicenseBinding.MacAddress)
                {
                    // The first MAC from GetComputerIDEx1 has already been tried. The remaining
                    // MACs are walked only when that attempt left flag 256 or 8 set.
                    if (HasBlockingStatus(status))
                    {
                        string devices = this.qlmHardware.GetMACAddresses(true);

                        // Empty entries are dropped, so a trailing or doubled ';' costs no
                        // validation call. If no MACs are returned, the loop does not run and the
                        // status stays unchanged.
                        arComputerIDs = devices.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                        // The loop stops at the first MAC whose validation clears both blocking
                        // flags, so sCompID holds the MAC that matched.
                        for(index = 0; (HasBlockingStatus(status) && (index < arComputerIDs.Length)); index++)
                        {
                            sCompID = arComputerIDs[index];
                            licenseDetails = this.ValidateLicenseEx2(licenseKey, sCompID, skipWrites, skipExpiryValidation);
                            status = (int)this.GetStatus();
                        }

                        if (!HasBlockingStatus(status))
                        {
                            // For non-activation license types the matching MAC is carried into
                            // computerID. The previous-key retry below then reuses that MAC
                            // instead of the original ID.
                            if (!IsActivationLicense(this.LicenseType))
                            {
                                computerID = sCompID;
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Any exception in the MAC scan is turned into the returned details text. The
                // status remains whatever the last completed validation set.
                licenseDetails = ex.Message;
            }

            /* If the license could not be validated with the current public key, try to validate it
               against each of the previous public keys. The current public key is restored afterwards. */

            if (usePreviousEncryptionKeys)
            {
                // Previous keys are tried only when flag 8 is set after the steps above. Other
                // failures, such as 256 alone, do not trigger this retry.
                if (HasAnyFlag(status, 8) && !string.IsNullOrEmpty(PreviousPublicKeys))
                {
                    string[] prevKeys = PreviousPublicKeys.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    // The current key is saved so that it can be put back after the loop, whether
                    // or not a previous key matched.
                    string orgPubKey = PublicKey;

                    try
                    {
                        foreach (string prevKey in prevKeys)
                        {
                            PublicKey = prevKey;
                            licenseDetails = ValidateLicenseEx2(licenseKey, computerID, skipWrites, skipExpiryValidation);
                            status = (int)this.GetStatus();

                            // Stop at the first previous key with which the license validates.
                            if (!HasAnyFlag(status, 8))
                            {
                                // A previous key counts only if flags 16, 256 and 128 are also
                                // clear. When it counts, the status is forced to 32 and the loop
                                // stops. Otherwise the next key is tried, and the last attempt's
                                // details and status are kept.
                                if (!HasAnyFlag(status, 16) && !HasAnyFlag(status, 256) && !HasAnyFlag(status, 128))
                                {
                                    netLicenseMgr.Status = 32;
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    { }
                    // This runs after the try/catch, so the original public key is restored even
                    // when a validation with a previous key throws.
                    PublicKey = orgPubKey;
                }
            }

            return licenseDetails;
        }

        /// <summary>
        /// Returns true if the status holds any of the flags 256 or 8.
        /// </summary>
        /// <param name="nStatus"></param>
        /// <returns></returns>
        private bool HasBlockingStatus(int nStatus)
        {
            // Flags 256 and 8 are the statuses that make the MAC scan try further addresses.
            return HasAnyFlag(nStatus, 256) || HasAnyFlag(nStatus, 8);
        }
        /// <summary>
        /// Gets the ELicense object from a feature. Returns ELicense.None on no feature determined. 
        /// </summary>
        /// <param name="licenseKey">the license key</param>
        /// <returns></returns>
        public ELicenseBinding GetBindingFromFeature(string licenseKey)
        {
            ELicenseBinding result = ELicenseBinding.None;
            ELicenseBinding licenseBinding = ELicenseBinding.ComputerName;

            if (!string.IsNullOrEmpty(licenseKey) && !string.IsNullOrEmpty(licenseBindingPerFeature))
            {
                // A separate instance validates the key with writes and expiry checks skipped and
                // an empty computer ID. This instance's own status and details are left untouched.
                QlmLicense qlm = new QlmLicense(this);
                qlm.ValidateLicenseEx2(licenseKey, string.Empty, true, true);
                string[] features = licenseBindingPerFeature.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                string feature = string.Empty;
                for (int index = 0; index < features.Length; index++)
                {
                    feature = features[index];
                    if (string.IsNullOrEmpty(feature))
                    {
                        continue;
                    }

                    // A malformed entry (too few ':' parts, a non-numeric part, or an unknown
                    // binding name) is skipped silently by the empty catch.
                    try
                    {
                        String[] token = feature.Split(':');
                        int featureSet = token[0].ToInt();
                        int featureId = token[1].ToInt();
                        string lic = token[2];

                        // A "-1:-1" entry only sets the fallback, so a later matching feature
                        // entry still takes precedence. If several such entries exist, the last
                        // one wins.
                        if (featureSet == -1 && featureId == -1)
                        {
                            licenseBinding = (ELicenseBinding)Enum.Parse(typeof(ELicenseBinding), lic);
                        }
                        else if (qlm.IsFeatureEnabledEx(featureSet, featureId))
                        {
                            result = (ELicenseBinding)Enum.Parse(typeof(ELicenseBinding), lic);
                            break;
                        }
                    }
                    catch { };
                }

            }

            // This returns None only if the fallback itself was set to None by a "-1:-1:None"
            // entry.
            if (result == ELicenseBinding.None)
            {
                result = licenseBinding;
            }

            return result;
        }

        /// <summary>
        ///  Generate and Return the computer ID used for license generation in client and on the QLM dongle. 
        ///  NOTES:
        ///   1. Each computer ID is unique!! It is created based on certain hardware criteria. If it is supposed to
        ///      be a floating license with ignore computer ID set to true, this doesn't matter.
        ///      If this is a computer locked license, the computer ID returned here should be used when generating the
        ///      license on the web service.
        /// </summary>
        /// <returns></returns>
        public string GetComputerID(ELicenseBinding licenseBinding)
        {
            return this.GetComputerIDEx1(licenseBinding, string.Empty);
        }
        /// <summary>
        /// Maps a binding to the identifier string used for licensing. PerFeature is first resolved
        /// through the key's features. When a lookup comes back empty, a warning event is logged,
        /// but the empty string is still returned.
        /// </summary>
        public string GetComputerIDEx1(ELicenseBinding licenseBinding, string licenseKey)
        {
            string containerId;
            string domainName;
            string appDomain;
            string userName;
            ELicenseBinding effectiveLicenseBinding = licenseBinding;
            string result = string.Empty;

            if (licenseBinding == ELicenseBinding.PerFeature)
            {
                // If licenseKey is empty, GetBindingFromFeature returns its default of
                // ComputerName, which falls to the default case below.
                effectiveLicenseBinding = this.GetBindingFromFeature(licenseKey);
            }

            switch (effectiveLicenseBinding)
            {

                case ELicenseBinding.UserDefined:
                    {
                        result = this.computerID;
                        break;
                    }

                case ELicenseBinding.MacAddress:
                    {
                        // A computer ID set on this instance overrides hardware detection for MAC
                        // binding. Only without one is the first MAC read.
                        if (!string.IsNullOrEmpty(this.computerID)) // Support custom mac address, computer id from client
                            result = this.computerID;
                        else
                            result = this.qlmHardware.GetFirstMACAddress(true);
                        break;
                    }

                case ELicenseBinding.VolumeSerialNumber:
                    {
                        // This always reads the volume serial of drive "C".
                        result = this.qlmHardware.GetVolumeSerialNumber("C");
                        break;
                    }

                case ELicenseBinding.SystemManagementBiosUuid:
                    {
                        result = this.qlmHardware.GetSMBiosUUID();
                        break;
                    }

                case ELicenseBinding.MotherBoardSerialNumber:
                    {
                        result = this.qlmHardware.GetMotherBoardSerialNumber();
                        break;
                    }

                case ELicenseBinding.QlmUniqueSystemIdentifier1:
                    {
                        result = this.qlmHardware.GetUniqueSystemIdentifier1();
                        break;
                    }
                case ELicenseBinding.QlmUniqueSystemIdentifier2:
                    {
                        result = this.qlmHardware.GetUniqueSystemIdentifierEx2(out containerId);
                        if (!string.IsNullOrEmpty(containerId))
                        {
                            // This logs only when a container ID is reported. The returned
                            // identifier is unaffected.
                            LogEvent((int)EEventType.EVENT_INFORMATION, 685, "GetComputerIDEx1", containerId);
                        }
                        break;
                    }
                case ELicenseBinding.ActiveDirectoryComputerDomain:
                    {
                        result = this.qlmHardware.GetActiveDirectoryComputerDomain(out domainName);
                        if (string.IsNullOrEmpty(result))
                        {
                            LogEvent((int)EEventType.EVENT_WARNING, 425, "GetComputerIDEx1", domainName);
                        }
                        break;
                    }
                case ELicenseBinding.ActiveDirectoryAppDomain:
                    {
                        result = this.qlmHardware.GetActiveDirectoryAppDomain(out appDomain);
                        if (string.IsNullOrEmpty(result))
                        {
                            LogEvent((int)EEventType.EVENT_WARNING, 430, "GetComputerIDEx1", appDomain);
                        }
                        break;
                    }
                case ELicenseBinding.LoggedInUser:
                    {
                        result = this.qlmHardware.GetLoggedInUser(out userName);
                        if (string.IsNullOrEmpty(result))
                        {
                            LogEvent((int)EEventType.EVENT_WARNING, 620, "GetComputerIDEx1", userName);
                        }
                        break;
                    }

                // Support USB key as a computer ID
                case ELicenseBinding.USBKey:
                    {
                        result = this.qlmHardware.GetUSBSerialNumber();
                        if (string.IsNullOrEmpty(result))
                        {
                            LogEvent((int)EEventType.EVENT_WARNING, 625, "GetComputerIDEx1", "USBKey");
                        }
                        break;
                    }

                case ELicenseBinding.DockerContainer:
                    {
                        result = qlmHardware.GetMachineName();
                        if (string.IsNullOrEmpty(result))
                        {
                            LogEvent((int)EEventType.EVENT_WARNING, 675, "GetComputerIDEx1", "Host name");
                        }
                        break;
                    }

                case ELicenseBinding.None:
                    {
                        result = string.Empty;
                        break;
                    }

                // ComputerName, and any value without its own case, uses the machine name.
                default:
                    {
                        result = Environment.MachineName;
                        break;
                    }

            }
            
            return result;
        }

        /// <summary>
        /// Returns the license details and validates the license but does NOT update usage.
        /// Parameters:
        /// licenceKey      - The license key.
        /// computerID      - A string to identify the computer.
        /// </summary>
        /// 
        [SecuritySafeCritical()]
        public string GetLicenseDetails(string licenseKey, string computerID)
        {
            return ValidateLicenseEx2(licenseKey, computerID, true, true);
        }

        /// <summary>
        /// Validates the license and returns the license details.
        /// Parameters:
        /// licenseKey    - The license key.
        /// computerID    - A string to identify the computer.
        /// skipWrites    - true does not check license usage; false checks.
        /// skipExpiryValidation - ignore local expiry if true.
        /// </summary>
        /// 
        [SecuritySafeCritical()]
        public string ValidateLicenseEx2(string licenseKey, string computerID, bool skipWrites, bool skipExpiryValidation)
        {
            // The nag dialog is shown on every validation, before any checks, including calls with
            // an empty key.
            DisplayNagDialog();
            
            string rReason = string.Empty;
            String license = string.Empty;
            string terminalServerMessage;
            // When integrity validation is enabled and fails, the call returns before
            // ComputerIdentifier is updated. The status is set to 8 and the reason text is
            // returned.
            if (validateIntegrity)
            {
                if (!ValidateIntegrity(ref rReason))
                {
                    netLicenseMgr.Status = 8; // STATUS_INVALID_ARGUMENT = 8
                    return rReason;
                }
            }

            // ComputerIdentifier is recorded before the empty-key check, so it reflects this call
            // even when the key is rejected.
            ComputerIdentifier = computerID;

            // An empty key sets status 8, the same flag that triggers the MAC scan and the
            // previous-key retry in ValidateLicenseEx4.
            if (string.IsNullOrEmpty(licenseKey))
            {
                netLicenseMgr.Status = 8; // STATUS_INVALID_ARGUMENT = 8
                return Resources.LocalizedString66;
            }

            // When IsLicenseValid is false, an empty string is returned and the status is not
            // changed here.
            if (IsLicenseValid)
            {
                string enCompId = DecodeMultibyteString(computerID);

                if (!netLicenseMgr.ValidateLicenseEx(licenseKey, enCompId, skipWrites, skipExpiryValidation, out license))
                {
                    // Only in backward-compatible mode does a failed validation return right away,
                    // and then only when the product is neither licensed nor in a valid trial. In
                    // every other case the terminal server check still runs on failure.
                    if (backwardCompatible)
                    {
                        if (!IsLicensed)
                        {
                            if (!IsTrialValid)
                            {
                                return license;
                            }
                        }
                    }
                }

                // A terminal server message is appended to the license details rather than
                // replacing them.
                if (CheckTerminalServerInstances(out terminalServerMessage))
                {
                    license = license + terminalServerMessage;
                }
            }

            return license;
        }

        #region Feature

        /// <summary>
        /// Returns the license duration.
        /// </summary>
        public int Duration
        {
            [SecuritySafeCritical()]
            get
            {
                return netLicenseMgr.Duration;
            }
        }

        /// <summary>
        /// Equivalent to calling GetFeatures(0)
        /// Returns the set of features in the current license.
        /// Features are binary encoded; 1 for feature enabled; 0 for not enabled. 
        /// e.g. 000000000001 == feature 1 enabled;
        ///      000000000011 == features 1 & 2 enabled.
        /// </summary>
        /// 
        public int Features
        {
            [SecuritySafeCritical()]
            get
            {
                // This indexes set 0 directly, with no IsLicenseValid check.
                return netLicenseMgr.Features[0];
            }
        }

        /// <summary>
        /// Returns the features of the given feature set.
        /// </summary>
        /// <returns></returns>
        [SecuritySafeCritical()]
        public int GetFeatures(int featureSet)
        {
            // featureSet is passed straight to the array index, so an out-of-range set throws.
            return netLicenseMgr.Features[featureSet];
        }

        [SecuritySafeCritical()]
        public int[] GetFeatures()
        {
            return netLicenseMgr.Features;
        }

        [SecuritySafeCritical()]
        public string GetFeaturesAsString()
        {
            string features = string.Empty;
            // Only sets 0 to 3 are included. A set with a value of 0 or less adds nothing. An
            // invalid license gives an empty string.
            int nFeatureSets = 4;

            if (IsLicenseValid)
            {
                for (int nSet = 0; nSet < nFeatureSets; nSet++)
                {
                    int nFeatures = this.netLicenseMgr.GetFeatures(nSet);

                    if (nFeatures > 0)
                    {
                        features = features + BuildFeatureString(nSet.ToString(), nFeatures.ToString());
                    }
                    
                }

                return features;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the product ID configured against QLM.
        /// </summary>
        /// 
        public int ProductID
        {
            [SecuritySafeCritical()]
            get
            {
                return netLicenseMgr.ProductID;
            }
        }

        /// <summary>
        /// Returns the major version number of the product configured against QLM.
        /// </summary>
        /// 
        public int MajorVersion
        {
            [SecuritySafeCritical()]
            get
            {
                return netLicenseMgr.MajorVersion;
            }
        }

        /// <summary>
        /// Returns the minor version number of the product configured against QLM.
        /// </summary>
        /// 
        public int MinorVersion
        {
            [SecuritySafeCritical()]
            get
            {
                return netLicenseMgr.MinorVersion;
            }
        }

        /// <summary>
        /// Equivalent to IsFeatureEnabledEx(0, featureID)
        /// </summary>
        /// <returns></returns>
        [SecuritySafeCritical()]
        public bool IsFeatureEnabled(int featureID)
        {
            return netLicenseMgr.IsFeatureEnabled(0, featureID);
        }

        [SecuritySafeCritical()]
        public bool IsFeatureEnabledEx(int featureSet, int featureID)
        {
            return netLicenseMgr.IsFeatureEnabled(featureSet, featureID);
        }

        /// <summary>
        /// Returns the number of days left before the licence expires.
        /// </summary>
        /// 
        public int DaysLeft
        {
          [SecuritySafeCritical()]
          get 
            { 
                return netLicenseMgr.DaysLeft;

            }
        }

        /// <summary>
        /// Returns true of false depending on if the date should be rounded up
        /// if the Expiry date has some Hours or Minutes
        /// </summary>
        /// <returns></returns>
        /// 
        public bool ExpiryDateRoundHoursUp
        {
            [SecuritySafeCritical()]
            get
            {
                // Reading this falls back to true (round up) when the license is invalid or the
                // read throws.
                try
                {
                    if (IsLicenseValid)
                    {
                        return this.netLicenseMgr.ExpiryDateRoundHoursUp;
                    }
                    return true;
                }
                catch
                {
                    return true; //Round up the date in the worst case
                }
            }

            [SecuritySafeCritical()]
            set
            {
                // The value is dropped while the license is invalid.
                if (IsLicenseValid)
                {
                    this.netLicenseMgr.ExpiryDateRoundHoursUp = value;
                }
            }
        }

        /// <summary>
        /// This property returns the License Expiry Date.
        /// </summary>
        public DateTime ExpiryDate
        {
            [SecuritySafeCritical()]
            get { return netLicenseMgr.ExpiryDate; }
        }

        /// <summary>
        /// This property returns the License Installation Date.
        /// </summary>
        public DateTime InstallationDate
        {
            [SecuritySafeCritical()]
            get { return netLicenseMgr.InstallationDate; }
        }

        /// <summary>
        /// This property specifies the QLM log file to use.
        /// Specify the fully qualified path to the log file.
        /// </summary>
        public string LogFile
        {
            [SecuritySafeCritical()]
            set
            {
                netLicenseMgr.LogFile = UpdatePathForCurrentUser(value);

                // The engine log path is derived only once, from the first LogFile value set. For
                // example, "C:\\logs\\app.txt" gives "C:\\logs\\appQlmEngine.txt". Later LogFile
                // changes leave it as it was.
                if (string.IsNullOrEmpty(QlmLicense.QlmLogFile))
                {
                    // Log to Qlm Log file
                    string logExtension = Path.GetExtension(value);
                    // The derivation uses the value as given, not the per-user path computed
                    // above. If value has no directory part, Path.Combine throws.
                    QlmLicense.QlmLogFile = Path.Combine(Path.GetDirectoryName(value), Path.GetFileNameWithoutExtension(value)) + "QlmEngine" + logExtension;
                }
            }
        }

        public static string QlmLogFile
        {
            get
            {
                try
                {
                    return qlmLogFile;
                }
                catch
                { return string.Empty; }
            }
            set
            {
                // The static path is also pushed to the logging library, so every instance logs to
                // the same engine file.
                qlmLogFile = value;
                VelsaTo.QlmLogEvent.QlmLogFile = value;
            }
        }
       

        /// <summary>
        /// Sets the product version. Equivalent to setting the 'Version' property.
        /// </summary>
        public void SetVersion(string version)
        {
            this.Version = version;
        }


        public string Version
        {
            [SecuritySafeCritical()]
            get
            {
                return netLicenseMgr.Version;
            }

            [SecuritySafeCritical()]
            set
            {
                // A version not in qlmVersions is replaced by PRODUCT_VERSION. An empty value
                // counts as known, so it is passed through as empty.
                if (IsKnownVersion(value))
                {
                    this.engineVersion = value;
                }
                else
                {
                    this.engineVersion = PRODUCT_VERSION;
                }
                netLicenseMgr.Version = engineVersion;
            }
        }

        private bool IsKnownVersion(string ev)
        {
            Version version = null;
            string[] versions = null;
            int nCounter = 0;

            if (string.IsNullOrEmpty(ev))
            {
                return true; //if empty return true since it is set automatically.
            }

            // Version's constructor throws on text it cannot parse, either here for the input or
            // in the loop for a qlmVersions entry. The comparison is by value, so "1.0" and
            // "1.0.0" differ.
            version = new Version(ev);
            versions = qlmVersions;

            while (nCounter < versions.Length)
            {
                if (version.Equals(new Version(versions[nCounter])))
                {
                    return true;
                }
                nCounter++;
            }

            return false;
        }

        /// <summary>
        /// Returns the license type. One of ELicenseType enum types. Possible values include ELicenseType.SingleUser and ELicenseType.Floating
        /// </summary>
        public ELicenseType LicenseType
        {
            [SecuritySafeCritical()]
            get
            {
                return (ELicenseType)netLicenseMgr.LicenseType;
            }
        }

        /// <summary>
        /// Returns the Number of simultaneous floating licenses.
        /// </summary>
        public int NumberOfLicenses
        {
            [SecuritySafeCritical()]
            get
            {
                return netLicenseMgr.NumberOfLicenses;
            }
        }

        #endregion //Feature

        #region Proxy stuff

        /// <summary>
        /// This property specifies the proxy user name. Use this only if the proxy server requires authentication.
        /// </summary>
        public string ProxyUser
        {
            get
            {
                return wsUtils.ProxyUser;
            }
            set
            {
                wsUtils.ProxyUser = value;
            }
        }

        /// <summary>
        /// This property specifies the proxy password. Use this only if the proxy server requires authentication.
        /// </summary>
        public string ProxyPassword
        {
            get
            {
                return wsUtils.ProxyPassword;
            }
            set
            {
                wsUtils.ProxyPassword = value;
            }
        }

        /// <summary>
        /// This property specifies the proxy domain. Use this only if the proxy server requires authentication.
        /// </summary>
        public string ProxyDomain
        {
            get
            {
                return wsUtils.ProxyDomain;
            }
            set
            {
                wsUtils.ProxyDomain = value;
            }
        }

        /// <summary>
        /// This property specifies the proxy host name. Use this only if the web service call needs to go via a proxy.
        /// </summary>
        public string ProxyHost
        {
            get
            {
                return wsUtils.ProxyHost;
            }
            set
            {
                wsUtils.ProxyHost = value;
            }
        }

        /// <summary>
        /// This property specifies the proxy port. Use this only if the web service call needs to go via a proxy.
        /// </summary>
        public int ProxyPort
        {
            get
            {
                return wsUtils.ProxyPort;
            }
            set
            {
                wsUtils.ProxyPort = value;
            }
        }

        /// <summary>
        /// This property specifies whether to use a proxy server or not  for web service calls. Set to TRUE if the web service
        /// call needs to go via a proxy.
        /// </summary>
        public bool UseProxyServer
        {
            get
            {
                return wsUtils.UseProxy;

            }
            set
            {
                wsUtils.UseProxy = value;
            }
        }

        /// <summary>
        /// This property specifies whether to resolve the DNS name for the web service call i.e HostName.
        /// </summary>
        public bool UseProxyHost
        {
            get
            {
                return wsUtils.UseProxyHost;
            }
            set
            {
                wsUtils.UseProxyHost = value;
            }
        }

        /// <summary>
        /// This property specifies whether to accept the Redirect URL sent from the server or not.
        /// </summary>
        public bool EnableRedirectUrl
        {
            get
            {
                return this.wsUtils.enableRedirectUrl;
            }
            set
            {
                this.wsUtils.enableRedirectUrl = value;
            }
        }

        /// <summary>
        /// This property specifies whether to try secondary web service for license validation only.
        /// </summary>
        public bool EnableDRSite
        {
            get
            {
                return this.wsUtils.EnableDRSite;
            }
            set
            {
                this.wsUtils.EnableDRSite = value;
            }
        }

        /// <summary>
        /// This property specifies the redirector URL.
        /// </summary>
        public string RedirectorUrl
        {
            get
            {
                return this.wsUtils.RedirectorUrl;
            }
            set
            {
                this.wsUtils.RedirectorUrl = value;
            }
        }

        /// <summary>
        /// This property specifies the encryption key used during communication with the license service.
        /// If no admin encryption key is set, it is set to the same value.
        /// </summary>
        public string CommunicationEncryptionKey
        {
            get
            {
                return this.wsUtils.CommunicationEncryptionKey;
            }
            set
            {
                this.wsUtils.CommunicationEncryptionKey = value;
                // The admin key follows the communication key only while the admin key is empty.
                // Once set, it is kept.
                if (string.IsNullOrEmpty(this.wsUtils.AdminEncryptionKey))
                {
                    this.wsUtils.AdminEncryptionKey = this.wsUtils.CommunicationEncryptionKey;
                }
            }
        }

        /// <summary>
        /// This property specifies the admin encryption key.
        /// </summary>
        public string AdminEncryptionKey
        {
            get
            {
                return this.wsUtils.AdminEncryptionKey;
            }
            set
            {
                this.wsUtils.AdminEncryptionKey = value;
            }
        }

        /// <summary>
        /// This property specifies the floating DB password shared between client and server.
        /// </summary>
        public string FloatingDbPassword
        {
            get
            {
                return this.wsUtils.FloatingDbPassword;
            }
            set
            {
                this.wsUtils.FloatingDbPassword = value;
            }
        }
       

        /// <summary>
        /// The web service URL.
        /// </summary>
        public string DefaultWebServiceUrl
        {
            get { return this.defaultWebServiceUrl; }
            set { this.defaultWebServiceUrl = value; }
        }



        /// <summary>
        /// Set the GUID used for licensing.
        /// </summary>
        /// 
        public string GUID
        {
            get { return this.guid; }
            set { this.guid = value; }
        }

        /// <summary>
        /// Encryption / Decryption key used to decrypt the xml string returned from the web service call.
        /// </summary>
        public string EncryptionKey
        {
            get { return this.encryptionKey; }
            set { this.encryptionKey = value; }
        }

        /// <summary>
        /// Always returns false; setting it has no effect.
        /// </summary>
        public bool VerifyTrust
        {
            get {
                return false;
            }
            set {
            }
        }

        public bool LimitTerminalServerInstances
        {
            get { return limitTerminalServerInstances; }
            set { limitTerminalServerInstances = value; }
        }

        #endregion
    }
}
