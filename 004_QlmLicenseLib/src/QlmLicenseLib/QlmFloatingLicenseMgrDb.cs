/*
 * Manages floating license seats kept in an OLE DB database, which can be an Access file or
 * reached through another provider. The first DbInfo row holds the registered activation key,
 * computer key, computer ID, versions and database path, and each ActivationLog row records one
 * node that holds a seat. A caller first sets the path, password and provider through InitializeDb
 * or a constructor that calls it. InitializeDb also reads the registered license and adds any
 * missing columns, and after that RegisterLicense, ActivateFloatingLicense, ReleaseFloatingLicense
 * and the offline and user-data calls read and write those tables. Every database call builds a
 * new OleDbConnection from the shared dbPath, DbProvider and secDbPassword fields, so those must
 * be set before any table adapter is used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.OleDb;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using ZallaTra;
using QlmLicenseLib.qlmFloatingDataSetTableAdapters;

namespace QlmLicenseLib
{
	/// <summary>
	/// These COM attributes fix the ProgId and GUID that COM clients use to create this class, so
	/// changing either value breaks registrations that already exist.
	/// </summary>
	[ProgId("Bratelor.QlmFloatingLicenseMgrDb")]
	[Guid("41EF0AA7-C05A-4CCB-9C38-FBC2430755B5")]
	[ComVisible(true)]
	[ToolboxItem(false)]
	public class QlmFloatingLicenseMgrDb : QlmFloatingBase
	{
		#region "Constructors"

		[SupportedOSPlatform("windows")]
		public QlmFloatingLicenseMgrDb()
		{
			computerName = Environment.MachineName;
			// The validator accepts licenses for older versions than the library's own major and
			// minor version. This constructor sets no database path, so InitializeDb must run
			// before any call that opens a connection.
			lv = new QlmFloatingLicenseValidator(new QlmLicense(true, false), QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, GetMajorVersion(), GetMinorVersion());
			InitializeInstance();
			_nodeName = Environment.MachineName;
		}

		public QlmFloatingLicenseMgrDb(QlmLicense license, string nodeName)
		{
			// Unlike the two-argument overload that takes the node name first, this overload sets
			// no version handling on the validator.
			lv = new QlmFloatingLicenseValidator(license, false);
			computerName = Environment.MachineName;
			_nodeName = nodeName;
			InitializeInstance();
		}

		[SupportedOSPlatform("windows")]
		public QlmFloatingLicenseMgrDb(string nodeName, QlmLicense license)
		{
			lv = new QlmFloatingLicenseValidator(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, GetMajorVersion(), GetMinorVersion());
			computerName = Environment.MachineName;
			_nodeName = nodeName;
			InitializeInstance();
		}

		[SupportedOSPlatform("windows")]
		public QlmFloatingLicenseMgrDb(string settingsFile, string nodeName)
		{
			QlmLicense license = new QlmLicense(true);
			license.LoadSettings(Environment.ExpandEnvironmentVariables(settingsFile));

			if (!string.IsNullOrEmpty(license.FloatingDbPassword))
			{
				// If the conversion fails, the error is swallowed and secDbPassword keeps its
				// initial empty SecureString.
				try
				{
					secDbPassword = this.ToSecureString(license.FloatingDbPassword);
				}
				catch
				{
				}
			}

			lv = new QlmFloatingLicenseValidator(license, false);
			_nodeName = nodeName;
			InitializeInstance();
		}

		[SupportedOSPlatform("windows")]
		public QlmFloatingLicenseMgrDb(string dbPath, string dbPassword, string dbProvider, string settingsFile, string nodeName)
		{
			QlmLicense license = new QlmLicense(true);
			license.LoadSettings(Environment.ExpandEnvironmentVariables(settingsFile));

			// A non-empty password in the settings file takes priority over the dbPassword
			// argument.
			if (!string.IsNullOrEmpty(license.FloatingDbPassword))
			{
				dbPassword = license.FloatingDbPassword;
			}

			lv = new QlmFloatingLicenseValidator(license, false);
			_nodeName = nodeName;
			DbProvider = dbProvider;

			// InitializeDb runs with registerDb false, so it only reads the DbInfo row and
			// upgrades the schema. Its result and error message are discarded, so a bad path shows
			// up only on later calls.
			if (System.OperatingSystem.IsWindows())
			{
				InitializeDb(dbPath, dbPassword, false, out bool tmp1, out string tmp2);
			}
			InitializeInstance();
		}

		[SupportedOSPlatform("windows")]
		public QlmFloatingLicenseMgrDb(string dbPath, string dbPassword, string dbProvider, QlmLicense license, string nodeName)
		{
			lv = new QlmFloatingLicenseValidator(license, false);
			_nodeName = nodeName;
			DbProvider = dbProvider;
			// The caller supplies the license, so no password from a settings file can override
			// dbPassword here.
			InitializeDb(dbPath, dbPassword, false, out _, out _);
			InitializeInstance();
		}

		#endregion

		/// <summary>
		/// The database password, kept as a SecureString between calls. InitializeDb or the
		/// settings-file constructor replaces it, and CreateConnection turns it back into plain
		/// text each time it builds a connection string.
		/// </summary>
		private SecureString secDbPassword = new SecureString();

		/// <summary>
		/// Every constructor calls this last, so computerName is set even in the overloads that do
		/// not assign it themselves. It also calls bf on the validator's license with an empty
		/// string.
		/// </summary>
		private void InitializeInstance()
		{
			computerName = Environment.MachineName;
			lv.QlmLicense.bf(string.Empty);
		}

		/// <summary>
		/// Copies the characters one at a time and then calls MakeReadOnly, so any later AppendChar
		/// on the result throws. A null password throws ArgumentNullException, and an empty one
		/// gives an empty SecureString.
		/// </summary>
		private SecureString ToSecureString(string password)
		{
			if (password == null)
			{
				throw new ArgumentNullException("password");
			}

			SecureString secure = new SecureString();
			foreach (char t in password)
			{
				secure.AppendChar(t);
			}
			secure.MakeReadOnly();
			return secure;
		}

		#region "Interface Methods"

		/// <summary>
		/// NodeName, GetFloatingNodeName and SetFloatingNodeName all share _nodeName. IsOffline and
		/// SetOfflineModeEx use it to find this node's ActivationLog row, while the activate and
		/// release calls take their node name as an argument.
		/// </summary>
		public override string NodeName
		{
			get { return _nodeName; }
			set { _nodeName = value; }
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
				// The setter casts, so an IQlmLicense that is not a QlmLicense throws
				// InvalidCastException.
				lv.QlmLicense = (QlmLicense)value;
			}
		}

		public override string SettingsFile
		{
			set
			{
				QlmLicense license = new QlmLicense(true);
				license.LoadSettings(Environment.ExpandEnvironmentVariables(value));

				// Replaces the whole validator with one built from the loaded settings, which
				// drops any version handling an earlier constructor set. The stored database
				// password is left unchanged.
				lv = new QlmFloatingLicenseValidator(license);
			}
		}

		public override FloatingDbType DbType
		{
			get
			{
				// The match is case-insensitive on the text "jet.oledb". For example,
				// Microsoft.ACE.OLEDB.12.0 does not contain it and so falls through to DbSql.
				if (DbProvider.ToLower().Contains("jet.oledb"))
				{
					return FloatingDbType.DbMsAccess;
				}

				return FloatingDbType.DbSql;
			}
		}

		/// <summary>
		/// Used to get activation key.
		/// </summary>
		public override string GetActivationKey()
		{
			if (!System.OperatingSystem.IsWindows())
			{
				return string.Empty;
			}

			// Reads the key from the database on every call rather than using the cached
			// activationKey field. It returns an empty string when the read fails or when there is
			// no DbInfo row.
			if (GetDbData(out _, out _, out string tmp, out _, out _, out _))
			{
				return tmp;
			}

			return string.Empty;
		}

		/// <summary>
		/// Initializes the database for network licensing situations.
		/// </summary>
		/// <param name="dbPath">Path to database. If blank or null, QlmLicense.FloatingDBConnectString property must contain a valid value.</param>
		/// <param name="dbPassword">Password used to connect to DB.</param>
		/// <param name="registerDb">true if db should be registered with a license, else false.</param>
		/// <param name="licenseRegistered">Indicates if the registered license resides in the db being initialized.</param>
		/// <param name="errorMessage">Out param that tells you what error may have occured.</param>
		[SupportedOSPlatform("windows")]
		public override bool InitializeDb(string dbPath, string dbPassword, bool registerDb, out bool licenseRegistered, out string errorMessage)
		{
			bool success = false;
			licenseRegistered = false;
			errorMessage = string.Empty;

			// With an empty path it returns false at once, leaving errorMessage empty and
			// licenseRegistered false.
			if (string.IsNullOrEmpty(dbPath))
			{
				return false;
			}

			try
			{
				// The expanded path is what gets stored in dbPath, and ValidateDbConfiguration
				// later compares the path stored in the database against it.
				var dbPathToUse = Environment.ExpandEnvironmentVariables(dbPath);

				// An Access file must exist and must not be read-only, because activations write
				// to it. Each failure throws into the catch below, which turns it into a false
				// result with a message.
				if (IsAccessDb(dbPathToUse))
				{
					if (!File.Exists(dbPathToUse))
					{
						throw new Exception(string.Format(Resources.Res_FileDoesNotExist, dbPathToUse));
					}

					if ((File.GetAttributes(dbPathToUse) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
					{
						throw new Exception(string.Format(Resources.Res_Floating_FileIsNotWritable, dbPathToUse));
					}
				}

				// dbPath and the password must be set before DetectDbProvider, because
				// TestProvider opens a connection through CreateConnection, which reads both
				// fields.
				this.dbPath = dbPathToUse;
				secDbPassword = IsLangResource.StringToSecureString(dbPassword);
				// The return value is ignored. For a path that is not an Access database,
				// DbProvider keeps whatever value it already had.
				DetectDbProvider(dbPathToUse);

				string dbPathInDb,
						dbDecryptedPathInDb,
						activationKey,
						computerKey,
						computerID;

				int majorVersion,
					minorVersion;

				// A failed read stops initialization only when registering. Otherwise the outputs
				// stay empty, so licenseRegistered comes out false and the schema upgrade still
				// runs.
				if (!GetDbDataEx1(out dbPathInDb, out dbDecryptedPathInDb, out activationKey, out computerKey, out computerID, out majorVersion, out minorVersion, out errorMessage))
				{
					if (registerDb)
					{
						throw new Exception(string.Format(Resources.Res_Floating_FailedToConnectToDB, dbPath, DbProvider));
					}
				}

				//sometimes a DB can exist witout a license being registered
				licenseRegistered = !string.IsNullOrEmpty(activationKey);
				// The cached key fields are overwritten only when the database holds a key, so a
				// database with no registered license leaves any earlier values in place.
				if (licenseRegistered)
				{
					this.activationKey = activationKey;
					this.computerKey = computerKey;
					this.computerID = computerID;
					this.majorVersion = majorVersion;
					this.minorVersion = minorVersion;

					// The validator lv is given the version recorded in the database, replacing
					// the version it was built with.
					lv.MajorVersion = majorVersion;
					lv.MinorVersion = minorVersion;
				}

				// The schema upgrade runs on every initialization, whether or not registerDb is
				// set, and its result is ignored.
				UpdateDbToLatestVersion();

				if (registerDb)
				{
					//check to see if DB already exists
					qlmFloatingDataSetTableAdapters.DbInfoTableAdapter ta = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();
					ta.Connection = CreateConnection();
					// GetNumberOfRecords returns an int?. A null count does not equal 0, so it
					// takes the update branch rather than inserting a row.
					int? recordsCount = ta.GetNumberOfRecords();
					int x = 0;
					if (recordsCount == x)
					{
						// Inserts a DbInfo row with empty key fields but with the path and the
						// library version. RegisterLicense fills in the key fields later.
						success = ta.DbRegisterLicense(0, "QlmLicenseLib", DateTime.UtcNow, string.Empty, string.Empty, string.Empty, dbPathToUse, GetMajorVersion(), GetMinorVersion()) > 0;
					}
					else
					{
						success = ta.DbUpdateDbPath(dbPathToUse) > 0;
					}
				}
				else
				{
					success = true;
				}

				if (success)
				{
					// StoreFloatingLicenseLocation is called only after a successful
					// initialization.
					StoreFloatingLicenseLocation();
				}
			}
			catch (Exception ex)
			{
				// No exception leaves this method. The caller sees failures only through the false
				// result and errorMessage.
				QlmLicense.LogEvent(1, 5, "QlmFloatingDb.InitializeDb", ex.Message);
				errorMessage = ex.Message;
			}

			return success;
		}

		/// <summary>
		/// Used to register a floating license with database.
		/// </summary>
		/// <param name="activationKey">An activation key the exists within the DB, or was obtained from the activation engine.</param>
		[SupportedOSPlatform("windows")]
		public override bool RegisterLicense(string activationKey, string computerKey, string computerID)
		{
			// Inserts the first DbInfo row if none exists, and otherwise updates the key fields
			// and version in place. All values are trimmed, so a null argument, or a dbPath never
			// set by InitializeDb, throws from Trim. Exceptions are not caught here.
			qlmFloatingDataSetTableAdapters.DbInfoTableAdapter dbInfoTable = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();
			dbInfoTable.Connection = CreateConnection();
			//check to see if DB already exists
			qlmFloatingDataSet.DbInfoDataTable x = dbInfoTable.GetData();

			int res = 0;
			if (x.Rows.Count == 0)
			{
				res = dbInfoTable.DbRegisterLicense(0, "QlmLicenseLib", DateTime.UtcNow, activationKey.Trim(), computerKey.Trim(), computerID.Trim(), dbPath.Trim(), GetMajorVersion(), GetMinorVersion());
			}
			else
			{
				res = dbInfoTable.DbUpdateLicense(activationKey.Trim(), computerKey.Trim(), computerID.Trim(), GetMajorVersion(), GetMinorVersion());
			}

			return res > 0;
		}

		[SupportedOSPlatform("windows")]
		public override bool UnregisterLicense()
		{
			// Clears the license by writing empty key fields and -1 versions. If there is no row,
			// it inserts such an empty row instead.
			qlmFloatingDataSetTableAdapters.DbInfoTableAdapter dbInfoTable = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();
			dbInfoTable.Connection = CreateConnection();
			//check to see if DB already exists
			qlmFloatingDataSet.DbInfoDataTable x = dbInfoTable.GetData();

			int res = 0;
			if (x.Rows.Count == 0)
			{
				res = dbInfoTable.DbRegisterLicense(0, "QlmLicenseLib", DateTime.UtcNow, string.Empty, string.Empty, string.Empty, string.Empty, -1, -1);
			}
			else
			{
				res = dbInfoTable.DbUpdateLicense(string.Empty, string.Empty, string.Empty, -1, -1);
				// The stored path is cleared only after the key fields are cleared, and the result
				// reflects only the key update. With an empty path, ValidateDbConfiguration then
				// reports the configuration as not initialized.
				if (res > 0)
				{
					dbInfoTable.DbUpdateDbPath(string.Empty);
				}
			}

			return res > 0;
		}

		public override QlmActivationStatus ActivateFloatingLicense(string nodeName, out string message)
		{
			QlmActivationStatus res = QlmActivationStatus.NoMoreLicenses;
			message = string.Empty;

			// The checks run in this order: platform, database path match, license validity, and
			// then the node lookup. Each failure returns its own status before any row is touched.
			if (!System.OperatingSystem.IsWindows())
			{
				return QlmActivationStatus.DbNotFound;
			}

			// The time is captured once, so every write in this call uses the same UTC timestamp.
			DateTime dtNow = DateTime.UtcNow;

			if (!ValidateDbConfiguration(out message))
			{
				return QlmActivationStatus.DbNotFound;
			}

			// This gives the seat count from the license and the number of ActivationLog rows now
			// present.
			if (!ValidateLicense(out int intTotalNumLicenses, out int intNumActiveLicenses, out message))
			{
				return QlmActivationStatus.InvalidLicense;
			}

			QlmLicenseLib.qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter ta = CreateActivationLogAdapter();

			qlmFloatingDataSet.ActivationLogDataTable t = ta.DbGetActivationByNodeName(nodeName);
			qlmFloatingDataSet.ActivationLogRow row = null;
			if (t.Rows.Count > 0)
			{
				// Only the first row for the node name is used.
				row = (qlmFloatingDataSet.ActivationLogRow)t.Rows[0];
			}

			if (t.Rows.Count > 0)
			{
				if (row != null)
				{
					//user already activated on this machine
					NodeInfo node = ToNodeInfo(row);
					if (node != null)
					{
						int downloadFreq;
						string containerPath = string.Empty;
						// While an offline period is still running, the row is left alone and its
						// activation date is not refreshed. Once the period has expired, the local
						// offline state is switched off and the row is reset by the same call used
						// in the other branches.
						if (node.Offline)
						{
							//does node offline duration still make sense
							if (HasOfflineExpired(node.OfflineStartDate, node.OfflineDuration, out downloadFreq, out containerPath))
							{
								//expired, program is no longer in offline mode, update DB
								base.SetOfflineModeEx(false, -1, out containerPath);
								ta.DbUpdateSatus(dtNow, false, DateTime.MinValue, -1, nodeName);
							}
						}
						else
						{
							//update latest activation time
							ta.DbUpdateSatus(dtNow, false, DateTime.MinValue, -1, nodeName);
						}
					}
					else
					{
						//update latest activation time
						ta.DbUpdateSatus(dtNow, false, DateTime.MinValue, -1, nodeName);
					}
				}
				// AlreadyActivated is returned whether or not a reset ran. The message names this
				// machine's computerName, not nodeName.
				res = QlmActivationStatus.AlreadyActivated;
				message = String.Format(Resources.Res_Floating_LicenseAlreadyActivated, computerName);
			}
			else
			{
				int numActiveLicenses = 0;
				// Worked example: with 5 seats and 5 active rows, 5 - 5 = 0 < 1, so stale nodes
				// are purged. If 2 are removed, 5 - 5 + 2 = 2 and activation goes ahead. If none
				// are removed, RemoveStaleNodes returns -1, which gives 5 - 5 - 1 = -1, so the
				// result is NoMoreLicenses.
				if ((intTotalNumLicenses - intNumActiveLicenses) < 1)
				{
					//attemp to delete any stale licenses
					numActiveLicenses = this.RemoveStaleNodes();
				}

				if (intTotalNumLicenses - intNumActiveLicenses + numActiveLicenses < 1)
				{
					//No more licenses
					res = QlmActivationStatus.NoMoreLicenses;
					message = string.Format(Resources.Res_Floating_NoMoreLicenses, intTotalNumLicenses);
				}
				else
				{
					//update database with new license user
					if (ta.DbActivateNetworkLicense(computerName, nodeName, dtNow, dtNow, 1, string.Empty, false, DateTime.MinValue) > 0)
					{
						message = String.Format(Resources.Res_Floating_LicenseActivated, computerName);
						res = QlmActivationStatus.Activated;
					}
					else
					{
						res = QlmActivationStatus.FailedToActivate;
					}
				}
			}
			return res;
		}

		public override bool ReleaseFloatingLicense(string nodeName, out string message)
		{
			message = string.Empty;

			if (!System.OperatingSystem.IsWindows())
			{
				return false;
			}

			bool res = false;

			//check if offline
			bool wasOffline;
			string errorMsg;
			// A node that is offline keeps its seat, so release is refused until its offline
			// period ends or offline mode is turned off.
			if (IsOffline(out wasOffline, out errorMsg))
			{
				message = Resources.Res_Floating_DidNotReleaseBecauseOffline;
				return false;
			}

			try
			{
				// This does not check the database configuration first, and success means at least
				// one row was affected.
				res = CreateActivationLogAdapter().DbReleaseNetworkLicense(nodeName) > 0;
				if (res)
				{
					message = string.Format(Resources.Res_Floating_LicenseReleased, computerName);
				}
				else
				{
					message = string.Format(Resources.Res_Floating_FailedToReleaseLicense, computerName);
				}
			}
			catch (Exception ex)
			{
				// Exceptions are not rethrown. They are folded into the message, and the result
				// stays false.
				message = string.Format(Resources.Res_Floating_FailedToReleaseLicenseError, computerName, ex.Message);
			}

			return res;
		}

		public override QlmActivationStatus IsFloatingLicenseActivated(string nodeName, out string message)
		{
			QlmActivationStatus res = QlmActivationStatus.NotActivated;
			message = string.Empty;

			if (!System.OperatingSystem.IsWindows())
			{
				return QlmActivationStatus.DbNotFound;
			}

			if (!ValidateDbConfiguration(out message))
			{
				return QlmActivationStatus.DbNotFound;
			}

			// Only checks whether a row exists for nodeName. It neither validates the license nor
			// checks whether an offline period has expired.
			int numActivations = CreateActivationLogAdapter().DbGetActivationByNodeName(nodeName).Count;
			if (numActivations > 0)
			{
				res = QlmActivationStatus.AlreadyActivated;
				message = string.Format(Resources.Res_Floating_LicenseAlreadyActivated, nodeName);
			}
			else
			{
				message = string.Format(Resources.Res_Floating_LicenseNotActivated, nodeName);
			}

			return res;
		}


		public override string GetActivatedLicenses(out string message)
		{
			message = string.Empty;
			string xml = string.Empty;

			if (!System.OperatingSystem.IsWindows())
			{
				return string.Empty;
			}

			try
			{
				QlmLicenseLib.qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter ta = CreateActivationLogAdapter();
				if (ta != null)
				{
					// Produces one root element with one Node element per activation row. When
					// there are no rows, the result is an empty string, just as on failure, so the
					// caller tells the two apart by message.
					qlmFloatingDataSet.ActivationLogDataTable t = ta.DbGetAllActivations();
					if (t != null)
					{
						if (t.Rows.Count > 0)
						{
							IsXmlArgument xArg = new IsXmlArgument();
							xArg.AddFullElement("QlmFloatingLicenseManager");
							foreach (qlmFloatingDataSet.ActivationLogRow activationRow in t.Rows)
							{
								xArg.AddFullElement("Node");
								DateTime dtTemp;
								xArg.AddAttribute("NodeName", activationRow["NodeName"].ToString().Trim());
								dtTemp = activationRow.ActivationDate;
								// Dates use QlmLicense.DATE_FORMAT with the invariant culture, so
								// the XML does not change with the machine's locale.
								xArg.AddAttribute("ActivationDate", dtTemp.ToString(QlmLicense.DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture));
								if (!activationRow.IsOfflineNull())
								{
									xArg.AddAttribute("OfflineMode", activationRow.Offline.ToString());
								}
								else
								{
									// Null columns get fixed defaults: "False" for offline mode,
									// DateTime.MinValue for the start date, and "0" for the
									// duration.
									xArg.AddAttribute("OfflineMode", "False");
								}
								if (!activationRow.IsOfflineStartDateNull())
								{
									dtTemp = activationRow.OfflineStartDate;
									xArg.AddAttribute("OfflineStartDate", dtTemp.ToString(QlmLicense.DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture));
								}
								else
								{
									xArg.AddAttribute("OfflineStartDate", DateTime.MinValue.ToString(QlmLicense.DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture));
								}
								if (!activationRow.IsOfflineDurationNull())
								{
									int offlineDuration = (int)activationRow.OfflineDuration;
									xArg.AddAttribute("OfflineDuration", offlineDuration.ToString());
								}
								else
								{
									xArg.AddAttribute("OfflineDuration", "0");
								}
								xArg.EndFullElement();
							}

							xArg.EndFullElement();
							xml = xArg.GetStringFragment();
						}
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
				QlmLicense.LogEvent(4, 40, "QlmFloatingDbMgr.GetActivatedLicenses", ex.Message);
			}

			return xml;
		}

		/// <summary>
		/// Looks only at the extension, without regard to case, and does not check that the file
		/// exists. For example, data.MDB passes and data.accdb.bak fails.
		/// </summary>
		public override bool IsDbFileValid(string dbFile)
		{
			if ((string.Compare(Path.GetExtension(dbFile), ".accdb", true) == 0) ||
				(string.Compare(Path.GetExtension(dbFile), ".mdb", true) == 0))
			{
				return true;
			}
			return false;
		}

		public override bool IsOffline(out bool wasOffline, out string errorMessage)
		{
			var res = false;
			errorMessage = string.Empty;
			wasOffline = false;
			try
			{
				//quick method, but offline mode may not be correct based on prog frequency, 
				//peform this operation filrst, as many times, we can exit early
				if (base.IsOffline(out wasOffline, out errorMessage))
				{
					res = true;
				}

				if (!res)
				{
					//do intensive validation, and get the values from the db, as the prog file could be manipulated
					NodeInfo node = GetCurrentNode();

					if (node != null)
					{
						if (node.Offline)
						{
							res = !HasOfflineExpired(node.OfflineStartDate, node.OfflineDuration, out _, out errorMessage);
						}
					}
				}
			}
			catch (Exception)
			{
			}

			return res;
		}

		public override bool SetOfflineMode(bool offline, out string errorMessage)
		{
			// Uses the license's maximum offline duration as the requested duration.
			return SetOfflineModeEx(offline, lv.QlmLicense.FloatingLicenseMaxOfflineDuration, out errorMessage);
		}

		public override bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
		{
			bool res = false;
			errorMessage = string.Empty;

			if (!System.OperatingSystem.IsWindows())
			{
				return false;
			}

			try
			{
				// Only values above the maximum are capped. For example, with a maximum of 72, a
				// request of 100 becomes 72, while values below the maximum pass through
				// unchanged. RemoveStaleNodes compares this value against elapsed hours.
				if (offlineDuration > lv.QlmLicense.FloatingLicenseMaxOfflineDuration)
				{
					offlineDuration = lv.QlmLicense.FloatingLicenseMaxOfflineDuration;
				}

				// The base class's local offline state is set first, and the row for _nodeName is
				// written only if that succeeds.
				if (base.SetOfflineModeEx(offline, offlineDuration, out errorMessage))
				{
					res = CreateActivationLogAdapter().SetOfflineMode(offline, DateTime.UtcNow, offlineDuration, _nodeName) > 0;
				}
			}
			catch (Exception ex)
			{
				errorMessage += ex.Message;
			}

			return res;
		}

		[SupportedOSPlatform("windows")]
		public override bool GetUserData1(out string userData1, out string errorMsg)
		{
			userData1 = string.Empty;
			errorMsg = string.Empty;
			var success = false;

			try
			{
				QlmLicenseLib.qlmFloatingDataSetTableAdapters.DbInfoTableAdapter ta = new DbInfoTableAdapter();
				ta.Connection = CreateConnection();
				// Reads the database-wide value from the first DbInfo row and passes it through g
				// before returning it.
				qlmFloatingDataSet.DbInfoDataTable t = ta.GetUserData1();

				if (t != null && t.Rows.Count > 0)
				{
					qlmFloatingDataSet.DbInfoRow row = (qlmFloatingDataSet.DbInfoRow)t.Rows[0];

					// If rows exist but the column is null, the result is false and errorMsg stays
					// empty.
					if (!row.IsUserData1Null())
					{
						userData1 = g(row.UserData1);
						success = true;
					}
				}
				else
				{
					errorMsg = Resources.Res_Floating_NoUserDataStored;
				}
			}
			catch (Exception ex)
			{
				errorMsg = ex.Message;
			}

			return success;
		}

		[SupportedOSPlatform("windows")]
		public override bool SetUserData1(string userData1, out string errorMsg)
		{
			errorMsg = string.Empty;
			var success = false;

			try
			{
				qlmFloatingDataSetTableAdapters.DbInfoTableAdapter ta = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();
				ta.Connection = CreateConnection();

				// The value is passed through f before it is stored with the current UTC time, and
				// GetUserData1 passes what it reads through g. A DbInfo table with no row to
				// update gives the fixed failure message.
				if (ta.SetUserData1(f(userData1), DateTime.UtcNow) > 0)
				{
					success = true;
				}
				else
				{
					errorMsg = "Failed to store user data.";
				}
			}
			catch (Exception ex)
			{
				errorMsg = ex.Message;
			}

			return success;
		}

		public override bool GetUserData1PerNode(string nodeName, out string userData1, out string errorMsg)
		{
			userData1 = string.Empty;
			errorMsg = string.Empty;
			var success = false;

			try
			{
				QlmLicenseLib.qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter ta = new ActivationLogTableAdapter();
				ta.Connection = CreateConnection();
				// Same as GetUserData1, but it reads from the ActivationLog row for nodeName, so a
				// node without an activation gets the no-user-data message.
				qlmFloatingDataSet.ActivationLogDataTable t = ta.DbGetActivationByNodeName(nodeName);

				if (t != null && t.Rows.Count > 0)
				{
					qlmFloatingDataSet.ActivationLogRow row = (qlmFloatingDataSet.ActivationLogRow)t.Rows[0];
					if (!row.IsUserData1Null())
					{
						userData1 = g(row.UserData1);
						success = true;
					}
				}
				else
				{
					errorMsg = Resources.Res_Floating_NoUserDataStored;
				}
			}
			catch (Exception ex)
			{
				errorMsg = ex.Message;
			}

			return success;
		}

		[SupportedOSPlatform("windows")]
		public override bool SetUserData1PerNode(string nodeName, string userData1, out string errorMsg)
		{
			errorMsg = string.Empty;
			var success = false;

			try
			{
				QlmLicenseLib.qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter ta = new ActivationLogTableAdapter();
				ta.Connection = CreateConnection();
				// Zero affected rows, for example for a node that has never activated, gives the
				// fixed failure message.
				if (ta.SetUserData1(f(userData1), nodeName) > 0)
				{
					success = true;
				}
				else
				{
					errorMsg = "Failed to store user data.";
				}
			}
			catch (Exception ex)
			{
				errorMsg = ex.Message;
			}
			return success;
		}
		#endregion

		#region "Private Methods"


		[SupportedOSPlatform("windows")]
		private OleDbConnection CreateConnection()
		{
			// A new, unopened connection is built on every call, so adapters never share a
			// connection object.
			OleDbConnection cn = new OleDbConnection();
			// Jet providers take the password under the key "Jet OLEDB:Database Password", while
			// other providers use "Password". The log entry records the provider and path but not
			// the password.
			if (DbProvider.ToLower().Contains("jet.oledb"))
			{
				cn.ConnectionString = String.Format("Provider={0}; Data Source={1}; Jet OLEDB:Database Password='{2}'", new object[] { DbProvider, dbPath, IsLangResource.SecureStringToString(secDbPassword) });
				QlmLicense.LogEvent(4, 30, "QlmFloatingDb.c", string.Format("Provider:{0}  Data Source:{1}", DbProvider, dbPath));
			}
			else
			{
				cn.ConnectionString = String.Format("Provider={0}; Data Source={1}; Password='{2}'", new object[] { DbProvider, dbPath, IsLangResource.SecureStringToString(secDbPassword) });
				QlmLicense.LogEvent(4, 35, "QlmFloatingDb.c", string.Format("Provider:{0}  Data Source:{1}", DbProvider, dbPath));
			}
			return cn;
		}

		[SupportedOSPlatform("windows")]
		public override bool GetDbData(out string _dbPathInDb, out string _dbDecryptedPathInDb, out string _activationKey, out string _computerKey, out string _computerID, out string _errorMessage)
		{
			int tmp1;
			int tmp2;

			// Calls GetDbDataEx1 and discards the major and minor version.
			return GetDbDataEx1(out _dbPathInDb, out _dbDecryptedPathInDb, out _activationKey, out _computerKey, out _computerID, out tmp1, out tmp2, out _errorMessage);
		}

		[SupportedOSPlatform("windows")]
		public override bool GetDbDataEx1(out string _dbPathInDb, out string _dbDecryptedPathInDb, out string _activationKey, out string _computerKey, out string _computerID, out int _majorVersion, out int _minorVersion, out string _errorMessage)
		{
			bool success = false;

			//set local vars to defaults
			_activationKey = string.Empty;
			_dbPathInDb = string.Empty;
			_dbDecryptedPathInDb = string.Empty;
			_computerID = string.Empty;
			_computerKey = string.Empty;
			_majorVersion = -1;
			_minorVersion = -1;
			_errorMessage = string.Empty;

			try
			{
				qlmFloatingDataSet.DbInfoDataTable t = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter() { Connection = CreateConnection() }.GetData();
				qlmFloatingDataSet.DbInfoRow row = null;

				if (t != null)
				{
					if (t.Count > 0)
					{
						row = (qlmFloatingDataSet.DbInfoRow)t.Rows[0];
					}

					if (row != null)
					{
						_activationKey = row[qlmFloatingDataSet.DbInfoColumns.ActivationKey].ToString().Trim();
						_computerKey = row[qlmFloatingDataSet.DbInfoColumns.ComputerKey].ToString().Trim();
						_computerID = row["ComputerID"].ToString().Trim();
						if (!row.IsMajorVersionNull())
						{
							_majorVersion = (int)row["MajorVersion"];
						}
						if (!row.IsMinorVersionNull())
						{
							_minorVersion = (int)row["MinorVersion"];
						}
						_dbPathInDb = row["DbPath"].ToString().Trim();
						// The decrypted path output is the stored path unchanged.
						_dbDecryptedPathInDb = _dbPathInDb;
					}
					// The result is true whenever the table was read, even when it has no row.
					// Callers find out whether a license is registered from whether the activation
					// key is empty.
					success = true;
				}
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent(1, 10, "GetDbData", ex.Message);
				_errorMessage = ex.Message;
			}

			return success;
		}

		/// <summary>
		/// Private method that auto detects the db connection type.
		/// </summary>
		private bool DetectDbProvider(string dbPath)
		{
			// Acts only when IsAccessDb reports an Access database. For .accdb it tries ACE first
			// and then Jet; for .mdb it tries only Jet. If every test fails, DbProvider stays Jet
			// and the result is false.
			bool success = false;

			if (!System.OperatingSystem.IsWindows())
			{
				return false;
			}

			if (IsAccessDb(dbPath))
			{

				// Path.GetExtension keeps the leading dot, so this test compares against ".accdb"
				// with the dot.
				if (Path.GetExtension(dbPath).ToLower().StartsWith(".accdb"))
				{
					DbProvider = "Microsoft.ACE.OLEDB.12.0";
					if (TestProvider(DbProvider))
					{
						return true;
					}
				}

				DbProvider = "Microsoft.Jet.OLEDB.4.0";
				if (TestProvider(DbProvider))
				{
					return true;
				}

			}

			return success;
		}

		[SupportedOSPlatform("windows")]
		private bool TestProvider(string testProvider)
		{
			// Tests whatever DbProvider the caller has just assigned, since CreateConnection reads
			// that field. Only an exception with the one HRESULT checked here marks the provider
			// as failing. Any other exception, such as a bad password, still returns true.
			bool res = true;
			try
			{
				qlmFloatingDataSetTableAdapters.DbInfoTableAdapter ta = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();
				using (ta)
				{
					ta.Connection = CreateConnection();
					ta.GetData();
				}
			}
			catch (Exception ex)
			{
				if (System.Runtime.InteropServices.Marshal.GetHRForException(ex) == -2146233079)
				{
					res = false;
				}
			}
			return res;
		}

		[SupportedOSPlatform("windows")]
		private bool ValidateDbConfiguration(out string message)
		{
			bool success = false;
			message = string.Empty;

			try
			{
				qlmFloatingDataSetTableAdapters.DbInfoTableAdapter ta = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();

				ta.Connection = CreateConnection();

				qlmFloatingDataSet.DbInfoDataTable t = ta.GetData();
				qlmFloatingDataSet.DbInfoRow row = null;

				if (t.Count > 0)
				{
					row = (qlmFloatingDataSet.DbInfoRow)t.Rows[0];

					if (row != null)
					{
						activationKey = row[qlmFloatingDataSet.DbInfoColumns.ActivationKey].ToString().Trim();
						computerKey = row[qlmFloatingDataSet.DbInfoColumns.ComputerKey].ToString().Trim();
						computerID = row["ComputerID"].ToString().Trim();

						string dbPathInDb;
						dbPathInDb = row[qlmFloatingDataSet.DbInfoColumns.DbPath].ToString().Trim();

						if (!string.IsNullOrEmpty(dbPathInDb))
						{
							// The comparison ignores case and uses the expanded dbPath. For
							// example, C:\Data\q.mdb matches c:\data\Q.MDB, but a different path
							// string to the same file does not.
							if (string.Compare(dbPathInDb, dbPath, true) == 0)
							{
								success = true;
							}
							else
							{
								message = Resources.Res_Floating_MismatchedDbNames + dbPathInDb;
							}
						}
						else
						{
							message = Resources.Res_Floating_LicenseConfigurationIsNotInitialized;
						}
					}
					else
					{
						message = Resources.Res_Floating_LicenseConfigurationIsNotInitialized;
					}

				}
				else
				{
					message = Resources.Res_Floating_LicenseConfigurationIsNotInitialized;
				}
			}
			catch (Exception ex)
			{
				message = ex.Message;
			}

			return success;
		}

		/// <summary>
		/// Copies only the non-null columns. If a copy throws, the partly filled node is still
		/// returned; a null row gives null.
		/// </summary>
		private NodeInfo ToNodeInfo(qlmFloatingDataSet.ActivationLogRow row)
		{
			NodeInfo nD = null;
			if (row != null)
			{
				try
				{
					nD = new NodeInfo();
					nD.NodeName = row.NodeName;
					if (!row.IsActivationDateNull())
					{
						nD.ActivationDate = row.ActivationDate;
					}
					if (!row.IsComputerNameNull())
					{
						nD.ComputerName = row.ComputerName;
					}
					if (!row.IsOfflineNull())
					{
						nD.Offline = row.Offline;
					}
					if (!row.IsOfflineStartDateNull())
					{
						nD.OfflineStartDate = row.OfflineStartDate;
					}
					if (!row.IsOfflineDurationNull())
					{
						nD.OfflineDuration = row.OfflineDuration;
					}
				}
				catch
				{
				}
			}
			return nD;
		}

		private NodeInfo GetCurrentNode()
		{
			NodeInfo node = null;
			qlmFloatingDataSet.ActivationLogRow row = null;

			if (!System.OperatingSystem.IsWindows())
			{
				return null;
			}

			try
			{
				// Looks up this instance's _nodeName. Any error, or no matching row, gives null.
				qlmFloatingDataSet.ActivationLogDataTable t = CreateActivationLogAdapter().DbGetActivationByNodeName(_nodeName);
				if (t.Count > 0)
				{
					row = (qlmFloatingDataSet.ActivationLogRow)t.Rows[0];
				}
				if (row != null)
				{
					node = this.ToNodeInfo(row);
				}
			}
			catch (Exception)
			{
			}

			return node;
		}

		public override bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
		{
			bool res = false;
			totalNumLicenses = 0;
			numActiveLicenses = 0;
			errorMsg = string.Empty;

			if (!System.OperatingSystem.IsWindows())
			{
				errorMsg = Resources.Res_Floating_NoLicenseRegistered;
				return false;
			}

			// Depends on activationKey having been filled by InitializeDb or
			// ValidateDbConfiguration. If it is empty, the validator is never called.
			if (string.IsNullOrEmpty(activationKey))
			{
				errorMsg = Resources.Res_Floating_NoLicenseRegistered;
				return false;
			}

			bool bwasrestarted = false;

			if (lv.ValidateLicense(activationKey, computerKey, computerID, ref bwasrestarted, ref errorMsg))
			{
				// The total comes from the license, and the active count is the current number of
				// ActivationLog rows.
				totalNumLicenses = lv.QlmLicense.NumberOfLicenses;
				QlmLicenseLib.qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter ta = CreateActivationLogAdapter();
				numActiveLicenses = (int)ta.DbGetActivationCount();

				res = true;
			}

			return res;
		}

		[SupportedOSPlatform("windows")]
		private QlmLicenseLib.qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter CreateActivationLogAdapter()
		{
			QlmLicenseLib.qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter lta =
				new QlmLicenseLib.qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter();
			lta.Connection = CreateConnection();

			return lta;
		}

		private bool IsAccessDb(string dbPath)
		{
			// Returns true whenever the provider is already Jet, whatever the path. Otherwise the
			// file must exist and end in .mdb or .accdb.
			bool bDbPath = DbProvider.ToLower().Contains("jet.oledb");
			if (!bDbPath)
			{
				if (!string.IsNullOrEmpty(dbPath))
				{
					if (File.Exists(dbPath))
					{
						string s = Path.GetExtension(dbPath).ToLower();
						//need to check for both file extensions
						if ((s == ".mdb") || (s == ".accdb"))
						{
							bDbPath = true;
						}
					}
				}
			}

			return bDbPath;
		}

		/// <summary>
		/// Verify that all required columns exist, and add any missing columns.
		/// </summary>
		[SupportedOSPlatform("windows")]
		private bool UpdateDbToLatestVersion()
		{
			bool success = true;
			System.Data.Common.DbConnection _dbConnection = null;
			try
			{
				// A separate DbConnection is built from the same connection string through
				// ZallaTraFactory and opened, then closed in finally.
				_dbConnection = ZallaTraFactory.CreateConnection(CreateConnection().ConnectionString);
				if (_dbConnection != null)
				{
					_dbConnection.Open();
				}

				// The stored path is checked along with the provider name, so an Access file
				// opened with the ACE provider selects the OleDb syntax here.
				if (IsAccessDb(dbPath))
				{
					ZallaTraFactory.InitializeSyntax("System.Data.OleDb");
				}
				else
				{
					ZallaTraFactory.InitializeSyntax("System.Data.SqlClient");
				}

				string errorMsg = string.Empty;
				// Using &= means every column is attempted even after one fails, and the result is
				// false if any of them failed. errorMsg is overwritten by each call.
				success &= AddColumnIfMissing(
						   qlmFloatingDataSet.ActivationLogColumns.TableName,
						   qlmFloatingDataSet.ActivationLogColumns.OfflineDuration,
						   "INT",
						   "0",
						   true,
						   _dbConnection,
						   out errorMsg
						   );

				success &= AddColumnIfMissing(
						   qlmFloatingDataSet.ActivationLogColumns.TableName,
						   qlmFloatingDataSet.ActivationLogColumns.OfflineStartDate,
						   "DATETIME",
						   string.Empty,
						   true,
						   _dbConnection,
						   out errorMsg
						   );

				success &= AddColumnIfMissing(
							qlmFloatingDataSet.ActivationLogColumns.TableName,
							qlmFloatingDataSet.ActivationLogColumns.Offline,
							"BIT",
							string.Empty,
							true,
							_dbConnection,
							out errorMsg
							);

				success &= AddColumnIfMissing(
				   qlmFloatingDataSet.DbInfoColumns.TableName,
				   qlmFloatingDataSet.DbInfoColumns.MajorVersion,
				   "INT",
					string.Empty,
					true,
					_dbConnection,
					out errorMsg
				);

				success &= AddColumnIfMissing(
				   qlmFloatingDataSet.DbInfoColumns.TableName,
				   qlmFloatingDataSet.DbInfoColumns.MinorVersion,
				   "INT",
					string.Empty,
					true,
					_dbConnection,
					out errorMsg
				);
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent(1, 10, "UpdateFloatingDbToLatestVersion", ex.Message);
				success = false;
			}
			finally
			{
				_dbConnection?.Close();
			}

			return success;
		}

		private bool AddColumnIfMissing(string table, string fieldName, string dataType, string defaultValue, bool allowNull, System.Data.Common.DbConnection qlmConn, out string message)
		{
			bool success = false;
			message = string.Empty;

			//first check if field already exists, and if it does, get out
			if (!IsDbUtils.ColumnExists(qlmConn, table, fieldName, ref message))
			{
				// The column exists check comes first, so running this repeatedly is harmless. A
				// column that already exists counts as success.
				success = ZallaTraFactory.AddColumn(qlmConn, table, fieldName, dataType, defaultValue, string.Empty, allowNull, out message);
				if (success)
				{
					message = string.Format("Added {0}.{1}.", table, fieldName);
				}
			}
			else
			{
				message = string.Format("{0}.{1} already exists.", table, fieldName);
				success = true;
			}

			return success;
		}

		/// <summary>
		/// Removes stale nodes in the database. Returns the number of nodes removed.
		/// </summary>
		private int RemoveStaleNodes()
		{
			if (!System.OperatingSystem.IsWindows())
			{
				return 0;
			}

			int res = -1;
			// Automatic registration is switched off during the purge and restored in finally,
			// even when an exception is rethrown.
			bool bOldRegistrationEnabled = EnableAutomaticRegistration;
			EnableAutomaticRegistration = false;

			try
			{
				List<string> nodesToUnregister = new List<string>();

				qlmFloatingDataSet.ActivationLogDataTable t = CreateActivationLogAdapter().DbGetAllActivations();
				DateTime activationTimeConverted;
				TimeSpan ts;

				if (t.Count > 0)
				{
					foreach (qlmFloatingDataSet.ActivationLogRow row in t.Rows)
					{
						bool bStaleLicense = false;

						activationTimeConverted = row.ActivationDate;
						// A value of -1 turns off the age test. For example, with a timeout of 60,
						// a node activated 90 minutes ago is stale. Repeat activations in
						// ActivateFloatingLicense refresh the activation date and so keep a node
						// from going stale.
						if (RemoveNodeTimeout != -1)
						{
							ts = DateTime.UtcNow - activationTimeConverted;
							if (ts.TotalMinutes > RemoveNodeTimeout)
							{
								nodesToUnregister.Add(row.NodeName);
								bStaleLicense = true;
							}
						}

						// A node already marked stale by age is skipped here, so it is never added
						// twice.
						if (!bStaleLicense)
						{
							if (!row.IsOfflineNull() && row.Offline)
							{
								ts = DateTime.UtcNow - row.OfflineStartDate;
								// The offline duration is in hours. For example, a node that went
								// offline 50 hours ago with a duration of 48 is released.
								if (ts.TotalHours >= row.OfflineDuration)
								{
									nodesToUnregister.Add(row.NodeName);
								}
							}
						}
					}
				}

				if (nodesToUnregister.Count > 0)
				{
					// Returns the number of nodes collected, or -1 when there were none.
					// ActivateFloatingLicense adds this value to its free-seat count.
					res = nodesToUnregister.Count;
					ReleaseNodes(nodesToUnregister);
				}
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent(1, 20, "QlmFloatingDb.RemoveInActiveNodes", ex.Message);
				throw;
			}
			finally
			{
				EnableAutomaticRegistration = bOldRegistrationEnabled;
			}
			return res;
		}

		/// <summary>
		/// Removes nodes inside data store for specified nodes.
		/// </summary>
		/// <param name="nodesToUnregister">List of nodes to unregister.</param>
		private bool ReleaseNodes(List<string> nodesToUnregister)
		{
			bool res = false;

			if (!System.OperatingSystem.IsWindows())
			{
				return false;
			}

			try
			{
				// One adapter and connection serve every release, and each call's row count is
				// ignored. An exception partway through leaves the earlier nodes released and is
				// rethrown to RemoveStaleNodes.
				qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter ta = CreateActivationLogAdapter();
				foreach (string strNode in nodesToUnregister)
				{
					ta.DbReleaseNetworkLicense(strNode);
				}
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent(1, 25, "RemoveNetworkNodes", ex.Message);
				throw;
			}
			return res;
		}
		#endregion
	}
}
