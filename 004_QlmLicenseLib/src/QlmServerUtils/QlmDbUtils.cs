/*
 * These are static data-access helpers for a license server. They read and write illegal-computer,
 * customer, product and license-history records through typed table adapters pointed at
 * QlmContext.ConnectionString, or through SQL text run on a caller-supplied DbConnection. They
 * also fill a QlmProductMgr with product definitions built from product rows. The database methods
 * report through LogEvent, which writes a row to the event-log table only when the shared
 * loggingLevel bitmask covers the event type. Release limits pass from license rows and server
 * properties through GetMaxActivationsData into CanReleaseLicense, which counts recent releases in
 * the history table. The remaining helpers validate, clean, merge and export DataSets and
 * DataTables.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Text;
using System.IO;
using System.Reflection;
using ZallaTra;
using IsUtils;
using QlmLicenseLib;
using CalneLio;
using CalneLio.IllegalComputersDsTableAdapters;
using CalneLio.CustomersDsTableAdapters;
using CalneLio.ProductsDsTableAdapters;
using QlmServerHelper;

namespace QlmServerUtils
{
    #region class QlmDbUtils

    /// <summary>
    /// Every member is static except GetLicenseInfo and BuildWhereClause, which need an instance;
    /// the class holds no instance state, so any instance works for those two.
    /// </summary>
    public class QlmDbUtils
    {
        /// <summary>
        /// Passed as the event source to most LogEvent calls in this class; ExecuteStoredProcedure
        /// and FindUserByEmail pass QlmLicenseLib.Strings.qsucDbUtils instead.
        /// </summary>
        const string ur = "QlmDbUtils";

        #region Constants
        /// <summary>
        /// Returned by FindUserByEmail when no customer row matches or the lookup throws;
        /// BuildWhereClause can therefore turn an unknown e-mail into the value "-2".
        /// </summary>
        public const int CUSTOMER_NOT_FOUND = -2;
        /// <summary>
        /// Returned by FindUserIDByEmail when no row is read or the query fails; this differs from
        /// the -2 that FindUserByEmail uses for the same case.
        /// </summary>
        public const int CUSTOMER_NONE = -1;
        #endregion // Constants

        /// <summary>
        /// Shared, mutable bitmask passed as currentLoggingLevel by every LogEvent call here;
        /// changing it affects all threads and every method at once, and LogEvent writes an event
        /// only when all bits of its type value are set here.
        /// </summary>
        public static int loggingLevel = 3;

        #region class SqlSettings

        /// <summary>
        /// Per-engine SQL text conventions; in this class only InitializeSqlSettings writes to it,
        /// and it sets only dbEngine, sqlDateQuote and sqlWildCard, so the other fields keep their
        /// empty defaults.
        /// </summary>
        public class SqlSettings
        {
            public string sqlDateQuote = string.Empty;
            public string sqlDateFieldFormat = string.Empty;
            public string dbEngine = string.Empty;
            public string sqlDateTimeFormat = string.Empty;
            public string sqlDateValueFormat = string.Empty;
            public string sqlWildCard = string.Empty;
        }
        #endregion // class SqlSettings

        #region Public Methods

        /// <summary>
        /// Records a computer in the illegal-computers table and returns true when the adapter
        /// reports at least one inserted row; on any exception it logs event 15 and returns false
        /// instead of throwing.
        /// </summary>
        public static bool InsertIllegalComputer(QlmContext qlmContext, int userID, string activationKey, string computerKey, string computerID, string computerName, DateTime lastAccessedDate, string qlmVersion, string ipAddress, string reason, EComputerType computerType, string clientVersion)
        {
            bool bRet = false;
            try
            {
                IllegalComputersTableAdapter computersTableAdapter = new IllegalComputersTableAdapter();
                computersTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                // The stored access date is always DateTime.UtcNow; the lastAccessedDate argument
                // only appears in the error message built in the catch block.
                bRet = (computersTableAdapter.InsertComputer(userID, activationKey, computerKey, computerID, computerName, DateTime.UtcNow, qlmVersion, ipAddress, reason, (int)computerType, clientVersion) > 0);
            }
            catch (Exception ex)
            {
                // The message takes the key, computer, date, version, address and reason values so
                // a failed insert can be traced without re-running it.
                string msg = string.Format(QlmServerUtilsResources.Res_ErrorInsertingIllegalComputer, activationKey,
                    computerKey, computerName, lastAccessedDate, qlmVersion, ipAddress, reason, ex.Message);
                QlmDbUtils.LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 15, QlmEventType.Error, QlmLicenseLib.EventCategory.Illegal, string.Empty, msg);
            }
            return bRet;
        }

        /// <summary>
        /// Deletes one illegal-computer entry by id and returns the adapter's result; -1 means the
        /// call threw, and the failure was logged as event 15.
        /// </summary>
        public static int DeletetIllegalComputer(QlmContext qlmContext, long id)
        {
            int retVal = -1; // not deleted
            try
            {
                IllegalComputersTableAdapter computersTableAdapter = new IllegalComputersTableAdapter();
                computersTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                retVal = computersTableAdapter.DeleteComputer(id);
            }
            catch (Exception ex)
            {
                string msg = string.Format(QlmServerUtilsResources.Res_ErrorDeletingEntryFor, id, ex.Message);
                QlmDbUtils.LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 15, QlmEventType.Error, EventCategory.Illegal, string.Empty, msg);
            }
            return retVal;
        }

        /// <summary>
        /// Finds the customer that owns the given activation key or computer key and writes that
        /// customer ID onto the illegal-computer entries with this computerKey. It returns the
        /// UpdateUserID result, or -1 when the lookup fails or anything throws, and every exception
        /// is swallowed.
        /// </summary>
        public static int ResolveIllegalComputer(QlmContext qlmContext, DbConnection qlmConn, string activationKey, string computerKey)
        {
            int retVal = -1;
            try
            {
                DataSet ds = null;
                int userID = -1;
                // GetRegisteredComputers can return true with userID still -1 when no license row
                // holds a customer ID, so the update below may store -1.
                if (GetRegisteredComputers(qlmContext, qlmConn, ref activationKey, computerKey, ref ds, ref userID))
                {
                    IllegalComputersTableAdapter computersTableAdapter = new IllegalComputersTableAdapter();
                    computersTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                    retVal = computersTableAdapter.UpdateUserID(userID, computerKey);
                }
            }
            catch (Exception)
            {
            }
            return retVal;
        }

        /// <summary>
        /// Looks up registration rows by activation key, or by computer key when no activation key
        /// is given. It returns ds (the last query result) and userID (the CustomerID of the first
        /// license-key row found). When it searches by computer key and finds rows, it fills
        /// activationKey from the first row and searches again, so the caller's activationKey
        /// variable is updated through ref.
        /// </summary>
        public static bool GetRegisteredComputers(QlmContext qlmContext, DbConnection qlmConn, ref string activationKey, string computerKey, ref DataSet ds, ref int userID)
        {
            bool bRet = false;
            try
            {
                string filter = string.Empty;
                // With neither key supplied there is nothing to filter on; the method returns
                // false and leaves ds and userID untouched.
                if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
                {
                    return false;
                }
                else
                {
                    // The activation key wins when both keys are given, so the filter never
                    // combines them; the computer key is used only when the activation key is null
                    // or empty.
                    if (!string.IsNullOrEmpty(activationKey))
                    {
                        if (filter.Length > 0)
                            filter += QlmLicenseLib.Strings.Space;
                        // Single quotes are doubled to keep the value inside the SQL string
                        // literal; for example, a key of ab'c becomes ActivationKey = 'ab''c'.
                        filter += string.Format("ActivationKey = '{0}'", activationKey.Replace("'", "''"));
                    }
                    else if (!string.IsNullOrEmpty(computerKey))
                    {
                        if (filter.Length > 0)
                            filter += QlmLicenseLib.Strings.Space;
                        filter += string.Format("ComputerKey = '{0}'", computerKey.Replace("'", "''"));
                    }
                    // Strings.qsWhere is prefixed so the result can be passed straight to
                    // GetDataSet as the text after the table name.
                    filter = QlmLicenseLib.Strings.qsWhere + filter;
                }

                // The history table is tried first. When it has no rows, the search falls back to
                // the license-keys table and then to the license-keys-with-computer table, and
                // each fallback replaces ds.
                string table = QlmLicenseLib.Strings.qsLicenseKeysHistory;
                ds = GetDataSet(qlmContext, qlmConn, table, filter);
                if (DataSetHasRecords(ds) == false)
                {
                    table = QlmLicenseLib.Strings.qsLicenseKeys;
                    ds = GetDataSet(qlmContext, qlmConn, table, filter);
                    if (DataSetHasRecords(ds))
                    {
                        try
                        {
                            // The cast needs a boxed int; a DBNull or other type throws, which is
                            // ignored and leaves userID at its incoming value.
                            userID = (int)ds.Tables[0].Rows[0][QlmLicenseLib.Strings.fnCustomerID];
                        }
                        catch
                        { }
                    }
                    else
                    {
                        table = QlmLicenseLib.Strings.qsLicenseKeysWithComputer;
                        ds = GetDataSet(qlmContext, qlmConn, table, filter);
                        if (DataSetHasRecords(ds))
                        {
                            try
                            {
                                userID = (int)ds.Tables[0].Rows[0][QlmLicenseLib.Strings.fnCustomerID];
                            }
                            catch
                            { }
                        }
                    }
                }
                else
                {
                    // When history rows exist, ds keeps the history rows, but the customer ID is
                    // still read from the license-keys table using the same filter, because the
                    // history query is not used for it here.
                    DataSet lkDS = GetDataSet(qlmContext, qlmConn, QlmLicenseLib.Strings.qsLicenseKeys, filter);
                    if (DataSetHasRecords(lkDS))
                    {
                        try
                        {
                            userID = (int)lkDS.Tables[0].Rows[0][QlmLicenseLib.Strings.fnCustomerID];
                        }
                        catch
                        { }
                    }
                }

                // This branch runs only when the search used the computer key. The recursive call
                // has a non-empty activation key, so it cannot reach this branch again and the
                // recursion is at most one level deep.
                if (string.IsNullOrEmpty(activationKey))
                {
                    if (DataSetHasRecords(ds))
                    {
                        try
                        {
                            activationKey = ds.Tables[0].Rows[0][QlmLicenseLib.Strings.fnActivationKey].ToString();
                            if (string.IsNullOrEmpty(activationKey) == false)
                            {
                                // The recursive call overwrites ds and userID with the results of
                                // the activation-key search; its return value is ignored.
                                GetRegisteredComputers(qlmContext, qlmConn, ref activationKey, computerKey, ref ds, ref userID);
                            }
                        }
                        catch
                        { }
                    }
                }

                // True means the search ran without an exception, not that rows were found;
                // callers must check ds themselves.
                bRet = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return bRet;
        }

        /// <summary>
        /// Uses the full overload with maxRecords -1 (no TOP clause) and no DISTINCT column.
        /// </summary>
        public static DataSet GetDataSet(QlmContext qlmContext, DbConnection qlmConn, string table, string filter)
        {
            return GetDataSet(qlmContext, qlmConn, table, filter, -1, string.Empty, string.Empty);
        }

        /// <summary>
        /// Builds a SELECT for one table, logs it as event 20, fills a new DataSet and returns it.
        /// filter, distinctFieldValue and table are inserted into the SQL text unchanged, so
        /// callers must escape values inside them. Any error is logged and rethrown, so callers do
        /// not receive a null result.
        /// </summary>
        public static DataSet GetDataSet(QlmContext qlmContext, DbConnection qlmConn, string table, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField)
        {
            string commandText;
            DbDataAdapter da;

            DataSet ds = null;
            try
            {
                StringBuilder sb = new StringBuilder();
                DbCommand commandObject = ZallaTraFactory.CreateCommand(qlmConn);
                commandText = filter;

                // DISTINCT is used only when both distinctFieldValue and uniqueIDField are set.
                // The query then returns only the uniqueIDField column, and distinctFieldValue is
                // appended after the filter as extra SQL text.
                if (string.IsNullOrEmpty(distinctFieldValue) == false && string.IsNullOrEmpty(uniqueIDField) == false)
                {
                    if (string.IsNullOrEmpty(commandText) == false)
                    {
                        if (maxRecords == -1)
                        {
                            // Example: table LicenseKeys, uniqueIDField ID, filter WHERE A=1,
                            // distinctFieldValue ORDER BY ID and maxRecords 5 give SELECT DISTINCT
                            // TOP 5 [LicenseKeys].[ID] FROM [LicenseKeys] WHERE A=1 ORDER BY ID.
                            sb.AppendFormat("SELECT DISTINCT [{0}].[{1}] FROM [{0}] {2} {3}", table, uniqueIDField, commandText, distinctFieldValue);
                        }
                        else
                        {
                            sb.AppendFormat("SELECT DISTINCT TOP {4} [{0}].[{1}] FROM [{0}] {2} {3}", table, uniqueIDField, commandText, distinctFieldValue, maxRecords);
                        }
                    }
                    else
                    {
                        if (maxRecords == -1)
                        {
                            sb.AppendFormat("SELECT DISTINCT [{0}].[{1}] FROM [{0}] {2}", table, uniqueIDField, distinctFieldValue);
                        }
                        else
                        {
                            sb.AppendFormat("SELECT DISTINCT TOP {3} [{0}].[{1}] FROM [{0}] {2}", table, uniqueIDField, distinctFieldValue, maxRecords);
                        }
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(commandText) == false)
                    {
                        if (maxRecords == -1)
                        {
                            sb.AppendFormat("SELECT * FROM [{0}] {1}", table, commandText);
                        }
                        else
                        {
                            // Only -1 means no limit; any other maxRecords value, including 0,
                            // produces a TOP clause, except in the case checked next.
                            string filterToLower = commandText.ToLower();
                            // The TOP clause is left out when the lowercase filter contains both "
                            // where " and " group by " with the surrounding spaces; a filter that
                            // begins with "where" and has no leading space does not match.
                            if (filterToLower.Contains(" where ") && filterToLower.Contains(" group by "))
                            {
                                sb.AppendFormat("SELECT * FROM [{0}] {1}", table, commandText);
                            }
                            else
                            {
                                // Example: maxRecords 10, table Customers and filter WHERE Email =
                                // 'x' give SELECT TOP 10 * FROM [Customers] WHERE Email = 'x'.
                                sb.AppendFormat("SELECT TOP {0} * FROM [{1}] {2}", maxRecords, table, commandText);
                            }
                        }
                    }
                    else
                    {
                        if (maxRecords == -1)
                        {
                            sb.AppendFormat("select * from [{0}]", table);
                        }
                        else
                        {
                            sb.AppendFormat("select TOP {0} * from [{1}]", maxRecords, table);
                        }
                    }
                }

                commandText = sb.ToString();
                // The SQL is logged as a Verbose event before it runs, so the text appears in the
                // log even when execution fails.
                LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 20, QlmEventType.Verbose, EventCategory.SQL, 
                    string.Empty, commandText);
                commandObject.CommandText = commandText;
                // The factory creates the adapter without a command, so SelectCommand must be set
                // before Fill.
                da = ZallaTraFactory.CreateDataAdapter();
                da.SelectCommand = commandObject;
                ds = new DataSet();
                try
                {
                    // Fill the new data adapter                    
                    da.Fill(ds);
                    // Only the first table's row count is logged (event 70); when Fill produced no
                    // table, event 75 is logged and an empty DataSet is returned.
                    if (ds.Tables.Count > 0)
                    {
                        int rcctr = ds.Tables[0].Rows.Count;
                        string msg = string.Format(QlmServerUtilsResources.Res_ResultsOf, rcctr, commandObject.CommandText);
                        LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 70, QlmEventType.Information, EventCategory.SQL,
                            string.Empty, msg);
                    }
                    else
                    {
                        string msg = string.Format(QlmServerUtilsResources.Res_NoTablesInSelectionOf);
                        LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 75, QlmEventType.Information, EventCategory.SQL,
                            string.Empty, msg);
                    }
                }
                catch (Exception mEx)
                {
                    // The inner handler logs the failed SQL text (event 25) and rethrows. The
                    // outer handler then logs the same exception message again (event 30), so one
                    // failure produces two log entries.
                    string msg = string.Format(QlmServerUtilsResources.Res_ErrorExecutingQuery, commandText, mEx.Message);
                    QlmDbUtils.LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 25, QlmEventType.Error, QlmLicenseLib.EventCategory.SQL, string.Empty, msg);
                    throw mEx;
                }
            }
            catch (Exception ex)
            {
                QlmDbUtils.LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 30, QlmEventType.Error, QlmLicenseLib.EventCategory.SQL, string.Empty, ex.Message);
                throw ex;
            }
            return ds;
        }

        /// <summary>
        /// Runs a stored procedure with parameters built from QlmField entries and returns the
        /// filled DataSet. Conversion errors and database errors are logged with the error category
        /// and rethrown. A null args list runs the procedure without parameters.
        /// </summary>
        public static DataSet ExecuteStoredProcedure(QlmContext qlmContext, DbConnection qlmConn, string storedProcedureName, List<QlmField> args)
        {
            DbDataAdapter da;

            DataSet ds = null;
            try
            {
                DbCommand commandObject = ZallaTraFactory.CreateCommand(qlmConn);
                DbParameter parm;

                commandObject.CommandText = storedProcedureName;
                commandObject.CommandType = CommandType.StoredProcedure;

                if (args != null)
                {
                    foreach (QlmField qlmField in args)
                    {
                        parm = commandObject.CreateParameter();
                        string parameterName = qlmField.Name;
                        string valueType = qlmField.DbType;
                        if (string.IsNullOrEmpty(parameterName) == false)
                        {
                            // The parameter name is prefixed with Strings.qsAtSym unless it
                            // already starts with it; an empty or null name is passed on as it is.
                            if (parameterName.StartsWith(QlmLicenseLib.Strings.qsAtSym) == false)
                            {
                                parameterName = QlmLicenseLib.Strings.qsAtSym + parameterName;
                            }
                        }
                        parm.ParameterName = parameterName;

                        #region Get serialized field type if not null
                        // QlmField.DbType is compared with ToolStripStrings names to choose the
                        // DbType and the Convert call. A value that does not convert (for example,
                        // text for an Int32) throws FormatException or InvalidCastException, which
                        // aborts the whole call through the outer handler.
                        if (valueType == ToolStripStrings.Int || valueType == ToolStripStrings.Int32)
                        {
                            parm.DbType = DbType.Int32;
                            parm.Value = Convert.ToInt32(qlmField.Value);
                        }
                        else if (valueType == ToolStripStrings.Int64 || valueType == ToolStripStrings.Long || valueType == ToolStripStrings.Double)
                        {
                            // Int64, Long and Double all become Int64 parameters; a Double value
                            // goes through Convert.ToInt64, which rounds it to a whole number.
                            parm.DbType = DbType.Int64;
                            parm.Value = Convert.ToInt64(qlmField.Value);
                        }
                        else if (valueType == ToolStripStrings.Boolean)
                        {
                            parm.DbType = DbType.Boolean;
                            parm.Value = Convert.ToBoolean(qlmField.Value);
                        }
                        else if (valueType == ToolStripStrings.DateTime)
                        {
                            parm.DbType = DbType.DateTime;
                            parm.Value = Convert.ToDateTime(qlmField.Value);
                        }
                        else if (valueType == ToolStripStrings.Decimal)
                        {
                            parm.DbType = DbType.Decimal;
                            parm.Value = Convert.ToDecimal(qlmField.Value);
                        }
                        else
                        {
                            parm.DbType = DbType.String;
                            // Any unrecognized type name is sent as a string. A null value becomes
                            // DBNull.Value so the provider receives SQL NULL rather than a missing
                            // parameter.
                            parm.Value = qlmField.Value != null ? (object)qlmField.Value.ToString() : DBNull.Value;
                        }
                        #endregion
                        commandObject.Parameters.Add(parm);
                    }
                }
                // The stored-procedure command is used as the select command so Fill can return
                // whatever result sets the procedure produces.
                da = ZallaTraFactory.CreateDataAdapter();
                da.SelectCommand = commandObject;
                ds = new DataSet();
                try
                {
                    // Fill the new data adapter                    
                    da.Fill(ds);
                    if (ds.Tables.Count > 0)
                    {
                        int rcctr = ds.Tables[0].Rows.Count;
                        string msg = string.Format(QlmServerUtilsResources.Res_ResultsOf, rcctr, commandObject.CommandText);
                        LogEvent(qlmContext, QlmLicenseLib.Strings.qsucDbUtils, QlmDbUtils.loggingLevel, 70, 
                            QlmEventType.Information, QlmLicenseLib.EventCategory.SQL, string.Empty, msg);
                    }
                    else
                    { 
                        string msg = string.Format(QlmServerUtilsResources.Res_NoTablesInSelectionOf, commandObject.CommandText);
                        LogEvent(qlmContext, QlmLicenseLib.Strings.qsucDbUtils, QlmDbUtils.loggingLevel, 75,
                            QlmEventType.Information, QlmLicenseLib.EventCategory.SQL, string.Empty, msg);
                    }
                }
                catch (Exception mEx)
                {
                    // Here the message uses the procedure name rather than SQL text, because
                    // CommandText holds only that name.
                    string msg = string.Format(QlmServerUtilsResources.Res_ErrorExecutingQuery, storedProcedureName, mEx.Message);
                    QlmDbUtils.LogEvent(qlmContext, QlmLicenseLib.Strings.qsucDbUtils, QlmDbUtils.loggingLevel, 25, 
                        QlmEventType.Error, QlmLicenseLib.EventCategory.Error, string.Empty, msg);
                    throw mEx;
                }
            }
            catch (Exception ex)
            {
                // The outer log entry is built as ToolStripStrings.ErrorWith + name + Strings.Dot
                // + Strings.Space + message before the exception is rethrown.
                QlmDbUtils.LogEvent(qlmContext, QlmLicenseLib.Strings.qsucDbUtils, QlmDbUtils.loggingLevel, 30,
                    QlmEventType.Error, QlmLicenseLib.EventCategory.Error, string.Empty, QlmLicenseLib.ToolStripStrings.ErrorWith + storedProcedureName + QlmLicenseLib.Strings.Dot +
                    QlmLicenseLib.Strings.Space + ex.Message);
                throw ex;
            }
            return ds;
        }

        #region GetLicenseInfo

        public void GetLicenseInfo(string filter)
        {
        }
        #endregion // GetLicenseInfo

        #region BuildGetFilter

        /// <summary>
        /// Turns a Hashtable of field/value pairs into bracketed, quoted equality conditions on
        /// tableName. Null values are skipped, and a user e-mail condition is turned into a
        /// customer-ID condition. Exceptions, including a null conditions table, are logged as
        /// event 5 and do not propagate.
        /// </summary>
        public string BuildWhereClause(QlmContext qlmContext, Hashtable conditions, string tableName)
        {
            // assumes that the table does not have a table prefix
            string whereClause = string.Empty;
            try
            {
                ArrayList substrings = new ArrayList(10);
                string field;
                string value;

                // Hashtable enumeration order is not defined, so conditions come out in no fixed
                // order.
                foreach (DictionaryEntry oLine in conditions)
                {
                    field = string.Empty;
                    value = string.Empty;

                    field = oLine.Key.ToString();
                    // Entries with a null value add no condition at all, rather than an IS NULL
                    // test.
                    if (oLine.Value != null)
                    {
                        value = oLine.Value.ToString();
                        // For CustomerID and ID fields (matched without regard to case), every
                        // Strings.qsPipe occurrence is removed and the value trimmed before use.
                        if (string.Compare(field, QlmLicenseLib.Strings.fnCustomerID, true) == 0 ||
                            string.Compare(field, QlmLicenseLib.Strings.fnID, true) == 0)
                        {
                            value = value.Replace(QlmLicenseLib.Strings.qsPipe, string.Empty);
                            value = value.Trim();
                        }
                        else if (string.Compare(field, QlmLicenseLib.Strings.fnUserEmail, true) == 0)
                        {
                            try
                            {
                                string errorMessage = string.Empty;
                                CalneLio.CustomersDs.CustomersRow customer = null;
                                // FindUserByEmail catches its own errors and returns -2 when
                                // nothing is found, so an unknown e-mail still produces a
                                // condition, with the value "-2".
                                int customerID = FindUserByEmail(qlmContext, value, ref customer, ref errorMessage);
                                value = customerID.ToString();
                                // The field name depends on the table: the GS-license customer
                                // table and the licenses-with-GS-license view use
                                // Strings.fnCustomerID; any other table gets the literal name
                                // written below.
                                if (string.Compare(tableName, QlmLicenseLib.Strings.qsGSLicenseCustomer, true) == 0 || string.Compare(tableName, QlmLicenseLib.Strings.qsvcLicensesWithGSLicense, true) == 0)
                                {
                                    field = QlmLicenseLib.Strings.fnCustomerID;
                                }
                                else
                                {
                                    field = "Customer?ID";
                                }
                            }
                            catch (Exception ex)
                            {
                                LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 980,
                                    QlmEventType.Error, QlmLicenseLib.EventCategory.GetLicense, string.Empty, ex.Message);
                            }
                        }
                        // Example: table Licenses, field Company and value O'Brien give
                        // ([Licenses].[Company] = 'O''Brien'); the value is always compared as a
                        // quoted string.
                        substrings.Add(string.Format("([{0}].[{1}] = '{2}')", tableName, field, value.Replace("'", "''")));
                    }
                }

                for (int i = 0; i < substrings.Count; i++)
                {
                    whereClause += (string)substrings[i];
                    if (i < substrings.Count - 1)
                        whereClause += " AND ";
                }
                whereClause = string.Format(QlmLicenseLib.Strings.qsfWhere, tableName);
            }
            catch (Exception exGetWhereClause)
            {
                LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 5,
                    QlmEventType.Error, QlmLicenseLib.EventCategory.GetLicense, string.Empty, exGetWhereClause.Message);
            }
            return whereClause;
        }
        #endregion // BuildGetFilter

        /// <summary>
        /// Looks up a customer by e-mail through the customers table adapter. It returns the
        /// CustomerID of the first matching row and sets userRow to that row; otherwise it returns
        /// CUSTOMER_NOT_FOUND and leaves userRow as passed in.
        /// </summary>
        public static int FindUserByEmail(QlmContext qlmContext, string email, ref CalneLio.CustomersDs.CustomersRow userRow, ref string errorMessage)
        {
            int retVal = CUSTOMER_NOT_FOUND;
            try
            {
                char[] qc = { '\'' };
                email = email.Trim();
                email = email.Trim(qc);
                CustomersTableAdapter customerTA = new CustomersTableAdapter();
                customerTA.Connection.ConnectionString = qlmContext.ConnectionString;
                CustomersDs.CustomersDataTable dataTable = customerTA.GetCustomerInfo(email);
                // When several customers share the address, only the first returned row is used.
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    userRow = (CustomersDs.CustomersRow)dataTable.Rows[0];
                    retVal = userRow.CustomerID;
                }
            }
            catch (Exception exCheckIfLicenseKeyIsRegistered)
            {
                // errorMessage is replaced, not appended to, and the failure is logged as event
                // 1055 before returning -2.
                errorMessage = string.Format(QlmLicenseLib.ToolStripStrings.Error_ExceptionWhileGettingUserInfoFromDbFor, email, exCheckIfLicenseKeyIsRegistered.Message);
                QlmDbUtils.LogEvent(qlmContext, QlmLicenseLib.Strings.qsucDbUtils, QlmDbUtils.loggingLevel, 1055,
                    QlmEventType.Error, QlmLicenseLib.EventCategory.EmailSend, string.Empty, errorMessage);
                retVal = CUSTOMER_NOT_FOUND;
            }
            return retVal;
        }

        /// <summary>
        /// Runs a direct SQL query on qlmConn for the customer whose Email matches exactly, and
        /// returns the value of column fieldName from the first row, or CUSTOMER_NONE. The query
        /// selects only the Strings.fnCustomerID column, so fieldName must name that column or the
        /// read throws and -1 is returned.
        /// </summary>
        public static int FindUserIDByEmail(QlmContext qlmContext, DbConnection qlmConn, string fieldName, string email, ref string errorMessage)
        {
            int retVal = CUSTOMER_NONE;
            try
            {
                DbCommand commandObject = ZallaTraFactory.CreateCommand(qlmConn);
                // Quotes in the e-mail are doubled. A null e-mail yields an empty string literal
                // through the null-conditional call, so the query compares Email with ''.
                string commandText = string.Format("SELECT [{0}] from [Customers] WHERE ([Email] = '{1}')", QlmLicenseLib.Strings.fnCustomerID, email?.Replace("'", "''"));
                commandObject.CommandText = commandText;
                DbDataReader dataReader = commandObject.ExecuteReader();
                if (dataReader.Read())
                {
                    // Convert.ToInt32 throws on DBNull, which the catch block turns into
                    // CUSTOMER_NONE together with an error message.
                    retVal = Convert.ToInt32(dataReader[fieldName]);
                }
                dataReader.Close();
            }
            catch (Exception exCheckIfUserExists)
            {
                errorMessage = string.Format(QlmServerUtilsResources.Res_ErrorRetrievingCustomerID, email, exCheckIfUserExists.Message);
                LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 440,
                    QlmEventType.Error, QlmLicenseLib.EventCategory.Database, string.Empty, errorMessage);
                // After a failure, errorMessage holds the formatted error and the event is logged
                // as 440.
                retVal = CUSTOMER_NONE;
            }
            return retVal;
        }

        /// <summary>
        /// Copies customer details from a database row into the e-commerce provider object, but
        /// only into fields that are null, empty or whitespace. Values already on the provider
        /// always win. Name handling is logged so it can be seen which source supplied the name. A
        /// null ep or userRow throws inside the try and is logged as event 120.
        /// </summary>
        public static void MergeUserData(QlmContext qlmContext, Brilanor.ECommerceProvider ep, CalneLio.CustomersDs.CustomersRow userRow)
        {
            try
            {
                #region Prefill ECP fields with DB info
                // Event 145 means the name came from the database, 150 means neither source had a
                // name, and 155 means the provider already had one.
                if (string.IsNullOrWhiteSpace(ep.CustomerName))
                {
                    if (userRow.IsFullNameNull() == false)
                    {
                        ep.CustomerName = userRow.FullName;
                        LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 145, 
                            QlmEventType.Verbose, QlmLicenseLib.EventCategory.ERP, string.Empty, 
                            string.Format(QlmServerUtilsResources.Res_CustomerNameFromDBis, userRow.FullName));
                    }
                    else
                    {
                        LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 150,
                            QlmEventType.Verbose, QlmLicenseLib.EventCategory.ERP, string.Empty,
                            string.Format(QlmServerUtilsResources.Res_NoCustomerNameFromDB));
                    }
                }
                else
                {
                    LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 155,
                        QlmEventType.Verbose, QlmLicenseLib.EventCategory.ERP, string.Empty,
                        string.Format(QlmServerUtilsResources.Res_CustomerNameFromECPis, ep.CustomerName));
                }
                // Each remaining field follows the same rule: fill it only when the provider value
                // is blank and the row column is not null; otherwise leave the provider value
                // unchanged.
                if (string.IsNullOrWhiteSpace(ep.CustomerPhone))
                {
                    if (userRow.IsPhoneNull() == false)
                    {
                        ep.CustomerPhone = userRow.Phone;
                    }
                }
                if (string.IsNullOrWhiteSpace(ep.CustomerCompany))
                {
                    if (userRow.IsCompanyNull() == false)
                    {
                        ep.CustomerCompany = userRow.Company;
                    }
                }
                if (string.IsNullOrWhiteSpace(ep.CustomerAddress1))
                {
                    if (userRow.IsAddress1Null() == false)
                    {
                        ep.CustomerAddress1 = userRow.Address1;
                    }
                }
                if (string.IsNullOrWhiteSpace(ep.CustomerAddress2))
                {
                    if (userRow.IsAddress2Null() == false)
                    {
                        ep.CustomerAddress2 = userRow.Address2;
                    }
                }
                if (string.IsNullOrWhiteSpace(ep.CustomerCity))
                {
                    if (userRow.IsCityNull() == false)
                    {
                        ep.CustomerCity = userRow.City;
                    }
                }
                if (string.IsNullOrWhiteSpace(ep.CustomerState))
                {
                    if (userRow.IsStateNull() == false)
                    {
                        ep.CustomerState = userRow.State;
                    }
                }
                if (string.IsNullOrWhiteSpace(ep.CustomerZip))
                {
                    if (userRow.IsZipNull() == false)
                    {
                        ep.CustomerZip = userRow.Zip;
                    }
                }
                if (string.IsNullOrWhiteSpace(ep.CustomerCountry))
                {
                    if (userRow.IsCountryNull() == false)
                    {
                        ep.CustomerCountry = userRow.Country;
                    }
                }
                if (string.IsNullOrWhiteSpace(ep.CustomerIP))
                {
                    if (userRow.IsIPAddressNull() == false)
                    {
                        ep.CustomerIP = userRow.IPAddress;
                    }
                }
                if (string.IsNullOrWhiteSpace(ep.CustomerNotes))
                {
                    if (userRow.IsNotesNull() == false)
                    {
                        ep.CustomerNotes = userRow.Notes;
                    }
                }
                // The affiliate ID is filled from the row's CreatedByAffiliate column under the
                // same blank-only rule.
                if (string.IsNullOrWhiteSpace(ep.AffiliateID))
                {
                    if (userRow.IsCreatedByAffiliateNull() == false)
                    {
                        ep.AffiliateID = userRow.CreatedByAffiliate;
                    }
                }
                #endregion // Prefill ECP fields with DB info
            }
            catch (Exception exMergeECP)
            {
                LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 120,
                    QlmEventType.Error, QlmLicenseLib.EventCategory.ERP, string.Empty,
                    exMergeECP.Message);
            }
        }

        /// <summary>
        /// Writes one event-log row through its own table adapter. It does nothing when the context
        /// or its connection string is missing, or when the logging level does not cover the event
        /// type. All exceptions are swallowed, so logging can never make a caller fail.
        /// </summary>
        public static void LogEvent(QlmContext qlmContext, string source, int currentLoggingLevel, int eventID, QlmEventType type, string category, string user, string details)
        {
            CalneLio.EventLogDsTableAdapters.EventLogTableAdapter myTA = null;
            try
            {
                // Without a connection string there is nowhere to write, so events are dropped
                // silently; that also happens when a method here is called with a null context.
                if (qlmContext == null || string.IsNullOrEmpty(qlmContext.ConnectionString))
                {
                    return;
                }
                int evtTypeInt = (int)type;
                // The event type value must be fully contained in the level bitmask. With level 3
                // (binary 011), a type value of 2 passes because 3 & 2 = 2, while a type value of
                // 4 is dropped because 3 & 4 = 0.
                if ((currentLoggingLevel & evtTypeInt) == evtTypeInt)
                {
                    // An empty user is replaced by QlmContext.GetCallingUser so every stored event
                    // carries a user name.
                    if (string.IsNullOrEmpty(user))
                        user = QlmContext.GetCallingUser(qlmContext);

                    myTA = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                    if (string.IsNullOrEmpty(qlmContext.ConnectionString) == false)
                    {
                        myTA.Connection.ConnectionString = qlmContext.ConnectionString;
                    }
                }
                else
                {
                    return;
                }  
                // The time is stored as UTC, and the event type is narrowed to short to fit the
                // AddEvent signature.
                myTA.AddEvent(source, eventID, (short)type, DateTime.UtcNow, category, user, details);
            }
            catch
            {  }
        }

        #region LoadProductsFromDB (all)

        /// <summary>
        /// Loads every product row into the given manager, including products not shown on the
        /// customer site.
        /// </summary>
        public static bool LoadProductsFromDB(QlmContext qlmContext, QlmProductMgr productMgr, out string errorMessage)
        {
            return LoadProductsFromDB(qlmContext, productMgr, false, out errorMessage);
        }

        /// <summary>
        /// Replaces the contents of productMgr with products read from the database, optionally
        /// skipping rows marked as excluded from the customer site. It returns true when the fetch
        /// and load finish without an exception, and errorMessage holds the exception text
        /// otherwise. Start (40) and finish (65) events are logged in both cases.
        /// </summary>
        public static bool LoadProductsFromDB(QlmContext qlmContext, QlmProductMgr productMgr, bool excludeCustomerSite, out string errorMessage)
        {
            ProductsDs.ProductsDataTable productsDataTable;
            bool bRet = false;
            errorMessage = string.Empty;
            try
            {
                LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 40,
                    QlmEventType.Verbose, QlmLicenseLib.EventCategory.Product, string.Empty, QlmServerUtilsResources.Res_StartedLoadingProducts);
                ProductsTableAdapter prodTableAdapter = new ProductsTableAdapter();
                // The context connection string is applied only when present; otherwise the
                // adapter keeps its own default connection string.
                if (qlmContext != null && string.IsNullOrEmpty(qlmContext.ConnectionString) == false)
                {
                    prodTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                }
                // The rows are fetched before the lock is taken and the manager cleared, so a
                // failed query leaves the existing products in place.
                productsDataTable = prodTableAdapter.GetAllProducts();
                // Clear and reload happen under ProductsLock so other code that takes the same
                // lock never sees a half-filled manager.
                lock (productMgr.ProductsLock)
                {
                    productMgr.Clear();
                    foreach (ProductsDs.ProductsRow row in productsDataTable.Rows)
                    {
                        // Only rows whose IncludeOnCustomerSite is explicitly false are skipped; a
                        // null value counts as included.
                        if (excludeCustomerSite)
                        {
                            if (row.IsIncludeOnCustomerSiteNull() == false)
                            {
                                if (row.IncludeOnCustomerSite == false)
                                    continue;
                            }
                        }
                        LoadProduct(qlmContext, productMgr, row);
                    }
                }
                
                // LoadProduct logs and swallows its own per-row errors, so true does not mean
                // every row was added to the manager.
                bRet = true;
            }
            catch (Exception exLoadProducts)
            {
                errorMessage = exLoadProducts.Message;
                QlmDbUtils.LogEvent(qlmContext, ur, loggingLevel, 60,
                    QlmEventType.Error, QlmLicenseLib.EventCategory.Product, string.Empty, exLoadProducts.Message);
            }
            // This finish event is written whether or not loading succeeded.
            QlmDbUtils.LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 65,
                QlmEventType.Verbose, QlmLicenseLib.EventCategory.Product, string.Empty, 
                QlmServerUtilsResources.Res_FinishedLoadingData);
            return bRet;
        }
        #endregion LoadProductsFromDB (all)


        #region LoadProductsFromDB (by Product ID)

        /// <summary>
        /// Like the full load, but fetches every version of one product ID. The manager is cleared
        /// first, so afterwards it holds only that product's versions, which matters when a shared
        /// manager is passed in.
        /// </summary>
        public static bool LoadProductsFromDB(QlmContext qlmContext, QlmProductMgr productMgr, int productID, out string errorMessage)
        {
            ProductsDs.ProductsDataTable productsDataTable;
            bool retVal = false;
            errorMessage = "";
            try
            {
                LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 95, 
                    QlmEventType.Verbose, QlmLicenseLib.EventCategory.Product, string.Empty, 
                    QlmServerUtilsResources.Res_StartedLoadingProducts);
                ProductsTableAdapter prodTableAdapter = new ProductsTableAdapter();
                prodTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                productsDataTable = prodTableAdapter.GetAllVersionsOfAProduct(productID);
                lock (productMgr.ProductsLock)
                {
                    // An empty result still clears the manager and returns true.
                    productMgr.Clear();
                    foreach (ProductsDs.ProductsRow row in productsDataTable.Rows)
                    {
                        LoadProduct(qlmContext, productMgr, row);
                    }
                }
                retVal = true;
            }
            catch (Exception exLoadProducts)
            {
                errorMessage = exLoadProducts.Message;
                QlmDbUtils.LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 105, 
                    QlmEventType.Error, QlmLicenseLib.EventCategory.Product, string.Empty, exLoadProducts.Message);
            }
            QlmDbUtils.LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 110,
                QlmEventType.Verbose, QlmLicenseLib.EventCategory.Product, string.Empty, 
                QlmServerUtilsResources.Res_FinishedLoadingProducts);
            return retVal;
        }
        #endregion // LoadProductsFromDB (by Product ID)


        #region private methods

        /// <summary>
        /// Builds one QlmProduct from a product row and adds it to the manager. Null columns get
        /// defaults: IsDate.MinSqlValue for dates and empty strings for text. Key-decryption
        /// failures are logged and the product is still added; any other exception is logged as
        /// event 115 and the product is skipped.
        /// </summary>
        private static void LoadProduct(QlmContext qlmContext, QlmProductMgr productMgr, CalneLio.ProductsDs.ProductsRow row)
        {
            try
            {
                // IsDate.MinSqlValue stands in for a missing release or modified date, so the
                // product never receives DateTime.MinValue from a null column.
                DateTime releaseDate = IsDate.MinSqlValue;
                if (row.IsReleaseDateNull() == false)
                    releaseDate = row.ReleaseDate;

                DateTime modDate = IsDate.MinSqlValue;
                if (row.IsModifiedDateNull() == false)
                    modDate = row.ModifiedDate;

                string features = string.Empty;
                if (row.IsFeaturesNull() == false)
                    features = row.Features;

                string uniqueId = string.Empty;
                // The UniqueID check has its own try so a failure reading that column leaves
                // uniqueId empty instead of dropping the whole product.
                try
                {
                    if (row.IsUniqueIDNull() == false )
                        uniqueId = row.UniqueID;
                }
                catch
                { }
                LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 100,
                    QlmEventType.Verbose, QlmLicenseLib.EventCategory.Product, string.Empty, string.Format(QlmServerUtilsResources.Res_LoadedProductVn, row.ProductName, row.Major, row.Minor));

                string key = string.Empty;
                string guid = string.Empty;
                if (row.IsKeyNull() == false)
                    key = row.Key;
                if (row.IsGUIDNull() == false)
                    guid = row.GUID;
                // Major and Minor are converted to int; these columns are read without a null
                // check, so a null version value throws and the product is skipped.
                QlmProduct product = new QlmProduct(row.ProductName, row.ID, Convert.ToInt32(row.Major), Convert.ToInt32(row.Minor), key, guid, features, releaseDate, 
                    modDate, uniqueId);
                if (row.IsPuKNull() == false)
                    product.PublicKey = row.PuK;
                if (row.IsPrKNull() == false)
                {
                    try
                    {
                        // The stored private key is decrypted with IsCrypt.Decrypt. On failure the
                        // product keeps no private key and event 120 records the product's full
                        // name.
                        product.PrivateKey = IsCrypt.Decrypt(row.PrK, QlmLanguageEncoding.b(QlmLanguageEncoding.a()));
                    }
                    catch (Exception exPrivate)
                    {
                        LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 120,
                            QlmEventType.Error, QlmLicenseLib.EventCategory.Product, string.Empty,
                            string.Format(QlmServerUtilsResources.Res_DecryptingEccPrivateKeyRaw, 
                            product.FullName, exPrivate.Message));
                    }
                }
                if (row.IsMPuKNull() == false)
                    product.MobilePublicKey = row.MPuK;
                if (row.IsMPrKNull() == false)
                {
                    try
                    {
                        // The mobile private key follows the same decrypt-or-log rule, with event
                        // 125 on failure.
                        product.MobilePrivateKey = IsCrypt.Decrypt(row.MPrK, QlmLanguageEncoding.b(QlmLanguageEncoding.a()));
                    }
                    catch (Exception exMobilePrivate)
                    {
                        LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 125,
                            QlmEventType.Error, QlmLicenseLib.EventCategory.Product, string.Empty,
                            string.Format(QlmServerUtilsResources.Res_DecryptingRsaPrivateKeyRaw, 
                            product.FullName, exMobilePrivate.Message));
                    }
                }
                if (row.IsVendorIDNull() == false)
                    product.VendorID = row.VendorID;

                if (row.IsLatestVersionNull() == false)
                    product.LatestVersion = row.LatestVersion;

                if (row.IsLatestVersionUrlNull() == false)
                    product.LatestVersionUrl = row.LatestVersionUrl;

                if (row.IsLatestVersionNotesNull() == false)
                    product.LatestVersionNotes = row.LatestVersionNotes;

                if (row.IsProductDataNull() == false)
                    product.ProductData = row.ProductData;

                if (row.IsProductPropertiesNull() == false)
                {
                    product.ProductProperties.XmlValue = row.ProductProperties;
                    // Both the raw XML and the deserialized properties are set, so the product
                    // carries the stored text as well as the parsed values.
                    product.ProductProperties.Deserialize(row.ProductProperties);
                }
                if (row.IsIncludeInCheckForUpdatesNull() == false)
                    product.IncludeInCheckForUpdates = row.IncludeInCheckForUpdates;

                if (row.IsIncludeOnCustomerSiteNull() == false)
                    product.IncludeOnCustomerSite = row.IncludeOnCustomerSite;
                QlmKeysManager keysManager = new QlmKeysManager();
                // Previous key sets are deserialized from the trimmed column text through a
                // QlmKeysManager, and the resulting collections are assigned to the product.
                if (row.IsPrevious_EncryptionKeysNull() == false)
                {
                    keysManager.PreviousEccKeys = keysManager.DeserializePreviousEncryptionKeys(row.Previous_EncryptionKeys.Trim());
                    product.PreviousEncryptionKeys = keysManager.PreviousEccKeys;
                }

                if (row.IsPrevious_MEncryptionKeysNull() == false)
                {
                    keysManager.PreviousRSAKeys = keysManager.DeserializePreviousEncryptionKeys(row.Previous_MEncryptionKeys.Trim());
                    product.PreviousMEncryptionKeys = keysManager.PreviousRSAKeys;
                }

                // The product is added only after every field is set; an exception anywhere above
                // this line means it is never added.
                productMgr.AddProduct(product);
            }
            catch (Exception exLoadRow)
            {
                LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 115,
                    QlmEventType.Error, QlmLicenseLib.EventCategory.Product, string.Empty, exLoadRow.Message);
            }
        }
        #endregion // private methods


        #region FindProduct (by license key)

        /// <summary>
        /// Builds a new QlmProductMgr and loads all products from the database on every call, then
        /// resolves the product for this license. It returns null when loading fails (event 55) or
        /// no product matches.
        /// </summary>
        public static QlmProduct FindProduct(QlmContext qlmContext, string activationKey, string computerID, QlmLicense license)
        {
            QlmProductMgr m_productMgr;
            string errorMessage;
            QlmProduct product = null;
            m_productMgr = new QlmProductMgr();
            if (LoadProductsFromDB(qlmContext, m_productMgr, out errorMessage))
            {
                product = FindProduct(qlmContext, m_productMgr, activationKey, computerID, license);
            }
            else
            {
                LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 55,
                    QlmEventType.Error, QlmLicenseLib.EventCategory.Product, string.Empty, 
                    string.Format(QlmServerUtilsResources.Res_NotFindMessage, errorMessage));
            }
            return product;
        }

        /// <summary>
        /// Resolves a product in an already-loaded manager through GetProduct(license, licenseKey,
        /// computerID). It logs event 50 with the product name and public key when found, 55 when
        /// not found, and 56 when the manager is null; null is returned in the last two cases.
        /// </summary>
        public static QlmProduct FindProduct(QlmContext qlmContext, QlmProductMgr productMgr, string licenseKey, string computerID, QlmLicense license)
        {
            QlmProduct product = null;
            if (productMgr != null)
            {
                product = productMgr.GetProduct(license, licenseKey, computerID);
                if (product != null)
                {
                    LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 50,
                        QlmEventType.Verbose, QlmLicenseLib.EventCategory.Product, string.Empty,
                        string.Format(QlmServerUtilsResources.Res_FindProductFound, product.Name, product.PublicKey));
                }
                else
                {
                    LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 55,
                        QlmEventType.Error, QlmLicenseLib.EventCategory.Product, string.Empty,
                        string.Format(QlmServerUtilsResources.Res_FindProductNotFound, licenseKey, computerID));
                }
            }
            else
            { 
                LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 56,
                    QlmEventType.Error, QlmLicenseLib.EventCategory.Product, string.Empty, QlmServerUtilsResources.Res_NoProductManager);
            }
            return product;
        }
        #endregion // FindProduct (by license key)


        #region FindProduct (by product ID)

        /// <summary>
        /// Builds a fresh manager from the database on each call and finds the product by ID and
        /// major/minor version. A missing product is logged only as a warning (event 85), a load
        /// failure as an error (event 90), and both return null.
        /// </summary>
        public static QlmProduct FindProduct(QlmContext qlmContext, int productID, int majorVersion, int minorVersion)
        {
            QlmProductMgr m_productMgr;
            string errorMessage;

            QlmProduct product = null;
            m_productMgr = new QlmProductMgr();
            if (LoadProductsFromDB(qlmContext, m_productMgr, out errorMessage))
            {
                product = m_productMgr.FindProduct(productID, majorVersion, minorVersion);
                if (product != null)
                {
                    LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 80, 
                        QlmEventType.Verbose, QlmLicenseLib.EventCategory.Product, string.Empty, string.Format(QlmServerUtilsResources.Res_FindProductFound, 
                        product.Name, product.PublicKey));
                }
                else
                {
                    LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 85, 
                        QlmEventType.Warning, QlmLicenseLib.EventCategory.Product, string.Empty,
                        string.Format(QlmServerUtilsResources.Res_FindProductNotFoundBy, productID, majorVersion, minorVersion));
                }
            }
            else
            {
                LogEvent(qlmContext, ur, QlmDbUtils.loggingLevel, 90,
                    QlmEventType.Error, QlmLicenseLib.EventCategory.Product, string.Empty, string.Format(QlmServerUtilsResources.Res_NotFindMessage, 
                    errorMessage));
            }
            return product;
        }
        #endregion // FindProduct (by product ID)


        #region SQL helper functions

        /// <summary>
        /// Sets the engine name and engine-specific SQL text in sqlSettings. Engine names are
        /// compared without regard to case. Only the Sql engine gets ToolStripStrings.SingleQuotes
        /// as the date quote; every other engine, including Excel, gets DoubleQuotes, and all of
        /// them use Percent as the wildcard. A null sqlSettings throws.
        /// </summary>
        public static void InitializeSqlSettings(string dbEngine, SqlSettings sqlSettings)
        {
            sqlSettings.dbEngine = dbEngine;
            if (string.Compare(dbEngine, ToolStripStrings.Sql, true) == 0)
            {
                sqlSettings.sqlDateQuote = ToolStripStrings.SingleQuotes;
                sqlSettings.sqlWildCard = ToolStripStrings.Percent;
            }
            else if (string.Compare(dbEngine, ToolStripStrings.Excel, true) == 0)
            {
                sqlSettings.sqlDateQuote = ToolStripStrings.DoubleQuotes;
                sqlSettings.sqlWildCard = ToolStripStrings.Percent;
            }
            else
            {
                sqlSettings.sqlDateQuote = ToolStripStrings.DoubleQuotes;
                sqlSettings.sqlWildCard = ToolStripStrings.Percent;
            }
        }
        #endregion // SQL helper functions

        #region DataSet functions

        /// <summary>
        /// Returns true only when the first table exists and has at least one row; later tables are
        /// not examined, and a null DataSet returns false.
        /// </summary>
        private static bool DataSetHasRecords(DataSet ds)
        {
            DataTable dataTable = null;
            bool found = false;
            if (ds != null)
            {
                if (ds.Tables != null)
                {
                    if (ds.Tables.Count > 0)
                    {
                        dataTable = ds.Tables[0];
                        if (dataTable != null)
                        {
                            if (dataTable.Rows.Count > 0)
                            {
                                found = true;
                            }
                        }
                    }
                }
            }
            return found;
        }
        #endregion // DataSet functions

        #region ValidateDataSet
        /// <summary>
        /// Checks every table for constraint, null and max-length violations, and collects messages
        /// in result. If the helper assembly is not found, a message is added and false is
        /// returned.
        /// </summary>
        public static bool ValidateDataSet(DataSet dataSet, out string result)
        {
            bool valid = true;

            result = string.Empty;
            StringBuilder sb = new StringBuilder();
            try
            {
                #region get assembly
                string pathName = string.Empty;
                // The helper assembly is first searched for under Constants.SQLServerLibLocation,
                // in every subdirectory that matches Strings.qsFullPath; the first directory that
                // directly contains a Strings.qsDbUtils file is used.
                string sqlServerLibPath = Constants.SQLServerLibLocation;

                if (Directory.Exists(sqlServerLibPath))
                {
                    string[] directories = Directory.GetDirectories(sqlServerLibPath, QlmLicenseLib.Strings.qsFullPath, SearchOption.AllDirectories);
                    for (int index = 0; index < directories.Length; index++)
                    {
                        string[] files = Directory.GetFiles(directories[index], QlmLicenseLib.Strings.qsDbUtils, SearchOption.TopDirectoryOnly);
                        if (files != null && files.Length > 0)
                        {
                            pathName = files[0];
                            break;
                        }
                    }
                }
                if (string.IsNullOrEmpty(pathName))
                {
                    // When the search finds nothing, the Windows folder is tried as the fallback
                    // location for the same file name.
                    pathName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), QlmLicenseLib.Strings.qsDbUtils);
                }
                if (File.Exists(pathName))
                {
                    // The type and member names used by reflection come from Strings constants.
                    // Type.GetMethod returns null for a name that does not exist, and the Invoke
                    // call on it then throws into the catch block, which marks the data set as
                    // invalid.
                    Assembly ass = Assembly.LoadFrom(pathName);
                    Type type = ass.GetType(QlmLicenseLib.Strings.qsDbUtilsDbUtilsClass);

                    #region invoke method
                    System.Reflection.BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
                    MethodInfo method_HasErrors = type.GetMethod(QlmLicenseLib.Strings.qsget_HasErrors, flags);
                    // The helper is constructed with the DataSet. The constraint loop below runs
                    // until its HasErrors getter returns false, fetching one constraint per pass
                    // and checking it through a non-public IsConstraintViolated getter.
                    object dbUtilsInstance = type.GetConstructor(new Type[] { typeof(DataSet) }).Invoke(new object[] { dataSet });

                    #region ForeignConstraints
                    // foreign constraints
                    while ((bool)method_HasErrors.Invoke(dbUtilsInstance, null))
                    {
                        Constraint foreignConstraint = (Constraint)type.GetMethod(QlmLicenseLib.Strings.qsGetServerForeignConstraints, flags).Invoke(dbUtilsInstance, null);

                        Type baseConstraintType = foreignConstraint.GetType();
                        BindingFlags baseConstraintFlags = BindingFlags.NonPublic | BindingFlags.Instance;
                        bool on = (bool)baseConstraintType.GetMethod(QlmLicenseLib.Strings.qsget_IsConstraintViolated, baseConstraintFlags).Invoke(foreignConstraint, null);
                        if (on)
                        {
                            // Each violated constraint adds a line naming the constraint and its
                            // table, and makes the result false.
                            sb.Append(QlmLicenseLib.Strings.qsForeignConstraintsAvailable + foreignConstraint.ConstraintName + QlmLicenseLib.Strings.qsinTable + foreignConstraint.Table);
                            sb.AppendLine();
                            valid = false;
                        }
                    }
                    #endregion // ForeignConstraints

                    #region Columns stuff
                    foreach (DataTable dtTable in dataSet.Tables)
                    {
                        foreach (DataColumn dtColumn in dtTable.Columns)
                        {
                            Type baseColumnType = dtColumn.GetType();
                            BindingFlags columnFlags = BindingFlags.NonPublic | BindingFlags.Instance;
                            #region AllowDBNull
                            // Columns that disallow nulls are checked through a non-public getter;
                            // a true result adds a line naming the column and table.
                            if (dtColumn.AllowDBNull == false)
                            {
                                if ((bool)(baseColumnType.GetMethod(QlmLicenseLib.Strings.qsget_AllowDBNull, columnFlags).Invoke(dtColumn, null)))
                                {
                                    sb.Append(QlmLicenseLib.Strings.qsAllowNulls + dtColumn.ColumnName + QlmLicenseLib.Strings.qsinTable + dtColumn.Table.TableName);
                                    sb.AppendLine();
                                    valid = false;
                                }
                            }
                            #endregion // AllowDBNull
                            #region MaxLenght
                            // DataColumn.MaxLength is -1 when there is no limit, so only columns
                            // with a length limit are checked.
                            if (dtColumn.MaxLength >= 0)
                            {
                                if ((bool)(baseColumnType.GetMethod(QlmLicenseLib.Strings.qsget_IsMaxLengthViolated, columnFlags).Invoke(dtColumn, null)))
                                {
                                    sb.Append(QlmLicenseLib.Strings.qsMaxLength + dtColumn.ColumnName + QlmLicenseLib.Strings.qsinTable + dtColumn.Table.TableName);
                                    sb.AppendLine();
                                    valid = false;
                                }
                            }
                            #endregion // MaxLenght
                        }
                    }
                    #endregion // Columns stuff

                    #endregion
                }
                else
                {
                    sb.AppendFormat(QlmLicenseLib.ToolStripStrings.Error_CouldntFindSQLServerAssembly, pathName);
                    sb.AppendLine();
                    valid = false;
                }
                #endregion // get assembly
            }
            catch (Exception ex)
            {
                sb.AppendFormat(QlmLicenseLib.ToolStripStrings.Error_ValidatingDatabaseIntegrity, ex.Message);
                sb.AppendLine();
                valid = false;
            }
            finally
            {
                // Assigning result in finally means the out parameter always holds every collected
                // message, including the exception text when validation failed.
                result = sb.ToString();
            }
            return valid;
        }
        #endregion // ValidateDataSet

        #region GetEnabledFeatures

        /// <summary>
        /// Uses the Strings.qsn_ column names for product ID, major and minor version; any error
        /// text is discarded.
        /// </summary>
        public static string GetEnabledFeatures(QlmContext qlmContext, DataRow dr)
        {
            string errorMessage = string.Empty;
            return GetEnabledFeatures(qlmContext, dr, QlmLicenseLib.Strings.qsn_ProductID, QlmLicenseLib.Strings.qsn_Major, QlmLicenseLib.Strings.qsn_Minor, ref errorMessage);
        }

        /// <summary>
        /// Uses the license-product ID and product major/minor column names, and returns any
        /// problems through errorMessage.
        /// </summary>
        public static string GetEnabledFeatures(QlmContext qlmContext, DataRow dr, ref string errorMessage)
        {
            return GetEnabledFeatures(qlmContext, dr, QlmLicenseLib.Strings.qsfLicenses_ProductID, QlmLicenseLib.Strings.qsProducts_Major, QlmLicenseLib.Strings.qsProducts_Minor, ref errorMessage);
        }

        /// <summary>
        /// Reads product ID, version and the feature value from a row and turns the feature value
        /// into names, using the shared QlmApp.productMgr. It returns an empty string when the row
        /// has no features, and appends a message when the product data is invalid, the product is
        /// missing, or no names result. Exceptions are appended and also written to IsApp.m_evtLog.
        /// </summary>
        public static string GetEnabledFeatures(QlmContext qlmContext, DataRow dr, string productID_Field, string majorVersion_Field, string minorVersion_Field, ref string errorMessage)
        {
            int productID = -1;
            int majorVersion = -1;
            int minorVersion = -1;
            string features;
            string enabledFeatureNames = string.Empty;
            try
            {
                GetProductFeatures(dr, productID_Field, majorVersion_Field, minorVersion_Field, out productID, out majorVersion, out minorVersion, out features);
                if (string.IsNullOrEmpty(features) == false)
                {
                    // All three values must have been read; GetProductFeatures leaves -1 for any
                    // column that is null or fails to convert.
                    if (productID != -1 && majorVersion != -1 && minorVersion != -1)
                    {
                        // The count is tested once without the lock to avoid locking when products
                        // are already loaded, and again under ProductsLock so only one thread
                        // loads. LoadProductsFromDB takes the same lock again, which C# lock
                        // allows on the thread that already holds it.
                        if (QlmApp.productMgr.Products.Count == 0)
                        {
                            lock (QlmApp.productMgr.ProductsLock)
                            {
                                if (QlmApp.productMgr.Products.Count == 0)
                                {
                                    // The load writes errorMessage through its out parameter,
                                    // replacing any earlier text; messages appended below build on
                                    // what the load left.
                                    LoadProductsFromDB(qlmContext, QlmApp.productMgr, out errorMessage);
                                }
                            }
                        }
                        QlmProduct product = QlmApp.productMgr.FindProduct(productID, majorVersion, minorVersion);
                        if (product != null)
                        {
                            // Strings.qsPipe is the separator passed to the product's
                            // ConvertToFeatureNames.
                            enabledFeatureNames = product.ConvertToFeatureNames(features, QlmLicenseLib.Strings.qsPipe);
                            if (string.IsNullOrEmpty(features) == false)
                            {
                                if (string.IsNullOrEmpty(enabledFeatureNames))
                                {
                                    errorMessage += string.Format(QlmServerUtilsResources.Res_NoFeaturesFoundMessage, features);
                                }
                            }
                        }
                        else
                        {
                            errorMessage += string.Format(QlmServerUtilsResources.Res_CouldNotFindProductMessage, productID, majorVersion, minorVersion, features);
                        }
                    }
                    else
                    {
                        errorMessage += string.Format(QlmServerUtilsResources.Res_InvalidProductInfoMessage, productID, majorVersion, minorVersion, features);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are appended to errorMessage rather than replacing it, so a caller can
                // collect problems across many rows.
                errorMessage += ex.Message;
                IsApp.m_evtLog.WriteException(ex, 5, QlmServerUtilsResources.Res_ErrorGettingFeaturesMessage);
            }
            return enabledFeatureNames;
        }
        #endregion // GetEnabledFeatures

        #region PopulateEnabledFeatures

        /// <summary>
        /// Uses the license-product ID and product major/minor column names for every row of the
        /// table.
        /// </summary>
        public static void PopulateEnabledFeatures(QlmContext qlmContext, DataTable table, string enabledFeaturesColumn, ref string errorMessage)
        {
            PopulateEnabledFeatures(qlmContext, table, enabledFeaturesColumn, QlmLicenseLib.Strings.qsfLicenses_ProductID, QlmLicenseLib.Strings.qsProducts_Major, QlmLicenseLib.Strings.qsProducts_Minor, ref errorMessage);
        }

        /// <summary>
        /// Fills enabledFeaturesColumn on every row with the feature names of that row's product,
        /// or an empty string when they cannot be resolved. Products are snapshotted once, so
        /// per-row work runs without holding the product lock.
        /// </summary>
        public static void PopulateEnabledFeatures(QlmContext qlmContext, DataTable table, string enabledFeaturesColumn, string productID_Field, 
            string majorVersion_Field, string minorVersion_Field, ref string errorMessage)
        {
            // A null or empty table returns at once and leaves errorMessage unchanged.
            if (table == null || table.Rows.Count == 0)
                return;

            try
            {
                // The shared manager is loaded at most once, using the same double-checked lock as
                // GetEnabledFeatures.
                if (QlmApp.productMgr.Products.Count == 0)
                {
                    lock (QlmApp.productMgr.ProductsLock)
                    {
                        if (QlmApp.productMgr.Products.Count == 0)
                        {
                            LoadProductsFromDB(qlmContext, QlmApp.productMgr, out errorMessage);
                        }
                    }
                }

                // The snapshot maps (ID, major, minor) to a product; when several products share a
                // key, the first one enumerated is kept.
                Dictionary<(int, int, int), QlmProduct> productLookup = new Dictionary<(int, int, int), QlmProduct>();
                lock (QlmApp.productMgr.ProductsLock)
                {
                    foreach (QlmProduct prod in QlmApp.productMgr.Products.Values)
                    {
                        (int, int, int) key = (prod.ID, prod.MajorVersion, prod.MinorVersion);
                        if (productLookup.ContainsKey(key) == false)
                        {
                            productLookup[key] = prod;
                        }
                    }
                }
                foreach (DataRow dr in table.Rows)
                {
                    string enabledFeatureNames = string.Empty;
                    try
                    {
                        #region GetProduct
                        // Each row is parsed separately; an exception in one row is appended to
                        // errorMessage and the loop continues with the next row.
                        GetProductFeatures(dr, productID_Field, majorVersion_Field, minorVersion_Field, out int productID, out int majorVersion, out int minorVersion, out string features);
                        if (string.IsNullOrEmpty(features) == false)
                        {
                            if (productID != -1 && majorVersion != -1 && minorVersion != -1)
                            {
                                (int, int, int) key = (productID, majorVersion, minorVersion);
                                if (productLookup.TryGetValue(key, out QlmProduct product))
                                {
                                    enabledFeatureNames = product.ConvertToFeatureNames(features, QlmLicenseLib.Strings.qsPipe);
                                }
                            }
                        }
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        errorMessage += ex.Message;
                    }
                    // This assignment is outside the per-row try, so a missing or read-only column
                    // throws to the outer handler and stops the remaining rows.
                    dr[enabledFeaturesColumn] = enabledFeatureNames;
                }
            }
            catch (Exception ex)
            {
                errorMessage += ex.Message;
                IsApp.m_evtLog.WriteException(ex, 10, QlmServerUtilsResources.Res_ErrorGettingFeatures);
            }
        }
        #endregion // PopulateEnabledFeatures

        #region GetProductFeatures

        /// <summary>
        /// Reads product ID, major version, minor version and the Strings.qsFeatures column from a
        /// row, starting from -1, -1, -1 and an empty string. Any exception ends the reads
        /// silently, so every value after the failing one keeps its default.
        /// </summary>
        private static void GetProductFeatures(DataRow dr, string productID_Field, string majorVersion_Field, string minorVersion_Field, out int productID, out int majorVersion, out int minorVersion, out string features)
        {
            productID = -1;
            majorVersion = -1;
            minorVersion = -1;
            features = string.Empty;

            try
            {
                if (dr.IsNull(productID_Field) == false)
                {
                    // The product ID is unboxed directly, so the column must hold an int. A long
                    // or decimal value throws, and then the versions and features also stay at
                    // their defaults, which makes callers skip the row.
                    productID = (int)dr[productID_Field];
                }
                if (dr.IsNull(majorVersion_Field) == false)
                {
                    // Versions go through Convert.ToInt32, so numeric types other than int are
                    // accepted here.
                    majorVersion = (Convert.ToInt32(dr[majorVersion_Field]));
                }
                if (dr.IsNull(minorVersion_Field) == false)
                {
                    minorVersion = (Convert.ToInt32(dr[minorVersion_Field]));
                }
                if (dr.IsNull(Strings.qsFeatures) == false)
                {
                    features = (dr[Strings.qsFeatures]).ToString();
                }
            }
            catch
            { }
        }
        #endregion // GetProductFeatures

        /// <summary>
        /// Decides whether another release is allowed, by counting releases of this activation key
        /// over the last maxReleasePeriodInDays days. It returns true only when at least one
        /// release remains. Database errors are not caught here and reach the caller.
        /// </summary>
        public static bool CanReleaseLicense(QlmContext qlmContext, string activationKey, string computerID, 
            int maxReleaseCount, int maxReleasePeriodInDays, bool maxReleasePerClient, 
            out int remainingDeactivations, out string message)
        {
            remainingDeactivations = 0;

            // -1 means unlimited: the method returns true at once, sets remaining to -1 and
            // returns an empty message without querying history.
            if (maxReleaseCount == -1)
            {
                // unlimited activations allowed
                message = string.Empty;
                remainingDeactivations = -1;
                return true;
            }

            int? numReleases = 0;
            // The window ends now (UTC) and starts maxReleasePeriodInDays whole days earlier; for
            // 30 days it covers the 30 days before this call.
            TimeSpan ts = new TimeSpan(maxReleasePeriodInDays, 0, 0, 0);
            DateTime endDateTime = DateTime.UtcNow;
            DateTime startDateTime = endDateTime.Subtract(ts);
            CalneLio.LicenseKeysHistoryDsTableAdapters.LicenseKeysHistoryTableAdapter licenseKeysHistoryTableAdapter = 
                new CalneLio.LicenseKeysHistoryDsTableAdapters.LicenseKeysHistoryTableAdapter();
            licenseKeysHistoryTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
            if (maxReleasePerClient)
            {
                // In per-client mode the count comes from the adapter for this activation key and
                // computer ID; the nullable result is read with .Value below.
                numReleases = licenseKeysHistoryTableAdapter.GetNumberOfReleasesPerClient(activationKey, startDateTime, computerID);
            }
            else
            {
                // Otherwise released licenses for the key are fetched, and adjacent rows for the
                // same computer are counted once.
                LicenseKeysHistoryDs.LicenseKeysHistoryDataTable dt = licenseKeysHistoryTableAdapter.GetReleasedLicenses(activationKey, startDateTime);
                if (dt != null)
                {
                    string lastComputerID = string.Empty;
                    string lastComputerName = string.Empty;
                    foreach (LicenseKeysHistoryDs.LicenseKeysHistoryRow r in dt.Rows)
                    {
                        // Rows match when both computer ID and name are equal without regard to
                        // case. Only consecutive duplicates are merged: computers A, A, B, A count
                        // as 3.
                        if (string.Compare(lastComputerID, r.ComputerID, true) == 0 && string.Compare(lastComputerName, r.ComputerName, true) == 0)
                        {
                            continue;
                        }
                        numReleases = numReleases + 1;
                        lastComputerID = r.ComputerID;
                        lastComputerName = r.ComputerName;
                    }
                }
            }

            // The remaining count is clamped at zero. For a maximum of 3: 1 release leaves 2
            // (true), 3 releases leave 0 (false), and 5 releases give -2, clamped to 0 (false).
            remainingDeactivations = maxReleaseCount - numReleases.Value;
            if (remainingDeactivations < 0)
            {
                remainingDeactivations = 0;
            }

            // The message reports the computer ID, the number of releases counted, the window in
            // days and the maximum.
            message = string.Format(ToolStripStrings.ReleaseRequestReceived,
                computerID, numReleases, ts.Days, maxReleaseCount);

            return (remainingDeactivations > 0);
        }

        /// <summary>
        /// Reads the license's release limit, release period and license count from a license-info
        /// row and passes them on; a null limit or period becomes -2, which the other overload
        /// reads as "use the server default".
        /// </summary>
        public static void GetMaxActivationsData(QlmServerPropertyMgr spMgr, CalneLio.LicenseInfoDs.qryLicenseInfoRow drow, out int maxReleaseCount, out int maxReleasePeriodInDays)
        {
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
            int numLicenses = drow.NumLicenses;
            GetMaxActivationsData(spMgr, licenseMaxReleaseCount, licenseMaxReleasePeriodInDays, numLicenses, out maxReleaseCount, out maxReleasePeriodInDays);
        }

        /// <summary>
        /// Works out the effective release count and period from license values and server
        /// properties; -1 means unlimited. Any exception is swallowed, leaving -1 or whatever was
        /// set before the failure.
        /// </summary>
        public static void GetMaxActivationsData(QlmServerPropertyMgr spMgr,
            int licenseMaxReleaseCount, int licenseMaxReleasePeriodInDays, int numLicenses, 
            out int maxReleaseCount, out int maxReleasePeriodInDays)
        {
            maxReleaseCount = -1;
            maxReleasePeriodInDays = -1;

            try
            {
                // With no license value, MaxReleaseCountForLicense (default -1) is used, and it is
                // multiplied by numLicenses when MaxActivationsMultiplyByNumLicenses is false. For
                // example, 2 with 5 licenses and the flag false gives 10, while -1 stays -1.
                if (licenseMaxReleaseCount == -2)
                {
                    maxReleaseCount = spMgr.GetServerProperty(string.Empty, QlmLicenseLib.Strings.qsDefaultTruncateSaleCode, @"MaxReleaseCountForLicense", -1);
                    if (spMgr.GetServerProperty(string.Empty, QlmLicenseLib.Strings.qsDefaultTruncateSaleCode, @"MaxActivationsMultiplyByNumLicenses", false) == false)
                    {
                        // unlimited stays unlimited
                        if (maxReleaseCount != -1)
                        {
                            maxReleaseCount = numLicenses * maxReleaseCount;
                        }
                    }
                }
                else
                {
                    // A license value of -1 is kept as unlimited and never multiplied.
                    if (licenseMaxReleaseCount == -1)
                    {
                        maxReleaseCount = -1;
                    }
                    else
                    {
                        // When the server flag is true the license value is used as is. When it is
                        // false the value is multiplied, so 4 with 3 licenses gives 12.
                        if (spMgr.GetServerProperty(string.Empty, QlmLicenseLib.Strings.qsDefaultTruncateSaleCode, @"MaxActivationsMultiplyByNumLicenses", false))
                        {
                            maxReleaseCount = licenseMaxReleaseCount;
                        }
                        else
                        { 
                            maxReleaseCount = numLicenses * licenseMaxReleaseCount;
                        }
                    }
                    // Only in this branch does the period come from the license; in the
                    // default-count branch it stays -1 unless replaced below.
                    maxReleasePeriodInDays = licenseMaxReleasePeriodInDays;
                }
                // A period of -2 is replaced by the MaxReleasePeriodInDays server property, which
                // defaults to -1.
                if (licenseMaxReleasePeriodInDays == -2)
                {
                    maxReleasePeriodInDays = spMgr.GetServerProperty(string.Empty, QlmLicenseLib.Strings.qsDefaultTruncateSaleCode, @"MaxReleasePeriodInDays", -1);
                }
            }
            catch
            { }
        }
        #region RemoveTimezoneForDataset

        /// <summary>
        /// Applies RemoveTimezoneForDataTable to every table; a null DataSet or one without tables
        /// is left as it is.
        /// </summary>
        public static void RemoveTimezoneForDataSet(DataSet ds)
        {
            if (ds != null)
            {
                if (ds.Tables != null && ds.Tables.Count > 0)
                {
                    foreach (DataTable dt in ds.Tables)
                    {
                        RemoveTimezoneForDataTable(dt);
                    }
                }
            }
        }
        #endregion // RemoveTimezoneForDataset

        #region RemoveTimezoneForDataTable

        /// <summary>
        /// Sets every DateTime column to DataSetDateTime.Unspecified so its values are serialized
        /// without a time-zone offset. Columns of other types are not touched, and an exception
        /// stops the remaining columns without being reported.
        /// </summary>
        public static void RemoveTimezoneForDataTable(DataTable dt)
        {
            try
            {
                if (dt == null || dt.Columns == null || dt.Columns.Count <= 0)
                {
                    return;
                }
                foreach (DataColumn dc in dt.Columns)
                {
                    if (dc.DataType != typeof(DateTime))
                        continue;
                    dc.DateTimeMode = DataSetDateTime.Unspecified;
                }
            }
            catch
            { }
        }
        #endregion // RemoveTimezoneForDataTable

        #region RemoveInvalidCharacters

        /// <summary>
        /// Runs the per-table cleanup over every table. It returns true when any table reported a
        /// match, and false for an empty pattern, a null DataSet or an exception, which is
        /// swallowed.
        /// </summary>
        public static bool RemoveInvalidCharacters(DataSet ds, string patternToRemove, ref string errorMessage)
        {
            bool bRet = false;
            try
            {
                if (string.IsNullOrEmpty(patternToRemove))
                    return false;

                if (ds != null)
                {
                    if (ds.Tables != null && ds.Tables.Count > 0)
                    {
                        foreach (DataTable dt in ds.Tables)
                        {
                            // |= keeps the result true once any table reports a match, while the
                            // cleanup still runs on the tables after it.
                            bRet |= RemoveInvalidCharacters(dt, patternToRemove, ref errorMessage);
                        }
                    }
                }
            }
            catch
            { }
            return bRet;
        }

        /// <summary>
        /// Replaces every non-null string cell of the table with the output of
        /// IsXmlArgument.CleanInvalidXmlChars for the pattern. Each cell where the cleaner reports
        /// a match adds a message with its original value, and the method returns true if any cell
        /// did.
        /// </summary>
        public static bool RemoveInvalidCharacters(DataTable dt, string patternToRemove, ref string errorMessage)
        {
            bool bFound;
            bool bRet = false;
            if (string.IsNullOrEmpty(patternToRemove))
                return false;
            try
            {
                if (dt != null)
                {
                    if (dt.Columns != null && dt.Columns.Count > 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            foreach (DataColumn dc in dt.Columns)
                            {
                                // Only columns typed as string are cleaned; DBNull cells give null
                                // through the as cast and are skipped.
                                if (dc.DataType != typeof(string))
                                    continue;
                                string val = dr[dc] as string;
                                if (val != null)
                                {
                                    // Every string cell is written back even when nothing was
                                    // removed, so rows can change state even when no cell value
                                    // changed.
                                    dr[dc] = QlmLicenseLib.IsXmlArgument.CleanInvalidXmlChars(val, patternToRemove, out bFound);
                                    if (bFound)
                                    {
                                        errorMessage += string.Format("Error removing control caracters. String is '{0}'", val);
                                    }
                                    bRet |= bFound;
                                }
                            }
                        }
                    }
                }
            }
            catch
            { }

            return bRet;
        }

        /// <summary>
        /// Removes every regex match of patternToRemove from input, then escapes XML special
        /// characters with SecurityElement.Escape; for example, a&lt;b with nothing matched becomes
        /// a&amp;lt;b.
        /// </summary>
        private static string RemoveInvalidCharacters(string input, string patternToRemove)
        {
            return System.Security.SecurityElement.Escape(System.Text.RegularExpressions.Regex.Replace(input, patternToRemove, string.Empty));
        }
        #endregion // RemoveInvalidCharacters

        /// <summary>
        /// Looks up license info for the activation key, derives the limits through
        /// GetMaxActivationsData and returns the remaining release count. It returns -1 when no
        /// license row exists, which is the same value that means unlimited.
        /// </summary>
        public static int GetRemainingDeactivations(QlmContext qlmContext, QlmServerPropertyMgr spMgr, string activationKey, string computerID)
        {
            int maxReleaseCount;
            int maxReleasePeriodInDays;
            CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter qryLicenseInfoTA = new CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter();
            qryLicenseInfoTA.Connection.ConnectionString = qlmContext.ConnectionString;
            CalneLio.LicenseInfoDs.qryLicenseInfoDataTable licenseInfoDataTable = qryLicenseInfoTA.GetLicenseInfo(activationKey);
            if (licenseInfoDataTable != null && licenseInfoDataTable.Rows.Count > 0)
            {
                CalneLio.LicenseInfoDs.qryLicenseInfoRow drow = (CalneLio.LicenseInfoDs.qryLicenseInfoRow)licenseInfoDataTable.Rows[0];
                GetMaxActivationsData(spMgr, drow, out maxReleaseCount, out maxReleasePeriodInDays);
                int numLicenses = drow.NumLicenses;
                return GetRemainingDeactivations(qlmContext, spMgr, activationKey, computerID, maxReleaseCount, maxReleasePeriodInDays, numLicenses);
            }
            return -1;
        }

        /// <summary>
        /// Takes the limits from an ILicenseInfo. A value of -2 is replaced by the server default,
        /// and unlike GetMaxActivationsData no multiplication by NumLicenses is applied to that
        /// default.
        /// </summary>
        public static int GetRemainingDeactivations(QlmContext qlmContext, ILicenseInfo li, QlmServerPropertyMgr spMgr)
        {
            string activationKey = li.ActivationKey;
            string computerID = li.ComputerID;
            int maxReleaseCount;
            int maxReleasePeriodInDays;
            if (li.MaxReleaseCount == -2)
            {
                maxReleaseCount = spMgr.GetServerProperty(string.Empty, Strings.qsDefaultTruncateSaleCode, @"MaxReleaseCountForLicense", -1);
            }
            else
            {
                maxReleaseCount = li.MaxReleaseCount;
            }
            if (li.MaxReleasePeriodInDays == -2)
            {
                maxReleasePeriodInDays = spMgr.GetServerProperty(string.Empty, Strings.qsDefaultTruncateSaleCode, @"MaxReleasePeriodInDays", -1);
            }
            else
            {
                maxReleasePeriodInDays = li.MaxReleasePeriodInDays;
            }
            return GetRemainingDeactivations(qlmContext, spMgr, activationKey, computerID, maxReleaseCount, maxReleasePeriodInDays, li.NumLicenses);
        }

        /// <summary>
        /// Reads the MaxReleasePerClient server flag, runs CanReleaseLicense and returns only its
        /// remaining count; the message and the boolean result are discarded, so -1 here means
        /// unlimited.
        /// </summary>
        public static int GetRemainingDeactivations(QlmContext qlmContext, QlmServerPropertyMgr spMgr, 
            string activationKey, string computerID, int maxReleaseCount, int maxReleasePeriodInDays, int numLicenses)
        {
            bool maxReleasePerClient = spMgr.GetServerProperty(string.Empty, QlmLicenseLib.Strings.qsDefaultTruncateSaleCode, @"MaxReleasePerClient", false);
            int remaining;
            string message;
            CanReleaseLicense(qlmContext, activationKey, computerID, maxReleaseCount, maxReleasePeriodInDays, maxReleasePerClient, out remaining, out message);
            return remaining;
        }

        /// <summary>
        /// Returns a table with table1's schema that holds one row for each key value found in both
        /// tables. Keys are compared by their ToString text, so a DBNull key and an empty string
        /// match. Example: table1 keys 1, 2, 2 and table2 keys 2, 3 give a single row with key 2,
        /// taken from table1.
        /// </summary>
        public static DataTable MergeIntersecting(DataTable table1, DataTable table2, string keyColumn)
        {
            // 1. Get keys from each table
            HashSet<string> keys1 = new HashSet<string>();
            foreach (DataRow row in table1.Rows) keys1.Add(row[keyColumn].ToString());

            HashSet<string> keys2 = new HashSet<string>();
            foreach (DataRow row in table2.Rows) keys2.Add(row[keyColumn].ToString());

            // 2. Intersect keys
            HashSet<string> intersection = new HashSet<string>();
            foreach (string key in keys1)
                if (keys2.Contains(key)) intersection.Add(key);

            // 3. Create output table (clone structure)
            DataTable result = table1.Clone();

            // 4. Track added keys to ensure uniqueness
            HashSet<string> addedKeys = new HashSet<string>();

            // 5. Add intersecting rows from table1 first
            foreach (DataRow row in table1.Rows)
            {
                string key = row[keyColumn].ToString();
                if (intersection.Contains(key) && !addedKeys.Contains(key))
                {
                    // Each key is imported only once, from the first table1 row that carries it;
                    // later duplicates are skipped through addedKeys.
                    result.ImportRow(row);
                    addedKeys.Add(key);
                }
            }

            // 6. Add intersecting rows from table2 if not already added
            foreach (DataRow row in table2.Rows)
            {
                // Every key in the intersection also occurs in table1, so the previous loop has
                // already added it before this loop runs.
                string key = row[keyColumn].ToString();
                if (intersection.Contains(key) && !addedKeys.Contains(key))
                {
                    result.ImportRow(row);
                    addedKeys.Add(key);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns a table with table1's schema that holds one row per distinct key across both
        /// tables, and the first occurrence of each key wins, with table1 scanned first. Example:
        /// table1 keys 1, 2 and table2 keys 2, 3 give keys 1, 2 (the table1 row) and 3.
        /// </summary>
        public static DataTable MergeUnique(DataTable table1, DataTable table2, string keyColumn)
        {
            DataTable result = table1.Clone();

            // Use a dictionary to track unique rows by key
            Dictionary<string, DataRow> uniqueRows = new Dictionary<string, DataRow>();

            foreach (DataRow row in table1.Rows)
            {
                // Keys are compared as ToString text, so all DBNull keys collapse into one row,
                // keyed by the empty string.
                string key = row[keyColumn].ToString();
                if (!uniqueRows.ContainsKey(key))
                {
                    uniqueRows.Add(key, row);
                }
            }

            foreach (DataRow row in table2.Rows)
            {
                string key = row[keyColumn].ToString();
                if (!uniqueRows.ContainsKey(key))
                {
                    uniqueRows.Add(key, row);
                }
            }

            // Add all unique rows to the result table
            foreach (DataRow row in uniqueRows.Values)
            {
                // ImportRow copies each row into the result, so the source tables are not changed.
                result.ImportRow(row);
            }

            return result;
        }

        /// <summary>
        /// Serializes the table, with its schema inline, into an XML string that can be read back
        /// with its column types.
        /// </summary>
        public static string ConvertToXml(DataTable table)
        {
            using (StringWriter sw = new StringWriter())
            {
                // DataTable.WriteXml needs a table name, so a table without one throws here.
                table.WriteXml(sw, XmlWriteMode.WriteSchema);
                return sw.ToString();
            }
        }
        #endregion // Public Methods
    }
    #endregion // class QlmDbUtils
}
