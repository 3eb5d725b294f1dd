/*
 * Keeps license-server organizations in two places: an in-memory list of QlmOrganization objects,
 * and database tables reached through typed table adapters. The list is filled from an
 * Organizations XML document (file or string), from a DataSet serialized as XML, or from a
 * database view. It is written back out in the same attribute layout that LoadFromXmlDocument
 * reads. TransferOrganizationToDb pushes the list into the database, adding, deleting or updating
 * each entry, and writes audit records whose change text comes from GetOrganizationChanges. Name,
 * ID and email-domain lookups search the list, while the Db-prefixed methods query the tables
 * directly; every event log write is filtered by the static loggingLevel bitmask.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using QlmApp;
using QlmLicenseLib;
using CalneLio;
using CalneLio.CustomerOrganizationsDSTableAdapters;
using CalneLio.CustomersDsTableAdapters;
using CalneLio.EventLogDsTableAdapters;
using CalneLio.qryOrganizationsDsTableAdapters;
using QlmUtils;
using QlmServerHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;

namespace QlmServerUtils
{
    public partial class QlmOrganizationMgr
    {
        /// <summary>
        /// Used as the prefix of the METHOD_NAME strings passed to logging, e.g.
        /// "QlmOrganizationMgr.LoadFromDb".
        /// </summary>
        const string CLASS_NAME = "QlmOrganizationMgr";
        /// <summary>
        /// Source of the connection string for every adapter and the context handed to each new
        /// QlmOrganization; when it is null or its connection string is empty, adapters keep
        /// whatever connection they were built with.
        /// </summary>
        private QlmContext qlmContext;
        /// <summary>
        /// Static, so one value filters event logging for every instance and for the static
        /// LogEvent overload alike; an event is written only when all bits of its type are set
        /// here.
        /// </summary>
        public static int loggingLevel = 3;

        // Special OrgID Value
        public const int FIND_EXISTING_ORGANIZATION = -1;
        /// <summary>
        /// FIND_EXISTING_ORGANIZATION shares the value -1 with the default ID given to
        /// organizations read without an OrganizationID, so FindOrganization(int, string) treats
        /// such an ID as "no ID" and goes straight to the name lookup.
        /// </summary>
        public const int AUTO_CREATE_ORGANIZATION = -2;
        public const int UNLINK_ORGANIZATION = -3;

        /// <summary>
        /// In-memory cache of organizations; LoadFromXmlDocument and LoadFromDb clear it before
        /// filling, while LoadFromDataSet appends to whatever it already holds.
        /// </summary>
        private List<QlmOrganization> organizations = new List<QlmOrganization>();
        /// <summary>
        /// Set to DateTime.UtcNow by each loader that succeeds, so it is in UTC; DateTime.MinValue
        /// means no load has succeeded yet.
        /// </summary>
        private DateTime lastUpdate = DateTime.MinValue;

        /// <summary>
        /// The list starts empty; lookups return null until one of the Load methods or
        /// AddOrganization has filled it.
        /// </summary>
        public QlmOrganizationMgr(QlmContext qlmContext)
        {
            this.qlmContext = qlmContext;
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers that add or remove items change what
        /// lookups, CreateXml and TransferOrganizationToDb see.
        /// </summary>
        public List<QlmOrganization> Organizations
        {
            get { return this.organizations; }
        }

        //last time the organization Dataset was read from a file or a Database
        public DateTime LastUpdate
        {
            get { return this.lastUpdate; }
            set { this.lastUpdate = value; }
        }

        //Database Methods
        public DataSet DbGetAllAOrganizations()
        {
            const string METHOD_NAME = "DbGetAllAOrganizations";

            // Each Db method builds its own adapter and swaps in the context's connection string
            // only when one is set, so no adapter or connection is shared between calls.
            var _customerOrganizationsTableAdapter = new CustomerOrganizationsTableAdapter();

            if (this.qlmContext != null)
            {
                if (!string.IsNullOrEmpty(this.qlmContext.ConnectionString))
                {
                    _customerOrganizationsTableAdapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
                }
            }
            // GetData returns every row of the organizations table with no filter.
            CustomerOrganizationsDS.CustomerOrganizationsDataTable dt = _customerOrganizationsTableAdapter.GetData();
            if (dt.Rows.Count > 0)
            {
                DataSet ds = new DataSet();

                // The rows are copied into an array because DataSet.Merge has an overload taking
                // DataRow[]; merging them creates a matching table inside the new DataSet.
                DataRow[] drs = new DataRow[dt.Rows.Count];

                int i = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    drs[i] = dr;
                    i++;
                }

                ds.Merge(drs);
                return ds;
            }

            // An empty table yields a logged warning and a null result, not an empty DataSet, so
            // callers must test for null.
            LogEvent(this.qlmContext, null, METHOD_NAME, 128, EventType.Warning, METHOD_NAME, "", "The dataset is empty.");
            return null;
        }

        public QlmOrganization DbFindOrganization(string organizationName)
        {
            // Trimming means " Acme " and "Acme" query the same name; a null name throws here
            // before any database call.
            organizationName = organizationName.Trim();

            var _customerOrganizationsTableAdapter = new CustomerOrganizationsTableAdapter();

            if (this.qlmContext != null)
            {
                if (!string.IsNullOrEmpty(this.qlmContext.ConnectionString))
                {
                    _customerOrganizationsTableAdapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
                }
            }

            // When several rows match, only the first is used.
            CustomerOrganizationsDS.CustomerOrganizationsDataTable dt = _customerOrganizationsTableAdapter.FindOrganizationByName(organizationName);
            QlmOrganization org = null;
            if (dt.Rows.Count > 0)
            {
                var dr = (CustomerOrganizationsDS.CustomerOrganizationsRow)dt.Rows[0];

                org = new QlmOrganization(this.qlmContext);
                this.SetOrganizationProperties(dr, org);
            }

            // Null means no row matched; nothing is added to the in-memory list.
            return org;
        }

        public QlmOrganization DbFindOrganization(int organizationID)
        {
            QlmOrganization org = null;
            var _customerOrganizationsTableAdapter = new CustomerOrganizationsTableAdapter();

            if (this.qlmContext != null)
            {
                if (!string.IsNullOrEmpty(this.qlmContext.ConnectionString))
                {
                    _customerOrganizationsTableAdapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
                }
            }

            // Same pattern as the name lookup but keyed on the ID; returns null when no row has
            // that ID.
            CustomerOrganizationsDS.CustomerOrganizationsDataTable dt = _customerOrganizationsTableAdapter.FindOrganizationByID(organizationID);
            if (dt.Rows.Count > 0)
            {
                var dr = (CustomerOrganizationsDS.CustomerOrganizationsRow)dt.Rows[0];

                org = new QlmOrganization(this.qlmContext);
                this.SetOrganizationProperties(dr, org);
            }

            return org;
        }

        /// <summary>
        /// Copies a table row onto org, assigning each nullable column only when it holds a value,
        /// so for a NULL column org keeps whatever its constructor set.
        /// </summary>
        private void SetOrganizationProperties(CustomerOrganizationsDS.CustomerOrganizationsRow organizationRow, QlmOrganization org)
        {
            // The cast to int lets OrganizationID be stored on org as an int whatever numeric type
            // the typed row exposes.
            org.OrganizationID = (int)organizationRow.OrganizationID;
            org.OrganizationName = organizationRow.OrganizationName;

            if (!organizationRow.IsPrimaryContactIDNull())
            {
                org.PrimaryContactID = organizationRow.PrimaryContactID;
            }

            if (!organizationRow.IsSecondaryContactIDNull())
            {
                org.SecondaryContactID = organizationRow.SecondaryContactID;
            }

            if (!organizationRow.IsUserGroupIDNull())
            {
                org.UserGroupID = organizationRow.UserGroupID;
            }
            if (!organizationRow.IsDomainsNull())
            {
                org.Domains = organizationRow.Domains;
            }
            if (!organizationRow.IsNotesNull())
            {
                org.OrganizationNotes = organizationRow.Notes;
            }
            if (!organizationRow.IsAllowOrganizationUsersToAcquireLicensesNull())
            {
                org.AllowOrganizationUsersToAcquireLicenses = organizationRow.AllowOrganizationUsersToAcquireLicenses;
            }
        }

        /// <summary>
        /// Reads from the organizations view rather than the table; the view supplies contact email
        /// columns, so this result has PrimaryContactEmail and SecondaryContactEmail set, not the
        /// contact IDs that DbFindOrganization sets.
        /// </summary>
        public QlmOrganization DbFindOrganizationFromView(int organizationID)
        {
            QlmOrganization org = null;
            var _qryOrganizationsTableAdapter = new qryOrganizationsTableAdapter();

            if (this.qlmContext != null)
            {
                if (!string.IsNullOrEmpty(this.qlmContext.ConnectionString))
                {
                    _qryOrganizationsTableAdapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
                }
            }

            qryOrganizationsDs.qryOrganizationsDataTable dt = _qryOrganizationsTableAdapter.FindOrganizationByID(organizationID);
            if (dt.Rows.Count > 0)
            {
                var dr = (qryOrganizationsDs.qryOrganizationsRow)dt.Rows[0];

                // ID and name are read unconditionally, so they must be non-null in the view row;
                // the other columns are optional.
                org = new QlmOrganization(this.qlmContext)
                {
                    OrganizationID = (int)dr.OrganizationID,
                    OrganizationName = dr.OrganizationName
                };

                if (!dr.IsPrimaryContactNull())
                {
                    org.PrimaryContactEmail = dr.PrimaryContact;
                }
                if (!dr.IsSecondaryContactNull())
                {
                    org.SecondaryContactEmail = dr.SecondaryContact;
                }
                if (!dr.IsUserGroupIDNull())
                {
                    org.UserGroupID = dr.UserGroupID;
                }
                if (!dr.IsDomainsNull())
                {
                    org.Domains = dr.Domains;
                }
                if (!dr.IsNotesNull())
                {
                    org.OrganizationNotes = dr.Notes;
                }
                if (!dr.IsAllowOrganizationUsersToAcquireLicensesNull())
                {
                    org.AllowOrganizationUsersToAcquireLicenses = dr.AllowOrganizationUsersToAcquireLicenses;
                }
            }

            return org;
        }

        /// <summary>
        /// Removes every organization row through the adapter's DeleteAll; the in-memory list is
        /// left as it is.
        /// </summary>
        public void DbDeleteAllOrganizations()
        {
            var _customerOrganizationsTableAdapter = new CustomerOrganizationsTableAdapter();

            if (this.qlmContext != null)
            {
                if (!string.IsNullOrEmpty(this.qlmContext.ConnectionString))
                {
                    _customerOrganizationsTableAdapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
                }
            }

            _customerOrganizationsTableAdapter.DeleteAll();
        }

        public void DbDeleteOrganization(IQlmOrganizationInfo org)
        {
            var _customerOrganizationsTableAdapter = new CustomerOrganizationsTableAdapter();

            if (this.qlmContext != null && !string.IsNullOrEmpty(this.qlmContext.ConnectionString))
            {
                _customerOrganizationsTableAdapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
            }

            // Deletes only the organization row; unlike the delete branch of
            // TransferOrganizationToDb it does not call ClearOrganization on the customers table
            // first.
            _customerOrganizationsTableAdapter.DeleteOrganization(org.OrganizationID);
        }
        /// <summary>
        /// Returns the adapter's result count, or 0 when the update throws;
        /// TransferOrganizationToDb treats a value above 0 as success before auditing.
        /// </summary>
        public int DbUpdateOrganization(IQlmOrganizationInfo org)
        {
            int res = 0;
            try
            {
                var _customerOrganizationsTableAdapter = new CustomerOrganizationsTableAdapter();

                if (this.qlmContext != null && !string.IsNullOrEmpty(this.qlmContext.ConnectionString))
                {
                    _customerOrganizationsTableAdapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
                }

                // All editable fields are sent, and OrganizationID comes last as the key of the
                // row to change; the row with that ID is overwritten with org's values whether or
                // not they differ.
                res = _customerOrganizationsTableAdapter.UpdateOrganization(org.OrganizationName, org.PrimaryContactID, org.SecondaryContactID, org.UserGroupID, org.OrganizationNotes, org.Domains, org.AllowOrganizationUsersToAcquireLicenses, org.OrganizationID);
            }
            catch(Exception ex)
            {
                // Failures are logged with the Information type, so they reach the event log only
                // when loggingLevel includes that type's bits.
                LogEvent(this.qlmContext, null, typeof(QlmOrganizationMgr).Name, 85, EventType.Information, "QlmOrganizationMgr.DbUpdateOrganization", "", ex.Message);
            }
            return res;
        }

        /// <summary>
        /// Compares seven fields of newOrg against existingOrg and builds one audit line listing
        /// each difference as "Field: old -&gt; new"; returns false, with an empty message, when
        /// either side is null or nothing differs.
        /// </summary>
        public bool GetOrganizationChanges(IQlmOrganizationInfo newOrg, QlmOrganization existingOrg, out string auditMessage)
        {
            List<string> changes = new List<string>();
            auditMessage = string.Empty;
            if (newOrg == null || existingOrg == null)
            {
                return false;
            }

            // The description uses the existing name and ID, so a rename is reported under the old
            // name.
            string orgDescription = $"Organization={existingOrg.OrganizationName} (ID: {existingOrg.OrganizationID})";
            // String fields use ordinal comparison, so a case-only edit such as "Acme" to "ACME"
            // counts as a change, and null differs from an empty string.
            if (!string.Equals(newOrg.OrganizationName, existingOrg.OrganizationName, StringComparison.Ordinal))
            {
                changes.Add("OrganizationName: " + (existingOrg.OrganizationName ?? "(null)") + " -> " + (newOrg.OrganizationName ?? "(null)"));
            }
            if (newOrg.PrimaryContactID != existingOrg.PrimaryContactID)
            {
                changes.Add($"PrimaryContactID: {existingOrg.PrimaryContactID} -> {newOrg.PrimaryContactID}");
            }
            if (newOrg.SecondaryContactID != existingOrg.SecondaryContactID)
            {
                changes.Add($"SecondaryContactID: {existingOrg.SecondaryContactID} -> {newOrg.SecondaryContactID}");
            }
            if (!string.Equals(newOrg.UserGroupID, existingOrg.UserGroupID, StringComparison.Ordinal))
            {
                changes.Add("UserGroupID: " + (existingOrg.UserGroupID ?? "(null)") + " -> " + (newOrg.UserGroupID ?? "(null)"));
            }
            if (!string.Equals(newOrg.OrganizationNotes, existingOrg.OrganizationNotes, StringComparison.Ordinal))
            {
                changes.Add("OrganizationNotes: " + (existingOrg.OrganizationNotes ?? "(null)") + " -> " + (newOrg.OrganizationNotes ?? "(null)"));
            }
            if (!string.Equals(newOrg.Domains, existingOrg.Domains, StringComparison.Ordinal))
            {
                changes.Add("Domains: " + (existingOrg.Domains ?? "(null)") + " -> " + (newOrg.Domains ?? "(null)"));
            }
            if (newOrg.AllowOrganizationUsersToAcquireLicenses != existingOrg.AllowOrganizationUsersToAcquireLicenses)
            {
                changes.Add($"AllowOrganizationUsersToAcquireLicenses: {existingOrg.AllowOrganizationUsersToAcquireLicenses} -> {newOrg.AllowOrganizationUsersToAcquireLicenses}");
            }

            // Example: existing "Acme" (ID 5) renamed to "Acme Ltd" with no other edits gives
            // "Organization=Acme (ID: 5); OrganizationName: Acme -> Acme Ltd" and returns true.
            if (changes.Count > 0)
            {
                auditMessage = orgDescription + "; " + string.Join("; ", changes);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes every organization in the in-memory list to the database, choosing per entry
        /// between add, delete and update, and records each action through auditTrailMgr, which
        /// must not be null.
        /// </summary>
        public void TransferOrganizationToDb(QlmAuditTrailMgr auditTrailMgr)
        {
            foreach (QlmOrganization org in this.Organizations)
            {
                // A fresh adapter is built for each organization, so each existence test and write
                // runs with the current context's connection string.
                var _customerOrganizationsTableAdapter = new CustomerOrganizationsTableAdapter();

                if (this.qlmContext != null)
                {
                    if (!string.IsNullOrEmpty(this.qlmContext.ConnectionString))
                    {
                        _customerOrganizationsTableAdapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
                    }
                }

                // The existence test runs before the Deleted test. So an organization that is
                // absent from the database, or has a negative ID (such as the -1 default from a
                // file with no OrganizationID attribute), is added, unless it is marked Deleted,
                // in which case it is skipped.
                if (_customerOrganizationsTableAdapter.OrganizationExists(org.OrganizationID) == 0 || org.OrganizationID < 0)
                {
                    if (org.Deleted) continue;
                    // The audit record is written before the insert, and DbAddOrganization's
                    // return value is discarded.
                    auditTrailMgr.AddAuditTrailRecord((int)EventLogMessage.Organization_Add, "Server Admin", $"Organization {org.OrganizationName ?? "(null)"} (ID: {org.OrganizationID}) was not found in the database, so was added", QlmContext.GetCallingUser(this.qlmContext));
                    _ = DbAddOrganization(org);
                }
                else if (org.Deleted)
                {
                    // A separate customers adapter is needed because the customer rows live in a
                    // different table from the organizations.
                    var customersTableAdapter = new CustomersTableAdapter();

                    if (this.qlmContext != null)
                    {
                        if (!string.IsNullOrEmpty(this.qlmContext.ConnectionString))
                        {
                            customersTableAdapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
                        }
                    }

                    // The customers table is cleared of this organization ID first, and only then
                    // is the organization row deleted and the deletion audited.
                    customersTableAdapter.ClearOrganization(org.OrganizationID);
                    _customerOrganizationsTableAdapter.DeleteOrganization(org.OrganizationID);
                    auditTrailMgr.AddAuditTrailRecord((int)EventLogMessage.Organization_Delete, "Server Admin", $"Organization {org.OrganizationName ?? "(null)"} (ID: {org.OrganizationID}) was marked for delete, so was deleted from the database", QlmContext.GetCallingUser(this.qlmContext));
                }
                else
                {
                    // The stored row is read before the update is sent, so existingOrg holds the
                    // old values that GetOrganizationChanges compares with org.
                    var existingOrg = DbFindOrganization(org.OrganizationID);
                    // The update is sent whether or not a difference was found and whether or not
                    // the row could be read. The audit record is written only when the row was
                    // read, a difference was found and the update succeeded.
                    int updated = DbUpdateOrganization(org);
                    if (existingOrg != null && updated > 0)
                    {
                        if (this.GetOrganizationChanges(org, existingOrg, out var auditMessage))
                        {
                            auditTrailMgr.AddAuditTrailRecord((int)EventLogMessage.Organization_Update, "Changed Property", auditMessage, QlmContext.GetCallingUser(this.qlmContext));
                        }
                    }
                }
            }
        }

        //Dataset Management
        //check if the organizationID exists already
        public bool OrganizationIDExistsInXml(int orgID)
        {
            // Searches only the in-memory list, not the database; an ID present in the database
            // but not yet loaded returns false.
            if (this.Organizations != null)
            {
                return this.FindOrganization(orgID) != null;
            }
            return false;
        }

        /// <summary>
        /// Appends without checking for an existing entry with the same ID, so duplicates are
        /// possible; FindOrganization(int) would then return the first one.
        /// </summary>
        public void AddOrganization(QlmOrganization org)
        {
            this.Organizations.Add(org);
        }

        /// <summary>
        /// List.Remove drops only the first entry equal to org and does nothing when there is none.
        /// </summary>
        public void DeleteOrganization(QlmOrganization org)
        {
            this.Organizations.Remove(org);
        }

        //methods to load the dataset
        public bool LoadFromXmlContent(string xmlContent)
        {
            // Parses an XML string and replaces the list with its organizations; an empty string
            // returns false without touching the list, and a null string throws inside the try and
            // also returns false.
            bool ret = false;
            try
            {
                if (xmlContent.Length > 0)
                {
                    var xmlDoc = new XmlDocument();
                    // Setting XmlResolver to null stops XmlDocument from fetching external DTDs or
                    // entities named in the input.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(xmlContent);
                    // Any parse error is caught below, leaving the list as it was, since
                    // LoadFromXmlDocument only clears it after parsing succeeded.
                    ret = this.LoadFromXmlDocument(xmlDoc);
                }
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "LoadFromXmlContent");
            }
            return ret;
        }

        /// <summary>
        /// A missing file returns false without logging; a load or parse error is logged and also
        /// returns false.
        /// </summary>
        public bool LoadFromXml(string filename)
        {
            const string METHOD_NAME = "LoadFromXml";
            bool ret = false;
            try
            {
                if (File.Exists(filename))
                {
                    var xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(filename);
                    ret = this.LoadFromXmlDocument(xmlDoc);
                }
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "Could not load file: ", METHOD_NAME);
            }
            return ret;
        }

        /// <summary>
        /// Replaces the list with the rows of the organizations view, sorted by name; returns true
        /// only when at least one row came back.
        /// </summary>
        public bool LoadFromDb()
        {
            const string METHOD_NAME = CLASS_NAME + ".LoadFromDb";

            bool ret = false;
            try
            {
                // The list is cleared before the query, so a failed or empty read leaves it empty
                // rather than holding the previous contents.
                this.Organizations.Clear();

                var orgTableAdapter = new qryOrganizationsTableAdapter();

                if (this.qlmContext != null)
                {
                    if (!string.IsNullOrEmpty(this.qlmContext.ConnectionString))
                    {
                        orgTableAdapter.Connection.ConnectionString = this.qlmContext.ConnectionString;
                    }
                }

                // Rows arrive sorted by name, so the list is in name order, and first-match
                // lookups such as FindOrganization(string) return the alphabetically first
                // candidate.
                qryOrganizationsDs.qryOrganizationsDataTable dt = orgTableAdapter.GetOrganizationsSortedByName();
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        Organizations.Add(this.ConvertDbDataRowToOrganization(dr));
                    }
                    ret = true;
                    this.LastUpdate = DateTime.UtcNow;
                }
                else
                {
                    // An empty view is logged as a warning and returns false; LastUpdate is not
                    // changed.
                    LogEvent(this.qlmContext, null, METHOD_NAME, 128, EventType.Warning, METHOD_NAME, "", "The dataset is empty.");
                }
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, string.Format("Could not load from database"), "", METHOD_NAME);
            }
            return ret;
        }

        /// <summary>
        /// Parses a DataSet from XML and appends one organization per row of its first table,
        /// without clearing the list first.
        /// </summary>
        public bool LoadFromDataSet(string dataset)
        {
            const string METHOD_NAME = CLASS_NAME + ".LoadFromDataSet";

            bool ret = false;
            try
            {
                DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataset);
                if (ds != null && ds.Tables.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        // Rows that fail conversion come back as null and are skipped rather than
                        // added.
                        QlmOrganization org = this.ConvertDbDataRowToOrganization(dr);
                        if (org != null)
                        {
                            this.Organizations.Add(org);
                        }
                    }
                }
                // Returns true even when the DataSet is null or has no tables, as long as nothing
                // threw; in that case nothing is added but LastUpdate still moves.
                ret = true;
                this.LastUpdate = DateTime.UtcNow;
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, string.Format("Could not load sent dataset", dataset), "", METHOD_NAME);
            }
            return ret;
        }

        /// <summary>
        /// Returns the column's value, or null when the column is absent or holds DBNull; any
        /// exception also gives null, so callers see missing and empty alike.
        /// </summary>
        private object GetField(DataRow dr, string field)
        {
            object o = null;
            try
            {
                if (dr.Table.Columns.Contains(field))
                {
                    if (dr.IsNull(field) == false)
                    {
                        o = dr[field];
                    }
                }
            }
            catch { }
            return o;
        }

        /// <summary>
        /// Builds an organization from a row of any table shape, reading each known column when
        /// present and using defaults otherwise; returns null if a conversion throws.
        /// </summary>
        private QlmOrganization ConvertDbDataRowToOrganization(DataRow dr)
        {
            QlmOrganization org = null;
            try
            {
                // Defaults when a column is absent or null: -1 for the three IDs, empty strings
                // for text fields and false for the license flag.
                var orgID = -1;
                object o = this.GetField(dr, "OrganizationID");
                if (o != null)
                {
                    // Convert.ToInt32 accepts several numeric types and numeric strings for
                    // OrganizationID, e.g. a long 42 or the string "42" both become 42.
                    orgID = Convert.ToInt32(o);
                }

                string organizationName = string.Empty;
                o = this.GetField(dr, "OrganizationName");
                if (o != null)
                {
                    organizationName = o.ToString();
                }

                int primaryContactID = -1;
                o = this.GetField(dr, "PrimaryContactID");
                if (o != null)
                {
                    // This is an unboxing cast, so the value must be a boxed Int32; a long, short
                    // or string here throws, and the whole row converts to null.
                    primaryContactID = (int)o;
                }

                int secondaryContactID = -1;
                o = this.GetField(dr, "SecondaryContactID");
                if (o != null)
                {
                    secondaryContactID = (int)o;
                }

                string primaryEmail = string.Empty;
                o = this.GetField(dr, "PrimaryContact");
                if (o != null)
                {
                    primaryEmail = o.ToString();
                }

                string secondaryEmail = string.Empty;
                o = this.GetField(dr, "SecondaryContact");
                if (o != null)
                {
                    secondaryEmail = o.ToString();
                }

                string notes = string.Empty;
                o = this.GetField(dr, "Notes");
                if (o != null)
                {
                    notes = o.ToString();
                }

                string domains = string.Empty;
                o = this.GetField(dr, "Domains");
                if (o != null)
                {
                    domains = o.ToString();
                }

                string userGroupID = string.Empty;
                o = this.GetField(dr, "UserGroupID");
                if (o != null)
                {
                    userGroupID = o.ToString();
                }

                bool allowOrganizationUsersToAcquireLicenses = false;
                o = this.GetField(dr, "AllowOrganizationUsersToAcquireLicenses");
                if (o != null)
                {
                    // Likewise the flag must be a boxed bool; a string such as "true" throws and
                    // the row yields null.
                    allowOrganizationUsersToAcquireLicenses = (bool)o;
                }

                // The emails are not constructor parameters, so they are set on the object after
                // it is built.
                org = new QlmOrganization(this.qlmContext, orgID, organizationName,
                            primaryContactID, secondaryContactID, notes,
                            domains, userGroupID, allowOrganizationUsersToAcquireLicenses);
                org.PrimaryContactEmail = primaryEmail;
                org.SecondaryContactEmail = secondaryEmail;
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, string.Format("Error converting DB data into a organization"), CLASS_NAME, "ConvertDbDataRowToOrganization");
            }
            return org;
        }

        /// <summary>
        /// Clears the list and rebuilds it from every /Organizations/Organization element, reading
        /// the attributes that CreateXmlDoc writes; returns false if any element throws.
        /// </summary>
        public bool LoadFromXmlDocument(XmlDocument doc)
        {
            const string METHOD_NAME = "LoadFromXmlDocument";

            bool ret = false;
            try
            {
                // Cleared before the loop, so an exception partway leaves only the elements read
                // so far and returns false.
                this.Organizations.Clear();

                // The XPath is absolute, so the root element must be Organizations; any other root
                // yields no nodes, an empty list and a true result.
                foreach (XmlNode node in doc.SelectNodes("/Organizations/Organization"))
                {
                    // A missing OrganizationID gives -1, which TransferOrganizationToDb treats as
                    // a new organization to add.
                    int OrganizationID = IsUtils.IsXmlUtils.GetInt32Attribute(node, "OrganizationID", -1);
                    // Name is read directly and is therefore required; an element without it
                    // throws a NullReferenceException that ends the whole load.
                    string organizationName = node.Attributes["Name"].Value;
                    // OrganizationNewID and Deleted are read only here and are not stored in the
                    // database tables by this class.
                    string organizationNewID = IsUtils.IsXmlUtils.GetStringAttribute(node, "OrganizationNewID", "");

                    bool allowOrganizationUsersToAcquireLicenses = false;
                    bool deleted = IsUtils.IsXmlUtils.GetBoolAttribute(node, "Deleted", false);
                    string notes = IsUtils.IsXmlUtils.GetStringAttribute(node, "Notes", String.Empty);
                    string domains = IsUtils.IsXmlUtils.GetStringAttribute(node, "Domains", String.Empty);

                    int primaryContactID = IsUtils.IsXmlUtils.GetInt32Attribute(node, "PrimaryContactID", -1);
                    int secondaryContactID = IsUtils.IsXmlUtils.GetInt32Attribute(node, "SecondaryContactID", -1);

                    var userGroupID = IsUtils.IsXmlUtils.GetStringAttribute(node, "UserGroupID", String.Empty);
                    allowOrganizationUsersToAcquireLicenses = IsUtils.IsXmlUtils.GetBoolAttribute(node, "AllowOrganizationUsersToAcquireLicenses", false);

                    var org = new QlmOrganization(this.qlmContext, OrganizationID, organizationName, primaryContactID, secondaryContactID, notes, domains, userGroupID, allowOrganizationUsersToAcquireLicenses);
                    org.OrganizationNewID = organizationNewID;
                    org.Deleted = deleted;
                    this.Organizations.Add(org);
                }
                ret = true;
                this.LastUpdate = DateTime.UtcNow;
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "Error converting XML data to organization", METHOD_NAME);
            }
            return ret;
        }

        /// <summary>
        /// Writes the Organizations document shared by SaveToXml and CreateXml; hasData reports
        /// whether at least one organization was written, and the writer is flushed but not closed,
        /// so the caller owns it.
        /// </summary>
        private void CreateXmlDoc(XmlTextWriter xwriter, bool selectedOnly, out bool hasData)
        {
            hasData = false;
            xwriter.Formatting = Formatting.Indented;
            // The declaration is written as a processing instruction by hand, with its own
            // encoding text.
            xwriter.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
            xwriter.WriteStartElement("Organizations");
            foreach (QlmOrganization org in this.Organizations)
            {
                try
                {
                    // Null entries are skipped; with selectedOnly set, so is every organization
                    // whose Selected flag is false.
                    if (org == null || (selectedOnly && !org.Selected))
                    {
                        continue;
                    }

                    hasData = true;
                    xwriter.WriteStartElement("Organization");
                    // The attribute names match those LoadFromXmlDocument reads, so a file saved
                    // here loads back with the same IDs, names, flags and Deleted state.
                    xwriter.WriteAttributeString("OrganizationID", org.OrganizationID.ToString());
                    xwriter.WriteAttributeString("Name", org.OrganizationName);
                    // OrganizationNewID is omitted when empty; the loader then defaults it to an
                    // empty string, so the round trip keeps the value.
                    if (!string.IsNullOrEmpty(org.OrganizationNewID))
                    {
                        xwriter.WriteAttributeString("OrganizationNewID", org.OrganizationNewID);
                    }

                    // Booleans are written with ToString, giving "True" or "False".
                    xwriter.WriteAttributeString("Deleted", org.Deleted.ToString());
                    xwriter.WriteAttributeString("PrimaryContactID", org.PrimaryContactID.ToString());
                    xwriter.WriteAttributeString("SecondaryContactID", org.SecondaryContactID.ToString());
                    xwriter.WriteAttributeString("UserGroupID", org.UserGroupID);
                    xwriter.WriteAttributeString("Notes", org.OrganizationNotes);
                    xwriter.WriteAttributeString("Domains", org.Domains);
                    xwriter.WriteAttributeString("AllowOrganizationUsersToAcquireLicenses", org.AllowOrganizationUsersToAcquireLicenses.ToString());
                    xwriter.WriteEndElement();
                }
                catch (Exception ex)
                {
                    // A failure on one organization is written to the console only, and the loop
                    // goes on to the next entry.
                    Console.WriteLine(ex.Message);
                }
            }
            // WriteFullEndElement writes an explicit closing tag, so an empty list still produces
            // an opening and a closing Organizations tag rather than a self-closing element.
            xwriter.WriteFullEndElement();
            xwriter.Flush();
        }

        /// <summary>
        /// Writes the whole list, ignoring Selected, to filename, overwriting any existing file;
        /// returns false if the file cannot be created or written.
        /// </summary>
        public bool SaveToXml(string filename)
        {
            const string METHOD_NAME = "SaveToXml";

            bool ret = false;
            try
            {
                var xwriter = new XmlTextWriter(filename, Encoding.UTF8);
                // hasData is not used here, so an empty list still produces a file holding an
                // empty Organizations element.
                this.CreateXmlDoc(xwriter, false, out var hasData);
                xwriter.Close();
                ret = true;
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, string.Format("Exception saving organizations to file \"{0}\"", filename), "", METHOD_NAME);
            }
            return ret;
        }

        /// <summary>
        /// Builds the same document in memory and returns it as a string; on failure it returns an
        /// empty string with hasData left as CreateXmlDoc set it.
        /// </summary>
        public string CreateXml(bool selectedOnly, out bool hasData)
        {
            string xmlstr = string.Empty;
            hasData = false;

            try
            {
                var ms = new MemoryStream();
                var xwriter = new XmlTextWriter(ms, Encoding.UTF8);
                this.CreateXmlDoc(xwriter, selectedOnly, out hasData);

                // CreateXmlDoc flushed the writer, so the bytes are in the stream; rewinding to 0
                // is needed, or ReadToEnd would start at the end and return nothing.
                ms.Position = 0;
                xmlstr = new StreamReader(ms).ReadToEnd();

                xwriter.Close();
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, string.Format("Exception saving organizations to xml string"), "", "CreateXml");
            }
            return xmlstr;
        }

        /// <summary>
        /// load from one format and save to xml in QLM dataset format
        /// </summary>
        public bool SaveToXml(string filename, string dataSet)
        {
            const string METHOD_NAME = "SaveToXml";

            // Converts a DataSet serialized as XML straight into an Organizations file, one
            // element per row of its first table, without touching the in-memory list.
            DataSet ds = null;
            bool ret = false;
            try
            {
                // The using declaration disposes the writer when the method exits, including when
                // an exception is caught below.
                using var xwriter = new XmlTextWriter(filename, Encoding.UTF8);
                xwriter.Formatting = Formatting.Indented;
                xwriter.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
                xwriter.WriteStartElement("Organizations");

                // The DataSet is parsed after the root element is opened; a null or table-less
                // result still produces a file with an empty Organizations element.
                ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);

                if (ds != null && ds.Tables.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        xwriter.WriteStartElement("Organization");
                        // Only the two ID columns are trimmed; the other values are written as
                        // they are.
                        xwriter.WriteAttributeString("OrganizationID", this.GetColumnText(row, "OrganizationID").Trim());
                        xwriter.WriteAttributeString("PrimaryContactID", this.GetColumnText(row, "PrimaryContactID").Trim());
                        xwriter.WriteAttributeString("SecondaryContactID", this.GetColumnText(row, "SecondaryContactID"));
                        xwriter.WriteAttributeString("OrganizationNotes", this.GetColumnText(row, "OrganizationNotes"));
                        xwriter.WriteAttributeString("Domains", this.GetColumnText(row, "Domains"));
                        xwriter.WriteAttributeString("UserGroupID", this.GetColumnText(row, "UserGroupID"));
                        xwriter.WriteAttributeString("Name", this.GetColumnText(row, "OrganizationNewID"));
                        xwriter.WriteAttributeString("OrganizationName", this.GetColumnText(row, "OrganizationName"));
                        xwriter.WriteEndElement();
                    }
                }
                xwriter.WriteFullEndElement();
                xwriter.Close();

                ret = true;
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, string.Format("Exception saving organizations to file \"{0}\"", filename), "", METHOD_NAME);
            }
            return ret;
        }

        /// <summary>
        /// Returns the column's text; a missing column throws inside and yields an empty string,
        /// and a DBNull value's ToString also gives an empty string.
        /// </summary>
        private string GetColumnText(DataRow dr, string property)
        {
            try { return dr[property].ToString(); }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Looks up by ID first, unless the ID is FIND_EXISTING_ORGANIZATION (-1), and falls back
        /// to the name when no ID match is found and the name is non-empty.
        /// </summary>
        public QlmOrganization FindOrganization(int orgID, string orgName)
        {
            QlmOrganization org = null;
            if (orgID != FIND_EXISTING_ORGANIZATION)
            {
                org = this.FindOrganization(orgID);
            }
            if (org == null)
            {
                if (!string.IsNullOrEmpty(orgName))
                {
                    org = this.FindOrganization(orgName);
                }
            }
            return org;
        }

        /// <summary>
        /// Linear scan of the list returning the first entry with this ID, or null; list order
        /// decides which of any duplicates is returned.
        /// </summary>
        public QlmOrganization FindOrganization(int orgID)
        {
            QlmOrganization foundOrg = null;
            foreach (QlmOrganization org in this.Organizations)
            {
                if (org.OrganizationID == orgID)
                {
                    foundOrg = org;
                    break;
                }
            }
            return foundOrg;
        }
        /// <summary>
        /// Matches a name against the list, returning the first organization in list order that
        /// matches, or null.
        /// </summary>
        public QlmOrganization FindOrganization(string orgName)
        {
            // Names shorter than 8 characters after trimming must match a whole organization name,
            // ignoring case; names of 8 or more match any organization whose name starts with
            // them.
            int minNameLength = 8;
            if (!string.IsNullOrEmpty(orgName))
            {
                try
                {
                    // Trimming and lowering happen once, before the loop, so both the equality
                    // test and the prefix test use the normalized name.
                    orgName = orgName.Trim().ToLower();
                    foreach (QlmOrganization o in Organizations)
                    {
                        // Example: "acme" matches only an organization named "Acme" (any case),
                        // while "acme cor" matches "Acme Corporation" and also "ACME CORP EU",
                        // whichever comes first; an organization with a null name makes the prefix
                        // test throw, which the empty catch turns into a null result.
                        if (orgName.Length < minNameLength)
                        {
                            if (string.Compare(orgName, o.OrganizationName, true) == 0)
                            {
                                return o;
                            }
                        }
                        else if (o.OrganizationName.ToLower().StartsWith(orgName))
                        {
                            return o;
                        }
                    }
                }
                catch { }
            }
            return null;
        }

        //organization matching method
        public QlmOrganization FindMatchingDomain(string company, string email, bool tryAllOrgs, bool useContactsToMatchDomain)
        {
            // An empty or null list returns null at once, before the company or email is examined.
            if (Organizations == null || Organizations.Count == 0)
            {
                return null;
            }

            QlmOrganization foundOrg = null;
            if (!string.IsNullOrEmpty(company))
            {
                // The company name is tried first, with FindOrganization(string)'s exact-or-prefix
                // rules, and wins over any domain match.
                foundOrg = this.FindOrganization(company);
                if (foundOrg != null)
                {
                    return foundOrg;
                }
            }
            // Only when tryAllOrgs is set are organizations checked by email domain; the first one
            // whose CheckDomainMatch accepts the email is returned.
            if (tryAllOrgs)
            {
                foreach (QlmOrganization o in Organizations)
                {
                    if (o.CheckDomainMatch(email, useContactsToMatchDomain))
                    {
                        return o;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Writes one row to the event log table when the type passes the loggingLevel filter,
        /// using the context's connection string when it is set; every exception is swallowed, so
        /// logging never fails the caller.
        /// </summary>
        public void LogEvent(QlmContext qlmContext, HttpContext context, string source, int eventID, EventType type, string category, string user, string details)
        {
            try
            {
                int nType = (int)type;
                // The type passes only when all its bits are set in loggingLevel; e.g. with
                // loggingLevel 3, a type valued 2 passes because 3 & 2 = 2, while a type valued 4
                // is dropped because 3 & 4 = 0.
                if ((QlmOrganizationMgr.loggingLevel & nType) != nType)
                {
                    return;
                }

                var theTableAdapter = new EventLogTableAdapter();
                if (qlmContext != null && !string.IsNullOrEmpty(qlmContext.ConnectionString))
                {
                    theTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                }

                // When no user is given, the caller's IP and identity name are taken from the HTTP
                // context, or an empty string when context is null.
                if (string.IsNullOrEmpty(user))
                {
                    user = QlmOrganizationMgr.GetCallingUser(context);
                }

                // The time is stored as UTC; details is trimmed, so a null details throws here and
                // the event is silently not written.
                _ = theTableAdapter.AddEvent(source, eventID, (short)(EventType)type, DateTime.UtcNow, category, user, details.Trim());
            }
            catch { }
        }

        /// <summary>
        /// Same as the instance overload, but takes the connection string directly and assigns it
        /// even when null or empty.
        /// </summary>
        public static void LogEvent(HttpContext context, string sqlConnectionString, string source, int eventID,
                                    EventType type, string category, string user, string details)
        {
            try
            {
                int nType = (int)type;
                if ((QlmOrganizationMgr.loggingLevel & nType) != nType)
                {
                    return;
                }

                var theTableAdapter = new EventLogTableAdapter();
                theTableAdapter.Connection.ConnectionString = sqlConnectionString;
                if (string.IsNullOrEmpty(user))
                {
                    user = QlmOrganizationMgr.GetCallingUser(context);
                }

                _ = theTableAdapter.AddEvent(source, eventID, (short)(EventType)type, DateTime.UtcNow, category, user, details.Trim());
            }
            catch { }
        }

        /// <summary>
        /// Builds "IP / name" from the HTTP request, each part only when available; a null context
        /// gives an empty string.
        /// </summary>
        private static string GetCallingUser(HttpContext context)
        {
            string user = string.Empty;
            if (context != null)
            {
                try
                {
                    // If the connection feature is missing, the null-conditional chain yields
                    // null; if it exists but has no remote address, ToString throws, the catch
                    // keeps the empty string, and the result can start with " / ".
                    user = context.Features.Get<IHttpConnectionFeature>()?.RemoteIpAddress.ToString();
                }
                catch { }

                // Appended only when the request carries an authenticated name, so an anonymous
                // caller gives the IP alone.
                if (!string.IsNullOrEmpty(context.User.Identity.Name))
                {
                    user = user + " / " + context.User.Identity.Name;
                }
            }
            return user;
        }

        public static string GetDomainFromEmail(string email)
        {
            //user@domain => @domain
            string retdomain = string.Empty;
            if (!string.IsNullOrEmpty(email))
            {
                try
                {
                    int pos = email.IndexOf('@');
                    if (pos != -1)
                    {
                        retdomain = email.Substring(pos + 1);
                        retdomain = "@" + retdomain;
                    }
                }
                catch { }
            }
            return retdomain;
        }


    }

}
