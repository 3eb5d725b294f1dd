/*
 * Builds a COM-visible floating license manager around a node name, a computer name and a
 * validator made from a license object, then hands the finished instance to drd.tpf as the last
 * constructor step. The constructors differ in where the license comes from: dqz.tox(true, false),
 * a caller-supplied QlmLicense, or LicenseLoader.qnj(true) with a normalized settings file applied
 * through dre.tph. The database constructors also pass the path and password to drf.tpj. NodeName,
 * GetFloatingNodeName and SetFloatingNodeName all read or write the one _nodeName field.
 */
namespace QlmLicenseLib
{
    using System.Runtime.InteropServices;
    using System.Data.OleDb;

    using SString = System.String;
using System;
using System.Runtime.CompilerServices;

    [ComVisible(true)]
    [Guid("2864E28D-FDCA-4B34-AB15-2126E29610C2"), ProgId("Bratelor.QlmFloatingLicenseMgr")]
    [System.ComponentModel.ToolboxItem(false)]
    public partial class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        const SString ClassNameText = "QlmFloatingLicenseMgr";

        private SString NodeNameBuffer = SString.Empty;
        /// <summary>
        /// Field initializers run before the base constructor, so this value is set before any
        /// constructor body below.
        /// </summary>
        private System.Security.SecureString SecurePassword = SingletonHolder009.myx();

        public QlmFloatingLicenseMgr() : base()
        {
            // With no node name given, the node name and the computer name both come from
            // ComputerIdProvider4.maa().
            _nodeName = ComputerIdProvider4.maa();
            computerName = ComputerIdProvider4.maa();
            // The validator takes the license, a setting that allows older versions, and two
            // objects built from this instance; drd.tpf runs only after validator is assigned.
            validator = drc.tpd(dqz.tox(true, false), QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, dra.toz(this), drb.tpb(this));
            drd.tpf(this);
        }

        public QlmFloatingLicenseMgr(SString nodeName) : base()
        {
            _nodeName = nodeName;
            computerName = ComputerIdProvider4.maa();
            validator = drc.tpd(dqz.tox(true, false), QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, dra.toz(this), drb.tpb(this));
            drd.tpf(this);
        }

        public QlmFloatingLicenseMgr(SString nodeName, QlmLicense license) : base()
        {
            _nodeName = nodeName;
            // The caller's license is used as given, with no settings file applied.
            validator = drc.tpd(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, dra.toz(this), drb.tpb(this));
            computerName = ComputerIdProvider4.maa();
            drd.tpf(this);
        }

        public QlmFloatingLicenseMgr(SString nodeName, SString settingsFile) : base()
        {
            _nodeName = nodeName;
            QlmLicense myLicense = LicenseLoader.qnj(true);
            // The settings file is applied to the freshly loaded license before the validator is
            // built, so the validator receives the configured license.
            dre.tph(myLicense, PathNormalizer.lxq(settingsFile));
            validator = drc.tpd(myLicense, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, dra.toz(this), drb.tpb(this));
            drd.tpf(this);
        }

        /// <summary>
        /// Constructor (connect to remote MS SQL mgr)
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="dbPath"></param>
        /// <param name="dbPassword"></param>
        /// <param name="settingsFile"></param>
        public QlmFloatingLicenseMgr(SString nodeName, SString dbPath, SString dbPassword, SString settingsFile) : base()
        {
            _nodeName = nodeName;
            QlmLicense myLicense = LicenseLoader.qnj(true);
            // Both values are passed by reference to drf.tpj, but nothing written to them is read
            // afterwards, so construction goes on whatever the call reports.
            SString myErrorMsg = null;
            bool bNativeMsSql = false;

            dre.tph(myLicense, PathNormalizer.lxq(settingsFile));

            validator = drc.tpd(myLicense, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, dra.toz(this), drb.tpb(this));

            // The false argument is fixed here; the validator already exists when the database
            // details are handed over.
            drf.tpj(
                this,
                dbPath,
                dbPassword,
                false,
                ref bNativeMsSql,
                ref myErrorMsg);

            drd.tpf(this);
        }

        /// <summary>
        /// Constructor (connect to remote MS SQL mgr)
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="dbPath"></param>
        /// <param name="dbPassword"></param>
        /// <param name="license"></param>
        public QlmFloatingLicenseMgr(SString nodeName, SString dbPath, SString dbPassword, QlmLicense license) : base()
        {
            _nodeName = nodeName;

            validator = drc.tpd(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, dra.toz(this), drb.tpb(this));

            SString myErrorMsg = null;
            bool bNativeMsSql = false;
            // Same database step as the settings-file overload, but the license is the caller's,
            // not a loaded one.
            drf.tpj(
                this,
                dbPath,
                dbPassword,
                false,
                ref bNativeMsSql,
                ref myErrorMsg);

            drd.tpf(this);
        }

        public override IQlmLicense QlmLicenseObject
        {
            set
            {
                // Only a setter exists; a value that implements IQlmLicense but is not a
                // QlmLicense makes the cast throw InvalidCastException.
                dlb.tdc(validator, (QlmLicense)value);
            }
        }

        /// <summary>
        /// Sets the settings file
        /// </summary>
        public override SString SettingsFile
        {
            set
            {
                QlmLicense myLicense = LicenseLoader.qnj(true);

                dre.tph(myLicense, PathNormalizer.lxq(value));

                // Unlike the constructors, the replacement validator is built by drg.tpl from the
                // license alone, and it replaces the current one.
                validator = drg.tpl(myLicense);
            }
        }

        /// <summary>
        /// Specifies a friendly name for the workstation. This also identifies the license user name.
        /// </summary>
        public override SString NodeName
        {
            get
            {
                return _nodeName;
            }
            set
            {
                // No check is made here, so null or empty names are stored as given.
                _nodeName = value;
            }
        }

        /// <summary>
        /// Returns the floating node name
        /// </summary>
        /// <returns></returns>
        public override SString GetFloatingNodeName()
        {
            return _nodeName;
        }	

        				
        public override void SetFloatingNodeName(SString nn) {
            _nodeName = nn;
        }

     
        /// <summary>
        /// Gets the floating database type
        /// </summary>
        public override FloatingDbType DbType
        {
            get
            {
                // DbXml is returned every time, whichever constructor was used or database path
                // was given.
                FloatingDbType myFT = FloatingDbType.DbXml;
                return myFT;
            }
        }

        /// <summary>
        /// Gets the stored activation key
        /// </summary>
        /// <returns></returns>
        public override SString GetActivationKey()
        {
            SString myActivationKey = null;
            SString os1 = null;
            SString os2 = null;
            SString myCompanyName = null;
            SString myProductName = null;
            SString myLicenseName = null;

            // Of the six outputs only the activation key is used; when drh.tpn returns false the
            // result is an empty string, not null.
            if (drh.tpn(this, ref os1, ref os2, ref myActivationKey, ref myCompanyName, ref myProductName, ref myLicenseName))
                return myActivationKey;
            return string.Empty;
        }
    } // QlmFloatingLicenseMgr
}
