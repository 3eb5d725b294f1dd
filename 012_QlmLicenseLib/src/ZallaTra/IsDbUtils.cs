using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.IO;
using System.Runtime.Versioning;
using System.Text;
using System.Text.RegularExpressions;

namespace ZallaTra
{
    public class IsDbUtils
    {
        /// <summary>
        /// This method is used to add a new column to a table.
        /// </summary>
        /// <param name="connection">The connection to the database.</param>
        /// <param name="table">Name of the table to which the new column is added.</param>
        /// <param name="column">Name of the new column.</param>
        /// <param name="type">Data type of the new column.</param>
        /// <param name="errorMessage">Message when operation fails.</param>
        /// <returns>True on success, Else False.</returns>
        public static bool AddColumn(DbConnection connection, string table, string column, string type, ref string errorMessage)
        {
            bool retVal = false;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand command = IsDataProvider.GetCommand(connection);
                //Adding Column
                var sqlAdd = String.Format("ALTER TABLE {0} ADD {1} {2}", table, column, type);
                IsDataProvider.SetCommandText(command, sqlAdd);
                // The DDL statement is run through ExecuteReader. The reader is disposed in
                // finally so that a later command on the same connection does not fail.
                reader = IsDataProvider.ExecuteReader(command);
                retVal = true;
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Failed while creating the new column {0} in table {1}. Error : {2}",
                                            column, table, e.Message);
                retVal = false;
            }
            finally
            {
                if (reader != null)
                    reader.Dispose(); //To close reader and handle mutilple async operation exception in .Net Core
            }
            return retVal;
        }

        /// <summary>
        /// Execute a script.
        /// </summary>
        /// <param name="connection">The connection to the database.</param>
        /// <param name="script">The script to execute.</param>
        /// <param name="errorMessage">The message returned to explain an error.</param>
        /// <returns>True if script executed, else false.</returns>
        public static bool ExecuteScript(DbConnection connection, String script, ref string errorMessage)
        {
            bool retVal = false;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand command = IsDataProvider.GetCommand(connection);
                IsDataProvider.SetCommandText(command, script);
                reader = IsDataProvider.ExecuteReader(command);
                retVal = true;
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Failed while executing script {0}. Error : {1}",
                                             script, e.Message);
                retVal = false;
            }
            finally
            {
                if (reader != null)
                    reader.Dispose(); //To close reader and handle mutilple async operation exception in .Net Core
            }
            return retVal;
        }

        /// <summary>
        /// This method is used to remove a column from a table.
        /// </summary>
        /// <param name="connection">The connection to the database.</param>
        /// <param name="table">Name of the table from which the column is removed.</param>
        /// <param name="column">Name of the column to remove.</param>
        /// <param name="errorMessage">Message when operation fails.</param>
        /// <returns>True on success, Else False.</returns>
        public static bool RemoveColumn(DbConnection connection, string table, string column, ref string errorMessage)
        {
            bool retVal = false;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand command = IsDataProvider.GetCommand(connection);
                //Removing column
                var sqlRemove = String.Format("ALTER TABLE {0} DROP COLUMN {1}", table, column);
                IsDataProvider.SetCommandText(command, sqlRemove);
                reader = IsDataProvider.ExecuteReader(command);
                retVal = true;
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Failed while dropping the column {0} from table {1}. Error : {2}",
                                            column, table, e.Message);
                retVal = false;
            }
            finally
            {
                if (reader != null)
                    reader.Dispose(); //To close reader and handle mutilple async operation exception in .Net Core
            }
            return retVal;
        }

        /// <summary>
        /// Check if a column exists in a table.
        /// </summary>
        /// <param name="connection">The connection to the database.</param>
        /// <param name="table">Name of the table to check.</param>
        /// <param name="column">Name of column to check in table.</param>
        /// <param name="errorMessage">Error message to return.</param>
        /// <returns>True if the column exists, else false.</returns>
        public static bool ColumnExists(DbConnection connection, string table, string column, ref string errorMessage)
        {
            bool retVal = false;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand command = IsDataProvider.GetCommand(connection);
                String sql;
                sql = String.Format("SELECT {0} FROM {1}", column, table);
                IsDataProvider.SetCommandText(command, sql);
                reader = IsDataProvider.ExecuteReader(command);
                // The column exists if selecting it succeeds. Any error, including a missing
                // table, gives false with the cause in errorMessage.
                retVal = true;
            }
            catch (Exception e)
            {
                errorMessage =
                    String.Format("Failed while checking if column {0} exists in table {1}. Error : {2}",
                        column, table, e.Message);
            }
            finally
            {
                if (reader != null)
                    reader.Dispose(); //To close reader and handle mutilple async operation exception in .Net Core
            }
            return retVal;
        }

        /// <summary>
        /// This method is used to copy the data of one column of one table in
        /// one database to one column of another database.
        /// </summary>
        /// <param name="connection1">Connection to the source database.</param>
        /// <param name="srcTable">Name of the source table.</param>
        /// <param name="srcField">Name of the source field.</param>
        /// <param name="connection2">Connection to the target database.</param>
        /// <param name="tgtTable">Name of the target table.</param>
        /// <param name="tgtField">Name of the target field.</param>
        /// <param name="errorMessage">Message to return.</param>
        /// <returns>True if operation succeeds, false otherwise.</returns>
        public static bool CopyData(DbConnection connection1, string srcTable, string srcField,
                                    DbConnection connection2, string tgtTable, string tgtField, out string errorMessage)
        {
            bool retVal = false;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand readCommand = IsDataProvider.GetCommand(connection1);
                var sqlSelect = String.Format("SELECT {0} FROM {1}", srcField, srcTable);
                IsDataProvider.SetCommandText(readCommand, sqlSelect);
                reader = IsDataProvider.ExecuteReader(readCommand);

                // Every source row, including one whose value is the same as an earlier row,
                // issues its own UPDATE on connection2. Nothing is written when the select returns
                // no rows, and the method still reports success.
                if (reader.HasRows)
                {
                    int rowsCopied = 0;
                    while (IsDataProvider.NextRecord(reader))
                    {
                        //Copy the data 
                        var value = reader[srcField].ToString().Replace("'", "''");

                        // Target rows are matched on a column named like the source field, holding
                        // the same value that is written. So only target rows whose srcField
                        // already equals the value are updated.
                        var sqlUpdate = String.Format(@"Update {0} SET {1} = '{2}' Where {3} = '{4}'",
                                                       tgtTable, tgtField, value, srcField, value);

                        using (DbCommand writeCommand = IsDataProvider.GetCommand(connection2))
                        {
                            try
                            {
                                IsDataProvider.SetCommandText(writeCommand, sqlUpdate);
                                IsDataProvider.ExecuteNonQuery(writeCommand);
                                rowsCopied++;
                            }
                            catch (Exception ex)
                            {
                                // The first failing update stops the copy. The rows already
                                // updated stay written, and their count goes into the message. The
                                // finally block still disposes the reader and closes connection2.
                                errorMessage = String.Format("Failed while copying data from {0}.{1} to {2}.{3}. Error : {4}. Rows copied : {5}. Database : {6}",
                                                            srcTable, srcField, tgtTable, tgtField, ex.Message, rowsCopied.ToString(), connection1.Database);
                                return false;
                            }
                        }
                    }
                }
                retVal = true;
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Failed while copying data from {0}.{1} to {2}.{3}. Error : {4}. Database : {5}",
                                            srcTable, srcField, tgtTable, tgtField, e.Message, connection1.Database);
            }
            finally
            {
                if (reader != null)
                    reader.Dispose(); //To close reader and handle mutilple async operation exception in .Net Core
                // connection2 is closed on every exit path, including success and early return. A
                // caller that reuses it afterwards must reopen it.
                if (connection2 != null)
                    connection2.Close();
            }
            return retVal;
        }

        /// <summary>
        /// This method is used to Drop a View.
        /// </summary>
        /// <param name="connection">The connection to the database.</param>
        /// <param name="view">Name of the view to drop.</param>
        /// <param name="errorMessage">The message returned to explain an error.</param>
        /// <returns>True when the drop was attempted.</returns>
        public static bool DropView(DbConnection connection, String view, ref string errorMessage)
        {
            // This stays true even when the drop throws. Callers learn of a failure only through
            // errorMessage being non-empty.
            bool retVal = true;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand command = IsDataProvider.GetCommand(connection);
                var drop = String.Empty;
                var isAccess = IsAccessDatabase(connection.ConnectionString);

                // Access gets a bare DROP VIEW, which throws if the view is missing. Other
                // databases first check sys.objects by name, so a missing view is not an error
                // there.
                if (isAccess)
                    drop = String.Format("Drop View {0}", view);
                else
                    drop = String.Format("If exists (Select * from sys.objects where name = '{0}') Drop View {0}", view);
                IsDataProvider.SetCommandText(command, drop);
                reader = IsDataProvider.ExecuteReader(command);
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Failed while dropping view {0}. Error : {1}",
                                             view, e.Message);
                // A failed drop is still reported as true, so that the caller can go on to
                // recreate the view.
                retVal = true;
            }
            finally
            {
                if (reader != null)
                    reader.Dispose(); //To close reader and handle mutilple async operation exception in .Net Core
            }
            return retVal;
        }

        /// <summary>
        /// This method is used to Drop a Stored Procedure.
        /// </summary>
        /// <param name="connection">The connection to the database.</param>
        /// <param name="sp">Name of the stored procedure to drop.</param>
        /// <param name="errorMessage">The message returned to explain an error.</param>
        /// <returns>False for an Access database, else true.</returns>
        public static bool DropStoredProcedure(DbConnection connection, String sp, ref string errorMessage)
        {
            bool retVal = true;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand command = IsDataProvider.GetCommand(connection);
                var drop = String.Empty;
                var isAccess = IsAccessDatabase(connection.ConnectionString);

                // Access has no stored procedures here, so the method returns false without
                // running any SQL. errorMessage stays empty.
                if (isAccess)
                    return false;

                drop = String.Format("Drop Procedure {0}", sp);
                IsDataProvider.SetCommandText(command, drop);
                reader = IsDataProvider.ExecuteReader(command);
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Failed while dropping sp {0}. Error : {1}",
                                             sp, e.Message);
                // A failed drop, for example of a procedure that does not exist, still returns
                // true. The cause is left in errorMessage.
                retVal = true;
            }
            finally
            {
                if (reader != null)
                    reader.Dispose(); //To close reader and handle mutilple async operation exception in .Net Core
            }
            return retVal;
        }

        /// <summary>
        /// This method is used to check if a Stored Procedure exists.
        /// </summary>
        /// <param name="connection">The connection to the database.</param>
        /// <param name="sp">Name of the stored procedure to check.</param>
        /// <param name="errorMessage">The message returned to explain an error.</param>
        /// <returns>True if stored procedure exists or the check failed, else false.</returns>
        public static bool StoredProcedureExists(DbConnection connection, String sp, ref string errorMessage)
        {
            bool retVal = false;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand command = IsDataProvider.GetCommand(connection);
                var selectSp = String.Empty;
                var isAccess = IsAccessDatabase(connection.ConnectionString);

                // For Access this returns false, meaning no procedure exists.
                if (isAccess)
                    return false;

                // Only objects of type 'P' count, so a view or table with the same name is not
                // reported as a procedure.
                selectSp = String.Format("Select * from sys.objects where type='P' and name = '{0}'", sp);
                IsDataProvider.SetCommandText(command, selectSp);
                reader = IsDataProvider.ExecuteReader(command);
                if (IsDataProvider.NextRecord(reader))
                    retVal = true;
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Failed while checking if sp {0} exists. Error : {1}",
                                             sp, e.Message);
                // When the check itself fails the method answers false, so a caller does
                // not treat an unknown state as "exists"; errorMessage tells the two cases
                // apart.
                retVal = false;
            }
            finally
            {
                if (reader != null)
                    reader.Dispose(); //To close reader and handle mutilple async operation exception in .Net Core
            }
            return retVal;
        }

        /// <summary>
        /// Tells whether a connection string points to an Access database.
        /// </summary>
        /// <param name="connectionString">The connection string to check.</param>
        /// <returns>True if Access database, else false.</returns>
        private static bool IsAccessDatabase(string connectionString)
        {
            // Either marker string anywhere in the connection string marks it as Access; the match
            // is case-sensitive. A null connection string throws here, and the calling method
            // reports that through its catch block.
            bool isAccess = connectionString.IndexOf(StringTable.Resolve(100411)) != -1 ||
                            connectionString.IndexOf(StringTable.Resolve(100388)) != -1;
            return isAccess;
        }

        /// <summary>
        /// This method is used to add a new view.
        /// </summary>
        /// <param name="connection">The connection to the database.</param>
        /// <param name="schema">Schema.</param>
        /// <param name="viewName">Name of the view.</param>
        /// <param name="viewSql">Sql of the view.</param>
        /// <param name="errorMessage">The message returned to explain an error.</param>
        /// <returns>True if view added, else false.</returns>
        public static bool AddView(DbConnection connection, String schema, String viewName, String viewSql, ref string errorMessage)
        {
            bool retVal = false;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand command = IsDataProvider.GetCommand(connection);
                String spaddSql = String.Empty;
                var isAccess = IsAccessDatabase(connection.ConnectionString);

                if (isAccess)
                    spaddSql = String.Format("CREATE VIEW {0} AS {1}", viewName, viewSql);
                else
                {
                    // The schema prefix is applied only on non-Access databases, and only when
                    // schema is non-empty.
                    var bUseSchema = !String.IsNullOrEmpty(schema);
                    spaddSql = bUseSchema ? String.Format("CREATE VIEW {0}.{1} AS {2}",
                                                          schema, viewName, viewSql) : String.Format("CREATE VIEW {0} AS {1}", viewName, viewSql);
                }

                IsDataProvider.SetCommandText(command, spaddSql);
                reader = IsDataProvider.ExecuteReader(command);
                retVal = true;
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Failed while creating the new view {0} with sql {1}. Error : {2}",
                                            viewName, viewSql, e.Message);
                retVal = false;
            }
            finally
            {
                if (reader != null)
                    reader.Dispose(); //To close reader and handle mutilple async operation exception in .Net Core
            }
            return retVal;
        }

        /// <summary>
        /// This method is used to add a new stored procedure.
        /// </summary>
        /// <param name="connection">The connection to the database.</param>
        /// <param name="schema">The schema.</param>
        /// <param name="spName">The name of the stored procedure.</param>
        /// <param name="spSql">The script for the stored procedure.</param>
        /// <param name="spRole">The role of the stored procedure.</param>
        /// <param name="errorMessage">The message returned to explain an error.</param>
        /// <returns>True if added or updated, else false.</returns>
        public static bool AddOrUpdateStoredProcedure(DbConnection connection, String schema, String spName, String spSql, String spRole, ref string errorMessage)
        {
            bool retVal = false;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand command = IsDataProvider.GetCommand(connection);
                var isAccess = IsAccessDatabase(connection.ConnectionString);

                // Access is rejected before any SQL is run, and the method returns false with an
                // empty errorMessage.
                if (isAccess)
                    return false;

                // spSql is the complete create or alter script. spName is used only to grant
                // permissions afterwards.
                IsDataProvider.SetCommandText(command, spSql);
                reader = IsDataProvider.ExecuteReader(command);
                reader.Dispose();
                reader = null;
                // GrantPermission resets errorMessage and returns its own result, which is ignored
                // here. A failed grant therefore still returns true, and only the message shows
                // the failure.
                GrantPermission(connection, spName, spRole, ref errorMessage);
                retVal = true;
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Failed while creating sp {0}. Error : {1}",
                                            spName, e.Message);
                retVal = false;
            }
            finally
            {
                if (reader != null)
                    reader.Dispose(); //To close reader and handle mutilple async operation exception in .Net Core
            }
            return retVal;
        }

        /// <summary>
        /// Grant a permission for an SQL object to a given role.
        /// </summary>
        /// <param name="connection">The connection to the database.</param>
        /// <param name="sqlObject">The SQL Object.</param>
        /// <param name="spRole">The role for stored procedure.</param>
        /// <param name="errorMessage">Message to use to explain an error.</param>
        /// <returns>True if permissions granted, else false.</returns>
        public static bool GrantPermission(DbConnection connection, String sqlObject, String spRole, ref string errorMessage)
        {
            bool retVal = false;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                // On non-Windows platforms this returns false before touching the database, and
                // errorMessage stays empty.
                if (!IsWindows())
                    return false; //not supported for macOS & linux

                using (DbCommand command = IsDataProvider.GetCommand(connection))
                {
                    OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder(connection.ConnectionString);
                    IsDataProvider.SetCommandText(command, String.Format("GRANT ALL ON {0} TO {1}", sqlObject, spRole));
                    reader = IsDataProvider.ExecuteReader(command);
                }
                retVal = true;
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Failed while granting permission for sql object {0} to role {1}. Error : {2}",
                                            sqlObject, spRole, e.Message);
                retVal = false;
            }
            finally
            {
                if (reader != null)
                    reader.Dispose(); //To close reader and handle mutilple async operation exception in .Net Core
            }
            return retVal;
        }

        /// <summary>
        /// This method is used to create a role if it does not exist.
        /// </summary>
        /// <param name="connection">The connection to the database.</param>
        /// <param name="roleName">The name of the role.</param>
        /// <param name="errorMessage">The message returned to explain an error.</param>
        /// <returns>True if the role is created, else false.</returns>
        public static bool CreateRole(DbConnection connection, String roleName, ref string errorMessage)
        {
            bool retVal = true;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                if (!IsWindows())
                    return false; //not supported for macOS & linux

                using (DbCommand command = IsDataProvider.GetCommand(connection))
                {
                    OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder(connection.ConnectionString);

                    IsDataProvider.SetCommandText(command, String.Format("CREATE ROLE {0}", roleName));
                    reader = IsDataProvider.ExecuteReader(command);
                }
                retVal = true;
            }
            catch (Exception e)
            {
                // These two HResult values are treated as acceptable outcomes. The method keeps
                // returning true with an empty message for them. Any other error sets the message
                // and returns false.
                int ihResult = e.HResult;

                if (!(ihResult == -2147217900 || ihResult == -2146232060))
                {
                    errorMessage = string.Format("Failed while creating the new role {0}. Error : {1}. You can check grants for {0} role in your database", roleName, e.Message);
                    retVal = false;
                }
            }
            finally
            {
                if (reader != null)
                    reader.Dispose(); //To close reader and handle mutilple async operation exception in .Net Core
            }
            return retVal;
        }

        /// <summary>
        /// This method is used to add a role to the current user.
        /// </summary>
        /// <param name="connection">The connection to the database.</param>
        /// <param name="roleName">The name of the role.</param>
        /// <param name="errorMessage">The message returned to explain an error.</param>
        /// <returns>True if role added, else false.</returns>
        public static bool AddRoleToCurrentUser(DbConnection connection, String roleName, ref string errorMessage)
        {
            bool retVal = false;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                if (!IsWindows())
                    return false; //not supported for macOS & linux

                using (DbCommand command = IsDataProvider.GetCommand(connection))
                {
                    OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder(connection.ConnectionString);
                    // USERID() is read as a scalar on the same command before that command's text
                    // is replaced for sp_addrolemember. A null result becomes an empty string.
                    string userId = Convert.ToString(IsDataProvider.ExecuteScalar(command, "SELECT USERID()"));

                    // sp_addrolemember takes the role first and the member second.
                    IsDataProvider.SetCommandText(command, String.Format("sp_addrolemember '{0}','{1}'", roleName, userId));
                    reader = IsDataProvider.ExecuteReader(command);
                }
                retVal = true;
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Failed while adding the role {0} to the current user. Error : {1}",
                                            roleName, e.Message);
                retVal = false;
            }
            finally
            {
                if (reader != null)
                    reader.Dispose(); //To close reader and handle mutilple async operation exception in .Net Core
            }
            return retVal;
        }

        /// <summary>
        /// This method is used to add a role to a user.
        /// </summary>
        /// <param name="connection">The connection to the database.</param>
        /// <param name="user">The name of the user.</param>
        /// <param name="roleName">The name of the role.</param>
        /// <param name="errorMessage">The description of the error.</param>
        /// <returns>True if role added to user, else false.</returns>
        public static bool AddRoleToUser(DbConnection connection, String user, String roleName, ref string errorMessage)
        {
            bool retVal = false;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            try
            {
                if (!IsWindows())
                    return false; //not supported for macOS & linux

                using (DbCommand command = IsDataProvider.GetCommand(connection))
                {
                    OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder(connection.ConnectionString);

                    IsDataProvider.SetCommandText(command, String.Format("sp_addrolemember '{0}','{1}'", roleName, user));
                    reader = IsDataProvider.ExecuteReader(command);
                }
                retVal = true;
            }
            catch (Exception e)
            {
                errorMessage = String.Format("Failed while adding the role {0} to the user {1}. Error : {2}",
                                            roleName, user, e.Message);
                retVal = false;
            }
            finally
            {
                if (reader != null)
                    reader.Dispose(); //To close reader and handle mutilple async operation exception in .Net Core
            }
            return retVal;
        }

        /// <summary>
        /// This method is used to convert a DataTable to an XML String.
        /// </summary>
        /// <param name="dtBuildSQL">The DataTable to convert.</param>
        /// <param name="dsName">DataSet name.</param>
        /// <param name="elementName">element name.</param>
        /// <returns>XML string if dtBuildSQL is not null, else an empty string.</returns>
        public static String ConvertDataTableToXML(DataTable dtBuildSQL, string dsName, string elementName)
        {
            String xmlString = String.Empty;
            // A null table or a missing dataset name gives an empty string, not an exception.
            if (dtBuildSQL != null && !String.IsNullOrEmpty(dsName))
            {
                var SystemDataSet = new DataSet(dsName);
                // Merge copies the rows into a new DataSet, so renaming the table and changing
                // column mappings below leave the caller's table untouched.
                SystemDataSet.Merge(dtBuildSQL, true, MissingSchemaAction.AddWithKey);
                SystemDataSet.Tables[0].TableName = elementName;

                // Each column becomes an XML attribute, so every row is written as a single
                // element named elementName.
                foreach (DataColumn col in SystemDataSet.Tables[0].Columns)
                    col.ColumnMapping = MappingType.Attribute;

                StringBuilder sb = new StringBuilder();
                StringWriter sw = new StringWriter(sb);
                // The schema is left out, so the XML holds only data.
                SystemDataSet.WriteXml(sw, XmlWriteMode.IgnoreSchema);

                xmlString = sw.ToString();
            }
            return xmlString;
        }

        /// <summary>
        /// Makes a string safe to be used as an SQL literal.
        /// </summary>
        /// <param name="fieldValue">Field value to test.</param>
        /// <returns>The safe SQL literal.</returns>
        public static String SafeSqlLiteral(String fieldValue)
        {
            try
            {
                char c;
                int bbracketpos = 0, nWpos = 0;
                String retVal = fieldValue;

                // bbracketpos flips between 0 and 1 on each single quote, so it is 1 while inside
                // a quoted literal. A doubled quote flips it twice and leaves the state unchanged.
                for (var ipos = 0; ipos < retVal.Length; ipos++)
                {
                    c = retVal[ipos];
                    nWpos++;
                    if (c == '\'')
                    {
                        if (bbracketpos == 0)
                            bbracketpos++;
                        else
                            bbracketpos--;
                    }
                    // nWpos is one past the current index, so the result keeps the first semicolon
                    // found outside quotes and drops everything after it. For example, "a=1;b=2"
                    // gives "a=1;", while "a='x;y'" is returned whole.
                    if (c == ';' && bbracketpos == 0)
                        return fieldValue.Substring(0, nWpos);
                }
            }
            catch
            {
            }
            // A string with no unquoted semicolon comes back unchanged. A null input throws inside
            // the try and is returned as null.
            return fieldValue;
        }

        /// <summary>
        /// This method is used to process a filter string.
        /// </summary>
        /// <param name="filter">The filter string.</param>
        /// <param name="safeLiteral">If true, use the SafeSqlLiteral method on filter.</param>
        /// <param name="fixDateFormat">If true, use the FixDateFormat method on string between single quotes, within filter.</param>
        /// <param name="errorMessage">The message returned to explain an error.</param>
        /// <returns>The processed filter string.</returns>
        public static string ProcessFilter(string filter, bool safeLiteral, bool fixDateFormat, out string errorMessage)
        {
            errorMessage = String.Empty;
            // isEmpty is true when filter has text. Null or empty filters are returned as they
            // are, with no processing.
            var isEmpty = !String.IsNullOrEmpty(filter);
            if (!isEmpty)
                return filter;

            try
            {
                string processedFilter = safeLiteral ? SafeSqlLiteral(filter) : filter;
                if (fixDateFormat)
                {
                    // This matches runs of text between any pair of single or double quotes that
                    // contain no quote characters.
                    Regex regex = new Regex("(\\'|\\\")[^\\'\\\"]+(\\'|\\\")");

                    // "$quotes$" is turned into a double quote only in the text being searched.
                    // processedFilter itself keeps the placeholder.
                    MatchCollection matches = regex.Matches(processedFilter.Replace("$quotes$", "\""));
                    for (int i = 0; i < matches.Count; i++)
                    {
                        string result = matches[i].Groups[0].Value;
                        // The quotes are stripped so that only the inner text is tried as a date.
                        string[] strings = result.Split(new Char[] { '\'', '\"' }, StringSplitOptions.RemoveEmptyEntries);

                        if (strings.Length != 0)
                        {
                            // Text that converts is always re-wrapped in single quotes, even if it
                            // was double-quoted. Text that does not convert is left as matched.
                            string convertedString = FixDateFormat(strings[0], ref strings[0]) ? String.Format("'{0}'", strings[0]) : result;
                            // Replace changes every occurrence of the matched text in the filter,
                            // not only this match.
                            processedFilter = processedFilter.Replace(result, convertedString);
                            if (convertedString != result)
                                processedFilter = processedFilter.Replace(result.Replace("\"", "$quotes$"), convertedString);
                        }
                    }
                }
                return processedFilter;
            }
            catch (Exception e)
            {
                // On any error the original, unprocessed filter is returned and the cause goes
                // into errorMessage.
                errorMessage = String.Format("Failed while processing filter '{0}'. Error : '{1}'.", filter, e.Message);
            }

            return filter;
        }

        /// <summary>
        /// This method is used to convert a date to the format "yyyy/MM/dd HH:mm:ss".
        /// </summary>
        /// <param name="date">Date to convert</param>
        /// <param name="newDate">The resultant date</param>
        /// <returns>True if conversion done, false otherwise</returns>
        public static bool FixDateFormat(String date, ref String newDate)
        {
            // "HH" is the 24-hour field and takes 00 to 23.
            var sDateTimeFormat = "yyyy/MM/dd HH:mm:ss";
            try
            {
                //The string already has the expected format
                DateTime dateTime = DateTime.ParseExact(date, sDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
                // Text already in the target format returns false, meaning no change is needed.
                // newDate is left untouched in that case.
                return false;
            }
            catch { }

            // The first repair turns dots into colons, for times written with dots.
            newDate = date.Replace('.', ':');
            try
            {
                DateTime dateTime = DateTime.ParseExact(newDate, sDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            catch { }

            // The second repair also turns dashes into slashes, for dates written with dashes. It
            // builds on the dot fix above.
            newDate = newDate.Replace('-', '/');
            bool bFormatFixed;
            try
            {
                DateTime dateTime = DateTime.ParseExact(newDate, sDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
                bFormatFixed = true;
            }
            catch
            {
                // newDate keeps the attempted replacements even when this returns false, so
                // callers should use it only when the result is true.
                bFormatFixed = false;
            }

            return bFormatFixed;
        }

        /// <summary>
        /// This method tells that if the current platform is Windows
        /// </summary>
        /// <returns>true if windows, false otherwise</returns>
        public static bool IsWindows()
        {
            bool bIsWindows = OperatingSystem.IsWindows();
            return bIsWindows;
        }
    }
}
