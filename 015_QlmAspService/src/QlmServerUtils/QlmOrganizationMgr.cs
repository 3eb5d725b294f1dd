/*
 * Keeps an in-memory list of QlmOrganization objects and moves organization records between that
 * list, the database, XML files or strings, and serialized DataSets. The Db* methods work directly
 * on the database through typed table adapters. Each adapter uses the context's SQL connection
 * string when one is set. The Load* methods refill or extend the list and set LastUpdate when they
 * succeed. FindOrganization and FindMatchingDomain search only that list, and
 * TransferOrganizationToDb pushes each listed organization back to the database, inserting,
 * updating or removing rows and writing audit entries. Most failures are logged through LogEvent
 * or CbsLog and turned into a null, false, 0 or -1 result rather than thrown.
 */
using QlmLicenseLib;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using AspNetCore = Microsoft.AspNetCore;
using CalneLio.CustomerOrganizationsDSTableAdapters;
using CalneLio.CustomersDsTableAdapters;
using CalneLio.EventLogDsTableAdapters;
using CalneLio.qryOrganizationsDsTableAdapters;

namespace QlmServerUtils
{
    /// <summary>
    /// The Db* methods read and write the database directly and never touch the organizations list,
    /// so the list and the tables change independently.
    /// </summary>
    public class QlmOrganizationMgr
    {
        private const string SOURCE = "QlmOrganizationMgr";

        /// <summary>
        /// May be null. Every adapter in this class keeps its own built-in connection string unless
        /// this context exists and has a non-empty SqlConnectionString, which is then copied onto
        /// the adapter before any query runs.
        /// </summary>
        private QlmServerHelper.QlmContext qlmContext = null;

        /// <summary>
        /// Sentinel IDs passed in place of a real organization ID. Within this class only
        /// FIND_EXISTING_ORGANIZATION is tested, by FindOrganization(int, string), where it means
        /// skip the ID lookup and search by name.
        /// </summary>
        public const int FIND_EXISTING_ORGANIZATION = -1;
        public const int AUTO_CREATE_ORGANIZATION = -2;
        public const int UNLINK_ORGANIZATION = -3;

        /// <summary>
        /// Bit mask shared by every instance and both LogEvent overloads: an event is written only
        /// when all bits of its type value are also set here. With 3, a type valued 1 or 2 passes,
        /// while a type valued 4 gives 3 &amp; 4 = 0 and is dropped.
        /// </summary>
        public static int loggingLevel = 3;

        /// <summary>
        /// The in-memory cache that the Load* methods fill, the Find* methods search, and
        /// TransferOrganizationToDb and the XML writers walk. Organizations returns this same
        /// instance, so changes made by callers change the cache itself.
        /// </summary>
        private List<QlmOrganization> organizations = new List<QlmOrganization>();
        /// <summary>
        /// Stays DateTime.MinValue until a load succeeds; the loaders then set it to UtcNow, not
        /// local time.
        /// </summary>
        private DateTime lastUpdate = DateTime.MinValue;

        /// <summary>
        /// Stores the context as given; nothing is loaded here, so the list starts empty until a
        /// Load* or AddOrganization call.
        /// </summary>
        public QlmOrganizationMgr(QlmServerHelper.QlmContext qlmContext)
        {
            this.qlmContext = qlmContext;
        }

        /// <summary>
        /// Returns a DataSet holding one table copied from the adapter's full query, or null after
        /// logging event 80 when the query yields no rows. Adapter exceptions are not caught here
        /// and reach the caller.
        /// </summary>
        public DataSet DbGetAllAOrganizations()
        {
            DataSet dsRet = null;
            DataRow[] rows;
            int rowIndex;

            CustomerOrganizationsTableAdapter adapter = new CustomerOrganizationsTableAdapter();
            if (this.qlmContext != null)
            {
                if (!string.IsNullOrEmpty(this.qlmContext.SqlConnectionString))
                {
                    adapter.Connection.ConnectionString = this.qlmContext.SqlConnectionString;
                }
            }
            CustomerOrganizationsDS.CustomerOrganizationsDataTable organizations = adapter.GetAllRecords();
            if (organizations.Rows.Count > 0)
            {
                dsRet = new DataSet();
                // CopyToDataTable works on a sequence of rows, so they are gathered into an array
                // first; the resulting table is a new copy, not the adapter's typed table.
                rows = new DataRow[organizations.Rows.Count];
                rowIndex = 0;
                foreach (DataRow row in organizations.Rows)
                {
                    rows[rowIndex] = row;
                    rowIndex++;
                }

                dsRet.Tables.Add(rows.CopyToDataTable());
            }
            else
            {
                LogEvent(this.qlmContext, null, Process.GetCurrentProcess().ProcessName, 80, QlmApp.EventType.Information, Process.GetCurrentProcess().ProcessName, "", "No organizations defined");
            }

            return dsRet;
        }

        /// <summary>
        /// Looks up by the normalized name and builds a QlmOrganization from the first matching
        /// row, or returns null when nothing matches. Adapter exceptions propagate to the caller.
        /// </summary>
        public QlmOrganization DbFindOrganization(string organizationName)
        {
            CustomerOrganizationsTableAdapter adapter;
            CustomerOrganizationsDS.CustomerOrganizationsRow row;
            QlmOrganization qlmOrg = null;

            organizationName = QlmStringUtils.Normalize(organizationName);

            adapter = new CustomerOrganizationsTableAdapter();

            if (this.qlmContext != null)
            {
                if (!string.IsNullOrEmpty(this.qlmContext.SqlConnectionString))
                {
                    adapter.Connection.ConnectionString = this.qlmContext.SqlConnectionString;
                }
            }
            CustomerOrganizationsDS.CustomerOrganizationsDataTable organizations = adapter.GetCustomerByName(organizationName);
            if (organizations.Rows.Count > 0)
            {
                // Only the first row is used; any further rows returned for the same name are
                // ignored.
                row = (CustomerOrganizationsDS.CustomerOrganizationsRow)organizations.Rows[0];

                qlmOrg = new QlmOrganization(qlmContext);
                DbPopulateOrganizationRow(row, qlmOrg);
            }
            return qlmOrg;
        }

        /// <summary>
        /// Same lookup as the name overload but by CustomerID, returning null when no row has that
        /// ID.
        /// </summary>
        public QlmOrganization DbFindOrganization(int organizationID)
        {
            CustomerOrganizationsDS.CustomerOrganizationsRow row;
            QlmOrganization qlmOrg = null;

            CustomerOrganizationsTableAdapter adapter = new CustomerOrganizationsTableAdapter();

            if (this.qlmContext != null)
            {
                if (!string.IsNullOrEmpty(this.qlmContext.SqlConnectionString))
                {
                    adapter.Connection.ConnectionString = this.qlmContext.SqlConnectionString;
                }
            }
            CustomerOrganizationsDS.CustomerOrganizationsDataTable organizations = adapter.GetCustomerByID(organizationID);
            if (organizations.Rows.Count > 0)
            {
                row = (CustomerOrganizationsDS.CustomerOrganizationsRow)organizations.Rows[0];

                qlmOrg = new QlmOrganization(qlmContext);
                DbPopulateOrganizationRow(row, qlmOrg);
            }
            return qlmOrg;
        }

        /// <summary>
        /// Copies a table row into the object. The six optional columns are assigned only when
        /// their Is...Null check is false, so a database null leaves whatever value the object
        /// already holds.
        /// </summary>
        private void DbPopulateOrganizationRow(CustomerOrganizationsDS.CustomerOrganizationsRow row, QlmOrganization qlmOrg)
        {
            qlmOrg.OrgID = (int)row.CustomerID;
            qlmOrg.Name = row.Name;

            if (!row.IsMaxDaysTrialNull()) qlmOrg.MaxDaysTrial = row.MaxDaysTrial;
            if (!row.IsMaxConcurrentLicensesNull()) qlmOrg.MaxConcurrentLicenses = row.MaxConcurrentLicenses;
            if (!row.IsPublicIDListNull()) qlmOrg.PublicIDList = row.PublicIDList;
            if (!row.IsAllowedDigestServerIDListNull()) qlmOrg.AllowedDigestServerIdList = row.AllowedDigestServerIDList;
            if (!row.IsAllowedActivationServerIDListNull()) qlmOrg.AllowedActivationServerIdList = row.AllowedActivationServerIDList;
            if (!row.IsIsPublicNull()) qlmOrg.IsPublic = row.IsPublic;
        }

        /// <summary>
        /// Reads through the qryOrganizations adapter instead of CustomerOrganizations. This path
        /// fills LockoutToken and ContactNames but never sets MaxDaysTrial or
        /// MaxConcurrentLicenses; those limits come from DbFindOrganization.
        /// </summary>
        public QlmOrganization DbFindOrganizationFromView(int organizationID)
        {
            qryOrganizationsDs.qryOrganizationsRow row;
            QlmOrganization qlmOrg = null;

            qryOrganizationsTableAdapter adapter = new qryOrganizationsTableAdapter();

            if (this.qlmContext != null)
            {
                if (!string.IsNullOrEmpty(this.qlmContext.SqlConnectionString))
                {
                    adapter.Connection.ConnectionString = this.qlmContext.SqlConnectionString;
                }
            }
            qryOrganizationsDs.qryOrganizationsDataTable organizations = adapter.GetCustomerByID(organizationID);
            if (organizations.Rows.Count > 0)
            {
                row = (qryOrganizationsDs.qryOrganizationsRow)organizations.Rows[0];

                qlmOrg = new QlmOrganization(qlmContext);
                qlmOrg.OrgID = (int)row.CustomerID;
                qlmOrg.Name = row.Name;

                if (!row.IsLockoutTokenNull()) qlmOrg.LockoutToken = row.LockoutToken;
                if (!row.IsContactNamesNull()) qlmOrg.ContactNames = row.ContactNames;
                if (!row.IsPublicIDListNull()) qlmOrg.PublicIDList = row.PublicIDList;
                if (!row.IsAllowedDigestServerIDListNull()) qlmOrg.AllowedDigestServerIdList = row.AllowedDigestServerIDList;
                if (!row.IsAllowedActivationServerIDListNull()) qlmOrg.AllowedActivationServerIdList = row.AllowedActivationServerIDList;
                if (!row.IsIsPublicNull()) qlmOrg.IsPublic = row.IsPublic;
            }
            return qlmOrg;
        }

        /// <summary>
        /// Calls the adapter's DeleteAll with no further check and lets any exception reach the
        /// caller; the in-memory list is left as it was.
        /// </summary>
        public void DbDeleteAllOrganizations()
        {
            CustomerOrganizationsTableAdapter adapter = new CustomerOrganizationsTableAdapter();

            if (this.qlmContext != null)
            {
                if (!string.IsNullOrEmpty(this.qlmContext.SqlConnectionString))
                {
                    adapter.Connection.ConnectionString = this.qlmContext.SqlConnectionString;
                }
            }
            adapter.DeleteAll();
        }

        /// <summary>
        /// Deletes by org.OrgID alone, so org must not be null; its other fields are ignored, and
        /// exceptions propagate.
        /// </summary>
        public void DbDeleteOrganization(IQlmOrganizationInfo org)
        {
            CustomerOrganizationsTableAdapter adapter = new CustomerOrganizationsTableAdapter();

            if (this.qlmContext != null)
            {
                if (!string.IsNullOrEmpty(this.qlmContext.SqlConnectionString))
                {
                    adapter.Connection.ConnectionString = this.qlmContext.SqlConnectionString;
                }
            }
            adapter.Delete(org.OrgID);
        }

        /// <summary>
        /// Inserts a new organization and returns its ID. A name is required, and an organization
        /// whose name already matches in the database wins: its ID is returned without inserting.
        /// Otherwise the next ID comes from NextID and the row is written through Update. An Update
        /// result other than 1, or any exception, yields -1.
        /// </summary>
        public int DbAddOrganization(IQlmOrganizationInfo org)
        {
            if (org != null && !string.IsNullOrEmpty(org.Name))
            {
                try
                {
                    // The duplicate check goes through DbFindOrganization, which normalizes the
                    // name first, so two names that normalize alike count as the same
                    // organization.
                    QlmOrganization existingOrg = DbFindOrganization(org.Name);
                    if (existingOrg != null)
                    {
                        LogEvent(this.qlmContext, null, Process.GetCurrentProcess().ProcessName, 115, QlmApp.EventType.Information, Process.GetCurrentProcess().ProcessName, "", "Found existing organization: " + org.Name);
                        return existingOrg.OrgID;
                    }
                    CustomerOrganizationsTableAdapter orgAdapter = new CustomerOrganizationsTableAdapter();
                    if (this.qlmContext != null)
                    {
                        if (!string.IsNullOrEmpty(this.qlmContext.SqlConnectionString))
                        {
                            orgAdapter.Connection.ConnectionString = this.qlmContext.SqlConnectionString;
                        }
                    }
                    int customerID = 0;
                    object response;

                    try
                    {
                        response = orgAdapter.NextID();
                        if (response != null)
                        {
                            // The response is unboxed as a long before narrowing to int, so NextID
                            // has to return a boxed 64-bit value. Any other boxed type throws
                            // InvalidCastException, which the catch below turns into -1.
                            customerID = (int)(long)response;

                            // A negative result from NextID gives ID 0, otherwise the next ID is
                            // one past the returned value, e.g. 41 gives 42. If NextID returns
                            // null, customerID stays 0; if it throws, the method returns -1.
                            if (customerID < 0)
                            {
                                customerID = 0;
                            }
                            else
                            {
                                customerID++;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogEvent(this.qlmContext, null, Process.GetCurrentProcess().ProcessName, 106, QlmApp.EventType.Information, Process.GetCurrentProcess().ProcessName, "", "Failed to single row from sp_NextCustomerID: Org=" + org.Name + " CustomerID=" + customerID.ToString() + " Details=" + ex.Message);
                        return -1;
                    }

                    LogEvent(this.qlmContext, null, Process.GetCurrentProcess().ProcessName, 105, QlmApp.EventType.Information, Process.GetCurrentProcess().ProcessName, "", "Got single row from sp_NextCustomerID: Org=" + org.Name + " CustomerID=" + customerID.ToString());

                    // The row is written with the ID computed above, not org.OrgID. Only a result
                    // of exactly 1 counts as success; anything else falls through to error event
                    // 100 and -1.
                    if (orgAdapter.Update(

                                     customerID
                                   , org.Name
                                   , org.MaxDaysTrial
                                   , org.MaxConcurrentLicenses
                                   , org.PublicIDList
                                   , org.AllowedDigestServerIdList
                                   , org.AllowedActivationServerIdList
                                   , org.IsPublic

                                   ) == 1)
                    {
                        return customerID;
                    }
                    LogEvent(this.qlmContext, null, Process.GetCurrentProcess().ProcessName, 100, QlmApp.EventType.Error, Process.GetCurrentProcess().ProcessName, "", "Failed to update single row from sp_NextCustomerID: Org=" + org.Name);
                }
                catch (Exception ex)
                {
                    LogEvent(this.qlmContext, null, Process.GetCurrentProcess().ProcessName, 95, QlmApp.EventType.Information, Process.GetCurrentProcess().ProcessName, "", ex.Message);
                }
            }
            else
            {
                LogEvent(this.qlmContext, null, Process.GetCurrentProcess().ProcessName, 110, QlmApp.EventType.Error, Process.GetCurrentProcess().ProcessName, "", string.Format("Organization name must be provided"));
            }
            return -1;
        }

        /// <summary>
        /// Writes every editable field of org to the row whose ID is org.OrgID and returns whatever
        /// UpdateCustomer returns. If the adapter throws, or org is null, the catch logs event 85
        /// and 0 is returned.
        /// </summary>
        public int DbUpdateOrganization(IQlmOrganizationInfo org)
        {
            int customerId = 0;
            try
            {

                CustomerOrganizationsTableAdapter orgAdapter = new CustomerOrganizationsTableAdapter();

                if (this.qlmContext != null)
                {
                    if (!string.IsNullOrEmpty(this.qlmContext.SqlConnectionString))
                    {
                        orgAdapter.Connection.ConnectionString = this.qlmContext.SqlConnectionString;
                    }
                }

                customerId = orgAdapter.UpdateCustomer(
                              org.Name
                            , org.MaxDaysTrial
                            , org.MaxConcurrentLicenses
                            , org.PublicIDList
                            , org.AllowedDigestServerIdList
                            , org.AllowedActivationServerIdList
                            , org.IsPublic
                            , org.OrgID
                            );
            }
            catch (Exception ex)
            {
                LogEvent(this.qlmContext, null, Process.GetCurrentProcess().ProcessName, 85, QlmApp.EventType.Information, Process.GetCurrentProcess().ProcessName, "", ex.Message);
            }
            return customerId;
        }


        /// <summary>
        /// Builds an audit text listing each field that differs between the incoming and the stored
        /// organization, and returns true only when at least one differs. Strings are compared
        /// ordinally, so a case change counts and null differs from an empty string. Either
        /// argument null gives false with an empty message.
        /// </summary>
        public bool GetOrganizationChanges(IQlmOrganizationInfo newOrg, QlmOrganization existingOrg, out string auditMessage)
        {
            List<string> changes = new List<string>();
            auditMessage = string.Empty;

            if (newOrg == null || existingOrg == null)
            {
                return false;
            }

            // The header uses the stored name and ID, so a rename is reported under the old name.
            string auditDetails = $"Organization: {existingOrg.Name}\r\nOrganization ID: {existingOrg.OrgID}\r\n";

            if (!string.Equals(newOrg.Name, existingOrg.Name, StringComparison.Ordinal))
            {
                changes.Add("Organization name changed from " + (existingOrg.Name ?? "null") + " to " + (newOrg.Name ?? "null"));
            }
            if (newOrg.MaxDaysTrial != existingOrg.MaxDaysTrial)
            {
                changes.Add($"Max days trial changed from {existingOrg.MaxDaysTrial} to {newOrg.MaxDaysTrial}");
            }
            if (newOrg.MaxConcurrentLicenses != existingOrg.MaxConcurrentLicenses)
            {
                changes.Add($"Max concurrent licenses changed from {existingOrg.MaxConcurrentLicenses} to {newOrg.MaxConcurrentLicenses}");
            }
            if (!string.Equals(newOrg.PublicIDList, existingOrg.PublicIDList, StringComparison.Ordinal))
            {
                changes.Add("Public ID list changed from " + (existingOrg.PublicIDList ?? "null") + " to " + (newOrg.PublicIDList ?? "null"));
            }
            if (!string.Equals(newOrg.AllowedDigestServerIdList, existingOrg.AllowedDigestServerIdList, StringComparison.Ordinal))
            {
                changes.Add("Allowed digest server ID list changed from " + (existingOrg.AllowedDigestServerIdList ?? "null") + " to " + (newOrg.AllowedDigestServerIdList ?? "null"));
            }
            if (!string.Equals(newOrg.AllowedActivationServerIdList, existingOrg.AllowedActivationServerIdList, StringComparison.Ordinal))
            {
                changes.Add("Allowed activation server ID list changed from " + (existingOrg.AllowedActivationServerIdList ?? "null") + " to " + (newOrg.AllowedActivationServerIdList ?? "null"));
            }
            if (newOrg.IsPublic != existingOrg.IsPublic)
            {
                changes.Add($"Public (Exposed) status changed from {existingOrg.IsPublic} to {newOrg.IsPublic}");
            }
            if (changes.Count > 0)
            {
                // Example: a stored trial limit of 30 changed to 45 gives the header lines, a
                // blank line, then "Max days trial changed from 30 to 45"; further changes follow
                // on their own CRLF-separated lines.
                auditMessage = auditDetails + "\r\n" + string.Join("\r\n", changes);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Pushes each cached organization to the database in list order and picks one path per
        /// entry. An entry is inserted when its ID is negative or CountByOrgID reports zero rows. A
        /// special entry gets the IsSpecial handling. Any other entry is updated, after an audit of
        /// its changed fields. Each entry has its own try, so a failure logs event 100 and the loop
        /// moves on.
        /// </summary>
        public void TransferOrganizationToDb(QlmAuditTrailMgr auditTrailMgr)
        {
            string changes;
            foreach (QlmOrganization org in this.organizations)
            {
                try
                {
                    CustomerOrganizationsTableAdapter adapter = new CustomerOrganizationsTableAdapter();
                    if (this.qlmContext != null)
                    {
                        if (!string.IsNullOrEmpty(this.qlmContext.SqlConnectionString))
                        {
                            adapter.Connection.ConnectionString = this.qlmContext.SqlConnectionString;
                        }
                    }
                    // The count is nullable; a null count is not treated as zero. With a null
                    // count and a non-negative ID, the entry goes on to the special or update
                    // path.
                    int? exists = adapter.CountByOrgID(org.OrgID);
                    int i = 0;
                    // The single & evaluates both sides, and both must hold for the count test.
                    // Example: ID 12 with count 0 is inserted, ID 12 with count 1 is updated when
                    // not special, and ID -2 is inserted regardless of the count.
                    if (((exists.GetValueOrDefault() == i) & (exists != null)) || (org.OrgID < 0))
                    {
                        auditTrailMgr.Audit(381, "TransferOrganizationsToDb inserting unexisting organization.", "Organization Name: " + (org.Name ?? "null") + "\r\nOrg ID: " + org.OrgID.ToString(), this.qlmContext.SqlConnectionString);
                        // DbAddOrganization allocates its own ID from NextID, or returns the ID of
                        // a row with the same name without inserting. Its return value is
                        // discarded here, so the cached entry keeps its old ID.
                        DbAddOrganization(org);
                        continue;
                    }
                    // For a special entry, UpdateOrgIDTo is called on the customers adapter with
                    // this ID, and only afterwards is the organization row with that ID deleted,
                    // so the customers call runs while the row still exists. No change audit or
                    // update follows; only audit 382 is written.
                    if (org.IsSpecial)
                    {
                        CustomersTableAdapter customesAdapter = new CustomersTableAdapter();
                        if (this.qlmContext != null)
                        {
                            if (!string.IsNullOrEmpty(this.qlmContext.SqlConnectionString))
                            {
                                customesAdapter.Connection.ConnectionString = this.qlmContext.SqlConnectionString;
                            }
                        }
                        customesAdapter.UpdateOrgIDTo(org.OrgID);
                        adapter.Delete(org.OrgID);
                        auditTrailMgr.Audit(382, "TransferOrganizationsToDb updating organization.", "Organization Name: " + (org.Name ?? "null") + "\r\nOrg ID: " + org.OrgID.ToString(), this.qlmContext.SqlConnectionString);
                        continue;
                    }
                    // The stored copy is read only to build the audit text. DbUpdateOrganization
                    // runs afterwards whether or not anything changed or a stored row was found.
                    QlmOrganization existentOrg = this.DbFindOrganization(org.OrgID);
                    if (existentOrg != null)
                    {
                        if (this.GetOrganizationChanges(org, existentOrg, out changes))
                        {
                            auditTrailMgr.Audit(383, "TransferOrganizationsToDb organization changes.", changes, this.qlmContext.SqlConnectionString);
                        }
                    }
                    DbUpdateOrganization(org);
                }
                catch (Exception ex)
                {
                    LogEvent(this.qlmContext, null, Process.GetCurrentProcess().ProcessName, 100, QlmApp.EventType.Error, Process.GetCurrentProcess().ProcessName, "", ex.Message);
                    continue;
                }
            }
        }

        /// <summary>
        /// Checks only the in-memory list, by exact ID, whichever source filled it.
        /// </summary>
        public bool OrganizationIDExistsInXml(int orgID)
        {
            return (this.organizations != null) && (this.FindOrganization(orgID) != null);
        }

        /// <summary>
        /// Appends without checking for a duplicate ID or name; nothing reaches the database until
        /// TransferOrganizationToDb or a Db* call.
        /// </summary>
        public void AddOrganization(QlmOrganization org)
        {
            organizations.Add(org);
        }

        /// <summary>
        /// Removes the first entry that List.Remove finds equal to org; the database row is
        /// untouched.
        /// </summary>
        public void DeleteOrganization(QlmOrganization org)
        {
            organizations.Remove(org);
        }

        public List<QlmOrganization> Organizations
        {
            get
            {
                return organizations;
            }
        }

        public DateTime LastUpdate
        {
            get
            {
                return lastUpdate;
            }
            set
            {
                lastUpdate = value;
            }
        }

        /// <summary>
        /// Parses XML text and hands the document to LoadFromXmlDocument. An empty string returns
        /// false without touching the list. A null string or malformed XML is caught, logged with
        /// code 25 and returns false, leaving the list as it was.
        /// </summary>
        public bool LoadFromXmlContent(string xmlContent)
        {
            bool flag = false;
            try
            {
                if (xmlContent.Length == 0)
                {
                    return false;
                }

                XmlDocument document = new XmlDocument();
                // Setting XmlResolver to null keeps the parser from fetching external DTDs or
                // entities referenced in the content.
                document.XmlResolver = null;
                document.LoadXml(xmlContent);
                flag = this.LoadFromXmlDocument(document);
            }
            catch (Exception ex)
            {
                CbsLog.Error(ex, 25, "Unhandled exception while loading organizations.");
            }
            return flag;
        }

        /// <summary>
        /// Same as LoadFromXmlContent but reads a file. A missing file returns false and leaves the
        /// list unchanged; read or parse errors log code 30.
        /// </summary>
        public bool LoadFromXml(string filename)
        {
            bool flag = false;
            try
            {
                if (!File.Exists(filename))
                {
                    return false;
                }

                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.Load(filename);
                flag = this.LoadFromXmlDocument(document);
            }
            catch (Exception ex)
            {
                CbsLog.Error(ex, 30, "Unhandled exception while loading organizations.");
            }
            return flag;
        }

        /// <summary>
        /// Replaces the list with every row from the qryOrganizations adapter. The list is cleared
        /// first. If the query returns no rows, the list ends empty, the result is false and
        /// LastUpdate keeps its old value. If the query throws, the list keeps whatever was added
        /// before the failure.
        /// </summary>
        public bool LoadFromDb()
        {
            bool success = false;
            try
            {
                this.organizations.Clear();
                qryOrganizationsTableAdapter adapter = new qryOrganizationsTableAdapter();
                if (this.qlmContext != null)
                {
                    if (!string.IsNullOrEmpty(this.qlmContext.SqlConnectionString))
                    {
                        adapter.Connection.ConnectionString = this.qlmContext.SqlConnectionString;
                    }
                }

                qryOrganizationsDs.qryOrganizationsDataTable organizations = adapter.GetAllRecords();
                if (organizations.Rows.Count > 0)
                {

                    foreach (DataRow row in organizations.Rows)
                    {
                        QlmOrganization organization = this.DbLoadRow(row);
                        this.organizations.Add(organization);
                    }
                    success = true;
                    this.lastUpdate = DateTime.UtcNow;
                }
                else
                {
                    LogEvent(this.qlmContext, null, Process.GetCurrentProcess().ProcessName, 80, QlmApp.EventType.Information, Process.GetCurrentProcess().ProcessName, "", "No organizations defined");
                }
            }
            catch (Exception ex)
            {
                CbsLog.Error(ex, string.Format("Unhandled exception while loading organizations."), 70, Process.GetCurrentProcess().ProcessName);
            }
            return success;
        }

        /// <summary>
        /// Appends, without clearing, the organizations from the first table of a DataSet that
        /// QlmDataSetHelper rebuilds from the string, skipping rows DbLoadRow cannot convert. A
        /// null or table-less DataSet still returns true and sets LastUpdate, so true means no
        /// exception rather than data found.
        /// </summary>
        public bool LoadFromDataSet(string dataset)
        {
            bool success = false;
            try
            {
                DataSet organizations = QlmDataSetHelper.GetDataSetFromString(dataset);
                if (organizations != null && organizations.Tables.Count > 0)
                {
                    foreach (DataRow row in organizations.Tables[0].Rows)
                    {
                        QlmOrganization organization = this.DbLoadRow(row);
                        if (organization != null)
                        {
                            this.organizations.Add(organization);
                        }
                    }
                }
                success = true;
                this.lastUpdate = DateTime.UtcNow;
            }
            catch (Exception ex)
            {
                CbsLog.Error(ex, string.Format("Unhandled exception while loading organizations from dataset: {0}.", dataset), 60, Process.GetCurrentProcess().ProcessName);
            }
            return success;
        }

        /// <summary>
        /// Returns the cell value, or null when the table lacks the column or the cell holds
        /// DBNull. Any exception also yields null, so callers treat every null as absent and use
        /// their default.
        /// </summary>
        private object GetValueFromRow(DataRow row, string column)
        {
            object csObj2 = null;
            try
            {
                if (row.Table.Columns.Contains(column) && (row[column] != DBNull.Value))
                {
                    csObj2 = row[column];
                }
            }
            catch
            {
            }
            return csObj2;
        }

        /// <summary>
        /// Builds one organization from a loosely typed row, so it accepts any table holding some
        /// or all of the expected columns. Missing or null columns give -1 for the ID and limits,
        /// an empty string for text and false for IsPublic. When a conversion throws, it logs code
        /// 65 and returns null.
        /// </summary>
        private QlmOrganization DbLoadRow(DataRow row)
        {
            QlmOrganization organization = null;
            try
            {
                int customerID = -1;
                object value = GetValueFromRow(row, "CustomerID");
                if (value != null)
                {
                    // CustomerID goes through Convert.ToInt32, so an int, a long, a decimal or a
                    // numeric string all work; for example, a long 42 becomes 42.
                    customerID = Convert.ToInt32(value);
                }

                string name = string.Empty;
                value = GetValueFromRow(row, "Name");
                if (value != null)
                {
                    name = value.ToString();
                }

                int maxDaysTrial = -1;
                value = GetValueFromRow(row, "MaxDaysTrial");
                if (value != null)
                {
                    // Unlike CustomerID, the limits use direct unboxing casts. Only a boxed int
                    // succeeds here; a long or decimal cell throws InvalidCastException and fails
                    // the whole row.
                    maxDaysTrial = (int)value;
                }

                int maxConcurrentLicenses = -1;
                value = GetValueFromRow(row, "MaxConcurrentLicenses");
                if (value != null)
                {
                    maxConcurrentLicenses = (int)value;
                }

                string publicIDList = string.Empty;
                value = GetValueFromRow(row, "PublicIDList");
                if (value != null)
                {
                    publicIDList = value.ToString();
                }

                string allowedDigestServerIdList = string.Empty;
                value = GetValueFromRow(row, "AllowedDigestServerIDList");
                if (value != null)
                {
                    allowedDigestServerIdList = value.ToString();
                }

                string allowedActivationServerIdList = string.Empty;
                value = GetValueFromRow(row, "AllowedActivationServerIDList");
                if (value != null)
                {
                    allowedActivationServerIdList = value.ToString();
                }

                string lockoutToken = string.Empty;
                value = GetValueFromRow(row, "LockoutToken");
                if (value != null)
                {
                    lockoutToken = value.ToString();
                }

                string contactNames = string.Empty;
                value = GetValueFromRow(row, "ContactNames");
                if (value != null)
                {
                    contactNames = value.ToString();
                }

                bool isPublic = false;
                value = GetValueFromRow(row, "IsPublic");
                if (value != null)
                {
                    // The cast needs a boxed bool; an int 1 in this column would throw and fail
                    // the row.
                    isPublic = (bool)value;
                }

                // LockoutToken and ContactNames are not constructor arguments, so they are set
                // afterwards; EmailDomains and IsSpecial are not set on this path.
                organization = new QlmOrganization(qlmContext, customerID, name, maxDaysTrial, maxConcurrentLicenses, publicIDList, allowedDigestServerIdList, allowedActivationServerIdList, isPublic);
                organization.LockoutToken = lockoutToken;
                organization.ContactNames = contactNames;
            }
            catch (Exception ex)
            {
                CbsLog.Error(ex, string.Format("Unhandled exception while loading organization."), 65, "DbLoadRow");
            }
            return organization;
        }

        /// <summary>
        /// Clears the list and rebuilds it from every Organization element at any depth of the
        /// document, reading attributes with the defaults shown. An element without a Name
        /// attribute throws, and the error is logged with code 35. The method then returns false,
        /// and the list keeps only the elements read before it.
        /// </summary>
        public bool LoadFromXmlDocument(XmlDocument doc)
        {
            QlmOrganization organization = null;

            bool success = false;
            try
            {
                this.organizations.Clear();
                foreach (XmlNode node in XmlHelper.Select(doc, "//Organization"))
                {
                    // These attribute names are the same ten that SaveToXmlTextWriter writes, so
                    // everything it writes is read back here; neither side carries LockoutToken or
                    // ContactNames.
                    int customerID = XmlHelper.GetAttribute(node, "OrgID", -1);
                    // Name is the only attribute read without a default.
                    string name = node.Attributes["Name"].Value;
                    string emailDomains = XmlHelper.GetAttribute(node, "EmailDomains", "");
                    bool isSpecial = XmlHelper.GetAttribute(node, "IsSpecial", false);
                    string publicIDList = XmlHelper.GetAttribute(node, "PublicIDList", string.Empty);
                    string allowedDigestServerIDs = XmlHelper.GetAttribute(node, "AllowedDigestServerIds", string.Empty);
                    int maxDaysTrial = XmlHelper.GetAttribute(node, "MaxDaysTrial", -1);
                    int maxConcurrentLicenses = XmlHelper.GetAttribute(node, "MaxConcurrentLicenses", -1);
                    string allowedActivationServerIDs = XmlHelper.GetAttribute(node, "AllowedActivationServerIds", string.Empty);
                    bool isPublic = XmlHelper.GetAttribute(node, "IsPublic", false);

                    organization = new QlmOrganization(qlmContext, customerID, name, maxDaysTrial
                          , maxConcurrentLicenses
                          , publicIDList
                          , allowedDigestServerIDs
                          , allowedActivationServerIDs
                          , isPublic
                          );
                    organization.EmailDomains = emailDomains;
                    organization.IsSpecial = isSpecial;

                    this.organizations.Add(organization);
                }
                success = true;
                this.lastUpdate = DateTime.UtcNow;
            }
            catch (Exception ex)
            {
                CbsLog.Error(ex, 35, "Unhandled exception while loading organizations.");
            }
            return success;
        }

        /// <summary>
        /// Writes the cached list as indented XML under a QVMOrganizations root, one Organization
        /// element per entry. It flushes without closing, so the caller still owns the writer and
        /// its stream. With selectedOnly, only entries whose IsSelected is true are written; null
        /// entries are skipped. hasData reports whether at least one element was written.
        /// </summary>
        private void SaveToXmlTextWriter(XmlTextWriter textWriter, bool selectedOnly, out bool hasData)
        {
            hasData = false;
            textWriter.Formatting = Formatting.Indented;
            // The declaration is written by hand as a processing instruction, so it always names
            // UTF-8.
            textWriter.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
            textWriter.WriteStartElement("QVMOrganizations");
            foreach (QlmOrganization org in this.organizations)
            {
                try
                {
                    if (org != null)
                    {
                        if (!selectedOnly || org.IsSelected)
                        {
                            hasData = true;

                            textWriter.WriteStartElement("Organization");
                            textWriter.WriteAttributeString("OrgID", org.OrgID.ToString());
                            textWriter.WriteAttributeString("Name", org.Name);
                            // EmailDomains is left out when empty, and the reader's empty-string
                            // default restores it. The other attributes are always written, with
                            // booleans as their ToString text and unset limits as "-1".
                            if (!string.IsNullOrEmpty(org.EmailDomains))
                            {
                                textWriter.WriteAttributeString("EmailDomains", org.EmailDomains);
                            }
                            textWriter.WriteAttributeString("IsSpecial", org.IsSpecial.ToString());
                            textWriter.WriteAttributeString("MaxDaysTrial", org.MaxDaysTrial.ToString());
                            textWriter.WriteAttributeString("MaxConcurrentLicenses", org.MaxConcurrentLicenses.ToString());
                            textWriter.WriteAttributeString("PublicIDList", org.PublicIDList);
                            textWriter.WriteAttributeString("AllowedDigestServerIds", org.AllowedDigestServerIdList);
                            textWriter.WriteAttributeString("AllowedActivationServerIds", org.AllowedActivationServerIdList);
                            textWriter.WriteAttributeString("IsPublic", org.IsPublic.ToString());

                            textWriter.WriteEndElement();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An error on one entry goes only to the debug logger, and the loop continues
                    // with the next entry.
                    QlmDebugLogger.DebugLogMessage(ex.Message);
                }
            }
            // WriteEndDocument closes the root element and any element still open.
            textWriter.WriteEndDocument();
            textWriter.Flush();
        }

        /// <summary>
        /// Writes the full list to the file, ignoring IsSelected, creating or replacing the file;
        /// hasData is not used. Returns false after logging code 10 on any error.
        /// </summary>
        public bool SaveToXml(string filename)
        {
            bool success = false;
            try
            {
                bool hasData;
                XmlTextWriter textWriter = new XmlTextWriter(filename, Encoding.UTF8);
                SaveToXmlTextWriter(textWriter, false, out hasData);
                textWriter.Close();
                success = true;
            }
            catch (Exception ex)
            {
                CbsLog.Error(ex, string.Format("Unhandled exception while saving organizations to file: {0}.", filename), 10, Process.GetCurrentProcess().ProcessName);
            }
            return success;
        }

        /// <summary>
        /// Produces the same XML as SaveToXml as a string, optionally filtered by IsSelected.
        /// Returns an empty string after logging code 90 on failure.
        /// </summary>
        public string CreateXml(bool selectedOnly, out bool hasData)
        {
            string outData = string.Empty;
            hasData = false;
            try
            {
                MemoryStream outStream = new MemoryStream();
                XmlTextWriter textWriter = new XmlTextWriter(outStream, Encoding.UTF8);
                SaveToXmlTextWriter(textWriter, selectedOnly, out hasData);
                // SaveToXmlTextWriter flushes but does not close, so the stream is still open
                // here; rewinding to 0 lets the reader return everything written.
                outStream.Seek(0, SeekOrigin.Begin);
                outData = new StreamReader(outStream).ReadToEnd();
                textWriter.Close();

            }
            catch (Exception ex)
            {
                CbsLog.Error(ex, string.Format("Unhandled exception while creating organization XML."), 90, Process.GetCurrentProcess().ProcessName);
            }
            return outData;
        }

        /// <summary>
        /// Converts a serialized DataSet straight into an XML file without touching the list. This
        /// layout uses its own attribute names, such as CustomerId instead of OrgID and
        /// AllowedDigestServerIDList instead of AllowedDigestServerIds. It adds LockoutToken and
        /// leaves out IsSpecial, IsPublic and EmailDomains. LoadFromXmlDocument would find only
        /// Name, MaxDaysTrial, MaxConcurrentLicenses and PublicIDList in it by name.
        /// </summary>
        public bool SaveToXml(string filename, string dataSet)
        {
            bool success = false;
            try
            {
                using XmlTextWriter textWriter = new XmlTextWriter(filename, Encoding.UTF8);
                textWriter.Formatting = Formatting.Indented;
                textWriter.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
                textWriter.WriteStartElement("QVMOrganizations");
                DataSet organizations = QlmDataSetHelper.GetDataSetFromString(dataSet);
                if ((organizations != null) && (organizations.Tables.Count > 0))
                {
                    foreach (DataRow row in organizations.Tables[0].Rows)
                    {
                        textWriter.WriteStartElement("Organization");
                        // Missing columns become empty strings through DbGetRowValueString, so
                        // every attribute is always written; CustomerID and Name also pass through
                        // QlmStringUtils.Normalize.
                        textWriter.WriteAttributeString("CustomerId", QlmStringUtils.Normalize(DbGetRowValueString(row, "CustomerID")));
                        textWriter.WriteAttributeString("Name", QlmStringUtils.Normalize(DbGetRowValueString(row, "Name")));
                        textWriter.WriteAttributeString("MaxDaysTrial", DbGetRowValueString(row, "MaxDaysTrial"));
                        textWriter.WriteAttributeString("MaxConcurrentLicenses", DbGetRowValueString(row, "MaxConcurrentLicenses"));
                        textWriter.WriteAttributeString("PublicIDList", DbGetRowValueString(row, "PublicIDList"));
                        textWriter.WriteAttributeString("AllowedDigestServerIDList", DbGetRowValueString(row, "AllowedDigestServerIDList"));
                        textWriter.WriteAttributeString("AllowedActivationServerIDLIst", DbGetRowValueString(row, "AllowedActivationServerIDList"));
                        textWriter.WriteAttributeString("LockoutToken", DbGetRowValueString(row, "LockoutToken"));
                        textWriter.WriteEndElement();
                    }
                }
                textWriter.WriteEndDocument();
                textWriter.Close();
                success = true;
            }
            catch (Exception ex)
            {
                CbsLog.Error(ex, string.Format("Unhandled exception while saving organizations to file: {0}.", filename), 40, Process.GetCurrentProcess().ProcessName);
            }
            return success;
        }

        /// <summary>
        /// Returns the cell's ToString text. A DBNull cell gives an empty string, and a missing
        /// column throws ArgumentException, which is caught and also gives an empty string.
        /// </summary>
        private string DbGetRowValueString(DataRow row, string fieldName)
        {
            try
            {
                object obj2 = row[fieldName];
                return obj2.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Unboxing cast, so only a boxed long succeeds; an int, DBNull or a missing column returns
        /// -1.
        /// </summary>
        private long DbGetRowValueLong(DataRow row, string fieldName)
        {
            try
            {
                object obj2 = row[fieldName];
                return (long)obj2;
            }
            catch
            {
                return -1L;
            }
        }

        /// <summary>
        /// Only a boxed int succeeds; a long 7 or a DBNull cell returns -1 rather than being
        /// converted.
        /// </summary>
        private int DbGetRowValueInt(DataRow row, string fieldName)
        {
            try
            {
                object obj2 = row[fieldName];
                return (int)obj2;
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns DateTime.MinValue for a DBNull cell, a missing column or any non-DateTime value.
        /// </summary>
        private DateTime DbGetRowValueDateTime(DataRow row, string fieldName)
        {
            try
            {
                object obj2 = row[fieldName];
                return (DateTime)obj2;
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Returns false for DBNull, a missing column or a non-bool value, so a stored false cannot
        /// be told apart from a failed read.
        /// </summary>
        private bool DbGetRowValueBool(DataRow row, string fieldName)
        {
            try
            {
                object obj2 = row[fieldName];
                return (bool)obj2;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Looks up by ID unless orgID is FIND_EXISTING_ORGANIZATION, and falls back to the name
        /// search when the ID lookup misses. Example: (42, "Acme") with no ID 42 in the list
        /// searches for "Acme"; (-1, "") returns null without searching.
        /// </summary>
        public QlmOrganization FindOrganization(int orgID, string orgName)
        {
            QlmOrganization org = null;
            if (orgID != FIND_EXISTING_ORGANIZATION)
            {
                org = FindOrganization(orgID);
            }

            if (org == null)
            {
                if (!string.IsNullOrEmpty(orgName))
                {
                    org = FindOrganization(orgName);
                }
            }
            return org;
        }

        /// <summary>
        /// Linear scan of the cached list that returns the first exact ID match, or null.
        /// </summary>
        public QlmOrganization FindOrganization(int orgID)
        {

            foreach (QlmOrganization org in organizations)
            {
                if (org.OrgID == orgID)
                {
                    return org;
                }
            }
            return null;
        }


        /// <summary>
        /// Searches the cached list by name after normalizing, trimming and lowercasing the input,
        /// and returns the first match in list order or null. Every entry is compared by trimmed
        /// lowercase equality. Inputs shorter than eight characters are also compared
        /// case-insensitively with the stored name as it is. Any exception ends the search with
        /// null.
        /// </summary>
        public QlmOrganization FindOrganization(string orgName)
        {
            int differenceTolerance = 8;

            if (!string.IsNullOrEmpty(orgName))
            {
                try
                {
                    orgName = QlmStringUtils.TrimLower(QlmStringUtils.Normalize(orgName));

                    foreach (QlmOrganization org in organizations)
                    {

                        // Example: "acme" (4 characters) passes the length test and matches "Acme"
                        // through the ignore-case Compare; "acme industries" skips this branch and
                        // relies on the trimmed comparison below.
                        if (orgName.Length < differenceTolerance)
                        {
                            if (string.Compare(orgName, org.Name, true) == 0)
                            {
                                return org;
                            }

                        }

                        if (QlmStringUtils.TrimLower(org.Name) == orgName)
                        {
                            return org;
                        }
                    }

                }
                catch
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Finds an organization for a customer, first by company name through FindOrganization.
        /// Only when tryAllOrgs is set does it then return the first organization in list order
        /// whose MatchEmailDomain accepts the email. Returns null when the list is empty or nothing
        /// matches.
        /// </summary>
        public QlmOrganization FindMatchingDomain(string company, string email, bool tryAllOrgs, bool useContactsToMatchDomain)
        {
            if ((organizations == null) || (organizations.Count == 0))
            {
                return null;
            }

            QlmOrganization org = null;
            if (!string.IsNullOrEmpty(company))
            {
                org = FindOrganization(company);
                if (org != null)
                {
                    return org;
                }
            }

            if (tryAllOrgs)
            {
                foreach (QlmOrganization org1 in organizations)
                {
                    if (org1.MatchEmailDomain(email, useContactsToMatchDomain))
                    {
                        return org1;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Writes one row to the event log table when the type passes the loggingLevel mask. An
        /// empty user is replaced by the address and user agent taken from context, details pass
        /// through QlmStringUtils.Normalize, and the time is stored in UTC. All errors are
        /// swallowed, so a logging failure never reaches the caller.
        /// </summary>
        public void LogEvent(QlmServerHelper.QlmContext qlmContext, Microsoft.AspNetCore.Http.HttpContext context, string source, int eventID, QlmApp.EventType type, string category, string user, string details)
        {

            try
            {
                int lvl = (int)type;
                if ((loggingLevel & lvl) == lvl)
                {

                    EventLogTableAdapter evtAdp = new EventLogTableAdapter();
                    // The connection comes from the qlmContext parameter, not the instance field;
                    // callers in this class pass the field.
                    if (qlmContext != null)
                    {
                        if (!string.IsNullOrEmpty(qlmContext.SqlConnectionString))
                        {
                            evtAdp.Connection.ConnectionString = qlmContext.SqlConnectionString;
                        }
                    }

                    if (string.IsNullOrEmpty(user))
                    {
                        user = GetIpAddress(context);
                    }
                    evtAdp.Insert(source, eventID, (short)type, DateTime.UtcNow, category, user, QlmStringUtils.Normalize(details));

                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Static variant that takes the connection string directly and assigns it even when null
        /// or empty, whereas the instance overload keeps the adapter's default in that case. The
        /// mask, the user fallback and the swallowing of errors are the same.
        /// </summary>
        public static void LogEvent(AspNetCore.Http.HttpContext context, string sqlConnectionString, string source, int eventID, QlmApp.EventType type, string category, string user, string details)
        {

            try
            {
                int lvl = (int)type;
                if ((loggingLevel & lvl) == lvl)
                {

                    EventLogTableAdapter evtAdp = new EventLogTableAdapter();
                    evtAdp.Connection.ConnectionString = sqlConnectionString;

                    if (string.IsNullOrEmpty(user))
                    {
                        user = GetIpAddress(context);
                    }
                    evtAdp.Insert(source, eventID, (short)type, DateTime.UtcNow, category, user, QlmStringUtils.Normalize(details));

                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Builds a user label from the remote IP address and, when the header is present, the
        /// User-Agent text. A null context gives an empty string. A missing connection feature
        /// leaves null, and a missing remote address throws inside the try, which leaves the empty
        /// string.
        /// </summary>
        private static string GetIpAddress(AspNetCore.Http.HttpContext context)
        {
            string ipAddress = string.Empty;

            if (context != null)
            {
                try
                {
                    AspNetCore.Http.Features.IHttpConnectionFeature httpConnectionFeature = context.Features.Get<AspNetCore.Http.Features.IHttpConnectionFeature>();
                    ipAddress = httpConnectionFeature?.RemoteIpAddress.ToString();
                }
                catch { }


                if (!string.IsNullOrEmpty(context.Request.Headers.UserAgent))
                {
                    ipAddress = string.Concat(ipAddress, "User Agent: ", context.Request.Headers.UserAgent.ToString());
                }
            }
            return ipAddress;
        }

        public static string GetDomainFromEmail(string email)
        {
            string domain = string.Empty;

            if (!string.IsNullOrEmpty(email))
            {
                try
                {
                    int i = email.IndexOf('@');
                    if (i != -1)
                    {
                        domain = email[(i + 1)..];
                        domain = string.Concat("@", domain);
                    }

                }
                catch
                {
                }
            }
            return domain;
        }
    }
}
