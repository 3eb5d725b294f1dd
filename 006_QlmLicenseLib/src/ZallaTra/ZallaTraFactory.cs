/*
 * Hands out ADO.NET connections, commands, readers, adapters and command builders for one of three
 * providers (SqlClient, OleDb, Odbc), chosen by a process-wide static engine that every method
 * reads at call time, so Initialize should run before any object is created and objects passed
 * back in must belong to the engine currently set. A second static value, set by InitializeSyntax,
 * picks the SQL dialect used when the schema helpers build ALTER TABLE text. On the SqlClient path
 * each entry point first removes any Provider= key from the connection string, because
 * SqlConnection rejects that keyword. On non-Windows systems the OleDb paths return null (or -1)
 * instead of building OLE DB objects. The schema helpers format DDL from the strings they are
 * given and report failure through a bool and an out message.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Text;

namespace ZallaTra
{
    public class ZallaTraFactory
    {
        /// <summary>
        /// SQL dialect used only when generating DDL in AddColumn and TransformTypes; it is
        /// independent of the provider engine.
        /// </summary>
        public enum SqlSyntax
        {
            Sql,
            MsAccess
        }

        /// <summary>
        /// Provider family that decides which concrete ADO.NET classes every factory method creates
        /// or casts to.
        /// </summary>
        public enum DbEngine
        {
            OleDb,
            Sql,
            Odbc
        }

        /// <summary>
        /// Process-wide defaults (OleDb engine, MsAccess syntax) that apply until Initialize or
        /// InitializeSyntax is called; they are plain statics shared by all threads.
        /// </summary>
        static DbEngine _DbEngine = DbEngine.OleDb;
        static SqlSyntax _DbSyntax = SqlSyntax.MsAccess;

        public static void Initialize(DbEngine engine)
        {
            _DbEngine = engine;
        }

        /// <summary>
        /// Case-insensitive substring match on a provider name: "System.Data.SqlClient" gives Sql,
        /// "System.Data.Odbc" gives Odbc, and any other text, including an empty string, gives
        /// OleDb. A null argument throws at ToLower.
        /// </summary>
        public static void Initialize(string engine)
        {
            engine = engine.ToLower();

            if (engine.IndexOf("sqlclient") != -1)
            {
                _DbEngine = DbEngine.Sql;
            }
            else if (engine.IndexOf("odbc") != -1)
            {
                _DbEngine = DbEngine.Odbc;
            }
            else
            {
                _DbEngine = DbEngine.OleDb;
            }
        }

        /// <summary>
        /// "sql" is tested first, so any text containing it, for example "MySql", selects Sql;
        /// "MSAccess" selects MsAccess; anything else, including an empty string, also falls back
        /// to Sql rather than MsAccess.
        /// </summary>
        public static void InitializeSyntax(string syntax)
        {
            syntax = syntax.ToLower();

            if (syntax.IndexOf("sql") != -1)
            {
                _DbSyntax = SqlSyntax.Sql;
            }
            else if (syntax.IndexOf("msaccess") != -1)
            {
                _DbSyntax = SqlSyntax.MsAccess;
            }
            else
            {
                _DbSyntax = SqlSyntax.Sql;
            }
        }

        public static SqlSyntax Syntax
        {
            get
            {
                return _DbSyntax;
            }
        }

        /// <summary>
        /// Strips the Provider= prefix from a connection string.
        /// </summary>
        /// <param name="connectionString">The raw connection string.</param>
        /// <returns>The cleaned connection string.</returns>
        public static string StripProviderFromConnectionString(string connectionString)
        {
            // Removes a Provider key wherever it appears, along with its value up to the next
            // semicolon, that semicolon if present and any following whitespace, ignoring case.
            // Example: "Provider=SQLOLEDB; Data Source=x;" becomes "Data Source=x;".
            return System.Text.RegularExpressions.Regex.Replace(
                connectionString,
                @"Provider\s*=\s*[^;]+;?\s*",
                "",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Strips the Provider= prefix from the SqlConnection's connection string if the connection is not open.
        /// </summary>
        /// <param name="connection">The SqlConnection to inspect.</param>
        public static void StripProviderFromSqlConnection(SqlConnection connection)
        {
            // Only a closed connection is touched, because SqlConnection does not allow its
            // ConnectionString to be changed while open; a null connection is silently ignored.
            if (connection != null && connection.State == ConnectionState.Closed)
            {
                string original = connection.ConnectionString;
                string cleaned = StripProviderFromConnectionString(original);

                // Reassigns only when the regex actually removed something, so a connection string
                // without a Provider key is left exactly as it was.
                if (cleaned != original)
                {
                    connection.ConnectionString = cleaned;
                }
            }
        }

        /// <summary>
        /// Returns an unopened connection. ExecuteReader opens it on demand, but ExecuteNonQuery
        /// and ExecuteScalar expect the caller to have opened it.
        /// </summary>
        public static DbConnection CreateConnection(string connectionString)
        {
            switch (_DbEngine)
            {
                case DbEngine.Sql:
                    connectionString = StripProviderFromConnectionString(connectionString);
                    SqlConnection sc = new SqlConnection(connectionString);
                    return sc;

                case DbEngine.OleDb:
                    // Callers on non-Windows systems must be ready for a null connection here.
                    if (!OperatingSystem.IsWindows())
                        return null; // OLE DB not supported on non-Windows platforms
                    OleDbConnection oc = new OleDbConnection(connectionString);
                    return oc;

                // Odbc also serves as the fallback for any enum value not listed above.
                case DbEngine.Odbc:
                default:
                    OdbcConnection oc1 = new OdbcConnection(connectionString);
                    return oc1;
            }
        }

        /// <summary>
        /// The connection must be of the concrete type matching the current engine; otherwise the
        /// "as" cast yields null and the CreateCommand call on it throws NullReferenceException.
        /// </summary>
        public static DbCommand CreateCommand(DbConnection connection)
        {
            switch (_DbEngine)
            {
                case DbEngine.Sql:
                    SqlConnection sqlConnection = connection as SqlConnection;
                    // The connection may have been built outside CreateConnection with a Provider
                    // key still present, so it is cleaned before a command is bound to it.
                    StripProviderFromSqlConnection(sqlConnection);
                    SqlCommand sqlCommand = sqlConnection.CreateCommand();
                    return sqlCommand;

                case DbEngine.OleDb:
                    if (!OperatingSystem.IsWindows())
                        return null; // OLE DB not supported on non-Windows platforms
                    OleDbConnection oleDbConnection = connection as OleDbConnection;
                    OleDbCommand oleDbCommand = oleDbConnection.CreateCommand();
                    return oleDbCommand;

                case DbEngine.Odbc:
                default:
                    OdbcConnection odbcConnection = connection as OdbcConnection;
                    OdbcCommand odbcCommand = odbcConnection.CreateCommand();
                    return odbcCommand;
            }
        }

        /// <summary>
        /// Opens the command's connection if it is closed and leaves it open; the returned reader
        /// and the open connection both stay with the caller to close.
        /// </summary>
        public static DbDataReader ExecuteReader(DbCommand command)
        {
            switch (_DbEngine)
            {
                case DbEngine.Sql:
                    SqlCommand sqlCmd = command as SqlCommand;
                    // Stripping has to come before Open, since StripProviderFromSqlConnection only
                    // alters closed connections.
                    StripProviderFromSqlConnection(sqlCmd.Connection);
                    if (sqlCmd.Connection.State == ConnectionState.Closed)
                    {
                        sqlCmd.Connection.Open();
                    }
                    SqlDataReader sqlReader = sqlCmd.ExecuteReader();
                    return sqlReader;

                case DbEngine.OleDb:
                    if (!OperatingSystem.IsWindows())
                        return null; // OLE DB not supported on non-Windows platforms
                    OleDbCommand oleDbCmd = command as OleDbCommand;
                    if (oleDbCmd.Connection.State == ConnectionState.Closed)
                    {
                        oleDbCmd.Connection.Open();
                    }
                    OleDbDataReader oleDbReader = oleDbCmd.ExecuteReader();
                    return oleDbReader;

                case DbEngine.Odbc:
                default:
                    OdbcCommand odbcCmd = command as OdbcCommand;
                    if (odbcCmd.Connection.State == ConnectionState.Closed)
                    {
                        odbcCmd.Connection.Open();
                    }
                    OdbcDataReader odbcReader = odbcCmd.ExecuteReader();
                    return odbcReader;
            }
        }

        /// <summary>
        /// Unlike ExecuteReader this does not open the connection, so the command's connection must
        /// already be open. On non-Windows OleDb it returns -1 without running anything.
        /// </summary>
        public static int ExecuteNonQuery(DbCommand command)
        {
            switch (_DbEngine)
            {
                case DbEngine.Sql:
                    SqlCommand sqlCmd = command as SqlCommand;
                    StripProviderFromSqlConnection(sqlCmd.Connection);
                    return sqlCmd.ExecuteNonQuery();

                case DbEngine.OleDb:
                    if (!OperatingSystem.IsWindows())
                        return -1; // OLE DB not supported on non-Windows platforms
                    OleDbCommand oleDbCmd = command as OleDbCommand;
                    return oleDbCmd.ExecuteNonQuery();

                case DbEngine.Odbc:
                default:
                    OdbcCommand odbcCmd = command as OdbcCommand;
                    return odbcCmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Same precondition as ExecuteNonQuery: the connection must already be open, and the OleDb
        /// branch returns null on non-Windows systems.
        /// </summary>
        public static object ExecuteScalar(DbCommand command)
        {
            switch (_DbEngine)
            {
                case DbEngine.Sql:
                    SqlCommand sqlCmd = command as SqlCommand;
                    StripProviderFromSqlConnection(sqlCmd.Connection);
                    return sqlCmd.ExecuteScalar();

                case DbEngine.OleDb:
                    if (!OperatingSystem.IsWindows())
                        return null; // OLE DB not supported on non-Windows platforms
                    OleDbCommand oleDbCmd = command as OleDbCommand;
                    return oleDbCmd.ExecuteScalar();

                case DbEngine.Odbc:
                default:
                    OdbcCommand odbcCmd = command as OdbcCommand;
                    return odbcCmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// Empty adapter; the caller assigns its Select/Insert/Update/Delete commands.
        /// </summary>
        public static DbDataAdapter CreateDataAdapter()
        {
            switch (_DbEngine)
            {
                case DbEngine.Sql:
                    SqlDataAdapter sqlDA = new SqlDataAdapter();
                    return sqlDA;

                case DbEngine.OleDb:
                    if (!OperatingSystem.IsWindows())
                        return null; // OLE DB not supported on non-Windows platforms
                    OleDbDataAdapter oleDbDA = new OleDbDataAdapter();
                    return oleDbDA;

                case DbEngine.Odbc:
                default:
                    OdbcDataAdapter odbcDA = new OdbcDataAdapter();
                    return odbcDA;
            }
        }

        /// <summary>
        /// The adapter builds its own connection from the string, so the Provider key is removed
        /// here for SqlClient rather than through a connection object.
        /// </summary>
        public static DbDataAdapter CreateDataAdapter(string command, string connectionString)
        {
            switch (_DbEngine)
            {
                case DbEngine.Sql:
                    connectionString = StripProviderFromConnectionString(connectionString);
                    SqlDataAdapter sqlDA = new SqlDataAdapter(command, connectionString);
                    return sqlDA;

                case DbEngine.OleDb:
                    if (!OperatingSystem.IsWindows())
                        return null; // OLE DB not supported on non-Windows platforms
                    OleDbDataAdapter oleDbDA = new OleDbDataAdapter(command, connectionString);
                    return oleDbDA;

                case DbEngine.Odbc:
                default:
                    OdbcDataAdapter odbcDA = new OdbcDataAdapter(command, connectionString);
                    return odbcDA;
            }
        }

        /// <summary>
        /// The adapter must match the current engine. For SqlClient its select connection, if any,
        /// is cleaned first, because the builder derives the insert, update and delete statements
        /// from that select command.
        /// </summary>
        public static DbCommandBuilder CreateCommandBuilder(DbDataAdapter dataAdapter)
        {
            switch (_DbEngine)
            {
                case DbEngine.Sql:
                    SqlDataAdapter sqlDa = dataAdapter as SqlDataAdapter;
                    if (sqlDa.SelectCommand?.Connection != null)
                    {
                        StripProviderFromSqlConnection(sqlDa.SelectCommand.Connection);
                    }
                    SqlCommandBuilder cb = new SqlCommandBuilder(sqlDa);
                    return cb;

                case DbEngine.OleDb:
                    if (!OperatingSystem.IsWindows())
                        return null; // OLE DB not supported on non-Windows platforms
                    OleDbCommandBuilder oleDb = new OleDbCommandBuilder(dataAdapter as OleDbDataAdapter);
                    return oleDb;

                case DbEngine.Odbc:
                default:
                    OdbcCommandBuilder oCmd = new OdbcCommandBuilder(dataAdapter as OdbcDataAdapter);
                    return oCmd;
            }
        }

        /// <summary>
        /// Lower-cases the type name and, for Sql syntax only, maps Access-style names by the first
        /// rule that matches, in this order: text, memo, number, long, int, autoincrement.
        /// Examples: "Text" gives "nvarchar(255)", "text(50)" gives "nvarchar(50)", "LongText"
        /// gives "nvarchar(MAX)", "Memo" gives "nvarchar(MAX)", "Number" gives "int", "Long" gives
        /// "bigint". Any other syntax returns the lower-cased name unchanged.
        /// </summary>
        static string TransformTypes(SqlSyntax dbType, string type)
        {
            string ret;
            int pos;
            type = type.ToLower();

            switch (dbType)
            {
                case SqlSyntax.Sql:
                    pos = type.IndexOf("text");
                    if (pos != -1)
                    {
                        // "longtext" also contains "text", so it has to be checked inside this
                        // branch before the generic text rules.
                        if (type.IndexOf("longtext") != -1)
                            ret = type.Replace("longtext", "nvarchar(MAX)");
                        else if (type.IndexOf("(") == -1)
                            ret = type.Replace("text", "nvarchar(255)");
                        else
                            ret = type.Replace("text", "nvarchar");
                    }
                    else
                    {
                        pos = type.IndexOf("memo");
                        if (pos != -1)
                        {
                            ret = type.Replace("memo", "nvarchar(MAX)");
                        }
                        else
                        {
                            pos = type.IndexOf("number");
                            if (pos != -1)
                            {
                                ret = type.Replace("number", "int");
                            }
                            else
                            {
                                pos = type.IndexOf("long");
                                if (pos != -1)
                                {
                                    ret = type.Replace("long", "bigint");
                                }
                                else
                                {
                                    // Names containing "int" pass through unchanged for Sql
                                    // syntax.
                                    pos = type.IndexOf("int");
                                    if (pos != -1)
                                    {
                                        ret = type.Replace("int", "int");
                                    }
                                    else
                                    {
                                        pos = type.IndexOf("autoincrement");
                                        if (pos != -1)
                                        {
                                            ret = type.Replace("autoincrement", "[bigint] IDENTITY(1,1)");
                                        }
                                        else
                                        {
                                            ret = type;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;

                default:
                    ret = type;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Builds and runs one ALTER TABLE statement naming the constraint PK_ plus the table name;
        /// table and column names are inserted verbatim. The command runs through ExecuteNonQuery
        /// directly, so the connection must already be open. Only the execution is inside the try,
        /// so errors raised while creating the command reach the caller rather than errorMessage.
        /// </summary>
        public static bool AddPrimaryKeys(DbConnection connection, string table, string[] columns, out string errorMessage)
        {
            bool retstat = false;
            errorMessage = string.Empty;

            if (_DbEngine == DbEngine.Sql)
            {
                StripProviderFromSqlConnection(connection as SqlConnection);
            }
            DbCommand li_Command = CreateCommand(connection);
            // Example: table "Users" with columns {"Id","Code"} produces "Alter Table Users ADD
            // CONSTRAINT PK_Users PRIMARY KEY (Id,Code)". An empty array leaves the key list as
            // "()", so the statement fails at execution and its message lands in errorMessage.
            StringBuilder sb = new StringBuilder(string.Format("Alter Table {0} ADD CONSTRAINT PK_{0} PRIMARY KEY (", table));
            int i = 0;
            foreach (string col in columns)
            {
                if (i > 0)
                {
                    sb.Append(",");
                }

                sb.Append(col);
                i++;
            }
            // end columns

            sb.Append(")");

            li_Command.CommandText = sb.ToString();

            try
            {
                li_Command.ExecuteNonQuery();
                retstat = true;

            }
            catch (Exception er)
            {
                errorMessage = er.Message;
            }


            return retstat;
        }

        /// <summary>
        /// Convenience overload that passes an empty constraint and then defers to the next
        /// overload.
        /// </summary>
        public static bool AddColumn(
            DbConnection connection,
            string table,
            string column,
            string type,
            string defaultValue,
            out string errorMessage)
        {
            bool retstat = AddColumn(connection, table, column, type, defaultValue, string.Empty, out errorMessage);

            return retstat;
        }

        /// <summary>
        /// Passes allowNull as false, so under Sql syntax a non-empty default makes the new column
        /// NOT NULL.
        /// </summary>
        public static bool AddColumn(
            DbConnection connection,
            string table,
            string column,
            string type,
            string defaultValue,
            string constraint,
            out string errorMessage)
        {
            bool retstat = AddColumn(connection, table, column, type, defaultValue, constraint, false, out errorMessage);

            return retstat;
        }

        /// <summary>
        /// Adds one column and returns false with the exception text plus the SQL that was
        /// attempted when anything in the try fails, including command creation. The statements run
        /// through ExecuteReader, which opens a closed connection and leaves it open afterward.
        /// </summary>
        public static bool AddColumn(
            DbConnection connection,
            string table,
            string column,
            string type,
            string defaultValue,
            string constraint,
            bool allowNull,
            out string errorMessage)
        {
            bool retstat = false;
            DbDataReader reader = null;
            errorMessage = string.Empty;
            string sql = string.Empty;
            try
            {
                if (_DbEngine == DbEngine.Sql)
                {
                    StripProviderFromSqlConnection(connection as SqlConnection);
                }
                DbCommand li_Command = CreateCommand(connection);

                switch (_DbSyntax)
                {
                    case SqlSyntax.Sql:
                        type = TransformTypes(_DbSyntax, type);
                        // Example under Sql syntax: table "Users", column "Age", type "number",
                        // default "0", allowNull false gives "alter table Users add Age int NOT
                        // NULL default 0". An empty default or allowNull true yields a NULL column
                        // instead. The default is inserted verbatim, so string defaults must carry
                        // their own quotes.
                        if (string.IsNullOrEmpty(defaultValue) || allowNull)
                        {
                            sql = string.Format("alter table {0} add {1} {2} NULL",
                               table, column, type);
                        }
                        else
                        {
                            sql = String.Format("alter table {0} add {1} {2} NOT NULL default {3}",
                                table, column, type, defaultValue);
                        }

                        break;

                    default:
                        // The non-Sql form uses the "add column" keyword and the type exactly as
                        // passed, because TransformTypes is only applied in the Sql branch.
                        sql = String.Format("alter table {0} add column {1} {2}",
                            table, column, type);
                        break;

                } // end switch statement

                li_Command.CommandText = sql;

                try
                {
                    // The reader is closed in the finally block even when execution throws, so the
                    // same command and connection can be reused for the follow-up UPDATE.
                    reader = ZallaTraFactory.ExecuteReader(li_Command);
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }

                // Under MsAccess syntax the ALTER statement declares no default, so existing rows
                // are filled with the default value by a separate UPDATE over the whole table.
                if (_DbSyntax == SqlSyntax.MsAccess && !string.IsNullOrEmpty(defaultValue))
                {
                    sql = String.Format("UPDATE {0} SET {1}={2}",
                        table, column, defaultValue);

                    li_Command.CommandText = sql;

                    try
                    {
                        reader = ZallaTraFactory.ExecuteReader(li_Command);
                    }
                    finally
                    {
                        if (reader != null)
                            reader.Close();
                    }
                }

                retstat = true;
            }
            catch (Exception er)
            {
                // If the failure happened before any statement was built, the Sql Command part of
                // this message is empty.
                errorMessage = String.Format("Exception: {0} - Sql Command: {1}",
                    er.Message, sql);
                retstat = false;
            }
            finally
            {
            }

            return retstat;
        }

        /// <summary>
        /// Issues "Truncate Table" with the name inserted verbatim and runs it through
        /// ExecuteNonQuery directly, so the connection must already be open. Only execution errors
        /// are turned into a false result with errorMessage set; failures while creating the
        /// command propagate to the caller.
        /// </summary>
        public static bool TruncateTable(DbConnection connection,
            string tableName,
            out string errorMessage)
        {
            bool retstat = false;
            errorMessage = string.Empty;

            if (_DbEngine == DbEngine.Sql)
            {
                StripProviderFromSqlConnection(connection as SqlConnection);
            }
            DbCommand li_Command = CreateCommand(connection);

            li_Command.CommandText = string.Format("Truncate Table {0}", tableName);

            try
            {
                li_Command.ExecuteNonQuery();
                retstat = true;

            }
            catch (Exception er)
            {
                errorMessage = er.Message;
            }


            return retstat;
        }
    }
}
