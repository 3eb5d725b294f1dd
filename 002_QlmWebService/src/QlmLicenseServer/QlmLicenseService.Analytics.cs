/*
 * Serves analytics requests and repairs duplicate license keys for the license service. The two
 * query methods decrypt a caller filter, build a dialect-specific SQL aggregate over
 * vw_qlm_analytics, and return the rows through ConvertDataSetToString. The two delete methods
 * decrypt an install ID or date and remove analytics rows through AnalyticsInstallsTableAdapter.
 * Every public method follows the same order: open a ZenvoTor element, check the license, validate
 * and decrypt the request, do the work, and close the element in finally so the out response is
 * set on every path. RepairDuplicateLicenseKeys instead writes warnings into a response it is
 * given.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using QlmLicenseLib;
using QlmRestService;
using QlmServerHelper;
using QlmServerUtils;
using Brilanor;
using CalneLio;
using CalneLio.AnalyticsInstallsDsTableAdapters;
using CalneLio.LicenseKeysRepairDsTableAdapters;
using QlmWebService;
using QlmWebService.Model;
using QlmWebService.Model.SOAP;
using static QlmRestService.QlmLicenseServiceRest;
namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        /// <summary>Get the number of installations throug the time (each day X installations).</summary>
        /// <param name="response">XML of the response.</param>
        public static void AnalyticsGetInstallsByDay(QlmContext qlmContext, string eFilter, string dateField, out string dataSet, out string response)
        {
            // The out parameter is set first because the early returns below skip the query, and
            // the caller still needs a defined value.
            dataSet = string.Empty;
            System.Data.Common.DbConnection conn = null;
            IsResult wsResponse = new IsResult();
            try
            {
                wsResponse.WriteStartElement("ZenvoTor");
                string errorMsg = string.Empty;
                // The return still runs the finally block, so the element is closed and the
                // response is assigned even when the license check fails.
                if (!CheckLicense(null, out errorMsg)) { wsResponse.WriteError(errorMsg); return; }

                string bError = string.Empty; string filter = string.Empty;
                // When communication encryption is on, the filter must be encrypted with the admin
                // key. Otherwise the communication key is used, so a client must match the server
                // setting or validation fails.
                bool bEncrypt = QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, ServerPropertyNames.EncryptCommunication, bool.TrueString, false);
                string filterKey = GetCommunicationEncryptionKey();
                if (bEncrypt) filterKey = GetAdminEncryptionKey();
                EServerErrorCode qErrorCode;
                // ValidateRequest turns the encrypted eFilter into plain filter text. On failure,
                // it gives back the message and error code that are written to the caller.
                if (!ValidateRequest(qlmContext, eFilter, filterKey, "AnalyticsInstallsPerDay", ref filter, ref bError, out qErrorCode))
                {
                    wsResponse.WriteError(bError, (int)qErrorCode); return;
                }

                conn = GetConnection(qlmContext);
                string dateParameter = "InstalledDate";
                // The comparison ignores case, so "activationdate" also selects ActivationDate.
                // Any other value, including null or empty, falls back to InstalledDate.
                if (string.Compare(dateField, "ActivationDate", true) == 0) dateParameter = "ActivationDate";

                // The filter is appended after the fixed WHERE clause, so it must start as an
                // extra condition. For example, "where Product='X'" becomes " AND Product='X'",
                // and "Product='X'" becomes "AND Product='X'".
                if (!string.IsNullOrEmpty(filter)) filter = filter.ToUpper().StartsWith("WHERE ") ? " AND " + filter.Substring(6) : "AND " + filter;

                string nativeSyntax = QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, ServerPropertyNames.NativeSyntax, QlmWebService.Properties.Settings.Default.sqlSyntax);
                string commandText;
                // Only the exact string "MSSQL" picks the CAST-to-DATE form. Any other configured
                // syntax gets the DATE_FORMAT grouping.
                if (nativeSyntax == "MSSQL")
                {
                    // Casting to DATE drops the time of day, so all installs on the same calendar
                    // day fall into one group with one count.
                    commandText = string.Format("SELECT CAST({0} AS DATE) CreationDate, COUNT(ID) CountInstalls FROM vw_qlm_analytics WHERE ({0} IS NOT NULL)", dateParameter, dateParameter);
                    if (!string.IsNullOrEmpty(filter)) commandText = commandText + filter;
                    commandText = commandText + string.Format(" GROUP BY CAST({0} AS DATE) ORDER BY CAST({0} AS DATE)", dateParameter);
                }
                else
                {
                    commandText = string.Format("SELECT {0} InstalledDate, COUNT(ID) CountInstalls FROM vw_qlm_analytics WHERE ({0} IS NOT NULL)", dateParameter, dateParameter);
                    if (!string.IsNullOrEmpty(filter)) commandText = commandText + filter;
                    // The rows are grouped by the formatted day, but the column returned is the
                    // raw date value under the alias InstalledDate, even when ActivationDate is
                    // the column being grouped.
                    commandText = commandText + string.Format(" GROUP BY DATE_FORMAT({0}, '%Y-%m-%d') ORDER BY {0}", dateParameter);
                }

                // The command and adapter come from the provider factory, so the same code runs
                // against whichever database provider the connection uses.
                System.Data.Common.DbCommand cmd = ZallaTra.ZallaTraFactory.CreateCommand(conn);
                cmd.CommandText = commandText;
                System.Data.Common.DbDataAdapter dbAdapter = ZallaTra.ZallaTraFactory.CreateDataAdapter();
                dbAdapter.SelectCommand = cmd;
                System.Data.DataSet ds = new System.Data.DataSet();
                try
                {
                    dbAdapter.Fill(ds);
                    // processDateInGetDataSet is passed through to control how date columns are
                    // handled when the DataSet is converted to a string.
                    dataSet = ConvertDataSetToString(qlmContext, ds, QlmWebService.Properties.Settings.Default.processDateInGetDataSet);
                }
                catch (Exception exSql)
                {
                    // The message includes the full SQL text, which helps match a failing query to
                    // the filter that produced it.
                    string message = string.Format(GetResource("MsgMethodExecutionError"), commandText, QlmServerUtils.QlmStringUtils.GetExceptionMessage(exSql));
                    wsResponse.WriteError(message, 3000);
                    LogEvent(qlmContext, "AnalyticsInstallsPerDay", 270, QlmEventType.Error, "AnalyticsInstallsPerDay", string.Empty, message);
                    // Rethrowing sends control to the outer catch as well, so a SQL failure writes
                    // a second error and logs a second event, under its own event number.
                    throw;
                }
            }
            catch (Exception ex)
            {
                wsResponse.WriteError(ex, "ServiceExecutionError", 3000);
                LogEvent(qlmContext, "AnalyticsInstallsPerDay", 1754, QlmEventType.Error, "AnalyticsInstallsPerDay", string.Empty, QlmServerUtils.QlmStringUtils.GetExceptionMessage(ex));
            }
            finally
            {
                wsResponse.WriteFullEndElement();
                response = wsResponse.GetResult();
                // The connection is closed only if it was opened. Failures before GetConnection
                // leave conn null.
                if (conn != null) QlmDataUtils.CloseConnection(conn);
            }
        }

        /// <summary>Get the number of users throug the time (each day X users).</summary>
        /// <param name="eFilter">Filter clause.</param>
        /// <param name="response">XML Response.</param>
        public static void AnalyticsGetUsersPerDay(QlmContext qlmContext, string eFilter, string dateField, out string dataSet, out string response)
        {
            dataSet = string.Empty;
            System.Data.Common.DbConnection conn = null;
            IsResult wsResponse = new IsResult();
            try
            {
                wsResponse.WriteStartElement("ZenvoTor");
                string errorMsg = string.Empty;
                if (!CheckLicense(null, out errorMsg)) { wsResponse.WriteError(errorMsg); return; }

                string bError = string.Empty; string filter = string.Empty;
                bool bEncrypt = QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, ServerPropertyNames.EncryptCommunication, bool.TrueString, false);
                string filterKey = GetCommunicationEncryptionKey();
                if (bEncrypt) filterKey = GetAdminEncryptionKey();
                EServerErrorCode qErrorCode;
                if (!ValidateRequest(qlmContext, eFilter, filterKey, "AnalyticsDevicesPerDay", ref filter, ref bError, out qErrorCode))
                {
                    wsResponse.WriteError(bError, (int)qErrorCode); return;
                }

                // Unlike the method above, this one compares dateField exactly and
                // case-sensitively with lowercase names. Only "creationdate" and "lastlogindate"
                // build a query, and dateField itself is written into the SQL as the column name.
                conn = GetConnection(qlmContext);
                string commandText = string.Empty;
                string dateParameter = "CreationDate";

                if (dateField == "creationdate")
                {
                    // When the configured syntax equals the default value, the DATE_FORMAT form is
                    // used. Any other value uses FORMAT instead.
                    if (QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, ServerPropertyNames.NativeSyntax, QlmWebService.Properties.Settings.Default.sqlSyntax) == ServerPropertyDefaultValues.NativeSyntax)
                    {
                        // Rows are grouped by month, not by day, and each month is labelled as its
                        // first day. Counting DISTINCT UserID means one user seen on several days
                        // of a month counts once for that month.
                        commandText = string.Format("SELECT DATE_FORMAT({0}, '%Y-%m-01') CreationDate, COUNT(DISTINCT(UserID)) CountUsers FROM vw_qlm_analytics WHERE ({0} IS NOT NULL)", dateField, dateParameter);
                        // Here the filter is appended as " AND " plus the filter text, with no
                        // removal of a leading WHERE. A filter meant for this method must
                        // therefore be a bare condition.
                        if (!string.IsNullOrEmpty(filter)) commandText = commandText + string.Format(" AND {0}", filter);
                        commandText = commandText + string.Format(" GROUP BY DATE_FORMAT(CreationDate, '%Y-%m') ORDER BY CreationDate", dateField);
                    }
                    else
                    {
                        // FORMAT with 'yyyy-MM' labels each month as year and month only, with no
                        // day part, so the label differs from the other syntax branch.
                        commandText = string.Format("SELECT FORMAT({0}, 'yyyy-MM') CreationDate, COUNT(DISTINCT(UserID)) CountUsers FROM vw_qlm_analytics WHERE ({0} IS NOT NULL)", dateField, dateParameter);
                        if (!string.IsNullOrEmpty(filter)) commandText = commandText + string.Format(" AND {0}", filter);
                        commandText = commandText + string.Format(" GROUP BY FORMAT({0}, 'yyyy-MM') ORDER BY CreationDate", dateField);
                    }
                }
                else if (dateField == "lastlogindate")
                {
                    if (QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, ServerPropertyNames.NativeSyntax, QlmWebService.Properties.Settings.Default.sqlSyntax) == ServerPropertyDefaultValues.NativeSyntax)
                    {
                        commandText = string.Format("SELECT DATE_FORMAT({0}, '%Y-%m-01') LastLoginDate, COUNT(DISTINCT(UserID)) CountUsers FROM vw_qlm_analytics WHERE ({0} IS NOT NULL)", dateField, dateParameter);
                        if (!string.IsNullOrEmpty(filter)) commandText = commandText + string.Format(" AND {0}", filter);
                        // Unlike the creationdate branch, which groups on the fixed CreationDate
                        // column, this one groups on the dateField column.
                        commandText = commandText + string.Format(" GROUP BY DATE_FORMAT({0}, '%Y-%m') ORDER BY LastLoginDate", dateField);
                    }
                    else
                    {
                        commandText = string.Format("SELECT FORMAT({0}, 'yyyy-MM') LastLoginDate, COUNT(DISTINCT(UserID)) CountUsers FROM vw_qlm_analytics WHERE ({0} IS NOT NULL)", dateField, dateParameter);
                        if (!string.IsNullOrEmpty(filter)) commandText = commandText + string.Format(" AND {0}", filter);
                        commandText = commandText + string.Format(" GROUP BY FORMAT({0}, 'yyyy-MM') ORDER BY LastLoginDate", dateField);
                    }
                }
                System.Data.Common.DbCommand cmd = ZallaTra.ZallaTraFactory.CreateCommand(conn);
                cmd.CommandText = commandText;
                System.Data.Common.DbDataAdapter dbAdapter = ZallaTra.ZallaTraFactory.CreateDataAdapter();
                dbAdapter.SelectCommand = cmd;
                System.Data.DataSet ds = new System.Data.DataSet();
                try
                {
                    dbAdapter.Fill(ds);
                    dataSet = ConvertDataSetToString(qlmContext, ds, QlmWebService.Properties.Settings.Default.processDateInGetDataSet);
                }
                catch (Exception exSql)
                {
                    string message = string.Format(GetResource("MsgMethodExecutionError"), commandText, QlmServerUtils.QlmStringUtils.GetExceptionMessage(exSql));
                    wsResponse.WriteError(message, 3000);
                    // The log and error names used here are the ones used for devices per day,
                    // with their own event numbers, which keeps them apart from the installs query
                    // above.
                    LogEvent(qlmContext, "AnalyticsDevicesPerDay", 5150, QlmEventType.Error, "AnalyticsDevicesPerDay", string.Empty, message);
                    throw;
                }
            }
            catch (Exception ex)
            {
                wsResponse.WriteError(ex, "ServiceExecutionError", 3000);
                LogEvent(qlmContext, "AnalyticsDevicesPerDay", 5155, QlmEventType.Error, "AnalyticsDevicesPerDay", string.Empty, QlmServerUtils.QlmStringUtils.GetExceptionMessage(ex));
            }
            finally
            {
                wsResponse.WriteFullEndElement();
                response = wsResponse.GetResult();
                // As in the installs query, the finally block always sets the response and closes
                // an opened connection.
                if (conn != null) QlmDataUtils.CloseConnection(conn);
            }
        }

        /// <summary>Deletes the install track (session close).</summary>
        /// <param name="eInstallID">Install ID.</param>
        /// <param name="response">Response XML.</param>
        public static void AnalyticsDeleteInstall(QlmContext qlmContext, string eInstallID, out string response)
        {
            // No connection is opened here because the table adapter manages its own connection.
            // The finally block therefore only finishes the XML.
            IsResult wsResponse = new IsResult();
            try
            {
                wsResponse.WriteStartElement("ZenvoTor");
                string errorMsg = string.Empty;
                if (!CheckLicense(null, out errorMsg)) { wsResponse.WriteError(errorMsg); return; }

                string bError = string.Empty; string installID = string.Empty;
                EServerErrorCode qErrorCode;
                // Delete requests are always decrypted with the admin key, whatever the
                // communication-encryption setting is.
                if (!ValidateRequest(qlmContext, eInstallID, GetAdminEncryptionKey(), "AnalyticsDeleteInstall", ref installID, ref bError, out qErrorCode))
                {
                    wsResponse.WriteError(bError, (int)qErrorCode); return;
                }

                // EnableAnalytics defaults to true when it is not configured. The thrown
                // QlmException is caught below, so a disabled server still returns a well-formed
                // error response.
                if (!QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, ServerPropertyNames.EnableAnalytics, true))
                {
                    throw new QlmException(EServerErrorCode.RequestBlocked_OperationDisabled, wsResponse, "AnalyticsInstallsOpts");
                }

                AnalyticsInstallsTableAdapter adapter = new AnalyticsInstallsTableAdapter();
                // The generated adapter's connection string is replaced with the context's string,
                // so the delete runs against this request's database.
                adapter.Connection.ConnectionString = qlmContext.ConnectionString;
                int iInstalls = adapter.DeleteInstall(installID);
                // The adapter returns the number of rows it deleted. Zero is reported as an error
                // with code 200, not as an exception.
                if (iInstalls >= 1) wsResponse.WriteResult(string.Format(QlmLicenseServiceRest.GetResource("AnalyticsDeletedInstall"), installID));
                else wsResponse.WriteError(string.Format(QlmLicenseServiceRest.GetResource("AnalyticsDeletedInstallNone"), installID), 200);
            }
            catch (Exception ex)
            {
                wsResponse.WriteError(ex, "ServiceExecutionError", 3000);
                LogEvent(qlmContext, "AnalyticsDeleteInstall", 1754, QlmEventType.Error, "AnalyticsDeleteInstall", string.Empty, QlmServerUtils.QlmStringUtils.GetExceptionMessage(ex));
            }
            finally
            {
                wsResponse.WriteFullEndElement();
                response = wsResponse.GetResult();
            }
        }

        /// <summary>Deletes the install track by call date -or all- (session close).</summary>
        /// <param name="eInstalledDate">Date for delete previous installations. Empty to delete all.</param>
        /// <param name="response">Response XML.</param>
        public static void AnalyticsDeleteInstalls(QlmContext qlmContext, string eInstalledDate, out string response)
        {
            IsResult wsResponse = new IsResult();
            try
            {
                wsResponse.WriteStartElement("ZenvoTor");
                string errorMsg = string.Empty;
                if (!CheckLicense(null, out errorMsg)) { wsResponse.WriteError(errorMsg); return; }

                string bError = string.Empty; string installedDate = string.Empty;
                EServerErrorCode qErrorCode;
                // The decrypted value may be empty, which is handled below as "delete everything".
                if (!ValidateRequest(qlmContext, eInstalledDate, GetAdminEncryptionKey(), "AnalyticsDeleteInstalls", ref installedDate, ref bError, out qErrorCode))
                {
                    wsResponse.WriteError(bError, (int)qErrorCode); return;
                }

                if (!QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, ServerPropertyNames.EnableAnalytics, true))
                {
                    throw new QlmException(EServerErrorCode.RequestBlocked_OperationDisabled, wsResponse, "AnalyticsInstallsOpts");
                }

                AnalyticsInstallsTableAdapter adapter = new AnalyticsInstallsTableAdapter();
                adapter.Connection.ConnectionString = qlmContext.ConnectionString;
                int iInstalls = 0;
                // An empty or null decrypted date removes every analytics install row through
                // DeleteAll.
                if (string.IsNullOrEmpty(installedDate)) iInstalls = adapter.DeleteAll();
                else
                {
                    // The date must match "yyyy-MM-dd HH:mm" exactly. A value with seconds, or in
                    // another layout, throws FormatException, which the catch below reports as a
                    // service error.
                    DateTime dInstalledDate = DateTime.ParseExact(installedDate, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                    iInstalls = adapter.DeleteInstallByDate(dInstalledDate);
                }
                // The message reports the number of rows deleted. When nothing matched, the result
                // is an error with code 200.
                if (iInstalls >= 1) wsResponse.WriteResult(string.Format(QlmLicenseServiceRest.GetResource("AnalyticsDeletedInstalls"), iInstalls));
                else wsResponse.WriteError(string.Format(QlmLicenseServiceRest.GetResource("AnalyticsDeletedInstallsNone")), 200);
            }
            catch (Exception ex)
            {
                wsResponse.WriteError(ex, "ServiceExecutionError", 3000);
                LogEvent(qlmContext, "AnalyticsDeleteInstalls", 1754, QlmEventType.Error, "AnalyticsDeleteInstalls", string.Empty, QlmServerUtils.QlmStringUtils.GetExceptionMessage(ex));
            }
            finally
            {
                wsResponse.WriteFullEndElement();
                response = wsResponse.GetResult();
            }
        }

        /// <summary>
        /// Finds activation keys held by more than one license row and handles all but the first
        /// row for each key. For a key with three rows, the second and third each produce a warning
        /// and a log entry. They are also deleted by ID when eRepairOptions is nonzero and
        /// IsUtils.IsMiscPT.IsTrue accepts it together with 2. Which row is kept depends on the
        /// order in which FindDuplicateKeysPerActivationKey returns the rows. Warnings are written
        /// to the caller's wsResponse, each starting with messagePrefix.
        /// </summary>
        private static void RepairDuplicateLicenseKeys(QlmContext qlmContext, QlmLicenseLib.ERepairOptions eRepairOptions, IsResult wsResponse, string messagePrefix)
        {
            LicenseKeysRepairTableAdapter repairAdapter = new LicenseKeysRepairTableAdapter();
            repairAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
            LicenseKeysRepairDs.LicenseKeysRepairDataTable duplicateKeysDataTable = repairAdapter.FindDuplicateActivationKeys();
            // No duplicate keys means nothing to do, and wsResponse is left untouched.
            if (duplicateKeysDataTable.Rows.Count <= 0) return;

            foreach (LicenseKeysRepairDs.LicenseKeysRepairRow keyRow in duplicateKeysDataTable.Rows)
            {
                try
                {
                    // Each activation key is handled inside its own try block, so a failed lookup
                    // for one key is logged and the loop moves on to the next key.
                    LicenseKeysRepairDs.LicenseKeysRepairDataTable duplicatesDataTable = repairAdapter.FindDuplicateKeysPerActivationKey(keyRow.ActivationKey);
                    int i = 0;
                    foreach (LicenseKeysRepairDs.LicenseKeysRepairRow duplicateRow in duplicatesDataTable.Rows)
                    {
                        try
                        {
                            // The first row for each key, at index 0, is kept without a warning.
                            // Only the rows after it count as duplicates.
                            if (i > 0)
                            {
                                if (eRepairOptions != 0)
                                {
                                    if (IsUtils.IsMiscPT.IsTrue((int)eRepairOptions, 2))
                                    {
                                        repairAdapter.DeleteLicenseByID(duplicateRow.ID);
                                    }
                                }
                                // The warning is written whether or not the row was deleted, so
                                // the caller gets a report even when the options only ask for
                                // detection.
                                string warningMessage = string.Format("{0}Duplicate license key found. Activation key: {1}, ID: {2}", messagePrefix, keyRow.ActivationKey, duplicateRow.ID);
                                wsResponse.WriteWarning(warningMessage);
                                LogEvent(qlmContext, "LicenseKeys", 6110, QlmEventType.Warning, "LicensesRepair", string.Empty, warningMessage);
                            }
                        }
                        catch (Exception ex) { LogEvent(qlmContext, "LicenseKeys", 6105, QlmEventType.Error, "LicensesRepair", string.Empty, QlmStringUtils.GetExceptionMessage(ex)); }
                        // The counter is advanced outside the inner try block, so a failed delete
                        // or warning on one row does not cause the next row to be treated as the
                        // one kept.
                        i++;
                    }
                }
                catch (Exception ex) { LogEvent(qlmContext, "LicenseKeys", 6100, QlmEventType.Error, "LicensesRepair", string.Empty, QlmStringUtils.GetExceptionMessage(ex)); }
            }
        }
    }
}
