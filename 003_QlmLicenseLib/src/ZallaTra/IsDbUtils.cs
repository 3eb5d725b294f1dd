using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;

namespace ZallaTra;

public class IsDbUtils {
    /// <summary>
    ///     Add a column to a table
    /// </summary>
    /// <param name="connection">open DB connection</param>
    /// <param name="table">name of table to modify</param>
    /// <param name="column">name of column to add</param>
    /// <param name="type">data type of column to add</param>
    /// <param name="errorMessage">an error message to receive any thrown exceptions</param>
    /// <returns>True if successful, False otherwise</returns>
    public static bool AddColumn(DbConnection connection, string table, string column, string type, ref string errorMessage) {
        var success = false;
        errorMessage = string.Empty;
        DbDataReader dr = null;
        try {
            var cmd = connection.CreateCommand();
            var sql = ErrorMessageFormatter.jwv(StringTable.jkz(37366), table, column, type);
            cmd.CommandText = sql;
            dr = cmd.ExecuteReader();
            success = true;
        } catch (Exception e) {
            errorMessage = ErrorMessageFormatter.jwv(StringTable.jkz(37149), column, table, ExceptionFormatter.jwp(e));
        } finally {
            dr?.Dispose();
        }

        return success;
    }

    /// <summary>
    ///     Executes an SQL script in a <see cref="DbConnection" />
    /// </summary>
    /// <param name="connection">an open <see cref="DbConnection" />to the database</param>
    /// <param name="script">a valid SQL script</param>
    /// <param name="errorMessage">the function returns a message when the call retuens false</param>
    /// <returns>True when the script executed without any errors; False otherwise</returns>
    public static bool ExecuteScript(DbConnection connection, string script, ref string errorMessage) {
        var success = false;
        errorMessage = string.Empty;
        DbDataReader dr = null;
        try {
            var cmd = connection.CreateCommand();
            cmd.CommandText = script;
            dr = cmd.ExecuteReader();
            success = true;
        } catch (Exception e) {
            errorMessage = MessageFormatter.lhl(StringTable.jkz(36525), script, ExceptionFormatter.jwp(e));
        } finally {
            dr?.Dispose();
        }

        return success;
    }


    /// <summary>
    ///     Remove a column from a table
    /// </summary>
    /// <param name="connection">open DB connection</param>
    /// <param name="table">name of table to modify</param>
    /// <param name="column">name of column to remove</param>
    /// <param name="errorMessage">an error message to receive any thrown exceptions</param>
    /// <returns>True if succesful, False otherwise</returns>
    public static bool RemoveColumn(DbConnection connection, string table, string column, ref string errorMessage) {
        var success = false;
        errorMessage = string.Empty;
        DbDataReader dr = null;
        try {
            var cmd = connection.CreateCommand();
            var sql = MessageFormatter.lhl(StringTable.jkz(34518), table, column);
            cmd.CommandText = sql;
            dr = cmd.ExecuteReader();
            success = true;
        } catch (Exception e) {
            errorMessage = ErrorMessageFormatter.jwv(StringTable.jkz(34582), column, table, ExceptionFormatter.jwp(e));
        } finally {
            dr?.Dispose();
        }

        return success;
    }


    /// <summary>
    ///     Check if a given column exists in a given table of the database
    /// </summary>
    /// <param name="connection">open DB connection</param>
    /// <param name="table">name of the table to look in</param>
    /// <param name="column">name of the column to look for</param>
    /// <param name="errorMessage">an error message to receive any thrown exceptions</param>
    /// <returns>True if the column exists, False otherwise</returns>
    public static bool ColumnExists(DbConnection connection, string table, string column, ref string errorMessage) {
        var success = false;
        errorMessage = string.Empty;
        DbDataReader dr = null;
        try {
            var cmd = connection.CreateCommand();
            var sql = MessageFormatter.lhl(StringTable.jkz(33355), column, table);
            cmd.CommandText = sql;
            dr = cmd.ExecuteReader();
            success = true;
        } catch (Exception e) {
            errorMessage = ErrorMessageFormatter.jwv(StringTable.jkz(33309), column, table, ExceptionFormatter.jwp(e));
        } finally {
            dr?.Dispose();
        }

        return success;
    }

    /// <summary>
    ///     Copy data from some column in one database to some column in another database
    /// </summary>
    /// <param name="connection1">first database connection</param>
    /// <param name="srcTable">source table of the data to be copied</param>
    /// <param name="srcField">source field of the data to be copied</param>
    /// <param name="connection2">second database connection</param>
    /// <param name="tgtTable">target table for the data to be copied</param>
    /// <param name="tgtField">target field for the data to be copied</param>
    /// <param name="errorMessage">the function returns a message when the call retuens false</param>
    /// <returns>True if the copy succeeds, False otherwise</returns>
    public static bool CopyData(DbConnection connection1, string srcTable, string srcField,
        DbConnection connection2, string tgtTable, string tgtField, out string errorMessage) {
        var success = false;
        errorMessage = string.Empty;
        DbDataReader drSrc = null;
        try {
            // Retrieve data from the source database into a data reader
            var cmdSelect = connection1.CreateCommand();
            var sqlSelect = MessageFormatter.lhl(StringTable.jkz(33684), srcField, srcTable);
            cmdSelect.CommandText = sqlSelect;
            drSrc = cmdSelect.ExecuteReader();

            var anyRows = drSrc.HasRows;
            var rows = 0;

            if (anyRows)
                while (drSrc.Read()) {
                    // Create an insert sql statement to copy the current row
                    var value = StringBuilderText.jxd(SingletonHolder503.xod(drSrc, srcField))?.Replace("'", "''");

                    var sqlInsert = string.Format(StringTable.jkz(33698), tgtTable, tgtField, value, srcField, value);

                    // Execute the insert statement on the target database
                    using var cmdInsert = connection2.CreateCommand();
                    try {
                        SingletonHolder380.xeq(cmdInsert, sqlInsert);
                        cmdInsert.ExecuteNonQuery();
                        rows++;
                    } catch (Exception e4) {
                        success = false;
                        errorMessage = string.Format(StringTable.jkz(33627),
                            srcTable, srcField, tgtTable, tgtField, ExceptionFormatter.jwp(e4), rows,
                            Holder047.rcb(connection1));
                        return success;
                    }
                }

            success = true;
        } catch (Exception e1) {
            errorMessage = string.Format(StringTable.jkz(32989),
                srcTable, srcField, tgtTable, tgtField, ExceptionFormatter.jwp(e1), Holder047.rcb(connection1));
        } finally {
            drSrc?.Dispose();
            if (connection2 != null) Holder052.rcl(connection2);
        }

        return success;
    }


    /// <summary>
    ///     Drop a database view based on its name
    /// </summary>
    /// <param name="connection">open DB connection</param>
    /// <param name="view">name of the view to drop</param>
    /// <param name="errorMessage">an error message to receive any thrown exceptions</param>
    /// <returns>Always True; the error message is set when the drop failed</returns>
    public static bool DropView(DbConnection connection, string view, ref string errorMessage) {
        var success = false;
        errorMessage = string.Empty;
        DbDataReader dr = null;
        try {
            var cmd = connection.CreateCommand();
            var sql = string.Empty;
            if (SingletonHolder505.xoh(Holder047.rcb(connection)))
                sql = StringFormatter2.jtz(StringTable.jkz(32830), view);
            else
                sql = StringFormatter2.jtz(StringTable.jkz(33231), view);

            SingletonHolder380.xeq(cmd, sql);
            dr = cmd.ExecuteReader();
            success = true;
        } catch (Exception e) {
            errorMessage = MessageFormatter.lhl(StringTable.jkz(33245), view, ExceptionFormatter.jwp(e));
            success = true;
        } finally {
            dr?.Dispose();
        }

        return success;
    }

    /// <summary>
    ///     Drop a stored procedure based on its name
    /// </summary>
    /// <param name="connection">open DB connection</param>
    /// <param name="sp">name of the stored procedure to drop</param>
    /// <param name="errorMessage">an error message to receive any thrown exceptions</param>
    /// <returns>False when the database does not support it, True otherwise</returns>
    public static bool DropStoredProcedure(DbConnection connection, string sp, ref string errorMessage) {
        var success = false;
        errorMessage = string.Empty;
        DbDataReader dr = null;
        try {
            var cmd = connection.CreateCommand();
            var sql = string.Empty;
            if (SingletonHolder505.xoh(Holder047.rcb(connection)))
                return false;
            sql = StringFormatter2.jtz(StringTable.jkz(33118), sp);

            SingletonHolder380.xeq(cmd, sql);
            dr = cmd.ExecuteReader();
            success = true;
        } catch (Exception e) {
            errorMessage = MessageFormatter.lhl(StringTable.jkz(33030), sp, ExceptionFormatter.jwp(e));
            success = true;
        } finally {
            dr?.Dispose();
        }

        return success;
    }


    /// <summary>
    ///     Does the given stored procedure exist on the database?
    /// </summary>
    /// <param name="connection">open DB connection</param>
    /// <param name="sp">name of the stored procedure to look for</param>
    /// <param name="errorMessage">an error message to receive any thrown exceptions</param>
    /// <returns>True if the stored procedure was found or the check failed, False otherwise</returns>
    public static bool StoredProcedureExists(DbConnection connection, string sp, ref string errorMessage) {
        var success = false;
        errorMessage = string.Empty;
        DbDataReader dr = null;
        try {
            var cmd = connection.CreateCommand();
            string sql;

            if (SingletonHolder505.xoh(Holder047.rcb(connection)))
                return false;
            sql = StringFormatter2.jtz(StringTable.jkz(48821), sp);

            SingletonHolder380.xeq(cmd, sql);
            dr = cmd.ExecuteReader();

            while (SingletonHolder504.xof(dr)) {
                success = true;
                if (success) break;
            }
        } catch (Exception e) {
            errorMessage = MessageFormatter.lhl(StringTable.jkz(48755), sp, ExceptionFormatter.jwp(e));
            success = false;
        } finally {
            dr?.Dispose();
        }

        return success;
    }

    /// <summary>
    ///     Check if a given string contains one of the markers of a function
    /// </summary>
    /// <param name="value">the string to check</param>
    /// <returns>True if a marker was found, False otherwise</returns>
    private static bool ContainsFunctionMarker(string value) {
        var found = false;
        string[] markers = { StringTable.jkz(48903), StringTable.jkz(48444) };
        for (var i = 0; i < markers.Length; i++)
            if (StringIndexFinder.lnd(value, markers[i]) != -1) {
                found = true;
                break;
            }

        return found;
    }

    /// <summary>
    ///     Add a view to the database
    /// </summary>
    /// <param name="connection">open DB connection</param>
    /// <param name="schema">the name of the schema containing the view; can be null</param>
    /// <param name="viewName">name of the view to add</param>
    /// <param name="viewSql">the textual SQL that makes up the view; will be wrapped in 'create view' statements</param>
    /// <param name="errorMessage">an error message to receive any thrown exceptions</param>
    /// <returns>True if the operation succeeds, False otherwise</returns>
    public static bool AddView(DbConnection connection, string schema, string viewName, string viewSql,
        ref string errorMessage) {
        var success = false;
        errorMessage = string.Empty;
        DbDataReader dr = null;
        try {
            var cmd = connection.CreateCommand();
            string sql;
            if (SingletonHolder505.xoh(Holder047.rcb(connection)))
                sql = MessageFormatter.lhl(StringTable.jkz(47706), viewName, viewSql);
            else if (StringChecks.kqi(schema))
                sql = MessageFormatter.lhl(StringTable.jkz(47706), viewName, viewSql);
            else
                sql = ErrorMessageFormatter.jwv(StringTable.jkz(48076), schema, viewName, viewSql);

            SingletonHolder380.xeq(cmd, sql);
            dr = cmd.ExecuteReader();
            success = true;
        } catch (Exception e) {
            errorMessage = ErrorMessageFormatter.jwv(StringTable.jkz(48081), viewName, viewSql, ExceptionFormatter.jwp(e));
            success = false;
        } finally {
            dr?.Dispose();
        }

        return success;
    }

    /// <summary>
    ///     Add or update a stored procedure if exists/or not on the database
    /// </summary>
    /// <param name="connection">open DB connection</param>
    /// <param name="schema">the name of the schema containing the stored procedure; can be null</param>
    /// <param name="spName">name of the stored procedure</param>
    /// <param name="spSql">the SQL script that creates or updates the stored procedure</param>
    /// <param name="spRole">the role name to set the permission</param>
    /// <param name="errorMessage">an error message to receive any thrown exceptions</param>
    /// <returns>True if the operation succeeds, False otherwise</returns>
    public static bool AddOrUpdateStoredProcedure(DbConnection connection, string schema, string spName, string spSql,
        string spRole, ref string errorMessage) {
        var success = false;
        errorMessage = string.Empty;
        DbDataReader dr = null;
        try {
            var cmd = connection.CreateCommand();
            if (SingletonHolder505.xoh(Holder047.rcb(connection)))
                return false;
            SingletonHolder380.xeq(cmd, spSql);

            dr = cmd.ExecuteReader();
            SingletonHolder506.xoj(connection, spName, spRole, ref errorMessage);
            success = true;
        } catch (Exception e) {
            errorMessage = MessageFormatter.lhl(StringTable.jkz(47959), spName, ExceptionFormatter.jwp(e));
            success = false;
        } finally {
            dr?.Dispose();
        }

        return success;
    }


    /// <summary>
    ///     Grant permission to the object for a specific role
    /// </summary>
    /// <param name="connection">open DB connection</param>
    /// <param name="sqlObject">name of the stored procedure or table or view</param>
    /// <param name="spRole">name of the SQL role</param>
    /// <param name="errorMessage">an error message to receive any thrown exceptions</param>
    /// <returns>True if successful, False otherwise</returns>
    public static bool GrantPermission(DbConnection connection, string sqlObject, string spRole,
        ref string errorMessage) {
        var success = false;
        errorMessage = string.Empty;
        DbDataReader dr = null;
        try {
            if (!IsWindows()) return false;
            var cmd = connection.CreateCommand();
            var platform = SingletonHolder507.xol(Holder047.rcb(connection));
            SingletonHolder380.xeq(cmd,
                $"{StringTable.jkz(47908)}{sqlObject}{StringTable.jkz(47923)}{spRole}{StringTable.jkz(47305)}");

            dr = cmd.ExecuteReader();
            success = true;
        } catch (Exception ex) {
            errorMessage =
                $"{StringTable.jkz(47307)}{sqlObject}{StringTable.jkz(47332)}{spRole}{StringTable.jkz(47331)}{ExceptionFormatter.jwp(ex)}{StringTable.jkz(47344)}";
        } finally {
            dr?.Dispose();
        }

        return success;
    }


    /// <summary>
    ///     Create a new Role in the database
    /// </summary>
    /// <param name="connection">open DB connection</param>
    /// <param name="roleName">name of the role to create</param>
    /// <param name="errorMessage">an error message to receive any thrown exceptions</param>
    /// <returns>True if the role was created or already exists, False otherwise</returns>
    public static bool CreateRole(DbConnection connection, string roleName, ref string errorMessage) {
        var success = false;
        errorMessage = string.Empty;
        DbDataReader dr = null;
        try {
            if (!IsWindows()) return false;
            var cmd = connection.CreateCommand();
            var platform = SingletonHolder507.xol(Holder047.rcb(connection));
            SingletonHolder380.xeq(cmd, StringJoiner.jtx(StringTable.jkz(47140), roleName));
            dr = cmd.ExecuteReader();
            success = true;
        } catch (Exception e) {
            var n = ExceptionHelper.lnj(e);
            if (n == -2147217900 || n == -2146232060) {
                errorMessage = ExceptionMessageBuilder.jwl(StringTable.jkz(46622), roleName, StringTable.jkz(46608));
                success = true;
            } else {
                errorMessage =
                    $"{StringTable.jkz(46627)}{roleName}{StringTable.jkz(47041)}{ExceptionFormatter.jwp(e)}{StringTable.jkz(47063)}";
            }
        } finally {
            dr?.Dispose();
        }

        return success;
    }

    /// <summary>
    ///     Add a Role to the Current User in the database
    /// </summary>
    /// <param name="connection">open DB connection</param>
    /// <param name="roleName">the rolename to to add to the current user</param>
    /// <param name="errorMessage">an error message to receive any thrown exceptions</param>
    /// <returns>True if successful, False otherwise</returns>
    public static bool AddRoleToCurrentUser(DbConnection connection, string roleName, ref string errorMessage) {
        var success = false;
        errorMessage = string.Empty;
        DbDataReader dr = null;
        try {
            if (!IsWindows()) return false;
            var cmd = connection.CreateCommand();
            var platform = SingletonHolder507.xol(Holder047.rcb(connection));
            var user = StringBuilderText.jxd(SingletonHolder508.xon(platform, StringTable.jkz(47030)));
            SingletonHolder380.xeq(cmd,
                $"{StringTable.jkz(46915)}{roleName}{StringTable.jkz(46955)}{user}{StringTable.jkz(46950)}");

            dr = cmd.ExecuteReader();
            success = true;
        } catch (Exception e) {
            errorMessage =
                $"{StringTable.jkz(46947)}{roleName}{StringTable.jkz(46883)}{ExceptionFormatter.jwp(e)}{StringTable.jkz(46295)}";
        } finally {
            dr?.Dispose();
        }

        return success;
    }

    /// <summary>
    ///     Add a role to the given user
    /// </summary>
    /// <param name="connection">open DB connection</param>
    /// <param name="user">the user to receive the role</param>
    /// <param name="roleName">the role to add</param>
    /// <param name="errorMessage">an error message to receive any thrown exceptions</param>
    /// <returns>True if successful, False otherwise</returns>
    public static bool AddRoleToUser(DbConnection connection, string user, string roleName, ref string errorMessage) {
        var success = false;
        errorMessage = string.Empty;
        DbDataReader dr = null;
        try {
            if (!IsWindows()) return false;
            var cmd = connection.CreateCommand();
            var platform = SingletonHolder507.xol(Holder047.rcb(connection));
            SingletonHolder380.xeq(cmd,
                $"{StringTable.jkz(46149)}{roleName}{StringTable.jkz(46189)}{user}{StringTable.jkz(46184)}");

            dr = cmd.ExecuteReader();
            success = true;
        } catch (Exception e) {
            errorMessage =
                $"{StringTable.jkz(46181)}{roleName}{StringTable.jkz(46095)}{ExceptionFormatter.jwp(e)}{StringTable.jkz(46125)}";
        } finally {
            dr?.Dispose();
        }

        return success;
    }

    /// <summary>
    ///     Convert a data table to a dataset and serialize XML
    /// </summary>
    /// <param name="dtBuildSQL">the table to convert</param>
    /// <param name="dsName">name of the data set</param>
    /// <param name="elementName">name of the XML element for each row</param>
    /// <returns>the XML text, or an empty string when there is nothing to convert</returns>
    public static string ConvertDataTableToXML(DataTable dtBuildSQL, string dsName, string elementName) {
        if (dtBuildSQL == null || StringChecks.kqi(dsName))
            return string.Empty;
        var dataSet = SingletonHolder149.wmw(dsName);
        dataSet.Merge(dtBuildSQL, true, MissingSchemaAction.AddWithKey);
        var dataTable = dataSet.Tables[0];

        var stringBuilder = new StringBuilder();
        var writer = new StringWriter(stringBuilder);

        dataTable.TableName = elementName;
        foreach (DataColumn column in dataTable.Columns) column.ColumnMapping = MappingType.Attribute;

        dataSet.WriteXml(writer, XmlWriteMode.IgnoreSchema);
        var retVal = stringBuilder.ToString();
        return retVal;
    }


    /// <summary>
    ///     Makes 'field' values a safe SQL literal by cutting them after the first
    ///     semicolon that is not inside quotes, using a custom one-by-one check instead of
    ///     C# regular expression to improve performance
    /// </summary>
    /// <param name="fieldValue">a SQL literal</param>
    /// <returns>the literal up to and including the first unquoted semicolon, or the literal as is</returns>
    public static string SafeSqlLiteral(string fieldValue) {
        try {
            var quotes = 0;
            var length = 0;
            var value = fieldValue;
            for (var index = 0; index < value.Length; index++) {
                var ch = value[index];
                length++;

                // a quote toggles between inside and outside a literal
                if (ch == '\'') {
                    if (quotes == 0) quotes++;
                    else quotes--;
                }

                // a splitter outside a literal ends the expression
                if (ch == ';' && quotes == 0) return fieldValue.Substring(0, length);
            }
        } catch {
        }

        return fieldValue;
    }

    /// <summary>
    ///     Process a WHERE sql clause for database compatibility
    /// </summary>
    /// <param name="filter">the input WHERE clause as it stands</param>
    /// <param name="safeLiteral">cut the clause to a safe SQL literal first</param>
    /// <param name="fixDateFormat">convert the dates in the clause to the expected format</param>
    /// <param name="errorMessage">an error message to receive any thrown exceptions</param>
    /// <returns>the processed WHERE clause</returns>
    public static string ProcessFilter(string filter, bool safeLiteral, bool fixDateFormat, out string errorMessage) {
        errorMessage = string.Empty;

        if (StringChecks.kqi(filter))
            return filter;

        var processed = safeLiteral ? SafeSqlLiteral(filter) : filter;

        if (fixDateFormat)
            try {
                string[] dateOperators = {
                    StringTable.jkz(46341), StringTable.jkz(46378), StringTable.jkz(46375), StringTable.jkz(45296),
                    StringTable.jkz(43023), StringTable.jkz(43017), StringTable.jkz(43018), StringTable.jkz(43068),
                    StringTable.jkz(43396), StringTable.jkz(43418), StringTable.jkz(43414), StringTable.jkz(43344),
                    StringTable.jkz(43374), StringTable.jkz(43285), StringTable.jkz(42730), StringTable.jkz(42589),
                    StringTable.jkz(42585), StringTable.jkz(42599)
                };

                var dates = SingletonHolder515.xpb(ServerUrlResolver.jtt(processed), dateOperators,
                    StringSplitOptions.RemoveEmptyEntries);

                for (var i = 0; i < dates.Length; i++) {
                    var date = KeyNormalizer.lhj(dates[i]);
                    if (!StringComparer.oqw(date, StringTable.jkz(42613))) continue;

                    date = StringReplacer.lbq(date, StringTable.jkz(42613), "");

                    // Skip invalid dates
                    if (StringChecks.kqi(date) || !ael.lnx(KeyCharReader.kbp(date, 0))) continue;

                    var newDate = string.Empty;
                    if (SingletonHolder516.xpd(date, ref newDate)) processed = StringReplacer.lbq(processed, date, newDate);
                }
            } catch (Exception e) {
                errorMessage = MessageFormatter.lhl(StringTable.jkz(42514), filter, ExceptionFormatter.jwp(e));
            }

        return processed;
    }

    /// <summary>
    ///     Try and convert a given date string to the expected date format
    /// </summary>
    /// <param name="date">date string to fix</param>
    /// <param name="newDate">receives the converted date string</param>
    /// <returns>true if converted ok, false otherwise</returns>
    public static bool FixDateFormat(string date, ref string newDate) {
        var myDate = date;
        var success = false;

        // Try and convert date as is
        string errorMessage;
        StringFormatter2.jtz(StringTable.jkz(42122), date);
        var dateFormat = StringTable.jkz(42146);
        try {
            DateParser.lkj(date, dateFormat, CultureProvider.kqm());
            success = false;
            return success;
        } catch {
        }

        // Try and format date with colons instead of periods as separators
        newDate = afq.lqh(date, '.', ':');
        try {
            StringFormatter2.jtz(StringTable.jkz(42122), newDate);
            DateParser.lkj(newDate, dateFormat, CultureProvider.kqm());
            errorMessage = MessageFormatter.lhl(StringTable.jkz(42062), myDate, newDate);
            success = true;
            return success;
        } catch {
        }

        // Try and format date with forward slashes instead of dashes as separators
        newDate = afq.lqh(newDate, '-', '/');
        try {
            DateParser.lkj(newDate, dateFormat, CultureProvider.kqm());
            success = true;
        } catch {
            // Not a date so don't unpack
            success = false;
        }

        return success;
    }

    public static bool IsWindows() {
        var isWindows = AdminChecker.liv();

        return isWindows;
    }
}
