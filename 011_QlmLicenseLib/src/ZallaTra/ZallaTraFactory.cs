/*
 * Creates and runs ADO.NET objects for SQL Server, OLE DB or ODBC behind the common DbConnection,
 * DbCommand and DbDataAdapter types, and offers helpers for schema changes. Two static settings
 * are shared by every method: the engine, which picks the concrete provider classes, and the SQL
 * syntax, which picks how column definitions are written. Callers should set both with Initialize
 * and InitializeSyntax before creating anything, because each method looks up the engine again
 * when it is called. An object made under one engine and passed back after a switch hits a failed
 * cast. For SQL Server, any "Provider=" entry is stripped from connection strings before use,
 * while the OLE DB branches return null (or -1) when AdminCheck.IsMsAccessInstalled reports false.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ZallaTra
{
    public class ZallaTraFactory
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
            MsAccess
        }


        /// <summary>
        /// Process-wide engine and syntax with no locking; until Initialize runs, every call takes
        /// the OLE DB path and Access syntax.
        /// </summary>
        private static DbEngine _engine = DbEngine.OleDb;
        private static SqlSyntax _syntax = SqlSyntax.MsAccess;


        public static void Initialize(DbEngine engine)
        {
            _engine = engine;
        }

        /// <summary>
        /// Matching ignores case and checks "SQL" first, so "SqlServer" or "MSSQL" gives Sql, and
        /// even "ODBC SQL" gives Sql rather than Odbc. A string containing neither word falls back
        /// to OleDb. A null argument throws on ToUpper.
        /// </summary>
        public static void Initialize(String engine)
        {
            if (engine.ToUpper().IndexOf("SQL") != -1)
                engine = "SQL";
            if (engine == "SQL")
                _engine = DbEngine.Sql;
            else
            {
                if (engine.ToUpper().IndexOf("ODBC") != -1)
                    _engine = DbEngine.Odbc;
                else
                    _engine = DbEngine.OleDb;
            }
        }

        /// <summary>
        /// Same matching as Initialize(String): any text containing "SQL" gives Sql, text
        /// containing "ACCESS" gives MsAccess, and anything else also gives Sql. It is therefore
        /// not the same as the field's MsAccess default when this is never called.
        /// </summary>
        public static void InitializeSyntax(String syntax)
        {
            if (syntax.ToUpper().IndexOf("SQL") != -1)
                syntax = "SQL";
            if (syntax == "SQL")
                _syntax = SqlSyntax.Sql;
            else
            {
                if (syntax.ToUpper().IndexOf("ACCESS") != -1)
                    _syntax = SqlSyntax.MsAccess;
                else
                    _syntax = SqlSyntax.Sql;
            }
        }

        public static SqlSyntax Syntax
        {
            get { return _syntax; }
        }


        /// <summary>
        /// Removes each "Provider=value" entry, ignoring case, together with any semicolons before
        /// it. "Data Source=x;Provider=P;Initial Catalog=y" becomes "Data Source=x;Initial
        /// Catalog=y", and "Provider=P;Data Source=x" becomes ";Data Source=x".
        /// </summary>
        public static String StripProviderFromConnectionString(String connectionString)
        {
            return Regex.Replace(connectionString, @"(^|;|;\s)*Provider\s*=[^;]*", "", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Only closed connections are rewritten, because SqlConnection refuses a new
        /// ConnectionString while open. The assignment is skipped when nothing was removed.
        /// </summary>
        public static void StripProviderFromSqlConnection(SqlConnection connection)
        {
            if (connection != null && connection.State == ConnectionState.Closed)
            {
                var cs = StripProviderFromConnectionString(connection.ConnectionString);
                if (cs != connection.ConnectionString)
                {
                    connection.ConnectionString = cs;
                }
            }
        }

        /// <summary>
        /// The Sql branch strips the provider first, since SqlConnection rejects the Provider
        /// keyword that OLE DB strings carry. The OLE DB and ODBC branches pass the string through
        /// unchanged. The connection is returned unopened.
        /// </summary>
        public static DbConnection CreateConnection(String connectionString)
        {
            switch (_engine)
            {
                case DbEngine.Sql:
                    {
                        connectionString = StripProviderFromConnectionString(connectionString);

                        var c = new SqlConnection(connectionString);

                        return c;
                    }
                case DbEngine.OleDb:
                    if (!AdminCheck.IsMsAccessInstalled())
                        return null;

                    var b = new OleDbConnection(connectionString);

                    return b;

                default:
                    var c1 = new OdbcConnection(connectionString);

                    return c1;
            }
        }

        /// <summary>
        /// The connection is cast with "as" to the class for the current engine. A connection of
        /// another provider becomes null, and the CreateCommand call then throws
        /// NullReferenceException.
        /// </summary>
        public static DbCommand CreateCommand(DbConnection connection)
        {
            switch (_engine)
            {

                case DbEngine.Sql:
                    var scnn = connection as SqlConnection;

                    StripProviderFromSqlConnection(scnn);

                    var cmd = scnn.CreateCommand();

                    return cmd;

                case DbEngine.OleDb:
                    if (!AdminCheck.IsMsAccessInstalled())
                        return null;

                    var ocnn = connection as OleDbConnection;

                    var cmd2 = ocnn.CreateCommand();
                    return cmd2;

                default:
                    var ocnn2 = connection as OdbcConnection;

                    var cmd4 = ocnn2.CreateCommand();
                    return cmd4;
            }
        }

        /// <summary>
        /// Unlike ExecuteNonQuery and ExecuteScalar, this opens a closed connection before running
        /// the command. The connection stays open afterwards, and the caller owns the reader.
        /// </summary>
        public static DbDataReader ExecuteReader(DbCommand command)
        {
            DbDataReader reader;
            switch (_engine)
            {
                case DbEngine.Sql:
                    var scmd = command as SqlCommand;
                    StripProviderFromSqlConnection(scmd.Connection);
                    var state = scmd.Connection.State == ConnectionState.Closed;
                    if (state)
                    {
                        scmd.Connection.Open();
                    }
                    var reader1 = scmd.ExecuteReader();
                    reader = reader1;
                    break;

                case DbEngine.OleDb:
                    if (!AdminCheck.IsMsAccessInstalled())
                        return null;

                    var ocmd = command as OleDbCommand;
                    var state1 = ocmd.Connection.State == ConnectionState.Closed;
                    if (state1)
                    {
                        ocmd.Connection.Open();
                    }
                    var reader2 = ocmd.ExecuteReader();
                    reader = reader2;
                    break;


                default:
                    var ocmd2 = command as OdbcCommand;
                    var state2 = ocmd2.Connection.State == ConnectionState.Closed;
                    if (state2)
                    {
                        ocmd2.Connection.Open();
                    }

                    var reader4 = ocmd2.ExecuteReader();
                    reader = reader4;
                    break;
            }
            return reader;
        }

        /// <summary>
        /// This does not open the connection, so the caller must open it first. The OLE DB branch
        /// returns -1 without running anything when the Access check fails, which also matches the
        /// result some statements return.
        /// </summary>
        public static int ExecuteNonQuery(DbCommand command)
        {
            int n;
            switch (_engine)
            {
                case DbEngine.Sql:
                    var scmd = command as SqlCommand;
                    StripProviderFromSqlConnection(scmd.Connection);
                    n = scmd.ExecuteNonQuery();
                    break;
                case DbEngine.OleDb:
                    if (!AdminCheck.IsMsAccessInstalled())
                        return -1;

                    var ocmd = command as OleDbCommand;

                    n = ocmd.ExecuteNonQuery();
                    break;
                default:
                    var ocmd2 = command as OdbcCommand;

                    n = ocmd2.ExecuteNonQuery();
                    break;
            }
            return n;
        }

        /// <summary>
        /// Also requires an already open connection. The result is the provider's first column of
        /// the first row. A null return can mean no row, or a skipped OLE DB call.
        /// </summary>
        public static object ExecuteScalar(DbCommand command)
        {
            object oResult;
            switch (_engine)
            {
                case DbEngine.Sql:
                    var scmd = command as SqlCommand;

                    StripProviderFromSqlConnection(scmd.Connection);

                    var o = scmd.ExecuteScalar();

                    oResult = o;
                    break;

                case DbEngine.OleDb:
                    if (!AdminCheck.IsMsAccessInstalled())
                        return null;

                    var ocmd = command as OleDbCommand;

                    var o2 = ocmd.ExecuteScalar();

                    oResult = o2;
                    break;

                default:
                    var ocmd2 = command as OdbcCommand;

                    var o4 = ocmd2.ExecuteScalar();

                    oResult = o4;
                    break;
            }
            return oResult;
        }

        public static DbDataAdapter CreateDataAdapter()
        {
            switch (_engine)
            {
                case DbEngine.Sql:
                    var sdb = new SqlDataAdapter();

                    return sdb;

                case DbEngine.OleDb:
                    if (!AdminCheck.IsMsAccessInstalled())
                        return null;

                    var odb = new OleDbDataAdapter();

                    return odb;

                default:
                    var odb2 = new OdbcDataAdapter();

                    return odb2;
            }
        }

        /// <summary>
        /// Only the SQL Server path strips the provider from the connection string. The adapter
        /// opens and closes its own connection when filling.
        /// </summary>
        public static DbDataAdapter CreateDataAdapter(String command, String connectionString)
        {
            switch (_engine)
            {
                case DbEngine.Sql:
                    {
                        connectionString = StripProviderFromConnectionString(connectionString);

                        var sdb = new SqlDataAdapter(command, connectionString);

                        return sdb;
                    }
                case DbEngine.OleDb:
                    if (!AdminCheck.IsMsAccessInstalled())
                        return null;

                    var odb = new OleDbDataAdapter(command, connectionString);

                    return odb;

                default:
                    var odb2 = new OdbcDataAdapter(command, connectionString);

                    return odb2;
            }
        }

        /// <summary>
        /// A builder needs the adapter's SelectCommand to generate insert, update and delete
        /// statements. The provider is stripped from that command's connection only when one is
        /// set. The OLE DB and ODBC branches use direct casts, which throw InvalidCastException for
        /// another adapter type.
        /// </summary>
        public static DbCommandBuilder CreateCommandBuilder(DbDataAdapter dataAdapter)
        {
            DbCommandBuilder oCommandBuilder;
            switch (_engine)
            {
                case DbEngine.Sql:
                    {
                        var scmd = dataAdapter as SqlDataAdapter;
                        var cn = scmd.SelectCommand?.Connection;
                        if (cn != null)
                        {
                            StripProviderFromSqlConnection(scmd.SelectCommand.Connection);
                        }
                        var b = new SqlCommandBuilder(scmd);
                        oCommandBuilder = b;
                        break;
                    }
                case DbEngine.OleDb:
                    if (!AdminCheck.IsMsAccessInstalled())
                        return null;

                    var ocmd = (OleDbDataAdapter)dataAdapter;
                    var b2 = new OleDbCommandBuilder(ocmd);
                    oCommandBuilder = b2;
                    break;

                default:
                    var ocmd2 = (OdbcDataAdapter)dataAdapter;
                    var b4 = new OdbcCommandBuilder(ocmd2);
                    oCommandBuilder = b4;
                    break;
            }
            return oCommandBuilder;
        }

        /// <summary>
        /// The text is uppercased, so "int" becomes "INT". With Sql syntax, at most the first
        /// matching pattern in the listed order is rewritten, and the break leaves later patterns
        /// untouched. Any other syntax returns the uppercased text unchanged.
        /// </summary>
        private static String SyntaxReplace(SqlSyntax type, String sql)
        {
            sql = sql.ToUpper();

            switch (type)
            {
                case SqlSyntax.Sql:
                    {
                        var i = sql.IndexOf("TOP ");
                        if (i != -1)
                        {
                            sql = sql.Replace("TOP ", " top_this_100");
                            break;
                        }
                        i = sql.IndexOf("DATEPART('YY'");

                        if (i != -1)
                        {
                            sql = sql.Replace("DATEPART('YY'", "YEAR");
                            break;
                        }
                        i = sql.IndexOf("DATEPART('QQ'");

                        if (i != -1)
                        {
                            sql = sql.Replace("DATEPART('QQ'", "QUARTER");
                            break;
                        }
                        i = sql.IndexOf("DATEPART('MM'");

                        if (i != -1)
                        {
                            sql = sql.Replace("DATEPART('MM'", "MONTH");
                            break;
                        }
                        i = sql.IndexOf("QUARTER");

                        if (i != -1)
                        {
                            sql = sql.Replace("QUARTER", "QUARTER");
                            break;
                        }
                        i = sql.IndexOf("DATEPART('DW'");
                        if (i != -1)
                        {
                            sql = sql.Replace("DATEPART('DW'", "WEEKDAY");
                        }
                        break;
                    }
                default:
                    return sql;
            }
            return sql;
        }

        /// <summary>
        /// Builds a single statement whose constraint name is always C01. With table "T" and
        /// columns {"A","B"}, the statement is "ALTER TABLE [T] ADD CONSTRAINT [C01] PRIMARY KEY
        /// ([A],[B])". The connection must already be open. Only execution errors are caught and
        /// turned into false plus the message. An empty column array yields "PRIMARY KEY ()", which
        /// the database rejects.
        /// </summary>
        public static bool AddPrimaryKeys(DbConnection connection, string table, string[] columns, out String errorMessage)
        {
            var status = false;

            var singleSql = _engine == DbEngine.Sql;

            if (singleSql)
            {
                StripProviderFromSqlConnection(connection as SqlConnection);
            }
            errorMessage = String.Empty;

            var command = connection.CreateCommand();

            var sql = new StringBuilder(String.Format("ALTER TABLE [{0}] ADD CONSTRAINT [C01] PRIMARY KEY (", table));

            var n = 0;

            bool primaryActive;

            foreach (var col in columns)
            {
                string column;

                // The first column gets no leading comma, and each later one is preceded by one.
                primaryActive = n > 0;

                if (primaryActive)
                    sql.Append(",");

                sql.Append("[");

                column = col;

                sql.Append(column);

                sql.Append("]");

                n++;
            }

            sql.Append(")");

            command.CommandText = sql.ToString();

            try
            {
                command.ExecuteNonQuery();

                status = true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            return status;
        }

        /// <summary>
        /// Overload chain: an empty constraint, then allowNull false. The constraint argument is
        /// never used in the statement.
        /// </summary>
        public static bool AddColumn(DbConnection connection, string table, string column, string type, string defaultValue, out String errorMessage)
        {
            return AddColumn(connection, table, column, type, defaultValue, String.Empty, out errorMessage);
        }

        public static bool AddColumn(DbConnection connection, string table, string column, string type, string defaultValue, string constraint, out String errorMessage)
        {
            return AddColumn(connection, table, column, type, defaultValue, constraint, false, out errorMessage);
        }

        /// <summary>
        /// For non-Access syntax, the type is uppercased by SyntaxReplace and the default text is
        /// appended verbatim after it, unless it is empty or allowNull is true. For example, "C",
        /// "int", "DEFAULT 0" gives "ALTER TABLE [T] ADD [C] INT DEFAULT 0". For Access syntax, the
        /// column is added bare, and a non-empty default is then written into every existing row
        /// with an UPDATE. Any failure returns false with the last attempted statement in
        /// errorMessage.
        /// </summary>
        public static bool AddColumn(DbConnection connection, string table, string column, string type, string defaultValue, string constraint, bool allowNull, out String errorMessage)
        {
            var ok = false;
            DbDataReader reader = null;
            errorMessage = String.Empty;
            var sSql = String.Empty;

            try
            {
                var singleSql = _engine == DbEngine.Sql;

                if (singleSql)
                {
                    StripProviderFromSqlConnection(connection as SqlConnection);
                }

                var command = connection.CreateCommand();
                
                var isAccessDb = Syntax == SqlSyntax.MsAccess;
                if (!isAccessDb)
                {
                    type = ZallaTraFactory.SyntaxReplace(Syntax, type);
                    var column1 = String.IsNullOrEmpty(defaultValue) || allowNull;
                    if (column1)
                    {
                        sSql = String.Format("ALTER TABLE [{0}] ADD [{1}] {2}", table, column, type);
                    }
                    else
                    {
                        sSql = String.Format(@"ALTER TABLE [{0}] ADD [{1}] {2} {3}", table, column, type, defaultValue);
                    }
                }
                else
                {
                    sSql = String.Format("ALTER TABLE [{0}] ADD [{1}] {2}", table, column, type);
                }

                command.CommandText = sSql;

                try
                {
                    // The DDL is run through ExecuteReader. The finally block closes the reader
                    // whenever one was returned, so the same command can be reused for the UPDATE.
                    reader = command.ExecuteReader();

                }
                finally
                {
                    var column1 = reader != null;
                    if (column1)
                    {
                        reader.Close();
                    }
                }

                // Here defaultValue is used as a raw SQL expression, not a quoted literal, so a
                // text default must arrive with its own quotes. "0" sets every row to 0.
                var isMacAccess = Syntax == SqlSyntax.MsAccess && !String.IsNullOrEmpty(defaultValue);
                if (isMacAccess)
                {
                    sSql = "UPDATE [" + table + "] SET [" + column + "]=" + defaultValue + "";
                    command.CommandText = sSql;

                    try
                    {
                        reader = command.ExecuteReader();

                    }
                    finally
                    {
                        var column1 = reader != null;
                        if (column1)
                        {
                            reader.Close();
                        }
                    }
                }

                ok = true;
            }
            catch (Exception ex)
            {
                ok = false;
                errorMessage = "Command: [" + sSql + "]\n" + ex.Message;
            }
            return ok;
        }

        /// <summary>
        /// Deletes every row with DELETE FROM, not TRUNCATE, so the schema is kept. The connection
        /// must be open. Execution errors return false with the database message, while a null
        /// connection throws before the try block.
        /// </summary>
        public static bool TruncateTable(DbConnection connection, string tableName, out String errorMessage)
        {
            var status = false;

            var singleSql = _engine == DbEngine.Sql;

            if (singleSql)
            {
                StripProviderFromSqlConnection(connection as SqlConnection);
            }

            errorMessage = String.Empty;

            var command = connection.CreateCommand();

            var sql = String.Format("DELETE FROM [{0}]", tableName);

            command.CommandText = sql;

            try
            {

                command.ExecuteNonQuery();

                status = true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            return status;
        }

    }


}
