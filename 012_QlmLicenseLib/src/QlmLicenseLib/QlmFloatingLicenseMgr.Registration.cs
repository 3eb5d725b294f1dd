/*
 * Manages a floating license database file shared by several nodes. InitializeDb checks and opens
 * the database, copies any stored activation data into the manager's fields and validator,
 * optionally records the database location, then reloads it. RegisterLicense and UnregisterLicense
 * write or blank entries under _nodeName through SetNodeUserData, then persist with
 * SaveFloatingDb. The activation, release and status methods validate the database, look up the
 * node and compare usage counts with the licensed maximum. SyncLicenseDocument writes a side copy
 * of the database with one selected node emptied.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using CyreRen;
namespace QlmLicenseLib
{
    public partial class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        #region Activation/Registration...
        /// <summary>
        /// Returns true only when every check passes and either registerDb is false or registration
        /// succeeds. Any exception yields false, with its message copied to errrorMessage and
        /// logged. The out values are assigned before the try, so they are defined on every path.
        /// </summary>
        public override bool InitializeDb(string dbPath, string dbPassword, bool registerDb, out bool licenseRegistered, out string errrorMessage)
        {
            bool rslt = false;
            errrorMessage = string.Empty;
            licenseRegistered = false;

            string dbPassword_temp = "", dbName = "", dbActivationKey = "",
                dbComputerKey = "", dbComputerID = "", dbLicenseData = "";

            int dbMajorVersion = 0, dbMinorVersion = 0;
            try
            {
                // Environment variables in the path are expanded before use; the expanded path is
                // stored in this.dbPath, and connectionString is built from its directory.
                string expandedDbPath = Environment.ExpandEnvironmentVariables(dbPath);
                this.dbPath = expandedDbPath;
                connectionString = Path.Combine(Path.GetDirectoryName(expandedDbPath), MessageKeys.Resolve(65274));

                // The checks run in a fixed order: existence, read-only attribute, lock,
                // decryption. Each failure throws a QlmException carrying a resource message,
                // which the catch below turns into errrorMessage.
                bool dbExists = File.Exists(expandedDbPath);
                if (!dbExists) throw new QlmException(string.Format(Properties.Resources.DatabaseDoesntExist, expandedDbPath));

                FileAttributes attributes = File.GetAttributes(expandedDbPath);
                if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    throw new QlmException(string.Format(Properties.Resources.DatabaseIsReadOnly, expandedDbPath));

                // The database must be opened under lock before its stored password data is read;
                // a false result is reported as a locked database.
                bool dbOpened = OpenDbLocked(dbPath);
                if (!dbOpened) throw new QlmException(string.Format(Properties.Resources.DatabaseIsLocked, expandedDbPath));

                // GetDbPassword fills every local above by ref; a false result is reported as a
                // database that cannot be decrypted.
                bool get_db_pass_rslt = GetDbPassword(ref dbPassword_temp, ref dbName, ref dbActivationKey, ref dbComputerKey,
                    ref dbComputerID, ref dbMajorVersion, ref dbMinorVersion, ref dbLicenseData);
                if (!get_db_pass_rslt)
                    throw new QlmException(string.Format(Properties.Resources.CannotDecryptDatabase, dbPath, PublicMethodName));

                // A null or empty stored activation key means no license is registered, and the
                // manager's keys and versions keep their previous values.
                licenseRegistered = !string.IsNullOrEmpty(dbActivationKey);
                if (licenseRegistered)
                {
                    activationKey = dbActivationKey;
                    computerKey = dbComputerKey;
                    computerID = dbComputerID;
                    majorVersion = dbMajorVersion;
                    minorVersion = dbMinorVersion;
                    // The versions are copied to the validator as well, because RegisterLicense
                    // writes the validator's versions rather than these fields.
                    licenseValidator.MajorVersion = majorVersion;
                    licenseValidator.MinorVersion = minorVersion;
                }

                if (registerDb)
                {
                    List<SettingEntry> attrs = new List<SettingEntry>(2);
                    // Both entries share the same section key: one holds the path after
                    // ResolvePath and the other holds dbPath unchanged.
                    attrs.Add(new SettingEntry(MessageKeys.Resolve(65253), MessageKeys.Resolve(65222), ResolvePath(dbPath)));
                    attrs.Add(new SettingEntry(MessageKeys.Resolve(65253), MessageKeys.Resolve(65225), dbPath));
                    rslt = RegisterLicense(_nodeName, attrs);
                }
                else
                {
                    rslt = true;
                }

                // The reload runs only after success, so the in-memory data reflects the file that
                // was just checked.
                if (rslt) ReloadFloatingDb();
            }
            catch (Exception ex)
            {
                errrorMessage = ex.Message;
                EventLogger.WriteEntry(1, 10, MessageKeys.Resolve(63804), ex.Message);
            }
            return rslt;
        }

        /// <summary>
        /// Writes the activation key, computer key, computer ID and the validator's current major
        /// and minor versions as five entries under _nodeName.
        /// </summary>
        public override bool RegisterLicense(string activationKey, string computerKey, string computerID)
        {
            bool Registered = true;
            List<FloatingEntry> attrs = new List<FloatingEntry>(3);

            attrs.Add(new FloatingEntry(MessageKeys.Resolve(64427), activationKey));
            attrs.Add(new FloatingEntry(MessageKeys.Resolve(64406), computerKey));
            attrs.Add(new FloatingEntry(MessageKeys.Resolve(64502), computerID));
            attrs.Add(new FloatingEntry(MessageKeys.Resolve(62290), licenseValidator.MajorVersion.ToString()));
            attrs.Add(new FloatingEntry(MessageKeys.Resolve(62370), licenseValidator.MinorVersion.ToString()));

            // Registered starts as true, so the result equals SetNodeUserData's result.
            // SaveFloatingDb runs even when that call fails.
            Registered &= SetNodeUserData(_nodeName, MessageKeys.Resolve(64386), attrs);
            SaveFloatingDb();

            return Registered;
        }

        /// <summary>
        /// Writes eight entries with empty values under _nodeName, blanking them, then saves
        /// whether or not SetNodeUserData succeeded.
        /// </summary>
        public override bool UnregisterLicense()
        {
            bool unRegistered = true;
            List<FloatingEntry> attrs = new List<FloatingEntry>(3);

            attrs.Add(new FloatingEntry(MessageKeys.Resolve(62453), string.Empty));
            attrs.Add(new FloatingEntry(MessageKeys.Resolve(62420), string.Empty));
            attrs.Add(new FloatingEntry(MessageKeys.Resolve(61995), string.Empty));
            attrs.Add(new FloatingEntry(MessageKeys.Resolve(61971), string.Empty));
            attrs.Add(new FloatingEntry(MessageKeys.Resolve(61972), string.Empty));
            attrs.Add(new FloatingEntry(MessageKeys.Resolve(62458), string.Empty));
            attrs.Add(new FloatingEntry(MessageKeys.Resolve(61984), string.Empty));
            attrs.Add(new FloatingEntry(MessageKeys.Resolve(62400), string.Empty));

            unRegistered &= SetNodeUserData(_nodeName, MessageKeys.Resolve(61953), attrs);
            SaveFloatingDb();

            return unRegistered;
        }
        #endregion
        #region XML DB Operations
        private void SyncLicenseDocument()
        {
            // The copy sits beside the database with a suffix added to its full path.
            string filePath = string.Concat(dbPath, MessageKeys.Resolve(3329));

            // An existing copy is deleted first because File.Copy without an overwrite flag throws
            // when the target exists. If the delete fails, it is only logged; the copy below then
            // throws and is logged with code 20.
            if (File.Exists(filePath))
            {
                try
                {
                    File.Delete(filePath);
                }
                catch (Exception ex)
                {
                    EventLogger.WriteEntry(1, 15, MessageKeys.Resolve(3445), ex.Message);
                }
            }

            try
            {
                File.Copy(dbPath, filePath);
                XmlDocument xDoc = LoadXmlDocument(filePath);
                // If the selected node exists, RemoveAll clears its children and attributes in the
                // copy only, and the copy is saved. The original file is never changed; if the
                // node is missing, the copy stays identical.
                XmlNode node = xDoc.SelectSingleNode(MessageKeys.Resolve(3469));
                if (node != null)
                {
                    node.RemoveAll();
                    xDoc.Save(filePath);
                }
            }
            catch (Exception ex)
            {
                EventLogger.WriteEntry(1, 20, MessageKeys.Resolve(3445), ex.Message);
                return;
            }
        }

        public override QlmActivationStatus ActivateFloatingLicense(string nodeName, out string message)
        {
            QlmActivationStatus status = QlmActivationStatus.Unknown;
            message = string.Empty;

            // Any status other than DbValid is returned as is, with message already set by the
            // validation.
            status = ValidateFloatingLicenseDatabase(ref message);
            if (status != QlmActivationStatus.DbValid) return status;

            int maxAllow = 0, currentUsage = 0;
            // The license file supplies maxAllow, the licensed maximum. currentUsage is filled but
            // not consulted below.
            bool licenseValid = LicenseFromXmlFile(ref maxAllow, ref currentUsage, ref message);
            if (licenseValid == false)
            {
                return QlmActivationStatus.InvalidLicense;
            }

            NodeInfo nodeInfo = default(NodeInfo);
            int maxCurrentUsage = 0;
            // Passing true asks GetNodeValues for the node's stored values and the current usage
            // count. A node that already has values is reported as AlreadyActivated without
            // consuming another seat.
            bool valueExist = GetNodeValues(nodeName, true, ref nodeInfo, ref maxCurrentUsage);
            if (valueExist)
            {
                status = QlmActivationStatus.AlreadyActivated;
                message = string.Format(Properties.Resources.Node___0___is_Activated, nodeName);

                int subscriptionUsage = 0;
                string subscriptionInfo = null;
                // The subscription lookup runs only for an active node. When it finds data,
                // UpdateSubscription is called and its outcome does not change the returned
                // status.
                bool subscriptionInfoExist = NodeInfoHelper.IsActive(nodeInfo) &&
                    GetSubscriptionInfoByNodeName(NodeInfoHelper.GetSubscriptionName(nodeInfo),
                        NodeInfoHelper.GetSubscriptionExpiryDate(nodeInfo), ref subscriptionUsage, ref subscriptionInfo);

                if (subscriptionInfoExist)
                {
                    string subscriptionMessage = null;
                    UpdateSubscription(false, -1, ref subscriptionMessage);
                }
            }
            else
            {
                int subscriptionCurrentUsage = 0;
                // The usage is refreshed only when the count has reached the maximum. For example,
                // with maxAllow 5 and maxCurrentUsage 5, a refresh returning 1 gives 5 - 1 = 4 <
                // 5, so activation proceeds, while a refresh returning 0 gives 5 < 5, which fails.
                // With maxCurrentUsage 3, no refresh happens and 3 < 5 passes.
                if (maxCurrentUsage >= maxAllow) subscriptionCurrentUsage = IncreaseOrRefreshCurrentUsage();
                bool subscriptionAreaWhitinLimits = maxCurrentUsage - subscriptionCurrentUsage < maxAllow;
                if (subscriptionAreaWhitinLimits)
                {
                    bool activated = ActivateFloatingNode(nodeName);
                    if (activated)
                    {
                        message = string.Format(Properties.Resources.Node___0___was_Activated, nodeName);
                        status = QlmActivationStatus.Activated;
                    }
                    else
                    {
                        status = QlmActivationStatus.FailedToActivate;
                    }
                }
                else
                {
                    // The message reports the unadjusted usage count, not the refreshed
                    // difference.
                    message = string.Format(Properties.Resources.No_More_nodes_are_available___current_usage_is___0_, maxCurrentUsage);
                    status = QlmActivationStatus.NoMoreLicenses;
                }
            }

            return status;

        }

        /// <summary>
        /// Returns true only when the database is readable and IsfloatingNodeExist finds the node.
        /// If an exception is thrown, its text is appended to the "cannot be disabled" message.
        /// </summary>
        public override bool ReleaseFloatingLicense(string nodeName, out string message)
        {
            message = string.Empty;
            bool released = false;

            try
            {
                bool dbLocked = false;
                string dbError = null;
                // A true return is treated as an unreadable database and ends the call before any
                // node lookup.
                bool dbUnavailable = CheckFloatingDbLocked(ref dbLocked, ref dbError);
                if (dbUnavailable)
                {
                    message = Properties.Resources.Cannot_read_Floating_Database_to_retrieve_PassWord;
                    return false;
                }

                bool nodeExist = IsfloatingNodeExist(nodeName);
                if (nodeExist)
                {
                    message = string.Format(Properties.Resources.Node___0___is_Disabled, nodeName);
                    released = true;
                }
                else
                {
                    message = string.Format(Properties.Resources.Node___0___Cannot_be_Disabled, nodeName);
                }
            }
            catch (Exception ex)
            {
                message = string.Format(Properties.Resources.Node___0___Cannot_be_Disabled, nodeName) + ex.Message;
            }
            return released;
        }

        public override QlmActivationStatus IsFloatingLicenseActivated(string nodeName, out string message)
        {
            QlmActivationStatus _status = QlmActivationStatus.NotActivated;
            message = string.Empty;

            // Uses the same validation gate as activation, returning any status other than DbValid
            // unchanged.
            _status = ValidateFloatingLicenseDatabase(ref message);
            if (_status != QlmActivationStatus.DbValid) return _status;

            int maxCurrentUsage = 0;
            // Only the boolean result decides the status; the usage count filled here is not used
            // for it.
            bool nodeIsActive = IsFloatingNodeIsActive(nodeName, false, ref maxCurrentUsage);
            if (!nodeIsActive)
            {
                _status = QlmActivationStatus.NotActivated;
                message = string.Format(Properties.Resources.Node___0___is_not_Activated, nodeName);
            }
            else
            {
                _status = QlmActivationStatus.AlreadyActivated;
                message = string.Format(Properties.Resources.Node___0___is_Activated, nodeName);
            }
            return _status;
        }

        public override int GetNumberOfRegisteredNodes()
        {
            string registeredNodes = GetRegisteredNodeNames();
            char[] separators = new char[] { ';' };
            // Names are separated by semicolons, and empty entries are dropped, so "a;;b;" counts
            // as 2 and an empty string counts as 0.
            string[] nodes = registeredNodes.Split(separators, StringSplitOptions.RemoveEmptyEntries);

            int count;
            if (nodes != null)
            {
                count = nodes.Length;
            }
            else
            {
                count = -1;
            }
            return count;
        }
        #endregion
    }
}
