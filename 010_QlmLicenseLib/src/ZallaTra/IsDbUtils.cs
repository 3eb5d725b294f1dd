/*
 * Runs schema-maintenance and data-copy SQL against any DbConnection, and also turns tables and
 * filter text into strings. Each database method splices the given names and SQL into command text
 * as-is, runs it with ExecuteReader, and closes the reader in a finally block. It reports failure
 * through its bool result and errorMessage rather than by throwing. Several methods branch on
 * whether the database name contains "master", choosing a T-SQL form or returning false before
 * running anything. AddOrUpdateStoredProcedure passes its outcome on to GrantPermission, and the
 * string helpers ProcessFilter, SafeSqlLiteral and FixDateFormat work together to cut filter text
 * and rewrite its date values.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text;

namespace ZallaTra
{
    /// <summary>
    /// Stateless static helpers. No method opens a connection, so callers must pass one that is
    /// already open.
    /// </summary>
    public class IsDbUtils
    {
        /// <summary>
        /// Table, column and type are inserted into the ALTER TABLE text unquoted, so they must
        /// already be valid SQL identifiers and type syntax for the target database. Returns false,
        /// with the provider's message in errorMessage, if the statement fails.
        /// </summary>
        public static bool AddColumn(DbConnection connection, string table, string column, string type, ref string errorMessage)
        {
            var result = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                var cmd = connection.CreateCommand();
                var sql = $"ALTER TABLE {table} ADD {column} {type}";
                cmd.CommandText = sql;
                reader = cmd.ExecuteReader();
                result = true;
            }
            catch (Exception ex)
            {
                errorMessage = $"Failed to add column {column} to table {table}: {ex.Message}";
                result = false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Runs the script text exactly as given in one command. Whether several statements can
        /// share one call depends on the provider. On failure the whole script is copied into
        /// errorMessage.
        /// </summary>
        public static bool ExecuteScript(DbConnection connection, string script, ref string errorMessage)
        {
            var result = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                var cmd = connection.CreateCommand();
                cmd.CommandText = script;
                reader = cmd.ExecuteReader();

            }
            catch (Exception ex)
            {
                errorMessage = $"Failed to execute script {script}: {ex.Message}";
                result = false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Same pattern as AddColumn, but issues ALTER TABLE ... DROP COLUMN. A missing table or
        /// column comes back as false with the provider's message.
        /// </summary>
        public static bool RemoveColumn(DbConnection connection, string table, string column, ref string errorMessage)
        {
            var result = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                var cmd = connection.CreateCommand();
                var sql = $"ALTER TABLE {table} DROP COLUMN {column}";
                cmd.CommandText = sql;
                reader = cmd.ExecuteReader();
            }
            catch (Exception ex)
            {
                errorMessage = $"Failed to drop column {column} from table {table}: {ex.Message}";
                result = false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Probes for the column by selecting it and treating any exception as absence. A missing
        /// table, a missing column or a broken connection all give false, and the reason is left in
        /// errorMessage. No rows are read; a successful ExecuteReader is enough.
        /// </summary>
        public static bool ColumnExists(DbConnection connection, string table, string column, ref string errorMessage)
        {
            var result = false;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                var cmd = connection.CreateCommand();
                var sql = $"SELECT {column} FROM {table}";
                cmd.CommandText = sql;
                reader = cmd.ExecuteReader();
                result = true;
            }
            catch (Exception ex)
            {
                errorMessage = $"Failed to select column {column} from table {table}: {ex.Message}";
            }
            finally
            {
                if (reader != null) 
                {
                    reader.Close();    
                }

            }
            return result;
        }
        /// <summary>
        /// Reads every srcField value through connection1 and issues one UPDATE per value through
        /// connection2. Unlike its siblings, errorMessage is an out parameter.
        /// </summary>
        public static bool CopyData(DbConnection connection1, string srcTable, string srcField, DbConnection connection2, string tgtTable, string tgtField, out string errorMessage)
        {
            var result = false;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                var cmd2 = connection1.CreateCommand();
                var sql = $"SELECT {srcField} FROM {srcTable}";
                cmd2.CommandText = sql;
                reader = cmd2.ExecuteReader();
                if (reader.HasRows) 
                {
                    while (reader.Read())
                    {
                        // The single @fieldValue parameter fills both the SET and the WHERE, so
                        // each row's value is written into tgtField on rows whose srcField already
                        // holds that same value. srcField must therefore also exist in tgtTable.
                        var insertSql = $"UPDATE {tgtTable} SET {tgtField} = @fieldValue WHERE {srcField} = @fieldValue";
                        var counter = 0;

                        var cmd  =connection2.CreateCommand();
                        try
                        {
                            cmd.CommandText  = insertSql;
                            var param = cmd.CreateParameter();
                            param.ParameterName = "@fieldValue";
                            param.Value = reader[srcField];
                            cmd.Parameters.Add(param);
                            cmd.ExecuteNonQuery();
                            counter++;                        
                        }
                        catch (Exception ex)
                        {
                            // Returning here still runs the outer finally, so the reader and
                            // connection2 are closed even when one row fails. Rows updated before
                            // the failure stay updated.
                            errorMessage = $"Failed to copy data from srcTable {srcTable}.{srcField} to target table {tgtTable}.{tgtField}: {ex.Message}: {counter}: {connection1.Database}";
                            return false;
                        }
                        finally
                        {
                            cmd.Dispose();
                        }
                    }
                }  
                result = true;
            }
            catch (Exception ex)
            {
                errorMessage = $"Failed to copy data from srcTable {srcTable}.{srcField} to target table {tgtTable}.{tgtField}: {ex.Message}: {connection1.Database}";
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                // connection2 is closed on every path, including success, so a caller that keeps
                // using it must reopen it.
                if (connection2 != null)  
                {
                    connection2.Close();    
                }

            }
            return result;
        }

        /// <summary>
        /// If the database name contains "master" in any case, the T-SQL existence test against
        /// sys.views is used, with single quotes in the view name doubled for the literal.
        /// Otherwise DROP VIEW IF EXISTS is used.
        /// </summary>
        public static bool DropView(DbConnection connection, string view, ref string errorMessage)
        {
            var result = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                var cmd = connection.CreateCommand(); 
                var sql = string.Empty;
                if (connection.Database.ToLower().Contains("master"))
                {
                    sql = $"IF EXISTS (SELECT * FROM sys.views WHERE name ='{view?.Replace("'", "''")}') DROP VIEW {view}";
                }
                else
                {
                    sql = $"DROP VIEW IF EXISTS {view}";
                }

                cmd.CommandText = sql;
                reader = cmd.ExecuteReader(); 
                
            }
            catch (Exception ex)
            {
                errorMessage = $"Failed to drop view {view}: {ex.Message}";
                // A failure is reported only through errorMessage. The return value stays true, so
                // callers must check the message rather than the bool.
                result = true;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// This does not remove the procedure. It issues ALTER PROCEDURE so that the body becomes a
        /// bare RETURN, which fails if the procedure does not exist.
        /// </summary>
        public static bool DropStoredProcedure(DbConnection connection, string sp, ref string errorMessage)
        {
            var result = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                var cmd = connection.CreateCommand();
                var sql = string.Empty;
                if (connection.Database.ToLower().Contains("master"))
                {
                    // Databases whose name contains "master" are refused before any SQL is sent.
                    // errorMessage stays empty in this case.
                    return false;
                }

                sql = $"ALTER PROCEDURE {sp} AS RETURN;";

                cmd.CommandText = sql;
                reader = cmd.ExecuteReader();


            }
            catch (Exception ex)
            {
                errorMessage = $"Failed to drop stored procedure {sp}: {ex.Message}";
                // As in DropView, an exception still returns true, and only errorMessage shows the
                // failure.
                result = true;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return result;
        }


        /// <summary>
        /// Looks the name up in information_schema.routines with quotes doubled inside the literal.
        /// Any returned row means the routine exists. Returns false without querying when the
        /// database name contains "master".
        /// </summary>
        public static bool StoredProcedureExists(DbConnection connection, string sp, ref string errorMessage)
        {
            var result = false;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                var cmd = connection.CreateCommand();
                var sql = string.Empty;
                if (connection.Database.ToLower().Contains("master"))
                {
                    return false;
                }

                sql = $"select * from information_schema.routines where routine_name = '{sp?.Replace("'", "''")}'";

                cmd.CommandText = sql;
                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    result = true; 
                }                

            }
            catch (Exception ex)
            {
                errorMessage = $"Failed to drop stored procedure {sp}: {ex.Message}";
                result = false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return result;
        }
        
        /// <summary>
        /// On a database whose name contains "master", the schema argument is ignored. Elsewhere, a
        /// non-blank schema produces two statements in one command: a conditional CREATE SCHEMA,
        /// then CREATE VIEW qualified with that schema.
        /// </summary>
        public static bool AddView(DbConnection connection, string schema,string viewName, string viewSql, ref string errorMessage)
        {
            var result = true;
            errorMessage = string.Empty; 
            DbDataReader reader = null;
            try
            {
                var cmd = connection.CreateCommand();
                var sql = string.Empty; 
                if (connection.Database.ToLower().Contains("master"))
                { 
                    sql = $"CREATE VIEW {viewName} AS {viewSql}";
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(schema))
                    {
                        sql = $"CREATE VIEW {viewName} AS {viewSql}"; 
                    }
                    else
                    {
                        sql = $"CREATE SCHEMA IF NOT EXISTS {schema}; CREATE VIEW {schema}.{viewName} AS {viewSql}"; 
                    }
                }

                cmd.CommandText = sql;
                reader = cmd.ExecuteReader();
            }
            catch (Exception ex)
            {
                errorMessage = $"Failed to add view {viewName}: {viewSql}: {ex.Message}";
                result = false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return result;
        }
        /// <summary>
        /// spSql must be the complete CREATE or ALTER statement; spName is used only for the grant
        /// and the message.
        /// </summary>
        public static bool AddOrUpdateStoredProcedure(DbConnection connection, string schema, string spName, string spSql, string spRole, ref string errorMessage)
        {
            var result = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                var cmd = connection.CreateCommand();
                if (connection.Database.ToLower().Contains("master"))
                {
                    return false;
                }

                cmd.CommandText = spSql;
                reader = cmd.ExecuteReader();
                // The reader is closed before GrantPermission runs a second command on the same
                // connection, because many providers reject a new command while a reader is still
                // open.
                reader.Close();

                // GrantPermission clears errorMessage and sets it again on failure, so the
                // caller's result and message both come from the grant step.
                result = GrantPermission(connection, spName, spRole, ref errorMessage);
            }
            catch (Exception ex)
            {
                errorMessage = $"Failed to add stored procedure {spName}: {ex.Message}";
                result = false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return result;
        }

        public static bool GrantPermission(DbConnection connection, string sqlObject, string spRole, ref string errorMessage)
        {
            var result = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                var cmd = connection.CreateCommand();

                QlmSchemUtils.GetNameQuote(connection.Database);
                // Uses the T-SQL object-scoped GRANT form. Only SELECT is granted on the object,
                // with the object and role names inserted unquoted.
                cmd.CommandText = $"GRANT SELECT ON OBJECT ::{sqlObject} TO {spRole};";
                reader = cmd.ExecuteReader();


            }
            catch (Exception ex)
            {
                errorMessage = $"GRANT SELECT ON OBJECT ::{sqlObject} TO {spRole}: {ex.Message}";
                result = false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Succeeds when the role is created, and also when it already exists.
        /// </summary>
        public static bool CreateRole(DbConnection connection, string roleName, ref string errorMessage)
        {
            var result = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                var cmd = connection.CreateCommand();
                var nameQuote = QlmSchemUtils.GetNameQuote(connection.Database);
                cmd.CommandText = $"CREATE ROLE {roleName}";
                reader = cmd.ExecuteReader(); 
            }
            catch (Exception ex)
            {
                var errorCode = ex.HResult;
                switch (errorCode)
                {
                    // For these two HResult codes, a provider message containing "already exists"
                    // (in any case) is taken as success. errorMessage says so and result stays
                    // true. Any other message falls through to the default failure branch.
                    case -2147217900:
                    case -2146232060:
                        if (ex.Message.IndexOf("already exists", StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            errorMessage = $"{roleName} already exists"; 
                            break;
                        }
                        goto default;
                    default:
                        errorMessage = $"Failed to create role {roleName}: {ex.Message}"; 
                        result = false; 
                        break;
                }
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return result;
        } 

        /// <summary>
        /// Adds the role to the user name that QlmSchemUtils.GetUserName returns for this database,
        /// rather than to a caller-supplied name.
        /// </summary>
        public static bool AddRoleToCurrentUser(DbConnection connection, string roleName, ref string errorMessage)
        {
            var result = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                var cmd = connection.CreateCommand();
                var nameQuote = QlmSchemUtils.GetNameQuote(connection.Database);
                var httpuser = QlmSchemUtils.GetUserName(connection.Database);
                cmd.CommandText = $"ALTER ROLE {roleName} ADD MEMBER {httpuser};";
                reader = cmd.ExecuteReader();
            }
            catch (Exception ex)
            {
                errorMessage = $"Failed to add role {roleName} to http user: {ex.Message}"; 
                result = false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Same as AddRoleToCurrentUser, except the member name is passed in.
        /// </summary>
        public static bool AddRoleToUser(DbConnection connection, string user, string roleName, ref string errorMessage)
        {
            var result = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                var cmd = connection.CreateCommand();
                var nameQuote = QlmSchemUtils.GetNameQuote(connection.Database);
                cmd.CommandText = $"ALTER ROLE {roleName} ADD MEMBER {user}";
                reader = cmd.ExecuteReader();
            }
            catch (Exception ex)
            {
                errorMessage = $"Failed to add role {roleName} to http user: {ex.Message}";
                result = false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Returns an empty string when the table is null or dsName fails the blank check.
        /// elementName is not checked.
        /// </summary>
        public static string ConvertDataTableToXML(DataTable dtBuildSQL, string dsName, string elementName)
        {
            if (dtBuildSQL == null || dsName.IsNullOrEmptyOrWhiteSpace())
            {
                return string.Empty;
            } 
            // The output root element takes the DataSet name dsName, and each row becomes one
            // element named elementName.
            var ds = new DataSet(dsName);
            var sb = new StringBuilder();
            var sw = new StringWriter(sb);
            // Merging copies the table into the new DataSet, including its key, so renaming the
            // copy below leaves the caller's table unchanged.
            ds.Merge(dtBuildSQL, true, MissingSchemaAction.AddWithKey);
            ds.Tables[0].TableName = elementName;

            //Configure the attributes that map to the column data.
            foreach (DataColumn dc in ds.Tables[0].Columns)
            {
                // Mapping every column to an attribute writes each row as a single element whose
                // column values are attributes, not child elements.
                dc.ColumnMapping = System.Data.MappingType.Attribute;
            }

            // IgnoreSchema leaves out the inline XSD, so only the data is returned.
            ds.WriteXml(sw, XmlWriteMode.IgnoreSchema);

            return sb.ToString();
        }

        /// <summary>
        /// Cuts the text just after the first semicolon that lies outside single quotes. Each quote
        /// toggles quotePairsCount between 0 and 1, so an even count means the scan is outside a
        /// literal. Example: for a='x;y'; DROP, the semicolon at index 4 is inside quotes and
        /// skipped, while the one at index 7 is outside, so the result is a='x;y';.
        /// </summary>
        public static string SafeSqlLiteral(string fieldValue)
        {
            int quotePairsCount = 0, i = 0, len = 0;
            string str = null;

            try
            {
                len = fieldValue.Length;

                for (i = 0; i < len; i++)
                {
                    var ch = fieldValue[i];

                    if (ch == '\'')
                    {
                        if (quotePairsCount % 2 == 0)
                            quotePairsCount++;
                        else
                            quotePairsCount--;
                    }

                    if (ch == ';')
                    {
                        if (quotePairsCount % 2 == 0)
                        {
                            str = fieldValue.Substring(0, i + 1);
                            return str;
                        }
                    }
                }
            }
            catch
            {
            }

            // Returned unchanged when no semicolon lies outside quotes. A null input throws at
            // Length, the empty catch swallows it, and null comes back.
            return fieldValue;
        }

        /// <summary>
        /// Blank filters are returned as they are. Otherwise SafeSqlLiteral runs first if
        /// safeLiteral is set, and then date rewriting runs if fixDateFormat is set.
        /// </summary>
        public static string ProcessFilter(string filter, bool safeLiteral, bool fixDateFormat, out string errorMessage)
        {
            errorMessage = string.Empty;

            if (filter.IsNullOrEmptyOrWhiteSpace())
                return filter;

            string wFilter = safeLiteral ? SafeSqlLiteral(filter) : filter;


            if (fixDateFormat) 
            {
                try
                {
                    // The filter is split on comparison operators, quotes, parentheses and
                    // IseFilter.ConSep only to find candidate tokens. The rewriting itself is
                    // applied to the whole wFilter string.
                    var seperator = new string[] { "<", ">", "!-", "<>", " = ", " >= ", " <= ", " > ", " < ", IseFilter.ConSep, "'", "(", ")" };
                    int i = 0; 
                    var filterSplit = wFilter.Split(seperator, StringSplitOptions.RemoveEmptyEntries);
                    for (i = 0; i < filterSplit.Length; i++)
                    {
                        string newDate = null;
                        string filterKey = filterSplit[i].Trim();
                        var isValue = false;
                        // A token counts as a value only when it contains an opening parenthesis
                        // followed directly by IseFilter.ConSep. That prefix is stripped before
                        // the date check.
                        if (filterKey.Contains($"({IseFilter.ConSep}", StringComparison.CurrentCultureIgnoreCase))
                        {
                            isValue = true;
                        } 

                        if (isValue)
                        {
                            string replaceValue = filterKey.Replace($"({IseFilter.ConSep}", "");
                            if (! replaceValue.IsNullOrEmptyOrWhiteSpace())
                            {
                                // Only values that begin with a digit are tried as dates.
                                if (char.IsDigit(replaceValue[0]))
                                {
                                    if (FixDateFormat(replaceValue, ref newDate))
                                    {
                                        // Replace changes every occurrence of the value text in
                                        // the filter, not just the occurrence where it was found.
                                        wFilter = wFilter.Replace(replaceValue, newDate);
                                    }
                                } 
                            }
                        } 
                    }
                }
                catch (Exception ex)
                {
                    // A failure during rewriting keeps the replacements already made and returns
                    // the partial result, with the error in errorMessage.
                    errorMessage = $"ProcessFilter fails: {filter}: {ex.Message}";
                }
            }
            return wFilter;
        }

        /// <summary>
        /// Returns true only when the date needed a change and the change parses as dd/MM/yyyy
        /// HH:mm:ss in the invariant culture. In that case newDate holds the changed text. Input
        /// that already parses returns false, because nothing needs replacing.
        /// </summary>
        public static bool FixDateFormat(string date, ref string newDate) 
        {
            var result = false;
            var dtFmt = "dd/MM/yyyy HH:mm:ss";
            var dateTimeFormatInfo = System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat;
            try
            {
                 DateTime.ParseExact(date, dtFmt, dateTimeFormatInfo);
                return false;
            }
            catch
            {
            }
            // The first repair turns dots into colons, for times written as HH.mm.ss.
            newDate = date.Replace('.',':');
            try
            {
                DateTime.ParseExact(newDate, dtFmt, dateTimeFormatInfo);
                result = true;
                return result;
            }
            catch 
            {
            }
            // The second repair works on the dot-fixed text, turning dashes into slashes. For
            // example, dd-MM-yyyy HH.mm.ss fails both earlier parses and succeeds here as
            // dd/MM/yyyy HH:mm:ss.
            newDate = newDate.Replace('-', '/');
            try
            {
                DateTime.ParseExact(newDate, dtFmt, dateTimeFormatInfo);
                result = true;
            }
            catch 
            {
                // If every attempt fails, false is returned but newDate still holds the partly
                // changed text, so callers must use newDate only when the result is true.
                return false; 
            }
            return result;
        }
        /// <summary>
        /// Returns true without checking the operating system.
        /// </summary>
        public static bool IsWindows()
        {
            return true;
        }
    }
}
