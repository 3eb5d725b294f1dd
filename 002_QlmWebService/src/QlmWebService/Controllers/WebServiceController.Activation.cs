/*
 * Handles a group of SOAP operations for activation, key issuing, install analytics, templates,
 * organizations and users. Each handler unwraps one request body and forwards its fields, together
 * with the controller's qlmContext, to QlmLicenseService or QlmLicenseServiceRest. It then wraps
 * the string those calls hand back through an out parameter into a response envelope. Every
 * handler follows the same order: build the envelope, check it, call the service, log any
 * exception under its own event id, then copy the result string in finally. A static
 * ValidateDbConnection overload builds its own XML result through IsResult.
 */
using IsUtils;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using QlmLicenseLib;
using QlmLicenseServer;
using QlmRestService;
using QlmServerUtils;
using QRCoder;
using Brilanor;
using SOAP.Model;
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Net.Http;
using System.Security.Claims;
using System.Xml.XPath;

namespace QlmWebService.Controllers
{
    public partial class WebServiceController : SOAPControllerBase
    {
        #region === Ping ===

        /// <summary>
        /// Forwards only qlmContext to QlmLicenseServiceRest.Ping and returns whatever text that
        /// call writes to results. It is private, so it is reachable only from within
        /// WebServiceController.
        /// </summary>
        private IActionResult Ping(SOAPRequestEnvelope soapRequest)
        {
            // The envelope is created before the try so that a response object exists even when
            // validation or the service call throws. The finally block below writes into it on
            // every path.
            SOAPResponseEnvelope soapResponse = CreateSOAPResponseEnvelope();

            // The operation-specific response object must be attached before the try, because the
            // finally block dereferences soapResponse.Body.PingResponse whether or not an
            // exception occurred.
            soapResponse.Body.PingResponse = new Model.SOAP.PingResponse();

            // Defaults to empty, so the response carries an empty string when the call throws
            // before writing its out argument. Because out passes the local by reference, a value
            // the callee wrote before throwing is kept instead.
            string results = string.Empty;
            try
            {
                // Runs before the body is read. Anything it throws skips the service call and goes
                // straight to the catch, leaving results at its default.
                QlmWebServiceHelper.IsEnvelopeValid(soapRequest);

                var req = soapRequest.Body.Ping;

                QlmLicenseServiceRest.Ping(
                    qlmContext,
                    out results);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, under event id 450, which no other method
                // here uses. The exception is swallowed, so the method still answers with Ok.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 450, QlmEventType.Error, "Ping", string.Empty, ex.Message);
            }
            finally
            {
                // Runs on success and failure alike, so the response field is always assigned:
                // either the service text or the empty default.
                soapResponse.Body.PingResponse.results = results;
            }

            // HTTP success is returned even after a caught exception. An empty results string is
            // then the only sign of failure the caller sees.
            return Ok(soapResponse);
        }
        #endregion // Ping

        #region === UpgradeDatabaseEx ===

        /// <summary>
        /// Passes the requested qlmVersion and repairOptions to QlmLicenseService.UpgradeDatabaseEx
        /// and returns its response text, using the same envelope pattern as Ping.
        /// </summary>
        private IActionResult UpgradeDatabaseEx(SOAPRequestEnvelope soapRequest)
        {
            SOAPResponseEnvelope soapResponse = CreateSOAPResponseEnvelope();

            soapResponse.Body.UpgradeDatabaseExResponse = new Model.SOAP.UpgradeDatabaseExResponse();

            string response = string.Empty;
            string errorDetails = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapRequest);

                var req = soapRequest.Body.UpgradeDatabaseEx;

                // The upgrade work happens inside the service. This handler relays just the two
                // request fields plus the shared qlmContext.
                QlmLicenseService.UpgradeDatabaseEx(
                    qlmContext,
                    req.qlmVersion,
                    req.repairOptions,
                    out response);
            }
            catch (Exception ex)
            {
                // Event id 455 identifies failures of this operation in the log. The message text
                // alone is recorded; the stack trace is not.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 455, QlmEventType.Error, "UpgradeDatabaseEx", string.Empty, ex.Message);
            }
            finally
            {
                soapResponse.Body.UpgradeDatabaseExResponse.response = response;
            }

            return Ok(soapResponse);
        }
        #endregion // UpgradeDatabaseEx

        #region === IssueActivationKeyEx5 ===

        /// <summary>
        /// Issues keys by forwarding the request's product, version, seat, expiry, order and
        /// feature fields to QlmLicenseService.IssueActivationKeyEx5. It adds one derived flag that
        /// tells the service whether the maintenance-plan date is meaningful.
        /// </summary>
        private IActionResult IssueActivationKeyEx5(SOAPRequestEnvelope soapRequest)
        {
            SOAPResponseEnvelope soapResponse = CreateSOAPResponseEnvelope();

            soapResponse.Body.IssueActivationKeyEx5Response = new Model.SOAP.IssueActivationKeyEx5Response();

            string results = string.Empty;
            string keyString = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapRequest);

                var req = soapRequest.Body.IssueActivationKeyEx5;

                // determine whether the date was set
                bool maintenancePlanExpiryDateWasSet = false;
                // The comparison is strictly greater-than. A date equal to IsDate.MinAspValue, or
                // any earlier one, counts as unset, so the flag stays false. The date itself is
                // still passed along unchanged either way.
                if (req.maintenancePlanExpiryDate > IsDate.MinAspValue)
                {
                    maintenancePlanExpiryDateWasSet = true;
                }

                // The argument order must match the service signature exactly. The derived flag
                // sits directly before the date it qualifies. Neighbouring counts such as
                // numKeysToIssue, numSeats and numFloatingSeats would still compile if swapped,
                // provided they share a type.
                QlmLicenseService.IssueActivationKeyEx5(
                    qlmContext,
                    req.eEmail,
                    req.productId,
                    req.majorVersion,
                    req.minorVersion,
                    req.numKeysToIssue,
                    req.numSeats,
                    req.numFloatingSeats,
                    maintenancePlanExpiryDateWasSet,
                    req.maintenancePlanExpiryDate,
                    req.generic,
                    req.multipleActivationsKey,
                    req.qlmVersion,
                    req.features,
                    req.userData1,
                    req.affiliateID,
                    req.expiryDate,
                    req.expiryDuration,
                    req.orderID,
                    req.orderStatus,
                    req.comment,
                    req.licenseModel,
                    req.productProperties,
                    out results);
            }
            catch (Exception ex)
            {
                // Event id 460 marks failures of key issuing. Any keys the service produced before
                // throwing are reported only through whatever it had already written to results.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 460, QlmEventType.Error, "IssueActivationKeyEx5", string.Empty, ex.Message);
            }
            finally
            {
                // The service's XML or text result is copied through unchanged; this handler never
                // inspects it.
                soapResponse.Body.IssueActivationKeyEx5Response.results = results;
            }

            return Ok(soapResponse);
        }
        #endregion // IssueActivationKeyEx5

        #region === ActivateExtensionLicense ===

        /// <summary>
        /// Relays the license key, extension name, product, version and publicKey to
        /// QlmLicenseService.ActivateExtensionLicense. The single result string becomes the
        /// response's result field, which is singular here, unlike the results and response fields
        /// of the other operations.
        /// </summary>
        private IActionResult ActivateExtensionLicense(SOAPRequestEnvelope soapRequest)
        {
            SOAPResponseEnvelope soapResponse = CreateSOAPResponseEnvelope();

            soapResponse.Body.ActivateExtensionLicenseResponse = new Model.SOAP.ActivateExtensionLicenseResponse();

            string result = string.Empty;
            string errorDetails = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapRequest);

                var req = soapRequest.Body.ActivateExtensionLicense;

                // The publicKey comes straight from the request. This handler applies no checks of
                // its own to it before the service call.
                QlmLicenseService.ActivateExtensionLicense(
                    qlmContext,
                    req.eLicenseKey,
                    req.extensionName,
                    req.productID,
                    req.majorVersion,
                    req.minorVersion,
                    req.publicKey,
                    out result);
            }
            catch (Exception ex)
            {
                // Event id 465. As in the other handlers, the exception is not rethrown, so the
                // caller receives Ok with an empty or partial result.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 465, QlmEventType.Error, "ActivateExtensionLicense", string.Empty, ex.Message);
            }
            finally
            {
                soapResponse.Body.ActivateExtensionLicenseResponse.result = result;
            }

            return Ok(soapResponse);
        }
        #endregion // ActivateExtensionLicense

        #region === ValidateDbConnection ===

        /// <summary>
        /// This instance handler goes through QlmLicenseService.ValidateDbConnection with
        /// qlmContext, not through the static overload below. The two share a name but differ in
        /// parameters, so C# resolves them as separate overloads.
        /// </summary>
        private IActionResult ValidateDbConnection(SOAPRequestEnvelope soapRequest)
        {
            SOAPResponseEnvelope soapResponse = CreateSOAPResponseEnvelope();

            soapResponse.Body.ValidateDbConnectionResponse = new Model.SOAP.ValidateDbConnectionResponse();

            string results = string.Empty;
            string errorDetails = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapRequest);

                var req = soapRequest.Body.ValidateDbConnection;

                // Only qlmContext is supplied; which connection gets checked is decided inside the
                // service from that context.
                QlmLicenseService.ValidateDbConnection(
                    qlmContext,
                    out results);
            }
            catch (Exception ex)
            {
                // Event id 470 logs failures of this handler, separate from the 475 that the
                // static overload uses.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 470, QlmEventType.Error, "ValidateDbConnection", string.Empty, ex.Message);
            }
            finally
            {
                soapResponse.Body.ValidateDbConnectionResponse.results = results;
            }

            return Ok(soapResponse);
        }

        #region === ValidateDbConnection ===

        /// <summary>
        /// This method validates the database connection.
        /// </summary>
        /// <param name="results">returns the results of the operation with key fields in XML format.</param>
        public static void ValidateDbConnection(out string results)
        {
            // Declared outside the try so the finally block can close the connection whether or
            // not an exception occurred. Null means nothing was opened and nothing needs closing.
            DbConnection dynDbConn = null;
            // IsResult accumulates the XML that becomes results. Each path writes exactly one
            // result or error inside the ValidateDbConnection element.
            IsResult isResult = new IsResult();
            // Starts empty so the catch can still build its message when the connection string
            // lookup itself throws before this variable is assigned.
            string dynConnection = string.Empty;
            try
            {
                // Opened first so any result or error written below lands inside this element. The
                // matching close is in finally, which keeps the XML balanced on both success and
                // error paths.
                isResult.WriteStartElement("ValidateDbConnection");
                // Only the masked form of the connection string is kept. This masked form is what
                // goes into the result, the error text and the event log, so the raw string from
                // GetConnectionString never reaches them.
                dynConnection = IsMiscPT.HideConnectionStringInfo(QlmWebServiceHelper.GetConnectionString());
                // Creating the connection object is the whole check. A null return and a thrown
                // exception are treated as the two failure outcomes.
                dynDbConn = QlmWebServiceHelper.CreateDbConnection();
                // A null connection is reported as a failure without an exception, with error code
                // 2000. An exception is reported with 3000, so a reader of the XML can tell the
                // two cases apart.
                if (dynDbConn != null)
                {
                    // FormatSingle joins the localized text with the masked connection string to
                    // form the success message.
                    isResult.WriteResult(MessageFormatter.FormatSingle(QlmWebServiceHelper.LocalizeResource("Connection Validated"), dynConnection));
                }
                else
                {
                    isResult.WriteError(MessageFormatter.FormatSingle(QlmWebServiceHelper.LocalizeResource("DB Connection Validation Error: "), dynConnection), 2000);
                }
            }
            catch (Exception ex)
            {
                // The message combines the localized prefix, the masked connection string and the
                // exception text from ExceptionFormatter. The same text is both logged and
                // returned to the caller.
                string errorMessage = StringFormatter.FormatTemplate(QlmWebServiceHelper.LocalizeResource("DB Connection Validation Error: "), dynConnection, ExceptionFormatter.GetExceptionText(ex));
                // Logged under the source name QlmWebServiceHelper with event id 475, unlike the
                // SOAP handlers, which log as WebServiceController.
                QlmWebServiceHelper.WriteEventLog("QlmWebServiceHelper", 475, QlmEventType.Error, "ValidateDbConnection", string.Empty, errorMessage);
                isResult.WriteError(errorMessage, 3000);
            }
            finally
            {
                // The connection is closed only when CreateDbConnection returned an object.
                // Closing it in finally releases it even when an error was recorded.
                if (dynDbConn != null)
                {
                    ConnectionCloser.CloseConnection(dynDbConn);
                }
                // Must run before GetResult so the returned XML includes the closing
                // ValidateDbConnection tag.
                isResult.WriteFullEndElement();
                // The out parameter is assigned in finally, so it is set on every path that
                // completes the try or the catch.
                results = isResult.GetResult();
            }
        }
        #endregion // ValidateDbConnection
        #endregion // ValidateDbConnection

        #region === ActivateKeyByAuthorizationCode ===

        /// <summary>
        /// Activates by authorization code through QlmLicenseServiceRest and fills the three
        /// trailing inputs with constants. Two empty strings go where the Ex form passes email and
        /// appVersion. True goes where Ex2 passes incrementActivationCount, so this form always
        /// asks for the activation to be counted.
        /// </summary>
        private IActionResult ActivateKeyByAuthorizationCode(SOAPRequestEnvelope soapRequest)
        {
            SOAPResponseEnvelope soapResponse = CreateSOAPResponseEnvelope();

            soapResponse.Body.ActivateKeyByAuthorizationCodeResponse = new Model.SOAP.ActivateKeyByAuthorizationCodeResponse();

            string response = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapRequest);

                var req = soapRequest.Body.ActivateKeyByAuthorizationCode;

                // Between qlmContext and the constants, the first ten request fields appear in the
                // same order used by the Ex and Ex2 forms below.
                QlmLicenseServiceRest.ActivateKeyByAuthorizationCode(
                    qlmContext,
                    req.eAuthCode,
                    req.pcid,
                    req.computerName,
                    req.productID,
                    req.majorVersion,
                    req.minorVersion,
                    req.qlmVersion,
                    req.userData1,
                    req.affiliateID,
                    req.computerType,
                    string.Empty,
                    string.Empty,
                    true,
                    out response);
            }
            catch (Exception ex)
            {
                // Event id 480; the three authorization-code forms each log under a different id
                // (480, 485, 490), so their failures can be told apart.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 480, QlmEventType.Error, "ActivateKeyByAuthorizationCode", string.Empty, ex.Message);
            }
            finally
            {
                soapResponse.Body.ActivateKeyByAuthorizationCodeResponse.response = response;
            }

            return Ok(soapResponse);
        }
        #endregion // ActivateKeyByAuthorizationCode

        #region === ActivateKeyByAuthorizationCodeEx ===

        /// <summary>
        /// The call of ActivateKeyByAuthorizationCode with the e-mail and the client's version that this form
        /// sends (as the REST route hands them on).
        /// </summary>
        private IActionResult ActivateKeyByAuthorizationCodeEx(SOAPRequestEnvelope soapRequest)
        {
            SOAPResponseEnvelope soapResponse = CreateSOAPResponseEnvelope();

            soapResponse.Body.ActivateKeyByAuthorizationCodeExResponse = new Model.SOAP.ActivateKeyByAuthorizationCodeExResponse();

            string response = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapRequest);

                var req = soapRequest.Body.ActivateKeyByAuthorizationCodeEx;

                // Identical to the plain form, except that req.email and req.appVersion replace
                // the two empty strings. incrementActivationCount stays fixed at true.
                QlmLicenseServiceRest.ActivateKeyByAuthorizationCode(
                    qlmContext,
                    req.eAuthCode,
                    req.pcid,
                    req.computerName,
                    req.productID,
                    req.majorVersion,
                    req.minorVersion,
                    req.qlmVersion,
                    req.userData1,
                    req.affiliateID,
                    req.computerType,
                    req.email,
                    req.appVersion,
                    true,
                    out response);
            }
            catch (Exception ex)
            {
                // Event id 485 for failures of this form.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 485, QlmEventType.Error, "ActivateKeyByAuthorizationCodeEx", string.Empty, ex.Message);
            }
            finally
            {
                soapResponse.Body.ActivateKeyByAuthorizationCodeExResponse.response = response;
            }

            return Ok(soapResponse);
        }
        #endregion // ActivateKeyByAuthorizationCodeEx

        #region === ActivateKeyByAuthorizationCodeEx2 ===

        /// <summary>
        /// As ActivateKeyByAuthorizationCodeEx, and the caller's choice whether the activation is counted.
        /// </summary>
        private IActionResult ActivateKeyByAuthorizationCodeEx2(SOAPRequestEnvelope soapRequest)
        {
            SOAPResponseEnvelope soapResponse = CreateSOAPResponseEnvelope();

            soapResponse.Body.ActivateKeyByAuthorizationCodeEx2Response = new Model.SOAP.ActivateKeyByAuthorizationCodeEx2Response();

            string response = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapRequest);

                var req = soapRequest.Body.ActivateKeyByAuthorizationCodeEx2;

                // The only difference from Ex is the last flag: whether the activation is counted
                // now comes from req.incrementActivationCount instead of the fixed true.
                QlmLicenseServiceRest.ActivateKeyByAuthorizationCode(
                    qlmContext,
                    req.eAuthCode,
                    req.pcid,
                    req.computerName,
                    req.productID,
                    req.majorVersion,
                    req.minorVersion,
                    req.qlmVersion,
                    req.userData1,
                    req.affiliateID,
                    req.computerType,
                    req.email,
                    req.appVersion,
                    req.incrementActivationCount,
                     out response);
            }
            catch (Exception ex)
            {
                // Event id 490 for failures of this form.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 490, QlmEventType.Error, "ActivateKeyByAuthorizationCodeEx2", string.Empty, ex.Message);
            }
            finally
            {
                soapResponse.Body.ActivateKeyByAuthorizationCodeEx2Response.response = response;
            }

            return Ok(soapResponse);
        }
        #endregion // ActivateKeyByAuthorizationCodeEx2

        #region === ActivateKeyByBasicAuthentication ===

        /// <summary>
        /// Activates with a username and password instead of an authorization code, using the same
        /// envelope pattern. The caller chooses appVersion and whether the activation is counted.
        /// </summary>
        private IActionResult ActivateKeyByBasicAuthentication(SOAPRequestEnvelope soapRequest)
        {
            SOAPResponseEnvelope soapResponse = CreateSOAPResponseEnvelope();

            soapResponse.Body.ActivateKeyByBasicAuthenticationResponse = new Model.SOAP.ActivateKeyByBasicAuthenticationResponse();

            string response = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapRequest);

                var req = soapRequest.Body.ActivateKeyByBasicAuthentication;

                // Unlike the authorization-code forms, this call also receives the controller's
                // identityUserManager next to username and ePwd. It has no email slot, and
                // appVersion and incrementActivationCount come straight from the request.
                QlmLicenseServiceRest.ActivateKeyByBasicAuthentication(
                    qlmContext,
                    identityUserManager,
                    req.username,
                    req.ePwd,
                    req.pcid,
                    req.computerName,
                    req.productID,
                    req.majorVersion,
                    req.minorVersion,
                    req.qlmVersion,
                    req.userData1,
                    req.affiliateID,
                    req.computerType,
                    req.appVersion,
                    req.incrementActivationCount,
                    out response);
            }
            catch (Exception ex)
            {
                // Only ex.Message is logged, so the credentials passed in the request do not
                // appear in this log entry.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 495, QlmEventType.Error, "ActivateKeyByBasicAuthentication", string.Empty, ex.Message);
            }
            finally
            {
                soapResponse.Body.ActivateKeyByBasicAuthenticationResponse.response = response;
            }

            return Ok(soapResponse);
        }
        #endregion // ActivateKeyByBasicAuthentication

        #region === ActivateKeyByEmail ===

        /// <summary>
        /// Although named as an activation, this handler calls
        /// QlmLicenseServiceRest.RequestAuthorizationCodeForActivation. The response holds whatever
        /// that request call reports.
        /// </summary>
        private IActionResult ActivateKeyByEmail(SOAPRequestEnvelope soapRequest)
        {
            SOAPResponseEnvelope soapResponse = CreateSOAPResponseEnvelope();

            soapResponse.Body.ActivateKeyByEmailResponse = new Model.SOAP.ActivateKeyByEmailResponse();

            string response = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapRequest);

                var req = soapRequest.Body.ActivateKeyByEmail;

                // The second argument is an empty literal, the provider is fixed to
                // EAuthProvider.Qlm and the last string is empty. Only eEmail, pcid, productID and
                // the two version numbers come from the request.
                QlmLicenseServiceRest.RequestAuthorizationCodeForActivation(
                    qlmContext,
                    req.eEmail,
                    "",
                    req.pcid,
                    req.productID,
                    req.majorVersion,
                    req.minorVersion,
                    EAuthProvider.Qlm,
                    string.Empty,
                    out response);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 500, QlmEventType.Error, "ActivateKeyByEmail", string.Empty, ex.Message);
            }
            finally
            {
                soapResponse.Body.ActivateKeyByEmailResponse.response = response;
            }

            return Ok(soapResponse);
        }
        #endregion // ActivateKeyByEmail

        #region === ActivateKeyByField ===

        /// <summary>
        /// The request carries no activation key. The service receives eFieldName and fieldValue,
        /// together with email and machine details, through QlmLicenseService.ActivateKeyByField.
        /// </summary>
        private IActionResult ActivateKeyByField(SOAPRequestEnvelope soapRequest)
        {
            SOAPResponseEnvelope soapResponse = CreateSOAPResponseEnvelope();

            soapResponse.Body.ActivateKeyByFieldResponse = new Model.SOAP.ActivateKeyByFieldResponse();

            string response = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapRequest);

                var req = soapRequest.Body.ActivateKeyByField;

                // computerType is included here, unlike ActivateKeyEx and ActivateKeyForUser,
                // which omit it.
                QlmLicenseService.ActivateKeyByField(
                    qlmContext,
                    req.eFieldName,
                    req.fieldValue,
                    req.email,
                    req.pcid,
                    req.computerName,
                    req.productID,
                    req.majorVersion,
                    req.minorVersion,
                    req.qlmVersion,
                    req.userData1,
                    req.affiliateID,
                    req.computerType,
                    out response);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 505, QlmEventType.Error, "ActivateKeyByField", string.Empty, ex.Message);
            }
            finally
            {
                soapResponse.Body.ActivateKeyByFieldResponse.response = response;
            }

            return Ok(soapResponse);
        }
        #endregion // ActivateKeyByField

        #region === ActivateKeyEx ===

        /// <summary>
        /// Passes the activation key and machine details straight through to
        /// QlmLicenseService.ActivateKeyEx. This form has neither email nor computerType.
        /// </summary>
        private IActionResult ActivateKeyEx(SOAPRequestEnvelope soapRequest)
        {
            SOAPResponseEnvelope soapResponse = CreateSOAPResponseEnvelope();

            soapResponse.Body.ActivateKeyExResponse = new Model.SOAP.ActivateKeyExResponse();

            string response = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapRequest);

                var req = soapRequest.Body.ActivateKeyEx;

                QlmLicenseService.ActivateKeyEx(
                    qlmContext,
                    req.eActivationKey,
                    req.pcid,
                    req.computerName,
                    req.productID,
                    req.majorVersion,
                    req.minorVersion,
                    req.qlmVersion,
                    req.userData1,
                    req.affiliateID,
                    out response);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 510, QlmEventType.Error, "ActivateKeyEx", string.Empty, ex.Message);
            }
            finally
            {
                soapResponse.Body.ActivateKeyExResponse.response = response;
            }

            return Ok(soapResponse);
        }
        #endregion // ActivateKeyEx

        #region === ActivateKeyForUser ===

        /// <summary>
        /// Same inputs as ActivateKeyEx plus the user's email, sent to
        /// QlmLicenseService.ActivateKeyForUser.
        /// </summary>
        private IActionResult ActivateKeyForUser(SOAPRequestEnvelope soapRequest)
        {
            SOAPResponseEnvelope soapResponse = CreateSOAPResponseEnvelope();

            soapResponse.Body.ActivateKeyForUserResponse = new Model.SOAP.ActivateKeyForUserResponse();

            string response = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapRequest);

                var req = soapRequest.Body.ActivateKeyForUser;

                // email sits between the key and pcid; the remaining arguments follow the
                // ActivateKeyEx order.
                QlmLicenseService.ActivateKeyForUser(
                    qlmContext,
                    req.eActivationKey,
                    req.email,
                    req.pcid,
                    req.computerName,
                    req.productID,
                    req.majorVersion,
                    req.minorVersion,
                    req.qlmVersion,
                    req.userData1,
                    req.affiliateID,
                    out response);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 515, QlmEventType.Error, "ActivateKeyForUser", string.Empty, ex.Message);
            }
            finally
            {
                soapResponse.Body.ActivateKeyForUserResponse.response = response;
            }

            return Ok(soapResponse);
        }
        #endregion // ActivateKeyForUser

        #region === ActivateKeyForUserEx ===

        /// <summary>
        /// Calls QlmLicenseService.ActivateKeyForUserEx, which the three later forms also call,
        /// each taking a different amount from the request.
        /// </summary>
        private IActionResult ActivateKeyForUserEx(SOAPRequestEnvelope soapRequest)
        {
            SOAPResponseEnvelope soapResponse = CreateSOAPResponseEnvelope();

            soapResponse.Body.ActivateKeyForUserExResponse = new Model.SOAP.ActivateKeyForUserExResponse();

            string response = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapRequest);

                var req = soapRequest.Body.ActivateKeyForUserEx;

                // Five trailing arguments are constants. IsBool.IsNotSet goes where Ex2 passes
                // privacyConsent, and true where Ex4 passes incrementActivationCount. An empty
                // string goes where Ex3 and Ex4 pass clientVersion. A final true and empty string
                // are never taken from the request in any of the four forms.
                QlmLicenseService.ActivateKeyForUserEx(
                    qlmContext,
                    req.eActivationKey,
                    req.email,
                    req.pcid,
                    req.computerName,
                    req.productID,
                    req.majorVersion,
                    req.minorVersion,
                    req.qlmVersion,
                    req.userData1,
                    req.affiliateID,
                    req.computerType,
                    IsBool.IsNotSet,
                    true,
                    string.Empty,
                    true,
                    string.Empty,
                    out response);
            }
            catch (Exception ex)
            {
                // Event ids 520 through 535 cover the four ActivateKeyForUserEx forms in order.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 520, QlmEventType.Error, "ActivateKeyForUserEx", string.Empty, ex.Message);
            }
            finally
            {
                soapResponse.Body.ActivateKeyForUserExResponse.response = response;
            }

            return Ok(soapResponse);
        }
        #endregion // ActivateKeyForUserEx

        #region === ActivateKeyForUserEx2 ===

        /// <summary>
        /// The call of ActivateKeyForUserEx with the privacy consent that this form sends (as the REST
        /// route hands it on).
        /// </summary>
        private IActionResult ActivateKeyForUserEx2(SOAPRequestEnvelope soapRequest)
        {
            SOAPResponseEnvelope soapResponse = CreateSOAPResponseEnvelope();

            soapResponse.Body.ActivateKeyForUserEx2Response = new Model.SOAP.ActivateKeyForUserEx2Response();

            string response = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapRequest);

                var req = soapRequest.Body.ActivateKeyForUserEx2;

                // Only privacyConsent differs from ActivateKeyForUserEx. It is passed without the
                // IsBool cast that Ex3 and Ex4 apply.
                QlmLicenseService.ActivateKeyForUserEx(
                    qlmContext,
                    req.eActivationKey,
                    req.email,
                    req.pcid,
                    req.computerName,
                    req.productID,
                    req.majorVersion,
                    req.minorVersion,
                    req.qlmVersion,
                    req.userData1,
                    req.affiliateID,
                    req.computerType,
                    req.privacyConsent,
                    true,
                    string.Empty,
                    true,
                    string.Empty,
                    out response);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 525, QlmEventType.Error, "ActivateKeyForUserEx2", string.Empty, ex.Message);
            }
            finally
            {
                soapResponse.Body.ActivateKeyForUserEx2Response.response = response;
            }

            return Ok(soapResponse);
        }
        #endregion // ActivateKeyForUserEx2

        #region === ActivateKeyForUserEx3 ===

        private IActionResult ActivateKeyForUserEx3(SOAPRequestEnvelope soapRequest)
        {
            SOAPResponseEnvelope soapResponse = CreateSOAPResponseEnvelope();

            soapResponse.Body.ActivateKeyForUserEx3Response = new Model.SOAP.ActivateKeyForUserEx3Response();

            string response = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapRequest);

                var req = soapRequest.Body.ActivateKeyForUserEx3;

                // The explicit cast converts the request's privacyConsent into the IsBool the
                // service expects. req.clientVersion now fills the string slot that the earlier
                // forms leave empty.
                QlmLicenseService.ActivateKeyForUserEx(
                    qlmContext,
                    req.eActivationKey,
                    req.email,
                    req.pcid,
                    req.computerName,
                    req.productID,
                    req.majorVersion,
                    req.minorVersion,
                    req.qlmVersion,
                    req.userData1,
                    req.affiliateID,
                    req.computerType,
                    (IsBool) req.privacyConsent,
                    true,
                    req.clientVersion,
                    true,
                    string.Empty,
                    out response);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 530, QlmEventType.Error, "ActivateKeyForUserEx3", string.Empty, ex.Message);
            }
            finally
            {
                soapResponse.Body.ActivateKeyForUserEx3Response.response = response;
            }

            return Ok(soapResponse);
        }
        #endregion // ActivateKeyForUserEx3

        #region === ActivateKeyForUserEx4 ===

        private IActionResult ActivateKeyForUserEx4(SOAPRequestEnvelope soapRequest)
        {
            SOAPResponseEnvelope soapResponse = CreateSOAPResponseEnvelope();

            soapResponse.Body.ActivateKeyForUserEx4Response = new Model.SOAP.ActivateKeyForUserEx4Response();

            string response = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapRequest);

                var req = soapRequest.Body.ActivateKeyForUserEx4;

                // req.incrementActivationCount fills the slot the earlier forms fix at true. Of
                // the user-activation forms here, this is the only one that lets the caller choose
                // that value.
                QlmLicenseService.ActivateKeyForUserEx(
                    qlmContext,
                    req.eActivationKey,
                    req.email,
                    req.pcid,
                    req.computerName,
                    req.productID,
                    req.majorVersion,
                    req.minorVersion,
                    req.qlmVersion,
                    req.userData1,
                    req.affiliateID,
                    req.computerType,
                    (IsBool)req.privacyConsent,
                    req.incrementActivationCount,
                    req.clientVersion,
                    true,
                    string.Empty,
                    out response);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 535, QlmEventType.Error, "ActivateKeyForUserEx4", string.Empty, ex.Message);
            }
            finally
            {
                soapResponse.Body.ActivateKeyForUserEx4Response.response = response;
            }

            return Ok(soapResponse);
        }
        #endregion // ActivateKeyForUserEx4

        #region === AddInstall ===

        /// <summary>
        /// Records an installation through QlmLicenseServiceRest.AnalyticsAddInstall, passing
        /// software and OS version, computer identity, key values, the trial flag, and product name
        /// and version.
        /// </summary>
        private IActionResult AddInstall(SOAPRequestEnvelope soapRequest)
        {
            SOAPResponseEnvelope soapResponse = CreateSOAPResponseEnvelope();

            soapResponse.Body.AddInstallResponse = new Model.SOAP.AddInstallResponse();

            string response = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapRequest);

                var req = soapRequest.Body.AddInstall;

                // Both activationKey and computerKey are forwarded as received; this handler does
                // not check them against each other.
                QlmLicenseServiceRest.AnalyticsAddInstall(
                    qlmContext,
                    req.eSoftwareVersion,
                    req.osVersion,
                    req.computerName,
                    req.computerID,
                    req.activationKey,
                    req.computerKey,
                    req.trial,
                    req.productName,
                    req.majorVersion,
                    req.minorVersion,
                    out response);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 540, QlmEventType.Error, "AddInstall", string.Empty, ex.Message);
            }
            finally
            {
                soapResponse.Body.AddInstallResponse.response = response;
            }

            return Ok(soapResponse);
        }
        #endregion // AddInstall

        #region === AddLicenseSettingsTemplate ===

        /// <summary>
        /// Stores a license settings template under eTemplateName and templateCategory through
        /// QlmLicenseService.AddLicenseSettingsTemplate.
        /// </summary>
        private IActionResult AddLicenseSettingsTemplate(SOAPRequestEnvelope soapRequest)
        {
            SOAPResponseEnvelope soapResponse = CreateSOAPResponseEnvelope();

            soapResponse.Body.AddLicenseSettingsTemplateResponse = new Model.SOAP.AddLicenseSettingsTemplateResponse();

            string response = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapRequest);

                var req = soapRequest.Body.AddLicenseSettingsTemplate;

                // licenseInfoXml is passed exactly as received. This handler does no parsing or
                // checking of it, so malformed XML reaches the service unchanged.
                QlmLicenseService.AddLicenseSettingsTemplate(
                    qlmContext,
                    req.eTemplateName,
                    req.templateCategory,
                    req.licenseInfoXml,
                    out response);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 545, QlmEventType.Error, "AddLicenseSettingsTemplate", string.Empty, ex.Message);
            }
            finally
            {
                soapResponse.Body.AddLicenseSettingsTemplateResponse.response = response;
            }

            return Ok(soapResponse);
        }
        #endregion // AddLicenseSettingsTemplate

        #region === AddOrganization ===

        /// <summary>
        /// Adds an organization from the single organizationInfo value in the request, relaying the
        /// service's response text.
        /// </summary>
        private IActionResult AddOrganization(SOAPRequestEnvelope soapRequest)
        {
            SOAPResponseEnvelope soapResponse = CreateSOAPResponseEnvelope();

            soapResponse.Body.AddOrganizationResponse = new Model.SOAP.AddOrganizationResponse();

            string response = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapRequest);

                var req = soapRequest.Body.AddOrganization;

                QlmLicenseService.AddOrganization(
                    qlmContext,
                    req.organizationInfo,
                    out response);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 550, QlmEventType.Error, "AddOrganization", string.Empty, ex.Message);
            }
            finally
            {
                soapResponse.Body.AddOrganizationResponse.response = response;
            }

            return Ok(soapResponse);
        }
        #endregion // AddOrganization

        #region === AddUser ===

        /// <summary>
        /// Creates a customer record from fifteen positional values, from customerName through
        /// includeInMailList.
        /// </summary>
        private IActionResult AddUser(SOAPRequestEnvelope soapRequest)
        {
            SOAPResponseEnvelope soapResponse = CreateSOAPResponseEnvelope();

            soapResponse.Body.AddUserResponse = new Model.SOAP.AddUserResponse();

            string response = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapRequest);

                var req = soapRequest.Body.AddUser;

                // Order matters: swapping two arguments of the same type would still compile.
                QlmLicenseService.AddUser(
                    qlmContext,
                    req.customerName,
                    req.eCustomerEmail,
                    req.customerPhone,
                    req.customerFax,
                    req.customerMobile,
                    req.customerCompany,
                    req.customerAddress1,
                    req.customerAddress2,
                    req.customerCity,
                    req.customerState,
                    req.customerZip,
                    req.customerCountry,
                    req.customerIP,
                    req.customerNotes,
                    req.includeInMailList,
                    out response);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 555, QlmEventType.Error, "AddUser", string.Empty, ex.Message);
            }
            finally
            {
                soapResponse.Body.AddUserResponse.response = response;
            }

            return Ok(soapResponse);
        }
        #endregion // AddUser

        #region === AddUserEx ===

        /// <summary>
        /// Takes the same customer fields as AddUser plus affiliateID and updateIfExists, and calls
        /// QlmLicenseService.AddUserEx instead.
        /// </summary>
        private IActionResult AddUserEx(SOAPRequestEnvelope soapRequest)
        {
            SOAPResponseEnvelope soapResponse = CreateSOAPResponseEnvelope();

            soapResponse.Body.AddUserExResponse = new Model.SOAP.AddUserExResponse();

            string response = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(soapRequest);

                var req = soapRequest.Body.AddUserEx;

                // The false before req.updateIfExists and the -1 after it are fixed values that no
                // request field can change. Keep their positions when the service signature
                // changes.
                QlmLicenseService.AddUserEx(
                    qlmContext,
                    req.customerName,
                    req.eCustomerEmail,
                    req.customerPhone,
                    req.customerFax,
                    req.customerMobile,
                    req.customerCompany,
                    req.customerAddress1,
                    req.customerAddress2,
                    req.customerCity,
                    req.customerState,
                    req.customerZip,
                    req.customerCountry,
                    req.customerIP,
                    req.customerNotes,
                    req.includeInMailList,
                    req.affiliateID,
                    false,
                     req.updateIfExists,
                    -1,
                    out response);
            }
            catch (Exception ex)
            {
                // Event id 560, the highest of the ids used by these handlers.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 560, QlmEventType.Error, "AddUserEx", string.Empty, ex.Message);
            }
            finally
            {
                soapResponse.Body.AddUserExResponse.response = response;
            }

            return Ok(soapResponse);
        }
        #endregion // AddUserEx
    }
}
