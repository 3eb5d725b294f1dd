using System;
using System.Data;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.ComponentModel;

using System.Data.OleDb;
using System.Security;

using System.Runtime.Versioning;
namespace QlmLicenseLib
{
	/// <summary>
	/// The license manager class for floating node login control over a network
	/// </summary>
	[ProgId("Bratelor.QlmFloatingLicenseMgrDb")]
	[Guid("41EF0AA7-C05A-4CCB-9C38-FBC2430755B5")]
	[System.Runtime.InteropServices.ComVisible(true)]
    [ToolboxItem(false)]		
    public class QlmFloatingLicenseMgrDb : QlmFloatingBase
	{
		#region Private Data
		private	const string	mEventSource = "QlmFloatingLicenseMgrDb";
        private string dbRemoteAppServerUrl = String.Empty;
        private SecureString m_dbPasswordCached = new SecureString();
		#endregion Private Data

		#region Constructors and Destructor

		/// <summary>
		/// Default constructor. Use this constructor then sub-class initialization functions.
		/// For example:
		/// 
		/// QlmFloatingLicenseMgr floatingMgr = new QlmFloatingLicenseMgr;
		/// floatingMgr.SettingsFile = mySettingsFilePath;
		/// floatingMgr.DbPath = myDbFilePath;
		/// floatingMgr.LicenseObject = myLicenseObject;
		/// </summary>
		[SupportedOSPlatform("windows")]
		public QlmFloatingLicenseMgrDb()
		{
			computerName = Environment.MachineName;
			_nodeName = Environment.MachineName;
			// Older license versions are accepted, compared against MajorVersion and MinorVersion.
			licenseValidator = new QlmFloatingLicenseValidator( new QlmLicense( true, false ), QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, MajorVersion, MinorVersion ); 
			InitializeLogger();
		}

		/// <summary>
		/// This constuctor is useful for floating license mods and homegrown network license schemes.
		/// </summary>
		/// <param name="license">QlmLicense object (not IQlmLic!)</param>
		/// <param name="nodeName">The user friendly name symbolizing the client</param>
		public QlmFloatingLicenseMgrDb( QlmLicense license, string nodeName )
		{
			computerName = Environment.MachineName; //get physical name of computer we are running on
			_nodeName = nodeName; //set user friendly name
			this.licenseValidator = new QlmFloatingLicenseValidator( license, false );
			InitializeLogger();
		}


		/// <summary>
		/// Basic constructor
		/// </summary>
		/// <param name="nodeName">The user friendly name symbolizing the client</param>
		/// <param name="license">An instance of a QlmLicense object populated with all license data.</param>
		[SupportedOSPlatform("windows")]
		public QlmFloatingLicenseMgrDb( string nodeName, QlmLicense license )
		{
			computerName = Environment.MachineName; //get physical name of computer we are running on
			_nodeName = nodeName; //set user friendly name
			// Set the license validator too
			licenseValidator = new QlmFloatingLicenseValidator(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, MajorVersion, MinorVersion); 

			InitializeLogger(); //startup event log writer
		}

		/// <summary>
		/// Constructor that allocates a new QlmFloatingLicenseMgrDb object given
		/// a configuration settings file.
		/// </summary>
		/// <param name="settingsFile">Configuration settings file (.cfg) path</param>
		/// <param name="nodeName">
		/// The user-friendly name assigned to a local computer that
		/// requests a license key from the floating license server
		/// </param>
		[SupportedOSPlatform("windows")]
		public QlmFloatingLicenseMgrDb( string settingsFile, string nodeName )
		{
			// Load any required information from settings .cfg file
			QlmLicense lic = QlmLicense.CreateProxyForLocalLicense(true);
			lic.SettingsFile = Environment.ExpandEnvironmentVariables(settingsFile);

			// A password from the settings file is cached only when one is present. Conversion
			// errors leave the empty cached password in place.
			if (!String.IsNullOrEmpty(lic.DbPassword))
			{
				try
				{
					m_dbPasswordCached = StringToSecureString(lic.DbPassword);
				}
				catch { } // ignore exceptions
			}

			licenseValidator = new QlmFloatingLicenseValidator(lic, false);
			_nodeName = nodeName;
			InitializeLogger();
		}

		/// <summary>
		/// Constructor that allocates a new QlmFloatingLicenseMgrDb object given
		/// a database path, provider and settings file.
		/// </summary>
		/// <param name="dbPath">
		/// Path to user-selected .mdb Db floating license file (for testing only)
		/// </param>
		/// <param name="dbPassword">
		/// Database password. A password found in the settings file takes precedence.
		/// </param>
		/// <param name="dbProvider">DB provider</param>
		/// <param name="settingsFile">Configuration settings file (.cfg) path</param>
		/// <param name="nodeName">
		/// The user-friendly name assigned to a local computer that
		/// requests a license key from the floating license server
		/// </param>
		[SupportedOSPlatform("windows")]
		public QlmFloatingLicenseMgrDb( string dbPath, string dbPassword, string dbProvider,
			string settingsFile, string nodeName )
		{
			// Load any required information from settings .cfg file
			QlmLicense lic = QlmLicense.CreateProxyForLocalLicense(true);
			lic.SettingsFile = Environment.ExpandEnvironmentVariables(settingsFile);

			// The settings file password takes precedence over the dbPassword argument.
			if (!String.IsNullOrEmpty(lic.DbPassword))
				dbPassword = lic.DbPassword;

			licenseValidator = new QlmFloatingLicenseValidator(lic, false);
			DbProvider = dbProvider;
			_nodeName = nodeName;
			bool bRegister;
			string errorMessage;
			// InitializeDb runs only on Windows. Its result and error message are discarded, so a
			// failed initialization is not reported from here.
			if (OperatingSystem.IsWindows())
				InitializeDb(dbPath, dbPassword, false, out bRegister, out errorMessage);
			InitializeLogger();
		}

		/// <summary>
		/// Constructor that allocates a new QlmFloatingLicenseMgrDb object given
		/// a database path, provider and license object.
		/// </summary>
		/// <param name="dbPath">
		/// Path to user-selected .mdb Db floating license file (for testing only)
		/// </param>
		/// <param name="dbPassword">
		/// Database password (must be the same for all floating client users accessing the database
		/// file).
		/// </param>
		/// <param name="dbProvider">DB provider</param>
		/// <param name="license">QlmLicense object</param>
		/// <param name="nodeName">
		/// The user-friendly name assigned to a local computer that
		/// requests a license key from the floating license server
		/// </param>
		[SupportedOSPlatform("windows")]
		public QlmFloatingLicenseMgrDb( string dbPath, string dbPassword, string dbProvider, QlmLicense license, string nodeName )
		{
			bool bRegister;
			string errorMessage;

			licenseValidator = new QlmFloatingLicenseValidator(license, false);
			_nodeName = nodeName;
			DbProvider = dbProvider;

			// Initialization errors are not raised here. Call InitializeDb directly to get the
			// result and message.
			InitializeDb(dbPath, dbPassword, false, out bRegister, out errorMessage);
			InitializeLogger();
		}

		#endregion Constructors and Destructor

		//---------------------------------------------------------------
		// Private functions
		//---------------------------------------------------------------

		/// <summary>
		/// Converts a standard string into a securestring
		/// </summary>
		/// <param name="unsecureString"></param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException"></exception>
		private SecureString StringToSecureString(string unsecureString)
		{
			if (unsecureString == null)
				throw new ArgumentNullException("unsecureString");
			SecureString secure = new SecureString();
			int strLen = unsecureString.Length;
			for (int i = 0; i < strLen; ++i)
				secure.AppendChar(unsecureString[i]);
			// Read-only, so the returned secure string cannot be changed later.
			secure.MakeReadOnly();
			return secure;
		}

		#region Members overriden from QlmFloatingBase

		public override string NodeName
		{
			get	{ return _nodeName; }
			set { _nodeName = value; }
		}

		/// <summary>
		/// Get the user-friendly node name from the connected server.
		/// </summary>
		/// <returns>Returns a string symbolizing the user-friendly name</returns>
		public override string GetFloatingNodeName()
		{
			return _nodeName;
		}

		/// <summary>
		/// Set the user-friendly node name for the connected server.
		/// </summary>
		/// <param name="nn">The user-friendly node name</param>
		public override void SetFloatingNodeName(string nn)
		{
			_nodeName = nn;
		}

		/// <summary>
		/// Stores the license in the license validator.
		/// </summary>
		public override IQlmLicense QlmLicenseObject
		{
			set 
			{ 
				// The value must be a QlmLicense. Any other IQlmLic implementation throws an
				// InvalidCastException.
				licenseValidator.License = (QlmLicense)value;
			}
		}

		/// <summary>
		/// Set the configuration settings file path/name. This contains
		/// user specific settings. The settings file also stores which database
		/// the floating license manager is accessing.
		/// </summary>
		public override string SettingsFile
		{
			set
			{
				QlmLicense lic = QlmLicense.CreateProxyForLocalLicense(true);
				lic.SettingsFile = Environment.ExpandEnvironmentVariables(value);
				// Replacing the settings file creates a new validator, so the previous license
				// object and versions set on it are lost.
				licenseValidator = new QlmFloatingLicenseValidator(lic);
			}
		}

		/// <summary>
		/// Returns the current database type
		/// </summary>
		/// <returns>Returns FloatingDbType</returns>
		public override FloatingDbType DbType
		{
			get
			{
				// The provider name decides the type, ignoring case. Anything without "access"
				// counts as SQL.
				if ( DbProvider.ToLower().Contains( "access" ) )
					return FloatingDbType.DbMsAccess;
				
				return FloatingDbType.DbSql;
			}
		}

		/// <summary>
		/// Get the activation key
		/// </summary>
		/// <returns>Returns the activation key</returns>
		public override string GetActivationKey()
		{
			string dbPathInDb;
			string dbDecryptedPathInDb;
			string activationKey;
			string computerKey;
			string computerID;
			string errorMessage;

			if (!OperatingSystem.IsWindows())
				return "";

			if ( GetDbData(out dbPathInDb, out dbDecryptedPathInDb, out activationKey, 
				out computerKey, out computerID, out errorMessage ) == false )
				return "";

			// Returns an empty string on a failed read or when no key is stored, never null.
			return (activationKey != null) ? activationKey : "";
		}

		/// <summary>
		/// Initializes the floating license database
		/// </summary>
		/// <param name="dbPath">
		/// For SQL, this is the connection string
		/// For MS Access OleDb, this is the file path
		/// </param>
		/// <param name="dbPassword">
		/// The database password shared among client and server
		/// </param>
		/// <param name="registerDb">
		/// True to register database (only one floating client does this)
		/// False to just initialize database
		/// </param>
		/// <param name="licenseRegistered">
		/// Returns True if database initialized and license key is already registered
		/// </param>
		/// <param name="errorMessage">
		/// Condition that occurred during initialization. Empty string if none occurred.
		/// </param>
		/// <returns>Returns true is db successfully initialized, false if not</returns>
		[SupportedOSPlatform("windows")]
		public override bool InitializeDb( string dbPath, string dbPassword, bool registerDb,
			out bool licenseRegistered, out string errorMessage	)
		{
			bool bSucceeded = false;
			errorMessage = "";
			licenseRegistered = false;

			// Fields from the floating database
			string _activationKey;
			string _computerKey;
			string _computerID;
			int	_minorVersion;
			int _majorVersion;

			string _dbPathInDb;			
			string _dbDecryptedPathInDb;			
			string _errorMessage;

			// A null or empty path fails before anything is touched. licenseRegistered stays
			// false.
			if (String.IsNullOrEmpty(dbPath))
				return false;
			
			try
			{
				// Does the file database exist?
				string normalized_db_path = Environment.ExpandEnvironmentVariables(dbPath);
				// Missing or read-only database files are rejected up front. Connection-string
				// databases skip these file checks.
				bool bIsFileDatabase = IsFileDatabase(normalized_db_path);
				if ( bIsFileDatabase )
				{
					if (!File.Exists(normalized_db_path))
					{
						throw new Exception(string.Format(StringResourceManager.GetString("TheDatabaseFileDoesNotExist"), normalized_db_path));
					}
					// Is the file database readonly?
					var attrib = File.GetAttributes(normalized_db_path);
					if ((attrib & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
					{
						throw new Exception(string.Format(StringResourceManager.GetString("TheDatabaseFileIsReadOnly"), normalized_db_path));
					}
				}

				// Both the field and the DbPath property are set before reading the database,
				// because AccessConnect builds its connection from them.
				this.dbPath = normalized_db_path;
				// Replaces any password cached by a constructor with the one passed here.
				m_dbPasswordCached = QlmCommon.StringToSecureString(dbPassword);
				DbPath = normalized_db_path;

                // Retrieve database fields from the database
				bool bSuccess = GetDbDataEx1(out _dbPathInDb, out _dbDecryptedPathInDb, out _activationKey, out _computerKey, out _computerID, out _majorVersion, out _minorVersion, out _errorMessage);
				// An unreadable or empty DbInfo table is an error only when not registering.
				// Registration goes on and creates the row.
				if (!bSuccess)
				{
					if (registerDb == false)
					{
						throw new Exception(string.Format(StringResourceManager.GetString("ErrorInvalid7"), dbPath, DbProvider));
					}
				}
				else
				{
                    // The license and version fields are taken from the database only when a key
                    // is stored there, so an empty key leaves the current values unchanged.
                    licenseRegistered = (!String.IsNullOrEmpty(_activationKey));
					if (licenseRegistered == true)
					{
						activationKey = _activationKey;
						computerKey = _computerKey;
						computerID = _computerID;
						majorVersion = _majorVersion;
						minorVersion = _minorVersion;
						// Version checks follow the version recorded in the database, not the
						// version compiled into the caller.
						licenseValidator.MajorVersion = majorVersion;
						licenseValidator.MinorVersion = minorVersion;
					}
				}

				AccessConnect();

				if ( registerDb == true )
				{
                    var adapter = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();
                    adapter.Connection = AccessConnect();
					Int32? iLen = adapter.GetLength();
					// Insert a fresh row only when the length query returns a value and that value
					// is zero. A null result goes to the update branch, as does any non-zero
					// count.
					bool bRegisterDbFile = (iLen.GetValueOrDefault() == 0) & iLen.HasValue;
					if (bRegisterDbFile)
					{
                        // We know the database is not registered
                        int result = adapter.Insert(0, QlmLicenseLib.Constants.FloatingTableName, DateTime.Now, "", "", "", normalized_db_path, MajorVersion, MinorVersion);
						bSucceeded = (result > 0);
                    }
                    else
                    {
                        // In this case, there is one row, just an update
                        int result = adapter.UpdateDbPath(normalized_db_path); 
						bSucceeded = (result > 0);
                    }
				}
				else
				{
					// Plain initialization counts as success once the reads above have succeeded.
					bSucceeded = true;
				}

				// Runs on every node that initializes successfully, not only on the node that
				// registers.
				if ( bSucceeded )
				{
					// Runs on every network node.
					QlmDirectAccess.EncryptDbFile( this );
				}

			}
			catch ( Exception e )
			{
				// Failures are logged and returned through errorMessage rather than thrown.
				AppServices.WriteErrorLog(1, 5, StringResourceManager.GetString("EnGenericConnectionIssue"), e.Message);

				errorMessage = e.Message;
			}

			return bSucceeded;
		}

		/// <summary>
		/// Register the license key in the floating license database.
		/// </summary>
		/// <returns>Returns true if registered, false if not.</returns>
		[SupportedOSPlatform("windows")]
		public override bool RegisterLicense( string activationKey, string computerKey, string computerID )
		{
			var adapter = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();
			adapter.Connection = AccessConnect();
			qlmFloatingDataSet.DbInfoDataTable dbInfoDataTable = adapter.GetData();
			int iSuccess = 0;

			// With no DbInfo row yet, the license row is created with an empty table name, unlike
			// the row InitializeDb inserts.
			if ( dbInfoDataTable.Rows.Count == 0 )
			{
				// Create new license entry for this dbPath
				iSuccess = adapter.Insert(0, "", DateTime.Now, activationKey.Trim(), computerKey.Trim(), computerID.Trim(), dbPath.Trim(), MajorVersion, MinorVersion);
			}
			else
			{
				iSuccess = adapter.UpdateLicense(activationKey.Trim(), computerKey.Trim(), computerID.Trim(), MajorVersion, MinorVersion);
			}
		
			return ( iSuccess > 0 ? true : false );
		}

		/// <summary>
		/// Unregister a license key from this floating license node.
		/// </summary>
		/// <returns>Returns true/false for success or failure</returns>
		[SupportedOSPlatform("windows")]
		public override bool UnregisterLicense()
		{
            var adapter = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();
            adapter.Connection = AccessConnect();
            qlmFloatingDataSet.DbInfoDataTable dbInfoDataTable = adapter.GetData();
            int iSuccess = 0;

			if ( dbInfoDataTable.Rows.Count == 0 )
			{
				// Even with no row, a cleared row is written, so the table ends up with one entry
				// and an empty key.
				iSuccess = adapter.Insert(0, "", DateTime.Now, "", "", "", "", -1, -1);
			}
			else
			{
				// Clear license entry for this dbPath
				iSuccess = adapter.UpdateLicense("", "", "", -1, -1);
				// The path is cleared only after the key was cleared. After that,
				// SyncLicenseKeyIfMissing reports the database as not registered.
				if (iSuccess > 0)
					adapter.UpdateDbPath(String.Empty);
			}

			return ( iSuccess > 0 ? true : false );
		}

		/// <summary>
		/// Activate a floating license for the given node.
		/// </summary>
		/// <returns>Returns the activation status.</returns>
		public override QlmActivationStatus ActivateFloatingLicense( string nodeName, out string message )
		{
            QlmActivationStatus retVal = QlmActivationStatus.NoMoreLicenses;
			int totalLicenses;
			int activeLicenseCount;

			message = "";
			DateTime now = DateTime.Now;

			if (!OperatingSystem.IsWindows())
				return QlmActivationStatus.DbNotFound;

			// Synchronize the license key form to the database
            if (!SyncLicenseKeyIfMissing(out message))
            {
                return QlmActivationStatus.DbNotFound;
            }

            // Gives the purchased count from the license and the active count from the activation
            // log. Both feed the availability test below.
            bool bLicValidated = ValidateLicense(out totalLicenses, out activeLicenseCount, out message);
			if ( bLicValidated == false )
			{
                return QlmActivationStatus.InvalidLicense;
			} 

			// Verify a license is not currently activated at this same node name
			var adapter = ActivationLogConnect();
			// Node names are the key for activation rows. A name that is already present is
			// refreshed, never counted twice.
			qlmFloatingDataSet.ActivationLogDataTable nodes = adapter.GetActivationLogByNodeName(nodeName);
			if ( nodes.Count > 0 )
			{
				// Already activated at this node!
				var row = (qlmFloatingDataSet.ActivationLogRow)nodes.Rows[0];
				if (row != null)
				{
					NodeInfo nodeInfo = GetNodeInfo(row);
					int hours = 0;
					string errorText = "";
					string offlineMessage = "";
					// An offline node keeps its offline state until its period has expired. Only
					// then is it reset to online and its access time refreshed.
					if (nodeInfo.IsOffline)
					{
						// Bring the node back online once its offline period has expired
						if (IsOfflinePeriodExpired(nodeInfo.OfflineDate, nodeInfo.OfflineDuration, out hours, out errorText))
						{
							CanSetOfflineMode(false, -1, out offlineMessage);
							// Resets the offline flag, date and duration together, so the row
							// matches a newly activated node.
							adapter.UpdateNode(now, false, DateTime.MinValue, -1, nodeName);
						}
					}
					else
					{
						// An online node only gets its last-access time refreshed, which keeps it
						// from being freed by the check-in timeout.
						adapter.UpdateNode(now, false, DateTime.MinValue, -1, nodeName);
					}
				}

				// Reported as already activated whether or not the row was refreshed. No second
				// row is inserted for the same node name.
				retVal = QlmActivationStatus.AlreadyActivated;
		
				message = String.Format(StringResourceManager.GetString("NodenameIsCurrentlyActivated"), computerName);
			}
			else // Not currently activated at this node name
			{
				int removedNodes = 0;

				// Cleanup runs only when every license is taken, so stale nodes are not purged on
				// ordinary activations.
				if ( activeLicenseCount >= totalLicenses )
				{
					// Free nodes that stopped checking in or whose offline period has expired
					removedNodes = RemoveExpiredNodes();
				}

                // See if there are more licenses available for activation for this license key
                if ( activeLicenseCount - removedNodes < totalLicenses )
                {
                    // New nodes start online. A count of 1, no user data, offline false and
                    // OfflineDate DateTime.MinValue mark "no offline period".
                    int iResult = adapter.Insert(computerName, nodeName, now, now, 1, "", false, DateTime.MinValue);

					if ( iResult > 0 )
					{
						message = String.Format(StringResourceManager.GetString("YouHaveSuccessfullyActivatedThisProduct"), computerName);
						retVal = QlmActivationStatus.Activated;
					}
					else
					{
						retVal = QlmActivationStatus.FailedToActivate;
					}
				}
				else
				{
					message = String.Format(StringResourceManager.GetString("ThereAreNoLicensesAvailable"), totalLicenses);
					retVal = QlmActivationStatus.NoMoreLicenses;
				}
			}

			return retVal;
		}

		/// <summary>
		/// Release a node and allow other nodes to use this license for floating access.
		/// </summary>
		/// <param name="nodeName">The nodeName of the hardware to release</param>
		/// <param name="message">A message describing the outcome of this function call</param>
		/// <returns>True if successful, false if not, and message will inform why it is not</returns>
        public override bool ReleaseFloatingLicense(string nodeName, out string message)
        {
			bool released = false;
			message = "";

			if (!OperatingSystem.IsWindows())
				return false;

			bool fileExists;
			string dbFile;
			// Database files must not be read only
			if (IsDatabaseReadOnly(out fileExists, out dbFile))
			{
				message = StringResourceManager.GetString("TheLicenseIsReadOnlyYouMust");
				return false;
            }

			try
			{
				var adapter = ActivationLogConnect();
				// Deletes by node name. A name with no row gives 0 and a "not released" message,
				// not an exception.
				int iResult = adapter.DeleteNode(nodeName);
				released = (iResult > 0 ? true : false);
				if (released)
					message = string.Format(StringResourceManager.GetString("TheNodeWasReleased"), computerName);
				else
					message = string.Format(StringResourceManager.GetString("TheNodeWasNotReleased"), computerName);
			} 
			catch ( Exception e )
			{
				message = string.Format(StringResourceManager.GetString("TheNodeWasNotAbleToReleaseErrorStr"), computerName, e.Message);
			} 
			
			return released;
		}

		/// <summary>
		/// Check to see if the license key is activated at the given node. 
		/// </summary>
		/// <param name="nodeName"></param>
		/// <param name="message">Outputs a message as to what happened</param>
		/// <returns>Returns activation status</returns>
		public override QlmActivationStatus IsFloatingLicenseActivated( string nodeName, out string message)
        {
            QlmActivationStatus retVal = QlmActivationStatus.NotActivated;
			message = "";

			if (!OperatingSystem.IsWindows())
				return QlmActivationStatus.DbNotFound;

			// Synchronize the license key form to the database
			if (SyncLicenseKeyIfMissing(out message) == false) 
				return QlmActivationStatus.DbNotFound;

            // Reports only whether a row exists for the name. It does not check the offline period
            // or the timeout.
            int count = ActivationLogConnect().GetActivationLogByNodeName( nodeName ).Count;
			if ( count > 0)
            {
                retVal = QlmActivationStatus.AlreadyActivated;
				message = String.Format(StringResourceManager.GetString("NodenameIsCurrentlyActivated"), nodeName);
			}
			else
			{
				message = String.Format(StringResourceManager.GetString("NodenameIsNotActivated"), nodeName);
			}

			return retVal;
		}

		/// <summary>
		/// Retrieve the list of nodes that have a current active license session.
		/// </summary>
		/// <param name="message">Error message after this member function call</param>
		/// <returns>
		/// An XML string describing the activated nodes or an empty string
		/// in the case of an error, or if no nodes are activated.
		/// </returns>
		public override string GetActivatedLicenses(out string message)
		{
			string licenseList = "";

			message = "";

			if (!OperatingSystem.IsWindows())
				return "";

			try
			{
				var adapter = ActivationLogConnect();
				if (adapter != null)
				{
					qlmFloatingDataSet.ActivationLogDataTable dataTable = adapter.GetData();
					// No rows gives an empty string with no message, the same result as an error.
					// Check message to tell them apart.
					if (dataTable != null && dataTable.Rows.Count > 0)
					{
						IsXmlArgument xml = new IsXmlArgument();
						xml.WriteStartElement("Nodes");

						foreach (qlmFloatingDataSet.ActivationLogRow dataRow in dataTable.Rows)
						{
							xml.WriteStartElement("Node");
							xml.WriteElement("Name", Convert.ToString(dataRow["NodeName"]).Trim());

							DateTime lastAccessTime = (DateTime)dataRow["LastAccessTime"];
							// Dates use a fixed invariant format, so the XML reads the same under
							// any culture.
							xml.WriteElement("LastAccessTime", lastAccessTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));

							// Null columns are written as defaults (False, DateTime.MinValue, 0),
							// so every Node element has all fields.
							if (!dataRow.IsOfflineNull())
								xml.WriteElement("Offline", Convert.ToString(dataRow["Offline"]));
							else
								xml.WriteElement("Offline", "False");

							if (!dataRow.IsOfflineDateNull())
							{
								DateTime offlineDate = (DateTime)dataRow["OfflineDate"];
								xml.WriteElement("OfflineDate", offlineDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
							}
							else
							{
								// DateTime.MinValue formats as 0001-01-01 00:00:00.
								xml.WriteElement("OfflineDate", DateTime.MinValue.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
							}

							if (!dataRow.IsOfflineDurationNull())
							{
								int offlineDuration = (int)dataRow["OfflineDuration"];
								xml.WriteElement("OfflineDuration", offlineDuration.ToString());
							}
							else
							{
								xml.WriteElement("OfflineDuration", "0");
							}

							xml.WriteEndElement();
						}

						xml.WriteEndElement();
						licenseList = xml.ToXml();
					}
				}
				else
				{
					message = String.Format(StringResourceManager.GetString("ErrorInvalid7"), dbPath, DbProvider);
				}
			}
			catch (Exception e)
			{
				message = e.Message;
				AppServices.WriteErrorLog(4, 40, StringResourceManager.GetString("ErrorCannotLocateDatabase"), e.Message);
			}

			return licenseList;
		}

		/// <summary>
		/// Check that the database file has the extension of a floating license database.
		/// </summary>
		/// <returns>A boolean true if databse file is a floating license file, false if not</returns>
		public override bool IsDbFileValid( string dbFile )
		{
            bool isValid = false;
			string extension = Path.GetExtension(dbFile);

			// Only the extension is checked, ignoring case. The file is neither opened nor
			// required to exist.
			if ( ( String.Compare(extension, ".mdb", true) == 0 ) ||
				( String.Compare(extension, ".accdb", true) == 0 ) )
			{
				isValid = true;
			}

			return isValid;
		}

		/// <summary>
		/// Check connection to database to check for activation status
		/// </summary>
		/// <returns>Returns true when online or within an authorized offline period, false otherwise.</returns>
		public override bool IsOffline( out bool wasOffline, out string errorMessage )
		{
			bool isOnline = false;
			NodeInfo nodeInfo = null;
			int hours = 0;

			errorMessage = "";
			wasOffline = false;

			try
			{
				if (IsDatabaseOnline(out wasOffline, out errorMessage))
				{
					isOnline = true;
				}
				else
				{
					// We are currently offline. The node is valid only while its
					// authorized offline period has not expired.
					nodeInfo = GetCurrentNodeInfo();
					if (nodeInfo != null)
					{
						if (nodeInfo.IsOffline)
						{
							// While the database cannot be reached, this node counts as valid only
							// if it is marked offline and its period is still running. A node with
							// no activation row is not valid.
							isOnline = !IsOfflinePeriodExpired(nodeInfo.OfflineDate, nodeInfo.OfflineDuration, out hours, out errorMessage);
						}
					}	
				}
			}
			catch ( Exception )
			{}

			return isOnline;
		}

		/// <summary>
		/// Sets the floating server as authorized for offline access based upon license 
		/// tracking validation online or offline, and client machine's clock ticking properly. 
		/// This function does not need to be called often. It works best if called after the 
		/// subject has been determined offline or on. This function can be called on startup 
		/// and once an hour or two afterwards.
		/// </summary>
		/// <param name="offline">True to set server as authorized for offline floating license 
		/// operation. False to change the server's status as having been invalidated and 
		/// revoked authorized offline operation.</param>
		/// <param name="errorMessage">An error message returned if the offline property fails to
		/// properly indicate the intended operation, or a tampering attempt is evident.</param>
		/// <returns>Returns true if property set or indication of set/clear is successful. Returns false 
		/// if condition is such that host machine's floating server should be invalidated.</returns>
		public override bool SetOfflineMode( bool offline, out string errorMessage )
		{
			// Uses the full MaxGraceTime as the offline duration.
			return SetOfflineModeEx( offline, licenseValidator.License.MaxGraceTime, out errorMessage );
		}

		/// <summary>
		/// Sets the floating server as authorized for offline access based upon license 
		/// tracking validation online or offline, and client machine's clock ticking properly. 
		/// This function does not need to be called often. It works best if called after the 
		/// subject has been determined offline or on. This function can be called on startup 
		/// and once an hour or two afterwards.
		/// </summary>
		/// <param name="offline">True to set server as authorized for offline floating license 
		/// operation. False to change the server's status as having been invalidated and 
		/// revoked authorized offline operation.</param>
		/// <param name="offlineDuration">Number of hours to run offline before validation is required.</param>
		/// <param name="errorMessage">An error message returned if the offline property fails to
		/// properly indicate the intended operation, or a tampering attempt is evident.</param>
		/// <returns>Returns true if property set or indication of set/clear is successful. Returns false 
		/// if condition is such that host machine's floating server should be invalidated.</returns>
		public override bool SetOfflineModeEx( bool offline, int offlineDuration, out string errorMessage )
		{
			bool result = false;

			errorMessage = "";

			if (!OperatingSystem.IsWindows())
				return false;

			try
			{
				// Limit one offline period to an administrator's license setting
				if (offlineDuration > licenseValidator.License.MaxGraceTime)
				{
					offlineDuration = licenseValidator.License.MaxGraceTime;
				}

				// The row is written only when the base class allows the change. Otherwise
				// errorMessage carries its reason.
				if (CanSetOfflineMode(offline, offlineDuration, out errorMessage))
				{
					var adapter = ActivationLogConnect();
					// Updates the row for this instance's node name only, and records the current
					// time as the start of the offline period.
					int iResult = adapter.UpdateOfflineMode(offline, DateTime.Now, offlineDuration, _nodeName);
					result = (iResult > 0);
				}
			} catch ( Exception e )
			{
				errorMessage += e.Message;
			}

			return result;
		}
		#endregion Members overriden from QlmFloatingBase
		//---------------------------------------------------------------
		// Private member functions
		//---------------------------------------------------------------

		#region Some Private Database Functions

		/// <summary>
		/// Get user data for development convenience. It bears no significance for anything. Call this 
		/// function from a client application to read back UserData associated with the license key.
		/// This method does not check validity of the user, thus the e-mail address can also be
		/// associated with web log in, for further steps to validate the user in alternative ways.
		/// </summary>
		/// <param name="userData1">A string block sent from the server for retrieval. This string
		/// could be anything the developer configured from within the EMS ("User Data 1",
		/// "User Data 2", "User Data 3 (note)", or "Email Address"</param>
		/// <param name="errorMsg">Error message as to why there was a failure (or empty string)</param>
		/// <returns>Returns true if data is retrieved, false if not. When true, the fields have been filled
		/// in.</returns>
		[SupportedOSPlatform("windows")]
		public override bool GetUserData1( out string userData1, out string errorMsg )
		{
			userData1 = "";
			errorMsg = "";
			bool retVal = false;

			try
			{	
                var adapter = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();
                adapter.Connection = AccessConnect();
                qlmFloatingDataSet.DbInfoDataTable dbInfoDataTable = adapter.GetData();

                // An empty table is treated as a connection problem. A row with a null
                // PhysicalName returns false with no message.
                if ( dbInfoDataTable != null && dbInfoDataTable.Rows.Count > 0 )
				{
					qlmFloatingDataSet.DbInfoRow dbInfoRow = 
						(qlmFloatingDataSet.DbInfoRow)dbInfoDataTable.Rows[0];

                    // User data is stored encrypted in the PhysicalName column. It is decrypted on
                    // read, and SetUserData1 encrypts it on write.
                    if ( !dbInfoRow.IsPhysicalNameNull() )
                    {
                        userData1 = DecryptUserData(dbInfoRow.PhysicalName);
                        retVal = true;
                    }
                }
				else
				{
					errorMsg = StringResourceManager.GetString("EnGenericConnectionIssue");
				}
			} 
			catch ( Exception e )
			{
				errorMsg = e.Message;
			}		

			return retVal;
		}

		/// <summary>
		/// Set user data for development convenience. It bears no significance for anything. Call 
		/// this function to send to the server user data that can be retrived via QlmLicenseMgr.GetUserData1();
		/// This method does not check validity of the user, thus the e-mail address can also be
		/// associated with web log in, for further steps to validate the user in alternative ways.
		/// </summary>
		/// <param name="userData1">The user data to set on the server. This string
		/// could be anything the developer configured from within the EMS ("User Data 1",
		/// "User Data 2", "User Data 3 (note)", or "Email Address"</param>
		/// <param name="errorMsg">Error message as to why there was a failure (or empty string)</param>
		/// <returns>Returns true if data is set, false if not. When true, the fields have been
		/// set. When false, an error message text is returned in the ErrorMsg field.</returns>
        [SupportedOSPlatform("windows")]
        public override bool SetUserData1(string userData1, out string errorMsg)
        {
            errorMsg = "";
            bool retVal = false;

            try
            {
                var adapter = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();
                adapter.Connection = AccessConnect();
                // Only updates an existing DbInfo row. With no row, nothing is written and the
                // call returns false.
                int result = adapter.UpdatePhysicalName(EncryptUserData(userData1), DateTime.Now);
                if (result > 0)
                    retVal = true;
                else
                    errorMsg = "The record was not present to update valid user data";
            }
            catch (Exception e)
            {
                errorMsg = e.Message;
            }

            return retVal;
        }

		/// <summary>
		/// Get user data for development convenience per node. It bears no significance for anything. 
		/// Call this function from a client application to read back UserData associated with the
		/// node.
		/// This method does not check validity of the user, thus the e-mail address can also be
		/// associated with web log in, for further steps to validate the user in alternative ways.
		/// </summary>
		/// <param name="nodeName"></param>
		/// <param name="userData1">A string block sent from the server for retrieval. This string
		/// could be anything the developer configured from within the EMS ("User Data 1",
		/// "User Data 2", "User Data 3 (note)", or "Email Address"</param>
		/// <param name="errorMsg">Error message as to why there was a failure (or empty string)</param>
		/// <returns>Returns true if data is retrieved, false if not. When true, the fields have been filled
		/// in.</returns>
		public override bool GetUserData1PerNode( string nodeName, out string userData1, out string errorMsg )
		{
			userData1 = "";
			errorMsg = "";
			bool ret = false;

			try
			{
                var adapter = new qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter();
                adapter.Connection = AccessConnect();
                qlmFloatingDataSet.ActivationLogDataTable activationLog = adapter.GetActivationLogByNodeName( nodeName );

				// No row for the node reports the generic connection message. A null UserData1
				// returns false with no message.
				if ( activationLog != null && activationLog.Rows.Count > 0 )
				{
					qlmFloatingDataSet.ActivationLogRow row = 
						(qlmFloatingDataSet.ActivationLogRow)activationLog.Rows[0];

					if ( !row.IsUserData1Null() )
					{
						userData1 = DecryptUserData(row.UserData1);
						ret = true;
					}
				}
				else
				{
					errorMsg = StringResourceManager.GetString("EnGenericConnectionIssue");
				}
			} 
			catch ( Exception e )
			{
				errorMsg = e.Message;
			}
			return ret;
		}

		/// <summary>
		/// Set user data for development convenience. It bears no significance for anything. Call 
		/// this function to send to the server user data per node that can be retrived via 
		/// QlmLicenseMgr.GetUserData1PerNode();.
		/// This method does not check validity of the user, thus the e-mail address can also be
		/// associated with web log in, for further steps to validate the user in alternative ways.
		/// </summary>
		/// <param name="nodeName">The node associated with the userdata1 object.</param>
		/// <param name="userData1">The user data to set on the server. This string
		/// could be anything the developer configured from within the EMS ("User Data 1",
		/// "User Data 2", "User Data 3 (note)", or "Email Address"</param>
		/// <param name="errorMsg">Error message as to why there was a failure (or empty string)</param>
		/// <returns>Returns true if data is set, false if not. When true, the fields have been
		/// set. When false, an error message text is returned in the ErrorMsg field.</returns>
		[SupportedOSPlatform("windows")]
		public override bool SetUserData1PerNode( string nodeName, string userData1, out string errorMsg )
		{
			errorMsg = "";
			bool ret = false;

			try
			{
                var adapter = new qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter();
                adapter.Connection = AccessConnect();
                // The node must already be activated, because only an existing activation row is
                // updated.
                int result = adapter.UpdateUserDataPerNode(EncryptUserData(userData1), nodeName);
                if (result > 0)
                    ret = true;
                else
                    errorMsg = "The record was not present to update valid user data";
            }
			catch ( Exception e )
			{
				errorMsg = e.Message;
			}

			return ret;
		}

		/// <summary>
		/// Create the connection to the floating license database
		/// </summary>
		/// <returns>A connection object that is not opened yet</returns>
		[SupportedOSPlatform("windows")]
		private OleDbConnection AccessConnect()
        {
            var connection = new OleDbConnection();
            // Only the provider string picks the branch; the file extension does not.
            if (DbProvider.ToLower().Contains(".accdb"))
            {
                // The .accdb branch leaves out "Mode=Share Deny None". The other branch includes
                // it so that several nodes can open the shared file at the same time.
                connection.ConnectionString = string.Format("Provider={0};Data Source={1};Jet OLEDB:Database Password={2};",
                    DbProvider, dbPath, QlmCommon.SecureStringToString(m_dbPasswordCached));
                AppServices.WriteErrorLog(4, 30, "Connecting to the floating license database",
                    string.Format("Provider: {0}; Database: {1}", DbProvider, dbPath));
            }
            else
            {
                connection.ConnectionString = string.Format("Provider={0};Data Source={1};Jet OLEDB:Database Password={2};Mode=Share Deny None;",
                    DbProvider, dbPath, QlmCommon.SecureStringToString(m_dbPasswordCached));
                AppServices.WriteErrorLog(4, 35, "Connecting to the floating license database",
                    string.Format("Provider: {0}; Database: {1}", DbProvider, dbPath));
            }

            return connection;
		}

		/// <summary>
		/// Retrieve the DB data from the database file using our standard data table.
		/// </summary>
		/// <param name="_dbPathInDb">
		/// Output parameter, gets set from the database path stored in the database, or the 
		/// empty string if field is not found
		/// </param>
		/// <param name="_dbDecryptedPathInDb">
        /// Output parameter, same value as _dbPathInDb
		/// </param>
		/// <param name="_activationKey">Output parameter</param>
		/// <param name="_computerKey">Output parameter</param>
		/// <param name="_computerID">Output parameter</param>
		/// <param name="_errorMessage">
		/// Contains an error message if the database was not readable, the string is empty
		/// if all goes well
		/// </param>
		/// <returns></returns>
		[SupportedOSPlatform("windows")]
		public override bool GetDbData( out string _dbPathInDb, out string _dbDecryptedPathInDb, 
			out string _activationKey, out string _computerKey, 
			out string _computerID, out string _errorMessage )
		{
			int _unused1;
			int _unused2;

			// Same as GetDbDataEx1 with the version outputs dropped.
			return GetDbDataEx1( out _dbPathInDb, out _dbDecryptedPathInDb, 
				out _activationKey, out _computerKey, 
				out _computerID, out _unused1, out _unused2, out _errorMessage );
		}

		/// <summary>
		/// Retrieve the DB data from the database file using our standard data table.
		/// </summary>
		/// <param name="_dbPathInDb">
		/// Output parameter, gets set from the database path stored in the database, or the 
		/// empty string if field is not found
		/// </param>
		/// <param name="_dbDecryptedPathInDb">
        /// Output parameter, same value as _dbPathInDb
		/// </param>
		/// <param name="_activationKey">Output parameter</param>
		/// <param name="_computerKey">Output parameter</param>
		/// <param name="_computerID">Output parameter</param>
		/// <param name="_majorVersion">Output parameter</param>
		/// <param name="_minorVersion">Output parameter</param>
		/// <param name="_errorMessage">
        /// Contains an error message if the database was not readable, the string is empty
        /// if all goes well
		/// </param>
		/// <returns></returns>
		[SupportedOSPlatform("windows")]
		public override bool GetDbDataEx1( out string _dbPathInDb, out string _dbDecryptedPathInDb, 
			out string _activationKey, out string _computerKey,
			out string _computerID, out int _majorVersion, out int _minorVersion, out string _errorMessage )
		{
			bool retVal = false;

			_dbPathInDb = "";
			_dbDecryptedPathInDb = "";
			_activationKey = "";
			_computerKey = "";
			_computerID = "";
			_errorMessage = "";
			// -1 marks "version unknown". UnregisterLicense also writes -1 to clear the version.
			_majorVersion = -1;
			_minorVersion = -1;

			try
			{
				var adapter = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();
				adapter.Connection = AccessConnect();
				qlmFloatingDataSet.DbInfoDataTable dbInfoDataTable = adapter.GetData();
				bool bHasRows = (dbInfoDataTable.Rows.Count > 0);

				if ( bHasRows == true )
				{
					qlmFloatingDataSet.DbInfoRow dbInfoRow = (qlmFloatingDataSet.DbInfoRow)dbInfoDataTable.Rows[0];
					if ( dbInfoRow != null )
					{
						_activationKey = Convert.ToString(dbInfoRow["ActivationKey"]).Trim();
						_computerKey = Convert.ToString(dbInfoRow["ComputerKey"]).Trim();
						_computerID = Convert.ToString(dbInfoRow["ComputerID"]).Trim();

						// Version columns may be null. The -1 defaults set above then remain.
						if (!dbInfoRow.IsVersionMajorNull())
							_majorVersion = (int)dbInfoRow["VersionMajor"];

						if (!dbInfoRow.IsVersionMinorNull())
							_minorVersion = (int)dbInfoRow["VersionMinor"];

						// The stored path is not transformed, so both outputs get the same trimmed
						// value.
						_dbPathInDb = _dbDecryptedPathInDb = Convert.ToString(dbInfoRow["DbPath"]).Trim();
					}

					// True whenever the table has a row, even if that row could not be cast. An
					// empty table returns false with no error message.
					retVal = true;
				}
			} 
			catch ( Exception ex )
			{
				AppServices.WriteErrorLog(1, 10, StringResourceManager.GetString("GenericConnectionIssue"), ex.Message);

				_errorMessage = ex.Message;
			}
            
			return retVal;
		}

		/// <summary>
		/// Reads the registered license key from the database and checks that the database
		/// is registered for the current database path.
		/// </summary>
		/// <param name="message">Reason of a failure, or an empty string</param>
		/// <returns>True if the database is registered for the current path, false if not</returns>
		[SupportedOSPlatform("windows")]
		private bool SyncLicenseKeyIfMissing(out string message)
		{
			bool retVal = false;
			message = "";

			try
			{
				var adapter = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();
				adapter.Connection = AccessConnect();
				qlmFloatingDataSet.DbInfoDataTable dbInfoDataTable = adapter.GetData();

				if (dbInfoDataTable.Rows.Count > 0)
				{
					qlmFloatingDataSet.DbInfoRow dbInfoRow = (qlmFloatingDataSet.DbInfoRow)dbInfoDataTable.Rows[0];
					if (dbInfoRow != null)
					{
						// These fields are overwritten on every call, even when the path check
						// then fails.
						activationKey = Convert.ToString(dbInfoRow["ActivationKey"]).Trim();
						computerKey = Convert.ToString(dbInfoRow["ComputerKey"]).Trim();
						computerID = Convert.ToString(dbInfoRow["ComputerID"]).Trim();
						string dbPathInDb = Convert.ToString(dbInfoRow["DbPath"]).Trim();

						// An empty DbPath means the database was never registered, or was
						// unregistered by UnregisterLicense.
						if (String.IsNullOrEmpty(dbPathInDb))
						{
							message = "The floating license database is not registered.";
						}
						else if (String.Compare(dbPathInDb, dbPath, true) == 0)
						{
							retVal = true;
						}
						else
						{
							message = "The floating license database is registered for another path: " + dbPathInDb;
						}
					}
					else
					{
						message = "The floating license database entry could not be read.";
					}
				}
				else
				{
					message = "The floating license database does not contain a license entry.";
				}
			}
			catch (Exception e)
			{
				message = e.Message;
			}

			return retVal;
		}

		/// <summary>
		/// Builds the node information from an activation log row.
		/// </summary>
		private NodeInfo GetNodeInfo(qlmFloatingDataSet.ActivationLogRow row)
		{
			NodeInfo nodeInfo = null;

			if (row != null)
			{
				try
				{
					// A partial NodeInfo is returned if a column read throws. Fields not read keep
					// their defaults.
					nodeInfo = new NodeInfo();
					nodeInfo.NodeName = row.NodeName;

					if (!row.IsLastAccessTimeNull())
						nodeInfo.LastAccessTime = row.LastAccessTime;

					if (!row.IsComputerNameNull())
						nodeInfo.ComputerName = row.ComputerName;

					if (!row.IsOfflineNull())
						nodeInfo.IsOffline = row.Offline;

					if (!row.IsOfflineDateNull())
						nodeInfo.OfflineDate = row.OfflineDate;

					if (!row.IsOfflineDurationNull())
						nodeInfo.OfflineDuration = row.OfflineDuration;
				}
				catch
				{
				}
			}

			return nodeInfo;
		}

		/// <summary>
		/// Gets the node information of this node.
		/// </summary>
		private NodeInfo GetCurrentNodeInfo()
		{
			NodeInfo nodeInfo = null;

			if (!OperatingSystem.IsWindows())
				return null;

			try
			{
				var adapter = ActivationLogConnect();
				// Looks up by this instance's node name, not the machine name.
				qlmFloatingDataSet.ActivationLogDataTable nodes = adapter.GetActivationLogByNodeName(_nodeName);
				if (nodes.Count > 0)
				{
					var row = (qlmFloatingDataSet.ActivationLogRow)nodes.Rows[0];
					nodeInfo = GetNodeInfo(row);
				}
			}
			catch (Exception)
			{
			}

			return nodeInfo;
		}

		#endregion Some Private Database Functions

		/// <summary>
		/// Validates the registered license key and returns the license counts.
		/// </summary>
		/// <param name="totalNumLicenses">Number of licenses of the license key</param>
		/// <param name="numActiveLicenses">Number of currently activated nodes</param>
		/// <param name="errorMsg">Reason of a failure, or an empty string</param>
		/// <returns>True if the license is valid, false if not</returns>
		public override bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
		{
			bool retVal = false;
			errorMsg = "";
			numActiveLicenses = 0;
			totalNumLicenses = 0;

			if (!OperatingSystem.IsWindows())
			{
				errorMsg = StringResourceManager.GetString("TheLicenseKeyIsNotRegistered");
				return false;
			}

			// Without a key loaded, usually by SyncLicenseKeyIfMissing or InitializeDb, validation
			// fails before the validator runs.
			if (String.IsNullOrEmpty(activationKey))
			{
				errorMsg = StringResourceManager.GetString("TheLicenseKeyIsNotRegistered");
				return false;
			}

			bool needsActivation = false;
			if (licenseValidator.ValidateLicense(activationKey, computerKey, computerID, out needsActivation, out errorMsg))
			{
				var adapter = ActivationLogConnect();
				totalNumLicenses = licenseValidator.License.NumberOfLicenses;
				// Counts rows through the adapter's own query, separately from the license's
				// purchased count.
				numActiveLicenses = (int)adapter.GetActiveNodeCount();
				retVal = true;
			}

			return retVal;
		}

		/// <summary>
		/// Creates the activation log table adapter connected to the floating license database.
		/// </summary>
		[SupportedOSPlatform("windows")]
		private qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter ActivationLogConnect()
		{
			var adapter = new qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter();
			adapter.Connection = AccessConnect();
			return adapter;
		}

		/// <summary>
		/// Checks whether the database is a file database.
		/// </summary>
		private bool IsFileDatabase(string path)
		{
			// Any Jet 4.0 provider means a file database. Other providers count only when an
			// existing file has an Access extension.
			bool isFileDatabase = DbProvider.ToLower().Contains("jet.oledb.4.0");

			if (!isFileDatabase && !String.IsNullOrEmpty(path) && File.Exists(path))
			{
				string extension = Path.GetExtension(path).ToLower();
				// Contains is used on the extension, so ".accdb" also matches the ".mdb" test only
				// if the text contains it. ".mdb" and ".accdb" are the recognized forms.
				if (extension.Contains(".mdb") || extension.Contains(".accdb"))
					isFileDatabase = true;
			}

			return isFileDatabase;
		}

		/// <summary>
		/// Releases nodes that stopped checking in or whose offline period has expired.
		/// </summary>
		/// <returns>Number of released nodes, -1 if none was released</returns>
		private int RemoveExpiredNodes()
		{
			// Starts at -1 and stays -1 when nothing expired. Callers doing arithmetic on the
			// result must account for this value rather than assume zero.
			int removedCount = -1;

			if (!OperatingSystem.IsWindows())
				return 0;

			// Node cleanup is turned off while this pass runs and restored in the finally block,
			// even when an exception is rethrown.
			bool cleanupEnabled = NodeCleanupEnabled;
			NodeCleanupEnabled = false;
			try
			{
				try
				{
					List<string> expiredNodes = new List<string>();
					var adapter = ActivationLogConnect();
					qlmFloatingDataSet.ActivationLogDataTable nodes = adapter.GetData();

					if (nodes.Count > 0)
					{
						foreach (qlmFloatingDataSet.ActivationLogRow row in nodes.Rows)
						{
							DateTime lastAccessTime = row.LastAccessTime;
							TimeSpan elapsed = DateTime.Now - lastAccessTime;
							bool expired = false;

							// NodeTimeout is in seconds, and -1 turns off the check-in timeout.
							// For example, with NodeTimeout 600, a node last seen 11 minutes ago
							// (660 s) is released.
							if (NodeTimeout != -1 && elapsed.TotalSeconds > NodeTimeout)
							{
								expiredNodes.Add(row.NodeName);
								expired = true;
							}

							// A node already marked expired by the timeout is skipped here, so it
							// is never added to the list twice.
							if (!expired && !row.IsOfflineNull() && row.Offline)
							{
								TimeSpan offlineTime = DateTime.Now - row.OfflineDate;
								// OfflineDuration is in hours, compared against the hours since
								// OfflineDate. For example, OfflineDate at 08:00 with a duration
								// of 4 expires at 12:00 or later, because the test uses >=.
								if (offlineTime.TotalHours >= row.OfflineDuration)
								{
									expiredNodes.Add(row.NodeName);
									expired = true;
								}
							}
						}
					}

					if (expiredNodes.Count > 0)
					{
						removedCount = expiredNodes.Count;
						RemoveNodes(expiredNodes);
					}
				}
				catch (Exception ex)
				{
					AppServices.WriteErrorLog(1, 20, "Failed to release expired floating license nodes", ex.Message);
					throw;
				}
			}
			finally
			{
				NodeCleanupEnabled = cleanupEnabled;
			}

			return removedCount;
		}

		/// <summary>
		/// Deletes the given nodes from the activation log.
		/// </summary>
		private bool RemoveNodes(List<string> nodeNames)
		{
			bool retVal = false;

			if (!OperatingSystem.IsWindows())
				return false;

			try
			{
				var adapter = ActivationLogConnect();
				foreach (string nodeName in nodeNames)
				{
					adapter.DeleteNode(nodeName);
				}
			}
			catch (Exception ex)
			{
				AppServices.WriteErrorLog(1, 25, "Failed to release floating license nodes", ex.Message);
				throw;
			}

			return retVal;
		}
	}
}
