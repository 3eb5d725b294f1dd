/*
 * Four static service operations that answer status queries about a license key, each building one
 * result document through a Brilanor.IsResult writer. They all follow the same path. Each opens a
 * root element, checks the server's own license with CheckLicense, and passes the encrypted
 * request to ValidateRequest with the communication encryption key to get the license key. It then
 * reads the LicenseKeys table or a server property and writes either a result or an error. A
 * finally block closes the root element and copies the serialized text into response, so every
 * exit path, including early returns and caught exceptions, yields a complete document.
 */
using System;
using System.Data.Common;
using System.Xml.Serialization;
using System.ServiceModel;
using QlmLicenseLib;
using CalneLio;
using CalneLio.LicenseKeysDsTableAdapters;
using CalneLio.ActivationLogDsTableAdapters;
using Brilanor;
using System.Security.Cryptography;
using System.Data.SqlClient;
using QlmServerHelper;
using System.Data.OleDb;
using QRCoder;
using System.Dynamic;

#nullable enable
namespace QlmLicenseServer
{
#pragma warning disable SYSLIB0018
    public partial class QlmLicenseService
    {
        /// <summary>
        /// Reports whether a license key counts as activated, optionally for one computer, and
        /// writes "True" or "False" as the result value. The outcome depends on the key's row. When
        /// NumLicenses equals AvailableLicenses, the result is False. When NumLicenses is 1 or
        /// less, the stored ComputerID decides. Otherwise the generic flag or an activation-log
        /// entry for the key and computer decides. An unknown key produces an error instead of a
        /// result.
        /// </summary>
        public static void IsLicenseKeyActivated(QlmContext qlmContext, string eActivationKey, string computerID, out string response)
        {
            // The out parameter must be assigned before any exit. The finally block overwrites it
            // with the serialized result.
            response = string.Empty;
            string licenseKey = string.Empty;
            // Created outside the try so that the catch and finally blocks can still write to it
            // and close it.
            Brilanor.IsResult isResult = new Brilanor.IsResult();
            try
            {
                string errMessage;
                QlmLicenseLib.EServerErrorCode errCode;
                CalneLio.LicenseKeysDs.LicenseKeysDataTable dt;
                int iMax;
                int iUsed;
                bool bGeneric;
                CalneLio.ActivationLogDs.ActivationLogDataTable aldt;
                // Logged on entry, before any validation, so every call leaves an information
                // event even if it later fails.
                LogEvent(qlmContext, StringTable.GetResourceString(31531) /*Categories.VLSActions*/, 2085, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(31740), string.Empty, StringTable.GetResourceString(31718));

                // The root element is opened first. Every later return relies on the finally block
                // to write the matching end element.
                isResult.WriteStartElement(StringTable.GetResourceString(30741));
                // If the server's own license check fails, only the error is written. The request
                // is never decrypted or looked up.
                if (QlmRestService.QlmLicenseServiceRest.CheckLicense(isResult, out string strError) == false)
                {
                    isResult.WriteError(strError);
                    return;
                }

                errMessage = string.Empty;
                // On success this fills licenseKey through the ref parameter. On failure,
                // errMessage and errCode carry the reason into the error element.
                if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKey, QlmRestService.QlmLicenseServiceRest.GetCommunicationEncryptionKey(), StringTable.GetResourceString(31740), ref licenseKey, ref errMessage, out errCode) == false)
                {
                    isResult.WriteError(errMessage, (int)errCode);
                    return;
                }
                // The key is stripped of one resource string and then normalized so it matches the
                // stored format used by GetDataByActivationKey. If an exception occurs before this
                // point, the catch message uses the still-empty licenseKey.
                licenseKey = licenseKey.Replace(StringTable.GetResourceString(32393), "");
                licenseKey = KeyNormalizer.Normalize(licenseKey);

                LogEvent(qlmContext, StringTable.GetResourceString(31531) /*Categories.VLSActions*/, 2090, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(31740), string.Empty, StringFormatter.FormatTemplate(StringTable.GetResourceString(32391), licenseKey, computerID));

                LicenseKeysTableAdapter taLicenseKeys = new LicenseKeysTableAdapter();
                taLicenseKeys.Connection.ConnectionString = qlmContext.ConnectionString;
                // Only the first returned row is used. A null table and an empty table both fall
                // through to the unknown-key error.
                dt = taLicenseKeys.GetDataByActivationKey(licenseKey);
                if (dt != null && dt.Rows.Count > 0)
                {
                    CalneLio.LicenseKeysDs.LicenseKeysRow drKey = (CalneLio.LicenseKeysDs.LicenseKeysRow)dt.Rows[0];
                    bGeneric = false;
                    // A null GenericLicense column is treated as a non-generic key.
                    if (drKey.IsGenericLicenseNull() == false)
                    {
                        bGeneric = drKey.GenericLicense;
                    }
                    // The comparison below is between these two columns as read. For example,
                    // NumLicenses 5 and AvailableLicenses 5 give False, while 5 and 3 go on to the
                    // multi-seat checks.
                    iMax = drKey.NumLicenses;
                    iUsed = drKey.AvailableLicenses;

                    // The last-accessed date is updated for every known key before the result is
                    // decided, including keys that end up reported as False.
                    QlmRestService.QlmLicenseServiceRest.UpdateLastAccessedDate(qlmContext, licenseKey, computerID);
                    if (iMax == iUsed)
                    {
                        isResult.WriteResultEx(StringTable.GetResourceString(28637) /*Result*/, false.ToString());
                    }
                    else if (iMax <= 1)
                    {
                        // Single-seat case (NumLicenses of 1 or less, and not equal to
                        // AvailableLicenses). bGood starts False and stays False when no
                        // ComputerID is stored.
                        bool bGood = false;
                        // The column is tested through the indexer against DBNull because the
                        // typed ComputerID property throws on a null value.
                        if (drKey[StringTable.GetResourceString(102548) /*"ComputerID"*/] != DBNull.Value)
                        {
                            // An empty computerID from the caller is accepted as True once any
                            // computer is stored, without comparing.
                            if (string.IsNullOrEmpty(computerID) == false)
                            {
                                if (bGeneric == false)
                                {
                                    // This is a case-insensitive, culture-aware comparison. For
                                    // example, "PC-01" matches a stored "pc-01".
                                    bGood = (string.Compare(computerID, drKey.ComputerID, true) == 0);
                                }
                                else
                                {
                                    bGood = true;
                                }
                            }
                            else
                            {
                                bGood = true;
                            }
                            // This event is written whenever a ComputerID is stored, whatever the
                            // value of bGood.
                            LogEvent(qlmContext, StringTable.GetResourceString(31531) /*Categories.VLSActions*/, 2095, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(31740), string.Empty, StringFormatter.FormatTemplate(StringTable.GetResourceString(104416) /*"Maximum computer use has been reached for the license key : "*/, licenseKey, drKey[StringTable.GetResourceString(102548) /*"ComputerID"*/]));
                        }
                        else
                        {
                            // There is no stored computer here, so bGood remains False and the
                            // result is False.
                            LogEvent(qlmContext, StringTable.GetResourceString(31531) /*Categories.VLSActions*/, 2095, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(31740), string.Empty, StringFormatter.FormatTemplate(StringTable.GetResourceString(104346) /*"Maximum computer use withnot registered devicesID has been reached for the license key : "*/, licenseKey, computerID));
                        }
                        isResult.WriteResultEx(StringTable.GetResourceString(28637) /*Result*/, bGood.ToString());
                    }
                    else
                    {
                        // Multi-seat case. Here an activation for this computer is looked up in
                        // the ActivationLog table rather than the key's own ComputerID column.
                        bool bSame = false;
                        ActivationLogTableAdapter taActivationLog = new ActivationLogTableAdapter();
                        taActivationLog.Connection.ConnectionString = qlmContext.ConnectionString;
                        // An empty computerID is reported as activated without consulting the
                        // activation log.
                        if (string.IsNullOrEmpty(computerID))
                        {
                            bSame = true;
                            isResult.WriteResultEx(StringTable.GetResourceString(28637) /*Result*/, bSame.ToString());
                        }
                        else
                        {
                            // Rows are fetched for this exact key and computer pair. Any returned
                            // row counts as an existing activation.
                            aldt = taActivationLog.GetActivationLogInfo(licenseKey, computerID);
                            // A generic key is treated as activated for any computer, even with no
                            // log entry. In that case the activation log query above has already
                            // run.
                            if ((bGeneric == true) || (aldt != null && aldt.Count > 0))
                            {
                                bSame = true;
                                LogEvent(qlmContext, StringTable.GetResourceString(31531) /*Categories.VLSActions*/, 2105, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(31740), string.Empty, StringFormatter.FormatTemplate(StringTable.GetResourceString(104023) /*"Activation exists for the license key : "*/, licenseKey, computerID));
                            }
                            else
                            {
                                LogEvent(qlmContext, StringTable.GetResourceString(31531) /*Categories.VLSActions*/, 2110, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(31740), string.Empty, StringFormatter.FormatTemplate(StringTable.GetResourceString(104157) /*"No activation exists for the license key : "*/, licenseKey, computerID));
                            }
                        }
                        isResult.WriteResultEx(StringTable.GetResourceString(28637) /*Result*/, bSame.ToString());
                    }
                }
                else
                {
                    // The error carries the UnknownLicenseKey code, and no result element is
                    // written. The event is logged after the error is written.
                    isResult.WriteError(MessageFormatter.FormatSingle(QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(104097) /*"IsLicenseKeyActivated_UnknownLicense_UnknownLicenseKeyFormat___"*/), licenseKey), (int)QlmLicenseLib.EServerErrorCode.UnknownLicenseKey);
                    LogEvent(qlmContext, StringTable.GetResourceString(31531) /*Categories.VLSActions*/, 2115, QlmLicenseLib.QlmEventType.Information, StringTable.GetResourceString(31740), string.Empty, StringFormatter.FormatTemplate(StringTable.GetResourceString(103787) /*"License key not known : "*/, licenseKey, computerID));
                }
                return;
            }
            catch (System.Exception e)
            {
                // The message combines a resource template with the key (empty if the failure came
                // before validation) and the exception text. The caller receives the
                // UnknownEnterpriseServerError code.
                string errLog = StringFormatter.FormatTemplate(QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(103522) /*"IsLicenseKeyActivated_Unknown_UnknownError___"*/), licenseKey, ExceptionFormatter.GetExceptionText(e));
                isResult.WriteError(errLog, (int)QlmLicenseLib.EServerErrorCode.UnknownEnterpriseServerError);
                LogEvent(qlmContext, StringTable.GetResourceString(31531) /*Categories.VLSActions*/, 1805, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(31740), string.Empty, errLog);
                return;
            }
            finally
            {
                // This runs after every return and after the catch block. It closes the root
                // element and serializes it, so response always holds well-formed output.
                isResult.WriteFullEndElement();
                response = isResult.GetResult();
            }
        }

        /// <summary>
        /// Writes the AvailableLicenses value of the matching LicenseKeys row as a string result,
        /// for example "3". An unknown key produces an UnknownLicenseKey error. Only exceptions are
        /// logged; success and unknown-key outcomes leave no event.
        /// </summary>
        public static void GetRemainingActivations(QlmContext qlmContext, string eActivationKey, out string response)
        {
            response = string.Empty;
            string licenseKey = string.Empty;
            Brilanor.IsResult isResult = new Brilanor.IsResult();
            try
            {
                isResult.WriteStartElement(StringTable.GetResourceString(105194));

                string strError = string.Empty;
                if (QlmRestService.QlmLicenseServiceRest.CheckLicense(isResult, out strError) == false)
                {
                    isResult.WriteError(strError);
                    return;
                }

                string errMessage = string.Empty;
                QlmLicenseLib.EServerErrorCode errCode;
                // The same request validation as in IsLicenseKeyActivated, but with this
                // operation's own resource name. On failure, the returned message and code are
                // passed straight through.
                if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKey, QlmRestService.QlmLicenseServiceRest.GetCommunicationEncryptionKey(), StringTable.GetResourceString(104760), ref licenseKey, ref errMessage, out errCode) == false)
                {
                    isResult.WriteError(errMessage, (int)errCode);
                    return;
                }
                // Stripped and normalized as in IsLicenseKeyActivated, but the removed text comes
                // from a different resource entry.
                licenseKey = licenseKey.Replace(StringTable.GetResourceString(101375), "");
                licenseKey = KeyNormalizer.Normalize(licenseKey);

                LicenseKeysTableAdapter taLicenseKeys = new LicenseKeysTableAdapter();
                taLicenseKeys.Connection.ConnectionString = qlmContext.ConnectionString;
                // Only the first row of the lookup is read. The count is reported as stored,
                // without comparing it to NumLicenses.
                CalneLio.LicenseKeysDs.LicenseKeysDataTable dt = taLicenseKeys.GetDataByActivationKey(licenseKey);
                if (dt != null && dt.Rows.Count > 0)
                {
                    CalneLio.LicenseKeysDs.LicenseKeysRow drKey = (CalneLio.LicenseKeysDs.LicenseKeysRow)dt.Rows[0];
                    isResult.WriteResultEx(StringTable.GetResourceString(101373), drKey.AvailableLicenses.ToString());
                }
                else
                {
                    isResult.WriteError(MessageFormatter.FormatSingle(QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(101340) /*"GetRemaining_UnknownLicense_UnknownLicenseKeyFormat___"*/), licenseKey), (int)QlmLicenseLib.EServerErrorCode.UnknownLicenseKey);
                }
                return;
            }
            catch (System.Exception e)
            {
                // The caller receives UnknownEnterpriseServerError, and the event is logged with
                // Error severity and event id 1810.
                string errLog = StringFormatter.FormatTemplate(QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(101308) /*"GetRemaining_Unknown_UnknownError___"*/), licenseKey, ExceptionFormatter.GetExceptionText(e));
                isResult.WriteError(errLog, (int)QlmLicenseLib.EServerErrorCode.UnknownEnterpriseServerError);
                LogEvent(qlmContext, StringTable.GetResourceString(101278) /*Categories.VLSActions*/, 1810, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(104760), string.Empty, errLog);
                return;
            }
            finally
            {
                // This closes the root element and serializes the document on every path,
                // including the early returns above.
                isResult.WriteFullEndElement();
                response = isResult.GetResult();
            }
        }

        /// <summary>
        /// Has the same shape as GetRemainingActivations. It validates and normalizes the key,
        /// reads the first matching LicenseKeys row, and writes its AvailableLicenses value under
        /// this operation's own element and result names. An unknown key yields an
        /// UnknownLicenseKey error.
        /// </summary>
        public static void GetOrderStatus(QlmServerHelper.QlmContext qlmContext, string eActivationKey, out string response)
        {
            response = string.Empty;
            string licenseKey = string.Empty;
            Brilanor.IsResult isResult = new Brilanor.IsResult();
            try
            {
                isResult.WriteStartElement(StringTable.GetResourceString(100684));

                string strError = string.Empty;
                if (QlmRestService.QlmLicenseServiceRest.CheckLicense(isResult, out strError) == false)
                {
                    isResult.WriteError(strError);
                    return;
                }

                string errMessage = string.Empty;
                QlmLicenseLib.EServerErrorCode errCode;
                // The licenseKey extracted here feeds both the lookup and the error messages
                // below.
                if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eActivationKey, QlmRestService.QlmLicenseServiceRest.GetCommunicationEncryptionKey(), StringTable.GetResourceString(100651), ref licenseKey, ref errMessage, out errCode) == false)
                {
                    isResult.WriteError(errMessage, (int)errCode);
                    return;
                }
                licenseKey = licenseKey.Replace(StringTable.GetResourceString(100636), "");
                licenseKey = KeyNormalizer.Normalize(licenseKey);

                LicenseKeysTableAdapter taLicenseKeys = new LicenseKeysTableAdapter();
                taLicenseKeys.Connection.ConnectionString = qlmContext.ConnectionString;
                // No order table is queried. The reported value comes from the LicenseKeys row
                // alone.
                CalneLio.LicenseKeysDs.LicenseKeysDataTable dt = taLicenseKeys.GetDataByActivationKey(licenseKey);
                if (dt != null && dt.Rows.Count > 0)
                {
                    CalneLio.LicenseKeysDs.LicenseKeysRow drKey = (CalneLio.LicenseKeysDs.LicenseKeysRow)dt.Rows[0];
                    isResult.WriteResultEx(StringTable.GetResourceString(100634), drKey.AvailableLicenses.ToString());
                }
                else
                {
                    isResult.WriteError(MessageFormatter.FormatSingle(QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(100613)), licenseKey), (int)QlmLicenseLib.EServerErrorCode.UnknownLicenseKey);
                }
                return;
            }
            catch (System.Exception e)
            {
                // An exception here is also logged with event id 1810, the same id used by
                // GetRemainingActivations.
                string errLog = StringFormatter.FormatTemplate(QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(100806)), licenseKey, ExceptionFormatter.GetExceptionText(e));
                isResult.WriteError(errLog, (int)QlmLicenseLib.EServerErrorCode.UnknownEnterpriseServerError);
                LogEvent(qlmContext, StringTable.GetResourceString(102327), 1810, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(112466), string.Empty, errLog);
                return;
            }
            finally
            {
                // This closes the root element and produces the response on every path.
                isResult.WriteFullEndElement();
                response = isResult.GetResult();
            }
        }

        /// <summary>
        /// Checks whether the value extracted from the encrypted eFeature request has a server
        /// property enabled. It writes a success message when the property is enabled and an error
        /// with a dedicated feature code when it is not.
        /// </summary>
        public static void IsOperationEnabled(QlmContext qlmContext, string eFeature, out string response)
        {
            response = string.Empty;
            string licenseKey = string.Empty;
            Brilanor.IsResult isResult = new Brilanor.IsResult();
            try
            {
                isResult.WriteStartElement(StringTable.GetResourceString(113305));

                string strError = string.Empty;
                if (QlmRestService.QlmLicenseServiceRest.CheckLicense(isResult, out strError) == false)
                {
                    isResult.WriteError(strError);
                    return;
                }

                string errMessage = string.Empty;
                QlmLicenseLib.EServerErrorCode errCode;
                // The request payload is eFeature, and its decoded content lands in licenseKey.
                // Unlike the other operations, this value is neither stripped nor normalized
                // before use.
                if (QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eFeature, QlmRestService.QlmLicenseServiceRest.GetCommunicationEncryptionKey(), StringTable.GetResourceString(113283), ref licenseKey, ref errMessage, out errCode) == false)
                {
                    isResult.WriteError(errMessage, (int)errCode);
                    return;
                }

                bool bEnabled = false;
                // The last argument is the default, so a missing or unreadable property counts as
                // disabled.
                bEnabled = QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, StringTable.GetResourceString(114408), licenseKey, false);
                if (bEnabled)
                {
                    // On success a formatted message is written with WriteResult rather than a
                    // named WriteResultEx value.
                    isResult.WriteResult(MessageFormatter.FormatSingle(QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(113838)), licenseKey));
                }
                else
                {
                    // A disabled property is reported as an error with the
                    // EnterpriseRequestPOST_Feature_LicenseKeyNotEnabledForFeature code, not as a
                    // False result.
                    isResult.WriteError(MessageFormatter.FormatSingle(QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(113797)), licenseKey), (int)QlmLicenseLib.EServerErrorCode.EnterpriseRequestPOST_Feature_LicenseKeyNotEnabledForFeature);
                }
                return;
            }
            catch (System.Exception e)
            {
                // Any exception from validation or the property lookup ends here. The event is
                // logged with Error severity and event id 1050.
                string errLog = StringFormatter.FormatTemplate(QlmRestService.QlmLicenseServiceRest.GetResource(StringTable.GetResourceString(107377)), licenseKey, ExceptionFormatter.GetExceptionText(e));
                isResult.WriteError(errLog, (int)QlmLicenseLib.EServerErrorCode.UnknownEnterpriseServerError);
                LogEvent(qlmContext, StringTable.GetResourceString(107351), 1050, QlmLicenseLib.QlmEventType.Error, StringTable.GetResourceString(107333), string.Empty, errLog);
                return;
            }
            finally
            {
                // This closes the root element and copies the serialized document into response
                // after every outcome.
                isResult.WriteFullEndElement();
                response = isResult.GetResult();
            }
        }
    }
}
