/*
 * Static helpers that change and probe a database schema through a DbConnection: adding and
 * dropping columns, views and stored procedures, creating roles and granting execute rights, and
 * copying one column's values into another table, plus filter-string and date-text cleanup and a
 * DataTable-to-XML converter. Each schema method builds a SQL string, gets a command and a reader
 * from ZallaTraFactory, and closes the reader in a finally block. Each reports its outcome as a
 * bool plus an errorMessage that it first resets to empty. Whether a connection targets an Access
 * file is inferred from its connection string, and Access connections skip or reshape
 * stored-procedure and view statements. The role and permission methods do their work only on
 * Windows and otherwise return false. ProcessFilter chains SafeSqlLiteral and FixDateFormat to cut
 * a filter at its first unquoted semicolon and rewrite quoted date-times into yyyy-MM-dd HH:mm:ss.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Data.OleDb;
using System.Data.Common;
using System.Net.Sockets;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Net.Mail;
using System.Net.Http;
using System.Runtime.Versioning;

namespace ZallaTra
{
    /// <summary>
    /// Holds no state; every member is static, and each call works only on the connection and
    /// arguments it is given.
    /// </summary>
    public class IsDbUtils
    {
        /// <summary>
        /// Builds alter table T add column C TYPE by plain string formatting, so table, column and
        /// type reach the database as passed; for example ("Users", "Age", "int") gives alter table
        /// Users add column Age int. Returns true once the statement runs without throwing; any
        /// exception gives false plus a message naming the column and table.
        /// </summary>
        public static bool AddColumn(DbConnection connection, string table, string column, string type, ref string errorMessage)
        {
            bool bSuccess = true;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand command = ZallaTraFactory.CreateCommand(connection);
                string sCommand = string.Format("alter table {0} add column {1} {2}", table, column, type);
                command.CommandText = sCommand;
                // The statement is run through a reader even though it returns no rows; the
                // finally block closes that reader so it is not left open on the connection.
                reader = ZallaTraFactory.ExecuteReader(command);
                bSuccess = true;
            }
            catch (Exception e)
            {
                errorMessage = string.Format("Exception adding column {0} to table {1} database. Exception: {2}.", column, table, e.Message);
                bSuccess = false;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return bSuccess;
        }

        /// <summary>
        /// Runs the whole script text as one command, so whether several statements in it are
        /// accepted depends on the provider. On failure the error message embeds the full script
        /// text.
        /// </summary>
        public static bool ExecuteScript(DbConnection connection, string script, ref string errorMessage)
        {
            bool bSuccess = true;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand command = ZallaTraFactory.CreateCommand(connection);
                command.CommandText = script;
                reader = ZallaTraFactory.ExecuteReader(command);
            }
            catch (Exception e)
            {
                errorMessage = string.Format("Exception executing script {0}. Exception: {1}.", script, e.Message);
                bSuccess = false;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return bSuccess;
        }

        /// <summary>
        /// Counterpart of AddColumn using alter table T drop column C; true when no exception is
        /// thrown.
        /// </summary>
        public static bool RemoveColumn(DbConnection connection, string table, string column, ref string errorMessage)
        {
            bool bSuccess = true;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand command = ZallaTraFactory.CreateCommand(connection);
                string sCommand = string.Format("alter table {0} drop column {1}", table, column);
                command.CommandText = sCommand;
                reader = ZallaTraFactory.ExecuteReader(command);
            }
            catch (Exception e)
            {
                errorMessage = string.Format("Exception removing column {0} from table {1} database. Exception: {2}.", column, table, e.Message);
                bSuccess = false;
            }
            finally
            {
                if ( reader != null)
                    reader.Close();
            }
            return bSuccess;
        }

        /// <summary>
        /// Treats the column as present when select count(C) from T runs without error. Any
        /// failure, whether a missing column, a missing table or a broken connection, gives false
        /// with errorMessage set, so false alone does not prove the column is absent.
        /// </summary>
        public static bool ColumnExists(DbConnection connection, string table, string column, ref string errorMessage)
        {
            bool bExist = false;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand command = ZallaTraFactory.CreateCommand(connection);
                // ("Users", "Age") gives select count(Age) from Users; the count value itself is
                // never read.
                string sCommand = string.Format("select count({0}) from {1}", column, table);
                command.CommandText = sCommand;
                reader = ZallaTraFactory.ExecuteReader(command);
                bExist = true;
            }
            catch (Exception e)
            {
                errorMessage = string.Format("Exception checking if column {0} exists in table {1}. Exception: {2}.", column, table, e.Message);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return bExist;
        }

        /// <summary>
        /// Reads every srcField value from srcTable on connection1. For each row it runs an UPDATE
        /// on connection2 that sets tgtField to the value's string form in the tgtTable rows whose
        /// srcField column equals that value, so the target table must also have a column named
        /// srcField. connection2 is closed in the finally block on every exit path, success
        /// included, while connection1 is left open.
        /// </summary>
        public static bool CopyData(DbConnection connection1, string srcTable, string srcField, DbConnection connection2, string tgtTable, string tgtField, out string errorMessage)
        {
            bool bSuccess = false;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            
            try
            {
                DbCommand command = ZallaTraFactory.CreateCommand(connection1);
                string sCommand = string.Format("select {0} from {1}", srcField, srcTable);
                command.CommandText = sCommand;
                reader = ZallaTraFactory.ExecuteReader(command);

                if (reader.HasRows)
                {
                    int i = 0;
                    while (reader.Read())
                    {
                        // The value is read by column name, so srcField must be a plain column
                        // name that the reader exposes under that name.
                        object srcValue = reader[srcField];
                        string fieldValue = srcValue.ToString();

                        // Positional ? markers are bound in the order the parameters are added:
                        // first the new value, then the match value. With tgtTable Dest, tgtField
                        // Code2 and srcField Code the text is UPDATE Dest Set Code2=? Where
                        // Code=?.
                        string sqlUpdate = "UPDATE {0} Set {1}=? Where {2}=?";
                        sqlUpdate = string.Format(sqlUpdate, tgtTable,
                            tgtField,
                            srcField);

                        // A new command is created for each row and disposed by the using block;
                        // the values travel as parameters rather than as SQL text.
                        using (DbCommand updaterCommand = ZallaTraFactory.CreateCommand(connection2))
                        {
                            try
                            {
                                updaterCommand.CommandText = sqlUpdate;
                                DbParameter setParameter = updaterCommand.CreateParameter();
                                setParameter.Value = fieldValue;
                                updaterCommand.Parameters.Add(setParameter);
                                DbParameter whereParameter = updaterCommand.CreateParameter();
                                whereParameter.Value = srcValue;
                                updaterCommand.Parameters.Add(whereParameter);
                                updaterCommand.ExecuteNonQuery();
                                // i counts the updates that ran and is put in the error message,
                                // telling how many rows were handled before a failure.
                                i++;
                            }
                            catch (Exception e2)
                            {
                                errorMessage =
                                    string.Format("Exception performing copy of data from {0}.{1} to {2}.{3} Exception: {4}. Count: {5}, {6}",
                                        srcTable, srcField, tgtTable, tgtField, e2.Message, i.ToString(), connection1.ConnectionString);
                                // A failing update stops the copy at once and returns false;
                                // updates already executed are not undone here, and the finally
                                // block still closes the reader and connection2.
                                return false;
                            }
                        }
                    }
                }
                // Also reached when the select returns no rows, so an empty source table counts as
                // success.
                bSuccess = true;
            }
            catch (Exception e)
            {
                // Covers failures of the select itself or of reading rows; the message includes
                // connection1's connection string.
                errorMessage = string.Format("Exception copying data from {0}.{1} to {2}.{3} Exception: {4}. Connection String: {5}",
                   srcTable, srcField, tgtTable, tgtField, e.Message, connection1.ConnectionString);
            }
            finally
            {
                if (reader != null)
                    reader.Close();

                if ( connection2 != null)
                    connection2.Close();
            }
            return bSuccess;
        }

        /// <summary>
        /// On Access the object is dropped with drop table, otherwise with drop view. The result is
        /// true whether or not the statement throws; a failure shows only as a non-empty
        /// errorMessage, so callers that need to know must test that string.
        /// </summary>
        public static bool DropView(DbConnection connection, string view, ref string errorMessage)
        {
            bool bSuccess = true;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand command = ZallaTraFactory.CreateCommand(connection);
                string sCommand = string.Empty;
                bool bAccess = IsAccessDatabase(connection.ConnectionString);
                if (bAccess)
                {
                    sCommand = string.Format("drop table {0}", view);
                }
                else
                {
                    sCommand = string.Format("drop view {0}", view);
                }
                command.CommandText = sCommand;
                reader = ZallaTraFactory.ExecuteReader(command);
            }
            catch (Exception e)
            {
                errorMessage = string.Format("Exception dropping view {0}. Exception: {1}.", view, e.Message);
                bSuccess = true;
            }
            finally
            {
                if ( reader != null)
                    reader.Close();
            }
            return bSuccess;
        }

        /// <summary>
        /// On Access connections this returns false without touching the database and leaves
        /// errorMessage empty. Elsewhere it runs drop procedure P and, like DropView, returns true
        /// even if that throws, with the exception text in errorMessage.
        /// </summary>
        public static bool DropStoredProcedure(DbConnection connection, string sp, ref string errorMessage)
        {
            bool bSuccess = true;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand command = ZallaTraFactory.CreateCommand(connection);
                string sCommand = string.Empty;
                bool bAccess = IsAccessDatabase(connection.ConnectionString);
                if (bAccess)
                {
                    return false;
                }
                sCommand = string.Format("drop procedure {0}", sp);
                command.CommandText = sCommand;
                reader = ZallaTraFactory.ExecuteReader(command);
            }
            catch (Exception e)
            {
                errorMessage = string.Format("Exception dropping procedure {0}. Exception: {1}.", sp, e.Message);
                bSuccess = true;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return bSuccess;
        }

        /// <summary>
        /// Looks the name up in sysobjects with type 'P'; found means at least one row came back.
        /// Single quotes in the name are doubled, so o'p becomes 'o''p' inside the literal. Access
        /// connections return false without a query, the same result as a missing procedure.
        /// </summary>
        public static bool StoredProcedureExists(DbConnection connection, string sp, ref string errorMessage)
        {
            bool bFound = false;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand command = ZallaTraFactory.CreateCommand(connection);
                string sCommand = string.Empty;
                bool bAccess = IsAccessDatabase(connection.ConnectionString);
                if (bAccess)
                {
                    return false;
                }
                
                sCommand = string.Format("select * from sysobjects where type = 'P' and name = '{0}'", sp.Replace("'", "''"));
                command.CommandText = sCommand;
                reader = ZallaTraFactory.ExecuteReader(command);
                // Only the first row matters; the loop body runs at most once.
                while (reader.Read())
                {
                    bFound = true;
                    break;
                }
            }
            catch (Exception e)
            {
                errorMessage = string.Format("Exception checking existence of stored procedure {0}. Exception: {1}.", sp, e.Message);
                bFound = false;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return bFound;
        }

        /// <summary>
        /// Detects Access by a case-sensitive substring search for .mdb or .accdb anywhere in the
        /// connection string, so Data Source=Lic.MDB would not match. A null string makes IndexOf
        /// throw, which each calling method catches.
        /// </summary>
        private static bool IsAccessDatabase(string connecionString)
        {
            if((connecionString.IndexOf(".mdb") != -1) || (connecionString.IndexOf(".accdb") != -1))
            {
                return true;
            }
            else 
            {
                return false;
            }
        }

        /// <summary>
        /// Builds create view Name as Sql, qualifying the name as Schema.Name only for non-Access
        /// connections with a non-empty schema; on Access the schema is ignored. viewSql must be
        /// the select body, not a full create statement.
        /// </summary>
        public static bool AddView(DbConnection connection, string schema, string viewName, string viewSql, ref string errorMessage)
        {
            bool bSuccess = true;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand command = ZallaTraFactory.CreateCommand(connection);
                string sCommand = string.Empty;
                bool bAccess = IsAccessDatabase(connection.ConnectionString);
                if(bAccess)
                {
                    sCommand = string.Format("create view {0} as {1}", viewName, viewSql);
                }
                else if (string.IsNullOrEmpty(schema))
                {
                    sCommand = string.Format("create view {0} as {1}", viewName, viewSql);
                }
                else
                {
                    sCommand = string.Format("create view {0}.{1} as {2}", schema, viewName, viewSql);
                }
                command.CommandText = sCommand;
                reader = ZallaTraFactory.ExecuteReader(command);
            }
            catch (Exception e)
            {
                errorMessage = string.Format("Exception adding view {0} as {1}. Exception: {2}.", viewName, viewSql, e.Message);
                bSuccess = false;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return bSuccess;
        }

        /// <summary>
        /// Runs spSql unchanged, so it must itself be the complete create or alter statement;
        /// spName is used only for the grant that follows. Access connections return false with no
        /// message.
        /// </summary>
        public static bool AddOrUpdateStoredProcedure(DbConnection connection, string schema, string spName, string spSql, string spRole, ref string errorMessage)
        {
            bool bSuccess = true;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand command = ZallaTraFactory.CreateCommand(connection);
                string sCommand = string.Empty;
                bool bAccess = IsAccessDatabase(connection.ConnectionString);
                if (bAccess)
                {
                    return false;
                }
                else
                {
                    command.CommandText = spSql;
                    reader = ZallaTraFactory.ExecuteReader(command);
                    // The reader is closed before GrantPermission issues its own command on the
                    // same connection; the finally block calls Close on it again.
                    reader.Close();
                    // Off Windows GrantPermission always returns false, and || !IsWindows() turns
                    // that into success; on Windows the grant result decides. GrantPermission
                    // resets errorMessage first, so any text left here comes from the grant.
                    bSuccess = GrantPermission(connection, spName, spRole, ref errorMessage) || !IsWindows();
                }
            }
            catch (Exception e)
            {
                errorMessage = string.Format("Exception adding stored procedure {0}. Exception: {1}.", spName, e.Message);
                bSuccess = false;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return bSuccess;
        }

        /// <summary>
        /// Issues GRANT EXECUTE ON object TO [role]. The role is bracket-quoted with ] doubled, so
        /// role a]b becomes [a]]b], and a null role gives []; sqlObject is inserted unchanged. Off
        /// Windows it returns false before doing anything, with errorMessage still empty.
        /// </summary>
        public static bool GrantPermission(DbConnection connection, string sqlObject, string spRole, ref string errorMessage)
        {
            bool bSuccess = true;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                if (!IsWindows())
                    return false;

                DbCommand command = ZallaTraFactory.CreateCommand(connection);
                OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder(connection.ConnectionString);

                command.CommandText = $"GRANT EXECUTE ON {sqlObject} TO [{spRole?.Replace("]", "]]")}]";
                reader = ZallaTraFactory.ExecuteReader(command);
            }
            catch (Exception e)
            {
                errorMessage = $"Exception granting permissions on {sqlObject} to {spRole} . Exception: {e.Message}.";
                bSuccess = false;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return bSuccess;
        }

        /// <summary>
        /// Appends roleName to CREATE ROLE without quoting. Off Windows it returns false without a
        /// message.
        /// </summary>
        public static bool CreateRole(DbConnection connection, string roleName, ref string errorMessage)
        {
            bool bSuccess = true;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                if (!IsWindows())
                    return false;

                DbCommand command = ZallaTraFactory.CreateCommand(connection);
                OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder(connection.ConnectionString);
                command.CommandText = "CREATE ROLE " + roleName;
                reader = ZallaTraFactory.ExecuteReader(command);
            }
            catch (Exception e)
            {
                // The exception's HRESULT is compared with the two listed codes; a match is
                // reported as an already existing role and the method still returns true, while
                // any other failure returns false.
                var hr = System.Runtime.InteropServices.Marshal.GetHRForException(e);
                if (hr == -2147217900 || hr == -2146232060)
                {
                    errorMessage = "The role " + roleName + " exists already.";
                } 
                else
                {
                    errorMessage = $"Exception creating role {roleName}. Exception: {e.Message}.";
                    bSuccess = false;
                }
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return bSuccess;
        }

        /// <summary>
        /// Adds the role to the login named by the User Id key of the connection string, parsed
        /// with OleDbConnectionStringBuilder, by calling sp_addrolemember. Both names are
        /// single-quoted with embedded quotes doubled. Off Windows it returns false.
        /// </summary>
        public static bool AddRoleToCurrentUser(DbConnection connection, string roleName, ref string errorMessage)
        {
            bool bSuccess = true;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                if (!IsWindows())
                    return false;

                DbCommand command = ZallaTraFactory.CreateCommand(connection);
                OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder(connection.ConnectionString);

                // If the key is missing, either the lookup or the ToString call throws, and the
                // catch turns that into false.
                string user = builder["User Id"].ToString();
                command.CommandText = $"EXEC sp_addrolemember '{roleName?.Replace("'", "''")}', '{user.Replace("'", "''")}';";
                reader = ZallaTraFactory.ExecuteReader(command);
            }
            catch (Exception e)
            {
                errorMessage = $"Exception assigning role {roleName} to current user. Exception: {e.Message}.";
                bSuccess = false;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return bSuccess;
        }

        /// <summary>
        /// Same call as AddRoleToCurrentUser but with an explicit user name; a null user or role
        /// becomes the empty literal ''.
        /// </summary>
        public static bool AddRoleToUser(DbConnection connection, string user, string roleName, ref string errorMessage)
        {
            bool bSuccess = true;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                if (!IsWindows())
                    return false;

                DbCommand command = ZallaTraFactory.CreateCommand(connection);
                OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder(connection.ConnectionString);

                command.CommandText = $"EXEC sp_addrolemember '{roleName?.Replace("'", "''")}', '{user?.Replace("'", "''")}';";
                reader = ZallaTraFactory.ExecuteReader(command);
            }
            catch (Exception e)
            {
                errorMessage = $"Exception assigning role {roleName} to current user. Exception: {e.Message}.";
                bSuccess = false;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return bSuccess;
        }
        /// <summary>
        /// Copies the table into a new DataSet named dsName, renames the copy to elementName, maps
        /// every column to an XML attribute and writes the XML without schema. One row of a table
        /// with columns Id and Name, with dsName Rows and elementName Row, yields
        /// &lt;Rows&gt;&lt;Row Id="1" Name="a" /&gt;&lt;/Rows&gt;. A null table or empty dsName
        /// gives an empty string.
        /// </summary>
        public static string ConvertDataTableToXML(DataTable dtBuildSQL, string dsName, string elementName)
        {
            if ((dtBuildSQL == null) || string.IsNullOrEmpty(dsName))
                return string.Empty;

            DataSet dsBuildSQL = new DataSet(dsName);
            StringBuilder sb = new StringBuilder();
            System.IO.StringWriter sw = new System.IO.StringWriter(sb);
            // The fresh DataSet holds only the merged table, so Tables[0] is that table;
            // AddWithKey brings its columns and primary key along.
            dsBuildSQL.Merge(dtBuildSQL, true, MissingSchemaAction.AddWithKey);
            dsBuildSQL.Tables[0].TableName = elementName;
            foreach (DataColumn column in dsBuildSQL.Tables[0].Columns)
            {
                column.ColumnMapping = MappingType.Attribute;
            }

            dsBuildSQL.WriteXml(sw, XmlWriteMode.IgnoreSchema);

            string sBuildSQL = sb.ToString();
            return sBuildSQL;
        }

        /// <summary>
        /// Cuts the text just after the first semicolon that lies outside single quotes. For
        /// a='x;y'; z the semicolon inside the quotes is skipped and a='x;y'; is returned,
        /// semicolon included. Text with no such semicolon comes back whole; a null value makes the
        /// loop throw, which is swallowed, and null is returned.
        /// </summary>
        public static string SafeSqlLiteral(string fieldValue)
        {
            try
            {
                char[] apostrophes = {'\''};
                int parenthesesCount = 0;
                int cnt = 0;
                foreach (char c in fieldValue)
                {
                    cnt++;
                    if (c == apostrophes[0])
                    {
                        // parenthesesCount only moves between 0 and 1, so it acts as an in-quote
                        // flag; a doubled quote '' toggles it twice and leaves the state
                        // unchanged.
                        if (parenthesesCount == 0)
                        {
                            parenthesesCount++;
                        }
                        else
                        {
                            parenthesesCount--;
                        }
                    }

                    if (c == ';')
                    {
                        if (parenthesesCount == 0)
                        {
                            string safeValue = fieldValue.Substring(0, cnt);
                            return safeValue;
                        }

                    }
                }
            }
            catch
            {
                // not going to worry about it
            }
            string ret = fieldValue;
            return ret;
        }

        /// <summary>
        /// Returns a null or empty filter unchanged with no message. Otherwise it optionally cuts
        /// at the first unquoted semicolon, then, if fixDateFormat is set, finds quoted values that
        /// start with a digit and rewrites those that FixDateFormat can repair.
        /// </summary>
        public static string ProcessFilter(string filter, bool safeLiteral, bool fixDateFormat, out string errorMessage)
        {
            errorMessage = string.Empty;
            if(string.IsNullOrEmpty(filter))
            {
                return filter;
            }
            string retFilter = safeLiteral ? IsDbUtils.SafeSqlLiteral(filter) : filter;
            if (fixDateFormat)
            {
                try
                {
                    // Splitting on operators and keywords leaves operands as pieces; a quoted
                    // date-time whose time is written 10.11.12 stays one piece, its quotes are
                    // stripped and the repaired text with 10:11:12 is put back. The split runs on
                    // a lowercased copy, but digits and punctuation are unchanged by ToLower, so
                    // the text is still found in retFilter.
                    string[] delimiters = new String[] {"<", "<=", ">", ">=", "=", "<>", "and ", "and[", "or ", "or[", " like", "]like", " contains", "]contains", "is", "]is", "(", ")"};
                    string[] explodeFilter = retFilter.ToLower().Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string testDate in explodeFilter)
                    {
                        string dateStr = testDate.Trim();
                        if (dateStr.StartsWith("'"))
                        {
                            string dateStr2 = dateStr.Replace("'", "");
                            if (!string.IsNullOrEmpty(dateStr2) && char.IsDigit(dateStr2[0]))
                            {
                                string dateOut = string.Empty;
                                if (IsDbUtils.FixDateFormat(dateStr2, ref dateOut))
                                {
                                    // Replace changes every occurrence of the old text in the
                                    // filter, not only the piece being examined.
                                    retFilter = retFilter.Replace(dateStr2, dateOut);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // On error the filter is returned as processed so far, with the message set.
                    errorMessage = string.Format("Error processing filter: {0}. Error: {1}", filter, e.Message);
                }
            }
            return retFilter;
        }

        /// <summary>
        /// Accepts only yyyy-MM-dd HH:mm:ss, parsed with the invariant culture. Returns false when
        /// date already matches, leaving newDate as passed in. Otherwise it tries the text with
        /// dots turned into colons, then also with slashes turned into dashes; the first form that
        /// parses stays in newDate and true is returned.
        /// </summary>
        public static bool FixDateFormat(string date, ref string newDate)
        {
            string oldDate = date;
            string sWork = string.Format("Verifying date format {0}.", date);
            string reqFormat = "yyyy-MM-dd HH:mm:ss";
            try
            {
                DateTime testDate = DateTime.ParseExact(date, reqFormat, System.Globalization.CultureInfo.InvariantCulture);
                return false;
            }
            catch
            {
                // not correct format
            }

            newDate = date.Replace('.', ':');
            try
            {
                sWork = string.Format("Verifying date format {0}.", newDate);
                DateTime testDate = DateTime.ParseExact(newDate, reqFormat, System.Globalization.CultureInfo.InvariantCulture);
                string sLog = string.Format("Changed date format from {0} to {1}", oldDate, newDate);
                return true;
            }
            catch
            {
                // not correct format
            }

            // Builds on the dot-replaced text, so input using both slashes and dots, like
            // yyyy/MM/dd with a time of 10.11.12, is repaired only by the two replacements
            // together.
            newDate = newDate.Replace('/', '-');
            try
            {
                DateTime testDate = DateTime.ParseExact(newDate, reqFormat, System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            catch
            {
                // not correct format
            }
            // When nothing parses, false is returned but newDate still holds the altered text, so
            // callers must go by the return value, as ProcessFilter does.
            return false;
        }
        /// <summary>
        /// Gates the role and permission methods, which return false whenever this is false.
        /// </summary>
        public static bool IsWindows()
        {
            bool ret = OperatingSystem.IsWindows();
            return ret;
        }
    }
}
