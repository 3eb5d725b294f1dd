/*
 * Provides static helpers that read and write the license database, built on generated table
 * adapters, a DbConnection and the command factory Dal.ZallaTraFactory. It records illegal
 * computers and event-log entries, runs SELECT statements and stored procedures, and fills a
 * QlmProductMgr with product definitions whose private keys are decrypted on load. It also works
 * out how many deactivations a license still allows from license limits, server options and its
 * release history. Most methods catch their own exceptions and report them through LogEvent, which
 * writes only when the context has a connection string and the logging level's mask admits the
 * event type. The feature-name helpers share the static QlmApp.productMgr cache and fill it lazily
 * under its ProductsLock. The remaining members clean, validate, merge and serialize DataSets and
 * DataTables.
 */
namespace QlmServerUtils
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.IO;
    using System.Reflection;
    using System.Security;
    using System.Text;
    using System.Text.RegularExpressions;
    using QlmLicenseLib;
    using QlmServerHelper;
    using CalneLio;
    using Brilanor;

    /// <summary>Used to get/update the QLM db tables with customers data</summary>
    public class QlmDbUtils
    {
        #region public variables and constants

        /// <summary> logging level to use</summary>
        /// <seealso cref="LogEvent"/>
        public static int loggingLevel = 3; 

        /// <summary>
        /// Returned by FindUserByEmail when no customer row matches the trimmed email or when the
        /// lookup throws; BuildWhereClause then writes it as the literal value -2.
        /// </summary>
        public const int CUSTOMER_NOT_FOUND = -2;
        public const int CUSTOMER_NONE      = -1;
        #endregion

        #region private variables and constants

        // source name used when logging events
        private const string LogSource = "QlmDbUtils";
        #endregion

        #region other public classes

        /// <summary>
        /// Groups the SQL text fragments that differ between database engines; the field defaults
        /// match the non-Access branch of InitializeSqlSettings, which changes only dbEngine,
        /// sqlDateQuote and sqlWildCard and leaves the format strings as they are.
        /// </summary>
        public class SqlSettings
        {
            public SqlSettings() { }
            public string sqlDateQuote          = "'";
            /// <summary>
            /// A composite format string: {0} is replaced with a column expression, so
            /// "ReleaseDate" would give Format(ReleaseDate, "YYYY-MM-DD").
            /// </summary>
            public string sqlDateFieldFormat    = "Format({0}, \"YYYY-MM-DD\")"; // Quote for DateTime columns
            /// <summary>
            /// Overwritten by InitializeSqlSettings with the engine name it is given, so the "sql"
            /// default holds only when that method is never called.
            /// </summary>
            public string dbEngine              = "sql"; // or MS-Access

            // used to convert DateTime variable to SQL string
            public string sqlDateTimeFormat     = "yyyy-MM-dd HH:mm:ss";  // ISO8601 date
            /// <summary>
            /// A .NET DateTime format pattern, so a value of 5 March 2024 becomes "2024-03-05" with
            /// no time part, unlike sqlDateTimeFormat above.
            /// </summary>
            public string sqlDateValueFormat    = "yyyy-MM-dd"; // for Access
            public string sqlWildCard           = "%";
        }
        #endregion

        /// <summary>
        /// Returns true only when the adapter reports at least one inserted row; any exception is
        /// logged as event 15 and yields false, so callers get no exception.
        /// </summary>
        public static bool InsertIllegalComputer(QlmContext qlmContext, int userID, string activationKey, string computerKey, string computerID, string computerName, DateTime lastAccessedDate, string qlmVersion,
                                                 string ipAddress, string reason, EComputerType computerType, string clientVersion)
        {
            bool success = false;
            try
            {
                CalneLio.IllegalComputersDsTableAdapters.IllegalComputersTableAdapter illegalComputersAdapter;
                illegalComputersAdapter = new CalneLio.IllegalComputersDsTableAdapters.IllegalComputersTableAdapter();
                // The adapter's own connection string is replaced with the context's before the
                // insert, so the row goes to the database of this context.
                illegalComputersAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                // The stored access time is always DateTime.UtcNow at the moment of the call; the
                // lastAccessedDate argument reaches only the failure log message, and the enum
                // computerType is stored as its integer value.
                success = illegalComputersAdapter.InsertComputer(userID, activationKey, computerKey, computerID, computerName, DateTime.UtcNow, qlmVersion, ipAddress, reason, (int)computerType, clientVersion) > 0;

            }
            catch (Exception ex)
            {
                string logMsg = string.Format("Failed to insert illegal computer with activationKey={0}, computerKey={1}, computerName={2}, lastAccessedDate={3}, qlmVersion={4}, ipAddress={5}, reason={6}. Exception: {7}",
                                                activationKey, computerKey, computerName, lastAccessedDate, qlmVersion, ipAddress, reason, ex.Message);
                LogEvent( qlmContext, LogSource, loggingLevel, 15, QlmEventType.Error, "InsertIllegalComputer", string.Empty, logMsg);
            }
            return success;
        }

        /// <summary>
        /// Returns the number of rows removed for this id, so 0 means no row had it, and -1 when
        /// the delete threw; that failure is logged as event 15.
        /// </summary>
        public static int DeletetIllegalComputer(QlmContext qlmContext, long id)
        {
            int deletedCount = -1;
            try
            {
                CalneLio.IllegalComputersDsTableAdapters.IllegalComputersTableAdapter illegalComputersAdapter = new CalneLio.IllegalComputersDsTableAdapters.IllegalComputersTableAdapter();
                illegalComputersAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                deletedCount = illegalComputersAdapter.DeleteComputer(id);
            }
            catch (Exception ex)
            {
                string logMsg = string.Format("Failed to delete illegal computer with id={0}. Exception: {1}", id, ex.Message);
                LogEvent(qlmContext, LogSource, loggingLevel, 15, QlmEventType.Error, "DeleteIllegalComputer", string.Empty, logMsg);
            }
            return deletedCount;
        }

        /// <summary>
        /// Assigns the user ID of the registered license to the illegal computer records with the given computer key
        /// </summary>
        public static int ResolveIllegalComputer(QlmContext qlmContext, DbConnection qlmConn, string activationKey, string computerKey)
        {
            // Stays -1 when GetRegisteredComputers reports failure or when anything throws,
            // because the empty catch below swallows the exception without logging it.
            int updatedCount = -1;
            try
            {
                DataSet ds = null;
                // If neither LicenseKeys nor LicenseKeysHistory supplies a UserID, this stays -1;
                // GetRegisteredComputers still returns true in that case, so UpdateUserID is
                // called with -1 for the computer key.
                int userID = -1;
                // activationKey is passed by reference, so when only computerKey was given the
                // lookup may fill it with the activation key found for that computer.
                if (GetRegisteredComputers(qlmContext, qlmConn, ref activationKey, computerKey, ref ds, ref userID))
                {
                    CalneLio.IllegalComputersDsTableAdapters.IllegalComputersTableAdapter illegalComputersAdapter = new CalneLio.IllegalComputersDsTableAdapters.IllegalComputersTableAdapter();
                    illegalComputersAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                    updatedCount = illegalComputersAdapter.UpdateUserID(userID, computerKey);
                }
            }
            catch (Exception) { }
            return updatedCount;
        }

        /// <summary>
        /// Get all the registered computers for a specific Activation Key or Computer Key
        /// Since either AC or CK can be empty, the code searches either the activation log first or the license keys table AND the License Keys History table
        /// </summary>
        /// <param name="qlmConn"></param>
        /// <param name="activationKey"></param>
        /// <param name="ds"></param>
        /// <returns>Returns true if operation succeded</returns>
        public static bool GetRegisteredComputers(QlmContext qlmContext, DbConnection qlmConn, ref string activationKey, string computerKey, ref DataSet ds, ref int userID)
        {
            // The result is true whenever no exception escapes, even when no table had a matching
            // row; on return ds holds the result of the last table queried, which may be empty,
            // and userID keeps its incoming value unless a LicenseKeys or LicenseKeysHistory row
            // supplies one.
            bool success = false;
            try
            {
                string whereClause = string.Empty;

                // STEP 1: get the activation log entries -----------------
                if ((string.IsNullOrEmpty(activationKey)) && (string.IsNullOrEmpty(computerKey)))
                {
                    // With neither key there is nothing to search for, so the method returns false
                    // before any query and leaves ds, userID and activationKey untouched.
                    return false;
                }

                // Only one key filters the search: the activation key takes precedence, and the
                // computer key is used only when the activation key is null or empty.
                if (!string.IsNullOrEmpty(activationKey))
                {
                    if (whereClause.Length > 0) whereClause += " and ";
                    // Single quotes are doubled for the SQL literal, so an activation key of AB'C
                    // gives the clause " ActivationKey='AB''C' ".
                    whereClause += string.Format(" ActivationKey='{0}' ", activationKey.Replace("'", "''"));
                }
                else if (!string.IsNullOrEmpty(computerKey))
                {
                    if (whereClause.Length > 0) whereClause += " and ";
                    whereClause += string.Format(" ComputerKey='{0}' ", computerKey.Replace("'", "''"));
                }
                // The finished text, such as " Where  ActivationKey='ABC' ", is passed as
                // GetDataSet's filter, giving "SELECT * FROM ActivationLog  Where
                // ActivationKey='ABC' ".
                whereClause = " Where " + whereClause;


                string tableName = "ActivationLog";
                // Tables are tried in the order ActivationLog, LicenseKeys, LicenseKeysHistory; ds
                // keeps the first non-empty result, or the empty LicenseKeysHistory result when
                // all three are empty.
                ds = GetDataSet(qlmContext, qlmConn, tableName, whereClause);
                if (!DsHaveRows(ds))
                {
                    tableName = "LicenseKeys"; // first search the live license keys
                    ds = GetDataSet(qlmContext, qlmConn, tableName, whereClause);
                    if (DsHaveRows(ds))
                    {
                        // Only the first row's UserID is used; if the cast fails, for example on a
                        // DBNull value, userID keeps whatever value the caller passed in.
                        try { userID = (int)ds.Tables[0].Rows[0]["UserID"];}catch { /* don't care if there was a problem getting the user ID */ }
                    }
                    else
                    {
                        tableName = "LicenseKeysHistory";
                        ds = GetDataSet(qlmContext, qlmConn, tableName, whereClause);
                        if (DsHaveRows(ds))
                        {
                             try { userID = (int)ds.Tables[0].Rows[0]["UserID"]; }catch { /* don't care if there was a problem getting the user ID */ }
                        }
                    }
                }
                else
                {
                    // When the activation log has rows, ds stays as that result and LicenseKeys is
                    // queried only to read a UserID from its first row.
                    DataSet dsLicenseKeys = GetDataSet(qlmContext, qlmConn, "LicenseKeys", whereClause);
                    if (DsHaveRows(dsLicenseKeys))
                    {
                        try { userID = (int)dsLicenseKeys.Tables[0].Rows[0]["UserID"]; } catch { /* don't care if there was a problem getting the user ID */ }
                    }
                }

                // When only a computer key was given and a row was found, the first row's
                // ActivationKey is written back through the ref parameter and the whole search
                // runs again keyed on it, so ds ends up with every row for that activation key
                // rather than only the one computer. The nested call cannot recurse further
                // because activationKey is then non-empty, and its own return value is ignored.
                if (string.IsNullOrEmpty(activationKey) && DsHaveRows(ds))
                {
                    try
                    {
                        // now re-do the query, after setting the activation key
                        activationKey = ds.Tables[0].Rows[0]["ActivationKey"].ToString();
                        if (!string.IsNullOrEmpty(activationKey))
                        {
                            GetRegisteredComputers(qlmContext, qlmConn, ref activationKey, computerKey, ref ds, ref userID);
                        }
                    }
                    catch { }
                }

                // Reached even when every query returned no rows, so true means only that the
                // queries ran without an exception escaping.
                success = true;

            }
            catch (Exception ex)
            {
                // Failures here go only to the console, not to LogEvent, and success stays false.
                Console.WriteLine(ex.Message);
            }
            return success;

        }



        // a generic function that executes queries or stored procedures
        public static DataSet GetDataSet(QlmContext qlmContext, DbConnection qlmConn, string table, string filter)
        {
            // Passing -1 for maxRecords means no TOP clause, and empty distinct and unique-ID
            // fields mean a plain, non-nested SELECT.
            return GetDataSet(qlmContext, qlmConn, table, filter, -1, string.Empty, string.Empty);
        }

        public static DataSet GetDataSet(QlmContext qlmContext, DbConnection qlmConn, string table, string filter, int     maxRecords, string distinctFieldValue, string uniqueIDField)
        {
            // Builds one of six SELECT shapes from the arguments, logs the SQL text, fills a new
            // DataSet and returns it; unlike most methods here, errors are logged and then thrown
            // on to the caller. Table, filter and field names are concatenated verbatim, so filter
            // must already be a complete clause such as " Where UserID=5", with any values inside
            // it escaped by the caller.
            DataSet ds = null;

            try
            {
                // build the query            
                DbCommand cmd = Dal.ZallaTraFactory.CreateCommand(qlmConn);

                string strSQL = string.Empty;
                string where = filter;

                // handle SELECT TOP first
                if ((string.IsNullOrEmpty(distinctFieldValue)) || (string.IsNullOrEmpty(uniqueIDField)))
                {   // no need for a nested select
                    // The nested form below is used only when both distinctFieldValue and
                    // uniqueIDField are given; if either is null or empty, a plain SELECT is
                    // built.
                    if (!string.IsNullOrEmpty(where))
                    { // need to support where for sub queries 
                        // Any value other than -1, including 0, goes into TOP n: maxRecords 50,
                        // table Customers and filter " where X=1" give "SELECT TOP 50 * FROM
                        // Customers  where X=1".
                        if (maxRecords == -1)
                        {
                            strSQL = string.Format("SELECT * FROM {0} {1}", table, filter);
                        }
                        else if (filter.ToLower().Contains("offset") && filter.ToLower().Contains("fetch"))
                        {   // then no need for TOP MAX, since OFFSET is doing the work
                            // If the filter contains both words "offset" and "fetch" anywhere, in
                            // any case, TOP is left out because SQL Server does not allow TOP
                            // together with OFFSET and FETCH; the check is a substring test on the
                            // whole filter text.
                            strSQL = string.Format("SELECT * FROM {0} {1}", table, filter);

                        }
                        else
                        {
                            strSQL = string.Format("SELECT TOP {0} * FROM {1} {2}", maxRecords, table, filter);
                        }
                    }
                    else
                    {   // no where clause
                        // With no filter the OFFSET check does not apply, so only the -1 test
                        // decides between a plain SELECT and SELECT TOP.
                        if (maxRecords == -1)
                        {
                            strSQL = string.Format("SELECT * FROM {0}", table);
                        }
                        else
                        {
                            strSQL = string.Format("SELECT TOP {0} * FROM {1}", maxRecords, table);
                        }

                    }
                }
                else
                {   // need a nested SELECT 
                    // The nested query keeps, for each value of distinctFieldValue, only the row
                    // whose uniqueIDField is highest, and the filter applies inside the subquery.
                    // For example table LicenseKeys, uniqueIDField "ID", distinctFieldValue
                    // "ActivationKey" and filter " where UserID=5" give one row per activation key
                    // of user 5: the one with the largest ID.
                    if (!string.IsNullOrEmpty(where))
                    { // need to support where for sub queries 
                        if (maxRecords == -1)
                        {
                            strSQL = string.Format("SELECT * FROM {0} where {1} IN (select Max({1}) from {0} {2} Group By {3})", table, uniqueIDField, where, distinctFieldValue);
                        } else
                        {
                            // Here TOP limits only the outer query, so at most maxRecords of the
                            // per-group maximum rows are returned.
                            strSQL = string.Format("select TOP {4} * FROM {0} where {1} IN (select Max({1}) from {0} {2} Group By {3})", table, uniqueIDField, where, distinctFieldValue, maxRecords);
                        }
                    }
                    else 
                    {// no where clause        
                        if (maxRecords == -1)
                        {
                            strSQL = string.Format("SELECT * FROM {0} where {1} IN (select Max({1}) from {0} Group By {2})", table, uniqueIDField, distinctFieldValue);
                        } else
                        {
                            strSQL = string.Format("select TOP {3} * FROM {0} where {1} IN (select Max({1}) from {0} Group By {2})", table, uniqueIDField, distinctFieldValue, maxRecords);
                        }                        
                    }   
                }
                // The full SQL is logged as event 20 before it runs; it is recorded only when
                // loggingLevel admits the Verbose type.
                QlmDbUtils.LogEvent(qlmContext, LogSource, loggingLevel, 20, QlmEventType.Verbose, "GetDataSet", string.Empty, strSQL);

                cmd.CommandText = strSQL;

                // The adapter is created by the same factory as the command; DbDataAdapter.Fill
                // opens a closed connection itself and closes it again afterwards, so the caller
                // need not open qlmConn.
                DbDataAdapter db = Dal.ZallaTraFactory.CreateDataAdapter();
                db.SelectCommand = cmd;

                ds = new DataSet();
                try
                {
                    db.Fill(ds);

                    // An empty result still produces one table, so "Found 0 records" is logged for
                    // it; the no-table branch is reached only when the statement returns no result
                    // set at all.
                    if (ds.Tables.Count > 0)
                    {
                        int recordCount = ds.Tables[0].Rows.Count;
                        string strMessage = string.Format("Found {0} records for command {1}", recordCount, cmd.CommandText);
                        QlmDbUtils.LogEvent(qlmContext, LogSource, loggingLevel, 70, QlmEventType.Information, "GetDataSet", string.Empty, strMessage);
                    }
                    else
                    {
                        string strMessage = string.Format("Found no records");
                        QlmDbUtils.LogEvent(qlmContext, LogSource, loggingLevel, 75, QlmEventType.Information, "GetDataSet", string.Empty, strMessage);
                    }
                }
                catch (Exception ex)   // Command Errors
                {
                    // A failing query is logged twice, first here as event 25 with the SQL text
                    // and then by the outer catch as event 30, before the exception reaches the
                    // caller.
                    string strErr = string.Format(QlmServerUtilsResources.Res_ErrorExecutingQuery, strSQL, ex.Message);

                    QlmDbUtils.LogEvent(qlmContext, LogSource, loggingLevel, 25, QlmEventType.Error, "GetDataSet", string.Empty, strErr);
                    throw (ex);
                }
            }
            catch (Exception ex)    // Open Connection Errors
            {
                QlmDbUtils.LogEvent(qlmContext, LogSource, loggingLevel, 30, QlmEventType.Error, "GetDataSet", string.Empty, ex.Message);
                // GetDataSet does not swallow errors; callers such as GetRegisteredComputers must
                // catch them.
                throw (ex);
            }

            return ds;
        }

        /// <summary>
        /// Used to execute Stored Procedures
        /// </summary>
        /// <param name="storedProcedureName"></param>
        /// <param name="args">List of parameters</param>
        /// <returns></returns>
        public static DataSet ExecuteStoredProcedure(QlmContext qlmContext, DbConnection qlmConn, string storedProcedureName, List<QlmField> args)
        {
            // Runs a stored procedure with one typed parameter per QlmField and returns every
            // result set as a table of the DataSet; the logging and rethrowing follow the same
            // pattern as GetDataSet.
            DataSet ds = null;

            try
            {
                // open the database
                DbCommand cmd = Dal.ZallaTraFactory.CreateCommand(qlmConn);

                cmd.CommandType = CommandType.StoredProcedure; 
                cmd.CommandText = storedProcedureName;

                // A null argument list runs the procedure with no parameters.
                if (args != null)
                {
                    foreach (QlmField field in args)
                    {
                        DbParameter parameter = cmd.CreateParameter();

                        string parameterName = field.Name;
                        // A name without a leading @ gets one, so "UserID" becomes "@UserID"; null
                        // or empty names are left as they are.
                        if (!string.IsNullOrEmpty(parameterName))
                        {
                            if (!parameterName.StartsWith("@")) parameterName = "@" + parameterName;
                        }
                        parameter.ParameterName = parameterName;


                        // The type name is matched case-sensitively, so "Int" or "INT" falls
                        // through to the string case. A value that cannot be converted, such as
                        // "abc" for "int", throws in the outer try, where it is logged as event 30
                        // and rethrown; a null value converts to 0, false, DateTime.MinValue or 0m
                        // rather than to SQL NULL.
                        switch (field.DbType)
                        {
                            case "int":
                                {
                                    parameter.DbType = DbType.Int32;
                                    parameter.Value = Convert.ToInt32(field.Value);
                                }
                                break;
                            case "bigint":
                            case "long":
                                {
                                    parameter.DbType = DbType.Int64;
                                    parameter.Value = Convert.ToInt64(field.Value);
                                }
                                break;
                            case "bool":
                            case "boolean":
                                {
                                    parameter.DbType = DbType.Boolean;
                                    parameter.Value = Convert.ToBoolean(field.Value);
                                }
                                break;
                            case "date":
                            case "datetime":
                                {
                                    parameter.DbType = DbType.DateTime;
                                    parameter.Value = Convert.ToDateTime(field.Value);
                                }
                                break;
                            case "decimal":
                                {
                                    parameter.DbType = DbType.Decimal;
                                    parameter.Value = Convert.ToDecimal(field.Value);
                                }
                                break;

                            default: // string
                                {
                                    parameter.DbType = DbType.String;
                                    // The default case covers "string" and every unrecognized type
                                    // name; a null value becomes DBNull.Value so the procedure
                                    // receives SQL NULL.
                                    parameter.Value = (object)field.Value?.ToString() ?? DBNull.Value;
                                }
                                break;
                        }

                        cmd.Parameters.Add(parameter);
                    }
                }

                DbDataAdapter db = Dal.ZallaTraFactory.CreateDataAdapter();
                db.SelectCommand = cmd;

                ds = new DataSet();
                try
                {
                    // Fill puts each result set of the procedure into its own table, but only the
                    // row count of the first table is logged.
                    db.Fill(ds);
                    if (ds.Tables.Count > 0)
                    {
                        int recordCount = ds.Tables[0].Rows.Count;
                        string strMessage = string.Format("Found {0} records for command {1}", recordCount, cmd.CommandText);
                        QlmDbUtils.LogEvent(qlmContext, LogSource, loggingLevel, 70, QlmEventType.Information, "ExecuteStoredProcedure", string.Empty, strMessage);
                    }
                    else
                    {
                        string strMessage = string.Format("Found no records");
                        QlmDbUtils.LogEvent(qlmContext, LogSource, loggingLevel, 75, QlmEventType.Information, "ExecuteStoredProcedure", string.Empty, strMessage);
                    }
                }
                catch (Exception ex)   // Error executing SP
                {
                    // The same resource text as in GetDataSet is reused, with the procedure name
                    // in place of the SQL statement.
                    string strErr = string.Format(QlmServerUtilsResources.Res_ErrorExecutingQuery, storedProcedureName, ex.Message);

                    QlmDbUtils.LogEvent(qlmContext, LogSource, loggingLevel, 25, QlmEventType.Error, "ExecuteStoredProcedure", string.Empty, strErr);
                    throw (ex);
                }
            } catch (Exception ex)
            {
                QlmDbUtils.LogEvent(qlmContext, LogSource, loggingLevel, 30, QlmEventType.Error, "ExecuteStoredProcedure", string.Empty, "Failed to execute SP " + storedProcedureName + ": Exception: " + ex.Message);
                throw ex;
            }

            return ds;
        }

        public void GetLicenseInfo(string filter)
        {
        }

        /// <summary>
        /// Returns an UPDATE statement of the form "UPDATE &lt;table&gt; SET " followed by one "
        /// table.key=value " assignment per non-null entry, separated by commas, with each value
        /// inserted unquoted. Entries come out in Hashtable enumeration order, which is not
        /// defined. For example {ActivationKey: "AB-CD "} with table LicenseKeys gives "UPDATE
        /// LicenseKeys SET  LicenseKeys.ActivationKey=ABCD ". Exceptions are logged as event 5 and
        /// whatever text was built so far is returned.
        /// </summary>
        public string BuildWhereClause(QlmContext qlmContext, Hashtable conditions, string tableName)
        {
            string whereClause = string.Empty;
            try 
            {
                // build a statement like "UPDATE Authors SET Author = 'Joe Blow' where AuthorID = 11"
                ArrayList whereClauses = new ArrayList(10);
                string strKey = string.Empty;
                string strVal = string.Empty;
                foreach (DictionaryEntry oEntry in conditions)
                {
                    strKey = oEntry.Key.ToString();
                    // Entries with a null value are skipped entirely and add no assignment or
                    // comma.
                    if (oEntry.Value != null)
                    {
                        strVal = oEntry.Value.ToString();
                        // Key names are compared case-insensitively; for the two key columns
                        // dashes are removed first and whitespace trimmed after, so "AB-CD "
                        // becomes "ABCD".
                        if ((string.Compare(strKey, "ActivationKey", true) == 0) || (string.Compare(strKey, "ComputerKey", true) == 0))
                        {
                            // remove the '-' (dash) because there may be a that was entered by end-user
                            strVal = strVal.Replace("-", "");
                            strVal = strVal.Trim();
                        }
                        else if (string.Compare(strKey, "Email", true) == 0)
                        {   // instead of the email we have to comparte the userID
                            try
                            {
                                string errorMessage = string.Empty;
                                CustomersDs.CustomersRow userRow;
                                userRow = null;

                                // The email is replaced by the customer ID from FindUserByEmail,
                                // so an unknown address becomes "-2"; the column becomes UserID
                                // for LicenseKeys and LicenseKeysHistory and CustomerID for every
                                // other table. If this block throws, the key stays Email and the
                                // error is logged as event 980.
                                strVal = FindUserByEmail(qlmContext, strVal, ref userRow, ref errorMessage).ToString();
                                if ((string.Compare(tableName, "LicenseKeys", true) == 0) || (string.Compare(tableName, "LicenseKeysHistory", true) == 0))
                                {
                                    strKey = "UserID";
                                }
                                else strKey = "CustomerID";
                            }
                            catch (Exception ex)
                            {
                                LogEvent(qlmContext, LogSource, loggingLevel, 980, QlmEventType.Error, "UpdateLicenseInfo", string.Empty, ex.Message);
                            }
                        }

                        // The value is written without quotes, so string values appear as bare
                        // text in the statement.
                        whereClauses.Add(string.Format(" {0}.{1}={2} ", tableName, strKey, strVal));
                    }
                }

                for (int iWhereClause = 0; iWhereClause < whereClauses.Count; iWhereClause++)
                {
                    whereClause += (string)whereClauses[iWhereClause];
                    // A comma goes between assignments only, never after the last one.
                    if (iWhereClause < (whereClauses.Count - 1)) whereClause += ",";
                }

                whereClause = string.Format("UPDATE {0} SET ", tableName) + whereClause;
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, LogSource, loggingLevel, 5, QlmEventType.Error, "BuildWhereClause", string.Empty, ex.Message);
            }

            return whereClause;
        }

        /// <summary>
        /// Looks up a user by its email address
        /// </summary>
        /// <param name="email"></param>
        /// <param name="userRow"></param>
        /// <param name="errorMessage"></param>
        /// <returns>Returns the customerID assigned to this email or CUSTOMER_NOT_FOUND if it was not found or in case of an error</returns>
        public static int FindUserByEmail(QlmContext qlmContext, string email, ref CustomersDs.CustomersRow userRow, ref string errorMessage)
        {
            int userID = CUSTOMER_NOT_FOUND;
            try 
            {   // some programs may add quotes around email addresses in the environment variables
                char[] trimChars = new char[]{'\''};
                email = email.Trim();
                email = email.Trim(trimChars);

                // fill a customer table and populate missing data
                CalneLio.CustomersDsTableAdapters.CustomersTableAdapter customersAdapter = new CalneLio.CustomersDsTableAdapters.CustomersTableAdapter();
                customersAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                CustomersDs.CustomersDataTable customersDataTable = customersAdapter.GetCustomerInfo(email);
                // Only the first matching row is used; when none matches, userRow keeps the value
                // the caller passed in and the result stays CUSTOMER_NOT_FOUND.
                if ((customersDataTable != null) && (customersDataTable.Rows.Count > 0))
                {
                    userRow = customersDataTable.Rows[0] as CustomersDs.CustomersRow;
                    userID = userRow.CustomerID;
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Error finding user {0}. Error: {1}.", email, ex.Message);
                LogEvent(qlmContext, LogSource, loggingLevel, 1055, QlmEventType.Error, "FindUserByEmail", string.Empty, errorMessage);
                userID = CUSTOMER_NOT_FOUND;
            }
            return userID;
        }

        // used to find a user ID for a specific email address
        // since we need fast query that just returns the ID I couldn't use the Customers table adapter, which fetches all the unused fields from the Customers table
        public static int FindUserIDByEmail(QlmContext qlmContext, DbConnection qlmConn, string fieldName, string email, ref string errorMessage)
        {
            // Reads the column named by fieldName from the first Customers row whose email matches
            // and converts it to int; returns -1, not CUSTOMER_NOT_FOUND, when no row matches or
            // on any error. Unlike FindUserByEmail the address is not trimmed, and because
            // ExecuteReader is called directly the caller must pass an open connection.
            int userID = -1;

            try
            {
                DbCommand cmd = Dal.ZallaTraFactory.CreateCommand(qlmConn);
                string where = "SELECT * FROM Customers where email = @email";
                cmd.CommandText = where;
                DbParameter emailParameter = cmd.CreateParameter();
                emailParameter.ParameterName = "@email";
                // The email is sent as a parameter rather than inserted into the SQL text; a null
                // address is sent as DBNull.Value.
                emailParameter.Value = (object)email ?? DBNull.Value;
                cmd.Parameters.Add(emailParameter);
                DbDataReader r = cmd.ExecuteReader() ;
                try
                {
                    if (r.Read())
                    {
                        // Convert.ToInt32 throws on a DBNull value and a missing fieldName throws
                        // in the indexer; both end in the catch with -1.
                        userID = Convert.ToInt32(r[fieldName]);
                    }
                }
                finally
                {
                    // Closing in finally releases the reader even when reading the field throws,
                    // before the outer catch runs.
                    r.Close();
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Error finding user {0}. Error: {1}.", email, ex.Message);
                LogEvent(qlmContext, LogSource, loggingLevel, 440, QlmEventType.Error, "FindUserByIDByEmail", string.Empty, errorMessage);
                userID = -1;
            }
            return userID;
        }


        /// <summary>
        /// Copies the stored customer data into the empty customer fields of the e-commerce provider
        /// </summary>
        /// <param name="ep"></param>
        /// <param name="userRow"></param>
        public static void MergeUserData(QlmContext qlmContext, ECommerceProvider ep, CustomersDs.CustomersRow userRow)
        {
            // Each ep field that is null, empty or whitespace-only is filled from userRow when the
            // matching column is not DBNull; fields that already hold text are kept. Only the
            // customer name step is logged. An exception, such as from a null userRow, is logged
            // as event 120 and leaves the fields copied before it in place.
            try
            {
                if (string.IsNullOrWhiteSpace(ep.CustomerName) )
                {
                    if (!userRow.IsFullNameNull())
                    {
                        ep.CustomerName = userRow.FullName;
                        LogEvent(qlmContext, LogSource, loggingLevel, 145, QlmEventType.Verbose, "MergeUserData", string.Empty, string.Format("Setting Customer to: {0}.", userRow.FullName));
                    }
                    else LogEvent(qlmContext, LogSource, loggingLevel, 150, QlmEventType.Verbose, "MergeUserData", string.Empty, string.Format("Customer Name in DB is not set."));
                }
                else
                    LogEvent(qlmContext, LogSource, loggingLevel, 155, QlmEventType.Verbose, "MergeUserData", string.Empty, string.Format("Customer Name already set to: {0}.", ep.CustomerName));


                if ((string.IsNullOrWhiteSpace(ep.CustomerPhone))      && (!userRow.IsPhoneNull()))     ep.CustomerPhone    = userRow.Phone;
                if ((string.IsNullOrWhiteSpace(ep.CustomerCompany))    && (!userRow.IsCompanyNull()))   ep.CustomerCompany  = userRow.Company;
                if ((string.IsNullOrWhiteSpace(ep.CustomerAddress1))   && (!userRow.IsAddress1Null()))  ep.CustomerAddress1 = userRow.Address1;
                if ((string.IsNullOrWhiteSpace(ep.CustomerAddress2))   && (!userRow.IsAddress2Null()))  ep.CustomerAddress2 = userRow.Address2;
                if ((string.IsNullOrWhiteSpace(ep.CustomerCity))       && (!userRow.IsCityNull()))      ep.CustomerCity     = userRow.City;
                if ((string.IsNullOrWhiteSpace(ep.CustomerState))      && (!userRow.IsStateNull()))     ep.CustomerState    = userRow.State;
                if ((string.IsNullOrWhiteSpace(ep.CustomerZip))        && (!userRow.IsZipNull()))       ep.CustomerZip      = userRow.Zip;
                if ((string.IsNullOrWhiteSpace(ep.CustomerCountry))    && (!userRow.IsCountryNull()))   ep.CustomerCountry  = userRow.Country;
                if ((string.IsNullOrWhiteSpace(ep.CustomerIP))         && (!userRow.IsIPAddressNull())) ep.CustomerIP       = userRow.IPAddress;
                if ((string.IsNullOrWhiteSpace(ep.CustomerNotes))      && (!userRow.IsNotesNull()))     ep.CustomerNotes    = userRow.Notes;
                // The affiliate is taken from the customer's CreatedByAffiliate column.
                if ((string.IsNullOrWhiteSpace(ep.AffiliateID))        && (!userRow.IsCreatedByAffiliateNull())) ep.AffiliateID    = userRow.CreatedByAffiliate;
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, LogSource, loggingLevel, 120, QlmEventType.Error, "MergeUserData", string.Empty, ex.Message);
            }
        }

        /// <summary>
        /// Logs the event to the Event_Log table 
        /// </summary>
        /// <param name="qlmContext">For connection to QLM database</param>
        /// <param name="source">Source of the Event</param>
        /// <param name="currentLoggingLevel">Logging level mask that decides which event types are logged</param>
        /// <param name="eventID">Event identifier</param>
        /// <param name="type">Type of the event</param>
        /// <param name="category">Category of the field</param>
        /// <param name="user">Name of user who generated the event</param>
        /// <param name="details">Event Details</param>
        public static void LogEvent(QlmContext qlmContext, string source, int currentLoggingLevel, int eventID, QlmEventType type, string category, string user, string details)
        {
            try
            {
                // Without a context or connection string there is nowhere to write, so the call
                // silently does nothing.
                if (qlmContext == null) return;
                if (string.IsNullOrEmpty(qlmContext.ConnectionString)) return;

                int logEventType = (int)type;

                // An event is written only when every bit of the type's value is set in the level:
                // with the default level 3, a type value of 2 passes (3 & 2 == 2) while 4 does not
                // (3 & 4 == 0), and a type value of 0 always passes.
                if ((currentLoggingLevel & logEventType) == logEventType)
                {
                    if (string.IsNullOrEmpty(user))
                    {
                        // A null or empty user is filled from QlmContext.GetCallingUser before the
                        // row is written.
                        user = QlmContext.GetCallingUser(qlmContext);
                    }

                    CalneLio.EventLogDsTableAdapters.EventLogTableAdapter eventLogAdapter = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                    if (!string.IsNullOrEmpty(qlmContext.ConnectionString))
                    {
                        eventLogAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                    }
                    // The type is stored as a short and the time in UTC; the empty catch that
                    // follows means a failure to log never reaches the caller.
                    eventLogAdapter.AddEvent(source, eventID, (short)type, DateTime.UtcNow, category, user, details);

                }
            }
            catch { }
        }

        public static bool LoadProductsFromDB(QlmContext qlmContext, QlmProductMgr productMgr, out string errorMessage)
        {
            // Keeps products regardless of IncludeOnCustomerSite.
            return LoadProductsFromDB(qlmContext, productMgr, excludeCustomerSite: false, out errorMessage);
        }

        /// <summary>
        /// Loads all the products from the database to the product manager's cache
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool LoadProductsFromDB(QlmContext qlmContext, QlmProductMgr productMgr, bool excludeCustomerSite, out string errorMessage)
        {
            // Returns true when the product query and the loop complete; a product whose row fails
            // inside LoadFromProductRow is logged and left out, so true does not prove every row
            // was loaded. If GetAllProducts throws, Clear has not yet run, so the manager keeps
            // its previous products and false is returned with errorMessage set.
            bool productLoaded = false;
            errorMessage = string.Empty;
            try
            {
                LogEvent(qlmContext, LogSource, loggingLevel, 40, QlmEventType.Verbose, "LoadProductsFromDB", string.Empty, "Loading products from DB");

                CalneLio.ProductsDsTableAdapters.ProductsTableAdapter productsAdapter = new CalneLio.ProductsDsTableAdapters.ProductsTableAdapter();
                // With a null context or empty connection string the adapter keeps its default
                // connection string; LogEvent already returns early in that case.
                if (qlmContext != null)
                {
                    if (!string.IsNullOrEmpty(qlmContext.ConnectionString))
                    {
                        productsAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                    }
                }
                ProductsDs.ProductsDataTable productsTable = productsAdapter.GetAllProducts();

                // first empty the list
                lock (productMgr.ProductsLock)
                {
                    // Clearing and refilling both happen under ProductsLock, so a thread that also
                    // takes that lock sees either the old list or the fully reloaded one, never a
                    // half-filled list.
                    productMgr.Clear();
                    foreach (ProductsDs.ProductsRow productRow in productsTable.Rows)
                    {
                        // With excludeCustomerSite set, a product is skipped only when
                        // IncludeOnCustomerSite is explicitly false; a null value counts as
                        // included.
                        if (excludeCustomerSite) 
                        {
                            // skip this product since customer site won't need it
                            if (productRow.IsIncludeOnCustomerSiteNull() || productRow.IncludeOnCustomerSite == true) 
                                LoadFromProductRow(qlmContext, productMgr, productRow);
                        } else LoadFromProductRow(qlmContext, productMgr, productRow);

                    }
                }

                productLoaded = true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(qlmContext, LogSource, loggingLevel, 60, QlmEventType.Error, "LoadProductsFromDB", string.Empty, ex.Message);
            }

            LogEvent(qlmContext, LogSource, loggingLevel, 65, QlmEventType.Verbose, "LoadProductsFromDB", string.Empty, "Finished loading products from DB");
            return productLoaded;
        }
        
        public static bool LoadProductsFromDB(QlmContext qlmContext, QlmProductMgr productMgr, int productID, out string errorMessage)
        {
            // Loads every version of one product and replaces the whole manager contents with
            // them; unlike the other overload the context is used without a null check, so a null
            // context throws into the catch and the method returns false.
            bool productLoaded = false;
            errorMessage = string.Empty;
            try
            {
                LogEvent(qlmContext, LogSource, loggingLevel, 95, QlmEventType.Verbose, "LoadProductsFromDB", string.Empty, "Loading products from DB");

                CalneLio.ProductsDsTableAdapters.ProductsTableAdapter productsAdapter = new CalneLio.ProductsDsTableAdapters.ProductsTableAdapter();
                productsAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                ProductsDs.ProductsDataTable productsTable = productsAdapter.GetAllVersionsOfAProduct(productID);

                // first empty the list
                lock (productMgr.ProductsLock)
                {
                    productMgr.Clear();

                    foreach (ProductsDs.ProductsRow productRow in productsTable.Rows)
                    {
                        LoadFromProductRow(qlmContext, productMgr, productRow);
                    }
                }

                productLoaded = true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(qlmContext, LogSource, loggingLevel, 105, QlmEventType.Error, "LoadProductsFromDB", string.Empty, ex.Message);
            }

            LogEvent(qlmContext, LogSource, loggingLevel, 110, QlmEventType.Verbose, "LoadProductsFromDB", string.Empty, "Finished loading products from DB");
            return productLoaded;
        }

        /// <summary>
        /// Adds one product to the products buffer
        /// </summary>
        /// <param name="productRow"></param>
        private static void LoadFromProductRow(QlmContext qlmContext, QlmProductMgr productMgr, ProductsDs.ProductsRow productRow)
        {
            // Copies one product row into a QlmProduct and adds it to the manager; null date
            // columns become IsUtils.IsDate.MinSqlValue and null text columns become empty
            // strings. Any failure outside the key-decryption blocks is logged as event 115 and
            // the product is not added.
            try
            {
                DateTime releaseDate = IsUtils.IsDate.MinSqlValue;
                if (!productRow.IsReleaseDateNull()) releaseDate = productRow.ReleaseDate;
                DateTime modifiedDate = IsUtils.IsDate.MinSqlValue;
                if (!productRow.IsModifiedDateNull()) modifiedDate = productRow.ModifiedDate;
                string productFeatures = string.Empty;
                if (!productRow.IsFeaturesNull())
                {
                    productFeatures = productRow.Features;
                }
                string productUniqueID = string.Empty;
                // UniqueID is read in its own try, so any failure reading it leaves the ID empty
                // instead of dropping the product.
                try
                {
                    if (!productRow.IsUniqueIDNull())
                    {
                        productUniqueID = productRow.UniqueID;
                    }
                } catch { }

                LogEvent(qlmContext, LogSource, loggingLevel, 100, QlmEventType.Verbose, "LoadProductsFromDB", string.Empty, string.Format("Loading product {0} {1}.{2}", productRow.ProductName, productRow.Major, productRow.Minor));
                string productKey = string.Empty;
                string productGUID = string.Empty;
                if (!productRow.IsKeyNull()) productKey = productRow.Key;
                if (!productRow.IsGUIDNull()) productGUID = productRow.GUID;
                // Major and Minor go through Convert.ToInt32, so a non-integer numeric column type
                // is accepted as long as its value converts.
                QlmProduct product = new QlmProduct(productRow.ProductName, productRow.ID, Convert.ToInt32(productRow.Major), Convert.ToInt32(productRow.Minor), productKey, productGUID, productFeatures, releaseDate, modifiedDate, productUniqueID);
                if (!productRow.IsPuKNull()) product.PublicKey = productRow.PuK;
                if (!productRow.IsPrKNull())
                {
                    try
                    {
                        // The stored private key is decrypted with IsUtils.IsCrypt.Decrypt using
                        // the key obtained from EncryptionKeyProvider; if decryption fails,
                        // PrivateKey stays unset, event 120 is logged and the product is still
                        // added.
                        product.PrivateKey = IsUtils.IsCrypt.Decrypt(productRow.PrK, EncryptionKeyProvider.b(EncryptionKeyProvider.a()));
                    }
                    catch (Exception ex)
                    {
                        LogEvent(qlmContext, LogSource, loggingLevel, 120, QlmEventType.Error, "AddProductFromDB", string.Empty, string.Format("Failed to decrypt PrivateKey of product {0}. Error: {1}", product.FullName, ex.Message));
                    }
                }
                if (!productRow.IsMPuKNull()) product.MobilePublicKey = productRow.MPuK;
                if (!productRow.IsMPrKNull())
                {
                    try
                    {
                        // Same treatment for the MPrK column: a decryption failure is logged as
                        // event 125 and the product is kept without MobilePrivateKey.
                        product.MobilePrivateKey = IsUtils.IsCrypt.Decrypt(productRow.MPrK , EncryptionKeyProvider.b(EncryptionKeyProvider.a()));
                    }
                    catch (Exception ex)
                    {
                        LogEvent(qlmContext, LogSource, loggingLevel, 125, QlmEventType.Error, "AddProductFromDB", string.Empty, string.Format("Failed to decrypt MPrK of product {0}. Error: {1}", product.FullName, ex.Message));
                    }
                }

                if (!productRow.IsVendorIDNull()) product.VendorID = productRow.VendorID;

                if (!productRow.IsLatestVersionNull()) product.LatestVersion = productRow.LatestVersion;
                if (!productRow.IsLatestVersionUrlNull()) product.LatestVersionUrl = productRow.LatestVersionUrl;
                if (!productRow.IsLatestVersionNotesNull()) product.LatestVersionNotes = productRow.LatestVersionNotes;
                if (!productRow.IsProductDataNull()) product.ProductData = productRow.ProductData;
                if (!productRow.IsProductPropertiesNull())
                {
                    // The raw XML is kept in XmlValue and also parsed by Deserialize.
                    product.ProductProperties.XmlValue = productRow.ProductProperties;
                    product.ProductProperties.Deserialize(productRow.ProductProperties);
                }

                if (!productRow.IsIncludeInCheckForUpdatesNull()) product.IncludeInCheckForUpdates = productRow.IncludeInCheckForUpdates;
                if (!productRow.IsIncludeOnCustomerSiteNull()) product.IncludeOnCustomerSite = productRow.IncludeOnCustomerSite;

                // if there are previous keys - we need to add them
                QlmKeysManager keysMgr = new QlmKeysManager();
                // Stored key lists are trimmed before being deserialized; Previous_EncryptionKeys
                // fills PreviousEccKeys and Previous_MEncryptionKeys fills PreviousRSAKeys.
                if (!productRow.IsPrevious_EncryptionKeysNull())
                {
                    keysMgr.PreviousEccKeys = keysMgr.DeserializePreviousEncryptionKeys(productRow.Previous_EncryptionKeys.Trim());
                    product.PreviousEncryptionKeys = keysMgr.PreviousEccKeys;
                }
                if (!productRow.IsPrevious_MEncryptionKeysNull())
                {
                    keysMgr.PreviousRSAKeys = keysMgr.DeserializePreviousEncryptionKeys(productRow.Previous_MEncryptionKeys.Trim());
                    product.PreviousMEncryptionKeys = keysMgr.PreviousRSAKeys;
                }

                // The product is added only after all of its fields are set, so the manager never
                // holds a partly built product from this method.
                productMgr.AddProduct(product);
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, LogSource, loggingLevel, 115, QlmEventType.Error, "AddProductFromDB", string.Empty, ex.Message);
            }
        }

        /// <summary>
        /// Queries the database for a match in the list of all products for this license key.
        /// This is used to determine the public key to verify activation key + computer ID
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="activationKey"></param>
        /// <returns></returns>
        public static QlmProduct FindProduct(QlmContext qlmContext, string activationKey, string computerID, QlmLicense license)
        {
            // Each call builds a fresh QlmProductMgr and reloads every product from the database,
            // so the shared QlmApp cache is neither used nor changed; a failed load is logged as
            // event 55 and yields null.
            QlmProduct foundProduct = null;
            // get all the products that match this activation key + computerID
            QlmProductMgr productMgr = new QlmProductMgr();
            string errorMessage = string.Empty;
            if (LoadProductsFromDB(qlmContext, productMgr, out errorMessage))
            {
                foundProduct = FindProduct(qlmContext, productMgr, activationKey, computerID, license);
            }
            else
            {
                LogEvent(qlmContext, LogSource, loggingLevel, 55, QlmEventType.Error, "FindProduct", string.Empty, string.Format("Error loading the products from the database. Error: {0}", errorMessage));
            }

            return foundProduct;
        }

        /// <summary>
        /// Searches the product manager for the product that matches this license key.
        /// This is used to determine the public key to verify activation key + computer ID
        /// </summary>
        /// <param name="productMgr"></param>
        /// <param name="licenseKey"></param>
        /// <returns></returns>
        public static QlmProduct FindProduct(QlmContext qlmContext, QlmProductMgr productMgr, string licenseKey, string computerID, QlmLicense license )
        {
            // Matching is done by productMgr.GetProduct from the license, key and computer ID; a
            // null manager returns null and is logged as event 56, and a miss is logged as an
            // Error with the key and computer ID.
            QlmProduct foundProduct = null;
            if (productMgr != null)
            {
                // get all the products that match this activation key + computerID
                foundProduct = productMgr.GetProduct(license, licenseKey, computerID);

                if (foundProduct != null)
                {
                    LogEvent(qlmContext, LogSource, loggingLevel, 50, QlmEventType.Verbose, "FindProduct", string.Empty, string.Format("Found product {0}, PuK: {1}", foundProduct.Name, foundProduct.PublicKey));
                }
                else
                {
                    LogEvent(qlmContext, LogSource, loggingLevel, 55, QlmEventType.Error, "FindProduct", string.Empty, string.Format("No product was found for license key: {0} and computer ID: {1}", licenseKey, computerID));
                }
            }
            else
            {
                LogEvent(qlmContext, LogSource, loggingLevel, 56, QlmEventType.Error, "FindProduct", string.Empty, "Product Manager was not initialized");
            }

            return foundProduct;
        }

        /// <summary>
        /// Looks for the specified product, majorVersion and minorVersion in the database
        /// </summary>
        /// <param name="qlmContext"></param>
        /// <param name="productID"></param>
        /// <param name="majorVersion"></param>
        /// <param name="minorVersion"></param>
        /// <returns></returns>
        public static QlmProduct FindProduct(QlmContext qlmContext, int productID, int majorVersion, int minorVersion)
        {
            // Like the key-based overload, this reloads all products into a new manager on every
            // call; a missing version is only a Warning (event 85), while a load failure is an
            // Error (event 90).
            QlmProduct foundProduct = null;
            // get all the products that match this activation key + computerID
            QlmProductMgr productMgr = new QlmProductMgr();
            string errorMessage = string.Empty;
            if (LoadProductsFromDB(qlmContext, productMgr, out errorMessage))
            {
                foundProduct = productMgr.FindProduct(productID, majorVersion, minorVersion);

                if (foundProduct != null)
                {
                    LogEvent(qlmContext, LogSource, loggingLevel, 80, QlmEventType.Verbose, "FindProduct", string.Empty, string.Format("Found product {0}, PuK: {1}", foundProduct.Name, foundProduct.PublicKey));
                }
                else
                {
                    LogEvent(qlmContext, LogSource, loggingLevel, 85, QlmEventType.Warning, "FindProduct", string.Empty, string.Format("No product was found with productID {0}, majorVersion {1} and minorVersion {2}", productID, majorVersion, minorVersion));
                }
            }
            else
            {
                LogEvent(qlmContext, LogSource, loggingLevel, 90, QlmEventType.Error, "FindProduct", string.Empty, string.Format("Error loading the products from the database. Error: {0}", errorMessage));
            }

            return foundProduct;
        }

        public static void InitializeSqlSettings(string dbEngine, SqlSettings sqlSettings)
        {
            // Engine names are compared case-insensitively; only "MS-Access" gets "#" as the date
            // quote, every other name including "SQL Server" gets "'", and the wildcard is "%" in
            // every branch.
            sqlSettings.dbEngine = dbEngine;
            if (string.Compare(dbEngine, "MS-Access", true) == 0)
            {
                sqlSettings.sqlDateQuote        = "#";
                sqlSettings.sqlWildCard         = "%";
            }
            else if (string.Compare(dbEngine, "SQL Server", true) == 0)
            {
                sqlSettings.sqlDateQuote        = "'";
                sqlSettings.sqlWildCard         = "%";
            }
            else
            {   // SQL Server (default)
                sqlSettings.sqlDateQuote        = "'";
                sqlSettings.sqlWildCard         = "%";
            }
        }

        // checks whether the first table of the dataset has any rows
        private static bool DsHaveRows(DataSet ds)
        {
            // Only the first table is checked; a null data set, a data set with no tables or an
            // empty first table all give false.
            bool haveRows = false;
            if ((ds != null) && (ds.Tables.Count > 0))
            {
                DataTable dt = ds.Tables[0];
                if (dt != null)
                {
                    haveRows = dt.Rows.Count > 0;
                }
            }
            return haveRows;
        }


        public static bool ValidateDataSet(DataSet dataSet, out string result)
        {
            // Finds a System.Data.dll on disk, loads it with Assembly.LoadFrom and calls its
            // non-public ConstraintEnumerator, IsConstraintViolated, IsNotAllowDBNullViolated and
            // IsMaxLengthViolated members by reflection to report which constraints, non-null
            // columns and length limits the data set's rows break. Each violation adds one line to
            // result and sets the return value to false. If a named type or method is not found,
            // reflection returns null and the resulting exception is reported through the catch
            // block.
            bool success = true;
            result = string.Empty;

            StringBuilder logBuilder = new StringBuilder();
            try
            {
                // find path to the .NET 4.0 System.Data dll
                string pathForDotNetDlls = @"C:\Program Files (x86)\Reference Assemblies\Microsoft\Framework\.NETFramework"; // default path for .NET 4.0 dlls
                string dotNet404DLLpath = string.Empty;
                if (Directory.Exists(pathForDotNetDlls))
                {
                    // Searches every subfolder whose name starts with "V4", at any depth, and
                    // takes the first folder that directly contains System.Data.Dll.
                    foreach (string checkFolder in Directory.GetDirectories(pathForDotNetDlls, "V4*", SearchOption.AllDirectories))
                    {
                        string[] fileNames = Directory.GetFiles(checkFolder, "System.Data.Dll", SearchOption.TopDirectoryOnly);
                        if ((fileNames != null) && (fileNames.Length > 0))
                        {
                            dotNet404DLLpath = fileNames[0];
                            break;
                        }
                    }
                }

                // if it's not found then get it from the system dir
                if (string.IsNullOrEmpty(dotNet404DLLpath))
                {
                    // When the reference-assembly search finds nothing, the Framework64 copy under
                    // the Windows folder is used instead.
                    dotNet404DLLpath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), @"Microsoft.NET\Framework64\v4.0.30319\System.Data.Dll");
                }

                // When no dll exists, a message is recorded and success is false.
                if (File.Exists(dotNet404DLLpath))
                {
                    Assembly classesAssembly = Assembly.LoadFrom(dotNet404DLLpath);
                    Type constraintEnumeratorType = classesAssembly.GetType("System.Data.ConstraintEnumerator");
                    // The enumerator is built over the caller's data set so that GetNext walks
                    // that data set's constraints.
                    object enumObject = constraintEnumeratorType.GetConstructor(new Type[] { typeof(DataSet) }).Invoke(new object[] { dataSet });

                    BindingFlags bindings = BindingFlags.Instance | BindingFlags.Public;
                    MethodInfo method = constraintEnumeratorType.GetMethod("GetNext", bindings);

                    // GetNext advances to the next constraint and returns false when none are
                    // left, which ends the loop.
                    while ((bool)method.Invoke(enumObject, null))
                    {
                        Constraint c = (Constraint)constraintEnumeratorType.GetMethod("GetConstraint", bindings).Invoke(enumObject, null);
                        Type constraintType = c.GetType();


                        BindingFlags bindingFlags2 = BindingFlags.Instance | BindingFlags.NonPublic;
                        if ((bool)constraintType.GetMethod("IsConstraintViolated", bindingFlags2).Invoke(c, null))
                        {
                            logBuilder.Append("Constraint violated, ConstraintName: " + c.ConstraintName + ", tableName: " + c.Table);
                            logBuilder.AppendLine();
                            success = false;
                        }
                    }

                    foreach (DataTable dataTable in dataSet.Tables)
                    {
                        foreach (DataColumn column in dataTable.Columns)
                        {
                            Type columnType = column.GetType();
                            BindingFlags bindingFlags2 = BindingFlags.Instance | BindingFlags.NonPublic;
                            // Testing AllowDBNull first skips the reflective call for columns that
                            // accept nulls.
                            if (!column.AllowDBNull && (bool)columnType.GetMethod("IsNotAllowDBNullViolated", bindingFlags2).Invoke(column, null))
                            {
                                logBuilder.Append("DBnull violated  --> ColumnName: " + column.ColumnName + ", tableName: " + column.Table.TableName);
                                logBuilder.AppendLine();
                                success = false;
                            }
                            // A MaxLength of -1, the DataColumn default, means no limit, so only
                            // columns with a set maximum are checked.
                            if (column.MaxLength >= 0 && (bool)columnType.GetMethod("IsMaxLengthViolated", bindingFlags2).Invoke(column, null))
                            {
                                logBuilder.Append("MaxLength violated --> ColumnName: " + column.ColumnName + ", tableName: " + column.Table.TableName);
                                logBuilder.AppendLine();
                                success = false;
                            }
                        }
                    }
                }
                else
                {
                    logBuilder.AppendFormat("The file {0} does not exist.", dotNet404DLLpath);
                    logBuilder.AppendLine();
                    success = false;
                }
            }
            catch (Exception ex)
            {
                // An exception is reported in result and makes the data set count as not valid.
                logBuilder.AppendFormat("Exception: {0}", ex.Message);
                logBuilder.AppendLine();
                success = false;
            }
            finally
            {
                // Assigning result in finally guarantees the caller gets every message collected
                // so far, including one from an exception.
                result = logBuilder.ToString();
            }

            return success;
        }

        /// <summary>
        /// Converts the comma delimited string of Features (numbers) to readable names for the given dataRow
        /// Only works if the dataRow has ProductID, MajorVersion, MinorVersion, and Features Columns
        /// PRODUCT MUST BE IN PRODUCT MANAGER FOR THIS TO WORK
        /// </summary>
        public static string GetEnabledFeatures(QlmContext qlmContext, DataRow dr)
        {
            // Any error text from the lookup is discarded by this overload.
            string errorMessage = string.Empty;            
            return GetEnabledFeatures(qlmContext, dr, ref errorMessage);
        }

        public static string GetEnabledFeatures(QlmContext qlmContext, DataRow dr, ref string errorMessage)
        {            
            // Uses the default column names ProductID, MajorVersion and MinorVersion.
            return GetEnabledFeatures(qlmContext, dr, "ProductID", "MajorVersion", "MinorVersion", ref errorMessage);
        }

        /// <summary>
        /// Converts the comma delimited string of Features (numbers) to readable names for the given dataRow
        /// Only works if the dataRow has the specified ProductID, MajorVersion, MinorVersion fields and a Features field
        /// </summary>
        public static string GetEnabledFeatures(QlmContext qlmContext, DataRow dr, string productID_Field, string majorVersion_Field, string minorVersion_Field, ref string errorMessage)
        {
            // Returns the row's feature names joined by ";" from the cached product of that ID and
            // version, or an empty string when the raw features are empty, an ID column is missing
            // or null, the product is not cached or conversion gives nothing. Reasons are appended
            // to errorMessage, except that a cache fill first resets it. The raw features always
            // come from a column named "Features".
            int     productID       = -1;
            int     majorVersion    = -1;
            int     minorVersion    = -1;
            string  rawFeatures_num;
            string  rawFeatures = string.Empty;

            try
            {
                GetProduct_P_Mj_Mn_Features(dr, productID_Field, majorVersion_Field, minorVersion_Field, out productID, out majorVersion, out minorVersion, out rawFeatures_num);

                if (!string.IsNullOrEmpty(rawFeatures_num))
                {
                    // -1 is the value GetProduct_P_Mj_Mn_Features leaves for a null or unreadable
                    // column, so a stored value of -1 is treated the same as a missing one.
                    if ((productID != -1) && (majorVersion != -1) && (minorVersion != -1))
                    {
                        // first make sure we have all the products in cache (so we don't have to constantly go to the database)
                        if (QlmApp.productMgr.Products.Count == 0)
                        {
                            // The unlocked count check keeps the common path cheap; repeating it
                            // under ProductsLock stops two threads from both loading.
                            // LoadProductsFromDB takes the same lock again on this thread, which a
                            // C# lock allows, and its out parameter resets errorMessage to empty
                            // before loading.
                            lock (QlmApp.productMgr.ProductsLock)
                            {
                                // make sure another tread hasn't already started to fill it, if it has than the cache won't be empty
                                if (QlmApp.productMgr.Products.Count == 0)
                                {
                                    LoadProductsFromDB(qlmContext, QlmApp.productMgr, out errorMessage);
                                }
                            }
                        }
                        QlmProduct foundProduct = QlmApp.productMgr.FindProduct(productID, majorVersion, minorVersion);
                        if (foundProduct != null)
                        {
                            // convert to name
                            rawFeatures = foundProduct.ConvertToFeatureNames(rawFeatures_num, ";");
                            // A non-empty input that converts to an empty string counts as a
                            // conversion failure.
                            if ((!string.IsNullOrEmpty(rawFeatures_num)) && (string.IsNullOrEmpty(rawFeatures)))
                            {
                                errorMessage += string.Format("Failed to convert features {0}.", rawFeatures_num);
                            }
                        }
                        else
                        {
                            errorMessage += string.Format("Product not found. PID: {0}, Major: {1}, Minor{2}, Features: {3}.", productID, majorVersion, minorVersion, rawFeatures_num);
                        }
                    }
                    else
                    {
                        errorMessage += string.Format("Product information not found in dataset. PID: {0}, Major: {1}, Minor{2}, Features: {3}.", productID, majorVersion, minorVersion, rawFeatures_num);
                    }
                }
            } 
            catch (Exception ex)
            {
                errorMessage += ex.Message;
                // Exceptions are also written to IsUtils.IsApp.m_evtLog with id 5, in addition to
                // the text appended to errorMessage.
                IsUtils.IsApp.m_evtLog.WriteException(ex, 5, "QlmDbUtils");
            }

            return rawFeatures;
        }

        public static void PopulateEnabledFeatures(QlmContext qlmContext, DataTable table, string enabledFeaturesColumn, ref string errorMessage)
        {
            // Uses the default column names ProductID, MajorVersion and MinorVersion.
            PopulateEnabledFeatures(qlmContext, table, enabledFeaturesColumn, "ProductID", "MajorVersion", "MinorVersion", ref errorMessage);
        }

        /// <summary>
        /// Appends an extra column after each raw features column that lists the enabled features by name for each row
        /// </summary>
        public static void PopulateEnabledFeatures(QlmContext qlmContext, DataTable table, string enabledFeaturesColumn, string productID_Field, string majorVersion_Field, string minorVersion_Field, ref string errorMessage)
        {
            // Writes the feature names for each row into enabledFeaturesColumn, which must already
            // exist because the code assigns to it rather than adding it; rows with no match get
            // an empty string. A null or empty table is left alone.
            if ((table != null) && (table.Rows.Count > 0))
            {
                try
                {
                    // first make sure we have all the products in cache (so we don't have to constantly go to the database)
                    if (QlmApp.productMgr.Products.Count == 0)
                    {
                        lock (QlmApp.productMgr.ProductsLock)
                        {
                            // make sure another tread hasn't already started to fill it, if it has than the cache won't be empty
                            if (QlmApp.productMgr.Products.Count == 0)
                            {
                                // As in GetEnabledFeatures, the cache fill resets errorMessage
                                // through the out parameter before loading.
                                LoadProductsFromDB(qlmContext, QlmApp.productMgr, out errorMessage);
                            }
                        }
                    }



                    // A snapshot keyed by (ID, MajorVersion, MinorVersion) is built once under the
                    // lock, so the per-row lookups neither hold the lock nor scan the manager;
                    // when two products share a key, the first one enumerated wins. A row with
                    // ProductID 3, MajorVersion 2 and MinorVersion 0 looks up the key (3, 2, 0).
                    Dictionary<(int, int, int), QlmProduct> prodDictionary = new Dictionary<(int, int, int), QlmProduct>();
                    lock (QlmApp.productMgr.ProductsLock)
                    {
                        foreach (QlmProduct p in QlmApp.productMgr.Products.Values)
                        {
                            (int, int, int) key = (p.ID, p.MajorVersion, p.MinorVersion);
                            if (!prodDictionary.ContainsKey(key))
                            {
                                prodDictionary[key] = p;
                            }
                        }
                    }
                    // Now do the lookups and determine features
                    foreach (DataRow row in table.Rows)
                    {
                        string enabledFeatures = string.Empty;
                        // Each row has its own try, so a failure in one row is appended to
                        // errorMessage and the other rows are still processed.
                        try
                        {
                            // need the raw features from the previous column
                            GetProduct_P_Mj_Mn_Features(row, productID_Field, majorVersion_Field, minorVersion_Field, out int productID, out int majorVersion, out int minorVersion, out string rawFeatures_num);

                            if ((!string.IsNullOrEmpty(rawFeatures_num)) && (productID != -1) && (majorVersion != -1) && (minorVersion != -1))
                            {
                                (int, int, int) key = (productID, majorVersion, minorVersion);

                                if (prodDictionary.TryGetValue(key, out QlmProduct foundProduct))
                                {
                                    enabledFeatures = foundProduct.ConvertToFeatureNames(rawFeatures_num, ";");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            errorMessage += ex.Message;
                        }
                        // Assigned outside the inner try so every row gets a value; if the column
                        // does not exist this throws and the outer catch ends the whole loop.
                        row[enabledFeaturesColumn] = enabledFeatures;
                    }
                }
                catch (Exception ex)
                {
                    errorMessage += ex.Message;
                    IsUtils.IsApp.m_evtLog.WriteException(ex, 10, "QlmDbUtils");
                }
            }
        }

        // a helper function that safely (without throwing errors) obtains these properties from the Data Row
        // it's used by GetEnabledFeatures and PopulateEnabledFeatures
        private static void GetProduct_P_Mj_Mn_Features(DataRow rw, string productID_Field, string majorVersion_Field, string minorVersion_Field, out int productID, out int majorVersion, out int minorVersion, out string rawFeatures)
        {
            // The out values are set to -1 and empty first so they have defined values even if a
            // read fails.
            productID       = -1;
            majorVersion    = -1;
            minorVersion    = -1;
            rawFeatures     = string.Empty;

            try
            {
                // The reads run in order and stop at the first exception: ProductID uses a direct
                // (int) cast, so a value stored as long or short throws and leaves the version and
                // features at their defaults, while major and minor accept any value
                // Convert.ToInt32 can convert.
                if (!rw.IsNull(productID_Field))      productID       = (int)rw[productID_Field];
                if (!rw.IsNull(majorVersion_Field))   majorVersion    = Convert.ToInt32(rw[majorVersion_Field]);
                if (!rw.IsNull(minorVersion_Field))   minorVersion    = Convert.ToInt32(rw[minorVersion_Field]);
                if (!rw.IsNull("Features"))           rawFeatures     = rw["Features"].ToString();
            }
            catch { }
        }

        /// <summary>
        /// Returns true when at least one deactivation remains; a maxReleaseCount of -1 means
        /// unlimited, giving true with remainingDeactivations -1. Otherwise releases in
        /// LicenseKeysHistory since now minus maxReleasePeriodInDays are counted and subtracted: a
        /// limit of 3 with 2 releases leaves 1 and returns true, while 5 releases gives -2, clamped
        /// to 0, and returns false.
        /// </summary>
        public static bool CanReleaseLicense(QlmContext qlmContext, string activationKey, string computerID, int maxReleaseCount, int maxReleasePeriodInDays, bool maxReleasePerClient, out int remainingDeactivations, out string message)
        {
            remainingDeactivations = 0;
            message = string.Empty;

            if (maxReleaseCount == -1)
            {
                remainingDeactivations = -1;
                return true;
            }
            else
            {
                DateTime referenceTime = DateTime.UtcNow;
                TimeSpan timeSpan = new TimeSpan(maxReleasePeriodInDays, 0, 0, 0); // days    
                DateTime startDate = referenceTime.Subtract(timeSpan);

                CalneLio.LicenseKeysHistoryDsTableAdapters.LicenseKeysHistoryTableAdapter releasedLicensesAdapter = new CalneLio.LicenseKeysHistoryDsTableAdapters.LicenseKeysHistoryTableAdapter();
                releasedLicensesAdapter.Connection.ConnectionString = qlmContext.ConnectionString;

                int? releaseCount = 0;
                if (maxReleasePerClient)
                {
                    // In per-client mode the adapter counts only releases by this computer ID
                    // under the activation key.
                    releaseCount = releasedLicensesAdapter.GetNumberOfReleasesPerClient(activationKey, startDate, computerID);
                }
                else
                {
                    // if the number of activations is per AID (not per client) we also need to filter out releases from the same time and from the same computerID/computerName combination (i.e. from the same machine)
                    LicenseKeysHistoryDs.LicenseKeysHistoryDataTable releasedLicensesTable = releasedLicensesAdapter.GetReleasedLicenses(activationKey, startDate);
                    // In per-key mode, consecutive rows with the same ComputerID and ComputerName,
                    // compared case-insensitively, count as one release, so the result depends on
                    // the order the adapter returns rows in. Rows A/PC1, A/PC1, B/PC2, A/PC1 count
                    // as 3: the second row repeats the first, but the last differs from the B/PC2
                    // row before it.
                    if (releasedLicensesTable != null)
                    {
                        string prevComputerID = string.Empty;
                        string prevComputerName = string.Empty;

                        foreach (CalneLio.LicenseKeysHistoryDs.LicenseKeysHistoryRow row in releasedLicensesTable.Rows)
                        {
                            if ((string.Compare(prevComputerID, row.ComputerID, true) != 0) || (string.Compare(prevComputerName, row.ComputerName, true) != 0))
                            {
                                releaseCount = releaseCount + 1; // count it only if it has a different name than the previous
                                prevComputerID = row.ComputerID;
                                prevComputerName = row.ComputerName;
                            }
                        }
                    }
                }
                // If the per-client query returns null, reading .Value throws and the exception
                // reaches the caller, since this method has no catch.
                remainingDeactivations = maxReleaseCount - releaseCount.Value;

                if (remainingDeactivations < 0)
                    remainingDeactivations = 0;

                // The message is built on every limited check, whatever the outcome, and reports
                // the release count, the period in days and the limit.
                message = string.Format("Checking if user can release license on computer {0}. Found {1} released licenses in the past {2} days on . Maximum Allowed de-activations is {3}", computerID, releaseCount, timeSpan.Days, maxReleaseCount);

                return remainingDeactivations > 0;
            }
        }

        /// <summary>
        /// Gets the maxReleaseCount and maxReleasePeriodInDays for the given license row
        /// This handles any inheritence requirements
        /// </summary>
        public static void GetMaxActivationsData(QlmServerPropertyMgr spMgr, CalneLio.LicenseInfoDs.qryLicenseInfoRow drow, out int maxReleaseCount, out int maxReleasePeriodInDays)
        {
            // -2 stands for a null column and tells the next overload to fall back to the server
            // options for the limit and the period.
            int licenseMaxReleaseCount = -2;
            if (!drow.IsMaxReleaseCountNull())
            {
                licenseMaxReleaseCount = drow.MaxReleaseCount;
            }

            int licenseMaxReleasePeriodInDays = -2;
            if (!drow.IsMaxReleasePeriodInDaysNull())
            {
                licenseMaxReleasePeriodInDays = drow.MaxReleasePeriodInDays;
            }

            int numLicenses = drow.NumLicenses;
            GetMaxActivationsData(spMgr, licenseMaxReleaseCount, licenseMaxReleasePeriodInDays, numLicenses, out maxReleaseCount, out maxReleasePeriodInDays);
        }

        /// <summary>
        /// Gets the maxReleaseCount and maxReleasePeriodInDays for the given license
        /// This handles any inheritence requirements
        /// </summary>
        public static void GetMaxActivationsData(QlmServerPropertyMgr spMgr, int licenseMaxReleaseCount, int licenseMaxReleasePeriodInDays, int numLicenses, out int maxReleaseCount, out int maxReleasePeriodInDays)
        {
            // Resolves the effective limits. A licenseMaxReleaseCount of -2 takes the server
            // option maxReleaseCount, default -1; -1 means unlimited; any other value is the
            // license's own. Unless maxReleaseCountAbsolute is set, a limited count is multiplied
            // by numLicenses: license limit 2 with 5 licenses gives 10, or 2 when absolute, and a
            // server limit of 3 with 4 licenses gives 12. Any exception from the property manager
            // is swallowed, keeping whatever was assigned by then, starting from -1.
            maxReleaseCount = -1;
            maxReleasePeriodInDays = -1;

            try
            {
                if (licenseMaxReleaseCount == -2) // Use Server Global Options for maxReleaseCount and maxReleasePeriodInDays
                {
                    maxReleaseCount = spMgr.GetServerProperty(string.Empty, "options", "maxReleaseCount", -1);

                    if (!spMgr.GetServerProperty(string.Empty, "options", "maxReleaseCountAbsolute", false)) // Whether the deactivation limit is for the entire license pool or per-license
                    {
                        if (maxReleaseCount != -1)
                        {
                            maxReleaseCount = numLicenses * maxReleaseCount;
                        }
                    }
                }
                else
                {
                    if (licenseMaxReleaseCount == -1) // infinity
                    {
                        maxReleaseCount = -1;
                    }
                    else
                    {
                        if (spMgr.GetServerProperty(string.Empty, "options", "maxReleaseCountAbsolute", false)) // no need to use the max number of activations for each license since max release count is absolute
                        {
                            maxReleaseCount = licenseMaxReleaseCount;
                        }
                        else // each license in the pool needs has a set of max activations
                        {
                            maxReleaseCount = numLicenses * licenseMaxReleaseCount;
                        }
                    }

                    maxReleasePeriodInDays = licenseMaxReleasePeriodInDays;
                }

                // A period of -2 takes the server option maxReleasePeriodInDays, default -1; any
                // other license value is passed through as it is.
                if (licenseMaxReleasePeriodInDays == -2)  // Use server's settings
                {
                    maxReleasePeriodInDays = spMgr.GetServerProperty(string.Empty, "options", "maxReleasePeriodInDays", -1);
                }
            }
            catch { }
        }

        // used to remove timezone info from a dataset (since it was sent to the server and then back to the client, this would mean that the local time changes)
        public static void RemoveTimezoneForDataSet(DataSet ds)
        {
            // A null data set or one with no tables is left unchanged; otherwise each table is
            // handled by RemoveTimezoneForDataTable.
            if ((ds != null) && (ds.Tables != null) && (ds.Tables.Count > 0))
            {
                foreach (DataTable dt in ds.Tables)
                {
                    RemoveTimezoneForDataTable(dt);
                }
            }
        }

        // used to remove timezone info from a table (since it was sent to the server and then back to the client, this would mean that the local time changes)
        public static void RemoveTimezoneForDataTable(DataTable dt)
        {
            try
            {
                if ((dt != null) && (dt.Columns != null) && (dt.Columns.Count > 0))
                {
                    foreach (DataColumn dc in dt.Columns)
                    {
                        // Setting DateTime columns to DataSetDateTime.Unspecified makes
                        // serialization write the values without a time-zone offset, so they are
                        // not shifted to local time when the data set travels between server and
                        // client; an exception in the empty catch stops the remaining columns of
                        // that table.
                        if (dc.DataType == typeof(DateTime))
                        {
                            dc.DateTimeMode = DataSetDateTime.Unspecified;
                        }
                    }
                }
            }
            catch { }
        }

        public static bool RemoveInvalidCharacters(DataSet ds, string patternToRemove, ref string errorMessage)
        {
            // A null or empty pattern returns false without touching the data; otherwise the
            // result is true if any table had a value changed, and per-value warnings accumulate
            // in errorMessage.
            bool wasAnytModified = false;

            try
            {
                if (string.IsNullOrEmpty(patternToRemove))
                {
                    return false;
                }


                if ((ds != null) && (ds.Tables != null) && (ds.Tables.Count > 0))
                {
                    foreach (DataTable dt in ds.Tables)
                    {
                        // The |= keeps true once any table reports a change, while every table is
                        // still processed.
                        wasAnytModified |= RemoveInvalidCharacters(dt, patternToRemove, ref errorMessage);
                    }
                }
            }
            catch { }

            return wasAnytModified;
        }

        public static bool RemoveInvalidCharacters(DataTable dt, string patternToRemove, ref string errorMessage)
        {
            bool wasModified = false;

            // Every string cell of every row is passed through IsXmlArgument.CleanInvalidXmlChars
            // and written back, changed or not; a changed cell adds a warning that quotes its
            // original text. The empty catch stops at the first exception, keeping the cells
            // already cleaned.
            if (string.IsNullOrEmpty(patternToRemove))
            {
                return false;
            }

            try
            {
                if ((dt != null) && (dt.Columns != null) && (dt.Columns.Count > 0))
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        foreach (DataColumn dc in dt.Columns)
                        {
                            if (dc.DataType == typeof(string))
                            {
                                
                                string value = dr[dc] as string;
                                // DBNull and non-string values give null from the as-cast and are
                                // skipped.
                                if (value != null)
                                {
                                    bool wasInnerModified = false;
                                    dr[dc] = IsXmlArgument.CleanInvalidXmlChars(value, patternToRemove, out wasInnerModified);

                                    if (wasInnerModified)
                                    {
                                        errorMessage += string.Format(" Warning: Removed invalid characters from line: {0}", value);
                                    }

                                    wasModified |= wasInnerModified;
                                }
                            }
                        }
                    }
                }
            }
            catch { }

            return wasModified;
        }


        /// <summary>
        /// Removes every regex match of patternToRemove and then XML-escapes the rest with
        /// SecurityElement.Escape: text "a&lt;b" with a pattern matching only control characters
        /// becomes "a&amp;lt;b". An invalid regex pattern throws from Regex.Replace.
        /// </summary>
        private static string CleanInvalidXmlChars(string text, string patternToRemove)
        {
            return SecurityElement.Escape(Regex.Replace(text, patternToRemove, string.Empty));
        }


        // Helper function to get remaining deactivations (simplifies writing a line of code)
        public static int GetRemainingDeactivations(QlmContext qlmContext, QlmServerPropertyMgr spMgr, string activationKey, string computerID)
        {
            // Uses the first license-info row for the activation key to resolve its limits, then
            // counts the releases; returns -1 when no row is found, the same value that means
            // unlimited, so callers cannot tell the two apart from the result alone.
            CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter licKeyTA = new CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter();
            licKeyTA.Connection.ConnectionString = qlmContext.ConnectionString;

            CalneLio.LicenseInfoDs.qryLicenseInfoDataTable dt = licKeyTA.GetLicenseInfo(activationKey);
            if ((dt != null) && (dt.Rows.Count > 0))
            {
                CalneLio.LicenseInfoDs.qryLicenseInfoRow drow = (CalneLio.LicenseInfoDs.qryLicenseInfoRow)dt.Rows[0];

                int maxReleaseCount;
                int maxReleasePeriodInDays;
                int numLicenses = drow.NumLicenses;

                GetMaxActivationsData(spMgr, drow, out maxReleaseCount, out maxReleasePeriodInDays);
                return GetRemainingDeactivations(qlmContext, spMgr, activationKey, computerID, maxReleaseCount, maxReleasePeriodInDays, numLicenses);
            }

            return -1;
        }

        // Helper function to get remaining deactivations (simplifies writing a line of code)
        // Used for non online licensing (keys are not automatically replaced)
        public static int GetRemainingDeactivations(QlmContext qlmContext, ILicenseInfo li, QlmServerPropertyMgr spMgr)
        {
            // Starts from the server options and lets the license's own values replace them unless
            // they are -2; unlike GetMaxActivationsData this does not multiply by NumLicenses or
            // read maxReleaseCountAbsolute.
            string activationKey = li.ActivationKey;
            string computerID = li.ComputerID;
            int maxReleaseCount = spMgr.GetServerProperty(string.Empty, "options", "maxReleaseCount", -1);
            int maxReleasePeriodInDays = spMgr.GetServerProperty(string.Empty, "options", "maxReleasePeriodInDays", -1);

            if (li.MaxReleaseCount != -2)
            {
                maxReleaseCount = li.MaxReleaseCount;
            }
            if (li.MaxReleasePeriodInDays != -2)
            {
                maxReleasePeriodInDays = li.MaxReleasePeriodInDays;
            }

            return GetRemainingDeactivations(qlmContext, spMgr, activationKey, computerID, maxReleaseCount, maxReleasePeriodInDays, li.NumLicenses);
        }

        public static int GetRemainingDeactivations(QlmContext qlmContext, QlmServerPropertyMgr spMgr, string activationKey, string computerID, int maxReleaseCount, int maxReleasePeriodInDays, int numLicenses)
        {
            int remainingDeactivations;
            
            // The server option maxReleasePerClient, default false, chooses between counting per
            // computer and counting per activation key.
            bool maxReleasePerClient = spMgr.GetServerProperty(string.Empty, "options", "maxReleasePerClient", false);
            string message;

            // The boolean result and the message from CanReleaseLicense are discarded; only the
            // remaining count is returned, -1 for unlimited.
            CanReleaseLicense(qlmContext, activationKey, computerID, maxReleaseCount, maxReleasePeriodInDays, maxReleasePerClient, out remainingDeactivations, out message);
            return remainingDeactivations;
        }

        /*
         * Returns records that exist in both table1 and table2 based on the specified key column.
         * Duplicates are automatically removed to guarantee uniqueness.
         * 
         * Inputs:
         *      table1      - first DataTable
         *      table2      - second DataTable
         *      keyColumn   - name of the column used to compare rows (e.g., "ComputerID")
         * Returns:
         *      DataTable containing all matching rows from table1 and table2 (merged and deduplicated)
         */
        public static DataTable MergeIntersecting(DataTable table1, DataTable table2, string keyColumn)
        {
            // Keys are compared as strings through ToString, so DBNull values all count as the
            // empty string and match each other.
            HashSet<string> keys1 = new HashSet<string>();
            foreach (DataRow row in table1.Rows)
            {
                keys1.Add(row[keyColumn].ToString());
            }

            HashSet<string> keys2 = new HashSet<string>();
            foreach (DataRow row in table2.Rows)
            {
                keys2.Add(row[keyColumn].ToString());
            }

            // Only keys present in both tables are kept: table1 keys A, B, B and table2 keys B, C
            // give the set {B}.
            HashSet<string> intersectKeys = new HashSet<string>();
            foreach (string key in keys1)
            {
                if (keys2.Contains(key))
                {
                    intersectKeys.Add(key);
                }
            }

            // Clone copies table1's schema but no rows, and ImportRow copies each chosen row's
            // values and row state into it.
            DataTable matchingRows = table1.Clone();
            HashSet<string> processedKeys = new HashSet<string>();

            foreach (DataRow row in table1.Rows)
            {
                string key = row[keyColumn].ToString();
                // processedKeys makes only the first row seen for a key count, with table1 scanned
                // before table2; in the example above the result is one row, the first B row from
                // table1.
                if (intersectKeys.Contains(key) && !processedKeys.Contains(key))
                {
                    matchingRows.ImportRow(row);
                    processedKeys.Add(key);
                }
            }

            foreach (DataRow row in table2.Rows)
            {
                string key = row[keyColumn].ToString();
                if (intersectKeys.Contains(key) && !processedKeys.Contains(key))
                {
                    matchingRows.ImportRow(row);
                    processedKeys.Add(key);
                }
            }

            return matchingRows;
        }

        /*
         * Combines rows from two DataTables into one, ensuring no duplicate keys.
         * 
         * Inputs:
         *      table1      - first DataTable
         *      table2      - second DataTable
         *      keyColumn   - name of the column used to check for duplicates
         * Returns:
         *      DataTable containing all unique rows from table1 and table2
         */
        public static DataTable MergeUnique(DataTable table1, DataTable table2, string keyColumn)
        {
            // Keeps the first row seen for each key, with table1 rows taken before table2 rows:
            // table1 keys A, B and table2 keys B, C give A, B from table1, and C. The result uses
            // table1's schema, and rows are imported in Dictionary value order, which that type
            // does not guarantee.
            DataTable result = table1.Clone();
            Dictionary<string, DataRow> seenKeys = new Dictionary<string, DataRow>();

            foreach (DataRow row in table1.Rows)
            {
                // Keys are compared as strings, so DBNull and an empty string count as the same
                // key.
                string key = row[keyColumn].ToString();
                if (!seenKeys.ContainsKey(key))
                {
                    seenKeys.Add(key, row);
                }
            }

            foreach (DataRow row in table2.Rows)
            {
                string key = row[keyColumn].ToString();
                if (!seenKeys.ContainsKey(key))
                {
                    seenKeys.Add(key, row);
                }
            }

            foreach (DataRow row in seenKeys.Values)
            {
                result.ImportRow(row);
            }

            return result;
        }

        /*
         * Converts a DataTable to its XML string representation, including schema.
         * 
         * Inputs:
         *      table - DataTable object with data and schema
         * Returns:
         *      XML string of the DataTable
         */
        public static string ConvertToXml(DataTable table)
        {
            // WriteSchema puts the column definitions into the XML so a reader can rebuild the
            // typed columns; WriteXml fails for a table with no TableName, and the using block
            // disposes the writer after its text has been read.
            using (StringWriter writer = new StringWriter())
            {
                table.WriteXml(writer, XmlWriteMode.WriteSchema);
                return writer.ToString();
            }
        }




    }
}
