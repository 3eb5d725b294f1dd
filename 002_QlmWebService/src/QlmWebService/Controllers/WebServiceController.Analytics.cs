/*
 * Adapts SOAP license and analytics calls, plus three-and-one plain HTTP routes, onto a license
 * service context shared by the partial controller. Every SOAP handler follows the same sequence.
 * It builds a response envelope with an empty typed response object, checks the request envelope,
 * and pulls the matching typed request from its body. It then forwards the request fields to
 * QlmLicenseServer.QlmLicenseService or QlmRestService.QlmLicenseServiceRest together with
 * qlmContext, and copies the output strings into the envelope. Exceptions are caught and written
 * to the event log instead of escaping, so callers always get HTTP 200 with an envelope. The
 * Http-suffixed public actions first call EnsureContextInitialized, pass only qlmContext to the
 * REST service, and return an empty result.
 */
namespace QlmWebService.Controllers
{
    using System;
    using Microsoft.AspNetCore.Mvc;
    using QlmServerHelper;
    using SOAP;
    using global::SOAP.Model;

    /// <summary>
    /// Defines the <see cref="WebServiceController"/> class.
    /// </summary>
    public partial class WebServiceController : SOAPControllerBase
    {
        /// <summary>
        /// The AddUserEx2
        /// </summary>
        private IActionResult AddUserEx2(SOAPRequestEnvelope requestEnvelope)
        {
            // The envelope is created before the try block so that a reply object exists even when
            // validation or the service call throws. SOAP handlers are private and have no route
            // attribute, so MVC does not expose them as actions.
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            // The typed response object is attached here, outside the try block, because the
            // finally block writes into it. If it were created inside the try block, a failure
            // before this point would make the finally assignment dereference null.
            responseEnvelope.Body.AddUserEx2Response = new QlmWebService.Model.SOAP.AddUserEx2Response();
            // Starts empty so that, when the call throws before assigning its out parameter, the
            // client receives an empty response string rather than a missing element.
            string response = string.Empty;

            try
            {
                // The check runs before the body is read. Any exception it raises skips the
                // service call and goes to the catch block, so the reply carries an empty
                // response.
                QlmWebService.QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);

                // Reads only the body member that matches this operation. Other members of the
                // body are ignored by this handler.
                QlmWebService.Model.SOAP.AddUserEx2Request request = requestEnvelope.Body.AddUserEx2;

                // Forwards every customer field unchanged and passes -1 in the position where
                // AddUserEx3 passes request.organizationID. This is the only difference between
                // the two handlers.
                QlmLicenseServer.QlmLicenseService.AddUserEx(qlmContext, request.customerName, request.eCustomerEmail, request.customerPhone,
                    request.customerFax, request.customerMobile, request.customerCompany, request.customerAddress1, request.customerAddress2, 
                    request.customerCity, request.customerState, request.customerZip, request.customerCountry, request.customerIP,
                    request.customerNotes, request.includeInMailList, request.affiliateID, request.privacyConsent,
                    request.updateIfExists, -1, out response);
            }
            catch (Exception e)
            {
                // Only e.Message is logged and the exception is not rethrown. As a result, a
                // failing call still produces a normal 200 reply, and the caller learns of the
                // error only through the empty or partial response string.
                QlmWebService.QlmWebServiceHelper.WriteEventLog("WebServiceController", 565, QlmLicenseLib.QlmEventType.Error, "AddUserEx2", "", e.Message);
            }
            finally
            {
                // Runs on success and on failure. On failure the local holds string.Empty, unless
                // the service assigned its out parameter before throwing.
                responseEnvelope.Body.AddUserEx2Response.response = response;
            }

            // Ok wraps the envelope with status 200 whatever happened above. Serialization of the
            // envelope is left to the configured MVC formatters.
            return Ok(responseEnvelope);
        }

        /// <summary>
        /// The AddUserEx3
        /// </summary>
        private IActionResult AddUserEx3(SOAPRequestEnvelope requestEnvelope)
        {
            // Same sequence as AddUserEx2: envelope first, empty response, validate, read the
            // typed request, call the service, log on failure, copy in finally.
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.AddUserEx3Response = new QlmWebService.Model.SOAP.AddUserEx3Response();
            string response = string.Empty;

            try
            {
                QlmWebService.QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);

                QlmWebService.Model.SOAP.AddUserEx3Request request = requestEnvelope.Body.AddUserEx3;

                // Calls the same AddUserEx service method as AddUserEx2, but forwards
                // request.organizationID instead of the fixed -1.
                QlmLicenseServer.QlmLicenseService.AddUserEx(qlmContext, request.customerName, request.eCustomerEmail, request.customerPhone,
                    request.customerFax, request.customerMobile, request.customerCompany, request.customerAddress1, request.customerAddress2, 
                    request.customerCity, request.customerState, request.customerZip, request.customerCountry, request.customerIP, 
                    request.customerNotes, request.includeInMailList, request.affiliateID, request.privacyConsent, 
                    request.updateIfExists, request.organizationID, out response);
            }
            catch (Exception e)
            {
                // Each handler logs with its own method name and its own number. Here that is 570,
                // five above AddUserEx2's 565.
                QlmWebService.QlmWebServiceHelper.WriteEventLog("WebServiceController", 570, QlmLicenseLib.QlmEventType.Error, "AddUserEx3", "", e.Message);
            }
            finally
            {
                // Copied in finally so the reply carries whatever the service wrote, or the
                // initial empty string on failure.
                responseEnvelope.Body.AddUserEx3Response.response = response;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// The AddUserEx4
        /// </summary>
        private IActionResult AddUserEx4(SOAPRequestEnvelope requestEnvelope)
        {
            // Unlike AddUserEx2 and AddUserEx3, this handler receives the customer as one
            // customerInfo object rather than as separate fields.
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.AddUserEx4Response = new QlmWebService.Model.SOAP.AddUserEx4Response();
            string response = string.Empty;

            try
            {
                QlmWebService.QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);

                QlmWebService.Model.SOAP.AddUserEx4Request request = requestEnvelope.Body.AddUserEx4;

                // Uses the service's AddUserEx2 method, not AddUserEx, and passes false in the
                // position where AddUserEx5 forwards request.createUserAccount.
                QlmLicenseServer.QlmLicenseService.AddUserEx2(qlmContext, request.customerInfo, request.updateIfExists, false, out response);
            }
            catch (Exception e)
            {
                // Logged with number 575. The exception is swallowed as in the other handlers.
                QlmWebService.QlmWebServiceHelper.WriteEventLog("WebServiceController", 575, QlmLicenseLib.QlmEventType.Error, "AddUserEx4", "", e.Message);
            }
            finally
            {
                responseEnvelope.Body.AddUserEx4Response.response = response;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// The AddUserEx5
        /// </summary>
        private IActionResult AddUserEx5(SOAPRequestEnvelope requestEnvelope)
        {
            // Mirrors AddUserEx4 step for step. The only difference is the origin of the third
            // service argument.
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.AddUserEx5Response = new QlmWebService.Model.SOAP.AddUserEx5Response();
            string response = string.Empty;

            try
            {
                QlmWebService.QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);

                QlmWebService.Model.SOAP.AddUserEx5Request request = requestEnvelope.Body.AddUserEx5;

                // Forwards request.createUserAccount where AddUserEx4 hard-codes false. Everything
                // else matches AddUserEx4.
                QlmLicenseServer.QlmLicenseService.AddUserEx2(qlmContext, request.customerInfo, request.updateIfExists, request.createUserAccount, out response);
            }
            catch (Exception e)
            {
                QlmWebService.QlmWebServiceHelper.WriteEventLog("WebServiceController", 580, QlmLicenseLib.QlmEventType.Error, "AddUserEx5", "", e.Message);
            }
            finally
            {
                responseEnvelope.Body.AddUserEx5Response.response = response;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// The AnalyticsAddInstall
        /// </summary>
        private IActionResult AnalyticsAddInstall(SOAPRequestEnvelope requestEnvelope)
        {
            // The analytics add and update handlers route to QlmRestService.QlmLicenseServiceRest
            // rather than QlmLicenseServer.QlmLicenseService, though the envelope handling is
            // identical.
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.AnalyticsAddInstallResponse = new QlmWebService.Model.SOAP.AnalyticsAddInstallResponse();
            string response = string.Empty;

            try
            {
                QlmWebService.QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);

                QlmWebService.Model.SOAP.AnalyticsAddInstallRequest request = requestEnvelope.Body.AnalyticsAddInstall;

                // Passes the install details in a fixed order: version strings, computer identity,
                // keys, trial flag, product name, and major/minor version. Reordering request
                // fields here would silently bind them to the wrong parameters.
                QlmRestService.QlmLicenseServiceRest.AnalyticsAddInstall(qlmContext, request.eSoftwareVersion, request.osVersion, request.computerName,
                    request.computerID, request.activationKey, request.computerKey, request.trial, request.productName, request.majorVersion,
                    request.minorVersion, out response);
            }
            catch (Exception e)
            {
                QlmWebService.QlmWebServiceHelper.WriteEventLog("WebServiceController", 585, QlmLicenseLib.QlmEventType.Error, "AnalyticsAddInstall", "", e.Message);
            }
            finally
            {
                // Only the response string is returned. This handler produces no dataSet.
                responseEnvelope.Body.AnalyticsAddInstallResponse.response = response;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// The AnalyticsAddInstallEx
        /// </summary>
        private IActionResult AnalyticsAddInstallEx(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.AnalyticsAddInstallExResponse = new QlmWebService.Model.SOAP.AnalyticsAddInstallExResponse();
            string response = string.Empty;

            try
            {
                QlmWebService.QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);

                QlmWebService.Model.SOAP.AnalyticsAddInstallExRequest request = requestEnvelope.Body.AnalyticsAddInstallEx;

                // Same argument list as AnalyticsAddInstall, followed by request.customData1
                // through customData3 just before the out parameter.
                QlmRestService.QlmLicenseServiceRest.AnalyticsAddInstallEx(qlmContext, request.eSoftwareVersion, request.osVersion, request.computerName,
                    request.computerID, request.activationKey, request.computerKey, request.trial, request.productName, request.majorVersion,
                    request.minorVersion, request.customData1, request.customData2, request.customData3, out response);
            }
            catch (Exception e)
            {
                QlmWebService.QlmWebServiceHelper.WriteEventLog("WebServiceController", 590, QlmLicenseLib.QlmEventType.Error, "AnalyticsAddInstallEx", "", e.Message);
            }
            finally
            {
                // Filled in finally, so an exception still yields an AnalyticsAddInstallExResponse
                // holding an empty string.
                responseEnvelope.Body.AnalyticsAddInstallExResponse.response = response;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// The AnalyticsAddInstallHttp
        /// </summary>
        [HttpGet("AnalyticsAddInstallHttp")]
        [HttpPost("AnalyticsAddInstallHttp")]
        public IActionResult AnalyticsAddInstallHttp()
        {
            // Called before qlmContext is used. The SOAP handlers in this file do not call it
            // themselves and use qlmContext directly.
            EnsureContextInitialized();

            string response = string.Empty;

            try
            {
                // Only qlmContext is passed. This action reads no route, query or body values
                // itself, and it accepts both GET and POST on the same route.
                QlmRestService.QlmLicenseServiceRest.AnalyticsAddInstallHttp(qlmContext);
            }
            catch (Exception e)
            {
                // Failures are logged with number 595 and otherwise ignored. The action returns
                // the same empty result whether or not the call succeeded.
                QlmWebService.QlmWebServiceHelper.WriteEventLog("WebServiceController", 595, QlmLicenseLib.QlmEventType.Error, "AnalyticsAddInstallHttp", "", e.Message);
            }

            // EmptyResult adds no body of its own. The controller writes no content for this
            // route.
            return new EmptyResult();
        }

        /// <summary>
        /// The AnalyticsDeleteInstall
        /// </summary>
        private IActionResult AnalyticsDeleteInstall(SOAPRequestEnvelope requestEnvelope)
        {
            // Envelope handling is identical to the other SOAP handlers. Only the request and
            // response member names change.
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.AnalyticsDeleteInstallResponse = new QlmWebService.Model.SOAP.AnalyticsDeleteInstallResponse();
            string response = string.Empty;

            try
            {
                QlmWebService.QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);

                QlmWebService.Model.SOAP.AnalyticsDeleteInstallRequest request = requestEnvelope.Body.AnalyticsDeleteInstall;

                // Deletes by a single install identifier through
                // QlmLicenseServer.QlmLicenseService. AnalyticsRemoveInstall takes the same kind
                // of identifier but goes through the REST service class.
                QlmLicenseServer.QlmLicenseService.AnalyticsDeleteInstall(qlmContext, request.eInstallID, out response);
            }
            catch (Exception e)
            {
                // Logged with number 600. The client still receives 200 with an empty response.
                QlmWebService.QlmWebServiceHelper.WriteEventLog("WebServiceController", 600, QlmLicenseLib.QlmEventType.Error, "AnalyticsDeleteInstall", "", e.Message);
            }
            finally
            {
                responseEnvelope.Body.AnalyticsDeleteInstallResponse.response = response;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// The AnalyticsDeleteInstalls
        /// </summary>
        private IActionResult AnalyticsDeleteInstalls(SOAPRequestEnvelope requestEnvelope)
        {
            // Plural counterpart of AnalyticsDeleteInstall. It selects installs by a filter rather
            // than by one identifier.
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.AnalyticsDeleteInstallsResponse = new QlmWebService.Model.SOAP.AnalyticsDeleteInstallsResponse();
            string response = string.Empty;

            try
            {
                QlmWebService.QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);

                QlmWebService.Model.SOAP.AnalyticsDeleteInstallsRequest request = requestEnvelope.Body.AnalyticsDeleteInstalls;

                // The filter string request.eFilter is forwarded unchanged. Its format is
                // interpreted only by the service.
                QlmLicenseServer.QlmLicenseService.AnalyticsDeleteInstalls(qlmContext, request.eFilter, out response);
            }
            catch (Exception e)
            {
                QlmWebService.QlmWebServiceHelper.WriteEventLog("WebServiceController", 605, QlmLicenseLib.QlmEventType.Error, "AnalyticsDeleteInstalls", "", e.Message);
            }
            finally
            {
                responseEnvelope.Body.AnalyticsDeleteInstallsResponse.response = response;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// The AnalyticsGetAllInstalls
        /// </summary>
        private IActionResult AnalyticsGetAllInstalls(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.AnalyticsGetAllInstallsResponse = new QlmWebService.Model.SOAP.AnalyticsGetAllInstallsResponse();
            string response = string.Empty;
            // Second output of the query. It starts empty for the same reason as response: it is
            // what the client sees if the call throws.
            string dataSet = string.Empty;

            try
            {
                QlmWebService.QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);

                QlmWebService.Model.SOAP.AnalyticsGetAllInstallsRequest request = requestEnvelope.Body.AnalyticsGetAllInstalls;

                // The service fills two out parameters, the data as a string in dataSet and a
                // status string in response.
                QlmLicenseServer.QlmLicenseService.AnalyticsGetAllInstalls(qlmContext, request.eFilter, out dataSet, out response);
            }
            catch (Exception e)
            {
                QlmWebService.QlmWebServiceHelper.WriteEventLog("WebServiceController", 610, QlmLicenseLib.QlmEventType.Error, "AnalyticsGetAllInstalls", "", e.Message);
            }
            finally
            {
                // Both outputs are copied in finally. On failure both are usually empty strings,
                // so clients should check for an empty dataSet before parsing it.
                responseEnvelope.Body.AnalyticsGetAllInstallsResponse.response = response;
                // dataSet travels as a string inside the envelope. This handler does not parse or
                // reshape it.
                responseEnvelope.Body.AnalyticsGetAllInstallsResponse.dataSet = dataSet;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// The AnalyticsGetInstallsByDay
        /// </summary>
        private IActionResult AnalyticsGetInstallsByDay(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.AnalyticsGetInstallsByDayResponse = new QlmWebService.Model.SOAP.AnalyticsGetInstallsByDayResponse();
            string response = string.Empty;
            string dataSet = string.Empty;

            try
            {
                QlmWebService.QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);

                QlmWebService.Model.SOAP.AnalyticsGetInstallsByDayRequest request = requestEnvelope.Body.AnalyticsGetInstallsByDay;

                // Adds request.dateField after the filter. The service uses it together with
                // eFilter to group installs by day.
                QlmLicenseServer.QlmLicenseService.AnalyticsGetInstallsByDay(qlmContext, request.eFilter, request.dateField, out dataSet, out response);
            }
            catch (Exception e)
            {
                QlmWebService.QlmWebServiceHelper.WriteEventLog("WebServiceController", 615, QlmLicenseLib.QlmEventType.Error, "AnalyticsGetInstallsByDay", "", e.Message);
            }
            finally
            {
                // Response and dataSet are copied together, so the pair always comes from the same
                // call or both keep their initial empty values.
                responseEnvelope.Body.AnalyticsGetInstallsByDayResponse.response = response;
                responseEnvelope.Body.AnalyticsGetInstallsByDayResponse.dataSet = dataSet;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// The AnalyticsGetUsersPerDay
        /// </summary>
        private IActionResult AnalyticsGetUsersPerDay(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.AnalyticsGetUsersPerDayResponse = new QlmWebService.Model.SOAP.AnalyticsGetUsersPerDayResponse();
            string response = string.Empty;
            string dataSet = string.Empty;

            try
            {
                QlmWebService.QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);

                QlmWebService.Model.SOAP.AnalyticsGetUsersPerDayRequest request = requestEnvelope.Body.AnalyticsGetUsersPerDay;

                // Same argument shape as AnalyticsGetInstallsByDay: context, filter, date field,
                // then the two outputs.
                QlmLicenseServer.QlmLicenseService.AnalyticsGetUsersPerDay(qlmContext, request.eFilter, request.dateField, out dataSet, out response);
            }
            catch (Exception e)
            {
                QlmWebService.QlmWebServiceHelper.WriteEventLog("WebServiceController", 620, QlmLicenseLib.QlmEventType.Error, "AnalyticsGetUsersPerDay", "", e.Message);
            }
            finally
            {
                // Filled in finally like the other analytics queries. Either both values come from
                // the service or both stay empty.
                responseEnvelope.Body.AnalyticsGetUsersPerDayResponse.response = response;
                responseEnvelope.Body.AnalyticsGetUsersPerDayResponse.dataSet = dataSet;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// The AnalyticsRemoveInstall
        /// </summary>
        private IActionResult AnalyticsRemoveInstall(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.AnalyticsRemoveInstallResponse = new QlmWebService.Model.SOAP.AnalyticsRemoveInstallResponse();
            string response = string.Empty;
            string dataSet = string.Empty;

            try
            {
                QlmWebService.QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);

                QlmWebService.Model.SOAP.AnalyticsRemoveInstallRequest request = requestEnvelope.Body.AnalyticsRemoveInstall;

                // Goes through QlmRestService.QlmLicenseServiceRest with one install identifier.
                // Only the response string is returned to the client.
                QlmRestService.QlmLicenseServiceRest.AnalyticsRemoveInstall(qlmContext, request.eInstallID, out response);
            }
            catch (Exception e)
            {
                QlmWebService.QlmWebServiceHelper.WriteEventLog("WebServiceController", 625, QlmLicenseLib.QlmEventType.Error, "AnalyticsRemoveInstall", "", e.Message);
            }
            finally
            {
                // Only response is written into the envelope for this operation.
                responseEnvelope.Body.AnalyticsRemoveInstallResponse.response = response;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// The AnalyticsRemoveInstallHttp
        /// </summary>
        [HttpGet("AnalyticsRemoveInstallHttp")]
        [HttpPost("AnalyticsRemoveInstallHttp")]
        public IActionResult AnalyticsRemoveInstallHttp()
        {
            // Same context setup as the other Http actions. It is needed before qlmContext is
            // handed to the REST service.
            EnsureContextInitialized();

            string response = string.Empty;

            try
            {
                // All input for the removal reaches the service through qlmContext. The action
                // itself takes no parameters.
                QlmRestService.QlmLicenseServiceRest.AnalyticsRemoveInstallHttp(qlmContext);
            }
            catch (Exception e)
            {
                QlmWebService.QlmWebServiceHelper.WriteEventLog("WebServiceController", 630, QlmLicenseLib.QlmEventType.Error, "AnalyticsRemoveInstallHttp", "", e.Message);
            }

            // No body is produced here, on success or after a logged failure.
            return new EmptyResult();
        }

        /// <summary>
        /// The AnalyticsUpdateInstall
        /// </summary>
        private IActionResult AnalyticsUpdateInstall(SOAPRequestEnvelope requestEnvelope)
        {
            // Same sequence as AnalyticsAddInstall, plus an install identifier that names the
            // record being updated.
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.AnalyticsUpdateInstallResponse = new QlmWebService.Model.SOAP.AnalyticsUpdateInstallResponse();
            string response = string.Empty;
            string dataSet = string.Empty;

            try
            {
                QlmWebService.QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);

                QlmWebService.Model.SOAP.AnalyticsUpdateInstallRequest request = requestEnvelope.Body.AnalyticsUpdateInstall;

                // Note that this request's field is softwareVersion, whereas the add requests use
                // eSoftwareVersion. The install ID comes first, followed by the same order as
                // AnalyticsAddInstall.
                QlmRestService.QlmLicenseServiceRest.AnalyticsUpdateInstall(qlmContext, request.eInstallID, request.softwareVersion, request.osVersion,
                    request.computerName, request.computerID, request.activationKey, request.computerKey, request.trial, request.productName,
                    request.majorVersion, request.minorVersion, out response);
            }
            catch (Exception e)
            {
                // Logged with number 635. The exception does not reach the client.
                QlmWebService.QlmWebServiceHelper.WriteEventLog("WebServiceController", 635, QlmLicenseLib.QlmEventType.Error, "AnalyticsUpdateInstall", "", e.Message);
            }
            finally
            {
                responseEnvelope.Body.AnalyticsUpdateInstallResponse.response = response;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// The AnalyticsUpdateInstallEx
        /// </summary>
        private IActionResult AnalyticsUpdateInstallEx(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.AnalyticsUpdateInstallExResponse = new QlmWebService.Model.SOAP.AnalyticsUpdateInstallExResponse();
            string response = string.Empty;
            string dataSet = string.Empty;

            try
            {
                QlmWebService.QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);

                QlmWebService.Model.SOAP.AnalyticsUpdateInstallExRequest request = requestEnvelope.Body.AnalyticsUpdateInstallEx;

                // Extends AnalyticsUpdateInstall with customData1 through customData3 in the same
                // trailing position used by AnalyticsAddInstallEx.
                QlmRestService.QlmLicenseServiceRest.AnalyticsUpdateInstallEx(qlmContext, request.eInstallID, request.softwareVersion,
                    request.osVersion, request.computerName, request.computerID, request.activationKey, request.computerKey, request.trial,
                    request.productName, request.majorVersion, request.minorVersion, request.customData1, request.customData2,
                    request.customData3, out response);
            }
            catch (Exception e)
            {
                QlmWebService.QlmWebServiceHelper.WriteEventLog("WebServiceController", 640, QlmLicenseLib.QlmEventType.Error, "AnalyticsUpdateInstallEx", "", e.Message);
            }
            finally
            {
                // Only the response string is sent back for this update.
                responseEnvelope.Body.AnalyticsUpdateInstallExResponse.response = response;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// The AnalyticsUpdateInstallHttp
        /// </summary>
        [HttpGet("AnalyticsUpdateInstallHttp")]
        [HttpPost("AnalyticsUpdateInstallHttp")]
        public IActionResult AnalyticsUpdateInstallHttp()
        {
            // Context setup happens before the service call, as in every Http-suffixed action.
            EnsureContextInitialized();

            string response = string.Empty;

            try
            {
                // The REST service gets only the context. GET and POST on this route reach the
                // same code.
                QlmRestService.QlmLicenseServiceRest.AnalyticsUpdateInstallHttp(qlmContext);
            }
            catch (Exception e)
            {
                // Logged with number 645, and the empty result is returned regardless.
                QlmWebService.QlmWebServiceHelper.WriteEventLog("WebServiceController", 645, QlmLicenseLib.QlmEventType.Error, "AnalyticsUpdateInstallHttp", "", e.Message);
            }

            return new EmptyResult();
        }

        /// <summary>
        /// The AnalyticsUpdateLastAccessedDate
        /// </summary>
        private IActionResult AnalyticsUpdateLastAccessedDate(SOAPRequestEnvelope requestEnvelope)
        {
            // Lightest update in the file: it touches only an install's last accessed date,
            // identified by eInstallID.
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.AnalyticsUpdateLastAccessedDateResponse = new QlmWebService.Model.SOAP.AnalyticsUpdateLastAccessedDateResponse();
            string response = string.Empty;
            string dataSet = string.Empty;

            try
            {
                QlmWebService.QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);

                QlmWebService.Model.SOAP.AnalyticsUpdateLastAccessedDateRequest request = requestEnvelope.Body.AnalyticsUpdateLastAccessedDate;

                // Uses the REST service class, which also handles the Http variant of this
                // operation.
                QlmRestService.QlmLicenseServiceRest.AnalyticsUpdateLastAccessedDate(qlmContext, request.eInstallID, out response);
            }
            catch (Exception e)
            {
                QlmWebService.QlmWebServiceHelper.WriteEventLog("WebServiceController", 650, QlmLicenseLib.QlmEventType.Error, "AnalyticsUpdateLastAccessedDate", "", e.Message);
            }
            finally
            {
                responseEnvelope.Body.AnalyticsUpdateLastAccessedDateResponse.response = response;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// The AnalyticsUpdateLastAccessedDateHttp
        /// </summary>
        [HttpGet("AnalyticsUpdateLastAccessedDateHttp")]
        [HttpPost("AnalyticsUpdateLastAccessedDateHttp")]
        public IActionResult AnalyticsUpdateLastAccessedDateHttp()
        {
            // Prepares qlmContext before the service reads from it.
            EnsureContextInitialized();

            string response = string.Empty;

            try
            {
                // The service receives the context only. Any per-request input is taken from
                // there, not from action parameters.
                QlmRestService.QlmLicenseServiceRest.AnalyticsUpdateLastAccessedDateHttp(qlmContext);
            }
            catch (Exception e)
            {
                QlmWebService.QlmWebServiceHelper.WriteEventLog("WebServiceController", 655, QlmLicenseLib.QlmEventType.Error, "AnalyticsUpdateLastAccessedDateHttp", "", e.Message);
            }

            // The controller returns no body for this route.
            return new EmptyResult();
        }

        /// <summary>
        /// The ArchiveLicenses
        /// </summary>
        private IActionResult ArchiveLicenses(SOAPRequestEnvelope requestEnvelope)
        {
            // Same envelope sequence, but the output lands in a field named result rather than
            // response.
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.ArchiveLicensesResponse = new QlmWebService.Model.SOAP.ArchiveLicensesResponse();
            string response = string.Empty;

            try
            {
                QlmWebService.QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);

                QlmWebService.Model.SOAP.ArchiveLicensesRequest request = requestEnvelope.Body.ArchiveLicenses;

                // Forwards the key list, the revoked and expired-trial flags, expiredDays, the
                // from and to range, and the simulate flag, all unchanged. The handler applies no
                // defaults or checks of its own.
                QlmLicenseServer.QlmLicenseService.ArchiveLicenses(qlmContext, request.eActivationKeys, request.revoked,
                    request.expiredTrials, request.expiredDays, request.from, request.to, request.simulate, out response);
            }
            catch (Exception e)
            {
                QlmWebService.QlmWebServiceHelper.WriteEventLog("WebServiceController", 660, QlmLicenseLib.QlmEventType.Error, "ArchiveLicenses", "", e.Message);
            }
            finally
            {
                // ArchiveLicensesResponse exposes result instead of response, so the service's
                // response string is copied there.
                responseEnvelope.Body.ArchiveLicensesResponse.result = response;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// The CancelMaintenancePlan
        /// </summary>
        private IActionResult CancelMaintenancePlan(SOAPRequestEnvelope requestEnvelope)
        {
            // Builds the CancelMaintenancePlanResponse object up front, like the other handlers,
            // before validating the request.
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.CancelMaintenancePlanResponse = new QlmWebService.Model.SOAP.CancelMaintenancePlanResponse();
            string response = string.Empty;
            string result = string.Empty;

            try
            {
                QlmWebService.QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);

                QlmWebService.Model.SOAP.CancelMaintenancePlanRequest request = requestEnvelope.Body.CancelMaintenancePlan;

                // Cancels by a single activation key. CancelMaintenancePlanByFilter covers the
                // filter case.
                QlmLicenseServer.QlmLicenseService.CancelMaintenancePlan(qlmContext, request.eActivationKey, out response);
            }
            catch (Exception e)
            {
                // Logged with number 665. Control then falls through to the Ok reply.
                QlmWebService.QlmWebServiceHelper.WriteEventLog("WebServiceController", 665, QlmLicenseLib.QlmEventType.Error, "CancelMaintenancePlan", "", e.Message);
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// The CancelMaintenancePlanByFilter
        /// </summary>
        private IActionResult CancelMaintenancePlanByFilter(SOAPRequestEnvelope requestEnvelope)
        {
            // Filter-based counterpart of CancelMaintenancePlan, with the output stored in a field
            // named result.
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.CancelMaintenancePlanByFilterResponse = new QlmWebService.Model.SOAP.CancelMaintenancePlanByFilterResponse();
            string response = string.Empty;

            try
            {
                QlmWebService.QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);

                QlmWebService.Model.SOAP.CancelMaintenancePlanByFilterRequest request = requestEnvelope.Body.CancelMaintenancePlanByFilter;

                // request.eFilter selects which plans to cancel. The handler passes it through
                // untouched.
                QlmLicenseServer.QlmLicenseService.CancelMaintenancePlanByFilter(qlmContext, request.eFilter, out response);
            }
            catch (Exception e)
            {
                QlmWebService.QlmWebServiceHelper.WriteEventLog("WebServiceController", 670, QlmLicenseLib.QlmEventType.Error, "CancelMaintenancePlanByFilter", "", e.Message);
            }
            finally
            {
                // The service's response string goes into result, mirroring ArchiveLicenses.
                responseEnvelope.Body.CancelMaintenancePlanByFilterResponse.result = response;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// The CheckOutForOfflineUsage
        /// </summary>
        private IActionResult CheckOutForOfflineUsage(SOAPRequestEnvelope requestEnvelope)
        {
            // Checks out a license for offline use, keyed by activation key and computer ID.
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.CheckOutForOfflineUsageResponse = new QlmWebService.Model.SOAP.CheckOutForOfflineUsageResponse();
            string response = string.Empty;

            try
            {
                QlmWebService.QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);

                QlmWebService.Model.SOAP.CheckOutForOfflineUsageRequest request = requestEnvelope.Body.CheckOutForOfflineUsage;

                // offlineExpiryDate is forwarded exactly as received. This handler does not
                // compare it with the current time or range-check it.
                QlmLicenseServer.QlmLicenseService.CheckOutForOfflineUsage(qlmContext, request.eActivationKey, request.computerID,
                    request.offlineExpiryDate, out response);
            }
            catch (Exception e)
            {
                QlmWebService.QlmWebServiceHelper.WriteEventLog("WebServiceController", 675, QlmLicenseLib.QlmEventType.Error, "CheckOutForOfflineUsage", "", e.Message);
            }
            finally
            {
                // Copied in finally so an exception still yields an envelope with an empty
                // response.
                responseEnvelope.Body.CheckOutForOfflineUsageResponse.response = response;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// The CreateActivationKey
        /// </summary>
        private IActionResult CreateActivationKey(SOAPRequestEnvelope requestEnvelope)
        {
            // Starts the three key-creation handlers, which share the same leading arguments and
            // differ only in the service method and the trailing expiry fields.
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.CreateActivationKeyResponse = new QlmWebService.Model.SOAP.CreateActivationKeyResponse();
            string response = string.Empty;

            try
            {
                QlmWebService.QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);

                QlmWebService.Model.SOAP.CreateActivationKeyRequest request = requestEnvelope.Body.CreateActivationKey;

                // Forwards email, product ID, version numbers, features, quantity, the
                // multiple-activations flag, qlmVersion, vendor, userData1 and affiliateID in this
                // order. Each is passed straight from the request.
                QlmLicenseServer.QlmLicenseService.CreateActivationKey(qlmContext, request.eEmail, request.productID, request.majorVersion,
                    request.minorVersion, request.features, request.quantity, request.useMultipleActivationsKey, request.qlmVersion,
                    request.vendor, request.userData1, request.affiliateID, out response);
            }
            catch (Exception e)
            {
                // Logged with number 680, and the reply still carries an empty response.
                QlmWebService.QlmWebServiceHelper.WriteEventLog("WebServiceController", 680, QlmLicenseLib.QlmEventType.Error, "CreateActivationKey", "", e.Message);
            }
            finally
            {
                responseEnvelope.Body.CreateActivationKeyResponse.response = response;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// The CreateActivationKeyWithExpiryDate
        /// </summary>
        private IActionResult CreateActivationKeyWithExpiryDate(SOAPRequestEnvelope requestEnvelope)
        {
            // Same inputs as CreateActivationKey plus an expiry date and an expiry duration.
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.CreateActivationKeyWithExpiryDateResponse = new QlmWebService.Model.SOAP.CreateActivationKeyWithExpiryDateResponse();
            string response = string.Empty;

            try
            {
                QlmWebService.QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);

                QlmWebService.Model.SOAP.CreateActivationKeyWithExpiryDateRequest request = requestEnvelope.Body.CreateActivationKeyWithExpiryDate;

                // Both request.expiryDate and request.expiryDuration are forwarded together. This
                // handler does not choose between them or validate either one.
                QlmLicenseServer.QlmLicenseService.CreateActivationKeyWithExpiryDate(qlmContext, request.eEmail, request.productID, request.majorVersion, 
                    request.minorVersion, request.features, request.quantity, request.useMultipleActivationsKey, request.qlmVersion, request.vendor, 
                    request.userData1, request.affiliateID, request.expiryDate, request.expiryDuration, out response);
            }
            catch (Exception e)
            {
                QlmWebService.QlmWebServiceHelper.WriteEventLog("WebServiceController", 685, QlmLicenseLib.QlmEventType.Error, "CreateActivationKeyWithExpiryDate", "", e.Message);
            }
            finally
            {
                responseEnvelope.Body.CreateActivationKeyWithExpiryDateResponse.response = response;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// The CreateActivationKeyWithExpiryDateEx2
        /// </summary>
        private IActionResult CreateActivationKeyWithExpiryDateEx2(SOAPRequestEnvelope requestEnvelope)
        {
            // Takes exactly the same request fields as CreateActivationKeyWithExpiryDate.
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.CreateActivationKeyWithExpiryDateEx2Response = new QlmWebService.Model.SOAP.CreateActivationKeyWithExpiryDateEx2Response();
            string response = string.Empty;

            try
            {
                QlmWebService.QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);

                QlmWebService.Model.SOAP.CreateActivationKeyWithExpiryDateEx2Request request = requestEnvelope.Body.CreateActivationKeyWithExpiryDateEx2;

                // The argument list matches CreateActivationKeyWithExpiryDate field for field.
                // Only the service method called, CreateActivationKeyWithExpiryDateEx2, differs.
                QlmLicenseServer.QlmLicenseService.CreateActivationKeyWithExpiryDateEx2(qlmContext, request.eEmail, request.productID, request.majorVersion,
                    request.minorVersion, request.features, request.quantity, request.useMultipleActivationsKey, request.qlmVersion, request.vendor,
                    request.userData1, request.affiliateID, request.expiryDate, request.expiryDuration, out response);
            }
            catch (Exception e)
            {
                QlmWebService.QlmWebServiceHelper.WriteEventLog("WebServiceController", 690, QlmLicenseLib.QlmEventType.Error, "CreateActivationKeyWithExpiryDateEx2", "", e.Message);
            }
            finally
            {
                // Written in finally, so the key string or an empty string is always present in
                // the reply.
                responseEnvelope.Body.CreateActivationKeyWithExpiryDateEx2Response.response = response;
            }

            return Ok(responseEnvelope);
        }
    }
}
