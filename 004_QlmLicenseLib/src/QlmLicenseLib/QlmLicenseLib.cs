#nullable disable

using System;
using System.Threading;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using MelleVio;
using System.Security;
using System.Text;
using System.IO;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.ComponentModel;

namespace QlmLicenseLib
{
    [Serializable]
    [ProgId("Bratelor.QlmLicense")]
    [Guid("767AB2C7-C527-42C4-9874-8FCABD40B755")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public partial class QlmLicense : IQlmLicense, IDisposable
    {

        /// <summary>
        /// Reports only a debugger attached to the current process. A debugger attached from
        /// another process needs the check declared below.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "IsDebuggerPresent", ExactSpelling = true, CharSet = CharSet.Auto)]
        internal static extern bool IsDebuggerPresent();

        /// <summary>
        /// The return value tells whether the call succeeded, not whether a debugger exists; the
        /// detection result comes back through the ref flag. SetLastError lets a failed call be
        /// read with Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CheckRemoteDebuggerPresent", SetLastError = true, ExactSpelling = true)]
        static extern bool CheckRemoteDebuggerPresent(IntPtr hProcess, ref bool isDebuggerPresent);

        //Fields
        public event OfflinePeriodExceeded_EventHandler OfflinePeriodExceeded_Event;
        /// <summary>
        /// Set once the instance has been disposed, so a second Dispose call can tell the work was
        /// already done.
        /// </summary>
        private bool disposed = false;
        public const uint DEF_BOXEDAPPSDK_OPTION__INHERIT_OPTIONS = 8;
        public const string QLM_ENGINE_VERSION = "6.0.00";
        private const string THIS_MODULE = "QlmLicenseLib";
        /// <summary>
        /// Managed license manager; it may stay null until something assigns it.
        /// </summary>
        MelleVio.LicenceManager netLicenseMgr;
        bool readKeysTryDecryptFirst = false;
        bool debugMode = false;
        bool productDefinedWithDotNetLib = false;
        protected EComputerType myComputerType;
        bool validateIntegrity = false;
        bool verifyTrust;
        bool limitTerminalServerInstances = false;
        bool favorMachineLevelLicenseKey = false;
        bool readIsLicensePathFromRegistry = false;
        EStoreKeysTo storeKeysTo;
        bool serverLicenseValid = false;
        bool throwExceptionOnMissingDll;
        private bool maxDaysOfflineTimerEnabled = false;
        private bool validateOnServer = false;
        private bool publishAnalytics = false;
        private bool downloadLicenseFile = false;
        private bool downloadProductProperties = false;
        /// <summary>
        /// Stays null until features are assigned, so readers must handle a null array.
        /// </summary>
        private int[] FEATURES = null;
        private SecureString ssLanguageEncoding;
        private QlmEncryptionAlgorigthm encryptionAlgorithm;
        private bool registrationFreeAssembly;
        private bool favorLoadDllFromMemory;
        private bool disableExtractDllToDisk;
        private bool enableFastPing;
        private bool simulateNoConnectivity;
        /// <summary>
        /// The format strings use a 24-hour clock (HH), so no AM/PM marker is needed to parse them
        /// back. RETURN_DATE_FORMAT leaves out seconds and DATE_ONLY_FORMAT leaves out the time
        /// entirely.
        /// </summary>
        public const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";
        public const string DATE_ONLY_FORMAT = "yyyy-MM-dd";
        public const string TIME_ONLY_FORMAT = "HH:mm:ss";
        public const string RETURN_DATE_FORMAT = "yyyy-MM-dd HH:mm";
        // qlmVersions: part 005's plain copy is built (005 QlmLicenseLib/QlmLicense.Versions.cs).
        /// <summary>
        /// IntPtr.Zero here means no native handle has been obtained yet.
        /// </summary>
        IntPtr licenseMgr = IntPtr.Zero;
        IntPtr islicensedll = IntPtr.Zero;
        /// <summary>
        /// The default lets both engine libraries be used until a caller narrows the choice.
        /// </summary>
        ELicenseEngineLibrary licenseEngineLibrary = ELicenseEngineLibrary.Both;

        //The web services Utils class used by this LM to try to access a remote database
        protected QlmWebServiceUtils wsUtils = new QlmWebServiceUtils();

        //For 64 bit platform, QLM stores by default the key information in the 64 bit registry hive. Starting QLM 6
        //Our users have the option to read/store the keys information in both the 64 bit and the 32 bit registry hives
        private bool write32bitRegistryEntries = true;

        //Current product guid associated with the source code
        private string guid = ik.a(56670);
        //Current encryption key associated with the source code
        private string encryptionKey = ik.a(56697);
        //The default url of the remote database server
        private string defaultWebServiceUrl = String.Empty;

        //engine version
        private string engineVersion = ik.a(56647);

        //Use this variable when trying to override the encryption key in the source code
        private string overrideEncryptionKey = "";
        //Product name is passed at runtime
        private string productName = string.Empty;

        //Default min Date for VB6, Excel, Access
        private DateTime dtMin = new DateTime(1899, 12, 30);

        //By default we want to be backward compatible with QLM keys created with previous version
        private bool backwardCompatible = true;
        //Settings that specify whether the current version of the License Manager will try to read keys
        //written by previous versions
        private bool readPreviousVersionKeys = true;

        //Specify where product keys are stored
        //Options: EStoreKeysPerUser, EStoreKeysPerMachine, EStoreKeysPerUserAndMachine. 

        EStoreKeysOptions storeKeysOption = EStoreKeysOptions.EStoreKeysPerUserAndMachine;
        //Specify the common data folder where we can store product keys
        private string storeKeysCommonDataFolder = string.Empty;
        //Specify the common data filename where we can store product keys instead of using the registry
        private string storeKeysCommonDataFilename = string.Empty;

        //Strings can be encoded in Unicode, UTF8 or Default
        private bool enableMultibyte = true;

        //MaxDaysOffline is exposed as a public property -1 means no limit
        private int maxDaysOffline = -1;
        /// <summary>
        /// Uses the same -1 "no limit" rule as maxDaysOffline, but applies to the trial period.
        /// </summary>
        private int maxDaysOfflineDuringTrial = -1;
        //MaxServerSideValidationFrequency -> How many days can a license file be accepted by client before connecting to the server again to perform a server side validation
        //Typically a value higher than MaxDaysOffline
        private int maxServerSideValidationFrequency = -1;
        //EnforceServerSideValidationFrequency -> by default do not allow use again if user did not connect to the server before expiration date
        private bool enforceServerSideValidationFrequency = true;
        //Date of the last successsful server side validation
        private DateTime lastSuccessfulServerSideValidation = DateTime.MinValue;
        //This is the only action that can not be changed at runtime
        private EOfflinePeriodExceededAction offlinePeriodExceededAction = EOfflinePeriodExceededAction.DoNothing;

        //Used to validate embedded server licenses when end-user is offline
        private string rsaPublicKey = string.Empty;
        //The previous RSA public key can be useful if the developer had to migrate server across websites and when such is required to keep reasonable backward compatibility
        private string previousRsaPublicKeys = string.Empty;
        //The previous public keys can be useful if the developer had to migrate server across websites and when such is required to keep reasonable backward compatibility
        private string previousPublicKeys = string.Empty;

        //By default we do not know the application version
        private string applicationVersion = string.Empty;
        //Option that allows developers to specify the expected date/time format to contact the license web server
        private string pingDateFormat = ik.a(56689);

        //This option can be used in Unit testing, Add-ins etc...
        //For instance, use this option to force each regular host application to have their own QlmLicense registry system
        private string overrideKeyStoreRegistry = "";

        /// <summary>
        /// An empty string means no license file path has been set. This holds for the product
        /// properties path below as well.
        /// </summary>
        private string licenseFilePath = string.Empty;
        private string productPropertiesFilePath = string.Empty;
        //Specify automatic days before expiry date that Launcher or Wrapper Wizard will load
        private int exeWrapperShowWizardBeforeExpiry = 3;

        /// <summary>
        /// The default is true. Only the two constructors that take the flag accept a caller value,
        /// and they do not assign it, so it keeps its default there too.
        /// </summary>
        private bool loadDllFromMemory = true;
        //Handles SOAP extension
        protected bool enableSoapExtension = true;
        //Determine how long a floating license will be available offline
        private int floatingLicenseMaxOfflineDuration = 24;
        //in case of floatingLicense, path of the db
        private string floatingLicenseDbPath = string.Empty;
        //SDK license
        private string sdkLicense = string.Empty;
        //QlmHardware object
        private QlmHardware qlmHardware = new QlmHardware();
        //The computer ID in use
        private string computerID = string.Empty;
        //Store feature binding in this CSV string
        private string licenseBindingPerFeature = string.Empty;
        //Frequency of the qlm timer (in minutes) - default at 1 day
        private int qlmTimerFrequency = 1440;
        //QLM Timer delay start in minutes
        private int qlmTimerDelayStart = 60;
        //Minimum Timer Frequency for Hosted version
        private int minTimerFrequencyHostedServers = 720;
        //Minimum Server Side Validation Frquency for Hosted version
        private int maxServerSideValidationFrequencyHostedServers = 10;
        //QLM callback
        private QlmOfflinePeriodExceededCallback offlinePeriodExceededCallack;
        //Timer
        private Timer qlmTimer;
        /// <summary>
        /// This flag is static, so it is shared by every QlmLicense instance in the process, not
        /// only the one whose timer fired.
        /// </summary>
        private int communicationProtocolType = 0;
        //This variable is here to insure backward compatiblity with exe launcher->passing unicode converted back to ASCII after restarting a process
        protected bool unicodeEncryptionEncoding = true;
        //by default as set in NativeVB -> EncodingType.Unicode is better for regional support,
        //We keep the unicodeEncryptionEncoding for backward compatibilty of previously locked EXE with version <= 5.1.20
        protected System.Text.Encoding encryptionEncoding = Encoding.Unicode;
        //evaluationLicenseKey
        private string evaluationLicenseKey = string.Empty;
        //QLM-194: Add option to limit the chunk size of decompressed data
        private int maxCompressedDataChunk = 3 * 1024 * 1024;

        //License binding for the end-user
        private ELicenseBinding licenseBinding;
        //Set of All QLM V6 License Models (All but client side floating)
        // v6LicenseModels, inTimerCallback, qlmLogFile, qlmLogWriter and hostedServers stand in part 001 (QlmLicense.ComputerType.cs).

        //Known file signatures.
        //Sorted by start position, converted hex into ulong
        //This array is very useful in checking when developers are wrapping with QLM binary that is actually data.
        private ulong[] fileSignatures = {5636134627804395,//15
                            3290783968,//28
                            1040941207,//41
                            1461197054,//42
                            313883918,//48
                            1601824501,//59
                            2240065024,//77
                            1800894392,//82
                            2654133206,//118
                            2806220419,//122
                            4228069592,//157
                            2962024670,//225
                            3731381056,//255
                            3856290760,//256
                            3034104672,//267
                            2751735833};
        //193

        //Known IDE environments and signatures
        private string[] IDE_ENVIRONMENTS = { ik.a(56730),
                                              ik.a(56722),
                                              ik.a(56740),
                                              ik.a(56753),
                                              ik.a(56777)};
        /// <summary>
        /// Static, so the list is built once per process and shared by all instances. Each entry is
        /// decoded through ik.a when the type initializes.
        /// </summary>
        private string[] ALLLOWED_IDE_ENVIRONMENTS = { ik.a(56799), ik.a(56817), ik.a(56134), ik.a(56172), ik.a(56160), ik.a(56183) };

        /// <summary>
        /// Lets native or COM callers register the offline-period callback as a raw function
        /// pointer. Each call replaces any callback registered before it.
        /// </summary>
        public void SetOfflinePeriodExceededCallback(IntPtr function_pointer)
        {
            // A zero pointer makes GetDelegateForFunctionPointer throw ArgumentNullException. The
            // pointer must match the QlmOfflinePeriodExceededCallback signature, and the native
            // function must stay valid for as long as the delegate can be invoked.
            offlinePeriodExceededCallack = (QlmOfflinePeriodExceededCallback)Marshal.GetDelegateForFunctionPointer(function_pointer, typeof(QlmOfflinePeriodExceededCallback));
        }


        //Constructors.
        public QlmLicense()
        {
            // The parameterless constructor leaves validateIntegrity and
            // throwExceptionOnMissingDll at their defaults (false) before calling aw.
            InitializeLicenseManager();
        }

        #region QLM V6.1
        /// <summary>
        /// Overload that sets only integrity validation; every other option keeps its field
        /// default.
        /// </summary>
        public QlmLicense(bool validateIntegrity)
        {
            // Assigned before aw runs, so aw already sees the caller's value.
            this.validateIntegrity = validateIntegrity;
            InitializeLicenseManager();
        }
        //Constructor with 2 parameters overload
        //Add support for throwExceptionOnMissingDll
        public QlmLicense(bool validateIntegrity, bool throwExceptionOnMissingDll)
        {
            // Both flags are stored before aw so they are in place during initialization.
            this.validateIntegrity = validateIntegrity;
            this.throwExceptionOnMissingDll = throwExceptionOnMissingDll;
            // Every constructor ends with the same aw call, so all of them share one
            // initialization path.
            InitializeLicenseManager();
        }


        /// <summary>
        /// Only validateIntegrity and throwExceptionOnMissingDll are stored here. loadDllFromMemory
        /// and registrationFreeAssembly are accepted but not assigned, so those fields keep their
        /// defaults.
        /// </summary>
        public QlmLicense(bool validateIntegrity, bool throwExceptionOnMissingDll, bool loadDllFromMemory, bool registrationFreeAssembly)
        {
            // Set before aw so the value is available during initialization.
            this.validateIntegrity = validateIntegrity;
            this.throwExceptionOnMissingDll = throwExceptionOnMissingDll;
            InitializeLicenseManager();
        }

        //Constructor with 5 parameters
        public QlmLicense(bool validateIntegrity, bool throwExceptionOnMissingDll, bool loadDllFromMemory, bool registrationFreeAssembly, bool favorLoadDllFromMemory)
        {
            // Must come before aw, following the same order as the other overloads.
            this.validateIntegrity = validateIntegrity;
            this.throwExceptionOnMissingDll = throwExceptionOnMissingDll;
            InitializeLicenseManager();
        }
        #endregion
    }
}
