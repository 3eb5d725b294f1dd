/*
 * Reads rows of the qlm_emails table for the portal and narrows them by the caller's user type,
 * affiliate group or organisation. Results come back as DataTables, as lists of addresses or as
 * dropdown items. The three private builders open a connection through Get1Connection, assemble a
 * SELECT from a fixed column list plus a WHERE clause, load the reader into a DataTable and close
 * the connection; a failure gives a null table and a message in the out response string.
 * FindEmailTable and ReadEmailList sit on getRecords, LoadEmailAddresses on getRecords2, and
 * PopulateEmails on getRecordsPaginated, while GetEmailRecord and GetEmailRecordById query the
 * table directly. LoadEmailAddresses and PopulateEmails also store the last loaded table as JSON
 * in the session, with flag strings alongside it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Data.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;
using ZallaTra;
using QlmServerUtils;
using Newtonsoft.Json;
using QlmPortal;
using QlmPortalNetCore;
using Microsoft.AspNetCore.Hosting.Server;
using QlmPortalNetCore.Components.Pages;
using QlmPortalNetCore.Services;
using QlmPortalPage = QlmPortalNetCore.Components.Pages.QlmPortal;

namespace QlmPortal
{
    /// <summary>
    /// Gives email lookups on one portal app: the methods read its connection string, its
    /// skipEmailsWithoutAffiliate flag, its current query and its query manager, and each call
    /// receives the user group to filter by as a parameter.
    /// </summary>
    public class QlmEmails
    {
        const string thisFileName = "QlmPortal.QlmEmails";
        private QlmPortalApp app;
        private QlmUserGroup affiliate;
        
        public QlmEmails(QlmPortalApp portalApp, QlmUserGroup affiliate)
        {
            this.app = portalApp;
            this.affiliate = affiliate;

        }
        /// <summary>
        /// Runs a SELECT over qlm_emails for the group, adds query as extra conditions, and returns
        /// the rows, or null with response set. advancedMode decides whether an affiliate WHERE
        /// clause is added. It stays true only when the group and its AffiliateID are non-null, the
        /// AffiliateID is not "0" and CanSeeAllData is false.
        /// </summary>
        private DataTable getRecords(QlmUserGroup usergroup, string query, out string response)
        {
            bool advancedMode = true;
            string subSelect = "";
            // Get1Connection logs and swallows its own errors, so this may be null or unopened;
            // the null checks before each Close allow for that.
            DbConnection dbCon = Get1Connection();
            response = string.Empty;
            try
            {
                DbCommand dbCmd;
                DbDataReader drSql = null;
                DataTable dataTable = null;

                if (usergroup != null && usergroup.AffiliateID != null)
                {
                    // The comparison ignores case. Unlike the other two builders, this one does
                    // not trim the id first, so an id of " 0" still gets the affiliate filter
                    // here.
                    if ((string.Compare(usergroup.AffiliateID, "0", true) == 0))
                    {
                        QlmPortalPage.LogEvent("sys_getRecords", 0, QlmApp.EventType.warning, "No affiliate and superuser", "", $"Error Getting Email allowed, the affiliate is not valid");
                        advancedMode = false;
                    }
                    // A group that may see all data gets no affiliate restriction, so it reads
                    // every row that the extra conditions allow.
                    if (usergroup.CanSeeAllData)
                    {
                        QlmPortalPage.LogEvent("sys_getRecords", 1, QlmApp.EventType.warning, "No affiliate cannot see all data", "", $"Error Getting Email allowed, the affiliate is not valid, you need a can see all data");
                        advancedMode = false;
                    }
                }
                else
                {
                    advancedMode = false;
                    QlmPortalPage.LogEvent("sys_getRecords", 2, QlmApp.EventType.warning, "No affiliate", "", $"Error Getting Email allowed, the affiliate is not valid");
                }
                // Column names are qualified with the table, so the extra condition string may
                // name the same columns without ambiguity.
                string sqlQuery = "SELECT qlm_emails.EmailID, qlm_emails.Email, qlm_emails.Timestamp_EmailCreated, qlm_emails.FirstName, qlm_emails.LastName, qlm_emails.CompanyName, qlm_emails.EmailNotes, qlm_emails.Call_Office, qlm_emails.Call_Mobile, qlm_emails.Call_Other, qlm_emails.Address_City, qlm_emails.Address_Street, qlm_emails.Address_Country, qlm_emails.Address_ZIP, qlm_emails.OrganisationOwner  FROM qlm_emails";

                if (advancedMode == true)
                {
                    string sqlQueryAffiliate = "";
                    // The flag picks the column that holds the affiliate, CustomerpermittedGroup
                    // or AffiliateID. Single quotes are doubled so the trimmed id stays inside the
                    // SQL string literal. For example, the id " 12 " gives " Where
                    // qlm_emails.AffiliateID='12'".
                    if(this.app.skipEmailsWithoutAffiliate)
                    {
                        sqlQueryAffiliate = " Where qlm_emails.CustomerpermittedGroup='" + usergroup.AffiliateID.Trim().Replace("'", "''") + "'";
                    }
                    else
                    {
                        sqlQueryAffiliate = " Where qlm_emails.AffiliateID='" + usergroup.AffiliateID.Trim().Replace("'", "''") + "'"; 
                    }
                    sqlQuery = sqlQuery+ sqlQueryAffiliate;
                }
                if (!string.IsNullOrEmpty(query))
                {
                    if (string.IsNullOrEmpty(sqlQuery))
                    {
                        sqlQuery = query;
                    }
                    else
                    {
                        sqlQuery = sqlQuery + (advancedMode ? " AND " : " Where ") + query;
                    }
                }
                dbCmd = ZallaTraFactory.CreateCommand(dbCon);
                dbCmd.CommandText = "SELECT EmailID, Email, Timestamp_EmailCreated, FirstName, LastName, CompanyName, EmailNotes, Call_Office, Call_Mobile, Call_Other, Address_City, Address_Street, Address_Country, Address_ZIP, OrganisationOwner  FROM qlm_emails";


                if (!string.IsNullOrEmpty(sqlQuery))
                {
                    dbCmd.CommandText = sqlQuery;
                }
                dbCmd.CommandText = dbCmd.CommandText + subSelect;

                dbCmd.CommandType = CommandType.Text;
                // The complete SQL text is written to the event log at warning level on every
                // call.
                QlmPortalPage.LogEvent("sys_getRecords", 3, QlmApp.EventType.warning, "No affiliate", "", $"SQL built: {dbCmd.CommandText}");
                // With CloseConnection, the connection closes once the reader that DataTable.Load
                // consumes is closed. The explicit Close calls below cover the other paths.
                drSql = dbCmd.ExecuteReader(CommandBehavior.CloseConnection);
                dataTable = new DataTable();
                dataTable.Load(drSql);
                if (dbCon != null)
                {
                    dbCon.Close();
                }

                return dataTable;

            }
            catch (Exception ex)
            {
                // Callers must check for a null table; response then holds the resource text
                // followed by the exception message.
                response = QlmASPClientResources.Res_ErrorGettingEmails + "  " + ex.Message;
                QlmPortalPage.LogEvent("sys_getRecords", 4, QlmApp.EventType.error, "No affiliate", "", ex.Message);
                return null;
            }
            finally
            {
                // The finally block runs on the success return as well as on the error return, so
                // the connection is released either way.
                if (dbCon != null)
                {
                    dbCon.Close();
                }
            }
        }

        /// <summary>
        /// Same build as getRecords, with two differences. First, a user of type QlmUserType.User
        /// is limited to their organisation's rows instead of to an affiliate. Second, the
        /// AffiliateID is trimmed before the "0" check. The SQL is not logged, and errors are
        /// returned only through response, without an event log entry.
        /// </summary>
        private DataTable getRecords2(QlmUserGroup usergroup, string query, out string response)
        {
            bool advancedMode = true;
            DbConnection conn = Get1Connection();
            response = string.Empty;
            try
            {
                if (QlmPortalPage.GetSafeUserType() == Convert.ToInt32(QlmUserType.User))
                {
                    //load all emails owned by their organization
                    int myOrgID = QlmPortalPage.GetSafeOrganizationID();
                    advancedMode = false;
                    // Example: organisation 7 and an empty query give "([OrganisationOwner] = 7)";
                    // query "A" gives "A AND ([OrganisationOwner] = 7)". Because advancedMode is
                    // false here, the final SQL adds " Where " before it. When LoadEmailAddresses
                    // has already added its own session-based organisation condition, both
                    // conditions end up joined by AND.
                    query = (string.IsNullOrEmpty(query) ? "" : query + " AND ") + "([OrganisationOwner] = " + myOrgID.ToString() + ")";
                }
                else if (usergroup != null && usergroup.AffiliateID != null)
                {
                    if ((string.Compare(usergroup.AffiliateID.Trim(), "0", true) == 0))
                    {
                        QlmPortalPage.LogEvent("sys_getRecords1", 0, QlmApp.EventType.warning, "No affiliate and superuser", "", $"Error Getting Email allowed, the affiliate is not valid");
                        advancedMode = false;
                    }
                    if (usergroup.CanSeeAllData)
                    {
                        QlmPortalPage.LogEvent("sys_getRecords1", 0, QlmApp.EventType.warning, "No affiliate cannot see all data", "", $"Error Getting Email allowed, the affiliate is not valid, you need a can see all data");
                        advancedMode = false;
                    }
                }
                else
                {
                    advancedMode = false;
                    QlmPortalPage.LogEvent("sys_getRecords1", 0, QlmApp.EventType.warning, "No affiliate", "", $"Error Getting Email allowed, the affiliate is not valid");
                }

                string sqlQuery = "SELECT qlm_emails.EmailID, qlm_emails.Email, qlm_emails.Timestamp_EmailCreated, qlm_emails.FirstName, qlm_emails.LastName, qlm_emails.CompanyName, qlm_emails.EmailNotes, qlm_emails.Call_Office, qlm_emails.Call_Mobile, qlm_emails.Call_Other, qlm_emails.Address_City, qlm_emails.Address_Street, qlm_emails.Address_Country, qlm_emails.Address_ZIP, qlm_emails.OrganisationOwner  FROM qlm_emails";
                string subSelect = "";

                // The affiliate clause is built exactly as in getRecords, except that this path is
                // never reached for User-type callers.
                if (advancedMode == true)
                {
                    string sqlQueryAffiliate = "";
                    if (this.app.skipEmailsWithoutAffiliate)
                    {
                        sqlQueryAffiliate = " Where qlm_emails.CustomerpermittedGroup='" + usergroup.AffiliateID.Trim().Replace("'", "''") + "'";
                    }
                    else
                    {
                        sqlQueryAffiliate = " Where qlm_emails.AffiliateID='" + usergroup.AffiliateID.Trim().Replace("'", "''") + "'";
                    }
                    sqlQuery = sqlQuery + sqlQueryAffiliate;
                }
                if (!string.IsNullOrEmpty(query))
                {
                    // An empty query leaves the base SELECT, or the affiliate-filtered SELECT,
                    // unchanged.
                    sqlQuery = sqlQuery + (advancedMode ? " AND " : " Where ") + query;
                }
                DbCommand dbCmd = ZallaTraFactory.CreateCommand(conn);
                dbCmd.CommandText = "SELECT EmailID, Email, Timestamp_EmailCreated, FirstName, LastName, CompanyName, EmailNotes, Call_Office, Call_Mobile, Call_Other, Address_City, Address_Street, Address_Country, Address_ZIP, OrganisationOwner  FROM qlm_emails";

               
                if (!string.IsNullOrEmpty(sqlQuery))
                {
                    dbCmd.CommandText = sqlQuery;
                }
                dbCmd.CommandText = dbCmd.CommandText + subSelect;
                dbCmd.CommandType = CommandType.Text;

                DbDataReader drSql = dbCmd.ExecuteReader(CommandBehavior.CloseConnection);
                DataTable dataTable = new DataTable();
                dataTable.Load(drSql);
                if (conn != null)
                {
                    conn.Close();
                }

                return dataTable;

            }
            catch (Exception ex)
            {
                response = QlmASPClientResources.Res_ErrorGettingEmails + "  " + ex.Message;
                return null;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
        }
        /// <summary>
        /// Returns the rows numbered beginIndex+1 through endIndex+1, in EmailID order. Before
        /// numbering, rows are limited by the same scope rules as getRecords2 and by an optional
        /// contains-match on Email.
        /// </summary>
        private DataTable getRecordsPaginated(QlmUserGroup usergroup, string query, string searchFilter, int beginIndex, int endIndex, out string response)
        {
            bool advancedMode = true;
            int orgId;
            DbConnection dbCon = Get1Connection();
            response = "";
            try
            {
                DbCommand dbCmd;
                DbDataReader drSql = null;
                DataTable dataTable = null;
                response = string.Empty;
                if (QlmPortalPage.GetSafeUserType() == Convert.ToInt32(QlmUserType.User))
                {
                    //load all emails owned by their organization
                    orgId = QlmPortalPage.GetSafeOrganizationID();
                    advancedMode = false;
                    query = (string.IsNullOrEmpty(query) ? "" : query + " AND ") + "([OrganisationOwner] = " + orgId.ToString() + ")";
                }
                else if (usergroup != null && usergroup.AffiliateID != null)
                {
                    if ((string.Compare(usergroup.AffiliateID.Trim(), "0", true) == 0))
                    {
                        QlmPortalPage.LogEvent("sys_getRecords2", 0, QlmApp.EventType.warning, "No affiliate and superuser", "", $"Error Getting Email allowed, the affiliate is not valid");
                        advancedMode = false;
                    }
                    if (usergroup.CanSeeAllData)
                    {
                        QlmPortalPage.LogEvent("sys_getRecords2", 1, QlmApp.EventType.warning, "No affiliate cannot see all data", "", $"Error Getting Email allowed, the affiliate is not valid, you need a can see all data");
                        advancedMode = false;
                    }
                }
                else
                {
                    advancedMode = false;
                    QlmPortalPage.LogEvent("sys_getRecords2", 2, QlmApp.EventType.warning, "No affiliate", "", $"Error Getting Email allowed, the affiliate is not valid");
                }
                string sqlQuery;
                sqlQuery = "SELECT qlm_emails.EmailID, qlm_emails.Email, qlm_emails.Timestamp_EmailCreated, qlm_emails.FirstName, qlm_emails.LastName, qlm_emails.CompanyName, qlm_emails.EmailNotes, qlm_emails.Call_Office, qlm_emails.Call_Mobile, qlm_emails.Call_Other, qlm_emails.Address_City, qlm_emails.Address_Street, qlm_emails.Address_Country, qlm_emails.Address_ZIP, qlm_emails.OrganisationOwner  FROM qlm_emails";

                if (advancedMode == true)
                {
                    string sqlQueryAffiliate = "";
                    if (this.app.skipEmailsWithoutAffiliate)
                    {
                        sqlQueryAffiliate = " Where qlm_emails.CustomerpermittedGroup='" + usergroup.AffiliateID.Trim().Replace("'", "''") + "'";
                    }
                    else
                    {
                        sqlQueryAffiliate = " Where qlm_emails.AffiliateID='" + usergroup.AffiliateID.Trim().Replace("'", "''") + "'";
                    }
                    sqlQuery = sqlQuery + sqlQueryAffiliate;
                }
                if (!string.IsNullOrEmpty(query))
                {
                    sqlQuery = sqlQuery + (advancedMode ? " AND " : " Where ") + query;
                }
                string currentFilterQuery;
                if(string.IsNullOrEmpty(searchFilter))
                {
                    currentFilterQuery = "";
                }
                else
                {
                    // The search text is wrapped in % wildcards for a contains match and sent as
                    // the @Filter parameter, not written into the SQL. Any % or _ typed by the
                    // user keeps its LIKE meaning.
                    currentFilterQuery = "%" + searchFilter + "%";
                }

                // The zero-based indices become one-based ROW_NUMBER bounds, and both ends are
                // inclusive. For example, beginIndex 0 and endIndex 9 select rows 1 to 10, which
                // is ten rows.
                int rowNumber = beginIndex + 1;
                string firstRow = rowNumber.ToString();
                rowNumber = endIndex + 1;
                string lastRow = rowNumber.ToString();
                dbCmd = ZallaTraFactory.CreateCommand(dbCon);
                // The scoped query becomes the derived table q. ROW_NUMBER is computed after the
                // Email filter, so page positions count only matching rows. WHERE 1=1 lets the
                // optional filter join with AND. The outer tgrid.* also returns the ekuell row
                // number as an extra column.
                dbCmd.CommandText = "SELECT tgrid.* FROM (SELECT ROW_NUMBER() OVER(ORDER BY EmailID) AS 'ekuell', q.* FROM (" + sqlQuery + ") AS q WHERE 1=1" +
                    (string.IsNullOrEmpty(currentFilterQuery) ? "" : " AND q.Email LIKE @Filter") +
                    ") as tgrid  WHERE tgrid.ekuell >= " + firstRow + " and tgrid.ekuell <= " + lastRow;
                if (!string.IsNullOrEmpty(currentFilterQuery))
                {
                    DbParameter filterParameter = dbCmd.CreateParameter();
                    filterParameter.ParameterName = "@Filter";
                    filterParameter.Value = currentFilterQuery;
                    dbCmd.Parameters.Add(filterParameter);
                }
                // Only the filter and the indices are logged here, not the SQL text.
                QlmPortalPage.LogEvent("sys_getRecordsPaginated", 3, QlmApp.EventType.warning, "Affiliate", "", $"fgetRecordsPaginated SQL: " +
                    $"{searchFilter ?? ""}, {beginIndex}, {endIndex}");

                // The reader comes from ZallaTraFactory.ExecuteReader instead of the
                // CloseConnection overload, so the connection is closed explicitly after loading
                // and again in finally.
                drSql = ZallaTraFactory.ExecuteReader(dbCmd);
                dataTable = new DataTable();
                dataTable.Load(drSql);
                if (dbCon != null)
                {
                    dbCon.Close();
                }
                QlmPortalPage.LogEvent("sys_getRecordsPaginated", 4, QlmApp.EventType.warning, "Affiliate", "", $"Records PAGINATED returning: count {dataTable.Rows.Count} ");

                return dataTable;

            }
            catch (Exception ex)
            {
                response = QlmASPClientResources.Res_ErrorGettingEmails + "  " + ex.Message;
                QlmPortalPage.LogEvent("sys_getRecordsPaginated", 5, QlmApp.EventType.error, "Affiliate", "", ex.Message);

                return null;
            }
            finally
            {
                if (dbCon != null)
                {
                    dbCon.Close();
                }
            }
        }



        /// <summary>
        /// Builds a condition from the app's current saved query, parsed by queriesMgr.ParseSql,
        /// plus an exact Email match when an address is given, then hands it to getRecords.
        /// Example: no current query and "o'neil@x" give "([Email] = 'o''neil@x')".
        /// </summary>
        internal DataTable FindEmailTable(QlmUserGroup usergroup, string email, out string response)
        {
            string query = null;
            response = "";
            DataTable dataTable = null;
            try
            {
                QlmPortalPage.LogEvent("sys_GetEmails", 1, QlmApp.EventType.warning, "GetEmails", "", "Getting records");
                if (this.app.CurrentQuery == null)
                {
                    query = string.Empty;
                }
                else
                {
                    query = this.app.queriesMgr.ParseSql(this.app.CurrentQuery.Sql);
                }
                if (!String.IsNullOrEmpty(email))
                {
                    query = (string.IsNullOrEmpty(query) ? "" : query + " AND ") + "([Email] = '" + email.Replace("'", "''") + "')";
                }
                dataTable = getRecords(usergroup, query, out response);
                // A null table is logged as a count of 0. Its reason is in response, which
                // getRecords filled.
                QlmPortalPage.LogEvent("sys_GetEmails", 2, QlmApp.EventType.warning, "GetEmails", "", $"Got records: count={(dataTable != null ? dataTable.Rows.Count : 0)}");


            }
            catch (Exception ex)
            {
                // This catch handles failures before or around getRecords, such as in ParseSql;
                // failures inside getRecords arrive as a null table instead.
                response = QlmASPClientResources.Res_ErrorGettingEmails + "  " + ex.Message;
                QlmPortalPage.LogEvent("sys_GetEmails", 0, QlmApp.EventType.error, "GetEmails", "", ex.Message);
                dataTable = null;
            }
            return dataTable;
        }
        /// <summary>
        /// Turns FindEmailTable's rows into the non-empty Email values in row order. DBNull and
        /// empty values are skipped and duplicates are kept. It returns an empty list, never null,
        /// when there are no rows or when an error occurs, and response carries FindEmailTable's
        /// message through.
        /// </summary>
        internal List<string> ReadEmailList(QlmUserGroup usergroup, string email, out string response)
        {
            try
            {
                response = "";
                DataTable dataTable = FindEmailTable(usergroup, email, out response);
                List<string> list;

                if(dataTable== null || dataTable.Rows.Count == 0)
                {
                    List<string> IEnumerableList = new List<string>();
                    return IEnumerableList;
                }
                List<string> IEnumerable = new List<string>();
                foreach (DataRow dataTableRow in dataTable.Rows)
                {
                    string email2 = null;
                    if (!(dataTableRow["Email"] == System.DBNull.Value))
                    {
                        email2 = dataTableRow["Email"].ToString();
                    }
                    if (String.IsNullOrEmpty(email2) != true)
                    {
                        IEnumerable.Add(email2);
                    }
                }
                list = IEnumerable;
                return list;
            }
            catch (Exception ex)
                {
                    response = QlmASPClientResources.Res_ErrorGettingEmails + "  " + ex.Message;
                    QlmPortalPage.LogEvent("sys_GetEmailsFromList", 0, QlmApp.EventType.error, "GetEmails", "", ex.Message);
                    return new List<string>();
                }
        }
        /// <summary>
        /// Returns the email addresses for the caller, from a session cache when possible and
        /// otherwise from getRecords2. The cache is the JSON stored under "searchedValue". It is
        /// used when OptimizeEmailLoading is true, the JSON is present and "getSearchValCheck" is
        /// not "enabled". Every call that reaches the end or the catch sets OptimizeEmailLoading to
        /// true, so the first call reads the database and later calls may read the cache.
        /// </summary>
        internal List<string> LoadEmailAddresses(QlmUserGroup usergroup, string query, QlmPortalSession session, out string response)
        {

            response = "";
            List<string> IEnumerable = new List<string>();
            // A true value here lets the method answer from the cached table below rather than
            // from the database.
            bool reloadFromDatabase = session.OptimizeEmailLoading;

            try
            {
                string x;
                string searchedValue = session.Get<string>("searchedValue");
                string getSearchValCheck = session.Get<string>("getSearchValCheck");
                bool advancedMode;
                // Only the exact value "enabled" forces the database path; null, "done" or any
                // other value allows the cache.
                if (getSearchValCheck == "enabled")
                    advancedMode = true;
                else
                    advancedMode = false;

                if (string.IsNullOrEmpty(searchedValue))
                {
                    x = string.Empty;
                }
                else
                {
                    x = searchedValue;
                }
                string dataTableJSON = x;
                // Newtonsoft rebuilds the DataTable from JSON; an empty or missing session value
                // gives null, which forces the database path.
                DataTable dataTable = string.IsNullOrEmpty(dataTableJSON) ? null : JsonConvert.DeserializeObject<DataTable>(dataTableJSON);


                if (reloadFromDatabase == true && dataTable != null)
                {
                    if (advancedMode == false)
                    {
                        DataView dataView = dataTable.DefaultView;
                        if (!string.IsNullOrEmpty(query))
                        {
                            // On this path, query is applied as a DataView RowFilter, which uses
                            // DataColumn expression syntax rather than T-SQL. The same condition
                            // string is therefore read by two different engines depending on
                            // whether the cache is used.
                            dataView.RowFilter = query;
                        }
                        foreach (DataRowView dataRow in dataView)
                        {
                            string email = dataRow["Email"]?.ToString();
                            if (!string.IsNullOrEmpty(email))
                            {
                                IEnumerable.Add(email);
                            }
                        }

                        dataView.RowFilter = string.Empty;
                        // Marking the check "done" keeps later calls on the cache path until some
                        // other code sets "enabled" again.
                        session.Set<string>("getSearchValCheck", "done");
                        return IEnumerable;
                    }

                }
                // For User-type sessions, the organisation id is read from the session string
                // "OrganizationID", and only a positive id adds a condition. For example, id "7"
                // and an empty query give "([OrganisationOwner] = 7)". int.Parse throws on
                // non-numeric text; the catch below then returns the list collected so far, which
                // is empty at this point.
                int userType = session.UserType;
                if (userType == (int)QlmUserType.User)
                {
                    string orgId = session.Get<string>("OrganizationID");
                    int l = string.IsNullOrEmpty(orgId) ? 0 : int.Parse(orgId);
                    if (l > 0)
                    {
                        if (string.IsNullOrEmpty(query))
                        {
                            query = "([OrganisationOwner] = " + l + ")";
                        }
                        else
                        {
                            query = query + " AND ([OrganisationOwner] = " + l + ")";
                        }
                    }
                }

                // A null result means the query failed. In that case the cache and the flag are
                // left as they were, the list stays empty and response holds the error.
                DataTable dataTable2 = getRecords2(usergroup, query, out response);

                if (dataTable2 != null)
                {
                    foreach (DataRow dataTableRow in dataTable2.Rows)
                    {
                        string email2 = null;
                        if (!(dataTableRow["Email"] == System.DBNull.Value))
                        {
                            email2 = dataTableRow["Email"].ToString();
                        }
                        if (String.IsNullOrEmpty(email2) != true)
                        {
                            IEnumerable.Add(email2);
                        }
                    }
                    // The stored JSON is replaced only after a successful load, and it holds the
                    // whole table, not just the addresses.
                    session.Set<string>("searchedValue", JsonConvert.SerializeObject(dataTable2));
                    session.Set<string>("getSearchValCheck", "done");
                }

                session.OptimizeEmailLoading = true;


                return IEnumerable;
            }
            catch (Exception ex)
            {
                response = QlmASPClientResources.Res_ErrorGettingEmails + "  " + ex.Message;
                QlmPortalPage.LogEvent("sys_GetEmails", 2, QlmApp.EventType.error, "GetEmails", "", ex.Message);

                // The flag is set on failure too, so a later call can still use an earlier cached
                // table if one exists.
                session.OptimizeEmailLoading = true;
                return IEnumerable;

            }

        }
        /// <summary>
        /// Loads one page of rows through getRecordsPaginated and returns it. Each row's Email is
        /// also added to emailDropdown as both the text and the value of an item. The page is saved
        /// as JSON under "CustomersDataTable", and "BInitEmailList" is set to "false".
        /// </summary>
        internal DataTable PopulateEmails(out List<SelectListItem> emailDropdown, QlmUserGroup usergroup, string query, string filter, int beginIndex, int endIndex, QlmPortalSession session, out string response)
        {

            response = "";
            emailDropdown = new List<SelectListItem>();
            DataTable dataTable = null;
            try
            {
                bool reloadFromDatabase = false;

                string dataTableJSON = session.GetHttpSession()?.GetString("CustomersDataTable");
                string strInitEmailList = session.GetHttpSession()?.GetString("BInitEmailList");
                // Only the exact string "true" counts as set; a missing session or any other value
                // reads as false.
                bool bInitEmailList = string.Equals(strInitEmailList, "true");

                DataTable dataTable2 = string.IsNullOrEmpty(dataTableJSON) ? null : JsonConvert.DeserializeObject<DataTable>(dataTableJSON);


                if (reloadFromDatabase == true && dataTable2 != null && !bInitEmailList)
                {
                    System.Data.DataView dataView = dataTable2.DefaultView;
                    if (!string.IsNullOrEmpty(filter))
                    {
                        // EscapeRowFilterLikeValue makes the user's characters match literally
                        // inside the RowFilter LIKE pattern; only the surrounding % act as
                        // wildcards.
                        dataView.RowFilter = "[Email] LIKE '%" + EscapeRowFilterLikeValue(filter) + "%'";
                    }
                  
                    foreach (DataRowView dataRow in dataView)
                    {
                        emailDropdown.Add(new SelectListItem() { Text = dataRow["Email"].ToString(), Value = dataRow["Email"].ToString() }); ;
                    }

                    dataView.RowFilter = string.Empty;
                    session.GetHttpSession()?.SetString("BInitEmailList", "false");
                    return dataTable2;

                }

                // A DBNull Email turns into an empty string through ToString, so such rows still
                // produce a dropdown item with empty text.
                dataTable = getRecordsPaginated(usergroup, query, filter, beginIndex, endIndex, out response);
                foreach (DataRow dataTableRow in dataTable.Rows)
                {
                    emailDropdown.Add(new SelectListItem() { Text = dataTableRow["Email"].ToString(), Value = dataTableRow["Email"].ToString() });
                }

                // GetHttpSession may return null, and the ?. operator then skips storing without
                // an error.
                session.GetHttpSession()?.SetString("CustomersDataTable", JsonConvert.SerializeObject(dataTable));
                session.GetHttpSession()?.SetString("BInitEmailList", "false");

                return dataTable;
            }

            catch (Exception ex)
            {
                // On failure the method returns null, and emailDropdown keeps any items added
                // before the exception.
                response = QlmASPClientResources.Res_ErrorGettingEmails + " " + ex.Message;
                return null;

            }
        }

        /// <summary>
        /// Returns every column of the rows whose Email equals the given address, sent as a
        /// parameter; a null address is sent as an empty string. The NOLOCK hint lets SQL Server
        /// read without waiting on row locks, so uncommitted changes can be seen. Errors are logged
        /// and give null.
        /// </summary>
        internal DataTable GetEmailRecord(string email)
        {
            string query = string.Empty;
            DbConnection dbCon = Get1Connection();
            try
            {
                DbCommand dbCmd = ZallaTraFactory.CreateCommand(dbCon);
                dbCmd.CommandText = "SELECT * FROM qlm_Emails WITH (NOLOCK)";
                dbCmd.CommandText = dbCmd.CommandText + " WHERE [Email] = @Email";
                DbParameter emailParameter = dbCmd.CreateParameter();
                emailParameter.ParameterName = "@Email";
                emailParameter.Value = email ?? string.Empty;
                dbCmd.Parameters.Add(emailParameter);
                dbCmd.CommandText = dbCmd.CommandText + query;
                dbCmd.CommandType = CommandType.Text;
                DbDataReader drSql = dbCmd.ExecuteReader(CommandBehavior.CloseConnection);
                DataTable dataTable = new DataTable();
                dataTable.Load(drSql);
                if (dbCon != null)
                {
                    dbCon.Close();
                }

                return dataTable;

            }
            catch (Exception ex)
            {
                string response = QlmASPClientResources.Res_ErrorGettingEmails + "  " + ex.Message;
                QlmPortalPage.LogEvent("sys_GetEmailRecord", 0, QlmApp.EventType.error, "GetEmails", "", response);
                return null;
            }
            finally
            {
                if (dbCon != null)
                {
                    dbCon.Close();
                }
            }
        }
        /// <summary>
        /// Returns every column of the row with the given EmailID. Ids of zero or below return null
        /// without a query, and the finally block still closes the connection opened above. Errors
        /// return null without logging.
        /// </summary>
        internal DataTable GetEmailRecordById(int id)
        {
            string query = string.Empty;
            DbConnection dbCon = Get1Connection();
            try
            {
                if (id <= 0)
                {
                    return null;
                }
                var stringId = System.Convert.ToString(id);
                DbCommand dbCmd = ZallaTraFactory.CreateCommand(dbCon);
                dbCmd.CommandText = "SELECT * FROM qlm_Emails WITH (NOLOCK)";
                if (!string.IsNullOrEmpty(stringId))
                {
                    // The id is an int formatted by Convert.ToString, so the quoted literal
                    // contains only digits and an optional minus sign.
                    dbCmd.CommandText = dbCmd.CommandText + " WHERE [EmailID] = '" + stringId + "'";
                }
                dbCmd.CommandText = dbCmd.CommandText + query;
                dbCmd.CommandType = CommandType.Text;
                DbDataReader drSql = dbCmd.ExecuteReader(CommandBehavior.CloseConnection);
                DataTable dataTable = new DataTable();
                dataTable.Load(drSql);
                if (dbCon != null)
                {
                    dbCon.Close();
                }

                return dataTable;

            }
            catch (Exception ex)
            {
                string response = QlmASPClientResources.Res_ErrorGettingEmails + "  " + ex.Message;
                return null;
            }
            finally
            {
                if (dbCon != null)
                {
                    dbCon.Close();
                }
            }
        }

        /// <summary>
        /// Escapes text for a DataView LIKE pattern. The characters *, %, [ and ] are each wrapped
        /// in brackets so they match literally, and a single quote is doubled so it stays inside
        /// the string literal. For example, "50%*" becomes "50[%][*]" and "o'k" becomes "o''k". A
        /// null value throws at value.Length; the only caller passes a non-empty filter.
        /// </summary>
        private static string EscapeRowFilterLikeValue(string value)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '*':
                    case '%':
                    case '[':
                    case ']':
                        sb.Append('[').Append(c).Append(']');
                        break;
                    case '\'':
                        sb.Append("''");
                        break;
                    default:
                        sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Creates a connection from app.connectionString through ZallaTraFactory and opens it.
        /// Errors are logged and not rethrown. The result is null if creation threw and unopened if
        /// Open threw, so callers must allow for both and must close what they receive.
        /// </summary>
        private DbConnection Get1Connection()
        {
            DbConnection dbConnection = null;
            string connectionString = this.app.connectionString;
            try
            {
                dbConnection = ZallaTraFactory.CreateConnection(connectionString);
                if (dbConnection != null)
                {
                    dbConnection.Open();
                }
            }
            catch (Exception ex)
            {
                QlmPortalPage.LogEvent("sys_Get1Connection", 0, QlmApp.EventType.error, "GetEmails", "", ex.Message);

            }

            return dbConnection;
        }
    }
}
