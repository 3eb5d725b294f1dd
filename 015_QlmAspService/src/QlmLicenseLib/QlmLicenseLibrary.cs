/*
 * A COM-visible license object that forwards product definition, key creation, validation and
 * status queries to a managed license manager held in netLicenseMgr, keeping copies of some values
 * such as product name and keys on itself. Validation rejects an empty key and, when
 * validateIntegrity is set, a failed signature check before reaching the manager; the status query
 * checks an instance-limit condition first. CopyLicenseSettings clones most settings from another
 * instance. The log file path and log writer are static, so every instance shares them; disposing
 * any instance closes that writer, and InitializeLogFile resolves its path from the registry or,
 * off Windows, from a platform helper.
 */
using System;
using System.Text;
using Microsoft.Win32;
using MelleVio;
using System.IO;
using System.Threading;
using System.Management;
using System.Runtime.InteropServices;
using System.Web;
using System.Security;
using System.IO.Compression;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Linq;
using System.Net.Mail;
#pragma warning disable 0612


namespace QlmLicenseLib
{
    [System.Serializable]
    [ProgId("Bratelor.QlmLicense")]
    [Guid("767AB2C7-C527-42C4-9874-8FCABD40B755")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Constructor ,Public Variables

        #region Constructor

        /// <summary>
        /// Turns a native function pointer into a managed delegate of the
        /// QlmOfflinePeriodExceededCallback type and stores it, replacing any earlier callback. The
        /// pointer must refer to a function whose signature matches that delegate, and
        /// Marshal.GetDelegateForFunctionPointer throws for IntPtr.Zero, so a native caller cannot
        /// clear the callback through this method.
        /// </summary>
        public void SetOfflinePeriodExceededCallback(IntPtr function_pointer)
        {
            offlinePeriodExceededCallack = (QlmOfflinePeriodExceededCallback)Marshal.GetDelegateForFunctionPointer(function_pointer, typeof(QlmLicense.QlmOfflinePeriodExceededCallback));
        }

        /// <summary>
        /// Returns this same object typed as IQlmLicense, so a COM client holding the class can
        /// obtain its interface view without a cast.
        /// </summary>
        public IQlmLicense GetInterface()
        {
            return this;
        }

        #endregion

        #region Public Variables

        #region General



        public event OfflinePeriodExceeded_EventHandler OfflinePeriodExceeded_Event;

        public const uint DEF_BOXEDAPPSDK_OPTION__INHERIT_OPTIONS = 0x00000008;



        public const string QLM_ENGINE_VERSION = "6.0.00";

        private string[] qlmVersions;

        private IntPtr islicensedll;
        private bool readKeysTryDecryptFirst;
        private bool debugMode;
        private bool productDefinedWithDotNetLib;
        private ELicenseEngineLibrary licenseEngineLibrary;

        /// <summary>
        /// Holds the persistence key passed to DefineProduct, despite the field name.
        /// </summary>
        private string guid;
        private string encryptionKey;
        private string defaultWebServiceUrl;
        private string engineVersion;
        private string overrideEncryptionKey;
        private string productName;
        private DateTime dtMin;
        private bool verifyTrust;
        private bool backwardCompatible;
        private bool limitTerminalServerInstances;
        private bool favorMachineLevelLicenseKey;
        private bool readPreviousVersionKeys;
        private bool readIsLicensePathFromRegistry;
        private EStoreKeysTo storeKeysTo;
        private EStoreKeysOptions storeKeysOption;
        private string storeKeysCommonDataFolder;
        private string storeKeysCommonDataFilename;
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
        /// <summary>
        /// Feature values taken from another instance by CopyLicenseSettings through
        /// AssignFeatures, and only when that call's loadDlls argument is true.
        /// </summary>
        private int[] FEATURES;
        private SecureString ssLanguageEncoding;
        private QlmEncryptionAlgorigthm encryptionAlgorithm;
        private int exeWrapperShowWizardBeforeExpiry;
        private bool loadDllFromMemory;
        private bool registrationFreeAssembly;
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
        private int communicationProtocolType;
        private ELicenseBinding licenseBinding;
        private int maxCompressedDataChunk;
        #endregion

        /// <summary>
        /// Copies nearly every setting field from winFormsLicense into this instance.
        /// Reference-typed fields such as qlmHardware, encryptionEncoding and the string fields are
        /// assigned, not cloned, so both instances then point to the same objects. The seven
        /// SoftwareKeyOption values are routed through ValidateOptions rather than assigned, so
        /// whatever that method applies runs on each copied value. Fields left untouched include
        /// netLicenseMgr, licenseMgr, qlmTimer, wsUtils, validateIntegrity, licenseBinding and
        /// evaluationLicenseKey, so the copy keeps its own manager, timer and integrity setting.
        /// </summary>
        private void CopyLicenseSettings(QlmLicense winFormsLicense, bool loadDlls)
        {
            this.licenseFilePath = winFormsLicense.licenseFilePath;
            this.productPropertiesFilePath = winFormsLicense.productPropertiesFilePath;
            this.overrideKeyStoreRegistry = winFormsLicense.overrideKeyStoreRegistry;
            this.pingDateFormat = winFormsLicense.pingDateFormat;
            this.rsaPublicKey = winFormsLicense.rsaPublicKey;
            this.previousRsaPublicKeys = winFormsLicense.previousRsaPublicKeys;
            this.publishAnalytics = winFormsLicense.publishAnalytics;
            this.previousPublicKeys = winFormsLicense.previousPublicKeys;
            this.downloadLicenseFile = winFormsLicense.downloadLicenseFile;
            this.downloadProductProperties = winFormsLicense.downloadProductProperties;
            this.applicationVersion = winFormsLicense.applicationVersion;
            // Each option is read from the source with GetComputerProfileOptionsVariable and
            // written here through ValidateOptions, one call per option, in a fixed order.
            this.ValidateOptions(SoftwareKeyOption.SoftwareKey_ValidatePeriodically, winFormsLicense.GetComputerProfileOptionsVariable(SoftwareKeyOption.SoftwareKey_ValidatePeriodically));
            this.ValidateOptions(SoftwareKeyOption.SoftwareKey_OfflineActivation, winFormsLicense.GetComputerProfileOptionsVariable(SoftwareKeyOption.SoftwareKey_OfflineActivation));
            this.ValidateOptions(SoftwareKeyOption.SoftwareKey_OnlineActivation, winFormsLicense.GetComputerProfileOptionsVariable(SoftwareKeyOption.SoftwareKey_OnlineActivation));
            this.ValidateOptions(SoftwareKeyOption.SoftwareKey_LicenseExpiryValidation, winFormsLicense.GetComputerProfileOptionsVariable(SoftwareKeyOption.SoftwareKey_LicenseExpiryValidation));
            this.ValidateOptions(SoftwareKeyOption.SoftwareKey_PerformanceOptimization, winFormsLicense.GetComputerProfileOptionsVariable(SoftwareKeyOption.SoftwareKey_PerformanceOptimization));
            this.ValidateOptions(SoftwareKeyOption.SoftwareKey_WriteLicenseInfoToRegistry, winFormsLicense.GetComputerProfileOptionsVariable(SoftwareKeyOption.SoftwareKey_WriteLicenseInfoToRegistry));
            this.ValidateOptions(SoftwareKeyOption.SoftwareKey_ValidateOnServer, winFormsLicense.GetComputerProfileOptionsVariable(SoftwareKeyOption.SoftwareKey_ValidateOnServer));
            this.defaultWebServiceUrl = winFormsLicense.defaultWebServiceUrl;
            this.productName = winFormsLicense.productName;
            this.verifyTrust = winFormsLicense.verifyTrust;
            this.backwardCompatible = winFormsLicense.backwardCompatible;
            this.limitTerminalServerInstances = winFormsLicense.limitTerminalServerInstances;
            this.favorMachineLevelLicenseKey = winFormsLicense.favorMachineLevelLicenseKey;
            this.readPreviousVersionKeys = winFormsLicense.readPreviousVersionKeys;
            this.readIsLicensePathFromRegistry = winFormsLicense.readIsLicensePathFromRegistry;
            this.storeKeysTo = winFormsLicense.storeKeysTo;
            this.storeKeysOption = winFormsLicense.storeKeysOption;
            this.storeKeysCommonDataFolder = winFormsLicense.storeKeysCommonDataFolder;
            this.storeKeysCommonDataFilename = winFormsLicense.storeKeysCommonDataFilename;
            this.readKeysTryDecryptFirst = winFormsLicense.readKeysTryDecryptFirst;
            this.serverLicenseValid = winFormsLicense.serverLicenseValid;
            this.encryptionKey = winFormsLicense.encryptionKey;
            this.throwExceptionOnMissingDll = winFormsLicense.throwExceptionOnMissingDll;
            this.enableMultibyte = winFormsLicense.enableMultibyte;
            this.encryptionAlgorithm = winFormsLicense.encryptionAlgorithm;
            this.guid = winFormsLicense.guid;
            this.maxDaysOffline = winFormsLicense.maxDaysOffline;
            this.maxDaysOfflineDuringTrial = winFormsLicense.maxDaysOfflineDuringTrial;
            this.maxDaysOfflineTimerEnabled = winFormsLicense.maxDaysOfflineTimerEnabled;
            this.maxServerSideValidationFrequency = winFormsLicense.maxServerSideValidationFrequency;
            this.enforceServerSideValidationFrequency = winFormsLicense.enforceServerSideValidationFrequency;
            this.offlinePeriodExceededAction = winFormsLicense.offlinePeriodExceededAction;
            this.qlmTimerFrequency = winFormsLicense.qlmTimerFrequency;
            this.qlmTimerDelayStart = winFormsLicense.qlmTimerDelayStart;
            this.minTimerFrequencyHostedServers = winFormsLicense.minTimerFrequencyHostedServers;
            this.maxServerSideValidationFrequencyHostedServers = winFormsLicense.maxServerSideValidationFrequencyHostedServers;
            this.exeWrapperShowWizardBeforeExpiry = winFormsLicense.exeWrapperShowWizardBeforeExpiry;
            this.loadDllFromMemory = winFormsLicense.loadDllFromMemory;
            this.favorLoadDllFromMemory = winFormsLicense.favorLoadDllFromMemory;
            this.registrationFreeAssembly = winFormsLicense.registrationFreeAssembly;
            this.enableSoapExtension = winFormsLicense.enableSoapExtension;
            this.disableExtractDllToDisk = winFormsLicense.disableExtractDllToDisk;
            this.communicationProtocolType = winFormsLicense.communicationProtocolType;
            this.enableFastPing = winFormsLicense.enableFastPing;
            this.floatingLicenseMaxOfflineDuration = winFormsLicense.floatingLicenseMaxOfflineDuration;
            this.floatingLicenseDbPath = winFormsLicense.floatingLicenseDbPath;
            this.prompt = winFormsLicense.prompt;
            this.encryptionEncoding = winFormsLicense.encryptionEncoding;
            this.sdkLicense = winFormsLicense.sdkLicense;
            this.simulateNoConnectivity = winFormsLicense.simulateNoConnectivity;
            this.computerID = winFormsLicense.computerID;
            this.qlmHardware = winFormsLicense.qlmHardware;
            this.assemblyName = winFormsLicense.assemblyName;
            // When loadDlls is false, FEATURES keeps whatever value this instance already had;
            // licenseBindingPerFeature is copied in both cases.
            if (loadDlls)
                this.AssignFeatures(winFormsLicense.FEATURES);
            this.licenseBindingPerFeature = winFormsLicense.licenseBindingPerFeature;
        }

        /// <summary>
        /// Fixed-width, 24-hour patterns; RETURN_DATE_FORMAT drops the seconds, and the date-only
        /// and time-only forms split DATE_FORMAT at its space.
        /// </summary>
        public const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";
        public const string DATE_ONLY_FORMAT = "yyyy-MM-dd";
        public const string TIME_ONLY_FORMAT = "HH:mm:ss";
        public const string RETURN_DATE_FORMAT = "yyyy-MM-dd HH:mm";

        private const string THIS_MODULE = "QlmLicenseLib";
        #region Dispose Constructs
        /// <summary>
        /// Set at the end of the first Dispose call so repeated calls do nothing.
        /// </summary>
        private bool disposed = false;
        #endregion

        #region WebMethodCallsInformation

        private System.Threading.Timer qlmTimer;
        /// <summary>
        /// Static, so this flag is shared by every instance rather than tracked per timer.
        /// </summary>
        private static bool inTimerCallback = false;
        private int qlmTimerFrequency = 0;

        private int qlmTimerDelayStart;

        private int minTimerFrequencyHostedServers;
        private int maxServerSideValidationFrequencyHostedServers;

        #endregion

        /// <summary>
        /// Both log fields are static: one path and one writer serve all instances in the process.
        /// </summary>
        private static string qlmLogFile;
        private static StreamWriter qlmLogWriter;


        #region Native Methods
        /// <summary>
        /// Starts as IntPtr.Zero; nothing shown here assigns it.
        /// </summary>
        private IntPtr licenseMgr = IntPtr.Zero;
        private MelleVio.LicenceManager netLicenseMgr;

        #endregion

        #region WebServices

        protected bool unicodeEncryptionEncoding = false;
        protected Encoding encryptionEncoding;

        private string[] IDE_ENVIRONMENTS;

        private string[] ALLLOWED_IDE_ENVIRONMENTS;
        protected QlmWebServiceUtils wsUtils;
        protected EComputerType myComputerType;

        private bool validateIntegrity = false;
        private bool write32bitRegistryEntries;
        protected bool enableSoapExtension = false;

        #endregion

        #endregion
        #endregion

        #region Public Setters,Getters ,Methods
        /// <summary>
        /// Win32 call that reports whether a user-mode debugger is attached to the current process.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        internal static extern bool IsDebuggerPresent();

        /// <summary>
        /// Win32 call that writes its answer into pbDebuggerPresent and returns false on failure;
        /// SetLastError lets Marshal.GetLastWin32Error read the failure code.
        /// </summary>
        [DllImport("kernel32.dll", ExactSpelling = true, SetLastError = true)]
        static extern bool CheckRemoteDebuggerPresent(IntPtr hProcess, ref bool pbDebuggerPresent);
        #region Dispose

        /// <summary>
        /// This function releases managed and unmanaged objects
        /// is recommended that you expose the Dispose method by
        /// implementing the IDisposable interface.
        /// </summary>
        /// <param name="disposing">Indicates that a disposal mode. i.e : If disposing equals true, managed and unmanaged objects can be disposed. If false, only unmanaged objects can be disposed.</param>
        /// <remarks>
        /// This function is called by user code.
        /// </remarks>
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                // The timer is disposed whatever the disposing argument is, and before the log
                // writer is closed.
                if (qlmTimer != null)
                    qlmTimer.Dispose();

                // Because the writer is static, closing it here ends logging for every other
                // instance as well.
                if (qlmLogWriter != null)
                {
                    // Errors from Close are swallowed so that disposal continues and the disposed
                    // flag still gets set.
                    try
                    {
                        qlmLogWriter.Close();

                    }
                    catch { };

                    // Cleared even when Close threw, so later Dispose calls on other instances
                    // skip the writer instead of closing it again.
                    qlmLogWriter = null;
                }

                disposed = true;
            }
        }
        /// <summary>
        /// This function releases managed and unmanaged objects. 
        /// Do not override this method.
        /// </summary>
        /// <remarks>
        /// This function is called by user code.
        /// </remarks>		
        #endregion

        public void Dispose()
        {
            // Dispose of unmanaged resources.
            Dispose(true);
            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        #region Implementation of Unmanaged licensing related Calls



        /// <summary>
        /// Stores the product name, persistence key (into guid) and encryption key on this object
        /// before forwarding, so those fields hold the arguments even when the manager returns
        /// false. It also marks the product as defined through the managed library.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public bool DefineProduct(int productID, string productName, int majorVersion, int minorVersion, string encryptionKey, string persistenceKey)
        {
            productDefinedWithDotNetLib = true;
            this.productName = productName;
            this.guid = persistenceKey;
            this.encryptionKey = encryptionKey;
            return netLicenseMgr.DefineProduct(productID, productName, majorVersion, minorVersion, encryptionKey, persistenceKey);
        }

        /// <summary>
        /// Returns an error message string rather than a bool. A null or empty key sets error code
        /// 8 on the manager and returns the manager's message for it. When validateIntegrity is set
        /// and the signature check fails, the text that check put in trustedPathError is returned.
        /// Only after both checks does the manager see the key.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public string ValidateLicense(string licenseKey)
        {
            if (IsNullOrEmpty(licenseKey))
            {
                netLicenseMgr.SetLastError(8);
                return netLicenseMgr.GetErrorMsg();
            }


            string trustedPathError = string.Empty;
            if (validateIntegrity && !IsQlmLibSignedByZenvotor(ref trustedPathError))
            {
                return trustedPathError;
            }

            string err = string.Empty;
            // When IsLicenseTracesEnabled returns false the manager is never called and the method
            // returns an empty string.
            if (IsLicenseTracesEnabled())
            {
                if (!netLicenseMgr.ValidateLicense(licenseKey, ref err) && backwardCompatible && !IsQlmLibSignedByZenvotor() && !OK())
                {
                    return string.Empty;
                }

                // err is filled by the manager through its ref argument, so this returns whatever
                // text validation left there.
                return err;
            }


            return string.Empty;
        }
        /// <summary>
        /// When the instance check reports too many running instances, EKeyExceededAllowedInstances
        /// is returned and the manager is not consulted. Otherwise the manager's status value is
        /// cast to ELicenseStatus, which relies on both sides using the same numeric values.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public ELicenseStatus GetStatus()
        {
            string err = string.Empty;
            if (IsQlmMethodsInaccessibleAndTooMuchInstancesRunning(ref err))
            {
                return ELicenseStatus.EKeyExceededAllowedInstances;
            }


            return (ELicenseStatus)netLicenseMgr.GetStatus();
        }
        /// <summary>
        /// Forwarded unchanged; unlike the Ex variants there is no computer ID to adjust.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public string CreateLicenseKey(DateTime expiryDate, int ExpiryDuration)
        {
            return netLicenseMgr.CreateLicenseKey(expiryDate, ExpiryDuration);
        }



        /// <summary>
        /// The computer ID goes through AdjustComputerIDForMultibyte before it reaches the manager,
        /// and the license type is cast to MelleVio.ELicenseType by its numeric value, so the two
        /// enumerations must stay aligned.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public string CreateLicenseKeyEx(ELicenseType licenseType, string computerID)
        {
            computerID = AdjustComputerIDForMultibyte(computerID);
            return netLicenseMgr.CreateLicenseKeyEx((MelleVio.ELicenseType)licenseType, computerID);
        }
        /// <summary>
        /// Same adjustment and cast as CreateLicenseKeyEx, adding expiry date, duration and a
        /// license count.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public string CreateLicenseKeyEx2(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID)
        {
            computerID = AdjustComputerIDForMultibyte(computerID);
            return netLicenseMgr.CreateLicenseKeyEx2(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID);
        }

        /// <summary>
        /// Features are passed as one Int32 here; Ex4 takes an Int32 array and Ex5 a string, and
        /// otherwise the three behave alike.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public string CreateLicenseKeyEx3(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID, Int32 features)
        {
            computerID = AdjustComputerIDForMultibyte(computerID);

            return netLicenseMgr.CreateLicenseKeyEx3(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID, features);
        }

        [System.Security.SecuritySafeCritical]
        public string CreateLicenseKeyEx4(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID, Int32[] features)
        {
            computerID = AdjustComputerIDForMultibyte(computerID);
            return netLicenseMgr.CreateLicenseKeyEx4(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID, features);
        }
        [System.Security.SecuritySafeCritical]
        public string CreateLicenseKeyEx5(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID, string features)
        {
            computerID = AdjustComputerIDForMultibyte(computerID);
            return netLicenseMgr.CreateLicenseKeyEx5(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID, features);
        }


        [System.Security.SecuritySafeCritical]
        public bool IsEvaluation()
        {
            return netLicenseMgr.IsEvaluation();
        }

        [System.Security.SecuritySafeCritical]
        public bool IsValid()
        {
            return netLicenseMgr.IsValid();
        }

        #endregion


        #region More Validation Methods
        /// <summary>
        /// Delegates to the four-argument ValidateLicenseEx3 overload, passing false for both
        /// trailing flags.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public string ValidateLicenseEx(string licenseKey, string computerID)
        {
            return ValidateLicenseEx3(licenseKey, computerID, false, false);
        }

        /// <summary>
        /// Passes an empty computer ID and a trailing false, so the six-argument overload receives
        /// the binding and the two flags unchanged.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public string ValidateLicenseEx3(string licenseKey, ELicenseBinding licenseBinding, bool skipWrites, bool skipExpiryValidation)
        {
            string computerID = string.Empty;
            return ValidateLicenseEx3(licenseKey, computerID, licenseBinding, skipWrites, skipExpiryValidation, false);
        }

        #endregion
        #endregion

        #region Public Constants

        /// <summary>
        /// Static, so the list is shared by all instances.
        /// </summary>
        private static string[] hostedServers;
        private string evaluationLicenseKey;
        #endregion

        private static ELicenseModel[] v6LicenseModels;

        #region Initialize Product

        private QlmOfflinePeriodExceededCallback offlinePeriodExceededCallack;

        #endregion

        #region QlmLicenseLibrary Options Precedence

        private ulong[] fileSignatures;

        /// <summary>
        /// Reads a configured path and, when one is found, inserts a fixed suffix between the file
        /// name and its extension, keeping the directory. For example, a configured path
        /// C:\data\qlm.xml becomes C:\data\qlm followed by that suffix and then .xml. A null or
        /// empty result is returned as is.
        /// </summary>
        private static string GetDataFolder()
        {
            string path = ReadConfiguredPath(StringDecoder.GetMessage(478670), StringDecoder.GetMessage(478685));
            if (!((path == null) || (path == string.Empty)))
            {
                string extension = Path.GetExtension(path);
                path = string.Concat(Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path)), StringDecoder.GetMessage(478697), extension);
            }
            return path;
        }

        /// <summary>
        /// Sets the static qlmLogFile. Off Windows the path comes from MonoInteropQLMLibraryNew; on
        /// Windows a configured file value is read from HKCU and then from HKLM under the same key.
        /// Any exception is swallowed, and qlmLogFile is not reset first, so a value set earlier
        /// survives a failed lookup. The finally block prints the path to the console whenever one
        /// is set, including after an exception.
        /// </summary>
        internal static void InitializeLogFile()
        {
            try
            {
                if (!DebuggerChecker.IsWindows())
                {
                    qlmLogFile = MonoInteropQLMLibraryNew.getQLMLogFullPath();
                }
                else
                {
                    string path = PluginFramework.GetString(Microsoft.Win32.Registry.CurrentUser, QlmLicense.QLM_KEY_LOCATION_HKCU_PLUGINS, QlmLicense.CAPTURE_QLM_LOG_REGISTRY_FILE);
                    // The machine-wide entry is read only when the per-user entry is missing or
                    // empty, so a per-user value takes precedence.
                    if ((path == null) || (path == string.Empty))
                    {
                        path = PluginFramework.GetString(Microsoft.Win32.Registry.LocalMachine, QlmLicense.QLM_KEY_LOCATION_HKCU_PLUGINS, QlmLicense.CAPTURE_QLM_LOG_REGISTRY_FILE);
                    }

                    if ((path == null) || (path == string.Empty))
                    {
                        string captureLog = PluginFramework.GetString(Microsoft.Win32.Registry.CurrentUser, QlmLicense.QLM_KEY_LOCATION_HKCU_PLUGINS, QlmLicense.CAPTURE_QLM_LOG_REGISTRY);
                        if ((captureLog == null) || (captureLog == string.Empty))
                        {
                            PluginFramework.GetString(Microsoft.Win32.Registry.LocalMachine, QlmLicense.QLM_KEY_LOCATION_HKCU_PLUGINS, QlmLicense.CAPTURE_QLM_LOG_REGISTRY);
                        }
                    }
                    else
                    {
                        string extension = Path.GetExtension(path);
                        qlmLogFile = string.Concat(Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path)), StringDecoder.GetMessage(478738), extension);
                    }
                }
            }
            catch
            {
            }
            finally
            {
                if (!((qlmLogFile == null) || (qlmLogFile == string.Empty)))
                {
                    nlConsole.WriteLine(qlmLogFile);
                }
            }

        }
        #endregion

    }
}
