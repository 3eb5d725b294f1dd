using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Text;
using System.Text.RegularExpressions;

namespace ZallaTra
{
    /// <summary>
    /// Process-wide factory. The engine and syntax are static, and every method reads them when it
    /// is called. Objects must be created and used under the same engine setting, or the casts in
    /// the later methods fail.
    /// </summary>
    public class ZallaTraFactory
    {
        public enum DbEngine
        {
            OleDb = 0,
            Sql = 1,
            Odbc = 2
        }

        public enum SqlSyntax
        {
            Sql = 0,
            MsAccess = 1
        }

        /// <summary>
        /// Until one of the Initialize overloads runs, everything goes through OLE DB with MS
        /// Access syntax.
        /// </summary>
        private static DbEngine dbEngine = DbEngine.OleDb;
        private static SqlSyntax sqlSyntax = SqlSyntax.MsAccess;

        public static void Initialize(DbEngine engine)
        {
            dbEngine = engine;
        }

        /// <summary>
        /// Initialize database connection type based on provided connection syntax or connection string
        /// </summary>
        /// <param name="engine">Database connection type(MS Access/SQL) or connection string</param>
        public static void Initialize(string engine)
        {
            engine = StringNormalizer.ToLower(engine);
            // The "Sql" test runs before the "DSN=" test. Any value containing "Sql" anywhere
            // selects SQL Server, even if it also contains a DSN. Anything that matches neither
            // test falls back to OLE DB.
            bool flag = engine.IndexOf("Sql", StringComparison.CurrentCultureIgnoreCase) != -1;
            if (flag)
            {
                dbEngine = DbEngine.Sql;
                return;
            }
            bool flag1 = engine.IndexOf("DSN=", StringComparison.CurrentCultureIgnoreCase) != -1;
            if (flag1)
            {
                dbEngine = DbEngine.Odbc;
                return;
            }
            dbEngine = DbEngine.OleDb;
        }

        /// <summary>
        /// Initialize database command syntax type
        /// </summary>
        /// <param name="syntax">Indicates command syntax to be used</param>
        public static void InitializeSyntax(string syntax)
        {
            syntax = StringNormalizer.ToLower(syntax);
            // The "Sql" test runs first, so a value matching both tests becomes Sql. The fallback
            // is also Sql, which means only a Jet provider string without "Sql" in it selects MS
            // Access syntax.
            bool isSql = syntax.IndexOf("Sql", StringComparison.CurrentCultureIgnoreCase) != -1;
            if (isSql)
            {
                sqlSyntax = SqlSyntax.Sql;
                return;
            }
            bool flag = syntax.IndexOf("Provider=Microsoft.Jet.OLEDB", StringComparison.CurrentCultureIgnoreCase) != -1;
            if (flag)
            {
                sqlSyntax = SqlSyntax.MsAccess;
                return;
            }
            sqlSyntax = SqlSyntax.Sql;
        }

        /// <summary>
        /// Gets SQL command syntax used
        /// </summary>
        public static ZallaTraFactory.SqlSyntax Syntax
        {
            get
            {
                return sqlSyntax;
            }
        }

        /// <summary>
        /// Removes the provider token from a connection string.
        /// </summary>
        public static string StripProviderFromConnectionString(string connectionString)
        {
            // Only tokens followed by a semicolon are removed. "Provider=SQLOLEDB;Data Source=x;"
            // becomes "Data Source=x;", but a final "Provider=..." with no trailing ';' stays in
            // place.
            connectionString = Regex.Replace(connectionString, @"Provider=[^;]+;", "", RegexOptions.IgnoreCase);
            return connectionString;
        }

        /// <summary>
        /// Removes the provider token from the connection string of a closed SQL Server connection.
        /// </summary>
        public static void StripProviderFromSqlConnection(SqlConnection connection)
        {
            // ConnectionString can be changed only while the connection is closed. Open
            // connections and null are left untouched.
            if (connection != null && connection.State == ConnectionState.Closed)
            {
                string connectionString = StripProviderFromConnectionString(connection.ConnectionString);
                // Assign only when stripping changed something, so an unchanged string is not set
                // again.
                if (connectionString != connection.ConnectionString)
                {
                    connection.ConnectionString = connectionString;
                }
            }
        }

        /// <summary>
        /// Create database connection object depending on database type
        /// </summary>
        /// <param name="connectionString">Connection string for the provider</param>
        public static DbConnection CreateConnection(string connectionString)
        {
            DbConnection result;
            switch (dbEngine)
            {
                case DbEngine.Sql:
                    // SqlConnection rejects the Provider keyword, so it is removed before
                    // construction.
                    connectionString = StripProviderFromConnectionString(connectionString);
                    result = new SqlConnection(connectionString);
                    break;
                case DbEngine.OleDb:
                {
                    // OLE DB is used only on Windows. Elsewhere this returns null, and callers
                    // must check for it.
                    if (!OperatingSystem.IsWindows())
                    {
                        result = null;
                        return result;
                    }
                    result = new OleDbConnection(connectionString);
                    break;
                }
                case DbEngine.Odbc:
                default:
                    result = new OdbcConnection(connectionString);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Creates database command object depending on database type
        /// </summary>
        /// <param name="connection">Database Connection</param>
        public static DbCommand CreateCommand(DbConnection connection)
        {
            DbCommand result;
            switch (dbEngine)
            {
                case DbEngine.Sql:
                {
                    // The connection must be a SqlConnection. Any other type becomes null through
                    // 'as' and then fails on CreateCommand.
                    SqlConnection sqlConnection = connection as SqlConnection;
                    // Stripping happens before the command is created, while the connection may
                    // still be closed.
                    StripProviderFromSqlConnection(sqlConnection);
                    result = sqlConnection.CreateCommand();
                    break;
                }
                case DbEngine.OleDb:
                {
                    if (!OperatingSystem.IsWindows())
                    {
                        result = null;
                        return result;
                    }
                    result = ((OleDbConnection)connection).CreateCommand();
                    break;
                }
                case DbEngine.Odbc:
                default:
                    result = ((OdbcConnection)connection).CreateCommand();
                    break;
            }
            return result;
        }

        /// <summary>
        /// Create/Executes database reader object depending on database type
        /// </summary>
        /// <param name="command">Database Command to Execute/Return</param>
        public static DbDataReader ExecuteReader(DbCommand command)
        {
            DbDataReader result;
            switch (dbEngine)
            {
                case DbEngine.Sql:
                    // Strip before opening, because afterwards the connection string can no longer
                    // be changed.
                    StripProviderFromSqlConnection(((SqlCommand)command).Connection);
                    // This method opens a closed connection itself and leaves it open. Closing it
                    // is up to the caller.
                    if (((SqlCommand)command).Connection.State == ConnectionState.Closed)
                    {
                        ((SqlCommand)command).Connection.Open();
                    }
                    result = ((SqlCommand)command).ExecuteReader();
                    break;
                case DbEngine.OleDb:
                {
                    if (!OperatingSystem.IsWindows())
                    {
                        result = null;
                        return result;
                    }
                    if (((OleDbCommand)command).Connection.State == ConnectionState.Closed)
                    {
                        ((OleDbCommand)command).Connection.Open();
                    }
                    result = ((OleDbCommand)command).ExecuteReader();
                    break;
                }
                case DbEngine.Odbc:
                default:
                    if (((OdbcCommand)command).Connection.State == ConnectionState.Closed)
                    {
                        ((OdbcCommand)command).Connection.Open();
                    }
                    result = ((OdbcCommand)command).ExecuteReader();
                    break;
            }
            return result;
        }

        /// <summary>
        /// Executes provided database command object depending on database type and return total affected rows
        /// </summary>
        /// <param name="command">Database Command to Execute/Return</param>
        public static int ExecuteNonQuery(DbCommand command)
        {
            int result;
            switch (dbEngine)
            {
                case DbEngine.Sql:
                    // Unlike ExecuteReader, this does not open the connection. It must already be
                    // open.
                    StripProviderFromSqlConnection(((SqlCommand)command).Connection);
                    result = ((SqlCommand)command).ExecuteNonQuery();
                    break;
                case DbEngine.OleDb:
                {
                    if (!OperatingSystem.IsWindows())
                    {
                        // On non-Windows the OLE DB path runs nothing and reports -1 affected
                        // rows.
                        result = -1;
                        return result;
                    }
                    OleDbCommand oleDbCommand = (OleDbCommand)command;
                    result = oleDbCommand.ExecuteNonQuery();
                    break;
                }
                case DbEngine.Odbc:
                default:
                    result = ((OdbcCommand)command).ExecuteNonQuery();
                    break;
            }
            return result;
        }

        /// <summary>
        /// Runs the database command and returns the first column of the first row.
        /// </summary>
        /// <param name="command">Database Command to Execute/Return</param>
        public static object ExecuteScalar(DbCommand command)
        {
            object result;
            switch (dbEngine)
            {
                // Like ExecuteNonQuery, this expects an already open connection.
                case DbEngine.Sql:
                    StripProviderFromSqlConnection(((SqlCommand)command).Connection);
                    result = ((SqlCommand)command).ExecuteScalar();
                    break;
                case DbEngine.OleDb:
                {
                    if (!OperatingSystem.IsWindows())
                    {
                        result = null;
                        return result;
                    }
                    result = ((OleDbCommand)command).ExecuteScalar();
                    break;
                }
                case DbEngine.Odbc:
                default:
                    result = ((OdbcCommand)command).ExecuteScalar();
                    break;
            }
            return result;
        }

        /// <summary>
        /// Create data adapter objectdepending on database type
        /// </summary>
        public static DbDataAdapter CreateDataAdapter()
        {
            switch (dbEngine)
            {
                case DbEngine.Sql:
                    return new SqlDataAdapter();
                case DbEngine.OleDb:
                {
                    // Returns null on non-Windows, the same as the other OLE DB paths.
                    return !OperatingSystem.IsWindows() ? null : new OleDbDataAdapter();
                }
                case DbEngine.Odbc:
                default:
                    return new OdbcDataAdapter();
            }
        }

        /// <summary>
        /// Create data adapter objectdepending on database type
        /// </summary>
        /// <param name="command">Command string</param>
        /// <param name="connectionString">Connection string for the provider</param>
        public static DbDataAdapter CreateDataAdapter(string command, string connectionString)
        {
            DbDataAdapter result;
            switch (dbEngine)
            {
                case DbEngine.Sql:
                    // The stripped string goes to the adapter, which builds its own SqlConnection
                    // from it.
                    connectionString = StripProviderFromConnectionString(connectionString);
                    result = new SqlDataAdapter(command, connectionString);
                    break;
                case DbEngine.OleDb:
                {
                    if (!OperatingSystem.IsWindows())
                    {
                        result = null;
                        return result;
                    }
                    result = new OleDbDataAdapter(command, connectionString);
                    break;
                }
                case DbEngine.Odbc:
                default:
                    result = new OdbcDataAdapter(command, connectionString);
                    break;
            }
            return result;
        }

        public static DbCommandBuilder CreateCommandBuilder(DbDataAdapter dataAdapter)
        {
            switch (dbEngine)
            {
                    case DbEngine.Sql:
                    {
                        SqlDataAdapter sqlDataAdapter = dataAdapter as SqlDataAdapter;
                        SqlCommand selectCommand = sqlDataAdapter.SelectCommand;
                        // An adapter without a select command or connection has nothing to strip.
                        // The builder is still created for it.
                        SqlConnection sqlConnection = selectCommand == null ? null : selectCommand.Connection;
                        if (sqlConnection != null)
                        {
                            StripProviderFromSqlConnection(sqlDataAdapter.SelectCommand.Connection);
                        }
                        return new SqlCommandBuilder(sqlDataAdapter);
                    }

                    case DbEngine.OleDb:
                    {
                        if (!OperatingSystem.IsWindows())
                        {
                            return null;
                        }
                        // The cast requires an adapter that was created while the engine was
                        // OleDb.
                        return new OleDbCommandBuilder((OleDbDataAdapter)dataAdapter);
                    }

                    case DbEngine.Odbc:
                    default:
                        return new OdbcCommandBuilder((OdbcDataAdapter)dataAdapter);
            }
        }

        /// <summary>
        /// Converts a column data type to the form used by the given SQL syntax.
        /// </summary>
        private static string ConvertDataType(ZallaTraFactory.SqlSyntax syntax, string type)
        {
            // Only Sql syntax rewrites the type. Any other syntax returns the normalized input
            // unchanged.
            type = StringNormalizer.ToLower(type);
            switch (syntax)
            {
                case ZallaTraFactory.SqlSyntax.Sql:
                {
                    // The checks form an ordered chain. The first one that matches does its
                    // replacement and the rest are skipped, so at most one mapping applies. When
                    // nothing matches, the type passes through as normalized.
                    int num = type.IndexOf(StringTable.Resolve(21205));
                    bool flag5 = num != -1;
                    if (flag5)
                    {
                        type = type.Replace(StringTable.Resolve(21205), StringTable.Resolve(28033));
                    }
                    else
                    {
                        num = type.IndexOf(StringTable.Resolve(28116));
                        bool flag6 = num != -1;
                        if (flag6)
                        {
                            type = type.Replace(StringTable.Resolve(28116), StringTable.Resolve(28111));
                        }
                        else
                        {
                            num = type.IndexOf(StringTable.Resolve(27705));
                            bool flag7 = num != -1;
                            if (flag7)
                            {
                                type = type.Replace(StringTable.Resolve(27705), StringTable.Resolve(27698));
                            }
                            else
                            {
                                num = type.IndexOf(StringTable.Resolve(27674));
                                bool flag8 = num != -1;
                                if (flag8)
                                {
                                    type = type.Replace(StringTable.Resolve(27674), StringTable.Resolve(27677));
                                }
                                else
                                {
                                    num = type.IndexOf(StringTable.Resolve(27698));
                                    bool flag9 = num != -1;
                                    if (flag9)
                                    {
                                        type = type.Replace(StringTable.Resolve(27698), StringTable.Resolve(27698));
                                    }
                                    else
                                    {
                                        num = type.IndexOf(StringTable.Resolve(27670));
                                        bool flag10 = num != -1;
                                        if (flag10)
                                        {
                                            type = type.Replace(StringTable.Resolve(27670), StringTable.Resolve(27754));
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
            }
            return type;
        }

        /// <summary>
        /// Executes sql command to set the Primary key constraints in the table
        /// </summary>
        /// <param name="connection">Table connection object</param>
        /// <param name="table">Table name</param>
        /// <param name="columns">Table columns to set as primary key</param>
        /// <param name="errorMessage">Error message returned by server if any</param>
        public static bool AddPrimaryKeys(DbConnection connection, string table, string[] columns, out string errorMessage)
        {
            bool result2 = false;
            errorMessage = string.Empty;
            // The provider token is stripped only for the SQL Server engine. Other engines keep
            // their string as given.
            bool flag = dbEngine == DbEngine.Sql;
            if (flag)
            {
                StripProviderFromSqlConnection(connection as SqlConnection);
            }
            // This runs outside the try block, so failures in creating the command reach the
            // caller as exceptions instead of through errorMessage.
            DbCommand dbCommand = connection.CreateCommand();
            // The table and column names are inserted into the statement verbatim, without
            // quoting. Names with spaces or reserved words must already be in a form the server
            // accepts.
            StringBuilder stringBuilder = new StringBuilder("ALTER TABLE " + table + " ADD PRIMARY KEY ( ");
            for (int num = 0; num < columns.Length; num++)
            {
                string column = columns[num];
                // A separator goes before every column except the first. With an empty array the
                // key list is empty, and the server's rejection comes back in errorMessage.
                if (num > 0)
                {
                    stringBuilder.Append(StringTable.Resolve(27895));
                }
                stringBuilder.Append(column);
            }
            stringBuilder.Append(StringTable.Resolve(27868));
            dbCommand.CommandText = stringBuilder.ToString();
            try
            {
                dbCommand.ExecuteNonQuery();
                result2 = true;
            }
            catch (Exception ex)
            {
                // Execution errors do not throw. They return false with the formatted message.
                errorMessage = ExceptionFormatter.taw(ex);
            }
            return result2;
        }

        /// <summary>
        /// Executes Alter Table ddl to add a new column in the table
        /// </summary>
        /// <param name="connection">Table connection object</param>
        /// <param name="table">Name of the table to Alter</param>
        /// <param name="column">Name of the column to add</param>
        /// <param name="type">Data Type for the new column</param>
        /// <param name="defaultValue">Default value to provide for the column</param>
        /// <param name="errorMessage">Error message returned by server if any</param>
        public static bool AddColumn(DbConnection connection, string table, string column, string type, string defaultValue, out string errorMessage)
        {
            // This overload passes an empty constraint and disallows NULL.
            return AddColumn(connection, table, column, type, defaultValue, string.Empty, out errorMessage);
        }

        /// <summary>
        /// Executes Alter Table ddl to add a new column in the table
        /// </summary>
        /// <param name="connection">Table connection object</param>
        /// <param name="table">Name of the table to Alter</param>
        /// <param name="column">Name of the column to add</param>
        /// <param name="type">Data Type for the new column</param>
        /// <param name="defaultValue">Default value to provide for the column</param>
        /// <param name="constraint">Constraint for the column</param>
        /// <param name="errorMessage">Error message returned by server if any</param>
        public static bool AddColumn(DbConnection connection, string table, string column, string type, string defaultValue, string constraint, out string errorMessage)
        {
            // This overload disallows NULL. When a default value is given, the Sql syntax path
            // uses the statement form that includes it.
            return AddColumn(connection, table, column, type, defaultValue, constraint, false, out errorMessage);
        }

        /// <summary>
        /// Executes Alter Table ddl to add a new column in the table with optional NULL support
        /// </summary>
        /// <param name="connection">Table connection object</param>
        /// <param name="table">Name of the table to Alter</param>
        /// <param name="column">Name of the column to add</param>
        /// <param name="type">Data Type for the new column</param>
        /// <param name="defaultValue">Default value to provide for the column</param>
        /// <param name="constraint">Constraint for the column</param>
        /// <param name="allowNull">True to allow NULL values in the column</param>
        /// <param name="errorMessage">Error message returned by server if any</param>
        public static bool AddColumn(DbConnection connection, string table, string column, string type, string defaultValue, string constraint, bool allowNull, out string errorMessage)
        {
            DbDataReader dbDataReader = null;
            bool result = false;
            errorMessage = string.Empty;
            // Holds the last statement attempted, so the error message can show which one failed.
            string text = string.Empty;
            try
            {
                bool flag = dbEngine == DbEngine.Sql;
                if (flag)
                {
                    StripProviderFromSqlConnection(connection as SqlConnection);
                }
                DbCommand dbCommand = connection.CreateCommand();
                switch (sqlSyntax)
                {
                    case ZallaTraFactory.SqlSyntax.Sql:
                    {
                        type = ConvertDataType(sqlSyntax, type);
                        // Without a default, or when NULL is allowed, the statement form without a
                        // default is used. The constraint parameter is not used in either form.
                        bool flag2 = StringHelper.tcg(defaultValue) || allowNull;
                        if (flag2)
                        {
                            text = string.Format(StringTable.Resolve(28494), table, column, type);
                        }
                        else
                        {
                            text = string.Format(StringTable.Resolve(28383), table, column, type, defaultValue);
                        }
                        break;
                    }
                    case ZallaTraFactory.SqlSyntax.MsAccess:
                    default:
                        // MS Access syntax adds the column without a default. The default, if any,
                        // is applied by the separate statement below.
                        text = string.Format(StringTable.Resolve(26926), table, column, type);
                        break;
                }
                dbCommand.CommandText = text;
                try
                {
                    // The DDL is run through ExecuteReader. The reader is always closed in
                    // finally, even if execution throws, so the connection stays free for the next
                    // statement.
                    dbDataReader = dbCommand.ExecuteReader();
                }
                finally
                {
                    if (dbDataReader != null)
                    {
                        dbDataReader.Close();
                    }
                }
                // The second MS Access statement runs only after the column was added. If it
                // fails, the column stays in the table and the method still returns false.
                bool flag4 = sqlSyntax == ZallaTraFactory.SqlSyntax.MsAccess && !StringHelper.tcg(defaultValue);
                if (flag4)
                {
                    text = string.Format(StringTable.Resolve(26883), table, column, defaultValue);
                    dbCommand.CommandText = text;
                    try
                    {
                        dbDataReader = dbCommand.ExecuteReader();
                    }
                    finally
                    {
                        if (dbDataReader != null)
                        {
                            dbDataReader.Close();
                        }
                    }
                }
                result = true;
            }
            catch (Exception ex)
            {
                // The error message combines the server error with the failing statement text.
                errorMessage = string.Format(StringTable.Resolve(26996), ExceptionFormatter.taw(ex), text);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Executes a command to delete all rows in the table
        /// </summary>
        /// <param name="connection">Table connection object</param>
        /// <param name="tableName">Name of the table to delete rows from</param>
        /// <param name="errorMessage">detailed error message if operation failed to execute</param>
        public static bool TruncateTable(DbConnection connection, string tableName, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;
            bool flag = dbEngine == DbEngine.Sql;
            if (flag)
            {
                StripProviderFromSqlConnection(connection as SqlConnection);
            }
            // As in AddPrimaryKeys, errors while creating the command propagate as exceptions.
            // Only execution errors are caught.
            DbCommand dbCommand = connection.CreateCommand();
            // The table name is formatted into the statement without quoting.
            dbCommand.CommandText = string.Format(StringTable.Resolve(26700), tableName);
            try
            {
                dbCommand.ExecuteNonQuery();
                result = true;
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionFormatter.taw(ex);
            }
            return result;
        }
    }
}
