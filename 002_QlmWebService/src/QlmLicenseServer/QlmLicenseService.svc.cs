/*
 * Brings an existing license database up to the schema, server settings and seed rows this build
 * expects, and reports each step into one XML result that becomes the response. UpgradeDatabaseEx
 * first checks that upgrades are enabled and that the license passes, then reads the stored
 * database version. It then walks a fixed sequence: column changes, server property edits, Access-
 * or SQL Server-specific scripts, seed inserts, views, a role and procedures. Most steps have
 * their own try block, so a failure is reported and the sequence continues, but a throw outside
 * those blocks skips every remaining step, including recording the new version. Every step shares
 * one connection, the XML writer and a reused error string.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Data.Common;
using QlmWebService;
using QlmWebService.Properties;
using QlmLicenseLib;
using IsUtils;
using ZallaTra;
using QlmServerUtils;
using CalneLio;
using CalneLio.CommerceProvidersDsTableAdapters;
using CalneLio.ComputerTypesDsTableAdapters;
using CalneLio.ServerPropertiesDsTableAdapters;
using CalneLio.LicenseKeysDsTableAdapters;
using CalneLio.LicenseKeysHistoryDsTableAdapters;
using CalneLio.AuthTempCodeDsTableAdapters;
using CalneLio.AnalyticsInstallsDsTableAdapters;
using CalneLio.CustomersDsTableAdapters;
using CalneLio.OrganizationsDSTableAdapters;
using CalneLio.CustomerOrganizationsDSTableAdapters;
using CalneLio.LicenseInfoDsTableAdapters;
using CalneLio.NewsDsTableAdapters;
using CalneLio.AffiliatesDsTableAdapters;
using CalneLio.OrderStatusDsTableAdapters;
using CalneLio.AuditTrailDsTableAdapters;

namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        #region Upgrade SQL Server
        /// <summary>
        /// Upgrade the QLM license database.
        /// </summary>
        /// <param name="qlmContext">QLM ServerUtils context.</param>
        public static void UpgradeDatabaseEx(QlmServerHelper.QlmContext qlmContext, string qlmVersion, int repairOptions, out String response)
        {
            // AddOrUpdateServerProperty sets this through its out parameter further down.
            // Permanent licenses are counted, and a warning may be written, only when it comes
            // back true.
            bool licenseTypeUpgraded = false;
            // Stays null until the connection is fetched after the enable and license checks. An
            // early return therefore leaves nothing for the finally block to close.
            DbConnection dbConn = null;
            // Assigned here so the out parameter has a value on every path. The real text is
            // copied from XmlResult in the finally block.
            response = String.Empty;
            // Every column, script and view helper below shares this one error string. It is read
            // only right after a call reports failure, so each error line uses the text that the
            // failing helper has just left in it.
            String error = String.Empty;
            // This global flag is raised before any step runs. The finally block raises
            // RefreshServerInfo in the same way, so both flags are set whether the upgrade
            // succeeds, returns early or fails.
            QlmWebService.Global.RefreshServerProperties = true;
            // This first event is logged outside every try block. If it throws, the exception
            // reaches the caller and response stays empty.
            LogEvent(qlmContext, StringTable.GetResourceString(458075), 3020, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(458152));
            // Collects the whole report. Everything written below goes inside the element opened
            // first in the try, and the finally block closes that element and turns the writer
            // into the response string.
            Brilanor.IsResult XmlResult = new Brilanor.IsResult();
            // The outer try has only a finally. The inner try's catch turns any escaping exception
            // into a logged error with number 475 plus an error entry, and the finally still runs
            // afterwards.
            try
            {
                try
                {
                    // Opened first so that every later WriteResult, WriteWarning and WriteError is
                    // nested in it, including the messages for the two early returns.
                    // WriteFullEndElement in the finally block closes it.
                    XmlResult.WriteStartElement(StringTable.GetResourceString(452233));
                    // The enable switch is a server property that falls back to the
                    // enableUpgradeDatabase setting. When it reads false, one message is written
                    // and the method returns before touching the database, and the finally block
                    // still produces a complete response.
                    if (!QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, StringTable.GetResourceString(451957), Settings.Default.enableUpgradeDatabase))
                    {
                        XmlResult.WriteResult(StringTable.GetResourceString(451935));
                        return;
                    }
                    // Created before the license check but used much later: for ResetNumKeysIssues
                    // when a new column appears, for the fixed default user group record, and for
                    // copying saved searches into groups.
                    QlmUserGroupMgr affiliateMgr = new QlmUserGroupMgr(qlmContext);

                    string licenseError = String.Empty;
                    // A failed check writes the message it returned as an error and stops before
                    // any schema work. The connection has not been fetched yet, so the finally
                    // block has nothing to close.
                    if (!QlmRestService.QlmLicenseServiceRest.CheckLicense(XmlResult, out licenseError))
                    {
                        XmlResult.WriteError(licenseError);
                        return;
                    }
                    // The version to record is the running assembly's version.
                    // UpdateDatabaseVersion writes it to the database only at the very end, after
                    // every step.
                    Assembly assembly = Assembly.GetExecutingAssembly();
                    System.Version newDbVer = assembly.GetName().Version;
                    // The version stored in the database before this upgrade. Every version gate
                    // below compares against this value, never against newDbVer, so the gates
                    // describe where the database is coming from.
                    System.Version currentDbVer = QlmRestService.QlmLicenseServiceRest.GetDbVersion(qlmContext);
                    // Threshold for the customer-organization migration block further down. A
                    // stored version below it gets that block.
                    System.Version curSqlDbVer = new System.Version(StringTable.GetResourceString(451895));
                    // Fallback version, used when the stored one can't be read.
                    System.Version unknownSqlDbVer = new System.Version(StringTable.GetResourceString(451888));
                    // With no stored version the fallback is used, so no comparison below meets a
                    // null. Gates written as currentDbVer > unknownSqlDbVer then skip their step,
                    // while gates written as currentDbVer < threshold run when the fallback is
                    // below that threshold.
                    if (currentDbVer == null)
                    {
                        currentDbVer = unknownSqlDbVer;
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 3030, QlmEventType.Warning, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(451882));
                    }
                    // Most direct SQL, column and view helpers below run on this one connection.
                    // Table adapters don't use it; each gets its own connection built from
                    // qlmContext.ConnectionString.
                    dbConn = QlmRestService.QlmLicenseServiceRest.GetConnection(qlmContext);
                    RunInstallQueryAndClose(qlmContext);
                    // The report shows what IsMiscPT.HideConnectionStringInfo returns for the
                    // connection string, not dbConn.ConnectionString itself.
                    XmlResult.WriteResult(String.Format(QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(451859)), IsMiscPT.HideConnectionStringInfo(dbConn.ConnectionString)));
                    // Reports the syntax setting as read from server properties, with the
                    // sqlSyntax setting as fallback. The branches below choose their scripts from
                    // ZallaTraFactory.Syntax instead.
                    XmlResult.WriteResult(String.Format(QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(451840)), QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, StringTable.GetResourceString(452073), Settings.Default.sqlSyntax)));
                    // First schema block: column work on two tables. Each column is checked with
                    // IsDbUtils.ColumnExists and added with ZallaTraFactory.AddColumn only when it
                    // is missing, so a repeated upgrade writes the "already present" messages
                    // instead of failing. An exception escaping any step here lands in this
                    // block's catch and skips the rest of the block, but the server property block
                    // after it still runs.
                    try
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 3035, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(452063));

                        // The same column is checked on the second table right after this, with
                        // identical type and default arguments, so the two tables keep matching
                        // columns. A failed add writes the helper's error under code 2001 and the
                        // sequence moves on.
                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(452034), StringTable.GetResourceString(452000), ref error))
                        {
                            // The values after the column name go straight to AddColumn. This pair
                            // passes a non-empty last value, unlike the later pairs that pass
                            // String.Empty there.
                            if (ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(452034), StringTable.GetResourceString(452000), StringTable.GetResourceString(451711), StringTable.GetResourceString(451683), out error))
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(451655));
                            }
                            else
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(451595));
                        }

                        // Second-table counterpart of the check above, using the same column, type
                        // and default strings.
                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(451783), StringTable.GetResourceString(452000), ref error))
                        {
                            if (ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(451783), StringTable.GetResourceString(452000), StringTable.GetResourceString(451711), StringTable.GetResourceString(451683), out error))
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(451716));
                            }
                            else
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(454601));
                        }

                        // From here the test is inverted, with the error branch first when
                        // AddColumn returns false. For each column the outcome is the same as in
                        // the blocks above; only the branch order differs.
                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(452034), StringTable.GetResourceString(454548), ref error))
                        {
                            if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(452034), StringTable.GetResourceString(454548),
                                                                StringTable.GetResourceString(454264), String.Empty, out error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(454239));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(398474));
                        }

                        // Second-table copy of the column just added, again without a default
                        // value.
                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(451783), StringTable.GetResourceString(454548), ref error))
                        {
                            if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(451783), StringTable.GetResourceString(454548),
                                                                StringTable.GetResourceString(454264), String.Empty, out error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(400189));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(400364));
                        }

                        // The order around this column is: add it to the first table, run
                        // LicenseKeysTableAdapter.InitializeAffiliateID, add it to the second
                        // table, then run LicenseKeysHistoryTableAdapter.InitializeAffiliateID.
                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(452034), StringTable.GetResourceString(400277), ref error))
                        {
                            if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(452034), StringTable.GetResourceString(400277),
                                                                StringTable.GetResourceString(399985), String.Empty, out error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(399951));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(394952));
                        }

                        // Written before the initialize call, so the report shows this step was
                        // reached even if the call then fails.
                        XmlResult.WriteResult(StringTable.GetResourceString(404715));
                        // This step has its own try block. If InitializeAffiliateID throws, the
                        // exception message is formatted into an error with code 2001 and the
                        // column work continues.
                        try
                        {
                            LicenseKeysTableAdapter licenseKeysTableAdapter = new LicenseKeysTableAdapter();
                            // The adapter uses a connection string taken from the context,
                            // independent of dbConn.
                            licenseKeysTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                            licenseKeysTableAdapter.InitializeAffiliateID();
                        }
                        catch (Exception ex)
                        {
                            XmlResult.WriteError(String.Format(StringTable.GetResourceString(404644), ex.Message), 2001);
                        }

                        // The second table gets this column only after the first table's
                        // initialize step has run or failed.
                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(451783), StringTable.GetResourceString(400277), ref error))
                        {
                            if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(451783), StringTable.GetResourceString(400277),
                                                                StringTable.GetResourceString(399985), String.Empty, out error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(414495));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(414682));
                        }

                        // Runs even if adding the column just above failed. Its catch reports the
                        // exception with a different message template from the first table's.
                        try
                        {
                            LicenseKeysHistoryTableAdapter licenseKeysHistoryTableAdapter = new LicenseKeysHistoryTableAdapter();
                            licenseKeysHistoryTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                            licenseKeysHistoryTableAdapter.InitializeAffiliateID();
                        }
                        catch (Exception ex)
                        {
                            XmlResult.WriteError(String.Format(StringTable.GetResourceString(416127), ex.Message), 2001);
                        }

                        // Another add-if-missing pair, with the same type and no default value on
                        // both tables.
                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(452034), StringTable.GetResourceString(415747), ref error))
                        {
                            if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(452034), StringTable.GetResourceString(415747),
                                                                StringTable.GetResourceString(415981), String.Empty, out error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(415964));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(415910));
                        }

                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(451783), StringTable.GetResourceString(415747), ref error))
                        {
                            if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(451783), StringTable.GetResourceString(415747),
                                                                StringTable.GetResourceString(415981), String.Empty, out error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(417768));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(417696));
                        }

                        // This pair passes the same non-empty default as the first pair, with a
                        // different type string.
                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(452034), StringTable.GetResourceString(417346), ref error))
                        {
                            if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(452034), StringTable.GetResourceString(417346),
                                                                StringTable.GetResourceString(417313), StringTable.GetResourceString(451683), out error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(417285));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(417456));
                        }

                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(451783), StringTable.GetResourceString(417346), ref error))
                        {
                            if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(451783), StringTable.GetResourceString(417346),
                                                                StringTable.GetResourceString(417313), StringTable.GetResourceString(451683), out error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(417133));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(417080));
                        }

                        // Back to success-first branch order. Only the messages differ from the
                        // inverted blocks.
                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(452034), StringTable.GetResourceString(409647), ref error))
                        {
                            if (ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(452034), StringTable.GetResourceString(409647),
                                                                StringTable.GetResourceString(451711), StringTable.GetResourceString(451683), out error))
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(409832));
                            }
                            else
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(422518));
                        }

                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(451783), StringTable.GetResourceString(409647), ref error))
                        {
                            if (ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(451783), StringTable.GetResourceString(409647),
                                                                StringTable.GetResourceString(451711), StringTable.GetResourceString(451683), out error))
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(422404));
                            }
                            else
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(422184));
                        }

                        // This block removes a column that still exists, the reverse of the blocks
                        // above. For each of the two tables, the adapter's ResetMaintenanceRenewal
                        // runs first, then on SQL Server a script formatted with the table and
                        // column names, and only then RemoveColumn. If the column is already gone,
                        // none of this runs and only a message is written.
                        if (IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(452034), StringTable.GetResourceString(422345), ref error))
                        {
                            LicenseKeysTableAdapter licenseKeysTableAdapter = new LicenseKeysTableAdapter();
                            licenseKeysTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                            licenseKeysTableAdapter.ResetMaintenanceRenewal();

                            // The formatted script runs only on SQL Server; on the other syntaxes
                            // the column is removed directly. A failed script is reported, and the
                            // removal is still attempted.
                            if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.SqlServer)
                            {
                                // SqlScripts.LocalizedText59023 is formatted with the table name
                                // as its first argument and the column name as its second.
                                string sql = String.Format(SqlScripts.LocalizedText59023, StringTable.GetResourceString(452034), StringTable.GetResourceString(422345));
                                if (!IsDbUtils.ExecuteScript(dbConn, sql, ref error))
                                {
                                    XmlResult.WriteError(error, 2001);
                                }
                            }
                            // The adapter reset and the script both run while the column still
                            // exists; the column is removed only after them.
                            if (!IsDbUtils.RemoveColumn(dbConn, StringTable.GetResourceString(452034), StringTable.GetResourceString(422345), ref error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(422008));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(421933));
                        }

                        // The same removal for the second table, using the history adapter's own
                        // ResetMaintenanceRenewal.
                        if (IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(451783), StringTable.GetResourceString(422345), ref error))
                        {
                            LicenseKeysHistoryTableAdapter licenseKeysTableAdapter = new LicenseKeysHistoryTableAdapter();
                            licenseKeysTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                            licenseKeysTableAdapter.ResetMaintenanceRenewal();

                            if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.SqlServer)
                            {
                                string sql = String.Format(SqlScripts.LocalizedText59023, StringTable.GetResourceString(451783), StringTable.GetResourceString(422345));
                                if (!IsDbUtils.ExecuteScript(dbConn, sql, ref error))
                                {
                                    XmlResult.WriteError(error, 2001);
                                }
                            }
                            if (!IsDbUtils.RemoveColumn(dbConn, StringTable.GetResourceString(451783), StringTable.GetResourceString(422345), ref error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(422086));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(423803));
                        }

                        // From here the add-if-missing pattern goes through AddColumnIfMissing.
                        // Its first three arguments line up with the table, column and type passed
                        // to ZallaTraFactory.AddColumn above, and the shared connection, writer
                        // and error string come last. Calls still come in pairs, first table then
                        // second, with otherwise identical arguments.
                        AddColumnIfMissing(StringTable.GetResourceString(452034), StringTable.GetResourceString(423690), StringTable.GetResourceString(423907), String.Empty, String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(451783), StringTable.GetResourceString(423690), StringTable.GetResourceString(423907), String.Empty, String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(452034), StringTable.GetResourceString(423847), StringTable.GetResourceString(423815), StringTable.GetResourceString(451683), String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(451783), StringTable.GetResourceString(423847), StringTable.GetResourceString(423815), StringTable.GetResourceString(451683), String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        // Paired additions continue. Return values are not checked here; whatever
                        // each call reports goes straight into XmlResult.
                        AddColumnIfMissing(StringTable.GetResourceString(452034), StringTable.GetResourceString(425058), StringTable.GetResourceString(424996), String.Empty, String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(451783), StringTable.GetResourceString(425058), StringTable.GetResourceString(424996), String.Empty, String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(452034), StringTable.GetResourceString(424961), StringTable.GetResourceString(423907), String.Empty, String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(451783), StringTable.GetResourceString(424961), StringTable.GetResourceString(423907), String.Empty, String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(452034), StringTable.GetResourceString(425172), StringTable.GetResourceString(423907), String.Empty, String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(451783), StringTable.GetResourceString(425172), StringTable.GetResourceString(423907), String.Empty, String.Empty,
                                         true, dbConn, XmlResult, ref error);

                        // These initialize calls run after all the columns above are handled on
                        // both tables. They have no local try, so a failure here jumps to the
                        // block's catch and skips the column additions that follow.
                        LicenseKeysTableAdapter licenseKeysTableAdapter2 = new LicenseKeysTableAdapter();
                        licenseKeysTableAdapter2.Connection.ConnectionString = qlmContext.ConnectionString;
                        licenseKeysTableAdapter2.InitializeCreationDate();
                        // The same creation-date initialization for the second table, on its own
                        // adapter and connection.
                        LicenseKeysHistoryTableAdapter licenseKeysHistoryTableAdapter2 = new LicenseKeysHistoryTableAdapter();
                        licenseKeysHistoryTableAdapter2.Connection.ConnectionString = qlmContext.ConnectionString;
                        licenseKeysHistoryTableAdapter2.InitializeCreationDate();

                        // Column additions resume after the creation-date initialization, still in
                        // first-table and second-table pairs.
                        AddColumnIfMissing(StringTable.GetResourceString(452034), StringTable.GetResourceString(425122), StringTable.GetResourceString(454264), String.Empty, String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(451783), StringTable.GetResourceString(425122), StringTable.GetResourceString(454264), String.Empty, String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(452034), StringTable.GetResourceString(418686), StringTable.GetResourceString(415981), String.Empty, String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(451783), StringTable.GetResourceString(418686), StringTable.GetResourceString(415981), String.Empty, String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(452034), StringTable.GetResourceString(418653), StringTable.GetResourceString(415981), String.Empty, String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(451783), StringTable.GetResourceString(418653), StringTable.GetResourceString(415981), String.Empty, String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        // This pair passes a non-empty value after the type, like the earlier
                        // pairs that use the same value.
                        AddColumnIfMissing(StringTable.GetResourceString(452034), StringTable.GetResourceString(418610), StringTable.GetResourceString(418812), StringTable.GetResourceString(418794), String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(451783), StringTable.GetResourceString(418610), StringTable.GetResourceString(418812), StringTable.GetResourceString(418794), String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(452034), StringTable.GetResourceString(418768), StringTable.GetResourceString(423815), StringTable.GetResourceString(451683), String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(451783), StringTable.GetResourceString(418768), StringTable.GetResourceString(423815), StringTable.GetResourceString(451683), String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(452034), StringTable.GetResourceString(418720), StringTable.GetResourceString(423815), StringTable.GetResourceString(451683), String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(451783), StringTable.GetResourceString(418720), StringTable.GetResourceString(423815), StringTable.GetResourceString(451683), String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(452034), StringTable.GetResourceString(418420), StringTable.GetResourceString(415981), String.Empty, String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(451783), StringTable.GetResourceString(418420), StringTable.GetResourceString(415981), String.Empty, String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(452034), StringTable.GetResourceString(419790), StringTable.GetResourceString(424996), String.Empty, String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(451783), StringTable.GetResourceString(419790), StringTable.GetResourceString(424996), String.Empty, String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(452034), StringTable.GetResourceString(419780), StringTable.GetResourceString(423815), StringTable.GetResourceString(418794), String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(451783), StringTable.GetResourceString(419780), StringTable.GetResourceString(423815), StringTable.GetResourceString(418794), String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(452034), StringTable.GetResourceString(419428), StringTable.GetResourceString(423815), StringTable.GetResourceString(418794), String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(451783), StringTable.GetResourceString(419428), StringTable.GetResourceString(423815), StringTable.GetResourceString(418794), String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(452034), StringTable.GetResourceString(419572), StringTable.GetResourceString(423815), String.Empty, StringTable.GetResourceString(418794),
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(451783), StringTable.GetResourceString(419572), StringTable.GetResourceString(423815), StringTable.GetResourceString(418794), String.Empty,
                                         true, dbConn, XmlResult, ref error);
                    }
                    catch (Exception ex)
                    {
                        String str = String.Format(StringTable.GetResourceString(419457), ex.Message);
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 720, QlmEventType.Error, StringTable.GetResourceString(458218), String.Empty, str);
                        XmlResult.WriteError(str, 2001);
                    }

                    // Holds the script text last assigned in the Access or non-Access branch
                    // below.
                    string sqlLogText = String.Empty;
                    // Server property block. A throw anywhere in it, including the unguarded
                    // second script on non-Access databases, lands in this block's catch and skips
                    // every property call after the point of failure.
                    try
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 3040, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(419105));

                        // Access path: the first script runs with its failure ignored. The batch
                        // below is applied only when the property lookup returns the -2 default.
                        if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                        {
                            // One command object is reused for the single script and for each
                            // split statement.
                            DbCommand command = ZallaTraFactory.CreateCommand(dbConn);
                            try
                            {
                                sqlLogText = SqlScripts.LocalizedText63197;
                                command.CommandText = sqlLogText;
                                ZallaTraFactory.ExecuteNonQuery(command);
                            }
                            catch
                            {
                            }

                            // -2 is passed as the fallback, so the batch runs only when the lookup
                            // yields exactly -2.
                            int number = QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, StringTable.GetResourceString(419327), -2);
                            if (number == -2)
                            {
                                // The batch is stored as one text and split on a separator read
                                // from the string table. RemoveEmptyEntries drops the empty piece
                                // left by a trailing separator. With separator S, the text "xSyS"
                                // splits into "x" and "y", which run as "xS" and "yS".
                                string[] stringSeparators = new string[] { StringTable.GetResourceString(419311) };
                                string[] sqlEntries = SqlScripts.LocalizedText58416.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);
                                string[] array = sqlEntries;
                                // Each statement runs on its own, and a failing one is skipped
                                // silently. One bad statement therefore doesn't stop the rest, and
                                // nothing about it reaches the report.
                                for (int i = 0; i < array.Length; i++)
                                {
                                    string sqlEntry = array[i];
                                    try
                                    {
                                        command.CommandText = sqlEntry + StringTable.GetResourceString(419311);
                                        ZallaTraFactory.ExecuteNonQuery(command);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Non-Access path: both scripts run only when the lookup returns the
                            // -2 default; otherwise neither runs.
                            int number = QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, StringTable.GetResourceString(419327), -2);
                            if (number == -2)
                            {
                                DbCommand command = ZallaTraFactory.CreateCommand(dbConn);
                                // A failure of the first script is swallowed.
                                try
                                {
                                    sqlLogText = SqlScripts.LocalizedText62614;
                                    command.CommandText = sqlLogText;
                                    ZallaTraFactory.ExecuteNonQuery(command);
                                }
                                catch
                                {
                                }
                                // The second script has no local catch. If it fails, the exception
                                // leaves through the block's catch, and none of the server
                                // property calls below run.
                                command.CommandText = SqlScripts.LocalizedText5446;
                                ZallaTraFactory.ExecuteNonQuery(command);
                            }
                        }

                        // Every property call below shares this one adapter. Its connection string
                        // comes from the context, and each property helper receives both the
                        // context and this adapter.
                        ServerPropertiesTableAdapter serverPropertiesTableAdapter = new ServerPropertiesTableAdapter();
                        serverPropertiesTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                        ResizeColumn(dbConn, XmlResult, StringTable.GetResourceString(419307), StringTable.GetResourceString(419290), StringTable.GetResourceString(419277));

                        // From here the block adds server properties. In each AddServerProperty
                        // call, the third argument is the name and the fifth is the category,
                        // which GetServerProperty and UpdateServerPropertyType use further down to
                        // find the same entries. The fourth argument is the starting value, and
                        // the sixth is the type that UpdateServerPropertyType also sets.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(419255), StringTable.GetResourceString(419208), StringTable.GetResourceString(418931), StringTable.GetResourceString(418900));
                        // Entries typed with the same type string as this one start with one of
                        // two values. UpdateServerPropertyValue later switches one such entry
                        // between those two values.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(418880), StringTable.GetResourceString(418841), StringTable.GetResourceString(418931), StringTable.GetResourceString(418900));
                        // An entry that starts with an empty value. This one gets the type that
                        // most empty or free-text entries below also use.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(418977), String.Empty, StringTable.GetResourceString(418931), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(418944), StringTable.GetResourceString(419208), StringTable.GetResourceString(420709), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(420700), StringTable.GetResourceString(418841), StringTable.GetResourceString(420709), StringTable.GetResourceString(418900));
                        // Besides the category used by the first three entries, further categories
                        // come in from here.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(420678), StringTable.GetResourceString(420632), StringTable.GetResourceString(420859), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(420852), StringTable.GetResourceString(420817), StringTable.GetResourceString(418931), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(420811), StringTable.GetResourceString(420817), StringTable.GetResourceString(418931), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(420774), StringTable.GetResourceString(419208), StringTable.GetResourceString(418931), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(420742), StringTable.GetResourceString(418841), StringTable.GetResourceString(418931), StringTable.GetResourceString(418900));
                        // Four entries in one category, each starting with one of the two values
                        // that go with the type used here.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(420456), StringTable.GetResourceString(419208), StringTable.GetResourceString(420434), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(420427), StringTable.GetResourceString(418841), StringTable.GetResourceString(420434), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(420389), String.Empty, StringTable.GetResourceString(420380), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(420375), StringTable.GetResourceString(418841), StringTable.GetResourceString(420434), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(420585), StringTable.GetResourceString(419208), StringTable.GetResourceString(420434), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(420204), StringTable.GetResourceString(419208), StringTable.GetResourceString(420434), StringTable.GetResourceString(418900));

                        // The only add here whose return value is checked. When it returns false,
                        // UpdateServerPropertyType sets the same type on the existing entry, so
                        // the property ends up with this type either way.
                        if (!AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(420150), StringTable.GetResourceString(419208), StringTable.GetResourceString(418931), StringTable.GetResourceString(418900)))
                        {
                            UpdateServerPropertyType(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(420150), StringTable.GetResourceString(418900));
                        }
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(420106), StringTable.GetResourceString(419208), StringTable.GetResourceString(418931), StringTable.GetResourceString(418900));

                        // A group where three kinds of type appear side by side. The entries typed
                        // differently start with other values from the string table.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(420339), StringTable.GetResourceString(419208), StringTable.GetResourceString(418931), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(420316), StringTable.GetResourceString(419208), StringTable.GetResourceString(418931), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(420274), StringTable.GetResourceString(420248), StringTable.GetResourceString(418931), StringTable.GetResourceString(420246));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(420242), StringTable.GetResourceString(419947), StringTable.GetResourceString(418931), StringTable.GetResourceString(420246));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(419898), StringTable.GetResourceString(418794), StringTable.GetResourceString(418931), StringTable.GetResourceString(420246));

                        // This group and the next several put most of their entries into one
                        // category that recurs throughout the rest of the list.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(514236), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(514197), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(515783), StringTable.GetResourceString(418841), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(515438), StringTable.GetResourceString(418841), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(515524), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));

                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(420083), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(421801), StringTable.GetResourceString(421770), StringTable.GetResourceString(421822), StringTable.GetResourceString(420246));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(421477), StringTable.GetResourceString(421442), StringTable.GetResourceString(421822), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(421380), StringTable.GetResourceString(418841), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(421559), StringTable.GetResourceString(418841), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));

                        // Another five entries, mainly in that recurring category, mixing both
                        // values of the same type and one empty free-text entry.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(492472), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(492431), StringTable.GetResourceString(418841), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(492116), StringTable.GetResourceString(418841), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(492075), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(492283), String.Empty, StringTable.GetResourceString(421822), StringTable.GetResourceString(418951));

                        // The last two entries in this group use a further category, with
                        // non-empty starting values.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(513537), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(513149), StringTable.GetResourceString(418841), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(513217), StringTable.GetResourceString(514889), StringTable.GetResourceString(421822), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(514947), StringTable.GetResourceString(514740), StringTable.GetResourceString(496313), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(514328), StringTable.GetResourceString(514309), StringTable.GetResourceString(496313), StringTable.GetResourceString(418951));

                        // One entry in that category, then four more in the category used near the
                        // top of the list.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(496346), StringTable.GetResourceString(496327), StringTable.GetResourceString(496313), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(496303), StringTable.GetResourceString(419208), StringTable.GetResourceString(420709), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(495968), StringTable.GetResourceString(419208), StringTable.GetResourceString(420709), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(495913), StringTable.GetResourceString(419208), StringTable.GetResourceString(420709), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(420700), StringTable.GetResourceString(419208), StringTable.GetResourceString(420709), StringTable.GetResourceString(418900));

                        // Entries here spread across several categories, and one of them is typed
                        // with the third type string used in the block.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(503585), StringTable.GetResourceString(502175), StringTable.GetResourceString(420859), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(503099), StringTable.GetResourceString(512701), StringTable.GetResourceString(420859), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(512040), StringTable.GetResourceString(513999), StringTable.GetResourceString(418931), StringTable.GetResourceString(420246));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(513947), StringTable.GetResourceString(418841), StringTable.GetResourceString(418931), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(513600), String.Empty, StringTable.GetResourceString(421822), StringTable.GetResourceString(418951));

                        // Entries here go into a category that appears only in later groups of the
                        // list.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(491902), StringTable.GetResourceString(418841), StringTable.GetResourceString(418931), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(491853), StringTable.GetResourceString(420248), StringTable.GetResourceString(491582), StringTable.GetResourceString(420246));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(491675), StringTable.GetResourceString(493423), StringTable.GetResourceString(491582), StringTable.GetResourceString(420246));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(493420), StringTable.GetResourceString(493377), StringTable.GetResourceString(491582), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(493344), StringTable.GetResourceString(419208), StringTable.GetResourceString(491582), StringTable.GetResourceString(418900));

                        // Added with one type and then retyped to the same type. An entry that
                        // already existed therefore also carries that type afterwards.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(500602), String.Empty, StringTable.GetResourceString(491582), StringTable.GetResourceString(493067));
                        UpdateServerPropertyType(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(500602), StringTable.GetResourceString(493067));
                        // The same add-then-retype pairing for a second entry, while the entry
                        // after it is added without a retype.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(500698), String.Empty, StringTable.GetResourceString(491582), StringTable.GetResourceString(493067));
                        UpdateServerPropertyType(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(500698), StringTable.GetResourceString(493067));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(500202), String.Empty, StringTable.GetResourceString(491582), StringTable.GetResourceString(418951));

                        // Ten entries in one category, each starting empty and sharing one type.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(496912), String.Empty, StringTable.GetResourceString(496896), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(497137), String.Empty, StringTable.GetResourceString(496896), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(498113), String.Empty, StringTable.GetResourceString(496896), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(497779), String.Empty, StringTable.GetResourceString(496896), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(492541), String.Empty, StringTable.GetResourceString(496896), StringTable.GetResourceString(418951));

                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(494374), String.Empty, StringTable.GetResourceString(496896), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(506091), String.Empty, StringTable.GetResourceString(496896), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(507899), String.Empty, StringTable.GetResourceString(496896), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(507867), String.Empty, StringTable.GetResourceString(496896), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(507850), String.Empty, StringTable.GetResourceString(496896), StringTable.GetResourceString(418951));

                        // Another category, holding a mix of types. The last entry here is again
                        // added and then retyped to the same type.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(493487), String.Empty, StringTable.GetResourceString(496896), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(493180), StringTable.GetResourceString(420248), StringTable.GetResourceString(493162), StringTable.GetResourceString(420246));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(493145), StringTable.GetResourceString(493124), StringTable.GetResourceString(493162), StringTable.GetResourceString(420246));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(493121), StringTable.GetResourceString(493104), StringTable.GetResourceString(493162), StringTable.GetResourceString(493067));
                        UpdateServerPropertyType(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(493121), StringTable.GetResourceString(493067));

                        // Entries here spread across five categories, each starting with one of
                        // the two paired values or empty.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(492651), StringTable.GetResourceString(419208), StringTable.GetResourceString(493162), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(492568), StringTable.GetResourceString(419208), StringTable.GetResourceString(491582), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(492748), String.Empty, StringTable.GetResourceString(418931), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(492705), StringTable.GetResourceString(419208), StringTable.GetResourceString(418931), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(494435), StringTable.GetResourceString(418841), StringTable.GetResourceString(420859), StringTable.GetResourceString(418900));

                        // More entries across three categories, including one of the less common
                        // types with a non-empty starting value.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(510390), String.Empty, StringTable.GetResourceString(420859), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(510347), StringTable.GetResourceString(497609), StringTable.GetResourceString(420859), StringTable.GetResourceString(420246));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(509982), StringTable.GetResourceString(419208), StringTable.GetResourceString(420709), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(511328), StringTable.GetResourceString(418841), StringTable.GetResourceString(420709), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(511419), String.Empty, StringTable.GetResourceString(421822), StringTable.GetResourceString(418951));

                        // Five more entries: empty free-text ones and one entry of the third type
                        // string.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(496056), String.Empty, StringTable.GetResourceString(421822), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(495664), StringTable.GetResourceString(418841), StringTable.GetResourceString(418931), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(495770), StringTable.GetResourceString(497609), StringTable.GetResourceString(421822), StringTable.GetResourceString(420246));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(497586), String.Empty, StringTable.GetResourceString(421822), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(497561), String.Empty, StringTable.GetResourceString(420859), StringTable.GetResourceString(418951));

                        // Entries here spread across categories; two start with specific
                        // string-table values rather than one of the paired pair.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(500187), String.Empty, StringTable.GetResourceString(420380), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(500153), StringTable.GetResourceString(418841), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(502591), String.Empty, StringTable.GetResourceString(420859), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(502688), StringTable.GetResourceString(502668), StringTable.GetResourceString(421822), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(502346), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));

                        // One entry is deleted by name, between two adds; it is the only deletion
                        // in this block.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(502414), StringTable.GetResourceString(418841), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        DeleteServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(502120));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(502091), String.Empty, StringTable.GetResourceString(420859), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(502207), StringTable.GetResourceString(502175), StringTable.GetResourceString(502173), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(502164), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));

                        // Five more entries, mostly in the recurring category, each starting with
                        // one of the paired values or a string-table value.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(515323), StringTable.GetResourceString(418841), StringTable.GetResourceString(420859), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(508880), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(508856), StringTable.GetResourceString(508830), StringTable.GetResourceString(421822), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(508671), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(510276), StringTable.GetResourceString(418841), StringTable.GetResourceString(418931), StringTable.GetResourceString(418900));

                        // A group that introduces another category, used for the empty entries
                        // that follow.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(521197), StringTable.GetResourceString(418841), StringTable.GetResourceString(420709), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(521092), StringTable.GetResourceString(419208), StringTable.GetResourceString(420709), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(522089), StringTable.GetResourceString(418841), StringTable.GetResourceString(418931), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(522179), String.Empty, StringTable.GetResourceString(493240), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(521791), String.Empty, StringTable.GetResourceString(493240), StringTable.GetResourceString(418951));

                        // Entries in that category alternate between two types, each starting
                        // empty.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(507832), String.Empty, StringTable.GetResourceString(493240), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(507474), String.Empty, StringTable.GetResourceString(493240), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(507431), String.Empty, StringTable.GetResourceString(493240), StringTable.GetResourceString(492946));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(507132), String.Empty, StringTable.GetResourceString(493240), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(507072), String.Empty, StringTable.GetResourceString(493240), StringTable.GetResourceString(492946));

                        // Unlike the other retypes, this entry is added with one type and then
                        // retyped to a different one.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(493311), String.Empty, StringTable.GetResourceString(493240), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(493193), String.Empty, StringTable.GetResourceString(493240), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(492863), String.Empty, StringTable.GetResourceString(493240), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(493028), String.Empty, StringTable.GetResourceString(493240), StringTable.GetResourceString(493067));
                        // A failed retype here is written as error 2001 with its own message,
                        // instead of being ignored like most retypes.
                        if (!UpdateServerPropertyType(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(493028), StringTable.GetResourceString(492946)))
                        {
                            XmlResult.WriteError(StringTable.GetResourceString(521948), 2001);
                        }

                        // This entry is added and retyped with the same type, and a failed retype
                        // is again reported as an error.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(521514), String.Empty, StringTable.GetResourceString(493240), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(521710), String.Empty, StringTable.GetResourceString(493240), StringTable.GetResourceString(492946));
                        if (!UpdateServerPropertyType(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(521710), StringTable.GetResourceString(492946)))
                        {
                            XmlResult.WriteError(StringTable.GetResourceString(521404), 2001);
                        }

                        // A single entry that starts with one of the paired values.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(523128), StringTable.GetResourceString(418841), StringTable.GetResourceString(418931), StringTable.GetResourceString(418900));

                        // A retype with no add for the same name here; its return value is
                        // ignored.
                        UpdateServerPropertyType(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(523906), StringTable.GetResourceString(493067));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(523637), String.Empty, StringTable.GetResourceString(493240), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(523612), String.Empty, StringTable.GetResourceString(493240), StringTable.GetResourceString(418951));

                        // Three more empty entries in two categories.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(523811), String.Empty, StringTable.GetResourceString(493240), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(523783), String.Empty, StringTable.GetResourceString(421822), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(524012), String.Empty, StringTable.GetResourceString(493240), StringTable.GetResourceString(418951));

                        // Entries here go into yet another category, each starting empty.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(523162), StringTable.GetResourceString(418841), StringTable.GetResourceString(418931), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(522848), String.Empty, StringTable.GetResourceString(523263), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(522817), String.Empty, StringTable.GetResourceString(523263), StringTable.GetResourceString(418951));

                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(523038), String.Empty, StringTable.GetResourceString(523263), StringTable.GetResourceString(418951));
                        // These mail entries take their names from SoGraphMail constants instead
                        // of the string table, and all go into one category.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, SoGraphMail.MICROSOFT_GRAPH_API_CLIENT_ID, String.Empty, StringTable.GetResourceString(523223), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, SoGraphMail.MICROSOFT_GRAPH_API_TENANT_ID, String.Empty, StringTable.GetResourceString(523223), StringTable.GetResourceString(418951));

                        // In this group, only the client secret entry gets the type that the other
                        // retyped empty entries use.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, SoGraphMail.MICROSOFT_GRAPH_API_CLIENT_SECRET, String.Empty, StringTable.GetResourceString(523223), StringTable.GetResourceString(493067));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, SoGraphMail.MICROSOFT_GRAPH_API_SENDER_EMAIL, String.Empty, StringTable.GetResourceString(523223), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(523980), String.Empty, StringTable.GetResourceString(418931), StringTable.GetResourceString(418951));

                        // Three entries, each starting with the same paired value in three
                        // different categories.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(523427), StringTable.GetResourceString(418841), StringTable.GetResourceString(493240), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(523405), StringTable.GetResourceString(418841), StringTable.GetResourceString(496313), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(516970), StringTable.GetResourceString(418841), StringTable.GetResourceString(523819), StringTable.GetResourceString(418900));

                        // A further category, with entries that start from specific string-table
                        // values.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(523586), StringTable.GetResourceString(418841), StringTable.GetResourceString(523819), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(523554), StringTable.GetResourceString(523536), StringTable.GetResourceString(523819), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(523532), StringTable.GetResourceString(523766), StringTable.GetResourceString(523819), StringTable.GetResourceString(418951));

                        // Empty entries in the recurring category and in the first category.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(522717), String.Empty, StringTable.GetResourceString(421822), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(522695), String.Empty, StringTable.GetResourceString(421822), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(522671), String.Empty, StringTable.GetResourceString(418931), StringTable.GetResourceString(418951));

                        // Six entries in the recurring category, each starting with the same
                        // paired value.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(522319), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(522286), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(522250), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));

                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(522477), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(522434), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(522404), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));

                        // Three more entries in that category, mixing both paired values.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(524158), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(524112), StringTable.GetResourceString(418841), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(524087), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));

                        // The last entry in this group uses the type that goes with the starting
                        // values drawn from the string table.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(522781), StringTable.GetResourceString(418841), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(522978), StringTable.GetResourceString(418841), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(522911), StringTable.GetResourceString(418794), StringTable.GetResourceString(421822), StringTable.GetResourceString(420246));

                        // Two of these starting values come from SqlScripts text constants instead
                        // of the string table.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(524061), StringTable.GetResourceString(418841), StringTable.GetResourceString(420859), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(524287), SqlScripts.LocalizedText114, StringTable.GetResourceString(418931), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(524266), SqlScripts.LocalizedText8, StringTable.GetResourceString(418931), StringTable.GetResourceString(418951));

                        // Entries in two categories; one starts with a specific string-table
                        // value.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(516935), StringTable.GetResourceString(419208), StringTable.GetResourceString(420709), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(516906), String.Empty, StringTable.GetResourceString(420859), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(516887), StringTable.GetResourceString(516870), StringTable.GetResourceString(420859), StringTable.GetResourceString(418951));

                        // Entries here go into a category reached from two earlier groups.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(523761), StringTable.GetResourceString(418841), StringTable.GetResourceString(420859), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(523750), StringTable.GetResourceString(523733), StringTable.GetResourceString(420709), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(523462), String.Empty, StringTable.GetResourceString(420709), StringTable.GetResourceString(418951));

                        // MoveServerPropertyCategory runs with the old category first, then the
                        // name, then the category that the add right after uses. The move and the
                        // following add therefore both point at that target category.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(522654), StringTable.GetResourceString(419208), StringTable.GetResourceString(418931), StringTable.GetResourceString(418900));
                        MoveServerPropertyCategory(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(421822), StringTable.GetResourceString(522634), StringTable.GetResourceString(418931));
                        MoveServerPropertyCategory(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(421822), StringTable.GetResourceString(522353), StringTable.GetResourceString(418931));

                        // Added in the category that the moves above targeted, so these names
                        // exist there whether or not the move found them.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(522634), StringTable.GetResourceString(418794), StringTable.GetResourceString(418931), StringTable.GetResourceString(420246));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(522353), StringTable.GetResourceString(423690), StringTable.GetResourceString(418931), StringTable.GetResourceString(418951));
                        // Graph mail image handling entry, stored in the mail category with a type
                        // from the less common group.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, SoGraphMail.MICROSOFT_GRAPH_API_IMAGE_HANLDING, StringTable.GetResourceString(421770), StringTable.GetResourceString(523223), StringTable.GetResourceString(420246));

                        // RenameServerProperty takes the category, the old name and the new name.
                        // The add right after uses the new name in the same category, so a renamed
                        // entry and a fresh install end up with the same name.
                        RenameServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(421822), StringTable.GetResourceString(524244), StringTable.GetResourceString(524220));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(524220), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        // Gmail entries take their names from SoGmailApi constants and share one
                        // category. The client secret entry alone gets the type used by the other
                        // retyped entries.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, SoGmailApi.GMAIL_API_CLIENT_ID, String.Empty, StringTable.GetResourceString(522564), StringTable.GetResourceString(418951));

                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, SoGmailApi.GMAIL_API_CLIENT_SECRET, String.Empty, StringTable.GetResourceString(522564), StringTable.GetResourceString(493067));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, SoGmailApi.GMAIL_API_SENDER_EMAIL, String.Empty, StringTable.GetResourceString(522564), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, SoGmailApi.GMAIL_API_IMAGE_HANLDING, StringTable.GetResourceString(421770), StringTable.GetResourceString(522564), StringTable.GetResourceString(420246));

                        // A rename within the Gmail category, followed by an add of the new name,
                        // in the same pattern as above.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(522614), StringTable.GetResourceString(419208), StringTable.GetResourceString(491582), StringTable.GetResourceString(418900));
                        RenameServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(522564), StringTable.GetResourceString(522549), StringTable.GetResourceString(522743));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(522743), StringTable.GetResourceString(419208), StringTable.GetResourceString(522564), StringTable.GetResourceString(418900));

                        // A third rename-then-add pair, in the recurring category.
                        RenameServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(421822), StringTable.GetResourceString(524179), StringTable.GetResourceString(523891));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(523891), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        // Two entries in one category, both with type 420246 and specific starting
                        // values.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(523842), StringTable.GetResourceString(523823), StringTable.GetResourceString(523819), StringTable.GetResourceString(420246));

                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(523966), StringTable.GetResourceString(523948), StringTable.GetResourceString(523819), StringTable.GetResourceString(420246));
                        // Reset before the call; AddOrUpdateServerProperty sets it through its out
                        // parameter.
                        licenseTypeUpgraded = false;
                        // Unlike AddServerProperty, this call reports through licenseTypeUpgraded
                        // whether it changed the entry, and that flag drives the license count
                        // below.
                        AddOrUpdateServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(523944), StringTable.GetResourceString(418841), StringTable.GetResourceString(418931), StringTable.GetResourceString(418900),
                                    out licenseTypeUpgraded);

                        // Counts permanent licenses that match the expiry criteria. Above 10, the
                        // property is switched back to the other paired value and a warning with
                        // the count is written. From 1 to 10, only the warning is written. At 0 or
                        // null nothing happens, because comparing a null int? with > gives false.
                        // Example: a count of 12 switches the value and warns; 3 only warns.
                        if (licenseTypeUpgraded)
                        {
                            qryLicenseInfoTableAdapter licenseInfoAdapter = new qryLicenseInfoTableAdapter();
                            licenseInfoAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                            int? lastIndex = licenseInfoAdapter.CountOfPermanentLicensesWithExpiryCriteria();
                            if (lastIndex > 10)
                            {
                                UpdateServerPropertyValue(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(418931), StringTable.GetResourceString(523944), StringTable.GetResourceString(419208));
                                XmlResult.WriteWarning(String.Format(StringTable.GetResourceString(517115), lastIndex));
                            }
                            else if (lastIndex > 0)
                            {
                                XmlResult.WriteWarning(String.Format(StringTable.GetResourceString(517115), lastIndex));
                            }
                        }
                        // The entry is added in one category, and then MoveServerPropertyCategory
                        // is called with the recurring category and this same category for the
                        // same name.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(516672), String.Empty, StringTable.GetResourceString(420709), StringTable.GetResourceString(418951));
                        MoveServerPropertyCategory(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(421822), StringTable.GetResourceString(516672), StringTable.GetResourceString(420709));
                        // A long run of additions follows with no retype or move, mixing the
                        // recurring category with the category the move above targeted.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(516643), StringTable.GetResourceString(418841), StringTable.GetResourceString(420709), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(516626), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(516845), StringTable.GetResourceString(418841), StringTable.GetResourceString(420709), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(516807), String.Empty, StringTable.GetResourceString(493240), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(516782), String.Empty, StringTable.GetResourceString(493240), StringTable.GetResourceString(493067));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(516756), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(516739), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(516464), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(516434), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(516409), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(516372), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(516589), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(516548), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        // This entry's name and category are read back further down to check its
                        // text for two tokens.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(516505), StringTable.GetResourceString(516217), StringTable.GetResourceString(420709), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(516129), StringTable.GetResourceString(493124), StringTable.GetResourceString(420709), StringTable.GetResourceString(420246));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(516346), StringTable.GetResourceString(516311), StringTable.GetResourceString(420709), StringTable.GetResourceString(420246));
                        // An empty entry in the recurring category, with the type given to the
                        // retyped empty entries.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(516309), String.Empty, StringTable.GetResourceString(421822), StringTable.GetResourceString(493067));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(516279), StringTable.GetResourceString(419208), StringTable.GetResourceString(420709), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(516266), StringTable.GetResourceString(418841), StringTable.GetResourceString(418931), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(516239), StringTable.GetResourceString(421770), StringTable.GetResourceString(420709), StringTable.GetResourceString(420246));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(518012), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(517995), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(517967), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        // Empty free-text entries in the recurring category, then more in the
                        // other category.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(518022), String.Empty, StringTable.GetResourceString(421822), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(517855), String.Empty, StringTable.GetResourceString(421822), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(517588), String.Empty, StringTable.GetResourceString(420709), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(517227), String.Empty, StringTable.GetResourceString(420709), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(517202), String.Empty, StringTable.GetResourceString(420709), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(517180), String.Empty, StringTable.GetResourceString(420709), StringTable.GetResourceString(493067));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(517155), StringTable.GetResourceString(419208), StringTable.GetResourceString(420709), StringTable.GetResourceString(418900));
                        // Added to the category whose entries are copied between names further
                        // down.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(517123), StringTable.GetResourceString(517338), StringTable.GetResourceString(502173), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(519138), StringTable.GetResourceString(418841), StringTable.GetResourceString(418931), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(518757), StringTable.GetResourceString(418841), StringTable.GetResourceString(523819), StringTable.GetResourceString(418900));
                        // Two names are moved out of one category before being added to the
                        // category passed last to the move call.
                        MoveServerPropertyCategory(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(420434), StringTable.GetResourceString(518730), StringTable.GetResourceString(418931));
                        MoveServerPropertyCategory(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(420434), StringTable.GetResourceString(518691), StringTable.GetResourceString(418931));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(518730), String.Empty, StringTable.GetResourceString(418931), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(518691), String.Empty, StringTable.GetResourceString(418931), StringTable.GetResourceString(418951));
                        // These entries start with values drawn from the string table or with one
                        // of the paired values.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(518813), StringTable.GetResourceString(518478), StringTable.GetResourceString(418931), StringTable.GetResourceString(420246));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(518403), StringTable.GetResourceString(418841), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(518528), String.Empty, StringTable.GetResourceString(420709), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(518368), StringTable.GetResourceString(419208), StringTable.GetResourceString(420709), StringTable.GetResourceString(418900));
                        // Four entries in the recurring category that share a starting value and
                        // type.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(519944), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(519888), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(519859), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(519832), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        // The block's last additions before the conversion of a true/false entry
                        // below.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(519547), StringTable.GetResourceString(418841), StringTable.GetResourceString(491582), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(519512), String.Empty, StringTable.GetResourceString(421822), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(519462), StringTable.GetResourceString(519611), StringTable.GetResourceString(418931), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(519416), StringTable.GetResourceString(519316), StringTable.GetResourceString(420859), StringTable.GetResourceString(418951));

                        // The manager is used only for the existence check. The old value must be
                        // read before RenameServerProperty, because after the rename that name no
                        // longer holds it.
                        QlmServerPropertyMgr propertyMgr = QlmRestService.QlmLicenseServiceRest.GetServerPropertyMgr(qlmContext);
                        if (propertyMgr.ServerPropertyExists(StringTable.GetResourceString(420859), StringTable.GetResourceString(463868)))
                        {
                            // Read as a bool with false as fallback, before the rename.
                            bool restStatus = QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, StringTable.GetResourceString(463868), false);
                            RenameServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(420859), StringTable.GetResourceString(463868), StringTable.GetResourceString(463858));
                            UpdateServerPropertyType(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(463858), StringTable.GetResourceString(420246));
                            // After the type change, the old true/false value is stored as a
                            // number: true becomes "3" and false becomes "0".
                            int intRestStatus = restStatus ? 3 : 0;
                            UpdateServerPropertyValue(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(420859), StringTable.GetResourceString(463858), intRestStatus.ToString());
                        }
                        // Runs whether or not the conversion above happened, so a database that
                        // never had the old entry still ends up with the new name.
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(463858), StringTable.GetResourceString(451683), StringTable.GetResourceString(420859), StringTable.GetResourceString(420246));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(463583), StringTable.GetResourceString(418841), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(462873), StringTable.GetResourceString(418841), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(463023), StringTable.GetResourceString(419208), StringTable.GetResourceString(418931), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(464717), StringTable.GetResourceString(464555), StringTable.GetResourceString(421822), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(464320), StringTable.GetResourceString(464555), StringTable.GetResourceString(421822), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(463910), StringTable.GetResourceString(463884), StringTable.GetResourceString(421822), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(464012), StringTable.GetResourceString(465905), StringTable.GetResourceString(421822), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(465898), StringTable.GetResourceString(418841), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(465858), StringTable.GetResourceString(418841), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(465482), StringTable.GetResourceString(465607), StringTable.GetResourceString(421822), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(465541), StringTable.GetResourceString(419208), StringTable.GetResourceString(420709), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(465390), StringTable.GetResourceString(419208), StringTable.GetResourceString(420709), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(466020), StringTable.GetResourceString(419208), StringTable.GetResourceString(420709), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(466074), StringTable.GetResourceString(419208), StringTable.GetResourceString(420709), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(459636), StringTable.GetResourceString(459606), StringTable.GetResourceString(420709), StringTable.GetResourceString(420246));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(459604), StringTable.GetResourceString(421770), StringTable.GetResourceString(420709), StringTable.GetResourceString(420246));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(459569), StringTable.GetResourceString(418841), StringTable.GetResourceString(420709), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(459681), StringTable.GetResourceString(418841), StringTable.GetResourceString(420709), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(459490), StringTable.GetResourceString(419208), StringTable.GetResourceString(420709), StringTable.GetResourceString(418900));

                        // Version gate: only a database already at or above this threshold gets
                        // its address list checked.
                        Version maxColumnCountVer = new Version(StringTable.GetResourceString(459467));
                        if (currentDbVer >= maxColumnCountVer)
                        {
                            // Read by category and name; the same pair went to an
                            // AddServerProperty call above with a non-empty starting value.
                            string ipList = QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, StringTable.GetResourceString(420709), StringTable.GetResourceString(516505), String.Empty);
                            // If either of two required tokens is missing, the list is trimmed and
                            // a suffix is appended. Whitespace is trimmed, then leading and
                            // trailing ',' or ';', then whitespace again, so " a, b; " becomes "a,
                            // b" before the suffix is added. An empty list becomes the suffix
                            // alone.
                            if (!ipList.Contains(StringTable.GetResourceString(459460)) || !ipList.Contains(StringTable.GetResourceString(459444)))
                            {
                                ipList = (ipList ?? String.Empty).Trim().Trim(new char[] { ',', ';' }).Trim();
                                UpdateServerPropertyValue(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(420709), StringTable.GetResourceString(516505), ipList + StringTable.GetResourceString(459047));
                            }
                        }

                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(458813), StringTable.GetResourceString(458783), StringTable.GetResourceString(420434), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(460582), String.Empty, StringTable.GetResourceString(418931), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(460728), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(460366), StringTable.GetResourceString(419208), StringTable.GetResourceString(421822), StringTable.GetResourceString(418900));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(460443), String.Empty, StringTable.GetResourceString(420709), StringTable.GetResourceString(418951));
                        AddServerProperty(qlmContext, serverPropertiesTableAdapter, StringTable.GetResourceString(460189), String.Empty, StringTable.GetResourceString(420709), StringTable.GetResourceString(418951));
                        // For databases at or above this version, two values are copied to other
                        // names in the same category. Each copy is made only when the source value
                        // is non-empty, so an empty source never overwrites a target.
                        Version sqlCustomerDbVer = new Version(StringTable.GetResourceString(460162));
                        if (currentDbVer >= sqlCustomerDbVer)
                        {
                            string connString = QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, StringTable.GetResourceString(502173), StringTable.GetResourceString(459893), String.Empty);
                            if (!String.IsNullOrEmpty(connString))
                            {
                                // UpdateValue takes the value first, then the target name, then
                                // the category.
                                serverPropertiesTableAdapter.UpdateValue(connString, StringTable.GetResourceString(459838), StringTable.GetResourceString(502173));
                            }
                            connString = QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, StringTable.GetResourceString(502173), StringTable.GetResourceString(459929), String.Empty);
                            if (!String.IsNullOrEmpty(connString))
                            {
                                serverPropertiesTableAdapter.UpdateValue(connString, StringTable.GetResourceString(459910), StringTable.GetResourceString(502173));
                            }
                        }
                        // Runs after every property addition, rename and copy in this block.
                        EncryptStoredPasswords(qlmContext);
                        XmlResult.WriteResult(StringTable.GetResourceString(461684));
                    }
                    catch (Exception ex)
                    {
                        // Only the message is written under 2001; unlike the column block's catch,
                        // no event is logged.
                        XmlResult.WriteError(ex.Message, 2001);
                    }

                    // Each of the following script blocks picks the Access or the other script
                    // text from ZallaTraFactory.Syntax and runs it on dbConn. Their catches write
                    // the exception message with WriteResult, not WriteError, so these failures
                    // appear as plain lines without code 2001.
                    String informationsSql = String.Empty;
                    try
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 3050, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(461576));
                        if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                        {
                            informationsSql = SqlScripts.LocalizedText63813;
                        }
                        else
                        {
                            informationsSql = SqlScripts.LocalizedText63782;
                        }
                        DbCommand command = ZallaTraFactory.CreateCommand(dbConn);
                        command.CommandText = informationsSql;
                        ZallaTraFactory.ExecuteNonQuery(command);
                        XmlResult.WriteResult(StringTable.GetResourceString(461783));
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteResult(ex.Message);
                    }

                    // Second script pair of this kind, with the same reporting rule and no logged
                    // event.
                    String query = String.Empty;
                    try
                    {
                        if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                        {
                            query = SqlScripts.LocalizedText64147;
                        }
                        else
                        {
                            query = SqlScripts.LocalizedText63849;
                        }

                        DbCommand command = ZallaTraFactory.CreateCommand(dbConn);
                        command.CommandText = query;
                        ZallaTraFactory.ExecuteNonQuery(command);
                        XmlResult.WriteResult(StringTable.GetResourceString(461722));
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteResult(ex.Message);
                    }

                    String sql2 = String.Empty;
                    try
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 3055, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(461353));
                        // If the column is missing from this table, the table is dropped through
                        // NewsTableAdapter before the script runs. A failed drop is only written
                        // to the report, and the script still executes.
                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(461528), StringTable.GetResourceString(461523), ref error))
                        {
                            try
                            {
                                NewsTableAdapter newsTableAdapter = new NewsTableAdapter();
                                newsTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                                newsTableAdapter.DropTable();
                            }
                            catch (Exception ex)
                            {
                                XmlResult.WriteResult(ex.Message);
                            }
                        }

                        if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                        {
                            sql2 = SqlScripts.LocalizedText50737;
                        }
                        else
                        {
                            sql2 = SqlScripts.LocalizedText62112;
                        }

                        DbCommand command = ZallaTraFactory.CreateCommand(dbConn);
                        command.CommandText = sql2;
                        ZallaTraFactory.ExecuteNonQuery(command);
                        XmlResult.WriteResult(StringTable.GetResourceString(461520));
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteResult(ex.Message);
                    }

                    // Column block for one table: a run of add-if-missing checks, each reporting
                    // its own outcome. A throw is logged with number 725 and skips the rest of the
                    // block.
                    try
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 3060, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(461500));
                        // First of many checks on this table, each with its own type and no
                        // default value.
                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(461446), StringTable.GetResourceString(461148), ref error))
                        {
                            if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(461446), StringTable.GetResourceString(461148),
                                                                StringTable.GetResourceString(415981), String.Empty, out error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(461292));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(461217));
                        }

                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(461446), StringTable.GetResourceString(460845), ref error))
                        {
                            if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(461446), StringTable.GetResourceString(460845),
                                                                StringTable.GetResourceString(424996), String.Empty, out error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(462705));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(462659));
                        }

                        // From here most columns on this table use the same type string as the
                        // integer-like columns elsewhere.
                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(461446), StringTable.GetResourceString(462805), ref error))
                        {
                            if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(461446), StringTable.GetResourceString(462805),
                                                                StringTable.GetResourceString(454264), String.Empty, out error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(462450));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(462569));
                        }

                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(461446), StringTable.GetResourceString(418653), ref error))
                        {
                            if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(461446), StringTable.GetResourceString(418653),
                                                                StringTable.GetResourceString(462205), String.Empty, out error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(462130));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(462092));
                        }

                        // The columns here cycle through several type strings already used by the
                        // paired license tables.
                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(461446), StringTable.GetResourceString(462211), ref error))
                        {
                            if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(461446), StringTable.GetResourceString(462211),
                                                                StringTable.GetResourceString(423907), String.Empty, out error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(461878));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(461837));
                        }

                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(461446), StringTable.GetResourceString(462047), ref error))
                        {
                            if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(461446), StringTable.GetResourceString(462047),
                                                                StringTable.GetResourceString(424996), String.Empty, out error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(462015));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(461982));
                        }

                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(461446), StringTable.GetResourceString(471928), ref error))
                        {
                            if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(461446), StringTable.GetResourceString(471928),
                                                                StringTable.GetResourceString(424996), String.Empty, out error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(471858));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(472037));
                        }

                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(461446), StringTable.GetResourceString(471650), ref error))
                        {
                            if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(461446), StringTable.GetResourceString(471650),
                                                                StringTable.GetResourceString(399985), String.Empty, out error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(471629));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(471399));
                        }

                        // This column uses a type string that no other AddColumn call in the
                        // method uses.
                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(461446), StringTable.GetResourceString(471542), ref error))
                        {
                            if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(461446), StringTable.GetResourceString(471542),
                                                                StringTable.GetResourceString(471435), String.Empty, out error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(471132));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(471067));
                        }

                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(461446), StringTable.GetResourceString(471206), ref error))
                        {
                            if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(461446), StringTable.GetResourceString(471206),
                                                                StringTable.GetResourceString(454264), String.Empty, out error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(472888));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(472854));
                        }

                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(461446), StringTable.GetResourceString(473003), ref error))
                        {
                            if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(461446), StringTable.GetResourceString(473003),
                                                        StringTable.GetResourceString(454264), String.Empty, out error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(472998));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(472964));
                        }

                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(461446), StringTable.GetResourceString(472669), ref error))
                        {
                            if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(461446), StringTable.GetResourceString(472669),
                                                        StringTable.GetResourceString(454264), String.Empty, out error))
                            {
                                XmlResult.WriteError(error);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(472657));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(472616));
                        }

                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(461446), StringTable.GetResourceString(472826), ref error))
                        {
                            if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(461446), StringTable.GetResourceString(472826),
                                                        StringTable.GetResourceString(454264), String.Empty, out error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(472808));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(472761));
                        }

                        // The AddColumnIfMissing calls that end this block pass a value after the
                        // type. The second call passes false for the flag that the other calls
                        // here pass as true.
                        AddColumnIfMissing(StringTable.GetResourceString(461446), StringTable.GetResourceString(472709), StringTable.GetResourceString(451711), StringTable.GetResourceString(421770), String.Empty,
                                        true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(461446), StringTable.GetResourceString(472428), StringTable.GetResourceString(451711), StringTable.GetResourceString(421770), String.Empty,
                                        false, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(461446), StringTable.GetResourceString(472406), StringTable.GetResourceString(423907), String.Empty, String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(461446), StringTable.GetResourceString(472393), StringTable.GetResourceString(415981), String.Empty, String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(461446), StringTable.GetResourceString(472384), StringTable.GetResourceString(454264), String.Empty, String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(461446), StringTable.GetResourceString(472360), StringTable.GetResourceString(454264), String.Empty, String.Empty,
                                         true, dbConn, XmlResult, ref error);
                    }
                    catch (Exception ex)
                    {
                        String message = String.Format(StringTable.GetResourceString(472335), ex.Message);
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 725, QlmEventType.Error, StringTable.GetResourceString(458218), String.Empty, message);
                        XmlResult.WriteError(message, 2001);
                    }

                    // Column maintenance on one table, followed by the placeholder-customer
                    // repair. A failure is logged with number 730.
                    try
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 3065, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(472547));

                        // Removes a column that is still present; when it is already absent, only
                        // a message is written.
                        if (IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(472520), StringTable.GetResourceString(472510), ref error))
                        {
                            if (!IsDbUtils.RemoveColumn(dbConn, StringTable.GetResourceString(472520), StringTable.GetResourceString(472510), ref error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(472502));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(472462));
                        }

                        // Only then are the missing columns added to this table.
                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(472520), StringTable.GetResourceString(472163), ref error))
                        {
                            if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(472520), StringTable.GetResourceString(472163),
                                                        StringTable.GetResourceString(424996), String.Empty, out error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(472108));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(472303));
                        }

                        // A column added here is filled with data copied from another column over
                        // a second connection. The copy runs only in the branch where AddColumn
                        // has just succeeded, so on later upgrades, when the column already
                        // exists, nothing is copied again.
                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(472520), StringTable.GetResourceString(472199), ref error))
                        {
                            if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(472520), StringTable.GetResourceString(472199),
                                                        StringTable.GetResourceString(417313), StringTable.GetResourceString(451683), out error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(473980));
                                // A separate connection built from
                                // QlmLicenseServiceRest.GetConnectionString(). CopyData reads
                                // through dbConn and writes through this connection, and the
                                // finally block closes it whether or not the copy worked.
                                DbConnection historyDBConn = ZallaTraFactory.CreateConnection(QlmRestService.QlmLicenseServiceRest.GetConnectionString());
                                try
                                {
                                    try
                                    {
                                        historyDBConn.Open();
                                        // Copies from one column into the newly added column of
                                        // the same table name. A false return and an exception
                                        // both end up as error 2001 with the same prefix message.
                                        if (IsDbUtils.CopyData(dbConn, StringTable.GetResourceString(472520), StringTable.GetResourceString(461523), historyDBConn, StringTable.GetResourceString(472520),
                                                                StringTable.GetResourceString(472199), out error))
                                        {
                                            XmlResult.WriteResult(StringTable.GetResourceString(474081));
                                        }
                                        else
                                        {
                                            XmlResult.WriteError(StringTable.GetResourceString(474017) + error, 2001);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        XmlResult.WriteError(StringTable.GetResourceString(474017) + ex.Message, 2001);
                                    }
                                }
                                finally
                                {
                                    if (historyDBConn != null)
                                    {
                                        historyDBConn.Close();
                                    }
                                }
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(473665));
                        }

                        // One more column, then further additions through AddColumnIfMissing, two
                        // of which pass a value after the type.
                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(472520), StringTable.GetResourceString(473798), ref error))
                        {
                            if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(472520), StringTable.GetResourceString(473798),
                                                        StringTable.GetResourceString(399985), String.Empty, out error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(473461));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(473412));
                        }

                        AddColumnIfMissing(StringTable.GetResourceString(472520), StringTable.GetResourceString(473528), StringTable.GetResourceString(451711), StringTable.GetResourceString(451683), String.Empty,
                                          true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(472520), StringTable.GetResourceString(473493), StringTable.GetResourceString(423907), String.Empty, String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(472520), StringTable.GetResourceString(419572), StringTable.GetResourceString(420246), StringTable.GetResourceString(418794), String.Empty,
                                        true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(472520), StringTable.GetResourceString(424961), StringTable.GetResourceString(423907), String.Empty, String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(472520), StringTable.GetResourceString(472406), StringTable.GetResourceString(423907), String.Empty, String.Empty,
                                        true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(472520), StringTable.GetResourceString(474898), StringTable.GetResourceString(474741), String.Empty, String.Empty,
                                        true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(472520), StringTable.GetResourceString(454548), StringTable.GetResourceString(454264), String.Empty, String.Empty,
                                        true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(472520), StringTable.GetResourceString(474731), StringTable.GetResourceString(474741), String.Empty, String.Empty,
                                        true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(472520), StringTable.GetResourceString(474698), StringTable.GetResourceString(474652), String.Empty, String.Empty,
                                        true, dbConn, XmlResult, ref error);

                        // Repairs the placeholder customer. Rows found by name are deleted first,
                        // then the remaining count decides: null or 0 inserts one row, more than 1
                        // deletes them all and inserts one, and exactly 1 is kept. Example: a
                        // remaining count of 3 ends with a single newly inserted row.
                        CustomersTableAdapter adapter = new CustomersTableAdapter();
                        adapter.Connection.ConnectionString = qlmContext.ConnectionString;
                        int count = (int)adapter.GetNumberOfNoneCustomersByName();
                        if (count > 0)
                        {
                            adapter.DeleteNoneCustomers();
                        }
                        int? number = adapter.GetNumberOfNoneCustomer();
                        if (number == null || number == 0)
                        {
                            adapter.InsertNoneCustomer();
                        }
                        else if (number > 1)
                        {
                            adapter.DeleteNoneCustomers();
                            adapter.InsertNoneCustomer();
                        }
                    }
                    catch (Exception ex)
                    {
                        string errorMessage = String.Format(StringTable.GetResourceString(474752), ex.Message);
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 730, QlmEventType.Error, StringTable.GetResourceString(458218), String.Empty, errorMessage);
                        XmlResult.WriteError(errorMessage, 2001);
                    }

                    // Not inside any local try, and only success is reported. A failed
                    // IsDbUtils.ExecuteScript leaves its text in error and writes nothing. SQL
                    // Server runs two scripts here, the other syntaxes one.
                    if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.SqlServer)
                    {
                        if (IsDbUtils.ExecuteScript(dbConn, SqlScripts.LocalizedText35786, ref error))
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(474438));
                        }
                        if (IsDbUtils.ExecuteScript(dbConn, SqlScripts.LocalizedText35392, ref error))
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(474387));
                        }
                    }
                    else
                    {
                        if (IsDbUtils.ExecuteScript(dbConn, SqlScripts.LocalizedText35451, ref error))
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(474387));
                        }
                    }

                    // This syntax-specific script block is logged with number 3070 before the
                    // script runs.
                    string sql4 = String.Empty;
                    try
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 3070, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(474529));
                        if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                        {
                            sql4 = SqlScripts.LocalizedText41944;
                        }
                        else
                        {
                            sql4 = SqlScripts.LocalizedText41902;
                        }

                        DbCommand command = ZallaTraFactory.CreateCommand(dbConn);
                        command.CommandText = sql4;
                        ZallaTraFactory.ExecuteNonQuery(command);
                        XmlResult.WriteResult(StringTable.GetResourceString(474220));
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteResult(ex.Message);
                    }

                    // These AddColumnIfMissing calls are outside any try. If one throws, control
                    // jumps to the final catch and every remaining step is skipped, including
                    // UpdateDatabaseVersion.
                    LogEvent(qlmContext, StringTable.GetResourceString(458075), 3075, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(474308));
                    AddColumnIfMissing(StringTable.GetResourceString(467853), StringTable.GetResourceString(454548), StringTable.GetResourceString(454264), String.Empty, String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(467853), StringTable.GetResourceString(418686), StringTable.GetResourceString(415981), String.Empty, String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(467853), StringTable.GetResourceString(418720), StringTable.GetResourceString(423815), StringTable.GetResourceString(451683), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(467853), StringTable.GetResourceString(473528), StringTable.GetResourceString(451711), StringTable.GetResourceString(451683), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(467853), StringTable.GetResourceString(473493), StringTable.GetResourceString(423907), String.Empty, String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(467853), StringTable.GetResourceString(467200), StringTable.GetResourceString(415981), String.Empty, String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(467853), StringTable.GetResourceString(467425), StringTable.GetResourceString(423815), StringTable.GetResourceString(451683), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(467853), StringTable.GetResourceString(425172), StringTable.GetResourceString(423907), String.Empty, String.Empty,
                                     true, dbConn, XmlResult, ref error);

                    // Another syntax-specific script; as before, a failure appears only as a plain
                    // result line.
                    try
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 3080, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(467154));
                        String sql5 = String.Empty;
                        if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                        {
                            sql5 = SqlScripts.LocalizedText42583;
                        }
                        else
                        {
                            sql5 = SqlScripts.LocalizedText42545;
                        }

                        DbCommand command = ZallaTraFactory.CreateCommand(dbConn);
                        command.CommandText = sql5;
                        ZallaTraFactory.ExecuteNonQuery(command);
                        XmlResult.WriteResult(StringTable.GetResourceString(468849));
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteResult(ex.Message);
                    }

                    // When the column is newly added, affiliateMgr.ResetNumKeysIssues runs right
                    // after. If the column already exists the reset is skipped, so it runs once
                    // per database.
                    if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(468782), StringTable.GetResourceString(468771), ref error))
                    {
                        if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(468782), StringTable.GetResourceString(468771), StringTable.GetResourceString(418812),
                                                    StringTable.GetResourceString(451683), out error))
                        {
                            XmlResult.WriteError(error, 2001);
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(468757));
                            affiliateMgr.ResetNumKeysIssues();
                        }
                    }
                    else
                    {
                        XmlResult.WriteResult(StringTable.GetResourceString(468968));
                    }

                    // Adds a column to the same table, in its own try; an exception becomes a
                    // plain result line.
                    try
                    {
                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(468782), StringTable.GetResourceString(461446), ref error))
                        {
                            if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(468782), StringTable.GetResourceString(461446),
                                                        StringTable.GetResourceString(454264), String.Empty, out error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(468706));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(468620));
                        }
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteResult(ex.Message);
                    }

                    // Script block with no logged event; a failure becomes a plain result line.
                    try
                    {
                        string query1 = String.Empty;
                        if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                        {
                            query1 = SqlScripts.LocalizedText41610;
                        }
                        else
                        {
                            query1 = SqlScripts.LocalizedText41035;
                        }

                        DbCommand command = ZallaTraFactory.CreateCommand(dbConn);
                        command.CommandText = query1;
                        ZallaTraFactory.ExecuteNonQuery(command);
                        XmlResult.WriteResult(StringTable.GetResourceString(468319));
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteResult(ex.Message);
                    }
                    // A long run of column additions on one table, all unguarded. Most pass one
                    // type string with one of two values, or a second type string with a third
                    // value.
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(468457), StringTable.GetResourceString(451711), StringTable.GetResourceString(421770), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(468152), StringTable.GetResourceString(451711), StringTable.GetResourceString(421770), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(468136), StringTable.GetResourceString(451711), StringTable.GetResourceString(421770), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(469587), StringTable.GetResourceString(451711), StringTable.GetResourceString(421770), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(469573), StringTable.GetResourceString(451711), StringTable.GetResourceString(421770), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(469941), StringTable.GetResourceString(451711), StringTable.GetResourceString(421770), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(469922), StringTable.GetResourceString(451711), StringTable.GetResourceString(421770), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(469622), StringTable.GetResourceString(451711), StringTable.GetResourceString(421770), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(469608), StringTable.GetResourceString(418812), StringTable.GetResourceString(418794), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(470010), StringTable.GetResourceString(451711), StringTable.GetResourceString(421770), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(469989), StringTable.GetResourceString(418812), StringTable.GetResourceString(418794), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(469793), StringTable.GetResourceString(451711), StringTable.GetResourceString(421770), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(469776), StringTable.GetResourceString(451711), StringTable.GetResourceString(421770), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(469876), StringTable.GetResourceString(418812), StringTable.GetResourceString(469853), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(469849), StringTable.GetResourceString(451711), StringTable.GetResourceString(451683), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(467998), StringTable.GetResourceString(451711), StringTable.GetResourceString(421770), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(467984), StringTable.GetResourceString(451711), StringTable.GetResourceString(451683), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(469828), StringTable.GetResourceString(451711), StringTable.GetResourceString(421770), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(469813), StringTable.GetResourceString(451711), StringTable.GetResourceString(421770), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(468393), StringTable.GetResourceString(451711), StringTable.GetResourceString(451683), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(468049), StringTable.GetResourceString(451711), StringTable.GetResourceString(421770), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(469735), StringTable.GetResourceString(454264), String.Empty, String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(469726), StringTable.GetResourceString(454264), String.Empty, String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(469903), StringTable.GetResourceString(418812), StringTable.GetResourceString(418794), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(469891), StringTable.GetResourceString(418812), StringTable.GetResourceString(418794), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(469513), StringTable.GetResourceString(418812), StringTable.GetResourceString(418794), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(469752), StringTable.GetResourceString(418812), StringTable.GetResourceString(418794), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(468037), StringTable.GetResourceString(418812), StringTable.GetResourceString(418794), String.Empty,
                                    true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(468017), StringTable.GetResourceString(418812), StringTable.GetResourceString(418794), String.Empty,
                                    true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(468121), StringTable.GetResourceString(418812), StringTable.GetResourceString(451683), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(468103), StringTable.GetResourceString(418812), StringTable.GetResourceString(451683), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(469552), StringTable.GetResourceString(451711), StringTable.GetResourceString(421770), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(469537), StringTable.GetResourceString(451711), StringTable.GetResourceString(421770), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(467970), StringTable.GetResourceString(423907), String.Empty, String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(468212), StringTable.GetResourceString(418812), StringTable.GetResourceString(418794), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(469967), StringTable.GetResourceString(418812), StringTable.GetResourceString(451683), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(472199), StringTable.GetResourceString(418812), StringTable.GetResourceString(418794), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(468192), StringTable.GetResourceString(451711), StringTable.GetResourceString(451683), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(468175), StringTable.GetResourceString(451711), StringTable.GetResourceString(451683), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(469711), StringTable.GetResourceString(451711), StringTable.GetResourceString(451683), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(468782), StringTable.GetResourceString(469691), StringTable.GetResourceString(451711), StringTable.GetResourceString(451683), String.Empty,
                                     true, dbConn, XmlResult, ref error);

                    // The record named by this string-table entry is written either way.
                    // DbFindAffiliate returning null leads to DbAddUserGroup; otherwise
                    // DbUpdateUserGroup is given the freshly built object with the fixed values
                    // (-1, -1, -1, 0, empty), not the record that was found.
                    try
                    {
                        QlmUserGroup record = affiliateMgr.DbFindAffiliate(StringTable.GetResourceString(469654));
                        QlmUserGroup newAffiliate = new QlmUserGroup(qlmContext, StringTable.GetResourceString(469654), StringTable.GetResourceString(469654), -1, -1, -1, 0, String.Empty);
                        if (record == null)
                        {
                            affiliateMgr.DbAddUserGroup(newAffiliate);
                        }
                        else
                        {
                            affiliateMgr.DbUpdateUserGroup(newAffiliate);
                        }
                    }
                    catch (Exception ex)
                    {
                        string message = String.Format(StringTable.GetResourceString(469649), ex.Message);
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 750, QlmEventType.Error, StringTable.GetResourceString(458218), String.Empty, message);
                        XmlResult.WriteError(message, 2001);
                    }

                    // InitializeDefaultValues has its own try; a failure is logged with number
                    // 2075 and reported as error 2001.
                    try
                    {
                        AffiliatesTableAdapter affiliatesTableAdapter = new AffiliatesTableAdapter();
                        affiliatesTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                        affiliatesTableAdapter.InitializeDefaultValues();
                    }
                    catch (Exception ex)
                    {
                        string message = String.Format(StringTable.GetResourceString(469349), ex.Message);
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 2075, QlmEventType.Error, StringTable.GetResourceString(458218), String.Empty, message);
                        XmlResult.WriteError(message, 2001);
                    }

                    // Script block logged with number 3085.
                    try
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 3085, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(469282));
                        String query3 = String.Empty;
                        if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                        {
                            query3 = SqlScripts.LocalizedText61812;
                        }
                        else
                        {
                            query3 = SqlScripts.LocalizedText61779;
                        }

                        DbCommand command = ZallaTraFactory.CreateCommand(dbConn);
                        command.CommandText = query3;
                        ZallaTraFactory.ExecuteNonQuery(command);
                        XmlResult.WriteResult(StringTable.GetResourceString(469253));
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteResult(ex.Message);
                    }

                    try
                    {
                        // Three initialize passes run on each of the two license tables, first
                        // table then second. A failure stops the remaining calls in this try,
                        // including those for the second table, and is reported as error 2001.
                        LicenseKeysTableAdapter licenseKeysTableAdapter = new LicenseKeysTableAdapter();
                        licenseKeysTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                        licenseKeysTableAdapter.InitializeOrderStatus();
                        licenseKeysTableAdapter.InitializeActivationCount();
                        licenseKeysTableAdapter.InitializeDisabled();
                        XmlResult.WriteResult(StringTable.GetResourceString(469481));
                        LicenseKeysHistoryTableAdapter licenseKeysHistoryTableAdapter = new LicenseKeysHistoryTableAdapter();
                        licenseKeysHistoryTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                        licenseKeysHistoryTableAdapter.InitializeOrderStatus();
                        licenseKeysHistoryTableAdapter.InitializeActivationCount();
                        licenseKeysHistoryTableAdapter.InitializeDisabled();
                        XmlResult.WriteResult(StringTable.GetResourceString(469400));
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteError(ex.Message, 2001);
                    }

                    try
                    {
                        // Seeds order-status rows for IDs 0, 1, 2, 4, 8 and 16. Each ID is checked
                        // with GetRecordsWithStatusID and inserted only if the count is null or 0,
                        // so existing rows keep their names. recordAdded chooses between the two
                        // final messages. Example: if 0 and 1 already exist, 2, 4, 8 and 16 are
                        // inserted and the "added" message is written.
                        OrderStatusTableAdapter orderStatusAdapter = new OrderStatusTableAdapter();
                        orderStatusAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                        Boolean recordAdded = false;
                        int? number = orderStatusAdapter.GetRecordsWithStatusID(0);
                        if (number == null || number == 0)
                        {
                            // Status 0 uses the same string-table name as the fixed user group
                            // record and computer type 0.
                            orderStatusAdapter.InsertRecord(0, StringTable.GetResourceString(469654));
                            recordAdded = true;
                        }
                        number = orderStatusAdapter.GetRecordsWithStatusID(1);
                        if (number == null || number == 0)
                        {
                            orderStatusAdapter.InsertRecord(1, StringTable.GetResourceString(469056));
                            recordAdded = true;
                        }
                        number = orderStatusAdapter.GetRecordsWithStatusID(2);
                        if (number == null || number == 0)
                        {
                            orderStatusAdapter.InsertRecord(2, StringTable.GetResourceString(469044));
                            recordAdded = true;
                        }
                        number = orderStatusAdapter.GetRecordsWithStatusID(4);
                        if (number == null || number == 0)
                        {
                            orderStatusAdapter.InsertRecord(4, StringTable.GetResourceString(469034));
                            recordAdded = true;
                        }
                        number = orderStatusAdapter.GetRecordsWithStatusID(8);
                        if (number == null || number == 0)
                        {
                            orderStatusAdapter.InsertRecord(8, StringTable.GetResourceString(469025));
                            recordAdded = true;
                        }
                        number = orderStatusAdapter.GetRecordsWithStatusID(16);
                        if (number == null || number == 0)
                        {
                            orderStatusAdapter.InsertRecord(16, StringTable.GetResourceString(469016));
                            recordAdded = true;
                        }
                        if (recordAdded)
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(469007));
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(469224));
                        }
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteError(ex.Message, 2001);
                    }

                    // The query variable declared earlier is reused for this script and the later
                    // script blocks.
                    try
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 3090, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(469191));
                        query = String.Empty;
                        if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                        {
                            query = SqlScripts.LocalizedText56925;
                        }
                        else
                        {
                            query = SqlScripts.LocalizedText56842;
                        }

                        DbCommand command = ZallaTraFactory.CreateCommand(dbConn);
                        command.CommandText = query;
                        ZallaTraFactory.ExecuteNonQuery(command);
                        XmlResult.WriteResult(StringTable.GetResourceString(469160));
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteResult(ex.Message);
                    }

                    // InsertLicenseModels runs between two script blocks, with no local try, and
                    // receives the same writer.
                    InsertLicenseModels(qlmContext, XmlResult);

                    try
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 3095, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(469131));
                        query = String.Empty;
                        if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                        {
                            query = SqlScripts.LocalizedText42116;
                        }
                        else
                        {
                            query = SqlScripts.LocalizedText43619;
                        }

                        DbCommand command = ZallaTraFactory.CreateCommand(dbConn);
                        command.CommandText = query;
                        ZallaTraFactory.ExecuteNonQuery(command);

                        XmlResult.WriteResult(StringTable.GetResourceString(470892));
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteResult(ex.Message);
                    }

                    // Seeds computer types 0, 1 and 2 when missing. Any failure is swallowed,
                    // including one halfway through, and nothing is written to the report.
                    try
                    {
                        ComputerTypesTableAdapter computerTypesTableAdapter = new ComputerTypesTableAdapter();
                        computerTypesTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                        if (computerTypesTableAdapter.GetRecordCountByID(0) == 0)
                        {
                            computerTypesTableAdapter.Insert(0, StringTable.GetResourceString(469654));
                        }
                        if (computerTypesTableAdapter.GetRecordCountByID(1) == 0)
                        {
                            computerTypesTableAdapter.Insert(1, StringTable.GetResourceString(470862));
                        }
                        if (computerTypesTableAdapter.GetRecordCountByID(2) == 0)
                        {
                            computerTypesTableAdapter.Insert(2, StringTable.GetResourceString(470859));
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // Script block logged with number 4000.
                    try
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 4000, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(470856));
                        query = String.Empty;
                        if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                        {
                            query = SqlScripts.LocalizedText43502;
                        }
                        else
                        {
                            query = SqlScripts.LocalizedText44254;
                        }

                        DbCommand command = ZallaTraFactory.CreateCommand(dbConn);
                        command.CommandText = query;
                        ZallaTraFactory.ExecuteNonQuery(command);

                        XmlResult.WriteResult(StringTable.GetResourceString(470832));
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteResult(ex.Message);
                    }

                    // Column additions on one table, each pairing a type with an optional value.
                    // All of them are outside any try.
                    AddColumnIfMissing(StringTable.GetResourceString(470810), StringTable.GetResourceString(470803), StringTable.GetResourceString(423907), String.Empty, String.Empty,
                       true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(470810), StringTable.GetResourceString(471038), StringTable.GetResourceString(415981), String.Empty, String.Empty,
                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(470810), StringTable.GetResourceString(471023), StringTable.GetResourceString(471012), String.Empty, String.Empty,
                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(470810), StringTable.GetResourceString(471002), StringTable.GetResourceString(471012), String.Empty, String.Empty,
                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(470810), StringTable.GetResourceString(470985), StringTable.GetResourceString(418812), StringTable.GetResourceString(497609), String.Empty,
                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(470810), StringTable.GetResourceString(470972), StringTable.GetResourceString(454264), String.Empty, String.Empty,
                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(470810), StringTable.GetResourceString(470954), StringTable.GetResourceString(423907), String.Empty, String.Empty,
                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(470810), StringTable.GetResourceString(470934), StringTable.GetResourceString(423907), String.Empty, String.Empty,
                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(470810), StringTable.GetResourceString(470654), StringTable.GetResourceString(423907), String.Empty, String.Empty,
                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(470810), StringTable.GetResourceString(470629), StringTable.GetResourceString(470612), String.Empty, String.Empty,
                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(470810), StringTable.GetResourceString(470601), StringTable.GetResourceString(423907), String.Empty, String.Empty,
                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(470810), StringTable.GetResourceString(470582), StringTable.GetResourceString(470564), String.Empty, String.Empty,
                     true, dbConn, XmlResult, ref error);

                    // Script block logged with number 4005.
                    try
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 4005, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(470554));
                        String query4 = String.Empty;
                        if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                        {
                            query4 = SqlScripts.LocalizedText53766;
                        }
                        else
                        {
                            query4 = SqlScripts.LocalizedText54776;
                        }

                        DbCommand command = ZallaTraFactory.CreateCommand(dbConn);
                        command.CommandText = query4;
                        ZallaTraFactory.ExecuteNonQuery(command);
                        XmlResult.WriteResult(StringTable.GetResourceString(470528));
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteResult(ex.Message);
                    }

                    LogEvent(qlmContext, StringTable.GetResourceString(458075), 4010, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(470760));
                    // The provider adapter is created outside any try, and the provider calls
                    // below are unguarded as well.
                    CommerceProvidersTableAdapter commerceProvidersTableAdapter = new CommerceProvidersTableAdapter();
                    commerceProvidersTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                    // Becomes true only when the script below runs without throwing. If the script
                    // throws, the UpdateDll calls further down run.
                    bool recordExists = false;
                    try
                    {
                        query = String.Empty;
                        if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                        {
                            query = SqlScripts.LocalizedText61915;
                        }
                        else
                        {
                            query = SqlScripts.LocalizedText61884;
                        }

                        DbCommand command = ZallaTraFactory.CreateCommand(dbConn);
                        command.CommandText = query;
                        ZallaTraFactory.ExecuteNonQuery(command);

                        XmlResult.WriteResult(StringTable.GetResourceString(470725));
                        recordExists = true;
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteResult(ex.Message);
                    }

                    // Column additions on the provider table run before the provider rows are
                    // added.
                    AddColumnIfMissing(StringTable.GetResourceString(470700), StringTable.GetResourceString(470682), StringTable.GetResourceString(451711), StringTable.GetResourceString(421770), String.Empty,
                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(470700), StringTable.GetResourceString(470674), StringTable.GetResourceString(454264), String.Empty, String.Empty,
                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(470700), StringTable.GetResourceString(470670), StringTable.GetResourceString(454264), String.Empty, String.Empty,
                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(470700), StringTable.GetResourceString(470663), StringTable.GetResourceString(454264), String.Empty, String.Empty,
                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(470700), StringTable.GetResourceString(470397), StringTable.GetResourceString(424996), String.Empty, String.Empty,
                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(470700), StringTable.GetResourceString(470380), StringTable.GetResourceString(424996), String.Empty, String.Empty,
                     true, dbConn, XmlResult, ref error);
                    // Each provider is added only when missing. Every call passes the same third
                    // value, which is also the first argument of every UpdateDll call below.
                    AddProviderIfMissing(commerceProvidersTableAdapter, StringTable.GetResourceString(470365), StringTable.GetResourceString(470358), StringTable.GetResourceString(470344));
                    AddProviderIfMissing(commerceProvidersTableAdapter, StringTable.GetResourceString(470326), StringTable.GetResourceString(470319), StringTable.GetResourceString(470344));
                    AddProviderIfMissing(commerceProvidersTableAdapter, StringTable.GetResourceString(470305), StringTable.GetResourceString(470299), StringTable.GetResourceString(470344));
                    AddProviderIfMissing(commerceProvidersTableAdapter, StringTable.GetResourceString(470286), StringTable.GetResourceString(470278), StringTable.GetResourceString(470344));
                    AddProviderIfMissing(commerceProvidersTableAdapter, StringTable.GetResourceString(470519), StringTable.GetResourceString(470512), StringTable.GetResourceString(470344));
                    AddProviderIfMissing(commerceProvidersTableAdapter, StringTable.GetResourceString(470498), StringTable.GetResourceString(470512), StringTable.GetResourceString(470344));
                    AddProviderIfMissing(commerceProvidersTableAdapter, StringTable.GetResourceString(470489), StringTable.GetResourceString(470479), StringTable.GetResourceString(470344));
                    AddProviderIfMissing(commerceProvidersTableAdapter, StringTable.GetResourceString(470462), StringTable.GetResourceString(470451), StringTable.GetResourceString(470344));
                    AddProviderIfMissing(commerceProvidersTableAdapter, StringTable.GetResourceString(470433), StringTable.GetResourceString(470427), StringTable.GetResourceString(470344));
                    AddProviderIfMissing(commerceProvidersTableAdapter, StringTable.GetResourceString(470414), StringTable.GetResourceString(470405), StringTable.GetResourceString(470344));
                    AddProviderIfMissing(commerceProvidersTableAdapter, StringTable.GetResourceString(470133), StringTable.GetResourceString(470121), StringTable.GetResourceString(470344));
                    AddProviderIfMissing(commerceProvidersTableAdapter, StringTable.GetResourceString(470102), StringTable.GetResourceString(470089), StringTable.GetResourceString(470344));
                    AddProviderIfMissing(commerceProvidersTableAdapter, StringTable.GetResourceString(470069), StringTable.GetResourceString(470062), StringTable.GetResourceString(470344));
                    AddProviderIfMissing(commerceProvidersTableAdapter, StringTable.GetResourceString(470048), StringTable.GetResourceString(470041), StringTable.GetResourceString(470344));
                    AddProviderIfMissing(commerceProvidersTableAdapter, StringTable.GetResourceString(470027), StringTable.GetResourceString(470019), StringTable.GetResourceString(470344));
                    AddProviderIfMissing(commerceProvidersTableAdapter, StringTable.GetResourceString(470260), StringTable.GetResourceString(470252), StringTable.GetResourceString(470344));
                    AddProviderIfMissing(commerceProvidersTableAdapter, StringTable.GetResourceString(470237), StringTable.GetResourceString(470226), StringTable.GetResourceString(470344));
                    AddProviderIfMissing(commerceProvidersTableAdapter, StringTable.GetResourceString(470208), StringTable.GetResourceString(470199), StringTable.GetResourceString(470344));
                    AddProviderIfMissing(commerceProvidersTableAdapter, StringTable.GetResourceString(470183), StringTable.GetResourceString(470173), StringTable.GetResourceString(470344));
                    AddProviderIfMissing(commerceProvidersTableAdapter, StringTable.GetResourceString(470156), StringTable.GetResourceString(470145), StringTable.GetResourceString(470344));
                    AddProviderIfMissing(commerceProvidersTableAdapter, StringTable.GetResourceString(480111), StringTable.GetResourceString(480103), StringTable.GetResourceString(470344));
                    AddProviderIfMissing(commerceProvidersTableAdapter, StringTable.GetResourceString(480088), StringTable.GetResourceString(480062), StringTable.GetResourceString(470344));
                    // After the additions, one provider is removed if it is present.
                    DeleteProviderIfExists(commerceProvidersTableAdapter, StringTable.GetResourceString(480029));
                    XmlResult.WriteResult(StringTable.GetResourceString(480016));

                    // Runs only when the script above failed, applying UpdateDll with the same
                    // first value to a fixed list of entries.
                    if (!recordExists)
                    {
                        commerceProvidersTableAdapter.UpdateDll(StringTable.GetResourceString(470344), StringTable.GetResourceString(480226));
                        commerceProvidersTableAdapter.UpdateDll(StringTable.GetResourceString(470344), StringTable.GetResourceString(480212));
                        commerceProvidersTableAdapter.UpdateDll(StringTable.GetResourceString(470344), StringTable.GetResourceString(480198));
                        commerceProvidersTableAdapter.UpdateDll(StringTable.GetResourceString(470344), StringTable.GetResourceString(480183));
                        commerceProvidersTableAdapter.UpdateDll(StringTable.GetResourceString(470344), StringTable.GetResourceString(480169));
                        commerceProvidersTableAdapter.UpdateDll(StringTable.GetResourceString(470344), StringTable.GetResourceString(480152));
                        commerceProvidersTableAdapter.UpdateDll(StringTable.GetResourceString(470344), StringTable.GetResourceString(480134));
                        commerceProvidersTableAdapter.UpdateDll(StringTable.GetResourceString(470344), StringTable.GetResourceString(479865));
                        commerceProvidersTableAdapter.UpdateDll(StringTable.GetResourceString(470344), StringTable.GetResourceString(479849));
                        commerceProvidersTableAdapter.UpdateDll(StringTable.GetResourceString(470344), StringTable.GetResourceString(479830));
                        commerceProvidersTableAdapter.UpdateDll(StringTable.GetResourceString(470344), StringTable.GetResourceString(479810));
                        commerceProvidersTableAdapter.UpdateDll(StringTable.GetResourceString(470344), StringTable.GetResourceString(479796));
                        commerceProvidersTableAdapter.UpdateDll(StringTable.GetResourceString(470344), StringTable.GetResourceString(479782));
                        commerceProvidersTableAdapter.UpdateDll(StringTable.GetResourceString(470344), StringTable.GetResourceString(479767));
                        commerceProvidersTableAdapter.UpdateDll(StringTable.GetResourceString(470344), StringTable.GetResourceString(479752));
                        commerceProvidersTableAdapter.UpdateDll(StringTable.GetResourceString(470344), StringTable.GetResourceString(479990));
                        commerceProvidersTableAdapter.UpdateDll(StringTable.GetResourceString(470344), StringTable.GetResourceString(479974));
                        commerceProvidersTableAdapter.UpdateDll(StringTable.GetResourceString(470344), StringTable.GetResourceString(479957));
                        commerceProvidersTableAdapter.UpdateDll(StringTable.GetResourceString(470344), StringTable.GetResourceString(479939));
                    }
                    // Script block logged with number 4020.
                    try
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 4020, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(479924));
                        query = String.Empty;
                        if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                        {
                            query = SqlScripts.LocalizedText54391;
                        }
                        else
                        {
                            query = SqlScripts.LocalizedText54335;
                        }

                        DbCommand command = ZallaTraFactory.CreateCommand(dbConn);
                        command.CommandText = query;
                        ZallaTraFactory.ExecuteNonQuery(command);

                        XmlResult.WriteResult(StringTable.GetResourceString(479890));
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteResult(ex.Message);
                    }

                    // This column check has its own try. The AddColumn overload here takes one
                    // more argument after the empty value than the other AddColumn calls.
                    try
                    {
                        if (!IsDbUtils.ColumnExists(dbConn, StringTable.GetResourceString(479601), StringTable.GetResourceString(461523), ref error))
                        {
                            if (!ZallaTraFactory.AddColumn(dbConn, StringTable.GetResourceString(479601), StringTable.GetResourceString(461523),
                                                        StringTable.GetResourceString(479584), String.Empty, StringTable.GetResourceString(479570), out error))
                            {
                                XmlResult.WriteError(error, 2001);
                            }
                            else
                            {
                                XmlResult.WriteResult(StringTable.GetResourceString(479544));
                            }
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(479504));
                        }
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteResult(ex.Message);
                    }

                    // Unguarded column additions on the same table follow the guarded one.
                    AddColumnIfMissing(StringTable.GetResourceString(479601), StringTable.GetResourceString(479715), StringTable.GetResourceString(424996), String.Empty, String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(479601), StringTable.GetResourceString(479705), StringTable.GetResourceString(454264), String.Empty, String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(479601), StringTable.GetResourceString(467425), StringTable.GetResourceString(417313), StringTable.GetResourceString(451683), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(479601), StringTable.GetResourceString(418720), StringTable.GetResourceString(417313), StringTable.GetResourceString(451683), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(479601), StringTable.GetResourceString(467200), StringTable.GetResourceString(415981), String.Empty, String.Empty,
                                     true, dbConn, XmlResult, ref error);

                    string sqlLog = String.Empty;
                    try
                    {
                        // Access runs four scripts in order, each with a new command, and a
                        // failure in one skips the rest of the four. SQL Server runs a single
                        // script. The catch writes only the message.
                        DbCommand command2 = ZallaTraFactory.CreateCommand(dbConn);
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 3045, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(479698));
                        if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                        {
                            sqlLog = SqlScripts.LocalizedText42357;
                            command2.CommandText = sqlLog;
                            ZallaTraFactory.ExecuteNonQuery(command2);

                            sqlLog = SqlScripts.LocalizedText42318;
                            command2 = ZallaTraFactory.CreateCommand(dbConn);
                            command2.CommandText = sqlLog;
                            ZallaTraFactory.ExecuteNonQuery(command2);

                            sqlLog = SqlScripts.LocalizedText42278;
                            command2 = ZallaTraFactory.CreateCommand(dbConn);
                            command2.CommandText = sqlLog;
                            ZallaTraFactory.ExecuteNonQuery(command2);

                            sqlLog = SqlScripts.LocalizedText42494;
                            command2 = ZallaTraFactory.CreateCommand(dbConn);
                            command2.CommandText = sqlLog;
                            ZallaTraFactory.ExecuteNonQuery(command2);
                        }
                        else
                        {
                            sqlLog = SqlScripts.LocalizedText42454;
                            command2.CommandText = sqlLog;
                            ZallaTraFactory.ExecuteNonQuery(command2);
                        }

                        XmlResult.WriteResult(StringTable.GetResourceString(479671));
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteResult(ex.Message);
                    }
                    // Column additions on another table, again outside any try.
                    AddColumnIfMissing(StringTable.GetResourceString(479638), StringTable.GetResourceString(479620), StringTable.GetResourceString(423907), String.Empty, String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(479638), StringTable.GetResourceString(479347), StringTable.GetResourceString(417313), StringTable.GetResourceString(451683), String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(479638), StringTable.GetResourceString(479338), StringTable.GetResourceString(454264), String.Empty, String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(479638), StringTable.GetResourceString(479326), StringTable.GetResourceString(454264), String.Empty, String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(479638), StringTable.GetResourceString(479314), StringTable.GetResourceString(454264), String.Empty, String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(479638), StringTable.GetResourceString(479302), StringTable.GetResourceString(423907), String.Empty, String.Empty,
                                     true, dbConn, XmlResult, ref error);
                    // A version-gated script. A failure is only logged with number 5470 and never
                    // reaches the report.
                    try
                    {
                        Version ver = new Version(StringTable.GetResourceString(479286));
                        if (currentDbVer >= ver)
                        {
                            DbCommand command2 = ZallaTraFactory.CreateCommand(dbConn);
                            command2.CommandText = SqlScripts.LocalizedText35701;
                            ZallaTraFactory.ExecuteNonQuery(command2);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 5470, QlmEventType.Error, StringTable.GetResourceString(458218), String.Empty,
                                 String.Format(StringTable.GetResourceString(479273), ex.Message));
                    }

                    string query2 = String.Empty;
                    // Access runs two scripts with a new command for the second, while SQL Server
                    // runs one.
                    try
                    {
                        if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                        {
                            query2 = SqlScripts.LocalizedText42518;
                            DbCommand command2 = ZallaTraFactory.CreateCommand(dbConn);
                            command2.CommandText = query2;
                            ZallaTraFactory.ExecuteNonQuery(command2);

                            query2 = SqlScripts.LocalizedText42699;
                            command2 = ZallaTraFactory.CreateCommand(dbConn);
                            command2.CommandText = query2;
                            ZallaTraFactory.ExecuteNonQuery(command2);
                        }
                        else
                        {
                            query2 = SqlScripts.LocalizedText42647;
                            DbCommand command2 = ZallaTraFactory.CreateCommand(dbConn);
                            command2.CommandText = query2;
                            ZallaTraFactory.ExecuteNonQuery(command2);
                        }

                        XmlResult.WriteResult(StringTable.GetResourceString(479450));
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteResult(ex.Message);
                    }
                    // Two column additions on a different table that match two of the columns
                    // added just above.
                    AddColumnIfMissing(StringTable.GetResourceString(479417), StringTable.GetResourceString(479620), StringTable.GetResourceString(423907), String.Empty, String.Empty,
                     true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(479417), StringTable.GetResourceString(479347), StringTable.GetResourceString(417313), StringTable.GetResourceString(451683), String.Empty,
                     true, dbConn, XmlResult, ref error);

                    // A failure here is written as a plain result line.
                    try
                    {
                        AnalyticsInstallsTableAdapter analyticsInstallsTableAdapter = new AnalyticsInstallsTableAdapter();
                        analyticsInstallsTableAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                        analyticsInstallsTableAdapter.StripDashesFromActivationKey();
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteResult(ex.Message);
                    }
                    LogEvent(qlmContext, StringTable.GetResourceString(458075), 4025, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(479399));

                    // Column size changes on several tables, all outside any try.
                    ResizeColumn(dbConn, XmlResult, StringTable.GetResourceString(452034), StringTable.GetResourceString(479375), StringTable.GetResourceString(479364));
                    ResizeColumn(dbConn, XmlResult, StringTable.GetResourceString(467853), StringTable.GetResourceString(479375), StringTable.GetResourceString(479364));
                    ResizeColumn(dbConn, XmlResult, StringTable.GetResourceString(451783), StringTable.GetResourceString(479375), StringTable.GetResourceString(479364));
                    ResizeColumn(dbConn, XmlResult, StringTable.GetResourceString(481142), StringTable.GetResourceString(479375), StringTable.GetResourceString(479364));
                    ResizeColumn(dbConn, XmlResult, StringTable.GetResourceString(481123), StringTable.GetResourceString(481114), StringTable.GetResourceString(481106));
                    ResizeColumn(dbConn, XmlResult, StringTable.GetResourceString(452034), StringTable.GetResourceString(472510), StringTable.GetResourceString(481092));
                    ResizeColumn(dbConn, XmlResult, StringTable.GetResourceString(451783), StringTable.GetResourceString(472510), StringTable.GetResourceString(481092));

                    // Access resizes this column directly; the other syntaxes use
                    // ResizeColumnWithConstraints with two extra string-table arguments.
                    if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                    {
                        ResizeColumn(dbConn, XmlResult, StringTable.GetResourceString(481077), StringTable.GetResourceString(479375), StringTable.GetResourceString(481063));
                    }
                    else
                    {
                        ResizeColumnWithConstraints(dbConn, XmlResult, StringTable.GetResourceString(481077), StringTable.GetResourceString(479375), StringTable.GetResourceString(481063), StringTable.GetResourceString(481040), StringTable.GetResourceString(481237));
                    }

                    // The same split between Access and the other syntaxes for a second table.
                    if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                    {
                        ResizeColumn(dbConn, XmlResult, StringTable.GetResourceString(480874), StringTable.GetResourceString(479375), StringTable.GetResourceString(481063));
                    }
                    else
                    {
                        ResizeColumnWithConstraints(dbConn, XmlResult, StringTable.GetResourceString(480874), StringTable.GetResourceString(479375), StringTable.GetResourceString(481063), StringTable.GetResourceString(480863), StringTable.GetResourceString(480810));
                    }

                    ResizeColumn(dbConn, XmlResult, StringTable.GetResourceString(479601), StringTable.GetResourceString(479375), StringTable.GetResourceString(481063));
                    ResizeColumn(dbConn, XmlResult, StringTable.GetResourceString(479638), StringTable.GetResourceString(479375), StringTable.GetResourceString(479364));
                    ResizeColumn(dbConn, XmlResult, StringTable.GetResourceString(461446), StringTable.GetResourceString(462805), StringTable.GetResourceString(481106));
                    ResizeColumn(dbConn, XmlResult, StringTable.GetResourceString(470700), StringTable.GetResourceString(480968), StringTable.GetResourceString(480964));

                    // Script block logged with number 4030.
                    try
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 4030, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(480950));
                        String sql3 = String.Empty;
                        if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                        {
                            sql3 = SqlScripts.LocalizedText61855;
                        }
                        else
                        {
                            sql3 = SqlScripts.LocalizedText62982;
                        }

                        DbCommand command = ZallaTraFactory.CreateCommand(dbConn);
                        command.CommandText = sql3;
                        // Number 2305 is logged just before the statement runs, after 4030 at the
                        // start of the block.
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 2305, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(480925));
                        int rowCount = ZallaTraFactory.ExecuteNonQuery(command);
                        XmlResult.WriteResult(StringTable.GetResourceString(480625));
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteResult(ex.Message);
                    }

                    // Four column additions whose failures are all swallowed by an empty catch.
                    try
                    {
                        AddColumnIfMissing(StringTable.GetResourceString(480602), StringTable.GetResourceString(480594), StringTable.GetResourceString(454264), String.Empty, String.Empty,
                      true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(480602), StringTable.GetResourceString(480574), StringTable.GetResourceString(454264), String.Empty, String.Empty,
                    true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(480602), StringTable.GetResourceString(480556), StringTable.GetResourceString(424996), String.Empty, String.Empty,
                                         true, dbConn, XmlResult, ref error);
                        AddColumnIfMissing(StringTable.GetResourceString(480602), StringTable.GetResourceString(480542), StringTable.GetResourceString(424996), String.Empty, String.Empty,
                                         true, dbConn, XmlResult, ref error);
                    }
                    catch (Exception)
                    {
                    }

                    // Copies saved searches into user groups only when every group's search list
                    // is empty. Each saved query names its groups by ID, separated by ';'. For
                    // each group found, the query name is stored or appended after a separator.
                    // Example: Q1 visible to "3;5;" and Q2 visible to "3" leave group 3 with Q1,
                    // separator, Q2 and group 5 with Q1. IDs that match no group are skipped.
                    if (affiliateMgr.AreAllSearchesEmpty())
                    {
                        IsQueriesMgr queriesMgr = new IsQueriesMgr(qlmContext);
                        String parameters = String.Empty;
                        queriesMgr.LoadQueriesFromDb(out parameters);
                        // Both lists are loaded before the loop, so that FindAffiliateByID and
                        // UserGroups work on what was just read.
                        affiliateMgr.LoadFromDb();
                        foreach (IsQuery savedQuery in queriesMgr.Queries)
                        {
                            String visibleToGroups = savedQuery.VisibleToUserGroups;
                            if (!String.IsNullOrEmpty(visibleToGroups))
                            {
                                char[] delims = new[] { ';' };
                                String[] groups = visibleToGroups.Split(delims, StringSplitOptions.RemoveEmptyEntries);

                                foreach (String group in groups)
                                {
                                    QlmUserGroup record = affiliateMgr.FindAffiliateByID(group);
                                    if (record != null)
                                    {
                                        if (String.IsNullOrEmpty(record.Searches))
                                        {
                                            record.Searches = savedQuery.Name;
                                        }
                                        else
                                        {
                                            record.Searches = record.Searches + StringTable.GetResourceString(480528) + savedQuery.Name;
                                        }
                                    }
                                }
                            }
                        }

                        // Every loaded group is written back, whether or not its search list
                        // changed.
                        foreach (QlmUserGroup userGroup in affiliateMgr.UserGroups)
                        {
                            affiliateMgr.DbUpdateUserGroup(userGroup);
                        }
                    }

                    // Script block logged with number 4035, and with 5250 just before execution.
                    try
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 4035, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(480526));
                        String currentRec = String.Empty;
                        if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                        {
                            currentRec = SqlScripts.LocalizedText44231;
                        }
                        else
                        {
                            currentRec = SqlScripts.LocalizedText53877;
                        }

                        DbCommand command2 = ZallaTraFactory.CreateCommand(dbConn);
                        command2.CommandText = currentRec;
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 5250, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(480750));
                        int rowCount = ZallaTraFactory.ExecuteNonQuery(command2);
                        XmlResult.WriteResult(StringTable.GetResourceString(480692));
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteResult(ex.Message);
                    }

                    // A script failure is swallowed on both syntaxes, and the resize and the
                    // version-gated privacy step still run. A throw from those reaches this
                    // block's catch as error 2001.
                    try
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 5280, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(480662));
                        DbCommand command2 = ZallaTraFactory.CreateCommand(dbConn);
                        if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                        {
                            try
                            {
                                command2.CommandText = SqlScripts.LocalizedText42038;
                                ZallaTraFactory.ExecuteNonQuery(command2);
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            try
                            {
                                command2.CommandText = SqlScripts.LocalizedText42006;
                                ZallaTraFactory.ExecuteNonQuery(command2);
                            }
                            catch
                            {
                            }
                        }

                        ResizeColumn(dbConn, XmlResult, StringTable.GetResourceString(480379), StringTable.GetResourceString(480368), StringTable.GetResourceString(481106));
                        XmlResult.WriteResult(StringTable.GetResourceString(480351));
                        Version ver = new Version(StringTable.GetResourceString(480325));
                        // UpgradePrivacyCategory runs only for databases already at or above this
                        // version.
                        if (currentDbVer >= ver)
                        {
                            AuditTrailTableAdapter auditTrailAdapter = new AuditTrailTableAdapter();
                            auditTrailAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                            auditTrailAdapter.UpgradePrivacyCategory();
                        }
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteError(ex.Message, 2001);
                    }

                    // Another script whose failure is swallowed on both syntaxes; the result line
                    // is written regardless.
                    try
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 5280, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(480312));
                        DbCommand command3 = ZallaTraFactory.CreateCommand(dbConn);
                        if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                        {
                            try
                            {
                                command3.CommandText = SqlScripts.LocalizedText42219;
                                ZallaTraFactory.ExecuteNonQuery(command3);
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            try
                            {
                                command3.CommandText = SqlScripts.LocalizedText42181;
                                ZallaTraFactory.ExecuteNonQuery(command3);
                            }
                            catch
                            {
                            }
                        }
                        XmlResult.WriteResult(StringTable.GetResourceString(480282));
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteError(ex.Message, 2001);
                    }

                    // The return value is kept, and the two role scripts below run only when this
                    // call returns true. This call passes false for the flag that most calls set
                    // to true.
                    bool updateRoles = AddColumnIfMissing(StringTable.GetResourceString(480509), StringTable.GetResourceString(480495), StringTable.GetResourceString(415981), StringTable.GetResourceString(480488), String.Empty, false, dbConn, XmlResult, ref error);

                    AddColumnIfMissing(StringTable.GetResourceString(480509), StringTable.GetResourceString(480479), StringTable.GetResourceString(423815), StringTable.GetResourceString(451683), String.Empty,
                                    true, dbConn, XmlResult, ref error);
                    AddColumnIfMissing(StringTable.GetResourceString(480509), StringTable.GetResourceString(480468), StringTable.GetResourceString(470564), String.Empty, String.Empty,
                                                 true, dbConn, XmlResult, ref error);
                    if (updateRoles)
                    {
                        // ExecuteCommandAndReport receives the context, the connection, the
                        // script, the writer and the message for each of the two scripts.
                        ExecuteCommandAndReport(qlmContext, dbConn, SqlScripts.LocalizedText59073, XmlResult, StringTable.GetResourceString(480458));
                        ExecuteCommandAndReport(qlmContext, dbConn, SqlScripts.LocalizedText45445, XmlResult, StringTable.GetResourceString(480424));
                    }

                    // Runs outside any try, with a connection string from
                    // QlmLicenseServiceRest.GetConnectionString() instead of the context.
                    AuthTempCodesTableAdapter authTempCodeAdapter = new AuthTempCodesTableAdapter();
                    authTempCodeAdapter.Connection.ConnectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
                    authTempCodeAdapter.DeleteActivationEntries();

                    // SQL Server path with a fallback. When the script fails with that specific
                    // HResult and the stored version is at or above the threshold, a replacement
                    // statement from the string table runs, and a failure of that retry is logged
                    // with number 5460. Other failures, and the same failure on older versions,
                    // are dropped silently. The result line is written unless something throws out
                    // of the block.
                    try
                    {
                        DbCommand command2 = ZallaTraFactory.CreateCommand(dbConn);
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 5345, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(480388));
                        if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                        {
                            try
                            {
                                command2.CommandText = SqlScripts.LocalizedText63944;
                                ZallaTraFactory.ExecuteNonQuery(command2);
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            try
                            {
                                command2.CommandText = SqlScripts.LocalizedText63876;
                                ZallaTraFactory.ExecuteNonQuery(command2);
                            }
                            catch (Exception ex)
                            {
                                if (ex.HResult == -2147217900)
                                {
                                    Version ver = new Version(StringTable.GetResourceString(479286));
                                    if (currentDbVer >= ver)
                                    {
                                        try
                                        {
                                            command2.CommandText = StringTable.GetResourceString(482150);
                                            ZallaTraFactory.ExecuteNonQuery(command2);
                                        }
                                        catch (Exception retryEx)
                                        {
                                            LogEvent(qlmContext, StringTable.GetResourceString(458075), 5460, QlmEventType.Error, StringTable.GetResourceString(458218), String.Empty, String.Format(StringTable.GetResourceString(482296), command2.CommandText, retryEx.Message));
                                        }
                                    }
                                }
                            }
                        }
                        XmlResult.WriteResult(StringTable.GetResourceString(482236));
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteError(ex.Message, 2001);
                    }

                    // The same fallback pattern for a second script; retry failures are logged
                    // with number 5465.
                    try
                    {
                        DbCommand command2 = ZallaTraFactory.CreateCommand(dbConn);
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 5350, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(482207));
                        if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                        {
                            try
                            {
                                command2.CommandText = SqlScripts.LocalizedText63758;
                                ZallaTraFactory.ExecuteNonQuery(command2);
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            try
                            {
                                command2.CommandText = SqlScripts.LocalizedText63972;
                                ZallaTraFactory.ExecuteNonQuery(command2);
                            }
                            catch (Exception ex)
                            {
                                if (ex.HResult == -2147217900)
                                {
                                    Version ver = new Version(StringTable.GetResourceString(479286));
                                    if (currentDbVer >= ver)
                                    {
                                        try
                                        {
                                            command2.CommandText = StringTable.GetResourceString(482179);
                                            ZallaTraFactory.ExecuteNonQuery(command2);
                                        }
                                        catch (Exception retryEx)
                                        {
                                            LogEvent(qlmContext, StringTable.GetResourceString(458075), 5465, QlmEventType.Error, StringTable.GetResourceString(458218), String.Empty, String.Format(StringTable.GetResourceString(482296), command2.CommandText, retryEx.Message));
                                        }
                                    }
                                }
                            }
                        }
                        XmlResult.WriteResult(StringTable.GetResourceString(481817));
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteError(ex.Message, 2001);
                    }

                    String sqlLogText2 = String.Empty;
                    // Built from the same string-table version as the retry threshold above.
                    Version organizationsVer = new Version(StringTable.GetResourceString(479286));
                    // Customer-organization migration for databases stored below curSqlDbVer. A
                    // script failure with the specific HResult is expected: on Access it isn't
                    // logged at all, and on SQL Server it is logged as information (5455) rather
                    // than error (5435). The script text is then logged with number 5450.
                    if (currentDbVer < curSqlDbVer)
                    {
                        try
                        {
                            DbCommand command3 = ZallaTraFactory.CreateCommand(dbConn);
                            LogEvent(qlmContext, StringTable.GetResourceString(458075), 5395, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(482046));
                            if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                            {
                                try
                                {
                                    sqlLogText2 = SqlScripts.LocalizedText43589;
                                    command3.CommandText = sqlLogText2;
                                    ZallaTraFactory.ExecuteNonQuery(command3);
                                }
                                catch (Exception ex)
                                {
                                    if (ex.HResult != -2147217900)
                                    {
                                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 5430, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, String.Format(StringTable.GetResourceString(482016), ex.Message));
                                    }
                                }
                            }
                            else
                            {
                                try
                                {
                                    sqlLogText2 = SqlScripts.LocalizedText43546;
                                    command3.CommandText = sqlLogText2;
                                    ZallaTraFactory.ExecuteNonQuery(command3);
                                }
                                catch (Exception ex)
                                {
                                    if (ex.HResult != -2147217900)
                                    {
                                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 5435, QlmEventType.Error, StringTable.GetResourceString(458218), String.Empty, String.Format(StringTable.GetResourceString(482016), ex.Message));
                                    }
                                    else
                                    {
                                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 5455, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, String.Format(StringTable.GetResourceString(482016), ex.Message));
                                    }
                                }
                            }
                            LogEvent(qlmContext, StringTable.GetResourceString(458075), 5450, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, String.Format(StringTable.GetResourceString(481957), sqlLogText2));

                            XmlResult.WriteResult(StringTable.GetResourceString(481641));
                            // Adds a column to this table before the placeholder record is
                            // counted.
                            AddColumnIfMissing(StringTable.GetResourceString(481612), StringTable.GetResourceString(481590), StringTable.GetResourceString(451711), StringTable.GetResourceString(451683), String.Empty,
                                                  true, dbConn, XmlResult, ref error);

                            CustomerOrganizationsTableAdapter customerOrganizationsNoneAdapter = new CustomerOrganizationsTableAdapter();
                            customerOrganizationsNoneAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                            // The placeholder record script runs only when the count is exactly 0.
                            // A null count skips it, and a failure is swallowed.
                            int? numb = customerOrganizationsNoneAdapter.CountNoneRecord();
                            if (numb == 0)
                            {
                                if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                                {
                                    try
                                    {
                                        command3.CommandText = SqlScripts.LocalizedText58629;
                                        ZallaTraFactory.ExecuteNonQuery(command3);
                                    }
                                    catch
                                    {
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        command3.CommandText = SqlScripts.LocalizedText58845;
                                        ZallaTraFactory.ExecuteNonQuery(command3);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }

                            // A second gate inside: the string-table statement runs only for
                            // stored versions at or above this one, and a failure is logged with
                            // number 5600.
                            try
                            {
                                Version ver = new Version(StringTable.GetResourceString(481550));
                                if (currentDbVer >= ver)
                                {
                                    command3.CommandText = StringTable.GetResourceString(481537);
                                    ZallaTraFactory.ExecuteNonQuery(command3);
                                }
                            }
                            catch (Exception ex)
                            {
                                LogEvent(qlmContext, StringTable.GetResourceString(458075), 5600, QlmEventType.Error, StringTable.GetResourceString(458218), String.Empty, String.Format(StringTable.GetResourceString(481376), ex.Message));
                            }
                        }
                        catch (Exception ex)
                        {
                            LogEvent(qlmContext, StringTable.GetResourceString(458075), 5445, QlmEventType.Error, StringTable.GetResourceString(458218), String.Empty, String.Format(StringTable.GetResourceString(481309), ex.Message));
                            XmlResult.WriteError(ex.Message, 2001);
                        }

                        // Copies every organization row into customer organizations for stored
                        // versions from organizationsVer up to, but not including, curSqlDbVer.
                        // Null columns become null arguments. UserGroupID goes through long.Parse,
                        // so a non-numeric value throws for that row. Each failing row is logged
                        // with number 5440 and the loop continues. A failure to load the
                        // organizations is swallowed with no log and no report.
                        if (currentDbVer >= organizationsVer)
                        {
                            try
                            {
                                OrganizationsTableAdapter organizationsAdapter = new OrganizationsTableAdapter();
                                organizationsAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                                OrganizationsDS.OrganizationsDataTable organizationDataTbl = organizationsAdapter.GetData();
                                if (organizationDataTbl != null && organizationDataTbl.Rows.Count > 0)
                                {
                                    CustomerOrganizationsTableAdapter customerOrganizationsAdapter = new CustomerOrganizationsTableAdapter();
                                    customerOrganizationsAdapter.Connection.ConnectionString = qlmContext.ConnectionString;
                                    foreach (OrganizationsDS.OrganizationsRow orgRec in organizationDataTbl.Rows)
                                    {
                                        try
                                        {
                                            customerOrganizationsAdapter.Insert(orgRec.OrganizationID,
                                                                                orgRec.OrganizationName,
                                                                                orgRec.IsPrimaryContactIDNull() ? (int?)null : orgRec.PrimaryContactID,
                                                                                orgRec.IsSecondaryContactIDNull() ? (int?)null : orgRec.SecondaryContactID,
                                                                                orgRec.IsUserGroupIDNull() ? (long?)null : long.Parse(orgRec.UserGroupID),
                                                                                orgRec.IsNotesNull() ? (String)null : orgRec.Notes,
                                                                                orgRec.IsDomainsNull() ? (String)null : orgRec.Domains,
                                                                                false);
                                        }
                                        catch (Exception ex)
                                        {
                                            LogEvent(qlmContext, StringTable.GetResourceString(458075), 5440, QlmEventType.Error, StringTable.GetResourceString(458218), string.Empty, String.Format(StringTable.GetResourceString(481525), ex.Message));
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }

                    try
                    {
                        DbCommand command3 = ZallaTraFactory.CreateCommand(dbConn);
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 5975, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(481461));
                        // Access gets an error line formatted from a resource and runs nothing.
                        // SQL Server runs one statement and then two scripts; a failing script is
                        // reported and the next still runs. An exception is rethrown to the catch
                        // below, which writes it as error 2001.
                        if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                        {
                            XmlResult.WriteError(String.Format(QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(481426)), StringTable.GetResourceString(481410)), 2001);
                        }
                        else
                        {
                            try
                            {
                                command3.CommandText = SqlScripts.LocalizedText42151;
                                ZallaTraFactory.ExecuteNonQuery(command3);

                                if (!IsDbUtils.ExecuteScript(dbConn, SqlScripts.LocalizedText45559, ref error))
                                {
                                    XmlResult.WriteError(error, 2001);
                                }

                                if (!IsDbUtils.ExecuteScript(dbConn, SqlScripts.LocalizedText45523, ref error))
                                {
                                    XmlResult.WriteError(error, 2001);
                                }
                            }
                            catch
                            {
                                throw;
                            }
                        }
                        XmlResult.WriteResult(QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(483183)));
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteError(ex.Message, 2001);
                    }

                    try
                    {
                        DbCommand command3 = ZallaTraFactory.CreateCommand(dbConn);
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 5975, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(483148));
                        // A failure of this script is swallowed, and the result line is written
                        // either way.
                        try
                        {
                            command3.CommandText = SqlScripts.LocalizedText57068;
                            ZallaTraFactory.ExecuteNonQuery(command3);
                        }
                        catch
                        {
                        }
                        XmlResult.WriteResult(QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(483107)));
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteError(ex.Message, 2001);
                    }

                    try
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 4035, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(483322));
                        DbCommand command3 = ZallaTraFactory.CreateCommand(dbConn);
                        command3.CommandText = SqlScripts.LocalizedText42384;
                        // The same message is logged twice around the statement, first with number
                        // 4035 and then with 10005.
                        LogEvent(qlmContext, StringTable.GetResourceString(458075), 10005, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(483322));
                        int rowCount = ZallaTraFactory.ExecuteNonQuery(command3);
                        XmlResult.WriteResult(StringTable.GetResourceString(483287));
                    }
                    catch (Exception ex)
                    {
                        XmlResult.WriteResult(ex.Message);
                    }

                    // Eight script runs in a row through RunSqlServerScript or RunOleDbScript,
                    // each given its own script and a message. The first four share one message
                    // and the next two another.
                    RunSqlServerScript(qlmContext, dbConn, XmlResult, SqlScripts.LocalizedText64184, StringTable.GetResourceString(483254));
                    RunSqlServerScript(qlmContext, dbConn, XmlResult, SqlScripts.LocalizedText36031, StringTable.GetResourceString(483254));
                    RunSqlServerScript(qlmContext, dbConn, XmlResult, SqlScripts.LocalizedText45420, StringTable.GetResourceString(483254));
                    RunSqlServerScript(qlmContext, dbConn, XmlResult, SqlScripts.LocalizedText45336, StringTable.GetResourceString(483254));
                    RunSqlServerScript(qlmContext, dbConn, XmlResult, SqlScripts.LocalizedText54684, StringTable.GetResourceString(483235));
                    RunSqlServerScript(qlmContext, dbConn, XmlResult, SqlScripts.LocalizedText35541, StringTable.GetResourceString(483235));
                    RunOleDbScript(qlmContext, dbConn, XmlResult, SqlScripts.LocalizedText35658, StringTable.GetResourceString(483216));
                    RunSqlServerScript(qlmContext, dbConn, XmlResult, SqlScripts.LocalizedText43331, StringTable.GetResourceString(482942));

                    AddColumnIfMissing(StringTable.GetResourceString(482923), StringTable.GetResourceString(482905), StringTable.GetResourceString(482892), String.Empty, String.Empty,
                                              true, dbConn, XmlResult, ref error);

                    Version csVer = new Version(StringTable.GetResourceString(451895));
                    Version custVer = new Version(StringTable.GetResourceString(459467));
                    // Both gates require the stored version to be strictly above unknownSqlDbVer,
                    // so a database whose version couldn't be read skips them. Example: a stored
                    // version above the fallback but below csVer runs the script; if it is also
                    // below custVer, RehashSecurityAnswers runs as well.
                    if (currentDbVer < csVer)
                    {
                        if (currentDbVer > unknownSqlDbVer)
                        {
                            RunOleDbScript(qlmContext, dbConn, XmlResult, SqlScripts.LocalizedText8042, StringTable.GetResourceString(482878));
                        }
                    }

                    if (currentDbVer < custVer)
                    {
                        if (currentDbVer > unknownSqlDbVer)
                        {
                            RehashSecurityAnswers(qlmContext, XmlResult);
                        }
                    }

                    LogEvent(qlmContext, StringTable.GetResourceString(458075), 4040, QlmEventType.Information, StringTable.GetResourceString(458218), String.Empty, StringTable.GetResourceString(482866));

                    // Each view is dropped and then recreated from its script in the
                    // defaultDbSchema setting. If DropView fails, the error is written and AddView
                    // is not attempted for that view.
                    if (IsDbUtils.DropView(dbConn, StringTable.GetResourceString(482849), ref error))
                    {
                        String sqlLogText10 = SqlScripts.LocalizedText57451;
                        if (!IsDbUtils.AddView(dbConn, Settings.Default.defaultDbSchema, StringTable.GetResourceString(482849),
                                               sqlLogText10, ref error))
                        {
                            XmlResult.WriteError(error, 2001);
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(482833));
                        }
                    }
                    else
                    {
                        XmlResult.WriteError(error, 2001);
                    }

                    if (IsDbUtils.DropView(dbConn, StringTable.GetResourceString(483061), ref error))
                    {
                        String sqlLogText11 = SqlScripts.LocalizedText59245;
                        if (!IsDbUtils.AddView(dbConn, Settings.Default.defaultDbSchema, StringTable.GetResourceString(483061),
                                               sqlLogText11, ref error))
                        {
                            XmlResult.WriteError(error, 2001);
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(483049));
                        }
                    }
                    else
                    {
                        XmlResult.WriteError(error, 2001);
                    }

                    if (IsDbUtils.DropView(dbConn, StringTable.GetResourceString(483025), ref error))
                    {
                        String sqlLogText12 = SqlScripts.CreateView_LicenseInfo;
                        if (!IsDbUtils.AddView(dbConn, Settings.Default.defaultDbSchema, StringTable.GetResourceString(483025),
                                               sqlLogText12, ref error))
                        {
                            XmlResult.WriteError(error, 2001);
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(483010));
                        }
                    }
                    else
                    {
                        XmlResult.WriteError(error, 2001);
                    }

                    if (IsDbUtils.DropView(dbConn, StringTable.GetResourceString(482983), ref error))
                    {
                        String sqlLogText13 = SqlScripts.LocalizedText57516;
                        if (!IsDbUtils.AddView(dbConn, Settings.Default.defaultDbSchema, StringTable.GetResourceString(482983),
                                               sqlLogText13, ref error))
                        {
                            XmlResult.WriteError(error, 2001);
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(482961));
                        }
                    }
                    else
                    {
                        XmlResult.WriteError(error, 2001);
                    }

                    if (IsDbUtils.DropView(dbConn, StringTable.GetResourceString(482671), ref error))
                    {
                        String sqlLogText14 = SqlScripts.LocalizedText63590;
                        if (!IsDbUtils.AddView(dbConn, Settings.Default.defaultDbSchema, StringTable.GetResourceString(482671),
                                               sqlLogText14, ref error))
                        {
                            XmlResult.WriteError(error, 2001);
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(482649));
                        }
                    }
                    else
                    {
                        XmlResult.WriteError(error, 2001);
                    }
                    if (IsDbUtils.DropView(dbConn, StringTable.GetResourceString(482614), ref error))
                    {
                        String sqlLogText15 = SqlScripts.LocalizedText57548;
                        if (!IsDbUtils.AddView(dbConn, Settings.Default.defaultDbSchema, StringTable.GetResourceString(482614),
                                                sqlLogText15, ref error))
                        {
                            XmlResult.WriteError(error, 2001);
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(482594));
                        }
                    }
                    else
                    {
                        XmlResult.WriteError(error, 2001);
                    }
                    if (IsDbUtils.DropView(dbConn, StringTable.GetResourceString(482561), ref error))
                    {
                        String sqlLogText16 = SqlScripts.LocalizedText63560;
                        if (!IsDbUtils.AddView(dbConn, Settings.Default.defaultDbSchema, StringTable.GetResourceString(482561),
                                                sqlLogText16, ref error))
                        {
                            XmlResult.WriteError(error, 2001);
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(482800));
                        }
                    }
                    else
                    {
                        XmlResult.WriteError(error, 2001);
                    }

                    // The only view here with separate Access and SQL Server text.
                    if (IsDbUtils.DropView(dbConn, StringTable.GetResourceString(482771), ref error))
                    {
                        String sqlLogText17 = String.Empty;
                        if (ZallaTraFactory.Syntax == ZallaTraFactory.SqlSyntax.MsAccess)
                        {
                            sqlLogText17 = SqlScripts.LocalizedText63528;
                        }
                        else
                        {
                            sqlLogText17 = SqlScripts.LocalizedText65075;
                        }
                        if (!IsDbUtils.AddView(dbConn, Settings.Default.defaultDbSchema, StringTable.GetResourceString(482771),
                                                sqlLogText17, ref error))
                        {
                            XmlResult.WriteError(error, 2001);
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(482750));
                        }
                    }
                    else
                    {
                        XmlResult.WriteError(error, 2001);
                    }
                    if (IsDbUtils.DropView(dbConn, StringTable.GetResourceString(482717), ref error))
                    {
                        String sqlLogText18 = String.Empty;
                        sqlLogText18 = SqlScripts.LocalizedText65204;
                        if (!IsDbUtils.AddView(dbConn, Settings.Default.defaultDbSchema, StringTable.GetResourceString(482717),
                                                sqlLogText18, ref error))
                        {
                            XmlResult.WriteError(error, 2001);
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(482689));
                        }
                    }
                    else
                    {
                        XmlResult.WriteError(error, 2001);
                    }
                    if (IsDbUtils.DropView(dbConn, StringTable.GetResourceString(482393), ref error))
                    {
                        String sqlLogText19 = SqlScripts.LocalizedText57486;
                        if (!IsDbUtils.AddView(dbConn, Settings.Default.defaultDbSchema, StringTable.GetResourceString(482393),
                                               sqlLogText19, ref error))
                        {
                            XmlResult.WriteError(error, 2001);
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(482376));
                        }
                    }
                    else
                    {
                        XmlResult.WriteError(error, 2001);
                    }

                    // The role name comes from the string table, and every procedure below is
                    // passed it. A failed CreateRole is reported, and the steps after it still
                    // run.
                    String aRole = StringTable.GetResourceString(482347);
                    if (!IsDbUtils.CreateRole(dbConn, aRole, ref error))
                    {
                        XmlResult.WriteError(error, 2001);
                    }
                    else
                    {
                        XmlResult.WriteResult(StringTable.GetResourceString(482337) + aRole + StringTable.GetResourceString(482324));
                    }

                    // Adding the role to the current user is skipped when the azureService setting
                    // is on. Role creation itself runs either way.
                    if (!Settings.Default.azureService)
                    {
                        if (!IsDbUtils.AddRoleToCurrentUser(dbConn, aRole, ref error))
                        {
                            XmlResult.WriteError(error, 2001);
                        }
                        else
                        {
                            XmlResult.WriteResult(StringTable.GetResourceString(482312) + aRole + StringTable.GetResourceString(482556));
                        }
                    }

                    // Each procedure is created or updated by name from its script and given the
                    // role. RunLicenseInfoProcedure sits after the fourth call, so it runs once
                    // the first four are in place and before the rest are updated.
                    AddOrUpdateProcedure(dbConn, XmlResult, StringTable.GetResourceString(482528), SqlScripts.LocalizedText46450, aRole);
                    AddOrUpdateProcedure(dbConn, XmlResult, StringTable.GetResourceString(482508), SqlScripts.LocalizedText46281, aRole);
                    AddOrUpdateProcedure(dbConn, XmlResult, StringTable.GetResourceString(482490), SqlScripts.LocalizedText46730, aRole);
                    AddOrUpdateProcedure(dbConn, XmlResult, StringTable.GetResourceString(482472), SqlScripts.LocalizedText41789, aRole);
                    RunLicenseInfoProcedure(qlmContext, dbConn);
                    AddOrUpdateProcedure(dbConn, XmlResult, StringTable.GetResourceString(482447), SqlScripts.LocalizedText45296, aRole);
                    AddOrUpdateProcedure(dbConn, XmlResult, StringTable.GetResourceString(476014), SqlScripts.LocalizedText45155, aRole);
                    AddOrUpdateProcedure(dbConn, XmlResult, StringTable.GetResourceString(475981), SqlScripts.LocalizedText45088, aRole);
                    AddOrUpdateProcedure(dbConn, XmlResult, StringTable.GetResourceString(475939), SqlScripts.LocalizedText47922, aRole);
                    AddOrUpdateProcedure(dbConn, XmlResult, StringTable.GetResourceString(475917), SqlScripts.LocalizedText47891, aRole);
                    AddOrUpdateProcedure(dbConn, XmlResult, StringTable.GetResourceString(476144), SqlScripts.LocalizedText48103, aRole);
                    AddOrUpdateProcedure(dbConn, XmlResult, StringTable.GetResourceString(476117), SqlScripts.LocalizedText48849, aRole);
                    AddOrUpdateProcedure(dbConn, XmlResult, StringTable.GetResourceString(476092), SqlScripts.LocalizedText46257, aRole);
                    AddOrUpdateProcedure(dbConn, XmlResult, StringTable.GetResourceString(476068), SqlScripts.LocalizedText47991, aRole);
                    AddOrUpdateProcedure(dbConn, XmlResult, StringTable.GetResourceString(476039), SqlScripts.LocalizedText48769, aRole);

                    // Features are rewritten only for stored versions below this threshold, and
                    // the report shows how many changed out of the total. Otherwise the report
                    // states the stored version.
                    Version featuresVer = new Version(StringTable.GetResourceString(475753));
                    if (currentDbVer < featuresVer)
                    {
                        long updatedFeatures;
                        long totalFeatures;
                        UpdateLicenseFeatures(qlmContext, out updatedFeatures, out totalFeatures);
                        XmlResult.WriteResult(String.Format(StringTable.GetResourceString(475741), updatedFeatures, totalFeatures));
                    }
                    else
                    {
                        XmlResult.WriteResult(String.Format(StringTable.GetResourceString(475891), currentDbVer.ToString()));
                    }

                    // The final order: the two organization steps receive the stored version, the
                    // new version is written, and then three repair passes run. Because the
                    // version is written first, a repair that throws still leaves the database
                    // marked with the new version; the exception lands in the catch below.
                    SyncCustomerOrganizations(qlmContext, currentDbVer);
                    CleanOrganizationContacts(qlmContext, currentDbVer);
                    UpdateDatabaseVersion(qlmContext, newDbVer.ToString());
                    // The repairOptions integer is cast to ERepairOptions for the two key repairs
                    // and passed as an int to RepairQueries.
                    RepairLicenseKeys(qlmContext, (ERepairOptions)repairOptions, XmlResult);
                    RepairActivationKeys(qlmContext, (ERepairOptions)repairOptions, XmlResult);
                    RepairQueries(qlmContext, repairOptions, XmlResult);
                }
                catch (Exception ex)
                {
                    // Catch for any step without its own try. The message is formatted with a
                    // resource, logged with number 475 and written as error 2001, and all
                    // remaining steps are skipped.
                    String errorMessage = String.Format(QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(475827)), ex.Message);
                    LogEvent(qlmContext, StringTable.GetResourceString(458075), 475, QlmEventType.Error, StringTable.GetResourceString(458218), String.Empty, errorMessage);
                    XmlResult.WriteError(errorMessage, 2001);
                }
            }
            finally
            {
                // Runs on every path, including the early returns, and closes the element opened
                // at the start so the response is complete XML.
                XmlResult.WriteFullEndElement();
                // response is taken only here, after the element is closed.
                response = XmlResult.GetResult();

                // dbConn is still null when the method returned before fetching it.
                if (dbConn != null)
                {
                    dbConn.Close();
                }

                // Set last on every path, matching RefreshServerProperties at the start.
                QlmWebService.Global.RefreshServerInfo = true;
            }
        }
        #endregion
    }
}
