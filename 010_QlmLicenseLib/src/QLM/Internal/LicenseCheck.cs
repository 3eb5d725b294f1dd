/*
 * Wraps one configured QlmLicense, held in LicenseHandle, to load stored keys, validate, activate,
 * reactivate and release licenses, and to report this install to the analytics store. Construction
 * configures the handle, caches the computer ID and loads the stored keys into _activationKey and
 * _computerKey. The validation methods read those fields, sort the numeric LicenseStatus into
 * cases with LegalBitMask, and record the outcome in flags such as _isEvaluation, _licenseExpired
 * and _wrongProductVersion. Server validations leave their result in _serverErrorCode, which gates
 * the analytics methods. The portal, CAL and extension methods each build a separate short-lived
 * QlmLicense that copies the proxy settings from LicenseHandle, so the main handle's product
 * definition is not changed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.Win32;

using QlmLicenseLib;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        #region Constants...

        private const string constFileNameKey = "LicenseCheck";
        private const string constFileNameValue = "Quick License Manager";

        /// <summary>
        /// Severity levels passed as the first argument of DiagnosticLog.Write: LogLevelError for
        /// failures and LogLevelTrace for progress messages.
        /// </summary>
        private const int LogLevelError = 1;
        private const int LogLevelTrace = 4;
        /// <summary>
        /// Upper bound on the cached computer ID length; GetComputerID cuts any longer ID down to
        /// this many characters.
        /// </summary>
        private const int MaxComputerIdLength = 254;
        /// <summary>
        /// Cast to ECombinedLicenseBinding in GetComputerID and passed to GetDeviceSerialNumberEx
        /// to choose which device serial numbers make up the computer ID.
        /// </summary>
        private const int HardwareBindingFlags = 1021;

        /// <summary>
        /// This constant is used to retrieve the QLM major version.
        /// </summary>
        public const int QLM_TORBEREL_MAJOR_VERSION = 20;

        /// <summary>
        /// This constant is used to retrieve the QLM minor version.
        /// </summary>
        public const int QLM_TORBEREL_MINOR_VERSION = 0;

        private const int qlmMajorVersion = 20;
        private const int qlmMinorVersion = 0;
        private const int qlmManagerMajorVersion = 20;
        private const int qlmManagerMinorVersion = 0;
        private const string constQlmLicenseServerNode = "https://license-server.example/QlmLicenseServerNetCore/api/v1/QlmApi";
        private const string constQlmCustomerSiteNode = "https://license-server.example/TelbeDexmetcore";

        internal const int FlagOne = 1;
        internal const int FlagTwo = 2;
        internal const int FlagFour = 4;
        internal const int FlagEight = 8;
        internal const int FlagSixteen = 16;
        internal const int StatusOne = 1;
        internal const int StatusTwo = 2;
        internal const int StatusFour = 4;
        internal const int StatusEight = 8;
        internal const int StatusSixteen = 16;

        #endregion

        #region Fields...

        /// <summary>
        /// The main license object used by every non-portal method. It stays null only if the
        /// QlmLicense constructor throws inside InternalCtor, because that exception is swallowed;
        /// this is why many members check it for null before use.
        /// </summary>
        internal QlmLicense LicenseHandle;
        /// <summary>
        /// Key chosen by ValidateLicense(ref string): the computer key when one is set, otherwise
        /// the activation key. EffectiveLicenseKey exposes it.
        /// </summary>
        private string _licenseKey;
        private bool _isEvaluation;
        private bool _isSubscription;
        private bool _licenseExpired;
        private bool _wrongProductVersion;
        /// <summary>
        /// Reset to -1 at the start of every validation and set to LicenseHandle.DaysLeft only when
        /// a status-4 key validates without the expiry bit 64, so -1 means no day count is known.
        /// </summary>
        private int _daysRemaining;
        private bool _noLicenseKeyFound;
        /// <summary>
        /// Kept in a field so the timer object stays referenced for the lifetime of this instance;
        /// a System.Threading.Timer with no remaining reference can be garbage collected and would
        /// stop firing.
        /// </summary>
        private System.Threading.Timer _timer;
        /// <summary>
        /// Last error code reported by a server validation or reactivation. Any value other than
        /// No_Error makes AddLicense and AnalyticsUpdateLastAccessedDate return true at once
        /// without contacting analytics.
        /// </summary>
        private EServerErrorCode _serverErrorCode;
        private string _apiKey;

        private string _fileName = string.Empty;
        private string _activationKey = string.Empty;
        private string _computerKey = string.Empty;
        private string _customDataStoreAnalytics = string.Empty;
        /// <summary>
        /// Read by ValidateLicense(activationKey, computerKey, ...) to decide whether keys that
        /// pass validation are written back to the key store. ReactivateKey stores keys regardless
        /// of this flag.
        /// </summary>
        private bool _storeKeys = true;
        /// <summary>
        /// Keys that IsBlockedKey rejects. They are compared case-insensitively after a separator
        /// string is removed from the key under test.
        /// </summary>
        private string[] _blockedKeys = new string[]
        {
            StringResources.GetString(5059), StringResources.GetString(5014), StringResources.GetString(4919),
            StringResources.GetString(4791), StringResources.GetString(2719), StringResources.GetString(2686),
            StringResources.GetString(2583), StringResources.GetString(2605), StringResources.GetString(1528),
            StringResources.GetString(1424), StringResources.GetString(1448), StringResources.GetString(1344)
        };
        private string _qlmVersion = StringResources.GetString(1265);
        /// <summary>
        /// Repeat period of the revalidation timer in milliseconds: 86,400,000 ms = 24 × 60 × 60 ×
        /// 1000, one day.
        /// </summary>
        private int _timerInterval = 86400000;
        private string _licenseErrorMessage = string.Empty;
        /// <summary>
        /// Holds the result of the most recent server validation or reactivation; ReactivateKey
        /// reads the new computer key and server error from it.
        /// </summary>
        private ILicenseInfo _licenseInfo = new LicenseInfo();

        /// <summary>
        /// Static, so the computer ID is computed once per process and shared by all LicenseCheck
        /// instances; GetComputerID fills it on first use.
        /// </summary>
        private static string _computerID = string.Empty;
        /// <summary>
        /// Static cache for GetCustomLocation. Once set, every later call returns it and ignores
        /// the defaultLocation argument.
        /// </summary>
        private static string _customLocation = string.Empty;

        #endregion

        #region Constructors...

        /// <summary>
        /// This is the constructor of the LicenseCheck class.
        /// </summary>
        public LicenseCheck()
        {
            // Terminal server instance limiting and key storing are on; the 24-hour revalidation
            // timer is off.
            InternalCtor(true, true, false);
        }

        /// <summary>
        /// This is the constructor of the LicenseCheck class.
        /// </summary>
        /// <param name="limitTerminalServerInstances">Limits the number of instances of an application that can be 
        /// simultaneously executed on a Terminal Server.</param>
        /// <param name="storeKeys">Indicates whether to store activation and computer keys on the local machine.</param>
        public LicenseCheck(bool limitTerminalServerInstances, bool storeKeys)
        {
            InternalCtor(limitTerminalServerInstances, storeKeys, false);
        }

        /// <summary>
        /// This is the constructor of the LicenseCheck class.
        /// </summary>
        /// <param name="limitTerminalServerInstances">Limits the number of instances of an application that can be 
        /// simultaneously executed on a Terminal Server.</param>
        /// <param name="storeKeys">Indicates whether to store activation and computer keys on the local machine.</param>
        /// <param name="enableTimer">Indicates whether to enable a 24 hour timer event which revalidates the license.</param>
        public LicenseCheck(bool limitTerminalServerInstances, bool storeKeys, bool enableTimer)
        {
            InternalCtor(limitTerminalServerInstances, storeKeys, enableTimer);
        }

        #endregion

        #region Private Methods...

        /// <summary>
        /// Sets the application version string.
        /// </summary>
        /// <param name="val">The application version string.</param>
        public void SetApplicationVersion(string val)
        {
            // Passes the value straight to the handle. InternalCtor calls this with the hosting
            // assembly's version, so a later call from the application overrides that value.
            LicenseHandle.ApplicationVersion = val;
        }

        /// <summary>
        /// Retrieves the version of the hosting application.
        /// </summary>
        private string GetApplicationVersion()
        {
            // Finds the version of the hosting application. It tries the entry assembly first,
            // then the calling assembly, then the executing assembly, logs which one supplied the
            // version, and returns an empty string if none is found or any step throws.
            try
            {
                // GetEntryAssembly can return null, for example when the process was not started
                // from a managed executable, which is why the fallbacks below exist.
                Assembly assembly = Assembly.GetEntryAssembly();

                if (assembly == null)
                {
                    assembly = Assembly.GetCallingAssembly();
                    if (assembly == null)
                    {
                        assembly = Assembly.GetExecutingAssembly();
                        if (assembly != null)
                        {
                            DiagnosticLog.Write(LogLevelTrace, 105, StringResources.GetString(8494), StringResources.GetString(8411) + assembly.FullName);
                        }
                    }
                    else
                    {
                        DiagnosticLog.Write(LogLevelTrace, 100, StringResources.GetString(8494), StringResources.GetString(8430) + assembly.FullName);
                    }
                }
                else
                {
                    DiagnosticLog.Write(LogLevelTrace, 95, StringResources.GetString(8494), StringResources.GetString(8383) + assembly.FullName);
                }

                if (assembly != null)
                {
                    AssemblyName assemblyName = assembly.GetName();
                    DiagnosticLog.Write(LogLevelTrace, 110, StringResources.GetString(8494), StringResources.GetString(8270) + assemblyName.Version.ToString());
                    return assemblyName.Version.ToString();
                }
            }
            catch { }
            // Reached when no assembly was found or an exception was swallowed, so callers receive
            // an empty version string instead of an exception.
            return string.Empty;
        }

        /// <summary>
        /// Builds the computer ID on first call and returns the cached value after that. The ID
        /// joins the device serial numbers and the logged-in user name with a resource separator,
        /// then trims the result to MaxComputerIdLength. Because the cache is static, later changes
        /// to hardware or to the logged-in user are not reflected until the process restarts.
        /// </summary>
        public static string GetComputerID()
        {
            if (string.IsNullOrEmpty(_computerID))
            {
                string userDetails;
                string queryResult;
                QlmHardware hardware = new QlmHardware();
                string loggedUser = hardware.GetLoggedInUser(out userDetails);
                // queryResult only feeds the trace log below; the returned serial string is what
                // goes into the ID.
                string deviceSerialNumbers = hardware.GetDeviceSerialNumberEx((ECombinedLicenseBinding)HardwareBindingFlags, out queryResult);

                DiagnosticLog.Write(LogLevelTrace, 115, StringResources.GetString(23826), StringResources.GetString(23815) + queryResult);
                _computerID = deviceSerialNumbers + StringResources.GetString(24327) + loggedUser;
                // Example: a 300-character combined string is cut to its first 254 characters; a
                // 100-character one is kept whole.
                if (_computerID.Length > MaxComputerIdLength)
                {
                    _computerID = _computerID.Substring(0, MaxComputerIdLength);
                }
            }

            return _computerID;
        }

        /// <summary>
        /// Main initializer for the LicenseCheck object.
        /// </summary>
        private void InternalCtor(bool limitTerminalServerInstances, bool storeKeys, bool enableTimer)
        {
            // Every setup step runs inside one try. An exception in any step skips all later
            // steps, including LoadKeys, and leaves the instance partly configured without
            // reporting an error.
            try
            {
                string loggedUserDetails;
                string locationError;

                // The handle must exist first because every following line configures it.
                LicenseHandle = new QlmLicense(true);
                LicenseHandle.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                LicenseHandle.FavorMachineLevelLicenseKey = false;
                LicenseHandle.QlmVersion = _qlmVersion;
                LicenseHandle.DefineProduct(3, StringResources.GetString(18465), QLM_TORBEREL_MAJOR_VERSION, 0, StringResources.GetString(19350), StringResources.GetString(19288));
                new QlmHardware().GetLoggedInUser(out loggedUserDetails);

                // Fills the static computer ID cache, so later validation and release calls reuse
                // the same ID.
                _computerID = GetComputerID();

                LicenseHandle.PublicKey = StringResources.GetString(21599);
                LicenseHandle.ApplicationDataFile = StringResources.GetString(19306);
                LicenseHandle.UseRegistry = false;
                LicenseHandle.LimitTerminalServerInstances = limitTerminalServerInstances;
                LicenseHandle.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                LicenseHandle.CommunicationEncryptionKey = StringResources.GetString(16896);
                LicenseHandle.EncryptionKey = StringResources.GetString(21629);
                LicenseHandle.EncryptionAlgorithm = QlmEncryptionAlgorigthm.Aes;

                // The API key is held in a resource in encrypted form and decrypted here with a
                // key derived by CryptoUtils. It is also reused for every secondary QlmLicense
                // built by the portal and extension methods.
                _apiKey = CryptoUtils.Decrypt(StringResources.GetString(16946), CryptoUtils.DeriveKey(CryptoUtils.GetKeySeed()), Encoding.UTF8);

                LicenseHandle.EnableDebugLog = true;
                // Uses a data folder path from the registry when one is configured, otherwise the
                // resource default; see GetCustomLocation.
                LicenseHandle.DataFolder = GetCustomLocation(StringResources.GetString(17141), out locationError);
                LicenseHandle.ApiKey = _apiKey;
                LicenseHandle.EnableSoapExtension = true;
                LicenseHandle.EnableMultibyte = true;

                // When enabled, the first QlmTimerEvent fires 60 seconds (60 × 1000 ms) after
                // construction and then every _timerInterval milliseconds, on a thread-pool
                // thread.
                if (enableTimer)
                {
                    _timer = new System.Threading.Timer(QlmTimerEvent, this, 60 * 1000, _timerInterval);
                }
                else
                {
                    // Without our own timer, the handle's own TimerInterval is set to -1.
                    LicenseHandle.TimerInterval = -1;
                }

                LicenseHandle.ValidateOnServer = true;
                LicenseHandle.AutoUpdateInterval = 720;
                LicenseHandle.CheckSystemDate = false;
                LicenseHandle.MaxDaysOffline = -1;
                LicenseHandle.OfflineGracePeriod = 0;
                LicenseHandle.OfflinePeriodExceededAction = EOfflinePeriodExceededAction.ExitApp;
                LicenseHandle.ProductUrl = StringResources.GetString(31796);
                LicenseHandle.PurchaseUrl = StringResources.GetString(32189);
                // Must come after the handle exists; it stores the hosting application's version
                // on the handle.
                SetApplicationVersion(GetApplicationVersion());
                LicenseHandle.EnableLicenseFileDownload = true;
                LicenseHandle.LicenseFilePath = StringResources.GetString(31933);
                LicenseHandle.DefaultWebServiceUrl = StringResources.GetString(31815);

                // Set before LoadKeys so the flag is in place before any validation can read it.
                _storeKeys = storeKeys;

                // Fills _activationKey and _computerKey from storage, so ValidateLicenseAtStartup
                // and DeactivateLicense have keys without the caller supplying them.
                LoadKeys(ref _activationKey, ref _computerKey);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads the stored activation and computer keys. Keys found in the registry are moved to the configured key store.
        /// </summary>
        private void LoadKeys(ref string activationKey, ref string computerKey)
        {
            string deleteMessage;
            // The configured store location is saved because the registry fallback below changes
            // it temporarily; the finally block puts it back.
            EStoreKeysTo storeKeysTo = LicenseHandle.StoreKeysLocation;
            try
            {
                LicenseHandle.ReadKeys(ref activationKey, ref computerKey);
                // The registry is searched only when both keys are empty and the configured store
                // is the common data file, which is the location InternalCtor sets.
                if (string.IsNullOrEmpty(activationKey))
                {
                    if (string.IsNullOrEmpty(computerKey) && LicenseHandle.StoreKeysLocation == EStoreKeysTo.EFileCommonData)
                    {
                        LicenseHandle.StoreKeysLocation = EStoreKeysTo.ERegistry;
                        LicenseHandle.ReadKeys(ref activationKey, ref computerKey);

                        // When the registry had either key, the registry copy is deleted and the
                        // keys are written to the original store, so the next read finds them
                        // there and this fallback is not needed again.
                        if (!string.IsNullOrEmpty(activationKey) || !string.IsNullOrEmpty(computerKey))
                        {
                            LicenseHandle.DeleteKeysEx(true, true, false, false, out deleteMessage);
                            LicenseHandle.StoreKeysLocation = storeKeysTo;
                            LicenseHandle.StoreKeys(activationKey, computerKey);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticLog.Write(LogLevelError, 80, StringResources.GetString(31710), StringResources.GetString(31733) + ex.Message);
            }
            finally
            {
                // Runs even after an exception, so LicenseHandle never stays pointed at the
                // registry.
                LicenseHandle.StoreKeysLocation = storeKeysTo;
            }
        }

        /// <summary>
        /// Applies proxy settings, decrypting the proxy password with encKey. Unlike the ProxyData
        /// setter, it does not set UseProxy or UseProxyHost on the handle and does not clear
        /// earlier values when a setting is off. A null proxyData changes nothing.
        /// </summary>
        public void SetupProxyServer(QlmProxyData proxyData, string encKey)
        {
            if (proxyData != null)
            {
                if (proxyData.UseProxy)
                {
                    // Credentials are applied only when a user name is present; domain and
                    // password are taken with it.
                    if (proxyData.User != null && proxyData.User.Length > 0)
                    {
                        LicenseHandle.ProxyUser = proxyData.User;
                        LicenseHandle.ProxyDomain = proxyData.Domain;
                        LicenseHandle.ProxyPassword = CryptoUtils.Decrypt(proxyData.Password, encKey, Encoding.UTF8);
                    }
                }

                if (proxyData.UseProxyHost)
                {
                    if (!string.IsNullOrEmpty(proxyData.Host))
                    {
                        LicenseHandle.ProxyHost = proxyData.Host;
                        // The port is applied only when it parses as an integer. For "8080"
                        // ProxyPort becomes 8080; for "" or "abc" the previous port is kept.
                        int port = -1;
                        if (int.TryParse(proxyData.Port, out port))
                        {
                            LicenseHandle.ProxyPort = port;
                        }
                    }
                }
            }
        }

        #endregion

        #region Public Methods...

        /// <summary>
        /// Deactivates the license key. This method requires an Internet connection.
        /// </summary>
        /// <param name="errorMessage">Output error message if license deactivation failed.</param>
        /// <returns>True if the license key has been deactivated.</returns>
        public bool DeactivateLicense(out string errorMessage)
        {
            // Deactivates on this machine using the cached computer ID and also removes the
            // install from analytics.
            string computerID = GetComputerID();
            return DeactivateLicense(computerID, true, out errorMessage);
        }

        /// <summary>
        /// Deactivates the license key. This method requires an Internet connection.
        /// </summary>
        /// <param name="computerID">Unique computer ID.</param>
        /// <param name="removeInstallID">Indicates whether to remove the install from the analytics data.</param>
        /// <param name="errorMessage">Output error message if license deactivation failed.</param>
        /// <returns>True if the license key has been deactivated.</returns>
        public bool DeactivateLicense(string computerID, bool removeInstallID, out string errorMessage)
        {
            // Messages from the server result, the key deletion and the analytics removal are
            // concatenated into errorMessage in that order, with no separator.
            errorMessage = string.Empty;
            bool internalReturnStatus = true;
            string response = string.Empty;
            try
            {
                // Releases the current ActivationKey on the server; the response is parsed below
                // to decide success.
                LicenseHandle.ReleaseLicense(string.Empty, ActivationKey, computerID, out response);

                ILicenseInfo licenseInfo = new LicenseInfo();
                string message = string.Empty;
                if (LicenseHandle.ParseResults(response, ref licenseInfo, ref message))
                {
                    errorMessage = errorMessage + message;
                    internalReturnStatus = true;
                }
                else
                {
                    errorMessage = errorMessage + message;
                    internalReturnStatus = false;
                }

                // The overall result is true only if both the server release and the local key
                // deletion succeed. Example: server success but deletion returns false gives true
                // & false = false.
                internalReturnStatus &= LicenseHandle.DeleteKeysEx(false, true, false, false, out message);
                errorMessage = errorMessage + message;

                // The cleared computer key means a later ValidateLicense falls back to the
                // activation key.
                ComputerKey = string.Empty;

                // Looks up the install ID (decrypting it or reading the registry fallback) before
                // asking analytics to remove that install; a failed removal only adds to the
                // message and does not change the return value.
                if (removeInstallID)
                {
                    string licenseErrorMessage = string.Empty;
                    QlmAnalytics analytics = LicenseHandle.Analytics;
                    _customDataStoreAnalytics = GetCustomAnalyticsDataValue(analytics, out licenseErrorMessage);

                    if (!analytics.RemoveInstallEx(_customDataStoreAnalytics, out licenseErrorMessage))
                    {
                        errorMessage = errorMessage + licenseErrorMessage;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception message is appended to whatever messages were already collected.
                errorMessage = errorMessage + ex.Message;
            }
            return internalReturnStatus;
        }

        /// <summary>
        /// Retrieves the privacy policy consent of a license.
        /// </summary>
        /// <param name="activationKey">License key used to retrieve the consent.</param>
        /// <returns>True if the customer consented to the privacy policy.</returns>
        public bool GetPrivacyPolicyConsent(string activationKey)
        {
            // Queries the customer record for the key; an empty key or no customer record gives
            // false.
            if (!string.IsNullOrEmpty(activationKey))
            {
                IQlmCustomerInfo customerInfo = LicenseHandle.GetCustomerInfo(string.Empty, activationKey);
                if (customerInfo != null)
                {
                    return customerInfo.PrivacyPolicyConsent;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the Config File of the application.
        /// </summary>
        public string ConfigFile
        {
            get
            {
                return _fileName;
            }
        }

        /// <summary>
        /// Sets the activation key used by ValidateLicense.
        /// </summary>
        public string ActivationKey
        {
            get
            {
                // Read by DeactivateLicense, ReactivateKey and VerifyLicenseFile.
                // ValidateLicenseAtStartup overwrites the backing field whenever a non-empty key
                // is found in storage.
                return _activationKey;
            }
            set
            {
                _activationKey = value;
            }
        }

        /// <summary>
        /// Sets the computer key used by ValidateLicense.
        /// </summary>
        public string ComputerKey
        {
            get
            {
                // ValidateLicense prefers this key over the activation key when it is not empty;
                // DeactivateLicense clears it.
                return _computerKey;
            }
            set
            {
                _computerKey = value;
            }
        }

        /// <summary>
        /// Indicates whether the license is a trial (or evaluation) license.
        /// </summary>
        public bool IsEvaluation
        {
            get
            {
                // Set only by the validation methods, so it reflects the most recent validation;
                // each validation first resets it to false.
                return _isEvaluation;
            }
        }

        /// <summary>
        /// Indicates whether the license is a subscription license.
        /// </summary>
        public bool IsSubscription
        {
            get
            {
                return _isSubscription;
            }
        }

        /// <summary>
        /// Indicates whether the license has expired.
        /// </summary>
        public bool LicenseExpired
        {
            get
            {
                // True after a validation found status bit 4 together with the expiry bit 64.
                return _licenseExpired;
            }
        }

        /// <summary>
        /// Indicates the license duration in days.
        /// </summary>
        public int Duration
        {
            get
            {
                // Returns -1 when the handle could not be created; otherwise whatever the handle
                // reports.
                if (LicenseHandle != null)
                {
                    return LicenseHandle.Duration;
                }
                return -1;
            }
        }

        /// <summary>
        /// Indicates the license expiry date. 
        /// </summary>
        public DateTime ExpiryDate
        {
            get
            {
                if (LicenseHandle != null)
                {
                    return LicenseHandle.ExpiryDate;
                }
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Indicates the remaining days of the license.
        /// </summary>
        public int LicenseRemainingDays
        {
            get
            {
                // -1 unless the last validation accepted a status-4 key that had not expired.
                return _daysRemaining;
            }
        }

        /// <summary>
        /// Limits the number of instances of an application that can be simultaneously executed on a Terminal Server. 
        /// </summary>
        public bool LimitTerminalServerInstances
        {
            set
            {
                // Write-only; forwards to the handle when it exists and is ignored otherwise.
                if (LicenseHandle != null)
                {
                    LicenseHandle.LimitTerminalServerInstances = value;
                }
            }
        }

        /// <summary>
        /// Controls whether the trial license is maintained separately for each user.
        /// </summary>
        public bool EvaluationPerUser
        {
            set
            {
                if (LicenseHandle != null)
                {
                    LicenseHandle.EvaluationPerUser = value;
                }
            }
        }

        /// <summary>
        /// Checks if a feature of the license is enabled.
        /// </summary>
        /// <param name="featureID">Feature ID to check.</param>
        /// <returns>True if the feature is enabled, else false.</returns>
        public bool IsFeatureEnabled(int featureID)
        {
            // A missing handle counts as the feature being disabled.
            return LicenseHandle != null && LicenseHandle.IsFeatureEnabled(featureID);
        }

        /// <summary>
        /// License Key Status.
        /// </summary>
        public ELicenseStatus LicenseStatus
        {
            get
            {
                // EKeyNotSet when the handle could not be created.
                if (LicenseHandle != null)
                    return LicenseHandle.LicenseStatus;
                return ELicenseStatus.EKeyNotSet;
            }
        }

        /// <summary>
        /// Retrieves the latest product version. 
        /// </summary>
        public string GetLatestVersion(string webServiceUrl, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            // The out values are set to empty first, so they hold defined values when the handle
            // is null.
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            if (LicenseHandle != null)
                return LicenseHandle.GetLatestVersion(webServiceUrl, productID, majorVersion, minorVersion, out downloadUrl, out notes, out response);
            return string.Empty;
        }

        /// <summary>
        /// Retrieves the latest eligible product version for an activation key. 
        /// </summary>
        public string GetLatestEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            if (LicenseHandle != null)
                return LicenseHandle.GetLatestEligibleVersion(webServiceUrl, activationKey, computerKey, productID, majorVersion, minorVersion, out downloadUrl, out notes, out response);
            return string.Empty;
        }

        /// <summary>
        /// Retrieves the product version the activation key is eligible for.
        /// </summary>
        public string GetEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string latestVersion, out string downloadUrl, out string notes, out string response)
        {
            latestVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            if (LicenseHandle != null)
            {
                // The handle's return value is not used; the method returns the latestVersion out
                // value instead, or empty when the handle is null.
                LicenseHandle.GetEligibleVersion(webServiceUrl, activationKey, computerKey, productID, majorVersion, minorVersion, out latestVersion, out downloadUrl, out notes, out response);
                return latestVersion;
            }
            return string.Empty;
        }

        /// <summary>
        /// Retrieves license information of a license key.
        /// </summary>
        public ILicenseInfo GetLicenseInfo(string webServiceUrl, string activationKey, out string response)
        {
            ILicenseInfo li = null;
            response = string.Empty;

            if (LicenseHandle != null)
            {
                string errorMessage;
                // The error message from the service is dropped; callers get null when the handle
                // is missing and otherwise whatever object the handle returns, along with the raw
                // response.
                li = LicenseHandle.GetLicenseInfoFromWS(webServiceUrl, activationKey, false, out errorMessage, out response);
            }
            return li;
        }

        /// <summary>
        /// Sets the proxy server to be used when connecting to the server.
        /// </summary>
        public QlmProxyData ProxyData
        {
            set
            {
                // Requires a non-null value. Proxy credentials are copied as given, without
                // decryption, and are cleared to empty strings whenever proxy use is off or no
                // user name is supplied.
                LicenseHandle.UseProxy = value.UseProxy;
                if (value.UseProxy && !string.IsNullOrEmpty(value.User))
                {
                    LicenseHandle.ProxyDomain = value.Domain;
                    LicenseHandle.ProxyUser = value.User;
                    LicenseHandle.ProxyPassword = value.Password;
                }
                else
                {
                    LicenseHandle.ProxyDomain = string.Empty;
                    LicenseHandle.ProxyUser = string.Empty;
                    LicenseHandle.ProxyPassword = string.Empty;
                }

                LicenseHandle.UseProxyHost = value.UseProxyHost;
                // The host is set only when host use is on and a host is given; the port is
                // applied only if it parses, as in SetupProxyServer.
                if (value.UseProxyHost && !string.IsNullOrEmpty(value.Host))
                {
                    LicenseHandle.ProxyHost = value.Host;
                    int port = -1;
                    if (int.TryParse(value.Port, out port))
                    {
                        LicenseHandle.ProxyPort = port;
                    }
                }
                else
                {
                    // Only the host is cleared here; ProxyPort keeps its previous value.
                    LicenseHandle.ProxyHost = string.Empty;
                }
            }
        }

        public string ProxyUser
        {
            set
            {
                if (LicenseHandle != null)
                    LicenseHandle.ProxyUser = value;
            }
        }

        public string ProxyPassword
        {
            set
            {
                if (LicenseHandle != null)
                    LicenseHandle.ProxyPassword = value;
            }
        }

        public string ProxyDomain
        {
            set
            {
                LicenseHandle.ProxyDomain = value;
            }
        }

        public bool UseProxy
        {
            set
            {
                if (LicenseHandle != null)
                    LicenseHandle.UseProxy = value;
            }
        }

        public bool UseProxyHost
        {
            set
            {
                if (LicenseHandle != null)
                    LicenseHandle.UseProxyHost = value;
            }
        }

        public string ProxyHost
        {
            set
            {
                if (LicenseHandle != null)
                    LicenseHandle.ProxyHost = value;
            }
        }

        public int ProxyPort
        {
            set
            {
                if (LicenseHandle != null)
                    LicenseHandle.ProxyPort = value;
            }
        }

        public string AdminEncryptionKey
        {
            set
            {
                if (LicenseHandle != null)
                    LicenseHandle.AdminEncryptionKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the default web service url.
        /// </summary>
        public string DefaultWebServiceUrl
        {
            get
            {
                if (LicenseHandle != null)
                    return LicenseHandle.DefaultWebServiceUrl;
                return string.Empty;
            }
            set
            {
                if (LicenseHandle != null)
                    LicenseHandle.DefaultWebServiceUrl = value;
            }
        }

        /// <summary>
        /// Retrieves the dashboard license information, including key details and computers.
        /// </summary>
        public IDashboardLicenseInfo GetDashboardLicenseInfo(string webServiceUrl, string activationKey, string computerKey, string computerID)
        {
            IDashboardLicenseInfo licenseInfo = null;
            if (LicenseHandle != null)
            {
                // Returns null when the handle is missing; otherwise the dashboard data from the
                // service for the given keys and computer ID.
                licenseInfo = LicenseHandle.GetDashboardLicenseInfoFromWS(webServiceUrl, activationKey, computerKey, computerID);
            }
            return licenseInfo;
        }

        /// <summary>
        /// Retrieves information about the license server.
        /// </summary>
        /// <returns>True if information was retrieved.</returns>
        public bool GetServerInfoEx(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate, out string serverLicenseKey, out string portalLicenseKey, out string webServiceVersion, out string portalLicenseKeys)
        {
            qlmVersion = string.Empty;
            productVersion = string.Empty;
            productLastUpdate = DateTime.MinValue;
            affiliatesLastUpdate = DateTime.MinValue;
            serverLicenseKey = string.Empty;
            portalLicenseKey = string.Empty;
            webServiceVersion = string.Empty;
            portalLicenseKeys = string.Empty;

            // Every out value is defaulted first, so when the handle is null the method returns
            // false with empty strings and DateTime.MinValue dates.
            return LicenseHandle != null
                && LicenseHandle.GetServerInfoEx(webServiceUrl, out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate, out serverLicenseKey, out portalLicenseKey, out webServiceVersion, out portalLicenseKeys);
        }

        /// <summary>
        /// Validates the license. If the stored key is invalid, the key is released, reactivated and the license files are migrated.
        /// </summary>
        /// <param name="needsActivation">Returns true if the license needs activation.</param>
        /// <param name="strMsg">Returns error string.</param>
        /// <returns>True if the license is valid.</returns>
        public bool ValidateQlmLicense(ref bool needsActivation, ref string strMsg)
        {
            // Runs the normal startup validation with the cached computer ID and user-defined
            // binding. Only when that fails with status EKeyInvalid does it try to recover a key
            // that was stored under the unencrypted settings: it releases that key, deletes it
            // locally, reactivates with the saved settings, and copies license files into the
            // release folder.
            needsActivation = false;
            strMsg = string.Empty;

            bool validated = ValidateLicenseAtStartup(GetComputerID(), ELicenseBinding.UserDefined, ref needsActivation, ref strMsg);

            if (!validated && LicenseHandle.LicenseStatus == ELicenseStatus.EKeyInvalid)
            {
                // The four settings are saved because keys are read below with server validation
                // and encryption off; both branches restore them before anything else uses the
                // handle.
                bool validateOnServer = LicenseHandle.ValidateOnServer;
                string communicationKey = LicenseHandle.CommunicationEncryptionKey;
                string encryptionKey = LicenseHandle.EncryptionKey;
                QlmEncryptionAlgorigthm encryptionAlgorithm = LicenseHandle.EncryptionAlgorithm;

                LicenseHandle.ValidateOnServer = false;
                LicenseHandle.CommunicationEncryptionKey = string.Empty;
                LicenseHandle.EncryptionKey = string.Empty;
                LicenseHandle.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;

                string verifyLicenseKey = string.Empty;
                string compKey = string.Empty;
                // With encryption cleared, ReadKeys reads the store using the unencrypted
                // settings.
                LicenseHandle.ReadKeys(ref verifyLicenseKey, ref compKey);

                if (!string.IsNullOrEmpty(verifyLicenseKey))
                {
                    string deactivationMessage;
                    // DeactivateLicense releases ActivationKey, so the recovered key must be
                    // assigned first.
                    ActivationKey = verifyLicenseKey;
                    // Releases against Environment.MachineName, not the cached computer ID, and
                    // with removeInstallID false so the analytics install is kept. The stored keys
                    // are deleted only if the release succeeded.
                    if (DeactivateLicense(Environment.MachineName, false, out deactivationMessage))
                    {
                        LicenseHandle.DeleteKeys();
                    }

                    LicenseHandle.ValidateOnServer = validateOnServer;
                    LicenseHandle.CommunicationEncryptionKey = communicationKey;
                    LicenseHandle.EncryptionKey = encryptionKey;
                    LicenseHandle.EncryptionAlgorithm = encryptionAlgorithm;

                    // Reactivation uses the cached computer ID; its message replaces strMsg and
                    // its result becomes the return value.
                    validated = ReactivateKey(GetComputerID(), out strMsg);

                    if (validated)
                    {
                        // Files are copied from the CommonApplicationData subfolder named after
                        // the company into the product subfolder's release folder; the target
                        // names start with the product name.
                        string commonDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                        string sourceFolder = Path.Combine(commonDataFolder, LicenseHandle.CompanyName);
                        string targetFolder = Path.Combine(commonDataFolder, LicenseHandle.ProductName);
                        targetFolder = Path.Combine(targetFolder, LicenseFolders.GetReleaseFolderName());

                        // The first two copies pass encrypt = true, so their content is encrypted
                        // after copying; the other four are copied as they are.
                        CopyLicenseFile(sourceFolder, targetFolder, StringResources.GetString(31244), LicenseHandle.ProductName + StringResources.GetString(30170), true);
                        CopyLicenseFile(sourceFolder, targetFolder, StringResources.GetString(30200), LicenseHandle.ProductName + StringResources.GetString(30180), true);
                        CopyLicenseFile(sourceFolder, targetFolder, StringResources.GetString(30084), LicenseHandle.ProductName + StringResources.GetString(30124), false);
                        CopyLicenseFile(sourceFolder, targetFolder, StringResources.GetString(30175), LicenseHandle.ProductName + StringResources.GetString(30148), false);
                        CopyLicenseFile(sourceFolder, targetFolder, StringResources.GetString(30104), LicenseHandle.ProductName + StringResources.GetString(30080), false);
                        CopyLicenseFile(sourceFolder, targetFolder, StringResources.GetString(31491), LicenseHandle.ProductName + StringResources.GetString(31527), false);
                    }
                }
                else
                {
                    // No recovered key: the settings are restored and the method returns the
                    // failed first result.
                    LicenseHandle.ValidateOnServer = validateOnServer;
                    LicenseHandle.CommunicationEncryptionKey = communicationKey;
                    LicenseHandle.EncryptionKey = encryptionKey;
                    LicenseHandle.EncryptionAlgorithm = encryptionAlgorithm;
                }
            }
            return validated;
        }

        /// <summary>
        /// Copies one license file when the source exists and optionally encrypts the copy in place
        /// with a key taken from the license handle. File.Copy without overwrite throws when the
        /// target already exists or the target folder is missing; the catch swallows that, so an
        /// existing target file is left unchanged.
        /// </summary>
        private void CopyLicenseFile(string sourceFolder, string targetFolder, string sourceName, string targetName, bool encrypt)
        {
            string targetFile = Path.Combine(targetFolder, targetName);
            string sourceFile = Path.Combine(sourceFolder, sourceName);
            try
            {
                if (File.Exists(sourceFile))
                {
                    File.Copy(sourceFile, targetFile);
                    if (encrypt)
                    {
                        // Encryption reads the copied file, encrypts its whole text, and writes it
                        // back over the copy, so the source file stays as it was.
                        string content = File.ReadAllText(targetFile);
                        string encryptedContent = ValueEncryptor.Encrypt(KeyProvider.GetProvider(LicenseHandle), content, ComputerKeyProvider.GetKey(KeyProvider.GetProvider(LicenseHandle)), Encoding.UTF8);
                        File.WriteAllText(targetFile, encryptedContent);
                    }
                }
            }
            catch
            {
            }
        }

        #region Activation related functions...

        /// <summary>
        /// Validates the license using the stored keys.
        /// </summary>
        /// <param name="computerID">Computer ID to validate</param>
        /// <param name="licenseBinding">User defined or hardware based license binding</param>
        /// <param name="needsActivation">Returns true if the license needs activation</param>
        /// <param name="returnMsg">Returns error string.</param>
        /// <returns>True if license is valid</returns>
        public bool ValidateLicenseAtStartup(string computerID, ELicenseBinding licenseBinding, ref bool needsActivation, ref string returnMsg)
        {
            // All result flags and the day count are reset first, so they describe only this
            // validation.
            returnMsg = string.Empty;
            needsActivation = false;
            _isEvaluation = false;
            _isSubscription = false;
            _licenseExpired = false;
            _wrongProductVersion = false;
            _noLicenseKeyFound = false;
            _daysRemaining = -1;

            string verifyLicenseKey = string.Empty;
            string verifyComputerKey = string.Empty;
            bool requiresUpdate = false;

            // Stored keys override the in-memory keys only when they are not empty, so keys set
            // through ActivationKey or ComputerKey survive when storage has none.
            LoadKeys(ref verifyLicenseKey, ref verifyComputerKey);
            DiagnosticLog.Write(LogLevelTrace, 30, StringResources.GetString(29810), string.Format(StringResources.GetString(29720), verifyLicenseKey, verifyComputerKey));

            if (!string.IsNullOrEmpty(verifyLicenseKey))
            {
                _activationKey = verifyLicenseKey;
            }
            if (!string.IsNullOrEmpty(verifyComputerKey))
            {
                _computerKey = verifyComputerKey;
            }

            if (string.IsNullOrEmpty(_activationKey) && string.IsNullOrEmpty(_computerKey))
            {
                _activationKey = string.Empty;
            }

            // With no activation key the method stops early, sets NoLicenseKeyFound, and returns
            // the no-key message without calling the validator, even when a computer key is set.
            if (string.IsNullOrEmpty(_activationKey))
            {
                returnMsg = LicenseMessages.GetNoLicenseKeyMessage();
                NoLicenseKeyFound = true;
                return false;
            }

            DiagnosticLog.Write(LogLevelTrace, 35, StringResources.GetString(29810), string.Format(StringResources.GetString(29753), _activationKey, _computerKey));

            // Local validation sets _wrongProductVersion, _licenseExpired, _isEvaluation and
            // _daysRemaining, which the checks below read.
            bool validated = ValidateLicense(_activationKey, _computerKey, ref computerID, licenseBinding, ref needsActivation, ref returnMsg);

            // The server check runs only after local success. It writes _licenseInfo,
            // _serverErrorCode and _licenseErrorMessage, and the analytics methods read
            // _serverErrorCode afterwards.
            if (validated && LicenseHandle.ValidateOnServer)
            {
                _licenseInfo = new LicenseInfo();
                if (!LicenseHandle.ValidateLicenseWS(string.Empty, _activationKey, _computerKey, computerID, Environment.MachineName, false, out _licenseInfo, out _serverErrorCode, out _licenseErrorMessage))
                {
                    // A computer key mismatch on the server is repaired by reactivating the key;
                    // success returns true immediately and skips the checks below, including the
                    // license file check.
                    if (_serverErrorCode == EServerErrorCode.License_ComputerKeyMismatch)
                    {
                        if (ReactivateKey(computerID, out returnMsg))
                        {
                            return true;
                        }
                    }
                    returnMsg = _licenseErrorMessage;
                    return false;
                }

                if (_serverErrorCode == EServerErrorCode.No_Error)
                {
                    // An update is required unless the server reports an activation date, a
                    // computer name, and MaxDaysOffline of -1. Example: ActivationDate set,
                    // ComputerName "PC1", MaxDaysOffline -1 gives false; an empty ComputerName
                    // gives true.
                    requiresUpdate = !(_licenseInfo.ActivationDate != DateTime.MinValue
                        && !string.IsNullOrEmpty(_licenseInfo.ComputerName)
                        && _licenseInfo.MaxDaysOffline == -1);
                }
            }

            // A key for another release, an expired key, or an out-of-date server record leads
            // either to needing activation or to a reactivation that replaces the result.
            if (_wrongProductVersion || LicenseExpired || requiresUpdate)
            {
                // When a computer key exists and the handle says reactivation is required, the
                // caller must activate again; the stored key is not reactivated automatically.
                if (!string.IsNullOrEmpty(_computerKey) && LicenseHandle.RequiresReactivation(_activationKey))
                {
                    validated = false;
                    needsActivation = true;
                }
                else if (LicenseHandle.ValidateOnServer)
                {
                    validated = ReactivateKey(computerID, out returnMsg);
                }
            }

            // The license file is checked only after every other check passed and only when the
            // handle uses a license file; its result replaces the overall result.
            if (validated && LicenseHandle.UseLicenseFile)
            {
                validated = VerifyLicenseFile(computerID, out returnMsg);
            }
            return validated;
        }

        /// <summary>
        /// Verifies the license file.
        /// </summary>
        /// <param name="computerID">Computer ID</param>
        /// <param name="errorMessage">Returns error message if returned false</param>
        /// <returns>True if license file is valid</returns>
        protected virtual bool VerifyLicenseFile(string computerID, out string errorMessage)
        {
            // Valid only when the handle returns license info without an Error status. When it
            // returns null, errorMessage keeps the message from ReadLicenseFile.
            bool ok = false;
            errorMessage = string.Empty;

            ILicenseInfo li = LicenseHandle.ReadLicenseFile(ActivationKey, ComputerKey, computerID, out errorMessage);
            if (li != null)
            {
                if (li.ReturnStatus == ReturnStatus.Error)
                {
                    errorMessage = li.ErrorMessage;
                }
                else
                {
                    ok = true;
                }
            }
            return ok;
        }

        /// <summary>
        /// Pings the license server.
        /// </summary>
        /// <param name="timeout">Timeout in milliseconds</param>
        /// <param name="response">Server response</param>
        /// <param name="serverDate">Server Date/Time</param>
        /// <returns>True if connection to server established</returns>
        public bool Ping(int timeout, out string response, out DateTime serverDate)
        {
            serverDate = DateTime.MinValue;
            response = string.Empty;
            // The timeout is stored on the handle and stays in effect for later server calls as
            // well.
            LicenseHandle.LicenseServerTimeout = timeout;

            return LicenseHandle.Ping(string.Empty, out response, out serverDate);
        }

        /// <summary>
        /// Reactivates the license key on the server and stores the new computer key.
        /// </summary>
        /// <param name="computerID">The unique computer ID.</param>
        /// <param name="returnMsg">Returns error string.</param>
        /// <returns>True if key reactivated.</returns>
        public bool ReactivateKey(string computerID, out string returnMsg)
        {
            DateTime serverDate;
            string response;
            bool returnVal = false;
            string computerKey = string.Empty;

            returnMsg = string.Empty;
            response = string.Empty;
            // A failed ping stops the reactivation before any server change, with an empty
            // returnMsg.
            if (!LicenseHandle.Ping(string.Empty, out response, out serverDate))
            {
                return false;
            }

            response = string.Empty;
            // Reactivates the current ActivationKey against the default web service URL for the
            // given computer ID.
            LicenseHandle.ReactivateLicense(LicenseHandle.DefaultWebServiceUrl, ActivationKey, computerID, out response);
            _licenseInfo = new LicenseInfo();
            string message = string.Empty;

            // The server's error code and message are recorded whenever the response parses; the
            // message falls back to ReturnMessage when ErrorMessage is empty.
            if (LicenseHandle.ParseResults(response, ref _licenseInfo, ref message))
            {
                computerKey = _licenseInfo.ComputerKey;
                _serverErrorCode = _licenseInfo.ErrorCode;
                _licenseErrorMessage = string.IsNullOrEmpty(_licenseInfo.ErrorMessage) ? _licenseInfo.ReturnMessage : _licenseInfo.ErrorMessage;

                bool needsActivation = false;
                // The new computer key is validated locally against _activationKey before anything
                // is stored, using user-defined binding.
                returnVal = ValidateLicense(_activationKey, computerKey, ref computerID, ELicenseBinding.UserDefined, ref needsActivation, ref returnMsg);

                if (returnVal)
                {
                    // Stored only after local validation succeeds, so a bad server key never
                    // replaces the stored keys; this happens even when _storeKeys is false.
                    LicenseHandle.StoreKeys(_activationKey, computerKey);
                    _computerKey = computerKey;
                }
            }

            return returnVal;
        }

        /// <summary>
        /// Runs one validation and returns the handle's status as an int. User-defined binding
        /// validates against the given computer ID; any other binding validates by hardware and
        /// writes the ID the handle computed back through the ref parameter.
        /// </summary>
        private int ValidateLicenseCore(string licenseKey, ref string computerID, ELicenseBinding licenseBinding, out string errorMessage)
        {
            errorMessage = string.Empty;
            if (licenseBinding == ELicenseBinding.UserDefined)
            {
                errorMessage = LicenseHandle.ValidateLicenseEx(licenseKey, computerID);
            }
            else
            {
                errorMessage = LicenseHandle.ValidateLicenseEx3(licenseKey, licenseBinding, false, false);
                computerID = LicenseHandle.GetComputerID(licenseBinding);
            }
            return (int)LicenseHandle.LicenseStatus;
        }

        /// <summary>
        /// Validates the license key and, if the key belongs to an older release, retries with the public keys of previous releases.
        /// </summary>
        private int ValidateLicenseWithReleaseKeys(string licenseKey, ref string computerID, ELicenseBinding licenseBinding, out string errorMessage)
        {
            // Validates with the current public key and, when the status has bit 8 and previous
            // public keys are configured, retries with each earlier key. A key that passes under
            // an earlier public key is reported as status 32, which ValidateLicense turns into
            // _wrongProductVersion.
            errorMessage = string.Empty;
            int status = ValidateLicenseCore(licenseKey, ref computerID, licenseBinding, out errorMessage);

            if (LegalBitMask(status, 8) && !string.IsNullOrEmpty(LicenseHandle.PreviousPublicKeys))
            {
                // PreviousPublicKeys is a semicolon-separated list; empty entries are dropped, so
                // "k1;;k2" gives two keys.
                string[] publicKeys = LicenseHandle.PreviousPublicKeys.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                // The current public key is saved because the loop replaces it; it is restored
                // after the loop even if a retry throws.
                string originalPublicKey = LicenseHandle.PublicKey;
                try
                {
                    foreach (string publicKey in publicKeys)
                    {
                        LicenseHandle.PublicKey = publicKey;
                        ValidateLicenseCore(licenseKey, ref computerID, licenseBinding, out errorMessage);
                        status = (int)LicenseHandle.LicenseStatus;

                        // A retry counts as a match when none of the failure bits 8, 16, 256 or
                        // 128 match. Example: a retry status of 4 gives 32 and the loop stops;
                        // when no retry matches, the last retry's status is returned.
                        if (!LegalBitMask(status, 8)
                            && !LegalBitMask(status, 16)
                            && !LegalBitMask(status, 256)
                            && !LegalBitMask(status, 128))
                        {
                            status = 32;
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }
                LicenseHandle.PublicKey = originalPublicKey;
            }
            return status;
        }

        /// <summary>
        /// Validates the license.
        /// </summary>
        /// <param name="activationKey">Activation Key</param>
        /// <param name="computerKey">Computer Key</param>
        /// <param name="computerID">Computer ID to validate</param>
        /// <param name="licenseBinding">User defined or hardware based license binding</param>
        /// <param name="needsActivation">Returns true if the license needs activation</param>
        /// <param name="returnMsg">Returns error string.</param>
        /// <returns>True if license is valid</returns>
        public virtual bool ValidateLicense(string activationKey, string computerKey, ref string computerID, ELicenseBinding licenseBinding, ref bool needsActivation, ref string returnMsg)
        {
            bool returnVal = false;

            needsActivation = false;
            _isEvaluation = false;
            _isSubscription = false;
            _licenseExpired = false;
            _daysRemaining = -1;
            _wrongProductVersion = false;

            // The computer key is validated when present; otherwise the activation key. With both
            // empty the method returns false and leaves returnMsg unchanged.
            string licenseKey = computerKey;
            if (string.IsNullOrEmpty(licenseKey))
            {
                licenseKey = activationKey;
                if (string.IsNullOrEmpty(licenseKey))
                {
                    return false;
                }
            }

            // Blocked keys are rejected before any validation, with a resource message.
            if (IsBlockedKey(activationKey, computerKey))
            {
                returnMsg = StringResources.GetString(30295);
                return false;
            }

            int status = ValidateLicenseWithReleaseKeys(licenseKey, ref computerID, licenseBinding, out returnMsg);
            DiagnosticLog.Write(LogLevelTrace, 40, StringResources.GetString(30317), string.Format(StringResources.GetString(30234), new object[] { licenseKey, computerID, status, returnMsg }));

            // The first matching case wins, so the failure bits are tested before the success
            // bits. Example: status 4 | 64 skips this and the 32 test and lands in the bit-4 case
            // as an expired key.
            if (LegalBitMask(status, 8) || LegalBitMask(status, 16) || LegalBitMask(status, 256) || LegalBitMask(status, 128))
            {
                returnVal = false;
            }
            else if (LegalBitMask(status, 32))
            {
                // Status 32 marks a key for another release; ValidateLicenseAtStartup then
                // reactivates or asks for activation.
                _wrongProductVersion = true;
                returnVal = false;
            }
            else if (LegalBitMask(status, 4))
            {
                // Evaluation is tested before subscription; a key that is neither leaves both
                // flags false.
                if (LicenseHandle.IsEvaluationKey(licenseKey))
                {
                    _isEvaluation = true;
                    _isSubscription = false;
                }
                else if (LicenseHandle.IsSubscriptionKey(licenseKey))
                {
                    _isEvaluation = false;
                    _isSubscription = true;
                }

                // Bit 64 marks expiry: the result is false and the day count stays at -1;
                // otherwise the remaining days are read from the handle.
                if (LegalBitMask(status, 64))
                {
                    returnVal = false;
                    _licenseExpired = true;
                }
                else
                {
                    returnVal = true;
                    _daysRemaining = LicenseHandle.DaysLeft;
                }
            }
            else if (LegalBitMask(status, 2))
            {
                returnVal = true;
            }
            else if (LegalBitMask(status, 1024))
            {
                // A status with bit 1024 fails. The message is filled from a template with the
                // license count only when the validator returned no message of its own.
                returnVal = false;
                if (string.IsNullOrEmpty(returnMsg))
                {
                    returnMsg = string.Format(CultureInfo.InvariantCulture, StringResources.GetString(30244), (object)LicenseHandle.NumberOfLicenses);
                }
            }

            if (returnVal)
            {
                // A license type that still needs activation turns success into false with
                // needsActivation set, and the keys are not stored.
                if (LicenseHandle.RequiresActivation(LicenseHandle.LicenseType))
                {
                    needsActivation = true;
                    return false;
                }

                // Only keys that passed every check are written to storage, and only when the
                // instance was built with storeKeys true.
                if (_storeKeys)
                {
                    LicenseHandle.StoreKeys(activationKey, computerKey);
                }
            }

            return returnVal;
        }

        /// <summary>
        /// Releases the license key. This method requires an Internet connection.
        /// </summary>
        /// <param name="url">URL of the web service used to release the license key. Can be blank.</param>
        /// <param name="errorMsg">Output error string.</param>
        /// <returns>True if the license has been successfully released.</returns>
        public bool ReleaseLicense(string url, out string errorMsg)
        {
            bool returnValue = false;

            errorMsg = string.Empty;
            try
            {
                string response = string.Empty;

                // The returned key is not used; this call resets errorMsg to empty, and the
                // release below uses _activationKey.
                GetActivationKey(out errorMsg);

                if (!string.IsNullOrEmpty(_activationKey))
                {
                    LicenseHandle.ReleaseLicense(url, _activationKey, GetComputerID(), out response);

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    // Success depends only on the parsed server response; analytics removal is
                    // attempted afterwards either way.
                    if (LicenseHandle.ParseResults(response, ref licenseInfo, ref errorMsg))
                    {
                        returnValue = true;
                    }

                    string analyticsErrorMessage = string.Empty;
                    QlmAnalytics analytics = LicenseHandle.Analytics;
                    _customDataStoreAnalytics = GetCustomAnalyticsDataValue(analytics, out analyticsErrorMessage);

                    // An analytics failure appends its message but does not change the return
                    // value.
                    if (!analytics.RemoveInstallEx(_customDataStoreAnalytics, out analyticsErrorMessage))
                    {
                        errorMsg = errorMsg + analyticsErrorMessage;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(errorMsg))
                    {
                        // With no activation key, a resource message is returned unless a message
                        // is already present.
                        errorMsg = StringResources.GetString(28840);
                    }
                }
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
            }
            return returnValue;
        }

        #endregion

        /// <summary>
        /// Indicates whether the application is enterprise edition. 
        /// </summary>
        /// <returns>True if enterprise license.</returns>
        public bool IsEnterpriseEdition()
        {
            bool isEnterprise = false;
            string activationKey = string.Empty;

            // The edition bit is checked only when IsValidLicense succeeds, so an invalid license
            // never reports an edition.
            if (IsValidLicense(out activationKey))
            {
                isEnterprise = HasEditionFlagOne();
            }
            return isEnterprise;
        }

        /// <summary>
        /// Indicates whether the application is docs edition. 
        /// </summary>
        /// <returns>True if docs edition license.</returns>
        public bool IsDocsEdition()
        {
            bool isDocs = false;
            string activationKey = string.Empty;

            // Same pattern as IsEnterpriseEdition, checking edition bit 2 instead of bit 1.
            if (IsValidLicense(out activationKey))
            {
                isDocs = HasEditionFlagTwo();
            }
            return isDocs;
        }

        /// <summary>
        /// Validates the license.
        /// </summary>
        /// <param name="errorMsg">If license isn't valid, errorMsg has an error message.</param>
        /// <returns>True if license is valid</returns>
        public bool ValidateLicense(ref string errorMsg)
        {
            bool needsActivation = false;
            // Picks the key: with no computer key it tries GetActivationKey, then _activationKey,
            // and logs an error and returns false when none is found. With a computer key set,
            // that key is used directly.
            if (string.IsNullOrEmpty(_computerKey))
            {
                _licenseKey = GetActivationKey(out errorMsg);
                if (string.IsNullOrEmpty(_licenseKey))
                {
                    _licenseKey = _activationKey;
                    if (string.IsNullOrEmpty(_licenseKey))
                    {
                        _licenseKey = _computerKey;
                    }

                    if (string.IsNullOrEmpty(_licenseKey))
                    {
                        DiagnosticLog.Write(LogLevelError, 55, StringResources.GetString(29592), StringResources.GetString(29504));
                        return false;
                    }
                }
            }
            else
            {
                _licenseKey = _computerKey;
            }

            // Only the chosen key is checked against the block list, passed as the activation key.
            if (IsBlockedKey(_licenseKey, string.Empty))
            {
                errorMsg = StringResources.GetString(29478) + _licenseKey;
                DiagnosticLog.Write(LogLevelError, 60, StringResources.GetString(29592), errorMsg);
                return false;
            }

            string errmsg = StringResources.GetString(29417) + _licenseKey;
            DiagnosticLog.Write(LogLevelTrace, 65, StringResources.GetString(29592), errmsg);

            // Delegates to the single-key overload, which validates against the cached computer ID
            // and does not store keys; needsActivation from it is not passed to the caller.
            bool returnValue = ValidateLicense(_licenseKey, out needsActivation, ref errorMsg);
            if (!returnValue)
            {
                DiagnosticLog.Write(LogLevelError, 70, StringResources.GetString(29592), errorMsg);
                return returnValue;
            }

            errmsg = StringResources.GetString(29333) + _licenseKey;
            DiagnosticLog.Write(LogLevelTrace, 75, StringResources.GetString(29592), errmsg);
            return returnValue;
        }

        /// <summary>
        /// Validates the license.
        /// </summary>
        /// <param name="licenseKey">License Key or Activation Key to validate</param>
        /// <param name="needsActivation">Returns true if the license needs activation</param>
        /// <param name="errorMsg">If license isn't valid, errorMsg has an error message.</param>
        /// <returns>True if license is valid</returns>
        public bool ValidateLicense(string licenseKey, out bool needsActivation, ref string errorMsg)
        {
            bool returnVal = false;
            needsActivation = false;

            // Validates the key directly against the cached computer ID, with no retry using
            // previous public keys.
            errorMsg = LicenseHandle.ValidateLicenseEx(licenseKey, GetComputerID());
            int status = (int)LicenseHandle.LicenseStatus;

            // Here status 32 is a plain failure, unlike the six-argument overload, which records
            // it as a wrong product version.
            if (LegalBitMask(status, 8) || LegalBitMask(status, 16) || LegalBitMask(status, 32)
                || LegalBitMask(status, 256) || LegalBitMask(status, 128))
            {
                returnVal = false;
            }
            else if (LegalBitMask(status, 4))
            {
                // A status-4 key is valid unless bit 64, expiry, also matches.
                returnVal = !LegalBitMask(status, 64);
            }
            else if (LegalBitMask(status, 512))
            {
                // Bit 512 means the key is not yet usable and must be activated.
                returnVal = false;
                needsActivation = true;
            }
            else if (LegalBitMask(status, 2))
            {
                returnVal = true;
            }

            return returnVal;
        }

        internal bool HasEditionFlagOne()
        {
            // Each edition check reads feature set 0; the four helpers test bits 1, 2, 4 and 8 of
            // that set.
            return LicenseHandle.IsFeatureEnabledEx(0, 1);
        }

        internal bool HasEditionFlagTwo()
        {
            return LicenseHandle.IsFeatureEnabledEx(0, 2);
        }

        internal bool HasEditionFlagFour()
        {
            return LicenseHandle.IsFeatureEnabledEx(0, 4);
        }

        internal bool HasEditionFlagEight()
        {
            return LicenseHandle.IsFeatureEnabledEx(0, 8);
        }

        public int GetMaxProducts()
        {
            // Reads feature set 1 and returns the position of the first enabled bit, checked from
            // lowest: bit 1 → 1, 2 → 2, 4 → 3, 8 → 4, 16 → 5. Example: bits 2 and 8 both enabled
            // return 2. No enabled bit returns -1.
            if (LicenseHandle.IsFeatureEnabledEx(1, 1))
                return 1;
            if (LicenseHandle.IsFeatureEnabledEx(1, 2))
                return 2;
            if (LicenseHandle.IsFeatureEnabledEx(1, 4))
                return 3;
            if (LicenseHandle.IsFeatureEnabledEx(1, 8))
                return 4;
            if (LicenseHandle.IsFeatureEnabledEx(1, 16))
                return 5;

            return -1;
        }

        internal string EffectiveLicenseKey
        {
            // The key chosen by the last ValidateLicense(ref string) call; null until that method
            // has run.
            get { return _licenseKey; }
        }

        /// <summary>
        /// Indicates that the key is valid but for another release of the software.
        /// </summary>
        public bool WrongProductVersion
        {
            // Also writable, so callers can clear the flag that ValidateLicenseAtStartup reads.
            get { return _wrongProductVersion; }
            set { _wrongProductVersion = value; }
        }

        /// <summary>
        /// This function verifies that a bitwise condition is satisfied.
        /// </summary>
        /// <param name="value">Number to check</param>
        /// <param name="bitwiseValue">Bitwise value for condition</param>
        /// <returns>True if the bitwise condition is satisfied</returns>
        private bool LegalBitMask(int value, int bitwiseValue)
        {
            // True when every set bit of value lies inside bitwiseValue, or when all bits of
            // bitwiseValue are set in value. Examples: (4, 4) true; (6, 4) true because 6 & 4 = 4;
            // (2, 8) false because 2 & 8 = 0, which equals neither 2 nor 8.
            if (((value & bitwiseValue) == value) || ((value & bitwiseValue) == bitwiseValue))
                return true;
            return false;
        }

        private string GetActivationKey(out string registryKeyUsed)
        {
            string activationKey = string.Empty;
            registryKeyUsed = string.Empty;
            return activationKey;
        }

        private string ReadComputerKey(out string registryKeyUsed)
        {
            string computerKey = string.Empty;
            registryKeyUsed = string.Empty;
            return computerKey;
        }

        private static string GetCustomLocation(string defaultLocation, out string errorMsg)
        {
            // Returns the cached location if one is set. Otherwise it reads a registry value under
            // a resource key, first from HKEY_CURRENT_USER and then from HKEY_LOCAL_MACHINE, falls
            // back to defaultLocation, and caches the result. Registry errors are collected in
            // errorMsg and do not stop the search.
            errorMsg = string.Empty;
            if (!string.IsNullOrEmpty(_customLocation))
            {
                return _customLocation;
            }

            string location = string.Empty;
            string regKey = StringResources.GetString(28094);
            try
            {
                // OpenSubKey returns null when the key does not exist, which leaves location empty
                // so the next source is tried.
                RegistryKey rk = Registry.CurrentUser.OpenSubKey(regKey);
                if (rk != null)
                {
                    object val = rk.GetValue(StringResources.GetString(27988));
                    if (val != null)
                    {
                        location = val.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                errorMsg = errorMsg + (StringResources.GetString(27970) + ex.Message);
            }

            // The machine-wide value is read only when the per-user value is missing or empty, so
            // a per-user setting takes precedence.
            if (string.IsNullOrEmpty(location))
            {
                try
                {
                    RegistryKey rk = Registry.LocalMachine.OpenSubKey(regKey);
                    if (rk != null)
                    {
                        object val = rk.GetValue(StringResources.GetString(27988));
                        if (val != null)
                        {
                            location = val.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorMsg = errorMsg + (StringResources.GetString(27970) + ex.Message);
                }
            }

            // The chosen value is cached, so later calls with a different defaultLocation still
            // return this one.
            if (string.IsNullOrEmpty(location))
            {
                _customLocation = defaultLocation;
            }
            else
            {
                _customLocation = location;
            }
            return _customLocation;
        }

        private bool IsBlockedKey(string activationKey, string computerKey)
        {
            try
            {
                // A separator string from resources is removed from both keys before comparison,
                // so a blocked key matches with or without that separator. A null activation key
                // makes Replace throw; the catch then returns false.
                activationKey = activationKey.Replace(StringResources.GetString(27883), "");
                if (!string.IsNullOrEmpty(computerKey))
                {
                    computerKey = computerKey.Replace(StringResources.GetString(27883), "");
                }

                // Empty keys never match. The comparison ignores case, so a blocked key matches in
                // either upper or lower case.
                foreach (string blockedKey in _blockedKeys)
                {
                    if (!string.IsNullOrEmpty(activationKey) && string.Compare(blockedKey, activationKey, true) == 0)
                    {
                        return true;
                    }
                    if (!string.IsNullOrEmpty(computerKey) && string.Compare(blockedKey, computerKey, true) == 0)
                    {
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        private void CopyProxySettings(QlmLicense license)
        {
            // Copies all seven proxy settings so a secondary license object reaches the server
            // through the same proxy as LicenseHandle; the callers do this before any network
            // call.
            license.ProxyDomain = LicenseHandle.ProxyDomain;
            license.ProxyHost = LicenseHandle.ProxyHost;
            license.ProxyPassword = LicenseHandle.ProxyPassword;
            license.ProxyPort = LicenseHandle.ProxyPort;
            license.ProxyUser = LicenseHandle.ProxyUser;
            license.UseProxy = LicenseHandle.UseProxy;
            license.UseProxyHost = LicenseHandle.UseProxyHost;
        }

        public bool ValidateAffiliatesPortalLicense(string portalLicenseKey, out string errorMsg)
        {
            bool validated = false;
            errorMsg = string.Empty;
            try
            {
                // A separate license object for product 10 with its own public key and service
                // URL, so validating the portal key does not change LicenseHandle.
                QlmLicense license = new QlmLicense(false);
                CopyProxySettings(license);
                license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                license.QlmVersion = _qlmVersion;
                license.DefineProduct(10, StringResources.GetString(28573), QLM_TORBEREL_MAJOR_VERSION, 0, "", StringResources.GetString(28420));
                license.PublicKey = StringResources.GetString(28312);
                license.FavorMachineLevelLicenseKey = false;
                license.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                license.ApiKey = _apiKey;
                license.DefaultWebServiceUrl = StringResources.GetString(26589);
                license.EnableMultibyte = true;
                license.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                license.CheckSystemDate = false;
                license.ApplicationVersion = GetApplicationVersion();

                // Validates the portal key against the cached computer ID; any exception is
                // swallowed and gives false.
                errorMsg = license.ValidateLicenseEx2(portalLicenseKey, GetComputerID(), true, true);
                int status = (int)license.LicenseStatus;

                if (LegalBitMask(status, 8) || LegalBitMask(status, 16) || LegalBitMask(status, 32)
                    || LegalBitMask(status, 256) || LegalBitMask(status, 128))
                {
                    validated = false;
                }
                else if (LegalBitMask(status, 4))
                {
                    validated = !LegalBitMask(status, 64);
                }
                else if (LegalBitMask(status, 512))
                {
                    // Unlike the main license checks, bit 512 counts as valid for this portal key.
                    validated = true;
                }
                else if (LegalBitMask(status, 2))
                {
                    validated = true;
                }
            }
            catch
            {
            }
            return validated;
        }

        public bool ValidatePortalLicense(string portalActivationKey, string portalComputerKey, string computerID, bool allowOlderRelease, out bool requiresActivation, out string errorMsg)
        {
            // Tries product 11 first. When that fails and allowOlderRelease is true, it tries
            // product 10 with its own resources; on success there, requiresActivation becomes
            // false and errorMsg empty.
            if (!ValidatePortalLicense(11, StringResources.GetString(26481), StringResources.GetString(26392), StringResources.GetString(24805), portalActivationKey, portalComputerKey, computerID, out requiresActivation, out errorMsg))
            {
                if (allowOlderRelease)
                {
                    bool olderRequiresActivation = false;
                    string olderErrorMsg = string.Empty;
                    if (ValidatePortalLicense(10, StringResources.GetString(24757), StringResources.GetString(40676), StringResources.GetString(40636), portalActivationKey, portalComputerKey, computerID, out requiresActivation, out errorMsg))
                    {
                        requiresActivation = olderRequiresActivation;
                        errorMsg = olderErrorMsg;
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

        public IQlmProductProperty GetProductProperty(string activationKey, string category, string property)
        {
            IQlmProductProperty productProperty = null;
            // An empty key returns null without a server call; exceptions are swallowed and also
            // give null.
            if (!string.IsNullOrEmpty(activationKey))
            {
                try
                {
                    string errorMessage;
                    QlmLicense license = new QlmLicense(false);
                    CopyProxySettings(license);
                    license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                    license.QlmVersion = _qlmVersion;
                    license.ApiKey = _apiKey;
                    license.DefaultWebServiceUrl = StringResources.GetString(40491);

                    // The product properties come back as a serialized string, which is
                    // deserialized before the lookup by category and property name.
                    string productProperties = license.GetProductProperties(string.Empty, activationKey, out errorMessage);
                    if (!string.IsNullOrEmpty(productProperties))
                    {
                        QlmProductProperties properties = new QlmProductProperties();
                        properties.Deserialize(productProperties);
                        productProperty = properties.GetProperty(category, property);
                    }
                }
                catch
                {
                }
            }
            return productProperty;
        }

        public int GetIntProductProperty(string activationKey, string category, string property, int defaultValue)
        {
            // Returns defaultValue when the property is missing or when casting its value to int
            // throws.
            int value = defaultValue;
            IQlmProductProperty productProperty = GetProductProperty(activationKey, category, property);
            if (productProperty != null)
            {
                try
                {
                    return (int)productProperty.PropertyValue;
                }
                catch
                {
                }
            }
            return value;
        }

        public bool ValidatePortalLicense(int productID, string publicKey, string productName, string guid, string portalActivationKey, string portalComputerKey, string computerID, out bool requiresActivation, out string errorMsg)
        {
            // Validates a portal key for a caller-defined product, allows a 24-hour grace period
            // after expiry, and checks non-expired keys on the server. It writes the instance
            // fields _serverErrorCode and _licenseErrorMessage, which also gate AddLicense and
            // AnalyticsUpdateLastAccessedDate.
            bool validated = false;
            errorMsg = string.Empty;
            requiresActivation = false;

            bool checkOnServer = false;
            try
            {
                QlmLicense license = new QlmLicense(false);
                CopyProxySettings(license);
                license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                license.QlmVersion = _qlmVersion;
                license.DefineProduct(productID, productName, QLM_TORBEREL_MAJOR_VERSION, 0, "", guid);
                license.PublicKey = publicKey;
                license.FavorMachineLevelLicenseKey = false;
                license.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                license.ApiKey = _apiKey;
                license.DefaultWebServiceUrl = StringResources.GetString(39014);
                license.EnableMultibyte = true;
                license.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                license.CheckSystemDate = false;
                license.ValidateOnServer = true;
                license.ApplicationVersion = GetApplicationVersion();

                // The computer key is preferred; the activation key is used when no computer key
                // is given.
                string licenseKey = string.IsNullOrEmpty(portalComputerKey) ? portalActivationKey : portalComputerKey;
                errorMsg = license.ValidateLicenseEx2(licenseKey, computerID, true, true);
                int status = (int)license.LicenseStatus;

                // Failure bits are tested first, so any key that matches them fails before the
                // expiry grace below is considered.
                if (LegalBitMask(status, 8) || LegalBitMask(status, 16) || LegalBitMask(status, 256) || LegalBitMask(status, 128))
                {
                    validated = false;
                }
                else if (LegalBitMask(status, 4))
                {
                    if (LegalBitMask(status, 64))
                    {
                        // A key expired less than 24 hours ago still passes but requires
                        // activation. Example: expired 10 hours ago gives TotalHours 10 < 24, so
                        // valid; expired 30 hours ago fails.
                        TimeSpan expiredSince = DateTime.Now - license.ExpiryDate;
                        validated = expiredSince.TotalHours < 24d;
                        requiresActivation = true;
                    }
                    else
                    {
                        validated = true;
                        checkOnServer = true;
                        // A valid, unexpired key is confirmed on the server; bit 512 also requests
                        // activation without making the key invalid.
                        if (LegalBitMask(status, 512))
                        {
                            requiresActivation = true;
                        }
                    }
                }
                else if (LegalBitMask(status, 32))
                {
                    // Status 32 fails and requests activation.
                    validated = false;
                    requiresActivation = true;
                }
                else if (LegalBitMask(status, 512))
                {
                    validated = true;
                    requiresActivation = true;
                }
                else if (LegalBitMask(status, 2))
                {
                    validated = true;
                    checkOnServer = true;
                }

                // Only keys that passed locally and had not expired reach the server check.
                if (checkOnServer)
                {
                    ILicenseInfo licenseInfo = new LicenseInfo();
                    license.ValidateOnServer = true;
                    if (!license.ValidateLicenseWS(string.Empty, portalActivationKey, portalComputerKey, computerID, Environment.MachineName, false, out licenseInfo, out _serverErrorCode, out _licenseErrorMessage))
                    {
                        // A computer key mismatch or a key not activated on the server asks the
                        // caller to activate; any server failure makes the result false.
                        if (_serverErrorCode == EServerErrorCode.License_ComputerKeyMismatch || _serverErrorCode == EServerErrorCode.License_NotActivatedOnServer)
                        {
                            requiresActivation = true;
                        }
                        errorMsg = _licenseErrorMessage;
                        validated = false;
                    }

                    // With no server error, activation is also requested unless the server record
                    // has an activation date, a computer name and MaxDaysOffline of -1.
                    if (_serverErrorCode == EServerErrorCode.No_Error && !requiresActivation)
                    {
                        requiresActivation = !(licenseInfo.ActivationDate != DateTime.MinValue
                            && !string.IsNullOrEmpty(licenseInfo.ComputerName)
                            && licenseInfo.MaxDaysOffline == -1);
                    }
                }
            }
            catch
            {
            }
            return validated;
        }

        public bool ActivatePortalLicense(string portalLicenseKey, string computerID, string computerName, ref ILicenseInfo licenseInfo)
        {
            // Activates a product-11 portal key on a separate license object. The caller's
            // licenseInfo is filled by ParseResults, and true means the response parsed as a
            // success.
            bool activated = false;
            try
            {
                QlmLicense license = new QlmLicense(false);
                CopyProxySettings(license);
                license.QlmVersion = _qlmVersion;
                DiagnosticLog.Write(LogLevelTrace, 45, StringResources.GetString(38745), string.Format(StringResources.GetString(38712), (object)license.UseProxy, (object)license.UseProxyHost, license.ProxyHost));
                license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                license.DefineProduct(11, StringResources.GetString(37898), QLM_TORBEREL_MAJOR_VERSION, 0, "", StringResources.GetString(37924));
                license.PublicKey = StringResources.GetString(38907);
                license.FavorMachineLevelLicenseKey = false;
                license.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                license.ApiKey = _apiKey;
                license.DefaultWebServiceUrl = StringResources.GetString(38892);
                license.EnableMultibyte = true;
                license.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                license.CheckSystemDate = false;
                license.ApplicationVersion = GetApplicationVersion();

                string response = string.Empty;
                // The computer is reported as a server or a workstation depending on whether the
                // operating system is a server edition.
                EComputerType computerType = new QlmHardware().IsServerOS() ? EComputerType.EServer : EComputerType.EWorkstation;

                license.ActivateLicenseEx(string.Empty, portalLicenseKey, string.Empty, computerID, computerName, license.QlmVersion, string.Empty, string.Empty, computerType, true, false, out response);
                string message = string.Empty;
                if (license.ParseResults(response, ref licenseInfo, ref message))
                {
                    activated = true;
                }
            }
            catch
            {
            }
            return activated;
        }

        /// <summary>
        /// Activates an extension license key on the local machine.
        /// </summary>
        /// <param name="licenseKey">Extension license key to activate.</param>
        /// <param name="productID">Product ID.</param>
        /// <param name="majorVersion">Major version.</param>
        /// <param name="minorVersion">Minor version.</param>
        /// <param name="publicKey">Public key of the product release.</param>
        /// <param name="computerID">Unique computer ID.</param>
        /// <param name="computerName">Computer name.</param>
        /// <param name="computerKey">Output. Returns the new computer key.</param>
        /// <param name="errorMsg">Output error message.</param>
        /// <returns>True if success.</returns>
        public bool ActivateExtensionLicense(string licenseKey, int productID, int majorVersion, int minorVersion, string publicKey, string computerID, string computerName, out string computerKey, out string errorMsg)
        {
            // Activates an extension key for a caller-given product, version and public key;
            // computerKey returns the computer key from the parsed response, and stays empty on
            // failure.
            bool activated = false;
            errorMsg = string.Empty;
            computerKey = string.Empty;
            try
            {
                QlmLicense license = new QlmLicense(false);
                CopyProxySettings(license);
                license.QlmVersion = _qlmVersion;
                DiagnosticLog.Write(LogLevelTrace, 45, StringResources.GetString(37003), string.Format(StringResources.GetString(37032), (object)license.UseProxy, (object)license.UseProxyHost, license.ProxyHost));
                license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                license.DefineProduct(productID, StringResources.GetString(36901), majorVersion, minorVersion, "", "");
                license.PublicKey = publicKey;
                license.FavorMachineLevelLicenseKey = false;
                license.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                license.ApiKey = _apiKey;
                license.DefaultWebServiceUrl = StringResources.GetString(37696);
                license.EnableMultibyte = true;
                license.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                license.CheckSystemDate = false;

                string response = string.Empty;
                EComputerType computerType = new QlmHardware().IsServerOS() ? EComputerType.EServer : EComputerType.EWorkstation;

                license.ActivateLicenseEx(string.Empty, licenseKey, string.Empty, computerID, computerName, license.QlmVersion, string.Empty, string.Empty, computerType, true, false, out response);
                ILicenseInfo licenseInfo = new LicenseInfo();
                // ParseResults writes its message into errorMsg, so a failed activation still
                // returns the server's message.
                if (license.ParseResults(response, ref licenseInfo, ref errorMsg))
                {
                    computerKey = licenseInfo.ComputerKey;
                    activated = true;
                }
            }
            catch
            {
            }
            return activated;
        }

        /// <summary>
        /// Validates an extension license key on the local machine.
        /// </summary>
        /// <param name="activationKey">Activation key.</param>
        /// <param name="computerKey">Computer key.</param>
        /// <param name="computerID">Unique computer ID.</param>
        /// <param name="productID">Product ID.</param>
        /// <param name="majorVersion">Major version.</param>
        /// <param name="minorVersion">Minor version.</param>
        /// <param name="publicKey">Public key of the product release.</param>
        /// <param name="licenseInfo">Output. License information.</param>
        /// <param name="_license">Output. License object used for the validation.</param>
        /// <returns>True if the extension license is valid.</returns>
        public bool ValidateExtensionLicense(string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, string publicKey, out ILicenseInfo licenseInfo, out QlmLicense _license)
        {
            // Starts as valid and is lowered only by the cases below or replaced by the
            // reactivation result, so a status that matches no case stays valid. The _license out
            // parameter returns the license object used, so the caller can query it further.
            bool validated = true;
            string errorMsg = string.Empty;
            licenseInfo = new LicenseInfo();
            _license = null;

            // With neither key there is nothing to validate; the message names the product ID and
            // version.
            if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
            {
                licenseInfo.ErrorMessage = string.Format(StringResources.GetString(37461), (object)productID, (object)majorVersion, (object)minorVersion);
                return false;
            }

            licenseInfo.ActivationKey = activationKey;
            licenseInfo.ComputerKey = computerKey;

            bool requiresReactivation = false;
            bool checkOnServer = false;
            try
            {
                _license = new QlmLicense(false);
                _license.QlmVersion = _qlmVersion;
                CopyProxySettings(_license);
                DiagnosticLog.Write(LogLevelTrace, 85, StringResources.GetString(37435), string.Format(StringResources.GetString(37416), (object)_license.UseProxy, (object)_license.UseProxyHost, _license.ProxyHost));
                _license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                _license.DefineProduct(productID, StringResources.GetString(37389), majorVersion, minorVersion, "", "");
                _license.PublicKey = publicKey;
                _license.FavorMachineLevelLicenseKey = false;
                _license.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                _license.ApiKey = _apiKey;
                _license.DefaultWebServiceUrl = StringResources.GetString(36234);
                _license.EnableMultibyte = true;
                _license.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                _license.CheckSystemDate = false;
                _license.ValidateOnServer = true;
                _license.AutoUpdateInterval = 720;

                string response = string.Empty;
                new QlmHardware().IsServerOS();

                // The computer key is preferred over the activation key, as in ValidateLicense.
                string licenseKey = computerKey;
                if (string.IsNullOrEmpty(licenseKey))
                {
                    licenseKey = activationKey;
                }
                errorMsg = _license.ValidateLicenseEx2(licenseKey, computerID, true, true);

                int status = (int)_license.LicenseStatus;
                // Status, expiry, duration and the validator's message are copied into licenseInfo
                // so the caller sees the local result even when no server call follows.
                licenseInfo.StatusCode = status;
                licenseInfo.ExpiryDate = _license.ExpiryDate;
                licenseInfo.Duration = _license.Duration;
                licenseInfo.ErrorMessage = errorMsg;
                // Bit 512 marks a key that must be reactivated; it is computed once because
                // several cases below use it.
                bool needsReactivation = LegalBitMask(status, 512);

                // The failure bits win first; later cases run only when none of them match.
                if (LegalBitMask(status, 8) || LegalBitMask(status, 16) || LegalBitMask(status, 256) || LegalBitMask(status, 128))
                {
                    validated = false;
                }
                else if (LegalBitMask(status, 4))
                {
                    // Within 24 hours of expiry the key stays valid but is reactivated below;
                    // after 24 hours it fails and is still reactivated.
                    if (LegalBitMask(status, 64))
                    {
                        TimeSpan expiredSince = DateTime.Now - _license.ExpiryDate;
                        validated = expiredSince.TotalHours < 24d;
                        requiresReactivation = true;
                    }
                    else if (needsReactivation)
                    {
                        requiresReactivation = true;
                    }
                    else
                    {
                        checkOnServer = true;
                    }
                }
                else if (LegalBitMask(status, 32))
                {
                    // A key for another release fails and is both checked on the server and
                    // reactivated.
                    validated = false;
                    checkOnServer = true;
                    requiresReactivation = true;
                }
                else if (needsReactivation)
                {
                    validated = false;
                    requiresReactivation = true;
                }
                else if (LegalBitMask(status, 2))
                {
                    checkOnServer = true;
                }

                // The server confirms the key; a computer key mismatch schedules reactivation, and
                // any server failure makes the result false with the server's code and message
                // copied into licenseInfo.
                if (checkOnServer)
                {
                    ILicenseInfo serverLicenseInfo = new LicenseInfo();
                    if (!_license.ValidateLicenseWS(string.Empty, activationKey, computerKey, computerID, Environment.MachineName, false, out serverLicenseInfo, out _serverErrorCode, out _licenseErrorMessage))
                    {
                        if (_serverErrorCode == EServerErrorCode.License_ComputerKeyMismatch)
                        {
                            requiresReactivation = true;
                        }
                        licenseInfo.ErrorCode = _serverErrorCode;
                        licenseInfo.ErrorMessage = _licenseErrorMessage;
                        errorMsg = _licenseErrorMessage;
                        validated = false;
                    }

                    // With no server error, reactivation is also scheduled unless the server
                    // record has an activation date, a computer name and MaxDaysOffline of -1; the
                    // OR keeps any earlier request.
                    if (_serverErrorCode == EServerErrorCode.No_Error)
                    {
                        requiresReactivation = requiresReactivation | !(serverLicenseInfo.ActivationDate != DateTime.MinValue
                            && !string.IsNullOrEmpty(serverLicenseInfo.ComputerName)
                            && serverLicenseInfo.MaxDaysOffline == -1);
                    }
                }

                // Reactivation replaces the result with the parse outcome and refills licenseInfo
                // from the server response.
                if (requiresReactivation)
                {
                    _license.ReactivateLicense(string.Empty, activationKey, computerID, out response);
                    validated = _license.ParseResults(response, ref licenseInfo, ref _licenseErrorMessage);

                    // A server answer of License_Expired still passes when the expiry date from
                    // the response is less than 24 hours in the past.
                    if (licenseInfo.ErrorCode == EServerErrorCode.License_Expired)
                    {
                        TimeSpan expiredSince = DateTime.Now - licenseInfo.ExpiryDate;
                        validated = expiredSince.TotalHours < 24d;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception is logged; validated keeps whatever value it had reached.
                DiagnosticLog.Write(LogLevelError, 90, StringResources.GetString(37435), StringResources.GetString(36167) + ex.Message);
            }
            return validated;
        }

        public bool ReleasePortalLicense(string portalLicenseKey, string computerID, out string errorMsg, out ILicenseInfo licenseInfo)
        {
            bool released = false;
            errorMsg = string.Empty;
            // The stored computer key field is cleared before the release is attempted, so it
            // stays empty even when the release fails.
            _computerKey = string.Empty;
            licenseInfo = null;

            try
            {
                QlmLicense license = new QlmLicense(false);
                CopyProxySettings(license);
                license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                license.QlmVersion = _qlmVersion;
                license.DefineProduct(11, StringResources.GetString(36413), QLM_TORBEREL_MAJOR_VERSION, 0, "", StringResources.GetString(34044));
                license.PublicKey = StringResources.GetString(48495);
                license.FavorMachineLevelLicenseKey = false;
                license.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                license.ApiKey = _apiKey;
                license.DefaultWebServiceUrl = StringResources.GetString(36443);
                license.EnableMultibyte = true;
                license.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                license.CheckSystemDate = false;
                license.ApplicationVersion = GetApplicationVersion();

                string response = string.Empty;
                license.ReleaseLicense(string.Empty, portalLicenseKey, computerID, out response);
                licenseInfo = new LicenseInfo();
                if (license.ParseResults(response, ref licenseInfo, ref errorMsg))
                {
                    released = true;
                }
            }
            catch
            {
            }

            return released;
        }

        public bool ReleasePortalCAL(string portalCAL, string computerID, out string errorMsg, out ILicenseInfo licenseInfo)
        {
            // Same flow as ReleasePortalLicense but for a product-12 CAL with its own resources;
            // _computerKey is cleared before the attempt.
            bool released = false;
            errorMsg = string.Empty;
            _computerKey = string.Empty;
            licenseInfo = null;

            try
            {
                QlmLicense license = new QlmLicense(false);
                CopyProxySettings(license);
                license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                license.QlmVersion = _qlmVersion;
                license.DefineProduct(12, StringResources.GetString(46532), QLM_TORBEREL_MAJOR_VERSION, 0, "", StringResources.GetString(46465));
                license.PublicKey = StringResources.GetString(46424);
                license.FavorMachineLevelLicenseKey = false;
                license.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                license.ApiKey = _apiKey;
                license.DefaultWebServiceUrl = StringResources.GetString(46446);
                license.EnableMultibyte = true;
                license.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                license.CheckSystemDate = false;
                license.ApplicationVersion = GetApplicationVersion();

                string response = string.Empty;
                license.ReleaseLicense(string.Empty, portalCAL, computerID, out response);
                licenseInfo = new LicenseInfo();
                if (license.ParseResults(response, ref licenseInfo, ref errorMsg))
                {
                    released = true;
                }
            }
            catch
            {
            }

            return released;
        }

        public static void ExtractPortalLicenses(string portalLicenseKey, out string activationKey, out string computerKey)
        {
            // Splits a portal key into activation and computer keys. Without the separator marker
            // both outputs equal the trimmed input. With it, the '|' parts give activation = part
            // 0 and computer = part 1, or part 2 when part 1 is empty; for example "A||C" gives A
            // and C. A null input throws at Trim.
            activationKey = string.Empty;
            computerKey = portalLicenseKey.Trim();
            char[] delimiterChars = new char[] { '|' };

            if (portalLicenseKey.Contains(StringResources.GetString(47020)))
            {
                string[] licenseKeys = portalLicenseKey.Split(delimiterChars);
                // When splitting yields a single part, activationKey stays empty and computerKey
                // keeps the trimmed whole input.
                if (licenseKeys != null && licenseKeys.Length > 1)
                {
                    activationKey = licenseKeys[0].Trim();
                    computerKey = licenseKeys[1].Trim();
                    if (licenseKeys.Length > 2 && string.IsNullOrEmpty(computerKey))
                    {
                        computerKey = licenseKeys[2].Trim();
                    }
                }
            }
            else
            {
                activationKey = computerKey;
            }
        }

        public static List<ILicenseInfo> ConvertPortalUserLicensesFromCsvToList(string portalLicenseKeys)
        {
            // Each comma- or semicolon-separated entry becomes one LicenseInfo holding the
            // extracted keys; empty entries are skipped, so "a,,b" yields two items. A null input
            // throws.
            List<ILicenseInfo> licenseInfoList = new List<ILicenseInfo>();
            char[] delimiterChars = new char[] { ',', ';' };
            string[] portalKeys = portalLicenseKeys.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);

            for (int currentIndex = 0; currentIndex < portalKeys.Length; currentIndex++)
            {
                string activationKey;
                string computerKey;
                ExtractPortalLicenses(portalKeys[currentIndex], out activationKey, out computerKey);

                ILicenseInfo licenseInfo = new LicenseInfo();
                licenseInfo.ActivationKey = activationKey;
                licenseInfo.ComputerKey = computerKey;
                licenseInfoList.Add(licenseInfo);
            }

            return licenseInfoList;
        }

        public static string ConvertPortalUserLicensesFromListToCsv(List<ILicenseInfo> licenseInfoList, bool skipInvalidLicenses)
        {
            // Joins every entry through a resource template taking the activation and computer
            // key; with skipInvalidLicenses, entries whose ReturnStatus is Error are left out.
            string portalKeys = string.Empty;
            foreach (ILicenseInfo licenseInfo in licenseInfoList)
            {
                if (!skipInvalidLicenses || licenseInfo.ReturnStatus != ReturnStatus.Error)
                {
                    portalKeys = portalKeys + string.Format(StringResources.GetString(46608), licenseInfo.ActivationKey, licenseInfo.ComputerKey);
                }
            }
            return portalKeys;
        }

        /// <summary>
        /// Validates portal license keys and device CALs on this machine. 
        /// </summary>
        /// <param name="portalLicenseKeys">Portal license keys or device CALs to validate.</param>
        /// <param name="computerID">Unique computer ID.</param>
        /// <param name="numLicenses">Output: number of licenses validated.</param>
        /// <param name="requiresActivation">Output: True if some of the license keys require activation.</param>
        /// <param name="keysToReactivate">Output: License keys that need to be reactivated.</param>
        /// <param name="errorMsg">Output: Error message.</param>
        /// <returns>True if the license keys are valid on this machine.</returns>
        public bool ValidatePortalCALs(List<ILicenseInfo> portalLicenseKeys, string computerID, out int numLicenses, out bool requiresActivation, out string keysToReactivate, out string errorMsg)
        {
            // Validates every CAL on one license object. Any failing key makes the overall result
            // false, while numLicenses adds up NumberOfLicenses for the keys counted as usable and
            // keysToReactivate collects activation keys, each followed by a resource separator.
            bool validated = false;
            requiresActivation = false;
            errorMsg = string.Empty;
            keysToReactivate = string.Empty;
            numLicenses = 0;
            bool checkOnServer = false;

            // A null or empty list returns false before any license object is created.
            if (portalLicenseKeys == null || portalLicenseKeys.Count == 0)
            {
                return false;
            }

            try
            {
                QlmLicense license = new QlmLicense(false);
                CopyProxySettings(license);
                license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                license.QlmVersion = _qlmVersion;
                license.DefineProduct(12, StringResources.GetString(45485), QLM_TORBEREL_MAJOR_VERSION, 0, "", StringResources.GetString(45391));
                license.PublicKey = StringResources.GetString(45442);
                license.FavorMachineLevelLicenseKey = false;
                license.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                license.ApiKey = _apiKey;
                license.DefaultWebServiceUrl = StringResources.GetString(45299);
                license.EnableMultibyte = true;
                license.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                license.CheckSystemDate = false;
                license.ValidateOnServer = true;
                license.AutoUpdateInterval = 720;
                license.ApplicationVersion = GetApplicationVersion();
                // The result starts true and is only lowered by a failing key, so every key in the
                // list must pass for true.
                validated = true;

                foreach (ILicenseInfo licenseInfo in portalLicenseKeys)
                {
                    string portalLicenseKey;
                    // The computer key is preferred; the activation key is used when the computer
                    // key is empty.
                    if (string.IsNullOrEmpty(licenseInfo.ComputerKey))
                    {
                        portalLicenseKey = licenseInfo.ActivationKey;
                    }
                    else
                    {
                        portalLicenseKey = licenseInfo.ComputerKey;
                    }

                    // Reset for each key, so only this key's local result decides whether it is
                    // checked on the server.
                    checkOnServer = false;
                    errorMsg = license.ValidateLicenseEx2(portalLicenseKey, computerID, true, true);
                    int status = (int)license.LicenseStatus;
                    bool needsReactivation = LegalBitMask(status, 512);

                    if (LegalBitMask(status, 8) || LegalBitMask(status, 16) || LegalBitMask(status, 256) || LegalBitMask(status, 128))
                    {
                        validated = false;
                    }
                    else if (LegalBitMask(status, 4))
                    {
                        if (LegalBitMask(status, 64))
                        {
                            // A CAL expired less than 24 hours ago still adds its licenses but is
                            // listed for reactivation. Example: two CALs of 5 licenses, one
                            // expired 3 hours ago, give numLicenses 10 and one key listed.
                            TimeSpan expiredSince = DateTime.Now - license.ExpiryDate;
                            if (expiredSince.TotalHours < 24d)
                            {
                                numLicenses = numLicenses + license.NumberOfLicenses;
                            }
                            else
                            {
                                validated = false;
                            }
                            requiresActivation = true;
                            keysToReactivate = keysToReactivate + licenseInfo.ActivationKey + StringResources.GetString(45216);
                        }
                        else if (needsReactivation)
                        {
                            requiresActivation = true;
                            keysToReactivate = keysToReactivate + licenseInfo.ActivationKey + StringResources.GetString(45216);
                        }
                        else
                        {
                            // A valid, unexpired CAL adds its license count and goes on to the
                            // server check.
                            numLicenses = numLicenses + license.NumberOfLicenses;
                            checkOnServer = true;
                        }
                    }
                    else if (LegalBitMask(status, 32))
                    {
                        validated = false;
                        requiresActivation = true;
                        keysToReactivate = keysToReactivate + licenseInfo.ActivationKey + StringResources.GetString(45216);
                    }
                    else if (needsReactivation)
                    {
                        validated = false;
                        requiresActivation = true;
                        keysToReactivate = keysToReactivate + licenseInfo.ActivationKey + StringResources.GetString(45216);
                    }
                    else if (LegalBitMask(status, 2))
                    {
                        checkOnServer = true;
                        numLicenses = numLicenses + license.NumberOfLicenses;
                    }

                    if (checkOnServer)
                    {
                        ILicenseInfo serverLicenseInfo = new LicenseInfo();
                        if (!license.ValidateLicenseWS(string.Empty, licenseInfo.ActivationKey, licenseInfo.ComputerKey, computerID, Environment.MachineName, false, out serverLicenseInfo, out _serverErrorCode, out _licenseErrorMessage))
                        {
                            // A computer key mismatch or a key not activated on the server lists
                            // the key for reactivation; any server failure makes the overall
                            // result false.
                            if (_serverErrorCode == EServerErrorCode.License_ComputerKeyMismatch || _serverErrorCode == EServerErrorCode.License_NotActivatedOnServer)
                            {
                                requiresActivation = true;
                                keysToReactivate = keysToReactivate + licenseInfo.ActivationKey + StringResources.GetString(45216);
                            }
                            errorMsg = _licenseErrorMessage;
                            validated = false;
                        }

                        // With no server error, reactivation is requested unless the record has an
                        // activation date, a computer name and MaxDaysOffline of -1. Because
                        // requiresActivation carries over between keys, a key is also listed here
                        // when an earlier key already requested activation.
                        if (_serverErrorCode == EServerErrorCode.No_Error)
                        {
                            requiresActivation = requiresActivation | !(serverLicenseInfo.ActivationDate != DateTime.MinValue
                                && !string.IsNullOrEmpty(serverLicenseInfo.ComputerName)
                                && serverLicenseInfo.MaxDaysOffline == -1);
                            if (requiresActivation)
                            {
                                keysToReactivate = keysToReactivate + licenseInfo.ActivationKey + StringResources.GetString(45216);
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return validated;
        }

        public static string GetErrorsFromLicenseInfoList(List<ILicenseInfo> licenseInfoList)
        {
            // Joins the non-empty error messages of all entries with no separator; a null list
            // gives an empty string.
            if (licenseInfoList == null)
            {
                return string.Empty;
            }
            StringBuilder errorMessage = new StringBuilder();
            foreach (ILicenseInfo licenseInfo in licenseInfoList)
            {
                if (!string.IsNullOrEmpty(licenseInfo.ErrorMessage))
                {
                    errorMessage.Append(licenseInfo.ErrorMessage);
                }
            }
            return errorMessage.ToString();
        }

        /// <summary>
        /// Activates one or more portal device CALs on the local machine. The CALs are comma or semicolon separated.
        /// </summary>
        /// <param name="portalCALs">Portal user/device CALs (comma or semicolon separated).</param>
        /// <param name="computerID">Unique computer ID.</param>
        /// <param name="computerName">Computer name.</param>
        /// <param name="licenseInfoList">List which receives the license information returned for each CAL.</param>
        /// <returns>True if at least one activation succeeded.</returns>
        public bool ActivatePortalCALs(string portalCALs, string computerID, string computerName, ref List<ILicenseInfo> licenseInfoList)
        {
            // Activates each CAL in a comma- or semicolon-separated string and appends one
            // LicenseInfo per CAL to the caller's list, including failed ones. The list must not
            // be null: otherwise the first Add throws, is swallowed, and the loop stops.
            bool activated = false;
            char[] delimiterChars = new char[] { ',', ';' };

            // An empty input needs no activation and counts as success.
            if (string.IsNullOrEmpty(portalCALs))
            {
                return true;
            }

            try
            {
                QlmLicense license = new QlmLicense(false);
                CopyProxySettings(license);
                license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                license.QlmVersion = _qlmVersion;
                license.DefineProduct(12, StringResources.GetString(44811), QLM_TORBEREL_MAJOR_VERSION, 0, "", StringResources.GetString(43295));
                license.PublicKey = StringResources.GetString(43226);
                license.FavorMachineLevelLicenseKey = false;
                license.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                license.ApiKey = _apiKey;
                license.DefaultWebServiceUrl = StringResources.GetString(41464);
                license.EnableMultibyte = true;
                license.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;
                license.CheckSystemDate = false;
                license.ApplicationVersion = GetApplicationVersion();

                string[] portalCALKeys = portalCALs.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                activated = false;

                for (int currentIndex = 0; currentIndex < portalCALKeys.Length; currentIndex++)
                {
                    string portalCALKey;
                    string customerCompKey;
                    ExtractPortalLicenses(portalCALKeys[currentIndex], out portalCALKey, out customerCompKey);
                    // When the split leaves the activation part empty, the computer part is
                    // activated instead.
                    if (string.IsNullOrEmpty(portalCALKey))
                    {
                        portalCALKey = customerCompKey;
                    }

                    EComputerType computerType = new QlmHardware().IsServerOS() ? EComputerType.EServer : EComputerType.EWorkstation;

                    string response = string.Empty;
                    license.ActivateLicenseEx(string.Empty, portalCALKey, string.Empty, computerID, computerName, _qlmVersion, string.Empty, string.Empty, computerType, true, false, out response);

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    string errorMsg = string.Empty;
                    if (license.ParseResults(response, ref licenseInfo, ref errorMsg))
                    {
                        activated = true;
                    }
                    // Results are appended in input order, so list positions match the CAL order
                    // in portalCALs.
                    licenseInfoList.Add(licenseInfo);
                }
            }
            catch
            {
            }

            return activated;
        }

        public static void GetLoggingOptions(out bool enableBADebug, out bool loadFromDll, out bool enableVirtualRegistry, out bool enableVirtualFileSystem)
        {
            // Defaults are set first: every option is off except the virtual file system, which is
            // on. The registry values are read in order, so if a read throws, the earlier values
            // are kept and the later ones keep their defaults.
            enableBADebug = false;
            enableVirtualRegistry = false;
            enableVirtualFileSystem = true;
            loadFromDll = false;
            try
            {
                enableBADebug = RegistryHelper.ReadBool(Registry.CurrentUser, StringResources.GetString(41057), StringResources.GetString(41023), false);
                loadFromDll = RegistryHelper.ReadBool(Registry.CurrentUser, StringResources.GetString(41057), StringResources.GetString(41006), false);
                enableVirtualRegistry = RegistryHelper.ReadBool(Registry.CurrentUser, StringResources.GetString(41057), StringResources.GetString(57105), false);
                enableVirtualFileSystem = RegistryHelper.ReadBool(Registry.CurrentUser, StringResources.GetString(41057), StringResources.GetString(41943), true);
            }
            catch { }
        }

        /// <summary>
        /// Records this install, together with custom values, in the analytics data on the server.
        /// </summary>
        /// <param name="customData1">Custom first value.</param>
        /// <param name="customData2">Custom second value.</param>
        /// <param name="customData3">Custom third value.</param>
        /// <returns>True if the data was successfully recorded.</returns>
        public bool AddLicense(string customData1, string customData2, string customData3)
        {
            bool success = false;
            string error;
            // A non-zero server error from the last validation skips analytics and reports
            // success, so a failed license check never blocks the caller here.
            if (_serverErrorCode != EServerErrorCode.No_Error)
            {
                return true;
            }

            QlmAnalytics analytics = LicenseHandle.Analytics;
            // This is the version of the assembly containing this class, not of the hosting
            // application.
            Version qlmAppVersion = Assembly.GetExecutingAssembly().GetName().Version;
            // The install ID is looked up once and cached in the field for later calls.
            if (string.IsNullOrEmpty(_customDataStoreAnalytics))
            {
                _customDataStoreAnalytics = GetCustomAnalyticsDataValue(analytics, out error);
            }

            if (string.IsNullOrEmpty(_customDataStoreAnalytics))
            {
                // No existing install: a new install is added and its ID is returned into
                // _customDataStoreAnalytics, then written to storage so later runs update this
                // install instead of adding another.
                success = analytics.AddInstallEx(qlmAppVersion.ToString(), analytics.GetOperatingSystem(), Environment.MachineName, GetComputerID(), _activationKey, _computerKey, _isEvaluation, StringResources.GetString(57135), LicenseHandle.MajorVersion, LicenseHandle.MinorVersion, customData1, customData2, customData3, out _customDataStoreAnalytics);
                if (success)
                {
                    string writeError = string.Empty;
                    success = WriteCustomAnalyticsDataValue(analytics, out writeError);
                }
            }
            else
            {
                // An existing install ID is updated in place with the current keys, machine and
                // custom values.
                success = analytics.UpdateInstallEx(_customDataStoreAnalytics, qlmAppVersion.ToString(), analytics.GetOperatingSystem(), Environment.MachineName, GetComputerID(), _activationKey, _computerKey, _isEvaluation, StringResources.GetString(57135), LicenseHandle.MajorVersion, LicenseHandle.MinorVersion, customData1, customData2, customData3);
            }

            return success;
        }

        /// <summary>
        /// Updates the last accessed date of the analytics data.
        /// </summary>
        /// <returns>True if analytics data found.</returns>
        public bool AnalyticsUpdateLastAccessedDate()
        {
            bool updated = false;

            // Same gate as AddLicense: a non-zero server error returns true without touching
            // analytics.
            if (_serverErrorCode != EServerErrorCode.No_Error)
            {
                return true;
            }

            QlmAnalytics analytics = LicenseHandle.Analytics;

            string errorMsg = string.Empty;
            if (string.IsNullOrEmpty(_customDataStoreAnalytics))
            {
                _customDataStoreAnalytics = GetCustomAnalyticsDataValue(analytics, out errorMsg);
            }
            // Without an install ID there is nothing to update, and the method returns false.
            if (!string.IsNullOrEmpty(_customDataStoreAnalytics))
            {
                updated = analytics.UpdateLastAccessedDate(_customDataStoreAnalytics);
            }

            return updated;
        }

        private bool WriteCustomAnalyticsDataValue(QlmAnalytics analytics, out string errorMsg)
        {
            errorMsg = string.Empty;
            // Persists the cached install ID through the analytics object.
            return analytics.WriteInstallID(_customDataStoreAnalytics, out errorMsg);
        }

        private string GetCustomAnalyticsDataValue(QlmAnalytics analytics, out string errorMsg)
        {
            errorMsg = string.Empty;

            // Reads the stored install ID. A value longer than 64 characters is taken as encrypted
            // and decrypted with a key derived from the analytics object; when decryption throws
            // or gives an empty string, the raw value is kept.
            string customDataValue = analytics.ReadInstallID(out errorMsg);
            if (!string.IsNullOrEmpty(customDataValue) && customDataValue.Length > 64)
            {
                try
                {
                    string decryptedValue = CryptoUtils.Decrypt(customDataValue, CryptoUtils.DeriveAnalyticsKey(CryptoUtils.GetAnalyticsKeySeed(analytics)), Encoding.UTF8);
                    CryptoUtils.Decrypt(customDataValue, CryptoUtils.DeriveKey(CryptoUtils.GetKeySeed()), Encoding.UTF8);
                    if (!string.IsNullOrEmpty(decryptedValue))
                    {
                        customDataValue = decryptedValue;
                    }
                }
                catch
                {
                }
            }

            // When no ID is stored, the registry is read under a resource key, first per-user and
            // then machine-wide, as in GetCustomLocation; errors are appended to errorMsg.
            if (string.IsNullOrEmpty(customDataValue))
            {
                string regkey = StringResources.GetString(53703);
                try
                {
                    RegistryKey regKey = Registry.CurrentUser.OpenSubKey(regkey);
                    if (regKey != null)
                    {
                        object val = regKey.GetValue(StringResources.GetString(53613));
                        if (val != null)
                        {
                            customDataValue = val.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorMsg = errorMsg + (StringResources.GetString(53248) + ex.Message);
                }

                if (string.IsNullOrEmpty(customDataValue))
                {
                    try
                    {
                        RegistryKey regKey = Registry.LocalMachine.OpenSubKey(regkey);
                        if (regKey != null)
                        {
                            object val = regKey.GetValue(StringResources.GetString(53613));
                            if (val != null)
                            {
                                customDataValue = val.ToString();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        errorMsg = errorMsg + (StringResources.GetString(54143) + ex.Message);
                    }
                }

                // An ID found in the registry is written to the analytics store, so the next read
                // finds it there without the registry.
                if (!string.IsNullOrEmpty(customDataValue))
                {
                    analytics.WriteInstallID(customDataValue, out errorMsg);
                }
            }

            return customDataValue;
        }

        internal void ResetKeyStorage()
        {
            // Deletes stored keys from the file, registry and common-data locations in that order.
            // An exception stops the remaining deletes; the finally block restores the original
            // store location either way.
            EStoreKeysTo saveStoreKeyTo = LicenseHandle.StoreKeysLocation;
            try
            {
                LicenseHandle.StoreKeysLocation = EStoreKeysTo.EFile;
                LicenseHandle.DeleteKeys();
                LicenseHandle.StoreKeysLocation = EStoreKeysTo.ERegistry;
                LicenseHandle.DeleteKeys();
                LicenseHandle.StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                LicenseHandle.DeleteKeys();
            }
            catch
            {
            }
            finally
            {
                LicenseHandle.StoreKeysLocation = saveStoreKeyTo;
            }
        }

        /// <summary>
        /// Timer event which updates the analytics data and revalidates the license.
        /// </summary>
        /// <param name="stateInfo">User defined state information.</param>
        public void QlmTimerEvent(object stateInfo)
        {
            // Runs on a thread-pool thread, so it updates the same fields as calls made from the
            // application thread. Analytics run first, using the _serverErrorCode left by the
            // previous validation.
            AddLicense(string.Empty, string.Empty, string.Empty);
            AnalyticsUpdateLastAccessedDate();

            bool needsActivation = false;
            string errorMessage = string.Empty;
            // The result is not used; the call refreshes the state flags and server error code
            // that the properties expose.
            ValidateLicenseAtStartup(GetComputerID(), ELicenseBinding.UserDefined, ref needsActivation, ref errorMessage);
        }

        /// <summary>
        /// Launches a process.
        /// </summary>
        /// <param name="exeFilename">The path to the .exe file.</param>
        /// <param name="args">Command-line arguments.</param> 
        /// <param name="bWait">If true, wait for the process to close.</param>
        /// <param name="elevatedPrivileges">If true, launches the process with elevated privileges.</param>
        /// <returns>The result of the launch.</returns>
        public int LaunchProcess(string exeFilename, string args, bool bWait, bool elevatedPrivileges)
        {
            // Forwards to the handle unchanged and returns its result.
            return LicenseHandle.LaunchProcess(exeFilename, args, bWait, elevatedPrivileges);
        }

        private static string GetComputerKey(string computerID, string activationKey)
        {
            return string.Format(StringResources.GetString(53801), computerID, activationKey);
        }

        /// <summary>
        /// Gets the QLM major version used to compile this DLL.
        /// </summary>
        public static int QlmMajorVersion
        {
            get
            {
                // Returns the compile-time major version constant, so it never depends on the
                // handle.
                return QLM_TORBEREL_MAJOR_VERSION;
            }
        }

        /// <summary>
        /// Gets the QLM minor version used to compile this DLL.
        /// </summary>
        public static int QlmMinorVersion
        {
            get
            {
                return QLM_TORBEREL_MINOR_VERSION;
            }
        }

        /// <summary>
        /// Retrieves the customer site URL.
        /// </summary>
        public string QlmCustomerSiteUrl
        {
            get
            {
                // Returned from a resource on every read; no handle is needed.
                return StringResources.GetString(52681);
            }
        }

        /// <summary>
        /// Gets the last server error code.
        /// </summary>
        public EServerErrorCode ServerErrorCode
        {
            get { return _serverErrorCode; }
            // Setting this to No_Error lets AddLicense and AnalyticsUpdateLastAccessedDate contact
            // analytics again after a failed server validation.
            set { _serverErrorCode = value; }
        }

        /// <summary>
        /// Indicates whether no license key was found.
        /// </summary>
        public bool NoLicenseKeyFound
        {
            get { return _noLicenseKeyFound; }
            // Set to true by ValidateLicenseAtStartup when no activation key is available; that
            // method does not reset it to false.
            set { _noLicenseKeyFound = value; }
        }

        #endregion
    }
}
