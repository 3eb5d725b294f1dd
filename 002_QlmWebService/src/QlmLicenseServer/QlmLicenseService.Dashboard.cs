/*
 * Serves administrator dashboard and reporting requests for the license server. Each method writes
 * its answer as XML through an IsResult writer and returns that text in an out parameter. Every
 * public method validates its encrypted argument with QlmLicenseServiceRest.ValidateRequest and
 * stops with an error element when that fails. GetCustomersEmails and GetLicenseInfoSchema return
 * data sets. GetDashboardInfo counts licenses, customers, orders, logs and subscriptions through
 * table adapters and through COUNT statements run on one shared command. GetDashboardLicenseInfo
 * combines fraud-detection results, the latest eligible version and news articles for one
 * activation key, and each method closes its connection and root element in a finally block.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using System.Data.Common;
using System.Security.Cryptography;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.Primitives;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Authorization.Policy;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;

using Asp.Versioning;

using Microsoft.AspNetCore.OpenApi;
using Microsoft.OpenApi;

using Newtonsoft.Json;

using QlmLicenseLib;
using QlmServerUtils;
using QlmWebService.Model.SOAP;
using QlmRestService;
using QlmRestService.Controllers;
using QlmWebService;
using ZallaTra;

using CalneLio;
using CalneLio.CustomersDsTableAdapters;
using CalneLio.InvoicesDsTableAdapters;
using CalneLio.ProductsDsTableAdapters;
using CalneLio.LicenseKeysDsTableAdapters;
using CalneLio.LicenseFilesDsTableAdapters;
using CalneLio.CustomersLicenseFilesDsTableAdapters;
using CalneLio.OrganizationsDsTableAdapters;
using CalneLio.BlocklistDsTableAdapters;
using CalneLio.LicenseKeysHistoryDsTableAdapters;
using CalneLio.RootUsersDsTableAdapters;
using CalneLio.ComputersDsTableAdapters;
using CalneLio.BusinessRulesDsTableAdapters;
using CalneLio.PSTransactionsDsTableAdapters;
using CalneLio.ExceptionsDsTableAdapters;
using CalneLio.CountriesDsTableAdapters;
using CalneLio.VATRatesDsTableAdapters;
using CalneLio.ValidationInfoTableAdapters;
using CalneLio.BackupInfoTableAdapters;
using CalneLio.UsersDsTableAdapters;
using CalneLio.UserPermissionsDsTableAdapters;
using CalneLio.AffiliatesDsTableAdapters;
using CalneLio.CommissionPlansDsTableAdapters;
using CalneLio.BillingStatementsDsTableAdapters;
using CalneLio.qdv_AffiliateTransactionsTableAdapters;
using CalneLio.qdv_AffiliateCommissionsTableAdapters;
using CalneLio.AffiliateFilesDsTableAdapters;
using CalneLio.qryProductLicenseTableAdapters;
using CalneLio.qdv_AffiliateDetailTableAdapters;
using CalneLio.qdv_AffProductTableAdapters;
using CalneLio.qdv_CustomerLicenseTableAdapters;
using CalneLio.CustomerLicenseHistoryViewTableAdapters;
using CalneLio.qdv_ComputerDetailTableAdapters;
using CalneLio.qdv_ActivityLogsTableAdapters;
using CalneLio.LicenseInfoDsTableAdapters;
using CalneLio.LicenseKeysComputersDsTableAdapters;
using CalneLio.BusinessRulesConditionsDsTableAdapters;
using CalneLio.BusinessRulesActionsDsTableAdapters;
using CalneLio.NewsDsTableAdapters;


using IsResult = Brilanor.IsResult;
using QlmContext = QlmServerHelper.QlmContext;
using QlmProduct = QlmServerUtils.QlmProduct;
using QlmApp = QlmServerUtils.QlmApp;
using IsQueriesMgr = QlmServerUtils.IsQueriesMgr;
using QlmFraudDetection = QlmServerUtils.QlmFraudDetection;


namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        /// <summary>
        /// Returns customer email rows as data-set XML in dataSet and a status document in result.
        /// eTable is validated and decoded with the admin encryption key. The decoded text becomes
        /// the start of the SQL statement, and filter, when not blank, becomes its WHERE clause.
        /// </summary>
        public static void GetCustomersEmails(QlmContext qlmContext, string eTable, string filter, out string dataSet, out string result)
        {
            // The root element opened below is closed in the finally block, so an early return
            // still produces a closed document in result.
            IsResult xw = new IsResult();
            DbCommand cmEmails = null; 
            string soSQL = string.Empty;
            string soActivationKey = string.Empty;
            DbDataAdapter daEmails = null;
            DbConnection dbConn = null;

            // Assigned before validation so the out parameter holds an empty string when the
            // request is rejected or the query fails.
            dataSet = string.Empty;

            try
            {
                xw.WriteStartElement("GetCustomersEmails");

                string errorMessage = string.Empty;
                // On success the decoded eTable lands in soActivationKey. On failure, errorMessage
                // and eServerErrorCode describe the rejection and are written as the error
                // element.
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eTable, QlmLicenseServiceRest.GetAdminEncryptionKey(), "GetCustomersEmails", ref soActivationKey, ref errorMessage, out EServerErrorCode eServerErrorCode))
                {
                    xw.WriteError(errorMessage, (int)eServerErrorCode);
                    return;
                }

                dbConn = QlmLicenseServiceRest.GetConnection(qlmContext);

                cmEmails = ZallaTraFactory.CreateCommand(dbConn);
                // A null filter throws here, and the outer catch turns that into an error element
                // with code 3000.
                if (filter.Trim().Length > 0)
                {
                    // Example: a decoded prefix "SELECT Email FROM Customers" and filter
                    // "Country='US'" give "SELECT Email FROM Customers WHERE Country='US'".
                    soSQL = string.Format("{0} WHERE {1}", soActivationKey, filter);
                }
                else
                {
                    // Without a filter, rows with a null or empty Email are dropped and rows are
                    // grouped by Email, CustomerID and CustomerName. The prefix must therefore
                    // select only those columns or aggregates for the statement to run.
                    soSQL = string.Format("{0} WHERE not (Email is null or Email=N'') GROUP BY Email, CustomerID, CustomerName", soActivationKey);
                }

                cmEmails.CommandText = soSQL;
                daEmails = ZallaTraFactory.CreateDataAdapter();
                daEmails.SelectCommand = cmEmails;

                DataSet ds = new DataSet();
                try
                {
                    // Errors from Fill are swallowed, so a failing query yields the XML of an
                    // empty DataSet rather than an error element.
                    daEmails.Fill(ds);
                }
                catch
                {
                }

                dataSet = DataSetToXml(qlmContext, ds);
            }
            catch (Exception ex)
            {
                // The CSVMailingList resource is used as a format string, with the decoded prefix
                // as {0} and the filter as {1}. The text goes into the error element and, followed
                // by the exception message, into the event log.
                string soCSV = QlmLicenseServiceRest.GetResource("CSVMailingList");
                string SafeMessage = string.Format(soCSV, soActivationKey, filter);
                xw.WriteError(ex, SafeMessage, 3000);
                QlmLicenseService.LogEvent(qlmContext, "QlmLicenseService", 400, QlmEventType.Error, "GetCustomersEmails", string.Empty, string.Concat(SafeMessage, ex.Message));
            }
            finally
            {
                // dbConn is still null when validation fails, so the close is skipped on that
                // path.
                if (dbConn != null)
                {
                    dbConn.Close();
                }
                xw.WriteFullEndElement();
                result = xw.ToString();
            }
        }
        
        /// <summary>
        /// Builds the WHERE part of a COUNT statement for the last recentPeriod days and adds the
        /// caller's custom search. The {DateField} placeholder in _customSearch is replaced with
        /// dateField, so one search text serves the CreatedOn, LogDate and SubscriptionDate queries
        /// in GetDashboardInfo.
        /// </summary>
        private static string BuildRecentDateClause(IsQueriesMgr qm, int recentPeriod, DateTime now, string dateField, string _customSearch)
        {
            // A null _customSearch stays null, and the custom condition is skipped below.
            string xiw = _customSearch?.Replace("{DateField}", dateField);
            string ix1 = string.Empty;
            TimeSpan ix2;
            DateTime ix3;
            string ix4;
            // A negative period means no date limit. Zero keeps only rows on or after the current
            // instant.
            if (recentPeriod >= 0)
            {
                // Example: recentPeriod 7 gives a cutoff seven days before now. qm formats that
                // cutoff, and FormatSql places it with ">=" against dateField behind " WHERE ".
                ix2 = new TimeSpan(recentPeriod, 0, 0, 0);
                ix3 = now.Subtract(ix2);
                ix4 = qm.GetFormattedDate(ix3);
                ix1 = qm.FormatSql("{0} >= '{1}'", dateField, ">=", ix4, false);
                ix1 = string.Concat(" WHERE ", ix1);
            }
            else
            {
                ix1 = string.Empty;
            }

            if (!string.IsNullOrEmpty(xiw))
            {
                if (ix1.ToLower() == "where")
                {
                    ix1 = string.Concat(ix1, string.Format(" {0}", xiw));
                }
                else
                {
                    // Joins the custom search with AND to the date clause. With a negative period
                    // ix1 is empty, and the result starts with " AND " followed by the search
                    // text.
                    ix1 = string.Concat(ix1, string.Format(" AND {0}", xiw));
                }
            }

            return ix1;
        }

        /// <summary>
        /// Writes dashboard counters as result elements: total licenses and customers come from
        /// table adapters, and the remaining counts come from statements run on one command. Those
        /// counts are new customers today and yesterday, recent orders, upcoming renewals,
        /// customers, activity logs and subscription orders. recentOrdersPeriod and
        /// upcomingRenewalsPeriod are day counts. Each statement has its own try block, so a
        /// failing count is logged with its SQL and left out while the others are still written.
        /// </summary>
        public static void GetDashboardInfo(QlmContext qlmContext, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod, string affiliateID, out string result)
        {
            IsResult ys = new IsResult();
            string ys1 = string.Empty;
            DbConnection dbConn = null;
            try
            {
                ys.WriteStartElement("GetDashboardInfo");
                string soActivationKey = string.Empty;
                string customSearch = string.Empty;

                EServerErrorCode eServerErrorCode;
                // The decoded eCustomSearch goes into customSearch. On failure the error text goes
                // into soActivationKey, which is why that variable is written as the error below.
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eCustomSearch, QlmLicenseServiceRest.GetAdminEncryptionKey(), "GetDashboardInfo", ref customSearch, ref soActivationKey, out eServerErrorCode))
                {
                    bool rE = false;
                    // The communication key is tried as a second chance only when the
                    // dashboardInfoUseAdminEncryptionKey setting is off. Otherwise a failure with
                    // the admin key is final.
                    if (!QlmWebService.Properties.Settings.Default.dashboardInfoUseAdminEncryptionKey)
                    {
                        rE = QlmLicenseServiceRest.ValidateRequest(qlmContext, eCustomSearch, QlmLicenseServiceRest.GetCommunicationEncryptionKey(), "GetDashboardInfo", ref customSearch, ref soActivationKey, out eServerErrorCode);
                    }
                    if (!rE)
                    {
                        ys.WriteError(soActivationKey, (int)eServerErrorCode);
                        return;
                    }
                }

                int totalLicensesNum = 0;
                // The server property overrides the sqlSyntax setting. The value "access", in any
                // case, selects the fast-count paths below.
                string sqlSyntax = QlmLicenseServiceRest.GetServerProperty(qlmContext, "sqlSyntax", QlmWebService.Properties.Settings.Default.sqlSyntax);
                // A non-empty affiliateID switches the adapter counts to their user-group forms
                // and appends an AffiliateID condition to each statement.
                bool usingAffiliateSite = !string.IsNullOrEmpty(affiliateID);

                qryLicenseInfoTableAdapter dtTotalLicenses = new qryLicenseInfoTableAdapter();
                dtTotalLicenses.Connection.ConnectionString = qlmContext.ConnectionString;
                // For "access" syntax without an affiliate, GetFastCountSQL on the license-keys
                // adapter is tried first, and GetTotalLicenses is used if it throws. Other
                // syntaxes go straight to GetTotalLicenses.
                if (sqlSyntax.ToLower() == "access")
                {
                    if (usingAffiliateSite)
                    {
                        int? tln = dtTotalLicenses.GetTotalLicensesForUserGroup(affiliateID);
                        // A null count from the adapter becomes 0 through GetValueOrDefault.
                        totalLicensesNum = tln.GetValueOrDefault();
                    }
                    else
                    {
                        try
                        {
                            LicenseKeysTableAdapter dtTotalLicensesCount = new LicenseKeysTableAdapter();
                            dtTotalLicensesCount.Connection.ConnectionString = qlmContext.ConnectionString;
                            int? tln1 = dtTotalLicensesCount.GetFastCountSQL();
                            totalLicensesNum = tln1.GetValueOrDefault();
                        }
                        catch
                        {
                            int? tln2 = dtTotalLicenses.GetTotalLicenses();
                            totalLicensesNum = tln2.GetValueOrDefault();
                        }
                    }
                }
                else
                {

                    if (usingAffiliateSite)
                    {
                        int? tln = dtTotalLicenses.GetTotalLicensesForUserGroup(affiliateID);
                        totalLicensesNum = tln.GetValueOrDefault();
                    }
                    else
                    {
                        int? tln2 = dtTotalLicenses.GetTotalLicenses();
                        totalLicensesNum = tln2.GetValueOrDefault();
                    }
                }
                ys.WriteResultEx("TotalLicenses", totalLicensesNum.ToString());

                CustomersTableAdapter dtTotalCustomers = new CustomersTableAdapter();
                dtTotalCustomers.Connection.ConnectionString = qlmContext.ConnectionString;
                int totalCustomersNum = 0;
                if (sqlSyntax.ToLower() == "access")
                {
                    if (usingAffiliateSite)
                    {
                        totalCustomersNum = (int)dtTotalCustomers.GetTotalCustomersForUserGroup(affiliateID);
                    }
                    else
                    {
                        // Uses the same fast-count-then-fallback order as the license count, but
                        // with the customers adapter.
                        try
                        {
                            int? tln3 = dtTotalCustomers.GetFastCountSQL();
                            totalCustomersNum = tln3.GetValueOrDefault();
                        }
                        catch
                        {
                            int? tln4 = dtTotalCustomers.GetTotalCustomers();
                            totalCustomersNum = tln4.GetValueOrDefault();
                        }
                    }
                }
                else
                {
                    if (usingAffiliateSite)
                    {
                        totalCustomersNum = (int)dtTotalCustomers.GetTotalCustomersForUserGroup(affiliateID);
                    }
                    else
                    {
                        int? tln5 = dtTotalCustomers.GetTotalCustomers();
                        totalCustomersNum = tln5.GetValueOrDefault();
                    }
                }
                ys.WriteResultEx("TotalCustomers", totalCustomersNum.ToString());
                // The adapter counts above use their own connections built from
                // qlmContext.ConnectionString. This connection serves only the statements that
                // follow.
                dbConn = QlmLicenseServiceRest.GetConnection(qlmContext);

                // qm turns dates and field comparisons into SQL text. Its date formats each come
                // from a server property, with the matching setting as the default.
                IsQueriesMgr qm = new IsQueriesMgr(qlmContext, "dto", QlmLicenseServiceRest.GetServerProperty(qlmContext, "sqlDateFieldFormat", QlmWebService.Properties.Settings.Default.sqlDateFieldFormat), QlmLicenseServiceRest.GetServerProperty(qlmContext, "sqlDateTimeFormat", QlmWebService.Properties.Settings.Default.sqlDateTimeFormat), QlmLicenseServiceRest.GetServerProperty(qlmContext, "sqlDateValueFormat", QlmWebService.Properties.Settings.Default.sqlDateValueFormat), sqlSyntax);
                qm.InitializeSqlSettings(sqlSyntax);
                DateTime dd = DateTime.Now;
                // dd2 is today at midnight and is the lower bound for "new today". dd keeps the
                // current time for the period-based cutoffs.
                DateTime dd2 = new DateTime(dd.Year, dd.Month, dd.Day, 0, 0, 0);

                string yyy = qm.GetFormattedDate(dd2);
                // Counts rows whose CreatedOn is on or after midnight today.
                ys1 = qm.FormatSql("SELECT COUNT(*) {0} {1}", "CreatedOn", "WHERE {0} >= '{1}'", yyy, false);
                if (usingAffiliateSite)
                {
                    ys1 = string.Concat(ys1, " ", qm.FormatSql("AND {0} = @{1}", "AffiliateID", "=", affiliateID));
                }
                // The condition text excluding customer names that start with "Customer " is put
                // in front of the statement built so far.
                ys1 = string.Concat(" (CustomerName not like 'Customer %')", ys1);

                // cmCount is reused for every later count, and only its CommandText changes
                // between runs.
                DbCommand cmCount = ZallaTraFactory.CreateCommand(dbConn);
                cmCount.CommandText = ys1;
                try
                {
                    // The scalar is cast straight to int. Any failure of the statement or the cast
                    // goes to the catch, which logs the SQL and omits NewCustomers.
                    int tln6 = (int)ZallaTraFactory.ExecuteScalar(cmCount);
                    ys.WriteResultEx("NewCustomers", tln6.ToString());
                }
                catch (Exception ex)
                {
                    LogEvent(qlmContext, "QlmLicenseService", 1719, QlmEventType.Error, "GetDashboardInfo", string.Empty,
                        string.Format("{0} {1}", ys1, ex.Message));
                }

                // Yesterday's window runs from midnight one day before dd2 up to, but not
                // including, midnight today.
                TimeSpan wsd = new TimeSpan(1, 0, 0, 0);
                DateTime uy = dd2.Subtract(wsd);
                string ws = qm.GetFormattedDate(uy);
                string KJO = qm.FormatSql("SELECT COUNT(*) {0} {1}", "CreatedOn", "WHERE {0} >= '{1}'", ws, false);
                KJO = string.Concat(KJO, " AND (CustomerName not like 'Customer %')");
                // The upper bound reuses yyy, today's midnight, from the first count.
                KJO = string.Concat(KJO, qm.FormatSql("SELECT COUNT(*) {0} {1}", "CreatedOn", " AND {0} < '{1}'", yyy, false));

                if (usingAffiliateSite)
                {
                    KJO = string.Concat(KJO, " ", qm.FormatSql("AND {0} = @{1}", "AffiliateID", "=", affiliateID));
                }
                KJO = string.Concat(" (CustomerName not like 'Customer %')", KJO);
                cmCount.CommandText = KJO;
                try
                {
                    int yk1 = (int)ZallaTraFactory.ExecuteScalar(cmCount);
                    ys.WriteResultEx("NewCustomersYesterday", yk1.ToString());
                }
                catch (Exception ex)
                {
                    LogEvent(qlmContext, "QlmLicenseService", 1720, QlmEventType.Error, "GetDashboardInfo", string.Empty,
                        string.Format("{0} {1}", KJO, ex.Message));
                }


                // Recent orders use CreatedOn, a cutoff recentOrdersPeriod days before the current
                // time, and the decoded custom search with {DateField} standing for CreatedOn.
                string yl = BuildRecentDateClause(qm, recentOrdersPeriod, dd, "CreatedOn", customSearch);
                if (usingAffiliateSite)
                {
                    yl = string.Concat(yl, " ", qm.FormatSql("AND {0} = @{1}", "AffiliateID", "=", affiliateID));
                }
                // The statement is logged at information level before it runs, so the exact SQL
                // appears in the event log even when the count succeeds.
                LogEvent(qlmContext, "QlmLicenseService", 1721, QlmEventType.Information, "GetDashboardInfo", string.Empty,
                    string.Format("query for dashboard info: {0}", yl));

                cmCount.CommandText = yl;
                try
                {
                    int yl1 = (int)ZallaTraFactory.ExecuteScalar(cmCount);
                    ys.WriteResultEx("RecentOrders", yl1.ToString());
                }
                catch (Exception ex)
                {
                    LogEvent(qlmContext, "QlmLicenseService", 1725, QlmEventType.Error, "GetDashboardInfo", string.Empty,
                        string.Format("{0} {1}", yl, ex.Message));
                }


                // The renewal window for ExpireDate runs from midnight today up to now plus
                // upcomingRenewalsPeriod days. For example, a period of 30 gives an upper bound
                // thirty days after the current time.
                wsd = new TimeSpan(upcomingRenewalsPeriod, 0, 0, 0);
                DateTime uyy = dd.Add(wsd);
                string wsz = qm.GetFormattedDate(uyy);
                string kjp = qm.FormatSql("SELECT COUNT(*) {0} {1}", "ExpireDate", "WHERE {0} >= '{1}'", yyy, false);
                kjp = string.Concat(kjp, " AND (CustomerName not like 'Customer %')");
                kjp = string.Concat(kjp, qm.FormatSql("SELECT COUNT(*) {0} {1}", "ExpireDate", " AND {0} < '{1}'", wsz, false));
                kjp = string.Concat(kjp, " AND (CustomerName not like 'Customer %')");
                // Adds a further ExpireDate condition that FormatSql builds from a fixed date
                // value.
                kjp = string.Concat(kjp, qm.FormatSql(" AND ({0})", "ExpireDate", "=", "2500-12-25", false));
                if (usingAffiliateSite)
                {
                    kjp = string.Concat(kjp, " ", qm.FormatSql("AND {0} = @{1}", "AffiliateID", "=", affiliateID));
                }
                kjp = string.Concat(" (CustomerName not like 'Customer %')", kjp);

                cmCount.CommandText = kjp;
                try
                {
                    int tln7 = (int)ZallaTraFactory.ExecuteScalar(cmCount);
                    ys.WriteResultEx("UpcomingRenewals", tln7.ToString());
                }
                catch (Exception ex)
                {
                    LogEvent(qlmContext, "QlmLicenseService", 1730, QlmEventType.Error, "GetDashboardInfo", string.Empty,
                        string.Format("{0} {1}", kjp, ex.Message));
                }

                // The custom search is applied with {DateField} replaced by LogDate. Without a
                // custom search, the count covers every row of qryCustomers.
                string set = "SELECT COUNT(*) From qryCustomers";
                if (!string.IsNullOrEmpty(customSearch))
                {
                    set = string.Concat(set, " WHERE ", customSearch.Replace("{DateField}", "LogDate"));
                }
                if (usingAffiliateSite)
                {
                    set = string.Concat(set, " ", qm.FormatSql("AND {0} = @{1}", "AffiliateID", "=", affiliateID));
                }
                set = string.Concat(" (CustomerName not like 'Customer %')", set);
                cmCount.CommandText = set;
                try
                {
                    int tls = (int)ZallaTraFactory.ExecuteScalar(cmCount);
                    ys.WriteResultEx("TotalCustomersNum", tls.ToString());
                }
                catch (Exception ex)
                {
                    LogEvent(qlmContext, "QlmLicenseService", 5160, QlmEventType.Error, "GetDashboardInfo", string.Empty,
                        string.Format("{0} {1}", set, ex.Message));
                }

                // The activity-log count reuses the recent-orders period and the custom search,
                // with LogDate as the date field.
                string yl2 = BuildRecentDateClause(qm, recentOrdersPeriod, dd, "LogDate", customSearch);
                if (usingAffiliateSite)
                {
                    yl2 = string.Concat(yl2, " ", qm.FormatSql("AND {0} = @{1}", "AffiliateID", "=", affiliateID));
                }
                cmCount.CommandText = yl2;
                try
                {
                    int tln2 = (int)ZallaTraFactory.ExecuteScalar(cmCount);
                    ys.WriteResultEx("ActivityLogsNum", tln2.ToString());
                }
                catch (Exception ex)
                {
                    // This uses the same event number 5160 as the customer count, so the logged
                    // SQL text is what tells which count failed.
                    LogEvent(qlmContext, "QlmLicenseService", 5160, QlmEventType.Error, "GetDashboardInfo", string.Empty,
                        string.Format("{0} {1}", yl2, ex.Message));
                }

                // The subscription-order count reuses recentOrdersPeriod, with SubscriptionDate as
                // the date field.
                string zz1 = BuildRecentDateClause(qm, recentOrdersPeriod, dd, "SubscriptionDate", customSearch);
                if (usingAffiliateSite)
                {
                    zz1 = string.Concat(zz1, " ", qm.FormatSql("AND {0} = @{1}", "AffiliateID", "=", affiliateID));
                }
                cmCount.CommandText = zz1;
                try
                {
                    int tln2 = (int)ZallaTraFactory.ExecuteScalar(cmCount);
                    ys.WriteResultEx("SubscriptionOrdersNum", tln2.ToString());
                }
                catch (Exception ex)
                {
                    LogEvent(qlmContext, "QlmLicenseService", 5160, QlmEventType.Error, "GetDashboardInfo", string.Empty,
                        string.Format("{0} {1}", zz1, ex.Message));
                }
                return;
            }
            catch (Exception ex)
            {
                // Only errors outside the per-count try blocks reach here, such as a throwing
                // adapter count. They become one error element with code 3000, and counts already
                // written stay in the document.
                LogEvent(qlmContext, "QlmLicenseService", 1684, QlmEventType.Error, "GetDashboardInfo", string.Empty, ex.Message);
                ys.WriteError(ex.Message, 3000);
                return;
            }
            finally
            {
                // Runs on every path, including the early return after failed validation when
                // dbConn is still null. It closes the root element before result is set.
                ZallaTraFactory.CloseConnection(dbConn);
                ys.WriteFullEndElement();
                result = ys.ToString();
            }
        }

        /// <summary>
        /// Builds a license summary for a dashboard from several sections. These are the
        /// fraud-detection result and registered computers for one activation key and computer, the
        /// latest version the license may move to, and the news articles. eActivationKey is
        /// validated and decoded with the communication key. Each section has its own error
        /// handling, so a failure in one still leaves the others in the result.
        /// </summary>
        public static void GetDashboardLicenseInfo(QlmContext qlmContext, string eActivationKey, string computerKey, string computerID, string affiliateID, out string result)
        {
            IsResult ys = new IsResult();
            string ys1 = string.Empty;
            DbConnection dbConn = null;
            try
            {
                ys.WriteStartElement("ZenvoTor");
                string soActivationKey = string.Empty;
                string decodedactivationKey = string.Empty;

                EServerErrorCode eServerErrorCode;
                // The decoded activation key goes into decodedactivationKey. On failure,
                // soActivationKey receives the error text that is written as the error element.
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKey, QlmLicenseServiceRest.GetCommunicationEncryptionKey(), "GetDashboardLicenseInfo", ref decodedactivationKey, ref soActivationKey, out eServerErrorCode))
                {
                    ys.WriteError(soActivationKey, (int)eServerErrorCode);
                    return;
                }


                LogEvent(qlmContext, "QlmLicenseService", 5044, QlmEventType.Information, "GetDashboardLicenseInfo", string.Empty, 
                    string.Format("Activation Key={0}, Computer Key={1}", decodedactivationKey, computerKey));

                // Dashes are removed from both keys, so hyphenated and plain forms end up as the
                // same string before validation.
                if (!string.IsNullOrEmpty(decodedactivationKey))
                {
                    decodedactivationKey = decodedactivationKey.Replace("-", "");
                }

                if (!string.IsNullOrEmpty(computerKey))
                {
                    computerKey = computerKey.Replace("-", "");
                }

                LogEvent(qlmContext, "QlmLicenseService", 5045, QlmEventType.Information, "GetDashboardLicenseInfo", string.Empty,
                    string.Format("Getting info for ak={0}, ck={1}", decodedactivationKey, computerKey));


                HttpContext httpContext = qlmContext.HttpContext;

                // servicePath is the request URI cut just after ".svc", or after ".asmx" when no
                // ".svc" occurs, and it is passed to QlmFraudDetection. For example,
                // "/qlm/QlmLicenseService.svc/GetX" becomes "/qlm/QlmLicenseService.svc".
                string siteUrl = QlmContext.HttpContextGetAbsoluteUri(httpContext);
                string fileExtension = ".svc";
                int index = siteUrl.IndexOf(fileExtension);
                if (index == -1)
                {
                    fileExtension = ".asmx";
                    index = siteUrl.IndexOf(fileExtension);
                }
                string servicePath = siteUrl.Substring(0, index + fileExtension.Length);
                dbConn = QlmLicenseServiceRest.GetConnection(qlmContext);
                // fraudDetector holds the state read by the later sections: the validation
                // message, the license and install counts, the registered computers and Product.
                QlmFraudDetection fraudDetector = new QlmFraudDetection(qlmContext, servicePath, QlmLicenseServiceRest.GetCommunicationEncryptionKey(), dbConn, QlmLicenseServiceRest.GetProductMgr(qlmContext), QlmLicenseServiceRest.GetServerPropertyMgr(qlmContext), QlmLicenseServiceRest.LoggingLevel, QlmLicenseServiceRest.GetCallingUser(qlmContext));
                try
                {
                    // Do fraud detection

                    EServerErrorCode fraudErrorCode;
                    int fraudDetectionStatus = 0;
                    string serverQlmVersion = QlmLicenseServiceRest.GetServerQlmVersion(qlmContext);
                    bool allowGenericKeys = QlmLicenseServiceRest.GetServerProperty(qlmContext, "security", "allowGenericKeys", false);
                    // The result writer ys is passed in as well. fraudDetectionStatus is only
                    // logged and is not written to the result.
                    bool licenseValid = fraudDetector.ValidateLicense(decodedactivationKey, computerKey, computerID, computerID, serverQlmVersion, false, EComputerType.None, string.Empty, false, allowGenericKeys, ys, out fraudDetectionStatus, out fraudErrorCode);
                    LogEvent(qlmContext, "QlmLicenseService", 5050, QlmEventType.Information, "GetDashboardLicenseInfo", string.Empty,
                        string.Format("Fraud Detection Status={0}", fraudDetectionStatus));

                    ys.WriteStartElement("fraudDetection");

                    ys.WriteAttribute("fraudDetectionMessage", fraudDetector.LicenseKeyValidationMessage);
                    ys.WriteAttribute("licenseValid", licenseValid.ToString());
                    ys.WriteAttribute("activationKey", decodedactivationKey);
                    ys.WriteAttribute("computerKey", computerKey);
                    ys.WriteAttribute("computerID", computerID);

                    // These counts come from properties that fraudDetector exposes after
                    // ValidateLicense.
                    ys.WriteAttribute("numberOfLicenses", fraudDetector.NumberOfLicenses.ToString());
                    ys.WriteAttribute("installedLicenses", fraudDetector.NumCopiesInstalled.ToString());

                    // Only the first table of the data set is read. A null data set is logged, and
                    // a data set without tables writes nothing.
                    if (fraudDetector.RegisteredComputersDataSet != null)
                    {
                        if (fraudDetector.RegisteredComputersDataSet.Tables.Count > 0)
                        {
                            try
                            {
                                ys.WriteStartElement("registeredComputers");
                                foreach (DataRow dr in fraudDetector.RegisteredComputersDataSet.Tables[0].Rows)
                                {
                                    // Each computer element is closed in its own finally. A row
                                    // missing ComputerID or ComputerName therefore leaves a
                                    // partial computer element rather than stopping the loop.
                                    try
                                    {
                                        ys.WriteStartElement("computer");
                                        ys.WriteAttribute("id", dr["ComputerID"].ToString());
                                        ys.WriteAttribute("name", dr["ComputerName"].ToString());
                                    }
                                    catch
                                    {
                                    }
                                    finally
                                    {
                                        ys.WriteFullEndElement();
                                    }
                                }
                            }
                            catch
                            {
                            }
                            finally
                            {
                                ys.WriteFullEndElement();
                            }
                        } // tables>0
                    } // dataset not null
                    else
                    {
                        LogEvent(qlmContext, "QlmLicenseService", 1710, QlmEventType.Information, "GetDashboardLicenseInfo", string.Empty, "No registered computers found.");
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Any exception inside the fraud-detection section is swallowed here, and the
                    // method goes on to the version and news sections.
                    ys.WriteFullEndElement(); // end of fraud detection
                }

                // The latestVersion element is always written, and it stays empty when fraud
                // detection found no product or the lookup throws.
                ys.WriteStartElement("latestVersion");
                try
                {
                    if (fraudDetector.Product != null)
                    {
                        // The product ID and major and minor version found during fraud detection
                        // select the latest eligible version for this key and computer.
                        QlmLicenseServiceRest._GetLatestEligibleVersion(qlmContext, ys, decodedactivationKey, computerKey, fraudDetector.Product.ID, fraudDetector.Product.MajorVersion, fraudDetector.Product.MinorVersion);
                    }
                }
                catch (Exception ex)
                {
                    LogEvent(qlmContext, "QlmLicenseService", 2315, QlmEventType.Error, "GetDashboardLicenseInfo", string.Empty, ex.Message);
                }
                finally
                {
                    ys.WriteFullEndElement(); // end of version
                }


                // Announcements:
                try
                {
                    // The whole News table is read and converted to XML with a "news" root and one
                    // "article" element per row, then inserted raw into the result.
                    NewsTableAdapter tanews = new NewsTableAdapter();
                    tanews.Connection.ConnectionString = qlmContext.ConnectionString;
                    CalneLio.NewsDs.NewsDataTable dt = tanews.GetData();
                    string nXml = IsDbUtils.ConvertDataTableToXML(dt, "news", "article");
                    if (!string.IsNullOrEmpty(nXml))
                    {
                        // Skipped when the conversion returns null or an empty string.
                        ys.WriteRaw(nXml);
                    }
                }
                catch (Exception ex)
                {
                    LogEvent(qlmContext, "QlmLicenseService", 2320, QlmEventType.Error, "GetDashboardLicenseInfo", string.Empty, ex.Message);
                }

                return;
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, "QlmLicenseService", 1685, QlmEventType.Error, "GetDashboardLicenseInfo", string.Empty, ex.Message);
                ys.WriteError(ex.Message, 3000);
                return;
            }
            finally
            {
                // Runs on every path: it closes the connection and the "ZenvoTor" root element,
                // then sets result.
                ZallaTraFactory.CloseConnection(dbConn);
                ys.WriteFullEndElement();
                result = ys.ToString();
            }
        }

        /// <summary>
        /// Returns the column layout of qryLicenseInfo without any rows, because TOP 0 makes the
        /// query return only the schema. The statement is encrypted with the admin encryption key
        /// and handed to GetDataSetSchema, which fills dataSet and result.
        /// </summary>
        public static void GetLicenseInfoSchema(QlmContext qlmContext, ref string dataSet, out string result)
        {
            string soSQL = "SELECT TOP 0 * FROM qryLicenseInfo";
            string encryptedsoSQL = QlmApp.EncryptData(soSQL, QlmLicenseServiceRest.GetAdminEncryptionKey());
            GetDataSetSchema(qlmContext, encryptedsoSQL, ref dataSet, out result);
        }
    }
}
