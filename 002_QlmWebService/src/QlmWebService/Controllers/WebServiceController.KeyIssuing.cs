/*
 * Implements the licensing operations behind a SOAP-style endpoint and two directly routed HTTP
 * endpoints. Most private handlers follow one pattern: create a response envelope, attach an empty
 * response object for the operation, check the envelope, read the typed request from its Body, and
 * forward the request's fields with the controller's shared qlmContext to QlmLicenseService or
 * QlmRestService.QlmLicenseServiceRest. Each handler copies the service's string output into the
 * response in a finally block, logs any exception under its own event number without rethrowing,
 * and returns Ok with the envelope. The numbered variants (Ex, Ex2, …) map older request shapes
 * onto the same or newer service calls by filling fixed defaults for the fields those shapes lack.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using Microsoft.AspNetCore.Mvc.Controllers;
using QlmLicenseLib;
using QlmLicenseServer;
using QlmServerHelper;
using QlmServerUtils;
using QlmWebService;
using QlmWebService.Model.SOAP;
using SOAP;
using SOAP.Model;
using System;
using System.Text.Encodings.Web;
using System.Text.Json;


namespace QlmWebService.Controllers;


    public partial class WebServiceController : SOAPControllerBase 
    {       
        /// <summary>
        /// Returns two strings for one activation-log query: the dataset text and a result text.
        /// dataSet goes in by ref and results comes back as out, so both start as string.Empty and
        /// are sent back even if the query fails.
        /// </summary>
        private IActionResult GetUserDataFromActivationLog(SOAPRequestEnvelope requestEnvelope)
        {
            // Attaching the empty response object first guarantees the finally block below has a
            // non-null target to write into, whatever happens inside try.
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.GetUserDataFromActivationLogResponse = new GetUserDataFromActivationLogResponse();

            // Both locals start as string.Empty so that a failure before or inside the service
            // call still yields defined, empty fields in the reply instead of nulls.
            string results = string.Empty;
            string dataSet = string.Empty;

            try
            {
                // The return value of this check is ignored, so it can only stop the operation by
                // throwing, which lands in the catch below.
                QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);
                GetUserDataFromActivationLogRequest request = requestEnvelope.Body.GetUserDataFromActivationLog;
                // dataSet is passed by ref, so the service sees the current value (empty here) and
                // may replace it; results is out and must be assigned by the service on a normal
                // return.
                QlmLicenseService.GetUserDataFromActivationLog(qlmContext, request.eFilter, ref dataSet, out results);                
            }
            catch (Exception ex)
            {
                // The exception is logged with code 950 and swallowed: the client still gets HTTP
                // 200 with whatever the two locals hold, normally empty strings, and only the
                // event log carries the message.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 950, QlmEventType.Error, "GetUserDataFromActivationLog", string.Empty, ex.Message);
            }

            finally
            {
                // Runs on both success and failure, so the response always carries the latest
                // values of the locals.
                responseEnvelope.Body.GetUserDataFromActivationLogResponse.dataSet = dataSet;
                responseEnvelope.Body.GetUserDataFromActivationLogResponse.result = results;
            }

            // Ok is returned even after a logged exception; callers must inspect the result field
            // rather than the HTTP status to detect failure.
            return Ok(responseEnvelope);
        }


        /// <summary>
        /// Builds a new user accounts manager on every call; nothing is cached between requests.
        /// The logging level is read from the static LoggingLevel of the REST service class, so
        /// changing that value affects managers created afterwards, and identityUserManager is the
        /// controller's shared identity manager.
        /// </summary>
        private QlmUserAccountsMgr GetUserAccountsMgr(QlmContext qlmContext)
        {
            QlmServerUtils.QlmUserAccountsMgr userAccountsMgr = new QlmServerUtils.QlmUserAccountsMgr(qlmContext, 0, QlmRestService.QlmLicenseServiceRest.LoggingLevel, identityUserManager);
            return userAccountsMgr;
        }

        /// <summary>
        /// Looks up a vendor identifier for the user named in the request and returns it in the
        /// response's result field.
        /// </summary>
        private IActionResult GetVendorID(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.GetVendorIDResponse = new GetVendorIDResponse();

            string ret = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);
                GetVendorIDRequest request = requestEnvelope.Body.GetVendorID;
                // The accounts manager is created inside the try block, so a failure in its
                // constructor is logged under 955 just like a failure of the lookup itself.
                QlmLicenseService.GetVendorID(qlmContext, GetUserAccountsMgr(qlmContext), request.user, out ret);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 955, QlmEventType.Error, "GetVendorID", string.Empty, ex.Message);
            }

            finally
            {
                responseEnvelope.Body.GetVendorIDResponse.result = ret;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Oldest form of the illegal-computer check. It always passes true as the auto-activate
        /// flag, EComputerType.None as the computer type and an empty application version, because
        /// this request shape has no fields for them.
        /// </summary>
        private IActionResult IsIllegalComputer(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.IsIllegalComputerResponse = new IsIllegalComputerResponse();

            string results = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);
                IsIllegalComputerRequest request = requestEnvelope.Body.IsIllegalComputer;
                // All four IsIllegalComputer handlers call the same service method; only the last
                // four arguments differ between them.
                QlmLicenseService.IsIllegalComputer(qlmContext, request.eActivationKey, request.computerKey, request.computerID, request.computerName, request.qlmVersion, true, EComputerType.None, string.Empty, out results);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 960, QlmEventType.Error, "IsIllegalComputer", string.Empty, ex.Message);
            }

            finally
            {
                responseEnvelope.Body.IsIllegalComputerResponse.results = results;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Same check as IsIllegalComputer, but the auto-activate flag comes from the request
        /// instead of being fixed at true.
        /// </summary>
        private IActionResult IsIllegalComputerEx(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.IsIllegalComputerExResponse = new IsIllegalComputerExResponse();

            string results = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);
                IsIllegalComputerExRequest request = requestEnvelope.Body.IsIllegalComputerEx;
                QlmLicenseService.IsIllegalComputer(qlmContext, request.eActivationKey, request.computerKey, request.computerID, request.computerName, request.qlmVersion, request.autoActivate, EComputerType.None, string.Empty, out results);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 965, QlmEventType.Error, "IsIllegalComputerEx", string.Empty, ex.Message);
            }

            finally
            {
                responseEnvelope.Body.IsIllegalComputerExResponse.results = results;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Adds the computer type to the Ex form, still passing an empty application version.
        /// </summary>
        private IActionResult IsIllegalComputerEx2(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.IsIllegalComputerEx2Response = new IsIllegalComputerEx2Response();

            string results = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);
                IsIllegalComputerEx2Request request = requestEnvelope.Body.IsIllegalComputerEx2;
                // The enum cast does no range check, so whatever number the client sends for
                // computerType reaches the service as an EComputerType value, defined or not.
                QlmLicenseService.IsIllegalComputer(qlmContext, request.eActivationKey, request.computerKey, request.computerID, request.computerName, request.qlmVersion, request.autoActivate, (EComputerType)request.computerType, string.Empty, out results);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 970, QlmEventType.Error, "IsIllegalComputerEx2", string.Empty, ex.Message);
            }

            finally
            {
                responseEnvelope.Body.IsIllegalComputerEx2Response.results = results;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Most complete form of the check: every argument, including the application version,
        /// comes from the request.
        /// </summary>
        private IActionResult IsIllegalComputerEx3(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.IsIllegalComputerEx3Response = new IsIllegalComputerEx3Response();

            string results = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);
                IsIllegalComputerEx3Request request = requestEnvelope.Body.IsIllegalComputerEx3;
                QlmLicenseService.IsIllegalComputer(qlmContext, request.eActivationKey, request.computerKey, request.computerID, request.computerName, request.qlmVersion, request.autoActivate, (EComputerType)request.computerType, request.applicationVersion, out results);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 975, QlmEventType.Error, "IsIllegalComputerEx3", string.Empty, ex.Message);
            }

            finally
            {
                responseEnvelope.Body.IsIllegalComputerEx3Response.results = results;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Asks the service whether the given activation key is activated on the given computer ID
        /// and returns its answer string unchanged.
        /// </summary>
        private IActionResult IsLicenseKeyActivated(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.IsLicenseKeyActivatedResponse = new IsLicenseKeyActivatedResponse();

            string response = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);
                IsLicenseKeyActivatedRequest request = requestEnvelope.Body.IsLicenseKeyActivated;
                QlmLicenseService.IsLicenseKeyActivated(qlmContext, request.eActivationKey, request.computerID, out response);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 980, QlmEventType.Error, "IsLicenseKeyActivated", string.Empty, ex.Message);
            }

            finally
            {
                responseEnvelope.Body.IsLicenseKeyActivatedResponse.response = response;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Checks a single activation key without any computer information; the answer string is
        /// passed back as is, or empty if the call failed.
        /// </summary>
        private IActionResult IsLicenseKeyValid(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.IsLicenseKeyValidResponse = new IsLicenseKeyValidResponse();

            string response = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);
                IsLicenseKeyValidRequest request = requestEnvelope.Body.IsLicenseKeyValid;
                QlmLicenseService.IsLicenseKeyValid(qlmContext, request.eActivationKey, out response);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 985, QlmEventType.Error, "IsLicenseKeyValid", string.Empty, ex.Message);
            }

            finally
            {
                responseEnvelope.Body.IsLicenseKeyValidResponse.response = response;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Asks whether the feature named in the request is enabled and returns the service's
        /// answer string.
        /// </summary>
        private IActionResult IsOperationEnabled(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.IsOperationEnabledResponse = new IsOperationEnabledResponse();

            string response = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);
                IsOperationEnabledRequest request = requestEnvelope.Body.IsOperationEnabled;
                QlmLicenseService.IsOperationEnabled(qlmContext, request.eFeature, out response);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 990, QlmEventType.Error, "IsOperationEnabled", string.Empty, ex.Message);
            }

            finally
            {
                responseEnvelope.Body.IsOperationEnabledResponse.response = response;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Issues keys through the original IssueActivationKey service call. This shape takes a
        /// single quantity rather than the separate key, seat and floating-seat counts used by the
        /// Ex variants, and carries no order fields.
        /// </summary>
        private IActionResult IssueActivationKey(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.IssueActivationKeyResponse = new IssueActivationKeyResponse();

            string results = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);
                IssueActivationKeyRequest request = requestEnvelope.Body.IssueActivationKey;
                // Every request field is forwarded unchanged and in the order the service expects;
                // a mismatch in argument order here would compile whenever adjacent parameters
                // share a type, so keep this list aligned with the service signature.
                QlmLicenseService.IssueActivationKey(qlmContext, request.eEmail, request.productId, request.majorVersion, request.minorVersion, request.quantity, request.maintenance, request.generic,
                                              request.multipleActivationsKey, request.qlmVersion, request.features, request.userData1, request.affiliateID, request.expiryDate, request.expiryDuration, out results);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 995, QlmEventType.Error, "IssueActivationKey", string.Empty, ex.Message);
            }

            finally
            {
                responseEnvelope.Body.IssueActivationKeyResponse.results = results;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Calls IssueActivationKeyEx, which replaces the single quantity with numKeysToIssue,
        /// numSeats and numFloatingSeats and adds orderID and orderStatus.
        /// </summary>
        private IActionResult IssueActivationKeyEx(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.IssueActivationKeyExResponse = new IssueActivationKeyExResponse();

            string results = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);
                IssueActivationKeyExRequest request = requestEnvelope.Body.IssueActivationKeyEx;
                QlmLicenseService.IssueActivationKeyEx(qlmContext, request.eEmail, request.productId, request.majorVersion, request.minorVersion, request.numKeysToIssue, request.numSeats,
                                               request.numFloatingSeats, request.maintenance, request.generic, request.multipleActivationsKey, request.qlmVersion, request.features, request.userData1,
                                               request.affiliateID, request.expiryDate, request.expiryDuration, request.orderID, request.orderStatus, out results);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1000, QlmEventType.Error, "IssueActivationKeyEx", string.Empty, ex.Message);
            }

            finally
            {
                responseEnvelope.Body.IssueActivationKeyExResponse.results = results;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Same as IssueActivationKeyEx plus a comment field, forwarded to the service's Ex2
        /// method.
        /// </summary>
        private IActionResult IssueActivationKeyEx2(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.IssueActivationKeyEx2Response = new IssueActivationKeyEx2Response();

            string results = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);
                IssueActivationKeyEx2Request request = requestEnvelope.Body.IssueActivationKeyEx2;
                QlmLicenseService.IssueActivationKeyEx2(qlmContext, request.eEmail, request.productId, request.majorVersion, request.minorVersion, request.numKeysToIssue, request.numSeats,
                                                request.numFloatingSeats, request.maintenance, request.generic, request.multipleActivationsKey, request.qlmVersion, request.features, request.userData1,
                                                request.affiliateID, request.expiryDate, request.expiryDuration, request.orderID, request.orderStatus, request.comment, out results);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1005, QlmEventType.Error, "IssueActivationKeyEx2", string.Empty, ex.Message);
            }

            finally
            {
                responseEnvelope.Body.IssueActivationKeyEx2Response.results = results;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Adds licenseModel to the Ex2 argument list and calls the service's Ex3 method.
        /// </summary>
        private IActionResult IssueActivationKeyEx3(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.IssueActivationKeyEx3Response = new IssueActivationKeyEx3Response();

            string results = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);
                IssueActivationKeyEx3Request request = requestEnvelope.Body.IssueActivationKeyEx3;
                QlmLicenseService.IssueActivationKeyEx3(qlmContext, request.eEmail, request.productId, request.majorVersion, request.minorVersion, request.numKeysToIssue, request.numSeats,
                                                request.numFloatingSeats, request.maintenance, request.generic, request.multipleActivationsKey, request.qlmVersion, request.features, request.userData1,
                                                request.affiliateID, request.expiryDate, request.expiryDuration, request.orderID, request.orderStatus, request.comment, request.licenseModel, out results);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1010, QlmEventType.Error, "IssueActivationKeyEx3", string.Empty, ex.Message);
            }

            finally
            {
                responseEnvelope.Body.IssueActivationKeyEx3Response.results = results;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Adds productProperties to the Ex3 argument list and calls the service's Ex4 method; the
        /// results string is passed back unchanged.
        /// </summary>
        private IActionResult IssueActivationKeyEx4(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.IssueActivationKeyEx4Response = new IssueActivationKeyEx4Response();

            string results = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);
                IssueActivationKeyEx4Request request = requestEnvelope.Body.IssueActivationKeyEx4;
                QlmLicenseService.IssueActivationKeyEx4(qlmContext, request.eEmail, request.productId, request.majorVersion, request.minorVersion, request.numKeysToIssue, request.numSeats,
                                                request.numFloatingSeats, request.maintenance, request.generic, request.multipleActivationsKey, request.qlmVersion, request.features, request.userData1,
                                                request.affiliateID, request.expiryDate, request.expiryDuration, request.orderID, request.orderStatus, request.comment, request.licenseModel, request.productProperties, out results);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1015, QlmEventType.Error, "IssueActivationKeyEx4", string.Empty, ex.Message);
            }

            finally
            {
                responseEnvelope.Body.IssueActivationKeyEx4Response.results = results;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Authenticates through the service using the controller's identity user manager; the
        /// password field from the request is forwarded as received.
        /// </summary>
        private IActionResult LogIn(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.LogInResponse = new LogInResponse();

            string response = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);
                LogInRequest request = requestEnvelope.Body.LogIn;
                QlmLicenseService.LogIn(qlmContext, identityUserManager, request.userName, request.ePassword, out response);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, under code 1020; the caller receives an
                // empty response string on failure.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1020, QlmEventType.Error, "LogIn", string.Empty, ex.Message);
            }

            finally
            {
                responseEnvelope.Body.LogInResponse.response = response;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Writes an audit-trail entry from the request's category, description, owner and event
        /// ID, and returns the service's response string.
        /// </summary>
        private IActionResult LogToAuditTrail(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.LogToAuditTrailResponse = new LogToAuditTrailResponse();

            string response = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);
                LogToAuditTrailRequest request = requestEnvelope.Body.LogToAuditTrail;
                QlmLicenseService.LogToAuditTrail(qlmContext, request.eEventCategory, request.eventDescription, request.eventOwner, request.eventID, out response);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1025, QlmEventType.Error, "LogToAuditTrail", string.Empty, ex.Message);
            }

            finally
            {
                responseEnvelope.Body.LogToAuditTrailResponse.response = response;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Routed for both POST and GET under the same path and takes no SOAP envelope; the service
        /// reads whatever it needs through qlmContext. EnsureContextInitialized runs outside the
        /// try block here, so an exception from it is not logged under 1030 and propagates to the
        /// ASP.NET Core pipeline. Any exception from the handler itself is logged and swallowed,
        /// and the caller always gets an EmptyResult.
        /// </summary>
        [HttpPost("QlmWebHookHandler")]
        [HttpGet("QlmWebHookHandler")]
        public IActionResult QlmWebHookHandler()
        {
            EnsureContextInitialized();
            try
            {
                QlmLicenseService.QlmWebHookHandler(qlmContext);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1030, QlmEventType.Error, "QlmWebHookHandler", string.Empty, ex.Message);
            }
            return new EmptyResult();
        }

        /// <summary>
        /// All three ReactivateLicense handlers call the same ReactivateLicenseEx2 service method.
        /// This oldest shape has no computer name, client version or QLM version, so those three
        /// arguments are passed as string.Empty.
        /// </summary>
        private IActionResult ReactivateLicense(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.ReactivateLicenseResponse = new ReactivateLicenseResponse();

            string response = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);
                ReactivateLicenseRequest request = requestEnvelope.Body.ReactivateLicense;
                // Argument positions matter: the first string.Empty fills the computer-name slot,
                // and the last two fill the client-version and QLM-version slots, as the fully
                // populated call in ReactivateLicenseEx2 shows.
                QlmLicenseService.ReactivateLicenseEx2(qlmContext, request.eActivationKey, request.pcid, string.Empty, request.productID, request.majorVersion, request.minorVersion, string.Empty, string.Empty, out response);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1035, QlmEventType.Error, "ReactivateLicense", string.Empty, ex.Message);
            }

            finally
            {
                responseEnvelope.Body.ReactivateLicenseResponse.response = response;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Same as ReactivateLicense but forwards the request's clientVersion; computer name and
        /// QLM version are still empty.
        /// </summary>
        private IActionResult ReactivateLicenseEx(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.ReactivateLicenseExResponse = new ReactivateLicenseExResponse();

            string response = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);
                ReactivateLicenseExRequest request = requestEnvelope.Body.ReactivateLicenseEx;
                QlmLicenseService.ReactivateLicenseEx2(qlmContext, request.eActivationKey, request.pcid, string.Empty, request.productID, request.majorVersion, request.minorVersion, request.clientVersion, string.Empty, out response);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1040, QlmEventType.Error, "ReactivateLicenseEx", string.Empty, ex.Message);
            }

            finally
            {
                responseEnvelope.Body.ReactivateLicenseExResponse.response = response;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Forwards every reactivation field from the request, including computerName and
        /// qlmVersion.
        /// </summary>
        private IActionResult ReactivateLicenseEx2(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.ReactivateLicenseEx2Response = new ReactivateLicenseEx2Response();

            string response = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);
                ReactivateLicenseEx2Request request = requestEnvelope.Body.ReactivateLicenseEx2;
                QlmLicenseService.ReactivateLicenseEx2(qlmContext, request.eActivationKey, request.pcid, request.computerName, request.productID, request.majorVersion, request.minorVersion, request.clientVersion, request.qlmVersion, out response);

            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1045, QlmEventType.Error, "ReactivateLicenseEx2", string.Empty, ex.Message);
            }

            finally
            {
                responseEnvelope.Body.ReactivateLicenseEx2Response.response = response;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// All five ReleaseKey handlers call QlmLicenseServiceRest.ReleaseKeyEx4 on the REST
        /// service class rather than QlmLicenseService. Reading the call positionally against
        /// ReleaseKeyEx4 below, this shape passes an empty computer key, true for logRelease, and
        /// false for both useActivationCount and adminMode.
        /// </summary>
        private IActionResult ReleaseKey(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.ReleaseKeyResponse = new ReleaseKeyResponse();

            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);
                ReleaseKeyRequest request = requestEnvelope.Body.ReleaseKey;
                // The record to release is identified by a field name and an encoded field value,
                // plus the computer ID.
                QlmRestService.QlmLicenseServiceRest.ReleaseKeyEx4(qlmContext, request.fieldName, request.eFieldValue, request.computerID, string.Empty, true, false, false, out result);

            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1050, QlmEventType.Error, "ReleaseKey", string.Empty, ex.Message);
            }

            finally
            {
                responseEnvelope.Body.ReleaseKeyResponse.result = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Like ReleaseKey but forwards the request's computerKey; logging stays on and the two
        /// remaining flags stay false.
        /// </summary>
        private IActionResult ReleaseKeyEx(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.ReleaseKeyExResponse = new ReleaseKeyExResponse();

            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);
                ReleaseKeyExRequest request = requestEnvelope.Body.ReleaseKeyEx;
                QlmRestService.QlmLicenseServiceRest.ReleaseKeyEx4(qlmContext, request.fieldName, request.eFieldValue, request.computerID, request.computerKey, true, false, false, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1055, QlmEventType.Error, "ReleaseKeyEx", string.Empty, ex.Message);
            }

            finally
            {
                responseEnvelope.Body.ReleaseKeyExResponse.result = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Lets the client choose whether the release is logged; useActivationCount and adminMode
        /// are still fixed at false.
        /// </summary>
        private IActionResult ReleaseKeyEx2(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.ReleaseKeyEx2Response = new ReleaseKeyEx2Response();

            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);
                ReleaseKeyEx2Request request = requestEnvelope.Body.ReleaseKeyEx2;
                QlmRestService.QlmLicenseServiceRest.ReleaseKeyEx4(qlmContext, request.fieldName, request.eFieldValue, request.computerID, request.computerKey, request.logRelease, false, false, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1060, QlmEventType.Error, "ReleaseKeyEx2", string.Empty, ex.Message);
            }

            finally
            {
                responseEnvelope.Body.ReleaseKeyEx2Response.result = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Adds the client's useActivationCount flag; only adminMode remains fixed at false.
        /// </summary>
        private IActionResult ReleaseKeyEx3(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.ReleaseKeyEx3Response = new ReleaseKeyEx3Response();

            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);
                ReleaseKeyEx3Request request = requestEnvelope.Body.ReleaseKeyEx3;
                QlmRestService.QlmLicenseServiceRest.ReleaseKeyEx4(qlmContext, request.fieldName, request.eFieldValue, request.computerID, request.computerKey, request.logRelease, request.useActivationCount, false, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1065, QlmEventType.Error, "ReleaseKeyEx3", string.Empty, ex.Message);
            }

            finally
            {
                responseEnvelope.Body.ReleaseKeyEx3Response.result = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Passes every release option from the request, including adminMode, so this is the only
        /// SOAP release path in which adminMode can be true.
        /// </summary>
        private IActionResult ReleaseKeyEx4(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.ReleaseKeyEx4Response = new ReleaseKeyEx4Response();

            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);
                ReleaseKeyEx4Request request = requestEnvelope.Body.ReleaseKeyEx4;
                QlmRestService.QlmLicenseServiceRest.ReleaseKeyEx4(qlmContext, request.fieldName, request.eFieldValue, request.computerID, request.computerKey, request.logRelease, request.useActivationCount, request.adminMode, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1070, QlmEventType.Error, "ReleaseKeyEx4", string.Empty, ex.Message);
            }

            finally
            {
                responseEnvelope.Body.ReleaseKeyEx4Response.result = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Forwards the install ID to the REST service's AnalyticsRemoveInstall and returns its
        /// response string, or empty on failure.
        /// </summary>
        private IActionResult RemoveInstall(SOAPRequestEnvelope requestEnvelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.RemoveInstallResponse = new RemoveInstallResponse();

            string response = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(requestEnvelope);
                RemoveInstallRequest request = requestEnvelope.Body.RemoveInstall;
                QlmRestService.QlmLicenseServiceRest.AnalyticsRemoveInstall(qlmContext, request.eInstallID, out response);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1075, QlmEventType.Error, "RemoveInstall", string.Empty, ex.Message);
            }

            finally
            {
                responseEnvelope.Body.RemoveInstallResponse.response = response;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Directly routed for POST and GET, like QlmWebHookHandler, and returns an EmptyResult
        /// whether the renewal succeeds or not. Here EnsureContextInitialized sits inside the try
        /// block, so a context-initialization failure is logged under 1080 and swallowed instead of
        /// reaching the pipeline.
        /// </summary>
        [HttpPost("RenewMaintenancePlan")]
        [HttpGet("RenewMaintenancePlan")]
        public IActionResult RenewMaintenancePlan()
        {
            try
            {
                EnsureContextInitialized();
                // The renewal call receives only qlmContext; any request-specific input must reach
                // the service through that context.
                QlmRestService.QlmLicenseServiceRest.RenewMaintenancePlan(qlmContext);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1080, QlmEventType.Error, "RenewMaintenancePlan", string.Empty, ex.Message);
            }
            // Reached after both success and a logged failure, so the HTTP response alone cannot
            // tell the caller which one happened.
            return new EmptyResult();
        }
    }
