/*
 * Holds process-wide static state and helpers for a license server application built on IsApp.
 * Initialize sets the shared IsApp product identity, creates the event log and loads qlmOptions.
 * Later calls read those values: key registration, the self-license check, update checks and
 * web-service URL lookup. CheckLicenseEx and CheckLicenseFile record their outcome in IsApp
 * license-state fields, and CheckLicenseEx also sets the feature flags declared here. The
 * ParseResults family turns XML or license-formatted server replies into messages paired with the
 * IMG_* status indexes. Proxy setup, payload encryption, configuration-file merging and theme
 * classification work through the static fields declared at the top.
 */
using IsUtils;
using Microsoft.Win32;
using QlmLicenseLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;


namespace QlmServerUtils
{
    /// <summary>
    /// Every member is static or a nested type, so the class works as a global holder; deriving
    /// from IsApp lets it read and assign IsApp statics such as PRODUCT_NAME and m_evtLog directly.
    /// </summary>
    public class QlmApp : IsApp
    {
        #region Fields && Properties
        public const string IS_APP_FILENAME = "products.xml";
        /// <summary>
        /// Status image indexes written by the ParseResults overloads, ParseAllResults and
        /// OutputStatus: 0 marks a normal line, 1 a warning and 2 an error.
        /// </summary>
        public const int IMG_OK = 0;
        public const int IMG_WARNING = 1;
        public const int IMG_ERROR = 2;

        public const string SYSTRAY_EXE_NAME = "GarmeFen.exe";
        public const string QLM_AGENT_SERVICE = "QlmAgentSvcNetCore";

        /// <summary>
        /// CheckLicenseFile treats the license as valid only when QlmLicense.VerifyLicense returns
        /// exactly this value; any other result, including the initial 0 left when parsing throws,
        /// counts as invalid.
        /// </summary>
        private const ulong LICENSE_VALID_CODE = 2594505779;
        /// <summary>
        /// Bit tested against the license status in the failure branch of CheckLicenseEx; when set,
        /// the state becomes LicenseExceededAllowedInstances.
        /// </summary>
        private const int LICENSE_STATUS_EXCEEDED_INSTANCES = 1024;

        private static string productsFile = String.Empty;
        public static string ProductsFile
        {
            get { return productsFile; }
            set { productsFile = value; }
        }

        private static XmlDocument doc = null;
        /// <summary>
        /// Stays null until Initialize loads it; GetQlmWebServiceUrl calls GetData on it without a
        /// null check, so that method needs Initialize to have succeeded first.
        /// </summary>
        public static QlmOptions qlmOptions = null;
        /// <summary>
        /// Created once, when the type is first initialized, through ProductManagerFactory.Create.
        /// </summary>
        public static QlmProductMgr productMgr = ProductManagerFactory.Create();

        /// <summary>
        /// Set only by the success branch of CheckLicenseEx; a failed validation leaves whatever
        /// values an earlier successful check stored, and they start as false.
        /// </summary>
        public static bool qlmProEnabled = false;
        public static bool qlmEntEnabled = false;
        public static bool qlmDocProtectionEnabled = false;
        public static bool qlmExpressEnabled = false;

        /// <summary>
        /// Has no setter here; it is read through UseAlternateEncryption to pick the scheme in the
        /// two-argument EncryptData.
        /// </summary>
        private static bool alternateEncryption = false;
        private static bool useClientCulture = false;
        public static bool UseClientCulture
        {
            get { return useClientCulture; }
            set { useClientCulture = value; }
        }

        private static bool enableMultiByte = true;
        public static bool EnableMultiByte
        {
            get { return enableMultiByte; }
            set { enableMultiByte = value; }
        }

        /// <summary>
        /// Filled from the string table when the type is initialized; callers may replace it
        /// through the property.
        /// </summary>
        private static string defaultEngineVersion = StringTable.Get(334240);
        public static string DefaultEngineVersion
        {
            get { return defaultEngineVersion; }
            set { defaultEngineVersion = value; }

        }

        private static bool UseAlternateEncryption
        {
            get { return alternateEncryption; }
        }

        /// <summary>
        /// Created lazily by the LicenseCheck getter with LicenseCheckFactory.Create(true, false,
        /// true); assigning null through the setter makes the next read build a fresh instance.
        /// </summary>
        private static QLM.Internal.LicenseCheck licenseCheck = null;
        public static QLM.Internal.LicenseCheck LicenseCheck
        {
            get
            {
                if (licenseCheck == null)
                    licenseCheck = LicenseCheckFactory.Create(true, false, true);

                return licenseCheck;
            }
            set { licenseCheck = value; }
        }

        public static int dashboardRecentOrders = 10;   // no of orders to show on dashboard
        public static int dashboardUpcomingRenewals = 10; // no of renewals to show on dashboard
        public static int activeCustomerThreshold = 5;

        /// <summary>
        /// Returns true only for a non-blank email whose normalized form contains the string-table
        /// entry; null, empty or whitespace returns false without normalizing.
        /// </summary>
        public static bool IsBratelorData(string email)
        {
            if (String.IsNullOrWhiteSpace(email) == false && StringContainsChecker.Contains(FilterNormalizer.Normalize(email), StringTable.Get(319156)))
                return true;

            return false;
        }

        /// <summary>
        /// Single-bit masks passed to FeatureChecker.IsEnabled; CheckLicenseEx tests the PRO, ENT
        /// and DOC bits to set the static feature flags.
        /// </summary>
        public const int FEATURE_QLM_PRO = 0x1;
        public const int FEATURE_QLM_ENT = 0x2;
        public const int FEATURE_QLM_DOC = 0x4;  // document protection
        public const int FEATURE_QLM_SDK = 0x8;  // SDK

        /// <summary>
        /// Lookup lists for ThemeDarkness, searched in the order dark, medium, light, so a name
        /// placed in more than one list takes the first match.
        /// </summary>
        private static string[] darkThemes = { StringTable.Get(334739) };
        private static string[] mediumThemes = { StringTable.Get(334324), StringTable.Get(334315), StringTable.Get(334258) };
        private static string[] lightThemes = { StringTable.Get(334723) };

        /// <summary>
        /// Substring test: the normalized URL matches if it contains any of three string-table
        /// entries. Passing internalUse as true, or a null or blank URL, always yields false.
        /// </summary>
        public static bool IsDemoLicenseServer(string url, bool internalUse)
        {
            if (String.IsNullOrWhiteSpace(url) == false && !internalUse)
            {
                if (StringContainsChecker.Contains(FilterNormalizer.Normalize(url), StringTable.Get(310148)))
                    return true;

                if (StringContainsChecker.Contains(FilterNormalizer.Normalize(url), StringTable.Get(319202)))
                    return true;

                if (StringContainsChecker.Contains(FilterNormalizer.Normalize(url), StringTable.Get(319185)))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Exact test: the URL is compared case-insensitively with fourteen string-table entries.
        /// If none matches, FileAccessChecker gets the final say on the normalized URL. A null URL
        /// compares as unequal to every entry instead of throwing.
        /// </summary>
        public static bool IsDemoLicenseServer(string url)
        {
            if (String.Compare(url, StringTable.Get(319126), true) == 0)
                return true;
            if (String.Compare(url, StringTable.Get(311603), true) == 0)
                return true;
            if (String.Compare(url, StringTable.Get(311565), true) == 0)
                return true;
            if (String.Compare(url, StringTable.Get(311706), true) == 0)
                return true;
            if (String.Compare(url, StringTable.Get(311347), true) == 0)
                return true;
            if (String.Compare(url, StringTable.Get(311544), true) == 0)
                return true;
            if (String.Compare(url, StringTable.Get(311460), true) == 0)
                return true;
            if (String.Compare(url, StringTable.Get(312136), true) == 0)
                return true;
            if (String.Compare(url, StringTable.Get(323736), true) == 0)
                return true;
            if (String.Compare(url, StringTable.Get(324420), true) == 0)
                return true;
            if (String.Compare(url, StringTable.Get(322369), true) == 0)
                return true;
            if (String.Compare(url, StringTable.Get(322986), true) == 0)
                return true;
            if (String.Compare(url, StringTable.Get(322661), true) == 0)
                return true;
            if (String.Compare(url, StringTable.Get(322581), true) == 0)
                return true;
            if (FileAccessChecker.Check(FilterNormalizer.Normalize(url), StringTable.Get(322780)))
                return true;

            return false;
        }
        #endregion

        #region Singletons
        /// <summary>
        /// Returns the static doc field as it stands; this class never assigns it, so callers must
        /// handle null.
        /// </summary>
        public static XmlDocument GetDoc()
        {
            return doc;
        }
        #endregion

        #region Initializations
        /// <summary>
        /// Initialize license server
        /// </summary>
        public static bool Initialize(int logLevel, ref string errorMsg)
        {
            // Cleared up front so a successful run hands the caller an empty message.
            errorMsg = String.Empty;
            bool success = false;

            try
            {
                // These identity fields feed the registry paths, the application data folder and
                // the update checks later, so they must be set before any of those run.
                IsApp.PRODUCT_NAME = StringTable.Get(264626);
                IsApp.PRODUCT_ID = 3;
                IsApp.MAJOR_VERSION = QlmVersion.LicenseServerMajorVersion();
                IsApp.MINOR_VERSION = QlmVersion.LicenseServerMinorVersion();
                // CheckForUpdates later reads this string back through VersionParser.Parse, so its
                // format has to stay parseable as a version.
                IsApp.SOFTWARE_VERSION = MessageFormatter4.Format(StringTable.Get(264311), IsApp.MAJOR_VERSION, IsApp.MINOR_VERSION);

                #region Initialize Event Log & Options
                // The log file and event source must be assigned before EventLogFactory.Create
                // reads them in the next step.
                IsApp.LOG_FILE = StringTable.Get(264291);
                IsApp.EXE_NAME = StringTable.Get(264605);
                IsApp.HELP_FILE = StringTable.Get(264612);
                IsApp.EVENT_LOG_SOURCE = StringTable.Get(264626);

                IsApp.m_evtLog = EventLogFactory.Create(IsApp.LOG_FILE, IsApp.EVENT_LOG_SOURCE, logLevel);

                SystemInfoWriter.Write(IsApp.m_evtLog, true);

                // This result is replaced a few lines below; Initialize reports success whenever
                // every step completes without throwing.
                success = ServerInitializer.Initialize();

                // Options are loaded before ThemeInitializer.Apply, which receives them, and
                // before any later call that reads qlmOptions.
                qlmOptions = QlmOptionsLoader.Load();

                ThemeInitializer.Apply(qlmOptions);

                success = true;
                #endregion
            }
            catch (Exception ex)
            {
                // The message carries both the exception text and its type name. It is logged only
                // when an event log exists, which is not the case if the failure came before the
                // log was created.
                errorMsg = MessageFormatter4.Format(StringTable.Get(264276), ex.ToString(), ExceptionTypeReader.Read(ex));

                if (IsApp.m_evtLog != null)
                    ExceptionLogger.Log(IsApp.m_evtLog, ex, errorMsg, 65, StringTable.Get(264211));
            }

            return success;
        }
        #endregion

        #region Register Comp Keys
        /// <summary>
        /// Store license information in registry
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        /// <returns></returns>
        public static bool RegisterLicense(string activationKey, string computerKey)
        {
            // Writes both keys under Manufacturer\Product in HKEY_LOCAL_MACHINE, creating the key
            // if needed, and then in HKEY_CURRENT_USER only if that key already exists. It returns
            // true if either write succeeded. The in-memory IsApp copies and the license object
            // are updated in every case, even when both registry writes fail.
            Microsoft.Win32.RegistryKey key;
            string keyName;
            bool success = false;

            key = Microsoft.Win32.Registry.LocalMachine;
            // Path.Combine inserts the platform separator, a backslash on Windows, which is also
            // the registry path separator; an example path is base\Manufacturer\Product.
            keyName = Path.Combine(StringTable.Get(264378), IsApp.MANUFACTURER_NAME);
            keyName = Path.Combine(keyName, IsApp.PRODUCT_NAME);

            try
            {
                // OpenSubKey with writable true returns null when the key is missing, and that
                // null triggers CreateSubKey; a permission failure throws instead and lands in the
                // catch.
                RegistryKey myKey = key.OpenSubKey(keyName, true);	// open the keyName (HKEY_LOCAL_MACHINE), writable
                if (myKey == null)
                    myKey = key.CreateSubKey(keyName);

                if (myKey != null)
                {
                    // store information in system registry
                    myKey.SetValue(IsApp.ACTIVATIONKEY, activationKey);
                    myKey.SetValue(IsApp.LICENSEKEY, computerKey);

                    success = true;
                }
            }
            catch (Exception er)
            {
                // A failure here is only logged, so the current-user attempt below still runs.
                ErrorLogger.LogException(er, MessageFormatter2.Format(StringTable.Get(264353), computerKey), 85, StringTable.Get(264323));  // Cannot set registry key
            }


            // Unlike the machine key, the current-user key is never created here; values are
            // written only when the key is already present.
            try
            {
                // store information in current user registry
                RegistryKey myKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(keyName, true);

                if (myKey != null)
                {
                    myKey.SetValue(IsApp.ACTIVATIONKEY, activationKey);
                    myKey.SetValue(IsApp.LICENSEKEY, computerKey);

                    success = true;
                }
            }
            catch (Exception er)
            {
                ErrorLogger.LogException(er, MessageFormatter2.Format(StringTable.Get(264353), computerKey), 90, StringTable.Get(264323));  // Cannot set registry key
            }

            // Done after both registry attempts so the running process uses the new keys even if
            // neither write persisted.
            IsApp.appActivationKey = activationKey;
            IsApp.appLicenseKey = computerKey;

            ActivationKeySetter.Set(LicenseAccessor.GetLicense(), activationKey);
            ComputerKeySetter.Set(LicenseAccessor.GetLicense(), computerKey);

            return success;
        }

        /// <summary>
        /// Gets the computerkey and activationkey from the registry and returns it
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        /// <returns></returns>
        public static bool GetRegisteredLicense(out string activationKey, out string computerKey)
        {
            // Reads the current-user key first and then the machine key. A value present under
            // HKEY_LOCAL_MACHINE overwrites the one read from HKEY_CURRENT_USER, and true is
            // returned if any single value was found. Both outputs start empty, so a missing value
            // comes back as an empty string.
            Microsoft.Win32.RegistryKey key;
            string keyName;
            object schemaKey;
            bool success = false;

            activationKey = String.Empty;
            computerKey = String.Empty;

            // The base path comes from a different string-table entry than the one RegisterLicense
            // uses.
            key = Microsoft.Win32.Registry.CurrentUser;
            keyName = Path.Combine(StringTable.Get(264987), IsApp.MANUFACTURER_NAME);
            keyName = Path.Combine(keyName, IsApp.PRODUCT_NAME);

            try
            {
                RegistryKey myKey = key.OpenSubKey(keyName, false);
                if (myKey != null)
                {
                    // Each value is checked separately, so one key can be found while the other
                    // stays empty; either one alone is enough to return true.
                    schemaKey = myKey.GetValue(IsApp.LICENSEKEY);
                    if (schemaKey != null)
                    {
                        computerKey = schemaKey.ToString();
                        success = true;
                    }

                    schemaKey = myKey.GetValue(IsApp.ACTIVATIONKEY);
                    if (schemaKey != null)
                    {
                        activationKey = schemaKey.ToString();
                        success = true;
                    }

                }
            }
            catch (Exception er)
            {
                ErrorLogger.LogException(er, MessageFormatter3.Format(StringTable.Get(276973)), 95, StringTable.Get(276919));  // Cannot get registry key
            }

            try
            {
                // Opened read-only; a missing machine key just leaves the current-user results in
                // place.
                RegistryKey myKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName);
                if (myKey != null)
                {
                    schemaKey = myKey.GetValue(IsApp.LICENSEKEY);
                    if (schemaKey != null)
                    {
                        computerKey = schemaKey.ToString();
                        success = true;
                    }

                    schemaKey = myKey.GetValue(IsApp.ACTIVATIONKEY);
                    if (schemaKey != null)
                    {
                        activationKey = schemaKey.ToString();
                        success = true;
                    }
                }
            }
            catch (Exception er)
            {
                ErrorLogger.LogException(er, MessageFormatter3.Format(StringTable.Get(277448)), 100, StringTable.Get(276919));  // Cannot get registry key
            }

            return success;

        }
        #endregion

        #region Get/Set DataFolder
        /// <summary>
        /// Builds the roaming application-data path ending in MANUFACTURER_NAME and PRODUCT_NAME;
        /// the directory is not created here.
        /// </summary>
        public static string GetApplicationDataFolder()
        {
            return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), IsApp.MANUFACTURER_NAME), IsApp.PRODUCT_NAME);
        }
        #endregion

        #region CheckLicense
        /// <summary>
        /// checks the license by reading the license info
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <param name="strComputerID"></param>
        /// <returns></returns>
        public static bool CheckLicenseEx(ref string licenseKey, string strComputerID, ref string strMac, ref QlmLicenseLib.ELicenseType eType, ref string strMsg)
        {
            // Validates the shared license object online. The outcome goes into
            // IsApp.m_eLicenseStatus, IsApp.licenseEvaluationMessage and the feature flags. When
            // the license holds no activation key yet, the caller's licenseKey is used, and on
            // success licenseKey is replaced with the key the license holds. A true result covers
            // evaluation, needs-activation and fully licensed states. A false result comes from an
            // invalid key, a failed validation or an exception.
            bool valid = false;

            try
            {
                // Set first so an early return or a thrown exception leaves the state at
                // LicenseInvalid.
                IsApp.m_eLicenseStatus = IsApp.ELicenseState.LicenseInvalid;

                if (String.IsNullOrWhiteSpace(LicenseCheckEncoder.GetActivationKey(LicenseAccessor.GetLicense())))
                    ActivationKeySetter.Set(LicenseAccessor.GetLicense(), licenseKey);

                KeyTracker.Track(LicenseCheckEncoder.GetActivationKey(LicenseAccessor.GetLicense()));

                // A key rejected here stops the check before any online validation is attempted.
                if (InvalidKeyChecker.IsInvalid(LicenseCheckEncoder.GetActivationKey(LicenseAccessor.GetLicense())))
                {
                    Logger2.Log(StringTable.Get(277779), 80, StringTable.Get(278001));
                    return false;
                }

                bool hasServerIssue = false;
                // Online validation is switched on before Validate runs, so the check contacts the
                // server; hasServerIssue reports server trouble separately from the pass or fail
                // result.
                OnlineValidationSetter.Set(LicenseAccessor.GetLicense(), true);

                if (LicenseValidator.Validate(LicenseAccessor.GetLicense(), ref hasServerIssue, ref strMsg))
                {
                    // The validated state is persisted before the feature flags are worked out.
                    LicenseStateStore.Save(LicenseStateReader.Read(LicenseAccessor.GetLicense()));

                    KeyTracker.Track(LicenseCheckEncoder.GetActivationKey(LicenseAccessor.GetLicense()));

                    if (EvaluationChecker.IsEvaluation(LicenseAccessor.GetLicense()))
                    {
                        IsApp.m_eLicenseStatus = IsApp.ELicenseState.LicenseEvalOK;
                        valid = true;
                    }
                    else if (hasServerIssue)
                    {
                        IsApp.m_eLicenseStatus = IsApp.ELicenseState.LicenseNeedsActivation;
                        valid = true;
                    }
                    else
                    {
                        IsApp.m_eLicenseStatus = IsApp.ELicenseState.LicenseOK;
                        valid = true;
                    }

                    licenseKey = LicenseCheckEncoder.GetActivationKey(LicenseAccessor.GetLicense());

                    // Enterprise implies Pro. With a feature mask of only 0x2 (ENT), Pro and Ent
                    // are true and Doc and Express are false. With none of the PRO, ENT or DOC
                    // bits set, Express is the only flag that is true.
                    qlmProEnabled = FeatureChecker.IsEnabled(LicenseAccessor.GetLicense(), FEATURE_QLM_PRO) || FeatureChecker.IsEnabled(LicenseAccessor.GetLicense(), FEATURE_QLM_ENT);

                    qlmEntEnabled = FeatureChecker.IsEnabled(LicenseAccessor.GetLicense(), FEATURE_QLM_ENT);
                    qlmDocProtectionEnabled = FeatureChecker.IsEnabled(LicenseAccessor.GetLicense(), FEATURE_QLM_DOC);
                    qlmExpressEnabled = (!qlmProEnabled && !qlmDocProtectionEnabled && !qlmEntEnabled) ? true : false;
                }
                else
                {
                    // These checks run in priority order and the first match wins: not set,
                    // expired evaluation or subscription, exceeded instances, offline days
                    // exceeded, and otherwise invalid.
                    if (LicenseNotSetChecker.IsNotSet(LicenseAccessor.GetLicense()))
                        IsApp.m_eLicenseStatus = IsApp.ELicenseState.LicenseNotSet;
                    else if ((EvaluationChecker.IsEvaluation(LicenseAccessor.GetLicense()) || SubscriptionChecker.IsSubscription(LicenseAccessor.GetLicense())) && ExpiryChecker.IsExpired(LicenseAccessor.GetLicense()))
                        IsApp.m_eLicenseStatus = IsApp.ELicenseState.LicenseExpired;
                    else if (LicenseStatusChecker.HasFlag((int)LicenseStatusReader.GetStatus(LicenseAccessor.GetLicense()), LICENSE_STATUS_EXCEEDED_INSTANCES))
                        IsApp.m_eLicenseStatus = IsApp.ELicenseState.LicenseExceededAllowedInstances;
                    else if (ServerErrorReader.GetServerError(LicenseAccessor.GetLicense()) == QlmLicenseLib.EServerErrorCode.ConnectionToServer_MaxDaysOfflineExceeded)
                        IsApp.m_eLicenseStatus = IsApp.ELicenseState.LicenseOffline;
                    else
                        IsApp.m_eLicenseStatus = IsApp.ELicenseState.LicenseInvalid;
                }

                KeyTracker.Track(LicenseCheckEncoder.GetActivationKey(LicenseAccessor.GetLicense()));

                // The validation message is kept so other code can show it later, whichever branch
                // ran.
                IsApp.licenseEvaluationMessage = strMsg;

                Logger.Log(MessageFormatter3.Format(StringTable.Get(278010), licenseKey, strComputerID, IsApp.m_eLicenseStatus, strMsg),
                        5, StringTable.Get(278001));
            }
            catch (System.Exception er)
            {
                // An exception returns false, leaving the state as last assigned before the throw
                // (LicenseInvalid if nothing else ran).
                ErrorLogger.LogException(er, StringTable.Get(277694), 35, StringTable.Get(278001));
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Updates the LastAccessedDate in the QlmAnalytics and CustomerLicense tables
        /// </summary>
        /// <returns></returns>
        public static bool AnalyticsUpdateLastAccessedDate()
        {
            // Returns false when AnalyticsUpdater throws, after logging; otherwise it passes on
            // the updater's own result.
            bool success = false;

            try
            {
                success = AnalyticsUpdater.UpdateLastAccessedDate(LicenseAccessor.GetLicense());
            }
            catch (System.Exception ex)
            {
                ErrorLogger.LogException(ex, StringTable.Get(273179), 35, StringTable.Get(272959));
            }

            return success;
        }
        #endregion

        #region get main web site
        public static string GetQlmWebServiceUrl(ref string strErrors)
        {
            // Asks HolderNode024.CheckConfigFileToUpdateUrls for a server URL, giving it a default
            // built from COMPANY_URL. When that returns an empty string, it falls back to the
            // product URL stored in qlmOptions, or to that option's default. qlmOptions must
            // already be loaded.
            string defaultUrl = IsApp.COMPANY_URL + StringTable.Get(272912);
            string productUrl = qlmOptions.GetData(StringTable.Get(273151), IsApp.COMPANY_URL + StringTable.Get(273134));
            string demoLicenseServerUrl;

            strErrors = String.Empty;

            string proxyServer = String.Empty;
            string proxyUserName = String.Empty;
            string proxyPassword = String.Empty;

            // Proxy settings are passed along only when the proxy data is valid and has a
            // non-blank address; otherwise all three stay empty strings.
            if (QlmProxyData.proxyData != null)
            {
                if (ProxyDataValidator.IsValid(QlmProxyData.proxyData)
                    && String.IsNullOrWhiteSpace(ProxyAddressReader.GetAddress(QlmProxyData.proxyData)) == false)
                {
                    proxyServer = ProxyAddressReader.GetAddress(QlmProxyData.proxyData);
                    proxyUserName = ProxyCredentialReader.GetUserName(QlmProxyData.proxyData);
                    // The stored proxy password is decrypted with IsApp.ISGUIDE before use, the
                    // same way SetupProxyServer does.
                    proxyPassword = Decryptor.Decrypt(ProxyPasswordReader.GetPassword(QlmProxyData.proxyData), IsApp.ISGUIDE);
                }
            }

            // Arguments go in the order server, password, user name; any errors from the lookup
            // come back through strErrors.
            demoLicenseServerUrl = HolderNode024.CheckConfigFileToUpdateUrls(defaultUrl, proxyServer, proxyPassword, proxyUserName, ref strErrors);

            if (demoLicenseServerUrl.Length == 0)
                demoLicenseServerUrl = productUrl;

            return demoLicenseServerUrl;
        }
        #endregion

        #region CheckForUpdates
        /// <summary>
        /// Check for updates using this version
        /// </summary>
        /// <param name="thisVersion"></param>
        /// <param name="lastVersion"></param>
        /// <param name="downloadUrl"></param>
        /// <param name="notes"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool CheckForUpdates(ref System.Version thisVersion, ref System.Version lastVersion,
            ref string downloadUrl, ref string notes, ref string error)
        {
            // Compares the running version, parsed from IsApp.SOFTWARE_VERSION, with the latest
            // version the update service reports for this product and major.minor. Returns true
            // only when VersionComparer.IsNewer says the reported version is newer. Any exception
            // returns false after logging.
            string strUpdates = string.Empty;
            string updateError = String.Empty;
            bool bReturn = false;

            error = String.Empty;

            try
            {
                thisVersion = VersionParser.Parse(IsApp.SOFTWARE_VERSION);

                // The update checker is initialized before the query on every call.
                UpdateCheckInitializer.Initialize();

                strUpdates = UpdateChecker.GetLatestVersion(LicenseAccessor.GetLicense(), String.Empty, IsApp.PRODUCT_ID,
                    IsApp.MAJOR_VERSION, IsApp.MINOR_VERSION, ref downloadUrl,
                        ref notes, ref updateError);

                // An empty reply means no update information, so lastVersion is set equal to
                // thisVersion and the error text from the service is passed back to the caller.
                if (strUpdates.Length <= 0)
                {
                    error = updateError;
                    lastVersion = thisVersion;  // no updates available
                    Logger2.Log(StringTable.Get(273056) + updateError, 75, StringTable.Get(273789));
                }
                else
                    lastVersion = VersionParser.Parse(strUpdates);

                if (VersionComparer.IsNewer(lastVersion, thisVersion))
                    bReturn = true;
            }
            catch (Exception er)
            {
                ErrorLogger.LogException(er, MessageFormatter4.Format(StringTable.Get(273766), IsApp.SOFTWARE_VERSION, strUpdates), 60, StringTable.Get(273789));
                bReturn = false;
            }

            return bReturn;
        }

        /// <summary>
        /// Check for updates using the specified activationKey and computerKey
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        /// <param name="thisVersion"></param>
        /// <param name="lastVersion"></param>
        /// <param name="downloadUrl"></param>
        /// <param name="notes"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool CheckForUpdates(string activationKey, string computerKey, ref System.Version thisVersion, ref System.Version lastVersion,
            ref string downloadUrl, ref string notes, ref string error)
        {
            // Works like the other overload but sends the given activation and computer keys with
            // the query. When the reply is empty, the error text is run through
            // ActivationGate.ParseData on a fresh license so that error receives the parsed
            // message rather than the raw service text.
            string strUpdates = string.Empty, updateError = String.Empty;
            bool bReturn = false;
            ILicenseInfo license = null;

            error = String.Empty;

            try
            {
                thisVersion = VersionParser.Parse(IsApp.SOFTWARE_VERSION);

                UpdateCheckInitializer.Initialize();

                // strUpdates is passed by ref and also assigned the return value; the assignment
                // happens after the call returns, so the returned string is what the checks below
                // see.
                strUpdates = LicensedUpdateChecker.GetLatestVersion(LicenseAccessor.GetLicense(), String.Empty, activationKey,
                    computerKey, IsApp.PRODUCT_ID,
                    IsApp.MAJOR_VERSION, IsApp.MINOR_VERSION, ref strUpdates, ref downloadUrl,
                        ref notes, ref updateError);

                if (strUpdates.Length <= 0)
                {
                    lastVersion = thisVersion;  // no updates available
                    license = LicenseInfoFactory.CreateLicenseFileFormat();
                    // The raw updateError is parsed into a throwaway license object only to fill
                    // error; the parsed license is not kept.
                    ActivationGate.ParseData(LicenseFactory2.Parse(false, String.Empty, String.Empty, String.Empty, false), updateError, ref license, ref error);

                    Logger2.Log(StringTable.Get(273686) + error, 105, StringTable.Get(273892));
                }
                else
                    lastVersion = VersionParser.Parse(strUpdates);

                if (VersionComparer.IsNewer(lastVersion, thisVersion))
                    bReturn = true;
            }
            catch (Exception er)
            {
                ErrorLogger.LogException(er, MessageFormatter4.Format(StringTable.Get(285898), IsApp.SOFTWARE_VERSION, strUpdates), 110, StringTable.Get(273892));
                bReturn = false;
            }

            return bReturn;
        }
        #endregion

        #region CheckLicenseFile
        /// <summary>
        /// Parses the local license file and passes it to QlmLicense.VerifyLicense. The file counts
        /// as valid only when the returned hash equals LICENSE_VALID_CODE. On failure it marks the
        /// state invalid, sets strMsg to the standard failure message, logs the hash (0 if parsing
        /// threw) and stores the message in IsApp.licenseEvaluationMessage.
        /// </summary>
        public static bool CheckLicenseFile(ref string strMsg)
        {
            bool bIsValid = false;
            ulong hashCode = 0;
            QlmLicense license = null;

            try
            {
                // license is a fresh local set to null just above, so this condition is always
                // true and the file is parsed on every call.
                if (license == null)
                    license = LicenseFactory2.Parse(true, String.Empty, String.Empty, String.Empty, false);

                hashCode = QlmLicense.VerifyLicense(license, string.Empty, IsApp.ISGUIDE);

                if (hashCode == LICENSE_VALID_CODE)
                { bIsValid = true; }
            }
            catch (Exception er)
            {
                ErrorLogger.LogException(er, StringTable.Get(286461), 40, StringTable.Get(286444));
                bIsValid = false;
            }

            // strMsg is left untouched on success; only failures write to it.
            if (!bIsValid)
            {
                strMsg = QlmUtils.GetLicenseFailedMessage();
                LicenseStateSetter.Set(IsApp.ELicenseState.LicenseInvalid);

                Logger2.Log(MessageFormatter2.Format(StringTable.Get(278615), hashCode), 45, StringTable.Get(286444));

                IsApp.licenseEvaluationMessage = strMsg;
            }

            return bIsValid;
        }
        #endregion

        #region Encryption
        /// <summary>
        /// The current time in ticks is joined into the plaintext, so encrypting the same data
        /// twice gives different output. The alternate scheme formats the data, a separator and the
        /// ticks, then applies XorExtra.EncG with the caller's key. The default scheme joins the
        /// machine-ID string, the key, the data and the ticks with the separator and encrypts that
        /// with the machine-ID string as the key.
        /// </summary>
        public static string EncryptData(string data, string encryptionKey)
        {
            DateTime timestamp = DateTime.Now;

            if (UseAlternateEncryption)
                return XorExtra.EncG(StringFormatter.Format(data, StringTable.Get(278722), timestamp.Ticks.ToString()), encryptionKey);
            else
                return Encryptor.EncryptXn(KeyMaterialConverter.ToKeyString(KeyMaterialProvider2.GetMachineId()) + StringTable.Get(278722) + encryptionKey + StringTable.Get(278722) + data + StringTable.Get(278722) + timestamp.Ticks, KeyMaterialConverter.ToKeyString(KeyMaterialProvider2.GetMachineId()));
        }

        /// <summary>
        /// Encrypt data used to communicate with web server
        /// </summary>
        /// <param name="data">data used to communicate with the webservice</param>
        /// <param name="encryptionKey">encryption key to encrypt data</param>
        /// <param name="newEncryption">selects the encryption scheme</param>
        /// <returns></returns>
        public static string EncryptData(string data, string encryptionKey, bool newEncryption)
        {
            // Same two layouts as the two-argument overload, but the caller's flag picks the
            // scheme instead of UseAlternateEncryption, and a different string-table entry serves
            // as the separator.
            DateTime timestamp = DateTime.Now;

            if (newEncryption)
                return XorExtra.EncG(StringFormatter.Format(data, StringTable.Get(278709), timestamp.Ticks.ToString()), encryptionKey);
            else
                return Encryptor.EncryptXn(KeyMaterialConverter.ToKeyString(KeyMaterialProvider2.GetMachineId()) + StringTable.Get(278709) + encryptionKey + StringTable.Get(278709) + data + StringTable.Get(278709) + timestamp.Ticks, KeyMaterialConverter.ToKeyString(KeyMaterialProvider2.GetMachineId()));
        }
        #endregion

        #region ParseResults
        /// <summary>
        /// Parse the results and return it as outputs
        /// </summary>
        /// <param name="results"></param>
        /// <param name="output"></param>
        /// <param name="imageIndex"></param>
        public static void ParseResults1(string results, string encKey, bool saveLicenseXml, out string output, out int imageIndex, out string data, ref bool hasErrors)
        {
            // Reads a reply XML and looks up a fixed sequence of child nodes under its root. Each
            // node found changes output, data or imageIndex, and a later node overwrites the index
            // set by an earlier one. For example, an error node followed by a data node ends with
            // imageIndex 0 while hasErrors stays true. If no known node is present, the output
            // stays empty and imageIndex stays -1. hasErrors is only ever set to true here.
            XmlDocument myDoc;
            XmlNode nodeRoot, node, customerNode;
            String strLicenceKey = String.Empty;
            String strSchemaKey = String.Empty;
            String strProdKey = String.Empty;

            output = String.Empty;
            data = String.Empty;
            imageIndex = -1;

            try
            {
                // A null reply sets hasErrors and returns with empty output and imageIndex -1.
                if (results == null)
                {
                    hasErrors = true;
                    return;
                }

                myDoc = new XmlDocument();
                // A null XmlResolver stops LoadXml from fetching external DTDs or entities named
                // in the reply.
                myDoc.XmlResolver = null;
                myDoc.LoadXml(results);

                nodeRoot = myDoc.SelectSingleNode(StringTable.Get(278670));
                if (nodeRoot != null)
                {
                    node = nodeRoot.SelectSingleNode(StringTable.Get(279400));
                    if (node != null)
                    {
                        output = node.InnerText;
                        imageIndex = 0;
                    }

                    node = nodeRoot.SelectSingleNode(StringTable.Get(279366));
                    if (node != null)
                    {
                        XmlUtils.ParseResultMultipleFormat(node.InnerText, 55, StringTable.Get(279139));
                    }

                    // The error text is appended, not assigned, so a preceding normal message
                    // stays at the front of output.
                    node = nodeRoot.SelectSingleNode(StringTable.Get(290851));
                    if (node != null)
                    {
                        output += StringTable.Get(290853);
                        output += node.InnerText;
                        imageIndex = 2;
                        hasErrors = true;
                    }

                    node = nodeRoot.SelectSingleNode(StringTable.Get(290859));
                    if (node != null)
                    {
                        data = node.InnerText;
                        output += MessageFormatter2.Format(StringTable.Get(290836), data);
                        imageIndex = 0;
                    }

                    // The product, license and schema keys are looked up under the root, not under
                    // the customer node, and all three reset to empty each time this block runs.
                    customerNode = nodeRoot.SelectSingleNode(StringTable.Get(291689));
                    if (customerNode != null)
                    {
                        strLicenceKey = String.Empty;
                        strSchemaKey = String.Empty;
                        strProdKey = String.Empty;

                        node = nodeRoot.SelectSingleNode(StringTable.Get(291673));
                        if (node != null)
                            strProdKey = node.InnerText;

                        node = nodeRoot.SelectSingleNode(StringTable.Get(291653));
                        if (node != null)
                            strLicenceKey = node.InnerText;

                        node = nodeRoot.SelectSingleNode(StringTable.Get(291632));
                        if (node != null)
                        {
                            strSchemaKey = node.InnerText;
                            // A products file is written only when the schema-key node exists and
                            // the caller asked for it; its name is built from the schema key plus
                            // a suffix inside IsApp.UserDir, and encKey is used only for this
                            // save.
                            if (saveLicenseXml == true)
                            {
                                LicenseFileValidator.SaveProductsXml(Path.Combine(IsApp.UserDir, strSchemaKey + StringTable.Get(291603)), strProdKey, strLicenceKey, strSchemaKey, encKey);
                            }
                        }

                        data = customerNode.InnerText;
                        output += MessageFormatter3.Format(StringTable.Get(291806), data, strLicenceKey, strProdKey, strSchemaKey);
                        imageIndex = 0;
                    }
                }
            }
            catch (Exception er)
            {
                // Any exception, including malformed XML, replaces the whole output with the
                // exception text and the raw reply, and marks it as an error.
                imageIndex = 2;

                output = MessageFormatter4.Format(StringTable.Get(292851), er.ToString(), results);
                hasErrors = true;
            }
        }

        /// <summary>
        /// This function should return a license object that contains the 
        /// license information and an error message if any
        /// </summary>
        /// <param name="results"></param>
        /// <param name="output"></param>
        public static QlmLicenseLib.ILicenseInfo ParseResults(string results, string encKey, bool saveLicenseXml, out string output, out string data, ref bool hasErrors)
        {
            // Parses the reply with ActivationGate.ParseData into a license-file-format object.
            // For a null reply it returns null with hasErrors set. In every other case it returns
            // the license object, even after a failed parse or an exception, so callers must check
            // hasErrors rather than test for null. output gets the parser's message either way.
            output = String.Empty;
            data = String.Empty;

            QlmLicenseLib.ILicenseInfo license = LicenseInfoFactory.CreateLicenseFileFormat();

            try
            {

                if (results == null)
                {
                    hasErrors = true;
                    return null;
                }

                QlmLicenseLib.QlmLicense lic = LicenseFactory2.Parse(false, string.Empty, string.Empty, string.Empty, false);

                String strError = String.Empty;

                if (ActivationGate.ParseData(lic, results, ref license, ref strError))
                {
                    output = strError; // results was parsed properly

                    hasErrors = false;
                    // data prefers the license ID and falls back to the user data when the ID is
                    // empty.
                    if (LicenseIdNormalizer.GetData(license).Length > 0)
                        data = LicenseIdNormalizer.GetData(license);
                    else
                        data = ActivationKeyNormalizer.GetUserData(license);
                }
                else
                {
                    output = strError;
                    hasErrors = true;
                }
            }
            catch (Exception er)
            {
                hasErrors = true;
                output = MessageFormatter4.Format(StringTable.Get(293856), er.ToString(), results);
            }

            return license;
        }

        /// <summary>
        /// Parses the results and returns the status messages in a list
        /// </summary>
        /// <param name="results"></param>
        /// <param name="output"></param>
        public static void ParseResults(string results, string encKey, bool saveLicenseXml, out List<QlmApp.OutputStatus> output, out string data, ref bool hasErrors)
        {
            // List form of the license-format parse. A successful parse yields the parser message
            // as an OK entry, followed by a second OK entry with the products text if that text is
            // non-empty. A failed parse or an exception yields exactly one error entry. A null
            // reply returns an empty list with hasErrors set.
            output = new List<QlmApp.OutputStatus>();
            data = String.Empty;

            try
            {
                if (results == null)
                {
                    hasErrors = true;
                    return;
                }

                QlmLicenseLib.QlmLicense lic = LicenseFactory2.Parse(false, string.Empty, string.Empty, string.Empty, false);
                QlmLicenseLib.ILicenseInfo license = LicenseInfoFactory.CreateLicenseFileFormat();
                String strError = String.Empty;

                if (ActivationGate.ParseData(lic, results, ref license, ref strError))
                {
                    QlmApp.OutputStatus status = new QlmApp.OutputStatus(strError, QlmApp.IMG_OK);
                    output.Add(status);

                    // The products text is read twice: once to test its length and again to store
                    // it.
                    if (LicenseProductsReader.GetProducts(license).Length > 0)
                    {
                        status = new QlmApp.OutputStatus(LicenseProductsReader.GetProducts(license), QlmApp.IMG_OK);
                        output.Add(status);
                    }

                    hasErrors = false;

                    if (LicenseIdNormalizer.GetData(license).Length > 0)
                        data = LicenseIdNormalizer.GetData(license);
                    else
                        data = ActivationKeyNormalizer.GetUserData(license);
                }
                else
                {
                    QlmApp.OutputStatus status = new QlmApp.OutputStatus(strError, QlmApp.IMG_ERROR);
                    output.Add(status);
                    hasErrors = true;
                }
            }
            catch (Exception er)
            {
                QlmApp.OutputStatus outputStatus = new QlmApp.OutputStatus(MessageFormatter4.Format(StringTable.Get(293389), er.ToString(), results),
                    QlmApp.IMG_ERROR);

                output.Add(outputStatus);
                hasErrors = true;
            }
        }

        /// <summary>
        /// Parses the results and returns the output in ArrayLists
        /// </summary>
        /// <param name="results"></param>
        /// <param name="output"></param>
        /// <param name="imageIndex"></param>
        public static void ParseAllResults(string results, string encKey, bool saveLicenseXml, System.Collections.ArrayList output, System.Collections.ArrayList imageIndex, out string data, ref bool hasErrors)
        {
            // Calls the main overload with an empty prefix. The callee only adds items to the
            // lists and never reassigns them, so the caller's ArrayLists receive the lines even
            // though they are passed by value here.
            ParseAllResults(results, String.Empty, encKey, saveLicenseXml, ref output, ref imageIndex, out data, ref hasErrors);
        }

        /// <summary>
        /// This function parses the results and returns the output in ArrayLists.
        /// 'output' contains the string to display (adding new lines
        /// for each product's license record)
        /// 'imageIndex' contains the integer images to show for the status per line of output
        /// </summary>
        /// <param name="results"></param>
        /// <param name="output"></param>
        /// <param name="imageIndex"></param>
        public static void ParseAllResults(string results, string prefix, string encKey, bool saveLicenseXml, ref System.Collections.ArrayList output, ref System.Collections.ArrayList imageIndex, out string data, ref bool hasErrors)
        {
            // Adds one line to output and one index to imageIndex for each recognized child of the
            // reply root, keeping the two lists in step. prefix, when not blank, is put in front
            // of each line's text. For example, a normal child with text A and an error child with
            // text B, with prefix "> ", add lines "> A" and "> B" with indexes 0 and 2, and set
            // hasErrors.
            XmlDocument myDoc;
            XmlNode nodeRoot, node, tNode;
            XmlNodeList nodeList;
            IEnumerator ienum;
            string str;
            String strPKKey = String.Empty;
            String strLicenceKey = String.Empty;
            String strSchemaKey = String.Empty;

            data = String.Empty;

            try
            {
                // A null, empty or whitespace reply adds a single error line and returns without
                // parsing.
                if (String.IsNullOrWhiteSpace(results))
                {
                    hasErrors = true;
                    imageIndex.Add(QlmApp.IMG_ERROR);
                    output.Add(MessageFormatter3.Format(StringTable.Get(288510)));
                    return;
                }

                myDoc = new XmlDocument();
                myDoc.XmlResolver = null;
                myDoc.LoadXml(results);

                // If the root node is missing, reading ChildNodes throws, and the catch below
                // turns that into a single error line.
                nodeRoot = myDoc.SelectSingleNode(StringTable.Get(288420));
                nodeList = nodeRoot.ChildNodes;
                if (nodeList != null)
                {
                    ienum = nodeList.GetEnumerator();

                    while (ienum.MoveNext())
                    {
                        node = (XmlNode)ienum.Current;
                        str = node.InnerText;
                        if (!String.IsNullOrWhiteSpace(prefix))
                            str = prefix + str;

                        // The name checks are independent ifs, not else-ifs, so a name equal to
                        // more than one entry would add more than one line.
                        if (node.Name == StringTable.Get(288408))
                        {
                            output.Add(str);
                            imageIndex.Add(QlmApp.IMG_OK);
                        }

                        if (node.Name == StringTable.Get(288385))
                        {
                            output.Add(str);
                            imageIndex.Add(QlmApp.IMG_WARNING);
                        }

                        if (node.Name == StringTable.Get(288393))
                        {
                            output.Add(str);
                            imageIndex.Add(QlmApp.IMG_ERROR);
                            hasErrors = true;
                        }

                        if (node.Name == StringTable.Get(289139))
                        {
                            // data holds the last data or customer node seen, because every match
                            // overwrites it.
                            data = str;
                            output.Add(MessageFormatter2.Format(StringTable.Get(289130), data));
                            imageIndex.Add(QlmApp.IMG_OK);
                        }

                        if (node.Name == StringTable.Get(289102))
                        {
                            strPKKey = String.Empty;
                            strLicenceKey = String.Empty;
                            strSchemaKey = String.Empty;

                            // SelectSingleNode searches from the root and returns the first match,
                            // so every customer node in one reply reports the same product,
                            // license and schema keys.
                            tNode = nodeRoot.SelectSingleNode(StringTable.Get(289072));
                            if (tNode != null)
                                strPKKey = tNode.InnerText;

                            tNode = nodeRoot.SelectSingleNode(StringTable.Get(289048));
                            if (tNode != null)
                                strLicenceKey = tNode.InnerText;

                            tNode = nodeRoot.SelectSingleNode(StringTable.Get(289173));
                            if (tNode != null)
                            {
                                strSchemaKey = tNode.InnerText;
                                if (saveLicenseXml == true)
                                {
                                    LicenseFileValidator.SaveProductsXml(Path.Combine(IsApp.UserDir, strSchemaKey + StringTable.Get(300030)), strPKKey, strLicenceKey, strSchemaKey, encKey);
                                }
                            }

                            data = str;

                            output.Add(MessageFormatter3.Format(StringTable.Get(299994), data, strLicenceKey, strPKKey, strSchemaKey));
                            imageIndex.Add(QlmApp.IMG_OK);
                        }
                    }
                }
            }
            catch (Exception er)
            {
                // An exception in the middle of the loop keeps the lines already added and appends
                // one error line with the exception text and the raw reply.
                imageIndex.Add(QlmApp.IMG_ERROR);

                hasErrors = true;
                output.Add(MessageFormatter4.Format(StringTable.Get(299942), er.ToString(), results));
            }
        }
        #endregion

        #region SetupProxyServer
        /// <summary>
        /// This function applies the stored proxy information to the license
        /// </summary>
        public static void SetupProxyServer()
        {
            // Copies QlmProxyData.proxyData onto the shared license object and does nothing when
            // no proxy data exists. Server, user and password are copied only when the data is
            // valid and has a non-blank address. Otherwise, those fields keep their earlier values
            // while the usage flag is still updated.
            string proxyPassword = String.Empty;
            int proxyPort = -1;

            if (QlmProxyData.proxyData != null)
            {
                ProxyUsageSetter.Set(LicenseAccessor.GetLicense(), ProxyDataValidator.IsValid(QlmProxyData.proxyData));

                if (ProxyDataValidator.IsValid(QlmProxyData.proxyData)
                    && String.IsNullOrWhiteSpace(ProxyAddressReader.GetAddress(QlmProxyData.proxyData)) == false)
                {
                    ProxyServerSetter.Set(LicenseAccessor.GetLicense(), ProxyAddressReader.GetAddress(QlmProxyData.proxyData));
                    ProxyUserSetter.Set(LicenseAccessor.GetLicense(), ProxyCredentialReader.GetUserName(QlmProxyData.proxyData));
                    proxyPassword = Decryptor.Decrypt(ProxyPasswordReader.GetPassword(QlmProxyData.proxyData), IsApp.ISGUIDE);
                    ProxyPasswordSetter.Set(LicenseAccessor.GetLicense(), proxyPassword);
                }

                ProxyEnabledSetter.Set(LicenseAccessor.GetLicense(), ProxyEnabledChecker.IsEnabled(QlmProxyData.proxyData));

                // When the enabled flag is off, the address is cleared and the port set to -1.
                // When it is on with a blank port, the method returns after setting the address
                // and leaves the earlier port in place.
                if (ProxyEnabledChecker.IsEnabled(QlmProxyData.proxyData))
                {
                    ProxyAddressSetter.Set(LicenseAccessor.GetLicense(), ProxyAddressReader2.GetAddress(QlmProxyData.proxyData));

                    if (String.IsNullOrWhiteSpace(ProxyPortReader.GetPort(QlmProxyData.proxyData)))
                        return;

                    // proxyPort starts at -1, so -1 is what gets passed to the license if
                    // IntParser.TryParse leaves it unchanged on text that is not a number.
                    proxyPort = -1;
                    IntParser.TryParse(ProxyPortReader.GetPort(QlmProxyData.proxyData), ref proxyPort);
                    ProxyPortSetter.Set(LicenseAccessor.GetLicense(), proxyPort);
                    return;
                }

                ProxyAddressSetter.Set(LicenseAccessor.GetLicense(), String.Empty);
                ProxyPortSetter.Set(LicenseAccessor.GetLicense(), -1);
            }
        }
        #endregion

        #region UpdateConfig1, UpdateConfig
        /// <summary>
        /// Edits the per-user roaming configuration file as XML, and only when that file already
        /// exists. It makes sure a settings element exists under the parent node, adds a child with
        /// two attributes if that child is missing, and adds an entry if the selection query finds
        /// none. It then saves through ConfigurationSaver and rewrites the file from the edited
        /// document. Errors are logged, not thrown.
        /// </summary>
        public static void UpdateConfig1()
        {
            System.Configuration.Configuration config;

            try
            {
                config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);

                String strPath = config.FilePath;
                if (strPath.Length > 0 && File.Exists(strPath))
                {
                    XmlDocument xmlDoc = XmlFileLoader.Load(strPath);

                    XmlNode node = null;
                    XmlNode parentNode = null;
                    XmlNode settingsNode;

                    // The final true argument, used again below when the child is missing, is
                    // passed where the node may need to be created; the settings lookup passes
                    // false and handles a missing node itself.
                    parentNode = XmlNodeSelector.SelectNode(xmlDoc, xmlDoc, StringTable.Get(296368), true);

                    settingsNode = XmlNodeSelector.SelectNode(xmlDoc, parentNode, StringTable.Get(300814), false);

                    if (settingsNode == null)
                    {
                        // A new settings element goes in front of the parent's first child when
                        // there is one, otherwise it is appended.
                        XmlNode firstChild = SingletonHolder019.Get(parentNode);
                        settingsNode = xmlDoc.CreateElement(StringTable.Get(300814));

                        if (firstChild != null)
                            NodeInserter.Insert(parentNode, settingsNode, firstChild);
                        else
                            parentNode.AppendChild(settingsNode);
                    }

                    node = XmlNodeSelector.SelectNode(xmlDoc, settingsNode, StringTable.Get(296337), false);
                    if ((null == node))
                    {
                        node = XmlNodeSelector.SelectNode(xmlDoc, settingsNode, StringTable.Get(296337), true);
                        AttributeSetter.SetAttribute(xmlDoc, node, StringTable.Get(296020), StringTable.Get(295999));
                        AttributeSetter.SetAttribute(xmlDoc, node, StringTable.Get(295958), StringTable.Get(295936));
                    }

                    // A null or empty result adds one element with three attributes and a child,
                    // under the node ensured above.
                    XmlNodeList addedNodes = xmlDoc.SelectNodes(StringTable.Get(296086));
                    if (addedNodes == null || XmlIntParser.GetCount(addedNodes) == 0)
                    {
                        XmlNode addNode = xmlDoc.CreateElement(StringTable.Get(296804));

                        AttributeSetter.SetAttribute(xmlDoc, addNode, StringTable.Get(296020), StringTable.Get(297694));
                        AttributeSetter.SetAttribute(xmlDoc, addNode, StringTable.Get(295958), StringTable.Get(296812));
                        AttributeSetter.SetAttribute(xmlDoc, addNode, StringTable.Get(297627), StringTable.Get(298365));
                        ElementAdder.Add(xmlDoc, addNode, StringTable.Get(297726), false);

                        node.AppendChild(addNode);
                    }

                    // The Configuration object is saved first; the indented XML written just below
                    // then replaces the file's contents with the edited document.
                    ConfigurationSaver.Save(config);

                    System.IO.StringWriter sw = new System.IO.StringWriter();
                    System.Text.Encoding encoding = EncodingSelector.GetEncoding(false);
                    XmlTextWriter xtw = new XmlTextWriter(sw);
                    xtw.Formatting = System.Xml.Formatting.Indented;
                    XmlDocumentWriter.Write(xmlDoc, xtw);
                    string strConfig = sw.ToString();

                    // The writer is disposed in the finally block so the file handle is released
                    // even if the write throws.
                    XmlTextWriter xw = new XmlTextWriter(strPath, encoding);
                    try
                    {
                        RawXmlWriter.Write(xw, strConfig);
                    }
                    finally
                    {
                        if (xw != null)
                            xw.Dispose();
                    }
                }
            }
            catch (System.Exception er)
            {
                ErrorLogger.LogException(er, StringTable.Get(298311), 70, StringTable.Get(298091));
            }
        }

        /// <summary>
        /// Merges sections from a mapped configuration file, found at the executing assembly's
        /// location plus a suffix, into the per-user roaming configuration. Only sections missing
        /// from the user group are copied, so values the user already has are never overwritten.
        /// Each copy is a new instance of the source section's type carrying the source's raw XML.
        /// The result is saved in Full mode with forceSaveAll.
        /// </summary>
        public static void UpdateConfig()
        {
            System.Configuration.Configuration config = null;
            System.Reflection.Assembly assembly = null;

            try
            {
                config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);

                assembly = System.Reflection.Assembly.GetExecutingAssembly();

                var configFile = new System.Configuration.ExeConfigurationFileMap();

                configFile.ExeConfigFilename = assembly.Location + StringTable.Get(309324);
                var currConfig = ConfigurationManager.OpenMappedExeConfiguration(configFile, System.Configuration.ConfigurationUserLevel.None);

                var strPath = config.FilePath;
                if (strPath.Length > 0 && File.Exists(strPath))
                {
                    // The same section-group name is read from both files; a null group in either
                    // one would throw here and be logged by the catch.
                    var settings = config.SectionGroups[StringTable.Get(309263)];
                    var sourceSettings = currConfig.SectionGroups[StringTable.Get(309263)];

                    foreach (object groupAsObj in sourceSettings.Sections)
                    {
                        var section = (System.Configuration.ConfigurationSection)groupAsObj;

                        if (settings.Sections[section.SectionInformation.Name] == null)
                        {
                            ConfigurationSection copy = (ConfigurationSection)Activator.CreateInstance(section.GetType());
                            copy.SectionInformation.SetRawXml(section.SectionInformation.GetRawXml());
                            config.SectionGroups[StringTable.Get(309263)].Sections.Add(section.SectionInformation.Name, copy);
                        }
                    }

                    config.SaveAs(strPath, System.Configuration.ConfigurationSaveMode.Full, true);
                }
            }
            catch (System.Exception er)
            {
                ErrorLogger.LogException(er, StringTable.Get(309498), 70, StringTable.Get(309449));
            }
        }
        #endregion

        #region Misc functions
        /// <summary>
        /// Treats null, empty or whitespace as none, and also any address whose normalized form
        /// matches the string-table entry case-insensitively.
        /// </summary>
        public static bool IsEmailNone(string email)
        {
            if (String.IsNullOrWhiteSpace(email) 
                || String.Compare(CaptionNormalizer.Normalize(email), StringTable.Get(309378), true) == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Each value after DoNotAggregate is a distinct power of two; the Description text
        /// supplies the label shown for each option.
        /// </summary>
        public enum EAggregateEmails
        {
            [Description("Do Not Aggregate")]
            DoNotAggregate = 0,
            [Description("Per Subscription")]
            PerSubscription = 1,
            [Description("Per Order")]
            PerOrder = 2,
            [Description("Per Email")]
            PerEmail = 4,
            [Description("Per UserGroup")]
            PerUserGroup = 8
        };

        /// <summary>
        /// Plain sequential values 0 to 3, so exactly one option applies at a time.
        /// </summary>
        public enum EProductOverwriteOptions
        {
            [Description("Not Set")]
            None = 0,
            [Description("Overwrite Existing Products")]
            Overwrite = 1,
            [Description("Overwrite All Products, discard new products")]
            OverwriteAndDiscard = 2,
            [Description("Do not Overwrite")]
            DoNotOverwrite = 3
        };

        /// <summary>
        /// Each recipient is a separate bit, so a combination such as Customer and UserGroupOwner
        /// has the value 3.
        /// </summary>
        public enum ESendMailTo
        {
            [Description("Customer")]
            Customer = 1,
            [Description("User Group Owner")]
            UserGroupOwner = 2,
            [Description("Organization Primary Contact")]
            OrganizationPrimaryContact = 4,
            [Description("Organization Secondary Contact")]
            OrganizationSecondaryContact = 8,
            [Description("Email Distribution List")]
            EmailDistributionList = 16
        };
        #endregion

        /// <summary>
        /// Pairs a display message with one of the IMG_* indexes; the list overload of ParseResults
        /// returns these.
        /// </summary>
        public class OutputStatus
        {
            /// <summary>
            /// Status Message
            /// </summary>
            public string message;

            /// <summary>
            /// Image Index to visually show status on the screen
            /// index and values are (see constants above)
            /// 0 = ok
            /// 1 = warning
            /// 2 = error
            /// </summary>
            public int imageIndex;

            /// <summary>
            /// Stores both values unchanged; imageIndex is not checked against the IMG_* range.
            /// </summary>
            public OutputStatus(string message, int imageIndex)
            {
                this.message = message;
                this.imageIndex = imageIndex;
            }
        }

        #region Event Types
        /// <summary>
        /// Each value is its own bit, 1, 2, 4 and 8.
        /// </summary>
        public enum EventType
        {
            Error = 1,
            Warning = 2,
            Information = 4,
            Verbose = 8,
        };
        #endregion

        #region Theme
        /// <summary>
        /// Implicit values: Light 0, Medium 1, Dark 2.
        /// </summary>
        public enum EThemeDarkness
        {
            Light = 0,
            Medium,
            Dark,
        }

        /// <summary>
        /// First looks for an exact, case-insensitive match in the dark, medium and light lists, in
        /// that order. A name in none of them is normalized and reported as Dark if it contains
        /// either of two string-table entries. Any other name, including one matching nothing at
        /// all, falls back to Light.
        /// </summary>
        public static EThemeDarkness ThemeDarkness(string theme)
        {
            int i;
            string chkWord;

            for (i = 0; i < darkThemes.Length; i++)
            {
                chkWord = darkThemes[i];
                if (String.Compare(chkWord, theme, true) == 0)
                    return EThemeDarkness.Dark;
            }

            for (i = 0; i < mediumThemes.Length; i++)
            {
                chkWord = mediumThemes[i];
                if (String.Compare(chkWord, theme, true) == 0)
                    return EThemeDarkness.Medium;
            }

            for (i = 0; i < lightThemes.Length; i++)
            {
                chkWord = lightThemes[i];
                if (String.Compare(chkWord, theme, true) == 0)
                    return EThemeDarkness.Light;
            }

            // Only the substring test uses the normalized name; the list lookups above compare the
            // theme string as passed in.
            theme = FilterNormalizer.Normalize(theme);

            if (StringContainsChecker.Contains(theme, StringTable.Get(310105))
                || StringContainsChecker.Contains(theme, StringTable.Get(310061)))
                return EThemeDarkness.Dark;

            return EThemeDarkness.Light;
        }
        #endregion
    }
}
