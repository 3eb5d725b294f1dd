/*
 * Static helpers that change and inspect a database schema through a DbConnection: add and drop
 * columns, views and stored procedures, run scripts, copy one column's data between connections,
 * manage roles and grants, and tidy filter text. Each database method builds SQL text, gets a
 * command from ZallaTraFactory.CreateCommand, runs it through ZallaTraFactory.ExecuteReader and
 * closes any reader in finally. An exception is not rethrown; it becomes a bool result plus a
 * message in errorMessage. Access databases are recognised by the file extension in the connection
 * string and either get different SQL or are skipped. The role and grant methods return false at
 * once when not running on Windows. ProcessFilter uses SafeSqlLiteral and FixDateFormat to cut a
 * filter short and rewrite its date literals into yyyy-MM-dd HH:mm:ss.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;
using System.Data.OleDb;
using System.Runtime.InteropServices;
using System.Globalization;

namespace Dal
{
    public class IsDbUtils
    {
        /// <summary>
        /// Adds a column to a table
        /// </summary>
        /// <param name="connection">Connection to the database.</param>
        /// <param name="table">Name of the table where the column will be added.</param>
        /// <param name="column">Name of column to add.</param>
        /// <returns>True if column was added. False otherwise.</returns>
        public static bool AddColumn(DbConnection connection, string table, string column, string type, ref string errorMessage)
        {
            bool success = true;
            errorMessage = string.Empty;

            DbDataReader dataReader = null;

            try
            {

                DbCommand cmd = ZallaTraFactory.CreateCommand(connection);

                // type is pasted in as the column's SQL type text. For example, table Users,
                // column Email and type nvarchar(100) give alter table Users add column Email
                // nvarchar(100). None of the three parts is quoted or bracketed.
                string sql = string.Format("alter table {0} add column {1} {2}", table, column, type);

                cmd.CommandText = sql;

                // The ALTER returns no rows; the reader is kept only so that finally can close it.
                dataReader = ZallaTraFactory.ExecuteReader(cmd);

                success = true;
            }
            catch (Exception ex)
            {
                // Any failure lands here, from creating the command to running the ALTER; success
                // becomes false and the provider's message is passed back through errorMessage.
                errorMessage = string.Format("Exception adding column {0} to table {1} database. Exception: {2}.", column, table, ex.Message);
                success = false;
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                }
            }

            return success;

        }

        /// <summary>
        /// Runs script verbatim as a single command text. If it throws, the method returns false,
        /// and errorMessage holds the whole script text and the exception message.
        /// </summary>
        public static bool ExecuteScript(DbConnection connection, string script, ref string errorMessage)
        {
            bool success = true;
            errorMessage = string.Empty;

            DbDataReader dataReader = null;
            try
            {

                DbCommand cmd = ZallaTraFactory.CreateCommand(connection);

                string sql = script;

                cmd.CommandText = sql;

                dataReader = ZallaTraFactory.ExecuteReader(cmd);
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Exception executing script {0}. Exception: {1}.", script, ex.Message);
                success = false;
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                }
            }

            return success;

        }
        /// <summary>
        /// Drops column from table with alter table ... drop column and reports failure the same
        /// way as AddColumn: false plus a message on any exception.
        /// </summary>
        public static bool RemoveColumn(DbConnection connection, string table, string column, ref string errorMessage)
        {
            bool success = true;
            errorMessage = string.Empty;

            DbDataReader dataReader = null;
            try
            {

                DbCommand cmd = ZallaTraFactory.CreateCommand(connection);

                string sql = string.Format("alter table {0} drop column {1}", table, column);

                cmd.CommandText = sql;

                dataReader = ZallaTraFactory.ExecuteReader(cmd);
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Exception removing column {0} from table {1} database. Exception: {2}.", column, table, ex.Message);
                success = false;
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                }
            }

            return success;
        }
        /// <summary>
        /// Checks if a column is in a sql table. Assumes column is datable column.
        /// </summary>
        /// <param name="connection">Connection to the database.</param>
        /// <param name="table">Name of the table to see if column exists.</param>
        /// <param name="column">Name of column to check.</param>
        /// <returns>True if column is in table.</returns>
        public static bool ColumnExists(DbConnection connection, string table, string column, ref string errorMessage)
        {
            bool exists = false;
            errorMessage = string.Empty;

            DbDataReader dataReader = null;
            try
            {

                DbCommand cmd = ZallaTraFactory.CreateCommand(connection);

                // Selecting count(column) makes the database resolve the column name; no row needs
                // to be read, only whether the statement throws.
                string sql = string.Format("select count({0}) from {1}", column, table);

                cmd.CommandText = sql;

                dataReader = ZallaTraFactory.ExecuteReader(cmd);

                // exists becomes true only after the query runs without an exception, so a missing
                // column, a missing table or any other failure all give false.
                exists = true;
            }
            catch (Exception ex)
            {
                // exists stays false here, and errorMessage carries the reason back to the caller.
                errorMessage = string.Format("Exception checking if column {0} exists in table {1}. Exception: {2}.", column, table, ex.Message);
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                }
            }

            return exists;
        }
        /// <summary>
        /// Copies data from one table column to another column on a table copied from the first.
        /// </summary>
        /// <param name="connection1">Source connection.</param>
        /// <param name="srcTable">Source table where data will be extracted.</param>
        /// <param name="srcField">Source Field where data will be extracted.</param>
        /// <param name="connection2">Destination connection.</param>
        /// <param name="tgtTable">Table where data will be copied.</param>
        /// <param name="tgtField">Column in table where data will be copied.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public static bool CopyData(DbConnection connection1, string srcTable, string srcField, DbConnection connection2, string tgtTable, string tgtField, out string errorMessage)
        {
            bool success = false;
            errorMessage = string.Empty;

            DbDataReader dataReader1 = null;
            try
            {
                DbCommand cmd1 = ZallaTraFactory.CreateCommand(connection1);

                string sql = string.Format("select {0} from {1}", srcField, srcTable);
                cmd1.CommandText = sql;

                dataReader1 = ZallaTraFactory.ExecuteReader(cmd1);

                // With no source rows nothing is updated, and the method still reports success.
                if (dataReader1.HasRows)
                {
                    int n = 0;
                    while (dataReader1.Read())
                    {
                        // srcVal keeps the provider's value for matching in the WHERE clause,
                        // while strVal is its text form written into the target column; a database
                        // NULL becomes an empty string.
                        object srcVal = dataReader1[srcField];
                        string strVal = srcVal.ToString();
                        // Each source row becomes one UPDATE on connection2, which sets tgtField
                        // in every target row whose srcField column equals the source value, so
                        // tgtTable needs a column named srcField too. Example: srcField Code,
                        // tgtField Code2 and value A1 give UPDATE T Set Code2=@tgtValue Where
                        // Code=@srcValue, with both parameters holding A1.
                        string sql2 = "UPDATE {0} Set {1}={2} Where {3}={4}";
                        using (DbCommand cmd2 = ZallaTraFactory.CreateCommand(connection2))
                        {
                            try
                            {
                                // ParameterMarker gives ? for OleDb commands, which bind by
                                // position, so tgtParam must be added before srcParam to match the
                                // order of the markers in the text; other providers bind by the @
                                // names.
                                string strQuery = string.Format(sql2, tgtTable, tgtField, ParameterMarker(cmd2, "tgtValue"), srcField, ParameterMarker(cmd2, "srcValue"));
                                cmd2.CommandText = strQuery;

                                DbParameter tgtParam = cmd2.CreateParameter();
                                tgtParam.ParameterName = "@tgtValue";
                                tgtParam.Value = strVal;
                                cmd2.Parameters.Add(tgtParam);

                                DbParameter srcParam = cmd2.CreateParameter();
                                srcParam.ParameterName = "@srcValue";
                                srcParam.Value = srcVal;
                                cmd2.Parameters.Add(srcParam);

                                var result = cmd2.ExecuteNonQuery();
                                // n counts the UPDATE statements run so far and is reported if a
                                // later row fails.
                                n++;
                            }
                            catch (Exception ex)
                            {
                                // A failing row stops the copy at once with false; finally still
                                // closes the reader and connection2.
                                errorMessage = string.Format

                                 ("Exception performing copy of data from {0}.{1} to {2}.{3} Exception: {4}. Count: {5}, {6}",
                                srcTable, srcField,
                                tgtTable, tgtField,
                                ex.Message, n.ToString(), connection1.ConnectionString
                                );
                                return false;
                            }
                        }
                    }
                }
                success = true;
            }
            catch (Exception ex)
            {
                // Failures outside the per-row loop, such as the select on connection1, land here
                // and leave success false.
                errorMessage = string.Format
                    ("Exception copying data from {0}.{1} to {2}.{3} Exception: {4}. Connection String: {5}",
                    srcTable, srcField,
                    tgtTable, tgtField,
                    ex.Message, connection1.ConnectionString
                    );
            }
            finally
            {
                if (dataReader1 != null)
                {
                    dataReader1.Close();
                }
                // connection2 is closed whatever the outcome, so a caller has to reopen it before
                // using it again; connection1 is not closed here.
                if (connection2 != null)
                {
                    connection2.Close();
                }
            }

            return success;
        }
        /// <summary>
        /// Drops a view from the database.
        /// </summary>
        /// <param name="connection">Connection to the database.</param>
        /// <param name="view">View Name.</param>
        /// <returns></returns>
        public static bool DropView(DbConnection connection, string view, ref string errorMessage)
        {
            bool result = true;
            errorMessage = string.Empty;

            DbDataReader dr = null;
            try
            {
                DbCommand cmd = ZallaTraFactory.CreateCommand(connection);

                string sql = string.Empty;

                if (IsAccess(connection.ConnectionString))
                {
                    sql = string.Format("drop table {0}", view);
                }
                else
                {
                    sql = string.Format("drop view {0}", view);
                }
                cmd.CommandText = sql;

                dr = ZallaTraFactory.ExecuteReader(cmd);
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Exception dropping view {0}. Exception: {1}.", view, ex.Message);
                result = true;
            }
            finally
            {
                if (dr != null)
                {
                    dr.Close();
                }
            }
            return result;
        }
        /// <summary>
        /// Drops a stored procedure from the database.
        /// </summary>
        /// <param name="connection">Connection to the database.</param>
        /// <param name="sp">Stored procedure name.</param>
        /// <returns></returns>
        public static bool DropStoredProcedure(DbConnection connection, string sp, ref string errorMessage)
        {
            bool result = true;
            errorMessage = string.Empty;

            DbDataReader dr = null;
            try
            {
                DbCommand cmd = ZallaTraFactory.CreateCommand(connection);
                string sql = string.Empty;

                // Access connections return false before any command runs; finally still runs but
                // has no reader to close.
                if (IsAccess(connection.ConnectionString))
                {
                    // for now ignore this
                    return false;
                }
                else
                {
                    sql = string.Format("drop procedure {0}", sp);
                }
                cmd.CommandText = sql;

                dr = ZallaTraFactory.ExecuteReader(cmd);
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Exception dropping procedure {0}. Exception: {1}.", sp, ex.Message);
                result = true;
            }
            finally
            {
                if (dr != null)
                {
                    dr.Close();
                }
            }
            return result;
        }
        public static bool StoredProcedureExists(DbConnection connection, string sp, ref string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;

            DbDataReader dr = null;
            try
            {
                DbCommand cmd = ZallaTraFactory.CreateCommand(connection);
                string sql = string.Empty;

                if (IsAccess(connection.ConnectionString))
                {
                    // for now ignore this
                    return false;
                }
                else
                {
                    // In SQL Server, sysobjects rows of type 'P' are stored procedures. Single
                    // quotes in sp are doubled so the name stays one string literal, e.g. o'x
                    // becomes 'o''x'.
                    sql = string.Format("select * from sysobjects where type = 'P' and name = '{0}'", sp.Replace("'", "''"));
                }
                cmd.CommandText = sql;

                dr = ZallaTraFactory.ExecuteReader(cmd);
                // The first row is enough to set true; an empty result leaves false.
                while (dr.Read())
                {
                    result = true;
                    break;
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Exception checking existence of stored procedure {0}. Exception: {1}.", sp, ex.Message);
                result = false;
            }
            finally
            {
                if (dr != null)
                {
                    dr.Close();
                }
            }
            return result;
        }
        private static string ParameterMarker(DbCommand cmd, string name)
        {
            return cmd is OleDbCommand ? "?" : "@" + name;
        }

        /// <summary>
        /// Treats a connection string as an Access database when it contains .mdb or .accdb
        /// anywhere. The search uses the default string comparison, so case matters and .MDB would
        /// not match.
        /// </summary>
        private static bool IsAccess(string connectionString)
        {
            if (connectionString.IndexOf(".mdb") != -1 || connectionString.IndexOf(".accdb") != -1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds a view to the database.
        /// </summary>
        /// <param name="connection">Connection to the database.</param>
        /// <param name="viewName">View name.</param>
        /// <param name="viewSql">View sql.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public static bool AddView(DbConnection connection, string schema, string viewName, string viewSql, ref string errorMessage)
        {
            bool result = true;
            errorMessage = string.Empty;

            DbDataReader dr = null;
            try
            {
                DbCommand cmd = ZallaTraFactory.CreateCommand(connection);

                string sql = string.Empty;
                // Access uses the bare view name and ignores schema. Other databases prefix schema
                // when one is given, e.g. schema dbo and view V1 give create view dbo.V1 as
                // followed by viewSql.
                if (IsAccess(connection.ConnectionString))
                {
                    sql = string.Format("create view {0} as {1}", viewName, viewSql);
                }
                else
                {
                    if (String.IsNullOrEmpty(schema))
                    {
                        sql = string.Format("create view {0} as {1}", viewName, viewSql);
                    }
                    else
                    {
                        sql = string.Format("create view {0}.{1} as {2}", schema, viewName, viewSql);
                    }
                }
                cmd.CommandText = sql;

                dr = ZallaTraFactory.ExecuteReader(cmd);
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Exception adding view {0} as {1}. Exception: {2}.", viewName, viewSql, ex.Message);
                result = false;
            }
            finally
            {
                if (dr != null)
                {
                    dr.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Adds a stored procedure to the database.
        /// </summary>
        /// <param name="connection">Connection to the database.</param>
        /// <param name="schema">Schema of the procedure.</param>
        /// <param name="spName">Name of the procedure.</param>
        /// <param name="spSql">Procedure sql.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public static bool AddOrUpdateStoredProcedure(DbConnection connection, string schema, string spName, string spSql, string spRole, ref string errorMessage)
        {
            bool result = true;
            errorMessage = string.Empty;

            DbDataReader dr = null;
            try
            {
                DbCommand cmd = ZallaTraFactory.CreateCommand(connection);
                string sql = string.Empty;

                if (IsAccess(connection.ConnectionString))
                {
                    // for now ignore this
                    return false;
                }
                else
                {
                    // spSql is run as it stands, so it must itself be the complete create or alter
                    // statement; spName is used only for the grant and for messages.
                    sql = spSql;
                }
                cmd.CommandText = sql;

                dr = ZallaTraFactory.ExecuteReader(cmd);
                // The reader is closed before GrantPermission runs another command on the same
                // connection, so no open reader is left behind while that command runs.
                dr.Close();

                // GrantPermission returns false without trying when not on Windows, so the ||
                // !IsWindows term lets the procedure count as added there. On Windows a failed
                // grant makes the whole call false, with the grant's message in errorMessage.
                result = GrantPermission(connection, spName, spRole, ref errorMessage) || !OperatingSystem.IsWindows();

            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Exception adding stored procedure {0}. Exception: {1}.", spName, ex.Message);
                result = false;
            }
            finally
            {
                if (dr != null)
                {
                    dr.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Parses the existing database connection to extract a user id, to which the role is assigned.
        /// </summary>
        /// <param name="roleName">The name of the role to which the user will be added</param>
        /// <param name="errorMessage">A string in which any error messages will be returned.</param>
        /// <returns>True if updated was complete without error; false otherwise.</returns>
        public static bool AddRoleToCurrentUser(DbConnection connection, string roleName, ref string errorMessage)
        {

            // Off Windows this returns false before errorMessage is reset, so the caller's string
            // is left as it was; the System.Data.OleDb connection string builder used below is
            // Windows-only.
            if (!OperatingSystem.IsWindows()) return false;

            bool success = true;
            errorMessage = string.Empty;

            DbDataReader dataReader = null;
            try
            {
                DbCommand cmd = ZallaTraFactory.CreateCommand(connection);
                OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder(connection.ConnectionString);
                // The user comes from the User Id key of the connection string; if it can't be
                // read, the exception is caught and false is returned.
                string userId = builder["User Id"].ToString();

                // Role and user are embedded as quoted literals with single quotes doubled, e.g.
                // role a'b becomes 'a''b'.
                cmd.CommandText = $"EXEC sp_addrolemember '{roleName.Replace("'", "''")}', '{userId.Replace("'", "''")}';";

                dataReader = ZallaTraFactory.ExecuteReader(cmd);
            }
            catch (Exception ex)
            {
                errorMessage = $"Exception assigning role {roleName} to current user. Exception: {ex.Message}.";
                success = false;
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                }
            }

            return success;

        }

        public static bool GrantPermission(DbConnection connection, string sqlObject, string spRole, ref string errorMessage)
        {

            // Like the other role methods, this returns false off Windows without touching
            // errorMessage.
            if (!OperatingSystem.IsWindows()) return false;
            
            bool result = true;
            errorMessage = string.Empty;

            DbDataReader dataReader = null;
            try
            {
                DbCommand cmd = ZallaTraFactory.CreateCommand(connection);
                OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder(connection.ConnectionString);

                // The role is bracket-quoted with ] doubled, e.g. r]x becomes [r]]x]. sqlObject is
                // inserted exactly as given, so any schema prefix must be part of that string.
                cmd.CommandText = $"GRANT EXECUTE ON {sqlObject} TO [{spRole.Replace("]", "]]")}]";

                dataReader = ZallaTraFactory.ExecuteReader(cmd);
            }
            catch (Exception ex)
            {
                errorMessage = $"Exception granting permissions on {sqlObject} to {spRole} . Exception: {ex.Message}.";
                result = false;
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                }
            }
            return result;

        }

        /// <summary>
        /// Adds a database role.
        /// </summary>
        /// <param name="roleName">Name of the new role.</param>
        /// <param name="errorMessage">A string in which any error messages will be returned.</param>
        /// <returns>True if the role creation was complete without error; false otherwise.</returns>
        public static bool CreateRole(DbConnection connection, string roleName, ref string errorMessage)
        {
            if (!OperatingSystem.IsWindows()) return false;

            bool success = true;
            errorMessage = string.Empty;

            DbDataReader dataReader = null;
            try
            {
                DbCommand cmd = ZallaTraFactory.CreateCommand(connection);
                OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder(connection.ConnectionString);

                // roleName is inserted unquoted, so it has to be a valid identifier on its own.
                cmd.CommandText = "CREATE ROLE " + roleName;

                dataReader = ZallaTraFactory.ExecuteReader(cmd);
            }
            catch (Exception ex)
            {
                // Marshal.GetHRForException reads the exception's HRESULT. When it equals either
                // of the two values below, the failure is reported as the role already existing
                // and success stays true, so calling CreateRole for an existing role still returns
                // true.
                int result = Marshal.GetHRForException(ex);
                if (result == -2147217900 || result == -2146232060)
                {
                    errorMessage = "The role " + roleName + " exists already.";
                }
                else
                {
                    errorMessage = $"Exception creating role {roleName}. Exception: {ex.Message}.";
                    success = false;
                }
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                }
            }

            return success;

        }

        /// <summary>
        /// Assigns a user to a database role.
        /// </summary>
        /// <param name="user">The user that will be assigned to the role.</param>
        /// <param name="roleName">The name of the role to which the user will be added</param>
        /// <param name="errorMessage">A string in which any error messages will be returned.</param>
        /// <returns>True if update was complete without error; false otherwise.</returns>
        public static bool AddRoleToUser(DbConnection connection, string user, string roleName, ref string errorMessage)
        {
            if (!OperatingSystem.IsWindows()) return false;
            
            bool success = true;
            errorMessage = string.Empty;

            DbDataReader dataReader = null;
            try
            {
                DbCommand cmd = ZallaTraFactory.CreateCommand(connection);
                OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder(connection.ConnectionString);

                // Uses the same quoting as AddRoleToCurrentUser, but the user is given by the
                // caller instead of being read from the connection string.
                cmd.CommandText = $"EXEC sp_addrolemember '{roleName.Replace("'", "''")}', '{user.Replace("'", "''")}';";

                dataReader = ZallaTraFactory.ExecuteReader(cmd);
            }
            catch (Exception ex)
            {
                errorMessage = $"Exception assigning role {roleName} to current user. Exception: {ex.Message}.";
                success = false;
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                }
            }

            return success;
        }

        /// <summary>
        /// Returns the rows of dtBuildSQL as XML without a schema: the root element is named
        /// dsName, each row becomes an elementName element, and each column becomes an attribute.
        /// Example: dsName Items, elementName Item and one row with Code=A1 give
        /// &lt;Items&gt;&lt;Item Code="A1" /&gt;&lt;/Items&gt;.
        /// </summary>
        public static string ConvertDataTableToXML(DataTable dtBuildSQL, string dsName, string elementName)
        {
            // A null table or an empty dsName gives an empty string; dsName is needed because it
            // becomes the DataSet and root element name.
            if ((null == dtBuildSQL) || (string.IsNullOrEmpty(dsName)))
            {
                return string.Empty;
            }
            DataSet dsBuildSQL = new DataSet(dsName);
            // Create the string that will receive the XML data.
            StringBuilder strBuildSQL = new StringBuilder();
            StringWriter swBuildSQL = new StringWriter(strBuildSQL);
            // Get all the results as a DataSet.
            dsBuildSQL.Merge(dtBuildSQL, true, MissingSchemaAction.AddWithKey);
            dsBuildSQL.Tables[0].TableName = elementName;
            // Setting all the column mappings of the results in the DataSet to Attribute.
            foreach (DataColumn dataCol in dsBuildSQL.Tables[0].Columns)
            {
                // Attribute mapping puts each column value on the row element instead of in child
                // elements.
                dataCol.ColumnMapping = MappingType.Attribute;
            }
            // Using WriteXml with the parameter XmlWriteMode.IgnoreSchema flag allows 
            // you to write out the the data in the DataSet as an XML document without the schema.
            dsBuildSQL.WriteXml(swBuildSQL, XmlWriteMode.IgnoreSchema);

            return strBuildSQL.ToString();
        }

        /// <summary>
        /// Cuts fieldValue after the first semicolon that lies outside single quotes, keeping that
        /// semicolon. iFirstSingleQuote flips between 0 and 1 at each quote, so it is 1 only inside
        /// a quoted run. Example: a='x;y'; b=1 becomes a='x;y'; because the first ; is inside
        /// quotes and the second is not. Text with no such semicolon comes back whole, and a null
        /// input comes back as null through the catch.
        /// </summary>
        public static string SafeSqlLiteral(string fieldValue)
        {
            try
            {
                char[] delimiter = { '\'' };
                int iFirstSingleQuote = 0;
                int actualLength = 0;
                foreach (char ch in fieldValue)
                {
                    actualLength++;
                    if (ch == '\'')
                    {
                        if (iFirstSingleQuote == 0) iFirstSingleQuote++;
                        else iFirstSingleQuote--;
                    }
                    if (ch == ';' && iFirstSingleQuote == 0)
                    {
                        return fieldValue.Substring(0, actualLength);
                    }
                }
            }
            catch
            {
                // do nothing, will return original fieldValue 
            }
            return fieldValue;
        }

        /// <summary>
        /// Returns filter, optionally cut short by SafeSqlLiteral and with quoted date literals
        /// rewritten. errorMessage stays empty unless date fixing throws; even then, the text with
        /// any replacements made so far is returned.
        /// </summary>
        public static string ProcessFilter(string filter, bool safeLiteral, bool fixDateFormat, out string errorMessage)
        {
            errorMessage = string.Empty;

            if (string.IsNullOrEmpty(filter))
            {
                return filter;
            }

            string processedFilter = safeLiteral ? SafeSqlLiteral(filter) : filter;

            if (fixDateFormat)
            {
                try
                {
                    // Splitting on comparison operators, and/or, like, contains, is and
                    // parentheses leaves the operand pieces. The split runs on a lower-cased copy
                    // so that keywords in any case break up the text.
                    string[] delimiters = { "<", "<=", ">", ">=", "=", "<>", "and ", "and[", "or ", "or[", " like", "]like", " contains", "]contains", "is", "]is", "(", ")" };

                    string[] tokens = processedFilter.ToLower().Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string token in tokens)
                    {
                        string tok = token.Trim();
                        // Only quoted operands whose text starts with a digit count as date
                        // candidates, and every quote is stripped from the token before testing.
                        if (tok.StartsWith("'"))
                        {
                            string original = tok.Replace("'", "");
                            if (!string.IsNullOrEmpty(original) && Char.IsDigit(original[0]))
                            {
                                string date = string.Empty;
                                if (FixDateFormat(original, ref date))
                                {
                                    // The replacement is made in processedFilter, which keeps its
                                    // own case; a text FixDateFormat accepts has only digits and
                                    // separators, so it reads the same in both copies. Example:
                                    // [Created] > '2020/01/05 10.20.30' becomes [Created] >
                                    // '2020-01-05 10:20:30'.
                                    processedFilter = processedFilter.Replace(original, date);
                                }
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    errorMessage = string.Format("Error processing filter: {0}. Error: {1}", filter, exc.Message);
                }
            }
            return processedFilter;
        }

        /// <summary>
        /// Returns true only when date fails to parse as yyyy-MM-dd HH:mm:ss but parses once its
        /// dots become colons, or once its slashes also become dashes; newDate then holds the
        /// parsable form. A date already in the format returns false with newDate untouched. A date
        /// that never parses also returns false, though newDate may have been changed, so callers
        /// read newDate only on true.
        /// </summary>
        public static bool FixDateFormat(string date, ref string newDate)
        {
            string retValue = date;

            string.Format("Verifying date format {0}.", date);

            // Parsing is exact and culture-invariant, so 2020-1-5 10:20:30 or a date without a
            // time never matches.
            string dateFormat = "yyyy-MM-dd HH:mm:ss";

            try
            {
                DateTime.ParseExact(date, dateFormat, CultureInfo.InvariantCulture);
                return false;
            }
            catch
            {

            }

            // Dots become colons first, e.g. 2020-01-05 10.20.30 becomes 2020-01-05 10:20:30.
            newDate = date.Replace('.', ':');
            try
            {
                string.Format("Verifying date format {0}.", newDate);
                DateTime.ParseExact(newDate, dateFormat, CultureInfo.InvariantCulture);
                string.Format("Changed date format from {0} to {1}", retValue, newDate);
                return true;
            }
            catch
            {

            }

            // This step works on the text already changed above, so 2020/01/05 10.20.30 becomes
            // 2020-01-05 10:20:30.
            newDate = newDate.Replace('/', '-');
            try
            {
                DateTime.ParseExact(newDate, dateFormat, CultureInfo.InvariantCulture);
                return true;
            }
            catch
            {

            }

            return false;
        }

        /// <summary>
        /// Exposes the same OperatingSystem.IsWindows check that the role and grant methods use, so
        /// callers can tell beforehand whether those calls will be skipped.
        /// </summary>
        public static bool IsWindows()
        {
            return OperatingSystem.IsWindows();
        }
    }
}
