/*
 * Provides data-access helpers for a license server. They record and resolve flagged computers in
 * an illegal-computers table, build and run SELECT text and stored procedures through a connection
 * factory, and look up customers. They also load product definitions into a product manager while
 * holding that manager's lock. Most methods catch their own exceptions and report them through
 * LogEvent, which writes a row only when the context has a connection string and the event type's
 * bits are all set in loggingLevel. The feature-name helpers fill the application-wide product
 * manager on first use. The deactivation helpers resolve release limits, where -2 means "not set
 * on the license" and -1 means no limit, before counting releases in license history.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Reflection;
using System.Text;
using QlmServerHelper;
namespace QlmServerUtils

{
	
	public partial class QlmDbUtils
    {
        private const string ClassName = "QlmDbUtils";
        /// <summary>
        /// Returned by FindUserByEmail when no customer row matches or the query throws, so callers
        /// can compare against it instead of a bare -2.
        /// </summary>
        public const int CUSTOMER_NOT_FOUND = -2;
        /// <summary>
        /// A separate sentinel from CUSTOMER_NOT_FOUND, so -1 and -2 can be told apart by callers.
        /// </summary>
        public const int CUSTOMER_NONE = -1;

        /// <summary>
        /// Holds per-engine values for composing SQL literals; the defaults suit an Access-style
        /// engine, and InitializeSqlSettings overwrites only dbEngine, sqlDateQuote and
        /// sqlWildCard, leaving both format strings at these defaults.
        /// </summary>
        public class SqlSettings
        {
            /// <summary>
            /// Date delimiter used around literal dates; replaced from the string table by
            /// InitializeSqlSettings.
            /// </summary>
            public string sqlDateQuote = "#";
            public string sqlDateFieldFormat = "mm/dd/yyyy";
            public string dbEngine = "access";
            public string sqlDateTimeFormat = "yyyy-MM-dd HH:mm:ss";
            /// <summary>
            /// Same layout as sqlDateTimeFormat plus a fixed ".000" fraction, so a formatted value
            /// always carries three zero millisecond digits.
            /// </summary>
            public string sqlDateValueFormat = "yyyy-MM-dd HH:mm:ss.000";
            /// <summary>
            /// InitializeSqlSettings sets this to an empty string in both of its branches, so "*"
            /// survives only when that method is never called.
            /// </summary>
            public string sqlWildCard = "*";
        }
 
        /// <summary>
        /// Inserts one flagged-computer row through a typed adapter pointed at the context's
        /// database and returns true only when the adapter reports at least one affected row. The
        /// stored timestamp is DateTime.Now at insert time; lastAccessedDate appears only in the
        /// failure log message.
        /// </summary>
        public static bool InsertIllegalComputer(QlmContext qlmContext, int userID, string activationKey, string computerKey, string computerID, string computerName, DateTime lastAccessedDate, string qlmVersion, string ipAddress, string reason, QlmAspService.EComputerType computerType, string clientVersion)
		{
			bool ret = false;
			
			try
			{
				CalneLio.IllegalComputersDsTableAdapters.IllegalComputersTableAdapter adapter;
				adapter = new CalneLio.IllegalComputersDsTableAdapters.IllegalComputersTableAdapter();
				// The adapter must be re-pointed before the call, otherwise the insert goes to the
				// adapter's own configured connection instead of the context's database.
				adapter.Connection.ConnectionString = qlmContext.ConnectionString;
				// The enum is stored as its int value; e.g. a computer type with underlying value
				// 2 is written as 2.
				ret = (adapter.InsertComputer(userID, activationKey, computerKey, computerID, computerName, DateTime.Now, qlmVersion, ipAddress, reason, (int)computerType, clientVersion) > 0);
			}
			catch(Exception ex)
			{
				string details;
				details = string.Format(StringTable.GetResourceString(78452), activationKey, computerKey, computerName, lastAccessedDate, qlmVersion, ipAddress, reason, ex.Message);
				// Failures are logged as event 15 and swallowed, so the caller sees only a false
				// result and no exception.
				LogEvent(qlmContext, StringTable.GetResourceString(78525), loggingLevel, 15, QlmLicenseLib.QlmEventType.Error, "QlmAdmin", string.Empty, details);
			}
		    
			return ret;
		}
		
		/// <summary>
		/// Deletes the flagged-computer row with the given id and returns the adapter's
		/// affected-row count, so 0 means no such row. When the call throws, the error is logged
		/// with the id and -1 is returned.
		/// </summary>
		public static int DeletetIllegalComputer(QlmContext qlmContext, long id)
		{
			int ret = -1;
			
			try
			{
				CalneLio.IllegalComputersDsTableAdapters.IllegalComputersTableAdapter adapter;
				adapter = new CalneLio.IllegalComputersDsTableAdapters.IllegalComputersTableAdapter();
				adapter.Connection.ConnectionString = qlmContext.ConnectionString;
				
				ret = adapter.DeleteComputer(id);
			}
			catch(Exception ex)
			{
				string details;
				details = string.Format(StringTable.GetResourceString(78477), id, ex.Message);
				LogEvent(qlmContext, StringTable.GetResourceString(78159), loggingLevel, 15, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(78148), string.Empty, details);
			}
		    
			return ret;
		}
        
        /// <summary>
        /// Finds the customer that owns activationKey or computerKey through
        /// GetRegisteredComputers, then writes that customer ID onto the flagged-computer rows for
        /// computerKey and returns the adapter's updated-row count. It returns -1 when the lookup
        /// returns false or anything throws; exceptions are swallowed without logging.
        /// </summary>
        public static int ResolveIllegalComputer(QlmContext qlmContext, System.Data.Common.DbConnection qlmConn, string activationKey, string computerKey)
		{
			int ret = -1;
			
			try
			{
				System.Data.DataSet dsComputers = null;
				int userID = -1;
				// GetRegisteredComputers returns true even when no rows were found, so userID can
				// still be -1 here and UpdateUserID is then called with -1. activationKey is
				// passed by ref and may come back filled from a computer-key lookup.
				if (GetRegisteredComputers(qlmContext, qlmConn, ref activationKey, computerKey, ref dsComputers, ref userID))
				{
					CalneLio.IllegalComputersDsTableAdapters.IllegalComputersTableAdapter adapter;
					adapter = new CalneLio.IllegalComputersDsTableAdapters.IllegalComputersTableAdapter();
					adapter.Connection.ConnectionString = qlmContext.ConnectionString;
					
					ret = adapter.UpdateUserID(userID, computerKey);
				}
			}
			catch(Exception)
			{
				
			}
			
			return ret;
		}
        
        /// <summary>
        /// Locates the registration for a key by querying up to three tables in turn and taking
        /// CustomerID from the first row found. If only computerKey was given, the ActivationKey
        /// found on the matching row is used for a second lookup by activation key. It returns
        /// false only when both keys are empty or an exception escapes, and true otherwise, even
        /// when nothing matched. ds, userID and activationKey are all updated through their ref
        /// parameters.
        /// </summary>
        public static bool GetRegisteredComputers(QlmContext qlmContext, DbConnection qlmConn, ref string activationKey, string computerKey, ref System.Data.DataSet ds, ref int userID)
        {
            bool ret = false;
            
            try
            {
        		string filter = string.Empty;
        		if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
        		{
        			return false;
        		}

        		// The activation key takes priority: when both keys are supplied, computerKey does
        		// not enter the filter.
        		if (!string.IsNullOrEmpty(activationKey))
        		{
        			if (filter.Length > 0)
        				filter += " AND ";
        			// Single quotes are doubled so the key can sit inside a quoted SQL literal;
        			// e.g. ab'c becomes ab''c.
        			filter += string.Format(StringTable.GetResourceString(78120), activationKey.Replace("'", "''"));
        		}
        		else if (!string.IsNullOrEmpty(computerKey))
        		{
        			if (filter.Length > 0)
        				filter += " AND ";
        			filter += string.Format(StringTable.GetResourceString(78098), computerKey.Replace("'", "''"));
        		}

        		// The single condition is prefixed with a fixed string-table fragment, and the
        		// result is handed to GetDataSet as its filter.
        		filter = StringTable.GetResourceString(78334) + filter;

        		// First table searched; a CustomerID is not read from it directly.
        		string table = StringTable.GetResourceString(78326);
                ds = GetDataSet(qlmContext, qlmConn, table, filter);
                // Only when the first table has no rows is the second table tried, and ds then
                // holds the second table's result.
                if (!HasRows(ds))
                {
                    table = StringTable.GetResourceString(78312);
                    ds = GetDataSet(qlmContext, qlmConn, table, filter);
                    if (HasRows(ds))
                    {
                        try
                        {
                            // If CustomerID is DBNull or not a boxed int, the cast throws, the
                            // exception is ignored, and userID keeps its previous value.
                            userID = (int)ds.Tables[0].Rows[0]["CustomerID"];
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        // The third table is reached only when both earlier tables returned no
                        // rows; ds then holds this last result, empty or not.
                        table = StringTable.GetResourceString(78293);
                        ds = GetDataSet(qlmContext, qlmConn, table, filter);
                        if (HasRows(ds))
                        {
                            try
                            {
                                userID = (int)ds.Tables[0].Rows[0]["CustomerID"];
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                else
                {
                    // When the first table matched, ds keeps that result, and the second table is
                    // queried separately just to obtain the CustomerID.
                    System.Data.DataSet dsUsers = GetDataSet(qlmContext, qlmConn, StringTable.GetResourceString(78312), filter);
                    if (HasRows(dsUsers))
                    {
                        try
                        {
                            userID = (int)dsUsers.Tables[0].Rows[0]["CustomerID"];
                        }
                        catch
                        {
                        }
                    }
                }

                // Runs only for computer-key lookups, to discover the activation key stored with
                // the matching row.
                if (string.IsNullOrEmpty(activationKey))
                {
                    if (HasRows(ds))
                    {
                        try
                        {
                            activationKey = System.Convert.ToString(ds.Tables[0].Rows[0]["ActivationKey"]);
                            if (!string.IsNullOrEmpty(activationKey))
                            {
                                // The recursive call now has a non-empty activation key, so it
                                // filters on that key and does not recurse again. It overwrites ds
                                // and userID; its return value is ignored, so this call still
                                // returns true.
                                GetRegisteredComputers(qlmContext, qlmConn, ref activationKey, computerKey, ref ds, ref userID);
                            }
                        }
                        catch
                        {
                        }
                    }
                }

				ret = true;
	        }
	        catch(Exception ex)
	        {
		        // Errors only go to debug output and ret stays false; nothing is written to the
		        // event log here.
		        System.Diagnostics.Debug.WriteLine(ex.Message);
	        }
	        
	        return ret;
	    
        }

        /// <summary>
        /// Convenience form with no row limit (-1) and no distinct grouping.
        /// </summary>
        public static DataSet GetDataSet(QlmContext qlmContext, System.Data.Common.DbConnection qlmConn, string table, string filter)
        {
            return GetDataSet(qlmContext, qlmConn, table, filter, -1, string.Empty, string.Empty);
        }
        /// <summary>
        /// Chooses one of eight string-table SQL templates based on three tests: whether both
        /// distinct fields are given, whether a filter is present, and whether maxRecords is -1. It
        /// formats the chosen template, logs the SQL at Verbose level, fills a new DataSet through
        /// a factory adapter on the caller's connection, and logs the row count of the first table.
        /// A fill error is logged as event 25 and rethrown, and the outer catch logs it again as
        /// event 30 before rethrowing.
        /// </summary>
        public static DataSet GetDataSet(QlmContext qlmContext, System.Data.Common.DbConnection qlmConn, string table, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField)
        {
            try
            {
                System.Data.Common.DbCommand cmd = ZallaTra.ZallaTraFactory.CreateCommand(qlmConn);

                string sql = string.Empty;
                string strFilter;
                strFilter = filter;

                // Distinct mode needs both distinctFieldValue and uniqueIDField; supplying only
                // one of them falls back to the plain templates.
                if (string.IsNullOrEmpty(distinctFieldValue) || string.IsNullOrEmpty(uniqueIDField))
                {
                    if (!string.IsNullOrEmpty(strFilter))
                    {
                        // -1 means no row limit, and the template takes only table and filter.
                        if (maxRecords == -1)
                        {
                            sql = string.Format(StringTable.GetResourceString(78016), table, strFilter);
                        }
                        else if (strFilter.ToUpper().StartsWith(StringTable.GetResourceString(77980)) && strFilter.ToUpper().StartsWith(StringTable.GetResourceString(79705)))
                        {
                            sql = string.Format(StringTable.GetResourceString(78016), table, strFilter);
                        }
                        else
                        {
                            // The plain limited template takes maxRecords as its first argument,
                            // ahead of table and filter.
                            sql = string.Format(StringTable.GetResourceString(79664), maxRecords, table, strFilter);
                        }
                    }
                    else if (maxRecords == -1)
                    {
                        // No filter and no limit: the template takes only the table name.
                        sql = string.Format(StringTable.GetResourceString(79465), table);
                    }
                    else
                    {
                        sql = string.Format(StringTable.GetResourceString(80160), maxRecords, table);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(strFilter))
                    {
                        if (maxRecords == -1)
                        {
                            // The distinct templates take table, uniqueIDField, filter and
                            // distinctFieldValue in that order. The limited variant below adds
                            // maxRecords last, unlike the plain limited template where the count
                            // comes first.
                            sql = string.Format(StringTable.GetResourceString(80381), table, uniqueIDField, strFilter, distinctFieldValue);
                        }
                        else
                        {
                            sql = string.Format(StringTable.GetResourceString(80073), table, uniqueIDField, strFilter, distinctFieldValue, maxRecords);
                        }
                    }
                    else if (maxRecords == -1)
                    {
                        sql = string.Format(StringTable.GetResourceString(81764), table, uniqueIDField, distinctFieldValue);
                    }
                    else
                    {
                        sql = string.Format(StringTable.GetResourceString(81693), table, uniqueIDField, distinctFieldValue, maxRecords);
                    }
                }
                // Written only if the Verbose bits are all set in loggingLevel; see LogEvent.
                LogEvent(qlmContext, StringTable.GetResourceString(81870), loggingLevel, 20, QlmLicenseLib.QlmEventType.Verbose, "QlmAdmin", string.Empty, sql);

                cmd.CommandText = sql;
                
                DbDataAdapter adapter;
                adapter = ZallaTra.ZallaTraFactory.CreateDataAdapter();
                adapter.SelectCommand = cmd;
                
                DataSet ds;
                ds = new DataSet();
                try
                {
                    // DbDataAdapter.Fill opens the connection if it is closed and returns it to
                    // its prior state afterwards, so callers may pass either an open or a closed
                    // connection.
                    adapter.Fill(ds);
                    // A query can return no result table at all; that case is logged as event 75
                    // rather than as a row count.
                    if (ds.Tables.Count > 0)
                    {
                        int count;
                        count = ds.Tables[0].Rows.Count;
                        
                        string msg;
                        msg = string.Format(StringTable.GetResourceString(81836), count, cmd.CommandText);
                        
                        LogEvent(qlmContext, StringTable.GetResourceString(81870), loggingLevel, 70, QlmLicenseLib.QlmEventType.Information, "QlmAdmin", string.Empty, msg);
                    }
                    else
                    {
                        string msg;
                        msg = string.Format(StringTable.GetResourceString(81248));
                        LogEvent(qlmContext, StringTable.GetResourceString(81870), loggingLevel, 75, QlmLicenseLib.QlmEventType.Information, "QlmAdmin", string.Empty, msg);
                        
                    }
                }
                catch (Exception ex)
                {
                    string details;
                    details = string.Format(QlmServerUtilsResources.Res_ErrorExecutingQuery, sql, ex.Message);
                    LogEvent(qlmContext, StringTable.GetResourceString(81870), loggingLevel, 25, QlmLicenseLib.QlmEventType.Error, "QlmAdmin", string.Empty, details);
                    // Rethrows after logging, so callers must handle the exception, which has by
                    // then been logged here and again by the outer catch.
                    throw ex;
                }
                return ds;
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, StringTable.GetResourceString(81870), loggingLevel, 30, QlmLicenseLib.QlmEventType.Error, "QlmAdmin", string.Empty, ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Runs a stored procedure with one parameter per QlmField and returns the filled DataSet,
        /// logging row counts and errors the same way GetDataSet does. Each field's DbType text
        /// selects both the parameter type and the conversion applied to its value.
        /// </summary>
        public static DataSet ExecuteStoredProcedure(QlmContext qlmContext, System.Data.Common.DbConnection qlmConn, string storedProcedureName, List<QlmLicenseLib.QlmField> args)
        {
            string qualifiedName;
            string key;
            try
            {
                DbCommand cmd = ZallaTra.ZallaTraFactory.CreateCommand(qlmConn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = storedProcedureName;

                // A null args list runs the procedure with no parameters.
                if (args != null)
                {
                    foreach (QlmLicenseLib.QlmField item in args)
                    {
                        DbParameter param;
                        param = cmd.CreateParameter();

                        qualifiedName = item.Name;
                        // A missing "@" is added; e.g. "CustomerID" becomes "@CustomerID" and
                        // "@ID" is left as is. A null or empty name is assigned unchanged.
                        if (!string.IsNullOrEmpty(qualifiedName))
                        {
                            if (!qualifiedName.StartsWith("@"))
                            {
                                qualifiedName = "@" + qualifiedName;
                            }
                        }
                        param.ParameterName = qualifiedName;

                        // C# string switches are case-sensitive, so "Int" or "INT" falls to the
                        // default branch and is sent as a string.
                        switch (item.DbType)
                        {
                            case "int":
                                param.DbType = System.Data.DbType.Int32;
                                // The Convert calls in the typed branches turn a null value into
                                // 0, false or DateTime.MinValue rather than DBNull, and throw on
                                // text they cannot parse; that exception reaches the outer catch,
                                // which logs it and rethrows.
                                param.Value = Convert.ToInt32(item.Value);
                                break;
                            case "bigint":
                            case "long":
                                param.DbType = System.Data.DbType.Int64;
                                param.Value = Convert.ToInt64(item.Value);
                                break;
                            case "bool":
                            case "boolean":
                                param.DbType = System.Data.DbType.Boolean;
                                param.Value = Convert.ToBoolean(item.Value);
                                break;
                            case "datetime":
                            case "date":
                                param.DbType = System.Data.DbType.DateTime;
                                param.Value = Convert.ToDateTime(item.Value);
                                break;
                            case "decimal":
                                param.DbType = System.Data.DbType.Decimal;
                                param.Value = Convert.ToDecimal(item.Value);
                                break;
                            default:
                                param.DbType = System.Data.DbType.String;
                                // Only this default branch maps a null value to DBNull.Value.
                                param.Value = item.Value ?? (object)DBNull.Value;
                                break;
                        }
                        cmd.Parameters.Add(param);
                    }
                }

                DbDataAdapter adapter;
                adapter = ZallaTra.ZallaTraFactory.CreateDataAdapter();
                adapter.SelectCommand = cmd;
                
                DataSet ds;
                ds = new DataSet();
                try
                {
                    adapter.Fill(ds);
                    if (ds.Tables.Count > 0)
                    {
                        int count;
                        count = ds.Tables[0].Rows.Count;
                        
                        string msg;
                        msg = string.Format(StringTable.GetResourceString(74861), count, cmd.CommandText);
                        
                        LogEvent(qlmContext, StringTable.GetResourceString(75099), loggingLevel, 70, QlmLicenseLib.QlmEventType.Information, "QlmAdmin", string.Empty, msg);
                    }
                    else
                    {
                        string msg;
                        msg = string.Format(StringTable.GetResourceString(74819));
                        
                        LogEvent(qlmContext, StringTable.GetResourceString(75099), loggingLevel, 75, QlmLicenseLib.QlmEventType.Information, "QlmAdmin", string.Empty, msg);
                    }
                }
                catch (Exception ex)
                {
                    string details;
                    // The procedure name is logged in the slot that GetDataSet fills with SQL
                    // text.
                    details = string.Format(QlmServerUtilsResources.Res_ErrorExecutingQuery, storedProcedureName, ex.Message);
                    
                    LogEvent(qlmContext, StringTable.GetResourceString(75099), loggingLevel, 25, QlmLicenseLib.QlmEventType.Error, "QlmAdmin", string.Empty, details);
                    throw ex;
                }

                return ds;
            }
            catch (Exception ex)
            {
                // Failures raised before or after the fill (parameter conversion, command
                // creation) are logged with the procedure name between two string-table fragments,
                // then rethrown.
                key = string.Concat(StringTable.GetResourceString(74802), storedProcedureName, StringTable.GetResourceString(74993), ex.Message);
                LogEvent(qlmContext, StringTable.GetResourceString(75099), loggingLevel, 30, QlmLicenseLib.QlmEventType.Error, "QlmAdmin", string.Empty, key);
                throw ex;
            }
        }

        public void GetLicenseInfo(string filter)
        {
        }

        /// <summary>
        /// Turns a Hashtable of column/value pairs into a WHERE clause for tableName by formatting
        /// each non-null entry with a string-table template and joining the results with " AND ".
        /// Two key names have a string-table substring removed from their value before use. A third
        /// key name is replaced by a customer ID found through FindUserByEmail, and the column it
        /// targets depends on the table. Hashtable enumeration order is not defined, so the order
        /// of conditions can vary between runs.
        /// </summary>
        public string BuildWhereClause(QlmContext qlmContext, Hashtable conditions, string tableName)
        {
            string strWhere = string.Empty;
            try
            {
                ArrayList whereArray = new ArrayList(10);
                string keyStr = string.Empty;
                string value = string.Empty;
                
                foreach (DictionaryEntry entry in conditions)
                {
                    keyStr = entry.Key.ToString();
            
                    // Entries with a null value add no condition at all.
                    if (entry.Value != null)
                    {
                        value = entry.Value.ToString();
                        // Key names are compared case-insensitively, because the third argument of
                        // string.Compare is true.
                        if (string.Compare(keyStr, StringTable.GetResourceString(76534), true) == 0 || string.Compare(keyStr, StringTable.GetResourceString(76509), true) == 0)
                        {
                            value = value.Replace(StringTable.GetResourceString(76269), "");
                            value = value.Trim();
                        }
                        else if (string.Compare(keyStr, StringTable.GetResourceString(76248), true) == 0)
                        {
                            try
                            {
                                string errorMessage = string.Empty;
                                CalneLio.CustomersDs.CustomersRow userRow = null;
                                int userID;
                                // FindUserByEmail returns CUSTOMER_NOT_FOUND when nothing matches,
                                // so the condition then carries the value "-2".
                                userID = FindUserByEmail(qlmContext, value, ref userRow, ref errorMessage);
                                value = userID.ToString();
                                // Table names are compared case-insensitively as well; the two
                                // listed tables use one ID column and every other table uses
                                // another.
                                if (string.Compare(tableName, StringTable.GetResourceString(76242), true) == 0 || string.Compare(tableName, StringTable.GetResourceString(76230), true) == 0)
                                {
                                    keyStr = StringTable.GetResourceString(76201);
                                }
                                else
                                {
                                    keyStr = StringTable.GetResourceString(75799);
                                }
                            }
                            catch(Exception ex)
                            {
                                // If the lookup throws, key and value keep whatever they held at
                                // that point, and the condition is still added below.
                                LogEvent(qlmContext, StringTable.GetResourceString(75788), loggingLevel, 980, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(75777), string.Empty,
                                    ex.Message);
                            }
                        }

                        // The template receives table, key and value in that order, with the value
                        // inserted as text.
                        string strCond = string.Format(StringTable.GetResourceString(76015), tableName, keyStr, value);
                        whereArray.Add(strCond);
                    }
                }

                int i;
                i = 0;
                // Joins the conditions; e.g. conditions a, b and c become "a AND b AND c", and a
                // single condition gets no separator.
                while(i < whereArray.Count)
                {
                    strWhere += whereArray[i];
                    if (i < whereArray.Count - 1)
                    {
                        strWhere += " AND ";
                    }
                    i++;
                }
                // The prefix is formatted with the table name; with no non-null entries the result
                // is the prefix alone.
                strWhere = string.Format(StringTable.GetResourceString(75948), tableName) + strWhere;
            }
            catch(Exception ex)
            {
                // Failures are logged as event 5, and the method returns whatever strWhere held at
                // that point, which may be empty or partly built.
                LogEvent(qlmContext, StringTable.GetResourceString(75788), loggingLevel, 5, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(75932), string.Empty, ex.Message);
            }

            return strWhere;
        }

        /// <summary>
        /// Looks up a customer by email through the customers adapter on the context's connection.
        /// When a row matches, it sets userRow to the first matching row and returns its
        /// CustomerID; otherwise it returns CUSTOMER_NOT_FOUND and leaves userRow untouched. A null
        /// email makes Trim throw, and the catch turns that into CUSTOMER_NOT_FOUND with
        /// errorMessage set.
        /// </summary>
        public static int FindUserByEmail(QlmContext qlmContext, string email, ref CalneLio.CustomersDs.CustomersRow userRow, ref string errorMessage)
        {
            int ret = QlmDbUtils.CUSTOMER_NOT_FOUND;
            try
            {
                char[] quotes = new char[] { '\'' };
			    email = email.Trim();
			    // Whitespace is trimmed before quotes so that surrounding quotes are reached; e.g.
			    // "  'abc'  " becomes "'abc'" and then "abc".
			    email = email.Trim(quotes);

				CalneLio.CustomersDsTableAdapters.CustomersTableAdapter qryCustomers;
				qryCustomers = new CalneLio.CustomersDsTableAdapters.CustomersTableAdapter();
	            qryCustomers.Connection.ConnectionString = qlmContext.ConnectionString;
			    CalneLio.CustomersDs.CustomersDataTable dtCustomers;
			    dtCustomers = qryCustomers.GetCustomerInfo(email);
			    if (dtCustomers != null && dtCustomers.Rows.Count > 0)
			    {
                    // When several customers share the email, only the first row returned by the
                    // adapter is used.
                    userRow = (CalneLio.CustomersDs.CustomersRow)dtCustomers.Rows[0];
                    ret = userRow.CustomerID;
			    }
            }
	        catch(Exception ex)
	        {
		        errorMessage = string.Format(StringTable.GetResourceString(77578), email, ex.Message);
                LogEvent(qlmContext, StringTable.GetResourceString(77798), loggingLevel, 1055, QlmLicenseLib.QlmEventType.Error, "QlmAdmin", string.Empty, errorMessage);
		        ret = QlmDbUtils.CUSTOMER_NOT_FOUND; 
	        }

	        return ret;
        }

        /// <summary>
        /// Formats a string-table SQL template with the email (quotes doubled) and reads the named
        /// field from the first row returned on the caller's connection. It returns -1 when there
        /// is no row or anything fails. ExecuteReader needs the connection to be open already; a
        /// closed connection throws and ends in the catch.
        /// </summary>
        public static int FindUserIDByEmail(QlmContext qlmContext, System.Data.Common.DbConnection qlmConn, string fieldName, string email, ref string errorMessage)
        {
            int userID = -1;

            try
            {
                System.Data.Common.DbCommand cmd = ZallaTra.ZallaTraFactory.CreateCommand(qlmConn);
				string sql;
				// With a null email the null-conditional gives null, and string.Format inserts it
				// as an empty string.
				sql = string.Format(StringTable.GetResourceString(86760), email?.Replace("'", "''"));

                cmd.CommandText = sql;

                System.Data.Common.DbDataReader dr = cmd.ExecuteReader();
				try
				{
					if (dr.Read())
					{
						// A DBNull or non-numeric field makes Convert.ToInt32 throw, which is
						// caught and results in -1 with errorMessage set.
						userID = System.Convert.ToInt32(dr[fieldName]);
					}
				}
				finally
				{
					// The reader is closed in finally, even when reading fails, so the caller's
					// connection can run another command afterwards.
					dr.Close();
				}
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(StringTable.GetResourceString(87495), email, ex.Message);
                LogEvent(qlmContext, StringTable.GetResourceString(87443), loggingLevel, 440, QlmLicenseLib.QlmEventType.Error, "QlmAdmin", string.Empty, errorMessage);
                userID = -1;
            }

            return userID;
        }

        /// <summary>
        /// Copies customer details from userRow into the provider, but only into provider fields
        /// that are null or empty and only from row columns that are not null, so values already on
        /// the provider win. Only the name step writes Verbose log events (145, 150, 155). A
        /// failure is logged as event 120, and fields copied before the failure stay set.
        /// </summary>
        public static void MergeUserData(QlmContext qlmContext, Brilanor.ECommerceProvider ep, CalneLio.CustomersDs.CustomersRow userRow)
        {
            try
            {
                if (string.IsNullOrEmpty(ep.CustomerName))
                {
                    if (!userRow.IsFullNameNull())
                    {
                        ep.CustomerName = userRow.FullName;
                        LogEvent(qlmContext, StringTable.GetResourceString(87123), loggingLevel, 145, QlmLicenseLib.QlmEventType.Verbose, "CommerceProviderUtil.GetCustomerInfo", string.Empty,
                            $"Name was NULL, it is {userRow.FullName}");
                    }
                    else
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(87123), loggingLevel, 150, QlmLicenseLib.QlmEventType.Verbose, "CommerceProviderUtil.GetCustomerInfo", string.Empty,
                            $"Name was NULL, it is STILL NULL"
                            );
                    }
                }
                else
                {
                    LogEvent(qlmContext, StringTable.GetResourceString(87123), loggingLevel, 155, QlmLicenseLib.QlmEventType.Verbose, "CommerceProviderUtil.GetCustomerInfo", string.Empty,
                        $"Name was NOT NULL, it is {ep.CustomerName}"
                        );
                }
                // Each later block follows the same pattern; e.g. an empty CustomerPhone with
                // Phone "555" in the row becomes "555", while an existing "123" is kept.
                if (string.IsNullOrEmpty(ep.CustomerPhone))
                {
                    if (!userRow.IsPhoneNull())
                    {
                        ep.CustomerPhone = userRow.Phone;
                    }
                }
                if (string.IsNullOrEmpty(ep.CustomerCompany))
                {
                    if (!userRow.IsCompanyNull())
                    {
                        ep.CustomerCompany = userRow.Company;
                    }
                }
                if (string.IsNullOrEmpty(ep.CustomerAddress1))
                {
                    if (!userRow.IsAddress1Null())
                    {
                        ep.CustomerAddress1 = userRow.Address1;
                    }
                }
                if (string.IsNullOrEmpty(ep.CustomerAddress2))
                {
                    if (!userRow.IsAddress2Null())
                    {
                        ep.CustomerAddress2 = userRow.Address2;
                    }
                }
                if (string.IsNullOrEmpty(ep.CustomerCity))
                {
                    if (!userRow.IsCityNull())
                    {
                        ep.CustomerCity = userRow.City;
                    }
                }
                if (string.IsNullOrEmpty(ep.CustomerState))
                {
                    if (!userRow.IsStateNull())
                    {
                        ep.CustomerState = userRow.State;
                    }
                }
                if (string.IsNullOrEmpty(ep.CustomerZip))
                {
                    if (!userRow.IsZipNull())
                    {
                        ep.CustomerZip = userRow.Zip;
                    }
                }
                if (string.IsNullOrEmpty(ep.CustomerCountry))
                {
                    if (!userRow.IsCountryNull())
                    {
                        ep.CustomerCountry = userRow.Country;
                    }
                }
                if (string.IsNullOrEmpty(ep.CustomerIP))
                {
                    if (!userRow.IsIPAddressNull())
                    {
                        ep.CustomerIP = userRow.IPAddress;
                    }
                }
                if (string.IsNullOrEmpty(ep.CustomerNotes))
                {
                    if (!userRow.IsNotesNull())
                    {
                        ep.CustomerNotes = userRow.Notes;
                    }
                }
                if (string.IsNullOrEmpty(ep.AffiliateID))
                {
                    if (!userRow.IsCreatedByAffiliateNull())
                    {
                        ep.AffiliateID = userRow.CreatedByAffiliate;
                    }
                }
            }
            catch(Exception ex)
            {
                LogEvent(qlmContext, StringTable.GetResourceString(87123), loggingLevel, 120, QlmLicenseLib.QlmEventType.Error, "CommerceProviderUtil.GetCustomerInfo", string.Empty,
                    ex.Message);
            }
        }

        /// <summary>
        /// Writes one event-log row through a typed adapter on the context's connection. It writes
        /// only when the context is non-null with a connection string and every bit of the event
        /// type's value is set in currentLoggingLevel. Every exception is swallowed, so a logging
        /// failure never reaches the caller.
        /// </summary>
        public static void LogEvent(QlmContext qlmContext, string source, int currentLoggingLevel, int eventID, QlmLicenseLib.QlmEventType type, string category, string user, string details)
        {
            try
            {
                if (qlmContext != null && !string.IsNullOrEmpty(qlmContext.ConnectionString))
                {
                    int logType;
                    logType = (int)type;
                    // Bitmask test: a type value of 2 passes a level of 3 (3 & 2 == 2), a value of
                    // 4 does not (3 & 4 == 0), and a value of 0 passes any level.
                    if ((currentLoggingLevel & logType) == logType)
                    {
                        if (string.IsNullOrEmpty(user))
                        {
                            // An empty user is filled from the calling user recorded on the
                            // context.
                            user = QlmContext.GetCallingUser(qlmContext);
                        }
                        CalneLio.EventLogDsTableAdapters.EventLogTableAdapter adapter = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();
                        if (!string.IsNullOrEmpty(qlmContext.ConnectionString))
                        {
                            adapter.Connection.ConnectionString = qlmContext.ConnectionString;
                        }
                        // The event type is stored as a short and the timestamp as local
                        // DateTime.Now.
                        adapter.AddEvent(source, eventID, (short)type, DateTime.Now, category, user, details);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Loads every product, including those not marked for the customer site.
        /// </summary>
        public static bool LoadProductsFromDB(QlmContext qlmContext, QlmProductMgr productMgr, out string errorMessage)
        {
            return LoadProductsFromDB(qlmContext, productMgr, false, out errorMessage);
        }
        /// <summary>
        /// Reads all product rows, then replaces the manager's contents under
        /// productMgr.ProductsLock. When excludeCustomerSite is set, rows whose
        /// IncludeOnCustomerSite is explicitly false are skipped. It returns true when no exception
        /// escapes; ProductRow_ToQlmProduct swallows per-row errors, so a bad row is dropped while
        /// the load still reports success. A failure after Clear can leave the manager empty or
        /// partly filled. The closing Verbose event is written on both success and failure.
        /// </summary>
        public static bool LoadProductsFromDB(QlmContext qlmContext, QlmProductMgr productMgr, bool excludeCustomerSite, out string errorMessage)
        {
            CalneLio.ProductsDs.ProductsDataTable products = null;
            object productsLock = null;
            bool lockTaken = false;
            
            
            bool success = false;
            errorMessage = string.Empty;

            try
            {
                LogEvent(qlmContext, StringTable.GetResourceString(82654), loggingLevel, 40, QlmLicenseLib.QlmEventType.Verbose, StringTable.GetResourceString(82633), string.Empty,
                    StringTable.GetResourceString(82612));
                
                CalneLio.ProductsDsTableAdapters.ProductsTableAdapter adapt;
                adapt = new CalneLio.ProductsDsTableAdapters.ProductsTableAdapter();
                // With a null context or an empty connection string, the adapter keeps its own
                // configured connection.
                if (qlmContext != null && !string.IsNullOrEmpty(qlmContext.ConnectionString))
                {
                    adapt.Connection.ConnectionString = qlmContext.ConnectionString;
                }
                // The query runs before the lock is taken, so database latency does not block
                // other users of ProductsLock.
                products = adapt.GetAllProducts();
                productsLock = productMgr.ProductsLock;
                lockTaken = false;
                try
                {
                    // The lockTaken pattern ensures Exit runs only if Enter actually acquired the
                    // lock. Holding the lock across Clear and the whole refill keeps readers that
                    // use the same lock from seeing a half-filled manager.
                    System.Threading.Monitor.Enter(productsLock, ref lockTaken);
                    productMgr.Clear();
                    foreach (CalneLio.ProductsDs.ProductsRow prodRow in products)
                    {
                        // if IncludeOnCustomerSite is NULL then include it, otherwise check that its true
                        if (excludeCustomerSite)
                        {
                            if (!prodRow.IsIncludeOnCustomerSiteNull())
                            {
                                if (!prodRow.IncludeOnCustomerSite)
                                {
                                    continue;
                                }
                            }
                        }
                        ProductRow_ToQlmProduct(qlmContext, productMgr, prodRow);
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(productsLock);
                    }
                }

                success = true;
            }
            catch(Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(qlmContext, StringTable.GetResourceString(82654), loggingLevel, 60, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(82633), string.Empty,
                    ex.Message);
            }

            LogEvent(qlmContext, StringTable.GetResourceString(82654), loggingLevel, 65, QlmLicenseLib.QlmEventType.Verbose, StringTable.GetResourceString(82633), string.Empty,
                    StringTable.GetResourceString(82296));
            
            return success;
        }

        /// <summary>
        /// Same flow as the other overload, but it loads every version of one product ID and
        /// applies no customer-site filter. qlmContext is dereferenced without a null check, so a
        /// null context ends in the catch and the method returns false.
        /// </summary>
        public static bool LoadProductsFromDB(QlmContext qlmContext, QlmProductMgr productMgr, int productID, out string errorMessage)
        {
            CalneLio.ProductsDs.ProductsDataTable products = null;
            object productsLock = null;
            bool lockTaken = false;

            bool success = false;
            errorMessage = string.Empty;

            try
            {
                LogEvent(qlmContext, StringTable.GetResourceString(82429), loggingLevel, 95, QlmLicenseLib.QlmEventType.Verbose, "QlmDbUtils.LoadProductsFromDB", string.Empty,
                   "Retrieving product properties...");
                
                CalneLio.ProductsDsTableAdapters.ProductsTableAdapter adapt;
                adapt = new CalneLio.ProductsDsTableAdapters.ProductsTableAdapter();
                adapt.Connection.ConnectionString = qlmContext.ConnectionString;
                products = adapt.GetAllVersionsOfAProduct(productID);
                productsLock = productMgr.ProductsLock;
                lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(productsLock, ref lockTaken);
                    // The manager ends up holding only this product's versions; anything it held
                    // before is removed.
                    productMgr.Clear();
                    foreach (CalneLio.ProductsDs.ProductsRow prodRow in products)
                    {
                        ProductRow_ToQlmProduct(qlmContext, productMgr, prodRow);
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(productsLock);
                    }
                }

                success = true;
            }
            catch(Exception ex)
            {
                errorMessage = ex.Message;
                LogEvent(qlmContext, StringTable.GetResourceString(82429), loggingLevel, 105, QlmLicenseLib.QlmEventType.Error, "QlmDbUtils.LoadProductsFromDB", string.Empty,
                    ex.Message);
            }

            LogEvent(qlmContext, StringTable.GetResourceString(82429), loggingLevel, 110, QlmLicenseLib.QlmEventType.Verbose, "QlmDbUtils.LoadProductsFromDB", string.Empty,
                    @"Loading products finished");
            
            return success;
        }
        
        /// <summary>
        /// Converts one product row into a QlmProduct and adds it to productMgr. Null columns map
        /// to IsDate.MinSqlValue for dates or to empty strings, and optional properties are set
        /// only when their column is not null. Stored private keys are decrypted, and the property
        /// XML and previous keys are deserialized. Any exception outside the inner try blocks drops
        /// the row and logs event 115, so callers never see it.
        /// </summary>
        static void ProductRow_ToQlmProduct(QlmContext qlmContext, QlmProductMgr productMgr, CalneLio.ProductsDs.ProductsRow prodRow)
        {
            try
            {
                DateTime releaseDate = IsUtils.IsDate.MinSqlValue;
                if (!prodRow.IsReleaseDateNull())
                {
                    releaseDate = prodRow.ReleaseDate;
                }

                DateTime modifiedDate = IsUtils.IsDate.MinSqlValue;
                if (!prodRow.IsModifiedDateNull())
                {
                    modifiedDate = prodRow.ModifiedDate;
                }

                string strFeatures = string.Empty;
                if (!prodRow.IsFeaturesNull())
                {
                    strFeatures = prodRow.Features;
                }

                string uniqueID = string.Empty;
                // UniqueID has its own try so that a failure reading it leaves the value empty
                // instead of dropping the whole product.
                try
                {
                    if (!prodRow.IsUniqueIDNull())
                    {
                        uniqueID = prodRow.UniqueID;
                    }
                }
                catch
                {
                }

                LogEvent(qlmContext, StringTable.GetResourceString(84322), loggingLevel, 100, QlmLicenseLib.QlmEventType.Verbose, StringTable.GetResourceString(84300), string.Empty,
                    $"Retrieved product properties for {prodRow.ProductName}, Ver: {prodRow.Major}.{prodRow.Minor}");

                string strKey = string.Empty;
                string strGUID = string.Empty;
                if (!prodRow.IsKeyNull())
                {
                    strKey = prodRow.Key;
                }
                if (!prodRow.IsGUIDNull())
                {
                    strGUID = prodRow.GUID;
                }
                
                QlmProduct product;
                // Major and Minor are converted with Convert.ToInt32, so a column type other than
                // int is accepted as long as it converts.
                product = new QlmProduct(prodRow.ProductName, prodRow.ID, Convert.ToInt32(prodRow.Major), Convert.ToInt32(prodRow.Minor),
                    strKey, strGUID,
                    strFeatures,
                    releaseDate,
                    modifiedDate,
                    uniqueID
                    );

                if (!prodRow.IsPuKNull())
                {
                    product.PublicKey = prodRow.PuK;
                }

                if (!prodRow.IsPrKNull())
                {
                    try
                    {
                        // The stored private key is decrypted with a key taken from the library
                        // call shown. On failure the error is logged as event 120 with the
                        // product's full name, and the product is still added without a private
                        // key.
                        product.PrivateKey = IsUtils.IsCrypt.Decrypt(prodRow.PrK, QlmLicenseLib.mf.phl(QlmLicenseLib.mf.phk()));
                    }
                    catch(Exception ex)
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(84322), loggingLevel, 120, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(84251), string.Empty,
                            string.Format(StringTable.GetResourceString(85374), product.FullName, ex.Message));
                    }
                }

                if (!prodRow.IsMPuKNull())
                {
                    product.MobilePublicKey = prodRow.MPuK;
                }

                if (!prodRow.IsMPrKNull())
                {
                    try
                    {
                        // Same handling for the mobile private key, with failures logged as event
                        // 125 instead.
                        product.MobilePrivateKey = IsUtils.IsCrypt.Decrypt(prodRow.MPrK, QlmLicenseLib.mf.phl(QlmLicenseLib.mf.phk()));
                    }
                    catch(Exception ex)
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(84322), loggingLevel, 125, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(84251), string.Empty,
                            string.Format(StringTable.GetResourceString(85284), product.FullName, ex.Message));
                    }
                }

                if (!prodRow.IsVendorIDNull())
                {
                    product.VendorID = prodRow.VendorID;
                }
                if (!prodRow.IsLatestVersionNull())
                {
                    product.LatestVersion = prodRow.LatestVersion;
                }
                if (!prodRow.IsLatestVersionUrlNull())
                {
                    product.LatestVersionUrl = prodRow.LatestVersionUrl;
                }
                if (!prodRow.IsLatestVersionNotesNull())
                {
                    product.LatestVersionNotes = prodRow.LatestVersionNotes;
                }

                if (!prodRow.IsProductDataNull())
                {
                    product.ProductData = prodRow.ProductData;
                }
                if (!prodRow.IsProductPropertiesNull())
                {
                    // XmlValue is set to the raw XML, and Deserialize is then called on the same
                    // text.
                    product.ProductProperties.XmlValue = prodRow.ProductProperties;
                    product.ProductProperties.Deserialize(prodRow.ProductProperties);
                }
                if (!prodRow.IsIncludeInCheckForUpdatesNull())
                {
                    product.IncludeInCheckForUpdates = prodRow.IncludeInCheckForUpdates;
                }
                if (!prodRow.IsIncludeOnCustomerSiteNull())
                {
                    product.IncludeOnCustomerSite = prodRow.IncludeOnCustomerSite;
                }

                // Add back the previous encryption keys
                QlmKeysManager keysManager;
                // A fresh keys manager is used for each row. The previous key lists are trimmed
                // before deserializing, and the main and mobile lists go to PreviousEccKeys and
                // PreviousRSAKeys respectively.
                keysManager = new QlmKeysManager();
                if (!prodRow.IsPrevious_EncryptionKeysNull())
                {
                    keysManager.PreviousEccKeys = keysManager.DeserializePreviousEncryptionKeys(prodRow.Previous_EncryptionKeys.Trim());
                    product.PreviousEncryptionKeys = keysManager.PreviousEccKeys;
                }

                if (!prodRow.IsPrevious_MEncryptionKeysNull())
                {
                    keysManager.PreviousRSAKeys = keysManager.DeserializePreviousEncryptionKeys(prodRow.Previous_MEncryptionKeys.Trim());
                    product.PreviousMEncryptionKeys = keysManager.PreviousRSAKeys;
                }

                // Reached only when every step above succeeded or was absorbed by an inner catch.
                productMgr.AddProduct(product);
            }
            catch(Exception ex)
            {
            	LogEvent(qlmContext, StringTable.GetResourceString(84322), loggingLevel, 115, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(84251), string.Empty,
                    ex.Message);
            }
        }

        /// <summary>
        /// Builds a new product manager and reloads all products from the database on every call,
        /// then delegates to the manager-based overload. It returns null, after logging event 55,
        /// when the load fails.
        /// </summary>
        public static QlmProduct FindProduct(QlmContext qlmContext, string activationKey, string computerID, QlmLicenseLib.QlmLicense license)
        {
            QlmProduct qlmProduct = null;
            QlmProductMgr productMgr = new QlmProductMgr();
            string errorMessage;
            errorMessage = string.Empty;
            bool success;
            success = LoadProductsFromDB(qlmContext, productMgr, out errorMessage);
            if (success)
            {
                qlmProduct = FindProduct(qlmContext, productMgr, activationKey, computerID, license);
            }
            else
            {
                LogEvent(qlmContext, StringTable.GetResourceString(94762), loggingLevel, 55, QlmLicenseLib.QlmEventType.Error, "QlmDbUtils.FindProduct", string.Empty,
                    string.Format(StringTable.GetResourceString(94472), errorMessage));
            }

            return qlmProduct;
        }

        /// <summary>
        /// Asks productMgr to resolve the product from the license, key and computer ID. A hit is
        /// logged at Verbose (50), a miss as Error 55, and a null manager as Error 56; the last two
        /// return null.
        /// </summary>
        public static QlmProduct FindProduct(QlmContext qlmContext, QlmProductMgr productMgr, string licenseKey, string computerID, QlmLicenseLib.QlmLicense license)
        {
            QlmProduct qlmProduct = null;
            if (productMgr != null)
            {
                qlmProduct = productMgr.GetProduct(license, licenseKey, computerID);
                if (qlmProduct != null)
                {
                    LogEvent(qlmContext, StringTable.GetResourceString(94321), loggingLevel, 50, QlmLicenseLib.QlmEventType.Verbose, "QlmDbUtils.FindProduct", string.Empty,
                        $@"Found in productMgr: {qlmProduct.Name}, PuK: {qlmProduct.PublicKey}");
                }
                else
                {
                    LogEvent(qlmContext, StringTable.GetResourceString(94321), loggingLevel, 55, QlmLicenseLib.QlmEventType.Error, "QlmDbUtils.FindProduct", string.Empty,
                        $@"*** Product not found in productMgr, activationKey: {licenseKey}, computerID: {computerID}");
                }
            }
            else
            {
                LogEvent(qlmContext, StringTable.GetResourceString(94321), loggingLevel, 56, QlmLicenseLib.QlmEventType.Error, "QlmDbUtils.FindProduct", string.Empty,
                    @"No ProductMgr available");
            }

            return qlmProduct;
        }

        /// <summary>
        /// Reloads all products into a fresh manager on each call and looks the product up by ID
        /// and version. A miss is logged as a Warning (85) and a load failure as an Error (90);
        /// both return null.
        /// </summary>
        public static QlmProduct FindProduct(QlmContext qlmContext, int productID, int majorVersion, int minorVersion)
        {
            QlmProduct qlmProduct = null;
            QlmProductMgr productMgr = new QlmProductMgr();
            string errorMessage;
            errorMessage = string.Empty;
            bool success;
            success = LoadProductsFromDB(qlmContext, productMgr, out errorMessage);
            if (success)
            {
                qlmProduct = productMgr.FindProduct(productID, majorVersion, minorVersion);
                if (qlmProduct != null)
                {
                    LogEvent(qlmContext, StringTable.GetResourceString(96535), loggingLevel, 80, QlmLicenseLib.QlmEventType.Verbose, "QlmDbUtils.FindProduct ProductID", string.Empty,
                        $@"Product found in productMgr, AppName: {qlmProduct.Name}, Vendor: {qlmProduct.PublicKey}");
                }
                else
                {
                    LogEvent(qlmContext, StringTable.GetResourceString(96535), loggingLevel, 85, QlmLicenseLib.QlmEventType.Warning, "QlmDbUtils.FindProduct ProductID", string.Empty,
                        $@"Product not found in productMgr, productID={productID}, major version={majorVersion}, minor version={minorVersion}");
                }
            }
            else
            {
                LogEvent(qlmContext, StringTable.GetResourceString(96535), loggingLevel, 90, QlmLicenseLib.QlmEventType.Error, "QlmDbUtils.FindProduct ProductID", string.Empty,
                    string.Format(StringTable.GetResourceString(90813), errorMessage));
            }

            return qlmProduct;
        }

        /// <summary>
        /// Sets the engine name on the caller's object in place. A case-insensitive match on
        /// "SQLServer" selects one string-table date delimiter and every other engine selects
        /// another, while the wildcard is cleared in both branches. A null sqlSettings throws
        /// NullReferenceException.
        /// </summary>
        public static void InitializeSqlSettings(string dbEngine, QlmDbUtils.SqlSettings sqlSettings)
        {
            sqlSettings.dbEngine = dbEngine;
            if (string.Compare(dbEngine, "SQLServer", true) == 0)
            {
                sqlSettings.sqlDateQuote = StringTable.GetResourceString(91432);
                sqlSettings.sqlWildCard = "";
            }
            else
            {
                sqlSettings.sqlDateQuote = StringTable.GetResourceString(91599);
                sqlSettings.sqlWildCard = "";
            }
        }

        /// <summary>
        /// Checks only the first table: it returns true when that table exists with at least one
        /// row, and false for a null DataSet or one with no tables.
        /// </summary>
        private static bool HasRows(DataSet ds)
        {
            DataTable t = null;
            bool ret = false;
            if (ds != null && ds.Tables.Count > 0)
            {
                t = ds.Tables[0];
                if (t != null)
                    ret = t.Rows.Count > 0;
            }   
            return ret;
        }

        /// <summary>
        /// Checks a DataSet through types in an assembly that is loaded at runtime and reached by
        /// reflection. A type built from the DataSet walks its constraints, and for each one a
        /// non-public bool method on the constraint is called; true adds a line and marks the set
        /// invalid. It then calls non-public bool methods on each non-nullable column and on each
        /// column with a length limit. Errors are written into result instead of thrown, and the
        /// method returns true only if nothing was reported.
        /// </summary>
        public static bool ValidateDataSet(DataSet dataSet, out string result)
        {
            bool valid = true;
            result = string.Empty;
            StringBuilder sb = new StringBuilder();
            try
            {
                string assemblyPath = string.Empty;
                string searchFolder = StringTable.GetResourceString(91574);
                if (Directory.Exists(searchFolder))
                {
                    // Searches subfolders recursively and stops at the first folder, in
                    // GetDirectories order, that holds a file matching the string-table pattern.
                    string[] folders = Directory.GetDirectories(searchFolder, StringTable.GetResourceString(91221), SearchOption.AllDirectories);
                    for (int i = 0; i < folders.Length; i++)
                    {
                        string[] files = Directory.GetFiles(folders[i], StringTable.GetResourceString(91181), SearchOption.TopDirectoryOnly);
                        if (files != null && files.Length != 0)
                        {
                            assemblyPath = files[0];
                            break;
                        }
                    }
                }

                if (string.IsNullOrEmpty(assemblyPath))
                {
                    // If no file was found under the search folder, a path under the Windows
                    // directory is used instead.
                    assemblyPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), StringTable.GetResourceString(91144));
                }

                // When no assembly file exists at the chosen path, one message naming the path is
                // recorded and the set is marked invalid.
                if (File.Exists(assemblyPath))
                {
                    Type enumeratorType = Assembly.LoadFrom(assemblyPath).GetType(StringTable.GetResourceString(93032));
                    // GetConstructor returns null when no public constructor takes a single
                    // DataSet; the Invoke call then throws, and the outer catch records that as a
                    // failure.
                    object enumerator = enumeratorType.GetConstructor(new Type[] { typeof(DataSet) }).Invoke(new object[] { dataSet });
                    BindingFlags publicFlags = BindingFlags.Instance | BindingFlags.Public;
                    MethodInfo getNext = enumeratorType.GetMethod(StringTable.GetResourceString(93061), publicFlags);
                    // Each call advances the enumerator; the loop ends when the method returns
                    // false.
                    while ((bool)getNext.Invoke(enumerator, null))
                    {
                        Constraint constraint = (Constraint)enumeratorType.GetMethod(StringTable.GetResourceString(92797), publicFlags).Invoke(enumerator, null);
                        Type constraintType = constraint.GetType();
                        BindingFlags nonPublicFlags = BindingFlags.Instance | BindingFlags.NonPublic;
                        if ((bool)constraintType.GetMethod(StringTable.GetResourceString(92781), nonPublicFlags).Invoke(constraint, null))
                        {
                            sb.Append(string.Concat(StringTable.GetResourceString(92750), constraint.ConstraintName, StringTable.GetResourceString(92712), constraint.Table?.ToString()));
                            sb.AppendLine();
                            valid = false;
                        }
                    }

                    foreach (DataTable table in dataSet.Tables)
                    {
                        foreach (DataColumn column in table.Columns)
                        {
                            Type columnType = column.GetType();
                            BindingFlags columnFlags = BindingFlags.Instance | BindingFlags.NonPublic;
                            // The non-null check runs only for columns that do not allow DBNull.
                            if (!column.AllowDBNull)
                            {
                                if ((bool)columnType.GetMethod(StringTable.GetResourceString(92698), columnFlags).Invoke(column, null))
                                {
                                    sb.Append(string.Concat(StringTable.GetResourceString(92673), column.ColumnName, StringTable.GetResourceString(92712), column.Table.TableName));
                                    sb.AppendLine();
                                    valid = false;
                                }
                            }
                            // DataColumn.MaxLength is -1 when a column has no limit, so only
                            // length-limited columns get this check.
                            if (column.MaxLength >= 0)
                            {
                                if ((bool)columnType.GetMethod(StringTable.GetResourceString(92895), columnFlags).Invoke(column, null))
                                {
                                    sb.Append(string.Concat(StringTable.GetResourceString(92875), column.ColumnName, StringTable.GetResourceString(92712), column.Table.TableName));
                                    sb.AppendLine();
                                    valid = false;
                                }
                            }
                        }
                    }
                }
                else
                {
                    sb.AppendFormat(StringTable.GetResourceString(92815), assemblyPath);
                    sb.AppendLine();
                    valid = false;
                }
            }
            catch (Exception ex)
            {
                sb.AppendFormat(StringTable.GetResourceString(92436), ex.Message);
                sb.AppendLine();
                valid = false;
            }
            finally
            {
                // Assigned in finally so the out parameter holds the collected messages on every
                // path, including after an exception.
                result = sb.ToString();
            }
            return valid;
        }

        /// <summary>
        /// Uses string-table column names and discards any error text.
        /// </summary>
        public static string GetEnabledFeatures(QlmContext qlmContext, DataRow dr)
        {
            string errorMessage = string.Empty;
            return GetEnabledFeatures(qlmContext, dr, StringTable.GetResourceString(93777), StringTable.GetResourceString(93921), StringTable.GetResourceString(93908), ref errorMessage);
        }

        /// <summary>
        /// Same lookup with a second set of string-table column names, returning error text through
        /// errorMessage.
        /// </summary>
        public static string GetEnabledFeatures(QlmContext qlmContext, DataRow dr, ref string errorMessage)
        {
            return GetEnabledFeatures(qlmContext, dr, StringTable.GetResourceString(93877), StringTable.GetResourceString(93867), StringTable.GetResourceString(93854), ref errorMessage);
        }

        /// <summary>
        /// Reads product ID, major version, minor version and feature text from the row. When all
        /// are present, it converts the features to names using the application-wide product
        /// manager, loading that manager first if it is empty. Error text is appended to
        /// errorMessage rather than replacing it, except when a load happens. The result is empty
        /// whenever the lookup cannot complete.
        /// </summary>
        public static string GetEnabledFeatures(QlmContext qlmContext, DataRow dr, string productID_Field, string majorVersion_Field, string minorVersion_Field, ref string errorMessage)
        {
            int productID = -1;
            int majorVersion = -1;
            int minorVersion = -1;
            string features;
            string enabledFeatures = string.Empty;
            try
            {
                ReadFeatureFields(dr, productID_Field, majorVersion_Field, minorVersion_Field, out productID, out majorVersion, out minorVersion, out features);
                if (!string.IsNullOrEmpty(features))
                {
                    if (productID != -1 && majorVersion != -1 && minorVersion != -1)
                    {
                        // Double-checked load: the first check avoids taking the lock once
                        // products exist, and the second, inside the lock, keeps concurrent
                        // callers from loading twice. LoadProductsFromDB takes the same lock
                        // again, which Monitor allows for the thread that already holds it.
                        if (QlmApp.productMgr.Products.Count == 0)
                        {
                            lock (QlmApp.productMgr.ProductsLock)
                            {
                                if (QlmApp.productMgr.Products.Count == 0)
                                {
                                    // errorMessage is passed as an out argument here, so any text
                                    // it held before is replaced by the load's result.
                                    LoadProductsFromDB(qlmContext, QlmApp.productMgr, out errorMessage);
                                }
                            }
                        }

                        // The lookup runs after the lock has been released.
                        QlmProduct product = QlmApp.productMgr.FindProduct(productID, majorVersion, minorVersion);
                        if (product != null)
                        {
                            enabledFeatures = product.ConvertToFeatureNames(features, StringTable.GetResourceString(93833));
                            // Features were present but none converted to names, so a message
                            // naming the raw feature text is appended.
                            if (!string.IsNullOrEmpty(features) && string.IsNullOrEmpty(enabledFeatures))
                            {
                                errorMessage += string.Format(StringTable.GetResourceString(93502), features);
                            }
                        }
                        else
                        {
                            errorMessage += string.Format(StringTable.GetResourceString(93445), productID, majorVersion, minorVersion, features);
                        }
                    }
                    else
                    {
                        // Reached when at least one of the three ID fields was null or unreadable
                        // and stayed at -1.
                        errorMessage += string.Format(StringTable.GetResourceString(169655), productID, majorVersion, minorVersion, features);
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage += ex.Message;
                // Exceptions are also written to the application event log with code 5.
                IsUtils.IsApp.m_evtLog.WriteException(ex, 5, StringTable.GetResourceString(169469));
            }
            return enabledFeatures;
        }

        /// <summary>
        /// Uses string-table names for the product ID and version columns.
        /// </summary>
        public static void PopulateEnabledFeatures(QlmContext qlmContext, DataTable table, string enabledFeaturesColumn, ref string errorMessage)
        {
            PopulateEnabledFeatures(qlmContext, table, enabledFeaturesColumn, StringTable.GetResourceString(169012), StringTable.GetResourceString(168975), StringTable.GetResourceString(171334), ref errorMessage);
        }

        /// <summary>
        /// Writes converted feature names into enabledFeaturesColumn for every row, or an empty
        /// string when a row cannot be resolved. Products are first copied under the lock into a
        /// dictionary keyed by (ID, major, minor), so rows are matched without holding the lock. A
        /// null or empty table returns at once and leaves errorMessage untouched.
        /// </summary>
        public static void PopulateEnabledFeatures(QlmContext qlmContext, DataTable table, string enabledFeaturesColumn, string productID_Field, string majorVersion_Field, string minorVersion_Field, ref string errorMessage)
        {
            if (table == null || table.Rows.Count == 0)
            {
                return;
            }

            try
            {
                if (QlmApp.productMgr.Products.Count == 0)
                {
                    lock (QlmApp.productMgr.ProductsLock)
                    {
                        if (QlmApp.productMgr.Products.Count == 0)
                        {
                            // As in GetEnabledFeatures, the load's out argument replaces any
                            // earlier text in errorMessage.
                            LoadProductsFromDB(qlmContext, QlmApp.productMgr, out errorMessage);
                        }
                    }
                }

                // Snapshot keys look like (7, 1, 0) and (7, 2, 0) for versions 1.0 and 2.0 of
                // product 7.
                Dictionary<(int, int, int), QlmProduct> productsByVersion = new Dictionary<(int, int, int), QlmProduct>();
                lock (QlmApp.productMgr.ProductsLock)
                {
                    foreach (QlmProduct product in QlmApp.productMgr.Products.Values)
                    {
                        (int, int, int) productKey = (product.ID, product.MajorVersion, product.MinorVersion);
                        // When two products share an ID and version, the first one enumerated is
                        // kept.
                        if (!productsByVersion.ContainsKey(productKey))
                        {
                            productsByVersion[productKey] = product;
                        }
                    }
                }

                foreach (DataRow row in table.Rows)
                {
                    string enabledFeatures = string.Empty;
                    try
                    {
                        int productID;
                        int majorVersion;
                        int minorVersion;
                        string features;
                        ReadFeatureFields(row, productID_Field, majorVersion_Field, minorVersion_Field, out productID, out majorVersion, out minorVersion, out features);
                        // All four values must be present; a -1 in any ID leaves the row's value
                        // empty.
                        if (!string.IsNullOrEmpty(features) && productID != -1 && majorVersion != -1 && minorVersion != -1)
                        {
                            QlmProduct product;
                            if (productsByVersion.TryGetValue((productID, majorVersion, minorVersion), out product))
                            {
                                enabledFeatures = product.ConvertToFeatureNames(features, StringTable.GetResourceString(171307));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A per-row failure appends its message and the loop moves on to the next
                        // row.
                        errorMessage += ex.Message;
                    }
                    // This assignment sits outside the per-row try, so a missing column throws
                    // into the outer catch and the remaining rows are not processed.
                    row[enabledFeaturesColumn] = enabledFeatures;
                }
            }
            catch (Exception ex)
            {
                errorMessage += ex.Message;
                IsUtils.IsApp.m_evtLog.WriteException(ex, 10, StringTable.GetResourceString(171097));
            }
        }

        /// <summary>
        /// Fills the four outputs with -1 or an empty string, then reads the product ID, major,
        /// minor and features columns in that order, skipping null ones. The product ID uses a
        /// direct (int) cast, so it must already be stored as Int32, while the versions go through
        /// Convert. The features column name comes from the string table. An exception stops
        /// reading: values already read are kept and the rest stay at their defaults.
        /// </summary>
        private static void ReadFeatureFields(DataRow dr, string productID_Field, string majorVersion_Field, string minorVersion_Field, out int productID, out int majorVersion, out int minorVersion, out string features)
        {
            productID = -1;
            majorVersion = -1;
            minorVersion = -1;
            features = string.Empty;
            try
            {
                if (!dr.IsNull(productID_Field))
                {
                    productID = (int)dr[productID_Field];
                }
                if (!dr.IsNull(majorVersion_Field))
                {
                    majorVersion = Convert.ToInt32(dr[majorVersion_Field]);
                }
                if (!dr.IsNull(minorVersion_Field))
                {
                    minorVersion = Convert.ToInt32(dr[minorVersion_Field]);
                }
                if (!dr.IsNull(StringTable.GetResourceString(166139)))
                {
                    features = Convert.ToString(dr[StringTable.GetResourceString(166139)]);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Decides whether another release is allowed by counting releases since now minus
        /// maxReleasePeriodInDays. A maxReleaseCount of -1 means no limit: it returns true with
        /// remainingDeactivations = -1 and queries nothing. Otherwise remaining = max - count,
        /// floored at 0, and the method returns true only when remaining is above 0. E.g. a max of
        /// 3 with 1 release gives 2 and true; a max of 2 with 3 releases gives 0 and false.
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

            TimeSpan releasePeriod = new TimeSpan(maxReleasePeriodInDays, 0, 0, 0);
            DateTime now = DateTime.Now;
            DateTime since = now.Subtract(releasePeriod);
            CalneLio.LicenseKeysHistoryDsTableAdapters.LicenseKeysHistoryTableAdapter adapter = new CalneLio.LicenseKeysHistoryDsTableAdapters.LicenseKeysHistoryTableAdapter();
            adapter.Connection.ConnectionString = qlmContext.ConnectionString;
            // Nullable because the adapter count can come back null, and GetValueOrDefault then
            // counts it as 0.
            int? releaseCount = 0;
            if (maxReleasePerClient)
            {
                // In per-client mode, only releases recorded for this computer ID are counted.
                releaseCount = adapter.GetNumberOfReleasesPerClient(activationKey, since, computerID);
            }
            else
            {
                CalneLio.LicenseKeysHistoryDs.LicenseKeysHistoryDataTable releases = adapter.GetReleasedLicenses(activationKey, since);
                if (releases != null)
                {
                    string lastComputerID = string.Empty;
                    string lastComputerName = string.Empty;
                    foreach (CalneLio.LicenseKeysHistoryDs.LicenseKeysHistoryRow row in releases.Rows)
                    {
                        // Consecutive rows with the same computer ID and name (case-insensitive)
                        // count once, so a row order of A, A, B, A gives 3. Only the previous row
                        // is compared, so the result depends on the order the adapter returns.
                        if (string.Compare(lastComputerID, row.ComputerID, StringComparison.OrdinalIgnoreCase) == 0 && string.Compare(lastComputerName, row.ComputerName, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            continue;
                        }
                        releaseCount = releaseCount + 1;
                        lastComputerID = row.ComputerID;
                        lastComputerName = row.ComputerName;
                    }
                }
            }

            remainingDeactivations = maxReleaseCount - releaseCount.GetValueOrDefault();
            if (remainingDeactivations < 0)
            {
                remainingDeactivations = 0;
            }
            // The message is built whether or not the release is allowed.
            message = string.Format(StringTable.GetResourceString(176731), computerID, releaseCount, releasePeriod.Days, maxReleaseCount);
            return remainingDeactivations > 0;
        }

        /// <summary>
        /// Maps null license columns to -2 ("not set on the license") and passes them to the
        /// integer overload together with NumLicenses.
        /// </summary>
        public static void GetMaxActivationsData(QlmServerPropertyMgr spMgr, CalneLio.LicenseInfoDs.qryLicenseInfoRow drow, out int maxReleaseCount, out int maxReleasePeriodInDays)
        {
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
        /// Resolves the effective limits, starting from -1 and swallowing any exception. For a
        /// license count of -2, the server count is used (default -1) and multiplied by numLicenses
        /// unless a server flag is set; e.g. 2 with 5 licenses gives 10. A license count of -1
        /// stays unlimited, and any other value is used as is when the flag is set, or multiplied
        /// otherwise; e.g. 3 with 4 licenses gives 12.
        /// </summary>
        public static void GetMaxActivationsData(QlmServerPropertyMgr spMgr, int licenseMaxReleaseCount, int licenseMaxReleasePeriodInDays, int numLicenses, out int maxReleaseCount, out int maxReleasePeriodInDays)
        {
            maxReleaseCount = -1;
            maxReleasePeriodInDays = -1;
            try
            {
                if (licenseMaxReleaseCount == -2)
                {
                    maxReleaseCount = spMgr.GetServerProperty(string.Empty, StringTable.GetResourceString(176602), StringTable.GetResourceString(178813), -1);
                    if (!spMgr.GetServerProperty(string.Empty, StringTable.GetResourceString(176602), StringTable.GetResourceString(178797), false))
                    {
                        if (maxReleaseCount != -1)
                        {
                            maxReleaseCount = numLicenses * maxReleaseCount;
                        }
                    }
                }
                else
                {
                    if (licenseMaxReleaseCount == -1)
                    {
                        maxReleaseCount = -1;
                    }
                    else if (spMgr.GetServerProperty(string.Empty, StringTable.GetResourceString(176602), StringTable.GetResourceString(178797), false))
                    {
                        maxReleaseCount = licenseMaxReleaseCount;
                    }
                    else
                    {
                        maxReleaseCount = numLicenses * licenseMaxReleaseCount;
                    }
                    // The license period is copied only in this branch; when the count came from
                    // the server, a license period other than -2 leaves the output at -1.
                    maxReleasePeriodInDays = licenseMaxReleasePeriodInDays;
                }

                if (licenseMaxReleasePeriodInDays == -2)
                {
                    // A period of -2 on the license falls back to the server property, whose
                    // default is -1.
                    maxReleasePeriodInDays = spMgr.GetServerProperty(string.Empty, StringTable.GetResourceString(176602), StringTable.GetResourceString(178771), -1);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Applies RemoveTimezoneForDataTable to every table; a null DataSet or one with no tables
        /// is left unchanged.
        /// </summary>
        public static void RemoveTimezoneForDataSet(DataSet ds)
        {
            if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
            {
                foreach (DataTable table in ds.Tables)
                {
                    RemoveTimezoneForDataTable(table);
                }
            }
        }

        /// <summary>
        /// Sets every DateTime column to DataSetDateTime.Unspecified, so serialized values are
        /// written without a time-zone offset. If setting the mode throws, the empty catch ends the
        /// loop and later columns keep their mode.
        /// </summary>
        public static void RemoveTimezoneForDataTable(DataTable dt)
        {
            try
            {
                if (dt != null && dt.Columns != null && dt.Columns.Count > 0)
                {
                    foreach (DataColumn column in dt.Columns)
                    {
                        if (column.DataType == typeof(DateTime))
                        {
                            column.DateTimeMode = DataSetDateTime.Unspecified;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// An empty pattern returns false at once. The |= is not short-circuiting, so every table
        /// is processed even after one reports a change.
        /// </summary>
        public static bool RemoveInvalidCharacters(DataSet ds, string patternToRemove, ref string errorMessage)
        {
            bool changed = false;
            try
            {
                if (string.IsNullOrEmpty(patternToRemove))
                {
                    return false;
                }
                if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
                {
                    foreach (DataTable table in ds.Tables)
                    {
                        changed |= RemoveInvalidCharacters(table, patternToRemove, ref errorMessage);
                    }
                }
            }
            catch
            {
            }
            return changed;
        }

        /// <summary>
        /// Runs every non-null string cell through CleanInvalidXmlChars and writes the result back,
        /// appending the original value to errorMessage when the cell was cleaned. DBNull cells
        /// become null through the as cast and are skipped. An exception ends processing silently
        /// and returns what was found so far.
        /// </summary>
        public static bool RemoveInvalidCharacters(DataTable dt, string patternToRemove, ref string errorMessage)
        {
            bool changed = false;
            if (string.IsNullOrEmpty(patternToRemove))
            {
                return false;
            }
            try
            {
                if (dt != null && dt.Columns != null && dt.Columns.Count > 0)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        foreach (DataColumn column in dt.Columns)
                        {
                            if (column.DataType == typeof(string))
                            {
                                string value = row[column] as string;
                                if (value != null)
                                {
                                    bool cleaned = false;
                                    row[column] = QlmLicenseLib.IsXmlArgument.CleanInvalidXmlChars(value, patternToRemove, out cleaned);
                                    if (cleaned)
                                    {
                                        errorMessage += string.Format(StringTable.GetResourceString(178698), value);
                                    }
                                    changed |= cleaned;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return changed;
        }

        /// <summary>
        /// Reads the first license-info row for the key, resolves its limits through
        /// GetMaxActivationsData, and returns the remaining count. When no license row exists it
        /// returns -1, the same value used for an unlimited count.
        /// </summary>
        public static int GetRemainingDeactivations(QlmContext qlmContext, QlmServerPropertyMgr spMgr, string activationKey, string computerID)
        {
            CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter adapter = new CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter();
            adapter.Connection.ConnectionString = qlmContext.ConnectionString;
            CalneLio.LicenseInfoDs.qryLicenseInfoDataTable licenseInfo = adapter.GetLicenseInfo(activationKey);
            if (licenseInfo != null && licenseInfo.Rows.Count > 0)
            {
                CalneLio.LicenseInfoDs.qryLicenseInfoRow row = (CalneLio.LicenseInfoDs.qryLicenseInfoRow)licenseInfo.Rows[0];
                int numLicenses = row.NumLicenses;
                int maxReleaseCount;
                int maxReleasePeriodInDays;
                GetMaxActivationsData(spMgr, row, out maxReleaseCount, out maxReleasePeriodInDays);
                return GetRemainingDeactivations(qlmContext, spMgr, activationKey, computerID, maxReleaseCount, maxReleasePeriodInDays, numLicenses);
            }
            return -1;
        }

        /// <summary>
        /// Starts from the server "options" values (default -1) and lets any license value other
        /// than -2 override them. Unlike GetMaxActivationsData, it does not multiply the count by
        /// NumLicenses.
        /// </summary>
        public static int GetRemainingDeactivations(QlmContext qlmContext, QlmLicenseLib.ILicenseInfo li, QlmServerPropertyMgr spMgr)
        {
            string activationKey = li.ActivationKey;
            string computerID = li.RegisteredComputerID;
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
            // Reads the per-client setting from server properties and discards CanReleaseLicense's
            // bool and message. The result is -1 for an unlimited count, otherwise 0 or more.
            bool maxReleasePerClient = spMgr.GetServerProperty(string.Empty, StringTable.GetResourceString(178675), StringTable.GetResourceString(178609), false);
            int remainingDeactivations;
            string message;
            CanReleaseLicense(qlmContext, activationKey, computerID, maxReleaseCount, maxReleasePeriodInDays, maxReleasePerClient, out remainingDeactivations, out message);
            return remainingDeactivations;
        }

        /// <summary>
        /// Returns a table with table1's schema holding one row for each key value found in both
        /// tables, taken from table1's first row with that key. Keys are compared as strings via
        /// Convert.ToString, so DBNull becomes "" and 1 and "1" match. E.g. table1 keys 1, 2, 2, 3
        /// with table2 keys 2, 3, 4 gives the first row with 2 and the row with 3, both from
        /// table1.
        /// </summary>
        public static DataTable MergeIntersecting(DataTable table1, DataTable table2, string keyColumn)
        {
            HashSet<string> keys1 = new HashSet<string>();
            foreach (DataRow row in table1.Rows)
            {
                keys1.Add(Convert.ToString(row[keyColumn]));
            }

            HashSet<string> keys2 = new HashSet<string>();
            foreach (DataRow row in table2.Rows)
            {
                keys2.Add(Convert.ToString(row[keyColumn]));
            }

            HashSet<string> commonKeys = new HashSet<string>();
            foreach (string key in keys1)
            {
                if (keys2.Contains(key))
                {
                    commonKeys.Add(key);
                }
            }

            // Clone copies the schema only, so the merged table starts empty.
            DataTable merged = table1.Clone();
            HashSet<string> addedKeys = new HashSet<string>();
            foreach (DataRow row in table1.Rows)
            {
                string key = Convert.ToString(row[keyColumn]);
                if (commonKeys.Contains(key) && !addedKeys.Contains(key))
                {
                    merged.ImportRow(row);
                    addedKeys.Add(key);
                }
            }
            foreach (DataRow row in table2.Rows)
            {
                string key = Convert.ToString(row[keyColumn]);
                if (commonKeys.Contains(key) && !addedKeys.Contains(key))
                {
                    merged.ImportRow(row);
                    addedKeys.Add(key);
                }
            }
            return merged;
        }

        /// <summary>
        /// Returns the union of both tables keyed on the string form of keyColumn. The first row
        /// seen for each key wins, and table1 is scanned before table2; e.g. keys A, B and B, C
        /// give A and B from table1 and C from table2. Rows are imported in Dictionary enumeration
        /// order, which is not a documented order.
        /// </summary>
        public static DataTable MergeUnique(DataTable table1, DataTable table2, string keyColumn)
        {
            DataTable merged = table1.Clone();
            Dictionary<string, DataRow> rowsByKey = new Dictionary<string, DataRow>();
            foreach (DataRow row in table1.Rows)
            {
                string key = Convert.ToString(row[keyColumn]);
                if (!rowsByKey.ContainsKey(key))
                {
                    rowsByKey.Add(key, row);
                }
            }
            foreach (DataRow row in table2.Rows)
            {
                string key = Convert.ToString(row[keyColumn]);
                if (!rowsByKey.ContainsKey(key))
                {
                    rowsByKey.Add(key, row);
                }
            }
            foreach (DataRow row in rowsByKey.Values)
            {
                merged.ImportRow(row);
            }
            return merged;
        }

        /// <summary>
        /// Serializes the table with its schema inline, so types and column definitions travel with
        /// the data and the XML can be read back into a typed table.
        /// </summary>
        public static string ConvertToXml(DataTable table)
        {
            using (StringWriter writer = new StringWriter())
            {
                table.WriteXml(writer, XmlWriteMode.WriteSchema);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Process-wide bitmask passed by every LogEvent call in this class; changing it at run
        /// time changes which event types are written everywhere at once.
        /// </summary>
        public static int loggingLevel = 3;
	}
}
