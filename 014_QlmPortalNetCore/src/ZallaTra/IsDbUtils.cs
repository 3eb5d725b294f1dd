/*
 * Static helpers that run schema-change and lookup statements (columns, views, stored procedures,
 * roles, grants) on an open DbConnection, and format filter text and DataTables. The
 * command-running methods share one pattern: they reset errorMessage, build SQL text, get a
 * command from ZallaTraFactory.CreateCommand, run it through ZallaTraFactory.ExecuteReader and
 * close any reader in finally. Failures are caught and reported through the bool result and the
 * ref errorMessage, not thrown. isPostgres picks between PostgreSQL and SQL Server syntax by
 * looking at the connection string, and the role and grant methods return false on non-Windows
 * hosts before sending anything. ProcessFilter passes filter text through SafeSqlLiteral and then
 * FixDateFormat.
 */
using System;
using System.Text;
using System.Data.Common;

using System.Data.OleDb;

namespace ZallaTra
{
    public class IsDbUtils
    {
        /// <summary>
        /// Adds a column by formatting table, column and type straight into ALTER TABLE ... ADD
        /// with no escaping, so callers pass ready-made identifiers and type text such as
        /// NVARCHAR(50). Returns true with an empty errorMessage when the command runs, or false
        /// with the exception text otherwise.
        /// </summary>
        public static bool AddColumn(DbConnection connection, string table, string column, string type, ref string errorMessage)
        {
            bool ret = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand comm = ZallaTraFactory.CreateCommand(connection);
                string sql = string.Format("ALTER TABLE {0} ADD {1} {2}", table, column, type);
                comm.CommandText = sql;
                // The statement returns no rows; the reader is held only so the finally block can
                // close it and free the connection for the next command.
                reader = ZallaTraFactory.ExecuteReader(comm);                
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("خطای پشتیبانی سازی ستون {0} در جدول {1} به دلیل {2}", column, table, ex.Message);
                ret = false;
            }
            finally
            {
                if(reader != null)
                    reader.Close();
            }
            return ret;
        }
        /// <summary>
        /// Sends the script text exactly as given, so it may hold several statements if the
        /// provider allows them. The error message embeds the whole script, which can make it long.
        /// </summary>
        public static bool ExecuteScript(DbConnection connection, string script, ref string errorMessage)
        {
            bool ret = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand comm = ZallaTraFactory.CreateCommand(connection);                
                comm.CommandText = script;
                reader = ZallaTraFactory.ExecuteReader(comm);                
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("خطای در هنگام اجرای اسکریپت {0} به دلیل {1}", script, ex.Message);
                ret = false;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return ret;
        }
        /// <summary>
        /// Same pattern as AddColumn but with DROP COLUMN; table and column are again inserted
        /// without escaping.
        /// </summary>
        public static bool RemoveColumn(DbConnection connection, string table, string column, ref string errorMessage)
        {
            bool ret = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand comm = ZallaTraFactory.CreateCommand(connection);
                string sql = string.Format("ALTER TABLE {0} DROP COLUMN {1}", table, column);
                comm.CommandText = sql;
                reader = ZallaTraFactory.ExecuteReader(comm);

            }
            catch (Exception ex)
            {
                errorMessage = string.Format("خطای برداشتن ستون {0} از جدول {1} به دلیل {2}", column, table, ex.Message);
                ret = false;
            }
            finally
            {

                if (reader != null)
                    reader.Close();
            }
            return ret;
        }
        /// <summary>
        /// Checks SQL Server's SYSCOLUMNS catalog for a row whose NAME equals the column and whose
        /// ID equals Object_ID of the table. Both values go inside quoted literals, so they pass
        /// through EscapeLiteral first; for example the column O'Neil becomes O''Neil in the SQL. A
        /// failed query yields false, the same as a missing column, and only errorMessage tells the
        /// two apart.
        /// </summary>
        public static bool ColumnExists(DbConnection connection, string table, string column, ref string errorMessage)
        {
            bool ret = false;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand comm = ZallaTraFactory.CreateCommand(connection);
                string sql = string.Format(@"select [NAME] From SYSCOLUMNS WHERE ([NAME]='{0}' And [ID] = Object_ID('{1}'))", EscapeLiteral(column), EscapeLiteral(table));
                comm.CommandText = sql;
                reader = ZallaTraFactory.ExecuteReader(comm);
                // Any single returned row is enough to prove the column exists; the column value
                // is never read.
                if (reader.Read())
                {
                    ret = true;
                }

            }
            catch (Exception ex)
            {
                errorMessage = string.Format("خطای پشتیبانی سازی ستون {0} در جدول {1} به دلیل {2}", column, table, ex.Message);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
            return ret;
        }

        /// <summary>
        /// Builds DROP VIEW IF EXISTS, so a view that is already gone is not an error. On
        /// PostgreSQL the name is used as given; on SQL Server it is escaped, bracketed and
        /// qualified with the dbo schema.
        /// </summary>
        public static bool DropView(DbConnection connection, string view, ref string errorMessage)
        {
            bool ret = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand comm = ZallaTraFactory.CreateCommand(connection);
                string sql = string.Empty;
                if (isPostgres(connection.ConnectionString))
                {
                    sql = string.Format("DROP VIEW IF EXISTS {0}", view);
                }
                else
                {
                    sql = string.Format("DROP VIEW IF EXISTS [dbo].[{0}]", EscapeIdentifier(view));
                }                
                comm.CommandText = sql;
                reader = ZallaTraFactory.ExecuteReader(comm);
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("خطای در هنگام برداشتن نمایه {0} به دلیل {1}", view, ex.Message);
                ret = true;
            }
            finally
            {

                if (reader != null)
                    reader.Close();
            }
            return ret;
        }
        /// <summary>
        /// SQL Server only: on a PostgreSQL connection it returns false before running anything,
        /// leaving errorMessage empty. Otherwise it drops [dbo].[sp] if present, with ] doubled
        /// inside the name.
        /// </summary>
        public static bool DropStoredProcedure(DbConnection connection, string sp, ref string errorMessage)
        {
            bool ret = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand comm = ZallaTraFactory.CreateCommand(connection);
                string sql =string.Empty ;
                if (isPostgres(connection.ConnectionString))
                {
                    // The return inside try still runs the finally block; reader is null at this
                    // point, so nothing is closed.
                    return false;
                }
                else
                {
                    sql = string.Format("DROP Procedure IF EXISTS [dbo].[{0}]", EscapeIdentifier(sp));
                }
                comm.CommandText = sql;
                reader = ZallaTraFactory.ExecuteReader(comm);
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("خطای در هنگام برداشتن رویه ذخیره شده {0} به دلیل {1}", sp, ex.Message);
                ret = true;
            }
            finally
            {

                if (reader != null)
                    reader.Close();
            }
            return ret;
        }
        /// <summary>
        /// Looks up SYSOBJECTS for a row with the given name and TYPE 'P', which is SQL Server's
        /// type code for stored procedures. PostgreSQL connections and query errors both give
        /// false.
        /// </summary>
        public static bool StoredProcedureExists(DbConnection connection, string sp, ref string errorMessage)
        {
            bool ret = false;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand comm = ZallaTraFactory.CreateCommand(connection);
                string sql = string.Empty;
                if (isPostgres(connection.ConnectionString))
                {
                    return false;
                }
                else
                {
                    sql = string.Format(@"select [NAME] From SYSOBJECTS WHERE ([NAME]='{0}' AND [TYPE]='P')", EscapeLiteral(sp));
                }
                comm.CommandText = sql;
                reader = ZallaTraFactory.ExecuteReader(comm);
                // The loop stops after the first row, so it acts as a single Read check.
                while (reader.Read())
                {
                    ret = true;
                    break;
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("خطای در هنگام چک کردن وجود سازی رویه ذخیره شده {0} به دلیل {1}", sp, ex.Message);
                ret = false;
            }
            finally
            {

                if (reader != null)
                    reader.Close();
            }
            return ret;
        }
        /// <summary>
        /// Detection is a case-sensitive substring test for exactly two spellings, Npgsql and
        /// NpgSql; any other casing of the text is treated as SQL Server.
        /// </summary>
        private static bool isPostgres(string connectionString)
        {
            if (connectionString.IndexOf("Npgsql")!=-1 ||connectionString.IndexOf("NpgSql")!=-1)
                return true;
            return false;
        }
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal; null passes
        /// through unchanged.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// Doubles each closing bracket so the value can sit inside [...] as a SQL Server
        /// identifier; for example a]b becomes a]]b.
        /// </summary>
        private static string EscapeIdentifier(string value)
        {
            return value == null ? null : value.Replace("]", "]]");
        }
        /// <summary>
        /// DATABASE_PRINCIPAL_ID returns NULL for an unknown principal, which reaches the code as
        /// DBNull, so a non-null, non-DBNull result means the role exists. Any exception is also
        /// read as not existing. Unlike the other helpers it calls ExecuteScalar on the command
        /// directly instead of going through the factory.
        /// </summary>
        private static bool RoleExists(DbConnection connection, string roleName)
        {
            try
            {
                DbCommand comm = ZallaTraFactory.CreateCommand(connection);
                comm.CommandText = "SELECT DATABASE_PRINCIPAL_ID(N'" + EscapeLiteral(roleName) + "')";
                object result = comm.ExecuteScalar();
                return result != null && result != DBNull.Value;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// On PostgreSQL, or on SQL Server with no schema, the view name is used unescaped and
        /// unqualified. When a schema is given on SQL Server, both parts are escaped and bracketed,
        /// as in [sales].[v1]. viewSql is always appended as given after AS.
        /// </summary>
        public static bool AddView(DbConnection connection, string schema, string viewName, string viewSql, ref string errorMessage)
        {
            bool ret = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand comm = ZallaTraFactory.CreateCommand(connection);
                string sql = string.Empty;
                if (isPostgres(connection.ConnectionString))
                {
                    sql = string.Format("CREATE VIEW {0} AS {1}", viewName, viewSql);
                }
                else
                {
                    if (string.IsNullOrEmpty(schema))
                    {
                        sql = string.Format("CREATE VIEW {0} AS {1}", viewName, viewSql);
                    }
                    else
                    {
                        sql = string.Format("CREATE VIEW [{0}].[{1}] AS {2}", EscapeIdentifier(schema), EscapeIdentifier(viewName), viewSql);
                    }
                }
                
                comm.CommandText = sql;
                reader = ZallaTraFactory.ExecuteReader(comm);

            }
            catch (Exception ex)
            {
                errorMessage = string.Format("خطای پشتیبانی سازی نمایه {0} با عبارت انتخاب {1} به دلیل {2}", viewName, viewSql, ex.Message);
                ret = false;
            }
            finally
            {

                if (reader != null)
                    reader.Close();
            }
            return ret;
        }        
        /// <summary>
        /// spSql must be the full statement (for example CREATE or ALTER PROCEDURE); it is run as
        /// given and spName is used only for the grant and the error text. PostgreSQL connections
        /// return false with an empty errorMessage.
        /// </summary>
        public static bool AddOrUpdateStoredProcedure(DbConnection connection, string schema, string spName, string spSql, string spRole, ref string errorMessage)
        {
            bool ret = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                DbCommand comm = ZallaTraFactory.CreateCommand(connection);

                string sql = string.Empty;
                if (isPostgres(connection.ConnectionString))
                {
                    return false;
                }
                else
                {
                    sql = spSql;
                }
                comm.CommandText = sql;
                reader = ZallaTraFactory.ExecuteReader(comm);
                // The reader is closed before granting because the grant runs on the same
                // connection, and ADO.NET connections commonly refuse a new command while a reader
                // is still open on them.
                reader.Close();
                // GrantPermission first clears errorMessage and then fills it only on failure, so
                // after a successful procedure statement errorMessage describes the grant. Its
                // bool result is ignored, so ret stays true whatever the grant does.
                GrantPermission(connection, spName, spRole, ref errorMessage);
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("خطای پشتیبانی سازی رویه ذخیره شده {0} به دلیل {1}", spName, ex.Message);
                ret = false;
            }
            finally
            {

                if (reader != null)
                    reader.Close();
            }
            return ret;
        }
        /// <summary>
        /// Grants EXEC on the object to the role, with both names escaped and bracketed. On
        /// non-Windows hosts it returns false with an empty errorMessage and sends nothing.
        /// </summary>
        public static bool GrantPermission(DbConnection connection, string sqlObject, string spRole, ref string errorMessage)
        {
            bool ret = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                if (IsDbUtils.IsWindows() == false)
                {
                    return false;
                }
                DbCommand comm = ZallaTraFactory.CreateCommand(connection);
                // The connection string is parsed with the OLE DB builder here, but the parsed
                // value is not used further in this method.
                var cnnString = new OleDbConnectionStringBuilder(connection.ConnectionString);
                string sql = string.Format("Grant EXEC on [{0}] to [{1}]", EscapeIdentifier(sqlObject), EscapeIdentifier(spRole));
                comm.CommandText = sql;
                reader = ZallaTraFactory.ExecuteReader(comm);

            }
            catch (Exception ex)
            {
                errorMessage = string.Format("خطای پشتیبانی سازی دسترسی بر روی رویه ذخیره شده {0} به {1} به دلیل {2}", sqlObject, spRole, ex.Message);
                ret = false;
            }
            finally
            {

                if (reader != null)
                    reader.Close();
            }
            return ret;
        }
        /// <summary>
        /// Creates a role by name, escaped and bracketed. Non-Windows hosts return false without
        /// running SQL.
        /// </summary>
        public static bool CreateRole(DbConnection connection, string roleName, ref string errorMessage)
        {
            bool ret = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                if (IsDbUtils.IsWindows() == false)
                {
                    return false;
                }
                DbCommand comm = ZallaTraFactory.CreateCommand(connection);
                var cnnString = new OleDbConnectionStringBuilder(connection.ConnectionString);
                string sql = "Create Role [" + EscapeIdentifier(roleName) + "]";
                comm.CommandText = sql;
                reader = ZallaTraFactory.ExecuteReader(comm);
            }
            catch (Exception ex)
            {
                // When creation fails with either of two specific HRESULT values and RoleExists
                // then confirms the role is present, the call counts as success with an
                // informational message. Any other failure returns false.
                int hr = System.Runtime.InteropServices.Marshal.GetHRForException(ex);
                if ((hr == -2146232060 || hr == -2146233079) && RoleExists(connection, roleName))
                {
                    errorMessage = "نقش " + roleName + " قبلا پشتیبانی سازی شده است";
                    ret = true;
                }
                else
                {
                    errorMessage = "خطای پشتیبانی سازی نقش " + roleName + " به دلیل " + ex.Message;
                    ret = false;
                }
            }
            finally
            {

                if (reader != null)
                    reader.Close();
            }
            return ret;
        }
        /// <summary>
        /// The member name is read from the User Id key of the connection string, parsed with the
        /// OLE DB builder. An exception while reading it, or a null value, ends in the catch block
        /// and returns false. Both names are escaped and bracketed before being passed to
        /// sp_addrolemember.
        /// </summary>
        public static bool AddRoleToCurrentUser(DbConnection connection, string roleName, ref string errorMessage)
        {
            bool ret = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                if (IsDbUtils.IsWindows() == false)
                {
                    return false;
                }
                DbCommand comm = ZallaTraFactory.CreateCommand(connection);
                var cnnString = new OleDbConnectionStringBuilder(connection.ConnectionString);
                string userName = cnnString["User Id"].ToString();

                string sql = "exec sp_addrolemember [" + EscapeIdentifier(roleName) + "], [" + EscapeIdentifier(userName) + "]";                
                comm.CommandText = sql;
                reader = ZallaTraFactory.ExecuteReader(comm);
            }
            catch (Exception ex)
            {
                errorMessage = "خطای در هنگام افزودن نقش " + roleName + "  به دلیل " + ex.Message;
                ret = false;
            }
            finally
            {

                if (reader != null)
                    reader.Close();
            }
            return ret;
        }
        /// <summary>
        /// Same as AddRoleToCurrentUser, except the member name is supplied by the caller.
        /// </summary>
        public static bool AddRoleToUser(DbConnection connection, string user, string roleName, ref string errorMessage)
        {
            bool ret = true;
            errorMessage = string.Empty;
            DbDataReader reader = null;
            try
            {
                if (IsDbUtils.IsWindows() == false)
                {
                    return false;
                }
                DbCommand comm = ZallaTraFactory.CreateCommand(connection);
                var cnnString = new OleDbConnectionStringBuilder(connection.ConnectionString);
                string sql = "exec sp_addrolemember [" + EscapeIdentifier(roleName) + "], [" + EscapeIdentifier(user) + "]";
                comm.CommandText = sql;
                reader = ZallaTraFactory.ExecuteReader(comm);
            }
            catch (Exception ex)
            {
                errorMessage = "خطای در هنگام افزودن نقش " + roleName + "  به دلیل " + ex.Message;
                ret = false;
            }
            finally
            {

                if (reader != null)
                    reader.Close();
            }
            return ret;
        }

        /// <summary>
        /// Returns the table's rows as attribute-style XML with no schema. dsName becomes the root
        /// element and elementName each row element. For example, a table with columns Id and Name,
        /// dsName Root and elementName Row gives output like &lt;Root&gt;&lt;Row Id="1" Name="a"
        /// /&gt;&lt;/Root&gt;. A null table or an empty dsName returns an empty string.
        /// </summary>
        public static string ConvertDataTableToXML(System.Data.DataTable dtBuildSQL, string dsName, string elementName)
        {
            if (dtBuildSQL == null || string.IsNullOrEmpty(dsName))
            {
                return string.Empty;
            }
            System.Data.DataSet dsBuildSQL;
            dsBuildSQL = new System.Data.DataSet(dsName);
            // Merging into an empty DataSet gives it a table at index 0, which the following lines
            // rename and remap; AddWithKey also brings over primary key information.
            dsBuildSQL.Merge(dtBuildSQL, true, System.Data.MissingSchemaAction.AddWithKey);
            StringBuilder sb;
            System.IO.StringWriter writer;
            sb = new StringBuilder();
            writer = new System.IO.StringWriter(sb);
            dsBuildSQL.Tables[0].TableName = elementName;
            foreach(System.Data.DataColumn col in dsBuildSQL.Tables[0].Columns)
            {
                // Attribute mapping makes each column an XML attribute of the row element instead
                // of a child element.
                col.ColumnMapping = System.Data.MappingType.Attribute;
            }
            dsBuildSQL.WriteXml(writer, System.Data.XmlWriteMode.IgnoreSchema);
            string ret = sb.ToString();
            return ret;
        }
        //****************** Secure String *************************
        public static string SafeSqlLiteral(string fieldValue)
        {
            try
            {
                // Cuts the text just after the first semicolon that is outside single quotes and
                // keeps that semicolon. Each quote toggles apos_counter between 0 and 1, so quoted
                // regions are skipped. For example, a=1;b=2 becomes a=1;, while name='x;y' stays
                // whole. A null input throws inside try, is caught, and null is returned.
                char[] forbidden_chars = new char[] { '\'' };
                string low_case_fields_values = fieldValue;
                char[] field_chars;
                int ind, apos_counter;
                ind = 0;
                apos_counter = 0;
                field_chars = low_case_fields_values.ToCharArray();
                while (ind < field_chars.Length)
                {
                    // ind is incremented before the checks, so field_chars[ind - 1] is the current
                    // character and Substring(0, ind) includes the semicolon.
                    ind++;
                    if (field_chars[ind - 1] == '\'')
                    {
                        if (apos_counter == 0)
                        {
                            apos_counter++;
                        }
                        else
                        {
                            apos_counter--;
                        }
                    }
                    if (field_chars[ind - 1] == ';')
                    {
                        if (apos_counter == 0)
                        {
                            return low_case_fields_values.Substring(0, ind);
                        }
                    }
                }
            }
            catch
            {
            }
            return fieldValue;
        }
        /// <summary>
        /// Null or empty filters are returned unchanged with no error. With fixDateFormat set,
        /// quoted values that start with a digit are rewritten to MM/dd/yyyy when FixDateFormat can
        /// repair them, and the rewrite replaces every occurrence of the old text in the whole
        /// filter.
        /// </summary>
        public static string ProcessFilter(string filter, bool safeLiteral, bool fixDateFormat, out string errorMessage)
        {
            errorMessage = string.Empty;
            if (string.IsNullOrEmpty(filter))
            {
                return filter;
            }
            string ret = safeLiteral ? SafeSqlLiteral(filter) : filter;
            if (fixDateFormat == true)
            {
                try
                {
                    string[] seps = new string[] { "=", ">", "<", ">=", "<=", "!=", "eq", "neq", "gt", "ge", "lt", "le", "between", "in", "contains" };
                    // Splitting is done on a lowercased copy, but the replace below works on ret
                    // in its original case; date text is digits and separators, so case does not
                    // matter there. Word separators such as in and le also split inside longer
                    // words, which only creates extra parts that fail the quote test.
                    var parts = ret.ToLower().Split(seps, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < parts.Length; i++)
                    {
                        string item = parts[i].Trim();
                        // Example: for Day = '03/ 5/2024' the part after = trims to '03/ 5/2024'.
                        // The quotes are removed, FixDateFormat returns 03/05/2024, and that
                        // replaces 03/ 5/2024 in ret.
                        if (item.StartsWith("'"))
                        {
                            string date = item.Replace("'", "");
                            if (!string.IsNullOrEmpty(date) && char.IsDigit(date[0]))
                            {
                                string newDate = string.Empty;
                                if (FixDateFormat(date, ref newDate))
                                {
                                    ret = ret.Replace(date, newDate);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorMessage = string.Format("خطا در هنگام تنظیم عبارت فیلتر {0} به دلیل {1}", filter, ex.Message);
                }
            }
            return ret;
        }
        /// <summary>
        /// Returns true only when newDate holds a repaired value that parses as MM/dd/yyyy under
        /// the invariant culture. A date that already parses returns false, so callers leave it as
        /// it is.
        /// </summary>
        public static bool FixDateFormat(string date, ref string newDate)
        {
            bool ret = false;
            string orignalDate = date;
            string tst = string.Format("Original Date:{0}", date);
            string format = "MM/dd/yyyy";
            try
            {
                DateTime parsed = DateTime.ParseExact(date, format, System.Globalization.CultureInfo.InvariantCulture);
                return false;
            }
            catch
            {
            }
            // First repair: each ٫ becomes /, so 03٫05٫2024 becomes 03/05/2024 and succeeds at the
            // next parse.
            newDate = date.Replace('٫', '/');
            try
            {
                string tst1 = string.Format("Original Date:{0}", newDate);
                string tst2 = string.Format("New Date:{0} Original {1}", orignalDate, newDate);
                DateTime parsed = DateTime.ParseExact(newDate, format, System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            catch
            {
            }
            // Second repair, applied on top of the first: spaces become zeros, so 03/ 5/2024
            // becomes 03/05/2024. If this still fails to parse, the result is false and newDate
            // keeps the partly repaired text.
            newDate = newDate.Replace(' ', '0');
            try
            {
                DateTime parsed = DateTime.ParseExact(newDate, format, System.Globalization.CultureInfo.InvariantCulture);
                ret = true;
            }
            catch
            {
                return false;
            }
            return ret;
        }
        /// <summary>
        /// Answers from the running operating system through OperatingSystem.IsWindows; the role
        /// and grant helpers use it to decide whether to run at all.
        /// </summary>
        public static bool IsWindows()
        {
            return System.OperatingSystem.IsWindows();
        }
    }
}
