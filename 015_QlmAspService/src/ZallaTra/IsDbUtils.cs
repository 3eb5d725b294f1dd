/*
 * Runs schema changes, existence checks, role and permission grants and a row copy against open
 * DbConnection objects, reporting each outcome as a bool plus an error message instead of
 * throwing. Most statement methods follow one pattern: clear errorMessage, build SQL text, run it
 * through ExecuteReader, turn any exception into JSON text via JsonSerialize, and close the reader
 * in finally. Engine-specific statements branch on DbUtils.IsSqlSvr for the connection's database,
 * and role and permission methods act only when DbUtils.IsWindows is true.
 * AddOrUpdateStoredProcedure chains into GrantPermission, and ProcessFilter chains SafeSqlLiteral
 * and FixDateFormat.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text;

namespace ZallaTra;

public class IsDbUtils
{
    /// <summary>
    /// Adds a column with ALTER TABLE ... ADD. Only the column name is wrapped in double quotes;
    /// table and type are inserted as given, so the type must be complete SQL such as "nvarchar(50)
    /// NULL". Returns false with errorMessage set if the statement throws.
    /// </summary>
    public static bool AddColumn(DbConnection connection, string table, string column, string type, ref string errorMessage)
    {
        bool   result = true;
        errorMessage = string.Empty;
        DbDataReader sqlRdr = null;

        try
        {
            DbCommand sqlCmd = connection.CreateCommand();
            string    strSql = $"ALTER TABLE {table} ADD \"{column}\" {type}";
            sqlCmd.CommandText = strSql;
            // ExecuteReader is used even for DDL; the reader it returns is only closed in finally,
            // never read.
            sqlRdr             = sqlCmd.ExecuteReader();
            result             = true;
        }
        catch (Exception ex)
        {
            errorMessage = $"Error adding column: {column} to table: {table} Exception: {ex.JsonSerialize()}";
            result       = false;
        }
        finally
        {
            if (sqlRdr != null)
            {
                sqlRdr.Close();
            }
        }

        return result;
    }

    /// <summary>
    /// Runs an arbitrary SQL script as one command and reports success. The script is repeated in
    /// errorMessage, so a long script produces a long message.
    /// </summary>
    public static bool ExecuteScript(DbConnection connection, string script, ref string errorMessage)
    {
        bool   result = true;
        errorMessage = string.Empty;
        DbDataReader sqlRdr = null;

        try
        {
            DbCommand sqlCmd = connection.CreateCommand();
            sqlCmd.CommandText = script;
            sqlRdr             = sqlCmd.ExecuteReader();
            result             = true;
        }
        catch (Exception ex)
        {
            errorMessage = "" + $"Error executing script: {script} Exception: {ex.JsonSerialize()}";
            result       = false;
        }
        finally
        {
            if (sqlRdr != null)
            {
                sqlRdr.Close();
            }
        }

        return result;
    }

    /// <summary>
    /// Drops a column with ALTER TABLE ... DROP COLUMN. Unlike AddColumn, the column name is not
    /// quoted here, so a name needing quotes must arrive already quoted.
    /// </summary>
    public static bool RemoveColumn(DbConnection connection, string table, string column, ref string errorMessage)
    {
        bool   result = true;
        errorMessage = string.Empty;
        DbDataReader sqlRdr = null;

        try
        {
            DbCommand sqlCmd = connection.CreateCommand();
            string    strSql = $"ALTER TABLE {table} DROP COLUMN {column}";
            sqlCmd.CommandText = strSql;
            sqlRdr             = sqlCmd.ExecuteReader();
            result             = true;
        }
        catch (Exception ex)
        {
            errorMessage = "" + $"Error removing column: {column} from table: {table} Exception: {ex.JsonSerialize()}";
            result       = false;
        }
        finally
        {
            if (sqlRdr != null)
            {
                sqlRdr.Close();
            }
        }

        return result;
    }

    /// <summary>
    /// Tests for a column by selecting it with WHERE 1=0, which returns no rows but still makes the
    /// server resolve the column. If the select throws, the result stays false and errorMessage is
    /// filled, so an absent column and any other failure, such as a missing table or closed
    /// connection, look the same to the caller.
    /// </summary>
    public static bool ColumnExists(DbConnection connection, string table, string column, ref string errorMessage)
    {
        bool   result = false;
        errorMessage = string.Empty;
        DbDataReader sqlRdr = null;

        try
        {
            DbCommand sqlCmd = connection.CreateCommand();
            string    strSql = $"SELECT {column} FROM {table} WHERE 1=0";
            sqlCmd.CommandText = strSql;
            sqlRdr             = sqlCmd.ExecuteReader();
            result             = true;
        }
        catch (Exception ex)
        {
            errorMessage = $"Error column: {column} exists from table: {table} Exception: {ex.JsonSerialize()}";
        }
        finally
        {
            if (sqlRdr != null)
            {
                sqlRdr.Close();
            }
        }

        return result;
    }

    /// <summary>
    /// Copies every value of srcField from connection1 into tgtField on connection2, inserting only
    /// values not already in the target. connection2 is closed in finally on every exit path,
    /// including the no-rows early return, so callers must reopen it before using it again.
    /// connection1 is left open.
    /// </summary>
    public static bool CopyData(DbConnection connection1, string srcTable, string srcField, DbConnection connection2, string tgtTable, string tgtField, out string errorMessage)
    {
        bool   result    = false;
        string strInsert = string.Empty;
        errorMessage = string.Empty;
        DbDataReader sqlRdr = null;
        int          row    = 0;

        try
        {
            DbCommand sqlCmd1 = connection1.CreateCommand();

            string strSqlSrc = $"SELECT {srcField} FROM {srcTable}";
            sqlCmd1.CommandText = strSqlSrc;
            sqlRdr              = sqlCmd1.ExecuteReader();

            // An empty source returns true at once; finally still runs, so connection2 is closed
            // here too.
            if (!sqlRdr.HasRows) return true;

            while (sqlRdr.Read())
            {
                // This string copy is used only in the SQL text's shape check; the parameter below
                // binds the raw column value, keeping the source type.
                string id = sqlRdr[srcField].ToString();

                // The INSERT ... SELECT @id WHERE NOT EXISTS form skips duplicates. For source
                // values A, B, A, the second A finds the row added earlier and inserts nothing,
                // yet row still counts it, ending at 3.
                strInsert = $"INSERT INTO {tgtTable} ({tgtField}) " + $"SELECT @id WHERE NOT EXISTS (SELECT {tgtField} FROM {tgtTable} WHERE {tgtField}=@id)";

                DbCommand sqlCmd2 = connection2.CreateCommand();

                try
                {
                    sqlCmd2.CommandText = strInsert;
                    // AddParameter maps a null reader value to DBNull.Value, so NULL source values
                    // are passed through as SQL NULL.
                    AddParameter(sqlCmd2, "@id", sqlRdr[srcField]);
                    _                   = sqlCmd2.ExecuteNonQuery();
                    row += 1;
                }
                catch (Exception ex)
                {
                    // The first failing insert stops the copy and returns false; rows inserted
                    // before it stay in the target. row reports how many rows were processed
                    // before the failure.
                    errorMessage = "" + $"Error inserting data from table: {srcTable}; field: {srcField} to target table: {tgtTable} field: {tgtField} Exception: {ex.JsonSerialize()} " + $"Row: {row} Database: {connection1.Database}";

                    return false;
                }
                finally
                {
                    if (sqlCmd2 != null) sqlCmd2.Dispose();
                }
            }

            result = true;
        }
        catch (Exception ex)
        {
            errorMessage = "" + $"Error copying data from table: {srcTable}; field: {srcField} to target table: {tgtTable} field: {tgtField} Exception: {ex.JsonSerialize()} " + $"Database: {connection1.Database}";
        }
        finally
        {
            if (sqlRdr != null) sqlRdr.Close();
            if (connection2 != null) connection2.Close();
        }

        return result;
    }

    /// <summary>
    /// Drops a view if present, using OBJECT_ID with type 'V' on SQL Server and DROP VIEW IF EXISTS
    /// elsewhere, so a missing view is not an error.
    /// </summary>
    public static bool DropView(DbConnection connection, string view, ref string errorMessage)
    {
        bool   result = true;
        errorMessage = string.Empty;
        DbDataReader sqlRdr = null;

        try
        {
            DbCommand sqlCmd    = connection.CreateCommand();
            string    strDropSp = string.Empty;

            if (DbUtils.IsSqlSvr(connection.Database))
            {
                strDropSp = $"IF OBJECT_ID(N'{view}', 'V') IS NOT NULL   DROP VIEW {view}";
            }
            else
            {
                strDropSp = $"DROP VIEW IF EXISTS {view}";
            }

            sqlCmd.CommandText = strDropSp;
            sqlRdr             = sqlCmd.ExecuteReader();
        }
        catch (Exception ex)
        {
            errorMessage = "" + $"Error dropping view: {view} Exception: {ex.JsonSerialize()}";

            // The catch keeps result true, so this method returns true even when the drop throws;
            // callers must inspect errorMessage to detect a failure.
            result = true;
        }
        finally
        {
            if (sqlRdr != null)
            {
                sqlRdr.Close();
            }
        }

        return result;
    }

    /// <summary>
    /// Drops a stored procedure on SQL Server after checking sysobjects for a type 'P' entry with
    /// that name.
    /// </summary>
    public static bool DropStoredProcedure(DbConnection connection, string sp, ref string errorMessage)
    {
        bool   result = true;
        errorMessage = string.Empty;
        DbDataReader sqlRdr = null;

        try
        {
            DbCommand sqlCmd    = connection.CreateCommand();
            string    strDropSp = string.Empty;

            if (DbUtils.IsSqlSvr(connection.Database))
            {
                strDropSp = $"IF EXISTS (SELECT name FROM  sysobjects  WHERE (name = N'{sp}') AND (type = 'P')) DROP PROCEDURE {sp}";
            }
            else
            {
                // Non-SQL Server databases return false with errorMessage still empty, and nothing
                // is executed.
                return false;
            }

            sqlCmd.CommandText = strDropSp;
            sqlRdr             = sqlCmd.ExecuteReader();
        }
        catch (Exception ex)
        {
            errorMessage = "" + $"Error dropping stored procedure: {sp} Exception: {ex.JsonSerialize()}";
            // As in DropView, an exception still yields true with errorMessage filled.
            result       = true;
        }
        finally
        {
            if (sqlRdr != null)
            {
                sqlRdr.Close();
            }
        }

        return result;
    }

    public static bool StoredProcedureExists(DbConnection connection, string sp, ref string errorMessage)
    {
        bool   result = false;
        errorMessage = string.Empty;
        DbDataReader sqlRdr = null;

        try
        {
            DbCommand sqlCmd     = connection.CreateCommand();
            string    strExistSp = string.Empty;

            if (DbUtils.IsSqlSvr(connection.Database))
            {
                strExistSp = "select name from sysobjects where (name = @name) and (type = 'P')";
            }
            else
            {
                return false;
            }

            sqlCmd.CommandText = strExistSp;
            AddParameter(sqlCmd, "@name", sp);
            sqlRdr             = sqlCmd.ExecuteReader();

            // The first returned row is enough: result becomes true and the loop exits.
            while (sqlRdr.Read())
            {
                result = true;

                if (result) break;
            }
        }
        catch (Exception ex)
        {
            errorMessage = "" + $"Error when checking if stored procedure: {sp} exists Exception: {ex.JsonSerialize()}";

            result = false;
        }
        finally
        {
            if (sqlRdr != null)
            {
                sqlRdr.Close();
            }
        }

        return result;
    }

    /// <summary>
    /// Creates a view from viewSql. Only on SQL Server is schema used, and it is prepended with no
    /// separator, so it must carry its own trailing dot: "dbo." plus "MyView" gives "dbo.MyView".
    /// An existing view makes CREATE VIEW fail, so callers typically run DropView first.
    /// </summary>
    public static bool AddView(DbConnection connection, string schema, string viewName, string viewSql, ref string errorMessage)
    {
        bool   result = true;
        errorMessage = string.Empty;
        DbDataReader sqlRdr = null;

        try
        {
            DbCommand sqlCmd = connection.CreateCommand();
            string    strSql = string.Empty;

            if (!DbUtils.IsSqlSvr(connection.Database))
            {
                strSql = $"CREATE VIEW {viewName} AS {viewSql}";
            }
            else
            {
                if (!schema.HasValue())
                {
                    strSql = $"CREATE VIEW {viewName} AS {viewSql}";
                }
                else
                {
                    strSql = $"CREATE VIEW {schema}{viewName} AS {viewSql}";
                }
            }

            sqlCmd.CommandText = strSql;
            sqlRdr             = sqlCmd.ExecuteReader();
        }
        catch (Exception ex)
        {
            errorMessage = $"Error creating view: {viewName} with view sql: {viewSql} Exception: {ex.JsonSerialize()}";
            result       = false;
        }
        finally
        {
            if (sqlRdr != null)
            {
                sqlRdr.Close();
            }
        }

        return result;
    }

    /// <summary>
    /// Runs spSql, the full create or alter text, then grants execute on spName to spRole. The
    /// schema argument is not used in the statement. Non-SQL Server databases return false with
    /// errorMessage empty.
    /// </summary>
    public static bool AddOrUpdateStoredProcedure(DbConnection connection, string schema, string spName, string spSql, string spRole, ref string errorMessage)
    {
        bool   result = true;
        errorMessage = string.Empty;
        DbDataReader sqlRdr = null;

        try
        {
            DbCommand sqlCmd  = connection.CreateCommand();
            string    strExec = string.Empty;

            if (!DbUtils.IsSqlSvr(connection.Database)) return false;

            sqlCmd.CommandText = spSql;
            sqlRdr             = sqlCmd.ExecuteReader();
            // The reader is closed before GrantPermission because the grant runs a second command
            // on the same connection; the later Close in finally is a repeat call on an already
            // closed reader.
            sqlRdr.Close();

            // GrantPermission returns false at once when not on Windows, so the OR yields true
            // there. On Windows the result is the grant's own result. GrantPermission also resets
            // errorMessage, replacing anything set before it.
            result = GrantPermission(connection, spName, spRole, ref errorMessage) || !DbUtils.IsWindows();
        }
        catch (Exception ex)
        {
            errorMessage = $"Error attempting to create sp: {spName},  Exception: {ex.JsonSerialize()}";
            result       = false;
        }
        finally
        {
            if (sqlRdr != null)
            {
                sqlRdr.Close();
            }
        }

        return result;
    }

    /// <summary>
    /// Grants EXEC on [dbo].[sqlObject] to spRole. The batch begins with USE on the database name
    /// from GetDatabaseNameFromConnectRoot so the grant lands in that database. Returns false
    /// without running anything when DbUtils.IsWindows is false.
    /// </summary>
    public static bool GrantPermission(DbConnection connection, string sqlObject, string spRole, ref string errorMessage)
    {
        bool   result = true;
        errorMessage = string.Empty;
        DbDataReader sqlRdr = null;

        try
        {
            if (!DbUtils.IsWindows()) return false;

            DbCommand sqlCmd   = connection.CreateCommand();
            string    database = sqlCmd.GetDatabaseNameFromConnectRoot(connection);

            string strGrant = $"USE [{database}] GRANT EXEC ON [dbo].[{sqlObject}]" + $" TO [{spRole}]";
            sqlCmd.CommandText = strGrant;
            sqlRdr             = sqlCmd.ExecuteReader();
        }
        catch (Exception ex)
        {
            errorMessage = $"Error attempting to add permission: [dbo].[{sqlObject}] TO" + $"[{spRole}] Exception: {ex.JsonSerialize()}";

            result = false;
        }
        finally
        {
            if (sqlRdr != null)
            {
                sqlRdr.Close();
            }
        }

        return result;
    }

    /// <summary>
    /// Creates a database role through sp_addrole, with the name bound as a parameter. Off Windows
    /// it returns false without running anything. An already existing role is treated as success:
    /// result stays true and errorMessage explains it.
    /// </summary>
    public static bool CreateRole(DbConnection connection, string roleName, ref string errorMessage)
    {
        bool   result = true;
        errorMessage = string.Empty;
        DbDataReader sqlRdr = null;

        try
        {
            if (!DbUtils.IsWindows()) return false;

            DbCommand sqlCmd = connection.CreateCommand();

            string strAddRole = "EXEC sp_addrole @rolename";
            sqlCmd.CommandText = strAddRole;
            AddParameter(sqlCmd, "@rolename", roleName);
            sqlRdr             = sqlCmd.ExecuteReader();
        }
        catch (Exception ex)
        {
            var errorCode = ex.GetErrorCode();

            switch (errorCode)
            {
                case -2147217900: //Role already exists

                    errorMessage = $"Role {roleName} exists.  " + "This does not cause an issue.";

                    break;
                // This code is accepted silently: result stays true and errorMessage stays empty.
                case -2146233087:

                    break;
                // This case applies only when the exception is a SqlException with Number 15023;
                // any other exception with the same code falls to default.
                case -2146232060 when (ex as System.Data.SqlClient.SqlException)?.Number == 15023: //Role already exists

                    errorMessage = $"Role {roleName} exists.  " + "This does not cause an issue.";

                    break;
                // Every unlisted error code makes the method return false with the serialized
                // exception in errorMessage.
                default:
                    errorMessage = $"Error attempting to add role: {roleName} Exception: {ex.JsonSerialize()}";

                    result = false;

                    break;
            }
        }
        finally
        {
            if (sqlRdr != null)
            {
                sqlRdr.Close();
            }
        }

        return result;
    }

    /// <summary>
    /// Adds the role to the user name that DbUtils.GetUacFromDatabase returns for this connection's
    /// database. It uses the same USE-then-sp_addrolemember batch as AddRoleToUser, and only on
    /// Windows.
    /// </summary>
    public static bool AddRoleToCurrentUser(DbConnection connection, string roleName, ref string errorMessage)
    {
        bool   result = true;
        errorMessage = string.Empty;
        DbDataReader sqlRdr = null;

        try
        {
            if (!DbUtils.IsWindows()) return false;

            DbCommand sqlCmd   = connection.CreateCommand();
            string    database = sqlCmd.GetDatabaseNameFromConnectRoot(connection);
            string    strUser  = DbUtils.GetUacFromDatabase(database);

            string strGrant = "USE [" + database + "] EXEC sp_addrolemember @rolename=@role, @membername=@member";

            sqlCmd.CommandText = strGrant;
            AddParameter(sqlCmd, "@role", roleName);
            AddParameter(sqlCmd, "@member", strUser);
            sqlRdr             = sqlCmd.ExecuteReader();
        }
        catch (Exception ex)
        {
            errorMessage = "Error attempting to add role: " + roleName + " to current user" + " Exception: " + ex.JsonSerialize();

            result = false;
        }
        finally
        {
            if (sqlRdr != null)
            {
                sqlRdr.Close();
            }
        }

        return result;
    }

    /// <summary>
    /// Adds an explicit user to a role via sp_addrolemember. Role and member are bound as
    /// parameters, while the database name is spliced into the USE clause in brackets.
    /// </summary>
    public static bool AddRoleToUser(DbConnection connection, string user, string roleName, ref string errorMessage)
    {
        bool   result = true;
        errorMessage = string.Empty;
        DbDataReader sqlRdr = null;

        try
        {
            if (!DbUtils.IsWindows()) return false;

            DbCommand sqlCmd   = connection.CreateCommand();
            string    database = sqlCmd.GetDatabaseNameFromConnectRoot(connection);

            string strGrant = "USE [" + database + "] EXEC sp_addrolemember @rolename=@role, @membername=@member";

            sqlCmd.CommandText = strGrant;
            AddParameter(sqlCmd, "@role", roleName);
            AddParameter(sqlCmd, "@member", user);
            sqlRdr             = sqlCmd.ExecuteReader();
        }
        catch (Exception ex)
        {
            errorMessage = "Error attempting to add role: " + roleName + " to user" + user + " Exception: " + ex.JsonSerialize();

            result = false;
        }
        finally
        {
            if (sqlRdr != null)
            {
                sqlRdr.Close();
            }
        }

        return result;
    }

    /// <summary>
    /// Creates a provider-neutral parameter on the command and adds it. A null value becomes
    /// DBNull.Value, because a null Value would leave the parameter without a value.
    /// </summary>
    private static void AddParameter(DbCommand command, string name, object value)
    {
        DbParameter parameter = command.CreateParameter();
        parameter.ParameterName = name;
        parameter.Value         = value ?? DBNull.Value;
        command.Parameters.Add(parameter);
    }

    /// <summary>
    /// Serializes a DataTable to XML text with no schema. The root element is named dsName, each
    /// row becomes an element named elementName, and every column becomes an attribute. For
    /// example, dsName "Rows", elementName "Row" and a column Id holding 5 give a Row element with
    /// Id="5" inside Rows. A null table or an empty dsName yields an empty string.
    /// </summary>
    public static string ConvertDataTableToXML(DataTable dtBuildSQL, string dsName, string elementName)
    {
        if (dtBuildSQL == null || ((!dsName.HasValue())))
        {
            return string.Empty;
        }

        DataSet ds = new DataSet(dsName);

        StringBuilder sbXML = new StringBuilder();
        StringWriter  sw    = new StringWriter(sbXML);

        // Merging into a new DataSet leaves the caller's table's own name and column mappings
        // untouched; renaming and remapping act on the merged copy only.
        ds.Merge(dtBuildSQL, true, MissingSchemaAction.AddWithKey);
        ds.Tables[0].TableName = elementName;

        foreach (DataColumn dc in ds.Tables[0].Columns)
        {
            dc.ColumnMapping = MappingType.Attribute;
        }

        ds.WriteXml(sw, XmlWriteMode.IgnoreSchema);

        return sbXML.ToString();
    }

    /// <summary>
    /// Returns the input cut just after the first semicolon that lies outside single quotes; other
    /// text is returned unchanged. quote toggles between 0 and 1 on each apostrophe, so a doubled
    /// '' inside a literal cancels itself. For example, "a=1; b=2" returns "a=1;", while "n='x;y'"
    /// is returned whole.
    /// </summary>
    public static string SafeSqlLiteral(string fieldValue)
    {
        int    quote = 0;
        int ii    = 0;

        string strLiteral;

        char[] strDelimit = ['\''];

        try
        {
            while (ii < fieldValue.Length)
            {
                if (fieldValue[ii] == '\'')
                {
                    if (quote == 0)
                    {
                        quote += 1;
                    }
                    else quote -= 1;
                }

                if (fieldValue[ii] == ';')
                {
                    if (quote == 0)
                    {
                        strLiteral = fieldValue.Substring(0, ii + 1);
                        return strLiteral;
                    }
                }

                ii += 1;
            }
        }
        catch
        {
        }

        return fieldValue;
    }

    /// <summary>
    /// Returns the filter, optionally cut by SafeSqlLiteral, with quoted values that start with a
    /// digit rewritten by FixDateFormat. Null or empty filters come back as given. On an exception
    /// errorMessage is set, and any replacements already made are kept.
    /// </summary>
    public static string ProcessFilter(string filter, bool safeLiteral, bool fixDateFormat, out string errorMessage)
    {
        string tmp  = string.Empty;
        errorMessage = string.Empty;

        if (!filter.HasValue())
        {
            return filter;
        }

        string str = safeLiteral ? SafeSqlLiteral(filter) : filter;

        if (fixDateFormat)
        {
            try
            {
                // Operator words and the listed fixed literals act as split points. Splitting is
                // by plain substring, so these tokens also split inside longer words, and only
                // pieces containing an apostrophe are examined further.
                string[] stringSeparators = ["eq", "gt", "ge", "le", "lt", "ne", "like", "in", "not", "and", "or", "null", "+", "-", "*", "/", "1/1/4000", "1/1/2000", "1/1/1753"];

                string  newDate;

                string[] list = str.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);

                for (int ii = 0; ii < list.Length; ii++)
                {
                    tmp = list[ii].Trim();

                    if (tmp.Contains("'"))
                    {
                        string value = tmp.Replace("'", "");

                        if (value.HasValue() && char.IsDigit(value[0]))
                        {
                            newDate = string.Empty;

                            if (FixDateFormat(value, ref newDate))
                            {
                                // Replace rewrites every occurrence of value in the whole filter,
                                // not just this piece.
                                str = str.Replace(value, newDate);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = "Error reviewing filter: " + filter + " Exception: " + ex.JsonSerialize();
            }
        }

        return str;
    }

    /// <summary>
    /// Tries to make a date string parse in the current culture. The original is tried first, then
    /// the form with '.' changed to ':', then that form with '-' changed to '/'. It returns true
    /// and sets newDate only when a rewritten form parses; a string that already parses returns
    /// false with newDate untouched. For example, "10.30" becomes "10:30" only if the dotted form
    /// fails to parse and the colon form parses.
    /// </summary>
    public static bool FixDateFormat(string date, ref string newDate)
    {
        bool result = false;

        try
        {
            DateTime.Parse(date, CultureInfo.CurrentCulture);

            return false;
        }
        catch
        {
        }

        string tmp = date.Replace('.', ':');

        try
        {
            DateTime.Parse(tmp, CultureInfo.CurrentCulture);

            newDate = tmp;
            result  = true;

            return result;
        }
        catch
        {
        }

        // newDate is assigned before this last parse, so on failure the caller's variable still
        // holds the rewritten text even though false is returned.
        newDate = tmp.Replace('-', '/');

        try
        {
            DateTime.Parse(newDate, CultureInfo.CurrentCulture);

            result = true;
        }
        catch
        {
            return false;
        }

        return result;
    }

    /// <summary>
    /// Delegates to DbUtils.IsWindows, the same check that gates the role and permission methods
    /// above.
    /// </summary>
    public static bool IsWindows()
    {
        return DbUtils.IsWindows();
    }
}
