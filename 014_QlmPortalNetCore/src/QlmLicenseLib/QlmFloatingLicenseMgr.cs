using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Xml.XPath;
using System.Security;
using System.Threading;
using IsUtils;
using QlmUtils;

namespace QlmLicenseLib
{
    [Guid("2864E28D-FDCA-4B34-AB15-2126E29610C2"), ComVisible(true), ToolboxItem(false)]
	[ProgId("Bratelor.QlmFloatingLicenseMgr")]
    public class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        private string syncLockFile = string.Empty;
        private const string ClassName = "QlmFloatingLicenseMgr";
        private SecureString secureData = new SecureString();

        public QlmFloatingLicenseMgr()
        {
            _nodeName = Environment.MachineName;
            this.InitializeNode();
            lv = new QlmFloatingLicenseValidator(new QlmLicense(true, false), QlmFloatingLicenseValidator.VersionHandling.CheckMajorAndMinorVersions, GetMajorVersion(), GetMinorVersion());
            computerName = Environment.MachineName;
        }

        public QlmFloatingLicenseMgr(string nodeName)
        {
            _nodeName = nodeName;
            this.InitializeNode();
            lv = new QlmFloatingLicenseValidator(new QlmLicense(true, false), QlmFloatingLicenseValidator.VersionHandling.CheckMajorAndMinorVersions, GetMajorVersion(), GetMinorVersion());
            computerName = Environment.MachineName;
        }

        public QlmFloatingLicenseMgr(string nodeName, QlmLicense license)
        {
            _nodeName = nodeName;
            computerName = Environment.MachineName;
            this.InitializeNode();
            lv = new QlmFloatingLicenseValidator(license, QlmFloatingLicenseValidator.VersionHandling.CheckMajorAndMinorVersions, GetMajorVersion(), GetMinorVersion());
        }

        public QlmFloatingLicenseMgr(string nodeName, string settingsFile)
        {
            _nodeName = nodeName;
            this.InitializeNode();
            QlmLicense license = new QlmLicense(true);
            license.LoadSettings(Environment.ExpandEnvironmentVariables(settingsFile));
            lv = new QlmFloatingLicenseValidator(license, QlmFloatingLicenseValidator.VersionHandling.CheckMajorAndMinorVersions, GetMajorVersion(), GetMinorVersion());
        }

		public QlmFloatingLicenseMgr(string nodeName, string dbPath, string dbPassword, string settingsFile)
        {
            _nodeName = nodeName;
            this.InitializeNode();
            QlmLicense license = new QlmLicense(true);
            license.LoadSettings(Environment.ExpandEnvironmentVariables(settingsFile));
            bool dbRegistration;
            string errMessage;
            // The result and message are discarded, so a failure shows only in the log and in
            // later status calls.
            InitializeDb(dbPath, dbPassword, false, out dbRegistration, out errMessage);
            lv = new QlmFloatingLicenseValidator(license, QlmFloatingLicenseValidator.VersionHandling.CheckMajorAndMinorVersions, GetMajorVersion(), GetMinorVersion());
        }

        public QlmFloatingLicenseMgr(string nodeName, string dbPath, string dbPassword, QlmLicense license)
        {
            _nodeName = nodeName;
            this.InitializeNode();
            bool dbRegistration;
            string errMessage;
            InitializeDb(dbPath, dbPassword, false, out dbRegistration, out errMessage);
            lv = new QlmFloatingLicenseValidator(license, QlmFloatingLicenseValidator.VersionHandling.CheckMajorAndMinorVersions, GetMajorVersion(), GetMinorVersion());
        }

        #region Properties

        public override IQlmLicense QlmLicenseObject
        {
            // Only QlmLicense instances can be assigned; any other IQlmLicense implementation
            // throws InvalidCastException.
            set { lv.QlmLicense = (QlmLicense)value; }
        }

        /// <summary>
        /// Path of settings file.
        /// </summary>      
        public override string SettingsFile
        {
            set
            {
                QlmLicense settingsLicense = new QlmLicense(true);
                settingsLicense.LoadSettings(Environment.ExpandEnvironmentVariables(value));
                // This uses the single-argument validator, so the VersionHandling and version
                // numbers passed by the constructors are not applied.
                lv = new QlmFloatingLicenseValidator(settingsLicense);
            }
        }

        /// <summary>
        ///   holds the hostname or the IP address to a floating license server machine
        /// </summary>
        public override string NodeName
        {
            get { return _nodeName; }
            set
            {
                _nodeName = value;
            }
        }

        /// <summary>
        ///    Returns the nodename of the floating license server.
        /// </summary>
        /// <returns></returns>
        public override string GetFloatingNodeName()
        {
            return _nodeName;
        }

        /// <summary>
        ///    Sets the nodename for the floating license server.
        /// </summary>
        public override void SetFloatingNodeName(string nn)
        {
            _nodeName = nn;
        }

        /// <summary>
        ///   gets the floating database type.
        /// </summary>
        public override FloatingDbType DbType
        {
            get { return FloatingDbType.Xml; }
        }
        #endregion

        #region Public methods

        /// <summary>
        ///   returns the activation key in the remote database. 
        ///   Empty string if no key could be obtained.       
        /// </summary>
        /// <returns></returns>
        public override string GetActivationKey()
        {
            string dbPath;
            string dbDecryptedPath;
            string activationKey;
            string computerKey;
            string computerID;
            string errorMsg;
            if (GetDbData(out dbPath, out dbDecryptedPath, out activationKey, out computerKey, out computerID, out errorMsg))
                return activationKey;
            else
                return string.Empty;
        }

		/// <summary>
		/// Call this function to initialize the floating license file and optionally register the 
		/// location of the floating license file in the file itself.
		/// </summary>
		/// <param name="dbPath">
		/// This is the path of the floating license file, for example c:\\temp\\my_floating.data.
		/// You can also use a network share.
		/// </param>	
		/// <param name="dbPassword">Password of the floating license file.</param>
		public override bool InitializeDb(string dbPath, string dbPassword, bool registerDb, out bool licenseRegistered, out string errrorMessage)
        {
            // Never throws. Errors go to errrorMessage and the log, and false is returned.
            bool result = false;   
            errrorMessage = string.Empty;
            licenseRegistered = false;
            try
            {
                string fDbPath = Environment.ExpandEnvironmentVariables(dbPath);
                // dbPath and syncLockFile are set before the checks below, so they remain set even
                // when false is returned.
                this.dbPath = fDbPath;
                // The lock file sits in the same folder as the database, so every machine opening
                // this database through the share locks the same file.
                this.syncLockFile = Path.Combine(Path.GetDirectoryName(fDbPath), "QlmSyncLockXyw.data");
                           
                if (!File.Exists(fDbPath))
                    throw new Exception(string.Format(Resources.Res_FileDoesNotExist, fDbPath));

                if ((File.GetAttributes(fDbPath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    throw new Exception(string.Format(Resources.Res_Floating_FileIsNotWritable, fDbPath));

                // Only the extension is checked.
                if (!IsDbFileValid(dbPath))
                    throw new Exception(string.Format(Resources.Res_Floating_FileIsNotRightType, fDbPath));

                string dbPathInDb, dbDecryptedPathInDb, activationKey, computerKey, computerID, dbErrorMessage;
                int majorVersion, minorVersion;
                if (!GetDbDataEx1(out dbPathInDb, out dbDecryptedPathInDb, out activationKey, out computerKey, out computerID, out majorVersion, out minorVersion, out dbErrorMessage))
                    throw new Exception(string.Format(Resources.Res_Floating_FailedToConnectToDB, dbPath, DbProvider));

                licenseRegistered = !string.IsNullOrEmpty(activationKey);
                // The cached key and versions change only when the file holds a key; otherwise
                // earlier values remain.
                if (licenseRegistered)
                {
                    this.activationKey = activationKey;
                    this.computerKey = computerKey;
                    this.computerID = computerID;
                    this.majorVersion = majorVersion;
					lv.MajorVersion = this.majorVersion;
                    this.minorVersion = minorVersion;
					lv.MinorVersion = this.minorVersion;					
                }

                if (registerDb)
                {
                    // Registration writes two attributes on table1: dbPath and its encoded form.
                    List<XmlAttributeValue> values = new List<XmlAttributeValue>(2);
                    values.Add(new XmlAttributeValue("//qlm/table1", "dbPath", dbPath));
                    values.Add(new XmlAttributeValue("//qlm/table1", "dbDecryptedPath", EncryptDbPath(dbPath)));
                    result = SetXmlValues(_nodeName, values);
                }
                else
                    result = true;

                if (result)
                {
                    // The location is stored only when everything above succeeded.
                    StoreFloatingLicenseLocation();
                }
            }
            catch (Exception ex)
            {
                errrorMessage = ex.Message;
                QlmLicense.LogEvent((int)EventLogEntryType.Error, (int)IscTraceRecordId.QlmLicense_Id, "Floating License Error", ex.Message);
            }
            
            return result;
        }

		/// <summary>
		/// Call this function to register the floating license in the database
		/// </summary>
		/// <param name="activationKey">License key</param>
		/// <param name="computerKey">Computer key bound to the license.</param>
		/// <param name="computerID">Computer ID bound to the license.</param>
		/// <returns>
		/// Returns true if the license was stored.
		/// </returns>
		public override bool RegisterLicense(String activationKey, String computerKey, String computerID)
		{
			bool result = false;
			List<AttributePair> lbar = new List<AttributePair>(3);
			lbar.Add(new AttributePair("activationKey", activationKey));
			lbar.Add(new AttributePair("computerKey", computerKey));
			lbar.Add(new AttributePair("computerID", computerID));
			lbar.Add(new AttributePair("majorVersion", QlmLicenseObject.MajorVersion.ToString()));
			lbar.Add(new AttributePair("minorVersion", QlmLicenseObject.MinorVersion.ToString()));
			// The values go on the FloatingLicenseInfo element, and the backup file is rebuilt
			// afterwards.
			result = SetTagAttributes(this._nodeName, "FloatingLicenseInfo", lbar);
			ResetBackupFile();
			return result;
		}

		/// <summary>
		/// Call this function to remove any previous activation.
		/// This function is used for testing the activation process.
		/// </summary>
		/// <returns>
		/// Returns true if database was unregistered.
		/// </returns>
		public override bool UnregisterLicense()
		{
			bool result = false;
            List<AttributePair> lbar = new List<AttributePair>(3);
            lbar.Add(new AttributePair("activationKey", string.Empty));
            lbar.Add(new AttributePair("computerKey", string.Empty));
            lbar.Add(new AttributePair("computerID", string.Empty));
            lbar.Add(new AttributePair("majorVersion", string.Empty));
            lbar.Add(new AttributePair("minorVersion", string.Empty));
            lbar.Add(new AttributePair("expirationDate", string.Empty));
            lbar.Add(new AttributePair("dateCreated", string.Empty));
            lbar.Add(new AttributePair("associatedServerName", string.Empty));
            // The values are cleared on the QlmLicenseInfo element, and the backup file is rebuilt
            // afterwards.
            result = SetTagAttributes(this._nodeName, "QlmLicenseInfo", lbar);
            ResetBackupFile();
            return result;
		}

        /// <summary>
        /// Rebuilds the .bkp file next to the database. Failures are logged and never thrown.
        /// </summary>
        private void ResetBackupFile()
        {
            XmlDocument doc;
            XmlNode rootNode;
            string backupFile = dbPath + ".bkp";
            
            // File.Copy below does not overwrite, so an old backup has to be deleted first. If the
            // deletion fails, the copy throws and that is only logged.
            if (File.Exists(backupFile))
                try
                {
                    File.Delete(backupFile);
                }
                catch (Exception ex)
                {
                    QlmLicense.LogEvent((int)EventLogEntryType.Error, (int)IscTraceRecordId.QlmTrace_Id, "Exception handled", ex.Message);
                }

            try
            {
                File.Copy(dbPath, backupFile);
                doc = this.LoadXmlDocument(backupFile);
                rootNode = doc.SelectSingleNode("*[name()='qlm']");
                if (rootNode != null)
                {
                    // RemoveAll drops every attribute and child of qlm, so the backup holds only
                    // an empty qlm element. A restore through RestoreOrCreateDb therefore yields a
                    // file with an empty root.
                    rootNode.RemoveAll();
                    doc.Save(backupFile);
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent((int)EventLogEntryType.Error, (int)IscTraceRecordId.QlmLicense_Id, "Exception handled", ex.Message);
            }
        }

		/// <summary>
        /// This method tries to acquire a license for the given computer. If successful, the license will be held until
		///   you call the <see cref="ReleaseFloatingLicense" />. 
        ///   You can also use the <see cref="IsFloatingLicenseActivated" /> to find out if the computer holds a license.
		/// </summary>
        /// <param name="nodeName">Machine name of the computer acquiring the license.</param>
		/// <param name="message">Message describing the outcome.</param>
		public override QlmActivationStatus ActivateFloatingLicense(String nodeName, out string message)
		{
			QlmActivationStatus qlmStatus;
			message = string.Empty;

			// CheckDbLocation runs first because it refreshes the activationKey, computerKey and
			// computerID fields that ValidateLicense reads.
			qlmStatus = this.CheckDbLocation(out message);
			if (qlmStatus != QlmActivationStatus.Success)
				return qlmStatus;

			int numLicenses;
			int numActiveLicenses;
			if (!ValidateLicense(out numLicenses, out numActiveLicenses, out message))
				return QlmActivationStatus.LicenseInvalid;

			NodeInfo node;
			int numRegisteredNodes;
			if (FindNode(nodeName, true, out node, out numRegisteredNodes))
			{
				qlmStatus = QlmActivationStatus.AlreadyActivated;
				int od = 0;
				message = string.Format(Resources.Res_Floating_LicenseAlreadyActivated, nodeName);
				// An expired offline period is ended here, but SetOfflineModeEx acts on this
				// instance's NodeName, not on the nodeName argument. The status stays
				// AlreadyActivated either way.
				if (node.Offline)
				{
					string cst;
					string em;
					if (HasOfflineExpired(node.OfflineStartDate, node.OfflineDuration, out od, out cst))
					{
						SetOfflineModeEx(false, -1, out em);
					}
				}
			}
			else
			{
				int num = 0;
				// The stale-seat scan runs only when every seat looks taken, so a normal
				// activation does not pay for it.
				if (numRegisteredNodes >= numLicenses)
					num = RemoveExpiredNodes();
				// RemoveExpiredNodes returns -1 when it removes nothing, which makes this
				// comparison stricter, not looser. With 5 licences and 5 registered, nothing
				// removed gives 5 - (-1) = 6 and the request is refused. Two removed gives 5 - 2 =
				// 3, so a seat is granted.
				if ((numRegisteredNodes - num) < numLicenses)
				{
					if (RegisterNode(nodeName))
					{
						message = string.Format(Resources.Res_Floating_LicenseActivated, nodeName);
						qlmStatus = QlmActivationStatus.Success;
					}
					else
						qlmStatus = QlmActivationStatus.Error;
				}
				else
				{
					message = string.Format(Resources.Res_Floating_NoMoreLicenses, numRegisteredNodes);
					qlmStatus = QlmActivationStatus.NoMoreLicensesAvailable;
				}
			}
			return qlmStatus;
		}

		/// <summary>
        /// This method releases an active floating license that was acquired by a call to ActivateFloatingLicense.
        ///   Use the <see cref="IsFloatingLicenseActivated" /> to find out if a computer holds a license.
		/// </summary>
        /// <param name="nodeName">Machine name of the computer to release the license.</param>
		/// <param name="message">Message describing the outcome.</param>
		public override bool ReleaseFloatingLicense(String nodeName, out string message)
		{
			bool result = false;
			message = string.Empty;
			try
			{
				bool wasOffline;
				string em;
				// The offline check uses this instance's NodeName, not nodeName. While it reports
				// offline, no seat is released.
				if (IsOffline(out wasOffline, out em))
				{
					message = Resources.Res_Floating_DidNotReleaseBecauseOffline;
					return false;
				}

                if (UnregisterNode(nodeName))
                {
                    message = string.Format(Resources.Res_Floating_LicenseReleased, nodeName);
                    result = true;
                }
                else
                {
                    message = string.Format(Resources.Res_Floating_FailedToReleaseLicense, nodeName);
                }
			}
            catch(Exception ex)
            {
                message = string.Format(Resources.Res_Floating_FailedToReleaseLicense, nodeName) + ex.Message;
            }
			return result;
		}

		/// <summary>
        /// This method checks to see if a floating license is activated for the given node,
        /// that is if the node is registered in the floating license database.
		/// </summary>
        /// <param name="nodeName">Machine name of the computer to check the license.</param>
		/// <returns></returns>
		public override QlmActivationStatus IsFloatingLicenseActivated(String nodeName, out string message)
		{
			QlmActivationStatus actStatus;
			message = string.Empty;

            //make sure that the database has been initialized correctly
            actStatus = this.CheckDbLocation(out message);
            if (actStatus != QlmActivationStatus.Success)
                return actStatus;

			int numRegisteredNodes;
			if (IsNodeRegistered(nodeName, false, out numRegisteredNodes))
			{
				actStatus = QlmActivationStatus.AlreadyActivated;
				message = string.Format(Resources.Res_Floating_LicenseAlreadyActivated, nodeName);
			}
			else
			{
				// Reserved means not registered. Read failures after all retries also end up here.
				actStatus = QlmActivationStatus.Reserved;
				message = string.Format(Resources.Res_Floating_LicenseNotActivated, nodeName);
			}

			return actStatus;
		}

		/// <summary>
		///   retrieves the number of nodes that are registered with the floating license engine
		/// </summary>
		/// <returns>
		///   returns the actual number of nodes. -1 if nodes couldn't be retrieved
		/// </returns>
		public override int GetNumberOfRegisteredNodes()
		{
			char[] splitChar = { 'W' };
			string[] nodes = GetRegisteredNodes().Split(splitChar, StringSplitOptions.RemoveEmptyEntries);
			if (null == nodes)
				return -1;

			return nodes.Length;
		}

		/// <summary>
		///   retrieves all the activated licenses in xml string format.
		/// </summary>
		/// <param name="message"></param>
		public override string GetActivatedLicenses(out string message)
		{
			message = string.Empty;
			try
			{
                XmlDocument doc = LoadDb();
				if (null != doc)
				{
					XmlNode xn = doc.SelectSingleNode("//qlm");
					if(null == xn)
						return string.Empty;

					// Returns the first qlm element with all its attributes and children.
					return xn.OuterXml;
				}
				else
					message = string.Format(Resources.Res_Floating_DbPath_NotFound, dbPath);
			}
			catch (Exception ex)
			{
				message = ex.Message;
				QlmLicense.LogEvent((int)EventLogEntryType.Error, (int)IscTraceRecordId.QlmLicense_Id, "Floating License Error", string.Format("an exception occurred {0}", ex.Message));
			}

			return string.Empty;
		}
		/// <summary>
		///   Checks if the db file has a .data extension
		/// </summary>
		public override bool IsDbFileValid(string dbFile)
		{
            // The comparison ignores case, so "lic.DATA" passes, while "lic.data.bak" fails
            // because GetExtension returns ".bak".
            if (0 == string.Compare(Path.GetExtension(dbFile), ".data", true))
                return true;
            else
                return false;
		}

		/// <summary>
		///   checks that the client is still registered with the floating license database.
		///   If it is registered and offline, returns true while offline mode has not expired, otherwise
		///   the client goes back online. If it is not registered, the base implementation is queried.
		/// </summary>
		public override bool IsOffline(out bool wasOffline, out string errorMessage)
		{
			bool result = false;
			wasOffline = false;
			errorMessage = string.Empty;

			try
			{
				QlmLicense.LogEvent((int)EventLogEntryType.SuccessAudit, (int)IscTraceRecordId.General_Id, "IsOffline", string.Format("Checking if the client machine {0} is offline.", _nodeName));
				NodeInfo node;
				int numRegisteredNodes;
				if (FindNode(_nodeName, false, out node, out numRegisteredNodes))
				{
					QlmLicense.LogEvent((int)EventLogEntryType.SuccessAudit, (int)IscTraceRecordId.General_Id, "IsOffline", string.Format("Found the client machine {0}. There are {1} total machines registered.", _nodeName, numRegisteredNodes));
					if (node.Offline)
					{
						string em;
						int od = 0;
						result = !HasOfflineExpired(node.OfflineStartDate, node.OfflineDuration, out od, out errorMessage);
						QlmLicense.LogEvent((int)EventLogEntryType.SuccessAudit, (int)IscTraceRecordId.General_Id, "IsOffline", string.Format("Client machine {0} is offline and offline mode expires after {1} hours.", _nodeName, od));
						// When the offline period has run out, the entry is switched back online
						// in the file, so this check also writes.
						if (!result)
						{
							SetOfflineModeEx(false, -1, out em);
						}
					}
					else
					{
						QlmLicense.LogEvent((int)EventLogEntryType.SuccessAudit, (int)IscTraceRecordId.CorruptData_Id, "IsOffline", string.Format("Client machine {0} is still online.", _nodeName));
					}
				}
				else
				{
					QlmLicense.LogEvent((int)EventLogEntryType.SuccessAudit, (int)IscTraceRecordId.CorruptData_Id, "IsOffline", string.Format("Did not find the client machine {0}. Checking with the license connector to see if client gone offline.", _nodeName));
					// A machine missing from the nodes list is not assumed to be online; the base
					// implementation decides.
					if (base.IsOffline(out wasOffline, out errorMessage))
					{
						QlmLicense.LogEvent((int)EventLogEntryType.SuccessAudit, (int)IscTraceRecordId.General_Id, "IsOffline", string.Format("License Connector for machine {0} is offline", _nodeName));
						result = true;
					}
					else
					{
						QlmLicense.LogEvent((int)EventLogEntryType.Error, (int)IscTraceRecordId.General_Id, "IsOffline", string.Format("Client machine {0} is still online.", _nodeName));
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception leaves result false, so a failed check reads as online.
				QlmLicense.LogEvent((int)EventLogEntryType.Error, (int)IscTraceRecordId.General_Id, "IsOffline", string.Format("Unable to check offline mode for client {0}. {1}", _nodeName, ex.Message));
			}
			return result;
		}

		/// <summary>
		/// This method sets the offline mode for the currently running application.
		/// The instance of the application is identified by the value of the NodeName property.
		/// </summary>
        /// <param name="offline">True or false to set the offline mode.</param>
        /// <param name="errorMessage">In case any error was encountered, the error message.</param>
		/// <returns></returns>
		public override bool SetOfflineMode(bool offline, out string errorMessage)
		{
			return SetOfflineModeEx(offline, lv.QlmLicense.FloatingLicenseMaxOfflineDuration, out errorMessage);
		}

		public override bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
		{
			bool result = false;
			errorMessage = string.Empty;
			try
			{
				// Requests above FloatingLicenseMaxOfflineDuration are clamped, so a maximum of 72
				// with a request of 100 stores 72. Smaller values pass through unchanged,
				// including the -1 used when going online.
				if (offlineDuration > lv.QlmLicense.FloatingLicenseMaxOfflineDuration)
					offlineDuration = lv.QlmLicense.FloatingLicenseMaxOfflineDuration;

				// The file is updated only after the base call succeeds; otherwise the stored
				// offline state is left as it was.
				if (base.SetOfflineModeEx(offline, offlineDuration, out errorMessage))
				{
                    List<AttributePair> lbar = new List<AttributePair>(3);
                    lbar.Add(new AttributePair("offline", EncryptValue(offline.ToString())));
                    lbar.Add(new AttributePair("offlineDuration", EncryptValue(offlineDuration.ToString())));
                    // The start date is stamped with the current UTC time on every call, also when
                    // going online. The pattern must stay identical to the one ReadDateAttribute
                    // parses, or the date reads back as DateTime.MinValue.
                    lbar.Add(new AttributePair("offlineStartDate", EncryptValue(DateTime.UtcNow.ToString("ddd MMM d HH:mm:ss yyyy", CultureInfo.InvariantCulture))));
                    result = SetNodeAttributes(_nodeName, lbar);
				}
			}
			catch (Exception ex)
			{
				errorMessage += ex.Message;
			}
			return result;
		}

		/// <summary>
		///   allows the retrieval of user custom data in the floating license database
		/// </summary>
		/// <param name = "userData1">the custom string data stored in the database.</param>
		/// <param name = "errorMessage">if the method call does not return true, an error message explaining why can be found here</param>
		/// <returns>returns true if success. Otherwise, returns false.</returns>
		public override bool GetUserData1(out string userData1, out string errorMessage)
		{
			bool result = false;
			userData1 = string.Empty;
			errorMessage = string.Empty;
            try
            {
                XmlDocument doc = LoadDb();
                if (null == doc)
                {
                    // A null document is reported with the not-writable message.
                    errorMessage = string.Format(Resources.Res_Floating_FileIsNotWritable, dbPath);
                    return false;
                }

                XmlNode node = doc.SelectSingleNode("//qlm/table1");
                if (null != node)
                {
                    try
                    {
                        string cipherString = GetAttributeValue(node, "userData1");
                        // The stored value is returned through base.EncryptUserData; SetUserData1
                        // writes through DecryptUserData.
                        userData1 = base.EncryptUserData(cipherString);
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        errorMessage = string.Format(Resources.Res_Floating_ErrorReadingXml, dbPath, ex.Message);
                        QlmLicense.LogEvent((int)EventLogEntryType.Error, (int)IscTraceRecordId.QlmLicense_Id, "Xml read error", errorMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(Resources.Res_Floating_ErrorLoadingXml, dbPath, ex.Message);
                QlmLicense.LogEvent((int)EventLogEntryType.Error, (int)IscTraceRecordId.QlmLicense_Id, "Xml read error", errorMessage);
                // Load failures are logged and rethrown, so callers must expect exceptions as well
                // as false.
                throw;            
            }
			return result;
		}

		/// <summary>
		///   allows the setting of user custom data in the floating license database. This is generic data and can structured
		///   how you want it.
		/// </summary>
		/// <param name = "userData1">the custom string data to store.</param>
		/// <param name = "errorMsg">if the method call does not return true, an error message explaining why can be found here</param>
		/// <returns>returns true if success. Otherwise, returns false.</returns>
		public override bool SetUserData1(string userData1, out string errorMsg)
		{
			bool result = false;
			errorMsg = string.Empty;
			try
			{
				userData1 = DecryptUserData(userData1);
				List<AttributePair> soloAttribute = new List<AttributePair>(1);
				soloAttribute.Add(new AttributePair("userData1", userData1));
				// _nodeName only names the lock owner; the value goes on //qlm/table1.
				result = SetTagAttributes(_nodeName, "//qlm/table1", soloAttribute);
			}
			catch(Exception ex)
			{
				errorMsg = ex.Message;
				result = false;
			}
			return result;
		}

		/// <summary>
		///   allows the retrieval of user custom data of a node in the floating license database
		/// </summary>
		/// <param name = "nodeName">the nodename for which the value will be retrieved</param>
		/// <param name = "userData1">the custom string data stored for the node.</param>
		/// <param name = "errorMessage">always empty</param>
		/// <returns>returns true if the node was found. Otherwise, returns false.</returns>
		public override bool GetUserData1PerNode(string nodeName, out string userData1, out string errorMessage)
		{
			NodeInfo node;
			int numRegisteredNodes;
			errorMessage = string.Empty;
			userData1 = string.Empty;
			// errorMessage stays empty, and read errors from GetNodeInfo propagate as exceptions.
			if (GetNodeInfo(nodeName, false, out node, out numRegisteredNodes))
			{
				userData1 = node.UserData1;
				return true;
			}

			return false;
		}

		/// <summary>
		///   allows the setting of user custom data of a node in the floating license database. This is generic data and can structured
		///   how you want it.
		/// </summary>
		/// <param name="nodeName">the nodename whose value will be set</param>
		/// <param name = "userData1">the custom string data to store for the node.</param>
		/// <param name = "errorMessage">if the method call does not return true, an error message explaining why can be found here</param>
		/// <returns>returns true if success. Otherwise, returns false.</returns>
		public override bool SetUserData1PerNode(string nodeName, string userData1, out string errorMessage)
		{
			bool result = false;
			errorMessage = string.Empty;
			try
			{
				userData1 = DecryptUserData(userData1);
				List<AttributePair> soloAttribute = new List<AttributePair>(3);
				soloAttribute.Add(new AttributePair("userData1", userData1));
				result = SetNodeAttributes(nodeName, soloAttribute);
			}
			catch (Exception ex)
			{
				errorMessage += ex.Message;
			}
			return result;
		}

		#endregion

		#region Private Methods

		private void InitializeNode()
		{
			computerName = Environment.MachineName; //make sure we have this set

            // An exception from ValidateServerLicenseOrThrow is not caught here and leaves the
            // constructor.
            if(null != lv.QlmLicense)
                lv.QlmLicense.ValidateServerLicenseOrThrow(string.Empty);
		}

		//reads key, computer ID and computer key from the database and checks the database location
		private QlmActivationStatus CheckDbLocation(out string message)
		{
			QlmActivationStatus status = default(QlmActivationStatus);
			message = string.Empty;
			string dbPathInDb;
			string dbDecryptedPathInDb;
			// GetDbData writes straight into the activationKey, computerKey and computerID fields,
			// so each call refreshes the values that ValidateLicense uses.
			if (GetDbData(out dbPathInDb, out dbDecryptedPathInDb, out activationKey, out computerKey, out computerID, out message))
            {
                // The stored path and the current path compare case-insensitively. When they
                // differ, an empty key is reported as NoLicenseKeyRegistered rather than as a
                // location mismatch.
                if (0 == string.Compare(dbPathInDb, this.dbPath, true))
                {
					if (System.IO.File.Exists(this.dbPath))
						status = QlmActivationStatus.Success;
					else
					{
						message = string.Format(Resources.Res_Floating_DbPath_NotFound, this.dbPath);
						status = QlmActivationStatus.NoFloatingLicenseDbPathNotFound;
					}
                }
                else
                {
                    if (string.IsNullOrEmpty(activationKey))
                    {
						status = QlmActivationStatus.NoLicenseKeyRegistered;
						message = string.Format(Resources.Res_Floating_NoLicenseRegistered);
                    }
					else
                    {
						status = QlmActivationStatus.NoFloatingLicensePathMismatch;
						message = string.Format(Resources.Res_Floating_DbLocationDoesNotMatch, dbDecryptedPathInDb, this.dbPath);
                    }
                }
            }
            else
            {
                message += string.Format(Resources.Res_Floating_CannotRetrieveInfo, this.dbPath);                
                // When the read fails, an empty stored path takes precedence over missing key
                // parts.
                if (String.IsNullOrEmpty(dbPathInDb))
					status = QlmActivationStatus.NoFloatingLicenseDbPathNotFound;
				else if ((string.IsNullOrEmpty(activationKey)) || (string.IsNullOrEmpty(computerID)) || (string.IsNullOrEmpty(computerKey)))
					status = QlmActivationStatus.NoLicenseKeyRegistered;
				else
					status = default(QlmActivationStatus);
			}
			return status;
		}

		/// <summary>
		///   defines if the current license is valid
		/// </summary>
		/// <param name = "totalNumLicenses"></param>
		/// <param name = "numActiveLicenses"></param>
		/// <returns></returns>
		public override bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
		{
			bool result = false;
			totalNumLicenses = -1;
			numActiveLicenses = -1;
			errorMsg = string.Empty;
			// Only the case where both are empty is rejected here; either one is enough to reach
			// lv.ValidateLicense. The counts stay -1 whenever false is returned.
			if (string.IsNullOrEmpty(activationKey) && (string.IsNullOrEmpty(computerKey)))
			{
                errorMsg = string.Format(Resources.Res_Floating_NoLicenseRegistered);
				return false;
			}

			bool te = false;
			if (lv.ValidateLicense(activationKey, computerKey, computerID, ref te, ref errorMsg))
			{
				totalNumLicenses = lv.QlmLicense.NumberOfLicenses;
				numActiveLicenses = GetNumberOfActiveNodes();
				result = true;
			}

			return result;
		}

		private XmlDocument LoadDb()
		{
			XmlDocument doc = null;
			// A missing file is rebuilt from the backup, or created empty, before any read is
			// tried.
			if (!File.Exists(dbPath))
				doc = RestoreOrCreateDb();

			// Up to ConcurrentAccessRetries unlocked reads are made, sleeping WaitBetweenRetries
			// after each failure, because another machine may be rewriting the file. With 3
			// retries that is three reads before the locked attempt below.
			for (int i = 0; i < ConcurrentAccessRetries; ++i)
			{
                try
                {
                    doc = this.LoadXmlDocument(dbPath);
                    if (null != doc)
                        break;

                    Thread.Sleep(WaitBetweenRetries);
                }
                catch
                {
                    Thread.Sleep(WaitBetweenRetries);
                }
			}

			if (null == doc)
			{
				// The last attempt holds the sync lock, so no other writer is part-way through a
				// save. If the file still does not parse, it is replaced from the backup or
				// recreated.
				using (FileLock fileLock = new FileLock(syncLockFile, _nodeName))
				{
					doc = this.LoadXmlDocument(dbPath);
					if (null == doc)
						doc = RestoreOrCreateDb();
				}
			}

			return doc;
		}

		private XmlDocument LoadXmlDocument(string documentFile)
		{
			XmlDocument doc = null;

			try
			{
				// FileShare.ReadWrite lets the file be opened while other processes have it open
				// for writing.
				using (FileStream stream = new FileStream(documentFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					byte[] data = new byte[stream.Length];

					int toRead = (int)stream.Length;
					int offset = 0;
					// The loop reads until the whole length is in. If the file shrinks and Read
					// returns 0, the loop stops and the rest of the buffer stays zero.
					while (toRead > 0)
					{
						int read = stream.Read(data, offset, toRead);
						if (0 == read)
							break;

						offset += read;
						toRead -= read;
					}

					using (MemoryStream ms = new MemoryStream(data))
					{
						doc = new XmlDocument();
						doc.Load(ms);
					}
				}
			}
			catch (Exception ex)
			{
                QlmLicense.LogEvent((int)EventLogEntryType.Error, (int)IscTraceRecordId.QlmLicense_Id, "Unable to load Xml db", ex.Message);
				// Any read or parse failure returns null instead of throwing, and LoadDb relies on
				// that null to retry.
				doc = null;
			}

			return doc;
		}

		private void AddAttribute(System.Xml.XmlDocument doc, System.Xml.XmlNode node, string attribute, string value)
		{
			try
			{
				XmlAttribute nodeType = doc.CreateAttribute(attribute);
				nodeType.Value = value;
				node.Attributes.Append(nodeType);
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent((int)EventLogEntryType.Error, (int)IscTraceRecordId.CorruptData_Id, "Unable to create attribute ", ex.Message);
			}
		}

		//gets the encrypted or unencrypted path to the database depending on the encryption algorithm.
		private string EncryptDbPath(string dbPath)
		{
			string retPath = string.Empty;
			try
			{
                // Encode and decode both lowercase the path and put it in front of the loaded
                // secret, so both sides must be given the same path, in any case.
                dbPath = dbPath.ToLower();
                // The path is encoded only when EncryptionAlgorithm has its default value;
                // otherwise it is returned as given. On an exception the empty string is returned.
                if (lv.QlmLicense.EncryptionAlgorithm == default(QlmEncryption))
                {
                    retPath = IsLangResource.GetResource(dbPath, dbPath + SecureKeyLoader.ToPlainString(SecureKeyLoader.LoadSecret()), Encoding.Unicode);
				}
				else
					retPath = dbPath;
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent((int)EventLogEntryType.Error, (int)IscTraceRecordId.CorruptData_Id, "Failed to convert db path", ex.Message);
			}
			return retPath;
		}

		/// <summary>
		/// If decoding throws, the stored text comes back unchanged.
		/// </summary>
		private string DecryptDbPath(string encPath, string dbPath)
		{
			dbPath = dbPath.ToLower();
			try
			{
                if (lv.QlmLicense.EncryptionAlgorithm == default(QlmEncryption))
                {
                    return IsLangResource.SetResource(encPath, dbPath + SecureKeyLoader.ToPlainString(SecureKeyLoader.LoadSecret()), Encoding.Unicode);
				}
				return encPath;
			}
			catch { }
			return encPath;
		}

		/// <summary>
		/// Values are transformed only under the default EncryptionAlgorithm. Changing that setting
		/// changes how every value already in the file is read back.
		/// </summary>
		private string EncryptValue(string value)
		{
			if (lv.QlmLicense.EncryptionAlgorithm == default(QlmEncryption))
			{
                return IsLangResource.GetResource(value, SecureKeyLoader.ToPlainString(SecureKeyLoader.LoadSecret()), Encoding.Unicode);
			}
			return value;
		}

		private string DecryptValue(string value)
		{
			if (lv.QlmLicense.EncryptionAlgorithm == default(QlmEncryption))
			{
                return IsLangResource.SetResource(value, SecureKeyLoader.ToPlainString(SecureKeyLoader.LoadSecret()), Encoding.Unicode);
			}
			return value;
		}

		/// <summary>
		///   creates a floating license database file.
		/// </summary>
		/// <remarks>Take care when using this method as it will overwrite the existing database file located at the path.</remarks>
		/// <param name = "file">the full path of the new floating license database file you wish to create</param>
		/// <returns>the document of the newly created database file</returns>
		public XmlDocument CreateFloatingLicenseFile(string file)
		{
			XmlDocument doc = new XmlDocument();
			XmlElement root, el;
			// This overwrites any file at the path and points dbPath at it. The key attributes go
			// on the qlm root, and only those already set on this instance are written.
			dbPath = file;
			root = doc.CreateElement("qlm");
			doc.AppendChild(root);
			el = doc.CreateElement("table1");
            root.AppendChild(el);
            this.AddAttribute(doc, root, "dbDecryptedPath", EncryptDbPath(dbPath));
            if (!string.IsNullOrEmpty(activationKey)) //Only save these if one was passed in.
                this.AddAttribute(doc, root, "activationKey", activationKey);
			if (!string.IsNullOrEmpty(computerKey))
				this.AddAttribute(doc, root, "computerKey", computerKey);
			if (!string.IsNullOrEmpty(computerID))
				this.AddAttribute(doc, root, "computerID", computerID);

			try
			{
				doc.Save(file);
			}
			catch(Exception ex)
			{
                QlmLicense.LogEvent((int)EventLogEntryType.Error, (int)IscTraceRecordId.QlmLicense_Id, "unable to save Xml data", ex.Message);
				throw;
			}
			return doc;
		}

		private XmlDocument RestoreOrCreateDb()
		{
			string dbBkPath = dbPath + ".bkp";
			XmlDocument doc = null;
			if (File.Exists(dbBkPath))
			{
				// The backup overwrites the database file and is then loaded through LoadDb.
				File.Copy(dbBkPath, dbPath, true);
				doc = this.LoadDb();
			}
			else
			{
				doc = CreateFloatingLicenseFile(dbPath);
			}
			return doc;
		}

		private bool SetNodeAttribute(string nodeName, string tag, string attribute, string value)
		{
			try
			{
				using (FileLock fileLock = new FileLock(syncLockFile, nodeName))
				{
					XmlDocument doc = LoadDb();
					if (null == doc)
						throw new Exception("Floating License Database not present");

					XmlNode nodes = doc.SelectSingleNode(tag);
					if (null == nodes)
					{
						//the node does not exist, create it
						XmlNode root = doc.DocumentElement;
						// Path.GetFileName takes the last XPath step as the element name, so
						// "//qlm/table1" gives "table1". The new element is appended directly
						// under the document element.
						string partName = Path.GetFileName(tag);
						XmlElement retNode = doc.CreateElement(partName);
						XmlAttribute att = doc.CreateAttribute(attribute);
						att.Value = value;
						retNode.Attributes.Append(att);
						if (null != root)
							root.AppendChild(retNode);
					}
					else
					{
						XmlAttribute att = null;
						try
						{
							att = nodes.Attributes[attribute];
							if (null == att)
							{
								att = doc.CreateAttribute(attribute);
								nodes.Attributes.Append(att);
							}
						}
						catch
						{
							att = doc.CreateAttribute(attribute);
							nodes.Attributes.Append(att);
						}
						if (null != att)
							att.Value = value;
					}
					doc.Save(dbPath);
				}
			}
			catch (Exception ex)
			{
                QlmLicense.LogEvent((int)EventLogEntryType.Error, (int)IscTraceRecordId.QlmLicense_Id, "VaildateError", ex.Message);
				throw;
			}
			return true;
		}

		private bool SetXmlValues(string nodeName, List<XmlAttributeValue> xmlDataValues)
		{
			try
			{
				// nodeName is used only to name the lock owner.
				using (FileLock fileLock = new FileLock(syncLockFile, nodeName))
				{
					XmlDocument doc = LoadDb();
					XmlNode nodes = null;
					string oldTag = string.Empty;
					foreach (var item in xmlDataValues)
					{
						if (0 != string.Compare(item.Tag, oldTag))
							nodes = doc.SelectSingleNode(item.Tag);
						if (null != nodes)
						{
							XmlAttribute att = null;
							try
							{
								att = nodes.Attributes[item.AttributeName];
								if (null == att)
								{
									att = doc.CreateAttribute(item.AttributeName);
									nodes.Attributes.Append(att);
								}
							}
							catch
							{
								att = doc.CreateAttribute(item.AttributeName);
								nodes.Attributes.Append(att);
							}
							if (null != att)
								att.Value = item.AttributeValue;
						}
						else
						{
							XmlNode root = doc.DocumentElement;
							// The element name is the last XPath step, as in SetNodeAttribute, and
							// the element is appended under the document element.
							string partName = Path.GetFileName(item.Tag);
							XmlElement retNode = doc.CreateElement(partName);
							XmlAttribute att = doc.CreateAttribute(item.AttributeName);
							att.Value = item.AttributeValue;
							retNode.Attributes.Append(att);
							if (null != root)
								root.AppendChild(retNode);
						}
					}
					doc.Save(dbPath);
				}
			}
			catch (Exception ex)
			{
                QlmLicense.LogEvent((int)EventLogEntryType.Error, (int)IscTraceRecordId.QlmLicense_Id, " Unable to insert data in node ", ex.Message);
				throw;
			}
			return true;
		}

		private bool SetTagAttributes(string nodeName, string tag, List<AttributePair> attValuePairs)
		{
			try
			{
				using (FileLock fileLock = new FileLock(syncLockFile, nodeName))
				{
					XmlDocument doc = LoadDb();
					XmlNode nodes = doc.SelectSingleNode(tag);
					// If the tag selects nothing, nothing is saved and true is still returned.
					// nodeName is used only to name the lock owner.
					if (null != nodes)
					{
						foreach (var item in attValuePairs)
						{
							XmlAttribute att = null;
							try
							{
								att = nodes.Attributes[item.Name];
								if (null == att)
								{
									att = doc.CreateAttribute(item.Name);
									nodes.Attributes.Append(att);
								}
							}
							catch
							{
								att = doc.CreateAttribute(item.Name);
								nodes.Attributes.Append(att);
							}
							if (null != att)
								att.Value = item.Value;
						}
						doc.Save(dbPath);
					}
				}
			}
			catch (Exception ex)
			{
				QlmLicense.LogEvent((int)EventLogEntryType.Error, (int)IscTraceRecordId.QlmLicense_Id, " Unable to insert data in node ", ex.Message);
				throw;
			}
			return true;
		}

		private bool SetNodeAttributes(string nodeName, List<AttributePair> attValuePairs)
		{
			try
			{
				using (FileLock fileLock = new FileLock(syncLockFile, nodeName))
				{
                    XmlDocument doc = LoadDb();
					XmlNodeList nodes = doc.SelectNodes("//qlm/table1/nodes");
					foreach (XmlNode n in nodes)
					{
						if (null != n)
						{
							XmlAttribute da = n.Attributes["nodeName"];
							// Entries are matched on nodeName case-insensitively, and only the
							// first match is updated and saved. With no match nothing is written,
							// but true is still returned.
							if (0 == String.Compare(nodeName, da.Value, true))
							{
								foreach (var item in attValuePairs)
								{
									XmlAttribute att = null;
									try
									{
										att = n.Attributes[item.Name];
										if (null == att)
										{
											att = doc.CreateAttribute(item.Name);
											n.Attributes.Append(att);
										}
									}
									catch
									{
										att = doc.CreateAttribute(item.Name);
										n.Attributes.Append(att);
									}
									if (null != att)
										att.Value = item.Value;
								}
								doc.Save(dbPath);
								break;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
                QlmLicense.LogEvent((int)EventLogEntryType.Error, (int)IscTraceRecordId.QlmLicense_Id, " Unable to insert data in node ", ex.Message);
				throw;
			}
			return true;
		}
        #endregion

        /// <summary>
        /// Retrieves the data stored in the floating license database.
        /// </summary>
        /// <param name="dbPathInDb">Path of floating license database stored in the database.</param>
        /// <param name="dbDecryptedPathInDb">Encoded path of the database stored in the database.</param>
        /// <param name="activationKey">Floating license activation key retrieved from the database</param>
        /// <param name="computerKey">Computer key retrieved from the database</param>
        /// <param name="computerID">Computer ID retrieved from the database</param>
        /// <param name="errorMessage">blank if successful, or a possible handled exception encountered while attempting 
        ///   to retrieve the information</param>
        /// <returns>true if the data was retrieved</returns>
        public override bool GetDbData(out string dbPathInDb, out string dbDecryptedPathInDb, out string activationKey, out string computerKey, out string computerID, out string errorMessage)
        {
            int majorVersion, minorVersion;
            return this.GetDbDataEx1(out dbPathInDb, out dbDecryptedPathInDb,out activationKey, out computerKey, out computerID, out majorVersion, out minorVersion, out errorMessage);
        }

		/// <summary>
		/// Retrieves the data stored in the floating license database.
		/// </summary>
		/// <param name="dbPathInDb">Path of floating license database stored in the database.</param>
        /// <param name="dbDecryptedPathInDb">Encoded path of the database stored in the database.</param>
		/// <param name="activationKey">Floating license activation key retrieved from the database</param>
		/// <param name="computerKey">Computer key retrieved from the database</param>
		/// <param name="computerID">Computer ID retrieved from the database</param>
        /// <param name="majorVersion">Floating License major version retrieved from the database.</param>
        /// <param name="minorVersion">Floating License minor version retrieved from the database.</param>
		/// <param name="errorMessage">blank if successful, or a possible handled exception encountered while attempting 
		///   to retrieve the information</param>
		/// <returns>true if the data was retrieved</returns>
		public override bool GetDbDataEx1(out string dbPathInDb, out string dbDecryptedPathInDb, out string activationKey, out string computerKey, out string computerID, out int majorVersion, out int minorVersion, out string errorMessage)
		{
			bool result = false;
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
                    errorMessage = Resources.Res_Floating_DbPath_Empty;
                    return false;
                }

                // A missing file returns false here without being recreated, unlike a direct
                // LoadDb call.
                if (!File.Exists(dbPath))
                {
                    errorMessage = string.Format(Resources.Res_Floating_DbPath_Empty, dbPath);
                    return false;
                }

                XmlDocument doc = this.LoadDb();
                if (null == doc)
                {
                    errorMessage = string.Format(Resources.Res_Floating_FileIsNotWritable, dbPath);
                    return false;
                }

                XmlNode node = doc.SelectSingleNode("//qlm/table1");
                if (null != node)
                {
                    try
                    {
                        dbDecryptedPathInDb = GetAttributeValue(node, "dbDecryptedPath");
                        dbPathInDb = GetAttributeValue(node, "dbPath");
                        if (!string.IsNullOrEmpty(dbPathInDb)) 
                            dbPathInDb = DecryptDbPath(dbPathInDb, dbPath);

                        activationKey = GetAttributeValue(node, "activationKey");
                        computerKey = GetAttributeValue(node, "computerKey");
                        majorVersion = this.GetIntAttributeValue(node, "majorVersion", -1);
                        minorVersion = this.GetIntAttributeValue(node, "minorVersion", -1);
                        computerID = GetAttributeValue(node, "computerID");
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        errorMessage = string.Format(Resources.Res_Floating_ErrorReadingXml, dbPath, ex.Message);
                        QlmLicense.LogEvent((int)EventLogEntryType.Error, (int)IscTraceRecordId.QlmLicense_Id, "Xml read error", errorMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(Resources.Res_Floating_ErrorLoadingXml, dbPath, ex.Message);
                QlmLicense.LogEvent((int)EventLogEntryType.Error, (int)IscTraceRecordId.QlmLicense_Id, "Xml read error", errorMessage);
                // Load errors are rethrown. Only errors reading table1's attributes become false,
                // and a missing table1 returns false with an empty message.
                throw;
            }
            return result;
		}

        private bool RegisterNode(string nodeName)
        {
            try
            {
                // The backup is made before the first seat is taken, because RestoreOrCreateDb
                // falls back to it when the database file is missing.
                if (!File.Exists(dbPath + ".bkp"))
                    this.ResetBackupFile();

				using (FileLock fileLock = new FileLock(syncLockFile, nodeName))
				{
					int numRegisteredNodes;
					// This is checked again inside the lock because another machine may have taken
					// a seat for this name after FindNode ran. A second entry for the same name
					// must not be appended. Returning true gives the caller the same outcome as a
					// fresh registration.
					if (this.IsNodeRegistered(nodeName, false, out numRegisteredNodes))
					{   //node was already registered before this method was called.
						return true;
					}
					XmlDocument doc = LoadDb();
					// The nodes element under table1 must already exist, since nothing here
					// creates it. A missing one makes AppendChild throw, and that exception is
					// logged and rethrown.
					XmlNode node = doc.SelectSingleNode("//qlm/table1/nodes");
					XmlElement nodes = doc.CreateElement("node");
					node.AppendChild(nodes);
					XmlAttribute da = doc.CreateAttribute("nodeName");
					da.Value = nodeName;
					nodes.Attributes.Append(da);
					da = doc.CreateAttribute("regTime");
                    da.Value = DateTime.UtcNow.ToString("ddd MMM d HH:mm:ss yyyy");
					nodes.Attributes.Append(da);
                    // A new entry starts with offline set to true, a start date of
                    // DateTime.MinValue and a duration of -1. All three are written through
                    // EncryptValue, matching the encrypted flag that GetNodeInfo passes to the
                    // readers.
                    da = doc.CreateAttribute("offline");
                    da.Value = EncryptValue("true");
                    nodes.Attributes.Append(da);
                    da = doc.CreateAttribute("offlineStartDate");
                    da.Value = EncryptValue(DateTime.MinValue.ToString("ddd MMM d HH:mm:ss yyyy", CultureInfo.InvariantCulture));
                    nodes.Attributes.Append(da);
                    da = doc.CreateAttribute("offlineDuration");
                    da.Value = EncryptValue("-1");
                    nodes.Attributes.Append(da);
					doc.Save(dbPath);
				}
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent((int)EventLogEntryType.Error, (int)IscTraceRecordId.QlmLicense_Id, "Unable to update registered nodes", ex.Message);
                throw;
            }
            return true;
        }

		private bool UnregisterNode(string nodeName)
		{
			bool result = false;
			try
			{
				using (FileLock fileLock = new FileLock(syncLockFile, nodeName))
				{
					XmlDocument doc = LoadDb();

                    //remove the registration of this node
                    XPathNavigator nav = doc.CreateNavigator();
					XPathNodeIterator nodeIterator = nav.Select("//qlm/table1/nodes");
                    while (nodeIterator.MoveNext())
                    {
                        QlmLicense.LogEvent((int)EventLogEntryType.SuccessAudit, (int)IscTraceRecordId.QlmTrace_Id, "RemoveNode check against {0}", string.Format("Starting to retrieve the node attribute to check against {0}", nodeName));
                        XPathNavigator iter = nodeIterator.Current;
                        // Names compare case-insensitively and only the first matching entry is
                        // deleted. False means no entry matched.
                        if (0 == string.Compare(iter.GetAttribute("nodeName", string.Empty), nodeName, true))
                        {
							QlmLicense.LogEvent((int)EventLogEntryType.SuccessAudit, (int)IscTraceRecordId.QlmTrace_Id, "RemoveNode check against {0}", string.Format("Found and removing node {0}", nodeName));
							iter.DeleteSelf();
                            doc.Save(dbPath);
                            result = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent((int)EventLogEntryType.Error, (int)IscTraceRecordId.QlmTrace_Id, "RemoveNode check against {0}", ex.Message);
                throw;
            }
            return result;
		}

		private bool UnregisterNodes(List<string> nodesToUnregister)
		{
			bool result = false;
            try
            {
				using (FileLock fileLock = new FileLock(syncLockFile, _nodeName))
				{
					XmlDocument doc = LoadDb();
					XPathNavigator nav = doc.CreateNavigator();
					XPathNodeIterator nodeIterator = nav.Select("//qlm/table1/nodes");
					while (nodeIterator.MoveNext())
					{
						XPathNavigator iter = nodeIterator.Current;
						string nodeName = iter.GetAttribute("nodeName", string.Empty);
						int counter = 0;
						foreach (var item in nodesToUnregister)
						{
							if (string.Compare(nodeName, item, true) == 0)
							{
								iter.DeleteSelf();
								// After each deletion the selection is rebuilt and the walk starts
								// again from the first entry. The matched name is dropped from the
								// list, so one list entry deletes one element.
								nodeIterator = nav.Select("//qlm/table1/nodes");
								nodesToUnregister.RemoveAt(counter);
								result = true;
								break;
							}
							counter += 1;
						}
					}
					// The file is written only when at least one entry was deleted.
					if (result)
						doc.Save(dbPath);
				}
            }
            catch(Exception ex)
            {
                QlmLicense.LogEvent((int)EventLogEntryType.Error, (int)IscTraceRecordId.QlmLicense_Id, "Someone tried to remove {0} nodes", ex.Message);
                throw;
            }

            return result;
		}

		/// <summary>
		///   checks to see if this node has already been registered as having taken a license.
		/// </summary>
		private bool IsNodeRegistered(string nodeName, bool getCount, out int numRegisteredNodes)
		{
			numRegisteredNodes = 0;
			NodeInfo node;
			// After ConcurrentAccessRetries failed reads this returns false, so callers cannot
			// tell a read failure from an unregistered node.
			for (int i = 0; i < ConcurrentAccessRetries; ++i)
			{
				try
				{
					return GetNodeInfo(nodeName, getCount, out node, out numRegisteredNodes);
				}
				catch
				{
					Thread.Sleep(WaitBetweenRetries);
				}
			}
			return false; //all retries failed
		}

		/// <summary>
		///   checks to see if this node has already been registered as having taken a license
		///   and returns its information.
		/// </summary>
		private bool FindNode(string nodeName, bool getCount, out NodeInfo node, out int numRegisteredNodes)
		{
			numRegisteredNodes = 0;
			node = null;
            // Each attempt re-reads the file. After ConcurrentAccessRetries failures the node is
            // reported as not found rather than as an error.
            for (int i = 0; i < ConcurrentAccessRetries; ++i)
            {
                try
                {
                    QlmLicense.LogEvent((int)EventLogEntryType.SuccessAudit, (int)IscTraceRecordId.General_Id, "ActivationLocked", string.Format("Checking number of currently registered floating nodes for {0}.", _nodeName));
                    return GetNodeInfo(nodeName, getCount, out node, out numRegisteredNodes);
                }
                catch
                {
                    Thread.Sleep(WaitBetweenRetries);
                }
            }
            return false; //all retries failed
		}

		/// <summary>
		///   Removes the nodes whose lock time is older than RemoveNodeTimeout minutes
		///   and the locked nodes whose activation is older than their total hours.
		/// </summary>
		/// <returns>the number of removed nodes, or -1 if none was removed</returns>
		private int RemoveExpiredNodes()
		{
			int result = -1;
			// Automatic registration is switched off for the scan and restored in finally, so it
			// comes back even when the scan throws.
			bool ECTOld = EnableAutomaticRegistration;
			EnableAutomaticRegistration = false;
            try
            {
                // The scan reads the file without the sync lock; only the removal in
                // UnregisterNodes takes it, so entries can change between the two.
                XPathDocument doc = new XPathDocument(dbPath);
                XPathNavigator nav = doc.CreateNavigator();
                List<string> nodesToRemove = new List<string>();
                XPathNodeIterator nodeIterator = nav.Select("//qlm/table1/nodes");
                while (nodeIterator.MoveNext())
                {
                    XPathNavigator iter = nodeIterator.Current;
                    string nodeName = iter.GetAttribute("nodeName", string.Empty);
                    bool removed = false;
                    bool isDoorLocked = false;

                    // A RemoveNodeTimeout of -1 turns off the lockTime check and also the locked
                    // check below, because isDoorLocked is only read inside this block.
                    if (RemoveNodeTimeout != -1)
                    {
                        isDoorLocked = ReadBoolAttribute(iter, "locked", false, true);
                        string lockTime = iter.GetAttribute("lockTime", string.Empty);
                        if (!string.IsNullOrEmpty(lockTime))
                        {
                            try
                            {
                                DateTime tm;
                                try
                                {
                                    // lockTime is tried first in the invariant "M/d/yyyy h:mm:ss
                                    // tt" form, then in the current culture's general format. It
                                    // is compared with DateTime.UtcNow, so it has to be written in
                                    // UTC. For example, with a timeout of 30 and a lockTime 45
                                    // minutes old, the node is removed.
                                    tm = DateTime.ParseExact(lockTime, "M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture);
                                }
                                catch
                                {
                                    tm = DateTime.ParseExact(lockTime, "G", null);
                                }
                                TimeSpan elapsedTime = DateTime.UtcNow - tm;
                                if (elapsedTime.TotalMinutes > RemoveNodeTimeout)
                                {
                                    nodesToRemove.Add(nodeName);
                                    removed = true;
                                }
                            }
                            catch
                            {
                                // A lockTime that parses in neither format counts as expired, and
                                // the node is removed.
                                nodesToRemove.Add(nodeName);
                                removed = true;
                            }
                        }
                    }

                    if (!removed && isDoorLocked)
                    {
                        // A missing or unreadable dateActivated becomes DateTime.MinValue, and a
                        // missing totalHours becomes -1. Either way the elapsed span reaches the
                        // limit and the locked node is removed.
                        DateTime registeredTime = ReadDateAttribute(iter, "dateActivated", DateTime.MinValue, true);
                        TimeSpan tmSpan = DateTime.UtcNow - registeredTime;
                        int hours = ReadIntAttribute(iter, "totalHours", -1, true);
                        if (tmSpan.TotalHours >= hours)
                        {
                            nodesToRemove.Add(nodeName);
                        }
                    }
                }
                if (nodesToRemove.Count > 0)
                {
                    // The count is taken before UnregisterNodes runs, because that method removes
                    // matched names from the list it is given.
                    result = nodesToRemove.Count;
                    this.UnregisterNodes(nodesToRemove);
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent((int)EventLogEntryType.Error, (int)IscTraceRecordId.QlmLicense_Id, "Unknown error", ex.Message);
                throw;
            }
            finally
            {
                EnableAutomaticRegistration = ECTOld;
            }
            return result;
		}

        /// <summary>
        ///   Gets the node information of the given node and counts the registered nodes.
        /// </summary>
        private bool GetNodeInfo(string nodeName, bool getCount, out NodeInfo node, out int numRegisteredNodes)
        {
            bool result = false;
			numRegisteredNodes = 0;
			node = null;

			try
			{
                // The file is read without the sync lock. Read errors are logged and rethrown so
                // that FindNode and IsNodeRegistered can retry.
                XPathDocument doc = new XPathDocument(dbPath);
                XPathNodeIterator nodeIterator = doc.CreateNavigator().Select("//qlm/table1/nodes");
                while (nodeIterator.MoveNext())
                {
					++numRegisteredNodes;
					// With getCount false the loop stops at the match, so numRegisteredNodes
					// counts only up to it. For example, four entries with the match second gives
					// 2, or 4 with getCount true. When nothing matches, every entry is walked and
					// counted.
					if (!result)
					{
						XPathNavigator iter = nodeIterator.Current;
						string attributeValue = iter.GetAttribute("nodeName", string.Empty);
						if (string.Compare(attributeValue, nodeName, true) == 0)
						{
							result = true;
							string nodeData;
							node = new NodeInfo();
							node.NodeName = attributeValue;
							node.Offline = ReadBoolAttribute(iter, "offline", false, true);
							node.OfflineStartDate = this.ReadDateAttribute(iter, "offlineStartDate", DateTime.MinValue, true);
							node.OfflineDuration = ReadIntAttribute(iter, "offlineDuration", -1, true);
							nodeData = ReadStringAttribute(iter, "userData1", string.Empty, false);
							// Node user data is read back through base.EncryptUserData, while
							// SetUserData1PerNode writes through DecryptUserData, so the two calls
							// have to stay paired.
							node.UserData1 = base.EncryptUserData(nodeData);
							if (!getCount)
								break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent((int)EventLogEntryType.Error, (int)IscTraceRecordId.QlmLicense_Id, "enforceNodeCount", ex.Message);
                throw;
            }
            return result;
        }

		/// <summary>
		///   retrieves all the registered nodes as a string.
		/// </summary>
		/// <returns></returns>
		private string GetRegisteredNodes()
		{
			for (int i = 0; i < ConcurrentAccessRetries; ++i)
			{
                try
                {
                    return ReadRegisteredNodes();
                }
                catch
                {
                    Thread.Sleep(WaitBetweenRetries);
                }
			}
			return string.Empty; //all retries failed
		}

		/// <summary>
		///   retrieves the number of nodes that are registered with the floating license engine.
		/// </summary>
		/// <returns>
		///   returns the actual number of nodes or 0 if nodes couldn't be retrieved
		/// </returns>
		private int GetNumberOfActiveNodes()
		{
			try
			{
				XPathDocument doc = new XPathDocument(dbPath);
				// A read failure is logged and reported as 0.
				return doc.CreateNavigator().Select("//qlm/table1/nodes").Count;
			}
			catch (Exception ex)
			{
                QlmLicense.LogEvent((int)EventLogEntryType.Error, (int)IscTraceRecordId.QlmLicense_Id, "Whoooops", ex.Message);
			}
			return 0;
		}

		/// <summary>
		///   retrieves all the registered nodes as a string.
		/// </summary>
		/// <returns></returns>
		private string ReadRegisteredNodes()
		{
			string rnodes = string.Empty;
			try
			{
				XPathDocument doc = new XPathDocument(dbPath);
				XPathNodeIterator nodeIterator = doc.CreateNavigator().Select("//qlm/table1/nodes");
				while (nodeIterator.MoveNext())
				{
					XPathNavigator iter = nodeIterator.Current;
					string nodeName = iter.GetAttribute("nodeName", string.Empty);
					string regTime = iter.GetAttribute("regTime", string.Empty);
					// Entries are appended as "name regTime" with no separator between one entry
					// and the next.
					rnodes += string.Format("{0} {1}", nodeName, regTime);
				}
			}
			catch (Exception ex)
			{
                QlmLicense.LogEvent((int)EventLogEntryType.Error, (int)IscTraceRecordId.QlmLicense_Id, "Whoooops", ex.Message);
                throw;
			}

			return rnodes;
		}

		/// <summary>
		///   saves an xpath navigator to the database file.
		/// </summary>
		private void SaveNavigator(XPathNavigator nav)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			using (XmlWriter writer = XmlWriter.Create(dbPath, settings))
			{
				nav.WriteSubtree(writer);
				writer.Close();
			}
		}

		private string GetAttributeValue(XmlNode node, string attribute)
		{
			string ret = string.Empty;
			try
			{
				// A missing attribute yields the empty string.
				XmlAttribute a = node.Attributes[attribute];
				if (null != a)
					ret = a.Value;
			}
			catch { }    //suppress any errors, since this is not a required Attribute
			return ret;
		}

        private int GetIntAttributeValue(XmlNode node, string attribute, int defaultValue)
        {
            int ret = defaultValue;
            try
            {
                XmlAttribute a = node.Attributes[attribute];
                if (null != a)
                    ret = Convert.ToInt32(a.Value);
            }
            catch { }    //suppress any errors, since this is not a required Attribute
            return ret;
        }

		private bool ReadBoolAttribute(XPathNavigator sub, string att_name, bool defaultValue, bool encrypted)
		{
			bool ret = defaultValue;
			string sval = sub.GetAttribute(att_name, string.Empty);
			if (!string.IsNullOrEmpty(sval))
			{
				try
				{
					// Decoding applies only when the caller marks the attribute as encrypted and
					// the default algorithm is in use. A missing, empty, undecodable or unparsable
					// value yields defaultValue.
					if (encrypted)
						if (lv.QlmLicense.EncryptionAlgorithm == default(QlmEncryption))
							sval = DecryptValue(sval);

					ret = Convert.ToBoolean(sval);
				}
				catch { } //suppress any errors, since this is not a required Attribute
			}
			return ret;
		}

		private DateTime ReadDateAttribute(XPathNavigator sub, string att_name, DateTime defaultValue, bool encrypted)
		{
			DateTime ret = defaultValue;
			string sval = sub.GetAttribute(att_name, string.Empty);
			if (!string.IsNullOrEmpty(sval))
			{
				try
				{
					if (encrypted)
						if (lv.QlmLicense.EncryptionAlgorithm == default(QlmEncryption))
							sval = DecryptValue(sval);

					// This pattern must match the one written by SetOfflineModeEx and
					// RegisterNode.
					ret = DateTime.ParseExact(sval, "ddd MMM d HH:mm:ss yyyy", CultureInfo.InvariantCulture);
				}
				catch { } //suppress any errors, since this is not a required Attribute
			}
			return ret;
		}

		private int ReadIntAttribute(XPathNavigator sub, string att_name, int defaultValue, bool encrypted)
		{
			int ret = defaultValue;
			string sval = sub.GetAttribute(att_name, string.Empty);
			if (!string.IsNullOrEmpty(sval))
			{
				try
				{
					if (encrypted)
						if (lv.QlmLicense.EncryptionAlgorithm == default(QlmEncryption))
							sval = DecryptValue(sval);

					ret = Convert.ToInt32(sval);
				}
				catch { } //suppress any errors, since this is not a required Attribute
			}
			return ret;
		}

		private string ReadStringAttribute(XPathNavigator sub, string att_name, string defaultValue, bool encrypted)
		{
			string ret = sub.GetAttribute(att_name, string.Empty);
			if (!string.IsNullOrEmpty(ret))
			{
				try
				{
					if (encrypted)
						if (lv.QlmLicense.EncryptionAlgorithm == default(QlmEncryption))
							ret = DecryptValue(ret);
				}
				catch { } //suppress any errors, since this is not a required Attribute
			}
			return ret;
		}
		/// <summary>
		/// A name and value pair that the Set*Attributes helpers apply to a single element.
		/// </summary>
		private class AttributePair
		{
			public string Name;
			public string Value;


			public AttributePair(string att, string val)
			{
				Name = att;
				Value = val;
			}
		}
    }
}
