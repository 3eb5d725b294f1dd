/*
 * Puts the SQL Server, OLE DB and ODBC ADO.NET providers behind one static API: Initialize stores
 * the chosen engine in een, and every create and execute method switches on it to build, or cast
 * to, that provider's concrete type. Objects passed back in must come from the same engine,
 * because the casts give null or throw on a mismatch. For SQL Server, connection strings go
 * through StripProviderFromConnectionString first. On non-Windows hosts the OLE DB branches return
 * null or -1. The schema helpers build statement text from resource format strings and report
 * execution failures through an out message.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Text;
using System.Text.RegularExpressions;

namespace ZallaTra
{
	public partial class ZallaTraFactory
	{
		public enum DbEngine
		{
			OleDb,
			Sql,
			Odbc
		}

		public enum SqlSyntax
		{
			Sql,
			MsAccess,
			SqlClient = Sql
		}

		/// <summary>
		/// Process-wide choice shared by every method. It is OleDb until Initialize runs, and
		/// changing it does not affect objects already created.
		/// </summary>
		private static DbEngine een = DbEngine.OleDb;

		/// <summary>
		/// Callers can only read this through Syntax; only InitializeSyntax changes it.
		/// </summary>
		private static SqlSyntax sqlSyntax = SqlSyntax.MsAccess;

		public static SqlSyntax Syntax
		{
			get
			{
				return sqlSyntax;
			}
		}

		public static void Initialize(DbEngine engine)
		{
			een = engine;
		}

		public static void Initialize(string engine)
		{
			// The input is lowercased and then tested for the resource tokens in order, so the
			// first token found wins. Any other text, including an empty string, selects OleDb,
			// and a null string throws.
			engine = engine.ToLower();
			if (engine.IndexOf($"{ResourceStrings.GetString(180330)}") != -1)
			{
				een = DbEngine.Sql;
			}
			else if (engine.IndexOf($"{ResourceStrings.GetString(180347)}") != -1)
			{
				een = DbEngine.Odbc;
			}
			else
			{
				een = DbEngine.OleDb;
			}
		}

		public static void InitializeSyntax(string syntax)
		{
			// Unlike Initialize, an unrecognised value falls back to Sql, not to the MsAccess
			// value the field starts with.
			syntax = syntax.ToLower();
			if (syntax.IndexOf($"{ResourceStrings.GetString(180630)}") != -1)
			{
				sqlSyntax = SqlSyntax.Sql;
			}
			else if (syntax.IndexOf($"{ResourceStrings.GetString(182009)}") != -1)
			{
				sqlSyntax = SqlSyntax.MsAccess;
			}
			else
			{
				sqlSyntax = SqlSyntax.Sql;
			}
		}

		public static string StripProviderFromConnectionString(string connectionString)
		{
			// Every case-insensitive match of the resource pattern is removed; a string with no
			// match comes back unchanged.
			return Regex.Replace(connectionString, $"{ResourceStrings.GetString(181875)}", "", RegexOptions.IgnoreCase);
		}

		public static void StripProviderFromSqlConnection(SqlConnection connection)
		{
			// ConnectionString can only be assigned while the connection is closed, so a null or
			// open connection is left as it is, and the setter runs only when stripping changed
			// the text.
			if (connection != null && connection.State == ConnectionState.Closed)
			{
				string text = StripProviderFromConnectionString(connection.ConnectionString);
				if (text != connection.ConnectionString)
				{
					connection.ConnectionString = text;
				}
			}
		}

		public static DbConnection CreateConnection(string connectionString)
		{
			switch (een)
			{
			case DbEngine.Sql:
				connectionString = StripProviderFromConnectionString(connectionString);
				return new SqlConnection(connectionString);
			case DbEngine.OleDb:
				// On non-Windows hosts callers receive null here and must check for it.
				if (!OperatingSystem.IsWindows())
				{
					return null;
				}
				return new OleDbConnection(connectionString);
			default:
				return new OdbcConnection(connectionString);
			}
		}

		public static DbCommand CreateCommand(DbConnection connection)
		{
			switch (een)
			{
			case DbEngine.Sql:
			{
				// A connection from another engine becomes null here and fails on CreateCommand.
				SqlConnection sqlConnection = connection as SqlConnection;
				StripProviderFromSqlConnection(sqlConnection);
				return sqlConnection.CreateCommand();
			}
			case DbEngine.OleDb:
				if (!OperatingSystem.IsWindows())
				{
					return null;
				}
				return (connection as OleDbConnection).CreateCommand();
			default:
				return (connection as OdbcConnection).CreateCommand();
			}
		}

		public static DbDataReader ExecuteReader(DbCommand command)
		{
			switch (een)
			{
			case DbEngine.Sql:
			{
				SqlCommand sqlCommand = command as SqlCommand;
				StripProviderFromSqlConnection(sqlCommand.Connection);
				// Only the reader path opens a closed connection, and it leaves that connection
				// open for the caller to close.
				if (sqlCommand.Connection.State == ConnectionState.Closed)
				{
					sqlCommand.Connection.Open();
				}
				return sqlCommand.ExecuteReader();
			}
			case DbEngine.OleDb:
			{
				if (!OperatingSystem.IsWindows())
				{
					return null;
				}
				OleDbCommand oleDbCommand = command as OleDbCommand;
				if (oleDbCommand.Connection.State == ConnectionState.Closed)
				{
					oleDbCommand.Connection.Open();
				}
				return oleDbCommand.ExecuteReader();
			}
			default:
			{
				OdbcCommand odbcCommand = command as OdbcCommand;
				if (odbcCommand.Connection.State == ConnectionState.Closed)
				{
					odbcCommand.Connection.Open();
				}
				return odbcCommand.ExecuteReader();
			}
			}
		}

		public static int ExecuteNonQuery(DbCommand command)
		{
			switch (een)
			{
			case DbEngine.Sql:
			{
				// Unlike ExecuteReader, this does not open the connection, so it must already be
				// open; ExecuteScalar has the same precondition.
				SqlCommand sqlCommand = command as SqlCommand;
				StripProviderFromSqlConnection(sqlCommand.Connection);
				return sqlCommand.ExecuteNonQuery();
			}
			case DbEngine.OleDb:
				if (!OperatingSystem.IsWindows())
				{
					return -1;
				}
				return (command as OleDbCommand).ExecuteNonQuery();
			default:
				return (command as OdbcCommand).ExecuteNonQuery();
			}
		}

		public static object ExecuteScalar(DbCommand command)
		{
			switch (een)
			{
			case DbEngine.Sql:
			{
				SqlCommand sqlCommand = command as SqlCommand;
				StripProviderFromSqlConnection(sqlCommand.Connection);
				return sqlCommand.ExecuteScalar();
			}
			case DbEngine.OleDb:
				if (!OperatingSystem.IsWindows())
				{
					return null;
				}
				return (command as OleDbCommand).ExecuteScalar();
			default:
				return (command as OdbcCommand).ExecuteScalar();
			}
		}

		public static DbDataAdapter CreateDataAdapter()
		{
			switch (een)
			{
			case DbEngine.Sql:
				return new SqlDataAdapter();
			case DbEngine.OleDb:
				if (!OperatingSystem.IsWindows())
				{
					return null;
				}
				return new OleDbDataAdapter();
			default:
				return new OdbcDataAdapter();
			}
		}

		public static DbDataAdapter CreateDataAdapter(string command, string connectionString)
		{
			switch (een)
			{
			case DbEngine.Sql:
				connectionString = StripProviderFromConnectionString(connectionString);
				return new SqlDataAdapter(command, connectionString);
			case DbEngine.OleDb:
				if (!OperatingSystem.IsWindows())
				{
					return null;
				}
				return new OleDbDataAdapter(command, connectionString);
			default:
				return new OdbcDataAdapter(command, connectionString);
			}
		}

		public static DbCommandBuilder CreateCommandBuilder(DbDataAdapter dataAdapter)
		{
			switch (een)
			{
			case DbEngine.Sql:
			{
				SqlDataAdapter sqlDataAdapter = dataAdapter as SqlDataAdapter;
				// SelectCommand may be unset or have no connection yet, so stripping happens only
				// when both exist.
				if (sqlDataAdapter.SelectCommand?.Connection != null)
				{
					StripProviderFromSqlConnection(sqlDataAdapter.SelectCommand.Connection);
				}
				return new SqlCommandBuilder(sqlDataAdapter);
			}
			case DbEngine.OleDb:
				if (!OperatingSystem.IsWindows())
				{
					return null;
				}
				return new OleDbCommandBuilder((OleDbDataAdapter)dataAdapter);
			default:
				return new OdbcCommandBuilder((OdbcDataAdapter)dataAdapter);
			}
		}

		private static string ConvertColumnType(SqlSyntax syntax, string type)
		{
			// Only the Sql syntax rewrites anything; other syntaxes get the lowercased type back.
			// The checks run in order, and the first token found is replaced everywhere in the
			// string and returned at once, so at most one substitution applies even when a
			// replacement contains a later token.
			type = type.ToLower();
			if (syntax == SqlSyntax.Sql)
			{
				if (type.IndexOf($"{ResourceStrings.GetString(182176)}") != -1)
				{
					return type.Replace($"{ResourceStrings.GetString(182176)}", $"{ResourceStrings.GetString(194787)}");
				}
				if (type.IndexOf($"{ResourceStrings.GetString(194792)}") != -1)
				{
					return type.Replace($"{ResourceStrings.GetString(194792)}", $"{ResourceStrings.GetString(194797)}");
				}
				if (type.IndexOf($"{ResourceStrings.GetString(194815)}") != -1)
				{
					return type.Replace($"{ResourceStrings.GetString(194815)}", $"{ResourceStrings.GetString(194763)}");
				}
				if (type.IndexOf($"{ResourceStrings.GetString(194774)}") != -1)
				{
					return type.Replace($"{ResourceStrings.GetString(194774)}", $"{ResourceStrings.GetString(195249)}");
				}
				if (type.IndexOf($"{ResourceStrings.GetString(194763)}") != -1)
				{
					return type.Replace($"{ResourceStrings.GetString(194763)}", $"{ResourceStrings.GetString(194763)}");
				}
				if (type.IndexOf($"{ResourceStrings.GetString(195256)}") != -1)
				{
					return type.Replace($"{ResourceStrings.GetString(195256)}", $"{ResourceStrings.GetString(195210)}");
				}
			}
			return type;
		}

		public static bool AddPrimaryKeys(DbConnection connection, string table, string[] columns, out string errorMessage)
		{
			bool result = false;
			errorMessage = string.Empty;
			if (een == DbEngine.Sql)
			{
				StripProviderFromSqlConnection(connection as SqlConnection);
			}
			DbCommand dbCommand = CreateCommand(connection);
			// Table and column names go into the statement text as given. With columns {"A", "B"}
			// the text is the formatted prefix, A, the resource separator, B, then the resource
			// suffix; an empty array leaves just the prefix and suffix.
			StringBuilder stringBuilder = new StringBuilder($"{string.Format($"{ResourceStrings.GetString(195629)}", table)}");
			int num = 0;
			string[] array = columns;
			for (int i = 0; i < array.Length; i++)
			{
				string column = array[i];
				if (num > 0)
				{
					stringBuilder.Append($"{ResourceStrings.GetString(193297)}");
				}
				stringBuilder.Append(column);
				num++;
			}
			stringBuilder.Append($"{ResourceStrings.GetString(193303)}");
			dbCommand.CommandText = stringBuilder.ToString();
			try
			{
				// This calls the provider command directly, not this class's ExecuteNonQuery, so
				// the connection must already be open. A failure returns false and puts its
				// message in errorMessage.
				dbCommand.ExecuteNonQuery();
				return true;
			}
			catch (Exception ex)
			{
				errorMessage = ex.Message;
				return result;
			}
		}

		public static bool AddColumn(DbConnection connection, string table, string column, string type, string defaultValue, out string errorMessage)
		{
			// Uses an empty string as the constraint.
			return AddColumn(connection, table, column, type, defaultValue, string.Empty, out errorMessage);
		}

		public static bool AddColumn(DbConnection connection, string table, string column, string type, string defaultValue, string constraint, out string errorMessage)
		{
			// Passes false for the extra flag of the full overload.
			return AddColumn(connection, table, column, type, defaultValue, constraint, false, out errorMessage);
		}

		public static bool TruncateTable(DbConnection connection, string tableName, out string errorMessage)
		{
			bool result = false;
			errorMessage = string.Empty;
			if (een == DbEngine.Sql)
			{
				StripProviderFromSqlConnection(connection as SqlConnection);
			}
			DbCommand dbCommand = CreateCommand(connection);
			// Only errors thrown by execution are caught into errorMessage; anything thrown while
			// creating or filling in the command propagates.
			dbCommand.CommandText = string.Format($"{ResourceStrings.GetString(188712)}", tableName);
			try
			{
				dbCommand.ExecuteNonQuery();
				return true;
			}
			catch (Exception ex)
			{
				errorMessage = ex.Message;
				return result;
			}
		}
	}
}
