/*
 * Manages customer organizations in two places: a SQL table reached through typed table adapters,
 * and an in-memory list that is filled from XML, a serialized dataset or an organizations view and
 * written back out as XML. The Db methods each build a fresh adapter, hand it the context's
 * connection string when one is set, run one query and map result rows onto QlmOrganization
 * objects through shared row-mapping helpers. The Load methods fill the list and stamp LastUpdate,
 * the Find methods search it by ID, name or email, and TransferOrganizationToDb replays it into
 * the table, adding, deleting or updating each entry while writing audit events. Most failures are
 * caught and sent to an event log, and the method returns null, false, 0, -1 or an empty string
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.AspNetCore.Http.Features;
using QlmActivationsLib;
using QlmDataLib;
using QlmLicenseLib;
using QlmServerHelper;
using CalneLio;

namespace QlmServerUtils
{
    #region Organization Manager
    /// <summary>
    /// Class to manage organizations
    /// </summary>
    public class QlmOrganizationMgr
    {
        /// <summary>
        /// Passed as both the source and the category of every event this class writes through
        /// LogEvent, so its rows in the event log share one value in both columns.
        /// </summary>
        private const string MODULE = "QlmOrganizationMgr";

        /// <summary>
        /// FindOrganization(int, string) treats this value as no ID given and skips the ID lookup,
        /// going straight to the name. IDs computed by DbAddOrganization start at 0, so none of
        /// these negative markers equals one of them.
        /// </summary>
        public const int FIND_EXISTING_ORGANIZATION = -1;
        public const int AUTO_CREATE_ORGANIZATION = -2;
        public const int UNLINK_ORGANIZATION = -3;

        /// <summary>
        /// Bit mask shared by every instance and by the static LogEvent: an event is written only
        /// when all bits of its type value are set here. With 3, types valued 1, 2 or 3 pass, while
        /// a type valued 4 gives 3 &amp; 4 = 0 and is dropped.
        /// </summary>
        public static int loggingLevel = 3;

        // Class properties
        private QlmServerHelper.QlmContext qlmContext;
        /// <summary>
        /// The in-memory list that the Load methods fill, the Find methods search, the XML writers
        /// serialize and TransferOrganizationToDb replays into the table. The Organizations
        /// property hands out this same list, not a copy.
        /// </summary>
        private List<QlmOrganization> qlmOrgs = new List<QlmOrganization>();
        /// <summary>
        /// Stays DateTime.MinValue until a load succeeds; LoadFromDb, LoadFromDataSet and
        /// LoadFromXmlDocument set it from QlmUtils.GetNow() on success, and the property lets
        /// callers overwrite it.
        /// </summary>
        private DateTime lastUpdate = DateTime.MinValue;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="qlmContext"></param>
        public QlmOrganizationMgr(QlmServerHelper.QlmContext qlmContext)
        {
            // The context may be null; the Db methods and the instance LogEvent then skip the
            // connection-string update and use their adapters as constructed.
            this.qlmContext = qlmContext;
        }

        /// <summary>
        /// Get all organizations in the database
        /// </summary>
        public DataSet DbGetAllAOrganizations()
        {
            // A new adapter per call; the same create-then-retarget pattern recurs in each Db
            // method, and the connection string is applied only when a context with a non-empty
            // string exists.
            var dbCustomerOrgsTableAdapter = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();
            if ((qlmContext != null) && (string.IsNullOrEmpty(qlmContext.SqlConnectionString) == false))
                UpdateUtils.UpdateConnectionString(dbCustomerOrgsTableAdapter.Connection, qlmContext.SqlConnectionString);

            CustomerOrganizationsDS.CustomerOrganizationsDataTable dataTable = dbCustomerOrgsTableAdapter.GetData();

            if (dataTable.Rows.Count > 0)
            {
                // The rows are copied into an array and merged into a fresh DataSet, so the caller
                // receives a plain DataSet holding the rows instead of the typed table.
                DataSet ds = new DataSet();
                DataRow[] rows = new DataRow[dataTable.Rows.Count];
                int i = 0;

                foreach (DataRow row in dataTable.Rows)
                {
                    rows[i] = row;
                    i++;
                }

                ds.Merge(rows);
                return ds;
            }

            // An empty table is reported as event 80 and answered with null rather than an empty
            // DataSet, so callers have to test for null.
            LogEvent(
                qlmContext,
                null,
                MODULE, //source;
                80, // arbitrary;
                QlmApp.EventType.Information,
                MODULE,
                "",
                "No organizations found.");

            return null;
        }

        /// <summary>
        /// Find an organizaion in the database
        /// </summary>
        /// <param name="organizationName"></param>
        /// <returns></returns>
        public QlmOrganization DbFindOrganization(string organizationName)
        {
            var dbCustomerOrgsTableAdapter = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();

            // The name passes through StrUtils.CleanString before the query, so the lookup uses
            // the cleaned text rather than the raw string; DbAddOrganization relies on this lookup
            // for its duplicate check.
            organizationName = StrUtils.CleanString(organizationName);

            if (qlmContext != null)
            {
                if (string.IsNullOrEmpty(qlmContext.SqlConnectionString) == false)
                    UpdateUtils.UpdateConnectionString(dbCustomerOrgsTableAdapter.Connection, qlmContext.SqlConnectionString);
            }

            CalneLio.CustomerOrganizationsDS.CustomerOrganizationsDataTable dataTable;
            // Only the first row is mapped when several come back, and no row gives null.
            dataTable = dbCustomerOrgsTableAdapter.GetDataBy1(organizationName);

            if (dataTable.Rows.Count > 0)
            {
                CustomerOrganizationsDS.CustomerOrganizationsRow row = (CustomerOrganizationsDS.CustomerOrganizationsRow)dataTable.Rows[0];
                QlmOrganization org = new QlmOrganization(qlmContext);

                DbOrgDataRowToOrg(row, org);

                return org;
            }

            return null;
        }

        /// <summary>
        /// Find an organizaion in the database
        /// </summary>
        /// <param name="organizationID"></param>
        /// <returns></returns>
        public QlmOrganization DbFindOrganization(int organizationID)
        {
            QlmOrganization org = null;
            var dbCustomerOrgsTableAdapter = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();

            if (qlmContext != null)
            {
                if (string.IsNullOrEmpty(qlmContext.SqlConnectionString) == false)
                    UpdateUtils.UpdateConnectionString(dbCustomerOrgsTableAdapter.Connection, qlmContext.SqlConnectionString);
            }

            CalneLio.CustomerOrganizationsDS.CustomerOrganizationsDataTable dataTable;
            // Same shape as the name lookup: the first matching row is mapped, and an ID with no
            // row leaves org null.
            dataTable = dbCustomerOrgsTableAdapter.GetDataBy(organizationID);

            if (dataTable.Rows.Count > 0)
            {
                CustomerOrganizationsDS.CustomerOrganizationsRow row = (CustomerOrganizationsDS.CustomerOrganizationsRow)dataTable.Rows[0];
                org = new QlmOrganization(qlmContext);

                DbOrgDataRowToOrg(row, org);
            }

            return org;
        }

        /// <summary>
        /// Populate an organization object from a db organization row
        /// </summary>
        /// <param name="row"></param>
        /// <param name="org"></param>
        private void DbOrgDataRowToOrg(CustomerOrganizationsDS.CustomerOrganizationsRow row, QlmOrganization org)
        {
            // ID and Name are copied unconditionally; every other column only when its null check
            // is false, so a null column leaves whatever the organization already held. This
            // mapper reads PortalUsername and IsInactive but not SubscriptionKey or PortalUrl.
            org.ID = (int)row.OrganizationID;
            org.Name = row.OrganizationName;
            if (row.IsIsInactiveNull() == false)
                org.Inactive = (bool)row.IsInactive;
            if (row.IsPortalUsernameNull() == false)
                org.PortalUsername = row.PortalUsername;
            if (row.IsPortalPasswordNull() == false)
                org.PortalPassword = row.PortalPassword;
            if (row.IsPortalApiUrlNull() == false)
                org.PortalApiUrl = row.PortalApiUrl;
            if (row.IsLookupCategoryIDNull() == false)
                org.LookupCategoryID = row.LookupCategoryID;
            if (row.IsDefaultTemplateNull() == false)
                org.DefaultTemplate = row.DefaultTemplate;
        }

        /// <summary>
        /// Find an organizaion in the database
        /// </summary>
        /// <param name="organizationID"></param>
        /// <returns></returns>
        public QlmOrganization DbFindOrganizationFromView(int organizationID)
        {
            QlmOrganization org = null;
            // Reads through the qryOrganizations view adapter instead of the table adapter and
            // maps with DbOrgDataRowToOrgFromView, which also reads SubscriptionKey and PortalUrl.
            var dbCustomerOrgsTableAdapter = new qryOrganizationsDsTableAdapters.qryOrganizationsTableAdapter();

            if (qlmContext != null)
            {
                if (string.IsNullOrEmpty(qlmContext.SqlConnectionString) == false)
                    UpdateUtils.UpdateConnectionString(dbCustomerOrgsTableAdapter.Connection, qlmContext.SqlConnectionString);
            }

            qryOrganizationsDs.qryOrganizationsDataTable dataTable;
            dataTable = dbCustomerOrgsTableAdapter.GetDataBy(organizationID);

            if (dataTable.Rows.Count > 0)
            {
                qryOrganizationsDs.qryOrganizationsRow row = (qryOrganizationsDs.qryOrganizationsRow)dataTable.Rows[0];
                org = new QlmOrganization(qlmContext);
                DbOrgDataRowToOrgFromView(row, org);
            }

            return org;
        }

        /// <summary>
        /// Populate an organization object from a db organization view row
        /// </summary>
        /// <param name="row"></param>
        /// <param name="org"></param>
        private void DbOrgDataRowToOrgFromView(qryOrganizationsDs.qryOrganizationsRow row, QlmOrganization org)
        {
            // Unlike DbOrgDataRowToOrg, this mapper sets SubscriptionKey and PortalUrl and leaves
            // PortalUsername and Inactive untouched, so an organization built here keeps its own
            // values for those two.
            org.ID = (int)row.OrganizationID;
            org.Name = row.OrganizationName;

            if (row.IsSubscriptionKeyNull() == false)
                org.SubscriptionKey = row.SubscriptionKey;
            if (row.IsPortalUrlNull() == false)
                org.PortalUrl = row.PortalUrl;
            if (row.IsPortalPasswordNull() == false)
                org.PortalPassword = row.PortalPassword;
            if (row.IsPortalApiUrlNull() == false)
                org.PortalApiUrl = row.PortalApiUrl;
            if (row.IsLookupCategoryIDNull() == false)
                org.LookupCategoryID = row.LookupCategoryID;
            if (row.IsDefaultTemplateNull() == false)
                org.DefaultTemplate = row.DefaultTemplate;
        }

        /// <summary>
        /// Delete All organizations
        /// </summary>
        public void DbDeleteAllOrganizations()
        {
            var dbCustomerOrgsTableAdapter = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();

            if (qlmContext != null)
            {
                if (string.IsNullOrEmpty(qlmContext.SqlConnectionString) == false)
                    UpdateUtils.UpdateConnectionString(dbCustomerOrgsTableAdapter.Connection, qlmContext.SqlConnectionString);
            }

            // Removes every organization row in one query; the in-memory list is not touched.
            dbCustomerOrgsTableAdapter.DeleteAll();
        }

        /// <summary>
        /// Delete organization in the database
        /// </summary>
        /// <param name="org"></param>
        public void DbDeleteOrganization(IQlmOrganizationInfo org)
        {
            var dbCustomerOrgsTableAdapter = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();

            if (qlmContext != null)
            {
                if (string.IsNullOrEmpty(qlmContext.SqlConnectionString) == false)
                    UpdateUtils.UpdateConnectionString(dbCustomerOrgsTableAdapter.Connection, qlmContext.SqlConnectionString);
            }

            // Deletes by org.ID alone; the other fields of org are ignored. No customer update
            // runs first, unlike the delete branch of TransferOrganizationToDb.
            dbCustomerOrgsTableAdapter.DeleteQuery(org.ID);
        }

        /// <summary>
        /// Add an organization record
        /// </summary>
        /// <param name="org"></param>
        public int DbAddOrganization(IQlmOrganizationInfo org)
        {
            // A null organization or an empty name skips all database work and falls through to
            // event 110 and -1.
            if ((org != null) && !String.IsNullOrEmpty(org.Name))
            {
                try
                {
                    // Make sure new org name doesn't exist currently in any case
                    var findOrg = DbFindOrganization(org.Name);
                    // The duplicate check goes through DbFindOrganization, which cleans the name
                    // before querying, so a match returns the stored ID without writing anything.
                    if (findOrg != null)
                    {
                        // If the org does exist then return the existing organization ID

                        LogEvent(qlmContext, null, MODULE, 115, QlmApp.EventType.Information, MODULE, "", string.Format("The organization [{0}] already exists in the database, updating existing organization..", org.Name));
                        return findOrg.ID;
                    }

                    var dbCustomerOrgsTableAdapter = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();

                    if (qlmContext != null)
                    {
                        if (string.IsNullOrEmpty(qlmContext.SqlConnectionString) == false)
                            UpdateUtils.UpdateConnectionString(dbCustomerOrgsTableAdapter.Connection, qlmContext.SqlConnectionString);
                    }

                    // Find the maximum organization ID

                    int newID = 0;

                    try
                    {
                        // The scalar is unboxed as long and then narrowed to int, so the query has
                        // to return a 64-bit value; any other non-null type throws here, and the
                        // inner catch logs event 106 and carries on with newID still 0.
                        object obj = dbCustomerOrgsTableAdapter.GetMaxOrganizationID();

                        if (obj != null)
                        {
                            newID = (int)(long)obj;

                            // Worked cases: a maximum of 41 gives 42; a negative maximum gives 0;
                            // a null result leaves 0.
                            if (newID < 0)
                                newID = 0;
                            else
                                newID += 1; // increment from highest org ID
                        }
                    }
                    catch (Exception ex)
                    {
                        LogEvent(qlmContext, null, MODULE, 106, QlmApp.EventType.Information, MODULE, "", 
                            string.Format("Error finding max customerID: {0} | {1} | {2}", org.Name, newID, ex.Message));
                    }

                    // Event 105 is written before the insert, so it appears even when the insert
                    // then fails.
                    LogEvent(qlmContext, null, MODULE, 105, QlmApp.EventType.Information, MODULE, "",
                        string.Format("Creating organization [{0}] with ID {1}", org.Name, newID.ToString()));

                    // Success means exactly one affected row, which returns the new ID. The insert
                    // carries ID, name, LookupCategoryID, DefaultTemplate, PortalUrl,
                    // PortalUsername, PortalApiUrl and Inactive; PortalPassword and
                    // SubscriptionKey are not written. The int? wrappers always hold a value, so a
                    // -1 default is stored as -1, not NULL.
                    if (dbCustomerOrgsTableAdapter.InsertQuery(newID, org.Name,
                        new int?(org.LookupCategoryID), new int?(org.DefaultTemplate),
                        org.PortalUrl, org.PortalUsername, org.PortalApiUrl, org.Inactive
                        ) == 1)
                        return newID;

                    LogEvent(qlmContext, null, MODULE, 100, QlmApp.EventType.Error, MODULE, "", string.Format("Unable to create the organization [{0}].", org.Name));
                }
                catch (Exception ex)
                {
                    // Any other exception, including one from the duplicate check, is logged as
                    // event 95 with type Information, and the method returns -1 below.
                    LogEvent(qlmContext, null, MODULE, 95, QlmApp.EventType.Information, MODULE, "", ex.Message);
                }

                return -1;
            }

            LogEvent(qlmContext, null, MODULE, 110, QlmApp.EventType.Error, MODULE, "", string.Format("Unable to create organization, the name was empty."));

            return -1;
        }

        /// <summary>
        /// Update an organization in the database
        /// </summary>
        /// <param name="org"></param>
        public int DbUpdateOrganization(IQlmOrganizationInfo org)
        {
            // Holds UpdateQuery's count of affected rows, matched on org.ID passed last; 0 means
            // either no row with that ID or a caught exception, logged as event 85.
            int result = 0;

            try
            {
                var dbCustomerOrgsTableAdapter = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();

                if (qlmContext != null)
                {
                    if (string.IsNullOrEmpty(qlmContext.SqlConnectionString) == false)
                        UpdateUtils.UpdateConnectionString(dbCustomerOrgsTableAdapter.Connection, qlmContext.SqlConnectionString);
                }

                // Writes the same eight fields DbAddOrganization inserts; the name is written as
                // given, without the CleanString step the lookups apply.
                result = dbCustomerOrgsTableAdapter.UpdateQuery(org.Name,
                        new int?(org.LookupCategoryID), new int?(org.DefaultTemplate),
                        org.PortalUrl, org.PortalUsername, org.PortalApiUrl, org.Inactive, 
                    org.ID);
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, null, MODULE, 85, QlmApp.EventType.Information, MODULE, "", ex.Message);
            }

            return result;
        }

        // Utility methods.

        /// <summary>
        /// Compare an organization with an existing one and describe the changes
        /// </summary>
        /// <param name="newOrg"></param>
        /// <param name="existingOrg"></param>
        /// <param name="auditMessage"></param>
        /// <returns></returns>
        public bool GetOrganizationChanges(IQlmOrganizationInfo newOrg, QlmOrganization existingOrg, out string auditMessage)
        {
            List<string> changesList = new List<string>();
            auditMessage = String.Empty;

            // Sanity check and exit
            if ((newOrg == null) ||
                (existingOrg == null))
                return false;

            // Builds one flat audit string: this header, then one entry per differing field,
            // joined by commas without spaces. Renaming organization 7 from North to North Branch
            // gives: Update organization North [7],'Name': 'North' -> 'North Branch'.
            string orgInfo = string.Format("Update organization {0} [{1}]", existingOrg.Name, existingOrg.ID);

            // Log mods

            if (newOrg.Name != existingOrg.Name)
                changesList.Add(string.Format("'{0}': '{1}' -> '{2}'", "Name", (existingOrg.Name == null) ? "?" : existingOrg.Name, (newOrg.Name == null) ? "?" : newOrg.Name));

            // Numeric and boolean fields compare by value and are formatted as they stand, so -1
            // defaults appear as -1.
            if (newOrg.LookupCategoryID != existingOrg.LookupCategoryID)
                changesList.Add(string.Format("'{0}': '{1}' -> '{2}'", "LookupCategoryID", existingOrg.LookupCategoryID, newOrg.LookupCategoryID));

            if (newOrg.DefaultTemplate != existingOrg.DefaultTemplate)
                changesList.Add(string.Format("'{0}': '{1}' -> '{2}'", "DefaultTemplate", existingOrg.DefaultTemplate, newOrg.DefaultTemplate));

            if (newOrg.PortalUrl != existingOrg.PortalUrl)
                changesList.Add(string.Format("'{0}': '{1}' -> '{2}'", "PortalUrl", (existingOrg.PortalUrl == null) ? "?" : existingOrg.PortalUrl, (newOrg.PortalUrl == null) ? "?" : newOrg.PortalUrl));

            if (newOrg.PortalUsername != existingOrg.PortalUsername)   
                changesList.Add(string.Format("'{0}': '{1}' -> '{2}'", "PortalUsername", (existingOrg.PortalUsername == null) ? "?" : existingOrg.PortalUsername, (newOrg.PortalUsername == null) ? "?" : newOrg.PortalUsername));

            if (newOrg.PortalApiUrl != existingOrg.PortalApiUrl)
                changesList.Add(string.Format("'{0}': '{1}' -> '{2}'", "PortalApiUrl", (existingOrg.PortalApiUrl == null) ? "?" : existingOrg.PortalApiUrl, (newOrg.PortalApiUrl == null) ? "?" : newOrg.PortalApiUrl));

            if (newOrg.Inactive != existingOrg.Inactive)
                changesList.Add(string.Format("'{0}': '{1}' -> '{2}'", "Inactive", existingOrg.Inactive, newOrg.Inactive));

            // True only when at least one field differs; otherwise auditMessage stays empty and
            // false is returned.
            if (changesList.Count() > 0)
            {
                auditMessage = string.Concat(orgInfo, ",", string.Join(",", changesList));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Update the local DB using the XML multidoc - primarily used for customer portal manual update of license server
        /// </summary>
        /// <param name="auditTrailMgr"></param>
        public void TransferOrganizationToDb(QlmAuditTrailMgr auditTrailMgr)
        {
            // Each entry has its own try block, so a failure is written to QlmEventLog and the
            // loop moves to the next organization; nothing spans the entries as one unit.
            foreach (var org in qlmOrgs)
            {
                try
                {
                    // Check whether the organization is in the database
                    string auditMessage;
                    var dbCustomerOrgsTableAdapter = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();

                    if (qlmContext != null)
                    {
                        if (string.IsNullOrEmpty(qlmContext.SqlConnectionString) == false)
                            UpdateUtils.UpdateConnectionString(dbCustomerOrgsTableAdapter.Connection, qlmContext.SqlConnectionString);
                    }

                    // The lookup is nullable; only a value of exactly 0, or a negative in-memory
                    // ID, takes the create branch. A null result does not equal 0 and falls
                    // through to the delete or update branches.
                    int? orgID = dbCustomerOrgsTableAdapter.GetIDByOrganizationID(org.ID);

                    if ((orgID == 0) || (org.ID < 0))
                    {
                        // Create the organization
                        auditTrailMgr.LogEvent(381, string.Format("Creating organization [{0}] with ID [{1}]", org.Name, org.ID), qlmContext.User);
                        // The row receives the ID DbAddOrganization computes from the table's
                        // maximum, not org.ID, and if an organization with the same cleaned name
                        // already exists nothing is inserted. The return value is not checked
                        // here.
                        DbAddOrganization(org);
                    }
                    else if (org.Deleted)
                    {
                        // Unlink the customers and remove the organization
                        var tbl = new CalneLio.CustomersDsTableAdapters.CustomersTableAdapter();

                        if (qlmContext != null)
                        {
                            if (string.IsNullOrEmpty(qlmContext.SqlConnectionString) == false)
                                UpdateUtils.UpdateConnectionString(tbl.Connection, qlmContext.SqlConnectionString);
                        }

                        // The customer update runs before the organization row is deleted, so if
                        // it throws, the row stays in place and the catch logs the error.
                        tbl.UpdateOrganizationID(org.ID);

                        dbCustomerOrgsTableAdapter.DeleteQuery(org.ID);

                        auditTrailMgr.LogEvent(382, string.Format("Populating organization [{0}] with ID [{1}]", org.Name, org.ID), qlmContext.User);
                    }
                    else
                    {
                        // Update organization
                        var dbOrg = DbFindOrganization(org.ID);

                        if (dbOrg != null)
                        {
                            bool orgUpdates = GetOrganizationChanges(org, dbOrg, out auditMessage);
                            if (orgUpdates)
                                auditTrailMgr.LogEvent(383, auditMessage, qlmContext.User);
                        }

                        DbUpdateOrganization(org);
                    }
                }
                catch (Exception e) { QlmEventLog.AddLogEntry(e.Message); }
            }
        }

        /// <summary>
        /// Does organizationid exist
        /// </summary>
        /// <param name="orgID"></param>
        /// <returns></returns>
        public bool OrganizationIDExistsInXml(int orgID)
        {

            // Searches the in-memory list by exact ID, whatever its source, database or XML.
            if ((qlmOrgs != null) && (FindOrganization(orgID) != null))
                return true; // exists

            return false;
        }

        /// <summary>
        /// Add an organization to the object
        /// </summary>
        /// <param name="org"></param>
        public void AddOrganization(QlmOrganization org)
        {
            // No duplicate check; adding the same ID twice makes FindOrganization return whichever
            // entry comes first.
            qlmOrgs.Add(org);
        }

        public void DeleteOrganization(QlmOrganization org)
        {
            // List.Remove drops the first entry equal to org and does nothing when none is found.
            qlmOrgs.Remove(org);
        }

        /// <summary>
        /// Property for the organizations
        /// </summary>
        public List<QlmOrganization> Organizations
        {
            // The live list is returned, so callers that add or remove entries change what the
            // Find, save and transfer methods see.
            get { return qlmOrgs; }
        }

        /// <summary>
        /// Property for the last update time
        /// </summary>
        public DateTime LastUpdate
        {
            get { return lastUpdate; }
            set { lastUpdate = value; }
        }

        /// <summary>
        /// Load the organizations from an XML content block
        /// </summary>
        /// <param name="xmlContent"></param>
        /// <returns></returns>
        public bool LoadFromXmlContent(string xmlContent)
        {
            bool result = false;

            try
            {
                
                // A null string throws on Length, which the catch logs before returning false; an
                // empty string returns false without logging.
                if (xmlContent.Length == 0)
                    return false;

                // Get the organization nodes in the content
                var doc = new XmlDocument();
                // A null XmlResolver keeps XmlDocument from fetching external DTDs or entities the
                // content refers to.
                doc.XmlResolver = null;
                doc.LoadXml(xmlContent);
                result = LoadFromXmlDocument(doc);
            }
            catch (Exception e)
            {
                QlmEventLog.AddLogEntry(e, 25, "LoadFromXmlContent");
            }

            return result;
        }


        /// <summary>
        /// Load an XML configuration file to the engine
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool LoadFromXml(string filename)
        {
            bool result = false;

            try
            {
                
                // A missing file returns false without logging; only read or parse errors reach
                // the log.
                if (!File.Exists(filename))
                    return false;

                // Open the organizations node

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(filename);
                result = LoadFromXmlDocument(doc);
            }
            catch (Exception e)
            {
                QlmEventLog.AddLogEntry(e, 30, "LoadFromXml");
            }

            return result;
        }

        /// <summary>
        /// Load the organization from a DB
        /// </summary>
        /// <returns></returns>
        public bool LoadFromDb()
        {
            bool result = false;

            try
            {
                // The list is cleared before querying, so an empty result or an exception leaves
                // no organizations in memory and LastUpdate unchanged.
                qlmOrgs.Clear();
                var dbCustomerOrgsTableAdapter = new qryOrganizationsDsTableAdapters.qryOrganizationsTableAdapter();

                if (qlmContext != null)
                {
                    if (string.IsNullOrEmpty(qlmContext.SqlConnectionString) == false)
                        UpdateUtils.UpdateConnectionString(dbCustomerOrgsTableAdapter.Connection, qlmContext.SqlConnectionString);
                }

                qryOrganizationsDs.qryOrganizationsDataTable dataTable;
                dataTable = dbCustomerOrgsTableAdapter.GetData();

                // No rows gives false with event 80; any rows give true even if every one failed
                // to parse.
                if (dataTable.Rows.Count > 0)
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        // DbParseDataRow returns null on a parse error, and as in LoadFromDataSet
                        // that null is skipped.
                        QlmOrganization org = DbParseDataRow(row);
                        if (org != null)
                            qlmOrgs.Add(org);
                    }

                    result = true;
                    lastUpdate = QlmUtils.GetNow();
                }
                else
                    LogEvent(qlmContext, null, MODULE, 80, QlmApp.EventType.Information, MODULE, "", "No organizations found.");
            }
            catch (Exception e)
            {
                QlmEventLog.AddLogEntry(e, string.Format("Organization processing exception detail"), 70, MODULE);
            }

            return result;
        }

        /// <summary>
        /// Load the organizations from a dataset
        /// </summary>
        /// <param name="dataset"></param>
        /// <returns></returns>
        public bool LoadFromDataSet(string dataset)
        {
            bool result = false;

            try
            {
                // Unlike LoadFromDb and LoadFromXmlDocument, this does not clear the list, so rows
                // are appended to any already loaded. Only the first table is read, and a null
                // DataSet or one without tables still returns true and stamps LastUpdate.
                DataSet ds = QlmDataSetMgr.LoadDataSet(dataset);
                if (ds != null)
                {
                    if (ds.Tables.Count > 0)
                    {
                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            var org = DbParseDataRow(row);
                            if (org != null)
                                qlmOrgs.Add(org);
                        }
                    }
                }

                result = true;
                lastUpdate = QlmUtils.GetNow();
            }
            catch (Exception e)
            {
                QlmEventLog.AddLogEntry(e, string.Format("Unable to load organizations from the dataset"), 60, "LoadFromDataSet");
            }

            return result;
        }

        /// <summary>
        /// Retrieves a row value from a data row with bulletproofing
        /// </summary>
        /// <param name="row"></param>
        /// <param name="colName"></param>
        /// <returns></returns>
        private object GetRowValue(DataRow row, string colName)
        {
            object value = null;
            try
            {
                // A missing column and a DBNull value both give null, which DbParseDataRow reads
                // as use the default; any other error is swallowed the same way.
                if (row.Table.Columns.IndexOf(colName) != -1)
                {
                    if (row[colName] != System.DBNull.Value)
                        value = row[colName];
                }
            }
            catch { }

            return value;
        }

        /// <summary>
        /// Parse a line of text from the database
        /// </summary>
        /// <param name="row"></param>
        private QlmOrganization DbParseDataRow(DataRow row)
        {
            QlmOrganization org = null;

            try
            {
                // Defaults when a column is absent or null: ID and the two numeric references -1,
                // strings empty, inactive false.
                int orgID = -1;

                object value = GetRowValue(row, "OrganizationID");
                // The ID goes through Convert.ToInt32, so an int, a long or a numeric string all
                // convert; LookupCategoryID, DefaultTemplate and IsInactive are unboxed directly,
                // so a value of another type throws, the catch logs it, and the whole row yields
                // null.
                if (value != null)
                    orgID = Convert.ToInt32(value);

                string orgName = string.Empty;

                value = GetRowValue(row, "OrganizationName");
                if (value != null)
                    orgName = Convert.ToString(value);

                int mid = -1;
                value = GetRowValue(row, "LookupCategoryID");
                if (value != null)
                    mid = (int)value;

                int defaultTemplateId = -1;
                value = GetRowValue(row, "DefaultTemplate");
                if (value != null)
                    defaultTemplateId = (int)value;

                string subKey = string.Empty;
                value = GetRowValue(row, "SubscriptionKey");
                if (value != null)
                    subKey = Convert.ToString(value);

                string pUrl = string.Empty;
                value = GetRowValue(row, "PortalUrl");
                if (value != null)
                    pUrl = Convert.ToString(value);

                string pUser = string.Empty;
                value = GetRowValue(row, "PortalUsername");
                if (value != null)
                    pUser = Convert.ToString(value);

                string pPass = string.Empty;
                value = GetRowValue(row, "PortalPassword");
                if (value != null)
                    pPass = Convert.ToString(value);

                string pAi = string.Empty;
                value = GetRowValue(row, "PortalApiUrl");
                if (value != null)
                    pAi = Convert.ToString(value);

                bool iAct = false;
                value = GetRowValue(row, "IsInactive");
                if (value != null)
                    iAct = (bool)value;

                // SubscriptionKey and PortalUrl are not constructor arguments, so they are
                // assigned after construction; Deleted is not read from a row.
                org = new QlmOrganization(qlmContext, orgID, orgName, mid, defaultTemplateId,
                    pUser, pPass, pAi, iAct);

                org.SubscriptionKey = subKey;
                org.PortalUrl = pUrl;
            }
            catch (Exception e)
            {
                QlmEventLog.AddLogEntry(e, string.Format("Organization processing exception detail"), 65, "DbParseDataRow");
            }

            return org;
        }

        /// <summary>
        /// Load the organizations from an XML document
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public bool LoadFromXmlDocument(XmlDocument doc)
        {
            bool result = false;

            try
            {
                // Clearing first makes this a replace rather than a merge; if a node throws
                // partway, the catch returns false but keeps the organizations added before it.
                qlmOrgs.Clear();
                // Get the organization nodes in the content
                var nodeOrgs = doc.SelectNodes("QlmLicenseServer/Organizations/node()");

                foreach (XmlNode node in nodeOrgs)
                {
                    int orgID = XmlUtils.GetXmlIntValue(node, "ID", -1);
                    // OrganizationName is read directly, so a node without that attribute throws;
                    // the other values go through XmlUtils helpers with the defaults shown, -1 for
                    // numbers and empty or false otherwise.
                    string orgName = node.Attributes["OrganizationName"].Value;
                    string subscriptionKey = XmlUtils.GetSafeXmlValue(node, "SubscriptionKey", "");
                    bool inactive = false;
                    bool deleted = XmlUtils.GetXmlBoolValue(node, "Deleted", false);
                    string portalUsername = XmlUtils.GetSafeXmlValue(node, "PortalUsername", string.Empty);
                    string portalPassword = XmlUtils.GetSafeXmlValue(node, "PortalPassword", string.Empty);

                    int lookupCategoryId = XmlUtils.GetXmlIntValue(node, "LookupCategoryID", -1);
                    int defaultTemplate = XmlUtils.GetXmlIntValue(node, "DefaultTemplate", -1);

                    string portalApiUrl = XmlUtils.GetSafeXmlValue(node, "PortalApiUrl", String.Empty);

                    inactive = XmlUtils.GetXmlBoolValue(node, "Inactive", false);

                    QlmOrganization org = new QlmOrganization(qlmContext, orgID, orgName, lookupCategoryId, defaultTemplate,
                        portalUsername, portalPassword, portalApiUrl, inactive);

                    org.SubscriptionKey = subscriptionKey;
                    org.Deleted = deleted;

                    // Add to the collection

                    qlmOrgs.Add(org);
                }

                result = true;
                lastUpdate = QlmUtils.GetNow();
            }
            catch (Exception e)
            {
                QlmEventLog.AddLogEntry(e, 35, "LoadFromXmlDocument");
            }

            return result;
        }

        /// <summary>
        /// Write the organizations document to an XML writer
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="selectedOnly"></param>
        /// <param name="hasData"></param>
        private void AppendOrganizationXml(XmlTextWriter writer, bool selectedOnly, out bool hasData)
        {
            // hasData turns true once any organization is written, so CreateXml callers can tell
            // an empty document from one with entries.
            hasData = false;

            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            // Organizations is the document element here, while LoadFromXmlDocument reads
            // QlmLicenseServer/Organizations, so this output is read back by it only once placed
            // under a QlmLicenseServer element.
            writer.WriteStartElement("Organizations");

            foreach (QlmOrganization org in qlmOrgs)
            {
                try
                {
                    if (org != null)
                        if ((selectedOnly == false) || org.CheckedOut)
                        { 
                            hasData = true;

                            // Organization information

                            writer.WriteStartElement("Organization");
                            writer.WriteAttributeString("ID", Convert.ToString(org.ID));
                            writer.WriteAttributeString("OrganizationName", org.Name);

                            // SubscriptionKey is left out when empty; PortalPassword is not
                            // written by this method, though the dataset overload of SaveToXml
                            // writes it.
                            if (string.IsNullOrEmpty(org.SubscriptionKey) == false)
                                writer.WriteAttributeString("SubscriptionKey", org.SubscriptionKey);

                            // Numbers and booleans go through Convert.ToString, so a bool appears
                            // as True or False and an unset reference as -1.
                            writer.WriteAttributeString("Deleted", Convert.ToString(org.Deleted));
                            writer.WriteAttributeString("LookupCategoryID", Convert.ToString(org.LookupCategoryID));
                            writer.WriteAttributeString("DefaultTemplate", Convert.ToString(org.DefaultTemplate));
                            writer.WriteAttributeString("PortalUrl", org.PortalUrl);
                            writer.WriteAttributeString("PortalUsername", org.PortalUsername);
                            writer.WriteAttributeString("PortalApiUrl", org.PortalApiUrl);
                            writer.WriteAttributeString("Inactive", Convert.ToString(org.Inactive));

                            writer.WriteEndElement();
                        }
                }
                catch (Exception e) { QlmEventLog.AddLogEntry(e.Message); }
            }

            // WriteEndDocument closes any element still open before the flush.
            writer.WriteEndDocument();
            writer.Flush();
        }

        /// <summary>
        /// Save all organizations to an XML file
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool SaveToXml(string filename)
        {
            bool hasData;
            bool result = false;

            try
            {
                var writer = new XmlTextWriter(filename, System.Text.Encoding.UTF8);

                // hasData is ignored here, so the result is true even when the list is empty and
                // the file holds only the root element.
                AppendOrganizationXml(writer, false, out hasData);
                writer.Close();

                result = true;
            }
            catch (Exception e)
            {
                QlmEventLog.AddLogEntry(e, string.Format("Unable to save file [{0}]", filename), 10, "SaveToXml");
            }

            return result;
        }

        /// <summary>
        /// Create an XML block from the organizations
        /// </summary>
        /// <param name="selectedOnly"></param>
        /// <param name="hasData"></param>
        /// <returns></returns>
        public string CreateXml(bool selectedOnly, out bool hasData)
        {
            string s = string.Empty;
            hasData = false;

            try
            {
                byte[] buffer;
                // The XML is written to memory, then the stream is rewound and read whole into a
                // buffer decoded as UTF-8. The read has to follow AppendOrganizationXml's Flush,
                // or the buffer would miss data still held in the writer.
                var mStream = new MemoryStream();
                var writer = new XmlTextWriter(mStream, System.Text.Encoding.UTF8);

                AppendOrganizationXml(writer, selectedOnly, out hasData);

                mStream.Seek(0, SeekOrigin.Begin);
                buffer = new byte[mStream.Length];
                mStream.Read(buffer, 0, (int)mStream.Length);
                s = System.Text.Encoding.UTF8.GetString(buffer);

                writer.Close();
            }
            catch (Exception e)
            {
                QlmEventLog.AddLogEntry(e, string.Format("Organization processing exception detail"), 90, "CreateXml");
            }

            // On any exception the empty string is returned, though hasData may already be true by
            // then.
            return s;
        }

        /// <summary>
        /// Save all organizations to a file
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool SaveToXml(string filename, string dataSet)
        {
            bool result = false;

            try
            {
                // This overload ignores the in-memory list and writes straight from the dataset
                // given as a string, one Organization element per row of its first table.
                using var writer = new XmlTextWriter(filename, System.Text.Encoding.UTF8);

                writer.Formatting = Formatting.Indented;
                writer.WriteStartDocument();
                writer.WriteStartElement("Organizations");

                DataSet ds = QlmDataSetMgr.LoadDataSet(dataSet);

                if (ds != null)
                {
                    if (ds.Tables.Count > 0)
                    {
                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            writer.WriteStartElement("Organization");
                            // Every value comes through DbGetRawRowValue as text, so a missing
                            // column or DBNull gives an empty attribute; only the two portal
                            // credentials also pass through StrUtils.CleanString.
                            writer.WriteAttributeString("PortalUsername", StrUtils.CleanString(DbGetRawRowValue(row, "PortalUsername")));
                            writer.WriteAttributeString("PortalPassword", StrUtils.CleanString(DbGetRawRowValue(row, "PortalPassword")));
                            writer.WriteAttributeString("ID", DbGetRawRowValue(row, "OrganizationID"));
                            writer.WriteAttributeString("OrganizationName", DbGetRawRowValue(row, "OrganizationName"));
                            writer.WriteAttributeString("DefaultTemplate", DbGetRawRowValue(row, "DefaultTemplate"));
                            writer.WriteAttributeString("LookupCategoryID", DbGetRawRowValue(row, "LookupCategoryID"));
                            writer.WriteAttributeString("PortalApiUrl", DbGetRawRowValue(row, "PortalApiUrl"));
                            // The IsInactive column is written under the attribute name Inactive,
                            // the name LoadFromXmlDocument reads.
                            writer.WriteAttributeString("Inactive", DbGetRawRowValue(row, "IsInactive"));

                            writer.WriteEndElement();
                        }
                    }
                }
                writer.WriteEndDocument();
                writer.Close();
                result = true;
            }
            catch (Exception e)
            {
                QlmEventLog.AddLogEntry(e, string.Format("Unable to save customer file [{0}]", filename), 40, "SaveToXml");
            }

            return result;
        }

        /// <summary>
        /// Retrieves a raw row value from a data row with bulletproofing
        /// </summary>
        /// <param name="row"></param>
        /// <param name="colName"></param>
        /// <returns></returns>
        private string DbGetRawRowValue(DataRow row, string colName)
        {
            try
            {
                // Convert.ToString turns DBNull into an empty string; a missing column throws and
                // also ends in an empty string.
                return Convert.ToString(row[colName]);
            }
            catch { }
            return String.Empty;
        }

        private long DbGetRawRowLongValue(DataRow row, string colName)
        {
            try
            {
                // These helpers unbox exactly, so the requested type has to match the column: an
                // int column read here falls to -1, as do a missing column and DBNull.
                return (long)row[colName];
            }
            catch { }

            return -1;
        }

        private int DbGetRawRowIntValue(DataRow row, string colName)
        {
            try
            {
                return (int) row[colName];
            }
            catch { }

            return -1;
        }

        private DateTime DbGetRawRowDateTimeValue(DataRow row, string colName)
        {
            try
            {
                // A missing, null or non-DateTime value gives DateTime.MinValue.
                return (DateTime)row[colName];
            }
            catch { }

            return DateTime.MinValue;
        }

        private bool DbGetRawRowBoolValue(DataRow row, string colName)
        {
            try
            {
                // The false fallback cannot be told apart from a stored false.
                return(bool)row[colName];
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Find an organization by ID first, then by name
        /// </summary>
        /// <param name="orgID"></param>
        /// <param name="orgName"></param>
        /// <returns></returns>
        public QlmOrganization FindOrganization(int orgID, string orgName)
        {
            QlmOrganization org = null;

            // The ID is tried unless it is the FIND_EXISTING_ORGANIZATION marker; the name is
            // tried only when the ID found nothing and the name is non-empty. ID 5 with no match
            // and a name of North ends in the name search.
            if (orgID != (int)QlmOrganizationMgr.FIND_EXISTING_ORGANIZATION)
                org = FindOrganization(orgID);

            if (org == null)
            {
                if (String.IsNullOrEmpty(orgName) == false)
                    org = FindOrganization(orgName);
            }
            
            return org;
        }

        /// <summary>
        /// Find an organization by ID
        /// </summary>
        /// <param name="orgID"></param>
        /// <returns></returns>
        public QlmOrganization FindOrganization(int orgID)
        {
            foreach (QlmOrganization org in qlmOrgs)
            {
                // Linear scan where the first match wins; with duplicate IDs in the list, later
                // entries are never found.
                if (orgID == (int)org.ID)
                    return org;
            }

            return null;
        }

        /// <summary>
        /// Get organization by name
        /// </summary>
        /// <param name="orgName"></param>
        /// <returns></returns>
        public QlmOrganization FindOrganization(string orgName)
        {
            // The cut-off applies after cleaning: Harbor (6 characters) needs a whole,
            // case-insensitive match, while Harbor Ltd (10) can match as a substring.
            const int MIN_ORG_NAME_LEN = 8;

            if (String.IsNullOrEmpty(orgName) == false)
            {
                try
                {
                    // Lowercasing here makes the substring test case-insensitive; the whole-name
                    // test ignores case on its own. An organization with a null Name makes the
                    // substring test throw, and the empty catch then ends the whole search with
                    // null.
                    orgName = StrUtils.CleanString(orgName).ToLower();

                    foreach (QlmOrganization org in qlmOrgs)
                    {
                        // Short names are compared as a whole
                        if (orgName.Length < MIN_ORG_NAME_LEN)
                        {
                            if (string.Compare(orgName, org.Name, true) == 0)
                                return org;
                            continue;
                        }
                        // A name of MIN_ORG_NAME_LEN characters or more matches any organization
                        // whose name contains it, so "industries" finds the first of several such
                        // names in list order. A short name that misses the exact match skips
                        // this containment test.
                        if (org.Name.ToLower().Contains(orgName))
                            return org;
                    }
                }
                catch { }
            }

            return null;
        }

        /// <summary>
        /// Find the organization matching a company name or an email address
        /// </summary>
        /// <param name="company"></param>
        /// <param name="email"></param>
        /// <param name="tryAllOrgs"></param>
        /// <param name="useContactsToMatchDomain"></param>
        /// <returns></returns>
        public QlmOrganization FindMatchingDomain(string company, string email, bool tryAllOrgs, bool useContactsToMatchDomain)
        {
            // A null or empty list returns null before either strategy runs.
            if ((qlmOrgs == null) || (qlmOrgs.Count == 0))
                return null;

            // First try the name

            QlmOrganization org = null;
            if (string.IsNullOrEmpty(company) == false)
            {
                // The company goes through FindOrganization(string), so a name of eight or more
                // characters can match an organization by substring.
                org = FindOrganization(company);
                if (org != null)
                    return org;
            }

            // Try the email
            if (tryAllOrgs)
            {
                // Email matching runs only when tryAllOrgs is set and returns the first
                // organization in list order whose MatchEmail accepts the address; with tryAllOrgs
                // false, a name miss ends in null.
                foreach (QlmOrganization o in qlmOrgs)
                {
                    // MatchEmail will match the email to Organization domain/OrdID, or Organization customer's domain/OrdID
                    if (o.MatchEmail(email, useContactsToMatchDomain))
                        return o;
                }
            }

            return null;
        }

        /// <summary>
        /// Log an event
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="context"></param>
        /// <param name="source"></param>
        /// <param name="eventID"></param>
        /// <param name="type"></param>
        /// <param name="category"></param>
        /// <param name="user"></param>
        /// <param name="details"></param>
        public void LogEvent(
            QlmServerHelper.QlmContext qlmContext,
            Microsoft.AspNetCore.Http.HttpContext context,
            string source,
            int eventID,
            QlmApp.EventType type,
            string category,
            string user,
            string details)
        {
            // The try covers the whole write, so a logging failure never reaches the caller. The
            // qlmContext parameter, not the field, supplies the connection string.
            try
            {
                // Check logging level for errors
                int iType = (int)type;
                if ((loggingLevel & iType) == iType)
                {
                    var tbl = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();

                    if (qlmContext != null)
                    {
                        if (string.IsNullOrEmpty(qlmContext.SqlConnectionString) == false)
                            UpdateUtils.UpdateConnectionString(tbl.Connection, qlmContext.SqlConnectionString);
                    }

                    // An empty user is replaced by the connection details taken from the HTTP
                    // context, which come back empty when context is null.
                    if (string.IsNullOrEmpty(user))
                        user = ExtractConnection(context);

                    // Details pass through StrUtils.CleanString and the type is narrowed to short
                    // for the table.
                    tbl.InsertQuery(source, eventID, (short)type, new DateTime?(QlmUtils.GetNow()), category, user, StrUtils.CleanString(details));
                }
            }
            catch { }
        }

        /// <summary>
        /// Log an event
        /// </summary>
        /// <param name="context"></param>
        /// <param name="sqlConnectionString"></param>
        /// <param name="source"></param>
        /// <param name="eventID"></param>
        /// <param name="type"></param>
        /// <param name="category"></param>
        /// <param name="user"></param>
        /// <param name="details"></param>
        public static void LogEvent(     
            Microsoft.AspNetCore.Http.HttpContext context,
            string sqlConnectionString,
            string source,
            int eventID,
            QlmApp.EventType type,
            string category,
            string user,
            string details)
        {
            try
            {
                // Check logging level for errors
                int iType = (int)type;
                if ((loggingLevel & iType) == iType)
                {
                    var tbl = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                    // Unlike the instance overload, the connection string is applied without a
                    // null or empty check.
                    UpdateUtils.UpdateConnectionString(tbl.Connection, sqlConnectionString);

                    if (string.IsNullOrEmpty(user))
                        user = ExtractConnection(context);

                    tbl.InsertQuery(source, eventID, (short)type, new DateTime?(QlmUtils.GetNow()), category, user, StrUtils.CleanString(details));
                }
            }
            catch { }
        }

        /// <summary>
        /// Get connection info and IP Address from a context
        /// </summary>
        /// <param name="context"></param>
        static private string ExtractConnection(Microsoft.AspNetCore.Http.HttpContext context)
        {
            string c = string.Empty;

            if (context != null)
            {
                try
                {
                    var httpContext = context.Features.Get<IHttpConnectionFeature>();
                    // When the connection feature is absent, c becomes null, and appending a
                    // referer then yields just a bar and the header, since C# concatenation treats
                    // null as empty. With both present the result is the IP text, a bar, then the
                    // Referer header.
                    c = (httpContext == null) ? null : Convert.ToString(httpContext.RemoteIpAddress);
                }
                catch { }

                // Listing URL
                var referer = context.Request.Headers["Referer"].ToString();
                if (string.IsNullOrEmpty(referer) == false)
                    c += string.Format("|{0}", referer);
            }

            return c;
        }

        /// <summary>
        /// Get domain out of an email address
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public static string GetDomainFromEmail(string email)
        {
            var domain = string.Empty;
            if (!string.IsNullOrEmpty(email))
            {
                try
                {
                    // Find an ID on the @ sign - if email is input
                    int id = email.IndexOf('@');

                    if (id != -1)
                    {
                        domain = email.Substring(id + 1);
                        domain = "@" + domain;
                    }
                }
                catch { }
            }

            return domain;
        }
    }

    #endregion
}
