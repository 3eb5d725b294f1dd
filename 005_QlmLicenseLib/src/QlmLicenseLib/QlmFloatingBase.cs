/*
 * Provides the base for a floating-license manager. It holds the activation key, computer key,
 * computer ID and version of one node. It keeps per-node settings (database location, offline
 * flag, offline start, offline duration and computer ID) in numbered slots through NodeDataWriter
 * and NodeDataReader. It also checks that the database location recorded in the license matches
 * the one in use. Most database operations are virtual and return failure values here, and nearly
 * every method reaches the license through validator.GetFloatingLicense(), so validator must be
 * set before they are called.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using static System.String;

namespace QlmLicenseLib
{
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	[ProgId("Bratelor.QlmFloatingBase")]
	[Guid("4BE11A35-F988-46FF-A3CE-D77B28AC463D")]
	[ComVisible(true)]
	public partial class QlmFloatingBase : IQlmFloatingLicenseMgr
	{
#region "Private Members"
		private const string QLM_MODULENAME = "QlmFloatingBase";
		private const int EDITION_NOT_DETECTED = 0;
		private const int EDITION_STANDARD = 1;
		private const int EDITION_DEMO = 2;
		private const int EDITION_TIMELIMITED = 3;
		private const int EDITION_FEATURELIMITED = 4;
		private const string EXEPUBLIC = "<RSAKeyValue><Modulus>upjybG5w9jD/gbfuQhXUXuQD8MsuJPadj+cpa6QM6TL8+Li0Ew+iJvIq8o2h5UCYRlg9kZoorHLJ3HItz1YSLTfoXk1aUOHJPY7O4GlMJYsaGAQ83kyE/+7jp37qr0bevgpC8g813GdK4oleUOKZoUNcuEbw3++B1GO4RCOsvi0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
		private const string EXEPRIVATE = "<RSAKeyValue>PRIVATE_KEY_PLACEHOLDER</RSAKeyValue>";
		protected const string USERDATA_SEPARATOR = "::";
		protected const string USERDATA_DATEFORMAT = "yyyy-MM-dd HH:mm:ss";
		protected const string DATE_FORMAT = "yyyy/MM/dd hh:mm:ss.fff tt";
		/// <summary>
		/// Created in the constructor and toggled by ValidationTimerEnabled; offline mode switches
		/// it off and restores it afterwards.
		/// </summary>
		private System.Timers.Timer _timer = null;
		private int _concurrentAccessRetries = 5;
		private bool _autoRegister = true;
		/// <summary>
		/// Holds the timer state saved when entering offline mode so that leaving offline mode can
		/// restore it; it starts true, so leaving offline mode without having entered it turns the
		/// timer on.
		/// </summary>
		private bool _timerWasEnabled = true;
		private int _waitBetweenRetries = 50;
		private int _removeNodeTimeoutInMinutes = -1;
		private string _dbProvider = Empty;
		private QlmWebServiceUtils wsUtils = new QlmWebServiceUtils();
		protected string activationKey = Empty;
		protected string computerKey = Empty;
		protected string computerID = Empty;
		/// <summary>
		/// -1 marks a version that has not been read; GetDbData resets both fields to this value.
		/// </summary>
		protected int majorVersion = -1;
		protected int minorVersion = -1;
		protected string dbPath = Empty;
		protected string computerName = Empty;
		protected string _nodeName = Empty;
		protected QlmFloatingLicenseValidator validator = null;
#endregion

#region "Constructors"
		/// <summary>
		/// The timer is enabled at construction with a 20 second interval and calls _timer_Elapsed
		/// on each tick, before any validator has been assigned.
		/// </summary>
		internal QlmFloatingBase()
		{
			_timer = new System.Timers.Timer();
			_timer.Elapsed += new System.Timers.ElapsedEventHandler(_timer_Elapsed);
			_timer.Interval = 20000.0;   //20 seconds
			_timer.Enabled = true;
		}
#endregion

#region "Floating Events (VB6) and Delegates (.NET)"
		public event QlmFloatingLicenseEventHandler QlmFloatingLicenseViolationEvent;

		public event QlmFloatingLicenseEventHandler OnFloatingLicenseViolation
		{
			add
			{
				if (QlmFloatingLicenseViolationEvent == null) {
					QlmFloatingLicenseViolationEvent += value;
				} else {
					lock (QlmFloatingLicenseViolationEvent) {
						if (QlmFloatingLicenseViolationEvent == null) {
							QlmFloatingLicenseViolationEvent += value;
						}
					}
				}
			}
			remove
			{
				if (QlmFloatingLicenseViolationEvent != null) {
					lock (QlmFloatingLicenseViolationEvent) {
						QlmFloatingLicenseViolationEvent -= value;
					}
				}
			}
		}

		protected virtual void OnQlmFloatingLicenseViolation(QlmFloatingLicenseViolationEventArgs e)
		{
			// Handlers are only invoked when at least one is attached; the violation arguments are
			// repackaged as a QlmEventArgs carrying the activation key and message.
			if (QlmFloatingLicenseViolationEvent != null) QlmFloatingLicenseViolationEvent(this, new QlmEventArgs(e.ActivationLicenseKey, e.Message));
		}
#endregion

#region "Read/Write REG methods"
		public virtual String GetActivationKey()
		{
			String OutValue;
			OutValue = this.activationKey;
			return OutValue;
		}
		public virtual String GetComputerKey()
		{
			string OutValue;
			OutValue = this.computerKey;
			return OutValue;
		}
		public virtual String GetComputerID()
		{
			string OutValue;
			OutValue = this.computerID;
			return OutValue;
		}
		public int GetMajorVersion()
		{
			int OutValue;
			OutValue = this.majorVersion;
			return OutValue;
		}
		public int GetMinorVersion()
		{
			int OutValue;
			OutValue = this.minorVersion;
			return OutValue;
		}
#endregion

#region "ActivateLicense"
		/// <summary>
		/// Returns false with both counts set to -1 and an empty message; the base class performs
		/// no validation.
		/// </summary>
		public virtual bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
		{
			bool OutValue;
			OutValue = false;
			totalNumLicenses = -1;
			numActiveLicenses = -1;
			errorMsg = Empty;
			return OutValue;
		}
#endregion

#region "InitializeDb"
		public virtual FloatingDbType DbType { get { return FloatingDbType.DbXml; } }

		/// <summary>
		/// SQL maps to one provider string, and plain Access and 32-bit Access share another.
		/// 64-bit Access has its own, and any other type, including XML, yields an empty string.
		/// </summary>
		public static string GetDbProvider(FloatingDbType dbType)
		{
			string result = Empty;
			switch (dbType) {
				case FloatingDbType.DbSql:
					result = StringResourceLookup.GetString(10543);
					break;
				case FloatingDbType.DbMsAccess32:
				case FloatingDbType.DbMsAccess:
					result = StringResourceLookup.GetString(8329);
					break;
				case FloatingDbType.DbMsAccess64:
					result = StringResourceLookup.GetString(8266);
					break;
				default:
					break;
			}
			return result;
		}

		/// <summary>
		/// Reports failure with licenseRegistered false and an empty message; no database is opened
		/// here.
		/// </summary>
		public virtual bool InitializeDb(string dbPath, string dbPassword, bool registerDb, out bool licenseRegistered, out string errorMessage)
		{
			bool OutValue;
			OutValue = false;
			licenseRegistered = false;
			errorMessage = Empty;
			return OutValue;
		}
#endregion

#region "Node Registration"
		public virtual bool RegisterLicense(String activationKey, String computerKey, String computerID)
		{
			bool OutValue;
			OutValue = false;
			return OutValue;
		}
		public virtual bool UnregisterLicense()
		{
			bool OutValue;
			OutValue = false;
			return OutValue;
		}
		public virtual QlmActivationStatus ActivateFloatingLicense(string nodeName, out string message)
		{
			QlmActivationStatus OutValue;
			OutValue = QlmActivationStatus.Undefined;
			message = Empty;
			return OutValue;
		}
		public virtual bool ReleaseFloatingLicense(string nodeName, out string message)
		{
			bool OutValue;
			OutValue = false;
			message = Empty;
			return OutValue;
		}
		public virtual QlmActivationStatus IsFloatingLicenseActivated(string nodeName, out string message)
		{
			QlmActivationStatus OutValue;
			OutValue = QlmActivationStatus.Undefined;
			message = Empty;
			return OutValue;
		}
		public virtual int GetNumberOfRegisteredNodes()
		{
			int OutValue;
			OutValue = -1;
			return OutValue;
		}
		public virtual String GetActivatedLicenses(out string message)
		{
			String OutValue;
			OutValue = Empty;
			message = Empty;
			return OutValue;
		}
#endregion

#region "Db Management"
		public virtual bool IsDbFileValid(string dbFile)
		{
			bool OutValue;
			OutValue = false;
			return OutValue;
		}

		/// <summary>
		/// Returns false without contacting the service when there is no validator or no floating
		/// license; the service's message is discarded.
		/// </summary>
		public bool PublishFloatingLicenseLocation(String webServiceUrl, String activationKey, String location)
		{
			string errorMessage;
			bool OutValue = false;
			if ((validator != null) && validator.GetFloatingLicense() != null) {
				errorMessage = Empty;
				OutValue = QlmWebService.PublishFloatingLicenseLocation(validator.GetFloatingLicense(), webServiceUrl, activationKey, location, out errorMessage);
			}
			return OutValue;
		}

		/// <summary>
		/// Unlike the overload above, the raw service response is parsed by
		/// KeyDeactivator.ReadResponse, which fills errorMessage; the parsed license info itself is
		/// not kept.
		/// </summary>
		public bool PublishFloatingLicenseLocation(String webServiceUrl, String activationKey, String location, out string errorMessage)
		{
			bool OutValue = false;
			errorMessage = Empty;
			if ((validator != null) && validator.GetFloatingLicense() != null) {
				string response = Empty;
				OutValue = QlmWebService.PublishFloatingLicenseLocation(validator.GetFloatingLicense(), webServiceUrl, activationKey, location, out response);
				ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
				KeyDeactivator.ReadResponse(validator.GetFloatingLicense(), response, ref licenseInfo, ref errorMessage);
			}
			return OutValue;
		}

		/// <summary>
		/// The stored computer ID is sent as the product identifier. An empty one yields
		/// NotActivated without a service call. A successful call yields Activated and a failed one
		/// InvalidLicense. The status stays Undefined when there is no validator or license.
		/// </summary>
		public QlmActivationStatus GetFloatingLicenseLocation(String webServiceUrl, out string location, out string errorMessage)
		{
			QlmActivationStatus OutValue = QlmActivationStatus.Undefined;
			location = Empty;
			errorMessage = Empty;
			if ((validator != null) && validator.GetFloatingLicense() != null) {
				string productGuid = GetComputerID();
				if (IsNullOrEmpty(productGuid)) {
					errorMessage = FloatingMessages.NoProductGuid();
					OutValue = QlmActivationStatus.NotActivated;
				} else {
					bool retVal = QlmWebService.GetFloatingLicenseLocation(validator.GetFloatingLicense(), webServiceUrl, productGuid, out location, out errorMessage);
					if (retVal == true) {
						OutValue = QlmActivationStatus.Activated;
					} else {
						OutValue = QlmActivationStatus.InvalidLicense;
					}
					// Normalization runs whether or not the service call succeeded.
					location = StringNormalizer.Normalize(location);
				}
			}
			return OutValue;
		}

		/// <summary>
		/// These out parameters shadow the key fields, but majorVersion and minorVersion here are
		/// the instance fields, so calling this resets the stored version to -1.
		/// </summary>
		public virtual bool GetDbData(out string dbPathInDb, out string dbDecryptedPathInDb, out string activationKey, out string computerKey, out string computerID, out string errorMessage)
		{
			bool OutValue;
			OutValue = false;
			dbPathInDb = Empty;
			dbDecryptedPathInDb = Empty;
			activationKey = Empty;
			computerKey = Empty;
			computerID = Empty;
			errorMessage = StringResourceLookup.GetString(9202);
			majorVersion = -1;
			minorVersion = -1;
			return OutValue;
		}

		/// <summary>
		/// Here majorVersion and minorVersion are out parameters that shadow the fields, so the
		/// stored version is left unchanged.
		/// </summary>
		public virtual bool GetDbDataEx1(out string dbPathInDb, out string dbDecryptedPathInDb, out string activationKey, out string computerKey, out string computerID, out int majorVersion, out int minorVersion, out string errorMessage)
		{
			bool OutValue;
			OutValue = false;
			dbPathInDb = Empty;
			dbDecryptedPathInDb = Empty;
			activationKey = Empty;
			computerKey = Empty;
			computerID = Empty;
			majorVersion = minorVersion = -1;
			errorMessage = StringResourceLookup.GetString(8967);
			return OutValue;
		}
#endregion

#region "file validation methods"
		/// <summary>
		/// Validation runs in two stages. The first compares the database location recorded in the
		/// license with dbLocation when the server can be reached. The second, for non-SQL
		/// databases on a local path, checks that this machine's computer ID still matches the
		/// stored one. The second stage runs even when the server is unreachable and can turn an
		/// earlier success into failure.
		/// </summary>
		public bool ValidateLicenseLocation(string dbLocation, bool skipValidationIfNoInternet, out QlmActivationStatus activationStatus, out string errorMessage)
		{
			bool ret = false;
			string dbLocInLic = null;
			DateTime serverDate = default;
			string errMsg = null;
			bool isOnline = false;
			activationStatus = QlmActivationStatus.Undefined;
			errorMessage = Empty;
			// Requires validator to be non-null; the server date is only used here as a
			// reachability test.
			isOnline = ServerPinger.GetServerDate(validator.GetFloatingLicense(), Empty, out errMsg, out serverDate);
			if (!isOnline) {
				// Unreachable server: the result is simply skipValidationIfNoInternet, with
				// activationStatus still Undefined, before the computer ID check below.
				ret = skipValidationIfNoInternet;
			} else {
				activationStatus = GetFloatingLicenseLocation(Empty, out dbLocInLic, out errorMessage);
				// With no computer ID stored, the method returns at once and skips the computer ID
				// check.
				if (activationStatus == QlmActivationStatus.NotActivated) {
					return false;
				}
				if (activationStatus == QlmActivationStatus.Activated) {
					if (IsNullOrEmpty(dbLocInLic)) {
						errorMessage = FloatingMessages.NoLocationInLicense();
						ret = false;
					} else {
						// A case-insensitive match of the raw strings succeeds immediately;
						// otherwise both paths are normalized and compared again. For example, two
						// spellings of the same path that differ only after normalization still
						// pass.
						if (string.Compare(dbLocInLic, dbLocation, true) != 0) {
							string path1 = PathNormalizer.Normalize(dbLocInLic);
							string path2 = PathNormalizer.Normalize(dbLocation);
							if (string.Compare(path1, path2, true) != 0) {
								errorMessage = MessageFormatterEx.Format(FloatingMessages.LocationMismatch(), dbLocInLic, dbLocation) + errorMessage;
								ret = false;
							} else {
								ret = true;
							}
						} else {
							ret = true;
						}
					}
				} else {
					if (activationStatus == QlmActivationStatus.InvalidLicense) {
						// The service's own message is appended after the invalid-license text.
						errorMessage = StringResourceLookup.GetString(15228) + errorMessage;
						ret = false;
					}
				}
			}
			// SQL databases and network locations are not tied to one machine, so the hardware
			// check applies only to local file databases.
			if (DbType != FloatingDbType.DbSql) {
				if (!IsNetworkLocation(dbLocation)) {
					String currComputerId;
					currComputerId = LicenseBindingReader.GetComputerID(validator.GetFloatingLicense(), QlmBase.GetHardwareFromNumber(ComputerIdProvider.GetHardwareId(this)));
					// This comparison is case-sensitive; on a mismatch the status becomes
					// DbPathMismatch and the message shows the stored and current IDs.
					if (string.Compare(currComputerId, computerID, false) != 0) {
						ret = false;
						activationStatus = QlmActivationStatus.DbPathMismatch;
						errorMessage = MessageFormatterEx.Format(StringResourceLookup.GetString(15068), computerID, currComputerId);
					}
				}
			}
			return ret;
		}
#endregion

		/// <summary>
		/// Null or empty paths are not network locations. UNC paths are. A path on a network drive
		/// counts as network unless its mapped connection resolves to a non-UNC URI. Local drives
		/// return false.
		/// </summary>
		internal static bool IsNetworkLocation(string dbPath)
		{
			bool ret = false;
			if (IsNullOrEmpty(dbPath)) return false;
			Uri uri = new Uri(dbPath);
			if (uri.IsUnc) {
				ret = uri.IsUnc;
			} else {
				var drive = new DriveInfo(dbPath);
				if (drive.DriveType == DriveType.Network) {
					var unc = QlmUtils.GetConnectionFile(dbPath);
					if (!IsNullOrEmpty(unc)) {
						Uri uri2 = new Uri(unc);
						ret = uri2.IsUnc;
					} else {
						// When no connection string can be found for a network drive, the path is
						// still treated as a network location.
						ret = true;
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Returns false only when the URI scheme matches either of the two looked-up schemes,
		/// after logging it; if the comparison throws, the error is logged and the method returns
		/// true.
		/// </summary>
		private static bool IsPathAvailable(Uri path)
		{
			bool OutValue = false;
			try {
				if (string.Compare(path.Scheme, StringResourceLookup.GetString(14270), true) == 0 || string.Compare(path.Scheme, ServerErrorDefaults.GetValue(), true) == 0) {
					DiagnosticLogger.Log(4, 180, StringResourceLookup.GetString(14181), MessageFormatter.Format(StringResourceLookup.GetString(14197), StringConverter.ToText(path)));
					return OutValue;
				}
			} catch (Exception ex) {
				DiagnosticLogger.Log(4, 185, StringResourceLookup.GetString(14181), MessageFormatterEx.Format(StringResourceLookup.GetString(14119), StringConverter.ToText(path), ExceptionMessageFormatter.Format(ex)));
			}
			OutValue = true;
			return OutValue;
		}

		/// <summary>
		/// The input is converted and normalized first, then tested against the SQL pattern, then
		/// against two file extensions for Access. Anything else falls back to XML.
		/// </summary>
		public FloatingDbType GuessFloatingDbType(string path)
		{
			string ext;
			path = StringNormalizer.Normalize(ByteConverter.Convert(path));
			if (SingletonHolder210.Matches(path, StringResourceLookup.GetString(13941))) {
				return FloatingDbType.DbSql;
			}
			ext = Path.GetExtension(path);
			if (StringMatcher.IsMatch(ext, StringResourceLookup.GetString(13837)) || StringMatcher.IsMatch(ext, StringResourceLookup.GetString(13100))) {
				return FloatingDbType.DbMsAccess;
			}
			return FloatingDbType.DbXml;
		}

		/// <summary>
		/// Slot 0 of the node data holds the floating license database path, read back by
		/// ReadFloatingLicenseLocation.
		/// </summary>
		public virtual bool StoreFloatingLicenseLocation(string floatingLicenseDbPath, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
		{
			bool OutValue = false;
			OutValue = SetNodeData(floatingLicenseDbPath, 0, out userLevelResult, out machineLevelResult, out errorMessage);
			return OutValue;
		}

		/// <summary>
		/// Uses the license's maximum offline hours as the requested duration.
		/// </summary>
		public virtual bool SetOfflineMode(bool offline, out string errorMessage)
		{
			bool ret = false;
			ret = SetOfflineModeEx(offline, DurationLimits.GetMaxOfflineHours(validator.GetFloatingLicense()), out errorMessage);
			return ret;
		}

		/// <summary>
		/// The node must hold a floating license before its offline state can change. Going offline
		/// writes slots 1 to 4 (flag, UTC start time, duration, computer ID) and stores the keys,
		/// while going online clears slots 2 to 4. With &amp;= every write is still attempted after
		/// a failure, and errorMessage keeps the message of the last call.
		/// </summary>
		public virtual bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
		{
			bool ret = true;
			bool userLevelResult = false, machineLevelResult = false;
			QlmActivationStatus status = QlmActivationStatus.Undefined;

			// Only Activated or AlreadyActivated allow the mode change; any other status returns
			// false with the activation message.
			status = ActivateFloatingLicense(_nodeName, out errorMessage);
			if (status != QlmActivationStatus.Activated && status != QlmActivationStatus.AlreadyActivated) {
				return false;
			}

			if (offline) {
				// Requests above the license maximum are clamped, e.g. a request of 100 hours
				// against a 72 hour maximum stores 72.
				if (offlineDuration > DurationLimits.GetMaxOfflineHours(validator.GetFloatingLicense()))
					offlineDuration = DurationLimits.GetMaxOfflineHours(validator.GetFloatingLicense());
				// Validation stops while offline; the previous timer state is saved here and
				// restored when going back online.
				_timerWasEnabled = ValidationTimerEnabled;
				ValidationTimerEnabled = false;
				ret &= SetNodeData(offline.ToString(), 1, out userLevelResult, out machineLevelResult, out errorMessage);
				ret &= SetNodeData(DateTime.UtcNow.ToString(StringResourceLookup.GetString(12865), ClockProvider.GetCulture()), 2, out userLevelResult, out machineLevelResult, out errorMessage);
				ret &= SetNodeData(offlineDuration.ToString(), 3, out userLevelResult, out machineLevelResult, out errorMessage);
				ret &= SetNodeData(StringConverter.ToText(computerID), 4, out userLevelResult, out machineLevelResult, out errorMessage);
				ret &= LicenseKeyStore.StoreKeys(validator.GetFloatingLicense(), activationKey, computerKey, ref userLevelResult, ref machineLevelResult, ref errorMessage);
				// On full success the message left by the last write is cleared.
				if (ret) errorMessage = Empty;
			} else {
				ValidationTimerEnabled = _timerWasEnabled;
				ret &= SetNodeData(offline.ToString(), 1, out userLevelResult, out machineLevelResult, out errorMessage);
				ret &= SetNodeData(Empty, 2, out userLevelResult, out machineLevelResult, out errorMessage);
				ret &= SetNodeData(Empty, 3, out userLevelResult, out machineLevelResult, out errorMessage);
				ret &= SetNodeData(Empty, 4, out userLevelResult, out machineLevelResult, out errorMessage);
				if (ret) errorMessage = Empty;
			}
			return ret;
		}

		/// <summary>
		/// Same result as IsNodeOffline, including the notification sent to the validator.
		/// </summary>
		public virtual bool IsOffline(out bool wasOffline, out string errorMessage)
		{
			bool ret = false;
			ret = IsNodeOffline(out wasOffline, out errorMessage);
			return ret;
		}

		public virtual bool IsOfflineNode(out bool wasOffline, out string errorMessage)
		{
			bool ret = false;
			ret = IsNodeOffline(out wasOffline, out errorMessage);
			return ret;
		}

		/// <summary>
		/// Reports true only while the node is marked offline and its period has not run out.
		/// wasOffline is set as soon as slot 1 parses as true, even when the period has expired.
		/// Any parse or read failure yields false and is logged.
		/// </summary>
		public bool IsNodeOffline(out bool wasOffline, out string message)
		{
			bool OutValue = false;
			string nodeData = Empty;
			int offlineDuration;
			int remainingHours = 0;

			offlineDuration = DurationLimits.GetMaxOfflineHours(validator.GetFloatingLicense());
			wasOffline = false;
			message = Empty;
			if (GetNodeData(out nodeData, 1)) {
				try {
					OutValue = bool.Parse(nodeData);
					if (OutValue) {
						wasOffline = true;
						if (GetNodeData(out nodeData, 2)) {
							try {
								DateTime offlineStartDate = DateTime.ParseExact(nodeData, StringResourceLookup.GetString(3424), ClockProvider.GetCulture());
								// A missing or unparsable duration in slot 3 leaves the license
								// maximum in place, because the parse exception is swallowed.
								GetNodeData(out nodeData, 3);
								int duration = DurationLimits.GetMaxOfflineHours(validator.GetFloatingLicense());
								try {
									duration = IntParser.Parse(nodeData);
								} catch {
								}
								OutValue = !HasOfflineExpired(offlineStartDate, duration, out remainingHours, out message);
								// This overwrites the computerID field with the value stored when
								// going offline.
								GetNodeData(out computerID, 4);
							} catch (Exception ex) {
								OutValue = false;
								DiagnosticLogger.Log(1, 10, StringResourceLookup.GetString(3341), ExceptionMessageFormatter.Format(ex));
							}
						} else {
							OutValue = false;
						}
					}
				} catch (Exception ex) {
					OutValue = false;
					DiagnosticLogger.Log(1, 5, StringResourceLookup.GetString(3341), ExceptionMessageFormatter.Format(ex));
				}
			}
			// Only a node that is still validly offline is reported to the validator; the
			// notification result is ignored.
			if (OutValue) {
				bool notified = false;
				string notifyMessage = Empty;
				validator.NotifyNodeOffline(computerID, out notified, out notifyMessage);
			}
			return OutValue;
		}

		/// <summary>
		/// Returns true when the period has run out; a duration of -1 means the license maximum.
		/// Errors are logged and treated as not expired.
		/// </summary>
		protected bool HasOfflineExpired(DateTime offlineStartDate, int offlineDuration, out Int32 remainingHours, out string errorMessage)
		{
			bool OutValue = false;
			decimal remainingHoursDecimal = 0;
			remainingHours = -1;
			errorMessage = Empty;
			try {
				if (offlineDuration == -1) {
					//use license information
					offlineDuration = DurationLimits.GetMaxOfflineHours(validator.GetFloatingLicense());
				}

				var oOffline = DateTime.UtcNow.Subtract(offlineStartDate);
				// Remaining hours are rounded down, e.g. duration 48 after 47.5 hours gives 0.5,
				// floored to 0, so it counts as expired; after 30.2 hours it gives 17 and reports
				// 17 hours left.
				remainingHoursDecimal = (decimal)(offlineDuration - oOffline.TotalHours);
				remainingHours = Convert.ToInt32(Math.Floor(remainingHoursDecimal));
				OutValue = remainingHours <= 0;
				if (OutValue) {
					errorMessage = MessageFormatter.Format(FloatingMessages.OfflineExpired(), (object)FloatingMessages.FormatHours(remainingHours));
				} else {
					errorMessage = MessageFormatter.Format(FloatingMessages.OfflineHoursRemaining(), (object)remainingHours);
				}
			} catch (Exception ex) {
				OutValue = false;
				DiagnosticLogger.Log(1, 20, StringResourceLookup.GetString(3136), ExceptionMessageFormatter.Format(ex));
			}
			return OutValue;
		}

		/// <summary>
		/// Writes one slot through NodeDataWriter; the two result flags report whether the
		/// user-level and machine-level writes succeeded.
		/// </summary>
		private bool SetNodeData(string value, int index, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
		{
			QlmLicense lic = default;
			bool ret = false;
			userLevelResult = machineLevelResult = false;
			errorMessage = Empty;
			lic = validator.GetFloatingLicense();
			ret = NodeDataWriter.Write(lic, value, StringResourceLookup.GetString(3098), index, ref userLevelResult, ref machineLevelResult, ref errorMessage);
			return ret;
		}

		public virtual string SettingsFile
		{
			set
			{
			}
		}

		public virtual bool ReadFloatingLicenseLocation(ref string floatingLicenseDbPath)
		{
			bool OutValue;
			OutValue = GetNodeData(out floatingLicenseDbPath, 0);
			return OutValue;
		}

		/// <summary>
		/// A slot counts as present only when the value read back is non-empty, so an empty stored
		/// value reads as missing.
		/// </summary>
		private bool GetNodeData(out string value, int index)
		{
			QlmLicense lic = default;
			value = Empty;
			lic = validator.GetFloatingLicense();
			NodeDataReader.Read(lic, StringResourceLookup.GetString(4060), index, ref value);
			return StringLengthHelper.GetLength(value) > 0;
		}

#region "GetSetUserData"
		public virtual bool GetUserData1(out string userData1, out string errorMsg)
		{
			bool OutValue = false;
			userData1 = Empty;
			errorMsg = StringResourceLookup.GetString(3994);
			return OutValue;
		}

		public virtual bool SetUserData1(String userData1, out string errorMsg)
		{
			bool OutValue = false;
			errorMsg = StringResourceLookup.GetString(3946);
			return OutValue;
		}

		public virtual bool GetUserData1PerNode(String nodeName, out string userData1, out string errorMsg)
		{
			bool OutValue = false;
			userData1 = Empty;
			errorMsg = StringResourceLookup.GetString(3649);
			return OutValue;
		}

		public virtual bool SetUserData1PerNode(string userData1, String nodeName, out string errorMsg)
		{
			bool OutValue = false;
			errorMsg = StringResourceLookup.GetString(159);
			return OutValue;
		}

		/// <summary>
		/// Values are AES-encrypted, keyed by the floating license GUID and the provider key, only
		/// when the license uses AES; otherwise they pass through unchanged. UnprotectValue applies
		/// the matching decryption under the same condition.
		/// </summary>
		internal string ProtectValue(string strIn)
		{
			string OutValue = Empty;
			bool encrypt = QlmLicense.GetLicenseEncryptionAlgorithm(validator.GetFloatingLicense()) == QlmEncryptionAlgorigthm.Aes;
			if (encrypt) {
				OutValue = TextEncryptor.Encrypt(strIn, QlmUtils.GetFloatingLicenseGuid(validator.GetFloatingLicense()), KeyProvider.GetKey());
			} else {
				OutValue = strIn;
			}
			return OutValue;
		}

		internal string UnprotectValue(string strIn)
		{
			string OutValue = Empty;
			bool decrypt = QlmLicense.GetLicenseEncryptionAlgorithm(validator.GetFloatingLicense()) == QlmEncryptionAlgorigthm.Aes;
			if (decrypt) {
				OutValue = Decryptor.Decrypt(strIn, QlmUtils.GetFloatingLicenseGuid(validator.GetFloatingLicense()), KeyProvider.GetKey());
			} else {
				OutValue = strIn;
			}
			return OutValue;
		}
#endregion

#region "Private Helper Methods"
		/// <summary>
		/// Stores the dbPath field. An exception is thrown only when the store call reports success
		/// but neither the user-level nor the machine-level write took effect; a store call that
		/// reports failure is silently ignored.
		/// </summary>
		protected void StoreFloatingLicenseLocation()
		{
			bool userLevelResult = false, machineLevelResult = false;
			string errorMessage = Empty;
			string message = Empty;
			if (StoreFloatingLicenseLocation(dbPath, out userLevelResult, out machineLevelResult, out errorMessage)) {
				if (!userLevelResult && !machineLevelResult) {
					message = MessageFormatterEx.Format(FloatingMessages.StoreLocationFailed(), dbPath, errorMessage);
					throw ExceptionFactory.Create(message);
				}
			}
		}
#endregion

#region "Properties"
		/// <summary>
		/// The setter casts to QlmLicense, so assigning any other IQlmLicense implementation throws
		/// InvalidCastException.
		/// </summary>
		public virtual IQlmLicense QlmLicenseObject { get { return validator.GetFloatingLicense(); } set { validator.SetFloatingLicense((QlmLicense) value); } }
		public virtual string NodeName { get { return _nodeName; } set { _nodeName = value;} }
		public virtual string GetFloatingNodeName() { return _nodeName; }
		public virtual void SetFloatingNodeName(String nn) { _nodeName = nn; }
		/// <summary>
		/// Enabling and starting or disabling and stopping together keeps the timer's Enabled flag
		/// and running state in step.
		/// </summary>
		public bool ValidationTimerEnabled { get { return _timer.Enabled; } set { if (value) { _timer.Enabled = true; _timer.Start(); } else { _timer.Enabled = false; _timer.Stop(); } } }
		/// <summary>
		/// Exposed in seconds while the timer works in milliseconds, e.g. the constructor's 20000
		/// ms reads as 20.
		/// </summary>
		public double ValidationTimerInterval { get { return _timer.Interval / (double)1000; } set { _timer.Interval = (value * (double)1000); } }
		public int ConcurrentAccessRetries { get { return _concurrentAccessRetries; } set { _concurrentAccessRetries = value; } }
		public bool EnableAutomaticRegistration { get { return _autoRegister; } set { _autoRegister = value; } }
		public int WaitBetweenRetries { get { return _waitBetweenRetries; } set { _waitBetweenRetries = value; } }
		public int RemoveNodeTimeout { get { return _removeNodeTimeoutInMinutes; } set { _removeNodeTimeoutInMinutes = value; } }
		public string DbProvider { get { return _dbProvider; } set { _dbProvider = value; } }
		public string GetFloatingDBProvider() { return _dbProvider; }
		public void SetFloatingDbProvider(string dbp) { _dbProvider = dbp; }
		/// <summary>
		/// Without a validator the value reads false and assignments are ignored.
		/// </summary>
		public bool AllowDifferentVersions { get { bool result = false; if (validator != null) { result = validator.AllowDifferentVersions; } return result; } set { if (validator != null) { validator.AllowDifferentVersions = value; } } }
#endregion
	}
}
