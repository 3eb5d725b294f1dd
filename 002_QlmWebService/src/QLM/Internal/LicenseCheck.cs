using Microsoft.Win32;
using QlmLicenseLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;

namespace QLM.Internal
{

    /// <summary>
    /// Wrapper class around QLM.NET Library.
    /// </summary>
    public partial class LicenseCheck
    {
        /// <summary>
        /// Source tag passed to every QlmLicense.LogEvent call in this class, so log entries can be
        /// filtered by origin.
        /// </summary>
        private const string THIS_FILE = "LicenseCheck";
        private const string DefaultQlmLicenseServerUrl = "https://licensing.example/QlmLicenseServerNetCore/api/v1/QlmApi";
        /// <summary>
        /// Process-wide cache filled by the first GetComputerID call and returned unchanged
        /// afterwards, shared by every instance.
        /// </summary>
        private static string s_computerId = string.Empty;
        /// <summary>
        /// Process-wide cache for GetRedirectorUrl: once it holds a non-empty value, later calls
        /// return it without reading the registry, whatever default they pass.
        /// </summary>
        private static string s_redirectorUrl = string.Empty;

        /// <summary>
        /// The main product's license object, created in
        /// InitializeEvaluationAndActivationWithLicenseKey. It stays null if the QlmLicense
        /// constructor throws, because that method swallows exceptions.
        /// </summary>
        internal QlmLicense license;
        /// <summary>
        /// Communication key computed once during initialization and copied onto every secondary
        /// QlmLicense this class builds. GetInstallID and MigrateKeys also reach it through the
        /// license objects.
        /// </summary>
        private string m_strCommThreadPublicKey;
        /// <summary>
        /// Key chosen by ValidateLicense(ref string), either a computer key, a registry key or the
        /// activation key, and exposed through ResolvedKey.
        /// </summary>
        private string m_strResolvedKey;

        private string m_strConfigFile = string.Empty;
        private string m_strActivationKey = string.Empty;
        private string m_strComputerKey = string.Empty;
        private string m_strInstallID = string.Empty;
        private bool m_bIsEvaluation = false;
        private bool m_bIsSubscription = false;
        private bool m_bLicenseExpired = false;
        private bool m_bWrongProductVersion = false;
        private bool m_bNoLicenseKeyFound = false;
        /// <summary>
        /// Taken from the storeKeys constructor argument. When true, ValidateLicense writes the
        /// validated keys back through license.StoreKeys.
        /// </summary>
        private bool m_bMonitorType = true;

        /// <summary>
        /// Stays -1 unless ValidateLicense reaches the branch that copies license.DaysLeft.
        /// </summary>
        private int m_nLicenseRemainingDays = 0;
        /// <summary>
        /// Key strings that IsBlacklistedKey rejects, compared without regard to case after a
        /// resource substring is removed from the candidate.
        /// </summary>
        private string[] m_pKeys = { "Keyggg", "Keyowgwewwe", "Keyaslkf", "Keynafew", "Keytytr", "Keyecte", "Keyrvqv", "Key434t", "Keygrgc", "Keyyeg", "Keyabcd", "Keyqwft" };
        /// <summary>
        /// Assigned to the Version property of the main license and of every secondary QlmLicense
        /// object built here.
        /// </summary>
        private string m_strVersion = "Keycwwhwh";
        /// <summary>
        /// Period of the optional validation timer in milliseconds: 24 * 60 * 60 * 1000 =
        /// 86,400,000, one day.
        /// </summary>
        private int m_nQUserAccessTimesoutInterval = 24 * 60 * 60 * 1000;
        /// <summary>
        /// Holds the timer so it stays referenced for the life of this instance. A
        /// System.Threading.Timer with no live reference can be collected and stop firing.
        /// </summary>
        private Timer m_timer;

        /// <summary>
        /// Last server error code, written by server validation, reactivation and the portal and
        /// extension methods. AddLicense and AnalyticsUpdateLastAccessedDate skip their work unless
        /// it equals License_NoError.
        /// </summary>
        private EServerErrorCode m_serverErrorCode;
        private string m_serverErrorMessage = string.Empty;
        /// <summary>
        /// Filled by ReactivateKey and ValidateLicenseAtStartup. VerifyLicenseFile and the portal
        /// methods use locals of the same name and leave this field alone.
        /// </summary>
        private ILicenseInfo serverLicenseInfo = new LicenseInfo();

        /// <summary>
        /// Passed as the major and minor version to DefineProduct for the main and portal products,
        /// and returned by QlmMajorVersion and QlmMinorVersion.
        /// </summary>
        public const int QLM_TORBEREL_MAJOR_VERSION = 20;
        public const int QLM_TORBEREL_MINOR_VERSION = 0;

        /// <summary>
        /// Powers of two, so several can be combined in one int; for example StatusValid |
        /// StatusTrial is 5.
        /// </summary>
        internal const int StatusValid = 1;
        internal const int StatusExpiring = 2;
        internal const int StatusTrial = 4;
        internal const int StatusSubscription = 8;
        internal const int StatusServerError = 16;

        /// <summary>
        /// Also powers of two and combinable; for example BindingUserFlag | BindingComputerFlag is
        /// 3.
        /// </summary>
        internal const int BindingUserFlag = 1;
        internal const int BindingComputerFlag = 2;
        internal const int BindingMachineFlag = 4;
        internal const int BindingDomainFlag = 8;
        internal const int BindingSiteFlag = 16;

        /// <summary>
        /// Defaults: terminal-server instances limited, keys stored after a successful validation,
        /// no timer.
        /// </summary>
        public LicenseCheck()
            : this(true, true, false)
        {
        }

        /// <summary>
        /// Same as the three-argument constructor with the timer disabled.
        /// </summary>
        public LicenseCheck(bool limitTerminalServerInstances, bool storeKeys)
            : this(limitTerminalServerInstances, storeKeys, false)
        {
        }

        public LicenseCheck(bool limitTerminalServerInstances, bool storeKeys, bool enableTimer)
        {
            // These assignments reset fields to the same values their initializers give, before
            // initialization reads m_strVersion and m_nQUserAccessTimesoutInterval.
            m_strConfigFile = string.Empty;
            m_strActivationKey = string.Empty;
            m_strComputerKey = string.Empty;
            m_strInstallID = string.Empty;
            m_bMonitorType = true;
            m_pKeys = new string[12] { "Keyggg", "Keyowgwewwe", "Keyaslkf", "Keynafew", "Keytytr", "Keyecte", "Keyrvqv", "Key434t", "Keygrgc", "Keyyeg", "Keyabcd", "Keyqwft" };
            m_strVersion = "Keycwwhwh";
            m_nQUserAccessTimesoutInterval = 24 * 60 * 60 * 1000;
            m_serverErrorMessage = string.Empty;
            serverLicenseInfo = new LicenseInfo();

            // Every failure inside is swallowed, so a constructed instance may have a partly
            // configured or null `license`.
            InitializeEvaluationAndActivationWithLicenseKey(limitTerminalServerInstances, storeKeys, enableTimer);
        }

        /// <summary>
        /// Overrides the version GetApplicationVersion stored during initialization. `license` must
        /// be non-null here.
        /// </summary>
        public void SetApplicationVersion(string val)
        {
            license.ApplicationVersion = val;
        }

        /// <summary>
        /// Returns the version of the first assembly found, trying entry, then calling, then
        /// executing assembly. It returns an empty string when none is found or anything throws.
        /// </summary>
        private string GetApplicationVersion()
        {
            try
            {
                // GetEntryAssembly can return null, for example when the process was not started
                // from a managed executable, which is why the fallbacks follow.
                Assembly asm = Assembly.GetEntryAssembly();
                if (asm == null)
                {
                    asm = Assembly.GetCallingAssembly();
                    if (asm == null)
                    {
                        asm = Assembly.GetExecutingAssembly();
                        if (asm != null)
                        {
                            QlmLicense.LogEvent((int)QLM_LOG_TYPE.EVENTLOG_INFORMATION_TYPE, 105, THIS_FILE, "Application executable version detected as " + asm.FullName);
                        }
                    }
                    else
                    {
                        QlmLicense.LogEvent((int)QLM_LOG_TYPE.EVENTLOG_INFORMATION_TYPE, 100, THIS_FILE, "Executing assembly version detected as " + asm.FullName);
                    }
                }
                else
                {
                    QlmLicense.LogEvent((int)QLM_LOG_TYPE.EVENTLOG_INFORMATION_TYPE, 95, THIS_FILE, "Stack trace assembly version detected as " + asm.FullName);
                }

                if (asm != null)
                {
                    AssemblyName an = asm.GetName();
                    Version assemblyVersion = an.Version;
                    QlmLicense.LogEvent((int)QLM_LOG_TYPE.EVENTLOG_INFORMATION_TYPE, 110, THIS_FILE, "Setting QLM Application version [" + assemblyVersion.ToString() + "]");
                    return assemblyVersion.ToString();
                }
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds the ID once per process from a hardware identifier, a resource separator and the
        /// logged-in user name, then serves it from s_computerId.
        /// </summary>
        public static string GetComputerID()
        {
            // An empty cache means no earlier call has run. After the first success the hardware
            // is not queried again, even if the user changes.
            if (string.IsNullOrEmpty(s_computerId))
            {
                string domain, username;
                QlmHardware hw = new QlmHardware();
                string userName = hw.GetLoggedInUser(out domain);
                // The username output of this call is only logged. The user part of the ID comes
                // from GetLoggedInUser above.
                string strUID = hw.GetUniqueSystemIdentifierEx3(ECombinedLicenseBinding.PRODUCT_ADAPTER_DRIVE_RAM_CPU_ID_USER, out username);
                QlmLicense.LogEvent((int)QLM_LOG_TYPE.EVENTLOG_INFORMATION_TYPE, 115, THIS_FILE, "GetUniqueSystemIdentifierEx3 returned [" + username + "]");
                s_computerId = string.Concat(strUID, StringTable.GetResourceString(7560), userName);
                // The result is capped at 254 characters; a 300-character concatenation keeps its
                // first 254, so the user name at the end may be cut off.
                if (s_computerId.Length > 254)
                {
                    s_computerId = s_computerId.Substring(0, 254);
                }
            }
            return s_computerId;
        }

        /// <summary>
        /// Configures `license` for product 3 in a fixed order: product definition, keys and
        /// storage, communication key and redirector, timer, server-validation policy, RSA keys and
        /// license file. It then loads the stored keys into m_strActivationKey and
        /// m_strComputerKey.
        /// </summary>
        private void InitializeEvaluationAndActivationWithLicenseKey(bool limitTerminalServerInstances, bool storeKeys, bool enableTimer)
        {
            try
            {
                // Secondary objects elsewhere are built with QlmLicense(false); only this main
                // object uses true.
                license = new QlmLicense(true);
                license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                license.BackwardCompatible = false;
                license.Version = m_strVersion;
                license.DefineProduct(3, StringTable.GetResourceString(590), QLM_TORBEREL_MAJOR_VERSION, QLM_TORBEREL_MINOR_VERSION, StringTable.GetResourceString(568), StringTable.GetResourceString(1331));

                string strUserName;
                QlmHardware QLMHW = new QlmHardware();
                QLMHW.GetLoggedInUser(out strUserName);

                // GetComputerID caches into s_computerId itself, so this assignment stores the
                // same value and forces the ID to be computed during construction.
                s_computerId = GetComputerID();
                license.PublicKey = StringTable.GetResourceString(3724);
                // ValidateLicenseKeyEx splits this list on ';' with empty entries removed and
                // retries validation with each entry as the public key.
                license.PreviousPublicKeys = ";mlytbU16JH/MYQ==";
                license.FavorMachineLevelLicenseKey = false;
                license.LimitTerminalServerInstances = limitTerminalServerInstances;
                license.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                license.StoreKeysCommonDataFolder = StringTable.GetResourceString(7403);
                license.StoreKeysCommonDataFilename = StringTable.GetResourceString(1522);
                license.EncryptionAlgorithm = QlmEncryptionAlgorigthm.Aes;
                // The communication key is derived here once and reused as
                // CommunicationEncryptionKey on this object and on every secondary QlmLicense, so
                // this must run before any of those are built.
                m_strCommThreadPublicKey = IsLangResource.SetResource(StringTable.GetResourceString(3443), LicenseSecrets.ToPlainText(LicenseSecrets.GetSecureKey()), InstanceHolder114.GetEncryptionSalt());
                license.EnableDRSite = true;
                string redirectorError;
                // The redirector lookup's error text is discarded. On failure the URL falls back
                // to the resource default passed in.
                license.RedirectorUrl = GetRedirectorUrl(StringTable.GetResourceString(7350), out redirectorError);
                license.CommunicationEncryptionKey = m_strCommThreadPublicKey;
                license.EnableMultibyte = true;
                license.IsForwardCompatible = true;

                // With the timer, QlmTimerEvent first fires 60,000 ms (one minute) after
                // construction and then once per m_nQUserAccessTimesoutInterval. Without it, the
                // library's own timer frequency is set to -1.
                if (enableTimer == true)
                {
                    m_timer = new Timer(new TimerCallback(QlmTimerEvent), this, 60000, m_nQUserAccessTimesoutInterval);
                }
                else
                {
                    license.QlmTimerFrequency = -1;
                }

                license.ValidateOnServer = true;
                // 720 hours is 30 days between server-side validations.
                license.MaxServerSideValidationFrequency = 720;    // In hours
                license.PublishAnalytics = false;
                license.MaxDaysOffline = -1;
                license.MaxDaysOfflineDuringTrial = 0;
                license.OfflinePeriodExceededAction = EOfflinePeriodExceededAction.ExitApp;
                license.RsaPublicKey = StringTable.GetResourceString(14305);
                license.PreviousRsaPublicKeys = StringTable.GetResourceString(15134);
                // Uses the entry/calling/executing assembly version. SetApplicationVersion can
                // replace it later.
                license.ApplicationVersion = GetApplicationVersion();
                license.DownloadLicenseFile = true;
                license.LicenseFilePath = StringTable.GetResourceString(15199);
                license.DefaultWebServiceUrl = StringTable.GetResourceString(13491);
                // Recorded here and read by ValidateLicense to decide whether validated keys are
                // written back to storage.
                m_bMonitorType = storeKeys;

                // Reads into the instance fields by ref, so after construction ActivationKey and
                // ComputerKey hold whatever was stored, possibly moved from the registry.
                LoadActivationAndComputerKeys(ref m_strActivationKey, ref m_strComputerKey);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads keys from the configured location and, if both are empty and that location is the
        /// common-data file, looks in the registry. Keys found there are moved: deleted from the
        /// registry and rewritten to the original location.
        /// </summary>
        private void LoadActivationAndComputerKeys(ref string activationKey, ref string computerKey)
        {
            // Saved so the finally block can restore the location even if ReadKeys or StoreKeys
            // throws midway.
            EStoreKeysTo curStoreKeysLocation = license.StoreKeysLocation;

            try
            {
                license.ReadKeys(ref activationKey, ref computerKey);
                // The registry fallback runs only when nothing was found and the configured
                // location is EFileCommonData; other configured locations skip it.
                if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey) && license.StoreKeysLocation == EStoreKeysTo.EFileCommonData)
                {
                    license.StoreKeysLocation = EStoreKeysTo.ERegistry;
                    license.ReadKeys(ref activationKey, ref computerKey);
                    if (!string.IsNullOrEmpty(activationKey) || !string.IsNullOrEmpty(computerKey))
                    {
                        string data;
                        // Deletion happens while StoreKeysLocation still points at the registry,
                        // so it targets the copy just read there.
                        license.DeleteKeysEx(true, true, false, false, out data);
                        // Switched back before StoreKeys so the keys are written to the
                        // common-data file rather than back into the registry.
                        license.StoreKeysLocation = curStoreKeysLocation;
                        license.StoreKeys(activationKey, computerKey);
                    }
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent((int)QLM_LOG_TYPE.EVENTLOG_ERROR_TYPE, 80, THIS_FILE, "LoadActivationAndComputerKeys exception. Error: " + ex.Message);
            }
            finally
            {
                // Restores the caller's location in every case; exceptions are only logged, and
                // the ref outputs keep whatever ReadKeys had filled in.
                license.StoreKeysLocation = curStoreKeysLocation;
            }
        }

        /// <summary>
        /// Unlike the ProxyData setter, this does not set UseProxyServer or UseProxyHost. The
        /// password goes through IsLangResource.SetResource with encKey and the salt before it is
        /// stored.
        /// </summary>
        public void SetupProxyServer(QlmProxyData proxyData, string encKey)
        {
            // Credentials are copied only when a proxy is requested and a user name is present;
            // otherwise the existing credential settings are left as they were.
            if (proxyData != null && proxyData.UseProxy)
            {
                if (!string.IsNullOrEmpty(proxyData.ProxyUser))
                {
                    license.ProxyUser = proxyData.ProxyUser;
                    license.ProxyDomain = proxyData.ProxyDomain;
                    license.ProxyPassword = IsLangResource.SetResource(proxyData.ProxyPwd, encKey, InstanceHolder114.GetEncryptionSalt());
                }
            }
            if (proxyData != null && proxyData.UseProxyHost && !string.IsNullOrEmpty(proxyData.ProxyHost))
            {
                license.ProxyHost = proxyData.ProxyHost;
                int nPort = -1;
                // A port that does not parse, such as "abc", leaves the previous ProxyPort in
                // place.
                if (int.TryParse(proxyData.ProxyPort, out nPort))
                    license.ProxyPort = nPort;
            }
        }

        /// <summary>
        /// Uses the cached computer ID and also removes the analytics install record.
        /// </summary>
        public bool DeactivateLicense(out string errorMessage)
        {
            string computerID = GetComputerID();
            return DeactivateLicense(computerID, true, out errorMessage);
        }

        /// <summary>
        /// Releases the key on the server, deletes stored keys, clears ComputerKey and can remove
        /// the analytics install. Messages from every step are appended into errorMessage.
        /// </summary>
        public bool DeactivateLicense(string computerID, bool removeInstallID, out string errorMessage)
        {
            ILicenseInfo licenseInfo = null;
            string data = null;
            QlmAnalytics analyticsEx = null;

            errorMessage = string.Empty;
            bool retVal = true;
            string response = string.Empty;

            try
            {
                // The release uses the ActivationKey property and the default web service URL
                // (empty string argument).
                license.ReleaseLicense(string.Empty, ActivationKey, computerID, out response);

                licenseInfo = new LicenseInfo();
                data = string.Empty;
                if (license.ParseResults(response, ref licenseInfo, ref data))
                {
                    errorMessage += data;
                    retVal = true;
                }
                else
                {
                    errorMessage += data;
                    retVal = false;
                }

                // The result is the server release outcome AND-ed with the key deletion outcome; a
                // successful release followed by a failed delete gives false.
                retVal &= license.DeleteKeysEx(false, true, false, false, out data);
                errorMessage += data;

                // Cleared in memory whatever the server said, so later validation in this instance
                // needs a new computer key.
                ComputerKey = string.Empty;

                // The install ID is looked up with GetInstallID before removal, because
                // m_strInstallID may not be loaded yet.
                if (removeInstallID == true)
                {
                    string errorMsg = string.Empty;
                    analyticsEx = new QlmAnalytics(license);
                    m_strInstallID = GetInstallID(analyticsEx, out errorMsg);
                    if (!analyticsEx.RemoveInstall(m_strInstallID, out errorMsg))
                        errorMessage += errorMsg;
                }
            }
            catch (Exception ex)
            {
                // retVal keeps the value it had before the exception, which starts as true, so
                // callers should read errorMessage as well as the result.
                errorMessage += ex.Message;
            }

            return retVal;
        }

        /// <summary>
        /// Gets the privacy policy consent of the customer that owns the license key.
        /// </summary>
        /// <param name="activationKey"></param>
        /// <returns></returns>
        public bool GetPrivacyPolicyConsent(string activationKey)
        {
            // An empty key or a null customer record from the server both give false.
            if (!string.IsNullOrEmpty(activationKey))
            {
                IQlmCustomerInfo customerInfo = license.GetCustomerInfo(string.Empty, activationKey);
                if (customerInfo != null)
                {
                    return customerInfo.PrivacyConsent;
                }
            }
            return false;
        }

        #region License Settings

        /// <summary>
        /// Gets the configuration file where the license keys are stored.
        /// </summary>
        public string ConfigFile
        {
            get
            {
                return m_strConfigFile;
            }
        }

        /// <summary>
        /// Gets or sets the activation key.
        /// </summary>
        public string ActivationKey
        {
            get
            {
                return m_strActivationKey;
            }
            set
            {
                m_strActivationKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the computer key.
        /// </summary>
        public string ComputerKey
        {
            get
            {
                return m_strComputerKey;
            }
            set
            {
                m_strComputerKey = value;
            }
        }

        /// <summary>
        /// Gets the status of the evaluation license.
        /// </summary>
        public bool IsEvaluation
        {
            get
            {
                return m_bIsEvaluation;
            }
        }

        /// <summary>
        /// Gets the status of the subscription license.
        /// </summary>
        public bool IsSubscription
        {
            get
            {
                return m_bIsSubscription;
            }
        }

        /// <summary>
        /// Gets the status of the license.
        /// </summary>
        public bool LicenseExpired
        {
            get
            {
                return m_bLicenseExpired;
            }
        }

        /// <summary>
        /// Gets the duration of the evaluation license.
        /// </summary>
        public int Duration
        {
            // -1 means no license object exists, as distinct from any duration the library
            // reports.
            get
            {
                if (license != null)
                    return license.Duration;

                return -1;
            }
        }

        /// <summary>
        /// Gets the expiry date of the evaluation license.
        /// </summary>
        public DateTime ExpiryDate
        {
            get
            {
                // DateTime.MinValue stands for no license object.
                if (license != null)
                    return license.ExpiryDate;

                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Gets the number of days remaining in the license.
        /// </summary>
        public int LicenseRemainingDays
        {
            get
            {
                return m_nLicenseRemainingDays;
            }
        }

        /// <summary>
        /// Sets if multiple instances should be allowed on a terminal server.
        /// </summary>
        public bool LimitTerminalServerInstances
        {
            // Write-only pass-through; ignored when `license` is null.
            set
            {
                if (license != null)
                    license.LimitTerminalServerInstances = value;
            }
        }

        /// <summary>
        /// Sets i the evaluation license should be per user.
        /// </summary>
        public bool EvaluationPerUser
        {
            set
            {
                if (license != null)
                    license.EvaluationPerUser = value;
            }
        }

        /// <summary>
        /// Checks if the licensed feature is enabled.
        /// </summary>
        /// <param name="featureID">The id of the feature</param>
        /// <returns></returns>
        public bool IsFeatureEnabled(int featureID)
        {
            // Public single-argument check against the library. The private two-argument
            // IsFeatureEnabled below tests status bits instead.
            return (license != null && license.IsFeatureEnabled(featureID) == true);
        }

        /// <summary>
        /// EKeyNotSet is returned when no license object exists, without calling the library.
        /// </summary>
        public ELicenseStatus LicenseStatus
        {
            get
            {
                if (license != null)
                    return license.GetStatus();

                return ELicenseStatus.EKeyNotSet;
            }
        }
        #endregion

        #region QLM API Functions

        /// <summary>
        /// Gets the latest version of your product.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="productID"></param>
        /// <param name="majorVersion"></param>
        /// <param name="minorVersion"></param>
        /// <param name="downloadUrl"></param>
        /// <param name="notes"></param>
        /// <param name="response"></param>
        /// <returns></returns>
        public string GetLatestVersion(string webServiceUrl, int productID, int majorVersion, int minorVersion,
                                                        out string downloadUrl, out string notes, out string response)
        {
            // Outputs are set to empty first so they are defined even when `license` is null.
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;

            // The library's return value and outputs pass through unchanged.
            if (license != null)
                return license.GetLatestVersion(webServiceUrl, productID, majorVersion, minorVersion,
                                                                                    out downloadUrl, out notes, out response);

            return string.Empty;
        }

        /// <summary>
        /// Gets the latest version eligible for download by the user.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        /// <param name="productID"></param>
        /// <param name="majorVersion"></param>
        /// <param name="minorVersion"></param>
        /// <param name="downloadUrl"></param>
        /// <param name="notes"></param>
        /// <param name="response"></param>
        /// <returns></returns>
        public string GetLatestEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion,
                                                        out string downloadUrl, out string notes, out string response)
        {
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;

            if (license != null)
                return license.GetLatestEligibleVersion(webServiceUrl, activationKey, computerKey, productID, majorVersion, minorVersion,
                                                                                out downloadUrl, out notes, out response);

            return string.Empty;
        }

        /// <summary>
        /// Gets the latest version and the latest eligible version for download by the user (activation/computer keys).
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        /// <param name="productID"></param>
        /// <param name="majorVersion"></param>
        /// <param name="minorVersion"></param>
        /// <param name="latestVersion"></param>
        /// <param name="downloadUrl"></param>
        /// <param name="notes"></param>
        /// <param name="response"></param>
        /// <returns></returns>
        public string GetEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion,
                                             out string latestVersion, out string downloadUrl, out string notes, out string response)
        {
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            latestVersion = string.Empty;

            // The library call's own return value is discarded; the result is the latestVersion
            // output it fills in.
            if (license != null)
            {
                license.GetEligibleVersion(webServiceUrl, activationKey, computerKey, productID, majorVersion, minorVersion,
                                                                out latestVersion, out downloadUrl, out notes, out response);
                return latestVersion;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets full license information for the specified key.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="activationKey"></param>
        /// <param name="response"></param>
        /// <returns></returns>
        public ILicenseInfo GetLicenseInfo(string webServiceUrl, string activationKey, out string response)
        {
            ILicenseInfo licInfo = null;
            response = string.Empty;
            if (license != null)
            {
                string errorMessage;
                // The library's errorMessage output is dropped; callers see only the response and
                // a possibly null result.
                licInfo = license.GetLicenseInfo(webServiceUrl, activationKey, false, out errorMessage, out response);
            }

            return licInfo;
        }


        /// <summary>
        /// Applies a whole proxy configuration, plain password included. Turning a feature off also
        /// clears the matching settings, unlike the individual setters below. A null value throws.
        /// </summary>
        public QlmProxyData ProxyData
        {
            set
            {
                license.UseProxyServer = value.UseProxy;
                // Credentials are applied only with both the proxy enabled and a user name;
                // otherwise domain, user and password are blanked.
                if (value.UseProxy && !string.IsNullOrEmpty(value.ProxyUser))
                {
                    license.ProxyDomain = value.ProxyDomain;
                    license.ProxyUser = value.ProxyUser;
                    license.ProxyPassword = value.ProxyPwd;
                }
                else
                {
                    license.ProxyDomain = string.Empty;
                    license.ProxyUser = string.Empty;
                    license.ProxyPassword = string.Empty;
                }

                license.UseProxyHost = value.UseProxyHost;
                // The port is updated only when it parses; ProxyHost is blanked when the host is
                // off or empty, but the port keeps its last value.
                if (value.UseProxyHost && !string.IsNullOrEmpty(value.ProxyHost))
                {
                    license.ProxyHost = value.ProxyHost;

                    int nPort = -1;
                    if (int.TryParse(value.ProxyPort, out nPort))
                        license.ProxyPort = nPort;
                }
                else
                {
                    license.ProxyHost = string.Empty;
                }
            }
        }

        public string ProxyUser
        {
            set
            {
                if (license != null)
                {
                    license.ProxyUser = value;
                }
            }
        }
        public string ProxyPassword
        {
            set
            {
                if (license != null)
                {
                    license.ProxyPassword = value;
                }
            }
        }

        public string ProxyDomain
        {
            set
            {
                license.ProxyDomain = value;
            }
        }

        public bool UseProxy
        {
            set
            {
                if (license != null)
                {
                    license.UseProxyServer = value;
                }
            }
        }

        public bool UseProxyHost
        {
            set
            {
                if (license != null)
                {
                    license.UseProxyHost = value;
                }
            }
        }

        public string ProxyHost
        {
            set
            {
                if (license != null)
                {
                    license.ProxyHost = value;
                }
            }
        }

        public int ProxyPort
        {
            set
            {
                if (license != null)
                {
                    license.ProxyPort = value;
                }
            }
        }

        /// <summary>
        /// Write-only pass-through to the library's admin encryption key; ignored when `license` is
        /// null.
        /// </summary>
        public string AdminEncryptionKey
        {
            set
            {
                if (license != null)
                {
                    license.AdminEncryptionKey = value;
                }
            }
        }

        public string DefaultWebServiceUrl
        {
            get
            {
                if (license != null)
                    return license.DefaultWebServiceUrl;

                return string.Empty;
            }
            set
            {
                if (license != null)
                {
                    license.DefaultWebServiceUrl = value;
                }
            }
        }

        /// <summary>
        /// Gets the dashboard licensing information.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        /// <param name="computerID"></param>
        /// <returns></returns>
        public IDashboardLicenseInfo GetDashboardLicenseInfo(string webServiceUrl, string activationKey, string computerKey, string computerID)
        {
            IDashboardLicenseInfo licInfo = null;
            // Returns null when `license` is null; otherwise the library's result is returned as
            // is.
            if (license != null)
                licInfo = license.GetDashboardLicenseInfo(webServiceUrl, activationKey, computerKey, computerID);

            return licInfo;
        }

        /// <summary>
        /// Gets the info from the QLM License Web Server.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="qlmVersion"></param>
        /// <param name="productVersion"></param>
        /// <param name="productLastUpdate"></param>
        /// <param name="affiliatesLastUpdate"></param>
        /// <param name="serverLicenseKey"></param>
        /// <param name="portalLicenseKey"></param>
        /// <param name="webServiceVersion"></param>
        /// <param name="portalLicenseKeys"></param>
        /// <returns></returns>

        public bool GetServerInfoEx(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate,
                        out DateTime affiliatesLastUpdate, out string serverLicenseKey, out string portalLicenseKey,
                        out string webServiceVersion, out string portalLicenseKeys)
        {
            // All outputs get defaults first, so they are defined when `license` is null and the
            // method returns false.
            qlmVersion = string.Empty;
            productLastUpdate = DateTime.MinValue;
            productVersion = string.Empty;
            affiliatesLastUpdate = DateTime.MinValue;
            serverLicenseKey = string.Empty;
            portalLicenseKey = string.Empty;
            portalLicenseKeys = string.Empty;
            webServiceVersion = string.Empty;

            if (license != null)
            {
                return license.GetServerInfoEx(webServiceUrl, out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate,
                                                                out serverLicenseKey, out portalLicenseKey, out webServiceVersion, out portalLicenseKeys);
            }

            return false;
        }

        /// <summary>
        /// Validates the QLM Portal license.
        /// </summary>
        /// <param name="needsActivation"></param>
        /// <param name="strMsg"></param>
        /// <returns></returns>
        public bool ValidateQlmLicense(ref bool needsActivation, ref string strMsg)
        {
            // Validates the main license, and when the library reports EKeyInvalid it attempts a
            // one-time recovery. The recovery reads keys with an alternate storage setup, releases
            // them, reactivates under the current computer ID and copies legacy key files into a
            // new folder layout.
            bool val;
            string data;
            string activationKey, computerKey;
            string oldStoreKeyFolder, oldStoreKeyFileName;
            QlmEncryptionAlgorigthm alg;

            // Both ref arguments are reset, so values passed in are ignored.
            needsActivation = false;
            strMsg = string.Empty;
            // Uses the cached computer ID with the user-defined binding.
            val = ValidateLicenseAtStartup(GetComputerID(), ELicenseBinding.UserDefined, ref needsActivation, ref strMsg);

            // Recovery runs only for the EKeyInvalid status; other failures return false straight
            // away.
            if (!val && license.GetStatus() == ELicenseStatus.EKeyInvalid)
            {
                bool bV2;
                // The four settings are saved because they are changed temporarily and must be
                // restored on both branches below.
                bV2 = license.ValidateOnServer;
                oldStoreKeyFolder = license.StoreKeysCommonDataFolder;
                oldStoreKeyFileName = license.StoreKeysCommonDataFilename;
                alg = license.EncryptionAlgorithm;
                // Server validation, the common-data folder and file name, and encryption are
                // switched off so ReadKeys reads keys stored under the other setup.
                license.ValidateOnServer = false;
                license.StoreKeysCommonDataFolder = string.Empty;
                license.StoreKeysCommonDataFilename = string.Empty;
                license.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                activationKey = string.Empty;
                computerKey = string.Empty;

                // ReadKeys runs with the altered settings, so any keys it finds come from that
                // alternate storage, not from the current one.
                license.ReadKeys(ref activationKey, ref computerKey);
                // EmailValidator.IsBlank decides whether a key was found. When none was, only the
                // settings are restored.
                if (!EmailValidator.IsBlank(activationKey))
                {
                    // Set before DeactivateLicense, which releases using the ActivationKey
                    // property.
                    ActivationKey = activationKey;

                    // Released under Environment.MachineName as the computer ID, not
                    // GetComputerID, and without removing the install ID. Stored keys are deleted
                    // only when the release succeeds.
                    if (DeactivateLicense(Environment.MachineName, false, out data) == true)
                        license.DeleteKeys();

                    // Settings are restored before ReactivateKey so the new keys are validated and
                    // stored with the current folder, file name and encryption.
                    license.ValidateOnServer = bV2;
                    license.StoreKeysCommonDataFolder = oldStoreKeyFolder;
                    license.StoreKeysCommonDataFilename = oldStoreKeyFileName;
                    license.EncryptionAlgorithm = alg;

                    // Reactivation uses the full cached computer ID, which strMsg reports on
                    // failure.
                    val = ReactivateKey(GetComputerID(), out strMsg);
                    if (val)
                    {
                        // Files move from CommonApplicationData\<ProductName> to
                        // CommonApplicationData\<GUID>\<user name>.
                        string commonFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                        string folder = Path.Combine(commonFolder, license.ProductName);
                        string newFolder = Path.Combine(commonFolder, license.GUID);
                        newFolder = Path.Combine(newFolder, Holder212.GetUserName());

                        // The first two files have the flag set, so their copies are rewritten
                        // through Decrypt; the other four are copied byte for byte.
                        MigrateKeys(folder, newFolder, StringTable.GetResourceString(22801), license.GUID + StringTable.GetResourceString(23035), true);
                        MigrateKeys(folder, newFolder, StringTable.GetResourceString(20663), license.GUID + StringTable.GetResourceString(20628), true);
                        MigrateKeys(folder, newFolder, StringTable.GetResourceString(22389), license.GUID + StringTable.GetResourceString(22805), false);
                        MigrateKeys(folder, newFolder, StringTable.GetResourceString(18318), license.GUID + StringTable.GetResourceString(18006), false);
                        MigrateKeys(folder, newFolder, StringTable.GetResourceString(17992), license.GUID + StringTable.GetResourceString(17719), false);
                        MigrateKeys(folder, newFolder, StringTable.GetResourceString(23003), license.GUID + StringTable.GetResourceString(24374), false);
                    }
                }
                else
                {
                    // No key was found, so the settings are put back unchanged.
                    license.ValidateOnServer = bV2;
                    license.StoreKeysCommonDataFolder = oldStoreKeyFolder;
                    license.StoreKeysCommonDataFilename = oldStoreKeyFileName;
                    license.EncryptionAlgorithm = alg;
                }
            }
            return val;
        }

        /// <summary>
        /// Copies one file from the legacy folder to the new folder. When `encrypt` is true it
        /// replaces the copy's content with the Decrypt result using the communication key and
        /// salt. Failures of any step are swallowed.
        /// </summary>
        private void MigrateKeys(string legacyFolder, string newFolder, string legacyFileName, string newFileName, bool encrypt)
        {
            string encryptedValue = String.Empty;
            string decryptedValue = String.Empty;

            // Both paths are built with Path.Combine, so the file names are taken relative to the
            // given folders.
            string newFile = Path.Combine(newFolder, newFileName);
            string legacyFile = Path.Combine(legacyFolder, legacyFileName);


            try
            {
                // A missing legacy file is skipped silently.
                if (File.Exists(legacyFile))
                {
                    // File.Copy without the overwrite argument throws if the target exists, and it
                    // also throws when the new folder does not exist. Both are caught below, so an
                    // existing target keeps its content.
                    File.Copy(legacyFile, newFile);

                    if (encrypt)
                    {
                        encryptedValue = File.ReadAllText(newFile);
                        // Uses the key and salt of the main license's WebServiceUtils, so this
                        // must run after initialization has set CommunicationEncryptionKey.
                        decryptedValue = license.WebServiceUtils.Decrypt(encryptedValue, license.WebServiceUtils.CommunicationEncryptionKey, InstanceHolder114.GetEncryptionSalt());
                        File.WriteAllText(newFile, decryptedValue);
                    }
                }
            }
            catch
            {
                // Logging is skipped here. This is a one time use method and if it doesnt work it's not critical
            }
        }

        /// <summary>
        /// Validates the license for a terminal server or citrix installation
        /// </summary>
        /// <param name="returnMsg"></param>
        /// <returns></returns>
        public bool ValidateLicenseAtStartup(string computerID, ELicenseBinding licenseBinding, ref bool needsActivation, ref string returnMsg)
        {
            // Returns true only if local validation passes, any server check passes or
            // reactivation succeeds, and the downloaded license file verifies when that option is
            // on.
            bool isValid;
            bool licenseChanged;
            returnMsg = string.Empty;
            string activationKey, computerKey;

            // Every status flag is reset here so nothing from an earlier run survives, including
            // runs from the timer.
            needsActivation = false;
            m_bIsEvaluation = false;
            m_bIsSubscription = false;
            m_bLicenseExpired = false;
            m_bWrongProductVersion = false;
            m_bNoLicenseKeyFound = false;
            m_nLicenseRemainingDays = -1;                       // Assume no temporary license
            activationKey = string.Empty;
            computerKey = string.Empty;
            licenseChanged = false;

            // Reads stored keys into locals first so that a missing stored key does not erase one
            // already set in memory through the ActivationKey or ComputerKey properties.
            LoadActivationAndComputerKeys(ref activationKey, ref computerKey);
            QlmLicense.LogEvent((int)QLM_LOG_TYPE.EVENTLOG_INFORMATION_TYPE, 30, THIS_FILE, "ValidateLicenseAtStartup | " + string.Format("ActivationKey [{0}], ComputerKey [{1}]", MaskKey(activationKey), MaskKey(computerKey)));

            // Stored values win over in-memory ones only when they are non-empty.
            if (!string.IsNullOrEmpty(activationKey))
                m_strActivationKey = activationKey;

            if (!string.IsNullOrEmpty(computerKey))
                m_strComputerKey = computerKey;

            // Turns a null activation key into an empty one when both keys are empty, so the next
            // test treats both cases the same.
            if (string.IsNullOrEmpty(m_strActivationKey) && string.IsNullOrEmpty(m_strComputerKey))
                m_strActivationKey = string.Empty;

            // A computer key alone is not enough here: without an activation key the method
            // reports no key found, even though ValidateLicense could accept a computer key.
            if (string.IsNullOrEmpty(m_strActivationKey))
            {
                returnMsg = QlmLicenseLib.Resources.LocalizedString66;
                NoLicenseKeyFound = true;
                return false;
            }

            // Second log entry shows the effective keys after the merge, masked by MaskKey.
            QlmLicense.LogEvent((int)QLM_LOG_TYPE.EVENTLOG_INFORMATION_TYPE, 35, THIS_FILE, "ValidateLicenseAtStartup | " + string.Format("ActivationKey [{0}], ComputerKey [{1}]", MaskKey(m_strActivationKey), MaskKey(m_strComputerKey)));
            // ValidateLicense sets m_bWrongProductVersion and m_bLicenseExpired, which the
            // reactivation test below reads.
            isValid = ValidateLicense(m_strActivationKey, m_strComputerKey, ref computerID, licenseBinding, ref needsActivation, ref returnMsg);

            // The server is asked only after local validation succeeds and when ValidateOnServer
            // is enabled at this point.
            if ((isValid == true) && (license.ValidateOnServer == true))
            {
                serverLicenseInfo = new LicenseInfo();
                // Overwrites both the serverLicenseInfo field and
                // m_serverErrorCode/m_serverErrorMessage, which AddLicense later checks.
                bool isValidOnServer = license.ValidateLicenseOnServerEx2(string.Empty, m_strActivationKey, m_strComputerKey, computerID, Environment.MachineName, false, ref serverLicenseInfo, out m_serverErrorCode, out m_serverErrorMessage);
                if (!isValidOnServer)
                {
                    // A computer key mismatch is the one server failure that gets a reactivation
                    // attempt. If it succeeds the method returns true at once, skipping the
                    // license file check.
                    if (m_serverErrorCode == EServerErrorCode.License_ComputerKeyMismatch)
                    {
                        if (ReactivateKey(computerID, out returnMsg) == true)
                            return true;
                    }

                    // Any other server failure, or a failed reactivation, returns the server's
                    // message rather than the reactivation message.
                    returnMsg = m_serverErrorMessage;
                    return false;
                }

                // If a change is detected in the license, it should be reactivated
                if (m_serverErrorCode == EServerErrorCode.License_NoError)
                {
                    // Any of a new expiry date, new features or a floating seat count other than
                    // -1 marks the license as changed.
                    licenseChanged = (serverLicenseInfo.NewExpiryDate != DateTime.MinValue || !string.IsNullOrEmpty(serverLicenseInfo.NewFeatures) || serverLicenseInfo.NewFloatingSeats != -1);
                }
            }

            // Expired, wrong-version and changed licenses are all sent to reactivation here.
            if (m_bWrongProductVersion || LicenseExpired || licenseChanged)
            {
                // A cloud license with no computer key is not reactivated; it is reported as
                // needing activation.
                if (string.IsNullOrEmpty(m_strComputerKey) && license.IsLicenseKeyACloudLicense(m_strActivationKey))
                {
                    isValid = false;
                    needsActivation = true;
                }
                else if (license.ValidateOnServer == true)
                {
                    // Reached only with server validation on; with it off, an expired or
                    // wrong-version license stays invalid with the message from ValidateLicense.
                    isValid = ReactivateKey(computerID, out returnMsg);
                }
            }

            // The license file check is the last gate and its message replaces returnMsg.
            if (isValid == true)
            {
                if (license.DownloadLicenseFile == true)
                {
                    isValid = VerifyLicenseFile(computerID, out returnMsg);
                }
            }
            return isValid;
        }

        /// <summary>
        /// Verifies the downloaded license file for the current keys. It fails on a null result or
        /// an Error status and succeeds on any other status.
        /// </summary>
        protected virtual bool VerifyLicenseFile(string computerID, out string errorMessage)
        {
            bool retVal = false;
            // This local hides the field of the same name, so the field is not changed here.
            ILicenseInfo serverLicenseInfo = null;
            errorMessage = string.Empty;

            // Uses the ActivationKey and ComputerKey properties, so callers must have set or
            // loaded them first.
            serverLicenseInfo = license.VerifyActivatedLicenseFile(ActivationKey, ComputerKey, computerID, out errorMessage);

            // A null result leaves the library's errorMessage output in place and returns false.
            if (serverLicenseInfo != null)
            {
                if (serverLicenseInfo.Status == ReturnStatus.Error)
                    errorMessage = serverLicenseInfo.ErrorMessage;
                else
                    retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Pings the QLM license server.
        /// </summary>
        /// <param name="timeout"></param>
        /// <param name="response"></param>
        /// <param name="serverDate"></param>
        /// <returns></returns>
        public bool Ping(int timeout, out string response, out DateTime serverDate)
        {
            serverDate = DateTime.MinValue;
            response = string.Empty;
            // The timeout is set on the shared license object, so it also applies to every later
            // request made through `license`.
            license.Timeout = timeout;
            if (!license.PingEx(string.Empty, out response, out serverDate))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates the license key on the server.
        /// </summary>
        /// <param name="computerID"></param>
        /// <param name="returnMsg"></param>
        /// <returns></returns>
        public bool ReactivateKey(string computerID, out string returnMsg)
        {
            string strResponse;
            string errorMessage;
            DateTime serverDate;
            bool needsActivation;
            bool retVal = false;
            string strComputerKey = string.Empty;

            returnMsg = string.Empty;
            strResponse = string.Empty;

            // The server is pinged first; if it is unreachable the method returns false with an
            // empty message and no reactivation is attempted.
            if (!license.PingEx(string.Empty, out strResponse, out serverDate))
            {
                return false;
            }

            // Cleared so the reactivation response does not mix with the ping response.
            strResponse = string.Empty;

            // Uses the default web service URL and the current activation key, under the computer
            // ID passed in rather than the cached one.
            license.ReactivateLicense(license.DefaultWebServiceUrl, ActivationKey, computerID, out strResponse);
            serverLicenseInfo = new LicenseInfo();
            errorMessage = string.Empty;

            // If parsing fails, m_serverErrorCode and m_serverErrorMessage keep their earlier
            // values.
            if (license.ParseResults(strResponse, ref serverLicenseInfo, ref errorMessage) == true)
            {
                strComputerKey = serverLicenseInfo.ComputerKey;

                m_serverErrorCode = serverLicenseInfo.ServerErrorCode;
                // The info message is used when the server reported no error message.
                m_serverErrorMessage = string.IsNullOrEmpty(serverLicenseInfo.ErrorMessage) ? serverLicenseInfo.InfoMessage : serverLicenseInfo.ErrorMessage;

                needsActivation = false;
                // The new computer key is validated locally with the user-defined binding before
                // anything is stored; the needsActivation value from this call is not used.
                retVal = ValidateLicense(m_strActivationKey, strComputerKey, ref computerID, ELicenseBinding.UserDefined, ref needsActivation, ref returnMsg);
                if (retVal == true)
                {
                    // Stored and copied into the field only after local validation passes.
                    // ValidateLicense may already have stored them when m_bMonitorType is true.
                    license.StoreKeys(m_strActivationKey, strComputerKey);
                    m_strComputerKey = strComputerKey;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Runs one library validation and returns the library status word as an int, changing
        /// computerID for bindings other than user-defined.
        /// </summary>
        private int ValidateLicenseKey(string licenseKey, ref string computerID, ELicenseBinding licenseBinding, out string returnMsg)
        {
            returnMsg = string.Empty;

            // The user-defined binding validates against the computer ID supplied by the caller.
            if (licenseBinding == ELicenseBinding.UserDefined)
            {
                returnMsg = license.ValidateLicenseEx(licenseKey, computerID);
            }
            else
            {
                // Other bindings let the library compute the machine identity. The ID it used is
                // written back through the ref parameter so callers log and reuse the same value.
                returnMsg = license.ValidateLicenseEx3(licenseKey, licenseBinding, false, false);
                computerID = license.GetComputerID(licenseBinding);
            }

            // The status comes from GetStatus after validation, not from the message returned
            // above.
            return (int)license.GetStatus();
        }

        /// <summary>
        /// If validation fails with bit 8 and previous public keys are configured, retries with
        /// each previous key. A key that only passes under an old public key is reported as status
        /// 32, which ValidateLicense treats as the wrong product version.
        /// </summary>
        private int ValidateLicenseKeyEx(string licenseKey, ref string computerID, ELicenseBinding licenseBinding, out string returnMsg)
        {
            returnMsg = string.Empty;

            int status = ValidateLicenseKey(licenseKey, ref computerID, licenseBinding, out returnMsg);
            // The retry loop runs only when bit 8 is set in the first status and
            // PreviousPublicKeys is non-empty.
            if (IsFeatureEnabled(status, 8) && !string.IsNullOrEmpty(license.PreviousPublicKeys))
            {
                // The string is split on ';' and empty entries are dropped, so a leading or
                // doubled ';' yields no blank key.
                string[] publicKeys = license.PreviousPublicKeys.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                // Saved so the current public key can be put back after the loop, whatever the
                // outcome.
                string publicKey = license.PublicKey;

                try
                {
                    foreach (string key in publicKeys)
                    {
                        // Changes the shared object's PublicKey for each attempt. Restoring it
                        // below matters because all later validation uses this property.
                        license.PublicKey = key;
                        ValidateLicenseKey(licenseKey, ref computerID, licenseBinding, out returnMsg);
                        status = (int)license.GetStatus();

                        // The first previous key whose status has none of bits 8, 16, 256 and 128
                        // ends the loop with status 32. If no key passes, the status from the last
                        // key tried is returned.
                        if (!IsFeatureEnabled(status, 8) && !IsFeatureEnabled(status, 16)
                            && !IsFeatureEnabled(status, 256) && !IsFeatureEnabled(status, 128))
                        {
                            status = 32;
                            break;
                        }
                    }
                }
                catch (Exception) { }

                // Runs after the catch, so the original public key comes back even if a retry
                // threw.
                license.PublicKey = publicKey;
            }

            return status;
        }

        /// <summary>
        /// Validates the license key (ActivationKey and ComputerKey should be set first).
        /// </summary>
        /// <param name="computerID"></param>
        /// <param name="licenseBinding"></param>
        /// <param name="needsActivation"></param>
        /// <param name="returnMsg"></param>
        /// <returns></returns>
        public virtual bool ValidateLicense(string activationKey, string computerKey, ref string computerID,
                                            ELicenseBinding licenseBinding, ref bool needsActivation, ref string returnMsg)
        {
            // Returns true only for a key whose status falls in the accepted branches below, is
            // not expired and is not an activation-type license. It also records the evaluation,
            // subscription, expiry and wrong-version flags for callers.
            bool isValid = false;

            needsActivation = false;
            m_bIsEvaluation = false;
            m_bIsSubscription = false;
            m_bLicenseExpired = false;
            m_nLicenseRemainingDays = -1;
            m_bWrongProductVersion = false;

            // The computer key is preferred; the activation key is used only when the computer key
            // is empty, and with neither the method returns false before any library call.
            string key = computerKey;
            if (string.IsNullOrEmpty(key))
            {
                key = activationKey;
                if (string.IsNullOrEmpty(key))
                    return false;
            }

            // Both keys are checked against m_pKeys, not only the one being validated.
            if (IsBlacklistedKey(activationKey, computerKey))
            {
                returnMsg = StringTable.GetResourceString(29665);
                return false;
            }

            // computerID may be replaced by the library's ID for non-user-defined bindings.
            int status = ValidateLicenseKeyEx(key, ref computerID, licenseBinding, out returnMsg);

            QlmLicense.LogEvent((int)QLM_LOG_TYPE.EVENTLOG_INFORMATION_TYPE, 40, THIS_FILE, string.Format(StringTable.GetResourceString(29781), MaskKey(key), computerID, status, returnMsg));

            // The branch order matters: the failure bits are tested first, then 32, then 4, then
            // 2, then 1024. Because IsFeatureEnabled(0, x) is true for any x, a zero status falls
            // into this first, invalid branch.
            if (IsFeatureEnabled(status, 8) || IsFeatureEnabled(status, 16) || IsFeatureEnabled(status, 256) || IsFeatureEnabled(status, 128))
            {
                isValid = false;
            }
            else if (IsFeatureEnabled(status, 32))
            {
                // Read by ValidateLicenseAtStartup, which can reactivate such a key.
                m_bWrongProductVersion = true;
                isValid = false;
            }
            else if (IsFeatureEnabled(status, 4))
            {
                // A key that is neither trial nor subscription leaves both flags false but can
                // still be valid.
                if (license.IsLicenseKeyATrialLicense(key) == true)
                {
                    m_bIsEvaluation = true;
                    m_bIsSubscription = false;
                }
                else if (license.IsLicenseKeyASubscriptionLicense(key) == true)
                {
                    m_bIsEvaluation = false;
                    m_bIsSubscription = true;
                }

                // Bit 64 on top of bit 4 marks the key expired and invalid.
                if (IsFeatureEnabled(status, 64))
                {
                    isValid = false;
                    m_bLicenseExpired = true;
                }
                else
                {
                    isValid = true;

                    // Copied only for keys on this bit-4 path; on the other branches
                    // m_nLicenseRemainingDays stays -1.
                    m_nLicenseRemainingDays = license.DaysLeft;
                }
            }
            else if (IsFeatureEnabled(status, 2))
            {
                // Bit 2 without bit 4 is valid, but no remaining days, evaluation or subscription
                // flags are recorded.
                isValid = true;
            }
            else if (IsFeatureEnabled(status, 1024))
            {
                // The library message is kept when present; otherwise a localized message is built
                // with the number of licenses.
                isValid = false;
                if (string.IsNullOrEmpty(returnMsg))
                    returnMsg = string.Format(QlmLicenseLib.Resources.LocalizedString67, StringTable.GetResourceString(29734), license.NumberOfLicenses);
            }

            // A locally valid key still has to pass the license type test before it counts.
            if (isValid)
            {
                // An activation-type license is reported as needing activation and not as valid,
                // so the caller must activate it to get a computer key.
                if (license.IsActivationLicense(license.LicenseType))
                {
                    needsActivation = true;  // This is an activation key
                    isValid = false;
                }
                else if (m_bMonitorType)
                {
                    // Writes both keys to the configured store only when construction asked for
                    // keys to be stored.
                    license.StoreKeys(activationKey, computerKey);
                }
            }

            return isValid;
        }

        /// <summary>
        /// Releases a user license (locks back the license).
        /// </summary>
        /// <param name="url"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool ReleaseLicense(string url, out string errorMsg)
        {
            // Releases the activation key for the cached computer ID on the given URL and removes
            // the analytics install. The result reflects only the parsed server response.
            bool retVal = false;
            ILicenseInfo licenseInfo = null;
            errorMsg = string.Empty;
            QlmAnalytics analyticsEx;

            try
            {
                string response = string.Empty;
                // Called for its side effect: it can overwrite m_strActivationKey with values from
                // the registry. The returned computer key is not used, and errorMsg collects
                // registry read problems.
                ReadComputerKeyFromRegistry(out errorMsg);
                // Without an activation key nothing is sent to the server.
                if (!string.IsNullOrEmpty(m_strActivationKey))
                {
                    license.ReleaseLicense(url, m_strActivationKey, GetComputerID(), out response);

                    licenseInfo = new LicenseInfo();
                    if (license.ParseResults(response, ref licenseInfo, ref errorMsg))
                        retVal = true;

                    string data = string.Empty;
                    // Install removal runs whether or not the release parsed successfully, and its
                    // error is appended to errorMsg.
                    analyticsEx = new QlmAnalytics(license);
                    m_strInstallID = GetInstallID(analyticsEx, out data);
                    if (!analyticsEx.RemoveInstall(m_strInstallID, out data))
                        errorMsg += data;
                }
                else if (string.IsNullOrEmpty(errorMsg))
                {
                    // Used only when the registry read produced no message of its own.
                    errorMsg = StringTable.GetResourceString(31306);
                }
            }
            catch (Exception ex)
            {
                // Replaces any earlier message with the exception text; retVal keeps whatever it
                // held.
                errorMsg = ex.Message;
            }

            return retVal;
        }

        /// <summary>
        /// Detects if the user has an Enterprise Edition key.
        /// </summary>
        /// <returns></returns>
        public bool IsEnterpriseEdition()
        {
            // Runs a full ValidateLicense(ref) first, so the feature bit is read only for a key
            // that validates.
            bool isEnterprise = false;
            string strErrorMsg = string.Empty;

            // The validation message is discarded; callers see only true or false.
            bool bIsValid = ValidateLicense(ref strErrorMsg);
            if (bIsValid == true)
            {
                isEnterprise = HasEnterpriseFeature();
            }

            return isEnterprise;
        }

        /// <summary>
        /// Detects if the user has a Docs Edition key.
        /// </summary>
        /// <returns></returns>
        public bool IsDocsEdition()
        {
            bool isDocs = false;
            string strErrorMsg = string.Empty;

            // Same pattern as IsEnterpriseEdition, testing feature set 0 bit 4 instead of bit 2.
            bool bIsValid = ValidateLicense(ref strErrorMsg);
            if (bIsValid == true)
            {
                isDocs = HasDocsFeature();
            }

            return isDocs;
        }

        /// <summary>
        /// Picks a key to validate, rejects blacklisted keys, then validates with the
        /// three-argument ValidateLicense under the cached computer ID. The key used stays
        /// available through ResolvedKey.
        /// </summary>
        public bool ValidateLicense(ref string errorMsg)
        {
            // An in-memory computer key is used as is; otherwise the registry is read, which may
            // also replace m_strActivationKey.
            if (string.IsNullOrEmpty(m_strComputerKey))
            {
                m_strResolvedKey = ReadComputerKeyFromRegistry(out errorMsg);
                if (string.IsNullOrEmpty(m_strResolvedKey))
                {
                    // When the registry has no computer key, the activation key (possibly just
                    // read from the registry) is used.
                    m_strResolvedKey = m_strActivationKey;
                    if (string.IsNullOrEmpty(m_strResolvedKey))
                    {
                        m_strResolvedKey = m_strComputerKey;
                    }
                    if (string.IsNullOrEmpty(m_strResolvedKey))
                    {
                        // No key from any source ends here with false and an error log entry.
                        QlmLicense.LogEvent((int)QLM_LOG_TYPE.EVENTLOG_ERROR_TYPE, 55, THIS_FILE, "Missed Call 1");
                        return false;
                    }
                }
            }
            else
            {
                // The registry is not read on this path, so m_strActivationKey keeps its current
                // value.
                m_strResolvedKey = m_strComputerKey;
            }

            string text;
            // Only the resolved key is checked; the activation key is not passed.
            if (IsBlacklistedKey(m_strResolvedKey, string.Empty))
            {
                errorMsg = string.Format(StringTable.GetResourceString(31052), m_strResolvedKey);
                QlmLicense.LogEvent((int)QLM_LOG_TYPE.EVENTLOG_ERROR_TYPE, 60, THIS_FILE, string.Format(StringTable.GetResourceString(31052), MaskKey(m_strResolvedKey)));
                return false;
            }

            text = string.Format(StringTable.GetResourceString(30999), MaskKey(m_strResolvedKey));
            QlmLicense.LogEvent((int)QLM_LOG_TYPE.EVENTLOG_INFORMATION_TYPE, 65, THIS_FILE, text);

            bool needsActivation;
            // This overload needs no computer key and stores nothing; its needsActivation output
            // is not used.
            bool flag = this.ValidateLicense(m_strResolvedKey, out needsActivation, ref errorMsg);
            if (!flag)
            {
                QlmLicense.LogEvent((int)QLM_LOG_TYPE.EVENTLOG_ERROR_TYPE, 70, THIS_FILE, errorMsg);
                return flag;
            }

            text = string.Format("License key {0} is valid and is being checked with the server per defined interval", MaskKey(m_strResolvedKey));
            QlmLicense.LogEvent((int)QLM_LOG_TYPE.EVENTLOG_INFORMATION_TYPE, 75, THIS_FILE, text);
            return flag;
        }

        /// <summary>
        /// Validates the license on the server.
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <param name="needsActivation"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool ValidateLicense(string licenseKey, out bool needsActivation, ref string errorMsg)
        {
            // Runs a single validation under the cached computer ID. Unlike the six-argument
            // overload, it treats 32 as a plain failure, reports 512 as needing activation, does
            // not retry old public keys, sets no flags and stores nothing.
            bool bIsValid = false;

            needsActivation = false;
            // errorMsg is replaced by the library's message, whatever the caller passed in.
            errorMsg = license.ValidateLicenseEx(licenseKey, GetComputerID());

            int status = (int)license.GetStatus();
            // A zero status matches this first branch too, so it gives false.
            if (IsFeatureEnabled(status, 8) || IsFeatureEnabled(status, 16) || IsFeatureEnabled(status, 32)
                || IsFeatureEnabled(status, 256) || IsFeatureEnabled(status, 128))
            {
                bIsValid = false;
            }
            else if (IsFeatureEnabled(status, 4))
            {
                // Bit 4 is valid unless bit 64 is also set.
                bIsValid = !IsFeatureEnabled(status, 64);
            }
            else if (IsFeatureEnabled(status, 512))
            {
                // Check if it's a license activation
                bIsValid = false;
                // Bit 512 is tested before bit 2, so a status with both is reported as needing
                // activation.
                needsActivation = true;
            }
            else if (IsFeatureEnabled(status, 2))
            {
                bIsValid = true;
            }

            return bIsValid;
        }

        /// <summary>
        /// These four helpers read feature set 0 with bits 1, 2, 4 and 8 from whatever key the
        /// library last validated.
        /// </summary>
        internal bool HasBaseFeature()
        {
            return license.IsFeatureEnabledEx(0, 1);
        }

        internal bool HasEnterpriseFeature()
        {
            return license.IsFeatureEnabledEx(0, 2);
        }

        internal bool HasDocsFeature()
        {
            return license.IsFeatureEnabledEx(0, 4);
        }

        internal bool HasExtraFeature()
        {
            return license.IsFeatureEnabledEx(0, 8);
        }

        /// <summary>
        /// Maps the lowest set bit of feature set 1 to a count: bit 1 gives 1, 2 gives 2, 4 gives
        /// 3, 8 gives 4, 16 gives 5. With bits 2 and 8 both set it returns 2, because the checks
        /// run in ascending order.
        /// </summary>
        public int GetMaxProducts()
        {
            if (license.IsFeatureEnabledEx(1, 1))
                return 1;

            if (license.IsFeatureEnabledEx(1, 2))
                return 2;

            if (license.IsFeatureEnabledEx(1, 4))
                return 3;

            if (license.IsFeatureEnabledEx(1, 8))
                return 4;

            if (license.IsFeatureEnabledEx(1, 16))
                return 5;

            // -1 means none of the five bits is set.
            return -1;
        }

        /// <summary>
        /// Empty until ValidateLicense(ref string) has run.
        /// </summary>
        internal string ResolvedKey
        {
            get
            {
                return m_strResolvedKey;
            }
        }

        /// <summary>
        /// Set by the six-argument ValidateLicense. The setter lets callers clear or force it
        /// before ValidateLicenseAtStartup reads it.
        /// </summary>
        public bool WrongProductVersion
        {
            get
            {
                return m_bWrongProductVersion;
            }
            set
            {
                m_bWrongProductVersion = value;
            }
        }

        /// <summary>
        /// True when either argument's bits are all contained in the other. For example nVal1 = 6
        /// and nVal2 = 4 give 6 &amp; 4 = 4, which equals nVal2, so true; nVal1 = 2 and nVal2 = 4
        /// give 0, so false.
        /// </summary>
        private bool IsFeatureEnabled(int nVal1, int nVal2)
        {
            // When nVal1 is 0, (0 & x) equals nVal1, so a zero status counts as having every bit.
            // Each branch chain in this class therefore sends 0 to its first branch.
            if ((nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hides a key in log text: "ABCDEFGH" becomes "ABCD****", a key of four characters or
        /// fewer becomes "****", and null or empty becomes an empty string.
        /// </summary>
        private static string MaskKey(string key)
        {
            if (string.IsNullOrEmpty(key))
                return string.Empty;

            return key.Length <= 4 ? "****" : key.Substring(0, 4) + "****";
        }

        /// <summary>
        /// Looks for a computer key under a legacy registry path, first in HKEY_CURRENT_USER and
        /// then HKEY_LOCAL_MACHINE. Along the way it overwrites m_strActivationKey with any
        /// activation value it finds.
        /// </summary>
        private string ReadLegacyComputerKeyFromRegistry(out string errorMsg)
        {
            string computerKey = string.Empty;
            errorMsg = string.Empty;
            string strRegPath = StringTable.GetResourceString(30937);
            bool found = false;

            // When Holder168.IsWindowsAuthentication returns false, the registry is not touched
            // and an empty key is returned with an empty message.
            if (!Holder168.IsWindowsAuthentication())
                return string.Empty;

            try
            {
                // OpenSubKey returns null for a missing path, so a missing key is skipped without
                // adding a message.
                RegistryKey hkey = Registry.CurrentUser.OpenSubKey(strRegPath);
                if (hkey != null)
                {
                    object tmpVal = hkey.GetValue(StringTable.GetResourceString(30886));
                    if (tmpVal != null)
                    {
                        computerKey = tmpVal.ToString();
                        found = !string.IsNullOrEmpty(computerKey);
                    }
                    else
                    {
                        errorMsg += StringTable.GetResourceString(32636);
                    }

                    // The activation value is read even when the computer key is missing, so it
                    // can change m_strActivationKey on its own.
                    tmpVal = hkey.GetValue(StringTable.GetResourceString(32591));
                    if (tmpVal != null)
                    {
                        m_strActivationKey = tmpVal.ToString();
                    }
                }
            }
            catch (Exception exc)
            {
                errorMsg += string.Format(StringTable.GetResourceString(32577), exc.Message);
            }

            // HKEY_LOCAL_MACHINE is read only when HKEY_CURRENT_USER produced no non-empty
            // computer key. Its activation value then replaces any value taken from
            // HKEY_CURRENT_USER.
            if (!found)
            {
                try
                {
                    RegistryKey hkey = Registry.LocalMachine.OpenSubKey(strRegPath);
                    if (hkey != null)
                    {
                        object tmpVal = hkey.GetValue(StringTable.GetResourceString(30886));
                        if (tmpVal != null)
                        {
                            computerKey = tmpVal.ToString();
                        }
                        else
                        {
                            errorMsg += StringTable.GetResourceString(32530);
                        }

                        // Unlike the HKEY_CURRENT_USER branch, the computer key found here is
                        // returned even if empty, since nothing is checked after it.
                        tmpVal = hkey.GetValue(StringTable.GetResourceString(32591));
                        if (tmpVal != null)
                        {
                            m_strActivationKey = tmpVal.ToString();
                        }
                    }
                }
                catch (Exception exc)
                {
                    errorMsg += string.Format(StringTable.GetResourceString(32577), exc.Message);
                }
            }

            // Error text accumulates across both hives rather than being replaced.
            return computerKey;
        }

        /// <summary>
        /// Reads the computer key from the current registry path, HKEY_CURRENT_USER first and then
        /// HKEY_LOCAL_MACHINE, and falls back to the legacy path. It may update m_strActivationKey
        /// from any of these locations.
        /// </summary>
        private string ReadComputerKeyFromRegistry(out string errorMsg)
        {
            string computerKey = string.Empty;
            errorMsg = string.Empty;
            string strRegPath = StringTable.GetResourceString(32294);
            bool found = false;

            // When Holder168.IsWindowsAuthentication returns false, neither the current nor the
            // legacy path is read.
            if (!Holder168.IsWindowsAuthentication())
                return string.Empty;

            try
            {
                // A missing subkey yields null and is skipped without a message.
                RegistryKey hkey = Registry.CurrentUser.OpenSubKey(strRegPath);
                if (hkey != null)
                {
                    object tmpVal = hkey.GetValue(StringTable.GetResourceString(32256));
                    if (tmpVal != null)
                    {
                        computerKey = tmpVal.ToString();
                        found = !string.IsNullOrEmpty(computerKey);
                    }
                    else
                    {
                        errorMsg += StringTable.GetResourceString(32455);
                    }

                    // Two activation value names are read in order; when both exist, the second
                    // one's value is the one left in m_strActivationKey.
                    tmpVal = hkey.GetValue(StringTable.GetResourceString(32084));
                    if (tmpVal != null)
                    {
                        m_strActivationKey = tmpVal.ToString();
                    }

                    // This second activation value name is read only from HKEY_CURRENT_USER; the
                    // HKEY_LOCAL_MACHINE branch reads just the first.
                    tmpVal = hkey.GetValue(StringTable.GetResourceString(32070));
                    if (tmpVal != null)
                    {
                        m_strActivationKey = tmpVal.ToString();
                    }
                }
            }
            catch (Exception exc)
            {
                errorMsg += string.Format(StringTable.GetResourceString(32058), exc.Message);
            }

            // HKEY_LOCAL_MACHINE is consulted only when HKEY_CURRENT_USER gave no non-empty
            // computer key.
            if (!found)
            {
                try
                {
                    RegistryKey hkey = Registry.LocalMachine.OpenSubKey(strRegPath);
                    if (hkey != null)
                    {
                        object tmpVal = hkey.GetValue(StringTable.GetResourceString(32256));
                        if (tmpVal != null)
                        {
                            computerKey = tmpVal.ToString();
                        }
                        else
                        {
                            errorMsg += StringTable.GetResourceString(32011);
                        }

                        tmpVal = hkey.GetValue(StringTable.GetResourceString(32084));
                        if (tmpVal != null)
                        {
                            m_strActivationKey = tmpVal.ToString();
                        }
                    }
                }
                catch (Exception exc)
                {
                    errorMsg += string.Format(StringTable.GetResourceString(32058), exc.Message);
                }
            }

            // The legacy lookup runs only when both hives gave nothing. Its error text is
            // discarded, but it can still replace m_strActivationKey.
            if (string.IsNullOrEmpty(computerKey))
            {
                string legacyErrorMsg = string.Empty;
                computerKey = ReadLegacyComputerKeyFromRegistry(out legacyErrorMsg);
            }

            return computerKey;
        }

        /// <summary>
        /// Returns a redirector URL from the registry (HKEY_CURRENT_USER, then HKEY_LOCAL_MACHINE)
        /// or the default, and caches the result for the process.
        /// </summary>
        private static string GetRedirectorUrl(string defaultValue, out string errorMsg)
        {
            errorMsg = string.Empty;
            // A cached non-empty URL short-circuits everything, so a different defaultValue on a
            // later call has no effect.
            if (!string.IsNullOrEmpty(s_redirectorUrl))
                return s_redirectorUrl;

            string url = string.Empty;
            string strRegPath = StringTable.GetResourceString(25742);
            // This early return gives the default without caching it, so the next call tries the
            // registry again.
            if (!Holder168.IsWindowsAuthentication())
                return defaultValue;

            try
            {
                // Read errors are appended to errorMsg and the lookup continues with the next
                // hive.
                RegistryKey hkey = Registry.CurrentUser.OpenSubKey(strRegPath);
                if (hkey != null)
                {
                    object tmpVal = hkey.GetValue(StringTable.GetResourceString(27496));
                    if (tmpVal != null)
                    {
                        url = tmpVal.ToString();
                    }
                }
            }
            catch (Exception exc)
            {
                errorMsg += string.Format(StringTable.GetResourceString(27482), exc.Message);
            }

            // HKEY_LOCAL_MACHINE is read only when HKEY_CURRENT_USER gave nothing.
            if (string.IsNullOrEmpty(url))
            {
                try
                {
                    RegistryKey hkey = Registry.LocalMachine.OpenSubKey(strRegPath);
                    if (hkey != null)
                    {
                        object tmpVal = hkey.GetValue(StringTable.GetResourceString(27496));
                        if (tmpVal != null)
                        {
                            url = tmpVal.ToString();
                        }
                    }
                }
                catch (Exception exc)
                {
                    errorMsg += string.Format(StringTable.GetResourceString(27482), exc.Message);
                }
            }

            // The default is cached too, so registry changes made after the first lookup are not
            // seen in this process.
            if (string.IsNullOrEmpty(url))
                s_redirectorUrl = defaultValue;
            else
                s_redirectorUrl = url;

            return s_redirectorUrl;
        }

        /// <summary>
        /// Returns true when either key, after removing a resource substring, equals an entry of
        /// m_pKeys ignoring case. Any exception, for example a null activationKey in Replace, gives
        /// false.
        /// </summary>
        private bool IsBlacklistedKey(string activationKey, string computerKey)
        {
            try
            {
                // The substring is removed before comparing, so a key that matches only once that
                // text is removed is still rejected.
                activationKey = activationKey.Replace(StringTable.GetResourceString(27587), "");
                if (!string.IsNullOrEmpty(computerKey))
                {
                    computerKey = computerKey.Replace(StringTable.GetResourceString(27587), "");
                }

                // Empty keys are skipped, so an empty computer key never matches.
                foreach (string invalidKey in m_pKeys)
                {
                    if (!string.IsNullOrEmpty(activationKey) && string.Compare(invalidKey, activationKey, true) == 0)
                        return true;

                    if (!string.IsNullOrEmpty(computerKey) && string.Compare(invalidKey, computerKey, true) == 0)
                        return true;
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Copies all proxy settings from the main license onto a secondary QlmLicense. The
        /// secondary object therefore uses whatever proxy configuration was set through this class,
        /// and `license` must be non-null.
        /// </summary>
        private void ConnectionSettings(QlmLicense lic)
        {
            lic.ProxyDomain = license.ProxyDomain;
            lic.ProxyHost = license.ProxyHost;
            lic.ProxyPassword = license.ProxyPassword;
            lic.ProxyPort = license.ProxyPort;
            lic.ProxyUser = license.ProxyUser;
            lic.UseProxyServer = license.UseProxyServer;
            lic.UseProxyHost = license.UseProxyHost;
        }

        #region Portal License

        /// <summary>
        /// Validates the Affiliates Portal license.
        /// </summary>
        /// <param name="portalLicenseKey"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool ValidateAffiliatesPortalLicense(string portalLicenseKey, out string errorMsg)
        {
            // Validates a key against product 10 on a throwaway QlmLicense. Bit 512 counts as
            // valid here, unlike in ValidateLicense. Any exception returns false with errorMsg
            // possibly empty.
            bool retVal = false;
            errorMsg = string.Empty;

            try
            {
                // A new object per call, so the main license's product, keys and public key are
                // left unchanged.
                QlmLicense portalLic = new QlmLicense(false);
                ConnectionSettings(portalLic);
                portalLic.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                portalLic.Version = m_strVersion;
                portalLic.DefineProduct(10, StringTable.GetResourceString(102496), QLM_TORBEREL_MAJOR_VERSION, QLM_TORBEREL_MINOR_VERSION, "", StringTable.GetResourceString(102445));
                portalLic.PublicKey = StringTable.GetResourceString(102406);
                portalLic.BackwardCompatible = false;
                portalLic.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                portalLic.CommunicationEncryptionKey = m_strCommThreadPublicKey;
                portalLic.DefaultWebServiceUrl = StringTable.GetResourceString(26877);
                portalLic.IsForwardCompatible = true;
                portalLic.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                portalLic.PublishAnalytics = false;
                portalLic.ApplicationVersion = GetApplicationVersion();

                // Validated under the cached computer ID, not a caller-supplied one.
                errorMsg = portalLic.ValidateLicenseEx2(portalLicenseKey, GetComputerID(), true, true);
                int status = (int)portalLic.GetStatus();

                // Bit 32 is a failure here, grouped with the other failure bits.
                if (IsFeatureEnabled(status, 8) || IsFeatureEnabled(status, 16) || IsFeatureEnabled(status, 32)
                    || IsFeatureEnabled(status, 256) || IsFeatureEnabled(status, 128))
                {
                    retVal = false;
                }
                else if (IsFeatureEnabled(status, 4))
                {
                    retVal = !IsFeatureEnabled(status, 64);
                }
                else if (IsFeatureEnabled(status, 512))
                {
                    // Bit 512 is treated as valid without any activation step.
                    retVal = true;
                }
                else if (IsFeatureEnabled(status, 2))
                {
                    retVal = true;
                }
            }
            catch
            {
            }

            return retVal;
        }

        /// <summary>
        /// Validates the QLM Portal license.
        /// </summary>
        /// <param name="portalActivationKey"></param> 
        /// <param name="portalComputerKey"></param> 
        /// <param name="computerID"></param> 
        /// <param name="allowOlderRelease"></param> 
        /// <param name="requiresActivation"></param> 
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool ValidatePortalLicense(string portalActivationKey, string portalComputerKey, string computerID, bool allowOlderRelease,
                                                        out bool requiresActivation, out string errorMsg)
        {
            // The current portal product (11) is tried first with its own resource public key,
            // name and GUID.
            if (ValidatePortalLicense(11, StringTable.GetResourceString(102565), StringTable.GetResourceString(102537),
                                                            StringTable.GetResourceString(104300), portalActivationKey, portalComputerKey, computerID, out requiresActivation,
                                                            out errorMsg) == true)
            {
                return true;
            }

            // Product 10 is tried only when older releases are allowed and product 11 failed.
            if (allowOlderRelease == true)
            {
                if (ValidatePortalLicense(10, StringTable.GetResourceString(104261), StringTable.GetResourceString(104244),
                        StringTable.GetResourceString(104204), portalActivationKey, portalComputerKey, computerID,
                                                                                    out requiresActivation, out errorMsg) == true)
                {
                    // A successful older-release validation clears the activation request and
                    // message, even if the product 10 check set them.
                    requiresActivation = false;
                    errorMsg = string.Empty;
                    return true;
                }
            }

            // When both attempts fail, the outputs are those of the last attempt made.
            return false;
        }

        /// <summary>
        /// Gets a specific property from the product configuration settings.
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        public IQlmProductProperty GetProductProperty(string activationKey, string category, string property)
        {
            // Returns one product property for the key, or null when the key is empty, nothing
            // comes back or anything throws.
            string response;
            IQlmProductProperty retVal = null;

            if (!string.IsNullOrEmpty(activationKey))
            {
                try
                {
                    // This object defines no product and gets only connection, version,
                    // communication key and URL before the properties request.
                    QlmLicense lic = new QlmLicense(false);

                    ConnectionSettings(lic);

                    lic.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                    lic.Version = m_strVersion;
                    lic.CommunicationEncryptionKey = m_strCommThreadPublicKey;
                    lic.DefaultWebServiceUrl = StringTable.GetResourceString(106437);

                    // An empty service URL argument is passed, so the request goes to the
                    // DefaultWebServiceUrl set just above.
                    string properties = lic.GetProductProperties(string.Empty, activationKey, out response);
                    if (!string.IsNullOrEmpty(properties))
                    {
                        QlmProductProperties prop = new QlmProductProperties();
                        // Deserializes the returned string and looks up the property by category
                        // and name; GetProperty's result, possibly null, is returned as is.
                        prop.Deserialize(properties);
                        retVal = prop.GetProperty(category, property);
                    }
                }
                catch
                {
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gets an integer property.
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="category"></param>
        /// <param name="property"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public int GetIntProductProperty(string activationKey, string category, string property, int defaultValue)
        {
            // The default is returned when the property is missing or its value cannot be cast.
            int retValue = defaultValue;
            IQlmProductProperty val = GetProductProperty(activationKey, category, property);
            if (val != null)
            {
                try
                {
                    // Unboxing needs a boxed int exactly, so a boxed long or a string such as "5"
                    // throws InvalidCastException and the default is returned.
                    return (int)val.PropValue;
                }
                catch
                {
                }
            }

            return retValue;
        }

        /// <summary>
        /// Validates the Portal license (check if it supports older version).
        /// </summary>
        /// <param name="productID"></param>
        /// <param name="publicKey"></param>
        /// <param name="productName"></param>
        /// <param name="guid"></param>
        /// <param name="portalActivationKey"></param>
        /// <param name="portalComputerKey"></param>
        /// <param name="computerID"></param>
        /// <param name="requiresActivation"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool ValidatePortalLicense(int productID, string publicKey, string productName, string guid, string portalActivationKey,
                                            string portalComputerKey, string computerID,
                                            out bool requiresActivation, out string errorMsg)
        {
            // Validates a portal key for the given product on a throwaway QlmLicense, then, for
            // keys accepted locally, asks the server. requiresActivation reports expiry,
            // activation-type keys, computer key mismatch or server-side changes.
            bool retVal = false;
            bool validateOnServer;
            errorMsg = string.Empty;
            requiresActivation = false;
            validateOnServer = false;

            try
            {
                // A fresh object each call, so repeated validation of different products does not
                // share state, apart from m_serverErrorCode and m_serverErrorMessage.
                QlmLicense portalLic = new QlmLicense(false);

                ConnectionSettings(portalLic);

                portalLic.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                portalLic.Version = m_strVersion;
                portalLic.DefineProduct(productID, productName, QLM_TORBEREL_MAJOR_VERSION, QLM_TORBEREL_MINOR_VERSION, "", guid);
                portalLic.PublicKey = publicKey;
                portalLic.BackwardCompatible = false;
                portalLic.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                portalLic.CommunicationEncryptionKey = m_strCommThreadPublicKey;
                portalLic.DefaultWebServiceUrl = StringTable.GetResourceString(105986);
                portalLic.IsForwardCompatible = true;
                portalLic.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                portalLic.PublishAnalytics = false;
                portalLic.ValidateOnServer = true;
                portalLic.ApplicationVersion = GetApplicationVersion();

                // The computer key is used when present, otherwise the activation key.
                string lookupKey = portalComputerKey;
                if (string.IsNullOrEmpty(portalComputerKey))
                {
                    lookupKey = portalActivationKey;
                }

                // errorMsg holds the local validation message until a server failure replaces it.
                errorMsg = portalLic.ValidateLicenseEx2(lookupKey, computerID, true, true);
                int status = (int)portalLic.GetStatus();

                // Failure bits come first. Bit 32 is checked later, after bit 4, so a status with
                // both 4 and 32 follows the bit-4 path.
                if (IsFeatureEnabled(status, 8) || IsFeatureEnabled(status, 16) || IsFeatureEnabled(status, 256) || IsFeatureEnabled(status, 128))
                {
                    retVal = false;
                }
                else if (IsFeatureEnabled(status, 4))
                {
                    // An expired key is still accepted for 24 hours after its expiry date, but
                    // activation is always requested.
                    if (IsFeatureEnabled(status, 64))
                    {
                        // For example an expiry date 10 hours before now gives 10 TotalHours,
                        // under 24, so true; 30 hours gives false. An expiry date in the future
                        // gives a negative span and true.
                        TimeSpan hoursElapsed = DateTime.UtcNow - portalLic.ExpiryDate;

                        if (hoursElapsed.TotalHours < 24)
                        {
                            retVal = true;
                        }
                        else
                        {
                            retVal = false;
                        }

                        // Requested whether or not the grace period applied.
                        requiresActivation = true;
                    }
                    else
                    {
                        retVal = true;
                        validateOnServer = true;
                        // A valid key that is also an activation key is accepted but flagged for
                        // activation, and it still gets the server check.
                        if (IsFeatureEnabled(status, 512))
                            requiresActivation = true;
                    }
                }
                else if (IsFeatureEnabled(status, 32))
                {
                    // Bit 32 fails and requests activation without a server check.
                    retVal = false;
                    requiresActivation = true;
                }
                else if (IsFeatureEnabled(status, 512))
                {
                    // Bit 512 without bit 4 is accepted and flagged for activation, without a
                    // server check.
                    retVal = true;
                    requiresActivation = true;
                }
                else if (IsFeatureEnabled(status, 2))
                {
                    retVal = true;
                    validateOnServer = true;
                }

                // Only the bit-4 non-expired and bit-2 paths set this flag, so the other branches
                // return without contacting the server.
                if (validateOnServer)
                {
                    ILicenseInfo serverLicenseInfo = new LicenseInfo();

                    portalLic.ValidateOnServer = true;
                    // Writes the shared m_serverErrorCode and m_serverErrorMessage fields, which
                    // AddLicense and AnalyticsUpdateLastAccessedDate later read.
                    if (portalLic.ValidateLicenseOnServerEx2(string.Empty, portalActivationKey, portalComputerKey, computerID,
                        Environment.MachineName, false, ref serverLicenseInfo,
                        out m_serverErrorCode, out m_serverErrorMessage) == false)
                    {
                        // Only these two server codes request activation; other server failures
                        // just make the result false.
                        if (m_serverErrorCode == EServerErrorCode.License_ComputerKeyMismatch ||
                            m_serverErrorCode == EServerErrorCode.License_NotActivatedOnServer)
                        {
                            requiresActivation = true;
                        }

                        errorMsg = m_serverErrorMessage;
                        retVal = false;
                    }

                    // If a change is detected in the license, it should be reactivated
                    if (m_serverErrorCode == EServerErrorCode.License_NoError && !requiresActivation)
                    {
                        // Runs only when activation is not already requested, so an earlier reason
                        // is never cleared by this test.
                        requiresActivation = (serverLicenseInfo.NewExpiryDate != DateTime.MinValue || !string.IsNullOrEmpty(serverLicenseInfo.NewFeatures)
                                                || serverLicenseInfo.NewFloatingSeats != -1);
                    }
                }
            }
            catch
            {
            }

            return retVal;
        }

        /// <summary>
        /// Activates the QLM Portal license.
        /// </summary>
        /// <param name="portalLicenseKey"></param> 
        /// <param name="computerID"></param> 
        /// <param name="computerName"></param> 
        /// <param name="licenseInfo"></param>
        /// <returns></returns>
        public bool ActivatePortalLicense(string portalLicenseKey, string computerID, string computerName, ref ILicenseInfo licenseInfo)
        {
            // Activates a portal key for product 11 on a throwaway object and parses the response
            // into the caller's licenseInfo. Any exception returns false.
            bool retVal = false;

            try
            {
                // Proxy settings are copied before the connection log line, so the log shows the
                // values actually used.
                QlmLicense portalLic = new QlmLicense(false);
                ConnectionSettings(portalLic);
                portalLic.Version = m_strVersion;
                QlmLicense.LogEvent((int)QLM_LOG_TYPE.EVENTLOG_INFORMATION_TYPE, 45, THIS_FILE, string.Format("ActivatePortalLicense: Connection Parameters. UseProxy: {0}, UseProxyHost: {1}, ProxyHost: {2}", portalLic.UseProxyServer, portalLic.UseProxyHost, portalLic.ProxyHost));
                portalLic.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;

                portalLic.DefineProduct(11, "Quick License Manager Portal", QLM_TORBEREL_MAJOR_VERSION, QLM_TORBEREL_MINOR_VERSION, "", "{3550514e-4d4e-4c49-8c75-000b8387ee3d}");
                portalLic.PublicKey = "jRznsKU1id8pvQ==";
                portalLic.BackwardCompatible = false;
                portalLic.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                portalLic.CommunicationEncryptionKey = m_strCommThreadPublicKey;
                portalLic.DefaultWebServiceUrl = DefaultQlmLicenseServerUrl;

                portalLic.IsForwardCompatible = true;
                portalLic.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                portalLic.PublishAnalytics = false;

                portalLic.ApplicationVersion = GetApplicationVersion();

                String result = string.Empty;
                QlmHardware lHardware = new QlmHardware();
                // A virtual machine is reported as a cloud server, anything else as a workstation.
                EComputerType compType = lHardware.RunningOnVM() ? EComputerType.eCloudServer : EComputerType.eWorkstation;

                // The activation sends the object's Version, which was set to m_strVersion above.
                portalLic.ActivateLicenseForUserEx3(string.Empty, portalLicenseKey, string.Empty, computerID, computerName,
                                                                            portalLic.Version, string.Empty, string.Empty, compType, true, false, out result);

                string errorMessage = string.Empty;

                // licenseInfo is filled by ref even when parsing fails; the parse error text stays
                // in a local and is not returned.
                if (portalLic.ParseResults(result, ref licenseInfo, ref errorMessage))
                    retVal = true;
            }
            catch
            {
            }

            return retVal;
        }

        /// <summary>
        /// Activates a key for a caller-described product and returns the computer key from the
        /// server. computerKey stays empty on any failure.
        /// </summary>
        public bool ActivateExtensionLicense(string licenseKey, int productID, int majorVersion, int minorVersion, string publicKey, string computerID, string computerName, out string computerKey, out string errorMsg)
        {
            bool retVal = false;
            errorMsg = string.Empty;
            computerKey = string.Empty;
            ILicenseInfo licenseInfo = null;

            try
            {
                QlmLicense qlm = new QlmLicense(false);

                ConnectionSettings(qlm);

                qlm.Version = m_strVersion;
                QlmLicense.LogEvent((int)QLM_LOG_TYPE.EVENTLOG_INFORMATION_TYPE, 45, StringTable.GetResourceString(99556), string.Format(StringTable.GetResourceString(99543), qlm.UseProxyServer, qlm.UseProxyHost, qlm.ProxyHost));

                qlm.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;

                // The product is defined with empty text for both the fourth and the GUID
                // arguments.
                qlm.DefineProduct(productID, "Quick License Manager", majorVersion, minorVersion, "", "");
                
                qlm.PublicKey = publicKey;
                qlm.BackwardCompatible = false;
                qlm.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                qlm.CommunicationEncryptionKey = m_strCommThreadPublicKey;
                qlm.DefaultWebServiceUrl = StringTable.GetResourceString(99377);

                qlm.IsForwardCompatible = true;
                qlm.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                qlm.PublishAnalytics = false;

                String result = string.Empty;
                QlmHardware lHardware = new QlmHardware();

                EComputerType compType = lHardware.RunningOnVM() ? EComputerType.eCloudServer : EComputerType.eWorkstation;

                qlm.ActivateLicenseForUserEx3(string.Empty, licenseKey, string.Empty, computerID, computerName,
                                                                            qlm.Version, string.Empty, string.Empty, compType, true, false, out result);
                licenseInfo = new LicenseInfo();
                // ParseResults writes its message into errorMsg; the computer key is copied only
                // on success.
                if (qlm.ParseResults(result, ref licenseInfo, ref errorMsg))
                {
                    computerKey = licenseInfo.ComputerKey;
                    retVal = true;

                }
            }
            catch
            {
            }

            return retVal;
        }

        /// <summary>
        /// Validates an extension key locally, then as needed on the server and through
        /// reactivation. It returns the configured QlmLicense through _license, which is null when
        /// no key is given or the constructor throws.
        /// </summary>
        public bool ValidateExtensionLicense(string activationKey, string computerKey, string computerID,
                                             int productID, int majorVersion, int minorVersion, string publicKey,
                                             out ILicenseInfo licenseInfo, out QlmLicense _license)
        {
            // Starts true, so a status that matches none of the branches below and needs no server
            // work returns true.
            bool retVal = true;
            string errorMessage = string.Empty;
            licenseInfo = new QlmLicenseLib.LicenseInfo();
            _license = null;

            // With neither key given, the method returns false before any object is built and
            // reports the product and version in licenseInfo.ErrorMessage.
            if (((string.IsNullOrEmpty(activationKey)) && (string.IsNullOrEmpty(computerKey))))
            {
                errorMessage = string.Format("No license key was specified for the QLM Extension ({0}:{1}{2})", productID, majorVersion, minorVersion);
                licenseInfo.ErrorMessage = errorMessage;
                return false;
            }

            // Filled in before validation so callers see the keys in licenseInfo even if a later
            // step throws.
            licenseInfo.ActivationKey = activationKey;
            licenseInfo.ComputerKey = computerKey;

            bool serverLookupRequired = false;
            bool needsActivation = false;

            try
            {
                // Assigned to the out parameter directly, so the caller gets this object even when
                // a later step throws.
                _license = new QlmLicense(false);
                _license.Version = m_strVersion;
                ConnectionSettings(_license);
                QlmLicense.LogEvent((int)QLM_LOG_TYPE.EVENTLOG_INFORMATION_TYPE, 85, THIS_FILE, string.Format("ValidateExtensionLicense: Connection Parameters. UseProxy: {0}, UseProxyHost: {1}, ProxyHost: {2}", _license.UseProxyServer, _license.UseProxyHost, _license.ProxyHost));

                _license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;

                _license.DefineProduct(productID, "QLM Extension", majorVersion, minorVersion, "", "");
                _license.PublicKey = publicKey;
                _license.BackwardCompatible = false;
                _license.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                _license.CommunicationEncryptionKey = m_strCommThreadPublicKey;
                _license.DefaultWebServiceUrl = DefaultQlmLicenseServerUrl;

                _license.IsForwardCompatible = true;
                _license.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                _license.PublishAnalytics = false;

                _license.ValidateOnServer = true;
                // 12 * 60 = 720 hours, the same 30-day interval as the main license.
                _license.MaxServerSideValidationFrequency = 12 * 60;    // In hours

                string response = string.Empty;
                QlmHardware lHardware = new QlmHardware();

                lHardware.RunningOnVM();

                // The computer key is used when present, otherwise the activation key.
                string lookupKey = computerKey;
                if (string.IsNullOrEmpty(lookupKey))
                {
                    lookupKey = activationKey;
                }
                errorMessage = _license.ValidateLicenseEx2(lookupKey, computerID, true, true);
                int status = (int)_license.GetStatus();

                // The local results are copied before any server call; a later ParseResults may
                // overwrite these fields.
                licenseInfo.LicenseStatus = status;
                licenseInfo.ExpiryDate = _license.ExpiryDate;
                licenseInfo.Duration = _license.Duration;
                licenseInfo.ErrorMessage = errorMessage;

                // Computed once and used on several branches below.
                bool isLicenseActivationKey = IsFeatureEnabled(status, 512);

                // Failure bits leave retVal false with no server work.
                if ((((IsFeatureEnabled(status, 8) || IsFeatureEnabled(status, 16)) || IsFeatureEnabled(status, 256)) || IsFeatureEnabled(status, 128)))
                {
                    retVal = false;
                }
                else if (IsFeatureEnabled(status, 4))
                {
                    // An expired key passes only within 24 hours of its expiry date and is then
                    // reactivated, which may replace this result.
                    if (IsFeatureEnabled(status, 64))
                    {
                        TimeSpan hoursElapsed = DateTime.UtcNow - _license.ExpiryDate;

                        if (hoursElapsed.TotalHours < 24)
                        {
                            retVal = true;
                        }
                        else
                        {
                            retVal = false;
                        }
                        // Reactivation decides the final outcome for expired keys.
                        serverLookupRequired = true;
                    }
                    else
                    {
                        // A non-expired activation key goes straight to reactivation; otherwise
                        // the key is only checked on the server.
                        if (isLicenseActivationKey == true)
                        {
                            serverLookupRequired = true;
                        }
                        else
                        {
                            // Here needsActivation means "check on the server", not "ask the user
                            // to activate".
                            needsActivation = true;
                        }
                    }
                }
                else if (IsFeatureEnabled(status, 32))
                {
                    // Bit 32 goes through both the server check and reactivation.
                    retVal = false;
                    needsActivation = true;
                    serverLookupRequired = true;
                }
                else if (isLicenseActivationKey == true)
                {
                    // An activation key without bit 4 fails unless reactivation succeeds.
                    retVal = false;
                    serverLookupRequired = true;
                }
                else if (IsFeatureEnabled(status, 2))
                {
                    // Bit 2 is accepted pending the server check.
                    needsActivation = true;
                }


                // The server check writes the shared m_serverErrorCode and m_serverErrorMessage
                // fields.
                if (needsActivation)
                {
                    ILicenseInfo info = new LicenseInfo();

                    // Uses the keys as given, not lookupKey, together with the machine name.
                    if (_license.ValidateLicenseOnServerEx2(string.Empty, activationKey, computerKey, computerID, System.Environment.MachineName, false, ref info, out m_serverErrorCode, out m_serverErrorMessage) == false)
                    {
                        // Only a computer key mismatch leads to reactivation; other server
                        // failures stay false.
                        if (m_serverErrorCode == EServerErrorCode.License_ComputerKeyMismatch)
                        {
                            serverLookupRequired = true;
                        }

                        // Server failure details are copied into licenseInfo for the caller.
                        licenseInfo.ServerErrorCode = m_serverErrorCode;
                        licenseInfo.ErrorMessage = m_serverErrorMessage;
                        errorMessage = m_serverErrorMessage;
                        retVal = false;
                    }

                    // If a change is detected in the license, it should be reactivated
                    if (m_serverErrorCode == EServerErrorCode.License_NoError)
                    {

                        // Uses |=, so a reactivation already requested stays requested.
                        serverLookupRequired |= (info.NewExpiryDate != DateTime.MinValue ||
                                                            !string.IsNullOrEmpty(info.NewFeatures) || info.NewFloatingSeats != -1);
                    }
                }

                // Reactivation can turn an earlier false into true and the reverse, since its
                // parse result replaces retVal.
                if (serverLookupRequired)
                {
                    // Reactivated with the activation key, never the computer key, under the
                    // caller's computer ID.
                    _license.ReactivateLicense(string.Empty, activationKey, computerID, out response);
                    // ParseResults fills licenseInfo and writes its message into the shared
                    // m_serverErrorMessage field.
                    retVal = _license.ParseResults(response, ref licenseInfo, ref m_serverErrorMessage);

                    if (licenseInfo.ServerErrorCode == EServerErrorCode.License_Expired) // Extension licenses never expire so perform double check
                    {
                        TimeSpan hoursElapsed = DateTime.UtcNow - licenseInfo.ExpiryDate;

                        if (hoursElapsed.TotalHours < 24)
                            retVal = true;
                        else
                            retVal = false;
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions are only logged; retVal keeps its last value, which starts as true.
                QlmLicense.LogEvent((int)QLM_LOG_TYPE.EVENTLOG_ERROR_TYPE, 90, THIS_FILE, string.Format("ValidateExtensionLicense failed. Error: {0}", e.Message));
            }


            return retVal;
        }

        /// <summary>
        /// Releases a portal license (locks back the license).
        /// </summary>
        /// <param name="portalLicenseKey"></param> 
        /// <param name="computerID"></param> 
        /// <param name="errorMsg"></param> 
        /// <param name="licenseInfo"></param>
        /// <returns></returns>
        public bool ReleasePortalLicense(string portalLicenseKey, string computerID, out string errorMsg,
                                                out ILicenseInfo licenseInfo)
        {
            // Releases a portal key for product 11 and parses the result. Any exception returns
            // false.
            bool retVal = false;
            errorMsg = string.Empty;
            // Clears the main wrapper's computer key field before the release, whatever the
            // outcome.
            m_strComputerKey = string.Empty;
            licenseInfo = null;

            try
            {
                QlmLicense portalLic = new QlmLicense(false);
                ConnectionSettings(portalLic);

                portalLic.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                portalLic.Version = m_strVersion;

                // Same product number, name and GUID as ActivatePortalLicense, so a key activated
                // there is released here.
                portalLic.DefineProduct(11, "Quick License Manager Portal", QLM_TORBEREL_MAJOR_VERSION, QLM_TORBEREL_MINOR_VERSION, "", "{3550514e-4d4e-4c49-8c75-000b8387ee3d}");
                portalLic.PublicKey = "jRznsKU1id8pvQ==";
                portalLic.BackwardCompatible = false;
                portalLic.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                portalLic.CommunicationEncryptionKey = m_strCommThreadPublicKey;
                portalLic.DefaultWebServiceUrl = DefaultQlmLicenseServerUrl;

                portalLic.IsForwardCompatible = true;
                portalLic.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                portalLic.PublishAnalytics = false;

                portalLic.ApplicationVersion = GetApplicationVersion();

                String result = string.Empty;
                // An empty URL argument sends the release to DefaultQlmLicenseServerUrl.
                portalLic.ReleaseLicense(string.Empty, portalLicenseKey, computerID, out result);

                licenseInfo = new LicenseInfo();

                // licenseInfo is created before parsing, so it is non-null unless an exception
                // came first.
                if (portalLic.ParseResults(result, ref licenseInfo, ref errorMsg) == true)
                    retVal = true;
            }
            catch
            {
            }

            return retVal;
        }

        /// <summary>
        /// Same flow as ReleasePortalLicense, but for product 12 with its own public key and GUID.
        /// </summary>
        public bool ReleasePortalCAL(string portalCAL, string computerID, out string errorMsg,
                                            out ILicenseInfo licenseInfo)
        {
            bool retVal = false;
            errorMsg = string.Empty;
            // This also clears the main wrapper's computer key field first.
            m_strComputerKey = string.Empty;
            licenseInfo = null;

            try
            {
                QlmLicense portalLic = new QlmLicense(false);
                ConnectionSettings(portalLic);

                portalLic.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                portalLic.Version = m_strVersion;

                // Product 12 settings match ValidatePortalCALs and ActivatePortalCALs.
                portalLic.DefineProduct(12, "Quick License Manager Portal CALs", QLM_TORBEREL_MAJOR_VERSION, QLM_TORBEREL_MINOR_VERSION, "", "{a7b13813-d223-48e8-8985-02b6516180ab}");
                portalLic.PublicKey = "N1GqsVILoVNCBA==";
                portalLic.BackwardCompatible = false;
                portalLic.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                portalLic.CommunicationEncryptionKey = m_strCommThreadPublicKey;
                portalLic.DefaultWebServiceUrl = DefaultQlmLicenseServerUrl;

                portalLic.IsForwardCompatible = true;
                portalLic.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                portalLic.PublishAnalytics = false;

                portalLic.ApplicationVersion = GetApplicationVersion();

                String result = string.Empty;
                portalLic.ReleaseLicense(string.Empty, portalCAL, computerID, out result);

                licenseInfo = new LicenseInfo();

                if (portalLic.ParseResults(result, ref licenseInfo, ref errorMsg) == true)
                    retVal = true;
            }
            catch
            {
            }

            return retVal;
        }

        /// <summary>
        /// Extracts the activation key and the computer key for a portal user license.
        /// </summary>
        /// <param name="portalLicenseKey"></param> 
        /// <param name="activationKey"></param> 
        /// <param name="computerKey"></param>
        public static void ExtractPortalLicenses(string portalLicenseKey, out string activationKey, out string computerKey)
        {
            // Splits a portal key into activation and computer parts; both outputs hold stripped
            // values.
            char[] delimiters;
            string[] keys;
            activationKey = string.Empty;

            // The default for a key without the marker: the whole key, stripped, serves as both
            // keys.
            computerKey = StripKeyPrefix(portalLicenseKey);
            delimiters = new char[] { '|' };

            // The '|' split below is used only when the resource marker appears in the key.
            if (!portalLicenseKey.Contains(StringTable.GetResourceString(101121)))
            {
                activationKey = computerKey;
                return;
            }

            // Split with '|' only. A key such as "A||C" gives "A", "", "C", so the activation key
            // is A and the computer key falls back to C.
            keys = portalLicenseKey.Split(delimiters);
            if (keys != null && keys.Length > 1)
            {
                // A marker with no '|' gives one part, so the activation key stays empty and the
                // computer key stays the whole stripped key.
                activationKey = StripKeyPrefix(keys[0]);
                computerKey = StripKeyPrefix(keys[1]);
                // The third part is used only when the second is empty.
                if (keys.Length > 2 && string.IsNullOrEmpty(computerKey))
                    computerKey = StripKeyPrefix(keys[2]);
            }
        }

        /// <summary>
        /// Converts a CSV string list of Portal User license keys to a List of ILicenseInfo objects.
        /// </summary>
        /// <param name="portalLicenseKeys"></param>
        /// <returns></returns>
        public static List<ILicenseInfo> ConvertPortalUserLicensesFromCsvToList(string portalLicenseKeys)
        {
            // Each non-empty entry becomes one LicenseInfo holding only the two keys.
            List<ILicenseInfo> licInfoList = [];

            char[] delims = [',', ';'];
            // Both ',' and ';' separate entries and empty entries are dropped, so the trailing ';'
            // written by ConvertPortalUserLicensesFromListToCsv adds no blank entry.
            var users = portalLicenseKeys.Split(delims, StringSplitOptions.RemoveEmptyEntries);
            foreach (var user in users)
            {
                string strActivationKey, strComputerKey;
                // Each entry goes through ExtractPortalLicenses, so entries without the marker get
                // the same value as both keys.
                ExtractPortalLicenses(user, out strActivationKey, out strComputerKey);
                ILicenseInfo licInfo = new LicenseInfo();
                licInfo.ActivationKey = strActivationKey;
                licInfo.ComputerKey = strComputerKey;
                licInfoList.Add(licInfo);
            }

            return licInfoList;
        }

        /// <summary>
        /// Converts a List of ILicense objects to a CSV string list of Portal User license keys.
        /// </summary>
        /// <param name="licenseInfoList"></param>
        /// <returns></returns>
        public static string ConvertPortalUserLicensesFromListToCsv(List<ILicenseInfo> licenseInfoList, bool skipInvalidLicenses)
        {
            // Builds "activation|computer;" for each kept entry; entries (A1, C1) and (A2, "")
            // give "A1|C1;A2|;". An empty list gives an empty string.
            string strProductCALs = string.Empty;

            foreach (var licInfo in licenseInfoList)
            {
                // With skipInvalidLicenses set, entries whose Status is Error are left out.
                if (skipInvalidLicenses == true && licInfo.Status == ReturnStatus.Error)
                    continue;
                // String concatenation in a loop; the result ends with ';' whenever at least one
                // entry was kept.
                strProductCALs += string.Format("{0}|{1};", licInfo.ActivationKey, licInfo.ComputerKey);
            }

            return strProductCALs;
        }


        /// <summary>
        /// Validates each CAL with one shared product-12 object and sums NumberOfLicenses over the
        /// accepted ones. It collects activation keys that need reactivation as ';'-separated text
        /// and returns false if any CAL failed.
        /// </summary>
        public bool ValidatePortalCALs(List<ILicenseInfo> portalLicenseKeys, string computerID,
                                             out int numLicenses, out bool requiresActivation, out string keysToReactivate, out string errorMsg)
        {
            bool retVal = false;
            requiresActivation = false;
            errorMsg = string.Empty;
            keysToReactivate = string.Empty;
            numLicenses = 0;
            bool validateOnServer = false;

            // A null or empty list returns false with zero licenses and empty outputs.
            if (portalLicenseKeys == null || portalLicenseKeys.Count == 0)
                return false;

            try
            {
                // One object is reused for every item, so each ValidateLicenseEx2 call replaces
                // the previous item's status and expiry.
                QlmLicense qlm = new QlmLicense(false);
                ConnectionSettings(qlm);

                qlm.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                qlm.Version = m_strVersion;
                qlm.DefineProduct(12, "Quick License Manager Portal CALs", QLM_TORBEREL_MAJOR_VERSION, QLM_TORBEREL_MINOR_VERSION, "", "{a7b13813-d223-48e8-8985-02b6516180ab}");
                qlm.PublicKey = "N1GqsVILoVNCBA==";
                qlm.BackwardCompatible = false;
                qlm.StoreKeysLocation = EStoreKeysTo.EFileCommonData;

                qlm.CommunicationEncryptionKey = m_strCommThreadPublicKey;
                qlm.DefaultWebServiceUrl = DefaultQlmLicenseServerUrl;
                qlm.IsForwardCompatible = true;
                qlm.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                qlm.PublishAnalytics = false;
                qlm.ValidateOnServer = true;
                qlm.MaxServerSideValidationFrequency = 720;    // In hours
                qlm.ApplicationVersion = GetApplicationVersion();

                // Starts true and is cleared by any failing item; the loop still goes on, so
                // counts and keys cover every item.
                retVal = true;
                foreach (var item in portalLicenseKeys)
                {
                    string lookupCriteria;
                    // The computer key is preferred, the activation key is used when it is empty.
                    if (string.IsNullOrEmpty(item.ComputerKey))
                    {
                        lookupCriteria = item.ActivationKey;
                    }
                    else
                    {
                        lookupCriteria = item.ComputerKey;
                    }

                    // Reset for each item so one item's server check does not carry over to the
                    // next.
                    validateOnServer = false;
                    // errorMsg is overwritten for each item, so after the loop it holds the last
                    // message set.
                    errorMsg = qlm.ValidateLicenseEx2(lookupCriteria, computerID, true, true);
                    int status = (int)qlm.GetStatus();
                    bool isLicenseActivationKey = IsFeatureEnabled(status, 512);

                    // Failing items add nothing to the count and nothing to keysToReactivate.
                    if ((((IsFeatureEnabled(status, 8) || IsFeatureEnabled(status, 16)) || IsFeatureEnabled(status, 256)) || IsFeatureEnabled(status, 128)))
                    {
                        retVal = false;
                    }
                    else if (IsFeatureEnabled(status, 4))
                    {
                        if (IsFeatureEnabled(status, 64))
                        {
                            // For example an expiry date 10 hours ago gives 10 TotalHours, so the
                            // licenses still count; 30 hours fails the item.
                            TimeSpan hoursElapsed = DateTime.UtcNow - qlm.ExpiryDate;

                            if (hoursElapsed.TotalHours < 24)
                            {
                                // An expired item within the grace period counts toward
                                // numLicenses but is also queued for reactivation.
                                numLicenses += qlm.NumberOfLicenses;
                            }
                            else
                            {
                                retVal = false;
                            }

                            // Queued for reactivation whether inside or outside the grace period.
                            requiresActivation = true;
                            // Keys are appended with a trailing ';', so a list of two keys reads
                            // "K1;K2;".
                            keysToReactivate += item.ActivationKey + ";";
                        }
                        else
                        {
                            // A non-expired activation key adds no licenses but is queued for
                            // reactivation.
                            if (isLicenseActivationKey == true)
                            {
                                requiresActivation = true;
                                keysToReactivate += item.ActivationKey + ";";
                            }
                            else
                            {
                                numLicenses += qlm.NumberOfLicenses;
                                validateOnServer = true;
                            }
                        }
                    }
                    else if (IsFeatureEnabled(status, 32))
                    {
                        // Bit 32 fails the item and queues it.
                        retVal = false;
                        requiresActivation = true;
                        keysToReactivate += item.ActivationKey + ";";
                    }
                    else if (isLicenseActivationKey == true)
                    {
                        // An activation key without bit 4 fails and is queued.
                        retVal = false;
                        requiresActivation = true;
                        keysToReactivate += item.ActivationKey + ";";
                    }
                    else if (IsFeatureEnabled(status, 2))
                    {
                        // Bit 2 counts the licenses and asks for the server check.
                        validateOnServer = true;
                        numLicenses += qlm.NumberOfLicenses;
                    }

                    // The server check writes the shared m_serverErrorCode and
                    // m_serverErrorMessage fields for each item.
                    if (validateOnServer == true)
                    {
                        ILicenseInfo serverLicenseInfo = new LicenseInfo();
                        if (qlm.ValidateLicenseOnServerEx2(string.Empty, item.ActivationKey, item.ComputerKey, computerID,
                                                         Environment.MachineName, false, ref serverLicenseInfo,
                                                         out m_serverErrorCode, out m_serverErrorMessage) == false)
                        {
                            // Only these two codes queue the key; other server failures only clear
                            // retVal.
                            if (m_serverErrorCode == EServerErrorCode.License_ComputerKeyMismatch ||
                                m_serverErrorCode == EServerErrorCode.License_NotActivatedOnServer)
                            {
                                requiresActivation = true;
                                keysToReactivate += item.ActivationKey + ";";
                            }

                            // A server failure message replaces the local message for this item.
                            errorMsg = m_serverErrorMessage;
                            retVal = false;
                        }

                        // If a change is detected in the license, it should be reactivated
                        if (m_serverErrorCode == EServerErrorCode.License_NoError)
                        {
                            // requiresActivation carries over between items, so once it is true,
                            // every later item reaching this point with NoError is appended below
                            // even without changes of its own.
                            requiresActivation |= (serverLicenseInfo.NewExpiryDate != DateTime.MinValue ||
                                                        !string.IsNullOrEmpty(serverLicenseInfo.NewFeatures) || serverLicenseInfo.NewFloatingSeats != -1);

                            // An item that already failed with a mismatch is not appended twice,
                            // since its error code is not NoError.
                            if (requiresActivation)
                                keysToReactivate += item.ActivationKey + ";";
                        }
                    }
                }
            }
            catch
            {
            }

            // Exceptions end the loop early; the outputs keep what was built so far.
            return retVal;
        }

        /// <summary>
        /// Gets a string with all the errors.
        /// </summary>
        /// <param name="licenseInfoList"></param>
        /// <returns></returns>
        public static string GetErrorsFromLicenseInfoList(List<ILicenseInfo> licenseInfoList)
        {
            // A null list gives an empty string.
            if (licenseInfoList == null)
                return string.Empty;

            // Messages are concatenated with no separator, so two messages "A." and "B." give
            // "A.B.".
            StringBuilder errors = new StringBuilder();
            foreach (var licInfo in licenseInfoList)
            {
                if (string.IsNullOrEmpty(licInfo.ErrorMessage) == false)
                    errors.Append(licInfo.ErrorMessage);
            }

            return errors.ToString();
        }

        /// <summary>
        /// Activates each CAL in a comma- or semicolon-separated list on one product-12 object and
        /// appends every parsed result, failures included, to the caller's list. Returns true if at
        /// least one activation parsed successfully.
        /// </summary>
        public bool ActivatePortalCALs(string portalCALs, string computerID, string computerName, ref List<ILicenseInfo> licenseInfoList)
        {
            bool retVal = false;

            char[] delims = new[] { ',', ';' };

            // An empty input returns true and leaves the list unchanged.
            if (string.IsNullOrEmpty(portalCALs))
                return true;

            try
            {
                QlmLicense portalLic = new QlmLicense(false);
                ConnectionSettings(portalLic);

                portalLic.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                portalLic.Version = m_strVersion;

                portalLic.DefineProduct(12, "Quick License Manager Portal CALs", QLM_TORBEREL_MAJOR_VERSION, QLM_TORBEREL_MINOR_VERSION, "", "{a7b13813-d223-48e8-8985-02b6516180ab}");
                portalLic.PublicKey = "N1GqsVILoVNCBA==";
                portalLic.BackwardCompatible = false;
                portalLic.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                portalLic.CommunicationEncryptionKey = m_strCommThreadPublicKey;
                portalLic.DefaultWebServiceUrl = DefaultQlmLicenseServerUrl;

                portalLic.IsForwardCompatible = true;
                portalLic.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                portalLic.PublishAnalytics = false;

                portalLic.ApplicationVersion = GetApplicationVersion();

                // Empty entries are dropped, so "K1;;K2;" yields two entries.
                var arrWords = portalCALs.Split(delims, StringSplitOptions.RemoveEmptyEntries);

                // Cleared before the loop; a single successful entry sets it, and later failures
                // do not clear it.
                retVal = false;
                foreach (var word in arrWords)
                {
                    string strActivationKey, strComputerKey;
                    ExtractPortalLicenses(word, out strActivationKey, out strComputerKey);
                    // Entries that yield only a computer key use it as the activation key.
                    if (string.IsNullOrEmpty(strActivationKey))
                        strActivationKey = strComputerKey;

                    QlmHardware lHardware = new QlmHardware();
                    EComputerType compType = lHardware.RunningOnVM() ? EComputerType.eCloudServer : EComputerType.eWorkstation;

                    String result = string.Empty;
                    // Activation sends m_strVersion directly; virtual machine detection is
                    // repeated for each entry.
                    portalLic.ActivateLicenseForUserEx3(string.Empty, strActivationKey, string.Empty, computerID, computerName,
                                                            m_strVersion, string.Empty, string.Empty, compType, true, false, out result);
                    ILicenseInfo licInfo = new LicenseInfo();
                    string errorMsg = string.Empty;

                    // The parse message for each entry is kept only inside its LicenseInfo.
                    if (portalLic.ParseResults(result, ref licInfo, ref errorMsg) == true)
                        retVal = true;

                    // A null list makes this throw; the catch then returns false after any
                    // activations already sent.
                    licenseInfoList.Add(licInfo);
                }
            }
            catch
            {
            }

            return retVal;
        }

        /// <summary>
        /// Reads four logging and virtualization switches from one HKEY_CURRENT_USER path, each
        /// with its own default.
        /// </summary>
        public static void GetLoggingOptions(out bool enableBADebug, out bool loadFromDll, out bool enableVirtualRegistry, out bool enableVirtualFileSystem)
        {
            // Defaults: everything false except enableVirtualFileSystem, which is true. These hold
            // when Holder168.IsWindowsAuthentication returns false or the reads fail.
            enableBADebug = false;
            enableVirtualRegistry = false;
            enableVirtualFileSystem = true;
            loadFromDll = false;
            try
            {
                // When Holder168.IsWindowsAuthentication returns false, the registry is not read
                // and the defaults stand.
                if (!Holder168.IsWindowsAuthentication())
                    return;

                // The four reads run in order; if one throws, values read before it are kept and
                // the rest keep their defaults.
                enableBADebug = IsRegistryKey.GetBoolValue(Registry.CurrentUser, StringTable.GetResourceString(100972), StringTable.GetResourceString(100954), false);
                loadFromDll = IsRegistryKey.GetBoolValue(Registry.CurrentUser, StringTable.GetResourceString(100972), StringTable.GetResourceString(100889), false);
                enableVirtualRegistry = IsRegistryKey.GetBoolValue(Registry.CurrentUser, StringTable.GetResourceString(100972), StringTable.GetResourceString(100874), false);
                enableVirtualFileSystem = IsRegistryKey.GetBoolValue(Registry.CurrentUser, StringTable.GetResourceString(100972), StringTable.GetResourceString(101105), true);
            }
            catch { }
        }

        #endregion

        /// <summary>
        /// Adds a license.
        /// </summary>
        /// <param name="customData1"></param>
        /// <param name="customData2"></param>
        /// <param name="customData3"></param>
        /// <returns></returns>
        public bool AddLicense(string customData1, string customData2, string customData3)
        {
            // Registers this installation with analytics, or updates it if an install ID exists.
            // The caller's three custom data values are sent with it.
            bool retVal = false;
            // Returns true without contacting analytics whenever the last recorded server error is
            // not License_NoError.
            if (m_serverErrorCode != EServerErrorCode.License_NoError)
                return true;

            QlmAnalytics analytics = new QlmAnalytics(license);
            // GetExecutingAssembly is the assembly containing this class, not the entry assembly
            // that GetApplicationVersion prefers, so the reported version may differ from
            // license.ApplicationVersion.
            Version myApplicationVersion = Assembly.GetExecutingAssembly().GetName().Version;
            string data;
            // The install ID is loaded from storage only when the field is empty.
            if (string.IsNullOrEmpty(m_strInstallID))
            {
                m_strInstallID = GetInstallID(analytics, out data);
            }

            // Still empty means no earlier install exists, so a new one is added and its ID is
            // returned through m_strInstallID.
            if (string.IsNullOrEmpty(m_strInstallID))
            {
                retVal = analytics.AddInstallEx(myApplicationVersion.ToString(), analytics.GetOperatingSystem(),
                                                            Environment.MachineName, GetComputerID(),
                                                            m_strActivationKey, m_strComputerKey, m_bIsEvaluation, StringTable.GetResourceString(101025),
                                                            license.MajorVersion, license.MinorVersion,
                                                            customData1, customData2, customData3, ref m_strInstallID);
                // The new ID is saved only after the add succeeds, and the result then reflects
                // the save.
                if (retVal == true)
                {
                    retVal = SaveInstallID(analytics, out data);
                }
            }
            else
            {
                // An existing install is updated with the current keys, evaluation flag and
                // product version.
                retVal = analytics.UpdateInstallEx(m_strInstallID, myApplicationVersion.ToString(), analytics.GetOperatingSystem(),
                                            Environment.MachineName, GetComputerID(),
                                            m_strActivationKey, m_strComputerKey, m_bIsEvaluation, StringTable.GetResourceString(101025),
                                            license.MajorVersion, license.MinorVersion,
                                            customData1, customData2, customData3);
            }

            return retVal;
        }

        /// <summary>
        /// Updates the installation last access date.
        /// </summary>
        /// <returns></returns>
        public bool AnalyticsUpdateLastAccessedDate()
        {
            bool retVal = false;
            // Same gate as AddLicense: a recorded server error returns true without an update.
            if (m_serverErrorCode != EServerErrorCode.License_NoError)
                return true;

            QlmAnalytics analytics = new QlmAnalytics(license);

            string errorMsg;

            if (string.IsNullOrEmpty(m_strInstallID) == true)
            {
                m_strInstallID = GetInstallID(analytics, out errorMsg);
            }

            // No install ID, even after the lookup, gives false without a server call.
            if (string.IsNullOrEmpty(m_strInstallID) == false)
            {
                retVal = analytics.UpdateLastAccessedDate(m_strInstallID);
            }

            return retVal;
        }

        /// <summary>
        /// Save Install ID in the license key file or in the registry if store key policy is set for no storage.
        /// </summary>
        /// <param name="analytics"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        private bool SaveInstallID(QlmAnalytics analytics, out string errorMsg)
        {
            // Writes the current m_strInstallID through the analytics object; its message replaces
            // errorMsg.
            errorMsg = string.Empty;
            return analytics.WriteInstallID(m_strInstallID, out errorMsg);
        }

        /// <summary>
        /// Gets the install ID from the license key file or in the registry if store key policy is set for no storage.
        /// </summary>
        /// <param name="analytics"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        private string GetInstallID(QlmAnalytics analytics, out string errorMsg)
        {
            errorMsg = string.Empty;

            // The analytics store is read first; the registry is only a fallback.
            string retVal = analytics.ReadInstallID(out errorMsg);
            // Values longer than 64 characters are treated as encoded and passed through
            // IsLangResource.SetResource with the communication key and salt.
            if (!string.IsNullOrEmpty(retVal) && retVal.Length > 64)
            {
                try
                {
                    // A non-empty result replaces the stored value. An exception keeps the raw
                    // stored value.
                    string unencryptedValue = IsLangResource.SetResource(retVal, analytics.QlmLicenseObject.CommunicationEncryptionKey, InstanceHolder114.GetEncryptionSalt());
                    IsLangResource.SetResource(retVal, LicenseSecrets.ToPlainText(LicenseSecrets.GetSecureKey()), InstanceHolder114.GetEncryptionSalt());
                    if (!string.IsNullOrEmpty(unencryptedValue))
                    {
                        retVal = unencryptedValue;
                    }
                }
                catch
                {
                }
            }

            // The registry fallback runs only when the analytics store gave nothing.
            if (string.IsNullOrEmpty(retVal))
            {
                // When Holder168.IsWindowsAuthentication returns false, an empty ID is returned.
                if (!Holder168.IsWindowsAuthentication())
                    return string.Empty;

                string strRegPath = StringTable.GetResourceString(100751);
                try
                {
                    // HKEY_CURRENT_USER is read first, and HKEY_LOCAL_MACHINE only if it yields
                    // nothing.
                    RegistryKey hkey = Registry.CurrentUser.OpenSubKey(strRegPath);
                    if (hkey != null)
                    {
                        object tmpVal = hkey.GetValue(StringTable.GetResourceString(100427));
                        if (tmpVal != null)
                        {
                            retVal = tmpVal.ToString();
                        }
                    }
                }
                catch (Exception exc)
                {
                    errorMsg += string.Format(StringTable.GetResourceString(100582), exc.Message);
                }

                // The second Holder168.IsWindowsAuthentication check repeats the one above before
                // the HKEY_LOCAL_MACHINE read.
                if (string.IsNullOrEmpty(retVal))
                {
                    if (!Holder168.IsWindowsAuthentication())
                        return string.Empty;

                    try
                    {
                        RegistryKey hkey = Registry.LocalMachine.OpenSubKey(strRegPath);
                        if (hkey != null)
                        {
                            object tmpVal = hkey.GetValue(StringTable.GetResourceString(100427));
                            if (tmpVal != null)
                            {
                                retVal = tmpVal.ToString();
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        errorMsg += string.Format(StringTable.GetResourceString(100527), exc.Message);
                    }
                }

                // A registry value is copied into the analytics store so the next lookup finds it
                // there. The write's message replaces errorMsg.
                if (!string.IsNullOrEmpty(retVal))
                {
                    analytics.WriteInstallID(retVal, out errorMsg);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Deletes stored keys from the user file, the registry and the common-data file in that
        /// order, then restores the configured location.
        /// </summary>
        internal void ClearStoredKeys()
        {
            EStoreKeysTo currentStoreLocation = license.StoreKeysLocation;
            try
            {
                // An exception in any step skips the remaining deletions, but finally still
                // restores the location.
                license.StoreKeysLocation = EStoreKeysTo.EFile;
                license.DeleteKeys();
                license.StoreKeysLocation = EStoreKeysTo.ERegistry;
                license.DeleteKeys();
                license.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                license.DeleteKeys();
            }
            catch
            {
            }
            finally
            {
                license.StoreKeysLocation = currentStoreLocation;
            }
        }

        /// <summary>
        /// Timer callback which checks the license validity on a daily basis.
        /// </summary>
        /// <param name="stateInfo"></param>
        public void QlmTimerEvent(object stateInfo)
        {
            // Runs on a thread-pool thread and writes the same instance fields (install ID, flags,
            // keys, server error code) as calls on other threads; the class takes no locks.
            AddLicense(string.Empty, string.Empty, string.Empty);
            AnalyticsUpdateLastAccessedDate();

            bool needsActivation = false;
            string returnMsg = string.Empty;
            // The validation result and message are discarded. Its effects remain in the instance
            // fields and in any keys stored or reactivated.
            ValidateLicenseAtStartup(GetComputerID(), ELicenseBinding.UserDefined, ref needsActivation, ref returnMsg);
        }

        /// <summary>
        /// Launches a process using elevated or non-elevated privileges (if unspecified).
        /// </summary>
        /// <param name="exeFilename"></param>
        /// <param name="args"></param>
        /// <param name="bWait"></param>
        /// <param name="elevatedPrivileges"></param>
        /// <returns></returns>
        public int LaunchProcess(string exeFilename, string args, bool bWait, bool elevatedPrivileges)
        {
            // Pure pass-through; `license` must be non-null.
            return license.LaunchProcess(exeFilename, args, bWait, elevatedPrivileges);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Static, so it is available without constructing an instance, which would run the full
        /// license initialization.
        /// </summary>
        public static int QlmMajorVersion
        {
            get
            {
                return QLM_TORBEREL_MAJOR_VERSION;
            }
        }

        public static int QlmMinorVersion
        {
            get
            {
                return QLM_TORBEREL_MINOR_VERSION;
            }
        }

        #endregion

        #region Other

        /// <summary>
        /// Read from the resource table on every access; not cached.
        /// </summary>
        public string QlmCustomerSiteUrl
        {
            get
            {
                return StringTable.GetResourceString(102145);
            }
        }

        #endregion

        /// <summary>
        /// The setter lets callers reset the gate that AddLicense and
        /// AnalyticsUpdateLastAccessedDate check.
        /// </summary>
        public EServerErrorCode ServerErrorCode
        {
            get
            {
                return m_serverErrorCode;
            }
            set { m_serverErrorCode = value;  }    
        }

        /// <summary>
        /// Set by ValidateLicenseAtStartup when no activation key is available, and reset only when
        /// that method runs again or a caller sets it.
        /// </summary>
        public bool NoLicenseKeyFound
        {
            get
            {
                return m_bNoLicenseKeyFound;
            }
            set
            {
                m_bNoLicenseKeyFound = value;
            }
        }
    }
}
