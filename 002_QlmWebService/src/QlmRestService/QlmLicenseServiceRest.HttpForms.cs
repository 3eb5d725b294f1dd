// Written for part 002: the query-string (HTTP GET/POST) forms of five REST operations that the controllers
// call (QlmApiController, WebServiceController.KeyCreation.cs) and no file holds: GetLicenseFileHttp and the four Analytics*Http.
// Each reads its arguments from the request as its neighbours do (ParseLicenseRequest as ValidateLicenseHttp does;
// ExtractAnalyticsArguments, the is_* query fields), hands them to the operation that stands, and writes the result
// document into the reply.
using System;
using Brilanor;
using QlmLicenseLib;
using QlmServerHelper;

namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
        /// <summary>
        /// The licence file of a key for a computer (is_avkey, is_pckey, is_pcid ...): the key validated as
        /// ValidateLicenseHttp validates it, without activating it, signed unless the request says otherwise.
        /// </summary>
        public static void GetLicenseFileHttp(QlmContext qlmContext)
        {
            Microsoft.AspNetCore.Http.HttpContext context = qlmContext.HttpContext;
            bool sign = true;
            IsResult isResult = null;
            try
            {
                bool writeBOM = GetWriteBom(context);
                isResult = new IsResult(true, false, writeBOM);
                isResult.WriteStartElement("GetLicenseFile");

                string err = string.Empty;
                if (CheckLicense(isResult, out err) == false)
                {
                    isResult.WriteError(err);
                    sign = false; // not signed: the finally block closes the root
                    return;
                }

                string activationKey, computerKey, computerID, computerName, qlmVersion;
                string userData1, userData2, affiliateID, email;
                bool oaep, activateIfNeeded;
                QlmAspService.EComputerType computerType;
                int productID, majorVersion, minorVersion;
                if (ParseLicenseRequest(qlmContext, isResult,
                    out activationKey, out computerKey, out computerID, out computerName, out qlmVersion,
                    out userData1, out userData2, out affiliateID, out email,
                    out oaep, out sign, out productID, out majorVersion, out minorVersion,
                    out activateIfNeeded, out writeBOM, out computerType))
                {
                    if (string.IsNullOrEmpty(qlmVersion))
                        qlmVersion = GetServerQlmVersion(qlmContext);
                    ValidateLicenseKey2(qlmContext, ref isResult, activationKey, computerKey, computerID, computerName, qlmVersion,
                        userData1, userData2, affiliateID, email, oaep, sign, productID, majorVersion, minorVersion,
                        false, writeBOM, computerType);
                }
                else
                    sign = false; // the parse's refusal, not signed either
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, "QlmRestApi", 1293, QlmEventType.Error, "GetLicenseFileHttp", "", ex.Message);
                isResult?.WriteError(ex.Message, (int)EServerErrorCode.Unexpected_Error);
            }
            finally
            {
                if (isResult != null)
                {
                    if (sign == false)
                        isResult.WriteFullEndElement();
                    HttpContextWrite(context, isResult.GetResult());
                }
            }
        }

        public static void AnalyticsAddInstallHttp(QlmContext qlmContext)
        {
            AnalyticsHttp(qlmContext, "AnalyticsAddInstall", AnalyticsAddInstall);
        }

        public static void AnalyticsUpdateInstallHttp(QlmContext qlmContext)
        {
            AnalyticsHttp(qlmContext, "AnalyticsUpdateInstall", AnalyticsUpdateInstall);
        }

        public static void AnalyticsUpdateLastAccessedDateHttp(QlmContext qlmContext)
        {
            AnalyticsHttp(qlmContext, "AnalyticsUpdateLastAccessedDate", AnalyticsUpdateLastAccessedDate);
        }

        public static void AnalyticsRemoveInstallHttp(QlmContext qlmContext)
        {
            AnalyticsHttp(qlmContext, "AnalyticsRemoveInstall", AnalyticsRemoveInstall);
        }

        /// <summary>
        /// The analytics arguments of the query string (is_swversion, is_osversion, is_computerName, is_computerID,
        /// is_avkey, is_pckey, is_trial, is_productname, is_majorversion, is_minorversion, is_customdata1-3,
        /// is_installid) handed to the operation; its result document is the reply. The server's licence check and
        /// the analytics switch come first.
        /// </summary>
        private static void AnalyticsHttp(QlmContext qlmContext, string operation, Action<QlmContext, AnalyticsInfo, IsResult> call)
        {
            IsResult isResult = new IsResult();
            try
            {
                isResult.WriteStartElement(operation);

                string err = string.Empty;
                if (CheckLicense(isResult, out err) == false)
                {
                    isResult.WriteError(err);
                    return;
                }
                if (GetServerProperty(qlmContext, "EnableAnalytics", true) == false)
                {
                    isResult.WriteError(QlmConstants.QLMMessage_AnalyticsDisabled, (int)EServerErrorCode.RequestBlocked_OperationDisabled);
                    return;
                }

                call(qlmContext, ExtractAnalyticsArguments(qlmContext), isResult);
            }
            catch (Exception ex)
            {
                LogEvent(qlmContext, "QlmRestApi", 9276, QlmEventType.Error, operation + "Http", "", ex.Message);
                isResult.WriteError(ex.Message, 3000);
            }
            finally
            {
                isResult.WriteFullEndElement();
                HttpContextWrite(qlmContext.HttpContext, isResult.GetResult());
            }
        }
    }
}
