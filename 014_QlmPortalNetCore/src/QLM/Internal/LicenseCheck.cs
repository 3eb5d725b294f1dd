/*
 * Wraps a main QlmLicense engine that holds a fixed product definition, key-storage settings and
 * server-validation options, and adds helpers that build short-lived QlmLicense engines for
 * portal, CAL, affiliates and extension licenses. Each constructor runs LicenseCheckSetup. Setup
 * configures the engine, caches the computer ID and redirector URL in static fields, and loads
 * stored keys into m_ActivationKey and m_ComputerKey. Later validation, release and reactivation
 * calls read and update those fields. Every secondary engine copies its proxy settings from the
 * main one through SetupProxyData and reuses m_CommunicationEncryptionKey, so the proxy must be
 * set on the main engine before those helpers run. Server results are kept in m_ServerErrorCode,
 * which also gates the analytics calls, and an optional timer repeats analytics and startup
 * validation.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Microsoft.Win32;
using QlmLicenseLib;

namespace QLM.Internal
{
    /// <summary>
    /// QLM License Verification Class
    /// </summary>
    public partial class LicenseCheck
    {
        /// <summary>
        /// The QLM log file identifier.
        /// </summary>
        private const string LOG_ID_STR = "LicenseCheck";
        /// <summary>
        /// The QLM service name
        /// </summary>
        private const string QLM_SERVICE_NAME = "Quick License Manager";

        #region Private Members

        /// <summary>
        /// QLM object.
        /// </summary>
        internal QlmLicense LicenseEngine;
        /// <summary>
        /// The key
        /// </summary>
        private string m_Key;
        /// <summary>
        /// The current config file
        /// </summary>
        private string m_Path;
        /// <summary>
        /// The activation key
        /// </summary>
        private string m_ActivationKey;
        /// <summary>
        /// The computer key
        /// </summary>
        private string m_ComputerKey;
        /// <summary>
        /// The analytics install ID
        /// </summary>
        private string m_InstallID;
        /// <summary>
        /// if we are evaluating
        /// </summary>
        private bool m_eval = false;
        /// <summary>
        /// if it is a subscription license
        /// </summary>
        private bool isAnnual = false;
        /// <summary>
        /// The license expired
        /// </summary>
        private bool licenseExpired = false;
        /// <summary>
        /// incorrect app version releases
        /// </summary>
        bool wrongProductVersion; 
        /// <summary>
        /// The license remaining days
        /// </summary>
        private int licenseRemainingDays = 0;

        /// <summary>
        /// Every constructor sets this to true before setup runs. LicenseCheckSetup then replaces
        /// it with its storeKeys argument, but only if setup gets that far without an exception.
        /// </summary>
        bool m_StoreKeys;
        /// <summary>
        /// Backing field for the NoLicenseKeyFound property, which reads and writes it directly.
        /// </summary>
        bool licenseKeyNotFound;

        /// <summary>
        /// License keys that are rejected
        /// </summary>
        private string[] m_BlockedKeys = {
                ResourceStrings.GetString(170089),
                ResourceStrings.GetString(170385),
                ResourceStrings.GetString(170254),
                ResourceStrings.GetString(171338),
                ResourceStrings.GetString(171677),
                ResourceStrings.GetString(171728),
                ResourceStrings.GetString(171529),
                ResourceStrings.GetString(171964),
                ResourceStrings.GetString(172011),
                ResourceStrings.GetString(171987),
                ResourceStrings.GetString(169100),
                ResourceStrings.GetString(166270)
				};

        /// <summary>
        /// Major and minor version passed to DefineProduct for the portal and CAL product
        /// definitions built in ActivatePortalLicense, ReleasePortalLicense, ReleasePortalCAL,
        /// ValidatePortalCALs and ActivatePortalCALs.
        /// </summary>
        public const int QLM_TORBEREL_MAJOR_VERSION = 20;
        public const int QLM_TORBEREL_MINOR_VERSION = 0;
        /// <summary>
        /// The main product definition in LicenseCheckSetup uses this major and minor pair. The
        /// major value is also used, with a minor of 0, for the affiliates and portal-validation
        /// engines, and QlmMajorVersion and QlmMinorVersion expose both values.
        /// </summary>
        private const int QLM_MAJOR_VERSION = 20;
        private const int QLM_MINOR_VERSION = 0;
        private const int PORTAL_MAJOR_VERSION = 20;
        private const int PORTAL_MINOR_VERSION = 0;

        /// <summary>
        /// The QLM version string
        /// </summary>
        private string QLM_VERSION_STRING = ResourceStrings.GetString(167531);
        /// <summary>
        /// Default web service address given to the portal, CAL and extension engines built below.
        /// The main engine and the affiliates, portal-validation and product-property engines take
        /// their URLs from resource strings instead.
        /// </summary>
        private const string QLM_SERVICE_URL_NEW = "https://qlm.example/QlmLicenseServerNetCore/api/v1/QlmApi";
        private const string QLM_CUSTOMER_SITE_URL = "https://qlm.example/TelbeDexmetcore";

        /// <summary>
        /// Created only when LicenseCheckSetup gets enableTimer true; otherwise it stays null and
        /// QlmTimerFrequency -1 is set on the engine instead. The timer keeps this instance as its
        /// state and calls QlmTimerEvent on a thread-pool thread.
        /// </summary>
        private System.Threading.Timer m_timer;
        /// <summary>
        /// Period between QlmTimerEvent calls, in milliseconds as System.Threading.Timer expects.
        /// The value comes from BlobArrayReader and is read by the field initializer, which runs
        /// before any constructor body.
        /// </summary>
        private int m_TimerPeriod = BlobArrayReader.GetInt32(1115);
        /// <summary>
        /// Last server error code recorded by ReactivateKey, ValidatePortalLicense,
        /// ValidateExtensionLicense and ValidatePortalCALs; the last three receive it as an out
        /// argument of ValidateLicenseOnServerEx2. Whenever it is not NoError, AddLicense and
        /// AnalyticsUpdateLastAccessedDate return true without contacting analytics, and callers
        /// can read or reset it through ServerErrorCode.
        /// </summary>
        private EServerErrorCode m_ServerErrorCode;
        /// <summary>
        /// Message paired with m_ServerErrorCode. ReactivateKey stores the server's error text
        /// here, or its info text when the error text is empty. ValidateExtensionLicense also
        /// passes this field to ParseResults as the message buffer.
        /// </summary>
        private string m_ServerErrorMessage = string.Empty;
        /// <summary>
        /// Holds the parsed reply of the latest ReactivateKey call. ReactivateKey replaces it with
        /// a fresh LicenseInfo before each parse, so no field carries over from an earlier reply.
        /// </summary>
        private ILicenseInfo serverLicenseInfo = new LicenseInfo();
        /// <summary>
        /// Computed once in LicenseCheckSetup and given to the main engine and to every secondary
        /// QlmLicense built in this class, so they all share one communication key. If setup fails
        /// before computing it, it stays null and the secondary engines receive null.
        /// </summary>
        private string m_CommunicationEncryptionKey;

        /// <summary>
        /// Powers of two, so these values can be combined with bitwise OR and tested with bitwise
        /// AND.
        /// </summary>
        internal const int StatusFlag1 = 1;
        internal const int StatusFlag2 = 2;
        internal const int StatusFlag4 = 4;
        internal const int StatusFlag8 = 8;
        internal const int StatusFlag16 = 16;
        internal const int ModeFlag1 = 1;
        internal const int ModeFlag2 = 2;
        internal const int ModeFlag4 = 4;
        internal const int ModeFlag8 = 8;
        internal const int ModeFlag16 = 16;
        #endregion Private Members

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseCheck"/> class.
        /// </summary>
        public LicenseCheck()
        {
            // Keys start as empty strings before setup runs. Because setup swallows its own
            // exceptions, this keeps the key properties non-null even when configuration stops
            // early.
            m_Path = string.Empty;
            m_ActivationKey = string.Empty;
            m_ComputerKey = string.Empty;
            m_InstallID = string.Empty;
            m_StoreKeys = true;

            // Defaults for this overload: limit terminal server instances, store keys, and create
            // no timer.
            LicenseCheckSetup(true, true, false);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseCheck"/> class.
        /// </summary>
        /// <param name="limitTerminalServerInstances">if set to <c>true</c> [limit terminal server instances].</param>
        /// <param name="storeKeys">if set to <c>true</c> [store keys].</param>
        public LicenseCheck(bool limitTerminalServerInstances, bool storeKeys)
        {
            m_Path = string.Empty;
            m_ActivationKey = string.Empty;
            m_ComputerKey = string.Empty;
            m_InstallID = string.Empty;
            m_StoreKeys = true;

            // This overload never creates a timer. Use the three-argument constructor for periodic
            // checks.
            LicenseCheckSetup(limitTerminalServerInstances, storeKeys, false);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseCheck"/> class.
        /// </summary>
        /// <param name="limitTerminalServerInstances">if set to <c>true</c> [limit terminal server instances].</param>
        /// <param name="storeKeys">if set to <c>true</c> [store keys].</param>
        /// <param name="enableTimer">if set to <c>true</c> [enable timer].</param>
        public LicenseCheck(bool limitTerminalServerInstances, bool storeKeys, bool enableTimer)
        {
            m_Path = string.Empty;
            m_ActivationKey = string.Empty;
            m_ComputerKey = string.Empty;
            m_InstallID = string.Empty;
            m_StoreKeys = true;

            // With enableTimer true, periodic QlmTimerEvent calls start from setup, using a due
            // time from BlobArrayReader and m_TimerPeriod.
            LicenseCheckSetup(limitTerminalServerInstances, storeKeys, enableTimer);
        }

        /// <summary>
        /// Sets the application version.
        /// </summary>
        /// <param name="val">The new assembly version.</param>
        public void SetApplicationVersion(string val)
        {
            // Overrides the ApplicationVersion that LicenseCheckSetup took from
            // GetAssemblyVersion. It writes straight to LicenseEngine, so it needs an instance
            // whose setup created the engine.
            LicenseEngine.ApplicationVersion = val;
        }

        /// <summary>
        /// Gets the assembly version.
        /// </summary>
        /// <returns></returns>
        private string GetAssemblyVersion()
        {
            // Tries GetEntryAssembly, then GetCallingAssembly, then GetExecutingAssembly, and logs
            // which one supplied the version. GetEntryAssembly can return null, for example when
            // managed code was started from unmanaged code, and the fallbacks cover that case. Any
            // exception is swallowed and the result is an empty string; this includes the one
            // thrown when the AssemblyName has no Version.
            try
            {
                System.Reflection.Assembly a = System.Reflection.Assembly.GetEntryAssembly();
                if (a is null)
                {
                    a = System.Reflection.Assembly.GetCallingAssembly();
                    if (a is null)
                    {
                        a = System.Reflection.Assembly.GetExecutingAssembly();
                        if (a is not null)
                            QlmLicense.LogEvent(4, BlobArrayReader.GetInt32(28), LOG_ID_STR, string.Format("GetAssemblyVersion is retrieving the Executing Assembly Version: {0}", a.FullName));
                    }
                    else
                        QlmLicense.LogEvent(4, BlobArrayReader.GetInt32(41), LOG_ID_STR, string.Format("GetAssemblyVersion is retrieving the Calling Assembly Version: {0}", a.FullName));
                }
                else
                    QlmLicense.LogEvent(4, BlobArrayReader.GetInt32(12), LOG_ID_STR, string.Format("GetAssemblyVersion is retrieving the Entry Assembly Version: {0}", a.FullName));

                if (a is not null)
                {
                    AssemblyName an = a.GetName();
                    var version = an.Version!.ToString();
                    QlmLicense.LogEvent(4, BlobArrayReader.GetInt32(30), LOG_ID_STR, string.Format("GetAssemblyVersion returned version: {0}", version));
                    return version;
                }
            }
            catch { ;  }
            // Reached when no assembly was found or an exception occurred. Callers then set
            // ApplicationVersion to this empty string.
            return string.Empty;
        }

        /// <summary>
        /// Gets the computer ID.
        /// </summary>
        /// <returns>a computer ID based on the hardware ID and the current user name</returns>
        public static string GetComputerID()
        {
            // The result is cached in the static m_LocalComputerId, so every instance in the
            // process shares one ID. The hardware and user lookups run again only while the cache
            // is still empty.
            if (string.IsNullOrEmpty(m_LocalComputerId))
            {
                string userName = string.Empty;
                string domainName = string.Empty;
                string fullName = string.Empty;
                QlmHardware hw = new QlmHardware();
                userName = hw.GetLoggedInUser(out domainName);
                // The binding passed to GetUniqueSystemIdentifierEx3 is a number from
                // BlobArrayReader cast to ECombinedLicenseBinding. fullName receives the detailed
                // identifier, which is only logged.
                string computerID = hw.GetUniqueSystemIdentifierEx3((ECombinedLicenseBinding)BlobArrayReader.GetInt32(1116), out fullName);
                QlmLicense.LogEvent(4, BlobArrayReader.GetInt32(38), LOG_ID_STR, string.Format("GetUniqueSystemIdentifierEx3 computed computerID: {0}", fullName));
                // The ID has the form <hardware id>-<logged-in user>, so one machine yields a
                // different ID for each user. For example, hardware id "H1" and user "ann" give
                // "H1-ann".
                m_LocalComputerId = computerID + "-" + userName;
                // The ID is cut to a maximum length read from BlobArrayReader. With a limit of 5,
                // "H1-ann" would become "H1-an". The hardware part comes first, so users stay
                // distinguishable only if the limit leaves room for the user name.
                if (m_LocalComputerId.Length > BlobArrayReader.GetInt32(1117))
                    m_LocalComputerId = m_LocalComputerId.Substring(0, BlobArrayReader.GetInt32(1117));
            }
            return m_LocalComputerId;
        }

        /// <summary>
        /// Licenses the check setup.
        /// </summary>
        /// <param name="limitTerminalServerInstances">if set to <c>true</c> [limit terminal server instances].</param>
        /// <param name="storeKeys">if set to <c>true</c> [store keys].</param>
        /// <param name="enableTimer">if set to <c>true</c> [enable timer].</param>
        private void LicenseCheckSetup(bool limitTerminalServerInstances, bool storeKeys, bool enableTimer)
        {
            // Every step is inside one try with an empty catch, so an exception silently stops
            // configuration at that point and skips the later steps, such as reading stored keys.
            // If the QlmLicense constructor itself throws, LicenseEngine stays null, which is the
            // case the null checks in many members below handle.
            try
            {
                LicenseEngine = new QlmLicense(true);
                LicenseEngine.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                LicenseEngine.BackwardCompatible = false;
                LicenseEngine.Version = QLM_VERSION_STRING;
                // Defines the main product with ID 3, the QLM_MAJOR_VERSION and QLM_MINOR_VERSION
                // pair, and a GUID from a resource string. Later validation, release and
                // reactivation on LicenseEngine all run against this definition.
                LicenseEngine.DefineProduct(3, "QlmProduct", QLM_MAJOR_VERSION, QLM_MINOR_VERSION, "<ENCRYPTION_KEY>", ResourceStrings.GetString(186712));
                new QlmHardware().GetLoggedInUser(out string localComputerUserDomain);
                // GetComputerID fills the static cache itself and returns the cached value, so
                // this assignment stores the value already there.
                m_LocalComputerId = GetComputerID();
                LicenseEngine.PublicKey = ResourceStrings.GetString(186486);
                LicenseEngine.PreviousPublicKeys = ResourceStrings.GetString(186388);
                LicenseEngine.FavorMachineLevelLicenseKey = false;
                LicenseEngine.LimitTerminalServerInstances = limitTerminalServerInstances;
                // Keys are stored in the EFileCommonData location, with folder and file names from
                // resource strings. GetCheckVars also searches the EFile location and moves any
                // keys found there into this one.
                LicenseEngine.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                LicenseEngine.StoreKeysCommonDataFolder = ResourceStrings.GetString(186816);
                LicenseEngine.StoreKeysCommonDataFilename = ResourceStrings.GetString(186373);
                LicenseEngine.EncryptionAlgorithm = default(QlmEncryptionAlgorigthm);
                // Derived from a resource string and the secret loaded by SecureKeyLoader. The
                // result is kept in m_CommunicationEncryptionKey so the secondary engines built
                // later get the same key as LicenseEngine.
                m_CommunicationEncryptionKey = IsLangResource.SetResource(ResourceStrings.GetString(186439), SecureKeyLoader.ToPlainString(SecureKeyLoader.LoadSecret()), Encoding.Unicode);
                LicenseEngine.EnableDRSite = true;
                // GetRedirectorUrl first returns a URL cached in the static m_RedirectorUrl, then
                // tries registry overrides, then the resource default. Its error text is discarded
                // here.
                LicenseEngine.RedirectorUrl = GetRedirectorUrl(ResourceStrings.GetString(186838), out string redirectorError);
                LicenseEngine.CommunicationEncryptionKey = m_CommunicationEncryptionKey;
                LicenseEngine.EnableMultibyte = true;
                LicenseEngine.ReadKeysTryDecryptFirst = true;

                // With a timer, this class runs its own periodic checks through QlmTimerEvent;
                // without one, the engine gets QlmTimerFrequency -1. The timer is created before
                // the remaining properties below are assigned.
                if (enableTimer)
                    m_timer = new System.Threading.Timer(new System.Threading.TimerCallback(QlmTimerEvent), this, BlobArrayReader.GetInt32(1118), m_TimerPeriod);
                else
                    LicenseEngine.QlmTimerFrequency = -1;
                LicenseEngine.ValidateOnServer = true;
                LicenseEngine.MaxServerSideValidationFrequency = BlobArrayReader.GetInt32(307);
                LicenseEngine.PublishAnalytics = false;
                LicenseEngine.MaxDaysOffline = -1;
                LicenseEngine.MaxDaysOfflineDuringTrial = 0;
                LicenseEngine.OfflinePeriodExceededAction = default(EOfflinePeriodExceededAction);
                LicenseEngine.RsaPublicKey = ResourceStrings.GetString(187084);
                LicenseEngine.PreviousRsaPublicKeys = ResourceStrings.GetString(187663);
                // ApplicationVersion comes from the hosting assembly through GetAssemblyVersion,
                // and SetApplicationVersion can override it afterwards.
                LicenseEngine.ApplicationVersion = GetAssemblyVersion();
                LicenseEngine.DownloadLicenseFile = true;
                LicenseEngine.LicenseFilePath = ResourceStrings.GetString(187857);
                LicenseEngine.DefaultWebServiceUrl = ResourceStrings.GetString(187011);
                // Replaces the true that the constructor assigned, so m_StoreKeys reflects the
                // argument only when setup reaches this line.
                m_StoreKeys = storeKeys;
                // Stored keys are loaded last, after the storage location, encryption and
                // ReadKeysTryDecryptFirst are set, so ReadKeys runs with the final configuration.
                this.GetCheckVars(ref m_ActivationKey, ref m_ComputerKey);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gets the check variables.
        /// </summary>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerKey">The computer key.</param>
        private void GetCheckVars(ref string activationKey, ref string computerKey)
        {
            // Saves the configured storage location. The finally block restores it on every path,
            // including the early return and an exception from ReadKeys.
            EStoreKeysTo storeKeysLocation = LicenseEngine.StoreKeysLocation;
            try
            {
                // start with configured location
                LicenseEngine.ReadKeys(ref activationKey, ref computerKey);

                // The fallback search runs only when both keys are empty and the configured
                // location is EFileCommonData. Any other location, or a single key found, skips
                // it.
                if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey)
                    && LicenseEngine.StoreKeysLocation == EStoreKeysTo.EFileCommonData)
                {
                    // activation key or computer key were not found, look in the alternate location
                    LicenseEngine.StoreKeysLocation = EStoreKeysTo.EFile;
                    LicenseEngine.ReadKeys(ref activationKey, ref computerKey);
                    if ((string.IsNullOrEmpty(activationKey) == false) || (string.IsNullOrEmpty(computerKey) == false))
                    {
                        string dontcare;
                        LicenseEngine.DeleteKeysEx(true, true, false, false, out dontcare);
                        LicenseEngine.StoreKeysLocation = storeKeysLocation;
                        LicenseEngine.StoreKeys(activationKey, computerKey);
                    }
                }
                // The finally block still runs after this return and restores the saved location.
                return; // done
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed. The ref arguments keep whatever ReadKeys
                // wrote before the exception.
                QlmLicense.LogEvent(1, BlobArrayReader.GetInt32(175), LOG_ID_STR, string.Format("GetCheckVars failed with error {0}", ex.Message));
            }
            finally
            {
                LicenseEngine.StoreKeysLocation = storeKeysLocation;
            }
        }

        /// <summary>
        /// Setups the proxy server.
        /// </summary>
        /// <param name="proxyData">The proxy data.</param>
        /// <param name="encKey">The enc key.</param>
        public void SetupProxyServer(QlmProxyData proxyData, string encKey)
        {
            // A null proxyData leaves the engine unchanged. Credentials are applied only when
            // UseProxy is set and ProxyUser is non-empty, and host and port only when UseProxyHost
            // is set and ProxyHost is non-empty. Unlike the ProxyData setter, this method never
            // clears existing values and never sets UseProxyServer or UseProxyHost on the engine.
            if (proxyData is not null)
            {
                if (proxyData.UseProxy)
                {
                    if (proxyData.ProxyUser != null)
                    {
                        if (proxyData.ProxyUser.Length > 0)
                        {
                            LicenseEngine.ProxyDomain = proxyData.ProxyDomain;
                            LicenseEngine.ProxyUser = proxyData.ProxyUser;
                            // The password goes through IsLangResource.SetResource with the
                            // caller's encKey before it reaches the engine. The ProxyData setter,
                            // by contrast, assigns ProxyPwd unchanged.
                            LicenseEngine.ProxyPassword = IsLangResource.SetResource(proxyData.ProxyPwd, encKey, Encoding.Unicode);
                        }
                    }
                }

                if (proxyData.UseProxyHost)
                {
                    if (!string.IsNullOrEmpty(proxyData.ProxyHost))
                    {
                        LicenseEngine.ProxyHost = proxyData.ProxyHost;
                        int tmp = -1;
                        // A port that does not parse as an int, such as "80a" or an empty string,
                        // leaves the engine's current ProxyPort unchanged; "8080" sets 8080.
                        if (int.TryParse(proxyData.ProxyPort, out tmp))
                        {
                            LicenseEngine.ProxyPort = tmp;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deactivates the license.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public bool DeactivateLicense(out string errorMessage)
        {
            // Uses the cached computer ID from GetComputerID and also removes the analytics
            // install.
            var computerID = GetComputerID();
            return DeactivateLicense(computerID, true, out errorMessage);
        }

        /// <summary>
        /// Deactivates the license.
        /// </summary>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="removeInstallID">if set to <c>true</c> [remove install ID].</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public bool DeactivateLicense(string computerID, bool removeInstallID, out string errorMessage)
        {
            // Messages are appended to errorMessage without separators. They come from the release
            // reply and, when removeInstallID is true, also from key deletion and analytics
            // removal.
            errorMessage = string.Empty;
            var returnvalue = true;
            var returnResults = string.Empty;
            try
            {
                // Releases the license held by the current ActivationKey property. The empty URL
                // string is passed to ReleaseLicense as given.
                LicenseEngine.ReleaseLicense(string.Empty, this.ActivationKey, computerID, out returnResults);
                ILicenseInfo results = new LicenseInfo();
                var message = string.Empty;
                // The return value first reflects whether the server reply parsed successfully.
                if (LicenseEngine.ParseResults(returnResults, ref results, ref message))
                {
                    errorMessage = errorMessage + message;
                    returnvalue = true;
                }
                else
                {
                    errorMessage = errorMessage + message;
                    returnvalue = false;
                }
                // Keys are deleted whether or not the release succeeded. The deletion result is
                // ANDed in, so returning true needs both a parsed reply and a successful deletion.
                returnvalue &= LicenseEngine.DeleteKeysEx(false, true, false, false, out message);

                // Clearing ComputerKey makes the next ValidateLicense(ref string) call look up
                // keys in the registry again. The install ID is re-read through ReadInstallIDValue
                // before RemoveInstall, so the removal uses the stored ID rather than the
                // in-memory value.
                if (removeInstallID)
                {
                    ComputerKey = string.Empty;
                    errorMessage = errorMessage + message;

                    var analyticsMessage = string.Empty;
                    var a = new QlmAnalytics(this.LicenseEngine);
                    this.m_InstallID = ReadInstallIDValue(a, out analyticsMessage);
                    if (!a.RemoveInstall(m_InstallID, out analyticsMessage))
                        errorMessage = errorMessage + analyticsMessage;
                }
            }
            catch (Exception ex)
            {
                // An exception adds its message to errorMessage. The return value stays whatever
                // was computed before the exception.
                errorMessage = errorMessage + ex.Message;
            }
            return returnvalue;
        }

        /// <summary>
        /// Gets the privacy policy consent.
        /// </summary>
        /// <param name="activationKey">The activation key.</param>
        /// <returns></returns>
        public bool GetPrivacyPolicyConsent(string activationKey)
        {
            // Returns false for an empty key or when GetCustomerInfo returns null; otherwise
            // returns the server's PrivacyConsent flag. The empty first argument is passed to
            // GetCustomerInfo as given.
            if (!String.IsNullOrEmpty(activationKey))
            {
                var info = LicenseEngine.GetCustomerInfo(string.Empty, activationKey);
                if (info is not null)
                {
                    return info.PrivacyConsent;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the current config file name.
        /// </summary>
        /// <value>
        /// The current config file.
        /// </value>
        public string ConfigFile
        {
            get
            {
                // Every constructor sets m_Path to an empty string.
                return m_Path;
            }
        }

        /// <summary>
        /// Gets or sets the activation key.
        /// </summary>
        /// <value>
        /// The license key.
        /// </value>
        public string ActivationKey
        {
            // GetCheckVars, both registry readers and ValidateQlmLicense write this backing field,
            // and DeactivateLicense, ReleaseLicense and ReactivateKey read it, so its value
            // depends on which of those ran last.
            get { return m_ActivationKey; }
            set { m_ActivationKey = value; }
        }

        /// <summary>
        /// Gets or sets the computer key.
        /// </summary>
        /// <value>
        /// The computer key.
        /// </value>
        public string ComputerKey
        {
            // While this is empty, ValidateLicense(ref string) looks up keys in the registry.
            // ReactivateKey stores the server's new computer key here, and DeactivateLicense,
            // ReleasePortalLicense and ReleasePortalCAL clear it.
            get { return m_ComputerKey; }
            set { m_ComputerKey = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is in evaluation mode.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is evaluation; otherwise, <c>false</c>.
        /// </value>
        public bool IsEvaluation
        {
            get { return m_eval; }
        }

        /// <summary>
        /// Gets a value indicating whether this license is a subscription.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is subscription; otherwise, <c>false</c>.
        /// </value>
        public bool IsSubscription
        {
            get { return isAnnual; }
        }

        /// <summary>
        /// Gets a value indicating whether this license has expired.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [license expired]; otherwise, <c>false</c>.
        /// </value>
        public bool LicenseExpired
        {
            get { return this.licenseExpired; }
        }

        /// <summary>
        /// Gets the license duration, or the number of days that is valid for.
        /// </summary>
        /// <value>
        /// The duration in days.
        /// </value>
        public int Duration
        {
            get
            {
                // -1 means no engine exists; otherwise the engine's value is returned unchanged.
                if (LicenseEngine is not null)
                    return LicenseEngine.Duration;

                return -1;
            }
        }

        /// <summary>
        /// Gets the expiry date for the license.
        /// </summary>
        /// <value>
        /// The expiry date.
        /// </value>
        public DateTime ExpiryDate
        {
            get
            {
                if (LicenseEngine is not null)
                    return LicenseEngine.ExpiryDate;

                // DateTime.MinValue is returned when no engine exists.
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Gets the number of days remaining to the license expiry date.
        /// </summary>
        /// <value>
        /// The license remaining days.
        /// </value>
        public int LicenseRemainingDays
        {
            get { return this.licenseRemainingDays; }
        }

        /// <summary>
        /// limits the number of nodes when the dll is installed on a terminal server
        /// </summary>        
        public bool LimitTerminalServerInstances
        {
            set
            {
                // Write-only property. When there is no engine, the value is silently dropped.
                if (LicenseEngine is not null)
                    LicenseEngine.LimitTerminalServerInstances = value;
            }
        }

        /// <summary>
        /// indicates whether evaluation period is based on the user vs pc
        /// </summary>        
        public bool EvaluationPerUser
        {
            set
            {
                if (LicenseEngine is not null)
                    LicenseEngine.EvaluationPerUser = value;
            }
        }

        /// <see cref="LicenseCheck.IsFeatureEnabled"/>
        public bool IsFeatureEnabled(int featureID)
        {
            // Returns false when there is no engine, so callers cannot tell a missing engine from
            // a disabled feature.
            if (LicenseEngine is not null)
                return LicenseEngine.IsFeatureEnabled(featureID);
            return false;
        }

        /// <summary>
        /// Returns the license status as a ELicenseStatus value/
        /// </summary>
        /// <see cref="LicenseCheck.LicenseStatus"/>
        /// <returns></returns>
        public ELicenseStatus LicenseStatus
        {
            get
            {
                if (LicenseEngine is not null)
                    return LicenseEngine.GetStatus();
                // With no engine, the status reported is InvalidLicenseKey.
                return ELicenseStatus.InvalidLicenseKey;
            }
        }

        /// <see cref="LicenseCheck.GetLatestVersion"/>
        public string GetLatestVersion(string webServiceUrl, int productID, int majorVersion, int minorVersion, 
            out string downloadUrl, out string notes, out string response)
        {
            // The out values are set to empty first so they are defined even with no engine. With
            // an engine, the engine call overwrites them.
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            if (LicenseEngine is not null)
                return LicenseEngine.GetLatestVersion(webServiceUrl, productID, majorVersion, minorVersion, out downloadUrl, out notes, out response);

            return string.Empty;
        }

        /// <summary>
        /// Gets the latest eligble version.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="productID">The product ID.</param>
        /// <param name="majorVersion">Major version.</param>
        /// <param name="minorVersion">Minor version</param>
        /// <param name="downloadUrl">The download URL.</param>
        /// <param name="notes">The notes.</param>
        /// <param name="response">The response.</param>
        /// <returns></returns>
        public string GetLatestEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            if (LicenseEngine is not null)
                return LicenseEngine.GetLatestEligibleVersion(webServiceUrl, activationKey, computerKey, productID, majorVersion, minorVersion, out downloadUrl, out notes, out response);

            return string.Empty;
        }

        /// <summary>
        /// Populates the latestVersion value, the downloadUrl and the release notes for the latest version the license is eligible for
        /// </summary>
        /// <param name="webServiceUrl">The web service URL</param>
        /// <param name="activationKey">The activation key</param>
        /// <param name="computerKey">The computer key</param>
        /// <param name="productID">The product ID</param>
        /// <param name="majorVersion">The major version</param>
        /// <param name="minorVersion">The minor version</param>
        /// <param name="latestVersion">returns the latest version</param>
        /// <param name="downloadUrl">The download URL returned</param>
        /// <param name="notes">returns the release notes</param>
        /// <param name="response">returns the response from the license server</param>
        /// <returns></returns>
        public string GetEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, 
            out string latestVersion, out string downloadUrl, out string notes, out string response)
        {
            // Returns the same value as the latestVersion out parameter, so callers that only need
            // the version can ignore that parameter.
            downloadUrl = string.Empty;
            latestVersion = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            if (LicenseEngine is not null)
            {
                LicenseEngine.GetEligibleVersion(webServiceUrl, activationKey, computerKey, productID, majorVersion, minorVersion, out latestVersion, out downloadUrl, out notes, out response);
                return latestVersion;
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the license info.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="response">The response.</param>
        /// <returns></returns>
        public ILicenseInfo GetLicenseInfo(string webServiceUrl, string activationKey, out string response)
        {
            
            // Returns null when there is no engine. The false flag and the discarded out string
            // are passed to the engine's GetLicenseInfo as given.
            ILicenseInfo info = null;
            response = string.Empty;
            if (LicenseEngine is not null)
            {
                var dontcare = string.Empty;
                info = LicenseEngine.GetLicenseInfo(webServiceUrl, activationKey, false, out dontcare, out response);
            }
            return info;
        }

        /// <see cref="LicenseCheck.ProxyData"/>
        public QlmProxyData ProxyData
        {
            set
            {
                // Applies the whole proxy configuration in one step. Flags are copied first.
                // Credentials are set when UseProxy is true with a non-empty user and cleared
                // otherwise, and the host is set or cleared the same way. Secondary engines copy
                // these values through SetupProxyData, so set this before calling the portal and
                // extension helpers. Both value and LicenseEngine must be non-null.
                LicenseEngine.UseProxyServer = value.UseProxy;
                if (value.UseProxy && string.IsNullOrEmpty(value.ProxyUser) == false)
                {
                    LicenseEngine.ProxyDomain = value.ProxyDomain;
                    LicenseEngine.ProxyUser = value.ProxyUser;
                    LicenseEngine.ProxyPassword = value.ProxyPwd;
                }
                else
                {
                    LicenseEngine.ProxyDomain = string.Empty;
                    LicenseEngine.ProxyUser = string.Empty;
                    LicenseEngine.ProxyPassword = string.Empty;
                }

                LicenseEngine.UseProxyHost = value.UseProxyHost;
                if (value.UseProxyHost && !string.IsNullOrEmpty(value.ProxyHost))
                {
                    LicenseEngine.ProxyHost = value.ProxyHost;
                    int tmp = -1;
                    // A port that does not parse keeps the previous ProxyPort while the new host
                    // is applied. When the host is cleared, the port is left as it was.
                    if (int.TryParse(value.ProxyPort, out tmp))
                    {
                        LicenseEngine.ProxyPort = tmp;
                    }
                }
                else
                    LicenseEngine.ProxyHost = string.Empty;
            }
        }

        /// <summary>
        /// Sets the proxy user.
        /// </summary>
        /// <value>
        /// The proxy user.
        /// </value>
        public string ProxyUser
        {
            set
            {
                if (LicenseEngine is not null)
                    LicenseEngine.ProxyUser = value;
            }
        }

        /// <summary>
        /// Sets the proxy password.
        /// </summary>
        /// <value>
        /// The proxy password.
        /// </value>
        public string ProxyPassword
        {
            set
            {
                if (LicenseEngine is not null)
                    LicenseEngine.ProxyPassword = value;
            }
        }

        /// <summary>
        /// Sets the proxy domain.
        /// </summary>
        /// <value>
        /// The proxy domain.
        /// </value>
        public string ProxyDomain
        {
            set
            {
                // Unlike the neighbouring setters, this one writes to LicenseEngine with no null
                // check, so it needs a constructed engine.
                LicenseEngine.ProxyDomain = value;
            }
        }

        /// <summary>
        /// Sets a value indicating whether [use proxy].
        /// </summary>
        /// <value>
        /// The use proxy.
        /// </value>
        public bool UseProxy
        {
            set
            {
                if (LicenseEngine is not null)
                    LicenseEngine.UseProxyServer = value;
            }
        }

        /// <summary>
        /// Sets a value indicating whether [use proxy host].
        /// </summary>
        /// <value>
        /// The use proxy host.
        /// </value>
        public bool UseProxyHost
        {
            set
            {
                if (LicenseEngine is not null)
                    LicenseEngine.UseProxyHost = value;
            }
        }

        /// <summary>
        /// Sets the proxy host.
        /// </summary>
        /// <value>
        /// The proxy host.
        /// </value>
        public string ProxyHost
        {
            set
            {
                if (LicenseEngine is not null)
                    LicenseEngine.ProxyHost = value;
            }
        }

        /// <summary>
        /// Sets the proxy port.
        /// </summary>
        /// <value>
        /// The proxy port.
        /// </value>
        public int ProxyPort
        {
            set
            {
                if (LicenseEngine is not null)
                    LicenseEngine.ProxyPort = value;
            }
        }

        /// <summary>
        /// Sets the admin encryption key.
        /// </summary>
        /// <value>
        /// The admin encryption key.
        /// </value>
        public string AdminEncryptionKey
        {
            set
            {
                if (LicenseEngine is not null)
                    LicenseEngine.AdminEncryptionKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the default web service URL.
        /// </summary>
        /// <value>
        /// The default web service URL.
        /// </value>
        public string DefaultWebServiceUrl
        {
            get
            {
                // ReactivateKey passes this value as the URL for ReactivateLicense, so changing it
                // also changes where reactivation is sent.
                if (LicenseEngine is not null)
                    return LicenseEngine.DefaultWebServiceUrl;
                return string.Empty;
            }
            set
            {
                if (LicenseEngine is not null)
                    LicenseEngine.DefaultWebServiceUrl = value;
            }
        }

        /// <see cref="LicenseCheck.GetDashboardLicenseInfo"/>
        public IDashboardLicenseInfo GetDashboardLicenseInfo(string webServiceUrl, string activationKey, string computerKey, string computerID)
        {
            // Returns null when there is no engine; otherwise returns the engine's dashboard data
            // for the given keys and computer ID.
            IDashboardLicenseInfo info = null;
            if (LicenseEngine is not null)
                info = LicenseEngine.GetDashboardLicenseInfo(webServiceUrl, activationKey, computerKey, computerID);
            return info;
        }

        /// <summary>
        /// return the server version and last update of product versions from the QLM server
        /// </summary>
        /// <param name="webServiceUrl">The web service URL</param>
        /// <param name="qlmVersion">returns the QLM version </param>
        /// <param name="productVersion">returns the version of the service itself</param>
        /// <param name="productLastUpdate"> last update of a product on the server </param>
        /// <param name="affiliatesLastUpdate">last update of the entire product list</param>
        /// <param name="serverLicenseKey">The server license key.</param>
        /// <param name="portalLicenseKey">The portal license key.</param>
        /// <param name="webServiceVersion">returns the Web Service version</param>
        /// <param name="portalLicenseKeys">The portal license keys.</param>
        /// <returns></returns>
        public bool GetServerInfoEx(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate,
            out DateTime affiliatesLastUpdate, out string serverLicenseKey, out string portalLicenseKey, out string webServiceVersion, out string portalLicenseKeys)
        {
            // Every out value gets an empty or MinValue default first, so the method returns false
            // with defined outputs when there is no engine.
            qlmVersion = string.Empty;
            webServiceVersion = string.Empty;
            productVersion = string.Empty;
            productLastUpdate = DateTime.MinValue;
            affiliatesLastUpdate = DateTime.MinValue;
            serverLicenseKey = string.Empty;
            portalLicenseKey = string.Empty;
            portalLicenseKeys = string.Empty;
            if (LicenseEngine is not null)
            {
                return LicenseEngine.GetServerInfoEx(webServiceUrl, out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate, 
                    out serverLicenseKey, out portalLicenseKey, out webServiceVersion, out portalLicenseKeys);
            }

            return false;
        }

        /// <see cref="LicenseCheck.ValidateQlmLicense"/>
        public bool ValidateQlmLicense(ref bool needsActivation, ref string strMsg)
        {
            // First validates through ValidateLicenseAtStartup with the cached computer ID and a
            // user-defined binding. Only if that fails and the engine status is exactly 8 does it
            // try to recover. Recovery reads keys with altered storage settings, releases them,
            // and reactivates under the configured settings.
            bool success = false;
            needsActivation = false;
            strMsg = string.Empty;
            success = ValidateLicenseAtStartup(GetComputerID(), ELicenseBinding.UserDefined, ref needsActivation, ref strMsg);

            // The cast compares the whole status with 8, so a status such as 72 (8|64) does not
            // enter this path. IsFlagSet(72, 8), used elsewhere, would match it.
            if (success == false && (int)LicenseEngine.GetStatus() == 8)
            {
                #region Get a license file from the server

                // ValidateOnServer, the common-data folder and file name, and the encryption
                // algorithm are saved here and restored on both exit paths below.
                bool bQlmValidateOnServer = LicenseEngine.ValidateOnServer;
                var StoreKeysCommonDataFolder = LicenseEngine.StoreKeysCommonDataFolder;
                var StoreKeysCommonDataFilename = LicenseEngine.StoreKeysCommonDataFilename;
                var encryptionAlgorithm = LicenseEngine.EncryptionAlgorithm;
                // Server validation is turned off, the common-data folder and file name are
                // cleared, and encryption is set to None. The following ReadKeys therefore reads
                // keys under these alternate settings instead of the configured ones.
                LicenseEngine.ValidateOnServer = false;
                LicenseEngine.StoreKeysCommonDataFolder = string.Empty;
                LicenseEngine.StoreKeysCommonDataFilename = string.Empty;
                LicenseEngine.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;

                string activationKey = string.Empty;
                string computerKey = string.Empty;
                LicenseEngine.ReadKeys(ref activationKey, ref computerKey);

                // An empty or whitespace-only key skips recovery and falls through to restore the
                // settings and return the failed result.
                if (!string.IsNullOrWhiteSpace(activationKey))
                {
                    ActivationKey = activationKey;
                    // The release uses Environment.MachineName as the computer ID and keeps the
                    // analytics install. The keys are deleted only if the release succeeded, while
                    // the alternate settings are still active.
                    var returnVal = DeactivateLicense(Environment.MachineName, false, out var tmpStr);
                    if (returnVal)
                        LicenseEngine.DeleteKeys();

                    // Settings are restored before ReactivateKey runs, so the keys it stores on
                    // success go to the configured location with the configured encryption.
                    LicenseEngine.ValidateOnServer = bQlmValidateOnServer;
                    LicenseEngine.StoreKeysCommonDataFolder = StoreKeysCommonDataFolder;
                    LicenseEngine.StoreKeysCommonDataFilename = StoreKeysCommonDataFilename;
                    LicenseEngine.EncryptionAlgorithm = encryptionAlgorithm;

                    // Reactivation uses the cached computer ID rather than the machine name used
                    // for the release, and strMsg receives its message.
                    success = ReactivateKey(GetComputerID(), out strMsg);

                    if (success)
                    {
                        // On success, files are copied from CommonApplicationData\<ProductName> to
                        // CommonApplicationData\<GUID>\<user name>. For example, product name P,
                        // GUID G and user ann give the target folder <common data>\G\ann. The
                        // first two files are encrypted as they are copied; the other four are
                        // copied unchanged.
                        var path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                        string legacyRootFolder = System.IO.Path.Combine(path, LicenseEngine.ProductName);
                        string newRootFolder = System.IO.Path.Combine(path, LicenseEngine.GUID);

                        newRootFolder = System.IO.Path.Combine(newRootFolder, Environment.UserName);
                        CopyAndConvertLicenseFiles(legacyRootFolder, newRootFolder, ResourceStrings.GetString(188239), LicenseEngine.GUID + ResourceStrings.GetString(184455), true);
                        CopyAndConvertLicenseFiles(legacyRootFolder, newRootFolder, ResourceStrings.GetString(184802), LicenseEngine.GUID + ResourceStrings.GetString(184797), true);
                        CopyAndConvertLicenseFiles(legacyRootFolder, newRootFolder, ResourceStrings.GetString(184677), LicenseEngine.GUID + ResourceStrings.GetString(185021), false);
                        CopyAndConvertLicenseFiles(legacyRootFolder, newRootFolder, ResourceStrings.GetString(185532), LicenseEngine.GUID + ResourceStrings.GetString(185502), false);
                        CopyAndConvertLicenseFiles(legacyRootFolder, newRootFolder, ResourceStrings.GetString(184961), LicenseEngine.GUID + ResourceStrings.GetString(184985), false);
                        CopyAndConvertLicenseFiles(legacyRootFolder, newRootFolder, ResourceStrings.GetString(184621), LicenseEngine.GUID + ResourceStrings.GetString(184591), false);
                    }
                    // Returns the reactivation result directly, because the settings were already
                    // restored above.
                    return success;
                }

                // Reached only when no activation key was found. It restores the saved settings,
                // and the original failure is returned below.
                LicenseEngine.ValidateOnServer = bQlmValidateOnServer;
                LicenseEngine.StoreKeysCommonDataFolder = StoreKeysCommonDataFolder;
                LicenseEngine.StoreKeysCommonDataFilename = StoreKeysCommonDataFilename;
                LicenseEngine.EncryptionAlgorithm = encryptionAlgorithm;

                #endregion
            }
            return success;
        }

        /// <summary>
        /// Copy the file stored in legacyFolder to newFolder. If encrypt is true, the file will be encrypted
        /// when copied to the new location.
        /// </summary>
        /// <param name="legacyFolder"></param>
        /// <param name="newFolder"></param>
        /// <param name="legacyFileName"></param>
        /// <param name="newFileName"></param>
        /// <param name="encrypt"></param>
        private void CopyAndConvertLicenseFiles(string legacyFolder, string newFolder, string legacyFileName, string newFileName, bool encrypt)
        {
            // Does nothing when the legacy file is missing. File.Copy is called without overwrite,
            // so it throws and leaves the target untouched when the target file already exists,
            // and it also throws when the target folder is missing. All exceptions are swallowed,
            // so callers get no sign of failure.
            string newFile = System.IO.Path.Combine(newFolder, newFileName);
            string legacyFile = System.IO.Path.Combine(legacyFolder, legacyFileName);
            try
            {
                if (System.IO.File.Exists(legacyFile))
                {
                    System.IO.File.Copy(legacyFile, newFile);
                    if (encrypt)
                    {
                        // Reads the copied file back, encrypts its text with the engine's WSUtils
                        // and its CommunicationEncryptionKey, and overwrites the copy. The legacy
                        // file itself is never modified.
                        string fileContent = System.IO.File.ReadAllText(newFile);
                        var result = LicenseEngine.WSUtils.Encrypt(fileContent, LicenseEngine.WSUtils.CommunicationEncryptionKey, Encoding.Unicode);
                        System.IO.File.WriteAllText(newFile, result);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Verifies the license file.
        /// </summary>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        protected virtual bool VerifyLicenseFile(string computerID, out string errorMessage)
        {
            // Checks the current ActivationKey and ComputerKey. A null result returns false with
            // the message from VerifyActivatedLicenseFile, and a result with Error status returns
            // false with its ErrorMessage. Any other status returns true. Because the method is
            // protected virtual, a subclass can replace this check.
            var returnvalue = false;
            errorMessage = string.Empty;
            ILicenseInfo li = LicenseEngine.VerifyActivatedLicenseFile(ActivationKey, ComputerKey, computerID, out errorMessage);
            if (li is not null)
            {
                if (li.Status == ReturnStatus.Error)
                    errorMessage = li.ErrorMessage;
                else
                    returnvalue = true;
            }
            return returnvalue;

        }

        /// <see cref="LicenseCheck.Ping"/>
        public bool Ping(int timeout, out string response, out DateTime serverDate)
        {
            serverDate = DateTime.MinValue;
            response = string.Empty;
            // Timeout is set on the shared engine, so it stays in effect for every later call
            // through LicenseEngine, not only this ping.
            LicenseEngine.Timeout = timeout;
            if (LicenseEngine.PingEx(string.Empty, out response, out serverDate))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Reactivates the key.
        /// </summary>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="returnMsg">The return MSG.</param>
        /// <returns></returns>
        public bool ReactivateKey(string computerID, out string returnMsg)
        {
            string errMsg = string.Empty;
            string json = string.Empty;
            bool result = false;
            var newComputerKeyFromServer = string.Empty;
            returnMsg = string.Empty;
            DateTime serverDate;
            // A failed ping returns false before any reactivation. returnMsg stays empty and
            // m_ServerErrorCode is unchanged.
            if (!LicenseEngine.PingEx(string.Empty, out json, out serverDate))
                return false;

            json = string.Empty;
            // Reactivation goes to DefaultWebServiceUrl with the current ActivationKey, and the
            // reply JSON is parsed into serverLicenseInfo.
            LicenseEngine.ReactivateLicense(LicenseEngine.DefaultWebServiceUrl, ActivationKey, computerID, out json);
            serverLicenseInfo = new LicenseInfo();
            errMsg = string.Empty;
            if (LicenseEngine.ParseResults(json, ref serverLicenseInfo, ref errMsg))
            {
                newComputerKeyFromServer = serverLicenseInfo.ComputerKey;
                m_ServerErrorCode = serverLicenseInfo.ServerErrorCode;
                // The server error code and message are recorded whenever the reply parses.
                // m_ServerErrorMessage gets the error text, or the info text when the error text
                // is empty.
                m_ServerErrorMessage = string.IsNullOrEmpty(serverLicenseInfo.ErrorMessage) ? serverLicenseInfo.InfoMessage : serverLicenseInfo.ErrorMessage;
                var returnedNewComputerKey = false;
                // The computer key returned by the server is first checked locally through
                // ValidateLicense with a user-defined binding. Only a positive result stores the
                // pair and updates m_ComputerKey, so a key that fails this check is never
                // persisted.
                result = ValidateLicense(m_ActivationKey, newComputerKeyFromServer, ref computerID, ELicenseBinding.UserDefined, ref returnedNewComputerKey, ref returnMsg);
                if (result)
                {
                    LicenseEngine.StoreKeys(m_ActivationKey, newComputerKeyFromServer);
                    m_ComputerKey = newComputerKeyFromServer;
                }
            }
            // False when the ping fails, when the reply does not parse, or when the new key fails
            // validation.
            return result;
        }

        /// <summary>
        /// Validates the license key with the given binding.
        /// </summary>
        /// <param name="licenseKey">The license key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="binding">The license binding.</param>
        /// <param name="returnMsg">The return MSG.</param>
        /// <returns>the license status</returns>
        private int ValidateLicenseKey(string licenseKey, ref string computerID, ELicenseBinding binding, out string returnMsg)
        {
            // For UserDefined binding, the caller's computerID is used unchanged. For any other
            // binding, the engine validates with that binding and computerID is overwritten with
            // the engine's ID for it, which is why the parameter is passed by ref. The result is
            // the engine status after validation, cast to int.
            returnMsg = String.Empty;
            if (binding == ELicenseBinding.UserDefined)
                returnMsg = LicenseEngine.ValidateLicenseEx(licenseKey, computerID);
            else
            {
                returnMsg = LicenseEngine.ValidateLicenseEx3(licenseKey, binding, false, false);
                computerID = LicenseEngine.GetComputerID(binding);
            }
            return (int)LicenseEngine.GetStatus();
        }

        /// <summary>
        /// Validates the license, retrying with the previous public keys when the license was replaced.
        /// </summary>
        /// <param name="licenseKey">The license key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="binding">The license binding.</param>
        /// <param name="returnMsg">The return MSG.</param>
        /// <returns>the license status</returns>
        private int ValidateLicenseWithPreviousKeys(string licenseKey, ref string computerID, ELicenseBinding binding, out string returnMsg)
        {
            returnMsg = string.Empty;
            int status = ValidateLicenseKey(licenseKey, ref computerID, binding, out returnMsg);
            // Retries happen only when the first status matches flag 8 and previous public keys
            // are configured. Otherwise the first status is returned as it is.
            if (IsFlagSet(status, 8) 
                && string.IsNullOrEmpty(LicenseEngine.PreviousPublicKeys) == false)
            {
                // The separator is one character whose code comes from BlobArrayReader. Empty
                // entries are dropped, so doubled separators never cause an attempt with an empty
                // key.
                char[] delimiter = { (char)BlobArrayReader.GetInt32(87) };
                string[] previousKeys = LicenseEngine.PreviousPublicKeys.Split(delimiter, System.StringSplitOptions.RemoveEmptyEntries);
                var currentPublicKey = LicenseEngine.PublicKey;
                try
                {
                    foreach (string key in previousKeys)
                    {
                        // Each previous key is installed as PublicKey in turn. The first key whose
                        // status matches none of flags 8, 16, 256 and 128 ends the loop, and the
                        // method reports 32 instead of the engine status. For example, if the
                        // first previous key still gives 8 and the second gives 2, the result is
                        // 32.
                        LicenseEngine.PublicKey = key;
                        ValidateLicenseKey(licenseKey, ref computerID, binding, out returnMsg);
                        status = (int)LicenseEngine.GetStatus();
                        if (!IsFlagSet(status, 8) && !IsFlagSet(status, 16)
                            && !IsFlagSet(status, 256) && !IsFlagSet(status, 128))
                        {
                            status = 32;
                            break;
                        }
                    }
                }
                catch
                {
                }
                // The current public key is restored after the loop and after any swallowed
                // exception, so a previous key is never left installed. If no key passes, the
                // status from the last attempt is returned.
                LicenseEngine.PublicKey = currentPublicKey;
            }
            return status;
        }

        /// <summary>
        /// Releases the license.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        public bool ReleaseLicense(string url, out string errorMsg)
        {
            var returnvalue = false;
            errorMsg = String.Empty;
            try
            {
                var results = string.Empty;
                // Called for its side effect: GetKeyValuesFromRegistry reloads m_ActivationKey
                // from the registry and fills errorMsg. The key it returns is discarded.
                GetKeyValuesFromRegistry(out errorMsg);

                if (!String.IsNullOrEmpty(m_ActivationKey))
                {
                    //
                    // Release the license and free up our seat
                    //
                    LicenseEngine.ReleaseLicense(url, m_ActivationKey, GetComputerID(), out results);
                    // A parsed reply makes the result true. Analytics removal runs afterwards
                    // either way and adds its message only when it fails.
                    ILicenseInfo li = new LicenseInfo();
                    if (LicenseEngine.ParseResults(results, ref li, ref errorMsg))
                        returnvalue = true;

                    var analyticsMessage = string.Empty;
                    var a = new QlmAnalytics(LicenseEngine);
                    m_InstallID = ReadInstallIDValue(a, out analyticsMessage);
                    if (!a.RemoveInstall(m_InstallID, out analyticsMessage))
                        errorMsg = errorMsg + analyticsMessage;
                }
                else
                {
                    // Any registry error text is kept. The generic message is used only when the
                    // registry read reported nothing.
                    if (String.IsNullOrEmpty(errorMsg))
                        errorMsg = "No license key was found for the QLM Product";
                }
            }
            catch (Exception ex)
            {
                // An exception replaces all earlier messages with its own.
                errorMsg = ex.Message;
            }            

            return returnvalue;
        }

        /// <summary>
        /// Determines whether [is enterprise edition].
        /// </summary>
        /// <returns></returns>
        public bool IsEnterpriseEdition()
        {
            // Validates first, so the feature bit is read only from a license that passed
            // ValidateLicense. A failed validation returns false without checking features.
            bool returnVal = false;
            var errorMsg = string.Empty;
            if (ValidateLicense(ref errorMsg))
            {
                returnVal = IsEnterpriseFeatureEnabled();
            }
            return returnVal;
        }

        /// <summary>
        /// Determines whether [is administrative documents edition].
        /// </summary>
        /// <returns></returns>
        public bool IsDocsEdition()
        {
            bool returnVal = false;
            string errorMsg = string.Empty;
            if (ValidateLicense(ref errorMsg))
            {
                // Same pattern as IsEnterpriseEdition, but it tests the docs feature bit.
                returnVal = IsDocsFeatureEnabled();
            }
            return returnVal;
        }

        /// <summary>
        /// Validates the license.
        /// </summary>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        public bool ValidateLicense(ref string errorMsg)
        {
            // Chooses one key to validate. A stored ComputerKey is used directly. Otherwise the
            // registry is read; if it returns nothing, the activation key is tried next (it may
            // have just been loaded from the registry), then the computer key. The chosen key is
            // kept in m_Key and exposed through LicenseKey.
            if (string.IsNullOrEmpty(ComputerKey))
            {
                // errorMsg is replaced here with the message from the registry reader.
                m_Key = GetKeyValuesFromRegistry(out errorMsg);

                if (string.IsNullOrEmpty(m_Key))
                {
                    m_Key = m_ActivationKey;

                    if (string.IsNullOrEmpty(m_Key))
                        m_Key = m_ComputerKey;

                    if (string.IsNullOrEmpty(m_Key))
                    {
                        QlmLicense.LogEvent(1, BlobArrayReader.GetInt32(34), LOG_ID_STR, "No license keys were found");
                        return false;
                    }
                }
            }
            else
                m_Key = m_ComputerKey;

            // Keys on the blocked list are rejected before any validation call. The computer-key
            // argument is empty, so only the chosen key is compared.
            if (IsBlockedKey(m_Key, string.Empty))
            {
                errorMsg = string.Format("License key {0} does not conform to the required license key format", m_Key);
                QlmLicense.LogEvent(1, BlobArrayReader.GetInt32(21), LOG_ID_STR, errorMsg);
                return false;
            }

            // The log text comes from a resource format string with the key as its argument.
            string rmsg = string.Format(ResourceStrings.GetString(180276), m_Key);
            QlmLicense.LogEvent(4, BlobArrayReader.GetInt32(35), LOG_ID_STR, rmsg);
            bool needsActivation;

            // The needsActivation result of the overload is not passed on, so callers of this
            // method only see true or false.
            bool bVal = ValidateLicense(m_Key, out needsActivation, ref errorMsg);
            if (!bVal)
            {
                QlmLicense.LogEvent(1, BlobArrayReader.GetInt32(43), LOG_ID_STR, errorMsg);
                return bVal;
            }
            rmsg = string.Format("License has validated successfully: {0}", m_Key);
            QlmLicense.LogEvent(4, BlobArrayReader.GetInt32(438), LOG_ID_STR, rmsg);
            return bVal;
        }

        /// <summary>
        /// Validates the license.
        /// </summary>
        /// <param name="licenseKey">The license key.</param>
        /// <param name="needsActivation">if set to <c>true</c> [needs activation].</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        public bool ValidateLicense(string licenseKey, out bool needsActivation, ref string errorMsg)
        {
            bool isValidated = false;
            needsActivation = false;
            // errorMsg is overwritten with the engine's message. Validation always uses the cached
            // computer ID.
            errorMsg = LicenseEngine.ValidateLicenseEx(licenseKey, GetComputerID());
            var status = (int)LicenseEngine.GetStatus();
            // A match on any of flags 8, 16, 32, 256 or 128 rejects the key before other flags are
            // considered. IsFlagSet also matches when the status is a subset of the mask, so a
            // status of 0 matches here (0 & 8 equals 0) and is rejected.
            if (IsFlagSet(status, 8)
                || IsFlagSet(status, 16)
                || IsFlagSet(status, 32)
                || IsFlagSet(status, 256)
                || IsFlagSet(status, 128))
            {
                return false;
            }

            // Flag 4 validates unless flag 64 is also present: status 4 gives true, and status 68
            // (4|64) gives false. Without flag 4, flag 512 gives false with needsActivation true,
            // and flag 2 gives true. Any other status returns false.
            if (IsFlagSet(status, 4))
            {
                if (IsFlagSet(status, 64))
                    isValidated = false;
                else
                    isValidated = true;
            }
            else if (IsFlagSet(status, 512))
            {
                isValidated = false;
                needsActivation = true;
            }
            else if (IsFlagSet(status, 2))
            {
                isValidated = true;
            }

            return isValidated;
        }

        /// <summary>
        /// Tests feature set 0, bit 1. The enterprise, docs and advanced checks below test bits 2,
        /// 4 and 8 of the same set, and none of them checks LicenseEngine for null.
        /// </summary>
        internal bool IsBasicFeatureEnabled()
        {
            return LicenseEngine.IsFeatureEnabledEx(0, 1);
        }

        internal bool IsEnterpriseFeatureEnabled()
        {
            return LicenseEngine.IsFeatureEnabledEx(0, 2);
        }

        internal bool IsDocsFeatureEnabled()
        {
            return LicenseEngine.IsFeatureEnabledEx(0, 4);
        }

        internal bool IsAdvancedFeatureEnabled()
        {
            return LicenseEngine.IsFeatureEnabledEx(0, 8);
        }

        /// <summary>
        /// Gets the max products.
        /// </summary>
        /// <returns></returns>
        public int GetMaxProducts()
        {
            // Tests the bits of feature set 1 from lowest to highest and returns the position of
            // the first enabled one: bit 1 gives 1, 2 gives 2, 4 gives 3, 8 gives 4 and 16 gives
            // 5. If bits 2 and 8 are both enabled, the result is 2 because the earlier test wins.
            // No enabled bit gives -1.
            if (LicenseEngine.IsFeatureEnabledEx(1, 1))
                return 1;
            if (LicenseEngine.IsFeatureEnabledEx(1, 2))
                return 2;
            if (LicenseEngine.IsFeatureEnabledEx(1, 4))
                return 3;
            if (LicenseEngine.IsFeatureEnabledEx(1, 8))
                return 4;
            if (LicenseEngine.IsFeatureEnabledEx(1, 16))
                return 5;
            else return -1;

        }

        /// <summary>
        /// Gets the license key.
        /// </summary>
        /// <value>
        /// The license key.
        /// </value>
        internal string LicenseKey
        {
            get
            {
                // Returns the key chosen by the last ValidateLicense(ref string) call. The field
                // starts as null, so this is null until that method assigns it.
                return m_Key;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [wrong product version].
        /// </summary>
        /// <value>
        ///   <c>true</c> [wrong product version]; otherwise, <c>false</c>.
        /// </value>
        public bool WrongProductVersion
        {
            get { return wrongProductVersion; }
            set { wrongProductVersion = value; }
        }

        /// <summary>
        /// determines whether [nVa1 & nVal2] [the specified n va1] [is set]
        /// </summary>
        /// <param name="nVal1">n va1.</param>
        /// <param name="nVal2">n va2.</param>
        /// <returns>
        ///   <c>true</c> if [nVa1 & nVal2] [is set]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsFlagSet(int nVal1, int nVal2)
        {
            // True when nVal1 & nVal2 equals either operand, which covers both "nVal1 contains all
            // bits of nVal2" and "nVal2 contains all bits of nVal1". Examples: (12, 4) gives 4,
            // equal to nVal2, so true; (4, 12) gives 4, equal to nVal1, so true; (2, 8) gives 0,
            // so false; (0, 8) gives 0, equal to nVal1, so true. With the single-bit masks used in
            // this class, the second case only adds status 0 as a match.
            if ((nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2)
                return true;
            return false;
        }

        /// <summary>
        /// Gets the hub drive key values from registry.
        /// </summary>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        private string GetHubKeyValuesFromRegistry(out string errorMsg)
        {
            // The local m_Key hides the field of the same name, so this method never changes the
            // value LicenseKey returns; it only returns the key. It does assign the
            // m_ActivationKey field whenever an m_ActivationKey value is present.
            string m_Key = string.Empty;
            errorMsg = string.Empty;
            string path = ResourceStrings.GetString(195057);
            bool readKeys = false;
            // Registry access is Windows-only. On other platforms the method returns an empty
            // string and errorMsg stays empty.
            if (!OperatingSystem.IsWindows())
                return string.Empty;

            try
            {
                // The current-user hive is read first, and only a non-empty Key01 value there
                // counts as found.
                RegistryKey key = Registry.CurrentUser.OpenSubKey(path);
                if (key is not null)
                {
                    object oValue = key.GetValue("Key01");
                    if (oValue is not null)
                    {
                        m_Key = oValue.ToString();
                        readKeys = !string.IsNullOrEmpty(m_Key);
                    }
                    else
                        errorMsg = errorMsg + "Unable to read RTD.dat";
                    object obj10 = key.GetValue("m_ActivationKey");
                    if (obj10 is not null)
                    {
                        m_ActivationKey = obj10.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from opening or reading the key, such as a security error, are
                // appended to errorMsg through a resource format string instead of being thrown.
                errorMsg = errorMsg + string.Format(ResourceStrings.GetString(193015), ex.Message);
            }

            // Falls back to the local-machine hive under the same path when the current-user hive
            // gave no key. There the Key01 value is taken as it is, even if empty, and
            // m_ActivationKey is overwritten again if a value is present.
            if (!readKeys)
            {
                try
                {
                    RegistryKey key = Registry.LocalMachine.OpenSubKey(path);
                    if (key is not null)
                    {
                        object oValue = key.GetValue("Key01");
                        if (oValue is not null)
                            m_Key = oValue.ToString();
                        else
                            errorMsg = errorMsg + ResourceStrings.GetString(192815);
                        oValue = key.GetValue("m_ActivationKey");
                        if (oValue is not null)
                            m_ActivationKey = oValue.ToString();
                    }
                }
                catch (Exception ex)
                {
                    errorMsg = errorMsg + string.Format(ResourceStrings.GetString(193015), ex.Message);
                }
            }
            return m_Key;
        }

        /// <summary>
        /// Gets the key values from registry.
        /// </summary>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        private string GetKeyValuesFromRegistry(out string errorMsg)
        {
            // Same two-hive lookup as GetHubKeyValuesFromRegistry, but for a different resource
            // path and the m_ComputerKey value, and the local m_Key again hides the field. Besides
            // returning the computer key, it updates the m_ActivationKey field, which
            // ValidateLicense(ref string) and ReleaseLicense then use.
            string m_Key = string.Empty;
            errorMsg = string.Empty;
            string path = ResourceStrings.GetString(193263);
            bool readKeys = false;
            if (!OperatingSystem.IsWindows())
                return string.Empty;

            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(path);
                if (key is not null)
                {
                    object oValue = key.GetValue("m_ComputerKey");
                    if (oValue is not null)
                    {
                        m_Key = oValue.ToString();
                        readKeys = !string.IsNullOrEmpty(m_Key);
                    }
                    else
                        errorMsg = errorMsg + "Unable to read the computerKey";
                    oValue = key.GetValue("m_ActivationKey");
                    if (oValue is not null)
                    {
                        m_ActivationKey = oValue.ToString();
                    }
                    oValue = key.GetValue("m_InstallID");
                    if (oValue is not null)
                    {
                        m_ActivationKey = oValue.ToString();
                    }
                }

            }
            catch (Exception ex)
            {
                errorMsg = errorMsg + string.Format(ResourceStrings.GetString(193454), ex.Message);
            }

            // The local-machine lookup runs only when the current-user hive produced no non-empty
            // computer key.
            if (!readKeys)
            {
                try
                {
                    RegistryKey key = Registry.LocalMachine.OpenSubKey(path);
                    if (key is not null)
                    {
                        object oValue = key.GetValue("m_ComputerKey");
                        if (oValue is not null)
                            m_Key = oValue.ToString();
                        else
                            errorMsg = errorMsg + ResourceStrings.GetString(193433);
                        oValue = key.GetValue("m_ActivationKey");
                        if (oValue is not null)
                            m_ActivationKey = oValue.ToString();
                    }
                }
                catch (Exception ex)
                {
                    errorMsg = errorMsg + string.Format(ResourceStrings.GetString(193454), ex.Message);
                }
            }

            // When neither hive holds a computer key, the Key01 value under the other registry
            // path is returned instead. That call may also replace m_ActivationKey, and its error
            // text is discarded.
            if (string.IsNullOrEmpty(m_Key))
            {
                string dontcare = string.Empty;
                m_Key = GetHubKeyValuesFromRegistry(out dontcare);
            }
            return m_Key;
        }

        /// <summary>
        /// Gets the redirector URL.
        /// </summary>
        /// <param name="defaultValue">The default value.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        private static string GetRedirectorUrl(string defaultValue, out string errorMsg)
        {
            // The first result is cached in the static m_RedirectorUrl and returned by every later
            // call, including calls from other instances. Registry changes made afterwards are
            // therefore not seen within the same process.
            errorMsg = string.Empty;
            // first try to look for the value in our static object
            if (!string.IsNullOrEmpty(m_RedirectorUrl))
                return m_RedirectorUrl;

            // look for a redirector url override from the registry
            string tmp = string.Empty;
            string path = ResourceStrings.GetString(193697);
            
            // On non-Windows systems the default is returned without being cached, so each call
            // returns its own defaultValue argument.
            if (!OperatingSystem.IsWindows())
                return defaultValue;

            try
            {
                RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path);
                if (key is not null)
                {
                    object oValue = key.GetValue("QlmRedirectorUrl");
                    if (oValue is not null)
                    {
                        tmp = oValue.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                errorMsg = errorMsg + string.Format(ResourceStrings.GetString(193539), ex.Message);
            }

            // The local-machine hive is consulted only when the current-user hive has no non-empty
            // value.
            if (string.IsNullOrEmpty(tmp))
            {
                try
                {
                    RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path);
                    if (key is not null)
                    {
                        object oValue = key.GetValue("QlmRedirectorUrl");
                        if (oValue is not null)
                        {
                            tmp = oValue.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorMsg = errorMsg + string.Format(ResourceStrings.GetString(193539), ex.Message);
                }
            }

            // Whichever value wins is cached. An empty defaultValue with no registry value leaves
            // the cache empty, so the next call searches the registry again.
            if (string.IsNullOrEmpty(tmp))
                m_RedirectorUrl = defaultValue;
            else
                m_RedirectorUrl = tmp;

            return m_RedirectorUrl;
         }

        /// <summary>
        /// Checks whether one of the keys is in the list of rejected keys.
        /// </summary>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <returns></returns>
        private bool IsBlockedKey(string activationKey, string computerKey)
        {
            // A resource-defined substring is removed from both keys before comparing, so a key
            // matches its blocked entry whether or not it contains that substring. Comparisons
            // ignore case, and a match on either key returns true.
            try
            {
                // A null activationKey makes Replace throw. The empty catch turns that into false,
                // so a null key is never reported as blocked.
                activationKey = activationKey.Replace(ResourceStrings.GetString(193920), "");
                if (!string.IsNullOrEmpty(computerKey))
                {
                    computerKey = computerKey.Replace(ResourceStrings.GetString(193920), "");
                }
                var tmpKeyValues = m_BlockedKeys;
                for (int i = 0; i < tmpKeyValues.Length; i++)
                {
                    var x = tmpKeyValues[i];
                    if (!string.IsNullOrEmpty(activationKey))
                    {
                        if (string.Compare(x, activationKey, true) == 0)
                        {
                            return true;
                        }
                    }
                    if (!string.IsNullOrEmpty(computerKey))
                    {
                        if (string.Compare(x, computerKey, true) == 0)
                        {
                            return true;
                        }
                    }
                }
            }
            catch
            { }
            return false;
        }

        /// <summary>
        /// Sets up the proxy data.
        /// </summary>
        /// <param name="a">A.</param>
        private void SetupProxyData(QlmLicense a)
        {
            // Copies proxy credentials, host, port and flags from LicenseEngine into a secondary
            // engine, so every QlmLicense created by the helpers below connects through the same
            // proxy as the main engine. Changes made to LicenseEngine after a helper has built its
            // engine do not reach that engine.
            a.ProxyDomain = LicenseEngine.ProxyDomain;
            a.ProxyHost = LicenseEngine.ProxyHost;
            a.ProxyPassword = LicenseEngine.ProxyPassword;
            a.ProxyPort = LicenseEngine.ProxyPort;
            a.ProxyUser = LicenseEngine.ProxyUser;
            a.UseProxyServer = LicenseEngine.UseProxyServer;
            a.UseProxyHost = LicenseEngine.UseProxyHost;
        }

        /// <summary>
        /// Validates the affiliates portal license.
        /// </summary>
        /// <param name="portalLicenseKey">The portal license key.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        public bool ValidateAffiliatesPortalLicense(string portalLicenseKey, out string errorMsg)
        {
            bool result = false;
            errorMsg = string.Empty;
            try
            {
                // Builds a separate engine for product 10, with a resource-defined name, GUID,
                // public key and web service URL, so this validation leaves LicenseEngine's
                // product settings untouched.
                var qlm = new QlmLicense(false);
                SetupProxyData(qlm);
                qlm.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                qlm.Version = QLM_VERSION_STRING;
                qlm.DefineProduct(10, ResourceStrings.GetString(194452), QLM_MAJOR_VERSION, 0, "", ResourceStrings.GetString(194542));
                qlm.PublicKey = ResourceStrings.GetString(194432);
                qlm.BackwardCompatible = false;
                qlm.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                qlm.CommunicationEncryptionKey = m_CommunicationEncryptionKey;
                qlm.DefaultWebServiceUrl = ResourceStrings.GetString(194160);
                qlm.ReadKeysTryDecryptFirst = true;
                qlm.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                qlm.PublishAnalytics = false;
                qlm.ApplicationVersion = GetAssemblyVersion();
                // ValidateLicenseEx2 is called with both flags true and the cached computer ID,
                // and its message becomes errorMsg.
                errorMsg = qlm.ValidateLicenseEx2(portalLicenseKey, GetComputerID(), true, true);

                var status = (int)qlm.GetStatus();

                // Same branch order as ValidateLicense(string, ...), except that flag 512 without
                // flag 4 is accepted here instead of being treated as needing activation. Any
                // exception, including one while building the engine, yields false with whatever
                // errorMsg was already set.
                if (IsFlagSet(status, 8)
                    || IsFlagSet(status, 16)
                    || IsFlagSet(status, 32)
                    || IsFlagSet(status, 256)
                    || IsFlagSet(status, 128))
                {
                    result = false;
                }
                else if (IsFlagSet(status, 4))
                {
                    if (IsFlagSet(status, 64))
                        result = false;
                    else
                        result = true;
                }
                else if (IsFlagSet(status, 512))
                {
                    result = true;
                }
                else if (IsFlagSet(status, 2))
                {
                    result = true;
                }
            }
            catch
            { ; }
            return result;
        }

        /// <summary>
        /// Validate the portal license
        /// </summary>
        /// <param name="portalActivationKey">The portal activation key.</param>
        /// <param name="portalComputerKey">The portal computer key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="allowOlderRelease">When set to true, also accept a license of the previous portal release.</param>
        /// <param name="requiresActivation">if set to <c>true</c> [requires activation].</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        public bool ValidatePortalLicense(string portalActivationKey, string portalComputerKey, string computerID, bool allowOlderRelease, out bool requiresActivation, out string errorMsg)
        {
            // Tries the current portal definition, product 11, first. When that fails and
            // allowOlderRelease is true, it tries product 10 with its own resource-defined key,
            // name and GUID; success there clears requiresActivation and errorMsg. On failure, the
            // out values are those of the last attempt made.
            if (ValidatePortalLicense(11, ResourceStrings.GetString(194384), ResourceStrings.GetString(190625), ResourceStrings.GetString(190594), portalActivationKey, portalComputerKey, computerID, out requiresActivation, out errorMsg))
                return true;

            if (allowOlderRelease)
            {
                if (ValidatePortalLicense(10, ResourceStrings.GetString(190699), ResourceStrings.GetString(190718), ResourceStrings.GetString(190502), portalActivationKey, portalComputerKey, computerID, out requiresActivation, out errorMsg))
                {
                    requiresActivation = false;
                    errorMsg = string.Empty;
                    return true;
                }
            }
            // return false if we fall through from above
            return false;
        }

        /// <summary>
        /// Gets a property associated with the activationKey
        /// </summary>
        /// <param name="activationKey">License key</param>
        /// <param name="category">Category of the property to retrieve. Cannot be null or empty string.</param>
        /// <param name="property">Property to retrive. Cannot be null or empty string.</param>
        public IQlmProductProperty GetProductProperty(string activationKey, string category, string property)
        {
            // Returns null for an empty activation key, an empty properties reply or any
            // exception. The temporary engine has no product definition; it only fetches the
            // properties text, which is then deserialized and searched by category and property
            // name.
            IQlmProductProperty retVal = null;

            if (!string.IsNullOrEmpty(activationKey))
            {
                try
                {
                    var qlm = new QlmLicense(false);
                    SetupProxyData(qlm);
                    qlm.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                    qlm.Version = QLM_VERSION_STRING;
                    qlm.CommunicationEncryptionKey = m_CommunicationEncryptionKey;
                    qlm.DefaultWebServiceUrl = ResourceStrings.GetString(190885);
                    string errorMsg;
                    // The empty string is passed as the URL argument, and the engine's
                    // DefaultWebServiceUrl was set just above.
                    string commonProperties = qlm.GetProductProperties(string.Empty, activationKey, out errorMsg);
                    if (!string.IsNullOrEmpty(commonProperties))
                    {
                        QlmProductProperties cp = new QlmProductProperties();
                        cp.Deserialize(commonProperties);
                        retVal = cp.GetProperty(category, property);
                    }
                }
                catch
                {
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gets a property (int) associated with the activationKey
        /// </summary>
        /// <param name="activationKey">License key</param>
        /// <param name="category">Category of the property to retrieve. Cannot be null or empty string.</param>
        /// <param name="property">Property to retrieve. Cannot be null or empty string.</param>
        /// <param name="defaultValue">Returned if property value cannot be retrived</param>
        public int GetIntProductProperty(string activationKey, string category, string property, int defaultValue)
        {
            // Returns defaultValue when the property is missing. Any exception while converting
            // PropValue to int is swallowed, and defaultValue is returned in that case too.
            int retVal = defaultValue;
            var p = GetProductProperty(activationKey, category, property);
            if (p is not null)
            {
                try
                {
                    retVal = (int)p.PropValue;
                }
                catch { ; }
            }
            return retVal;
        }

        /// <summary>
        /// Validates the portal license.
        /// </summary>
        /// <param name="productID">The product ID.</param>
        /// <param name="publicKey">The public key.</param>
        /// <param name="productName">Name of the product.</param>
        /// <param name="guid">The GUID.</param>
        /// <param name="portalActivationKey">The portal activation key.</param>
        /// <param name="portalComputerKey">The portal computer key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="requiresActivation">if set to <c>true</c> [requires activation].</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        public bool ValidatePortalLicense(int productID, string publicKey, string productName, string guid,
            string portalActivationKey, string portalComputerKey, string computerID, out bool requiresActivation, out string errorMsg)
        {
            // Validates the portal key on a separate engine configured for the given product. When
            // the local check marks the computer key as good, the key is then confirmed on the
            // server. result says whether the portal may run, and requiresActivation asks the
            // caller to reactivate; requiresActivation can be true even when result is true.
            var result = false;
            errorMsg = string.Empty;
            requiresActivation = false;
            bool computerKeyOK = false;

            try
            {
                var plicense = new QlmLicense(false);
                SetupProxyData(plicense);
                plicense.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                plicense.Version = this.QLM_VERSION_STRING;
                plicense.DefineProduct(productID, productName, QLM_MAJOR_VERSION, 0, "", guid);
                plicense.PublicKey = publicKey;
                plicense.BackwardCompatible = false;
                plicense.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                plicense.CommunicationEncryptionKey = m_CommunicationEncryptionKey;
                plicense.DefaultWebServiceUrl = ResourceStrings.GetString(190774);
                plicense.ReadKeysTryDecryptFirst = true;
                plicense.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                plicense.PublishAnalytics = false;
                plicense.ValidateOnServer = true;
                plicense.ApplicationVersion = GetAssemblyVersion();

                string tmpKey;
                // The computer key is preferred; the activation key is validated only when no
                // computer key is given.
                if (string.IsNullOrEmpty(portalComputerKey))
                    tmpKey = portalActivationKey;
                else
                    tmpKey = portalComputerKey;

                errorMsg = plicense.ValidateLicenseEx2(tmpKey, computerID, true, true);

                var status = (int)plicense.GetStatus();
                // Flag 32 is not in this rejection set, unlike in ValidateLicense; it is handled
                // below as needing activation. The branches are tested in order, so a status with
                // both flags 4 and 512 takes the flag-4 branch.
                if (IsFlagSet(status, 8)
                    || IsFlagSet(status, 16)
                    || IsFlagSet(status, 256)
                    || IsFlagSet(status, 128))
                {
                    result = false;
                }
                else if (IsFlagSet(status, 4))
                {
                    if (IsFlagSet(status, 64))
                    {
                        // if subscription has expired, allow the user to continue during the grace period
                        var x = DateTime.UtcNow - plicense.ExpiryDate;
                        if (x.TotalHours < BlobArrayReader.GetDouble(0))
                        {
                            result = true;
                        }
                        else
                            result = false;

                        requiresActivation = true;
                    }
                    else
                    {
                        // A valid key without flag 64 marks the computer key for server
                        // confirmation. Flag 512 alongside it still asks for activation.
                        result = true;
                        computerKeyOK = true;
                        if (IsFlagSet(status, 512))
                        {
                            requiresActivation = true;
                        }
                    }
                }
                else if (IsFlagSet(status, 32))
                {
                    result = false;
                    requiresActivation = true;
                }
                else if (IsFlagSet(status, 512))
                {
                    result = true;
                    requiresActivation = true;
                }
                else if (IsFlagSet(status, 2))
                {
                    result = true;
                    computerKeyOK = true;
                }

                // Server confirmation runs only for keys accepted locally by the flag-4 (without
                // 64) or flag-2 branches. It records m_ServerErrorCode and m_ServerErrorMessage on
                // the instance, and that code also decides whether AddLicense and
                // AnalyticsUpdateLastAccessedDate contact the server later.
                if (computerKeyOK)
                {
                    ILicenseInfo licenseInfo = new LicenseInfo();
                    plicense.ValidateOnServer = true;
                    if (!plicense.ValidateLicenseOnServerEx2(string.Empty, portalActivationKey, portalComputerKey, computerID, Environment.MachineName, false,
                        ref licenseInfo, out m_ServerErrorCode, out m_ServerErrorMessage))
                    {
                        // A computer-key mismatch, or a license not activated on the server, asks
                        // for activation. Any server failure makes result false and puts the
                        // server message in errorMsg.
                        if (m_ServerErrorCode == EServerErrorCode.License_ComputerKeyMismatch || m_ServerErrorCode == EServerErrorCode.License_NotActivatedOnServer)
                        {
                            requiresActivation = true;
                        }

                        errorMsg = m_ServerErrorMessage;

                        result = false;
                    }
                    // When the server reports no error, any pending change also sets
                    // requiresActivation: a new expiry date, new features, or a floating-seat
                    // count other than -1. This tells the caller that the server holds a changed
                    // license.
                    if (m_ServerErrorCode == EServerErrorCode.NoError)
                    {
                        if (!requiresActivation)
                            requiresActivation = (licenseInfo.NewExpiryDate != DateTime.MinValue ||
                                                         !String.IsNullOrEmpty(licenseInfo.NewFeatures) ||
                                                         licenseInfo.NewFloatingSeats != -1);
                    }
                }
            }
            catch
            { ; }

            // An exception leaves result as it was set before the exception.
            return result;
        }

        /// <summary>
        /// Activates the portal license.
        /// </summary>
        /// <param name="portalLicenseKey">The portal license key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="licenseInfo">The license information.</param>
        /// <returns></returns>
        public bool ActivatePortalLicense(string portalLicenseKey, string computerID, string computerName, ref ILicenseInfo licenseInfo)
        {
            // Activates a portal key for the given computer on a separate engine with the portal
            // product definition and the default service URL, and reports whether the machine is
            // virtual or physical. The parsed reply is written into the caller's licenseInfo, and
            // true means ParseResults succeeded. Exceptions yield false.
            bool returnvalue = false;
            try
            {
                var plicense = new QlmLicense(false);
                SetupProxyData(plicense);
                plicense.Version = QLM_VERSION_STRING;

                // Logs the proxy settings copied from LicenseEngine, with event ID 45, before the
                // request is sent.
                QlmLicense.LogEvent(4, 45, LOG_ID_STR, string.Format("ActivatePortalLicense: Connection Parameters. UseProxy: {0}, UseProxyHost: {1}, ProxyHost: {2}", plicense.UseProxyServer, plicense.UseProxyHost, plicense.ProxyHost));

                plicense.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                plicense.DefineProduct(11, "Quick License Manager Portal", QLM_TORBEREL_MAJOR_VERSION, 0, "", "{3550514e-4d4e-4c49-8c75-000b8387ee3d}");
                plicense.PublicKey = "jRznsKU1id8pvQ==";
                plicense.BackwardCompatible = false;
                plicense.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                plicense.CommunicationEncryptionKey = m_CommunicationEncryptionKey;
                plicense.DefaultWebServiceUrl = QLM_SERVICE_URL_NEW;
                plicense.ReadKeysTryDecryptFirst = true;
                plicense.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                plicense.PublishAnalytics = false;
                plicense.ApplicationVersion = GetAssemblyVersion();
                string returnMessage = string.Empty;
                var h = new QlmHardware();
                var computerType = h.RunningOnVM() ? EComputerType.VirtualMachine : EComputerType.PhysicalMachine;
                // The engine's Version string is sent as the version argument, and the empty
                // strings for the other optional arguments are passed through as given.
                plicense.ActivateLicenseForUserEx3(string.Empty, portalLicenseKey, string.Empty, computerID, computerName, plicense.Version, string.Empty, string.Empty, computerType, true, false, out returnMessage);
                string tmp = string.Empty;

                if (plicense.ParseResults(returnMessage, ref licenseInfo, ref tmp))
                    returnvalue = true;

            }
            catch
            { ; }
            return returnvalue;
        }

        /// <summary>
        /// Activates an extension license.
        /// </summary>
        /// <param name="licenseKey">The license key.</param>
        /// <param name="productID">The product ID.</param>
        /// <param name="majorVersion">Major version.</param>
        /// <param name="minorVersion">Minor version.</param>
        /// <param name="publicKey">The public key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        public bool ActivateExtensionLicense(string licenseKey, int productID, int majorVersion, int minorVersion, string publicKey, string computerID, string computerName, out string computerKey, out string errorMsg)
        {
            // Same activation flow as ActivatePortalLicense, except that the product ID, versions
            // and public key come from the caller and no application version is set. On a parsed
            // reply, computerKey receives the key returned by the server; otherwise it stays empty
            // and errorMsg holds the parse message.
            bool returnvalue = false;
            errorMsg = string.Empty;
            computerKey = string.Empty;
            try
            {
                var plicense = new QlmLicense(false);
                SetupProxyData(plicense);
                plicense.Version = QLM_VERSION_STRING;
                QlmLicense.LogEvent(4, BlobArrayReader.GetInt32(32), LOG_ID_STR, string.Format(ResourceStrings.GetString(191308), plicense.UseProxyServer, plicense.UseProxyHost, plicense.ProxyHost));
                plicense.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                plicense.DefineProduct(productID, "Extension Product", majorVersion, minorVersion, "", "");
                plicense.PublicKey = publicKey;
                plicense.BackwardCompatible = false;
                plicense.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                plicense.CommunicationEncryptionKey = m_CommunicationEncryptionKey;
                plicense.DefaultWebServiceUrl = ResourceStrings.GetString(191448);
                plicense.ReadKeysTryDecryptFirst = true;
                plicense.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                plicense.PublishAnalytics = false;
                string returnMessage = string.Empty;
                var computerType = new QlmHardware().RunningOnVM() ? EComputerType.VirtualMachine : EComputerType.PhysicalMachine;
                plicense.ActivateLicenseForUserEx3(string.Empty, licenseKey, string.Empty, computerID, computerName, plicense.Version, string.Empty, string.Empty, computerType, true, false, out returnMessage);
                ILicenseInfo licenseInfo = new LicenseInfo();
                if (plicense.ParseResults(returnMessage, ref licenseInfo, ref errorMsg))
                {
                    computerKey = licenseInfo.ComputerKey;
                    returnvalue = true;
                }
            }
            catch
            { ; }
            return returnvalue;
        }

        /// <summary>
        /// Validate the QLM license extension license
        /// </summary>
        /// <param name="activationKey">The license key.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="computerID">The computer ID.</param>        
        /// <param name="productID">The product ID.</param>
        /// <param name="majorVersion">Major version.</param>
        /// <param name="minorVersion">Minor version.</param>
        /// <param name="publicKey">The public key.</param>
        /// <param name="licenseInfo">License Info.</param>
        /// <param name="_license">QLM license Object.</param>
        /// <returns></returns>
        public bool ValidateExtensionLicense(string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, string publicKey, 
            out ILicenseInfo licenseInfo, out QlmLicense _license)
        {
            // Validates an extension key locally, may confirm or refresh it on the server, and
            // returns the configured engine in _license so the caller can query it afterwards.
            // returnvalue starts as true, and only the branches below lower or reset it.
            // licenseInfo collects the status, expiry, duration and messages.
            bool returnvalue = true;

            string errorMsg = string.Empty;

            licenseInfo = new LicenseInfo();
            _license = null;

            // With neither key given, no engine is created: _license stays null and licenseInfo
            // carries only the error message.
            if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
            {
                licenseInfo.ErrorMessage = $"No license key was specified for the QLM Extension ({productID}:{majorVersion}{minorVersion})";
                return false;
            }

            licenseInfo.ActivationKey = activationKey;
            licenseInfo.ComputerKey = computerKey;

            var computerKeyNotValidated = false;
            var newComputerKeyFromServer = false;

            try
            {
                _license = new QlmLicense(false);
                _license.Version = this.QLM_VERSION_STRING;

                SetupProxyData(_license);

                QlmLicense.LogEvent(4, 85, LOG_ID_STR, string.Format("ValidateExtensionLicense: Connection Parameters. UseProxy: {0}, UseProxyHost: {1}, ProxyHost: {2}", _license.UseProxyServer, _license.UseProxyHost, _license.ProxyHost));

                _license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                _license.DefineProduct(productID, "QLM Extension", majorVersion, minorVersion, "", "");
                _license.PublicKey = publicKey;
                _license.BackwardCompatible = false;
                _license.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                _license.CommunicationEncryptionKey = m_CommunicationEncryptionKey;
                _license.DefaultWebServiceUrl = QLM_SERVICE_URL_NEW;
                _license.ReadKeysTryDecryptFirst = true;
                _license.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                _license.PublishAnalytics = false;
                _license.ValidateOnServer = true;
                // 720 is passed to the engine as MaxServerSideValidationFrequency;
                // ValidatePortalCALs uses the same value.
                _license.MaxServerSideValidationFrequency = 720;

                string tmp = string.Empty;
                var h = new QlmHardware();
                var running = h.RunningOnVM();

                // The computer key is validated when present; otherwise the activation key is.
                var currentValidationKey = computerKey;
                if (string.IsNullOrEmpty(currentValidationKey))
                    currentValidationKey = activationKey;

                errorMsg = _license.ValidateLicenseEx2(currentValidationKey, computerID, true, true);

                int status = (int)_license.GetStatus();
                // Status, expiry, duration and the local message are copied into licenseInfo
                // before any server call, so the caller sees them even if a later step fails.
                licenseInfo.LicenseStatus = status;
                licenseInfo.ExpiryDate = _license.ExpiryDate;
                licenseInfo.Duration = _license.Duration;
                licenseInfo.ErrorMessage = errorMsg;

                // Flag 512 is tested once here and the result is reused in several branches below.
                var validationStatus = IsFlagSet(status, 512);

                // Two flags drive the later steps. newComputerKeyFromServer sends the current keys
                // for server validation, and computerKeyNotValidated requests a reactivation that
                // fetches the license again. A rejected status (flag 8, 16, 256 or 128) sets
                // neither, so the method returns false without contacting the server.
                if (IsFlagSet(status, 8) ||
                    IsFlagSet(status, 16) ||
                    IsFlagSet(status, 256) ||
                    IsFlagSet(status, 128))
                {
                    returnvalue = false;
                }
                else if (IsFlagSet(status, 4))
                {
                    // An expired subscription (flag 64 together with 4) gets a 24-hour grace
                    // window and always triggers reactivation. For an expiry 10 hours ago,
                    // TotalHours is 10 and the result stays true; 30 hours ago, it becomes false.
                    if (IsFlagSet(status, 64))
                    {
                        // if subscription has expired, allow the user to continue for 24 hrs
                        var x = DateTime.UtcNow - _license.ExpiryDate;

                        if (x.TotalHours < 24d)
                        {
                            returnvalue = true;
                        }
                        else
                            returnvalue = false;

                        computerKeyNotValidated = true;
                    }
                    else
                    {
                        returnvalue = returnvalue;
                        // A valid key with flag 512 needs reactivation; without flag 512, the keys
                        // are sent for server validation.
                        if (validationStatus)
                        {
                            computerKeyNotValidated = true;
                        }
                        else
                            newComputerKeyFromServer = true;
                    }
                }
                else if (IsFlagSet(status, 32))
                {
                    // Flag 32 starts from false and requests both server validation and
                    // reactivation.
                    returnvalue = false;
                    newComputerKeyFromServer = true;
                    computerKeyNotValidated = true;
                }
                else if (validationStatus)
                {
                    returnvalue = false;
                    computerKeyNotValidated = true;
                }
                else if (IsFlagSet(status, 2))
                {
                    // Flag 2 keeps returnvalue as it is and sends the keys for server validation.
                    returnvalue = returnvalue;
                    newComputerKeyFromServer = true;
                }

                if (newComputerKeyFromServer)
                {
                    ILicenseInfo returnedInfo = new LicenseInfo();

                    // The server check uses the original activation and computer keys, not
                    // currentValidationKey. A failure stores the server code and message on the
                    // instance and in licenseInfo, and makes the result false. A computer-key
                    // mismatch also triggers reactivation.
                    if (!_license.ValidateLicenseOnServerEx2(string.Empty, activationKey, computerKey, computerID,
                            Environment.MachineName, false, ref returnedInfo, out m_ServerErrorCode, out m_ServerErrorMessage))
                    {
                        if (m_ServerErrorCode == EServerErrorCode.License_ComputerKeyMismatch)
                        {
                            computerKeyNotValidated = true;
                        }
                        licenseInfo.ServerErrorCode = m_ServerErrorCode;
                        licenseInfo.ErrorMessage = m_ServerErrorMessage;

                        errorMsg = m_ServerErrorMessage;

                        returnvalue = false;
                    }
                    // With no server error, any pending server-side change also triggers
                    // reactivation: a new expiry date, new features, or a floating-seat count
                    // other than -1.
                    if (m_ServerErrorCode == EServerErrorCode.NoError)
                    {
                        computerKeyNotValidated = computerKeyNotValidated | (returnedInfo.NewExpiryDate != DateTime.MinValue ||
                                 !String.IsNullOrEmpty(returnedInfo.NewFeatures) ||
                                 returnedInfo.NewFloatingSeats != -1);
                    }
                }

                // Reactivation parses its reply into the same licenseInfo, and the parse result
                // replaces returnvalue, so a successful refetch can turn an earlier false into
                // true.
                if (computerKeyNotValidated)
                {
                    // refetch the license
                    _license.ReactivateLicense(string.Empty, activationKey, computerID, out tmp);
                    returnvalue = _license.ParseResults(tmp, ref licenseInfo, ref m_ServerErrorMessage);

                    // If the server reports License_Expired, the result is decided instead by the
                    // 24-hour window, measured from the ExpiryDate in the parsed reply.
                    if (licenseInfo.ServerErrorCode == EServerErrorCode.License_Expired)
                    {
                        // if subscription has expired, allow the user to continue for 24 hrs
                        var subScriptionExpiryWindow = DateTime.UtcNow - licenseInfo.ExpiryDate;

                        if (subScriptionExpiryWindow.TotalHours < 24d)
                        {
                            returnvalue = true;
                        }
                        else
                            returnvalue = false;
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures are logged with event ID 90. The return value is whatever was set
                // before the exception.
                QlmLicense.LogEvent(1, 90, LOG_ID_STR, string.Format("ValidateExtensionLicense failed. Error: {0}", ex.Message));
            }
            return returnvalue;
        }

        /// <summary>
        /// Releases the portal license.
        /// </summary>
        /// <param name="portalLicenseKey">The portal license key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <param name="licenseInfo">The license information.</param>
        /// <returns></returns>
        public bool ReleasePortalLicense(string portalLicenseKey, string computerID, out string errorMsg, out ILicenseInfo licenseInfo)
        {
            bool returnvalue = false;
            errorMsg = string.Empty;
            // m_ComputerKey is cleared on this instance before anything else, so a later
            // ValidateLicense(ref string) reloads keys from the registry even if the release
            // fails. The release runs on a separate engine with the portal product definition, and
            // licenseInfo stays null if an exception happens before parsing.
            m_ComputerKey = string.Empty;
            licenseInfo = null;
            try
            {
                var plicense = new QlmLicense(false);
                SetupProxyData(plicense);
                plicense.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                plicense.Version = QLM_VERSION_STRING;
                plicense.DefineProduct(11, "Quick License Manager Portal", QLM_TORBEREL_MAJOR_VERSION, 0, "", "{3550514e-4d4e-4c49-8c75-000b8387ee3d}");
                plicense.PublicKey = "jRznsKU1id8pvQ==";
                plicense.BackwardCompatible = false;
                plicense.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                plicense.CommunicationEncryptionKey = m_CommunicationEncryptionKey;
                plicense.DefaultWebServiceUrl = QLM_SERVICE_URL_NEW;
                plicense.ReadKeysTryDecryptFirst = true;
                plicense.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                plicense.PublishAnalytics = false;
                plicense.ApplicationVersion = GetAssemblyVersion();

                string returnMessage = string.Empty;
                plicense.ReleaseLicense(string.Empty, portalLicenseKey, computerID, out returnMessage);
                licenseInfo = new LicenseInfo();
                if (plicense.ParseResults(returnMessage, ref licenseInfo, ref errorMsg))
                    returnvalue = true;

            }
            catch
            { ; }
            return returnvalue;
        }


        /// <summary>
        /// Releases the portal CAL.
        /// </summary>
        /// <param name="portalCAL">The portal CAL.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <param name="licenseInfo">The license information.</param>
        /// <returns></returns>
        public bool ReleasePortalCAL(string portalCAL, string computerID, out string errorMsg, out ILicenseInfo licenseInfo)
        {
            bool returnvalue = false;
            errorMsg = string.Empty;
            // Same flow as ReleasePortalLicense, including clearing m_ComputerKey, but with the
            // CAL product definition (ID 12) and its own public key and GUID.
            m_ComputerKey = string.Empty;
            licenseInfo = null;
            try
            {
                var plicense = new QlmLicense(false);
                SetupProxyData(plicense);
                plicense.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                plicense.Version = QLM_VERSION_STRING;
                plicense.DefineProduct(12, "Quick License Manager Portal CALs", QLM_TORBEREL_MAJOR_VERSION, 0, "", "{a7b13813-d223-48e8-8985-02b6516180ab}");
                plicense.PublicKey = "N1GqsVILoVNCBA==";
                plicense.BackwardCompatible = false;
                plicense.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                plicense.CommunicationEncryptionKey = m_CommunicationEncryptionKey;
                plicense.DefaultWebServiceUrl = QLM_SERVICE_URL_NEW;
                plicense.ReadKeysTryDecryptFirst = true;
                plicense.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                plicense.PublishAnalytics = false;
                plicense.ApplicationVersion = GetAssemblyVersion();

                string returnMessage = string.Empty;
                plicense.ReleaseLicense(string.Empty, portalCAL, computerID, out returnMessage);
                licenseInfo = new LicenseInfo();
                if (plicense.ParseResults(returnMessage, ref licenseInfo, ref errorMsg))
                    returnvalue = true;

            }
            catch
            { ; }
            return returnvalue;
        }

        /// <summary>
        /// Extract a portal activation key / computer key pair from the portal license key
        /// </summary>
        /// <param name="portalLicenseKey"></param>
        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        public static void ExtractPortalLicenses(string portalLicenseKey, out string activationKey, out string computerKey)
        {
            // Without the resource-defined marker, the whole key after StripKeyDelimiter becomes
            // both the activation key and the computer key. With the marker, the key is split on
            // '|': the first part is the activation key and the second the computer key. When the
            // second part is empty and a third exists, the third is used, so "A||C" yields A and C
            // while "A|B" yields A and B, each passed through StripKeyDelimiter.
            activationKey = string.Empty;
            computerKey = StripKeyDelimiter(portalLicenseKey);
            char[] vDelimiter = { '|' };
            if (portalLicenseKey.Contains(ResourceStrings.GetString(191963)))
            {
                string[] licenseKeys = portalLicenseKey.Split(vDelimiter);
                // If the marker is present but splitting gives only one part, activationKey stays
                // empty and computerKey keeps the whole stripped key.
                if (licenseKeys is not null && licenseKeys.Length > 1)
                {
                    activationKey = StripKeyDelimiter(licenseKeys[0]);
                    computerKey = StripKeyDelimiter(licenseKeys[1]);
                    if (licenseKeys.Length > 2 && String.IsNullOrEmpty(computerKey))
                    {
                        computerKey = StripKeyDelimiter(licenseKeys[2]);
                        return;
                    }
                }
            }
            else
                activationKey = computerKey;
        }

        /// <summary>
        /// Converts the portal user licenses from CSV to list.
        /// </summary>
        /// <param name="portalLicenseKeys">The portal license keys.</param>
        /// <returns></returns>
        public static List<QlmLicenseLib.ILicenseInfo> ConvertPortalUserLicensesFromCsvToList(string portalLicenseKeys)
        {
            // Entries are separated by commas or semicolons, and empty entries are dropped. So
            // "A|B;C|D;" gives two LicenseInfo items, A/B and C/D, and an empty string gives an
            // empty list. ExtractPortalLicenses splits each entry.
            List<QlmLicenseLib.ILicenseInfo> retList = new List<QlmLicenseLib.ILicenseInfo>();
            char[] delim = { ',', ';' };
            var list = portalLicenseKeys.Split(delim, StringSplitOptions.RemoveEmptyEntries);
            foreach (var l in list)
            {
                string activationKey, computerKey;
                ExtractPortalLicenses(l, out activationKey, out computerKey);
                QlmLicenseLib.ILicenseInfo info = new QlmLicenseLib.LicenseInfo();
                info.ActivationKey = activationKey;
                info.ComputerKey = computerKey;
                retList.Add(info);
            }
            return retList;
        }

        /// <summary>
        /// Converts the portal user licenses from list to CSV.
        /// </summary>
        /// <param name="licenseInfoList">The license information list.</param>
        /// <param name="skipInvalidLicenses">if set to <c>true</c> [skip invalid licenses].</param>
        /// <returns></returns>
        public static string ConvertPortalUserLicensesFromListToCsv(List<QlmLicenseLib.ILicenseInfo> licenseInfoList, bool skipInvalidLicenses)
        {
            // Writes each entry as activation|computer followed by ';', the format that
            // ConvertPortalUserLicensesFromCsvToList splits again; entries A/B and C/D give
            // "A|B;C|D;". A null key is written as nothing, so A with no computer key gives "A|;".
            // With skipInvalidLicenses true, entries whose Status is Error are left out. An empty
            // list gives an empty string.
            string retVal = string.Empty;
            foreach (QlmLicenseLib.ILicenseInfo li in licenseInfoList)
            {
                if (!skipInvalidLicenses || li.Status != ReturnStatus.Error)
                    retVal += String.Format("{0}|{1};", li.ActivationKey, li.ComputerKey);
            }
            return retVal;
        }

        /// <summary>
        /// Validates the portal CALs.
        /// </summary>
        /// <param name="portalLicenseKeys">The portal license keys.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="numLicenses">The number licenses.</param>
        /// <param name="requiresActivation">if set to <c>true</c> [requires activation].</param>
        /// <param name="keysToReactivate">The keys to reactivate.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        public bool ValidatePortalCALs(List<ILicenseInfo> portalLicenseKeys, string computerID, out int numLicenses, out bool requiresActivation, out string keysToReactivate, out string errorMsg)
        {
            // Validates every CAL in the list on one shared engine and summarises the results.
            // result starts true once the engine is built, and any failing CAL sets it to false
            // for good. numLicenses adds NumberOfLicenses for each CAL accepted locally or still
            // inside its grace window. keysToReactivate collects the activation keys that need
            // reactivation.
            bool result = false;

            requiresActivation = false;
            errorMsg = string.Empty;
            keysToReactivate = String.Empty;
            numLicenses = 0;
            char[] delimiter = { ',', ';' };

            bool computerKeyOK = false;

            // A null or empty list returns false with every out value at its default.
            if (portalLicenseKeys is null || portalLicenseKeys.Count == 0)
                return false;

            try
            {
                var plicense = new QlmLicense(false);
                SetupProxyData(plicense);
                plicense.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                plicense.Version = QLM_VERSION_STRING;
                plicense.DefineProduct(12, "Quick License Manager Portal CALs", QLM_TORBEREL_MAJOR_VERSION, 0, "", "{a7b13813-d223-48e8-8985-02b6516180ab}");
                plicense.PublicKey = "N1GqsVILoVNCBA==";
                plicense.BackwardCompatible = false;
                plicense.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                plicense.CommunicationEncryptionKey = m_CommunicationEncryptionKey;
                plicense.DefaultWebServiceUrl = QLM_SERVICE_URL_NEW;
                plicense.ReadKeysTryDecryptFirst = true;
                plicense.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                plicense.PublishAnalytics = false;
                plicense.ValidateOnServer = true;
                plicense.MaxServerSideValidationFrequency = 720;
                plicense.ApplicationVersion = GetAssemblyVersion();

                result = true;

                foreach (var item in portalLicenseKeys)
                {
                    // Each CAL is validated by its computer key when present, otherwise by its
                    // activation key. computerKeyOK is reset here so server confirmation applies
                    // only to the current CAL.
                    var activationKeys = string.IsNullOrEmpty(item.ComputerKey) ? item.ActivationKey : item.ComputerKey;

                    computerKeyOK = false;
                    errorMsg = plicense.ValidateLicenseEx2(activationKeys, computerID, true, true);
                    int status = (int)plicense.GetStatus();

                    bool validationStatus = IsFlagSet(status, 512);

                    if (IsFlagSet(status, 8) ||
                        IsFlagSet(status, 16) ||
                        IsFlagSet(status, 256) ||
                        IsFlagSet(status, 128))
                    {
                        result = false;
                    }
                    else if (IsFlagSet(status, 4))
                    {
                        // An expired subscription counts its licenses only within 24 hours of
                        // ExpiryDate, and requests reactivation either way.
                        if (IsFlagSet(status, 64))
                        {
                            // if subscription has expired, allow the user to continue for 24 hrs
                            var timefromExpiration = DateTime.UtcNow - plicense.ExpiryDate;

                            if (timefromExpiration.TotalHours < 24d)
                            {
                                result = result;
                                numLicenses += plicense.NumberOfLicenses;
                            }
                            else
                                result = false;

                            requiresActivation = true;
                            keysToReactivate += item.ActivationKey + ";";
                        }
                        else
                        {
                            result = result;
                            // With flag 512 on a valid key, the CAL goes to the reactivation list
                            // and its licenses are not counted. Without flag 512, its licenses
                            // count and the CAL goes to server confirmation.
                            if (validationStatus)
                            {
                                requiresActivation = true;
                                keysToReactivate = keysToReactivate + item.ActivationKey + ";";
                            }
                            else
                            {
                                numLicenses += plicense.NumberOfLicenses;
                                computerKeyOK = true;
                            }
                        }
                    }
                    else if (IsFlagSet(status, 32))
                    {
                        result = false;
                        requiresActivation = true;
                        keysToReactivate = keysToReactivate + item.ActivationKey + ";";
                    }
                    else if (validationStatus)
                    {
                        result = false;
                        requiresActivation = true;
                        keysToReactivate = keysToReactivate + item.ActivationKey;
                    }
                    else if (IsFlagSet(status, 2))
                    {
                        result = result;
                        computerKeyOK = true;
                        numLicenses += plicense.NumberOfLicenses;
                    }


                    // Server confirmation uses the item's own activation and computer keys. Each
                    // check updates the instance's m_ServerErrorCode and m_ServerErrorMessage, so
                    // afterwards those fields describe the last CAL sent for confirmation.
                    if (computerKeyOK)
                    {
                        ILicenseInfo licenseInfo = new LicenseInfo();
                        if (!plicense.ValidateLicenseOnServerEx2(string.Empty, item.ActivationKey, item.ComputerKey, computerID,
                            Environment.MachineName, false, ref licenseInfo, out m_ServerErrorCode, out m_ServerErrorMessage))
                        {
                            if (m_ServerErrorCode == EServerErrorCode.License_ComputerKeyMismatch || m_ServerErrorCode == EServerErrorCode.License_NotActivatedOnServer)
                            {
                                requiresActivation = true;
                                keysToReactivate = keysToReactivate + item.ActivationKey + ";";
                            }

                            errorMsg = m_ServerErrorMessage;

                            result = false;
                        }
                        if (m_ServerErrorCode == EServerErrorCode.NoError)
                        {
                            // requiresActivation is combined with OR here, so once it is set by
                            // one CAL it stays set for the rest of the list.
                            requiresActivation = requiresActivation | (licenseInfo.NewExpiryDate != DateTime.MinValue ||
                                                     !String.IsNullOrEmpty(licenseInfo.NewFeatures) ||
                                                     licenseInfo.NewFloatingSeats != -1);
                            if (requiresActivation)
                                keysToReactivate = keysToReactivate + item.ActivationKey + ";";
                        }
                    }
                }
            }
            catch
            { ; }

            // An exception stops the loop. result and the out values are returned as accumulated
            // up to that point.
            return result;
        }

        /// <summary>
        /// Joins the non-empty ErrorMessage values of the list in order, with no separator between
        /// them. A null list, or one without errors, gives an empty string.
        /// </summary>
        public static string GetErrorsFromLicenseInfoList(List<QlmLicenseLib.ILicenseInfo> licenseInfoList)
        {
            if (licenseInfoList is null)
                return string.Empty;

            StringBuilder errorMsg = new StringBuilder();

            foreach (var li in licenseInfoList)
            {
                if (!string.IsNullOrEmpty(li.ErrorMessage))
                {
                    errorMsg.Append(li.ErrorMessage);
                }
            }

            return errorMsg.ToString();
        }

        /// <summary>
        /// Activates the portal CALs.
        /// </summary>
        /// <param name="portalCALs">The portal CALs.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="licenseInfoList">The license information list.</param>
        /// <returns></returns>
        public bool ActivatePortalCALs(string portalCALs, string computerID, string computerName, ref List<QlmLicenseLib.ILicenseInfo> licenseInfoList)
        {
            // An empty or null CAL string returns true without contacting the server. Otherwise
            // each comma- or semicolon-separated entry is split by ExtractPortalLicenses and
            // activated on one shared engine with the CAL product definition. The result is true
            // if at least one reply parses.
            bool returnvalue = false;
            char[] delimiter = { ',', ';' };
            if (string.IsNullOrEmpty(portalCALs))
                return true;


            try
            {
                var plicense = new QlmLicense(false);
                SetupProxyData(plicense);
                plicense.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                plicense.Version = QLM_VERSION_STRING;
                plicense.DefineProduct(12, "Quick License Manager Portal CALs", QLM_TORBEREL_MAJOR_VERSION, 0, "", "{a7b13813-d223-48e8-8985-02b6516180ab}");
                plicense.PublicKey = "N1GqsVILoVNCBA==";
                plicense.BackwardCompatible = false;
                plicense.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                plicense.CommunicationEncryptionKey = m_CommunicationEncryptionKey;
                plicense.DefaultWebServiceUrl = QLM_SERVICE_URL_NEW;
                plicense.ReadKeysTryDecryptFirst = true;
                plicense.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                plicense.PublishAnalytics = false;
                plicense.ApplicationVersion = GetAssemblyVersion();

                var licenses = portalCALs.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                returnvalue = false;

                foreach (var item in licenses)
                {
                    string activationKey, computerKey;
                    ExtractPortalLicenses(item, out activationKey, out computerKey);
                    // An entry that yields no activation key falls back to its computer key.
                    if (string.IsNullOrEmpty(activationKey))
                        activationKey = computerKey;

                    var h = new QlmHardware();
                    var computerType = h.RunningOnVM() ? EComputerType.VirtualMachine : EComputerType.PhysicalMachine;
                    string returnMessage = string.Empty;
                    plicense.ActivateLicenseForUserEx3(string.Empty, activationKey, string.Empty, computerID, computerName, QLM_VERSION_STRING, string.Empty, string.Empty, computerType, true, false, out returnMessage);
                    ILicenseInfo licenseInfo = new LicenseInfo();
                    string tmp=string.Empty;
                    if (plicense.ParseResults(returnMessage, ref licenseInfo, ref tmp))
                        returnvalue = true;

                    // Every result is added to the caller's list, including failed ones, and
                    // GetErrorsFromLicenseInfoList can then join their error messages.
                    licenseInfoList.Add(licenseInfo);
                }
            }
            catch
            { ; }

            return returnvalue;
        }

        /// <summary>
        /// Gets the logging options.
        /// </summary>
        /// <param name="enableBADebug">if set to <c>true</c> [enable ba debug].</param>
        /// <param name="loadFromDll">if set to <c>true</c> [load from DLL].</param>
        /// <param name="enableVirtualRegistry">if set to <c>true</c> [enable virtual registry].</param>
        /// <param name="enableVirtualFileSystem">if set to <c>true</c> [enable virtual file system].</param>
        public static void GetLoggingOptions(out bool enableBADebug, out bool loadFromDll, out bool enableVirtualRegistry, out bool enableVirtualFileSystem)
        {
            // All four options default to false except enableVirtualFileSystem, which defaults to
            // true. Non-Windows systems keep these defaults. On Windows, the four flags are read
            // from one current-user registry path, each falling back to the same default. If an
            // exception occurs partway, values already read are kept and the rest keep their
            // defaults.
            enableBADebug = false;
            loadFromDll = false;
            enableVirtualRegistry = false;
            enableVirtualFileSystem = true;

            try
            {
                if (!OperatingSystem.IsWindows())
                    return;

                enableBADebug = IsRegistryKey.GetBoolValue(Registry.CurrentUser, ResourceStrings.GetString(192159), ResourceStrings.GetString(192417), false);
                loadFromDll = IsRegistryKey.GetBoolValue(Registry.CurrentUser, ResourceStrings.GetString(192159), ResourceStrings.GetString(192432), false);
                enableVirtualRegistry = IsRegistryKey.GetBoolValue(Registry.CurrentUser, ResourceStrings.GetString(192159), ResourceStrings.GetString(192414), false);
                enableVirtualFileSystem = IsRegistryKey.GetBoolValue(Registry.CurrentUser, ResourceStrings.GetString(192159), ResourceStrings.GetString(192387), true);
            }
            catch { ; }
        }

        /// <summary>
        /// Adds the license.
        /// </summary>
        /// <param name="customData1">The custom data1.</param>
        /// <param name="customData2">The custom data2.</param>
        /// <param name="customData3">The custom data3.</param>
        /// <returns></returns>
        public bool AddLicense(string customData1, string customData2, string customData3)
        {
            // Records this installation in analytics: it registers a new install when no install
            // ID is known and stores the ID it receives, or otherwise updates the existing
            // install. When m_ServerErrorCode is not NoError, it returns true without doing
            // anything, so a failed server check suppresses analytics until ServerErrorCode is
            // reset.
            bool returnvalue = false;
            if (this.m_ServerErrorCode != QlmLicenseLib.EServerErrorCode.NoError)
                return true;

            QlmAnalytics a = new QlmAnalytics(this.LicenseEngine);
            // GetExecutingAssembly returns the assembly that contains this class, so the version
            // reported here is this library's. ApplicationVersion, by contrast, comes from
            // GetAssemblyVersion, which tries the entry assembly first.
            var asmVersion = Assembly.GetExecutingAssembly().GetName().Version;

            if (string.IsNullOrEmpty(m_InstallID))
            {
                string dontCare;
                m_InstallID = ReadInstallIDValue(a, out dontCare);
            }
            // AddInstallEx fills m_InstallID through its ref argument. The new ID is written to
            // storage only when the add succeeded, and the result of that write becomes the return
            // value.
            if (string.IsNullOrEmpty(m_InstallID))
            {
                returnvalue = a.AddInstallEx(asmVersion.ToString(),
                        a.GetOperatingSystem(),
                        Environment.MachineName,
                        LicenseCheck.GetComputerID(),
                        m_ActivationKey,
                        m_ComputerKey,
                        m_eval,
                        ResourceStrings.GetString(192312),
                        LicenseEngine.MajorVersion,
                        LicenseEngine.MinorVersion,
                        customData1,
                        customData2,
                        customData3,
                        ref m_InstallID);

                if (returnvalue)
                {
                    string dontcare = string.Empty;
                    returnvalue = WriteInstallIDValue(a, out dontcare);
                }
            }
            else
            {
                returnvalue = a.UpdateInstallEx(m_InstallID,
                        asmVersion.ToString(),
                        a.GetOperatingSystem(),
                        Environment.MachineName,
                        LicenseCheck.GetComputerID(),
                        m_ActivationKey,
                        m_ComputerKey,
                        m_eval,
                        ResourceStrings.GetString(192312),
                        LicenseEngine.MajorVersion,
                        LicenseEngine.MinorVersion,
                        customData1,
                        customData2,
                        customData3);
            }
            return returnvalue;
        }

        public bool AnalyticsUpdateLastAccessedDate()
        {
            bool returnvalue = false;
            // Same server-error gate as AddLicense. The install ID is loaded if not yet known;
            // without one, false is returned and nothing is sent.
            if (this.m_ServerErrorCode != QlmLicenseLib.EServerErrorCode.NoError)
                return true;

            QlmAnalytics a = new QlmAnalytics(LicenseEngine);

            if (string.IsNullOrEmpty(m_InstallID))
            {
                string dontCare;
                m_InstallID = ReadInstallIDValue(a, out dontCare);
            }
            if (!string.IsNullOrEmpty(m_InstallID))
            {
                returnvalue = a.UpdateLastAccessedDate(m_InstallID);
            }
            return returnvalue;
        }

        /// <summary>
        /// Writes the install ID value.
        /// </summary>
        /// <param name="a">A.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        private bool WriteInstallIDValue(QlmAnalytics a, out string errorMsg)
        {
            errorMsg = string.Empty;
            // Stores the current m_InstallID through the analytics object, so callers must assign
            // m_InstallID first.
            return a.WriteInstallID(m_InstallID, out errorMsg);
        }

        /// <summary>
        /// Reads the install ID value.
        /// </summary>
        /// <param name="a">A.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        private string ReadInstallIDValue(QlmAnalytics a, out string errorMsg)
        {
            errorMsg = string.Empty;

            // Reads the install ID from the analytics store first. If that gives nothing, it falls
            // back to the InstallID registry value, current-user hive before local-machine. Any ID
            // found there is written back through the analytics object, so the next read finds it
            // in the store.
            string installID = a.ReadInstallID(out errorMsg);
            if (!string.IsNullOrEmpty(installID))
            {
                // An ID longer than 64 characters is passed through IsLangResource.SetResource
                // with the communication key of the analytics object's license. A non-empty result
                // replaces the ID, and any exception keeps the original text.
                if (installID.Length > 64)
                {
                    try
                    {
                        var tmpInstallID = IsLangResource.SetResource(installID, a.QlmLicenseObject.CommunicationEncryptionKey, Encoding.Unicode);
                        IsLangResource.SetResource(installID, SecureKeyLoader.ToPlainString(SecureKeyLoader.LoadSecret()), Encoding.Unicode);
                        if (!string.IsNullOrEmpty(tmpInstallID))
                            installID = tmpInstallID;
                    }
                    catch
                    { ; }
                }
            }

            if (string.IsNullOrEmpty(installID))
            {
                // On non-Windows systems, an ID not found in the analytics store is returned as an
                // empty string.
                if (OperatingSystem.IsWindows() == false)
                    return string.Empty;

                var path = ResourceStrings.GetString(188573);
                try
                {
                    RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path);
                    if (key is not null)
                    {
                        object oValue = key.GetValue("InstallID");
                        if (oValue is not null)
                        {
                            installID = oValue.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorMsg = errorMsg + string.Format(ResourceStrings.GetString(188621), ex.Message);
                }
                if (string.IsNullOrEmpty(installID))
                {
                    if (OperatingSystem.IsWindows() == false)
                        return string.Empty;

                    try
                    {
                        RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path);
                        if (key is not null)
                        {
                            object oValue = key.GetValue("InstallID");
                            if (oValue is not null)
                            {
                                installID = oValue.ToString();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        errorMsg = errorMsg + string.Format(ResourceStrings.GetString(188444), ex.Message);
                    }


                }
                // store the install ID read from the registry using QLM's implementation
                if (!string.IsNullOrEmpty(installID))
                    a.WriteInstallID(installID, out errorMsg);

            }

            return installID;

        }

        /// <summary>
        /// Deletes the keys stored in every supported location.
        /// </summary>
        internal void ClearStoredKeys()
        {
            // Deletes stored keys from the ERegistry, EFile and EFileCommonData locations in that
            // order, then restores the configured location in the finally block. An exception from
            // one deletion skips the remaining ones and is swallowed.
            EStoreKeysTo storeKeysLocation = LicenseEngine.StoreKeysLocation;
            try
            {
                LicenseEngine.StoreKeysLocation = EStoreKeysTo.ERegistry;
                LicenseEngine.DeleteKeys();
                LicenseEngine.StoreKeysLocation = EStoreKeysTo.EFile;
                LicenseEngine.DeleteKeys();
                LicenseEngine.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                LicenseEngine.DeleteKeys();
            }
            catch
            {
            }
            finally
            {
                LicenseEngine.StoreKeysLocation = storeKeysLocation;
            }
        }

        /// <summary>
        /// Periodic analytics update and license validation.
        /// </summary>
        /// <param name="stateInfo">The timer state.</param>
        public void QlmTimerEvent(object stateInfo)
        {
            // Runs on each timer tick: analytics add or update, then the last-accessed date, then
            // startup validation with the cached computer ID. All results are discarded and the
            // state argument is not used. System.Threading.Timer calls back on thread-pool
            // threads, so a tick can run while a caller is using the same instance.
            AddLicense(string.Empty, string.Empty, string.Empty);
            AnalyticsUpdateLastAccessedDate();
            bool needsActivation = false;
            string returnMsg = string.Empty;
            ValidateLicenseAtStartup(GetComputerID(), ELicenseBinding.UserDefined, ref needsActivation, ref returnMsg);
        }

        /// <summary>
        /// Launches a process.
        /// </summary>
        public int LaunchProcess(string exeFilename, string args, bool bWait, bool elevatedPrivileges)
        {
            // Delegates to the engine with bWait and elevatedPrivileges passed through unchanged,
            // and returns the engine's int result.
            return LicenseEngine.LaunchProcess(exeFilename, args, bWait, elevatedPrivileges);
        }

        /// <summary>
        /// Formats an activation key / computer key pair.
        /// </summary>
        private static string FormatKeyPair(string activationKey, string computerKey)
        {
            // Combines the two keys with a format string from resources, using the activation key
            // as argument 0 and the computer key as argument 1.
            return string.Format(ResourceStrings.GetString(188743), activationKey, computerKey);
        }

        public static int QlmMajorVersion
        {
            get { return QLM_MAJOR_VERSION; }
        }

        public static int QlmMinorVersion
        {
            get { return QLM_MINOR_VERSION; }
        }

        public string QlmCustomerSiteUrl
        {
            // Returns a resource string each time it is read, not the QLM_CUSTOMER_SITE_URL
            // constant.
            get { return ResourceStrings.GetString(189094); }
        }

        /// <summary>
        /// Gets or sets the server error code.
        /// </summary>
        /// <value>
        /// The server error code.
        /// </value>
        public EServerErrorCode ServerErrorCode
        {
            // Setting NoError re-enables AddLicense and AnalyticsUpdateLastAccessedDate after a
            // server failure. Any other value makes them return true without contacting the
            // server.
            get { return m_ServerErrorCode; }
            set { m_ServerErrorCode = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [license key found].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [license key found]; otherwise, <c>false</c>.
        /// </value>
        public bool NoLicenseKeyFound
        {
            get { return this.licenseKeyNotFound; }
            set { this.licenseKeyNotFound = value; }
        }

        /// <summary>
        /// The computer ID of the local machine
        /// </summary>
        private static string m_LocalComputerId = string.Empty;
        /// <summary>
        /// The redirector URL
        /// </summary>
        private static string m_RedirectorUrl = string.Empty;
    }
}
