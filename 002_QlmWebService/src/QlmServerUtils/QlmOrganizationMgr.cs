/*
 * Keeps customer organizations in two forms: rows in the database, read and written through typed
 * table adapters, and an in-memory list. That list is filled from the database, from XML files or
 * strings, or from a serialized DataSet, and can be written back out as XML. In a typical round
 * trip, a load fills the list and stamps lastUpdate, callers find, add or flag entries, and
 * TransferOrganizationToDb then pushes every entry to the database as an insert, a delete or an
 * update with an audit trail record. Each adapter is pointed at the context's connection string
 * when one is set and otherwise keeps its built-in one. Many database and load failures are caught
 * and logged, and reach callers as null, false, 0 or -1 rather than as exceptions.
 */
using static QlmServerUtils.QlmApp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using CalneLio;
using CalneLio.CustomerOrganizationsDSTableAdapters;
using CalneLio.CustomersDsTableAdapters;
using QlmWebService.Model;
using System.Xml.Linq;
using CalneLio.ThinClientsDSTableAdapters;
using QlmWebService.ControlLibrary;
using QlmLicenseLib;
using CalneLio.qryOrganizationsDsTableAdapters;

namespace QlmServerUtils
{
	/// <summary>
	/// Only DbAddOrganization takes a lock. The list and lastUpdate are plain instance fields that
	/// the load, save and transfer methods read and replace.
	/// </summary>
	public class QlmOrganizationMgr
    {
		/// <summary>
		/// Used as the source name of the event log entries written by DbAddOrganization and
		/// DbUpdateOrganization.
		/// </summary>
		const string strClassName = "QlmOrganizationMgr";
		/// <summary>
		/// May be null. Each database method then leaves its adapter on the built-in connection
		/// string, and the instance LogEvent does the same for the event log.
		/// </summary>
		private QlmServerHelper.QlmContext _serverContext;
		// The "last ID + 1" of DbAddOrganization and its insert, under one lock: two adds at once took one ID.
		private static readonly object addOrganizationLock = new object();
		/// <summary>
		/// DbAddOrganization returns this when nothing was added. FindOrganization(int, string)
		/// reads it as "no ID given" and searches by name only.
		/// </summary>
		public const int FIND_EXISTING_ORGANIZATION = -1;
		public const int AUTO_CREATE_ORGANIZATION = -2;
		public const int UNLINK_ORGANIZATION = -3;

		/// <summary>
		/// Holds the entries that the load methods fill, the save methods write out and
		/// TransferOrganizationToDb pushes to the database. Organizations exposes this same list
		/// object, not a copy.
		/// </summary>
		private List<QlmOrganization> organizations = new List<QlmOrganization>();
		/// <summary>
		/// Stays DateTime.MinValue until a load succeeds. LoadFromXmlDocument, LoadFromDataSet and
		/// a non-empty LoadFromDb set it to local time, and callers can also set it through
		/// LastUpdate.
		/// </summary>
		private DateTime lastUpdate = DateTime.MinValue;
		

		/// <summary>
		/// The context is only stored here; nothing is read from it until a database method runs.
		/// </summary>
		public QlmOrganizationMgr(QlmServerHelper.QlmContext qlmContext)
		{
			_serverContext = qlmContext;
		}

        #region database methods


        /// <summary>
        /// Returns null, not an empty DataSet, when the table has no rows, and logs an information
        /// event in that case. The rows are copied into an array so that DataSet.Merge can bring
        /// them, together with their table, into a fresh DataSet.
        /// </summary>
        public DataSet DbGetAllAOrganizations()
        {
            DataSet ds = null;

            CustomerOrganizationsTableAdapter customerOrganizationsTA = new CustomerOrganizationsTableAdapter();
            if (_serverContext != null && !String.IsNullOrEmpty(_serverContext.ConnectionString))
            {
                customerOrganizationsTA.Connection.ConnectionString = _serverContext.ConnectionString;
            }
            CustomerOrganizationsDS.CustomerOrganizationsDataTable customerOrganizationsDT =
                customerOrganizationsTA.GetData();


            if (customerOrganizationsDT.Rows.Count > 0)
            {
                ds = new DataSet();
                
                DataRow[] drs = new DataRow[customerOrganizationsDT.Rows.Count];
                int i = 0;
                foreach (DataRow dr in customerOrganizationsDT.Rows)
                {
                    drs[i] = dr;
                    i++;
                }
                ds.Merge(drs);

            }
            else
                this.LogEvent(_serverContext, null, "QlmUserMgr",
                80, QlmApp.EventType.Information, "QlmUserMgr", "", "No records found.");

            return ds;
        }

        /// <summary>
        /// The name is passed through Utils.fixString before the query runs, so the adapter
        /// receives that result rather than the caller's raw text. Only the first returned row is
        /// used, and null means no match. Adapter exceptions are not caught here.
        /// </summary>
        public QlmOrganization DbFindOrganization(string organizationName)
        {
            QlmOrganization thisOrg = null;

            CustomerOrganizationsTableAdapter customerOrganizationsTA = new CustomerOrganizationsTableAdapter();

            organizationName = Utils.fixString(organizationName);
           
            if (_serverContext != null && !String.IsNullOrEmpty(_serverContext.ConnectionString))
            {
                customerOrganizationsTA.Connection.ConnectionString = _serverContext.ConnectionString;
            }
            CustomerOrganizationsDS.CustomerOrganizationsDataTable customerOrganizationsDT =
                customerOrganizationsTA.FindOrganizationByName(organizationName);


            if (customerOrganizationsDT.Rows.Count > 0)
            {
                CustomerOrganizationsDS.CustomerOrganizationsRow row = (CustomerOrganizationsDS.CustomerOrganizationsRow)customerOrganizationsDT.Rows[0];

                thisOrg = new QlmOrganization(_serverContext);

                //initialize org
                DbInitOrganization(row, thisOrg);

            }

            return thisOrg;
        }

        /// <summary>
        /// Works like the name lookup but matches on ID. It returns null when no row has that ID
        /// and does not catch adapter exceptions.
        /// </summary>
        public QlmOrganization DbFindOrganization(int organizationID)
        {
            QlmOrganization thisOrg = null;

            CustomerOrganizationsTableAdapter customerOrganizationsTA = new CustomerOrganizationsTableAdapter();
            if (_serverContext != null && !String.IsNullOrEmpty(_serverContext.ConnectionString))
            {
                customerOrganizationsTA.Connection.ConnectionString = _serverContext.ConnectionString;
            }
            CustomerOrganizationsDS.CustomerOrganizationsDataTable customerOrganizationsDT =
                customerOrganizationsTA.FindOrganizationByID(organizationID);


            if (customerOrganizationsDT.Rows.Count > 0)
            {
                CustomerOrganizationsDS.CustomerOrganizationsRow row = (CustomerOrganizationsDS.CustomerOrganizationsRow)customerOrganizationsDT.Rows[0];

                thisOrg = new QlmOrganization(_serverContext);

				//initialize org
				DbInitOrganization(row, thisOrg);

            }

            return thisOrg;
        }

		/// <summary>
		/// Copies each nullable column only when it holds a value, so a null column leaves whatever
		/// the QlmOrganization constructor set. Contacts are copied as IDs here; the view-based
		/// lookup below fills contact emails instead.
		/// </summary>
		private void DbInitOrganization(CustomerOrganizationsDS.CustomerOrganizationsRow row, QlmOrganization thisOrg)
		{
			thisOrg.OrganizationID = (int)row.OrganizationID;
			thisOrg.OrganizationName = row.OrganizationName;
			if (!row.IsPrimaryContactIDNull())
				thisOrg.PrimaryContactID = row.PrimaryContactID;
			if (!row.IsSecondaryContactIDNull())
				thisOrg.SecondaryContactID = row.SecondaryContactID;
			if (!row.IsUserGroupIDNull())
				thisOrg.UserGroupID = row.UserGroupID;
			if (!row.IsDomainsNull())
				thisOrg.Domains = row.Domains;
			if (!row.IsNotesNull())
				thisOrg.OrganizationNotes = row.Notes;
			if (!row.IsAllowOrganizationUsersToAcquireLicensesNull())
				thisOrg.AllowOrganizationUsersToAcquireLicenses = row.AllowOrganizationUsersToAcquireLicenses;
		}


		/// <summary>
		/// Reads through the organizations view, whose PrimaryContact and SecondaryContact columns
		/// go into PrimaryContactEmail and SecondaryContactEmail. The contact ID properties are
		/// left as the constructor set them. Returns null when the ID is absent.
		/// </summary>
		public QlmOrganization DbFindOrganizationFromView(int organizationID)
		{
			QlmOrganization thisOrg = null;

			qryOrganizationsTableAdapter qryOrganizationsTA = new qryOrganizationsTableAdapter();
			if (_serverContext != null && !String.IsNullOrEmpty(_serverContext.ConnectionString))
			{
				qryOrganizationsTA.Connection.ConnectionString = _serverContext.ConnectionString;
			}
			qryOrganizationsDs.qryOrganizationsDataTable qryOrganizationsDT =
				qryOrganizationsTA.FindOrganizationByID(organizationID);


			if (qryOrganizationsDT.Rows.Count > 0)
			{
				qryOrganizationsDs.qryOrganizationsRow row = (qryOrganizationsDs.qryOrganizationsRow)qryOrganizationsDT.Rows[0];

				thisOrg = new QlmOrganization(_serverContext);

				//initialize org
				thisOrg.OrganizationID = (int)row.OrganizationID;
				thisOrg.OrganizationName = row.OrganizationName;
				if (!row.IsPrimaryContactNull())
					thisOrg.PrimaryContactEmail = row.PrimaryContact;
				if (!row.IsSecondaryContactNull())
					thisOrg.SecondaryContactEmail = row.SecondaryContact;
				if (!row.IsUserGroupIDNull())
					thisOrg.UserGroupID = row.UserGroupID;
				if (!row.IsDomainsNull())
					thisOrg.Domains = row.Domains;
				if (!row.IsNotesNull())
					thisOrg.OrganizationNotes = row.Notes;
				if (!row.IsAllowOrganizationUsersToAcquireLicensesNull())
					thisOrg.AllowOrganizationUsersToAcquireLicenses = row.AllowOrganizationUsersToAcquireLicenses;
			}

			return thisOrg;
		}


		/// <summary>
		/// Removes every organization row through the adapter's DeleteAll query. The in-memory list
		/// is not changed.
		/// </summary>
		public void DbDeleteAllOrganizations()
        {
            CustomerOrganizationsTableAdapter customerOrganizationsTA = new CustomerOrganizationsTableAdapter();
            if (_serverContext != null && !String.IsNullOrEmpty(_serverContext.ConnectionString))
            {
                customerOrganizationsTA.Connection.ConnectionString = _serverContext.ConnectionString;
            }
            customerOrganizationsTA.DeleteAll();
        }


        /// <summary>
        /// Deletes the organization row, its customers first taken out of it as in the deleted-organization
        /// path of TransferOrganizationToDb (left in, they joined the next organization added, under the same ID).
        /// </summary>
        public void DbDeleteOrganization(IQlmOrganizationInfo org)
        {
            CustomerOrganizationsTableAdapter customerOrganizationsTA = new CustomerOrganizationsTableAdapter();
            CustomersTableAdapter customersTA = new CustomersTableAdapter();
            if (_serverContext != null && !String.IsNullOrEmpty(_serverContext.ConnectionString))
            {
                customerOrganizationsTA.Connection.ConnectionString = _serverContext.ConnectionString;
                customersTA.Connection.ConnectionString = _serverContext.ConnectionString;
            }
            customersTA.ClearOrganization(org.OrganizationID);
            customerOrganizationsTA.DeleteOrganization(org.OrganizationID);
        }
		
        /// <summary>
        /// Adds an organization by name and returns its ID. If a row with the same name already
        /// exists, its ID is returned and nothing is inserted; otherwise the new ID is the value of
        /// GetLastOrganizationID plus one. A null or empty name, a failed ID read, an exception, or
        /// an insert that does not report exactly one row all return FIND_EXISTING_ORGANIZATION
        /// (-1). The OrganizationID on the argument is never used.
        /// </summary>
        public int DbAddOrganization(IQlmOrganizationInfo org)
        {
            if (org != null && !String.IsNullOrEmpty(org.OrganizationName))
            {
                lock (addOrganizationLock)
                try
                {
                    // The name check runs inside the lock, so two adds of the same name in this
                    // process cannot both pass it and both insert.
                    QlmOrganization thisOrg = DbFindOrganization(org.OrganizationName);
                    if (thisOrg != null)
                    {
                        //already exists, return existing org
                        LogEvent(_serverContext, null, strClassName, 115, QlmApp.EventType.Information,
                                                        "QlmOrganizationMgr.DbAddOrganization", "", $"Organization {org.OrganizationName} exists already.");
                        return thisOrg.OrganizationID;

                    }

                    CustomerOrganizationsTableAdapter customerOrganizationsTA = new CustomerOrganizationsTableAdapter();
                    if (_serverContext != null && !String.IsNullOrEmpty(_serverContext.ConnectionString))
                    {
                        customerOrganizationsTA.Connection.ConnectionString = _serverContext.ConnectionString;
                    }
                    // Worked values: a last ID of 41 gives 42, and a negative value gives 0. A
                    // null result leaves id at 0, so that organization is stored with ID 0.
                    int id = 0;
                    try
                    {
                        Object idAdded = customerOrganizationsTA.GetLastOrganizationID();
                        if (idAdded != null)
                        {
                            // The scalar must come back boxed as a long. Unboxing any other type
                            // throws InvalidCastException, which the catch below turns into a
                            // logged error and a -1 result.
                            id = (int)(long)idAdded;
                            if (id < 0)
                                id = 0;
                            else
                                id++;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogEvent(_serverContext, null, strClassName, 106, QlmApp.EventType.Error,
                               "QlmOrganizationMgr.DbAddOrganization", "",
                               $"Exception adding organization name: {org.OrganizationName}, ID:{id} to table. ConnectionString: {((_serverContext != null) ? MaskConnectionString(_serverContext.ConnectionString) : string.Empty)}. Error: {ex.Message}");
                        return (int)FIND_EXISTING_ORGANIZATION;
                    }

                    LogEvent(_serverContext, null, strClassName, 105, QlmApp.EventType.Information,
                          "QlmOrganizationMgr.DbAddOrganization", "", $"Adding organization name: {org.OrganizationName}, ID:{id} to table. ConnectionString: {((_serverContext != null) ? MaskConnectionString(_serverContext.ConnectionString) : string.Empty)}");
                    
                    // The arguments follow the adapter's parameter order. The 1 checked below is
                    // the affected row count of this single-row insert.
                    int ret = customerOrganizationsTA.AddOrganization(
                               id,
                               org.OrganizationName,
                               org.PrimaryContactID,
                               org.SecondaryContactID,
                               org.UserGroupID,
							   org.OrganizationNotes,
							   org.Domains,
							   org.AllowOrganizationUsersToAcquireLicenses);
                    if (ret == 1)
                        return id; // new org was added and id is for the new org
					else
					{
						LogEvent(_serverContext, null, strClassName, 100, QlmApp.EventType.Error, "QlmOrganizationMgr.DbAddOrganization",
						"", $"Failed to add organization {org.OrganizationName} to table");
					}
				}
                catch (System.Exception ex)
                {
                    // Exceptions from the name lookup or the insert are logged as information
                    // events and fall through to the -1 return below.
                    LogEvent(_serverContext, null, strClassName, 95, QlmApp.EventType.Information, "QlmOrganizationMgr.DbAddOrganization",
                        "", ex.Message);
                }
            }
            else
            {
                LogEvent(_serverContext, null, strClassName, 110, QlmApp.EventType.Error, "QlmOrganizationMgr.DbAddOrganization","", $"Cannot add a null or empty organization.");

            }
            return (int)FIND_EXISTING_ORGANIZATION;
        }

        /// <summary>
        /// Writes every editable field, OrganizationName included, to the row whose ID is
        /// org.OrganizationID, and returns the adapter's affected row count. The result is 0 when
        /// no row has that ID or when the update throws; the exception is logged. A null org also
        /// ends in the catch and returns 0.
        /// </summary>
        public int DbUpdateOrganization(IQlmOrganizationInfo org)
        {
            
            int ret = 0;

            try
            {

                CustomerOrganizationsTableAdapter customerOrganizationsTA = new CustomerOrganizationsTableAdapter();
                if (_serverContext != null && !String.IsNullOrEmpty(_serverContext.ConnectionString))
                {
                    customerOrganizationsTA.Connection.ConnectionString = _serverContext.ConnectionString;
                }
                ret =
                   customerOrganizationsTA.UpdateOrganization(                   
                               org.OrganizationName,
                               org.PrimaryContactID,
                               org.SecondaryContactID,
                               org.UserGroupID,
							   org.OrganizationNotes,
							   org.Domains,
                               org.AllowOrganizationUsersToAcquireLicenses,
                               org.OrganizationID
                               ); //org.organizationID is new organization id
            }
            catch (System.Exception ex)
            {
                LogEvent(_serverContext, null, strClassName, 85, QlmApp.EventType.Information, "QlmOrganizationMgr.DbUpdateOrganization",
                    "", ex.Message);
            }
            return ret;
        }

		/// <summary>
		/// Builds an audit line listing each field whose value differs between the incoming data
		/// and the stored organization, and returns whether any field did. Strings are compared
		/// ordinally, so a change of case counts and null differs from an empty string; null prints
		/// as "(null)". Example: stored Acme (ID 7) with PrimaryContactID 3 becomes Acme Ltd with
		/// contact 5, giving "Organization=Acme (ID: 7); OrganizationName: Acme -&gt; Acme Ltd;
		/// PrimaryContactID: 3 -&gt; 5".
		/// </summary>
		public bool GetOrganizationChanges(QlmLicenseLib.IQlmOrganizationInfo newOrg,
			QlmOrganization existingOrg,
			out string auditMessage)
		{
			var changes = new List<string>();
			auditMessage = string.Empty;

			// With either side null there is nothing to compare, so the result is false and the
			// message is empty.
			if (newOrg == null || existingOrg == null)
				return false;

			// Build organization identifier for audit header
			string orgIdentifier = $"Organization={existingOrg.OrganizationName} (ID: {existingOrg.OrganizationID})";

			if (!string.Equals(newOrg.OrganizationName, existingOrg.OrganizationName, StringComparison.Ordinal))
				changes.Add($"OrganizationName: {existingOrg.OrganizationName ?? "(null)"} -> {newOrg.OrganizationName ?? "(null)"}");

			if (newOrg.PrimaryContactID != existingOrg.PrimaryContactID)
				changes.Add($"PrimaryContactID: {existingOrg.PrimaryContactID} -> {newOrg.PrimaryContactID}");

			if (newOrg.SecondaryContactID != existingOrg.SecondaryContactID)
				changes.Add($"SecondaryContactID: {existingOrg.SecondaryContactID} -> {newOrg.SecondaryContactID}");

			if (!string.Equals(newOrg.UserGroupID, existingOrg.UserGroupID, StringComparison.Ordinal))
				changes.Add($"UserGroupID: {existingOrg.UserGroupID ?? "(null)"} -> {newOrg.UserGroupID ?? "(null)"}");

			if (!string.Equals(newOrg.OrganizationNotes, existingOrg.OrganizationNotes, StringComparison.Ordinal))
				changes.Add($"OrganizationNotes: {existingOrg.OrganizationNotes ?? "(null)"} -> {newOrg.OrganizationNotes ?? "(null)"}");

			if (!string.Equals(newOrg.Domains, existingOrg.Domains, StringComparison.Ordinal))
				changes.Add($"Domains: {existingOrg.Domains ?? "(null)"} -> {newOrg.Domains ?? "(null)"}");

			if (newOrg.AllowOrganizationUsersToAcquireLicenses != existingOrg.AllowOrganizationUsersToAcquireLicenses)
				changes.Add($"AllowOrganizationUsersToAcquireLicenses: {existingOrg.AllowOrganizationUsersToAcquireLicenses} -> {newOrg.AllowOrganizationUsersToAcquireLicenses}");

			// Changes appear in the order checked above and are joined with "; " after an
			// identifier built from the stored name and ID.
			if (changes.Count > 0)
			{
				auditMessage = orgIdentifier + "; " + string.Join("; ", changes);
				return true;
			}

			return false;
		}


		#endregion

		#region Organization functions.
		/// <summary>
		/// Pushes each entry of the in-memory list to the database. An ID with no row, or a
		/// negative ID, is added by name. An existing row is deleted when its entry is flagged
		/// Deleted and updated otherwise. Each outcome writes its own audit trail entry; for an
		/// add, the entry is written before the insert runs, whatever the insert returns.
		/// DbAddOrganization and DbUpdateOrganization log their own failures and the loop
		/// continues. Exceptions from the existence check or the delete propagate to the caller.
		/// </summary>
		public void TransferOrganizationToDb(QlmAuditTrailMgr auditTrailMgr)
        {
            foreach (QlmOrganization org in organizations)
            {
                CustomerOrganizationsTableAdapter customerOrganizationsTA = new CustomerOrganizationsTableAdapter();
                if (_serverContext != null && !String.IsNullOrEmpty(_serverContext.ConnectionString))
                {
                    customerOrganizationsTA.Connection.ConnectionString = _serverContext.ConnectionString;
                }
                // A null result is not equal to 0, so it takes the else branch unless the ID is
                // negative.
                int? exists = customerOrganizationsTA.OrganizationExists(org.OrganizationID);

                if ((exists == 0) || (org.OrganizationID < 0)) //either it does not exist, or it is -1, which means cannot find organization
                {
					if (org.Deleted) continue; // marked deleted with no row (or made on the client): not stored
					auditTrailMgr.AddAuditTrailRecord((int)QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Organization_Added,
						"Audit Updated Organization",
						$"Organization:{org.OrganizationName ?? "(null)"}, ID= {org.OrganizationID}",
						QlmServerHelper.QlmContext.GetCallingUser(_serverContext));

					// DbAddOrganization chooses its own ID, or reuses the stored row's ID when the
					// name already exists. The in-memory ID shown in the audit record is therefore
					// not the one written.
					DbAddOrganization(org);
                }
                else
                { 
                    if (org.Deleted)
                    {
                        //Clear Customer Organizations
                        CustomersTableAdapter customersTA = new CustomersTableAdapter();
                        if (_serverContext != null && !String.IsNullOrEmpty(_serverContext.ConnectionString))
                        {
                            customersTA.Connection.ConnectionString = _serverContext.ConnectionString;
                        }
                        // Customers are detached from the organization before its row is deleted,
                        // in the same order as DbDeleteOrganization.
                        customersTA.ClearOrganization(org.OrganizationID);
						//Delete Organization
						customerOrganizationsTA.DeleteOrganization(org.OrganizationID);

						auditTrailMgr.AddAuditTrailRecord((int)QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Organization_Removed,
							"Audit Deleted Organization",
							$"Organization:{org.OrganizationName ?? "(null)"}, ID= {org.OrganizationID} (deleted)",
							QlmServerHelper.QlmContext.GetCallingUser(_serverContext));

					}
					else
                    {
						// Read before the update so that GetOrganizationChanges compares the
						// incoming values with those that were stored. Read afterwards, it would
						// find no difference.
						QlmOrganization existingOrg = DbFindOrganization(org.OrganizationID);

						// The update runs even when no field changed; the audit record is written
						// only when a field changed and the update succeeded.
						if (DbUpdateOrganization(org) > 0 && existingOrg != null)
						{
							// Check if any changes were actually made
							string auditMessage;
							if (GetOrganizationChanges(org, existingOrg, out auditMessage))
							{
								// Only log the changes that occurred
								auditTrailMgr.AddAuditTrailRecord((int)QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Organization_Modified,
									"Audit Updated Organization",
									auditMessage,
									QlmServerHelper.QlmContext.GetCallingUser(_serverContext));
							}
						}
                    }                    
                }
            }           
        }

        #endregion

        #region Organizations collection handling
        /// <summary>
        /// Returns the live list, so adding or removing through it has the same effect as
        /// AddOrganization or DeleteOrganization.
        /// </summary>
        public List<QlmOrganization> Organizations { get { return organizations; } }

        public DateTime LastUpdate { get { return lastUpdate; } set { lastUpdate = value; } }

		/// <summary>
		/// Checks only the in-memory list, whatever it was loaded from, for an exact ID. The
		/// database is not queried.
		/// </summary>
		public bool OrganizationIDExistsInXml(int orgID)
		{
			if ((organizations != null) && (FindOrganization(orgID) != null))
			{				
					return true;
				
			}
			return false;
		}
		/// <summary>
		/// Appends without checking for duplicate IDs or names. Nothing reaches the database until
		/// TransferOrganizationToDb runs.
		/// </summary>
		public void AddOrganization(QlmOrganization org)
        {
            organizations.Add(org);
        }
		
		/// <summary>
		/// Removes the first equal entry from the in-memory list only. To delete the stored row
		/// through TransferOrganizationToDb, the entry must instead stay in the list with Deleted
		/// set.
		/// </summary>
		public void DeleteOrganization(QlmOrganization org)
		{
			organizations.Remove(org);
		}

		#endregion

		#region Load Organization from Xml
		/// <summary>
		/// Parses the string and returns the result of LoadFromXmlDocument. An empty string or a
		/// parse error returns false with the list unchanged; the error goes to
		/// IsUtils.IsApp.WriteException.
		/// </summary>
		public bool LoadFromXmlContent(string xmlContent)
        {
            bool ret = false;
           
            try
            {
                if (!String.IsNullOrEmpty(xmlContent))
                {
                    XmlDocument xDoc = new XmlDocument();
                    // With no resolver, external entities and DTDs referenced by the content are
                    // not fetched while parsing.
                    xDoc.XmlResolver = null;
                    xDoc.LoadXml(xmlContent);
                    ret = LoadFromXmlDocument(xDoc);
                    return ret;
                }
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, 25, "LoadFromXml");
            }
            return false;
        }

        /// <summary>
        /// Same as LoadFromXmlContent but reads from a file path. A missing file or malformed XML
        /// returns false before the list is touched.
        /// </summary>
        public bool LoadFromXml(string filename)
        {
            bool ret = false;
           
            try
            {
                if (!String.IsNullOrEmpty(filename))
                {
                    XmlDocument xDoc = new XmlDocument();
                    xDoc.XmlResolver = null;
                    xDoc.Load(filename);
                    ret = LoadFromXmlDocument(xDoc);
                    return ret;
                }
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, 30, "LoadFromXml");
            }
            return false;
        }

        /// <summary>
        /// Replaces the list with the rows of the organizations view, sorted by name. The list is
        /// cleared first, so an empty result or a query failure leaves it empty. The method returns
        /// true, and stamps lastUpdate, only when at least one row came back.
        /// </summary>
        public bool LoadFromDb()
        {
            bool ret = false;

            try
            {
                organizations.Clear();

                qryOrganizationsTableAdapter qryOrganizationsTA = new qryOrganizationsTableAdapter();
                if (_serverContext != null && !String.IsNullOrEmpty(_serverContext.ConnectionString))
                {
                    qryOrganizationsTA.Connection.ConnectionString = _serverContext.ConnectionString;
                }
                qryOrganizationsDs.qryOrganizationsDataTable qryOrganizationsDT =
                    qryOrganizationsTA.GetOrganizationsSortedByName();

                if (qryOrganizationsDT.Rows.Count > 0)
                {
                    DataRow[] drs = new DataRow[qryOrganizationsDT.Rows.Count];
                    foreach (DataRow dr in qryOrganizationsDT.Rows)
                    {
                        // Rows come from the view sorted by name, so the list keeps that order.
                        // A row that cannot be converted gives null and is skipped.
                        QlmOrganization org = ORGANIZATIONS1(dr);
                        if (org != null)
                            organizations.Add(org);
                    }
                    ret = true;
                    lastUpdate = DateTime.Now;
                }
                else
                    this.LogEvent(_serverContext, null, "QlmUserMgr",
                    80, QlmApp.EventType.Information, "QlmUserMgr", "", "No records found.");



            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "QlmUserMgr.LoadFromDB exception ", 70, "LoadFromDB");
            }
            return ret;
        }

        /// <summary>
        /// Adds the organizations from the first table of a serialized DataSet without clearing the
        /// list, so calling it after another load appends to what is there. As long as nothing
        /// throws, it returns true even when the data holds no table; rows that cannot be converted
        /// are skipped.
        /// </summary>
        public bool LoadFromDataSet(string dataset)
            {
                bool ret = false;
                try
                {
                    DataSet ds = QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(dataset);
                    if ((ds != null) && ds.Tables.Count > 0)
                    {
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            QlmOrganization org = ORGANIZATIONS1(dr);
                            if (org != null)
                                organizations.Add(org);
                        }
                    }
                    ret = true;
                    lastUpdate = DateTime.Now;
                }
                catch (Exception ex)
                {
                    IsUtils.IsApp.WriteException(ex, "LoadFromDataSet exception " + dataset, 60, "LoadFromDataSet");
                }
                return ret;
            }

            /// <summary>
            /// Returns null both for a missing column and for DBNull, so callers cannot tell the
            /// two apart. Any exception also gives null.
            /// </summary>
            private object GetDrValue(DataRow dr, string field)
            {
                object val = null;
                try
                {
                    if (dr.Table.Columns.Contains(field) && !dr.IsNull(field))
                        val = dr[field];
                }
                catch { }
                return val;
            }

            /// <summary>
            /// Turns a row from either the view or a serialized DataSet into an organization.
            /// Columns are read by name, so a row may lack any of them. Defaults are -1 for the
            /// three IDs, empty strings for text and false for the flag. When a cast fails, the
            /// method logs the exception and returns null.
            /// </summary>
            private QlmOrganization ORGANIZATIONS1(DataRow dr)
            {
                QlmOrganization org = null;
                try
                {
                    // OrganizationID goes through Utils.GetInteger, but the contact IDs and the
                    // flag below are unboxed directly. Those columns must therefore hold exactly
                    // an int and a bool; a long or a string there throws, and the row comes back
                    // null.
                    int orgID = -1;
                    object tempval = GetDrValue(dr, "OrganizationID");
                    if (tempval != null)
                        orgID = Utils.GetInteger(tempval);

                    string orgName = string.Empty;
                    tempval = GetDrValue(dr, "OrganizationName");
                    if (tempval != null)
                        orgName = Utils.GetStringValue(tempval);

                    int primaryContactID = -1;
                    tempval = GetDrValue(dr, "PrimaryContactID");
                    if (tempval != null)
                        primaryContactID = (int)tempval;

                    int secondaryContactID = -1;
                    tempval = GetDrValue(dr, "SecondaryContactID");
                    if (tempval != null)
                        secondaryContactID = (int)tempval;

                    string primaryContactEmail = string.Empty;
                    tempval = GetDrValue(dr, "PrimaryContact");
                    if (tempval != null)
                        primaryContactEmail = Utils.GetStringValue(tempval);

                    string secondaryContactEmail = string.Empty;
                    tempval = GetDrValue(dr, "SecondaryContact");
                    if (tempval != null)
                        secondaryContactEmail = Utils.GetStringValue(tempval);

                    string userGroup = string.Empty;
                    tempval = GetDrValue(dr, "UserGroupID");
                    if (tempval != null)
                        userGroup = Utils.GetStringValue(tempval);

                    string domains = string.Empty;
                    tempval = GetDrValue(dr, "Domains");
                    if (tempval != null)
                        domains = Utils.GetStringValue(tempval);

                    string notes = string.Empty;
                    tempval = GetDrValue(dr, "Notes");
                    if (tempval != null)
                        notes = Utils.GetStringValue(tempval);

                    bool allowLicenseAcquire = false;
                    tempval = GetDrValue(dr, "AllowOrganizationUsersToAcquireLicenses");
                    if (tempval != null)
                        allowLicenseAcquire = (bool)tempval;

                    org = new QlmOrganization
                    (
                        _serverContext,
                        orgID,
                        orgName,
                        primaryContactID,
                        secondaryContactID,
                        userGroup,
                        notes,
                        domains,
                        allowLicenseAcquire
                      );
                    // Set after construction because the constructor call above has no parameter
                    // for them. They are filled only when the source row has PrimaryContact and
                    // SecondaryContact columns, as the organizations view does.
                    org.PrimaryContactEmail = primaryContactEmail;
                    org.SecondaryContactEmail = secondaryContactEmail;


                }
                catch (Exception ex)
                {
                    IsUtils.IsApp.WriteException(ex, "LoadFromDataSet ORGANIZATION exception ", 65, "LoadFromDataSet");
                }
                return org;
            }

        /// <summary>
        /// Replaces the list with one entry per organization element under an organizations root
        /// element, reading the attribute names that CreateXml writes. The list is cleared first,
        /// so an error partway through returns false and leaves the entries read before it in the
        /// list.
        /// </summary>
        public bool LoadFromXmlDocument(XmlDocument doc)
        {
            QlmOrganization org;
            bool ret = false;
            try
            {
                organizations.Clear();

                // A missing name attribute makes Attributes["name"] null, and reading .Value then
                // throws, which ends the whole load. Every other attribute falls back to the
                // default given, such as -1 for the ID and the contact IDs.
                foreach (XmlNode node in doc.SelectNodes("organizations/organization"))
                {
                    int orgID = IsUtils.IsXmlUtils.GetInt32Attribute(node, "ID", -1);
                    string orgName = node.Attributes["name"].Value;
                    string orgNewID = IsUtils.IsXmlUtils.GetStringAttribute(node, "NewID", "");
                    bool allowLicenseAcquire = false;
                    bool deleted = IsUtils.IsXmlUtils.GetBoolAttribute(node, "Deleted", false);
                    string userGroup = IsUtils.IsXmlUtils.GetStringAttribute(node, "UserGroupID", String.Empty);
                    string domains = IsUtils.IsXmlUtils.GetStringAttribute(node, "Domains", String.Empty);
                    int primaryContactID = IsUtils.IsXmlUtils.GetInt32Attribute(node, "PrimaryContactID", -1);
                    int secondaryContactID = IsUtils.IsXmlUtils.GetInt32Attribute(node, "SecondaryContactID", -1);
                    string notes = IsUtils.IsXmlUtils.GetStringAttribute(node, "Notes", String.Empty);
                   
                          
                    // The flag is stored in XML under AllowLicenseAcquire, not under the property
                    // name.
                    allowLicenseAcquire = IsUtils.IsXmlUtils.GetBoolAttribute(node, "AllowLicenseAcquire", false);

                    org = new QlmOrganization(_serverContext, orgID, orgName, primaryContactID, secondaryContactID, userGroup, notes, domains, allowLicenseAcquire);
                    // Deleted and NewID are not constructor parameters, so they are copied here;
                    // TransferOrganizationToDb relies on the Deleted flag.
                    org.Deleted = deleted;
                    org.OrganizationNewID = orgNewID;
                
                    organizations.Add(org);
                }
                ret = true;
                lastUpdate = DateTime.Now;
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, 35, "LoadFromXmlDocument");
            }
            return ret;
        }

		#endregion

		#region Save Organization to Xml
		/// <summary>
		/// Writes the list as an indented organizations document. Null entries are always left out,
		/// and with selectedOnly so are entries whose Selected is false. hasData becomes true once
		/// any element is written, so an empty or fully filtered list still produces a valid empty
		/// root. An exception on one entry is printed to the console and the loop moves on to the
		/// next.
		/// </summary>
		private void CreateXml(XmlTextWriter xwriter, bool selectedOnly, out bool hasData)
        {
            hasData = false;

            xwriter.Formatting = System.Xml.Formatting.Indented;
            xwriter.WriteStartDocument();
            xwriter.WriteStartElement("organizations");

            foreach (QlmOrganization org in organizations)
            {
                try
                {
                    if ((org == null) || (selectedOnly && !org.Selected))
                        continue;

                    hasData = true;
                    xwriter.WriteStartElement("organization");

                    xwriter.WriteAttributeString("name", org.OrganizationName);
                    xwriter.WriteAttributeString("ID", org.OrganizationID.ToString());
                    // NewID is written only when set. LoadFromXmlDocument reads a missing NewID as
                    // an empty string, so both cases load the same way.
                    if ((!String.IsNullOrEmpty(org.OrganizationNewID)))
                        xwriter.WriteAttributeString("NewID", org.OrganizationNewID);
                    xwriter.WriteAttributeString("Deleted", org.Deleted.ToString());
                    xwriter.WriteAttributeString("SecondaryContactID", org.SecondaryContactID.ToString());
                    xwriter.WriteAttributeString("Notes", org.OrganizationNotes);
                    xwriter.WriteAttributeString("PrimaryContactID", org.PrimaryContactID.ToString());
                    xwriter.WriteAttributeString("Domains", org.Domains);
                    xwriter.WriteAttributeString("AllowLicenseAcquire", org.AllowOrganizationUsersToAcquireLicenses.ToString());
                    xwriter.WriteAttributeString("UserGroupID", org.UserGroupID);
                    xwriter.WriteEndElement();
                   
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }

            
            xwriter.WriteEndElement();
            xwriter.WriteEndDocument();

            // The flush pushes buffered output into the stream before the in-memory overload
            // rewinds and reads it.
            xwriter.Flush();
        }

        /// <summary>
        /// Writes every entry, ignoring Selected, to the named file. It returns true even when the
        /// list is empty.
        /// </summary>
        public bool SaveToXml(string filename)
        {
            bool ret = false;
            try
            {
                bool hasData;
                using XmlTextWriter xwriter = new XmlTextWriter(filename, System.Text.Encoding.UTF8);
                CreateXml(xwriter, false, out hasData);               
                xwriter.Close();
                ret = true;

            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "SaveToXml exception " + filename, 10, "SaveToXml");
            }
            return ret;
        }

        /// <summary>
        /// Returns the same document as a string instead of writing a file; an exception gives an
        /// empty string. The stream is rewound after writing so the reader starts at the beginning
        /// of the output.
        /// </summary>
        public string CreateXml(bool selectedOnly, out bool hasData)
        {
            string ret = string.Empty;
            hasData = false;

            try
            {
                MemoryStream mStream = new MemoryStream();
                XmlTextWriter xwriter = new XmlTextWriter(mStream, System.Text.Encoding.UTF8);
                CreateXml(xwriter, selectedOnly, out hasData);
                
                mStream.Seek(0, SeekOrigin.Begin);

                ret = new StreamReader(mStream).ReadToEnd();
                xwriter.Close();
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "CreateOrgXml exception", 90, "CreateOrgXml");
            }
            return ret;
        }

        /// <summary>
        /// Converts a serialized DataSet straight into the organizations XML file format, without
        /// touching the list. Column names map to the attribute names that LoadFromXmlDocument
        /// reads, for example OrganizationName to name, OrganizationNewID to NewID, and
        /// AllowOrganizationUsersToAcquireLicenses to AllowLicenseAcquire. Only the first table is
        /// read, and a missing column yields an empty attribute. Notes and Domains go through
        /// Utils.fixString first.
        /// </summary>
        public bool SaveToXml(string filename, string dataSet)
        {
            DataSet ds = null; ;
            bool ret = false;
            try
            {
                using XmlTextWriter xwriter = new XmlTextWriter(filename, System.Text.Encoding.UTF8);
                xwriter.WriteStartDocument();
                xwriter.WriteStartElement("organizations");
                xwriter.Formatting = System.Xml.Formatting.Indented;

                ds = QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(dataSet);
                if ((ds != null) && ds.Tables.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        xwriter.WriteStartElement("organization");

                        xwriter.WriteAttributeString("name", GetDrStringValue(dr, "OrganizationName"));
                        xwriter.WriteAttributeString("ID", GetDrStringValue(dr, "OrganizationID"));
                        xwriter.WriteAttributeString("NewID", GetDrStringValue(dr, "OrganizationNewID"));
                        xwriter.WriteAttributeString("Deleted", GetDrStringValue(dr, "Deleted"));
                        xwriter.WriteAttributeString("SecondaryContactID", GetDrStringValue(dr, "SecondaryContactID"));
                        xwriter.WriteAttributeString("Notes", Utils.fixString(GetDrStringValue(dr, "Notes")));
                        xwriter.WriteAttributeString("PrimaryContactID", GetDrStringValue(dr, "PrimaryContactID"));
                        xwriter.WriteAttributeString("Domains", Utils.fixString(GetDrStringValue(dr, "Domains")));
                        xwriter.WriteAttributeString("AllowLicenseAcquire", GetDrStringValue(dr, "AllowOrganizationUsersToAcquireLicenses"));
                        xwriter.WriteAttributeString("UserGroupID", GetDrStringValue(dr, "UserGroupID"));                       
                        xwriter.WriteEndElement();
                    }
                }

                xwriter.WriteEndElement();
                xwriter.WriteEndDocument();
                xwriter.Close();
                ret = true;

            }
            catch (Exception ex)
            {
                IsUtils.IsApp.WriteException(ex, "SaveToXml exception " + filename, 40, "SaveToXml");
            }
            return ret;
        }



        /// <summary>
        /// Returns an empty string when the column is missing or when Utils.GetStringValue throws.
        /// </summary>
        private string GetDrStringValue(DataRow dr, string property)
        {
            try
            {
                return Utils.GetStringValue(dr[property]);

            }
            catch { }
            return string.Empty;
        }
        /// <summary>
        /// These typed readers unbox the column directly. A value of another type, DBNull or a
        /// missing column all give the fallback: -1, DateTime.MinValue or false.
        /// </summary>
        private long GetDrLongValue(DataRow dr, string property)
        {
            try
            {
                return (long)dr[property];

            }
            catch { }
            return -1;
        }
        private int GetDrIntValue(DataRow dr, string property)
        {
            try
            {
                return (int)dr[property];

            }
            catch { }
            return -1;
        }

        private DateTime GetDrDateValue(DataRow dr, string property)
        {
            try
            {
                return (DateTime)dr[property];

            }
            catch { }
            return DateTime.MinValue;
        }
        private bool GetDrBoolValue(DataRow dr, string property)
        {
            try
            {
                return (bool)dr[property];

            }
            catch { }
            return false;
        }
		#endregion Save Organization to Xml

		#region Organization utility functions
		/// <summary>
		/// Looks up by ID first, unless the ID is FIND_EXISTING_ORGANIZATION, and falls back to the
		/// name when the ID finds nothing. For example, (12, "Acme") with no entry 12 falls back to
		/// the name, while (-1, "Acme") goes straight to it. After a failed ID lookup, a null or
		/// empty name returns null.
		/// </summary>
		public QlmOrganization FindOrganization(int orgID, string orgName)
		{
			QlmOrganization org = null;

			if (orgID != QlmOrganizationMgr.FIND_EXISTING_ORGANIZATION)
			{
				org = FindOrganization(orgID);
			}

			if (org == null)
			{
				if (!String.IsNullOrEmpty(orgName))
				{
					org = FindOrganization(orgName);
				}
			}

			return org;

		}

		/// <summary>
		/// Returns the first entry in list order with this ID, or null. When IDs repeat, later
		/// entries are never returned.
		/// </summary>
		public QlmOrganization FindOrganization(int orgID)
        {
            foreach (QlmOrganization org in organizations)
            {
                if (org.OrganizationID == orgID)
                {
                    return org;
                }
            }
            return null;
        }

        /// <summary>
        /// Names shorter than 8 characters are compared exactly, ignoring case; longer ones through
        /// Utils.StringMatch. Any exception ends the search with null.
        /// </summary>
        public QlmOrganization FindOrganization(string orgName)
        {
            // The threshold applies to the length of the name after Utils.fixString. "Acme" (4
            // characters) must equal a stored name apart from case, while "Acme Corporation" (16)
            // is tested with Utils.StringMatch against each lowercased stored name; the first
            // match in list order wins.
            int matchThreeLettersMin = 8;
            if (!String.IsNullOrEmpty(orgName))
            {
                try
                {
                    orgName = Utils.fixString(orgName);
                    orgName = orgName.ToLowerInvariant();
                    foreach (QlmOrganization org in organizations)
                    {
                        if (Utils.GetStringLength(orgName) < matchThreeLettersMin)
                        {
                            if (String.Compare(orgName, org.OrganizationName, true) == 0)
                                return org;
                            continue;
                        }
                        // The stored name is passed as the first argument and the search text as
                        // the second.
                        if (Utils.StringMatch(org.OrganizationName.ToLowerInvariant(), orgName))
                            return org;
                    }
                }
                catch { }
            }
            return null;
        }
      
        /// <summary>
        /// Tries the company name first, through the name lookup above. Only when that fails and
        /// tryAllOrgs is true is each entry's CheckDomainMatch tested against the email, and the
        /// first match is returned. With tryAllOrgs false the email is not used at all, and an
        /// empty list returns null at once.
        /// </summary>
        public QlmOrganization FindMatchingDomain(string company, string email, bool tryAllOrgs, bool useContactsToMatchDomain)
        {
            if ((organizations == null) || (organizations.Count == 0))
                return null;

            QlmOrganization org = null;
            //first use orgName if given
            if (!String.IsNullOrEmpty(company))
            {
                org = FindOrganization(company);
                if (org != null)
                    return org;
            }

            //then use email domain
            if (tryAllOrgs)
            {
                foreach (QlmOrganization o in organizations)
                {
                    if (o.CheckDomainMatch(email, useContactsToMatchDomain))
                        return o;
                }
            }

            return null;
        }


        #endregion

        /// <summary>
        /// One bit mask shared by every instance and by both LogEvent overloads. It is public and
        /// static, so changing it affects all logging from this class in the process.
        /// </summary>
        public static int loggingLevel = 3;
        /// <summary>
        /// Writes an event log row when every bit of the event type's value is set in loggingLevel.
        /// With the mask at 3, values 1, 2 and 3 pass, while 4 gives 3 &amp; 4 = 0 and is dropped.
        /// The time is stored in UTC and details are trimmed. Every exception, including one from a
        /// null details string, is swallowed, so a logging failure never reaches the caller.
        /// </summary>
        public void LogEvent(QlmServerHelper.QlmContext qlmContext, Microsoft.AspNetCore.Http.HttpContext context, string source, int eventID, QlmApp.EventType type, string category,
            string user, string details)
        {
            try
            {
                int logLevel = (int)type;
                if ((loggingLevel & logLevel) == logLevel)
                {
                    CalneLio.EventLogDsTableAdapters.EventLogTableAdapter eventLogTA = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                    if (qlmContext != null && !string.IsNullOrEmpty(qlmContext.ConnectionString))
                    {
                        eventLogTA.Connection.ConnectionString = qlmContext.ConnectionString;
                    }
                    // An empty user is filled from the HTTP context. The calls in this class pass
                    // a null context, which leaves the user empty.
                    if (string.IsNullOrEmpty(user))
                        user = GetCallingUser(context);
                    eventLogTA.AddEvent(source, eventID, (short)type, DateTime.UtcNow, category, user, details.Trim());
                }
            }
            catch { }
        }

        /// <summary>
        /// Uses the same filter and writes the same row as the instance overload. Here the
        /// connection string comes straight from the argument and is always assigned, even when
        /// empty.
        /// </summary>
        public static void LogEvent(Microsoft.AspNetCore.Http.HttpContext context, string sqlConnectionString, string source, int eventID, QlmApp.EventType type, string category,
           string user, string details)
        {
            try
            {
                int logLevel = (int)type;
                if ((loggingLevel & logLevel) == logLevel)
                {
                    CalneLio.EventLogDsTableAdapters.EventLogTableAdapter eventLogTA = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                    eventLogTA.Connection.ConnectionString = sqlConnectionString;
                    if (string.IsNullOrEmpty(user))
                        user = GetCallingUser(context);
                    eventLogTA.AddEvent(source, eventID, (short)type, DateTime.UtcNow, category, user, details.Trim());
                }
            }
            catch { }
        }

        /// <summary>
        /// Builds "remote address / user name" from the request. If the connection feature is
        /// missing, the address part is null: with a user name the result is " / name", and without
        /// one the method returns null. A null remote address throws inside the try and leaves the
        /// address part empty. A null context gives an empty string.
        /// </summary>
        static string GetCallingUser(Microsoft.AspNetCore.Http.HttpContext context)
        {
            string ret = string.Empty;
            if (context != null)
            {
                try
                {
                    ret = context.Features.Get<Microsoft.AspNetCore.Http.Features.IHttpConnectionFeature>()?.RemoteIpAddress.ToString();
				}
                catch { }
                if (!string.IsNullOrEmpty(context.User.Identity.Name))
                    ret = ret + " / " + context.User.Identity.Name;
            }
            return ret;

        }


        public static string GetDomainFromEmail(string email)
        {
            string domain = string.Empty;
            if (!String.IsNullOrEmpty(email))
            {
                try
                {
                    int index = email.IndexOf('@');

                    if (-1 != index)
                    {
                        domain = email.Substring(index + 1);
                    }

                    if (-1 != index)
                        domain = "@" + domain;
                }
                catch
                {
                }
            }
            return domain;
        }

        /// <summary>
        /// Rebuilds the connection string without its Password and Pwd keys, which
        /// DbConnectionStringBuilder matches regardless of case. A string the builder cannot parse
        /// gives an empty string, and the rebuilt form may differ from the input in spacing and
        /// quoting.
        /// </summary>
        private static string MaskConnectionString(string connectionString)
        {
            try
            {
                System.Data.Common.DbConnectionStringBuilder builder = new System.Data.Common.DbConnectionStringBuilder();
                builder.ConnectionString = connectionString;
                builder.Remove("Password");
                builder.Remove("Pwd");
                return builder.ConnectionString;
            }
            catch { }
            return string.Empty;
        }




    }
}
