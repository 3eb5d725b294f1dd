/*
 * Keeps an in-memory list of organizations and moves it between the database, XML files or
 * strings, and serialized DataSets. The loaders fill the shared _organizations list and stamp
 * LastUpdate. The finders, CreateXml and SaveToXml then read that list, and
 * TransferOrganizationToDb writes it back to the database with audit-trail records. The Db*
 * methods skip the list and work on the customer-organizations table directly through table
 * adapters, each pointed at the context's connection string when one is set. Many methods catch
 * failures and log them, returning null, false, 0 or -1 instead of throwing, and events go to an
 * event-log table filtered by the static loggingLevel mask.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Xml;
using System.Xml.Schema;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using HtmlAgilityPack;
using System.Text.Json;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using System.Security.Claims;

using QlmServerHelper;
using QlmLicenseLib;
using QlmTraceEvents;
using QlmApp;
using static QlmLicenseLib.QlmLicense;

namespace QlmServerUtils
{
    /// <summary>
    /// Holds one list of organizations per instance; the loaders and the Add/Delete methods change
    /// it, and every Find method searches it in list order.
    /// </summary>
    public class QlmOrganizationMgr
    {
        /// <summary>
        /// May be null. Every adapter then keeps its own default connection, and log rows are
        /// written the same way.
        /// </summary>
        private QlmContext _qlmContext;
        /// <summary>
        /// Shared working set. LoadFromDb and LoadFromXmlDocument clear it before filling it, while
        /// LoadFromDataSet and AddOrganization append to it, so duplicates are possible when
        /// loaders are mixed.
        /// </summary>
        private List<QlmOrganization> _organizations = new List<QlmOrganization>();
        /// <summary>
        /// Stays at DateTime.MinValue until a loader succeeds, so callers can tell a list that was
        /// never loaded from one that was loaded empty.
        /// </summary>
        private DateTime _lastUpdate = DateTime.MinValue;
        /// <summary>
        /// Passed as the organization ID to FindOrganization(int, string), this value skips the ID
        /// search and goes straight to the name match.
        /// </summary>
        public const int FIND_EXISTING_ORGANIZATION = -1;
        public const int AUTO_CREATE_ORGANIZATION = -2;
        public const int UNLINK_ORGANIZATION = -3;
        public QlmOrganizationMgr(QlmContext qlmContext)
        {
            _qlmContext = qlmContext;
        }
        /// <summary>
        /// Reads every organization row, sorts the table, and copies all rows into a fresh DataSet
        /// through Merge, so the caller gets its own DataSet rather than the adapter's table. On an
        /// empty table it logs an information event and returns null, never an empty DataSet.
        /// </summary>
        public DataSet DbGetAllAOrganizations()
        {
            DataSet returnDs;
            DataRow[] rows;
            int rowCount;
            CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter taCustomerTable = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();
            if (_qlmContext != null)
            {
                if (_qlmContext.sqlConnectionString != null && _qlmContext.sqlConnectionString.Length > 0)
                    QlmCommon.SetSqlConnection(taCustomerTable.Connection, _qlmContext.sqlConnectionString);
            }

            CalneLio.CustomerOrganizationsDS.CustomerOrganizationsDataTable dtCustomer = taCustomerTable.GetData();
            if ((dtCustomer != null) && (dtCustomer.Rows.Count > 0))
            {
                // The sort runs before the rows are collected, so the merged DataSet receives them
                // in the order this call leaves them.
                QlmLibLogging.DataTableSortDescending(dtCustomer);
                returnDs = new DataSet();

                // The array is sized to the row count and filled in enumeration order, so every
                // slot is set before Merge reads it.
                rows = new DataRow[dtCustomer.Rows.Count];
                rowCount = 0;
                foreach (DataRow row in dtCustomer.Rows)
                {
                    rows[rowCount] = row;
                    ++rowCount;
                }
                returnDs.Merge(rows);
                return returnDs;
            }
            else
                LogEvent(_qlmContext, null, "DbGetAllOrganizations", 80, QlmApp.EventType.Information, "DbGetAllOrganizations", "", "No Organizations found");
            return null;
        }
        /// <summary>
        /// Looks the name up in the database, not in the in-memory list, after trimming it. A null
        /// name throws at Trim before any query runs. Only the first returned row is used, and null
        /// comes back when nothing matches.
        /// </summary>
        public QlmOrganization DbFindOrganization(string organizationName)
        {
            CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter taCustomerTable;
            CalneLio.CustomerOrganizationsDS.CustomerOrganizationsRow rw;
            QlmOrganization org = null;

            // Trimming here means " Acme " and "Acme" query the same row; DbAddOrganization relies
            // on this for its duplicate check.
            organizationName = organizationName.Trim();
            taCustomerTable = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();

            if (_qlmContext != null)
            {
                if (_qlmContext.sqlConnectionString != null && _qlmContext.sqlConnectionString.Length > 0)
                    QlmCommon.SetSqlConnection(taCustomerTable.Connection, _qlmContext.sqlConnectionString);
            }

            CalneLio.CustomerOrganizationsDS.CustomerOrganizationsDataTable dtCustomer = taCustomerTable.GetDataByOrgName(organizationName);
            if ((dtCustomer != null) && (dtCustomer.Rows.Count > 0))
            {
                org = new QlmOrganization(_qlmContext);
                rw = (CalneLio.CustomerOrganizationsDS.CustomerOrganizationsRow)dtCustomer.Rows[0];
                DbSetOrganization(rw, org);
            }
            return org;
        }
        /// <summary>
        /// Database lookup by cust_id, independent of the in-memory list. It returns null when no
        /// row exists and fills the object through DbSetOrganization otherwise.
        /// </summary>
        public QlmOrganization DbFindOrganization(int organizationID)
        {
            CalneLio.CustomerOrganizationsDS.CustomerOrganizationsRow rw;
            QlmOrganization org = null;
            CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter taCustomerTable = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();

            if (_qlmContext != null)
            {
                if (_qlmContext.sqlConnectionString != null && _qlmContext.sqlConnectionString.Length > 0)
                    QlmCommon.SetSqlConnection(taCustomerTable.Connection, _qlmContext.sqlConnectionString);
            }


            CalneLio.CustomerOrganizationsDS.CustomerOrganizationsDataTable dtCustomer = taCustomerTable.GetDataByCustID(organizationID);
            if ((dtCustomer != null) && (dtCustomer.Rows.Count > 0))
            {
                org = new QlmOrganization(_qlmContext);
                rw = (CalneLio.CustomerOrganizationsDS.CustomerOrganizationsRow)dtCustomer.Rows[0];
                DbSetOrganization(rw, org);
            }
            return org;
        }
        /// <summary>
        /// Copies the required id and name unconditionally. Each nullable column is copied only
        /// when it is not DBNull, because the typed row properties throw on DBNull, and an unset
        /// column leaves the organization's own default in place.
        /// </summary>
        private void DbSetOrganization(CalneLio.CustomerOrganizationsDS.CustomerOrganizationsRow rw, QlmOrganization org)
        {
            org.OrganizationId = (int)rw.cust_id;
            org.OrganizationName = rw.org_name;
            if (!rw.IsnotesNull())
                org.OrganizationNotes = rw.notes;
            if (!rw.IsownerNull())
                org.OrganizationOwner = rw.owner;
            if (!rw.Iscreatedby_uidNull())
                org.OrganizationCreatedByUID = rw.created_by_uid;
            if (!rw.Iscreated_on_timeNull())
                org.OrganizationCreatedOnTime = rw.created_on_time;
            if (!rw.Islast_modified_uidNull())
                org.OrganizationLastModifiedByUID = rw.last_modified_uid;
            if (!rw.Islast_modified_timeNull())
                org.OrganizationLastModifiedOnTime = rw.last_modified_time;
        }
        /// <summary>
        /// Reads from the organizations query view instead of the base table. Unlike
        /// DbSetOrganization it fills the customer code and domain, and it does not touch notes or
        /// owner.
        /// </summary>
        public QlmOrganization DbFindOrganizationFromView(int organizationID)
        {
            CalneLio.qryOrganizationsDs.qryOrganizationsRow rw;
            QlmOrganization org = null;

            CalneLio.qryOrganizationsDsTableAdapters.qryOrganizationsTableAdapter taCustomerTable = new CalneLio.qryOrganizationsDsTableAdapters.qryOrganizationsTableAdapter();

            if (_qlmContext != null)
            {
                if (_qlmContext.sqlConnectionString != null && _qlmContext.sqlConnectionString.Length > 0)
                    QlmCommon.SetSqlConnection(taCustomerTable.Connection, _qlmContext.sqlConnectionString);
            }


            CalneLio.qryOrganizationsDs.qryOrganizationsDataTable dtCustomer = taCustomerTable.GetDataByOrgID(organizationID);
            if ((dtCustomer != null) && (dtCustomer.Rows.Count > 0))
            {
                rw = (CalneLio.qryOrganizationsDs.qryOrganizationsRow)dtCustomer.Rows[0];
                // The object is created after the row is taken, so a missing row leaves org null
                // and the method returns null.
                org = new QlmOrganization(_qlmContext);
                org.OrganizationId = (int)rw.cust_id;
                org.OrganizationName = rw.org_name;
                if (!rw.Iscust_code_valueNull())
                    org.OrganizationCustCode = rw.cust_code_value;
                if (!rw.IsdomainNull())
                    org.Domain = rw.domain;
                if (!rw.Iscreatedby_uidNull())
                    org.OrganizationCreatedByUID = rw.created_by_uid;
                if (!rw.Iscreated_on_timeNull())
                    org.OrganizationCreatedOnTime = rw.created_on_time;
                if (!rw.Islast_modified_uidNull())
                    org.OrganizationLastModifiedByUID = rw.last_modified_uid;
                if (!rw.Islast_modified_timeNull())
                    org.OrganizationLastModifiedOnTime = rw.last_modified_time;
            }
            return org;
        }
        /// <summary>
        /// Removes every organization row through the adapter in one call. The in-memory list is
        /// left unchanged.
        /// </summary>
        public void DbDeleteAllOrganizations()
        {
            CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter taCustomerTable = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();
            if (_qlmContext != null)
            {
                if (_qlmContext.sqlConnectionString != null && _qlmContext.sqlConnectionString.Length > 0)
                    QlmCommon.SetSqlConnection(taCustomerTable.Connection, _qlmContext.sqlConnectionString);
            }

            taCustomerTable.DeleteAllRows();
        }
        /// <summary>
        /// Deletes by org.OrganizationId only; other fields of the passed organization are ignored,
        /// and the in-memory list is not touched.
        /// </summary>
        public void DbDeleteOrganization(QlmLicenseLib.IQlmOrganizationInfo org)
        {
            CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter taCustomerTable = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();
            if (_qlmContext != null)
            {
                if (_qlmContext.sqlConnectionString != null && _qlmContext.sqlConnectionString.Length > 0)
                    QlmCommon.SetSqlConnection(taCustomerTable.Connection, _qlmContext.sqlConnectionString);
            }

            taCustomerTable.DeleteRows(org.OrganizationId);
        }
        /// <summary>
        /// Returns the new cust_id on a successful insert, or the existing ID when a row with the
        /// same trimmed name is already in the database. It returns -1 for a null or empty name, a
        /// failed ID query, an insert that affects a row count other than 1, or any exception. No
        /// row is written in the duplicate case.
        /// </summary>
        public int DbAddOrganization(QlmLicenseLib.IQlmOrganizationInfo org)
        {
            CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter taCustomerTable;
            int retval = -1, newCustID;
            if ((org != null) && (org.OrganizationName != null) && (org.OrganizationName.Length > 0))
            {
                try
                {
                    // The name check comes first so that adding the same organization twice reuses
                    // its row instead of creating a second one with a new ID.
                    QlmOrganization orgExists = DbFindOrganization(org.OrganizationName);
                    if (orgExists != null)
                    {
                        LogEvent(_qlmContext, null, "DbOrgMgr_AddOrganization", 115, QlmApp.EventType.Information, "DbOrgMgr_AddOrganization", "",
                            string.Format("Organization {0} already exists, using existing ID", org.OrganizationName));
                        return orgExists.OrganizationId;
                    }

                    taCustomerTable = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();
                    if (_qlmContext != null)
                    {
                        if (_qlmContext.sqlConnectionString != null && _qlmContext.sqlConnectionString.Length > 0)
                            QlmCommon.SetSqlConnection(taCustomerTable.Connection, _qlmContext.sqlConnectionString);
                    }

                    // Stays 0 if GetNextID returns null, so the insert then uses id 0.
                    newCustID = 0;

                    try
                    {
                        // GetNextID comes back boxed as a long and is narrowed to int. A result of
                        // 41 gives id 42, and a negative result gives 0. A null result leaves
                        // the id at 0; an exception returns -1 without an insert.
                        Object obj = taCustomerTable.GetNextID();
                        if (obj != null)
                        {
                            newCustID = (int)((long)obj);
                            if (newCustID < 0)
                                newCustID = 0;
                            else
                                ++newCustID;
                        }
                    }
                    catch (Exception excep)
                    {
                        LogEvent(_qlmContext, null, "DbOrgMgr_AddOrganization", 106, QlmApp.EventType.Information, "DbOrgMgr_AddOrganization", "",
                                string.Format("org-name: {0} newCustID: {1} {2}", org.OrganizationName, newCustID, QlmCommon.GetExceptionMessage(excep)));
                        // retval is still -1 here, so a failed ID query reports failure without
                        // attempting the insert.
                        return retval;
                    }
                    LogEvent(_qlmContext, null, "DbOrgMgr_AddOrganization", 105, QlmApp.EventType.Information, "DbOrgMgr_AddOrganization", "",
                                  string.Format("org-name: {0}, newCustID: {1}", org.OrganizationName, newCustID));

                    // InsertOrgRow returns the affected-row count; only exactly 1 is treated as
                    // success, and anything else logs an error and keeps -1.
                    if (taCustomerTable.InsertOrgRow(newCustID, org.OrganizationName,
                                    org.MaximumActivations,
                                    org.ExpirationMonths,
                                    org.MachineConstraint,
                                    org.EMail,
                                    org.Company,
                                    org.IsPreferredPartner) == 1)
                    {
                        retval = newCustID;    //return the id of the organization just added
                    }
                    else
                    {
                        LogEvent(_qlmContext, null, "DbOrgMgr_AddOrganization", 100, QlmApp.EventType.Error, "DbOrgMgr_AddOrganization", "", string.Format("Cannot add new organization: {0}", org.OrganizationName));
                    }
                }
                catch (Exception exception)
                {
                    LogEvent(_qlmContext, null, "DbOrgMgr_AddOrganization", 95, QlmApp.EventType.Information, "DbOrgMgr_AddOrganization", "", QlmCommon.GetExceptionMessage(exception));
                }
            }
            else
                LogEvent(_qlmContext, null, "DbOrgMgr_AddOrganization", 110, QlmApp.EventType.Error, "DbOrgMgr_AddOrganization", "", "Adding organization in DB failed, organization has no name");
            
            return retval;
        }
        /// <summary>
        /// Writes the organization's fields to the row whose cust_id equals org.OrganizationId and
        /// returns the adapter's affected-row count. It returns 0 when no row matches, and also
        /// when anything throws, including a null org, because the exception is logged and
        /// swallowed.
        /// </summary>
        public int DbUpdateOrganization(QlmLicenseLib.IQlmOrganizationInfo org)
        {
            int retval = 0;
            try
            {
                CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter taCustomerTable;
                taCustomerTable = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();
                if (_qlmContext != null)
                {
                    if (_qlmContext.sqlConnectionString != null && _qlmContext.sqlConnectionString.Length > 0)
                        QlmCommon.SetSqlConnection(taCustomerTable.Connection, _qlmContext.sqlConnectionString);
                }
                retval = taCustomerTable.UpdateOrganization(org.OrganizationName, 
                    org.MaximumActivations,
                    org.ExpirationMonths,
                    org.MachineConstraint,
                    org.EMail,
                    org.Company,
                    org.IsPreferredPartner,
                    org.OrganizationId);
            }
            catch (Exception exception)
            {
                LogEvent(_qlmContext, null, "DbUpdateOrganization", 85, QlmApp.EventType.Information, "DbUpdateOrganization", "", QlmCommon.GetExceptionMessage(exception));
            }
            return retval;
        }
        /// <summary>
        /// Compares seven fields of the new and existing organization and builds an audit text: a
        /// header naming the existing organization, then one line per changed field. Strings use
        /// ordinal comparison, so "acme" to "Acme" counts as a change, and a null value is shown as
        /// "unspecified". It returns false with an empty message when either argument is null or
        /// nothing differs.
        /// </summary>
        public bool GetOrganizationChanges(QlmLicenseLib.IQlmOrganizationInfo newOrg, QlmOrganization existingOrg, out string auditMessage)
        {
            List<string> sbAuditMessage = new List<string>();
            auditMessage = string.Empty;
            if (newOrg == null || existingOrg == null)
                return false;

            string auditHeader = "Editing organization " + existingOrg.OrganizationName + ", Org ID... " + existingOrg.OrganizationId;
            if (!string.Equals(newOrg.OrganizationName, existingOrg.OrganizationName, StringComparison.Ordinal))
                sbAuditMessage.Add("Name changed from " + (existingOrg.OrganizationName ?? "unspecified") + " to " + (newOrg.OrganizationName ?? "unspecified"));
            if (newOrg.MaximumActivations != existingOrg.MaximumActivations)
                sbAuditMessage.Add("Maximum activations changed from " + existingOrg.MaximumActivations + " to " + newOrg.MaximumActivations);
            if (newOrg.ExpirationMonths != existingOrg.ExpirationMonths)
                sbAuditMessage.Add("Expiration months changed from " + existingOrg.ExpirationMonths + " to " + newOrg.ExpirationMonths);
            if (!string.Equals(newOrg.MachineConstraint, existingOrg.MachineConstraint, StringComparison.Ordinal))
                sbAuditMessage.Add("Machine constraint changed from " + (existingOrg.MachineConstraint ?? "unspecified") + " to " + (newOrg.MachineConstraint ?? "unspecified"));
            if (!string.Equals(newOrg.EMail, existingOrg.EMail, StringComparison.Ordinal))
                sbAuditMessage.Add("Email changed from " + (existingOrg.EMail ?? "unspecified") + " to " + (newOrg.EMail ?? "unspecified"));
            if (!string.Equals(newOrg.Company, existingOrg.Company, StringComparison.Ordinal))
                sbAuditMessage.Add("Company changed from " + (existingOrg.Company ?? "unspecified") + " to " + (newOrg.Company ?? "unspecified"));
            if (newOrg.IsPreferredPartner != existingOrg.IsPreferredPartner)
                sbAuditMessage.Add("Is Preferred Partner changed from " + existingOrg.IsPreferredPartner + " to " + newOrg.IsPreferredPartner);
            if (sbAuditMessage.Count > 0)
            {
                auditMessage = string.Concat(auditHeader, Environment.NewLine, string.Join(Environment.NewLine, sbAuditMessage));
                return true;
            }
            return false;
        }
        /// <summary>
        /// Pushes each in-memory organization to the database and logs an audit record for each
        /// action. An organization with no matching row, or with a negative ID, is added. An
        /// existing one flagged IsActive has its customer rows and organization row deleted. Any
        /// other existing one is compared against the database and then updated. auditTrailMgr is
        /// dereferenced for add, delete and changed-update cases, so it must be non-null whenever
        /// the list is not empty.
        /// </summary>
        public void TransferOrganizationToDb(QlmAuditTrailMgr auditTrailMgr)
        {
            string auditMessage = null;
            foreach (QlmOrganization organization in _organizations)
            {
                CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter taCustomerTable = new CalneLio.CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();
                if (_qlmContext != null)
                {
                    if (_qlmContext.sqlConnectionString != null && _qlmContext.sqlConnectionString.Length > 0)
                        QlmCommon.SetSqlConnection(taCustomerTable.Connection, _qlmContext.sqlConnectionString);
                }


                // Despite the name, this holds the number of rows found for the ID, 0 or more,
                // never null.
                int? custID = taCustomerTable.GetDataByCustID(organization.OrganizationId).Rows.Count;
                if (custID == 0 || organization.OrganizationId < 0)
                {
                    // The audit record is written before DbAddOrganization runs and is not
                    // reverted if the add returns -1 or finds an existing row by name.
                    auditTrailMgr.WriteAuditTrailRecord(381, "Xml change", "Organization. Name.. " + (organization.OrganizationName ?? "unspecified") + " ID... " + organization.OrganizationId + " added", _qlmContext == null ? string.Empty : _qlmContext.sqlConnectionString);
                    DbAddOrganization(organization);
                }
                else
                {
                    if (organization.IsActive)
                    {
                        CalneLio.CustomersDsTableAdapters.CustomersTableAdapter ta = new CalneLio.CustomersDsTableAdapters.CustomersTableAdapter();
                        if (_qlmContext != null)
                        {
                            if (_qlmContext.sqlConnectionString != null && _qlmContext.sqlConnectionString.Length > 0)
                                QlmCommon.SetSqlConnection(ta.Connection, _qlmContext.sqlConnectionString);
                        }

                        // Customer rows tied to the organization are deleted before the
                        // organization row itself, so nothing is left pointing at the removed
                        // organization.
                        ta.DeleteCustomersRow(organization.OrganizationId);

                        taCustomerTable.DeleteRows(organization.OrganizationId);

                        auditTrailMgr.WriteAuditTrailRecord(382, "Xml change", "Organization. Name.. " + (organization.OrganizationName ?? "unspecified") + " ID... " + organization.OrganizationId + " deleted", _qlmContext == null ? string.Empty : _qlmContext.sqlConnectionString);
                    }
                    else
                    {
                        // The database copy is read before the update so the audit text describes
                        // the old values. If it has vanished, the update still runs but no audit
                        // record is written.
                        QlmOrganization foundOrganization = DbFindOrganization(organization.OrganizationId);
                        if (foundOrganization != null)
                        {
                            if (GetOrganizationChanges(organization, foundOrganization, out auditMessage))
                                auditTrailMgr.WriteAuditTrailRecord(383, "Xml change", auditMessage, _qlmContext == null ? string.Empty : _qlmContext.sqlConnectionString);
                        }
                        DbUpdateOrganization(organization);
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Checks the in-memory list by ID, whichever loader filled it.
        /// </summary>
        public bool OrganizationIDExistsInXml(int orgID)
        {
            return (_organizations != null && (FindOrganization(orgID) != null));
        }

        /// <summary>
        /// Appends without a duplicate check; the same instance or ID can appear more than once,
        /// and FindOrganization returns the first.
        /// </summary>
        public void AddOrganization(QlmOrganization org)
        {
            _organizations.Add(org);
        }
        /// <summary>
        /// List.Remove matches by the organization's equality and removes only the first
        /// occurrence.
        /// </summary>
        public void DeleteOrganization(QlmOrganization org)
        {
            _organizations.Remove(org);
        }
        public List<QlmOrganization> Organizations
        {
            get { return _organizations; }
        }
        public DateTime LastUpdate
        {
            get { return _lastUpdate; }
            set { _lastUpdate = value; }
        }
        /// <summary>
        /// Parses XML text and rebuilds the list through LoadFromXmlDocument. An empty string
        /// returns false without touching the list, and a null string throws inside the try, so it
        /// is logged and false is returned.
        /// </summary>
        public bool LoadFromXmlContent(string xmlContent)
        {
            bool retval = false;
            try
            {
                if (xmlContent.Length > 0)
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, the parser does not fetch external DTDs or entities named
                    // in the input.
                    doc.XmlResolver = null;
                    doc.LoadXml(xmlContent);
                    retval = LoadFromXmlDocument(doc);
                    return retval;
                }
                return false;
            }
            catch (Exception ex)
            {
                QlmCommon.LogException(ex, 25, "QlmOrganizationMgr::LoadFromXmlContent");
            }
            return retval;
        }

        /// <summary>
        /// Loads from a file path. A missing file returns false and leaves the current list as it
        /// is, while a parse error is logged and returns false.
        /// </summary>
        public bool LoadFromXml(string filename)
        {
            bool retval = false;
            try
            {
                if (File.Exists(filename))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(filename);
                    retval = LoadFromXmlDocument(doc);
                    return retval;
                }
                return false;
            }
            catch (Exception ex)
            {
                QlmCommon.LogException(ex, 30, "QlmOrganizationMgr::LoadFromXml");
            }
            return retval;
        }

        /// <summary>
        /// Replaces the list with the rows of the organizations query view. The list is cleared
        /// first, so a query that returns nothing or throws leaves it empty. LastUpdate is set and
        /// true is returned only when at least one row was read.
        /// </summary>
        public bool LoadFromDb()
        {
            bool retval = false;
            try
            {
                CalneLio.qryOrganizationsDsTableAdapters.qryOrganizationsTableAdapter taOrgTable;
                CalneLio.qryOrganizationsDs.qryOrganizationsDataTable dtOrg;

                Organizations.Clear();

                taOrgTable = new CalneLio.qryOrganizationsDsTableAdapters.qryOrganizationsTableAdapter();
                if (_qlmContext != null)
                {
                    if (_qlmContext.sqlConnectionString != null && _qlmContext.sqlConnectionString.Length > 0)
                        QlmCommon.SetSqlConnection(taOrgTable.Connection, _qlmContext.sqlConnectionString);
                }

                dtOrg = taOrgTable.GetData();

                if ((dtOrg != null) && (dtOrg.Rows.Count > 0))
                {
                    QlmLibLogging.DataTableSortDescending(dtOrg);

                    foreach (DataRow rw in dtOrg.Rows)
                    {
                        // DataSetRowToOrg returns null for a row it cannot convert, and that null
                        // is added to the list as it is.
                        Organizations.Add(DataSetRowToOrg(rw));
                    }
                    retval = true;
                    LastUpdate = System.DateTime.Now;
                }
                else
                    LogEvent(_qlmContext, null, "LoadFromDb", 80, QlmApp.EventType.Information, "LoadFromDb", "", "No Organizations found");
            }
            catch (Exception f)
            {
                QlmCommon.LogException(f, "No Organizations found", 70, "LoadFromDb");
            }
            return retval;
        }
        /// <summary>
        /// Appends organizations from a serialized DataSet string without clearing the list first.
        /// Only the first table is read, and rows that fail to convert are skipped. True and a new
        /// LastUpdate are returned even when the DataSet has no tables; false only when an
        /// exception escapes.
        /// </summary>
        public bool LoadFromDataSet(string dataset)
        {
            bool retval = false;
            try
            {
                DataSet ds = QlmCommon.ConvertStringToDataSet(dataset);
                if ((ds != null) && ds.Tables.Count > 0)
                {
                    foreach (DataRow rw in ds.Tables[0].Rows)
                    {
                        QlmOrganization org = DataSetRowToOrg(rw);
                        if (org != null)
                        {
                            Organizations.Add(org);
                        }
                    }
                }
                retval = true;
                LastUpdate = System.DateTime.Now;
            }
            catch (Exception ex)
            {
                QlmCommon.LogException(ex, dataset, 60, "LoadFromDataSet");
            }
            return retval;
        }
        /// <summary>
        /// Returns the cell value, or null when the column is absent from the row's table or the
        /// cell is DBNull, so callers can use one null test for both. Any exception is swallowed
        /// and also yields null.
        /// </summary>
        private object DataSetRowGetValue(DataRow dr, string columnName)
        {
            try
            {
                if (dr.Table.Columns.Contains(columnName))
                {
                    if (!dr.IsNull(columnName))
                    {
                        return dr[columnName];
                    }
                }
            }
            catch
            {

            }
            return null;
        }
        /// <summary>
        /// Builds an organization from a loosely shaped row. Missing columns fall back to -1 for
        /// numbers, empty strings for text, and false for the preferred-partner flag. Any
        /// conversion exception is logged and makes the method return null.
        /// </summary>
        private QlmOrganization DataSetRowToOrg(DataRow dr)
        {
            QlmOrganization retval = null;
            try
            {
                int cust_id = -1;
                object val = DataSetRowGetValue(dr, "cust_id");
                if (val != null)
                {
                    // Convert.ToInt32 accepts any numeric or numeric-string cell; a cust_id stored
                    // as decimal 12 becomes 12.
                    cust_id = Convert.ToInt32(val);
                }
                string org_name = string.Empty;
                val = DataSetRowGetValue(dr, "org_name");
                if (val != null)
                {
                    org_name = Convert.ToString(val);
                }
                int maximumActivations = -1;
                val = DataSetRowGetValue(dr, "maximumActivations");
                if (val != null)
                {
                    // This is an unboxing cast, not a conversion, so it succeeds only when the
                    // cell holds a boxed Int32; a long or decimal throws and the whole row yields
                    // null. The same holds for expirationMonths below.
                    maximumActivations = (int)val;
                }
                int expirationMonths = -1;
                val = DataSetRowGetValue(dr, "expirationMonths");
                if (val != null)
                {
                    expirationMonths = (int)val;
                }
                string cust_code_value = string.Empty;
                val = DataSetRowGetValue(dr, "cust_code_value");
                if (val != null)
                {
                    cust_code_value = Convert.ToString(val);
                }
                string domain = string.Empty;
                val = DataSetRowGetValue(dr, "domain");
                if (val != null)
                {
                    domain = Convert.ToString(val);
                }
                string machineContraint = string.Empty;
                val = DataSetRowGetValue(dr, "machineContraint");
                if (val != null)
                {
                    machineContraint = Convert.ToString(val);
                }
                string email = string.Empty;
                val = DataSetRowGetValue(dr, "email");
                if (val != null)
                {
                    email = Convert.ToString(val);
                }
                string company = string.Empty;
                val = DataSetRowGetValue(dr, "company");
                if (val != null)
                {
                    company = Convert.ToString(val);
                }

                bool isPreferredPartner = false;
                val = DataSetRowGetValue(dr, "isPreferredPartner");
                if (val != null)
                {
                    // Also an unboxing cast: the cell must hold a boxed bool, and a string "True"
                    // throws here.
                    isPreferredPartner = (bool)val;
                }

                retval = new QlmOrganization(_qlmContext, cust_id, org_name, maximumActivations, expirationMonths, machineContraint, email, company, isPreferredPartner);
                retval.OrganizationCustCode = cust_code_value;
                retval.Domain = domain;
            }
            catch (Exception ex)
            {
                QlmCommon.LogException(ex, "Cannot convert data row to organization", 65, "QlmOrganizationMgr::DataSetRowToOrg");
            }
            return retval;
        }
        /// <summary>
        /// Clears the list, then builds one organization per organization element found under any
        /// organizations element, in document order. Missing optional attributes fall back to -1,
        /// empty strings or false. A node without org_name throws; the exception is logged, false
        /// is returned, and the list keeps only the nodes read before that one.
        /// </summary>
        public bool LoadFromXmlDocument(XmlDocument doc)
        {
            QlmOrganization org;
            bool retval = false;
            try
            {
                _organizations.Clear();
                XmlNodeList xnl = doc.SelectNodes("//organizations/organization");
                if (xnl != null)
                {
                    foreach (XmlNode node in xnl)
                    {
                        int cust_id = QlmXmlUtils.GetInt32Attribute(node, "id", -1);
                        string org_name = node.Attributes["org_name"].Value;
                        string notes = QlmXmlUtils.GetStringAttribute(node, "notes", "");
                        bool isActive = QlmXmlUtils.GetBoolAttribute(node, "isActive", false);
                        string machineContraint = QlmXmlUtils.GetStringAttribute(node, "machineContraint", String.Empty);
                        string email = QlmXmlUtils.GetStringAttribute(node, "email", String.Empty);
                        int maximumActivations = QlmXmlUtils.GetInt32Attribute(node, "maximumActivations", -1);
                        int expirationMonths = QlmXmlUtils.GetInt32Attribute(node, "expirationMonths", -1);
                        string company = QlmXmlUtils.GetStringAttribute(node, "company", String.Empty);
                        bool isPreferredPartner = QlmXmlUtils.GetBoolAttribute(node, "isPreferredPartner", false);
                        org = new QlmOrganization(_qlmContext, cust_id, org_name, maximumActivations, expirationMonths,
                                                machineContraint, email, company, isPreferredPartner);
                        org.OrganizationNotes = notes;
                        // IsActive is read only from XML and is not passed to the constructor;
                        // TransferOrganizationToDb later uses it to choose deletion over update.
                        org.IsActive = isActive;
                        _organizations.Add(org);
                    }
                }
                retval = true;
                LastUpdate = System.DateTime.Now;
            }
            catch (Exception ex)
            {
                QlmCommon.LogException(ex, 35, "LoadFromXmlDocument");
            }
            return retval;
        }
        /// <summary>
        /// Writes the XML declaration, an organizations root and one organization element per list
        /// entry, or only per selected entry when selectedOnly is true. hasData turns true once any
        /// entry is written. An exception on one entry is logged and the loop moves to the next.
        /// WriteEndDocument closes any elements still open, and Flush pushes the text to the
        /// underlying stream so the caller can read it.
        /// </summary>
        private void CreateOrgRoot(XmlTextWriter writer, bool selectedOnly, out bool hasData)
        {
            hasData = false;
            writer.Formatting = System.Xml.Formatting.Indented;
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
            writer.WriteStartElement("organizations");

            foreach (QlmOrganization org in _organizations)
            {
                try
                {
                    if (org != null && (selectedOnly == false || org.IsSelected))
                    {
                        hasData = true;
                        writer.WriteStartElement("organization");

                        writer.WriteAttributeString("id", org.OrganizationId.ToString());
                        writer.WriteAttributeString("org_name", org.OrganizationName);
                        // notes is the only attribute left out when empty; the others are always
                        // written, so a reader gets its own defaults only for notes.
                        if (!string.IsNullOrEmpty(org.OrganizationNotes))
                            writer.WriteAttributeString("notes", org.OrganizationNotes);
                        writer.WriteAttributeString("isActive", org.IsActive.ToString());
                        writer.WriteAttributeString("maximumActivations", org.MaximumActivations.ToString());
                        writer.WriteAttributeString("expirationMonths", org.ExpirationMonths.ToString());
                        writer.WriteAttributeString("machineContraint", org.MachineConstraint);
                        writer.WriteAttributeString("email", org.EMail);
                        writer.WriteAttributeString("company", org.Company);
                        writer.WriteAttributeString("isPreferredPartner", org.IsPreferredPartner.ToString());
                        writer.WriteEndElement();
                    }
                }
                catch (Exception ex)
                {
                    QlmLibLogging.WriteEventLog(QlmCommon.GetExceptionMessage(ex));
                }
            }
            writer.WriteEndDocument();
            writer.Flush();
            return;
        }
        /// <summary>
        /// Writes every organization, ignoring IsSelected, to the file and returns true once the
        /// writer is closed. Any exception is logged and returns false.
        /// </summary>
        public bool SaveToXml(string filename)
        {
            bool unused;
            bool retval = false;
            try
            {
                XmlTextWriter writer = new XmlTextWriter(filename, Encoding.UTF8);
                CreateOrgRoot(writer, false, out unused);
                writer.Close();
                retval = true;
            }
            catch (Exception ex)
            {
                QlmCommon.LogException(ex, filename, 10, "SaveToXml");
            }
            return retval;
        }
        /// <summary>
        /// Returns the same XML as SaveToXml, optionally only the selected organizations, as a
        /// string. hasData reports whether any organization was written, and an exception returns
        /// whatever string was built so far, normally empty.
        /// </summary>
        public string CreateXml(bool selectedOnly, out bool hasData)
        {
            string xmlStr = string.Empty;
            hasData = false;
            try
            {
                MemoryStream ms = new MemoryStream();
                XmlTextWriter writer = new XmlTextWriter(ms, Encoding.UTF8);
                CreateOrgRoot(writer, selectedOnly, out hasData);
                // Writing leaves the stream position at the end; without rewinding, ReadToEnd
                // would return an empty string.
                ms.Position = 0;

                xmlStr = new StreamReader(ms).ReadToEnd();
                writer.Close();

            }
            catch (Exception exception)
            {
                QlmCommon.LogException(exception, "Cannot create organizations XML", 90, "CreateXml");
            }
            return xmlStr;
        }

        /// <summary>
        /// Converts a serialized DataSet straight to the XML file without touching the in-memory
        /// list. Each row of the first table becomes an organization element. id and org_name are
        /// trimmed, a missing column becomes an empty attribute, and notes and isActive are never
        /// written, so loading this file back gives each organization isActive false.
        /// </summary>
        public bool SaveToXml(string filename, string dataSet)
        {
            DataSet ds = null;
            bool retval = false;
            XmlTextWriter writer = null;
            try
            {
                writer = new XmlTextWriter(filename, Encoding.UTF8);
                writer.Formatting = System.Xml.Formatting.Indented;
                writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
                writer.WriteStartElement("organizations");
                ds = QlmCommon.ConvertStringToDataSet(dataSet);
                if ((ds != null) && ds.Tables.Count > 0)
                {
                    foreach (DataRow rw in ds.Tables[0].Rows)
                    {
                        writer.WriteStartElement("organization");
                        writer.WriteAttributeString("id", GetStringDataValueFromFeatureRow(rw, "cust_id").Trim());
                        writer.WriteAttributeString("org_name", GetStringDataValueFromFeatureRow(rw, "org_name").Trim());
                        writer.WriteAttributeString("maximumActivations", GetStringDataValueFromFeatureRow(rw, "maximumActivations"));
                        writer.WriteAttributeString("expirationMonths", GetStringDataValueFromFeatureRow(rw, "expirationMonths"));
                        writer.WriteAttributeString("machineContraint", GetStringDataValueFromFeatureRow(rw, "machineContraint"));
                        writer.WriteAttributeString("email", GetStringDataValueFromFeatureRow(rw, "email"));
                        writer.WriteAttributeString("company", GetStringDataValueFromFeatureRow(rw, "company"));
                        writer.WriteAttributeString("isPreferredPartner", GetStringDataValueFromFeatureRow(rw, "isPreferredPartner"));
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndDocument();
                writer.Close();
                retval = true;
            }
            catch (Exception ex)
            {
                QlmCommon.LogException(ex, filename, 40, "SaveToXml");
            }
            finally
            {
                if (writer != null)
                    writer.Close();
            }
            return retval;
        }
        /// <summary>
        /// Returns the cell as a string, or an empty string when the column does not exist. A
        /// DBNull cell also gives an empty string through Convert.ToString.
        /// </summary>
        private string GetStringDataValueFromFeatureRow(DataRow dr, string columnName)
        {
            try
            {
                return Convert.ToString(dr[columnName]);
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Searches the in-memory list by ID first and falls back to the name only when no ID match
        /// is found. With orgID -1 and orgName "Acme Corporation", the ID search is skipped and the
        /// name search runs.
        /// </summary>
        public QlmOrganization FindOrganization(int orgID, string orgName)
        {
            QlmOrganization org = null;
            // Prefer lookup by ID first.
            if (orgID != FIND_EXISTING_ORGANIZATION)
                org = FindOrganization(orgID);
            if (org == null)
            {
                if (!string.IsNullOrEmpty(orgName))
                    org = FindOrganization(orgName);
            }
            return org;
        }

        /// <summary>
        /// Linear scan that returns the first organization with this ID, or null.
        /// </summary>
        public QlmOrganization FindOrganization(int orgID)
        {
            foreach (QlmOrganization org in _organizations)
            {
                if (orgID == org.OrganizationId)
                    return org;
            }
            return null;
        }

        /// <summary>
        /// Trims and regex-escapes the query so its characters match literally. The length check
        /// counts the escaped text, so "a.b" (escaped to five characters) still needs an exact
        /// match. Longer queries match any organization whose name contains the query,
        /// case-sensitively. The first hit in list order wins, and any exception returns null.
        /// </summary>
        public QlmOrganization FindOrganization(string orgName)
        {
            int minNameFraction = 8;
            if (!string.IsNullOrEmpty(orgName))
            {
                try
                {
                    orgName = System.Text.RegularExpressions.Regex.Escape(orgName.Trim());
                    foreach (QlmOrganization org in _organizations)
                    {
                        // Queries shorter than eight characters after escaping need an exact,
                        // case-insensitive match, so a short name like "Acme" cannot hit every org
                        // that merely contains it. The exact comparison uses the unescaped query.
                        if (orgName.Length < minNameFraction)
                        {
                            if (string.Compare(System.Text.RegularExpressions.Regex.Unescape(orgName), org.OrganizationName, true) == 0)
                                return org;
                        }
                        else if (System.Text.RegularExpressions.Regex.IsMatch(org.OrganizationName, orgName))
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
        /// Tries an exact or partial company-name match first. If that finds nothing and tryAllOrgs
        /// is true, it returns the first organization whose HasMatchingDomain accepts the email. It
        /// returns null for an empty list, or when neither step matches.
        /// </summary>
        public QlmOrganization FindMatchingDomain(string company, string email, bool tryAllOrgs, bool useContactsToMatchDomain)
        {
            if (_organizations == null || _organizations.Count == 0)
                return null;

            QlmOrganization org = null;
            if (!string.IsNullOrEmpty(company))
            {
                org = FindOrganization(company);
                if (org != null)
                    return org;
            }

            if (tryAllOrgs)
            {
                foreach (QlmOrganization o in _organizations)
                {
                    if (o.HasMatchingDomain(email, useContactsToMatchDomain))
                    {
                        return o;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Inserts an event-log row using the given context's connection string when one is set. An
        /// empty user is filled from the HTTP request. The type must pass the loggingLevel mask,
        /// and any failure, including a null details string, is silently dropped so logging never
        /// throws to the caller.
        /// </summary>
        public void LogEvent(QlmContext qlmContext, HttpContext context, string source, int eventID, QlmApp.EventType type, string category, string user, string details)
        {
            CalneLio.EventLogDsTableAdapters.EventLogTableAdapter taLog;

            try
            {
                int iType = (int)type;

                // All bits of the type must be set in the mask. With the level at 3, types valued
                // 1, 2 or 3 are written and a type valued 4 is skipped.
                if ((loggingLevel & iType) == iType)
                {
                    taLog = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                    if (qlmContext != null)
                    {
                        if (qlmContext.sqlConnectionString != null && qlmContext.sqlConnectionString.Length > 0)
                            QlmCommon.SetSqlConnection(taLog.Connection, qlmContext.sqlConnectionString);
                    }

                    if (string.IsNullOrEmpty(user))
                    {
                        user = GetUserString(context);
                    }

                    // The type is stored as a short, and details is trimmed before the insert.
                    taLog.Insert(source, eventID, (short)type, System.DateTime.Now, category, user, details.Trim());
                }
            }
            catch
            {
            }
            return;
        }

        /// <summary>
        /// Bit mask shared by every instance and both LogEvent overloads; changing it changes
        /// logging for the whole process.
        /// </summary>
        public static int loggingLevel = 3;

        /// <summary>
        /// Static form that takes the connection string directly and always applies it, even when
        /// empty.
        /// </summary>
        public static void LogEvent(HttpContext context, string sqlConnectionString, string source, int eventID, QlmApp.EventType type, string category, string user, string details)
        {
            CalneLio.EventLogDsTableAdapters.EventLogTableAdapter taLog;

            try
            {
                int iType = (int)type;

                if ((loggingLevel & iType) == iType)
                {
                    taLog = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                    QlmCommon.SetSqlConnection(taLog.Connection, sqlConnectionString);

                    if (string.IsNullOrEmpty(user))
                    {
                        user = GetUserString(context);
                    }

                    taLog.Insert(source, eventID, (short)type, System.DateTime.Now, category, user, details.Trim());
                }
            }
            catch
            {
            }
        }
        static string GetUserString(HttpContext context)
        {
            string user = string.Empty;
            if (context != null)
            {
                try
                {
                    IHttpConnectionFeature connectionFeature = context.Features.Get<IHttpConnectionFeature>();
                    user = (connectionFeature == null) ? null : Convert.ToString(connectionFeature.RemoteIpAddress);
                }
                catch
                {

                }
                if (!string.IsNullOrEmpty(context.User.Identity.Name))
                {
                    user = string.Concat(user, "Name: ", context.User.Identity.Name);
                }                
            }
            return user;
        }
        static public string GetDomainFromEmail(string email)
        {
            string domain = string.Empty;
            if (string.IsNullOrEmpty(email))
                return domain;
            try
            {
                int ix = email.IndexOf('@');
                if (ix != -1)
                {
                    domain = email.Substring(ix + 1);
                    domain = string.Concat("www.", domain);
                }
            }
            catch { }
            return domain;
        }
    }
}
