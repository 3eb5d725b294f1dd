/*
 * Administrative handlers that each build an XML result document in an IsResult and hand its text
 * back through an out parameter. Each handler opens a "ZenvoTor" root element, writes a result or
 * an error inside it, and closes the element and captures the text in a finally block, so the
 * caller receives a closed document even after an early return or an exception. Handlers whose
 * input arrives encoded pass it through QlmLicenseServiceRest.ValidateRequest with the admin
 * encryption key and an operation tag, which yields the plain value used afterwards. The three
 * bulk delete handlers share one shape: an empty filter deletes every row through a table adapter,
 * while a non-empty filter is processed and placed into a delete statement run on a separate
 * connection that the finally block closes. Releasing a portal key and changing the logging level
 * also set refresh flags on QlmWebService.Global.
 */
using System;
using Brilanor;
using QLM.Internal;
using QlmLicenseLib;
using QlmRestService;
using QlmServerHelper;
using Constants = QlmServerHelper.Constants;
using CalneLio;
using CalneLio.EventLogDsTableAdapters;
using CalneLio.DbInfoDsTableAdapters;
using CalneLio.AuditTrailDsTableAdapters;
using CalneLio.ActivationAttemptsDsTableAdapters;

namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        /// <summary>
        /// Releases one portal key: after the feature gate and request validation it asks
        /// LicenseCheck to release the key remotely, and when that succeeds, or when the key is
        /// reported as not activated, it removes the key from the PortalLicenseKeys list held in
        /// DbInfo and writes the shortened list back.
        /// </summary>
        public static void ReleasePortalCAL(QlmContext qlmContext, string ePortalLicenseKey, out string result)
        {
            IsResult isResult = new IsResult();

            try
            {
                isResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

                // Feature gate: the enableRegisterLicense setting is passed along with the
                // property code, and a false answer ends the request with
                // License_ServerProxyNotEnabled before any decoding or remote call.
                if (!QlmLicenseServiceRest.GetServerProperty(qlmContext, QlmLicenseLib.Constants.ServerPropertyCodeEnableRegLicense, QlmWebService.Properties.Settings.Default.enableRegisterLicense))
                {
                    isResult.WriteError(QlmLicenseServiceRest.GetResource("strErrLicenseSvcProxyNotEnabled"), (int)EServerErrorCode.License_ServerProxyNotEnabled);
                    return;
                }

                string cPortalLicenseKey = string.Empty;
                string responseStr = string.Empty;
                EServerErrorCode eServerErrorCode;

                // Decodes ePortalLicenseKey into cPortalLicenseKey under TagReleasePortalCAL; on
                // failure responseStr and eServerErrorCode already hold the message and code that
                // go back to the caller.
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, ePortalLicenseKey, QlmLicenseServiceRest.GetAdminEncryptionKey(), QlmLicenseLib.Constants.TagReleasePortalCAL, ref cPortalLicenseKey, ref responseStr, out eServerErrorCode))
                {
                    isResult.WriteError(responseStr, (int)eServerErrorCode);
                    return;
                }

                QlmLicenseLib.QlmProxyData proxyData;
                bool submitResult;
                ILicenseInfo licenseInfo;

                // The proxy data is assembled from seven application settings and attached before
                // the remote call, so the outbound request uses the configured proxy user, domain,
                // password, host and port.
                LicenseCheck licenseCheck =
                    new LicenseCheck(false, false, false);
                licenseCheck.ProxyData = (proxyData = new QlmProxyData(QlmWebService.Properties.Settings.Default.useProxy, QlmWebService.Properties.Settings.Default.proxyUser, QlmWebService.Properties.Settings.Default.proxyDomain, QlmWebService.Properties.Settings.Default.proxyPwd, QlmWebService.Properties.Settings.Default.useProxyHost, QlmWebService.Properties.Settings.Default.proxyHost, QlmWebService.Properties.Settings.Default.proxyPort));

                submitResult = licenseCheck.ReleasePortalCAL(cPortalLicenseKey, string.Empty, out responseStr, out licenseInfo);

                // Besides a successful release, the two not-activated codes also lead to local
                // removal, so a key that is not activated on the remote side is still taken off
                // the local list; any other failure returns the remote response text as
                // License_InvalidActivation.
                if (submitResult || licenseInfo.ServerErrorCode == EServerErrorCode.License_NotActivatedOnServer || licenseInfo.ServerErrorCode == EServerErrorCode.License_Release_NotActivated)
                {
                    DbInfoTableAdapter dbInfoTableAdapter = new DbInfoTableAdapter();
                    // The adapter must be pointed at this context's connection string before
                    // RegisterPortalCALs runs against it below.
                    ZallaTra.ZallaTraFactory.SetConnection(dbInfoTableAdapter.Connection, qlmContext.ConnectionString);
                    DbInfoDs.DbInfoRow dbInfoRow = QlmLicenseServiceRest.GetDbInfo(qlmContext);
                    string cPortalLicenseKeys = dbInfoRow.PortalLicenseKeys;
                    // RemovePortalKey returns the stored list without cPortalLicenseKey; the
                    // reduced list is what gets saved.
                    cPortalLicenseKeys = QlmServerUtils.QlmPortalUtils.RemovePortalKey(cPortalLicenseKeys, cPortalLicenseKey);

                    // A return of zero means no DbInfo row took the new list, which is reported as
                    // an error naming the key.
                    int dbResult = dbInfoTableAdapter.RegisterPortalCALs(cPortalLicenseKeys, 0L);

                    if (dbResult == 0)
                    {
                        isResult.WriteError(IsBase.IsObj.FormatString("strErrLicenseSvcDelphiError", cPortalLicenseKey), (int)EServerErrorCode.License_InvalidActivation);
                    }
                    else
                    {
                        // RefreshServerInfo is raised only after the list was stored, so cached
                        // server information is reloaded with the reduced key set.
                        QlmWebService.Global.RefreshServerInfo = true;
                        isResult.WriteResult(IsBase.IsObj.FormatString("strMsgLicenseSvcReleasePortalOk", cPortalLicenseKey));
                    }
                }
                else
                {
                    isResult.WriteError(responseStr, (int)EServerErrorCode.License_InvalidActivation);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged under the release tag as the admin user with the full
                // message chain, and the same chain is returned with Error_Unknown.
                LogEvent(qlmContext, QlmLicenseLib.Constants.TagReleasePortalCAL, 2265, QlmEventType.Error, QlmLicenseLib.Constants.StrAdminUsr, string.Empty, Utils.GetAllMessages(ex));
                isResult.WriteError(Utils.GetAllMessages(ex), (int)EServerErrorCode.Error_Unknown);
            }
            finally
            {
                // Runs on every path, including the early returns above, so the root element is
                // always closed before the text is read into result.
                isResult.WriteFullEndElement();
                result = isResult.GetResult();
            }
        }

        /// <summary>
        /// Stores a new logging level in DbInfo without request validation; the value is written as
        /// given, with no range check in this method.
        /// </summary>
        public static void UpdateLoggingLevel(QlmContext qlmContext, int loggingLevel, out string result)
        {
            IsResult isResult = new IsResult();

            try
            {

                isResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

                DbInfoTableAdapter dbInfoTableAdapter = new DbInfoTableAdapter();
                ZallaTra.ZallaTraFactory.SetConnection(dbInfoTableAdapter.Connection, qlmContext.ConnectionString);
                // Exactly one updated row counts as success; zero rows, or more than one, is
                // reported as UpdateFailed and leaves the in-memory level unchanged.
                int dbResult = dbInfoTableAdapter.UpdateLoggingLevel(loggingLevel);
                if (dbResult != 1)
                {
                    isResult.WriteError(String.Format("strErrLicenseSvcDelphiError", loggingLevel), (int)EServerErrorCode.UpdateFailed);
                }
                else
                {
                    // Copies the new level into the static QlmDbUtils.loggingLevel so code reading
                    // that field picks it up without a database read.
                    QlmServerUtils.QlmDbUtils.loggingLevel = loggingLevel;
                    QlmWebService.Global.RefreshServerInfo = true;
                    isResult.WriteResult(String.Format("strMsgLicenseSvcSetLogging", loggingLevel));
                }
                // Raised after both branches, so a refresh of the logging level is requested even
                // when the update failed; it is skipped only when an exception jumps to the catch.
                QlmWebService.Global.RefreshLoggingLevel = true;
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, Constants.TagUpdateLoggingLevel, 1945, QlmEventType.Error, Constants.StrAdminUsr, String.Empty, Utils.GetAllMessages(ex));
                isResult.WriteError(Utils.GetAllMessages(ex), (int)EServerErrorCode.Error_Unknown);
            }
            finally
            {
                isResult.WriteFullEndElement();
                result = isResult.GetResult();
            }
        }

        /// <summary>
        /// Deletes event log rows, all of them when the decoded filter is empty, otherwise only
        /// those matching it; the number of deleted rows is reported in the result.
        /// </summary>
        public static void DeleteEvents(QlmContext qlmContext, string eFilter, out string response)
        {
            string filter = String.Empty;
            response = String.Empty;

            IsResult isResult = new IsResult();
            // Declared outside the try so the finally block can close it; it stays null when the
            // delete-all path is taken.
            System.Data.Common.DbConnection cn = null;

            try
            {
                isResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

                string errMsg = String.Empty;
                // CheckLicense runs before the request is decoded; a failure writes errMsg without
                // an error code and returns.
                if (!QlmLicenseServiceRest.CheckLicense(isResult, out errMsg))
                {
                    isResult.WriteError(errMsg);
                    return;
                }

                string responseStr = String.Empty;
                EServerErrorCode eServerErrorCode;

                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eFilter, QlmLicenseServiceRest.GetAdminEncryptionKey(), QlmLicenseLib.Constants.TagClearEvents, ref filter, ref responseStr, out eServerErrorCode))
                {
                    isResult.WriteError(responseStr, (int)eServerErrorCode);
                    return;
                }
               
                EventLogTableAdapter dataAdapter = new EventLogTableAdapter();
                ZallaTra.ZallaTraFactory.SetConnection(dataAdapter.Connection, qlmContext.ConnectionString);
                
                int rowsAffected;
                // An empty decoded filter, or an empty eFilter that decodes to empty, removes
                // every event through the adapter's DeleteAllEvents.
                if (String.IsNullOrEmpty(filter))
                {
                    rowsAffected = dataAdapter.DeleteAllEvents();

                }
                else
                {
                    rowsAffected = 0;
                    // The filtered path runs its own command on a connection from GetConnection
                    // rather than the adapter's connection.
                    cn = QlmLicenseServiceRest.GetConnection(qlmContext);
                    System.Data.Common.DbCommand cm = ZallaTra.ZallaTraFactory.CreateCommand(cn);
                    try
                    {
                        // ProcessFilter applies the safeLiteral and fixDateFormat settings to the
                        // filter; an empty return means it was rejected, with the reason in
                        // responseStr, and rowsAffected then stays at zero.
                        filter = ZallaTra.IsDbUtils.ProcessFilter(filter, QlmWebService.Properties.Settings.Default.safeLiteral, QlmWebService.Properties.Settings.Default.fixDateFormat, out responseStr);
                        if (String.IsNullOrEmpty(filter))
                        {
                            isResult.WriteError(responseStr, (int)EServerErrorCode.License_Deactivate_InvalidSerialNumber);
                        }
                        else
                        {
                            ZallaTra.IsDbUtils.SetCommandText(cm, string.Format("delete from EventLog where {0}", filter));
                            rowsAffected = cm.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures in the filtered delete are logged here and not rethrown, so
                        // control continues to the result line below with rowsAffected as it
                        // stood.
                        LogEvent(qlmContext, Constants.TagClearEvents, 5480, QlmEventType.Error, QlmLicenseLib.Constants.StrAdminUsr, String.Empty, Utils.GetAllMessages(ex));
                    }
                }

                // Reports the deleted row count through the resource text; for example 12 deleted
                // rows gives the success message with 12 in its placeholder.
                isResult.WriteResult(IsBase.IsObj.FormatString(QlmLicenseServiceRest.GetResource("strLicSvcDeleteEventsOk"), rowsAffected));
            }
            catch (Exception ex)
            {
                string errMsg = IsBase.IsObj.FormatString(QlmLicenseServiceRest.GetResource("strErrLicSvcDeleteEvents"), Utils.GetAllMessages(ex));
                LogEvent(qlmContext, Constants.TagClearEvents, 485, QlmEventType.Error, QlmLicenseLib.Constants.StrAdminUsr, string.Empty, Utils.GetAllMessages(ex));
                isResult.WriteError(errMsg, (int)EServerErrorCode.Error_Unknown);
            }
            finally
            {
                // Closes the connection opened for the filtered delete before the document is
                // finished; cn is null when no filtered delete ran.
                ZallaTra.ZallaTraFactory.CloseConnection(cn);
                isResult.WriteFullEndElement();
                response = isResult.GetResult();
            }
        }

        /// <summary>
        /// Same flow as DeleteEvents, applied to the AuditTrail table and logged under the
        /// notifications tag.
        /// </summary>
        public static void DeleteAuditTrail(QlmContext qlmContext, string eFilter, out string response)
        {
            string filter = String.Empty;
            response = String.Empty;

            IsResult isResult = new IsResult();
            System.Data.Common.DbConnection cn = null;

            try
            {
                isResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

                string errMsg = String.Empty;
                if (!QlmLicenseServiceRest.CheckLicense(isResult, out errMsg))
                {
                    isResult.WriteError(errMsg);
                    return;
                }

                string responseStr = String.Empty;
                EServerErrorCode eServerErrorCode;

                // The filter is decoded under TagClearNotifications, so the request must have been
                // built with that tag.
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eFilter, QlmLicenseServiceRest.GetAdminEncryptionKey(), QlmLicenseLib.Constants.TagClearNotifications, ref filter, ref responseStr, out eServerErrorCode))
                {
                    isResult.WriteError(responseStr, (int)eServerErrorCode);
                    return;
                }

                AuditTrailTableAdapter dataAdapter = new AuditTrailTableAdapter();
                ZallaTra.ZallaTraFactory.SetConnection(dataAdapter.Connection, qlmContext.ConnectionString);

                int rowsAffected;
                // An empty filter clears the whole AuditTrail table through the adapter's
                // DeleteAll.
                if (String.IsNullOrEmpty(filter))
                {
                    rowsAffected = dataAdapter.DeleteAll();
                }
                else
                {
                    rowsAffected = 0;
                    cn = QlmLicenseServiceRest.GetConnection(qlmContext);
                    System.Data.Common.DbCommand cm = ZallaTra.ZallaTraFactory.CreateCommand(cn);
                    try
                    {
                        // Rejection by ProcessFilter writes responseStr as the error and runs no
                        // delete.
                        filter = ZallaTra.IsDbUtils.ProcessFilter(filter, QlmWebService.Properties.Settings.Default.safeLiteral, QlmWebService.Properties.Settings.Default.fixDateFormat, out responseStr);
                        if (String.IsNullOrEmpty(filter))
                        {
                            isResult.WriteError(responseStr, (int)EServerErrorCode.License_Deactivate_InvalidSerialNumber);
                        }
                        else
                        {
                            ZallaTra.IsDbUtils.SetCommandText(cm, string.Format("delete from AuditTrail where {0}", filter));
                            rowsAffected = cm.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        LogEvent(qlmContext, Constants.TagClearNotifications, 5525, QlmEventType.Error, QlmLicenseLib.Constants.StrAdminUsr, String.Empty, Utils.GetAllMessages(ex));
                    }
                }
                // Reports the deleted row count, which is zero when the filter was rejected or the
                // delete failed.
                isResult.WriteResult(IsBase.IsObj.FormatString(QlmLicenseServiceRest.GetResource("strLicSvcDeleteNotificationsOk"), rowsAffected));

            }
            catch (Exception ex)
            {
                string errMsg = IsBase.IsObj.FormatString(QlmLicenseServiceRest.GetResource("strErrLicSvcDeleteNotifications"), Utils.GetAllMessages(ex));
                LogEvent(qlmContext, Constants.TagClearNotifications, 5530, QlmEventType.Error, QlmLicenseLib.Constants.StrAdminUsr, string.Empty, Utils.GetAllMessages(ex));
                isResult.WriteError(errMsg, (int)EServerErrorCode.Error_Unknown);
            }
            finally
            {
                // Closes the separate connection, which was opened only when a non-empty filter
                // reached the else branch.
                ZallaTra.ZallaTraFactory.CloseConnection(cn);
                isResult.WriteFullEndElement();
                response = isResult.GetResult();
            }
        }

        /// <summary>
        /// Same flow as the other bulk deletes, applied to ActivationAttempts; here a failure of
        /// the filtered delete is also written into the document as an error.
        /// </summary>
        public static void DeleteActivationAttempts(QlmContext qlmContext, string eFilter, out string response)
        {
            // Declared at method scope and set to zero, so the count reported at the end is zero
            // unless one of the deletes completes.
            int rowsAffected = 0;

            string filter = String.Empty;
            response = String.Empty;

            IsResult isResult = new IsResult();
            System.Data.Common.DbConnection cn = null;

            try
            {
                isResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

                string errMsg = String.Empty;
                if (!QlmLicenseServiceRest.CheckLicense(isResult, out errMsg))
                {
                    isResult.WriteError(errMsg);
                    return;
                }

                string responseStr = String.Empty;
                EServerErrorCode eServerErrorCode;

                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eFilter, QlmLicenseServiceRest.GetAdminEncryptionKey(), QlmLicenseLib.Constants.TagClearRegistrationAttempts, ref filter, ref responseStr, out eServerErrorCode))
                {
                    isResult.WriteError(responseStr, (int)eServerErrorCode);
                    return;
                }

                ActivationAttemptsTableAdapter dataAdapter = new ActivationAttemptsTableAdapter();
                ZallaTra.ZallaTraFactory.SetConnection(dataAdapter.Connection, qlmContext.ConnectionString);

                if (String.IsNullOrEmpty(filter))
                {
                    rowsAffected = dataAdapter.DeleteAll();
                }
                else
                {
                    // A filtered delete opens its own connection; the finally block closes it.
                    cn = QlmLicenseServiceRest.GetConnection(qlmContext);
                    System.Data.Common.DbCommand cm = ZallaTra.ZallaTraFactory.CreateCommand(cn);
                    string sql = string.Empty;
                    try
                    {
                        filter = ZallaTra.IsDbUtils.ProcessFilter(filter, QlmWebService.Properties.Settings.Default.safeLiteral, QlmWebService.Properties.Settings.Default.fixDateFormat, out responseStr);
                        if (String.IsNullOrEmpty(filter))
                        {
                            isResult.WriteError(responseStr, (int)EServerErrorCode.License_Deactivate_InvalidSerialNumber);
                        }
                        else
                        {
                            // The statement is built with IsBase.IsObj.FormatString, with the
                            // processed filter in place of {0} after the where keyword.
                            sql = IsBase.IsObj.FormatString("delete from ActivationAttempts where {0}", filter);
                            ZallaTra.IsDbUtils.SetCommandText(cm, sql);
                            rowsAffected = cm.ExecuteNonQuery();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Unlike the other two bulk handlers, this inner catch logs and also
                        // writes an error carrying the exception and License_InvalidActivation;
                        // execution then continues to the result line.
                        LogEvent(qlmContext, Constants.TagClearRegistrationAttempts, 6215, QlmEventType.Error, QlmLicenseLib.Constants.StrAdminUsr, String.Empty, Utils.GetAllMessages(ex));
                        isResult.WriteError(ex,IsBase.IsObj.FormatString(QlmLicenseServiceRest.GetResource("strErrLicSvcDeleteActivationAttempts"), Utils.GetAllMessages(ex)),(int)EServerErrorCode.License_InvalidActivation);
                    }
                }

                // Reached after the inner catch as well, so the count written here is the one left
                // when the filtered delete stopped.
                isResult.WriteResult(IsBase.IsObj.FormatString(QlmLicenseServiceRest.GetResource("strLicSvcDeleteActivationAttemptsOk"), rowsAffected));
            }
            catch (Exception ex)
            {
                string errMsg = IsBase.IsObj.FormatString(QlmLicenseServiceRest.GetResource("strErrLicSvcDeleteActivationAttempts"), Utils.GetAllMessages(ex));
                LogEvent(qlmContext, Constants.TagClearRegistrationAttempts, 1125, QlmEventType.Error, QlmLicenseLib.Constants.StrAdminUsr, String.Empty, Utils.GetAllMessages(ex));
                isResult.WriteError(errMsg, (int)EServerErrorCode.Error_Unknown);

            }
            finally
            {
                ZallaTra.ZallaTraFactory.CloseConnection(cn);
                isResult.WriteFullEndElement();
                response = isResult.GetResult();
            }
        }

        /// <summary>
        /// Removes one activation attempt by its numeric ID, decoded from eID; a missing row is
        /// reported as a result message, not as an error.
        /// </summary>
        public static void DeleteActivationAttempt(QlmContext qlmContext, string eID, out string response)
        {
            string id = string.Empty;
            response = string.Empty;

            IsResult isResult = new IsResult();

            try
            {
                isResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

                string errMsg = String.Empty;
                if (!QlmLicenseServiceRest.CheckLicense(isResult, out errMsg))
                {
                    isResult.WriteError(errMsg);
                    return;
                }

                string readId = string.Empty;
                EServerErrorCode eServerErrorCode;
                // errMsg is reused as the response buffer for ValidateRequest, so a failed decode
                // returns the validation message with its code.
                if (!QlmLicenseServiceRest.ValidateRequest(qlmContext, eID, QlmLicenseServiceRest.GetAdminEncryptionKey(), QlmLicenseLib.Constants.TagRemoveRegistrationAttempt, ref readId, ref errMsg, out eServerErrorCode))
                {
                    isResult.WriteError(errMsg, (int)eServerErrorCode);
                    return;
                }

                // The decoded text is turned into an int; for example a decoded "42" targets the
                // row with ID 42.
                int iId = Utils.StrToInt(readId);

                ActivationAttemptsTableAdapter dataAdapter = new ActivationAttemptsTableAdapter();
                ZallaTra.ZallaTraFactory.SetConnection(dataAdapter.Connection, qlmContext.ConnectionString);

                // DeleteByID returns the number of rows removed for that ID.
                int rowsAffected = dataAdapter.DeleteByID(iId);
                // No matching row gives a not-found warning written with WriteResult, so the
                // caller receives a result element, not an error, for an ID that was already gone.
                if (rowsAffected < 1)
                {
                    isResult.WriteResult(String.Format(QlmLicenseServiceRest.GetResource("strWarnLicSvcActivationAttemptNotFound")));
                }
                else
                {
                    isResult.WriteResult(IsBase.IsObj.FormatString(QlmLicenseServiceRest.GetResource("strLicSvcDeleteActivationAttemptOk"), rowsAffected, iId));
                }
            }
            catch (Exception ex)
            {
                string errMsg = IsBase.IsObj.FormatString(QlmLicenseServiceRest.GetResource("strErrLicSvcDeleteActivationAttempt"), Utils.GetAllMessages(ex));
                LogEvent(qlmContext, Constants.TagRemoveRegistrationAttempt, 5595, QlmEventType.Error, QlmLicenseLib.Constants.StrAdminUsr, String.Empty, Utils.GetAllMessages(ex));
                isResult.WriteError(errMsg, (int)EServerErrorCode.Error_Unknown);
            }
            finally
            {
                // No connection is opened by hand in this handler, so the finally block only
                // closes the root and captures the response text.
                isResult.WriteFullEndElement();
                response = isResult.GetResult();
            }
        }


    }

}
