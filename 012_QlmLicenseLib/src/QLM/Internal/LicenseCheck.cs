/*
 * Sets up a QlmLicense object when the class is built and then loads any activation and computer
 * keys saved earlier. Each constructor calls ApplyLicenseSettings. That method creates License,
 * writes a fixed series of settings into it, can start a heartbeat timer, and ends with
 * LoadStoredKeys, which fills activationKey and computerKey. GetComputerID keeps its result in a
 * static field that all instances share. Setup errors are caught and dropped, so License can stay
 * null or be only partly set up.
 */
#region

using QlmLicenseLib;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;

#endregion

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        private const string ClassLabel = "LicenseCheck";
        private const string ProductName = "Quick License Manager";
        private string cachedLicenseKey;
        private int checkCounter;
        /// <summary>
        /// Null until ApplyLicenseSettings assigns it. Every writer call in this class, including
        /// SetApplicationVersion, passes this object.
        /// </summary>
        internal QlmLicense License = null;

        /// <summary>
        /// These two values feed both the API and product version constants. Only the product pair
        /// is passed on, to ProductDefinitionWriter.Define.
        /// </summary>
        public const int QLM_TORBEREL_MAJOR_VERSION = 20;
        public const int QLM_TORBEREL_MINOR_VERSION = 0;

        private const int ApiMajorVersion = QLM_TORBEREL_MAJOR_VERSION;
        private const int ApiMinorVersion = QLM_TORBEREL_MINOR_VERSION;

        private const int ProductMajorVersion = QLM_TORBEREL_MAJOR_VERSION;
        private const int ProductMinorVersion = QLM_TORBEREL_MINOR_VERSION;

        private const string LicenseServerApiUrl = "https://license-server.example/QlmLicenseServerNetCore/api/v1/QlmApi";
        private const string CustomerSiteUrl = "https://customer-portal.example/TelbeDexmetcore";

        private System.Threading.Timer heartbeatTimer;
        private string LicenseOwnerName;

        /// <summary>
        /// Each feature value is its own power of two, so features combine as bit flags. For
        /// example, Pro | Enterprise = 4 | 8 = 12.
        /// </summary>
        internal const int FeatureBasic = 1;
        internal const int FeatureStandard = 2;
        internal const int FeaturePro = 4;
        internal const int FeatureEnterprise = 8;
        internal const int FeatureUltimate = 16;

        /// <summary>
        /// Like the feature values, each storage flag is a separate bit and can be ORed with the
        /// others.
        /// </summary>
        internal const int StoreFlagFile = 1;
        internal const int StoreFlagRegistry = 2;
        internal const int StoreFlagCommonData = 4;
        internal const int StoreFlagUser = 8;
        internal const int StoreFlagMachine = 16;

        /// <summary>
        /// Static, so it is shared by every LicenseCheck instance. GetComputerID computes it again
        /// only while it is null or empty.
        /// </summary>
        private static string cachedComputerId;

        private string configFile = string.Empty;
        private string activationKey = string.Empty;
        private string computerKey = string.Empty;
        private string deactivationToken = string.Empty;
        private bool isEvaluation = false;
        private bool isSubscription = false;
        private bool isActivated = false;
        private bool isOffline = false;
        private bool allowOfflineUse = true;
        private bool isInitialized = false;

        /// <summary>
        /// Field initializers run before the constructor body, so these entries are resolved before
        /// ApplyLicenseSettings runs.
        /// </summary>
        private string[] LicenseKeys =
        {
            StringTable.Resolve(64996),
            StringTable.Resolve(62744),
            StringTable.Resolve(62816),
            StringTable.Resolve(62894),
            StringTable.Resolve(62069),
            StringTable.Resolve(62018),
            StringTable.Resolve(62105),
            StringTable.Resolve(62195),
            StringTable.Resolve(62152),
            StringTable.Resolve(3563),
            StringTable.Resolve(3523),
            StringTable.Resolve(3099)
        };
        #region Variables for the network test

        private string ContactEmail = StringTable.Resolve(3149);
        /// <summary>
        /// 1000 * 60 * 60 * 24 = 86,400,000 ms, which is 24 hours. It is used as the heartbeat
        /// timer's repeat period.
        /// </summary>
        private int checkIntervalMs = 1000 * 60 * 60 * 24;
        #endregion

        #region Network Test

        private QlmLicenseLib.EServerErrorCode LastServerError = QlmLicenseLib.EServerErrorCode.NoError;
        private string LastServerMessage = string.Empty;
        /// <summary>
        /// Created by the factory for every instance as a field initializer, before License exists.
        /// </summary>
        private ILicenseInfo licenseInfo = LicenseInfoFactory.CreateLicense();
        private DateTime lastCheckTime = DateTime.MinValue;
        #endregion

        #region Constructors

        /// <summary>
        /// Limits terminal server instances and stores keys, with the heartbeat timer off.
        /// </summary>
        public LicenseCheck()
        {
            ApplyLicenseSettings(true, true, false);
        }

        public LicenseCheck(bool limitTerminalServerInstances, bool storeKeys)
        {
            ApplyLicenseSettings(limitTerminalServerInstances, storeKeys, false);
        }

        /// <summary>
        /// Allows you to enable or disable the QLM timer that checks the license status.
        /// </summary>
        /// <param name="limitTerminalServerInstances"></param>
        /// <param name="storeKeys"></param>
        /// <param name="enableTimer">Set to True to enable the timer</param>
        public LicenseCheck(bool limitTerminalServerInstances, bool storeKeys, bool enableTimer)
        {
            ApplyLicenseSettings(limitTerminalServerInstances, storeKeys, enableTimer);
        }

        #endregion

        /// <summary>
        /// Uses the same writer that ApplyLicenseSettings feeds with the assembly fingerprint, but
        /// passes a value from the caller.
        /// </summary>
        public void SetApplicationVersion(string val)
        {
            ClientVersionWriter.Write(License, val);
        }

        #region Gets HardID

        /// <summary>
        /// Tries the entry assembly first, then the calling assembly, then the executing assembly.
        /// It logs which one was used under event 95, 100 or 105. The assembly name is read and
        /// converted to text twice, once for the event-110 log entry and once for the return value.
        /// If no assembly is found, or any step throws, the result is an empty string.
        /// </summary>
        private string GetAssemblyFingerprint()
        {
            try
            {
                System.Reflection.Assembly assembly = System.Reflection.Assembly.GetEntryAssembly();
                if (assembly == null)
                {
                    assembly = System.Reflection.Assembly.GetCallingAssembly();
                    if (assembly == null)
                    {
                        assembly = System.Reflection.Assembly.GetExecutingAssembly();
                        if (assembly != null)
                        {
                            EventLogger.Write(4, 105, StringTable.Resolve(11651), MessageFormatter.Format(StringTable.Resolve(11774), InstanceHolder336.Describe(assembly)));
                        }
                    }
                    else
                    {
                        EventLogger.Write(4, 100, StringTable.Resolve(11651), MessageFormatter.Format(StringTable.Resolve(11715), InstanceHolder336.Describe(assembly)));
                    }
                }
                else
                {
                    EventLogger.Write(4, 95, StringTable.Resolve(11651), MessageFormatter.Format(StringTable.Resolve(11282), InstanceHolder336.Describe(assembly)));
                }
                if (assembly != null)
                {
                    System.Reflection.AssemblyName assemblyName = AssemblyLocator.Locate(assembly);
                    EventLogger.Write(4, 110, StringTable.Resolve(11651), MessageFormatter.Format(StringTable.Resolve(12137), SelfHolder0302.ToText(AssemblyNameReader.Read(assemblyName))));
                    return SelfHolder0302.ToText(AssemblyNameReader.Read(assemblyName));
                }
            }
            catch
            {
            }
            return string.Empty;
        }
        public static string GetComputerID()
        {
            // Computed lazily. An empty result is not treated as cached, so the next call tries
            // again.
            if (StringHelper.IsNullOrEmpty(cachedComputerId))
            {
                QlmLicenseLib.QlmHardware hard = SelfHolder3842.Create();
                string userDetails = null;
                string userName = LoggedInUserReader.Read(hard, ref userDetails);
                // The binding is fixed at LessRestrictive. versionInfoApp is filled through the
                // ref argument and only logged.
                ECombinedLicenseBinding binding = ECombinedLicenseBinding.LessRestrictive;
                string versionInfoApp = null;
                string hardID = InstanceHolder337.GenerateBinding(hard, binding, ref versionInfoApp);
                EventLogger.Write(4, 115, StringTable.Resolve(11866), MessageFormatter.Format(StringTable.Resolve(11841), versionInfoApp));
                // The logged-in user name read above is passed to RemoveToken along with the
                // hardware binding string.
                cachedComputerId = SelfHolder323.RemoveToken(hardID, StringTable.Resolve(12021), userName);
                // The id is capped at 254 characters. A 300-character id keeps indices 0 to 253
                // and drops the last 46.
                bool isHidTooLong = SelfHolder385.GetLength(cachedComputerId) > 254;
                if (isHidTooLong)
                {
                    cachedComputerId = SelfHolder144.Substring(cachedComputerId, 0, 254);
                }
            }
            return cachedComputerId;
        }

        #endregion //Gets HardID

        /// <summary>
        /// Order matters here. License must be created first because every later writer uses it.
        /// The key store location is set to EFileCommonData before LoadStoredKeys runs, because
        /// that method only falls back to the registry when this location is active.
        /// </summary>
        private void ApplyLicenseSettings(bool limitTerminalServerInstances, bool storeKeys, bool enableTimer)
        {
            try
            {
                License = LicenseLoader.Create(true);
                LicenseEngineWriter.Write(License, QlmLicenseLib.ELicenseEngineLibrary.DotNet);
                InstanceHolder338.Apply(License, false);
                ContactEmailWriter.Write(License, ContactEmail);
                ProductDefinitionWriter.Define(License, 3, StringTable.Resolve(10543), ProductMajorVersion, ProductMinorVersion, StringTable.Resolve(10036), StringTable.Resolve(10097));

                var hard = SelfHolder3842.Create();
                string userDetails = null;
                LoggedInUserReader.Read(hard, ref userDetails);
                // Fills the shared static cache. A result already cached by another instance is
                // reused.
                cachedComputerId = GetComputerID();

                LicenseClearer.Apply(License, StringTable.Resolve(15628));
                SelfHolder5642.Apply(License, StringTable.Resolve(15645));
                AdministrativeRightsWriter.Write(License, false);
                TerminalServerLimitWriter.Write(License, limitTerminalServerInstances);
                StoreKeysLocationWriter.Write(License, QlmLicenseLib.EStoreKeysTo.EFileCommonData);
                StoreKeysFolderWriter.Write(License, StringTable.Resolve(15400));
                StoreKeysFilenameWriter.Write(License, StringTable.Resolve(15652));
                EncryptLicenseKeysWriter.Write(License, QlmEncryptionAlgorigthm.Aes);

                // The concatenated owner name is also passed to CommunicationEncryptionKeyWriter a
                // few lines later.
                LicenseOwnerName = SelfHolder536.Concat(StringTable.Resolve(15731), InstanceHolder341.Convert(InstanceHolder340.Get()), SelfHolder535.Get());
                RedirectorDisabledWriter.Write(License, true);
                string redirectorDetails = null;
                RedirectorUrlWriter.Write(License, InstanceHolder342.Read(StringTable.Resolve(15758), ref redirectorDetails));
                CommunicationEncryptionKeyWriter.Write(License, LicenseOwnerName);
                TurboModeWriter.Write(License, true);
                InstanceHolder343.Apply(License, true);

                // With the timer on, QlmTimerEvent first fires after 60,000 ms (one minute) and
                // then every checkIntervalMs. This instance is passed as the callback state.
                if (enableTimer)
                {
                    heartbeatTimer = new System.Threading.Timer(QlmTimerEvent, this, 60000, checkIntervalMs);
                }
                else
                {
                    InstanceHolder345.Apply(License, -1);
                }

                LogStatusWriter.Write(License, true);
                IpAddressCacheLifetimeWriter.Write(License, 720);
                ValidationOptionWriter.Write(License, false);
                ValidationLimitWriter.Write(License, -1);
                InstanceHolder346.Apply(License, 0);
                OfflinePeriodExceededActionWriter.Write(License, QlmLicenseLib.EOfflinePeriodExceededAction.ExitApp);
                SelfHolder5622.Apply(License, StringTable.Resolve(13892));
                SelfHolder5662.Apply(License, StringTable.Resolve(14993));
                ClientVersionWriter.Write(License, GetAssemblyFingerprint());
                OfflinePeriodWriter.Write(License, true);
                ApplicationSettingWriter.Write(License, StringTable.Resolve(15467));
                LicenseWebServiceUrlWriter.Write(License, StringTable.Resolve(13868));
                // This is the only place the storeKeys argument is used during setup.
                allowOfflineUse = storeKeys;

                // Runs last so it sees the store location, folder, file name and encryption
                // settings written above.
                LoadStoredKeys(ref activationKey, ref computerKey);
            }
            catch { }
        }
        /// <summary>
        /// Reads the saved keys into the ref arguments. The store location in effect on entry is
        /// recorded first so it can be put back afterwards.
        /// </summary>
        private void LoadStoredKeys(ref string private_key, ref string public_key)
        {
            //
            // Key extraction
            //
            string removalResult = null;
            var encryptOldValue = StoreKeysLocationReader.Read(License);
            try
            {
                SelfHolder528.ReadKeys(License, ref private_key, ref public_key);

                // The fallback runs only when both keys are empty. If either key was found in the
                // common-data file, the registry is not read.
                if (StringHelper.IsNullOrEmpty(private_key) && StringHelper.IsNullOrEmpty(public_key))
                    if (StoreKeysLocationReader.Read(License) == QlmLicenseLib.EStoreKeysTo.EFileCommonData)
                    {
                        //Fallback :: registry
                        StoreKeysLocationWriter.Write(License, QlmLicenseLib.EStoreKeysTo.ERegistry);
                        SelfHolder528.ReadKeys(License, ref private_key, ref public_key);
                        // If the registry holds either key, the code calls
                        // LicenseDeactivationService.Release. It then switches back to the
                        // original location and writes both keys there.
                        if (!StringHelper.IsNullOrEmpty(private_key) || !StringHelper.IsNullOrEmpty(public_key))
                        {
                            LicenseDeactivationService.Release(License, true, true, false, false, ref removalResult);
                            // The location is restored before LicenseKeyWriter.Write, so the keys
                            // found in the registry are written under the original location and
                            // not back to the registry.
                            StoreKeysLocationWriter.Write(License, encryptOldValue);
                            LicenseKeyWriter.Write(License, private_key, public_key);
                        }
                    }
            }
            catch (Exception ex)
            {
                // Read failures are logged with level 1 and event 80 and are not rethrown. The ref
                // keys keep whatever values they held when the exception occurred.
                EventLogger.Write(1, 80, StringTable.Resolve(12927), MessageFormatter.Format(StringTable.Resolve(16953), ExceptionFormatter.Format(ex)));
            }
            finally
            {
                // Runs on every path, so the store location always ends up as it was on entry,
                // even when the registry fallback throws.
                StoreKeysLocationWriter.Write(License, encryptOldValue);
            }
        }
    }
}
