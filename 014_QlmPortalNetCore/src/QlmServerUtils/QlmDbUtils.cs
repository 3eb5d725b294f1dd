/*
 * Static helpers for a licensing server's database. They find customers and registered computers,
 * run stored procedures and filtered queries into DataSets, load product definitions into a
 * QlmProductMgr, work out activation limits, and write events through LogEvent. Almost every data
 * method reports its failures through LogEvent. Most methods take a QlmContext, and the data
 * methods copy its ConnectionString onto each table adapter they create, so the context decides
 * which database is used. Many failures are caught and turned into sentinel results (-1, false,
 * CUSTOMER_NOT_FOUND) or log entries; ExecuteStoredProcedure instead logs and rethrows. Product
 * loading clears and refills a manager under its ProductsLock, and PopulateEnabledFeatures loads
 * the shared QlmApp.productMgr on first use.
 */
using IsUtils;
using QlmLicenseLib;
using QlmServerHelper;
using QlmServerUtils.Services;
using CalneLio;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.Text;

namespace QlmServerUtils;

/// <summary>
/// This class contains general utility methods that are related either to data or authentication engine processing, and that do not depend on the GUI.
/// e.g.: read and update Customers Table, log events and errors
/// </summary>
public partial class QlmDbUtils
{
    #region Data member
    /// <summary>
    /// Passed as the source argument of each LogEvent call in this class, so every event row
    /// written from here carries the class name.
    /// </summary>
    const string efl = nameof(QlmDbUtils);

    /// <summary>
    /// loggingLevel determines which event types are written to the event log.
    /// </summary>
    public static int loggingLevel = (int)QlmEventType.Normal;

    /// <summary>
    /// Returned by FindUserByEmail when no customer row matches the email or when the lookup
    /// throws.
    /// </summary>
    public const int CUSTOMER_NOT_FOUND = -2;
    /// <summary>
    /// Returned by FindUserIDByEmail when the reader yields no row or the command fails; it differs
    /// from CUSTOMER_NOT_FOUND, so a caller comparing results must check the constant that matches
    /// the method it called.
    /// </summary>
    public const int CUSTOMER_NONE = -1;

    #endregion

    #region Illegal Computers

    /// <summary>
    /// DeletetIllegalComputer deletes the entry with the specified ID in the IllegalComputers table
    /// </summary>
    /// <param name="id"></param>
    /// <returns>a real number that represents the number of deleted rows, -1 if an error has occurred</returns>
    public static int DeletetIllegalComputer(QlmContext qlmContext, long id)
    {
        // Stays -1 only when the adapter throws; a delete that finds no matching row returns the
        // adapter's count instead, typically 0.
        int rowsAffected = -1;

        try
        {
            CalneLio.IllegalComputersDsTableAdapters.IllegalComputersTableAdapter illegalComputersTableAdapter = new CalneLio.IllegalComputersDsTableAdapters.IllegalComputersTableAdapter();
            // The adapter is pointed at the context's database before DeleteComputer runs, so the
            // delete hits the same database as the rest of the request.
            illegalComputersTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
            rowsAffected = illegalComputersTableAdapter.DeleteComputer(id);

        }
        catch (Exception ex)
        {
            // The failure is logged and not rethrown, so the caller learns of it only through the
            // -1 result.
            string errorMessage = string.Format(
                QlmServerUtilsResources.Res_ErrorDeletingIllegalComputerID_2Args,
                id, ex.Message);
            LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_DeletingIllegalComputer, QlmEventType.Error,
                QlmServerUtilsResources.Opm_UpdateDbDataMgr, string.Empty, errorMessage);
        }

        // Callers can tell an exception (-1) apart from a delete that matched nothing (0).
        return rowsAffected;
    }

    /// <summary>
    /// ResolveIllegalComputer moves the illegal computer from the IllegalComputers table to the
    /// ComputerKeys table and adds the UserID to the ComputerKeys row if the computer was found in the Users table.
    /// </summary>
    /// <param name="qlmConn"></param>
    /// <param name="activationKey"></param>
    /// <param name="computerKey"></param>
    /// <returns>int</returns>
    public static int ResolveIllegalComputer(QlmContext qlmContext, DbConnection qlmConn,
        string activationKey, string computerKey)
    {
        // Remains -1 both when the lookup returns false and when any exception is swallowed by the
        // empty catch below, so the two cases cannot be told apart from the result.
        int rowsAffected = -1;

        try
        {
            DataSet computerDataSet = null;
            int userID = -1;

            // GetRegisteredComputers may replace activationKey through the ref parameter with a
            // key read from a matching row, and sets userID when a UserID column is found. If no
            // UserID was read, userID stays -1 and that value is what UpdateUserID writes.
            if (GetRegisteredComputers(qlmContext, qlmConn, ref activationKey, computerKey, ref computerDataSet, ref userID))
            {
                CalneLio.IllegalComputersDsTableAdapters.IllegalComputersTableAdapter illegalComputersTableAdapter = new CalneLio.IllegalComputersDsTableAdapters.IllegalComputersTableAdapter();
                illegalComputersTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                // The update is keyed by computerKey, not by the activation key, so every
                // IllegalComputers row with that computer key receives the same user ID.
                rowsAffected = illegalComputersTableAdapter.UpdateUserID(userID, computerKey);
            }
        }
        catch { }

        // Returns the adapter's affected-row count on success; a lookup that returns true but
        // matches no rows still runs the update.
        return rowsAffected;
    }

    /// <summary>
    /// GetRegisteredComputers retrieves a DataSet with all the computers where the license represented
    /// by the product key is registered, and outputs a userID that may have been found in the search.
    /// If activationKey is not available computerKey will be used.
    /// </summary>
    /// <param name="qlmConn"></param>
    /// <param name="activationKey"></param>
    /// <param name="computerKey"></param>
    /// <param name="ds"></param>
    /// <param name="userID"></param>
    /// <returns></returns>
    public static bool GetRegisteredComputers(QlmContext qlmContext, DbConnection qlmConn,
        ref string activationKey, string computerKey, ref DataSet ds, ref int userID)
    {
        // Holds the name of the query currently being tried; the same filter is reused against up
        // to three queries in turn.
        string table;
        bool success = false;

        // Command to retrieve all registered computers for the specified license or the computerkeys table
        string filter = string.Empty;

        try
        {
            filter = string.Empty;

            // With neither key there is nothing to filter on, so the method returns false at once
            // without querying or logging.
            if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
            {
                return false;
            }

            // activationKey takes priority: computerKey is used only when activationKey is null or
            // empty. Doubling each single quote escapes it inside a SQL string literal, e.g. ab'c
            // becomes ab''c.
            if (string.IsNullOrEmpty(activationKey) == false)
            {
                if (filter.Length > 0)
                {
                    filter += QlmSettings.QlmConst.strAnd;
                }
                filter += string.Format(QlmServerUtilsResources.Qry_SelectLicenseByCustomerEmail, activationKey.Replace("'", "''"));
            }
            else if (string.IsNullOrEmpty(computerKey) == false)
            {
                if (filter.Length > 0)
                {
                    filter += QlmSettings.QlmConst.strAnd;
                }
                // Reached only when activationKey is empty, which is also the case that triggers
                // the recursive lookup further down.
                filter += string.Format(QlmServerUtilsResources.Qry_SelectWhereComputerKey_1Arg, computerKey.Replace("'", "''"));
            }

            // The prefix is added once here, so the single filter string serves every query below
            // unchanged.
            filter = Queries.wrere + filter;

            // Lookup order is qLicenseKeys first, then qCkey, then qIkey. ds ends up holding the
            // first query that returned at least one row, or the empty or null result of the last
            // one tried.
            table = Queries.qLicenseKeys;

            ds = GetDataSet(qlmContext, qlmConn, table, filter);
            // When the license query matches, ds keeps those license rows and qCkey is still
            // queried in the else branch only to pick up a UserID.
            if (IsDataSetValid(ds) == false)
            {
                // Fallback when the license query returned no rows; a match here also supplies the
                // user ID from its first row.
                table = Queries.qCkey;

                ds = GetDataSet(qlmContext, qlmConn, table, filter);
                if (IsDataSetValid(ds))
                {
                    try
                    {
                        // The cast throws if the column is missing, holds DBNull or is not an
                        // Int32; the empty catch then leaves userID at its previous value, -1
                        // unless the caller passed another.
                        userID = (int)ds.Tables[0].Rows[0][QlmSettings.QlmConst.fUserID];
                    }
                    catch { }
                }
                else
                {
                    // Last fallback, tried only when both earlier queries returned no rows.
                    table = Queries.qIkey;

                    ds = GetDataSet(qlmContext, qlmConn, table, filter);
                    if (IsDataSetValid(ds))
                    {
                        try
                        {
                            userID = (int)ds.Tables[0].Rows[0][QlmSettings.QlmConst.fUserID];
                        }
                        catch { }
                    }
                }
            }
            else
            {
                // Uses a separate DataSet so that ds keeps the license rows while only the UserID
                // is read from the computer keys query.
                DataSet computersDataSet = GetDataSet(qlmContext, qlmConn, Queries.qCkey, filter);
                if (IsDataSetValid(computersDataSet))
                {
                    try
                    {
                        userID = (int)computersDataSet.Tables[0].Rows[0][QlmSettings.QlmConst.fUserID];
                    }
                    catch { }
                }
            }

            // Handles the computerKey-only case: the license key read from the first found row
            // seeds a second call. That call has a non-empty activationKey, so it takes the first
            // branch and never reaches this block again. The recursion is therefore at most one
            // level deep. Example: computerKey K matches a qCkey row with license L; the second
            // call filters by L and replaces ds and possibly userID.
            if (string.IsNullOrEmpty(activationKey))
            {
                if (IsDataSetValid(ds))
                {
                    try
                    {
                        DataRow row = ds.Tables[0].Rows[0];
                        // ToString on a DBNull value yields an empty string, which skips the
                        // recursive call.
                        activationKey = row[QlmSettings.QlmConst.fLicKey].ToString();

                        if (!string.IsNullOrEmpty(activationKey))
                        {
                            // The recursive call's boolean result is ignored; only its ref outputs
                            // matter here.
                            GetRegisteredComputers(qlmContext, qlmConn, ref activationKey, computerKey,
                                ref ds, ref userID);
                        }
                    }
                    catch { }
                }
            }

            // True whenever no exception escaped, even if every query returned no rows, so callers
            // must check ds themselves.
            success = true;
        }
        catch (Exception ex)
        {
            // Exceptions here go only to the console, not to LogEvent, so they leave no entry in
            // the event log.
            Console.WriteLine(ex.Message);
        }

        return success;
    }

    /// <summary>
    /// GetDataSet executes a query for which no parameters have to be specified
    /// </summary>
    /// <param name="table"></param>
    /// <param name="filter"></param>
    /// <returns></returns>
    public static DataSet GetDataSet(QlmContext qlmContext, DbConnection qlmConn, string table, string filter)
    {
        // Delegates to the fuller overload, passing -1 and two empty strings for its remaining
        // parameters.
        return GetDataSet(qlmContext, qlmConn, table, filter, -1, string.Empty, string.Empty);
    }

    /// <summary>
    /// ExecuteStoredProcedure executes a stored procedure query and returns a DataSet.
    /// Caller is responsible for deleting the returned DataSet.
    /// </summary>
    public static DataSet? ExecuteStoredProcedure(QlmContext qlmContext, DbConnection qlmConn, string storedProcedureName,
        List<QlmField>? args)
    {
        string @param;

        // Declared nullable but assigned before Fill runs, and every failure path rethrows, so any
        // normal return carries a non-null DataSet.
        DataSet? dataSet = null;

        try
        {
            // The factory binds the command to qlmConn; Fill later opens and closes the connection
            // itself if it is closed.
            DbCommand command = ZallaTra.ZallaTraFactory.CreateCommand(qlmConn);
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = storedProcedureName;

            // A null list runs the procedure with no parameters; an empty list behaves the same.
            if (args != null)
            {
                foreach (QlmField field in args)
                {
                    DbParameter paramValue = command.CreateParameter();
                    param = field.Name;

                    // The prefix is added only when missing, so with prefix P both X and PX become
                    // PX. A null or empty name is left as is without a prefix.
                    if (string.IsNullOrEmpty(param) == false)
                    {
                        if (param.StartsWith(QlmSettings.QlmConst.sqlArgPrefix) == false)
                        {
                            param = QlmSettings.QlmConst.sqlArgPrefix + param;
                        }
                    }

                    paramValue.ParameterName = param;

                    // Convert the value to the corresponding data type
                    string dbType = field.DbType;

                    // The type name is matched exactly against long and short aliases. Convert
                    // throws on malformed text, which reaches the outer catch and is rethrown. A
                    // null Value becomes 0, false or DateTime.MinValue rather than SQL NULL in
                    // these typed branches.
                    if (dbType == QlmSettings.sInt32)
                    {
                        paramValue.DbType = DbType.Int32;
                        paramValue.Value = Convert.ToInt32(field.Value);
                    }
                    else if (dbType == QlmSettings.sInt64 || dbType == QlmSettings.sInt64Short)
                    {
                        paramValue.DbType = DbType.Int64;
                        paramValue.Value = Convert.ToInt64(field.Value);
                    }
                    else if (dbType == QlmSettings.sBoolean || dbType == QlmSettings.sBooleanShort)
                    {
                        paramValue.DbType = DbType.Boolean;
                        paramValue.Value = Convert.ToBoolean(field.Value);
                    }
                    else if (dbType == QlmSettings.sDateTime || dbType == QlmSettings.sDateTimeShort)
                    {
                        paramValue.DbType = DbType.DateTime;
                        paramValue.Value = Convert.ToDateTime(field.Value);
                    }
                    else if (dbType == QlmSettings.sDecimal)
                    {
                        paramValue.DbType = DbType.Decimal;
                        paramValue.Value = Convert.ToDecimal(field.Value);
                    }
                    else
                    {
                        paramValue.DbType = DbType.String;
                        // Any other or unknown type name is sent as a string. A null value becomes
                        // DBNull.Value so the procedure receives SQL NULL. The cast to object lets
                        // both sides of ?? share a type.
                        paramValue.Value = field.Value?.ToString() ?? DBNull.Value as object;
                    }

                    command.Parameters.Add(paramValue);
                }
            }

            // The adapter is not tied to a connection itself; it reaches the database through the
            // SelectCommand built above.
            DbDataAdapter adapter = ZallaTra.ZallaTraFactory.CreateDataAdapter();
            adapter.SelectCommand = command;

            dataSet = new DataSet();

            try
            {
                // Fill adds one DataTable per result set the procedure returns; only the first
                // table's row count is logged below.
                adapter.Fill(dataSet);

                // A procedure that returns no result set leaves Tables empty and is logged as no
                // data, yet the empty DataSet is still returned.
                if (dataSet.Tables.Count > 0)
                {
                    int rowCount = dataSet.Tables[0].Rows.Count;
                    string logMessage = string.Format(
                        QlmServerUtilsResources.Res_QueryExecutedRowsReturned_2Args,
                        rowCount, command.CommandText);
                    LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_ExecutionQuery, QlmEventType.Information,
                        QlmServerUtilsResources.Opm_UpdateDbDataMgr, string.Empty, logMessage);
                }
                else
                {
                    string logMessage = string.Format(QlmServerUtilsResources.Res_NoDataReturnedForQuery);
                    LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_NoDataReturned, QlmEventType.Information,
                        QlmServerUtilsResources.Opm_UpdateDbDataMgr, string.Empty, logMessage);
                }

            }
            catch (Exception ex)
            {
                string errorMessage = string.Format(QlmServerUtilsResources.Res_ErrorExecutingQuery,
                    storedProcedureName, ex.Message);
                LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_ErrorExecutingQuery, QlmEventType.Error,
                    QlmServerUtilsResources.Opm_UpdateDbDataMgr, string.Empty, errorMessage);
                // The inner catch logs the detailed query error and rethrows. The outer catch then
                // logs a second, generic entry and rethrows again, so one Fill failure produces
                // two log rows.
                throw;
            }
        }
        catch (Exception ex)
        {
            LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_RetrieveDataFromDb, QlmEventType.Error,
                QlmServerUtilsResources.Opm_UpdateDbDataMgr, string.Empty,
                QlmServerUtilsResources.Res_InternalDatabaseError + storedProcedureName +
                QlmServerUtilsResources.Res_InternalDatabaseErrorReason + ex.Message);
            // Parameter conversion errors reach only this catch, so they are logged once before
            // propagating to the caller.
            throw;
        }

        return dataSet;
    }
    #endregion

    #region Licensing

    #region Low level data handling

    public void GetLicenseInfo(string filter)
    {
    }

    /// <summary>
    /// BuildWhereClause creates a WHERE clause for a text query statement using information in the Hashtable
    /// </summary>
    /// <param name="conditions"></param>
    /// <param name="tableName"></param>
    /// <returns></returns>
    public string BuildWhereClause(QlmContext qlmContext, System.Collections.Hashtable conditions, string tableName)
    {
        // An instance method, unlike the other helpers. It returns " where " followed by one
        // "table.key = value" term per non-null entry, joined by strAnd. Values are inserted
        // unquoted. Hashtable enumeration order is unspecified, so the order of the terms can vary
        // between runs.
        string filter = string.Empty;

        try
        {
            // Build the filter
            ArrayList filterElements = new ArrayList(20);
            // Entries with a null value are skipped entirely and add no term to the clause.
            System.Collections.IDictionaryEnumerator enumerator = conditions.GetEnumerator();
            string key = string.Empty;
            string valueStr = string.Empty;

            while (enumerator.MoveNext())
            {
                System.Collections.DictionaryEntry current = (System.Collections.DictionaryEntry)enumerator.Current;

                // key may be renamed below for the CreatedBy case before it is written into the
                // term.
                key = current.Key.ToString();

                if (current.Value != null)
                {
                    valueStr = current.Value.ToString();

                    // Key matching is case-insensitive. For email keys, single quotes are removed
                    // and whitespace trimmed, e.g. " a'b@x " becomes "a'b@x" minus the quote,
                    // giving "ab@x".
                    if (string.Compare(key, QlmSettings.QlmConst.fUserEmail, true) == 0
                        || string.Compare(key, QlmSettings.QlmConst.fUserSupportEmail, true) == 0)
                    {
                        valueStr = valueStr.Replace("'", string.Empty);
                        valueStr = valueStr.Trim();
                    }
                    else if (string.Compare(key, QlmSettings.QlmConst.fCreatedBy, true) == 0)
                    {
                        // A CreatedBy value is treated as an email and replaced by the matching
                        // customer ID. When no customer matches, FindUserByEmail returns
                        // CUSTOMER_NOT_FOUND (-2), and -2 is written into the term.
                        try
                        {
                            string chkBox = string.Empty;

                            CustomersDs.CustomersRow? userRow = null;
                            int userID = QlmDbUtils.FindUserByEmail(qlmContext, valueStr, ref userRow, ref chkBox);
                            valueStr = userID.ToString();

                            // The ID column name depends on the table: tbl1 and tbl0 use
                            // fCreatedByID, every other table uses fUserID.
                            if (string.Compare(tableName, QlmSettings.QlmConst.tbl1, true) == 0
                                || string.Compare(tableName, QlmSettings.QlmConst.tbl0, true) == 0)
                            {
                                key = QlmSettings.QlmConst.fCreatedByID;
                            }
                            else
                            {
                                key = QlmSettings.QlmConst.fUserID;
                            }
                        }
                        catch (Exception ex)
                        {
                            // FindUserByEmail catches its own errors, so only other failures land
                            // here. In that case key and valueStr are unchanged and the raw email
                            // value is still added as a term below.
                            LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_CreatedByValueNotValid, QlmEventType.Error,
                                QlmServerUtilsResources.Opm_UpdateDbDataMgr, string.Empty, ex.Message);
                        }
                    }

                    // Example: table T with a single entry {Status: 1} gives the term " T.Status =
                    // 1".
                    filterElements.Add(string.Format(" {0}.{1} = {2}", tableName, key, valueStr));
                }
            }

            // strAnd goes between terms only, never after the last one. For terms A, B and C the
            // result is A + strAnd + B + strAnd + C.
            for (int i = 0; i < filterElements.Count; i++)
            {
                filter += (string)filterElements[i];
                if (i < filterElements.Count - 1)
                {
                    filter += QlmSettings.QlmConst.strAnd;
                }
            }

            // With no usable entries the result is just " where " with nothing after it.
            filter = string.Format(" where {0}", filter);
        }
        catch (Exception ex)
        {
            LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_ErrorBuildingWhereClause, QlmEventType.Error,
                QlmServerUtilsResources.Opm_BuildWhereClause, string.Empty, ex.Message);
        }

        // If an exception interrupts the build, whatever was accumulated is returned: possibly
        // empty, or terms without the where prefix.
        return filter;
    }
    #endregion

    #region Customers Data Handling
    /// <summary>
    /// FindUserByEmail tries to find the userID associated with the specified email address.
    /// </summary>
    /// <param name="email"></param>
    /// <param name="userRow">The row that represents user data, if a record was found</param>
    /// <param name="errorMessage"></param>
    /// <returns></returns>
    public static int FindUserByEmail(QlmContext qlmContext, string email, ref CustomersDs.CustomersRow? userRow, ref string errorMessage)
    {
        // Default result; it is also what callers get when no row matches, with userRow left as
        // they passed it.
        int userID = CUSTOMER_NOT_FOUND;

        try
        {
            // Whitespace is trimmed first and quote characters second. "  'x'  " becomes "x", but
            // " ' x ' " becomes " x " because the inner spaces survive.
            char[] charsToTrim = { QlmSettings.QlmConst.chQuote };

            email = email.Trim();               // remove whitespaces
            email = email.Trim(charsToTrim);

            CalneLio.CustomersDsTableAdapters.CustomersTableAdapter adapter = new CalneLio.CustomersDsTableAdapters.CustomersTableAdapter();
            adapter.Connection.ConnectionString = qlmContext.ConnectionString;
            // Only the first returned row is used if several customers share the same email.
            CustomersDs.CustomersDataTable? usersDataTable = adapter.GetCustomerInfo(email);

            if (usersDataTable != null && usersDataTable.Rows.Count > 0)
            {
                // userRow is assigned only on a match. errorMessage is written only on an
                // exception, so callers should initialise both.
                userRow = (CustomersDs.CustomersRow)usersDataTable.Rows[0];
                userID = userRow.CustomerID;
            }
        }
        catch (Exception ex)
        {
            // The message includes the trimmed email and the exception text, and the same message
            // is logged.
            errorMessage = string.Format(QlmServerUtilsResources.Res_ErrorFindingUserByEmailDbOperation_2Args,
                email, ex.Message);
            LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_FindingUserByEmail, QlmEventType.Error,
                QlmServerUtilsResources.Opm_UpdateDbDataMgr, string.Empty, errorMessage);

            userID = CUSTOMER_NOT_FOUND;
        }

        return userID;
    }

    /// <summary>
    /// FindUserIDByEmail uses SQL commands directly to retrieve the userID from the Customers table
    /// </summary>
    /// <param name="qlmConn"></param>
    /// <param name="fieldName"></param>
    /// <param name="email"></param>
    /// <param name="errorMessage"></param>
    /// <returns></returns>
    public static int FindUserIDByEmail(QlmContext qlmContext, DbConnection qlmConn,
        string fieldName, string email, ref string errorMessage)
    {
        // Default when no row is read or the command fails.
        int userID = CUSTOMER_NONE;

        try
        {
            // The command runs on qlmConn as given; ExecuteReader requires the connection to be
            // open already, otherwise it throws and the catch returns CUSTOMER_NONE.
            DbCommand cmd = ZallaTra.ZallaTraFactory.CreateCommand(qlmConn);
            // Single quotes are doubled for the SQL literal. A null email is formatted as an empty
            // string.
            string stmt = string.Format(QlmServerUtilsResources.Qry_SelectWhereEmail_1Arg, email?.Replace("'", "''"));
            cmd.CommandText = stmt;
            DbDataReader reader = cmd.ExecuteReader();

            if (reader.Read())
            {
                // fieldName picks which column of the first row supplies the ID. A DBNull value
                // makes Convert.ToInt32 throw, which yields CUSTOMER_NONE.
                userID = Convert.ToInt32(reader[fieldName]);
            }

            reader.Close();
        }
        catch (Exception ex)
        {
            errorMessage = string.Format(QlmServerUtilsResources.Res_DbOperationFailureUserEmail_2Args,
                email, ex.Message);
            QlmDbUtils.LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_DbErrorRetrievingUserIDReferencedEmail, QlmEventType.Error,
                QlmServerUtilsResources.Opm_UpdateDbDataMgr, string.Empty, errorMessage);
            userID = CUSTOMER_NONE;
        }

        return userID;
    }

    /// <summary>
    /// MergeUserData transfers additional user information that was found in the Customers table to the
    /// specified ECommerceProvider object
    /// </summary>
    /// <param name="ep"></param>
    /// <param name="userRow"></param>
    public static void MergeUserData(QlmContext qlmContext, Brilanor.ECommerceProvider ep, CustomersDs.CustomersRow userRow)
    {
        // Copies customer details from the database row into the provider only where the
        // provider's field is null, empty or whitespace, so values already in the provider win.
        // Example: CustomerCity "" with City "Paris" in the row becomes "Paris", while
        // CustomerCity "Rome" stays "Rome".
        try
        {
            // Only the name branch logs its outcome: taken from the row, missing from the row, or
            // already set.
            if (string.IsNullOrWhiteSpace(ep.CustomerName))
            {
                if (userRow.IsFullNameNull() == false)
                {
                    ep.CustomerName = userRow.FullName;
                    LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_CustomerNameReadFromDatabase, QlmEventType.DetailedInformation,
                        QlmServerUtilsResources.Opm_UpdateDbDataMgr, string.Empty, string.Format(QlmServerUtilsResources.Res_CustomerNameFoundInDb_1Arg,
                        userRow.FullName));
                }
                else
                {
                    LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_CustomerNameMissingFromDatabaseQuery, QlmEventType.DetailedInformation,
                        QlmServerUtilsResources.Opm_UpdateDbDataMgr, string.Empty, string.Format(QlmServerUtilsResources.Res_CustomerNameFieldNotAvailableDb));
                }
            }
            else
            {
                LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_CustomerNameAlreadySet, QlmEventType.DetailedInformation,
                    QlmServerUtilsResources.Opm_UpdateDbDataMgr, string.Empty, string.Format(
                    QlmServerUtilsResources.Res_CustomerNameInMessageAlreadySet_1Arg, ep.CustomerName));
            }

            // A row column must be non-null as well. A blank provider field paired with a null
            // column stays blank.
            if ((string.IsNullOrWhiteSpace(ep.CustomerPhone)) && (userRow.IsPhoneNull() == false))
            {
                ep.CustomerPhone = userRow.Phone;
            }

            if ((string.IsNullOrWhiteSpace(ep.CustomerCompany)) && (userRow.IsCompanyNull() == false))
            {
                ep.CustomerCompany = userRow.Company;
            }

            if ((string.IsNullOrWhiteSpace(ep.CustomerAddress1)) && (userRow.IsAddress1Null() == false))
            {
                ep.CustomerAddress1 = userRow.Address1;
            }

            if ((string.IsNullOrWhiteSpace(ep.CustomerAddress2)) && (userRow.IsAddress2Null() == false))
            {
                ep.CustomerAddress2 = userRow.Address2;
            }

            if ((string.IsNullOrWhiteSpace(ep.CustomerCity)) && (userRow.IsCityNull() == false))
            {
                ep.CustomerCity = userRow.City;
            }

            if ((string.IsNullOrWhiteSpace(ep.CustomerState)) && (userRow.IsStateNull() == false))
            {
                ep.CustomerState = userRow.State;
            }

            if ((string.IsNullOrWhiteSpace(ep.CustomerZip)) && (userRow.IsZipNull() == false))
            {
                ep.CustomerZip = userRow.Zip;
            }

            if ((string.IsNullOrWhiteSpace(ep.CustomerCountry)) && (userRow.IsCountryNull() == false))
            {
                ep.CustomerCountry = userRow.Country;
            }

            if ((string.IsNullOrWhiteSpace(ep.CustomerIP)) && (userRow.IsIPAddressNull() == false))
            {
                ep.CustomerIP = userRow.IPAddress;
            }

            if ((string.IsNullOrWhiteSpace(ep.CustomerNotes)) && (userRow.IsNotesNull() == false))
            {
                ep.CustomerNotes = userRow.Notes;
            }

            // The affiliate ID is filled from the row's CreatedByAffiliate column under the same
            // blank-field rule.
            if ((string.IsNullOrWhiteSpace(ep.AffiliateID)) && (userRow.IsCreatedByAffiliateNull() == false))
            {
                ep.AffiliateID = userRow.CreatedByAffiliate;
            }

        }
        catch (Exception ex)
        {
            // A failure part way through, such as a null userRow, is logged but leaves the fields
            // copied before it in place.
            LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_ErrorMergingUserData, QlmEventType.Error,
                QlmServerUtilsResources.Opm_UpdateDbDataMgr, string.Empty, ex.Message);
        }
    }
    #endregion

    #region Event Log
    /// <summary>
    /// LogEvent writes a new record in the event log database
    /// </summary>
    /// <param name="source">identifies the source that generates this log record</param>
    /// <param name="eventID">identifies the type of event</param>
    /// <param name="type">Warning, Information, Error</param>
    /// <param name="category">descriptive category for this log entry</param>
    /// <param name="user">login name of the user who generated this log entry</param>
    /// <param name="details"></param>
    public static void LogEvent(QlmContext qlmContext, string source, int currentLoggingLevel, int eventID, QlmEventType type,
        string category, string user, string details)
    {
        // Writes one event row unless the context lacks a connection string or the event type is
        // filtered out by currentLoggingLevel. Every exception is swallowed, so callers never see
        // an error from logging.
        CalneLio.EventLogDsTableAdapters.EventLogTableAdapter? eventLogTableAdapter = null;

        try
        {
            // Without a usable context there is nowhere to write, so the event is silently
            // dropped; this is why calls made with a null context log nothing.
            if (qlmContext == null || string.IsNullOrEmpty(qlmContext.ConnectionString))
            {
                return;
            }

            int intEventType = (int)type;                   // Convert the QlmEventType to integer

            // The level is a bit mask: an event is written only if all bits of its type are set in
            // the level. Example: with level 7, type 2 passes (7 & 2 = 2) while type 8 is dropped
            // (7 & 8 = 0).
            if ((currentLoggingLevel & intEventType) != intEventType)
            {
                // The event type doesn't fit into the currentLoggingLevel
                return;
            }

            // A blank user is replaced by the calling user that the context reports.
            if (string.IsNullOrEmpty(user))
            {
                user = QlmServerHelper.QlmContext.GetCallingUser(qlmContext);
            }

            eventLogTableAdapter = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
            if (string.IsNullOrEmpty(qlmContext.ConnectionString) == false)
            {
                eventLogTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
            }

            // Timestamps are stored in UTC. The type is stored as a 16-bit integer, and a value
            // out of that range throws and is swallowed.
            eventLogTableAdapter.AddEvent(source, eventID, Convert.ToInt16(type), DateTime.UtcNow,
                category, user, details);
        }
        catch
        {
        }
    }

    #endregion

    #region Product file
    /// <summary>
    /// LoadProductsFromDB loads products from the database.
    /// Warning: It doesn't leave the productMgr in a consistent state if an error occurs while loading the products.
    /// </summary>
    /// <param name="productMgr"></param>
    /// <param name="errorMessage"></param>
    /// <returns></returns>
    public static bool LoadProductsFromDB(QlmContext qlmContext, QlmProductMgr productMgr, out string errorMessage)
    {
        // Loads every product, with no customer-site filtering.
        return LoadProductsFromDB(qlmContext, productMgr, false, out errorMessage);
    }

    /// <summary>
    /// Replaces the manager's whole product list with the rows of the Products table. With
    /// excludeCustomerSite, rows whose IncludeOnCustomerSite is explicitly false are skipped.
    /// </summary>
    public static bool LoadProductsFromDB(QlmContext qlmContext, QlmProductMgr productMgr, bool excludeCustomerSite, out string errorMessage)
    {
        // errorMessage is set to the exception text on failure and stays empty on success.
        bool success = false;
        errorMessage = string.Empty;

        try
        {
            LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_LoadProducts, QlmEventType.DetailedInformation,
                QlmServerUtilsResources.Opm_UpdateDbDataMgr, string.Empty, QlmServerUtilsResources.Opm_ExecutingStatement);

            // Get the data from the Products Table
            CalneLio.ProductsDsTableAdapters.ProductsTableAdapter adapter = new CalneLio.ProductsDsTableAdapters.ProductsTableAdapter();
            // Only a context with a non-empty connection string overrides the adapter's
            // connection; otherwise the adapter's own default connection is used.
            if (qlmContext != null)
            {
                if (string.IsNullOrEmpty(qlmContext.ConnectionString) == false)
                {
                    adapter.Connection.ConnectionString = qlmContext.ConnectionString;
                }
            }

            // The query runs before the lock is taken, so other holders of ProductsLock are
            // blocked only for the clear and refill, not for the database round trip.
            ProductsDs.ProductsDataTable? productsDataTable = adapter.GetAllProducts();

            // Clear all currently loaded products and load the products in the ProductsTable

            lock (productMgr.ProductsLock)
            {
                // Clear happens before the rows are read. If productsDataTable is null, the
                // foreach throws and leaves the manager empty while the method returns false.
                productMgr.Clear();

                foreach (ProductsDs.ProductsRow row in productsDataTable.Rows)
                {
                    // A null IncludeOnCustomerSite counts as included; only an explicit false
                    // excludes a row.
                    if (excludeCustomerSite)
                    {
                        if (row.IsIncludeOnCustomerSiteNull() == false)
                        {
                            if (row.IncludeOnCustomerSite == false)
                            {
                                continue;
                            }
                        }
                    }

                    // LoadProductData catches its own errors, so one bad row is logged and skipped
                    // while the loop continues.
                    LoadProductData(qlmContext, productMgr, row);
                }
            }

            // Success means the table was read and iterated; it does not mean every row became a
            // product.
            success = true;
        }
        catch (Exception ex)
        {
            errorMessage = ex.Message;
            LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_LoadFromDB, QlmEventType.Error,
                QlmServerUtilsResources.Opm_UpdateDbDataMgr, string.Empty, ex.Message);
        }

        // The completion event is logged on both success and failure.
        LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_LoadProductsCompleted, QlmEventType.DetailedInformation,
            QlmServerUtilsResources.Opm_UpdateDbDataMgr, string.Empty, QlmServerUtilsResources.Opm_OperationCompleted);

        return success;
    }

    /// <summary>
    /// LoadProductsFromDB loads a specific product.
    /// Warning: It doesn't leave the productMgr in a consistent state if an error occurs while loading the product.
    /// </summary>
    /// <param name="productMgr"></param>
    /// <param name="productID"></param>
    /// <param name="errorMessage"></param>
    /// <returns></returns>
    public static bool LoadProductsFromDB(QlmContext qlmContext, QlmProductMgr productMgr, int productID, out string errorMessage)
    {
        // Same contract as the other overload, but it fills the manager only with the rows
        // returned for productID, which by the adapter method's name are all its versions.
        bool success = false;
        errorMessage = string.Empty;

        try
        {
            LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_LoadProductFromDB, QlmEventType.DetailedInformation,
                QlmServerUtilsResources.Opm_UpdateDbDataMgr, string.Empty, QlmServerUtilsResources.Opm_ExecutingStatement);

            // Get the data from the Products Table
            CalneLio.ProductsDsTableAdapters.ProductsTableAdapter adapter = new CalneLio.ProductsDsTableAdapters.ProductsTableAdapter();
            // Unlike the other overload, the context is dereferenced without a null check. A null
            // context throws here, the catch records the message, and LogEvent drops the entry
            // because there is no context.
            adapter.Connection.ConnectionString = qlmContext.ConnectionString;
            // The adapter query receives productID directly as its argument.
            ProductsDs.ProductsDataTable? productsDataTable = adapter.GetAllVersionsOfAProduct(productID);

            // Clear all currently loaded products and load the products in the ProductsTable
            lock (productMgr.ProductsLock)
            {
                // Every previously loaded product is removed, so afterwards the manager holds only
                // this product's rows.
                productMgr.Clear();
                foreach (ProductsDs.ProductsRow row in productsDataTable.Rows)
                {
                    LoadProductData(qlmContext, productMgr, row);
                }
            }

            success = true;
        }
        catch (Exception ex)
        {
            errorMessage = ex.Message;
            LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_LoadProductFromDBError, QlmEventType.Error,
                QlmServerUtilsResources.Opm_UpdateDbDataMgr, string.Empty, ex.Message);
        }

        LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_LoadProductFromDBCompleted, QlmEventType.DetailedInformation,
            QlmServerUtilsResources.Opm_UpdateDbDataMgr, string.Empty, QlmServerUtilsResources.Opm_OperationCompleted);

        return success;
    }

    /// <summary>
    /// LoadProductData creates a QlmProduct object from the row and adds it to the product manager
    /// </summary>
    /// <param name="productMgr">product manager that receives the product</param>
    /// <param name="dr">DataRow that stores the product information</param>
    private static void LoadProductData(QlmContext qlmContext, QlmProductMgr productMgr, ProductsDs.ProductsRow dr)
    {
        try
        {
            // Null dates fall back to IsDate.MinSqlValue rather than DateTime.MinValue.
            DateTime releaseDate = IsDate.MinSqlValue;
            if (dr.IsReleaseDateNull() == false)
            {
                releaseDate = dr.ReleaseDate;
            }

            DateTime modifiedDate = IsDate.MinSqlValue;
            if (dr.IsModifiedDateNull() == false)
            {
                modifiedDate = dr.ModifiedDate;
            }

            string features = string.Empty;
            if (dr.IsFeaturesNull() == false)
            {
                features = dr.Features;
            }

            // The extra try keeps uniqueID empty if even checking the UniqueID column throws, so
            // such a row still becomes a product.
            string uniqueID = string.Empty;
            try
            {
                if (dr.IsUniqueIDNull() == false)
                {
                    uniqueID = dr.UniqueID;
                }
            }
            catch { }

            // The progress entry is DetailedInformation, so it is written only when that bit is in
            // loggingLevel.
            LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_LoadingProduct, QlmEventType.DetailedInformation,
                QlmServerUtilsResources.Opm_DataManipulation, string.Empty, string.Format(QlmServerUtilsResources.Res_Product_3Args,
                dr.ProductName, dr.Major, dr.Minor));

            string key = string.Empty;
            string guid = string.Empty;

            // Key and GUID default to empty strings when their columns are null.
            if (dr.IsKeyNull() == false)
            {
                key = dr.Key;
            }

            if (dr.IsGUIDNull() == false)
            {
                guid = dr.GUID;
            }

            // Major and Minor go through Convert.ToInt32, so the row's numeric type for them may
            // differ from int. Reading ProductName or ID when null throws and skips the whole
            // product.
            QlmProduct product = new QlmProduct(dr.ProductName, dr.ID, Convert.ToInt32(dr.Major), Convert.ToInt32(dr.Minor), key, guid,
                features, releaseDate, modifiedDate, uniqueID);

            if (dr.IsPuKNull() == false)
            {
                product.PublicKey = dr.PuK;
            }
            if (dr.IsPrKNull() == false)
            {
                try
                {
                    // The stored private key is decrypted with a password that KeyProvider returns
                    // and unprotects. If decryption fails the error is logged and the product is
                    // still added, without a PrivateKey.
                    product.PrivateKey = IsCrypt.Decrypt(dr.PrK, KeyProvider.Unprotect(KeyProvider.GetProtectPassword()));
                }
                catch (Exception ex)
                {
                    LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_ProductEccPrivateKeyError, QlmEventType.Error,
                        QlmServerUtilsResources.Opm_GetPrivateKey, string.Empty, string.Format(QlmServerUtilsResources.Res_ProductEccPrivateKey_2Args,
                        product.FullName, ex.Message));
                }
            }

            if (dr.IsMPuKNull() == false)
            {
                product.MobilePublicKey = dr.MPuK;
            }

            if (dr.IsMPrKNull() == false)
            {
                try
                {
                    // Same decryption for the mobile private key; a failure is logged separately
                    // and leaves MobilePrivateKey unset.
                    product.MobilePrivateKey = IsCrypt.Decrypt(dr.MPrK, KeyProvider.Unprotect(KeyProvider.GetProtectPassword()));
                }
                catch (Exception ex)
                {
                    LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_ProductRsaPrivateKeyError, QlmEventType.Error,
                        QlmServerUtilsResources.Opm_GetPrivateKey, string.Empty, string.Format(QlmServerUtilsResources.Res_ProductRsaPrivateKey_2Args,
                        product.FullName, ex.Message));
                }
            }

            if (dr.IsVendorIDNull() == false)
            {
                product.VendorID = dr.VendorID;
            }

            if (dr.IsLatestVersionNull() == false)
            {
                product.LatestVersion = dr.LatestVersion;
            }

            if (dr.IsLatestVersionUrlNull() == false)
            {
                product.LatestVersionUrl = dr.LatestVersionUrl;
            }

            if (dr.IsLatestVersionNotesNull() == false)
            {
                product.LatestVersionNotes = dr.LatestVersionNotes;
            }

            if (dr.IsProductDataNull() == false)
            {
                product.ProductData = dr.ProductData;
            }

            if (dr.IsProductPropertiesNull() == false)
            {
                // The raw XML is kept in XmlValue and also deserialized into the property
                // collection.
                product.ProductProperties.XmlValue = dr.ProductProperties;
                product.ProductProperties.Deserialize(dr.ProductProperties);
            }

            if (dr.IsIncludeInCheckForUpdatesNull() == false)
            {
                product.IncludeInCheckForUpdates = dr.IncludeInCheckForUpdates;
            }

            if (dr.IsIncludeOnCustomerSiteNull() == false)
            {
                product.IncludeOnCustomerSite = dr.IncludeOnCustomerSite;
            }

            // Previous encryption keys
            QlmKeysManager km = new QlmKeysManager();

            // Previous keys are parsed from trimmed text. The same QlmKeysManager parses both
            // columns, and each result is copied onto the product.
            if (dr.IsPrevious_EncryptionKeysNull() == false)
            {
                km.PreviousEccKeys = km.DeserializePreviousEncryptionKeys(dr.Previous_EncryptionKeys.Trim());
                product.PreviousEncryptionKeys = km.PreviousEccKeys;
            }

            if (dr.IsPrevious_MEncryptionKeysNull() == false)
            {
                km.PreviousRSAKeys = km.DeserializePreviousEncryptionKeys(dr.Previous_MEncryptionKeys.Trim());
                product.PreviousMEncryptionKeys = km.PreviousRSAKeys;
            }

            // Reached only if nothing above threw, so a product is either added fully populated
            // apart from the keys whose decryption failed, or not at all.
            productMgr.AddProduct(product);
        }
        catch (Exception ex)
        {
            // Any failure while building the product is logged here, and the product is not added.
            LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_LoadingProductError, QlmEventType.Error,
                QlmServerUtilsResources.Opm_GetPrivateKey, string.Empty, ex.Message);
        }
    }

    /// <summary>
    /// FindProduct loads the products from the database and looks for the product
    /// that matches the license.
    /// </summary>
    /// <param name="activationKey"></param>
    /// <param name="computerID"></param>
    /// <param name="license"></param>
    /// <returns></returns>
    public static QlmProduct? FindProduct(QlmContext qlmContext, string activationKey, string computerID, QlmLicense license)
    {
        // A fresh manager is built on every call, so each lookup reads the whole Products table
        // and the shared QlmApp.productMgr is not involved.
        QlmProduct? product = null;
        QlmProductMgr productMgr = new QlmProductMgr();
        string errorMessage = string.Empty;

        // If loading fails, the load error is logged and null is returned without attempting the
        // match.
        if (LoadProductsFromDB(qlmContext, productMgr, out errorMessage))
        {
            product = FindProduct(qlmContext, productMgr, activationKey, computerID, license);
        }
        else
        {
            LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_FailedToRetrieveKeysForLicense, QlmEventType.Error,
                QlmServerUtilsResources.Opm_RetrieveDataMgrValues, string.Empty,
                string.Format(QlmServerUtilsResources.Res_LoadProductsFailed_1Arg, errorMessage));
        }

        return product;
    }

    /// <summary>
    /// FindProduct looks for the product that matches the license in the specified product manager.
    /// </summary>
    /// <param name="productMgr"></param>
    /// <param name="licenseKey"></param>
    /// <param name="computerID"></param>
    /// <param name="license"></param>
    /// <returns></returns>
    public static QlmProduct? FindProduct(QlmContext qlmContext, QlmProductMgr? productMgr, string licenseKey, string computerID, QlmLicense license)
    {
        QlmProduct? product = null;

        if (productMgr != null)
        {
            // Matching against license, key and computer ID is done entirely by the manager's
            // GetProduct.
            product = productMgr.GetProduct(license, licenseKey, computerID);

            if (product != null)
            {
                // The success entry records the product name and its public key.
                LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_PublicKeyRetrieved, QlmEventType.DetailedInformation,
                    QlmServerUtilsResources.Opm_RetrieveDataMgrValues, string.Empty,
                    string.Format(QlmServerUtilsResources.Res_RetrievedKeysProductInformation_2Args,
                    product.Name, product.PublicKey));
            }
            else
            {
                // Not finding a product for the license is logged as an error and null is
                // returned.
                LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_FailedToRetrieveKeysForLicense, QlmEventType.Error,
                    QlmServerUtilsResources.Opm_RetrieveDataMgrValues, string.Empty, string.Format(QlmServerUtilsResources.Res_KeyComputerIDNotRegistered_2Args,
                    licenseKey, computerID));
            }
        }
        else
        {
            // A null manager is logged rather than thrown, and the result is null.
            LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_ProductManagerIsNull, QlmEventType.Error,
                QlmServerUtilsResources.Opm_RetrieveDataMgrValues, string.Empty, QlmServerUtilsResources.Res_OperationFailedProductManagerNull);
        }

        return product;
    }


    /// <summary>
    /// FindProduct loads the products from the database and looks for an exact match
    /// of the product ID and version.
    /// </summary>
    /// <param name="productID"></param>
    /// <param name="majorVersion"></param>
    /// <param name="minorVersion"></param>
    /// <returns></returns>
    public static QlmProduct? FindProduct(QlmContext qlmContext, int productID, int majorVersion, int minorVersion)
    {
        QlmProduct? product = null;
        QlmProductMgr productMgr = new QlmProductMgr();
        string errorMessage = string.Empty;

        // Also reloads every product on each call. The match requires the exact productID, major
        // and minor version.
        if (LoadProductsFromDB(qlmContext, productMgr, out errorMessage))
        {
            // Lookup is by exact ID and version; no fallback to another version is attempted.
            product = productMgr.FindProduct(productID, majorVersion, minorVersion);

            if (product != null)
            {
                LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_ReadingFromDataManager, QlmEventType.DetailedInformation,
                    QlmServerUtilsResources.Opm_GetPublicKey, string.Empty,
                    string.Format(QlmServerUtilsResources.Res_DataManagerPublicKey_2Args, product.Name, product.PublicKey));
            }
            else
            {
                // A missing product is only a Warning here, while a load failure below is an
                // Error.
                LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_ProductNotFound, QlmEventType.Warning,
                    QlmServerUtilsResources.Opm_GetPublicKey, string.Empty, string.Format(QlmServerUtilsResources.Res_ProductIdMajorMinor_3Args,
                    productID, majorVersion, minorVersion));
            }
        }
        else
        {
            LogEvent(qlmContext, efl, loggingLevel, QlmServerUtilsResources.evt_ProductManagerNull, QlmEventType.Error,
                QlmServerUtilsResources.Opm_GetPublicKey, string.Empty, string.Format(QlmServerUtilsResources.Res_NullReferenceForProductMgr_1Arg,
                errorMessage));
        }

        return product;
    }
    #endregion

    #region Sql Settings
    /// <summary>
    /// SqlSettings stores sql settings used to generate queries
    /// </summary>
    public class SqlSettings
    {
        /// <summary>
        /// Defaults come from resources. InitializeSqlSettings later overwrites dbEngine, the date
        /// quote and the wildcard, but never the date formats.
        /// </summary>
        public string sqlDateQuote = QlmServerUtilsResources.QlmDbUtils_S;

        public string sqlDateFieldFormat = QlmServerUtilsResources.Res_SetDateFormat7uy3GdQSDateFetchFormat;

        /// <summary>
        /// name of the database engine
        /// </summary>
        public string dbEngine = QlmServerUtilsResources.Res_SqlServerLock;

        public string sqlDateTimeFormat = QlmServerUtilsResources.Res_PreviousFormatYyyymmddHhMmSs;

        public string sqlDateValueFormat = QlmServerUtilsResources.Res_AvoidLeadingZeroesInDate;

        public string sqlWildCard = QlmServerUtilsResources.Res_MetaCharacterValueInSqlStatement;
    }

    public static void InitializeSqlSettings(string dbEngine, SqlSettings sqlSettings)
    {
        // dbEngine is stored as given, before the case-insensitive comparisons below.
        sqlSettings.dbEngine = dbEngine;

        // Only OleDb Access gets its own date quote. Oracle and every other engine get the default
        // quote, and every branch sets the same wildcard resource.
        if (string.Compare(dbEngine, QlmServerUtilsResources.ConDb_OleDbAccess, true) == 0)
        {
            sqlSettings.sqlDateQuote = QlmServerUtilsResources.sDateQuoteAccess;
            sqlSettings.sqlWildCard = QlmServerUtilsResources.Res_MetaCharacterValueInSqlStatement;
        }
        else if (string.Compare(dbEngine, QlmServerUtilsResources.ConDb_Oracle, true) == 0)
        {
            sqlSettings.sqlDateQuote = QlmServerUtilsResources.sDateQuoteDefault;
            sqlSettings.sqlWildCard = QlmServerUtilsResources.Res_MetaCharacterValueInSqlStatement;
        }
        else // Default

        {
            sqlSettings.sqlDateQuote = QlmServerUtilsResources.sDateQuoteDefault;
            sqlSettings.sqlWildCard = QlmServerUtilsResources.Res_MetaCharacterValueInSqlStatement;
        }
    }

    #endregion
    #endregion

    #region Data Set

    /// <summary>
    /// IsDataSetValid checks if the DataSet has been filled with a data table that has 1+ rows.
    /// </summary>
    /// <param name="ds"></param>
    /// <returns></returns>
    private static bool IsDataSetValid(DataSet? ds)
    {
        // True only when the DataSet is non-null and its first table has at least one row; later
        // tables are ignored. Example: an empty first table and a second table with five rows
        // gives false.
        DataTable? dt;
        bool valid = false;

        if (ds != null)
        {
            if (ds.Tables.Count > 0)
            {
                dt = ds.Tables[0];
                if (dt != null)
                {
                    valid = dt.Rows.Count > 0;
                }
            }
        }

        return valid;
    }
    #endregion

    #region Validate table schema
    /// <summary>
    /// This method ensures that the QLM dataset is compatible with Qlm services 
    /// </summary>
    /// <param name="dataSet"></param>
    /// <param name="result"></param>
    /// <returns></returns>
    public static bool ValidateDataSet(DataSet dataSet, out string result)
    {
        // Loads a precompiled schema assembly by reflection and builds one of its types around
        // dataSet. It collects violated constraints and column findings into result as text lines.
        // success is true only if nothing was appended.
        object? instance = null;
        BindingFlags bindingFlags;
        MethodInfo? hasErrorsMethod;
        bool success = true;
        result = string.Empty;
        StringBuilder resultBuilder = new StringBuilder();

        try
        {
            // Search for the precompiled schema assembly
            string filePath = string.Empty;
            // The search walks every subdirectory under the resource root whose name matches the
            // pattern, and takes the first matching DLL found. The order of GetDirectories results
            // decides which file wins when several exist.
            string dir = QlmServerUtilsResources.Res_PrecompiledDbSearchRoot;
            if (Directory.Exists(dir))
            {
                string[] subDirs = Directory.GetDirectories(dir, QlmServerUtilsResources.Res_PrecompiledDbSubDir, SearchOption.AllDirectories);
                for (int i = 0; i < subDirs.Length; i++)
                {
                    string[] files = Directory.GetFiles(subDirs[i], QlmServerUtilsResources.Res_PrecompiledDbDll,
                        SearchOption.TopDirectoryOnly);
                    if (files != null)
                    {
                        if (files.Length > 0)
                        {
                            filePath = files[0];
                            break;
                        }
                    }
                }
            }

            // Falls back to a fixed path under the user's Documents folder.
            if (string.IsNullOrEmpty(filePath))
            {
                filePath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), QlmServerUtilsResources.Res_PrecompiledDbRelPath);
            }

            // A missing assembly is reported as a result line with success false; no exception is
            // thrown.
            if (File.Exists(filePath))
            {
                // Get a reference to the class that tells us if there is a schema mismatch
                Type? ssType = Assembly.LoadFrom(filePath).GetType(QlmServerUtilsResources.Res_DsTransformTypeName);

                // These flags find only non-public instance methods, so hasErrors and the
                // first-to-fix method must be declared that way in the loaded type.
                bindingFlags = BindingFlags.NonPublic | BindingFlags.Instance;

                // Get an instance of the class
                instance = ssType.GetConstructor(new Type[] { typeof(DataSet) })
                    .Invoke(new object[] { dataSet });

                // Get a descriptor for the "hasErrors" method
                hasErrorsMethod = ssType.GetMethod("hasErrors", bindingFlags);

                // The loop ends only when hasErrors returns false, so each call to the
                // first-to-fix method must change the instance's state toward that.
                while ((bool)hasErrorsMethod.Invoke(instance, null))
                {
                    // If GetType or a GetMethod lookup returns null, the next dereference throws,
                    // and the outer catch reports the datasets as structurally different.
                    Constraint constraint = (Constraint)ssType.GetMethod(QlmServerUtilsResources.Res_GetFirstToFixMethod, bindingFlags).
                        Invoke(instance, null);

                    Type constraintType = constraint.GetType();
                    BindingFlags constraintBindingFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
                    // Reads the IsConstraintViolated property through its getter, including a
                    // non-public one. Only violated constraints add a line naming the constraint
                    // and its table.
                    if ((bool)constraintType.GetMethod("get_IsConstraintViolated", constraintBindingFlags)
                        .Invoke(constraint, null))
                    {
                        resultBuilder.Append(QlmServerUtilsResources.Res_ValidationConstraintFailed + constraint.ConstraintName + QlmServerUtilsResources.Res_ValidationInTable +
                            constraint.Table?.ToString());
                        resultBuilder.AppendLine();
                        success = false;
                    }
                }

                // Each column of each table is then checked through reflection on its property
                // getters, and each finding appends a line naming the column and its table.
                foreach (DataTable table in dataSet.Tables)
                {
                    foreach (DataColumn column in table.Columns)
                    {
                        Type columnType = column.GetType();
                        BindingFlags columnBindingFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

                        if (column.AllowDBNull == false)
                        {
                            if ((bool)columnType.GetMethod("get_AllowDBNull", columnBindingFlags)
                                .Invoke(column, null))
                            {
                                resultBuilder.Append(
                                    QlmServerUtilsResources.Res_ValidationColumnNullable + column.ColumnName + QlmServerUtilsResources.Res_ValidationInTable + column.Table.TableName);
                                resultBuilder.AppendLine();
                                success = false;
                            }
                        }

                        if (column.MaxLength >= 0)
                        {
                            if ((bool)columnType.GetMethod("get_MaxLength", columnBindingFlags)
                                .Invoke(column, null))
                            {
                                resultBuilder.Append(
                                    QlmServerUtilsResources.Res_ValidationColumnLength + column.ColumnName + QlmServerUtilsResources.Res_ValidationInTable + column.Table.TableName);
                                resultBuilder.AppendLine();
                                success = false;
                            }
                        }
                    }
                }
            }
            else
            {
                // The path in the message is the last one tried, usually the Documents fallback.
                resultBuilder.AppendFormat(QlmServerUtilsResources.Res_ValidationErrorPrecompiledXmlSchemaNotFound_1Arg, filePath);
                resultBuilder.AppendLine();
                success = false;
            }
        }
        catch (Exception ex)
        {
            // Any reflection or cast failure lands here, appends the exception text and makes the
            // result false.
            resultBuilder.AppendFormat(QlmServerUtilsResources.Res_ValidationErrorDatasetsStructureDifferent_1Arg, ex.Message);
            resultBuilder.AppendLine();
            success = false;
        }
        finally
        {
            // Assigning in finally gives the out parameter the accumulated text on every path.
            // Example: two violated constraints produce two lines.
            result = resultBuilder.ToString();
        }

        // false if any line was appended above, true otherwise.
        return success;
    }
    #endregion

    #region License Properties
    /// <summary>
    /// GetEnabledFeatures determines the feature list that is associated with the license.
    /// </summary>
    /// <param name="dr"></param>
    /// <returns></returns>
    public static string GetEnabledFeatures(QlmContext qlmContext, DataRow dr)
    {
        // Uses the IsXmlArgument column names for product ID and version, and discards any error
        // message.
        string errorMessage = string.Empty;
        return GetEnabledFeatures(qlmContext, dr,
            IsXmlArgument.fProdID,
            IsXmlArgument.fMajorVer,
            IsXmlArgument.fMinorVer,
            ref errorMessage);
    }

    /// <summary>
    /// GetEnabledFeatures determines the feature list that is associated with the license.
    /// </summary>
    /// <param name="dr"></param>
    /// <returns></returns>
    public static string GetEnabledFeatures(QlmContext qlmContext, DataRow dr, ref string errorMessage)
    {
        // Same lookup, but reads the row through the LicCertStr feature column names and reports
        // errors to the caller.
        return GetEnabledFeatures(qlmContext, dr,
            LicCertStr.fFeatureProductID,
            LicCertStr.fFeatureProductMajorVersion,
            LicCertStr.fFeatureProductMinorVersion,
            ref errorMessage);
    }

    /// <summary>
    /// PopulateEnabledFeatures fills the enabled features column of each row of the table
    /// </summary>
    /// <param name="table"></param>
    /// <param name="enabledFeaturesColumn"></param>
    public static void PopulateEnabledFeatures(QlmContext qlmContext, DataTable table, string enabledFeaturesColumn, ref string errorMessage)
    {
        // Uses the IsXmlArgument column names for product ID and version.
        PopulateEnabledFeatures(qlmContext,
            table,
            enabledFeaturesColumn,
            IsXmlArgument.fProdID,
            IsXmlArgument.fMajorVer,
            IsXmlArgument.fMinorVer,
            ref errorMessage);
    }

    /// <summary>
    /// PopulateEnabledFeatures fills the enabled features column of each row of the table
    /// </summary>
    /// <param name="table"></param>
    /// <param name="enabledFeaturesColumn"></param>
    public static void PopulateEnabledFeatures(QlmContext qlmContext, DataTable? table,
        string? enabledFeaturesColumn, string productID_Field, string majorVersion_Field, string minorVersion_Field,
        ref string errorMessage)
    {
        // A null or empty table returns at once, without loading products or touching
        // errorMessage.
        if (table == null || table.Rows.Count == 0)
        {
            return;
        }

        try
        {
            Dictionary<(int id, int major, int minor), QlmProduct> products;

            // Double-checked loading: the count is checked without the lock so the common case
            // avoids locking, then rechecked under the lock so only one thread loads.
            // LoadProductsFromDB takes the same lock again, which works because C# locks are
            // reentrant on the same thread.
            if (QlmApp.productMgr.Products.Count == 0)
            {
                lock (QlmApp.productMgr.ProductsLock)
                {
                    if (QlmApp.productMgr.Products.Count == 0)
                    {
                        // This overwrites errorMessage through its out parameter, discarding
                        // anything the caller passed in.
                        LoadProductsFromDB(qlmContext, QlmApp.productMgr, out errorMessage);
                    }
                }
            }

            // In high concurrency environments enumerating the products dictionary can throw an InvalidOperationException.
            // Taking a snapshot under the lock guarantees that all operations on the products dictionary execute in the order they were called.
            products = new Dictionary<(int id, int major, int minor), QlmProduct>();
            // When several products share the same ID and version, the first one enumerated is
            // kept.
            lock (QlmApp.productMgr.ProductsLock)
            {
                foreach (QlmProduct p in QlmApp.productMgr.Products.Values)
                {
                    var key = (p.ID, p.MajorVersion, p.MinorVersion);
                    if (products.ContainsKey(key) == false)
                    {
                        products[key] = p;
                    }
                }
            }

            // Every row gets a value written to the features column, either the converted names or
            // an empty string.
            foreach (DataRow dr in table.Rows)
            {
                string features = string.Empty;
                try
                {
                    // Missing values come back as -1, or empty for features. Column names other
                    // than the features column are chosen by the caller.
                    GetPurchasedProduct(dr, productID_Field, majorVersion_Field, minorVersion_Field, out int productID, out int majorVersion, out int minorVersion, out string purchasedFeatures);

                    // Load the product if all values are valid
                    if (!string.IsNullOrEmpty(purchasedFeatures) && productID != -1)
                    {
                        // A row needs purchased features, a product ID and both version numbers
                        // before any lookup; otherwise its column is set to "".
                        if (majorVersion != -1 && minorVersion != -1)
                        {
                            var key = (productID, majorVersion, minorVersion);

                            // Rows whose product is not in the snapshot keep an empty feature
                            // list.
                            if (products.TryGetValue(key, out QlmProduct? product))
                            {
                                // Eventually add features
                                features = product.ConvertToFeatureNames(purchasedFeatures, IsXmlArgument.LICENSEXML_DELIMITER);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Per-row errors are appended with no separator, and the row still receives an
                    // empty string.
                    errorMessage += ex.Message;
                }

                // A column name that is not in the table makes the indexer throw. The outer catch
                // then stops processing of the remaining rows.
                dr[enabledFeaturesColumn] = features;
            }
        }
        catch (Exception ex)
        {
            errorMessage += ex.Message;
            // Outer failures are also written to the application event log, in addition to being
            // appended to errorMessage.
            IsApp.m_evtLog.WriteException(ex, 20, QlmServerUtilsResources.Res_PopulateEnabledFeatures);
        }
    }

    /// <summary>
    /// GetPurchasedProduct reads the product ID, version and features from the row
    /// </summary>
    private static void GetPurchasedProduct(
        DataRow dr,
        string productID_Field, string majorVersion_Field, string minorVersion_Field,
        out int productID, out int majorVersion, out int minorVersion, out string features)
    {
        // Defaults returned for any field that is null or not reached because an earlier read
        // threw.
        productID = -1;
        majorVersion = -1;
        minorVersion = -1;
        features = string.Empty;

        try
        {
            // Fields are read in order, so an exception leaves every later output at its default.
            if (dr.IsNull(productID_Field) == false)
            {
                // A direct cast, so the column must hold an Int32. A long or a string throws, and
                // all four outputs keep their defaults.
                productID = (int)dr[productID_Field];
            }

            if (dr.IsNull(majorVersion_Field) == false)
            {
                // Version columns go through Convert, so Int16, Int64 or numeric strings are all
                // accepted.
                majorVersion = Convert.ToInt32(dr[majorVersion_Field]);
            }

            if (dr.IsNull(minorVersion_Field) == false)
            {
                minorVersion = Convert.ToInt32(dr[minorVersion_Field]);
            }

            // The features column name is fixed to IsXmlArgument.fFeatures whichever field names
            // the caller passed.
            if (!dr.IsNull(IsXmlArgument.fFeatures))
            {
                features = dr[IsXmlArgument.fFeatures].ToString();
            }
        }
        catch { }
    }
    #endregion

    #region Online Activations
    /// <summary>
    /// This method returns the effective MaxReleaseCount and and MaxReleasePeriodInDays applied to a specific activation key.
    /// It can work with several scenarios:
    /// - Use the default license attribbutes of the service. If the value is -2 the service will be used
    /// - The value of MaxReleaseCount can represent the number of activations per user, or the total number of activations.
    /// - In the first scenario, the base number of activation will be multiplied by the number of licenses issued to that user.
    /// If the value of attributes is -1, the activations are unlimited.
    /// </summary>
    public static void GetMaxActivationsData(QlmServerPropertyMgr spMgr, CalneLio.LicenseInfoDs.qryLicenseInfoRow drow,
        out int maxReleaseCount, out int maxReleasePeriodInDays)
    {
        // A null column is read as -2, which the overload below treats as "use the server option".
        int licenseMaxReleaseCount = -2;
        if (drow.IsMaxReleaseCountNull() == false)
        {
            licenseMaxReleaseCount = drow.MaxReleaseCount;
        }

        int licenseMaxReleasePeriodInDays = -2;
        if (drow.IsMaxReleasePeriodInDaysNull() == false)
        {
            licenseMaxReleasePeriodInDays = drow.MaxReleasePeriodInDays;
        }

        // NumLicenses is read without a null check, so a null value throws from the typed row here
        // rather than being caught below.
        int numLicenses = drow.NumLicenses;
        GetMaxActivationsData(spMgr,
            licenseMaxReleaseCount, licenseMaxReleasePeriodInDays, numLicenses, out maxReleaseCount,
            out maxReleasePeriodInDays);
    }

    /// <summary>
    /// Works out effective limits: -2 takes the server option, and -1 means unlimited. Server
    /// properties are read with -1 and false as defaults when they are not set.
    /// </summary>
    public static void GetMaxActivationsData(QlmServerPropertyMgr spMgr,
        int licenseMaxReleaseCount, int licenseMaxReleasePeriodInDays, int numLicenses,
        out int maxReleaseCount, out int maxReleasePeriodInDays)
    {
        // These defaults remain if a property read throws, because the catch is empty.
        maxReleaseCount = -1;
        maxReleasePeriodInDays = -1;

        try
        {
            // Server count path: when the per-user option is off, the count is multiplied by
            // numLicenses. Example: server count 3 with 4 licenses gives 12 with the option off
            // and 3 with it on; a server count of -1 stays -1.
            if (licenseMaxReleaseCount == -2)
            {
                maxReleaseCount = spMgr.GetServerProperty(string.Empty, QlmSettings.spOptions, QlmSettings.spMaxReleaseCount, -1);

                // The -1 check keeps an unlimited server count from being multiplied into another
                // negative number.
                if (spMgr.GetServerProperty(string.Empty, QlmSettings.spOptions, QlmSettings.spMaxRelCntForEachUser, false) == false)
                {
                    if (maxReleaseCount != -1)
                    {
                        maxReleaseCount = numLicenses * maxReleaseCount;
                    }
                }
            }
            else
            {
                // A license value of -1 stays unlimited whatever numLicenses is.
                if (licenseMaxReleaseCount == -1)
                {
                    maxReleaseCount = -1;
                }
                else
                {
                    // With the per-user option on, the license's own count is used as is.
                    // Otherwise it is multiplied: 5 with 2 licenses gives 10.
                    if (spMgr.GetServerProperty(string.Empty, QlmSettings.spOptions, QlmSettings.spMaxRelCntForEachUser, false))
                    {
                        maxReleaseCount = licenseMaxReleaseCount;
                    }
                    else
                    {
                        maxReleaseCount = numLicenses * licenseMaxReleaseCount;
                    }
                }

                // The period is copied only on this branch. When the license count is -2 and the
                // period is not -2, maxReleasePeriodInDays stays -1.
                maxReleasePeriodInDays = licenseMaxReleasePeriodInDays;
            }
            // This check is independent of the count branches, so a -2 period always takes the
            // server option.
            if (licenseMaxReleasePeriodInDays == -2)
            {
                maxReleasePeriodInDays = spMgr.GetServerProperty(string.Empty, QlmSettings.spOptions, QlmSettings.spMaxReleasePeriodInDays, -1);
            }
        }
        catch { }
    }
    #endregion

    #region Datasets
    /// <summary>
    /// Sets every DateTime column in every table to DataSetDateTime.Unspecified. Null inputs are
    /// ignored.
    /// </summary>
    public static void RemoveTimezoneForDataSet(DataSet ds)
    {
        if (ds != null)
        {
            if (ds.Tables != null)
            {
                if (ds.Tables.Count > 0)
                {
                    foreach (DataTable dt in ds.Tables)
                    {
                        RemoveTimezoneForDataTable(dt);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Columns of other types are left as they are.
    /// </summary>
    public static void RemoveTimezoneForDataTable(DataTable? dt)
    {
        try
        {
            if (dt != null && dt.Columns != null && dt.Columns.Count > 0)
            {
                foreach (DataColumn dc in dt.Columns)
                {
                    // With Unspecified, values are written to XML without a time zone offset. Any
                    // exception is swallowed, which leaves the remaining columns of that table
                    // unchanged.
                    if (dc.DataType == typeof(DateTime))
                    {
                        dc.DateTimeMode = DataSetDateTime.Unspecified;
                    }
                }
            }
        }
        catch { }
    }

    /// <summary>
    /// An empty pattern returns false without changing anything. Otherwise the result is true if
    /// any table had a cell changed.
    /// </summary>
    public static bool RemoveInvalidCharacters(DataSet ds, string patternToRemove, ref string errorMessage)
    {
        bool corrected = false;

        try
        {
            // An empty or null pattern means nothing to remove, so the method returns before
            // touching the data.
            if (string.IsNullOrEmpty(patternToRemove))
            {
                return false;
            }

            if (ds != null)
            {
                if (ds.Tables != null)
                {
                    if (ds.Tables.Count > 0)
                    {
                        foreach (DataTable dt in ds.Tables)
                        {
                            // |= keeps the flag true once any table reports a change, while every
                            // table is still processed.
                            corrected |= RemoveInvalidCharacters(dt, patternToRemove, ref errorMessage);
                        }
                    }
                }
            }
        }
        catch { }
        return corrected;
    }

    /// <summary>
    /// Replaces every non-null string cell with the output of IsXmlArgument.CleanInvalidXmlChars.
    /// The original text of each changed cell is appended to errorMessage.
    /// </summary>
    public static bool RemoveInvalidCharacters(DataTable? dt, string patternToRemove, ref string errorMessage)
    {
        bool thisOneCorrected;
        bool corrected = false;

        if (string.IsNullOrEmpty(patternToRemove))
        {
            return false;
        }

        try
        {
            if (dt != null && dt.Columns != null && dt.Columns.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    foreach (DataColumn dc in dt.Columns)
                    {
                        // Only string-typed columns are examined; DBNull cells fail the as-cast
                        // and are skipped.
                        if (dc.DataType == typeof(string))
                        {
                            string str = dr[dc] as string;
                            if (str != null)
                            {
                                // Each string cell is reassigned with the cleaned value, whether
                                // or not that value differs from the original.
                                dr[dc] = IsXmlArgument.CleanInvalidXmlChars(str,
                                    patternToRemove, out thisOneCorrected);
                                if (thisOneCorrected)
                                {
                                    // The message carries the original, uncleaned text of the
                                    // cell.
                                    errorMessage += string.Format(QlmServerUtilsResources.Res_DatabaseRecordRemovedEscape_1Arg, str);
                                }
                                corrected |= thisOneCorrected;
                            }
                        }
                    }
                }
            }
        }
        catch { }
        return corrected;
    }

    private static string RemoveInvalidCharacters(string input, string patternToRemove)
    {
        // Removes pattern matches and then escapes XML special characters. Example: input "a<bx"
        // with pattern "x" becomes "a&lt;b".
        return System.Security.SecurityElement.Escape(System.Text.RegularExpressions.Regex.Replace(input, patternToRemove, string.Empty));
    }

    /// <summary>
    /// Reads the license row by activation key and derives limits through GetMaxActivationsData.
    /// Returns -1 when no license row exists.
    /// </summary>
    public static int GetRemainingDeactivations(QlmContext qlmContext, QlmServerPropertyMgr spMgr, string activationKey, string computerID)
    {
        int maxReleaseCount, maxReleasePeriodInDays, numLicenses;

        CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter adapter = new CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter();
        adapter.Connection.ConnectionString = qlmContext.ConnectionString;
        // Only the first row is used when the query returns several.
        CalneLio.LicenseInfoDs.qryLicenseInfoDataTable? dt = adapter.GetLicenseInfo(activationKey);
        if (dt != null && dt.Rows.Count > 0)
        {
            CalneLio.LicenseInfoDs.qryLicenseInfoRow drow = (CalneLio.LicenseInfoDs.qryLicenseInfoRow)dt.Rows[0];
            GetMaxActivationsData(spMgr, drow, out maxReleaseCount, out maxReleasePeriodInDays);
            numLicenses = drow.NumLicenses;

            return GetRemainingDeactivations(qlmContext, spMgr, activationKey, computerID,
                maxReleaseCount, maxReleasePeriodInDays, numLicenses);
        }

        // -1 here means no license was found, not unlimited.
        return -1;
    }

    /// <summary>
    /// Server defaults are read with literal option names, and a license value of -2 keeps the
    /// server default. Unlike GetMaxActivationsData, the count is not multiplied by NumLicenses
    /// here.
    /// </summary>
    public static int GetRemainingDeactivations(QlmContext qlmContext, ILicenseInfo li, QlmServerPropertyMgr spMgr)
    {
        string activationKey = li.ActivationKey;
        string computerID = li.ComputerID;

        // -1 is the fallback when the server property is absent.
        int maxReleaseCount = spMgr.GetServerProperty(string.Empty, "options", "maxReleaseCount", -1);
        int maxReleasePeriodInDays = spMgr.GetServerProperty(string.Empty, "options", "maxReleasePeriodInDays", -1);
        // Any license value other than -2, including -1 for unlimited, replaces the server
        // default.
        if (li.MaxReleaseCount != -2)
        {
            maxReleaseCount = li.MaxReleaseCount;
        }

        if (li.MaxReleasePeriodInDays != -2)
        {
            maxReleasePeriodInDays = li.MaxReleasePeriodInDays;
        }

        return GetRemainingDeactivations(qlmContext, spMgr, activationKey, computerID,
            maxReleaseCount, maxReleasePeriodInDays, li.NumLicenses);
    }

    /// <summary>
    /// Reads the per-user option, then delegates to CanReleaseLicense and returns its remaining
    /// count. The effective activation key it reports is discarded.
    /// </summary>
    public static int GetRemainingDeactivations(QlmContext qlmContext, QlmServerPropertyMgr spMgr, string activationKey, string computerID,
        int maxReleaseCount, int maxReleasePeriodInDays, int numLicenses)
    {
        // The per-user flag defaults to false when the server property is absent.
        bool maxRelCountPerUser = spMgr.GetServerProperty(string.Empty,
            QlmSettings.spOptions, QlmSettings.spMaxRelCntForEachUser, false);

        int remaining;
        string effectiveActKey;

        // The remaining count comes from CanReleaseLicense, so its result defines what the caller
        // receives.
        CanReleaseLicense(qlmContext, activationKey, computerID, maxReleaseCount,
            maxReleasePeriodInDays, maxRelCountPerUser, out remaining, out effectiveActKey);

        return remaining;
    }

    // Returns the unique rows of both tables whose key appears in both tables
    public static DataTable MergeIntersecting(DataTable table1, DataTable table2, string keyColumn)
    {
        // Keys are compared by ToString, so DBNull keys all become "" and match each other.
        // Example: table1 keys A, B, B and table2 keys B, C intersect in {B}, and the output holds
        // a single row, the first B from table1.
        HashSet<string> aSet1 = new HashSet<string>();
        foreach (DataRow row in table1.Rows)
        {
            aSet1.Add(row[keyColumn].ToString());
        }

        HashSet<string> aSet2 = new HashSet<string>();
        foreach (DataRow row in table2.Rows)
        {
            aSet2.Add(row[keyColumn].ToString());
        }

        // Only keys present in both tables survive; keys found in just one table are dropped.
        HashSet<string> intersection = new HashSet<string>();
        foreach (string str in aSet1)
        {
            if (aSet2.Contains(str))
            {
                intersection.Add(str);
            }
        }

        // Clone copies table1's schema without its rows, so the result always has table1's
        // columns.
        DataTable unionOfTables = table1.Clone();

        // Tracks keys already imported, so at most one row per key is output, and table1's row is
        // preferred.
        HashSet<string> uniqueValues = new HashSet<string>();
        foreach (DataRow row in table1.Rows)
        {
            string val = row[keyColumn].ToString();

            if (intersection.Contains(val))
            {
                if (uniqueValues.Contains(val) == false)
                {
                    unionOfTables.ImportRow(row);
                    uniqueValues.Add(val);
                }
            }
        }

        // A table2 row is added only for a shared key that no table1 row has already supplied.
        foreach (DataRow row in table2.Rows)
        {
            string val = row[keyColumn].ToString();

            if (intersection.Contains(val))
            {
                if (uniqueValues.Contains(val) == false)
                {
                    unionOfTables.ImportRow(row);
                    uniqueValues.Add(val);
                }
            }
        }

        return unionOfTables;
    }

    // Returns the rows of both tables, keeping the first row found for each key
    public static DataTable MergeUnique(DataTable table1, DataTable table2, string keyColumn)
    {
        // The output uses table1's schema. Example: table1 keys A, B and table2 keys B, C give
        // rows A, B (from table1) and C.
        DataTable output = table1.Clone();

        // The first row seen for a key wins, so table1's rows take precedence over table2's.
        Dictionary<string, DataRow> dict = new Dictionary<string, DataRow>();
        foreach (DataRow row in table1.Rows)
        {
            string key = row[keyColumn].ToString();
            if (dict.ContainsKey(key) == false)
            {
                dict.Add(key, row);
            }
        }

        // table2 rows are added only for keys not already taken from table1.
        foreach (DataRow row in table2.Rows)
        {
            string key = row[keyColumn].ToString();
            if (dict.ContainsKey(key) == false)
            {
                dict.Add(key, row);
            }
        }

        // Rows are imported in the dictionary's enumeration order.
        foreach (DataRow row in dict.Values)
        {
            output.ImportRow(row);
        }

        return output;
    }

    /// <summary>
    /// Serialises the table, rows and inline schema together, so the XML can be read back with
    /// column types.
    /// </summary>
    public static string ConvertToXml(DataTable table)
    {
        using (StringWriter sw = new StringWriter())
        {
            // DataTable.WriteXml throws if the table has no TableName.
            table.WriteXml(sw, XmlWriteMode.WriteSchema);
            return sw.ToString();
        }
    }

    #endregion
}
