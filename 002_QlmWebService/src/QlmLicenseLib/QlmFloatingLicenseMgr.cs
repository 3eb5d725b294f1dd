using System;
using System.Collections.Generic;
using System.Xml;
using System.Security;
using System.ComponentModel;
using System.Runtime.InteropServices;
using QlmLicenseLib;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.IO;
using System.Threading;

namespace QlmLicenseLib
{
    /// <summary>
    /// The QlmFloatingLicenseMgr class provides the tools to manage multiple instances of a floating license.
    /// </summary>
    [ComVisible(true)]
    [ToolboxItem(false)]
    [Guid("2864E28D-FDCA-4B34-AB15-2126E29610C2")]
    [ProgId("Bratelor.QlmFloatingLicenseMgr")]
    public class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        private const string className = "QlmFloatingLicenseMgr";
        private string mutexName = string.Empty;
        private System.Security.SecureString _securePassword = Utils.GetSecureString();
        /// <summary>
        /// Initializes a new instance of the QlmFloatingLicenseMgr class.
        /// </summary> 
        public QlmFloatingLicenseMgr()
        {
            _nodeName = Utils.GetComputerName();
            computerName = Utils.GetComputerName();
            licenseValidator = new QlmFloatingLicenseValidator(new QlmLicense(true, false),
                QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, GetMajorVersion(), GetMinorVersion());
            SetComputerName();
        }

        /// <summary>
        /// Initializes a new instance of the QlmFloatingLicenseMgr class.
        /// </summary>
        /// <param name="nodeName">The name of this floating license node. No two nodes can have the same node name.</param>
        public QlmFloatingLicenseMgr(string nodeName)
        {
            _nodeName = nodeName;
            computerName = Utils.GetComputerName();
            licenseValidator = new QlmFloatingLicenseValidator(new QlmLicense(true, false),
                QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, GetMajorVersion(), GetMinorVersion());
            SetComputerName();
        }

        /// <summary>
        /// Initializes a new instance of the QlmFloatingLicenseMgr class.
        /// </summary>
        /// <param name="nodeName">The name of this floating license node. No two nodes can have the same node name.</param>
        /// <param name="license">The License to use.</param>
        public QlmFloatingLicenseMgr(string nodeName, QlmLicense license)
        {
            _nodeName = nodeName;
            licenseValidator = new QlmFloatingLicenseValidator(license,
                QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, GetMajorVersion(), GetMinorVersion());
            computerName = Utils.GetComputerName();
            SetComputerName();
        }

        /// <summary>
        /// Initializes a new instance of the QlmFloatingLicenseMgr class.
        /// </summary>
        /// <param name="nodeName">The name of this floating license node. No two nodes can have the same node name.</param>
        /// <param name="settingsFile">The license settings file to use. The file can be encrypted.</param>
        public QlmFloatingLicenseMgr(string nodeName, string settingsFile)
        {
            _nodeName = nodeName;
            QlmLicense license = new QlmLicense(true);
            license.LoadSettings(Utils.CheckFileExists(settingsFile));
            licenseValidator = new QlmFloatingLicenseValidator(license,
                QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, GetMajorVersion(), GetMinorVersion());
            SetComputerName();
        }

        /// <summary>
        /// Initializes a new instance of the QlmFloatingLicenseMgr class.
        /// </summary>
        /// <param name="nodeName">The name of this floating license node. No two nodes can have the same node name.</param>
        /// <param name="dbPath">The path to the Local Database</param>
        /// <param name="dbPassword">The password of the Local Database</param>
        /// <param name="settingsFile">The license settings file use by this machine to communicate to the Local Database.</param>
        public QlmFloatingLicenseMgr(string nodeName, string dbPath, string dbPassword, string settingsFile)
        {
            _nodeName = nodeName;
            QlmLicense license = new QlmLicense(true);
            license.LoadSettings(Utils.CheckFileExists(settingsFile));
            licenseValidator = new QlmFloatingLicenseValidator(license,
                QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, GetMajorVersion(), GetMinorVersion());
            // A failure here is not surfaced; the instance is still built, and later calls report
            // the database state.
            InitializeDb(dbPath, dbPassword, false, out bool dummy, out string message);
            SetComputerName();
        }

        /// <summary>
        /// Initializes a new instance of the QlmFloatingLicenseMgr class.
        /// </summary>
        /// <param name="nodeName">The name of this floating license node. No two nodes can have the same node name.</param>
        /// <param name="dbPath">The path to the Local Database</param>
        /// <param name="dbPassword">The password of the Local Database</param>
        /// <param name="license">The License file information to use to communicate to the Local Database.</param>
        public QlmFloatingLicenseMgr(string nodeName, string dbPath, string dbPassword, QlmLicense license)
        {
            _nodeName = nodeName;
            licenseValidator = new QlmFloatingLicenseValidator(license,
                QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, GetMajorVersion(), GetMinorVersion());
            InitializeDb(dbPath, dbPassword, false, out bool dummy, out string message);
            SetComputerName();
        }

        /// <summary>
        /// Sets the Floating License associated with this instance.
        /// </summary>
        public override IQlmLicense QlmLicenseObject { set { licenseValidator.QlmLicense = (QlmLicense)value; } }

        /// <summary>
        /// Sets the floating license settings file.
        /// The file contains settings to use to communicate to the Local Database. The file can be encrypted.
        /// </summary> 
        public override string SettingsFile
        {
            // Replaces the validator with one built from the file, using the validator's default
            // version handling.
            set
            {
                QlmLicense license = new QlmLicense(true);
                license.LoadSettings(Utils.CheckFileExists(value));
                licenseValidator = new QlmFloatingLicenseValidator(license);
            }
        }

        /// <summary>
        /// Gets or Sets the name of this floating license node. No two nodes can have the same node name.
        /// </summary>
        public override string NodeName
        {
            get => _nodeName;
            set => _nodeName = value;
        }

        /// <summary>
        /// Gets the name of this floating license node. No two nodes can have the same node name.
        /// Same as the NodeName property.
        /// </summary>
        /// <returns>The name of this floating license node. No two nodes can have the same node name.</returns>
        public override string GetFloatingNodeName() 
        { 
            return _nodeName; 
        }

        /// <summary>
        /// Sets the name of this floating license node. No two nodes can have the same node name.
        /// Same as the NodeName property.
        /// </summary>
        /// <param name="nn">The name of this floating license node. No two nodes can have the same node name.</param>
        public override void SetFloatingNodeName(string nn) 
        {
            _nodeName = nn; 
        }

        /// <summary>
        /// Gets the Type of Local Database to use.
        /// </summary>
        public override FloatingDbType DbType => FloatingDbType.DbXml;

        /// <summary>
        /// Gets the Activation Key.
        /// </summary>
        /// <returns>The Activation Key, else an empty string if error</returns>
        public override string GetActivationKey()
        {
            if (GetDbData(out string dbDecryptedPathInDb, out string dbPathInDb, out string ak, out string ck, out string cid, out string message))
                return ak;
            return string.Empty;
        }

        /// <summary>
        /// Initializes a Local Database (XML).
        /// Caution, all nodes are unregistered.
        /// </summary>
        /// <param name="dbPath">The full path and file name to the Local Database. The path is is relative to this project location.</param>
        /// <param name="dbPassword">The password of the Local Database</param>
        /// <param name="registerDb">"TRUE" to register this Local Database otherwise "FALSE" if you only want to initialize it</param>
        /// <param name="licenseRegistered">"TRUE" of the license is registered</param>
        /// <param name="errrorMessage">The info or error message returned by the component.</param>
        /// <returns>'TRUE' if successful otherwise 'FALSE'.</returns>
        public override bool InitializeDb(string dbPath, string dbPassword, bool registerDb, out bool licenseRegistered,
            out string errrorMessage)
        {
            bool result = false;
            errrorMessage = string.Empty;
            licenseRegistered = false;
            try
            {
                string fullDbPath = Utils.CheckFileExists(dbPath);
                this.dbPath = fullDbPath;
                // The lock name is derived from the database file name, so every instance using
                // the same file shares one lock.
                mutexName = string.Concat(Path.GetFileName(fullDbPath), StringTable.GetResourceString(1927));

                // The database must already exist; InitializeDb does not create it.
                if (!File.Exists(fullDbPath))
                    throw new ArgumentException(MessageFormatter.FormatSingle(Resources.LocalizedString31, fullDbPath));

                // A read-only database is rejected, because registration and checkout must write
                // to it.
                if ((File.GetAttributes(fullDbPath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    throw new ArgumentException(MessageFormatter.FormatSingle(Resources.LocalizedString45, fullDbPath));

                // Only the extension is checked here, not the file contents.
                if (!IsDbFileValid(dbPath))
                    throw new ArgumentException(MessageFormatter.FormatSingle(Resources.LocalizedString44, fullDbPath));

                if (!GetDbDataEx1(out string dummydbPathInDb,
                    out string dummyDecryptedDbPath,
                    out string dummyActivationKey,
                    out string dummyComputerKey,
                    out string dummyComputerID,
                    out int majorVersion, out int minorVersion,
                    out string message))
                    throw new Exception(StringFormatter.FormatTemplate(Resources.LocalizedString41, dbPath, this.DbProvider));

                // The database counts as licensed exactly when it holds a non-empty activation
                // key. The stored keys and versions are only loaded in that case.
                licenseRegistered = !StringChecks.IsNullOrEmpty(dummyActivationKey);
                if (licenseRegistered)
                {
                    activationKey = dummyActivationKey;
                    computerKey = dummyComputerKey;
                    computerID = dummyComputerID;
                    this.majorVersion = majorVersion;
                    this.minorVersion = minorVersion;
                    licenseValidator.MajorVersion = this.majorVersion;
                    licenseValidator.MinorVersion = this.minorVersion;
                }

                // Registering writes the plain and transformed database path into the shared
                // location entry under this node's name. Otherwise initialization succeeds without
                // writing.
                if (registerDb)
                {
                    List<ConfigEntry> attValuePairs = new List<ConfigEntry>(2);
                    attValuePairs.Add(new ConfigEntry(attET_less_License_less_ActivationKey, StringTable.GetResourceString(3793), GetDecryptedDbPath(dbPath)));
                    attValuePairs.Add(new ConfigEntry(attET_less_License_less_ActivationKey, attE_Bratelor_sol_QlmXmlDbPath, dbPath));
                    result = AddNodeToFloatingLicenseLocationArray(_nodeName, attValuePairs);
                }
                else
                    result = true;

                if (result)
                    StoreFloatingLicenseLocation();

            }
            catch (Exception e)
            {
                // All failures are reported through errrorMessage and a false result; nothing is
                // thrown to the caller.
                errrorMessage = ExceptionFormatter.GetExceptionText(e);
                QlmLicense.LogEvent(1, 10, "InitializeDb", ExceptionFormatter.GetExceptionText(e));
            }
            return result;
        }

        /// <summary>
        /// Registers this floating license license. The "InitializeDb" method should be called first before this method.
        /// </summary>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="computerID">Computer ID</param>
        /// <returns>'TRUE' if successful otherwise 'FALSE'. </returns>
        public override bool RegisterLicense(string activationKey, string computerKey, string computerID)
        {
            bool result = true;
            List<AttributeValuePair> attValuePairs = new List<AttributeValuePair>(3);
            attValuePairs.Add(new AttributeValuePair(attE_Bratelor_sol_QlmActivationKey, activationKey));
            attValuePairs.Add(new AttributeValuePair(attE_Bratelor_sol_QlmComputerKey, computerKey));
            attValuePairs.Add(new AttributeValuePair(attE_Bratelor_sol_QlmComputerID, computerID));
            attValuePairs.Add(new AttributeValuePair(attE_Bratelor_sol_QlmLastUsedMajorVersion, this.QlmLicenseObject.MajorVersion.ToString()));
            attValuePairs.Add(new AttributeValuePair(attE_Bratelor_sol_QlmLastUsedMinorVersion, this.QlmLicenseObject.MinorVersion.ToString()));

            // Only the first element matching the tag is updated. The result is true whenever no
            // exception occurs, even if nothing matched.
            result &= SetRegisteredNode(_nodeName, nodeE_BratelorQlmNode_BratelorQlmNode, attValuePairs);

            RefreshReadOnlyCopyDb();

            return result;
        }

        /// <summary>
        /// Unregisters this floating license instance.
        /// </summary>
        /// <returns>TRUE if successful otherwise FALSE.</returns>
        public override bool UnregisterLicense()
        {
            bool result = true;
            List<AttributeValuePair> attValuePairs = new List<AttributeValuePair>(3);
            attValuePairs.Add(new AttributeValuePair(attE_Bratelor_sol_QlmActivationKey, string.Empty));
            attValuePairs.Add(new AttributeValuePair(attE_Bratelor_sol_QlmComputerKey, string.Empty));
            attValuePairs.Add(new AttributeValuePair(attE_Bratelor_sol_QlmComputerID, string.Empty));
            attValuePairs.Add(new AttributeValuePair(attE_Bratelor_sol_FloatingMode, string.Empty));
            attValuePairs.Add(new AttributeValuePair(attE_Bratelor_sol_QlmActivationTime, string.Empty));
            attValuePairs.Add(new AttributeValuePair(attE_Bratelor_sol_QlmOfflineDuration, string.Empty));
            attValuePairs.Add(new AttributeValuePair(attE_Bratelor_sol_QlmOfflineDateActivated, string.Empty));
            attValuePairs.Add(new AttributeValuePair(attE_Bratelor_sol_QlmLastKnownServerTime, string.Empty));

            // Clearing the keys and offline fields writes empty strings rather than removing the
            // attributes.
            result &= SetRegisteredNode(_nodeName, nodeE_BratelorQlmNode_BratelorQlmNode, attValuePairs);

            RefreshReadOnlyCopyDb();

            return result;
        }

        private void RefreshReadOnlyCopyDb()
        {
            // A sibling copy of the database is kept with one section emptied. It is deleted and
            // rebuilt on every registration change.
            string readOnlyCopyDb = string.Concat(dbPath, "_readonly");
            if (File.Exists(readOnlyCopyDb))
            {
                try
                {
                    File.Delete(readOnlyCopyDb);
                }
                catch (Exception e)
                {
                    // A failed delete is only logged. File.Copy below then fails on the existing
                    // file, and that failure is logged too.
                    QlmLicense.LogEvent(1, 15, "DeleteReadOnlyCopyDb", ExceptionFormatter.GetExceptionText(e));
                }
            }

            try
            {
                File.Copy(dbPath, readOnlyCopyDb);
                XmlDocument doc = GetLicenseNodesXml(readOnlyCopyDb);
                XmlNode node = Utils.SelectSingleNode(doc, StringTable.GetResourceString(9543));
                if (node != null)
                {
                    node.RemoveAll();
                    Utils.SaveXmlFile(doc, readOnlyCopyDb);
                }
            }
            catch (Exception e)
            {
                QlmLicense.LogEvent(1, 20, "DeleteReadOnlyCopyDb", ExceptionFormatter.GetExceptionText(e));
            }
        }

        /// <summary>
        /// Attemps to activate (or checkout) a floating license.
        /// </summary>
        /// <param name="nodeName">The name of this floating license instance/node. No two nodes can have the same node name.</param>
        /// <param name="message">The information message to get if any error.</param>
        /// <returns>An "ActivationStatus" enumerated type.</returns>
        public override QlmActivationStatus ActivateFloatingLicense(string nodeName, out string message)
        {
            QlmActivationStatus activationResult = QlmActivationStatus.Undefined;
            bool result;

            activationResult = CheckDbStatus(out message);

            if (activationResult != QlmActivationStatus.DbValid)
                return activationResult;

            //at this point we know that this particular DB to be valid, has a valid activation key & computer key & computer ID, and valid path.
            //we can continue with validation

            result = ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out message);
            if (!result)
                return QlmActivationStatus.InvalidLicense;

            //is this node already activated
            result = GetRegisteredNode(nodeName, true, out NodeInfo node, out int numRegisteredNodes);
            if (result)
            {
                activationResult = QlmActivationStatus.AlreadyActivated;
                message = MessageFormatter.FormatSingle(Resources.LocalizedString47, nodeName);
                int durationInSeconds = 0;
                // If this node's offline period has already run out, it is switched back to online
                // mode while it is being confirmed as activated.
                if (node.Offline)
                {
                    if (HasOfflineExpired(node.OfflineStartDate, node.OfflineDuration, out durationInSeconds, out string message1))
                    {
                        //reset this node to online mode
                        SetOfflineModeEx(false, -1, out string err);
                    }
                }
            }
            else
            {
                //dans cet instance, le node n'existe pas, donc il faut ajouter cette instance aux noeuds montes
                int numNotYetReleased = 0;//stores the number of users that did not release their licenses properly
                // The stale-node sweep only runs once every seat is taken, so a database with free
                // seats is not rewritten on each activation.
                if (numRegisteredNodes >= totalNumLicenses)
                    numNotYetReleased = RemoveNodesNotResponding();

                // Seats are compared after the sweep. For example, with 5 licenses, 5 registered
                // nodes and 1 removed, 5 - 1 = 4 < 5, so activation proceeds.
                if (numRegisteredNodes - numNotYetReleased >= totalNumLicenses)
                {
                    message = MessageFormatter.FormatSingle(Resources.LocalizedString52, numRegisteredNodes);
                    return QlmActivationStatus.NoMoreLicenses;
                }

                if (!AddRegisteredNode(nodeName))
                    return QlmActivationStatus.FailedToActivate;

                message = MessageFormatter.FormatSingle(Resources.LocalizedString46, nodeName);
                activationResult = QlmActivationStatus.Activated;
            }

            return activationResult;
        }

        /// <summary>
        /// Releases a floating license.
        /// </summary>
        /// <param name="nodeName">The name of this floating license instance/node. No two nodes can have the same node name.</param>
        /// <param name="message">The information message to get if any error.</param>
        /// <returns>'True' if the licence was released; "False" if any issues.</returns>
        public override bool ReleaseFloatingLicense(string nodeName, out string message)
        {
            bool result = false;
            message = string.Empty;
            try
            {
                // Release is refused while this node is offline, since the seat is still counted
                // for the offline period.
                if (IsOffline(out bool wasOffline, out string msg))
                {
                    message = Resources.LocalizedString37;
                    return false;
                }
                // Returns false without an error when no entry has this name.
                if (RemoveRegisteredNode(nodeName))
                {
                    //Registered node was removed from the list of registered nodes
                    message = MessageFormatter.FormatSingle(Resources.LocalizedString50, nodeName);
                    result = true;
                }
                else
                {
                    message = MessageFormatter.FormatSingle(Resources.LocalizedString42, nodeName);
                }

            }
            catch (Exception e)
            {
                message = MessageFormatter.FormatSingle(Resources.LocalizedString42, nodeName) + ExceptionFormatter.GetExceptionText(e);
            }
            return result;
        }

        /// <summary>
        /// Checks the activation status of this floating license instance
        /// </summary>
        /// <param name="nodeName">The name of this floating license node. No two nodes can have the same node name.</param>
        /// <param name="message">The information message to get if any error.</param>
        /// <returns>One of QlmActivationStatus.</returns>
        public override QlmActivationStatus IsFloatingLicenseActivated(string nodeName, out string message)
        {
            QlmActivationStatus activationResult = QlmActivationStatus.NotActivated;

            activationResult = CheckDbStatus(out message);

            if (activationResult != QlmActivationStatus.DbValid)
                return activationResult;

            //lets now verify that this instance is in the list of registered instances
            bool result = IsNodeRegistered(nodeName, false, out int numRegisteredNodes);
            if (result)
            {
                activationResult = QlmActivationStatus.AlreadyActivated;
                message = MessageFormatter.FormatSingle(Resources.LocalizedString47, nodeName);
            }
            else
            {
                activationResult = QlmActivationStatus.NotActivated;
                message = MessageFormatter.FormatSingle(Resources.LocalizedString49, nodeName);
            }

            return activationResult;
        }

        /// <summary>
        /// Returns the Total number of activated floating license instances on this machine.
        /// </summary>
        /// <returns>Returns the Total number of activated floating license instances on this machine; "-1" if any error.</returns>
        public override int GetNumberOfRegisteredNodes()
        {
            // Entries are split on ';' and empty pieces are dropped. When every retry fails,
            // GetDbNodes returns an empty string, so this reports 0 rather than -1.
            char[] delimiters = new char[] { ';' };
            string[] nodes = null;
            string attVals = GetDbNodes();
            if (attVals != null)
                nodes = attVals.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

            if (nodes != null)
                return nodes.Length;

            return -1;
        }

        /// <summary>
        /// Gets a list of all activated nodes on this machine.
        /// </summary>
        /// <param name="message">The information message to get if any error.</param>
        /// <returns>The XML of the activated nodes, else an empty string if no nodes or error.</returns>
        public override string GetActivatedLicenses(out string message)
        {
            message = string.Empty;
            try
            {
                XmlDocument doc = GetLicenseNodesXml();
                if (doc != null)
                {
                    XmlNode node = Utils.SelectSingleNode(doc, nodeE_BratelorQlmNode_BratelorQlmNodeList);
                    if (node == null)
                        return string.Empty;

                    return Utils.GetXmlFromNode(node);
                }
                else
                    message = MessageFormatter.FormatSingle(Resources.LocalizedString36, dbPath);
            }
            catch (Exception e)
            {
                message = ExceptionFormatter.GetExceptionText(e);
                QlmLicense.LogEvent((int)Qlm3MsgCategory.evtError, 210, "GetActivatedLicenses",
                    MessageFormatter.FormatSingle("{0}", ExceptionFormatter.GetExceptionText(e)));
            }

            return string.Empty;
        }

        /// <summary>
        /// Checks the extension of the given file against the Local Database file extension.
        /// </summary>
        /// <param name="dbFile"></param>
        /// <returns></returns>
        public override bool IsDbFileValid(string dbFile)
        {
            return string.Compare(Path.GetExtension(dbFile), XmlDbConfiguration.SchemaFileExtension, true) == 0;

        }

        /// <summary>
        /// Determines if the floating License is currently in offline mode.
        /// </summary>
        /// <remarks>
        ///Offline mode allows a node to remotely deactivate itself for a period of time, 
        ///also referred to as "Netflow mode". 
        ///This is typically used for laptops in which the user would like to disconnect from the network 
        ///and still be able to use the product for a period of time without having to release the license. 
        /// </remarks>
        /// <param name="wasOffline">The flag used to indicate that this node was offline and abnormally terminated without notifying the license server.</param>
        /// <param name="errorMessage">The information message to get if any error.</param>
        /// <returns>Returns 'True' if the floating license instance is set in offline mode, 'False' otherwise.</returns>
        public override bool IsOffline(out bool wasOffline, out string errorMessage)
        {
            bool result = false;
            wasOffline = false;
            errorMessage = string.Empty;

            try
            {
                QlmLicense.LogEvent((int)Qlm3MsgCategory.evtInformation, 100, "IsOffline", MessageFormatter.FormatSingle("Checking whether node {0} is offline", _nodeName));
                
                bool getResult = GetRegisteredNode(_nodeName, false, out NodeInfo node, out int numRegisteredNodes);
                
                if (getResult)
                {
                    QlmLicense.LogEvent((int)Qlm3MsgCategory.evtInformation, 120, "IsOffline", StringFormatter.FormatTemplate("Node {0} is found in DB with {1} registered nodes", _nodeName, numRegisteredNodes));
                    
                    //if this node is in offline mode
                    if (node.Offline)
                    {
                        // The node is offline only while its offline period has not yet expired.
                        result = !HasOfflineExpired(node.OfflineStartDate, node.OfflineDuration, out int remainedOfflineDuration, out errorMessage);
                        
                        QlmLicense.LogEvent((int)Qlm3MsgCategory.evtInformation, 125, "IsOffline", StringFormatter.FormatTemplate("Node {0} has {1} seconds remained in offline mode.", _nodeName, remainedOfflineDuration));
                        
                        //if the offline duration expired, so set this node back to online mode
                        if (!result)
                            SetOfflineModeEx(false, -1, out string err);
                    }
                    else
                    {
                        QlmLicense.LogEvent((int)Qlm3MsgCategory.evtInformation, 130, "IsOffline", MessageFormatter.FormatSingle("Node {0} is not in offline mode", _nodeName));
                    }
                }
                else
                {
                    QlmLicense.LogEvent((int)Qlm3MsgCategory.evtInformation, 135, "IsOffline", MessageFormatter.FormatSingle("Node {0} is not found in DB. Checking whether floating license is abnormally offline.", _nodeName));

                    // A node with no database entry falls back to the base offline state, covering
                    // an instance that went offline and terminated without notifying the server.
                    if (base.IsOffline(out wasOffline, out errorMessage))
                    {
                        QlmLicense.LogEvent((int)Qlm3MsgCategory.evtInformation, 140, "IsOffline", MessageFormatter.FormatSingle("Node {0} floating license is set properly in offline mode.", _nodeName));
                        result = true;
                    }
                    else
                    {
                        QlmLicense.LogEvent((int)Qlm3MsgCategory.evtError, 145, "IsOffline", MessageFormatter.FormatSingle("Node {0} is not in offline mode", _nodeName));
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception leaves the result false, so a read failure reports the node as
                // online.
                QlmLicense.LogEvent((int)Qlm3MsgCategory.evtError, 150, "IsOffline", StringFormatter.FormatTemplate("Node {0} is not registered in DB. Exception occured:{1}", _nodeName, ExceptionFormatter.GetExceptionText(e)));
            }

            return result;
        }

        /// <summary>
        /// Sets this floating license in offline mode for the maximum offline duration of the license.
        /// After that duration, the mode is automatically back to online.
        /// </summary>
        /// <remarks>
        /// Call SetOfflineModeEx to specifiy the amount of time the floating license instance should stay in offline mode.
        /// </remarks>
        /// <param name="offline">'True' to set node in offline mode, 'False' otherwise</param>
        /// <param name="errorMessage">The information message to get if any error. </param>
        /// <returns>'True' if successfull, 'False' otherwise.</returns>
        public override bool SetOfflineMode(bool offline, out string errorMessage)
        {
            // Uses the full maximum offline duration allowed by the license.
            return SetOfflineModeEx(offline, licenseValidator.QlmLicense.FloatingLicenseMaxOfflineDuration, out errorMessage);
        }

        /// <summary>
        /// Sets this floating license in offline mode but for the given duration during which this instance can be used locally without connecting to the Local Database.
        /// </summary>		
        /// <remarks>
        ///Offline mode allows a node to remotely deactivate itself for a period of time, 
        ///also referred to as "Netflow mode". 
        ///This is typically used for laptops in which the user would like to disconnect from the network 
        ///and still be able to use the product for a period of time without having to release the license. 
        ///Note that after the offline duration passed, the floating license is automatically back to online mode.
        /// </remarks>
        /// <param name="offline">'True' to set node in offline mode, 'False' otherwise</param>
        /// <param name="offlineDuration">The offline duration in seconds</param>
        /// <param name="errorMessage">The information message to get if any error.</param>
        /// <returns></returns>
        public override bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;

            try
            {

                // The requested duration is capped at the license maximum. For example, with a
                // maximum of 86400, a request of 172800 is stored as 86400.
                if (offlineDuration > licenseValidator.QlmLicense.FloatingLicenseMaxOfflineDuration)
                    offlineDuration = licenseValidator.QlmLicense.FloatingLicenseMaxOfflineDuration;

                // The base offline state is set first; the database entry is written only if that
                // succeeds.
                if (base.SetOfflineModeEx(offline, offlineDuration, out errorMessage))
                {
                    List<AttributeValuePair> attValuePairs = new List<AttributeValuePair>(3);
                    attValuePairs.Add(new AttributeValuePair(attE_Bratelor_sol_FloatingMode, GetEncryptedDbPathValue(offline.ToString())));
                    attValuePairs.Add(new AttributeValuePair(attE_Bratelor_sol_QlmOfflineDateActivated,
                        GetEncryptedDbPathValue(Utils.GetDateTimeNow().ToString(StringTable.GetResourceString(21927), Utils.GetInstalledCultureInfo()))));
                    attValuePairs.Add(new AttributeValuePair(attE_Bratelor_sol_QlmOfflineDuration, GetEncryptedDbPathValue(offlineDuration.ToString())));

                    // Only an existing entry with this node name is updated. A node that is not
                    // registered is left unchanged, yet true is still returned.
                    result = NodeAddOrReplaceDb3(_nodeName, attValuePairs);
                }

            }
            catch (Exception e)
            {
                errorMessage += ExceptionFormatter.GetExceptionText(e);
            }

            return result;

        }

        /// <summary>
        /// Gets the First stored floating userdata. Retrieving this data is only possible if a floating is already active/running. 
        /// This can be set to any type of information that you would like to relay to a user in the form of name-value pairs. For example, 
        /// this property can be used to seamlessly authenticate a user (no login screen) by storing their credentials 
        /// in the floating userdata and you can indicate to the user the number of floating licenses still available.
        /// </summary>
        /// <param name="userData1">The user data 1 associated to this license, else empty if none.</param>
        /// <param name="errorMessage">The information message to get if any error.</param>
        /// <returns>'True' if the data was read, else 'False'.</returns>
        public override bool GetUserData1(out string userData1, out string errorMessage)
        {
            bool result = false;
            userData1 = string.Empty;
            errorMessage = string.Empty;
            try
            {
                XmlDocument doc = GetLicenseNodesXml();

                // A null document is reported using the read-only message text.
                if (doc == null)
                {
                    errorMessage = MessageFormatter.FormatSingle(Resources.LocalizedString45, dbPath);
                    return false;
                }

                XmlNode node = Utils.SelectSingleNode(doc, nodeE_BratelorQlmNode);
                if (node != null)
                {
                    try
                    {
                        string attVal = GetXmlNodeAttributeValueFromXmlNode(node, attE_Bratelor_sol_QlmUserData1);

                        // The stored value is passed through EncryptUserData before being
                        // returned.
                        userData1 = EncryptUserData(attVal);
                        result = true;

                    }
                    catch (Exception e)
                    {
                        errorMessage = StringFormatter.FormatTemplate(Resources.LocalizedString39, dbPath, ExceptionFormatter.GetExceptionText(e));
                        QlmLicense.LogEvent((int)Qlm3MsgCategory.evtError, 60, "GetUserData", errorMessage);
                    }
                }
            }
            catch (Exception e)
            {
                errorMessage = StringFormatter.FormatTemplate(Resources.LocalizedString38, dbPath, ExceptionFormatter.GetExceptionText(e));
                QlmLicense.LogEvent((int)Qlm3MsgCategory.evtError, 5, "GetUserData", errorMessage);
                // Errors outside the attribute read are logged and rethrown, not just returned as
                // false.
                throw;
            }

            return result;
        }

        /// <summary>
        /// Sets the First floating userdata. 
        /// This can be set to any type of information that you would like to relay to a user in the form of name-value pairs. 
        /// For example, this property can be used to seamlessly authenticate a user (no login screen) by storing their credentials 
        /// in the floating userdata and you can indicate to the user the number of floating licenses still available.
        /// </summary>
        /// <param name="userData1">The user data 1 to associate with this license</param>
        /// <param name="errorMsg">The information message to get if any error.</param>
        /// <returns>'True' if successful, else 'False'.</returns>
        public override bool SetUserData1(string userData1, out string errorMsg)
        {
            bool result = false;
            errorMsg = string.Empty;
            try
            {
                // The value is passed through DecryptUserData before being stored. GetUserData1
                // reverses this when reading.
                userData1 = DecryptUserData(userData1);
                List<AttributeValuePair> attValuePairs = new List<AttributeValuePair>(1);
                attValuePairs.Add(new AttributeValuePair(attE_Bratelor_sol_QlmUserData1, userData1));

                // Only the first node entry is updated, not necessarily the one named NodeName.
                result = SetRegisteredNode(NodeName, nodeE_BratelorQlmNode_BratelorQlmNode, attValuePairs);
            }
            catch (Exception e)
            {
                errorMsg = ExceptionFormatter.GetExceptionText(e);
                result = false;
            }

            return result;
        }


        /// <summary>
        /// Specifics of the function (overload). The function is specific to the node name and the first userdata.
        /// Gets the First Floating User Data 
        /// </summary>
        /// <param name="nodeName">The node name to get the userdata1 of</param>
        /// <param name="userData1">The user data 1 associated to this license, else empty if none.</param>
        /// <param name="errorMessage">The information message to get if any error.</param>
        /// <returns>
        /// 'True' if successfull. 
        /// 'False' if the data is not found or an error occurred.
        /// </returns>
        public override bool GetUserData1PerNode(string nodeName, out string userData1, out string errorMessage)
        {
            errorMessage = string.Empty;
            NodeInfo nodeInfo = null;

            userData1 = string.Empty;
            nodeInfo = null;
            // Reads the file once, with no retry; a read error propagates to the caller.
            if (ReadRegisteredNode(nodeName, false, out nodeInfo, out int numRegisteredNodes))
            {
                userData1 = nodeInfo.UserData1;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Specifics of the function (overload). The function is specific to the node name and the first userdata.
        /// Sets the First floating userdata. 
        /// This can be set to any type of information that you would like to relay to a user in the form of name-value pairs. 
        /// For example, this property can be used to seamlessly authenticate a user (no login screen) by storing their credentials 
        /// in the floating userdata and you can indicate to the user the number of floating licenses still available.
        /// </summary>
        /// <param name="nodeName">The node name to set with the given userdata1</param>
        /// <param name="userData1">The user data 1 to associate with this license</param>
        /// <param name="errorMessage">The information message to get if any error.</param>
        /// <returns>'True' if successful, else 'False'.</returns>
        public override bool SetUserData1PerNode(string nodeName, string userData1, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;
            try
            {
                userData1 = DecryptUserData(userData1);
                List<AttributeValuePair> attValuePairs = new List<AttributeValuePair>(3);
                attValuePairs.Add(new AttributeValuePair(attE_Bratelor_sol_QlmUserData1, userData1));

                // Only an existing entry with this name is updated; an unknown name writes
                // nothing.
                result = NodeAddOrReplaceDb3(nodeName, attValuePairs);
            }
            catch (Exception e)
            {
                errorMessage = ExceptionFormatter.GetExceptionText(e);
                result = false;
            }

            return result;
        }

        //set the computer name
        private void SetComputerName()
        {
            computerName = Utils.GetComputerName();

            // Constructors end here, so every instance checks its license against the web service
            // once when it is created.
            if (licenseValidator.QlmLicense != null)
                licenseValidator.QlmLicense.VerifyOnWebService(string.Empty);
        }

        /// <summary>
        /// Checks the status of the floating license: 
        /// validates the integrity of the Local Database against the location stored in it.
        /// </summary>
        /// <param name="message">The information message to get if any error.</param>
        /// <returns></returns>
        private QlmActivationStatus CheckDbStatus(out string message)
        {
            QlmActivationStatus result = QlmActivationStatus.Undefined;
            message = string.Empty;
            // This call overwrites the instance's activation key, computer key and computer ID
            // with the values read from the database.
            if(GetDbData(out string dbPathInDb, out string dbDecryptedPathInDb, out activationKey, out computerKey, out computerID, out message))
            {
                // The database is valid only when the path stored inside it matches the path in
                // use, compared case-insensitively, and the file still exists.
                if(string.Compare(dbPathInDb, dbPath, true) == 0)
                {
                    if(File.Exists(dbPath))
                        return QlmActivationStatus.DbValid;

                    message = MessageFormatter.FormatSingle(Resources.LocalizedString36, dbPath);
                    return QlmActivationStatus.DbNotFound;
                }

                // A path mismatch is reported as no license when no activation key is stored, and
                // as a path mismatch otherwise.
                if(StringChecks.IsNullOrEmpty(activationKey))
                {
                    result = QlmActivationStatus.DbNoLicense;
                    message = string.Format(Resources.LocalizedString51);
                }
                else
                {
                	result = QlmActivationStatus.DbPathMismatch;
                    message = StringFormatter.FormatTemplate(Resources.LocalizedString34, dbDecryptedPathInDb, dbPath);
                }
            }
            else
            {
                message += MessageFormatter.FormatSingle(Resources.LocalizedString32, dbPath);
                // When reading fails, the status is chosen from whichever of the path and keys
                // were recovered before the failure.
                if(StringChecks.IsNullOrEmpty(dbPathInDb))
					result = QlmActivationStatus.DbNotFound;
                else if(StringChecks.IsNullOrEmpty(activationKey) || StringChecks.IsNullOrEmpty(computerID) || StringChecks.IsNullOrEmpty(computerKey))
					result = QlmActivationStatus.DbNoLicense;
                else
                	result = QlmActivationStatus.Undefined;
            }
            return result;
        }

        /// <summary>
        /// Validates the given license with the license built into this product.
        /// </summary>
        /// <param name="totalNumLicenses">Total Number Of Licenses decrypted</param>
        /// <param name="numActiveLicenses">Number of active licenses decrypted</param>
        /// <param name="errorMsg">The information message to get if any error.</param>
        /// <returns>'True' if valid license, 'False' if tampering is found</returns>
        public override bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
        {
            bool result = false;
            errorMsg = string.Empty;
            totalNumLicenses = -1;
            numActiveLicenses = -1;

            // Fails early only when both keys are empty. If just one is missing, the validator
            // decides.
            if(StringChecks.IsNullOrEmpty(activationKey) && StringChecks.IsNullOrEmpty(computerKey))
			{
                errorMsg = string.Format(Resources.LocalizedString51);
                return false;
			}
    
			bool dummy = false;
			if(licenseValidator.ValidateLicense(activationKey, computerKey, computerID, ref dummy, ref errorMsg))
			{
				// The seat total comes from the license, not from the database.
				totalNumLicenses = licenseValidator.QlmLicense.NumberOfLicenses;
				numActiveLicenses = GetNumberOfActiveFloatingLicenseInstances();
				result = true;
			}
			
			return result;
        }

        private XmlDocument GetLicenseNodesXml()
        {
            XmlDocument doc = null;
            if ((!File.Exists(dbPath)))
                doc = RestoreOrCreateDb();

            int i = 0;
            // Reads are retried ConcurrentAccessRetries times, with WaitBetweenRetries between
            // attempts, because another process may be writing the file.
            while (i < ConcurrentAccessRetries)
            {
                try
                {
                    doc = GetLicenseNodesXml(dbPath);
                    if (doc != null)
                        break;
                }
                catch { }
                Thread.Sleep(WaitBetweenRetries);
                i++;
            }

            if (doc == null)
            {
                //if the file is still not accessible, try once more under the lock
                //and restore it from its backup (or recreate it) if it still cannot be read
                LockFileGuard lgm = new LockFileGuard(mutexName, _nodeName);
                try
                {
                    doc = GetLicenseNodesXml(dbPath);
                    if (doc == null)
                        doc = RestoreOrCreateDb();
                }
                finally
                {
                    if (lgm != null)
                        DisposableReleaser.DisposeObject(lgm);
                }
            }
            return doc;
        }

        private XmlDocument GetLicenseNodesXml(string documentFile)
        {
            XmlDocument doc = null;
            try
            {
                byte[] bytes;
                int nBytes = 0;
                int offset = 0;
                // FileShare.ReadWrite lets the file be read while another process holds it open
                // for writing.
                using (FileStream fsSource = new FileStream(documentFile,
                    FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    bytes = new byte[fsSource.Length];

                    // Read the file 
                    nBytes = (int)fsSource.Length;
                    // Read may return fewer bytes than requested, so the loop continues until the
                    // whole length is read or the stream reports no more data.
                    while (nBytes > 0)
                    {
                        // Read contents of file 
                        int n = fsSource.Read(bytes, offset, nBytes);
                        if (n <= 0)
                            break;

                        offset += n;
                        nBytes -= n;
                    }

                    using (MemoryStream ms = new MemoryStream(bytes))
                    {
                        doc = new XmlDocument();
                        // With no resolver, external entities and DTDs referenced by the file are
                        // not fetched.
                        doc.XmlResolver = null;
                        doc.Load(ms);
                    }
                }
            }
            catch (Exception e)
            {
                // Any read or parse error is logged and returned as null, so callers decide
                // whether to retry or restore.
                QlmLicense.LogEvent((int)Qlm3MsgCategory.evtError, 25, "GetLicenseNodesXml", ExceptionFormatter.GetExceptionText(e));
                doc = null;
            }
            return doc;
        }


        private void AddXmlNodeAttributeValueToXmlNode(XmlDocument doc, XmlNode node, string attribute, string value)
        {
            try
            {
                XmlAttribute attNode = Utils.CreateXmlAttribute(doc, attribute);
                Utils.SetXmlNodeAttributeValue(attNode, value);
                Utils.AppendXmlAttributeToXmlNode(node, attNode);
            }
            catch (Exception e)
            {
                QlmLicense.LogEvent((int)Qlm3MsgCategory.evtError, 30, "AddXmlNodeAttributeValueToXmlNode", ExceptionFormatter.GetExceptionText(e));
            }
        }


        private string GetDecryptedDbPath(string dbPath)
        {
            string result = string.Empty;
            try
            {
                dbPath = Utils.NormalizePath(dbPath);

                if (licenseValidator.QlmLicense.EncryptionAlgorithm != QlmEncryptionAlgorithm.None)
                    result = IsLangResource.GetResource(dbPath, string.Concat(dbPath, LicenseSecrets.ToPlainText(LicenseSecrets.GetSecureKey())),
                        Utils.GetTheFuckingReference());
                else
                    result = dbPath;

            }
            catch (Exception e)
            {
                QlmLicense.LogEvent((int)Qlm3MsgCategory.evtError, 35, "GetDecryptedFloatingLicenseLocation", ExceptionFormatter.GetExceptionText(e));
            }
            // Returns an empty string if normalization or the transform fails.
            return result;
        }

        private string SetEncryptedDbPath(string encPath, string dbPath)
        {
            dbPath = Utils.NormalizePath(dbPath);

            try
            {
                if (licenseValidator.QlmLicense.EncryptionAlgorithm != QlmEncryptionAlgorithm.None)
                    return IsLangResource.SetResource(encPath, string.Concat(dbPath, LicenseSecrets.ToPlainText(LicenseSecrets.GetSecureKey())),
                        Utils.GetTheFuckingReference());

                return encPath;
            }
            catch { }

            // On failure, the input is returned unchanged.
            return encPath;
        }

        private string GetEncryptedDbPathValue(string value)
        {
            // With no encryption algorithm set, values are stored as plain text.
            if (licenseValidator.QlmLicense.EncryptionAlgorithm != QlmEncryptionAlgorithm.None)
                return IsLangResource.GetResource(value, LicenseSecrets.ToPlainText(LicenseSecrets.GetSecureKey()),
                    Utils.GetTheFuckingReference());

            return value;
        }

        private string SetEncryptedDbPathValue(string value)
        {
            if (licenseValidator.QlmLicense.EncryptionAlgorithm != QlmEncryptionAlgorithm.None)
                return IsLangResource.SetResource(value, LicenseSecrets.ToPlainText(LicenseSecrets.GetSecureKey()), Utils.GetTheFuckingReference());

            return value;
        }


        /// <summary>
        /// Creates a floating license Local Databse stucture (XML document) based on the given file name
        /// </summary>
        /// <param name="file">The file full path name where to create this Local Databse stucture : including the file extension</param>
        /// <returns></returns>
        public XmlDocument CreateFloatingLicenseFile(string file)
        {
            XmlElement rootElement;
            XmlElement nodeListElement;
            XmlDocument doc = Utils.CreateXmlDocument();
            // Creating a database also makes it this instance's current database path.
            dbPath = file;
            rootElement = Utils.CreateXmlElement(doc, nodeE_BratelorQlmNode);
            Utils.AppendXmlNodeToXmlNode(doc, rootElement);
            nodeListElement = Utils.CreateXmlElement(doc, nodeE_BratelorQlmNode_BratelorQlmNodeList);
            Utils.AppendXmlNodeToXmlNode(rootElement, nodeListElement);
            // The root stores the transformed database path. This is what the path check in
            // CheckDbStatus later compares against.
            AddXmlNodeAttributeValueToXmlNode(doc, rootElement, attETLic_less_LocalDatabasePathEncryptedAttribute, GetDecryptedDbPath(dbPath));

            // Keys are written only when this instance already holds them, so a fresh database is
            // created unlicensed.
            if (!StringChecks.IsNullOrEmpty(activationKey))
                AddXmlNodeAttributeValueToXmlNode(doc, rootElement, attETLic_less_ActivationKey, activationKey);

            if (!StringChecks.IsNullOrEmpty(computerKey))
                AddXmlNodeAttributeValueToXmlNode(doc, rootElement, attETLic_less_Computer_less_Key, computerKey);

            if (!StringChecks.IsNullOrEmpty(computerID))
                AddXmlNodeAttributeValueToXmlNode(doc, rootElement, attETLic_less_Computer_less_ID, computerID);

            try
            {
                doc.Save(file);
            }
            catch (Exception e)
            {
                QlmLicense.LogEvent((int)Qlm3MsgCategory.evtError, 40, "CreateFloatingLicenseFile", ExceptionFormatter.GetExceptionText(e));
                // A failed save is logged and rethrown, so restore callers see the failure instead
                // of getting an unsaved document.
                throw;
            }

            return doc;
        }

        //restores the Local Database from its backup if there is one, otherwise creates a new one
        private XmlDocument RestoreOrCreateDb()
        {
            // The backup is the database path plus a fixed suffix. It overwrites the current file
            // when present; otherwise a fresh empty database is created.
            string backupDb = string.Concat(dbPath, StringTable.GetResourceString(102474));
            XmlDocument doc = null;
            if (File.Exists(backupDb))
            {
                File.Copy(backupDb, dbPath, true);
                doc = GetLicenseNodesXml();
            }
            else
                doc = CreateFloatingLicenseFile(dbPath);

            return doc;
        }

        private bool NodeAddOrReplaceDb(string nodeName, string tag, string attribute, string value)
        {
            try
            {
                // Every write follows the same pattern: take the file lock, reload the database,
                // change it, save it, and release the lock in finally. Reading before the lock
                // could overwrite another process's changes.
                LockFileGuard hgm = new LockFileGuard(mutexName, nodeName);
                try
                {
                    XmlDocument doc = GetLicenseNodesXml();
                    if (doc == null)
                        throw new Exception(StringTable.GetResourceString(103704));

                    XmlNode node = Utils.SelectSingleNode(doc, tag);
                    if (node != null)
                    {
                        XmlAttribute att = null;
                        try
                        {
                            // If looking up the attribute throws, a new attribute is created and
                            // appended instead.
                            att = Utils.GetXmlNodeAttribute(node, attribute);
                            if (att == null)
                            {
                                att = Utils.CreateXmlAttribute(doc, attribute);
                                Utils.AppendXmlAttributeToXmlNode(node, att);
                            }
                        }
                        catch
                        {
                            att = Utils.CreateXmlAttribute(doc, attribute);
                            Utils.AppendXmlAttributeToXmlNode(node, att);
                        }

                        if (att != null)
                            Utils.SetXmlNodeAttributeValue(att, value);
                    }
                    else
                    {
                        XmlElement element = Utils.CreateXmlElement(doc, Path.GetFileName(tag));
                        XmlAttribute att = Utils.CreateXmlAttribute(doc, attribute);
                        Utils.SetXmlNodeAttributeValue(att, value);
                        Utils.AppendXmlAttributeToXmlNode(element, att);
                    }
                    Utils.SaveXmlFile(doc, dbPath);
                }
                finally
                {
                    if (hgm != null)
                        DisposableReleaser.DisposeObject(hgm);
                }
            }
            catch (Exception e)
            {
                QlmLicense.LogEvent((int)Qlm3MsgCategory.evtError, 45, StringTable.GetResourceString(103833), ExceptionFormatter.GetExceptionText(e));
                // Write failures are logged and rethrown to the caller.
                throw;
            }

            return true;
        }

        private bool AddNodeToFloatingLicenseLocationArray(string nodeName, List<ConfigEntry> xmlDataValues)
        {
            XmlNode node = null;
            string lastTag = string.Empty;
            try
            {
                LockFileGuard hgm = new LockFileGuard(mutexName, nodeName);
                try
                {
                    XmlDocument doc = GetLicenseNodesXml();

                    foreach (ConfigEntry entry in xmlDataValues)
                    {
                        // The node lookup is reused while consecutive entries share a tag, so
                        // entries with the same tag should be kept adjacent.
                        if (string.Compare(entry.Tag, lastTag) != 0)
                            node = Utils.SelectSingleNode(doc, entry.Tag);

                        if (node != null)
                        {
                            XmlAttribute att = null;
                            try
                            {
                                att = Utils.GetXmlNodeAttribute(node, entry.Attribute);
                                if (att == null)
                                {
                                    att = Utils.CreateXmlAttribute(doc, entry.Attribute);
                                    Utils.AppendXmlAttributeToXmlNode(node, att);
                                }
                            }
                            catch
                            {
                                att = Utils.CreateXmlAttribute(doc, entry.Attribute);
                                Utils.AppendXmlAttributeToXmlNode(node, att);
                            }

                            if (att != null)
                                Utils.SetXmlNodeAttributeValue(att, entry.Value);
                        }
                        else
                        {
                            XmlElement element = Utils.CreateXmlElement(doc, Path.GetFileName(entry.Tag));
                            XmlAttribute att = Utils.CreateXmlAttribute(doc, entry.Attribute);
                            Utils.SetXmlNodeAttributeValue(att, entry.Value);
                            Utils.AppendXmlAttributeToXmlNode(element, att);
                        }
                    }
                    Utils.SaveXmlFile(doc, dbPath);
                }
                finally
                {
                    if (hgm != null)
                        DisposableReleaser.DisposeObject(hgm);
                }

            }
            catch (Exception e)
            {
                QlmLicense.LogEvent((int)Qlm3MsgCategory.evtError, 50, "NodeAddOrReplaceDb", ExceptionFormatter.GetExceptionText(e));
                throw;
            }

            return true;
        }

        private bool SetRegisteredNode(string nodeName, string tag, List<AttributeValuePair> attValuePairs)
        {
            try
            {
                LockFileGuard hgm = new LockFileGuard(mutexName, nodeName);
                try
                {
                    XmlDocument doc = GetLicenseNodesXml();
                    XmlNode node = Utils.SelectSingleNode(doc, tag);
                    if (node != null)
                    {
                        foreach (AttributeValuePair att2 in attValuePairs)
                        {
                            XmlAttribute att = null;
                            try
                            {
                                att = Utils.GetXmlNodeAttribute(node, att2.AttributeName);
                                if (att == null)
                                {
                                    att = Utils.CreateXmlAttribute(doc, att2.AttributeName);
                                    Utils.AppendXmlAttributeToXmlNode(node, att);
                                }
                            }
                            catch
                            {
                                att = Utils.CreateXmlAttribute(doc, att2.AttributeName);
                                Utils.AppendXmlAttributeToXmlNode(node, att);
                            }

                            if (att != null)
                                Utils.SetXmlNodeAttributeValue(att, att2.AttributeValue);
                        }

                        Utils.SaveXmlFile(doc, dbPath);
                    }
                }
                finally
                {
                    if (hgm != null)
                        DisposableReleaser.DisposeObject(hgm);
                }
            }
            catch (Exception e)
            {
                QlmLicense.LogEvent((int)Qlm3MsgCategory.evtError, 55, "SetRegisteredNode", ExceptionFormatter.GetExceptionText(e));
                throw;
            }

            return true;
        }

        private bool NodeAddOrReplaceDb3(string nodeName, List<AttributeValuePair> attValuePairs)
        {
            XmlAttribute att;
            try
            {
                LockFileGuard hgm = new LockFileGuard(mutexName, nodeName);
                try
                {
                    XmlDocument doc = GetLicenseNodesXml();

                    var nodeList = Utils.SelectNodes(doc, nodeE_BratelorQlmNode_BratelorQlmNodeList);

                    foreach (XmlNode node1 in nodeList)
                    {
                        if (node1 != null)
                        {
                            XmlAttribute att1 = Utils.GetXmlNodeAttribute(node1, attE_NodeName);
                            // The name match is case-insensitive. Only the first matching entry is
                            // updated and saved.
                            if (string.Compare(nodeName, att1.Value, true) == 0)
                            {
                                foreach (AttributeValuePair att2 in attValuePairs)
                                {
                                    att = null;
                                    try
                                    {
                                        att = Utils.GetXmlNodeAttribute(node1, att2.AttributeName);

                                        if (att == null)
                                        {
                                            att = Utils.CreateXmlAttribute(doc, att2.AttributeName);
                                            Utils.AppendXmlAttributeToXmlNode(node1, att);
                                        }
                                    }
                                    catch
                                    {
                                        att = Utils.CreateXmlAttribute(doc, att2.AttributeName);
                                        Utils.AppendXmlAttributeToXmlNode(node1, att);
                                    }

                                    if (att != null)
                                        Utils.SetXmlNodeAttributeValue(att, att2.AttributeValue);
                                }

                                Utils.SaveXmlFile(doc, dbPath);
                                break;
                            }
                        }
                    }
                }
                finally
                {
                    if (hgm != null)
                        DisposableReleaser.DisposeObject(hgm);
                }

            }
            catch (Exception e)
            {
                QlmLicense.LogEvent((int)Qlm3MsgCategory.evtError, 95, "NodeAddOrReplaceDb", ExceptionFormatter.GetExceptionText(e));
                throw;
            }

            return true;
        }

        /// <summary>
        /// Gets the Local Database data.
        /// </summary>
        public override bool GetDbData(out string dbPathInDb, out string dbDecryptedPathInDb, out string activationKey, out string computerKey, out string computerID, out string errorMessage)
        {
            return GetDbDataEx1(out dbPathInDb, out dbDecryptedPathInDb, out activationKey, out computerKey, out computerID,
                out int majorVersion, out int minorVersion, out errorMessage);
        }

        /// <summary>
        /// Gets the Local Database data, including the last used major and minor versions.
        /// </summary>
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

                // Every out value is preset above, so callers get empty strings and -1 versions on
                // early exits.
                if (StringChecks.IsNullOrEmpty(dbPath))
                {
                    errorMessage = Resources.LocalizedString35;
                    return false;
                }

                if (!File.Exists(dbPath))
                {
                    errorMessage = MessageFormatter.FormatSingle(Resources.LocalizedString35, dbPath);
                    return false;
                }

                XmlDocument doc = GetLicenseNodesXml();
                if (doc == null)
                {
                    errorMessage = MessageFormatter.FormatSingle(Resources.LocalizedString45, dbPath);
                    return false;
                }

                XmlNode node = Utils.SelectSingleNode(doc, nodeE_BratelorQlmNode);
                if (node != null)
                {
                    try
                    {
                        dbDecryptedPathInDb = GetXmlNodeAttributeValueFromXmlNode(node, StringTable.GetResourceString(99955));
                        dbPathInDb = GetXmlNodeAttributeValueFromXmlNode(node, StringTable.GetResourceString(99937));
                        // The stored path is converted with a key derived from the current
                        // database path, so a moved file yields a different value and fails the
                        // path check.
                        if (!StringChecks.IsNullOrEmpty(dbPathInDb))
                            dbPathInDb = SetEncryptedDbPath(dbPathInDb, dbPath);

                        activationKey = GetXmlNodeAttributeValueFromXmlNode(node, attETLic_less_ActivationKey);
                        computerKey = GetXmlNodeAttributeValueFromXmlNode(node, attETLic_less_Computer_less_Key);
                        computerID = GetXmlNodeAttributeValueFromXmlNode(node, attETLic_less_Computer_less_ID);
                        // A missing or non-numeric version reads as -1.
                        majorVersion = GetXmlNodeIntegerAttributeValueFromXmlNode(node, StringTable.GetResourceString(99905), -1);
                        minorVersion = GetXmlNodeIntegerAttributeValueFromXmlNode(node, StringTable.GetResourceString(99884), -1);
                        result = true;
                    }
                    catch (Exception e)
                    {
                        errorMessage = StringFormatter.FormatTemplate(Resources.LocalizedString39, dbPath, ExceptionFormatter.GetExceptionText(e));
                        QlmLicense.LogEvent((int)Qlm3MsgCategory.evtError, 60, StringTable.GetResourceString(99859), errorMessage);
                    }
                }
            }
            catch (Exception e)
            {
                errorMessage = StringFormatter.FormatTemplate(Resources.LocalizedString38, dbPath, ExceptionFormatter.GetExceptionText(e));
                QlmLicense.LogEvent((int)Qlm3MsgCategory.evtError, 5, StringTable.GetResourceString(99859), errorMessage);
                // Errors outside the attribute reads are logged and rethrown. Errors inside them
                // are only reported through errorMessage.
                throw;
            }

            return result;
        }

        private bool AddRegisteredNode(string nodeName)
        {
            LockFileGuard hgm = null;
            try
            {
                // If the read-only copy is missing, it is rebuilt before the first registration.
                if (!File.Exists(string.Concat(dbPath, StringTable.GetResourceString(101313))))
                    RefreshReadOnlyCopyDb();

                hgm = new LockFileGuard(mutexName, nodeName);
                try
                {
                    // The registration check is repeated under the lock, so two callers racing on
                    // the same name add only one entry.
                    if (IsNodeRegistered(nodeName, false, out int numRegisteredNodes))
                        return true;

                    XmlDocument doc = GetLicenseNodesXml();
                    XmlNode nodeList = Utils.SelectSingleNode(doc, StringTable.GetResourceString(101427));
                    XmlElement node = Utils.CreateXmlElement(doc, StringTable.GetResourceString(111080));
                    Utils.AppendXmlNodeToXmlNode(nodeList, node);

                    XmlAttribute att = Utils.CreateXmlAttribute(doc, StringTable.GetResourceString(111075));
                    Utils.SetXmlNodeAttributeValue(att, nodeName);
                    Utils.AppendXmlAttributeToXmlNode(node, att);

                    att = Utils.CreateXmlAttribute(doc, StringTable.GetResourceString(111070));
                    // The check-in time is written unconverted, while the offline fields below go
                    // through the value transform.
                    Utils.SetXmlNodeAttributeValue(att, Utils.GetDateTimeNow().ToString(StringTable.GetResourceString(111055)));
                    Utils.AppendXmlAttributeToXmlNode(node, att);

                    att = Utils.CreateXmlAttribute(doc, StringTable.GetResourceString(111028));
                    Utils.SetXmlNodeAttributeValue(att, GetEncryptedDbPathValue(StringTable.GetResourceString(111835)));
                    Utils.AppendXmlAttributeToXmlNode(node, att);

                    att = Utils.CreateXmlAttribute(doc, StringTable.GetResourceString(113603));
                    // A new node starts with DateTime.MinValue as its offline start date.
                    Utils.SetXmlNodeAttributeValue(att, GetEncryptedDbPathValue(DateTime.MinValue.ToString(StringTable.GetResourceString(111055), Utils.GetInstalledCultureInfo())));
                    Utils.AppendXmlAttributeToXmlNode(node, att);

                    att = Utils.CreateXmlAttribute(doc, StringTable.GetResourceString(113586));
                    Utils.SetXmlNodeAttributeValue(att, GetEncryptedDbPathValue(StringTable.GetResourceString(113565)));
                    Utils.AppendXmlAttributeToXmlNode(node, att);

                    Utils.SaveXmlFile(doc, dbPath);
                }
                finally
                {
                    if (hgm != null)
                        DisposableReleaser.DisposeObject(hgm);
                }
            }
            catch (Exception e)
            {
                QlmLicense.LogEvent((int)Qlm3MsgCategory.evtError, 65, StringTable.GetResourceString(113562), ExceptionFormatter.GetExceptionText(e));
                throw;
            }

            return true;
        }

        private bool RemoveRegisteredNode(string nodeName)
        {
            bool result = false;
            try
            {
                LockFileGuard hgm = new LockFileGuard(mutexName, nodeName);
                try
                {
                    XmlDocument doc = GetLicenseNodesXml();
                    XPathNavigator root = Utils.CreateXPathNavigator(doc);
                    XPathNodeIterator nodeIterator = Utils.GetXPathNodeIterator(root, nodeE_BratelorQlmNode_BratelorQlmNode);

                    while (Utils.Next(nodeIterator))
                    {
                        QlmLicense.LogEvent((int)Qlm3MsgCategory.evtInformation, 205, "RemoveRegisteredNode",
                            MessageFormatter.FormatSingle("Found node {0}", nodeName));
                        XPathNavigator thisNode = Utils.GetCurrentNode(nodeIterator);

                        if (string.Compare(Utils.GetAttValue(thisNode, attE_NodeName, ""), nodeName, true) == 0)
                        {
                            QlmLicense.LogEvent((int)Qlm3MsgCategory.evtInformation, 210, "RemoveRegisteredNode",
                                MessageFormatter.FormatSingle(StringTable.GetResourceString(107844), nodeName));
                            // Only the first entry matching the name is removed.
                            Utils.DeleteSelf(thisNode);

                            Utils.SaveXmlFile(doc, dbPath);
                            result = true;
                            break;
                        }
                    }
                }
                finally
                {
                    if (hgm != null)
                        DisposableReleaser.DisposeObject(hgm);
                }
            }
            catch (Exception e)
            {
                QlmLicense.LogEvent((int)Qlm3MsgCategory.evtError, 70, "RemoveRegisteredNode", ExceptionFormatter.GetExceptionText(e));
                throw;
            }

            return result;
        }

        private bool FreeNodes(List<string> nodesToUnregister)
        {
            bool result = false;
            try
            {
                LockFileGuard hgm = new LockFileGuard(mutexName, _nodeName);
                try
                {
                    XmlDocument doc = GetLicenseNodesXml();
                    XPathNavigator root = Utils.CreateXPathNavigator(doc);
                    XPathNodeIterator it = Utils.GetXPathNodeIterator(root, nodeE_BratelorQlmNode_BratelorQlmNode);
                    while (Utils.Next(it))
                    {
                        XPathNavigator node = Utils.GetCurrentNode(it);
                        string nName = node.GetAttribute(attE_NodeName, "");
                        int index = 0;
                        foreach (string nn in nodesToUnregister)
                        {
                            if (string.Compare(nName, nn, true) == 0)
                            {
                                node.DeleteSelf();
                                // DeleteSelf detaches the current node, so the iterator is rebuilt
                                // from the root and the scan restarts.
                                it = Utils.GetXPathNodeIterator(root, nodeE_BratelorQlmNode_BratelorQlmNode);
                                result = true;
                                // The matched name is dropped from the list, so each name deletes
                                // at most one entry, and the restarted scan does not match it
                                // again.
                                nodesToUnregister.RemoveAt(index);
                                break;
                            }
                            index++;

                        }

                    }

                    // The file is only written when at least one node was deleted.
                    if (result)
                        Utils.SaveXmlFile(doc, dbPath);
                }
                finally
                {
                    if (hgm != null)
                        DisposableReleaser.DisposeObject(hgm);
                }

            }
            catch (Exception e)
            {
                QlmLicense.LogEvent((int)Qlm3MsgCategory.evtError, 75, "FreeNodes", ExceptionFormatter.GetExceptionText(e));
                throw;
            }
            return result;
        }

        private bool IsNodeRegistered(string nodeName, bool getCount, out int numRegisteredNodes)
        {
            numRegisteredNodes = 0;
            int i = 0;
            while (i < ConcurrentAccessRetries)
            {
                try
                {
                    // Exceptions from the read trigger a retry. A false result is returned
                    // immediately as "not registered".
                    return ReadRegisteredNode(nodeName, getCount, out NodeInfo node, out numRegisteredNodes);
                }
                catch
                {
                    Thread.Sleep(WaitBetweenRetries);
                }
                i++;
            }
            return false;
        }

        private bool GetRegisteredNode(string nodeName, bool getCount, out NodeInfo node, out int numRegisteredNodes)
        {
            int i = 0;
            node = null;
            numRegisteredNodes = 0;
            while (i < ConcurrentAccessRetries)
            {
                try
                {
                    QlmLicense.LogEvent((int)Qlm3MsgCategory.evtInformation, 115, "GetRegisteredNode",
                        MessageFormatter.FormatSingle(StringTable.GetResourceString(110336), _nodeName));
                    // Same retry policy as IsNodeRegistered. After all attempts fail, the node is
                    // reported as not found, with a count of 0.
                    return ReadRegisteredNode(nodeName, getCount, out node, out numRegisteredNodes);
                }
                catch
                {
                    Thread.Sleep(WaitBetweenRetries);
                }
                i++;
            }
            return false;
        }

        private bool ReadRegisteredNode(string nodeName, bool getCount, out NodeInfo node, out int numRegisteredNodes)
        {
            bool found = false;
            numRegisteredNodes = 0;
            node = null;
            try
            {
                // The file is read directly, without the retry loop or restore logic. Read errors
                // are logged and rethrown so that the retrying callers can try again.
                XPathNavigator root = new XPathDocument(dbPath).CreateNavigator();
                XPathNodeIterator it = Utils.GetXPathNodeIterator(root, nodeE_BratelorQlmNode_BratelorQlmNode);
                while (Utils.Next(it))
                {
                    // Every entry is counted. Once the match is found, later entries are only
                    // counted, and only when getCount is true; otherwise the loop stops at the
                    // match.
                    numRegisteredNodes++;
                    if (found)
                        continue;

                    XPathNavigator thisNode = Utils.GetCurrentNode(it);
                    string nName = Utils.GetAttValue(thisNode, attE_NodeName, "");
                    // Node names are matched case-insensitively here and in every other lookup, so
                    // "PC1" and "pc1" are the same node.
                    if (string.Compare(nName, nodeName, true) == 0)
                    {
                        found = true;
                        node = new NodeInfo();
                        node.NodeName = nName;
                        node.Offline = GetXmlNodeBooleanAttributeValueFromXPathNavigator(thisNode, attE_Bratelor_sol_FloatingMode, false, true);
                        node.OfflineStartDate = GetXmlNodeDateTimeAttributeValueFromXPathNavigator(thisNode, attE_Bratelor_sol_QlmOfflineDateActivated, DateTime.MinValue, true);
                        node.OfflineDuration = GetXmlNodeIntegerAttributeValueFromXPathNavigator(thisNode, attE_Bratelor_sol_QlmOfflineDuration, -1, true);
                        string userData1 = GetXmlNodeStringAttributeValueFromXPathNavigator(thisNode, attE_Bratelor_sol_QlmUserData1, "", false);
                        // Stored user data is passed through EncryptUserData before being
                        // returned, and SetUserData1 applies DecryptUserData before storing.
                        node.UserData1 = EncryptUserData(userData1);

                        if (!getCount)
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                QlmLicense.LogEvent((int)Qlm3MsgCategory.evtError, 85, StringTable.GetResourceString(122851), ExceptionFormatter.GetExceptionText(e));
                throw;
            }

            return found;
        }

        private int RemoveNodesNotResponding()
        {
            int numRemovedNodes = -1;
            // Automatic registration is switched off while stale nodes are swept, and the finally
            // block restores the caller's setting even when the sweep throws.
            bool enableAutomaticRegistration = EnableAutomaticRegistration;
            EnableAutomaticRegistration = false;
            try
            {
                XPathNavigator root = new XPathDocument(dbPath).CreateNavigator();
                List<string> nodesToUnregister = new List<string>();
                XPathNodeIterator it = Utils.GetXPathNodeIterator(root, nodeE_BratelorQlmNode_BratelorQlmNode);
                while (Utils.Next(it))
                {
                    //root/bratelorQlmNode/bratelorQlmNodeList/node 
                    XPathNavigator thissNode = Utils.GetCurrentNode(it);
                    bool offlineMode = GetXmlNodeBooleanAttributeValueFromXPathNavigator(thissNode, attE_Bratelor_sol_FloatingMode, false, true);
                    string nName_found = Utils.GetAttValue(thissNode, attE_NodeName, "");

                    bool isLoopExceed = false;
                    if (RemoveNodeTimeout != -1)
                    {
                        string lastKnownServerTime = Utils.GetAttValue(thissNode, attE_Bratelor_sol_QlmLastKnownServerTime, "");
                        if (!StringChecks.IsNullOrEmpty(lastKnownServerTime))
                        {
                            try
                            {
                                DateTime date;
                                try
                                {
                                    date = Utils.GetDateTimeFromString(lastKnownServerTime, "yyyy-MM-ddTHH:mm:ss", Utils.GetInstalledCultureInfo());
                                }
                                catch
                                {
                                    date = Utils.GetDateTimeFromString(lastKnownServerTime, StringTable.GetResourceString(109780), null);
                                }
                                TimeSpan interval = Utils.GetDateTimeNow().Subtract(date);
                                // A RemoveNodeTimeout of -1 disables this check. With a timeout of
                                // 300, a last server time of 10:00:00 checked at 10:05:01 gives
                                // 301 s > 300, so the node is queued for removal.
                                if (interval.TotalSeconds > RemoveNodeTimeout)
                                {
                                    nodesToUnregister.Add(nName_found);
                                    isLoopExceed = true;
                                }
                            }
                            catch
                            {
                                // A timestamp that neither format can parse is treated as stale,
                                // and the node is removed.
                                nodesToUnregister.Add(nName_found);
                                isLoopExceed = true;
                            }
                        }
                    }

                    // A node already queued by the timeout check is not queued a second time by
                    // the offline check.
                    if (!isLoopExceed && offlineMode)
                    {
                        DateTime starttime = GetXmlNodeDateTimeAttributeValueFromXPathNavigator(thissNode, attE_Bratelor_sol_QlmOfflineDateActivated,
                            DateTime.MinValue, true);

                        int offlineDuration = GetXmlNodeIntegerAttributeValueFromXPathNavigator(thissNode, attE_Bratelor_sol_QlmOfflineDuration,
                            -1, true);
                        TimeSpan passedTime = Utils.GetDateTimeNow().Subtract(starttime);
                        
                        // A missing or unreadable duration reads as -1, so any elapsed time counts
                        // as expired. For example, with a start of 10:00:00 and a duration of
                        // 3600, a check at 11:00:01 sees 3601 s ≥ 3600 and frees the node.
                        if (passedTime.TotalSeconds >= offlineDuration)
                            nodesToUnregister.Add(nName_found);
                    }
                }

                if (nodesToUnregister.Count > 0)
                {
                    numRemovedNodes = nodesToUnregister.Count;
                    // FreeNodes takes its own lock and reloads the file, so nodes re-registered
                    // after this read-only scan are matched by name again there.
                    FreeNodes(nodesToUnregister);//this method automatically saves the Local Database to file
                }
            }
            catch (Exception e)
            {
                QlmLicense.LogEvent((int)Qlm3MsgCategory.evtError, 80, "FreeNodesNotUsed", ExceptionFormatter.GetExceptionText(e));
                throw;
            }
            finally
            {
                EnableAutomaticRegistration = enableAutomaticRegistration;
            }

            return numRemovedNodes;
        }

        private string GetDbNodes()
        {
            int i = 0;
            while (i < ConcurrentAccessRetries)
            {
                try
                {
                    // Read failures are retried; after the last attempt, an empty string is
                    // returned.
                    return GetDbNodes2();
                }
                catch
                {

                    Thread.Sleep(WaitBetweenRetries);
                }
                i++;
            }
            return string.Empty;
        }

        //brute force way to get the number of active nodes
        private int GetNumberOfActiveFloatingLicenseInstances()
        {
            try
            {
                XPathNavigator root = new XPathDocument(dbPath).CreateNavigator();
                XPathNodeIterator nodeIterator = Utils.GetXPathNodeIterator(root, nodeE_BratelorQlmNode_BratelorQlmNode);

                // The count is of all node entries; on any read error, 0 is returned.
                return nodeIterator.Count;
            }
            catch (Exception e)
            {
                QlmLicense.LogEvent((int)Qlm3MsgCategory.evtError, 90, "GetNumberOfActiveFloatingLicenseInstances", ExceptionFormatter.GetExceptionText(e));
            }
            return 0;
        }

        private string GetDbNodes2()
        {
            string result = string.Empty;
            try
            {

                XPathNavigator root = new XPathDocument(dbPath).CreateNavigator();
                XPathNodeIterator nodeIterator = Utils.GetXPathNodeIterator(root, nodeE_BratelorQlmNode_BratelorQlmNode);
                while (Utils.Next(nodeIterator))
                {
                    XPathNavigator thisNode = Utils.GetCurrentNode(nodeIterator);
                    string nodeName = Utils.GetAttValue(thisNode, attE_NodeName, "");
                    string userData1 = Utils.GetAttValue(thisNode, attE_Bratelor_sol_QlmUserData1, "");
                    // Each entry is appended using a resource template that includes the node name
                    // and user data.
                    result = string.Concat(result, StringFormatter.FormatTemplate(StringTable.GetResourceString(122218), nodeName, userData1));
                }


                return result;

            }
            catch (Exception e)
            {
                QlmLicense.LogEvent((int)Qlm3MsgCategory.evtError, 90, "GetDbNodes2", ExceptionFormatter.GetExceptionText(e));
                throw;
            }
        }

        private void SaveConfigToFile(XPathNavigator nav)
        {
            XmlWriterSettings xws = Utils.CreateXmlWriterSettings();
            xws.Indent = true;
            XmlWriter writer = Utils.CreateXmlWriter(dbPath, xws);
            try
            {
                Utils.WriteNode(nav, writer);
                // The writer is closed to flush it; the finally block still disposes it if writing
                // throws.
                Utils.XmlWriterClose(writer);
            }
            finally
            {
                if (writer != null)
                    DisposableReleaser.DisposeObject(writer);
            }
        }

        private string GetXmlNodeAttributeValueFromXmlNode(XmlNode node, string attribute)
        {
            string result = string.Empty;
            try
            {
                XmlAttribute att = Utils.GetXmlNodeAttribute(node, attribute);
                if (att != null)
                    result = Utils.GetXmlAttributeValue(att);
            }
            catch
            {
            }

            return result;
        }

        private int GetXmlNodeIntegerAttributeValueFromXmlNode(XmlNode node, string attribute, int defaultValue)
        {
            int result = defaultValue;
            try
            {
                XmlAttribute att = Utils.GetXmlNodeAttribute(node, attribute);
                if (att != null)
                    result = Utils.GetIntegerValue(Utils.GetXmlAttributeValue(att));
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Gets the bool attribute value from the XPathNavigator object
        /// </summary>
        /// <param name="sub"></param>
        /// <param name="att_name"></param>
        /// <param name="defaultValue"></param>
        /// <param name="encrypted"></param>
        /// <returns></returns>
        private bool GetXmlNodeBooleanAttributeValueFromXPathNavigator(XPathNavigator sub, string att_name, bool defaultValue, bool encrypted)
        {
            bool result = defaultValue;
            string attVal = Utils.GetAttValue(sub, att_name, "");
            if (!StringChecks.IsNullOrEmpty(attVal))
            {
                try
                {
                    if (encrypted)
                    {
                        if (licenseValidator.QlmLicense.EncryptionAlgorithm != QlmEncryptionAlgorithm.None)
                            attVal = SetEncryptedDbPathValue(attVal);
                    }

                    // An empty or unconvertible value leaves the default.
                    result = Utils.GetBooleanValue(attVal);

                }
                catch { };
            }

            return result;
        }

        private DateTime GetXmlNodeDateTimeAttributeValueFromXPathNavigator(XPathNavigator sub, string att_name, DateTime defaultValue, bool encrypted)
        {
            DateTime result = defaultValue;
            string attVal = Utils.GetAttValue(sub, att_name, "");

            if (!StringChecks.IsNullOrEmpty(attVal))
            {
                try
                {
                    if (encrypted)
                    {
                        if (licenseValidator.QlmLicense.EncryptionAlgorithm != QlmEncryptionAlgorithm.None)
                            attVal = SetEncryptedDbPathValue(attVal);
                    }

                    // Values must use the fixed format yyyy-MM-ddTHH:mm:ss; anything else leaves
                    // the default.
                    result = Utils.GetDateTimeFromString(attVal, "yyyy-MM-ddTHH:mm:ss", Utils.GetInstalledCultureInfo());
                }
                catch { };
            }

            return result;
        }

        private int GetXmlNodeIntegerAttributeValueFromXPathNavigator(XPathNavigator sub, string att_name, int defaultValue, bool encrypted)
        {
            int result = defaultValue;
            string attVal = Utils.GetAttValue(sub, att_name, "");
            if (!StringChecks.IsNullOrEmpty(attVal))
            {
                try
                {
                    if (encrypted)
                    {
                        if (licenseValidator.QlmLicense.EncryptionAlgorithm != QlmEncryptionAlgorithm.None)
                            attVal = SetEncryptedDbPathValue(attVal);
                    }
                    result = Utils.GetIntegerValue(attVal);

                }
                catch { };
            }

            return result;
        }

        private string GetXmlNodeStringAttributeValueFromXPathNavigator(XPathNavigator sub, string att_name, string defaultValue, bool encrypted)
        {
            // A missing attribute yields an empty string, and a failed transform returns the raw
            // stored text.
            string result = Utils.GetAttValue(sub, att_name, "");
            if (!StringChecks.IsNullOrEmpty(result))
            {
                try
                {
                    if (encrypted)
                    {
                        if (licenseValidator.QlmLicense.EncryptionAlgorithm != QlmEncryptionAlgorithm.None)
                            result = SetEncryptedDbPathValue(result);
                    }
                }
                catch { };
            }
            return result;
        }

        internal class AttributeValuePair
        {
            public string AttributeName;
            public string AttributeValue;

            public AttributeValuePair(string att, string val)
            {
                AttributeName = att;
                AttributeValue = val;
            }
        }
    }
}
