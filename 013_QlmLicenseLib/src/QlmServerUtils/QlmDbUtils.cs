using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Linq;
using System.Reflection;

using QlmLicenseLib;
using CalneLio;
using QlmServerHelper;
using CalneLio.CustomersDsTableAdapters;
using CalneLio.IllegalComputersDsTableAdapters;
using CalneLio.ProductsDsTableAdapters;
using CalneLio.EventLogDsTableAdapters;
using CalneLio.LicenseKeysHistoryDsTableAdapters;
using CalneLio.LicenseInfoDsTableAdapters;

namespace QlmServerUtils
{
    /// <summary>
    /// BuildWhereClause is an instance method and so needs a QlmDbUtils object, while the other
    /// helpers are called on the type itself.
    /// </summary>
    public class QlmDbUtils
    {
        /// <summary>
        /// Passed as the source argument of every LogEvent call in this class, so event-log rows
        /// written from here share this source value.
        /// </summary>
        private const string QSFILE_ID = "QlmDbUtils";

        /// <summary>
        /// Sentinel returned by FindUserByEmail when no customer row matches or the lookup throws;
        /// BuildWhereClause then uses its text, "-2", as the user ID it filters on.
        /// </summary>
        public const int CUSTOMER_NOT_FOUND = -2;
        public const int CUSTOMER_NONE = -1;

        /// <summary>
        /// Shared, mutable bit mask passed as currentLoggingLevel to every LogEvent call here; an
        /// event is written only when all bits of its type value are also set in this mask.
        /// Changing it affects every caller and thread at once.
        /// </summary>
        public static int loggingLevel = 3;

        /// <summary>
        /// Holds the SQL syntax pieces for one database engine; the values below are only the
        /// starting state, and InitializeSqlSettings overwrites dbEngine, sqlDateQuote and
        /// sqlWildCard while leaving the three format strings as they are.
        /// </summary>
        public class SqlSettings
        {
            public string sqlDateQuote = "#";
            public string sqlDateFieldFormat = "mm-dd-yyyy hh:nn:ss";
            public string dbEngine = "MSAccess";
            public string sqlDateTimeFormat = "#mm-dd-yyyy hh:nn:ss#";
            public string sqlDateValueFormat = "mm-dd-yyyy";
            /// <summary>
            /// The starting wildcard is "*", but InitializeSqlSettings replaces it with "%" in
            /// every branch, including the default one.
            /// </summary>
            public string sqlWildCard = "*";
        }

        /// <summary>
        /// Inserts one IllegalComputers row through a new table adapter bound to the context's
        /// connection string and returns true when the insert reports at least one affected row.
        /// The stored access time is DateTime.Now at the moment of the call; lastAccessedDate
        /// appears only in the error text. Any exception is logged as error event 15 and yields
        /// false.
        /// </summary>
        public static bool InsertIllegalComputer(QlmContext qlmContext, int userID, string activationKey, string computerKey, string computerID, 
            string computerName, DateTime lastAccessedDate, string qlmVersion, string ipAddress, string reason, QlmLicenseLib.EComputerType computerType, string clientVersion)
        {
            bool res = false;
            try {
                IllegalComputersTableAdapter ta = new IllegalComputersTableAdapter();
                ta.Connection.ConnectionString = qlmContext.ConnectionString;
                // computerType is stored as its integer enum value.
                res = (ta.Insert(userID, activationKey, computerKey, computerID, computerName, DateTime.Now, qlmVersion, ipAddress, reason, (int)computerType, clientVersion) > 0);
            } catch (Exception e) {
                object[] args = { activationKey, computerKey, computerName, lastAccessedDate, qlmVersion, ipAddress, reason, e.Message };
                string strMsg = string.Format("InsertIllegalComputer:{0},{1},{2},{3},{4},{5},{6},E:{7}", args);
                LogEvent(qlmContext, QSFILE_ID, loggingLevel, 15, QlmEventType.Error, "QlmDbUtils", string.Empty, strMsg);
            }
            return res;
        }

        /// <summary>
        /// Deletes the IllegalComputers row with this id and returns the affected row count, so 0
        /// means no row had that id; an exception is logged as event 15 and the result stays -1.
        /// </summary>
        public static int DeletetIllegalComputer(QlmContext qlmContext, Int64 id)
        {
            int result = -1;
            try {
                IllegalComputersTableAdapter ta = new IllegalComputersTableAdapter();
                ta.Connection.ConnectionString = qlmContext.ConnectionString;
                result = ta.DeleteQuery(id);
            } catch (Exception e) {
                string strMsg = string.Format("DeletetIllegalComputer:{0},E:{1}", id, e.Message);
                LogEvent(qlmContext, QSFILE_ID, loggingLevel, 15, QlmEventType.Error, "Error", string.Empty, strMsg);
            }
            return result;
        }

        /// <summary>
        /// Looks up the user owning the activation or computer key through GetRegisteredComputers,
        /// then updates the illegal-computer entries for that user and computer key through
        /// DoUpdateQuery and returns its count. Returns -1 when the lookup reports failure or
        /// anything throws; exceptions here are swallowed without logging. Because
        /// GetRegisteredComputers returns true even when no row is found, userID can still be -1
        /// when the update runs.
        /// </summary>
        public static int ResolveIllegalComputer(QlmContext qlmContext, DbConnection qlmConn, string activationKey, string computerKey)
        {
            int result = -1;
            try {
                DataSet dsTmp = null;
                int userID = -1;
                // activationKey is passed by ref and can come back filled from the ALK column when
                // only computerKey was given.
                bool getLkRes = GetRegisteredComputers(qlmContext, qlmConn, ref activationKey, computerKey, ref dsTmp, ref userID);
                if (getLkRes) {
                    IllegalComputersTableAdapter ta = new IllegalComputersTableAdapter();
                    ta.Connection.ConnectionString = qlmContext.ConnectionString;
                    result = ta.DoUpdateQuery(userID, computerKey);
                }
            } catch (Exception) {
            }
            return result;
        }

        // Retrieve the list of computers registered by activation key or by computer key
        public static bool GetRegisteredComputers(QlmContext qlmContext, DbConnection qlmConn, ref string activationKey, string computerKey, ref DataSet ds, ref int userID)
        {
            // Returns true once the lookup finishes without an exception, whether or not rows were
            // found, and false for two empty keys or when GetDataSet throws, in which case the
            // message goes to ErrorLogger2. ds receives the last data set read and userID the
            // USERID of the first matching row, left unchanged when none is read.
            bool result = false;
            string sqlFilter = "";
            string tableName;
            try {
                // Build the SQL Filter
                sqlFilter = String.Empty;

                // With neither key the filter would be empty, so the method stops here rather than
                // reading a whole table.
                if ((String.IsNullOrEmpty(activationKey)) && (String.IsNullOrEmpty (computerKey))) {
                    return false; // do not return all the dataset
                }

                // The activation key takes priority; the computer key is matched on ACK only when
                // activationKey is empty, so the filter always holds exactly one condition.
                if (!String.IsNullOrEmpty(activationKey)) {
                    if (sqlFilter.Length > 0) {
                        sqlFilter += " AND ";
                    }
                    // Single quotes are doubled for the SQL literal, e.g. the key AB'C becomes ALK
                    // = 'AB''C'.
                    sqlFilter += string.Format("ALK = '{0}'", activationKey.Replace("'", "''"));
                } else 
                // Key option by computer
                if (!String.IsNullOrEmpty(computerKey)) {
                    if (sqlFilter.Length > 0) {
                        sqlFilter += " AND ";
                    }
                    sqlFilter += string.Format("ACK = '{0}'", computerKey.Replace("'", "''"));
                }
                // The finished filter, e.g. "WHERE (1=1) AND ALK = 'K1'", carries its own WHERE
                // keyword because the plain branches of GetDataSet append it straight after the
                // table name.
                sqlFilter = "WHERE (1=1) AND " + sqlFilter;

                // Tables are tried in the order LicenseKeysHistory, LicenseKeys, Activations; the
                // first one with at least one matching row becomes ds.
                tableName = "LicenseKeysHistory";
                ds = GetDataSet(qlmContext, qlmConn, tableName, sqlFilter);

                if (!IsValidateDataSet(ds)) {
                    tableName = "LicenseKeys";
                    ds = GetDataSet(qlmContext, qlmConn, tableName, sqlFilter);
                    if (IsValidateDataSet(ds)) {
                        try {
                            // The direct (int) cast throws unless USERID arrives as a boxed Int32;
                            // that failure, or a DBNull value, is swallowed and userID keeps its
                            // previous value.
                            userID = (int)ds.Tables[0].Rows[0]["USERID"];
                        } catch { }
                    } else {
                        tableName = "Activations";
                        ds = GetDataSet(qlmContext, qlmConn, tableName, sqlFilter);
                        if (IsValidateDataSet(ds)) {
                            try {
                                userID = (int)ds.Tables[0].Rows[0]["USERID"];
                            } catch { }
                        }
                    }
                } else {
                    // History rows were found, so ds stays the history set and only the user ID is
                    // read from LicenseKeys with the same filter.
                    DataSet dsUser = GetDataSet(qlmContext, qlmConn, "LicenseKeys", sqlFilter);
                    if (IsValidateDataSet(dsUser)) {
                        try {
                            userID = (int)dsUser.Tables[0].Rows[0]["USERID"];
                        } catch { }
                    }
                }

                // When the search used only the computer key, the activation key of the first row
                // found is copied back through the ref parameter and the search is repeated by
                // ALK. That second call has a non-empty activationKey, so it skips this block and
                // the recursion stops after one level; its return value is ignored.
                if (string.IsNullOrEmpty(activationKey)) {
                    if (IsValidateDataSet(ds)) {
                        try {
                            activationKey = ds.Tables[0].Rows[0]["ALK"].ToString();
                            if (!string.IsNullOrEmpty(activationKey)) {
                                GetRegisteredComputers(qlmContext, qlmConn, ref activationKey, computerKey, ref ds, ref userID);
                            }
                        } catch { }
                    }
                }

                result = true;
            } catch (Exception e) {
                ErrorLogger2.Log(e.Message);
            }
            return result;
        }

        /// <summary>
        /// Reads every row of the table that matches the filter, with no row limit and no distinct
        /// subquery.
        /// </summary>
        public static DataSet GetDataSet(QlmContext qlmContext, DbConnection qlmConn, string table, string filter)
        {
            return GetDataSet(qlmContext, qlmConn, table, filter, -1, string.Empty, string.Empty);
        }

        /// <summary>
        /// Builds a SELECT statement as text from the table name and filter and fills a new DataSet
        /// through the adapter from DBAccessUtils. The filter is inserted verbatim, so callers must
        /// quote any values themselves. maxRecords of -1 means no TOP clause. When both
        /// distinctFieldValue and uniqueIDField are set, rows are limited by an IN subquery on
        /// uniqueIDField equal to distinctFieldValue. Errors are logged and rethrown, so callers
        /// must handle exceptions.
        /// </summary>
        public static DataSet GetDataSet(QlmContext qlmContext, DbConnection qlmConn, string table, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField)
        {
            DataSet ds = null;

            try {
                DbCommand cmdSql = qlmConn.CreateCommand();
                string sqlCmd = string.Empty;

                // In these branches the filter must start with its own WHERE or ORDER BY because
                // it follows the table name directly; e.g. table Customers, filter "WHERE ID = 5"
                // and maxRecords 10 give SELECT TOP 10 Customers.* FROM Customers WHERE ID = 5.
                if (string.IsNullOrEmpty(distinctFieldValue) || string.IsNullOrEmpty(uniqueIDField)) {
                    if (!string.IsNullOrEmpty(filter)) {
                        if (maxRecords == -1) {
                            sqlCmd = string.Format("SELECT {0}.* FROM {0} {1}", table, filter);
                        } else if (filter.ToUpper().Contains(" ORDER BY ") && filter.ToUpper().Contains(" DESC")) {
                            sqlCmd = string.Format("SELECT {0}.* FROM {0} {1}", table, filter);
                        } else {
                            sqlCmd = string.Format("SELECT TOP {0} {1}.* FROM {1} {2}", maxRecords, table, filter);
                        }
                    } else {
                        // With no filter the whole table is read, capped by TOP only when
                        // maxRecords is not -1.
                        if (maxRecords == -1) {
                            sqlCmd = string.Format("SELECT {0}.* FROM {0}", table);
                        } else {
                            sqlCmd = string.Format("SELECT TOP {0} {1}.* FROM {1}", maxRecords, table);
                        }
                    }
                } else {
                    // Here the filter is placed inside "1=1 AND {filter} And ..." so it must be a
                    // bare condition without a WHERE keyword, unlike the branches above;
                    // distinctFieldValue is inserted without quotes.
                    if (!string.IsNullOrEmpty(filter)) {
                        if (maxRecords == -1) {
                            sqlCmd = string.Format("SELECT {0}.* FROM {0} WHERE ({1} In (Select Distinct({1}) FROM {0} WHERE (1=1 AND {2} And {0}.{1} = {3})))", table, uniqueIDField, filter, distinctFieldValue);
                        } else {
                            // With a row limit the outer query is ordered by uniqueIDField
                            // descending before TOP applies.
                            sqlCmd = string.Format("SELECT TOP {4} {0}.* FROM {0} WHERE ({1} In (Select Distinct({1}) FROM {0} WHERE (1=1 AND {2} And {0}.{1} = {3}))) ORDER BY {1} DESC", table, uniqueIDField, filter, distinctFieldValue, maxRecords);
                        }
                    } else {
                        if (maxRecords == -1) {
                            sqlCmd = string.Format("SELECT {0}.* FROM {0} WHERE ({1} In (Select Distinct({1}) FROM {0} WHERE ({0}.{1} = {2})))", table, uniqueIDField, distinctFieldValue);
                        } else {
                            sqlCmd = string.Format("SELECT TOP {3} {0}.* FROM {0} WHERE ({1} In (Select Distinct({1}) FROM {0} WHERE ({0}.{1} = {2}))) ORDER BY {1} DESC", table, uniqueIDField, distinctFieldValue, maxRecords);
                        }
                    }
                }

                // The full SQL text is logged as verbose event 20 before it runs, subject to
                // loggingLevel.
                LogEvent(qlmContext, QSFILE_ID, loggingLevel, 20, QlmEventType.Verbose, "GetDataSet", string.Empty, sqlCmd);

                // populate the dataset
                cmdSql.CommandText = sqlCmd;
                // The command comes from qlmConn; Fill opens that connection itself when it is
                // closed and closes it again afterwards.
                DbDataAdapter da = DBAccessUtils.GetDbDataAdapter();
                da.SelectCommand = cmdSql;
                ds = new DataSet();

                try {
                    da.Fill(ds);

                    // Only the first table's row count is logged, as event 70; a fill that
                    // produces no table logs event 75.
                    if (ds.Tables.Count > 0) {
                        int rowCount = ds.Tables[0].Rows.Count;
                        string rowsFound;
                        rowsFound = String.Format("rows found  = {0} ({1})", rowCount, cmdSql.CommandText);
                        LogEvent(qlmContext, QSFILE_ID, loggingLevel, 70, QlmEventType.Information, "GetDataSet", string.Empty, rowsFound);
                    }
                    else {
                        LogEvent(qlmContext, QSFILE_ID, loggingLevel, 75, QlmEventType.Information, "GetDataSet", string.Empty, string.Format("0 rows were found"));
                    }
                }
                catch (Exception e) {
                    // The inner handler logs the SQL with the exception as event 25 and rethrows;
                    // the outer handler then logs the message again as event 30 and rethrows once
                    // more, so one failed fill leaves two error events.
                    LogEvent(qlmContext, QSFILE_ID, loggingLevel, 25, QlmEventType.Error, "GetDataSet", string.Empty, string.Format(Ln.ExceptionFormat, sqlCmd, e.Message));
                    throw e;
                }
            } catch (Exception e) {
                LogEvent(qlmContext, QSFILE_ID, loggingLevel, 30, QlmEventType.Error, "GetDataSet", string.Empty, e.Message);
                throw e;
            }
            return ds;
        }

        /// <summary>
        /// Runs a stored procedure on qlmConn with parameters built from QlmField name, type-name
        /// and value entries and returns the filled DataSet. FieldType is matched case-sensitively
        /// against a few lower-case names; anything else, including null, becomes a string
        /// parameter. A value that does not parse for its type throws, is logged and rethrown, so
        /// one bad argument aborts the whole call.
        /// </summary>
        public static DataSet ExecuteStoredProcedure(QlmContext qlmContext, DbConnection qlmConn, string storedProcedureName, List<QlmField> args)
        {
            DataSet dataSet = null;

            try {
                DbCommand cmdSql = qlmConn.CreateCommand();
                cmdSql.CommandText = storedProcedureName;
                cmdSql.CommandType = CommandType.StoredProcedure;

                if (args != null) {
                    DbParameter param;

                    foreach (QlmField arg in args) {
                        param = cmdSql.CreateParameter();
                        // Names get an "@" prefix when missing, e.g. UserID becomes @UserID, while
                        // @UserID stays as it is; an empty or null name is passed unchanged.
                        string fieldCvtName = arg.FieldName;
                        if (!String.IsNullOrEmpty(fieldCvtName)) {
                            if (!fieldCvtName.StartsWith("@")) {
                                fieldCvtName = "@" + fieldCvtName;
                            }
                        }

                        param.ParameterName = fieldCvtName;

                        // E.g. a field of type "bigint" with value "42" becomes an Int64 parameter
                        // holding 42, while type "Int" falls through to a string parameter holding
                        // "42".
                        switch (arg.FieldType) {
                            case "int":
                                DBAccessUtils.SetDbType(param, DbType.Int32);
                                param.Value = int.Parse(arg.FieldValue);
                                break;
                            case "long":
                            case "bigint":
                                DBAccessUtils.SetDbType(param, DbType.Int64);
                                param.Value = long.Parse(arg.FieldValue);
                                break;
                            case "bool":
                            case "boolean":
                                DBAccessUtils.SetDbType(param, DbType.Boolean);
                                param.Value = bool.Parse(arg.FieldValue);
                                break;
                            case "date":
                            case "datetime":
                                DBAccessUtils.SetDbType(param, DbType.DateTime);
                                param.Value = DateTime.Parse(arg.FieldValue);
                                break;
                            case "decimal":
                                DBAccessUtils.SetDbType(param, DbType.Decimal);
                                param.Value = decimal.Parse(arg.FieldValue);
                                break;
                            default:
                                DBAccessUtils.SetDbType(param, DbType.String);
                                // A null value is sent as DBNull rather than as a null reference.
                                param.Value = arg.FieldValue != null ? arg.FieldValue.ToString() : (object)DBNull.Value;
                                break;
                        }
                        cmdSql.Parameters.Add(param);
                    }
                }
                // As in GetDataSet, the command belongs to qlmConn and Fill opens that connection
                // itself if it is closed.
                DbDataAdapter da = DBAccessUtils.GetDbDataAdapter();
                da.SelectCommand = cmdSql;
                {
                    // populate the dataset
                    dataSet = new DataSet();

                    try {
                        da.Fill(dataSet);
                        if (dataSet.Tables.Count > 0) {
                            int rowCount = dataSet.Tables[0].Rows.Count;
                            string rowsFound;
                            rowsFound = String.Format("rows found  = {0} ({1})", rowCount, cmdSql.CommandText);
                            LogEvent(qlmContext, QSFILE_ID, loggingLevel, 70, QlmEventType.Information, "Stored Procedure", string.Empty, rowsFound);
                        }
                        else {
                            LogEvent(qlmContext, QSFILE_ID, loggingLevel, 75, QlmEventType.Information, "Stored Procedure", string.Empty, string.Format("0 rows were found"));
                        }

                    } catch (Exception e) {
                        // Failures are logged twice, here with the procedure name as event 25 and
                        // again by the outer handler as event 30, before the exception leaves the
                        // method.
                        LogEvent(qlmContext, QSFILE_ID, loggingLevel, 25, QlmEventType.Error, "Stored Procedure", string.Empty, string.Format(Ln.ExceptionFormat, storedProcedureName, e.Message));
                        throw e;
                    }
                }
               
            } catch (Exception e) {
                LogEvent(qlmContext, QSFILE_ID, loggingLevel, 30, QlmEventType.Error, "Stored Procedure", string.Empty, "Exception " + storedProcedureName + ": " + e.Message);
                throw e; // Stored Procedure
            }
            return dataSet;
        }

        public void GetLicenseInfo(string filter)
        {

        }

        /// <summary>
        /// Turns a Hashtable of field name to value into a WHERE clause for tableName that also
        /// excludes rows flagged IsDeleted. Each non-null entry becomes tableName.field = 'value'
        /// with single quotes doubled, joined by AND in the Hashtable's enumeration order; e.g.
        /// {ActivationKey: "AB-CD"} on LicenseKeys gives " WHERE (LicenseKeys.IsDeleted Is Null OR
        /// LicenseKeys.IsDeleted = false) AND (LicenseKeys.ActivationKey = 'ABCD') ". With no
        /// non-null entries the second group is empty parentheses; on an exception, such as a null
        /// Hashtable, the error is logged and an empty string returned.
        /// </summary>
        public string BuildWhereClause(QlmContext qlmContext, Hashtable conditions, string tableName)
        {
            string whereClause = String.Empty;

            try
            {
                ArrayList sqlWhereClause = new ArrayList(10);
                string field = string.Empty;
                string whereKey = string.Empty;

                foreach (DictionaryEntry whereCondition in conditions)
                {
                    field = whereCondition.Key.ToString();

                    if (whereCondition.Value != null)
                    {
                        whereKey = whereCondition.Value.ToString();

                        if ((String.Compare(field, "ActivationKey", true) == 0) ||
                            (String.Compare(field, "ComputerKey", true) == 0))
                        {
                            // Keys are compared without dashes or outer spaces, so "AB-CD "
                            // becomes "ABCD".
                            whereKey = whereKey.Replace("-", "");
                            whereKey = whereKey.Trim();
                        }
                        else if (String.Compare(field, "Email", true) == 0)
                        {
                            // Search by the customer found for this email
                            try
                            {
                                string errorMessage = string.Empty;
                                CustomersDs.CustomersRow userRow = null;
                                // An email is replaced by the customer ID found for it; when none
                                // is found the value becomes "-2" from CUSTOMER_NOT_FOUND and the
                                // column is still switched below.
                                int userID = FindUserByEmail(qlmContext, whereKey, ref userRow, ref errorMessage);
                                whereKey = userID.ToString();

                                // Customer tables hold the user ID in their ID column, every other
                                // table in UserID.
                                if ((String.Compare(tableName, "Customers", true) == 0) ||
                                    (String.Compare(tableName, "qryCustomers", true) == 0))
                                {
                                    field = "ID";
                                }
                                else
                                {
                                    field = "UserID";
                                }
                            }
                            catch (Exception e)
                            {
                                LogEvent(qlmContext, QSFILE_ID, loggingLevel, 980, QlmEventType.Error, "SQL Query Builder", string.Empty, e.Message);
                            }
                        }

                        sqlWhereClause.Add(string.Format("{0}.{1} = '{2}'", tableName, field, whereKey.Replace("'", "''")));
                    }
                }

                for (int i = 0; i < sqlWhereClause.Count; i++)
                {
                    whereClause += (string)sqlWhereClause[i];
                    if (i < sqlWhereClause.Count - 1)
                        whereClause += " AND ";
                }
                whereClause = string.Format(" WHERE ({0}.IsDeleted Is Null OR {0}.IsDeleted = false) AND ({1}) ", tableName, whereClause);
            }
            catch (Exception e)
            {
                LogEvent(qlmContext, QSFILE_ID, loggingLevel, 5, QlmEventType.Error, "SQL Query Builder", string.Empty, e.Message);
            }
            return whereClause;
        }

        /// <summary>
        /// Trims whitespace and then surrounding single quotes from the email, so a value wrapped
        /// in spaces and quotes is searched bare, and looks it up through the Customers adapter's
        /// GetDataBy_Email query. Returns the ID of the first matching row and sets userRow to it;
        /// otherwise returns CUSTOMER_NOT_FOUND and leaves userRow as passed in. A null email
        /// throws inside the try and, like any other exception, is reported in errorMessage and as
        /// event 1055.
        /// </summary>
        public static int FindUserByEmail(QlmContext qlmContext, string email, ref CustomersDs.CustomersRow userRow, ref string errorMessage)
        {
            int result = CUSTOMER_NOT_FOUND;
            char[] quoteChars = new char[] { '\'' };

            try
            {
                email = email.Trim();
                email = email.Trim(quoteChars);

                CustomersTableAdapter taModuleUser;
                taModuleUser = new CustomersTableAdapter();
                taModuleUser.Connection.ConnectionString = qlmContext.ConnectionString;

                CustomersDs.CustomersDataTable dataTable;
                dataTable = taModuleUser.GetDataBy_Email(email);

                if ((dataTable != null) && (dataTable.Rows.Count > 0)) {
                    userRow = (CustomersDs.CustomersRow)dataTable.Rows[0];
                    result = userRow.ID;
                }
            } catch (Exception e) {
                errorMessage = string.Format("Exception during Add User on Email:{0} E:{1}", email, e.Message);
                LogEvent(qlmContext, QSFILE_ID, loggingLevel, 1055, QlmEventType.Error, "QlmDbUtils", string.Empty, errorMessage);
                result = CUSTOMER_NOT_FOUND;
            }
            return result;
        }

        /// <summary>
        /// Runs a SELECT on Customers with the email quoted into the SQL text and returns the
        /// column named fieldName of the first row, converted with Convert.ToInt32. ExecuteReader
        /// needs qlmConn to be open already. Returns -1 when no row matches, when the column is
        /// missing, null or not convertible, or on any other exception; unlike FindUserByEmail the
        /// email is not trimmed and a miss gives -1 rather than -2.
        /// </summary>
        public static int FindUserIDByEmail(QlmContext qlmContext, DbConnection qlmConn, string fieldName, string email, ref string errorMessage)
        {
            int result = -1;
            try {
                DbCommand cmd = qlmConn.CreateCommand();
                // With a null email the ?. operator makes the argument null, which string.Format
                // writes as an empty string, giving EMail = ''.
                string sql = String.Format("SELECT * from Customers WHERE (EMail = '{0}')", email?.Replace("'", "''"));
                cmd.CommandText = sql;
                DbDataReader rd = cmd.ExecuteReader();

                if (rd.Read()) {
                    result = Convert.ToInt32(rd[fieldName]);
                }

                rd.Close();
            }
            catch (Exception e) {
                errorMessage = string.Format("Exception during finding the user with this email:{0} E:{1}", email, e.Message);
                LogEvent(qlmContext, QSFILE_ID, loggingLevel, 440, QlmEventType.Error, "QlmDbUtils", string.Empty, errorMessage);
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// Fills blank fields of the e-commerce provider object from the stored customer row: a
        /// field is copied only when the provider value is null or empty and the row column is not
        /// null, so data already on ep wins. The row's CompanyName maps to ep.Corporation. Only the
        /// first-name step logs what happened, as events 145, 150 or 155; an exception stops the
        /// remaining fields and is logged as event 120.
        /// </summary>
        public static void MergeUserData (QlmContext qlmContext, Brilanor.ECommerceProvider ep, CustomersDs.CustomersRow userRow)
        {
            try {
                if (string.IsNullOrEmpty(ep.ContactFirstName)) {
                    if (!userRow.IsContactFirstNameNull()) {
                        ep.ContactFirstName = userRow.ContactFirstName;
                        LogEvent(qlmContext, QSFILE_ID, loggingLevel, 145, QlmEventType.Verbose, "QlmDbUtils", string.Empty, string.Format("Merged ({0})", userRow.ContactFirstName));
                    } else {
                        LogEvent(qlmContext, QSFILE_ID, loggingLevel, 150, QlmEventType.Verbose, "QlmDbUtils", string.Empty, string.Format("Nothing to merge"));
                    }
                } else {
                    LogEvent(qlmContext, QSFILE_ID, loggingLevel, 155, QlmEventType.Verbose, "QlmDbUtils", string.Empty, string.Format("Already merged ({0})", ep.ContactFirstName));
                }

                if (string.IsNullOrEmpty(ep.ContactLastName)) {
                    if (!userRow.IsContactLastNameNull()) {
                        ep.ContactLastName = userRow.ContactLastName;
                    }
                }

                if (string.IsNullOrEmpty(ep.Title)) {
                    if (!userRow.IsTitleNull()) {
                        ep.Title = userRow.Title;
                    }
                }

                if (string.IsNullOrEmpty(ep.Department)) {
                    if (!userRow.IsDepartmentNull()) {
                        ep.Department = userRow.Department;
                    }
                }

                if (string.IsNullOrEmpty(ep.Address1)) {
                    if (!userRow.IsAddress1Null()) {
                        ep.Address1 = userRow.Address1;
                    }
                }

                if (string.IsNullOrEmpty(ep.Address2)) {
                    if (!userRow.IsAddress2Null()) {
                        ep.Address2 = userRow.Address2;
                    }
                }

                if (string.IsNullOrEmpty(ep.StreetNumber)) {
                    if (!userRow.IsStreetNumberNull()) {
                        ep.StreetNumber = userRow.StreetNumber;
                    }
                }

                if (string.IsNullOrEmpty(ep.Region)) {
                    if (!userRow.IsRegionNull()) {
                        ep.Region = userRow.Region;
                    }
                }

                if (string.IsNullOrEmpty(ep.Country)) {
                    if (!userRow.IsCountryNull()) {
                        ep.Country = userRow.Country;
                    }
                }

                if (string.IsNullOrEmpty(ep.Fax)) {
                    if (!userRow.IsFaxNull()) {
                        ep.Fax = userRow.Fax;
                    }
                }

                if (string.IsNullOrEmpty(ep.Homepage)) {
                    if (!userRow.IsHomepageNull()) {
                        ep.Homepage = userRow.Homepage;
                    }
                }

                if (string.IsNullOrEmpty(ep.Corporation)) {
                    if (!userRow.IsCompanyNameNull()) {
                        ep.Corporation = userRow.CompanyName;
                    }
                }
            } catch (Exception e) {
                LogEvent(qlmContext, QSFILE_ID, loggingLevel, 120, QlmEventType.Error, "QlmDbUtils", string.Empty, e.Message);
            }
        }

        /// <summary>
        /// Writes one EventLog row through a new table adapter, but only when a context with a
        /// connection string is present and every bit of the event type's integer value is also set
        /// in currentLoggingLevel. For example, with level 3 a type valued 2 passes (3 &amp; 2 = 2)
        /// while one valued 4 does not (3 &amp; 4 = 0). An empty user falls back to the context's
        /// UserName. Every exception, including a failed insert, is swallowed, so logging does not
        /// throw back into the caller.
        /// </summary>
        public static void LogEvent(QlmContext qlmContext, string source, int currentLoggingLevel, int eventID, QlmEventType type, string category, string user, string details)
        {
            EventLogTableAdapter eventLogTA;
            try
            {
                if ((qlmContext == null) || (string.IsNullOrEmpty(qlmContext.ConnectionString))) return;

                int result = (int)type;

                if ((currentLoggingLevel & result) == result)
                {
                    if (string.IsNullOrEmpty(user))
                    {
                        user = qlmContext.UserName;
                    }

                    eventLogTA = new EventLogTableAdapter();
                    if (!string.IsNullOrEmpty(qlmContext.ConnectionString))
                        eventLogTA.Connection.ConnectionString = qlmContext.ConnectionString;

                    // The type is stored through Convert.ToInt16, which throws for values outside
                    // the 16-bit range; the empty catch absorbs that as well.
                    eventLogTA.InsertQuery(source, eventID, Convert.ToInt16((int)type), DateTime.Now, category, user, details);
                }
            }
            catch { }
        }

        /// <summary>
        /// Loads every product, customer-site ones included.
        /// </summary>
        public static bool LoadProductsFromDB(QlmContext qlmContext, QlmProductMgr productMgr, out string errorMessage)
        {
          return(LoadProductsFromDB(qlmContext, productMgr, false, out errorMessage));
        }

        /// <summary>
        /// Replaces the contents of productMgr with products built from the Products rows,
        /// optionally skipping rows whose CustomerSite is false. The table is read before the lock
        /// is taken, so a failed read leaves the existing products untouched, while clearing and
        /// refilling happen together under ProductsLock, so code taking that lock sees either the
        /// old or the new list. Rows that fail to convert are logged and skipped inside
        /// LoadProductsFromDBProcess, so true only means the read succeeded. The closing verbose
        /// event 65 is written on success and failure alike.
        /// </summary>
        public static bool LoadProductsFromDB(QlmContext qlmContext, QlmProductMgr productMgr, bool excludeCustomerSite, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;

            try {
                LogEvent(qlmContext, QSFILE_ID, loggingLevel, 40, QlmEventType.Verbose, "DB Utilities", string.Empty, "Loading Products from DB...");

                ProductsTableAdapter taProducts = new ProductsTableAdapter();
                // A null context or an empty connection string keeps the adapter's own connection
                // string.
                if (qlmContext != null && (!String.IsNullOrEmpty(qlmContext.ConnectionString))) {
                    taProducts.Connection.ConnectionString = qlmContext.ConnectionString;
                }

                ProductsDs.ProductsDataTable dataTbl = taProducts.GetData();

                lock (productMgr.ProductsLock) {
                    productMgr.ClearProducts();

                    foreach (ProductsDs.ProductsRow row in dataTbl.Rows) {

                        // Only an explicit false is excluded; rows with CustomerSite null or true
                        // are loaded.
                        if (excludeCustomerSite) {
                            if (!row.IsCustomerSiteNull())
                            {
                                if (!row.CustomerSite)
                                {
                                    continue;
                                }
                            }
                        }
  
                        LoadProductsFromDBProcess(qlmContext, productMgr, row);
                    }
                }
                result = true;
            } catch (Exception e) {
                errorMessage = e.Message;
                LogEvent(qlmContext, QSFILE_ID, loggingLevel, 60, QlmEventType.Error, "DB Utilities", string.Empty, e.Message);
            }
            LogEvent(qlmContext, QSFILE_ID, loggingLevel, 65, QlmEventType.Verbose, "DB Utilities", string.Empty, "Loading Products from DB...Done");
            return result;
        }

        /// <summary>
        /// Same as the overload above but reads just the rows returned by the LoadProduct query for
        /// productID, with no customer-site filter. The context is dereferenced without a null
        /// check, so a null context ends in the catch with false and its message in errorMessage.
        /// </summary>
        public static bool LoadProductsFromDB(QlmContext qlmContext, QlmProductMgr productMgr, int productID, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;

            try {
                LogEvent(qlmContext, QSFILE_ID, loggingLevel, 95, QlmEventType.Verbose, "DB Utilities", string.Empty, "Loading Product from DB...");

                ProductsTableAdapter taProducts = new ProductsTableAdapter();
                taProducts.Connection.ConnectionString = qlmContext.ConnectionString;

                ProductsDs.ProductsDataTable dataTbl = taProducts.LoadProduct(productID);

                lock (productMgr.ProductsLock) {
                    productMgr.ClearProducts();

                    foreach (ProductsDs.ProductsRow row in dataTbl.Rows) {
                        LoadProductsFromDBProcess(qlmContext, productMgr, row);
                    }
                }
                result = true;
            } catch (Exception e) {
                errorMessage = e.Message;
                LogEvent(qlmContext, QSFILE_ID, loggingLevel, 105, QlmEventType.Error, "DB Utilities", string.Empty, e.Message);
            }
            LogEvent(qlmContext, QSFILE_ID, loggingLevel, 110, QlmEventType.Verbose, "DB Utilities", string.Empty, "Loading Product from DB...Done");
            return result;
        }

        /// <summary>
        /// Builds one QlmProduct from a Products row and adds it to productMgr; both callers hold
        /// ProductsLock around this. Null dates default to DateTime.Now and null strings to empty.
        /// The version columns are text parsed with int.Parse, so a non-numeric version such as
        /// "1a" throws and the whole row is skipped with event 115. A failure decrypting the API
        /// key or web API password is logged as event 120 or 125 and leaves that property unset,
        /// but the product is still added.
        /// </summary>
        private static void LoadProductsFromDBProcess(QlmContext qlmContext, QlmProductMgr productMgr, ProductsDs.ProductsRow row)
        {
            QlmProduct product = null;
            try {
                DateTime productPubOnWeb = DateTime.Now;
                if (!row.IsProductPubOnWebDateNull()) {
                    productPubOnWeb = row.ProductPubOnWebDate;
                }

                DateTime prodDateAdded = DateTime.Now;
                if (!row.IsDateAddedNull()) {
                    prodDateAdded = row.DateAdded;
                }

                string prodDBFilePath = string.Empty;
                if (!row.IsProductDBFilePathNull()) {
                    prodDBFilePath = row.ProductDBFilePath;
                }

                string prodCategory = string.Empty;
                // Category has its own try so that a failure reading it only leaves the category
                // empty instead of dropping the product.
                try {
                    if (!row.IsCategoryNull()) {
                        prodCategory = row.Category;
                    }
                } catch { }

                LogEvent(qlmContext, QSFILE_ID, loggingLevel, 100, QlmEventType.Verbose, "DB Utilities", string.Empty, string.Format("Loading product {0} {1}.{2}", row.ProductName, row.ProductMajorVersion, row.ProductMinorVersion));

                string prodKey = string.Empty;
                string prodPrivKey = string.Empty;

                if (!row.IsProductKeyNull()) {
                    prodKey = row.ProductKey;
                }

                if (!row.IsProductPrivateKeyNull()) {
                    prodPrivKey = row.ProductPrivateKey;
                }

                product = new QlmProduct(row.ProductName, row.ProductID, int.Parse(row.ProductMajorVersion), int.Parse(row.ProductMinorVersion), prodKey, prodPrivKey, prodDBFilePath, productPubOnWeb, prodDateAdded, prodCategory);

                if (!row.IsDescriptionNull()) {
                    product.Description = row.Description;
                }

                if (!row.IsEndpointProtectionServerApiKeyNull()) {
                    try {
                        // Both encrypted columns are decrypted with the key that
                        // KeyMaterialConverter.ToKey derives from the material of
                        // KeyMaterialProvider2.
                        product.EndpointProtectionServerApiKey = Decryptor.Decrypt(row.EndpointProtectionServerApiKey, KeyMaterialConverter.ToKey(KeyMaterialProvider2.GetKeyMaterial()));
                    } catch (Exception e) {
                        LogEvent(qlmContext, QSFILE_ID, loggingLevel, 120, QlmEventType.Error, "Product Utilities", string.Empty, string.Format("DB Utilities: could not decrypt the API key of product {0}. E:{1}", product.ProductName, e.Message));
                    }
                }

                if (!row.IsCategoryToolbarNull()) {
                    product.CategoryToolbar = row.CategoryToolbar;
                }

                if (!row.IsWebApiPasswordNull()) {
                    try {
                        product.WebApiPassword = Decryptor.Decrypt(row.WebApiPassword, KeyMaterialConverter.ToKey(KeyMaterialProvider2.GetKeyMaterial()));
                    } catch (Exception e) {
                        LogEvent(qlmContext, QSFILE_ID, loggingLevel, 125, QlmEventType.Error, "Product Utilities", string.Empty, string.Format("DB Utilities: could not decrypt the web API password of product {0}. E:{1}", product.ProductName, e.Message));
                    }
                }

                if (!row.IsExpiryDateProdNull()) {
                    product.ProductExpiryDate = row.ExpiryDateProd;
                }

                if (!row.IsIsSpotCheckNull()) {
                    product.IsSpotCheck = row.IsSpotCheck;
                }

                if (!row.IsSpecialType1Null()) {
                    product.SpecialType1 = row.SpecialType1;
                }

                if (!row.IsSpecialType2Null()) {
                    product.SpecialType2 = row.SpecialType2;
                }

                if (!row.IsSpecialType3Null()) {
                    product.SpecialType3 = row.SpecialType3;
                }

                // The features text is first parsed into the product's feature collection and then
                // validated against the same text.
                if (!row.IsFeaturesNull()) {
                    product.Features.Parse(row.Features);
                    product.Features.Validate(row.Features);
                }

                if (!row.IsProductLiteNull()) {
                    product.ProductLite = row.ProductLite;
                }

                if (!row.IsCustomerSiteNull()) {
                    product.CustomerSite = row.CustomerSite;
                }

                // Each public key part is trimmed, imported through the keys manager, and stored
                // on the product in the manager's exported form rather than as the raw column
                // text.
                QlmKeysManager keysManager = new QlmKeysManager();

                if (!row.IsPublicProductKeyPart1Null()) {
                    keysManager.PublicKey1 = keysManager.ImportKey(row.PublicProductKeyPart1.Trim());
                    product.PublicProductKeyPart1 = keysManager.ExportedKey1;
                }

                if (!row.IsPublicProductKeyPart2Null()) {
                    keysManager.PublicKey2 = keysManager.ImportKey(row.PublicProductKeyPart2.Trim());
                    product.PublicProductKeyPart2 = keysManager.ExportedKey2;
                }

                // Reached only when nothing above threw outside its own handler; otherwise the
                // product is not added.
                productMgr.AddNewProduct(product);

            } catch (Exception e) {
                LogEvent(qlmContext, QSFILE_ID, loggingLevel, 115, QlmEventType.Error, "Product Utilities", string.Empty, e.Message);
            }
        }

        // ret found product (=null if not found)
        public static QlmProduct FindProduct(QlmContext qlmContext, string activationKey, string computerID, QlmLicense license)
        {
            // Loads a fresh temporary product manager from the database on every call and searches
            // it for the product matching the license, key and computer ID; returns null when
            // loading fails or nothing matches. The shared QlmApp.productMgr is neither read nor
            // changed.
            QlmProduct theProduct = null;

            QlmProductMgr productMgrTemp = new QlmProductMgr();
            string errorMessage = string.Empty;
            if (LoadProductsFromDB(qlmContext, productMgrTemp, out errorMessage)) {
                theProduct = FindProduct(qlmContext, productMgrTemp, activationKey, computerID, license);
            } else
                LogEvent(qlmContext, QSFILE_ID, loggingLevel, 55, QlmEventType.Error, "Product Utilities", string.Empty, string.Format("Could not load product for this user: {0}", errorMessage));
            return theProduct;
        }

        // ret found product (=null if not found)
        public static QlmProduct FindProduct(QlmContext qlmContext, QlmProductMgr productMgr, string licenseKey, string computerID, QlmLicense license)
        {
            // Searches the given manager; a null manager or a miss gives null with error event 56
            // or 55, a hit a verbose event 50 naming product and version.
            QlmProduct theProduct = null;

            if (productMgr != null) {
                theProduct = productMgr.FindProduct(license, licenseKey, computerID);
                if (theProduct != null) {
                    LogEvent(qlmContext, QSFILE_ID, loggingLevel, 50, QlmEventType.Verbose, "Product Utilities", string.Empty, string.Format("Found product {0} ({1})", theProduct.ProductName, theProduct.ProductVersion));
                } else {
                    LogEvent(qlmContext, QSFILE_ID, loggingLevel, 55, QlmEventType.Error, "Product Utilities", string.Empty, string.Format("Could not find product for license {0} (computerID={1})", licenseKey, computerID));
                }
            } else {
                LogEvent(qlmContext, QSFILE_ID, loggingLevel, 56, QlmEventType.Error, "Product Utilities", string.Empty, "FindProduct: no product manager (is null)!");
            }
            return theProduct;
        }

        // ret found product (=null if not found)
        public static QlmProduct FindProduct(QlmContext qlmContext, int productID, int majorVersion, int minorVersion)
        {
            // Like the first overload, rebuilds a temporary manager from the database on each
            // call, then matches by product ID and major and minor version; a miss is logged as
            // warning 85 rather than as an error.
            QlmProduct theProduct = null;

            QlmProductMgr productMgrTemp = new QlmProductMgr();
            string errorMessage = string.Empty;
            if (LoadProductsFromDB(qlmContext, productMgrTemp, out errorMessage)) {
                theProduct = productMgrTemp.FindProduct(productID, majorVersion, minorVersion);
                if (theProduct != null) {
                    LogEvent(qlmContext, QSFILE_ID, loggingLevel, 80, QlmEventType.Verbose, "Product Utilities", string.Empty, string.Format("Found product {0} ({1})", theProduct.ProductName, theProduct.ProductVersion));
                } else {
                    LogEvent(qlmContext, QSFILE_ID, loggingLevel, 85, QlmEventType.Warning, "Product Utilities", string.Empty, string.Format("Could not find product {0}.{1}.{2}", productID, majorVersion, minorVersion));
                }
            } else
                LogEvent(qlmContext, QSFILE_ID, loggingLevel, 90, QlmEventType.Error, "Product Utilities", string.Empty, string.Format("Could not load product for this user: {0}", errorMessage));
            return theProduct;
        }

        /// <summary>
        /// Stores the engine name and, by a case-insensitive match, picks the date quote: "#" for
        /// MSAccess, a single quote for the second named engine and for any other name. The
        /// wildcard becomes "%" in every branch, and the date format fields keep whatever they
        /// held.
        /// </summary>
        public static void InitializeSqlSettings(string dbEngine, SqlSettings sqlSettings)
        {
            sqlSettings.dbEngine = dbEngine;

            if (string.Compare(dbEngine, "MSAccess", true) == 0) {
                sqlSettings.sqlDateQuote = "#";
                sqlSettings.sqlWildCard = "%";
            } else
              if (string.Compare(dbEngine, "MySQL", true) == 0) {
                sqlSettings.sqlDateQuote = "'";
                sqlSettings.sqlWildCard = "%";
            } else {
                // default
                sqlSettings.sqlDateQuote = "'";
                sqlSettings.sqlWildCard = "%";
            }
        }

        /// <summary>
        /// True only when the data set is non-null and its first table has at least one row; later
        /// tables are not looked at.
        /// </summary>
        private static bool IsValidateDataSet(DataSet dsTmp)
        {
            bool result = false;

            if (dsTmp != null) {
                if (dsTmp.Tables.Count > 0) {
                    DataTable table = dsTmp.Tables[0];
                    if (table != null) {
                        result = (table.Rows.Count > 0);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Checks a DataSet for rule violations by reflection on System.Data internals and returns
        /// false, with one line per problem in result, when a constraint is violated, a
        /// non-nullable column holds null, a value exceeds its column's MaxLength, the assembly
        /// cannot be found, or reflection throws. The assembly is the first System.Data.Common.dll
        /// found under the shared runtime folder, else System.Data.dll in the .NET Framework
        /// directory under the Windows folder. result is assigned in finally, so it holds the
        /// collected text on every path.
        /// </summary>
        public static bool ValidateDataSet(DataSet dataSet, out string result)
        {
            bool resultStatus = true; // true if there is no error , false if there is any error
            result = string.Empty;
            StringBuilder sbError = new StringBuilder();

            try {
                string assemblyPath = string.Empty;
                string frameworkDirectory = @"C:\Program Files\dotnet\shared\Microsoft.NETCore.App";

                if (Directory.Exists(frameworkDirectory)) {
                    // Every subdirectory at any depth is listed, and the scan stops at the first
                    // one that holds System.Data.Common.dll.
                    string[] dirs = Directory.GetDirectories(frameworkDirectory, "*", SearchOption.AllDirectories);

                    for (int i = 0; i < dirs.Length; i++) {
                        string[] fileNames = Directory.GetFiles(dirs[i], "System.Data.Common.dll", SearchOption.TopDirectoryOnly);
                        if ((fileNames != null) && (fileNames.Length > 0)) {
                            assemblyPath = fileNames[0];
                            break;
                        }
                    }
                }

                if (string.IsNullOrEmpty(assemblyPath)) {
                    assemblyPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), @"Microsoft.NET\Framework\v4.0.30319\System.Data.dll");
                }

                if (File.Exists(assemblyPath)) {
                    // Type, constructor and method names are looked up by string; if one is
                    // absent, the null result throws inside the try and is reported as a
                    // validation error.
                    Type enumeratorType = Assembly.LoadFrom(assemblyPath).GetType("System.Data.ConstraintEnumerator");
                    object enumerator = enumeratorType.GetConstructor(new Type[] { typeof(DataSet) }).Invoke(new object[] { dataSet });
                    BindingFlags publicFlags = BindingFlags.Instance | BindingFlags.Public;
                    MethodInfo getNext = enumeratorType.GetMethod("GetNext", publicFlags);

                    // check every constraint of the data set
                    while ((bool)getNext.Invoke(enumerator, null)) {
                        Constraint constraint = (Constraint)enumeratorType.GetMethod("GetConstraint", publicFlags).Invoke(enumerator, null);
                        Type constraintType = constraint.GetType();
                        BindingFlags internalFlags = BindingFlags.Instance | BindingFlags.NonPublic;
                        // IsConstraintViolated is a non-public instance method, hence the
                        // NonPublic binding flags.
                        if ((bool)constraintType.GetMethod("IsConstraintViolated", internalFlags).Invoke(constraint, null)) {
                            sbError.Append("Constraint " + constraint.ConstraintName + " violated in table " + (constraint.Table != null ? constraint.Table.ToString() : null));
                            sbError.AppendLine();
                            resultStatus = false;
                        }
                    }

                    // check the null and length rules of every column
                    foreach (DataTable dTable in dataSet.Tables) {
                        foreach (DataColumn dColumn in dTable.Columns) {
                            Type columnType = dColumn.GetType();
                            BindingFlags columnFlags = BindingFlags.Instance | BindingFlags.NonPublic;

                            // A column is tested only for the rules it declares: the null check
                            // when AllowDBNull is false, the length check when MaxLength is set to
                            // 0 or more rather than -1.
                            if (!dColumn.AllowDBNull) {
                                if ((bool)columnType.GetMethod("IsNotAllowDBNullViolated", columnFlags).Invoke(dColumn, null)) {
                                    sbError.Append("Null value in column " + dColumn.ColumnName + " violated in table " + dColumn.Table.TableName);
                                    sbError.AppendLine();
                                    resultStatus = false;
                                }
                            }

                            if (dColumn.MaxLength >= 0) {
                                if ((bool)columnType.GetMethod("IsMaxLengthViolated", columnFlags).Invoke(dColumn, null)) {
                                    sbError.Append("Max length of column " + dColumn.ColumnName + " violated in table " + dColumn.Table.TableName);
                                    sbError.AppendLine();
                                    resultStatus = false;
                                }
                            }
                        }
                    }
                } else {
                    sbError.AppendFormat("Could not find the assembly {0}", assemblyPath);
                    sbError.AppendLine();
                    resultStatus = false;
                }
            } catch (Exception ex) {
                sbError.AppendFormat("Validation Error: {0}", ex.Message);
                sbError.AppendLine();
                resultStatus = false;
            } finally {
                result = sbError.ToString();
            }

            return resultStatus;
        }

        /// <summary>
        /// Uses the default column names ProductID, MasterObjectMajorVersion and
        /// MasterObjectMinorVersion; any error text is discarded.
        /// </summary>
        public static string GetEnabledFeatures(QlmContext qlmContext, DataRow dr)
        {
            string errorMessage = string.Empty; // Consume

            return GetEnabledFeatures(qlmContext, dr, "ProductID", "MasterObjectMajorVersion", "MasterObjectMinorVersion", ref errorMessage);
        }

        public static string GetEnabledFeatures(QlmContext qlmContext, DataRow dr, ref string errorMessage)
        {
            return GetEnabledFeatures(qlmContext, dr, "ProductID", "MasterObjectMajorVersion", "MasterObjectMinorVersion", ref errorMessage);
        }

        /// <summary>
        /// Reads the product ID, both versions and the CollectionFeaturesValues text from the row,
        /// finds that product in the shared QlmApp.productMgr and returns its enabled feature names
        /// from ConvertFeaturesValuesToHumanReadableNames. Returns an empty string when the row has
        /// no feature values, when any of the three IDs is missing (-1), or when the product is
        /// unknown; all but the first case append a message to errorMessage instead of replacing
        /// it.
        /// </summary>
        public static string GetEnabledFeatures(QlmContext qlmContext, DataRow dr, string productID_Field, string majorVersion_Field, string minorVersion_Field, ref string errorMessage)
        {
            int productID = -1;
            int productMajorVersion = -1;
            int productMinorVersion = -1;
            string argLKFeaturesValues = string.Empty;

            string result = string.Empty;

            try {
                GetProductKeyFields(dr, productID_Field, majorVersion_Field, minorVersion_Field, out productID, out productMajorVersion, out productMinorVersion, out argLKFeaturesValues);

                if (!String.IsNullOrEmpty(argLKFeaturesValues)) {
                    if ((productID != -1) && (productMajorVersion != -1) && (productMinorVersion != -1)) {
                        // Double-checked load: the count is tested again inside ProductsLock so
                        // that only one thread fills an empty shared manager. LoadProductsFromDB
                        // writes errorMessage through its out parameter, which replaces any text
                        // the caller had put in it.
                        if (QlmApp.productMgr.Products.Count == 0) {
                            lock (QlmApp.productMgr.ProductsLock) {
                                if (QlmApp.productMgr.Products.Count == 0) {
                                    LoadProductsFromDB(qlmContext, QlmApp.productMgr, out errorMessage);
                                }
                            }
                        }

                        QlmProduct product = QlmApp.productMgr.FindProduct(productID, productMajorVersion, productMinorVersion);
                        if (product != null) {
                            result = product.ConvertFeaturesValuesToHumanReadableNames(argLKFeaturesValues, "enabled");

                            if (!String.IsNullOrEmpty(argLKFeaturesValues)) {
                                if (String.IsNullOrEmpty(result)) {
                                    errorMessage += string.Format("No enabled features found for FCC: {0}", argLKFeaturesValues);
                                }
                            }
                        } else {
                            errorMessage += string.Format("FindProduct: could not find product {0}.{1}.{2} for FCC: {3}", productID, productMajorVersion, productMinorVersion, argLKFeaturesValues);
                        }
                    } else {
                        errorMessage += string.Format("Invalid product {0}.{1}.{2} for FCC: {3}", productID, productMajorVersion, productMinorVersion, argLKFeaturesValues);
                    }
                }
            } catch (Exception ex) {
                errorMessage += ex.Message;
                // Exceptions are also written to the application event log with ID 5.
                EventLogWriter2.WriteException(IsUtils.IsApp.m_evtLog, ex, 5, "GetEnabledFeatures");
            }
            return result;
        }

        public static void PopulateEnabledFeatures(QlmContext qlmContext, DataTable table, string enabledFeaturesColumn, ref string errorMessage)
        {
            PopulateEnabledFeatures(qlmContext, table, enabledFeaturesColumn, "ProductID", "MasterObjectMajorVersion", "MasterObjectMinorVersion", ref errorMessage);
        }

        /// <summary>
        /// Fills enabledFeaturesColumn of each row with the enabled feature names of that row's
        /// product, or an empty string when the row lacks IDs or feature values or the product is
        /// unknown. A row-level exception appends to errorMessage and the row still gets an empty
        /// value; a failure writing the column stops the loop and is logged with ID 10.
        /// </summary>
        public static void PopulateEnabledFeatures(QlmContext qlmContext, DataTable table, string enabledFeaturesColumn, string productID_Field, string majorVersion_Field, string minorVersion_Field, ref string errorMessage)
        {
            if ((table == null) || (table.Rows.Count == 0)) {
                return;
            }

            try {
                if (QlmApp.productMgr.Products.Count == 0) {
                    lock (QlmApp.productMgr.ProductsLock) {
                        if (QlmApp.productMgr.Products.Count == 0) {
                            LoadProductsFromDB(qlmContext, QlmApp.productMgr, out errorMessage);
                        }
                    }
                }

                // Products are copied once into a dictionary keyed by (ID, major, minor) so each
                // row is a single lookup; when two products share a key, the first in the
                // manager's list is kept.
                Dictionary<(int, int, int), QlmProduct> productsByKey = new Dictionary<(int, int, int), QlmProduct>();
                lock (QlmApp.productMgr.ProductsLock)
                {
                    // ToList copies the product list inside the lock, so the dictionary is built
                    // from a stable snapshot.
                    foreach (QlmProduct product in QlmApp.productMgr.Products.ToList())
                    {
                        var key = (product.ProductID, product.ProductMajorVersion, product.ProductMinorVersion);
                        if (!productsByKey.ContainsKey(key))
                        {
                            productsByKey[key] = product;
                        }
                    }
                }

                foreach (DataRow dr in table.Rows) {
                    string feature = string.Empty;
                    try {
                        int productID;
                        int productMajorVersion;
                        int productMinorVersion;
                        string argLKFeaturesValues;

                        GetProductKeyFields(dr, productID_Field, majorVersion_Field, minorVersion_Field, out productID, out productMajorVersion, out productMinorVersion, out argLKFeaturesValues);

                        if (!String.IsNullOrEmpty(argLKFeaturesValues) && (productID != -1) && (productMajorVersion != -1) && (productMinorVersion != -1)) {
                            QlmProduct qlmProduct;
                            var key = (productID, productMajorVersion, productMinorVersion);
                            // the products are taken from the product manager cached values
                            if (productsByKey.TryGetValue(key, out qlmProduct))
                            {
                                feature = qlmProduct.ConvertFeaturesValuesToHumanReadableNames(argLKFeaturesValues, "enabled");
                            }
                        }
                    } catch (Exception ex) {
                        errorMessage += ex.Message;
                    }
                    dr[enabledFeaturesColumn] = feature;
                }
            } catch (Exception ex) {
                errorMessage += ex.Message;
                EventLogWriter2.WriteException(IsUtils.IsApp.m_evtLog, ex, 10, "PopulateEnabledFeatures");
            }
        }

        /// <summary>
        /// Reads the product key fields of a row, leaving -1 or an empty string for nulls.
        /// productID uses a direct (int) cast and so needs a boxed Int32, while the versions go
        /// through Convert.ToInt32 and also accept other numeric types or numeric strings such as
        /// "2". Any exception, including a missing column, is swallowed and leaves the fields not
        /// yet read at their defaults; the features column name CollectionFeaturesValues is fixed.
        /// </summary>
        private static void GetProductKeyFields(DataRow dr,
                                string productID_Field,
                                string majorVersion_Field,
                                string minorVersion_Field,
                                out int productID, out int productMajorVersion, out int productMinorVersion,
                                out string featuresValues)
        {
            productID = -1;
            productMajorVersion = -1;
            productMinorVersion = -1;
            featuresValues = string.Empty;

            try {
                if (!dr.IsNull(productID_Field)) {
                    productID = (int)dr[productID_Field];
                }
                if (!dr.IsNull(majorVersion_Field)) {
                    productMajorVersion = Convert.ToInt32(dr[majorVersion_Field]);
                }
                if (!dr.IsNull(minorVersion_Field)) {
                    productMinorVersion = Convert.ToInt32(dr[minorVersion_Field]);
                }
                if (!dr.IsNull("CollectionFeaturesValues")) {
                    featuresValues = dr["CollectionFeaturesValues"].ToString();
                }
            } catch { }
        }

        /// <summary>
        /// Decides whether another release is allowed by counting releases of the activation key
        /// recorded in LicenseKeysHistory since now minus maxReleasePeriodInDays.
        /// remainingDeactivations is maxReleaseCount minus that count, clamped at 0, and the result
        /// is true only while it is above 0; e.g. a maximum of 3 with 2 counted gives 1 and true, a
        /// maximum of 2 with 2 counted gives 0 and false. message records the count and limits.
        /// Database exceptions are not caught here.
        /// </summary>
        public static bool CanReleaseLicense(QlmContext qlmContext, string activationKey, string computerID, int maxReleaseCount, int maxReleasePeriodInDays, bool maxReleasePerClient, out int remainingDeactivations, out string message)
        {
            remainingDeactivations = 0;
            message = string.Empty;

            // A limit of -1 means unlimited: no query runs and remainingDeactivations is reported
            // as -1.
            if (maxReleaseCount == -1) {
                // no impact in this case
                remainingDeactivations = -1;
                return true;
            }

            // A period of -1 days gives a negative TimeSpan, so the cutoff lands one day after
            // now.
            TimeSpan deactivationPeriod = new TimeSpan(maxReleasePeriodInDays, 0, 0, 0);
            DateTime date = DateTime.Now - deactivationPeriod;
            LicenseKeysHistoryTableAdapter ta = new LicenseKeysHistoryTableAdapter();
            ta.Connection.ConnectionString = qlmContext.ConnectionString;
            int? nbActivations = 0;

            // Per-client counting lets the database count releases of this key on this computer
            // only; otherwise each release of the key counts, whichever computer made it.
            if (maxReleasePerClient) {
                nbActivations = ta.ScalarQueryNbActivationsReleasedPerComputer(activationKey, date, computerID);
            }
            else {
                LicenseKeysHistoryDs.LicenseKeysHistoryDataTable dt;
                dt = ta.GetData_ActivationsReleased(activationKey, date);
                if (dt != null) {
                    String lastComputerID = string.Empty;
                    String lastActivationKey = string.Empty;

                    foreach (LicenseKeysHistoryDs.LicenseKeysHistoryRow row in dt.Rows) {

                        // check if we are loading the same computerID and ActivationKey to avoid the counting of the duplicate lines
                        if (string.Compare(lastComputerID, row.ACK, true) == 0)
                        {
                            if (string.Compare(lastActivationKey, row.ALK, true) == 0)
                            {
                                continue;
                            }
                        }

                        // Only consecutive rows with the same ACK and ALK, compared
                        // case-insensitively, collapse into one, so rows A/K, A/K, B/K, A/K count
                        // 3; the count depends on the row order the query returns.
                        nbActivations = nbActivations + 1;
                        lastComputerID = row.ACK;
                        lastActivationKey = row.ALK;
                    }
                }
            }

            // A null count from the scalar query is treated as 0.
            remainingDeactivations = maxReleaseCount - nbActivations.GetValueOrDefault();
            if (remainingDeactivations < 0) {
                remainingDeactivations = 0;
            }

            message = String.Format("computerID {0} released activation {1} times within {2} days (max release was {3})", computerID, nbActivations, deactivationPeriod.Days, maxReleaseCount);

            return (remainingDeactivations > 0);
        }

        /// <summary>
        /// Maps null license columns to -2, the marker for "use the global setting", and passes the
        /// license limits with NumberOfLicensesSold to the overload below.
        /// </summary>
        public static void GetMaxActivationsData(QlmServerPropertyMgr spMgr, LicenseInfoDs.qryLicenseInfoRow drow, out int maxReleaseCount, out int maxReleasePeriodInDays)
        {
            int licenseMaxReleaseCount = -2;

            if (!drow.IsMaxReleaseCountNull()) {
                licenseMaxReleaseCount = drow.MaxReleaseCount;
            }

            int licenseMaxReleasePeriodInDays = -2;

            if (!drow.IsMaxReleasePeriodInDaysNull()) {
                licenseMaxReleasePeriodInDays = drow.MaxReleasePeriodInDays;
            }

            int numLicenses = drow.NumberOfLicensesSold;

            GetMaxActivationsData(spMgr, licenseMaxReleaseCount, licenseMaxReleasePeriodInDays, numLicenses, out maxReleaseCount, out maxReleasePeriodInDays);
        }

        /// <summary>
        /// Combines license values and global MaxReleaseSettings server properties into the
        /// effective count and period; -1 in the outputs means no limit and -2 in the inputs means
        /// not set on the license. The MaxReleaseCountAutoMultiplyByNumLicenses flag acts in
        /// opposite directions: a global count is multiplied by numLicenses when it is true, a
        /// license count when it is false. E.g. count 2 and 5 licenses: global with flag true gives
        /// 10, license with flag false gives 10, license with flag true gives 2.
        /// </summary>
        public static void GetMaxActivationsData(QlmServerPropertyMgr spMgr, int licenseMaxReleaseCount, int licenseMaxReleasePeriodInDays, int numLicenses, out int maxReleaseCount, out int maxReleasePeriodInDays)
        {
            // An exception from the property manager is swallowed, leaving whatever was assigned
            // so far, at least these -1 defaults.
            maxReleaseCount = -1;
            maxReleasePeriodInDays = -1;

            try {
                // see if we should load the license or the global settings
                if (licenseMaxReleaseCount == -2) {
                    // use global settings
                    maxReleaseCount = spMgr.GetPropertyInt(string.Empty, "MaxReleaseSettings", "MaxReleaseCount", -1);

                    if (spMgr.GetPropertyBool(string.Empty, "MaxReleaseSettings", "MaxReleaseCountAutoMultiplyByNumLicenses", false)) {
                        if (maxReleaseCount != -1) {
                            maxReleaseCount = numLicenses * maxReleaseCount;
                        }
                    }
                } else {
                    // use license settings
                    if (licenseMaxReleaseCount == -1) {
                        maxReleaseCount = -1;
                    }
                    else {
                        if (spMgr.GetPropertyBool(string.Empty, "MaxReleaseSettings", "MaxReleaseCountAutoMultiplyByNumLicenses", false)) {
                            maxReleaseCount = licenseMaxReleaseCount;
                        }
                        else {
                            maxReleaseCount = numLicenses * licenseMaxReleaseCount;
                        }
                    }

                    // The license period is copied even when it is -2; the check below then
                    // replaces -2 with the global value.
                    maxReleasePeriodInDays = licenseMaxReleasePeriodInDays;
                }

                // The global period is read whenever the license period is -2, in either branch;
                // when the license count was -2 but the license period was set, the period stays
                // -1.
                if (licenseMaxReleasePeriodInDays == -2) {
                    // use global settings
                    maxReleasePeriodInDays = spMgr.GetPropertyInt(string.Empty, "MaxReleaseSettings", "MaxReleasePeriodInDays", -1);
                }
            } catch { }
        }

        /// <summary>
        /// Applies RemoveTimezoneForDataTable to each table; a null data set does nothing.
        /// </summary>
        public static void RemoveTimezoneForDataSet(DataSet ds)
        {
            if (ds != null)
            {
                if ((ds.Tables != null) && (ds.Tables.Count > 0))
                {
                    foreach(DataTable dt in ds.Tables)
                    {
                        RemoveTimezoneForDataTable(dt);
                    }
                }
            }
        }

        /// <summary>
        /// Sets DateTimeMode to Unspecified on each DateTime column so its values carry no
        /// time-zone offset when the table is serialized. An exception from any column is swallowed
        /// and leaves the remaining columns of that table unchanged.
        /// </summary>
        public static void RemoveTimezoneForDataTable(DataTable dt)
        {
            try {
                if (dt != null && dt.Columns != null && dt.Columns.Count > 0) {
                    foreach (DataColumn column in dt.Columns) {
                        // only DateTime columns are set to Unspecified
                        if (!typeof(System.DateTime).Equals(column.DataType))
                            continue;

                        column.DateTimeMode = DataSetDateTime.Unspecified;
                    }
                }
            } catch { }
        }

        /// <summary>
        /// Runs the DataTable overload on each table and returns true if the pattern matched in any
        /// of them; later tables are still processed after a match because |= does not
        /// short-circuit. An empty pattern returns false without touching the data.
        /// </summary>
        public static bool RemoveInvalidCharacters(DataSet ds, string patternToRemove, ref string errorMessage)
        {
            bool result = false;
            try {
                if (String.IsNullOrEmpty(patternToRemove)) {
                    return false;
                }

                if (ds != null) {
                    if ((ds.Tables != null) && (ds.Tables.Count > 0)) {
                        foreach (DataTable dt in ds.Tables) {
                            result |= RemoveInvalidCharacters(dt, patternToRemove, ref errorMessage);
                        }
                    }
                }
            } catch { }

            return result;
        }


        /// <summary>
        /// Replaces matches of patternToRemove in each non-null string cell through
        /// StringUtils.RegexReplace and assigns the returned text back to the cell. For each
        /// matched cell the original text is appended to errorMessage as "Invalid value found: ..."
        /// with no separator between entries. Returns true when at least one cell matched; an
        /// exception stops the scan and keeps the result so far.
        /// </summary>
        public static bool RemoveInvalidCharacters(DataTable dt, string patternToRemove, ref string errorMessage)
        {
            String dtNewValue;
            bool wasPatternMatched;
            bool result = false;

            if (String.IsNullOrEmpty(patternToRemove)) {
                return false;
            }

            try {
                if (dt != null && dt.Columns != null && dt.Columns.Count > 0) {
                    foreach (DataRow row in dt.Rows) {
                        foreach (DataColumn column in dt.Columns) {
                            // only string columns need to be checked
                            if (!typeof(System.String).Equals(column.DataType))
                                continue;

                            dtNewValue = row[column] as string;
                            if (dtNewValue != null) {
                                wasPatternMatched = false;

                                // replace the pattern to remove 
                                row[column] = StringUtils.RegexReplace(dtNewValue, patternToRemove, out wasPatternMatched);

                                if (wasPatternMatched) {
                                    errorMessage = errorMessage + String.Format("Invalid value found: {0}", dtNewValue);
                                }
                                result |= wasPatternMatched;
                            }
                        }
                    }
                }
            } catch { }

            return result;
        }

        private static string ReplaceFilter(string strFilter, string removeableChars)
        {
            return Regex.Replace(strFilter, removeableChars, string.Empty).Trim();
        }

        /// <summary>
        /// Finds the first qryLicenseInfo row for the activation key, derives the effective limits
        /// through GetMaxActivationsData and returns the remaining releases from CanReleaseLicense:
        /// -1 for an unlimited license and also when no license row exists, 0 when none remain,
        /// otherwise the number left.
        /// </summary>
        public static int GetRemainingDeactivations(QlmContext qlmContext, QlmServerPropertyMgr spMgr, string activationKey, string computerID)
        {
            qryLicenseInfoTableAdapter ta = new qryLicenseInfoTableAdapter();

            ta.Connection.ConnectionString = qlmContext.ConnectionString;
            LicenseInfoDs.qryLicenseInfoDataTable dt = ta.GetDataBy_ActivationKey(activationKey);
            if ((dt != null) && (dt.Rows.Count > 0))
            {
                LicenseInfoDs.qryLicenseInfoRow drow = (LicenseInfoDs.qryLicenseInfoRow)dt.Rows[0];

                int maxReleaseCount;
                int maxReleasePeriodInDays;

                GetMaxActivationsData(spMgr, drow, out maxReleaseCount, out maxReleasePeriodInDays);

                int numLicenses = drow.NumberOfLicensesSold;

                return GetRemainingDeactivations(qlmContext, spMgr, activationKey, computerID, maxReleaseCount, maxReleasePeriodInDays, numLicenses);
            }
            return -1;
        }

        /// <summary>
        /// Starts from the global MaxReleaseCount and MaxReleasePeriodInDays properties and lets
        /// each license value replace its global counterpart unless that value is -2. Unlike
        /// GetMaxActivationsData, no multiplication by the number of licenses is applied here.
        /// </summary>
        public static int GetRemainingDeactivations(QlmContext qlmContext, ILicenseInfo li, QlmServerPropertyMgr spMgr)
        {
            var activationKeyString = li.ActivationKeyString;
            var computerID = li.ComputerID;

            // global settings first, overridden by the license settings
            int maxReleaseCount = spMgr.GetPropertyInt(string.Empty, "MaxReleaseSettings", "MaxReleaseCount", -1);
            int maxReleasePeriodInDays = spMgr.GetPropertyInt(string.Empty, "MaxReleaseSettings", "MaxReleasePeriodInDays", -1);

            if (li.ComputerIdRevocationCount != -2)
            {
                maxReleaseCount = li.ComputerIdRevocationCount;
            }

            if (li.ComputerIdRevocationPeriodInDays != -2)
            {
                maxReleasePeriodInDays = li.ComputerIdRevocationPeriodInDays;
            }

            return GetRemainingDeactivations(qlmContext, spMgr, activationKeyString, computerID, maxReleaseCount, maxReleasePeriodInDays, li.NumberOfLicensesSold);
        }

        /// <summary>
        /// Reads the global MaxReleasePerClient flag to choose per-computer or per-key counting,
        /// calls CanReleaseLicense and returns only its remaining count, dropping the bool result
        /// and the message.
        /// </summary>
        public static int GetRemainingDeactivations(QlmContext qlmContext, QlmServerPropertyMgr spMgr, string activationKey, string computerID, int maxReleaseCount, int maxReleasePeriodInDays, int numLicenses)
        {
            bool maxReleasePerClient = spMgr.GetPropertyBool(string.Empty, "MaxReleaseSettings", "MaxReleasePerClient", false);
            int remainingDeactivations;
            string message;

            CanReleaseLicense(qlmContext, activationKey, computerID, maxReleaseCount, maxReleasePeriodInDays, maxReleasePerClient, out remainingDeactivations, out message);

            return remainingDeactivations;
        }

        /// <summary>
        /// Returns a table with table1's schema holding one row for each key value present in both
        /// tables; keys are compared as strings from ToString, so a DBNull key compares as an empty
        /// string. Rows come from table1 in its order, the first row per key winning; e.g. table1
        /// keys 1, 2, 2, 4 and table2 keys 2, 3, 4 give rows for 2 and 4 taken from table1.
        /// </summary>
        public static DataTable MergeIntersecting(DataTable table1, DataTable table2, string keyColumn)
        {
            HashSet<string> hashSet1 = new HashSet<string>();
            foreach (DataRow row in table1.Rows)
            {
                hashSet1.Add(row[keyColumn].ToString());
            }

            HashSet<string> hashSet2 = new HashSet<string>();
            foreach (DataRow row in table2.Rows)
            {
                hashSet2.Add(row[keyColumn].ToString());
            }

            // intersection of keys
            HashSet<string> hashSet = new HashSet<string>();
            foreach (string s in hashSet1)
            {
                if (hashSet2.Contains(s))
                {
                    hashSet.Add(s);
                }
            }

            DataTable dataTable = table1.Clone();
            // alreadyAddedSet keeps one row per key even when a table repeats the key.
            HashSet<string> alreadyAddedSet = new HashSet<string>();

            // keep the data from table1 that are in the intersection
            foreach (DataRow row in table1.Rows)
            {
                String dataColumnValue = row[keyColumn].ToString();
                if (hashSet.Contains(dataColumnValue))
                {
                    if (!alreadyAddedSet.Contains(dataColumnValue))
                    {
                        dataTable.ImportRow(row);
                        alreadyAddedSet.Add(dataColumnValue);
                    }
                }
            }

            // add the data from table2 that are in the intersection and not added yet
            foreach (DataRow row in table2.Rows)
            {
                String dataColumnValue = row[keyColumn].ToString();
                if (hashSet.Contains(dataColumnValue))
                {
                    if (!alreadyAddedSet.Contains(dataColumnValue))
                    {
                        dataTable.ImportRow(row);
                        alreadyAddedSet.Add(dataColumnValue);
                    }
                }
            }
            return dataTable;
        }

        /// <summary>
        /// Returns a table with table1's schema holding one row per distinct key across both
        /// tables, keys compared as strings; table1's row wins when a key appears in both, and
        /// within a table the first row wins. E.g. table1 keys 1, 2 and table2 keys 2, 3 give keys
        /// 1, 2 and 3, with row 2 taken from table1.
        /// </summary>
        public static DataTable MergeUnique(DataTable table1, DataTable table2, string keyColumn)
        {
            DataTable dataTable = table1.Clone();
            Dictionary<string, DataRow> dictionary = new Dictionary<string, DataRow>();

            foreach (DataRow row in table1.Rows)
            {
                String dataColumnValue = row[keyColumn].ToString();
                if (!dictionary.ContainsKey(dataColumnValue))
                {
                    dictionary.Add(dataColumnValue, row);
                }
            }

            foreach (DataRow row in table2.Rows)
            {
                String dataColumnValue = row[keyColumn].ToString();
                if (!dictionary.ContainsKey(dataColumnValue))
                {
                    dictionary.Add(dataColumnValue, row);
                }
            }

            foreach (KeyValuePair<string, DataRow> pair in dictionary)
            {
                // ImportRow copies each chosen row, with its values and row state, into the cloned
                // table.
                dataTable.ImportRow(pair.Value);
            }
            return dataTable;
        }

        /// <summary>
        /// Serializes the table together with its inline schema into a string, so the XML carries
        /// the column types needed to read it back.
        /// </summary>
        public static string ConvertToXml(DataTable table)
        {
            using (var sw = new StringWriter())
            {
                table.WriteXml(sw, XmlWriteMode.WriteSchema);
                return sw.ToString();
            }
        }
    }
}
