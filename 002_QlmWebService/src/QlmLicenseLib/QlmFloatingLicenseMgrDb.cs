/*
 * Manages floating licenses whose state is kept in a database reached through OleDb, either a file
 * database or a server database chosen by DbProvider. A constructor or InitializeDb sets the path,
 * password and provider, and InitializeDb also reads the DbInfo row that holds the registered
 * activation key, computer key, computer ID and versions, and can create that row. Each operation
 * then opens a new connection through GetConnection, gives it to a typed table adapter, and works
 * on DbInfo (the license record) or ActivationLog (one row per activated node).
 * ActivateFloatingLicense runs CheckDbInfo, then ValidateLicense on the cached key, then updates
 * or adds a node row, and frees expired nodes once every seat is taken. Offline state is kept both
 * in the base class and in the node's ActivationLog row.
 */
#pragma warning disable CS8618
#pragma warning disable CS8621
#pragma warning disable CS8625
#pragma warning disable CS8629
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using ZallaTra;
namespace QlmLicenseLib
{
  [ProgId("Bratelor.QlmFloatingLicenseMgrDb")]
  [Guid("41EF0AA7-C05A-4CCB-9C38-FBC2430755B5")]
  [ComVisible(true)]
  [ToolboxItem(false)]
  public class QlmFloatingLicenseMgrDb : QlmFloatingBase
  {
    private const string ClassName = "QlmFloatingLicenseMgrDb";
    private string reservedText = string.Empty;
    /// <summary>
    /// Password for the database connection, kept as a SecureString and turned back into plain text
    /// only inside GetConnection. It starts as an empty SecureString, so a connection can be built
    /// before any password is set. InitializeDb replaces it from its own dbPassword argument.
    /// </summary>
    private System.Security.SecureString? dbPasswordSecure = new System.Security.SecureString();
    
    [SupportedOSPlatform("windows")]
    public QlmFloatingLicenseMgrDb()
    {
      computerName = InstanceHolder191.GetComputerName();
      
      {
        _nodeName = InstanceHolder191.GetComputerName();

        // This default constructor builds its own license object and lets a database registered
        // for an older version be accepted, using this assembly's major and minor version. No
        // database path is set here, so InitializeDb must be called before any method that opens a
        // connection.
        licenseValidator = new QlmFloatingLicenseValidator(new QlmLicense(true, false), QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, GetMajorVersion(), GetMinorVersion());

        RefreshNodeState();
      }
      
    }


    public QlmFloatingLicenseMgrDb(QlmLicense license, string nodeName)
    {
      // Takes the caller's license without the version-handling options the other constructors
      // use. No path or provider is set, so InitializeDb is still needed before database calls.
      licenseValidator = new QlmFloatingLicenseValidator(license, false);
      
      {
        _nodeName = nodeName;
        computerName = InstanceHolder191.GetComputerName();
        RefreshNodeState();
      }
      
    }
    
    
    [SupportedOSPlatform("windows")]
    public QlmFloatingLicenseMgrDb(string nodeName, QlmLicense license)
    {
      // Same as the other license-plus-node constructor, but it builds the validator with
      // AllowOlderVersion and this assembly's version numbers.
      licenseValidator = new QlmFloatingLicenseValidator(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, GetMajorVersion(), GetMinorVersion());
      
      {
        computerName = InstanceHolder191.GetComputerName();
        _nodeName = nodeName;
        RefreshNodeState();
      }
      
    }
    
    
    [SupportedOSPlatform("windows")]
    public QlmFloatingLicenseMgrDb (string settingsFile, string nodeName)
    {
      var l = new QlmLicense (true);
      // The license is filled from the settings file, after Holder125.CleanUpPath has processed
      // the path. The FloatingDbPassword it loads is the only source of the stored password in
      // this constructor.
      l.LoadSettings(Holder125.CleanUpPath(settingsFile));

      if(!StringChecks.IsNullOrEmpty(l.FloatingDbPassword))
      {
        try
        {
          // A failed conversion is ignored and the empty default SecureString is kept. The
          // password is only stored here: this constructor never calls InitializeDb, so a later
          // InitializeDb call overwrites it with its own argument.
          dbPasswordSecure = ToSecurePassword(l.FloatingDbPassword);
        }
        catch{}
      }

      licenseValidator = new QlmFloatingLicenseValidator(l, false);
      
      {
        _nodeName = nodeName;
        RefreshNodeState();
      }
      
    }

    
    [SupportedOSPlatform("windows")]
    public QlmFloatingLicenseMgrDb (string dbPath, string dbPassword, string dbProvider, string settingsFile, string nodeName)
    {
      var l = new QlmLicense (true);
      l.LoadSettings(Holder125.CleanUpPath(settingsFile));
      
      if(!StringChecks.IsNullOrEmpty(l.FloatingDbPassword))
      {
        // A password in the settings file takes priority over the dbPassword argument. For
        // example, passing "abc" while the settings hold "xyz" opens the database with "xyz".
        dbPassword = l.FloatingDbPassword;
      }

      licenseValidator = new QlmFloatingLicenseValidator(l, false);
      
      {
        DbProvider = dbProvider;

        _nodeName = nodeName;
        
        // The database is set up only when Holder168.IsWindowsAuthentication() returns true.
        // Otherwise dbPath stays unset, and every later database method that runs the same check
        // returns early. Errors from InitializeDb are dropped here: its out values and its result
        // are not read.
        if(Holder168.IsWindowsAuthentication())
        {
          InitializeDb(dbPath, dbPassword, false, out var li, out var em);
        }

        RefreshNodeState();
      }
      
    }

    
    [SupportedOSPlatform("windows")]
    public QlmFloatingLicenseMgrDb(string dbPath, string dbPassword, string dbProvider, QlmLicense license, string nodeName)
    {
      licenseValidator = new QlmFloatingLicenseValidator(license, false);
      
      {
        _nodeName = nodeName;
        
        DbProvider = dbProvider;

        // Unlike the settings-file constructor, this one calls InitializeDb with no Holder168
        // check. The out values and the return value are not read, so a failed set-up only shows
        // up on later calls.
        InitializeDb(dbPath, dbPassword, false, out var ll, out var em);

        RefreshNodeState();
      }
      
    }
    

    /// <summary>
    /// Re-reads the machine name into computerName and calls VerifyOnWebService on the validator's
    /// license with an empty argument. Every constructor runs it last, after the validator has been
    /// created, because it goes through licenseValidator.
    /// </summary>
    private void RefreshNodeState()
    {
      computerName = InstanceHolder191.GetComputerName();
      licenseValidator.QlmLicense.VerifyOnWebService(string.Empty);
    }
    
    /// <summary>
    /// Copies the password into a new SecureString one character at a time, then makes it read-only
    /// so it cannot be changed later. A null password throws ArgumentNullException, and an empty
    /// one gives an empty read-only SecureString.
    /// </summary>
    private System.Security.SecureString ToSecurePassword(string password)
    {
      if(password == null)
        throw new ArgumentNullException(StringTable.GetResourceString(17148));
      
      var passwordStr = password;
      var currentPasswordChar = 0;
      var secString = new System.Security.SecureString();
      
      while(currentPasswordChar < passwordStr.Length)
      {
        var @char = passwordStr[currentPasswordChar];
        secString.AppendChar(@char);
        currentPasswordChar++;
      }

      secString.MakeReadOnly();

      return secString;
    }
    

    /// <summary>
    /// Gets or sets the node name.
    /// </summary>      
    public override string NodeName
    {
      get
      {
        return _nodeName;
      }
      set
      {
        _nodeName=value;
      }
    }
    
    
    /// <summary>
    /// Gets the floating licence configured node name.
    /// </summary>
    /// <returns></returns>
    public override string GetFloatingNodeName()
    {
      return _nodeName;
    }
    
    /// <summary>
    /// Sets the floating licence configured node name.
    /// </summary>
    /// <param name="nn">The node name</param>
    public override void SetFloatingNodeName(string nn)
    {
      _nodeName = nn;
    }

    public override IQlmLicense QlmLicenseObject
    {
      set
      {
        // The value is cast to the concrete QlmLicense type, so any other IQlmLicense
        // implementation throws InvalidCastException. Only the license inside the current
        // validator is replaced; the validator's version settings are kept.
        licenseValidator.QlmLicense = (QlmLicense)value;
      }
    }

    /// <summary>
    /// Set the license seetings. This call us used when no information about the license's configuration if present in the activation key.
    /// For example, if a floating license is obtained used SetActivationKey, the configuration must be provided by calling this method.
    /// </summary>
    public override string SettingsFile
    {
      set
      {
        // Builds a new license from the given settings file and replaces the whole validator with
        // a new one made from it. Version handling set by an earlier constructor is therefore
        // dropped in favour of that constructor's defaults.
        var license = new QlmLicense(true);
        license.LoadSettings(Holder125.CleanUpPath(value));
        
        licenseValidator = new QlmFloatingLicenseValidator(license);
            
        return;
      }
    }
    
    /// <summary>
    /// Gets the database type
    /// </summary>
    /// <returns>FloatingDbType</returns>
    public override FloatingDbType DbType
    {
      get
      {
        // The provider name is upper-cased and compared with a single resource value. A match
        // reports the file-database type; any other provider, including an empty one, reports
        // DbSql.
        return (InstanceHolder118.StringCompare(InstanceHolder117.ToUpper(DbProvider), StringTable.GetResourceString(17041)) ?
                FloatingDbType.DbMsAccess :
                FloatingDbType.DbSql);
      }
    }


    /// <summary>
    /// Gets teh database activation key.
    /// </summary>
    /// <returns></returns>
    public override string GetActivationKey()
    {
      // An empty string means either that the Holder168 check failed, that the DbInfo table has no
      // rows, or that the read threw. The caller cannot tell these cases apart.
      if (!Holder168.IsWindowsAuthentication())
        return string.Empty;
      
      if (GetDbData(out var pt, out var dec, out var key, out var ck, out var cid, out var em) == true)
        return key;
      
      return string.Empty;
    }

    /// <summary>
    /// Initialize the database.
    /// </summary>
    /// <param name="dbPath">Path of the Ms Access database file or the name of the database on the SQL Server</param>
    /// <param name="dbPassword">Password of the Ms Access database file</param>
    /// <param name="registerDb">If the database should be registered after it has been initialized.</param>
    /// <param name="licenseRegistered">Indicates if the license has been registered</param>
    /// <param name="errorMessage">The error message</param>
    [SupportedOSPlatform("windows")]
    public override bool InitializeDb(string dbPath, string dbPassword, bool registerDb, out bool licenseRegistered, out string errorMessage)
    {
      // The result stays false on every early return and on any exception. Only the registration
      // step, or the branch that skips registration, can set it to true.
      bool ret = false;
      
      {
        {
          errorMessage = string.Empty;

          licenseRegistered = false;

          if (StringChecks.IsNullOrEmpty(dbPath))
            return false;
          
          try
          {
            var cleanPath = Holder125.CleanUpPath(dbPath);

            // File databases are checked before any connection is made: a missing file, or a file
            // with the ReadOnly attribute, throws ArgumentException. The catch below turns that
            // into errorMessage and a false result.
            if(IsFileDatabase(cleanPath))
            {
              if(!InstanceHolder148.FileExists(cleanPath))
                throw new ArgumentException(MessageFormatter.FormatSingle(Resources.LocalizedString31, cleanPath));
              
              if((File.GetAttributes(cleanPath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                throw new ArgumentException(MessageFormatter.FormatSingle(Resources.LocalizedString45, cleanPath));
            }

            // The cleaned path and the password are stored before DetectDbProvider runs, because
            // its test connection goes through GetConnection, which reads both fields.
            this.dbPath = cleanPath;

            dbPasswordSecure = IsLangResource.StringToSecureString(dbPassword);

            // The detection result is not checked. If no provider passes its test, DbProvider is
            // still left with the last provider tried and the steps below go on with it.
            DetectDbProvider(cleanPath);
            
          {
            // GetDbDataEx1 returns true only when DbInfo has at least one row. The key, computer
            // key, computer ID and versions are copied into this instance only when a non-empty
            // key is stored, so an existing but blank record leaves licenseRegistered false.
            if(GetDbDataEx1(out var pathInDb, out var decryptedPathInDb, out var key, out var ck, out var cid, out var avd, out var miv, out _) == true)
            {
              licenseRegistered = !StringChecks.IsNullOrEmpty(key);

              if(licenseRegistered)
              {
                activationKey = key;
                computerKey = ck;
                computerID = cid;
                majorVersion = avd;
                minorVersion = miv;
                licenseValidator.MajorVersion = majorVersion;
                licenseValidator.MinorVersion = minorVersion;
              }
            }
            else
            {
              // An unreadable or empty DbInfo table is accepted only when the caller asked to
              // register the database. In that case the row is created below.
              if(!registerDb)
                throw new ArgumentException(StringFormatter.FormatTemplate(Resources.LocalizedString41, dbPath, DbProvider));
            }
          }
            
            // The schema update runs on every successful open, whether or not registration
            // follows. Its return value is ignored, so a missing column does not fail
            // initialization.
            UpdateDbSchema();

            if(registerDb == true)
            {
              var dt = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();
              dt.Connection = GetConnection();
          
              // With no DbInfo row, a new record is written with an empty key, computer key and
              // ID, the current path and this assembly's version. With a row already present only
              // the stored path is replaced, so an already registered key survives
              // re-registration.
              if(dt.GetNumberOfRecords() == 0)
              {
                ret = dt.DbRegisterLicense(0, StringTable.GetResourceString(16474),
                                           DateTime.UtcNow, string.Empty,
                                           string.Empty, string.Empty,
                                           this.dbPath, GetMajorVersion(),
                                           GetMinorVersion()) > 0;
              }
              else
                ret = dt.DbUpdateDbPath(this.dbPath) > 0;
            }
            else
              ret = true;

            // StoreFloatingLicenseLocation, a base-class method, runs only after a successful
            // initialization.
            if(ret == true)          
              StoreFloatingLicenseLocation();
          }
          catch(Exception ex)
          {
            QlmLicense.LogEvent(EventLogEntryType.Error, EventIds.FloatingInitDbError, StringTable.GetResourceString(16436), ExceptionFormatter.GetExceptionText(ex));
            errorMessage = ExceptionFormatter.GetExceptionText(ex);
          }
        }

        return ret;
      }
    }
    
    
    /// <summary>
    /// Register the license in the floating database for a permanent activation.
    /// </summary>
    /// <param name="activationKey">The activation key for this floating node.</param>
    /// <param name="computerKey">The ComputerKey used to run the lock checks.</param>
    /// <param name="computerID">The ComputerID used to run the lock checks.</param>    
    [SupportedOSPlatform("windows")]
    public override bool RegisterLicense(string activationKey, string computerKey, string computerID)
    {
      // Writes the key material to the single DbInfo record: it inserts the record when the table
      // is empty, or otherwise updates the existing row. Every string goes through
      // KeyNormalizer.ToNoNullValue first, and the versions come from this assembly. The result is
      // true when the adapter reports at least one affected row.
      var dt = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();
      dt.Connection = GetConnection();
      
      var adt = dt.GetData();
      var ar = 0;
      
      if(adt.Any() == false)
      {
        ar = dt.DbRegisterLicense(0, StringTable.GetResourceString(18236), DateTime.UtcNow,
                                  KeyNormalizer.ToNoNullValue(activationKey), 
                                  KeyNormalizer.ToNoNullValue(computerKey),
                                  KeyNormalizer.ToNoNullValue(computerID), KeyNormalizer.ToNoNullValue(dbPath), GetMajorVersion(), GetMinorVersion());
      }
      else
      {
        ar = dt.DbUpdateLicense(KeyNormalizer.ToNoNullValue(activationKey), 
                                KeyNormalizer.ToNoNullValue(computerKey),
                                KeyNormalizer.ToNoNullValue(computerID), GetMajorVersion(), GetMinorVersion());
      }
      
      return ar > 0;
    }

    /// <summary>
    /// Unregister the license from the floating database. 
    /// </summary>    
    [SupportedOSPlatform("windows")]
    public override bool UnregisterLicense()
    {
      // Clears the registration by writing empty key, computer key and computer ID values and -1
      // versions. An empty table gets a blank record inserted instead. After a successful update
      // the stored path is also cleared, so CheckDbInfo reports an empty path until the database
      // is initialized and registered again.
      var dt = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();
      dt.Connection = GetConnection();
      
      var adt = dt.GetData();
      var ar = 0;
      
      if(adt.Any() == false)
      {
        ar = dt.DbRegisterLicense(0, StringTable.GetResourceString(18210), DateTime.UtcNow,
                                  string.Empty, 
                                  string.Empty,
                                  string.Empty, string.Empty, -1, -1);
      }
      else
      {
        ar = dt.DbUpdateLicense(string.Empty, 
                                string.Empty,
                                string.Empty, -1, -1);
        
        if(ar > 0)
          dt.DbUpdateDbPath(string.Empty);
      }
      
      return ar > 0;
    }

    
    /// <summary>
    /// Activate a floating node.
    /// </summary>
    /// <param name="nodeName">The new node name.</param>
    /// <param name="message">The system message.</param>
    /// <returns>The result. Possible return values: Activated, FailedToActivate, NoMoreLicenses, DbNotFound, InvalidLicense, AlreadyActivated.</returns>    
    public override QlmActivationStatus ActivateFloatingLicense(string nodeName, out string message)
    {
      qlmFloatingDataSet.ActivationLogDataTable adt;
      qlmFloatingDataSet.ActivationLogRow arow = default;
      var ret = QlmActivationStatus.NoMoreLicenses;
      var currentDate = DateTime.UtcNow;

      message = string.Empty;

      if (Holder168.IsWindowsAuthentication() == false)
        return QlmActivationStatus.DbNotFound;

      // CheckDbInfo must run before ValidateLicense, because it is what loads activationKey,
      // computerKey and computerID from DbInfo into this instance.
      if(CheckDbInfo(out message) == false)
        return QlmActivationStatus.DbNotFound;

      {
        if(ValidateLicense(out var totalnum, out var num, out message) == false)
          return QlmActivationStatus.InvalidLicense;
        
        var adp = CreateActivationLogAdapter();
        
        {
          adt = adp.DbGetActivationByNodeName(nodeName);
            
            if(adt.Count > 0)
            {
              arow = (qlmFloatingDataSet.ActivationLogRow)adt[0];
              
              if(arow != null)
              {
                // A node that already has a row counts as activated again and uses no extra seat.
                // If it is offline and its offline time has run out, base offline mode is cleared
                // and its row is reset to online. If it is offline and still within its time, the
                // row is left as it is. An online node only has its status date refreshed to now.
                var ainf = ToNodeInfo(arow);
              
                if(ainf.Offline == true)
                {
                  if(HasOfflineExpired(ainf.OfflineStartDate,
                                       ainf.OfflineDuration,
                                       out var _, out var em) == true)
                  {
                    var errorMessage = string.Empty;
                    base.SetOfflineModeEx(false, -1, out errorMessage);
                    adp.DbUpdateSatus(currentDate, false, DateTime.MinValue, -1,
                                      nodeName);
                  }
                }
                else
                {
                  adp.DbUpdateSatus(currentDate, false, DateTime.MinValue, -1,
                                    nodeName);
                }
              }
          
              ret = QlmActivationStatus.AlreadyActivated;
              message = MessageFormatter.FormatSingle(Resources.LocalizedString47, computerName);
            }
            else
            {
              var bz = 0;              
              
              // ReleaseExpiredNodes runs only when every seat is in use, and it returns the number
              // of freed rows, or -1 if none were found. For example, with 5 seats, 5 active and 2
              // expired, 5 - 2 = 3 < 5 and the node is activated. With none expired, 5 - (-1) = 6,
              // so NoMoreLicenses is returned.
              if(num >= totalnum)
              {
                bz = ReleaseExpiredNodes();
              }
              
              if((num - bz) < totalnum)
              {
                // Adds a new node row with the current time as both its activation date and its
                // status date, online, with no offline start date or duration. Any insert that
                // reports zero affected rows is treated as FailedToActivate.
                if(adp.DbActivateNetworkLicense(computerName,
                                                nodeName,
                                                currentDate,
                                                currentDate, 1,
                                                string.Empty, false, DateTime.MinValue) > 0)
                {
                  ret = QlmActivationStatus.Activated;
                }
                else
                {
                  ret = QlmActivationStatus.FailedToActivate;
                }
                
                if(ret != QlmActivationStatus.Activated)
                  message = MessageFormatter.FormatSingle(Resources.LocalizedString46, computerName);
              }
              else
              {
                message = MessageFormatter.FormatSingle(Resources.LocalizedString52, totalnum);

                ret = QlmActivationStatus.NoMoreLicenses;
              }
            }
        }        
      }
      
      return ret;
    }
    
    
    /// <summary>
    /// Release the license.
    /// </summary>
    /// <param name="nodeName"></param>
    /// <param name="message"></param>
    /// <returns>True on success, false otherwise.</returns>    
    public override bool ReleaseFloatingLicense(string nodeName, out string message)
    {
      var ret = false;
      var wasOffline = false;
      var sm = string.Empty;

      message = string.Empty;

      if(Holder168.IsWindowsAuthentication() == false)
        return false;

      // A node in offline mode must keep its seat, so a release is refused while IsOffline reports
      // true. That means offline mode has to be turned off first.
      if(IsOffline(out wasOffline, out sm) == true)
      {
        message = Resources.LocalizedString37;
        return false;
      }
      
      try
      {
        var adp = CreateActivationLogAdapter();
        
        // Success means at least one ActivationLog row for the node was released. A node with no
        // row gives false and the not-released message. Any exception is turned into the message
        // text, not thrown.
        ret = adp.DbReleaseNetworkLicense(nodeName) > 0;
        
        if(ret == true)
          message = MessageFormatter.FormatSingle(Resources.LocalizedString50, computerName);
        else
          message = MessageFormatter.FormatSingle(Resources.LocalizedString42, computerName);
      }
      catch(Exception ex)
      {
        message = StringFormatter.FormatTemplate(Resources.LocalizedString43, computerName, ExceptionFormatter.GetExceptionText(ex));
      }
      
      return ret;
    }
    
    
    /// <summary>
    /// Gets the node activation status.
    /// </summary>
    /// <param name="nodeName">The node to check.</param>
    /// <param name="message">The resulting status message.</param>
    /// <returns>
    /// AlreadyActivated if the node is activated, DbNotFound if the database cannot be used, NotActivated otherwise.
    /// </returns>
    public override QlmActivationStatus IsFloatingLicenseActivated(string nodeName, out string message)
    {
      var ret = QlmActivationStatus.NotActivated;
      message = string.Empty;
      
      if (Holder168.IsWindowsAuthentication() == false)
        return QlmActivationStatus.DbNotFound;

      if(CheckDbInfo(out message) == false)
        return QlmActivationStatus.DbNotFound;

      {
        var adp = CreateActivationLogAdapter();
        
        // Only checks whether a row exists for the node. Offline state and license validity are
        // not checked here, unlike ActivateFloatingLicense.
        var adt = adp.DbGetActivationByNodeName(nodeName);
        
        if(adt.Count > 0)
        {
          ret = QlmActivationStatus.AlreadyActivated;
          message = MessageFormatter.FormatSingle(Resources.LocalizedString47, nodeName);
        }
        else
        {
          message = MessageFormatter.FormatSingle(Resources.LocalizedString49, nodeName);
        }
      }
      
      return ret;
    }


    /// <summary>
    /// Returns every ActivationLog row as an XML fragment: an outer element with one child element
    /// per node, carrying the node name, activation date, offline flag, offline start date and
    /// offline duration as attributes. An empty table gives an empty string and no message. A
    /// failure sets message, logs an event and also returns an empty string.
    /// </summary>
    public override string GetActivatedLicenses(out string message)
    {
      var ret = string.Empty;
      message = string.Empty;
      
      if (Holder168.IsWindowsAuthentication() == false)
        return string.Empty;
      
      try
      {
        var adp = CreateActivationLogAdapter();
        
        if(adp != null)
        {
          var adt = adp.DbGetAllActivations();
  
          if(adt != null && adt.Count > 0)
          {
            var ax = new IsXmlArgument();
            
            ax.AddFullElement(StringTable.GetResourceString(18382));
            
            foreach(qlmFloatingDataSet.ActivationLogRow r in adt)
            {
              var dt = default(DateTime);
              
              ax.AddFullElement(StringTable.GetResourceString(26718));
              
              ax.AddAttribute(StringTable.GetResourceString(25417), KeyNormalizer.ToNoNullValue(ValueConverter.ToText(r[StringTable.GetResourceString(25522)])));
              
              // Dates are written with a fixed format string and the invariant culture, so the
              // output does not depend on the machine's regional settings.
              dt = (DateTime)r[StringTable.GetResourceString(31750)];
              ax.AddAttribute(StringTable.GetResourceString(31750), dt.ToString(StringTable.GetResourceString(31887),
                                                                                 CultureInfo.InvariantCulture));

              // When an offline column is null, a fixed placeholder is written, and
              // DateTime.MinValue is used for a null start date. That way every node element has
              // the same set of attributes.
              if(!r.IsOfflineNull() == true)
              {
                ax.AddAttribute(StringTable.GetResourceString(26713), ValueConverter.ToText(r[StringTable.GetResourceString(26713)]));
              }
              else
              {
                ax.AddAttribute(StringTable.GetResourceString(26713), StringTable.GetResourceString(26705));
              }              
              
              if(!r.IsOfflineStartDateNull() == true)
              {
                dt = (DateTime)r[StringTable.GetResourceString(26699)];
                ax.AddAttribute(StringTable.GetResourceString(26699), dt.ToString(StringTable.GetResourceString(31887),
                                                                                   CultureInfo.InvariantCulture));

              }
              else
              {
                ax.AddAttribute(StringTable.GetResourceString(26699), DateTime.MinValue.ToString(StringTable.GetResourceString(31887),
                                                                                                  CultureInfo.InvariantCulture));
              }

              if(r.IsOfflineDurationNull() == false)
              {
                var val = (int)r[StringTable.GetResourceString(26682)];
                ax.AddAttribute(StringTable.GetResourceString(26682), val.ToString());

              }
              else
              {
                ax.AddAttribute(StringTable.GetResourceString(26682), StringTable.GetResourceString(26800));
              }
              
              ax.EndFullElement();
            }
            
            ax.EndFullElement();
            
            ret = ax.GetStringFragment();
          }
        }
        else
        {
          message = StringFormatter.FormatTemplate(Resources.LocalizedString41, dbPath, DbProvider);
        }
      }
      catch(Exception ex)
      {
        message = ExceptionFormatter.GetExceptionText(ex);
          
        QlmLicense.LogEvent(EventLogEntryType.Information, EventIds.FloatingActivationsListError, StringTable.GetResourceString(102469), ExceptionFormatter.GetExceptionText(ex));
      }
      
      return ret;
    }
    

    /// <summary>
    /// Checks whether the extension of the database file specified by
    /// <paramref name="dbFile"/> is one of the supported database file extensions.
    /// </summary>
    /// 
    /// <param name="dbFile">
    /// The database file to check.
    /// </param>
    ///
    /// <returns>
    /// <see langword="true"/>, if the file has a supported extension, otherwise
    /// <see langword="false"/>.
    /// </returns>
    public override bool IsDbFileValid(string dbFile)
    {
      // The extension comparison ignores case, so upper-case and lower-case extensions are both
      // accepted. Only the file name is checked; the file does not have to exist.
      if (StringComparer3.Compare(Holder150.GetFileExtension(dbFile), StringTable.GetResourceString(104421), true) == 0
          || StringComparer3.Compare(Holder150.GetFileExtension(dbFile), StringTable.GetResourceString(104353), true) == 0)
      {
        return true;
      }
      
      return false;
    }

    /// <summary>
    /// Checks the offline state of the current node.
    /// </summary>
    /// <param name="wasOffline">True if the node is set to offline, false otherwise.</param>
    /// <param name="errorMessage">the error message.</param>
    /// <returns>True if the base check succeeds, or if the node is recorded as offline in the database
    /// and its offline duration has not expired. False otherwise.</returns>
    public override bool IsOffline(out bool wasOffline, out string errorMessage)
    {
      NodeInfo ninfo = default;
      bool valid = false;
      errorMessage = string.Empty;
      wasOffline = false;
      
      try
      {
        {
          // The base-class offline check wins. Only when it is false is the node's ActivationLog
          // row read, and then the node counts as offline only if the row is marked offline and
          // its duration has not yet run out. Any exception is swallowed and gives false.
          // wasOffline is set only by the base call.
          if (base.IsOffline(out wasOffline, out errorMessage) == true)
          {
            valid = true;
          }
          else
          {
            ninfo = GetCurrentNodeInfo();
          
            if(ninfo != null)
            {
              if(ninfo.Offline == true)
              {
                valid = !HasOfflineExpired(ninfo.OfflineStartDate, ninfo.OfflineDuration, out _, out errorMessage);
              }
            }
          }
        }
      }
      catch(Exception)
      {
      }

      return valid;
    }
    
    
    /// <summary>
    /// Set or disable the node to offline. 
    /// </summary>
    /// <param name="offline">If true, the node will be set to offline.</param>
    /// <param name="errorMessage">The error message to return in case of an error.</param>
    /// <returns>True on success ,false otherwise.</returns>
    public override bool SetOfflineMode(bool offline, out string errorMessage)
    {
      return SetOfflineModeEx(offline, licenseValidator.QlmLicense.FloatingLicenseMaxOfflineDuration, out errorMessage);
    }
    

    public override bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
    {
      bool ret = false;
      
      errorMessage = string.Empty;

      if (Holder168.IsWindowsAuthentication() == false)
        return false;

      try
      {
        // A requested duration is capped at the license's FloatingLicenseMaxOfflineDuration. For
        // example, with a maximum of 7 a request for 30 is stored as 7. Smaller values, zero and
        // negative values pass through unchanged.
        if(offlineDuration > licenseValidator.QlmLicense.FloatingLicenseMaxOfflineDuration)
          offlineDuration = licenseValidator.QlmLicense.FloatingLicenseMaxOfflineDuration;
        
        // The database row for _nodeName is updated only after the base-class change succeeds,
        // with the current UTC time as the offline start date. If the base change fails, the row
        // is not touched and false is returned.
        if(base.SetOfflineModeEx(offline, offlineDuration, out errorMessage) == true)
        {
          {
            var adp = CreateActivationLogAdapter();
            
            ret = adp.SetOfflineMode(offline, DateTime.UtcNow,
                                     offlineDuration, 
                                     _nodeName) > 0;
          }
        }
      }
      catch(Exception ex)
      {
        // Text from an exception is appended to any message the base call has already set, not
        // written in place of it.
        errorMessage += ExceptionFormatter.GetExceptionText(ex);
      }

      return ret;
    }


    [SupportedOSPlatform("windows")]
    public override bool GetUserData1(out string userData1, out string errorMsg)
    {
      userData1 = string.Empty;
      errorMsg = string.Empty;
      
      bool ret = false;
      
      try
      {
        var dt = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();
        dt.Connection = GetConnection();
        
        // Reads the single DbInfo record. The stored value is passed through EncryptUserData
        // before it is returned. If the row exists but its UserData1 is null, the result is false
        // and errorMsg stays empty; only a missing row sets an error message.
        var adt = dt.GetUserData1();
        
        if(adt != null && adt.Any() == true)
        {
          var dr = (qlmFloatingDataSet.DbInfoRow)adt[0];
          
          if(!dr.IsUserData1Null())
          {
            userData1 = EncryptUserData(dr.UserData1);
            ret = true;
          }
        }
        else
        {
          errorMsg = StringTable.GetResourceString(103967);
        }
      }
      catch(Exception ex)
      {
        errorMsg = ExceptionFormatter.GetExceptionText(ex);
      }
      
      return ret;
    }

    [SupportedOSPlatform("windows")]
    public override bool SetUserData1(string userData1, out string errorMsg)
    {
      errorMsg = string.Empty;
      
      bool ret = false;
      
      try
      {
        var dt = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();
        dt.Connection = GetConnection();
        
        // The caller's value is passed through DecryptUserData before it is stored, which mirrors
        // GetUserData1. The update also writes the current UTC time, and zero affected rows is
        // reported as a failure.
        if(dt.SetUserData1(DecryptUserData(userData1), DateTime.UtcNow) > 0)
        {
          ret = true;
        }
        
        if(ret == false)
        {
          errorMsg = StringTable.GetResourceString(104070);
        }
      }
      catch(Exception ex)
      {
        errorMsg = ExceptionFormatter.GetExceptionText(ex);
      }
      
      return ret;
    }

    public override bool GetUserData1PerNode(string nodeName, out string userData1, out string errorMsg)
    {
      userData1 = string.Empty;
      errorMsg = string.Empty;
      
      bool ret = false;
      
      try
      {
        var dt = new qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter();
        dt.Connection = GetConnection();
        
        // This is the per-node version of GetUserData1: it reads the node's ActivationLog row
        // instead of DbInfo and applies the same EncryptUserData step and the same null handling.
        var adt = dt.DbGetActivationByNodeName(nodeName);
        
        if(adt != null && adt.Count > 0)
        {
          var dr = (qlmFloatingDataSet.ActivationLogRow)adt[0];
          
          if(!dr.IsUserData1Null())
          {
            userData1 = EncryptUserData(dr.UserData1);
            ret = true;
          }
        }
        else
        {
          errorMsg = StringTable.GetResourceString(103811);
        }
      }
      catch(Exception ex)
      {
        errorMsg = ExceptionFormatter.GetExceptionText(ex);
      }
      
      return ret;
    }

    [SupportedOSPlatform("windows")]
    public override bool SetUserData1PerNode(string nodeName, string userData1, out string errorMsg)
    {
      errorMsg = string.Empty;
      
      bool ret = false;
      
      try
      {
        var dt = new qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter();
        dt.Connection = GetConnection();
        
        // Writes the per-node value after DecryptUserData. A node name with no ActivationLog row
        // affects no rows and gives the error message.
        if(dt.SetUserData1(DecryptUserData(userData1), nodeName) > 0)
        {
          ret = true;
        }
        
        if(ret == false)
        {
          errorMsg = StringTable.GetResourceString(103647);
        }
      }
      catch(Exception ex)
      {
        errorMsg = ExceptionFormatter.GetExceptionText(ex);
      }
      
      return ret;
    }    
    
    
    
    
    /// <summary>
    /// Creates the database connection
    /// </summary>
    [SupportedOSPlatform("windows")]
    private OleDbConnection GetConnection()
    {
      // Creates a new, unopened connection on each call, so every adapter made in this class has
      // its own connection. The provider decides which of two connection-string templates is used.
      // Both templates are filled with the provider, dbPath and the plain-text password, and each
      // call writes an information event naming the provider and path.
      OleDbConnection oleDbConnection = ConnectionFactory.CreateConnection();
      
      if(InstanceHolder118.StringCompare(InstanceHolder117.ToUpper(DbProvider), StringTable.GetResourceString(106115)) == true)
      {
        ConnectionStringSetter.SetConnectionString(oleDbConnection,
                                                   ArgsFormatter.FormatWithArgs(StringTable.GetResourceString(105842),
                                                                                    DbProvider,
                                                                                    dbPath, IsLangResource.SecureStringToString(dbPasswordSecure)));
        QlmLicense.LogEvent(EventLogEntryType.Information, EventIds.FloatingSqlConnection, StringTable.GetResourceString(105745),
                            StringFormatter.FormatTemplate(StringTable.GetResourceString(105977), DbProvider, dbPath));
      }
      else
      {
        ConnectionStringSetter.SetConnectionString(oleDbConnection,
                                                   ArgsFormatter.FormatWithArgs(StringTable.GetResourceString(100093),
                                                                                    DbProvider,
                                                                                    dbPath, IsLangResource.SecureStringToString(dbPasswordSecure)));
        QlmLicense.LogEvent(EventLogEntryType.Information, EventIds.FloatingAccessConnection, StringTable.GetResourceString(105745),
                            StringFormatter.FormatTemplate(StringTable.GetResourceString(105977), DbProvider, dbPath));
      }
      
      return oleDbConnection;
    }
#region DbAccessTables
    /// <summary>
    /// Gets the Dbinfo values from the database
    /// </summary>
    /// <param name="_dbPathInDb">The db path in the database</param>
    /// <param name="_dbDecryptedPathInDb">The decryted path without any encoding</param>
    /// <param name="_activationKey">The activation key</param>
    /// <param name="_computerKey">The computer key</param>
    /// <param name="_computerID">The computer ID</param>
    /// <param name="_errorMessage">The error message</param>
    /// <returns>True on success, false otherwise</returns>    
    [SupportedOSPlatform("windows")]
    public override bool GetDbData(out string _dbPathInDb, out string _dbDecryptedPathInDb,
                                   out string _activationKey, out string _computerKey,
                                   out string _computerID, out string _errorMessage)
    {
      // Same as GetDbDataEx1, with the version numbers dropped.
      return GetDbDataEx1(out _dbPathInDb, out _dbDecryptedPathInDb, out _activationKey,
                          		out _computerKey, out _computerID, out var _, out var _, out _errorMessage);
    }
    
    
    [SupportedOSPlatform("windows")]
    public override bool GetDbDataEx1(out string _dbPathInDb, out string _dbDecryptedPathInDb,
                                     out string _activationKey, out string _computerKey,
                                     out string _computerID, out int _majorVersion,
                                     out int _minorVersion, out string _errorMessage)
    {
      qlmFloatingDataSet.DbInfoRow ddr = default;
      bool ret = false;

      {
        // Every out value gets a default first, so callers always receive empty strings and -1
        // versions when there is no row or the read fails.
        _dbDecryptedPathInDb = _dbPathInDb = _computerID = 
        _activationKey = _computerKey = string.Empty;
        _errorMessage = string.Empty;
        _majorVersion = _minorVersion = -1;

        try
        {
          var dt = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();

          dt.Connection = GetConnection();
          var adt = dt.GetData();
        
          // True means only that DbInfo has at least one row; the stored key can still be empty.
          // Only the first row is read, and null version columns leave -1. Both path outputs get
          // the same stored value, with no further decoding.
          if(adt.Count > 0)
          {
            ddr = (qlmFloatingDataSet.DbInfoRow)adt[0];
        
            if(ddr != null)
            {
              _activationKey = KeyNormalizer.ToNoNullValue(ValueConverter.ToText(ddr[StringTable.GetResourceString(99666)]));
              _computerID = KeyNormalizer.ToNoNullValue(ValueConverter.ToText(ddr[StringTable.GetResourceString(99630)]));

              if(ddr.IsMajorVersionNull() == false)
                _majorVersion = (int)ddr[StringTable.GetResourceString(101440)];

              if(ddr.IsMinorVersionNull() == false)
                _minorVersion = (int)ddr[StringTable.GetResourceString(101401)];

              _computerKey = KeyNormalizer.ToNoNullValue(ValueConverter.ToText(ddr[StringTable.GetResourceString(101352)]));
              _dbPathInDb = _dbDecryptedPathInDb = KeyNormalizer.ToNoNullValue(ValueConverter.ToText(ddr[StringTable.GetResourceString(101388)]));
            }
          
            ret = true;
          }
        }
        catch(Exception ex)
        {
          QlmLicense.LogEvent(EventLogEntryType.Error, EventIds.FloatingDbError, StringTable.GetResourceString(101578), ExceptionFormatter.GetExceptionText(ex));
          _errorMessage = ExceptionFormatter.GetExceptionText(ex);
        }

        return ret;
      }
    }
#endregion DbAccessTables
    
    
#region LicenseHooks
    /// <summary>
    /// Detects the database provider for the given database path
    /// </summary>
    private bool DetectDbProvider(string dbPath)
    {
      var ret = false;

      // The order of the checks matters: IsFileDatabase looks at the current DbProvider first, so
      // a provider set earlier can decide whether the path is treated as a file.
      if (Holder168.IsWindowsAuthentication() == false)
        return false;

      if(IsFileDatabase(dbPath))
      {
        // For file databases with one particular extension, a first provider is tried. If that
        // extension does not match, or the test connection fails, a second provider is set and
        // tested. Server databases get a third provider with no test, and this method returns
        // false for them.
        if(InstanceHolder269.StringCompare(InstanceHolder117.ToUpper(Holder150.GetFileExtension(dbPath)), StringTable.GetResourceString(112089)))
        {
          DbProvider = StringTable.GetResourceString(112060);
          
          if(TestDbProvider(DbProvider) == true)
            return true;
        }
        
        DbProvider = StringTable.GetResourceString(111700);
        
        if(TestDbProvider(DbProvider) == true)
          ret = true;
      }
      else
      {
        DbProvider = StringTable.GetResourceString(111653);
      }
      
      return ret;
    }
    
    
    /// <summary>
    /// Sees whether teh database provider is correct
    /// </summary>
    [SupportedOSPlatform("windows")]
    private bool TestDbProvider(string testProvider)
    {
      // The provider counts as usable unless reading DbInfo throws an exception whose HResult
      // equals this specific value. Any other error, such as a missing table or a locked file,
      // still returns true.
      bool ret = true;

      try
      {
        using(var dt = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter())
        {
          dt.Connection = GetConnection();
          dt.GetData();
        }
      }
      catch(Exception ex)
      {
        if(Holder179.GetHResult(ex) == -2146233079)
          ret = false;
      }
      
      return ret;
    }
    
    
    [SupportedOSPlatform("windows")]
    private bool CheckDbInfo(out string message)
    {
      var ret = false;
      message = string.Empty;
      
      try
      {
        var dt = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();
        dt.Connection = GetConnection();
        
        var adt = dt.GetData();
        
        var dr = default(qlmFloatingDataSet.DbInfoRow);
        
        if(adt.Count > 0)
        {
          dr = (qlmFloatingDataSet.DbInfoRow)adt[0];
        }
        else
        {
          message = StringTable.GetResourceString(115197);
          return false;
        }

        if(dr != null)
        {
          // Caches the key, computer key and computer ID from the first DbInfo row into this
          // instance. ValidateLicense depends on these values, and they are copied before the path
          // check, so they are set even when the check below fails.
          activationKey = KeyNormalizer.ToNoNullValue(ValueConverter.ToText(dr[StringTable.GetResourceString(113852)]));
          computerKey = KeyNormalizer.ToNoNullValue(ValueConverter.ToText(dr[StringTable.GetResourceString(109778)]));
          computerID = KeyNormalizer.ToNoNullValue(ValueConverter.ToText(dr[StringTable.GetResourceString(113808)]));
          
          var fp = KeyNormalizer.ToNoNullValue(ValueConverter.ToText(dr[StringTable.GetResourceString(107316)]));

          if(StringChecks.IsNullOrEmpty(fp))
          {
            message = StringTable.GetResourceString(119374);
            return false;
          }

          // The stored path must match the current dbPath, ignoring case. For a mismatch the
          // message ends with the stored path, so a database that was copied or moved to another
          // path is refused until it is registered again there.
          if(StringComparer3.Compare(fp, dbPath, true) == 0)
          {
            ret = true;
          }
          else
          {
            message = StringTable.GetResourceString(120902) + fp;
          }
        }
        else
        {
          message = StringTable.GetResourceString(115014);      
        }
      }
      catch(Exception ex)
      {
        message = ExceptionFormatter.GetExceptionText(ex);
      }
  
      return ret;
    }
    
    
    /// <summary>
    /// Copies the ActivationLog row into a NodeInfo, skipping null columns so they keep NodeInfo's
    /// defaults. A null row gives null. An exception part-way returns the partly filled object, not
    /// null.
    /// </summary>
    private NodeInfo? ToNodeInfo(qlmFloatingDataSet.ActivationLogRow? adr)
    {
      NodeInfo? ninfo = null;

      if(adr != null)
      {
        try
        {
          ninfo = new NodeInfo();
          
          ninfo.NodeName = adr.NodeName;
          
          if(!adr.IsActivationDateNull())
            ninfo.ActivationDate = adr.ActivationDate;
          
          if(!adr.IsComputerNameNull())
            ninfo.ComputerName = adr.ComputerName;
          
          if(!adr.IsOfflineNull())
            ninfo.Offline = adr.Offline;

          if(!adr.IsOfflineStartDateNull())
            ninfo.OfflineStartDate = adr.OfflineStartDate;

          if(!adr.IsOfflineDurationNull())
            ninfo.OfflineDuration = adr.OfflineDuration;
        }
        catch
        {
        }
      }
      
      return ninfo;
    }

    /// <summary>
    /// Looks up the row for this instance's _nodeName. It returns null when the Holder168 check
    /// fails, when there is no row, or when the lookup throws.
    /// </summary>
    private NodeInfo? GetCurrentNodeInfo()
    {
      qlmFloatingDataSet.ActivationLogRow? adr = default;
      NodeInfo ninfo = null;

      if (Holder168.IsWindowsAuthentication() == false)
        return null;
      
      try
      {
        var adp = CreateActivationLogAdapter();
        
        var adt = adp.DbGetActivationByNodeName(_nodeName);
        
        if(adt.Count > 0)
        {
          adr = (qlmFloatingDataSet.ActivationLogRow)adt[0];
        }

        if(adr != null)
        {
          ninfo = ToNodeInfo(adr);
        }
      }
      catch(Exception)
      {
      }
      
      return ninfo;
    }
    
    public override bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
    {
      var ret = false;
      
      errorMsg = string.Empty;
      totalNumLicenses = numActiveLicenses = 0;
      
      if(Holder168.IsWindowsAuthentication() == false)
      {
        errorMsg = Resources.LocalizedString51;
        return false;
      }
      
      // An empty activationKey means neither CheckDbInfo nor InitializeDb has loaded a registered
      // key, so validation stops here with the same message used for the failed Holder168 check.
      if(StringChecks.IsNullOrEmpty(activationKey))
      {
        errorMsg = Resources.LocalizedString51;
        return false;
      }
      
      var upDate = false;
      
      if(licenseValidator.ValidateLicense(activationKey, computerKey, computerID, ref upDate, ref errorMsg) == true)
      {
        // The total seat count comes from the validated license, and the active count comes from
        // the ActivationLog row count. Both stay 0 when validation fails.
        totalNumLicenses = licenseValidator.QlmLicense.NumberOfLicenses;
        var adp = CreateActivationLogAdapter();
        
        numActiveLicenses = (int)adp.DbGetActivationCount();
        
        ret = true;
      }
      
      return ret;
    }
    
#endregion
    
#region FloatingDatabaseHooks
    /// <summary>
    /// Every ActivationLog operation in this class goes through this method, so each one gets an
    /// adapter with a new connection built from the current path, provider and password.
    /// </summary>
    [SupportedOSPlatform("windows")]
    private qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter CreateActivationLogAdapter()
    {
      var dt = new qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter();
      dt.Connection = GetConnection();
      return dt;
    }
#endregion
    
#region QueryMethods
    /// <summary>
    /// Determines whether the database is file based
    /// </summary>
    /// <param name="dbPath">Dbfile to check</param>
    /// <returns>True if the database is file based, false otherwise</returns>
    private bool IsFileDatabase(string dbPath)
    {
      // A provider equal to a given resource value marks the database as file based with no check
      // of the path. Otherwise the path must exist and have one of two extensions. With an empty
      // path, only the provider decides.
      bool ret = InstanceHolder118.StringCompare(InstanceHolder117.ToUpper(DbProvider), StringTable.GetResourceString(115078));
      
      if(!ret)
      {
        if(!StringChecks.IsNullOrEmpty(dbPath))
        {
          if(InstanceHolder148.FileExists(dbPath))
          {
            var ext = InstanceHolder117.ToUpper(Holder150.GetFileExtension(dbPath));
            
            if(StringEquality.AreEqual(ext, StringTable.GetResourceString(116535)) ||
               StringEquality.AreEqual(ext, StringTable.GetResourceString(116530)))
            {
              ret = true;
            }
          }
        }
      }
      
      return ret;
    }
    
    private bool IsSqlServerProvider()
    {
      return InstanceHolder118.StringCompare(InstanceHolder117.ToUpper(DbProvider), StringTable.GetResourceString(116513));
    }
    
    [SupportedOSPlatform("windows")]
    private bool UpdateDbSchema()
    {
      bool ret = true;
      System.Data.Common.DbConnection? oleCon = null;
      
      try
      {
        // A separate DbConnection is built from the connection string of a GetConnection result,
        // opened, and closed in the finally block. The table adapters are not involved in this
        // step.
        oleCon = ZallaTraFactory.CreateConnection(InstanceHolder080.GetConnectionString2(GetConnection()));
        
        if(oleCon != null)
          InstanceHolder156.OpenDatabase(oleCon);  
        
        // An empty path is passed, so the SQL dialect chosen for the schema changes depends only
        // on the current DbProvider.
        if(IsFileDatabase(string.Empty) == true)
        {
          ZallaTraFactory.InitializeSyntax(StringTable.GetResourceString(116498));
        }
        else
        {
          ZallaTraFactory.InitializeSyntax(StringTable.GetResourceString(116705));
        }
        
        string errMsg = string.Empty;
        
        {
          // Each column is checked in turn. Using &= means that a failure on one column still lets
          // the following ones run, while the overall result becomes false. errMsg only keeps the
          // message from the last column.
          ret &= EnsureColumn(StringTable.GetResourceString(116436), 
                              StringTable.GetResourceString(116394),
                              StringTable.GetResourceString(116377), StringTable.GetResourceString(115852),
                              true, oleCon, out errMsg);

          ret &= EnsureColumn(StringTable.GetResourceString(116436), 
                              StringTable.GetResourceString(117355),
                              StringTable.GetResourceString(117297), string.Empty,
                              true, oleCon, out errMsg);

          ret &= EnsureColumn(StringTable.GetResourceString(116436), 
                              StringTable.GetResourceString(116415),
                              StringTable.GetResourceString(116399), string.Empty,
                              true, oleCon, out errMsg);
                            
          ret &= EnsureColumn(StringTable.GetResourceString(116676), 
                              StringTable.GetResourceString(116449),
                              StringTable.GetResourceString(116453), string.Empty,
                              true, oleCon, out errMsg);

          ret &= EnsureColumn(StringTable.GetResourceString(116676), 
                              StringTable.GetResourceString(116667),
                              StringTable.GetResourceString(116453), string.Empty,
                              true, oleCon, out errMsg);
        }
      }
      catch(Exception ex)
      {
        QlmLicense.LogEvent(EventLogEntryType.Error, EventIds.FloatingDbError, StringTable.GetResourceString(117402), ExceptionFormatter.GetExceptionText(ex));
        ret = false;
      }
      finally
      {
        if(oleCon != null)
          ConnectionCloser.CloseConnection(oleCon);
      }
      return ret;
    }
    
    /// <summary>
    /// Adds the column with the given type, default value and nullability only when it is not
    /// already there. The result is true both when the column already exists and when it was added,
    /// and message describes which case happened.
    /// </summary>
    private bool EnsureColumn(string table, string fieldName,
                             string dataType, string defaultValue,
                             bool allowNull, System.Data.Common.DbConnection qlmConn, out string message)
    {
      var ret = false;
      message = string.Empty;
      
      if (!IsDbUtils.ColumnExists(qlmConn, table, fieldName, ref message))
      {
        ret = ZallaTraFactory.AddColumn(qlmConn, 
                                     table, fieldName,
                                     dataType,
                                     defaultValue, string.Empty,
                                     allowNull, out message);
        
        if(ret == true)
        {
          message = StringFormatter.FormatTemplate(StringTable.GetResourceString(117070), table, fieldName);
        }
      }
      else
      {
        message = StringFormatter.FormatTemplate(StringTable.GetResourceString(117907), table, fieldName);
        ret = true;
      }

      return ret;
    }

    /// <summary>
    /// Removes older inactive nodes according to the RemoveNodeTimeout and nodes whose offline duration has expired. 
    /// </summary>
    /// <returns>Number of removed nodes, -1 if none were found, 0 if the database cannot be used.</returns>
    private int ReleaseExpiredNodes()
    {
      qlmFloatingDataSet.ActivationLogDataTable? adt = default;
      System.TimeSpan ts = default;
      DateTime dt = default;
      var ret = -1;
      bool found;
      
      if (Holder168.IsWindowsAuthentication() == false)
        return 0;

      // Automatic registration is switched off while nodes are released, and the previous value is
      // restored in finally even when a release throws.
      var enew = EnableAutomaticRegistration;
      
      EnableAutomaticRegistration = false; 
      
      try
      {
        var nodesToUnregister = new List<string> ();
        var adp = CreateActivationLogAdapter();

        {
          adt = adp.DbGetAllActivations();

          if(adt.Any () == true)
          {
            foreach(qlmFloatingDataSet.ActivationLogRow ar in adt)
            {
              dt = ar.ActivationDate;
              
              ts = DateTime.UtcNow.Subtract(dt);
              
              found = false;
              
              // A node is released when its activation date is more than RemoveNodeTimeout days
              // old; -1 turns this check off. For example, with a timeout of 30, a node activated
              // 30.5 days ago is released and one activated 29 days ago is kept.
              if (RemoveNodeTimeout != -1 && ts.TotalDays > RemoveNodeTimeout)
              {
                found = true;

              }

              if(found == false)
              {
                if(ar.Offline == true)
                {
                  ts = DateTime.UtcNow.Subtract(ar.OfflineStartDate);

                  // Otherwise an offline node is released once the number of whole days since its
                  // offline start reaches its duration. For example, with a 3-day duration, 3.5
                  // days gives Days = 3, which meets the limit and releases the node; 2.9 days
                  // gives 2 and keeps it.
                  if(ts.Days >= ar.OfflineDuration)
                  {
                    found = true;
                  }
                }
                
                if(found == true)
                  nodesToUnregister.Add(ar.NodeName);
              }
              else
              {
                nodesToUnregister.Add(ar.NodeName);
              }
            }
          }
        }

        if(nodesToUnregister.Count > 0)
        {
          // The count returned is the number of names collected, not the number of rows the
          // database reports as released. Exceptions are logged and then rethrown, so they reach
          // the caller of ActivateFloatingLicense.
          ret = nodesToUnregister.Count;
          ReleaseNodes(nodesToUnregister);
        }
      }
      catch(Exception ex)
      {
        QlmLicense.LogEvent(EventLogEntryType.Error, EventIds.FloatingUnregisterNodeError, StringTable.GetResourceString(127774), ExceptionFormatter.GetExceptionText(ex));
        throw;
      }
      finally
      {
        EnableAutomaticRegistration = enew;
      }
      return ret;
    }
    
    /// <summary>
    /// Releases the given nodes
    /// </summary>
    private bool ReleaseNodes(List<string> nodesToUnregister)
    {
      var ret = false;

      if (Holder168.IsWindowsAuthentication() == false)
        return false;

      try
      {
        var adp = CreateActivationLogAdapter();
        
        // Nodes are released one at a time through a single adapter. An exception on one name is
        // logged and rethrown, so the names after it are not released.
        foreach(string nn in nodesToUnregister)
        {
          adp.DbReleaseNetworkLicense(nn);          
        }
      }
      catch(Exception ex)
      {
        QlmLicense.LogEvent(EventLogEntryType.Error,
                            EventIds.FloatingReleaseNodesError, StringTable.GetResourceString(127735), ExceptionFormatter.GetExceptionText(ex));
        throw;
      }
      
      return ret;
    }
#endregion
  }
}
