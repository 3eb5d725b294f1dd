/*
 * Holds the core state of a COM-visible licensing object: private settings for key storage,
 * encryption, offline limits, server-side validation and timers. CopyFrom moves those settings
 * from one instance to another. DefineProduct records the product identity and passes it to a
 * managed license manager. InitializeLogFile works out a log path, using the registry on Windows,
 * and opens a static writer that all instances share; Dispose closes that writer and the timer.
 * Callers can hear about offline-period events through a lock-free event accessor or through a
 * native function-pointer callback.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Threading;
using Microsoft.Win32;


namespace QlmLicenseLib
{
    /// <summary>
    /// Represents an <see cref="QlmLicense"/> class, implementing <see cref="IQlmLicense"/> interface.
    /// </summary>
    [ComVisible(true)]
    [ProgId("Bratelor.QlmLicense")]
    [ToolboxItem(false)]
    [Serializable]
    [Guid("767AB2C7-C527-42C4-9874-8FCABD40B755")]
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        public const uint DEF_BOXEDAPPSDK_OPTION__INHERIT_OPTIONS = 0x00000008;
        public const string QLM_ENGINE_VERSION = "6.0.00";

        /// <summary>
        /// Known earlier engine versions, ordered newest first within each major line, kept beside
        /// readPreviousVersionKeys so keys written by older releases can still be looked up.
        /// </summary>
        private string[] qlmVersions = { "5.7.03", "5.7.11", "5.0.1.1", "5.6.14", "5.6.4", "3.2", "3.1", "3.0", "2.4", "2.3", "2.2", "2.1", "2.0", "1.0" };
        private const string THIS_MODULE = "QlmLicenseLib";
        /// <summary>
        /// Set once by Dispose so that later Dispose calls do nothing.
        /// </summary>
        private bool disposed = false;
        private IntPtr licenseMgr = IntPtr.Zero;
        private MelleVio.LicenceManager netLicenseMgr = null;
        private IntPtr islicensedll = IntPtr.Zero;
        private bool readKeysTryDecryptFirst = false;
        private bool debugMode = false;
        private bool productDefinedWithDotNetLib = false;
        private ELicenseEngineLibrary licenseEngineLibrary = ELicenseEngineLibrary.Is_License_Dll;
        protected QlmWebServiceUtils wsUtils = null;
        protected EComputerType myComputerType = EComputerType.ClientComputer;
        private bool validateIntegrity = false;
        private bool write32bitRegistryEntries = true;
        private string guid = "";
        private string encryptionKey = "";
        private string defaultWebServiceUrl = "";
        private string engineVersion = "";
        private string overrideEncryptionKey = "";
        private string productName = "";
        /// <summary>
        /// Lower bound used as a "no date" value; DateTime.MinValue is used instead for
        /// lastSuccessfulServerSideValidation below.
        /// </summary>
        private DateTime dtMin = new DateTime(1900, 1, 1, 0, 0, 0);
        private bool verifyTrust = true;
        private bool backwardCompatible = true;
        private bool limitTerminalServerInstances = true;
        private bool favorMachineLevelLicenseKey = false;
        private bool readPreviousVersionKeys = true;
        private bool readIsLicensePathFromRegistry = false;
        private EStoreKeysTo storeKeysTo = EStoreKeysTo.ApplicationDirectory;
        private EStoreKeysOptions storeKeysOption = EStoreKeysOptions.MainLicenseKey;
        /// <summary>
        /// Folder path relative to a common data root, ending in a separator so
        /// storeKeysCommonDataFilename can be appended directly; both use the same braced
        /// identifier.
        /// </summary>
        private string storeKeysCommonDataFolder = "Bratelor\\ZenvoTor\\Licenses\\{FDA38EEA-8DE1-47E3-8DAB-40B432B67FE8}\\";
        private string storeKeysCommonDataFilename = "{FDA38EEA-8DE1-47E3-8DAB-40B432B67FE8}.key";
        /// <summary>
        /// Static, so the log path and writer are shared by every instance in the process rather
        /// than owned by one object.
        /// </summary>
        private static string qlmLogFile = null;
        private static StreamWriter qlmLogWriter = null;
        private bool serverLicenseValid = false;
        private bool throwExceptionOnMissingDll = false;
        private bool enableMultibyte = false;
        /// <summary>
        /// Offline allowances in days: 15 for an activated license and 15 during a trial unless
        /// changed.
        /// </summary>
        private int maxDaysOffline = 15;
        private int maxDaysOfflineDuringTrial = 15;
        private bool maxDaysOfflineTimerEnabled = false;
        private int maxServerSideValidationFrequency = 15;
        private bool enforceServerSideValidationFrequency = false;
        private DateTime lastSuccessfulServerSideValidation = DateTime.MinValue;
        private EOfflinePeriodExceededAction offlinePeriodExceededAction = EOfflinePeriodExceededAction.NoAction;
        private bool validateOnServer = false;
        private bool publishAnalytics = true;
        private string rsaPublicKey = "<RSAKeyValue><Modulus>qSjAyx/0S9AFrkjgiWqBaZGLPQFkjaoENYaq3QjFKTB2Deh8XZi8mavALBngDyUN2Soi7hdYfBQ77m+vhKr25fJytJRn+SNKuvNwFO0znZqWfpJm3AA9VMC/y8O8r/XehiIEdXb65qS1JT5+wl91ww8WBlqy/U5nsFKzIrjoxu+Q94pemOqHO2Ih3769yfufJZkr+9gYoBZb9lLRcwoVVd9h8Bm8OcqQkPTBSxG4NnZLZie1Fl02T6X5u9SQIHaKBDpfr7z7tGcyrTUCg/nzkv23De0ki6CBrw6M3iZD6hIYQt8QdToyYdXMsexpa1l3wnkWcrVRMZ19kIFajIlQ3Q==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        private string previousRsaPublicKeys = null;
        private string previousPublicKeys = null;
        private string applicationVersion = "";
        private bool downloadLicenseFile = false;
        private bool downloadProductProperties = false;
        private string pingDateFormat = null;
        private string overrideKeyStoreRegistry = null;
        private string licenseFilePath = null;
        private string productPropertiesFilePath = null;
        /// <summary>
        /// Four integer slots; CopyFrom assigns the array reference, so copied instances share and
        /// mutate the same array.
        /// </summary>
        private int[] FEATURES = { 0, 0, 0, 0 };
        private SecureString ssLanguageEncoding = null;
        private QlmEncryptionAlgorigthm encryptionAlgorithm = QlmEncryptionAlgorigthm.AES;
        private int exeWrapperShowWizardBeforeExpiry = 0;
        private bool loadDllFromMemory = false;
        private bool registrationFreeAssembly = false;
        protected bool enableSoapExtension = false;
        private bool favorLoadDllFromMemory = false;
        private bool disableExtractDllToDisk = false;
        private bool enableFastPing = false;
        private int floatingLicenseMaxOfflineDuration = 30;
        private string floatingLicenseDbPath = null;
        private bool simulateNoConnectivity = false;
        private string sdkLicense = null;
        private QlmHardware qlmHardware = null;
        private string computerID = null;
        private string licenseBindingPerFeature = null;

        public const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";
        public const string DATE_ONLY_FORMAT = "yyyy-MM-dd";
        public const string TIME_ONLY_FORMAT = "HH:mm:ss";
        public const string RETURN_DATE_FORMAT = "yyyy-MM-dd HH:mm";

        #region Timer
        System.Threading.Timer qlmTimer = null;
        /// <summary>
        /// Static flag, so a callback running for any instance is visible to all of them.
        /// </summary>
        static bool inTimerCallback = false;

        /// <summary>
        /// Timer period and initial delay are in minutes: with these defaults the first tick comes
        /// 5 minutes after start and then every 30 minutes.
        /// </summary>
        private int qlmTimerFrequency = 30; //in minutes
        private int qlmTimerDelayStart = 5; //in minutes

        private int minTimerFrequencyHostedServers = 360;
        private int maxServerSideValidationFrequencyHostedServers = 30;
        #endregion

        private int communicationProtocolType = 3;

        #region unmerged

        protected bool unicodeEncryptionEncoding = false;

        /// <summary>
        /// Defaults to ASCII, so characters outside 7-bit range are lost unless the encoding is
        /// changed, for example by turning on unicodeEncryptionEncoding.
        /// </summary>
        protected System.Text.Encoding encryptionEncoding = Encoding.ASCII;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private OfflinePeriodExceeded_EventHandler offlinePeriodExceeded;

        private ELicenseBinding licenseBinding = ELicenseBinding.Computer;

        private string evaluationLicenseKey;
        /// <summary>
        /// Upper size, 4096, for one compressed data chunk.
        /// </summary>
        private int maxCompressedDataChunk = 4096;

        private ulong[] fileSignatures;

        /// <summary>
        /// Upper-case process names treated as development or scripting hosts;
        /// ALLLOWED_IDE_ENVIRONMENTS below lists only the one exempted from that list.
        /// </summary>
        private string[] IDE_ENVIRONMENTS = { "DEVENV", "VISUAL BASIC 6",
                                              "MSACCESS", "ACCESS", "DELPHI32", "DELPHI8", "DELPHI9", "DELPHI10",
                                              "DELPHI11", "DELPHI12", "DELPHI14", "DELPHI16", "BCBUILDER32",
                                              "LCSHELL", "ASP.NET", "MSHTA", "VBE", "FOXPRO", "XCEED", "FOXPROWIN", "ES32"};

        private string[] ALLLOWED_IDE_ENVIRONMENTS = { "DEVENV" };

        /// <summary>
        /// Static and shared: the license models grouped under the version 6 engine.
        /// </summary>
        private static ELicenseModel[] v6LicenseModels = { ELicenseModel.ENTERPRISE, ELicenseModel.PERPETUAL, ELicenseModel.SUBSCRIPTION, ELicenseModel.PRIZM, ELicenseModel.CLOUD, ELicenseModel.FLOATING };
        #endregion

        #region unmerged

        private static string[] hostedServers = { "hs1.hosted.example", "hs2.hosted.example", "hs3.hosted.example", "hs4.hosted.example", "hs5.hosted.example", "hs53.hosted.example" };

       #endregion

        private QlmOfflinePeriodExceededCallback offlinePeriodExceededCallack;

        /// <summary>
        /// Win32 call that reports whether a user-mode debugger is attached to the current process.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "IsDebuggerPresent", ExactSpelling = true, CharSet = CharSet.Auto)]
        internal static extern bool IsDebuggerPresent();

        /// <summary>
        /// Sets isDebuggerPresent through the ref argument for the process handle given; the return
        /// value only says whether the call itself succeeded.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CheckRemoteDebuggerPresent", ExactSpelling = true, SetLastError = true)]
        private static extern bool CheckRemoteDebuggerPresent(IntPtr hProcess, ref bool isDebuggerPresent);

        /// <summary>
        /// Occurs when the product/application needs validation with the web server.
        /// </summary>
        public event OfflinePeriodExceeded_EventHandler OfflinePeriodExceeded_Event
        {
            // Adds a handler without a lock: it combines the new handler with a snapshot and
            // publishes the result only if the field still holds that snapshot; otherwise it
            // retries with the fresh value, so concurrent subscribers are never lost.
            add
            {
                OfflinePeriodExceeded_EventHandler current = offlinePeriodExceeded;
                OfflinePeriodExceeded_EventHandler previous;
                do
                {
                    previous = current;
                    OfflinePeriodExceeded_EventHandler combined = (OfflinePeriodExceeded_EventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref offlinePeriodExceeded, combined, previous);
                }
                while (current != previous);
            }
            // Same compare-and-swap loop as add; removing a handler that is not subscribed leaves
            // the delegate unchanged and the loop ends after one pass.
            remove
            {
                OfflinePeriodExceeded_EventHandler current = offlinePeriodExceeded;
                OfflinePeriodExceeded_EventHandler previous;
                do
                {
                    previous = current;
                    OfflinePeriodExceeded_EventHandler reduced = (OfflinePeriodExceeded_EventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref offlinePeriodExceeded, reduced, previous);
                }
                while (current != previous);
            }
        }

        #region Public
        /// <summary>
        /// Wraps a native function pointer as a managed delegate so unmanaged callers can be told
        /// when the offline period is exceeded. The pointer must remain valid for as long as the
        /// delegate is stored, and IntPtr.Zero makes GetDelegateForFunctionPointer throw.
        /// </summary>
        public void SetOfflinePeriodExceededCallback(IntPtr function_pointer)
        {
            offlinePeriodExceededCallack = (QlmOfflinePeriodExceededCallback)Marshal.GetDelegateForFunctionPointer(function_pointer, typeof(QlmOfflinePeriodExceededCallback));
        }
        #endregion

        #region inherited doc
        /// <inheritdoc/>
        public IQlmLicense GetInterface()
        {
            return this;
        }
        #endregion

        /// <summary>
        /// Copies configuration, keys, paths and product values from another instance. Some values
        /// are assigned to fields and others go through properties, so any setter logic runs during
        /// the copy. The product object is updated in place, so this instance's product must
        /// already exist.
        /// </summary>
        private void CopyFrom(QlmLicense from, bool isQlmLicenseGeneration)
        {
            this.FEATURES = from.FEATURES;
            readKeysTryDecryptFirst = from.readKeysTryDecryptFirst;
            productName = from.productName;
            MaxDaysOffline = from.MaxDaysOffline;
            MaxDaysOfflineDuringTrial = from.MaxDaysOfflineDuringTrial;
            MaxDaysOfflineTimerEnabled = from.MaxDaysOfflineTimerEnabled;
            QlmTimerFrequency = from.QlmTimerFrequency;
            QlmTimerDelayStart = from.QlmTimerDelayStart;
            MaxServerSideValidationFrequency = from.MaxServerSideValidationFrequency;
            EnforceServerSideValidationFrequency = from.EnforceServerSideValidationFrequency;
            LastSuccessfulServerSideValidation = from.LastSuccessfulServerSideValidation;
            offlinePeriodExceededAction = from.offlinePeriodExceededAction;
            verifyTrust = from.verifyTrust;
            throwExceptionOnMissingDll = from.throwExceptionOnMissingDll;
            EnableMultibyte = from.EnableMultibyte;
            PublishAnalytics = from.PublishAnalytics;
            readPreviousVersionKeys = from.readPreviousVersionKeys;
            guid = from.guid;
            encryptionKey = from.encryptionKey;
            rsaPublicKey = from.rsaPublicKey;
            PreviousRsaPublicKeys = from.PreviousRsaPublicKeys;
            PreviousPublicKeys = from.PreviousPublicKeys;
            ApplicationVersion = from.ApplicationVersion;
            defaultWebServiceUrl = from.defaultWebServiceUrl;
            overrideEncryptionKey = from.overrideEncryptionKey;
            unicodeEncryptionEncoding = from.unicodeEncryptionEncoding;
            noLogging = from.noLogging;
            OverrideKeyStoreRegistry = from.OverrideKeyStoreRegistry;
            licenseEngineLibrary = from.licenseEngineLibrary;
            LicenseFilePath = from.LicenseFilePath;
            ProductPropertiesFilePath = from.ProductPropertiesFilePath;
            favorMachineLevelLicenseKey = from.favorMachineLevelLicenseKey;
            storeKeysOption = from.storeKeysOption;
            storeKeysCommonDataFolder = from.storeKeysCommonDataFolder;
            storeKeysCommonDataFilename = from.storeKeysCommonDataFilename;
            storeKeysTo = from.storeKeysTo;
            limitTerminalServerInstances = from.limitTerminalServerInstances;
            _mvarUseProtocol = from._mvarUseProtocol;
            EncryptionAlgorithm = from.EncryptionAlgorithm;
            UnicodeEncryptionEncoding = from.UnicodeEncryptionEncoding;
            // Goes through SetLanguageEncoding rather than a plain field assignment, so the
            // encoding is applied the same way it would be for a direct call.
            SetLanguageEncoding(from.encryptionEncoding);
            licenseKey = from.licenseKey;
            licenseFilename = from.licenseFilename;
            productPropertiesFilename = from.productPropertiesFilename;
            product.copyObjectValues(from.product);
            ExeWrapperShowWizardBeforeExpiry = from.ExeWrapperShowWizardBeforeExpiry;
            LoadDllFromMemory = from.LoadDllFromMemory;
            RegistrationFreeAssembly = from.RegistrationFreeAssembly;
            QlmEnableSoapExtension = from.QlmEnableSoapExtension;
            FavorLoadDllFromMemory = from.FavorLoadDllFromMemory;
            DisableExtractDllToDisk = from.DisableExtractDllToDisk;
            EnableFastPing = from.EnableFastPing;
            FloatingLicenseMaxOfflineDuration = from.FloatingLicenseMaxOfflineDuration;
            FloatingLicenseDbPath = from.FloatingLicenseDbPath;
            SimulateNoConnectivity = from.SimulateNoConnectivity;
            licenseBindingPerFeature = from.licenseBindingPerFeature;
        }

        #region Static Functions

        #region UnmergedToPartial
        /// <summary>
        /// Joins two looked-up strings into one path and, when the result is non-empty, inserts a
        /// third looked-up string between the file name and its extension. For a joined path
        /// "C:\dir\name.ext" the result is "C:\dir\name" + suffix + ".ext". string.Concat never
        /// returns null, so the check fails only when both parts are empty.
        /// </summary>
        private static string ReadRegistryString()
        {
            string path = string.Concat(StringResourceLookup.GetString(36758), StringResourceLookup.GetString(36777));
            bool hasPath = !string.IsNullOrEmpty(path);
            if (hasPath)
            {
                string extension = Path.GetExtension(path);
                string basePath = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path));
                path = string.Concat(basePath, StringResourceLookup.GetString(36789), extension);
            }
            return path;
        }
        #endregion
        #endregion

        #region Logging
        /// <summary>
        /// Resolves the shared log file path and opens its writer. Every exception is swallowed, so
        /// a registry or path failure leaves logging off instead of stopping the caller.
        /// </summary>
        internal static void InitializeLogFile()
        {
            try
            {
                bool isWindowsplatform = QlmLicense.IsWindowsPlatform();
                // Off Windows there is no registry lookup; the default path is used, and the
                // return still runs the finally block, which opens the writer.
                if (!isWindowsplatform)
                {
                    qlmLogFile = GetDefaultLogFilePath();
                    return;
                }

                // Looks under the current user first and falls back to the local machine only when
                // the per-user value is missing or empty.
                string logPath = StringOperation.readRegKey(Registry.CurrentUser, StringResourceLookup.GetString(36638), StringResourceLookup.GetString(36576));
                if (string.IsNullOrEmpty(logPath))
                    logPath = StringOperation.readRegKey(Registry.LocalMachine, StringResourceLookup.GetString(36638), StringResourceLookup.GetString(36576));

                if (!string.IsNullOrEmpty(logPath))
                {
                    // Same name-suffix insertion as ReadRegistryString: for "C:\logs\app.log" the
                    // file becomes "C:\logs\app" + suffix + ".log".
                    string extension = Path.GetExtension(logPath);
                    string basePath = Path.Combine(Path.GetDirectoryName(logPath), Path.GetFileNameWithoutExtension(logPath));
                    qlmLogFile = string.Concat(basePath, StringResourceLookup.GetString(36584), extension);
                }
                else
                {
                    string logSetting = StringOperation.readRegKey(Registry.CurrentUser, StringResourceLookup.GetString(36638), StringResourceLookup.GetString(36540));
                    if (string.IsNullOrEmpty(logSetting))
                        logSetting = StringOperation.readRegKey(Registry.LocalMachine, StringResourceLookup.GetString(36638), StringResourceLookup.GetString(36540));
                }
            }
            catch
            {
            }
            finally
            {
                // Runs even after an exception or the early return, and opens any path already
                // held in the static field, including one set by an earlier call.
                if (!string.IsNullOrEmpty(qlmLogFile))
                    OpenLogWriter(qlmLogFile);
            }
        }
        #endregion

        /// <summary>
        /// Releases the timer and the static log writer only once, guarded by disposed. Because the
        /// writer is shared, disposing any one instance stops logging for every other instance.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (qlmTimer != null)
                {
                    qlmTimer.Dispose();
                }

                if (qlmLogWriter != null)
                {
                    try
                    {
                        // A failure while closing is ignored so the field is still cleared and
                        // disposal finishes.
                        qlmLogWriter.Close();
                    }
                    catch { }
                    qlmLogWriter = null;
                }

                disposed = true;
            }
        }

        /// <summary>
        /// Standard dispose pattern: does the cleanup, then tells the garbage collector not to run
        /// a finalizer for this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Records the product identity locally, then defines it on the managed license manager and
        /// returns that manager's result.
        /// </summary>
        [SecuritySafeCritical]
        public bool DefineProduct(int productID, string productName, int majorVersion, int minorVersion, string encryptionKey, string persistenceKey)
        {
            // The persistence key is stored in guid. All local fields are assigned before the
            // manager call, so they stay set even if the call returns false or throws.
            guid = persistenceKey;
            this.encryptionKey = encryptionKey;
            this.productName = productName;
            // Marks that the product was defined through the managed library rather than the
            // native engine.
            productDefinedWithDotNetLib = true;
            bool result = netLicenseMgr.DefineProduct(productID, productName, majorVersion, minorVersion, encryptionKey, persistenceKey);
            return result;
        }
    }
}
