/*
 * Wraps the SQL Server, OLE DB and ODBC ADO.NET providers behind one static factory whose
 * behaviour is chosen by two process-wide settings: the engine (sm_engine) and the SQL dialect
 * (sm_syntax). Initialize and InitializeSyntax set these. Every other method switches on the
 * engine and casts its base-class argument to that provider's type, so connections, commands and
 * adapters must be created and used under the same engine setting. For SQL Server, any "provider="
 * segment is removed from connection strings first. On non-Windows systems the OLE DB branches
 * return null or -1. The schema helpers build ALTER TABLE and DELETE statements by string
 * formatting and report execution failures through errorMessage rather than throwing.
 */
using System;
using System.Runtime.Versioning;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Data.Common;

using System.Data.OleDb;
using System.Data.Odbc;
using System.Data.SqlClient;

using QlmLicenseLib;
using QLMCommonLib;
using IsUtils;

namespace ZallaTra
{
	public class ZallaTraFactory
	{
		/// <summary>
		/// Selects which ADO.NET provider the factory methods create and cast to.
		/// </summary>
		public enum DbEngine
		{
			OleDb

		,	Sql

		,	Odbc
		}

		public static void Initialize(DbEngine engine)
		{
			sm_engine = engine;
		}

		/// <summary>
		/// Lowercases the text and matches substrings, with "sql" tested first: "MsSql" gives Sql
		/// and "OleOdbc" gives Odbc. Anything else, including plain "odbc", gives OleDb. A null
		/// argument throws at ToLower.
		/// </summary>
		public static void Initialize(string engine)
		{
			engine = engine.ToLower();
	
			if (-1 != engine.IndexOf("sql"))
			{
				sm_engine = DbEngine.Sql;
			}
			else if (-1 != engine.IndexOf("oleodbc"))
			{
				sm_engine = DbEngine.Odbc;
			}
			else
			{
				sm_engine = DbEngine.OleDb;
			}
		}

		/// <summary>
		/// Dialect that decides how AddColumn builds its statements and whether InitializeDataType
		/// rewrites type names.
		/// </summary>
		public enum SqlSyntax
		{
			Sql

		,	MsAccess
		}

		/// <summary>
		/// "sqlsyntax" is tested before "ms", so "MsSqlSyntax" gives Sql. An unrecognised string
		/// also gives Sql, not the MsAccess default held by the field.
		/// </summary>
		public static void InitializeSyntax(string syntax)
		{
			syntax = syntax.ToLower();
	
			if (-1 != syntax.IndexOf("sqlsyntax"))
			{
				sm_syntax = SqlSyntax.Sql;
			}
			else if (-1 != syntax.IndexOf("ms"))
			{
				sm_syntax = SqlSyntax.MsAccess;
			}
			else
			{
				sm_syntax = SqlSyntax.Sql;
			}
		}

		/// <summary>
		/// Current dialect: the value set by InitializeSyntax, or MsAccess if it was never called.
		/// </summary>
		public static SqlSyntax Syntax
		{
			get
			{
				return sm_syntax;
			}
		}

		/// <summary>
		/// Defaults that apply until Initialize or InitializeSyntax is called.
		/// </summary>
		static DbEngine sm_engine = DbEngine.OleDb;
		static SqlSyntax sm_syntax = SqlSyntax.MsAccess;

		public static string StripProviderFromConnectionString(string connectionString)
		{
			// The lazy match runs from "provider=" to the first ';' or the end and removes the
			// terminator too. For example, "Provider=SQLOLEDB;Data Source=x;" becomes "Data
			// Source=x;".
			return Regex.Replace(connectionString, "(provider=.*?)(;|$)", "", RegexOptions.IgnoreCase);
		}

		public static void StripProviderFromSqlConnection(SqlConnection connection)
		{
			// Only closed connections are edited, because SqlConnection refuses a ConnectionString
			// change while open. A null connection is ignored.
			if (null != connection && System.Data.ConnectionState.Closed == connection.State)
			{
				string connectionString = StripProviderFromConnectionString(connection.ConnectionString);

				if (connectionString != connection.ConnectionString)
				{
					connection.ConnectionString = connectionString;
				}
			}
		}

		/// <summary>
		/// Odbc and any unlisted engine value both produce an OdbcConnection.
		/// </summary>
		public static DbConnection CreateConnection(string connectionString)
		{
			switch (sm_engine)
			{
				case DbEngine.Sql:
					connectionString = StripProviderFromConnectionString(connectionString);
					return new SqlConnection(connectionString);

#pragma warning disable CA1416
				// OLE DB is Windows-only, so the platform check replaces the suppressed analyzer
				// warning. Callers get null elsewhere.
				case DbEngine.OleDb: return OperatingSystem.IsWindows() ? new OleDbConnection(connectionString) : null;
#pragma warning restore CA1416

				case DbEngine.Odbc:
				default: return new OdbcConnection(connectionString);
			}
		}

		public static DbCommand CreateCommand(DbConnection connection)
		{
			switch (sm_engine)
			{
				case DbEngine.Sql:
					{
						// The connection must be a SqlConnection. Otherwise the cast yields null,
						// the strip call ignores it, and CreateCommand throws a
						// NullReferenceException.
						var sqlConnection = connection as SqlConnection;
						StripProviderFromSqlConnection(sqlConnection);
						return sqlConnection.CreateCommand();
					}

#pragma warning disable CA1416
				case DbEngine.OleDb: return OperatingSystem.IsWindows() ? (connection as OleDbConnection).CreateCommand() : null;
#pragma warning restore CA1416

				case DbEngine.Odbc:
				default: return (connection as OdbcConnection).CreateCommand();
			}
		}

		/// <summary>
		/// Opens the command's connection if it is closed and leaves it open after the reader is
		/// returned, so the caller owns closing it.
		/// </summary>
		public static DbDataReader ExecuteReader(DbCommand command)
		{
			switch (sm_engine)
			{
				case DbEngine.Sql:

					{
						 SqlCommand sqlCommand = command as SqlCommand;
						// The provider is stripped before the connection is opened, because it can
						// no longer be changed afterwards.
						StripProviderFromSqlConnection(sqlCommand.Connection);

						if (System.Data.ConnectionState.Closed == sqlCommand.Connection.State)
						{
							sqlCommand.Connection.Open();
						}

						return sqlCommand.ExecuteReader();
					}

#pragma warning disable CA1416
				case DbEngine.OleDb:
					{
						if (!OperatingSystem.IsWindows()) return null;
						OleDbCommand oleDbCommand = command as OleDbCommand;
						if (System.Data.ConnectionState.Closed == oleDbCommand.Connection.State)
						{
							oleDbCommand.Connection.Open();
						}

						return oleDbCommand.ExecuteReader();
					}
#pragma warning restore CA1416

				case DbEngine.Odbc:
				default:
					{
						OdbcCommand odbcCommand = command as OdbcCommand;
						if (System.Data.ConnectionState.Closed == odbcCommand.Connection.State)
						{
							odbcCommand.Connection.Open();
						}

						return odbcCommand.ExecuteReader();
					}
			}
		}

		/// <summary>
		/// Unlike ExecuteReader, this does not open the connection, so it must already be open. On
		/// non-Windows the OLE DB path returns -1 without running anything.
		/// </summary>
		public static int ExecuteNonQuery(DbCommand command)
		{
			switch (sm_engine)
			{
				case DbEngine.Sql:
					{
						var sqlCommand = command as SqlCommand;
						StripProviderFromSqlConnection(sqlCommand.Connection);
						return sqlCommand.ExecuteNonQuery();
					}

#pragma warning disable CA1416
				case DbEngine.OleDb: return OperatingSystem.IsWindows() ? (command as OleDbCommand).ExecuteNonQuery() : -1;
#pragma warning restore CA1416

				case DbEngine.Odbc:
				default: return (command as OdbcCommand).ExecuteNonQuery();
			}
		}

		public static object ExecuteScalar(DbCommand command)
		{
			switch (sm_engine)
			{
				case DbEngine.Sql:
					{
						var sqlCommand = command as SqlCommand;
						StripProviderFromSqlConnection(sqlCommand.Connection);
						return sqlCommand.ExecuteScalar();
					}

#pragma warning disable CA1416
				case DbEngine.OleDb: return OperatingSystem.IsWindows() ? (command as OleDbCommand).ExecuteScalar() : null;
#pragma warning restore CA1416

				case DbEngine.Odbc:
				default: return (command as OdbcCommand).ExecuteScalar();
			}
		}

		public static DbDataAdapter CreateDataAdapter()
		{
			switch (sm_engine)
			{
				case DbEngine.Sql: return new SqlDataAdapter();
#pragma warning disable CA1416
				case DbEngine.OleDb: return OperatingSystem.IsWindows() ? new OleDbDataAdapter() : null;
#pragma warning restore CA1416
				case DbEngine.Odbc:
				default: return new OdbcDataAdapter();
			}
		}

		public static DbDataAdapter CreateDataAdapter(string command, string connectionString)
		{
			switch (sm_engine)
			{
				case DbEngine.Sql:
					connectionString = StripProviderFromConnectionString(connectionString);
					return new SqlDataAdapter(command, connectionString);
#pragma warning disable CA1416
				case DbEngine.OleDb: return OperatingSystem.IsWindows() ?  new OleDbDataAdapter(command, connectionString):null ;
#pragma warning restore CA1416
				case DbEngine.Odbc:
				default: return new OdbcDataAdapter(command, connectionString);
			}
		}

		/// <summary>
		/// For SQL Server, strips the provider from the select command's connection, when one is
		/// set, before the builder uses it.
		/// </summary>
		public static DbCommandBuilder CreateCommandBuilder(DbDataAdapter dataAdapter)
		{
			switch (sm_engine)
			{
				case DbEngine.Sql:
					{
						var sqlDataAdapter = dataAdapter as SqlDataAdapter;

						if (null != sqlDataAdapter.SelectCommand?.Connection)
							StripProviderFromSqlConnection(sqlDataAdapter.SelectCommand.Connection);
						return new SqlCommandBuilder(sqlDataAdapter);
					}

#pragma warning disable CA1416
				case DbEngine.OleDb: return OperatingSystem.IsWindows()?  new OleDbCommandBuilder(dataAdapter as OleDbDataAdapter):null;
#pragma warning restore CA1416
				case DbEngine.Odbc:
				default: return new OdbcCommandBuilder(dataAdapter as OdbcDataAdapter);
			}
		}

		/// <summary>
		/// Rewrites type names only for the Sql dialect, and only the first keyword found in the
		/// lowercased type is replaced. For example, "Boolean" becomes "bit", "number(10)" becomes
		/// "int(10)" and "thing" becomes "timestamp". Other dialects get the lowercased input back.
		/// </summary>
		static string InitializeDataType(SqlSyntax syntax, string type)
		{
			type = type.ToLower();
	
			if (SqlSyntax.Sql == syntax)
			{
				if (-1 != type.IndexOf("boolean"))
				{
					return type.Replace("boolean", "bit");
				}
				else if (-1 != type.IndexOf("number"))
				{
					return type.Replace("number", "int");
				}
				else if (-1 != type.IndexOf("datetime"))
				{
					return type.Replace("datetime", "DateTime");
				}
				else if (-1 != type.IndexOf("thing"))
				{
					return type.Replace("thing", "timestamp");
				}
				else if (-1 != type.IndexOf("DateTime"))
				{
					return type.Replace("DateTime", "DateTime");
				}
				else if (-1 != type.IndexOf("clob"))
				{
					return type.Replace("clob", "text");
				}
			}
	
			return type;
		}

		/// <summary>
		/// Builds a comma-separated key list: table "T" with columns {"a","b"} gives "ALTER TABLE T
		/// ADD PRIMARY KEY(a,b)". An empty array gives "PRIMARY KEY()", which the database rejects
		/// and which is reported through errorMessage.
		/// </summary>
		public static bool AddPrimaryKeys(DbConnection connection, string table, string[] columns, out string errorMessage)
		{
			int i = 0;
			StringBuilder query = new StringBuilder(string.Format("ALTER TABLE {0} ADD PRIMARY KEY(", table));
			int count = 0;

			bool bRet = false;

			if (DbEngine.Sql == sm_engine)
			{
				StripProviderFromSqlConnection(connection as SqlConnection);
			}

			errorMessage = string.Empty;

			using (DbCommand command = CreateCommand(connection))
			{
				for (i = 0; i < columns.Length; ++i)
				{
					if (0 != count)
					{
						query.Append(",");
					}

					query.Append(columns[i]);
				
					count++;
				}

				query.Append(")");

				command.CommandText = query.ToString();

				try
				{
					// This calls the command directly rather than the factory's ExecuteNonQuery,
					// so the connection must already be open. A closed connection surfaces as a
					// caught exception.
					command.ExecuteNonQuery();
					bRet = true;
				}
				catch(Exception ex)
				{
					errorMessage = ex.Message;
				}
			}

			return bRet;
		}

		/// <summary>
		/// Uses an empty constraint and disallows nulls.
		/// </summary>
		public static bool AddColumn(DbConnection connection, string table, string column, string type, string defaultValue, out string errorMessage)
		{
			return AddColumn(connection, table, column, type, defaultValue, string.Empty, out errorMessage);
		}

		public static bool AddColumn(DbConnection connection, string table, string column, string type, string defaultValue, string constraint, out string errorMessage)
		{
			return AddColumn(connection, table, column, type, defaultValue, constraint, false, out errorMessage);
		}

		/// <summary>
		/// With the Sql dialect, a non-empty default and allowNull false give, for example, "ALTER
		/// TABLE Users ADD COLUMN Age int NOT NULL DEFAULT '0'" from type "number". Otherwise the
		/// column is added as NULL. Single quotes in the default are doubled. Any failure returns
		/// false, with the exception text and the last query in errorMessage.
		/// </summary>
		public static bool AddColumn(DbConnection connection, string table, string column, string type, string defaultValue, string constraint, bool allowNull, out string errorMessage)
		{
			errorMessage = string.Empty;

			bool bRet = false;
			DbDataReader dataReader = null;

			string query = string.Empty;

			try
			{
				if (DbEngine.Sql == sm_engine)
				{
					StripProviderFromSqlConnection(connection as SqlConnection);
				}

				using (DbCommand command = CreateCommand(connection))
				{
					if (SqlSyntax.Sql == sm_syntax)
					{
						type = InitializeDataType(sm_syntax, type);
						
						if (!string.IsNullOrEmpty(defaultValue) && !allowNull)
						{
							query = $"ALTER TABLE {table} ADD COLUMN {column} {type} NOT NULL DEFAULT '{defaultValue.Replace("'", "''")}'";
						}
						else
						{
							query = $"ALTER TABLE {table} ADD COLUMN {column} {type} NULL";
						}
					}
					else
					{
						// The MsAccess dialect adds the bare column here, and the default is
						// applied by a separate statement below.
						query = $"ALTER TABLE {table} ADD COLUMN {column} {type}";
					}

					command.CommandText = query;

					try
					{
						// The statements run through the factory's ExecuteReader, which opens a
						// closed connection. The reader is closed in finally so the same command
						// and connection can run the next statement.
						dataReader = ExecuteReader(command);
					}
					finally
					{
						if (null != dataReader)
						{
							dataReader.Close();
						}
					}

					// Runs only after the column exists. The MsAccess path sets a default whenever
					// one is given, regardless of allowNull.
					if (SqlSyntax.MsAccess == sm_syntax)
					{
						if (!string.IsNullOrEmpty(defaultValue))
						{
							query = string.Format(@"ALTER TABLE {0} ALTER COLUMN {1} SET DEFAULT '{2}'", table, column, defaultValue.Replace("'", "''"));

							command.CommandText = query;

							try
							{
								dataReader = ExecuteReader(command);
							}
							finally
							{
								if (null != dataReader)
								{
									dataReader.Close();
								}
							}
						}
					}

					bRet = true;
				}
			}
			catch(Exception ex)
			{
				errorMessage = string.Format(@"Error: {0} Query: {1}", ex.Message, query);
				bRet = false;
			}

			return bRet;
		}

		/// <summary>
		/// Removes every row with DELETE FROM. As in AddPrimaryKeys, the connection must already be
		/// open, and errors are returned through errorMessage.
		/// </summary>
		public static bool TruncateTable(DbConnection connection, string tableName, out string errorMessage)
		{
			bool bRet = false;

			errorMessage = string.Empty;

			if (DbEngine.Sql == sm_engine)
			{
				StripProviderFromSqlConnection(connection as SqlConnection);
			}

			using (DbCommand command = CreateCommand(connection))
			{
				command.CommandText = string.Format(@"DELETE FROM {0}", tableName);

				try
				{
					command.ExecuteNonQuery();
					bRet = true;
				}
				catch(Exception ex)
				{
					errorMessage = ex.Message;
				}
			}

			return bRet;
		}
	}
}
