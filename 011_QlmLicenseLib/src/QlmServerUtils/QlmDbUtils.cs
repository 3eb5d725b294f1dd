/*
 * Static database helpers for a license server. They log events, build ad hoc SELECT text, call
 * stored procedures, load the product catalog into a QlmProductMgr, work out deactivation limits,
 * and post-process DataSets and DataTables. Nearly every method catches its own exceptions and
 * reports them through LogEvent, which never throws. GetDataSet and ExecuteStoredProcedure instead
 * log and rethrow. Two pieces of state are shared: the static loggingLevel mask, passed as the
 * level on every LogEvent call made here, and QlmApp.productMgr. Each method that reads or reloads
 * QlmApp.productMgr takes its ProductsLock while doing so.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

using QlmCommonLib;
using QlmLicenseLib;
using QlmServer;
using QlmServerHelper;
using Brilanor;
using CalneLio;
using CalneLio.CustomersDsTableAdapters;
using CalneLio.EventLogDsTableAdapters;
using CalneLio.IllegalComputersDsTableAdapters;
using CalneLio.LicenseInfoDsTableAdapters;
using CalneLio.LicenseKeysHistoryDsTableAdapters;
using CalneLio.ProductsDsTableAdapters;

namespace QlmServerUtils
{
  /// <summary>
  /// Holds only static members apart from the instance methods BuildWhereClause and GetLicenseInfo,
  /// so those two need an instance and the rest are called on the type.
  /// </summary>
  public class QlmDbUtils
  {
	#region Public Fields

	/// <summary>
	/// Returned by FindUserByEmail both when no customer row matches and when the lookup throws, so
	/// callers cannot tell those two cases apart.
	/// </summary>
	public const int CUSTOMER_NOT_FOUND = -2;
	/// <summary>
	/// Initial result of DeletetIllegalComputer and ResolveIllegalComputer, returned when they fail
	/// or skip. FindUserIDByEmail also returns it for both "no row" and "error".
	/// </summary>
	public const int CUSTOMER_NONE = -1;

	/// <summary>
	/// Bit mask compared against each event type's integer value in LogEvent. Changing it at
	/// runtime affects every caller in the process, because it is static and every LogEvent call in
	/// this class passes it.
	/// </summary>
	public static int loggingLevel = 3;
	#endregion Public Fields

	#region Public Methods

	/// <summary>
	/// Adds one IllegalComputers row through the typed table adapter, pointed at the context's
	/// connection string. Returns true only when Insert reports at least one affected row. On any
	/// exception it logs event 15 and returns false, so callers never see the exception.
	/// </summary>
	public static bool InsertIllegalComputer(QlmContext qlmContext, int userID, string activationKey, string computerKey, string computerID, string computerName, DateTime lastAccessedDate, string qlmVersion, string ipAddress, string reason, EComputerType computerType, string clientVersion)
	{
	  bool isInserted = false;
	  try
	  {
		IllegalComputersTableAdapter illegalComputersTableAdapter = new IllegalComputersTableAdapter();
		DbUtils.SetConnectionString(illegalComputersTableAdapter.Connection, qlmContext.ConnectionString);
		// The stored date is DateTime.UtcNow at insert time; lastAccessedDate is used only in the
		// failure message below.
		isInserted = illegalComputersTableAdapter.Insert(userID, activationKey, computerKey, computerID, computerName, DateTime.UtcNow, qlmVersion, ipAddress, reason, (int)computerType, clientVersion) > 0;
	  }
	  catch (Exception e)
	  {
		string message = string.Format("Failed to insert illegal computer with activation key {0} and computer key {1}, computer name '{2}', last accessed date '{3}', QLM version '{4}', IP address '{5}', reason '{6}'. Details: {7}",
			activationKey, computerKey, computerName, lastAccessedDate, qlmVersion, ipAddress, reason, QlmCommon.FlattenException(e));
		QlmDbUtils.LogEvent(qlmContext, "InsertIllegalComputer", QlmDbUtils.loggingLevel, 15, QlmEventType.Error, "General", string.Empty, message);
	  }
	  return isInserted;
	}

	/// <summary>
	/// Deletes the IllegalComputers row with the given key and returns the adapter's affected-row
	/// count. That is 0 when no row has that ID, or CUSTOMER_NONE (-1) if the delete throws, in
	/// which case the error is logged as event 15.
	/// </summary>
	public static int DeletetIllegalComputer(QlmContext qlmContext, long id)
	{
	  int ret = CUSTOMER_NONE;
	  try
	  {
		IllegalComputersTableAdapter illegalComputersTableAdapter = new IllegalComputersTableAdapter();
		DbUtils.SetConnectionString(illegalComputersTableAdapter.Connection, qlmContext.ConnectionString);
		ret = illegalComputersTableAdapter.Delete(id);
	  }
	  catch (Exception e)
	  {
		string message = "Failed to delete illegal computer with ID = " + id + ". Details: " + QlmCommon.FlattenException(e);
		QlmDbUtils.LogEvent(qlmContext, "DeletetIllegalComputer", QlmDbUtils.loggingLevel, 15, QlmEventType.Error, "General", string.Empty, message);
	  }
	  return ret;
	}

    /// <summary>
    /// Looks up the user owning the key pair through GetRegisteredComputers, then runs the
    /// adapter's ResolveIllegalComputer query for that user and computer key. Any exception is
    /// swallowed and yields CUSTOMER_NONE.
    /// </summary>
    public static int ResolveIllegalComputer(QlmContext qlmContext, DbConnection qlmConn, string activationKey, string computerKey)
    {
        int ret = CUSTOMER_NONE;
        try
        {

            DataSet ds = null;
            int userID = CUSTOMER_NONE;
            // activationKey and userID are passed by reference, so the lookup can fill both in.
            // When the lookup fails, no resolve query runs and -1 is returned. When no row carries
            // a UserID, userID is still -1 when passed on.
            if (QlmDbUtils.GetRegisteredComputers(qlmContext, qlmConn, ref activationKey, computerKey, ref ds, ref userID))
            {
                IllegalComputersTableAdapter illegalComputersTableAdapter = new IllegalComputersTableAdapter();
                DbUtils.SetConnectionString(illegalComputersTableAdapter.Connection, qlmContext.ConnectionString);
                ret = illegalComputersTableAdapter.ResolveIllegalComputer(userID, computerKey);
            }
        }
        catch (Exception)
        {
        }
        return ret;
    }

    /// <summary>
    /// Finds rows for a license by activation key, or by computer key when no activation key is
    /// given. It returns them through ds, and the owning user through userID. It returns true
    /// whenever the queries ran without an exception, even if every table came back empty. It
    /// returns false for two empty keys or any thrown error, which is sent to ExceptionLogger
    /// rather than LogEvent.
    /// </summary>
    public static bool GetRegisteredComputers(QlmContext qlmContext, DbConnection qlmConn, ref string activationKey, string computerKey, ref DataSet ds, ref int userID)
	{
	  bool isSuccess = false;
	  try
	  {
		string whereClause;
		whereClause = string.Empty;
		// With nothing to match on, it returns before touching ds or userID, so the caller's
		// values stay as they were.
		if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
		{
		  return false;
		}

		// The activation key wins; the computer key is used only when the activation key is empty.
		// whereClause is always empty at both checks, so the " AND " prefix is never added.
		if (!string.IsNullOrEmpty(activationKey))
		{
		  if (whereClause.Length > 0)
			  whereClause += " AND ";

		  // Single quotes are doubled before the value is placed inside a SQL literal, e.g.
		  // O'Brien becomes O''Brien.
		  whereClause += QlmCommon.StringFormat("ActivationKey = '{0}'", activationKey.Replace("'", "''"));
		}
		else if (!string.IsNullOrEmpty(computerKey))
		{
		  if (whereClause.Length > 0)
			  whereClause += " AND ";

		  // Matches a stored ComputerKey equal to the key, or one containing the key followed by a
		  // semicolon. For key ABC, "ABC" and "X;ABC;Y" match, but "X;ABC" (key last, no trailing
		  // semicolon) does not.
		  whereClause += QlmCommon.StringFormat("(ComputerKey = '{0}' OR ComputerKey LIKE '%{0};%')", computerKey.Replace("'", "''"));
		}

		// The outer parentheses also matter to GetDataSet: a filter that starts with "(" and ends
		// with ")" is run without a TOP limit.
		whereClause = QlmCommon.StringFormat("({0})", whereClause);

		string tableName = "qryRegisteredComputers";
        // Lookup order is qryRegisteredComputers, then IllegalComputers, then IllegalLicenses. ds
        // ends up holding the last table tried, even when it is empty. userID is read only from
        // the two illegal tables, and a missing or non-int UserID is ignored.
        ds = QlmDbUtils.GetDataSet(qlmContext, qlmConn, tableName, whereClause);
		if (!VerifyDataSet(ds))
		{
		  tableName = "IllegalComputers";
		  ds = QlmDbUtils.GetDataSet(qlmContext, qlmConn, tableName, whereClause);
		  if (VerifyDataSet(ds))
		  {
			try
			{
			  userID = (int)ds.Tables[0].Rows[0]["UserID"];
			}
			catch { }
		  }
		  else
		  {
			tableName = "IllegalLicenses";
			ds = QlmDbUtils.GetDataSet(qlmContext, qlmConn, tableName, whereClause);
			if (VerifyDataSet(ds))
			{
			  try
			  {
				userID = (int)ds.Tables[0].Rows[0]["UserID"];
			  }
			  catch { }
			}
		  }
		}
		else
		{
		  // When the license is registered, ds keeps the registered rows, and IllegalComputers is
		  // read only to pick up a UserID.
		  DataSet illegalComputersDs = QlmDbUtils.GetDataSet(qlmContext, qlmConn, "IllegalComputers", whereClause);
		  if (VerifyDataSet(illegalComputersDs))
		  {
			try
			{
			  userID = (int)illegalComputersDs.Tables[0].Rows[0]["UserID"];
			}
			catch { }
		  }
		}

		// When only a computer key was given, the first row's ActivationKey is copied back into
		// the caller's variable. The search then repeats by that key. The repeat sees a non-empty
		// activation key, so the recursion goes at most one level deep. Its return value is
		// ignored, so a failed repeat still ends in true.
		if (string.IsNullOrEmpty(activationKey))
		{
		  if (VerifyDataSet(ds))
		  {
			try
			{
			  activationKey = ds.Tables[0].Rows[0]["ActivationKey"].ToString();
			  if (!string.IsNullOrEmpty(activationKey))
			  {
				QlmDbUtils.GetRegisteredComputers(qlmContext, qlmConn, ref activationKey, computerKey, ref ds, ref userID);
			  }
			}
			catch { }
		  }
		}

		// Success means no exception escaped. Callers must check ds themselves to learn whether
		// anything was found.
		isSuccess = true;
	  }
	  catch (Exception e)
	  {
		ExceptionLogger.Log(QlmCommon.FlattenException(e));
	  }
	  return isSuccess;
	}

	/// <summary>
	/// Unlimited rows (-1) and no distinct grouping, so this always takes the plain "SELECT * ...
	/// WHERE filter" path when a filter is given.
	/// </summary>
	public static DataSet GetDataSet(QlmContext qlmContext, DbConnection qlmConn, string table, string filter)
	{
	  return GetDataSet(qlmContext, qlmConn, table, filter, -1, string.Empty, string.Empty);
	}

	/// <summary>
	/// Builds a SELECT string for one table, fills a new DataSet through the DbServices wrappers on
	/// qlmConn, and returns it. The table name is bracketed, but filter, uniqueIDField and
	/// distinctFieldValue are inserted verbatim, so callers must pass ready-made SQL fragments.
	/// Every failure is logged and rethrown, so this is one of the methods that does not swallow
	/// errors.
	/// </summary>
	public static DataSet GetDataSet(QlmContext qlmContext, DbConnection qlmConn, string table, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField)
	{
	  string strCmd = string.Empty;
	  DbDataAdapter dataAdapter = null;
	  DataSet dataSet = null;
	  int recordCount;
	  string msg;

	  try
	  {
		DbCommand cmd = DbServices.GetCommand(qlmConn);

		// The grouped form is used only when both distinctFieldValue and uniqueIDField are
		// non-empty; otherwise a plain SELECT is built.
		if (string.IsNullOrEmpty(distinctFieldValue) || string.IsNullOrEmpty(uniqueIDField))
		{
		  if (!string.IsNullOrEmpty(filter))
		  {
			if (maxRecords == -1)
			{
			  strCmd = QlmCommon.StringFormat("SELECT * FROM [{0}] WHERE {1}", table, filter);
			}
			else if (filter.StartsWith("(") && filter.EndsWith(")"))
			{
			  strCmd = QlmCommon.StringFormat("SELECT * FROM [{0}] WHERE {1}", table, filter);
			}
			else
			{
			  strCmd = QlmCommon.StringFormat("SELECT Top {0} * FROM [{1}] WHERE {2}", maxRecords, table, filter);
			}
		  }
		  else
		  {
			if (maxRecords == -1)
			{
			  // The NOWAIT table hint is added only on the unfiltered, unlimited path.
			  strCmd = QlmCommon.StringFormat("SELECT * FROM [{0}] WITH (NOWAIT)", table);
			}
			else
			{
			  strCmd = QlmCommon.StringFormat("SELECT Top {0} * FROM [{1}]", maxRecords, table);
			}
		  }
		}
		else
		{
		  if (!string.IsNullOrEmpty(filter))
		  {
			if (maxRecords == -1)
			{
			  strCmd = QlmCommon.StringFormat("SELECT * FROM [{0}] WHERE {1} AND {2} IN (SELECT Max({2}) FROM [{0}] WHERE {1} GROUP BY {3})", table, uniqueIDField, filter, distinctFieldValue);
			}
			else
			{
			  strCmd = QlmCommon.StringFormat("SELECT Top {4} * FROM [{0}] WHERE {1} AND {2} IN (SELECT Max({2}) FROM [{0}] WHERE {1} GROUP BY {3})", table, uniqueIDField, filter, distinctFieldValue, maxRecords);
			}
		  }
		  else
		  {
			if (maxRecords == -1)
			{
			  // Without a filter, the query keeps, for each distinctFieldValue group, the row
			  // whose uniqueIDField is largest. With uniqueIDField ID and distinctFieldValue
			  // Email, that is one row per Email: the one with the highest ID.
			  strCmd = QlmCommon.StringFormat("SELECT * FROM [{0}] WHERE {1} IN (SELECT Max({1}) FROM [{0}] GROUP BY {2})", table, uniqueIDField, distinctFieldValue);
			}
			else
			{
			  strCmd = QlmCommon.StringFormat("SELECT Top {3} * FROM [{0}] WHERE {1} IN (SELECT Max({1}) FROM [{0}] GROUP BY {2})", table, uniqueIDField, distinctFieldValue, maxRecords);
			}
		  }
		}

		// The command text is logged as event 20 before it runs.
		QlmDbUtils.LogEvent(qlmContext, "GetDataSet", QlmDbUtils.loggingLevel, 20, QlmEventType.Verbose, "GetDataSet", string.Empty, strCmd);
		DbServices.SetText(cmd, strCmd);
		dataAdapter = DbServices.GetAdapter();
		DbServices.SetSelectCommand(dataAdapter, cmd);

		dataSet = DataServices.GetDataSet();
		try
		{
		  // After a successful fill, the first table's row count is logged as event 70; when there
		  // is no table, event 75 is logged instead.
		  DbServices.Fill(dataAdapter, dataSet);
		  if (dataSet.Tables.Count > 0)
		  {
			recordCount = dataSet.Tables[0].Rows.Count;
			msg = QlmCommon.StringFormat("Records returned: {0}. Command: {1}", recordCount, cmd.CommandText);
			QlmDbUtils.LogEvent(qlmContext, "GetDataSet", QlmDbUtils.loggingLevel, 70, QlmEventType.Information, "GetDataSet", string.Empty, msg);
		  }
		  else
		  {
			msg = QlmCommon.StringFormat("No tables were returned.");
			QlmDbUtils.LogEvent(qlmContext, "GetDataSet", QlmDbUtils.loggingLevel, 75, QlmEventType.Information, "GetDataSet", string.Empty, msg);
		  }
		}
		catch (Exception e)
		{
		  msg = QlmCommon.StringFormat("dataAdapter.Fill command = {0}. Error message = {1}", strCmd, QlmCommon.FlattenException(e));
		  QlmDbUtils.LogEvent(qlmContext, "GetDataSet", QlmDbUtils.loggingLevel, 25, QlmEventType.Error, "GetDataSet", string.Empty, msg);
		  // A fill error is logged here as event 25. The outer catch then logs it again as event
		  // 30 before it reaches the caller.
		  throw e;
		}

	  }
	  catch (Exception e)
	  {
		QlmDbUtils.LogEvent(qlmContext, "GetDataSet", QlmDbUtils.loggingLevel, 30, QlmEventType.Error, "GetDataSet", string.Empty, QlmCommon.FlattenException(e));
		throw e;
	  }
	  return dataSet;
	}

	/// <summary>
	/// Runs a stored procedure on qlmConn with one parameter per QlmField. It fills and returns a
	/// new DataSet, which may contain several tables. A null args list runs the procedure with no
	/// parameters. Errors are logged with the procedure name and rethrown.
	/// </summary>
	public static DataSet ExecuteStoredProcedure(QlmContext qlmContext, DbConnection qlmConn, string storedProcedureName, List<QlmField> args)
	{
	  DataSet retDataSet = null;
	  try
	  {
		DbCommand cmd = DbServices.GetCommand(qlmConn);
		DbUtils.SetStoredProcedureCommand(cmd, storedProcedureName);

		if (args != null)
		{
		  foreach (QlmField field in args)
		  {
			DbParameter param = DbServices.GetParameter(cmd);
			string paramName = field.Name;
			// Names get an "@" prefix when missing, so "Email" becomes "@Email". A null or empty
			// name is passed on unchanged.
			if (!string.IsNullOrEmpty(paramName))
			{
			  if (!paramName.StartsWith("@"))
				paramName = "@" + paramName;
			}
			DbServices.SetParameterName(param, paramName);
			string type = field.TypeCode;
			// The field's TypeCode string picks both the DbType and the QlmCommon converter
			// applied to the text value. Matching is case-sensitive, and any code not listed falls
			// through to a string parameter.
			switch (type)
			{
			  case "int":
				DbServices.SetDbType(param, System.Data.DbType.Int32);
				DbServices.SetParameterValue(param, QlmCommon.StringToInt(field.Value));
				break;
			  case "long":
			  case "double":
				DbServices.SetDbType(param, System.Data.DbType.Int64);
				DbServices.SetParameterValue(param, QlmCommon.StringToLong(field.Value));
				break;
			  case "bool":
			  case "boolean":
				DbServices.SetDbType(param, System.Data.DbType.Boolean);
				DbServices.SetParameterValue(param, QlmCommon.StringToBoolean(field.Value));
				break;
			  case "date":
			  case "datetime":
				DbServices.SetDbType(param, System.Data.DbType.DateTime);
				DbServices.SetParameterValue(param, QlmCommon.StringToDateTime(field.Value));
				break;
			  case "decimal":
				DbServices.SetDbType(param, System.Data.DbType.Decimal);
				DbServices.SetParameterValue(param, QlmCommon.StringToDecimal(field.Value));
				break;
			  default:
				DbServices.SetDbType(param, System.Data.DbType.String);
				// Only the string path maps a null value to DBNull; the typed paths hand the text
				// to their converter as-is.
				DbServices.SetParameterValue(param, (object)field.Value ?? System.DBNull.Value);
				break;
			}
			// Parameters are added in list order, so a caller relying on position must keep args
			// in the procedure's declared order.
			DbServices.AddParameter(DbServices.GetParameters(cmd), param);
		  }
		}

		DbDataAdapter dataAdapter = DbServices.GetAdapter();
		DbServices.SetSelectCommand(dataAdapter, cmd);
		retDataSet = DataServices.GetDataSet();
		try
		{
		  // Fill results are logged the same way as in GetDataSet (events 70 and 75), and a fill
		  // failure is logged as event 25 before being rethrown to the outer handler.
		  DbServices.Fill(dataAdapter, retDataSet);
		  if (retDataSet.Tables.Count > 0)
		  {
			int recordCount = retDataSet.Tables[0].Rows.Count;
			string countMessage = QlmCommon.StringFormat("Records returned: {0}. Command: {1}", recordCount, cmd.CommandText);
			QlmDbUtils.LogEvent(qlmContext, "ExecuteStoredProcedure", QlmDbUtils.loggingLevel, 70, QlmEventType.Information, "GetDataSet", string.Empty, countMessage);
		  }
		  else
		  {
			string emptyMessage = QlmCommon.StringFormat("No tables were returned.");
			QlmDbUtils.LogEvent(qlmContext, "ExecuteStoredProcedure", QlmDbUtils.loggingLevel, 75, QlmEventType.Information, "GetDataSet", string.Empty, emptyMessage);
		  }
		}
		catch (Exception e)
		{
		  string msg = QlmCommon.StringFormat("dataAdapter.Fill command = {0}. Error message = {1}", storedProcedureName, QlmCommon.FlattenException(e));
		  QlmDbUtils.LogEvent(qlmContext, "ExecuteStoredProcedure", QlmDbUtils.loggingLevel, 25, QlmEventType.Error, "GetDataSet", string.Empty, msg);
		  throw e;
		}
	  }
	  catch (Exception e)
	  {
		QlmDbUtils.LogEvent(qlmContext, "ExecuteStoredProcedure", QlmDbUtils.loggingLevel, 30, QlmEventType.Error, "GetDataSet", string.Empty, "Error: executing Stored Procedure " + storedProcedureName + ". " + QlmCommon.FlattenException(e));
		throw e;
	  }
	  return retDataSet;
	}

	public void GetLicenseInfo(string filter)
	{
	}

	/// <summary>
	/// Turns each non-null Hashtable entry into an "([table].[field] = 'value')" condition. Entries
	/// with a null value are skipped. Errors are logged as event 5 and the current whereClause is
	/// returned.
	/// </summary>
	public string BuildWhereClause(QlmContext qlmContext, Hashtable conditions, string tableName)
	{
	  string whereClause = string.Empty;
	  try
	  {
		System.Collections.ArrayList whereConditions = new ArrayList(10);
		string dbField = string.Empty;
		string dbValue = string.Empty;
		foreach (DictionaryEntry entry in conditions)
		{
		  dbField = entry.Key.ToString();
		  if (entry.Value == null)
			continue;

		  dbValue = entry.Value.ToString();
		  // ActivationKey and ComputerKey values, matched case-insensitively, have every single
		  // quote removed and surrounding spaces trimmed, so " 'AB'C " becomes "ABC".
		  if (string.Compare(dbField, "ActivationKey", true) == 0 ||
			  string.Compare(dbField, "ComputerKey", true) == 0)
		  {
			dbValue = dbValue.Replace("'", "");
			dbValue = dbValue.Trim();
		  }
		  else if (string.Compare(dbField, "email", true) == 0)
		  {
			try
			{
			  string errorMessage = string.Empty;
			  CustomersDs.CustomersRow userRow = null;
			  int userID = FindUserByEmail(qlmContext, dbValue, ref userRow, ref errorMessage);
			  dbValue = userID.ToString();
			  if (string.Compare(tableName, "Customers", true) == 0 ||
				  string.Compare(tableName, "CustomersInfo", true) == 0)
			  {
				dbField = "ID";
			  }
			  else
			  {
				dbField = "UserID";
			  }
			}
			catch (Exception ex)
			{
			  // If the lookup throws, the raw email text is kept and the condition is built on the
			  // original field name.
			  LogEvent(qlmContext, "BuildWhereClause", loggingLevel, 980, QlmEventType.Error, "BuildWhereClause", string.Empty, QlmCommon.FlattenException(ex));
			}
		  }

		  whereConditions.Add(string.Format("([{0}].[{1}] = '{2}')", tableName, dbField, dbValue));
		}
		for (int iCount = 0; iCount < whereConditions.Count; iCount++)
		{
		  whereClause += (string)whereConditions[iCount];
		  if (iCount < (whereConditions.Count - 1))
			whereClause += " AND ";
		}
		whereClause = QlmCommon.StringFormat("{0}.Activated = 1", tableName);
	  }
	  catch (Exception e)
	  {
		LogEvent(qlmContext, "BuildWhereClause", loggingLevel, 5, QlmEventType.Error, "BuildWhereClause", string.Empty, QlmCommon.FlattenException(e));
	  }
	  return whereClause;
	}

	/// <summary>
	/// Returns the ID of the first customer returned by the adapter's GetUserFromEmail query, and
	/// hands that row back through userRow. userRow is untouched when nothing is found.
	/// errorMessage is set only when an exception occurs.
	/// </summary>
	public static int FindUserByEmail(QlmContext qlmContext, string email, ref CustomersDs.CustomersRow userRow, ref string errorMessage)
	{
	  int id = CUSTOMER_NOT_FOUND;
	  try
	  {
		var invalidChars = new char[] { '\'' };
		email = email.Trim();
		email = email.Trim(invalidChars);
		CustomersTableAdapter customersTableAdapter = new CustomersTableAdapter();
		DbUtils.SetConnectionString(customersTableAdapter.Connection, qlmContext.ConnectionString);
		CustomersDs.CustomersDataTable customers_dt = customersTableAdapter.GetUserFromEmail(email);
		if (customers_dt != null && customers_dt.Rows.Count > 0)
		{
		  userRow = (CustomersDs.CustomersRow)customers_dt.Rows[0];
		  id = userRow.ID;
		}
	  }
	  catch (Exception e)
	  {
		errorMessage = QlmCommon.StringFormat("Error getting customer id for email '{0}'. {1}", email, QlmCommon.FlattenException(e));
		QlmDbUtils.LogEvent(qlmContext, "FindUserByEmail", QlmDbUtils.loggingLevel, 1055, QlmEventType.Error, "Conditions", string.Empty, errorMessage);
		id = CUSTOMER_NOT_FOUND;
	  }
	  return id;
	}

	/// <summary>
	/// Reads the first CustomerData row whose Email equals the given text and returns the column
	/// named by fieldName, converted to int. Returns CUSTOMER_NONE when no row matches or any step
	/// throws, including a null email, a missing column or a non-numeric value.
	/// </summary>
	public static int FindUserIDByEmail(QlmContext qlmContext, DbConnection qlmConn, string fieldName, string email, ref string errorMessage)
	{
	  int ret = CUSTOMER_NONE;
	  try
	  {
		DbCommand cmd = DbServices.GetCommand(qlmConn);
		// Single quotes in the email are doubled before it is placed in the literal; a null email
		// gives an empty literal through the null-conditional call.
		string strCmd = QlmCommon.StringFormat("Select * From CustomerData where Email = '{0}'", email?.Replace("'", "''"));
		DbServices.SetText(cmd, strCmd);
		DbDataReader reader = DbServices.ExecuteReader(cmd);
		if (reader.Read())
		{
		  ret = Convert.ToInt32(reader[fieldName]);
		}
		DbServices.Close(reader);

	  }
	  catch (Exception e)
	  {
		errorMessage = QlmCommon.StringFormat("Error getting customer id for email '{0}'. {1}", email, QlmCommon.FlattenException(e));
		LogEvent(qlmContext, "FindUserIDByEmail", loggingLevel, 440, QlmEventType.Error, "FindUserIDByEmail", string.Empty, errorMessage);
		ret = CUSTOMER_NONE;
	  }
	  return ret;
	}

	/// <summary>
	/// Copies customer details from userRow into the e-commerce provider record, but only into
	/// fields that are null or empty there, so values already on ep are kept. A field is copied
	/// only when its column in userRow is not null. Any exception, such as a null userRow reached
	/// while a field is still empty, is logged as event 120 and leaves the fields copied so far in
	/// place.
	/// </summary>
	public static void MergeUserData(QlmContext qlmContext, Brilanor.ECommerceProvider ep, CustomersDs.CustomersRow userRow)
	{
	  try
	  {
		// UserID is the only field whose outcome is logged: event 145 when it is merged, 150 when
		// the row has none, and 155 when ep already had one.
		if (string.IsNullOrEmpty(ep.UserID))
		{
		  if (!userRow.IsUserIDNull())
		  {
			ep.UserID = userRow.UserID;
			LogEvent(qlmContext, "MergeUserData", loggingLevel, 145, QlmEventType.Verbose, "MergeUserData", string.Empty, "Merged ep.UserID: " + userRow.UserID);
		  }
		  else
		  {
			LogEvent(qlmContext, "MergeUserData", loggingLevel, 150, QlmEventType.Verbose, "MergeUserData", string.Empty, "Empty userRow");
		  }
		}
		else
		{
		  LogEvent(qlmContext, "MergeUserData", loggingLevel, 155, QlmEventType.Verbose, "MergeUserData", string.Empty, "Incoming ep.UserID: " + ep.UserID);
		}

		if (string.IsNullOrEmpty(ep.ZipCode))
		{
		  if (!userRow.IsZipCodeNull())
		  {
			ep.ZipCode = userRow.ZipCode;
		  }
		}
		if (string.IsNullOrEmpty(ep.Country))
		{
		  if (!userRow.IsCountryNull())
		  {
			ep.Country = userRow.Country;
		  }
		}
		if (string.IsNullOrEmpty(ep.City))
		{
		  if (!userRow.IsCityNull())
		  {
			ep.City = userRow.City;
		  }
		}
		if (string.IsNullOrEmpty(ep.Company))
		{
		  if (!userRow.IsCompanyNull())
		  {
			ep.Company = userRow.Company;
		  }
		}
		if (string.IsNullOrEmpty(ep.FirstName))
		{
		  if (!userRow.IsFirstNameNull())
		  {
			ep.FirstName = userRow.FirstName;
		  }
		}
		if (string.IsNullOrEmpty(ep.LastName))
		{
		  if (!userRow.IsLastNameNull())
		  {
			ep.LastName = userRow.LastName;
		  }
		}
		if (string.IsNullOrEmpty(ep.State))
		{
		  if (!userRow.IsStateNull())
		  {
			ep.State = userRow.State;
		  }
		}
		if (string.IsNullOrEmpty(ep.Title))
		{
		  if (!userRow.IsTitleNull())
		  {
			ep.Title = userRow.Title;
		  }
		}
		if (string.IsNullOrEmpty(ep.EMail))
		{
		  if (!userRow.IsEmailNull())
		  {
			ep.EMail = userRow.Email;
		  }
		}
		if (string.IsNullOrEmpty(ep.Address1))
		{
		  if (!userRow.IsAddress1Null())
		  {
			ep.Address1 = userRow.Address1;
		  }
		}
		if (string.IsNullOrEmpty(ep.Address2))
		{
		  if (!userRow.IsAddress2Null())
		  {
			ep.Address2 = userRow.Address2;
		  }
		}
	  }
	  catch (Exception e)
	  {
		LogEvent(qlmContext, "MergeUserData", loggingLevel, 120, QlmEventType.Error, "MergeUserData", string.Empty, QlmCommon.FlattenException(e));
	  }
	}

	/// <summary>
	/// Writes one EventLog row, or silently does nothing. It returns early when there is no context
	/// or connection string, or when the level mask filters the type out. Every exception,
	/// including a failed insert, is swallowed, so logging can never break the caller.
	/// </summary>
	public static void LogEvent(QlmContext qlmContext, string source, int currentLoggingLevel, int eventID, QlmEventType type, string category, string user, string details)
	{
	  try
	  {
		if (qlmContext == null ||
			string.IsNullOrEmpty(qlmContext.ConnectionString))
		{
		  return;
		}

		// Check logging level
		int typeValue = (int)type;
		// The event passes only when all of its type's bits are set in the mask. With the default
		// 3, a type whose value is 1, 2 or 3 is written, while a value of 4 gives 3 & 4 = 0 and
		// the event is dropped.
		if ((currentLoggingLevel & typeValue) != typeValue)
		  return;

		// An empty user is replaced by the context's current user before the insert.
		if (string.IsNullOrEmpty(user))
		  user = qlmContext.GetCurrentUser();

		EventLogTableAdapter eventLogTableAdapter = new EventLogTableAdapter();
		if (!string.IsNullOrEmpty(qlmContext.ConnectionString))
		{
		  DbUtils.SetConnectionString(eventLogTableAdapter.Connection, qlmContext.ConnectionString);
		}

		// The timestamp is taken here in UTC, not from the caller.
		eventLogTableAdapter.Insert(source, eventID, (short)type, DateTime.UtcNow, category, user, details);
	  }
	  catch { }
	}

	/// <summary>
	/// Same as the main overload with excludeCustomerSite false, so every product row is loaded.
	/// </summary>
	public static bool LoadProductsFromDB(QlmContext qlmContext, QlmProductMgr productMgr, out string errorMessage)
	{
	  return QlmDbUtils.LoadProductsFromDB(qlmContext, productMgr, false, out errorMessage);
	}

	/// <summary>
	/// Rebuilds productMgr from every row of the Products table. It returns true when the query and
	/// the reload complete, even if some rows fail to convert; those are logged by
	/// DoLoadProductsFromDB and left out. errorMessage is reset to empty on entry, so any text the
	/// caller had in it is lost. It is filled with the exception text only when the query or the
	/// reload fails.
	/// </summary>
	public static bool LoadProductsFromDB(QlmContext qlmContext, QlmProductMgr productMgr, bool excludeCustomerSite, out string errorMessage)
	{
	  bool ret = false;
	  errorMessage = string.Empty;
	  try
	  {
		LogEvent(qlmContext, "LoadProductsFromDB", loggingLevel, 40, QlmEventType.Verbose, "LoadProductsFromDB", string.Empty, "Entering...");

		ProductsTableAdapter productsTableAdapter = new ProductsTableAdapter();
		if (qlmContext != null &&
			!string.IsNullOrEmpty(qlmContext.ConnectionString))
		{
		  DbUtils.SetConnectionString(productsTableAdapter.Connection, qlmContext.ConnectionString);
		}

		// Rows are fetched before the lock, so a failed query throws before DeleteAll and leaves
		// the current product list intact.
		ProductsDs.ProductsDataTable productsDataTable = productsTableAdapter.GetProducts();

		// Reload
		lock (productMgr.ProductsLock)
		{
		  // The clear and the refill happen inside one hold of ProductsLock, so code that takes
		  // the same lock sees either the old list or the complete new one.
		  productMgr.DeleteAll();

		  foreach (ProductsDs.ProductsRow productRow in productsDataTable)
		  {
			// Only rows whose EnableCustomerSite is explicitly false are skipped; rows where it is
			// null are still loaded.
			if (excludeCustomerSite)
			{
			  if (!productRow.IsEnableCustomerSiteNull() && !productRow.EnableCustomerSite)
				continue;
			}

			DoLoadProductsFromDB(qlmContext, productMgr, productRow);
		  }
		}
		ret = true;
	  }
	  catch (Exception e)
	  {
		errorMessage = QlmCommon.FlattenException(e);
		LogEvent(qlmContext, "LoadProductsFromDB", loggingLevel, 60, QlmEventType.Error, "LoadProductsFromDB", string.Empty, QlmCommon.FlattenException(e));
	  }
	  LogEvent(qlmContext, "LoadProductsFromDB", loggingLevel, 65, QlmEventType.Verbose, "LoadProductsFromDB", string.Empty, "Leaving");
	  return ret;
	}

	/// <summary>
	/// Loads only the rows returned by GetProductByID. Because DeleteAll runs first, productMgr
	/// afterwards holds just those versions, or nothing if the ID has no rows. Unlike the other
	/// overload, this one does not check the context for null before reading its connection string.
	/// </summary>
	public static bool LoadProductsFromDB(QlmContext qlmContext, QlmProductMgr productMgr, int productID, out string errorMessage)
	{
	  bool ret = false;
	  errorMessage = string.Empty;
	  try
	  {
		LogEvent(qlmContext, "LoadProductsFromDB", loggingLevel, 95, QlmEventType.Verbose, "LoadProductsFromDB", string.Empty, "Entering LoadProductsFromDB(int productID)...");

		ProductsTableAdapter productsTableAdapter = new ProductsTableAdapter();
		DbUtils.SetConnectionString(productsTableAdapter.Connection, qlmContext.ConnectionString);

		ProductsDs.ProductsDataTable productsDataTable = productsTableAdapter.GetProductByID(productID);

		// Reload
		lock (productMgr.ProductsLock)
		{
		  productMgr.DeleteAll();

		  foreach (ProductsDs.ProductsRow productRow in productsDataTable)
		  {
			DoLoadProductsFromDB(qlmContext, productMgr, productRow);
		  }
		}
		ret = true;

	  }
	  catch (Exception e)
	  {
		errorMessage = QlmCommon.FlattenException(e);
		LogEvent(qlmContext, "LoadProductsFromDB", loggingLevel, 105, QlmEventType.Error, "LoadProductsFromDB", string.Empty, QlmCommon.FlattenException(e));
	  }
	  LogEvent(qlmContext, "LoadProductsFromDB", loggingLevel, 110, QlmEventType.Verbose, "LoadProductsFromDB", string.Empty, "Leaving LoadProductsFromDB(int productID)...");
	  return ret;
	}

    /// <summary>
    /// Converts one Products row into a QlmProduct and adds it to productMgr. Null columns become
    /// DateTime.MinValue or an empty string. Any exception outside the inner try blocks skips the
    /// whole row and is logged as event 115, so no partly built product is added.
    /// </summary>
    static void DoLoadProductsFromDB(QlmContext qlmContext, QlmProductMgr productMgr, ProductsDs.ProductsRow productRow)
    {
        try
        {
            DateTime minLicenseDate = DateTime.MinValue;
            if (!productRow.IsMinLicenseDateNull())
                minLicenseDate = productRow.MinLicenseDate;

            DateTime minMaintenanceDate = DateTime.MinValue;
            if (!productRow.IsMinMaintenanceDateNull())
                minMaintenanceDate = productRow.MinMaintenanceDate;

            string productUrl = string.Empty;
            if ((!productRow.IsProductUrlNull()))
                productUrl = productRow.ProductUrl;

            // Reading SecurityToken has its own catch, so an error there still leaves the row
            // loadable with an empty token.
            string securityToken = string.Empty;
            try
            {
                if (!productRow.IsSecurityTokenNull())
                    securityToken = productRow.SecurityToken;
            }
            catch { }

            QlmDbUtils.LogEvent(qlmContext, "LoadProductsFromDB", QlmDbUtils.loggingLevel, 100, QlmEventType.Verbose, "LoadProductsFromDB", string.Empty, QlmCommon.StringFormat("Loading product: ID={0}; MajorVersion={1}; MinorVersion={2}", productRow.ID, productRow.MajorVersion, productRow.MinorVersion));

            string secretKey = string.Empty;
            string productKey = string.Empty;
            if ((!productRow.IsSecretKeyNull()))
                secretKey = productRow.SecretKey;

            if ((!productRow.IsProductKeyNull()))
                productKey = productRow.ProductKey;

            QlmProduct product = new QlmProduct(productRow.ID,
                                                productRow.Name,
                                                Convert.ToInt32(productRow.MajorVersion),
                                                Convert.ToInt32(productRow.MinorVersion),
                                                secretKey,
                                                productKey,
                                                productUrl,
                                                minLicenseDate,
                                                minMaintenanceDate,
                                                securityToken);

            if ((!productRow.IsUpgradeUrlNull()))
                product.UpgradeUrl = productRow.UpgradeUrl;

            // SecretKeys and PrivateKey are stored encrypted and decrypted with
            // QlmApp.Instance.EncryptionKey. A decryption failure is logged as event 120 or 125,
            // the property is left unset, and the product is still added.
            if ((!productRow.IsSecretKeysNull()))
            {
                try
                {
                    product.SecretKeys = LicenseDecryptor.Decrypt(productRow.SecretKeys, QlmApp.Instance.EncryptionKey);
                }
                catch (Exception ex)
                {
                    QlmDbUtils.LogEvent(qlmContext, "LoadProductsFromDB", QlmDbUtils.loggingLevel, 120, QlmEventType.Error, "LoadProductsFromDB", string.Empty, QlmCommon.StringFormat("Failed to decrypt the secret keys of product '{0}'. {1}", product.Name, QlmCommon.FlattenException(ex)));
                }
            }

            if ((!productRow.IsPublicKeyNull()))
                product.PublicKey = productRow.PublicKey;

            if ((!productRow.IsPrivateKeyNull()))
            {
                try
                {
                    product.PrivateKey = LicenseDecryptor.Decrypt(productRow.PrivateKey, QlmApp.Instance.EncryptionKey);
                }
                catch (Exception ex)
                {
                    QlmDbUtils.LogEvent(qlmContext, "LoadProductsFromDB", QlmDbUtils.loggingLevel, 125, QlmEventType.Error, "LoadProductsFromDB", string.Empty, QlmCommon.StringFormat("Failed to decrypt the private key of product '{0}'. {1}", product.Name, QlmCommon.FlattenException(ex)));
                }
            }

            if ((!productRow.IsDownloadFolderNull())) { product.DownloadFolder = productRow.DownloadFolder; }
            if ((!productRow.IsFileNameNull())) { product.FileName = productRow.FileName; }
            if ((!productRow.IsUploadFileLinkNull())) { product.UploadFileLink = productRow.UploadFileLink; }
            if ((!productRow.IsFileHashingToolNull())) { product.FileHashingTool = productRow.FileHashingTool; }
            if ((!productRow.IsHashingValueNull())) { product.HashingValue = productRow.HashingValue; }

            // The enabled-features text is loaded into the product's feature manager, then applied
            // again through UpdateFeatures with the same text.
            if ((!productRow.IsEnabledFeaturesNull()))
            {
                product.ProductFeaturesMgr.LoadFeatures(productRow.EnabledFeatures);
                QlmProductFeaturesMgr.UpdateFeatures(product.ProductFeaturesMgr, productRow.EnabledFeatures);
            }

            if ((!productRow.IsProductPropertiesNull())) { product.ProductProperties = productRow.ProductProperties; }

            if ((!productRow.IsEnableCustomerSiteNull())) { product.EnableCustomerSite = productRow.EnableCustomerSite; }

            // Allowed and blocked key lists are parsed from trimmed text. A null column leaves the
            // product's corresponding list unassigned.
            QlmKeysManager keysManager = new QlmKeysManager();
            if ((!productRow.IsAllowedKeysNull()))
            {
                keysManager.AllowedKeys = keysManager.ParseKeys(productRow.AllowedKeys.Trim());
                product.AllowedKeys = keysManager.AllowedKeys;
            }
            if ((!productRow.IsBlockedKeysNull()))
            {
                keysManager.BlockedKeys = keysManager.ParseKeys(productRow.BlockedKeys.Trim());
                product.BlockedKeys = keysManager.BlockedKeys;
            }

            productMgr.AddProduct(product);
        }
        catch (Exception e)
        {
            QlmDbUtils.LogEvent(qlmContext, "LoadProductsFromDB", QlmDbUtils.loggingLevel, 115, QlmEventType.Error, "LoadProductsFromDB", string.Empty, QlmCommon.FlattenException(e));
        }
    }
    /// <summary>
    /// Builds a fresh QlmProductMgr from the database on every call, instead of using the shared
    /// QlmApp.productMgr, then searches it by license data. Each call therefore re-reads the whole
    /// Products table. It returns null when loading fails or no product matches.
    /// </summary>
    public static QlmProduct FindProduct(QlmContext qlmContext, string activationKey, string computerID, QlmLicenseLib.QlmLicense license)
    {
        // Load all products from DB
        QlmProduct product = null;
        QlmProductMgr productMgr;
        productMgr = new QlmProductMgr();

        string errorMessage = string.Empty;
        if (QlmDbUtils.LoadProductsFromDB(qlmContext, productMgr, out errorMessage))
        {
            product = QlmDbUtils.FindProduct(qlmContext, productMgr, activationKey, computerID, license);
        }
        else
        {
            QlmDbUtils.LogEvent(qlmContext, "FindProduct", QlmDbUtils.loggingLevel, 55, QlmEventType.Error, "FindProduct", string.Empty, QlmCommon.StringFormat("Failed to load the products: {0}", errorMessage));
        }
        return product;
    }

    /// <summary>
    /// Searches an already loaded manager. The manager's FindProduct takes the license first, then
    /// the key, then the computer ID, which is a different order from this method's parameters. A
    /// null manager is logged as event 56 and yields null.
    /// </summary>
    public static QlmProduct FindProduct(QlmContext qlmContext, QlmProductMgr productMgr, string licenseKey, string computerID, QlmLicenseLib.QlmLicense license)
    {
        QlmProduct product = null;
        if (productMgr != null)
        {
            product = productMgr.FindProduct(license, licenseKey, computerID);
            if (product != null)
            {
                QlmDbUtils.LogEvent(qlmContext, "FindProduct", QlmDbUtils.loggingLevel, 50, QlmEventType.Verbose, "FindProduct", string.Empty, QlmCommon.StringFormat("Found the product: ID={0}; Name='{1}'", product.ID, product.Name));
            }
            else
            {
                QlmDbUtils.LogEvent(qlmContext, "FindProduct", QlmDbUtils.loggingLevel, 55, QlmEventType.Error, "FindProduct", string.Empty, QlmCommon.StringFormat("Could not retrieve product from the license: licenseKey='{0}'; computerID='{1}'", licenseKey, computerID));
            }
        }
        else
        {
            QlmDbUtils.LogEvent(qlmContext, "FindProduct", QlmDbUtils.loggingLevel, 56, QlmEventType.Error, "FindProduct", string.Empty, "productMgr is null");
        }
        return product;
    }

	/// <summary>
	/// Loads every product into a new manager and returns the exact ID, major and minor version
	/// match. A miss is logged only as a warning (event 85), while a failed load is logged as an
	/// error (event 90).
	/// </summary>
	public static QlmProduct FindProduct(QlmContext qlmContext, int productID, int majorVersion, int minorVersion)
	{
	  QlmProduct product = null;

	  // Load all products from DB
	  QlmProductMgr productMgr = new QlmProductMgr();
	  const string source = "FindProduct";
	  string errorMessage = string.Empty;
	  if (QlmDbUtils.LoadProductsFromDB(qlmContext, productMgr, out errorMessage))
	  {
		product = productMgr.FindProduct(productID, majorVersion, minorVersion);
		if (product != null)
		{
		  QlmDbUtils.LogEvent(qlmContext, source, QlmDbUtils.loggingLevel, 80, QlmEventType.Verbose, source, string.Empty, QlmCommon.StringFormat("Found the product: ID={0}; Name='{1}'", product.ID, product.Name));
		}
		else
		{
		  QlmDbUtils.LogEvent(qlmContext, source, QlmDbUtils.loggingLevel, 85, QlmEventType.Warning, source, string.Empty, QlmCommon.StringFormat("Could not retrieve product from ProductID: {0} {1} {2}", productID, majorVersion, minorVersion));
		}
	  }
	  else
	  {
		QlmDbUtils.LogEvent(qlmContext, source, QlmDbUtils.loggingLevel, 90, QlmEventType.Error, source, string.Empty, QlmCommon.StringFormat("Failed to load the products: {0}", errorMessage));
	  }

	  return product;
	}

	/// <summary>
	/// Sets the engine name and its date-literal quote on the given settings object; the other
	/// format fields keep their values.
	/// </summary>
	public static void InitializeSqlSettings(string dbEngine, SqlSettings sqlSettings)
	{
	  sqlSettings.dbEngine = dbEngine;
	  // Engine names are compared case-insensitively. Only "MySQL" gets a single-quote date
	  // delimiter; "Access" and every other engine, including the default "SqlServer", get "#".
	  // The wildcard is "%" in all three branches.
	  if (string.Compare(dbEngine, "MySQL", true) == 0)
	  {
		sqlSettings.sqlDateQuote = "'";
		sqlSettings.sqlWildCard = "%";
	  }
	  else if (string.Compare(dbEngine, "Access", true) == 0)
	  {
		sqlSettings.sqlDateQuote = "#";
		sqlSettings.sqlWildCard = "%";
	  }
	  else
	  {
		sqlSettings.sqlDateQuote = "#";
		sqlSettings.sqlWildCard = "%";
	  }
	}
    /// <summary>
    /// True only when the DataSet exists and its first table exists with at least one row; rows in
    /// later tables are not considered.
    /// </summary>
    private static bool VerifyDataSet(DataSet ds)
    {
        bool ret = false;
        DataTable dt;
        if (ds != null)
        {
            if (ds.Tables.Count > 0)
            {
                dt = ds.Tables[0];
                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                        ret = true;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Reports constraint, non-null and maximum-length violations in dataSet as text in result, and
    /// returns false when any is found. The checks work through reflection: a DbDataTables type
    /// loaded from a file walks the constraints, and non-public methods on Constraint and
    /// DataColumn test each one. The finally block assigns result even when an exception ends the
    /// check early.
    /// </summary>
    public static bool ValidateDataSet(DataSet dataSet, out string result)
    {
        int i;
        string[] folders;
        string[] files;

        object constraintEnumerator;
        BindingFlags publicBindingFlags;
        BindingFlags privateBindingFlags;
        MethodInfo getNext;
        Type enumeratorType;
        bool ret = true;
        result = string.Empty;
        StringBuilder sb = new StringBuilder();
        try
        {
            string assemblyFile = string.Empty;
            string searchFolder = @"C:\Windows\Microsoft.NET";
            if (Directory.Exists(searchFolder))
            {
                // The search looks for directories named DbDataTables.cs anywhere under the
                // folder, then for a file of that name directly inside one of them, and stops at
                // the first one found.
                folders = Directory.GetDirectories(searchFolder, "DbDataTables.cs", SearchOption.AllDirectories);
                for (i = 0; i < folders.Length; i++)
                {
                    files = Directory.GetFiles(folders[i], "DbDataTables.cs", SearchOption.TopDirectoryOnly);
                    if (files != null)
                    {
                        if (files.Length != 0)
                        {
                            assemblyFile = files[0];
                            break;
                        }
                    }
                }
            }
            // With no match, the path falls back to DbDataTables.cs in the Windows folder; if that
            // file is also absent, the method reports it and returns false.
            if (string.IsNullOrEmpty(assemblyFile))
            {
                assemblyFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "DbDataTables.cs");
            }
            if (File.Exists(assemblyFile))
            {
                // The loaded type must expose a constructor taking a DataSet plus public GetNext
                // and GetConstraint methods. GetNext returning false ends the constraint walk.
                enumeratorType = Assembly.LoadFrom(assemblyFile).GetType("DbDataTables");
                constraintEnumerator = enumeratorType.GetConstructor(new Type[] { typeof(DataSet) }).Invoke(new object[] { dataSet });
                publicBindingFlags = BindingFlags.Instance | BindingFlags.Public;
                getNext = enumeratorType.GetMethod("GetNext", publicBindingFlags);
                while ((bool)getNext.Invoke(constraintEnumerator, null))
                {
                    Constraint constraint = (Constraint)enumeratorType.GetMethod("GetConstraint", publicBindingFlags).Invoke(constraintEnumerator, null);
                    Type constraintType = constraint.GetType();
                    privateBindingFlags = BindingFlags.Instance | BindingFlags.NonPublic;
                    // Each constraint is tested through its non-public IsConstraintViolated
                    // method, and every violation adds one line naming the constraint and its
                    // table.
                    if ((bool)constraintType.GetMethod("IsConstraintViolated", privateBindingFlags).Invoke(constraint, null))
                    {
                        sb.Append("Constraint violated: " + constraint.ConstraintName + ", table: " + constraint.Table?.ToString());
                        sb.AppendLine();
                        ret = false;
                    }
                }

                // Columns are checked in two ways. Those that disallow DBNull are tested for null
                // values. Those with a MaxLength of 0 or more are tested for length. Columns with
                // MaxLength -1 have no length limit and are skipped.
                foreach (DataTable table in dataSet.Tables)
                {
                    foreach (DataColumn column in table.Columns)
                    {
                        Type columnType = column.GetType();
                        privateBindingFlags = BindingFlags.Instance | BindingFlags.NonPublic;
                        if (!column.AllowDBNull)
                        {
                            if ((bool)columnType.GetMethod("IsNotAllowDBNullViolated", privateBindingFlags).Invoke(column, null))
                            {
                                sb.Append("Null value in column: " + column.ColumnName + ", table: " + Convert.ToString(column.Table));
                                sb.AppendLine();
                                ret = false;
                            }
                        }
                        if (column.MaxLength >= 0)
                        {
                            if ((bool)columnType.GetMethod("IsMaxLengthViolated", privateBindingFlags).Invoke(column, null))
                            {
                                sb.Append("Maximum length exceeded in column: " + column.ColumnName + ", table: " + Convert.ToString(column.Table));
                                sb.AppendLine();
                                ret = false;
                            }
                        }
                    }
                }
            }
            else
            {
                sb.AppendFormat("Error FindDbDataTables. Unable to locate the missing file {0}.", assemblyFile);
                sb.AppendLine();
                ret = false;
            }
        }
        catch (Exception e)
        {
            sb.AppendFormat("Error validating the DataSet. {0}", QlmCommon.FlattenException(e));
            sb.AppendLine();
            ret = false;
        }
        finally
        {
            // result gets the accumulated text here on every path, including after the catch
            // above.
            result = sb.ToString();
        }
        return ret;
    }

    /// <summary>
    /// Uses the default column names ProductID, MajorVersion and MinorVersion and discards any
    /// error text.
    /// </summary>
    public static string GetEnabledFeatures(QlmContext qlmContext, DataRow dr)
	{
	  string errorMessage = string.Empty;
	  return QlmDbUtils.GetEnabledFeatures(qlmContext, dr, "ProductID", "MajorVersion", "MinorVersion", ref errorMessage);
	}

	public static string GetEnabledFeatures(QlmContext qlmContext, DataRow dr, ref string errorMessage)
	{
	  return QlmDbUtils.GetEnabledFeatures(qlmContext, dr, "ProductID", "MajorVersion", "MinorVersion", ref errorMessage);
	}

	/// <summary>
	/// Returns a product's enabled-features string for one row, built from the row's product ID,
	/// version columns and EnabledFeatures text. It returns empty when the row lacks these values
	/// or the product is unknown. Problems are appended to errorMessage instead of replacing it, so
	/// callers can collect messages across rows.
	/// </summary>
	public static string GetEnabledFeatures(QlmContext qlmContext, DataRow dr, string productID_Field, string majorVersion_Field, string minorVersion_Field, ref string errorMessage)
	{
	  int iProductID = -1, iMajor = -1, iMinor = -1;
	  string strValues;
	  QlmProduct product;
	  string enabledFeatures = string.Empty;

	  try
	  {
		// Missing or unreadable values come back as -1 and an empty string, which the checks below
		// use to choose between skipping and reporting.
		GetWebPurchasingProductInfo(dr, productID_Field, majorVersion_Field, minorVersion_Field, out iProductID, out iMajor, out iMinor, out strValues);
		if (!string.IsNullOrEmpty(strValues))
		{
		  if (iProductID != -1 && iMajor != -1 && iMinor != -1)
		  {
			// The shared manager is loaded lazily with a double check, so concurrent first callers
			// load it only once. The load's out parameter first resets errorMessage to empty,
			// which discards earlier text in that case.
			if (QlmApp.productMgr.VersionCollection.Count == 0)
			{
			  lock (QlmApp.productMgr.ProductsLock)
			  {
				if (QlmApp.productMgr.VersionCollection.Count == 0)
				{
				  QlmDbUtils.LoadProductsFromDB(qlmContext, QlmApp.productMgr, out errorMessage);
				}
			  }
			}

			product = QlmApp.productMgr.FindProduct(iProductID, iMajor, iMinor);
			if (product != null)
			{
			  // The row's feature text is passed with ";" as the separator, and an empty result
			  // for non-empty input is reported as an error.
			  enabledFeatures = product.GetEnabledFeatures(strValues, ";");
			  if (!string.IsNullOrEmpty(strValues))
			  {
				if (string.IsNullOrEmpty(enabledFeatures))
				{
				  errorMessage += QlmCommon.StringFormat("Error: product.EnabledFeatures could not be filled from '{0}'. ", strValues);
				}
			  }
			}
			else
			{
			  errorMessage += QlmCommon.StringFormat("Error: Could not load the product {0} {1} {2} ({3}). ", iProductID, iMajor, iMinor, strValues);
			}
		  }
		  else
		  {
			errorMessage += QlmCommon.StringFormat("Error: invalid product version or ID {0} {1} {2} ({3}). ", iProductID, iMajor, iMinor, strValues);
		  }
		}
	  }
	  catch (Exception e)
	  {
		errorMessage += QlmCommon.FlattenException(e);
		// Unexpected exceptions are also sent to the system event log with code 5.
		CalneLio.srLog.LogSystemException(IsUtils.IsApp.m_evtLog, e, 5, "QlmDbUtils.cs \"GetEnabledFeatures\"");
	  }
	  return enabledFeatures;
	}


	/// <summary>
	/// Uses the default column names ProductID, MajorVersion and MinorVersion.
	/// </summary>
	public static void PopulateEnabledFeatures(QlmContext qlmContext, DataTable table, string enabledFeaturesColumn, ref string errorMessage)
	{
	  QlmDbUtils.PopulateEnabledFeatures(qlmContext, table, enabledFeaturesColumn, "ProductID", "MajorVersion", "MinorVersion", ref errorMessage);
	}

	/// <summary>
	/// Fills enabledFeaturesColumn on every row of table with that row's feature string, or with an
	/// empty string when the product or its data is missing. Products are looked up once in a
	/// dictionary rather than with a search per row.
	/// </summary>
	public static void PopulateEnabledFeatures(QlmContext qlmContext, DataTable table, string enabledFeaturesColumn, string productID_Field, string majorVersion_Field, string minorVersion_Field, ref string errorMessage)
	{
	  int iProductID, iMajor, iMinor;
	  string strValues;
	  string enabledFeatures;
	  QlmProduct product;
	  Dictionary<(int, int, int), QlmProduct> productDict;

	  // A null or empty table returns at once, without loading products or touching errorMessage.
	  if (table == null || table.Rows.Count == 0)
		return;

	  try
	  {
		// Load data
		if (QlmApp.productMgr.VersionCollection.Count == 0)
		{
		  // Same lazy, double-checked load of the shared manager as in GetEnabledFeatures,
		  // including the reset of errorMessage when the load runs.
		  lock (QlmApp.productMgr.ProductsLock)
		  {
			if (QlmApp.productMgr.VersionCollection.Count == 0)
			{
			  QlmDbUtils.LoadProductsFromDB(qlmContext, QlmApp.productMgr, out errorMessage);
			}
		  }
		}

		// Build a dictionary of the products keyed by ID and version
		productDict = [];
		// The dictionary is built while holding ProductsLock, so a concurrent reload cannot change
		// the collection during enumeration. Rows are then processed without the lock.
		lock (QlmApp.productMgr.ProductsLock)
		{
		  foreach (QlmProduct p in QlmApp.productMgr.VersionCollection.Values)
		  {
			var key = (p.ID, p.MajorVersion, p.MinorVersion);
			// When several products share an ID and version, the first one enumerated is kept.
			if (!productDict.ContainsKey(key))
			{
			  productDict[key] = p;
			}
		  }
		}

		foreach (DataRow dr in table.Rows)
		{
		  enabledFeatures = string.Empty;
		  try
		  {
			GetWebPurchasingProductInfo(dr, productID_Field, majorVersion_Field, minorVersion_Field, out iProductID, out iMajor, out iMinor, out strValues);
			// A row needs non-empty feature text and all three numbers; otherwise it falls through
			// with an empty string.
			if (!string.IsNullOrEmpty(strValues) && iProductID != -1)
			{
			  if (iMajor != -1 && iMinor != -1)
			  {
				// Look up the data from the dictionary, keyed by product ID, Major and Minor versions
				if (productDict.TryGetValue((iProductID, iMajor, iMinor), out product))
				{
				  enabledFeatures = product.GetEnabledFeatures(strValues, ";");
				}
			  }
			}
		  }
		  catch (Exception e)
		  {
			errorMessage += QlmCommon.FlattenException(e);
		  }
		  // The write sits outside the per-row try. If the column is missing or read-only, the
		  // outer catch records the error and the remaining rows are left unchanged.
		  table.Rows[table.Rows.IndexOf(dr)][enabledFeaturesColumn] = enabledFeatures;
		}

	  }
	  catch (Exception e)
	  {
		errorMessage += QlmCommon.FlattenException(e);
		CalneLio.srLog.LogSystemException(IsUtils.IsApp.m_evtLog, e, 10, "QlmDbUtils.cs \"PopulateEnabledFeatures\"");
	  }
	}

    /// <summary>
    /// Reads the product ID, both version numbers and the EnabledFeatures text from a row,
    /// defaulting to -1 and an empty string. The feature column name is fixed, unlike the three ID
    /// columns. Any exception is swallowed, so values read before the failure are kept and later
    /// ones stay at their defaults.
    /// </summary>
    static void GetWebPurchasingProductInfo(DataRow dr,
                                            string productID_Field, string majorVersion_Field, string minorVersion_Field,
                                            out int productID, out int majorVersion, out int minorVersion,
                                            out string enabledFeatures)
    {
        productID = -1;
        majorVersion = -1;
        minorVersion = -1;
        enabledFeatures = string.Empty;
        try
        {
            if (!dr.IsNull(productID_Field))
            {
                // The ID uses a direct cast, so it must already hold an int. A long or string
                // value throws and leaves all four outputs at their defaults. The version columns
                // go through Convert instead.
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
            if (!dr.IsNull("EnabledFeatures"))
            {
                enabledFeatures = dr["EnabledFeatures"].ToString();
            }
        }
        catch
        {
        }
    }

	/// <summary>
	/// Decides whether a license may be released again within the rolling window. Remaining
	/// releases are the limit minus the history entries counted since now minus
	/// maxReleasePeriodInDays. The result is true only while at least one release remains. message
	/// receives the computer ID, counted entries, window length and limit for the caller.
	/// </summary>
	public static bool CanReleaseLicense(QlmContext qlmContext, string activationKey, string computerID, int maxReleaseCount, int maxReleasePeriodInDays, bool maxReleasePerClient, out int remainingDeactivations, out string message)
	{
	  message = string.Empty;
	  remainingDeactivations = -1;

	  // A limit of -1 means unlimited: the result is true, remainingDeactivations stays -1 and no
	  // history is read.
	  if (maxReleaseCount == -1)
	  {
		return true;
	  }

	  TimeSpan ts = new TimeSpan(maxReleasePeriodInDays, 0, 0, 0);
	  DateTime dtNow = DateTime.UtcNow;
	  DateTime startDate = dtNow.Subtract(ts);

	  LicenseKeysHistoryTableAdapter historyAdapter = new LicenseKeysHistoryTableAdapter();
	  DbUtils.SetConnectionString(historyAdapter.Connection, qlmContext.ConnectionString);
	  int? activationCount = 0;
	  LicenseKeysHistoryDs.LicenseKeysHistoryDataTable dt;

	  // Per-client mode counts only this computer's history entries. Otherwise every history row
	  // for the key is walked.
	  if (maxReleasePerClient)
	  {
		activationCount = historyAdapter.GetComputerHistoryCount(activationKey, startDate, computerID);
	  }
	  else
	  {
		dt = historyAdapter.GetAllHistory(activationKey, startDate);
		if (dt != null)
		{
		  string prevComputerID = string.Empty;
		  string prevComputerName = string.Empty;
		  foreach (LicenseKeysHistoryDs.LicenseKeysHistoryRow row in dt)
		  {
			// Only back-to-back rows with the same computer ID and name, compared
			// case-insensitively, count once. Rows A, A, B, A give 3, because the last A is not
			// adjacent to the first two.
			if (string.Compare(prevComputerID, row.ComputerID, true) == 0 && string.Compare(prevComputerName, row.ComputerName, true) == 0)
			{
			  continue;
			}

			activationCount++;

			prevComputerID = row.ComputerID;
			prevComputerName = row.ComputerName;
		  }
		}
	  }

	  // A null count from the per-client query counts as 0. The result is clamped at 0: a limit of
	  // 5 with 3 entries gives 2 (true), and with 6 entries gives 0 (false).
	  remainingDeactivations = maxReleaseCount - activationCount.GetValueOrDefault();
	  if (remainingDeactivations < 0)
		remainingDeactivations = 0;
	  message = QlmCommon.StringFormat("ComputerID: {0}; DB Count: {1}; Duration Seconds: {2}; Max Release Count {3}", computerID, activationCount, ts.TotalSeconds, maxReleaseCount);

	  return remainingDeactivations > 0;
	}

	/// <summary>
	/// Reads the license row's own limits, using -2 when a column is null to mean "not set", plus
	/// its license count, and defers to the numeric overload to combine them with the server
	/// settings.
	/// </summary>
	public static void GetMaxActivationsData(QlmServerPropertyMgr spMgr, CalneLio.LicenseInfoDs.qryLicenseInfoRow drow, out int maxReleaseCount, out int maxReleasePeriodInDays)
	{
	  int licenseMaxReleaseCount = -2;
	  if ((!drow.IsMaxReleaseCountNull()))
	  {
		licenseMaxReleaseCount = drow.MaxReleaseCount;
	  }

	  int licenseMaxReleasePeriodInDays = -2;
	  if ((!drow.IsMaxReleasePeriodInDaysNull()))
	  {
		licenseMaxReleasePeriodInDays = drow.MaxReleasePeriodInDays;
	  }

	  int numLicenses = drow.NoOfLicenses;

	  QlmDbUtils.GetMaxActivationsData(spMgr, licenseMaxReleaseCount, licenseMaxReleasePeriodInDays, numLicenses, out maxReleaseCount, out maxReleasePeriodInDays);
	}

	/// <summary>
	/// Resolves the effective release limit and period from license values and the
	/// DeactivationSettings properties. -2 means the license has no value of its own and -1 means
	/// unlimited. Both outputs start at -1 and stay there if reading a setting throws, because the
	/// exception is swallowed.
	/// </summary>
	public static void GetMaxActivationsData(QlmServerPropertyMgr spMgr, int licenseMaxReleaseCount, int licenseMaxReleasePeriodInDays, int numLicenses, out int maxReleaseCount, out int maxReleasePeriodInDays)
	{
	  maxReleaseCount = -1;
	  maxReleasePeriodInDays = -1;
	  try
	  {
		// With no per-license limit, the server MaxReleaseCount applies. Unless OverridePerLicense
		// is on, it is multiplied by the license count: a setting of 3 with 5 licenses gives 15.
		if (licenseMaxReleaseCount == -2)
		{
		  maxReleaseCount = QlmSettingsMgr.GetInt(spMgr, string.Empty, "DeactivationSettings", "MaxReleaseCount", -1);

		  if (!QlmSettingsMgr.GetBool(spMgr, string.Empty, "DeactivationSettings", "OverridePerLicense", false))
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
			// Unlimited
			maxReleaseCount = -1;
		  }
		  else
		  {
			bool overridePerLicense = QlmSettingsMgr.GetBool(spMgr, string.Empty, "DeactivationSettings", "OverridePerLicense", false);
			if (overridePerLicense)
			{
			  // A per-license limit is used as-is when OverridePerLicense is on, and is otherwise
			  // scaled by the license count, e.g. 2 × 4 licenses = 8.
			  maxReleaseCount = licenseMaxReleaseCount;
			}
			else
			{
			  maxReleaseCount = numLicenses * licenseMaxReleaseCount;
			}
		  }
		  // The license's own period is taken only on this branch, i.e. when the license also has
		  // its own limit. A license with no limit but a period of 30 still ends with a period of
		  // -1, unless that period is -2.
		  maxReleasePeriodInDays = licenseMaxReleasePeriodInDays;
		}

		if (licenseMaxReleasePeriodInDays == -2)
		{
		  maxReleasePeriodInDays = QlmSettingsMgr.GetInt(spMgr, string.Empty, "DeactivationSettings", "MaxReleasePeriodInDays", -1);
		}
	  }
	  catch { }
	}

	/// <summary>
	/// Applies RemoveTimezoneForDataTable to every table; a null DataSet or one with no tables is
	/// left alone.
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

	/// <summary>
	/// Sets every DateTime column to DataSetDateTime.Unspecified, so values are no longer tagged as
	/// local or UTC when serialized. The exception that DataTable raises for a mode change it does
	/// not allow on a table with rows is swallowed, leaving the remaining columns unchanged.
	/// </summary>
	public static void RemoveTimezoneForDataTable(DataTable dt)
	{
	  try
	  {
		if (dt != null && dt.Columns != null && dt.Columns.Count > 0)
		{
		  foreach (DataColumn column in dt.Columns)
		  {
			if (column.DataType.Equals(typeof(DateTime)))
			{
			  column.DateTimeMode = System.Data.DataSetDateTime.Unspecified;
			}
		  }
		}
	  }
	  catch { }
	}

	/// <summary>
	/// Runs RemoveInvalidCharacters on each table and returns true if any of them changed a value.
	/// An empty pattern returns false without scanning.
	/// </summary>
	public static bool RemoveInvalidCharacters(DataSet ds, string patternToRemove, ref string errorMessage)
	{
	  bool isDataSetCleansedOfInvalidXmlCharacters = false;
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
			  // The compound OR keeps scanning every table after the first change is found,
			  // instead of stopping early.
			  isDataSetCleansedOfInvalidXmlCharacters |= RemoveInvalidCharacters(dt, patternToRemove, ref errorMessage);
			}
		  }
		}
	  }
	  catch { }
	  return isDataSetCleansedOfInvalidXmlCharacters;
	}

	/// <summary>
	/// Rewrites each non-null string cell with the text QlmCommon.RemoveInvalidCharacters returns
	/// for the pattern, and returns true if any cell had a match. Each changed value is appended to
	/// errorMessage as it was before cleaning. Any exception stops the scan and is swallowed.
	/// </summary>
	public static bool RemoveInvalidCharacters(DataTable dt, string patternToRemove, ref string errorMessage)
	{
	  bool isTableCleansedOfInvalidXmlCharacters = false;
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
			  foreach (DataColumn column in dt.Columns)
			  {
				if (!column.DataType.Equals(typeof(string)))
				  continue;

				// Non-string columns are skipped by type, and DBNull cells are skipped because the
				// "as string" cast gives null.
				string value = dr[column] as string;
				if (value == null)
				  continue;

				bool isInvalidCharacterFound = false;
				// Every string cell is written back, changed or not.
				dr[column] = QlmCommon.RemoveInvalidCharacters(value, patternToRemove, ref isInvalidCharacterFound);
				if (isInvalidCharacterFound)
				{
				  errorMessage += QlmCommon.StringFormat("Removed invalid character(s) '{0}'", value);
				}
				isTableCleansedOfInvalidXmlCharacters |= isInvalidCharacterFound;
			  }
			}
		  }
		}
	  }
	  catch { }
	  return isTableCleansedOfInvalidXmlCharacters;
	}

	/// <summary>
	/// Reads the license row for the activation key and computes its limits from that row and the
	/// server settings, then counts remaining releases. It returns -1 when no license row exists.
	/// </summary>
	public static int GetRemainingDeactivations(QlmContext qlmContext, QlmServerPropertyMgr spMgr, string activationKey, string computerID)
	{
	  int maxReleaseCount;
	  int maxReleasePeriodInDays;

	  qryLicenseInfoTableAdapter licenseInfoTableAdapter = new qryLicenseInfoTableAdapter();
	  DbUtils.SetConnectionString(licenseInfoTableAdapter.Connection, qlmContext.ConnectionString);
	  LicenseInfoDs.qryLicenseInfoDataTable licenseInfoRowTable = licenseInfoTableAdapter.GetLicenseInfo(activationKey);
	  if ((licenseInfoRowTable != null) && (licenseInfoRowTable.Rows.Count > 0))
	  {
		LicenseInfoDs.qryLicenseInfoRow licenseInfoRow = (LicenseInfoDs.qryLicenseInfoRow)licenseInfoRowTable.Rows[0];
		QlmDbUtils.GetMaxActivationsData(spMgr, licenseInfoRow, out maxReleaseCount, out maxReleasePeriodInDays);
		int numLicenses = licenseInfoRow.NoOfLicenses;
		return QlmDbUtils.GetRemainingDeactivations(qlmContext, spMgr, activationKey, computerID, maxReleaseCount, maxReleasePeriodInDays, numLicenses);
	  }
	  return -1;
	}

	/// <summary>
	/// Starts from the server MaxReleaseCount and MaxReleasePeriodInDays, and lets each license
	/// value replace its setting when it is not -2. Unlike GetMaxActivationsData, the limit is not
	/// multiplied by the license count here.
	/// </summary>
	public static int GetRemainingDeactivations(QlmContext qlmContext, QlmLicenseLib.ILicenseInfo li, QlmServerPropertyMgr spMgr)
	{
	  string activationKey = li.ActivationKeys;

	  string computerID = li.ComputerID;

	  int maxReleaseCount = QlmSettingsMgr.GetInt(spMgr, string.Empty, "DeactivationSettings", "MaxReleaseCount", -1);

	  int maxReleasePeriodInDays = QlmSettingsMgr.GetInt(spMgr, string.Empty, "DeactivationSettings", "MaxReleasePeriodInDays", -1);

	  if (li.MaxReleaseCount != -2)
	  {
		maxReleaseCount = li.MaxReleaseCount;
	  }

	  if (li.MaxReleasePeriodInDays != -2)
	  {
		maxReleasePeriodInDays = li.MaxReleasePeriodInDays;
	  }

	  return QlmDbUtils.GetRemainingDeactivations(qlmContext, spMgr, activationKey, computerID, maxReleaseCount, maxReleasePeriodInDays, li.NoOfLicenses);
	}

	/// <summary>
	/// The OverridePerLicense setting is passed as CanReleaseLicense's per-client flag, so with it
	/// on only this computer's history is counted. The boolean verdict is discarded and only the
	/// clamped remaining count is returned, which is -1 for an unlimited limit.
	/// </summary>
	public static int GetRemainingDeactivations(QlmContext qlmContext, QlmServerPropertyMgr spMgr, string activationKey, string computerID, int maxReleaseCount, int maxReleasePeriodInDays, int numLicenses)
	{
      bool overridePerLicense = QlmSettingsMgr.GetBool(spMgr, string.Empty, "DeactivationSettings", "OverridePerLicense", false);
	  int remainingDeactivations;
	  string message;
	  QlmDbUtils.CanReleaseLicense(qlmContext, activationKey, computerID, maxReleaseCount, maxReleasePeriodInDays, overridePerLicense, out remainingDeactivations, out message);
	  return remainingDeactivations;
	}

    /// <summary>
    /// Returns a table with table1's schema holding one row for each key value present in both
    /// tables. Keys are compared as strings from ToString, so an int 5 and a string "5" count as
    /// equal. Each shared key is represented by its first row in table1.
    /// </summary>
    public static DataTable MergeIntersecting(DataTable table1, DataTable table2, string keyColumn)
    {
        HashSet<String> hs = new HashSet<String>();
        foreach (DataRow dataRow in table1.Rows)
        {
            hs.Add(dataRow[keyColumn].ToString());
        }

        HashSet<String> hs2 = new HashSet<String>();
        foreach (DataRow dataRow in table2.Rows)
        {
            hs2.Add(dataRow[keyColumn].ToString());
        }

        // Holds the keys found in both tables.
        HashSet<String> hsIntersect = new HashSet<String>();
        foreach (String s in hs)
        {
            if (hs2.Contains(s))
            {
                hsIntersect.Add(s);
            }
        }

        // Clone copies only the schema, so imported rows must fit table1's columns.
        DataTable tableRet = table1.Clone();
        HashSet<String> hsRet = new HashSet<String>();

        foreach (DataRow dataRow in table1.Rows)
        {
            if (hsIntersect.Contains(dataRow[keyColumn].ToString()))
            {
                if (!hsRet.Contains(dataRow[keyColumn].ToString()))
                {
                    tableRet.ImportRow(dataRow);
                    hsRet.Add(dataRow[keyColumn].ToString());
                }

            }
        }
        foreach (DataRow dataRow in table2.Rows)
        {
            if (hsIntersect.Contains(dataRow[keyColumn].ToString()))
            {
                if (!hsRet.Contains(dataRow[keyColumn].ToString()))
                {
                    tableRet.ImportRow(dataRow);
                    hsRet.Add(dataRow[keyColumn].ToString());
                }

            }
        }
        return tableRet;
    }

    /// <summary>
    /// Returns table1's schema filled with one row per distinct key across both tables. The first
    /// row seen for a key wins, and table1 is read before table2. Keys {1,2} and {2,3} give rows 1
    /// and 2 from table1 and row 3 from table2.
    /// </summary>
    public static DataTable MergeUnique(DataTable table1, DataTable table2, string keyColumn)
    {
        DataTable tableRet = table1.Clone();

        Dictionary<String, DataRow> dicRet = [];
        foreach (DataRow dataRow in table1.Rows)
        {
            String id = dataRow[keyColumn].ToString();
            if (!dicRet.ContainsKey(id))
            {
                dicRet.Add(id, dataRow);
            }
        }

        // A key already taken from table1 keeps that row; the table2 row with the same key is
        // dropped.
        foreach (DataRow dataRow in table2.Rows)
        {
            String id = dataRow[keyColumn].ToString();
            if (!dicRet.ContainsKey(id))
            {
                dicRet.Add(id, dataRow);
            }
        }

        foreach (DataRow dr in dicRet.Values)
        {
            tableRet.ImportRow(dr);
        }

        return tableRet;
    }

    /// <summary>
    /// Serializes the table with its inline schema, so the XML can be read back into a table with
    /// the same columns and types. The writer is disposed even when WriteXml throws.
    /// </summary>
    public static string ConvertToXml(DataTable table)
    {
        StringWriter writer = new StringWriter();
        try
        {
            table.WriteXml(writer, XmlWriteMode.WriteSchema);
            return writer.ToString();
        }
        finally
        {
            if (writer != null)
                writer.Dispose();
        }
    }
    #endregion Public Methods

    #region Public Types

    /// <summary>
    /// Per-engine formatting values for building SQL text. Defaults are set at declaration, and
    /// InitializeSqlSettings overwrites dbEngine, sqlDateQuote and sqlWildCard.
    /// </summary>
    public class SqlSettings
	{
	  #region Public Fields

	  public string sqlDateQuote = "'";
	  public string sqlDateFieldFormat = "yyyy-MM-dd";
	  public string dbEngine = "SqlServer";
	  public string sqlDateTimeFormat = "yyyy-MM-dd HH:mm:ss";
	  public string sqlDateValueFormat = "yyyy-MM-dd";
	  public string sqlWildCard = "%";
	  #endregion Public Fields
	}
	#endregion Public Types
  }
}
