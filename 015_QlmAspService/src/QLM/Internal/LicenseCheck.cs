/*
 * Wraps a QlmLicense object from QlmLicenseLib. Each constructor resets the instance fields and
 * then calls ApplyLicenseSettings, which builds and configures License and finishes with
 * ValidateAndStoreKeys to load any stored activation and computer keys into activationKeyValue and
 * FallbackKey. License is then shared by every other member, and ApplyLicenseSettings discards all
 * exceptions, so it may be null or only partly configured. GetComputerID derives a hardware
 * identifier once and caches it in cachedComputerId. DeactivateLicense sends ActivationKey and a
 * computer ID to the server, parses the reply, releases the key locally and can remove the install
 * record, while the properties read either fields or License.
 */
using QlmAspService;
using QlmBuildHelper;
using QlmLicenseLib;
using System;
using System.IO;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using static QlmAspService.WebService;
using QlmAgentLib;
using QlmCommon;
using QlmFilesLib;
using QlmXmlHandler;
using System.Diagnostics.Eventing.Reader;
using QLM.External;
using MimeKit;
using System.Security.Principal;
using QlmIdentityHelper;
using System.Net.Http;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        private const string SourceName = "LicenseCheck";
        private const string ApplicationName = "Quick License Manager";
        /// <summary>
        /// Set only by ApplyLicenseSettings and null until QlmLicenseBuilder.Build returns, so
        /// every member that dereferences it relies on that call having succeeded.
        /// </summary>
        internal QlmLicense License;
        private string CurrentKey;
        private bool _evaluation;
        private bool IsTimeLimited;
        private bool IsEvaluation2;
        private bool IsRestricted;
        private int DaysLeft;
        private bool _disposed = false;
        /// <summary>
        /// Passed as the major version to License.DefineProduct in ApplyLicenseSettings.
        /// </summary>
        public const int QLM_TORBEREL_MAJOR_VERSION = 20;
        public const int QLM_TORBEREL_MINOR_VERSION = 0;
        private const int TorbeRelMajorVersion = 20;
        private const int TorbeRelMinorVersion = 0;
        private const int ProductMajorVersion = 20;
        private const int ProductMinorVersion = 0;
        private const string LicenseServerUrl = "https://licensing.example/QlmLicenseServerNetCore/api/v1/QlmApi";
        private const string CustomerSiteUrl = "https://licensing.example/TelbeDexmetcore";
        /// <summary>
        /// Created only when enableTimer is true; otherwise it stays null.
        /// </summary>
        private System.Threading.Timer _licenseTimer;
        private QlmLicenseLib.EServerErrorCode LastServerError;
        private string ProductKey;
        /// <summary>
        /// Single-bit values 1, 2, 4, 8 and 16, so they can be OR-ed together; for example FlagOne
        /// | FlagFour is 5 and tests true against either bit.
        /// </summary>
        internal const int FlagOne = 1 << 0;
        internal const int FlagTwo = 1 << 1;
        internal const int FlagFour = 1 << 2;
        internal const int FlagEight = 1 << 3;
        internal const int FlagSixteen = 1 << 4;
        internal const int StoreFlagOne = 1 << 0;
        internal const int StoreFlagTwo = 1 << 1;
        internal const int StoreFlagFour = 1 << 2;
        internal const int StoreFlagEight = 1 << 3;
        internal const int StoreFlagSixteen = 1 << 4;
        private string configFilePath = string.Empty;
        private string activationKeyValue = string.Empty;
        private string FallbackKey = string.Empty;
        private string installId = string.Empty;
        private bool AutoActivate = true;
        /// <summary>
        /// Field initializers run before every constructor body, so the two parameterized
        /// constructors overwrite knownNames and ComputerKey2 with other resource entries; which
        /// values are live depends on the constructor used.
        /// </summary>
        private string[] knownNames = new string[] {
            ResourceStrings.GetMessage(302297),
            ResourceStrings.GetMessage(301833),
            ResourceStrings.GetMessage(301950),
            ResourceStrings.GetMessage(301993),
            ResourceStrings.GetMessage(302020),
            ResourceStrings.GetMessage(302079),
            ResourceStrings.GetMessage(295976),
            ResourceStrings.GetMessage(296014),
            ResourceStrings.GetMessage(296159),
            ResourceStrings.GetMessage(296183),
            ResourceStrings.GetMessage(296239),
            ResourceStrings.GetMessage(296310)
        };
        private string ComputerKey2 = ResourceStrings.GetMessage(298484);
        /// <summary>
        /// 24 * 60 * 60 * 1000 = 86,400,000 ms, one day, which fits in an int; used as the timer
        /// period.
        /// </summary>
        private int checkIntervalMs = 24 * 60 * 60 * 1000;
        private string LastErrorMessage = string.Empty;
        private QlmLicenseLib.ILicenseInfo LicenseInfo = LicenseInfoFactory.CreateLicenseInfo();
        /// <summary>
        /// Keeps the initializer values and applies settings with terminal-server limiting on, key
        /// storing on and no timer.
        /// </summary>
        public LicenseCheck()
        {
            ApplyLicenseSettings(true, true, false);
        }
        public LicenseCheck(bool limitTerminalServerInstances, bool storeKeys)
        {
            // These repeat the initializer values; the assignments that actually change state here
            // are knownNames and ComputerKey2.
            configFilePath = string.Empty;
            activationKeyValue = string.Empty;
            FallbackKey = string.Empty;
            installId = string.Empty;
            AutoActivate = true;
            knownNames = new string[] {
            ResourceStrings.GetMessage(298529),
            ResourceStrings.GetMessage(305061),
            ResourceStrings.GetMessage(305146),
            ResourceStrings.GetMessage(305220),
            ResourceStrings.GetMessage(305413),
            ResourceStrings.GetMessage(306011),
            ResourceStrings.GetMessage(349281),
            ResourceStrings.GetMessage(349183),
            ResourceStrings.GetMessage(351896),
            ResourceStrings.GetMessage(351920),
            ResourceStrings.GetMessage(352220),
            ResourceStrings.GetMessage(350361) };
            ComputerKey2 = ResourceStrings.GetMessage(345378);
            checkIntervalMs = 24 * 60 * 60 * 1000;
            LastErrorMessage = string.Empty;
            LicenseInfo = LicenseInfoFactory.CreateLicenseInfo();
            ApplyLicenseSettings(limitTerminalServerInstances, storeKeys, false);
        }
        public LicenseCheck(bool limitTerminalServerInstances, bool storeKeys, bool enableTimer)
        {
            configFilePath = string.Empty;
            activationKeyValue = string.Empty;
            FallbackKey = string.Empty;
            installId = string.Empty;
            AutoActivate = true;
            knownNames = new string[] {
            ResourceStrings.GetMessage(345401),
            ResourceStrings.GetMessage(345425),
            ResourceStrings.GetMessage(345463),
            ResourceStrings.GetMessage(345610),
            ResourceStrings.GetMessage(345659),
            ResourceStrings.GetMessage(345686),
            ResourceStrings.GetMessage(345729),
            ResourceStrings.GetMessage(345767),
            ResourceStrings.GetMessage(345810),
            ResourceStrings.GetMessage(345866),
            ResourceStrings.GetMessage(345890),
            ResourceStrings.GetMessage(345946) };
            ComputerKey2 = ResourceStrings.GetMessage(347842);
            checkIntervalMs = 24 * 60 * 60 * 1000;
            LastErrorMessage = string.Empty;
            LicenseInfo = LicenseInfoFactory.CreateLicenseInfo();
            ApplyLicenseSettings(limitTerminalServerInstances, storeKeys, enableTimer);
        }
        /// <summary>
        /// Overwrites the version ApplyLicenseSettings took from ReadAssemblyLicense; throws
        /// NullReferenceException if License was never built.
        /// </summary>
        public void SetApplicationVersion(string val)
        {
            License.ApplicationVersion = val;
        }
        /// <summary>
        /// Returns the version of the first assembly found, trying the entry assembly, then the
        /// calling one, then the executing one, and traces which was used (trace ids 95, 100, 105).
        /// GetEntryAssembly returns null when there is no managed entry point, as under some hosts.
        /// Any exception, or no assembly, yields an empty string.
        /// </summary>
        private string ReadAssemblyLicense()
        {
            try
            {
                Assembly assembly = Assembly.GetEntryAssembly();
                if (assembly == null)
                {
                    assembly = Assembly.GetCallingAssembly();
                    if (assembly == null)
                    {
                        assembly = Assembly.GetExecutingAssembly();
                        if (assembly != null)
                            WriteTraceLine(4, 105, ResourceStrings.GetMessage(346453), string.Format(ResourceStrings.GetMessage(346466), System.IO.Path.GetFileName(assembly.Location)));
                    }
                    else
                        WriteTraceLine(4, 100, ResourceStrings.GetMessage(346453), string.Format(ResourceStrings.GetMessage(346538), System.IO.Path.GetFileName(assembly.Location)));
                }
                else
                    WriteTraceLine(4, 95, ResourceStrings.GetMessage(346453), string.Format(ResourceStrings.GetMessage(341646), System.IO.Path.GetFileName(assembly.Location)));

                if (assembly != null)
                {
                    AssemblyName assemblyName = assembly.GetName();
                    string appVersion = assemblyName.Version.ToString();
                    WriteTraceLine(4, 110, ResourceStrings.GetMessage(346453), string.Format(ResourceStrings.GetMessage(341707), appVersion));
                    return appVersion;
                }
            }
            catch
            {
            }
            return string.Empty;
        }
        public static string GetComputerID()
        {
            // The identifier is computed once per process; later calls return the cached value
            // even if the network adapters change.
            if (string.IsNullOrEmpty(cachedComputerId))
            {
                string macAddresses;
                string computerName;
                QlmHardware hw = QlmHardwareBuilder.Build();
                macAddresses = hw.GetMacNetworkInterfaceCardIdByPriority(out string adapterName);
                // Binds the computer key to the machine UUID, the computer user name and the MAC
                // address together.
                ECombinedLicenseBinding enumCLB = ECombinedLicenseBinding.UUID_ComputerUserName_MacAddress;
                string version = hw.CreateComputerKey(enumCLB, out computerName);
                WriteTraceLine(4, 115, ResourceStrings.GetMessage(340176), string.Format(ResourceStrings.GetMessage(340223), computerName));
                // The result is the computer key, a separator taken from the resources, then the
                // MAC addresses chosen by priority.
                cachedComputerId = string.Concat(version, ResourceStrings.GetMessage(340469), macAddresses);
                // Caps the identifier at 254 characters; a 300-character value keeps only its
                // first 254.
                if (cachedComputerId.Length > 254)
                    cachedComputerId = cachedComputerId.Substring(0, 254);
            }
            return cachedComputerId;
        }
        private void ApplyLicenseSettings(bool limitTerminalServerInstances, bool storeKeys, bool enableTimer)
        {
            // Any exception in these steps is discarded so the constructors never throw from here,
            // but License can be left null or with only the settings applied before the failure.
            try
            {
                License = QlmLicenseBuilder.Build(true);

                License.ApplicationEngineLibrary = QlmLicenseLib.ELicenseEngineLibrary.DotNet;
                License.UseSingleSignOn = false;
                License.ComputerKey = ComputerKey2;
                License.DefineProduct(3, ResourceStrings.GetMessage(340836), QLM_TORBEREL_MAJOR_VERSION, 0, ResourceStrings.GetMessage(340874), ResourceStrings.GetMessage(340897));
                QlmHardwareBuilder.Build().GetMacNetworkInterfaceCardIdByPriority(out string adapterName);
                // Fills the cache before the rest of the configuration runs.
                cachedComputerId = GetComputerID();
                License.PublicKey = ResourceStrings.GetMessage(340786);
                License.CommunicationEncryptionKey = ResourceStrings.GetMessage(340803);
                License.FavorMachineLevelLicenseKey = false;
                License.LimitTerminalServerInstances = limitTerminalServerInstances;
                License.StoreKeysTo = QlmLicenseLib.EStoreKeysTo.EFileCommonData;
                License.DefaultWebServiceUrl = ResourceStrings.GetMessage(340768);
                License.StoreKeysFileName = ResourceStrings.GetMessage(340845);
                License.EncryptionAlgorithm = QlmLicenseLib.QlmEncryptionAlgorigthm.Aes;
                // The encryption password is derived from the current Windows account name, so it
                // depends on which account runs the process.
                ProductKey = QlmIdentityHelper.TripleDESCrypt.Encrypt(ResourceStrings.GetMessage(340521), WindowsIdentity.GetCurrent().Name, EncodingFactory.GetEncoding());
                License.IsFreeScript = true;
                License.DataFolder = QlmFilesUtilities.GetCommonDataFolder(ResourceStrings.GetMessage(340657), out string folderError);
                License.EncryptionPassword = ProductKey;
                License.UseFileLockingWhenModifyingFile = true;
                License.IndirectModeUsingWCF = true;

                if (enableTimer)
                {
                    // The timer receives this instance as its state, fires first after 60,000 ms
                    // and then every checkIntervalMs.
                    _licenseTimer = new System.Threading.Timer(QlmTimerEvent, this, 60 * 1000, checkIntervalMs);
                }
                else
                    License.LicenseCheckInterval = -1;

                License.ValidateSignature = true;
                License.OfflinePeriodExceeded = 30 * 24;
                License.DisplayErrors = false;
                License.WebClient_TimeoutInMillisec = -1;
                License.WebService_TimeoutInSec = 0;
                License.OfflinePeriodExceededAction = QlmLicenseLib.EOfflinePeriodExceededAction.ExitApp;
                License.ExternalApplicationName = ResourceStrings.GetMessage(340952);
                License.BackendServiceURL = ResourceStrings.GetMessage(343834);
                License.ApplicationVersion = ReadAssemblyLicense();
                License.MultipleUserModeApp = true;
                License.PrivacyPolicyUrl = ResourceStrings.GetMessage(342032);
                License.ServerURL = ResourceStrings.GetMessage(343757);
                // AutoActivate takes the constructor's storeKeys flag.
                AutoActivate = storeKeys;
                // The fields are passed by reference so keys read from storage land directly in
                // activationKeyValue and FallbackKey.
                ValidateAndStoreKeys(ref activationKeyValue, ref FallbackKey);
            }
            catch { }
        }
        /// <summary>
        /// Reads stored keys from the configured location and, if nothing is there, tries the
        /// registry and moves any keys it finds into the file store. The store location is captured
        /// first and restored in finally, so License.StoreKeysTo is unchanged on every path,
        /// including exceptions.
        /// </summary>
        private void ValidateAndStoreKeys(ref string activationKey, ref string computerKey)
        {
            QlmLicenseLib.EStoreKeysTo captureStoreWhere = License.StoreKeysTo;
            try
            {
                License.ReadKeys(ref activationKey, ref computerKey);
                if (string.IsNullOrEmpty(activationKey))
                {
                    // The registry fallback runs only when both keys are empty and the configured
                    // store is the common data file.
                    if (string.IsNullOrEmpty(computerKey) && License.StoreKeysTo == QlmLicenseLib.EStoreKeysTo.EFileCommonData)
                    {
                        License.StoreKeysTo = QlmLicenseLib.EStoreKeysTo.ERegistry;
                        License.ReadKeys(ref activationKey, ref computerKey);

                        if (!string.IsNullOrEmpty(activationKey) || !string.IsNullOrEmpty(computerKey))
                        {
                            // Activates using the keys just read from the registry, then switches
                            // back to the file store before writing them, so the keys are copied
                            // from the registry into the file.
                            License.ActivateLicenseKeyEx(true, true, false, false, out var errorMessage);
                            License.StoreKeysTo = captureStoreWhere;
                            License.StoreActivationAndSubscriptionKeys(activationKey, computerKey);
                        }
                    }
                }
            }
            catch (Exception x)
            {
                // Exceptions are traced at level 1 with id 80 instead of propagating.
                WriteTraceLine(1, 80, ResourceStrings.GetMessage(342223), string.Format(ResourceStrings.GetMessage(342227), x.ToStringEx()));
            }
            finally
            {
                License.StoreKeysTo = captureStoreWhere;
            }
        }
        /// <summary>
        /// Applies proxy settings to License; a null proxyData changes nothing. The auto-detect
        /// branch needs a non-empty Server and stores the user name encrypted with encKey. The
        /// explicit proxy branch sets the port only when ServerProxyPort parses, so "8080" sets
        /// 8080 while "abc" leaves the port unchanged.
        /// </summary>
        public void SetupProxyServer(QlmLicenseLib.QlmProxyData proxyData, string encKey)
        {
            if (proxyData != null)
            {
                if (proxyData.GetAutoDetect())
                {
                    if (proxyData.Server != null && proxyData.Server.Length > 0)
                    {
                        License.SetProxyAutoDetect(proxyData.Server);
                        License.SetProxyPort(proxyData.Port);
                        License.SetProxyUser(QlmIdentityHelper.TripleDESCrypt.Encrypt(proxyData.User, encKey, EncodingFactory.GetEncoding()));
                    }
                }
            }
            if (proxyData != null && proxyData.GetProxy())
            {
                if (!string.IsNullOrEmpty(proxyData.ServerProxy))
                {
                    License.SetServerProxySetting(proxyData.ServerProxy);
                    int portNo = -1;
                    if (int.TryParse(proxyData.ServerProxyPort, out portNo))
                        License.SetServerProxyPort(portNo);
                }
            }
        }

        /// <summary>
        /// Uses this machine's identifier and also removes the install record.
        /// </summary>
        public bool DeactivateLicense(out string errorMessage)
        {
            string computerID = GetComputerID();
            return DeactivateLicense(computerID, true, out errorMessage);
        }

        /// <summary>
        /// ok starts true and turns false if the server reply fails to parse or the local release
        /// fails. Because &amp;= evaluates its right side regardless, the local release runs even
        /// after a parse failure. An exception appends its text to errorMessage without changing
        /// ok, so callers need to read errorMessage as well as the result.
        /// </summary>
        public bool DeactivateLicense(string computerID, bool removeInstallID, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool ok = true;
            string finalErrorMessage = string.Empty;
            try
            {
                // The server request result is written into finalErrorMessage, which ParseResults
                // then reads as the reply.
                License.HttpGet(finalErrorMessage,
                                this.ActivationKey,
                                computerID,
                                out finalErrorMessage);

                QlmLicenseLib.ILicenseInfo licenseInfo = LicenseInfoFactory.CreateLicenseInfo();
                string message = string.Empty;
                if (License.ParseResults(finalErrorMessage, ref licenseInfo, ref message))
                {
                    errorMessage = MessageBuilder.ConcatErrorMessages(errorMessage, message);
                }
                else
                {
                    ok = false;
                    errorMessage = MessageBuilder.ConcatErrorMessages(errorMessage, message);
                }
                // Calling ActivateLicenseKeyEx with false as its first argument releases the key
                // locally; its message is appended whether or not it succeeds.
                ok &= License.ActivateLicenseKeyEx(false, true, false, false, out message);
                errorMessage = MessageBuilder.ConcatErrorMessages(errorMessage, message);

                // Clears the stored last install ID before the optional removal below.
                WriteLastInstallID(string.Empty);

                if (removeInstallID)
                {
                    string analyticsMessage = string.Empty;
                    QlmLicenseLib.QlmAnalytics analytics = License.Analytics;
                    // The looked-up ID is also kept in the installId field; if removal fails, only
                    // its message is appended and ok is left as is.
                    installId = GetInstallID(analytics, ref analyticsMessage);
                    if (!analytics.RemoveInstall(installId, ref analyticsMessage))
                    {
                        errorMessage = MessageBuilder.ConcatErrorMessages(errorMessage, analyticsMessage);
                    }
                }
            }
            catch (Exception x)
            {
                errorMessage = MessageBuilder.ConcatErrorMessages(errorMessage, x.ToStringEx());
            }
            return ok;
        }
        /// <summary>
        /// Returns false for a null or empty key or when no customer record is returned; otherwise
        /// returns the consent flag from the customer record.
        /// </summary>
        public bool GetPrivacyPolicyConsent(string activationKey)
        {
            if (!string.IsNullOrEmpty(activationKey))
            {
                QlmLicenseLib.IQlmCustomerInfo customerInfo = License.CreateIQlmCustomerInfoObj(string.Empty,
                                                                                                activationKey);
                if (customerInfo != null)
                {
                    return customerInfo.PrivacyPolicyConsent;
                }
            }
            return false;
        }
        public string ConfigFile { get => configFilePath; }
        /// <summary>
        /// Filled by ValidateAndStoreKeys and read by DeactivateLicense as the key to send.
        /// </summary>
        public string ActivationKey { set => activationKeyValue = value; get => activationKeyValue; }
        /// <summary>
        /// Backed by FallbackKey, the computer key loaded alongside the activation key.
        /// </summary>
        public string ComputerKey { set => FallbackKey = value; get => FallbackKey; }
        public bool IsEvaluation { get => _evaluation; }
        public bool IsSubscription { get => IsTimeLimited; }
        public bool LicenseExpired { get => IsEvaluation2; }
        /// <summary>
        /// Returns -1 when License was never built instead of throwing.
        /// </summary>
        public int Duration
        {
            get
            {
                if (License != null)
                    return License.Duration;
                return -1;
            }
        }
        /// <summary>
        /// DateTime.MinValue stands for no license object.
        /// </summary>
        public DateTime ExpiryDate
        {
            get
            {
                if (License != null)
                    return License.ExpiryDate;
                return DateTime.MinValue;
            }
        }
        public int LicenseRemainingDays { get => DaysLeft; }
        /// <summary>
        /// When License is null the assignment is silently dropped; these setters have no getter.
        /// </summary>
        public bool LimitTerminalServerInstances { set { if (License != null) License.LimitTerminalServerInstances = value; } }
        public bool EvaluationPerUser { set { if (License != null) License.EvaluationPerUser = value; } }
        public bool IsFeatureEnabled(int featureID)
        {
            // False when License is null, so a missing license reads as every feature being off.
            return License != null && License.HasFeature(featureID);
        }
        /// <summary>
        /// Reports EKeyNotSet when License is null, the same as a license with no key.
        /// </summary>
        public QlmLicenseLib.ELicenseStatus LicenseStatus { get { return License != null ? License.LicenseStatus : QlmLicenseLib.ELicenseStatus.EKeyNotSet; } }
    }
}
