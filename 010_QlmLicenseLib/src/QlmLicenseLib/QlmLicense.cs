using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace QlmLicenseLib
{
	/// <summary>
	/// License engine exposed to .NET and COM clients.
	/// </summary>
	[ComVisible(true)]
	[Guid("767ab2c7-c527-42c4-9874-8fcabd40b755")]
	[ProgId("Bratelor.QlmLicense")]
	[Serializable]
	[ToolboxItem(false)]
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		/// <summary>
		/// Enables inheriting options for a boxing environment.
		/// </summary>
		public const uint DEF_BOXEDAPPSDK_OPTION__INHERIT_OPTIONS = 8U;
		/// <summary>
		/// Version of the QLM engine
		/// </summary>
		public const string QLM_ENGINE_VERSION = "6.0.00";
		private string[] qlmVersions;
		private const string THIS_MODULE = "QlmLicenseLib";
		private bool disposed;

		/// <summary>
		/// Event triggered when the License Engine detects that the Offline Period of the license was exceeded.
		/// </summary>
		public event OfflinePeriodExceeded_EventHandler OfflinePeriodExceeded_Event;
		/// <summary>
		/// Registers a callback function to be called when the offline period is exceeded.
		/// </summary>
		/// <param name="function_pointer">The function pointer to the callback function.</param>
		public void SetOfflinePeriodExceededCallback(IntPtr function_pointer)
		{
			// The native pointer becomes a managed delegate. The caller must keep the target
			// function alive and matching QlmOfflinePeriodExceededCallback for as long as this
			// instance can fire it.
			this.offlinePeriodExceededCallack = (QlmLicense.QlmOfflinePeriodExceededCallback)Marshal.GetDelegateForFunctionPointer(function_pointer, typeof(QlmLicense.QlmOfflinePeriodExceededCallback));
		}
		/// <summary>
		/// Returns a reference to the COM interface
		/// </summary>
		/// <returns></returns>
		public IQlmLicense GetInterface()
		{
			// Returns this same object typed as the COM interface. No new wrapper is created.
			return this;
		}
		private nint licenseMgr;
		private MelleVio.LicenceManager netLicenseMgr;
		private nint islicensedll;
		private bool readKeysTryDecryptFirst;
		private bool debugMode;
		private bool productDefinedWithDotNetLib;
		private ELicenseEngineLibrary licenseEngineLibrary;
		/// <summary>
		/// Wrapper for QLM Web Services
		/// </summary>
		protected QlmWebServiceUtils wsUtils;
		/// <summary>
		/// Type of the computer.
		/// </summary>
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
		/// Static: the log path is resolved once per process by InitializeLogFile and shared by
		/// every instance.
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
		private System.Security.SecureString ssLanguageEncoding;
		private QlmEncryptionAlgorigthm encryptionAlgorithm;
		private int exeWrapperShowWizardBeforeExpiry;
		private bool loadDllFromMemory;
		private bool registrationFreeAssembly;
		/// <summary>
		/// Allow calling the soap webservice through the predefined URL & soapAction
		/// </summary>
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
		/// Method that detects if a debugger is attached to the process.
		/// </summary>
		/// <returns>True if a debugger is present.</returns>
		[DllImport("kernel32.dll", EntryPoint = "IsDebuggerPresent", CharSet = CharSet.Auto, ExactSpelling = true)]
		internal static extern bool IsDebuggerPresent();

		/// <summary>
		/// Detects if a remote debugger (in a different process) is attached to the current process.
		/// </summary>
		/// <param name="hProcess">Handle to the process to check.</param>
		/// <param name="isDebuggerPresent">Reference to a boolean variable that will be set to true if a debugger is present.</param>
		/// <returns>True if the function succeeds, false otherwise.</returns>
		[DllImport("kernel32.dll", EntryPoint = "CheckRemoteDebuggerPresent", SetLastError = true, ExactSpelling = true)]
		private static extern bool CheckRemoteDebuggerPresent(IntPtr hProcess, ref bool isDebuggerPresent);

		/// <summary>
		/// Date format: November 13, 1976 09:55 -- yyyy-MM-dd HH:mm:ss
		/// </summary>
		public const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";
		/// <summary>
		/// Date format: November 13, 1976 -- yyyy-MM-dd
		/// </summary>
		public const string DATE_ONLY_FORMAT = "yyyy-MM-dd";
		/// <summary>
		/// Date format: 09:55:00 -- HH:mm:ss
		/// </summary>
		public const string TIME_ONLY_FORMAT = "HH:mm:ss";
		/// <summary>
		/// Special Date Format that should ONLY BE USED for return values: too much space is wasted using the DATE_FORMAT for a return parameter. Only minutes are provided
		/// </summary>
		public const string RETURN_DATE_FORMAT = "yyyy-MM-dd HH:mm";
		private System.Threading.Timer qlmTimer;
		/// <summary>
		/// Static flag, shared by all instances, marking that a timer callback is already running.
		/// </summary>
		private static bool inTimerCallback;
		private int qlmTimerFrequency;
		private int qlmTimerDelayStart;
		private int minTimerFrequencyHostedServers;
		private int maxServerSideValidationFrequencyHostedServers;
		private int communicationProtocolType;
		/// <summary>
		/// Whether or not the encoding should use unicode or multibyte communications
		/// </summary>
		protected bool unicodeEncryptionEncoding;
		/// <summary>
		/// Encoding used to communicate key material.
		/// </summary>
		protected Encoding encryptionEncoding;
		private ELicenseBinding licenseBinding;
		private string evaluationLicenseKey;
		private int maxCompressedDataChunk;
		private ulong[] fileSignatures;
		private string[] IDE_ENVIRONMENTS;
		private string[] ALLLOWED_IDE_ENVIRONMENTS;
		private static ELicenseModel[] v6LicenseModels;
		private static string[] hostedServers;
		/// <summary>
		/// Holds the delegate made from the native pointer. Keeping it in a field keeps the managed
		/// wrapper from being collected while it is registered.
		/// </summary>
		private QlmLicense.QlmOfflinePeriodExceededCallback offlinePeriodExceededCallack;

		/// <summary>
		/// Gets the log file path.
		/// </summary>
		/// <returns>Log file path.</returns>
		private static string ResolveLogFilePath()
		{
			// The path is built from two resource strings. Its file name gets the same treatment
			// as in InitializeLogFile: a suffix inserted between the base name and the extension.
			string text = PathCombiner.Combine(StringResources.GetString(62243), StringResources.GetString(62020));
			if (!StringEmptyChecker.IsNullOrEmpty(text))
			{
				string text2 = FileBytesReader.ReadExtension(text);
				text = StringJoiner2.Concat(PathCombiner2.Combine(DirectoryPathResolver.GetDirectoryName(text), FileExtensionReader.GetFileNameWithoutExtension(text)), StringResources.GetString(62064), text2);
			}
			return text;
		}
		/// <summary>
		/// Initializes the log path.
		/// </summary>
		/// <additional-info>
		/// This method reads the log location from the registry and creates the full path for the log file.
		/// </additional-info>
		internal static void InitializeLogFile()
		{
			string text2 = null;
			try
			{
				// The current-user value takes precedence. The machine-wide value is read only
				// when the user value is null or empty.
				string text = RegistryValueReader.ReadString(Microsoft.Win32.Registry.CurrentUser, StringResources.GetString(62063), StringResources.GetString(62004));
				if (StringEmptyChecker.IsNullOrEmpty(text))
				{
					text = RegistryValueReader.ReadString(Microsoft.Win32.Registry.LocalMachine, StringResources.GetString(62063), StringResources.GetString(62004));
				}
				if (!StringEmptyChecker.IsNullOrEmpty(text))
				{
					text2 = FileBytesReader.ReadExtension(text);
					// The log file keeps the configured folder, base name and extension, with a
					// resource suffix inserted before the extension. For example, a configured
					// file name of "app.log" becomes app, then the suffix, then ".log".
					QlmLicense.qlmLogFile = StringJoiner2.Concat(PathCombiner2.Combine(DirectoryPathResolver.GetDirectoryName(text), FileExtensionReader.GetFileNameWithoutExtension(text)), StringResources.GetString(61996), text2);
					// Returning from inside the try still runs the finally block, so the log file
					// is prepared on this path too.
					return;
				}
				if (StringEmptyChecker.IsNullOrEmpty(RegistryValueReader.ReadString(Microsoft.Win32.Registry.CurrentUser, StringResources.GetString(62063), StringResources.GetString(60891))))
				{
					RegistryValueReader.ReadString(Microsoft.Win32.Registry.LocalMachine, StringResources.GetString(62063), StringResources.GetString(60891));
				}
			}
			catch
			{
			}
			finally
			{
				// Prepare is called only when a path was resolved. It runs whether or not an
				// exception occurred.
				if (!StringEmptyChecker.IsNullOrEmpty(QlmLicense.qlmLogFile))
				{
					LogFileHelper.Prepare(QlmLicense.qlmLogFile);
				}
			}
		}
		/// <summary>
		/// Releases all resources used by this instance.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (this.qlmTimer != null)
				{
					this.qlmTimer.Dispose();
				}
				// The log writer is static and shared by all instances, so disposing any one
				// instance closes and clears it for every instance in the process.
				if (QlmLicense.qlmLogWriter != null)
				{
					try
					{
						// Close errors are ignored so that disposal always finishes and disposed
						// is still set.
						QlmLicense.qlmLogWriter.Close();
					}
					catch
					{
					}
					QlmLicense.qlmLogWriter = null;
				}
				// Set after cleanup, so a second Dispose call does nothing. Fields are not nulled,
				// and only the timer and the shared writer are released.
				this.disposed = true;
			}
		}
		/// <summary>
		/// Releases all resources used by this instance.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			// Finalization is suppressed because the timer and writer have already been released
			// here.
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Defines the product to license.
		/// </summary>
		[SecuritySafeCritical]
		public bool DefineProduct(int productID, string productName, int majorVersion, int minorVersion, string encryptionKey, string persistenceKey)
		{
			this.guid = persistenceKey;
			this.encryptionKey = encryptionKey;
			this.productName = productName;
			// The persistence key, encryption key and name are stored even when initialization
			// fails. Later calls such as GetStatus still use productName to report the failure.
			if (this.floatingInitialize())
			{
				// Set only after initialization succeeds. The return value is the engine's own
				// answer, not a confirmation that the product was stored.
				this.productDefinedWithDotNetLib = true;
				return this.netLicenseMgr.defineProduct(productID, productName, majorVersion, minorVersion, encryptionKey, persistenceKey);
			}
			return false;
		}
		/// <summary>
		/// Validates a license key.
		/// </summary>
		/// <param name="licenseKey">License key to validate.</param>
		/// <returns>Result of the validation.</returns>
		[SecuritySafeCritical]
		public string ValidateLicense(string licenseKey)
		{
			// An empty or null key never reaches the engine's validateLicense. The feature map is
			// still set and a fixed result string is returned, so callers always get a non-empty
			// reply to parse.
			if (StringEmptyChecker.IsNullOrEmpty(licenseKey))
			{
				this.netLicenseMgr.mapFeatures(8);
				return QlmLicenseLimitations.GetEmptyLicenseKeyResult();
			}
			string licenseLimitationData = string.Empty;
			// The integrity check runs only when enabled and before the engine is initialized. On
			// failure its own limitation text is returned instead of a validation result.
			if (this.validateIntegrity && !this.verifyIntegrity(ref licenseLimitationData))
			{
				return licenseLimitationData;
			}
			MemoryHelper.Reserve(1024);
			string text = string.Empty;
			if (this.floatingInitialize())
			{
				this.netLicenseMgr.validateLicense(licenseKey, ref text);
				return text;
			}
			// An empty string here means the engine could not be initialized, not that the key
			// failed.
			return string.Empty;
		}
		/// <summary>
		/// Gets the state of the license key and more specifically indicates whether or not the license is valid.
		/// </summary>
		/// <returns>License status.</returns>
		[SecuritySafeCritical]
		public ELicenseStatus GetStatus()
		{
			string text = null;
			// The instance-limit check runs before the engine is even initialized. When it trips,
			// it wins over whatever status the key itself would have.
			if (this.verifyLicenseLimitation(ref text))
			{
				return ELicenseStatus.EKeyExceededAllowedInstances;
			}
			if (this.floatingInitialize())
			{
				return (ELicenseStatus)this.netLicenseMgr.getStatus();
			}
			QlmLicense.ReportEngineUnavailable(this.productName, IntPtr.Zero);
			// Without an engine the status is EKeyInvalid after the failure is reported, so
			// callers testing for valid flags are never set on this path.
			return ELicenseStatus.EKeyInvalid;
		}
		/// <summary>
		/// Creates a license key with the specified expiry date.
		/// </summary>
		/// <param name="expiryDate">Expiry date of the license.</param>
		/// <param name="ExpiryDuration">Expiry duration.</param>
		/// <returns>License key</returns>
		[SecuritySafeCritical]
		public string CreateLicenseKey(DateTime expiryDate, int ExpiryDuration)
		{
			if (this.floatingInitialize())
			{
				return this.netLicenseMgr.createLicenseKey(expiryDate, ExpiryDuration);
			}
			// When the engine is unavailable, each CreateLicenseKey overload returns its own
			// resource string rather than null or empty. Callers must not treat any non-empty
			// return as a key.
			return StringResources.GetString(58855);
		}
		/// <summary>
		/// Creates a license key with the specified license type and computer ID.
		/// </summary>
		/// <param name="licenseType">Type of license to create.</param>
		/// <param name="computerID">Computer ID to validate.</param>
		/// <returns>License key.</returns>
		[SecuritySafeCritical]
		public string CreateLicenseKeyEx(ELicenseType licenseType, string computerID)
		{
			// The computer ID is normalized before the engine check, so the created key embeds the
			// normalized form, not the caller's raw text.
			computerID = this.FriendlyComputerID(computerID);
			if (this.floatingInitialize())
			{
				return this.netLicenseMgr.createLicenseKeyEx((MelleVio.ELicenseType)licenseType, computerID);
			}
			return StringResources.GetString(58798);
		}
		/// <summary>
		/// Creates a license key with an expiry date, number of licenses and license type options.
		/// </summary>
		/// <param name="expiryDate">Expiry date of the license.</param>
		/// <param name="expiryDuration">Expiry duration.</param>
		/// <param name="numberOfLicenses">Number of licenses to support.</param>
		/// <param name="licenseType">Type of license to create.</param>
		/// <param name="computerID">Computer ID to validate.</param>
		/// <returns>License key</returns>
		[SecuritySafeCritical]
		public string CreateLicenseKeyEx2(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID)
		{
			computerID = this.FriendlyComputerID(computerID);
			if (this.floatingInitialize())
			{
				return this.netLicenseMgr.createLicenseKeyEx2(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID);
			}
			return StringResources.GetString(58680);
		}
		/// <summary>
		/// Creates a license key with an expiry date, number of licenses, license type and features.
		/// </summary>
		/// <param name="expiryDate"></param>
		/// <param name="expiryDuration"></param>
		/// <param name="numberOfLicenses"></param>
		/// <param name="licenseType"></param>
		/// <param name="computerID"></param>
		/// <param name="features"></param>
		/// <returns></returns>
		[SecuritySafeCritical]
		public string CreateLicenseKeyEx3(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID, int features)
		{
			computerID = this.FriendlyComputerID(computerID);
			if (this.floatingInitialize())
			{
				return this.netLicenseMgr.createLicenseKeyEx3(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID, features);
			}
			return StringResources.GetString(58394);
		}
		/// <summary>
		/// Creates a license key with an expiry duration, number of licenses and features.
		/// </summary>
		/// <param name="expiryDate">Expiry date of the license.</param>
		/// <param name="expiryDuration">Expiry duration.</param>
		/// <param name="numberOfLicenses">Number of licenses to support.</param>
		/// <param name="licenseType">Type of license to create.</param>
		/// <param name="computerID">Computer ID to validate.</param>
		/// <param name="features">Array of features to support.</param>
		/// <returns>License key.</returns>
		[SecuritySafeCritical]
		public string CreateLicenseKeyEx4(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID, int[] features)
		{
			computerID = this.FriendlyComputerID(computerID);
			if (this.floatingInitialize())
			{
				return this.netLicenseMgr.createLicenseKeyEx4(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID, features);
			}
			return StringResources.GetString(59357);
		}
		/// <summary>
		/// Creates a license key with an expiry duration, number of licenses and features.
		/// </summary>
		/// <param name="expiryDate">Expiry date of the license.</param>
		/// <param name="expiryDuration">Expiry duration.</param>
		/// <param name="numberOfLicenses">Number of licenses to support.</param>
		/// <param name="licenseType">Type of license to create.</param>
		/// <param name="computerID">Computer ID to validate.</param>
		/// <param name="features">Comma delimited list of features to support.</param>
		/// <returns>License key.</returns>
		[SecuritySafeCritical]
		public string CreateLicenseKeyEx5(DateTime expiryDate, int expiryDuration, int numberOfLicenses, ELicenseType licenseType, string computerID, string features)
		{
			computerID = this.FriendlyComputerID(computerID);
			if (this.floatingInitialize())
			{
				return this.netLicenseMgr.createLicenseKeyEx5(expiryDate, expiryDuration, numberOfLicenses, (MelleVio.ELicenseType)licenseType, computerID, features);
			}
			return StringResources.GetString(58190);
		}
		/// <summary>
		/// Validates if a license is an evaluation license keys.
		/// </summary>
		/// <returns>True when license is an evaluation license.</returns>
		[SecuritySafeCritical]
		public bool IsEvaluation()
		{
			try
			{
				if (this.floatingInitialize())
				{
					return this.netLicenseMgr.isEvaluation();
				}
				QlmLicense.ReportEngineUnavailable(this.productName, IntPtr.Zero);
			}
			catch
			{
			}
			// Any failure, including an exception from the engine, reports the license as an
			// evaluation. Callers never get false without a working engine saying so.
			return true;
		}
		/// <summary>
		/// Validates if the license key is valid.
		/// </summary>
		/// <returns>True when license is valid.</returns>
		[SecuritySafeCritical]
		public bool IsValid()
		{
			try
			{
				if (this.floatingInitialize())
				{
					return this.netLicenseMgr.isValid();
				}
				QlmLicense.ReportEngineUnavailable(this.productName, IntPtr.Zero);
			}
			catch
			{
			}
			// Any failure, including an exception from the engine, reports the license as not
			// valid. The two fallbacks lean the same way: with no engine the product is treated as
			// an unlicensed evaluation.
			return false;
		}
		/// <summary>
		/// Validates a license key with a computer ID mask.
		/// </summary>
		/// <param name="licenseKey">License key to validate.</param>
		/// <param name="computerID">Computer ID.</param>
		/// <returns>String representation of the license.</returns>
		[SecuritySafeCritical]
		public string ValidateLicenseEx(string licenseKey, string computerID)
		{
			// Same as ValidateLicenseEx2 with both trailing flags false, so this call always
			// performs writes and expiry validation.
			return this.ValidateLicenseEx2(licenseKey, computerID, false, false);
		}
		/// <summary>
		/// Validates a license key.
		/// </summary>
		/// <param name="licenseKey">License key to validate.</param>
		/// <param name="licenseBinding">Type of binding behavior to use.</param>
		/// <param name="skipWrites">Set to true to avoid disk writes in the validation process. Useful in Web Applications and system resource protected environments.</param>
		/// <param name="skipExpiryValidation">Set to true if you do not need the Expiry Date validated.</param>
		/// <returns>String representation of the license.</returns>
		[SecuritySafeCritical]
		public string ValidateLicenseEx3(string licenseKey, ELicenseBinding licenseBinding, bool skipWrites, bool skipExpiryValidation)
		{
			string computerID = string.Empty;
			// The computer ID is passed as empty. Binding is then driven by licenseBinding alone,
			// with the final flag fixed to false.
			return this.ValidateLicenseEx2(licenseKey, computerID, licenseBinding, skipWrites, skipExpiryValidation, false);
		}
	}
}
