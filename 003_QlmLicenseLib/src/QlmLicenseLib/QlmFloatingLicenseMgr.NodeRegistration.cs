/*
 * Manages a floating license kept in a database file that several nodes share. It opens and checks
 * that file, stores or clears the license keys in it, and grants or withdraws per-node activations
 * against a licensed seat count. InitializeDb has to succeed first. It sets dbPath and the digest
 * path, and when a license is present it also loads the activation key, computer key, computer ID
 * and version fields that later calls depend on. RegisterLicense and UnregisterLicense write
 * key/value records under the schema-version key and then re-sign the store. Activation and status
 * queries proceed only when ValidateDb returns DbValid, while release checks the floating
 * signature first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace QlmLicenseLib
{
    /// <summary>
    /// Represents Floating License Manager.
    /// </summary>
    public partial class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        /// <summary>
        /// Returns true only when every check passes and either registerDb is false or
        /// AddDatabaseToDisk succeeds. Any exception is logged, copied into errrorMessage and
        /// yields false, and licenseRegistered keeps whatever value it had reached before the
        /// throw.
        /// </summary>
        public override bool InitializeDb(string dbPath, string dbPassword, bool registerDb, out bool licenseRegistered,
            out string errrorMessage)
        {
            // IsDbClean fills these locals by ref: text2, text3 and text4 become the activation
            // key, computer key and computer ID, and num and num2 the major and minor versions.
            string item = null;
            string text = null;
            string text2 = null;
            string text3 = null;
            string text4 = null;
            int num = 0;
            int num2 = 0;
            string text5 = null;
            bool result = false;
            errrorMessage=string.Empty;
            licenseRegistered=false;
            try
            {                
                // The full path is stored and used for the existence and read-only checks.
                // IsFileInList and the registration records receive dbPath exactly as the caller
                // passed it.
                string fullPath = Path.GetFullPath(dbPath);
                this.dbPath = fullPath;
                // The digest file lives in the same directory as the database, under a name taken
                // from the string table.
                dbDigest = Path.Combine(Path.GetDirectoryName(fullPath), ResourceStringLookup.GetString(11681));
                if (!File.Exists(fullPath))
                {
                    throw new ArgumentException(String.Format(Resources.Bratelor_QlmLicenseLib_Resources_LoginDatabaseNotFound,fullPath));
                }
                if ((File.GetAttributes(fullPath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    throw new ArgumentException(String.Format(Resources.Bratelor_QlmLicenseLib_Resources_ReadOnlyNotAllowed,fullPath));
                }
                if (!IsFileInList(dbPath))
                {
                    throw new ArgumentException(String.Format(Resources.Bratelor_QlmLicenseLib_Resources_DatabaseFileIsNotAssociated,fullPath));
                }
                // A database failing the ownership check is rejected, and the error message names
                // the application it should belong to.
                if (!IsDbClean(ref item,ref text,ref text2,ref text3,ref text4,ref num,ref num2,ref text5))
                {
                    throw new ArgumentException(String.Format(Resources.Bratelor_QlmLicenseLib_Resources_DatabaseOwnershipIsIncorrect, dbPath,ApplicationName));
                }
                // The license counts as registered when the stored activation key is non-blank.
                // Only then are the keys and versions copied into fields and pushed to
                // licenseValidator, so an unregistered database leaves earlier field values
                // untouched.
                licenseRegistered = !string.IsNullOrWhiteSpace(text2);
                if (licenseRegistered)
                {
                    activationKey = text2;
                    computerKey = text3;
                    computerID = text4;
                    majorVersion = num;
                    minorVersion = num2;
                    licenseValidator.MajorVersion = majorVersion;
                    licenseValidator.MinorVersion = minorVersion;
                }
                if (registerDb)
                {
                    // Registration records two Info-table lookups under this node's name: a key
                    // computed from the path, and the path itself.
                    List<LicenseLookup> records = new List<LicenseLookup>(2);
                    records.Add(new LicenseLookup(QlmLicenseHelper.Table_Info, QlmLicenseHelper.Field_Key, ComputeDbKey(dbPath)));
                    records.Add(new LicenseLookup(QlmLicenseHelper.Table_Info, QlmLicenseHelper.Field_FullPath, dbPath));
                    result = AddDatabaseToDisk(_nodeName,records);
                }
                else
                {
                    result = true;
                }
                if (result)
                {
                    // CleanupAfterDb runs only on success, so it is skipped when AddDatabaseToDisk
                    // fails.
                    CleanupAfterDb();
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.WriteEntry(1, 10, "Unable to initialize floating database.\r\nError='{0}'", QlmLicenseHelper.ErrorMessageFrom(ex));
                errrorMessage = QlmLicenseHelper.ErrorMessageFrom(ex);
            }
            return result;
        }

        /// <summary>
        /// Writes five records (the list capacity is only a starting size). The two version records
        /// come from LicenseValidator rather than from parameters, so they reflect what
        /// InitializeDb or other code last set. The return value reflects only the upsert, not
        /// AppendSignatureAndUpdate.
        /// </summary>
        public override bool RegisterLicense(string activationKey, string computerKey, string computerID)
        {
            bool flag = true;
            List<LicenseRecord> list = new List<LicenseRecord>(3);
            list.Add(new LicenseRecord(QlmLicenseHelper.Field_ActivationKey, activationKey));
            list.Add(new LicenseRecord(QlmLicenseHelper.Field_ComputerKey, computerKey));
            list.Add(new LicenseRecord(QlmLicenseHelper.Field_ComputerID, computerID));
            list.Add(new LicenseRecord(ResourceStringLookup.GetString(24451), LicenseValidator.MajorVersion.ToString()));
            list.Add(new LicenseRecord(ResourceStringLookup.GetString(22344), LicenseValidator.MinorVersion.ToString()));
            flag &= UpsertDbKeyValuePair(_nodeName,QlmLicenseHelper.Key_SchemaVersion,list);
            AppendSignatureAndUpdate();
            return flag;
        }

        /// <summary>
        /// Clears the license by overwriting eight records with empty strings under the same
        /// schema-version key instead of deleting them, then re-signs the store. As with
        /// registration, only the upsert result is returned.
        /// </summary>
        public override bool UnregisterLicense()
        {
            bool flag = true;
            List<LicenseRecord> list = new List<LicenseRecord>(3);
            list.Add(new LicenseRecord(ResourceStringLookup.GetString(19983), string.Empty));
            list.Add(new LicenseRecord(ResourceStringLookup.GetString(32626), string.Empty));
            list.Add(new LicenseRecord(ResourceStringLookup.GetString(19371), string.Empty));
            list.Add(new LicenseRecord(ResourceStringLookup.GetString(20071), string.Empty));
            list.Add(new LicenseRecord(ResourceStringLookup.GetString(32657), string.Empty));
            list.Add(new LicenseRecord(ResourceStringLookup.GetString(21537), string.Empty));
            list.Add(new LicenseRecord(ResourceStringLookup.GetString(32703), string.Empty));
            list.Add(new LicenseRecord(ResourceStringLookup.GetString(32761), string.Empty));
            flag &= UpsertDbKeyValuePair(_nodeName, QlmLicenseHelper.Key_SchemaVersion, list);
            AppendSignatureAndUpdate();
            return flag;
        }

        /// <summary>
        /// Builds a copy of the database whose trial-info node under the root is emptied. Any
        /// existing copy is deleted first because File.Copy without overwrite throws when the
        /// target exists. If that delete fails it is only logged, and the copy attempt then throws
        /// and is logged as well.
        /// </summary>
        private void RefreshDatabaseFile()
        {
            string item = dbPath + "SData.xml";
            if (File.Exists(item))
            {
                try
                {
                    File.Delete(item);
                }
                catch (Exception e)
                {
                    ErrorReporter.WriteEntry(1, 15, "Attempting to delete SData.xml failed.\r\nError={0}", QlmLicenseHelper.ErrorMessageFrom(e));
                }
            }
            try
            {
                File.Copy(dbPath, item);
                XmlDocument xmlDocument = LoadXmlDocumentIf(item);
                // RemoveAll strips the node's children and attributes. The copy is saved only when
                // the node exists; otherwise it stays an unmodified duplicate.
                XmlNode xmlNode = xmlDocument.SelectSingleNode(QlmLicenseHelper.Key_Root + "/" + QlmLicenseHelper.Key_SerializableTrialInfo);
                if (xmlNode != null)
                {
                    xmlNode.RemoveAll();
                    xmlDocument.Save(item);
                }
            }
            catch (Exception e2)
            {
                ErrorReporter.WriteEntry(1, 20, "Attempting to delete SData.xml failed.\r\nError={0}", QlmLicenseHelper.ErrorMessageFrom(e2));
            }
        }

        /// <summary>
        /// The do/while(false) block lets each outcome break out to a single return. The initial
        /// NoMoreLicenses value is always replaced by ValidateDb's result before any decision is
        /// made.
        /// </summary>
        public override QlmActivationStatus ActivateFloatingLicense(string nodeName, out string message)
        {
            var qlmActivationStatus = QlmActivationStatus.NoMoreLicenses;
            message=string.Empty;
            do
            {
                qlmActivationStatus = ValidateDb(out message);
                if (qlmActivationStatus != QlmActivationStatus.DbValid)
                {
                    break;
                }
                int num;
                int num2;
                // num receives the licensed seat count that the signature is checked against, and
                // it is used below as the activation limit.
                if (!DoesSignatureMatchVersions(out num, out num2, out message))
                {
                    qlmActivationStatus = QlmActivationStatus.InvalidLicense;
                    if (qlmActivationStatus != 0)
                    {
                        break;
                    }
                }
                NodeInfo nodeInfo;
                int activatedNodesCount;
                // GetNodeState returning true means this node already holds an activation, so no
                // seat is consumed a second time.
                bool flag = GetNodeState(nodeName, true, out nodeInfo, out activatedNodesCount);
                if (flag)
                {
                    qlmActivationStatus = QlmActivationStatus.AlreadyActivated;
                    message = String.Format(Resources.Bratelor_QlmLicenseLib_Resources_MachineAlreadyActivated, nodeName);
                    int errorCode = 0;
                    string errorText;
                    // Because of the short-circuit, SetOfflineState is called only for offline
                    // nodes. When it succeeds, offline mode is switched off with ApplyOfflineMode.
                    // The status stays AlreadyActivated in every case.
                    if (nodeInfo.IsOffline && SetOfflineState(nodeInfo.OfflineKey, nodeInfo.State, out errorCode, out errorText))
                    {
                        string applyMessage;
                        ApplyOfflineMode(false, -1, out applyMessage);
                    }
                    break;
                }
                // Consumed counts are fetched only once activations reach the limit. For example,
                // with 5 seats and 3 activations, num3 stays 0 and 3 - 0 < 5 admits the node. With
                // 5 activations and GetConsumed returning 1, 5 - 1 = 4 < 5 also admits it.
                int num3 = 0;
                if (activatedNodesCount >= num)
                {
                    num3 = SimpleCounterHelper.GetConsumed(this);
                }
                bool flag2 = activatedNodesCount - num3 < num;
                if (flag2)
                {
                    var flag3 = NodeInfo.AddNodeToDb(this,nodeName);
                    if (flag3)
                    {
                        message = String.Format(Resources.Bratelor_QlmLicenseLib_Resources_FloatingNodeActivated, nodeName);
                        qlmActivationStatus = QlmActivationStatus.Activated;
                        break;
                    }
                    // On FailedToActivate, message still holds whatever the earlier checks put in
                    // it.
                    qlmActivationStatus = QlmActivationStatus.FailedToActivate;
                    break;
                }
                // The refusal message reports the current activation count, not the seat limit.
                message = String.Format(Resources.Bratelor_QlmLicenseLib_Resources_NoMoreFloatingLicenses, activatedNodesCount);
                qlmActivationStatus = QlmActivationStatus.NoMoreLicenses;
                break;
            }
            while (false);
            return qlmActivationStatus;
        }

        /// <summary>
        /// A true result from GetFloatingSignatureMatch blocks the release with
        /// SimpleCounterHelper's error message. Only a false result lets RemoveNodeFromDb run.
        /// Exceptions return false, with the error text appended to the failure message.
        /// </summary>
        public override bool ReleaseFloatingLicense(string nodeName, out string message)
        {
            message=String.Empty;
            bool flag7=false;
            try
            {
                bool flag;
                string sqlExceptionMessage;
                bool flag2 = GetFloatingSignatureMatch(out flag, out sqlExceptionMessage);
                if (flag2)
                {
                    message = SimpleCounterHelper.GetFloatingLicenseReleaseErrorMessage();
                    return false;
                }
                flag2 = NodeInfo.RemoveNodeFromDb(this,nodeName);
                if (flag2)
                {
                    message = String.Format(Resources.Bratelor_QlmLicenseLib_Resources_FloatingNodeReleased, nodeName);
                    flag7 = true;
                }
                else
                {
                    message = String.Format(Resources.Bratelor_QlmLicenseLib_Resources_FailedToReleaseFloatingNode, nodeName);
                }
            }
            catch (Exception e)
            {
                message = String.Format(Resources.Bratelor_QlmLicenseLib_Resources_FailedToReleaseFloatingNode, nodeName)+QlmLicenseHelper.ErrorMessageFrom(e);
            }
            return flag7;
        }

        /// <summary>
        /// Unlike activation, this only validates the database and looks up the node. It checks
        /// neither signature versions nor seat counts and never changes node state.
        /// </summary>
        public override QlmActivationStatus IsFloatingLicenseActivated(string nodeName, out string message)
        {
            QlmActivationStatus result = QlmActivationStatus.NotActivated;
            message=String.Empty;
            result = ValidateDb(out message);
            if (result != QlmActivationStatus.DbValid)
            {
                return result;
            }
            int num;
            // autoRefresh is false here, while activation passes true to GetNodeState.
            bool flag = GetNodeLookup(nodeName, autoRefresh: false, out num);
            if (flag)
            {
                result = QlmActivationStatus.AlreadyActivated;
                message = String.Format(Resources.Bratelor_QlmLicenseLib_Resources_MachineAlreadyActivated, nodeName);
            }
            else
            {
                result = QlmActivationStatus.NotActivated;
                message = String.Format(Resources.Bratelor_QlmLicenseLib_Resources_MachineIsNotActivated, nodeName);
            }
            return result;
        }

        /// <summary>
        /// Counts semicolon-separated node names and drops empty entries, so "a;;b;" gives 2 and an
        /// empty string gives 0.
        /// </summary>
        public override int GetNumberOfRegisteredNodes()
        {
            string registeredNodes = GetRegisteredNodes();
            char[] separators = new char[] { ';' };
            string[] nodes = registeredNodes.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            if (nodes != null)
            {
                return nodes.Length;
            }
            return -1;
        }
    }
}
