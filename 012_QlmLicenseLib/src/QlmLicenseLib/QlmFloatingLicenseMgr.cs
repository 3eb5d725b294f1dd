using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Security;
using System.IO;
using System.Xml.Serialization;
using System.Configuration.Provider;
using System.Data;
using System.Data.Common;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace QlmLicenseLib
{
    /// <summary>
    /// Provides easy access to floating license and query network usage.
    /// </summary>
    [ProgId("Bratelor.QlmFloatingLicenseMgr")]
    [Guid("2864E28D-FDCA-4B34-AB15-2126E29610C2")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public partial class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        private const string TypeLabel = "QlmFloatingLicenseMgr";

        private string connectionString = String.Empty;
        private SecureString securePassword = SecureStringFactory.Create();

        #region Constructors Methods

        /// <summary>
        /// Creates an instance of the QlmFloatingLicenseMgr.
        /// </summary>
        public QlmFloatingLicenseMgr()
        {
            // Without an explicit node name, the machine's computer name serves as the node name,
            // so both fields start with the same value.
            _nodeName = SelfHolder516.GetComputerName();
            computerName = SelfHolder516.GetComputerName();
            // The default validator is built from options rather than a license. Older license
            // versions are allowed, as in every other constructor.
            licenseValidator = ValidatorFactory.Create(ValidatorOptionsFactory.Create(true, false),
                QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion,
                ValidatorContextFactory.Create(this), ValidatorLoggerFactory.Create(this));
            NodeRegistrar.Register(this);
        }

        /// <summary>
        /// Creates an instance of the QlmFloatingLicenseMgr.
        /// </summary>
        /// <param name="nodeName">Sets the current floating node name.</param>
        public QlmFloatingLicenseMgr(string nodeName)
        {
            // The caller's node name overrides the default, while computerName still holds the
            // machine's own name.
            _nodeName = nodeName;
            computerName = SelfHolder516.GetComputerName();
            licenseValidator = ValidatorFactory.Create(ValidatorOptionsFactory.Create(true, false),
                QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion,
                ValidatorContextFactory.Create(this), ValidatorLoggerFactory.Create(this));
            NodeRegistrar.Register(this);
        }

        /// <summary>
        /// Creates an instance of the QlmFloatingLicenseMgr.
        /// </summary>
        /// <param name="nodeName">Sets the current floating node name.</param>
        /// <param name="license">Sets the current license to use for floating licensing.</param>
        public QlmFloatingLicenseMgr(string nodeName, QlmLicense license)
        {
            _nodeName = nodeName;
            // The caller's license is used directly. Unlike the parameterless and node-name
            // overloads, no default validator options are created.
            licenseValidator = ValidatorFactory.Create(license,
                QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion,
                ValidatorContextFactory.Create(this), ValidatorLoggerFactory.Create(this));
            computerName = SelfHolder516.GetComputerName();
            NodeRegistrar.Register(this);
        }

        /// <summary>
        /// Creates an instance of the QlmFloatingLicenseMgr.
        /// </summary>
        /// <param name="nodeName">Sets the current floating node name.</param>
        /// <param name="settingsFile">Specifies the floating settings file to use to connect to a floating license server.</param>
        public QlmFloatingLicenseMgr(string nodeName, string settingsFile)
        {
            _nodeName = nodeName;

            // The license is loaded before the settings file is applied, because the floating
            // settings are written onto this license object and the validator is then built from
            // it.
            QlmLicense license = LicenseLoader.Load(true);
            LicenseHostSetter.SetFloatingSettings(license, PathNormalizer.Normalize(settingsFile));

            licenseValidator = ValidatorFactory.Create(license,
                QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion,
                ValidatorContextFactory.Create(this), ValidatorLoggerFactory.Create(this));
            NodeRegistrar.Register(this);
        }

        /// <summary>
        /// Creates an instance of the QlmFloatingLicenseMgr.
        /// dbPath, dbPasword and settingsFile  arguments are used to load floating license and floating settings.
        /// </summary>
        /// <param name="nodeName">Sets the override node name.</param>
        /// <param name="dbPath">Sets the current floating license database path.</param>
        /// <param name="dbPassword">Sets the current floating license database password. Pass string.Empty if you opened the database with a key instead of password.</param>
        /// <param name="settingsFile">Specifies the floating settings file to use to connect to a floating license server.</param>
        public QlmFloatingLicenseMgr(string nodeName, string dbPath, string dbPassword,
            string settingsFile)
        {
            _nodeName = nodeName;

            var record = LicenseLoader.Load(true);
            // The settings path is normalized before use, so relative or unnormalized paths are
            // accepted.
            LicenseHostSetter.SetFloatingSettings(record, PathNormalizer.Normalize(settingsFile));

            licenseValidator = ValidatorFactory.Create(record,
                QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion,
                ValidatorContextFactory.Create(this), ValidatorLoggerFactory.Create(this));

            bool success;
            string message;
            // The database is loaded after the validator exists, so this step works on an instance
            // whose validator is already in place. The success flag and message are written but
            // not checked, so the constructor completes whatever the load result.
            DatabaseConfigurator.LoadDatabaseData(this, dbPath, dbPassword, false, out success, out message);

            // Registration comes last in every constructor, so the instance is handed on only once
            // its node name and validator are set.
            NodeRegistrar.Register(this);
        }

        /// <summary>
        /// Creates an instance of the QlmFloatingLicenseMgr.
        /// dbPath, dbPasword and license arguments are used to load floating license and floating settings.
        /// </summary>
        /// <param name="nodeName">Sets the override node name.</param>
        /// <param name="dbPath">Sets the current floating license database path.</param>
        /// <param name="dbPassword">Sets the current floating license database password. Pass string.Empty if you opened the database with a key instead of password.</param>
        /// <param name="license">Sets the current license to use for floating licensing.</param>
        public QlmFloatingLicenseMgr(string nodeName, string dbPath, string dbPassword,
            QlmLicense license)
        {
            _nodeName = nodeName;

            licenseValidator = ValidatorFactory.Create(license,
                QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion,
                ValidatorContextFactory.Create(this), ValidatorLoggerFactory.Create(this));

            bool success;
            string message;
            // Same order as the settings-file overload: validator first, then database data, then
            // registration. The load result is not checked here either.
            DatabaseConfigurator.LoadDatabaseData(this, dbPath, dbPassword, false, out success, out message);

            NodeRegistrar.Register(this);
        }

        #endregion Constructors Methods

        #region QlmLicense override Properties

        /// <summary>
        /// Sets the license related to the floating license process.
        /// </summary>
        public override IQlmLicense QlmLicenseObject
        {
            set
            {
                // The value is cast to QlmLicense, so any other IQlmLicense implementation throws
                // InvalidCastException here. The license is copied into the existing validator
                // rather than replacing it.
                LicenseCopier.Copy(licenseValidator, (QlmLicense)value);
            }
        }

        /// <summary>
        /// Set floating settings file. Can specify path to floating settings file obtained from your license web generator.
        /// </summary>
        public override string SettingsFile
        {
            set
            {
                // Each assignment reloads the license before applying the new settings file, so
                // settings from an earlier assignment are not combined with the new ones.
                var license = LicenseLoader.Load(true);

                LicenseHostSetter.SetFloatingSettings(license, PathNormalizer.Normalize(value));
                // Unlike QlmLicenseObject, this setter replaces the whole validator with one built
                // from the freshly loaded license, so anything set on the previous validator does
                // not carry over.
                licenseValidator = LicenseValidatorLoader.Load(license);
            }
        }
        #endregion QlmLicense override Properties

        #region node name

        /// <summary>
        /// Returns the current unique floating node name for the PC/device a floating license is activated on.
        /// </summary>
        public override string NodeName
        {
            get
            {
                // NodeName, GetFloatingNodeName and SetFloatingNodeName all read or write the same
                // field, so a change through one is seen by the others. Null is stored as given.
                return _nodeName;
            }
            set
            {
                _nodeName = value;
            }
        }

        /// <summary>
        /// Returns the current unique floating node name for the PC/device a floating license is activated on.
        /// </summary>
        /// <returns>The floating node name.</returns>
        public override string GetFloatingNodeName()
        {
            return _nodeName;
        }

        /// <summary>
        /// Sets the floating node name.
        /// </summary>
        /// <param name="nn">The node name.</param>
        public override void SetFloatingNodeName(string nn)
        {
            _nodeName = nn;
        }
        #endregion node name

        #region common functions

        /// <summary>
        /// Returns the floating database type.
        /// </summary>
        public override FloatingDbType DbType
        {
            get
            {
                // This property always reports DbXml, whichever constructor or data source was
                // used.
                var ret = FloatingDbType.DbXml;

                return ret;
            }
        }

        /// <summary>
        /// Returns the customers key (non-floating standalone license key) using the current floating settings.
        /// If a standalone license key does not exist then the returned value is empty.
        /// </summary>
        public override string GetActivationKey()
        {
            bool returnOk;
            string message;
            string StandaloneLicenseKeyTagName;
            string StandaloneLicenseKeyValue;
            string LegacyFLicenseKey;
            string LegacyFLicenseCompanyName;
            string LegacyFLicenseCompanyInfo;

            returnOk = ActivationKeyReader.GetSubscriptionDetails(this, out message, out StandaloneLicenseKeyTagName, out StandaloneLicenseKeyValue,
                 out LegacyFLicenseKey, out LegacyFLicenseCompanyName, out LegacyFLicenseCompanyInfo);

            // Starts empty so that a failed lookup returns an empty string, never null.
            var activationKey = "";

            // Only a successful read yields the stored key; on any failure the method returns an
            // empty string rather than throwing, and the message from the read is not passed on.
            if (returnOk == true)
                activationKey = StandaloneLicenseKeyValue;

            return activationKey;
        }
        #endregion common functions
    }
}
