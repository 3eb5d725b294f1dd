/*
 * The partial QlmLicense class is a COM-visible licensing object that stores a few product
 * settings itself and forwards product definition, key creation, validation and status queries to
 * an inner MelleVio.LicenceManager held in netLicenseMgr. DefineProduct records the encryption
 * key, persistence key and product name locally before delegating, and CopySettingsFrom calls it
 * first when cloning settings from another instance. ValidateLicense can stop at several checks
 * before the inner manager is asked. The log file location is resolved into static fields shared
 * by every instance. Dispose releases the timer and that shared log writer, and the offline-period
 * notification can be wired as a .NET event or a native function pointer.
 */
using System;
using System.ComponentModel;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

using VelsaTo;
using QRCoder;
using Microsoft.Win32;

namespace QlmLicenseLib
{
#pragma warning disable
  [ComVisible(true), ProgId("Bratelor.QlmLicense"), Serializable(),
       Guid("767AB2C7-C527-42C4-9874-8FCABD40B755"), ToolboxItem(false)]
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        public const uint DEF_BOXEDAPPSDK_OPTION__INHERIT_OPTIONS = 0x00000008;

        /// <summary>
        /// Because this is a const, its value is compiled into any assembly that reads it, not
        /// looked up at run time.
        /// </summary>
        public const string QLM_ENGINE_VERSION = "6.0.00";

    /// <summary>
    /// Win32 call that reports whether a user-mode debugger is attached to the current process.
    /// </summary>
    [DllImport("kernel32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
    internal static extern bool IsDebuggerPresent();

    /// <summary>
    /// The debugger state comes back through the ref flag; the return value only reports whether
    /// the call itself succeeded.
    /// </summary>
    [DllImport("kernel32.dll", ExactSpelling = true, SetLastError = true)]
    private static extern bool CheckRemoteDebuggerPresent(IntPtr hProcess, ref bool isDebuggerPresent);

    /// <summary>
    /// Custom accessors update the backing delegate without a lock, so concurrent subscribe and
    /// unsubscribe calls from several threads do not lose handlers.
    /// </summary>
    public event OfflinePeriodExceeded_EventHandler OfflinePeriodExceeded_Event
    {
        add
        {
            // Snapshot of the field; the loop below retries until the swap is made against an
            // unchanged field.
            OfflinePeriodExceeded_EventHandler current = offlinePeriodExceededEvent;
            OfflinePeriodExceeded_EventHandler previous;
            do
            {
                previous = current;
                OfflinePeriodExceeded_EventHandler combined = (OfflinePeriodExceeded_EventHandler)Delegate.Combine(previous, value);
                // CompareExchange stores the combined delegate only if the field still equals
                // previous and returns what it held. If another thread changed it meanwhile,
                // current differs from previous and the loop rebuilds from the newer value.
                current = System.Threading.Interlocked.CompareExchange(ref offlinePeriodExceededEvent, combined, previous);
            }
            while ((object)current != (object)previous);
        }
        remove
        {
            OfflinePeriodExceeded_EventHandler current = offlinePeriodExceededEvent;
            OfflinePeriodExceeded_EventHandler previous;
            do
            {
                previous = current;
                // Delegate.Remove yields null when the last handler is removed, so the field can
                // return to null.
                OfflinePeriodExceeded_EventHandler reduced = (OfflinePeriodExceeded_EventHandler)Delegate.Remove(previous, value);
                current = System.Threading.Interlocked.CompareExchange(ref offlinePeriodExceededEvent, reduced, previous);
            }
            while ((object)current != (object)previous);
        }
    }

    /// <summary>
    /// Wraps a native function pointer as a managed delegate. The pointer must match the
    /// QlmOfflinePeriodExceededCallback signature and stay valid while stored. A new call replaces
    /// any earlier callback and does not touch the event's handler list.
    /// </summary>
    public void SetOfflinePeriodExceededCallback(IntPtr function_pointer)
    {            
        offlinePeriodExceededCallack = (QlmOfflinePeriodExceededCallback)
            Marshal.GetDelegateForFunctionPointer(function_pointer, typeof(QlmOfflinePeriodExceededCallback));
    }

    /// <summary>
    /// Returns this same instance typed as the interface, which gives COM clients an interface
    /// reference.
    /// </summary>
    public IQlmLicense GetInterface()
    {
        return this;
    }

    private string[] qlmVersions;
        private const string THIS_MODULE = "QlmLicenseLib";
        private bool disposed;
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
        /// <summary>
        /// Static, so the resolved log path is shared by every instance in the process.
        /// </summary>
        private static string qlmLogFile;
        /// <summary>
        /// Shared writer; disposing any single instance closes and clears it for all instances.
        /// </summary>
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
        /// <summary>
        /// Year-first, 24-hour format, so strings in this form sort in the same order as the dates
        /// they hold.
        /// </summary>
        public const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";
        public const string DATE_ONLY_FORMAT = "yyyy-MM-dd";
        public const string TIME_ONLY_FORMAT = "HH:mm:ss";
        /// <summary>
        /// Same layout as DATE_FORMAT but without seconds.
        /// </summary>
        public const string RETURN_DATE_FORMAT = "yyyy-MM-dd HH:mm";
        private System.Threading.Timer qlmTimer;
        /// <summary>
        /// Static flag, shared across instances rather than tracked per timer.
        /// </summary>
        private static bool inTimerCallback;
        private int qlmTimerFrequency;
        private int qlmTimerDelayStart;
        private int minTimerFrequencyHostedServers;
        private int maxServerSideValidationFrequencyHostedServers;
        private int communicationProtocolType;
        protected bool unicodeEncryptionEncoding;
        protected System.Text.Encoding encryptionEncoding;
        /// <summary>
        /// Backing delegate for OfflinePeriodExceeded_Event, updated only through the interlocked
        /// accessors above.
        /// </summary>
        private OfflinePeriodExceeded_EventHandler offlinePeriodExceededEvent;
        private ELicenseBinding licenseBinding;
        private string evaluationLicenseKey;
        private int maxCompressedDataChunk;
        private UInt64[] fileSignatures;
        private string[] IDE_ENVIRONMENTS; 
        private string[] ALLLOWED_IDE_ENVIRONMENTS;
        private static ELicenseModel[] v6LicenseModels;
        private static string[] hostedServers;
        /// <summary>
        /// Native-side callback set by SetOfflinePeriodExceededCallback; it is separate from the
        /// event's handler list.
        /// </summary>
        private QlmOfflinePeriodExceededCallback offlinePeriodExceededCallack;

        /// <summary>
        /// Copies one instance's configuration onto this one. DefineProduct runs first so the
        /// product, encryption key and persistence key are in place before the remaining settings
        /// are applied. Most values go through property setters, so any setter logic runs. Timer
        /// frequency and server validation are copied only when copyTimerSettings is true.
        /// </summary>
        private void CopySettingsFrom(QlmLicense v6LicenseObject, bool copyTimerSettings)
        {
            ndt();
            DefineProduct(v6LicenseObject.ProductID, v6LicenseObject.ProductName, v6LicenseObject.MajorVersion, v6LicenseObject.MinorVersion, v6LicenseObject.EncryptionKey, v6LicenseObject.GUID);
            Version = v6LicenseObject.Version;
            PublicKey = v6LicenseObject.PublicKey;
            PrivateKey = v6LicenseObject.PrivateKey;
            DateTamperingGracePeriod = v6LicenseObject.DateTamperingGracePeriod;
            ValidateDllIntegrity = v6LicenseObject.ValidateDllIntegrity;
            VerifyTrust = v6LicenseObject.VerifyTrust;
            Write32bitRegistryEntries = v6LicenseObject.Write32bitRegistryEntries;
            CommunicationEncryptionKey = v6LicenseObject.CommunicationEncryptionKey;
            AdminEncryptionKey = v6LicenseObject.AdminEncryptionKey;
            BackwardCompatible = v6LicenseObject.BackwardCompatible;
            EvaluationPerUser = v6LicenseObject.EvaluationPerUser;
            EnableMultibyte = v6LicenseObject.EnableMultibyte;
            EnableSoapExtension = v6LicenseObject.EnableSoapExtension;
            EnableDRSite = v6LicenseObject.EnableDRSite;
            LimitTerminalServerInstances = v6LicenseObject.LimitTerminalServerInstances;
            LoadDllFromMemory = v6LicenseObject.LoadDllFromMemory;
            OverrideEncryptionKey = v6LicenseObject.OverrideEncryptionKey;
            ExeWrapperShowWizardBeforeExpiry = v6LicenseObject.ExeWrapperShowWizardBeforeExpiry;
            FloatingLicenseDbPath = v6LicenseObject.FloatingLicenseDbPath;
            EnableClientLanguageDetection = v6LicenseObject.EnableClientLanguageDetection;
            UseProxyServer = v6LicenseObject.UseProxyServer;
            ProxyDomain = v6LicenseObject.ProxyDomain;
            ProxyHost = v6LicenseObject.ProxyHost;
            ProxyPassword = v6LicenseObject.ProxyPassword;
            ProxyPort = v6LicenseObject.ProxyPort;
            ProxyUser = v6LicenseObject.ProxyUser;
            SimulatedDateTime = v6LicenseObject.SimulatedDateTime;
            StoreKeysCommonDataFilename = v6LicenseObject.StoreKeysCommonDataFilename;
            StoreKeysCommonDataFolder = v6LicenseObject.StoreKeysCommonDataFolder;
            StoreKeysOptions = v6LicenseObject.StoreKeysOptions;
            StoreKeysLocation = v6LicenseObject.StoreKeysLocation;
            Timeout = v6LicenseObject.Timeout;
            AllowGenericKeys = v6LicenseObject.AllowGenericKeys;
            CommunicationProtocolType = v6LicenseObject.CommunicationProtocolType;
            DownloadLicenseFile = v6LicenseObject.DownloadLicenseFile;
            DownloadProductProperties = v6LicenseObject.DownloadProductProperties;
            ApplicationVersion = v6LicenseObject.ApplicationVersion;
            MaxDaysOffline = v6LicenseObject.MaxDaysOffline;
            MaxDaysOfflineDuringTrial = v6LicenseObject.MaxDaysOfflineDuringTrial;
            MaxDaysOfflineTimerEnabled = v6LicenseObject.MaxDaysOfflineTimerEnabled;
            FloatingLicenseMaxOfflineDuration = v6LicenseObject.FloatingLicenseMaxOfflineDuration;
            FloatingDbPassword = v6LicenseObject.FloatingDbPassword;
            ExpiryDateRoundHoursUp = v6LicenseObject.ExpiryDateRoundHoursUp;
            // Assigned straight to the field, bypassing any property logic;
            // licenseBindingPerFeature below is copied the same way.
            offlinePeriodExceededAction = v6LicenseObject.offlinePeriodExceededAction;
            PublishAnalytics = v6LicenseObject.PublishAnalytics;
            ReadPreviousVersionKeys = v6LicenseObject.ReadPreviousVersionKeys;
            ReadIsLicensePathFromRegistry = v6LicenseObject.ReadIsLicensePathFromRegistry;
            PreviousRsaPublicKeys = v6LicenseObject.PreviousRsaPublicKeys;
            PreviousPublicKeys = v6LicenseObject.PreviousPublicKeys;
            DefaultWebServiceUrl = v6LicenseObject.DefaultWebServiceUrl;
            licenseBindingPerFeature = v6LicenseObject.licenseBindingPerFeature;
            RsaPublicKey = v6LicenseObject.RsaPublicKey;
            PingDateFormat = v6LicenseObject.PingDateFormat;
            OverrideKeyStoreRegistry = v6LicenseObject.OverrideKeyStoreRegistry;
            EnableFastPing = v6LicenseObject.EnableFastPing;
            EnableRedirectUrl = v6LicenseObject.EnableRedirectUrl;
            FavorMachineLevelLicenseKey = v6LicenseObject.FavorMachineLevelLicenseKey;
            EncryptionAlgorithm = v6LicenseObject.EncryptionAlgorithm;
            SimulateNoConnectivity = v6LicenseObject.SimulateNoConnectivity;
            LicenseEngineLibrary = v6LicenseObject.LicenseEngineLibrary;
            if (copyTimerSettings)
            {
                QlmTimerFrequency = v6LicenseObject.QlmTimerFrequency;
                ValidateOnServer = v6LicenseObject.ValidateOnServer;
            }
        }

        /// <summary>
        /// Reads a stored value and returns it unchanged when it is null or empty. Otherwise helper
        /// calls take the value apart and rebuild a path from its pieces, a resource string and its
        /// folder part.
        /// </summary>
        private static string LoadLogFilePath()
        {
            string logFile = IsCommonStore.ReadData(StringTable.GetResourceString(120194), StringTable.GetResourceString(119815));
            if (!string.IsNullOrEmpty(logFile))
            {
                string logFolder = Holder150.vks(logFile);
                logFile = StringFormatter2.tde(InstanceHolder147.tqn(Holder143.vke(logFile), Holder149.vkq(logFile)), StringTable.GetResourceString(120059), logFolder);
            }
            return logFile;
        }

        /// <summary>
        /// Resolves the log file path into the static qlmLogFile. Any exception is swallowed, so
        /// logging setup can never make the caller fail.
        /// </summary>
        internal static void InitializeLogFile()
        {            
            string logFolder = null;
            try
            {
                // When this check is false, the path comes from LoadLogFilePath and the method
                // returns early; the finally block still runs and publishes the result.
                if (Holder168.IsWindowsAuthentication() == false)
                {
                    qlmLogFile = LoadLogFilePath();
                    return;
                }

                // The current-user registry hive is checked first and the local-machine hive only
                // when it yields nothing, so a per-user setting wins.
                string strValue = IsRegistryKey.GetStringValue(Registry.CurrentUser, StringTable.GetResourceString(120044), StringTable.GetResourceString(120028));
                if (string.IsNullOrEmpty(strValue))
                {
                    strValue = IsRegistryKey.GetStringValue(Registry.LocalMachine, StringTable.GetResourceString(120044), StringTable.GetResourceString(120028));
                }
                if (string.IsNullOrEmpty(strValue) == false)
                {
                    logFolder = Holder150.vks(strValue);
                    qlmLogFile = StringFormatter2.tde(InstanceHolder147.tqn(Holder143.vke(strValue), Holder149.vkq(strValue)), StringTable.GetResourceString(114895), logFolder);
                }
                else
                {
                    if (string.IsNullOrEmpty(IsRegistryKey.GetStringValue(Registry.CurrentUser, StringTable.GetResourceString(120044), StringTable.GetResourceString(114837))))
                    {
                        IsRegistryKey.GetStringValue(Registry.LocalMachine, StringTable.GetResourceString(120044), StringTable.GetResourceString(114837));
                    }
                }
            }
            catch
            {                    
            }
            finally
            {
                // Publishes the path to QlmLogEvent only when one was found, so an earlier
                // QlmLogEvent setting is left in place otherwise.
                if (string.IsNullOrEmpty(qlmLogFile) == false)
                {
                    QlmLogEvent.QlmLogFile = qlmLogFile;
                }
            }                
        }

        /// <summary>
        /// The disposed flag makes repeat calls no-ops. The timer and the static log writer are
        /// released here.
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
                    // Failures while closing the writer are ignored so disposal still completes
                    // and the flag is set.
                    try
                    {
                        qlmLogWriter.Dispose();
                    }
                    catch
                    {
                    }
                    // Clearing the static reference stops later disposals, on this or any other
                    // instance, from touching the closed writer.
                    qlmLogWriter = null;
                }
                this.disposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Tells the runtime a finalizer pass is not needed for an object that has already been
            // cleaned up.
            GC.SuppressFinalize(this);
        }

/// <summary>
/// Stores the encryption key, persistence key and product name locally and marks the product as
/// defined through the .NET library before delegating. The local fields are set even when the inner
/// DefineProduct returns false.
/// </summary>
[SecuritySafeCritical()]
public bool DefineProduct(int productID, string productName, int majorVersion, int minorVersion, string encryptionKey, string persistenceKey)
{
this.productDefinedWithDotNetLib = true;
this.encryptionKey = encryptionKey;
this.guid = persistenceKey;
this.productName = productName;
return netLicenseMgr.DefineProduct(productID, productName, majorVersion, minorVersion, encryptionKey, persistenceKey);
}

/// <summary>
/// Returns key details or an explanation. A null or empty key sets the inner status and returns a
/// localized message. A failed integrity check, done only when validateIntegrity is on, returns its
/// reason. A false IsLicenseValid returns an empty string before the inner manager is asked.
/// </summary>
[SecuritySafeCritical()]
public string ValidateLicense(string licenseKey)
{
if (string.IsNullOrEmpty(licenseKey) == true)
{
    netLicenseMgr.Status = 8;
    return Resources.LocalizedString66;
}
string outReason = string.Empty;
if ((this.validateIntegrity == true) && (ValidateIntegrity(ref outReason) == false))
{
    return outReason;
}
Holder162.vlq(1024);
string licenseKeyDetails = string.Empty;
if (IsLicenseValid == false)
{
    return string.Empty;
}
// If inner validation fails with backwardCompatible on and the product neither licensed nor in a
// valid trial, the result is empty. In every other case, failed or not, whatever the inner call
// put in licenseKeyDetails is returned.
if (this.netLicenseMgr.ValidateLicense(licenseKey, out licenseKeyDetails) == false)
{
    if ((this.backwardCompatible == true) && (IsLicensed == false) && (IsTrialValid == false)) return string.Empty;
}
return licenseKeyDetails;
}

/// <summary>
/// The terminal-server instance check takes priority. When CheckTerminalServerInstances returns
/// true, EKeyExceededAllowedInstances is reported without asking the inner manager.
/// </summary>
[SecuritySafeCritical()]
public ELicenseStatus GetStatus()
{
string outReason = string.Empty;
if (CheckTerminalServerInstances(out outReason))
{
return ELicenseStatus.EKeyExceededAllowedInstances;
}
// Casts the inner manager's numeric status to ELicenseStatus, so both sides must use the same
// numbering.
return (ELicenseStatus)this.netLicenseMgr.GetStatus();
}

[SecuritySafeCritical()]
public string CreateLicenseKey(DateTime expiryDate, int ExpiryDuration)
{
// Forwards unchanged; the inner manager builds the key from the expiry date and duration.
return this.netLicenseMgr.CreateLicenseKey(expiryDate, ExpiryDuration);
}      

[SecuritySafeCritical()]
public string CreateLicenseKeyEx(ELicenseType licenseType, string computerID)
{
// The computer ID is decoded by DecodeMultibyteString before use. The license type is cast between
// two enums, which relies on matching numeric values.
computerID = DecodeMultibyteString(computerID);
return this.netLicenseMgr.CreateLicenseKeyEx((MelleVio.ELicenseType)licenseType, computerID);
}

[SecuritySafeCritical()]
public string CreateLicenseKeyEx2(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID)
{
// Same as CreateLicenseKeyEx, but also passes the expiry date, expiry duration and license count.
computerID = DecodeMultibyteString(computerID);
return this.netLicenseMgr.CreateLicenseKeyEx2(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID);

}

[SecuritySafeCritical()]
public string CreateLicenseKeyEx3(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID, int features)
{
// Like Ex2, but features are passed as a single int.
computerID = DecodeMultibyteString(computerID);
return this.netLicenseMgr.CreateLicenseKeyEx3(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID, features);
}

[SecuritySafeCritical()]
public string CreateLicenseKeyEx4(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID, int[] features)
{
// Like Ex3, but features are passed as an int array.
computerID = DecodeMultibyteString(computerID);
return this.netLicenseMgr.CreateLicenseKeyEx4(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID, features);
}

[SecuritySafeCritical()]
public string CreateLicenseKeyEx5(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID, string features)
{
    // Like Ex3, but features are passed as a string.
    computerID = DecodeMultibyteString(computerID);  
    return this.netLicenseMgr.CreateLicenseKeyEx5(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID, features);

}      
  
[SecuritySafeCritical()]
public bool IsEvaluation()
{
    // Reads the inner manager's evaluation flag directly, with none of the checks ValidateLicense
    // applies.
    return this.netLicenseMgr.IsEvaluation;
}

[SecuritySafeCritical()]
public bool IsValid()
{
    // Delegates straight to the inner manager's IsValid, again without the integrity or
    // terminal-server checks.
    return this.netLicenseMgr.IsValid();
}

[SecuritySafeCritical()]
public string ValidateLicenseEx(string licenseKey, string computerID)
{
  // Shorthand for ValidateLicenseEx2 with both trailing flags set to false.
  return this.ValidateLicenseEx2(licenseKey, computerID, false, false);
}

[SecuritySafeCritical()]
public string ValidateLicenseEx3(string licenseKey, ELicenseBinding licenseBinding, bool skipWrites, bool skipExpiryValidation)
{
string computerID = string.Empty;
// Calls ValidateLicenseEx4 with an empty computer ID and the caller's binding and flags, always
// passing false as the last argument.
return this.ValidateLicenseEx4(licenseKey, computerID, licenseBinding, skipWrites, skipExpiryValidation, false);
}
}
}
