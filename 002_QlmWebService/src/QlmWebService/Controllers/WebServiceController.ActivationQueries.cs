/*
 * Serves query-style operations of the licensing web service: SOAP handlers that take one request
 * out of an envelope and return a filled response envelope, and three public HTTP actions routed
 * for both GET and POST. Every SOAP handler follows the same order. It creates the response
 * envelope and its typed response object, seeds output locals, validates the envelope, reads the
 * request member, calls QlmLicenseService or QlmLicenseServiceRest with the shared qlmContext
 * field, and copies the outputs into the response in a finally block. Exceptions raised inside the
 * try are logged through QlmWebServiceHelper.WriteEventLog with an event number per operation and
 * are not rethrown, so each SOAP handler still answers with Ok. The HTTP actions call
 * EnsureContextInitialized first and return an EmptyResult, so any reply body comes from what is
 * written to the HTTP response directly.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using SOAP.Model;
using System;
using System.Collections.Specialized;
using QlmLicenseLib;
using QlmWebService.Model;
using QlmLicenseServer;
using QlmServerUtils;
using QlmRestService;
using QlmWebService.Model.SOAP;
using DownloadProductsRequest = QlmWebService.Model.SOAP.DownloadProductsRequest;
using DownloadProductsResponse = QlmWebService.Model.SOAP.DownloadProductsResponse;
using DownloadQueriesRequest = QlmWebService.Model.SOAP.DownloadQueriesRequest;
using DownloadQueriesResponse = QlmWebService.Model.SOAP.DownloadQueriesResponse;
using DownloadQueriesExRequest = QlmWebService.Model.SOAP.DownloadQueriesExRequest;
using DownloadQueriesExResponse = QlmWebService.Model.SOAP.DownloadQueriesExResponse;
using DownloadServerPropertiesRequest = QlmWebService.Model.SOAP.DownloadServerPropertiesRequest;
using DownloadServerPropertiesResponse = QlmWebService.Model.SOAP.DownloadServerPropertiesResponse;
using DownloadUserAccountsRequest = QlmWebService.Model.SOAP.DownloadUserAccountsRequest;
using DownloadUserAccountsResponse = QlmWebService.Model.SOAP.DownloadUserAccountsResponse;
using DownloadVendorsRequest = QlmWebService.Model.SOAP.DownloadVendorsRequest;
using DownloadVendorsResponse = QlmWebService.Model.SOAP.DownloadVendorsResponse;
using GetActivatedSystemsRequest = QlmWebService.Model.SOAP.GetActivatedSystemsRequest;
using GetActivatedSystemsResponse = QlmWebService.Model.SOAP.GetActivatedSystemsResponse;
using GetActivationAttemptsSchemaRequest = QlmWebService.Model.SOAP.GetActivationAttemptsSchemaRequest;
using GetActivationAttemptsSchemaResponse = QlmWebService.Model.SOAP.GetActivationAttemptsSchemaResponse;
using GetActivationKeyFromLegacyKeyRequest = QlmWebService.Model.SOAP.GetActivationKeyFromLegacyKeyRequest;
using GetActivationKeyFromLegacyKeyResponse = QlmWebService.Model.SOAP.GetActivationKeyFromLegacyKeyResponse;
using GetActivationKeyFromOrderRequest = QlmWebService.Model.SOAP.GetActivationKeyFromOrderRequest;
using GetActivationKeyFromOrderResponse = QlmWebService.Model.SOAP.GetActivationKeyFromOrderResponse;
using GetActivationKeyFromUserDataRequest = QlmWebService.Model.SOAP.GetActivationKeyFromUserDataRequest;
using GetActivationKeyFromUserDataResponse = QlmWebService.Model.SOAP.GetActivationKeyFromUserDataResponse;
using GetActivationLogRequest = QlmWebService.Model.SOAP.GetActivationLogRequest;
using GetActivationLogResponse = QlmWebService.Model.SOAP.GetActivationLogResponse;
using GetActivationLogLicenseInfoRequest = QlmWebService.Model.SOAP.GetActivationLogLicenseInfoRequest;
using GetActivationLogLicenseInfoResponse = QlmWebService.Model.SOAP.GetActivationLogLicenseInfoResponse;
using GetActivationLogSchemaRequest = QlmWebService.Model.SOAP.GetActivationLogSchemaRequest;
using GetActivationLogSchemaResponse = QlmWebService.Model.SOAP.GetActivationLogSchemaResponse;
using GetAnalyticsInfoRequest = QlmWebService.Model.SOAP.GetAnalyticsInfoRequest;
using GetAnalyticsInfoResponse = QlmWebService.Model.SOAP.GetAnalyticsInfoResponse;
using GetAnalyticsInstallsSchemaRequest = QlmWebService.Model.SOAP.GetAnalyticsInstallsSchemaRequest;
using GetAnalyticsInstallsSchemaResponse = QlmWebService.Model.SOAP.GetAnalyticsInstallsSchemaResponse;
using GetAuditTrailSchemaRequest = QlmWebService.Model.SOAP.GetAuditTrailSchemaRequest;
using GetAuditTrailSchemaResponse = QlmWebService.Model.SOAP.GetAuditTrailSchemaResponse;
using GetBannedEmailProvidersRequest = QlmWebService.Model.SOAP.GetBannedEmailProvidersRequest;
using GetBannedEmailProvidersResponse = QlmWebService.Model.SOAP.GetBannedEmailProvidersResponse;
using GetCompressedDataSetRequest = QlmWebService.Model.SOAP.GetCompressedDataSetRequest;
using GetCompressedDataSetResponse = QlmWebService.Model.SOAP.GetCompressedDataSetResponse;
using GetCompressedDataSetExRequest = QlmWebService.Model.SOAP.GetCompressedDataSetExRequest;
using GetCompressedDataSetExResponse = QlmWebService.Model.SOAP.GetCompressedDataSetExResponse;
using GetCustomersEmailsRequest = QlmWebService.Model.SOAP.GetCustomersEmailsRequest;
using GetCustomersEmailsResponse = QlmWebService.Model.SOAP.GetCustomersEmailsResponse;
using GetCustomersInfoRequest = QlmWebService.Model.SOAP.GetCustomersInfoRequest;
using GetCustomersInfoResponse = QlmWebService.Model.SOAP.GetCustomersInfoResponse;
using GetCustomersSchemaRequest = QlmWebService.Model.SOAP.GetCustomersSchemaRequest;
using GetCustomersSchemaResponse = QlmWebService.Model.SOAP.GetCustomersSchemaResponse;
using GetDashboardInfoRequest = QlmWebService.Model.SOAP.GetDashboardInfoRequest;
using GetDashboardInfoResponse = QlmWebService.Model.SOAP.GetDashboardInfoResponse;

namespace QlmWebService.Controllers
{
    public partial class WebServiceController : SOAPControllerBase
    {
        /*
         * DownloadProducts
         */
        private IActionResult DownloadProducts(SOAPRequestEnvelope soapRequestEnvelope)
        {
            // Built before the try and outside its catch. An exception while creating the envelope
            // reaches the caller instead of being logged. Once the typed response object is
            // attached, the finally block can fill its fields without a null check.
            SOAPResponseEnvelope soapResponseEnvelope = CreateSOAPResponseEnvelope();
            soapResponseEnvelope.Body.DownloadProductsResponse = new DownloadProductsResponse();

            // The outputs are declared outside the try so the finally block can still read them.
            // Each starts at the value the response will carry if the service never assigns it,
            // here String.Empty for both strings.
            string result = String.Empty;
            string markedXml = String.Empty;
            // new DateTime() equals DateTime.MinValue (0001-01-01 00:00:00). It goes to the
            // service by ref, so the service receives MinValue as input and may replace it. If the
            // service throws first, lastProductUpdate is sent as MinValue.
            DateTime lastProductUpdate = new DateTime();

            // Validation, request lookup and the service call share one try. An exception from any
            // of them skips the remaining steps, is logged, and still leads to a 200 answer built
            // from whatever the outputs hold at that moment.
            try
            {
                // validate envelope
                QlmWebServiceHelper.IsEnvelopeValid(soapRequestEnvelope);

                // get request
                DownloadProductsRequest request = soapRequestEnvelope.Body.DownloadProducts;

                // do work
                QlmLicenseService.DownloadProducts(qlmContext, request.eRequest, ref lastProductUpdate, ref markedXml, out result);

            }
            catch (Exception ex)
            {
                // Only ex.Message is recorded, with source WebServiceController, event 1500 and
                // the operation name. The exception is swallowed here, so the client receives no
                // exception, only the response fields as they stand.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1500, QlmEventType.Error, "DownloadProducts", String.Empty, ex.Message);
            }
            finally
            {
                // Runs on success and failure alike. Both result (out) and markedXml (ref) are
                // passed by reference, so a value the service wrote before throwing is still sent.
                // Otherwise the initial String.Empty is sent.
                soapResponseEnvelope.Body.DownloadProductsResponse.result = result;
                soapResponseEnvelope.Body.DownloadProductsResponse.lastProductUpdate = lastProductUpdate;
                soapResponseEnvelope.Body.DownloadProductsResponse.eDataSet = markedXml;
            }

            // Every path reaches this return, so the answer is a 200 with the envelope serialized
            // by the configured output formatter, whether or not the operation succeeded.
            return Ok(soapResponseEnvelope);
        }

        /*
         * DownloadQueries
         */
        private IActionResult DownloadQueries(SOAPRequestEnvelope soapRequestEnvelope)
        {
            // Same envelope-first layout as DownloadProducts. This operation has no timestamp
            // output, so only result and eDataSet are filled.
            SOAPResponseEnvelope soapResponseEnvelope = CreateSOAPResponseEnvelope();
            soapResponseEnvelope.Body.DownloadQueriesResponse = new DownloadQueriesResponse();

            string result = String.Empty;
            // markedXml is passed by ref, so the service sees the initial String.Empty as input
            // and may overwrite it with its own text.
            string markedXml = String.Empty;

            try
            {
                // validate envelope
                QlmWebServiceHelper.IsEnvelopeValid(soapRequestEnvelope);

                // get request
                DownloadQueriesRequest request = soapRequestEnvelope.Body.DownloadQueries;

                // do work
                QlmLicenseService.DownloadQueries(qlmContext, request.eRequest, ref markedXml, out result);

            }
            catch (Exception ex)
            {
                // Event 1505 keeps this operation's failures apart in the event log from
                // DownloadProducts (1500) and DownloadQueriesEx (1510).
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1505, QlmEventType.Error, "DownloadQueries", String.Empty, ex.Message);
            }
            finally
            {
                // If the service threw before writing anything, both fields go out as
                // String.Empty.
                soapResponseEnvelope.Body.DownloadQueriesResponse.result = result;
                soapResponseEnvelope.Body.DownloadQueriesResponse.eDataSet = markedXml;
            }

            // The 200 answer is returned after the finally has filled the response, including
            // after a logged failure.
            return Ok(soapResponseEnvelope);
        }

        /*
         * DownloadQueriesEx
         */
        private IActionResult DownloadQueriesEx(SOAPRequestEnvelope soapRequestEnvelope)
        {
            // Same sequence as DownloadQueries, plus a timestamp output that the service can read
            // and replace.
            SOAPResponseEnvelope soapResponseEnvelope = CreateSOAPResponseEnvelope();
            soapResponseEnvelope.Body.DownloadQueriesExResponse = new DownloadQueriesExResponse();

            string result = String.Empty;
            string markedXml = String.Empty;
            // Like lastProductUpdate, it starts at DateTime.MinValue and reaches the service by
            // ref. The Ex variant differs from DownloadQueries by this value, which is returned as
            // lastQueriesUpdate.
            DateTime lastQueriesUpdate = new DateTime();

            try
            {
                // validate envelope
                QlmWebServiceHelper.IsEnvelopeValid(soapRequestEnvelope);

                // get request
                DownloadQueriesExRequest request = soapRequestEnvelope.Body.DownloadQueriesEx;

                // do work
                QlmLicenseService.DownloadQueriesEx(qlmContext, request.eRequest, ref lastQueriesUpdate, ref markedXml, out result);

            }
            catch (Exception ex)
            {
                // Logged as event 1510 under the name DownloadQueriesEx.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1510, QlmEventType.Error, "DownloadQueriesEx", String.Empty, ex.Message);
            }
            finally
            {
                soapResponseEnvelope.Body.DownloadQueriesExResponse.result = result;
                soapResponseEnvelope.Body.DownloadQueriesExResponse.eDataSet = markedXml;
                // The timestamp is sent even after a failure. It is MinValue when the service
                // never set it.
                soapResponseEnvelope.Body.DownloadQueriesExResponse.lastQueriesUpdate = lastQueriesUpdate;
            }

            return Ok(soapResponseEnvelope);
        }

        /*
         * DownloadServerProperties
         */
        private IActionResult DownloadServerProperties(SOAPRequestEnvelope soapRequestEnvelope)
        {
            // Same handler shape, but the data output is named dataSet and the service is given
            // request.eFilter instead of an eRequest member.
            SOAPResponseEnvelope soapResponseEnvelope = CreateSOAPResponseEnvelope();
            soapResponseEnvelope.Body.DownloadServerPropertiesResponse = new DownloadServerPropertiesResponse();

            string result = String.Empty;
            // Filled by ref by QlmLicenseService.DownloadServerProperties and sent back in the
            // response's dataSet field.
            string dataSet = String.Empty;

            try
            {
                // validate envelope
                QlmWebServiceHelper.IsEnvelopeValid(soapRequestEnvelope);

                // get request
                DownloadServerPropertiesRequest request = soapRequestEnvelope.Body.DownloadServerProperties;

                // do work
                QlmLicenseService.DownloadServerProperties(qlmContext, request.eFilter, ref dataSet, out result);

            }
            catch (Exception ex)
            {
                // Logged as event 1515.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1515, QlmEventType.Error, "DownloadServerProperties", String.Empty, ex.Message);
            }
            finally
            {
                // On failure, result and dataSet are both sent as String.Empty unless the service
                // had already written them.
                soapResponseEnvelope.Body.DownloadServerPropertiesResponse.result = result;
                soapResponseEnvelope.Body.DownloadServerPropertiesResponse.dataSet = dataSet;
            }

            return Ok(soapResponseEnvelope);
        }

        /*
         * DownloadUserAccounts
         */
        private IActionResult DownloadUserAccounts(SOAPRequestEnvelope soapRequestEnvelope)
        {
            // The reply carries the same two fields as DownloadQueries, result and eDataSet.
            SOAPResponseEnvelope soapResponseEnvelope = CreateSOAPResponseEnvelope();
            soapResponseEnvelope.Body.DownloadUserAccountsResponse = new DownloadUserAccountsResponse();

            string result = String.Empty;
            string markedXml = String.Empty;

            // Inside this try the handler builds its own session token. It encrypts the literal
            // operation name "DownloadUserAccounts" with the admin encryption key from
            // QlmLicenseServiceRest, and that ciphertext is what the service receives. Because key
            // lookup and encryption are inside the try, their failures are logged under 1520 just
            // like a service failure.
            try
            {
                // validate envelope
                QlmWebServiceHelper.IsEnvelopeValid(soapRequestEnvelope);

                // get request
                DownloadUserAccountsRequest request = soapRequestEnvelope.Body.DownloadUserAccounts;

                // do work
                string eSessionToken = QlmServerUtils.QlmApp.EncryptData("DownloadUserAccounts", QlmLicenseServiceRest.GetAdminEncryptionKey());
                // markedXml comes back by ref and result by out. Both are copied into the response
                // in the finally.
                QlmLicenseService.DownloadUserAccounts(qlmContext, eSessionToken, ref markedXml, out result);

            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1520, QlmEventType.Error, "DownloadUserAccounts", String.Empty, ex.Message);
            }
            finally
            {
                // The XML text goes out in eDataSet.
                soapResponseEnvelope.Body.DownloadUserAccountsResponse.result = result;
                soapResponseEnvelope.Body.DownloadUserAccountsResponse.eDataSet = markedXml;
            }

            return Ok(soapResponseEnvelope);
        }

        /*
         * DownloadVendors
         */
        private IActionResult DownloadVendors(SOAPRequestEnvelope soapRequestEnvelope)
        {
            // Same timestamp pattern as DownloadProducts: a result string, an XML string and a
            // DateTime output sent back as lastVendorUpdate.
            SOAPResponseEnvelope soapResponseEnvelope = CreateSOAPResponseEnvelope();
            soapResponseEnvelope.Body.DownloadVendorsResponse = new DownloadVendorsResponse();

            string result = String.Empty;
            string markedXml = String.Empty;
            // Starts at DateTime.MinValue and is passed by ref, so the service receives MinValue
            // and may replace it.
            DateTime lastVendorUpdate = new DateTime();

            try
            {
                // validate envelope
                QlmWebServiceHelper.IsEnvelopeValid(soapRequestEnvelope);

                // get request
                DownloadVendorsRequest request = soapRequestEnvelope.Body.DownloadVendors;

                // do work
                QlmLicenseService.DownloadVendors(qlmContext, request.eRequest, ref lastVendorUpdate, ref markedXml, out result);

            }
            catch (Exception ex)
            {
                // Logged as event 1525.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1525, QlmEventType.Error, "DownloadVendors", String.Empty, ex.Message);
            }
            finally
            {
                soapResponseEnvelope.Body.DownloadVendorsResponse.result = result;
                soapResponseEnvelope.Body.DownloadVendorsResponse.eDataSet = markedXml;
                // Sent even after a failure, as MinValue if the service never assigned it.
                soapResponseEnvelope.Body.DownloadVendorsResponse.lastVendorUpdate = lastVendorUpdate;
            }

            return Ok(soapResponseEnvelope);
        }

        /*
         * GetActivatedSystems
         */
        private IActionResult GetActivatedSystems(SOAPRequestEnvelope soapRequestEnvelope)
        {
            // Unlike the handlers above, this one calls QlmLicenseServiceRest rather than
            // QlmLicenseService. Its only request input is request.eActivationKey.
            SOAPResponseEnvelope soapResponseEnvelope = CreateSOAPResponseEnvelope();
            soapResponseEnvelope.Body.GetActivatedSystemsResponse = new GetActivatedSystemsResponse();

            string result = String.Empty;
            // Passed by ref and sent back in the dataSet field. It stays String.Empty if the call
            // fails before writing it.
            string dataSet = String.Empty;

            try
            {
                // validate envelope
                QlmWebServiceHelper.IsEnvelopeValid(soapRequestEnvelope);

                // get request
                GetActivatedSystemsRequest request = soapRequestEnvelope.Body.GetActivatedSystems;

                // do work
                QlmLicenseServiceRest.GetActivatedSystems(qlmContext, request.eActivationKey, ref dataSet, out result);

            }
            catch (Exception ex)
            {
                // Logged as event 1530.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1530, QlmEventType.Error, "GetActivatedSystems", String.Empty, ex.Message);
            }
            finally
            {
                soapResponseEnvelope.Body.GetActivatedSystemsResponse.result = result;
                soapResponseEnvelope.Body.GetActivatedSystemsResponse.dataSet = dataSet;
            }

            return Ok(soapResponseEnvelope);
        }

        /*
         * GetActivationAttemptsSchema
         */
        private IActionResult GetActivationAttemptsSchema(SOAPRequestEnvelope soapRequestEnvelope)
        {
            // The schema call takes only qlmContext and fills dataSet by ref. No request field is
            // passed to it.
            SOAPResponseEnvelope soapResponseEnvelope = CreateSOAPResponseEnvelope();
            soapResponseEnvelope.Body.GetActivationAttemptsSchemaResponse = new GetActivationAttemptsSchemaResponse();

            string result = String.Empty;
            string dataSet = String.Empty;

            try
            {
                // validate envelope
                QlmWebServiceHelper.IsEnvelopeValid(soapRequestEnvelope);

                // get request
                GetActivationAttemptsSchemaRequest request = soapRequestEnvelope.Body.GetActivationAttemptsSchema;

                // do work
                QlmLicenseService.GetActivationAttemptsSchema(qlmContext, ref dataSet, out result);

            }
            catch (Exception ex)
            {
                // Logged as event 1535.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1535, QlmEventType.Error, "GetActivationAttemptsSchema", String.Empty, ex.Message);
            }
            finally
            {
                // Both fields are copied even on failure, as String.Empty when unset.
                soapResponseEnvelope.Body.GetActivationAttemptsSchemaResponse.result = result;
                soapResponseEnvelope.Body.GetActivationAttemptsSchemaResponse.dataSet = dataSet;
            }

            return Ok(soapResponseEnvelope);
        }

        /*
         * GetActivationKeyFromLegacyKey
         */
        private IActionResult GetActivationKeyFromLegacyKey(SOAPRequestEnvelope soapRequestEnvelope)
        {
            // The whole answer is one string. The service reports through out result, and the
            // finally copies that value into the response field named response.
            SOAPResponseEnvelope soapResponseEnvelope = CreateSOAPResponseEnvelope();
            soapResponseEnvelope.Body.GetActivationKeyFromLegacyKeyResponse = new GetActivationKeyFromLegacyKeyResponse();

            string result = String.Empty;
            string response = String.Empty;

            try
            {
                // validate envelope
                QlmWebServiceHelper.IsEnvelopeValid(soapRequestEnvelope);

                // get request
                GetActivationKeyFromLegacyKeyRequest request = soapRequestEnvelope.Body.GetActivationKeyFromLegacyKey;

                // do work
                QlmLicenseService.GetActivationKeyFromLegacyKey(qlmContext, request.eLegacyKey, out result);

            }
            catch (Exception ex)
            {
                // Logged as event 1545.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1545, QlmEventType.Error, "GetActivationKeyFromLegacyKey", String.Empty, ex.Message);
            }
            finally
            {
                // If the service threw before writing result, the client receives String.Empty in
                // response.
                soapResponseEnvelope.Body.GetActivationKeyFromLegacyKeyResponse.response = result;
            }

            return Ok(soapResponseEnvelope);
        }

        /*
         * GetActivationKeyFromOrder
         */
        private IActionResult GetActivationKeyFromOrder(SOAPRequestEnvelope soapRequestEnvelope)
        {
            // Same single-string pattern as GetActivationKeyFromLegacyKey. Here the request input
            // is request.eOrder.
            SOAPResponseEnvelope soapResponseEnvelope = CreateSOAPResponseEnvelope();
            soapResponseEnvelope.Body.GetActivationKeyFromOrderResponse = new GetActivationKeyFromOrderResponse();

            string result = String.Empty;
            string response = String.Empty;

            try
            {
                // validate envelope
                QlmWebServiceHelper.IsEnvelopeValid(soapRequestEnvelope);

                // get request
                GetActivationKeyFromOrderRequest request = soapRequestEnvelope.Body.GetActivationKeyFromOrder;

                // do work
                QlmLicenseService.GetActivationKeyFromOrder(qlmContext, request.eOrder, out result);

            }
            catch (Exception ex)
            {
                // Logged as event 1550.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1550, QlmEventType.Error, "GetActivationKeyFromOrder", String.Empty, ex.Message);
            }
            finally
            {
                // The service's result string becomes the response field named response. It is
                // String.Empty after a failure that happens before the service writes it.
                soapResponseEnvelope.Body.GetActivationKeyFromOrderResponse.response = result;
            }

            return Ok(soapResponseEnvelope);
        }

        /*
         * GetActivationKeyFromUserData
         */
        private IActionResult GetActivationKeyFromUserData(SOAPRequestEnvelope soapRequestEnvelope)
        {
            // Same single-string pattern. The request input is request.eUserData.
            SOAPResponseEnvelope soapResponseEnvelope = CreateSOAPResponseEnvelope();
            soapResponseEnvelope.Body.GetActivationKeyFromUserDataResponse = new GetActivationKeyFromUserDataResponse();

            string result = String.Empty;
            string response = String.Empty;

            try
            {
                // validate envelope
                QlmWebServiceHelper.IsEnvelopeValid(soapRequestEnvelope);

                // get request
                GetActivationKeyFromUserDataRequest request = soapRequestEnvelope.Body.GetActivationKeyFromUserData;

                // do work
                QlmLicenseService.GetActivationKeyFromUserData(qlmContext, request.eUserData, out result);

            }
            catch (Exception ex)
            {
                // Logged as event 1555.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1555, QlmEventType.Error, "GetActivationKeyFromUserData", String.Empty, ex.Message);
            }
            finally
            {
                // Copied into response even after a failure.
                soapResponseEnvelope.Body.GetActivationKeyFromUserDataResponse.response = result;
            }

            return Ok(soapResponseEnvelope);
        }

        /*
         * GetActivationKeyWithExpiryDate
         */
        [HttpGet("GetActivationKeyWithExpiryDate")]
        [HttpPost("GetActivationKeyWithExpiryDate")]
        public IActionResult GetActivationKeyWithExpiryDate()
        {
            // A public action routed for both GET and POST at the same path. It takes no
            // parameters and has no envelope, so the service receives only qlmContext.
            // EnsureContextInitialized runs inside this try, so a failure there is logged under
            // 1560 like a service failure.
            try
            {
                // init
                EnsureContextInitialized();

                // do work
                QlmLicenseServiceRest.GetActivationKeyWithExpiryDate(qlmContext);

            }
            catch (Exception ex)
            {
                // Logs and swallows the exception. Whatever had already been written to the HTTP
                // response stays as it is.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1560, QlmEventType.Error, "GetActivationKeyWithExpiryDate", String.Empty, ex.Message);
            }

            // EmptyResult makes MVC write nothing of its own, so the body is whatever the service
            // wrote to the response. After a logged failure the client may receive an empty 200
            // reply.
            return new EmptyResult();
        }

        /*
         * GetActivationLog
         */
        private IActionResult GetActivationLog(SOAPRequestEnvelope soapRequestEnvelope)
        {
            // SOAP counterpart of GetActivationLogHttp. It calls
            // QlmLicenseServiceRest.GetActivationLog with request.eActivationKey and returns the
            // data set in the envelope instead of writing to the HTTP response.
            SOAPResponseEnvelope soapResponseEnvelope = CreateSOAPResponseEnvelope();
            soapResponseEnvelope.Body.GetActivationLogResponse = new GetActivationLogResponse();

            string result = String.Empty;
            // Filled by ref by the service. It stays String.Empty if the call fails before writing
            // it.
            string dataSet = String.Empty;

            try
            {
                // validate envelope
                QlmWebServiceHelper.IsEnvelopeValid(soapRequestEnvelope);

                // get request
                GetActivationLogRequest request = soapRequestEnvelope.Body.GetActivationLog;

                // do work
                QlmLicenseServiceRest.GetActivationLog(qlmContext, request.eActivationKey, ref dataSet, out result);

            }
            catch (Exception ex)
            {
                // Logged as event 1565.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1565, QlmEventType.Error, "GetActivationLog", String.Empty, ex.Message);
            }
            finally
            {
                soapResponseEnvelope.Body.GetActivationLogResponse.result = result;
                soapResponseEnvelope.Body.GetActivationLogResponse.dataSet = dataSet;
            }

            return Ok(soapResponseEnvelope);
        }

        /*
         * GetActivationLogHttp
         */
        [HttpGet("GetActivationLogHttp")]
        [HttpPost("GetActivationLogHttp")]
        public IActionResult GetActivationLogHttp()
        {
            // init
            EnsureContextInitialized();

            // EnsureContextInitialized sits above the try in this action, so an exception from it
            // is not logged here and propagates to the ASP.NET Core pipeline.
            string dataSet = String.Empty;

            // The flag is added to qlmContext's request query before the service runs, so the
            // service sees it when it reads the query.
            try
            {
                // do work
                qlmContext.AddToRequestQuery("is_writetocontext", "true");
                // The returned string is kept so the controller can write it out below when the
                // service has not already answered.
                dataSet = QlmLicenseServiceRest.GetActivationLogHttp(qlmContext);
                // The service writes its reply itself only when extended data is asked for; otherwise it hands it
                // back, and the REST route answers it: so here.
                if (!HttpContext.Response.HasStarted) QlmLicenseServiceRest.HttpContextWrite(HttpContext, dataSet);

            }
            catch (Exception ex)
            {
                // Any exception from the service call or from writing the reply is logged as event
                // 1570.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1570, QlmEventType.Error, "GetActivationLogHttp", String.Empty, ex.Message);
            }

            // HttpResponse.HasStarted becomes true once headers are sent. The check above keeps a
            // second reply from being written, and EmptyResult adds nothing further.
            return new EmptyResult();
        }

        /*
         * GetActivationLogLicenseInfo
         */
        private IActionResult GetActivationLogLicenseInfo(SOAPRequestEnvelope soapRequestEnvelope)
        {
            // Two request members go to the service: the activation key field and computerID, in
            // that order.
            SOAPResponseEnvelope soapResponseEnvelope = CreateSOAPResponseEnvelope();
            soapResponseEnvelope.Body.GetActivationLogLicenseInfoResponse = new GetActivationLogLicenseInfoResponse();

            string result = String.Empty;
            // Passed by ref. It is copied back into dataSet even after a failure.
            string dataSet = String.Empty;

            try
            {
                // validate envelope
                QlmWebServiceHelper.IsEnvelopeValid(soapRequestEnvelope);

                // get request
                GetActivationLogLicenseInfoRequest request = soapRequestEnvelope.Body.GetActivationLogLicenseInfo;

                // do work
                QlmLicenseService.GetActivationLogLicenseInfo(qlmContext, request.eActivationKey, request.computerID, ref dataSet, out result);

            }
            catch (Exception ex)
            {
                // Logged as event 1575.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1575, QlmEventType.Error, "GetActivationLogLicenseInfo", String.Empty, ex.Message);
            }
            finally
            {
                soapResponseEnvelope.Body.GetActivationLogLicenseInfoResponse.result = result;
                soapResponseEnvelope.Body.GetActivationLogLicenseInfoResponse.dataSet = dataSet;
            }

            return Ok(soapResponseEnvelope);
        }

        /*
         * GetActivationLogSchema
         */
        private IActionResult GetActivationLogSchema(SOAPRequestEnvelope soapRequestEnvelope)
        {
            // Like the other schema handlers, the service call takes only qlmContext and fills
            // dataSet by ref.
            SOAPResponseEnvelope soapResponseEnvelope = CreateSOAPResponseEnvelope();
            soapResponseEnvelope.Body.GetActivationLogSchemaResponse = new GetActivationLogSchemaResponse();

            string result = String.Empty;
            string dataSet = String.Empty;

            try
            {
                // validate envelope
                QlmWebServiceHelper.IsEnvelopeValid(soapRequestEnvelope);

                // get request
                GetActivationLogSchemaRequest request = soapRequestEnvelope.Body.GetActivationLogSchema;

                // do work
                QlmLicenseService.GetActivationLogSchema(qlmContext, ref dataSet, out result);

            }
            catch (Exception ex)
            {
                // Logged as event 1580.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1580, QlmEventType.Error, "GetActivationLogSchema", String.Empty, ex.Message);
            }
            finally
            {
                // Both fields go out as String.Empty when the call failed before writing them.
                soapResponseEnvelope.Body.GetActivationLogSchemaResponse.result = result;
                soapResponseEnvelope.Body.GetActivationLogSchemaResponse.dataSet = dataSet;
            }

            return Ok(soapResponseEnvelope);
        }

        /*
         * GetAnalyticsInfo
         */
        private IActionResult GetAnalyticsInfo(SOAPRequestEnvelope soapRequestEnvelope)
        {
            // The response has a single AnalyticsInfo member and no result field is set. The
            // service is given the activation key field and computerID from the request.
            SOAPResponseEnvelope soapResponseEnvelope = CreateSOAPResponseEnvelope();
            soapResponseEnvelope.Body.GetAnalyticsInfoResponse = new GetAnalyticsInfoResponse();

            string result = String.Empty;

            // Seeded with a new AnalyticsInfo and passed with out, which the service must assign
            // before it returns normally. If the service throws before assigning, the response
            // carries this default instance rather than null.
            AnalyticsInfo ai = new AnalyticsInfo();

            try
            {
                // validate envelope
                QlmWebServiceHelper.IsEnvelopeValid(soapRequestEnvelope);

                // get request
                GetAnalyticsInfoRequest request = soapRequestEnvelope.Body.GetAnalyticsInfo;

                // do work
                QlmLicenseService.GetAnalyticsInfo(qlmContext, request.eActivationKey, request.computerID, out ai);

            }
            catch (Exception ex)
            {
                // Logged as event 1585.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1585, QlmEventType.Error, "GetAnalyticsInfo", String.Empty, ex.Message);
            }
            finally
            {
                // The object is sent whether it came from the service or is the default instance.
                soapResponseEnvelope.Body.GetAnalyticsInfoResponse.AnalyticsInfo = ai;
            }

            return Ok(soapResponseEnvelope);
        }

        /*
         * GetAnalyticsInstallsHttp
         */
        [HttpGet("GetAnalyticsInstallsHttp")]
        [HttpPost("GetAnalyticsInstallsHttp")]
        public IActionResult GetAnalyticsInstallsHttp()
        {
            // init
            EnsureContextInitialized();

            string dataSet = String.Empty;

            // EnsureContextInitialized runs before this try, so its failures propagate instead of
            // being logged. Only the service call is guarded.
            try
            {
                // do work
                QlmLicenseServiceRest.GetAnalyticsInstallsHttp(qlmContext);

            }
            catch (Exception ex)
            {
                // Logged as event 1590, after which the action still returns normally.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1590, QlmEventType.Error, "GetAnalyticsInstallsHttp", String.Empty, ex.Message);
            }

            // Unlike GetActivationLogHttp, this action writes nothing back itself. The body is
            // only what the service call writes to the response.
            return new EmptyResult();
        }

        /*
         * GetAnalyticsInstallsSchema
         */
        private IActionResult GetAnalyticsInstallsSchema(SOAPRequestEnvelope soapRequestEnvelope)
        {
            // Same schema pattern: only qlmContext goes in, and dataSet comes back by ref.
            SOAPResponseEnvelope soapResponseEnvelope = CreateSOAPResponseEnvelope();
            soapResponseEnvelope.Body.GetAnalyticsInstallsSchemaResponse = new GetAnalyticsInstallsSchemaResponse();

            string result = String.Empty;
            string dataSet = String.Empty;

            try
            {
                // validate envelope
                QlmWebServiceHelper.IsEnvelopeValid(soapRequestEnvelope);

                // get request
                GetAnalyticsInstallsSchemaRequest request = soapRequestEnvelope.Body.GetAnalyticsInstallsSchema;

                // do work
                QlmLicenseService.GetAnalyticsInstallsSchema(qlmContext, ref dataSet, out result);

            }
            catch (Exception ex)
            {
                // Logged as event 1595.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1595, QlmEventType.Error, "GetAnalyticsInstallsSchema", String.Empty, ex.Message);
            }
            finally
            {
                soapResponseEnvelope.Body.GetAnalyticsInstallsSchemaResponse.result = result;
                soapResponseEnvelope.Body.GetAnalyticsInstallsSchemaResponse.dataSet = dataSet;
            }

            return Ok(soapResponseEnvelope);
        }

        /*
         * GetAuditTrailSchema
         */
        private IActionResult GetAuditTrailSchema(SOAPRequestEnvelope soapRequestEnvelope)
        {
            // Same schema pattern as GetAnalyticsInstallsSchema, for the audit trail call.
            SOAPResponseEnvelope soapResponseEnvelope = CreateSOAPResponseEnvelope();
            soapResponseEnvelope.Body.GetAuditTrailSchemaResponse = new GetAuditTrailSchemaResponse();

            string result = String.Empty;
            string dataSet = String.Empty;

            try
            {
                // validate envelope
                QlmWebServiceHelper.IsEnvelopeValid(soapRequestEnvelope);

                // get request
                GetAuditTrailSchemaRequest request = soapRequestEnvelope.Body.GetAuditTrailSchema;

                // do work
                QlmLicenseService.GetAuditTrailSchema(qlmContext, ref dataSet, out result);

            }
            catch (Exception ex)
            {
                // Logged as event 1600.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1600, QlmEventType.Error, "GetAuditTrailSchema", String.Empty, ex.Message);
            }
            finally
            {
                // Both fields are copied even after a failure.
                soapResponseEnvelope.Body.GetAuditTrailSchemaResponse.result = result;
                soapResponseEnvelope.Body.GetAuditTrailSchemaResponse.dataSet = dataSet;
            }

            return Ok(soapResponseEnvelope);
        }

        /*
         * GetBannedEmailProviders
         */
        private IActionResult GetBannedEmailProviders(SOAPRequestEnvelope soapRequestEnvelope)
        {
            // Calls QlmLicenseServiceRest and returns a string list rather than a data set string.
            SOAPResponseEnvelope soapResponseEnvelope = CreateSOAPResponseEnvelope();
            soapResponseEnvelope.Body.GetBannedEmailProvidersResponse = new GetBannedEmailProvidersResponse();

            string result = String.Empty;
            // A StringCollection from System.Collections.Specialized, seeded empty and passed by
            // ref. If the call fails before the service replaces or fills it, the response lists
            // no providers rather than carrying null.
            StringCollection bannedEmailProviders = new StringCollection();

            try
            {
                // validate envelope
                QlmWebServiceHelper.IsEnvelopeValid(soapRequestEnvelope);

                // get request
                GetBannedEmailProvidersRequest request = soapRequestEnvelope.Body.GetBannedEmailProviders;

                // do work
                QlmLicenseServiceRest.GetBannedEmailProviders(qlmContext, ref bannedEmailProviders, out result);

            }
            catch (Exception ex)
            {
                // Logged as event 1605.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1605, QlmEventType.Error, "GetBannedEmailProviders", String.Empty, ex.Message);
            }
            finally
            {
                soapResponseEnvelope.Body.GetBannedEmailProvidersResponse.result = result;
                soapResponseEnvelope.Body.GetBannedEmailProvidersResponse.bannedEmailProviders = bannedEmailProviders;
            }

            return Ok(soapResponseEnvelope);
        }

        /*
         * GetCompressedDataSet
         */
        private IActionResult GetCompressedDataSet(SOAPRequestEnvelope soapRequestEnvelope)
        {
            // The service is given request.eTable and request.filter and hands back a byte array
            // by ref.
            SOAPResponseEnvelope soapResponseEnvelope = CreateSOAPResponseEnvelope();
            soapResponseEnvelope.Body.GetCompressedDataSetResponse = new GetCompressedDataSetResponse();

            string result = String.Empty;
            // Starts as null rather than an empty array, so a call that fails before assigning it
            // sends compressedDataSet as null.
            Byte[] gzipCompressedDataSet = null;

            try
            {
                // validate envelope
                QlmWebServiceHelper.IsEnvelopeValid(soapRequestEnvelope);

                // get request
                GetCompressedDataSetRequest request = soapRequestEnvelope.Body.GetCompressedDataSet;

                // do work
                QlmLicenseServiceRest.GetCompressedDataSet(qlmContext, request.eTable, request.filter, ref gzipCompressedDataSet, out result);

            }
            catch (Exception ex)
            {
                // Logged as event 1610.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1610, QlmEventType.Error, "GetCompressedDataSet", String.Empty, ex.Message);
            }
            finally
            {
                soapResponseEnvelope.Body.GetCompressedDataSetResponse.result = result;
                soapResponseEnvelope.Body.GetCompressedDataSetResponse.compressedDataSet = gzipCompressedDataSet;
            }

            return Ok(soapResponseEnvelope);
        }

        /*
         * GetCompressedDataSetEx
         */
        private IActionResult GetCompressedDataSetEx(SOAPRequestEnvelope soapRequestEnvelope)
        {
            // Same as GetCompressedDataSet, with request.maxRecords passed as a third request
            // input after eTable and filter.
            SOAPResponseEnvelope soapResponseEnvelope = CreateSOAPResponseEnvelope();
            soapResponseEnvelope.Body.GetCompressedDataSetExResponse = new GetCompressedDataSetExResponse();

            string result = String.Empty;
            // Null until the service assigns it. It stays null in the response on an early
            // failure.
            Byte[] gzipCompressedDataSet = null;

            try
            {
                // validate envelope
                QlmWebServiceHelper.IsEnvelopeValid(soapRequestEnvelope);

                // get request
                GetCompressedDataSetExRequest request = soapRequestEnvelope.Body.GetCompressedDataSetEx;

                // do work
                QlmLicenseServiceRest.GetCompressedDataSetEx(qlmContext, request.eTable, request.filter, request.maxRecords, ref gzipCompressedDataSet, out result);

            }
            catch (Exception ex)
            {
                // Logged as event 1615.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1615, QlmEventType.Error, "GetCompressedDataSetEx", String.Empty, ex.Message);
            }
            finally
            {
                soapResponseEnvelope.Body.GetCompressedDataSetExResponse.result = result;
                soapResponseEnvelope.Body.GetCompressedDataSetExResponse.compressedDataSet = gzipCompressedDataSet;
            }

            return Ok(soapResponseEnvelope);
        }

        /*
         * GetCustomersEmails
         */
        private IActionResult GetCustomersEmails(SOAPRequestEnvelope soapRequestEnvelope)
        {
            // Takes request.eTable and request.filter like the compressed handlers, but returns
            // the data as a string.
            SOAPResponseEnvelope soapResponseEnvelope = CreateSOAPResponseEnvelope();
            soapResponseEnvelope.Body.GetCustomersEmailsResponse = new GetCustomersEmailsResponse();

            string result = String.Empty;
            // Passed with out rather than ref here, so the service cannot read this initial value
            // and must assign it before returning normally. On an exception, String.Empty or the
            // service's partial write is sent.
            string dataSet = String.Empty;

            try
            {
                // validate envelope
                QlmWebServiceHelper.IsEnvelopeValid(soapRequestEnvelope);

                // get request
                GetCustomersEmailsRequest request = soapRequestEnvelope.Body.GetCustomersEmails;

                // do work
                QlmLicenseService.GetCustomersEmails(qlmContext, request.eTable, request.filter, out dataSet, out result);

            }
            catch (Exception ex)
            {
                // Logged as event 1620.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1620, QlmEventType.Error, "GetCustomersEmails", String.Empty, ex.Message);
            }
            finally
            {
                soapResponseEnvelope.Body.GetCustomersEmailsResponse.result = result;
                soapResponseEnvelope.Body.GetCustomersEmailsResponse.dataSet = dataSet;
            }

            return Ok(soapResponseEnvelope);
        }

        /*
         * GetCustomersInfo
         */
        private IActionResult GetCustomersInfo(SOAPRequestEnvelope soapRequestEnvelope)
        {
            // The filter arrives as three request members, eFieldName, fieldOperator and
            // fieldValue, passed to the service in that order.
            SOAPResponseEnvelope soapResponseEnvelope = CreateSOAPResponseEnvelope();
            soapResponseEnvelope.Body.GetCustomersInfoResponse = new GetCustomersInfoResponse();

            string result = String.Empty;
            // Filled by ref and sent back in dataSet.
            string dataSet = String.Empty;

            try
            {
                // validate envelope
                QlmWebServiceHelper.IsEnvelopeValid(soapRequestEnvelope);

                // get request
                GetCustomersInfoRequest request = soapRequestEnvelope.Body.GetCustomersInfo;

                // do work
                QlmLicenseService.GetCustomersInfo(qlmContext, request.eFieldName, request.fieldOperator, request.fieldValue, ref dataSet, out result);

            }
            catch (Exception ex)
            {
                // Logged as event 1625.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1625, QlmEventType.Error, "GetCustomersInfo", String.Empty, ex.Message);
            }
            finally
            {
                soapResponseEnvelope.Body.GetCustomersInfoResponse.result = result;
                soapResponseEnvelope.Body.GetCustomersInfoResponse.dataSet = dataSet;
            }

            return Ok(soapResponseEnvelope);
        }

        /*
         * GetCustomersSchema
         */
        private IActionResult GetCustomersSchema(SOAPRequestEnvelope soapRequestEnvelope)
        {
            // Same schema pattern: only qlmContext goes in, and dataSet comes back by ref.
            SOAPResponseEnvelope soapResponseEnvelope = CreateSOAPResponseEnvelope();
            soapResponseEnvelope.Body.GetCustomersSchemaResponse = new GetCustomersSchemaResponse();

            string result = String.Empty;
            string dataSet = String.Empty;

            try
            {
                // validate envelope
                QlmWebServiceHelper.IsEnvelopeValid(soapRequestEnvelope);

                // get request
                GetCustomersSchemaRequest request = soapRequestEnvelope.Body.GetCustomersSchema;

                // do work
                QlmLicenseService.GetCustomersSchema(qlmContext, ref dataSet, out result);

            }
            catch (Exception ex)
            {
                // Logged as event 1630.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1630, QlmEventType.Error, "GetCustomersSchema", String.Empty, ex.Message);
            }
            finally
            {
                soapResponseEnvelope.Body.GetCustomersSchemaResponse.result = result;
                soapResponseEnvelope.Body.GetCustomersSchemaResponse.dataSet = dataSet;
            }

            return Ok(soapResponseEnvelope);
        }

        /*
         * GetDashboardInfo
         */
        private IActionResult GetDashboardInfo(SOAPRequestEnvelope soapRequestEnvelope)
        {
            // The reply is the result string alone. It is the only output the service call
            // returns, through out result.
            SOAPResponseEnvelope soapResponseEnvelope = CreateSOAPResponseEnvelope();
            soapResponseEnvelope.Body.GetDashboardInfoResponse = new GetDashboardInfoResponse();

            string result = String.Empty;
            string markedXml = String.Empty;

            // Four values go to the service: request.eCustomSearch, the two period values from the
            // request in the order recent orders then upcoming renewals, and a fixed String.Empty
            // in the fourth position.
            try
            {
                // validate envelope
                QlmWebServiceHelper.IsEnvelopeValid(soapRequestEnvelope);

                // get request
                GetDashboardInfoRequest request = soapRequestEnvelope.Body.GetDashboardInfo;

                // do work
                QlmLicenseService.GetDashboardInfo(qlmContext, request.eCustomSearch, request.recentOrdersPeriod, request.upcomingRenewalsPeriod, String.Empty, out result);

            }
            catch (Exception ex)
            {
                // Logged as event 1635.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1635, QlmEventType.Error, "GetDashboardInfo", String.Empty, ex.Message);
            }
            finally
            {
                // The only response field set. It is String.Empty after a failure that happens
                // before the service writes result.
                soapResponseEnvelope.Body.GetDashboardInfoResponse.result = result;
            }

            // Returns the 200 envelope like every other SOAP handler in this class.
            return Ok(soapResponseEnvelope);
        }
    }
}
