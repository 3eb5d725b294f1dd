using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Xml;
using System.Xml.XPath;

namespace QlmLicenseLib
{

	/// <summary>Generates floating licenses from a floating license file.</summary>
	[Guid("2864E28D-FDCA-4B34-AB15-2126E29610C2")]
	[ProgId(@"Bratelor.QlmFloatingLicenseMgr")]
	[ComVisible(true)]
	[ToolboxItem(false)]
	public partial class QlmFloatingLicenseMgr : QlmFloatingBase
	{
		private const string QLMCLASS = "QlmFloatingLicenseMgr";
		private const int LOG_LEVEL_ERROR = 1;
		private const int LOG_LEVEL_DEBUG = 4;

		private string _lockFile = String.Empty;
		private SecureString _mutexSecString = new SecureString();

		/// <summary>Default constructor. When this constructor is used the computer name is used as the node name and the default database path is used. The ComputerName is the default MachineName.</summary>
		public QlmFloatingLicenseMgr()
		{
			_nodeName = Environment.MachineName;
			computerName = Environment.MachineName;
			validator = new QlmFloatingLicenseValidator(new QlmLicense(true, false), QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, GetMajorVersion(), GetMinorVersion());
			Initialize();
		}

		/// <summary>Constructor. Uses the default settings file and database and the specified node name.</summary>
		/// <param name="nodeName">Specify the name of the node to activate. This must be a unique name for the floating server.</param>
		public QlmFloatingLicenseMgr(string nodeName)
		{
			_nodeName = nodeName;
			computerName = Environment.MachineName;
			validator = new QlmFloatingLicenseValidator(new QlmLicense(true, false), QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, GetMajorVersion(), GetMinorVersion());
			Initialize();
		}

		/// <summary>Constructor. This constructor can be used to validate an existing floating license.</summary>
		/// <param name="nodeName">Specify the name of the node to activate. This must be a unique name for the floating server.</param>
		/// <param name="license">An initialized IQlmLicense object of type QlmLicense used to initialize this object.</param>
		public QlmFloatingLicenseMgr(string nodeName, QlmLicense license)
		{
			_nodeName = nodeName;
			validator = new QlmFloatingLicenseValidator(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, GetMajorVersion(), GetMinorVersion());
			computerName = Environment.MachineName;
			Initialize();
		}

		/// <summary>Constructor.</summary>
		/// <param name="nodeName">Specify the name of the node to activate. This must be a unique name for the floating server.</param>
		/// <param name="settingsFile">Specify the settings file with the qlmLicenseObject initialized to validate the product license key.</param>
		public QlmFloatingLicenseMgr(string nodeName, string settingsFile)
		{
			_nodeName = nodeName;
			var qlmLicenseObject = new QlmLicense(true);
			qlmLicenseObject.LoadSettings(Environment.ExpandEnvironmentVariables(settingsFile));
			validator = new QlmFloatingLicenseValidator(qlmLicenseObject, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, GetMajorVersion(), GetMinorVersion());
			Initialize();
		}

		/// <summary>Constructor.</summary>
		/// <param name="nodeName">Specify the name of the node to activate. This must be a unique name for the floating server.</param>
		/// <param name="dbPath">Specify the database file to register.</param>
		/// <param name="dbPassword">Specify the password for the database.</param>
		/// <param name="settingsFile">Specify the settings file with the qlmLicenseObject initialized to validate the product license key.</param>
		public QlmFloatingLicenseMgr(string nodeName, string dbPath, string dbPassword, string settingsFile)
		{
			_nodeName = nodeName;
			var qlmLicenseObject = new QlmLicense(true);
			qlmLicenseObject.LoadSettings(Environment.ExpandEnvironmentVariables(settingsFile));
			//set the QLmLicense object to be used by the floating license validator
			validator = new QlmFloatingLicenseValidator(qlmLicenseObject, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, GetMajorVersion(), GetMinorVersion());

			var message = string.Empty;
			bool licRegistered;
			// The database is opened without re-registering its path. Any failure is only
			// reflected in the discarded message, so the constructor still completes.
			InitializeDb(dbPath, dbPassword, false, out licRegistered, out message);
			Initialize();
		}

		/// <summary>Constructor.</summary>
		/// <param name="nodeName">Specify the name of the node to activate. This must be a unique name for the floating server.</param>
		/// <param name="dbPath">Specify the database file to register.</param>
		/// <param name="dbPassword">Specify the password for the database.</param>
		/// <param name="license">An initialized IQlmLicense object of type QlmLicense used to initialize this object.</param>
		public QlmFloatingLicenseMgr(string nodeName, string dbPath, string dbPassword, QlmLicense license)
		{
			_nodeName = nodeName;
			//set the QLmLicense object to be used by the floating license validator
			validator = new QlmFloatingLicenseValidator(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, GetMajorVersion(), GetMinorVersion());

			var message = string.Empty;
			bool licRegistered;
			InitializeDb(dbPath, dbPassword, false, out licRegistered, out message);
			Initialize();
		}

		/// <summary>
		/// This property specifies the QlmLicense object to be used with this instance of QlmFloatingLicenseMgr.
		/// </summary>
		public override IQlmLicense QlmLicenseObject
		{
			// The cast requires a QlmLicense; any other IQlmLicense implementation throws
			// InvalidCastException.
			set { validator.QlmLicense = (QlmLicense)value; }
		}

		/// <summary>This property specifies the name of the settings file for this instance of QlmFloatingLicenseMgr.</summary>
		public override string SettingsFile
		{
			set
			{
				var qlmLicenseObject = new QlmLicense(true);
				qlmLicenseObject.LoadSettings(Environment.ExpandEnvironmentVariables(value));
				// Setting a settings file replaces the validator with one that uses its default
				// version handling, not AllowOlderVersion with explicit versions.
				validator = new QlmFloatingLicenseValidator(qlmLicenseObject);
			}
		}

		/// <summary>This property specifies the node name to be activated when ActivedOn() is called. You can override this value with the nodeName parameter when calling ActivateOn(string nodeName).</summary>
		public override string NodeName
		{
			get { return _nodeName; }
			set { _nodeName = value; }
		}

		/// <summary>
		/// This method can be used to get the node name.
		/// </summary>
		public override string GetFloatingNodeName()
		{
			return _nodeName;
		}

		/// <summary>
		/// This method can be used to set the node name.
		/// </summary>
		/// <param name="nn">Specifies the name of the node name.</param>
		public override void SetFloatingNodeName(string nn)
		{
			_nodeName = nn;
		}

		/// <summary>
		/// Get the type of database used by QLM. Always equals DbXml for this object.
		/// </summary>
		public override FloatingDbType DbType
		{
			get
			{
				return FloatingDbType.DbXml;
			}
		}

		/// <summary>This method can be used to get the activation key associated with this server license file.</summary>
		/// <returns>Returns the activation key associated with this server license file.</returns>
		public override string GetActivationKey()
		{
			var result = string.Empty;

			string path;
			string fullPath;
			string activationKey;
			string computerKey;
			string computerId;
			if (GetDbData(out path, out fullPath, out activationKey, out computerKey, out computerId, out result))
			{
				return activationKey;
			}

			return string.Empty;
		}

		/// <summary>This method is used to inialize the floating database.</summary>
		/// <param name="dbPath">The name of the database file.</param>
		/// <param name="dbPassword">The password of the database.</param>
		/// <param name="registerDb">If True, the database file in this application is overwritten with the new database file.</param>
		public override bool InitializeDb(string dbPath, string dbPassword, bool registerDb, out bool licenseRegistered, out string errrorMessage)
		{
			var result = false;

			errrorMessage = string.Empty;
			licenseRegistered = false;

			try
			{
				dbPath = Environment.ExpandEnvironmentVariables(dbPath);
				this.dbPath = dbPath;

				// The lock file sits next to the database, so every process sharing that file also
				// shares the lock.
				_lockFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(dbPath), "qlm.lck");

				if (!System.IO.File.Exists(dbPath))
				{
					throw new Exception(string.Format(Resources.ResFileDoesNotExist, dbPath));
				}

				// A read-only file is rejected at once, because every activation and release
				// rewrites it.
				if ((System.IO.File.GetAttributes(dbPath) & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
				{
					throw new Exception(string.Format(Resources.ResFloatingFileIsNotWritable, dbPath));
				}

				// Only a file with an .xml extension is accepted; its content is not checked here.
				if (!IsDbFileValid(dbPath))
				{
					throw new Exception(string.Format(Resources.ResFloatingFileIsNotRightType, dbPath));
				}

				string dbPathInDb;
				string activationKey;
				string computerKey;
				string dbFullPath;
				string message;
                string computerId;
                int majorVersion;
                int minorVersion;
                if (!GetDbDataEx1(out dbPathInDb, out dbFullPath, out activationKey, out computerKey, out computerId, out majorVersion, out minorVersion, out message)) 
				{
                    throw new Exception(string.Format(Resources.ResFloatingFailedToConnectToDb, dbPath, DbProvider));
                }

				//store general info
				licenseRegistered = !string.IsNullOrEmpty(activationKey);
				if (licenseRegistered)
				{
					this.activationKey = activationKey;
					this.computerKey = computerKey;
					this.computerID = computerId;
					this.majorVersion = majorVersion;
					this.minorVersion = minorVersion;
					validator.MajorVersion = this.majorVersion;
					validator.MinorVersion = this.minorVersion;
				}

				if (registerDb)
				{
					var settingsList = new List<StringTriple>(2);
					// DbPath is stored encoded with a key derived from the path itself, while
					// DbFullPath is stored in plain form. IsDbValid later decodes DbPath with the
					// current path, so a file that was moved no longer decodes to a match.
					settingsList.Add(new StringTriple("QlmFloatingLicenses", "DbPath", EncodeSetData(dbPath)));
					settingsList.Add(new StringTriple("QlmFloatingLicenses", "DbFullPath", dbPath));

					//update the db with the provided path and full path
					result = XmlSetValues(_nodeName, settingsList);
				}
				else
				{
					result = true;
				}

				if (result)
				{
					// The location is recorded only after registration succeeded, or when no
					// registration was asked for.
					StoreFloatingLicenseLocation();
				}
			}
#pragma warning disable CS0168
            catch (Exception ex)
			{
				errrorMessage = ex.Message;
				QlmLicense.LogEvent(LOG_LEVEL_ERROR, 10, QLMCLASS, ex.Message);
			}
#pragma warning restore CS0168

			return result;
		}

		/// <summary>
		/// This method is used to register the license with this server. In this server, the registry is used to store this information.
		/// This method is automatically called by the QLM ControlPanel when a license is registered.
		/// You can call it directly if you are using your own custom license key registration form. This method is not recommended for clients using QLM Hub.
		/// </summary>
		/// <param name="activationKey">Specify the activation key.</param>
		/// <param name="computerKey">Specify the computer key.</param>
		/// <param name="computerID">Specify the computer ID.</param>
		/// <returns>Returns true if successful or false otherwise.</returns>
		public override bool RegisterLicense(string activationKey, string computerKey, string computerID)
		{
			var result = true;
            var settingsList = new List<NameValuePair>(5)
            {
                new NameValuePair("ActivationKey", activationKey),
                new NameValuePair("ComputerKey", computerKey),
                new NameValuePair("ComputerID", computerID),
                new NameValuePair("MajorVersion", QlmLicenseObject.MajorVersion.ToString()),
                new NameValuePair("MinorVersion", QlmLicenseObject.MinorVersion.ToString())
            };

            result = result && XmlSetValues(_nodeName, "QlmFloatingLicenses", settingsList);

			// The backup is taken after the registration data is written, so it carries the new
			// keys.
			BackupXmlDb();

			return result;
		}

		/// <summary>
		/// This methos is used to deregister a license. In this floating server, the license is deregistered for this computer.
		/// This method is auto-generated by the ControlPanel and should not have to be called.
		/// </summary>
		/// <returns>Returns true if successful or false otherwise</returns>
		public override bool UnregisterLicense()
		{
			var result = true;

            var settingsList = new List<NameValuePair>(8)
            {
                new NameValuePair("ActivationKey", string.Empty),
                new NameValuePair("ComputerKey", string.Empty),
                new NameValuePair("ComputerID", string.Empty),
                new NameValuePair("DbPath", string.Empty),
                new NameValuePair("DbFullPath", string.Empty),
                new NameValuePair("UserData1", string.Empty),
                new NameValuePair("MajorVersion", string.Empty),
                new NameValuePair("MinorVersion", string.Empty)
            };

            result = result && XmlSetValues(_nodeName, "QlmFloatingLicenses", settingsList);

			BackupXmlDb();

			return result;
		}

		/// <summary>
		/// Backup the db after deregistering this license.
		/// </summary>
		private void BackupXmlDb()
		{
			var dbOrigFile = dbPath + ".bak";
			if (System.IO.File.Exists(dbOrigFile))
			{
				try
				{
					// A failure to delete the old backup is only logged. The copy below then fails
					// because the target still exists, and that failure is logged in turn.
					System.IO.File.Delete(dbOrigFile);
				}
#pragma warning disable CS0168
                catch (Exception ex)
				{
					QlmLicense.LogEvent(LOG_LEVEL_ERROR, 15, QLMCLASS, ex.Message);
				}
#pragma warning restore CS0168
			}

			try
			{
				//create the db file backup
				System.IO.File.Copy(dbPath, dbOrigFile);

				//clear out any node that is still stored since the license has been deregistered
				var doc = GetXmlDocument(dbOrigFile);
				XmlNode node = doc.SelectSingleNode(@"QlmFloatingLicenses/Nodes");
				// The backup has every seat removed. Restoring from it therefore starts with no
				// nodes, and machines must activate again.
				if (node != null)
				{
					node.RemoveAll();
					doc.Save(dbOrigFile);
				}
			}
#pragma warning disable CS0168
            catch (Exception ex)
			{
				QlmLicense.LogEvent(LOG_LEVEL_ERROR, 20, QLMCLASS, ex.Message);
			}
#pragma warning restore CS0168
		}

		/// <summary>
		/// This method can be used to activate a floating license.
		/// 
		/// The node name specified in nodeName parameter must be a unique name and the same node name must be used when releasing the license.
		/// </summary>
		/// <param name="nodeName">Specify the name of the node to activate. This must be a unique name</param>
		/// <param name="message">to be displayed in a GUI or sent to a debug screen.</param>
		/// <returns>Returns a value from the QlmActivationStatus enum. The only value that means it has been succesfully activated is QlmActivationStatus.Activated.</returns>
		public override QlmActivationStatus ActivateFloatingLicense(string nodeName, out string message)
		{
			message = string.Empty;
			var lastError = QlmActivationStatus.NoMoreLicenses;

			//step1 try to initialize the database
			lastError = IsDbValid(out message);
			if (lastError != QlmActivationStatus.DbValid)
			{
				return lastError;
			}

			//step2 validate license
			int maxNumOfNodes;
			int nodesInUse;
			if (!ValidateLicense(out maxNumOfNodes, out nodesInUse, out message))
			{
				return QlmActivationStatus.InvalidLicense;
			}

			NodeInfo node;
            // getParamenters is true here, so the count covers every node and can be compared with
            // the license limit.
            if (XmlGetAndCountActivatedNode(nodeName, true, out node, out nodesInUse))
			{
				lastError = QlmActivationStatus.AlreadyActivated;
				message = string.Format(Resources.ResFloatingLicenseAlreadyActivated, nodeName);

				//an expired offline period puts the node back online
				int remainingHours = 0;
				string offlineMessage;
				// An offline period that has run out puts this node back online. The reset is
				// applied to this instance's own node name, not to the nodeName argument.
				if (node.Offline && HasOfflineExpired(node.OfflineStartDate, node.OfflineDuration, out remainingHours, out offlineMessage))
				{
					string errMsg;
					SetOfflineModeEx(false, -1, out errMsg);
				}
			}
			else
			{
				//activated node not found, activate it by adding it. The limit must be exceeded by the new node not included in this floating db
                var expiredCount = 0;

                // Expired seats are swept only when the pool is full, so activations below the
                // limit never pay for the sweep.
                if (nodesInUse >= maxNumOfNodes)
                    expiredCount = XmlRemoveExpiredNodes();

                // Worked example: with a limit of 5, 5 seats in use and 2 expired seats removed, 5
                // - 2 = 3 < 5, so the new node is stored.
                if (nodesInUse - expiredCount < maxNumOfNodes)
                {
                    // The node being activated was not found in the file, so it is not yet part of
                    // nodesInUse.
                    if (XmlStoreOrUpdateActivatedNode(nodeName))
                    {
                        message = string.Format(Resources.ResFloatingLicenseActivated, nodeName);
                        lastError = QlmActivationStatus.Activated;
                    }
                    else
                    {
                        lastError = QlmActivationStatus.FailedToActivate;
                    }
                }
                else
                {
                    message = string.Format(Resources.ResFloatingNoMoreLicenses, nodesInUse);
                    lastError = QlmActivationStatus.NoMoreLicenses;
                }
            }

			return lastError;
		}

		/// <summary>
		/// This method is used to release a floating license.
		/// 
		/// The node name specified in nodeName must be the same as the one used when the license was activated. 
		/// </summary>
		/// <param name="nodeName">Specifies the name of the node to activate. This must be a unique name.</param>
		/// <param name="message">Returns a Resource message that identifies an error message to be displayed in a GUI or sent to a debug screen.</param>
		/// <returns></returns>
		public override bool ReleaseFloatingLicense(string nodeName, out string message)
		{
			var result = false;

			message = string.Empty;

			try
			{
				bool wasOffline;
				string errorMessage;
				// A release is refused while the node is offline, so an offline seat stays held
				// until its period runs out.
				if (IsOffline(out wasOffline, out errorMessage))
				{
					message = Resources.ResFloatingDidNotReleaseBecauseOffline;
					return false;
				}

				if (XmlRemoveActivatedNode(nodeName))
				{
					message = string.Format(Resources.ResFloatingLicenseReleased, nodeName);
					result = true;
				}
				else
				{
					message = string.Format(Resources.ResFloatingFailedToReleaseLicense, nodeName);
				}
			}
			catch (Exception ex)
			{
				message = string.Format(Resources.ResFloatingFailedToReleaseLicense, nodeName) + ex.Message;
			}

			return result;
		}

		/// <summary>
		/// This method is used to verify if the license has been activated for the specified node name. If the node can't be found in the get activated licenses, the license won't be activated and will return false.
		/// </summary>
		/// <param name="nodeName">Specifies the node name to verify if it is activated or not.</param>
		/// <param name="message">Returns an error message if the license verification can be performed.</param>
		/// <returns>Returns the result of the license verification</returns>
		public override QlmActivationStatus IsFloatingLicenseActivated(string nodeName, out string message)
		{
			var result = QlmActivationStatus.NotActivated;
			message = string.Empty;
			
			string msg;

			result = IsDbValid(out msg);
			if (result != QlmActivationStatus.DbValid)
			{
				message = msg;
				return result;
			}

			int numOfActivatedNodes;
            if (XmlGetAndCountActivatedNode(nodeName, false, out numOfActivatedNodes))
			{
				result = QlmActivationStatus.AlreadyActivated;
				message = string.Format(Resources.ResFloatingLicenseAlreadyActivated, nodeName);
			}
			else
			{
				result = QlmActivationStatus.NotActivated;
				message = string.Format(Resources.ResFloatingLicenseNotActivated, nodeName);
			}

			return result;
		}

		/// <summary>
		/// This method can be used to get the number of nodes registered with this floating db server.
		/// </summary>
		/// <returns></returns>
		public override int GetNumberOfRegisteredNodes()
		{
			var list = XmlGetListOfNodes();
			// The list has the form "name:date;", one entry per node. Empty entries are dropped,
			// so an empty or unreadable file gives 0.
			var l = list.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			return l != null ? l.Length : -1;
		}

		/// <summary>
		/// This methods gets the list of all the activated node in a floating license file.
		/// </summary>
		/// <param name="message">Specifies if there is an error generated in integrating the floating license file.</param>
		/// <returns>Returns the xml document of the file.</returns>
		public override string GetActivatedLicenses(out string message)
		{
			message = string.Empty;

			try
			{
				var xmlDoc = XmlLoad();
				if (xmlDoc != null)
				{
					var node = xmlDoc.SelectSingleNode(@"QlmFloatingLicenses/Nodes");

					// An empty string means the file has no Nodes element; a load failure also
					// returns an empty string but sets message.
					if (node == null)
						return string.Empty;

					return node.OuterXml;
				}
				else
				{
					message = String.Format(Resources.ResFloatingDbPathNotFound, this.dbPath);
				}
			}
			catch (Exception ex)
			{
				message = ex.Message;
				QlmLicense.LogEvent(LOG_LEVEL_ERROR, 210, QLMCLASS, string.Format("GetActivatedLicenses failed: {0}", ex.Message));
			}

			return string.Empty;
		}

		/// <summary>
		/// Overriden behavior. For an xml file, it must have a ".xml" extension
		/// </summary>
		/// <param name="dbFile"></param>
		/// <returns></returns>
		public override bool IsDbFileValid(string dbFile)
		{
			// The extension comparison ignores case, so ".XML" is accepted.
			if (String.Compare(System.IO.Path.GetExtension(dbFile), ".xml", true) == 0)
				return true;
			return false;
		}

		/// <summary>
		/// This method is used to determine if the node for this computer is on or offline. If true, then use the out param errorMessage to check for any error messages. If errorMessage is empty, then there is no error and wasOffline identifies if the node is offline or not.
		/// 
		/// The node name must be specified by the calling process. The call typically must be:
		/// qlmLicenseMgr.ActivateFloatingLicense(qlmLicenseMgr.NodeName)
		/// </summary>
		/// <param name="wasOffline">Specifies if the node was offline.</param>
		/// <param name="errorMessage">Specifies an error message.</param>
		/// <returns>Returns true if the node is offline, false otherwise.</returns>
		public override bool IsOffline(out bool wasOffline, out string errorMessage)
		{
			var result = false;
			wasOffline = false;
			errorMessage = string.Empty;

			try
			{
				QlmLicense.LogEvent(LOG_LEVEL_DEBUG, 100, QLMCLASS, string.Format("Checking if the license for node {0} is offline...", _nodeName));
				NodeInfo node;
				int nodesInUse;
				if (XmlGetAndCountActivatedNode(_nodeName, false, out node, out nodesInUse))
				{
					QlmLicense.LogEvent(LOG_LEVEL_DEBUG, 120, QLMCLASS, string.Format(@"Node {0} is registered. Number of registered nodes: {1}", _nodeName, nodesInUse));
					if (node.Offline)
					{
						int remainingHours;
						//node is offline, verify if the offline period has expired.
						result = !HasOfflineExpired(node.OfflineStartDate, node.OfflineDuration, out remainingHours, out errorMessage);
						QlmLicense.LogEvent(LOG_LEVEL_DEBUG, 125, QLMCLASS, string.Format("Node {0} is offline. Remaining hours: {1}", _nodeName, remainingHours));

						//offline has expired, set it back to online
						if (!result)
						{
							string errMsg;
							SetOfflineModeEx(false, -1, out errMsg);
						}
					}
					else
					{
						QlmLicense.LogEvent(LOG_LEVEL_DEBUG, 130, QLMCLASS, string.Format("Node {0} is not offline.", _nodeName));
					}
				}
				else
				{
					QlmLicense.LogEvent(LOG_LEVEL_DEBUG, 135, QLMCLASS, string.Format("Node {0} is not registered.", _nodeName));

					//success occurs is the node is in offline state
					if (base.IsOffline(out wasOffline, out errorMessage))
					{
						QlmLicense.LogEvent(LOG_LEVEL_DEBUG, 140, QLMCLASS, string.Format("Node {0} is offline.", _nodeName));
						result = true;
					}
					else
					{
						QlmLicense.LogEvent(LOG_LEVEL_ERROR, 145, QLMCLASS, string.Format("Node {0} is not offline.", _nodeName));
					}
				}
			}
#pragma warning disable CS0168
            catch (Exception ex)
			{
				QlmLicense.LogEvent(LOG_LEVEL_ERROR, 150, QLMCLASS, string.Format(@"Exception checking if node {0} is offline. Error: {1}", _nodeName, ex.Message));
			}
#pragma warning restore CS0168

			return result;
		}

		/// <summary>
		///     This method is used to set the node offline and extend the time based on the MachineOfflineDuration parameter.
		///     The node is setup to be offline using the FloatingLicenseMaxOfflineDuration parameter of the control panel.
		/// </summary>
		/// <param name="offline">Specifies if the license has to be set to offline or not.</param>
		/// <param name="errorMessage">If any error has occurred, this parameter will contain the message.</param>
		/// <returns>Returns true if successful</returns>
		public override bool SetOfflineMode(bool offline, out string errorMessage)
		{
			return SetOfflineModeEx(offline, validator.QlmLicense.FloatingLicenseMaxOfflineDuration, out errorMessage);
		}

		/// <summary>
		/// This method is used to set the node offline and extendthe time based on the MachineOfflineDuration parameter.
		/// The node is setup to be offline using the FloatingLicenseMaxOfflineDuration parameter of either the settings file or control panel.
		/// This method should only be used if the this floating server is the one being installed in a virtual machine
		/// and the developer wishes to specify the amount of time the machine can be offline.
		/// </summary>
		/// <param name="offline">Specifies if the license has to be set to offline or not.</param>
		/// <param name="offlineDuration">Specifies the amount of time that the machine can be offline.</param>
		/// <param name="errorMessage">If any error has occurred, this parameter will contain the message.</param>
		/// <returns>Returns true if successful.</returns>
		public override bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
		{
			var result = false;
			errorMessage = string.Empty;

			try
			{
				// A requested duration above the license maximum is cut down to that maximum.
				// Passing -1 when going back online is below any maximum, so it is passed through
				// as is.
				if (offlineDuration > validator.QlmLicense.FloatingLicenseMaxOfflineDuration)
				{
					offlineDuration = validator.QlmLicense.FloatingLicenseMaxOfflineDuration;
				}
				if (base.SetOfflineModeEx(offline, offlineDuration, out errorMessage))
				{
					// after the the base class checks that the license can allow offline mode and duration is within limits, then update the floating license accordingly
                    var settingsList = new List<NameValuePair>(3)
                    {
                        new NameValuePair("Offline", EncodeGetData(offline.ToString())),
                        new NameValuePair("OfflineStartDate", EncodeGetData(DateTime.UtcNow.ToString(DATE_FORMAT, CultureInfo.InvariantCulture))),
                        new NameValuePair("OfflineDuration", EncodeGetData(offlineDuration.ToString()))
                    };

                    // Only the Node element whose Name matches _nodeName is changed. If no such
                    // node exists, nothing is saved and true is still returned.
                    result = XmlSetValues(_nodeName, settingsList);
				}
			}
#pragma warning disable CS0168
            catch (Exception ex)
			{
				errorMessage = errorMessage + ex.Message;
			}
#pragma warning restore CS0168

			return result;
		}

		/// <summary>
		/// This method is used to return the UserData1 field in the floating license DB. The UserData1 field is the global field that can be used to store user information
		/// that is common to all the instances of the floating license. The maximum amount of characters is 255. This field is not exposed in the QLM ControlPanel but
		/// can accessed using this method.
		/// </summary>
		/// <param name="userData1">This out parameter will contain the userData1 value if it exists,</param>
		/// <param name="errorMessage">This out parameter will contain an error condition if any error has occurred.</param>
		/// <returns>Returns true if the field can be read from the DB</returns>
		public override bool GetUserData1(out string userData1, out string errorMessage)
		{
			var result = false;
			userData1 = string.Empty;
			errorMessage = string.Empty;

			try
			{
				var xmldoc = XmlLoad();
				if (xmldoc == null)
				{
					errorMessage = string.Format(Resources.ResFloatingFileIsNotWritable, this.dbPath);
					return false;
				}
				var node = xmldoc.SelectSingleNode(@"QlmFloatingLicenses");
				if (node != null)
				{
					try
					{
						var data = GetStringFromEncodedNode(node, "UserData1");
						userData1 = base.ProtectValue(data);
						result = true;
					}
					catch (Exception ex)
					{
						errorMessage = string.Format(Resources.ResFloatingErrorReadingXml, this.dbPath, ex.Message);
						QlmLicense.LogEvent(LOG_LEVEL_ERROR, 60, QLMCLASS, errorMessage);
					}
				}
			}
			catch (Exception ex)
			{
				errorMessage = string.Format(Resources.ResFloatingErrorLoadingXml, this.dbPath, ex.Message);
				QlmLicense.LogEvent(LOG_LEVEL_ERROR, 5, QLMCLASS, errorMessage);
				// Load failures are logged and then rethrown instead of returned as false, while a
				// missing root element simply returns false.
				throw;
			}

			return result;
		}

		public override bool SetUserData1(string userData1, out string errorMsg)
		{
			var result = false;
			errorMsg = string.Empty;

			try
			{
				// The value is unprotected before storage, matching the ProtectValue that
				// GetUserData1 applies on reading.
				userData1 = UnprotectValue(userData1);
				var settingsList = new List<NameValuePair>(1) { new NameValuePair("UserData1", userData1) };
				result = XmlSetValues(_nodeName, "QlmFloatingLicenses", settingsList);
			}
			catch (Exception ex)
			{
				errorMsg = ex.Message;
				result = false;
			}

			return result;
		}

        public override bool GetUserData1PerNode(string nodeName, out string userData1, out string errorMessage)
        {
            errorMessage = String.Empty;
            userData1 = String.Empty;
            NodeInfo node = null;
            int count;
            // Only an activated node has per-node user data, so false here means the node is not
            // in the file.
            if (XmlGetAndCountActivatedNodeWithLock(nodeName, false, out node, out count))
            {
                userData1 = node.UserData1;
                return true;
            }
            return false;

        }

        public override bool SetUserData1PerNode(string nodeName, string userData1, out string errorMessage)
        {
            var result = false;
            errorMessage = string.Empty;

            try
            {
                // This writes to the named node. If that node is not activated, nothing is
                // changed.
                userData1 = UnprotectValue(userData1);
                var settingsList = new List<NameValuePair>(3) { new NameValuePair("UserData1", userData1) };
                result = XmlSetValues(nodeName, settingsList);
            }
            catch (Exception ex)
            {
                errorMessage = errorMessage + ex.Message;
                result = false;
            }

            return result;
        }

        #region private methods

        /// <summary>
        /// Initialize the basic parameters.
        /// </summary>
        private void Initialize()
		{
			computerName = Environment.MachineName;
			// An empty assembly location is set whenever a license object exists.
			if (validator.QlmLicense != null)
				validator.QlmLicense.SetBase64EncodedAssemblyLocation(string.Empty);
		}

        /// <summary>
        /// Verify if the basic info in the db is correct and functional.
        /// </summary>
        /// <param name="message">Contains the error message if the return value is not QlmActivationStatus.DbValid</param>
        /// <returns></returns>
        private QlmActivationStatus IsDbValid(out string message)
		{
			message = string.Empty;
			QlmActivationStatus result = QlmActivationStatus.Undefined;
			//step1 try to initialize the database

			message = string.Empty;
            string path, fullPath;
			if (GetDbData(out path, out fullPath, out activationKey, out computerKey, out computerID, out message))
			{
				// The decoded DbPath must equal the path this instance opened, ignoring case. A
				// copy of the file opened from another location is reported as DbPathMismatch.
				if (String.Compare(path, dbPath, true) == 0)
				{
                    if (System.IO.File.Exists(dbPath))
                    {
                        result = QlmActivationStatus.DbValid;
                    }
                    else
                    {
                        message = String.Format(Resources.ResFloatingDbPathNotFound, this.dbPath);
                        result = QlmActivationStatus.DbNotFound;
                    }
				}
                else if (string.IsNullOrEmpty(activationKey))
                {
                    result = QlmActivationStatus.DbNoLicense;
                    message = string.Format(Resources.ResFloatingNoLicenseRegistered);
                }
				else
				{
					result = QlmActivationStatus.DbPathMismatch;
					message = string.Format(Resources.ResFloatingDbLocationDoesNotMatch, fullPath, dbPath);
				}
			}
			else
			{
				message += (string.Format(Resources.ResFloatingCannotRetrieveInfo, dbPath));
				// When the file cannot be read at all, an empty path means it was not found, and
				// any empty key means no license. Only a read that yields all of these falls
				// through to Undefined.
				if (string.IsNullOrEmpty(path))
				{
					result = QlmActivationStatus.DbNotFound;
				}
				else if (string.IsNullOrEmpty(activationKey) || string.IsNullOrEmpty(computerID) || string.IsNullOrEmpty(computerKey))
				{
					result = QlmActivationStatus.DbNoLicense;
				}
				else
					result = QlmActivationStatus.Undefined;
			}

			return result;
		}

		/// <summary>Check if a license key line is of the expected type.</summary>
		/// <param name="totalNumLicenses">Returns the number of licenses supported by the license key.</param>
		/// <param name="numActiveLicenses">Returns the number of nodes in use.</param>
		/// <param name="errorMsg">Returns an error message.</param>
		public override bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
		{
			bool result = false;

			errorMsg = string.Empty;
			totalNumLicenses = -1;
			numActiveLicenses = -1;

			// At least one of the activation key or the computer key must be present before the
			// validator is called.
			if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
			{
				errorMsg = string.Format(Resources.ResFloatingNoLicenseRegistered);
				return false;
			}

			bool recovered = false;
			if (validator.ValidateLicense(activationKey, computerKey, computerID, ref recovered, ref errorMsg))
			{
				totalNumLicenses = validator.QlmLicense.NumberOfLicenses;
				// nodesInUse comes from a fresh count of the file, not from a cached value.
				numActiveLicenses = XmlGetActivatedNodeCount();
				result = true;
			}

			return result;
		}

		private XmlDocument XmlLoad()
		{
			XmlDocument doc = null;

			if (!System.IO.File.Exists(dbPath))
			{
				// A missing file is rebuilt from its .bak copy or created empty before reading
				// starts. The retry loop below then reloads it from disk anyway.
				doc = RestoreFloatingLicenseFile();
			}
            // The file is read without the lock first, retrying ConcurrentAccessRetries times with
            // WaitBetweenRetries between tries. Only after every try fails is the lock taken, with
            // one more read and then a restore.
            for (int i = 0; i < ConcurrentAccessRetries; i++)
			{
				try
				{
					doc = GetXmlDocument(dbPath);
					if (doc != null)
					{
						break;
					}
					else
					{
						System.Threading.Thread.Sleep(WaitBetweenRetries);
					}
				}
				catch
				{
					System.Threading.Thread.Sleep(WaitBetweenRetries);
				}
			}

			if (doc == null)
			{
				using (var lck = new LockFile(_lockFile, _nodeName))
				{
					doc = GetXmlDocument(dbPath);
                    doc ??= RestoreFloatingLicenseFile();
                }
			}

			return doc;
		}

		private XmlDocument GetXmlDocument(string fileName)
		{
			XmlDocument xmlDoc = null;
			try
			{
				byte[] bytes;
				// FileShare.ReadWrite lets this read run while another process holds the file open
				// for writing. A half-written file then fails to parse and is retried by the
				// caller.
				using (var fs = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
				{
					bytes = new Byte[fs.Length];
					var nc = (int)fs.Length;
					int numBytesRead = 0;
					// Read can return fewer bytes than asked for, so reading continues until the
					// whole length is in. A return of 0 stops early on a file that shrank after
					// the length was taken.
					while (nc > 0)
					{
						var n = fs.Read(bytes, numBytesRead, nc);
						if (n == 0)
							break;
						numBytesRead += n;
						nc -= n;
					}
				}
				using (var ms = new System.IO.MemoryStream(bytes))
				{
					xmlDoc = new XmlDocument();
					xmlDoc.Load(ms);
				}
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent(LOG_LEVEL_ERROR, 25, QLMCLASS, ex.Message);
				xmlDoc = null;
			}

			return xmlDoc;
		}

		private void CreateSetting(XmlDocument doc, XmlNode settings, string name, string value)
		{
			try
			{
				XmlAttribute attr = doc.CreateAttribute(name);
				attr.Value = value;
				settings.Attributes.Append(attr);
			}
#pragma warning disable CS0168
            catch (Exception ex)
			{
				QlmLicense.LogEvent(LOG_LEVEL_ERROR, 30, QLMCLASS, ex.Message);
			}
#pragma warning restore CS0168
		}

		private string EncodeSetData(string value)
		{
			var result = string.Empty;
			try
			{
				// The path is lowercased before encoding, and DecodeSetData lowercases its key the
				// same way. A path that differs only in case therefore still decodes.
				value = value.ToLower();
				if (validator.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorigthm.DES)
				{
					// With TripleDes the value is also part of its own key, so only a caller that
					// already knows the path can decode it.
					result = IsLangResource.GetResource(value, value + LocaleEncodingProvider.ToPlainString(LocaleEncodingProvider.GetLocaleResource()), Encoding.Unicode);
				}
				else
				{
					result = value;
				}
			}
#pragma warning disable CS0168
            catch (Exception ex)
			{
				QlmLicense.LogEvent(LOG_LEVEL_ERROR, 35, QLMCLASS, ex.Message);
			}
#pragma warning restore CS0168

			return result;
		}

		private string DecodeSetData(string value, string plainText)
		{
			// The key must be lowercased exactly as the value was in EncodeSetData, or decoding
			// yields a different string.
			plainText = plainText.ToLower();
			try
			{
				if (validator.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorigthm.DES)
				{
					return IsLangResource.SetResource(value, plainText + LocaleEncodingProvider.ToPlainString(LocaleEncodingProvider.GetLocaleResource()), Encoding.Unicode);
				}
				return value;
			}
#pragma warning disable CS0168
            catch (Exception ex)
			{
			}
#pragma warning restore CS0168

			return value;
		}

		/// <summary>
		/// Unlike EncodeSetData, this uses only the fixed secure text as key. It serves the
		/// per-node offline attributes, which DecodeGetData reads back.
		/// </summary>
		private string EncodeGetData(string value)
		{
			if (validator.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorigthm.DES)
			{
				return IsLangResource.GetResource(value, LocaleEncodingProvider.ToPlainString(LocaleEncodingProvider.GetLocaleResource()), Encoding.Unicode);
			}

			return value;
		}

		private string DecodeGetData(string value)
		{
			if (validator.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorigthm.DES)
			{
				return IsLangResource.SetResource(value, LocaleEncodingProvider.ToPlainString(LocaleEncodingProvider.GetLocaleResource()), Encoding.Unicode);
			}

			return value;
		}

		/// <summary>Creates a new floating license server file.</summary>
		/// <param name="file">Specifies the name of the file to create.</param>
		public XmlDocument CreateFloatingLicenseFile(string file)
		{
			var doc = new XmlDocument();

            dbPath = file;
			var lic = doc.CreateElement("QlmFloatingLicenses");
			doc.AppendChild(lic);
			var nodes = doc.CreateElement("Nodes");
			lic.AppendChild(nodes);

			CreateSetting(doc, lic, "DbPath", EncodeSetData(dbPath));
			if (!string.IsNullOrEmpty(activationKey))
			{
				CreateSetting(doc, lic, "ActivationKey", activationKey);
			}
			if (!string.IsNullOrEmpty(computerKey))
			{
				CreateSetting(doc, lic, "ComputerKey", computerKey);
			}
			if (!string.IsNullOrEmpty(computerID))
			{
				CreateSetting(doc, lic, "ComputerID", computerID);
			}

			try
			{
				doc.Save(file);
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent(LOG_LEVEL_ERROR, 40, QLMCLASS, ex.Message);
				throw;
			}

			return doc;
		}

		/// <summary>
		/// Restores the floating license file from its backup, or creates a new one if there is no backup.
		/// </summary>
		/// <returns></returns>
		private XmlDocument RestoreFloatingLicenseFile()
		{
			var backupFile = dbPath + ".bak";
			XmlDocument doc = null;
			if (System.IO.File.Exists(backupFile))
			{
				System.IO.File.Copy(backupFile, dbPath, true);
				// Calling XmlLoad here does not loop back into a restore, because the copy above
				// has just put the file in place.
				doc = XmlLoad();
			}
			else
			{
				// A fresh file carries only DbPath and whatever activation key, computer key and
				// computer ID are held in memory; it has no seats.
				doc = CreateFloatingLicenseFile(dbPath);
			}
			return doc;
		}

        /// <summary>
        /// This method updates a unique attribute
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="parentNodeName"></param>
        /// <param name="attrName"></param>
        /// <param name="attrValue"></param>
        /// <returns></returns>
        private bool XmlSetValue(string nodeName, string parentNodeName, string attrName, string attrValue)
        {
            try
            {
                //let's first create a lock
                using (new LockFile(_lockFile, nodeName))
                {
                    //load the xml
                    var doc = XmlLoad();
                    if (doc == null)
                    {
                        throw new Exception("The floating license file could not be loaded.");
                    }
                    XmlNode node = doc.SelectSingleNode(parentNodeName);
                    if (node != null)
                    {
                        XmlAttribute attr = null;

                        try
                        {
                            attr = node.Attributes[attrName];
                            if (attr == null)
                            {
                                attr = doc.CreateAttribute(attrName);
                                node.Attributes.Append(attr);
                            }
                        }
                        catch
                        {
                            attr = doc.CreateAttribute(attrName);
                            node.Attributes.Append(attr);
                        }

                        if (attr != null)
                        {
                            attr.Value = attrValue;
                        }
                    }
                    else
                    {
                        var pn = doc.DocumentElement;
                        var parentNode = System.IO.Path.GetFileName(parentNodeName);
                        XmlElement newNode = doc.CreateElement(parentNode);
                        XmlAttribute xa = doc.CreateAttribute(attrName);
                        xa.Value = attrValue;
                        newNode.Attributes.Append(xa);
                        pn.AppendChild(newNode);
                    }

                    //save the document
                    doc.Save(dbPath);
                }
            }
#pragma warning disable CS0168
            catch (Exception ex)
            {
                //log error
                QlmLicense.LogEvent(LOG_LEVEL_ERROR, 45, QLMCLASS, (ex.Message));
                throw;
            }
#pragma warning restore CS0168
            return true;
        }

        /// <summary>
        /// This method updates a unique attribute
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="settingsList"></param>
        /// <returns></returns>
        private bool XmlSetValues(string nodeName, List<StringTriple> settingsList)
        {
            try
            {
                //let's first create a lock
                using (new LockFile(_lockFile, nodeName))
                {
                    //load the xml
                    var doc = XmlLoad();

                    XmlNode node = null;
                    var prevParentNodeName = String.Empty;

                    foreach (var setting2 in settingsList)
                    {
                        if (String.Compare(setting2.First, prevParentNodeName) != 0)
                        {
                            node = doc.SelectSingleNode(setting2.First);
                        }

                        if (node != null)
                        {
                            XmlAttribute attr = null;

                            try
                            {
                                attr = node.Attributes[setting2.Second];
                                if (attr == null)
                                {
                                    attr = doc.CreateAttribute(setting2.Second);
                                    node.Attributes.Append(attr);
                                }
                            }
                            catch
                            {
                                attr = doc.CreateAttribute(setting2.Second);
                                node.Attributes.Append(attr);
                            }

                            if (attr != null)
                            {
                                attr.Value = setting2.Third;
                            }
                        }
                        else
                        {
                            var pn = doc.DocumentElement;
                            var parentNode = System.IO.Path.GetFileName(setting2.First);
                            XmlElement newNode = doc.CreateElement(parentNode);
                            XmlAttribute xa = doc.CreateAttribute(setting2.Second);
                            xa.Value = setting2.Third;
                            newNode.Attributes.Append(xa);
                            pn.AppendChild(newNode);
                        }
                    }

                    //save the document
                    doc.Save(dbPath);
                }
            }
#pragma warning disable CS0168
            catch (Exception ex)
            {
                //log error
                QlmLicense.LogEvent(LOG_LEVEL_ERROR, 50, QLMCLASS, (ex.Message));
                throw;
            }
#pragma warning restore CS0168
            return true;
        }

        /// <summary>
        /// This method updates a unique node with multiple attributes
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="parentNodeName"></param>
        /// <param name="settingsList"></param>
        /// <returns></returns>
        private bool XmlSetValues(string nodeName, string parentNodeName, List<NameValuePair> settingsList)
        {
            try
            {
                //let's first create a lock
                using (new LockFile(_lockFile, nodeName))
                {
                    //load the xml
                    var xmlDoc = XmlLoad();
                    // If the parent element is missing, nothing is written and true is still
                    // returned.
                    XmlNode node = xmlDoc.SelectSingleNode(parentNodeName);
                    if (node != null)
                    {
                        foreach (var sxml in settingsList)
                        {
                            XmlAttribute attr = null;

                            try
                            {
                                attr = node.Attributes[sxml.Name];
                                if (attr == null)
                                {
                                    attr = xmlDoc.CreateAttribute(sxml.Name);
                                    node.Attributes.Append(attr);
                                }
                            }
                            catch
                            {
                                attr = xmlDoc.CreateAttribute(sxml.Name);
                                node.Attributes.Append(attr);
                            }

                            if (attr != null)
                            {
                                attr.Value = sxml.Value;
                            }
                        }

                        //save the document
                        xmlDoc.Save(dbPath);
                    }
                }
            }
#pragma warning disable CS0168
            catch (Exception ex)
            {
                //log error
                QlmLicense.LogEvent(LOG_LEVEL_ERROR, 55, QLMCLASS, (ex.Message));
                throw;
            }
#pragma warning restore CS0168
            return true;
        }

		/// <summary>
		/// This method updates a unique node with its attributes
		/// </summary>
		/// <param name="settingsList"></param>
		/// <returns></returns>
		private bool XmlSetValues(string nodeName, List<NameValuePair> settingsList)
		{
			try
			{
				//let's first create a lock
				using (new LockFile(_lockFile, nodeName))
				{
					//load the xml
					var xmlDoc = XmlLoad();
					var nodeList = xmlDoc.SelectNodes(@"QlmFloatingLicenses/Nodes/Node");
					foreach (XmlNode node in nodeList)
					{
						if (node != null)
						{
							XmlAttribute attrNode = node.Attributes["Name"];
							// A Node without a Name attribute throws here. The whole update is
							// then logged and the exception is rethrown.
							if (String.Compare(nodeName, attrNode.Value, true) == 0)
							{
								foreach (var sxml in settingsList)
								{
									XmlAttribute attr = null;

									try
									{
										attr = node.Attributes[sxml.Name];
										if (attr == null)
										{
											attr = xmlDoc.CreateAttribute(sxml.Name);
											node.Attributes.Append(attr);
										}
									}
									catch
									{
										attr = xmlDoc.CreateAttribute(sxml.Name);
										node.Attributes.Append(attr);
									}

									if (attr != null)
									{
										attr.Value = sxml.Value;
									}
								}

								//save the document
								xmlDoc.Save(dbPath);
								// Only the first node with a matching name is updated and saved.
								break;
							}
						}
					}
				}
			}
#pragma warning disable CS0168
            catch (Exception ex)
			{
				//log error
				QlmLicense.LogEvent(LOG_LEVEL_ERROR, 95, QLMCLASS, (ex.Message));
				throw;
			}
#pragma warning restore CS0168
			return true;
		}

		/// <summary>
		/// This method is used to read the attributes stored in the Xml floating server file.
		/// </summary>
		/// <param name="dbPathInDb">Returns the path name in the server file. This does not represent the real one if a local file is used.</param>
		/// <param name="dbDecryptedPathInDb">Returns the encoded real path name stored in the server file.</param>
		/// <param name="activationKey">Returns the activation key stored in the server file.</param>
		/// <param name="computerKey">Returns the computer key stored in the server file.</param>
		/// <param name="computerID">Returns the computer ID stored in the server file.</param>
		/// <param name="errorMessage">Returns an error message if the method doesn't complete.</param>
		/// <returns>Returns true if successful.</returns>
		public override bool GetDbData(out string dbPathInDb, out string dbDecryptedPathInDb, out string activationKey, out string computerKey, out string computerID, out string errorMessage)
		{
			int majorVersion;
			int minorVersion;
			return GetDbDataEx1(out dbPathInDb, out dbDecryptedPathInDb, out activationKey, out computerKey, out computerID, out majorVersion, out minorVersion, out errorMessage);
		}

		/// <summary>
		/// This method is used to read the attributes stored in the Xml floating server file. This method does the decoding of the attributes.
		/// </summary>
		/// <param name="dbPathInDb">Returns the path name in the server file. This does not represent the real one if a local file is used.</param>
		/// <param name="dbDecryptedPathInDb">Returns the encoded real path name stored in the server file.</param>
		/// <param name="activationKey">Returns the activation key stored in the server file.</param>
		/// <param name="computerKey">Returns the computer key stored in the server file.</param>
		/// <param name="computerID">Returns the computer ID stored in the server file.</param>
        /// <param name="majorVersion">Returns the major version stored in the server file.</param>
        /// <param name="minorVersion">Returns the minor version stored in the server file.</param>
        /// <param name="errorMessage">Returns an error message if the method doesn't complete.</param>
        /// <returns>Returns true if successful.</returns>
        public override bool GetDbDataEx1(out string dbPathInDb, out string dbDecryptedPathInDb, out string activationKey, out string computerKey, out string computerID, out int majorVersion, out int minorVersion, out string errorMessage)
		{
			var result = false;
			errorMessage = string.Empty;

			try
			{
				dbPathInDb = string.Empty;
				dbDecryptedPathInDb = string.Empty;
				activationKey = string.Empty;
				computerKey = string.Empty;
				computerID = string.Empty;
                majorVersion = -1;
                minorVersion = -1;
                if (string.IsNullOrEmpty(dbPath))
				{
					errorMessage = Resources.ResFloatingDbPathEmpty;
					return false;
				}

				if (!System.IO.File.Exists(dbPath))
				{
					// A path that is set but not present on disk is reported with the same message
					// as an empty path.
					errorMessage = string.Format(Resources.ResFloatingDbPathEmpty, dbPath);
					return false;
				}

				var xmldoc = XmlLoad();
				if (xmldoc == null)
				{
					errorMessage = string.Format(Resources.ResFloatingFileIsNotWritable, dbPath);
					return false;
				}
				var node = xmldoc.SelectSingleNode(@"QlmFloatingLicenses");
				if (node != null)
				{
					try
					{
						dbDecryptedPathInDb = GetStringFromEncodedNode(node, "DbFullPath");
						dbPathInDb = GetStringFromEncodedNode(node, "DbPath");
						if (!string.IsNullOrEmpty(dbPathInDb))
						{
							dbPathInDb = DecodeSetData(dbPathInDb, dbPath);
						}
						activationKey = GetStringFromEncodedNode(node, "ActivationKey");
						computerKey = GetStringFromEncodedNode(node, "ComputerKey");
						computerID = GetStringFromEncodedNode(node, "ComputerID");
						// A missing or non-numeric version reads as -1.
						majorVersion = GetIntFromEncodedNode(node, "MajorVersion",-1);
						minorVersion = GetIntFromEncodedNode(node, "MinorVersion",-1);
						result = true;
					}
					catch (Exception ex)
					{
						errorMessage = string.Format(Resources.ResFloatingErrorReadingXml, dbPath, ex.Message);
						QlmLicense.LogEvent(LOG_LEVEL_ERROR, 60, QLMCLASS, errorMessage);
					}
				}
			}
			catch (Exception ex)
			{
				errorMessage = string.Format(Resources.ResFloatingErrorLoadingXml, dbPath, ex.Message);
				QlmLicense.LogEvent(LOG_LEVEL_ERROR, 5, QLMCLASS, errorMessage);
				// Unexpected errors are logged and rethrown. InitializeDb catches them and turns
				// them into its error message.
				throw;
			}

			return result;
		}

		/// <summary>
		/// This method stores an activated node in the database.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		private bool XmlStoreOrUpdateActivatedNode(string name)
		{
			try
			{
				//make a back up of the db if it doesn't exist. This is done as a security measure on the server side
				if (!System.IO.File.Exists(dbPath + ".bak"))
					BackupXmlDb();

				// The lock is taken under the name of the node being stored, so the lock owner is
				// the requesting node and not necessarily this instance's node.
				using (new LockFile(_lockFile, name))
				{
					int count;
					// The lookup is repeated inside the lock, so two processes activating the same
					// name cannot both append a Node element.
					if (XmlGetAndCountActivatedNode(name, false, out count))
					{
						//found, nothing to do
						return true;
					}
					else
					{
						//let's add this node. Load the xml
						var xmldoc = XmlLoad();
						var nodes = xmldoc.SelectSingleNode(@"QlmFloatingLicenses/Nodes");
                        var newNode = xmldoc.CreateElement("Node");
                        nodes.AppendChild(newNode);
						XmlAttribute xa = xmldoc.CreateAttribute("Name");
						xa.Value = name;
						newNode.Attributes.Append(xa);
						xa = xmldoc.CreateAttribute("ActivationDate");
						xa.Value = DateTime.UtcNow.ToString(DATE_FORMAT, CultureInfo.InvariantCulture);
						newNode.Attributes.Append(xa);
						xa = xmldoc.CreateAttribute("Offline");
						// A new node starts online, with DateTime.MinValue as its offline start
						// and -1 as its duration. These are the same defaults the readers fall
						// back to when the attributes are missing.
						xa.Value = EncodeGetData(false.ToString());
						newNode.Attributes.Append(xa);
                        xa = xmldoc.CreateAttribute("OfflineStartDate");
						xa.Value = EncodeGetData(DateTime.MinValue.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
						newNode.Attributes.Append(xa);
						xa = xmldoc.CreateAttribute("OfflineDuration");
						xa.Value = EncodeGetData((-1).ToString());
						newNode.Attributes.Append(xa);

						//save
						xmldoc.Save(dbPath);
					}
				}
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent(LOG_LEVEL_ERROR, 65, QLMCLASS, ex.Message);
				throw;
			}

			return true;
		}

		/// <summary>
		/// This method locates the activated node and removes it from the collection.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		private bool XmlRemoveActivatedNode(string name)
		{
			var result = false;

			//steps
			//1. lock
			//2. load the xml file
			//3. load all the nodes, find the node with name==nodeName, delete it and save the xml file
			//4. unlock
			try
			{
				using (new LockFile(_lockFile, name))
				{
					var xmldoc = XmlLoad();
					var nodeIterator = xmldoc.CreateNavigator().Select("QlmFloatingLicenses/Nodes/Node");
					while (nodeIterator.MoveNext())
					{
                        QlmLicense.LogEvent(LOG_LEVEL_DEBUG, 205, QLMCLASS, string.Format("Searching for node {0} in floating license file.", name));
                        XPathNavigator nav = nodeIterator.Current;
						if (String.Compare(nav.GetAttribute("Name", ""), name, true) == 0)
						{
                            QlmLicense.LogEvent(LOG_LEVEL_DEBUG, 210, QLMCLASS, string.Format("Found node {0} in floating license file.", name));
                            nav.DeleteSelf();
						    xmldoc.Save(dbPath);
						    result = true;
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent(LOG_LEVEL_ERROR, 70, QLMCLASS, ex.Message);
				throw;
			}

			return result;
		}

		/// <summary>
		/// This method locates the activated nodes and removes them from the collection.
		/// </summary>
		/// <param name="nameList"></param>
		/// <returns></returns>
		private bool XmlRemoveActivatedNode(List<string> nameList)
		{
			var result = false;

			//steps
			//1. lock
			//2. load the xml file
			//3. load all the nodes, find the nodes whose name is in the list, delete them and save the xml file
			//4. unlock
			try
			{
				//create and acquire lock
				using (new LockFile(_lockFile, _nodeName))
				{

					var xmldoc = XmlLoad();

					var nav = xmldoc.CreateNavigator();
					var nodeIterator = nav.Select(@"QlmFloatingLicenses/Nodes/Node");
					while (nodeIterator.MoveNext())
					{
						XPathNavigator nav1 = nodeIterator.Current;
						var name = nav1.GetAttribute("Name", "");
						var i = 0;
						foreach (var sname in nameList)
						{
							if (String.Compare(name, sname, true) == 0)
							{
								nav1.DeleteSelf();
								// Deleting a node invalidates the iterator, so the selection is
								// restarted from the first node; without the restart, MoveNext
								// would walk a detached position.
								nodeIterator = nav.Select(@"QlmFloatingLicenses/Nodes/Node");
								result = true;
								// Removing the matched name from the caller's list means each name
								// deletes at most one node per call, and the rescan cannot match
								// it again. The caller's list is emptied of every name that was
								// found.
								nameList.RemoveAt(i);//forces a redo
								break;
							}
							i++;
						}
					}

					if (result)
					{
						// The file is written only when something was deleted, so a pass that
						// matches nothing leaves the file untouched.
						xmldoc.Save(dbPath);
					}
				}
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent(LOG_LEVEL_ERROR, 75, QLMCLASS, ex.Message);
				throw;
			}

			return result;
		}

		/// <summary>returns the number of activated node based on activated nodes files.</summary>
        /// <param name="nodeName">Specifies the name of the node name to verify</param>
        /// <param name="getParamenters">Specifies the properties of the activated node are returned</param>
        /// <param name="count">Returns the registration number</param>
        private bool XmlGetAndCountActivatedNode(string nodeName, bool getParamenters, out int count)
		{
			count = 0;
			NodeInfo node;

			//3 attempts in case of exceptions
			for (int i = 0; i < ConcurrentAccessRetries; i++)
			{
				// Read errors are retried ConcurrentAccessRetries times. After the last failure
				// this reports "not found" rather than throwing.
				try
				{
					return XmlGetAndCountActivatedNodeWithLock(nodeName, getParamenters, out node, out count);
				}
				catch
				{
					System.Threading.Thread.Sleep(WaitBetweenRetries);
					//try again to read
				}
			}

			return false;
		}

		/// <summary>returns the number of activated node based on activated nodes files.</summary>
        /// <param name="nodeName">Specifies the name of the node name to verify</param>
        /// <param name="getParamenters">Specifies the properties of the activated node are returned</param>
        /// <param name="node">Specifies the collection of data of the node found with the node name.</param>
        /// <param name="count">Returns the registration number</param>
        private bool XmlGetAndCountActivatedNode(string nodeName, bool getParamenters, out NodeInfo node, out int count)
		{
			count = 0;
			node = null;

			//3 attempts in case of exceptions
			for (int i = 0; i < ConcurrentAccessRetries; i++)
			{
				try
				{
					QlmLicense.LogEvent(LOG_LEVEL_DEBUG, 115, QLMCLASS, string.Format("Checking if node {0} is registered.", _nodeName));
					return XmlGetAndCountActivatedNodeWithLock(nodeName, getParamenters, out node, out count);
				}
				catch
				{
					System.Threading.Thread.Sleep(WaitBetweenRetries);
					//try again to read
				}
			}

			return false;
		}

		/// <summary>This method will count and remove expired nodes based on activated nodes files.</summary>
		private int XmlRemoveExpiredNodes()
		{
			var result = -1;

            // Automatic registration is switched off while expired nodes are read and removed, and
            // the finally block always restores the previous value, even when the sweep throws.
            var previousEnableAutomaticRegistration = EnableAutomaticRegistration;
            EnableAutomaticRegistration = false;

            try
			{
                var xmlDoc = new XPathDocument(dbPath);
                XPathNavigator navigator = xmlDoc.CreateNavigator();
                var namesList = new List<string>();
                var nodeIterator = navigator.Select(@"QlmFloatingLicenses/Nodes/Node");
                while (nodeIterator.MoveNext())
				{
                    XPathNavigator nav = nodeIterator.Current;

                    var offline = GetBoolDecodeAttribute(nav, "Offline", false, true);
                    var name = nav.GetAttribute("Name", "");
					var expiredNode = false;

					//Check if the node has passed the removal timeout
					if (RemoveNodeTimeout != -1)
					{
						//Get creation date
						var creationDate = nav.GetAttribute("ActivationDate", "");
						if (!String.IsNullOrEmpty(creationDate))
						{
							try
							{
								DateTime d;
								try
								{
									d = DateTime.ParseExact(creationDate, DATE_FORMAT, CultureInfo.InvariantCulture);
								}
								catch
								{
									// This fallback accepts dates in the general "G" pattern of
									// the current culture.
									d = DateTime.ParseExact(creationDate, "G", null);
								}
								// RemoveNodeTimeout is in minutes. With a timeout of 60, a node
								// activated 61 minutes ago is removed.
								if ((DateTime.UtcNow - d).TotalMinutes > RemoveNodeTimeout)
								{
									namesList.Add(name);
									expiredNode = true;
								}
							}
							catch
							{
								namesList.Add(name);
								expiredNode = true;
							}
						}
					}

					//Process offline nodes
					if (!expiredNode && offline)
					{
						DateTime offlineStartDate = GetDateTimeFromEncodedAttribute(nav, "OfflineStartDate", DateTime.MinValue, true);
						int offlineDuration = GetIntDecodeAttribute(nav, "OfflineDuration", -1, true);

						//Check if the offline node is expired
						if ((DateTime.UtcNow - offlineStartDate).TotalHours >= offlineDuration)
						{
							namesList.Add(name);
							expiredNode = true;
						}
					}
				}

				//Update the node count - remove any expired nodes
				if (namesList.Count > 0)
				{
					// When nothing has expired, the result stays -1 rather than 0.
					result = namesList.Count;
					XmlRemoveActivatedNode(namesList);
				}
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent(LOG_LEVEL_ERROR, 80, QLMCLASS, ex.Message);
				throw;
			}
            finally
            {
                EnableAutomaticRegistration = previousEnableAutomaticRegistration;
            }

			return result;
		}

		/// <summary>returns the number of activated node based on activated nodes files.</summary>
		/// <param name="nodeName">Specifies the name of the node name to verify</param>
		/// <param name="getParamenters">Specifies the properties of the activated node are returned</param>
		/// <param name="node">Specifies the collection of data of the node found with the node name.</param>
		/// <param name="count">Returns the registration number</param>
		private bool XmlGetAndCountActivatedNodeWithLock(string nodeName, bool getParamenters, out NodeInfo node, out int count)
		{
			bool result = false;
			count = 0;
			node = null;

			try
			{
				//no need to lock, just read the file
                var xmlDoc = new XPathDocument(dbPath);
                XPathNavigator navigator = xmlDoc.CreateNavigator();
                XPathNodeIterator nodeIterator = navigator.Select(@"QlmFloatingLicenses/Nodes/Node");
                while (nodeIterator.MoveNext())
				{
					// Every Node element is counted, but when getParamenters is false the loop
					// stops at the match. In that case count is a full total only when the node is
					// not found.
					count++;
					if (!result)
					{
						XPathNavigator nav = nodeIterator.Current;
						var name = nav.GetAttribute("Name", "");
						// Node names are compared case-insensitively, here and in every other
						// lookup, so "PC1" and "pc1" are the same seat.
						if (String.Compare(name, nodeName, true) == 0)
						{
							result = true;
							node = new NodeInfo();
							node.NodeName = name;
							node.Offline = GetBoolDecodeAttribute(nav, "Offline", false, true);
							node.OfflineStartDate = GetDateTimeFromEncodedAttribute(nav, "OfflineStartDate", DateTime.MinValue, true);
							node.OfflineDuration = GetIntDecodeAttribute(nav, "OfflineDuration", -1, true);
							string data = GetStringFromEncodedAttribute(nav, "UserData1", "", false);
							// UserData1 is stored unprotected and goes through ProtectValue on
							// every read; the setters apply UnprotectValue before writing, which
							// keeps the two directions paired.
							node.UserData1 = base.ProtectValue(data);
							if (!getParamenters)
								break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent(LOG_LEVEL_ERROR, 85, QLMCLASS, ex.Message);
				throw;
			}

			return result;
		}

        /// <summary>
        /// Get the list of node names that are active. If a problem occurds, this method will return an empty list.
        /// </summary>
        /// <returns></returns>
        private string XmlGetListOfNodes()
        {
            for (int i = 0; i < ConcurrentAccessRetries; i++)
            {
                try
                {
                    return XmlGetListOfNodesLocked();
                }
#pragma warning disable CS0168
                catch (Exception ex)
                {
                    // Each failure waits WaitBetweenRetries before the next read, and an empty
                    // string is returned once every try has failed.
                    System.Threading.Thread.Sleep(WaitBetweenRetries);
                    //try again to read
                }
#pragma warning restore CS0168
            }

            return string.Empty;
        }

        /// <summary>
        /// Count all the active node names in the xml file.
        /// </summary>
        /// <returns></returns>
        private int XmlGetActivatedNodeCount()
        {
            try
            {
                var xmlDoc = new XPathDocument(dbPath);
                XPathNavigator navigator = xmlDoc.CreateNavigator();
                XPathNodeIterator nodeIterator = navigator.Select(@"QlmFloatingLicenses/Nodes/Node");
                // Any read error counts as 0 nodes in use.
                return nodeIterator.Count;

            }
#pragma warning disable CS0168
            catch (Exception ex)
            {
                QlmLicense.LogEvent(LOG_LEVEL_ERROR, 90, QLMCLASS, ex.Message);
            }
#pragma warning restore CS0168
            return 0;
        }

        /// <summary>
        /// Get the list of active licenses
        /// </summary>
        /// <returns></returns>
        private string XmlGetListOfNodesLocked()
        {
            var result = string.Empty;

            try
            {
                var xmlDoc = new XPathDocument(dbPath);
                XPathNavigator navigator = xmlDoc.CreateNavigator();
                var nodeIterator = navigator.Select(@"QlmFloatingLicenses/Nodes/Node");
                while (nodeIterator.MoveNext())
                {
                    XPathNavigator nav = nodeIterator.Current;
                    var name = nav.GetAttribute("Name", "");
                    var datestr = nav.GetAttribute("ActivationDate", "");
                    result += string.Format("{0}:{1};", name, datestr);
                }
            }
#pragma warning disable CS0168
            catch (Exception ex)
            {
                QlmLicense.LogEvent(LOG_LEVEL_ERROR, 90, QLMCLASS, (ex.Message));
                throw;
            }
#pragma warning restore CS0168

            return result;
		}

		/// <summary>
		/// This method stores the full db in an xml file
		/// </summary>
		/// <param name="navDoc"></param>
		/// <returns></returns>
		private void SaveNavigatorXmlDbToXmlDoc(XPathNavigator navDoc)
		{
			var xmlWriterSettings = new XmlWriterSettings();
			xmlWriterSettings.Indent = true;
			using (var writer = XmlWriter.Create(dbPath, xmlWriterSettings))
			{
				navDoc.WriteSubtree(writer);
				writer.Close();
			}
		}

		/// <summary>
		/// This methos returns the contents of the encoded node
		/// </summary>
		/// <param name="xmlNode"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		private string GetStringFromEncodedNode(XmlNode xmlNode, string name)
		{
			var result = string.Empty;
			try
			{
				var subNode = xmlNode.Attributes[name];
				if (subNode != null)
				{
					result = subNode.Value;
				}
			}
#pragma warning disable CS0168
            catch (Exception ex) { }
#pragma warning restore CS0168

			return result;
		}

        private int GetIntFromEncodedNode(XmlNode xmlNode, string name, int defValue)
        {
            var result = defValue;
            try
            {
                var subNode = xmlNode.Attributes[name];
                if (subNode != null)
                {
                    result = System.Convert.ToInt32(subNode.Value);
                }
            }
#pragma warning disable CS0168
            catch (Exception ex) { }
#pragma warning restore CS0168

            return result;
        }

        /// <summary>
        /// This method returns an xml attribute. If the attribute doesn't exist or it isn't valid, it will return the default value.
        /// </summary>
        /// <param name="xmlNode"></param>
        /// <param name="attrName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        private bool GetBoolDecodeAttribute(XPathNavigator xmlNode, string attrName, bool defaultValue, bool useEncryption)
        {
            var result = defaultValue;

            var encodedValue = xmlNode.GetAttribute(attrName, "");
            if (!String.IsNullOrEmpty(encodedValue))
            {
                try
                {
                    if (useEncryption && validator.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorigthm.DES)
                    {
                        encodedValue = DecodeGetData(encodedValue);
                    }
                    // Values that cannot be decoded or parsed fall back to the default, so corrupt
                    // offline data reads as "online".
                    result = Convert.ToBoolean(encodedValue);
                }
                catch
                {
                }
            }

            return result;
        }

        /// <summary>
        /// This method returns an xml attribute. If the attribute doesn't exist or it isn't valid, it will return the default value.
        /// </summary>
        /// <param name="xmlNode"></param>
        /// <param name="attrName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        private DateTime GetDateTimeFromEncodedAttribute(XPathNavigator xmlNode, string attrName, DateTime defaultValue, bool useEncryption)
        {
            var result = defaultValue;

            var encodedValue = xmlNode.GetAttribute(attrName, "");
            if (!String.IsNullOrEmpty(encodedValue))
            {
                try
                {
                    if (useEncryption && validator.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorigthm.DES)
                    {
                        encodedValue = DecodeGetData(encodedValue);
                    }
                    // Offline dates must match DATE_FORMAT exactly; anything else yields the
                    // default, DateTime.MinValue.
                    result = DateTime.ParseExact(encodedValue, DATE_FORMAT, CultureInfo.InvariantCulture);
                }
                catch
                {
                }
            }

            return result;
        }

        /// <summary>
        /// This method returns an xml attribute. If the attribute doesn't exist or it isn't valid, it will return the default value.
        /// </summary>
        /// <param name="xmlNode"></param>
        /// <param name="attrName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        private int GetIntDecodeAttribute(XPathNavigator xmlNode, string attrName, int defaultValue, bool useEncryption)
        {
            var result = defaultValue;

            var encodedValue = xmlNode.GetAttribute(attrName, "");
            if (!String.IsNullOrEmpty(encodedValue))
            {
                try
                {
                    if (useEncryption && validator.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorigthm.DES)
                    {
                        encodedValue = DecodeGetData(encodedValue);
                    }
                    result = Convert.ToInt32(encodedValue);
                }
                catch
                {
                }
            }

            return result;
        }

        /// <summary>
        /// This method returns an xml attribute. If the attribute doesn't exist it will return an empty string.
        /// </summary>
        /// <param name="xmlNode"></param>
        /// <param name="attrName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        private string GetStringFromEncodedAttribute(XPathNavigator xmlNode, string attrName, string defaultValue, bool useEncryption)
        {
            var result = xmlNode.GetAttribute(attrName, "");

            if (!String.IsNullOrEmpty(result))
            {
                try
                {
                    if (useEncryption && validator.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorigthm.DES)
                    {
                        result = DecodeGetData(result);
                    }
                }
                catch
                {
                }
            }

            return result;
        }

		#endregion

		private class NameValuePair
		{
			public string Name;
			public string Value;

			public NameValuePair(string name, string value)
			{
				this.Name = name;
				this.Value = value;
			}
		}
	}
}
