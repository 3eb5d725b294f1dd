/*
 * Deletes licenses on the server in response to admin requests. Each public method first checks
 * the request with ValidateRequest, strips the returned activation key down to letters and digits,
 * deletes the matching rows, and returns its outcome as text. That text comes from an IsResult
 * that is opened at the start and is closed and read in a finally block. DeleteLicense first reads
 * the matching license rows so that, for each affiliate row, it can release usage and fire the
 * license_deleted webhook; it then runs formatted delete statements and removes rows tied to each
 * collected key. The other methods delete history rows, or delete by key, computer ID and computer
 * key. Failures are logged through LogEvent and written into the result instead of being thrown.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Text.Json;
using Brilanor;
using CalneLio;
using QlmLicenseLib;
using QlmServerUtils;
using ZallaTra;
using IsLicenseLib;
using QlmWebService.Model;



namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        /// <summary>
        /// Deletes every row whose fieldName column matches the decoded key. The out result is
        /// always assigned in the finally block, even after an early return or an exception. When
        /// historyTable is false, rows are read first so that affiliate usage can be released,
        /// webhooks fired and related keys collected; only after that are the delete statements
        /// run.
        /// </summary>
        public static void DeleteLicense(QlmServerHelper.QlmContext qlmContext, string fieldName, string eFieldValue,
           bool historyTable,
           out string result)
        {
            // These two are assigned only on the live-table path (historyTable false); the history
            // path never reads rows before deleting.
            CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter qlmLicenseInfoTableAdapter = null;
            LicenseInfoDs.qryLicenseInfoDataTable licenseTable = null;

            // isOutput gathers every error and result message for this call; the start element
            // written first is matched by WriteFullEndElement in finally.
            IsResult isOutput = new IsResult();
            DbConnection myConnection = null;
            try
            {
                isOutput.WriteStartElement(StringTable.GetResourceString(225266));

                string deActivationKey = string.Empty;
                string eComment = string.Empty;
                EServerErrorCode errorCode;

                // Collects the ActivationKey of each row read, so that after the main deletes one
                // extra delete can run per key; it stays empty on the history path or when no rows
                // match.
                List<string> relatedComputerlicences = new List<string>();

                // ValidateRequest turns eFieldValue into deActivationKey using the admin
                // encryption key; on failure its comment and error code go into the output, and
                // the early return still passes through finally, where the result is produced.
                if (false == QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eFieldValue, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), StringTable.GetResourceString(224920), ref deActivationKey, ref eComment, out errorCode))
                {
                    isOutput.WriteError(eComment, (int)errorCode);
                    return;
                }

                // fieldName is later placed directly into SQL text with string.Format, so only a
                // single run of word characters, optionally in square brackets, gets through:
                // "ActivationKey" and "[ActivationKey]" pass, "Key; x" and an empty name are
                // rejected before any database work.
                if (string.IsNullOrEmpty(fieldName) || !Regex.IsMatch(fieldName, @"^\[?\w+\]?$"))
                {
                    isOutput.WriteError("Invalid field name.", (int)EServerErrorCode.UnknownServerError);
                    return;
                }

                // Used only as an on/off test for webhooks per row; InvokeDeleteWebHook reads its
                // own "license_deleted" URL property when it actually sends.
                string webHookUrl = QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, StringTable.GetResourceString(224619), @"");
                // The key is first stripped of a resource-defined substring and then of every
                // non-alphanumeric character, so "AB-12 CD" becomes "AB12CD"; the key is formatted
                // into SQL text below, so this normalization must stay ahead of those statements.
                deActivationKey = CommonFunctions.StringReplace(deActivationKey, StringTable.GetResourceString(224337), @"");
                // Remove any hyphens, spaces

                deActivationKey = CommonFunctions.RemoveNonAlphaNumericCharacters(deActivationKey);

                // Obtained only after validation succeeds, so it stays null on early returns;
                // finally disposes it only when set.
                myConnection = QlmRestService.QlmLicenseServiceRest.GetConnection(qlmContext);

                string selectCommand = string.Empty;
                // historyTable picks the resource string that supplies the target of the first
                // delete statement; the second and related-key deletes run only for the live
                // table.
                if (historyTable)
                    selectCommand = StringTable.GetResourceString(224320);
                else
                    selectCommand = StringTable.GetResourceString(224299);

                // Reading rows before deleting is what lets affiliate release, webhooks and
                // related-key cleanup see the data; on the history path all of that is skipped.
                if (false == historyTable)
                {
                    qlmLicenseInfoTableAdapter = new CalneLio.LicenseInfoDsTableAdapters.qryLicenseInfoTableAdapter();
                    SqlUtils.SetAdapterConnection(qlmLicenseInfoTableAdapter.Connection, qlmContext.ConnectionString);

                    // Rows are fetched by the normalized key; an empty table skips the loop,
                    // leaving no affiliate work and no related keys.
                    licenseTable = qlmLicenseInfoTableAdapter.GetLicenseInfo(deActivationKey);
                    LogEvent(qlmContext, StringTable.GetResourceString(224287), 915, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(224920), string.Empty, string.Format(StringTable.GetResourceString(224269), deActivationKey));

                    foreach (LicenseInfoDs.qryLicenseInfoRow licenseRow in licenseTable)
                    {
                        try
                        {
                            // On a demo server, a row whose email contains a resource-defined
                            // substring stops the whole request before any delete statement runs;
                            // rows handled earlier in this loop have already had affiliate release
                            // and webhooks done, and finally still produces the result.
                            if (QlmWebService.Properties.Settings.Default.demoLicenseServer)
                            {
                                string email = string.Empty;
                                if (false == licenseRow.IsEmailNull())
                                {
                                    email = licenseRow.Email;
                                    if (email.ToLower().Contains(StringTable.GetResourceString(299867)))
                                    {
                                        isOutput.WriteError(StringTable.GetResourceString(299856), (int)EServerErrorCode.UnknownServerError);
                                        return;
                                    }
                                }
                            }

                            // Both versions are converted once here and passed to the two
                            // affiliate release calls below.
                            int majorVersion = IsConvert.ToInt32(licenseRow.MajorVersion);
                            int minorVersion = IsConvert.ToInt32(licenseRow.MinorVersion);

                            string eAffiliateID = string.Empty;

                            // Add the key to the array so we can delete any related licenses later on
                            //
                            try
                            {
                                // The key is added before any affiliate work, so a failure later
                                // in this try, which the empty catch swallows, still leaves the
                                // key queued for the related-row delete.
                                relatedComputerlicences.Add(licenseRow.ActivationKey);

                                // Affiliate or partner activation key: decrement its usage count
                                if (!licenseRow.IsAffiliateIDNull())
                                {
                                    eAffiliateID = licenseRow.AffiliateID;
                                    // Affiliate release and the webhook happen only for rows with
                                    // a non-blank AffiliateID; other rows only contribute their
                                    // key to the related list.
                                    if (!string.IsNullOrWhiteSpace(eAffiliateID))
                                    {
                                        LogEvent(qlmContext, StringTable.GetResourceString(224287), 915, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(224920), string.Empty, string.Format(StringTable.GetResourceString(300019), eAffiliateID));

                                        var licenseModel = ELicenseModel.none;
                                        if (!licenseRow.IsLicenseModelNull())
                                        {
                                            // Enum.Parse throws on a name that ELicenseModel does
                                            // not define; the empty catch below then skips this
                                            // row's release calls and webhook without reporting
                                            // anything.
                                            licenseModel = (ELicenseModel)Enum.Parse(typeof(ELicenseModel), licenseRow.LicenseModel);
                                        }

                                        // Releases the affiliate license by activation key and
                                        // license model; the second release below works by
                                        // computer ID and computer key, and the two calls run in
                                        // this order for every affiliate row.
                                        ReleaseAffiliateLicense(qlmContext, eAffiliateID, licenseRow.ProductID, majorVersion, minorVersion, licenseRow.ActivationKey, licenseModel, isOutput);

                                        string eComputerID = string.Empty;
                                        try
                                        {
                                            // Each column is read by name inside its own
                                            // try/catch, so a missing column or a failed read
                                            // leaves the value empty instead of stopping the row.
                                            if (licenseRow[StringTable.GetResourceString(299996)] != System.DBNull.Value)
                                            {
                                                eComputerID = IsConvert.ToString(licenseRow[StringTable.GetResourceString(299996)]);
                                            }
                                        }
                                        catch {}

                                        string eComputerKey = string.Empty;
                                        try
                                        {
                                            if (licenseRow[StringTable.GetResourceString(299582)] != System.DBNull.Value)
                                            {
                                                eComputerKey = IsConvert.ToString(licenseRow[StringTable.GetResourceString(299582)]);
                                            }
                                        }
                                        catch {}

                                        // eComputerID and eComputerKey may still be empty here if
                                        // their columns were null or unreadable.
                                        QlmRestService.QlmLicenseServiceRest.ReleaseAffilateKey(qlmContext, eAffiliateID, licenseRow.ProductID, majorVersion, minorVersion, eComputerID, eComputerKey, isOutput);

                                        // The webhook therefore fires only for rows that also
                                        // passed the affiliate check above, and only when the
                                        // property read before the loop is non-blank.
                                        if (!string.IsNullOrWhiteSpace(webHookUrl))
                                        {
                                            InvokeDeleteWebHook(qlmContext, licenseRow);
                                        }

                                    }
                                }
                            }
                            catch { }
                        }
                        catch (Exception eLicenseRow)
                        {
                            // Failures outside the inner try, such as the demo email check or the
                            // version conversion, are logged as event 355 and added to the output,
                            // and the loop moves on to the next row.
                            LogEvent(qlmContext, StringTable.GetResourceString(224287), 355, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(224920), string.Empty, exceptionMessage(eLicenseRow));
                            isOutput.WriteError(eLicenseRow, QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(301791)), (int)EServerErrorCode.UnknownServerError);
                        }

                    }
                }

                {
                    // This block runs for both the live and history paths once any row processing
                    // is done.
                    string sqlStatement = string.Empty;

                    bool deleted = false;
                    int numDeleted = 0;
                    // One command object is reused for every statement; only its text is replaced
                    // before each ExecuteNonQuery.
                    var cmd = ZallaTraFactory.CreateCommand(myConnection);

                    try
                    {
                        // The template combines the chosen target, the checked fieldName and the
                        // alphanumeric key; if it throws, event 360 and the failing SQL text are
                        // recorded, and the live-table statements below still run.
                        sqlStatement = string.Format(StringTable.GetResourceString(302856), selectCommand, fieldName, deActivationKey);
                        CommonFunctions.SetCommandText(cmd, sqlStatement);
                        numDeleted = cmd.ExecuteNonQuery();
                        deleted = numDeleted > 0;
                    }
                    catch (Exception eddLicense)
                    {
                        LogEvent(qlmContext, StringTable.GetResourceString(224287), 360, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(224920), string.Empty, exceptionMessage(eddLicense));
                        isOutput.WriteError(eddLicense, string.Format(QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(303070)), sqlStatement), (int)EServerErrorCode.UnknownServerError);
                    }

                    // On the live-table path, the second statement and the related-key deletes
                    // each add their affected-row counts to numDeleted.
                    if (false == historyTable)
                    {
                        try
                        {
                            // This statement uses only fieldName and the key, so it does not
                            // depend on the historyTable choice.
                            sqlStatement = string.Format(StringTable.GetResourceString(302578), fieldName, deActivationKey);

                            CommonFunctions.SetCommandText(cmd, sqlStatement);
                            numDeleted += cmd.ExecuteNonQuery();
                        }
                        catch (Exception ehtLicense)
                        {
                            string sReason = string.Format(QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(303070)), sqlStatement);
                            isOutput.WriteError(ehtLicense, sReason, (int)EServerErrorCode.UnknownServerError);
                            LogEvent(qlmContext, StringTable.GetResourceString(224287), 365, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(224920), string.Empty, sReason + exceptionMessage(ehtLicense));
                        }

                        // One delete per key collected in the loop; each failure is logged as
                        // event 366 and the loop continues with the next key.
                        foreach (string relatedKey in relatedComputerlicences)
                        {
                            try
                            {
                                // Single quotes are doubled so the key stays inside a SQL string
                                // literal, e.g. O'K becomes O''K; a null key formats as an empty
                                // string.
                                sqlStatement = string.Format(StringTable.GetResourceString(302177), StringTable.GetResourceString(302106), relatedKey?.Replace("'", "''"));
                                CommonFunctions.SetCommandText(cmd, sqlStatement);

                                numDeleted += cmd.ExecuteNonQuery();
                            }
                            catch (Exception ehtRelated)
                            {
                                string sReason = string.Format(QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(303070)), sqlStatement);
                                isOutput.WriteError(ehtRelated, sReason, (int)EServerErrorCode.UnknownServerError);
                                LogEvent(qlmContext, StringTable.GetResourceString(224287), 366, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(224920), string.Empty, sReason + exceptionMessage(ehtRelated));
                            }
                        }
                    }

                    // numDeleted adds up every statement, so success needs only one affected row
                    // anywhere: e.g. 0 from the first delete plus 2 from related keys gives 2, a
                    // success message and an audit-trail entry; a total of 0 writes an error
                    // naming fieldName and the key.
                    if (numDeleted > 0)
                    {
                        var szLicense = string.Format(QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(295424)), fieldName, deActivationKey);
                        isOutput.WriteResult(szLicense);
                        QlmRestService.QlmLicenseServiceRest.WriteAuditTrail(qlmContext, szLicense, QlmRestService.QlmLicenseServiceRest.GetCallingUser(qlmContext), QlmAuditTrailMgr.EAuditTrailIdentifier.Server_License_Deleted);
                    }
                    else
                    {
                        isOutput.WriteError(string.Format(QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(295635)), fieldName, deActivationKey), (int)EServerErrorCode.UnknownServerError);
                    }
                }
            }

            catch (Exception eUnknown)
            {
                // Catches anything not handled above, including connection failures, logs it as
                // event 370 and adds a generic error to the output.
                LogEvent(qlmContext, StringTable.GetResourceString(224287), 370, QlmLicenseLib.QlmEventType.Error,
                    StringTable.GetResourceString(224920), string.Empty,
                    exceptionMessage(eUnknown));
                isOutput.WriteError(eUnknown, QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(295589)), (int)EServerErrorCode.UnknownServerError);
            }

            finally
            {
                // Runs after success, errors and early returns alike, so the caller always
                // receives a closed result; the connection is disposed only if it was obtained.
                isOutput.WriteFullEndElement();
                result = isOutput.GetResult();

                if (myConnection != null)
                    CommonFunctions.DisposeConnection(myConnection);
            }
        }

        /// <summary>
        /// Builds a LicenseInfo from a license row and posts it to the license_deleted webhook URL.
        /// Every failure is logged as event 5355 and swallowed, so a webhook problem never stops
        /// the delete that called it.
        /// </summary>
        private static void InvokeDeleteWebHook(QlmServerHelper.QlmContext qlmContext, LicenseInfoDs.qryLicenseInfoRow row)
        {
            try
            {
                // Webhooks are skipped entirely when the webHooksEnabled property is false.
                if (!QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "webHooksEnabled", true))
                {
                    return;
                }

                // This URL, not the one DeleteLicense tested, is the target; an empty value only
                // logs event 5340.
                string url = QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "license_deleted", "");
                if (!string.IsNullOrEmpty(url))
                {
                    LogEvent(qlmContext, "QlmLicenseService", 5335, QlmEventType.Information, "InvokeDeleteWebHook", string.Empty, string.Format("Triggering license_deleted webhook: {0}", url));

                    // A new sender is built per call from server properties: logging level,
                    // maximum retries, retry interval and secret key.
                    var api = new QlmWebHookLicense(
                        qlmContext,
                        QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "loggingLevel", 3),
                        QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "webHookMaxRetries", 5),
                        QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "webHookRetryInterval", 60),
                        QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "webHookSecretKey", "WEBHOOK_SECRET_KEY_PLACEHOLDER")
                    );
                    QlmLicenseLib.LicenseInfo licenseInfo = new QlmLicenseLib.LicenseInfo();
                   
                    // Each column is copied only when it is not null, so a null column leaves the
                    // matching LicenseInfo property at its default.
                    if (!row.IsActivationKeyNull()) licenseInfo.ActivationKey = row.ActivationKey;
                    if (!row.IsSubscriptionDurationNull()) licenseInfo.Duration = row.SubscriptionDuration;
                    if (!row.IsSubscriptionExpiryDateNull()) licenseInfo.ExpiryDate = row.SubscriptionExpiryDate;
                    if (!row.IsMaintenanceRenewalDateNull()) licenseInfo.MaintenanceRenewalDate = row.MaintenanceRenewalDate; 
                    if (!row.IsFeaturesNull()) licenseInfo.Features = row.Features;
                    // An unknown license model name throws here; the catch below logs it and no
                    // webhook is sent for this row.
                    if (!row.IsLicenseModelNull()) licenseInfo.LicenseModel = (ELicenseModel)Enum.Parse(typeof(ELicenseModel), row.LicenseModel);

                     
                    if (!row.IsMajorVersionNull()) licenseInfo.MajorVersion = Convert.ToInt32(row.MajorVersion);
                    if (!row.IsMinorVersionNull()) licenseInfo.MinorVersion = Convert.ToInt32(row.MinorVersion);
                    if (!row.IsOrderIDNull()) licenseInfo.OrderID = row.OrderID;
                    if (!row.IsProductIDNull()) licenseInfo.ProductID = row.ProductID;
                    if (!row.IsReceiptIDNull()) licenseInfo.ReceiptID = row.ReceiptID;
                    // ReceiptID fills both ReceiptID and SubscriptionID in the payload.
                    if (!row.IsReceiptIDNull()) licenseInfo.SubscriptionID = row.ReceiptID;
                    if (!row.IsAffiliateIDNull()) licenseInfo.AffiliateID = row.AffiliateID;
                    if (!row.IsNumLicensesNull()) licenseInfo.NumLicenses = row.NumLicenses;
                    if (!row.IsFloatingSeatsNull()) licenseInfo.FloatingSeats = row.FloatingSeats;

                    // The event type is set last, just before sending, so the receiver sees this
                    // payload as a deletion.
                    licenseInfo.LicenseEvent = ELicenseEvent.license_deleted;
                    // Call the callback   
                    api.Invoke(url, licenseInfo);
                }
                else
                {
                    LogEvent(qlmContext, "QlmLicenseService", 5340, QlmEventType.Information, "InvokeDeleteWebHook", string.Empty, "license_deleted webhook is not configured.");

                }
            }
            catch (Exception e)
            {

                LogEvent(qlmContext, "QlmLicenseService", 5355, QlmEventType.Error, "InvokeDeleteWebHook", string.Empty, e.Message);
            }
        }
        /// <summary>
        /// Same send path as the row overload, but for a LicenseInfo the caller has already filled
        /// in; that object's LicenseEvent is overwritten, and errors are logged and swallowed here
        /// too.
        /// </summary>
        private static void InvokeDeleteWebHook(QlmServerHelper.QlmContext qlmContext, QlmLicenseLib.LicenseInfo licenseInfo)
        {
            try
            {
                if (!QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "webHooksEnabled", true))
                {
                    return;
                }

                string url = QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "license_deleted", "");
                if (!string.IsNullOrEmpty(url))
                {
                    LogEvent(qlmContext, "QlmLicenseService", 5335, QlmEventType.Information, "InvokeDeleteWebHook", string.Empty, string.Format("Triggering license_deleted webhook: {0}", url));

                    var api = new QlmWebHookLicense(
                        qlmContext,
                        QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "loggingLevel", 3),
                        QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "webHookMaxRetries", 5),
                        QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "webHookRetryInterval", 60),
                        QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "webHookSecretKey", "WEBHOOK_SECRET_KEY_PLACEHOLDER")
                    ); 


                    // This changes the caller's object, so the caller sees license_deleted in it
                    // after this call returns.
                    licenseInfo.LicenseEvent = ELicenseEvent.license_deleted;
                    // Call the callback   
                    api.Invoke(url, licenseInfo);
                }
                else
                {
                    LogEvent(qlmContext, "QlmLicenseService", 5340, QlmEventType.Information, "InvokeDeleteWebHook", string.Empty, "license_deleted webhook is not configured.");

                }
            }
            catch (Exception e)
            {

                LogEvent(qlmContext, "QlmLicenseService", 5355, QlmEventType.Error, "InvokeDeleteWebHook", string.Empty, e.Message);
            }
        }
        /// <summary>
        /// Removes history records. A licenseID of -1 selects every record of the activation key and computer ID;
        /// any other value selects by record ID.
        /// </summary>
        public static void DeleteLicenseFromHistoryTable(QlmServerHelper.QlmContext qlmContext, string eActivationKey, string computerID, int licenseID, out string result)
        {
            // Follows the same pattern as the other methods: the output element is opened here and
            // closed in finally, which also sets result.
            IsResult isOutput = new IsResult();
            try
            {
                isOutput.WriteStartElement(StringTable.GetResourceString(296233));
                string deActivationKey = string.Empty;
                string eComment = string.Empty;
                EServerErrorCode errorCode;
                // On failure the validation comment and code are written and the method returns;
                // finally still produces the result.
                if (false == QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKey, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), StringTable.GetResourceString(297196), ref deActivationKey, ref eComment, out errorCode))
                {
                    isOutput.WriteError(eComment, (int)errorCode);
                    return;
                }

                // Remove any hyphens, dashes

                deActivationKey = CommonFunctions.StringReplace(deActivationKey, StringTable.GetResourceString(307838), @"");
                // Applied after the substring removal, so the key used by both adapters holds only
                // letters and digits.
                deActivationKey = CommonFunctions.RemoveNonAlphaNumericCharacters(deActivationKey);

                // This method opens no connection of its own; each adapter is given the context's
                // connection string.
                CalneLio.LicenseKeysHistoryDsTableAdapters.LicenseKeysHistoryTableAdapter qlmLicenseKeysHistoryTableAdapter = new CalneLio.LicenseKeysHistoryDsTableAdapters.LicenseKeysHistoryTableAdapter();
                SqlUtils.SetAdapterConnection(qlmLicenseKeysHistoryTableAdapter.Connection, qlmContext.ConnectionString);

                int numDeleted = 0;

                // Was this a release request?
                //
                if (licenseID == -1)
                {
                    // Several rows may match the key and computer.
                    numDeleted = qlmLicenseKeysHistoryTableAdapter.DeleteOneRecord(deActivationKey, computerID);
                }
                else
                {
                    // Deleting by record ID ignores the key and computerID, though both still
                    // appear in the result message.
                    numDeleted = qlmLicenseKeysHistoryTableAdapter.DeleteRecordByID(licenseID);
                }

                // The keys adapter is created whether or not a history row was removed.
                CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter qlmLicenseKeysTableAdapter = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                SqlUtils.SetAdapterConnection(qlmLicenseKeysTableAdapter.Connection, qlmContext.ConnectionString);

                // We need to decrement the usage count (when a row went).
                if (numDeleted > 0)
                    qlmLicenseKeysTableAdapter.DecrementReleaseCount(deActivationKey);

                // This success message is written whether or not any row was removed; for a
                // licenseID that matches nothing, numDeleted is 0, no decrement happens, and the
                // result still reports success.
                isOutput.WriteResult(string.Format(QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(307836)), StringTable.GetResourceString(307796), deActivationKey, computerID));

            }
            catch (Exception eUnknown)
            {
                // Any failure, from the adapters or the decrement, is logged as event 2595 and
                // written as an error.
                LogEvent(qlmContext, StringTable.GetResourceString(307782), 2595, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(297196), string.Empty,
                        exceptionMessage(eUnknown));
                isOutput.WriteError(eUnknown, QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(307930)), (int)EServerErrorCode.UnknownLicenseServerError);
            }

            finally
            {
                // The result is always closed and assigned here, including after the early return
                // on a failed validation.
                isOutput.WriteFullEndElement();
                result = isOutput.GetResult();
            }

        }

        /// <summary>
        /// Delete multiple activations key licenses
        /// 
        /// </summary>
        /// <param name="fieldName">Specifies the computed key value type</param>
        /// <param name="eFieldValue">Specifies the computed key value</param>
        /// <param name="computerId">Computer ID</param>
        public static void DeleteMultipleActivationsKeyLicense(QlmServerHelper.QlmContext qlmContext, string fieldName, string eFieldValue, string computerId,
            bool historyTable, out string result)
        {
            // Forwards with an empty computerKey to DeleteMultipleActivationsKeyLicenseEx, where
            // all the work happens.
            DeleteMultipleActivationsKeyLicenseEx(qlmContext, fieldName, eFieldValue, computerId, string.Empty, historyTable, out result);
        }

        /// <summary>
        /// Delete single activation key licenses
        /// 
        /// </summary>
        /// <param name="fieldName">Specifies the computed key value type</param>
        /// <param name="eFieldValue">Specifies the computed key value</param>
        /// <param name="computerId">Computer ID</param>
        public static void DeleteSingleActivationKeyLicense(QlmServerHelper.QlmContext qlmContext, string fieldName, string eFieldValue, string computerId,
            bool historyTable, out string result)
        {
            // Makes the same forwarding call as DeleteMultipleActivationsKeyLicense, so both
            // methods behave the same.
            DeleteMultipleActivationsKeyLicenseEx(qlmContext, fieldName, eFieldValue, computerId, string.Empty, historyTable, out result);
        }

        /// <summary>
        /// Delete activation key licenses for a computer
        /// 
        /// </summary>
        /// <param name="fieldName">Specifies the computed key value type</param>
        /// <param name="eFieldValue">Specifies the computed key value</param>
        /// <param name="computerId">Computer ID</param>
        /// <param name="computerKey">Computer key</param>
        public static void DeleteMultipleActivationsKeyLicenseEx(QlmServerHelper.QlmContext qlmContext, string fieldName, string eFieldValue, string computerId,
         string computerKey, bool historyTable,
           out string result)
        {
            // Validates the request, deletes rows matching the key, computer ID and computer key,
            // releases one activation, and sends the license_deleted webhook with a LicenseInfo
            // holding just those three values.
            DbConnection myConnection = null;

            IsResult isOutput = new IsResult();

            try
            {
                isOutput.WriteStartElement(StringTable.GetResourceString(307616));
                string deActivationKey;
                string eComment;
                EServerErrorCode errorCode;

                deActivationKey = string.Empty;
                eComment = string.Empty;

                // Fails fast with the validation comment and code; no connection is opened in that
                // case, so finally has nothing to dispose.
                if (false == QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eFieldValue, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), StringTable.GetResourceString(303177), ref deActivationKey, ref eComment, out errorCode))
                {
                    isOutput.WriteError(eComment, (int)errorCode);
                    return;
                }

                // The same identifier check as in DeleteLicense; fieldName becomes a column in the
                // DELETE that WelteVik builds.
                if (string.IsNullOrEmpty(fieldName) || !Regex.IsMatch(fieldName, @"^\[?\w+\]?$"))
                {
                    isOutput.WriteError("Invalid field name.", (int)EServerErrorCode.UnknownServerError);
                    return;
                }
                // Only the resource-defined substring is removed here; non-alphanumeric characters
                // are removed further down, before the key is used.
                deActivationKey = CommonFunctions.StringReplace(deActivationKey, StringTable.GetResourceString(303111), @"");

                myConnection = QlmRestService.QlmLicenseServiceRest.GetConnection(qlmContext);

                ZallaTra.ZallaTraFactory.SqlSyntax eSqlsyntax = ZallaTra.ZallaTraFactory.SqlSyntax.Sql;
                // The sqlSyntax server property, which falls back to the application setting, is
                // compared with a resource string ignoring case; a match makes WelteVik build
                // MsAccess syntax, otherwise Sql.
                if (StrComp(QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, StringTable.GetResourceString(304185), QlmWebService.Properties.Settings.Default.sqlSyntax), StringTable.GetResourceString(304313), StringComparison.OrdinalIgnoreCase))
                {
                    eSqlsyntax = ZallaTra.ZallaTraFactory.SqlSyntax.MsAccess;
                }

                var myCommand = ZallaTraFactory.CreateCommand(myConnection);

                // Must run before the where entries below, which put the key into the statement.
                deActivationKey = CommonFunctions.RemoveNonAlphaNumericCharacters(deActivationKey);

                var sqlStatementBuilder = new WelteVik(eSqlsyntax);

                // Three where entries, all typed as NVarChar: fieldName matched to the key, then
                // the computer ID column and the computer key column, each with the same
                // resource-defined operator.
                sqlStatementBuilder.AddWhereEntry(fieldName, deActivationKey, StringTable.GetResourceString(306632), WelteVik.SqlType.SqlNVarChar);

                sqlStatementBuilder.AddWhereEntry(StringTable.GetResourceString(306616), computerId, StringTable.GetResourceString(306632), WelteVik.SqlType.SqlNVarChar);

                sqlStatementBuilder.AddWhereEntry(StringTable.GetResourceString(306628), computerKey, StringTable.GetResourceString(306632), WelteVik.SqlType.SqlNVarChar);

                // The DELETE text for the resource-named table is produced from the where entries
                // collected above.
                string sqlStatement = sqlStatementBuilder.GetDeleteSql(StringTable.GetResourceString(306646));

                CommonFunctions.SetCommandText(myCommand, sqlStatement);
                int numDeleted = myCommand.ExecuteNonQuery();

                // One activation is released for the key whatever number of rows the delete
                // removed.
                ReleaseLicenseActivations(qlmContext, deActivationKey, 1);

                // Only the key, computer ID and computer key are set; the LicenseInfo overload of
                // InvokeDeleteWebHook sends this object as it stands.
                var info = new QlmLicenseLib.LicenseInfo();
                info.ActivationKey = deActivationKey;
                info.ComputerID = computerId;
                info.ComputerKey = computerKey;

                InvokeDeleteWebHook(qlmContext, info);

                // The result names the field, the key and the computer ID but not the number of
                // rows deleted.
                isOutput.WriteResult(string.Format(QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(306686)), fieldName, deActivationKey, computerId));
            }

            catch (Exception eUnknown)
            {
                // Any exception, including a failed delete, release or webhook setup, is logged as
                // event 375 and written into the result.
                LogEvent(qlmContext, StringTable.GetResourceString(306605), 375, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(306587), string.Empty,
                        exceptionMessage(eUnknown));
                isOutput.WriteError(eUnknown, QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(306573)), (int)EServerErrorCode.UnknownLicenseServerError);
            }

            finally
            {
                // Closes the output and sets result on every path, then disposes the connection
                // when one was obtained.
                isOutput.WriteFullEndElement();
                result = isOutput.GetResult();

                if (myConnection != null)
                    CommonFunctions.DisposeConnection(myConnection);
            }

        }



    }
}
