/*
 * Manages a floating license whose node data is kept in an XML database. Each of the six
 * constructors stores a node name, builds the validator from a given license, a settings file
 * applied to a new license, or default validation options, and ends with LicenseCleaner.Clean on
 * the instance. The two database constructors also call DatabaseInitializer before cleaning.
 * InitializeDb checks the database file, copies stored license data into the shared activation,
 * computer and version fields, can write two configuration entries, and registers activation on
 * success.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;

namespace QlmLicenseLib;

[ProgId("Bratelor.QlmFloatingLicenseMgr")]
[Guid("2864E28D-FDCA-4B34-AB15-2126E29610C2")]
[ComVisible(true)]
[ToolboxItem(false)]
public partial class QlmFloatingLicenseMgr : QlmFloatingBase
{
    private const string typeLabel = "QlmFloatingLicenseMgr";

    /// <summary>
    /// Set by InitializeDb to a path in the same directory as the expanded database file.
    /// </summary>
    private string databaseKey = string.Empty;

    private SecureString securePassword = SecureStringFactory.Create();

    public QlmFloatingLicenseMgr()
    {
        // With no node name given, the machine's computer name serves as both node name and
        // computer name.
        _nodeName = MachineIdProvider2.GetComputerName();
        computerName = MachineIdProvider2.GetComputerName();
        // The validator is built from validation options rather than a license object, and
        // licenses of older versions are accepted.
        this.licenseValidator = LicenseValidatorFactory.Create(ValidationOptionsFactory.Create(true, false),
            QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion,
            ComputerInfoReader.Read(this), ProductInfoReader.Read(this));
        LicenseCleaner.Clean(this);
    }

    public QlmFloatingLicenseMgr(string nodeName)
    {
        // Only the node name comes from the caller; computerName is still the local machine's
        // name.
        _nodeName = nodeName;
        computerName = MachineIdProvider2.GetComputerName();
        licenseValidator = LicenseValidatorFactory.Create(ValidationOptionsFactory.Create(true, false),
            QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion,
            ComputerInfoReader.Read(this), ProductInfoReader.Read(this));
        LicenseCleaner.Clean(this);
    }

    public QlmFloatingLicenseMgr(string nodeName, QlmLicense license)
    {
        _nodeName = nodeName;
        // Here the validator wraps the caller's license, and computerName is assigned only after
        // the validator has been created.
        licenseValidator = LicenseValidatorFactory.Create(license,
            QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, ComputerInfoReader.Read(this),
            ProductInfoReader.Read(this));
        computerName = MachineIdProvider2.GetComputerName();
        LicenseCleaner.Clean(this);
    }

    public QlmFloatingLicenseMgr(string nodeName, string settingsFile)
    {
        _nodeName = nodeName;
        var qlmLicense = LicenseFactory.Create(true);
        // The settings path is expanded for environment variables before its settings are applied
        // to the new license.
        SettingsWriter.Apply(qlmLicense, EnvironmentPath.Expand(settingsFile));
        licenseValidator = LicenseValidatorFactory.Create(qlmLicense,
            QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, ComputerInfoReader.Read(this),
            ProductInfoReader.Read(this));
        LicenseCleaner.Clean(this);
    }

    public QlmFloatingLicenseMgr(string nodeName, string dbPath, string dbPassword, string settingsFile)
    {
        // These locals receive the initializer's success flag and error text, which the
        // constructor does not keep.
        bool dbInitialized = default;
        string dbError = default;
        _nodeName = nodeName;
        var qlmLicense = LicenseFactory.Create(true);
        SettingsWriter.Apply(qlmLicense, EnvironmentPath.Expand(settingsFile));
        licenseValidator = LicenseValidatorFactory.Create(qlmLicense,
            QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, ComputerInfoReader.Read(this),
            ProductInfoReader.Read(this));
        // registerDb is false here, so no configuration entries are written during construction.
        DatabaseInitializer.Initialize(this, dbPath, dbPassword, false, ref dbInitialized, ref dbError);
        LicenseCleaner.Clean(this);
    }

    public QlmFloatingLicenseMgr(string nodeName, string dbPath, string dbPassword, QlmLicense license)
    {
        bool dbInitialized = default;
        string dbError = default;
        _nodeName = nodeName;
        licenseValidator = LicenseValidatorFactory.Create(license,
            QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, ComputerInfoReader.Read(this),
            ProductInfoReader.Read(this));
        DatabaseInitializer.Initialize(this, dbPath, dbPassword, false, ref dbInitialized, ref dbError);
        LicenseCleaner.Clean(this);
    }

    public override IQlmLicense QlmLicenseObject
    {
        set
        {
            // Setter only; the value is cast to QlmLicense, so any other IQlmLicense
            // implementation fails the cast with InvalidCastException.
            HolderNode513.SetLicense(licenseValidator, (QlmLicense)value);
        }
    }

    public override string SettingsFile
    {
        set
        {
            // Assigning a settings file replaces the current validator with one built by
            // LicenseReader from a new license carrying those settings.
            var license = LicenseFactory.Create(true);
            SettingsWriter.Apply(license, EnvironmentPath.Expand(value));
            licenseValidator = LicenseReader.CreateValidator(license);
        }
    }

    public override string NodeName
    {
        get
        {
            // The node-name property, GetFloatingNodeName and SetFloatingNodeName all share the
            // single _nodeName field.
            return _nodeName;
        }
        set
        {
            _nodeName = value;
        }
    }

    public override string GetFloatingNodeName()
    {
        return _nodeName;
    }

    public override void SetFloatingNodeName(string nn)
    {
        _nodeName = nn;
    }

    public override FloatingDbType DbType
    {
        get
        {
            // This manager always reports the XML database type.
            return FloatingDbType.DbXml;
        }
    }

    public override string GetActivationKey()
    {
        string errorMessage = default, licenseKey = default, activationKey = default, computerKey = default, computerID = default, licenseVersionInfo = default;

        // Only the activation key is returned; the other values read here are discarded, and a
        // failed read yields an empty string.
        if (ActivationInfoReader.TryRead(this, ref errorMessage, ref licenseKey, ref activationKey, ref computerKey,
                ref computerID, ref licenseVersionInfo))
        {
            return activationKey;
        }

        return string.Empty;
    }

    /// <summary>
    ///     Initializes the QLM database.
    /// </summary>
    /// <param name="dbPath">Path to the database file</param>
    /// <param name="dbPassword">Database password</param>
    /// <param name="registerDb">A flag to determine whether to not to register the database.</param>
    /// <param name="licenseRegistered">A flag that determines if the default application license was also registered.</param>
    /// <param name="errrorMessage">outputs an error message if the database initialization failed. </param>
    /// <returns>If true, the database has been initialized successfully, false otherwise</returns>
    public override bool InitializeDb(string dbPath, string dbPassword, bool registerDb, out bool licenseRegistered,
        out string errrorMessage)
    {
        // Outputs get defaults before the try block, so any failure below returns false together
        // with an error message.
        var dbInitialized = false;
        errrorMessage = string.Empty;
        licenseRegistered = false;
        try
        {
            string licenseData1 = default, licenseData2 = default, licenseData3 = default, licenseData4 = default,
                licenseData5 = default, licenseData22 = default;
            int licenseData8 = default, licenseData16 = default;
            var fullDbPath = EnvironmentPath.Expand(dbPath);
            // The expanded path is kept on the instance, while the later uses of dbPath in this
            // method refer to the parameter as passed.
            this.dbPath = fullDbPath;
            databaseKey = PathCombiner.Combine(PathResolver2.GetDirectory(fullDbPath), StringTable.Get(17227));
            // The checks run in order: the file exists, it is not read-only, a connection works,
            // and license data can be read; each failure throws into the catch block below.
            if (!FileExistenceChecker.Exists(fullDbPath))
                throw ExceptionFactory4.Create(MessageFormatter2.Format(DbPathText.Get(), fullDbPath));

            // Masking keeps only the ReadOnly bit, so a file marked ReadOnly and Archive gives
            // ReadOnly and is rejected.
            var flag2 = (FileAttributesReader.Get(fullDbPath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
            if (flag2)
            {
                throw ExceptionFactory4.Create(MessageFormatter2.Format(DbFileReadOnlyText.Get(), fullDbPath));
            }

            var flag3 = !DatabaseChecker.CanConnect(this, dbPath);
            if (flag3)
            {
                throw ExceptionFactory4.Create(MessageFormatter2.Format(DbConnectionText.Get(), fullDbPath));
            }

            if (!ComputerIdReader.TryRead(this, ref licenseData1, ref licenseData2, ref licenseData3, ref licenseData4,
                    ref licenseData5, ref licenseData8, ref licenseData16, ref licenseData22))
            {
                throw ExceptionFactory4.Create(MessageFormatter4.Format(DbCheckText.Get(), dbPath,
                    DbLicenseText.Get(this)));
            }

            // A non-empty third value marks the default license as registered; its values then
            // fill the shared fields, and stored versions 5 and 2 would set the validator to major
            // 5 and minor 2.
            licenseRegistered = !StringChecks.IsNullOrEmpty(licenseData3);
            if (licenseRegistered)
            {
                activationKey = licenseData3;
                computerKey = licenseData4;
                computerID = licenseData5;
                majorVersion = licenseData8;
                minorVersion = licenseData16;
                MajorVersionWriter.Set(licenseValidator, majorVersion);
                MinorVersionWriter.Set(licenseValidator, minorVersion);
            }

            if (registerDb)
            {
                // Both entries share the same first string; the first holds a path built from the
                // instance and dbPath, the second holds dbPath itself.
                List<LockEntry> list = ListFactory2.Create(2);
                ListAppender.Add(list,
                    EntryBuilder.Build(StringTable.Get(17158), StringTable.Get(17280), PathBuilder.Build(this, dbPath)));
                ListAppender.Add(list, EntryBuilder.Build(StringTable.Get(17158), StringTable.Get(17289), dbPath));
                // With registration requested, success depends on ConfigurationWriter writing
                // these entries for the current node.
                dbInitialized = ConfigurationWriter.Write(this, _nodeName, list);
            }
            else
            {
                // Without registration, passing all checks counts as success.
                dbInitialized = true;
            }

            if (dbInitialized)
            {
                // Activation is registered only after initialization succeeded.
                ActivationRegistrar.Register(this);
            }
        }
        catch (Exception ex)
        {
            // If Register throws after dbInitialized became true, the method returns true while
            // still giving an error message.
            errrorMessage = ExceptionFormatter.Format(ex);
            Logger3.Log(1, 10, StringTable.Get(16928), ExceptionFormatter.Format(ex));
        }

        return dbInitialized;
    }
}
