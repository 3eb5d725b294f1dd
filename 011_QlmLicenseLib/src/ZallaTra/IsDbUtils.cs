/*
 * Static helpers that change or query database schema through QlmDal on a connection the caller
 * supplies. They add and drop columns, views and stored procedures, create roles, grant execute
 * rights and copy one column's data between connections. There are also string helpers for filters
 * and XML. Most database methods follow one shape: build SQL text, create a command, set its text,
 * run it with ExecuteReader, and close any reader in finally. They catch exceptions and put a
 * message in errorMessage rather than throwing. Several methods first check
 * QlmIntegratedSecurity.IsIntegratedSecurity or QlmLicenseSettings.IsWindows and return false
 * without running SQL. ProcessFilter relies on SafeSqlLiteral and FixDateFormat to rewrite filter
 * text.
 */
#region using

using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using QlmLicense;

#endregion

// ReSharper disable once CheckNamespace
namespace ZallaTra
{
    /// <summary>
    /// Holds only static members and no state; every call works on the connection it is given and
    /// never opens one itself.
    /// </summary>
    public class IsDbUtils
    {
        /// <summary>
        /// Returns true only when the ALTER statement runs without throwing. The type argument is
        /// appended raw after the bracketed column name, so it must be a complete type clause such
        /// as nvarchar(50) NULL. Table and column names are bracket-escaped, so a table named Lic]x
        /// becomes [Lic]]x].
        /// </summary>
        public static bool AddColumn(DbConnection connection, string table, string column, string type, ref string errorMessage)
        {
            var result = false;

            // Cleared first so that a successful call leaves an empty message rather than whatever
            // the caller passed in.
            errorMessage = string.Empty;

            DbDataReader dataReader = null;

            try
            {
                var command = QlmDal.CreateCommand(connection);

                var query = $@"ALTER TABLE [{EscapeIdentifier(table)}] ADD [{EscapeIdentifier(column)}] {type}";

                QlmDal.SetCommandText(command, query);

                // The statement returns no rows; the reader is kept only so that finally can close
                // it.
                dataReader = QlmDal.ExecuteReader(command);

                result = true;
            }
            catch (Exception ex)
            {
                result = false;

                errorMessage = $"Error in add column [{column}] in table [{table}]. {ex.GetHtmlMessage()}";
            }
            finally
            {
                // The reader stays null when CreateCommand, SetCommandText or ExecuteReader threw,
                // so there is nothing to close then.
                if (dataReader is not null)
                    QlmDal.CloseReader(dataReader);
            }

            return result;
        }

        /// <summary>
        /// Runs the script text exactly as given, with no escaping. On failure the whole script is
        /// copied into errorMessage, so long scripts make long messages.
        /// </summary>
        public static bool ExecuteScript(DbConnection connection, string script, ref string errorMessage)
        {
            var result = false;

            errorMessage = string.Empty;

            DbDataReader dataReader = null;

            try
            {
                var command = QlmDal.CreateCommand(connection);

                QlmDal.SetCommandText(command, script);

                dataReader = QlmDal.ExecuteReader(command);

                result = true;
            }
            catch (Exception ex)
            {
                result = false;

                errorMessage = $"Error in execute script [{script}]. {ex.GetHtmlMessage()}";
            }
            finally
            {
                if (dataReader is not null)
                    QlmDal.CloseReader(dataReader);
            }

            return result;
        }

        /// <summary>
        /// Mirrors AddColumn with DROP COLUMN; both names are bracket-escaped, and true means only
        /// that execution did not throw.
        /// </summary>
        public static bool RemoveColumn(DbConnection connection, string table, string column, ref string errorMessage)
        {
            var result = false;

            errorMessage = string.Empty;

            DbDataReader dataReader = null;

            try
            {
                var command = QlmDal.CreateCommand(connection);

                var query = $@"ALTER TABLE [{EscapeIdentifier(table)}] DROP COLUMN [{EscapeIdentifier(column)}]";

                QlmDal.SetCommandText(command, query);

                dataReader = QlmDal.ExecuteReader(command);

                result = true;
            }
            catch (Exception ex)
            {
                result = false;

                errorMessage = $@"Error in remove column [{column}] in table [{table}]. {ex.GetHtmlMessage()}";
            }
            finally
            {
                if (dataReader is not null)
                    QlmDal.CloseReader(dataReader);
            }

            return result;
        }

        /// <summary>
        /// The names are compared as string literals against information_schema.columns, so they
        /// are quote-doubled: O'Brien becomes O''Brien. Any exception also yields false, so check
        /// errorMessage to tell a missing column from a failed query.
        /// </summary>
        public static bool ColumnExists(DbConnection connection, string table, string column, ref string errorMessage)
        {
            var result = false;

            errorMessage = string.Empty;

            DbDataReader dataReader = null;

            try
            {
                var command = QlmDal.CreateCommand(connection);

                var query = $@"Select top 1 column_name, * from information_schema.columns where table_name = '{EscapeLiteral(table)}' and column_name = '{EscapeLiteral(column)}'";

                QlmDal.SetCommandText(command, query);

                dataReader = QlmDal.ExecuteReader(command);

                // True when at least one row came back, meaning the table has a column with that
                // exact name.
                result = QlmDal.Read(dataReader);
            }
            catch (Exception ex)
            {
                result = false;

                errorMessage = $"Error in column [{column}] exists in table [{table}]. {ex.GetHtmlMessage()}";
            }
            finally
            {
                if (dataReader is not null)
                    QlmDal.CloseReader(dataReader);
            }

            return result;
        }

        /// <summary>
        /// Reads every srcField value from srcTable on connection1 and issues one INSERT per row
        /// into tgtField of tgtTable on connection2. srcField, srcTable and tgtTable are
        /// interpolated without escaping, so callers must pass names ready to use in SQL.
        /// errorMessage is an out parameter here, unlike the ref parameters elsewhere.
        /// </summary>
        public static bool CopyData(DbConnection connection1, string srcTable, string srcField, DbConnection connection2, string tgtTable, string tgtField, out string errorMessage)
        {
            var result = false;
            errorMessage = string.Empty;

            DbDataReader dataReader = null;

            try
            {
                var command = QlmDal.CreateCommand(connection1);

                var query = $@"select {srcField} from {srcTable}";

                QlmDal.SetCommandText(command, query);

                dataReader = QlmDal.ExecuteReader(command);

                // An empty source skips the loop; the method still returns true with nothing
                // inserted.
                var read = QlmDal.HasRows(dataReader);

                if (read)
                {
                    var count = 0;

                    while (QlmDal.Read(dataReader))
                    {
                        // The value is quote-doubled because it becomes a string literal. A null
                        // value interpolates as empty text, so the row is inserted as an empty
                        // string.
                        var data = QlmDal.GetString(dataReader, srcField)?.Replace("'", "''");

                        // INSERT ... SELECT with a single literal adds exactly one row per source
                        // row; every value is stored as string text.
                        query = $@"INSERT INTO {tgtTable} ([{EscapeIdentifier(tgtField)}]) SELECT '{data}'";

                        // A fresh command is created for each row and disposed in the inner
                        // finally, while the source reader stays open on connection1.
                        var command1 = QlmDal.CreateCommand(connection2);

                        try
                        {
                            QlmDal.SetCommandText(command1, query);

                            QlmDal.CommitCommand(command1);

                            count++;
                        }
                        catch (Exception ex)
                        {
                            // The first failing insert stops the copy. count holds how many rows
                            // were already inserted, and those rows are not undone here. Returning
                            // from inside the loop still runs the outer finally, which closes the
                            // reader and connection2.
                            errorMessage = string.Format(StringTable.Lookup(164224), srcTable, srcField, tgtTable, tgtField, ex.GetHtmlMessage(), count.ToString(), connection1.ConnectionString);

                            return false;
                        }
                        finally
                        {
                            if (command1 is not null)
                                QlmDal.DisposeCommand(command1);
                        }
                    }
                }

                result = true;
            }
            catch (Exception ex)
            {
                result = false;

                errorMessage = $@"Error in copy data from [{srcField}] in table [{srcTable}] to [{tgtField}] in table [{tgtTable}]. {ex.GetHtmlMessage()} - [{connection1.ConnectionString}]";
            }
            finally
            {
                if (dataReader is not null) QlmDal.CloseReader(dataReader);

                // connection2 is closed on every path, success or failure, so a caller cannot keep
                // using it open after this call.
                if (connection2 is not null) QlmDal.CloseConnection(connection2);
            }

            return result;
        }

        /// <summary>
        /// The IF OBJECT_ID guard makes a missing view a no-op rather than an error. The two
        /// branches differ only in how the name is written inside OBJECT_ID: plain in one,
        /// bracketed in the other.
        /// </summary>
        public static bool DropView(DbConnection connection, string view, ref string errorMessage)
        {
            var result = false;

            errorMessage = string.Empty;

            DbDataReader dataReader = null;

            try
            {
                var command = QlmDal.CreateCommand(connection);

                string query;

                // In the second branch the name sits in brackets inside a string literal, so it is
                // bracket-escaped first and then quote-doubled: a]b' becomes [dbo].[a]]b''].
                if (QlmIntegratedSecurity.IsIntegratedSecurity(connection.ConnectionString))
                    query = $@"IF OBJECT_ID(N'dbo.{EscapeLiteral(view)}', N'V') IS NOT NULL BEGIN DROP VIEW [dbo].[{EscapeIdentifier(view)}] END";
                else
                    query = $@"IF OBJECT_ID(N'[dbo].[{EscapeLiteral(EscapeIdentifier(view))}]', N'V') IS NOT NULL DROP VIEW [dbo].[{EscapeIdentifier(view)}]";

                QlmDal.SetCommandText(command, query);

                dataReader = QlmDal.ExecuteReader(command);

                result = true;
            }
            catch (Exception ex)
            {
                result = true;

                errorMessage = $@"Error in dropping view [{view}]. {ex.GetHtmlMessage()}";
            }
            finally
            {
                if (dataReader is not null)
                    QlmDal.CloseReader(dataReader);
            }

            return result;
        }

        /// <summary>
        /// Returns false without running anything when the connection string uses integrated
        /// security. Otherwise an object_id guard means a missing procedure is not an error.
        /// </summary>
        public static bool DropStoredProcedure(DbConnection connection, string sp, ref string errorMessage)
        {
            var result = false;

            errorMessage = string.Empty;

            DbDataReader dataReader = null;

            try
            {
                var command = QlmDal.CreateCommand(connection);

                var query = string.Empty;

                if (QlmIntegratedSecurity.IsIntegratedSecurity(connection.ConnectionString))
                {
                    result = false;

                    return result;
                }

                query = $@"IF object_id('[dbo].[{EscapeLiteral(EscapeIdentifier(sp))}]') is not null DROP PROCEDURE [dbo].[{EscapeIdentifier(sp)}]";

                QlmDal.SetCommandText(command, query);

                dataReader = QlmDal.ExecuteReader(command);

                result = true;
            }
            catch (Exception ex)
            {
                result = true;

                errorMessage = $@"Error in dropping store procedure [{sp}]. {ex.GetHtmlMessage()}";
            }
            finally
            {
                if (dataReader is not null)
                    QlmDal.CloseReader(dataReader);
            }

            return result;
        }

        /// <summary>
        /// Looks in sysobjects for an object of type P with that exact name; true if any row is
        /// read. Under integrated security it returns false without querying, so false does not
        /// prove the procedure is absent.
        /// </summary>
        public static bool StoredProcedureExists(DbConnection connection, string sp, ref string errorMessage)
        {
            var result = false;

            errorMessage = string.Empty;
            DbDataReader dataReader = null;

            try
            {
                var command = QlmDal.CreateCommand(connection);

                var query = string.Empty;

                if (QlmIntegratedSecurity.IsIntegratedSecurity(connection.ConnectionString))
                {
                    result = false;

                    return result;
                }

                query = $@"select o.name from sysobjects o where o.type = 'P' and o.name = '{EscapeLiteral(sp)}'";

                QlmDal.SetCommandText(command, query);

                dataReader = QlmDal.ExecuteReader(command);

                if (QlmDal.Read(dataReader)) result = true;
            }
            catch (Exception ex)
            {
                result = false;

                errorMessage = $"Error in getting store procedure [{sp}]. {ex.GetHtmlMessage()}";
            }
            finally
            {
                if (dataReader is not null)
                    QlmDal.CloseReader(dataReader);
            }

            return result;
        }

        /// <summary>
        /// The statement comes from StringTable templates filled with viewName and viewSql, and
        /// also schema when one is given. None of these is escaped. The schema form is used only
        /// when the connection is not integrated security and schema is non-empty; otherwise the
        /// two-argument template is used.
        /// </summary>
        public static bool AddView(DbConnection connection, string schema, string viewName, string viewSql, ref string errorMessage)
        {
            var result = false;

            errorMessage = string.Empty;
            DbDataReader dataReader = null;

            try
            {
                var command = QlmDal.CreateCommand(connection);

                string query;

                if (QlmIntegratedSecurity.IsIntegratedSecurity(connection.ConnectionString))
                    query = string.Format(StringTable.Lookup(223914), viewName, viewSql);
                else
                    query = string.IsNullOrEmpty(schema) ? string.Format(StringTable.Lookup(223914), viewName, viewSql) : string.Format(StringTable.Lookup(224630), schema, viewName, viewSql);

                QlmDal.SetCommandText(command, query);

                dataReader = QlmDal.ExecuteReader(command);

                result = true;
            }
            catch (Exception ex)
            {
                result = false;

                errorMessage = $@"Error in creating view [{viewName}]. {viewSql} - {ex.GetHtmlMessage()}";
            }
            finally
            {
                if (dataReader is not null)
                    QlmDal.CloseReader(dataReader);
            }

            return result;
        }

        /// <summary>
        /// spSql is executed exactly as given, so it must be the full create or alter statement.
        /// spName and schema serve only the grant and the error message.
        /// </summary>
        public static bool AddOrUpdateStoredProcedure(DbConnection connection, string schema, string spName, string spSql, string spRole, ref string errorMessage)
        {
            var result = false;

            errorMessage = string.Empty;
            DbDataReader dataReader = null;

            try
            {
                var command = QlmDal.CreateCommand(connection);

                if (QlmIntegratedSecurity.IsIntegratedSecurity(connection.ConnectionString))
                {
                    result = false;

                    return result;
                }

                QlmDal.SetCommandText(command, spSql);

                dataReader = QlmDal.ExecuteReader(command);
                // The reader is closed before GrantPermission issues a second command on the same
                // connection, so no reader is still open when that command runs.
                dataReader.Close();

                // The grant's return value is not checked. GrantPermission clears errorMessage and
                // fills it on failure, so a true result here can still come with a grant error
                // message.
                GrantPermission(connection, spName, spRole, ref errorMessage);

                result = true;
            }
            catch (Exception ex)
            {
                result = false;

                errorMessage = $@"Error in creating stored procedure [{spName}]. {ex.GetHtmlMessage()}";
            }
            finally
            {
                if (dataReader is not null)
                    QlmDal.CloseReader(dataReader);
            }

            return result;
        }

        /// <summary>
        /// Returns false without running SQL when QlmLicenseSettings.IsWindows is false. sqlObject
        /// and spRole are inserted unescaped into the GRANT statement.
        /// </summary>
        public static bool GrantPermission(DbConnection connection, string sqlObject, string spRole, ref string errorMessage)
        {
            var result = false;

            errorMessage = string.Empty;
            DbDataReader dataReader = null;

            try
            {
                var isWindows = QlmLicenseSettings.IsWindows();

                if (isWindows is false)
                {
                    result = false;

                    return result;
                }

                var command = QlmDal.CreateCommand(connection);

                var builder = QlmDal.GetConnectionStringBuilder(connection);

                var query = $@"Grant Execute On {sqlObject} To {spRole}";

                QlmDal.SetCommandText(command, query);

                dataReader = QlmDal.ExecuteReader(command);

                result = true;
            }
            catch (Exception ex)
            {
                result = false;

                errorMessage = $@"Error in grant execute on {sqlObject} to {spRole}. {ex.GetHtmlMessage()}";
            }
            finally
            {
                if (dataReader is not null)
                    QlmDal.CloseReader(dataReader);
            }

            return result;
        }

        /// <summary>
        /// The CREATE statement text comes from a StringTable template filled with roleName. Like
        /// the other role methods, it does nothing and returns false when not on Windows.
        /// </summary>
        public static bool CreateRole(DbConnection connection, string roleName, ref string errorMessage)
        {
            var result = false;

            errorMessage = string.Empty;

            DbDataReader dataReader = null;

            try
            {
                var isWindows = QlmLicenseSettings.IsWindows();

                if (isWindows is false)
                {
                    result = false;

                    return result;
                }

                var command = QlmDal.CreateCommand(connection);

                var builder = QlmDal.GetConnectionStringBuilder(connection);

                QlmDal.SetCommandText(command, string.Format(StringTable.Lookup(221967), roleName));

                dataReader = QlmDal.ExecuteReader(command);

                result = true;
            }
            catch (Exception ex)
            {
                // These two HResult values are treated as success: the method returns true but
                // sets errorMessage from the string table. Callers therefore see true with a
                // non-empty message. Any other exception returns false.
                var errorCode = ex.HResult;
                var roleExists = errorCode is -2147217900 or -2146232060;
                if (!roleExists)
                {
                    result = false;

                    errorMessage = $@"Error adding Role {roleName} : {ex.GetHtmlMessage()}";
                }
                else
                {
                    result = true;

                    errorMessage = string.Format(StringTable.Lookup(222169), roleName, StringTable.Lookup(222094));
                }
            }
            finally
            {
                if (dataReader is not null)
                    QlmDal.CloseReader(dataReader);
            }

            return result;
        }

        /// <summary>
        /// The user name is read from the connection string through a key taken from the string
        /// table. The statement is built from three string-table fragments around the role and
        /// user, none of them escaped. Any exception from the key lookup lands in the catch and
        /// returns false.
        /// </summary>
        public static bool AddRoleToCurrentUser(DbConnection connection, string roleName, ref string errorMessage)
        {
            var result = false;

            errorMessage = string.Empty;

            DbDataReader dataReader = null;

            try
            {
                var isWindows = QlmLicenseSettings.IsWindows();

                if (isWindows is false)
                {
                    result = false;

                    return result;
                }

                var command = QlmDal.CreateCommand(connection);

                var builder = QlmDal.GetConnectionStringBuilder(connection);

                var user = builder[StringTable.Lookup(222527)].ToString();

                QlmDal.SetCommandText(command, $"{StringTable.Lookup(222486)}{roleName}{StringTable.Lookup(222319)}{user}{StringTable.Lookup(222434)}");

                dataReader = QlmDal.ExecuteReader(command);

                result = true;
            }
            catch (Exception ex)
            {
                result = false;

                errorMessage = $@"Error adding user to role [{roleName}] : {ex.GetHtmlMessage()}";
            }
            finally
            {
                if (dataReader is not null)
                    QlmDal.CloseReader(dataReader);
            }

            return result;
        }

        /// <summary>
        /// Same as AddRoleToCurrentUser, except the user is passed in rather than read from the
        /// connection string, and different string-table fragments build the statement.
        /// </summary>
        public static bool AddRoleToUser(DbConnection connection, string user, string roleName, ref string errorMessage)
        {
            var result = false;

            errorMessage = string.Empty;

            DbDataReader dataReader = null;

            try
            {
                var isWindows = QlmLicenseSettings.IsWindows();

                if (isWindows is false)
                {
                    result = false;

                    return result;
                }

                var command = QlmDal.CreateCommand(connection);

                var builder = QlmDal.GetConnectionStringBuilder(connection);

                QlmDal.SetCommandText(command, $"{StringTable.Lookup(222990)}{roleName}{StringTable.Lookup(223206)}{user}{StringTable.Lookup(223201)}");

                dataReader = QlmDal.ExecuteReader(command);

                result = true;
            }
            catch (Exception ex)
            {
                result = false;

                errorMessage = $@"Error adding user to role [{roleName}] : {ex.GetHtmlMessage()}";
            }
            finally
            {
                if (dataReader is not null)
                    QlmDal.CloseReader(dataReader);
            }

            return result;
        }

        /// <summary>
        /// A null table or an empty dsName gives an empty string. Otherwise the table is merged
        /// into a new DataSet whose name becomes the root element. The merged table is renamed to
        /// elementName so each row becomes one element, and every column is mapped to an attribute.
        /// For example, dsName Rows, elementName Row and a column Id=5 give &lt;Rows&gt;&lt;Row
        /// Id="5" /&gt;&lt;/Rows&gt;.
        /// </summary>
        public static string ConvertDataTableToXML(DataTable dtBuildSQL, string dsName, string elementName)
        {
            StringBuilder sb = null;
            StringWriter sw = null;

            var result = string.Empty;

            if (dtBuildSQL is null || string.IsNullOrEmpty(dsName))
            {
                result = string.Empty;
            }
            else
            {
                var ds = new DataSet(dsName);

                sb = new StringBuilder();
                sw = new StringWriter(sb);

                // The rename and mapping changes below are made on the DataSet's own table, which
                // Merge creates from the source table's schema and rows.
                ds.Merge(dtBuildSQL, true, MissingSchemaAction.AddWithKey);

                ds.Tables[0].TableName = elementName;

                foreach (DataColumn column in ds.Tables[0].Columns)
                {
                    column.ColumnMapping = MappingType.Attribute;
                }

                // IgnoreSchema leaves out the inline XSD, so only the data elements are written.
                ds.WriteXml(sw, XmlWriteMode.IgnoreSchema);

                result = sb.ToString();
            }

            return result;
        }

        /// <summary>
        /// Cuts the text just after the first semicolon that falls outside single quotes. count
        /// flips between 0 and 1 at each quote, so a doubled quote '' leaves it unchanged. For
        /// example, a='x;y'; drop becomes a='x;y'; because the semicolon at index 4 is inside
        /// quotes and the one at index 7 is not. A null input throws inside the try and is returned
        /// unchanged.
        /// </summary>
        public static string SafeSqlLiteral(string fieldValue)
        {
            try
            {
                var count = 0;
                var length = 0;
                var text = fieldValue;

                for (var index = 0; index < text.Length; ++index)
                {
                    var character = text[index];

                    ++length;

                    if (character == '\'')
                    {
                        if (count == 0)
                            ++count;
                        else
                            --count;
                    }

                    if (character == ';' && count == 0)
                        return fieldValue.Substring(0, length);
                }
            }
            catch
            {
            }

            return fieldValue;
        }

        /// <summary>
        /// Null or empty filters come back unchanged. Otherwise the filter is optionally trimmed by
        /// SafeSqlLiteral. Then, if fixDateFormat is set, any CONVERT( argument that starts with a
        /// digit is rewritten by FixDateFormat. A failure during the date pass keeps whatever
        /// result was reached and fills errorMessage.
        /// </summary>
        public static string ProcessFilter(string filter, bool safeLiteral, bool fixDateFormat, out string errorMessage)
        {
            var result = filter;

            errorMessage = string.Empty;

            if (string.IsNullOrEmpty(filter))
            {
                result = filter;
            }
            else
            {
                result = safeLiteral ? SafeSqlLiteral(filter) : filter;

                if (fixDateFormat)
                {
                    try
                    {
                        // Split checks separators in array order at each position, so longer
                        // operators are listed before their prefixes. For example, >= comes before
                        // > and =, so a >= is not split into > and a leftover =.
                        var array = new string[18]
                        {
                            "!>=",
                            "!<=",
                            "!<>",
                            ">=",
                            "<=",
                            "<>",
                            "BETWEEN",
                            "NOT LIKE",
                            "NOT IN",
                            "NOT=",
                            "NOT >",
                            "NOT !>",
                            "NOT ><",
                            "NOT <",
                            "!<",
                            "!=",
                            ">",
                            "="
                        };

                        // The pieces come from an uppercased copy, but the replacement is made on
                        // result with its original case. So Replace finds a piece only where its
                        // characters match exactly, as they do for digits and punctuation.
                        var strings = result.ToUpper().Split(array, StringSplitOptions.RemoveEmptyEntries);

                        for (var i = 0; i < strings.Length; ++i)
                        {
                            var text = strings[i];

                            var str = text.Trim();
                            if (str.StartsWith("CONVERT("))
                            {
                                // The remainder runs up to the next operator, so FixDateFormat
                                // only changes it when the whole remainder parses in its exact
                                // format.
                                var item = str.Replace("CONVERT(", "");
                                var flag = !string.IsNullOrEmpty(item) && char.IsDigit(item[0]);

                                if (flag)
                                {
                                    var newDate = string.Empty;
                                    var flag2 = FixDateFormat(item, ref newDate);
                                    if (flag2)
                                    {
                                        result = result.Replace(item, newDate);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        errorMessage = $"Error processing filter [{filter}] - {ex.GetHtmlMessage()}";
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false when the text already parses in the fixed format, because nothing needs
        /// changing. Otherwise it first turns '.' into ':', then also '-' into '/', and returns
        /// true at the first form that parses, with newDate holding it. A time part 10.15.30
        /// becomes 10:15:30. If no form parses, it returns false, yet newDate still holds the
        /// rewritten text.
        /// </summary>
        public static bool FixDateFormat(string date, ref string newDate)
        {
            const string format = "MM/dd/yyyy HH:mm:ss tt";

            try
            {
                var dateTime = DateTime.ParseExact(date, format, CultureInfo.InvariantCulture);

                return false;
            }
            catch
            {
            }

            newDate = date.Replace('.', ':');

            try
            {
                var dateTime1 = DateTime.ParseExact(newDate, format, CultureInfo.InvariantCulture);

                return true;
            }
            catch
            {
            }

            newDate = newDate.Replace('-', '/');

            try
            {
                var dateTime2 = DateTime.ParseExact(newDate, format, CultureInfo.InvariantCulture);
                return true;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Passes straight through to QlmLicenseSettings.IsWindows, the same check the role and
        /// grant methods use before running SQL.
        /// </summary>
        public static bool IsWindows()
        {
            var result = QlmLicenseSettings.IsWindows();

            return result;
        }

        /// <summary>
        /// Doubles each ] so that a name inside [...] cannot end the bracket early. Null stays
        /// null, which interpolates as empty text.
        /// </summary>
        private static string EscapeIdentifier(string name)
        {
            return name?.Replace("]", "]]");
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a '...' SQL literal. Null stays
        /// null, which interpolates as empty text.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value?.Replace("'", "''");
        }
    }
}
