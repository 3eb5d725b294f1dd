/*
 * Schema changes, view and function management, role grants and filter-text cleanup, all run
 * against an ADO.NET DbConnection. The database methods build SQL text, run it through
 * ZallaTraFactory.ExecuteReader and close the reader in a finally block. They report success as a
 * bool and put failure text in errorMessage, which is cleared at the start. Where the SQL differs
 * by engine, IsMySql inspects the connection string from ConfigUtils: MySQL gets backtick quoting
 * or no action, and the other branch uses PostgreSQL syntax and catalogs. Role and grant methods
 * only act when IsWindows is true. ProcessFilter chains SafeSqlLiteral and FixDateFormat to clean
 * user filter text.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace ZallaTra
{
    public partial class IsDbUtils
    {
        #region DDL commands

        /// <summary>
        /// Adds a column by running "alter table ... add column" with the table, column and type
        /// text inserted as given. Returns false with the provider's message appended to
        /// errorMessage when the statement fails.
        /// </summary>
        public static bool AddColumn(DbConnection connection, string table, string column, string type, ref string errorMessage)
        {
            var result = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                var cmd = ZallaTraFactory.CreateCommand(connection);
                var sql = $"alter table {table} add column {column} {type}";
                cmd.CommandText = sql;
                // DDL is run through a reader rather than a non-query call, so the reader must be
                // closed before the connection can take another command.
                reader = ZallaTraFactory.ExecuteReader(cmd);
                result = true;
            }
            catch (Exception ex)
            {
                errorMessage = $"Unable to add column {column} on table {table}:" + ex.Message;
                result = false;
            }
            finally
            {
                // Closing here frees the connection even when the statement threw after the reader
                // was opened.
                if (reader != null) reader.Close();
            }
            return result;
        }

        /// <summary>
        /// Runs arbitrary SQL text as one command and discards any rows it returns. On failure the
        /// whole script text is embedded in errorMessage, so long scripts make long messages.
        /// </summary>
        public static bool ExecuteScript(DbConnection connection, string script, ref string errorMessage)
        {
            var result = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                var cmd = ZallaTraFactory.CreateCommand(connection);
                cmd.CommandText = script;
                reader = ZallaTraFactory.ExecuteReader(cmd);
            }
            catch (Exception ex)
            {
                errorMessage = $"Unable to execute script {script}:" + ex.Message;
                result = false;
            }
            finally
            {
                if (reader != null) reader.Close();
            }
            return result;
        }

        /// <summary>
        /// Drops a column with "alter table ... drop column". Table and column names are inserted
        /// verbatim, so any quoting they need must already be part of the strings.
        /// </summary>
        public static bool RemoveColumn(DbConnection connection, string table, string column, ref string errorMessage)
        {
            var result = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                var cmd = ZallaTraFactory.CreateCommand(connection);
                var sql = $"alter table {table} drop column {column}";
                cmd.CommandText = sql;
                reader = ZallaTraFactory.ExecuteReader(cmd);
            }
            catch (Exception ex)
            {
                errorMessage = $"Unable to drop column {column} on table {table}:" + ex.Message;
                result = false;
            }
            finally
            {
                if (reader != null) reader.Close();
            }
            return result;
        }

        /// <summary>
        /// Detects a column by whether selecting it succeeds, not by reading the catalog. Any
        /// failure, including a missing table or a broken connection, yields false with the
        /// exception text in errorMessage.
        /// </summary>
        public static bool ColumnExists(DbConnection connection, string table, string column, ref string errorMessage)
        {
            var result = false;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                var cmd = ZallaTraFactory.CreateCommand(connection);
                // "limit 1" keeps the probe to at most one row; the statement only has to parse
                // and run.
                var sql = $"select {column} from {table} limit 1";
                cmd.CommandText = sql;
                reader = ZallaTraFactory.ExecuteReader(cmd);
                result = true;
            }
            catch (Exception ex)
            {
                errorMessage = $"Column {column} not present on table {table}:" + ex.Message;
            }
            finally
            {
                if (reader != null) reader.Close();
            }
            return result;
        }
        
        /// <summary>
        /// Copy the contents of a field from a table to another field on a different table.
        /// </summary>
        public static bool CopyData(DbConnection connection1, string srcTable, string srcField,
                                    DbConnection connection2, string tgtTable, string tgtField, out string errorMessage)
        {
            // Reads every value of srcField from srcTable on connection1 and issues one
            // parameterized update per row on connection2. The whole result set is streamed while
            // the updates run, so the two connections need to be able to work at the same time.
            var result = false;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                // Read the contents of the source field.
                var cmd = ZallaTraFactory.CreateCommand(connection1);
                var sql = $"select {srcField} from {srcTable}";
                cmd.CommandText = sql;
                reader = ZallaTraFactory.ExecuteReader(cmd);
                // Counts successful updates so the failure message can report how many rows were
                // written before the error.
                var updateCount = 0;
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Every value is converted to its string form, so the parameter is always
                        // bound as text regardless of the source column type.
                        var fieldValue = reader[srcField].ToString();

                        var updateSql = $"update {tgtTable} set {tgtField} = @fieldValue where {srcField} = @fieldValue";

                        // Each row gets its own command, disposed after use; the single
                        // @fieldValue parameter fills both placeholders in the statement.
                        using (var updateCmd = ZallaTraFactory.CreateCommand(connection2))
                        {
                            try
                            {
                                updateCmd.CommandText = updateSql;
                                var parameter = updateCmd.CreateParameter();
                                parameter.ParameterName = "@fieldValue";
                                parameter.Value = fieldValue;
                                updateCmd.Parameters.Add(parameter);
                                updateCmd.ExecuteNonQuery();
                                updateCount++;
                            }
                            catch (Exception ex)
                            {
                                errorMessage = $"Unable to update table {srcTable}, field {srcField}," +
                                    $" to table {tgtTable}, to field {tgtField}, exception: {ex.Message}, number of records {updateCount}, connection strings: {ConfigUtils.GetConnectionString(connection1)}";
                                // The first failing row stops the copy at once; earlier updates
                                // are not rolled back by this method.
                                return false;
                            }
                        }
                    }
                }
                result = true;
            }
            catch (Exception ex)
            {
                errorMessage = $"Unable to update table {srcTable}, field {srcField}," +
                    $" to table {tgtTable}, to field {tgtField}, exception: {ex.Message}, connection string: {ConfigUtils.GetConnectionString(connection1)}";
            }
            finally
            {
                if (reader != null) reader.Close();
                // connection2 is closed here on every exit path, so a caller that reuses it
                // afterwards must reopen it; connection1 is left open.
                if (connection2 != null) connection2.Close();
            }
            return result;
        }

        /// <summary>
        /// Drops a view if it exists, so a missing view is not an error.
        /// </summary>
        public static bool DropView(DbConnection connection, string view, ref string errorMessage)
        {
            var result = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                var cmd = ZallaTraFactory.CreateCommand(connection);
                var sql = string.Empty;
                // A connection string containing "Server=" or "server=" selects the MySQL form
                // with backtick quoting.
                if (IsMySql(ConfigUtils.GetConnectionString(connection)))
                {
                    sql = $"DROP VIEW IF EXISTS `{view}` ";
                }
                else
                {
                    // CASCADE makes PostgreSQL also drop objects that depend on the view.
                    sql = $"DROP VIEW IF EXISTS {view} CASCADE";
                }
                cmd.CommandText = sql;
                reader = ZallaTraFactory.ExecuteReader(cmd);
            }
            catch (Exception ex)
            {
                errorMessage = $"Unable to drop view {view}:" + ex.Message;
                result = true;
            }
            finally
            {
                if (reader != null) reader.Close();
            }
            return result;
        }

        /// <summary>
        /// Removes a PostgreSQL function with "DROP FUNCTION IF EXISTS".
        /// </summary>
        public static bool DropStoredProcedure(DbConnection connection, string sp, ref string errorMessage)
        {
            var result = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                var cmd = ZallaTraFactory.CreateCommand(connection);
                var sql = string.Empty;
                if (IsMySql(ConfigUtils.GetConnectionString(connection)))
                {
                    // On MySQL nothing is run; the method returns false and errorMessage stays
                    // empty.
                    return false;
                }
                sql = $"DROP FUNCTION IF EXISTS {sp}";
                cmd.CommandText = sql;
                reader = ZallaTraFactory.ExecuteReader(cmd);
            }
            catch (Exception ex)
            {
                errorMessage = $"Unable to drop stored procedure {sp}:" + ex.Message;
                result = true;
            }
            finally
            {
                if (reader != null) reader.Close();
            }
            return result;
        }
        /// <summary>
        /// Looks up a function by name in PostgreSQL's pg_proc catalog, ignoring case on both
        /// sides.
        /// </summary>
        public static bool StoredProcedureExists(DbConnection connection, string sp, ref string errorMessage)
        {
            var result = false;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                var cmd = ZallaTraFactory.CreateCommand(connection);
                var sql = string.Empty;
                if (IsMySql(ConfigUtils.GetConnectionString(connection)))
                {
                    return false;
                }
                // The name is bound as a parameter here, unlike the other statements in this
                // class, which insert names into the SQL text.
                sql = "select * from pg_proc where lower(proname) = lower(@sp)";
                cmd.CommandText = sql;
                var parameter = cmd.CreateParameter();
                parameter.ParameterName = "@sp";
                // A null name is sent as DBNull; lower(NULL) matches nothing, so the result is
                // false.
                parameter.Value = (object)sp ?? DBNull.Value;
                cmd.Parameters.Add(parameter);
                reader = ZallaTraFactory.ExecuteReader(cmd);
                // The first row returned is enough to report existence; the loop stops there.
                while (reader.Read())
                {
                    result = true;
                    if (result) break;
                }
            }
            catch (Exception ex)
            {
                errorMessage = $"Unable to check stored procedure {sp}:" + ex.Message;
                result = false;
            }
            finally
            {
                if (reader != null) reader.Close();
            }
            return result;
        }
        
        /// <summary>
        /// Classifies the engine by substring only. Exactly the spellings "Server=" and "server="
        /// count, so a string using "SERVER=" or "Host=" is treated as the non-MySQL engine. A null
        /// connection string throws.
        /// </summary>
        private static bool IsMySql(string connectionString)
        {
            if (connectionString.IndexOf("Server=") != -1 || connectionString.IndexOf("server=") != -1) return true;
            return false;
        }

        /// <summary>
        /// Creates or replaces a view from the given SELECT text. With MySQL the schema argument is
        /// ignored.
        /// </summary>
        public static bool AddView(DbConnection connection, string schema, string viewName, string viewSql, ref string errorMessage)
        {
            var result = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                var cmd = ZallaTraFactory.CreateCommand(connection);
                string sql = string.Empty;
                if (IsMySql(ConfigUtils.GetConnectionString(connection)))
                {
                    sql = @$"create or replace view {viewName} as {viewSql}";
                }
                else
                {
                    // With a null or empty schema the view name is used unqualified, so the
                    // connection's default search path decides where it lands.
                    if (string.IsNullOrEmpty(schema))
                    {
                        sql = @$"create or replace view {viewName} as {viewSql}";
                    }
                    else
                    {
                        sql = $"create or replace view {schema}.{viewName} as {viewSql}";
                    }
                }
                cmd.CommandText = sql;
                reader = ZallaTraFactory.ExecuteReader(cmd);
            }
            catch (Exception ex)
            {
                errorMessage = $"Unable to add view {viewName} with sql {viewSql}" + ex.Message;
                result = false;
            }
            finally
            {
                if (reader != null) reader.Close();
            }
            return result;
        }

        /// <summary>
        /// Runs spSql, which must contain the full create-function text because spName is not used
        /// to build it, then grants select to spRole. On MySQL it returns false without running
        /// anything.
        /// </summary>
        public static bool AddOrUpdateStoredProcedure(DbConnection connection, string schema, string spName, string spSql, 
            string spRole, ref string errorMessage)
        {
            var result = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                var cmd = ZallaTraFactory.CreateCommand(connection);
                if (IsMySql(ConfigUtils.GetConnectionString(connection)))
                {
                    return false;
                }

                cmd.CommandText = spSql;
                reader = ZallaTraFactory.ExecuteReader(cmd);
                // The reader is closed explicitly so the connection is free before GrantPermission
                // issues its own command on it.
                reader.Close();
                // GrantPermission always returns false off Windows, so the "|| !IsWindows()" term
                // makes a successful create count as success there. On Windows the grant result
                // decides the outcome.
                result = GrantPermission(connection, spName, spRole, ref errorMessage) || !IsWindows();
            }
            catch (Exception ex)
            {
                errorMessage = $"Unable to add stored procedure {spName}:" + ex.Message;
                result = false;
            }
            finally
            {
                if (reader != null) reader.Close();
            }
            return result;
        }

        #endregion DDl commands

        #region Grant Permission

        /// <summary>
        /// Grants SELECT on an object to a role, inserting both names unquoted. Off Windows it
        /// returns false before touching the database and leaves errorMessage empty.
        /// </summary>
        public static bool GrantPermission(DbConnection connection, string sqlObject, string spRole, ref string errorMessage)
        {
            var result = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                if (!IsWindows()) return false;
                var cmd = ZallaTraFactory.CreateCommand(connection);
                var schema = ConfigUtils.GetSchema(ConfigUtils.GetConnectionString(connection));
                // sqlObject should already be schema-qualified if it lives outside the default
                // schema; the computed schema is not added to the statement.
                cmd.CommandText = $"grant select on {sqlObject} to {spRole}";
                reader = ZallaTraFactory.ExecuteReader(cmd);
            }
            catch (Exception ex)
            {
                errorMessage = $"Unable to grant select permission on {sqlObject} to {spRole}:{ex.Message}";
                result = false;
            }
            finally
            {
                if (reader != null) reader.Close();
            }
            return result;
        }

        #endregion Grant Permission

        #region Security

        /// <summary>
        /// Creates a login role, wrapping the name in double quotes so its case and special
        /// characters are kept. Off Windows it returns false without running anything.
        /// </summary>
        public static bool CreateRole(DbConnection connection, string roleName, ref string errorMessage)
        {
            var result = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                if (!IsWindows()) return false;
                var cmd = ZallaTraFactory.CreateCommand(connection);
                var schema = ConfigUtils.GetSchema(ConfigUtils.GetConnectionString(connection));
                cmd.CommandText = $"CREATE ROLE \"{roleName}\" with login";
                reader = ZallaTraFactory.ExecuteReader(cmd);
            }
            catch (Exception ex)
            {
                // GetHRForException yields the exception's HRESULT, which is compared below
                // alongside the SQL Server error number.
                var errorCode = Marshal.GetHRForException(ex);
                // These two error codes are treated as non-fatal: the method still returns true
                // but sets errorMessage. Any other error returns false.
                if (errorCode == unchecked((int)0x80040E14) || (ex as SqlException)?.Number == 15023)
                {
                    // The caller gets true here, so it must check errorMessage to see that this
                    // case occurred.
                    errorMessage = $"User {roleName} created but not added to role {ConfigUtils.ApplicationAdministratorRole}";
                }
                else
                {
                    errorMessage = $"Unable to create role {roleName}:" + ex.Message;
                    result = false;
                }
            }
            finally
            {
                if (reader != null) reader.Close();
            }
            return result;
        }

        /// <summary>
        /// Adds the user of the connection to a role.
        /// </summary>
        public static bool AddRoleToCurrentUser(DbConnection connection, string roleName, ref string errorMessage)
        {
            var result = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                if (!IsWindows()) return false;
                var cmd = ZallaTraFactory.CreateCommand(connection);
                // Parses the connection's own connection string to find the login the connection
                // runs as; the builder's key lookup ignores case.
                var builder = new DbConnectionStringBuilder { ConnectionString = ConfigUtils.GetConnectionString(connection) };
                // "Uid" is preferred over "User ID". If neither key is present the indexer throws,
                // and the method returns false with that message.
                var rawName = (builder.ContainsKey("Uid") ? builder["Uid"] : builder["User ID"]).ToString();
                // Add user to role:
                cmd.CommandText = $"grant \"{roleName}\" to \"{rawName}\"";
                // Both the role and the user name are double-quoted in the grant, so they must
                // match the stored names exactly, including case.
                reader = ZallaTraFactory.ExecuteReader(cmd);
            }
            catch (Exception ex)
            {
                errorMessage = $"Unable to add user {roleName} to grup {roleName}: {ex.Message}";
                result = false;
            }
            finally
            {
                if (reader != null) reader.Close();
            }
            return result;
        }

        /// <summary>
        /// Grants a role to a named user, double-quoting both names. Off Windows it returns false
        /// without running anything.
        /// </summary>
        public static bool AddRoleToUser(DbConnection connection, string user, string roleName, ref string errorMessage)
        {
            var result = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                if (!IsWindows()) return false;
                var cmd = ZallaTraFactory.CreateCommand(connection);
                var schema = ConfigUtils.GetSchema(ConfigUtils.GetConnectionString(connection));
                // Add user to role:
                cmd.CommandText = $"grant \"{roleName}\" to \"{user}\"";
                reader = ZallaTraFactory.ExecuteReader(cmd);
            }
            catch (Exception ex)
            {
                errorMessage = $"Unable to add roleName {roleName} to user {user}:" + ex.Message;
                result = false;
            }
            finally
            {
                if (reader != null) reader.Close();
            }
            return result;
        }

        #endregion Security

        #region Support commands

        /// <summary>
        /// Serializes a DataTable to XML without a schema, with one element per row and every
        /// column written as an attribute. For dsName "Root", elementName "Row" and columns A and
        /// B, a row becomes &lt;Row A="..." B="..." /&gt; inside &lt;Root&gt;. A null table or
        /// empty dsName returns an empty string.
        /// </summary>
        public static string ConvertDataTableToXML(DataTable dtBuildSQL, string dsName, string elementName)
        {
            if(dtBuildSQL != null && !string.IsNullOrEmpty(dsName))
            {
                var dSToSave = new DataSet(dsName);
                // Merging copies the rows and key schema into a fresh DataSet, so renaming and
                // remapping below leave the caller's table unchanged.
                dSToSave.Merge(dtBuildSQL, true, MissingSchemaAction.AddWithKey);
                var sWBuildSQL = new StringBuilder();
                var writerFields = new StringWriter(sWBuildSQL);
                // The merged table is the only table in the new DataSet, so index 0 is the copy of
                // dtBuildSQL.
                dSToSave.Tables[0].TableName = elementName;
                DataColumn myCol;
                foreach (DataColumn myCol_loopVariable in dSToSave.Tables[0].Columns.OfType<DataColumn>())
                {
                    myCol = myCol_loopVariable;
                    // Attribute mapping puts column values on the row element instead of in child
                    // elements.
                    myCol.ColumnMapping = MappingType.Attribute;
                }
                // IgnoreSchema omits the inline XSD, so the output holds data only.
                dSToSave.WriteXml(writerFields, XmlWriteMode.IgnoreSchema);
                return sWBuildSQL.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Cuts the value after the first semicolon that is not inside single quotes.
        /// </summary>
        public static string SafeSqlLiteral(string fieldValue)
        {
            try
            {
                // singles is 1 while inside a quoted run and 0 outside; each quote flips it, so a
                // doubled quote '' leaves the state unchanged. s always equals i + 1, the length
                // up to and including the current character.
                var singles = 0;
                var s = 0;
                for (var i = 0; i < fieldValue.Length; i++)
                {
                    var c = fieldValue[i];
                    s++;
                    if (c == '\'')
                    {
                        if (singles == 0)
                        {
                            singles += 1;
                        }
                        else
                        {
                            singles -= 1;
                        }
                    }

                    if (c == ';')
                    {
                        if (singles == 0)
                        {
                            // This is the end of the line:
                            var line = fieldValue.Substring(0, s);
                            // The cut keeps the semicolon. For a='x;y'; drop the first semicolon
                            // is inside quotes and skipped, the second at index 7 gives s = 8, and
                            // the result is a='x;y';.
                            return line;
                        }
                    }
                }
            }
            // In case of error just return the original value               
            catch
            {
            }
            // Reached when no unquoted semicolon exists, or after the catch. A null input throws
            // on Length, is caught, and comes back as null.
            return fieldValue;
        }

        /// <summary>
        /// Optionally cuts the filter at its first unquoted semicolon, then optionally normalizes
        /// quoted date values. A null or empty filter is returned unchanged, and errorMessage is
        /// set only when the date pass throws.
        /// </summary>
        public static string ProcessFilter(string filter, bool safeLiteral, bool fixDateFormat, out string errorMessage)
        {
            errorMessage = string.Empty;
            if (!string.IsNullOrEmpty(filter))
            {
                var properLiteral = safeLiteral ? SafeSqlLiteral(filter) : filter;
                if (fixDateFormat)
                {
                    try
                    {
                        // Order matters because Split tries separators in array order at each
                        // position, so two-character operators such as "<=" must come before "<"
                        // and "=". " and " comes before " " so the keyword is removed whole.
                        var splittersSql = new[] { "<=", ">=", "<>", "!=", "<", ">", "=", " and ", " between ", " is ", " is not ", " in ", " like ", ",", "(", ")", " or ", " " };
                        // For x >= 5 and y = 'abc' the chunks are x, 5, y and 'abc'. The split
                        // ignores quoting, so a quoted value containing a space or operator is cut
                        // into several chunks.
                        var chunks = properLiteral.Trim().Split(splittersSql, StringSplitOptions.RemoveEmptyEntries);
                        for (var i = 0; i < chunks.Length; i++)
                        {
                            var chunk = chunks[i].Trim();
                            // Only chunks that begin with a quote are candidates; the quote
                            // characters are stripped before parsing.
                            if (chunk.StartsWith("'"))
                            {
                                var dateValue = chunk.Replace("'", "");
                                // A value must start with a digit to be tried as a date, which
                                // skips ordinary quoted text such as 'abc'.
                                if (!string.IsNullOrEmpty(dateValue) && char.IsDigit(dateValue[0]))
                                {
                                    var newDate = string.Empty;
                                    if (FixDateFormat(dateValue, ref newDate))
                                    {
                                        // Replace acts on the whole filter, so every occurrence of
                                        // the same text is rewritten, not only the chunk that was
                                        // examined.
                                        properLiteral = properLiteral.Replace(dateValue, newDate);
                                    }
                                }
                            }
                        }
                    }
                    // Do not fix anything if filter fails
                    catch (Exception ex)
                    {
                        // On failure the filter keeps the edits made before the exception, and the
                        // error is reported through errorMessage.
                        errorMessage = $"Unable to update filter {filter}. \r\n Error: {ex.Message}";
                    }
                }
                return properLiteral;
            }
            return filter;
        }

        /// <summary>
        /// Tries to turn a date string into the form "yyyy-MM-dd HH:mm:ss" and returns true only
        /// when it produced a new parseable value in newDate. A value already in that form returns
        /// false, leaving newDate as it was.
        /// </summary>
        public static bool FixDateFormat(string date, ref string newDate)
        {
            var result = false;
            var formatDateTime = @"yyyy-MM-dd HH:mm:ss";
            try
            {
                var dateConverted = DateTime.ParseExact(date, formatDateTime, CultureInfo.InvariantCulture);
                // false here means no change is needed, not that the value is invalid.
                return false;
            }
            catch
            {
                // Transform date
            }
            // First attempt: dots become colons, so a value shaped "yyyy-MM-dd HH.mm.ss" becomes
            // "yyyy-MM-dd HH:mm:ss" and parses.
            newDate = date.Replace('.', ':');
            try
            {
                var dateConverted = DateTime.ParseExact(newDate, formatDateTime, CultureInfo.InvariantCulture);
                result = true;
            }
            catch
            {
                // Transform date
                newDate = newDate.Replace('-', '/');
                try
                {
                    // Second attempt: dashes also become slashes, and the value is checked against
                    // "yyyy/MM/dd HH:mm:ss". On success newDate keeps the slash form.
                    var dateConverted = DateTime.ParseExact(newDate, formatDateTime.Replace('-', '/'), CultureInfo.InvariantCulture);
                    result = true;
                }
                catch
                {
                    // When neither attempt parses, the method returns false. newDate still holds
                    // the partly transformed text, so callers must use it only when the result is
                    // true.
                    return false;
                }
            }

            return result;
        }

        /// <summary>
        /// The role and grant methods above check this before running any SQL, and
        /// AddOrUpdateStoredProcedure uses it to decide whether a failed grant counts as failure.
        /// </summary>
        public static bool IsWindows()
        {
            return OperatingSystem.IsWindows();
        }

        #endregion Support commands
    }
}
