/*
 * Wraps a configured QlmLicense engine to validate, activate, reactivate, release and deactivate
 * this product's keys, and builds short-lived QlmLicense instances for portal, CAL, affiliates and
 * extension products. Initialize sets up the main License and loads saved keys through
 * ReadStoredKeys. ValidateLicenseAtStartup then runs local validation through ValidateLicense,
 * optional server confirmation, reactivation through ReactivateKey and a license-file check.
 * Result flags and the last server error code and message are instance fields overwritten by each
 * call and read by properties and the analytics methods. Registry lookups, Windows only, read the
 * current user hive before the local machine hive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using System.IO;
using System.Threading;
using QlmLicenseLib;

namespace QLM.Internal
{
    /// <summary>
    /// Holds one main engine in License plus per-call copies. Many members return defaults such as
    /// -1, empty, false or MinValue when License is null. That happens only if Initialize threw
    /// partway, because its exceptions are swallowed.
    /// </summary>
    public class LicenseCheck
    {
        /// <summary>
        /// Public version pair passed to DefineProduct for the main product and for every portal,
        /// CAL and affiliates product built below. QlmMajorVersion and QlmMinorVersion expose the
        /// same values.
        /// </summary>
        public const int QLM_TORBEREL_MAJOR_VERSION = 20;
        public const int QLM_TORBEREL_MINOR_VERSION = 0;

        /// <summary>
        /// Private aliases of the public version pair. Initialize passes c_MajorVersion and
        /// c_MinorVersion to DefineProduct, so changing the public constants changes the main
        /// product definition.
        /// </summary>
        private const int c_MajorVersion = QLM_TORBEREL_MAJOR_VERSION;
        private const int c_MinorVersion = QLM_TORBEREL_MINOR_VERSION;
        private const int c_MajorVersionCustomerSite = QLM_TORBEREL_MAJOR_VERSION;
        private const int c_MinorVersionCustomerSite = QLM_TORBEREL_MINOR_VERSION;

        /// <summary>
        /// Source tag for every QlmLicense.LogEvent call in this class. c_ProductName also appears
        /// in the floating-seat message and in analytics install records.
        /// </summary>
        private const string c_LogSource = "LicenseCheck";
        private const string c_ProductName = "Quick License Manager";
        /// <summary>
        /// Main engine, created in Initialize and shared by the public methods. ReadStoredKeys,
        /// ValidateQlmLicense, ValidateKeyWithPreviousKeys and DeleteStoredKeys change its settings
        /// temporarily, and each restores what it changed.
        /// </summary>
        internal QlmLicense License;
        /// <summary>
        /// Key chosen by the most recent ValidateLicense(ref string) call, exposed internally
        /// through ValidatedKey.
        /// </summary>
        private string _validatedKey;
        private string _configFile = string.Empty;
        /// <summary>
        /// Keys currently in use. ReadStoredKeys loads them during Initialize.
        /// ValidateLicenseAtStartup replaces them with any non-empty stored values. The registry
        /// readers can also overwrite _activationKey as a side effect.
        /// </summary>
        private string _activationKey = string.Empty;
        private string _computerKey = string.Empty;
        /// <summary>
        /// Cached analytics install identifier. LoadInstallID fills it, and AddLicense creates one
        /// when none can be found.
        /// </summary>
        private string _installID = string.Empty;
        /// <summary>
        /// Result flags, reset at the start of each ValidateLicense and ValidateLicenseAtStartup
        /// call, so they describe only the most recent validation.
        /// </summary>
        private bool _isEvaluation;
        private bool _isSubscription;
        private bool _licenseExpired;
        private bool _wrongProductVersion;
        /// <summary>
        /// Stays -1 unless the last validation found a valid, unexpired license; it then holds
        /// License.DaysLeft.
        /// </summary>
        private int _remainingDays;
        /// <summary>
        /// Decides whether a passing ValidateLicense writes the keys back through
        /// License.StoreKeys. ReactivateKey stores keys regardless of this flag.
        /// </summary>
        private bool _storeKeys = true;
        private bool _noLicenseKeyFound;
        /// <summary>
        /// Static caches shared by every instance for the whole process: GetComputerID fills
        /// s_computerID and GetRedirectorUrl fills s_redirectorUrl. Nothing here clears them.
        /// </summary>
        private static string s_computerID = string.Empty;
        private static string s_redirectorUrl = string.Empty;
        /// <summary>
        /// Entries are compared by IsKeyRevoked after dashes are stripped from the candidate key,
        /// ignoring case.
        /// </summary>
        private string[] _revokedKeys = new string[] { "ENSA070R00G3HJKM8P9Q318MBKU7XE9INM9XGVY",
                                              "EPUR0T0E00K1EM3N8Q5S3P7ENIHH5ETXFYAA2",
                                              "EKSN0Q0100G1EH3J8MDP335FRBPAW8BU8YH3DFPQ3N",
                                              "EKSN0Q0100G1EH3J8MDP3C5FRBRWDP5A5TFUE4RWXF",
                                              "EKSN0Q0100G1EH3J8MDP3C5FRCFQJZSKV9RRSI683E",
                                              "ENR90D0A00G3HJKM8P913Q5HI7NXWWGNV2GNGW61",
                                              "ENTQ0S0E00J1EK3M8P5R3I6ZJ8PUEKPFR665V",
                                              "EWJY0G0100T1EU3V8XDZ3C5FHATBGBQKNTIX59A2TS",
                                              "BNRC0D0Q00G3HJKM8P91319KQ5DS2E6KYN7ITAH",
                                              "BNR10B0100G3HJKM8P9Q319PXAJW4I8EE4C2PMX",
                                              "BNQ1040100G3HJKM8P91319TIDIM844NM378VX9",
                                            "BNR20C0100G3HJKM8P9Q319B47SUYCXFNBFYU4UG00F001000FFFF00F07030500C1F63J9FV8J28P42SQNGS"
                                            };

        /// <summary>
        /// Version string set on the main License and on every secondary QlmLicense. It is also the
        /// version argument when CALs are activated.
        /// </summary>
        private string _version = "6.0.00";
        private const string c_LicenseServerUrl = "https://qlm-server.example/QlmLicenseServerNetCore/api/v1/QlmApi";
        private const string c_CustomerSiteUrl = "https://qlm-server.example/TelbeDexmetcore";
        /// <summary>
        /// One day in milliseconds: TimeSpan.FromDays(1).TotalMilliseconds is 86,400,000, which
        /// fits in an int.
        /// </summary>
        private int _timerPeriod = (int)TimeSpan.FromDays(1).TotalMilliseconds;

        /// <summary>
        /// Created only when the enableTimer constructor argument is true. The field keeps the
        /// timer referenced for as long as this object lives.
        /// </summary>
        private System.Threading.Timer _timer;
        private string _serverMessage = string.Empty;

        /// <summary>
        /// Starts at License_OK. Every server validation or reactivation overwrites it, including
        /// the portal, CAL and extension methods. AddLicense and AnalyticsUpdateLastAccessedDate do
        /// nothing while it holds any other value.
        /// </summary>
        private EServerErrorCode _serverErrorCode = EServerErrorCode.License_OK;
        /// <summary>
        /// Receives the details of the last server validation or reactivation made for the main
        /// key.
        /// </summary>
        private ILicenseInfo _serverLicenseInfo = new LicenseInfo();
        /// <summary>
        /// Set once in Initialize and copied into the main License and into each secondary
        /// QlmLicense, so all of them use the same communication key.
        /// </summary>
        private string _communicationKey;

        /// <summary>
        /// Bit values for feature masks. The same values appear as literals in HasBaseEdition
        /// through HasFeatureFlag8 (feature set 0) and in GetMaxProducts (feature set 1).
        /// </summary>
        internal const int FeatureFlag1 = 0x0001;
        internal const int FeatureFlag2 = 0x0002;
        internal const int FeatureFlag4 = 0x0004;
        internal const int FeatureFlag8 = 0x0008;
        internal const int FeatureFlag16 = 0x0010;

        internal const int TierFlag1 = 0x0001;
        internal const int TierFlag2 = 0x0002;
        internal const int TierFlag4 = 0x0004;
        internal const int TierFlag8 = 0x0008;
        internal const int TierFlag16 = 0x0010;

        internal string ValidatedKey => _validatedKey;

        /// <summary>
        /// Default construction limits terminal server instances, stores keys after a successful
        /// validation and starts no timer.
        /// </summary>
        public LicenseCheck()
        {
            this.Initialize(true, true, false);
        }

        public LicenseCheck(bool limitTerminalServerInstances, bool storeKeys)
        {
            this.Initialize(limitTerminalServerInstances, storeKeys, false);
        }

        /// <summary>
        /// With enableTimer true, Initialize starts the periodic QlmTimerEvent callback; otherwise
        /// it sets QlmTimerFrequency to -1.
        /// </summary>
        public LicenseCheck(bool limitTerminalServerInstances, bool storeKeys, bool enableTimer)
        {
            this.Initialize(limitTerminalServerInstances, storeKeys, enableTimer);
        }

        /// <summary>
        /// Overrides the version Initialize took from the entry assembly. It throws when License is
        /// null, since there is no check.
        /// </summary>
        public void SetApplicationVersion(string val)
        {
            License.ApplicationVersion = val;
        }

        /// <summary>
        /// Hides all but the last four characters for logging. ABCDEFGH becomes ****EFGH, any key
        /// of four or fewer characters becomes exactly four asterisks, and null or empty keys are
        /// returned unchanged.
        /// </summary>
        private static string MaskKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return key;
            }
            if (key.Length <= 4)
            {
                return "****";
            }
            return new string('*', key.Length - 4) + key.Substring(key.Length - 4);
        }

        /// <summary>
        /// Uses the entry assembly, falling back to the calling assembly and then the executing
        /// assembly. It logs which one was used and returns its version string. Any exception, such
        /// as a null Version, gives an empty string.
        /// </summary>
        private string GetApplicationVersion()
        {
            try
            {
                System.Reflection.Assembly asm = System.Reflection.Assembly.GetEntryAssembly();
                if (asm == null)
                {
                    asm = System.Reflection.Assembly.GetCallingAssembly();
                    if (asm == null)
                    {
                        asm = System.Reflection.Assembly.GetExecutingAssembly();
                        if (asm != null)
                        {
                            QlmLicense.LogEvent(4, 105, c_LogSource, $"ApplicationVersion using GetExecutingAssembly: {asm.FullName}");
                        }
                    }
                    else
                    {
                        QlmLicense.LogEvent(4, 100, c_LogSource, $"ApplicationVersion using GetCallingAssembly: {asm.FullName}");
                    }
                }
                else
                {
                    QlmLicense.LogEvent(4, 95, c_LogSource, $"ApplicationVersion using GetEntryAssembly: {asm.FullName}");
                }

                if (asm != null)
                {
                    System.Reflection.AssemblyName assemblyName = asm.GetName();
                    QlmLicense.LogEvent(4, 110, c_LogSource, $"ApplicationVersion Version: {assemblyName.Version.ToString()}");
                    return assemblyName.Version.ToString();
                }
            }
            catch { }
            return string.Empty;
        }

        /// <summary>
        /// Builds the computer ID once per process and caches it in s_computerID. The ID is the
        /// hardware identifier, then two colons, then the logged-in user. It is cut to 254
        /// characters: a 250-character identifier plus ::alice is 257 long, so only al of the user
        /// name remains.
        /// </summary>
        public static string GetComputerID()
        {
            if (string.IsNullOrEmpty(s_computerID))
            {
                QlmHardware hw = new QlmHardware();
                string loggedInUser = hw.GetLoggedInUser(out string _);

                // The binding is a fixed number cast to the enum. Because the result is cached,
                // every instance in the process shares the identifier produced with it.
                ECombinedLicenseBinding cbLicenseBinding = (ECombinedLicenseBinding)1021;
                string decisionLog = string.Empty;
                string computerID = hw.GetUniqueSystemIdentifierEx3(cbLicenseBinding, out decisionLog);
                QlmLicense.LogEvent(4, 115, c_LogSource, $"GetUniqueSystemIdentifierEx2: Decision Log: {decisionLog}");
                // The user name is part of the ID, so two users on one machine get different
                // computer IDs and therefore different computer keys.
                s_computerID = computerID + "::" + loggedInUser;
                if (s_computerID.Length > 254)
                {
                    s_computerID = s_computerID.Substring(0, 254);
                }
            }
            return s_computerID;
        }

        /// <summary>
        /// Configures the main License in a fixed order: product definition and keys, storage
        /// location and encryption, server and timer settings, offline limits, RSA keys,
        /// application version and license file. ReadStoredKeys comes last because it depends on
        /// the storage settings above. Any exception is swallowed and leaves License partly
        /// configured.
        /// </summary>
        private void Initialize(bool limitTerminalServerInstances, bool storeKeys, bool enableTimer)
        {
            try
            {
                License = new QlmLicense(true);
                License.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                License.BackwardCompatible = false;
                License.Version = _version;
                // Defines product 3 with this library's name and version constants.
                // ValidateQlmLicense later takes License.ProductName and License.GUID from this
                // definition to build its legacy file paths.
                License.DefineProduct(3, c_ProductName, c_MajorVersion, c_MinorVersion, "PRODUCT_ENCRYPTION_KEY_PLACEHOLDER", "{75145cba-3297-493b-9166-a4f207d087bb}");
                QlmHardware hw = new QlmHardware();
                // The result is discarded here. GetComputerID on the next line calls
                // GetLoggedInUser itself, but only when s_computerID is not cached yet.
                hw.GetLoggedInUser(out string _);
                LicenseCheck.s_computerID = GetComputerID();
                License.PublicKey = "Ai65axEQMh3aHQ==";
                // ValidateKeyWithPreviousKeys splits this value on semicolons and tries each entry
                // when the current PublicKey is rejected.
                License.PreviousPublicKeys = "Y4lPBvg9/AeGHg==";
                License.FavorMachineLevelLicenseKey = false;
                License.LimitTerminalServerInstances = limitTerminalServerInstances;
                // Keys live in a common-data file named by the two patterns below.
                // ValidateQlmLicense clears the patterns temporarily to read keys saved without
                // them. ReadStoredKeys falls back to the registry when this file holds nothing.
                License.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                License.StoreKeysCommonDataFolder = "%guid%\\%UserName%";
                License.StoreKeysCommonDataFilename = "%guid%";
                License.EncryptionAlgorithm = QlmEncryptionAlgorigthm.Aes;
                // Derives the communication key from a composed secure text. The result goes to
                // CommunicationEncryptionKey below and into every secondary QlmLicense built in
                // this class.
                _communicationKey = IsLangResource.SetResource("ENCRYPTED_COMMUNICATION_KEY_PLACEHOLDER", SecureTextComposer.SecureTextToString(SecureTextComposer.GetSecureText()), Encoding.Unicode);
                License.EnableDRSite = true;
                // GetRedirectorUrl returns a registry override when one exists and otherwise the
                // default passed in, caching whichever it picks for the process.
                License.RedirectorUrl = GetRedirectorUrl("https://redirect.example/qlm/qlmredirect.xml", out string _);
                License.CommunicationEncryptionKey = _communicationKey;
                License.EnableMultibyte = true;
                License.ReadKeysTryDecryptFirst = true;
                if (enableTimer)
                {
                    // The first callback fires after one minute (60,000 ms) and then every
                    // _timerPeriod. The state object passed is this instance, which QlmTimerEvent
                    // does not read.
                    _timer = new Timer(new TimerCallback(QlmTimerEvent), this, (int)TimeSpan.FromMinutes(1).TotalMilliseconds, _timerPeriod);
                }
                else
                {
                    License.QlmTimerFrequency = -1;
                }
                // ValidateLicenseAtStartup contacts the server after a successful local check only
                // while this is true. ValidateQlmLicense turns it off briefly and then restores
                // it.
                License.ValidateOnServer = true;
                License.MaxServerSideValidationFrequency = 720;
                License.PublishAnalytics = false;

                // Offline Functionality
                License.MaxDaysOffline = -1;
                License.MaxDaysOfflineDuringTrial = 0;
                License.OfflinePeriodExceededAction = EOfflinePeriodExceededAction.ExitApp;

                // Public RSAKey
                License.RsaPublicKey = "<RSAKeyValue><Modulus>wqPRn0HUfzsivKG31V1qwlF91SX59W8awTW4JiIdRZqnJiRJM1s6z3OfsTqljSdxp5vG7VMuQolDZ+7ZGHPQFepWpuEeJCDI03xWTjjQzIQJ84kDRcLSg1dguR5EAHMm5GB4/UjCyTQylCyImq1Jhf8cUhAymuUrwSDENp0DyuX/Vk91sAEKojDq+tzBNsShafLy1Fyqegc+QouDFDAWf97vM6TRNRUev0noUNXbRppElnqmeXf2czP+b3XpbBoKI8Bkqr+sBI6tAzlmJ9NGb2EFpEozM2zsWDzKLtoC6CoXvcaQ12OwGBEd759Myk352pFK8k80lTMbtNbMyCYcvrYLpu0HXTVTXThvYH0/1MNxmEKcZZzU50/XPJRaDskGpQ/yckgGs4GuUeDmYfbku5tPuf2UYtA8BJ5Zli7DPTQ5YRE1t9WyizHgyuC4SOT7SV1FPq110MhKmwXZ30uBJnv06JqcWlFqZKB7hgJ+EVzjrBLQ/GW8VoqQRzG4YZgc5LWe1+2wXRMsG+DukbnM998aZbH1flNoUqQdEuY4mCA7R56wxD61C1A+JlZ1r59+mcKfTh9wDZ39aaiv57pBTjgJy1kc1peeRjNWTU40zEFFeD9LnPc7983xpMK+fYzObzzvc94Ntfh37y55GvPNdLo48rJ2wu8YeX/2TNx6wfU=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
                License.PreviousRsaPublicKeys = "<RSAKeyValue><Modulus>2wxk1KFxH3MR0+PAIpbn+sub2tdoAdXaG5HKg/Klr22U1UajjzRWBX7TRSTYAJ6qSjZs7mSgFGtOxA85osktzSv27Z4J8/0FRw5JtWHKHfOn0UelaB5hGPzbUabxTA5V4kn6T3OmaR281ggU1bDtYmjhhKlrat3FrCSqWkj1QgU=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

                // SetApplicationVersion can replace this value later.
                License.ApplicationVersion = GetApplicationVersion();
                // With this true, ValidateLicenseAtStartup ends with VerifyLicenseFile. A key that
                // validates can then still fail when the activated license file does not verify.
                License.DownloadLicenseFile = true;
                License.LicenseFilePath = "%appdata%\\Bratelor\\Quick License Manager\\QlmLicenseFile.xml";
                License.DefaultWebServiceUrl = c_LicenseServerUrl;
                // Set before ReadStoredKeys, which fills _activationKey and _computerKey directly
                // through its ref arguments.
                _storeKeys = storeKeys;

                ReadStoredKeys(ref _activationKey, ref _computerKey);
            }
            catch { }
        }

        /// <summary>
        /// Reads keys from the configured location. If that is the common-data file and both keys
        /// come back empty, it retries from the registry. Keys found there are deleted from the
        /// registry and stored into the file, which migrates them. The finally block restores
        /// StoreKeysLocation even if ReadKeys throws, so later StoreKeys and DeleteKeys calls use
        /// the configured location.
        /// </summary>
        private void ReadStoredKeys(ref string activationKey, ref string computerKey)
        {
            EStoreKeysTo oldStoreKeysLocation = License.StoreKeysLocation;
            try
            {
                License.ReadKeys(ref activationKey, ref computerKey);
                if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey) && License.StoreKeysLocation == EStoreKeysTo.EFileCommonData)
                {
                    License.StoreKeysLocation = EStoreKeysTo.ERegistry;
                    License.ReadKeys(ref activationKey, ref computerKey);
                    if (!string.IsNullOrEmpty(activationKey) || !string.IsNullOrEmpty(computerKey))
                    {
                        // Save keys to the new file
                        License.DeleteKeysEx(true, true, false, false, out string _);
                        // The location must be switched back before StoreKeys so the keys go to
                        // the common-data file and not back into the registry just cleaned.
                        License.StoreKeysLocation = oldStoreKeysLocation;
                        License.StoreKeys(activationKey, computerKey);
                    }
                }
            }
            catch (Exception e)
            {
                QlmLicense.LogEvent(1, 80, c_LogSource, $"Error reading keys. Error: {e.Message}");
            }
            finally
            {
                License.StoreKeysLocation = oldStoreKeysLocation;
            }
        }

        /// <summary>
        /// Sets credentials only when a proxy is used with a non-empty user, and the host only when
        /// UseProxyHost is on with a non-empty host. Unlike the ProxyData setter, it never clears
        /// settings or sets UseProxyServer. It passes the password through
        /// IsLangResource.SetResource with encKey first. A port that fails int.TryParse keeps the
        /// previous port.
        /// </summary>
        public void SetupProxyServer(QlmProxyData proxyData, string encKey)
        {
            if (proxyData != null && proxyData.UseProxy && !string.IsNullOrEmpty(proxyData.ProxyUser))
            {
                // proxy authentication required
                License.ProxyUser = proxyData.ProxyUser;
                License.ProxyDomain = proxyData.ProxyDomain;
                License.ProxyPassword = IsLangResource.SetResource(proxyData.ProxyPwd, encKey, Encoding.Unicode);
            }
            if (proxyData != null && proxyData.UseProxyHost && !string.IsNullOrEmpty(proxyData.ProxyHost))
            {
                License.ProxyHost = proxyData.ProxyHost;
                if (int.TryParse(proxyData.ProxyPort, out int proxyPort))
                {
                    License.ProxyPort = proxyPort;
                }
            }
        }

        /// <summary>
        /// Deactivates this machine's license with the cached computer ID and also removes the
        /// analytics install record.
        /// </summary>
        public bool DeactivateLicense(out string errorMessage)
        {
            string computerID = GetComputerID();
            return DeactivateLicense(computerID, true, out errorMessage);
        }

        /// <summary>
        /// Releases ActivationKey on the server for computerID, then deletes the stored computer
        /// key locally whatever the server answered. It returns true only if the response parses as
        /// success and DeleteKeysEx also succeeds. Messages from each step are appended to
        /// errorMessage. Removing the install ID can add text but never changes the result.
        /// </summary>
        public bool DeactivateLicense(string computerID, bool removeInstallID, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool success = true;
            string res = string.Empty;
            try
            {
                License.ReleaseLicense(string.Empty, ActivationKey, computerID, out res);
                ILicenseInfo licenseInfo = new LicenseInfo();

                string sDetailedResults = string.Empty;
                if (License.ParseResults(res, ref licenseInfo, ref sDetailedResults))
                {
                    errorMessage += sDetailedResults;
                    success = true;
                }
                else
                {
                    errorMessage += sDetailedResults;
                    success = false;
                }

                // Remove license key from the machine, irrespective of whether the release was successfully
                success &= License.DeleteKeysEx(false, true, false, false, out sDetailedResults);
                errorMessage += sDetailedResults;

                // Only the in-memory computer key is cleared; ActivationKey is kept so the same
                // key can be activated again.
                ComputerKey = string.Empty;

                if (removeInstallID)
                {
                    string detailedResults = string.Empty;
                    QlmAnalytics analytics = new QlmAnalytics(License);
                    _installID = LoadInstallID(analytics, out detailedResults);
                    if (!analytics.RemoveInstall(_installID, out detailedResults))
                    {
                        errorMessage += detailedResults;
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage += ex.Message;
            }
            return success;
        }

        /// <summary>
        /// Returns false for an empty key or when no customer record comes back; otherwise it
        /// returns the consent flag stored with the customer.
        /// </summary>
        public bool GetPrivacyPolicyConsent(string activationKey)
        {
            if (!string.IsNullOrEmpty(activationKey))
            {
                IQlmCustomerInfo ici = License.GetCustomerInfo(string.Empty, activationKey);
                if (ici != null)
                {
                    return ici.PrivacyConsent;
                }
            }
            return false;
        }

        public string ConfigFile => _configFile;
        public string ActivationKey
        {
            get { return _activationKey; }
            set { _activationKey = value; }
        }
        public string ComputerKey
        {
            get { return _computerKey; }
            set { _computerKey = value; }
        }
        public bool IsEvaluation => _isEvaluation;
        public bool IsSubscription => _isSubscription;
        public bool LicenseExpired => _licenseExpired;
        /// <summary>
        /// Returns -1 when License is null; ExpiryDate below returns DateTime.MinValue in the same
        /// case.
        /// </summary>
        public int Duration
        {
            get
            {
                if (License != null)
                {
                    return License.Duration;
                }
                return -1;
            }
        }
        public DateTime ExpiryDate
        {
            get
            {
                if (License != null)
                {
                    return License.ExpiryDate;
                }
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Set only by ValidateLicense for a valid, unexpired key; -1 otherwise.
        /// </summary>
        public int LicenseRemainingDays => _remainingDays;

        public bool LimitTerminalServerInstances
        {
            set
            {
                if (License != null)
                {
                    License.LimitTerminalServerInstances = value;
                }
            }
        }

        public bool EvaluationPerUser
        {
            set
            {
                if (License != null)
                {
                    License.EvaluationPerUser = value;
                }
            }
        }

        /// <summary>
        /// Returns false rather than throwing when License is null.
        /// </summary>
        public bool IsFeatureEnabled(int featureID)
        {
            return License != null && License.IsFeatureEnabled(featureID);
        }

        /// <summary>
        /// Reads the engine's current status, so it reflects the key from the most recent
        /// validation call on License. It returns EKeyNotSet when License is null.
        /// </summary>
        public ELicenseStatus LicenseStatus
        {
            get
            {
                if (License != null)
                {
                    return License.GetStatus();
                }
                return ELicenseStatus.EKeyNotSet;
            }
        }

        /// <summary>
        /// The out values are set to empty first, so callers get empty strings when License is
        /// null; the same holds for the two version lookups below.
        /// </summary>
        public string GetLatestVersion(string webServiceUrl, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            if (License != null)
            {
                return License.GetLatestVersion(webServiceUrl, productID, majorVersion, minorVersion, out downloadUrl, out notes, out response);
            }
            return string.Empty;
        }

        public string GetLatestEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            if (License != null)
            {
                return License.GetLatestEligibleVersion(webServiceUrl, activationKey, computerKey, productID, majorVersion, minorVersion, out downloadUrl, out notes, out response);
            }
            return string.Empty;
        }
        /// <summary>
        /// Returns the latestVersion out value; the engine's own return value is discarded.
        /// </summary>
        public string GetEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string latestVersion, out string downloadUrl, out string notes, out string response)
        {
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            latestVersion = string.Empty;
            if (License != null)
            {
                _ = License.GetEligibleVersion(webServiceUrl, activationKey, computerKey, productID, majorVersion, minorVersion, out latestVersion, out downloadUrl, out notes, out response);
                return latestVersion;
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns null when License is null. The engine's extra out value is discarded.
        /// </summary>
        public ILicenseInfo GetLicenseInfo(string webServiceUrl, string activationKey, out string response)
        {
            ILicenseInfo licenseInfo = null;
            response = string.Empty;
            if (License != null)
            {
                licenseInfo = License.GetLicenseInfo(webServiceUrl, activationKey, false, out _, out response);
            }
            return licenseInfo;
        }

        /// <summary>
        /// Replaces the whole proxy configuration. Credentials are copied only when a proxy is used
        /// with a non-empty user, and cleared otherwise. The host is cleared when UseProxyHost is
        /// off or the host is empty. A port that fails int.TryParse keeps the earlier port. Neither
        /// value nor License is checked for null.
        /// </summary>
        public QlmProxyData ProxyData
        {
            set
            {
                License.UseProxyServer = value.UseProxy;
                // Do proxy authentication only if the ProxyUser is not null or empty
                if (value.UseProxy && !string.IsNullOrEmpty(value.ProxyUser))
                {
                    License.ProxyDomain = value.ProxyDomain;
                    License.ProxyUser = value.ProxyUser;
                    // The password is stored as given, whereas SetupProxyServer passes it through
                    // IsLangResource.SetResource first.
                    License.ProxyPassword = value.ProxyPwd;
                }
                else
                {
                    License.ProxyDomain = string.Empty;
                    License.ProxyUser = string.Empty;
                    License.ProxyPassword = string.Empty;
                }
                License.UseProxyHost = value.UseProxyHost;
                if (value.UseProxyHost && !string.IsNullOrEmpty(value.ProxyHost))
                {
                    License.ProxyHost = value.ProxyHost;
                    if (int.TryParse(value.ProxyPort, out int proxyPort))
                    {
                        License.ProxyPort = proxyPort;
                    }
                }
                else
                {
                    License.ProxyHost = string.Empty;
                }
            }
        }

        public string ProxyUser
        {
            set
            {
                if (License != null)
                {
                    License.ProxyUser = value;
                }
            }
        }

        public string ProxyPassword
        {
            set
            {
                if (License != null)
                {
                    License.ProxyPassword = value;
                }
            }
        }

        public string ProxyDomain
        {
            // Unlike the neighbouring setters, this one does not check License for null.
            set { License.ProxyDomain = value; }
        }

        public bool UseProxy
        {
            set
            {
                if (License != null)
                {
                    License.UseProxyServer = value;
                }
            }
        }

        public bool UseProxyHost
        {
            set
            {
                if (License != null)
                {
                    License.UseProxyHost = value;
                }
            }
        }
        public string ProxyHost
        {
            set
            {
                if (License != null)
                {
                    License.ProxyHost = value;
                }
            }
        }

        public int ProxyPort
        {
            set
            {
                if (License != null)
                {
                    License.ProxyPort = value;
                }
            }
        }
        public string AdminEncryptionKey
        {
            set
            {
                if (License != null)
                {
                    License.AdminEncryptionKey = value;
                }
            }
        }

        /// <summary>
        /// ReactivateKey sends requests to this URL. The secondary QlmLicense instances use
        /// c_LicenseServerUrl instead and do not see changes made here.
        /// </summary>
        public string DefaultWebServiceUrl
        {
            get
            {
                if (License != null)
                {
                    return License.DefaultWebServiceUrl;
                }
                return string.Empty;
            }
            set
            {
                if (License != null)
                {
                    License.DefaultWebServiceUrl = value;
                }
            }
        }

        /// <summary>
        /// Returns null when License is null.
        /// </summary>
        public IDashboardLicenseInfo GetDashboardLicenseInfo(string webServiceUrl, string activationKey, string computerKey, string computerID)
        {
            IDashboardLicenseInfo ici = null;
            if (License != null)
            {
                ici = License.GetDashboardLicenseInfo(webServiceUrl, activationKey, computerKey, computerID);
            }
            return ici;
        }

        /// <summary>
        /// Every out value is assigned first because C# requires it even when the short-circuit
        /// skips the engine call.
        /// </summary>
        public bool GetServerInfoEx(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate, out string serverLicenseKey, out string portalLicenseKey, out string webServiceVersion, out string portalLicenseKeys)
        {
            qlmVersion = string.Empty;
            productLastUpdate = DateTime.MinValue;
            productVersion = string.Empty;
            affiliatesLastUpdate = DateTime.MinValue;
            serverLicenseKey = string.Empty;
            portalLicenseKey = string.Empty;
            portalLicenseKeys = string.Empty;
            webServiceVersion = string.Empty;

            return (License != null && License.GetServerInfoEx(webServiceUrl,
                out qlmVersion,
                out productVersion,
                out productLastUpdate,
                out affiliatesLastUpdate,
                out serverLicenseKey,
                out portalLicenseKey,
                out webServiceVersion,
                out portalLicenseKeys));
        }

        /// <summary>
        /// Runs startup validation with the cached computer ID. If that fails with EKeyInvalid, it
        /// rereads keys with server validation, the common-data patterns and encryption switched
        /// off. A key found that way is released for the machine name, the settings are restored,
        /// and the key is reactivated for the current computer ID. After success, legacy files are
        /// copied into the per-user common-data folder.
        /// </summary>
        public bool ValidateQlmLicense(ref bool needsActivation, ref string strMsg)
        {
            needsActivation = false;
            strMsg = string.Empty;
            bool ret = ValidateLicenseAtStartup(GetComputerID(), ELicenseBinding.UserDefined, ref needsActivation, ref strMsg);
            if (!ret && License.GetStatus() == ELicenseStatus.EKeyInvalid)
            {
                // At this point, the keys might be wiped out accidentally by a total uninstall and reinstall of the product.
                // De-activate this license if present.
                bool validateOnServer = License.ValidateOnServer;
                string location = License.StoreKeysCommonDataFolder;
                string filename = License.StoreKeysCommonDataFilename;
                QlmEncryptionAlgorigthm encAlg = License.EncryptionAlgorithm;
                // These four settings change together and are restored in both branches below;
                // every later call on License depends on that restore.
                License.ValidateOnServer = false;
                License.StoreKeysCommonDataFolder = string.Empty;
                License.StoreKeysCommonDataFilename = string.Empty;
                License.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;

                string sTmp = string.Empty;
                string computerKey = string.Empty;
                License.ReadKeys(ref sTmp, ref computerKey);
                if (!string.IsNullOrWhiteSpace(sTmp))
                {
                    ActivationKey = sTmp;
                    // The release uses Environment.MachineName as the computer ID and keeps the
                    // install ID. Local keys are deleted only if the release succeeded.
                    if (DeactivateLicense(Environment.MachineName, false, out string _))
                    {
                        License.DeleteKeys();
                    }

                    // Restored before ReactivateKey so the reactivated keys are validated and
                    // stored with the normal folder, file name and encryption.
                    License.ValidateOnServer = validateOnServer;
                    License.StoreKeysCommonDataFolder = location;
                    License.StoreKeysCommonDataFilename = filename;
                    License.EncryptionAlgorithm = encAlg;

                    ret = ReactivateKey(GetComputerID(), out strMsg);
                    if (ret)
                    {
                        string commonFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                        string commonFolderName = Path.Combine(commonFolder, License.ProductName);
                        string commonDataFolder = Path.Combine(commonFolder, License.GUID);
                        commonDataFolder = Path.Combine(commonDataFolder, Environment.UserName);

                        CopyLegacyFile(commonFolderName, commonDataFolder, "license.InstallID.txt", License.GUID + ".IID", true);
                        CopyLegacyFile(commonFolderName, commonDataFolder, "license.DeactivatedKeys.txt", License.GUID + ".DK", true);
                        CopyLegacyFile(commonFolderName, commonDataFolder, "license.DaysOffline.txt", License.GUID + ".DO", false);
                        CopyLegacyFile(commonFolderName, commonDataFolder, "license.qlm_user.txt", License.GUID + ".QU", false);
                        CopyLegacyFile(commonFolderName, commonDataFolder, "license.LicenseFile.txt", License.GUID + ".LF", false);
                        CopyLegacyFile(commonFolderName, commonDataFolder, "license.ProductProperties.txt", License.GUID + ".PP", false);
                    }
                }
                else
                {
                    License.ValidateOnServer = validateOnServer;
                    License.StoreKeysCommonDataFolder = location;
                    License.StoreKeysCommonDataFilename = filename;
                    License.EncryptionAlgorithm = encAlg;
                }
            }
            return ret;
        }

        /// <summary>
        /// Copies src into commonDataFolder as dst only when the source exists. File.Copy does not
        /// overwrite, so an existing destination or a missing destination folder throws; the
        /// exception is swallowed and the destination is left as it was. With decrypt set, the
        /// copy's text goes through WebServiceUtils.a with the communication key and
        /// Encoding.Unicode, and the result replaces the copy's content.
        /// </summary>
        private void CopyLegacyFile(string fromFolder, string commonDataFolder, string src, string dst, bool decrypt)
        {
            string dstPath = Path.Combine(commonDataFolder, dst);
            string srcPath = Path.Combine(fromFolder, src);
            try
            {

                if (File.Exists(srcPath))
                {
                    File.Copy(srcPath, dstPath);
                    if (decrypt)
                    {
                        string orig = File.ReadAllText(dstPath);
                        string result = License.WebServiceUtils.a(orig, License.WebServiceUtils.CommunicationEncryptionKey, Encoding.Unicode);
                        File.WriteAllText(dstPath, result);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Resets every result flag, reloads stored keys, and returns false with NoLicenseKeyFound
        /// set when there is no activation key. Otherwise it validates locally, then confirms with
        /// the server if ValidateOnServer is on. It reactivates on a server computer-key mismatch,
        /// a wrong product version, an expired key or pending server changes. Finally it verifies
        /// the downloaded license file.
        /// </summary>
        public bool ValidateLicenseAtStartup(string computerID, ELicenseBinding licenseBinding, ref bool needsActivation, ref string returnMsg)
        {
            returnMsg = string.Empty;
            needsActivation = false;
            _isEvaluation = false;
            _isSubscription = false;
            _licenseExpired = false;
            _wrongProductVersion = false;
            _noLicenseKeyFound = false;
            _remainingDays = -1;

            string ak = string.Empty, ck = string.Empty;
            bool needsReactivation = false;
            ReadStoredKeys(ref ak, ref ck);

            QlmLicense.LogEvent(4, 30, c_LogSource, $"Read ak={MaskKey(ak)}, ck={MaskKey(ck)}");

            // Stored values replace the in-memory keys, but an empty stored value does not clear a
            // key already held, such as one set through ActivationKey before this call.
            if (!string.IsNullOrEmpty(ak))
            {
                this._activationKey = ak;
            }
            if (!string.IsNullOrEmpty(ck))
            {
                _computerKey = ck;
            }

            if (string.IsNullOrEmpty(this._activationKey) && string.IsNullOrEmpty(_computerKey))
            {
                this._activationKey = string.Empty;
            }

            // A computer key alone is not enough here; an activation key is needed for validation
            // and for any reactivation.
            if (string.IsNullOrEmpty(this._activationKey))
            {
                // keys not found
                returnMsg = Resources.ResLicenseKeyEmpty;
                NoLicenseKeyFound = true;
                return false;
            }

            QlmLicense.LogEvent(4, 35, c_LogSource, $"Validating ak={MaskKey(this._activationKey)}, ck={MaskKey(_computerKey)}");

            bool ret = ValidateLicense(this._activationKey, _computerKey, ref computerID, licenseBinding, ref needsActivation, ref returnMsg);

            // The server is contacted only after a local pass, and its answer replaces
            // _serverLicenseInfo, _serverErrorCode and _serverMessage.
            if (ret && License.ValidateOnServer)
            {
                // Ping the server
                _serverLicenseInfo = new LicenseInfo();
                if (!License.ValidateLicenseOnServerEx2(string.Empty, this._activationKey, _computerKey, computerID, Environment.MachineName, false, ref _serverLicenseInfo, out _serverErrorCode, out _serverMessage))
                {
                    // A computer-key mismatch is the only server failure that is retried.
                    // ReactivateKey succeeds only if it gets and validates a new computer key;
                    // otherwise the server message is returned.
                    if (_serverErrorCode == EServerErrorCode.License_ComputerKeyMismatch)
                    {
                        // Try to reactivate the license
                        if (ReactivateKey(computerID, out returnMsg))
                        {
                            return true;
                        }
                    }
                    returnMsg = _serverMessage;
                    return false;
                }

                if (_serverErrorCode == EServerErrorCode.License_OK)
                {
                    // Reactivation is needed when the server reports any pending change: an expiry
                    // date other than MinValue, a non-empty feature list, or a seat count other
                    // than -1. A renewal that sets only NewExpiryDate is enough to make this true.
                    needsReactivation = !(_serverLicenseInfo.NewExpiryDate == DateTime.MinValue
                                   && string.IsNullOrEmpty(_serverLicenseInfo.NewFeatures)
                                   && _serverLicenseInfo.NewFloatingSeats == -1);
                }
            }

            if ((_wrongProductVersion || LicenseExpired) || needsReactivation)
            {
                // A cloud license with no computer key has never been activated here, so the
                // caller is asked to activate it rather than reactivate it.
                if (string.IsNullOrEmpty(_computerKey) && License.IsLicenseKeyACloudLicense(this._activationKey))
                {
                    // The license is not activated and needs activation. 
                    ret = false;
                    needsActivation = true;
                }
                else if (License.ValidateOnServer)
                {
                    // Reactivation is tried only while server validation is on; otherwise an
                    // expired or wrong-version key simply stays failed.
                    ret = ReactivateKey(computerID, out returnMsg);
                }
            }

            // The license file is checked last and only after a pass, so a file failure can turn a
            // valid result into false with the file's message.
            if (ret && License.DownloadLicenseFile)
            {
                ret = VerifyLicenseFile(computerID, out returnMsg);
            }

            return ret;
        }

        /// <summary>
        /// Virtual so a subclass can replace the file check. It returns false with the engine's
        /// message when no info comes back, false with ErrorMessage when Status is Error, and true
        /// otherwise.
        /// </summary>
        protected virtual bool VerifyLicenseFile(string computerID, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool success = false;
            ILicenseInfo licenseInfo = License.VerifyActivatedLicenseFile(ActivationKey, ComputerKey, computerID, out errorMessage);
            if (licenseInfo != null)
            {
                if (licenseInfo.Status == ReturnStatus.Error)
                {
                    errorMessage = licenseInfo.ErrorMessage;
                }
                else
                {
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// Sets License.Timeout, which stays in effect for every later call on License, then pings
        /// the server. serverDate stays MinValue when the ping fails.
        /// </summary>
        public bool Ping(int timeout, out string response, out DateTime serverDate)
        {
            serverDate = DateTime.MinValue;
            response = string.Empty;
            License.Timeout = timeout;
            if (!License.PingEx(string.Empty, out response, out serverDate))
            {
                // The licensing server could not be reached.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Needs the server to answer a ping first, and returns false with an empty message
        /// otherwise. It asks the server to reactivate _activationKey for computerID and records
        /// the server code and message. It then validates the returned computer key locally with
        /// user-defined binding and, on success, stores both keys and updates _computerKey. An
        /// unparsable response returns false and leaves the server fields unchanged.
        /// </summary>
        public bool ReactivateKey(string computerID, out string returnMsg)
        {
            bool bRet = false;
            string ck = string.Empty;

            returnMsg = string.Empty;

            if (!License.PingEx(string.Empty, out string response, out DateTime serverTime))
            {
                // The licensing server could not be reached.
                return false;
            }

            response = string.Empty;

            License.ReactivateLicense(License.DefaultWebServiceUrl, this._activationKey, computerID, out response);
            _serverLicenseInfo = new LicenseInfo();
            string errorMessage = string.Empty;
            if (License.ParseResults(response, ref _serverLicenseInfo, ref errorMessage))
            {
                ck = _serverLicenseInfo.ComputerKey;
                _serverErrorCode = _serverLicenseInfo.ServerErrorCode;
                // The kept message prefers ErrorMessage and falls back to InfoMessage when the
                // error text is empty.
                _serverMessage = string.IsNullOrEmpty(_serverLicenseInfo.ErrorMessage) ? _serverLicenseInfo.InfoMessage : _serverLicenseInfo.ErrorMessage;
                bool needsActivation = false;
                // ValidateLicense resets the result flags and may already store the keys itself
                // when _storeKeys is true.
                bRet = ValidateLicense(this._activationKey, ck, ref computerID, ELicenseBinding.UserDefined, ref needsActivation, ref returnMsg);
                if (bRet)
                {
                    // Need to store the keys here otherwise we will go through the ReactivateLicense for everycall as the 
                    // computer key would be empty.
                    License.StoreKeys(this._activationKey, ck);
                    this._computerKey = ck;
                }
            }

            return bRet;
        }

        /// <summary>
        /// With user-defined binding, the caller's computerID is used as given. With any other
        /// binding the engine validates against that binding, and computerID is overwritten through
        /// the ref parameter with the ID it computes. The engine status is returned as an int bit
        /// mask.
        /// </summary>
        private int ValidateKeyWithBinding(string licenseKey, ref string computerID, ELicenseBinding licenseBinding, out string errorMsg)
        {
            errorMsg = string.Empty;
            if (licenseBinding == ELicenseBinding.UserDefined)
            {
                errorMsg = License.ValidateLicenseEx(licenseKey, computerID);
            }
            else
            {
                errorMsg = License.ValidateLicenseEx3(licenseKey, licenseBinding, false, false);
                computerID = License.GetComputerID(licenseBinding);
            }
            return (int)License.GetStatus();
        }

        /// <summary>
        /// Validates with the current public key. If the status has the 0x0008 bit (EBadPublicKey
        /// in this class), it retries with each semicolon-separated previous key. The first key
        /// that clears the four failure bits forces the result to 0x0020, the version-mismatch bit,
        /// so ValidateLicense reports a wrong product version and ValidateLicenseAtStartup tries
        /// reactivation. If none clears them, the last attempt's status is returned.
        /// </summary>
        private int ValidateKeyWithPreviousKeys(string licenseKey, ref string computerID, ELicenseBinding licenseBinding, out string errorMsg)
        {
            errorMsg = string.Empty;
            int lResultCode = ValidateKeyWithBinding(licenseKey, ref computerID, licenseBinding, out errorMsg);

            if (IsStatusSet(lResultCode, 0x0008) && !string.IsNullOrEmpty(License.PreviousPublicKeys))
            {
                // The public key was invalid, try the previous keys
                string[] prevKeys = License.PreviousPublicKeys.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                string currPublicKey = License.PublicKey;
                try
                {
                    foreach (string key in prevKeys)
                    {
                        License.PublicKey = key;
                        lResultCode = ValidateKeyWithBinding(licenseKey, ref computerID, licenseBinding, out errorMsg);
                        if (!IsStatusSet(lResultCode, 0x0008)
                            && !IsStatusSet(lResultCode, 0x0010)
                            && !IsStatusSet(lResultCode, 0x0100)
                            && !IsStatusSet(lResultCode, 0x080))
                        {
                            lResultCode = 0x0020;
                            break;
                        }
                    }
                }
                catch (Exception) { }
                // Runs after the loop even when an attempt throws, because the catch covers only
                // the loop; the current public key is always restored.
                License.PublicKey = currPublicKey;
            }
            return lResultCode;
        }

        /// <summary>
        /// Validates the computer key, or the activation key when there is none, and returns false
        /// at once if both are empty, leaving returnMsg unchanged. Revoked keys fail before any
        /// engine call. Statuses are classified in this order: failure bits, version mismatch,
        /// valid (trial or subscription, expired or not), evaluation, seat limit. Anything else
        /// stays false. A passing key of an activation license type becomes needs-activation.
        /// </summary>
        public virtual bool ValidateLicense(string activationKey, string computerKey, ref string computerID, ELicenseBinding licenseBinding, ref bool needsActivation, ref string returnMsg)
        {
            bool bRet = false;
            needsActivation = false;
            _isEvaluation = false;
            _isSubscription = false;
            _licenseExpired = false;
            _remainingDays = -1;
            _wrongProductVersion = false;

            string validationKey = computerKey;
            if (string.IsNullOrEmpty(validationKey))
            {
                validationKey = activationKey;
                if (string.IsNullOrEmpty(validationKey))
                {
                    return false;
                }
            }

            // Both keys are checked against the revoked list, even though only one of them is
            // validated.
            if (IsKeyRevoked(activationKey, computerKey))
            {
                returnMsg = "This key has been revoked.";
                return false;
            }

            int lResultCode = ValidateKeyWithPreviousKeys(validationKey, ref computerID, licenseBinding, out returnMsg);

            QlmLicense.LogEvent(4, 40, c_LogSource, $"ValidatedLicenseEx({MaskKey(validationKey)}, {computerID}) = {lResultCode}, Error: {returnMsg}");

            // Failure bits are tested first, so a status that also carries the valid bit still
            // fails. For example, 0x0084 masked with 0x080 gives 0x080, equal to the mask, so the
            // result is false.
            if ((IsStatusSet(lResultCode, 0x0008)) || // EBadPublicKey,
                      (IsStatusSet(lResultCode, 0x0010)) || // EActivationKeyBad,
                      (IsStatusSet(lResultCode, 0x0100)) || // ELicenseDataCorrupt,
                      (IsStatusSet(lResultCode, 0x080))     // EKeyInvalid
                     )
            {
                bRet = false;
            }
            else if (IsStatusSet(lResultCode, 0x0020)) // EProductVersionMismatch
            {
                // wrong version
                _wrongProductVersion = true;
                bRet = false;
            }
            else if (IsStatusSet(lResultCode, 0x0004))  // EValidLicense
            {
                // check if the key is a trial key
                if (License.IsLicenseKeyATrialLicense(validationKey))
                {
                    _isEvaluation = true;
                    _isSubscription = false;
                }
                else if (License.IsLicenseKeyASubscriptionLicense(validationKey))
                {
                    _isEvaluation = false;
                    _isSubscription = true;
                }

                // An expired key leaves _remainingDays at -1 and sets LicenseExpired, which
                // ValidateLicenseAtStartup uses to trigger reactivation.
                if (IsStatusSet(lResultCode, 0x0040))  // ELicenseExpired
                {
                    bRet = false;
                    _licenseExpired = true;
                }
                else
                {
                    bRet = true;
                    _remainingDays = License.DaysLeft;
                }
            }
            else if (IsStatusSet(lResultCode, 0x02)) // EEvaluationLicense
            {
                bRet = true;
            }
            else if (IsStatusSet(lResultCode, 0x0400)) // EFloatingSeatsLimitExceeded
            {
                bRet = false;
                // The engine's message is kept when present; otherwise the message names the
                // product and License.NumberOfLicenses.
                if (string.IsNullOrEmpty(returnMsg))
                {
                    returnMsg = string.Format(Resources.ResLicenseKeyExceededAllowedInstances, c_ProductName, License.NumberOfLicenses);
                }
            }

            if (bRet)
            {
                // A passing key of an activation license type becomes a needs-activation failure,
                // so such keys are never stored here.
                if (License.IsActivationLicense(License.LicenseType))
                {
                    needsActivation = true;
                    bRet = false;
                }
                else
                {
                    if (_storeKeys)
                    {
                        License.StoreKeys(activationKey, computerKey);
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Calls GetRegistryLicenseKey only for its side effect of loading _activationKey from the
        /// registry. The returned key is discarded, but its error text starts errorMsg. With an
        /// activation key, it releases the license for the cached computer ID, sets success from
        /// the parsed response, and removes the analytics install record. An exception replaces
        /// errorMsg and returns false.
        /// </summary>
        public bool ReleaseLicense(string url, out string errorMsg)
        {
            bool success = false;
            errorMsg = string.Empty;
            try
            {
                string response = string.Empty;
                GetRegistryLicenseKey(out errorMsg);
                if (!string.IsNullOrEmpty(_activationKey))
                {
                    License.ReleaseLicense(url, _activationKey, GetComputerID(), out response);
                    ILicenseInfo licenseInfo = new LicenseInfo();
                    string errorMessage = string.Empty;
                    string sDetailedResults = string.Empty;
                    if (License.ParseResults(response, ref licenseInfo, ref errorMsg))
                    {
                        success = true;
                    }

                    string detailedResults = string.Empty;
                    QlmAnalytics analytics = new QlmAnalytics(License);
                    _installID = LoadInstallID(analytics, out detailedResults);
                    if (!analytics.RemoveInstall(_installID, out detailedResults))
                    {
                        errorMsg += detailedResults;
                    }
                }
                else if (string.IsNullOrEmpty(errorMsg))
                {
                    // Used only when the registry lookup produced no error text; otherwise that
                    // registry text is what the caller sees.
                    errorMsg = $"No license key was previously registered on that system.";
                }
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
            }
            return success;
        }

        /// <summary>
        /// Each call reruns ValidateLicense(ref string), registry lookups included, before testing
        /// bit 0x0002 of feature set 0. IsDocsEdition does the same with bit 0x0004.
        /// </summary>
        public bool IsEnterpriseEdition()
        {
            bool bRet = false;
            string errorMsg = string.Empty;
            if (ValidateLicense(ref errorMsg))
            {
                bRet = HasEnterpriseEdition();
            }
            return bRet;
        }

        public bool IsDocsEdition()
        {
            bool bRet = false;
            string errorMsg = string.Empty;
            if (ValidateLicense(ref errorMsg))
            {
                bRet = HasDocsEdition();
            }
            return bRet;
        }

        /// <summary>
        /// Picks the key to validate: the in-memory computer key if set; otherwise the registry
        /// LicenseKey, then the in-memory activation key. The chosen key goes into _validatedKey,
        /// is checked against the revoked list, and is validated with the cached computer ID. The
        /// needsActivation result of that call is discarded.
        /// </summary>
        public bool ValidateLicense(ref string errorMsg)
        {
            if (string.IsNullOrEmpty(_computerKey))
            {
                // GetRegistryLicenseKey may also overwrite _activationKey from the registry before
                // the fallback below reads it.
                _validatedKey = GetRegistryLicenseKey(out errorMsg);
                if (string.IsNullOrEmpty(_validatedKey))
                {
                    _validatedKey = _activationKey;
                    if (string.IsNullOrEmpty(_validatedKey))
                    {
                        _validatedKey = _computerKey;
                    }
                    if (string.IsNullOrEmpty(_validatedKey))
                    {
                        QlmLicense.LogEvent(1, 55, c_LogSource, "No license key was found.");
                        return false;
                    }
                }
            }
            else
            {
                _validatedKey = _computerKey;
            }

            if (IsKeyRevoked(_validatedKey, string.Empty))
            {
                errorMsg = $"The key {_validatedKey} has been permanently revoked.";
                QlmLicense.LogEvent(1, 60, c_LogSource, errorMsg);
                return false;
            }

            string logMsg = $"Validating the key {MaskKey(_validatedKey)}.";
            QlmLicense.LogEvent(4, 65, c_LogSource, logMsg);

            bool bRet = ValidateLicense(_validatedKey, out _, ref errorMsg);

            if (!bRet)
            {
                QlmLicense.LogEvent(1, 70, c_LogSource, errorMsg);
                return bRet;
            }
            logMsg = $"The key {MaskKey(_validatedKey)} is valid.";
            QlmLicense.LogEvent(4, 75, c_LogSource, logMsg);
            return bRet;
        }
        /// <summary>
        /// Validates licenseKey against the cached computer ID, without revocation checks, previous
        /// public keys, flag updates or key storage. Unlike the six-argument overload, a version
        /// mismatch is a plain failure and a not-activated status sets needsActivation. For
        /// example, status 0x0204 passes the failure checks, matches 0x0004, lacks 0x0040, and
        /// returns true without needsActivation.
        /// </summary>
        public bool ValidateLicense(string licenseKey, out bool needsActivation, ref string errorMsg)
        {
            bool bRet = false;
            needsActivation = false;
            errorMsg = License.ValidateLicenseEx(licenseKey, GetComputerID());
            int lResultCode = (int)License.GetStatus();
            if ((IsStatusSet(lResultCode, 0x0008)) || // EBadPublicKey,
                (IsStatusSet(lResultCode, 0x0010)) || // EActivationKeyBad,
                (IsStatusSet(lResultCode, 0x0020)) || // EProductVersionMismatch
                      (IsStatusSet(lResultCode, 0x0100)) || // ELicenseDataCorrupt,
                      (IsStatusSet(lResultCode, 0x080))     // EKeyInvalid
                     )
            {
                bRet = false;
            }
            else if (IsStatusSet(lResultCode, 0x0004))  // EValidLicense
            {
                if (IsStatusSet(lResultCode, 0x0040))  // ELicenseExpired
                {
                    bRet = false;
                }
                else
                {
                    bRet = true;
                }
            }
            else if (IsStatusSet(lResultCode, 0x0200))  // ELicenseNotActivated
            {
                bRet = false;
                needsActivation = true;
            }
            else if (IsStatusSet(lResultCode, 0x02)) // EEvaluationLicense
            {
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// These methods read feature set 0 of the key last validated on License: bit 0x0001 base,
        /// 0x0002 enterprise, 0x0004 docs, 0x0008 the fourth flag.
        /// </summary>
        internal bool HasBaseEdition()
        {
            return License.IsFeatureEnabledEx(0, 0x0001);
        }
        internal bool HasEnterpriseEdition()
        {
            return License.IsFeatureEnabledEx(0, 0x0002);
        }
        internal bool HasDocsEdition()
        {
            return License.IsFeatureEnabledEx(0, 0x0004);
        }
        internal bool HasFeatureFlag8()
        {
            return License.IsFeatureEnabledEx(0, 0x0008);
        }

        /// <summary>
        /// Returns a count from the first set bit of feature set 1 in ascending order: 0x0001 gives
        /// 1 and so on up to 0x0010 giving 5, and no bit gives -1. When several bits are set the
        /// lowest wins, so 0x0002 with 0x0008 returns 2.
        /// </summary>
        public int GetMaxProducts()
        {
            if (License.IsFeatureEnabledEx(1, 0x0001))
            {
                return 1;
            }
            else if (License.IsFeatureEnabledEx(1, 0x0002))
            {
                return 2;
            }
            else if (License.IsFeatureEnabledEx(1, 0x0004))
            {
                return 3;
            }
            else if (License.IsFeatureEnabledEx(1, 0x0008))
            {
                return 4;
            }
            else if (License.IsFeatureEnabledEx(1, 0x0010))
            {
                return 5;
            }
            return -1;
        }
        /// <summary>
        /// Reflects the last ValidateLicense call; the setter lets callers clear it, though the
        /// next validation resets it anyway.
        /// </summary>
        public bool WrongProductVersion
        {
            get { return _wrongProductVersion; }
            set { _wrongProductVersion = value; }
        }
        /// <summary>
        /// True when every bit of lMask is in lValue, or when every bit of lValue lies within
        /// lMask. 0x0044 masked with 0x0040 gives 0x0040, equal to the mask, so it is true. 0x0004
        /// masked with 0x0008 gives 0, matching neither side, so it is false. Because of the second
        /// test, a status of 0 matches every mask.
        /// </summary>
        private bool IsStatusSet(int lValue, int lMask)
        {
            if (((lValue & lMask) == lValue) || ((lValue & lMask) == lMask))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads LicenseKey from an older registry path: first the current user hive, then the
        /// local machine hive, but only if the first gave no non-empty key. Any ActivationKey value
        /// found in either hive overwrites _activationKey. Missing values and exceptions add text
        /// to errorMsg. Systems other than Windows return an empty string with no message.
        /// </summary>
        private string GetLegacyRegistryLicenseKey(out string errorMsg)
        {
            string regKey = string.Empty;
            errorMsg = string.Empty;
            string KEY_NAME = @"Software\Interactive Studios\Quick License Manager";
            bool bRetrieved = false;
            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(KEY_NAME);
                if (key != null)
                {
                    object o = key.GetValue("LicenseKey");
                    if (o != null)
                    {
                        regKey = o.ToString();
                        bRetrieved = !string.IsNullOrEmpty(regKey);
                    }
                    else
                    {
                        errorMsg += "License key not found for the current user. ";
                    }
                    o = key.GetValue("ActivationKey");
                    if (o != null)
                    {
                        _activationKey = o.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                errorMsg += $"Error retrieving license key. Exception: {ex.Message}. ";
            }

            if (!bRetrieved)
            {
                try
                {
                    RegistryKey key = Registry.LocalMachine.OpenSubKey(KEY_NAME);
                    if (key != null)
                    {
                        object o = key.GetValue("LicenseKey");
                        if (o != null)
                        {
                            regKey = o.ToString();
                        }
                        else
                        {
                            errorMsg += "License key not found for the current machine. ";
                        }
                        o = key.GetValue("ActivationKey");
                        if (o != null)
                        {
                            _activationKey = o.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorMsg += $"Error retrieving license key. Exception: {ex.Message}. ";
                }
            }
            return regKey;
        }

        /// <summary>
        /// Same two-hive lookup as the legacy reader, on the current registry path, overwriting
        /// _activationKey from any ActivationKey value found. When neither hive yields a LicenseKey
        /// it falls back to GetLegacyRegistryLicenseKey, whose error text is discarded.
        /// </summary>
        private string GetRegistryLicenseKey(out string errorMsg)
        {
            string regKey = string.Empty;
            errorMsg = string.Empty;
            string KEY_NAME = @"Software\Bratelor\Quick License Manager";
            bool bRetrieved = false;
            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(KEY_NAME);
                if (key != null)
                {
                    object o = key.GetValue("LicenseKey");
                    if (o != null)
                    {
                        regKey = o.ToString();
                        bRetrieved = !string.IsNullOrEmpty(regKey);
                    }
                    else
                    {
                        errorMsg += "License key not found for the current user. ";
                    }
                    o = key.GetValue("ActivationKey");
                    if (o != null)
                    {
                        this._activationKey = o.ToString();
                    }
                    o = key.GetValue("RedirectUrl");
                    if (o != null)
                    {
                        this._activationKey = o.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                errorMsg += $"Error retrieving license key. Exception: {ex.Message}. ";
            }

            if (!bRetrieved)
            {
                try
                {
                    RegistryKey key = Registry.LocalMachine.OpenSubKey(KEY_NAME);
                    if (key != null)
                    {
                        object o = key.GetValue("LicenseKey");
                        if (o != null)
                        {
                            regKey = o.ToString();
                        }
                        else
                        {
                            errorMsg += "License key not found for the current machine. ";
                        }
                        o = key.GetValue("ActivationKey");
                        if (o != null)
                        {
                            _activationKey = o.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorMsg += $"Error retrieving license key. Exception: {ex.Message}. ";
                }
            }

            if (string.IsNullOrEmpty(regKey))
            {
                // Check if the user had a Quick License Manager 5.0 installation
                string ignore = string.Empty;
                regKey = GetLegacyRegistryLicenseKey(out ignore);
            }

            return regKey;
        }

        /// <summary>
        /// Returns the cached URL when one exists. Otherwise, on Windows, it reads RedirectorUrl
        /// from the current user hive, then the local machine hive, and caches the first non-empty
        /// value, or sDefaultUrl if both are empty. On other systems the default is returned
        /// without being cached.
        /// </summary>
        private static string GetRedirectorUrl(string sDefaultUrl, out string sErrorMsg)
        {
            sErrorMsg = string.Empty;
            if (!string.IsNullOrEmpty(s_redirectorUrl))
            {
                return s_redirectorUrl;
            }

            string regKey = string.Empty;
            string KEY_NAME = @"Software\Bratelor\Quick License Manager";
            if (!OperatingSystem.IsWindows())
            {
                return sDefaultUrl;
            }
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(KEY_NAME);
                if (key != null)
                {
                    object o = key.GetValue("RedirectorUrl");
                    if (o != null)
                    {
                        regKey = o.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                sErrorMsg += $"Error retrieving Redirector URL. Exception: {ex.Message}. ";
            }

            if (string.IsNullOrEmpty(regKey))
            {
                try
                {
                    RegistryKey key = Registry.LocalMachine.OpenSubKey(KEY_NAME);
                    if (key != null)
                    {
                        object o = key.GetValue("RedirectorUrl");
                        if (o != null)
                        {
                            regKey = o.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    sErrorMsg += $"Error retrieving Redirector URL. Exception: {ex.Message}. ";
                }
            }

            if (string.IsNullOrEmpty(regKey))
            {
                s_redirectorUrl = sDefaultUrl;
            }
            else
            {
                s_redirectorUrl = regKey;
            }

            return s_redirectorUrl;
        }

        /// <summary>
        /// Strips dashes from both keys and compares each with every revoked entry, ignoring case;
        /// an empty key never matches. A dashed key therefore matches an entry that equals it once
        /// the dashes are removed. Any exception, such as a null licKey, makes the method return
        /// false.
        /// </summary>
        private bool IsKeyRevoked(string licKey, string compKey)
        {
            try
            {
                licKey = licKey.Replace("-", "");
                if (!string.IsNullOrEmpty(compKey))
                {
                    compKey = compKey.Replace("-", "");
                }
                foreach (var revokedKey in _revokedKeys)
                {
                    if (!string.IsNullOrEmpty(licKey) && string.Compare(revokedKey, licKey, true) == 0)
                    {
                        return true;
                    }
                    if (!string.IsNullOrEmpty(compKey) && string.Compare(revokedKey, compKey, true) == 0)
                    {
                        return true;
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Copies the main License's proxy settings so each short-lived QlmLicense reaches the
        /// server the same way. If License is null this throws, and each caller's catch turns that
        /// into a failed result.
        /// </summary>
        private void CopyProxySettings(QlmLicense license)
        {
            license.ProxyDomain = License.ProxyDomain;
            license.ProxyHost = License.ProxyHost;
            license.ProxyPassword = License.ProxyPassword;
            license.ProxyPort = License.ProxyPort;
            license.ProxyUser = License.ProxyUser;
            license.UseProxyServer = License.UseProxyServer;
            license.UseProxyHost = License.UseProxyHost;
        }

        /// <summary>
        /// Validates a key for the affiliates portal product (ID 10) on a fresh QlmLicense with the
        /// cached computer ID. Unlike the main product, a not-activated status counts as valid,
        /// while a version mismatch fails. No server call is made, and any exception returns false.
        /// </summary>
        public bool ValidateAffiliatesPortalLicense(string portalLicenseKey, out string errorMsg)
        {
            bool bRet = false;
            errorMsg = string.Empty;
            try
            {
                QlmLicense license = new QlmLicense(false);
                CopyProxySettings(license);
                license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                license.Version = _version;
                license.DefineProduct(10, "Quick License Manager", QLM_TORBEREL_MAJOR_VERSION, QLM_TORBEREL_MINOR_VERSION, "", "{E0C7AE8C-9443-465B-A1F3-654F0C1ADA66}");
                license.PublicKey = "FFUQvQJ8FTrUFg==";
                license.BackwardCompatible = false;
                license.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                license.CommunicationEncryptionKey = _communicationKey;
                license.DefaultWebServiceUrl = c_LicenseServerUrl;
                license.ReadKeysTryDecryptFirst = true;
                license.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                license.PublishAnalytics = false;
                license.ApplicationVersion = GetApplicationVersion();
                errorMsg = license.ValidateLicenseEx2(portalLicenseKey, GetComputerID(), true, true);
                int lResultCode = (int)license.GetStatus();
                if ((IsStatusSet(lResultCode, 0x0008)) || // EBadPublicKey,
                            (IsStatusSet(lResultCode, 0x0010)) || // EActivationKeyBad,
                            (IsStatusSet(lResultCode, 0x0020)) || // EProductVersionMismatch
                            (IsStatusSet(lResultCode, 0x0100)) || // ELicenseDataCorrupt,
                            (IsStatusSet(lResultCode, 0x080))     // EKeyInvalid
                           )
                {
                    bRet = false;
                }
                else if (IsStatusSet(lResultCode, 0x0004))  // EValidLicense
                {
                    if (IsStatusSet(lResultCode, 0x0040))  // ELicenseExpired
                    {
                        bRet = false;
                    }
                    else
                    {
                        bRet = true;
                    }
                }
                else if (IsStatusSet(lResultCode, 0x0200))  // ELicenseNotActivated
                {
                    // License is valid but needs to be activated. 
                    bRet = true;
                }
                else if (IsStatusSet(lResultCode, 0x02)) // EEvaluationLicense
                {
                    bRet = true;
                }
            }
            catch { }
            return bRet;
        }

        /// <summary>
        /// Tries the portal product (ID 11) first. If that fails and allowOlderRelease is set, it
        /// retries as product 10. A pass on product 10 resets requiresActivation to false and
        /// errorMsg to empty. When both fail, the out values come from the second attempt, or from
        /// the first if no retry was made.
        /// </summary>
        public bool ValidatePortalLicense(string portalActivationKey, string portalComputerKey, string computerID, bool allowOlderRelease, out bool requiresActivation, out string errorMsg)
        {
            if (!ValidatePortalLicense(11, "jRznsKU1id8pvQ==", "Quick License Manager Portal", "{3550514e-4d4e-4c49-8c75-000b8387ee3d}", portalActivationKey, portalComputerKey, computerID, out requiresActivation, out errorMsg))
            {
                if (allowOlderRelease)
                {
                    // Try with the older release
                    bool _tmpRequiresActivation = false;
                    string _tmpErrMsg = string.Empty;
                    if (ValidatePortalLicense(10, "FFUQvQJ8FTrUFg==", "Quick License Manager Affiliates Portal", "{E0C7AE8C-9443-465B-A1F3-654F0C1ADA66}", portalActivationKey, portalComputerKey, computerID, out requiresActivation, out errorMsg))
                    {
                        requiresActivation = _tmpRequiresActivation;
                        errorMsg = _tmpErrMsg;
                        return true;
                    }
                }
            }
            else
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Fetches the product properties for activationKey on a fresh QlmLicense that has no
        /// product definition, deserializes them and returns the requested property. An empty key,
        /// an empty response, a missing property or any exception gives null.
        /// </summary>
        public IQlmProductProperty GetProductProperty(string activationKey, string category, string property)
        {
            IQlmProductProperty productProperty = null;
            if (!string.IsNullOrEmpty(activationKey))
            {
                try
                {
                    QlmLicense license = new QlmLicense(false);
                    CopyProxySettings(license);
                    license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                    license.Version = _version;
                    license.CommunicationEncryptionKey = _communicationKey;
                    license.DefaultWebServiceUrl = c_LicenseServerUrl;

                    string strMsg;
                    string productProps = license.GetProductProperties(string.Empty, activationKey, out strMsg);
                    if (!string.IsNullOrEmpty(productProps))
                    {
                        QlmProductProperties qlmProductProps = new QlmProductProperties();
                        qlmProductProps.Deserialize(productProps);
                        productProperty = qlmProductProps.GetProperty(category, property);
                    }
                }
                catch { }
            }
            return productProperty;
        }

        /// <summary>
        /// The cast unboxes PropValue, and an unbox cast needs exactly a boxed int. A long, a
        /// string or any other type throws and the default is returned, as it is when the property
        /// is missing.
        /// </summary>
        public int GetIntProductProperty(string activationKey, string category, string property, int defaultValue)
        {
            int val = defaultValue;
            IQlmProductProperty prod = GetProductProperty(activationKey, category, property);
            if (prod != null)
            {
                try
                {
                    return (int)prod.PropValue;
                }
                catch { }
            }
            return val;
        }

        /// <summary>
        /// Validates the computer key, or the activation key when there is none, on a fresh
        /// QlmLicense for the given portal product; the first matching status decides. Failure bits
        /// fail. A valid key passes and is confirmed on the server. An expired key passes only
        /// within 24 hours. A version mismatch fails. A not-activated key passes. An evaluation key
        /// passes and is confirmed on the server. Server checks overwrite this instance's
        /// _serverErrorCode and _serverMessage.
        /// </summary>
        public bool ValidatePortalLicense(int productID, string publicKey, string productName, string guid, string portalActivationKey, string portalComputerKey, string computerID, out bool requiresActivation, out string errorMsg)
        {
            bool bRet = false;
            errorMsg = string.Empty;
            requiresActivation = false;
            bool bDoValidateOnServer = false;
            try
            {
                QlmLicense license = new QlmLicense(false);
                CopyProxySettings(license);
                license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                license.Version = _version;
                license.DefineProduct(productID, productName, QLM_TORBEREL_MAJOR_VERSION, QLM_TORBEREL_MINOR_VERSION, "", guid);
                license.PublicKey = publicKey;
                license.BackwardCompatible = false;
                license.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                license.CommunicationEncryptionKey = _communicationKey;
                license.DefaultWebServiceUrl = c_LicenseServerUrl;
                license.ReadKeysTryDecryptFirst = true;
                license.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                license.PublishAnalytics = false;
                license.ValidateOnServer = true;
                license.ApplicationVersion = GetApplicationVersion();
                string key = string.IsNullOrEmpty(portalComputerKey) ? portalActivationKey : portalComputerKey;
                errorMsg = license.ValidateLicenseEx2(key, computerID, true, true);
                int lResultCode = (int)license.GetStatus();
                if ((IsStatusSet(lResultCode, 0x0008)) || // EBadPublicKey,
                            (IsStatusSet(lResultCode, 0x0010)) || // EActivationKeyBad,
                            (IsStatusSet(lResultCode, 0x0100)) || // ELicenseDataCorrupt,
                            (IsStatusSet(lResultCode, 0x080))     // EKeyInvalid
                           )
                {
                    bRet = false;
                }
                else if (IsStatusSet(lResultCode, 0x0004))  // EValidLicense
                {
                    if (IsStatusSet(lResultCode, 0x0040))  // ELicenseExpired
                    {
                        // Even if the license has expired, we still want to allow the user to go through the process of 
                        // renewal. A few hours after the expiry date, an error message will be displayed based on the
                        // expiry date
                        if ((DateTime.UtcNow - license.ExpiryDate).TotalHours < 24)
                        {
                            bRet = true;
                        }
                        else
                        {
                            bRet = false;
                        }
                        requiresActivation = true;
                    }
                    else
                    {
                        bRet = true;
                        bDoValidateOnServer = true;
                        // The valid bit can come with the not-activated bit; the key still passes
                        // and is still checked on the server.
                        if (IsStatusSet(lResultCode, 0x0200))  // ELicenseNotActivated
                        {
                            // License is valid but needs to be activated. 
                            requiresActivation = true;
                        }
                    }
                }
                else if (IsStatusSet(lResultCode, 0x0020)) // EProductVersionMismatch
                {
                    bRet = false;
                    requiresActivation = true;
                }
                else if (IsStatusSet(lResultCode, 0x0200))  // ELicenseNotActivated
                {
                    // License is valid but needs to be activated. 
                    bRet = true;
                    requiresActivation = true;
                }
                else if (IsStatusSet(lResultCode, 0x02)) // EEvaluationLicense
                {
                    bRet = true;
                    bDoValidateOnServer = true;
                }

                if (bDoValidateOnServer)
                {
                    ILicenseInfo licenseInfo = new LicenseInfo();
                    license.ValidateOnServer = true;
                    if (!license.ValidateLicenseOnServerEx2(string.Empty, portalActivationKey, portalComputerKey, computerID, Environment.MachineName, false, ref licenseInfo, out _serverErrorCode, out _serverMessage))
                    {
                        // A computer-key mismatch or a key not activated on the server asks for
                        // activation. Any server failure makes the result false with the server
                        // message.
                        if (_serverErrorCode == EServerErrorCode.License_ComputerKeyMismatch || _serverErrorCode == EServerErrorCode.License_NotActivatedOnServer)
                        {
                            requiresActivation = true;
                        }
                        errorMsg = _serverMessage;
                        bRet = false;
                    }

                    // When the server accepts the key and no activation was requested yet, any
                    // pending change (new expiry date, features or seat count) sets
                    // requiresActivation.
                    if (_serverErrorCode == EServerErrorCode.License_OK && !requiresActivation)
                    {
                        requiresActivation = !(licenseInfo.NewExpiryDate == DateTime.MinValue
                                       && string.IsNullOrEmpty(licenseInfo.NewFeatures)
                                       && licenseInfo.NewFloatingSeats == -1);
                    }
                }
            }
            catch { }
            return bRet;
        }

        /// <summary>
        /// Activates portalLicenseKey for product 11 on a fresh QlmLicense, telling the server
        /// whether this is a virtual or physical machine. The response is parsed into licenseInfo,
        /// and the result is true only for a successful parse. An exception returns false.
        /// </summary>
        public bool ActivatePortalLicense(string portalLicenseKey, string computerID, string computerName, ref ILicenseInfo licenseInfo)
        {
            bool bRet = false;
            try
            {
                QlmLicense license = new QlmLicense(false);
                CopyProxySettings(license);
                license.Version = _version;
                QlmLicense.LogEvent(4, 45, c_LogSource, $"ActivatePortalLicense: Connection Parameters. UseProxy: {license.UseProxyServer}, UseProxyHost: {license.UseProxyHost}, ProxyHost: {license.ProxyHost}");
                license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                license.DefineProduct(11, "Quick License Manager Portal", QLM_TORBEREL_MAJOR_VERSION, QLM_TORBEREL_MINOR_VERSION, "", "{3550514e-4d4e-4c49-8c75-000b8387ee3d}");
                license.PublicKey = "jRznsKU1id8pvQ==";
                license.BackwardCompatible = false;
                license.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                license.CommunicationEncryptionKey = _communicationKey;
                license.DefaultWebServiceUrl = c_LicenseServerUrl;
                license.ReadKeysTryDecryptFirst = true;
                license.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                license.PublishAnalytics = false;
                license.ApplicationVersion = GetApplicationVersion();
                string response = string.Empty;
                QlmHardware hw = new QlmHardware();
                EComputerType computerType = hw.RunningOnVM() ? EComputerType.EVirtualMachine : EComputerType.ePhysicalMachine;
                license.ActivateLicenseForUserEx3(string.Empty, portalLicenseKey, string.Empty, computerID, computerName, license.Version, string.Empty, string.Empty, computerType, true, false, out response);
                string errorMessage = string.Empty;
                string sDetailedResults = string.Empty;
                if (license.ParseResults(response, ref licenseInfo, ref errorMessage))
                {
                    bRet = true;
                }
            }
            catch { }
            return bRet;
        }

        /// <summary>
        /// Same activation flow for an extension product given by productID, version and publicKey,
        /// without a product GUID. On success computerKey gets the new computer key; otherwise it
        /// stays empty and errorMsg holds the parse message.
        /// </summary>
        public bool ActivateExtensionLicense(string licenseKey, int productID, int majorVersion, int minorVersion, string publicKey, string computerID, string computerName, out string computerKey, out string errorMsg)
        {
            bool bRet = false;
            errorMsg = string.Empty;
            computerKey = string.Empty;
            try
            {
                QlmLicense license = new QlmLicense(false);
                CopyProxySettings(license);
                license.Version = _version;
                QlmLicense.LogEvent(4, 45, c_LogSource, $"ActivatePortalLicense: Connection Parameters. UseProxy: {license.UseProxyServer}, UseProxyHost: {license.UseProxyHost}, ProxyHost: {license.ProxyHost}");
                license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                license.DefineProduct(productID, "QLM Extension", majorVersion, minorVersion, "", "");
                license.PublicKey = publicKey;
                license.BackwardCompatible = false;
                license.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                license.CommunicationEncryptionKey = _communicationKey;
                license.DefaultWebServiceUrl = c_LicenseServerUrl;
                license.ReadKeysTryDecryptFirst = true;
                license.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                license.PublishAnalytics = false;
                string response = string.Empty;
                QlmHardware hw = new QlmHardware();
                EComputerType computerType = hw.RunningOnVM() ? EComputerType.EVirtualMachine : EComputerType.ePhysicalMachine;
                license.ActivateLicenseForUserEx3(string.Empty, licenseKey, string.Empty, computerID, computerName, license.Version, string.Empty, string.Empty, computerType, true, false, out response);
                ILicenseInfo licInfo = new LicenseInfo();
                string errorMessage = string.Empty;
                string sDetailedResults = string.Empty;
                if (license.ParseResults(response, ref licInfo, ref errorMsg))
                {
                    computerKey = licInfo.ComputerKey;
                    bRet = true;
                }
            }
            catch { }
            return bRet;
        }

        /// <summary>
        /// Validates an extension key on a fresh QlmLicense, returned through _license so the
        /// caller can query its features, and mirrors status and messages into licenseInfo. The
        /// local status decides whether to confirm on the server and whether to reactivate. A
        /// server mismatch or pending changes also trigger reactivation, whose parsed response
        /// decides the result. Empty keys return false at once; an exception is logged.
        /// </summary>
        public bool ValidateExtensionLicense(string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, string publicKey, out ILicenseInfo licenseInfo, out QlmLicense _license)
        {
            bool bRet = true;
            string sTmpMsg = string.Empty;
            licenseInfo = new LicenseInfo();
            _license = null;
            if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
            {
                // For product 5 at version 2.0 the message ends with (5:20), because the major and
                // minor numbers are printed side by side.
                licenseInfo.ErrorMessage = $"No license key was specified for the QLM Extension ({productID}:{majorVersion}{minorVersion})"; 
                return false;
            }
            licenseInfo.ActivationKey = activationKey;
            licenseInfo.ComputerKey = computerKey;
            bool bDoValidateOnServer = false;
            bool bDoReactivate = false;
            try
            {
                _license = new QlmLicense(false);
                _license.Version = _version;
                CopyProxySettings(_license);
                QlmLicense.LogEvent(4, 85, c_LogSource, $"ValidateExtensionLicense: Connection Parameters. UseProxy: {_license.UseProxyServer}, UseProxyHost: {_license.UseProxyHost}, ProxyHost: {_license.ProxyHost}");
                _license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                _license.DefineProduct(productID, "QLM Extension", majorVersion, minorVersion, "", "");
                _license.PublicKey = publicKey;
                _license.BackwardCompatible = false;
                _license.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                _license.CommunicationEncryptionKey = _communicationKey;
                _license.DefaultWebServiceUrl = c_LicenseServerUrl;
                _license.ReadKeysTryDecryptFirst = true;
                _license.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                _license.PublishAnalytics = false;
                _license.ValidateOnServer = true;
                _license.MaxServerSideValidationFrequency = 720;

                string response = string.Empty;
                QlmHardware hw = new QlmHardware();
                EComputerType computerType = hw.RunningOnVM() ? EComputerType.EVirtualMachine : EComputerType.ePhysicalMachine;
                // The computer key is validated when present; otherwise the activation key.
                string key = computerKey;
                if (string.IsNullOrEmpty(key))
                {
                    key = activationKey;
                }
                sTmpMsg = _license.ValidateLicenseEx2(key, computerID, true, true);
                int lResultCode = (int)_license.GetStatus();
                licenseInfo.LicenseStatus = lResultCode;
                licenseInfo.ExpiryDate = _license.ExpiryDate;
                licenseInfo.Duration = _license.Duration;
                licenseInfo.ErrorMessage = sTmpMsg;
                bool bNotActivated = IsStatusSet(lResultCode, 0x0200); // ELicenseNotActivated
                if ((IsStatusSet(lResultCode, 0x0008)) || // EBadPublicKey,
                       (IsStatusSet(lResultCode, 0x0010)) || // EActivationKeyBad,
                       (IsStatusSet(lResultCode, 0x0100)) || // ELicenseDataCorrupt,
                       (IsStatusSet(lResultCode, 0x080))     // EKeyInvalid
                      )
                {
                    bRet = false;
                }
                else if (IsStatusSet(lResultCode, 0x0004))  // EValidLicense
                {
                    if (IsStatusSet(lResultCode, 0x0040))  // ELicenseExpired
                    {
                        // Even if the license has expired, we still want to allow the user to go through the process of 
                        // renewal. A few hours after the expiry date, an error message will be displayed based on the
                        // expiry date
                        if ((DateTime.UtcNow - _license.ExpiryDate).TotalHours < 24)
                        {
                            bRet = true;
                        }
                        else
                        {
                            bRet = false;
                        }
                        bDoReactivate = true;
                    }
                    else
                    {
                        if (bNotActivated)
                        {
                            bDoReactivate = true;
                        }
                        else
                        {
                            bDoValidateOnServer = true;
                        }
                    }
                }
                else if (IsStatusSet(lResultCode, 0x0020)) // EProductVersionMismatch
                {
                    // A version mismatch both checks the server and reactivates; the reactivation
                    // then sets the final result.
                    bRet = false;
                    bDoValidateOnServer = true;
                    bDoReactivate = true;
                }
                else if (bNotActivated)
                {
                    bRet = false;
                    bDoReactivate = true;
                }
                else if (IsStatusSet(lResultCode, 0x02)) // EEvaluationLicense
                {
                    bRet = bRet;
                    bDoValidateOnServer = true;
                }

                if (bDoValidateOnServer)
                {
                    ILicenseInfo info = new LicenseInfo();
                    if (!_license.ValidateLicenseOnServerEx2(string.Empty, activationKey, computerKey, computerID, Environment.MachineName, false, ref info, out _serverErrorCode, out _serverMessage))
                    {
                        if (_serverErrorCode == EServerErrorCode.License_ComputerKeyMismatch)
                        {
                            bDoReactivate = true;
                        }
                        licenseInfo.ServerErrorCode = _serverErrorCode;
                        licenseInfo.ErrorMessage = _serverMessage;
                        sTmpMsg = _serverMessage;
                        bRet = false;
                    }
                   
                    if (_serverErrorCode == EServerErrorCode.License_OK)
                    {
                        // The compound assignment keeps a reactivation already requested; pending
                        // server changes can only add one.
                        bDoReactivate |= (info.NewExpiryDate != DateTime.MinValue
                                       || !string.IsNullOrEmpty(info.NewFeatures)
                                       || info.NewFloatingSeats != -1);
                    }
                }

                if (bDoReactivate)
                {
                    _license.ReactivateLicense(string.Empty, activationKey, computerID, out response);
                    // The reactivation response overwrites licenseInfo, key fields included, and
                    // its parse result replaces the local verdict.
                    bRet = _license.ParseResults(response, ref licenseInfo, ref _serverMessage);
                    // An expired reactivation still passes within 24 hours of the expiry date the
                    // server returned.
                    if (licenseInfo.ServerErrorCode == EServerErrorCode.License_Expired)
                    {
                        if ((DateTime.UtcNow - licenseInfo.ExpiryDate).TotalHours < 24)
                        {
                            bRet = true;
                        }
                        else
                        {
                            bRet = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(1, 90, c_LogSource, $"ValidateExtensionLicense failed. Error: {ex.Message}");
            }

            return bRet;
        }

        /// <summary>
        /// Clears this instance's _computerKey first, even if the release then fails, and releases
        /// the portal key of product 11 for computerID on a fresh QlmLicense. licenseInfo stays
        /// null if setup throws before parsing. The result is true only for a successful parse.
        /// </summary>
        public bool ReleasePortalLicense(string portalLicenseKey, string computerID, out string errorMsg, out ILicenseInfo licenseInfo)
        {
            bool bRet = false;
            errorMsg = string.Empty;
            _computerKey = string.Empty;
            licenseInfo = null;
            try
            {
                QlmLicense license = new QlmLicense(false);
                CopyProxySettings(license);
                license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                license.Version = _version;
                license.DefineProduct(11, "Quick License Manager Portal", QLM_TORBEREL_MAJOR_VERSION, QLM_TORBEREL_MINOR_VERSION, "", "{3550514e-4d4e-4c49-8c75-000b8387ee3d}");
                license.PublicKey = "jRznsKU1id8pvQ==";
                license.BackwardCompatible = false;
                license.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                license.CommunicationEncryptionKey = _communicationKey;
                license.DefaultWebServiceUrl = c_LicenseServerUrl;
                license.ReadKeysTryDecryptFirst = true;
                license.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                license.PublishAnalytics = false;
                license.ApplicationVersion = GetApplicationVersion();
                string response = string.Empty;
                license.ReleaseLicense(string.Empty, portalLicenseKey, computerID, out response);
                licenseInfo = new LicenseInfo();
                string errorMessage = string.Empty;
                string sDetailedResults = string.Empty;
                if (license.ParseResults(response, ref licenseInfo, ref errorMsg))
                {
                    bRet = true;
                }
            }
            catch { }
            return bRet;
        }

        /// <summary>
        /// Same release flow for a CAL key of product 12, also clearing _computerKey first.
        /// </summary>
        public bool ReleasePortalCAL(string portalCAL, string computerID, out string errorMsg, out ILicenseInfo licenseInfo)
        {
            bool bRet = false;
            errorMsg = string.Empty;
            _computerKey = string.Empty;
            licenseInfo = null;
            try
            {
                QlmLicense license = new QlmLicense(false);
                CopyProxySettings(license);
                license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                license.Version = _version;
                license.DefineProduct(12, "Quick License Manager Portal CALs", QLM_TORBEREL_MAJOR_VERSION, QLM_TORBEREL_MINOR_VERSION, "", "{a7b13813-d223-48e8-8985-02b6516180ab}");
                license.PublicKey = "N1GqsVILoVNCBA==";
                license.BackwardCompatible = false;
                license.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                license.CommunicationEncryptionKey = _communicationKey;
                license.DefaultWebServiceUrl = c_LicenseServerUrl;
                license.ReadKeysTryDecryptFirst = true;
                license.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                license.PublishAnalytics = false;
                license.ApplicationVersion = GetApplicationVersion();
                string response = string.Empty;
                license.ReleaseLicense(string.Empty, portalCAL, computerID, out response);
                licenseInfo = new LicenseInfo();
                string errorMessage = string.Empty;
                string sDetailedResults = string.Empty;
                if (license.ParseResults(response, ref licenseInfo, ref errorMsg))
                {
                    bRet = true;
                }
            }
            catch { }
            return bRet;
        }

        /// <summary>
        /// Strips tabs, newlines, spaces, semicolons and commas from both ends, so " AK1;\n"
        /// becomes "AK1". A null input throws inside the try and is returned unchanged.
        /// </summary>
        static private string TrimKey(string str)
        {
            string ret = str;
            try
            {
                char[] chars = new char[] { '\t', '\n', ' ', ';', ',' };
                ret = str.Trim(chars);
            }
            catch { }
            return ret;
        }

        /// <summary>
        /// Splits a pipe-separated pair into activation and computer keys, trimming each part.
        /// "AK|CK" gives AK and CK. In "AK||CK" the second part is empty, so the third part becomes
        /// the computer key. Without a pipe, as in "KEY", both keys are KEY. portalLicenseKey must
        /// not be null: Contains would throw outside any try.
        /// </summary>
        public static void ExtractPortalLicenses(string portalLicenseKey, out string activationKey, out string computerKey)
        {
            activationKey = string.Empty;
            computerKey = TrimKey(portalLicenseKey);
            char[] chars = new char[] { '|' };
            if (portalLicenseKey.Contains("|"))
            {
                string[] ck = portalLicenseKey.Split(chars);
                if (ck != null && ck.Length > 1)
                {
                    activationKey = TrimKey(ck[0]);
                    computerKey = TrimKey(ck[1]);
                    if (ck.Length > 2 && string.IsNullOrEmpty(computerKey))
                    {
                        computerKey = TrimKey(ck[2]);
                    }

                }
            }
            else
            {
                activationKey = computerKey;
            }
        }

        /// <summary>
        /// Splits on commas and semicolons, drops empty entries, and parses each entry with
        /// ExtractPortalLicenses. "A1|C1;A2" gives (A1, C1) and (A2, A2). A null input throws.
        /// </summary>
        public static List<ILicenseInfo> ConvertPortalUserLicensesFromCsvToList(string portalLicenseKeys)
        {
            List<ILicenseInfo> keysList = new List<ILicenseInfo>();
            // Split the keys based on "," and ";"
            char[] chars = new char[] { ',', ';' };
            string[] ck = portalLicenseKeys.Split(chars, StringSplitOptions.RemoveEmptyEntries);
            foreach (string key in ck)
            {
                ExtractPortalLicenses(key, out string activationKey, out string computerKey);
                LicenseInfo info = new LicenseInfo();
                info.ActivationKey = activationKey;
                info.ComputerKey = computerKey;
                keysList.Add(info);

            }
            return keysList;
        }

        /// <summary>
        /// Writes each entry as activation|computer followed by a semicolon, which
        /// ConvertPortalUserLicensesFromCsvToList can read back; two entries give "A1|C1;A2|C2;".
        /// With skipInvalidLicenses set, entries whose Status is Error are left out. An empty list
        /// gives an empty string.
        /// </summary>
        public static string ConvertPortalUserLicensesFromListToCsv(List<ILicenseInfo> licenseInfoList, bool skipInvalidLicenses)
        {
            string keys = string.Empty;
            foreach (var licenseInfo in licenseInfoList)
            {
                if (skipInvalidLicenses && licenseInfo.Status == ReturnStatus.Error)
                {
                    // skip the invalid licenses
                    continue;
                }
                keys += $"{licenseInfo.ActivationKey}|{licenseInfo.ComputerKey};";
            }
            return keys;
        }
        /// <summary>
        /// Validates every CAL with one QlmLicense for product 12. numLicenses sums
        /// NumberOfLicenses over usable keys, including expired keys still within 24 hours.
        /// keysToReactivate collects activation keys needing activation, each followed by a
        /// semicolon. errorMsg is overwritten per key and ends with the last key's message. A null
        /// or empty list returns false.
        /// </summary>
        public bool ValidatePortalCALs(List<ILicenseInfo> portalLicenseKeys, string computerID, out int numLicenses, out bool requiresActivation, out string keysToReactivate, out string errorMsg)
        {
            bool bRet = false;
            requiresActivation = false;
            errorMsg = string.Empty;
            keysToReactivate = string.Empty;
            numLicenses = 0;
            char[] chars = new char[] { ',', ';' };
            bool bDoValidateOnServer = false;
            if (portalLicenseKeys == null || portalLicenseKeys.Count == 0)
            {
                return false;
            }
            try
            {
                QlmLicense license = new QlmLicense(false);
                CopyProxySettings(license);
                license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                license.Version = _version;
                license.DefineProduct(12, "Quick License Manager Portal CALs", QLM_TORBEREL_MAJOR_VERSION, QLM_TORBEREL_MINOR_VERSION, "", "{a7b13813-d223-48e8-8985-02b6516180ab}");
                license.PublicKey = "N1GqsVILoVNCBA==";
                license.BackwardCompatible = false;
                license.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                license.CommunicationEncryptionKey = _communicationKey;
                license.DefaultWebServiceUrl = c_LicenseServerUrl;
                license.ReadKeysTryDecryptFirst = true;
                license.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                license.PublishAnalytics = false;
                license.ValidateOnServer = true;
                license.MaxServerSideValidationFrequency = 720;
                license.ApplicationVersion = GetApplicationVersion();
                bRet = true;
                // bRet starts true and is only ever set to false inside the loop, so one failing
                // key fails the whole call while the remaining keys are still checked and counted.
                foreach (var pk in portalLicenseKeys)
                {
                    string key;                   
                    if (string.IsNullOrEmpty(pk.ComputerKey))
                    {
                        key = pk.ActivationKey;
                    }
                    else
                    {
                        key = pk.ComputerKey;
                    }

                    bDoValidateOnServer = false;
                    errorMsg = license.ValidateLicenseEx2(key, computerID, true, true);
                    int lResultCode = (int)license.GetStatus();
                    bool bNotActivated = IsStatusSet(lResultCode, 0x0200); // ELicenseNotActivated
                    if ((IsStatusSet(lResultCode, 0x0008)) || // EBadPublicKey,
                               (IsStatusSet(lResultCode, 0x0010)) || // EActivationKeyBad,
                               (IsStatusSet(lResultCode, 0x0100)) || // ELicenseDataCorrupt,
                               (IsStatusSet(lResultCode, 0x080))     // EKeyInvalid
                              )
                    {
                        bRet = false;
                    }
                    else if (IsStatusSet(lResultCode, 0x0004))  // EValidLicense
                    {
                        if (IsStatusSet(lResultCode, 0x0040))  // ELicenseExpired
                        {
                            // Even if the license has expired, we still want to allow the user to go through the process of 
                            // renewal. A few hours after the expiry date, an error message will be displayed based on the
                            // expiry date
                            if ((DateTime.UtcNow - license.ExpiryDate).TotalHours < 24)
                            {
                                bRet = bRet;
                                numLicenses += license.NumberOfLicenses;
                            }
                            else
                            {
                                bRet = false;
                            }
                            requiresActivation = true;
                            keysToReactivate += pk.ActivationKey + ";";
                        }
                        else
                        {
                            bRet = bRet;
                            if (bNotActivated)
                            {
                                requiresActivation = true;
                                keysToReactivate += pk.ActivationKey + ";";
                            }
                            else
                            {
                                numLicenses += license.NumberOfLicenses;
                                bDoValidateOnServer = true;
                            }
                        }
                    }
                    else if (IsStatusSet(lResultCode, 0x0020)) // EProductVersionMismatch
                    {
                        bRet = false;
                        requiresActivation = true;
                        keysToReactivate += pk.ActivationKey + ";";
                    }
                    else if (bNotActivated)
                    {
                        bRet = false;
                        requiresActivation = true;
                        keysToReactivate += pk.ActivationKey + ";";
                    }
                    else if (IsStatusSet(lResultCode, 0x02)) // EEvaluationLicense
                    {
                        bRet = bRet;
                        bDoValidateOnServer = true;
                        numLicenses += license.NumberOfLicenses;
                    }

                    // Server confirmation runs only for activated, unexpired keys and for
                    // evaluation keys. Its error code and message overwrite this instance's
                    // _serverErrorCode and _serverMessage.
                    if (bDoValidateOnServer)
                    {
                        ILicenseInfo licenseInfo = new LicenseInfo();
                        if (!license.ValidateLicenseOnServerEx2(string.Empty, pk.ActivationKey, pk.ComputerKey, computerID, Environment.MachineName, false, ref licenseInfo, out _serverErrorCode, out _serverMessage))
                        {
                            if (_serverErrorCode == EServerErrorCode.License_ComputerKeyMismatch || _serverErrorCode == EServerErrorCode.License_NotActivatedOnServer)
                            {
                                requiresActivation = true;
                                keysToReactivate += pk.ActivationKey + ";";
                            }
                            errorMsg = _serverMessage;
                            bRet = false;
                        }

                        if (_serverErrorCode == EServerErrorCode.License_OK)
                        {
                            requiresActivation |= (licenseInfo.NewExpiryDate != DateTime.MinValue
                                           || !string.IsNullOrEmpty(licenseInfo.NewFeatures)
                                           || licenseInfo.NewFloatingSeats != -1);
                            if (requiresActivation)
                            {
                                keysToReactivate += pk.ActivationKey + ";";
                            }
                        }
                    }
                }
            }
            catch { }
            return bRet;
        }

        /// <summary>
        /// Joins the non-empty ErrorMessage values with no separator; a null list gives an empty
        /// string.
        /// </summary>
        public static string GetErrorsFromLicenseInfoList(List<ILicenseInfo> licenseInfoList)
        {
            if (licenseInfoList == null)
            {
                return string.Empty;
            }
            StringBuilder query = new StringBuilder();
            foreach (var licenseInfo in licenseInfoList)
            {
                if (!string.IsNullOrEmpty(licenseInfo.ErrorMessage))
                {
                    query.Append(licenseInfo.ErrorMessage);
                }
            }
            return query.ToString();
        }
        /// <summary>
        /// Activates each entry of a comma- or semicolon-separated list for product 12; an entry
        /// such as "|CK" is activated as CK. Each parsed LicenseInfo is added to licenseInfoList
        /// whether or not it succeeded. The result is true when at least one activation parsed as
        /// success. Empty input returns true with nothing done. A null list throws on the first
        /// Add, and the result reached so far is returned.
        /// </summary>
        public bool ActivatePortalCALs(string portalCALs, string computerID, string computerName, ref List<ILicenseInfo> licenseInfoList)
        {
            bool bRet = false;
            char[] chars = new char[] { ',', ';' };
            if (string.IsNullOrEmpty(portalCALs))
            {
                return true;
            }

            try
            {
                QlmLicense license = new QlmLicense(false);
                CopyProxySettings(license);
                license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                license.Version = _version;
                license.DefineProduct(12, "Quick License Manager Portal CALs", QLM_TORBEREL_MAJOR_VERSION, QLM_TORBEREL_MINOR_VERSION, "", "{a7b13813-d223-48e8-8985-02b6516180ab}");
                license.PublicKey = "N1GqsVILoVNCBA==";
                license.BackwardCompatible = false;
                license.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                license.CommunicationEncryptionKey = _communicationKey;
                license.DefaultWebServiceUrl = c_LicenseServerUrl;
                license.ReadKeysTryDecryptFirst = true;
                license.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                license.PublishAnalytics = false;
                license.ApplicationVersion = GetApplicationVersion();
                string[] ck = portalCALs.Split(chars, StringSplitOptions.RemoveEmptyEntries);
                bRet = false;
                foreach (string key in ck)
                {
                    ExtractPortalLicenses(key, out string activationKey, out string computerKey);
                    if (string.IsNullOrEmpty(activationKey))
                    {
                        activationKey = computerKey;
                    }
                    QlmHardware hw = new QlmHardware();
                    EComputerType computerType = hw.RunningOnVM() ? EComputerType.EVirtualMachine : EComputerType.ePhysicalMachine;

                    string response = string.Empty;
                    license.ActivateLicenseForUserEx3(string.Empty, activationKey, string.Empty, computerID, computerName, _version, string.Empty, string.Empty, computerType, true, false, out response);
                    ILicenseInfo licInfo = new LicenseInfo();
                    string errMsg = string.Empty;
                    string sDetailedResults = string.Empty;
                    if (license.ParseResults(response, ref licInfo, ref errMsg))
                    {
                        bRet = true;
                    }

                    licenseInfoList.Add(licInfo);
                }
            }
            catch { }
            return bRet;
        }

        /// <summary>
        /// Defaults are false except enableVirtualFileSystem, which is true. On Windows each
        /// default is replaced by a boolean read from the current user hive. Other systems, and any
        /// exception, keep the values set so far.
        /// </summary>
        public static void GetLoggingOptions(out bool enableBADebug, out bool loadFromDll, out bool enableVirtualRegistry, out bool enableVirtualFileSystem)
        {
            enableBADebug = false;
            enableVirtualRegistry = false;
            enableVirtualFileSystem = true;
            loadFromDll = false;
            try
            {
                if (!OperatingSystem.IsWindows())
                {
                    return;
                }
                enableBADebug = IsRegistryKey.GetBoolValue(Registry.CurrentUser, @"Software\Bratelor", "BA_EnableDebug", false);
                loadFromDll = IsRegistryKey.GetBoolValue(Registry.CurrentUser, @"Software\Bratelor", "BA_LoadFromDLL", false);
                enableVirtualRegistry = IsRegistryKey.GetBoolValue(Registry.CurrentUser, @"Software\Bratelor", "BA_EnableVirtualRegistry", false);
                enableVirtualFileSystem = IsRegistryKey.GetBoolValue(Registry.CurrentUser, @"Software\Bratelor", "BA_EnableVirtualFileSystem", true);
            }
            catch { }
        }

        /// <summary>
        /// Records this install in analytics only while the last server error code is License_OK,
        /// and returns true without doing anything otherwise. With a cached or stored install ID it
        /// updates that record; without one it creates a record and saves the returned ID. The
        /// reported version comes from GetExecutingAssembly, which is this library's assembly, not
        /// the application's.
        /// </summary>
        public bool AddLicense(string customData1, string customData2, string customData3)
        {
            bool bRet = false;
            if (_serverErrorCode != EServerErrorCode.License_OK)
            {
                return true; // ignore add license if the keys are invalid
            }
            QlmAnalytics analytics = new QlmAnalytics(License);
            Version assVer = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            if (string.IsNullOrEmpty(_installID))
            {
                _installID = LoadInstallID(analytics, out string dtlMsg);
            }
            if (string.IsNullOrEmpty(_installID))
            {
                bRet = analytics.AddInstallEx(assVer.ToString(), analytics.GetOperatingSystem(), Environment.MachineName, GetComputerID(),
                                              _activationKey, _computerKey, _isEvaluation, c_ProductName, License.MajorVersion, License.MinorVersion, customData1, customData2, customData3, ref _installID);
                // The new ID is saved only after the server accepted the install, so a failed add
                // leaves nothing to reuse later.
                if (bRet)
                {
                    bRet = SaveInstallID(analytics, out string _);
                }
            }
            else
            {
                bRet = analytics.UpdateInstallEx(_installID, assVer.ToString(), analytics.GetOperatingSystem(), Environment.MachineName, GetComputerID(),
                                              _activationKey, _computerKey, _isEvaluation, c_ProductName, License.MajorVersion, License.MinorVersion, customData1, customData2, customData3);
            }
            return bRet;
        }

        /// <summary>
        /// Same License_OK gate as AddLicense. It returns false when no install ID can be found,
        /// since it never creates one.
        /// </summary>
        public bool AnalyticsUpdateLastAccessedDate()
        {
            bool bRet = false;
            if (_serverErrorCode != EServerErrorCode.License_OK)
            {
                return true; // ignore add license if the keys are invalid
            }
            QlmAnalytics analytics = new QlmAnalytics(License);
            if (string.IsNullOrEmpty(_installID))
            {
                _installID = LoadInstallID(analytics, out string _);
            }
            if (!string.IsNullOrEmpty(_installID))
            {
                bRet = analytics.UpdateLastAccessedDate(_installID);
            }
            return bRet;
        }

        /// <summary>
        /// Writes _installID through the analytics object, so callers must set _installID first.
        /// </summary>
        private bool SaveInstallID(QlmAnalytics analytics, out string errorMsg)
        {
            errorMsg = string.Empty;
            return analytics.WriteInstallID(_installID, out errorMsg);
        }

        /// <summary>
        /// Reads the install ID through analytics. A value longer than 64 characters is replaced by
        /// the non-empty result of IsLangResource.SetResource under the communication key. If
        /// nothing is found, on Windows it reads InstallID from the current user hive, then the
        /// local machine hive, and writes any value found back through analytics so later reads
        /// find it there.
        /// </summary>
        private string LoadInstallID(QlmAnalytics analytics, out string errorMsg)
        {
            errorMsg = string.Empty;
            string sKey = analytics.ReadInstallID(out errorMsg);
            if (!string.IsNullOrEmpty(sKey) && sKey.Length > 64)
            {
                try
                {
                    string res = IsLangResource.SetResource(sKey, analytics.QlmLicenseObject.CommunicationEncryptionKey, Encoding.Unicode);
                    IsLangResource.SetResource(sKey, SecureTextComposer.SecureTextToString(SecureTextComposer.GetSecureText()), Encoding.Unicode);
                    if (!string.IsNullOrEmpty(res))
                    {
                        sKey = res;
                    }
                }
                catch { }
            }

            if (string.IsNullOrEmpty(sKey)) // read from machine
            {
                if (!OperatingSystem.IsWindows())
                {
                    return string.Empty;
                }
                string KEY_NAME = @"Software\Bratelor\Quick License Manager";
                try
                {
                    RegistryKey key = Registry.CurrentUser.OpenSubKey(KEY_NAME);
                    if (key != null)
                    {
                        object o = key.GetValue("InstallID");
                        if (o != null)
                        {
                            sKey = o.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorMsg += $"Error getting the installID for user. Exception: {ex.Message}. ";
                }

                if (string.IsNullOrEmpty(sKey)) // read from machine
                {
                    if (!OperatingSystem.IsWindows())
                    {
                        return string.Empty;
                    }

                    try

                    {
                        RegistryKey key = Registry.LocalMachine.OpenSubKey(KEY_NAME);
                        if (key != null)
                        {
                            object o = key.GetValue("InstallID");
                            if (o != null)
                            {
                                sKey = o.ToString();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        errorMsg += $"Error getting the installID for machine. Exception: {ex.Message}. ";
                    }
                }

                if (!string.IsNullOrEmpty(sKey))
                {
                    analytics.WriteInstallID(sKey, out errorMsg);
                }
            }
            return sKey;
        }

        /// <summary>
        /// Deletes keys from the per-user file, the registry and the common-data file, in that
        /// order, then restores the configured location in finally. An exception stops the
        /// remaining deletions, but the location is still restored.
        /// </summary>
        internal void DeleteStoredKeys()
        {
            EStoreKeysTo currentLocation = License.StoreKeysLocation;
            try
            {
                License.StoreKeysLocation = EStoreKeysTo.EFile;
                License.DeleteKeys();
                License.StoreKeysLocation = EStoreKeysTo.ERegistry;
                License.DeleteKeys();
                License.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                License.DeleteKeys();
            }
            catch { }
            finally
            {
                License.StoreKeysLocation = currentLocation;
            }
        }

        /// <summary>
        /// Records analytics, updates the last-accessed date, then reruns startup validation so the
        /// result flags and server fields reflect the latest state; every return value is
        /// discarded. System.Threading.Timer calls this on a thread-pool thread, so it changes the
        /// same fields that calls on the application's threads use.
        /// </summary>
        public void QlmTimerEvent(object stateInfo)
        {
            // check to write analytics
            AddLicense(string.Empty, string.Empty, string.Empty);

            // update the last accessed
            AnalyticsUpdateLastAccessedDate();

            bool needsActivation = false;
            string errorMsg = string.Empty;
            ValidateLicenseAtStartup(GetComputerID(), ELicenseBinding.UserDefined, ref needsActivation, ref errorMsg);
        }

        /// <summary>
        /// Delegates straight to the engine, with no null check on License.
        /// </summary>
        public int LaunchProcess(string exeFilename, string args, bool bWait, bool elevatedPrivileges)
        {
            return License.LaunchProcess(exeFilename, args, bWait, elevatedPrivileges);
        }

        /// <summary>
        /// Builds "id|guid;": productid 3 with guid G gives "3|G;".
        /// </summary>
        private static string FormatProductEntry(string productid, string guid)
        {
            return productid + "|" + guid + ";";
        }

        public static int QlmMajorVersion => QLM_TORBEREL_MAJOR_VERSION;

        public static int QlmMinorVersion => QLM_TORBEREL_MINOR_VERSION;

        public string QlmCustomerSiteUrl => c_CustomerSiteUrl;

        /// <summary>
        /// Setting this back to License_OK makes AddLicense and AnalyticsUpdateLastAccessedDate run
        /// again after a server failure.
        /// </summary>
        public EServerErrorCode ServerErrorCode
        {
            get { return _serverErrorCode; }
            set { _serverErrorCode = value; }
        }

        /// <summary>
        /// ValidateLicenseAtStartup resets this to false when it starts and sets it to true when it
        /// finds no activation key.
        /// </summary>
        public bool NoLicenseKeyFound
        {
            get { return _noLicenseKeyFound; }
            set { _noLicenseKeyFound = value; }
        }
    }
}
