/*
 * Static factory that hides which ADO.NET provider is in use (OleDb, SqlClient or Odbc), plus a
 * few schema helpers. Initialize and InitializeSyntax set two static fields shared by all callers,
 * and every method switches on them at call time, so they should be set before objects are created
 * and not changed while those objects are in use. Under SqlClient, the Provider keyword is
 * stripped from connection strings before they reach SqlConnection. The schema helpers build DDL
 * text, run it through the factory's own execute methods, and report failure as false with an out
 * message instead of throwing.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Data.Common;
using System.Text.RegularExpressions;
using System.Text;
using ZallaTra;


namespace ZallaTra {
    public partial class ZallaTraFactory {
        /// <summary>
        /// DbEngine picks which provider classes are created. SqlSyntax picks the dialect that
        /// AddColumn and Parse generate.
        /// </summary>
        public enum DbEngine {OleDb, Sql, Odbc}
        public enum SqlSyntax {Sql, MsAccess}
        
        /// <summary>
        /// The defaults are OleDb with Access syntax. Because every method re-reads these fields, a
        /// command made under one engine goes down the wrong branch if the engine changes before it
        /// is run.
        /// </summary>
        private static DbEngine dbEngine = DbEngine.OleDb;
        private static SqlSyntax sqlSyntax = SqlSyntax.MsAccess;

        public static void Initialize(DbEngine engine) {
            dbEngine = engine;
        }

        /// <summary>
        /// The match is case-sensitive against lowercase names, so "System.Data.SqlClient" falls
        /// through to OleDb. Any unmatched text selects OleDb, and a null engine throws from Trim.
        /// </summary>
        public static void Initialize(String engine) {
            engine = engine.Trim();
            if( engine.IndexOf("system.data.sqlclient") != -1 ) {
                dbEngine = DbEngine.Sql;
            }
            else if( engine.IndexOf("system.data.odbc") != -1 ) {
                dbEngine = DbEngine.Odbc;
            }
            else {
                dbEngine = DbEngine.OleDb;
            }
        }

        /// <summary>
        /// "sql" is tested first, so any text containing it selects Sql. Text that matches neither
        /// also selects Sql, so an unknown value replaces the MsAccess default.
        /// </summary>
        public static void InitializeSyntax(String syntax) {
            syntax = syntax.Trim();
            if( syntax.IndexOf("sql") != -1 ) {
                sqlSyntax = SqlSyntax.Sql;
            }
            else if( syntax.IndexOf("msaccess") != -1 ) {
                sqlSyntax = SqlSyntax.MsAccess;
            }
            else {
                sqlSyntax = SqlSyntax.Sql;
            }
        }

        public static SqlSyntax Syntax {
            get {return sqlSyntax;}
        }

        public static String StripProviderFromConnectionString(String connectionString) {
            // The pattern stops before the semicolon, so "Provider=X;Data Source=y" becomes ";Data
            // Source=y".
            return Regex.Replace(connectionString, "provider=([^;]+)", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// SqlConnection only takes a new ConnectionString while it is closed, so open connections
        /// are left alone. A null argument, as from a failed "as" cast, is ignored.
        /// </summary>
        public static void StripProviderFromSqlConnection(SqlConnection connection) {
            if (connection != null) {
                if (connection.State == ConnectionState.Closed) {
                    String strippedConnection = ZallaTraFactory.StripProviderFromConnectionString(connection.ConnectionString);
                    if (connection.ConnectionString != strippedConnection) {
                        connection.ConnectionString = strippedConnection;
                    }
                }
            }
        }

        /// <summary>
        /// SqlConnection does not accept the Provider keyword that OleDb strings carry, so it is
        /// removed first. Odbc also serves as the fallback branch.
        /// </summary>
        public static DbConnection CreateConnection(String connectionString) {
            switch (dbEngine) {
                case DbEngine.Sql:
                    connectionString = ZallaTraFactory.StripProviderFromConnectionString(connectionString);
                    return new SqlConnection(connectionString);
                case DbEngine.OleDb:
                    return new OleDbConnection(connectionString);
                case DbEngine.Odbc:
				default:
                    return new OdbcConnection(connectionString);
            }
        }

        /// <summary>
        /// An "as" cast gives null when the connection belongs to another provider, which leaves
        /// the command with no connection. Pass a connection made by CreateConnection under the
        /// same engine.
        /// </summary>
        public static DbCommand CreateCommand(DbConnection connection) {
            switch (dbEngine) {
                case DbEngine.Sql:
                    SqlConnection sqlConnect = connection as SqlConnection;
                    ZallaTraFactory.StripProviderFromSqlConnection(sqlConnect);
                    return new SqlCommand(null, sqlConnect);
                case DbEngine.OleDb:
                    return new OleDbCommand(null, connection as OleDbConnection);
				case DbEngine.Odbc:
				default:
                    return new OdbcCommand(null, connection as OdbcConnection);
            }
        }

        /// <summary>
        /// Opens a closed connection and leaves it open after the reader is returned. The caller
        /// must close both the reader and the connection.
        /// </summary>
        public static DbDataReader ExecuteReader(DbCommand command) {
            switch (dbEngine) {
                case DbEngine.Sql:
                    SqlCommand sqlCommand = command as SqlCommand;
                    ZallaTraFactory.StripProviderFromSqlConnection(sqlCommand.Connection);
                    if( sqlCommand.Connection.State == ConnectionState.Closed ) {
					    sqlCommand.Connection.Open();
				    }
                    return sqlCommand.ExecuteReader();
                case DbEngine.OleDb:
                    OleDbCommand oledbCommand = command as OleDbCommand;
                    if( oledbCommand.Connection.State == ConnectionState.Closed ) {
					    oledbCommand.Connection.Open();
				    }
                    return oledbCommand.ExecuteReader();
                case DbEngine.Odbc:
                default:
                    OdbcCommand odbcCommand = command as OdbcCommand;
                    if( odbcCommand.Connection.State == ConnectionState.Closed ) {
					    odbcCommand.Connection.Open();
				    }
                    return odbcCommand.ExecuteReader();
            }
        }

        /// <summary>
        /// Unlike ExecuteReader, this does not open the connection, so the caller must open it
        /// first. ExecuteScalar below has the same requirement.
        /// </summary>
        public static Int32 ExecuteNonQuery(DbCommand command) {
            switch (dbEngine) {
                case DbEngine.Sql:
                    SqlCommand sqlCommand = command as SqlCommand;
                    ZallaTraFactory.StripProviderFromSqlConnection(sqlCommand.Connection);
                    return sqlCommand.ExecuteNonQuery();
                case DbEngine.OleDb:
                    OleDbCommand oledbCommand = command as OleDbCommand;
                    return oledbCommand.ExecuteNonQuery();
				case DbEngine.Odbc:
				default:
                    OdbcCommand odbcCommand = command as OdbcCommand;
                    return odbcCommand.ExecuteNonQuery();
            }
        }

        public static Object ExecuteScalar(DbCommand command) {
            switch (dbEngine) {
                case DbEngine.Sql:
                    SqlCommand sqlCommand = command as SqlCommand;
                    ZallaTraFactory.StripProviderFromSqlConnection(sqlCommand.Connection);
                    return sqlCommand.ExecuteScalar();
                case DbEngine.OleDb:
                    OleDbCommand oledbCommand = command as OleDbCommand;
                    return oledbCommand.ExecuteScalar();

                case DbEngine.Odbc:
				default:
                    OdbcCommand odbcCommand = command as OdbcCommand;
                    return odbcCommand.ExecuteScalar();
            }
        }

        public static DbDataAdapter CreateDataAdapter() {
            switch (dbEngine) {
                case DbEngine.Sql:
                    return new SqlDataAdapter();
                case DbEngine.OleDb:
                    return new OleDbDataAdapter();

				case DbEngine.Odbc:
				default:
                    return new OdbcDataAdapter();
            }
        }

        /// <summary>
        /// For SqlClient, strips Provider as CreateConnection does before the adapter builds its
        /// own connection from the string.
        /// </summary>
        public static DbDataAdapter CreateDataAdapter(String command, String connectionString) {
            switch (dbEngine) {
                case DbEngine.Sql:
                    connectionString = ZallaTraFactory.StripProviderFromConnectionString(connectionString);
                    return new SqlDataAdapter( command, connectionString );
                case DbEngine.OleDb:
                    return new OleDbDataAdapter( command, connectionString );

				case DbEngine.Odbc:
				default:
                    return new OdbcDataAdapter( command, connectionString );
            }
        }

        /// <summary>
        /// The SelectCommand or its connection may be absent, so the strip runs only when both
        /// exist. The OleDb and Odbc branches use direct casts, which throw InvalidCastException
        /// for an adapter from another provider.
        /// </summary>
        public static DbCommandBuilder CreateCommandBuilder(DbDataAdapter dataAdapter) {
            switch (dbEngine) {
                case DbEngine.Sql:
                    SqlDataAdapter sqlAdapter = dataAdapter as SqlDataAdapter;
                    SqlCommand sqlCommand = sqlAdapter.SelectCommand;
                    SqlConnection sqlSqlConnection = sqlCommand != null ? sqlCommand.Connection : null;
                    if (sqlSqlConnection != null)
                    {
                        ZallaTraFactory.StripProviderFromSqlConnection(sqlAdapter.SelectCommand.Connection);
                    }
                    return new SqlCommandBuilder(sqlAdapter);
                case DbEngine.OleDb:
                    return new OleDbCommandBuilder((OleDbDataAdapter)dataAdapter);

				case DbEngine.Odbc:
				default:
                    return new OdbcCommandBuilder((OdbcDataAdapter)dataAdapter);
            }
        }

        /// <summary>
        /// Rewrites only under Sql syntax. The first token found decides a single Replace, so
        /// "SELECT GETDATE()" becomes "SELECT Now()". Any other syntax gets the trimmed text back.
        /// </summary>
        private static String Parse(SqlSyntax syntax, String command) {
            command = command.Trim();
            if( syntax == SqlSyntax.Sql ) {
                if( command.IndexOf("GETDATE()") != -1 ) {
                    return command.Replace("GETDATE()", "Now()");
                }
                else if( command.IndexOf("now()") != -1 ) {
                    return command.Replace("now()", "GETDATE()");
                }
                else if( command.IndexOf("GETUTCDATE()") != -1 ) {
                    return command.Replace("GETUTCDATE()", "Now()");
                }
                else if( command.IndexOf("now()") != -1 ) {
                    return command.Replace("now()", "GETUTCDATE()");
                }
                else if( command.IndexOf("Now()") != -1 ) {
                    return command.Replace("Now()", "Now()");
                }
                else if( command.IndexOf("NEWID()") != -1 ) {
                    return command.Replace("NEWID()", "AUTOINCREMENT");
                }
            }            
            return command;
        }

        /// <summary>
        /// The constraint name joins the column names with no separator: table Users with Id and
        /// Code gives "ALTER TABLE Users ADD CONSTRAINT PK_Users_IdCode PRIMARY KEY CLUSTERED (Id,
        /// Code)". The connection must already be open, because ExecuteNonQuery does not open it.
        /// </summary>
        public static bool AddPrimaryKeys(DbConnection connection, String table, String[] columns, out String errorMessage) {
            if (dbEngine == DbEngine.Sql) {
                ZallaTraFactory.StripProviderFromSqlConnection(connection as SqlConnection);
            }
            DbCommand command = ZallaTraFactory.CreateCommand(connection);
            StringBuilder sb = new StringBuilder("ALTER TABLE " + table + " ADD CONSTRAINT PK_" + table + "_");
            for (int i=0; i<columns.Length; i++) {
                sb.Append(columns[i]);
            }
            sb.Append(" PRIMARY KEY CLUSTERED (");
            for (int j=0; j<columns.Length; j++) {
                if (j > 0) {
                    sb.Append(", ");
                }
                sb.Append(columns[j]);
            }
            sb.Append(")");

            command.CommandText = sb.ToString();
            bool result = false;
            try {
                ZallaTraFactory.ExecuteNonQuery(command);
                result = true;
                errorMessage = String.Empty;
            } catch(Exception e) {
                errorMessage = e.Message;
            }
            return result;
        }
        
        /// <summary>
        /// Passes an empty constraint to the next overload.
        /// </summary>
        public static bool AddColumn(DbConnection connection, String table, String column, string type, String defaultValue, out String errorMessage) {
            return AddColumn(connection, table, column, type, defaultValue, String.Empty, out errorMessage);
        }

        /// <summary>
        /// Passes allowNull false, so under Sql syntax a column with no default is created NOT
        /// NULL.
        /// </summary>
        public static bool AddColumn(DbConnection connection, String table, String column, string type, String defaultValue,
            String constraint, out String errorMessage) {
            return AddColumn(connection, table, column, type, defaultValue, constraint, false, out errorMessage);
        }

        /// <summary>
        /// Any exception is caught and returned as false, with a message holding the SQL text that
        /// was running. Statements go through ExecuteReader, which opens a closed connection and
        /// leaves it open.
        /// </summary>
        public static bool AddColumn(DbConnection connection, String table, String column, string type, String defaultValue,
            String constraint, bool allowNull, out String errorMessage) {

            errorMessage = String.Empty;
            String commandString = String.Empty;

            DbDataReader reader = null;
            try {
                if (dbEngine == DbEngine.Sql) {
                    ZallaTraFactory.StripProviderFromSqlConnection(connection as SqlConnection);
                }
                DbCommand command = ZallaTraFactory.CreateCommand(connection);
                
                if(sqlSyntax == SqlSyntax.Sql) {
                    type = ZallaTraFactory.getSqlDataType(sqlSyntax, type);
                    // With no default and nulls not allowed, the result is "ALTER TABLE T ADD C
                    // <type> NOT NULL". Otherwise a quoted DEFAULT is written with single quotes
                    // doubled, so O'Neil becomes 'O''Neil', and a null default formats as empty
                    // quotes.
                    if(String.IsNullOrEmpty(defaultValue) && !allowNull) {
                        commandString = String.Format("ALTER TABLE {0} ADD {1} {2} NOT NULL", table, column, type);
                    } else {
                        commandString = String.Format("ALTER TABLE {0} ADD {1} {2} DEFAULT '{3}'", table, column, type,
                            defaultValue == null ? null : defaultValue.Replace("'", "''"));
                    }
                } else {
                    // The Access form adds no default, so existing rows get the default from the
                    // UPDATE below.
                    commandString = String.Format("ALTER TABLE {0} ADD COLUMN {1} {2}", table, column, type);
                }

                command.CommandText = commandString;

                // The reader is closed in finally, even when execution throws, so it does not hold
                // the connection for the next statement.
                try {
				    reader = ZallaTraFactory.ExecuteReader(command);
                } finally {
                    if (reader != null) {
                        reader.Close();
                    }
                }
                
                if( ZallaTraFactory.sqlSyntax == SqlSyntax.MsAccess ) {
                    if( !String.IsNullOrEmpty(defaultValue) ) {
					    // The default goes in unquoted, so it must already be valid literal text:
					    // default 1 for T.C gives "UPDATE T SET T.C = 1".
					    commandString = String.Format("UPDATE {0} SET {0}.{1} = {2}", table, column, defaultValue);
					    command.CommandText = commandString;
					    try {
						    reader = ZallaTraFactory.ExecuteReader(command);
					    } finally {
						    if( reader != null ) {
							    reader.Close();
						    }
					    }
				    }
                }

                return true;
            } catch(Exception e) {
                errorMessage = "AddColumn error " + e.Message + "; SQL was " + commandString;
                return false;
            }
        }

        /// <summary>
        /// Needs an open connection, because it runs through ExecuteNonQuery. It returns false with
        /// the exception message on failure and an empty message on success.
        /// </summary>
        public static bool TruncateTable(DbConnection connection, String tableName, out String errorMessage) {
            bool result = false;
            try {
                errorMessage = String.Empty;
                if (dbEngine == DbEngine.Sql) {
                    ZallaTraFactory.StripProviderFromSqlConnection(connection as SqlConnection);
                }
                DbCommand command = ZallaTraFactory.CreateCommand(connection);
                command.CommandText = "TRUNCATE TABLE " + tableName;
                ZallaTraFactory.ExecuteNonQuery(command);
                result = true;
            } catch (Exception e) {
                errorMessage = e.Message;
            }
            return result;
        }
        
    }
}
