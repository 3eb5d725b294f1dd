/*
 * Keeps an in-memory list of organizations and moves it between XML, DataSet XML strings, the
 * customer-organization tables and an event log. Loaders fill the list: LoadFromXmlDocument and
 * LoadFromDb clear it first, LoadFromDataSet appends to it, and each stamps LastUpdate. GetXml
 * writes the list back out as XML, and TransferOrganizationToDb pushes it to the database,
 * choosing per entry whether to add, delete or update and writing an audit record. The Db* methods
 * talk to the table adapters directly and never touch the list. Lookups by ID, name and email
 * domain search only the in-memory list.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Xml;
using System.Net.Mail;
using IsUtils;
using QlmLicenseLib;
using QlmApp;
using QlmServerHelper;
using CalneLio;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;

namespace QlmServerUtils
{
	/// <summary>
	/// Every database call builds a fresh table adapter and points it at the context's connection
	/// string when one is set; otherwise the adapter keeps its built-in default connection.
	/// </summary>
	public class QlmOrganizationMgr
	{
		const string MODULE = "QlmOrganizationMgr";

		/// <summary>
		/// May be null; then adapters use their default connection and audit calls receive a null
		/// context.
		/// </summary>
		QlmContext _qlmContext;

		/// <summary>
		/// The working set that loaders fill, lookups search, and GetXml and
		/// TransferOrganizationToDb read; the Organizations property hands out this same list.
		/// </summary>
		List<QlmOrganization> _organizations = new List<QlmOrganization>();
		/// <summary>
		/// Set to UTC now by each loader that succeeds; stays MinValue until one does.
		/// </summary>
		DateTime _lastUpdate = DateTime.MinValue;

		/// <summary>
		/// Sentinel IDs: DbAddOrganization returns -1 when it cannot add, and FindOrganization(int,
		/// string) treats -1 as "look up by name only".
		/// </summary>
		public const int FIND_EXISTING_ORGANIZATION = -1;
		public const int AUTO_CREATE_ORGANIZATION = -2;
		public const int UNLINK_ORGANIZATION = -3;

		public QlmOrganizationMgr(QlmContext qlmContext)
		{
			// A null context is accepted; database calls then fall back to each adapter's default
			// connection.
			_qlmContext = qlmContext;
		}

		// db methods
		public DataSet DbGetAllAOrganizations()
		{
			// Copies every organization row into a new DataSet; Merge builds the table from the
			// rows' own schema, and no rows yields null plus an Information event 80.
			CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter adapter = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();
			if (_qlmContext != null && !String.IsNullOrEmpty(_qlmContext.ConnectionString))
			{
				adapter.Connection.ConnectionString = _qlmContext.ConnectionString;
			}

			CalneLio.CustomerOrganizationsDS.CustomerOrganizationsDataTable dt = adapter.GetData();
			if (dt.Rows.Count > 0)
			{
				dt.CreateDataReader();
				DataSet ds = new DataSet();
				DataRow[] drArray = new DataRow[dt.Rows.Count];
				int i = 0;
				foreach (DataRow dr in dt.Rows)
				{
					drArray[i] = dr;
					i++;
				}
				ds.Merge(drArray);
				return ds;
			}
			else
			{
				LogEvent(_qlmContext, null, MODULE, 80, EventType.Information, MODULE, "", "No records found.");

			}
			return null;
		}

		/// <summary>
		/// The name must not be null, because Trim runs before any check. It is trimmed and passed
		/// to FindOrganizationByName, and only the first returned row is used.
		/// </summary>
		public QlmOrganization DbFindOrganization(string organizationName)
		{
			QlmOrganization org = null;

			organizationName = organizationName.Trim();

			CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter adapter = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();
			if (_qlmContext != null && !String.IsNullOrEmpty(_qlmContext.ConnectionString))
			{
				adapter.Connection.ConnectionString = _qlmContext.ConnectionString;
			}

			CalneLio.CustomerOrganizationsDS.CustomerOrganizationsDataTable dt = adapter.FindOrganizationByName(organizationName);
			if (dt.Rows.Count > 0)
			{
				// Only the first row is mapped; any other rows that FindOrganizationByName returns
				// are ignored.
				CalneLio.CustomerOrganizationsDS.CustomerOrganizationsRow row = (CalneLio.CustomerOrganizationsDS.CustomerOrganizationsRow)dt.Rows[0];
				org = new QlmOrganization(_qlmContext);
				CopyFromRow(row, org);
			}

			return org;
		}

		/// <summary>
		/// Returns null when no row has this ID; otherwise it maps the first row through
		/// CopyFromRow.
		/// </summary>
		public QlmOrganization DbFindOrganization(int organizationID)
		{
			QlmOrganization org = null;
			CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter adapter = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();
			if (_qlmContext != null && !String.IsNullOrEmpty(_qlmContext.ConnectionString))
			{
				adapter.Connection.ConnectionString = _qlmContext.ConnectionString;
			}

			CalneLio.CustomerOrganizationsDS.CustomerOrganizationsDataTable dt = adapter.FindOrganizationByID(organizationID);
			if (dt.Rows.Count > 0)
			{
				CalneLio.CustomerOrganizationsDS.CustomerOrganizationsRow row = (CalneLio.CustomerOrganizationsDS.CustomerOrganizationsRow)dt.Rows[0];
				org = new QlmOrganization(_qlmContext);
				CopyFromRow(row, org);
			}
			return org;
		}

		/// <summary>
		/// Nullable columns are copied only when set, so the organization keeps whatever values its
		/// constructor gave for missing contacts, group, domains, notes or the acquire flag.
		/// </summary>
		private void CopyFromRow(CalneLio.CustomerOrganizationsDS.CustomerOrganizationsRow row, QlmOrganization org)
		{
			org.OrganizationID = (int)row.OrganizationID;
			org.OrganizationName = row.OrganizationName;
			if(!row.IsPrimaryContactIDNull())
			org.PrimaryContactID = row.PrimaryContactID;
			if(!row.IsSecondaryContactIDNull())
			org.SecondaryContactID = row.SecondaryContactID;
			if(!row.IsUserGroupIDNull())
				org.UserGroupID = row.UserGroupID;
			if(!row.IsDomainsNull())
				org.Domains = row.Domains;
			if(!row.IsNotesNull())
				org.OrganizationNotes = row.Notes;

			if(!row.IsAllowOrganizationUsersToAcquireLicensesNull())
				org.AllowOrganizationUsersToAcquireLicenses = row.AllowOrganizationUsersToAcquireLicenses;
				
		}

		/// <summary>
		/// Reads from the organizations query rather than the table; this row carries the contact
		/// emails (PrimaryContact, SecondaryContact) instead of contact IDs, so the ID properties
		/// are left unset.
		/// </summary>
		public QlmOrganization DbFindOrganizationFromView(int organizationID)
		{
			QlmOrganization org = null;
			CalneLio.qryOrganizationsDsTableAdapters.qryOrganizationsTableAdapter adapter = new CalneLio.qryOrganizationsDsTableAdapters.qryOrganizationsTableAdapter();
			if (_qlmContext != null && !String.IsNullOrEmpty(_qlmContext.ConnectionString))
			{
				adapter.Connection.ConnectionString = _qlmContext.ConnectionString;
			}

			CalneLio.qryOrganizationsDs.qryOrganizationsDataTable dt = adapter.FindOrganizationByID(organizationID);
			if (dt.Rows.Count > 0)
			{
				CalneLio.qryOrganizationsDs.qryOrganizationsRow row = (CalneLio.qryOrganizationsDs.qryOrganizationsRow)dt.Rows[0];
				org = new QlmOrganization(_qlmContext);
				org.OrganizationID = (int)row.OrganizationID;
				org.OrganizationName = row.OrganizationName;
				if(!row.IsPrimaryContactNull())
					org.PrimaryContactEmail = row.PrimaryContact;
				if(!row.IsSecondaryContactNull())
					org.SecondaryContactEmail = row.SecondaryContact;
				if(!row.IsUserGroupIDNull())
					org.UserGroupID = row.UserGroupID;
				if(!row.IsDomainsNull())
					org.Domains = row.Domains;
				if(!row.IsNotesNull())
					org.OrganizationNotes = row.Notes;

				if(!row.IsAllowOrganizationUsersToAcquireLicensesNull())
					org.AllowOrganizationUsersToAcquireLicenses = row.AllowOrganizationUsersToAcquireLicenses;
			}
			return org;
		}

		/// <summary>
		/// Removes every organization row, without touching customer records or the in-memory list.
		/// </summary>
		public void DbDeleteAllOrganizations()
		{
			CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter adapter = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();
			if (_qlmContext != null && !String.IsNullOrEmpty(_qlmContext.ConnectionString))
			{
				adapter.Connection.ConnectionString = _qlmContext.ConnectionString;
			}

			adapter.DeleteAll();
		}

		/// <summary>
		/// Deletes only the organization row by ID. Unlike the deleted branch of
		/// TransferOrganizationToDb, it does not clear the organization on customer records first.
		/// </summary>
		public void DbDeleteOrganization(QlmLicenseLib.IQlmOrganizationInfo org)
		{
			CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter adapter = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();
			if (_qlmContext != null && !String.IsNullOrEmpty(_qlmContext.ConnectionString))
			{
				adapter.Connection.ConnectionString = _qlmContext.ConnectionString;
			}

			adapter.DeleteOrganization(org.OrganizationID);
		}

		/// <summary>
		/// Returns the new ID, or the existing ID when an organization with the same trimmed name
		/// is already stored. It returns FIND_EXISTING_ORGANIZATION (-1) on null or empty input, on
		/// an ID lookup failure, or when the insert does not affect exactly one row.
		/// </summary>
		public int DbAddOrganization(QlmLicenseLib.IQlmOrganizationInfo org)
		{
			if (org != null && !String.IsNullOrEmpty(org.OrganizationName))
			{
				try
				{
					// test if organization exists already
					QlmOrganization orgTest = DbFindOrganization(org.OrganizationName);
					if (orgTest != null)
					{
						LogEvent(_qlmContext, null, MODULE, 115, EventType.Information, $"{nameof(QlmOrganizationMgr)}.{nameof(DbAddOrganization)}", "", $"Organization {org.OrganizationName} exists already.");
						return orgTest.OrganizationID;
					}

					// find next organizationID, simulate autoincrement unique ID
					CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter adapter = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();
					if (_qlmContext != null && !String.IsNullOrEmpty(_qlmContext.ConnectionString))
					{
						adapter.Connection.ConnectionString = _qlmContext.ConnectionString;
					}

					// Starts at 0, so the first organization gets ID 0 when GetLastOrganizationID
					// returns null. For example, a stored maximum of 41 gives 42, and a negative
					// maximum resets to 0.
					int orgID = 0;

					try
					{
						Object maxOrgID = adapter.GetLastOrganizationID();
						if (maxOrgID != null)
						{
							// The scalar is unboxed as long first, so the query must return a
							// 64-bit value. Any other type throws and is caught below, and no
							// organization is added.
							orgID = (int)(long)maxOrgID;
							if (orgID < 0)
							{
								orgID = 0;
							}
							else
							{
								orgID++;
							}
						}
					}
					catch (Exception ex)
					{
						LogEvent(_qlmContext, null, MODULE, 106, EventType.Error, $"{nameof(QlmOrganizationMgr)}.{nameof(DbAddOrganization)}", "", $"Exception adding organization name: {org.OrganizationName}, ID:{orgID} to table. Error: {ex.Message}");
						return QlmOrganizationMgr.FIND_EXISTING_ORGANIZATION;
					}

					LogEvent(_qlmContext, null, MODULE, 105, EventType.Information, $"{nameof(QlmOrganizationMgr)}.{nameof(DbAddOrganization)}", "", $"Adding organization name: {org.OrganizationName}, ID:{orgID} to table.");

					// The ID is computed from the current maximum and is not reserved, so two
					// callers adding at the same moment can compute the same ID.
					int rows = adapter.AddOrganization(orgID, org.OrganizationName, org.PrimaryContactID, org.SecondaryContactID, org.UserGroupID, org.OrganizationNotes, org.Domains, org.AllowOrganizationUsersToAcquireLicenses);
					// Any count other than 1 is logged as a failure and falls through to return
					// -1.
					if (rows == 1)
					{
						return orgID;
					}
					else
					{
						LogEvent(_qlmContext, null, MODULE, 100, EventType.Error, $"{nameof(QlmOrganizationMgr)}.{nameof(DbAddOrganization)}", "", $"Failed to add organization {org.OrganizationName} to table");
					}
				}
				catch (Exception e)
				{
					// Failures here, including a failed insert, are logged with type Information,
					// and the method returns -1.
					LogEvent(_qlmContext, null, MODULE, 95, EventType.Information, $"{nameof(QlmOrganizationMgr)}.{nameof(DbAddOrganization)}", "", e.Message);
				}
			}
			else
			{
				LogEvent(_qlmContext, null, MODULE, 110, EventType.Error, $"{nameof(QlmOrganizationMgr)}.{nameof(DbAddOrganization)}", "", $"Cannot add a null or empty organization.");
			}
			return QlmOrganizationMgr.FIND_EXISTING_ORGANIZATION;
		}

		/// <summary>
		/// Updates the row whose ID matches org.OrganizationID, so the name can change. It returns
		/// the adapter's affected-row count, which is 0 when no row matches or when an exception is
		/// logged.
		/// </summary>
		public int DbUpdateOrganization(QlmLicenseLib.IQlmOrganizationInfo org)
		{
			int rows = 0;
			try
			{
				CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter adapter = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();
				if (_qlmContext != null && !String.IsNullOrEmpty(_qlmContext.ConnectionString))
				{
					adapter.Connection.ConnectionString = _qlmContext.ConnectionString;
				}

				rows = adapter.UpdateOrganization(org.OrganizationName, org.PrimaryContactID, org.SecondaryContactID, org.UserGroupID, org.OrganizationNotes, org.Domains, org.AllowOrganizationUsersToAcquireLicenses, org.OrganizationID);
			}
			catch (Exception e)
			{
				LogEvent(_qlmContext, null, MODULE, 85, EventType.Information, $"{nameof(QlmOrganizationMgr)}.{nameof(DbUpdateOrganization)}", "", e.Message);
			}

			return rows;
		}

		/// <summary>
		/// Compares the fields that DbUpdateOrganization writes. Strings use ordinal,
		/// case-sensitive comparison, and nulls print as "(null)". For example, a domains change
		/// gives "Organization=Acme (ID: 5); Domains: a.com -&gt; b.com".
		/// </summary>
		public bool GetOrganizationChanges(QlmLicenseLib.IQlmOrganizationInfo newOrg, QlmOrganization existingOrg, out string auditMessage)
		{
			var changes = new List<string>();
			auditMessage = string.Empty;

			// With either side null there is nothing to compare; auditMessage stays empty and
			// false is returned.
			if (newOrg == null || existingOrg == null)
			{
				return false;
			}

			string header = $"Organization={existingOrg.OrganizationName} (ID: {existingOrg.OrganizationID})";

			// Ordinal comparison means a change in case only, such as "acme" to "Acme", counts as
			// a change.
			if (!string.Equals(newOrg.OrganizationName, existingOrg.OrganizationName, StringComparison.Ordinal))
			{
				changes.Add("OrganizationName: " + (existingOrg.OrganizationName == null ? "(null)" : existingOrg.OrganizationName) + " -> " + (newOrg.OrganizationName == null ? "(null)" : newOrg.OrganizationName));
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
				changes.Add("UserGroupID: " + (existingOrg.UserGroupID == null ? "(null)" : existingOrg.UserGroupID) + " -> " + (newOrg.UserGroupID == null ? "(null)" : newOrg.UserGroupID));
			}

			if (!string.Equals(newOrg.OrganizationNotes, existingOrg.OrganizationNotes, StringComparison.Ordinal))
			{
				changes.Add("OrganizationNotes: " + (existingOrg.OrganizationNotes == null ? "(null)" : existingOrg.OrganizationNotes) + " -> " + (newOrg.OrganizationNotes == null ? "(null)" : newOrg.OrganizationNotes));
			}

			if (!string.Equals(newOrg.Domains, existingOrg.Domains, StringComparison.Ordinal))
			{
				changes.Add("Domains: " + (existingOrg.Domains == null ? "(null)" : existingOrg.Domains) + " -> " + (newOrg.Domains == null ? "(null)" : newOrg.Domains));
			}

			if (newOrg.AllowOrganizationUsersToAcquireLicenses != existingOrg.AllowOrganizationUsersToAcquireLicenses)
			{
				changes.Add($"AllowOrganizationUsersToAcquireLicenses: {existingOrg.AllowOrganizationUsersToAcquireLicenses} -> {newOrg.AllowOrganizationUsersToAcquireLicenses}");
			}

			// The message is built only when at least one field differs, so false always comes
			// with an empty message.
			if (changes.Count > 0)
			{
				auditMessage = header + "; " + string.Join("; ", changes);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Walks the in-memory list and makes the database follow it, writing one audit record per
		/// add, removal or real modification. Entries that were removed from the list with
		/// DeleteOrganization are not visited, so their rows stay in the database.
		/// </summary>
		public void TransferOrganizationToDb(QlmAuditTrailMgr auditTrailMgr)
		{
			foreach (QlmOrganization org in _organizations)
			{
				CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter adapter = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();
				if (_qlmContext != null && !String.IsNullOrEmpty(_qlmContext.ConnectionString))
				{
					adapter.Connection.ConnectionString = _qlmContext.ConnectionString;
				}

				// When the count comes back null, the comparison with 0 is false and the entry
				// does not take the add branch.
				int? existCount = adapter.OrganizationExists(org.OrganizationID);
				// The add test comes first, so the Deleted flag is honoured only for entries with
				// a non-negative ID that already has a row. DbAddOrganization may still return an
				// existing ID when the name is already taken, but the audit record is written
				// before that is known.
				if ((existCount == 0) || (org.OrganizationID < 0))
				{
					auditTrailMgr.AddAuditTrailRecord(381, "Server_Organization_Added", $"Organization={org.OrganizationName ?? "(unnamed)"} (ID: {org.OrganizationID}) created.", QlmContext.GetCallingUser(_qlmContext));
					DbAddOrganization(org);
				}
				else if (org.Deleted)
				{
					// clear organization on customer record first

					CalneLio.CustomersDsTableAdapters.CustomersTableAdapter adapterCustomers = new CalneLio.CustomersDsTableAdapters.CustomersTableAdapter();
					if (_qlmContext != null && !String.IsNullOrEmpty(_qlmContext.ConnectionString))
					{
						adapterCustomers.Connection.ConnectionString = _qlmContext.ConnectionString;

					}

					// Customer rows are detached from this ID before the organization row is
					// deleted, so that no customer is left pointing at a removed organization.
					adapterCustomers.ClearOrganization(org.OrganizationID);
					adapter.DeleteOrganization(org.OrganizationID);
					auditTrailMgr.AddAuditTrailRecord(382, "Server_Organization_Removed", $"Organization={org.OrganizationName ?? "(unnamed)"} (ID: {org.OrganizationID}) removed.", QlmContext.GetCallingUser(_qlmContext));
				}
				else
				{
					// The stored row is read before the update so that the audit text can show old
					// and new values. The update runs even when nothing changed, and in that case
					// no audit record is written.
					var existingOrg = DbFindOrganization(org.OrganizationID);
					if (existingOrg != null && GetOrganizationChanges(org, existingOrg, out string auditMessage))
					{
						auditTrailMgr.AddAuditTrailRecord(383, "Server_Organization_Modified", auditMessage, QlmContext.GetCallingUser(_qlmContext));
					}
					DbUpdateOrganization(org);
				}
			}
		}

		/// <summary>
		/// Checks only the in-memory list loaded from XML, DataSet or database, not the database
		/// itself.
		/// </summary>
		public bool OrganizationIDExistsInXml(int orgID)
		{
			return (_organizations != null && FindOrganization(orgID) != null);
		}

		/// <summary>
		/// Adds to the in-memory list only; the database sees the entry at the next
		/// TransferOrganizationToDb.
		/// </summary>
		public void AddOrganization(QlmOrganization org)
		{
			_organizations.Add(org);
		}

		/// <summary>
		/// Removes the first equal entry from the in-memory list. This does not set Deleted, so a
		/// later transfer does not delete the database row.
		/// </summary>
		public void DeleteOrganization(QlmOrganization org)
		{
			_organizations.Remove(org);
		}

		// properties

		public List<QlmOrganization> Organizations
		{
			// The live list, not a copy, so callers' changes affect lookups, XML output and
			// transfers.
			get { return _organizations; }
		}

		public DateTime LastUpdate
		{
			get { return _lastUpdate; }
			set { _lastUpdate = value; }
		}

		/// <summary>
		/// An empty string returns false at once. A null string throws at Length and is logged, and
		/// false is returned.
		/// </summary>
		public bool LoadFromXmlContent(string xmlContent)
		{
			bool result = false;
			try
			{
				if (xmlContent.Length == 0)
				{
					return false;
				}
				XmlDocument doc = new XmlDocument();
				// With no resolver, the document does not fetch external DTDs or entities while
				// parsing.
				doc.XmlResolver = null;
				doc.LoadXml(xmlContent);
				result = LoadFromXmlDocument(doc);
			}
			catch (Exception e) { IsApp.WriteException(e, 25, MODULE); }
			return result;
		}

		/// <summary>
		/// A missing file returns false without logging; parse errors are logged and also give
		/// false.
		/// </summary>
		public bool LoadFromXml(string filename)
		{
			bool result = false;
			try
			{
				if (!File.Exists(filename))
				{
					return false;
				}

				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(filename);
				result = LoadFromXmlDocument(doc);
			}
			catch (Exception e) { IsApp.WriteException(e, 30, MODULE); }
			return result;
		}

		/// <summary>
		/// Replaces the list with the query's rows sorted by name, which include contact emails. No
		/// rows returns false and logs event 80, leaving the list empty and LastUpdate unchanged.
		/// </summary>
		public bool LoadFromDb()
		{
			bool res = false;
			try
			{
				Organizations.Clear();

				CalneLio.qryOrganizationsDsTableAdapters.qryOrganizationsTableAdapter adapter = new CalneLio.qryOrganizationsDsTableAdapters.qryOrganizationsTableAdapter();
				if (_qlmContext != null && !String.IsNullOrEmpty(_qlmContext.ConnectionString))
				{
					adapter.Connection.ConnectionString = _qlmContext.ConnectionString;
				}

				CalneLio.qryOrganizationsDs.qryOrganizationsDataTable dt = adapter.GetOrganizationsSortedByName();

				if (dt.Rows.Count > 0)
				{
					dt.CreateDataReader();
					DataRow[] drArray = new DataRow[dt.Rows.Count];
					foreach (DataRow dr in dt.Rows)
					{
						Organizations.Add(GetOrg(dr));
					}
					res = true;
					LastUpdate = DateTime.UtcNow;
				}
				else
				{
					LogEvent(_qlmContext, null, MODULE, 80, EventType.Information, MODULE, "", "No records found.");
				}
			}
			catch (Exception e)
			{
				IsApp.WriteException(e, $"Exception loading organizations from database", 70, MODULE);
			}
			return res;
		}

		/// <summary>
		/// Appends to the current list without clearing it. It returns true even when the XML
		/// yields no DataSet or no tables, and rows that GetOrg cannot convert are skipped.
		/// </summary>
		public bool LoadFromDataSet(string dataset)
		{
			bool result = false;
			try
			{
				DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataset);

				if (ds != null && ds.Tables.Count > 0)
				{
					foreach (DataRow dr in ds.Tables[0].Rows)
					{
						QlmOrganization org = GetOrg(dr);
						if (org != null)
						{
							Organizations.Add(org);
						}

					}
				}
				result = true;
				LastUpdate = DateTime.UtcNow;
			}
			catch (Exception e) { IsApp.WriteException(e, $"Exception loading usergroup from dataset {dataset}", 60, MODULE); }
			return result;
		}

		/// <summary>
		/// Returns null both for a column the table lacks and for a DBNull value, which lets GetOrg
		/// read rows from different schemas with the same code.
		/// </summary>
		private object GetDsData(DataRow dr, string field)
		{
			object obj = null;
			try
			{
				if (dr.Table.Columns.Contains(field) && !(dr.IsNull(field)))
				{
					obj = dr[field];
				}
			}
			catch
			{
			}
			return obj;
		}

		/// <summary>
		/// Builds an organization from a row of any schema: columns that are absent or null fall
		/// back to -1 for IDs, empty strings for text and false for the flag. Returns null if any
		/// conversion throws.
		/// </summary>
		private QlmOrganization GetOrg(DataRow dr)
		{
			QlmOrganization org = null;

			try
			{
				// read values

				int orgID = -1;
				object obj = GetDsData(dr, "OrganizationID");
				if (obj != null)
				{
					// Convert accepts any numeric or numeric-string value, so a long or decimal ID
					// column works here.
					orgID = Convert.ToInt32(obj);
				}

				string orgName = string.Empty;
				obj = GetDsData(dr, "OrganizationName");
				if (obj != null)
				{
					orgName = obj.ToString();
				}


				int contactID = -1;
				obj = GetDsData(dr, "PrimaryContactID");
				if (obj != null)
				{
					// A direct unbox: the contact ID columns must hold a boxed int. A long or
					// string throws, and the whole row becomes null.
					contactID = (int)obj;
				}

				int secondaryContactID = -1;
				obj = GetDsData(dr, "SecondaryContactID");
				if (obj != null)
				{
					secondaryContactID = (int)obj;
				}

				string primaryContact = string.Empty;
				obj = GetDsData(dr, "PrimaryContact");
				if (obj != null)
				{
					primaryContact = obj.ToString();
				}

				string secondaryContact = string.Empty;
				obj = GetDsData(dr, "SecondaryContact");
				if (obj != null)
				{
					secondaryContact = obj.ToString();
				}

				string userGroupID = string.Empty;
				obj = GetDsData(dr, "UserGroupID");
				if (obj != null)
				{
					userGroupID = obj.ToString();
				}

				string notes = string.Empty;
				obj = GetDsData(dr, "Notes");
				if (obj != null)
				{
					notes = obj.ToString();
				}

				string domains = string.Empty;
				obj = GetDsData(dr, "Domains");
				if (obj != null)
				{
					domains = obj.ToString();
				}

				bool AllowOrganizationUsersToAcquireLicenses = false;
				obj = GetDsData(dr, "AllowOrganizationUsersToAcquireLicenses");
				if (obj != null)
				{
					// The flag must be a boxed bool; a string such as "True" throws and the row
					// becomes null.
					AllowOrganizationUsersToAcquireLicenses = (bool)obj;
				}
				org = new QlmOrganization(_qlmContext, orgID, orgName, contactID, secondaryContactID, userGroupID, notes, domains, AllowOrganizationUsersToAcquireLicenses);

				// Emails are set after construction because the constructor takes only contact
				// IDs; they stay empty for table-shaped rows without these columns.
				org.PrimaryContactEmail = primaryContact;
				org.SecondaryContactEmail = secondaryContact;

			}
			catch (Exception ex)
			{
				IsApp.WriteException(ex, $"Exception loading from data row", 65, MODULE);
			}
			return org;
		}

		/// <summary>
		/// Expects a root named "organizations" with "organization" children, and clears the list
		/// before reading them. An error partway through leaves the list holding the entries read
		/// so far and returns false.
		/// </summary>
		public bool LoadFromXmlDocument(XmlDocument doc)
		{
			bool result = false;
			try
			{
				_organizations.Clear();

				XmlNodeList nodeList = doc.SelectNodes("organizations/organization");
				foreach (XmlNode orgNode in nodeList)
				{
					int orgID = IsXmlUtils.GetInt32Attribute(orgNode, "organizationID", -1);
					// organizationName is the only required attribute; if it is missing,
					// Attributes[...] yields null and Value throws, which aborts the whole load.
					string orgName = orgNode.Attributes["organizationName"].Value;

					// The short "newid" attribute takes precedence, and "organizationNewID" is
					// read only as its default, so GetXml's "newid" output loads back.
					string orgNewID = IsXmlUtils.GetStringAttribute(orgNode, "newid", IsXmlUtils.GetStringAttribute(orgNode, "organizationNewID", ""));
					int primaryContactID;
					int secondaryContactID;
					string userGroupID;
					string notes;
					bool deleted = IsXmlUtils.GetBoolAttribute(orgNode, "deleted", false);
					userGroupID = IsXmlUtils.GetStringAttribute(orgNode, "userGroupID", string.Empty);
					notes = IsXmlUtils.GetStringAttribute(orgNode, "notes", string.Empty);
					primaryContactID = IsXmlUtils.GetInt32Attribute(orgNode, "primaryContactID", -1);
					secondaryContactID = IsXmlUtils.GetInt32Attribute(orgNode, "secondaryContactID", -1);

					string domains = IsXmlUtils.GetStringAttribute(orgNode, "domains", string.Empty);

					bool AllowOrganizationUsersToAcquireLicenses = false;
					AllowOrganizationUsersToAcquireLicenses = IsXmlUtils.GetBoolAttribute(orgNode, "allowOrganizationUsersToAcquireLicenses", false);

					QlmOrganization org = new QlmOrganization(_qlmContext, orgID, orgName, primaryContactID, secondaryContactID, userGroupID, notes, domains, AllowOrganizationUsersToAcquireLicenses);

					org.OrganizationNewID = orgNewID;

					org.Deleted = deleted;
					_organizations.Add(org);
				}
				result = true;
				LastUpdate = DateTime.UtcNow;
			}
			catch (Exception e) { IsApp.WriteException(e, 35, MODULE); }
			return result;
		}

		/// <summary>
		/// Shared writer for SaveToXml and CreateXml. Attribute names mirror those
		/// LoadFromXmlDocument reads. hasData is true only if at least one organization was
		/// written, and the writer is flushed but not closed.
		/// </summary>
		private void GetXml(XmlTextWriter writer, bool selectedOnly, out bool hasData)
		{
			hasData = false;
			writer.Formatting = Formatting.Indented;
			writer.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
			writer.WriteStartElement("organizations");

			foreach (QlmOrganization org in _organizations)
			{
				try
				{
					if (org == null)
						continue;

					// When selectedOnly is set, only entries with Selected set are written; the
					// root element is written even if none qualify.
					if (selectedOnly && !org.Selected)
						continue;

					hasData = true;

					writer.WriteStartElement("organization");
					writer.WriteAttributeString("organizationID", org.OrganizationID.ToString());
					writer.WriteAttributeString("organizationName", org.OrganizationName);
					if (!String.IsNullOrEmpty(org.OrganizationNewID))
					{
						writer.WriteAttributeString("newid", org.OrganizationNewID);
					}
					// Booleans are written with ToString, giving "True" or "False".
					writer.WriteAttributeString("deleted", org.Deleted.ToString());
					writer.WriteAttributeString("primaryContactID", org.PrimaryContactID.ToString());
					writer.WriteAttributeString("secondaryContactID", org.SecondaryContactID.ToString());
					writer.WriteAttributeString("userGroupID", org.UserGroupID);
					writer.WriteAttributeString("notes", org.OrganizationNotes);
					writer.WriteAttributeString("domains", org.Domains);
					writer.WriteAttributeString("allowOrganizationUsersToAcquireLicenses", org.AllowOrganizationUsersToAcquireLicenses.ToString());
					writer.WriteEndElement();
				}
				catch (Exception e)
				{
					Console.WriteLine(e.Message);

				}
			}
			// WriteFullEndElement writes an explicit closing tag, so an empty list gives an open
			// and close tag pair rather than a self-closed root.
			writer.WriteFullEndElement();
			writer.Flush();
		}

		/// <summary>
		/// Writes the whole list, ignoring Selected, and returns false if creating or writing the
		/// file throws.
		/// </summary>
		public bool SaveToXml(string filename)
		{
			bool result = false;
			try
			{
				bool hasData;
				XmlTextWriter writer = new XmlTextWriter(filename, System.Text.Encoding.UTF8);
				GetXml(writer, false, out hasData);
				writer.Close();
				result = true;
			}
			catch (Exception e)
			{
				IsApp.WriteException(e, $"Exception saving organizations {filename}", 10, MODULE);
			}
			return result;
		}

		/// <summary>
		/// Renders to memory and returns the text, or an empty string after a logged exception.
		/// GetXml flushes before the stream is rewound, so the reader sees the full document.
		/// </summary>
		public string CreateXml(bool selectedOnly, out bool hasData)
		{
			string xmlout = string.Empty;
			hasData = false;
			try
			{
				MemoryStream outputStream = new System.IO.MemoryStream();

				XmlTextWriter writer = new XmlTextWriter(outputStream, System.Text.Encoding.UTF8);
				GetXml(writer, selectedOnly, out hasData);

				outputStream.Seek(0, SeekOrigin.Begin);
				xmlout = new StreamReader(outputStream).ReadToEnd();

				writer.Close();
			}
			catch (Exception e) { IsApp.WriteException(e, $"Exception getting xml for organizations", 90, MODULE); }

			return xmlout;
		}

		/// <summary>
		/// Converts DataSet XML straight to the organizations file format without going through the
		/// list. Only the first table is used, and the newid and deleted attributes are never
		/// written.
		/// </summary>
		public bool SaveToXml(string filename, string dataSet)
		{
			bool result = false;
			XmlTextWriter writer = null;
			try {
				writer = new XmlTextWriter(filename, System.Text.Encoding.UTF8);
				writer.Formatting = Formatting.Indented;
				writer.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");
				writer.WriteStartElement("organizations");

				DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
				if(ds != null && ds.Tables.Count > 0)
				{
					foreach (DataRow dr in ds.Tables[0].Rows)
					{
						writer.WriteStartElement("organization");
						// ID and name are trimmed; the other columns are copied as text, and a
						// missing column or null value becomes an empty attribute.
						writer.WriteAttributeString("organizationID", GetDrString(dr, "OrganizationID").Trim());
						writer.WriteAttributeString("organizationName", GetDrString(dr, "OrganizationName").Trim());
						writer.WriteAttributeString("primaryContactID", GetDrString(dr, "PrimaryContactID"));
						writer.WriteAttributeString("secondaryContactID", GetDrString(dr, "SecondaryContactID"));
						writer.WriteAttributeString("userGroupID", GetDrString(dr, "UserGroupID"));
						writer.WriteAttributeString("notes", GetDrString(dr, "Notes"));
						writer.WriteAttributeString("domains", GetDrString(dr, "Domains"));
						writer.WriteAttributeString("allowOrganizationUsersToAcquireLicenses", GetDrString(dr, "AllowOrganizationUsersToAcquireLicenses"));
						writer.WriteEndElement();
					}
				}

				writer.WriteFullEndElement();
				writer.Close();

				result = true;
			}
			catch (Exception e)
			{
				IsApp.WriteException(e, $"Exception saving organizations {filename}", 40, MODULE);
			}
			finally
			{
				// Close here also covers the failure path. On success the writer was already
				// closed above.
				if (writer != null)
					writer.Close();
			}
			return result;
		}

		/// <summary>
		/// Returns an empty string when the column is absent, since the indexer throws, and for
		/// DBNull, whose ToString is empty.
		/// </summary>
		private string GetDrString(DataRow dr, string field)
		{
			try {
				return dr[field].ToString();
			}
			catch {
				return string.Empty;
			}
		}

		/// <summary>
		/// Direct unbox, so only a boxed long succeeds; any other type, a null or a missing column
		/// gives -1.
		/// </summary>
		private long GetDrLong(DataRow dr, string field)
		{
			try
			{
				return (long)dr[field];
			}
			catch
			{
				return -1;
			}
		}

		/// <summary>
		/// Only a boxed int succeeds; anything else gives -1.
		/// </summary>
		private int GetDrInt(DataRow dr, string field)
		{
			try
			{
				return (int)dr[field];
			}
			catch
			{
				return -1;
			}
		}

		/// <summary>
		/// Returns MinValue for missing, null or non-DateTime values.
		/// </summary>
		private DateTime GetDrDate(DataRow dr, string field)
		{
			try
			{
				return (DateTime)dr[field];
			}
			catch
			{
				return DateTime.MinValue;
			}
		}

		/// <summary>
		/// Returns false for missing, null or non-bool values.
		/// </summary>
		private bool GetDrBool(DataRow dr, string field)
		{
			try
			{
				return (bool)dr[field];
			}
			catch
			{
				return false;
			}
		}


		// functions

		public QlmOrganization FindOrganization(int orgID, string orgName)
		{
			// Tries the ID first unless it is FIND_EXISTING_ORGANIZATION, then falls back to the
			// name. For example, (7, "Acme") with no ID 7 in the list returns the entry matched by
			// "Acme" under the name rules.
			QlmOrganization org = null;

			// find by organization ID if given
			if (orgID != QlmOrganizationMgr.FIND_EXISTING_ORGANIZATION)
			{
				org = FindOrganization(orgID);
			}

			// find by organization name if it was not found by organization ID
			if (org == null && !string.IsNullOrEmpty(orgName))
			{
				org = FindOrganization(orgName);
			}

			return org;
		}

		/// <summary>
		/// Linear scan of the in-memory list; the first entry with this ID is returned.
		/// </summary>
		public QlmOrganization FindOrganization(int orgID)
		{
			foreach (QlmOrganization org in _organizations)
			{
				if (orgID == org.OrganizationID)
					return org;
			}
			return null;
		}

		/// <summary>
		/// The first organization in list order wins. Names shorter than 8 characters must match
		/// exactly; longer names are tried as a case-insensitive prefix. For example, "acme"
		/// returns "Acme" only, not "Acme Labs".
		/// </summary>
		public QlmOrganization FindOrganization(string orgName)
		{
			// The name is trimmed and compared against names that are not trimmed, so a stored
			// name with surrounding spaces can fail the exact test.
			int maxOrgNameSize = 8;
			if (!string.IsNullOrEmpty(orgName))
			{
				// make lower case
				try
				{
					orgName = orgName.Trim().ToLower();

					// An exception, such as an organization with a null name reaching the prefix
					// test, ends the search and returns null for the whole call.
					foreach (QlmOrganization org in _organizations)
					{

						if (orgName.Length < maxOrgNameSize && string.Compare(orgName, org.OrganizationName, true) == 0)
						{
							// found exact match
							return org;
						}

						// ToLower follows the current culture, while the lookup key was lowered
						// the same way above. Short names match only exactly.
						if (orgName.Length >= maxOrgNameSize && org.OrganizationName.ToLower().StartsWith(orgName))
						{
							// found a match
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
		/// A company name match wins over any domain match and uses FindOrganization's exact and
		/// prefix rules. Domain checks run only when tryAllOrgs is set, in list order, and the
		/// first organization that CheckDomainMatch accepts is returned.
		/// </summary>
		public QlmOrganization FindMatchingDomain(string company, string email, bool tryAllOrgs, bool useContactsToMatchDomain)
		{
			// sanity check
			if (_organizations == null || _organizations.Count == 0)
			{
				return null;
			}

			QlmOrganization matchedOrg = null;
			// first try to use the organization
			if (!String.IsNullOrEmpty(company))
			{
				matchedOrg = FindOrganization(company);
				if (matchedOrg != null)
				{
					return matchedOrg;
				}

			}

			// try to match with domains
			if (tryAllOrgs)
			{
				foreach (QlmOrganization org in _organizations)
				{
					if (org.CheckDomainMatch(email, useContactsToMatchDomain))
						return org;
				}
			}
			return null;
		}

		// static utility functions
		public static int loggingLevel = 3;

		/// <summary>
		/// Uses the qlmContext argument, not the field, for the connection. When user is empty, it
		/// records the caller's IP address and user name from the HTTP context instead. Every
		/// failure, including a null details string at Trim, is swallowed, and then nothing is
		/// logged.
		/// </summary>
		public void LogEvent(QlmContext qlmContext, Microsoft.AspNetCore.Http.HttpContext context, string source, int eventID, EventType type, string category, string user, string details)
		{
			try
			{
				int currentLevel = (int)type;

				// only report events if the level is set
				if ((loggingLevel & currentLevel) == currentLevel)
				{
					CalneLio.EventLogDsTableAdapters.EventLogTableAdapter eventAdapter = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
					if (qlmContext != null && !String.IsNullOrEmpty(qlmContext.ConnectionString))
					{
						eventAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
					}

					if (String.IsNullOrEmpty(user))
					{
						user = GetHttpContextAddress(context);
					}
					eventAdapter.AddEvent(source, eventID, (short)type, DateTime.UtcNow, category, user, details.Trim());
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Same filtering and storage as the instance overload, but the connection string is always
		/// taken from the argument, even when it is empty.
		/// </summary>
		public static void LogEvent(Microsoft.AspNetCore.Http.HttpContext context, string sqlConnectionString, string source, int eventID, EventType type, string category, string user, string details)
		{
			try
			{
				int currentLevel = (int)type;

				// only report events if the level is set
				if ((loggingLevel & currentLevel) == currentLevel)
				{
					CalneLio.EventLogDsTableAdapters.EventLogTableAdapter eventAdapter = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
					eventAdapter.Connection.ConnectionString = sqlConnectionString;

					if (String.IsNullOrEmpty(user))
					{
						user = GetHttpContextAddress(context);
					}
					eventAdapter.AddEvent(source, eventID, (short)type, DateTime.UtcNow, category, user, details.Trim());
				}
			}
			catch
			{
			}
		}

		private static string GetHttpContextAddress(HttpContext context)
		{
			string clientAddress = String.Empty;
			if (context != null)
			{
				try
				{
					var connectionFeature = context.Features.Get<IHttpConnectionFeature>();
					clientAddress = connectionFeature?.RemoteIpAddress.ToString();
				}
				catch
				{
				}
				// This line is outside the try block, so a missing user identity throws to the
				// caller; both LogEvent overloads catch it.
				var username = context.User.Identity.Name;
				if (!String.IsNullOrEmpty(username))
					clientAddress = clientAddress + " / " + username;
			}
			return clientAddress;
		}

		public static string GetDomainFromEmail(string email)
		{
			string domain = String.Empty;
			if (!String.IsNullOrEmpty(email))
			{
				try
				{
					int atChar = email.IndexOf('@');
					if (atChar != -1)
					{
						domain = email.Substring(atChar + 1);
						domain = "%" + domain;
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
