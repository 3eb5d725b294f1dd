/*
 * Holds the settings and lifetime handling for a licensing object that both .NET and COM callers
 * can use. Defining a product stores the persistence key, encryption key and name on the instance,
 * sets a flag saying the product was defined through the managed library, and passes the same
 * values to a managed license manager whose answer is returned. Dispose stops the instance's timer
 * and closes a log writer that all instances share, and a flag makes later calls do nothing. A
 * native handler for the offline-period-exceeded case can be installed from an unmanaged function
 * pointer.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.ComponentModel;
using System.Xml.Serialization;
using System.IO;
using System.Threading;
using System.Security;
using System.Text.Json;
using System.Security.Cryptography;
using MelleVio;
namespace QlmLicenseLib
{
    [ComVisible(true)]
    [Serializable()]
    [Guid("767AB2C7-C527-42C4-9874-8FCABD40B755")]
    [ProgId("Bratelor.QlmLicense")]
    [ToolboxItem(false)]
    public partial class QlmLicense : object, IQlmLicense, IDisposable
    {
        public const uint DEF_BOXEDAPPSDK_OPTION__INHERIT_OPTIONS = 0x00000008;
        public const string QLM_ENGINE_VERSION = "6.0.00";

        #region "DotNet IQlmLicense"
        public event OfflinePeriodExceeded_EventHandler OfflinePeriodExceeded_Event;
        public  void SetOfflinePeriodExceededCallback(IntPtr function_pointer) 
        {
            // The pointer must refer to a function whose signature matches
            // QlmOfflinePeriodExceededCallback, because the marshaller builds the delegate from
            // that type. Each call replaces the handler stored earlier.
            offlinePeriodExceededCallack = (QlmOfflinePeriodExceededCallback)Marshal.GetDelegateForFunctionPointer(function_pointer, typeof(QlmOfflinePeriodExceededCallback));
        }

        public IQlmLicense GetInterface()
        {
            // The class implements IQlmLicense, so this cast always succeeds and returns the same
            // instance typed as the interface.
            IQlmLicense rtnlic = this as IQlmLicense;

            return rtnlic;

        }
        #endregion

        private string[] qlmVersions;

        const string THIS_MODULE = "QlmLicenseLib";

        private bool disposed;
        private IntPtr licenseMgr;
        private LicenceManager netLicenseMgr;
        private IntPtr islicensedll;
        private bool readKeysTryDecryptFirst;
        private bool debugMode;
        private bool productDefinedWithDotNetLib;
        private ELicenseEngineLibrary licenseEngineLibrary;
        protected QlmWebServiceUtils wsUtils;
        protected EComputerType myComputerType;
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
        /// This field and the writer below are static, so they are shared by every instance, and
        /// disposing any one instance closes the log writer for all of them.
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
        /// <summary>
        /// RETURN_DATE_FORMAT matches this format except that it drops the seconds, and the
        /// date-only and time-only formats are its two halves.
        /// </summary>
        public const string  DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";
        public const string  DATE_ONLY_FORMAT = "yyyy-MM-dd";
        public const string  TIME_ONLY_FORMAT = "HH:mm:ss";
        public const string RETURN_DATE_FORMAT = "yyyy-MM-dd HH:mm";
        private Timer qlmTimer;
        /// <summary>
        /// This flag is static, so one value covers every instance and every timer.
        /// </summary>
        private static bool inTimerCallback;
        private int qlmTimerFrequency;
        private int qlmTimerDelayStart;
        private int minTimerFrequencyHostedServers;
        private int maxServerSideValidationFrequencyHostedServers;
        private string productPropertiesFilePath;
        private int communicationProtocolType;
        protected bool unicodeEncryptionEncoding;
        protected Encoding encryptionEncoding;
        private ELicenseBinding licenseBinding;
        string evaluationLicenseKey;
        private int maxCompressedDataChunk;
        private ulong[] fileSignatures;
        private string[] IDE_ENVIRONMENTS;
        private string[] ALLLOWED_IDE_ENVIRONMENTS;

        #region functions used in both tester and integrations
        /// <summary>
        /// Win32 call that reports whether a user-mode debugger is attached to the current process.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, ExactSpelling = true, EntryPoint = "IsDebuggerPresent")]
        internal static extern bool IsDebuggerPresent();

        /// <summary>
        /// The result goes into the ref bool for the process handle passed as p0. The return value
        /// only says whether the call itself succeeded.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, ExactSpelling = true)]
        private static extern bool CheckRemoteDebuggerPresent([In()] IntPtr p0, [In(), Out(), MarshalAs(UnmanagedType.Bool)] ref bool p1);
        #endregion

        #region "QlmLicense.Net"
        /// <summary>
        /// Static table of the license models grouped under this engine's v6 set. It is not
        /// readonly, so code in the class can reassign it.
        /// </summary>
        private static ELicenseModel[] v6LicenseModels = new ELicenseModel[]
        {
                ELicenseModel.TimedEnabled      ,
                ELicenseModel.ExpirationEnabled ,
                ELicenseModel.FloatingUsers     ,
                ELicenseModel.FloatingDeviceUsers     ,
                ELicenseModel.FloatingComputers ,
                ELicenseModel.ConcurrentUsage   ,
                ELicenseModel.FullUnits         ,
                ELicenseModel.Terminal          ,
                ELicenseModel.Consumption       ,
                ELicenseModel.FloatingConsumption
        };

        private static string[] hostedServers;

        private QlmOfflinePeriodExceededCallback offlinePeriodExceededCallack;
        #endregion

        /// <summary>
        /// The disposed flag makes a second call a no-op, so the timer and the shared writer are
        /// released at most once per instance.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (this.qlmTimer != null)
                {
                    this.qlmTimer.Dispose();
                }

                if (qlmLogWriter != null)
                {
                    try
                    {
                        // Any exception from Close is swallowed so that disposal still finishes
                        // and the field below is still cleared.
                        qlmLogWriter.Close();
                    }
                    catch
                    {
                    }
                    // Clearing the shared field makes the null check above skip the writer when
                    // another instance is disposed later.
                    qlmLogWriter = null;
                }

                this.disposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Tells the garbage collector that this object needs no finalization after an explicit
            // Dispose.
            GC.SuppressFinalize(this);
        }

        [SecuritySafeCritical]
        public bool DefineProduct(int productID, string productName, int majorVersion, int minorVersion, string encryptionKey, string persistenceKey)
        {
            // The persistence key is kept in the field named guid. These assignments happen before
            // the manager call, so they remain even when that call returns false.
            this.guid = persistenceKey;
            this.encryptionKey = encryptionKey;
            this.productName = productName;
            // This flag stays true whether or not the manager accepts the definition.
            this.productDefinedWithDotNetLib = true;

            // netLicenseMgr is dereferenced here, so it must already hold an instance before
            // DefineProduct is called, and the method returns whatever the manager reports.
            bool ret = this.netLicenseMgr.DefineProduct(productID, productName, majorVersion, minorVersion, encryptionKey, persistenceKey);

            return ret;
        }
    }
}
