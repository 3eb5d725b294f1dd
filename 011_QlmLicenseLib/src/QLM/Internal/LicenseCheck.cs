/*
 * Builds and configures a license object when an instance is constructed, derives a hardware-based
 * computer identifier, and loads any previously stored activation and computer keys.
 * InitializeLicense drives the setup. It creates the license, applies a fixed sequence of settings
 * through static setter helpers, composes the server URL, and optionally starts a recurring timer.
 * It then calls LoadStoredKeys, which reads keys from the configured file store. If that store is
 * empty, it falls back to the registry and moves any keys it finds into the file store. The
 * computer identifier is computed once and cached in the static ComputerId, so later calls reuse
 * it.
 */
using System;
using System.Reflection;
using System.Threading;
using QLM.Utilities;
using QlmLicenseLib;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        #region Constants

        private const string TypeName = "LicenseCheck";
        private const string ProductName = "Quick License Manager";

        private string licenseKey;
        private int LicenseIndex;
        public const int QLM_TORBEREL_MAJOR_VERSION = 20;
        public const int QLM_TORBEREL_MINOR_VERSION = 0;

        /// <summary>
        /// Server and customer versions both follow the major and minor constants above, so
        /// changing those constants moves all four values together.
        /// </summary>
        private const int ServerMajorVersion = QLM_TORBEREL_MAJOR_VERSION;
        private const int ServerMinorVersion = QLM_TORBEREL_MINOR_VERSION;

        private const int CustomerMajorVersion = QLM_TORBEREL_MAJOR_VERSION;
        private const int CustomerMinorVersion = QLM_TORBEREL_MINOR_VERSION;

        private const string LicenseServerUrl = @"https://licensing.example/QlmLicenseServerNetCore/api/v1/QlmApi";

        private const string CustomerSiteUrl = @"https://licensing.example/TelbeDexmetcore";

        private Timer licenseTimer;
        private string ServerUrl;

        /// <summary>
        /// Each value is a distinct power of two, so the flags can be combined with bitwise OR and
        /// tested individually.
        /// </summary>
        internal const int CheckFlagOne = 1;
        internal const int CheckFlagTwo = 2;
        internal const int CheckFlagFour = 4;
        internal const int CheckFlagEight = 8;
        internal const int CheckFlagSixteen = 16;
        internal const int StoreFlagOne = 1;
        internal const int StoreFlagTwo = 2;
        internal const int StoreFlagFour = 4;
        internal const int StoreFlagEight = 8;
        internal const int StoreFlagSixteen = 16;

        /// <summary>
        /// GetComputerID uses this binding selection when it builds the combined hardware binding.
        /// </summary>
        private const ECombinedLicenseBinding ComputerIdBinding = (ECombinedLicenseBinding)1021;

        #endregion Constants

        #region S/Web API

        internal QlmLicense License = null;
        private string configFilePath = string.Empty;
        private string ActivationKey2 = string.Empty;
        private string ComputerKey2 = string.Empty;
        private string LicenseKey = string.Empty;
        private bool IsServerCheckPending = false;
        private bool IsActivationPending = false;
        private bool IsSuspended = false;
        private bool IsLocalOverride = false;
        private bool IsPersistRequested = true;
        private bool IsSessionStarted = false;

        /// <summary>
        /// These strings are resolved from the string table once per instance, when field
        /// initializers run before any constructor body.
        /// </summary>
        private string[] LookupStrings = { StringTable.Lookup(70032), StringTable.Lookup(69680), StringTable.Lookup(69656),
                                           StringTable.Lookup(69818), StringTable.Lookup(70243), StringTable.Lookup(70216),
                                           StringTable.Lookup(70207), StringTable.Lookup(70377), StringTable.Lookup(70328),
                                           StringTable.Lookup(70964), StringTable.Lookup(71102), StringTable.Lookup(70774) };

        private string ProductId = StringTable.Lookup(70677);
        /// <summary>
        /// The period is 1000 × 60 × 60 × 24 = 86,400,000 ms, which is 24 hours; it is used as the
        /// repeat period of licenseTimer.
        /// </summary>
        private int checkInterval = 1000 * 60 * 60 * 24;

        private EServerErrorCode LastServerError = EServerErrorCode.NoError;
        private string LastServerMessage = string.Empty;
        private ILicenseInfo LicenseInfo = Holder369.Create();
        private DateTime lastCheckTime = DateTime.MinValue;

        #endregion S/Web API

        /// <summary>
        /// Defaults to limiting terminal server instances and storing keys, with no periodic timer.
        /// </summary>
        public LicenseCheck()
        {
            InitializeLicense(true, true, false);
        }

        public LicenseCheck(bool limitTerminalServerInstances, bool storeKeys)
        {
            InitializeLicense(limitTerminalServerInstances, storeKeys, false);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="enableTimer">
        /// Should the license check run a periodic timer.
        /// </param>
        public LicenseCheck(bool limitTerminalServerInstances, bool storeKeys, bool enableTimer)
        {
            InitializeLicense(limitTerminalServerInstances, storeKeys, enableTimer);
        }

        /// <summary>
        /// Replaces the version that InitializeLicense set from the running assembly; it has effect
        /// only if License was created successfully.
        /// </summary>
        public void SetApplicationVersion(string val) => StaticHolder116.SetVersion(License, val);

        private string GetAssemblyName()
        {
            string fullFileVersion;
            try
            {
                var assembly = Assembly.GetEntryAssembly();
                if (assembly == null)
                {
                    assembly = Assembly.GetCallingAssembly();
                    if (assembly == null)
                    {
                        assembly = Assembly.GetExecutingAssembly();
                        if (assembly != null)
                        {
                            Debug.WriteDebug(Debug.EDebugLevel.Info, 105, ProductName, "Single File App: Using exe path: " + assembly.Location);
                        }
                    }
                    else
                    {
                        Debug.WriteDebug(Debug.EDebugLevel.Info, 100, ProductName, "Single File App: No exe path available, will try alternatives or fail." + assembly.Location);
                    }
                }
                else
                {
                    Debug.WriteDebug(Debug.EDebugLevel.Info, 95, ProductName, "Normal App: Using exe path: " + assembly.Location);
                }

                if (assembly != null)
                {
                    var assemblyName = assembly.GetName();
                    Debug.WriteDebug(Debug.EDebugLevel.Info, 110, ProductName, "Full file version: " + assemblyName.Version.ToString());
                    fullFileVersion = assemblyName.Version.ToString();
                    return fullFileVersion;
                }
            }
            catch
            {
            }

            fullFileVersion = string.Empty;
            return fullFileVersion;
        }


        /// <summary>
        /// Combines the binding id, a separator from the string table and the raw hardware id, then
        /// caps the result at 254 characters; a 300-character combination keeps only its first 254.
        /// The value is computed only while ComputerId is null or empty and is returned unchanged
        /// afterwards.
        /// </summary>
        public static string GetComputerID()
        { 
            if (string.IsNullOrEmpty(ComputerId))
            {
                var hw = new QlmHardware();

                string hardwareError = null;
                // hardwareError and bindingMessage receive diagnostics from the helpers; only
                // bindingMessage is written to the debug log.
                string hardwareId = StaticHolder119.ReadHardwareId(hw, ref hardwareError);
                string bindingMessage = null;
                string bindingId = StaticHolder120.GetCombinedBinding(hw, ComputerIdBinding, ref bindingMessage);
                Debug.WriteDebug(Debug.EDebugLevel.Info, 115, StringTable.Lookup(128330), StringTable.Lookup(128302) + bindingMessage);
                ComputerId = bindingId + StringTable.Lookup(128478) + hardwareId;
                if (ComputerId.Length > 254) ComputerId = ComputerId.Substring(0, 254);
            }
            return ComputerId;
        }

        /// <summary>
        /// Every step runs inside one try block whose catch discards exceptions. If a step throws,
        /// the steps after it are skipped, and License stays null or only partly configured, with
        /// no error reported to the caller.
        /// </summary>
        private void InitializeLicense(bool limitTerminalServerInstances, bool storeKeys, bool enableTimer)
        {
            try
            {
                License = StaticHolder121.CreateLicense(true);

                StaticHolder122.SetLicenseEngineLibrary(License, ELicenseEngineLibrary.DotNet);
                StaticHolder123.Set(License, false);
                LicenseOwnerSetter.SetOwner(License, ProductId);
                StaticHolder124.DefineProduct(License, 3, StringTable.Lookup(126142), QLM_TORBEREL_MAJOR_VERSION, 0, StringTable.Lookup(126953), StringTable.Lookup(123584));

                QlmHardware hw = new QlmHardware();
                string hardwareError = null;
                StaticHolder119.ReadHardwareId(hw, ref hardwareError);
                ComputerId = GetComputerID();

                StaticHolder125.Set(License, StringTable.Lookup(126173));
                StaticHolder126.Set(License, StringTable.Lookup(124271));
                StaticHolder127.Set(License, false);
                StaticHolder128.SetLimitTerminalServerInstances(License, limitTerminalServerInstances);
                // Keys go to the common-data file store; LoadStoredKeys treats this setting as the
                // primary store and the registry as the fallback.
                StaticHolder129.SetStoreKeysTo(License, EStoreKeysTo.EFileCommonData);
                StaticHolder130.Set(License, StringTable.Lookup(124500));
                StaticHolder131.Set(License, StringTable.Lookup(126419));
                StaticHolder132.SetEncryptionAlgorithm(License, QlmEncryptionAlgorigthm.Aes);

                // ServerUrl is formatted before it is handed to the license, so the license
                // receives the finished URL.
                ServerUrl = StaticHolder135.Format(StringTable.Lookup(126347), StaticHolder134.Convert(StaticHolder133.Get()), Holder099.Get());
                StaticHolder136.Set(License, true);
                string readError = null;
                StaticHolder138.Set(License, StaticHolder137.Read(StringTable.Lookup(124876), ref readError));
                Holder330.SetServerUrl(License, ServerUrl);
                StaticHolder139.Set(License, true);
                StaticHolder140.Set(License, true);

                bool flag = enableTimer;
                if (flag)
                {
                    // The first callback fires after 60,000 ms (one minute) and then every
                    // checkInterval, passing this instance as the timer state.
                    licenseTimer = new Timer(QlmTimerEvent, this, 60000, checkInterval);
                }
                else
                {
                    // Without a timer, this setter receives -1 instead of a schedule.
                    StaticHolder141.Set(License, -1);
                }

                StaticHolder142.Set(License, true);
                StaticHolder143.Set(License, 720);
                StaticHolder144.Set(License, false);
                StaticHolder145.Set(License, -1);
                StaticHolder146.Set(License, 0);
                // When the allowed offline period is exceeded, the configured action is to exit
                // the application.
                StaticHolder147.SetOfflinePeriodExceededAction(License, EOfflinePeriodExceededAction.ExitApp);
                StaticHolder148.Set(License, StringTable.Lookup(121129));
                StaticHolder149.Set(License, StringTable.Lookup(124450));
                // Records the running assembly's version, or an empty string when GetAssemblyName
                // could not determine one.
                StaticHolder116.SetVersion(License, GetAssemblyName());
                StaticHolder151.Set(License, true);
                StaticHolder152.Set(License, StringTable.Lookup(121591));
                Holder335.Set(License, StringTable.Lookup(121380));

                // storeKeys is only recorded here; stored keys are loaded below regardless of its
                // value.
                IsPersistRequested = storeKeys;
                LoadStoredKeys(ref ActivationKey2, ref ComputerKey2);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads keys from the current store into the ref arguments. When both come back empty and
        /// the store is the file, it reads the registry instead. Registry keys that are found are
        /// deleted from the registry and written to the file store. Example: an empty file store
        /// and a registry holding an activation key end with that key in the file store and in
        /// activationKey.
        /// </summary>
        private void LoadStoredKeys(ref string activationKey, ref string computerKey)
        {
            string deleteError = null;
            // The original storage method is captured so the finally block can restore it,
            // whatever path the method takes.
            var storageMethod = KeyStoreReader.GetStoreKeysTo(License);
            try
            {
                StaticHolder154.ReadKeys(License, ref activationKey, ref computerKey);
                if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
                {
                    bool useFile = KeyStoreReader.GetStoreKeysTo(License) == EStoreKeysTo.EFileCommonData;
                    if (useFile)
                    {
                        StaticHolder129.SetStoreKeysTo(License, EStoreKeysTo.ERegistry);
                        StaticHolder154.ReadKeys(License, ref activationKey, ref computerKey);

                        // The migration runs when either key is present; one non-empty key is
                        // enough.
                        if (!string.IsNullOrEmpty(activationKey) || !string.IsNullOrEmpty(computerKey))
                        {
                            StaticHolder155.DeleteKeys(License, true, true, false, false, ref deleteError);
                            // The store is switched back before StoreKeys, so the keys are written
                            // to the file store rather than to the registry.
                            StaticHolder129.SetStoreKeysTo(License, storageMethod);
                            StaticHolder156.StoreKeys(License, activationKey, computerKey);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown; the ref arguments keep whatever values were
                // read before the failure.
                Debug.WriteDebug(Debug.EDebugLevel.Error, 80, ProductName, $"Error loading keys. {Holder108.GetMessage(ex)}");
            }
            finally
            {
                // The original store is restored even after an exception, or when the registry
                // held nothing and the method left the registry setting active.
                StaticHolder129.SetStoreKeysTo(License, storageMethod);
            }
        }
    }
}
