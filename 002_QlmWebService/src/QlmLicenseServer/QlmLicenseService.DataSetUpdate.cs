/*
 * Imports one table of rows, sent as a compressed XML dataset, into the license database, either
 * replacing what the table holds or appending to it. UpdateDataSetEx first checks that uploads are
 * enabled and that the request validates; validation yields the target table name in
 * sEntityAction. It then decompresses the bytes, parses them and takes the first DataTable. A
 * chain of case-insensitive name comparisons picks one typed dataset and table adapter, copies
 * each source row into it, optionally empties the database table, and writes the rows through the
 * adapter. On every path, the finally block closes the XML result, returns it through the out
 * parameter and closes the shared connection opened for truncation.
 */
using System;
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Text;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Security.Cryptography;
using CalneLio;
using Brilanor;
using QlmLicenseLib;
using QlmServerHelper;
using QlmRestService;
using QlmWebService;
using IsUtils;

namespace QlmLicenseServer
{
    // --------------------------------------------------------------------------------------------
    //  QlmLicenseService class definition
    // --------------------------------------------------------------------------------------------
    public partial class QlmLicenseService
    {
        // --------------------------------------------------------------------------------------------
        //  Dataset data import and export
        // --------------------------------------------------------------------------------------------
        public static void UpdateDataSetEx(QlmContext qlmContext, string eTable, byte[] compressedDataSet, bool append, out string result)
        {
            // Stays null until the request has passed validation and parsing. The finally block
            // uses a null-conditional close, so an early return before GetConnection closes
            // nothing.
            DbConnection itemConnection = null;
            // On every path the finally block replaces this value with the XML from xmlResult. The
            // plain summary assigned near the end reaches the caller only inside that XML, through
            // WriteResult.
            result = string.Empty;
            // Every error and the final summary are written into this one XML builder. Its root
            // element is opened first and closed in finally, so the caller always receives one
            // enclosing element.
            var xmlResult = new IsResult();
            // Stays 0 when sEntityAction matches no branch, or when the LicenseKeys write fails
            // inside its own catch. This is the number reported in the "count" attribute.
            int updcount = 0;
            // Holds the last source row from dt that was handed to a typed table, not the copy
            // made from it. The outer catch uses it to dump column values.
            DataRow dr = null;

            try
            {
                // This entry is logged before the enable check, so the log shows attempts on a
                // disabled server too.
                LogEvent(qlmContext, Global.EventIdUpdateDataSetEx, 2780, QlmEventType.Information, Category.Dataset, string.Empty, "Method '" + nameof(UpdateDataSetEx) + "'");
                // The root is opened before any check, so the early returns below still put their
                // error inside it and leave WriteFullEndElement in finally with a matching start.
                xmlResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads
                if (!QlmLicenseServiceRest.GetServerProperty(qlmContext, "Web Service", QlmWebService.Properties.Settings.Default.enableUploadProducts))
                {
                    // When uploads are switched off, one error carrying the Disabled code is
                    // written and the method returns. Finally still closes the root and fills
                    // result.
                    xmlResult.WriteError(QlmLicenseServiceRest.GetResource("Service.Error.MethodDisabled1"), (int)EServerErrorCode.Disabled);
                    return;
                }

                // --------------------------------------------------
                // decompress data
                // --------------------------------------------------
                string sEntityAction = string.Empty;
                string sEntityError = string.Empty;
                EServerErrorCode resultCode;
                // The request is validated against eTable with the admin encryption key and the
                // "DSUPDATE" action. On success the table to import is returned in sEntityAction,
                // and every branch below compares against that value, never against eTable itself.
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eTable, QlmLicenseServiceRest.GetAdminEncryptionKey(), "DSUPDATE", ref sEntityAction, ref sEntityError, out resultCode))
                {
                    // The error text and code come from the validator. Nothing has been
                    // decompressed or opened yet.
                    xmlResult.WriteError(sEntityError, (int)resultCode);
                    return;
                }

                // Now, the request is validated, and we can accept the compressed data
                LogEvent(qlmContext, Global.EventIdUpdateDataSetEx, 2785, QlmLicenseLib.QlmEventType.Information, Category.Dataset, string.Empty, string.Format(nameof(UpdateDataSetEx) + " {0} compressed. Size = {1}", sEntityAction, compressedDataSet.Length));
                // The size logged next is the character length of the decompressed XML string, not
                // a byte count.
                string xml = IsMiscPT.DecompressData(compressedDataSet);
                LogEvent(qlmContext, Global.EventIdUpdateDataSetEx, 2790, QlmLicenseLib.QlmEventType.Information, Category.Dataset, string.Empty, string.Format(nameof(UpdateDataSetEx) + " {0} decompressed. Size = {1}", sEntityAction, xml.Length));
                DataSet ds = ParseDataSet(xml);
                // Only the first table of the parsed dataset is imported, and any further tables
                // are ignored. A dataset with no tables throws here and ends as a generic server
                // error.
                DataTable dt = ds.Tables[0];

                // TruncateTable uses only this connection, in replace mode. The table adapters
                // below work through their own Connection objects. The connection is opened
                // whether or not a branch matches.
                itemConnection = QlmLicenseServiceRest.GetConnection(qlmContext);

                // --------------------------------------------------
                // Products
                // --------------------------------------------------
                if (string.Compare(sEntityAction, IsAssetData.DataSets.Ds.Products.TableName, true) == 0)
                {
                    // convert DataTable to NewDataSet in order to write to a static dataset
                    var Products = new ProductsDs();
                    // Constraints are enforced on the typed dataset before the copy. A row that
                    // breaks them throws out of the loop to the outer catch. Deleting and writing
                    // come after the loop, so a bad row aborts the import before existing products
                    // are removed.
                    Sds.EnforceConstraints(Products);
                    foreach (DataRow drx in dt.Rows)
                    {
                        dr = drx;
                        Sds.AppendDataRow(Products.Products, drx);
                    }

                    // write to QLM License database
                    var daProducts = new ProductsDsTableAdapters.ProductsTableAdapter();
                    // Each adapter's own connection is passed with the context connection string
                    // to Sql.UpdateSchemaInfo before the adapter deletes or writes anything. Every
                    // branch keeps this order.
                    Sql.UpdateSchemaInfo(daProducts.Connection, qlmContext.ConnectionString);
                    // In replace mode existing products are removed through DeleteAllProducts
                    // alone. This branch calls neither TruncateTable nor sets a command timeout.
                    if (!append)
                        daProducts.DeleteAllProducts();
                    // updcount takes the adapter's return value for the rows copied in the loop.
                    updcount = daProducts.Update(Products);
                    // The shared refresh flag is raised only if Update returned without throwing.
                    // An exception skips it and goes to the outer catch.
                    Global.RefreshProducts = true;
                }

                // --------------------------------------------------
                // LicenseKeys
                // --------------------------------------------------
                else if (string.Compare(sEntityAction, IsAssetData.DataSets.Ds.LicenseKeys.TableName, true) == 0)
                {
                    LogEvent(qlmContext, Global.EventIdUpdateDataSetEx, 2635, QlmLicenseLib.QlmEventType.Information, Category.Dataset, string.Empty, string.Format(nameof(UpdateDataSetEx) + " {0} loading", sEntityAction));

                    // The LicenseKeys branch differs from most others in two ways: each row copy
                    // is caught on its own, and the database write has its own catch.
                    var LicenseKeys = new LicenseKeysDs();
                    Sds.EnforceConstraints(LicenseKeys);
                    // Counts only the rows copied without error, so it can be compared in the log
                    // with what was sent.
                    int drCount = 0;
                    foreach (DataRow drx in dt.Rows)
                    {
                        // A failing row is logged, added as an error element, and skipped, and the
                        // loop goes on. Example: five source rows, the third rejected, gives
                        // drCount 4, one error element, and a write of four rows. The success
                        // summary is still written afterwards, so the XML then holds both the
                        // error and the result.
                        try
                        {
                            dr = drx;
                            Sds.AppendDataRow(LicenseKeys.LicenseKeys, drx);
                            drCount += 1;
                        }
                        catch (Exception ex)
                        {
                            LogEvent(qlmContext, Global.EventIdUpdateDataSetEx, 1080, QlmEventType.Error, Category.Dataset, string.Empty, Sys.GetAllErrorMessages(ex));
                            xmlResult.WriteError(string.Format(QlmLicenseServiceRest.GetResource("Service.Error.ImportDataSetee"), sEntityAction, Sys.GetAllErrorMessages(ex)), (int)EServerErrorCode.InvalidRequest);
                        }
                    }
                    // The log pairs drCount with the table name held in sEntityAction.
                    LogEvent(qlmContext, Global.EventIdUpdateDataSetEx, 2636, QlmLicenseLib.QlmEventType.Information, Category.Dataset, string.Empty, string.Format(nameof(UpdateDataSetEx) + " LicenseKeys - Rows loaded in LicenseKeys.LicenseKeys table: {0} of {1}", drCount, sEntityAction));

                    var daLicenseKeys = new LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                    Sql.UpdateSchemaInfo(daLicenseKeys.Connection, qlmContext.ConnectionString);
                    // The query timeout from settings is applied only to the adapters in the
                    // branches that set it. Products, Affiliates and several others keep the
                    // adapter default.
                    daLicenseKeys.SetCommandTimeout = QlmWebService.Properties.Settings.Default.queryTimeout;
                    if (!append)
                    {
                        // Replace mode runs TruncateTable over the shared connection and then the
                        // adapter's DeleteAll, both before Update. This happens even when some
                        // rows failed to copy above. If truncation throws, the outer catch takes
                        // over and the adapter delete never runs.
                        TruncateTable(qlmContext, itemConnection, sEntityAction);

                        daLicenseKeys.DeleteAll();
                        LogEvent(qlmContext, Global.EventIdUpdateDataSetEx, 2637, QlmLicenseLib.QlmEventType.Information, Category.Dataset, string.Empty, string.Format(nameof(UpdateDataSetEx) + " {0} table emptied", sEntityAction));
                    }

                    // A write failure is handled here, not in the outer catch. It is logged with
                    // the Information type, an error element is written, and updcount keeps 0, so
                    // the summary later reads "0 record(s) updated". Table contents already
                    // deleted above stay deleted.
                    try
                    {
                        updcount = daLicenseKeys.Update(LicenseKeys);
                        LogEvent(qlmContext, Global.EventIdUpdateDataSetEx, 2638, QlmLicenseLib.QlmEventType.Information, Category.Dataset, string.Empty, string.Format(nameof(UpdateDataSetEx) + " LicenseKeys table updated after LicenseKeys import. Rows added: {0} of {1}", updcount, sEntityAction));
                    }
                    catch (Exception ex)
                    {
                        LogEvent(qlmContext, Global.EventIdUpdateDataSetEx, 2639, QlmLicenseLib.QlmEventType.Information, Category.Dataset, string.Empty, Sys.GetAllErrorMessages(ex));
                        xmlResult.WriteError(string.Format(QlmLicenseServiceRest.GetResource("Service.Error.ImportDataSetee"), sEntityAction, Sys.GetAllErrorMessages(ex)), (int)EServerErrorCode.InvalidRequest);
                    }
                }

                // --------------------------------------------------
                // LicenseKeysHistory
                // --------------------------------------------------
                else if (string.Compare(sEntityAction, IsAssetData.DataSets.Ds.LicenseKeysHistory.ComputerStatusTableName, true) == 0)
                {
                    // This branch is selected by ComputerStatusTableName, not by a TableName
                    // member, so a request naming that value imports into LicenseKeysHistory.
                    LogEvent(qlmContext, Global.EventIdUpdateDataSetEx, 2640, QlmLicenseLib.QlmEventType.Information, Category.Dataset, string.Empty, string.Format(nameof(UpdateDataSetEx) + " {0} loading", sEntityAction));
                    var LicenseKeysHistory = new LicenseKeysHistoryDs();
                    Sds.EnforceConstraints(LicenseKeysHistory);
                    foreach (DataRow drx in dt.Rows)
                    {
                        dr = drx;
                        Sds.AppendDataRow(LicenseKeysHistory.LicenseKeysHistory, drx);
                    }
                    LogEvent(qlmContext, Global.EventIdUpdateDataSetEx, 2641, QlmLicenseLib.QlmEventType.Information, Category.Dataset, string.Empty, string.Format(nameof(UpdateDataSetEx) + " {0} loaded in {0}.{0}", sEntityAction));

                    var daLicenseKeysHistory = new LicenseKeysHistoryDsTableAdapters.LicenseKeysHistoryTableAdapter();
                    Sql.UpdateSchemaInfo(daLicenseKeysHistory.Connection, qlmContext.ConnectionString);
                    daLicenseKeysHistory.SetCommandTimeout = QlmWebService.Properties.Settings.Default.queryTimeout;
                    // Same replace sequence as LicenseKeys: truncate over the shared connection,
                    // then DeleteAll through the adapter.
                    if (!append)
                    {
                        TruncateTable(qlmContext, itemConnection, sEntityAction);

                        daLicenseKeysHistory.DeleteAll();
                        LogEvent(qlmContext, Global.EventIdUpdateDataSetEx, 2642, QlmLicenseLib.QlmEventType.Information, Category.Dataset, string.Empty, string.Format(nameof(UpdateDataSetEx) + " {0} table emptied", sEntityAction));
                    }

                    // Unlike the LicenseKeys write, this Update has no local catch. A failure
                    // reaches the outer catch with dr set to the last row of dt, even though the
                    // loop has already finished.
                    updcount = daLicenseKeysHistory.Update(LicenseKeysHistory);
                    LogEvent(qlmContext, Global.EventIdUpdateDataSetEx, 2643, QlmLicenseLib.QlmEventType.Information, Category.Dataset, string.Empty, string.Format(nameof(UpdateDataSetEx) + " {0} table updated after {0} import", sEntityAction));
                }

                // --------------------------------------------------
                // ActivationLog
                // --------------------------------------------------
                else if (string.Compare(sEntityAction, IsAssetData.DataSets.Ds.ActivationLog.TableName, true) == 0)
                {
                    LogEvent(qlmContext, Global.EventIdUpdateDataSetEx, 2645, QlmLicenseLib.QlmEventType.Information, Category.Dataset, string.Empty, string.Format(nameof(UpdateDataSetEx) + " {0} loading", sEntityAction));
                    var ActivationLog = new ActivationLogDs();
                    // Unlike the other branches, this one calls Ds.AddMissingColumns on the target
                    // table instead of Sds.EnforceConstraints on the dataset.
                    Ds.AddMissingColumns(ActivationLog.ActivationLog);
                    foreach (DataRow drx in dt.Rows)
                    {
                        dr = drx;
                        Sds.AppendDataRow(ActivationLog.ActivationLog, drx);
                    }
                    LogEvent(qlmContext, Global.EventIdUpdateDataSetEx, 2646, QlmLicenseLib.QlmEventType.Information, Category.Dataset, string.Empty, string.Format(nameof(UpdateDataSetEx) + " {0} loaded in {0}.{0}", sEntityAction));

                    var daActivationLog = new ActivationLogDsTableAdapters.ActivationLogTableAdapter();
                    Sql.UpdateSchemaInfo(daActivationLog.Connection, qlmContext.ConnectionString);
                    daActivationLog.SetCommandTimeout = QlmWebService.Properties.Settings.Default.queryTimeout;
                    if (!append)
                    {
                        // Replace mode here also truncates first and then deletes through the
                        // adapter before the write.
                        TruncateTable(qlmContext, itemConnection, sEntityAction);

                        daActivationLog.DeleteAll();
                        LogEvent(qlmContext, Global.EventIdUpdateDataSetEx, 2647, QlmLicenseLib.QlmEventType.Information, Category.Dataset, string.Empty, string.Format(nameof(UpdateDataSetEx) + " {0} table emptied", sEntityAction));
                    }

                    updcount = daActivationLog.Update(ActivationLog);
                    LogEvent(qlmContext, Global.EventIdUpdateDataSetEx, 2648, QlmLicenseLib.QlmEventType.Information, Category.Dataset, string.Empty, string.Format(nameof(UpdateDataSetEx) + " {0} table updated after {0} import", sEntityAction));
                }

                // --------------------------------------------------
                // Customers
                // --------------------------------------------------
                else if (string.Compare(sEntityAction, IsAssetData.DataSets.Ds.Customers.TableName, true) == 0)
                {
                    LogEvent(qlmContext, Global.EventIdUpdateDataSetEx, 2650, QlmLicenseLib.QlmEventType.Information, Category.Dataset, string.Empty, string.Format(nameof(UpdateDataSetEx) + " {0} loading", sEntityAction));
                    var Customers = new CustomersDs();
                    // Customers follows the plain pattern: enforce constraints, copy every row,
                    // optionally truncate and delete, then write. A bad row stops the import
                    // before anything is deleted.
                    Sds.EnforceConstraints(Customers);
                    foreach (DataRow drx in dt.Rows)
                    {
                        dr = drx;
                        Sds.AppendDataRow(Customers.Customers, drx);
                    }
                    LogEvent(qlmContext, Global.EventIdUpdateDataSetEx, 2651, QlmLicenseLib.QlmEventType.Information, Category.Dataset, string.Empty, string.Format(nameof(UpdateDataSetEx) + " {0} loaded in {0}.{0}", sEntityAction));

                    var daCustomers = new CustomersDsTableAdapters.CustomersTableAdapter();
                    Sql.UpdateSchemaInfo(daCustomers.Connection, qlmContext.ConnectionString);
                    daCustomers.SetCommandTimeout = QlmWebService.Properties.Settings.Default.queryTimeout;
                    if (!append)
                    {
                        TruncateTable(qlmContext, itemConnection, sEntityAction);

                        daCustomers.DeleteAll();
                        LogEvent(qlmContext, Global.EventIdUpdateDataSetEx, 2652, QlmLicenseLib.QlmEventType.Information, Category.Dataset, string.Empty, string.Format(nameof(UpdateDataSetEx) + " {0} table emptied", sEntityAction));
                    }

                    // The returned count becomes updcount, and the log that follows repeats the
                    // table name only.
                    updcount = daCustomers.Update(Customers);
                    LogEvent(qlmContext, Global.EventIdUpdateDataSetEx, 2653, QlmLicenseLib.QlmEventType.Information, Category.Dataset, string.Empty, string.Format(nameof(UpdateDataSetEx) + " {0} table updated after {0} import", sEntityAction));
                }

                // --------------------------------------------------
                // Affiliates
                // --------------------------------------------------
                else if (string.Compare(sEntityAction, IsAssetData.DataSets.Ds.Affiliates.TableName, true) == 0)
                {
                    // convert DataTable to NewDataSet in order to write to a static dataset
                    var Affiliates = new AffiliatesDs();
                    Sds.EnforceConstraints(Affiliates);
                    foreach (DataRow drx in dt.Rows)
                    {
                        // As in LicenseKeys, a rejected affiliate row is logged and reported, then
                        // skipped, but no success counter is kept. The remaining rows are still
                        // written.
                        try
                        {
                            dr = drx;
                            Sds.AppendDataRow(Affiliates.Affiliates, drx);
                        }
                        catch (Exception ex)
                        {
                            LogEvent(qlmContext, Global.EventIdUpdateDataSetEx, 1085, QlmEventType.Error, Category.Dataset, string.Empty, Sys.GetAllErrorMessages(ex));
                            xmlResult.WriteError(string.Format(QlmLicenseServiceRest.GetResource("Service.Error.ImportDataSetee"), sEntityAction, Sys.GetAllErrorMessages(ex)), (int)EServerErrorCode.InvalidRequest);
                        }
                    }

                    // write to QLM License database
                    var daAffiliates = new AffiliatesDsTableAdapters.AffiliatesTableAdapter();
                    Sql.UpdateSchemaInfo(daAffiliates.Connection, qlmContext.ConnectionString);
                    // Replace mode uses the adapter's DeleteAllAffiliates only, with no truncation
                    // over the shared connection.
                    if (!append)
                        daAffiliates.DeleteAllAffiliates();
                    updcount = daAffiliates.Update(Affiliates);
                }

                // --------------------------------------------------
                // AffiliateKeys
                // --------------------------------------------------
                else if (string.Compare(sEntityAction, IsAssetData.DataSets.Ds.AffiliateKeys.TableName, true) == 0)
                {
                    // convert DataTable to NewDataSet in order to write to a static dataset
                    var AffiliateKeys = new AffiliateKeysDs();
                    // AffiliateKeys copies rows without per-row error handling, so the first
                    // rejected row ends the whole import in the outer catch.
                    Sds.EnforceConstraints(AffiliateKeys);
                    foreach (DataRow drx in dt.Rows)
                    {
                        dr = drx;
                        Sds.AppendDataRow(AffiliateKeys.AffiliateKeys, drx);
                    }

                    // write to QLM License database
                    var daAffiliateKeys = new AffiliateKeysDsTableAdapters.AffiliateKeysTableAdapter();
                    Sql.UpdateSchemaInfo(daAffiliateKeys.Connection, qlmContext.ConnectionString);
                    if (!append)
                        daAffiliateKeys.DeleteAll();
                    updcount = daAffiliateKeys.Update(AffiliateKeys);
                }

                // --------------------------------------------------
                // ActivationAttempts
                // --------------------------------------------------
                else if (string.Compare(sEntityAction, IsAssetData.DataSets.Ds.ActivationAttempts.TableName, true) == 0)
                {
                    // convert DataTable to NewDataSet in order to write to a static dataset
                    var ActivationAttempts = new ActivationAttemptsDs();
                    Sds.EnforceConstraints(ActivationAttempts);
                    foreach (DataRow drx in dt.Rows)
                    {
                        dr = drx;
                        Sds.AppendDataRow(ActivationAttempts.ActivationAttempts, drx);
                    }

                    // write to QLM License database
                    var daActivationAttempts = new ActivationAttemptsDsTableAdapters.ActivationAttemptsTableAdapter();
                    Sql.UpdateSchemaInfo(daActivationAttempts.Connection, qlmContext.ConnectionString);
                    // ActivationAttempts sets the configured timeout and, in replace mode,
                    // truncates before DeleteAll.
                    daActivationAttempts.SetCommandTimeout = QlmWebService.Properties.Settings.Default.queryTimeout;
                    if (!append)
                    {
                        TruncateTable(qlmContext, itemConnection, sEntityAction);

                        daActivationAttempts.DeleteAll();
                    }
                    updcount = daActivationAttempts.Update(ActivationAttempts);
                }

                // --------------------------------------------------
                // CommerceProviders
                // --------------------------------------------------
                else if (string.Compare(sEntityAction, IsAssetData.DataSets.Ds.CommerceProviders.TableName, true) == 0)
                {
                    // convert DataTable to NewDataSet in order to write to a static dataset
                    var CommerceProviders = new CommerceProvidersDs();
                    Sds.EnforceConstraints(CommerceProviders);
                    foreach (DataRow drx in dt.Rows)
                    {
                        dr = drx;
                        Sds.AppendDataRow(CommerceProviders.CommerceProviders, drx);
                    }

                    // write to QLM License database
                    var daCommerceProviders = new CommerceProvidersDsTableAdapters.CommerceProvidersTableAdapter();
                    Sql.UpdateSchemaInfo(daCommerceProviders.Connection, qlmContext.ConnectionString);
                    // The provider table is cleared through DeleteAllProviders.
                    if (!append)
                        daCommerceProviders.DeleteAllProviders();
                    updcount = daCommerceProviders.Update(CommerceProviders);
                }

                // --------------------------------------------------
                // DbInfo
                // --------------------------------------------------
                else if (string.Compare(sEntityAction, IsAssetData.DataSets.Ds.DbInfo.TableName, true) == 0)
                {
                    // convert DataTable to NewDataSet in order to write to a static dataset
                    var DbInfo = new DbInfoDs();
                    Sds.EnforceConstraints(DbInfo);
                    foreach (DataRow drx in dt.Rows)
                    {
                        dr = drx;
                        Sds.AppendDataRow(DbInfo.DbInfo, drx);
                    }

                    // write to QLM License database
                    var daDbInfo = new DbInfoDsTableAdapters.DbInfoTableAdapter();
                    Sql.UpdateSchemaInfo(daDbInfo.Connection, qlmContext.ConnectionString);
                    if (!append)
                        daDbInfo.DeleteAll();
                    // After the DbInfo rows are written, two refresh flags are raised: one for
                    // server information and one for the logging level.
                    updcount = daDbInfo.Update(DbInfo);
                    Global.RefreshServerInfo = true;
                    Global.RefreshLoggingLevel = true;

                }

                // --------------------------------------------------
                // IllegalComputers
                // --------------------------------------------------
                else if (string.Compare(sEntityAction, IsAssetData.DataSets.Ds.IllegalComputers.TableName, true) == 0)
                {
                    // convert DataTable to NewDataSet in order to write to a static dataset
                    var IllegalComputers = new IllegalComputersDs();
                    Sds.EnforceConstraints(IllegalComputers);
                    foreach (DataRow drx in dt.Rows)
                    {
                        dr = drx;
                        Sds.AppendDataRow(IllegalComputers.IllegalComputers, drx);
                    }

                    // write to QLM License database
                    var daIllegalComputers = new IllegalComputersDsTableAdapters.IllegalComputersTableAdapter();
                    Sql.UpdateSchemaInfo(daIllegalComputers.Connection, qlmContext.ConnectionString);
                    daIllegalComputers.SetCommandTimeout = QlmWebService.Properties.Settings.Default.queryTimeout;
                    // Replace mode truncates the table and then clears it through
                    // DeleteAllComputers.
                    if (!append)
                    {
                        TruncateTable(qlmContext, itemConnection, sEntityAction);

                        daIllegalComputers.DeleteAllComputers();
                    }
                    updcount = daIllegalComputers.Update(IllegalComputers);
                }

                // --------------------------------------------------
                // OrderStatus
                // --------------------------------------------------
                else if (string.Compare(sEntityAction, IsAssetData.DataSets.Ds.OrderStatus.TableName, true) == 0)
                {
                    // convert DataTable to NewDataSet in order to write to a static dataset
                    var OrderStatus = new OrderStatusDs();
                    Sds.EnforceConstraints(OrderStatus);
                    foreach (DataRow drx in dt.Rows)
                    {
                        dr = drx;
                        Sds.AppendDataRow(OrderStatus.OrderStatus, drx);
                    }

                    // write to QLM License database
                    var daOrderStatus = new OrderStatusDsTableAdapters.OrderStatusTableAdapter();
                    Sql.UpdateSchemaInfo(daOrderStatus.Connection, qlmContext.ConnectionString);
                    if (!append)
                        daOrderStatus.DeleteAll();
                    // OrderStatus is cleared by the adapter only, without truncation or a timeout
                    // setting.
                    updcount = daOrderStatus.Update(OrderStatus);
                }

                // --------------------------------------------------
                // AnalyticsInstalls
                // --------------------------------------------------
                else if (string.Compare(sEntityAction, IsAssetData.DataSets.Ds.AnalyticsInstalls.TableName, true) == 0)
                {
                    // convert DataTable to NewDataSet in order to write to a static dataset
                    var AnalyticsInstalls = new AnalyticsInstallsDs();
                    Sds.EnforceConstraints(AnalyticsInstalls);
                    foreach (DataRow drx in dt.Rows)
                    {
                        dr = drx;
                        Sds.AppendDataRow(AnalyticsInstalls.AnalyticsInstalls, drx);
                    }

                    // write to QLM License database
                    var daAnalyticsInstalls = new AnalyticsInstallsDsTableAdapters.AnalyticsInstallsTableAdapter();
                    Sql.UpdateSchemaInfo(daAnalyticsInstalls.Connection, qlmContext.ConnectionString);
                    // AnalyticsInstalls truncates in replace mode but keeps the adapter's default
                    // command timeout.
                    if (!append)
                    {
                        TruncateTable(qlmContext, itemConnection, sEntityAction);

                        daAnalyticsInstalls.DeleteAll();
                    }
                    updcount = daAnalyticsInstalls.Update(AnalyticsInstalls);
                }

                // --------------------------------------------------
                // EmailTemplates
                // --------------------------------------------------
                else if (string.Compare(sEntityAction, IsAssetData.DataSets.Ds.EmailTemplates.TableName, true) == 0)
                {
                    // convert DataTable to NewDataSet in order to write to a static dataset
                    var EmailTemplates = new EmailTemplatesDs();
                    Sds.EnforceConstraints(EmailTemplates);
                    foreach (DataRow drx in dt.Rows)
                    {
                        dr = drx;
                        Sds.AppendDataRow(EmailTemplates.EmailTemplates, drx);
                    }

                    // write to QLM License database
                    var daEmailTemplates = new EmailTemplatesDsTableAdapters.EmailTemplatesTableAdapter();
                    Sql.UpdateSchemaInfo(daEmailTemplates.Connection, qlmContext.ConnectionString);
                    if (!append)
                        daEmailTemplates.DeleteAll();
                    // EmailTemplates uses adapter-only clearing.
                    updcount = daEmailTemplates.Update(EmailTemplates);
                }

                // --------------------------------------------------
                // Queries
                // --------------------------------------------------
                else if (string.Compare(sEntityAction, IsAssetData.DataSets.Ds.Queries.TableName, true) == 0)
                {
                    // convert DataTable to NewDataSet in order to write to a static dataset
                    var Queries = new QueriesDs();
                    Sds.EnforceConstraints(Queries);
                    foreach (DataRow drx in dt.Rows)
                    {
                        dr = drx;
                        Sds.AppendDataRow(Queries.Queries, drx);
                    }

                    // write to QLM License database
                    var daQueries = new QueriesDsTableAdapters.QueriesTableAdapter();
                    Sql.UpdateSchemaInfo(daQueries.Connection, qlmContext.ConnectionString);
                    if (!append)
                        daQueries.DeleteAll();
                    // Queries uses adapter-only clearing.
                    updcount = daQueries.Update(Queries);
                }

                // --------------------------------------------------
                // ServerProperties
                // --------------------------------------------------
                else if (string.Compare(sEntityAction, IsAssetData.DataSets.Ds.ServerProperties.TableName, true) == 0)
                {
                    // convert DataTable to NewDataSet in order to write to a static dataset
                    var ServerProperties = new ServerPropertiesDs();
                    Sds.EnforceConstraints(ServerProperties);
                    foreach (DataRow drx in dt.Rows)
                    {
                        dr = drx;
                        Sds.AppendDataRow(ServerProperties.ServerProperties, drx);
                    }

                    // write to QLM License database
                    var daServerProperties = new ServerPropertiesDsTableAdapters.ServerPropertiesTableAdapter();
                    Sql.UpdateSchemaInfo(daServerProperties.Connection, qlmContext.ConnectionString);
                    if (!append)
                        daServerProperties.DeleteAll();
                    updcount = daServerProperties.Update(ServerProperties);
                    // Raised only after a successful write of the server property rows.
                    Global.RefreshServerProperties = true;
                }

                // --------------------------------------------------
                // CustomerOrganizations
                // --------------------------------------------------
                else if (string.Compare(sEntityAction, IsAssetData.DataSets.Ds.CustomerOrganizations.TableName, true) == 0)
                {
                    // convert DataTable to NewDataSet in order to write to a static dataset
                    var CustomerOrganizations = new CustomerOrganizationsDS();
                    // The typed dataset and adapter names for this table end in "DS" rather than
                    // "Ds".
                    Sds.EnforceConstraints(CustomerOrganizations);
                    foreach (DataRow drx in dt.Rows)
                    {
                        dr = drx;
                        Sds.AppendDataRow(CustomerOrganizations.CustomerOrganizations, drx);
                    }

                    // write to QLM License database
                    var daCustomerOrganizations = new CustomerOrganizationsDSTableAdapters.CustomerOrganizationsTableAdapter();
                    Sql.UpdateSchemaInfo(daCustomerOrganizations.Connection, qlmContext.ConnectionString);
                    if (!append)
                        daCustomerOrganizations.DeleteAll();
                    updcount = daCustomerOrganizations.Update(CustomerOrganizations);
                }

                // --------------------------------------------------
                // WebHooksLog
                // --------------------------------------------------
                else if (string.Compare(sEntityAction, IsAssetData.DataSets.Ds.WebHooksLog.TableName, true) == 0)
                {
                    // convert DataTable to NewDataSet in order to write to a static dataset
                    var WebHooksLog = new WebHooksLogDs();
                    Sds.EnforceConstraints(WebHooksLog);
                    foreach (DataRow drx in dt.Rows)
                    {
                        dr = drx;
                        Sds.AppendDataRow(WebHooksLog.WebHooksLog, drx);
                    }

                    // write to QLM License database
                    var daWebHooksLog = new WebHooksLogDsTableAdapters.WebHooksLogTableAdapter();
                    Sql.UpdateSchemaInfo(daWebHooksLog.Connection, qlmContext.ConnectionString);
                    if (!append)
                        daWebHooksLog.DeleteAll();
                    // WebHooksLog uses adapter-only clearing.
                    updcount = daWebHooksLog.Update(WebHooksLog);
                }

                // --------------------------------------------------
                // WebHooksQueue
                // --------------------------------------------------
                else if (string.Compare(sEntityAction, IsAssetData.DataSets.Ds.WebHooksQueue.TableName, true) == 0)
                {
                    // convert DataTable to NewDataSet in order to write to a static dataset
                    var WebHooksQueue = new WebHooksQueueDs();
                    Sds.EnforceConstraints(WebHooksQueue);
                    foreach (DataRow drx in dt.Rows)
                    {
                        dr = drx;
                        Sds.AppendDataRow(WebHooksQueue.WebHooksQueue, drx);
                    }

                    // write to QLM License database
                    var daWebHooksQueue = new WebHooksQueueDsTableAdapters.WebHooksQueueTableAdapter();
                    Sql.UpdateSchemaInfo(daWebHooksQueue.Connection, qlmContext.ConnectionString);
                    if (!append)
                        daWebHooksQueue.DeleteAll();
                    // WebHooksQueue uses adapter-only clearing.
                    updcount = daWebHooksQueue.Update(WebHooksQueue);
                }

                // --------------------------------------------------
                // AuditTrail
                // --------------------------------------------------
                else if (string.Compare(sEntityAction, IsAssetData.DataSets.Ds.AuditTrail.TableName, true) == 0)
                {
                    // convert DataTable to NewDataSet in order to write to a static dataset
                    var AuditTrail = new AuditTrailDs();
                    Sds.EnforceConstraints(AuditTrail);
                    foreach (DataRow drx in dt.Rows)
                    {
                        dr = drx;
                        Sds.AppendDataRow(AuditTrail.AuditTrail, drx);
                    }

                    // write to QLM License database
                    var daAuditTrail = new AuditTrailDsTableAdapters.AuditTrailTableAdapter();
                    Sql.UpdateSchemaInfo(daAuditTrail.Connection, qlmContext.ConnectionString);
                    if (!append)
                        daAuditTrail.DeleteAll();
                    // AuditTrail uses adapter-only clearing.
                    updcount = daAuditTrail.Update(AuditTrail);
                }

                // --------------------------------------------------
                // ComputerProperties
                // --------------------------------------------------
                else if (string.Compare(sEntityAction, IsAssetData.DataSets.Ds.ComputerProperties.TableName, true) == 0)
                {
                    // convert DataTable to NewDataSet in order to write to a static dataset
                    var ComputerProperties = new ComputerPropertiesDs();
                    Sds.EnforceConstraints(ComputerProperties);
                    foreach (DataRow drx in dt.Rows)
                    {
                        dr = drx;
                        Sds.AppendDataRow(ComputerProperties.ComputerProperties, drx);
                    }

                    // write to QLM License database
                    var daComputerProperties = new ComputerPropertiesDsTableAdapters.ComputerPropertiesTableAdapter();
                    Sql.UpdateSchemaInfo(daComputerProperties.Connection, qlmContext.ConnectionString);
                    if (!append)
                        daComputerProperties.DeleteAll();
                    // ComputerProperties uses adapter-only clearing.
                    updcount = daComputerProperties.Update(ComputerProperties);
                }

                // --------------------------------------------------
                // AnalyticsInstallsHistory
                // --------------------------------------------------
                else if (string.Compare(sEntityAction, IsAssetData.DataSets.Ds.AnalyticsInstallsHistory.TableName, true) == 0)
                {
                    // convert DataTable to NewDataSet in order to write to a static dataset
                    var AnalyticsInstallsHistory = new AnalyticsInstallsHistoryDs();
                    Sds.EnforceConstraints(AnalyticsInstallsHistory);
                    foreach (DataRow drx in dt.Rows)
                    {
                        dr = drx;
                        Sds.AppendDataRow(AnalyticsInstallsHistory.AnalyticsInstallsHistory, drx);
                    }

                    // write to QLM License database
                    var daAnalyticsInstallsHistory = new AnalyticsInstallsHistoryDsTableAdapters.AnalyticsInstallsHistoryTableAdapter();
                    Sql.UpdateSchemaInfo(daAnalyticsInstallsHistory.Connection, qlmContext.ConnectionString);
                    if (!append)
                    {
                        // AnalyticsInstallsHistory truncates over the shared connection before the
                        // adapter delete, without setting a timeout.
                        TruncateTable(qlmContext, itemConnection, sEntityAction);

                        daAnalyticsInstallsHistory.DeleteAll();
                    }
                    updcount = daAnalyticsInstallsHistory.Update(AnalyticsInstallsHistory);
                }

                // --------------------------------------------------
                // LicenseSettingsTemplates
                // --------------------------------------------------
                else if (string.Compare(sEntityAction, IsAssetData.DataSets.Ds.LicenseSettingsTemplates.TableName, true) == 0)
                {
                    // convert DataTable to NewDataSet in order to write to a static dataset
                    var LicenseSettingsTemplates = new LicenseSettingsTemplatesDs();
                    Sds.EnforceConstraints(LicenseSettingsTemplates);
                    foreach (DataRow drx in dt.Rows)
                    {
                        dr = drx;
                        Sds.AppendDataRow(LicenseSettingsTemplates.LicenseSettingsTemplates, drx);
                    }

                    // write to QLM License database
                    var daLicenseSettingsTemplates = new LicenseSettingsTemplatesDsTableAdapters.LicenseSettingsTemplatesTableAdapter();
                    Sql.UpdateSchemaInfo(daLicenseSettingsTemplates.Connection, qlmContext.ConnectionString);
                    if (!append)
                    {
                        // LicenseSettingsTemplates truncates over the shared connection before the
                        // adapter delete.
                        TruncateTable(qlmContext, itemConnection, sEntityAction);

                        daLicenseSettingsTemplates.DeleteAll();
                    }
                    updcount = daLicenseSettingsTemplates.Update(LicenseSettingsTemplates);
                }
                // The summary is built even when no branch matched. An unknown table name
                // therefore produces "0 record(s) updated in <name>" with no error element.
                // Example: twelve rows written to Customers give "12 record(s) updated in
                // Customers".
                result = string.Format("{0} record(s) updated in {1}", updcount, sEntityAction);
                LogEvent(qlmContext, Global.EventIdUpdateDataSetEx, 2820, QlmLicenseLib.QlmEventType.Information, Category.Dataset, string.Empty, result);
                xmlResult.WriteResult(result);
                // The count is attached as a string attribute named "count" on the "result"
                // element.
                xmlResult.WriteAttributeResult("result", "count", updcount.ToString());
            }
            catch (Exception ex)
            {
                // Stays "(empty)" when the failure came before any row was copied, such as in
                // decompression, parsing, table lookup or opening the connection.
                string dridString = "(empty)";
                if (dr != null)
                {
                    try
                    {
                        StringBuilder sb = new StringBuilder();
                        // The first line names the table the row came from, using the table's
                        // string form.
                        sb.AppendLine($"Current DataTable: {dr.Table?.ToString() ?? "(empty)"}");
                        foreach (DataColumn col in dr.Table.Columns)
                        {
                            object o = dr[col];
                            // Each column is written as "Column Name:value". DBNull prints as
                            // "(DBNull)", a null reference as "(null)", and anything else through
                            // ToString.
                            sb.AppendLine($"Column {col.ColumnName}:" + ((o != DBNull.Value) ? (o?.ToString() ?? "(null)") : "(DBNull)"));
                        }
                        dridString = sb.ToString();
                    }
                    catch (Exception ex2)
                    {
                        // A failure while building the dump only replaces the dump text. The
                        // original exception is still logged and reported below.
                        dridString = $"ERROR while iterating DataRow columns: {Sys.GetAllErrorMessages(ex2)}";
                    }
                }
                // The full exception chain is logged together with the row dump, under the Error
                // type.
                LogEvent(qlmContext, Global.EventIdUpdateDataSetEx, 395, QlmLicenseLib.QlmEventType.Error, Category.Dataset, string.Empty, Sys.GetAllErrorMessages(ex) + ". Last row: " + dridString);
                // The resource text is followed directly by the row dump and sent with the
                // GenericServerError code.
                xmlResult.WriteError(ex, string.Format(QlmLicenseServiceRest.GetResource("Service.Error.UpdateDataSetEx")) + dridString, (int)EServerErrorCode.GenericServerError);
                // The return still passes through finally, which closes the root and overwrites
                // result with the XML holding this error.
                return;
            }
            finally
            {
                // Runs only if GetConnection was reached. The adapters' own connections are not
                // closed here.
                itemConnection?.SafeCloseConnection();

                // Closes the root element opened at the start. This runs after every return and
                // after the catch, so the XML is always complete.
                xmlResult.WriteFullEndElement();
                result = xmlResult.GetResult();
                // The complete XML returned to the caller is logged, including any error elements.
                LogEvent(qlmContext, Global.EventIdUpdateDataSetEx, 2810, QlmLicenseLib.QlmEventType.Information, Category.Dataset, string.Empty, string.Format(nameof(UpdateDataSetEx) + " xmlResult='{0}'", result));
            }
        }
    }
}
