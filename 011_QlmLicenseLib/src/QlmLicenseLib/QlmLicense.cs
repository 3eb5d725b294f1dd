/*
 * Holds the settings and state of a COM-visible license object and the plumbing around them.
 * Listeners for an offline-period condition subscribe through a lock-free event, while a native
 * caller can register a single callback from a function pointer. Settings move between instances
 * through paired getter and setter calls, and a log-file path is built from registry values. The
 * log file name and writer are static, so every instance shares them, and disposing any instance
 * closes the shared writer. Product definition stores the identifying values locally before
 * passing them to the managed license manager.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using Microsoft.Win32;

using QlmLicenseLib;


namespace QlmLicenseLib
{
    [ComVisible(true), Guid("767AB2C7-C527-42C4-9874-8FCABD40B755"), ProgId("Bratelor.QlmLicense"), System.ComponentModel.ToolboxItem(false)]
    [Serializable()]
    public partial class QlmLicense : IDisposable, IQlmLicense
    {
        public const uint DEF_BOXEDAPPSDK_OPTION__INHERIT_OPTIONS = 8; //dont change method signature
        public const string QLM_ENGINE_VERSION = "6.0.00";
        private const string THIS_MODULE = "QlmLicenseLib";

        /// <summary>
        /// All four formats use a 24-hour clock (HH), so afternoon hours are written as 13 to 23
        /// with no AM/PM marker.
        /// </summary>
        public const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";
        public const string DATE_ONLY_FORMAT = "yyyy-MM-dd";
        public const string TIME_ONLY_FORMAT = "HH:mm:ss";
        /// <summary>
        /// Unlike DATE_FORMAT, this drops seconds, so two times in the same minute format to the
        /// same string.
        /// </summary>
        public const string RETURN_DATE_FORMAT = "yyyy-MM-dd HH:mm";

        private string[] qlmVersions;
        private IntPtr licenseMgr;
        private MelleVio.LicenceManager netLicenseMgr;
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
        private System.Security.SecureString ssLanguageEncoding;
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
        /// Static, so one flag is shared by every instance and its timer rather than kept per
        /// object.
        /// </summary>
        private static bool inTimerCallback;
        private int qlmTimerFrequency;
        private int qlmTimerDelayStart;
        private int minTimerFrequencyHostedServers;
        private int maxServerSideValidationFrequencyHostedServers;
        private int communicationProtocolType;
        protected bool unicodeEncryptionEncoding;
        protected Encoding encryptionEncoding;
        private ELicenseBinding licenseBinding;
        private string evaluationLicenseKey;
        private int maxCompressedDataChunk;
        private ulong[] fileSignatures;
        private string[] IDE_ENVIRONMENTS;
        private string[] ALLLOWED_IDE_ENVIRONMENTS;
        /// <summary>
        /// Static arrays are shared across all instances in the process.
        /// </summary>
        private static ELicenseModel[] v6LicenseModels;
        private static string[] hostedServers;
        private QlmOfflinePeriodExceededCallback offlinePeriodExceededCallack;

        /// <summary>
        /// Reports only whether a debugger is attached to the current process. It is internal, so
        /// other types in this assembly can call it.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "IsDebuggerPresent", ExactSpelling = true, CharSet = CharSet.Auto)]
        internal static extern bool IsDebuggerPresent();

        /// <summary>
        /// The detection result comes back through the ref parameter. The return value only says
        /// whether the call itself succeeded, and SetLastError lets Marshal.GetLastWin32Error
        /// report why it failed.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "CheckRemoteDebuggerPresent", ExactSpelling = true, SetLastError = true)]
        private static extern bool CheckRemoteDebuggerPresent(IntPtr hProcess, ref bool isDebuggerPresent);

        #region Events
        /// <summary>
        /// Backing field for the event. It is null while no handler is subscribed and hidden from
        /// debugger variable views.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private OfflinePeriodExceeded_EventHandler offlinePeriodExceededHandler;

        public event OfflinePeriodExceeded_EventHandler OfflinePeriodExceeded_Event
        {
            // Lock-free subscribe: take a snapshot of the field, build the combined handler, and
            // store it only if the field still holds that snapshot. If another thread changed it
            // in between, CompareExchange returns the newer value and the loop retries from there,
            // so concurrent subscriptions are not lost.
            add
            {
                OfflinePeriodExceeded_EventHandler current = offlinePeriodExceededHandler;
                OfflinePeriodExceeded_EventHandler previous;
                do
                {
                    previous = current;
                    OfflinePeriodExceeded_EventHandler combined = (OfflinePeriodExceeded_EventHandler)(object)DelegateAdder.Combine(previous, value);
                    // The casts to object force a reference comparison. Delegate equality compares
                    // invocation lists and could report a different but equal list as unchanged.
                    current = Interlocked.CompareExchange(ref offlinePeriodExceededHandler, combined, previous);
                }
                while ((object)current != (object)previous);
            }
            // Same retry pattern as add, so a concurrent add or remove cannot overwrite this
            // removal.
            remove
            {
                OfflinePeriodExceeded_EventHandler current = offlinePeriodExceededHandler;
                OfflinePeriodExceeded_EventHandler previous;
                do
                {
                    previous = current;
                    OfflinePeriodExceeded_EventHandler reduced = (OfflinePeriodExceeded_EventHandler)(object)DelegateRemover.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref offlinePeriodExceededHandler, reduced, previous);
                }
                while ((object)current != (object)previous);
            }
        }
        #endregion

        /// <summary>
        /// Turns a native function pointer into a managed delegate. Only one callback is kept, so
        /// each call replaces the previous one, whereas the event above can hold many handlers.
        /// </summary>
        public void SetOfflinePeriodExceededCallback(IntPtr function_pointer)
        {
            offlinePeriodExceededCallack = (QlmOfflinePeriodExceededCallback)Marshal.GetDelegateForFunctionPointer(function_pointer, typeof(QlmOfflinePeriodExceededCallback));
        }


        #region IQlmLicense Members implementation
        /// <summary>
        /// Returns this same object through its interface type, not a copy, so COM clients see the
        /// live instance.
        /// </summary>
        public IQlmLicense GetInterface()
        {
            IQlmLicense iQlmLicense = this;
            return iQlmLicense;
        }
        #endregion

        /// <summary>
        /// Copies configuration from src into this instance. Each statement reads one value from
        /// src and writes it to this, so the order of lines does not matter except that
        /// SelfHolder1632 runs on this before any copy.
        /// </summary>
        private void CopySettingsFrom(QlmLicense src, bool all)
        {
            SelfHolder1632.Invoke(this);
            StaticHolder550.Invoke(this, StaticHolder548.Get(src), StaticHolder183.Get(src), StaticHolder265.Get(src), StaticHolder266.Get(src), StaticHolder549.Get(src), StaticHolder184.Get(src));
            SelfHolder1702.Set(this, StaticHolder211.Get(src));

            SelfHolder1722.Set(this, SelfHolder1712.Get(src));
            SelfHolder1732.Set(this, SettingReader01.Get(src));
            SelfHolder1742.Set(this, SelfHolder0312.Get(src));

            SelfHolder1752.Set(this, SettingReader02.Get(src));
            SelfHolder1762.Set(this, KeyStoreReader.Get(src));

            SelfHolder1772.Set(this, SettingReader03.Get(src));
            SelfHolder1782.Set(this, SettingReader04.Get(src));
            StaticHolder544.Set(this, StaticHolder543.Get(src));

            StaticHolder546.Set(this, StaticHolder545.Get(src));
            SelfHolder1802.Set(this, SelfHolder1792.Get(src));

            SelfHolder1822.Set(this, SelfHolder1812.Get(src));
            SelfHolder1842.Set(this, SelfHolder1832.Get(src));
            SelfHolder1862.Set(this, SelfHolder1852.Get(src));

            SelfHolder1872.Set(this, OfflineDurationCalculator.Get(src));
            SelfHolder1882.Set(this, SettingReader05.Get(src));

            SelfHolder1892.Set(this, SettingReader06.Get(src));
            SelfHolder1902.Set(this, SettingReader07.Get(src));
            SelfHolder1922.Set(this, SelfHolder1912.Get(src));

            SelfHolder1942.Set(this, SelfHolder1932.Get(src));
            SelfHolder1952.Set(this, StaticHolder228.Get(src));

            SelfHolder1962.Set(this, StaticHolder229.Get(src));
            SelfHolder1972.Set(this, StaticHolder230.Get(src));
            SelfHolder1982.Set(this, StaticHolder231.Get(src));

            SelfHolder1992.Set(this, StaticHolder232.Get(src));
            SelfHolder2012.Set(this, SelfHolder2002.Get(src));

            SelfHolder2022.Set(this, Holder340.Get(src));
            SelfHolder2032.Set(this, SettingReader08.Get(src));
            SelfHolder1682.Set(this, StaticHolder233.Get(src));

            SelfHolder2052.Set(this, SelfHolder2042.Get(src));
            SelfHolder2072.Set(this, SelfHolder2062.Get(src));

            SelfHolder2092.Set(this, SelfHolder2082.Get(src));
            SelfHolder2112.Set(this, SelfHolder2102.Get(src));
            StaticHolder547.Set(this, LicenseNameProvider.Get(src));

            SelfHolder2132.Set(this, SelfHolder2122.Get(src));
            SelfHolder2152.Set(this, SelfHolder2142.Get(src));

            SelfHolder2172.Set(this, SelfHolder2162.Get(src));
            SelfHolder2182.Set(this, AlgorithmResolver.Get(src));
            SelfHolder2202.Set(this, SelfHolder2192.Get(src));

            SelfHolder2222.Set(this, SelfHolder2212.Get(src));
            SelfHolder2242.Set(this, SelfHolder2232.Get(src));

            SelfHolder2252.Set(this, SettingReader09.Get(src));
            SelfHolder2262.Set(this, SettingReader10.Get(src));
            SelfHolder2272.Set(this, SettingReader11.Get(src));

            SelfHolder2282.Set(this, SettingReader12.Get(src));
            // SelfHolder1932 is read from src twice, here and for SelfHolder1942, so one source
            // value fills two settings on this instance.
            SelfHolder2292.Set(this, SelfHolder1932.Get(src));

            SelfHolder2312.Set(this, SelfHolder2302.Get(src));
            SelfHolder2322.Set(this, SettingReader13.Get(src));
            SelfHolder2332.Set(this, SettingReader14.Get(src));

            SelfHolder2342.Set(this, SettingReader15.Get(src));
            SelfHolder2352.Set(this, SettingReader16.Get(src));

            SelfHolder2362.Set(this, SettingReader17.Get(src));
            SelfHolder2382.Set(this, SelfHolder2372.Get(src));
            SelfHolder2392.Set(this, SettingReader18.Get(src));

            SelfHolder2402.Set(this, SettingReader19.Get(src));
            SelfHolder2422.Set(this, SelfHolder2412.Get(src));

            SelfHolder2432.Set(this, SettingReader20.Get(src));
            // These two fields are copied directly rather than through accessor pairs.
            offlinePeriodExceededAction = src.offlinePeriodExceededAction;
            licenseBindingPerFeature = src.licenseBindingPerFeature;
            SelfHolder2452.Set(this, SelfHolder2442.Get(src));

            // With all false, the two settings below keep whatever this instance already had.
            if (all)
            {
                SelfHolder2472.Set(this, SelfHolder2462.Get(src));
                SelfHolder2482.Set(this, StaticHolder179.Get(src));
            }
        }

        /// <summary>
        /// Builds a path from two table strings. If the result is non-empty, it is split into a
        /// file name and a folder, and the path is rebuilt from that folder, a further table string
        /// and the file name. A null or empty result is returned unchanged. InitializeLogFile
        /// repeats the same steps with a different middle string.
        /// </summary>
        private static string GetRegistryLicensePath()
        {
            string path = LicenseKeyComposer.Compose(StringTable.Lookup(146144), StringTable.Lookup(146153));

            if (!StringChecks.IsNullOrEmpty(path))
            {
                string fileName = LogFileResolver.Resolve(path);
                string folder = PathCombiner.Combine(PathNormalizer2.Normalize(path), Holder244.Get(path));
                path = Holder109.Invoke(folder, StringTable.Lookup(146084), fileName);
            }

            return path;
        }

        #region Private Methods

        /// <summary>
        /// Static log file name and writer, shared by all instances and by the static
        /// InitializeLogFile.
        /// </summary>
        private static string qlmLogFile;
        private static System.IO.StreamWriter qlmLogWriter;

        /// <summary>
        /// When AdminCheck.Check is false, the path comes from SelfHolder2492 and the method
        /// returns early. The finally block still runs, so SelfHolder2502 is called on that path as
        /// well.
        /// </summary>
        internal static void InitializeLogFile()
        {
            try
            {
                if (!AdminCheck.Check())
                {
                    qlmLogFile = SelfHolder2492.Invoke();
                    return;
                }

                // The current-user registry is read first, and the local-machine registry only
                // when that gives null or empty.
                string path = RegistryValueReader.Read(Registry.CurrentUser, StringTable.Lookup(146758), StringTable.Lookup(146774));
                if (StringChecks.IsNullOrEmpty(path))
                {
                    path = RegistryValueReader.Read(Registry.LocalMachine, StringTable.Lookup(146758), StringTable.Lookup(146774));
                }

                // If neither registry read gave a path, qlmLogFile is left as it was, which may be
                // empty or a value from an earlier call.
                if (!StringChecks.IsNullOrEmpty(path))
                {
                    string fileName = LogFileResolver.Resolve(path);
                    string folder = PathCombiner.Combine(PathNormalizer2.Normalize(path), Holder244.Get(path));
                    qlmLogFile = Holder109.Invoke(folder, StringTable.Lookup(146691), fileName);
                }
            }
            catch
            {
            }
            finally
            {
                // Exceptions above are swallowed, so this runs with whatever qlmLogFile holds at
                // that point and is skipped only when it is null or empty.
                if (!StringChecks.IsNullOrEmpty(qlmLogFile))
                {
                    SelfHolder2502.Invoke(qlmLogFile);
                }
            }
        }

        #endregion


        #region Destructor

        #region idisposable members
        /// <summary>
        /// Makes Dispose idempotent: a second call finds it true and does nothing.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// The timer is passed to SelfHolder2522, and the static log writer is closed. Because the
        /// writer is shared, this affects logging for every instance, not just this one.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (qlmTimer != null)
                {
                    SelfHolder2522.Invoke(qlmTimer);
                }

                if (qlmLogWriter != null)
                {
                    try
                    {
                        StreamCloser.Close(qlmLogWriter);
                    }
                    catch
                    {
                    }
                    // Cleared even when Close threw, so a later Dispose on another instance will
                    // not try to close it again.
                    qlmLogWriter = null;
                }

                disposed = true;
            }
        }
        #endregion

        /// <summary>
        /// Runs Dispose(true) through SelfHolder2512 first, then passes this to DisposeHelper, in
        /// that order.
        /// </summary>
        public void Dispose()
        {
            SelfHolder2512.Invoke(this, true);
            DisposeHelper.Invoke(this);
        }

        /// <summary>
        /// The persistence key is stored in guid, and the encryption key and product name are
        /// stored locally. The flag is set before the call, so these stay set even if the forwarded
        /// call returns false or throws.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public bool DefineProduct(int productID, string productName, int majorVersion, int minorVersion, string encryptionKey, string persistenceKey)
        {
            guid = persistenceKey;
            this.encryptionKey = encryptionKey;
            this.productName = productName;
            productDefinedWithDotNetLib = true;

            // All six arguments go unchanged to netLicenseMgr through SelfHolder2532, and its
            // result is returned as is.
            return SelfHolder2532.Invoke(netLicenseMgr, productID, productName, majorVersion, minorVersion, encryptionKey, persistenceKey);
        }

        #endregion
    }
}
