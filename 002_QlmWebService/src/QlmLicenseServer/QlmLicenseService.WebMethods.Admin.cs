/*
 * Private helpers that set up and repair a license server database. Script runners send table
 * creation SQL either piece by piece over OleDb for Access, or as one batch for SQL Server. Other
 * helpers run single commands, add or update stored procedures, reseed license model rows, fix the
 * casing of saved query SQL, and add or remove commerce provider rows. Most helpers report through
 * the IsResult passed in, calling WriteResult on success and WriteError on failure, instead of
 * letting exceptions escape. Errors that mean an object already exists are reported as results,
 * not errors, so running setup again is not treated as a failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using ZallaTra;
using QlmLicenseLib;
using QlmServerHelper;
using QlmServerUtils;
using CalneLio.CommerceProvidersDsTableAdapters;
using CalneLio.LicenseModelsDsTableAdapters;
using CalneLio.QueriesDsTableAdapters;
using CalneLio;
using Brilanor;


namespace QlmLicenseServer
{
    #region QlmLicenseService

    public partial class QlmLicenseService
    {

        #region Private Methods

            /// <summary>
            /// Runs a script for one table over an OleDb connection. The script is split so that
            /// each statement runs on its own command. tableName is used only in log and result
            /// messages.
            /// </summary>
            private static void RunOleDbScript(QlmContext context, DbConnection qlmConn, IsResult result, string sqlStatement, string tableName)
            {
                try
                {
                    LogEvent(context, StringTable.GetResourceString(475806), 4035, QlmEventType.Information,
                        StringTable.GetResourceString(475788), string.Empty,
                        String.Concat(StringTable.GetResourceString(475516), tableName, StringTable.GetResourceString(475505)));

                    #region Split string to isolate MS Access SQL statements (they must be run one at a time)

                    // The split pattern comes from the string table and is matched
                    // case-insensitively in multiline mode. Each piece between matches is one
                    // statement.
                    var statements = Regex.Split(sqlStatement,
                        StringTable.GetResourceString(475497), RegexOptions.IgnoreCase | RegexOptions.Multiline);

                    var items = statements;
                    var i = 0;
                    while (i < items.Length)
                    {
                        var item = items[i];
                        // Pieces that trim to empty are skipped. For example, a split giving
                        // "CREATE A", "   " and "CREATE B" runs two commands and writes two result
                        // lines.
                        var sql = item.Trim();
                        if (!String.IsNullOrEmpty(sql))
                        {
                            var command = ZallaTraFactory.CreateCommand(qlmConn);
                            command.CommandText = sql;
                            int rc;

                            LogEvent(context, StringTable.GetResourceString(475806), 10005, QlmEventType.Information,
                                StringTable.GetResourceString(475788), string.Empty,
                                String.Concat(StringTable.GetResourceString(475516), tableName, StringTable.GetResourceString(475505)));

                            // The catch blocks are outside the loop, so a failing statement stops
                            // every statement after it in the script.
                            rc = ZallaTraFactory.ExecuteNonQuery(command);

                            result.WriteResult(String.Concat(StringTable.GetResourceString(475486), tableName, StringTable.GetResourceString(475460)));
                        }
                        i++;
                    }
                    #endregion
                }
                catch (OleDbException ex)
                {
                    // The error is treated as "already exists" if any OleDb error carries one of
                    // the four listed native error numbers. The loop stops at the first match.
                    var alreadyExists = false;
                    foreach (OleDbError err in ex.Errors)
                        if (err.NativeError == 1913 || err.NativeError == 15025 || err.NativeError == 2714 || err.NativeError == 102)
                        {
                            alreadyExists = true;
                            if (alreadyExists)
                                break;
                        }
                    // The exception's own error code or HResult can also mark the error as
                    // "already exists", even when no native error number matched.
                    if (ex.ErrorCode == -2147217900 || ex.HResult == -2147217900)
                        alreadyExists = true;
                    if (alreadyExists)
                    {
                        // An existing object is reported through WriteResult, so the caller sees a
                        // message rather than an error.
                        string msg = String.Concat(StringTable.GetResourceString(475458), tableName, StringTable.GetResourceString(475460));
                        result.WriteResult(msg);
                    }
                    else
                    {
                        string msg = String.Format(StringTable.GetResourceString(475424), tableName, ex.Message);
                        result.WriteError(msg);
                    }
                }
                catch (Exception ex)
                {
                    // Any other exception type is passed on with its message only, without the
                    // table name.
                    result.WriteError(ex.Message);
                }
            }

            /// <summary>
            /// Runs the whole script as one command with no splitting. The script must already be a
            /// single batch the server accepts. Failures are sorted the same way as in
            /// RunOleDbScript.
            /// </summary>
            private static void RunSqlServerScript(QlmContext context, DbConnection qlmConn, IsResult result, string sqlStatement, string tableName)
            {
                try
                {
                    LogEvent(context, StringTable.GetResourceString(475606), 4035, QlmEventType.Information,
                        StringTable.GetResourceString(475588), string.Empty,
                        String.Concat(StringTable.GetResourceString(475572), tableName, StringTable.GetResourceString(475561)));

                    #region No split is performed on MS Access SQL statements as we assume them to be prepared TSQL statements

                    var sql = sqlStatement;
                    var command = ZallaTraFactory.CreateCommand(qlmConn);
                    command.CommandText = sql;
                    int rc;

                    LogEvent(context, StringTable.GetResourceString(475606), 10005, QlmEventType.Information,
                        StringTable.GetResourceString(475588), string.Empty,
                        String.Concat(StringTable.GetResourceString(475572), tableName, StringTable.GetResourceString(475561)));

                    rc = ZallaTraFactory.ExecuteNonQuery(command);

                    result.WriteResult(String.Concat(StringTable.GetResourceString(475553), tableName, StringTable.GetResourceString(475527)));
                    #endregion
                }
                catch (OleDbException ex)
                {
                    // This handler covers SQL Server reached through an OleDb provider. The
                    // SqlException handler below covers the native client. Both use the same four
                    // error numbers.
                    var alreadyExists = false;
                    foreach (OleDbError err in ex.Errors)
                        if (err.NativeError == 1913 || err.NativeError == 15025 || err.NativeError == 2714 || err.NativeError == 102)
                        {
                            alreadyExists = true;
                            if (alreadyExists)
                                break;
                        }
                    if (ex.ErrorCode == -2147217900 || ex.HResult == -2147217900)
                        alreadyExists = true;
                    if (alreadyExists)
                    {
                        string msg = String.Concat(StringTable.GetResourceString(475525), tableName, StringTable.GetResourceString(475527));
                        result.WriteResult(msg);
                    }
                    else
                    {
                        string msg = String.Format(StringTable.GetResourceString(475235), tableName, ex.Message);
                        result.WriteError(msg);
                    }
                }
                catch (SqlException ex)
                {
                    var alreadyExists = false;
                    // SqlError.Number plays the role that NativeError plays in the OleDb handler.
                    // Unlike that handler, no HResult check is made here.
                    foreach (SqlError err in ex.Errors)
                        if (err.Number == 1913 || err.Number == 15025 || err.Number == 2714 || err.Number == 102)
                        {
                            alreadyExists = true;
                            if (alreadyExists)
                                break;
                        }
                    if (alreadyExists)
                    {
                        string msg = String.Concat(StringTable.GetResourceString(475525), tableName, StringTable.GetResourceString(475527));
                        result.WriteResult(msg);
                    }
                    else
                    {
                        string msg = String.Format(StringTable.GetResourceString(475235), tableName, ex.Message);
                        result.WriteError(msg);
                    }
                }
                catch (Exception ex)
                {
                    result.WriteError(ex.Message);
                }
            }

            /// <summary>
            /// Calls one stored procedure with a single parameter taken from the context's
            /// connection string. Any failure is logged as a warning and not passed on, so setup
            /// continues.
            /// </summary>
            private static void RunLicenseInfoProcedure(QlmContext context, DbConnection qlmConn)
            {
                try
                {
                    // The connection string is parsed with the OleDb builder, so its keys follow
                    // OleDb keyword rules, and the value of one key becomes the parameter value.
                    var csbDsn = new OleDbConnectionStringBuilder(context.ConnectionString);

                    var paramValue = Convert.ToString(csbDsn[StringTable.GetResourceString(475141)]);
                    var fields = new List<QlmField>();
                    fields.Add(new QlmField(StringTable.GetResourceString(475161), StringTable.GetResourceString(475148), paramValue));

                    QlmDbUtils.ExecuteStoredProcedure(context, qlmConn, StringTable.GetResourceString(475381), fields);
                }
                catch (Exception)
                {
                    LogEvent(context, StringTable.GetResourceString(475356), 6240, QlmEventType.Warning,
                        StringTable.GetResourceString(475338), string.Empty, StringTable.GetResourceString(475314));
                }
            }

            /// <summary>
            /// Runs one non-query statement and writes the caller's message on success. Any
            /// failure, including one from creating the command, goes to WriteError with code 2001.
            /// </summary>
            private static void ExecuteCommandAndReport(QlmContext context, DbConnection qlmConn, string sqlCommand, IsResult result, string message)
            {
                try
                {
                    LogEvent(context, StringTable.GetResourceString(477000), 5281, QlmEventType.Information,
                        StringTable.GetResourceString(476982), string.Empty, StringTable.GetResourceString(476964));

                    var command = ZallaTraFactory.CreateCommand(qlmConn);
                    // Failures of the command itself are passed on, so the success message is
                    // written only when the statement ran.
                    try
                    {
                        command.CommandText = sqlCommand;
                        ZallaTraFactory.ExecuteNonQuery(command);
                    }
                    catch
                    {
                        throw;
                    }

                    // This is reached only when the command succeeded. Failures, including those
                    // of the command itself, go to WriteError.
                    result.WriteResult(message);
                }
                catch (Exception ex)
                {
                    result.WriteError(ex.Message, 2001);
                }
            }

            /// <summary>
            /// Creates a stored procedure, or rewrites it when it already exists. Unlike the other
            /// helpers, this one catches no exceptions. Failure reported by IsDbUtils is written as
            /// an error, with spComment as the text.
            /// </summary>
            private static void AddOrUpdateProcedure(DbConnection qlmConn, IsResult result, String spName, String spSQL, String spRole)
            {
                string spComment = string.Empty;
                // When the procedure exists, the first case-insensitive match of one string-table
                // text in the SQL is swapped for another. This lets the same source text be used
                // both to create and to replace the procedure.
                if (IsDbUtils.StoredProcedureExists(qlmConn, spName, ref spComment))
                    spSQL = ReplaceFirstIgnoreCase(spSQL, StringTable.GetResourceString(477154), StringTable.GetResourceString(477137));

                // The schema comes from application settings. The procedure name is prefixed with
                // a string-table value. On failure, spComment comes back holding the message that
                // is reported.
                if (!IsDbUtils.AddOrUpdateStoredProcedure(qlmConn, QlmWebService.Properties.Settings.Default.defaultDbSchema,
                        String.Concat(StringTable.GetResourceString(476934), spName), spSQL, spRole, ref spComment))
                {
                    result.WriteError(spComment, 2001);
                    return;
                }

                result.WriteResult(String.Concat(StringTable.GetResourceString(477183), spName, StringTable.GetResourceString(477173)));
            }

            /// <summary>
            /// Replaces only the first match, compared ordinally and ignoring case, and leaves the
            /// rest of the text as it is. For example, input "abcABC" with search "B" and replace
            /// "x" finds index 1 and returns "axcABC". If there is no match, input is returned
            /// unchanged.
            /// </summary>
            private static string ReplaceFirstIgnoreCase(string input, string search, string replace)
            {
                var index = input.IndexOf(search, StringComparison.OrdinalIgnoreCase);
                if (index < 0)
                    return input;

                // An empty search string is found at index 0, so replace is put in front of the
                // whole input.
                return String.Concat(input.Substring(0, index), replace, input.Substring(index + search.Length));
            }

            /// <summary>
            /// Clears the license models table and then inserts one row per model name. The status
            /// ID of each row is the name's position in the array, from 0 to 9.
            /// </summary>
            private static void InsertLicenseModels(QlmContext context, IsResult result)
            {
                try
                {
                    var ta = new LicenseModelsTableAdapter();
                    ta.Connection.ConnectionString = context.ConnectionString;
                    var inserted = false;
                    // DeleteAll runs before the per-ID checks, so the table ends up holding this
                    // fixed list rather than a merge with older rows.
                    ta.DeleteAll();

                    var modelNames = new[]
                    {
                        StringTable.GetResourceString(477121),
                        StringTable.GetResourceString(477116),
                        StringTable.GetResourceString(477106),
                        StringTable.GetResourceString(477100),
                        StringTable.GetResourceString(477087),
                        StringTable.GetResourceString(477068),
                        StringTable.GetResourceString(476797),
                        StringTable.GetResourceString(476775),
                        StringTable.GetResourceString(476759),
                        StringTable.GetResourceString(476747)
                    };

                    for (var statusId = 0; statusId < modelNames.Length; statusId++)
                    {
                        var count = ta.GetRecordsByStatusID(statusId);
                        // A null count is treated like zero, so the row is inserted in both cases.
                        if (!count.HasValue || count == 0)
                        {
                            ta.InsertRecord(statusId, modelNames[statusId]);
                            inserted = true;
                        }
                    }

                    // The message only tells whether at least one row was inserted. It does not
                    // give how many.
                    if (inserted)
                        result.WriteResult(StringTable.GetResourceString(476728));
                    else
                        result.WriteResult(StringTable.GetResourceString(476687));
                }
                catch (Exception ex)
                {
                    result.WriteError(ex.Message, 2001);
                }
            }

            /// <summary>
            /// Loads the saved queries and fixes the casing of field names in their SQL. It then
            /// writes each selected query back by name and reports its old and new SQL. Nothing is
            /// written if FixSearchesCasing returns false.
            /// </summary>
            private static void RepairQueries(QlmContext context, int repairOptions, IsResult result)
            {
                var htLic = CreateLicenseInfoFieldsHashtable(context);
                var fileName = "";
                // The old manager keeps the SQL as loaded. That SQL is used below for the before
                // text in each report line.
                var queriesMgrOld = new IsQueriesMgr(context);
                queriesMgrOld.LoadQueriesFromDb(out fileName);
                var queriesMgr = new IsQueriesMgr(context, queriesMgrOld);
                // The hashtable maps lowercased field names to their real casing.
                // FixSearchesCasing uses it to rewrite the SQL of the queries.
                var casingFixed = queriesMgr.FixSearchesCasing(htLic);
                if (!casingFixed)
                    return;

                foreach (var query in queriesMgr.Queries)
                {
                    // Only queries marked Selected are saved and reported.
                    if (!query.Selected) continue;

                    //fix sql case
                    var taQ = new QueriesTableAdapter();
                    taQ.Connection.ConnectionString = context.ConnectionString;
                    // The row is matched by query name, so the SQL is updated in place and no new
                    // row is added.
                    taQ.UpdateSqlStatement(query.Sql, query.Name);
                    var dbOldQuery = queriesMgrOld.GetQuery(query.Name);
                    var oldSql = dbOldQuery.Sql;
                    var newSql = query.Sql;
                    result.WriteResult(String.Format(StringTable.GetResourceString(476908), query.Name, oldSql, newSql));
                }
            }

            /// <summary>
            /// Builds a lookup from lowercased license info column names to the names as written,
            /// taken from the first table of the license info schema. It returns an empty table if
            /// the schema gives no table or no columns.
            /// </summary>
            private static Hashtable CreateLicenseInfoFieldsHashtable(QlmContext context)
            {
                var htLi = new Hashtable();
                var s = string.Empty;
                string nsName;
                GetLicenseInfoSchema(context, ref s, out nsName);

                var ds = QlmLicenseLib.QlmXmlUtils.LoadDataSetFromXml(s);
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Columns.Count > 0)
                {
                    foreach (DataColumn colLinq in ds.Tables[0].Columns)
                    {
                        // Hashtable.Add throws on a duplicate key. Two columns differing only in
                        // case, such as "Email" and "EMAIL", would both map to "email" and throw.
                        htLi.Add(colLinq.ColumnName.ToLower(), colLinq.ColumnName);

                        System.Console.WriteLine(colLinq.ColumnName);
                    }
                }

                return htLi;
            }

            /// <summary>
            /// Adds a commerce provider row only when none with this name exists, so calling it
            /// again with the same name adds nothing. Fields other than the name, class name and
            /// DLL name are set to empty strings, zero or false.
            /// </summary>
            private static void AddProviderIfMissing(CalneLio.CommerceProvidersDsTableAdapters.CommerceProvidersTableAdapter bProvidersTa,
                string bProviderName, string bProviderClassName, string bProviderDllName)
            {
                CalneLio.CommerceProvidersDs.CommerceProvidersDataTable providers = bProvidersTa.GetProvider(bProviderName);
                if (providers.Count == 0)
                    bProvidersTa.AddProvider(bProviderName, bProviderClassName, bProviderDllName, string.Empty,
                        string.Empty, 0, false, string.Empty, string.Empty,
                        string.Empty, string.Empty, string.Empty);
            }

            /// <summary>
            /// Deletes the provider with this name if a lookup finds any row for it. Otherwise it
            /// does nothing.
            /// </summary>
            private static void DeleteProviderIfExists(CalneLio.CommerceProvidersDsTableAdapters.CommerceProvidersTableAdapter bProvidersTa,
                string bProviderName)
            {
                CalneLio.CommerceProvidersDs.CommerceProvidersDataTable providers = bProvidersTa.GetProvider(bProviderName);
                if (providers.Count > 0)
                    bProvidersTa.DeleteProvider(bProviderName);
            }

            #endregion


        }

    #endregion
}
