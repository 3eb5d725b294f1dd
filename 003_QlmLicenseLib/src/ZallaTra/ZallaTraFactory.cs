/*
 * Creates ADO.NET connections, commands, readers, data adapters and command builders for one of
 * three providers (OleDb, SqlClient, ODBC), and runs schema changes such as adding columns or
 * primary keys and truncating tables. Two static fields hold process-wide settings, so Initialize
 * and InitializeSyntax should run before any other call: the engine decides which provider type
 * each factory method creates or casts to, and the syntax decides how AddColumn writes its SQL.
 * Objects passed back in must come from the same engine's methods, because every method casts its
 * argument with `as` to that engine's concrete type. For the SqlClient engine, each entry point
 * first removes any Provider keyword from the connection string, since SqlClient does not accept
 * that keyword.
 */
using System;
using System.Data.Common;
using System.Text.RegularExpressions;
using System.Data;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Data.OleDb;

namespace ZallaTra
{
    public class ZallaTraFactory
    {
        #region Static Factory

        /// <summary>
        /// Engine shared by every factory method; it stays OleDb until Initialize is called.
        /// </summary>
        private static DbEngine _dbEngine = DbEngine.OleDb;

        public enum DbEngine 
        {
            OleDb,
            Sql,
            Odbc
        }

        public static void Initialize(DbEngine engine)
        {
            _dbEngine = engine;
        }

        /// <summary>
        /// Picks the engine by substring, and the "sql" test runs first. For example "SqlServer"
        /// gives Sql, "odbc" gives Odbc, and any other text, such as "Access", gives OleDb. A null
        /// argument throws at ToLower.
        /// </summary>
        public static void Initialize(string engine)
        {
            engine = engine.ToLower();
            if (engine.IndexOf("sql", StringComparison.OrdinalIgnoreCase) != -1)
                _dbEngine = DbEngine.Sql;
            else if (engine.IndexOf("odbc", StringComparison.OrdinalIgnoreCase) != -1)
                _dbEngine = DbEngine.Odbc;
            else
                _dbEngine = DbEngine.OleDb;
        }

        /// <summary>
        /// Syntax read by AddColumn; it stays MsAccess until InitializeSyntax is called.
        /// </summary>
        private static SqlSyntax _sqlSyntax = SqlSyntax.MsAccess;

        public enum SqlSyntax
        {
            Sql,
            MsAccess
        }

        /// <summary>
        /// Any text containing "sql" gives Sql, and text containing "msaccess" gives MsAccess.
        /// Unlike the field's starting value, unrecognised text such as "oracle" falls back to Sql,
        /// not MsAccess.
        /// </summary>
        public static void InitializeSyntax(string syntax)
        {
            syntax = syntax.ToLower();
            if (syntax.IndexOf("sql", StringComparison.OrdinalIgnoreCase) != -1)
                _sqlSyntax = SqlSyntax.Sql;
            else if (syntax.IndexOf("msAccess", StringComparison.OrdinalIgnoreCase) != -1)
                _sqlSyntax = SqlSyntax.MsAccess;
            else
                _sqlSyntax = SqlSyntax.Sql;
        }

        public static SqlSyntax Syntax
        {
            get
            {
                return _sqlSyntax;
            }
        }

        /// <summary>
        /// The lazy pattern removes each case-insensitive "Provider=...;" up to its first
        /// semicolon. For example "Provider=SQLOLEDB;Data Source=x;" becomes "Data Source=x;". A
        /// Provider entry with no semicolon after it is left in place.
        /// </summary>
        public static string StripProviderFromConnectionString(string connectionString)
        {
            string newConnectionString = System.Text.RegularExpressions.Regex.Replace(connectionString, "Provider=.*?;", "", RegexOptions.IgnoreCase);
            return newConnectionString;
        }

        /// <summary>
        /// Acts only on a non-null closed connection, because SqlConnection lets ConnectionString
        /// be assigned only while it is closed. It writes the string back only when something was
        /// removed.
        /// </summary>
        public static void StripProviderFromSqlConnection(SqlConnection connection)
        {
            bool isClosed = connection != null && connection.State == ConnectionState.Closed;
            if (isClosed)
            {
                string connectionString = StripProviderFromConnectionString(connection.ConnectionString);
                bool containsProvider = connectionString != connection.ConnectionString;

                if (containsProvider)
                {
                    connection.ConnectionString = connectionString;
                }
            }
        }

        /// <summary>
        /// Off Windows the OleDb engine returns null instead of a connection, so callers must check
        /// for it. ODBC also serves as the default branch.
        /// </summary>
        public static DbConnection CreateConnection(string connectionString)
        {
            switch (_dbEngine)
            {
                case DbEngine.Sql:
                    connectionString = StripProviderFromConnectionString(connectionString);
                    return new SqlConnection(connectionString);
                case DbEngine.OleDb:
                    return IsOSSystem.Windows() ? new OleDbConnection(connectionString) : null;
                case DbEngine.Odbc:
                default:
                    return new OdbcConnection(connectionString);
            }
        }

        /// <summary>
        /// The connection must be of the current engine's concrete type, for example one made by
        /// CreateConnection. Any other type makes the cast yield null, and CreateCommand then
        /// throws. Off Windows the OleDb engine returns null.
        /// </summary>
        public static DbCommand CreateCommand(DbConnection connection)
        {
            switch (_dbEngine)
            {
                case DbEngine.Sql:
                    {
                        SqlConnection sqlConnection = connection as SqlConnection;
                        StripProviderFromSqlConnection(sqlConnection);
                        SqlCommand cmd = sqlConnection.CreateCommand();
                        return cmd;
                    }
                case DbEngine.OleDb:
                    if (!IsOSSystem.Windows())
                    {
                        return null;
                    }
                    else
                    {
                        OleDbConnection oleDbConnection = connection as OleDbConnection;
                        OleDbCommand cmd = oleDbConnection.CreateCommand();
                        return cmd;
                    }
                case DbEngine.Odbc:
                default:
                {
                    OdbcConnection odbcConnection = connection as OdbcConnection;
                    OdbcCommand cmd = odbcConnection.CreateCommand();
                    return cmd;
                }
            }
        }

        /// <summary>
        /// Each branch opens the command's connection when it is closed and leaves it open after
        /// returning the reader. The caller closes it, and the reader must be disposed before the
        /// connection runs another command.
        /// </summary>
        public static DbDataReader ExecuteReader(DbCommand command)
        {
            switch (_dbEngine)
            {
                case DbEngine.Sql:
                    {
                        SqlCommand cmd = command as SqlCommand;
                        StripProviderFromSqlConnection(cmd.Connection);
                        bool mustOpen = cmd.Connection.State == ConnectionState.Closed;
                        if (mustOpen)
                            cmd.Connection.Open();
                        SqlDataReader reader = cmd.ExecuteReader();
                        return reader;
                    }
                case DbEngine.OleDb:
                    {
                        if (!IsOSSystem.Windows())
                        {
                            return null;
                        }
                        else
                        {
                            OleDbCommand cmd = command as OleDbCommand;
                            bool mustOpen = cmd.Connection.State == ConnectionState.Closed;
                            if (mustOpen)
                                cmd.Connection.Open();
                            OleDbDataReader reader = cmd.ExecuteReader();
                            return reader;
                        }
                    }
                case DbEngine.Odbc:
                default:
                {
                    OdbcCommand cmd = command as OdbcCommand;
                    bool mustOpen = cmd.Connection.State == ConnectionState.Closed;
                    if (mustOpen)
                        cmd.Connection.Open();
                    OdbcDataReader reader = cmd.ExecuteReader();
                    return reader;
                }
            }
        }

        /// <summary>
        /// Unlike ExecuteReader, this does not open the connection, so it must already be open. Off
        /// Windows the OleDb engine returns -1 without running anything.
        /// </summary>
        public static int ExecuteNonQuery(DbCommand command)
        {
            int result;
            switch (_dbEngine)
            {
                case DbEngine.Sql:
                    {
                        SqlCommand cmd = command as SqlCommand;
                        StripProviderFromSqlConnection(cmd.Connection);
                        result = cmd.ExecuteNonQuery();
                    }
                    break;
                case DbEngine.OleDb:
                    if (!IsOSSystem.Windows())
                    {
                        result = -1;
                        break;
                    }
                    else
                    {
                        OleDbCommand cmd = command as OleDbCommand;
                        result = cmd.ExecuteNonQuery();
                        break;
                    }
                case DbEngine.Odbc:
                default:
                {
                    OdbcCommand cmd = command as OdbcCommand;
                    result = cmd.ExecuteNonQuery();
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// The connection must already be open here as well. Off Windows the OleDb engine returns
        /// null, which matches what the provider returns for an empty result set.
        /// </summary>
        public static object ExecuteScalar(DbCommand command)
        {
            object result;
            switch (_dbEngine)
            {
                case DbEngine.Sql:
                {
                    SqlCommand cmd = command as SqlCommand;
                    StripProviderFromSqlConnection(cmd.Connection);
                    result = cmd.ExecuteScalar();
                    break;
                }
                case DbEngine.OleDb:
                    if (!IsOSSystem.Windows())
                    {
                        result = null;
                        break;
                    }
                    else
                    {
                        OleDbCommand cmd = command as OleDbCommand;
                        result = cmd.ExecuteScalar();
                        break;
                    }
                case DbEngine.Odbc:
                default:
                {
                    OdbcCommand cmd = command as OdbcCommand;
                    result = cmd.ExecuteScalar();
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// The adapter has no commands or connection yet; the caller assigns SelectCommand before
        /// filling.
        /// </summary>
        public static DbDataAdapter CreateDataAdapter()
        {
            switch (_dbEngine)
            {
                case DbEngine.Sql:
                    return new SqlDataAdapter();
                case DbEngine.OleDb:
                    return IsOSSystem.Windows() ? new OleDbDataAdapter() : null;
                case DbEngine.Odbc:
                default:
                {
                    return new OdbcDataAdapter();
                }
            }
        }

        /// <summary>
        /// The adapter gets its own connection from the string. Under SqlClient the Provider
        /// keyword is removed first.
        /// </summary>
        public static DbDataAdapter CreateDataAdapter(string command, string connectionString)
        {
            switch (_dbEngine)
            {
                case DbEngine.Sql:
                    connectionString = StripProviderFromConnectionString(connectionString);
                    return new SqlDataAdapter(command, connectionString);
                case DbEngine.OleDb:
                    return IsOSSystem.Windows() ? new OleDbDataAdapter(command, connectionString) : null;
                case DbEngine.Odbc:
                default:
                {
                    return new OdbcDataAdapter(command, connectionString);
                }
            }
        }

        /// <summary>
        /// The builder derives INSERT, UPDATE and DELETE commands from the adapter's SelectCommand.
        /// Under SqlClient, the Provider keyword is removed from that command's connection whenever
        /// both exist. An adapter with no SelectCommand is passed to the builder unchanged.
        /// </summary>
        public static DbCommandBuilder CreateCommandBuilder(DbDataAdapter dataAdapter)
        {
            switch (_dbEngine)
            {
                case DbEngine.Sql:
                    {
                        SqlDataAdapter adapter = dataAdapter as SqlDataAdapter;
                        SqlCommand cmd = adapter.SelectCommand;
                        SqlConnection sqlConnection = cmd != null ? cmd.Connection : null;
                        bool isConnectionStringSet = sqlConnection != null;

                        if (isConnectionStringSet)
                        {
                            StripProviderFromSqlConnection(adapter.SelectCommand.Connection as SqlConnection);
                        }
                        SqlCommandBuilder commandBuilder = new SqlCommandBuilder(adapter);
                        return commandBuilder;
                    }
                case DbEngine.OleDb:
                    if (!IsOSSystem.Windows())
                    {
                        return null;
                    }
                    else
                    {
                        OleDbDataAdapter adapter = dataAdapter as OleDbDataAdapter;
                        OleDbCommandBuilder commandBuilder = new OleDbCommandBuilder(adapter);
                        return commandBuilder;
                    }
                case DbEngine.Odbc:
                default:
                {
                    OdbcDataAdapter adapter = dataAdapter as OdbcDataAdapter;
                    OdbcCommandBuilder commandBuilder = new OdbcCommandBuilder(adapter);
                    return commandBuilder;
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds "ALTER TABLE T ADD CONSTRAINT PK_T PRIMARY KEY (a, b)" for columns {a, b}, with
        /// each name written by QueryStringHelper.AppendColumnString. Only the execution is inside
        /// the try: a failure there returns false with the base exception's message. Failures while
        /// creating the command propagate to the caller.
        /// </summary>
        public static bool AddPrimaryKeys(DbConnection connection, string table, string[] columns, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;

            bool isSqlServer = _dbEngine == DbEngine.Sql;
            if (isSqlServer)
            {
                StripProviderFromSqlConnection(connection as SqlConnection);
            }
            DbCommand cmd = CreateCommand(connection);

            System.Text.StringBuilder sql = new System.Text.StringBuilder("ALTER TABLE " + table + " ADD CONSTRAINT PK_" + table + " PRIMARY KEY (");
            // The counter i tracks j and serves only to put ", " before every column after the
            // first.
            int i = 0;
            for(int j =0; j< columns.Length; j++)
            {
                string column = columns[j];
                if (i > 0)
                {
                    sql.Append(", ");
                }
                QueryStringHelper.AppendColumnString(sql, column);
                i++;
            }
            sql.Append(")");

            cmd.CommandText = sql.ToString();

            try
            {
                // Goes through ExecuteNonQuery, so the connection must already be open.
                ExecuteNonQuery(cmd);
                result = true;

            }
            catch (Exception ex)
            {
                errorMessage = ex.GetBaseException().Message;
            }
            return result;

         }

        /// <summary>
        /// Adds a column with no constraint; forwards to the overload below.
        /// </summary>
        public static bool AddColumn(DbConnection connection, string table, string column, string type, string defaultValue, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;
            try
            {
                result = AddColumn(connection, table, column, type, defaultValue, string.Empty, out errorMessage);
            }
            finally { }

            return result;
        }

        /// <summary>
        /// Adds a column that does not allow NULL; forwards with allowNull false.
        /// </summary>
        public static bool AddColumn(DbConnection connection, string table, string column, string type, string defaultValue, string constraint, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;
            try
            {
                result = AddColumn(connection, table, column, type, defaultValue, constraint, false, out errorMessage);
            }
            finally { }

            return result;
        }

        /// <summary>
        /// Returns true only when every statement ran. Any exception returns false, with a message
        /// holding the base error and the last SQL text.
        /// </summary>
        public static bool AddColumn(DbConnection connection, string table, string column, string type,  string defaultValue,  string constraint, bool allowNull, out string errorMessage)
        {
            bool result = false;
            DbDataReader reader = null;
            errorMessage = string.Empty;

            string sql = string.Empty;

            try
            {
                bool isSqlServer = _dbEngine == DbEngine.Sql;
                if (isSqlServer)
                {
                    StripProviderFromSqlConnection(connection as SqlConnection);
                }

                DbCommand cmd = CreateCommand(connection);

                var sqlSyntax = ZallaTraFactory.Syntax;

                // With Sql syntax the type is first mapped by QueryStringHelper.DataTypeMap. A
                // non-empty default with allowNull false adds NOT NULL DEFAULT. For example table
                // L, column Seats, type int, default 1 gives "ALTER TABLE L ADD Seats <mapped int>
                // NOT NULL DEFAULT 1". An empty default, or allowNull true, leaves the column
                // nullable with no default.
                if (sqlSyntax == SqlSyntax.Sql)
                {
                    type = QueryStringHelper.DataTypeMap(ZallaTraFactory.Syntax, type);

                    bool hasNoDefault = string.IsNullOrEmpty(defaultValue) || allowNull;
                    if (hasNoDefault)
                    {
                        sql = string.Format("ALTER TABLE {0} ADD {1} {2}", table, column, type);
                    }
                    else
                    {
                        sql = string.Format("ALTER TABLE {0} ADD {1} {2} NOT NULL DEFAULT {3}", table, column, type, defaultValue);
                    }
                }
                else
                {
                    // MsAccess syntax keeps the type as given and never writes a DEFAULT clause;
                    // the default is applied by the UPDATE below.
                    sql = string.Format("ALTER TABLE {0} ADD {1} {2}", table, column, type);
                }

                // The constraint text is appended verbatim after the type and any default clause.
                if (!string.IsNullOrEmpty(constraint))
                {
                    sql += " " + constraint;
                }

                cmd.CommandText = sql;
                // Running through ExecuteReader opens a closed connection, which then stays open.
                // The empty using block disposes the reader at once, so the connection is free for
                // the next statement.
                using (reader = ExecuteReader(cmd))
                {
                }

                // Under MsAccess syntax with a default, every existing row is set to the default
                // value after the column is added. If this second statement fails, the column
                // remains and the method still returns false.
                bool isMsAccessTextBug = (sqlSyntax == ZallaTraFactory.SqlSyntax.MsAccess) &&
                    !string.IsNullOrEmpty(defaultValue);
                if (isMsAccessTextBug)
                {
                    sql = string.Format("UPDATE {0} SET {1} = {2}", table, column, defaultValue);
                    cmd.CommandText = sql;
                    using (reader = ExecuteReader(cmd))
                    {
                    }
                }

                result = true;
            }
            catch (Exception ex)
            {
                result = false;
                errorMessage = "Add column failed: " + ex.GetBaseException().Message + " Query: " + sql;
            }
            finally
            { }
            return result;
         }

        /// <summary>
        /// Sends "Truncate Table name;" through ExecuteNonQuery, so the connection must already be
        /// open. A failure while executing returns false with the base exception's message;
        /// failures while creating the command propagate.
        /// </summary>
        public static bool TruncateTable(DbConnection connection, string tableName, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;

            bool isSqlServer = _dbEngine == DbEngine.Sql;
            if (isSqlServer)
            {
                StripProviderFromSqlConnection(connection as SqlConnection);
            }
            DbCommand cmd = CreateCommand(connection);

            cmd.CommandText = string.Format("Truncate Table {0};", tableName);

            try
            {
                ExecuteNonQuery(cmd);
                result = true;

            }
            catch (Exception ex)
            {
                errorMessage = ex.GetBaseException().Message;
            }
            return result;
        }
    }
}
