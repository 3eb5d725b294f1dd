/*
 * Handles SOAP operations that renew, set or update license, subscription, server, order,
 * organization and customer data, with each operation as a private action on the partial
 * WebServiceController. Every action follows one path: build a response envelope holding that
 * operation's response object, pass the incoming envelope to QlmWebServiceHelper.IsEnvelopeValid,
 * read the matching request from the body, and call a QlmLicenseService or QlmLicenseServiceRest
 * method that takes the shared qlmContext and writes its reply into an out string. Any exception
 * is caught and written to the event log under that action's own event ID. A finally block then
 * copies whatever string was produced into the response. The action returns Ok with the envelope,
 * so a caught failure still reaches the client as HTTP 200, with the reply text empty or holding
 * whatever the service assigned before it threw.
 */
using Microsoft.AspNetCore.Mvc;
using SOAP;
using SOAP.Model;
using System;
using QlmWebService.Model.SOAP;
using QlmLicenseLib;
using QlmLicenseServer;
using QlmRestService;
using QlmServerUtils;
using QlmServerHelper;

namespace QlmWebService.Controllers
{
    public partial class WebServiceController : SOAPControllerBase
    {
        /// <summary>
        /// Forwards the activation key and renewal date from the request to
        /// QlmLicenseService.RenewMaintenancePlanEx. The reply string that the service writes to
        /// result becomes the response text. The remaining actions in this class use the same
        /// skeleton, so the notes here on ordering, the empty default and the finally block hold
        /// for all of them.
        /// </summary>
        private IActionResult RenewMaintenancePlanEx(SOAPRequestEnvelope a)
        {
            // The envelope and its response object are created before the try block, so the
            // finally block always has an object to assign to, even when reading the request
            // throws.
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.RenewMaintenancePlanExResponse = new RenewMaintenancePlanExResponse();

            // Starts as an empty string, so the client gets an empty response element when an
            // exception occurs before the service assigns its out value. Because an out argument
            // passes the variable by reference, a value the service writes and then throws after
            // is kept and sent.
            string result = string.Empty;
            try
            {
                // If this check throws, control goes straight to the catch and the service is
                // never called.
                QlmWebServiceHelper.IsEnvelopeValid(a);
                // If the body has no request object for this operation, the member access on the
                // next line throws a NullReferenceException, which the catch below logs like any
                // other failure.
                RenewMaintenancePlanExRequest request = a.Body.RenewMaintenancePlanEx;
                QlmLicenseService.RenewMaintenancePlanEx(this.qlmContext, request.eActivationKey, request.renewalDate, out result);
            }
            catch (Exception ex)
            {
                // Only the exception message reaches the log, along with the controller name,
                // event ID 1085 and the operation name. The exception is swallowed and not
                // rethrown. If WriteEventLog itself throws, the finally block still runs but the
                // Ok return below is skipped.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1085, QlmEventType.Error, "RenewMaintenancePlanEx", string.Empty, ex.Message);
            }
            finally
            {
                // Runs on both the success path and the caught-exception path. With no assignment
                // from the service, result is still the empty string set above.
                responseEnvelope.Body.RenewMaintenancePlanExResponse.response = result;
            }

            // Returns HTTP 200 on both the success path and the caught-exception path, so a caller
            // has to judge the outcome from the response text and not from the status code.
            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Calls the shared QlmLicenseService.RenewSubscription, putting fixed values in the four
        /// slots that the Ex variants fill from the request: -1 where RenewSubscriptionEx passes
        /// quantity, false where it passes floating, and empty strings where the product properties
        /// and qlmVersion go.
        /// </summary>
        private IActionResult RenewSubscription(SOAPRequestEnvelope a)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.RenewSubscriptionResponse = new RenewSubscriptionResponse();

            string result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(a);
                RenewSubscriptionRequest request = a.Body.RenewSubscription;
                QlmLicenseService.RenewSubscription(this.qlmContext, request.eActivationKey, request.expDate, -1, false, string.Empty, string.Empty, out result);
            }
            catch (Exception ex)
            {
                // Each action logs under its own ID, rising by 5 from one action to the next
                // (1085, 1090, 1095 and so on up to 1215). The ID in a log entry therefore
                // identifies the failing action without reading the name.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1090, QlmEventType.Error, "RenewSubscription", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.RenewSubscriptionResponse.response = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Takes quantity, floating and productProperties from the request. Only the qlmVersion
        /// slot stays an empty string, and RenewSubscriptionEx2 fills that slot as well.
        /// </summary>
        private IActionResult RenewSubscriptionEx(SOAPRequestEnvelope a)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.RenewSubscriptionExResponse = new RenewSubscriptionExResponse();

            string result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(a);
                RenewSubscriptionExRequest request = a.Body.RenewSubscriptionEx;
                // Takes the same argument order as the RenewSubscription call. Because every
                // argument is positional, swapping two parameters of the same type on either side
                // would still compile but would send the values to the wrong slots.
                QlmLicenseService.RenewSubscription(this.qlmContext, request.eActivationKey, request.expDate, request.quantity, request.floating, request.productProperties, string.Empty, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1095, QlmEventType.Error, "RenewSubscriptionEx", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.RenewSubscriptionExResponse.response = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Passes every optional argument from the request, including request.qlmVersion. The three
        /// subscription renewals therefore call one service method and differ only in how many of
        /// its last four arguments the caller supplies.
        /// </summary>
        private IActionResult RenewSubscriptionEx2(SOAPRequestEnvelope a)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.RenewSubscriptionEx2Response = new RenewSubscriptionEx2Response();

            string result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(a);
                RenewSubscriptionEx2Request request = a.Body.RenewSubscriptionEx2;
                QlmLicenseService.RenewSubscription(this.qlmContext, request.eActivationKey, request.expDate, request.quantity, request.floating, request.productProperties, request.qlmVersion, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1100, QlmEventType.Error, "RenewSubscriptionEx2", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.RenewSubscriptionEx2Response.response = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Sends the email, mobile, pcid, product ID and major and minor version from the request
        /// through QlmLicenseServiceRest. The provider is fixed to EAuthProvider.Qlm and the access
        /// token to an empty string.
        /// </summary>
        private IActionResult RequestAuthorizationCodeForActivation(SOAPRequestEnvelope a)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.RequestAuthorizationCodeForActivationResponse = new RequestAuthorizationCodeForActivationResponse();

            string result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(a);
                RequestAuthorizationCodeForActivationRequest request = a.Body.RequestAuthorizationCodeForActivation;
                // This action and its Ex form call the same QlmLicenseServiceRest method. Only the
                // last two arguments differ, so changes to the shared parameters have to be made
                // in both places.
                QlmLicenseServiceRest.RequestAuthorizationCodeForActivation(this.qlmContext, request.eEmail, request.mobile, request.pcid, request.productID, request.majorVersion, request.minorVersion, EAuthProvider.Qlm, string.Empty, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1105, QlmEventType.Error, "RequestAuthorizationCodeForActivation", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.RequestAuthorizationCodeForActivationResponse.response = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Same call as RequestAuthorizationCodeForActivation, but the provider and the access
        /// token both come from the request instead of being fixed.
        /// </summary>
        private IActionResult RequestAuthorizationCodeForActivationEx(SOAPRequestEnvelope a)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.RequestAuthorizationCodeForActivationExResponse = new RequestAuthorizationCodeForActivationExResponse();

            string result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(a);
                RequestAuthorizationCodeForActivationExRequest request = a.Body.RequestAuthorizationCodeForActivationEx;
                // The cast converts request.authProvider to EAuthProvider. C# enum casts do not
                // check the value against the named members, so whatever value arrives is handed
                // to the service unchanged.
                QlmLicenseServiceRest.RequestAuthorizationCodeForActivation(this.qlmContext, request.eEmail, request.mobile, request.pcid, request.productID, request.majorVersion, request.minorVersion, (EAuthProvider)request.authProvider, request.accessToken, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1110, QlmEventType.Error, "RequestAuthorizationCodeForActivationEx", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.RequestAuthorizationCodeForActivationExResponse.response = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Unlike the other actions here, this request carries activationKey instead of an
        /// e-prefixed key. The action encrypts the key itself before calling
        /// QlmLicenseService.ResolveIllegalComputer with the computer key.
        /// </summary>
        private IActionResult ResolveIllegalComputer(SOAPRequestEnvelope a)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.ResolveIllegalComputerResponse = new ResolveIllegalComputerResponse();

            string result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(a);
                ResolveIllegalComputerRequest request = a.Body.ResolveIllegalComputer;
                // Encrypts with the key returned by QlmLicenseServiceRest.GetAdminEncryptionKey.
                // If either call throws, the service is never reached, the catch logs event 1115
                // and the result stays empty.
                string encryptedActivationKey = QlmApp.EncryptData(request.activationKey, QlmLicenseServiceRest.GetAdminEncryptionKey());
                QlmLicenseService.ResolveIllegalComputer(this.qlmContext, encryptedActivationKey, request.computerKey, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1115, QlmEventType.Error, "ResolveIllegalComputer", string.Empty, ex.Message);
            }
            finally
            {
                // This response class exposes result rather than response. Each action must assign
                // the property that its own response type defines; the name is not the same across
                // the classes in this file.
                responseEnvelope.Body.ResolveIllegalComputerResponse.result = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Passes the activation key and the location string from the request straight to the
        /// service, without checking either one here. The reply goes into the result property.
        /// </summary>
        private IActionResult SetFloatingLicenseLocation(SOAPRequestEnvelope a)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.SetFloatingLicenseLocationResponse = new SetFloatingLicenseLocationResponse();

            string result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(a);
                SetFloatingLicenseLocationRequest request = a.Body.SetFloatingLicenseLocation;
                QlmLicenseService.SetFloatingLicenseLocation(this.qlmContext, request.eActivationKey, request.location, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1120, QlmEventType.Error, "SetFloatingLicenseLocation", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.SetFloatingLicenseLocationResponse.result = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Hands request.maintenanceRenewalDate to the service without converting or checking it.
        /// Failures are logged as event 1125.
        /// </summary>
        private IActionResult SetMaintenancePlanRenewalDate(SOAPRequestEnvelope a)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.SetMaintenancePlanRenewalDateResponse = new SetMaintenancePlanRenewalDateResponse();

            string result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(a);
                SetMaintenancePlanRenewalDateRequest request = a.Body.SetMaintenancePlanRenewalDate;
                QlmLicenseService.SetMaintenancePlanRenewalDate(this.qlmContext, request.eActivationKey, request.maintenanceRenewalDate, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1125, QlmEventType.Error, "SetMaintenancePlanRenewalDate", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.SetMaintenancePlanRenewalDateResponse.response = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Sends the activation key and the productProperties value from the request to
        /// QlmLicenseService.SetProductProperties and returns its reply in response.
        /// </summary>
        private IActionResult SetProductProperties(SOAPRequestEnvelope a)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.SetProductPropertiesResponse = new SetProductPropertiesResponse();

            string result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(a);
                SetProductPropertiesRequest request = a.Body.SetProductProperties;
                QlmLicenseService.SetProductProperties(this.qlmContext, request.eActivationKey, request.productProperties, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1130, QlmEventType.Error, "SetProductProperties", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.SetProductPropertiesResponse.response = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Takes no activation key. The only request value is ePropertiesXml, which is passed whole
        /// to QlmLicenseService.SetServerProperties, and the reply is written to the result
        /// property.
        /// </summary>
        private IActionResult SetServerProperties(SOAPRequestEnvelope a)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.SetServerPropertiesResponse = new SetServerPropertiesResponse();

            string result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(a);
                SetServerPropertiesRequest request = a.Body.SetServerProperties;
                QlmLicenseService.SetServerProperties(this.qlmContext, request.ePropertiesXml, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1135, QlmEventType.Error, "SetServerProperties", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.SetServerPropertiesResponse.result = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Sets a single server property from three request values: ePropertyName, propertyCategory
        /// and value, in that order. The reply goes into result.
        /// </summary>
        private IActionResult SetServerProperty(SOAPRequestEnvelope a)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.SetServerPropertyResponse = new SetServerPropertyResponse();

            string result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(a);
                SetServerPropertyRequest request = a.Body.SetServerProperty;
                QlmLicenseService.SetServerProperty(this.qlmContext, request.ePropertyName, request.propertyCategory, request.value, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1140, QlmEventType.Error, "SetServerProperty", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.SetServerPropertyResponse.result = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Stores request.userData against the activation key through
        /// QlmLicenseService.SetUserData. Only the returned string is echoed back.
        /// </summary>
        private IActionResult SetUserData(SOAPRequestEnvelope a)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.SetUserDataResponse = new SetUserDataResponse();

            string result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(a);
                SetUserDataRequest request = a.Body.SetUserData;
                QlmLicenseService.SetUserData(this.qlmContext, request.eActivationKey, request.userData, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1145, QlmEventType.Error, "SetUserData", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.SetUserDataResponse.response = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Same as SetUserData, but it adds request.computerID between the key and the data, so the
        /// service receives a computer identifier as well as the key.
        /// </summary>
        private IActionResult SetUserDataInActivationLog(SOAPRequestEnvelope a)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.SetUserDataInActivationLogResponse = new SetUserDataInActivationLogResponse();

            string result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(a);
                SetUserDataInActivationLogRequest request = a.Body.SetUserDataInActivationLog;
                QlmLicenseService.SetUserDataInActivationLog(this.qlmContext, request.eActivationKey, request.computerID, request.userData, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1150, QlmEventType.Error, "SetUserDataInActivationLog", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.SetUserDataInActivationLogResponse.response = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Goes through QlmLicenseServiceRest, not QlmLicenseService. It passes the customer email
        /// and the includeInMailList value from the request.
        /// </summary>
        private IActionResult SubscribeToMailList(SOAPRequestEnvelope a)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.SubscribeToMailListResponse = new SubscribeToMailListResponse();

            string result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(a);
                SubscribeToMailListRequest request = a.Body.SubscribeToMailList;
                QlmLicenseServiceRest.SubscribeToMailList(this.qlmContext, request.eCustomerEmail, request.includeInMailList, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1155, QlmEventType.Error, "SubscribeToMailList", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.SubscribeToMailListResponse.response = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Updates license data described by request.xmlData in the table and filter named by the
        /// request. Where UpdateLicenseInfoEx supplies qlmVersion, this action passes an empty
        /// string.
        /// </summary>
        private IActionResult UpdateLicenseInfo(SOAPRequestEnvelope a)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.UpdateLicenseInfoResponse = new UpdateLicenseInfoResponse();

            string result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(a);
                UpdateLicenseInfoRequest request = a.Body.UpdateLicenseInfo;

                // This local is passed by ref. Whatever the service writes back into it is
                // discarded when the method returns. request.filter travels separately as an
                // ordinary argument, so the two filter values are not linked.
                string filter = string.Empty;
                QlmLicenseService.UpdateLicenseInfo(this.qlmContext, request.eActivationKey, request.xmlData, request.tableName, request.filter, string.Empty, ref filter, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1160, QlmEventType.Error, "UpdateLicenseInfo", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.UpdateLicenseInfoResponse.response = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Same as UpdateLicenseInfo except that request.qlmVersion fills the slot left empty
        /// there. Its own local filter is likewise thrown away after the call.
        /// </summary>
        private IActionResult UpdateLicenseInfoEx(SOAPRequestEnvelope a)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.UpdateLicenseInfoExResponse = new UpdateLicenseInfoExResponse();

            string result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(a);
                UpdateLicenseInfoExRequest request = a.Body.UpdateLicenseInfoEx;

                string filter = string.Empty;
                QlmLicenseService.UpdateLicenseInfo(this.qlmContext, request.eActivationKey, request.xmlData, request.tableName, request.filter, request.qlmVersion, ref filter, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1165, QlmEventType.Error, "UpdateLicenseInfoEx", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.UpdateLicenseInfoExResponse.response = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Passes the template name, ID, category and licenseInfoXml from the request to
        /// QlmLicenseService.UpdateLicenseSettingsTemplate and returns the reply in response.
        /// </summary>
        private IActionResult UpdateLicenseSettingsTemplate(SOAPRequestEnvelope a)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.UpdateLicenseSettingsTemplateResponse = new UpdateLicenseSettingsTemplateResponse();

            string result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(a);
                UpdateLicenseSettingsTemplateRequest request = a.Body.UpdateLicenseSettingsTemplate;
                QlmLicenseService.UpdateLicenseSettingsTemplate(this.qlmContext, request.eTemplateName, request.templateID, request.templateCategory, request.licenseInfoXml, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1170, QlmEventType.Error, "UpdateLicenseSettingsTemplate", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.UpdateLicenseSettingsTemplateResponse.response = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Forwards request.loggingLevel exactly as received. Note that WriteEventLog calls in this
        /// class log errors no matter what level is set here; what the level changes depends on the
        /// service.
        /// </summary>
        private IActionResult UpdateLoggingLevel(SOAPRequestEnvelope a)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.UpdateLoggingLevelResponse = new UpdateLoggingLevelResponse();

            string result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(a);
                UpdateLoggingLevelRequest request = a.Body.UpdateLoggingLevel;
                QlmLicenseService.UpdateLoggingLevel(this.qlmContext, request.loggingLevel, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1175, QlmEventType.Error, "UpdateLoggingLevel", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.UpdateLoggingLevelResponse.result = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Sends the order ID and the new orderStatus to QlmLicenseService.UpdateOrderStatus.
        /// Failures are logged as event 1180.
        /// </summary>
        private IActionResult UpdateOrderStatus(SOAPRequestEnvelope a)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.UpdateOrderStatusResponse = new UpdateOrderStatusResponse();

            string result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(a);
                UpdateOrderStatusRequest request = a.Body.UpdateOrderStatus;
                QlmLicenseService.UpdateOrderStatus(this.qlmContext, request.eOrderID, request.orderStatus, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1180, QlmEventType.Error, "UpdateOrderStatus", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.UpdateOrderStatusResponse.response = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Passes request.organizationInfo unchanged, with no key or ID argument beside it, and
        /// returns the service reply in response.
        /// </summary>
        private IActionResult UpdateOrganization(SOAPRequestEnvelope a)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.UpdateOrganizationResponse = new UpdateOrganizationResponse();

            string result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(a);
                UpdateOrganizationRequest request = a.Body.UpdateOrganization;
                QlmLicenseService.UpdateOrganization(this.qlmContext, request.organizationInfo, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1185, QlmEventType.Error, "UpdateOrganization", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.UpdateOrganizationResponse.response = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Sends the organization value together with the primary and secondary contact IDs. The
        /// reply goes into the result property rather than response.
        /// </summary>
        private IActionResult UpdateOrganizationContacts(SOAPRequestEnvelope a)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.UpdateOrganizationContactsResponse = new UpdateOrganizationContactsResponse();

            string result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(a);
                UpdateOrganizationContactsRequest request = a.Body.UpdateOrganizationContacts;
                QlmLicenseService.UpdateOrganizationContacts(this.qlmContext, request.eOrganization, request.primaryContactID, request.secondaryContactID, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1190, QlmEventType.Error, "UpdateOrganizationContacts", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.UpdateOrganizationContactsResponse.result = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Calls QlmLicenseServiceRest.UpdatePrivacyConsent with the customer email and the consent
        /// value, and writes the reply to result.
        /// </summary>
        private IActionResult UpdatePrivacyConsent(SOAPRequestEnvelope a)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.UpdatePrivacyConsentResponse = new UpdatePrivacyConsentResponse();

            string result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(a);
                UpdatePrivacyConsentRequest request = a.Body.UpdatePrivacyConsent;
                QlmLicenseServiceRest.UpdatePrivacyConsent(this.qlmContext, request.eCustomerEmail, request.consent, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1195, QlmEventType.Error, "UpdatePrivacyConsent", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.UpdatePrivacyConsentResponse.result = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Sends ePreviousEmail first, then the customer fields, then includeInMailList, all by
        /// position to QlmLicenseService.UpdateUser. Many of these are likely the same type, so a
        /// reordering on either side would compile silently and store values in the wrong fields.
        /// </summary>
        private IActionResult UpdateUser(SOAPRequestEnvelope a)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.UpdateUserResponse = new UpdateUserResponse();

            string result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(a);
                UpdateUserRequest request = a.Body.UpdateUser;
                QlmLicenseService.UpdateUser(this.qlmContext, request.ePreviousEmail, request.customerName, request.customerEmail, request.customerPhone, request.customerFax, request.customerMobile, request.customerCompany, request.customerAddress1, request.customerAddress2, request.customerCity, request.customerState, request.customerZip, request.customerCountry, request.customerIP, request.customerNotes, request.includeInMailList, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1200, QlmEventType.Error, "UpdateUser", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.UpdateUserResponse.response = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// The only action here that passes identityUserManager beside qlmContext. It forwards the
        /// eUserAccount value and the ua object to QlmLicenseService.UpdateUserAccount.
        /// </summary>
        private IActionResult UpdateUserAccount(SOAPRequestEnvelope a)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.UpdateUserAccountResponse = new UpdateUserAccountResponse();

            string result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(a);
                UpdateUserAccountRequest request = a.Body.UpdateUserAccount;
                QlmLicenseService.UpdateUserAccount(this.qlmContext, identityUserManager, request.eUserAccount, request.ua, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1205, QlmEventType.Error, "UpdateUserAccount", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.UpdateUserAccountResponse.result = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Carries the same customer fields as UpdateUser, plus affiliateID at the end. It calls
        /// QlmLicenseServiceRest.UpdateUserEx instead of the QlmLicenseService method.
        /// </summary>
        private IActionResult UpdateUserEx(SOAPRequestEnvelope a)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.UpdateUserExResponse = new UpdateUserExResponse();

            string result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(a);
                UpdateUserExRequest request = a.Body.UpdateUserEx;
                QlmLicenseServiceRest.UpdateUserEx(this.qlmContext, request.ePreviousEmail, request.customerName, request.customerEmail, request.customerPhone, request.customerFax, request.customerMobile, request.customerCompany, request.customerAddress1, request.customerAddress2, request.customerCity, request.customerState, request.customerZip, request.customerCountry, request.customerIP, request.customerNotes, request.includeInMailList, request.affiliateID, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1210, QlmEventType.Error, "UpdateUserEx", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.UpdateUserExResponse.response = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Calls QlmLicenseServiceRest.UpdateUserEx3, not a method named UpdateUserEx2. It adds
        /// request.privacyConsent after affiliateID and passes a fixed -1 as the final value before
        /// the out result.
        /// </summary>
        private IActionResult UpdateUserEx2(SOAPRequestEnvelope a)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.UpdateUserEx2Response = new UpdateUserEx2Response();

            string result = string.Empty;
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(a);
                UpdateUserEx2Request request = a.Body.UpdateUserEx2;
                QlmLicenseServiceRest.UpdateUserEx3(this.qlmContext, request.ePreviousEmail, request.customerName, request.customerEmail, request.customerPhone, request.customerFax, request.customerMobile, request.customerCompany, request.customerAddress1, request.customerAddress2, request.customerCity, request.customerState, request.customerZip, request.customerCountry, request.customerIP, request.customerNotes, request.includeInMailList, request.affiliateID, request.privacyConsent, -1, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 1215, QlmEventType.Error, "UpdateUserEx2", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.UpdateUserEx2Response.response = result;
            }

            return Ok(responseEnvelope);
        }

    }
}
