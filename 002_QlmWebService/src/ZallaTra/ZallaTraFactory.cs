/*
 * Gives the rest of the program one set of static calls that build ADO.NET connections, commands,
 * data adapters and command builders for the engine chosen by Initialize, and run commands on
 * them. Initialize and InitializeSyntax set two shared static fields that every later call reads,
 * so both should run before any other member. The Sql engine removes the Provider key from
 * connection strings first, OleDb calls return null or -1 when Holder168.IsWindowsAuthentication()
 * is false, and Odbc commands go through BindNamedParameters before they run. AddPrimaryKeys,
 * AddColumn and TruncateTable build schema statements as text on top of these factories.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Text;
using System.Text.RegularExpressions;

using QlmLicenseLib;

namespace ZallaTra
{
    public partial class ZallaTraFactory
    {
        /// <summary>
        /// Selects which provider family the factory methods create; the switches treat every value
        /// other than Sql and OleDb as Odbc.
        /// </summary>
        public enum DbEngine { OleDb, Sql, Odbc }

        /// <summary>
        /// Shared by every method in the class and written only by the Initialize overloads; it
        /// starts as OleDb.
        /// </summary>
        private static DbEngine _engine = DbEngine.OleDb;

        public static void Initialize(DbEngine engine)
        {
            _engine = engine;
        }

        /// <summary>
        /// Matches case-insensitively on a substring. For example "System.Data.SqlClient" gives Sql
        /// and "System.Data.Odbc" gives Odbc, while "System.Data.OleDb" or any unrecognised name
        /// falls through to OleDb. A null argument throws on Trim.
        /// </summary>
        public static void Initialize(string engine)
        {
            engine = engine.Trim();
            if (engine.IndexOf("sqlclient", StringComparison.OrdinalIgnoreCase) != -1)
                _engine = DbEngine.Sql;
            else if (engine.IndexOf("odbc", StringComparison.OrdinalIgnoreCase) != -1)
                _engine = DbEngine.Odbc;
            else
                _engine = DbEngine.OleDb;
        }

        /// <summary>
        /// SqlServer is an alias with the same underlying value as Sql, so the two compare equal.
        /// </summary>
        public enum SqlSyntax { Sql, MsAccess, SqlServer = Sql }

        /// <summary>
        /// Read by AddColumn and TypeNameFromSyntax; it starts as MsAccess until InitializeSyntax
        /// changes it.
        /// </summary>
        private static SqlSyntax _syntax = SqlSyntax.MsAccess;

        public static void InitializeSyntax(string syntax)
        {
            syntax = syntax.Trim();
            // Any value containing "access" (such as "msaccess") selects MsAccess. Every other
            // input selects Sql.
            if (syntax.IndexOf("access", StringComparison.OrdinalIgnoreCase) != -1)
                _syntax = SqlSyntax.MsAccess;
            else if (syntax.IndexOf("sql", StringComparison.OrdinalIgnoreCase) != -1)
                _syntax = SqlSyntax.Sql;
            else
                _syntax = SqlSyntax.Sql;
        }

        public static SqlSyntax Syntax
        {
            get { return _syntax; }
        }

        /// <summary>
        /// SqlConnection does not accept a Provider keyword, which OleDb-style strings carry. For
        /// example "Provider=SQLOLEDB;Data Source=db;" becomes "Data Source=db;".
        /// </summary>
        public static string StripProviderFromConnectionString(string connectionString)
        {
            // Only the provider key, up to and including its ';', is removed; the other keys stay.
            return Regex.Replace(connectionString, "provider\\s*=[^;]*;?", "", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Changes the string only while the connection is closed, because SqlConnection does not
        /// allow its ConnectionString to be set while open. It also assigns only when stripping
        /// actually changed something. A null connection is ignored.
        /// </summary>
        public static void StripProviderFromSqlConnection(SqlConnection connection)
        {
            if (connection != null)
            {
                if (connection.State == ConnectionState.Closed)
                {
                    string strippedConnectionString = StripProviderFromConnectionString(connection.ConnectionString);
                    if (strippedConnectionString != connection.ConnectionString)
                        connection.ConnectionString = strippedConnectionString;
                }
            }
        }

        /// <summary>
        /// Create a connection.
        /// </summary>
        /// <returns>A DbConnection.</returns>
        public static DbConnection CreateConnection(string connectionString)
        {
            // In the OleDb case, a false result from Holder168.IsWindowsAuthentication() yields
            // null instead of a connection, so callers must check for null.
            switch (_engine)
            {
                case DbEngine.Sql:
                    connectionString = StripProviderFromConnectionString(connectionString);
                    return new SqlConnection(connectionString);
                case DbEngine.OleDb:
                    if (!Holder168.IsWindowsAuthentication())
                        return null;

                    return new OleDbConnection(connectionString);
                default:
                    return new OdbcConnection(connectionString);
            }
        }

        /// <summary>
        /// Create a command.
        /// </summary>
        /// <returns>A DbCommand.</returns>        
		public static DbCommand CreateCommand(DbConnection connection)
        {
            switch (_engine)
            {
                case DbEngine.Sql:
                    // The 'as' cast gives null for a connection of another type. The strip call
                    // then does nothing, and the command is created with no connection.
                    SqlConnection sqlConnection = connection as SqlConnection;
                    StripProviderFromSqlConnection(sqlConnection);
                    return new SqlCommand(null, sqlConnection);
                case DbEngine.OleDb:
                    if (!Holder168.IsWindowsAuthentication())
                        return null;

                    return new OleDbCommand(null, connection as OleDbConnection);
                default:
                    return new OdbcCommand(null, connection as OdbcConnection);
            }
        }

        /// <summary>
        /// For all three engines, a closed connection is opened before the reader is returned. The
        /// reader keeps that connection in use until it is disposed.
        /// </summary>
        public static DbDataReader ExecuteReader(DbCommand command)
        {
            switch (_engine)
            {
                case DbEngine.Sql:
                    SqlCommand sqlCommand = command as SqlCommand;
                    // Stripping has to happen before Open, since StripProviderFromSqlConnection
                    // changes only closed connections.
                    StripProviderFromSqlConnection(sqlCommand.Connection);
                    if (sqlCommand.Connection.State == System.Data.ConnectionState.Closed)
                        sqlCommand.Connection.Open();
                    return sqlCommand.ExecuteReader();
                case DbEngine.OleDb:
                    if (!Holder168.IsWindowsAuthentication())
                        return null;

                    OleDbCommand oleDbCommand = command as OleDbCommand;
                    if (oleDbCommand.Connection.State == System.Data.ConnectionState.Closed)
                        oleDbCommand.Connection.Open();
                    return oleDbCommand.ExecuteReader();
                default:
                    OdbcCommand odbcCommand = command as OdbcCommand;
                    if (odbcCommand.Connection.State == System.Data.ConnectionState.Closed)
                        odbcCommand.Connection.Open();
                    // Only this ODBC path passes through BindNamedParameters before executing.
                    return BindNamedParameters(odbcCommand).ExecuteReader();
            }
        }
        /// <summary>
        /// Unlike ExecuteReader, this does not open a closed connection, so the caller must open it
        /// first. Under OleDb with the Holder168 check false, it returns -1 without running
        /// anything.
        /// </summary>
        public static int ExecuteNonQuery(DbCommand command)
        {
            switch (_engine)
            {
                case DbEngine.Sql:
                    SqlCommand sqlCommand = command as SqlCommand;
                    StripProviderFromSqlConnection(sqlCommand.Connection);
                    return sqlCommand.ExecuteNonQuery();
                case DbEngine.OleDb:
                    if (!Holder168.IsWindowsAuthentication())
                        return -1;

                    return (command as OleDbCommand).ExecuteNonQuery();
                default:
                    return BindNamedParameters(command as OdbcCommand).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Like ExecuteNonQuery, this expects an open connection. Under OleDb with a false
        /// Holder168 check, null comes back, which cannot be told apart from a query whose result
        /// is null.
        /// </summary>
        public static object ExecuteScalar(DbCommand command)
        {
            switch (_engine)
            {
                case DbEngine.Sql:
                    SqlCommand sqlCommand = command as SqlCommand;
                    StripProviderFromSqlConnection(sqlCommand.Connection);
                    return sqlCommand.ExecuteScalar();
                case DbEngine.OleDb:
                    if (!Holder168.IsWindowsAuthentication())
                        return null;

                    return (command as OleDbCommand).ExecuteScalar();
                default:
                    return BindNamedParameters(command as OdbcCommand).ExecuteScalar();
            }
        }

        /// <summary>
        /// Create a data adapter.
        /// </summary>
        /// <returns>A DbDataAdapter.</returns>
        public static DbDataAdapter CreateDataAdapter()
        {
            switch (_engine)
            {
                case DbEngine.Sql:
                    return new SqlDataAdapter();
                case DbEngine.OleDb:
                    if (!Holder168.IsWindowsAuthentication())
                        return null;

                    return new OleDbDataAdapter();
                default:
                    return new OdbcDataAdapter();
            }
        }

        /// <summary>
        /// The Sql engine strips the Provider key from the string before the adapter creates its
        /// own SqlConnection from it.
        /// </summary>
        public static DbDataAdapter CreateDataAdapter(string command, string connectionString)
        {
            switch (_engine)
            {
                case DbEngine.Sql:
                    connectionString = StripProviderFromConnectionString(connectionString);
                    return new SqlDataAdapter(command, connectionString);
                case DbEngine.OleDb:
                    if (!Holder168.IsWindowsAuthentication())
                        return null;

                    return new OleDbDataAdapter(command, connectionString);
                default:
                    return new OdbcDataAdapter(command, connectionString);
            }
        }

        /// <summary>
        /// Create a command builder that will generate SQL commands from a DbDataAdapter.
        /// </summary>
        /// <param name="dataAdapter">The DbDataAdapter to associate with the CommandBuilder.</param>
        /// <returns>A DbCommandBuilder.</returns>
        public static DbCommandBuilder CreateCommandBuilder(DbDataAdapter dataAdapter)
        {
            switch (_engine)
            {
                case DbEngine.Sql:
                    // The select command's connection is stripped, when there is one, so that the
                    // builder can use it to read the schema.
                    SqlDataAdapter sqlDataAdapter = dataAdapter as SqlDataAdapter;
                    if (sqlDataAdapter.SelectCommand != null && sqlDataAdapter.SelectCommand.Connection != null)
                        StripProviderFromSqlConnection(sqlDataAdapter.SelectCommand.Connection);
                    return new SqlCommandBuilder(sqlDataAdapter);
                case DbEngine.OleDb:
                    if (!Holder168.IsWindowsAuthentication())
                        return null;

                    // The direct casts throw InvalidCastException if the adapter belongs to
                    // another provider, whereas the Sql case uses 'as'.
                    return new OleDbCommandBuilder((OleDbDataAdapter)dataAdapter);
                default:
                    return new OdbcCommandBuilder((OdbcDataAdapter)dataAdapter);
            }
        }

        /// <summary>
        /// Converts a type name from QLM to a specific syntax (Sql or Access).
        /// </summary>
        /// <param name="type">The type name.</param>
        /// <returns>A string.</returns>
        private static string TypeNameFromSyntax(SqlSyntax _syntax, string type)
        {
            // Only the Sql syntax is mapped. Checks run in order and the first match wins, with
            // the matched word replaced inside the whole string. For example "LONGTEXT NOT NULL"
            // becomes "NVARCHAR(MAX) NOT NULL", "BIT" becomes "SMALLINT", and "CURRENCY" becomes
            // "DECIMAL(18,2)". Under MsAccess, or when no word matches, the trimmed input is
            // returned unchanged.
            type = type.Trim();
            if (_syntax == SqlSyntax.Sql)
            {
                if (type.IndexOf("LONGTEXT", StringComparison.OrdinalIgnoreCase) != -1)
                    return type.ReplaceCaseInsensitive("LONGTEXT", "NVARCHAR(MAX)");
                else if (type.IndexOf("DATETIME", StringComparison.OrdinalIgnoreCase) != -1)
                    return type.ReplaceCaseInsensitive("DATETIME", "DATETIME");
                else if (type.IndexOf("SHORT", StringComparison.OrdinalIgnoreCase) != -1)
                    return type.ReplaceCaseInsensitive("SHORT", "SMALLINT");
                else if (type.IndexOf("BIT", StringComparison.OrdinalIgnoreCase) != -1)
                    return type.ReplaceCaseInsensitive("BIT", "SMALLINT");
                else if (type.IndexOf("SMALLINT", StringComparison.OrdinalIgnoreCase) != -1)
                    return type.ReplaceCaseInsensitive("SMALLINT", "SMALLINT");
                else if (type.IndexOf("CURRENCY", StringComparison.OrdinalIgnoreCase) != -1)
                    return type.ReplaceCaseInsensitive("CURRENCY", "DECIMAL(18,2)");
            }

            return type;
        }

        public static bool AddPrimaryKeys(DbConnection connection, string table, string[] columns, out string errorMessage)
        {
            errorMessage = String.Empty;
            bool rc = false;

            // The Provider key is stripped while the connection is still closed, before
            // CreateCommand and well before anything opens it.
            if (_engine == DbEngine.Sql)
                StripProviderFromSqlConnection(connection as SqlConnection);
            DbCommand command = CreateCommand(connection);
            // Null here comes from the OleDb branch of CreateCommand when the Holder168 check
            // fails.
            if (command == null)
            {
                errorMessage = "Unable to create a command.";
                return rc;
            }

            // Table and column names are joined into the text as given. For example table "T" with
            // columns {"A","B"} gives "ALTER TABLE T ADD PRIMARY KEY (A, B)", and an empty array
            // gives "ALTER TABLE T ADD PRIMARY KEY ()".
            StringBuilder sql = new StringBuilder("ALTER TABLE " + table + " ADD PRIMARY KEY (");
            int i = 0;
            foreach (string s in columns)
            {
                if (i > 0)
                    sql.Append(", ");
                sql.Append(s);
                i++;
            }
            sql.Append(")");

            command.CommandText = sql.ToString();

            try
            {
                // The command runs through DbCommand directly, not through ExecuteNonQuery in this
                // class, so the connection must already be open. Under OleDb with the check
                // failing, the method has already returned false before this point.
                _ = command.ExecuteNonQuery();
                rc = true;
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                rc = false;
            }
            return rc;
        }
        
        /// <summary>
        /// These overloads default constraint to empty and allowNull to false. A constraint that is
        /// given is appended to the ALTER statement.
        /// </summary>
        public static bool AddColumn(DbConnection connection, string table, string column, string type, string defaultValue, out string errorMessage)
        {
            return AddColumn(connection, table, column, type, defaultValue, String.Empty, out errorMessage);
        }

        public static bool AddColumn(DbConnection connection, string table, string column, string type, string defaultValue, string constraint, out string errorMessage)
        {
            return AddColumn(connection, table, column, type, defaultValue, constraint, false, out errorMessage);
        }

        /// <summary>
        /// Runs the ALTER through this class's ExecuteReader, which opens a closed connection, and
        /// then disposes the reader. Any exception, including one from a null command, is caught.
        /// It returns false with the message and the SQL text that was being run.
        /// </summary>
        public static bool AddColumn(DbConnection connection, string table, string column, string type, string defaultValue, string constraint, bool allowNull, out string errorMessage)
        {
            Object reader = null;
            errorMessage = String.Empty;
            string commandText = String.Empty;
            bool rc = false;

            try
            {
                if (_engine == DbEngine.Sql)
                    StripProviderFromSqlConnection(connection as SqlConnection);
                DbCommand command = CreateCommand(connection);
                if (_syntax == SqlSyntax.Sql)
                {
                    type = TypeNameFromSyntax(_syntax, type);

                    // Under Sql syntax the default is put into the ALTER only when a value is
                    // given and nulls are not allowed. For example column "N", type "SHORT",
                    // default "0" gives "ALTER TABLE T ADD N SMALLINT DEFAULT 0".
                    if (String.IsNullOrEmpty(defaultValue) || allowNull)
                        commandText = String.Format("ALTER TABLE {0} ADD {1} {2}", table, column, type);
                    else
                        commandText = String.Format("ALTER TABLE {0} ADD {1} {2} DEFAULT {3}", table, column, type, defaultValue);
                }
                else
                {
                    // Access syntax puts the table name in brackets and leaves the type unmapped
                    // and without DEFAULT. Any default is applied afterwards by the UPDATE below.
                    commandText = String.Format("ALTER TABLE [{0}] ADD {1} {2}", table, column, type);
                }
                // The constraint goes at the very end, after any DEFAULT clause.
                if (!String.IsNullOrEmpty(constraint))
                    commandText += " " + constraint;
                command.CommandText = commandText;
                try
                {
                    reader = ExecuteReader(command);
                }
                finally
                {
                    if (reader != null)
                        ((IDisposable)reader).Dispose();
                }
                // Under Access syntax, existing rows get the default through an UPDATE on the same
                // command. For example default "0" runs "UPDATE T SET N = 0" after the ALTER.
                // Under Sql syntax the DEFAULT clause already covered this.
                if (_syntax == SqlSyntax.MsAccess)
                {
                    if (String.IsNullOrEmpty(defaultValue) == false)
                    {
                        commandText = String.Format("UPDATE {0} SET {1} = {2}", table, column, defaultValue);
                        command.CommandText = commandText;
                        try
                        {
                            reader = ExecuteReader(command);
                        }
                        finally
                        {
                            if (reader != null)
                                ((IDisposable)reader).Dispose();
                        }
                    }
                }
                rc = true;
            }
            catch (Exception e)
            {
                errorMessage = "Exception: " + e.Message + " SQL statement: " + commandText;
                rc = false;
            }            
            return rc;
        }

        /// <summary>
        /// Follows the same shape as AddPrimaryKeys. It strips the Provider key, creates the
        /// command, and runs it directly on DbCommand, so the connection must already be open.
        /// </summary>
        public static bool TruncateTable(DbConnection connection, string tableName, out string errorMessage)
        {
            errorMessage = String.Empty;
            bool rc = false;

            if (_engine == DbEngine.Sql)
                StripProviderFromSqlConnection(connection as SqlConnection);
            DbCommand command = CreateCommand(connection);
            if (command == null)
            {
                errorMessage = "Unable to create a command.";
                return rc;
            }

            // The table name goes into the statement exactly as passed.
            command.CommandText = "TRUNCATE TABLE " + tableName;

            try
            {
                _ = command.ExecuteNonQuery();
                rc = true;
            }
            catch (Exception e)
            {
                // rc stays false from its initial value, so only the message has to be set here.
                errorMessage = e.Message;
            }
            return rc;
        }
       
    }
}
