/*
 * Handles a set of license-server web methods, and each one catches any exception, writes it to
 * the event log and still answers. The private handlers take a SOAPRequestEnvelope and build a
 * response envelope with its typed body object. They check the envelope, pass request-body fields
 * to QlmLicenseService together with the shared qlmContext, copy the service's out and ref values
 * into the response in a finally block, and return Ok. The public actions map one path each for
 * both GET and POST. They prepare qlmContext, hand it to a service call and return EmptyResult, so
 * MVC adds no body of its own. The Delete handlers forward ids, filters or key fields, and the
 * Download handlers also return data sets or byte payloads.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Net.Http;
using QlmLicenseLib;
using QlmLicenseServer;
using QlmServerHelper;
using QlmServerUtils;
using QlmWebService.Model.SOAP;
using QRCoder;
using SOAP;
using SOAP.Model;

namespace QlmWebService.Controllers
{
    /// <summary>
    /// SOAPController with Action methods that provide server side SOAP functionality.
    /// </summary>
    public partial class WebServiceController : SOAPControllerBase
    {
        /// <summary>
        /// the Web method ValidateQlmProviders.
        /// </summary>
        private IActionResult ValidateQlmProviders(SOAPRequestEnvelope request)
        {
            // The envelope is built before the try so that the finally block and the return below
            // always have a body to fill, even when validation throws.
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            // The typed response object must be attached before the try. The finally block writes
            // into it on every path, and a null member there would raise a NullReferenceException
            // from inside finally.
            response.Body.ValidateQlmProvidersResponse = new ValidateQlmProvidersResponse();
            // Starts empty, so a failure before the service writes its out value still sends an
            // empty string rather than null in the results field.
            string results = string.Empty;

            try
            {
                // Its return value is not read. Only an exception thrown from it keeps the service
                // call from running and sends control to the catch block.
                QlmWebServiceHelper.IsEnvelopeValid(request);

                ValidateQlmProvidersRequest requestData = request.Body.ValidateQlmProviders;
                // Only qlmContext goes to the service; no field of requestData is passed. The
                // outcome comes back through the out parameter results.
                QlmLicenseServer.QlmLicenseService.ValidateQlmProviders(qlmContext, out results);
            }
            catch (Exception ex)
            {
                // The exception is logged under this method's own event number and then swallowed.
                // The caller still gets HTTP 200 with whatever results held when the throw
                // happened.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1360, QlmEventType.Error, "ValidateQlmProviders", string.Empty, ex.Message);
            }
            finally
            {
                // Runs on both the success and the failure path. Note that this response member is
                // named results, while most other responses here use result or response.
                response.Body.ValidateQlmProvidersResponse.results = results;
            }
            return Ok(response);
        }


        /// <summary>
        /// Both verbs are mapped to the same path, so GET and POST requests run identical code.
        /// </summary>
        [HttpGet("ActivateKey")]
        [HttpPost("ActivateKey")]
        public IActionResult ActivateKey()
        {
            string results = string.Empty;
            try
            {
                // Unlike the other HTTP actions in this file, context setup sits inside the try. A
                // failure to initialize is therefore logged and still answered with an empty
                // result.
                this.EnsureContextInitialized();
                
                // The REST service gets qlmContext and a true flag and returns nothing. This
                // action reads no request data itself and adds nothing to the response body.
                QlmRestService.QlmLicenseServiceRest.ActivateKey(qlmContext, true);
            }
            catch (Exception ex)
            {
                // After logging, control falls through to the same empty result as on success, so
                // the client sees no error payload from this action.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1365, QlmEventType.Error, "ActivateKey", string.Empty, ex.Message);
            }
            // EmptyResult makes MVC write no body of its own and leaves the response as the
            // service call left it.
            return new EmptyResult();
        }

        [HttpGet("ActivateKeyByAuthorizationCodeHttp")]
        [HttpPost("ActivateKeyByAuthorizationCodeHttp")]
        public IActionResult ActivateKeyByAuthorizationCodeHttp()
        {
            // Here context setup runs before the try, so an exception from it is not logged by
            // this action and propagates out of it.
            this.EnsureContextInitialized();
            string results = string.Empty;
            try
            {
                // Only qlmContext is forwarded. Any request parameters are read by the service
                // through that context, not by this action.
                QlmRestService.QlmLicenseServiceRest.ActivateKeyByAuthorizationCodeHttp(qlmContext);
            }
            catch (Exception ex)
            {
                // The error is logged and the action still ends with the empty result below.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1370, QlmEventType.Error, "ActivateKeyByAuthorizationCodeHttp", string.Empty, ex.Message);
            }
            return new EmptyResult();
        }


        /// <summary>
        /// the Web method ActivatePortalCALs.
        /// </summary>
        private IActionResult ActivatePortalCALs(SOAPRequestEnvelope request)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.ActivatePortalCALsResponse = new ActivatePortalCALsResponse();
            // Holds the service's out value. It stays empty if the call throws before writing it.
            string result = string.Empty;

            try
            {
                // A throw here skips the service call, and the response then carries an empty
                // result.
                QlmWebServiceHelper.IsEnvelopeValid(request);

                ActivatePortalCALsRequest requestData = request.Body.ActivatePortalCALs;
                // ePortalLicenseKeys from the request body is forwarded as is. This handler does
                // no parsing or checking of the value.
                QlmLicenseServer.QlmLicenseService.ActivatePortalCALs(qlmContext, requestData.ePortalLicenseKeys, out result);
            }
            catch (Exception ex)
            {
                // Logged and swallowed, so the caller gets HTTP 200 and must read the result text
                // to tell success from failure.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1375, QlmEventType.Error, "ActivatePortalCALs", string.Empty, ex.Message);
            }
            finally
            {
                // Copies result into the response whether or not the call succeeded.
                response.Body.ActivatePortalCALsResponse.result = result;
            }
            return Ok(response);
        }

        /// <summary>
        /// the Web method ActivatePortalLicenseKey.
        /// </summary>
        private IActionResult ActivatePortalLicenseKey(SOAPRequestEnvelope request)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.ActivatePortalLicenseKeyResponse = new ActivatePortalLicenseKeyResponse();
            // Defaults to empty for the failure path, as in the other SOAP handlers.
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(request);

                ActivatePortalLicenseKeyRequest requestData = request.Body.ActivatePortalLicenseKey;
                // Same flow as ActivatePortalCALs, but a single ePortalLicenseKey is forwarded
                // instead of a set of keys.
                QlmLicenseServer.QlmLicenseService.ActivatePortalLicenseKey(qlmContext, requestData.ePortalLicenseKey, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1380, QlmEventType.Error, "ActivatePortalLicenseKey", string.Empty, ex.Message);
            }
            finally
            {
                // The outcome is returned in the result member of the typed response.
                response.Body.ActivatePortalLicenseKeyResponse.result = result;
            }
            return Ok(response);
        }

        /// <summary>
        /// the Web method DeleteActivationAttempt.
        /// </summary>
        private IActionResult DeleteActivationAttempt(SOAPRequestEnvelope request)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.DeleteActivationAttemptResponse = new DeleteActivationAttemptResponse();
            // Receives the service's outcome text. It is still empty if validation or the call
            // fails first.
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(request);

                DeleteActivationAttemptRequest requestData = request.Body.DeleteActivationAttempt;
                // Forwards eID unchanged. Whether the id exists is left to the service to report
                // in result.
                QlmLicenseServer.QlmLicenseService.DeleteActivationAttempt(qlmContext, requestData.eID, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1385, QlmEventType.Error, "DeleteActivationAttempt", string.Empty, ex.Message);
            }
            finally
            {
                // This response names its field response rather than result, so clients must read
                // that member.
                response.Body.DeleteActivationAttemptResponse.response = result;
            }
            return Ok(response);
        }

        /// <summary>
        /// the Web method DeleteActivationAttempts.
        /// </summary>
        private IActionResult DeleteActivationAttempts(SOAPRequestEnvelope request)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.DeleteActivationAttemptsResponse = new DeleteActivationAttemptsResponse();
            string result = string.Empty;

            try
            {
                // Envelope validation precedes reading the body. An invalid envelope never reaches
                // the delete call.
                QlmWebServiceHelper.IsEnvelopeValid(request);

                DeleteActivationAttemptsRequest requestData = request.Body.DeleteActivationAttempts;
                // Passes eFilter instead of a single id. How the filter selects attempts is
                // decided by the service.
                QlmLicenseServer.QlmLicenseService.DeleteActivationAttempts(qlmContext, requestData.eFilter, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1390, QlmEventType.Error, "DeleteActivationAttempts", string.Empty, ex.Message);
            }
            finally
            {
                // Returned in the member named response, like DeleteActivationAttempt.
                response.Body.DeleteActivationAttemptsResponse.response = result;
            }
            return Ok(response);
        }

        /// <summary>
        /// the Web method DeleteAuditTrail.
        /// </summary>
        private IActionResult DeleteAuditTrail(SOAPRequestEnvelope request)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.DeleteAuditTrailResponse = new DeleteAuditTrailResponse();
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(request);

                DeleteAuditTrailRequest requestData = request.Body.DeleteAuditTrail;
                // Same filter-based shape as DeleteActivationAttempts, but it is applied through
                // DeleteAuditTrail.
                QlmLicenseServer.QlmLicenseService.DeleteAuditTrail(qlmContext, requestData.eFilter, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1395, QlmEventType.Error, "DeleteAuditTrail", string.Empty, ex.Message);
            }
            finally
            {
                // Assigned in finally, so the response member is set exactly once on every path.
                response.Body.DeleteAuditTrailResponse.response = result;
            }
            return Ok(response);
        }

        /// <summary>
        /// the Web method DeleteEvents.
        /// </summary>
        private IActionResult DeleteEvents(SOAPRequestEnvelope request)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.DeleteEventsResponse = new DeleteEventsResponse();
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(request);

                DeleteEventsRequest requestData = request.Body.DeleteEvents;
                // Forwards eFilter to DeleteEvents. An empty or null filter is passed on as given,
                // with no check here.
                QlmLicenseServer.QlmLicenseService.DeleteEvents(qlmContext, requestData.eFilter, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1400, QlmEventType.Error, "DeleteEvents", string.Empty, ex.Message);
            }
            finally
            {
                // Like the other filter deletes, the outcome goes out in the response member.
                response.Body.DeleteEventsResponse.response = result;
            }
            return Ok(response);
        }

        /// <summary>
        /// the Web method DeleteIllegalComputer.
        /// </summary>
        private IActionResult DeleteIllegalComputer(SOAPRequestEnvelope request)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.DeleteIllegalComputerResponse = new DeleteIllegalComputerResponse();
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(request);

                DeleteIllegalComputerRequest requestData = request.Body.DeleteIllegalComputer;
                // The request member here is eId, spelled differently from the eID used by
                // DeleteActivationAttempt.
                QlmLicenseServer.QlmLicenseService.DeleteIllegalComputer(qlmContext, requestData.eId, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1405, QlmEventType.Error, "DeleteIllegalComputer", string.Empty, ex.Message);
            }
            finally
            {
                // This one returns in result, not response.
                response.Body.DeleteIllegalComputerResponse.result = result;
            }
            return Ok(response);
        }

        /// <summary>
        /// the Web method DeleteLicense.
        /// </summary>
        private IActionResult DeleteLicense(SOAPRequestEnvelope request)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.DeleteLicenseResponse = new DeleteLicenseResponse();
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(request);

                DeleteLicenseRequest requestData = request.Body.DeleteLicense;
                // fieldName, eFieldValue and historyTable are passed through in that order, with
                // no checks on their values in this handler.
                QlmLicenseServer.QlmLicenseService.DeleteLicense(qlmContext, requestData.fieldName, requestData.eFieldValue, requestData.historyTable, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1410, QlmEventType.Error, "DeleteLicense", string.Empty, ex.Message);
            }
            finally
            {
                // Copied on every path, so a logged failure still yields a well-formed response.
                response.Body.DeleteLicenseResponse.result = result;
            }
            return Ok(response);
        }

        /// <summary>
        /// the Web method DeleteLicenseFromHistoryTable.
        /// </summary>
        private IActionResult DeleteLicenseFromHistoryTable(SOAPRequestEnvelope request)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.DeleteLicenseFromHistoryTableResponse = new DeleteLicenseFromHistoryTableResponse();
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(request);

                DeleteLicenseFromHistoryTableRequest requestData = request.Body.DeleteLicenseFromHistoryTable;
                // Passes the fixed value -1 as the license id argument.
                // DeleteLicenseFromHistoryTableEx calls the same service method with the caller's
                // licenseID, and otherwise the two handlers are identical.
                QlmLicenseServer.QlmLicenseService.DeleteLicenseFromHistoryTable(qlmContext, requestData.eActivationKey, requestData.computerID, -1, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1415, QlmEventType.Error, "DeleteLicenseFromHistoryTable", string.Empty, ex.Message);
            }
            finally
            {
                // The result text is the only output, and it is empty if the call threw before
                // writing it.
                response.Body.DeleteLicenseFromHistoryTableResponse.result = result;
            }
            return Ok(response);
        }

        /// <summary>
        /// the Web method DeleteLicenseFromHistoryTableEx.
        /// </summary>
        private IActionResult DeleteLicenseFromHistoryTableEx(SOAPRequestEnvelope request)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.DeleteLicenseFromHistoryTableExResponse = new DeleteLicenseFromHistoryTableExResponse();
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(request);

                DeleteLicenseFromHistoryTableExRequest requestData = request.Body.DeleteLicenseFromHistoryTableEx;
                // The only difference from DeleteLicenseFromHistoryTable is that licenseID comes
                // from the request instead of being -1.
                QlmLicenseServer.QlmLicenseService.DeleteLicenseFromHistoryTable(qlmContext, requestData.eActivationKey, requestData.computerID, requestData.licenseID, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1420, QlmEventType.Error, "DeleteLicenseFromHistoryTableEx", string.Empty, ex.Message);
            }
            finally
            {
                // Returned in result on every path.
                response.Body.DeleteLicenseFromHistoryTableExResponse.result = result;
            }
            return Ok(response);
        }

        [HttpGet("GetActivationKey")]
        [HttpPost("GetActivationKey")]
        public IActionResult GetActivationKey()
        {
            // Context setup runs outside the try, so a failure there is not logged by this action.
            this.EnsureContextInitialized();
            string key = string.Empty;
            string result = string.Empty;
            try
            {
                // Only qlmContext is passed, and nothing is captured from the call. The locals
                // declared above are not filled by it.
                QlmRestService.QlmLicenseServiceRest.GetActivationKey(qlmContext);
            }
            catch (Exception ex)
            {
                // Logged under its own event number, after which the client still gets the empty
                // result.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1540, QlmEventType.Error, "GetActivationKey", string.Empty, ex.Message);
            }
            return new EmptyResult();
        }

        [HttpGet("ValidateLicenseHttp")]
        [HttpPost("ValidateLicenseHttp")]
        public IActionResult ValidateLicenseHttp()
        {
            // Initializes qlmContext before use. An exception here escapes this action without an
            // event-log entry.
            this.EnsureContextInitialized();

            string results = string.Empty;
            try
            {
                // Validation is done entirely by the REST service, and nothing it returns is read
                // here.
                QlmRestService.QlmLicenseServiceRest.ValidateLicenseHttp(qlmContext);
            }
            catch (Exception ex)
            {
                // Failures are logged and then masked by the empty result that follows.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1425, QlmEventType.Error, "ValidateLicenseHttp", string.Empty, ex.Message);
            }

            return new EmptyResult();
        }

        /// <summary>
        /// the Web method DeleteLicenseSettingsTemplate.
        /// </summary>
        private IActionResult DeleteLicenseSettingsTemplate(SOAPRequestEnvelope request)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.DeleteLicenseSettingsTemplateResponse = new DeleteLicenseSettingsTemplateResponse();
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(request);

                DeleteLicenseSettingsTemplateRequest requestData = request.Body.DeleteLicenseSettingsTemplate;
                // Both eTemplateName and templateID are forwarded. Which of them identifies the
                // template is up to the service.
                QlmLicenseServer.QlmLicenseService.DeleteLicenseSettingsTemplate(qlmContext, requestData.eTemplateName, requestData.templateID, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1430, QlmEventType.Error, "DeleteLicenseSettingsTemplate", string.Empty, ex.Message);
            }
            finally
            {
                // Returned in the member named response.
                response.Body.DeleteLicenseSettingsTemplateResponse.response = result;
            }
            return Ok(response);
        }

        /// <summary>
        /// the Web method DeleteMultipleActivationsKeyLicense.
        /// </summary>
        private IActionResult DeleteMultipleActivationsKeyLicense(SOAPRequestEnvelope request)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.DeleteMultipleActivationsKeyLicenseResponse = new DeleteMultipleActivationsKeyLicenseResponse();
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(request);

                DeleteMultipleActivationsKeyLicenseRequest requestData = request.Body.DeleteMultipleActivationsKeyLicense;
                // Calls the Ex service method with string.Empty in the computer-key position.
                // DeleteSingleActivationKeyLicense makes this same call with the same arguments,
                // so changing one leaves the two out of step.
                QlmLicenseServer.QlmLicenseService.DeleteMultipleActivationsKeyLicenseEx(qlmContext, requestData.fieldName, requestData.eFieldValue, requestData.computerId, string.Empty, requestData.historyTable, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1435, QlmEventType.Error, "DeleteMultipleActivationsKeyLicense", string.Empty, ex.Message);
            }
            finally
            {
                // Result text is copied whether the delete ran or not.
                response.Body.DeleteMultipleActivationsKeyLicenseResponse.result = result;
            }
            return Ok(response);
        }

        /// <summary>
        /// the Web method DeleteMultipleActivationsKeyLicenseEx.
        /// </summary>
        private IActionResult DeleteMultipleActivationsKeyLicenseEx(SOAPRequestEnvelope request)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.DeleteMultipleActivationsKeyLicenseExResponse = new DeleteMultipleActivationsKeyLicenseExResponse();
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(request);

                DeleteMultipleActivationsKeyLicenseExRequest requestData = request.Body.DeleteMultipleActivationsKeyLicenseEx;
                // Passes the caller's computerKey where the non-Ex handler and
                // DeleteSingleActivationKeyLicense pass string.Empty. All other arguments match.
                QlmLicenseServer.QlmLicenseService.DeleteMultipleActivationsKeyLicenseEx(qlmContext, requestData.fieldName, requestData.eFieldValue, requestData.computerId, requestData.computerKey, requestData.historyTable, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1440, QlmEventType.Error, "DeleteMultipleActivationsKeyLicenseEx", string.Empty, ex.Message);
            }
            finally
            {
                // Copied in finally, so it is returned even after a logged failure.
                response.Body.DeleteMultipleActivationsKeyLicenseExResponse.result = result;
            }
            return Ok(response);
        }

        /// <summary>
        /// the Web method DeleteOrganization.
        /// </summary>
        private IActionResult DeleteOrganization(SOAPRequestEnvelope request)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.DeleteOrganizationResponse = new DeleteOrganizationResponse();
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(request);

                DeleteOrganizationRequest requestData = request.Body.DeleteOrganization;
                // organizationInfo is forwarded whole. This handler neither reads nor checks its
                // contents.
                QlmLicenseServer.QlmLicenseService.DeleteOrganization(qlmContext, requestData.organizationInfo, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1445, QlmEventType.Error, "DeleteOrganization", string.Empty, ex.Message);
            }
            finally
            {
                // The outcome is returned in the response member.
                response.Body.DeleteOrganizationResponse.response = result;
            }
            return Ok(response);
        }

        /// <summary>
        /// the Web method DeleteSingleActivationKeyLicense.
        /// </summary>
        private IActionResult DeleteSingleActivationKeyLicense(SOAPRequestEnvelope request)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.DeleteSingleActivationKeyLicenseResponse = new DeleteSingleActivationKeyLicenseResponse();
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(request);

                DeleteSingleActivationKeyLicenseRequest requestData = request.Body.DeleteSingleActivationKeyLicense;
                // Despite its name, this forwards exactly what DeleteMultipleActivationsKeyLicense
                // forwards, including string.Empty for the computer key.
                QlmLicenseServer.QlmLicenseService.DeleteMultipleActivationsKeyLicenseEx(qlmContext, requestData.fieldName, requestData.eFieldValue, requestData.computerId, string.Empty, requestData.historyTable, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1450, QlmEventType.Error, "DeleteSingleActivationKeyLicense", string.Empty, ex.Message);
            }
            finally
            {
                // Result is copied on every path, as in the sibling handlers.
                response.Body.DeleteSingleActivationKeyLicenseResponse.result = result;
            }
            return Ok(response);
        }

        /// <summary>
        /// the Web method DeleteUser.
        /// </summary>
        private IActionResult DeleteUser(SOAPRequestEnvelope request)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.DeleteUserResponse = new DeleteUserResponse();
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(request);

                DeleteUserRequest requestData = request.Body.DeleteUser;
                // Passes identityUserManager and a fixed false in the position where DeleteUserEx
                // passes the request's deleteUserAccount flag. This handler therefore always sends
                // false there.
                QlmLicenseServer.QlmLicenseService.DeleteUser(qlmContext, identityUserManager, requestData.eCustomerEmail, false, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1455, QlmEventType.Error, "DeleteUser", string.Empty, ex.Message);
            }
            finally
            {
                // Returned in result, which is empty if the call never wrote it.
                response.Body.DeleteUserResponse.result = result;
            }
            return Ok(response);
        }

        /// <summary>
        /// the Web method DeleteUserAccount.
        /// </summary>
        private IActionResult DeleteUserAccount(SOAPRequestEnvelope request)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.DeleteUserAccountResponse = new DeleteUserAccountResponse();
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(request);

                DeleteUserAccountRequest requestData = request.Body.DeleteUserAccount;
                // Uses identityUserManager like DeleteUser, but identifies the target by
                // eUserAccount instead of a customer email.
                QlmLicenseServer.QlmLicenseService.DeleteUserAccount(qlmContext, identityUserManager, requestData.eUserAccount, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1460, QlmEventType.Error, "DeleteUserAccount", string.Empty, ex.Message);
            }
            finally
            {
                // The result is set in finally so the envelope is complete on failure too.
                response.Body.DeleteUserAccountResponse.result = result;
            }
            return Ok(response);
        }

        /// <summary>
        /// the Web method DeleteUserEx.
        /// </summary>
        private IActionResult DeleteUserEx(SOAPRequestEnvelope request)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.DeleteUserExResponse = new DeleteUserExResponse();
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(request);

                DeleteUserExRequest requestData = request.Body.DeleteUserEx;
                // Same service call as DeleteUser, but the boolean comes from the request's
                // deleteUserAccount field instead of being fixed to false.
                QlmLicenseServer.QlmLicenseService.DeleteUser(qlmContext, identityUserManager, requestData.eCustomerEmail, requestData.deleteUserAccount, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1465, QlmEventType.Error, "DeleteUserEx", string.Empty, ex.Message);
            }
            finally
            {
                // The result is returned whether or not the call threw.
                response.Body.DeleteUserExResponse.result = result;
            }
            return Ok(response);
        }

        [HttpGet("DisableMaintenancePlanNotificationHttp")]
        [HttpPost("DisableMaintenancePlanNotificationHttp")]
        public IActionResult DisableMaintenancePlanNotificationHttp()
        {
            // Context setup precedes the try, as in most HTTP actions here, so its failures are
            // not logged by this action.
            this.EnsureContextInitialized();
            string results = string.Empty;

            try
            {
                // Unlike the other HTTP actions in this file, this calls
                // QlmLicenseServer.QlmLicenseService rather than
                // QlmRestService.QlmLicenseServiceRest.
                QlmLicenseServer.QlmLicenseService.DisableMaintenancePlanNotificationHttp(qlmContext);
            }
            catch (Exception ex)
            {
                // The exception is logged and the action still returns the empty result.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1470, QlmEventType.Error, "DisableMaintenancePlanNotificationHttp", string.Empty, ex.Message);
            }
            // The service writes its message into the response itself, as for the other HTTP routes.
            return new EmptyResult();
        }

        /// <summary>
        /// the Web method DownloadAffiliates.
        /// </summary>
        private IActionResult DownloadAffiliates(SOAPRequestEnvelope request)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.DownloadAffiliatesResponse = new DownloadAffiliatesResponse();
            string result = string.Empty;
            // new DateTime() equals DateTime.MinValue. Because it is passed by ref, this is the
            // value the service sees on entry and the one returned if the service leaves it
            // unchanged.
            DateTime affiliatesLastUpdateDate = new DateTime();
            // Starts empty and is passed by ref, so the service can read it and replace it with
            // the affiliate data.
            string affiliatesDataSet = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(request);

                DownloadAffiliatesRequest requestData = request.Body.DownloadAffiliates;
                // eRequest is forwarded along with two ref values that the service may overwrite,
                // plus the out result.
                QlmLicenseServer.QlmLicenseService.DownloadAffiliates(qlmContext, requestData.eRequest, ref affiliatesLastUpdateDate, ref affiliatesDataSet, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1475, QlmEventType.Error, "DownloadAffiliates", string.Empty, ex.Message);
            }
            finally
            {
                // All three outputs are copied in finally. A failure midway can return a result
                // together with whatever the ref values held at the throw.
                response.Body.DownloadAffiliatesResponse.result = result;
                response.Body.DownloadAffiliatesResponse.lastAffiliateUpdate = affiliatesLastUpdateDate;
                response.Body.DownloadAffiliatesResponse.eDataSet = affiliatesDataSet;
            }
            return Ok(response);
        }

        /// <summary>
        /// the Web method DownloadComputerProperties.
        /// </summary>
        private IActionResult DownloadComputerProperties(SOAPRequestEnvelope request)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.DownloadComputerPropertiesResponse = new DownloadComputerPropertiesResponse();
            string result = string.Empty;
            // An empty starting value for the ref data set. The client receives it unchanged if
            // the call fails early.
            string eDataSet = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(request);

                DownloadComputerPropertiesRequest requestData = request.Body.DownloadComputerProperties;
                // Looks up computer properties by eActivationKey and fills eDataSet through ref.
                QlmLicenseServer.QlmLicenseService.DownloadComputerProperties(qlmContext, requestData.eActivationKey, ref eDataSet, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1480, QlmEventType.Error, "DownloadComputerProperties", string.Empty, ex.Message);
            }
            finally
            {
                response.Body.DownloadComputerPropertiesResponse.result = result;
                // The data set text is returned next to result on every path.
                response.Body.DownloadComputerPropertiesResponse.eDataSet = eDataSet;
            }
            return Ok(response);
        }

        /// <summary>
        /// the Web method DownloadECommerceProviders.
        /// </summary>
        private IActionResult DownloadECommerceProviders(SOAPRequestEnvelope request)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.DownloadECommerceProvidersResponse = new DownloadECommerceProvidersResponse();
            string result = string.Empty;
            // The ref target for the providers XML. It is empty unless the service assigns it.
            string eProvidersXml = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(request);

                DownloadECommerceProvidersRequest requestData = request.Body.DownloadECommerceProviders;
                // Forwards eRequest and lets the service fill eProvidersXml and result.
                QlmLicenseServer.QlmLicenseService.DownloadECommerceProviders(qlmContext, requestData.eRequest, ref eProvidersXml, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1485, QlmEventType.Error, "DownloadECommerceProviders", string.Empty, ex.Message);
            }
            finally
            {
                response.Body.DownloadECommerceProvidersResponse.result = result;
                // Both values are copied even on failure, so an empty XML string with a result
                // text can signal an error.
                response.Body.DownloadECommerceProvidersResponse.eProvidersXml = eProvidersXml;
            }
            return Ok(response);
        }

        /// <summary>
        /// the Web method DownloadEmailTemplates.
        /// </summary>
        private IActionResult DownloadEmailTemplates(SOAPRequestEnvelope request)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.DownloadEmailTemplatesResponse = new DownloadEmailTemplatesResponse();
            string result = string.Empty;
            // Starts null, so the response carries a null emailTemplates array if the service
            // never assigns one or throws first.
            byte[] emailTemplates = null;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(request);

                DownloadEmailTemplatesRequest requestData = request.Body.DownloadEmailTemplates;
                // eVersion is forwarded, and the templates come back as a byte array through ref.
                QlmLicenseServer.QlmLicenseService.DownloadEmailTemplates(qlmContext, requestData.eVersion, ref emailTemplates, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1490, QlmEventType.Error, "DownloadEmailTemplates", string.Empty, ex.Message);
            }
            finally
            {
                response.Body.DownloadEmailTemplatesResponse.result = result;
                // The byte array is put into the response as the service left it, with no copy or
                // check here.
                response.Body.DownloadEmailTemplatesResponse.emailTemplates = emailTemplates;
            }
            return Ok(response);
        }

        /// <summary>
        /// the Web method DownloadOrganizations.
        /// </summary>
        private IActionResult DownloadOrganizations(SOAPRequestEnvelope request)
        {
            SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
            response.Body.DownloadOrganizationsResponse = new DownloadOrganizationsResponse();
            string result = string.Empty;
            string eDataSet = string.Empty;
            // DateTime.MinValue on entry. Passed by ref, it may be read and replaced by the
            // service.
            DateTime lastUpdate = new DateTime();

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(request);

                DownloadOrganizationsRequest requestData = request.Body.DownloadOrganizations;
                // Same ref pattern as DownloadAffiliates: a last-update time and a data set
                // string, both filled by the service.
                QlmLicenseServer.QlmLicenseService.DownloadOrganizations(qlmContext, requestData.eRequest, ref lastUpdate, ref eDataSet, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1495, QlmEventType.Error, "DownloadOrganizations", string.Empty, ex.Message);
            }
            finally
            {
                // result, lastUpdate and eDataSet are all copied in finally, so the response
                // always has all three members set.
                response.Body.DownloadOrganizationsResponse.result = result;
                response.Body.DownloadOrganizationsResponse.lastUpdate = lastUpdate;
                response.Body.DownloadOrganizationsResponse.eDataSet = eDataSet;
            }
            return Ok(response);
        }
    }
}
