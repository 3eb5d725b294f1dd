/*
 * Defines where license keys can be stored and the part of the QlmLicense class that holds its
 * licensing settings, forwards product definition, key validation, status and key creation to a
 * managed license manager, sets up a shared log file and cleans up on disposal. DefineProduct
 * records the product identity on this instance and passes it to netLicenseMgr, which the
 * validation, status and CreateLicenseKey* methods then call. CopySettingsFrom builds one
 * instance's configuration from another by calling DefineProduct first and then copying the
 * remaining properties. The log file path and log writer are static, so every instance shares
 * them, and disposing any instance closes that shared writer. Subscribers to the offline-period
 * event are added and removed without locks, through compare-and-exchange loops on a single
 * delegate field.
 */
namespace QlmLicenseLib
{
    using System;
    using System.Data.Common;
    using System.IO;
    using System.Security;
    using MelleVio;
    using IsUtils;
    using QlmHardwareLib;
    using Microsoft.Win32;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using System.Text.Json;
    using System.Security.Cryptography;
    using System.Text;
    using VelsaTo;
    using System.Linq;
    using System.Collections.Concurrent;
    using QlmAuthentication.Facebook;
    using System.Threading;
    using System.Net.Mail;
    using QlmUtils;
    #region Hosted Enums

    /// <summary>
    /// The members have the implicit values 0, 1 and 2 in declaration order, so any stored or cast
    /// numeric value depends on that order being kept.
    /// </summary>
    public enum EStoreKeysTo
    {
        Registry,
        File,
        CommonDataFolder,
    }

    #endregion

    /// <summary>
    /// Summary description for QlmLicenseLib.
    /// </summary>
    [Serializable]
    [ProgId("Bratelor.QlmLicense")]
    [Guid("767AB2C7-C527-42C4-9874-8FCABD40B755"), ComVisible(true)]
    [ToolboxItem(false)]
    public partial class QlmLicense: IQlmLicense, IDisposable
    {
        #region Delegates
        /// <summary>
        /// The handler gets the reason the offline period was exceeded and can change the action
        /// through the by-ref argument. It carries the same Guid as the class.
        /// </summary>
        [Guid("767AB2C7-C527-42C4-9874-8FCABD40B755"), ComVisible(true)]
        public delegate void OfflinePeriodExceeded_EventHandler(object sender, QlmLicense.OfflinePeriodExceededReasonType reason, ref QlmLicense.OfflinePeriodExceededActionType actionResult);
        #endregion

        #region Dll import

        /// <summary>
        /// P/Invoke declarations of kernel32 functions that report whether a debugger is attached
        /// to this process or to the process behind a given handle.
        /// </summary>
        [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        internal static extern bool IsDebuggerPresent();

        [DllImport("kernel32.dll", ExactSpelling = true, SetLastError = true)]
        private static extern bool CheckRemoteDebuggerPresent(IntPtr hProcess, ref bool isDebuggerPresent);


        #endregion

        #region Constants
        public const uint DEF_BOXEDAPPSDK_OPTION__INHERIT_OPTIONS = 8;

        public const string QLM_ENGINE_VERSION = "6.0.00";

        private const string THIS_MODULE = "QlmLicenseLib";

        /// <summary>
        /// 24-hour format with seconds; RETURN_DATE_FORMAT below is the same pattern without the
        /// seconds.
        /// </summary>
        public const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";
        public const string DATE_ONLY_FORMAT = "yyyy-MM-dd";
        public const string TIME_ONLY_FORMAT = "HH:mm:ss";
        public const string RETURN_DATE_FORMAT = "yyyy-MM-dd HH:mm";
        #endregion

        #region Fields
        private string[] qlmVersions;
        private bool disposed;
        private IntPtr licenseMgr;
        /// <summary>
        /// Managed license manager that DefineProduct, ValidateLicense, GetStatus and every
        /// CreateLicenseKey* method delegate to.
        /// </summary>
        private MelleVio.LicenceManager netLicenseMgr;
        private IntPtr islicensedll;
        private bool readKeysTryDecryptFirst;
        private bool debugMode;
        /// <summary>
        /// Set to true by DefineProduct, even when netLicenseMgr reports that defining the product
        /// failed.
        /// </summary>
        private bool productDefinedWithDotNetLib;
        private ELicenseEngineLibrary licenseEngineLibrary;
        protected QlmWebServiceUtils wsUtils;
        protected EComputerType myComputerType;
        /// <summary>
        /// When true, ValidateLicense runs ValidateIntegrity before any key is checked and returns
        /// its message if that check fails.
        /// </summary>
        private bool validateIntegrity;
        private bool write32bitRegistryEntries;
        private string guid;
        private string encryptionKey;
        private string defaultWebServiceUrl;
        private string engineVersion;
        private string overrideEncryptionKey;
        private string productName;
        private DateTime dtMin;
        private bool verifyTrust;
        /// <summary>
        /// In ValidateLicense, makes a failed, undecodable key return an empty string instead of
        /// the manager's XML, unless only the .NET library is in use.
        /// </summary>
        private bool backwardCompatible;
        private bool limitTerminalServerInstances;
        private bool favorMachineLevelLicenseKey;
        private bool readPreviousVersionKeys;
        private bool readIsLicensePathFromRegistry;
        private EStoreKeysTo storeKeysTo;
        private EStoreKeysOptions storeKeysOption;
        private string storeKeysCommonDataFolder;
        private string storeKeysCommonDataFilename;
        /// <summary>
        /// Static, so one log path and one writer serve every QlmLicense in the process;
        /// InitializeLogFile sets the path.
        /// </summary>
        private static string qlmLogFile;
        private static StreamWriter qlmLogWriter;
        private bool serverLicenseValid;
        private bool throwExceptionOnMissingDll;
        private bool enableMultibyte;
        private int maxDaysOffline;
        private int maxDaysOfflineDuringTrial;
        private bool maxDaysOfflineTimerEnabled;
        private int maxServerSideValidationFrequency;
        private bool enforceServerSideValidationFrequency;
        private DateTime lastSuccessfulServerSideValidation;
        private EOfflinePeriodExceededAction offlinePeriodExceededAction;
        private bool validateOnServer;
        private bool publishAnalytics;
        private string rsaPublicKey;
        private string previousRsaPublicKeys;
        private string previousPublicKeys;
        private string applicationVersion;
        private bool downloadLicenseFile;
        private bool downloadProductProperties;
        private string pingDateFormat;
        private string overrideKeyStoreRegistry;
        private string licenseFilePath;
        private string productPropertiesFilePath;
        private int[] FEATURES;
        private SecureString ssLanguageEncoding;
        private QlmEncryptionAlgorigthm encryptionAlgorithm;
        private int exeWrapperShowWizardBeforeExpiry;
        private bool loadDllFromMemory;
        private bool registrationFreeAssembly;
        protected bool enableSoapExtension;
        private bool favorLoadDllFromMemory;
        private bool disableExtractDllToDisk;
        private bool enableFastPing;
        private int floatingLicenseMaxOfflineDuration;
        private string floatingLicenseDbPath;
        private bool simulateNoConnectivity;
        private string sdkLicense;
        private QlmHardware qlmHardware;
        private string computerID;
        private string licenseBindingPerFeature;
        private System.Threading.Timer qlmTimer;
        /// <summary>
        /// Static, so this flag is shared across all instances rather than tracked per timer.
        /// </summary>
        private static bool inTimerCallback;
        private int qlmTimerFrequency;
        private int qlmTimerDelayStart;
        private int minTimerFrequencyHostedServers;
        private int maxServerSideValidationFrequencyHostedServers;
        private int communicationProtocolType;
        protected bool unicodeEncryptionEncoding;
        protected Encoding encryptionEncoding;
        /// <summary>
        /// Backing delegate for OfflinePeriodExceeded_Event; it is null while there are no
        /// subscribers.
        /// </summary>
        private OfflinePeriodExceeded_EventHandler offlinePeriodExceededHandler;
        private ELicenseBinding licenseBinding;
        private string evaluationLicenseKey;
        private int maxCompressedDataChunk;
        private ulong[] fileSignatures;
        private string[] IDE_ENVIRONMENTS;
        private string[] ALLLOWED_IDE_ENVIRONMENTS;
        private static ELicenseModel[] v6LicenseModels;
        private static string[] hostedServers;
        /// <summary>
        /// Native callback wrapped by SetOfflinePeriodExceededCallback; it is held separately from
        /// the managed event subscribers.
        /// </summary>
        private QlmOfflinePeriodExceededCallback offlinePeriodExceededCallack;
        #endregion

        #region Events
        public event OfflinePeriodExceeded_EventHandler OfflinePeriodExceeded_Event
        {
            add
            {
                // Lock-free subscribe: a combined delegate is built from a snapshot, then swapped
                // in only if the field still holds that snapshot. If another thread changed it in
                // between, CompareExchange returns the newer value and the loop retries on it, so
                // no concurrent subscription is lost. Combining with a null field gives just the
                // new handler.
                OfflinePeriodExceeded_EventHandler current = offlinePeriodExceededHandler;
                OfflinePeriodExceeded_EventHandler previous;
                do
                {
                    previous = current;
                    OfflinePeriodExceeded_EventHandler combined = (OfflinePeriodExceeded_EventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref offlinePeriodExceededHandler, combined, previous);
                }
                while (!ReferenceEquals(current, previous));
            }
            remove
            {
                // Same compare-and-exchange retry as add; removing the last handler leaves the
                // field null.
                OfflinePeriodExceeded_EventHandler current = offlinePeriodExceededHandler;
                OfflinePeriodExceeded_EventHandler previous;
                do
                {
                    previous = current;
                    OfflinePeriodExceeded_EventHandler reduced = (OfflinePeriodExceeded_EventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref offlinePeriodExceededHandler, reduced, previous);
                }
                while (!ReferenceEquals(current, previous));
            }
        }

        /// <summary>
        /// Wraps a native function pointer in a managed delegate. IntPtr.Zero makes
        /// GetDelegateForFunctionPointer throw, and the native function must stay valid for as long
        /// as the delegate may be invoked.
        /// </summary>
        public void SetOfflinePeriodExceededCallback(IntPtr function_pointer)
        {
            offlinePeriodExceededCallack = (QlmOfflinePeriodExceededCallback)Marshal.GetDelegateForFunctionPointer(function_pointer, typeof(QlmOfflinePeriodExceededCallback));
        }
        #endregion

        #region IQlmLicense Members

        /// <summary>
        /// Returns this same instance, typed as IQlmLicense.
        /// </summary>
        public IQlmLicense GetInterface()
        {
            return this;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Load properties from another <see cref="QlmLicense"/> instance.
        /// </summary>
        /// <param name="qlm"><see cref="QlmLicense"/> instance from which to load the properties..</param>
        private void CopySettingsFrom(QlmLicense qlm, bool copyTimerSettings)
        {
            // The runtime check runs before anything is copied, and DefineProduct comes before the
            // other properties, so the product identity and keys are set on netLicenseMgr first.
            VerifyRuntimeEnvironment();
            this.DefineProduct(qlm.ProductID, qlm.ProductName, qlm.MajorVersion, qlm.MinorVersion, qlm.EncryptionKey, qlm.GUID);
            this.PublicKey = qlm.PublicKey;
            this.PrivateKey = qlm.PrivateKey;
            this.CommunicationProtocolType = qlm.CommunicationProtocolType;
            this.FloatingDbPassword = qlm.FloatingDbPassword;
            this.StoreKeysOptions = qlm.StoreKeysOptions;
            this.StoreKeysLocation = qlm.StoreKeysLocation;
            this.StoreKeysCommonDataFilename = qlm.StoreKeysCommonDataFilename;
            this.StoreKeysCommonDataFolder = qlm.StoreKeysCommonDataFolder;
            this.CommunicationEncryptionKey = qlm.CommunicationEncryptionKey;
            this.AdminEncryptionKey = qlm.AdminEncryptionKey;
            this.BackwardCompatible = qlm.BackwardCompatible;
            this.EnableDRSite = qlm.EnableDRSite;
            this.EnableFastPing = qlm.EnableFastPing;
            this.EnableRedirectUrl = qlm.EnableRedirectUrl;
            this.FloatingLicenseMaxOfflineDuration = qlm.FloatingLicenseMaxOfflineDuration;
            this.EnableClientLanguageDetection = qlm.EnableClientLanguageDetection;
            this.LicenseEngineLibrary = qlm.LicenseEngineLibrary;
            this.LimitTerminalServerInstances = qlm.LimitTerminalServerInstances;
            this.LoadDllFromMemory = qlm.LoadDllFromMemory;
            this.OverrideEncryptionKey = qlm.OverrideEncryptionKey;
            this.ProxyDomain = qlm.ProxyDomain;
            this.ProxyHost = qlm.ProxyHost;
            this.ProxyPassword = qlm.ProxyPassword;
            this.ProxyPort = qlm.ProxyPort;
            this.ProxyUser = qlm.ProxyUser;
            this.SimulatedDateTime = qlm.SimulatedDateTime;
            this.Timeout = qlm.Timeout;
            this.AllowGenericKeys = qlm.AllowGenericKeys;
            this.UseProxyServer = qlm.UseProxyServer;
            this.ValidateDllIntegrity = qlm.ValidateDllIntegrity;
            this.VerifyTrust = qlm.VerifyTrust;
            this.Write32bitRegistryEntries = qlm.Write32bitRegistryEntries;
            this.PingDateFormat = qlm.PingDateFormat;
            this.DefaultWebServiceUrl = qlm.DefaultWebServiceUrl;
            this.FavorMachineLevelLicenseKey = qlm.FavorMachineLevelLicenseKey;
            this.ReadPreviousVersionKeys = qlm.ReadPreviousVersionKeys;
            this.ReadIsLicensePathFromRegistry = qlm.ReadIsLicensePathFromRegistry;
            this.EncryptionAlgorithm = qlm.EncryptionAlgorithm;
            this.ExeWrapperShowWizardBeforeExpiry = qlm.ExeWrapperShowWizardBeforeExpiry;
            this.FloatingLicenseDbPath = qlm.FloatingLicenseDbPath;
            this.DateTamperingGracePeriod = qlm.DateTamperingGracePeriod;
            this.EvaluationPerUser = qlm.EvaluationPerUser;
            this.EnableMultibyte = qlm.EnableMultibyte;
            this.EnableSoapExtension = qlm.EnableSoapExtension;
            this.Version = qlm.Version;
            this.OverrideKeyStoreRegistry = qlm.OverrideKeyStoreRegistry;
            this.RsaPublicKey = qlm.RsaPublicKey;
            this.PreviousRsaPublicKeys = qlm.PreviousRsaPublicKeys;
            this.PreviousPublicKeys = qlm.PreviousPublicKeys;
            this.PublishAnalytics = qlm.PublishAnalytics;
            this.DownloadLicenseFile = qlm.DownloadLicenseFile;
            this.DownloadProductProperties = qlm.DownloadProductProperties;
            this.ApplicationVersion = qlm.ApplicationVersion;
            this.MaxDaysOffline = qlm.MaxDaysOffline;
            this.MaxDaysOfflineDuringTrial = qlm.MaxDaysOfflineDuringTrial;
            this.MaxDaysOfflineTimerEnabled = qlm.MaxDaysOfflineTimerEnabled;
            this.ExpiryDateRoundHoursUp = qlm.ExpiryDateRoundHoursUp;
            // These two are copied field to field, bypassing any property setter logic.
            this.offlinePeriodExceededAction = qlm.offlinePeriodExceededAction;
            this.licenseBindingPerFeature = qlm.licenseBindingPerFeature;
            this.SimulateNoConnectivity = qlm.SimulateNoConnectivity;
            // The timer frequency and server-side validation flag are copied only on request, so a
            // copy can keep its own timer behaviour.
            if (copyTimerSettings)
            {
                this.QlmTimerFrequency = qlm.QlmTimerFrequency;
                this.ValidateOnServer = qlm.ValidateOnServer;
            }
        }


        /// <summary>
        /// Reads the configured log path and inserts "_app" before the extension, for example
        /// logs/lic.log becomes logs/lic_app.log. An empty or missing value is returned unchanged.
        /// </summary>
        private static string GetLogFilePath()
        {
            string filename = IsCommonStore.ReadData("IsProductLicenseFile", "LogFile");
            if (!string.IsNullOrEmpty(filename))
            {
                string ext = Path.GetExtension(filename);
                filename = Path.Combine(Path.GetDirectoryName(filename), Path.GetFileNameWithoutExtension(filename)) + "_app" + ext;
            }
            return filename;
        }

        /// <summary>
        /// Resolves the log path once and stores it in the static qlmLogFile. Off Windows it uses
        /// the common store. On Windows it checks the current-user registry first, then local
        /// machine.
        /// </summary>
        internal static void InitializeLogFile()
        {
            string filename;
            try
            {
                if (!OperatingSystem.IsWindows())
                {
                    qlmLogFile = GetLogFilePath();
                    return;
                }

                //use HKCU or HKLM so that it can be initialised for all
                string lf = IsRegistryKey.GetStringValue(Registry.CurrentUser, "IsProductLicenseFile", "LogFile");
                // HKLM is consulted only when HKCU has no LogFile value, so a per-user setting
                // overrides the machine-wide one.
                if (String.IsNullOrEmpty(lf))
                {
                    lf = IsRegistryKey.GetStringValue(Registry.LocalMachine, "IsProductLicenseFile", "LogFile");
                }
                if (!String.IsNullOrEmpty(lf))
                {
                    filename = Path.GetExtension(lf);
                    // A LogFile value gets the same "_app" suffix that GetLogFilePath adds, and it
                    // wins over LogFileApp.
                    qlmLogFile = Path.Combine(Path.GetDirectoryName(lf), Path.GetFileNameWithoutExtension(lf)) + "_app" + filename;
                    return;
                }


                // LogFileApp is the fallback, used as the full path without any suffix.
                lf = IsRegistryKey.GetStringValue(Registry.CurrentUser, "IsProductLicenseFile", "LogFileApp");
                if (String.IsNullOrEmpty(lf))
                {
                    lf = IsRegistryKey.GetStringValue(Registry.LocalMachine, "IsProductLicenseFile", "LogFileApp");
                }
                if (!String.IsNullOrEmpty(lf))
                {
                    qlmLogFile = lf;
                }
            }
            catch 
            {
            }
            finally
            {
                // The finally block also runs after the early returns. An empty path leaves the
                // previous QlmLogEvent setting unchanged.
                if (!String.IsNullOrEmpty(qlmLogFile))
                {
                    QlmLogEvent.QlmLogFile = qlmLogFile;
                }
            }
        }


        #endregion

        #region Dispose
        /// <summary>
        /// Finalizer for instances that were never disposed; it runs the same cleanup as Dispose().
        /// </summary>
        ~QlmLicense()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }

        /// <summary>
        /// The disposing argument isn't checked, so finalizer and explicit disposal do the same
        /// work. The disposed flag makes every call after the first do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                if (this.qlmTimer != null)
                {
                    this.qlmTimer.Dispose();
                }
                // The log writer is static, so this closes it for every instance, not only this
                // one. Errors on close are ignored and the reference is cleared either way.
                if (qlmLogWriter != null)
                {
                    try
                    {
                        qlmLogWriter.Close();
                    }
                    catch { }
                    qlmLogWriter = null;
                }
                // Note disposing has been done.
                disposed = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            // Cleanup has already run, so the finalizer would have nothing left to do.
            GC.SuppressFinalize(this);
        }
#endregion


        [SecuritySafeCritical]
        public bool DefineProduct(int productID, string productName, int majorVersion, int minorVersion, string encryptionKey, string persistenceKey)
        {
            // These are stored before the manager call and stay set even if it returns false.
            this.guid = persistenceKey;
            this.encryptionKey = encryptionKey;
            this.productName = productName;
            this.productDefinedWithDotNetLib = true;
            return this.netLicenseMgr.DefineProduct(productID, productName, majorVersion, minorVersion, encryptionKey, persistenceKey);
        }

        [SecuritySafeCritical]
        public string ValidateLicense(string licenseKey)
        {
            // Empty or null keys set the manager's status to 8 and return a resource message
            // instead of XML, without reaching the integrity check or the manager.
            if (string.IsNullOrEmpty(licenseKey))
            {
                this.netLicenseMgr.Status = 8;

                return Resources.Res_LicenseKeyEmpty; // License Key is empty.
            }

            string result = string.Empty;
            // ValidateIntegrity fills result with its message; when it fails, that message is
            // returned in place of license XML.
            if (validateIntegrity && !ValidateIntegrity(ref result))
            {
                return result;
            }

            string strXml = string.Empty;

            if (UseDotNetLib)
            {
                // On failure, an empty string is returned only when backward compatibility is on,
                // the key did not decode, and the .NET library isn't the only engine. In every
                // other case the manager's XML is returned whether validation succeeded or not.
                if (!netLicenseMgr.ValidateLicense(licenseKey, out strXml))
                {
                    if (backwardCompatible && !LicenseDecodedCorrectly && !UseDotNetLibOnly)
                        return string.Empty;
                }

                return strXml;
            }

            // When the .NET library isn't in use, nothing is validated and the result is empty.
            return string.Empty;
        }

        [SecuritySafeCritical]
        public ELicenseStatus GetStatus()
        {
            string result;
            // If IsDllPresent returns true, the status is the enum value for 1 and the manager is
            // not asked.
            if (IsDllPresent(out result))
            {
                return (ELicenseStatus)1;
            }



            // The manager's integer status is cast directly, so the two numbering schemes must
            // match.
            return (ELicenseStatus)netLicenseMgr.GetStatus();
        }



        [SecuritySafeCritical]
        public string CreateLicenseKey(DateTime expiryDate, int ExpiryDuration)
        {
            // Forwards unchanged; this overload takes no computer ID, so there is no encoding
            // step.
            return netLicenseMgr.CreateLicenseKey(expiryDate, ExpiryDuration);
        }


        [SecuritySafeCritical]
        public string CreateLicenseKeyEx(ELicenseType licenseType, string computerID)
        {
            // Every overload that takes a computer ID passes it through ToBase64IfMultibyte before
            // forwarding it. The license type is cast by its numeric value to the manager's enum.
            computerID = ToBase64IfMultibyte(computerID);
            return netLicenseMgr.CreateLicenseKeyEx((MelleVio.ELicenseType)licenseType, computerID);
        }

        [SecuritySafeCritical]
        public string CreateLicenseKeyEx2(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID)
        {
            computerID = ToBase64IfMultibyte(computerID);
            return netLicenseMgr.CreateLicenseKeyEx2(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID);
        }

        [SecuritySafeCritical]
        public string CreateLicenseKeyEx3(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID, int features)
        {
            computerID = ToBase64IfMultibyte(computerID);
            // Features are passed as one int here, as an int array in Ex4 and as a string in Ex5,
            // with everything else identical to Ex2.
            return netLicenseMgr.CreateLicenseKeyEx3(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID, features);
        }

        [SecuritySafeCritical]
        public string CreateLicenseKeyEx4(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID, int[] features)
        {
            computerID = ToBase64IfMultibyte(computerID);
            return netLicenseMgr.CreateLicenseKeyEx4(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID, features);
        }

        [SecuritySafeCritical]
        public string CreateLicenseKeyEx5(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID, string features)
        {
            computerID = ToBase64IfMultibyte(computerID);
            return netLicenseMgr.CreateLicenseKeyEx5(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID, features);
        }

    }
}
