/*
 * Part of a COM-visible license class. It holds the settings for product identity, key storage,
 * server validation and offline limits, and exposes a thread-safe event for when the offline
 * period is exceeded, with a native callback as an alternative. It also copies settings between
 * instances, sets up the shared log file and handles disposal. DefineProduct records the product's
 * identity on this object and then forwards the same arguments to the managed license manager in
 * netLicenseMgr, so that field has to be set up before it is called.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;
using Microsoft.Win32;
using System.Security.Permissions;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Security;
using QlmAspService;
using System.Data.Common;
using MelleVio;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Net.Http;

namespace QlmLicenseLib
{
    /// <summary>
    /// This is the main class to use in .NET applications to access the Bratelor Licensing Service. 
    /// </summary>
    [System.Serializable]
    [ProgId("Bratelor.QlmLicense")]
    [Guid("767AB2C7-C527-42C4-9874-8FCABD40B755")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public partial class QlmLicense : IQlmLicense, IDisposable
    {

        /// <summary>
        /// A const, so its value is embedded into any assembly that references it when that
        /// assembly is compiled.
        /// </summary>
        public const string QLM_ENGINE_VERSION = "6.0.00";

        private string[] qlmVersions;

        private const string THIS_MODULE = "QlmLicenseLib";

        /// <summary>
        /// Guards Dispose(bool) so the timer and log writer are released at most once per instance.
        /// </summary>
        private bool disposed;
        private IntPtr licenseMgr;
        /// <summary>
        /// DefineProduct forwards to this object, so it must be assigned before that call.
        /// </summary>
        private LicenceManager netLicenseMgr;
        private IntPtr islicensedll;
        private bool readKeysTryDecryptFirst;
        private bool debugMode;
        /// <summary>
        /// Set to true by DefineProduct.
        /// </summary>
        private bool productDefinedWithDotNetLib;
        private ELicenseEngineLibrary licenseEngineLibrary;
        protected QlmWebServiceUtils wsUtils;
        protected EComputerType myComputerType;
        private bool validateIntegrity;
        private bool write32bitRegistryEntries;
        /// <summary>
        /// Holds the persistenceKey argument passed to DefineProduct, not a generated identifier.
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
        private string sdkLicense;
        private string computerID;
        private string licenseBindingPerFeature;
        protected bool unicodeEncryptionEncoding;
        protected Encoding encryptionEncoding;
        private ELicenseBinding licenseBinding;
        private string evaluationLicenseKey;
        private int maxCompressedDataChunk;
        private ulong[] fileSignatures;
        private string[] IDE_ENVIRONMENTS;
        private string[] ALLLOWED_IDE_ENVIRONMENTS;
        /// <summary>
        /// Static, so these arrays are shared by every instance.
        /// </summary>
        private static ELicenseModel[] v6LicenseModels;
        private static string[] hostedServers;
        /// <summary>
        /// Filled by SetOfflinePeriodExceededCallback from a native function pointer.
        /// </summary>
        private QlmOfflinePeriodExceededCallback offlinePeriodExceededCallack;

        #region events handlers

        public delegate void OfflinePeriodExceeded_EventHandler(object sender, ActionCodeArgs e);

        private OfflinePeriodExceeded_EventHandler offlinePeriodExceededHandler;

        /// <summary>
        /// Both accessors update the handler field without a lock. Each reads the current list,
        /// builds a new combined or reduced list, and swaps it in only if the field still holds
        /// what was read. If another thread changed it in between, CompareExchange returns the
        /// newer list and the loop retries with that list.
        /// </summary>
        public event OfflinePeriodExceeded_EventHandler OfflinePeriodExceeded_Event
        {
            add
            {
                OfflinePeriodExceeded_EventHandler current = offlinePeriodExceededHandler;
                OfflinePeriodExceeded_EventHandler previous;
                do
                {
                    previous = current;
                    OfflinePeriodExceeded_EventHandler combined = (OfflinePeriodExceeded_EventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref offlinePeriodExceededHandler, combined, previous);
                }
                while ((object)current != (object)previous);
            }
            remove
            {
                OfflinePeriodExceeded_EventHandler current = offlinePeriodExceededHandler;
                OfflinePeriodExceeded_EventHandler previous;
                do
                {
                    previous = current;
                    // If value is not in the list, Remove returns the list unchanged, so the swap
                    // succeeds and the loop ends without altering anything. Removing the last
                    // handler leaves the field null.
                    OfflinePeriodExceeded_EventHandler reduced = (OfflinePeriodExceeded_EventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref offlinePeriodExceededHandler, reduced, previous);
                }
                while ((object)current != (object)previous);
            }
        }

        /// <summary>
        /// Wraps a native function pointer in a managed delegate.
        /// Marshal.GetDelegateForFunctionPointer throws on IntPtr.Zero, and the native function
        /// must stay valid for as long as the delegate may be invoked.
        /// </summary>
        public void SetOfflinePeriodExceededCallback(IntPtr function_pointer)
        {
            offlinePeriodExceededCallack = (QlmOfflinePeriodExceededCallback)Marshal.GetDelegateForFunctionPointer(function_pointer, typeof(QlmOfflinePeriodExceededCallback));
        }

        /// <summary>
        /// Returns the same object typed as IQlmLicense; no new instance is created.
        /// </summary>
        public IQlmLicense GetInterface()
        {
            return this;
        }

        /// <summary>
        /// IsDebuggerPresent reports whether a debugger is attached to the current process.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "IsDebuggerPresent", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        internal static extern bool IsDebuggerPresent();
        /// <summary>
        /// CheckRemoteDebuggerPresent writes into isDebuggerPresent whether the process identified
        /// by hProcess is being debugged.
        /// </summary>
        [DllImport("kernel32.dll", ExactSpelling = true, SetLastError = true)]
        static extern bool CheckRemoteDebuggerPresent(IntPtr hProcess, ref bool isDebuggerPresent);

        /// <summary>
        /// Copies configuration from l into this instance. It does not copy product identity (guid,
        /// encryptionKey, productName), native handles, the timer, event handlers,
        /// lastSuccessfulServerSideValidation or disableExtractDllToDisk. Reference-valued fields
        /// such as strings are assigned, not cloned. A null l throws NullReferenceException on the
        /// first statement.
        /// </summary>
        private void CopySettingsFrom(QlmLicense l, bool exceptionIfProductNameIsEmpty)
        {
            // The binding flags are transferred as a bool array through ToBoolArray and
            // FromBoolArray rather than by assigning the field.
            licenseBinding.FromBoolArray(l.licenseBinding.ToBoolArray());
            verifyTrust = l.verifyTrust;
            backwardCompatible = l.backwardCompatible;
            limitTerminalServerInstances = l.limitTerminalServerInstances;
            favorMachineLevelLicenseKey = l.favorMachineLevelLicenseKey;
            readPreviousVersionKeys = l.readPreviousVersionKeys;
            readIsLicensePathFromRegistry = l.readIsLicensePathFromRegistry;
            storeKeysTo = l.storeKeysTo;
            storeKeysOption = l.storeKeysOption;
            storeKeysCommonDataFolder = l.storeKeysCommonDataFolder;
            storeKeysCommonDataFilename = l.storeKeysCommonDataFilename;
            overrideEncryptionKey = l.overrideEncryptionKey;
            defaultWebServiceUrl = l.defaultWebServiceUrl;
            throwExceptionOnMissingDll = l.throwExceptionOnMissingDll;
            maxDaysOffline = l.maxDaysOffline;
            maxDaysOfflineDuringTrial = l.maxDaysOfflineDuringTrial;
            maxServerSideValidationFrequency = l.maxServerSideValidationFrequency;
            enforceServerSideValidationFrequency = l.enforceServerSideValidationFrequency;
            offlinePeriodExceededAction = l.offlinePeriodExceededAction;
            validateOnServer = l.validateOnServer;
            publishAnalytics = l.publishAnalytics;
            rsaPublicKey = l.rsaPublicKey;
            previousRsaPublicKeys = l.previousRsaPublicKeys;
            previousPublicKeys = l.previousPublicKeys;
            applicationVersion = l.applicationVersion;
            downloadLicenseFile = l.downloadLicenseFile;
            downloadProductProperties = l.downloadProductProperties;
            enableMultibyte = l.enableMultibyte;
            pingDateFormat = l.pingDateFormat;
            overrideKeyStoreRegistry = l.overrideKeyStoreRegistry;
            licenseFilePath = l.licenseFilePath;
            licenseBindingPerFeature = l.licenseBindingPerFeature;
            productPropertiesFilePath = l.productPropertiesFilePath;
            exeWrapperShowWizardBeforeExpiry = l.exeWrapperShowWizardBeforeExpiry;
            loadDllFromMemory = l.loadDllFromMemory;
            registrationFreeAssembly = l.registrationFreeAssembly;
            enableSoapExtension = l.enableSoapExtension;
            favorLoadDllFromMemory = l.favorLoadDllFromMemory;
            enableFastPing = l.enableFastPing;
            floatingLicenseMaxOfflineDuration = l.floatingLicenseMaxOfflineDuration;
            floatingLicenseDbPath = l.floatingLicenseDbPath;
            simulateNoConnectivity = l.simulateNoConnectivity;
            sdkLicense = l.sdkLicense;
        }
        #endregion


        #region License installation details used for analytics gathering

        public const uint DEF_BOXEDAPPSDK_OPTION__INHERIT_OPTIONS = 8;//0x00000008

        private QlmHardware qlmHardware;

        #endregion

        #region Constructor
        /// <summary>
        /// Returns a relative file path, not a key. The extension is split off, "_store" is
        /// appended to the base name, and the extension is added back. With Path.Combine producing
        /// "QLM\QlmStore.dat", and if Utilities.Combine joins directory and name, the result is
        /// "QLM\QlmStore_store.dat".
        /// </summary>
        private static string LoadStoredLicenseKey()
        {
            string storedPath = Path.Combine("QLM", "QlmStore.dat");
            if (!string.IsNullOrEmpty(storedPath))
            {
                string extension = Path.GetExtension(storedPath);
                string baseName = Utilities.Combine(Path.GetDirectoryName(storedPath), Path.GetFileNameWithoutExtension(storedPath));
                storedPath = baseName + "_store" + extension;
            }
            return storedPath;
        }

        /// <summary>
        /// Sets the static log file name and hands it to Logger. Outside debug mode, the
        /// application log file name is used as is. In debug mode, an override path is looked up
        /// under the current user key, then under the local machine key, and " Debug" is inserted
        /// before the extension, so "C:\logs\app.log" becomes "C:\logs\app Debug.log". Exceptions
        /// are swallowed, so if the lookup fails qlmLogFile keeps any earlier value.
        /// </summary>
        internal static void InitializeLogFile()
        {
            try
            {
                if (!Utilities.InDebugMode())
                {
                    qlmLogFile = Utilities.GetApplicationLogFilename();
                    return;
                }

                string logFilePath = Utilities.CombinePath(Registry.CurrentUser, MAIN_REGISTRY_PATH, OVERRIDE_REGISTY_KEY);
                if (string.IsNullOrEmpty(logFilePath))
                {
                    logFilePath = Utilities.CombinePath(Registry.LocalMachine, MAIN_REGISTRY_PATH, OVERRIDE_REGISTY_KEY);
                }
                if (!string.IsNullOrEmpty(logFilePath))
                {
                    string extension = Path.GetExtension(logFilePath);
                    string baseName = Utilities.Combine(Path.GetDirectoryName(logFilePath), Path.GetFileNameWithoutExtension(logFilePath));
                    qlmLogFile = baseName + " Debug" + extension;
                }
            }
            catch { } //Do not throw or do anything if this fails
            finally
            {
                // The finally block also runs after the early return, so the non-debug log file
                // name still reaches Logger.
                if (!string.IsNullOrEmpty(qlmLogFile))
                {
                    Logger.SetLogFile(qlmLogFile);
                }
            }
        }

        /// <summary>
        /// The disposing argument is not consulted. The timer is disposed, then the writer is
        /// flushed (errors ignored) and the field cleared. Because qlmLogWriter is static, clearing
        /// it affects every instance.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (qlmTimer != null) qlmTimer.Dispose();
                if (qlmLogWriter != null)
                {
                    try { qlmLogWriter.Flush(); }
                    catch { }
                    qlmLogWriter = null;
                }
                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The identity fields are stored before forwarding, so they keep the new values even if
        /// the forwarded call returns false or throws. persistenceKey is stored in guid.
        /// </summary>
        [SecuritySafeCritical]
        public bool DefineProduct(int productID, string productName, int majorVersion, int minorVersion, string encryptionKey, string persistenceKey)
        {
            guid = persistenceKey;
            this.encryptionKey = encryptionKey;
            this.productName = productName;
            productDefinedWithDotNetLib = true;
            return netLicenseMgr.DefineProduct(productID, productName, majorVersion, minorVersion, encryptionKey, persistenceKey);
        }

        #endregion

        #region Timer methods (Periodic server update)
        /// <summary>
        /// Disposed in Dispose(bool).
        /// </summary>
        private System.Threading.Timer qlmTimer;
        private int qlmTimerFrequency;
        private int qlmTimerDelayStart;

        private int minTimerFrequencyHostedServers;
        private int maxServerSideValidationFrequencyHostedServers;

        /// <summary>
        /// Static, so it is shared by every instance rather than tracked per object.
        /// </summary>
        private static bool inTimerCallback;

        bool simulateNoConnectivity;

        private int communicationProtocolType;

        /// <summary>
        /// Uses a 24-hour clock with seconds. RETURN_DATE_FORMAT drops the seconds and is the
        /// default for pingDateFormat.
        /// </summary>
        public const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";
        public const string DATE_ONLY_FORMAT = "yyyy-MM-dd";
        public const string TIME_ONLY_FORMAT = "HH:mm:ss";
        public const string RETURN_DATE_FORMAT = "yyyy-MM-dd HH:mm";

        private bool serverLicenseValid;
        private bool throwExceptionOnMissingDll;

        private bool enableMultibyte;
        private int maxDaysOffline;
        private int maxDaysOfflineDuringTrial;
        private bool maxDaysOfflineTimerEnabled;
        private int maxServerSideValidationFrequency;
        private bool enforceServerSideValidationFrequency;
        /// <summary>
        /// Not transferred by CopySettingsFrom, so each instance keeps its own value.
        /// </summary>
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

        /// <summary>
        /// Starts as RETURN_DATE_FORMAT; CopySettingsFrom overwrites it with the source instance's
        /// format.
        /// </summary>
        private string pingDateFormat = RETURN_DATE_FORMAT;
        /// <summary>
        /// Both fields are static and shared by all instances; InitializeLogFile sets the name and
        /// Dispose flushes and clears the writer.
        /// </summary>
        private static string qlmLogFile;
        private static StreamWriter qlmLogWriter;
        private string overrideKeyStoreRegistry;
        private string licenseFilePath;
        private string productPropertiesFilePath;

        private int[] FEATURES;
        /// <summary>
        /// A SecureString, so its contents are not held as a plain managed string.
        /// </summary>
        private SecureString ssLanguageEncoding;

        private QlmEncryptionAlgorigthm encryptionAlgorithm;
        private int exeWrapperShowWizardBeforeExpiry;

        bool loadDllFromMemory;
        bool registrationFreeAssembly;

        protected bool enableSoapExtension;

        bool favorLoadDllFromMemory;
        /// <summary>
        /// Unlike most of the flags around it, this one is not copied by CopySettingsFrom.
        /// </summary>
        bool disableExtractDllToDisk;
        bool enableFastPing;

        /// <summary>
        /// Both floating-license settings are carried over by CopySettingsFrom.
        /// </summary>
        private int floatingLicenseMaxOfflineDuration;
        private string floatingLicenseDbPath;

        #endregion
    }
}
