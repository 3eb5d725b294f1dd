/*
 * Gives a license server its database access: it records and resolves flagged computers, runs
 * composed SELECT statements and stored procedures into DataSets, and looks up customers by email.
 * It also loads product definitions into a shared product manager, decrypts per-row feature
 * strings, works out release and deactivation limits, and cleans, merges or serializes DataTables.
 * Typed table adapters get their connection string from the QlmContext on every call, while the
 * generic query helpers run on a DbConnection supplied by the caller. Many methods catch their own
 * failures, log them with a numeric event ID and return a sentinel such as -1, -2, false, null or
 * an empty string; GetDataSet and ExecuteStoredProcedure log and then rethrow. Product loading
 * clears and refills the manager while holding its ProductsLock, so readers that take the same
 * lock see either the old set or the complete new one.
 */
using QlmLicenseLib;
using QlmServerHelper;
using CalneLio;
using Brilanor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace QlmServerUtils
{
    public partial class QlmDbUtils
    {
		private const string ClassName = "QlmDbUtils";
		/// <summary>
		/// Static and shared by every call in the process; it is passed as the current logging
		/// level to each QlmEventLog.LogEvent call here, so changing it changes which events every
		/// caller records.
		/// </summary>
		public static int loggingLevel = 3;

		/// <summary>
		/// Per-engine SQL formatting values; InitializeSqlSettings overwrites only dbEngine,
		/// sqlDateQuote and sqlWildCard, so the three format strings keep these defaults whatever
		/// engine is chosen.
		/// </summary>
		public class SqlSettings
		{
			/// <summary>
			/// The default date quote matches the value the Access branch of InitializeSqlSettings
			/// sets.
			/// </summary>
			public string sqlDateQuote = "#";
			public string sqlDateFieldFormat = "yyyy-MM-dd";
			public string dbEngine = "ACCESS";
			public string sqlDateTimeFormat = "yyyy-MM-dd HH:mm:ss";
			public string sqlDateValueFormat = "yyyy-MM-dd";
			public string sqlWildCard = "%";
		}

		/// <summary>
		/// Returned by FindUserByEmail when no row matches or the lookup throws; BuildWhereClause
		/// can then emit it as a literal customer ID.
		/// </summary>
		public const int CUSTOMER_NOT_FOUND = -2;
		/// <summary>
		/// Returned by FindUserIDByEmail when no row matches or the query fails, so the two email
		/// lookups report "not found" with different values.
		/// </summary>
		public const int CUSTOMER_NONE = -1;

		/// <summary>
		/// Writes one row through the typed adapter and reports true only when the adapter says at
		/// least one row was affected. The stored access time is always the current UTC time;
		/// lastAccessedDate appears only in the failure log text. Any exception is logged as event
		/// 15 and turns into false, so callers never see it.
		/// </summary>
		public static bool InsertIllegalComputer(
			QlmServerHelper.QlmContext qlmContext,
			int userID,
			string activationKey,
			string computerKey,
			string computerID,
			string computerName,
			DateTime lastAccessedDate,
			string qlmVersion,
			string ipAddress,
			string reason,
			EComputerType computerType,
			string clientVersion)
		{
			bool success = false;

			try
			{
				// A fresh adapter is created on each call and pointed at the context's database
				// before use; without setting ConnectionString it would use the adapter's built-in
				// connection.
				var ta = new CalneLio.IllegalComputersDsTableAdapters.IllegalComputersTableAdapter();
				ta.Connection.ConnectionString = qlmContext.ConnectionString;

				success = (ta.InsertIllegalComputer(
					userID,
					activationKey,
					computerKey,
					computerID,
					computerName,
					DateTime.UtcNow,
					qlmVersion,
					ipAddress,
					reason,
					(int)computerType,
					clientVersion) > 0);
			}
			catch (Exception ex)
			{
				// Details are joined with carriage returns so the event log entry shows one field
				// per line, with the exception message last.
				string logDetails = string.Format(
					"Activation Key: {0}\rComputer Key: {1}\rComputer Name: {2}\rAccessed: {3}\rQLM Version: {4}\rIP address: {5}\rReason: {6}\rError: {7}",
					activationKey,
					computerKey,
					computerName,
					lastAccessedDate,
					qlmVersion,
					ipAddress,
					reason,
					ex.Message);

				QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.InsertIllegalComputer", loggingLevel, 15, QlmEventType.Error, "Failed to insert illegal computer",
					string.Empty, logDetails);
			}

			return success;
		}

		/// <summary>
		/// Returns the row count reported by the adapter's delete, which is 0 when no row has that
		/// id, or -1 when the delete throws, after the error is logged as event 15.
		/// </summary>
		public static int DeletetIllegalComputer(
			QlmServerHelper.QlmContext qlmContext,
			long id)
		{
			int retVal = -1;
			
			try
			{
				var ta = new CalneLio.IllegalComputersDsTableAdapters.IllegalComputersTableAdapter();
				ta.Connection.ConnectionString = qlmContext.ConnectionString;

				retVal = ta.DeleteIllegalComputer(id);
			}
			catch (Exception ex)
			{
				string logDetails = string.Format(
					"ID: {0}\rError: {1}",
					id,
					ex.Message);

				QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.DeletetIllegalComputer", loggingLevel, 15, QlmEventType.Error, "Failed to delete illegal computer",
					string.Empty, logDetails);
			}

			return retVal;
		}

		/// <summary>
		/// Runs GetRegisteredComputers first; the update happens only when that lookup returns
		/// true, using the customer ID it found (still -1 if none could be read) together with
		/// computerKey. Returns the adapter's affected-row count, or -1 when the lookup fails or
		/// anything throws, because the empty catch swallows every exception without logging.
		/// </summary>
		public static int ResolveIllegalComputer(
			QlmServerHelper.QlmContext qlmContext,
			DbConnection qlmConn,
			string activationKey,
			string computerKey)
		{
			int retVal = -1;

			try
			{
				DataSet ds = null;
				int illegalCustomerID = -1;
				int ndx;

				// activationKey is passed by ref, so the lookup may fill it in from the matching
				// row; that change stays local to this method.
				if (GetRegisteredComputers(qlmContext, qlmConn, ref activationKey, computerKey, ref ds, ref illegalCustomerID))
					ndx = 0;
				else
					ndx = 1;

				if (ndx == 0)
				{
					var ta = new CalneLio.IllegalComputersDsTableAdapters.IllegalComputersTableAdapter();
					ta.Connection.ConnectionString = qlmContext.ConnectionString;

					retVal = ta.ResolveIllegalComputer(illegalCustomerID, computerKey);
				}
			}
			catch
			{
			}

			return retVal;
		}

		/// <summary>
		/// Builds a single-condition WHERE text from activationKey if it is set, otherwise from
		/// computerKey, then queries IllegalComputers and falls back to the joined customer query;
		/// userID is taken from the first row's CustomerID whenever one can be read. Returns false
		/// only when both keys are empty or an exception escapes to the outer catch, which is
		/// traced; an empty result still returns true. Example: activationKey "AB'C" gives "WHERE
		/// activationKey = 'AB''C'", because single quotes are doubled.
		/// </summary>
		public static bool GetRegisteredComputers(
			QlmServerHelper.QlmContext qlmContext,
			DbConnection qlmConn,
			ref string activationKey,
			string computerKey,
			ref DataSet ds,
			ref int userID)
		{
			bool success = false;

			try
			{
				var where = string.Empty;

				if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
				{
					return false;
				}

				if (string.IsNullOrEmpty(activationKey) == false)
				{
					// where is always empty at this point, so exactly one condition is produced
					// and the AND separator is never appended.
					if (where.Length > 0) where = where + " AND ";
					where = where + string.Format("activationKey = '{0}'", activationKey.Replace("'", "''"));
				}
				else if (string.IsNullOrEmpty(computerKey) == false)
				{
					if (where.Length > 0) where = where + " AND ";
					where = where + string.Format("computerKey = '{0}'", computerKey.Replace("'", "''"));
				}
				where = "WHERE " + where;

				string table = "Illegalcomputers";
				ds = QlmDbUtils.GetDataSet(qlmContext, qlmConn, table, where);

				// With no rows from the first table, the joined customer query is tried next and
				// then IllegalComputers again; ds is left holding whichever result came last.
				if (QlmDbUtils.ValidateDataSet(ds) == false)
				{
					table = "[Customers$] c LEFT OUTER JOIN [IllegalComputers$] l ON (c.CustomerID = l.CustomerID)";
					ds = QlmDbUtils.GetDataSet(qlmContext, qlmConn, table, where);

					if (QlmDbUtils.ValidateDataSet(ds) == true)
					{
						try
						{
							// A direct unboxing cast, so it succeeds only when the column holds an
							// Int32; any other type or DBNull throws, the exception is ignored and
							// userID keeps its previous value.
							userID = (int)(ds.Tables[0].Rows[0]["CustomerID"]);
						}
						catch { }
					}
					else
					{
						table = "IllegalComputers";
						ds = QlmDbUtils.GetDataSet(qlmContext, qlmConn, table, where);

						if (QlmDbUtils.ValidateDataSet(ds) == true)
						{
							try
							{
								userID = (int)(ds.Tables[0].Rows[0]["CustomerID"]);
							}
							catch { }
						}
					}
				}
				else
				{
					// The join result goes into a separate variable, so ds keeps the
					// IllegalComputers rows; the join is used only to read CustomerID.
					var customerDs = QlmDbUtils.GetDataSet(qlmContext, qlmConn, "[Customers$] c LEFT OUTER JOIN [IllegalComputers$] l ON (c.CustomerID = l.CustomerID)", where);

					if (QlmDbUtils.ValidateDataSet(customerDs) == true)
					{
						try
						{
							userID = (int)(customerDs.Tables[0].Rows[0]["CustomerID"]);
						}
						catch { }
					}
				}

				// A lookup by computerKey alone takes activationKey from the first row found and
				// repeats the whole search with it. In that second call activationKey is
				// non-empty, so the recursion stops after one level, and it overwrites ds and
				// userID.
				if (string.IsNullOrEmpty(activationKey))
				{
					if (QlmDbUtils.ValidateDataSet(ds) == true)
					{
						try
						{
							activationKey = ds.Tables[0].Rows[0]["activationKey"].ToString();
							if (string.IsNullOrEmpty(activationKey) == false)
							{
								GetRegisteredComputers(qlmContext, qlmConn, ref activationKey, computerKey, ref ds, ref userID);
							}
						}
						catch { }
					}
				}

				success = true;
			}
			catch (Exception ex)
			{
				WSUpgradeException.TraceLog(ex.Message);
			}

			return success;
		}

		/// <summary>
		/// Convenience form with no row limit (-1) and no distinct grouping, so the plain SELECT
		/// branches are used.
		/// </summary>
		public static DataSet GetDataSet(
			QlmServerHelper.QlmContext qlmContext,
			DbConnection qlmConn,
			string table,
			string filter)
		{
			return QlmDbUtils.GetDataSet(qlmContext, qlmConn, table, filter, -1, string.Empty, string.Empty);
		}

		/// <summary>
		/// Composes the SELECT text directly from the given strings; nothing is parameterized, so
		/// table, filter and field names must already be valid SQL fragments. The filter is placed
		/// after a WHERE keyword, and maxRecords of -1 means no TOP clause. Example: table
		/// "Products", filter "ProductID = 5" and maxRecords 10 give "SELECT TOP 10 * FROM Products
		/// WHERE ProductID = 5". Grouped forms are used only when both distinctFieldValue and
		/// uniqueIDField are non-empty.
		/// </summary>
		public static DataSet GetDataSet(
			QlmServerHelper.QlmContext qlmContext,
			DbConnection qlmConn,
			string table,
			string filter,
			int maxRecords,
			string distinctFieldValue,
			string uniqueIDField)
		{
			try
			{
				string sql = string.Empty;

				var cmd = HelperFuncs.CreateDbCommand(qlmConn);
				if ((string.IsNullOrEmpty(distinctFieldValue) == true) ||
					(string.IsNullOrEmpty(uniqueIDField) == true))
				{
					if (string.IsNullOrEmpty(filter) == false)
					{
						if (maxRecords == -1)
						{
							sql = string.Format("SELECT * FROM {0} WHERE {1}", table, filter);
						}
						else if (StringComparer.OrdinalIgnoreCase.Equals(filter.Trim(), "SELECT") &&
								StringComparer.OrdinalIgnoreCase.Equals(filter.Trim(), "WITH"))
						{
							sql = string.Format("SELECT * FROM {0} WHERE {1}", table, filter);
						}
						else
						{
							sql = string.Format("SELECT TOP {0} * FROM {1} WHERE {2}", maxRecords, table, filter);
						}
					}
					else
					{
						if (maxRecords == -1)
						{
							sql = string.Format("SELECT * FROM {0}", table);
						}
						else
						{
							sql = string.Format("SELECT TOP {0} * FROM {1}", maxRecords, table);
						}
					}
				}
				else
				{
					// Grouped form with a filter: rows are kept whose uniqueIDField equals the
					// smallest value of that field within each group of distinctFieldValue. Index
					// {1} appears twice, as the IN column and inside MIN.
					if (string.IsNullOrEmpty(filter) == false)
					{
						if (maxRecords == -1)
						{
							sql = string.Format("SELECT * FROM {0} WHERE {1} IN ( SELECT MIN({1}) FROM {0} WHERE {2} HAVING ({3}) GROUP BY {3} )",
								table, uniqueIDField, filter, distinctFieldValue);
						}
						else
						{
							sql = string.Format("SELECT TOP {4} * FROM {0} WHERE {1} IN ( SELECT MIN({1}) FROM {0} WHERE {2} HAVING ({3}) GROUP BY {3} )",
								table, uniqueIDField, filter, distinctFieldValue, maxRecords);
						}
					}
					else
					{
						// Grouped form without a filter: distinctFieldValue is used as the inner
						// WHERE condition, and each outer row is kept when its uniqueIDField
						// occurs in the grouped inner result.
						if (maxRecords == -1)
						{
							sql = string.Format("SELECT t1.* FROM {0} t1 INNER JOIN (SELECT {1} FROM {0} WHERE {2} GROUP BY {1}) t2 ON t1.{1}=t2.{1}",
								table, uniqueIDField, distinctFieldValue);
						}
						else
						{
							sql = string.Format("SELECT TOP {3} t1.* FROM {0} t1 INNER JOIN (SELECT {1} FROM {0} WHERE {2} GROUP BY {1}) t2 ON t1.{1}=t2.{1}",
								table, uniqueIDField, distinctFieldValue, maxRecords);
						}
					}
				}

				// The composed statement is logged at Verbose (event 20) before it runs, so it
				// appears in the log even when execution fails.
				QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.GetDataSet", loggingLevel, 20, QlmEventType.Verbose, "GetDataSet", string.Empty, sql);

				cmd.CommandText = sql;
				// DbDataAdapter.Fill opens the connection if it is closed and closes it again
				// afterwards, so the caller's connection may be either open or closed.
				var da = HelperFuncs.CreateDbDataAdapter();
				da.SelectCommand = cmd;
				var ds = new DataSet();

				try
				{
					da.Fill(ds);

					// The row count is logged as event 70; the "computers" wording is used
					// whatever table was queried.
					if (ds.Tables.Count > 0)
					{
						int count = ds.Tables[0].Rows.Count;
						string message = string.Format("GetDataSet: {0} computers found for query {1}", count, HelperFuncs.GetSqlQuery(cmd));
						QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.GetDataSet", loggingLevel, 70, QlmEventType.Information, "GetDataSet", string.Empty, message);
					}
					else
					{
						string message = "GetDataSet: failed for query";
						QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.GetDataSet", loggingLevel, 75, QlmEventType.Information, "GetDataSet", string.Empty, message);
					}

					return ds;
				}
				catch (Exception ex)
				{
					// A fill failure is logged here with the SQL text as event 25 and rethrown,
					// then logged again by the outer catch as event 30, so one failure produces
					// two log entries.
					string failMessage = string.Format("GetDataSet FAILED to get DataSet for {0}: {1}", sql, ex.Message);
					QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.GetDataSet", loggingLevel, 25, QlmEventType.Error, "GetDataSet", string.Empty, failMessage);
					throw ex;
				}
			}
			catch (Exception ex)
			{
				QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.GetDataSet", loggingLevel, 30, QlmEventType.Error, "GetDataSet", string.Empty, ex.Message);
				throw ex;
			}
		}

		/// <summary>
		/// Runs a stored procedure with parameters built from the QlmField list, whose Type strings
		/// choose the DbType and the conversion, and returns every result set filled into a new
		/// DataSet. A null args list runs the procedure with no parameters. Conversion or execution
		/// errors are logged and rethrown to the caller.
		/// </summary>
		public static DataSet ExecuteStoredProcedure(
			QlmServerHelper.QlmContext qlmContext,
			DbConnection qlmConn,
			string storedProcedureName,
			List<QlmField> args)
		{
			try
			{
				var cmd = HelperFuncs.CreateDbCommand(qlmConn);

				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = storedProcedureName;

				if (args != null)
				{
					foreach (var field in args)
					{
						var qlmParameter = cmd.CreateParameter();
						var parameterName = field.Name;
						if (string.IsNullOrEmpty(parameterName) == false)
						{
							// Parameter names get an "@" prefix when it is missing, so "ProductID"
							// becomes "@ProductID"; a null or empty name is passed through
							// unchanged.
							if (parameterName.StartsWith("@") == false)
							{
								parameterName = "@" + parameterName;
							}
						}

						qlmParameter.ParameterName = parameterName;

						var parameterType = field.Type;

						// The switch matches type strings exactly and case-sensitively, so "Int"
						// or "DateTime" fall to the string default.
						switch (parameterType)
						{
						case "int":
							qlmParameter.DbType = DbType.Int32;
							qlmParameter.Value = Convert.ToInt32(field.Value);
							break;

						// "double" is sent as a 64-bit integer; Convert.ToInt64 rounds a numeric
						// double value to the nearest whole number, so 3.7 becomes 4.
						case "long":
						case "double":
							qlmParameter.DbType = DbType.Int64;
							qlmParameter.Value = Convert.ToInt64(field.Value);
							break;

						case "bool":
						case "boolean":
							qlmParameter.DbType = DbType.Boolean;
							qlmParameter.Value = Convert.ToBoolean(field.Value);
							break;

						case "date":
						case "datetime":
							qlmParameter.DbType = DbType.DateTime;
							qlmParameter.Value = Convert.ToDateTime(field.Value);
							break;

						case "decimal":
							qlmParameter.DbType = DbType.Decimal;
							qlmParameter.Value = Convert.ToDecimal(field.Value);
							break;

						// Unknown types are sent as strings, and a null value becomes DBNull so
						// the provider sends SQL NULL instead of leaving the parameter unset.
						default:
							qlmParameter.DbType = DbType.String;
							qlmParameter.Value = (field.Value != null) ? field.Value.ToString() : null;

							if (qlmParameter.Value == null)
							{
								qlmParameter.Value = DBNull.Value;
							}
							break;
						}

						cmd.Parameters.Add(qlmParameter);
					}
				}

				var da = HelperFuncs.CreateDbDataAdapter();

				da.SelectCommand = cmd;

				var ds = new DataSet();

				try
				{
					da.Fill(ds);

					// Event 70 records the row count of the first result set only; event 75 is
					// written when no result set came back.
					if (ds.Tables.Count > 0)
					{
						int count = ds.Tables[0].Rows.Count;
						string successMessage = string.Format("Stored Procedure returned {0} record(s) for query {1}", count, HelperFuncs.GetSqlQuery(cmd));
						QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.ExecuteStoredProcedure", loggingLevel, 70, QlmEventType.Information, "ExecuteStoredProcedure", string.Empty, successMessage);
					}
					else
					{
						string successMessage = "Stored Procedure was not successful";
						QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.ExecuteStoredProcedure", loggingLevel, 75, QlmEventType.Information, "ExecuteStoredProcedure", string.Empty, successMessage);
					}

					return ds;
				}
				catch (Exception ex)
				{
					string failMessage = string.Format("ExecuteStoredProcedure FAILED to get DataSet for {0}: {1}", storedProcedureName, ex.Message);
					QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.ExecuteStoredProcedure", loggingLevel, 25, QlmEventType.Error, "ExecuteStoredProcedure", string.Empty, failMessage);
					throw ex;
				}
			}
			catch (Exception ex)
			{
				QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.ExecuteStoredProcedure", loggingLevel, 30, QlmEventType.Error, "ExecuteStoredProcedure",
									string.Empty, "Stored Procedure " + storedProcedureName + " Execution Exception: " + ex.Message);
				throw ex;
			}
		}

		public void GetLicenseInfo(string filter)
		{
		}

		/// <summary>
		/// Joins each non-null Hashtable entry as "tableName.field = value" with AND and puts WHERE
		/// in front. Values are not quoted, so the caller must supply SQL-ready literals. Email
		/// fields have quotes removed and are uppercased; a UserName value is swapped for the
		/// matching customer ID. Example: {ProductID: 5} with tableName "Licenses" gives "WHERE
		/// Licenses.ProductID = 5". An empty table gives "WHERE " with no condition, and on an
		/// exception the text built so far is returned.
		/// </summary>
		public string BuildWhereClause(QlmServerHelper.QlmContext qlmContext, Hashtable conditions, string tableName)
		{
			CalneLio.CustomersDs.CustomersRow userRow = null;
			int customerID;
			var whereClause = string.Empty;

			try
			{
				var whereClauses = new ArrayList(10);
				string value = string.Empty;
				string field = string.Empty;

				// Hashtable enumeration order is not insertion order, so the order of the AND
				// conditions can differ from the order they were added in.
				foreach (DictionaryEntry condition in conditions)
				{
					field = condition.Key.ToString();

					if (condition.Value != null)
					{
						value = condition.Value.ToString();
						if (string.Compare(field, "CustomerEmail", true) == 0 ||
							string.Compare(field, "UserEmail", true) == 0)
						{
							value = value.Replace("'", "");
							value = value.ToUpper();
						}
						else if (string.Compare(field, "UserName", true) == 0)
						{
							try
							{
								string errorMessage = string.Empty;
								userRow = null;
								// FindUserByEmail catches its own errors, so an unknown name
								// yields -2 here and the clause becomes "field = -2" rather than
								// failing.
								customerID = QlmDbUtils.FindUserByEmail(qlmContext, value, ref userRow, ref errorMessage);
								value = customerID.ToString();

								// Customers and Users tables key the user as CustomerID, while any
								// other table is filtered on UserID.
								if (string.Compare(tableName, "Customers", true) == 0 ||
									string.Compare(tableName, "Users", true) == 0)
								{
									field = "CustomerID";
								}
								else
								{
									field = "UserID";
								}
							}
							catch (Exception ex1)
							{
								QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.BuildWhereClause", loggingLevel, 980, QlmEventType.Error, "BuildWhereClause", string.Empty, ex1.Message);
							}
						}

						whereClauses.Add(string.Format("{0}.{1} = {2}", tableName, field, value));
					}
				}

				// An AND is placed between items only, not after the last one; for two items the
				// result is "a AND b".
				for (int i = 0; i < whereClauses.Count; i++)
				{
					whereClause = whereClause + (string)whereClauses[i];
					if (i < (whereClauses.Count - 1))
						whereClause = whereClause + " AND ";
				}

				whereClause = string.Format("WHERE {0}", whereClause);
			}
			catch (Exception ex)
			{
				QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.BuildWhereClause", loggingLevel, 5, QlmEventType.Error, "BuildWhereClause", string.Empty, ex.Message);
			}

			return whereClause;
		}

		/// <summary>
		/// Normalizes the email by uppercasing it and trimming single quotes from both ends, then
		/// queries with the adapter's unique-email lookup. On a match the first row is returned
		/// through userRow and its CustomerID is returned; otherwise the result is -2. A null email
		/// throws inside the try, so the caller gets -2 and an errorMessage rather than an
		/// exception.
		/// </summary>
		public static int FindUserByEmail(
			QlmServerHelper.QlmContext qlmContext,
			string email,
			ref CalneLio.CustomersDs.CustomersRow userRow,
			ref string errorMessage)
		{
			CalneLio.CustomersDs.CustomersDataTable customersDataTable;
			int retVal = CUSTOMER_NOT_FOUND;

			try
			{
				email = email.ToUpper();
				email = email.Trim('\'');

				var ta = new CalneLio.CustomersDsTableAdapters.CustomersTableAdapter();
				ta.Connection.ConnectionString = qlmContext.ConnectionString;

				customersDataTable = ta.GetCustomerByUniqueEmail(email);

				if ((customersDataTable != null) && (customersDataTable.Rows.Count > 0))
				{
					userRow = (CalneLio.CustomersDs.CustomersRow)customersDataTable.Rows[0];
					retVal = userRow.CustomerID;
				}
			}
			catch (Exception ex)
			{
				errorMessage = string.Format("FindUserByEmail Error, email: {0}, {1}", email, ex.Message);
				QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.FindUserByEmail", loggingLevel, 1055, QlmEventType.Error,
					"FindUserByEmail", string.Empty, errorMessage);
				retVal = CUSTOMER_NOT_FOUND;
			}

			return retVal;
		}

		/// <summary>
		/// Runs a parameterized lookup on the caller's connection, which must already be open
		/// because ExecuteReader does not open it. The result is the fieldName column of the first
		/// matching row converted to int. Unlike FindUserByEmail the email is compared as given,
		/// without uppercasing or trimming. No match gives -1, and so does any failure, including a
		/// DBNull value in that column, which Convert.ToInt32 rejects.
		/// </summary>
		public static int FindUserIDByEmail(
			QlmServerHelper.QlmContext qlmContext,
			DbConnection qlmConn,
			string fieldName,
			string email,
			ref string errorMessage)
		{
			int retVal = CUSTOMER_NONE;

			try
			{
                var cmd = HelperFuncs.CreateDbCommand(qlmConn);

				var sql = "SELECT * FROM Customers WHERE CustomerEmail = @CustomerEmail";
				cmd.CommandText = sql;

				var emailParameter = cmd.CreateParameter();
				emailParameter.ParameterName = "@CustomerEmail";
				emailParameter.DbType = DbType.String;
				// A null email is sent as DBNull, so the comparison "= NULL" matches no row and
				// the method returns -1.
				emailParameter.Value = (email != null) ? (object)email : DBNull.Value;
				cmd.Parameters.Add(emailParameter);

				DbDataReader myReader = cmd.ExecuteReader();

				if (myReader.Read())
				{
					retVal = Convert.ToInt32(myReader[fieldName]);
				}

				myReader.Close();
			}
			catch (Exception ex)
			{
				errorMessage = string.Format("FindUserIDByEmail Error, email: {0}, {1}", email, ex.Message);
				QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.FindUserIDByEmail", loggingLevel, 440, QlmEventType.Error,
					"FindUserIDByEmail", string.Empty, errorMessage);
				retVal = CUSTOMER_NONE;
			}

			return retVal;
		}

		/// <summary>
		/// Fills only the blank contact fields of the e-commerce provider from the customer row, so
		/// any value the provider already holds is kept. A null column in the row leaves the
		/// provider field blank. Only the email decision is logged, as Verbose events 145, 150 or
		/// 155; any exception is logged as event 120 and the fields copied so far remain.
		/// </summary>
		public static void MergeUserData(
			QlmServerHelper.QlmContext qlmContext,
			ECommerceProvider ep,
			CalneLio.CustomersDs.CustomersRow userRow)
		{
			try
			{
				if (string.IsNullOrEmpty(ep.ProviderUserEmail))
				{
					if (userRow.IsCustomerEmailNull() == false)
					{
						QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.MergeUserData", loggingLevel, 145, QlmEventType.Verbose, "MergeUserData",
							string.Empty, string.Format("merge: email = {0}", userRow.CustomerEmail));
						ep.ProviderUserEmail = userRow.CustomerEmail;
					}
					else
					{
						QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.MergeUserData", loggingLevel, 150, QlmEventType.Verbose, "MergeUserData",
							string.Empty, "merge: email is null");
					}
				}
				else
				{
					QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.MergeUserData", loggingLevel, 155, QlmEventType.Verbose, "MergeUserData",
						string.Empty, string.Format("merge: email field name = {0}", ep.ProviderUserEmail));
				}

				if (string.IsNullOrEmpty(ep.ProviderFirstName))
				{
					if (userRow.IsFirstNameNull() == false)
					{
						ep.ProviderFirstName = userRow.FirstName;
					}
				}

				if (string.IsNullOrEmpty(ep.ProviderLastName))
				{
					if (userRow.IsLastNameNull() == false)
					{
						ep.ProviderLastName = userRow.LastName;
					}
				}

				if (string.IsNullOrEmpty(ep.ProviderCompany))
				{
					if (userRow.IsCompanyNull() == false)
					{
						ep.ProviderCompany = userRow.Company;
					}
				}

				if (string.IsNullOrEmpty(ep.ProviderStreet))
				{
					if (userRow.IsStreetNull() == false)
					{
						ep.ProviderStreet = userRow.Street;
					}
				}

				if (string.IsNullOrEmpty(ep.ProviderCity))
				{
					if (userRow.IsCityNull() == false)
					{
						ep.ProviderCity = userRow.City;
					}
				}

				if (string.IsNullOrEmpty(ep.ProviderZip))
				{
					if (userRow.IsZipNull() == false)
					{
						ep.ProviderZip = userRow.Zip;
					}
				}

				if (string.IsNullOrEmpty(ep.ProviderState))
				{
					if (userRow.IsStateNull() == false)
					{
						ep.ProviderState = userRow.State;
					}
				}

				if (string.IsNullOrEmpty(ep.ProviderCountry))
				{
					if (userRow.IsCountryNull() == false)
					{
						ep.ProviderCountry = userRow.Country;
					}
				}

				if (string.IsNullOrEmpty(ep.ProviderPhone))
				{
					if (userRow.IsPhoneNull() == false)
					{
						ep.ProviderPhone = userRow.Phone;
					}
				}

				if (string.IsNullOrEmpty(ep.ProviderReferrer))
				{
					if (userRow.IsReferrerNull() == false)
					{
						ep.ProviderReferrer = userRow.Referrer;
					}
				}

				if (string.IsNullOrEmpty(ep.ProviderUserChecksum))
				{
					if (userRow.IsUserCheckSumNull() == false)
					{
						ep.ProviderUserChecksum = userRow.UserCheckSum;
					}
				}
			}
			catch (Exception ex)
			{
				QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.MergeUserData", loggingLevel, 120, QlmEventType.Error, "MergeUserData",
					string.Empty, ex.Message);
			}
		}

		/// <summary>
		/// Writes one event row when the context has a connection string and the event type's bits
		/// are all set in currentLoggingLevel. Example: level 3 (binary 011) records a type whose
		/// value is 1 or 2 but skips one whose value is 4, since 3 &amp; 4 is 0. Every exception is
		/// swallowed, so a logging failure never reaches the caller.
		/// </summary>
		public static void LogEvent(
			QlmServerHelper.QlmContext qlmContext,
			string source,
			int currentLoggingLevel,
			int eventID,
			QlmEventType type,
			string category,
			string user,
			string details)
		{
			CalneLio.EventLogDsTableAdapters.EventLogTableAdapter ta = null;
			try
			{
				if ((qlmContext == null) ||
					string.IsNullOrEmpty(qlmContext.ConnectionString))
				{
					return;
				}

				int ndx;

				// The enum value is used both as the bit mask for filtering and, cast to short, as
				// the stored event type.
				int velsaToLevel = (int)type;
				if ((currentLoggingLevel & velsaToLevel) != velsaToLevel)
					return;

				if (string.IsNullOrEmpty(user))
					ndx = 0;
				else
					ndx = 1;

				if (ndx == 0)
				{
					// A blank user is replaced with the value GetSafeUser derives from the
					// context, so every stored row names some user.
					user = HelperFuncs.GetSafeUser(qlmContext);
				}

				ta = new CalneLio.EventLogDsTableAdapters.EventLogTableAdapter();

				if (!string.IsNullOrEmpty(qlmContext.ConnectionString))
				{
					ta.Connection.ConnectionString = qlmContext.ConnectionString;
				}

				ta.InsertEventLogQuery(source, eventID, (short)type,
					DateTime.UtcNow, category, user, details);
			}
			catch
			{
			}
		}


		/// <summary>
		/// Loads every product, including disabled ones.
		/// </summary>
		public static bool LoadProductsFromDB(
			QlmServerHelper.QlmContext qlmContext,
			QlmLicenseLib.QlmProductMgr productMgr,
			out string errorMessage)
		{
			return LoadProductsFromDB(qlmContext, productMgr, false, out errorMessage);
		}

		/// <summary>
		/// Reads all product rows first and only then takes ProductsLock, so the lock is held just
		/// while the manager is cleared and refilled. With excludeCustomerSite set, rows whose
		/// Enabled is explicitly false are skipped; rows with a null Enabled are still loaded.
		/// Returns true once the query and the loop finish, even if LoadProducts skipped some rows,
		/// because it logs and absorbs its own failures. A null context leaves the adapter on its
		/// built-in connection string.
		/// </summary>
		public static bool LoadProductsFromDB(
			QlmServerHelper.QlmContext qlmContext,
			QlmLicenseLib.QlmProductMgr productMgr,
			bool excludeCustomerSite,
			out string errorMessage)
		{
			CalneLio.ProductsDs.ProductsDataTable parentProductsDataTable;
			object lockObject;
			bool lockTaken = false;
			bool retVal = false;

			errorMessage = string.Empty;

			try
			{
				QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.LoadProductsFromDB", loggingLevel, 40,
					QlmEventType.Verbose, "LoadProductsFromDB", string.Empty, "Enter");

				var ta = new CalneLio.ProductsDsTableAdapters.ProductsTableAdapter();
				if (qlmContext != null)
				{
					if (string.IsNullOrEmpty(qlmContext.ConnectionString) == false)
					{
						ta.Connection.ConnectionString = qlmContext.ConnectionString;
					}
				}

				parentProductsDataTable = ta.GetProducts();
				lockObject = productMgr.ProductsLock;
				lockTaken = false;

				try
				{
					// This form of Monitor.Enter sets lockTaken only once the lock is held, so the
					// finally block releases the lock only if it was acquired.
					Monitor.Enter(lockObject, ref lockTaken);

					// Clearing and reloading happen under the same lock, so a thread that also
					// takes ProductsLock never sees a half-built product list.
					productMgr.ClearAll();

					foreach (CalneLio.ProductsDs.ProductsRow productsRow in parentProductsDataTable.Rows)
					{
						if (excludeCustomerSite == true)
						{
							if (productsRow.IsEnabledNull() == false && productsRow.Enabled == false)
							{
								continue;
							}
						}

						LoadProducts(qlmContext, productMgr, productsRow);
					}
				}
				finally 
				{
					if (lockTaken)
						Monitor.Exit(lockObject);
				}

				retVal = true;
			}
			catch (Exception ex)
			{
				errorMessage = ex.Message;
				QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.LoadProductsFromDB", loggingLevel, 60, QlmEventType.Error,
							"LoadProductsFromDB", string.Empty, ex.Message);
			}

			QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.LoadProductsFromDB", loggingLevel, 65,
				QlmEventType.Verbose, "LoadProductsFromDB", string.Empty, "Exit");

			return retVal;
		}

		/// <summary>
		/// Loads only the rows for one productID, but it still clears the whole manager first, so
		/// afterwards the manager holds only that product's versions. Unlike the other overload it
		/// reads qlmContext.ConnectionString without a null check, so a null context ends in the
		/// catch and returns false.
		/// </summary>
		public static bool LoadProductsFromDB(
			QlmServerHelper.QlmContext qlmContext,
			QlmLicenseLib.QlmProductMgr productMgr,
			int productID,
			out string errorMessage)
		{
			CalneLio.ProductsDs.ProductsDataTable parentProductsDataTable;
			object lockObject;
			bool lockTaken = false;
			bool retVal = false;

			errorMessage = string.Empty;

			try
			{
				QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.LoadProductsFromDB", loggingLevel, 95, QlmEventType.Verbose,
						"LoadProductsFromDB", string.Empty, "Enter");

				var ta = new CalneLio.ProductsDsTableAdapters.ProductsTableAdapter();
				ta.Connection.ConnectionString = qlmContext.ConnectionString;

				parentProductsDataTable = ta.GetProduct(productID);
				lockObject = productMgr.ProductsLock;
				lockTaken = false;

				try
				{
					Monitor.Enter(lockObject, ref lockTaken);

					productMgr.ClearAll();
					foreach (CalneLio.ProductsDs.ProductsRow productsRow in parentProductsDataTable.Rows)
					{
						LoadProducts(qlmContext, productMgr, productsRow);
					}
				}
				finally
				{
					if (lockTaken)
						Monitor.Exit(lockObject);
				}

				retVal = true;
			}
			catch (Exception ex)
			{
				errorMessage = ex.Message;
				QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.LoadProductsFromDB", loggingLevel, 105, QlmEventType.Error,
							"LoadProductsFromDB", string.Empty, ex.Message);
			}

			QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.LoadProductsFromDB", loggingLevel, 110, QlmEventType.Verbose, "LoadProductsFromDB",
				string.Empty, "Exit");

			return retVal;
		}

		/// <summary>
		/// Builds one QlmProduct from a product row and inserts or replaces it in the manager. A
		/// missing date defaults to the current UTC time and missing text to empty, while optional
		/// URL, key and flag columns are copied only when non-null. A failure while encoding a file
		/// name is logged and the product is still inserted. Any other exception skips the product
		/// and is logged as event 115.
		/// </summary>
		static void LoadProducts(
			QlmServerHelper.QlmContext qlmContext,
			QlmLicenseLib.QlmProductMgr productMgr,
			CalneLio.ProductsDs.ProductsRow rootProductRow)
		{ 
			string description = null;
			string protectionType = null;
			QlmProduct prod = null;

			try
			{
				DateTime forcedReleaseDate = DateTime.UtcNow;
				if (rootProductRow.IsForcedReleaseDateNull() == false)
				{
					forcedReleaseDate = rootProductRow.ForcedReleaseDate;
				}

				DateTime releaseDate = DateTime.UtcNow;
                if (rootProductRow.IsReleaseDateNull() == false)
                {
                    releaseDate = rootProductRow.ReleaseDate;
                }
                 
				string releaseNotes = string.Empty;
				if (rootProductRow.IsReleaseNotesNull() == false)
				{
                    releaseNotes = rootProductRow.ReleaseNotes;
				}

                string forcedReleaseNotes = string.Empty;
				// The forced-release-notes read has its own empty catch, so a failure there leaves
				// the notes empty and does not stop the product from loading.
				try
				{
					if (rootProductRow.IsForcedReleaseNotesNull() == false)
					{
						forcedReleaseNotes = rootProductRow.ForcedReleaseNotes;
					}
				}
				catch
				{
				}

				QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.LoadProducts", loggingLevel, 100,
					QlmEventType.Verbose, "LoadProducts", string.Empty,
					string.Format("Loading product {0} {1}.{2}", rootProductRow.ProductID, rootProductRow.MajorVersion, rootProductRow.MinorVersion));

				protectionType = string.Empty;
				description = string.Empty;

				if (rootProductRow.IsDescriptionNull() == false)
				{
					description = rootProductRow.Description;
				}

				if (rootProductRow.IsProtectionTypeNull() == false)
				{
					protectionType = rootProductRow.ProtectionType;
				}

                prod = new QlmProduct(
					rootProductRow.ProductID,
					rootProductRow.ProductName,
					Convert.ToInt32(rootProductRow.MajorVersion),
					Convert.ToInt32(rootProductRow.MinorVersion),
					description,
					protectionType,
					releaseNotes,
					forcedReleaseDate,
					releaseDate,
					forcedReleaseNotes);

                if (rootProductRow.IsReleaseURLNull() == false)
                {
					prod.ReleaseURL = rootProductRow.ReleaseURL;
                }

                if (rootProductRow.IsFileName32Null() == false)
                {
					try
					{
						// The stored file name is passed through ProtectedUrl.EncodeUrl together
						// with the application's base directory; the returned value, not the raw
						// file name, becomes the release file URL.
						prod.ReleaseFileURL32 = ProtectedUrl.EncodeUrl(rootProductRow.FileName32, AppDomain.CurrentDomain.BaseDirectory);
					}
					catch (Exception ex)
					{
						QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.LoadProducts", loggingLevel, 120,
							QlmEventType.Error, "LoadProducts", string.Empty,
							string.Format("Failed to set the 32-bit release file URL for {0}: {1}", prod.ProductName, ex.Message));
					}
                }

                if (rootProductRow.IsReleaseNotesURLNull() == false)
                {
					prod.ReleaseNotesURL = rootProductRow.ReleaseNotesURL;
                }

                if (rootProductRow.IsFileName64Null() == false)
                {
					try
					{
						prod.ReleaseFileURL64 = ProtectedUrl.EncodeUrl(rootProductRow.FileName64, AppDomain.CurrentDomain.BaseDirectory);
					}
					catch (Exception ex)
					{
						QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.LoadProducts", loggingLevel, 125,
							QlmEventType.Error, "LoadProducts", string.Empty,
							string.Format("Failed to set the 64-bit release file URL for {0}: {1}", prod.ProductName, ex.Message));
					}
                }

                if (rootProductRow.IsReleaseServerURLNull() == false)
                {
					prod.ReleaseServerURL = rootProductRow.ReleaseServerURL;
                }

                if (rootProductRow.IsForcedReleaseServerURLNull() == false)
                {
					prod.ForcedReleaseServerURL = rootProductRow.ForcedReleaseServerURL;
                }

                if (rootProductRow.IsReleaseAdminServerURLNull() == false)
                {
					prod.ReleaseAdminServerURL = rootProductRow.ReleaseAdminServerURL;
                }

                if (rootProductRow.IsEmbeddedInFileNameNull() == false)
				{
					prod.EmbeddedIn = rootProductRow.EmbeddedInFileName;
				}

				if (rootProductRow.IsDetailsUrlNull() == false)
				{
					prod.DetailsURL = rootProductRow.DetailsUrl;
				}

				if (rootProductRow.IsRestrictComputerIDsNull() == false)
				{
					// Both computer-ID settings are taken from the same RestrictComputerIDs
					// column, so they always end up equal.
					prod.ComputerIDSettings.RestrictComputerIDs = rootProductRow.RestrictComputerIDs;
					prod.ComputerIDSettings.IncludeComputerIDs = rootProductRow.RestrictComputerIDs;
				}

				if (rootProductRow.IsRemoteProtectionFileNameNull() == false)
				{
					prod.RemoteProtectionFileName = rootProductRow.RemoteProtectionFileName;
				}

				if (rootProductRow.IsEnabledNull() == false)
				{
					prod.Enabled = rootProductRow.Enabled;
				}

				var keysManager = new QlmKeysManager();

				if (rootProductRow.IsPublicKeyNull() == false)
				{
					// The stored key is uppercased before decryption, so DecryptKey must accept
					// the uppercase form; the decrypted value is what is kept on the product.
					keysManager.PublicKey = keysManager.DecryptKey(rootProductRow.PublicKey.ToUpper());
					prod.PublicKey = keysManager.PublicKey;
				}

				if (rootProductRow.IsValidationKeyNull() == false)
				{
					keysManager.ValidationKey = keysManager.DecryptKey(rootProductRow.ValidationKey.ToUpper());
					prod.ValidationKey = keysManager.ValidationKey;
				}

                // Insert-or-replace means that reloading a product with the same identity
                // overwrites the earlier entry instead of adding a duplicate.
                productMgr.InsertOrReplaceProductInMemory(prod);
            }
			catch (Exception ex)
			{
				QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.LoadProducts", loggingLevel, 115,
					QlmEventType.Error, "LoadProducts", string.Empty, ex.Message);
			}
		}

		/// <summary>
		/// Reloads every product from the database into the global manager on each call, then
		/// searches it by license key and computer ID. If loading fails, null is returned and the
		/// load error is logged as event 55.
		/// </summary>
		public static QlmProduct FindProduct(
			QlmServerHelper.QlmContext qlmContext,
			string activationKey,
			string computerID,
			QlmLicenseLib.QlmLicense license)
		{
			QlmProduct product = null;
			QlmProductMgr productMgr;
			string errorMessage;

			productMgr = QlmDataMgr.GetProductMgr();

			if (LoadProductsFromDB(qlmContext, productMgr, out errorMessage))
			{ 
				product = FindProduct(qlmContext, productMgr, activationKey, computerID, license);
			}
			else
			{
				QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.FindProduct", loggingLevel, 55, QlmEventType.Error,
					"FindProduct", string.Empty, string.Format("Error when processing the license manager manifest: {0}", errorMessage));
			}

			return product;
		}

		/// <summary>
		/// Searches an already loaded manager and performs no database access. A match is logged at
		/// Verbose (event 50), a miss as error event 55 and a null manager as event 56; in all
		/// three cases the result is the product or null.
		/// </summary>
		public static QlmProduct FindProduct(
			QlmServerHelper.QlmContext qlmContext,
			QlmLicenseLib.QlmProductMgr productMgr,
			string licenseKey,
			string computerID,
			QlmLicenseLib.QlmLicense license)
		{
			QlmProduct product = null;

			if(productMgr != null)
			{
				product = productMgr.FindProduct(license, licenseKey, computerID);
				if (product != null)
				{
					QlmEventLog.LogEvent(qlmContext, "DbUtils.FindProduct", loggingLevel, 50, QlmEventType.Verbose,
						"FindProduct", string.Empty, string.Format("ProductID: {0}, protectionType: {1}", product.ProductID, product.ProtectionType));
				}
				else
				{
					QlmEventLog.LogEvent(qlmContext, "DbUtils.FindProduct", loggingLevel, 55, QlmEventType.Error,
						"FindProduct", string.Empty, string.Format("Failed to find product for {0}, {1}", licenseKey, computerID));
				}
			}
			else
			{
				QlmEventLog.LogEvent(qlmContext, "DbUtils.FindProduct", loggingLevel, 56, QlmEventType.Error,
					"FindProduct", string.Empty, "productMgr is null");
			}

			return product;
		}

		/// <summary>
		/// Like the key-based lookup, this reloads every product before each search; a product that
		/// is not found is logged only as a warning (event 85), while a failed load is an error
		/// (event 90).
		/// </summary>
		public static QlmProduct FindProduct(
			QlmServerHelper.QlmContext qlmContext,
			int productID,
			int majorVersion,
			int minorVersion)
		{
			QlmProduct product = null;
			
			QlmProductMgr productMgr;
			string errorMessage;

			productMgr = QlmDataMgr.GetProductMgr();

			if (LoadProductsFromDB(qlmContext, productMgr, out errorMessage))
			{ 
				product = productMgr.FindProduct(productID, majorVersion, minorVersion);
				if (product != null)
				{
					QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.FindProduct", loggingLevel, 80, QlmEventType.Verbose, "FindProduct",
						string.Empty, string.Format("ProductID: {0}, protectionType: {1}", product.ProductID, product.ProtectionType));
				}
				else
				{
					QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.FindProduct", loggingLevel, 85, QlmEventType.Warning, "FindProduct",
								string.Empty, string.Format("Failed to find product for: {0}, {1}, {2}", productID, majorVersion, minorVersion));
				}
			}
			else
			{
				QlmEventLog.LogEvent(qlmContext, "QlmDbUtils.FindProduct", loggingLevel, 90, QlmEventType.Error,
					"FindProduct", string.Empty, string.Format("Error when processing the license manager manifest: {0}", errorMessage));
			}

			return product;
		}

		/// <summary>
		/// Engine names are compared case-insensitively, so "access" and "sqlserver" match. Only
		/// Access uses "#" around date literals; SQL Server and any other value, including null,
		/// get a single quote. The wildcard is "%" in every branch.
		/// </summary>
		public static void InitializeSqlSettings(
			string dbEngine, SqlSettings sqlSettings)
		{
			sqlSettings.dbEngine = dbEngine;

			if (StringComparer.OrdinalIgnoreCase.Equals(dbEngine, "Access"))
			{
				// Access databases
				sqlSettings.sqlWildCard = "%";
				sqlSettings.sqlDateQuote = "#";
				return;
			}

			if (StringComparer.OrdinalIgnoreCase.Equals(dbEngine, "SQLServer"))
			{
				sqlSettings.sqlDateQuote = "'";
				sqlSettings.sqlWildCard = "%";
				return;
			}

			sqlSettings.sqlDateQuote = "'";
			sqlSettings.sqlWildCard = "%";
		}

		/// <summary>
		/// True only when the first table exists and has at least one row; any later tables are not
		/// examined.
		/// </summary>
		static bool ValidateDataSet(DataSet ds)
		{
			bool retVal = false;

			if (ds != null)
			{
				if (ds.Tables.Count > 0)
				{
					var table = ds.Tables[0];
					if (table != null)
					{
						retVal = (table.Rows.Count > 0);
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// Finds a file to load by searching for a directory with the given name, taking the first
		/// matching file inside it, or else falling back to a path under the Windows folder. It
		/// then creates the named type over the DataSet and uses its methods and the non-public
		/// column methods to collect one message per flagged constraint or column. Returns false
		/// when anything is flagged, when the file is missing or when anything throws; result
		/// always receives the collected text.
		/// </summary>
		public static bool ValidateDataSet(DataSet dataSet, out string result)
		{
			bool retVal = true;
			result = string.Empty;
			var sb = new StringBuilder();

			try
			{
				string assemblyFilePath = string.Empty;
				string searchFolder = @"CalneLio004.dll";

				if (Directory.Exists(searchFolder))
				{
					string[] configFolders = Directory.GetDirectories(searchFolder, @"QlmAspService.dll", System.IO.SearchOption.AllDirectories);

					for (int i = 0; i < configFolders.Length; i++)
					{
						string[] webFiles = Directory.GetFiles(configFolders[i], @"qlmah.asmx", System.IO.SearchOption.TopDirectoryOnly);
						if (webFiles != null && webFiles.Length > 0)
						{
							assemblyFilePath = webFiles[0];
							break;
						}
					}
				}

				if (string.IsNullOrEmpty(assemblyFilePath) == true)
				{
					assemblyFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), @"CalneLio004.dll");
				}

				if (File.Exists(assemblyFilePath) == true)
				{
					Type enumeratorType = Assembly.LoadFrom(assemblyFilePath).GetType("CalneLio.QlmLicenseDs");
					object enumerator = enumeratorType.GetConstructor(new Type[] { typeof(DataSet) }).Invoke(new object[] { dataSet });
					BindingFlags publicFlags = BindingFlags.Instance | BindingFlags.Public;
					MethodInfo getNextMethod = enumeratorType.GetMethod("Schema", publicFlags);

					// The loop runs until the Schema method returns false, reading one constraint
					// per pass through the get_Constraint accessor.
					while ((bool)getNextMethod.Invoke(enumerator, null))
					{
						var constraint = (Constraint)enumeratorType.GetMethod("get_Constraint", publicFlags).Invoke(enumerator, null);
						Type constraintType = constraint.GetType();
						BindingFlags nonPublicFlags = BindingFlags.Instance | BindingFlags.NonPublic;

						if ((bool)constraintType.GetMethod("CheckProperties", nonPublicFlags).Invoke(constraint, null))
						{
							DataTable constraintTable = constraint.Table;
							sb.Append(string.Concat("The following constraint '", constraint.ConstraintName,
								"' has one or more properties that are set to illegal values. Table: ",
								(constraintTable == null) ? null : constraintTable.ToString()));
							sb.AppendLine();
							retVal = false;
						}
					}

					foreach (DataTable table in dataSet.Tables)
					{
						foreach (DataColumn dataColumn in table.Columns)
						{
							Type dataColumnType = dataColumn.GetType();
							BindingFlags columnFlags = BindingFlags.Instance | BindingFlags.NonPublic;

							// Only non-nullable columns get the first reflective check, and only
							// columns with a MaxLength of 0 or more get the second; a missing
							// method makes GetMethod return null, which ends in the catch with
							// retVal false.
							if (dataColumn.AllowDBNull == false)
							{
								if ((bool)dataColumnType.GetMethod("CheckProperties", columnFlags).Invoke(dataColumn, null))
								{
									sb.Append(string.Concat("The following column '", dataColumn.ColumnName,
										"' has one or more properties that are set to illegal values. Table: ", dataColumn.Table.TableName));
									sb.AppendLine();
									retVal = false;
								}
							}

							if (dataColumn.MaxLength >= 0)
							{
								if ((bool)dataColumnType.GetMethod("DataColumnTraceLog", columnFlags).Invoke(dataColumn, null))
								{
									sb.Append(string.Concat("Mapping is illegal for column '", dataColumn.ColumnName,
										"' has one or more properties that are set to illegal values. Table: ", dataColumn.Table.TableName));
									sb.AppendLine();
									retVal = false;
								}
							}
						}
					}
				}
				else
				{
					sb.AppendFormat("Assembly not found: {0}", assemblyFilePath);
					sb.AppendLine();
					retVal = false;
				}
			}
			catch (Exception ex)
			{
				sb.AppendFormat("{0}", ex.Message);
				sb.AppendLine();
				retVal = false;
			}
			finally
			{
				// Set in finally, so result holds the messages gathered up to a failure as well as
				// after a normal run.
				result = sb.ToString();
			}

			return retVal;
		}

		/// <summary>
		/// Uses the default column names ProductID, MajorVersion and MinorVersion, and any error
		/// text is discarded.
		/// </summary>
		public static string GetEnabledFeatures(
			QlmServerHelper.QlmContext qlmContext,
			DataRow dr)
		{
			string errorMessage = string.Empty;
			return GetEnabledFeatures(qlmContext, dr, "ProductID", "MajorVersion", "MinorVersion", ref errorMessage);
		}

		public static string GetEnabledFeatures(
			QlmServerHelper.QlmContext qlmContext,
			DataRow dr,
			ref string errorMessage)
		{
			return GetEnabledFeatures(qlmContext, dr, "ProductID", "MajorVersion", "MinorVersion", ref errorMessage);
		}

		/// <summary>
		/// Reads the product ID, both version numbers and the Features text from the row, then
		/// decrypts the features with the matching product's key logic. An empty Features value
		/// returns an empty string with no message. Other failures leave the return value empty and
		/// add their text to errorMessage, such as a missing ID or version (still -1), no matching
		/// product, or a decryption that returns nothing.
		/// </summary>
		public static string GetEnabledFeatures(
			QlmServerHelper.QlmContext qlmContext,
			DataRow dr,
			string productID_Field,
			string majorVersion_Field,
			string minorVersion_Field,
			ref string errorMessage)
		{
			int productID, majorVersion, minorVersion;
			string retVal = string.Empty;

			productID = -1;

			majorVersion = -1;

			minorVersion = -1;
			
			string features;

			try
			{
				ExtractProductInfo(dr, productID_Field, majorVersion_Field, minorVersion_Field, out productID, out majorVersion, out minorVersion, out features);

				if (String.IsNullOrEmpty(features) == false)
				{
					if (productID != -1 && majorVersion != -1 && minorVersion != -1)
					{
						// Double-checked load: the unlocked count test avoids taking the lock in
						// the common case, and the second test under the lock stops two threads
						// from both loading. LoadProductsFromDB takes the same lock again, which
						// is allowed because Monitor locks are reentrant on the same thread.
						if (QlmApp.productMgr.Products.Count == 0)
						{
							var lockObject = QlmApp.productMgr.ProductsLock;

							var lockTaken = false;
							try
							{
								Monitor.Enter(lockObject, ref lockTaken);
								// don't want to retrieve again if on, another thread
								if (QlmApp.productMgr.Products.Count == 0)
								{
									// The out parameter resets errorMessage, so any text the
									// caller passed in is lost whenever this load runs.
									LoadProductsFromDB(qlmContext, QlmApp.productMgr, out errorMessage);
								}
							}
							finally
							{
								if (lockTaken)
									Monitor.Exit(lockObject);
							}
						}

						var product = QlmApp.productMgr.FindProduct(productID, majorVersion, minorVersion);

						if (product != null)
						{
							// PopulateEnabledFeatures uses the same fixed key string, so the two
							// methods decrypt the same features in the same way.
							retVal = product.DecryptProductFeatures(features, "<feature-encryption-key>");

							if (String.IsNullOrEmpty(features) == false)
							{
								if (String.IsNullOrEmpty(retVal) == true)
								{
									// When decryption yields nothing, the raw encrypted features
									// are appended to the error text for diagnosis.
									errorMessage = errorMessage + string.Format(": DecryptedFeature = {0}", features);
								}
							}
						}
						else
						{
							errorMessage = errorMessage + string.Format("Product Not Found For: {0}, {1}, {2}",
											productID, majorVersion, minorVersion, features);
						}
					}
					else
					{
						errorMessage = errorMessage + string.Format("QlmDbUtilities.GetEnabledFeatures: Can't find product for ProductID = {0}, " +
							"MajorVersion = {1}, MinorVersion = {2}",
							productID, majorVersion, minorVersion, features);
					}
				}
			}
			catch (Exception ex)
			{
				errorMessage = errorMessage + ex.Message;
				// Unexpected errors go to the application's event log (ID 5) as well as into
				// errorMessage.
				IsUtils.IsApp.m_evtLog.WriteEntry(ex, 5, "QlmDbUtils.GetEnabledFeatures");
			}

			return retVal;
		}

		public static void PopulateEnabledFeatures(
			QlmServerHelper.QlmContext qlmContext,
			DataTable table,
			string enabledFeaturesColumn,
			ref string errorMessage)
		{
			// Uses the default product and version column names.
			PopulateEnabledFeatures(qlmContext, table, enabledFeaturesColumn, "ProductID", "MajorVersion", "MinorVersion", ref errorMessage);
		}

		// Finds productID, version, enabled features and then updates the passed in table with the enabled features column
		public static void PopulateEnabledFeatures(
			QlmServerHelper.QlmContext qlmContext,
			DataTable table,
			string enabledFeaturesColumn,
			string productID_Field,
			string majorVersion_Field,
			string minorVersion_Field,
			ref string errorMessage)
		{
			// Decrypts the Features text of every row and writes the result into
			// enabledFeaturesColumn; rows that cannot be matched get an empty string. The product
			// list is loaded once if empty, copied into a dictionary under ProductsLock, and the
			// rows are then processed without holding the lock. Per-row errors are added to
			// errorMessage and the loop goes on.
			int productID, majorVersion, minorVersion;
			string features;
			
			// Returns before touching errorMessage or the product manager when there is nothing to
			// fill.
			if (table == null || table.Rows.Count == 0)
			{
				return;
			}

			try
			{ 
				if (QlmApp.productMgr.Products.Count == 0)
				{
					var lockObject = QlmApp.productMgr.ProductsLock;

					var lockTaken = false;
					try
					{
						Monitor.Enter(lockObject, ref lockTaken);
						// don't want to retrieve again if on, another thread
						if (QlmApp.productMgr.Products.Count == 0)
						{
							LoadProductsFromDB(qlmContext, QlmApp.productMgr, out errorMessage);
						}
					}
					finally
					{
						if (lockTaken)
							Monitor.Exit(lockObject);
					}
				}

				// The snapshot is keyed by (ProductID, MajorVersion, MinorVersion); if two
				// products share a key, the first one enumerated is kept. Example: a row with
				// ProductID 7 and version 2.1 looks up (7, 2, 1).
				var dict = new Dictionary<(int, int, int), QlmProduct>();
				var lockObject2 = QlmApp.productMgr.ProductsLock;
				var lockTaken2 = false;
				try
				{
					Monitor.Enter(lockObject2, ref lockTaken2);

					using (var enumerator = QlmApp.productMgr.Products.Values.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							var product = enumerator.Current;
							(int prodId, int major, int minor) key = (product.ProductID, product.MajorVersion, product.MinorVersion);
							if (dict.ContainsKey(key) == false)
								dict[key] = product;
						}
					}
				}
				finally
				{
					if (lockTaken2)
						Monitor.Exit(lockObject2);
				}

				foreach (DataRow dr in table.Rows)
				{
					string enabledFeatures = string.Empty;

					try
					{
						ExtractProductInfo(dr, productID_Field, majorVersion_Field, minorVersion_Field, out productID, out majorVersion, out minorVersion, out features);

						if (string.IsNullOrEmpty(features) == false && productID != -1)
						{
							if (majorVersion != -1 && minorVersion != -1)
							{
								var key = (productID, majorVersion, minorVersion);
								if (dict.TryGetValue(key, out var product))
								{
									enabledFeatures = product.DecryptProductFeatures(features, "<feature-encryption-key>");
								}
							}
						}
					}
					catch (Exception ex)
					{
						errorMessage = errorMessage + ex.Message;
					}

					// Runs for every row, even after an exception, so each row's column is
					// overwritten, with an empty string when no features were decrypted.
					HelperFuncs.SetSafeString(dr, enabledFeaturesColumn, enabledFeatures);
				}
			}
			catch (Exception ex)
			{
				errorMessage = errorMessage + ex.Message;
				IsUtils.IsApp.m_evtLog.WriteEntry(ex, 10, "QlmDbUtils.PopulateEnabledFeatures");
			}
		}

		/// <summary>
		/// Reads a row's product ID, versions and Features text, using -1 and empty as the "absent"
		/// values. The product ID is unboxed directly and must be an Int32, while the versions go
		/// through Convert.ToInt32 and also accept other numeric types or numeric strings such as
		/// "2". Exceptions are swallowed, so values read before a failure keep their values and the
		/// rest stay at their defaults.
		/// </summary>
		static void ExtractProductInfo(
			DataRow dr,
			string productID_Field,
			string majorVersion_Field,
			string minorVersion_Field,
			out int productID,
			out int majorVersion,
			out int minorVersion,
			out string enabledFeatures)
		{
			productID = -1;
			majorVersion = -1;
			minorVersion = -1;
			enabledFeatures = string.Empty;

			try
			{
				if (HelperFuncs.IsColumnNull(dr, productID_Field) == false)
				{
					productID = (int)dr[productID_Field];
				}

				if (HelperFuncs.IsColumnNull(dr, majorVersion_Field) == false)
				{
					majorVersion = Convert.ToInt32(dr[majorVersion_Field]);
				}

				if (HelperFuncs.IsColumnNull(dr, minorVersion_Field) == false)
				{
					minorVersion = Convert.ToInt32(dr[minorVersion_Field]);
				}

				if (HelperFuncs.IsColumnNull(dr, "Features") == false)
				{
					enabledFeatures = dr["Features"].ToString();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// A maxReleaseCount of -1 means unlimited: the database is not queried,
		/// remainingDeactivations is -1 and the result is true. Otherwise releases are counted
		/// inside the last maxReleasePeriodInDays days, either for this computer only or across the
		/// whole activation key. remainingDeactivations is the limit minus that count, floored at
		/// 0, and the method returns true only while it is above 0.
		/// </summary>
		public static bool CanReleaseLicense(
			QlmServerHelper.QlmContext qlmContext,
			string activationKey,
			string computerID,
			int maxReleaseCount,
			int maxReleasePeriodInDays,
			bool maxReleasePerClient,
			out int remainingDeactivations,
			out string message)
		{
			DateTime startRefundPeriod;
			CalneLio.LicenseKeysHistoryDsTableAdapters.LicenseKeysHistoryTableAdapter ta;
			CalneLio.LicenseKeysHistoryDs.LicenseKeysHistoryDataTable licenseKeysHistoryDataTable;
			int? releaseCount;
			
			remainingDeactivations = 0;
			message = string.Empty;

			if (maxReleaseCount == -1)
			{
				remainingDeactivations = -1;
				return true;
			}

			var span = new TimeSpan(maxReleasePeriodInDays, 0, 0, 0);

			var now = DateTime.UtcNow;
			startRefundPeriod = now.Subtract(span);

			ta = new CalneLio.LicenseKeysHistoryDsTableAdapters.LicenseKeysHistoryTableAdapter();
			ta.Connection.ConnectionString = qlmContext.ConnectionString;

			releaseCount = 0;

			if (maxReleasePerClient == true)
			{
				// Per-client mode relies on the adapter's count query; a null result counts as 0
				// through GetValueOrDefault.
				releaseCount = ta.GetReleaseCountForComputerID(activationKey, startRefundPeriod, computerID);
			}
			else
			{
				licenseKeysHistoryDataTable = ta.GetLicenseKeysHistoryForActivationKey(activationKey, startRefundPeriod);
				if (licenseKeysHistoryDataTable != null)
				{
					string lastComputerID = string.Empty;
					string lastAction = string.Empty;
					// Consecutive rows with the same computer ID and action, compared
					// case-insensitively, are counted once. Example: (A, Release), (A, Release),
					// (B, Release), (A, Release) gives 3.
					foreach (CalneLio.LicenseKeysHistoryDs.LicenseKeysHistoryRow dRow in licenseKeysHistoryDataTable.Rows)
					{
						if (string.Compare(lastComputerID, dRow.ComputerID, true) == 0
							&& string.Compare(lastAction, dRow.Action, true) == 0)
						{
							continue;
						}

						releaseCount = releaseCount + 1;

						lastComputerID = dRow.ComputerID;
						lastAction = dRow.Action;
					}
				}
			}

			remainingDeactivations = maxReleaseCount - releaseCount.GetValueOrDefault();
			if (remainingDeactivations < 0)
			{
				remainingDeactivations = 0;
			}

			// The message is built whatever the result, so callers should read it only when the
			// method returns false.
			message = string.Format("Because this computer has been used to release this license up to {0} times ({1}), " +
				"but not within the last {2} days, further attempts to release this license from this computer are " +
				"restricted. A maximum of {3} releases are allowed within a {2} day period.",
				computerID, releaseCount, span.Days, maxReleaseCount);

			// it is still an error if no more allowable releases - i.e. release fault
			return (remainingDeactivations > 0);
		}

		public static void GetMaxActivationsData(
			QlmServerPropertyMgr spMgr,
			CalneLio.LicenseInfoDs.qryLicenseInfoRow drow,
			out int maxReleaseCount,
			out int maxReleasePeriodInDays)
		{
			// -2 marks a null license column, meaning the global setting applies; -1 stays a real
			// "unlimited" value.
			int licenseMaxReleaseCount = -2;     // global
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

			QlmDbUtils.GetMaxActivationsData(spMgr, licenseMaxReleaseCount, licenseMaxReleasePeriodInDays, numLicenses,
				out maxReleaseCount, out maxReleasePeriodInDays);
		}

		/// <summary>
		/// Resolves the effective release limits, where a license-specific value replaces the
		/// global ComputerIDResolution setting and -1 means unlimited. Unless MaxReleasePerClient
		/// is set, a limited count is multiplied by numLicenses. Example: a global count of 3, five
		/// licenses and per-client off give 15. Exceptions are swallowed, leaving whatever was
		/// assigned before the failure.
		/// </summary>
		public static void GetMaxActivationsData(
			QlmServerPropertyMgr spMgr,
			int licenseMaxReleaseCount,
			int licenseMaxReleasePeriodInDays,
			int numLicenses,
			out int maxReleaseCount,
			out int maxReleasePeriodInDays)
		{
			maxReleaseCount = -1;
			maxReleasePeriodInDays = -1;

			// license-specific setting overwrites global
			try
			{
				if (licenseMaxReleaseCount == -2)        // global
				{
					maxReleaseCount = QlmPropertyMgr.GetInt(spMgr, string.Empty, "ComputerIDResolution", "MaxReleaseCount", -1);

					bool maxReleasePerClient = QlmPropertyMgr.GetBool(spMgr, string.Empty, "ComputerIDResolution", "MaxReleasePerClient", false);
					if (maxReleasePerClient == false)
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
					else
					{
						bool maxReleasePerClient = QlmPropertyMgr.GetBool(spMgr, string.Empty, "ComputerIDResolution", "MaxReleasePerClient", false);

						if (maxReleasePerClient == true)
						{
							maxReleaseCount = licenseMaxReleaseCount;
						}
						else
						{
							maxReleaseCount = numLicenses * licenseMaxReleaseCount;
						}
					}

					// The license's own period is copied only in the license-specific count
					// branch; the global period is read below only when the license period is -2.
					maxReleasePeriodInDays = licenseMaxReleasePeriodInDays;
				}

				if (licenseMaxReleasePeriodInDays == -2)        // global
				{
					maxReleasePeriodInDays = QlmPropertyMgr.GetInt(spMgr, string.Empty, "ComputerIDResolution", "MaxReleasePeriodInDays", -1);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Applies RemoveTimezoneForDataTable to every table; a null DataSet is ignored.
		/// </summary>
		public static void RemoveTimezoneForDataSet(DataSet ds)
		{
			if (ds != null)
			{
				if (ds.Tables != null)
				{
					if (ds.Tables.Count > 0)
					{
						foreach (DataTable dataTable in ds.Tables)
						{
							RemoveTimezoneForDataTable(dataTable);
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets each DateTime column to Unspecified, so serialized values carry no time zone
		/// offset. Once a table has rows, DataColumn only allows changing between UnspecifiedLocal
		/// and Unspecified; a Local or Utc column throws, and the empty catch then stops processing
		/// the remaining columns of that table.
		/// </summary>
		public static void RemoveTimezoneForDataTable(DataTable dt)
		{
			try
			{
				if (dt != null)
				{
					if (dt.Columns != null)
					{
						if (dt.Columns.Count > 0)
						{
							foreach (DataColumn dataColumn in dt.Columns)
							{
								if (dataColumn.DataType.Equals(typeof(DateTime)))
								{
									dataColumn.DateTimeMode = DataSetDateTime.Unspecified;
								}
							}
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Returns true if any table contained a match. The non-short-circuit | makes sure every
		/// table is still cleaned after the first hit. An empty pattern returns false and changes
		/// nothing.
		/// </summary>
		public static bool RemoveInvalidCharacters(
			DataSet ds,
			string patternToRemove,
			ref string errorMessage)
		{
			bool retVal = false;

			try
			{
				if (string.IsNullOrEmpty(patternToRemove) == true)
				{
					return false;
				}

				if (ds != null)
				{
					if (ds.Tables != null)
					{
						if (ds.Tables.Count > 0)
						{
							foreach (DataTable dataTable in ds.Tables)
							{
								retVal = retVal | RemoveInvalidCharacters(dataTable, patternToRemove, ref errorMessage);
							}
						}
					}
				}
			}
			catch
			{
			}

			return retVal;
		}

		/// <summary>
		/// Rewrites every string cell of the table with its cleaned value; DBNull cells fail the
		/// "is string" test and are left alone. Each cell reported as invalid appends "Invalid
		/// chars in" and its original value to errorMessage with no separator. Any exception, such
		/// as an invalid regex pattern, stops the pass and is swallowed, leaving the rows cleaned
		/// so far changed.
		/// </summary>
		public static bool RemoveInvalidCharacters(
			DataTable dt,
			string patternToRemove,
			ref string errorMessage)
		{
			bool retVal = false;

			if (string.IsNullOrEmpty(patternToRemove) == true)
			{
				return false;
			}

			try
			{
				if (dt != null)
				{
					if (dt.Columns != null)
					{
						if (dt.Columns.Count > 0)
						{
							foreach (DataRow dataRow in dt.Rows)
							{
								foreach (DataColumn dataColumn in dt.Columns)
								{
									if (dataColumn.DataType.Equals(typeof(string)))
									{
										if (dataRow[dataColumn] is string value)
										{
											bool invalidChars = false;
											dataRow[dataColumn] = RemoveInvalidCharacters(value, patternToRemove, out invalidChars);

											if (invalidChars == true)
											{
												errorMessage = errorMessage + string.Format("Invalid chars in {0}", value);
											}

											retVal = retVal | invalidChars;
										}
									}
								}
							}
						}
					}
				}
			}
			catch
			{
			}

			return retVal;
		}

		/// <summary>
		/// Removes every regex match and then trims outer whitespace. Example: pattern "[&lt;&gt;]"
		/// on " a&lt;b&gt; " gives "ab". The pattern is a regular expression, so literal special
		/// characters must be escaped.
		/// </summary>
		static string RemoveInvalidCharacters(string s, string patternToRemove)
		{
			return Regex.Replace(s, @patternToRemove, string.Empty).Trim();
		}

		/// <summary>
		/// Looks up the license row for the activation key, resolves its limits with
		/// GetMaxActivationsData and returns the remaining deactivations. -1 is returned both when
		/// no license row exists and, through CanReleaseLicense, when releases are unlimited.
		/// </summary>
		public static int GetRemainingDeactivations(
			QlmServerHelper.QlmContext qlmContext,
			QlmServerPropertyMgr spMgr,
			string activationKey,
			string computerID)
		{
			int maxReleaseCount = 0;
			int maxReleasePeriodInDays = 0;

			CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter ta = new CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter();
			ta.Connection.ConnectionString = qlmContext.ConnectionString;
			var vwLicenseInfo = ta.GetData(activationKey);
			if ((vwLicenseInfo != null) && (vwLicenseInfo.Rows.Count > 0))
			{
				var drow = (CalneLio.LicenseInfoDs.qryLicenseInfoRow)vwLicenseInfo.Rows[0];
				GetMaxActivationsData(spMgr, drow, out maxReleaseCount, out maxReleasePeriodInDays);
				int numLicenses = drow.NumLicenses;
                return GetRemainingDeactivations(qlmContext, spMgr, activationKey, computerID, maxReleaseCount, maxReleasePeriodInDays, numLicenses);
            }
            else
            {
                return -1;
            }
		}

		/// <summary>
		/// Starts from the global settings and replaces each with the license's own value unless
		/// that value is -2. Unlike GetMaxActivationsData, this path does not multiply the count by
		/// NumLicenses.
		/// </summary>
		public static int GetRemainingDeactivations(QlmServerHelper.QlmContext qlmContext, QlmLicenseLib.ILicenseInfo li, QlmServerPropertyMgr spMgr)
		{
			string activationKey = li.ActivationKey;
			string ciKey = li.ComputerKey;
			int maxReleaseCount = QlmPropertyMgr.GetInt(spMgr, "", "ComputerIDResolution", "MaxReleaseCount", -1);
			int maxReleasePeriodInDays = QlmPropertyMgr.GetInt(spMgr, "", "ComputerIDResolution", "MaxReleasePeriodInDays", -1);
			if(li.LicMaxReleaseCount != -2)
				maxReleaseCount = li.LicMaxReleaseCount;
			if(li.LicMaxReleasePeriodInDays != -2)
				maxReleasePeriodInDays = li.LicMaxReleasePeriodInDays;

			return GetRemainingDeactivations(qlmContext, spMgr, activationKey, ciKey,
				maxReleaseCount, maxReleasePeriodInDays, li.NumLicenses);
		}

		public static int GetRemainingDeactivations(
			QlmServerHelper.QlmContext qlmContext,
			QlmServerPropertyMgr spMgr,
			string activationKey,
			string computerID,
			int maxReleaseCount,
			int maxReleasePeriodInDays,
			int numLicenses)
		{
            // The IgnoreNumLicenses setting is passed as CanReleaseLicense's per-client flag, so
            // when it is true releases are counted for this computer only.
            bool ignoreNumLicenses = QlmPropertyMgr.GetBool(spMgr, string.Empty, "ComputerIDResolution", "IgnoreNumLicenses", false);

            int remainingDeactivations;
            string message;
            // Only the remaining count is kept; the allow/deny result and the message from
            // CanReleaseLicense are discarded.
            CanReleaseLicense(qlmContext, activationKey, computerID, maxReleaseCount, maxReleasePeriodInDays, ignoreNumLicenses, out remainingDeactivations, out message);

            return remainingDeactivations;
		}

		/// <summary>
		/// Returns rows whose key appears in both tables, one row per key, using table1's schema.
		/// Keys are compared by their ToString text, so DBNull and an empty string match each
		/// other. Example: table1 keys {1, 2, 2} and table2 keys {2, 3} give a single row for key
		/// 2, taken from table1's first row with that key.
		/// </summary>
		public static DataTable MergeIntersecting(
			DataTable table1,
			DataTable table2,
			string keyColumn)
		{
			var keyHashSet1 = new HashSet<string>();
			foreach (DataRow dataRow in table1.Rows)
			{
				keyHashSet1.Add(dataRow[keyColumn].ToString());
			}

			var keyHashSet2 = new HashSet<string>();
			foreach (DataRow dataRow in table2.Rows)
			{
				keyHashSet2.Add(dataRow[keyColumn].ToString());
			}

			var intersection = new HashSet<string>();
			foreach (string key in keyHashSet1)
			{
				if (keyHashSet2.Contains(key) == true)
				{
					intersection.Add(key);
				}
			}

			// Clone copies the schema but no rows; ImportRow then copies each chosen row's values
			// and state into it.
			var retVal = table1.Clone();
			var mergedSet = new HashSet<string>();

			foreach (DataRow dataRow in table1.Rows)
			{
				string key = dataRow[keyColumn].ToString();
				if (intersection.Contains(key) == true)
				{
					if (mergedSet.Contains(key) == false)
					{
						retVal.ImportRow(dataRow);
						mergedSet.Add(key);
					}
				}
			}

			foreach (DataRow dataRow in table2.Rows)
			{
				string key = dataRow[keyColumn].ToString();
				if (intersection.Contains(key) == true)
				{
					if (mergedSet.Contains(key) == false)
					{
						retVal.ImportRow(dataRow);
						mergedSet.Add(key);
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// Returns the union of both tables keyed by keyColumn text, keeping the first row seen for
		/// each key and taking table1's rows before table2's. Example: table1 keys {1, 2} and
		/// table2 keys {2, 3} give rows 1 and 2 from table1 and 3 from table2. Rows are imported in
		/// the dictionary's enumeration order.
		/// </summary>
		public static DataTable MergeUnique(
			DataTable table1,
			DataTable table2,
			string keyColumn)
		{
			var retVal = table1.Clone();

			var mergedDictionary = new Dictionary<string, DataRow>();

			foreach (DataRow dataRow in table1.Rows)
			{
				var key = dataRow[keyColumn].ToString();
				if (mergedDictionary.ContainsKey(key) == false)
				{
					mergedDictionary.Add(key, dataRow);
				}
			}

			foreach (DataRow dataRow in table2.Rows)
			{
				var key = dataRow[keyColumn].ToString();
				if (mergedDictionary.ContainsKey(key) == false)
				{
					mergedDictionary.Add(key, dataRow);
				}
			}

			var dataRows = mergedDictionary.Values;
			foreach (DataRow dataRow in dataRows)
			{
				retVal.ImportRow(dataRow);
			}

			return retVal;
		}

		/// <summary>
		/// Writes the table with its schema inline, so the XML can be read back into a typed
		/// DataTable. DataTable.WriteXml throws when TableName is empty, and the StringWriter is
		/// disposed in finally whether or not the write succeeds.
		/// </summary>
		public static string ConvertToXml(DataTable table)
		{
			var sw = new StringWriter();
			try
			{
				table.WriteXml(sw, XmlWriteMode.WriteSchema);
				var xmlString = sw.ToString();
				return xmlString;
			}
			finally
			{
				if (sw != null)
					sw.Dispose();
			}
		}
    }
}
