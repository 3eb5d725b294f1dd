/*
 * Opens an XML-file license database, records this machine's activation values, and manages
 * floating licenses counted per node name. InitializeDb checks the file, reads any stored
 * activation and can write registration records. It stores the resolved path in dbPath, which
 * PrepareDatabaseCopy later reads. RegisterLicense and UnregisterLicense write or clear columns in
 * the row for _nodeName, then reload license information so the in-memory values follow the
 * database. ActivateFloatingLicense, ReleaseFloatingLicense and IsFloatingLicenseActivated each
 * check database state first and report the outcome through a message and a status or bool.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace QlmLicenseLib
{
    public partial class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        /// <summary>
        /// Returns false whenever any check or read fails. It throws internally and the catch block
        /// turns the exception into errrorMessage, so callers see no exception.
        /// </summary>
        public override bool InitializeDb(string dbPath, string dbPassword, bool registerDb, out bool licenseRegistered, out string errrorMessage)
        {
            bool ret = false;
            errrorMessage = string.Empty;
            licenseRegistered = false;
            try
            {
                // The resolved path goes into the field and the existence checks, while the
                // version check, the activation read and the registration records below still
                // receive the dbPath argument as given.
                string dbLocalPath = PathResolver.Resolve(dbPath);
                this.dbPath = dbLocalPath;
                // connectionKey is a file path in the same directory as the database, with a name
                // taken from the string table.
                connectionKey = Path.Combine(Path.GetDirectoryName(dbLocalPath), StringTable.Lookup(130147));
                if (!System.IO.File.Exists(dbLocalPath))
                    throw new Exception(string.Format(QlmResourcesFactory.GetResXStrings().QlmExceptions_FileDoesNotExist, dbLocalPath));

                var fileAttributes = File.GetAttributes(dbLocalPath);
                // Masking isolates the ReadOnly bit, so a file marked Archive|ReadOnly still
                // matches and is rejected.
                if ((fileAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    throw new Exception(string.Format(QlmResourcesFactory.GetResXStrings().QlmExceptions_FileisReadOnly, dbLocalPath));

                if (!VerifyLicenseDatabaseVersion(dbPath))
                    throw new Exception(string.Format(QlmResourcesFactory.GetResXStrings().QlmExceptions_FailedToConnectToLicenseDatabase, dbLocalPath));

                string userName, registrationCode, activationKey, computerKey, computerID, nodeName;
                int majorVersion, minorVersion;

                if (!GetActivationInformationFromDatabase(out userName, out registrationCode, out activationKey, out computerKey, out computerID, out majorVersion, out minorVersion, out nodeName))
                    throw new Exception(string.Format(QlmResourcesFactory.GetResXStrings().QlmExceptions_CouldNotRetriveinformationfromdatabase0using1, dbPath, this.ToString()));

                // A null or empty activation key means unregistered. In that case the instance
                // fields keep whatever values they already held.
                licenseRegistered = !string.IsNullOrEmpty(activationKey);
                if (licenseRegistered)
                {
                    this.computerKey = computerKey;
                    this.computerID = computerID;
                    this.majorVersion = majorVersion;
                    this.minorVersion = minorVersion;
                    this.activationKey = activationKey;
                    licenseValues.MajorVersion = this.majorVersion;
                    licenseValues.MinorVersion = this.minorVersion;
                }

                // With registerDb set, two records under _nodeName are written: one with the
                // product application path and one with the database path. Without it, nothing is
                // written and the call counts as successful.
                if (registerDb)
                {
                    List<LicenseRecord> lc = new List<LicenseRecord>(2);
                    lc.Add(LicenseRecord.Create("eDocument", "System", GetProductAppPath(dbPath)));
                    lc.Add(LicenseRecord.Create("eDocument", StringTable.Lookup(130290), dbPath));
                    ret = UpdateTableColumns(_nodeName, lc);
                }
                else
                    ret = true;

                // Activation detection settings are applied only when the registration update
                // succeeded or registration was skipped.
                if (ret)
                    SetActivationDetectionConfigurationInformation();
            }
            catch (Exception exception)
            {
                // ret is still false here, because every assignment to it comes after the last
                // throwing check.
                errrorMessage = exception.QlmLicenseMessage();
                LogMessage.LogError(1, 10, "EdDocment", exception.QlmLicenseMessage());
            }
            return ret;
        }

        /// <summary>
        /// Stores the three activation values along with the running product's major and minor
        /// version in the row for _nodeName.
        /// </summary>
        public override bool RegisterLicense(string activationKey, string computerKey, string computerID)
        {
            bool updateResult = true;

            List<NameValuePair> columns = new List<NameValuePair>(3);
            columns.Add(NameValuePair.Create("ActivationKey", activationKey));
            columns.Add(NameValuePair.Create("ComputerKey", computerKey));
            columns.Add(NameValuePair.Create("ComputerID", computerID));
            columns.Add(NameValuePair.Create("AppMajVer", ProductVersion.Major.ToString()));
            columns.Add(NameValuePair.Create("AppMinVer", ProductVersion.Minor.ToString()));
            // Because updateResult starts true, the &= makes the returned value equal to this
            // single update's result.
            updateResult &= UpdateTableColumns(_nodeName, StringTable.Lookup(130728), columns);

            // Runs whether or not the update succeeded, so the in-memory state reflects what the
            // database actually holds.
            ReloadLicenseInformation();
            return updateResult;
        }

        /// <summary>
        /// Blanks eight columns of the _nodeName row to empty strings, then reloads. The return
        /// value reflects only the update.
        /// </summary>
        public override bool UnregisterLicense()
        {
            bool updateResult = true;
            List<NameValuePair> columns = new List<NameValuePair>(3);

            columns.Add(NameValuePair.Create(StringTable.Lookup(126124), string.Empty));
            columns.Add(NameValuePair.Create(StringTable.Lookup(122249), string.Empty));
            columns.Add(NameValuePair.Create(StringTable.Lookup(122269), string.Empty));
            columns.Add(NameValuePair.Create(StringTable.Lookup(126474), string.Empty));
            columns.Add(NameValuePair.Create(StringTable.Lookup(122275), string.Empty));
            columns.Add(NameValuePair.Create(StringTable.Lookup(122957), string.Empty));
            columns.Add(NameValuePair.Create(StringTable.Lookup(128063), string.Empty));
            columns.Add(NameValuePair.Create(StringTable.Lookup(126159), string.Empty));
            updateResult &= UpdateTableColumns(_nodeName, StringTable.Lookup(122974), columns);

            ReloadLicenseInformation();
            return updateResult;
        }

        /// <summary>
        /// Writes a copy of the database next to it, then empties one selected XML node in the copy
        /// and saves it. Every failure is logged rather than thrown.
        /// </summary>
        private void PrepareDatabaseCopy()
        {
            string copyPath = dbPath + StringTable.Lookup(122053);
            if (File.Exists(copyPath))
            {
                try
                {
                    // If this delete fails, the File.Copy below throws because the target still
                    // exists, and the second catch logs that.
                    File.Delete(copyPath);
                }
                catch (Exception exception)
                {
                    LogMessage.LogError(1, 15, StringTable.Lookup(122740), exception.QlmLicenseMessage());
                }
            }

            try
            {
                File.Copy(dbPath, copyPath);
                XmlDocument document = LoadXmlDocument(copyPath);
                XmlNode node = document.SelectSingleNode(StringTable.Lookup(122702));
                // When the node is absent, the copy stays an unchanged duplicate. RemoveAll strips
                // both the node's children and its attributes.
                if (node != null)
                {
                    node.RemoveAll();
                    document.Save(copyPath);
                }
            }
            catch (Exception exception)
            {
                LogMessage.LogError(1, 20, StringTable.Lookup(122740), exception.QlmLicenseMessage());
            }
        }

        public override QlmActivationStatus ActivateFloatingLicense(string nodeName, out string message)
        {
            int maxnodes, maxLinkedTimeOut;

            message = string.Empty;
            // Any status other than DbValid is returned as is, along with the message from the
            // database check.
            QlmActivationStatus result = GetDatabaseStatus(out message);
            if (result == QlmActivationStatus.DbValid)
            {
                // InvalidLicense remains the result when floating-license verification fails.
                result = QlmActivationStatus.InvalidLicense;
                if (VerifyFloatingLicense(out maxnodes, out maxLinkedTimeOut, out message))
                {
                    NodeInfo nodeInfo;
                    int count;
                    if (GetNodeInformation(nodeName, true, out nodeInfo, out count))
                    {
                        result = QlmActivationStatus.AlreadyActivated;
                        message = string.Format(QlmResourcesFactory.GetResXStrings().QlmMessages_Node0IsAlreadyActivated, nodeName);

                        int lockedBy = 0;
                        string ownerName;
                        // For a node already activated, a locked record whose offline state checks
                        // out has offline mode switched off.
                        if (nodeInfo.IsLocked && CheckOfflineState(nodeInfo.Address, nodeInfo.Id, ref lockedBy, out ownerName))
                            SetOfflineMode(false, -1, out ownerName);
                    }
                    else
                    {
                        int removed = 0;
                        // Timed-out nodes are purged only when the count has reached the cap.
                        // Example: with maxnodes 5 and count 5, removing one node leaves 4, which
                        // is below 5, so the new node is added. If none are removed, the result is
                        // NoMoreLicenses.
                        if (count >= maxnodes)
                            removed = RemoveTimedOutNodes();

                        if ((count - removed) < maxnodes)
                        {
                            if (AddNewNodeLicense(nodeName))
                            {
                                message = string.Format(QlmResourcesFactory.GetResXStrings().QlmMessages_LicenseActivatedOnNode0, nodeName);
                                result = QlmActivationStatus.Activated;
                            }
                            else
                            {
                                result = QlmActivationStatus.FailedToActivate;
                            }
                        }
                        else
                        {
                            result = QlmActivationStatus.NoMoreLicenses;
                            // The message reports count as it stood before any timed-out nodes
                            // were removed.
                            message = string.Format(T.r("There_are_currently_0_active_licenses_You_are_not_authorized_to_use_this_application_Please_contact_your_system_administrator_to_release_an_unused_license"), count);
                        }
                    }
                }
            }
            return result;
        }

        public override bool ReleaseFloatingLicense(string nodeName, out string message)
        {
            bool result = false;

            message = string.Empty;
            try
            {
                // An unavailable database returns false straight away without touching the node
                // records.
                if (IsDatabaseUnavailable(out bool readOnly, out string details))
                {
                    message = T.r("Could_not_get_license_information");
                    return false;
                }

                if (ReleaseNodeLicense(nodeName))
                {
                    message = string.Format(QlmResourcesFactory.GetResXStrings().QlmMessages_LicenseReleasedOnNode0, nodeName);
                    result = true;
                }
                else
                    message = string.Format(T.r("License_not_present_in_database_for_node_0"), nodeName);
            }
            catch (Exception exception)
            {
                // On an exception the result stays false, and the exception text is appended to
                // the not-present message.
                message = string.Format(T.r("License_not_present_in_database_for_node_0"), nodeName) + exception.QlmLicenseMessage();
            }
            return result;
        }

        public override QlmActivationStatus IsFloatingLicenseActivated(string nodeName, out string message)
        {
            message = string.Empty;
            QlmActivationStatus result = GetDatabaseStatus(out message);

            if (result == QlmActivationStatus.DbValid)
            {
                int count;
                // This only looks up the node, with the flag set to false. Unlike activation, it
                // checks neither license validity nor capacity.
                if (GetNodeInformation(nodeName, false, out count))
                {
                    result = QlmActivationStatus.AlreadyActivated;
                    message = string.Format(QlmResourcesFactory.GetResXStrings().QlmMessages_Node0IsAlreadyActivated, nodeName);
                }
                else
                {
                    message = string.Format(T.r("Node_0_is_not_activated"), nodeName);
                    result = QlmActivationStatus.NotActivated;
                }
            }
            return result;
        }

        public override int GetNumberOfRegisteredNodes()
        {
            var data = GetDistinctRegisteredNodes();
            // Empty entries are dropped, so "A;B;;C;" counts as 3 nodes.
            var nodes = data.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            return nodes?.Length ?? -1;
        }
    }
}
