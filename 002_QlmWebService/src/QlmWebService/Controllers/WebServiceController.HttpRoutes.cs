/*
 * Serves license-server operations in two styles inside the WebServiceController partial class.
 * The SOAP handlers take an already-parsed SOAPRequestEnvelope and pass it to
 * QlmWebServiceHelper.IsEnvelopeValid. They then read the matching request object from the
 * envelope body, call QlmLicenseService or QlmLicenseServiceRest with the shared qlmContext, and
 * copy the returned strings into a typed response on a fresh envelope returned through Ok. The
 * Http actions answer GET and POST on their own route: each makes sure qlmContext is ready, hands
 * it to QlmLicenseServiceRest and returns an EmptyResult. In both styles an exception from
 * validation or the service call is caught and written to the event log under an event ID specific
 * to that handler, so it never reaches the framework.
 */
using QlmLicenseLib;
using QlmLicenseServer;
using QlmRestService;
using QlmWebService.Model.SOAP;
using Microsoft.AspNetCore.Mvc;
using SOAP;
using SOAP.Model;
using System;
using IO = System.IO;
using System.Security.Claims;
using System.Xml.XPath;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Authorization;

namespace QlmWebService.Controllers
{
	public partial class WebServiceController : SOAPControllerBase
	{
		/// <summary>
		/// Returns dashboard summary data as one string, built by the service from the request's
		/// custom search, recent-orders period, upcoming-renewals period and affiliate ID, all
		/// passed through unchanged.
		/// </summary>
		IActionResult GetDashboardInfoEx(SOAPRequestEnvelope envelope)
		{
			// The typed response object is attached before the try, so the finally block can
			// assign to it even when validation or the service call throws; every SOAP handler
			// below follows this order.
			SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
			response.Body.GetDashboardInfoExResponse = new GetDashboardInfoExResponse();
			// If the service call throws, result keeps the value it already held: the empty
			// string, unless the callee had assigned its out value before throwing.
			string result = string.Empty;
			string message = string.Empty;
			try
			{
				// The return value is not used, so a rejected envelope stops the handler only if
				// IsEnvelopeValid throws, in which case the catch below logs it.
				QlmWebServiceHelper.IsEnvelopeValid(envelope);
				GetDashboardInfoExRequest request = envelope.Body.GetDashboardInfoEx;
				QlmLicenseService.GetDashboardInfo(qlmContext, request.eCustomSearch, request.recentOrdersPeriod, request.upcomingRenewalsPeriod, request.affiliateID, out result);
			}
			catch (Exception ex)
			{
				// Only the exception message is logged, with event ID 1640 and the operation name;
				// no stack trace is recorded and no SOAP fault is built for the client.
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1640, QlmLicenseLib.QlmEventType.Error, "GetDashboardInfoEx", string.Empty, ex.Message);
			}
			finally
			{
				// Runs on both success and failure, so the response always carries whatever result
				// holds at this point.
				response.Body.GetDashboardInfoExResponse.result = result;
			}
			// Ok gives status 200 on every path, so a client learns of a failure only from the
			// content of result.
			return Ok(response);
		}

		/// <summary>
		/// Behaves like GetDashboardLicenseInfoEx and calls the same service method, but fixes the
		/// affiliate argument to string.Empty instead of reading one from the request.
		/// </summary>
		IActionResult GetDashboardLicenseInfo(SOAPRequestEnvelope envelope)
		{
			SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
			response.Body.GetDashboardLicenseInfoResponse = new GetDashboardLicenseInfoResponse();
			string result = string.Empty;
			string message = string.Empty;
			try
			{
				QlmWebServiceHelper.IsEnvelopeValid(envelope);
				GetDashboardLicenseInfoRequest request = envelope.Body.GetDashboardLicenseInfo;
				QlmLicenseService.GetDashboardLicenseInfo(qlmContext, request.eActivationKey, request.computerKey, request.computerID, string.Empty, out result);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1645, QlmLicenseLib.QlmEventType.Error, "GetDashboardLicenseInfo", string.Empty, ex.Message);
			}
			finally
			{
				response.Body.GetDashboardLicenseInfoResponse.result = result;
			}
			return Ok(response);
		}

		/// <summary>
		/// Returns dashboard details for an activation key on a given computer, passing the
		/// request's affiliateID as the last input before the out result.
		/// </summary>
		IActionResult GetDashboardLicenseInfoEx(SOAPRequestEnvelope envelope)
		{
			SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
			response.Body.GetDashboardLicenseInfoExResponse = new GetDashboardLicenseInfoExResponse();
			string result = string.Empty;
			string message = string.Empty;
			try
			{
				QlmWebServiceHelper.IsEnvelopeValid(envelope);
				GetDashboardLicenseInfoExRequest request = envelope.Body.GetDashboardLicenseInfoEx;
				QlmLicenseService.GetDashboardLicenseInfo(qlmContext, request.eActivationKey, request.computerKey, request.computerID, request.affiliateID, out result);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1650, QlmLicenseLib.QlmEventType.Error, "GetDashboardLicenseInfoEx", string.Empty, ex.Message);
			}
			finally
			{
				response.Body.GetDashboardLicenseInfoExResponse.result = result;
			}
			return Ok(response);
		}

		/// <summary>
		/// Answers both GET and POST on the same route and binds no parameters itself; the service
		/// receives only qlmContext and the literal true.
		/// </summary>
		[HttpGet("GetLicensesHttp")]
		[HttpPost("GetLicensesHttp")]
		public IActionResult GetLicensesHttp()
		{
			// Called outside the try, so a failure while preparing qlmContext is neither caught
			// nor logged here and propagates to the framework.
			EnsureContextInitialized();
			string data = string.Empty;
			try
			{
				string licenses = QlmLicenseServiceRest.GetLicensesHttp(qlmContext, true);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1655, QlmLicenseLib.QlmEventType.Error, "GetLicensesHttp", string.Empty, ex.Message);
			}
			// EmptyResult writes no body of its own, so whatever content the client gets for this
			// route comes from the service call, if it wrote any.
			return new EmptyResult();
		}

		/// <summary>
		/// Same shape as GetLicensesHttp: prepare the context, call the REST service, log any
		/// exception under 1660, then return EmptyResult.
		/// </summary>
		[HttpGet("GetRecentOrdersHttp")]
		[HttpPost("GetRecentOrdersHttp")]
		public IActionResult GetRecentOrdersHttp()
		{
			EnsureContextInitialized();
			string data = string.Empty;
			try
			{
				QlmLicenseServiceRest.GetRecentOrdersHttp(qlmContext);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1660, QlmLicenseLib.QlmEventType.Error, "GetRecentOrdersHttp", string.Empty, ex.Message);
			}

			return new EmptyResult();
		}

		/// <summary>
		/// Ping over GET or POST; the service's ping string is captured in pingResult, and the
		/// action still ends with EmptyResult on success and on failure.
		/// </summary>
		[HttpGet("PingHttp")]
		[HttpPost("PingHttp")]
		public IActionResult PingHttp()
		{
			EnsureContextInitialized();
			string pingResult = string.Empty;
			string message = string.Empty;
			try
			{
				pingResult = QlmLicenseServiceRest.PingHttp(qlmContext);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1665, QlmLicenseLib.QlmEventType.Error, "PingHttp", string.Empty, ex.Message);
			}
			return new EmptyResult();
		}

		/// <summary>
		/// Passes qlmContext and the literal true to the REST service's release call; exceptions
		/// are logged under 1670.
		/// </summary>
		[HttpGet("ReleaseLicenseHttp")]
		[HttpPost("ReleaseLicenseHttp")]
		public IActionResult ReleaseLicenseHttp()
		{
			EnsureContextInitialized();
			string data = string.Empty;
			try
			{
				QlmLicenseServiceRest.ReleaseLicenseHttp(qlmContext, true);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1670, QlmLicenseLib.QlmEventType.Error, "ReleaseLicenseHttp", string.Empty, ex.Message);
			}

			return new EmptyResult();
		}

		/// <summary>
		/// Sends the request's ePortalLicenseKey to QlmLicenseService.ReleasePortalCAL and returns
		/// the service's result string in ReleasePortalCALResponse.result.
		/// </summary>
		IActionResult ReleasePortalCAL(SOAPRequestEnvelope envelope)
		{
			SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
			response.Body.ReleasePortalCALResponse = new ReleasePortalCALResponse();
			string result = string.Empty;
			string message = string.Empty;
			try
			{
				QlmWebServiceHelper.IsEnvelopeValid(envelope);
				ReleasePortalCALRequest request = envelope.Body.ReleasePortalCAL;
				QlmLicenseService.ReleasePortalCAL(qlmContext, request.ePortalLicenseKey, out result);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1675, QlmLicenseLib.QlmEventType.Error, "ReleasePortalCAL", string.Empty, ex.Message);
			}
			finally
			{
				response.Body.ReleasePortalCALResponse.result = result;
			}
			return Ok(response);
		}

		/// <summary>
		/// Takes the same ePortalLicenseKey input as ReleasePortalCAL but calls
		/// ReleasePortalLicenseKey, with its own response type and event ID 1680.
		/// </summary>
		IActionResult ReleasePortalLicenseKey(SOAPRequestEnvelope envelope)
		{
			SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
			response.Body.ReleasePortalLicenseKeyResponse = new ReleasePortalLicenseKeyResponse();
			string result = string.Empty;
			string message = string.Empty;
			try
			{
				QlmWebServiceHelper.IsEnvelopeValid(envelope);
				ReleasePortalLicenseKeyRequest request = envelope.Body.ReleasePortalLicenseKey;
				QlmLicenseService.ReleasePortalLicenseKey(qlmContext, request.ePortalLicenseKey, out result);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1680, QlmLicenseLib.QlmEventType.Error, "ReleasePortalLicenseKey", string.Empty, ex.Message);
			}
			finally
			{
				response.Body.ReleasePortalLicenseKeyResponse.result = result;
			}
			return Ok(response);
		}

		/// <summary>
		/// Has no result variable and no finally block, so the reply is always an empty
		/// RemoteLogEventResponse; it confirms the request was handled, not that the event was
		/// stored.
		/// </summary>
		IActionResult RemoteLogEvent(SOAPRequestEnvelope envelope)
		{
			SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
			response.Body.RemoteLogEventResponse = new RemoteLogEventResponse();
			string result = string.Empty;
			string message = string.Empty;
			try
			{
				QlmWebServiceHelper.IsEnvelopeValid(envelope);
				RemoteLogEventRequest request = envelope.Body.RemoteLogEvent;
				// Forwards the client's source, event ID, type, category and details as given, and
				// goes through the REST service class rather than QlmLicenseService.
				QlmLicenseServiceRest.RemoteLogEvent(qlmContext, request.eSource, request.eventID, request.type, request.category, request.details);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1685, QlmLicenseLib.QlmEventType.Error, "RemoteLogEvent", string.Empty, ex.Message);
			}
			return Ok(response);
		}

		/// <summary>
		/// Passes a null provider, a null third argument and true; the out string lands in data,
		/// which this action does not copy into any response.
		/// </summary>
		[HttpGet("RenewSubscriptionHttp")]
		[HttpPost("RenewSubscriptionHttp")]
		public IActionResult RenewSubscriptionHttp()
		{
			EnsureContextInitialized();
			string data = string.Empty;
			try
			{
				Brilanor.ECommerceProvider provider = null;
				QlmLicenseServiceRest.RenewSubscriptionHttp(qlmContext, provider, null, true, out data);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1690, QlmLicenseLib.QlmEventType.Error, "RenewSubscriptionHttp", string.Empty, ex.Message);
			}
			return new EmptyResult();
		}

		/// <summary>
		/// Hands qlmContext to the REST service and returns EmptyResult; exceptions are logged
		/// under 1695.
		/// </summary>
		[HttpGet("RequestAuthorizationCodeForActivationHttp")]
		[HttpPost("RequestAuthorizationCodeForActivationHttp")]
		public IActionResult RequestAuthorizationCodeForActivationHttp()
		{
			EnsureContextInitialized();
			string data = string.Empty;
			try
			{
				QlmLicenseServiceRest.RequestAuthorizationCodeForActivationHttp(qlmContext);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1695, QlmLicenseLib.QlmEventType.Error, "RequestAuthorizationCodeForActivationHttp", string.Empty, ex.Message);
			}
			return new EmptyResult();
		}

		/// <summary>
		/// Same pattern, logging failures under 1700.
		/// </summary>
		[HttpGet("RetrieveActivationKeyHttp")]
		[HttpPost("RetrieveActivationKeyHttp")]
		public IActionResult RetrieveActivationKeyHttp()
		{
			EnsureContextInitialized();
			string data = string.Empty;
			try
			{
				QlmLicenseServiceRest.RetrieveActivationKeyHttp(qlmContext);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1700, QlmLicenseLib.QlmEventType.Error, "RetrieveActivationKeyHttp", string.Empty, ex.Message);
			}
			return new EmptyResult();
		}

		/// <summary>
		/// Like RenewSubscriptionHttp, passes a null provider and a null third argument, but has no
		/// flag and no out value.
		/// </summary>
		[HttpGet("RevokeLicenseHttp")]
		[HttpPost("RevokeLicenseHttp")]
		public IActionResult RevokeLicenseHttp()
		{
			EnsureContextInitialized();
			string data = string.Empty;
			try
			{
				Brilanor.ECommerceProvider provider = null;
				QlmLicenseServiceRest.RevokeLicenseHttp(qlmContext, provider, null);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1705, QlmLicenseLib.QlmEventType.Error, "RevokeLicenseHttp", string.Empty, ex.Message);
			}
			return new EmptyResult();
		}

		/// <summary>
		/// Same pattern, logging failures under 1710.
		/// </summary>
		[HttpGet("SubscribeToMailListHttp")]
		[HttpPost("SubscribeToMailListHttp")]
		public IActionResult SubscribeToMailListHttp()
		{
			EnsureContextInitialized();
			string data = string.Empty;
			try
			{
				QlmLicenseServiceRest.SubscribeToMailListHttp(qlmContext);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1710, QlmLicenseLib.QlmEventType.Error, "SubscribeToMailListHttp", string.Empty, ex.Message);
			}
			return new EmptyResult();
		}

		/// <summary>
		/// The envelope property, the request and response types and this handler are spelled
		/// UnacrhiveLicenses while the service method is UnarchiveLicenses; renaming either side
		/// means changing every reference to it.
		/// </summary>
		IActionResult UnacrhiveLicenses(SOAPRequestEnvelope envelope)
		{
			SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
			response.Body.UnacrhiveLicensesResponse = new UnacrhiveLicensesResponse();
			string result = string.Empty;
			try
			{
				QlmWebServiceHelper.IsEnvelopeValid(envelope);
				UnacrhiveLicensesRequest request = envelope.Body.UnacrhiveLicenses;
				// eActivationKeys arrives as one value from the request and is passed unchanged;
				// the service produces the result string.
				QlmLicenseService.UnarchiveLicenses(qlmContext, request.eActivationKeys, out result);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1715, QlmLicenseLib.QlmEventType.Error, "UnacrhiveLicenses", string.Empty, ex.Message);
			}
			finally
			{
				response.Body.UnacrhiveLicensesResponse.result = result;
			}
			return Ok(response);
		}

		/// <summary>
		/// Besides qlmContext, hands identityUserManager to the service along with the userAccount
		/// named in the request.
		/// </summary>
		IActionResult UnlockUserAccount(SOAPRequestEnvelope envelope)
		{
			SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
			response.Body.UnlockUserAccountResponse = new UnlockUserAccountResponse();
			string result = string.Empty;
			try
			{
				QlmWebServiceHelper.IsEnvelopeValid(envelope);
				UnlockUserAccountRequest request = envelope.Body.UnlockUserAccount;
				QlmLicenseService.UnlockUserAccount(qlmContext, identityUserManager, request.userAccount, out result);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1720, QlmLicenseLib.QlmEventType.Error, "UnlockUserAccount", string.Empty, ex.Message);
			}
			finally
			{
				response.Body.UnlockUserAccountResponse.result = result;
			}
			return Ok(response);
		}

		/// <summary>
		/// Applies the request's eOrganization to the customer identified by customerEmail.
		/// </summary>
		IActionResult UpdateCustomerOrganization(SOAPRequestEnvelope envelope)
		{
			SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
			response.Body.UpdateCustomerOrganizationResponse = new UpdateCustomerOrganizationResponse();
			string result = string.Empty;
			try
			{
				QlmWebServiceHelper.IsEnvelopeValid(envelope);
				UpdateCustomerOrganizationRequest request = envelope.Body.UpdateCustomerOrganization;
				QlmLicenseService.UpdateCustomerOrganization(qlmContext, request.eOrganization, request.customerEmail, out result);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1725, QlmLicenseLib.QlmEventType.Error, "UpdateCustomerOrganization", string.Empty, ex.Message);
			}
			finally
			{
				response.Body.UpdateCustomerOrganizationResponse.result = result;
			}
			return Ok(response);
		}

		/// <summary>
		/// Takes only eOrganization with no customer e-mail, so the service chooses which customers
		/// to update from that value alone.
		/// </summary>
		IActionResult UpdateCustomersOrganizationByDomain(SOAPRequestEnvelope envelope)
		{
			SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
			response.Body.UpdateCustomersOrganizationByDomainResponse = new UpdateCustomersOrganizationByDomainResponse();
			string result = string.Empty;
			try
			{
				QlmWebServiceHelper.IsEnvelopeValid(envelope);
				UpdateCustomersOrganizationByDomainRequest request = envelope.Body.UpdateCustomersOrganizationByDomain;
				QlmLicenseService.UpdateCustomersOrganizationByDomain(qlmContext, request.eOrganization, out result);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1730, QlmLicenseLib.QlmEventType.Error, "UpdateCustomersOrganizationByDomain", string.Empty, ex.Message);
			}
			finally
			{
				response.Body.UpdateCustomersOrganizationByDomainResponse.result = result;
			}
			return Ok(response);
		}

		/// <summary>
		/// Passes a table name and a compressed data set string straight to the service; the
		/// handler neither decompresses nor checks them.
		/// </summary>
		IActionResult UpdateDataSet(SOAPRequestEnvelope envelope)
		{
			SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
			response.Body.UpdateDataSetResponse = new UpdateDataSetResponse();
			string result = string.Empty;
			try
			{
				QlmWebServiceHelper.IsEnvelopeValid(envelope);
				UpdateDataSetRequest request = envelope.Body.UpdateDataSet;
				QlmLicenseService.UpdateDataSet(qlmContext, request.eTable, request.compressedDataSet, out result);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1735, QlmLicenseLib.QlmEventType.Error, "UpdateDataSet", string.Empty, ex.Message);
			}
			finally
			{
				response.Body.UpdateDataSetResponse.result = result;
			}
			return Ok(response);
		}

		/// <summary>
		/// Same as UpdateDataSet plus the request's append flag, which goes to UpdateDataSetEx.
		/// </summary>
		IActionResult UpdateDataSetEx(SOAPRequestEnvelope envelope)
		{
			SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
			response.Body.UpdateDataSetExResponse = new UpdateDataSetExResponse();
			string result = string.Empty;
			try
			{
				QlmWebServiceHelper.IsEnvelopeValid(envelope);
				UpdateDataSetExRequest request = envelope.Body.UpdateDataSetEx;
				QlmLicenseService.UpdateDataSetEx(qlmContext, request.eTable, request.compressedDataSet, request.append, out result);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1740, QlmLicenseLib.QlmEventType.Error, "UpdateDataSetEx", string.Empty, ex.Message);
			}
			finally
			{
				response.Body.UpdateDataSetExResponse.result = result;
			}
			return Ok(response);
		}

		/// <summary>
		/// Same HTTP pattern, logging failures under 1745.
		/// </summary>
		[HttpGet("UpdateLicenseHttp")]
		[HttpPost("UpdateLicenseHttp")]
		public IActionResult UpdateLicenseHttp()
		{
			EnsureContextInitialized();
			string data = string.Empty;
			try
			{
				QlmLicenseServiceRest.UpdateLicenseHttp(qlmContext);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1745, QlmLicenseLib.QlmEventType.Error, "UpdateLicenseHttp", string.Empty, ex.Message);
			}
			return new EmptyResult();
		}

		/// <summary>
		/// Same HTTP pattern, logging failures under 1750.
		/// </summary>
		[HttpGet("UpdatePrivacyConsentHttp")]
		[HttpPost("UpdatePrivacyConsentHttp")]
		public IActionResult UpdatePrivacyConsentHttp()
		{
			EnsureContextInitialized();
			string data = string.Empty;
			try
			{
				QlmLicenseServiceRest.UpdatePrivacyConsentHttp(qlmContext);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1750, QlmLicenseLib.QlmEventType.Error, "UpdatePrivacyConsentHttp", string.Empty, ex.Message);
			}
			return new EmptyResult();
		}

		/// <summary>
		/// This response type stores its string in a field named response, not result; the
		/// remaining handlers up to UpdateLicenseInfoEx2 do the same.
		/// </summary>
		IActionResult CreateActivationKeyFromArgs(SOAPRequestEnvelope envelope)
		{
			SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
			response.Body.CreateActivationKeyFromArgsResponse = new CreateActivationKeyFromArgsResponse();
			string result = string.Empty;
			try
			{
				QlmWebServiceHelper.IsEnvelopeValid(envelope);
				CreateActivationKeyFromArgsRequest request = envelope.Body.CreateActivationKeyFromArgs;
				// The request's eEmail and qlmArguments strings are passed to the service as they
				// arrive.
				QlmLicenseService.CreateActivationKeyFromArgs(qlmContext, request.eEmail, request.qlmArguments, out result);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1755, QlmLicenseLib.QlmEventType.Error, "CreateActivationKeyFromArgs", string.Empty, ex.Message);
			}
			finally
			{
				response.Body.CreateActivationKeyFromArgsResponse.response = result;
			}
			return Ok(response);
		}

		/// <summary>
		/// Handles the ActivateKeyForUserEx5 operation by calling
		/// QlmLicenseService.ActivateKeyForUserEx.
		/// </summary>
		IActionResult ActivateKeyForUserEx5(SOAPRequestEnvelope envelope)
		{
			SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
			response.Body.ActivateKeyForUserEx5Response = new ActivateKeyForUserEx5Response();
			string result = string.Empty;
			try
			{
				QlmWebServiceHelper.IsEnvelopeValid(envelope);
				ActivateKeyForUserEx5Request request = envelope.Body.ActivateKeyForUserEx5;
				// Request fields are passed in the service's parameter order; the literal true
				// between clientVersion and enforceProductProperties is fixed here and not taken
				// from the request.
				QlmLicenseService.ActivateKeyForUserEx(qlmContext, request.eActivationKey, request.email, request.pcid, request.computerName, request.productID, request.majorVersion,
					request.minorVersion, request.qlmVersion, request.userData1, request.affiliateID, request.computerType, request.privacyConsent, request.incrementActivationCount, request.clientVersion, true, request.enforceProductProperties, out result);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1760, QlmLicenseLib.QlmEventType.Error, "ActivateKeyForUserEx5", string.Empty, ex.Message);
			}
			finally
			{
				response.Body.ActivateKeyForUserEx5Response.response = result;
			}
			return Ok(response);
		}

		/// <summary>
		/// Forwards the activation key and a qlmArguments string; the service's answer is returned
		/// in ActivateLicenseKeyFromArgsResponse.response.
		/// </summary>
		IActionResult ActivateLicenseKeyFromArgs(SOAPRequestEnvelope envelope)
		{
			SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
			response.Body.ActivateLicenseKeyFromArgsResponse = new ActivateLicenseKeyFromArgsResponse();
			string result = string.Empty;
			try
			{
				QlmWebServiceHelper.IsEnvelopeValid(envelope);
				ActivateLicenseKeyFromArgsRequest request = envelope.Body.ActivateLicenseKeyFromArgs;
				QlmLicenseService.ActivateLicenseKeyFromArgs(qlmContext, request.eActivationKey, request.qlmArguments, out result);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1765, QlmLicenseLib.QlmEventType.Error, "ActivateLicenseKeyFromArgs", string.Empty, ex.Message);
			}
			finally
			{
				response.Body.ActivateLicenseKeyFromArgsResponse.response = result;
			}
			return Ok(response);
		}

		/// <summary>
		/// Checks the request's username and Password through the REST service using
		/// identityUserManager, and returns the service's answer in
		/// AuthenticateUserResponse.response.
		/// </summary>
		IActionResult AuthenticateUser(SOAPRequestEnvelope envelope)
		{
			SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
			response.Body.AuthenticateUserResponse = new AuthenticateUserResponse();
			string result = string.Empty;
			try
			{
				QlmWebServiceHelper.IsEnvelopeValid(envelope);
				AuthenticateUserRequest request = envelope.Body.AuthenticateUser;
				QlmLicenseServiceRest.AuthenticateUser(qlmContext, identityUserManager, request.username, request.Password, out result);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1770, QlmLicenseLib.QlmEventType.Error, "AuthenticateUser", string.Empty, ex.Message);
			}
			finally
			{
				response.Body.AuthenticateUserResponse.response = result;
			}
			return Ok(response);
		}

		/// <summary>
		/// Returns two strings: the service's result and a data set carried through the ref
		/// parameter data.
		/// </summary>
		IActionResult UpdateLicenseInfoEx2(SOAPRequestEnvelope envelope)
		{
			SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
			response.Body.UpdateLicenseInfoEx2Response = new UpdateLicenseInfoEx2Response();
			string result = string.Empty;
			string data = string.Empty;
			try
			{
				QlmWebServiceHelper.IsEnvelopeValid(envelope);
				UpdateLicenseInfoEx2Request request = envelope.Body.UpdateLicenseInfoEx2;
				// data enters as an empty string by ref, so the service can replace it; whatever
				// it holds afterwards, or when an exception occurs, is sent back.
				QlmLicenseService.UpdateLicenseInfo(qlmContext, request.eActivationKey, request.xmlData, request.tableName, request.filter, request.qlmVersion, ref data, out result);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1775, QlmLicenseLib.QlmEventType.Error, "UpdateLicenseInfoEx2", string.Empty, ex.Message);
			}
			finally
			{
				// Both fields are set in the finally block, so a failed call still returns result
				// and dataSet, typically both empty.
				response.Body.UpdateLicenseInfoEx2Response.response = result;
				response.Body.UpdateLicenseInfoEx2Response.dataSet = data;
			}
			return Ok(response);
		}

		/// <summary>
		/// Looks up the group for eUsername; the group data comes back through ref data and is
		/// returned as eDataSet beside result.
		/// </summary>
		IActionResult GetUserGroup(SOAPRequestEnvelope envelope)
		{
			SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
			response.Body.GetUserGroupResponse = new GetUserGroupResponse();
			string result = string.Empty;
			string data = string.Empty;
			try
			{
				QlmWebServiceHelper.IsEnvelopeValid(envelope);
				GetUserGroupRequest request = envelope.Body.GetUserGroup;
				QlmLicenseService.GetUserGroup(qlmContext, request.eUsername, ref data, out result);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1780, QlmLicenseLib.QlmEventType.Error, "GetUserGroup", string.Empty, ex.Message);
			}
			finally
			{
				response.Body.GetUserGroupResponse.result = result;
				response.Body.GetUserGroupResponse.eDataSet = data;
			}
			return Ok(response);
		}

		/// <summary>
		/// Logs failures under event ID 1825, outside the 1640 to 1785 run used by the other
		/// handlers here, so a search by ID range should include it.
		/// </summary>
		IActionResult UpdateProductLatestVersionInformation(SOAPRequestEnvelope envelope)
		{
			SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
			response.Body.UpdateProductLatestVersionInformationResponse = new UpdateProductLatestVersionInformationResponse();
			string result = string.Empty;
			string data = string.Empty;
			try
			{
				QlmWebServiceHelper.IsEnvelopeValid(envelope);
				UpdateProductLatestVersionInformationRequest request = envelope.Body.UpdateProductLatestVersionInformation;
				// Sends the version information XML together with product ID and major and minor
				// version; only the out result is returned.
				QlmLicenseService.UpdateProductLatestVersionInformation(qlmContext, request.eXmlVersionInformation, request.productID, request.majorVersion,
					request.minorVersion, out result);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1825, QlmLicenseLib.QlmEventType.Error, "UpdateProductLatestVersionInformation", string.Empty, ex.Message);
			}
			finally
			{
				response.Body.UpdateProductLatestVersionInformationResponse.result = result;
			}
			return Ok(response);
		}

		/// <summary>
		/// Calls the service method DownloadEmailTemplatesName, singular, passing the request's
		/// eVersion; the template names come back through ref data as emailTemplatesNames.
		/// </summary>
		IActionResult DownloadEmailTemplatesNames(SOAPRequestEnvelope envelope)
		{
			SOAPResponseEnvelope response = CreateSOAPResponseEnvelope();
			response.Body.DownloadEmailTemplatesNamesResponse = new DownloadEmailTemplatesNamesResponse();
			string result = string.Empty;
			string data = string.Empty;
			try
			{
				QlmWebServiceHelper.IsEnvelopeValid(envelope);
				DownloadEmailTemplatesNamesRequest request = envelope.Body.DownloadEmailTemplatesNames;
				QlmLicenseService.DownloadEmailTemplatesName(qlmContext, request.eVersion, ref data, out result);
			}
			catch (Exception ex)
			{
				QlmWebServiceHelper.WriteEventLog("WebServiceController", 1785, QlmLicenseLib.QlmEventType.Error, "DownloadEmailTemplatesNames", string.Empty, ex.Message);
			}
			finally
			{
				response.Body.DownloadEmailTemplatesNamesResponse.result = result;
				response.Body.DownloadEmailTemplatesNamesResponse.emailTemplatesNames = data;
			}
			return Ok(response);
		}
	}
}
