using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.IO;
using System.Text;

namespace ZallaTra
{
    /// <summary>
    /// Provides utility methods for database operations and XML data conversion.
    /// </summary>
    public class IsDbUtils
    {
        /// <summary>
        /// Adds a column to a table.
        /// </summary>
        /// <param name="connection">Database connection</param>
        /// <param name="table">Table name</param>
        /// <param name="column">Column name</param>
        /// <param name="type">Column type</param>
        /// <param name="errorMessage">Error Message</param>
        /// <returns>True if the column was added</returns>
        public static bool AddColumn(DbConnection connection, string table, string column, string type, ref string errorMessage)
        {
            bool returnValue = true;
            errorMessage = String.Empty;
            DbDataReader reader = null;

            try
            {
                DbCommand command = connection.CreateCommand();
                string sql = String.Format(ResourceStrings.GetString(56172), table, column, type);
                command.CommandText = sql;
                reader = command.ExecuteReader();
                returnValue = true;
            }
            catch (Exception ex)
            {
                errorMessage = String.Format(ResourceStrings.GetString(56083), column, table, ExceptionFormatter.GetExceptionInfo(ex));
                returnValue = false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Executes a script.
        /// </summary>
        /// <param name="connection">Database connection</param>
        /// <param name="script">Script to execute</param>
        /// <param name="errorMessage">Error Message</param>
        /// <returns>True if the script was executed</returns>
        public static bool ExecuteScript(DbConnection connection, string script, ref string errorMessage)
        {
            bool returnValue = true;
            errorMessage = String.Empty;
            DbDataReader reader = null;

            try
            {
                DbCommand command = connection.CreateCommand();
                command.CommandText = script;
                reader = command.ExecuteReader();
            }
            catch (Exception ex)
            {
                errorMessage = String.Format(ResourceStrings.GetString(55176), script, ExceptionFormatter.GetExceptionInfo(ex));
                returnValue = false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Removes a column from a table.
        /// </summary>
        /// <param name="connection">Database connection</param>
        /// <param name="table">Table name</param>
        /// <param name="column">Column name</param>
        /// <param name="errorMessage">Error Message</param>
        /// <returns>True if the column was removed</returns>
        public static bool RemoveColumn(DbConnection connection, string table, string column, ref string errorMessage)
        {
            bool returnValue = true;
            errorMessage = String.Empty;
            DbDataReader reader = null;

            try
            {
                DbCommand command = connection.CreateCommand();
                string sql = String.Format(ResourceStrings.GetString(55141), table, column);
                command.CommandText = sql;
                reader = command.ExecuteReader();
            }
            catch (Exception ex)
            {
                errorMessage = String.Format(ResourceStrings.GetString(55047), column, table, ExceptionFormatter.GetExceptionInfo(ex));
                returnValue = false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Checks whether a column exists by querying it.
        /// </summary>
        /// <param name="connection">Database connection</param>
        /// <param name="table">Table name</param>
        /// <param name="column">Column name</param>
        /// <param name="errorMessage">Error Message</param>
        /// <returns>True if the query on the column succeeded</returns>
        public static bool ColumnExists(DbConnection connection, string table, string column, ref string errorMessage)
        {
            bool returnValue = false;
            errorMessage = String.Empty;
            DbDataReader reader = null;

            try
            {
                DbCommand command = connection.CreateCommand();
                string sql = String.Format(ResourceStrings.GetString(54949), column, table);
                command.CommandText = sql;
                reader = command.ExecuteReader();
                returnValue = true;
            }
            catch (Exception ex)
            {
                errorMessage = String.Format(ResourceStrings.GetString(54974), column, table, ExceptionFormatter.GetExceptionInfo(ex));
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Copies the values of a field from a source table into a field of a target table.
        /// </summary>
        /// <param name="connection1">Source connection</param>
        /// <param name="srcTable">Source table</param>
        /// <param name="srcField">Source field</param>
        /// <param name="connection2">Target connection, closed when done</param>
        /// <param name="tgtTable">Target table</param>
        /// <param name="tgtField">Target field</param>
        /// <param name="errorMessage">Error Message</param>
        /// <returns>True if all values were copied</returns>
        public static bool CopyData(DbConnection connection1, string srcTable, string srcField, DbConnection connection2, string tgtTable, string tgtField, out string errorMessage)
        {
            bool returnValue = false;
            errorMessage = String.Empty;
            DbDataReader reader = null;
            int count = 0;

            try
            {
                DbCommand command = connection1.CreateCommand();
                string sql = String.Format(ResourceStrings.GetString(54788), srcField, srcTable);
                command.CommandText = sql;
                reader = command.ExecuteReader();

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        string value = reader[srcField].ToString().Replace("'", "''");
                        string targetSql = String.Format(ResourceStrings.GetString(54810), tgtTable, tgtField, value, srcField, value);

                        using (DbCommand targetCommand = connection2.CreateCommand())
                        {
                            try
                            {
                                targetCommand.CommandText = targetSql;
                                targetCommand.ExecuteNonQuery();
                                count++;
                            }
                            catch (Exception ex)
                            {
                                errorMessage = String.Format(ResourceStrings.GetString(44100), srcTable, srcField, tgtTable, tgtField, ExceptionFormatter.GetExceptionInfo(ex), count.ToString(), GetSafeConnectionString(connection1));
                                return false;
                            }
                        }
                    }
                }

                returnValue = true;
            }
            catch (Exception ex)
            {
                errorMessage = String.Format(ResourceStrings.GetString(45055), srcTable, srcField, tgtTable, tgtField, ExceptionFormatter.GetExceptionInfo(ex), GetSafeConnectionString(connection1));
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }

                if (connection2 != null)
                {
                    connection2.Close();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the connection string without password entries.
        /// </summary>
        private static string GetSafeConnectionString(DbConnection connection)
        {
            if (connection == null)
            {
                return String.Empty;
            }

            try
            {
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
                builder.ConnectionString = connection.ConnectionString;
                builder.Remove("Password");
                builder.Remove("Pwd");
                return builder.ConnectionString;
            }
            catch
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Drops a view. A failure is reported in errorMessage only.
        /// </summary>
        /// <param name="connection">Database connection</param>
        /// <param name="view">View name</param>
        /// <param name="errorMessage">Error Message</param>
        /// <returns>True</returns>
        public static bool DropView(DbConnection connection, string view, ref string errorMessage)
        {
            bool returnValue = true;
            errorMessage = String.Empty;
            DbDataReader reader = null;

            try
            {
                DbCommand command = connection.CreateCommand();
                string sql = String.Empty;
                bool isAccess = IsAccessConnection(connection.ConnectionString);

                if (isAccess)
                {
                    sql = String.Format(ResourceStrings.GetString(44616), view);
                }
                else
                {
                    sql = String.Format(ResourceStrings.GetString(44561), view);
                }

                command.CommandText = sql;
                reader = command.ExecuteReader();
            }
            catch (Exception ex)
            {
                returnValue = true;
                errorMessage = String.Format(ResourceStrings.GetString(44575), view, ExceptionFormatter.GetExceptionInfo(ex));
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Drops a stored procedure. Not supported for Access databases.
        /// </summary>
        /// <param name="connection">Database connection</param>
        /// <param name="sp">Stored procedure name</param>
        /// <param name="errorMessage">Error Message</param>
        /// <returns>False for Access databases; otherwise true</returns>
        public static bool DropStoredProcedure(DbConnection connection, string sp, ref string errorMessage)
        {
            bool returnValue = true;
            errorMessage = String.Empty;
            DbDataReader reader = null;

            try
            {
                DbCommand command = connection.CreateCommand();
                string sql = String.Empty;
                bool isAccess = IsAccessConnection(connection.ConnectionString);

                if (isAccess)
                {
                    return false;
                }

                sql = String.Format(ResourceStrings.GetString(43344), sp);
                command.CommandText = sql;
                reader = command.ExecuteReader();
            }
            catch (Exception ex)
            {
                errorMessage = String.Format(ResourceStrings.GetString(43370), sp, ExceptionFormatter.GetExceptionInfo(ex));
                returnValue = true;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Checks whether a stored procedure exists. Not supported for Access databases.
        /// </summary>
        /// <param name="connection">Database connection</param>
        /// <param name="sp">Stored procedure name</param>
        /// <param name="errorMessage">Error Message</param>
        /// <returns>True if the stored procedure exists or the check failed</returns>
        public static bool StoredProcedureExists(DbConnection connection, string sp, ref string errorMessage)
        {
            bool returnValue = false;
            errorMessage = String.Empty;
            DbDataReader reader = null;

            try
            {
                DbCommand command = connection.CreateCommand();
                string sql = String.Empty;
                bool isAccess = IsAccessConnection(connection.ConnectionString);

                if (isAccess)
                {
                    return false;
                }

                sql = String.Format(ResourceStrings.GetString(43557), sp);
                command.CommandText = sql;
                reader = command.ExecuteReader();

                if (reader.Read())
                {
                    returnValue = true;
                }
            }
            catch (Exception ex)
            {
                errorMessage = String.Format(ResourceStrings.GetString(42380), sp, ExceptionFormatter.GetExceptionInfo(ex));
                returnValue = false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Returns true if the connection string refers to an Access database.
        /// </summary>
        private static bool IsAccessConnection(string connectionString)
        {
            return connectionString.IndexOf(ResourceStrings.GetString(42143)) != -1
                || connectionString.IndexOf(ResourceStrings.GetString(42160)) != -1;
        }

        /// <summary>
        /// Adds a view.
        /// </summary>
        /// <param name="connection">Database connection</param>
        /// <param name="schema">Schema of the view, ignored for Access databases</param>
        /// <param name="viewName">View name</param>
        /// <param name="viewSql">SQL of the view</param>
        /// <param name="errorMessage">Error Message</param>
        /// <returns>True if the view was added</returns>
        public static bool AddView(DbConnection connection, string schema, string viewName, string viewSql, ref string errorMessage)
        {
            bool returnValue = true;
            errorMessage = String.Empty;
            DbDataReader reader = null;

            try
            {
                DbCommand command = connection.CreateCommand();
                string sql = String.Empty;
                bool isAccess = IsAccessConnection(connection.ConnectionString);

                if (isAccess)
                {
                    sql = String.Format(ResourceStrings.GetString(42958), viewName, viewSql);
                }
                else
                {
                    if (String.IsNullOrEmpty(schema))
                    {
                        sql = String.Format(ResourceStrings.GetString(42958), viewName, viewSql);
                    }
                    else
                    {
                        sql = String.Format(ResourceStrings.GetString(42997), schema, viewName, viewSql);
                    }
                }

                command.CommandText = sql;
                reader = command.ExecuteReader();
            }
            catch (Exception ex)
            {
                errorMessage = String.Format(ResourceStrings.GetString(49002), viewName, viewSql, ExceptionFormatter.GetExceptionInfo(ex));
                returnValue = false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Adds or updates a stored procedure and grants the role permission on it. Not supported for Access databases.
        /// </summary>
        /// <param name="connection">Database connection</param>
        /// <param name="schema">Schema</param>
        /// <param name="spName">Stored procedure name</param>
        /// <param name="spSql">SQL that creates or alters the stored procedure</param>
        /// <param name="spRole">Role to grant permission to</param>
        /// <param name="errorMessage">Error Message</param>
        /// <returns>True if the stored procedure was created</returns>
        public static bool AddOrUpdateStoredProcedure(DbConnection connection, string schema, string spName, string spSql, string spRole, ref string errorMessage)
        {
            bool returnValue = true;
            errorMessage = String.Empty;
            DbDataReader reader = null;

            try
            {
                DbCommand command = connection.CreateCommand();
                bool isAccess = IsAccessConnection(connection.ConnectionString);

                if (isAccess)
                {
                    return false;
                }

                command.CommandText = spSql;
                reader = command.ExecuteReader();
                reader.Close();
                GrantPermission(connection, spName, spRole, ref errorMessage);
            }
            catch (Exception ex)
            {
                errorMessage = String.Format(ResourceStrings.GetString(47541), spName, ExceptionFormatter.GetExceptionInfo(ex));
                returnValue = false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Grants a role permission on a database object. Only supported on Windows.
        /// </summary>
        /// <param name="connection">Database connection</param>
        /// <param name="sqlObject">Database object</param>
        /// <param name="spRole">Role</param>
        /// <param name="errorMessage">Error Message</param>
        /// <returns>True if the permission was granted</returns>
        public static bool GrantPermission(DbConnection connection, string sqlObject, string spRole, ref string errorMessage)
        {
            bool returnValue = true;
            errorMessage = String.Empty;
            DbDataReader reader = null;

            try
            {
                if (!IsWindows())
                {
                    return false;
                }

                DbCommand command = connection.CreateCommand();
                OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder(connection.ConnectionString);
                command.CommandText = String.Concat(ResourceStrings.GetString(47415), sqlObject, ResourceStrings.GetString(47314), spRole, ResourceStrings.GetString(47817));
                reader = command.ExecuteReader();
            }
            catch (Exception ex)
            {
                errorMessage = String.Concat(ResourceStrings.GetString(45194), sqlObject, ResourceStrings.GetString(45139), spRole, ResourceStrings.GetString(46025), ExceptionFormatter.GetExceptionInfo(ex), ResourceStrings.GetString(46040));
                returnValue = false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Creates a role. Only supported on Windows.
        /// </summary>
        /// <param name="connection">Database connection</param>
        /// <param name="roleName">Role name</param>
        /// <param name="errorMessage">Error Message</param>
        /// <returns>True if the role was created or a database error was reported</returns>
        public static bool CreateRole(DbConnection connection, string roleName, ref string errorMessage)
        {
            bool returnValue = true;
            errorMessage = String.Empty;
            DbDataReader reader = null;

            try
            {
                if (!IsWindows())
                {
                    return false;
                }

                DbCommand command = connection.CreateCommand();
                OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder(connection.ConnectionString);
                command.CommandText = String.Concat(ResourceStrings.GetString(45834), roleName);
                reader = command.ExecuteReader();
            }
            catch (Exception ex)
            {
                int errorCode = ex.HResult;

                if (errorCode == -2147217900 || errorCode == -2146232060)
                {
                    errorMessage = String.Concat(ResourceStrings.GetString(45776), roleName, ResourceStrings.GetString(45811));
                }
                else
                {
                    errorMessage = String.Concat(ResourceStrings.GetString(45698), roleName, ResourceStrings.GetString(45672), ExceptionFormatter.GetExceptionInfo(ex), ResourceStrings.GetString(45686));
                    returnValue = false;
                }
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Adds the user of the connection to a role. Only supported on Windows.
        /// </summary>
        /// <param name="connection">Database connection</param>
        /// <param name="roleName">Role name</param>
        /// <param name="errorMessage">Error Message</param>
        /// <returns>True if the user was added to the role</returns>
        public static bool AddRoleToCurrentUser(DbConnection connection, string roleName, ref string errorMessage)
        {
            bool returnValue = true;
            errorMessage = String.Empty;
            DbDataReader reader = null;

            try
            {
                if (!IsWindows())
                {
                    return false;
                }

                DbCommand command = connection.CreateCommand();
                OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder(connection.ConnectionString);
                string user = builder[ResourceStrings.GetString(36226)].ToString();
                command.CommandText = String.Concat(ResourceStrings.GetString(36251), roleName, ResourceStrings.GetString(34931), user, ResourceStrings.GetString(34818));
                reader = command.ExecuteReader();
            }
            catch (Exception ex)
            {
                errorMessage = String.Concat(ResourceStrings.GetString(34823), roleName, ResourceStrings.GetString(34857), ExceptionFormatter.GetExceptionInfo(ex), ResourceStrings.GetString(35785));
                returnValue = false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Adds a user to a role. Only supported on Windows.
        /// </summary>
        /// <param name="connection">Database connection</param>
        /// <param name="user">User</param>
        /// <param name="roleName">Role name</param>
        /// <param name="errorMessage">Error Message</param>
        /// <returns>True if the user was added to the role</returns>
        public static bool AddRoleToUser(DbConnection connection, string user, string roleName, ref string errorMessage)
        {
            bool returnValue = true;
            errorMessage = String.Empty;
            DbDataReader reader = null;

            try
            {
                if (!IsWindows())
                {
                    return false;
                }

                DbCommand command = connection.CreateCommand();
                OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder(connection.ConnectionString);
                command.CommandText = String.Concat(ResourceStrings.GetString(35629), roleName, ResourceStrings.GetString(35568), user, ResourceStrings.GetString(35398));
                reader = command.ExecuteReader();
            }
            catch (Exception ex)
            {
                errorMessage = String.Concat(ResourceStrings.GetString(34715), roleName, ResourceStrings.GetString(40232), ExceptionFormatter.GetExceptionInfo(ex), ResourceStrings.GetString(40191));
                returnValue = false;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Conversion of ADO.NET DataTable to XML.
        /// </summary>
        /// <param name="dtBuildSQL">DataTable that needs to be converted to XML</param>
        /// <param name="dsName">Name of the NEW DataSet that needs to be created</param>
        /// <param name="elementName">Name of the element for columns</param>
        /// <returns>XML equal to DataTable</returns>
        /// <remarks>Does not create the DataSetName element or XML declaraton.</remarks>
        public static string ConvertDataTableToXML(DataTable dtBuildSQL, string dsName, string elementName)
        {
            if (dtBuildSQL == null || String.IsNullOrEmpty(dsName))
            {
                return String.Empty;
            }
            else
            {
                DataSet ds = new DataSet(dsName);
                ds.Merge(dtBuildSQL, true, MissingSchemaAction.AddWithKey);
                ds.Tables[0].TableName = elementName;

                StringBuilder sb = new StringBuilder();
                StringWriter sw = new StringWriter(sb);

                foreach (System.Data.DataColumn c in ds.Tables[0].Columns)
                {
                    c.ColumnMapping = System.Data.MappingType.Attribute;
                }

                ds.WriteXml(sw, XmlWriteMode.IgnoreSchema);

                string result = sb.ToString();
                return result;
            }
        }

        /// <summary>
        /// Cuts a SQL value off after the first semicolon that is not inside single quotes.
        /// </summary>
        /// <param name="fieldValue">Value to sanitize</param>
        /// <returns>String of sanitized value</returns>
        public static string SafeSqlLiteral(string fieldValue)
        {
            try
            {
                // http://msdn.microsoft.com/en-us/library/aa224286%28v=SQL.80%29.aspx
                // http://msdn.microsoft.com/en-us/library/aa215639%28v=SQL.80%29.aspx

                int iCounter = 0;
                int iPos = 0;
                int iQuote = 0;
                string str = fieldValue;
                char c;

                const char QUOTE = (char)39; // single quote

                while (iCounter < str.Length)
                {
                    c = str[iCounter];
                    iPos++;

                    if (c == QUOTE)
                    {
                        if ((iQuote == 0))
                        {
                            iQuote++;
                        }
                        else
                        {
                            iQuote--;
                        }
                    }                    

                    if (c == (char)59)
                    {
                        if ((iQuote == 0))
                        {
                            return fieldValue.Substring(0, iPos);
                        }
                    }

                    iCounter++;
                }
            }
            catch
            {
                return fieldValue;
            }

            return fieldValue;
        }

        /// <summary>
        /// Processes a filter by sanitizing it for SQL and fixing date formats if requested.
        /// </summary>
        /// <param name="filter">Filter clause</param>
        /// <param name="safeLiteral">Use safe literal escaping</param>
        /// <param name="fixDateFormat">If true, try to fix date format</param>
        /// <param name="errorMessage">Error Message</param>
        /// <returns>Processed filter string</returns>
        public static string ProcessFilter(string filter, bool safeLiteral, bool fixDateFormat, out string errorMessage)
        {
            errorMessage = String.Empty;

            if (String.IsNullOrEmpty(filter))
            {
                return filter;
            }
            else
            {
                string returnValue;
                string sFilter = (safeLiteral == true) ? SafeSqlLiteral(filter) : filter;

                if (fixDateFormat == true)
                {
                    try
                    {
                        var arr = new[] { ResourceStrings.GetString(39936), ResourceStrings.GetString(39958), ResourceStrings.GetString(39966), ResourceStrings.GetString(39990), ResourceStrings.GetString(39995), ResourceStrings.GetString(40923), ResourceStrings.GetString(39815), ResourceStrings.GetString(39837), ResourceStrings.GetString(39840), ResourceStrings.GetString(39844),
                        ResourceStrings.GetString(39848), ResourceStrings.GetString(39854), ResourceStrings.GetString(39860), ResourceStrings.GetString(39748), ResourceStrings.GetString(39758), ResourceStrings.GetString(39763), ResourceStrings.GetString(39767), ResourceStrings.GetString(39769) };
                        string[] s = sFilter.Split(arr, StringSplitOptions.RemoveEmptyEntries);

                        for (int i = 0; i < s.Length; i++)
                        {
                            string val = s[i].Trim();
                            if (val.StartsWith(ResourceStrings.GetString(39718)))
                            {
                                string cleanDate = val.Replace(ResourceStrings.GetString(39718), "");
                                if (!String.IsNullOrEmpty(cleanDate) && Char.IsNumber(cleanDate[0]))
                                {
                                    string newDate = String.Empty;
                                    if (FixDateFormat(cleanDate, ref newDate))
                                    {
                                        sFilter = sFilter.Replace(cleanDate, newDate);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        errorMessage = String.Format(ResourceStrings.GetString(38067), filter, ExceptionFormatter.GetExceptionInfo(e));
                    }
                }
                returnValue = sFilter;
                return returnValue;
            }
        }

        /// <summary>        
        /// Tries to parse the input date string using known formats; replaces '.' with ':' and '-' with '/'.
        /// </summary>
        /// <param name="date">Date string</param>
        /// <param name="newDate">Constructed date</param>
        /// <returns>True if a format was applied.</returns>
        public static bool FixDateFormat(string date, ref string newDate)
        {
            string expectedFormat = "dd/MM/yyyy HH:mm:ss";

            try
            {
                // first try to parse with default date format
                DateTime s = DateTime.ParseExact(date, expectedFormat, System.Globalization.CultureInfo.CurrentCulture);
                return false;
            }
            catch 
            {
                // was default that did not work 
                newDate = date.Replace('.', ':');
                try
                {
                    DateTime s = DateTime.ParseExact(newDate, expectedFormat, System.Globalization.CultureInfo.CurrentCulture);
                    return true;
                }
                catch
                {
                }

                newDate = newDate.Replace('-', '/');
                try
                {
                    DateTime s = DateTime.ParseExact(newDate, expectedFormat, System.Globalization.CultureInfo.CurrentCulture);
                    return true;
                }
                catch { }
            }
            return false;
        }

        /// <summary>
        /// Returns true if Windows
        /// </summary>
        /// <returns>True if running Windows; otherwise false</returns>
        public static bool IsWindows()
        {
            bool returnValue;
            returnValue = ElevationCheck.IsWindows();
            return returnValue;
        }
    }
}
