/*
 * Keeps an in-memory list of organizations and moves it between the database, XML files or
 * strings, and DataSet XML. Each Db* method builds a fresh table adapter, points it at the
 * context's connection string when one is set, and reads or writes rows of the organizations table
 * or view. The Load* methods fill the shared list. The Find* methods and the XML writers read that
 * list, and TransferOrganizationToDb pushes it back to the database, adding, deleting or updating
 * each row and writing audit records. Most failures are caught and reported through LogEvent,
 * which filters by the static loggingLevel bitmask before writing to the event log table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Data;
using System.Xml;

using IsUtils;
using QlmLicenseLib;
using CalneLio;
using CalneLio.EventLogDsTableAdapters;
using CalneLio.CustomerOrganizationsDSTableAdapters;
using CalneLio.qryOrganizationsDsTableAdapters;
using CalneLio.CustomersDsTableAdapters;
using QlmServerHelper;
using QlmApp;

namespace QlmServerUtils
{
   /// <summary>
   /// One instance holds one context and one organization list; loggingLevel is the only static
   /// state and is shared by every instance.
   /// </summary>
   public class QlmOrganizationMgr
   {
      /// <summary>
      /// Source and category name written with this class's own event log entries.
      /// </summary>
      private const string _logChannel = "QlmOrganizationMgr";
      /// <summary>
      /// Supplies the connection string and is handed to every QlmOrganization built here; it may
      /// be null, and then each adapter keeps its default connection.
      /// </summary>
      private QlmContext _qlmContext;

      // Special IDs for update organizations table
      public const int FIND_EXISTING_ORGANIZATION = -1;
      public const int AUTO_CREATE_ORGANIZATION = -2;
      public const int UNLINK_ORGANIZATION = -3;

      /// <summary>
      /// Shared list behind Find*, the XML writers and TransferOrganizationToDb.
      /// LoadFromXmlDocument and LoadFromDb clear it before filling it, while LoadFromDataSet and
      /// AddOrganization append to it.
      /// </summary>
      private List<QlmOrganization> _Organizations = new List<QlmOrganization>();
      /// <summary>
      /// Bitmask tested by both LogEvent overloads: an event passes when all bits of its type value
      /// are set here. With 3, values 1, 2 and 3 pass and 4 does not, since 3 &amp; 4 is 0.
      /// </summary>
      public static int loggingLevel = 3;
      /// <summary>
      /// Stays DateTime.MinValue until a load succeeds; each successful load then sets it to the
      /// current UTC time.
      /// </summary>
      private DateTime _lastUpdate = DateTime.MinValue;


      public QlmOrganizationMgr(QlmContext qlmContext)
      {
         _qlmContext = qlmContext;
      }

      /// <summary>
      /// Returns a new DataSet holding a copy of every organizations row, or null after logging
      /// event 80 when the table is empty.
      /// </summary>
      public DataSet DbGetAllAOrganizations()
      {
         // Every database method here uses the same pattern: a new adapter per call, with the
         // connection string overridden only when the context has a non-empty one.
         var tableAdapter = new CustomerOrganizationsTableAdapter();
         if (_qlmContext != null && (string.IsNullOrEmpty( _qlmContext.ConnectionString) == false))
         {
            tableAdapter.Connection.ConnectionString = _qlmContext.ConnectionString;
         }

         CustomerOrganizationsDS.CustomerOrganizationsDataTable orgsTable = tableAdapter.GetData();
         if (orgsTable.Rows.Count > 0)
         {
            DataSet ds = new DataSet();
            // The rows are gathered into an array because DataSet.Merge takes a DataRow array; the
            // merge creates a matching table in the new DataSet and copies the rows into it.
            DataRow[] rows = new DataRow[orgsTable.Rows.Count];
            int index = 0;
            foreach (DataRow dr in orgsTable.Rows)
            {
               rows[index] = dr;
               index++;
            }
            ds.Merge(rows);
            return ds;
         }
         else
         LogEvent(_qlmContext, null, _logChannel, 80, EventType.Information, _logChannel, "", "There are no organizations on the server");

         // Reached only for an empty table; callers must handle null rather than an empty DataSet.
         return null;
      }

      /// <summary>
      /// Looks up an organization by exact name after trimming it, and returns null when there is
      /// no match. The name must not be null, because Trim is called before any check.
      /// </summary>
      public QlmOrganization DbFindOrganization(string organizationName)
      {
         CustomerOrganizationsTableAdapter organizationTableAdapter;
         CustomerOrganizationsDS.CustomerOrganizationsRow orgsRow;
         QlmOrganization ret = null;

         // Remove leading and trailing whitespace from name
         organizationName = organizationName.Trim();

         organizationTableAdapter = new CustomerOrganizationsTableAdapter();
         if (_qlmContext != null && (string.IsNullOrEmpty(_qlmContext.ConnectionString) == false))
         {
            organizationTableAdapter.Connection.ConnectionString = _qlmContext.ConnectionString;
         }

         // Get the organization with that name
         CustomerOrganizationsDS.CustomerOrganizationsDataTable orgsTable = organizationTableAdapter.FindOrganizationByName(organizationName);
         // When several rows match, only the first row returned by the query is used.
         if (orgsTable.Rows.Count > 0)
         {
            // Convert the SQL data to a QlmOrganization object
            ret = new QlmOrganization(_qlmContext);
            orgsRow = (CustomerOrganizationsDS.CustomerOrganizationsRow)orgsTable.Rows[0];

            // Copy the information from the SQL row to the QlmOrganization object
            DbPopulateOrg(orgsRow, ret);
         }

         return ret;
      }

      /// <summary>
      /// Same as the name lookup but keyed on OrganizationID; returns null when no row has that ID.
      /// </summary>
      public QlmOrganization DbFindOrganization(int organizationID)
      {
         QlmOrganization org = null;
         CustomerOrganizationsDS.CustomerOrganizationsRow orgsRow;


         var tableAdapter = new CustomerOrganizationsTableAdapter();
         if(_qlmContext != null && (string.IsNullOrEmpty(_qlmContext.ConnectionString) == false))
         {
            tableAdapter.Connection.ConnectionString = _qlmContext.ConnectionString;
         }

         // Get the organization with that ID
         CustomerOrganizationsDS.CustomerOrganizationsDataTable orgsTable = tableAdapter.FindOrganizationByID(organizationID);
         if (orgsTable.Rows.Count > 0)
         {
            // Convert the SQL data to a QlmOrganization object
            org = new QlmOrganization(_qlmContext);
            orgsRow = (CustomerOrganizationsDS.CustomerOrganizationsRow)orgsTable.Rows[0];

            // Copy the information from the SQL row to the QlmOrganization object
            DbPopulateOrg(orgsRow, org);
         }

         return org;
      }

      /// <summary>
      /// Copies one organizations row into an existing QlmOrganization. Both DbFindOrganization
      /// overloads share it, so it is the one place to change when a column is added.
      /// </summary>
      private void DbPopulateOrg(CustomerOrganizationsDS.CustomerOrganizationsRow orgsRow, QlmOrganization org)
      {
         org.OrganizationID = (int)orgsRow.OrganizationID;
         org.OrganizationName = orgsRow.OrganizationName;
         // Each nullable column is copied only when it holds a value, so a null column leaves
         // whatever value the new QlmOrganization already had.
         if (orgsRow.IsPrimaryContactIDNull() == false)
         {
            org.PrimaryContactID = orgsRow.PrimaryContactID;
         }

         if (orgsRow.IsSecondaryContactIDNull() == false)
         {
            org.SecondaryContactID = orgsRow.SecondaryContactID;
         }

         if (orgsRow.IsUserGroupIDNull() == false)
         {
            org.UserGroupID = orgsRow.UserGroupID;
         }

         if (orgsRow.IsDomainsNull() == false)
         {
            org.Domains = orgsRow.Domains;
         }

         if (orgsRow.IsNotesNull() == false)
         {
            org.OrganizationNotes = orgsRow.Notes;
         }

         if (orgsRow.IsAllowOrganizationUsersToAcquireLicensesNull() == false)
         {
            org.AllowOrganizationUsersToAcquireLicenses = orgsRow.AllowOrganizationUsersToAcquireLicenses;
         }
      }

      /// <summary>
      /// Reads one organization from the organizations view rather than the table, returning null
      /// when the ID is not found.
      /// </summary>
      public QlmOrganization DbFindOrganizationFromView(int organizationID)
      {
         QlmOrganization organization = null;
         qryOrganizationsDs.qryOrganizationsRow row;

         qryOrganizationsTableAdapter tableAdapter = new qryOrganizationsTableAdapter();
         if (_qlmContext != null && (string.IsNullOrEmpty(_qlmContext.ConnectionString) == false))
         {
            tableAdapter.Connection.ConnectionString = _qlmContext.ConnectionString;
         }

         // Get the organization record from the view
         qryOrganizationsDs.qryOrganizationsDataTable orgsTable = tableAdapter.FindOrganizationByID(organizationID);
         if (orgsTable.Rows.Count > 0)
         {
            // Convert the SQL data to a QlmOrganization object
            organization = new QlmOrganization(_qlmContext);
            row = (qryOrganizationsDs.qryOrganizationsRow)orgsTable.Rows[0];

            organization.OrganizationID = (int)row.OrganizationID;
            organization.OrganizationName = row.OrganizationName;
            // The view supplies contact email addresses, where DbPopulateOrg copies contact IDs.
            // An object built here therefore carries emails and keeps its initial contact IDs.
            if (row.IsPrimaryContactNull() == false)
            {
               organization.PrimaryContactEmail = row.PrimaryContact;
            }
            if (row.IsSecondaryContactNull() == false)
            {
               organization.SecondaryContactEmail = row.SecondaryContact;
            }
            if (row.IsUserGroupIDNull() == false)
            {
               organization.UserGroupID = row.UserGroupID;
            }
            if (row.IsDomainsNull() == false)
            {
               organization.Domains = row.Domains;
            }
            if (row.IsNotesNull() == false)
            {
               organization.OrganizationNotes = row.Notes;
            }
            if (row.IsAllowOrganizationUsersToAcquireLicensesNull() == false)
            {
               organization.AllowOrganizationUsersToAcquireLicenses = row.AllowOrganizationUsersToAcquireLicenses;
            }
         }
         return organization;
      }

      /// <summary>
      /// Deletes every organization row through the adapter's DeleteAll query, with no check, audit
      /// or logging.
      /// </summary>
      public void DbDeleteAllOrganizations()
      {
         var tableAdapter = new CustomerOrganizationsTableAdapter();
         if (_qlmContext != null && (string.IsNullOrEmpty(_qlmContext.ConnectionString) == false))
         {
            tableAdapter.Connection.ConnectionString = _qlmContext.ConnectionString;
         }

         tableAdapter.DeleteAll();
      }

      /// <summary>
      /// Deletes the row whose ID matches org.OrganizationID; only the ID is read from org. Unlike
      /// the deleted branch of TransferOrganizationToDb, customer rows are not cleared first here.
      /// </summary>
      public void DbDeleteOrganization(IQlmOrganizationInfo org)
      {
         var tableAdapter = new CustomerOrganizationsTableAdapter();
         if (_qlmContext != null && (string.IsNullOrEmpty(_qlmContext.ConnectionString) == false))
         {
            tableAdapter.Connection.ConnectionString = _qlmContext.ConnectionString;
         }

         tableAdapter.DeleteOrganization(org.OrganizationID);
      }

      /// <summary>
      /// Inserts an organization unless one with the same trimmed name already exists, in which
      /// case the existing ID is returned. Returns the new ID on success and
      /// FIND_EXISTING_ORGANIZATION (-1) on any failure. The ID comes from org, but the new key is
      /// always computed here.
      /// </summary>
      public int DbAddOrganization(IQlmOrganizationInfo org)
      {
         if ((org != null) && (string.IsNullOrEmpty(org.OrganizationName) == false))
         {
            try
            {
               // First check if the organization already exists
               QlmOrganization existing = DbFindOrganization(org.OrganizationName);
               // The duplicate check runs first so that adding the same name twice returns the
               // first row's ID instead of inserting a second row.
               if (existing != null)
               {
                  LogEvent(_qlmContext, null, _logChannel, 115, EventType.Information, _logChannel, "", $"SERVER: Attempt to add organization failed - Org already exists. Name='{org.OrganizationName}'");

                  // Return the existing ID
                  return existing.OrganizationID;
               }

               CustomerOrganizationsTableAdapter tableAdapter = new CustomerOrganizationsTableAdapter();
               if (_qlmContext != null && (string.IsNullOrEmpty(_qlmContext.ConnectionString) == false))
               {
                  tableAdapter.Connection.ConnectionString = _qlmContext.ConnectionString;
               }

               // Determine a new OrganizationID from the Organization table column, OrganizationID
               int newPK = 0;

               // The key is max(OrganizationID) + 1. With a last ID of 41 the new row gets 42. An
               // empty table (null result) or a negative maximum gives 0. If the query throws, no
               // insert is made and FIND_EXISTING_ORGANIZATION is returned.
               try
               {
                  // Get the maximum id number of the current records in the Organization table. 
                  // This is used to make sure the record we create will unique
                  object lastID = tableAdapter.GetLastOrganizationID();
                  if (lastID != null)
                  {
                     // The boxed query result must be unboxed as long, because unboxing straight
                     // to int throws for a boxed long; the value is then narrowed to int.
                     newPK = (int)(long)lastID;
                     if (newPK < 0)
                     {
                        newPK = 0;
                     }
                     else
                     {
                        newPK++;
                     }
                  }
               }
               catch (Exception ex)
               {
                  LogEvent(_qlmContext, null, _logChannel, 106, EventType.Error, _logChannel, "", $"SERVER: Unable to add organization '{org.OrganizationName}' id={newPK} - Exception: {ex.Message}");
                  return FIND_EXISTING_ORGANIZATION;
               }

               LogEvent(_qlmContext, null, _logChannel, 105, EventType.Information, _logChannel, "", $"SERVER: Attempting to add organization to database. Name='{org.OrganizationName}' OrgID={newPK}");

               // Add the new record to the database
               if (tableAdapter.AddOrganization(newPK, org.OrganizationName, org.PrimaryContactID, org.SecondaryContactID, org.UserGroupID, org.OrganizationNotes, org.Domains, org.AllowOrganizationUsersToAcquireLicenses) == 1)
               {
                  // AddOrganization returns the number of rows affected, so exactly 1 means the
                  // insert happened and newPK is the new row's ID.
                  return newPK;
               }
               else
               {
                  LogEvent(_qlmContext, null, _logChannel, 100, EventType.Error, _logChannel, "", $"SERVER: Attempt to add organization failed. Name='{org.OrganizationName}'");
               }
            }
            catch (Exception ex)
            {
               // Any other exception, including one from the duplicate lookup, is logged as event
               // 95 and falls through to the failure return.
               LogEvent(_qlmContext, null, _logChannel, 95, EventType.Information, _logChannel, "", ex.Message);
            }
         }
         else
         {
            LogEvent(_qlmContext, null, _logChannel, 110, EventType.Error, _logChannel, "", "SERVER: Attempt to add organization to database failed.  No organization was provided");
         }
         // Shared failure value for null input, an empty name, an insert that did not affect
         // exactly one row, or a caught exception.
         return FIND_EXISTING_ORGANIZATION;

      }


      /// <summary>
      /// Writes all editable fields of org to the row with org.OrganizationID and returns the count
      /// the adapter reports. It returns 0 when the call throws, and then logs event 85 on the
      /// sales log channel.
      /// </summary>
      public int DbUpdateOrganization(IQlmOrganizationInfo org)
      {
         int ret = 0;

         // Attempt to update the organization record in the database
         try
         {
            CustomerOrganizationsTableAdapter tableAdapter = new CustomerOrganizationsTableAdapter();
            if (_qlmContext != null && (string.IsNullOrEmpty(_qlmContext.ConnectionString) == false))
            {
               tableAdapter.Connection.ConnectionString = _qlmContext.ConnectionString;
            }

            // OrganizationID is passed last and picks the row to change; every other column is
            // overwritten, including with null values from org.
            ret = tableAdapter.UpdateOrganization(
               org.OrganizationName,
               org.PrimaryContactID,
               org.SecondaryContactID,
               org.UserGroupID,
               org.OrganizationNotes,
               org.Domains,
               org.AllowOrganizationUsersToAcquireLicenses,
               org.OrganizationID);
         }
         catch (Exception ex)
         {
            // Log a failed attempt to update the existing organization
            LogEvent(_qlmContext, null, QlmLogMgr._logChannel_Sales, 85, EventType.Information, QlmLogMgr._logChannel_Sales, "", ex.Message);
         }
         return ret;
      }


      /// <summary>
      /// Compares each editable field of newOrg with existingOrg and, when any differ, builds one
      /// audit line and returns true. It returns false with an empty message when nothing changed
      /// or either argument is null.
      /// </summary>
      public bool GetOrganizationChanges(IQlmOrganizationInfo newOrg, QlmOrganization existingOrg, out string auditMessage)
      {
         string auditMessageStart;
         List<string> changes = new List<string>();

         auditMessage = string.Empty;
         if ((newOrg == null) || (existingOrg == null))
         {
            return false;
         }

         auditMessageStart = $"Organization '{existingOrg.OrganizationName}' updated by QScrn. OrgID={existingOrg.OrganizationID}";
         // string.Equals is ordinal and case-sensitive, so a change of case alone counts as a
         // change, and null and empty string count as different.
         if (string.Equals(newOrg.OrganizationName, existingOrg.OrganizationName) == false)
         {
            // Nulls are printed as Constants.NO_VALUE so that a cleared field still shows up in
            // the audit text.
            changes.Add($"Org Name: [{(existingOrg.OrganizationName ?? Constants.NO_VALUE)}]=>[{(newOrg.OrganizationName ?? Constants.NO_VALUE)}");
         }
         // Contact IDs and the allow flag are compared as values; the string fields above and
         // below use string.Equals.
         if (newOrg.PrimaryContactID != existingOrg.PrimaryContactID)
         {
            changes.Add($"Primary: [{existingOrg.PrimaryContactID}]=>[{newOrg.PrimaryContactID}");
         }
         if (newOrg.SecondaryContactID != existingOrg.SecondaryContactID)
         {
            changes.Add($"Secondary: [{existingOrg.SecondaryContactID}]=>[{newOrg.SecondaryContactID}");
         }
         if (string.Equals(newOrg.UserGroupID, existingOrg.UserGroupID) == false)
         {
            changes.Add($"Group: [{(existingOrg.UserGroupID ?? Constants.NO_VALUE)}]=>[{(newOrg.UserGroupID ?? Constants.NO_VALUE)}");
         }

         if (string.Equals(newOrg.OrganizationNotes, existingOrg.OrganizationNotes) == false)
         {
            changes.Add($"Notes: [{(existingOrg.OrganizationNotes ?? Constants.NO_VALUE)}]=>[{(newOrg.OrganizationNotes ?? Constants.NO_VALUE)}");
         }
         if (string.Equals(newOrg.Domains, existingOrg.Domains) == false)
         {
            changes.Add($"Email domains: [{(existingOrg.Domains ?? Constants.NO_VALUE)}]=>[{(newOrg.Domains ?? Constants.NO_VALUE)}");
         }
         if (newOrg.AllowOrganizationUsersToAcquireLicenses != existingOrg.AllowOrganizationUsersToAcquireLicenses)
         {
            changes.Add($"Allow users to acquire licenses: [{existingOrg.AllowOrganizationUsersToAcquireLicenses}]=>[{newOrg.AllowOrganizationUsersToAcquireLicenses}");
         }
         if (changes.Count > 0)
         {
            // Each change is prefixed with " u:". With OrgID 5 named Acme and two changes, the
            // message reads "Organization 'Acme' updated by QScrn. OrgID=5 u:<first> u:<second>".
            auditMessage = auditMessageStart + " u:" + string.Join(" u:", changes);
            return true;
         }
         return false;
      }


      /// <summary>
      /// Applies the in-memory list to the database one organization at a time: new ones are added,
      /// ones marked Deleted are removed, and the rest are updated. Each step writes an audit
      /// record with the calling user, and the caller supplies the audit manager.
      /// </summary>
      public void TransferOrganizationToDb(QlmAuditTrailMgr auditTrailMgr)
      {
         foreach (QlmOrganization org in _Organizations)
         {
            var tableAdapter = new CustomerOrganizationsTableAdapter();
            if (_qlmContext != null && (string.IsNullOrEmpty(_qlmContext.ConnectionString) == false))
            {
               tableAdapter.Connection.ConnectionString = _qlmContext.ConnectionString;
            }

            // Verify whether the organization already exists on the server
            int? orgExists = tableAdapter.OrganizationExists(org.OrganizationID);
            // A negative ID marks an organization that has no database row yet, so it is added
            // even if OrganizationExists says otherwise. A null result from OrganizationExists is
            // not 0, so with a non-negative ID it takes the delete or update branch.
            if ((orgExists == 0) || (org.OrganizationID < 0))
            {
               // Add the record to the service
               auditTrailMgr.AddAuditTrailRecord(381, "Server_SalesPortal_ImportedOrganizations", $"Imported organization '{(org.OrganizationName ?? Constants.NO_VALUE)}' ID={org.OrganizationID}", QlmContext.GetCallingUser(_qlmContext));
               // DbAddOrganization picks its own key and may return an existing row's ID, so the
               // in-memory ID is not used as the new key.
               DbAddOrganization(org);
            }
            else
            {
               if (org.Deleted == true)
               {
                  var customersTableAdapter = new CustomersTableAdapter();
                  if (_qlmContext != null && (string.IsNullOrEmpty(_qlmContext.ConnectionString) == false))
                  {
                     customersTableAdapter.Connection.ConnectionString = _qlmContext.ConnectionString;
                  }
                  // Customers are unlinked from the organization before its row is deleted, so no
                  // customer is left pointing at a removed ID.
                  customersTableAdapter.ClearOrganization(org.OrganizationID);
                  tableAdapter.DeleteOrganization(org.OrganizationID);
                  auditTrailMgr.AddAuditTrailRecord(382, "Server_SalesPortal_ImportedOrganizations", $"Imported organization '{(org.OrganizationName ?? Constants.NO_VALUE)}' ID={org.OrganizationID}", QlmContext.GetCallingUser(_qlmContext));
               }
               else
               {

                  // Add audit event for changes made to organization fields 
                  QlmOrganization existingOrg = DbFindOrganization(org.OrganizationID);
                  // The stored row is read before DbUpdateOrganization overwrites it, because the
                  // audit message needs the old values.
                  if (existingOrg != null)
                  {
                     if (GetOrganizationChanges(org, existingOrg, out string auditMessage) == true)
                     {
                        auditTrailMgr.AddAuditTrailRecord(383, "Server_SalesPortal_DbOrganizationChanged", auditMessage, QlmContext.GetCallingUser(_qlmContext));
                     }
                  }

                  // Update the existing record
                  DbUpdateOrganization(org);
               }
            }
         }
      }

      /// <summary>
      /// Checks only the in-memory list, as filled from XML or elsewhere, not the database.
      /// </summary>
      public bool OrganizationIDExistsInXml(int orgID)
      {
         return ((_Organizations != null) && (FindOrganization(orgID) != null));
      }

      public void AddOrganization(QlmOrganization org)
      {
         _Organizations.Add(org);
      }

      public void DeleteOrganization(QlmOrganization org)
      {
         // List.Remove drops the first entry equal to org and does nothing when org is not in the
         // list.
         _Organizations.Remove(org);
      }

      /// <summary>
      /// Returns the live list, so changes made by callers affect every later lookup, save and
      /// transfer.
      /// </summary>
      public List<QlmOrganization> Organizations
      {
         get { return _Organizations; }
      }

      /// <summary>
      /// Last time the object was updated
      /// </summary>
      public DateTime LastUpdate
      {
         get { return _lastUpdate; }
         set { _lastUpdate = value; }
      }

      /// <summary>
      /// Parses an XML string and loads it through LoadFromXmlDocument. Returns false for empty
      /// content, for null content (the Length call throws and is caught), and for parse errors,
      /// which are reported through IsApp.WriteException.
      /// </summary>
      public bool LoadFromXmlContent(string xmlContent)
      {
         bool bRet = false;
         try
         {
            if (xmlContent.Length == 0)
            {
               return false;
            }
            XmlDocument doc = new XmlDocument();
            // With no resolver, the parser does not fetch external resources such as DTDs or
            // entities named in the document.
            doc.XmlResolver = null;
            doc.LoadXml(xmlContent);
            bRet = LoadFromXmlDocument(doc);
         }
         catch (Exception error)
         {
            IsApp.WriteException(error, 25, "Error loading Organizations from xml content.  ");
         }
         return bRet;
      }

      /// <summary>
      /// Same as LoadFromXmlContent but reads from a file, returning false without touching the
      /// list when the file does not exist.
      /// </summary>
      public bool LoadFromXml(string filename)
      {
         bool bRet = false;
         if (File.Exists(filename) == true)
         {
            try
            {
               XmlDocument doc = new XmlDocument();
               doc.XmlResolver = null;
               doc.Load(filename);
               bRet = LoadFromXmlDocument(doc);
            }
            catch (Exception error)
            {
               IsApp.WriteException(error, 30, "Error loading Organizations from file.  ");
            }
            return bRet;
         }
         return false;
      }

      /// <summary>
      /// Replaces the list with every row of the organizations view, sorted by name. Returns true
      /// only when at least one row was loaded; an empty view leaves the list empty, logs event 80
      /// and returns false.
      /// </summary>
      public bool LoadFromDb()
      {
         bool bRet = false;
         try
         {
            // The list is cleared before the query, so a failed or empty load still leaves it
            // empty.
            Organizations.Clear();
            qryOrganizationsTableAdapter tableAdapter = new qryOrganizationsTableAdapter();
            if (_qlmContext != null && (string.IsNullOrEmpty(_qlmContext.ConnectionString) == false))
            {
               tableAdapter.Connection.ConnectionString = _qlmContext.ConnectionString;
            }

            // Get the organizations from the database
            qryOrganizationsDs.qryOrganizationsDataTable orgsTable = tableAdapter.GetOrganizationsSortedByName();
            if (orgsTable.Rows.Count > 0)
            {
               // Convert each row of the table containing organizations into a QlmOrganization and add it to the collection
               foreach (DataRow dr in orgsTable.Rows)
               {
                  Organizations.Add(GetOrgFromDataRow(dr));
               }
               bRet = true;
               LastUpdate = DateTime.UtcNow;
            }
            else
            {
               LogEvent(_qlmContext, null, "QlmOrganization", 80, EventType.Information, "QlmOrganization", "", "No organizations exist in the database to load.");
            }
         }
         catch (Exception error)
         {
            IsApp.WriteException(error, "Error loading Organizations from database.  ", 70, "QlmOrganization");
         }
         return bRet;
      }

      /// <summary>
      /// Parses DataSet XML and appends one organization per row of its first table, without
      /// clearing the list first. Rows that fail to convert are skipped.
      /// </summary>
      public bool LoadFromDataSet(string dataset)
      {
         bool bRet = false;
         try
         {
            DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataset);
            if ((ds != null) && (ds.Tables.Count > 0))
            {
               foreach (DataRow dr in ds.Tables[0].Rows)
               {
                  QlmOrganization org = GetOrgFromDataRow(dr);
                  if (org != null)
                  {
                     Organizations.Add(org);
                  }
               }
            }
            // True even when the DataSet is null or has no tables or rows; only an exception gives
            // false.
            bRet = true;
            LastUpdate = DateTime.UtcNow;
         }
         catch (Exception error)
         {
            IsApp.WriteException(error, $"Error loading Organizations from dataset '{dataset}'.  ", 60, _logChannel);
         }
         return bRet;
      }


      /// <summary>
      /// Returns the column's value, or null when the row's table has no such column or the value
      /// is DBNull, so callers can keep their defaults.
      /// </summary>
      private object GetField(DataRow dr, string field)
      {
         object ret = null;
         try
         {
            if ((dr.Table.Columns.Contains(field) == true)
               && (dr.IsNull(field) == false))
            {
               ret = dr[field];
            }
         }
         catch { }
         return ret;
      }

      /// <summary>
      /// Builds a QlmOrganization from a row of any DataTable that has the organization columns.
      /// Missing or null columns fall back to -1 for IDs, empty strings and false. Returns null
      /// when a value has an unexpected type, because that cast throws and is caught.
      /// </summary>
      private QlmOrganization GetOrgFromDataRow(DataRow dr)
      {
         QlmOrganization org = null;
         try
         {
            int orgid = -1;
            object value = GetField(dr, "OrganizationID");
            // Convert.ToInt32 accepts any numeric type for the ID, such as a long read from
            // DataSet XML. The contact IDs below use a direct cast, which requires a boxed int.
            if (value != null) orgid = Convert.ToInt32(value);
            string orgname = string.Empty;
            value = GetField(dr, "OrganizationName");
            if (value != null) orgname = value.ToString();
            int primaryID = -1;
            value = GetField(dr, "PrimaryContactID");
            if (value != null) primaryID = (int)value;
            int secondaryID = -1;
            value = GetField(dr, "SecondaryContactID");
            if (value != null) secondaryID = (int)value;
            string primaryEmail = string.Empty;
            value = GetField(dr, "PrimaryContact");
            if (value != null) primaryEmail = value.ToString();
            string secondaryEmail = string.Empty;
            value = GetField(dr, "SecondaryContact");
            if (value != null) secondaryEmail = value.ToString();
            string group = string.Empty;
            value = GetField(dr, "UserGroupID");
            if (value != null) group = value.ToString();
            string domains = string.Empty;
            value = GetField(dr, "Domains");
            if (value != null) domains = value.ToString();
            string notes = string.Empty;
            value = GetField(dr, "Notes");
            if (value != null) notes = value.ToString();
            bool allow = false;
            value = GetField(dr, "AllowOrganizationUsersToAcquireLicenses");
            if (value != null) allow = (bool)value;
            org = new QlmOrganization(_qlmContext, orgid, orgname, primaryID, secondaryID, group, domains, notes, allow);
            // Contact emails are only present in view rows; for table rows they stay empty
            // strings.
            org.PrimaryContactEmail = primaryEmail;
            org.SecondaryContactEmail = secondaryEmail;
         }
         catch (Exception error)
         {
            IsApp.WriteException(error, "Error getting organization from DB data.  ", 65, _logChannel);
         }
         return org;
      }

      /// <summary>
      /// Replaces the list with one organization per QlmLicenseServer/Organizations/Organization
      /// element, reading its attributes with defaults for those that are missing.
      /// </summary>
      public bool LoadFromXmlDocument(XmlDocument doc)
      {
         QlmOrganization org;
         bool bRet = false;
         try
         {
            _Organizations.Clear();

            // get the list of root elements under QlmLicenseServer/Organizations that are organizations
            XmlNodeList xnList = doc.SelectNodes("QlmLicenseServer/Organizations/Organization");
            // Returns true only if every element loads. An exception stops the loop and leaves the
            // list holding the elements read before it.
            foreach (XmlNode xn in xnList)
            {
               int id = IsXmlUtils.GetInt32Attribute(xn, "id", -1);
               // The name attribute is the only required one; without it the indexer returns null
               // and reading Value throws.
               string name = xn.Attributes["name"].Value;
               string group = IsXmlUtils.GetStringAttribute(xn, "group", "");
               bool deleted = false;
               bool allowAcquiring = IsXmlUtils.GetBoolAttribute(xn, "allowUsersToAcquireLicenses", false);
               string notes = IsXmlUtils.GetStringAttribute(xn, "notes", string.Empty);
               string domains = IsXmlUtils.GetStringAttribute(xn, "domains", string.Empty);
               int primaryContact = IsXmlUtils.GetInt32Attribute(xn, "primaryContact", -1);
               int secondaryContact = IsXmlUtils.GetInt32Attribute(xn, "secondaryContact", -1);
               // The newOrgID attribute is kept on OrganizationNewID and written back out by
               // _SaveToXml when it is non-empty.
               string newOrgID = IsXmlUtils.GetStringAttribute(xn, "newOrgID", string.Empty);
               deleted = IsXmlUtils.GetBoolAttribute(xn, "deleted", false);

               org = new QlmOrganization(_qlmContext, id, name, primaryContact, secondaryContact, group, domains, notes, allowAcquiring);
               org.Deleted = deleted;
               org.OrganizationNewID = newOrgID;

               _Organizations.Add(org);
            }
            bRet = true;
            LastUpdate = DateTime.UtcNow;
         }
         catch (Exception error)
         {
            IsApp.WriteException(error, 35, "Error loading Organizations from XML document.  ");
         }
         return bRet;
      }

      /// <summary>
      /// Writes the list under a Container root element, one Organization element per entry, using
      /// the attribute names LoadFromXmlDocument reads. hasData reports whether any element was
      /// written.
      /// </summary>
      private void _SaveToXml(XmlTextWriter xwriter, bool selectedOnly, out bool hasData)
      {
         hasData = false;
         xwriter.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
         xwriter.Formatting = Formatting.Indented;
         xwriter.WriteStartElement("Container");

         //Write the Org Element
         foreach (QlmOrganization org in _Organizations)
         {
            try
            {
               // Null entries are always skipped, and when selectedOnly is set, so are entries
               // whose Selected flag is false.
               if ((org == null) || ((selectedOnly == true) && (org.Selected == false)))
               {
                  continue;
               }
               hasData = true;

               xwriter.WriteStartElement("Organization");
               xwriter.WriteAttributeString("id", org.OrganizationID.ToString());
               xwriter.WriteAttributeString("name", org.OrganizationName);

               // newOrgID is written only when set, so the attribute is omitted rather than
               // written empty.
               if (string.IsNullOrEmpty(org.OrganizationNewID) == false)
               {
                  xwriter.WriteAttributeString("newOrgID", org.OrganizationNewID);
               }
               xwriter.WriteAttributeString("deleted", org.Deleted.ToString());
               xwriter.WriteAttributeString("primaryContact", org.PrimaryContactID.ToString());
               xwriter.WriteAttributeString("secondaryContact", org.SecondaryContactID.ToString());
               xwriter.WriteAttributeString("group", org.UserGroupID);
               xwriter.WriteAttributeString("notes", org.OrganizationNotes);
               xwriter.WriteAttributeString("domains", org.Domains);
               xwriter.WriteAttributeString("allowUsersToAcquireLicenses", org.AllowOrganizationUsersToAcquireLicenses.ToString());
               xwriter.WriteEndElement();
            }
            catch (Exception error)
            {
               // An error on one organization is written to the console and the loop moves on to
               // the next.
               Console.WriteLine(error.Message);
            }
         }
         xwriter.WriteFullEndElement();
         // The flush pushes the buffered output into the underlying stream; CreateXml depends on
         // this before it reads the stream back.
         xwriter.Flush();
      }

      /// <summary>
      /// Writes every organization, whether selected or not, to the named file in UTF-8; returns
      /// false and reports the error if writing fails.
      /// </summary>
      public bool SaveToXml(string filename)
      {
         bool bRet = false;
         try
         {
            XmlTextWriter xwriter = new XmlTextWriter(filename, Encoding.UTF8);
            _SaveToXml(xwriter, false, out bool hasData);
            xwriter.Close();
            bRet = true;
         }
         catch (Exception error)
         {
            IsApp.WriteException(error, $"Error saving Organizations to file '{filename}'", 10, _logChannel);
         }
         return bRet;
      }

      /// <summary>
      /// Produces the same XML as SaveToXml but returns it as a string, optionally limited to
      /// selected organizations. It returns an empty string on error.
      /// </summary>
      public string CreateXml(bool selectedOnly, out bool hasData)
      {
         string ret = string.Empty;
         hasData = false;
         try
         {
            MemoryStream ms = new MemoryStream();
            XmlTextWriter xWriter = new XmlTextWriter(ms, Encoding.UTF8);
            _SaveToXml(xWriter, selectedOnly, out hasData);
            // The stream is rewound to the start so the reader sees everything written.
            // StreamReader detects the UTF-8 byte order mark and does not return it as text.
            ms.Position = 0;
            StreamReader sr = new StreamReader(ms);
            ret = sr.ReadToEnd();
            xWriter.Close();
         }
         catch (Exception error)
         {
            IsApp.WriteException(error, "Error encoding Organizations in XML.", 90, _logChannel);
         }
         return ret;
      }

      /// <summary>
      /// Converts DataSet XML straight into the organization file format without using the
      /// in-memory list. The deleted and newOrgID attributes are not written.
      /// </summary>
      public bool SaveToXml(string filename, string dataSet)
      {
         bool bRet = false;
         try
         {
            using XmlTextWriter xwriter = new XmlTextWriter(filename, Encoding.UTF8);

            xwriter.Formatting = Formatting.Indented;
            xwriter.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
            xwriter.WriteStartElement("Container");
            DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);

            if ((ds != null) && (ds.Tables.Count > 0))
            {
               //Write the Org Element
               foreach (DataRow dr in ds.Tables[0].Rows)
               {
                  xwriter.WriteStartElement("Organization");
                  // GetProperty yields an empty string for a missing column and for DBNull, so
                  // Trim is always called on a string.
                  xwriter.WriteAttributeString("notes", GetProperty(dr, "Notes").Trim());
                  xwriter.WriteAttributeString("domains", GetProperty(dr, "Domains").Trim());
                  xwriter.WriteAttributeString("name", GetProperty(dr, "OrganizationName"));
                  xwriter.WriteAttributeString("id", GetProperty(dr, "OrganizationID"));
                  xwriter.WriteAttributeString("group", GetProperty(dr, "UserGroupID"));
                  xwriter.WriteAttributeString("primaryContact", GetProperty(dr, "PrimaryContactID"));
                  xwriter.WriteAttributeString("secondaryContact", GetProperty(dr, "SecondaryContactID"));
                  xwriter.WriteAttributeString("allowUsersToAcquireLicenses", GetProperty(dr, "AllowOrganizationUsersToAcquireLicenses"));
                  xwriter.WriteEndElement();
               }
            }
            xwriter.WriteFullEndElement();
            xwriter.Close();
            bRet = true;
         }
         catch (Exception error)
         {
            IsApp.WriteException(error, $"Error saving Organizations as XML to file '{filename}'", 40, _logChannel);
         }
         return bRet;
      }

      /// <summary>
      /// Returns the column as text, or an empty string when the column is missing or the lookup
      /// throws.
      /// </summary>
      private string GetProperty(DataRow dr, string property)
      {
         try
         {
            return (dr[property].ToString());
         }
         catch
         {
            return string.Empty;
         }
      }

      /// <summary>
      /// Returns -1 when the column is missing or its value is not a boxed long, including DBNull.
      /// </summary>
      private long GetInt64Property(DataRow dr, string property)
      {
         try
         {
            return ((long)dr[property]);
         }
         catch
         {
            return -1;
         }
      }

      /// <summary>
      /// Returns -1 when the column is missing or its value is not a boxed int, including DBNull.
      /// </summary>
      private int GetInt32Property(DataRow dr, string property)
      {
         try
         {
            return ((int)dr[property]);
         }
         catch
         {
            return -1;
         }
      }

      /// <summary>
      /// Returns DateTime.MinValue when the column is missing or does not hold a DateTime.
      /// </summary>
      private DateTime GetDateTimeProperty(DataRow dr, string property)
      {
         try
         {
            return ((DateTime)dr[property]);
         }
         catch
         {
            return DateTime.MinValue;
         }
      }

      /// <summary>
      /// Returns false when the column is missing or does not hold a bool.
      /// </summary>
      private bool GetBooleanProperty(DataRow dr, string property)
      {
         try
         {
            return ((bool)dr[property]);
         }
         catch
         {
            return false;
         }
      }

      /// <summary>
      /// Searches the in-memory list by ID first, unless the ID is FIND_EXISTING_ORGANIZATION (-1),
      /// and falls back to the name search when no ID match is found and a name was given.
      /// </summary>
      public QlmOrganization FindOrganization(int orgID, string orgName)
      {
         QlmOrganization org = null;
         if (orgID != QlmOrganizationMgr.FIND_EXISTING_ORGANIZATION)
         {
            org = FindOrganization(orgID);
         }
         if ((org == null) && (string.IsNullOrEmpty(orgName) == false))
         {
            org = FindOrganization(orgName);
         }
         return org;
      }


      /// <summary>
      /// Linear scan of the in-memory list; the first entry with the ID wins and null means none.
      /// </summary>
      public QlmOrganization FindOrganization(int orgID)
      {
         foreach (QlmOrganization org in _Organizations)
         {
            if (orgID == org.OrganizationID)
            {
               return org;
            }
         }
         return null;
      }

      /// <summary>
      /// The search name is trimmed and lowercased. The first entry in list order that equals it
      /// (ignoring case), for search names shorter than 8 characters, or that starts with it, for
      /// longer ones, is returned, so "acme" does not match "Acme Corp".
      /// </summary>
      public QlmOrganization FindOrganization(string orgName)
      {
         int minOrgNameLengthForWhitespaceTrim = 8;

         if (string.IsNullOrEmpty(orgName) == false)
         {
            // Any exception inside the loop ends the search with null; for example, an entry whose
            // name is null reaching the prefix test throws.
            try
            {
               orgName = orgName.Trim().ToLower();
               foreach (QlmOrganization org in _Organizations)
               {
                  if (orgName.Length < minOrgNameLengthForWhitespaceTrim)
                  {
                     // equal length strings and equal case insensitive string returns 0
                     if (string.Compare(orgName, org.OrganizationName, ignoreCase: true) == 0)
                     {
                        return org;
                     }
                  }

                  // if the org name starts with the searched name it is acceptable
                  else if (org.OrganizationName.ToLower().StartsWith(orgName))
                  {
                     return org;
                  }
               }
            }
            catch { }
         }
         return null;
      }


      /// <summary>
      /// Search for an organization matching the email address domain
      /// This is a companion method to the IQlmService interface
      /// </summary>
      public QlmOrganization FindMatchingDomain(string company, string email, bool tryAllOrgs, bool useContactsToMatchDomain)
      {
         // Returns null at once when the list is empty, whatever the arguments.
         if ((_Organizations != null) && (_Organizations.Count > 0))
         {
            QlmOrganization org = null;

            // A company name match, by exact or prefix rules, takes priority over any email domain
            // match.
            if (string.IsNullOrEmpty(company) == false)
            {
               org = FindOrganization(company);
               if (org != null)
               {
                  return org;
               }
            }
            // Without tryAllOrgs only the company name is tried. With it, the first organization
            // in list order whose CheckDomainMatch accepts the email is returned.
            if (tryAllOrgs == true)
            {
               foreach (QlmOrganization orgTry in _Organizations)
               {
                  if (orgTry.CheckDomainMatch(email, useContactsToMatchDomain) == true)
                  {
                     return orgTry;
                  }
               }
            }
         }
         return null;
      }



      /// <summary>
      /// Writes one event log row when the event's type passes the loggingLevel mask, using the
      /// context's connection string when it has one. When user is empty it falls back to the
      /// caller's IP address and identity from the HTTP context. Any error is swallowed, so logging
      /// never throws to the caller.
      /// </summary>
      public void LogEvent(QlmContext qlmContext, Microsoft.AspNetCore.Http.HttpContext context, string source, int eventID, EventType type, string category, string user, string details)
      {
         try
         {
            int level = (int)type;

            // Example: with loggingLevel 3, a type value of 2 passes because 3 & 2 is 2, while a
            // value of 4 gives 0 and is dropped. A type value of 0 always passes.
            if ((QlmOrganizationMgr.loggingLevel & level) == level)
            {
               EventLogTableAdapter logTableAdapter = new EventLogTableAdapter();

               if (qlmContext != null && string.IsNullOrEmpty(qlmContext.ConnectionString) == false)
               {
                  logTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
               }
               if (string.IsNullOrEmpty(user))
               {
                  user = GetCallingUser(context);
               }

               // Details are trimmed before storage, and details must not be null.
               logTableAdapter.AddEvent(source, eventID, (short)type, DateTime.UtcNow, category, user, details.Trim());
            }
         }
         catch { }
      }

      /// <summary>
      /// Static variant for callers without a QlmContext. The connection string given is always
      /// applied, even when it is empty.
      /// </summary>
      public static void LogEvent(Microsoft.AspNetCore.Http.HttpContext context, string sqlConnectionString, string source, int eventID, EventType type, string category, string user, string details)
      {
         try
         {
            int level = (int)type;

            if ((QlmOrganizationMgr.loggingLevel & level) == level)
            {
               EventLogTableAdapter logTableAdapter = new EventLogTableAdapter();

               logTableAdapter.Connection.ConnectionString = sqlConnectionString;

               if (string.IsNullOrEmpty(user))
               {
                  user = GetCallingUser(context);
               }

               logTableAdapter.AddEvent(source, eventID, (short)type, DateTime.UtcNow, category, user, details.Trim());
            }
         }
         catch { }
      }

      /// <summary>
      /// Builds "IP / identity-name" from the HTTP context, or only one of the two parts when the
      /// other is missing. Returns an empty string when there is no context.
      /// </summary>
      private static string GetCallingUser(Microsoft.AspNetCore.Http.HttpContext context)
      {
         string callingUser = string.Empty;
         if (context != null)
         {
            try
            {
               // The null-conditional operator covers a missing connection feature. A null remote
               // address throws, which is caught and leaves the IP part empty.
               callingUser = context.Features.Get<Microsoft.AspNetCore.Http.Features.IHttpConnectionFeature>()?.RemoteIpAddress.ToString();
            }
            catch { }
            if(string.IsNullOrEmpty(context.User.Identity.Name) == false)
            {
               callingUser += " / " + context.User.Identity.Name;
            }
         }
         return callingUser;
      }

      public static string GetDomainFromEmail(string email)
      {
         string ret = string.Empty;

         if (string.IsNullOrEmpty(email) == false)
         {
            try
            {
               // The first '@' is used, so "a@b@c" gives "*@b@c".
               int len = email.IndexOf('@');
               if (len != -1)
               {
                  ret = email.Substring(len + 1);
                  ret = "*@" + ret;
               }
            }
            catch { }
         }
         return ret;
      }

   }
}
