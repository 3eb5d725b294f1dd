/*
 * Chooses among the SQL Server, OLE DB and ODBC ADO.NET providers behind the common DbConnection,
 * DbCommand, DbDataAdapter and DbCommandBuilder types, and builds schema-changing statements. Two
 * process-wide static fields, the engine and the syntax, are set through Initialize and
 * InitializeSyntax and read on each call, so they should be set before any objects are created; an
 * object made under one engine and passed back after a switch fails its cast. On the SQL Server
 * path, "Provider=" segments are removed from connection strings because SqlClient rejects that
 * keyword. On non-Windows hosts the OLE DB branches return null or -1 instead of creating objects.
 * The schema helpers insert names directly into ALTER or TRUNCATE text and report failure as false
 * plus an error message rather than throwing.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text;
using System.Text.RegularExpressions;

namespace ZallaTra
{
    public class ZallaTraFactory
    {
        public enum DbEngine { OleDb, Sql, Odbc }
        public enum SqlSyntax { Sql, MsAccess }
        /// <summary>
        /// Starts as OleDb, so until Initialize is called every factory method on a non-Windows
        /// host takes the OLE DB branch and returns null or -1.
        /// </summary>
        private static DbEngine m_engine = DbEngine.OleDb;
        /// <summary>
        /// Starts as MsAccess, but InitializeSyntax with an unrecognised or empty string picks Sql,
        /// so calling it with nothing differs from never calling it.
        /// </summary>
        private static SqlSyntax m_syntax = SqlSyntax.MsAccess;

        /// <summary>
        /// Initializes the specified engine.
        /// </summary>
        /// <param name="engine">The engine.</param>
        public static void Initialize(DbEngine engine)
        {
            m_engine = engine;
        }

        /// <summary>
        /// Initializes the specified engine.
        /// </summary>
        /// <param name="engine">The engine.</param>
        public static void Initialize(string engine)
        {
            // A null name becomes empty, matches neither test below, and so selects OleDb.
            engine = (engine ?? string.Empty).Trim();
            // Substring match checked before "odbc", so a name such as "MsSqlServer" selects Sql,
            // and a name containing both words also selects Sql.
            if( engine.IndexOf( "sqlserver", StringComparison.OrdinalIgnoreCase ) != -1 )
            {
                m_engine = DbEngine.Sql;
                return;
            }

            if( engine.IndexOf("odbc", StringComparison.OrdinalIgnoreCase) != -1 )
            {
                m_engine = DbEngine.Odbc;
                return;
            }

            m_engine = DbEngine.OleDb;
        }

        /// <summary>
        /// Initializes the specified syntax.
        /// </summary>
        /// <param name="syntax">The syntax.</param>
        public static void InitializeSyntax (string syntax)
        {
            // Null becomes empty, which falls through to the final Sql default.
            syntax = (syntax ?? string.Empty).Trim();
            // "sql" is tested first, so any string containing it selects Sql even if it also
            // contains "access"; "MsAccess" matches only the second test.
            if( syntax.IndexOf("sql", StringComparison.OrdinalIgnoreCase) != -1 )
            {
                m_syntax = SqlSyntax.Sql;
                return;
            }

            if (syntax.IndexOf("access", StringComparison.OrdinalIgnoreCase) != -1)
            {
                m_syntax = SqlSyntax.MsAccess;
                return;
            }

            m_syntax = SqlSyntax.Sql;
        }

        /// <summary>
        /// Gets the syntax.
        /// </summary>
        /// <value>The syntax.</value>
        public static SqlSyntax Syntax => m_syntax;

        /// <summary>
        /// Removes every "Provider=...;" segment case-insensitively, e.g. "Provider=SQLOLEDB;Data
        /// Source=x;" becomes "Data Source=x;". A Provider segment needs its trailing semicolon to
        /// be matched.
        /// </summary>
        public static string StripProviderFromConnectionString(string connectionString)
        {
            return Regex.Replace(connectionString, "Provider=[^;]*;", "", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Rewrites the string only on a closed connection, because ADO.NET does not allow
        /// ConnectionString to be set while a connection is open; null connections are ignored.
        /// </summary>
        public static void StripProviderFromSqlConnection(SqlConnection connection)
        {
            if (null == connection)
                return;

            if( connection.State != ConnectionState.Closed )
                return;

            string origString = connection.ConnectionString;
            string newString = StripProviderFromConnectionString(origString);
            // Assigns only when stripping changed something, leaving an unchanged connection
            // alone.
            if (!origString.Equals(newString))
            {
                connection.ConnectionString = newString;
            }
        }

        /// <summary>
        /// The caller owns and must dispose the returned connection, and must check for null on the
        /// OLE DB path on non-Windows hosts.
        /// </summary>
        public static DbConnection CreateConnection(string connectionString)
        {
            switch (m_engine)
            {
                case DbEngine.Sql:
                    connectionString = StripProviderFromConnectionString(connectionString);
                    return new SqlConnection(connectionString);
                case DbEngine.OleDb:
                    if (OperatingSystem.IsWindows() == false)
                    {
                        return null;
                    }
                    return new System.Data.OleDb.OleDbConnection(connectionString);
                // Odbc also serves as the fallback for any other enum value.
                case DbEngine.Odbc:
                default:
                    return new System.Data.Odbc.OdbcConnection(connectionString);
            }
        }

        /// <summary>
        /// The connection must be of the concrete type for the current engine; otherwise the "as"
        /// cast yields null and the CreateCommand call throws.
        /// </summary>
        public static DbCommand CreateCommand(DbConnection connection)
        {
            switch (m_engine)
            {
                case DbEngine.Sql:
                    SqlConnection sqlConnection = connection as SqlConnection;
                    // Stripping runs here too so a SqlConnection whose string was set elsewhere is
                    // cleaned while still closed.
                    ZallaTraFactory.StripProviderFromSqlConnection(sqlConnection);
                    return sqlConnection.CreateCommand();
                case DbEngine.OleDb:
                    if (OperatingSystem.IsWindows() == false)
                    {
                        return null;
                    }
                    return (connection as System.Data.OleDb.OleDbConnection).CreateCommand();
                case DbEngine.Odbc:
                default:
                    return (connection as System.Data.Odbc.OdbcConnection).CreateCommand();
            }
        }

        /// <summary>
        /// Unlike ExecuteNonQuery and ExecuteScalar, this opens a closed connection itself and
        /// leaves it open after the reader is returned, so the caller closes both the reader and
        /// the connection.
        /// </summary>
        public static DbDataReader ExecuteReader(DbCommand command)
        {
            switch (m_engine)
            {
                case DbEngine.Sql:
                    SqlCommand sqlCommand = command as SqlCommand;
                    // Stripping has to come before Open, since the connection string can only be
                    // changed while the connection is closed.
                    ZallaTraFactory.StripProviderFromSqlConnection(sqlCommand.Connection);
                    if (sqlCommand.Connection.State == ConnectionState.Closed)
                    {
                        sqlCommand.Connection.Open();
                    }
                    return sqlCommand.ExecuteReader();
                case DbEngine.OleDb:
                    if (OperatingSystem.IsWindows() == false)
                    {
                        return null;
                    }
                    System.Data.OleDb.OleDbCommand commandOleDB = command as System.Data.OleDb.OleDbCommand;
                    if (commandOleDB.Connection.State == ConnectionState.Closed)
                    {
                        commandOleDB.Connection.Open();
                    }
                    return commandOleDB.ExecuteReader();
                case DbEngine.Odbc:
                    default:
                    System.Data.Odbc.OdbcCommand commandOdbc = command as System.Data.Odbc.OdbcCommand;
                    if (commandOdbc.Connection.State == ConnectionState.Closed)
                    {
                        commandOdbc.Connection.Open();
                    }
                    return commandOdbc.ExecuteReader();
            }
        }

        /// <summary>
        /// Does not open the connection, so the caller must open it first. The -1 returned on
        /// non-Windows OLE DB matches the value ADO.NET returns for statements that affect no rows,
        /// so the two cannot be told apart.
        /// </summary>
        public static int ExecuteNonQuery(DbCommand command)
        {
            switch (m_engine)
            {
                case DbEngine.Sql:
                    SqlCommand sqlCommand = command as SqlCommand;
                    ZallaTraFactory.StripProviderFromSqlConnection(sqlCommand.Connection);
                    return sqlCommand.ExecuteNonQuery();
                case DbEngine.OleDb:
                    if (OperatingSystem.IsWindows() == false)
                    {
                        return -1;
                    }
                    return (command as System.Data.OleDb.OleDbCommand).ExecuteNonQuery();
                case DbEngine.Odbc:
                default:
                    return (command as System.Data.Odbc.OdbcCommand).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Does not open the connection. A null result on non-Windows OLE DB looks the same as a
        /// query that returned no rows.
        /// </summary>
        public static object ExecuteScalar(DbCommand command)
        {
            switch (m_engine)
            {
                case DbEngine.Sql:
                    SqlCommand sqlCommand = command as SqlCommand;
                    ZallaTraFactory.StripProviderFromSqlConnection(sqlCommand.Connection);
                    return sqlCommand.ExecuteScalar();
                case DbEngine.OleDb:
                    if (OperatingSystem.IsWindows() == false)
                    {
                        return null;
                    }
                    return (command as System.Data.OleDb.OleDbCommand).ExecuteScalar();
                case DbEngine.Odbc:
                default:
                    return (command as System.Data.Odbc.OdbcCommand).ExecuteScalar();
            }
        }

        public static DbDataAdapter CreateDataAdapter()
        {
            switch (m_engine)
            {
                case DbEngine.Sql:
                    return new SqlDataAdapter();
                case DbEngine.OleDb:
                    if (OperatingSystem.IsWindows() == false)
                    {
                        return null;
                    }
                    return new System.Data.OleDb.OleDbDataAdapter();
                case DbEngine.Odbc:
                default:
                    return new System.Data.Odbc.OdbcDataAdapter();
            }
        }

        /// <summary>
        /// The adapter manages its own connection from the string, so on the SQL Server path the
        /// Provider segment is stripped from the string itself.
        /// </summary>
        public static DbDataAdapter CreateDataAdapter(string command, string connectionString)
        {
            switch (m_engine)
            {
                case DbEngine.Sql:
                    connectionString = StripProviderFromConnectionString(connectionString);
                    return new SqlDataAdapter(command, connectionString);
                case DbEngine.OleDb:
                    if (OperatingSystem.IsWindows() == false)
                    {
                        return null;
                    }
                    return new System.Data.OleDb.OleDbDataAdapter(command, connectionString);
                case DbEngine.Odbc:
                default:
                    return new System.Data.Odbc.OdbcDataAdapter(command, connectionString);
            }
        }

        /// <summary>
        /// The builder derives insert, update and delete commands from the adapter's SelectCommand.
        /// On SQL Server, only a DeleteCommand connection that already exists is stripped.
        /// </summary>
        public static DbCommandBuilder CreateCommandBuilder(DbDataAdapter dataAdapter)
        {
            switch (m_engine)
            {
                case DbEngine.Sql:
                    SqlDataAdapter sqlDataAdapter = dataAdapter as SqlDataAdapter;
                    SqlCommand sqlCommand = sqlDataAdapter.DeleteCommand;
                    // Guards against an adapter that has no DeleteCommand yet, which is the usual
                    // state before a builder has run.
                    SqlConnection? connection = (sqlCommand == null) ? null : sqlCommand.Connection;
                    if (connection != null)
                    {
                        ZallaTraFactory.StripProviderFromSqlConnection(sqlDataAdapter.DeleteCommand.Connection);
                    }
                    return new SqlCommandBuilder (sqlDataAdapter);
                case DbEngine.OleDb:
                    if (OperatingSystem.IsWindows() == false)
                    {
                        return null;
                    }
                    return new System.Data.OleDb.OleDbCommandBuilder(dataAdapter as System.Data.OleDb.OleDbDataAdapter);
                case DbEngine.Odbc:
                default:
                    return new System.Data.Odbc.OdbcCommandBuilder(dataAdapter as System.Data.Odbc.OdbcDataAdapter);
            }
        }

        /// <summary>
        /// Used only for Sql syntax: it trims the type text, rewrites the first marker it finds and
        /// returns at once, so at most one rewrite happens per call. For example, "  value[ " is
        /// trimmed to "value[" and returned as "[value]", and "*]" becomes "[issue]". Under
        /// MsAccess the text is only trimmed.
        /// </summary>
        private static string CheckQuotes(SqlSyntax syntax, string source)
        {
            source = source.Trim();
            if (syntax == SqlSyntax.Sql)
            {
                if (source.IndexOf("issue[", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    return source.Replace("issue[", "[issue]");
                }

                if (source.IndexOf("day[", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    return source.Replace("day[", "[day]");
                }

                if (source.IndexOf("value[", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    return source.Replace("value[", "[value]");
                }

                if (source.IndexOf("date[", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    return source.Replace("date[", "[date]");
                }

                if (source.IndexOf("[]", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    return source.Replace("[]", "[]");
                }

                if (source.IndexOf("*]", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    return source.Replace("*]", "[issue]");
                }
            }
            return source;
        }

        /// <summary>
        /// Adds the primary keys.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="table">The table.</param>
        /// <param name="columns">The columns.</param>
        /// <returns></returns>
        public static bool AddPrimaryKeys(DbConnection connection, string table, string[] columns, out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;
            if( m_engine == ZallaTraFactory.DbEngine.Sql )
            {
                ZallaTraFactory.StripProviderFromSqlConnection(connection as SqlConnection);
            }

            DbCommand command = connection.CreateCommand();
            StringBuilder sql = new(string.Format("ALTER TABLE {0} ADD CONSTRAINT PK_{0} PRIMARY KEY (", table));
            int count = 0;
            foreach (string column in columns)
            {
                // Puts a separator before every column except the first. An empty array yields
                // "()", which the database rejects, and its message is returned.
                if (count > 0)
                { sql.Append(", "); }
                sql.Append(column);
                count++;
            }
            sql.Append(")");
            command.CommandText = sql.ToString();
            try
            {
                _ = command.ExecuteNonQuery();
                success = true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            return success;
        }

        /// <summary>
        /// Same as the full overload with no constraint and allowNull false.
        /// </summary>
        public static bool AddColumn(DbConnection connection, string table, string column, string type, string defaultValue, out string errorMessage)
        {
            return ZallaTraFactory.AddColumn(connection, table, column, type, defaultValue, string.Empty, out errorMessage);
        }

        public static bool AddColumn( DbConnection connection, 
                                      string table, 
                                      string column, 
                                      string type, 
                                      string defaultValue, 
                                      string constraint, 
                                      out string errorMessage)
        {
            return ZallaTraFactory.AddColumn(connection, table, column, type, defaultValue, constraint, false, out errorMessage);
        }

        public static bool AddColumn( DbConnection connection, 
                                      string table, 
                                      string column, string type, 
                                      string defaultValue, 
                                      string constraint, 
                                      bool allowNull, 
                                      out string errorMessage)
        {
            // Declared outside the try so the catch can report the statement that was being run.
            string sql = string.Empty;
            DbDataReader? reader = null;
            errorMessage = string.Empty;

            bool success = false;
            try
            {
                if (m_engine == ZallaTraFactory.DbEngine.Sql)
                {
                    ZallaTraFactory.StripProviderFromSqlConnection(connection as SqlConnection);
                }

                DbCommand command = connection.CreateCommand();
                // Sql syntax adds the column and its default in one statement. For table T, column
                // C, type "int" and default "0" this gives "ALTER TABLE T ADD C int DEFAULT 0".
                // The DEFAULT clause is dropped when the default is blank or allowNull is true.
                if( m_syntax == ZallaTraFactory.SqlSyntax.Sql )
                {
                    type = ZallaTraFactory.CheckQuotes( m_syntax, type );

                    if (string.IsNullOrWhiteSpace(defaultValue) || allowNull == true)
                    {
                        sql = string.Format("ALTER TABLE {0} ADD {1} {2}", table, column, type);
                    }
                    else
                    {
                        sql = string.Format("ALTER TABLE {0} ADD {1} {2} DEFAULT {3}", table, column, type, defaultValue);
                    }
                }
                else
                {
                    // Access syntax needs the COLUMN keyword and sets any default in a second
                    // statement below.
                    sql = string.Format("ALTER TABLE {0} ADD COLUMN {1} {2}", table, column, type);
                }

                command.CommandText = sql;
                try
                {
                    // DDL is run through ExecuteReader, and the reader is closed in finally so the
                    // connection has no open reader before the next statement runs on it.
                    reader = command.ExecuteReader();
                }
                finally
                {
                    reader?.Close();
                }

                // If this second statement fails, the column has already been added, yet the
                // method still returns false with the error.
                if( m_syntax == ZallaTraFactory.SqlSyntax.MsAccess )
                {
                    if (string.IsNullOrWhiteSpace(defaultValue) == false)
                    {
                        sql = string.Format("ALTER TABLE {0} ALTER COLUMN {1} SET DEFAULT {2}", table, column, defaultValue);

                        command.CommandText = sql;
                        try
                        {
                            reader = command.ExecuteReader();
                        }
                        finally
                        {
                            reader?.Close();
                        }
                    }
                }
                success = true;
            }
            catch (Exception ex)
            {
                // Includes the last statement built, which is the one that failed when the error
                // came from execution.
                errorMessage = string.Format("Error adding column: {0} ({1})", ex.Message, sql);
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Removes every row from the named table, inserting the name without quoting. The
        /// connection must be open, and execution errors come back as false with the exception
        /// message.
        /// </summary>
        public static bool TruncateTable(DbConnection connection, string tableName, out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;

            if( m_engine == ZallaTraFactory.DbEngine.Sql )
            {
                ZallaTraFactory.StripProviderFromSqlConnection(connection as SqlConnection);
            }

            DbCommand command = connection.CreateCommand();
            command.CommandText = string.Format("TRUNCATE TABLE {0}", tableName);
            try
            {
                _ = command.ExecuteNonQuery();
                success = true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            return success;
        }
    }
}
