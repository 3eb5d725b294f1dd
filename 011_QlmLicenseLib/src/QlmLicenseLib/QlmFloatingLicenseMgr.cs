using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;

namespace QlmLicenseLib
{
    [ProgId("Bratelor.QlmFloatingLicenseMgr")]
    [Guid("2864E28D-FDCA-4B34-AB15-2126E29610C2")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public partial class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        const string ProviderName = "QlmFloatingLicenseMgr";
        string connectionKey = String.Empty;
        SecureString securePassword = SecureStringFactory.Create();

        /// <summary>
        /// Default constructor
        /// </summary>
        public QlmFloatingLicenseMgr()
        {
            // With no node name given, the node name defaults to this computer's machine name, the
            // same value stored in computerName.
            _nodeName = MachineNameProvider.GetMachineName();
            computerName = MachineNameProvider.GetMachineName();
            // Every constructor assigns lv before calling
            // FloatingLicenseInitializer.Initialize(this), so Initialize always runs last and sees
            // the validator already in place. Keep that order when adding constructors.
            lv = ValidatorFactory.Create(
                ValidationOptionsFactory.Create(true, false),
                QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion,
                FloatingContextProvider.GetDataHandler(this),
                FloatingNameProvider.AddDataHandler(this));
            FloatingLicenseInitializer.Initialize(this);
        }

        /// <summary>
        /// Constructs a QlmFloatingLicenseManager object.
        /// </summary>
        /// <param name="nodeName">String. The name to register in the Activation.xml file or the Database file.
        /// This should be unique for every computer in your network.</param>
        public QlmFloatingLicenseMgr(string nodeName)
        {
            // The caller's node name is stored as given; no check for null, empty or uniqueness is
            // made here.
            _nodeName = nodeName;
            computerName = MachineNameProvider.GetMachineName();
            lv = ValidatorFactory.Create(
                ValidationOptionsFactory.Create(true, false),
                QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion,
                FloatingContextProvider.GetDataHandler(this),
                FloatingNameProvider.AddDataHandler(this));
            FloatingLicenseInitializer.Initialize(this);
        }

        /// <summary>
        /// Constructs a QlmFloatingLicenseMgr object.
        /// </summary>
        /// <param name="nodeName">String. The name to register in the database or Activation.xml file. This should be unique for every computer in your network.</param>
        /// <param name="license">The license object.</param>
        public QlmFloatingLicenseMgr(string nodeName, QlmLicense license)
        {
            _nodeName = nodeName;
            lv = ValidatorFactory.Create(
                license,
                QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion,
                FloatingContextProvider.GetDataHandler(this),
                FloatingNameProvider.AddDataHandler(this));
            // Here computerName is set after the validator is created, unlike the first two
            // constructors.
            computerName = MachineNameProvider.GetMachineName();
            FloatingLicenseInitializer.Initialize(this);
        }


        /// <summary>
        /// Use when a database is not a requirement and the Activation.xml file
        /// will be used for this node instance.
        /// </summary>
        /// <param name="nodeName">The name to register in the ini file. This should be unique for every computer in your network.</param>
        /// <param name="settingsFile">The path to the settings file that contains the floating specific details.</param>
        public QlmFloatingLicenseMgr(string nodeName, string settingsFile)
        {
            _nodeName = nodeName;
            QlmLicense license = StaticHolder121.CreateLicense(true);
            // Settings are loaded into the fresh license before the validator is built from it, so
            // the validator is created from the loaded settings.
            LicenseFileLoader.LoadSettings(license, PathResolver.Normalize(settingsFile));
            lv = ValidatorFactory.Create(
            license,
                QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion,
                FloatingContextProvider.GetDataHandler(this),
                FloatingNameProvider.AddDataHandler(this));
            FloatingLicenseInitializer.Initialize(this);
        }

        /// <summary>
        /// Normal mode of using this library when a database is to be used by multiple floating
        /// nodes.
        /// </summary>
        /// <param name="nodeName">The name to register in the database or Activation.xml file. This should be unique for every computer in your network.</param>
        /// <param name="dbPath">The full path to the database file on your network.</param>
        /// <param name="dbPassword">The password to the database specified in dbPath.</param>
        /// <param name="settingsFile">The path to the settings file that contains the floating specific details.</param>
        public QlmFloatingLicenseMgr(string nodeName, string dbPath,
            string dbPassword, string settingsFile)
        {
            string database = null;
            bool isXml = false;

            _nodeName = nodeName;
            QlmLicense license = StaticHolder121.CreateLicense(true);

            // Settings must be loaded before ValidatorFactory.Create receives the license.
            LicenseFileLoader.LoadSettings(license, PathResolver.Normalize(settingsFile));

            lv = ValidatorFactory.Create(
                license,
                QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion,
                FloatingContextProvider.GetDataHandler(this),
                FloatingNameProvider.AddDataHandler(this));
            // The database is loaded only after lv exists and before Initialize runs. The isXml
            // and database values written back through ref are not kept beyond this constructor.
            DatabaseLoader.LoadDatabase(this, dbPath, dbPassword, false, ref isXml, ref database);
            FloatingLicenseInitializer.Initialize(this);
        }

        /// <summary>
        /// Normal mode of using this library when a database is to be used by multiple floating
        /// nodes.
        /// </summary>
        /// <param name="nodeName">The name to register in the database or Activation.xml file. This should be unique for every computer in your network.</param>
        /// <param name="dbPath">The full path to the database file on your network.</param>
        /// <param name="dbPassword">The password to the database specified in dbPath.</param>
        /// <param name="license">The license object</param>
        public QlmFloatingLicenseMgr(string nodeName, string dbPath,
            string dbPassword, QlmLicense license)
        {
            string database = null;
            bool isXml = false;

            _nodeName = nodeName;
            lv = ValidatorFactory.Create(
                license,
                QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion,
                FloatingContextProvider.GetDataHandler(this),
                FloatingNameProvider.AddDataHandler(this));
            // This uses the same order as the settings-file overload: validator first, then the
            // database, then Initialize.
            DatabaseLoader.LoadDatabase(this, dbPath, dbPassword, false, ref isXml, ref database);
            FloatingLicenseInitializer.Initialize(this);
        }

        public override IQlmLicense QlmLicenseObject
        {
            set
            {
                // The cast to QlmLicense throws InvalidCastException for any other IQlmLicense
                // implementation. A null value passes the cast unchanged.
                LicenseAssigner.CopyLicense(lv, (QlmLicense)value);
            }
        }

        /// <summary>
        /// Sets the name of the settings file and rebuilds the validator from it.
        /// </summary>
        public override string SettingsFile
        {
            set
            {
                QlmLicense lic = null;
                lic = StaticHolder121.CreateLicense(true);
                LicenseFileLoader.LoadSettings(lic, PathResolver.Normalize(value));
                // This replaces lv with a validator built by LicenseSerializer, not by
                // ValidatorFactory. The data handlers and AllowOlderVersion passed in the
                // constructors are not supplied here, and the previous validator is dropped.
                lv = LicenseSerializer.GetFloatingLicenseValidator(lic);
            }
        } //SettingsFile

        /// <summary>
        /// In floating mode. The name of this node. This name will no longer
        /// be used. Instead GetFloatingNodeName and SetFloatingNodeName should be used.
        /// </summary>
        public override string NodeName
        {
            get { return _nodeName; }
            // This writes the same field as SetFloatingNodeName, so the two stay equal whichever
            // is used.
            set { _nodeName = value; }
        }

        /// <summary>
        /// A function to return the node name for the current computer.
        /// </summary>
        /// <returns>Returns the node name for the current computer.</returns>
        public override string GetFloatingNodeName()
        {
            return _nodeName;
        }

        /// <summary>
        /// Sets the floating node name for the current computer
        /// </summary>
        /// <param name="nn">The new name</param>
        public override void SetFloatingNodeName(string nn)
        {
            // Changing the name after construction does not re-run Initialize.
            _nodeName = nn;
        }

        /// <summary>
        /// The type of database used for floating licensing.
        /// </summary>
        public override FloatingDbType DbType
        {
            get
            {
                // This always reports DbXml, whichever constructor ran, including the ones given a
                // dbPath.
                FloatingDbType dbType = FloatingDbType.DbXml;

                return dbType;
            }
        }

        /// <summary>
        /// Reads the activation line of this node and returns its activation key.
        /// </summary>
        /// <returns>The activation key, or an empty string when the activation line cannot be read.</returns>
        public override string GetActivationKey()
        {
            string activationLine = null; // The activation line
            string nodeName = null;       // The name of the node
            string activationKey = null;
            string customerID = null;
            string expires = null;
            string version = null;

            // Only the activation key is returned; the node name, customer ID, expiry and version
            // read alongside it are discarded.
            if (false == ActivationKeyReader.ReadActivationLine(
                this,
                ref activationLine,
                ref nodeName,    // The name of the node
                ref activationKey,
                ref customerID,
                ref expires,
                ref version))
            {
                // A failed read yields an empty string rather than null, so callers can test for
                // string.Empty.
                return string.Empty;
            }

            return activationKey;
        }
    } // QlmFloatingLicenseMgr
}
