/*
 * Static helpers that hide which ADO.NET provider (SqlClient, OleDb or Odbc) is in use, choosing
 * by a process-wide engine setting kept in a static field. Callers set the engine and SQL dialect
 * first through Initialize and InitializeSyntax, then create connections, commands, adapters and
 * builders and run commands through this class, and each method casts its argument to the provider
 * type of the current engine. On the SqlClient path any Provider= keyword is removed from
 * connection strings before use. Schema helpers build ALTER TABLE and TRUNCATE statements, and
 * AddColumn shapes its statement by the chosen dialect.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Text;
using System.Text.RegularExpressions;

namespace Dal
{
    public class ZallaTraFactory
    {
        public enum DbEngine : int
        {
            OleDb = 0,
            Sql,
            Odbc,
        };

        public enum SqlSyntax : int
        {
            Sql = 0,
            MsAccess
        };

        /// <summary>
        /// Shared by every caller in the process; objects made under one engine are later cast by
        /// the current engine, so the engine should be set once before any object is created.
        /// Defaults are OleDb with MsAccess syntax.
        /// </summary>
        private static DbEngine _dbEngine = DbEngine.OleDb;
        private static SqlSyntax _sqlSyntax = SqlSyntax.MsAccess;

        public static void Initialize(DbEngine engine)
        {
            _dbEngine = engine;
        }

        /// <summary>
        /// Matches by substring after lowercasing, so a provider name such as
        /// "System.Data.SqlClient" selects Sql and "System.Data.Odbc" selects Odbc; any string
        /// containing neither, including an empty one, falls back to OleDb. A null argument throws
        /// NullReferenceException from ToLower.
        /// </summary>
        public static void Initialize(string engine)
        {
            engine = engine.ToLower();
            if (engine.IndexOf("sqlclient") != -1)
            {
                _dbEngine = DbEngine.Sql;
            }
            else if (engine.IndexOf("odbc") != -1)
            {
                _dbEngine = DbEngine.Odbc;
            }
            else
            {
                _dbEngine = DbEngine.OleDb;
            }
        }

        /// <summary>
        /// "sql" is tested first and unmatched input also yields Sql, so only a string containing
        /// "msaccess" but not "sql" selects MsAccess. A null argument throws NullReferenceException
        /// from ToLower.
        /// </summary>
        public static void InitializeSyntax(string syntax)
        {
            syntax = syntax.ToLower();
            if (syntax.IndexOf("sql") != -1)
            {
                _sqlSyntax = SqlSyntax.Sql;
            }
            else if (syntax.IndexOf("msaccess") != -1)
            {
                _sqlSyntax = SqlSyntax.MsAccess;
            }
            else
            {
                _sqlSyntax = SqlSyntax.Sql;
            }
        }

        public static SqlSyntax Syntax
        {
            get { return _sqlSyntax; }
        }

        /// <summary>
        /// SqlClient throws ArgumentException when the
        /// ConnectionString property receives a connection string that still contains the
        /// "Provider=" keyword (valid for OleDB but invalid for SqlClient).
        /// This method strips that keyword before the string is assigned.
        /// </summary>
        public static string StripProviderFromConnectionString(string connectionString)
        {
            // Removes every Provider entry anywhere in the string, ignoring case and spaces round
            // '='. Example: "Provider=SQLOLEDB;Data Source=x;" becomes "Data Source=x;", and
            // "provider = X ; Data Source=x" becomes "Data Source=x".
            return Regex.Replace(connectionString, @"Provider\s*=\s*[^;]+;?\s*", "", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Modernises a SqlConnection that still uses a Provider= connection string
        /// so it is safe to call (e.g. inside CreateCommand / ExecuteReader).
        /// </summary>
        public static void StripProviderFromSqlConnection(SqlConnection connection)
        {
            // Only a closed connection is changed, because SqlConnection refuses a new
            // ConnectionString while it is open; a null connection is ignored. The comparison
            // skips the assignment when nothing was stripped.
            if (connection != null && connection.State == ConnectionState.Closed)
            {
                string modified = StripProviderFromConnectionString(connection.ConnectionString);
                if (modified != connection.ConnectionString)
                {
                    connection.ConnectionString = modified;
                }
            }
        }

        public static DbConnection CreateConnection(string connectionString)
        {
            switch (_dbEngine)
            {
                case DbEngine.Sql:
                    // Strip any Provider= keyword left over from migrated OleDB connection strings
                    connectionString = StripProviderFromConnectionString(connectionString);
                    return new SqlConnection(connectionString);

                case DbEngine.OleDb:
                    // OleDb is available only on Windows, so elsewhere this returns null and
                    // callers must check for it.
                    if (!OperatingSystem.IsWindows()) return null;
                    return new OleDbConnection(connectionString);

                default: // Odbc
                    return new OdbcConnection(connectionString);
            }
        }

        /// <summary>
        /// The connection must be of the provider type for the current engine, as CreateConnection
        /// returns; the 'as' cast gives null for any other type.
        /// </summary>
        public static DbCommand CreateCommand(DbConnection connection)
        {
            switch (_dbEngine)
            {
                case DbEngine.Sql:
                {
                    // Strip Provider= from a duplicate connection string if the connection
                    // object itself was created with the old incompatible string
                    var sqlConn = connection as SqlConnection;
                    StripProviderFromSqlConnection(sqlConn);
                    return sqlConn.CreateCommand();
                }

                case DbEngine.OleDb:
                    if (!OperatingSystem.IsWindows()) return null;
                    return (connection as OleDbConnection).CreateCommand();

                default: // Odbc
                    return (connection as OdbcConnection).CreateCommand();
            }
        }

        /// <summary>
        /// Opens a closed connection before reading, and stripping happens first because the
        /// connection string can no longer change once open. The connection stays open after the
        /// reader is returned, so the caller closes it.
        /// </summary>
        public static DbDataReader ExecuteReader(DbCommand command)
        {
            switch (_dbEngine)
            {
                case DbEngine.Sql:
                {
                    // Ensure any legacy Provider= keyword is stripped before the connection opens
                    var sqlCmd = command as SqlCommand;
                    StripProviderFromSqlConnection(sqlCmd.Connection);
                    if (sqlCmd.Connection.State == ConnectionState.Closed)
                        sqlCmd.Connection.Open();
                    return sqlCmd.ExecuteReader();
                }
                case DbEngine.OleDb:
                {
                    if (!OperatingSystem.IsWindows()) return null;
                    OleDbCommand oleDbCommand = command as OleDbCommand;
                    if (oleDbCommand.Connection.State == ConnectionState.Closed)
                        oleDbCommand.Connection.Open();
                    return oleDbCommand.ExecuteReader();
                }

                default: // Odbc
                {
                    OdbcCommand odbcCommand = command as OdbcCommand;
                    if (odbcCommand.Connection.State == ConnectionState.Closed)
                        odbcCommand.Connection.Open();
                    return odbcCommand.ExecuteReader();
                }
            }
        }

        /// <summary>
        /// Unlike ExecuteReader, this does not open the connection, so the command's connection
        /// must already be open. The non-Windows OleDb path returns -1 without running anything.
        /// </summary>
        public static int ExecuteNonQuery(DbCommand command)
        {
            switch (_dbEngine)
            {
                case DbEngine.Sql:
                {
                    var sqlCmd = command as SqlCommand;
                    StripProviderFromSqlConnection(sqlCmd.Connection);
                    return sqlCmd.ExecuteNonQuery();
                }
                case DbEngine.OleDb:
                {
                    if (!OperatingSystem.IsWindows()) return -1;
                    OleDbCommand oleDbCommand = command as OleDbCommand;
                    return oleDbCommand.ExecuteNonQuery();
                }

                default: // Odbc
                {
                    OdbcCommand odbcCommand = command as OdbcCommand;
                    return odbcCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Like ExecuteNonQuery, this needs an already open connection; the non-Windows OleDb path
        /// returns null.
        /// </summary>
        public static object ExecuteScalar(DbCommand command)
        {
            switch (_dbEngine)
            {
                case DbEngine.Sql:
                {
                    var sqlCmd = command as SqlCommand;
                    StripProviderFromSqlConnection(sqlCmd.Connection);
                    return sqlCmd.ExecuteScalar();
                }
                case DbEngine.OleDb:
                {
                    if (!OperatingSystem.IsWindows()) return null;
                    OleDbCommand oleDbCommand = command as OleDbCommand;
                    return oleDbCommand.ExecuteScalar();
                }

                default: // Odbc
                {
                    OdbcCommand odbcCommand = command as OdbcCommand;
                    return odbcCommand.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// Returns an adapter with no commands set, so the caller assigns SelectCommand and the
        /// other commands.
        /// </summary>
        public static DbDataAdapter CreateDataAdapter()
        {
            switch (_dbEngine)
            {
                case DbEngine.Sql:
                    return new SqlDataAdapter();

                case DbEngine.OleDb:
                    if (!OperatingSystem.IsWindows()) return null;
                    return new OleDbDataAdapter();

                default: // Odbc
                    return new OdbcDataAdapter();
            }
        }

        /// <summary>
        /// The adapter builds its own connection from the given string, so the Sql branch strips
        /// Provider first.
        /// </summary>
        public static DbDataAdapter CreateDataAdapter(string command, string connectionString)
        {
            switch (_dbEngine)
            {
                case DbEngine.Sql:
                    // Strip Provider= before passing to the SQL constructor
                    connectionString = StripProviderFromConnectionString(connectionString);
                    return new SqlDataAdapter(command, connectionString);

                case DbEngine.OleDb:
                    if (!OperatingSystem.IsWindows()) return null;
                    return new OleDbDataAdapter(command, connectionString);

                default: // Odbc
                    return new OdbcDataAdapter(command, connectionString);
            }
        }

        /// <summary>
        /// The builder derives insert, update and delete commands from the adapter's SelectCommand,
        /// which must match the current engine's adapter type; the strip runs only when a select
        /// connection exists.
        /// </summary>
        public static DbCommandBuilder CreateCommandBuilder(DbDataAdapter dataAdapter)
        {
            switch (_dbEngine)
            {
                case DbEngine.Sql:
                {
                    var sqlAdapter = dataAdapter as SqlDataAdapter;
                    // Ensure the adapter's connection is modernised (guard against legacy Provider= keyword)
                    if (sqlAdapter.SelectCommand?.Connection != null)
                        StripProviderFromSqlConnection(sqlAdapter.SelectCommand.Connection);
                    return new SqlCommandBuilder(sqlAdapter);
                }

                case DbEngine.OleDb:
                    if (!OperatingSystem.IsWindows()) return null;
                    return new OleDbCommandBuilder((dataAdapter as OleDbDataAdapter));

                default: // Odbc
                    return new OdbcCommandBuilder((dataAdapter as OdbcDataAdapter));
            }
        }

        /// <summary>
        /// Maps Access-style type names to SQL Server names only for the Sql dialect, taking the
        /// first matching keyword in the order shown; other dialects get the lowercased input back.
        /// Examples: "Text(50)" gives "nvarchar(50)", "text" gives "nvarchar(255)", "memo" gives
        /// "nvarchar(MAX)", "number" gives "int", "long" gives "bigint".
        /// </summary>
        private static string TranslateDataType(SqlSyntax syntax, string dataType)
        {
            dataType = dataType.ToLower();
            if (syntax == SqlSyntax.Sql)
            {
                if (dataType.IndexOf("text") != -1)
                    return dataType.IndexOf("(") != -1 ? dataType.Replace("text", "nvarchar") : dataType.Replace("text", "nvarchar(255)");
                else if (dataType.IndexOf("memo") != -1)
                    return dataType.Replace("memo", "nvarchar(MAX)");
                else if (dataType.IndexOf("number") != -1)
                    return dataType.Replace("number", "int");
                else if (dataType.IndexOf("long") != -1)
                    return dataType.Replace("long", "bigint");
                else if (dataType.IndexOf("int") != -1)
                    return dataType.Replace("int", "int");
                else if (dataType.IndexOf("autoincrement") != -1)
                    return dataType.Replace("autoincrement", "[bigint] IDENTITY(1,1)");
            }

            return dataType;
        }

        /// <summary>
        /// Builds one ALTER TABLE statement naming the key PK_ plus the table name. Example: table
        /// Licenses with columns {"Id","Key"} gives "Alter Table Licenses ADD CONSTRAINT
        /// PK_Licenses PRIMARY KEY (Id,Key)". It runs the command directly rather than through
        /// ExecuteNonQuery here, so the connection must be open; a failure returns false with the
        /// exception message.
        /// </summary>
        public static bool AddPrimaryKeys(DbConnection connection, string table, string[] columns, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;

            // Ensure any legacy Provider= keyword is stripped before connection use
            if (_dbEngine == DbEngine.Sql)
                StripProviderFromSqlConnection(connection as SqlConnection);

            DbCommand uCmd = CreateCommand(connection);
            StringBuilder uCreateBuilder = new StringBuilder(string.Format("Alter Table {0} ADD CONSTRAINT PK_{0} PRIMARY KEY (", table));
            int i = 0;
            foreach (string column in columns)
            {
                // A comma goes before every column except the first, giving a list with no
                // trailing separator.
                if (i > 0)
                    uCreateBuilder.Append(",");
                uCreateBuilder.Append(column);
                i += 1;
            }

            uCreateBuilder.Append(")");

            uCmd.CommandText = uCreateBuilder.ToString();
            try
            {
                uCmd.ExecuteNonQuery();
                result = true;
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
            }

            return result;
        }

        /// <summary>
        /// Passes an empty constraint and allowNull false to the full overload.
        /// </summary>
        public static bool AddColumn(DbConnection connection, string table, string column, string type, string defaultValue, out string errorMessage)
        {
            return AddColumn(connection, table, column, type, defaultValue, string.Empty, out errorMessage);
        }

        /// <summary>
        /// Passes allowNull false, so a non-empty default yields a NOT NULL column in the Sql
        /// dialect.
        /// </summary>
        public static bool AddColumn(DbConnection connection, string table, string column, string type, string defaultValue, string constraint, out string errorMessage)
        {
            return AddColumn(connection, table, column, type, defaultValue, constraint, false, out errorMessage);
        }

        /// <summary>
        /// Runs through ExecuteReader, which opens a closed connection, and closes each reader in
        /// finally. Table, column, type and default are inserted verbatim into the SQL, so a text
        /// default must carry its own quotes. Any exception turns into false plus a message holding
        /// the last statement built.
        /// </summary>
        public static bool AddColumn(DbConnection connection, string table, string column, string type, string defaultValue, string constraint, bool allowNull, out string errorMessage)
        {
            bool result = false;
            DbDataReader uDefReader = null;
            errorMessage = string.Empty;
            string uColumnCommand = string.Empty;
            try
            {
                // Ensure any legacy Provider= keyword is stripped before connection use
                if (_dbEngine == DbEngine.Sql)
                    StripProviderFromSqlConnection(connection as SqlConnection);

                DbCommand uCmd = CreateCommand(connection);

                // In the Sql dialect the type is translated and the default goes into the ALTER
                // statement. Example: table T, column Seats, type "number", default "1" gives
                // "alter table T add Seats int NOT NULL default 1"; with allowNull true or no
                // default it gives "alter table T add Seats int NULL".
                if (_sqlSyntax == SqlSyntax.Sql)
                {
                    type = TranslateDataType(_sqlSyntax, type);
                    if (string.IsNullOrEmpty(defaultValue) || allowNull)
                        uColumnCommand = string.Format("alter table {0} add {1} {2} NULL", table, column, type);
                    else
                        uColumnCommand = string.Format("alter table {0} add {1} {2} NOT NULL default {3}", table, column, type, defaultValue);
                }
                else
                {
                    // The Access form uses "add column" and passes the type untranslated, with no
                    // default clause; the default is applied afterwards by an UPDATE.
                    uColumnCommand = string.Format("alter table {0} add column {1} {2}", table, column, type);
                }

                uCmd.CommandText = uColumnCommand;

                try
                {
                    uDefReader = ExecuteReader(uCmd);
                }
                finally
                {
                    if (uDefReader != null)
                        uDefReader.Close();
                }

                // Access gets its default by writing the value into every existing row. Example:
                // "UPDATE T SET Seats=1". With no default value the column is left as added.
                if (_sqlSyntax == SqlSyntax.MsAccess)
                {
                    if (!string.IsNullOrEmpty(defaultValue))
                    {
                        uColumnCommand = string.Format("UPDATE {0} SET {1}={2}", table, column, defaultValue);
                        uCmd.CommandText = uColumnCommand;

                        try
                        {
                            uDefReader = ExecuteReader(uCmd);
                        }
                        finally
                        {
                            if (uDefReader != null)
                                uDefReader.Close();
                        }
                    }
                }

                result = true;
            }
            catch (Exception e)
            {
                // uColumnCommand holds whichever statement was built last, so the message shows
                // the ALTER or UPDATE that failed, or an empty command if the failure came before
                // any was built.
                errorMessage = string.Format("Exception: {0} - Sql Command: {1}", e.Message, uColumnCommand);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Runs the command directly, so the connection must already be open; on failure it returns
        /// false and the exception message instead of throwing.
        /// </summary>
        public static bool TruncateTable(DbConnection connection, string tableName, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;

            // Ensure any legacy Provider= keyword is stripped before connection use
            if (_dbEngine == DbEngine.Sql)
                StripProviderFromSqlConnection(connection as SqlConnection);

            DbCommand uCmd = CreateCommand(connection);
            uCmd.CommandText = string.Format("Truncate Table {0}", tableName);
            try
            {
                uCmd.ExecuteNonQuery();
                result = true;
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
            }

            return result;
        }
    }
}
