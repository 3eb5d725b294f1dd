/*
 * Static helpers run schema changes, role and permission commands and small data copies against a
 * caller-supplied DbConnection, and convert tables and filter strings. Every database method
 * builds a command through ZallaTraFactory, runs it as a reader, and closes that reader in its
 * finally block. Each one reports failure through a bool return plus an errorMessage parameter,
 * which it first resets to empty. Critical tests the connection string, and several methods use it
 * to skip work or pick a schema. The Windows-only helpers return false elsewhere before they touch
 * the connection.
 */
namespace ZallaTra;
using System;
using System.Data;
using System.Data.Common;

using System.Globalization;
using System.IO;
using System.Text;

/// <summary>
/// Stateless holder of static database and text helpers; none of them opens the connection it is
/// given, so callers must pass one that is ready for commands.
/// </summary>
public class IsDbUtils
{

    #region DB Schema Functions
    /// <summary>
    /// Runs ALTER TABLE ... ADD with table, column and type pasted in verbatim, so type must be a
    /// complete SQL type such as "nvarchar(50) NULL".
    /// </summary>
    public static bool AddColumn(DbConnection connection, string table, string column, string type, ref string errorMessage)
    {
        bool suc = true;
        errorMessage = string.Empty;
        DbDataReader rdr = null;
        try
        {
            DbCommand cmd = ZallaTraFactory.CreateCommand(connection);
            string sql = $"ALTER TABLE {table} ADD {column} {type} ";
            cmd.CommandText = sql;
            // DDL is run through ExecuteReader rather than a non-query call; the reader it returns
            // is only closed in finally.
            rdr = ZallaTraFactory.ExecuteReader(cmd);
            suc = true;
        }
        catch (Exception ex)
        {
            errorMessage = $"Error al añadir columna {column} a la tabla {table} :" + ex.Message;
            suc = false;
        }
        finally
        {
            if (rdr != null)
                rdr.Close();
        }
        return suc;
    }
    /// <summary>
    /// Runs any SQL text as given, and the whole script is copied into errorMessage when it fails.
    /// </summary>
    public static bool ExecuteScript(DbConnection connection, string script, ref string errorMessage)
    {
        bool suc = true;
        errorMessage = string.Empty;
        DbDataReader rdr = null;
        try
        {
            DbCommand cmd = ZallaTraFactory.CreateCommand(connection);
            cmd.CommandText = script;
            rdr = ZallaTraFactory.ExecuteReader(cmd);
        }
        catch (Exception ex)
        {
            errorMessage = $"ERROR executing script ‘{script}’: " + ex.Message;
            suc = false;
        }
        finally
        {
            if (rdr != null)
                rdr.Close();
        }
        return suc;
    }
    /// <summary>
    /// Mirror of AddColumn using ALTER TABLE ... DROP COLUMN; the column name is not quoted or
    /// checked.
    /// </summary>
    public static bool RemoveColumn(DbConnection connection, string table, string column, ref string errorMessage)
    {
        bool suc = true;
        errorMessage = string.Empty;
        DbDataReader rdr = null;
        try
        {
            DbCommand cmd = ZallaTraFactory.CreateCommand(connection);
            string sql = $"ALTER TABLE {table} DROP COLUMN  {column} ";
            cmd.CommandText = sql;
            rdr = ZallaTraFactory.ExecuteReader(cmd);
        }
        catch (Exception ex)
        {
            errorMessage = $"Error al remover columna {column} de la tabla {table} :" + ex.Message;
            suc = false;
        }
        finally
        {
            if (rdr != null)
                rdr.Close();
        }
        return suc;
    }
    /// <summary>
    /// Existence is inferred: if the probe query runs, the column is taken to exist. Any exception,
    /// whether a missing column, a missing table or a connection problem, gives false with the
    /// reason in errorMessage.
    /// </summary>
    public static bool ColumnExists(DbConnection connection, string table, string column, ref string errorMessage)
    {
        bool suc = false;
        errorMessage = string.Empty;
        DbDataReader rdr = null;
        try
        {

            DbCommand cmd = ZallaTraFactory.CreateCommand(connection);
            // TOP is SQL Server syntax, so on other engines this probe fails and the column is
            // reported as absent.
            string sql = $"SELECT TOP 1 {column} FROM {table}";
            cmd.CommandText = sql;
            rdr = ZallaTraFactory.ExecuteReader(cmd);
            suc = true;
        }
        catch (Exception ex)
        {
            errorMessage = $"Error al verificar la existencia de la columna {column} en la tabla {table}: {ex.Message}";
        }
        finally
        {
            if (rdr != null)
                rdr.Close();
        }
        return suc;
    }

    /// <summary>
    /// Streams every value of srcField from srcTable on connection1, and for each row issues one
    /// UPDATE on connection2. That UPDATE sets tgtField to the value in rows whose srcField already
    /// equals it. connection2 is closed in finally on every exit, including early returns, so it
    /// cannot be reused afterwards without reopening.
    /// </summary>
    public static bool CopyData(DbConnection connection1, string srcTable, string srcField,
                                DbConnection connection2, string tgtTable, string tgtField,
                                out string errorMessage)
    {

        bool ret = false;
        errorMessage = string.Empty;
        string select;
        string update;
        string val;
        DbDataReader rdr = null;
        long cnt = 0;
        try
        {

            DbCommand cmd = ZallaTraFactory.CreateCommand(connection1);
            select = $"SELECT {srcField} FROM {srcTable}";
            cmd.CommandText = select;
            rdr = ZallaTraFactory.ExecuteReader(cmd);
            cnt = 0;
            if (rdr.HasRows)
            {
                while (rdr.Read())
                {
                    // A DBNull value becomes an empty string through ToString, so those rows
                    // update target rows whose srcField is ''.
                    val = rdr[srcField].ToString();
                    // Single quotes are doubled so the value stays one SQL string literal, e.g.
                    // O'Neil becomes 'O''Neil'.
                    string safeVal = val.Replace("'", "''");
                    update = $" UPDATE {tgtTable} SET  {tgtField} = '{safeVal}' WHERE  {srcField} = '{safeVal}'";
                    using (var cmd1 = ZallaTraFactory.CreateCommand(connection2))
                    {
                        try
                        {
                            cmd1.CommandText = update;
                            // cnt is incremented before execution, so the Lines figure in an error
                            // message counts the failing update too.
                            cnt++;
                            cmd1.ExecuteNonQuery();
                        }
                        catch (Exception ex)
                        {

                            errorMessage = $"ERROR al copiar los datos de {srcTable}.{srcField} a  {tgtTable}.{tgtField}\n {ex.Message} Lines:{cnt}\n {connection1.ConnectionString}";
                            // The first failed update stops the whole copy; earlier updates
                            // already executed on connection2 stay applied.
                            return false;
                        }
                    }
                }
            }
            ret = true;
        }
        catch (Exception ex)
        {
            errorMessage = $"ERROR al copiar los datos de {srcTable}.{srcField} a  {tgtTable}.{tgtField}\n {ex.Message}\n {connection1.ConnectionString} ";
        }
        finally
        {
            if (rdr != null)
                rdr.Close();
            if (connection2 != null)
                connection2.Close();
        }
        return ret;
    }
    /// <summary>
    /// On a Critical connection the view name is prefixed with IsDBConstants.criticalDBSchema;
    /// otherwise it is used as given.
    /// </summary>
    public static bool DropView(DbConnection connection, string view, ref string errorMessage)
    {
        bool suc = true;
        errorMessage = string.Empty;
        DbDataReader rdr = null;
        try
        {
            DbCommand cmd = ZallaTraFactory.CreateCommand(connection);
            string sql = string.Empty;
            if (Critical(connection.ConnectionString))
                sql = $"DROP VIEW {IsDBConstants.criticalDBSchema}.{view}";
            else
                sql = $"DROP VIEW {view}";
            cmd.CommandText = sql;
            rdr = ZallaTraFactory.ExecuteReader(cmd);
        }
        catch (Exception ex)
        {
            errorMessage = $"Error al eliminar la vista {view} : {ex.Message}";
            suc = true;
        }
        finally
        {
            if (rdr != null)
                rdr.Close();
        }
        return suc;
    }
    public static bool DropStoredProcedure(DbConnection connection, string sp, ref string errorMessage)
    {
        bool suc = true;
        errorMessage = string.Empty;
        DbDataReader rdr = null;
        try
        {
            DbCommand cmd = ZallaTraFactory.CreateCommand(connection);
            string sql = string.Empty;
            if (Critical(connection.ConnectionString))
                return false;
            else
                sql = $"DROP PROCEDURE {IsDBConstants.criticalDBSchema}.{sp}";
            cmd.CommandText = sql;
            rdr = ZallaTraFactory.ExecuteReader(cmd);
        }
        catch (Exception ex)
        {
            errorMessage = $"Error al eliminar el sp {sp} : {ex.Message}";
            suc = true;
        }
        finally
        {
            if (rdr != null)
                rdr.Close();
        }

        return suc;
    }
    /// <summary>
    /// Looks the procedure up by name in sysobjects, filtered to type 'p' and erased = '0', with
    /// the name quote-doubled. Critical connections return false without querying.
    /// </summary>
    public static bool StoredProcedureExists(DbConnection connection, string sp, ref string errorMessage)
    {
        bool suc = false;
        errorMessage = string.Empty;
        DbDataReader rdr = null;
        try
        {
            DbCommand cmd = ZallaTraFactory.CreateCommand(connection);
            string sql = string.Empty;
            if (Critical(connection.ConnectionString))
                return false;
            else
                sql = $"SELECT * FROM sysobjects WHERE type='p' AND erased = '0' AND name='{sp?.Replace("'", "''")}'";
            cmd.CommandText = sql;
            rdr = ZallaTraFactory.ExecuteReader(cmd);
            // Reading a single row is enough; the loop only turns "any row" into true.
            while (rdr.Read())
            {
                suc = true;
                break;
            }
        }
        catch (Exception ex)
        {
            errorMessage = $"Error al eliminar el sp {sp} : {ex.Message}";
            suc = false;
        }
        finally
        {
            if (rdr != null)
                rdr.Close();
        }

        return suc;
    }

    /// <summary>
    /// Returns true when the connection string contains either of the two literal Catalog=
    /// fragments. The match is case-sensitive and has no space around '=', so "Initial Catalog =
    /// qlmicro" would not match.
    /// </summary>
    private static bool Critical(string connectionString)
    {
        int i1 = connectionString.IndexOf("Catalog=qlmicro");
        int i2 = connectionString.IndexOf("Catalog=qlmi01");
        if ((i1 != -1) || (i2 != -1))
            return true;
        else
            return false;
    }
    /// <summary>
    /// Builds CREATE VIEW, qualified with schema only when schema is non-empty and the connection
    /// is not Critical. Critical connections always get the unqualified name.
    /// </summary>
    public static bool AddView(DbConnection connection, string schema, string viewName, string viewSql, ref string errorMessage)
    {
        bool suc = true;
        errorMessage = string.Empty;
        DbDataReader rdr = null;
        try
        {
            DbCommand cmd = ZallaTraFactory.CreateCommand(connection);
            string sql = string.Empty;
            if (Critical(connection.ConnectionString))
                sql = $"CREATE VIEW {viewName} AS {viewSql}";
            else
            {
                if (string.IsNullOrEmpty(schema))
                    sql = $"CREATE VIEW {viewName} AS {viewSql}";
                else
                    sql = $"CREATE VIEW {schema}.{viewName} AS {viewSql}";
            }
            cmd.CommandText = sql;
            rdr = ZallaTraFactory.ExecuteReader(cmd);
        }
        catch (Exception ex)
        {
            errorMessage = $"Error al añadir la vista {viewName} con la sentencia <{viewSql}> : {ex.Message}";
            suc = false;
        }
        finally
        {
            if (rdr != null)
                rdr.Close();
        }

        return suc;
    }
    /// <summary>
    /// spSql must be the complete CREATE or ALTER PROCEDURE text; the schema argument plays no part
    /// in the command. Critical connections return false before anything runs.
    /// </summary>
    public static bool AddOrUpdateStoredProcedure(DbConnection connection, string schema, string spName, string spSql, string spRole, ref string errorMessage)
    {
        bool suc = true;
        errorMessage = string.Empty;
        DbDataReader rdr = null;
        try
        {
            DbCommand cmd = ZallaTraFactory.CreateCommand(connection);
            if (Critical(connection.ConnectionString))
                return false;
            cmd.CommandText = spSql;
            rdr = ZallaTraFactory.ExecuteReader(cmd);
            // The reader is closed before granting, so the same connection is free for the GRANT
            // command; the second Close in finally on an already closed reader is harmless.
            rdr.Close();
            // The grant's bool result is not checked, so the method can return true while
            // errorMessage holds a grant failure from GrantPermission.
            GrantPermission(connection, spName, spRole, ref errorMessage);
        }
        catch (Exception ex)
        {
            errorMessage = $"Error al añadir el sp {spName} :" + ex.Message;
            suc = false;
        }
        finally
        {
            if (rdr != null)
                rdr.Close();
        }

        return suc;
    }

    /// <summary>
    /// Grants EXECUTE on an object in the dbo schema to a role. ']' is doubled in both names so
    /// each stays inside its bracketed identifier.
    /// </summary>
    public static bool GrantPermission(DbConnection connection, string sqlObject, string spRole, ref string errorMessage)
    {
        bool suc = true;
        errorMessage = string.Empty;
        DbDataReader rdr = null;
        try
        {
            // OLE DB types are only usable on Windows, so other platforms get false with
            // errorMessage left empty.
            if (!OperatingSystem.IsWindows())
                return false;
            DbCommand cmd = ZallaTraFactory.CreateCommand(connection);
            var connectionString = new System.Data.OleDb.OleDbConnectionStringBuilder(connection.ConnectionString);
            cmd.CommandText = $"GRANT EXECUTE ON [dbo].[{sqlObject?.Replace("]", "]]")}] TO [{spRole?.Replace("]", "]]")}]";
            rdr = ZallaTraFactory.ExecuteReader(cmd);
        }
        catch (Exception ex)
        {
            errorMessage = $"Error al otorgar permisos permiso GRANT EXEC a  [dbo].[{sqlObject}]  a [{spRole}] :" + ex.Message;
            suc = false;
        }
        finally
        {
            if (rdr != null)
                rdr.Close();
        }
        return suc;
    }
    /// <summary>
    /// Creates a bracket-quoted role. Two specific HRESULTs are treated as "role already exists",
    /// which keeps the return true and only sets an informational errorMessage.
    /// </summary>
    public static bool CreateRole(DbConnection connection, string roleName, ref string errorMessage)
    {
        bool suc = true;
        errorMessage = string.Empty;
        DbDataReader rdr = null;
        try
        {
            if (!OperatingSystem.IsWindows())
                return false;
            DbCommand cmd = ZallaTraFactory.CreateCommand(connection);
            var connectionString = new System.Data.OleDb.OleDbConnectionStringBuilder(connection.ConnectionString);
            cmd.CommandText = "create role [" + roleName?.Replace("]", "]]") + "]";
            rdr = ZallaTraFactory.ExecuteReader(cmd);
        }
        catch (Exception ex)
        {
            // The HRESULT is taken from the exception itself, so the check depends on the provider
            // that raised it.
            int hr = System.Runtime.InteropServices.Marshal.GetHRForException(ex);

            if (hr == -2147217900 || hr == -2146232060)
                errorMessage = "El rol [" + roleName + "] ya existe";
            else
            {
                errorMessage = $"Error al crear el rol {roleName} :" + ex.Message;
                suc = false;
            }
        }
        finally
        {
            if (rdr != null)
                rdr.Close();
        }
        return suc;
    }
    /// <summary>
    /// Adds the role to the login named by the "user" key of the connection string, parsed with
    /// OleDbConnectionStringBuilder. If that key is absent or unreadable, the exception is caught
    /// and reported like any other failure.
    /// </summary>
    public static bool AddRoleToCurrentUser(DbConnection connection, string roleName, ref string errorMessage)
    {
        bool suc = true;
        errorMessage = string.Empty;
        DbDataReader rdr = null;
        try
        {
            if (!OperatingSystem.IsWindows())
                return false;
            DbCommand cmd = ZallaTraFactory.CreateCommand(connection);
            var connectionString = new System.Data.OleDb.OleDbConnectionStringBuilder(connection.ConnectionString);
            string user = connectionString["user"].ToString();
            // Both arguments are embedded as quote-doubled string literals for sp_addrolemember.
            cmd.CommandText = $"EXEC sp_addrolemember '{roleName?.Replace("'", "''")}','{user.Replace("'", "''")}'";
            rdr = ZallaTraFactory.ExecuteReader(cmd);
        }
        catch (Exception ex)
        {
            errorMessage = $"Error al añadir al rol [{roleName}] al usuario curren:" + ex.Message;
            suc = false;
        }
        finally
        {
            if (rdr != null)
                rdr.Close();
        }
        return suc;
    }
    /// <summary>
    /// Same as AddRoleToCurrentUser, but the member name comes from the caller instead of the
    /// connection string.
    /// </summary>
    public static bool AddRoleToUser(DbConnection connection, string user, string roleName, ref string errorMessage)
    {
        bool suc = true;
        errorMessage = string.Empty;
        DbDataReader rdr = null;
        try
        {
            if (!OperatingSystem.IsWindows())
                return false;
            DbCommand cmd = ZallaTraFactory.CreateCommand(connection);
            var connectionString = new System.Data.OleDb.OleDbConnectionStringBuilder(connection.ConnectionString);
            cmd.CommandText = $"EXEC sp_addrolemember '{roleName?.Replace("'", "''")}', '{user?.Replace("'", "''")}' ";
            rdr = ZallaTraFactory.ExecuteReader(cmd);
        }
        catch (Exception ex)
        {
            errorMessage = $"Error al añadir al rol [{roleName}] al usuario:" + ex.Message;
            suc = false;
        }
        finally
        {
            if (rdr != null)
                rdr.Close();
        }
        return suc;
    }
    #endregion

    #region  DataTable - Xml conversion
    /// <summary>
    /// Serializes a table as one element per row with every column as an attribute, wrapped in a
    /// root element named dsName. Returns empty when the table is null or dsName is empty.
    /// </summary>
    public static string ConvertDataTableToXML(DataTable dtBuildSQL, string dsName, string elementName)
    {
        DataSet ds = new DataSet(dsName);
        StringBuilder sb;
        StringWriter sw;
        if ((dtBuildSQL == null) || String.IsNullOrEmpty(dsName))
            return string.Empty;
        // Merging copies the rows into a fresh DataSet, so renaming the table and remapping its
        // columns below leaves the caller's DataTable untouched.
        ds.Merge(dtBuildSQL, true, MissingSchemaAction.AddWithKey);
        sb = new StringBuilder();
        sw = new StringWriter(sb);
        ds.Tables[0].TableName = elementName;
        foreach (DataColumn dc in ds.Tables[0].Columns)
        {
            dc.ColumnMapping = MappingType.Attribute;
        }
        // IgnoreSchema leaves out the inline XSD, e.g. <Root><Row Id="1" Name="a" /></Root> for
        // dsName Root and elementName Row.
        ds.WriteXml(sw, XmlWriteMode.IgnoreSchema);
        return sb.ToString();
    }
    #endregion

    #region SQL Injection Functions
    /// <summary>
    /// Cuts the text after the first ';' that lies outside single-quoted text, keeping that ';'.
    /// Quote parity is tracked in sum, and a doubled quote simply toggles it twice.
    /// </summary>
    public static string SafeSqlLiteral(string fieldValue)
    {
        try
        {
            int sum = 0;
            int count = 0;
            string str = fieldValue;
            int i = 0;
            // Example "a='x;y';drop": the ';' at position 5 is inside quotes (sum 1), and the one
            // at position 8 has sum 0, so "a='x;y';" is returned.
            do
            {
                // An empty string makes str[0] throw, and null throws on access; both land in the
                // empty catch and the input is returned unchanged.
                char ch = str[i];
                count++;
                if (ch == '\'')
                {
                    if (sum == 0)
                        sum++;
                    else
                        sum--;
                }
                if (ch == ';')
                {
                    if (sum == 0)
                    {
                        return fieldValue.Substring(0, count);
                    }
                }
                i++;
            }
            while (i < str.Length);
        }
        catch
        {
        }
        return fieldValue;
    }
    /// <summary>
    /// Optionally truncates the filter with SafeSqlLiteral, then rewrites quoted date literals that
    /// FixDateFormat can normalise. Null or empty filters are returned as they are.
    /// </summary>
    public static string ProcessFilter(string filter, bool safeLiteral, bool fixDateFormat, out string errorMessage)
    {
        errorMessage = string.Empty;
        if (string.IsNullOrEmpty(filter))
            return filter;
        string res = safeLiteral ? SafeSqlLiteral(filter) : filter;
        if (fixDateFormat)
        {
            try
            {
                string[] splitter = { "=", "<=", ">=", "<", ">", "!=", " and ", " or ", " like ", "(", ")", "{", "}", "[", "]" };
                // Splitting runs on a lowercased copy so " and ", " or " and " like " match in any
                // case. Replacements are still applied to res, whose case is preserved.
                string[] chunks = res.ToLower().Split(splitter, StringSplitOptions.RemoveEmptyEntries);
                int idate = 0;
                string str1;
                while (idate < chunks.Length)
                {
                    str1 = chunks[idate].Trim();
                    if (str1.StartsWith("'"))
                    {
                        // Only quoted chunks whose first unquoted character is a digit are tried
                        // as dates, e.g. '01-02-2023 10.20.30' gives aux 01-02-2023 10.20.30.
                        string aux = str1.Replace("'", "");
                        if (!string.IsNullOrEmpty(aux))
                        {
                            if (Char.IsDigit(aux[0]))
                            {
                                string newDate = string.Empty;
                                if (FixDateFormat(aux, ref newDate))
                                {
                                    // Replace changes every occurrence of aux in the filter, not
                                    // only the chunk that was examined.
                                    res = res.Replace(aux, newDate);
                                }
                            }
                        }
                    }
                    idate++;
                }
            }
            catch (Exception ex)
            {
                // Failures do not discard earlier rewrites; the partially processed res is still
                // returned.
                errorMessage = $"Error al procesar filtro {filter} : {ex.Message}";
            }
        }
        return res;
    }
    /// <summary>
    /// Returns true only when the text needs repair to parse as dd/MM/yyyy HH:mm:ss under the
    /// invariant culture. Text that already parses returns false and newDate is not set.
    /// </summary>
    public static bool FixDateFormat(string date, ref string newDate)
    {
        bool suc = false;
        string orig = date;
        string.Format("{0}", date);
        string format = "dd/MM/yyyy HH:mm:ss";
        try
        {
            _ = DateTime.ParseExact(date, format, CultureInfo.InvariantCulture);
            suc = false;
            return suc;
        }
        catch
        {
        }
        // First repair: dots become colons, e.g. "01/02/2023 10.20.30" becomes "01/02/2023
        // 10:20:30", which parses and returns true.
        newDate = date.Replace('.', ':');
        try
        {
            string.Format("{0}", newDate);
            _ = DateTime.ParseExact(newDate, format, CultureInfo.InvariantCulture);
            string.Format("{0} {1}", orig, newDate);
            suc = true;
            return suc;
        }
        catch
        {
        }
        // Second repair builds on the first: dashes become slashes, so "01-02-2023 10.20.30" ends
        // up as "01/02/2023 10:20:30". When this also fails, false is returned while newDate still
        // holds the altered text.
        newDate = newDate.Replace('-', '/');
        try
        {
            _ = DateTime.ParseExact(newDate, format, CultureInfo.InvariantCulture);
            suc = true;
        }
        catch
        {
            return false;
        }
        return suc;
    }
    #endregion
    /// <summary>
    /// Exposes the runtime's Windows check so callers can know in advance whether the role and
    /// grant helpers will act.
    /// </summary>
    public static bool IsWindows()
    {
        return OperatingSystem.IsWindows();
    }


}
