using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using QlmLicenseLib;

namespace QLM.Internal
{
#if !LIBRARY
    /// <summary>
    /// Wrapper class for common licensing functionality.
    /// </summary>
	public partial class LicenseCheck
    {

		//version information
		public const int QLM_TORBEREL_MAJOR_VERSION = 20;
		public const int QLM_TORBEREL_MINOR_VERSION = 0;
		private const int ProductMajorVersion = 20;
		private const int ProductMinorVersion = 0;
		private const int ServerMajorVersion = 20;
		private const int ServerMinorVersion = 0;

        private const string LicenseCheckName = "LicenseCheck";
		private const string ProductTitle = "Quick License Manager";
		private string activeKey;
		private int CheckResult;
		private const string LicenseServerUrl = "https://license-server.example/QlmLicenseServerNetCore/api/v1/QlmApi";
		private const string CustomerSiteUrl = "https://customer-site.example/TelbeDex";
        private Timer licenseTimer = null;
        private string productKey = null;

        internal const int BindingHardware = 1;
		internal const int BindingVolume = 2;
		internal const int BindingNetwork = 4;
		internal const int BindingDisk = 8;
		internal const int BindingCustom = 16;

        internal const int KeyStorageFile = 1;
        internal const int KeyStorageRegistry = 2;
        internal const int KeyStorageUser = 4;
        internal const int KeyStorageMachine = 8;
        internal const int KeyStorageCustom = 16;

        private string[] apiEndpointNames = new string[]
        {
            StringTable.Get(17620), StringTable.Get(17552), StringTable.Get(18259), StringTable.Get(18318), StringTable.Get(19534), StringTable.Get(19698),
            StringTable.Get(31531), StringTable.Get(31737), StringTable.Get(31686), StringTable.Get(31619), StringTable.Get(31851), StringTable.Get(31795),
        };

        private string ProductEdition = StringTable.Get(32709);

        #region Internal Use Only
        internal QlmLicenseLib.QlmLicense License = null;
        #endregion

        #region Instance Variables

        private string configFile = String.Empty;
		private string activationKey = String.Empty;
		private string computerKey = String.Empty;
		private string LicenseKey = String.Empty;
		private bool IsEvaluation2 = false;
		private bool isRegistered = false;
		private bool isBlocked = false;
		private bool hasServerError = false;
		private bool allowOffline = true;
		private bool isLicenseValid = false;

        private int checkInterval = 86400000;//1 day
        private QlmLicenseLib.EServerErrorCode lastServerError = EServerErrorCode.NoError;
        private string LastServerErrorMessage = string.Empty;
        private QlmLicenseLib.ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
        private DateTime lastCheckTime = DateTime.MinValue;

        #endregion
        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <returns>Void.</returns>
        public LicenseCheck()
        {
            ApplyLicenseSettings(true, true, false);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="limitTerminalServerInstances">Limit the number of instances of the application that are aloowed to run in a terminal service environment?</param>
        /// <param name="storeKeys">True to store the Authentication Key and drtails in Persistent Storage.</param>
        /// <returns>Void.</returns>
        public LicenseCheck(bool limitTerminalServerInstances, bool storeKeys)
        {
            ApplyLicenseSettings(limitTerminalServerInstances, storeKeys, false);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="limitTerminalServerInstances">Limit the number of instances of the application that are aloowed to run in a terminal service environment?</param>
        /// <param name="storeKeys">True to store the Authentication Key and drtails in Persistent Storage.</param>
        /// <param name="enableTimer">Enable periodic check during runtime.</param>
        /// <returns>Void.</returns>
        public LicenseCheck(bool limitTerminalServerInstances, bool storeKeys, bool enableTimer)
        {
            ApplyLicenseSettings(limitTerminalServerInstances, storeKeys, enableTimer);
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Resets the Application version.
        /// Call this method to allow user to update the application version.
        /// </summary>
        /// <param name="val">The version.</param>
        public void SetApplicationVersion(string val)
        {
            LicenseLinker2.SetVersion(License, val);
        }

        /// <summary>
        /// Gets a unique computer ID.
        /// </summary>
        /// <returns></returns>
        public static string GetComputerID()
        {
            if (StringChecks.IsNullOrEmpty(UnusedStringOne))
            {
                const int MAX_COMPUTER_ID_LENGTH = 254;
                string machineDetails = null;
                string encodedValue = null;
                QlmHardware systemHardware = LicenseHardwareFactory.Create();
                string hardwareID = HardwareIdReader.Read(systemHardware, ref machineDetails);
                QlmLicenseLib.ECombinedLicenseBinding cb = (QlmLicenseLib.ECombinedLicenseBinding)1021;

                string combinedID = CombinedBindingReader.Read(systemHardware, cb, ref encodedValue);
                Logger3.Log(4, 115, StringTable.Get(37951), MessageFormatter2.Format(StringTable.Get(40251), encodedValue));

                UnusedStringOne = StringFormatter.Concat(combinedID, StringTable.Get(32909), hardwareID);
                if (StringLengthGetter.GetLength(UnusedStringOne) > MAX_COMPUTER_ID_LENGTH)
                {
                    UnusedStringOne = StringSlicer.Substring(UnusedStringOne, 0, MAX_COMPUTER_ID_LENGTH);
                }
            }

            return UnusedStringOne;
        }
        #endregion


        #region Private Methods

        private string GetPublicKeyToken()
        {
            try
            {
                Assembly assembly = AssemblyLocator.GetEntryAssembly();
                if (AssemblyChecker.AreEqual(assembly, null))
                {
                    assembly = Assembly.GetCallingAssembly();
                    if (AssemblyChecker.AreEqual(assembly, null))
                    {
                        assembly = Assembly.GetExecutingAssembly();
                        if (AssemblyComparer.AreNotEqual(assembly, null))
                        {
                            Logger3.Log(4, 105, StringTable.Get(37400), MessageFormatter2.Format(StringTable.Get(37616), AssemblyDescriber.Describe(assembly)));
                        }
                    }
                    else
                    {
                        Logger3.Log(4, 100, StringTable.Get(37400), MessageFormatter2.Format(StringTable.Get(37573), AssemblyDescriber.Describe(assembly)));
                    }
                }
                else
                {
                    Logger3.Log(4, 95, StringTable.Get(37400), MessageFormatter2.Format(StringTable.Get(37524), AssemblyDescriber.Describe(assembly)));
                }

                if (AssemblyComparer.AreNotEqual(assembly, null))
                {
                    AssemblyName assemblyName = AssemblyInfoReader.GetName(assembly);
                    Logger3.Log(4, 110, StringTable.Get(37400), MessageFormatter2.Format(StringTable.Get(38245), ObjectFormatter.Format(AssemblyVersionReader.GetPublicKeyToken(assemblyName))));
                    return ObjectFormatter.Format(AssemblyVersionReader.GetPublicKeyToken(assemblyName));
                }
            }
            catch
            {

            }

            return string.Empty;
        }

        private void ApplyLicenseSettings(bool limitTerminalServerInstances, bool storeKeys, bool enableTimer)
        {
            string hardwareDetails = null;
            string publicKeyDetails = null;
            try
            {
                License = LicenseFactory.Create(true);

                LicenseEngineSetter.Set(License, QlmLicenseLib.ELicenseEngineLibrary.DotNet);
                LicenseAutoSetter.Set(License, false);
                LicenseProductNameSetter.Set(License, ProductEdition);
                LicenseConfigurer.Configure(License, 3, StringTable.Get(46795), QLM_TORBEREL_MAJOR_VERSION, 0, StringTable.Get(47458), StringTable.Get(47220));
                QlmHardware hardware = LicenseHardwareFactory.Create();
                HardwareIdReader.Read(hardware, ref hardwareDetails);
                UnusedStringOne = LicenseTimestampProvider.Get();
                LicenseActivator.Set(License, StringTable.Get(34008));
                LicenseTextSetter.Set(License, StringTable.Get(34025));
                LicenseOptionSetter.Set(License, false);
                TerminalServerLimiter.Set(License, limitTerminalServerInstances);
                LicenseStorageSetter.Set(License, QlmLicenseLib.EStoreKeysTo.EFileCommonData);
                LicenseTextSetter2.Set(License, StringTable.Get(47156));
                LicenseTextSetter3.Set(License, StringTable.Get(47155));
                LicenseEncryptionSetter.Set(License, QlmLicenseLib.QlmEncryptionAlgorigthm.Aes);
                productKey = Decryptor2.Decrypt(StringTable.Get(33898), CipherKeyProvider.Get(KeyMaterialProvider.Get()), EncodingProvider.Get());
                LicenseFlagSetter3.Set(License, true);
                LicensePublicKeySetter.Set(License, PublicKeyReader.Read(StringTable.Get(41575), ref publicKeyDetails));
                CommunicationKeyWriter.Write(License, productKey);
                LicenseFlagSetter4.Set(License, true);
                LicenseFlagSetter2.Set(License, true);
                if (enableTimer)
                {
                    licenseTimer = TimerFactory.Create(new TimerCallback(QlmTimerEvent), this, 1000 * 60, checkInterval);
                }
                else
                {
                    LicenseNumberSetter.Set(License, -1);
                }
                LicenseFlagSetter.Set(License, true);
                LicenseTimeoutSetter.Set(License, 720);
                LicenseBoolSetter.Set(License, false);
                LicenseNumberSetter2.Set(License, -1);
                LicenseNumberSetter3.Set(License, 0);
                OfflineActionSetter.Set(License, EOfflinePeriodExceededAction.ExitApp);
                LicenseTextSetter4.Set(License, StringTable.Get(44094));
                LicenseTextSetter5.Set(License, StringTable.Get(44331));
                LicenseLinker2.SetVersion(License, LicenseContextProvider.Get(this));
                LicenseFlagSetter5.Set(License, true);
                LicenseTextSetter6.Set(License, StringTable.Get(42454));
                LicenseNameSetter.Set(License, StringTable.Get(41709));
                allowOffline = storeKeys;
                StoreLicenseKeys(ref activationKey, ref computerKey);
            }
            catch
            {

            }
        }

        private void StoreLicenseKeys(ref string storedActivationKey, ref string storedComputerKey)
        {
            string computerKeyDetails = null;
            var storeModel = LicenseStorageGetter.Get(License);
            try
            {
                KeyPairLoader.Load(License, ref storedActivationKey, ref storedComputerKey);
                if (StringChecks.IsNullOrEmpty(storedActivationKey) && StringChecks.IsNullOrEmpty(storedComputerKey))
                {
                    if (LicenseStorageGetter.Get(License) == QlmLicenseLib.EStoreKeysTo.EFileCommonData)
                    {
                        LicenseStorageSetter.Set(License, QlmLicenseLib.EStoreKeysTo.ERegistry);
                        KeyPairLoader.Load(License, ref storedActivationKey, ref storedComputerKey);
                        if (!StringChecks.IsNullOrEmpty(storedActivationKey) || !StringChecks.IsNullOrEmpty(storedComputerKey))
                        {
                            KeyComputerResolver.Resolve(License, true, true, false, false, ref computerKeyDetails);
                            LicenseStorageSetter.Set(License, storeModel); // back to file storage
                            LicenseKeyWriter.Write(License, storedActivationKey, storedComputerKey);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger3.Log(1, 80, StringTable.Get(53323), MessageFormatter2.Format(StringTable.Get(54795), ExceptionFormatter.Format(e)));
            }
            finally
            {
                LicenseStorageSetter.Set(License, storeModel);
            }

        }
        #endregion
	}
#endif
}
