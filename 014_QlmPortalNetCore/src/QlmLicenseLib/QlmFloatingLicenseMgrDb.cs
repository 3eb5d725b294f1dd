/*
 * Manages floating (network) licenses whose shared state lives in an Access-style database reached
 * through OleDb. A single DbInfo row holds the registered activation key, computer key and ID,
 * version and database path, and the ActivationLog table holds one row per node that holds a seat.
 * Constructors build a license validator and may open the database through InitializeDb, which
 * picks a provider, loads the registered license into fields, adds missing columns and can write
 * the DbInfo row. Activation checks that the stored path matches dbPath, validates the license,
 * and counts active rows against NumberOfLicenses, reclaiming expired or long-offline nodes when
 * every seat is taken. Each query builds a fresh connection from DbProvider, dbPath and the
 * password SecureString, so those must be set before any database call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using ZallaTra;
using IsLang;
using IsUtils;
using QlmLicenseLib.qlmFloatingDataSetTableAdapters;

namespace QlmLicenseLib
{
	/// <summary>
	/// COM-visible floating license manager backed by an OleDb database; the Guid and ProgId give
	/// COM clients a fixed identity for creating it.
	/// </summary>
	[Guid("41ef0aa7-c05a-4ccb-9c38-fbc2430755b5")]
	[ProgId("Bratelor.QlmFloatingLicenseMgrDb")]
	[ComVisible(true)]
	[ToolboxItem(false)]
	public class QlmFloatingLicenseMgrDb : QlmFloatingBase
	{
		private const string sSourceSpace = "QlmFloatingLicenseMgrDb";

		private string dbProvidereEx = string.Empty;

		/// <summary>
		/// Holds the database password; GetConnection converts it back to a string each time it
		/// builds a connection string, and InitializeDb or the settings-file constructor replace
		/// it.
		/// </summary>
		private SecureString dbPasswordSecureString = new SecureString();

		[SupportedOSPlatform("windows")]
		public QlmFloatingLicenseMgrDb()
		{
			// Default setup: the node name is the machine name, and the validator compares against
			// this library's own major and minor version.
			computerName = Environment.MachineName;
			licenseValidator = new QlmFloatingLicenseValidator(new QlmLicense(true, false), QlmFloatingLicenseValidator.VersionHandling.MajorMinor, GetMajorVersion(), GetMinorVersion());
			_nodeName = Environment.MachineName;
			// Each constructor ends here, so the server-license check on the validator's license
			// runs before the object can be used.
			GetDatabaseNameFromSettingsFile();
		}

		/// <summary>
		/// Does not open a database, so InitializeDb must be called before any method that queries
		/// it.
		/// </summary>
		public QlmFloatingLicenseMgrDb(QlmLicense license, string nodeName)
		{
			licenseValidator = new QlmFloatingLicenseValidator(license, false);
			_nodeName = nodeName;
			computerName = Environment.MachineName;
			GetDatabaseNameFromSettingsFile();
		}

		[SupportedOSPlatform("windows")]
		public QlmFloatingLicenseMgrDb(string nodeName, QlmLicense license)
		{
			licenseValidator = new QlmFloatingLicenseValidator(license, QlmFloatingLicenseValidator.VersionHandling.MajorMinor, GetMajorVersion(), GetMinorVersion());
			_nodeName = nodeName;
			computerName = Environment.MachineName;
			GetDatabaseNameFromSettingsFile();
		}

		[SupportedOSPlatform("windows")]
		public QlmFloatingLicenseMgrDb(string settingsFile, string nodeName)
		{
			// Loads the settings file after expanding environment variables such as %ProgramData%;
			// a password found there becomes the database password.
			QlmLicense qlmLicense = new QlmLicense(true);
			qlmLicense.LoadSettings(Environment.ExpandEnvironmentVariables(settingsFile));
			if (!string.IsNullOrEmpty(qlmLicense.FloatingDbPassword))
			{
				try
				{
					// If the conversion throws, the empty SecureString from the field initializer
					// stays in place.
					dbPasswordSecureString = StringToSecureString(qlmLicense.FloatingDbPassword);
				}
				catch
				{
				}
			}
			// No database is opened here; dbPath stays unset until InitializeDb runs.
			licenseValidator = new QlmFloatingLicenseValidator(qlmLicense, false);
			_nodeName = nodeName;
			GetDatabaseNameFromSettingsFile();
		}

		[SupportedOSPlatform("windows")]
		public QlmFloatingLicenseMgrDb(string dbPath, string dbPassword, string dbProvider, string settingsFile, string nodeName)
		{
			QlmLicense qlmLicense = new QlmLicense(true);
			qlmLicense.LoadSettings(Environment.ExpandEnvironmentVariables(settingsFile));
			// A non-empty password from the settings file takes precedence over the dbPassword
			// argument.
			if (!string.IsNullOrEmpty(qlmLicense.FloatingDbPassword))
			{
				dbPassword = qlmLicense.FloatingDbPassword;
			}
			licenseValidator = new QlmFloatingLicenseValidator(qlmLicense, false);
			_nodeName = nodeName;
			DbProvider = dbProvider;
			if (OperatingSystem.IsWindows())
			{
				// The result and error text of InitializeDb are discarded, so a database that
				// fails to open still leaves a constructed object.
				InitializeDb(dbPath, dbPassword, registerDb: false, out var _, out var _);
			}
			GetDatabaseNameFromSettingsFile();
		}

		[SupportedOSPlatform("windows")]
		public QlmFloatingLicenseMgrDb(string dbPath, string dbPassword, string dbProvider, QlmLicense license, string nodeName)
		{
			licenseValidator = new QlmFloatingLicenseValidator(license, false);
			_nodeName = nodeName;
			DbProvider = dbProvider;
			// Unlike the settings-file overload, this calls InitializeDb without first checking
			// the operating system, and it also discards the outcome.
			InitializeDb(dbPath, dbPassword, registerDb: false, out var _, out var _);
			GetDatabaseNameFromSettingsFile();
		}

		/// <summary>
		/// Sets computerName and asks the validator's license to validate the server license with
		/// an empty argument; it reads no settings file itself.
		/// </summary>
		private void GetDatabaseNameFromSettingsFile()
		{
			computerName = Environment.MachineName;
			licenseValidator.QlmLicense.ValidateServerLicenseOrThrow(string.Empty);
		}

		private SecureString StringToSecureString(string password)
		{
			// An empty string is allowed and yields an empty read-only SecureString.
			if (password == null)
			{
				throw new ArgumentNullException("password");
			}
			SecureString secureString = new SecureString();
			foreach (char c in password)
			{
				secureString.AppendChar(c);
			}
			// Read-only so the returned password cannot be modified afterwards.
			secureString.MakeReadOnly();
			return secureString;
		}

		public override string NodeName
		{
			get
			{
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

		public override IQlmLicense QlmLicenseObject
		{
			set
			{
				// The cast throws InvalidCastException for any IQlmLicense implementation that is
				// not a QlmLicense.
				licenseValidator.QlmLicense = (QlmLicense)value;
			}
		}

		public override string SettingsFile
		{
			set
			{
				// Replaces the whole validator, so MajorVersion and MinorVersion copied in by
				// InitializeDb are lost; the database password is left unchanged.
				QlmLicense qlmLicense = new QlmLicense(true);
				qlmLicense.LoadSettings(Environment.ExpandEnvironmentVariables(value));
				licenseValidator = new QlmFloatingLicenseValidator(qlmLicense);
			}
		}

		public override FloatingDbType DbType
		{
			get
			{
				// The match ignores case: "Microsoft.Jet.OLEDB.4.0" gives Access, while any
				// provider name without "oledb" gives SqlCompact.
				if (DbProvider.ToLower().Contains("oledb"))
				{
					return FloatingDbType.Access;
				}
				return FloatingDbType.SqlCompact;
			}
		}

		/// <summary>
		/// Reads the key fresh from the DbInfo row rather than using the cached activationKey
		/// field; returns an empty string when the read fails or when not on Windows.
		/// </summary>
		public override string GetActivationKey()
		{
			if (!OperatingSystem.IsWindows())
			{
				return string.Empty;
			}
			string _dbPathInDb;
			string _dbDecryptedPathInDb;
			string _activationKey;
			string _computerKey;
			string _computerID;
			string _errorMessage;
			int result;
			if (GetDbData(out _dbPathInDb, out _dbDecryptedPathInDb, out _activationKey, out _computerKey, out _computerID, out _errorMessage))
			{
				result = 0;
			}
			else
			{
				result = 1;
			}
			if (result == 0)
			{
				return _activationKey;
			}
			return string.Empty;
		}

		[SupportedOSPlatform("windows")]
		public override bool InitializeDb(string dbPath, string dbPassword, bool registerDb, out bool licenseRegistered, out string errorMessage)
		{
			bool result = false;
			errorMessage = string.Empty;
			licenseRegistered = false;
			// An empty path returns false without setting errorMessage.
			if (string.IsNullOrEmpty(dbPath))
			{
				return false;
			}
			try
			{
				string text = Environment.ExpandEnvironmentVariables(dbPath);
				// For Access-style setups (see IsValidODBC) the file must exist and must not be
				// read-only, since activations are written into it.
				if (IsValidODBC(text))
				{
					if (!File.Exists(text))
					{
						throw new Exception(string.Format(Resources.Res_FileDoesNotExist, text));
					}
					if ((File.GetAttributes(text) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
					{
						throw new Exception(string.Format(Resources.Res_Floating_FileIsNotWritable, text));
					}
				}
				// Both fields are set before any query because GetConnection reads dbPath and the
				// password on every call.
				this.dbPath = text;
				dbPasswordSecureString = IsLangResource.StringToSecureString(dbPassword);
				// Its return value is not used; what matters is that it may change DbProvider to
				// the provider that actually connects.
				ValidateDBPath2(text);
				if (!GetDbDataEx1(out var _dbPathInDb, out var _dbDecryptedPathInDb, out var _activationKey, out var _computerKey, out var _computerID, out var _majorVersion, out var _minorVersion, out var _errorMessage))
				{
					// A failed read is an error only when not registering; registration goes on so
					// that the row can be created below.
					if (!registerDb)
					{
						throw new Exception(string.Format(Resources.Res_Floating_FailedToConnectToDB, dbPath, DbProvider));
					}
				}
				else
				{
					// Cached license fields are replaced only when a key is stored; with an empty
					// key the previous values stay.
					licenseRegistered = !string.IsNullOrEmpty(_activationKey);
					if (licenseRegistered)
					{
						activationKey = _activationKey;
						computerKey = _computerKey;
						computerID = _computerID;
						majorVersion = _majorVersion;
						licenseValidator.MajorVersion = majorVersion;
						minorVersion = _minorVersion;
						licenseValidator.MinorVersion = minorVersion;
					}
				}
				// Adds any missing columns before DbInfo is written; its result is not checked.
				InitializeDatabase();
				if (registerDb)
				{
					DbInfoTableAdapter dbInfoTableAdapter = new DbInfoTableAdapter();
					dbInfoTableAdapter.Connection = GetConnection();
					int? numberOfRecords = dbInfoTableAdapter.GetNumberOfRecords();
					// The count is nullable: a null result is not equal to 0, so it goes to the
					// path update rather than the insert.
					if (numberOfRecords == 0)
					{
						// A new DbInfo row starts with empty key fields and this library's
						// version; only the path and machine name are filled.
						result = dbInfoTableAdapter.DbRegisterLicense(0, Environment.MachineName, DateTime.UtcNow, string.Empty, string.Empty, string.Empty, text, GetMajorVersion(), GetMinorVersion()) > 0;
					}
					else
					{
						result = dbInfoTableAdapter.DbUpdateDbPath(text) > 0;
					}
				}
				else
				{
					result = true;
				}
				if (result)
				{
					// Records the database location only after success; if this call throws, the
					// method still returns true but errorMessage holds the exception text.
					StoreFloatingLicenseLocation();
				}
			}
			catch (Exception ex)
			{
				// All failures, including the ones thrown above on purpose, end here, so callers
				// get false plus the message instead of an exception.
				QlmLicense.LogEvent(1, 6, "An error occured in InitializeDb()", ex.Message);
				errorMessage = ex.Message;
			}
			return result;
		}

		/// <summary>
		/// TestProvider connects with whatever DbProvider currently holds, so this method assigns
		/// DbProvider before each test. For a .mdb file it tries "Microsoft.Jet.OLEDB.4.0" first
		/// and keeps it if it connects; otherwise it restores the previous provider and tests that.
		/// </summary>
		private bool ValidateDBPath2(string newPath)
		{
			bool result = false;
			if (!OperatingSystem.IsWindows())
			{
				return false;
			}
			string dbProvider = DbProvider;
			if (IsValidODBC(newPath))
			{
				if (Path.GetExtension(newPath).ToLower().StartsWith(".mdb"))
				{
					DbProvider = "Microsoft.Jet.OLEDB.4.0";
					if (TestProvider(DbProvider))
					{
						return true;
					}
				}
				DbProvider = dbProvider;
				if (TestProvider(DbProvider))
				{
					result = true;
				}
			}
			else
			{
				// A path that does not qualify as Access leaves DbProvider set to this fixed
				// string and returns false.
				DbProvider = "UNREADABLE_DB_PROVIDER";
			}
			return result;
		}

		[SupportedOSPlatform("windows")]
		private bool TestProvider(string testProvider)
		{
			// The testProvider argument is not used; the connection comes from the current
			// DbProvider.
			bool result = true;
			try
			{
				using DbInfoTableAdapter dbInfoTableAdapter = new DbInfoTableAdapter();
				dbInfoTableAdapter.Connection = GetConnection();
				dbInfoTableAdapter.GetData();
				return result;
			}
			catch (Exception ex)
			{
				// Only an exception carrying this particular HRESULT counts as failure; any other
				// exception still reports the provider as usable.
				if (Marshal.GetHRForException(ex) == -2147467259)
				{
					result = false;
				}
				return result;
			}
		}

		[SupportedOSPlatform("windows")]
		private bool ValidateDatabase(out string message)
		{
			bool result = false;
			message = string.Empty;
			try
			{
				qlmFloatingDataSet.DbInfoDataTable data = new DbInfoTableAdapter
				{
					Connection = GetConnection()
				}.GetData();
				if (data.Rows.Count <= 0)
				{
					message = Resources.Res_Floating_NoLicense;
					return false;
				}
				qlmFloatingDataSet.DbInfoRow dbInfoRow = (qlmFloatingDataSet.DbInfoRow)data.Rows[0];
				if (dbInfoRow == null)
				{
					message = Resources.Res_Floating_NoLicense;
					return false;
				}
				activationKey = dbInfoRow[qlmFloatingDataSet.DbInfoDataTable.DbInfoActivationKeyColumn.ToString()].ToString().Trim();
				computerID = dbInfoRow[qlmFloatingDataSet.DbInfoDataTable.DbInfoComputerIdColumn.ToString()].ToString().Trim();
				computerKey = dbInfoRow[qlmFloatingDataSet.DbInfoDataTable.DbInfoComputerKeyColumn.ToString()].ToString().Trim();
				string text = dbInfoRow[qlmFloatingDataSet.DbInfoDataTable.DbInfoDbPathColumn.ToString()].ToString().Trim();
				if (string.IsNullOrEmpty(text))
				{
					message = Resources.Res_Floating_DbPathNotFound;
					return false;
				}
				// The stored path must equal dbPath ignoring case, e.g. "C:\Lic\Float.mdb" matches
				// "c:\lic\float.mdb"; a mismatch reports the stored path.
				if (string.Compare(text, dbPath, ignoreCase: true) == 0)
				{
					result = true;
				}
				else
				{
					message = Resources.Res_Floating_ActualDbIsDifferent + text;
				}
			}
			catch (Exception ex)
			{
				message = ex.Message;
			}
			return result;
		}

		/// <summary>
		/// Returns null for a null row. Null columns are skipped and keep NodeInfo's defaults, and
		/// an exception part way returns the partly filled object.
		/// </summary>
		private NodeInfo GetNodeInfo(qlmFloatingDataSet.ActivationLogRow row)
		{
			NodeInfo result = null;
			if (row != null)
			{
				try
				{
					result = new NodeInfo();
					result.NodeName = row.NodeName;
					if (!row.IsActivationDateNull())
					{
						result.ActivationDate = row.ActivationDate;
					}
					if (!row.IsComputerNameNull())
					{
						result.ComputerName = row.ComputerName;
					}
					if (!row.IsOfflineNull())
					{
						result.Offline = row.Offline;
					}
					if (!row.IsOfflineStartDateNull())
					{
						result.OfflineStartDate = row.OfflineStartDate;
					}
					if (!row.IsOfflineDurationNull())
					{
						result.OfflineDuration = row.OfflineDuration;
					}
				}
				catch
				{
				}
			}
			return result;
		}

		/// <summary>
		/// Looks up the row for this instance's _nodeName; returns null when there is no row, on
		/// any error, or when not on Windows.
		/// </summary>
		private NodeInfo GetNodeInfoForNode()
		{
			qlmFloatingDataSet.ActivationLogRow activationLogRow = null;
			NodeInfo result = null;
			if (!OperatingSystem.IsWindows())
			{
				return null;
			}
			try
			{
				qlmFloatingDataSet.ActivationLogDataTable activationLogDataTable = GetActivationTableAdapter().DbGetActivationByNodeName(_nodeName);
				if (activationLogDataTable.Count > 0)
				{
					activationLogRow = (qlmFloatingDataSet.ActivationLogRow)activationLogDataTable.Rows[0];
					result = GetNodeInfo(activationLogRow);
				}
			}
			catch (Exception)
			{
			}
			return result;
		}

		[SupportedOSPlatform("windows")]
		public override bool GetDbData(out string _dbPathInDb, out string _dbDecryptedPathInDb, out string _activationKey, out string _computerKey, out string _computerID, out string _errorMessage)
		{
			// Same read as GetDbDataEx1 with the version outputs dropped.
			return GetDbDataEx1(out _dbPathInDb, out _dbDecryptedPathInDb, out _activationKey, out _computerKey, out _computerID, out var _, out var _, out _errorMessage);
		}

		[SupportedOSPlatform("windows")]
		public override bool GetDbDataEx1(out string _dbPathInDb, out string _dbDecryptedPathInDb, out string _activationKey, out string _computerKey, out string _computerID, out int _majorVersion, out int _minorVersion, out string _errorMessage)
		{
			bool flag = false;
			_dbPathInDb = string.Empty;
			_dbDecryptedPathInDb = string.Empty;
			_activationKey = string.Empty;
			_computerKey = string.Empty;
			_computerID = string.Empty;
			// -1 marks a missing version, which is also what an empty or null version column
			// yields.
			_majorVersion = -1;
			_minorVersion = -1;
			_errorMessage = string.Empty;
			try
			{
				DbInfoTableAdapter dbInfoTableAdapter = new DbInfoTableAdapter();
				dbInfoTableAdapter.Connection = GetConnection();
				qlmFloatingDataSet.DbInfoDataTable data = dbInfoTableAdapter.GetData();
				// An empty DbInfo table returns false with no error message; a present row returns
				// true.
				if (data.Count > 0)
				{
					qlmFloatingDataSet.DbInfoRow dbInfoRow = (qlmFloatingDataSet.DbInfoRow)data.Rows[0];
					if (dbInfoRow != null)
					{
						_activationKey = dbInfoRow[qlmFloatingDataSet.DbInfoDataTable.DbInfoActivationKeyColumn.ToString()].ToString().Trim();
						_computerKey = dbInfoRow[qlmFloatingDataSet.DbInfoDataTable.DbInfoComputerKeyColumn.ToString()].ToString().Trim();
						_computerID = dbInfoRow[qlmFloatingDataSet.DbInfoDataTable.DbInfoComputerIdColumn.ToString()].ToString().Trim();
						if (!dbInfoRow.IsMajorVersionNull())
						{
							_majorVersion = (int)dbInfoRow[qlmFloatingDataSet.DbInfoDataTable.DbInfoMajorVersionColumn.ToString()];
						}
						if (!dbInfoRow.IsMinorVersionNull())
						{
							_minorVersion = (int)dbInfoRow[qlmFloatingDataSet.DbInfoDataTable.DbInfoMinorVersionColumn.ToString()];
						}
						// Both path outputs receive the same stored text; no decryption is done
						// here.
						_dbPathInDb = (_dbDecryptedPathInDb = dbInfoRow[qlmFloatingDataSet.DbInfoDataTable.DbInfoDbPathColumn.ToString()].ToString().Trim());
					}
					flag = true;
				}
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent(1, 141, "An error occured in GetDbDataEx1()", ex.Message);
				_errorMessage = ex.Message;
			}
			return flag;
		}

		[SupportedOSPlatform("windows")]
		public override bool RegisterLicense(string activationKey, string computerKey, string computerID)
		{
			DbInfoTableAdapter dbInfoTableAdapter = new DbInfoTableAdapter();
			dbInfoTableAdapter.Connection = GetConnection();
			qlmFloatingDataSet.DbInfoDataTable data = dbInfoTableAdapter.GetData();
			if (data.Rows.Count == 0)
			{
				return dbInfoTableAdapter.DbRegisterLicense(0, Environment.MachineName, DateTime.UtcNow, activationKey.Trim(), computerKey.Trim(), computerID.Trim(), dbPath.Trim(), GetMajorVersion(), GetMinorVersion()) > 0;
			}
			return dbInfoTableAdapter.DbUpdateLicense(activationKey.Trim(), computerKey.Trim(), computerID.Trim(), GetMajorVersion(), GetMinorVersion()) > 0;
		}

		[SupportedOSPlatform("windows")]
		public override bool UnregisterLicense()
		{
			DbInfoTableAdapter dbInfoTableAdapter = new DbInfoTableAdapter();
			dbInfoTableAdapter.Connection = GetConnection();
			qlmFloatingDataSet.DbInfoDataTable data = dbInfoTableAdapter.GetData();
			if (data.Rows.Count == 0)
			{
				return dbInfoTableAdapter.DbRegisterLicense(0, Environment.MachineName, DateTime.UtcNow, string.Empty, string.Empty, string.Empty, string.Empty, -1, -1) > 0;
			}
			int num2 = dbInfoTableAdapter.DbUpdateLicense(string.Empty, string.Empty, string.Empty, -1, -1);
			if (num2 > 0)
			{
				dbInfoTableAdapter.DbUpdateDbPath(string.Empty);
			}
			return num2 > 0;
		}

		/// <summary>
		/// Steps run in this order: ValidateDatabase refreshes the cached key fields that
		/// ValidateLicense then checks, and only after both pass is the node's row looked up.
		/// </summary>
		public override QlmActivationStatus ActivateFloatingLicense(string nodeName, out string message)
		{
			QlmActivationStatus result = QlmActivationStatus.Failed;
			message = string.Empty;
			qlmFloatingDataSet.ActivationLogDataTable activationLogDataTable = null;
			qlmFloatingDataSet.ActivationLogRow activationLogRow = null;
			DateTime utcNow = DateTime.UtcNow;
			if (!OperatingSystem.IsWindows())
			{
				return QlmActivationStatus.Failed;
			}
			if (!ValidateDatabase(out message))
			{
				return QlmActivationStatus.Failed;
			}
			if (!ValidateLicense(out var totalNumLicenses, out var numActiveLicenses, out message))
			{
				return QlmActivationStatus.Unlicensed;
			}
			ActivationLogTableAdapter activationTableAdapter = GetActivationTableAdapter();
			activationLogDataTable = activationTableAdapter.DbGetActivationByNodeName(nodeName);
			if (activationLogDataTable.Count > 0)
			{
				activationLogRow = (qlmFloatingDataSet.ActivationLogRow)activationLogDataTable.Rows[0];
				if (activationLogRow != null)
				{
					NodeInfo nodeInfo = GetNodeInfo(activationLogRow);
					string errorMessage = string.Empty;
					if (nodeInfo.Offline)
					{
						int _OfflineRemainingMinutes = 0;
						// An offline node whose offline period has run out is put back online,
						// locally through the base implementation and in its row through
						// DbUpdateSatus.
						if (HasOfflineExpired(nodeInfo.OfflineStartDate, nodeInfo.OfflineDuration, out _OfflineRemainingMinutes, out var _))
						{
							// The base version is called so that this class's override does not
							// also write the row; the next call writes it with the current time.
							base.SetOfflineModeEx(false, -1, out errorMessage);
							activationTableAdapter.DbUpdateSatus(utcNow, false, DateTime.MinValue, -1, nodeName);
						}
					}
					else
					{
						// An online node that activates again gets its status row refreshed with
						// the current time; an offline node that has not expired is left
						// untouched.
						activationTableAdapter.DbUpdateSatus(utcNow, false, DateTime.MinValue, -1, nodeName);
					}
				}
				// A node that already has a row always succeeds without using another seat.
				result = QlmActivationStatus.Success;
				message = string.Format(Resources.Res_Floating_LicenseAlreadyActivated, computerName);
			}
			else
			{
				int totalNumLic = 0;
				// Stale nodes are reclaimed only when all seats are taken. Example: 5 seats and 5
				// active, 2 removed gives 5 - 2 = 3 < 5, so activation proceeds; with none removed
				// the helper returns -1, giving 5 + 1 = 6, which is refused.
				if (numActiveLicenses >= totalNumLicenses)
				{
					totalNumLic = RemoveNodesOnMaxOfflineDuration();
				}
				if (numActiveLicenses - totalNumLic < totalNumLicenses)
				{
					// A new row is written online, with the activation and status times both set
					// to now.
					if (activationTableAdapter.DbActivateNetworkLicense(computerName, nodeName, utcNow, utcNow, 1, string.Empty, false, DateTime.MinValue) > 0)
					{
						result = QlmActivationStatus.Success;
						message = string.Format(Resources.Res_Floating_LicenseActivated, computerName);
					}
					else
					{
						result = QlmActivationStatus.Failed;
					}
				}
				else
				{
					message = string.Format(Resources.Res_Floating_NoMoreLicenses, totalNumLicenses);
					result = QlmActivationStatus.Failed;
				}
			}
			return result;
		}

		/// <summary>
		/// Release is refused while this instance's own node (_nodeName, not the nodeName argument)
		/// is offline, so a seat held for offline use is not given back. Exceptions become part of
		/// the message.
		/// </summary>
		public override bool ReleaseFloatingLicense(string nodeName, out string message)
		{
			bool result = false;
			message = string.Empty;
			if (!OperatingSystem.IsWindows())
			{
				return false;
			}
			if (IsOffline(out var _wasOffline, out var _offlineExpientationString))
			{
				message = Resources.Res_Floating_DidNotReleaseBecauseOffline;
				return false;
			}
			try
			{
				result = GetActivationTableAdapter().DbReleaseNetworkLicense(nodeName) > 0;
				if (!result)
				{
					message = string.Format(Resources.Res_Floating_FailedToReleaseLicense, computerName);
				}
				else
				{
					message = string.Format(Resources.Res_Floating_LicenseReleased, computerName);
				}
			}
			catch (Exception ex)
			{
				message = string.Format(Resources.Res_Floating_FailedToReleaseLicenseError, computerName, ex.Message);
			}
			return result;
		}

		/// <summary>
		/// Checks only that the database path matches and that a row exists for nodeName; the
		/// license itself is not validated here.
		/// </summary>
		public override QlmActivationStatus IsFloatingLicenseActivated(string nodeName, out string message)
		{
			QlmActivationStatus result = QlmActivationStatus.Failed;
			message = string.Empty;
			if (!OperatingSystem.IsWindows())
			{
				return QlmActivationStatus.Failed;
			}
			if (!ValidateDatabase(out message))
			{
				return QlmActivationStatus.Failed;
			}
			if (GetActivationTableAdapter().DbGetActivationByNodeName(nodeName).Count > 0)
			{
				message = string.Format(Resources.Res_Floating_LicenseAlreadyActivated, nodeName);
				result = QlmActivationStatus.Success;
			}
			else
			{
				message = string.Format(Resources.Res_Floating_LicenseNotActivated, nodeName);
			}
			return result;
		}

		/// <summary>
		/// Builds an XML fragment with an ActivateLicenses element and a NodeInfo element per
		/// activation row; an empty table returns an empty string with no message.
		/// </summary>
		public override string GetActivatedLicenses(out string message)
		{
			message = string.Empty;
			string result = string.Empty;
			if (!OperatingSystem.IsWindows())
			{
				return string.Empty;
			}
			try
			{
				ActivationLogTableAdapter activationTableAdapter = GetActivationTableAdapter();
				if (activationTableAdapter != null)
				{
					qlmFloatingDataSet.ActivationLogDataTable activationLogDataTable = activationTableAdapter.DbGetAllActivations();
					if (activationLogDataTable != null && activationLogDataTable.Rows.Count > 0)
					{
						IsXmlArgument isXmlArgument = new IsXmlArgument();
						isXmlArgument.AddFullElement("ActivateLicenses");
						foreach (qlmFloatingDataSet.ActivationLogRow row in activationLogDataTable.Rows)
						{
							DateTime dateTime = (DateTime)row["ActivationDate"];
							isXmlArgument.AddAttribute("NodeName", row["NodeName"].ToString().Trim());
							isXmlArgument.AddFullElement("NodeInfo");
							// Dates use the "s" sortable format with invariant culture, e.g.
							// 2000-01-31T14:05:00, so readers can parse them whatever the local
							// culture.
							isXmlArgument.AddAttribute("ActivationDate", dateTime.ToString("s", CultureInfo.InvariantCulture));
							if (!row.IsOfflineNull())
							{
								isXmlArgument.AddAttribute("Offline", row["Offline"].ToString());
							}
							else
							{
								// Null columns are written as explicit defaults (False,
								// DateTime.MinValue, "0") so that every NodeInfo carries every
								// attribute.
								isXmlArgument.AddAttribute("Offline", false.ToString());
							}
							if (!row.IsOfflineStartDateNull())
							{
								DateTime dateTime2 = (DateTime)row["OfflineStartDate"];
								isXmlArgument.AddAttribute("OfflineStartDate", dateTime2.ToString("s", CultureInfo.InvariantCulture));
							}
							else
							{
								isXmlArgument.AddAttribute("OfflineStartDate", DateTime.MinValue.ToString("s", CultureInfo.InvariantCulture));
							}
							if (!row.IsOfflineDurationNull())
							{
								int num = (int)row["OfflineDuration"];
								isXmlArgument.AddAttribute("OfflineDuration", num.ToString());
							}
							else
							{
								isXmlArgument.AddAttribute("OfflineDuration", "0");
							}
							isXmlArgument.EndFullElement();
						}
						isXmlArgument.EndFullElement();
						result = isXmlArgument.GetStringFragment();
					}
				}
				else
				{
					message = string.Format(Resources.Res_Floating_FailedToConnectToDB, dbPath, DbProvider);
				}
			}
			catch (Exception ex)
			{
				message = ex.Message;
				QlmLicense.LogEvent(8, 31, "GetActivatedLicenses()", ex.Message);
			}
			return result;
		}

		/// <summary>
		/// Checks only the extension, ignoring case, e.g. "Lic.ACCDB" is valid; the file need not
		/// exist.
		/// </summary>
		public override bool IsDbFileValid(string dbFile)
		{
			if (string.Compare(Path.GetExtension(dbFile), ".mdb", ignoreCase: true) == 0 || string.Compare(Path.GetExtension(dbFile), ".accdb", ignoreCase: true) == 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Offline state set by the base class wins; otherwise the database row for _nodeName
		/// decides, and it counts as offline only while its period has not run out. Any exception
		/// yields false.
		/// </summary>
		public override bool IsOffline(out bool wasOffline, out string errorMessage)
		{
			errorMessage = string.Empty;
			wasOffline = false;
			bool result = false;
			try
			{
				if (base.IsOffline(out wasOffline, out errorMessage))
				{
					result = true;
				}
				else
				{
					NodeInfo nodeInfoForNode = GetNodeInfoForNode();
					if (nodeInfoForNode != null && nodeInfoForNode.Offline)
					{
						int _OfflineRemainingMinutes;
						result = !HasOfflineExpired(nodeInfoForNode.OfflineStartDate, nodeInfoForNode.OfflineDuration, out _OfflineRemainingMinutes, out errorMessage);
					}
				}
			}
			catch (Exception)
			{
			}
			return result;
		}

		public override bool SetOfflineMode(bool offline, out string errorMessage)
		{
			// Uses the maximum offline duration allowed by the license.
			return SetOfflineModeEx(offline, licenseValidator.QlmLicense.FloatingLicenseMaxOfflineDuration, out errorMessage);
		}

		public override bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
		{
			bool result = false;
			errorMessage = string.Empty;
			if (!OperatingSystem.IsWindows())
			{
				return false;
			}
			try
			{
				// Durations above the license maximum are capped, e.g. a request of 72 with a
				// maximum of 48 becomes 48; smaller and negative values pass unchanged.
				if (offlineDuration > licenseValidator.QlmLicense.FloatingLicenseMaxOfflineDuration)
				{
					offlineDuration = licenseValidator.QlmLicense.FloatingLicenseMaxOfflineDuration;
				}
				// The row for _nodeName is written only after the base class accepts the change,
				// with the current UTC time as the offline start.
				if (base.SetOfflineModeEx(offline, offlineDuration, out errorMessage))
				{
					result = GetActivationTableAdapter().SetOfflineMode(offline, DateTime.UtcNow, offlineDuration, _nodeName) > 0;
				}
			}
			catch (Exception ex)
			{
				// Appended so that any text left by the base call is kept.
				errorMessage += ex.Message;
			}
			return result;
		}

		[SupportedOSPlatform("windows")]
		public override bool GetUserData1(out string userData1, out string errorMsg)
		{
			userData1 = string.Empty;
			errorMsg = string.Empty;
			bool result = false;
			try
			{
				qlmFloatingDataSet.DbInfoDataTable userData = new DbInfoTableAdapter
				{
					Connection = GetConnection()
				}.GetUserData1();
				if (userData == null || userData.Rows.Count <= 0)
				{
					errorMsg = "Empty record!";
				}
				else
				{
					qlmFloatingDataSet.DbInfoRow dbInfoRow = (qlmFloatingDataSet.DbInfoRow)userData.Rows[0];
					if (!dbInfoRow.IsUserData1Null())
					{
						userData1 = EncryptUserData(dbInfoRow.UserData1);
						result = true;
					}
				}
			}
			catch (Exception ex)
			{
				errorMsg = ex.Message;
			}
			return result;
		}

		[SupportedOSPlatform("windows")]
		public override bool SetUserData1(string userData1, out string errorMsg)
		{
			errorMsg = string.Empty;
			bool result = false;
			try
			{
				int num = new DbInfoTableAdapter
				{
					Connection = GetConnection()
				}.SetUserData1(DecryptUserData(userData1), DateTime.UtcNow);
				if (num > 0)
				{
					result = true;
				}
				else
				{
					errorMsg = "setting userdata1 failed!";
				}
			}
			catch (Exception ex)
			{
				errorMsg = ex.Message;
			}
			return result;
		}

		public override bool GetUserData1PerNode(string nodeName, out string userData1, out string errorMsg)
		{
			userData1 = string.Empty;
			errorMsg = string.Empty;
			bool result = false;
			try
			{
				ActivationLogTableAdapter activationLogTableAdapter = new ActivationLogTableAdapter();
				activationLogTableAdapter.Connection = GetConnection();
				qlmFloatingDataSet.ActivationLogDataTable activationLogDataTable = activationLogTableAdapter.DbGetActivationByNodeName(nodeName);
				if (activationLogDataTable != null && activationLogDataTable.Rows.Count > 0)
				{
					qlmFloatingDataSet.ActivationLogRow activationLogRow = (qlmFloatingDataSet.ActivationLogRow)activationLogDataTable.Rows[0];
					if (!activationLogRow.IsUserData1Null())
					{
						userData1 = EncryptUserData(activationLogRow.UserData1);
						result = true;
					}
				}
				else
				{
					errorMsg = $"Record - {nodeName} - not found!";
				}
			}
			catch (Exception ex)
			{
				errorMsg = ex.Message;
			}
			return result;
		}

		[SupportedOSPlatform("windows")]
		public override bool SetUserData1PerNode(string nodeName, string userData1, out string errorMsg)
		{
			errorMsg = string.Empty;
			bool result = false;
			try
			{
				int num = new ActivationLogTableAdapter
				{
					Connection = GetConnection()
				}.SetUserData1(DecryptUserData(userData1), nodeName);
				if (num > 0)
				{
					result = true;
				}
				else
				{
					errorMsg = $"Record - {nodeName} - not found !";
				}
			}
			catch (Exception ex)
			{
				errorMsg = ex.Message;
			}
			return result;
		}

		[SupportedOSPlatform("windows")]
		private OleDbConnection GetConnection()
		{
			OleDbConnection oleDbConnection = new OleDbConnection();
			if (DbProvider.ToLower().Contains("oledb"))
			{
				oleDbConnection.ConnectionString = $"Provider={DbProvider};Data Source={dbPath};Jet OLEDB:Database Password = {IsLangResource.SecureStringToString(dbPasswordSecureString)}";
				// The log entry holds only the provider and path, not the password.
				QlmLicense.LogEvent(8, 23, "GetConnection()", $"Connecting to database: {DbProvider}, {dbPath}");
			}
			else
			{
				oleDbConnection.ConnectionString = $"Data Source={dbPath};Password={IsLangResource.SecureStringToString(dbPasswordSecureString)}";
				QlmLicense.LogEvent(8, 27, "GetConnection()", $"Connecting to database: {DbProvider}, {dbPath}");
			}
			return oleDbConnection;
		}

		/// <summary>
		/// Relies on activationKey, computerKey and computerID cached by InitializeDb or
		/// ValidateDatabase; an empty key fails before the validator is called.
		/// </summary>
		public override bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
		{
			bool result = false;
			totalNumLicenses = 0;
			numActiveLicenses = 0;
			bool flag = false;
			errorMsg = string.Empty;
			if (!OperatingSystem.IsWindows())
			{
				errorMsg = Resources.Res_Floating_NoLicenseRegistered;
				return result;
			}
			if (string.IsNullOrEmpty(activationKey))
			{
				errorMsg = Resources.Res_Floating_NoLicenseRegistered;
				return result;
			}
			if (!licenseValidator.ValidateLicense(activationKey, computerKey, computerID, ref flag, ref errorMsg))
			{
				return result;
			}
			// Seats come from the validated license, and the active count is the number of
			// ActivationLog rows.
			totalNumLicenses = licenseValidator.QlmLicense.NumberOfLicenses;
			ActivationLogTableAdapter activationTableAdapter = GetActivationTableAdapter();
			numActiveLicenses = (int)activationTableAdapter.DbGetActivationCount();
			return true;
		}

		[SupportedOSPlatform("windows")]
		private ActivationLogTableAdapter GetActivationTableAdapter()
		{
			return new ActivationLogTableAdapter
			{
				Connection = GetConnection()
			};
		}

		/// <summary>
		/// True when the provider names Jet 4.0; otherwise true only for an existing file ending in
		/// .mdb or .accdb, ignoring case. Called with an empty path, only the provider decides.
		/// </summary>
		private bool IsValidODBC(string dbPath)
		{
			bool result = DbProvider.ToLower().Contains("Microsoft.Jet.OLEDB.4.0".ToLower());
			if (!result && !string.IsNullOrEmpty(dbPath) && File.Exists(dbPath))
			{
				string text = Path.GetExtension(dbPath).ToLower();
				if (text == ".mdb" || text == ".accdb")
				{
					result = true;
				}
			}
			return result;
		}

		private bool IsConnectionODBC()
		{
			return DbProvider.ToLower().Contains("system.data.oledb");
		}

		[SupportedOSPlatform("windows")]
		private bool InitializeDatabase()
		{
			bool result = true;
			DbConnection connection = null;
			try
			{
				connection = ZallaTraFactory.CreateConnection(((DbConnection)GetConnection()).ConnectionString);
				if (connection != null)
				{
					connection.Open();
				}
				// With an empty path only the provider is checked, so the Jet provider selects the
				// ACE-Access syntax and every other provider selects the Oracle syntax.
				if (IsValidODBC(string.Empty))
				{
					ZallaTraFactory.InitializeSyntax("ACE-Access");
				}
				else
				{
					ZallaTraFactory.InitializeSyntax("Oracle");
				}
				string _message = string.Empty;
				// Using &= means one failed column makes the result false, while the remaining
				// columns are still attempted.
				result &= AddColumnIfNotExisting("DbInfo", "DatabaseName", "new WChar{size = 255}", "", true, connection, out _message);
				result &= AddColumnIfNotExisting("DbInfo", "UserData1", "new WChar{size = 255}", "", true, connection, out _message);
				result &= AddColumnIfNotExisting("ActivationLog", "Offline", "Boolean", "0", true, connection, out _message);
				result &= AddColumnIfNotExisting("ActivationLog", "ComputerName", "WChar", "", true, connection, out _message);
				result &= AddColumnIfNotExisting("ActivationLog", "UserData1", "new WChar{size = 255}", "", true, connection, out _message);
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent(1, 141, "Error in InitializeDatabase()", ex.Message);
				result = false;
			}
			finally
			{
				if (connection != null)
				{
					// Closed in finally so the file is released even when a column step throws.
					connection.Close();
				}
			}
			return result;
		}

		private bool AddColumnIfNotExisting(string table, string fieldName, string dataType, string defaultValue, bool allowNull, DbConnection qlmConn, out string message)
		{
			bool result = false;
			message = string.Empty;
			// An existing column counts as success; a failed add replaces the factory's message
			// with a fixed one naming table and column.
			if (!IsDbUtils.ColumnExists(qlmConn, table, fieldName, ref message))
			{
				result = ZallaTraFactory.AddColumn(qlmConn, table, fieldName, dataType, defaultValue, string.Empty, allowNull, out message);
				if (!result)
				{
					message = $"Adding column {table}.{fieldName} to database - FAILED!";
				}
			}
			else
			{
				message = $"Table {table} already contains a column : {fieldName}";
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Returns the number of nodes released, or -1 when none qualified. A node qualifies when
		/// its activation is older than RemoveNodeTimeout minutes (-1 turns this off), or when it
		/// is offline and OfflineDuration hours have passed since OfflineStartDate.
		/// </summary>
		private int RemoveNodesOnMaxOfflineDuration()
		{
			qlmFloatingDataSet.ActivationLogDataTable activationLogDataTable = null;
			DateTime left = default(DateTime);
			TimeSpan timeSpan = default(TimeSpan);
			bool flag = false;
			int result = -1;
			if (!OperatingSystem.IsWindows())
			{
				return 0;
			}
			bool enableAutomaticRegistration = EnableAutomaticRegistration;
			// Automatic registration is switched off during the sweep and restored in finally,
			// also when the exception is rethrown.
			EnableAutomaticRegistration = false;
			try
			{
				List<string> list = new List<string>();
				activationLogDataTable = GetActivationTableAdapter().DbGetAllActivations();
				if (activationLogDataTable.Count > 0)
				{
					foreach (qlmFloatingDataSet.ActivationLogRow row in activationLogDataTable.Rows)
					{
						left = row.ActivationDate;
						timeSpan = DateTime.UtcNow - left;
						flag = false;
						if (RemoveNodeTimeout != -1 && timeSpan.TotalMinutes > RemoveNodeTimeout)
						{
							list.Add(row.NodeName);
							// The flag keeps a node that matches both rules from being listed
							// twice.
							flag = true;
						}
						if (!flag && !row.IsOfflineNull() && row.Offline)
						{
							TimeSpan timeSpan2 = DateTime.UtcNow - row.OfflineStartDate;
							// Example: offline from 10:00 with duration 24 qualifies from 10:00
							// the next day, since 24 >= 24.
							if (timeSpan2.TotalHours >= (double)row.OfflineDuration)
							{
								list.Add(row.NodeName);
							}
						}
					}
				}
				if (list.Count > 0)
				{
					result = list.Count;
					RemoveTheseNodes(list);
				}
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent(1, 148, "An error occured in RemoveNodesOnMaxOfflineDuration()", ex.Message);
				throw;
			}
			finally
			{
				EnableAutomaticRegistration = enableAutomaticRegistration;
			}
			return result;
		}

		/// <summary>
		/// Releases each listed node's row by name; the per-node row counts are not checked, and
		/// errors are logged and rethrown to the caller.
		/// </summary>
		private bool RemoveTheseNodes(List<string> nodesToUnregister)
		{
			bool result = false;
			if (!OperatingSystem.IsWindows())
			{
				return false;
			}
			try
			{
				ActivationLogTableAdapter activationTableAdapter = GetActivationTableAdapter();
				foreach (string item in nodesToUnregister)
				{
					activationTableAdapter.DbReleaseNetworkLicense(item);
				}
				return result;
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent(1, 25, "An error occured in RemoveTheseNodes()", ex.Message);
				throw;
			}
		}
	}
}
