using System;
using System.Data.Common;
using System.Data.OleDb;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Principal;

namespace QlmLicenseLib
{
    /// <summary>
    /// Class used for managing floating license instances in the corporate DB
    /// </summary>
#pragma warning disable 1591
    [ComVisible(true)]
    [ProgId("Bratelor.QlmFloatingLicenseMgr")]
    [GuidAttribute("2864E28D-FDCA-4B34-AB15-2126E29610C2")]
    [System.ComponentModel.ToolboxItem(false)]
#if !QLM_HIDE_PRIVATE_API
    public class QlmFloatingLicenseMgr : QlmFloatingBase
#else
    internal class QlmFloatingLicenseMgr : QlmFloatingBase
#endif
    {

        #region Private Fields

        private const string ClassName = "QlmFloatingLicenseMgr";
        private string dbDigest = String.Empty;
        private System.Security.SecureString SecurePassword = SecureStringFactory.Create();

        #endregion

        #region Constructor and destructor

        /// <summary>
        /// The default FloatingLicenseMgr constructor.
        /// Uses the machine name as the node name.
        /// Returns with a non-working but initialized object on error. User must check license status.
        /// </summary>
        public QlmFloatingLicenseMgr()
        {
            _nodeName = MachineNameProvider.GetMachineName();
            computerName = MachineNameProvider.GetMachineName();
            lv = LicenseValidatorFactory.Create(ValidationOptionsFactory.Create(true, false), QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, ValidationContextBuilder.Build(this), ValidationStateProvider.GetState(this));
            FloatingSessionReleaser.Register(this);
        }

        /// <summary>
        /// An additional FloatingLicenseMgr constructor.
        /// Use the node name as provided by the constructor.
        /// Returns with a non-working but initialized object on error. User must check license status.
        /// </summary>
        /// <param name="nodeName">The logical name of the node. Must log this in the DB.</param>
        public QlmFloatingLicenseMgr(string nodeName)
        {
            _nodeName = nodeName;
            computerName = MachineNameProvider.GetMachineName();
            lv = LicenseValidatorFactory.Create(ValidationOptionsFactory.Create(true, false), QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, ValidationContextBuilder.Build(this), ValidationStateProvider.GetState(this));
            FloatingSessionReleaser.Register(this);
        }

        /// <summary>
        /// An additional FloatingLicenseMgr constructor.
        /// Use the node name as provided by the constructor.
        /// Returns with a non-working but initialized object on error. User must check license status.
        /// </summary>
        /// <param name="nodeName">The logical name of the node. Must log this in the DB.</param>
        /// <param name='license'>A license that contains all the floating properties. Will not be validated by this object. This is not the floating license itself, rather the license that contains the properties/settings of the floating license.</param>
        public QlmFloatingLicenseMgr(string nodeName, QlmLicense license)
        {
            _nodeName = nodeName;
            lv = LicenseValidatorFactory.Create(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, ValidationContextBuilder.Build(this), ValidationStateProvider.GetState(this));
            computerName = MachineNameProvider.GetMachineName();
            FloatingSessionReleaser.Register(this);
        }

        /// <summary>
        /// Initializes a new instance of the QlmFloatingLicenseMgr class.
        /// The dbType must be either DbXml or Mssql.
        /// </summary>
        public QlmFloatingLicenseMgr(string nodeName, string settingsFile)
        {
            _nodeName = nodeName;
            QlmLicense license = LicenseFactory.Create(true);
            LicenseSettingsWriter.Write(license, PathNormalizer.Normalize(settingsFile));
            lv = LicenseValidatorFactory.Create(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, ValidationContextBuilder.Build(this), ValidationStateProvider.GetState(this));
            FloatingSessionReleaser.Register(this);
        }

        /// <summary>
        /// Initializes a new instance of the QlmFloatingLicenseMgr class.
        /// The dbType must be either DbXml or Mssql.
        /// </summary>
        public QlmFloatingLicenseMgr(string nodeName, string dbPath, string dbPassword, string settingsFile)
        {
            _nodeName = nodeName;
            QlmLicense license = LicenseFactory.Create(true);
            LicenseSettingsWriter.Write(license, PathNormalizer.Normalize(settingsFile));
            lv = LicenseValidatorFactory.Create(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, ValidationContextBuilder.Build(this), ValidationStateProvider.GetState(this));
            bool isFirstTime = false;
            string lastPath = null;
            DatabaseConnectionOpener.Open(this, dbPath, dbPassword, false, ref isFirstTime, ref lastPath);
            FloatingSessionReleaser.Register(this);
        }
        /// <summary>
        /// Initializes an instance of the QlmFloatingLicenseMgr class.
        /// The dbType must be either DbXml or Mssql.
        /// </summary>
        public QlmFloatingLicenseMgr(string nodeName, string dbPath, string dbPassword, QlmLicense license)
        {
            _nodeName = nodeName;
            lv = LicenseValidatorFactory.Create(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, ValidationContextBuilder.Build(this), ValidationStateProvider.GetState(this));
            bool isFirstTime = false;
            string lastPath = null;
            DatabaseConnectionOpener.Open(this, dbPath, dbPassword, false, ref isFirstTime, ref lastPath);
            FloatingSessionReleaser.Register(this);
        }

        #endregion

        #region Public Methods / Properties

        /// <summary>
        /// Set property to the license to be administered.
        /// </summary>
        public override IQlmLicense QlmLicenseObject
        {
            set
            {
                LicenseAssigner.Assign(lv, (QlmLicense)value);
            }

        }

        /// <summary>
        /// Set property to the settings file.
        /// </summary>
        public override string SettingsFile
        {
            set
            {
                QlmLicense license = LicenseFactory.Create(true);
                LicenseSettingsWriter.Write(license, PathNormalizer.Normalize(value));
                lv = LicenseExporter.CreateValidator(license);
            }

        }

        /// <summary>
        /// Get/Set the node name.
        /// </summary>
        public override string NodeName
        {
            get { return _nodeName; }
            set { _nodeName = value; }
        }

        /// <summary>
        /// Obtain the node name. This seems for unification with C++ names.
        /// </summary>
        public override string GetFloatingNodeName()
        {
            return _nodeName;
        }

        /// <summary>
        /// Set the node name in the session object. This function is needed to unify with C++.
        /// </summary>
        public override void SetFloatingNodeName(string nn)
        {
            _nodeName = nn;
        }

        /// <summary>
        /// Returns the database type used for the floating license. This should be consistent throughout all floating clients.
        /// </summary>
        public override FloatingDbType DbType
        {
            get
            {
                return FloatingDbType.DbXml;
            }
        }

        /// <summary>
        /// Get the activation key we are using in floating mode.
        /// </summary>
        public override string GetActivationKey()
        {
            string dummy1 = null, dummy2 = null, ak = null, dummy3 = null;
            string dummy4 = null, dummy5 = null;
            if (ActivationKeyResolver.TryResolve(this, ref dummy1, ref dummy2, ref ak, ref dummy3, ref dummy4, ref dummy5))
            {
                return ak;
            }
            return String.Empty;
        }

        #endregion
    }
}
