/*
 * Hides which ADO.NET provider is in use: one static engine setting, chosen by either Initialize
 * overload and defaulting to OleDb, picks whether each factory method builds SQL Server, OLE DB or
 * ODBC objects. Callers create a connection, then a command from it, then run it through the
 * Execute methods. Every object passed in must come from the same engine setting that is current
 * when it is used. The schema helpers build ALTER TABLE and DELETE text on top of these methods,
 * shaped by a second static setting for SQL syntax that defaults to MsAccess. On non-Windows
 * systems every OLE DB path returns null, or -1 for row counts, instead of touching the provider.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Text;
using System.Text.RegularExpressions;

namespace ZallaTra
{
    public class ZallaTraFactory
    {
        #region Enums

        /// <summary>
        /// Selects the provider family that every factory method targets; each switch also sends
        /// unlisted values down the Odbc branch.
        /// </summary>
        public enum DbEngine
        {
            OleDb,
            Sql,
            Odbc
        }

        /// <summary>
        /// Only AddColumn and ConvertDataType read this, to decide how column DDL is written.
        /// </summary>
        public enum SqlSyntax
        {
            Sql,
            MsAccess
        }
        #endregion

        #region Private Static Variables

        /// <summary>
        /// Both settings are static, so one call to Initialize or InitializeSyntax changes the
        /// behaviour for every caller in the process.
        /// </summary>
        private static DbEngine dbEngine = DbEngine.OleDb;
        private static SqlSyntax sqlSyntax = SqlSyntax.MsAccess;

        #endregion

        #region Configuration / Parameters

        public static void Initialize(DbEngine engine)
        {
            dbEngine = engine;
        }

        /// <summary>
        /// The text is passed through ByteConverter.Normalize before the substring tests, so the
        /// matching rules below apply to the normalized value.
        /// </summary>
        public static void Initialize(string engine)
        {
            engine = ByteConverter.Normalize(engine);

            // The match is case-sensitive, and "Sql" is checked first, so any value containing it
            // selects the Sql engine even if it also contains "OleDB". A value containing "Odbc"
            // but not "Sql" selects Odbc. Any other value selects OleDb.
            if (engine.IndexOf("Sql") != -1)
            { dbEngine = DbEngine.Sql; }
            else
            {
                if (engine.IndexOf("Odbc") != -1)
                { dbEngine = DbEngine.Odbc; }
                else
                { dbEngine = DbEngine.OleDb; }
            }
        }

        /// <summary>
        /// Any normalized value containing "Sql" selects Sql, even one that also contains
        /// "MsAccess". MsAccess is chosen only when "MsAccess" appears without "Sql". Every other
        /// value, including empty text, falls back to Sql, unlike the engine fallback, which is
        /// OleDb.
        /// </summary>
        public static void InitializeSyntax(string syntax)
        {
            syntax = ByteConverter.Normalize(syntax);

            if (syntax.IndexOf("Sql") != -1)
            { sqlSyntax = SqlSyntax.Sql; }
            else
            {
                if (syntax.IndexOf("MsAccess") != -1)
                { sqlSyntax = SqlSyntax.MsAccess; }
                else
                { sqlSyntax = SqlSyntax.Sql; }
            }
        }

        /// <summary>
        /// Read-only view of the syntax setting; only InitializeSyntax changes it.
        /// </summary>
        public static SqlSyntax Syntax
        {
            get { return sqlSyntax; }
        }

        /// <summary>
        /// Removes every "Provider=value;" segment, ignoring case; the value may be quoted and may
        /// hold only letters, digits and dots. Example: "Provider=Microsoft.ACE.OLEDB.12.0;Data
        /// Source=x;" becomes "Data Source=x;". A segment with a hyphen or space in the value, or
        /// one with no trailing semicolon, is left untouched.
        /// </summary>
        public static string StripProviderFromConnectionString(string connectionString)
        {
            string connString = Regex.Replace(connectionString, "Provider=\"?[a-zA-Z0-9.]+\"?;", "", RegexOptions.IgnoreCase);

            return connString;
        }

        /// <summary>
        /// SqlConnection lets its ConnectionString be set only while closed, so an open or null
        /// connection is skipped. The string is reassigned only when stripping actually removed
        /// text.
        /// </summary>
        public static void StripProviderFromSqlConnection(SqlConnection connection)
        {
            if (connection != null && connection.State == ConnectionState.Closed)
            {
                string strippedConnectionString = ZallaTraFactory.StripProviderFromConnectionString(connection.ConnectionString);
                bool connectionStringChanged = strippedConnectionString != connection.ConnectionString;

                if (connectionStringChanged)
                { connection.ConnectionString = strippedConnectionString; }
            }
        }
        #endregion

        #region Connection
        /// <summary>
        /// Returns an unopened connection, or null for OleDb on non-Windows, so callers must check
        /// for null before using it. On the Sql path, a string written for OLE DB can be reused
        /// because its Provider segment is stripped first.
        /// </summary>
        public static DbConnection CreateConnection(string connectionString)
        {
            DbConnection connection = null;

            switch (dbEngine)
            {
                case DbEngine.Sql:
                    connectionString = ZallaTraFactory.StripProviderFromConnectionString(connectionString);

                    SqlConnection sqlConnection = new SqlConnection(connectionString);
                    connection = sqlConnection;
                    break;

                case DbEngine.OleDb:
                    // OLE DB exists only on Windows, so the connection is never constructed
                    // elsewhere.
                    if (!OperatingSystem.IsWindows())
                    { connection = null; }
                    else
                    {
                        OleDbConnection oleDbConnection = new OleDbConnection(connectionString);
                        connection = oleDbConnection;
                    }
                    break;

                case DbEngine.Odbc:
                default:
                    OdbcConnection odbcConnection = new OdbcConnection(connectionString);
                    connection = odbcConnection;
                    break;
            }

            return connection;
        }
        #endregion

        #region Command
        /// <summary>
        /// The connection is cast with "as" to the type the current engine expects, so it must have
        /// been made by CreateConnection under the same setting; otherwise the cast yields null and
        /// CreateCommand throws. The Sql path strips the provider segment here because a closed
        /// connection may still carry it.
        /// </summary>
        public static DbCommand CreateCommand(DbConnection connection)
        {
            DbCommand command = null;

            switch (dbEngine)
            {
                case DbEngine.Sql:
                    SqlConnection sqlConnection = connection as SqlConnection;
                    ZallaTraFactory.StripProviderFromSqlConnection(sqlConnection);
                    SqlCommand sqlCommand = sqlConnection.CreateCommand();
                    command = sqlCommand;
                    break;

                case DbEngine.OleDb:
                    if (!OperatingSystem.IsWindows())
                    { command = null; }
                    else
                    {
                        OleDbConnection oleDbConnection = connection as OleDbConnection;
                        OleDbCommand oleDbCommand = oleDbConnection.CreateCommand();
                        command = oleDbCommand;
                    }
                    break;

                case DbEngine.Odbc:
                default:
                    OdbcConnection odbcConnection = connection as OdbcConnection;
                    OdbcCommand odbcCommand = odbcConnection.CreateCommand();

                    command = odbcCommand;
                    break;
            }

            return command;
        }
        #endregion

        #region Reader
        /// <summary>
        /// Opens the command's connection if it is closed and leaves it open; the caller must
        /// dispose the returned reader and close the connection. On the Sql path the provider
        /// segment is stripped before Open, because the string cannot be changed once the
        /// connection is open.
        /// </summary>
        public static DbDataReader ExecuteReader(DbCommand command)
        {
            DbDataReader reader;

            switch (dbEngine)
            {
                case DbEngine.Sql:
                    SqlCommand sqlCommand = command as SqlCommand;
                    ZallaTraFactory.StripProviderFromSqlConnection(sqlCommand.Connection);
                    if (sqlCommand.Connection.State == ConnectionState.Closed)
                    { sqlCommand.Connection.Open(); }
                    SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();
                    reader = sqlDataReader;
                    break;

                case DbEngine.OleDb:
                    if (!OperatingSystem.IsWindows())
                    { reader = null; }
                    else
                    {
                        OleDbCommand oleDbCommand = command as OleDbCommand;
                        if (oleDbCommand.Connection.State == ConnectionState.Closed)
                        { oleDbCommand.Connection.Open(); }
                        OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
                        reader = oleDbDataReader;
                    }
                    break;

                case DbEngine.Odbc:
                default:
                    OdbcCommand odbcCommand = command as OdbcCommand;
                    if (odbcCommand.Connection.State == ConnectionState.Closed)
                    { odbcCommand.Connection.Open(); }
                    OdbcDataReader odbcDataReader = odbcCommand.ExecuteReader();
                    reader = odbcDataReader;
                    break;
            }

            return reader;
        }
        #endregion

        #region Execute
        /// <summary>
        /// Unlike ExecuteReader, this never opens the connection, so the caller must open it first.
        /// A -1 result can mean the OLE DB path on a non-Windows system, not only a statement that
        /// reports no row count.
        /// </summary>
        public static int ExecuteNonQuery(DbCommand command)
        {
            int rowsAffected;

            switch (dbEngine)
            {
                case DbEngine.Sql:
                    SqlCommand sqlCommand = command as SqlCommand;
                    ZallaTraFactory.StripProviderFromSqlConnection(sqlCommand.Connection);
                    rowsAffected = sqlCommand.ExecuteNonQuery();
                    break;

                case DbEngine.OleDb:
                    if (!OperatingSystem.IsWindows())
                    { rowsAffected = -1; }
                    else
                    {
                        OleDbCommand oleDbCommand = command as OleDbCommand;
                        rowsAffected = oleDbCommand.ExecuteNonQuery();
                    }
                    break;

                case DbEngine.Odbc:
                default:
                    OdbcCommand odbcCommand = command as OdbcCommand;
                    rowsAffected = odbcCommand.ExecuteNonQuery();
                    break;
            }

            return rowsAffected;
        }

        /// <summary>
        /// Like ExecuteNonQuery, this expects an open connection. A null result can mean either the
        /// non-Windows OLE DB path or an empty result.
        /// </summary>
        public static object ExecuteScalar(DbCommand command)
        {
            object result;

            switch (dbEngine)
            {
                case DbEngine.Sql:
                    SqlCommand sqlCommand = command as SqlCommand;
                    ZallaTraFactory.StripProviderFromSqlConnection(sqlCommand.Connection);
                    result = sqlCommand.ExecuteScalar();
                    break;

                case DbEngine.OleDb:
                    if (!OperatingSystem.IsWindows())
                    { result = null; }
                    else
                    {
                        OleDbCommand oleDbCommand = command as OleDbCommand;
                        result = oleDbCommand.ExecuteScalar();
                    }
                    break;

                case DbEngine.Odbc:
                default:
                    OdbcCommand odbcCommand = command as OdbcCommand;
                    result = odbcCommand.ExecuteScalar();
                    break;
            }

            return result;
        }
        #endregion

        #region Adapter
        /// <summary>
        /// Returns an adapter with no commands set; the caller assigns SelectCommand and the other
        /// commands.
        /// </summary>
        public static DbDataAdapter CreateDataAdapter()
        {
            DbDataAdapter adapter;

            switch (dbEngine)
            {
                case DbEngine.Sql:
                    SqlDataAdapter sqlAdapter = new SqlDataAdapter();
                    adapter = sqlAdapter;
                    break;

                case DbEngine.OleDb:
                    if (!OperatingSystem.IsWindows())
                    { adapter = null; }
                    else
                    {
                        OleDbDataAdapter oleDbAdapter = new OleDbDataAdapter();
                        adapter = oleDbAdapter;
                    }
                    break;

                case DbEngine.Odbc:
                default:
                    OdbcDataAdapter odbcAdapter = new OdbcDataAdapter();
                    adapter = odbcAdapter;
                    break;
            }

            return adapter;
        }

        /// <summary>
        /// The adapter is built from the command text and the connection string, so it manages its
        /// own connection. The Sql path strips the provider segment first, as CreateConnection
        /// does.
        /// </summary>
        public static DbDataAdapter CreateDataAdapter(string command, string connectionString)
        {
            DbDataAdapter adapter;

            switch (dbEngine)
            {
                case DbEngine.Sql:
                    connectionString = ZallaTraFactory.StripProviderFromConnectionString(connectionString);

                    SqlDataAdapter sqlAdapter = new SqlDataAdapter(command, connectionString);
                    adapter = sqlAdapter;
                    break;

                case DbEngine.OleDb:
                    if (!OperatingSystem.IsWindows())
                    { adapter = null; }
                    else
                    {
                        OleDbDataAdapter oleDbAdapter = new OleDbDataAdapter(command, connectionString);
                        adapter = oleDbAdapter;
                    }
                    break;

                case DbEngine.Odbc:
                default:
                    OdbcDataAdapter odbcAdapter = new OdbcDataAdapter(command, connectionString);
                    adapter = odbcAdapter;
                    break;
            }

            return adapter;
        }

        /// <summary>
        /// The Sql path uses "as" and strips the provider segment from the select command's
        /// connection when one exists. The OLE DB and ODBC paths use direct casts, which throw
        /// InvalidCastException when the adapter type does not match the engine.
        /// </summary>
        public static DbCommandBuilder CreateCommandBuilder(DbDataAdapter dataAdapter)
        {
            DbCommandBuilder commandBuilder;

            switch (dbEngine)
            {
                case DbEngine.Sql:
                    SqlDataAdapter sqlDataAdapter = dataAdapter as SqlDataAdapter;

                    if (sqlDataAdapter.SelectCommand != null && sqlDataAdapter.SelectCommand.Connection != null)
                    { ZallaTraFactory.StripProviderFromSqlConnection(sqlDataAdapter.SelectCommand.Connection); }

                    SqlCommandBuilder sqlCommandBuilder = new SqlCommandBuilder(sqlDataAdapter);
                    commandBuilder = sqlCommandBuilder;
                    break;

                case DbEngine.OleDb:
                    if (!OperatingSystem.IsWindows())
                    { commandBuilder = null; }
                    else
                    {
                        OleDbCommandBuilder oleDbCommandBuilder = new OleDbCommandBuilder((OleDbDataAdapter)dataAdapter);
                        commandBuilder = oleDbCommandBuilder;
                    }
                    break;

                case DbEngine.Odbc:
                default:
                    OdbcCommandBuilder odbcCommandBuilder = new OdbcCommandBuilder((OdbcDataAdapter)dataAdapter);
                    commandBuilder = odbcCommandBuilder;
                    break;
            }

            return commandBuilder;
        }
        #endregion

        #region Schema


        /// <summary>
        /// Applies only to Sql syntax; MsAccess gets the normalized text back unchanged. The
        /// phrases are tested in order, and only the first match is replaced. Parenthesized forms
        /// come first so their parentheses are removed too. Example: "INTEGER (special identity
        /// column)" becomes "INTEGER AUTOINCREMENT", and "INT AUTO_INCREMENT" becomes "INT
        /// AUTOINCREMENT".
        /// </summary>
        private static string ConvertDataType(SqlSyntax syntax, string type)
        {
            type = ByteConverter.Normalize(type);

            string converted = type;

            if (syntax == SqlSyntax.Sql)
            {
                if (type.IndexOf("(special identity column)") != -1)
                    converted = type.Replace("(special identity column)", "AUTOINCREMENT");
                else if (type.IndexOf("special identity column") != -1)
                    converted = type.Replace("special identity column", "AUTOINCREMENT");
                else if (type.IndexOf("(special identity)") != -1)
                    converted = type.Replace("(special identity)", "AUTOINCREMENT");
                else if (type.IndexOf("special identity") != -1)
                    converted = type.Replace("special identity", "AUTOINCREMENT");
                else if (type.IndexOf("AUTOINCREMENT") != -1)
                    converted = type.Replace("AUTOINCREMENT", "AUTOINCREMENT");
                else if (type.IndexOf("AUTO_INCREMENT") != -1)
                    converted = type.Replace("AUTO_INCREMENT", "AUTOINCREMENT");
            }

            return converted;
        }


        /// <summary>
        /// Joins the column names with commas, inserted exactly as given. Example: table "Items"
        /// with columns {"Id","Code"} gives "ALTER TABLE Items ADD PRIMARY KEY (Id,Code)", and an
        /// empty array gives "()". The statement runs through command.ExecuteNonQuery directly, so
        /// the connection must already be open. Only exceptions from that call are turned into a
        /// false result with errorMessage set.
        /// </summary>
        public static bool AddPrimaryKeys(DbConnection connection, string table, string[] columns, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;

            bool isSqlEngine = (dbEngine == DbEngine.Sql);
            if (isSqlEngine)
            { ZallaTraFactory.StripProviderFromSqlConnection(connection as SqlConnection); }

            DbCommand command;
            command = ZallaTraFactory.CreateCommand(connection);

            StringBuilder sql = new StringBuilder(string.Format("ALTER TABLE {0} ADD PRIMARY KEY (", table));
            int index = 0;
            foreach (string column in columns)
            {
                if (index > 0)
                { sql.Append(","); }
                sql.Append(column);
                index++;
            }
            sql.Append(")");

            command.CommandText = sql.ToString();

            try
            { command.ExecuteNonQuery(); result = true; }
            catch (Exception ex)
            { errorMessage = ex.Message; }

            return result;
        }

        /// <summary>
        /// Delegates with an empty constraint.
        /// </summary>
        public static bool AddColumn(DbConnection connection, string table, string column, string type, string defaultValue, out string errorMessage)
        {
            bool result = false;

            result = ZallaTraFactory.AddColumn(connection, table, column, type, defaultValue, "", out errorMessage);

            return result;
        }

        /// <summary>
        /// Delegates with allowNull set to false.
        /// </summary>
        public static bool AddColumn(DbConnection connection, string table, string column, string type, string defaultValue, string constraint, out string errorMessage)
        {
            bool result = false;
            result = ZallaTraFactory.AddColumn(connection, table, column, type, defaultValue, constraint, false, out errorMessage);

            return result;
        }


        /// <summary>
        /// Runs its statements through ExecuteReader, which opens a closed connection. Any
        /// exception turns into false, with errorMessage in the form "Cannot update table with
        /// command '&lt;statement&gt;':&lt;message&gt;", where the statement is the last one
        /// attempted.
        /// </summary>
        public static bool AddColumn(DbConnection connection, string table, string column, string type, string defaultValue, string constraint, bool allowNull, out string errorMessage)
        {
            bool result = false;
            DbDataReader reader = null;

            string command = "";
            errorMessage = string.Empty;

            try
            {
                bool isSqlEngine = (dbEngine == DbEngine.Sql);
                if (isSqlEngine)
                { ZallaTraFactory.StripProviderFromSqlConnection(connection as SqlConnection); }
                DbCommand dbCommand;
                dbCommand = ZallaTraFactory.CreateCommand(connection);

                // MsAccess syntax never puts a DEFAULT clause in the ALTER statement; defaults are
                // applied afterwards by the UPDATE below.
                if (sqlSyntax == SqlSyntax.MsAccess)
                { command = string.Format("ALTER TABLE {0} ADD COLUMN {1} {2} ;", table, column, type); }
                else
                {
                    type = ZallaTraFactory.ConvertDataType(sqlSyntax, type);

                    // A DEFAULT clause is written only when a default is given and allowNull is
                    // false. Example: table T, column C, type INT, default 0, allowNull false
                    // gives "ALTER TABLE T ADD COLUMN C INT DEFAULT 0 ;".
                    bool allowNullSyntax = (string.IsNullOrEmpty(defaultValue) || allowNull);
                    if (allowNullSyntax)
                    { command = string.Format("ALTER TABLE {0} ADD COLUMN {1} {2} ;", table, column, type); }

                    else
                    {
                        command = string.Format("ALTER TABLE {0} ADD COLUMN {1} {2} DEFAULT {3} ;", table, column, type, defaultValue);
                    }
                }

                dbCommand.CommandText = command;

                try
                {
                    // ExecuteReader is used instead of ExecuteNonQuery so the connection gets
                    // opened, and the reader is closed in the finally block so the connection is
                    // free for the next statement.
                    reader = ZallaTraFactory.ExecuteReader(dbCommand);
                }

                finally
                {
                    if (reader != null)
                    { reader.Close(); }
                }

                // True only for MsAccess syntax with a default. The UPDATE has no WHERE clause, so
                // every existing row gets the value. Example: default 0 on table T, column C gives
                // "UPDATE T SET C = 0;".
                bool whitelist = (sqlSyntax == SqlSyntax.MsAccess && !string.IsNullOrEmpty(defaultValue));
                if (whitelist)
                {
                    command = string.Format("UPDATE {0} SET {1} = {2};", table, column, defaultValue);

                    dbCommand.CommandText = command;

                    try
                    {
                        reader = ZallaTraFactory.ExecuteReader(dbCommand);
                    }

                    finally
                    {
                        if (reader != null)
                        { reader.Close(); }
                    }
                }

                // Reached only after the ALTER and, when needed, the UPDATE have both run without
                // throwing.
                result = true;
            }
            catch (Exception ex)
            { errorMessage = string.Format("Cannot update table with command '{1}':{0}", ex.Message, command); result = false; }

            return result;
        }

        /// <summary>
        /// Removes all rows with a DELETE FROM statement rather than TRUNCATE. It calls
        /// command.ExecuteNonQuery directly, so the connection must already be open. Only
        /// exceptions from that call are reported through errorMessage.
        /// </summary>
        public static bool TruncateTable(DbConnection connection, string tableName, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;

            bool isSqlEngine = (dbEngine == DbEngine.Sql);
            if (isSqlEngine)
            { ZallaTraFactory.StripProviderFromSqlConnection(connection as SqlConnection); }
            DbCommand command;
            command = ZallaTraFactory.CreateCommand(connection);
            command.CommandText = string.Concat("DELETE FROM " + tableName);

            try
            {
                command.ExecuteNonQuery();
                result = true;
            }
            catch (Exception ex)
            { errorMessage = ex.Message; }
            return result;
        }
        #endregion
    };
}
