/*
 * Keeps an in-memory list of user groups, stored as affiliate rows, and moves it between three
 * stores: the Affiliates database table through a typed table adapter, XML text or files holding
 * Affiliate elements, and a DataSet serialized as XML. The XML loader clears mUserGroups before
 * filling it, while the DataSet and database loaders append to it. Callers then edit the list
 * through AddAffiliate and DeleteAffiliate, or through the Deleted, Editable and AffiliateNewID
 * flags. TransferAffiliatesToDb writes the list back, inserting, deleting or updating each row and
 * adding an audit-trail record for each successful change. Every database method builds its own
 * adapter and points it at the context's connection string when one is set. Most load, save and
 * logging paths log their errors through LogEvent or IsApp.WriteException instead of throwing, and
 * LogEvent filters events by the static loggingLevel mask that the constructor overwrites.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text;

using IsUtils;

using System.IO;

using System.Data;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Buffers.Text;
using QlmLicenseLib;

namespace QlmServerUtils
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using QlmApp;
    using QlmServerHelper;
    using CalneLio.AffiliatesDsTableAdapters;
    using CalneLio.EventLogDsTableAdapters;
    using QlmUtils;

    // https://learn.microsoft.com/en-us/dotnet/fundamentals/code-analysis/quality-rules/sa1649?tabs=RCS1036
    #pragma warning disable SA1649 // File name should match first class in file
    #pragma warning disable SA1402 // File may only contain a single type
    public partial class QlmUserGroupMgr
    #pragma warning restore SA1402 // File may only contain a single type
    {
        #region Fields
        /// <summary>
        /// Supplies the connection string for every adapter built here and is passed into each
        /// QlmUserGroup. It may be null, in which case adapters keep their default connection
        /// string.
        /// </summary>
        private QlmContext qlmContext;
        /// <summary>
        /// The working set that every loader fills and every save, search and transfer method
        /// reads. UserGroups hands out this same list, so changes made through it change the
        /// manager.
        /// </summary>
        private List<QlmUserGroup> mUserGroups = new();
        /// <summary>
        /// Stays DateTime.MinValue until a load succeeds. The loaders set it to DateTime.UtcNow,
        /// and the public setter lets callers overwrite it.
        /// </summary>
        private DateTime mLastUpdate = DateTime.MinValue;
        #endregion

        /// <summary>
        /// Bit mask shared by all instances and by the static LogEvent overload. An event is
        /// written only when every bit of its EventType value is also set here. The constructor
        /// replaces this value with the context's level, so the most recently constructed manager
        /// with a non-null context decides the filtering for all of them.
        /// </summary>
        public static int loggingLevel = (int)QlmApp.EventLogLevel.Error;

        /// <summary>
        /// Appends one line in the form name: old -&gt; new to the buffer's builder and sets
        /// HasChanges, without comparing the two values itself. For example, MaxTotalKeys with old
        /// 5 and new 10 adds the line MaxTotalKeys: 5 -&gt; 10. The buffer is passed by ref because
        /// it is a struct, and a copy would lose the HasChanges flag. Builder must be non-null, or
        /// AppendLine throws after HasChanges is already true.
        /// </summary>
        private static void UpdateIfDifferent(string propertyName, object newValue, object oldValue, ref ChangeBuffer result)
        {
            var changes = result.Builder;
            result.HasChanges = true;
            changes.AppendLine($"{propertyName}: {oldValue} -> {newValue}");
        }

        /// <summary>
        /// Auto layout lets the runtime order the two fields freely. A struct with auto layout
        /// cannot be marshalled to native code.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct ChangeBuffer
        {
            /// <summary>
            /// Collects the change lines. A default ChangeBuffer leaves this null, so it has to be
            /// assigned before UpdateIfDifferent is called.
            /// </summary>
            public StringBuilder Builder;
            /// <summary>
            /// Becomes true on the first UpdateIfDifferent call, and nothing in this class sets it
            /// back to false.
            /// </summary>
            public bool HasChanges;
        }

        #region Properties
        /// <summary>
        /// Returns the live backing list, not a copy. Adding or removing through it is the same as
        /// calling AddAffiliate or DeleteAffiliate, and the list still includes entries marked
        /// Deleted.
        /// </summary>
        public List<QlmUserGroup> UserGroups
        {
            get { return this.mUserGroups; }
        }

        /// <summary>
        /// Builds a new filtered list on each read. Changes to the returned list do not reach
        /// mUserGroups, but the QlmUserGroup objects inside it are shared with the manager.
        /// </summary>
        public List<QlmUserGroup> EditableUserGroups
        {
            get
            {
                List<QlmUserGroup> editableUserGroups = new List<QlmUserGroup>();
                foreach (QlmUserGroup affiliate in this.mUserGroups)
                {
                    // A group qualifies only when Editable is true, Deleted is false and its ID is
                    // not [Default]. The comparison ignores case, so [default] and [DEFAULT] are
                    // left out as well.
                    if (affiliate.Editable && !affiliate.Deleted && string.Compare(affiliate.AffiliateID, "[Default]", true) != 0)
                        editableUserGroups.Add(affiliate);
                }

                // Empty, never null, when no group qualifies.
                return editableUserGroups;
            }
        }

        /// <summary>
        /// Plain accessor over mLastUpdate. The values written by the loaders are UTC.
        /// </summary>
        public DateTime LastUpdate
        {
            get { return mLastUpdate; }
            set { mLastUpdate = value; }
        }
        #endregion

        /// <summary>
        /// Only a non-null context changes the static logging level. With null, loggingLevel keeps
        /// its current value, which starts as the Error level, and every adapter keeps its default
        /// connection string.
        /// </summary>
        public QlmUserGroupMgr(QlmContext qlmContext)
        {
            this.qlmContext = qlmContext;
            if (qlmContext != null)
            {
                loggingLevel = qlmContext.LoggingLevel;
            }
        }

        #region Database Methods
        /// <summary>
        /// Reads every affiliate row and copies the rows into a new, standalone DataSet. When the
        /// table is empty, it logs a NoData error event and returns null, so callers must test for
        /// null before using the result.
        /// </summary>
        public DataSet DbGetAllAfilliates()
        {
            DataSet resultDataSet;
            DataRow[] dataRow;

            // Each database method builds a fresh adapter and overrides its connection string only
            // when a context with a non-empty ConnectionString exists. The same guard repeats in
            // every method below.
            AffiliatesTableAdapter affiliatesTableAdapter = new AffiliatesTableAdapter();
            if (this.qlmContext != null)
            {
                if (!string.IsNullOrEmpty(this.qlmContext.ConnectionString))
                {
                    affiliatesTableAdapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
                }
            }


            CalneLio.AffiliatesDs.AffiliatesDataTable affiliatesDataTable = affiliatesTableAdapter.GetAllAffiliates();

            if (affiliatesDataTable.Rows.Count > 0)
            {
                affiliatesDataTable.CreateDataReader();
                resultDataSet = new DataSet();
                // Merge with a DataRow array creates a matching table in the empty DataSet and
                // copies the rows into it, so the result no longer depends on the adapter's typed
                // table. The array is filled in table order, with x running from 0 to Rows.Count -
                // 1.
                dataRow = new DataRow[affiliatesDataTable.Rows.Count];
                int x = 0;
                foreach (DataRow dr in affiliatesDataTable.Rows)
                {
                    dataRow[x] = dr;
                    x++;
                }
                resultDataSet.Merge(dataRow);

                return resultDataSet;
            }

            this.LogEvent("DbGetAllAfilliates", (int)QlmApp.CspEvents.NoData, QlmApp.EventType.Error, "DbGetAllAfilliates", "", QlmServerUtilsResources.Error_NoData);
            return null;
        }

        /// <summary>
        /// Runs the adapter's InitializeNumKeysIssued query and returns true only when the query
        /// returns a positive number. A return of zero or less gives false. Any exception from the
        /// adapter reaches the caller.
        /// </summary>
        public bool ResetNumKeysIssues()
        {
            bool result = false;
            AffiliatesTableAdapter affiliatesTableAdapter = new AffiliatesTableAdapter();
            if (this.qlmContext != null)
            {
                if (!string.IsNullOrEmpty(this.qlmContext.ConnectionString))
                {
                    affiliatesTableAdapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
                }
            }

            int iRetval = affiliatesTableAdapter.InitializeNumKeysIssued();

            if (iRetval > 0)
            {
                result = true;
            }

            return result;
        }


        /// <summary>
        /// Returns the AffiliateID of the first row linked to customerID. It returns an empty
        /// string when customerID is negative, when the query returns null or when no rows match. A
        /// negative ID never reaches the database. When several rows share the customer, only the
        /// first in table order is used.
        /// </summary>
        public string DbFindAffiliate(int customerID)
        {
            string retVal = string.Empty; ;
            AffiliatesTableAdapter affiliatesTableAdapter = new AffiliatesTableAdapter();
            if (this.qlmContext != null)
            {
                if (!string.IsNullOrEmpty(this.qlmContext.ConnectionString))
                {
                    affiliatesTableAdapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
                }
            }

            if (customerID >= 0)
            {
                CalneLio.AffiliatesDs.AffiliatesDataTable affiliatesDataTable = affiliatesTableAdapter.GetAffiliateByCustomerID(customerID);
                if (affiliatesDataTable != null)
                {
                    if (affiliatesDataTable.Rows.Count > 0)
                    {
                        var firstRow = (CalneLio.AffiliatesDs.AffiliatesRow)affiliatesDataTable.Rows[0];
                        return firstRow.AffiliateID;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Removes every row through the adapter's DeleteAllAffiliates query. mUserGroups is left
        /// as it is, so the in-memory list and the table differ until the next load or transfer.
        /// Exceptions are not caught.
        /// </summary>
        public void DbDeleteAllAffiliates()
        {
            AffiliatesTableAdapter affiliatesTableAdapter = new AffiliatesTableAdapter();
            if (this.qlmContext != null)
            {
                if (!string.IsNullOrEmpty(this.qlmContext.ConnectionString))
                {
                    affiliatesTableAdapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
                }
            }

            affiliatesTableAdapter.DeleteAllAffiliates();
        }

        /// <summary>
        /// Returns one more than the value from GetLastAffiliateID, read through its string form,
        /// so a result of 41 gives 42. An empty string gives 0. Text that Convert.ToInt32 cannot
        /// parse throws FormatException to the caller.
        /// </summary>
        public int DbGetNextAffiliateID()
        {
            AffiliatesTableAdapter affiliatesTableAdapter = new AffiliatesTableAdapter();
            if (this.qlmContext != null)
            {
                if (!string.IsNullOrEmpty(this.qlmContext.ConnectionString))
                {
                    affiliatesTableAdapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
                }
            }

            string affiliateID = affiliatesTableAdapter.GetLastAffiliateID().ToString();
            if (affiliateID.Length > 0)
                return (Convert.ToInt32(affiliateID) + 1);

            return 0;
        }

        /// <summary>
        /// Inserts one group and returns the adapter's result. TransferAffiliatesToDb treats a
        /// return of exactly 1 as success before it writes its audit record. The trimmed
        /// AffiliateID fills both the first and second parameters, so the stored name is the same
        /// as the ID.
        /// </summary>
        public int DbAddUserGroup(QlmUserGroup affiliate)
        {
            AffiliatesTableAdapter affiliatesTableAdapter = new AffiliatesTableAdapter();
            if (this.qlmContext != null)
            {
                if (!string.IsNullOrEmpty(this.qlmContext.ConnectionString))
                {
                    affiliatesTableAdapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
                }
            }

            // Arguments are positional and must match the adapter's parameter order. In this call
            // CanRevokeKeys follows CanDeleteKeys. UpdateAffiliate and UpdateAffiliateDefinition
            // take it after CanSetGenericLicense, so an argument list cannot be copied from one
            // call to another without reordering.
            return affiliatesTableAdapter.AddAffiliate(affiliate.AffiliateID.Trim(), affiliate.AffiliateID.Trim(),
                                                        affiliate.MaxEvalKeysPerComputerID, affiliate.MaxPermKeysPerComputerID, affiliate.MaxTotalKeys,
                                                        affiliate.NumKeysIssued, affiliate.Products, affiliate.CanCreateKeys, affiliate.CanActivateKeys,
                                                        affiliate.CanReleaseKeys, affiliate.CanDeleteKeys, affiliate.CanRevokeKeys, affiliate.CanRenewSubscription,
                                                        affiliate.CanCreateCustomers, affiliate.CanDeleteCustomers, affiliate.CanExportKeys,
                                                        affiliate.MaxReactivationsPerKey, affiliate.CanSetExpiryDuration, affiliate.DefaultExpiryDuration,
                                                        affiliate.CanSetExpiryDate, affiliate.CanSetMaintenancePlan, affiliate.DefaultMaintenancePlanDuration,
                                                        affiliate.CanSetGenericLicense, affiliate.CanSeeAllData, affiliate.CanEditLicense,
                                                        affiliate.MaintenancePlanEnabledByDefault, affiliate.CanSendMail, affiliate.Searches, affiliate.EmailTemplates,
                                                        affiliate.MaxPermKeys, affiliate.MaxTrialKeys, affiliate.MinTrialDuration, affiliate.MaxTrialDuration,
                                                        affiliate.MaxActivationsInKey, affiliate.MaxKeysPerCustomer, affiliate.CanSetFloatingSeats,
                                                        affiliate.CanSetFeatures, affiliate.CanSetProductProperties, affiliate.MaxExpiryDate,
                                                        affiliate.MaxSubscriptionKeys, affiliate.CustomerID, affiliate.CanViewAnalytics, affiliate.CanSeeAllOrganizations, affiliate.CanLoginToMobileApp, affiliate.CanAccessLicenseServerEncryptionKeys
                                                        );

        }

        /// <summary>
        /// Writes every field of the group, NumKeysIssued included, to its existing row. Errors are
        /// not thrown: the exception message is logged through LogEvent as an error event, and the
        /// caller gets no signal that the update failed.
        /// </summary>
        public void DbUpdateUserGroup(QlmUserGroup affiliate)
        {
            try
            {
                AffiliatesTableAdapter affiliatesTableAdapter = new AffiliatesTableAdapter();
                if (this.qlmContext != null)
                {
                    if (!string.IsNullOrEmpty(this.qlmContext.ConnectionString))
                    {
                        affiliatesTableAdapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
                    }
                }

                // The first two arguments are the trimmed ID, passed as both the new ID and the
                // name. The last argument is AffiliateID as it stands, without Trim.
                affiliatesTableAdapter.UpdateAffiliate(affiliate.AffiliateID.Trim(), affiliate.AffiliateID.Trim(),
                                                        affiliate.MaxEvalKeysPerComputerID, affiliate.MaxPermKeysPerComputerID, affiliate.MaxTotalKeys,
                                                        affiliate.NumKeysIssued, affiliate.Products, affiliate.CanCreateKeys, affiliate.CanActivateKeys,
                                                        affiliate.CanReleaseKeys, affiliate.CanDeleteKeys, affiliate.CanRenewSubscription,
                                                        affiliate.CanCreateCustomers, affiliate.CanDeleteCustomers, affiliate.CanExportKeys,
                                                        affiliate.MaxReactivationsPerKey, affiliate.CanSetExpiryDuration, affiliate.DefaultExpiryDuration,
                                                        affiliate.CanSetExpiryDate, affiliate.CanSetMaintenancePlan, affiliate.DefaultMaintenancePlanDuration,
                                                        affiliate.CanSetGenericLicense, affiliate.CanRevokeKeys, affiliate.CanSeeAllData, affiliate.CanEditLicense,
                                                        affiliate.MaintenancePlanEnabledByDefault, affiliate.CanSendMail, affiliate.Searches, affiliate.EmailTemplates,
                                                        affiliate.MaxPermKeys, affiliate.MaxTrialKeys, affiliate.MinTrialDuration, affiliate.MaxTrialDuration,
                                                        affiliate.MaxActivationsInKey, affiliate.MaxKeysPerCustomer, affiliate.CanSetFloatingSeats,
                                                        affiliate.CanSetFeatures, affiliate.CanSetProductProperties, affiliate.MaxExpiryDate,
                                                        affiliate.MaxSubscriptionKeys, affiliate.CustomerID, affiliate.CanViewAnalytics,
                                                        affiliate.CanSeeAllOrganizations, affiliate.CanLoginToMobileApp, affiliate.CanAccessLicenseServerEncryptionKeys,
                                                        affiliate.AffiliateID
                                                        );
            }
            catch (Exception ex)
            {
                // This goes through the instance LogEvent, so the message is dropped unless the
                // Error bits are set in loggingLevel.
                this.LogEvent("DbUpdateUserGroup", (int)QlmApp.CspEvents.UpdateProductVersionError, QlmApp.EventType.Error, "DbUpdateUserGroup", "", ex.Message);
            }
        }

        /// <summary>
        /// Pushes each group in mUserGroups to the table. A group with no row is inserted, and a
        /// group marked Deleted has its row removed. Any other group has its row rewritten, but
        /// only when AreDifferent returns true. Each successful step writes an audit-trail record.
        /// The Deleted flag is checked only when a row already exists, so a group missing from the
        /// table is inserted whatever its flag. Adapter exceptions are not caught here; one stops
        /// the loop, and the groups already processed stay written.
        /// </summary>
        public void TransferAffiliatesToDb(QlmAuditTrailMgr auditTrailMgr)
        {
            foreach (QlmUserGroup affiliate in mUserGroups)
            {
                // A new adapter is built for every group in the loop, each with the same
                // connection-string guard.
                AffiliatesTableAdapter affiliatesTableAdapter = new AffiliatesTableAdapter();
                if (this.qlmContext != null)
                {
                    if (!string.IsNullOrEmpty(this.qlmContext.ConnectionString))
                    {
                        affiliatesTableAdapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
                    }
                }

                CalneLio.AffiliatesDs.AffiliatesRow affiliateDataRow = null;
                // Looks the row up by AffiliateID as it stands. Only the first row returned is
                // compared, and a null or empty result counts as not found.
                CalneLio.AffiliatesDs.AffiliatesDataTable affiliateDataTable = affiliatesTableAdapter.GetDataByAffiliateID(affiliate.AffiliateID);
                if (affiliateDataTable != null)
                {
                    if (affiliateDataTable.Rows.Count > 0)
                    {
                        affiliateDataRow = (CalneLio.AffiliatesDs.AffiliatesRow)affiliateDataTable.Rows[0];
                    }
                }

                if (affiliateDataRow == null)
                {
                    // Only an insert count of exactly 1 is audited. Any other result leaves no
                    // audit record but does not stop the loop.
                    if (DbAddUserGroup(affiliate) == 1)
                    {
                        this.AddAuditTrailRecord(auditTrailMgr, this.qlmContext, "Add new affiliate: " + affiliate.AffiliateID, QlmAuditTrailMgr.EAuditTrailIdentifier.AUDIT_USERGROUP_ADD);
                    }
                }
                else
                {
                    // On supprime les objets qui ont été supprimés
                    if (affiliate.Deleted == true)
                    {
                        // Deletes by AffiliateID and audits only when the adapter returns exactly
                        // 1. The group itself stays in mUserGroups.
                        if (affiliatesTableAdapter.DeleteAffiliate(affiliate.AffiliateID) == 1)
                        {
                            this.AddAuditTrailRecord(auditTrailMgr, this.qlmContext, "Delete affiliate: " + affiliate.AffiliateID, QlmAuditTrailMgr.EAuditTrailIdentifier.AUDIT_USERGROUP_DELETE);
                        }
                    }
                    else
                    {
                        // Vérifier que l'objet a bien été modifié avant de faire une mise à jour
                        var affiliateName = string.Empty;

                        //Si AffiliateNewID est renseigné, c'est une modification, sinon on ne renomme pas
                        if (string.IsNullOrEmpty(affiliate.AffiliateNewID))
                            affiliateName = affiliate.AffiliateID.Trim();
                        else
                            affiliateName = affiliate.AffiliateNewID.Trim();

                        // affiliateName above is the trimmed AffiliateNewID when one is set, and
                        // the trimmed AffiliateID otherwise. For example, ID Sales with new ID
                        // Resellers gives Resellers. The long DefaultMaintenancePlanDuration is
                        // narrowed to int for the adapter, so 30 stays 30, but a value outside the
                        // int range would wrap in the default unchecked context.
                        var defaultMaintenancePlanDuration = (int)affiliate.DefaultMaintenancePlanDuration;
                        var auditChangesDescription = new StringBuilder();

                        // Compares the group with the stored row and receives
                        // auditChangesDescription. Whatever text the builder holds afterwards
                        // becomes the audit message below. A false result skips both the update
                        // and the audit record.
                        var isModified = AreDifferent(affiliate, affiliateDataRow, auditChangesDescription);

                        if (isModified)
                        {
                            // Renames and redefines the row in one call: affiliateName fills the
                            // first two parameters, and the trimmed old AffiliateID is the last.
                            // With ID Sales and new ID Resellers, the row found by Sales is
                            // written with Resellers. NumKeysIssued is not among the arguments, so
                            // this path leaves the issued count in the table unchanged. The
                            // adapter's return value is not checked before the audit record is
                            // written.
                            affiliatesTableAdapter.UpdateAffiliateDefinition(affiliateName, affiliateName,
                                                        affiliate.MaxEvalKeysPerComputerID, affiliate.MaxPermKeysPerComputerID, affiliate.MaxTotalKeys, affiliate.Products, affiliate.CanCreateKeys,
                                                        affiliate.CanActivateKeys, affiliate.CanReleaseKeys, affiliate.CanDeleteKeys, affiliate.CanRenewSubscription,
                                                        affiliate.CanCreateCustomers, affiliate.CanDeleteCustomers, affiliate.CanExportKeys,
                                                        affiliate.MaxReactivationsPerKey, affiliate.CanSetExpiryDuration, affiliate.DefaultExpiryDuration, affiliate.CanSetExpiryDate,
                                                        affiliate.CanSetMaintenancePlan, defaultMaintenancePlanDuration, affiliate.CanSetGenericLicense, affiliate.CanRevokeKeys,
                                                        affiliate.CanSeeAllData, affiliate.CanEditLicense,
                                                        affiliate.MaintenancePlanEnabledByDefault, affiliate.CanSendMail, affiliate.Searches, affiliate.EmailTemplates,
                                                        affiliate.MaxPermKeys, affiliate.MaxTrialKeys, affiliate.MinTrialDuration, affiliate.MaxTrialDuration,
                                                        affiliate.MaxActivationsInKey, affiliate.MaxKeysPerCustomer, affiliate.CanSetFloatingSeats,
                                                        affiliate.CanSetFeatures, affiliate.CanSetProductProperties, affiliate.MaxExpiryDate,
                                                        affiliate.MaxSubscriptionKeys, affiliate.CustomerID, affiliate.CanViewAnalytics,
                                                        affiliate.CanSeeAllOrganizations, affiliate.CanLoginToMobileApp, affiliate.CanAccessLicenseServerEncryptionKeys,
                                                        affiliate.AffiliateID.Trim());

                            // Records the accumulated description text under the modify
                            // identifier.
                            this.AddAuditTrailRecord(auditTrailMgr, this.qlmContext, auditChangesDescription.ToString(), QlmAuditTrailMgr.EAuditTrailIdentifier.AUDIT_USERGROUP_MODIFY);
                        }
                    }
                }
            }
        }
        #endregion

        #region Affiliate Management
        /// <summary>
        /// Delegates to FindAffiliate, so the test trims the given ID and ignores case. It checks
        /// mUserGroups, whichever source filled it. A null affiliateID throws from Trim inside
        /// FindAffiliate.
        /// </summary>
        public bool AffiliateIDExistsInXml(string affiliateID)
        {
            if (this.mUserGroups != null)
            {
                return FindAffiliate(affiliateID) != null;
            }

            return false;
        }

        /// <summary>
        /// Tries ord = 1, 2, 3 and so on in the resource format Res_DefaultAffiliateName and
        /// returns the first name that no group already uses. For example, if the names for 1 and 2
        /// are taken, the name for 3 is returned. The new name is not added to the list, so two
        /// calls in a row without adding a group return the same name.
        /// </summary>
        public string GenerateAffiliateID()
        {
            int ord = 1;
            string name = string.Empty;

            do
            {
                name = string.Format(QlmServerUtilsResources.Res_DefaultAffiliateName, ord);
                ord++;
            } while (AffiliateIDExistsInXml(name) == true);

            return name;
        }

        /// <summary>
        /// Appends with no duplicate check. Call AffiliateIDExistsInXml first when IDs must stay
        /// unique.
        /// </summary>
        public void AddAffiliate(QlmUserGroup affiliate)
        {
            this.mUserGroups.Add(affiliate);
        }

        /// <summary>
        /// Removes the first entry equal to the given object under List.Remove's default equality.
        /// Only the list changes: TransferAffiliatesToDb no longer visits a removed group, so its
        /// row stays in the table. Setting Deleted instead lets the transfer delete the row.
        /// </summary>
        public void DeleteAffiliate(QlmUserGroup affiliate)
        {
            this.mUserGroups.Remove(affiliate);
        }
        #endregion

        #region Loading/Saving methods
        /// <summary>
        /// Parses XML text and hands the document to LoadFromXmlDocument. An empty string returns
        /// false without logging. A null string throws inside the try and is logged, and the method
        /// returns false, as it also does after any parse error.
        /// </summary>
        public bool LoadFromXmlContent(string xmlContent)
        {
            bool success = false;

            try
            {
                if (xmlContent.Length == 0)
                    return false;

                XmlDocument doc = new();
                // With no resolver, external references such as DTDs or external entities are not
                // fetched while parsing. LoadFromXml below uses the same setting.
                doc.XmlResolver = null;
                doc.LoadXml(xmlContent);

                success = LoadFromXmlDocument(doc);
            }
            catch (Exception exc)
            {
                IsApp.WriteException(exc, "LoadFromXmlContent", QlmServerUtilsResources.Error_LoadUserGroupsXml);
            }

            return success;
        }

        /// <summary>
        /// A missing file returns false without logging and leaves mUserGroups untouched. Read and
        /// parse errors are logged and also return false.
        /// </summary>
        public bool LoadFromXml(string filename)
        {
            bool success = false;

            try
            {
                if (File.Exists(filename) == false)
                    return false;

                XmlDocument doc = new();
                doc.XmlResolver = null;
                doc.Load(filename);

                success = LoadFromXmlDocument(doc);
            }
            catch (Exception exc)
            {
                IsApp.WriteException(exc, "LoadFromXml", QlmServerUtilsResources.Error_LoadUserGroupsXml);
            }

            return success;
        }

        /// <summary>
        /// Adds one group per table row to whatever mUserGroups already holds, unlike
        /// LoadFromXmlDocument, which clears the list first. Returns true only when at least one
        /// row was read. An empty table logs a NoData error and returns false.
        /// </summary>
        public bool LoadFromDb()
        {
            bool success = false;

            try
            {
                AffiliatesTableAdapter AffiliatesTableAdapter = new AffiliatesTableAdapter();
                if (this.qlmContext != null)
                {
                    if (!string.IsNullOrEmpty(this.qlmContext.ConnectionString))
                    {
                        AffiliatesTableAdapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
                    }
                }

                CalneLio.AffiliatesDs.AffiliatesDataTable AffiliatessDataTable = AffiliatesTableAdapter.GetAllAffiliates();

                if (AffiliatessDataTable.Rows.Count > 0)
                {
                    DataRow[] affiliatesDataRows = new DataRow[AffiliatessDataTable.Rows.Count];

                    AffiliatessDataTable.CreateDataReader();
                    // Load logs the problem and returns null when a row cannot be read. Such a row
                    // is skipped, the loop goes on, and success is still true.
                    foreach (DataRow dr in AffiliatessDataTable.Rows)
                    {
                        this.Load(dr);
                    }

                    // LastUpdate is stamped only on this branch, so an empty table keeps the
                    // previous value.
                    this.LastUpdate = DateTime.UtcNow;
                    success = true;
                }
                else
                {
                    this.LogEvent("LoadFromDb", (int)QlmApp.CspEvents.NoData, QlmApp.EventType.Error, "LoadFromDb", "", QlmServerUtilsResources.Error_NoData);
                }
            }
            catch (Exception exc)
            {
                // Any adapter or connection error ends the load here. Groups added before the
                // failure stay in the list.
                IsApp.WriteException(exc, string.Format("LoadFromDb"), "LoadFromDb", "LoadFromDb");
            }

            return success;
        }

        /// <summary>
        /// Takes a DataSet serialized as XML, loads it through QlmXmlUtils.LoadDataSetFromXml and
        /// appends a group for each row of its first table only. Like LoadFromDb, it does not clear
        /// the list.
        /// </summary>
        public bool LoadFromDataSet(string dataset)
        {
            bool success = false;
            try
            {
                DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataset);
                if ((ds != null) && (ds.Tables.Count > 0))
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        this.Load(dr);
                    }
                }

                // Success and LastUpdate are set even when the DataSet is null or has no tables,
                // so true means only that no exception occurred.
                success = true;
                this.LastUpdate = DateTime.UtcNow;
            }
            catch (Exception exc)
            {
                // The whole dataset text is included in the logged message.
                IsApp.WriteException(exc, string.Format("LoadFromDataSet\n{0}", dataset), "LoadFromDataSet", QlmServerUtilsResources.Error_LoadContractsDatasetXml);
            }

            return success;
        }


        /// <summary>
        /// Builds one QlmUserGroup from a row and appends it to mUserGroups. Each column goes
        /// through a Get helper, so a missing or null column gives an empty string, -1, false or
        /// DateTime.MinValue rather than an error. Editable is always true, and Deleted keeps the
        /// constructor's value, because neither is read from the row. Returns the new group, or
        /// null after logging when construction throws; in that case nothing is added.
        /// </summary>
        private QlmUserGroup Load(DataRow dr)
        {
            QlmUserGroup userGroup = null;

            #region Read values from file
            try
            {
                // Trimming here removes any stored padding from the in-memory ID.
                string affiliateID = this.GetStringValue(dr, "AffiliateID").Trim();

                // The new ID starts equal to the ID, so both ID arguments of the constructor
                // receive the same trimmed value.
                string affiliateNewID = affiliateID;
                bool editable = true;

                // Maximum-level
                long maxTotalKeys = GetIntValue(dr, "MaxTotalKeys");
                // GetIntValue returns int, which is widened to long here. Because it unboxes to
                // int, a stored 5 typed as Int32 gives 5. The same 5 typed as Int64, or as any
                // type other than Int32, gives -1.
                long maxEvalKeysPerComputerID = GetIntValue(dr, "MaxEvalKeysPerComputerID");
                long maxPermKeysPerComputerID = GetIntValue(dr, "MaxPermKeysPerComputerID");

                // Maximum number of keys or other counts
                long numKeysIssued = GetIntValue(dr, "NumKeysIssued");
                // Issued counts read from a row default to -1 when the column is missing.
                // LoadFromXmlDocument defaults the same counts to 0.
                long numPermKeysIssued = GetIntValue(dr, "NumPermKeysIssued");

                // Criteria for keys
                string products = this.GetStringValue(dr, "Products");

                bool canCreateKeys = GetBoolValue(dr, "CanCreateKeys");
                bool canActivateKeys = GetBoolValue(dr, "CanActivateKeys");
                bool canReleaseKeys = GetBoolValue(dr, "CanReleaseKeys");
                bool canDeleteKeys = GetBoolValue(dr, "CanDeleteKeys");
                bool canRenewSubscription = GetBoolValue(dr, "CanRenewSubscription");
                bool canRevokeKeys = GetBoolValue(dr, "CanRevokeKeys");

                bool canCreateCustomers = GetBoolValue(dr, "CanCreateCustomers");
                bool canDeleteCustomers = GetBoolValue(dr, "CanDeleteCustomers");
                bool canExportKeys = GetBoolValue(dr, "CanExportKeys");
                long maxReactivationsPerKey = GetIntValue(dr, "MaxReactivationsPerKey");
                bool canSetExpiryDuration = GetBoolValue(dr, "CanSetExpiryDuration");
                long defaultExpiryDuration = GetIntValue(dr, "DefaultExpiryDuration");
                bool canSetExpiryDate = GetBoolValue(dr, "CanSetExpiryDate");
                bool canSetMaintenancePlan = GetBoolValue(dr, "CanSetMaintenancePlan");
                long defaultMaintenancePlanDuration = GetIntValue(dr, "DefaultMaintenancePlanDuration");
                bool canSetGenericLicense = GetBoolValue(dr, "CanSetGenericLicense");

                bool canSeeAllData = GetBoolValue(dr, "CanSeeAllData");
                bool canEditLicense = GetBoolValue(dr, "CanEditLicense");
                bool maintenancePlanEnabledByDefault = GetBoolValue(dr, "MaintenancePlanEnabledByDefault");
                bool canSendMail = GetBoolValue(dr, "CanSendMail");

                bool canAccessLicenseServerEncryptionKeys = GetBoolValue(dr, "CanAccessLicenseServerEncryptionKeys");

                bool canLoginToMobileApp = GetBoolValue(dr, "CanLoginToMobileApp");

                // Searches
                string searches = this.GetStringValue(dr, "Searches");
                string emailTemplates = this.GetStringValue(dr, "EmailTemplates");

                // Maximum values
                long maxPermKeys = GetIntValue(dr, "MaxPermKeys");
                long maxTrialKeys = GetIntValue(dr, "MaxTrialKeys");
                long numTrialKeysIssued = GetIntValue(dr, "NumTrialKeysIssued");
                long minTrialDuration = GetIntValue(dr, "MinTrialDuration");
                long maxTrialDuration = GetIntValue(dr, "MaxTrialDuration");
                long maxActivationsInKey = GetIntValue(dr, "MaxActivationsInKey");
                long maxKeysPerCustomer = GetIntValue(dr, "MaxKeysPerCustomer");
                long numSubscriptionKeysIssued = GetIntValue(dr, "NumSubscriptionKeysIssued");

                bool canSetFloatingSeats = GetBoolValue(dr, "CanSetFloatingSeats");
                bool canSetFeatures = GetBoolValue(dr, "CanSetFeatures");
                bool canSetProductProperties = GetBoolValue(dr, "CanSetProductProperties");

                // MinValue stands for a missing or null MaxExpiryDate. The XML loader uses the
                // same value when the attribute is absent or cannot be parsed.
                DateTime maxExpiryDate = GetDateTimeValue(dr, "MaxExpiryDate");
                long maxSubscriptionKeys = GetIntValue(dr, "MaxSubscriptionKeys");
                // customerID is an int to match GetIntValue. A missing column gives -1, the same
                // default the XML loader uses.
                int customerID = GetIntValue(dr, "CustomerID");

                bool canViewAnalytics = GetBoolValue(dr, "CanViewAnalytics");
                bool canSeeAllOrganizations = GetBoolValue(dr, "CanSeeAllOrganizations");
                #endregion

                // The constructor is positional, and its order differs from the adapter calls:
                // canRevokeKeys comes right after canDeleteKeys, and the three issued counts
                // follow customerID.
                userGroup = new QlmUserGroup(qlmContext,
                    affiliateNewID,
                    affiliateID,
                    maxEvalKeysPerComputerID,
                    maxPermKeysPerComputerID,
                    maxTotalKeys,
                    numKeysIssued,
                    products,
                    canCreateKeys,
                    canActivateKeys,
                    canReleaseKeys,
                    canDeleteKeys,
                    canRevokeKeys,
                    canRenewSubscription,
                    canCreateCustomers,
                    canDeleteCustomers,
                    canExportKeys,
                    maxReactivationsPerKey,
                    canSetExpiryDuration,
                    defaultExpiryDuration,
                    canSetExpiryDate,
                    canSetMaintenancePlan,
                    defaultMaintenancePlanDuration,
                    canSetGenericLicense,
                    canSeeAllData,
                    canEditLicense,
                    maintenancePlanEnabledByDefault,
                    canSendMail,
                    searches,
                    emailTemplates,
                    maxPermKeys,
                    maxTrialKeys,
                    minTrialDuration,
                    maxTrialDuration,
                    maxActivationsInKey,
                    maxKeysPerCustomer,
                    canSetFloatingSeats,
                    canSetFeatures,
                    canSetProductProperties,
                    maxExpiryDate,
                    maxSubscriptionKeys,
                    customerID,
                    numSubscriptionKeysIssued,
                    numPermKeysIssued,
                    numTrialKeysIssued,
                    canViewAnalytics,
                    canSeeAllOrganizations,
                    canLoginToMobileApp,
                    canAccessLicenseServerEncryptionKeys);

                userGroup.Editable = editable;

                this.mUserGroups.Add(userGroup);
            }
            catch (Exception exc)
            {
                IsApp.WriteException(exc, string.Format("Load(DataRow dr):"), "Load",
                    QlmServerUtilsResources.Error_LoadContractXmlElement);
            }

            return userGroup;
        }

        /// <summary>
        /// Replaces mUserGroups with one group per Affiliate element, found at any depth because
        /// //Affiliate searches the whole document. Every attribute except AffiliateID and
        /// AffiliateName is optional and falls back to the default in its call below. Numeric
        /// limits and durations default to -1, except DefaultMaintenancePlanDuration, which
        /// defaults to 30, and issued counts default to 0. Most permissions default to true.
        /// CanSeeAllData, CanEditLicense, MaintenancePlanEnabledByDefault and the last four flags
        /// default to false. Returns true and stamps LastUpdate only when every element was read.
        /// </summary>
        public bool LoadFromXmlDocument(XmlDocument doc)
        {
            bool success = false;

            try
            {
                #region Parse xml document and get values
                // The list is cleared before parsing. An exception part-way leaves only the groups
                // read before it, the earlier contents are not restored, and the method returns
                // false.
                mUserGroups.Clear();

                foreach (XmlNode xmlNode in doc.SelectNodes("//Affiliate"))
                {
                    // Indexing Attributes by a missing name gives null, and reading Value then
                    // throws NullReferenceException, which aborts the whole load. These two
                    // attributes are therefore required on every element.
                    string affiliateID = xmlNode.Attributes["AffiliateID"].Value;
                    string affiliateName = xmlNode.Attributes["AffiliateName"].Value;
                    // AffiliateNewID defaults to an empty string. TransferAffiliatesToDb treats an
                    // empty value as no rename, and SaveToXml leaves the attribute out.
                    string affiliateNewID = IsXmlUtils.GetStringAttribute(xmlNode, "AffiliateNewID", "");
                    bool editable = IsXmlUtils.GetBoolAttribute(xmlNode, "Editable", true);

                    bool deleted = IsXmlUtils.GetBoolAttribute(xmlNode, "Deleted", false);

                    // Maximum-level
                    long maxEvalKeysPerComputerID = IsXmlUtils.GetInt32Attribute(xmlNode, "MaxEvalKeysPerComputerID", -1);
                    long maxPermKeysPerComputerID = IsXmlUtils.GetInt32Attribute(xmlNode, "MaxPermKeysPerComputerID", -1);
                    long maxTotalKeys = IsXmlUtils.GetInt32Attribute(xmlNode, "MaxTotalKeys", -1);

                    // Maximum number of keys or other counts
                    long numKeysIssued = IsXmlUtils.GetInt32Attribute(xmlNode, "NumKeysIssued", 0);
                    long numSubscriptionKeysIssued = IsXmlUtils.GetInt32Attribute(xmlNode, "NumSubscriptionKeysIssued", 0);
                    long numPermKeysIssued = IsXmlUtils.GetInt32Attribute(xmlNode, "NumPermKeysIssued", 0);
                    long numTrialKeysIssued = IsXmlUtils.GetInt32Attribute(xmlNode, "NumTrialKeysIssued", 0);

                    // Criteria for keys
                    string products = IsXmlUtils.GetStringAttribute(xmlNode, "Products", string.Empty);
                    bool canCreateKeys = IsXmlUtils.GetBoolAttribute(xmlNode, "CanCreateKeys", true);
                    bool canActivateKeys = IsXmlUtils.GetBoolAttribute(xmlNode, "CanActivateKeys", true);
                    bool canReleaseKeys = IsXmlUtils.GetBoolAttribute(xmlNode, "CanReleaseKeys", true);
                    bool canDeleteKeys = IsXmlUtils.GetBoolAttribute(xmlNode, "CanDeleteKeys", true);
                    bool canRenewSubscription = IsXmlUtils.GetBoolAttribute(xmlNode, "CanRenewSubscription", true);
                    bool canRevokeKeys = IsXmlUtils.GetBoolAttribute(xmlNode, "CanRevokeKeys", true);

                    bool canCreateCustomers = IsXmlUtils.GetBoolAttribute(xmlNode, "CanCreateCustomers", true);
                    bool canDeleteCustomers = IsXmlUtils.GetBoolAttribute(xmlNode, "CanDeleteCustomers", true);
                    bool canExportKeys = IsXmlUtils.GetBoolAttribute(xmlNode, "CanExportKeys", true);
                    long maxReactivationsPerKey = IsXmlUtils.GetInt32Attribute(xmlNode, "MaxReactivationsPerKey", -1);
                    bool canSetExpiryDuration = IsXmlUtils.GetBoolAttribute(xmlNode, "CanSetExpiryDuration", true);
                    long defaultExpiryDuration = IsXmlUtils.GetInt32Attribute(xmlNode, "DefaultExpiryDuration", -1);
                    bool canSetExpiryDate = IsXmlUtils.GetBoolAttribute(xmlNode, "CanSetExpiryDate", true);
                    bool canSetMaintenancePlan = IsXmlUtils.GetBoolAttribute(xmlNode, "CanSetMaintenancePlan", true);
                    long defaultMaintenancePlanDuration = IsXmlUtils.GetInt32Attribute(xmlNode, "DefaultMaintenancePlanDuration", 30);
                    bool canSetGenericLicense = IsXmlUtils.GetBoolAttribute(xmlNode, "CanSetGenericLicense", true);

                    bool canSeeAllData = IsXmlUtils.GetBoolAttribute(xmlNode, "CanSeeAllData", false);
                    bool canEditLicense = IsXmlUtils.GetBoolAttribute(xmlNode, "CanEditLicense", false);
                    bool maintenancePlanEnabledByDefault = IsXmlUtils.GetBoolAttribute(xmlNode, "MaintenancePlanEnabledByDefault", false);
                    bool canSendMail = IsXmlUtils.GetBoolAttribute(xmlNode, "CanSendMail", true);

                    // Searches
                    string searches = IsXmlUtils.GetStringAttribute(xmlNode, "Searches", string.Empty);
                    string emailTemplates = IsXmlUtils.GetStringAttribute(xmlNode, "EmailTemplates", string.Empty);

                    // Maximum values
                    long maxPermKeys = IsXmlUtils.GetInt32Attribute(xmlNode, "MaxPermKeys", -1);
                    long maxTrialKeys = IsXmlUtils.GetInt32Attribute(xmlNode, "MaxTrialKeys", -1);
                    long minTrialDuration = IsXmlUtils.GetInt32Attribute(xmlNode, "MinTrialDuration", -1);
                    long maxTrialDuration = IsXmlUtils.GetInt32Attribute(xmlNode, "MaxTrialDuration", -1);
                    long maxActivationsInKey = IsXmlUtils.GetInt32Attribute(xmlNode, "MaxActivationsInKey", -1);
                    long maxKeysPerCustomer = IsXmlUtils.GetInt32Attribute(xmlNode, "MaxKeysPerCustomer", -1);
                    bool canSetFloatingSeats = IsXmlUtils.GetBoolAttribute(xmlNode, "CanSetFloatingSeats", true);
                    bool canSetFeatures = IsXmlUtils.GetBoolAttribute(xmlNode, "CanSetFeatures", true);
                    bool canSetProductProperties = IsXmlUtils.GetBoolAttribute(xmlNode, "CanSetProductProperties", true);

                    // MaxExpiryDate must match the pattern exactly, with seven fraction digits and
                    // a literal Z, as SaveToXml writes it. An empty attribute, or any text that
                    // fails ParseExact, leaves DateTime.MinValue, and the parse error is
                    // swallowed.
                    DateTime dateTimeNullable1 = DateTime.MinValue;
                    string str1 = IsXmlUtils.GetStringAttribute(xmlNode, "MaxExpiryDate", "");
                    if (str1.Length != 0)
                    {
                        try
                        {
                            dateTimeNullable1 = DateTime.ParseExact(str1,
                                      "yyyy-MM-dd'T'HH:mm:ss.fffffff'Z'", CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                        }
                    }

                    long maxSubscriptionKeys = IsXmlUtils.GetInt32Attribute(xmlNode, "MaxSubscriptionKeys", -1);
                    int customerID = IsXmlUtils.GetInt32Attribute(xmlNode, "CustomerID", -1);
                    bool canViewAnalytics = IsXmlUtils.GetBoolAttribute(xmlNode, "CanViewAnalytics", false);
                    bool canSeeAllOrganizations = IsXmlUtils.GetBoolAttribute(xmlNode, "CanSeeAllOrganizations", false);
                    bool canLoginToMobileApp = IsXmlUtils.GetBoolAttribute(xmlNode, "CanLoginToMobileApp", false);
                    bool canAccessLicenseServerEncryptionKeys = IsXmlUtils.GetBoolAttribute(xmlNode, "CanAccessLicenseServerEncryptionKeys", false);

                    #endregion

                    // Here the first two arguments are the ID and the AffiliateName attribute.
                    // SaveToXml always writes that attribute equal to the ID.
                    QlmUserGroup userGroup = new QlmUserGroup(qlmContext,
                        affiliateID,
                        affiliateName,
                        maxEvalKeysPerComputerID,
                        maxPermKeysPerComputerID,
                        maxTotalKeys,
                        numKeysIssued,
                        products,
                        canCreateKeys,
                        canActivateKeys,
                        canReleaseKeys,
                        canDeleteKeys,
                        canRevokeKeys,
                        canRenewSubscription,
                        canCreateCustomers,
                        canDeleteCustomers,
                        canExportKeys,
                        maxReactivationsPerKey,
                        canSetExpiryDuration,
                        defaultExpiryDuration,
                        canSetExpiryDate,
                        canSetMaintenancePlan,
                        defaultMaintenancePlanDuration,
                        canSetGenericLicense,
                        canSeeAllData,
                        canEditLicense,
                        maintenancePlanEnabledByDefault,
                        canSendMail,
                        searches,
                        emailTemplates,
                        maxPermKeys,
                        maxTrialKeys,
                        minTrialDuration,
                        maxTrialDuration,
                        maxActivationsInKey,
                        maxKeysPerCustomer,
                        canSetFloatingSeats,
                        canSetFeatures,
                        canSetProductProperties,
                        dateTimeNullable1,
                        maxSubscriptionKeys,
                        customerID,
                        numSubscriptionKeysIssued,
                        numPermKeysIssued,
                        numTrialKeysIssued,
                        canViewAnalytics,
                        canSeeAllOrganizations,
                        canLoginToMobileApp,
                        canAccessLicenseServerEncryptionKeys);

                    // These three are set after construction because the constructor takes none of
                    // them. Of the loaders here, only the XML path restores Deleted and
                    // AffiliateNewID.
                    userGroup.Editable = editable;
                    userGroup.AffiliateNewID = affiliateNewID;
                    userGroup.Deleted = deleted;

                    mUserGroups.Add(userGroup);
                }

                success = true;
                this.LastUpdate = DateTime.UtcNow;
            }
            catch (Exception exc)
            {
                IsApp.WriteException(exc, "LoadFromXmlDocument(XmlDocument doc)", 
                    QlmServerUtilsResources.Error_LoadContractXmlElement);
            }

            return success;
        }

        /// <summary>
        /// Writes mUserGroups to filename as Affiliate elements under a ZenvoTor root, one
        /// attribute per field, in the form LoadFromXmlDocument reads back. Opening the writer
        /// creates or overwrites the file. An exception part-way therefore leaves a partial file,
        /// and the method logs it and returns false. Groups marked Deleted are written too,
        /// together with their flag.
        /// </summary>
        public bool SaveToXml(string filename)
        {
            bool success = false;

            try
            {
                using XmlTextWriter writer = new(filename, Encoding.UTF8);
                writer.Formatting = Formatting.Indented;
                // The declaration is written as a processing instruction named xml, before the
                // root element.
                writer.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
                writer.WriteStartElement("ZenvoTor");

                foreach (QlmUserGroup affiliate in this.mUserGroups)
                {
                    writer.WriteStartElement("Affiliate");
                    writer.WriteAttributeString("AffiliateID", affiliate.AffiliateID);
                    // AffiliateName is always written equal to AffiliateID, so after a load and a
                    // save the file no longer holds any different name it had before.
                    writer.WriteAttributeString("AffiliateName", affiliate.AffiliateID);

                    if (!string.IsNullOrEmpty(affiliate.AffiliateNewID))
                        writer.WriteAttributeString("AffiliateNewID", affiliate.AffiliateNewID);

                    // Booleans go through bool.ToString, which gives True or False.
                    writer.WriteAttributeString("Editable", affiliate.Editable.ToString());
                    writer.WriteAttributeString("Deleted", affiliate.Deleted.ToString());

                    // Maximum-level
                    writer.WriteAttributeString("MaxEvalKeysPerComputerID", affiliate.MaxEvalKeysPerComputerID.ToString());
                    writer.WriteAttributeString("MaxPermKeysPerComputerID", affiliate.MaxPermKeysPerComputerID.ToString());
                    writer.WriteAttributeString("MaxTotalKeys", affiliate.MaxTotalKeys.ToString());

                    //(Maximum number of keys or other counts
                    writer.WriteAttributeString("NumKeysIssued", affiliate.NumKeysIssued.ToString());
                    writer.WriteAttributeString("NumSubscriptionKeysIssued", affiliate.NumSubscriptionKeysIssued.ToString());
                    writer.WriteAttributeString("NumPermKeysIssued", affiliate.NumPermKeysIssued.ToString());
                    writer.WriteAttributeString("NumTrialKeysIssued", affiliate.NumTrialKeysIssued.ToString());

                    // Criteria for keys
                    writer.WriteAttributeString("Products", affiliate.Products);
                    writer.WriteAttributeString("CanCreateKeys", affiliate.CanCreateKeys.ToString());
                    writer.WriteAttributeString("CanActivateKeys", affiliate.CanActivateKeys.ToString());
                    writer.WriteAttributeString("CanReleaseKeys", affiliate.CanReleaseKeys.ToString());
                    writer.WriteAttributeString("CanDeleteKeys", affiliate.CanDeleteKeys.ToString());
                    writer.WriteAttributeString("CanRenewSubscription", affiliate.CanRenewSubscription.ToString());
                    writer.WriteAttributeString("CanRevokeKeys", affiliate.CanRevokeKeys.ToString());

                    writer.WriteAttributeString("CanCreateCustomers", affiliate.CanCreateCustomers.ToString());
                    writer.WriteAttributeString("CanDeleteCustomers", affiliate.CanDeleteCustomers.ToString());
                    writer.WriteAttributeString("CanExportKeys", affiliate.CanExportKeys.ToString());
                    writer.WriteAttributeString("MaxReactivationsPerKey", affiliate.MaxReactivationsPerKey.ToString());
                    writer.WriteAttributeString("CanSetExpiryDuration", affiliate.CanSetExpiryDuration.ToString());
                    writer.WriteAttributeString("DefaultExpiryDuration", affiliate.DefaultExpiryDuration.ToString());
                    writer.WriteAttributeString("CanSetExpiryDate", affiliate.CanSetExpiryDate.ToString());
                    writer.WriteAttributeString("CanSetMaintenancePlan", affiliate.CanSetMaintenancePlan.ToString());
                    writer.WriteAttributeString("DefaultMaintenancePlanDuration", affiliate.DefaultMaintenancePlanDuration.ToString());
                    writer.WriteAttributeString("CanSetGenericLicense", affiliate.CanSetGenericLicense.ToString());

                    writer.WriteAttributeString("CanSeeAllData", affiliate.CanSeeAllData.ToString());
                    writer.WriteAttributeString("CanEditLicense", affiliate.CanEditLicense.ToString());
                    writer.WriteAttributeString("MaintenancePlanEnabledByDefault", affiliate.MaintenancePlanEnabledByDefault.ToString());
                    writer.WriteAttributeString("CanSendMail", affiliate.CanSendMail.ToString());

                    // Searches
                    writer.WriteAttributeString("Searches", affiliate.Searches);
                    writer.WriteAttributeString("EmailTemplates", affiliate.EmailTemplates);
                    writer.WriteAttributeString("CustomerID", affiliate.CustomerID.ToString());

                    // Maximum values
                    writer.WriteAttributeString("MaxPermKeys", affiliate.MaxPermKeys.ToString());
                    writer.WriteAttributeString("MaxTrialKeys", affiliate.MaxTrialKeys.ToString());
                    writer.WriteAttributeString("MinTrialDuration", affiliate.MinTrialDuration.ToString());
                    writer.WriteAttributeString("MaxTrialDuration", affiliate.MaxTrialDuration.ToString());
                    writer.WriteAttributeString("MaxActivationsInKey", affiliate.MaxActivationsInKey.ToString());
                    writer.WriteAttributeString("MaxKeysPerCustomer", affiliate.MaxKeysPerCustomer.ToString());
                    writer.WriteAttributeString("CanSetFloatingSeats", affiliate.CanSetFloatingSeats.ToString());
                    writer.WriteAttributeString("CanSetFeatures", affiliate.CanSetFeatures.ToString());
                    writer.WriteAttributeString("CanSetProductProperties", affiliate.CanSetProductProperties.ToString());
                    // Uses the same fixed pattern that LoadFromXmlDocument parses, with
                    // InvariantCulture, so the value round-trips. DateTime.MinValue is written as
                    // well rather than left out.
                    writer.WriteAttributeString("MaxExpiryDate", affiliate.MaxExpiryDate.ToString("yyyy-MM-dd'T'HH:mm:ss.fffffff'Z'", CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("MaxSubscriptionKeys", affiliate.MaxSubscriptionKeys.ToString());

                    writer.WriteAttributeString("CanViewAnalytics", affiliate.CanViewAnalytics.ToString());
                    writer.WriteAttributeString("CanSeeAllOrganizations", affiliate.CanSeeAllOrganizations.ToString());
                    writer.WriteAttributeString("CanLoginToMobileApp", affiliate.CanLoginToMobileApp.ToString());
                    writer.WriteAttributeString("CanAccessLicenseServerEncryptionKeys", affiliate.CanAccessLicenseServerEncryptionKeys.ToString());

                    writer.WriteEndElement();
                }

                // A full end element always gives a closing </ZenvoTor> tag, even when
                // no groups were written.
                writer.WriteFullEndElement();
                // Close flushes and closes the file before success is set. The using declaration
                // also disposes the writer when the try block ends, including when an exception is
                // thrown.
                writer.Close();
                success = true;
            }
            catch (Exception exc)
            {
                // Formats the filename into the resource message. The detail text and the title
                // both come from Error_SaveUserGroupsXml.
                IsApp.WriteException(exc, string.Format(QlmServerUtilsResources.Error_SaveUserGroupsXml, filename),
                    "SaveToXml", QlmServerUtilsResources.Error_SaveUserGroupsXml);
            }

            return success;
        }

        // Sauvegarde à partir d'un dataset
        public bool SaveToXml(string filename, string dataSet)  
        {
            // Converts a DataSet serialized as XML straight into the same Affiliate file format,
            // without touching mUserGroups. Values are written as their ToString text, and a
            // missing or null column becomes an empty attribute. AffiliateNewID, Editable and
            // Deleted are not written, so a later LoadFromXmlDocument gives them their defaults:
            // empty, true and false. When the DataSet is null or has no tables, the file holds
            // only an empty root.
            bool success = false;

            try
            {
                using XmlTextWriter writer = new(filename, Encoding.UTF8);
                writer.Formatting = Formatting.Indented;
                writer.WriteProcessingInstruction("xml", "version='1.0' encoding='utf-8'");
                writer.WriteStartElement("ZenvoTor");

                DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
                if ((ds != null) && (ds.Tables.Count > 0))
                {
                    foreach (DataRow ar in ds.Tables[0].Rows)
                    {
                        writer.WriteStartElement("Affiliate");
                        // The ID is trimmed for both the ID and the name attributes, as Load does
                        // with the same column.
                        writer.WriteAttributeString("AffiliateID", this.GetStringValue(ar, "AffiliateID").Trim());
                        writer.WriteAttributeString("AffiliateName", this.GetStringValue(ar, "AffiliateID").Trim());

                        // Maximum-level
                        writer.WriteAttributeString("MaxEvalKeysPerComputerID", this.GetStringValue(ar, "MaxEvalKeysPerComputerID"));
                        writer.WriteAttributeString("MaxPermKeysPerComputerID", this.GetStringValue(ar, "MaxPermKeysPerComputerID"));
                        writer.WriteAttributeString("MaxTotalKeys", this.GetStringValue(ar, "MaxTotalKeys"));
                        
                        // Maximum number of keys or other counts
                        writer.WriteAttributeString("NumKeysIssued", this.GetStringValue(ar, "NumKeysIssued"));
                        writer.WriteAttributeString("NumSubscriptionKeysIssued", this.GetStringValue(ar, "NumSubscriptionKeysIssued"));
                        writer.WriteAttributeString("NumPermKeysIssued", this.GetStringValue(ar, "NumPermKeysIssued"));
                        writer.WriteAttributeString("NumTrialKeysIssued", this.GetStringValue(ar, "NumTrialKeysIssued"));
                        
                        // Criteria for keys
                        writer.WriteAttributeString("Products", this.GetStringValue(ar, "Products"));
                        writer.WriteAttributeString("CanCreateKeys", this.GetStringValue(ar, "CanCreateKeys"));
                        writer.WriteAttributeString("CanActivateKeys", this.GetStringValue(ar, "CanActivateKeys"));
                        writer.WriteAttributeString("CanReleaseKeys", this.GetStringValue(ar, "CanReleaseKeys"));
                        writer.WriteAttributeString("CanDeleteKeys", this.GetStringValue(ar, "CanDeleteKeys"));
                        writer.WriteAttributeString("CanRenewSubscription", this.GetStringValue(ar, "CanRenewSubscription"));
                        writer.WriteAttributeString("CanRevokeKeys", this.GetStringValue(ar, "CanRevokeKeys"));
                        
                        writer.WriteAttributeString("CanCreateCustomers", this.GetStringValue(ar, "CanCreateCustomers"));
                        writer.WriteAttributeString("CanDeleteCustomers", this.GetStringValue(ar, "CanDeleteCustomers"));
                        writer.WriteAttributeString("CanExportKeys", this.GetStringValue(ar, "CanExportKeys"));
                        writer.WriteAttributeString("MaxReactivationsPerKey", this.GetStringValue(ar, "MaxReactivationsPerKey"));
                        writer.WriteAttributeString("CanSetExpiryDuration", this.GetStringValue(ar, "CanSetExpiryDuration"));
                        writer.WriteAttributeString("DefaultExpiryDuration", this.GetStringValue(ar, "DefaultExpiryDuration"));
                        writer.WriteAttributeString("CanSetExpiryDate", this.GetStringValue(ar, "CanSetExpiryDate"));
                        writer.WriteAttributeString("CanSetMaintenancePlan", this.GetStringValue(ar, "CanSetMaintenancePlan"));
                        writer.WriteAttributeString("DefaultMaintenancePlanDuration", this.GetStringValue(ar, "DefaultMaintenancePlanDuration"));
                        writer.WriteAttributeString("CanSetGenericLicense", this.GetStringValue(ar, "CanSetGenericLicense"));
                        
                        writer.WriteAttributeString("CanSeeAllData", this.GetStringValue(ar, "CanSeeAllData"));
                        writer.WriteAttributeString("CanEditLicense", this.GetStringValue(ar, "CanEditLicense"));
                        writer.WriteAttributeString("MaintenancePlanEnabledByDefault", this.GetStringValue(ar, "MaintenancePlanEnabledByDefault"));
                        writer.WriteAttributeString("CanSendMail", this.GetStringValue(ar, "CanSendMail"));
                        
                        // Searches
                        writer.WriteAttributeString("Searches", this.GetStringValue(ar, "Searches"));
                        writer.WriteAttributeString("EmailTemplates", this.GetStringValue(ar, "EmailTemplates"));
                        writer.WriteAttributeString("CustomerID", this.GetStringValue(ar, "CustomerID"));
                        
                        // Maximum values
                        writer.WriteAttributeString("MaxPermKeys", this.GetStringValue(ar, "MaxPermKeys"));
                        writer.WriteAttributeString("MaxTrialKeys", this.GetStringValue(ar, "MaxTrialKeys"));
                        writer.WriteAttributeString("MinTrialDuration", this.GetStringValue(ar, "MinTrialDuration"));
                        writer.WriteAttributeString("MaxTrialDuration", this.GetStringValue(ar, "MaxTrialDuration"));
                        writer.WriteAttributeString("MaxActivationsInKey", this.GetStringValue(ar, "MaxActivationsInKey"));
                        writer.WriteAttributeString("MaxKeysPerCustomer", this.GetStringValue(ar, "MaxKeysPerCustomer"));
                        writer.WriteAttributeString("CanSetFloatingSeats", this.GetStringValue(ar, "CanSetFloatingSeats"));
                        writer.WriteAttributeString("CanSetFeatures", this.GetStringValue(ar, "CanSetFeatures"));
                        writer.WriteAttributeString("CanSetProductProperties", this.GetStringValue(ar, "CanSetProductProperties"));

                        // A missing or null date becomes DateTime.MinValue and is written in the
                        // same fixed pattern. Both overloads pass InvariantCulture here.
                        DateTime date = this.GetDateTimeValue(ar, "MaxExpiryDate");
                        writer.WriteAttributeString("MaxExpiryDate", date.ToString("yyyy-MM-dd'T'HH:mm:ss.fffffff'Z'", CultureInfo.InvariantCulture));
                        writer.WriteAttributeString("MaxSubscriptionKeys", this.GetStringValue(ar, "MaxSubscriptionKeys"));
                        writer.WriteAttributeString("CanViewAnalytics", this.GetStringValue(ar, "CanViewAnalytics"));
                        writer.WriteAttributeString("CanSeeAllOrganizations", this.GetStringValue(ar, "CanSeeAllOrganizations"));
                        writer.WriteAttributeString("CanLoginToMobileApp", this.GetStringValue(ar, "CanLoginToMobileApp"));
                        writer.WriteAttributeString("CanAccessLicenseServerEncryptionKeys", this.GetStringValue(ar, "CanAccessLicenseServerEncryptionKeys"));

                        writer.WriteEndElement();
                    }
                }

                writer.WriteFullEndElement();
                writer.Close();
                success = true;
            }
            catch (Exception exc)
            {
                IsApp.WriteException(exc, string.Format("SaveToXml(string filename, string dataSet): filename={0}", filename), "SaveToXml", "SaveToXml");
            }

            return success;
        }

        // Retourne la valeur en chaîne de caractère d'une propriété dans un dataRow
        private string GetStringValue(DataRow dr, string property)
        {
            // Returns the column's value as text. It returns an empty string when the column does
            // not exist in the row's table or holds DBNull, and also when any exception occurs
            // during the lookup.
            try
            {
                if ((dr.Table.Columns.Contains(property)) && (!dr.IsNull(property)))
                {
                    return dr[property].ToString();
                }
            }
            catch
            {
                return string.Empty;
            }

            return string.Empty;
        }

        // Retourne la valeur en long 64 bits d'une propriété dans un dataRow
        private long GetLongValue(DataRow dr, string property)
        {
            // Unboxes straight to long, so only a column holding Int64 values returns its number.
            // Any other type, such as Int32, throws InvalidCastException inside the try and gives
            // -1, as do a missing column and DBNull. The caller cannot tell a stored -1 from these
            // cases.
            try
            {
                if ((dr.Table.Columns.Contains(property)) && (!dr.IsNull(property)))
                {
                    return (long)dr[property];
                }
            }
            catch
            {
                return -1;
            }

            return -1;
        }
        // Retourne la valeur en int 32 bits d'une propriété dans un dataRow
        private int GetIntValue(DataRow dr, string property)
        {
            // Same rule for int: a boxed Int32 such as 5 returns 5. The same 5 stored as Int64,
            // Int16 or decimal gives -1, as does a missing column or DBNull.
            try
            {
                if ((dr.Table.Columns.Contains(property)) && (!dr.IsNull(property)))
                {
                    return (int)dr[property];
                }
            }
            catch
            {
                return -1;
            }

            return -1;
        }

        // Retourne la valeur en DateTime d'une propriété dans un dataRow
        private DateTime GetDateTimeValue(DataRow dr, string property)
        {
            // Returns the stored DateTime. A missing column, DBNull or a value of another type,
            // including a date held as text, gives DateTime.MinValue.
            try
            {
                if ((dr.Table.Columns.Contains(property)) && (!dr.IsNull(property)))
                {
                    return (DateTime)dr[property];
                }
            }
            catch
            {
                return DateTime.MinValue;
            }

            return DateTime.MinValue; ;
        }

        // Retourne la valeur booléenne d'une propriété dans un dataRow
        private bool GetBoolValue(DataRow dr, string property)
        {
            // Returns the stored bool. A missing column, DBNull or a non-bool value, such as a 1
            // stored as an integer, gives false, so an absent permission reads as not granted.
            try
            {
                if ((dr.Table.Columns.Contains(property)) && (!dr.IsNull(property)))
                {
                    return (bool)dr[property];
                }
            }
            catch
            {
                return false;
            }

            return false; ;
        }

        #endregion

        #region Utility methods
        /// <summary>
        /// Searches mUserGroups in order, trims the requested ID, compares ignoring case and
        /// returns the first match or null. Only the argument is trimmed, so a stored ID with
        /// spaces does not match. A null argument throws NullReferenceException from Trim. Groups
        /// marked Deleted are still found.
        /// </summary>
        public QlmUserGroup FindAffiliate(string affiliateID)
        {
            affiliateID = affiliateID.Trim();

            foreach (QlmUserGroup affiliate in this.mUserGroups)
            {
                if (string.Compare(affiliateID, affiliate.AffiliateID, true) == 0)
                {
                    return affiliate;
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike FindAffiliate, this compares with ==, so case and surrounding spaces must match
        /// exactly: Sales does not find sales. A null argument matches only a group whose
        /// AffiliateID is null.
        /// </summary>
        public QlmUserGroup? FindAffiliateByID(string affiliateID)
        {
            QlmUserGroup? affiliate = this.mUserGroups.FirstOrDefault(aff => aff.AffiliateID == affiliateID);
            return affiliate;
        }

        /// <summary>
        /// Returns false as soon as one group has non-empty Searches text. An empty list, or a list
        /// whose Searches are all null or empty, gives true. Groups marked Deleted are counted too.
        /// </summary>
        public bool AreAllSearchesEmpty()
        {
            foreach (QlmUserGroup user in UserGroups)
            {
                if (!string.IsNullOrEmpty(user.Searches))
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        #region Logging
        /// <summary>
        /// Writes one row to the event log table when the event passes the loggingLevel filter,
        /// using this manager's connection string when one is set. The catch swallows every
        /// exception, including database errors and a null details, so logging never interrupts the
        /// caller and a failed write is silent.
        /// </summary>
        public void LogEvent(string source, int eventID, QlmApp.EventType type, string category, string user, string details)
        {
            CalneLio.EventLogDsTableAdapters.EventLogTableAdapter qlmEventLogAdapter = default(CalneLio.EventLogDsTableAdapters.EventLogTableAdapter);

            try
            {
                int iEventType = (int)type;

                // Example with assumed values: with loggingLevel 3, an event type of 2 gives 3 & 2
                // = 2 and is written, while a type of 4 gives 0 and is skipped. A type of 0 always
                // passes, because x & 0 equals 0.
                if ((loggingLevel & iEventType) == iEventType)
                {
                    qlmEventLogAdapter = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                    if (this.qlmContext != null)
                    {
                        if (!string.IsNullOrEmpty(this.qlmContext.ConnectionString))
                        {
                            qlmEventLogAdapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
                        }
                    }

                    // GetCallingUser returns an empty string, so an empty user stays empty and a
                    // null user becomes empty.
                    if (string.IsNullOrEmpty(user))
                        user = GetCallingUser();

                    // The type is narrowed to short for the table, and the time is stamped in UTC.
                    // details is trimmed, so a null value throws and the catch drops the event.
                    qlmEventLogAdapter.AddEvent(source, eventID, (short)type, DateTime.UtcNow, category, user, details.Trim());
                }
            }
            catch
            {
            }
        }

        // Pour les fonctions statiques
        public static void LogEvent(string sqlConnectionString, string source, int eventID, QlmApp.EventType type, string category, string user, string details)
        {
            // Static variant for callers without a manager. The connection string is passed in and
            // always applied, even when empty. The same static loggingLevel filter and silent
            // catch apply.
            try
            {
                int eventType = (int)type;

                if ((loggingLevel & eventType) == eventType)
                {
                    CalneLio.EventLogDsTableAdapters.EventLogTableAdapter qlmEventLogAdapter = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                    qlmEventLogAdapter.Connection.ConnectionString = sqlConnectionString;

                    if (string.IsNullOrEmpty(user))
                        user = GetCallingUser();

                    qlmEventLogAdapter.AddEvent(source, eventID, (short)type, DateTime.UtcNow, category, user, details.Trim());
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns an empty string in every case, so events logged here carry an empty user unless
        /// the caller supplies one.
        /// </summary>
        private static string GetCallingUser()
        {
            return string.Empty;
        }

        const string CAuditCategoryName = "QlmUserGroupMgr";

        /// <summary>
        /// Ajoute un enregistrement dans le fichier AuditTrail
        /// </summary>
        private void AddAuditTrailRecord(QlmAuditTrailMgr auditTrailMgr, QlmContext context, string message, QlmAuditTrailMgr.EAuditTrailIdentifier identifier)
        {
            // The catch swallows every exception, including the NullReferenceException from a null
            // auditTrailMgr. TransferAffiliatesToDb therefore still updates the database when no
            // audit manager is given, and a failed audit write is silent.
            try
            {
                // The category is the identifier's enum name without the AUDIT_ prefix, so
                // AUDIT_USERGROUP_ADD becomes USERGROUP_ADD. Replace removes every occurrence of
                // the prefix, not only a leading one.
                string category = identifier.ToString().Replace("AUDIT_", "");
                // The numeric enum value is passed as the record ID. The user comes from the
                // context argument, which every caller in this class passes as this.qlmContext.
                auditTrailMgr.AddAuditTrailRecord((int)identifier, category, message, QlmContext.GetCallingUser(context));
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
