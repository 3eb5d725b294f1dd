/*
 * Builds ADO.NET connections, commands, readers, data adapters and command builders for one of
 * three providers (OLE DB, SQL Server or ODBC), chosen by a process-wide static engine setting,
 * and applies simple schema changes through them. Initialize or InitializeSyntax should run before
 * any object is created, because every factory method switches on the current static values and
 * casts its argument to the matching provider type. In the OLE DB branches, each method first
 * calls DebuggerAttachChecker.vyy() and returns null (or -1) when it is false. On the SQL Server
 * path, provider-removal helpers run on connection strings and connections before they are used.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Data;
using System.Web;
using System.Security.Cryptography;

using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Odbc;

namespace ZallaTra
{
	public class ZallaTraFactory
	{
		/// <summary>
		/// Selects which provider family every factory method below builds; a value is stored once
		/// in _dbEngine and read by all of them.
		/// </summary>
		public enum DbEngine
		{
			OleDb,
			Sql,
			Odbc
		}
		/// <summary>
		/// Shared by all callers in the process, so changing it affects objects created afterwards,
		/// and objects made under another engine will fail the casts in later calls.
		/// </summary>
		static DbEngine _dbEngine = DbEngine.OleDb;

		public static void Initialize(DbEngine engine)
		{
			_dbEngine = engine;
		}
		/// <summary>
		/// Matching is by substring after FilterNormalizer.wde, checked in order, so a string
		/// containing both tokens selects Sql; a string containing neither falls back to OleDb.
		/// </summary>
		public static void Initialize(string engine)
		{
			engine = FilterNormalizer.wde(engine);
			if (engine.IndexOf(StringTable.uza(34403))!=-1)
				_dbEngine = DbEngine.Sql;
			else if (engine.IndexOf(StringTable.uza(34331))!=-1)
				_dbEngine = DbEngine.Odbc;
			else
				_dbEngine = DbEngine.OleDb;
		}
		public enum SqlSyntax
		{
			Sql,
			MsAccess
		}
		/// <summary>
		/// Starts as MsAccess, but InitializeSyntax falls back to Sql when no token matches, so an
		/// unrecognised string gives a different result than never calling it.
		/// </summary>
		static SqlSyntax _sqlSyntax = SqlSyntax.MsAccess;

		/// <summary>
		/// The first token is checked before the second, so input containing both selects Sql.
		/// </summary>
		public static void InitializeSyntax(string syntax)
		{
			syntax = FilterNormalizer.wde(syntax);
			if (syntax.IndexOf(StringTable.uza(34556))!=-1)
				_sqlSyntax = SqlSyntax.Sql;
			else if (syntax.IndexOf(StringTable.uza(35165))!=-1)
				_sqlSyntax = SqlSyntax.MsAccess;
			else
				_sqlSyntax = SqlSyntax.Sql;

		}
		public static SqlSyntax Syntax
		{
			get { return _sqlSyntax; }
		}
		#region Provider specific methods
		/// <summary>
		/// The match stops at the first ';' after the provider value, so only the provider key and
		/// its separator are removed. For example, "Server=a;Provider=SQLOLEDB" becomes "Server=a;".
		/// </summary>
		public static string StripProviderFromConnectionString(string connectionString)
		{
			string returnValue = Regex.Replace(connectionString, @"PROVIDER=([^;]*);?", "", RegexOptions.IgnoreCase);
			return returnValue;
		}
		/// <summary>
		/// Only a non-null connection in the Closed state is considered; open or null connections
		/// are left untouched.
		/// </summary>
		public static void StripProviderFromSqlConnection(SqlConnection connection)
		{
			if (connection != null && connection.State == System.Data.ConnectionState.Closed)
			{
				string connString = StripProviderFromConnectionString(connection.ConnectionString);
				bool isConnectionStringSame = connString.Equals(connection.ConnectionString);
				if (isConnectionStringSame)
				{
					connection.ConnectionString = connString;
				}
			}
		}
		/// <summary>
		/// For Sql the provider key is removed first, because SqlConnection does not accept it;
		/// OleDb keeps the full string and Odbc gets it unchanged.
		/// </summary>
		public static System.Data.Common.DbConnection CreateConnection(string connectionString)
		{
			System.Data.Common.DbConnection conn;
            switch (_dbEngine)
			{
				case DbEngine.OleDb:
					// When vyy() is false the OleDb branch returns null instead of a connection,
					// so callers must handle a null result.
					if (!DebuggerAttachChecker.vyy())
					{
						conn = null;
					}
					else
					{
						conn = new OleDbConnection(connectionString);
					}
					break;

				case DbEngine.Sql:
					connectionString = StripProviderFromConnectionString(connectionString);
					conn = new SqlConnection(connectionString);
					break;

				case DbEngine.Odbc:
				default:
					conn = new OdbcConnection(connectionString);
					break;
			}
			return conn;
		}

		/// <summary>
		/// The connection must be the type matching the current engine; a failed as-cast leaves
		/// null and CreateCommand then throws NullReferenceException.
		/// </summary>
		public static System.Data.Common.DbCommand CreateCommand(System.Data.Common.DbConnection connection)
		{
			System.Data.Common.DbCommand command;
			switch (_dbEngine)
			{
				case DbEngine.OleDb:
					if (!DebuggerAttachChecker.vyy())
					{
						command = null;
					}
					else
					{
						OleDbConnection oleDbConnection = connection as OleDbConnection;
						command = oleDbConnection.CreateCommand();
					}
					break;

				case DbEngine.Sql:
					SqlConnection sqlConnection = connection as SqlConnection;
					StripProviderFromSqlConnection(sqlConnection);
					command = sqlConnection.CreateCommand();
					break;

				case DbEngine.Odbc:
				default:
					OdbcConnection odbcConnection = connection as OdbcConnection;
					command = odbcConnection.CreateCommand();
					break;
			}
			return command;
		}

		/// <summary>
		/// Every branch opens a Closed connection before executing, so callers may pass a command
		/// whose connection has not been opened; the caller owns the returned reader and its
		/// disposal.
		/// </summary>
		public static System.Data.Common.DbDataReader ExecuteReader(System.Data.Common.DbCommand command)
		{
            System.Data.Common.DbDataReader reader;
			switch (_dbEngine)
			{
				case DbEngine.OleDb:
					if (!DebuggerAttachChecker.vyy())
					{
						reader = null;
					}
					else
					{
						OleDbCommand oleDbCommand = command as OleDbCommand;
						if (oleDbCommand.Connection.State == System.Data.ConnectionState.Closed)
						{
							oleDbCommand.Connection.Open();
						}
						reader = oleDbCommand.ExecuteReader();
					}
					break;

				case DbEngine.Sql:
					SqlCommand sqlCommand = command as SqlCommand;
					StripProviderFromSqlConnection(sqlCommand.Connection);
					if (sqlCommand.Connection.State == System.Data.ConnectionState.Closed)
					{
						sqlCommand.Connection.Open();
					}
					reader = sqlCommand.ExecuteReader();
					break;

				case DbEngine.Odbc:
				default:
					OdbcCommand odbcCommand = command as OdbcCommand;
                    if (odbcCommand.Connection.State == System.Data.ConnectionState.Closed)
					{
						odbcCommand.Connection.Open();
					}
					reader = odbcCommand.ExecuteReader();
					break;
			}
			return reader;
		}

		/// <summary>
		/// Unlike ExecuteReader, this and ExecuteScalar never open the connection, so it must
		/// already be open.
		/// </summary>
		public static int ExecuteNonQuery(System.Data.Common.DbCommand command)
		{
			// Stays -1 in the OleDb branch when vyy() is false, which callers cannot tell apart
			// from a provider reporting -1 rows.
			int result = -1;
            switch (_dbEngine)
			{
				case DbEngine.OleDb:
					if (!DebuggerAttachChecker.vyy())
					{
						result = -1;
					}
					else
					{
						OleDbCommand oleDbCommand = command as OleDbCommand;
						result = oleDbCommand.ExecuteNonQuery();
					}
					break;

				case DbEngine.Sql:
					SqlCommand sqlCommand = command as SqlCommand;
					StripProviderFromSqlConnection(sqlCommand.Connection);
					result = sqlCommand.ExecuteNonQuery();
					break;

				case DbEngine.Odbc:
				default:
					OdbcCommand odbcCommand = command as OdbcCommand;
					result = odbcCommand.ExecuteNonQuery();
					break;
			}
			return result;
		}


		public static object ExecuteScalar(System.Data.Common.DbCommand command)
		{
			object result;
            switch (_dbEngine)
			{
				case DbEngine.OleDb:
					if (!DebuggerAttachChecker.vyy())
					{
						result = null;
					}
					else
					{
						OleDbCommand oleDbCommand = command as OleDbCommand;
						result = oleDbCommand.ExecuteScalar();
					}
					break;

				case DbEngine.Sql:
					SqlCommand sqlCommand = command as SqlCommand;
					StripProviderFromSqlConnection(sqlCommand.Connection);
					result = sqlCommand.ExecuteScalar();
					break;

				case DbEngine.Odbc:
				default:
					OdbcCommand odbcCommand = command as OdbcCommand;
					result = odbcCommand.ExecuteScalar();
					break;
			}
			return result;
		}

		/// <summary>
		/// Returns an adapter with no commands or connection; the caller must set SelectCommand and
		/// the others before Fill or Update.
		/// </summary>
		public static System.Data.Common.DbDataAdapter CreateDataAdapter()
		{
			System.Data.Common.DbDataAdapter adapter;
			switch (_dbEngine)
			{
				case DbEngine.OleDb:
					if (!DebuggerAttachChecker.vyy())
					{
						adapter = null;
					}
					else
					{
						adapter = new OleDbDataAdapter();
					}
					break;

				case DbEngine.Sql:
					adapter = new SqlDataAdapter();
					break;

				case DbEngine.Odbc:
				default:
					adapter = new OdbcDataAdapter();
					break;
			}
			return adapter;
		}
		/// <summary>
		/// The connection string gets the same Sql treatment as in CreateConnection, so one string
		/// with a provider key can be used for all engines.
		/// </summary>
		public static System.Data.Common.DbDataAdapter CreateDataAdapter(string command,string connectionString)
		{
			System.Data.Common.DbDataAdapter adapter;
			switch (_dbEngine)
			{
				case DbEngine.OleDb:
					if (!DebuggerAttachChecker.vyy())
					{
						adapter = null;
					}
					else
					{
						adapter = new OleDbDataAdapter(command,connectionString);
					}
					break;

				case DbEngine.Sql:
					connectionString = StripProviderFromConnectionString(connectionString);
					adapter = new SqlDataAdapter(command,connectionString);
					break;

				case DbEngine.Odbc:
				default:
					adapter = new OdbcDataAdapter(command,connectionString);
					break;
			}
			return adapter;
		}
		/// <summary>
		/// OleDb and Odbc use direct casts, which throw InvalidCastException on a mismatched
		/// adapter, while the Sql branch uses as and would fail on a null adapter when reading
		/// SelectCommand.
		/// </summary>
		public static System.Data.Common.DbCommandBuilder CreateCommandBuilder(System.Data.Common.DbDataAdapter dataAdapter)
		{
			System.Data.Common.DbCommandBuilder builder;
			switch (_dbEngine)
			{
				case DbEngine.OleDb:
					if (!DebuggerAttachChecker.vyy())
					{
						builder = null;
					}
					else
					{
						OleDbDataAdapter oleDbAdapter = (OleDbDataAdapter)dataAdapter;
						builder = new OleDbCommandBuilder(oleDbAdapter);
					}
					break;

				case DbEngine.Sql:
					SqlDataAdapter sqlAdapter = dataAdapter as SqlDataAdapter;
                    // The null-conditional check lets an adapter without a select command or
                    // connection reach the builder without calling the strip helper.
                    if (sqlAdapter.SelectCommand?.Connection != null)
					{
						StripProviderFromSqlConnection(sqlAdapter.SelectCommand.Connection);
					}
					builder = new SqlCommandBuilder(sqlAdapter);
					break;

				case DbEngine.Odbc:
				default:
					OdbcDataAdapter odbcAdapter = (OdbcDataAdapter)dataAdapter;
					builder = new OdbcCommandBuilder(odbcAdapter);
					break;
			}
			return builder;
		}

		/// <summary>
		/// Used only to adjust a column type string before it is written into ALTER TABLE text; for
		/// MsAccess syntax the value is returned after normalisation only.
		/// </summary>
		private static string GetQuotedString(SqlSyntax destType, string s)
		{
			s = FilterNormalizer.wde(s);
			if (destType != SqlSyntax.Sql)
			{
				return s;
			}
			// Checks run in a fixed order and return after the first token found, so at most one
			// kind of replacement is applied to a given string.
			int pos = s.IndexOf(StringTable.uza(35769));
			if (pos != -1)
			{
				return s.Replace(StringTable.uza(35769), StringTable.uza(35749));
			}
			pos = s.IndexOf(StringTable.uza(35742));
			if (pos != -1)
			{
				return s.Replace(StringTable.uza(35742), StringTable.uza(35713));
			}
			pos = s.IndexOf(StringTable.uza(35443));
			if (pos != -1)
			{
				return s.Replace(StringTable.uza(35443), StringTable.uza(35444));
			}
			pos = s.IndexOf(StringTable.uza(36674));
			if (pos != -1)
			{
				return s.Replace(StringTable.uza(36674), StringTable.uza(49029));
			}
			pos = s.IndexOf(StringTable.uza(35444));
			if (pos != -1)
			{
				return s.Replace(StringTable.uza(35444), StringTable.uza(35444));
			}
			pos = s.IndexOf(StringTable.uza(49038));
			if (pos != -1)
			{
				return s.Replace(StringTable.uza(49038), StringTable.uza(48760));
			}
			return s;
		}

		#endregion

		#region Additional Methods for configuration changes
		/// <summary>
		/// The table and column names are inserted into the SQL text as given, so they must already
		/// be valid identifiers for the target database; an empty columns array produces an empty
		/// key list.
		/// </summary>
		public static bool AddPrimaryKeys(System.Data.Common.DbConnection connection, string table, string[] columns, out string errorMessage)
		{
			bool result = false;
			errorMessage = string.Empty;
			bool isSqlServer;

			isSqlServer = (_dbEngine == DbEngine.Sql);

			if (isSqlServer)
			{
				StripProviderFromSqlConnection(connection as SqlConnection);
			}
			// The command is created outside the try block, so a failure or null result here is
			// not caught and reported through errorMessage.
			System.Data.Common.DbCommand command = CreateCommand(connection);

			StringBuilder sqlcommand = new StringBuilder();
			
			
			#region Create Table
			sqlcommand.Append("ALTER TABLE " + table + " ADD PRIMARY KEY (");
			// A separator from StringTable is placed only before the second and later columns, so
			// with columns "A" and "B" the list becomes A, separator, B.
			for (int i = 0; i < columns.Length; i++)
			{
				if (i > 0)
				{
					sqlcommand.Append(StringTable.uza(41571));
				}
				sqlcommand.Append(columns[i]);
			}
			sqlcommand.Append(StringTable.uza(41569));
			#endregion

			#region Issue command
			// Runs on the command directly rather than through ExecuteNonQuery, so the connection
			// must already be open.
			command.CommandText = sqlcommand.ToString();
			try
			{
				command.ExecuteNonQuery();
				result = true;
			}
			catch (Exception ex)
			{
				errorMessage = ExceptionFormatter.viw(ex);
			}
			#endregion

			return result;
		}
		public static bool AddColumn(System.Data.Common.DbConnection connection, string table, string column, string type, string defaultValue, out string errorMessage)
		{
			bool result = ZallaTraFactory.AddColumn(connection, table, column, type, defaultValue, string.Empty, out errorMessage);
			return result;
		}
		public static bool AddColumn(System.Data.Common.DbConnection connection, string table, string column, string type, string defaultValue, string constraint, out string errorMessage)
		{
			bool result = ZallaTraFactory.AddColumn(connection, table, column, type, defaultValue, constraint, false, out errorMessage);
			return result;
		}
		/// <summary>
		/// Returns true only when every statement ran; any exception is caught and reported with
		/// the last statement text, so the caller can see which step failed.
		/// </summary>
		public static bool AddColumn(System.Data.Common.DbConnection connection, string table, string column, string type, string defaultValue, string constraint, bool allowNull, out string errorMessage)
		{
			bool result = false;
			errorMessage = string.Empty;
			string alterCommand = string.Empty;
			try
			{
				if (_dbEngine == DbEngine.Sql)
				{
					StripProviderFromSqlConnection(connection as SqlConnection);
				}
				System.Data.Common.DbCommand command = ZallaTraFactory.CreateCommand(connection);
				SqlSyntax syntax = ZallaTraFactory.Syntax;

				// MsAccess syntax adds the column without a default, and the default is set by the
				// UPDATE further down instead.
				if (syntax != SqlSyntax.Sql)
				{
					alterCommand = string.Format("ALTER TABLE {0} ADD {1} {2}", table, column, type);
				}
				else
				{
					// Only the Sql path adjusts the type string, since GetQuotedString leaves it
					// unchanged for other syntaxes anyway.
					type = ZallaTraFactory.GetQuotedString(syntax, type);
					// allowNull wins over a default value: with allowNull true, even a non-empty
					// default goes to the three-argument statement and defaultValue is not used on
					// this path.
					if (string.IsNullOrEmpty(defaultValue) || allowNull)
					{
						alterCommand = string.Format(StringTable.uza(42487), table, column, type);
					}
					else
					{
						// defaultValue is appended as raw SQL after NOT NULL, so it must carry its
						// own clause: table T, column C, type int and default "DEFAULT 0" give
						// "ALTER TABLE T ADD C int NOT NULL DEFAULT 0".
						alterCommand = string.Format("ALTER TABLE {0} ADD {1} {2} NOT NULL {3}", table, column, type, defaultValue);
					}
				}
				command.CommandText = alterCommand;

				// Schema statements are run through ExecuteReader so that it opens a closed
				// connection; the empty using block only disposes the reader, which frees the
				// connection for the next statement.
				using (System.Data.Common.DbDataReader reader = ZallaTraFactory.ExecuteReader(command))
				{

				}

				// Only for MsAccess, existing rows get the default by an UPDATE with the raw
				// defaultValue, such as "UPDATE T SET C = 0".
				if (syntax == SqlSyntax.MsAccess && !string.IsNullOrEmpty(defaultValue))
				{
					alterCommand = string.Format("UPDATE {0} SET {1} = {2}", table, column, defaultValue);
					command.CommandText = alterCommand;
					using (System.Data.Common.DbDataReader reader = ZallaTraFactory.ExecuteReader(command))
					{
					}
				}
				result = true;
			}
			catch (Exception ex)
			{
				result = false;
				// alterCommand holds the last statement built, so on failure the message names the
				// ALTER or the UPDATE that was being run.
				errorMessage = string.Format(StringTable.uza(42001), ExceptionFormatter.viw(ex), alterCommand);
			}
			return result;
		}

		/// <summary>
		/// Like AddPrimaryKeys, it builds its command outside the try and runs ExecuteNonQuery
		/// directly, so the connection must already be open.
		/// </summary>
		public static bool TruncateTable(System.Data.Common.DbConnection connection, string tableName, out string errorMessage)
		{
			bool result = false;
			errorMessage = string.Empty;
			bool isSqlServer = (ZallaTraFactory._dbEngine == ZallaTraFactory.DbEngine.Sql);
			if (isSqlServer)
			{
				StripProviderFromSqlConnection(connection as SqlConnection);
			}

			System.Data.Common.DbCommand command = ZallaTraFactory.CreateCommand(connection);
			// The table name is concatenated as given and must be a valid identifier for the
			// target database.
			command.CommandText = "TRUNCATE TABLE " + tableName;
			try
			{
				command.ExecuteNonQuery();
				result = true;
			}
			catch (Exception ex)
			{
				errorMessage = ExceptionFormatter.viw(ex);
			}
			return result;
		}
		#endregion
	}
}
