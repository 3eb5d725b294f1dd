/*
 * Handles SOAP operations that create activation keys, trial keys, orders and user accounts, and
 * that read customer, license, dataset and version information. Each private handler builds a
 * fresh response envelope and validates the incoming envelope with
 * QlmWebServiceHelper.IsEnvelopeValid. It then reads its typed request from the body and passes
 * the fields to QlmLicenseService or QlmRestService.QlmLicenseServiceRest, copying the out or ref
 * results into the response in a finally block. Any exception is written to the event log with the
 * handler's name and a number unique to that handler, and the envelope is still returned with HTTP
 * 200. The handlers share the qlmContext member, passed as the first argument to every service
 * call; the three public GET/POST actions call EnsureContextInitialized before using it.
 */
using Microsoft.AspNetCore.Mvc;

using Microsoft.Extensions.Configuration;
using QlmLicenseLib;
using QlmLicenseServer;
using QlmServerHelper;
using QlmServerUtils;

using QlmWebService.Model.SOAP;

using SOAP.Model;

using System.Collections.Specialized;
using System.Data.Common;
using System.Reflection;
using System.Xml.Serialization;

namespace QlmWebService.Controllers
{
    public partial class WebServiceController : SOAPControllerBase
    {
        /// <summary>
        /// Private, so it can only be invoked from inside WebServiceController. It creates
        /// activation keys with an expiry date and returns the generated key in the response's
        /// response field, or an empty string if anything before the call fails.
        /// </summary>
        private IActionResult CreateActivationKeyWithExpiryDateEx3(SOAPRequestEnvelope asoaprequestenvelope1_I)
        {
            // The envelope is created outside the try, so an Ok result with a well-formed envelope
            // goes back even when validation or the service call throws.
            SOAPResponseEnvelope sOAPResponseEnvelope = CreateSOAPResponseEnvelope();
            // The typed response is allocated before the try so that the finally block can always
            // assign to it without a null check.
            sOAPResponseEnvelope.Body.CreateActivationKeyWithExpiryDateEx3Response = new CreateActivationKeyWithExpiryDateEx3Response();
            // Starts empty, so if the service call never runs, the response carries an empty
            // string rather than null.
            string activationKey = string.Empty;

            try
            {
                // This runs before the request body is read, so if it throws, the payload is never
                // accessed and control goes straight to the catch and then the finally.
                QlmWebServiceHelper.IsEnvelopeValid(asoaprequestenvelope1_I);
                CreateActivationKeyWithExpiryDateEx3Request eParam = asoaprequestenvelope1_I.Body.CreateActivationKeyWithExpiryDateEx3;
                // The request fields are passed in the parameter order of the service method, and
                // the key comes back through the out parameter. Because out is passed by
                // reference, a value the service assigns before throwing stays in activationKey
                // and is still copied into the response.
                QlmLicenseService.CreateActivationKeyWithExpiryDateEx3(qlmContext, eParam.eEmail, eParam.productID, eParam.majorVersion, eParam.minorVersion, eParam.features, eParam.numKeysToCreate, eParam.quantity, eParam.numFloatingSeats, eParam.useMultipleActivationsKey, eParam.qlmVersion, eParam.vendor, eParam.userData1, eParam.affiliateID, eParam.expiryDate, eParam.expiryDuration, eParam.maintenance, eParam.generic, out activationKey);
            }
            catch (Exception e)
            {
                // Only the exception message is logged, together with this method's name and a
                // number distinct from every other handler in this file. The caller gets no error
                // detail, only the empty or partial result.
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 695, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, e.Message);
            }
            finally
            {
                // This runs on both the success and the exception path, so the response field
                // always ends up holding whatever activationKey holds at this point.
                sOAPResponseEnvelope.Body.CreateActivationKeyWithExpiryDateEx3Response.response = activationKey;
            }

            // Ok produces HTTP 200 whatever the outcome, so a client has to inspect the response
            // content to tell success from failure.
            return Ok(sOAPResponseEnvelope);
        }

        /// <summary>
        /// Follows the same flow as CreateActivationKeyWithExpiryDateEx3, but calls the Ex4 service
        /// method, which takes one extra argument, licenseModel, after generic.
        /// </summary>
        private IActionResult CreateActivationKeyWithExpiryDateEx4(SOAPRequestEnvelope asoaprequestenvelope1_I)
        {
            SOAPResponseEnvelope sOAPResponseEnvelope = CreateSOAPResponseEnvelope();
            sOAPResponseEnvelope.Body.CreateActivationKeyWithExpiryDateEx4Response = new CreateActivationKeyWithExpiryDateEx4Response();
            string activationKey = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(asoaprequestenvelope1_I);
                CreateActivationKeyWithExpiryDateEx4Request eParam = asoaprequestenvelope1_I.Body.CreateActivationKeyWithExpiryDateEx4;
                // The argument list matches the Ex3 call, with eParam.licenseModel inserted just
                // before the out key.
                QlmLicenseService.CreateActivationKeyWithExpiryDateEx4(qlmContext, eParam.eEmail, eParam.productID, eParam.majorVersion, eParam.minorVersion, eParam.features, eParam.numKeysToCreate, eParam.quantity, eParam.numFloatingSeats, eParam.useMultipleActivationsKey, eParam.qlmVersion, eParam.vendor, eParam.userData1, eParam.affiliateID, eParam.expiryDate, eParam.expiryDuration, eParam.maintenance, eParam.generic, eParam.licenseModel, out activationKey);
            }
            catch (Exception e)
            {
                // Logged under its own number, so failures in Ex3 and Ex4 can be told apart in the
                // event log.
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 700, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, e.Message);
            }
            finally
            {
                sOAPResponseEnvelope.Body.CreateActivationKeyWithExpiryDateEx4Response.response = activationKey;
            }

            return Ok(sOAPResponseEnvelope);
        }

        /// <summary>
        /// Creates a trial key tied to a computer identifier and name, and returns it in the
        /// response field.
        /// </summary>
        private IActionResult CreateComputerBoundTrialKey(SOAPRequestEnvelope asoaprequestenvelope1_I)
        {
            SOAPResponseEnvelope sOAPResponseEnvelope = CreateSOAPResponseEnvelope();
            sOAPResponseEnvelope.Body.CreateComputerBoundTrialKeyResponse = new CreateComputerBoundTrialKeyResponse();
            string activationKey = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(asoaprequestenvelope1_I);
                CreateComputerBoundTrialKeyRequest eParam = asoaprequestenvelope1_I.Body.CreateComputerBoundTrialKey;
                // The argument that CreateComputerBoundTrialKeyEx fills with eParam.qlmVersion is
                // passed here as string.Empty, because this request type supplies no version
                // value.
                QlmLicenseService.CreateComputerBoundTrialKey(qlmContext, eParam.eComputerid, eParam.computerName, eParam.productID, eParam.majorVersion, eParam.minorVersion, eParam.email, eParam.features, eParam.affiliateID, eParam.userData1, string.Empty, out activationKey);
            }
            catch (Exception e)
            {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 705, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, e.Message);
            }
            finally
            {
                sOAPResponseEnvelope.Body.CreateComputerBoundTrialKeyResponse.response = activationKey;
            }

            return Ok(sOAPResponseEnvelope);
        }

        /// <summary>
        /// Same service method and response flow as CreateComputerBoundTrialKey; the only
        /// difference is that the caller's qlmVersion is forwarded.
        /// </summary>
        private IActionResult CreateComputerBoundTrialKeyEx(SOAPRequestEnvelope asoaprequestenvelope1_I)
        {
            SOAPResponseEnvelope sOAPResponseEnvelope = CreateSOAPResponseEnvelope();
            sOAPResponseEnvelope.Body.CreateComputerBoundTrialKeyExResponse = new CreateComputerBoundTrialKeyExResponse();
            string activationKey = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(asoaprequestenvelope1_I);
                CreateComputerBoundTrialKeyExRequest eParam = asoaprequestenvelope1_I.Body.CreateComputerBoundTrialKeyEx;
                // Calls QlmLicenseService.CreateComputerBoundTrialKey, not an Ex variant; the two
                // handlers differ only in the tenth argument.
                QlmLicenseService.CreateComputerBoundTrialKey(qlmContext, eParam.eComputerid, eParam.computerName, eParam.productID, eParam.majorVersion, eParam.minorVersion, eParam.email, eParam.features, eParam.affiliateID, eParam.userData1, eParam.qlmVersion, out activationKey);
            }
            catch (Exception e)
            {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 710, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, e.Message);
            }
            finally
            {
                sOAPResponseEnvelope.Body.CreateComputerBoundTrialKeyExResponse.response = activationKey;
            }

            return Ok(sOAPResponseEnvelope);
        }

        /// <summary>
        /// Creates an order and returns the resulting key in the response field. Compared with the
        /// expiry-date key handlers, it passes orderID and orderStatus and sends no
        /// numKeysToCreate, numFloatingSeats, maintenance or generic values.
        /// </summary>
        private IActionResult CreateOrder(SOAPRequestEnvelope asoaprequestenvelope1_I)
        {
            SOAPResponseEnvelope sOAPResponseEnvelope = CreateSOAPResponseEnvelope();
            sOAPResponseEnvelope.Body.CreateOrderResponse = new CreateOrderResponse();
            string activationKey = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(asoaprequestenvelope1_I);
                CreateOrderRequest eParam = asoaprequestenvelope1_I.Body.CreateOrder;
                // The out value is stored in a local named activationKey, but it lands in
                // CreateOrderResponse.response like the other key handlers.
                QlmLicenseService.CreateOrder(qlmContext, eParam.eEmail, eParam.productID, eParam.majorVersion, eParam.minorVersion, eParam.features, eParam.quantity, eParam.useMultipleActivationsKey, eParam.qlmVersion, eParam.vendor, eParam.userData1, eParam.affiliateID, eParam.expiryDate, eParam.expiryDuration, eParam.orderID, eParam.orderStatus, out activationKey);
            }
            catch (Exception e)
            {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 715, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, e.Message);
            }
            finally
            {
                sOAPResponseEnvelope.Body.CreateOrderResponse.response = activationKey;
            }

            return Ok(sOAPResponseEnvelope);
        }

        /// <summary>
        /// Creates a user account from the request's account data and returns the service's result
        /// text in the result field rather than in response.
        /// </summary>
        private IActionResult CreateUserAccount(SOAPRequestEnvelope asoaprequestenvelope1_I)
        {
            SOAPResponseEnvelope sOAPResponseEnvelope = CreateSOAPResponseEnvelope();
            sOAPResponseEnvelope.Body.CreateUserAccountResponse = new CreateUserAccountResponse();
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(asoaprequestenvelope1_I);
                CreateUserAccountRequest eParam = asoaprequestenvelope1_I.Body.CreateUserAccount;
                // This is the only handler in this file that passes identityUserManager as well as
                // qlmContext to the service.
                QlmLicenseService.CreateUserAccount(qlmContext, identityUserManager, eParam.eUserAccount, eParam.ua, out result);
            }
            catch (Exception e)
            {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 720, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, e.Message);
            }
            finally
            {
                sOAPResponseEnvelope.Body.CreateUserAccountResponse.result = result;
            }

            return Ok(sOAPResponseEnvelope);
        }

        /// <summary>
        /// Looks up an organization by ID and name and returns both a status string and the
        /// organization object.
        /// </summary>
        private IActionResult GetOrganization(SOAPRequestEnvelope asoaprequestenvelope1_I)
        {
            SOAPResponseEnvelope sOAPResponseEnvelope = CreateSOAPResponseEnvelope();
            sOAPResponseEnvelope.Body.GetOrganizationResponse = new GetOrganizationResponse();
            string response = string.Empty;
            // Nullable and initialised to null, so on any failure before the service assigns it,
            // the response carries a null organizationInfo next to an empty response string.
            QlmOrganizationInfo? organizationInfo = null;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(asoaprequestenvelope1_I);
                GetOrganizationRequest eParam = asoaprequestenvelope1_I.Body.GetOrganization;
                // Both outputs are out parameters; the service decides which of organizationID and
                // organizationName it uses for the lookup.
                QlmLicenseService.GetOrganization(qlmContext, eParam.organizationID, eParam.organizationName, out organizationInfo, out response);
            }
            catch (Exception e)
            {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 725, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, e.Message);
            }
            finally
            {
                sOAPResponseEnvelope.Body.GetOrganizationResponse.response = response;
                // Both response fields are assigned in finally, so a partially filled pair can be
                // returned if the service throws after setting only one of them.
                sOAPResponseEnvelope.Body.GetOrganizationResponse.organizationInfo = organizationInfo;
            }

            return Ok(sOAPResponseEnvelope);
        }

        /// <summary>
        /// Queries customer records using a field name, operator and value, and returns the records
        /// as a string in dataSet plus a status in result.
        /// </summary>
        private IActionResult GetCustomerInfo(SOAPRequestEnvelope asoaprequestenvelope1_I)
        {
            SOAPResponseEnvelope sOAPResponseEnvelope = CreateSOAPResponseEnvelope();
            sOAPResponseEnvelope.Body.GetCustomerInfoResponse = new GetCustomerInfoResponse();
            string result = string.Empty;
            // dataSet is passed by ref rather than out, so it needs an initial value; it starts as
            // an empty string and stays so if the service does not replace it.
            string dataSet = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(asoaprequestenvelope1_I);
                GetCustomerInfoRequest eParam = asoaprequestenvelope1_I.Body.GetCustomerInfo;
                // The field name, operator and value are passed to the service unchanged; the
                // handler does no checking of its own.
                QlmLicenseService.GetCustomerInfo(qlmContext, eParam.eFieldName, eParam.fieldOperator, eParam.fieldValue, ref dataSet, out result);
            }
            catch (Exception e)
            {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 730, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, e.Message);
            }
            finally
            {
                sOAPResponseEnvelope.Body.GetCustomerInfoResponse.result = result;
                sOAPResponseEnvelope.Body.GetCustomerInfoResponse.dataSet = dataSet;
            }

            return Ok(sOAPResponseEnvelope);
        }

        /// <summary>
        /// Returns the customer data linked to a single activation key, using the same dataSet and
        /// result pair as GetCustomerInfo.
        /// </summary>
        private IActionResult GetCustomerInfoFromActivationKey(SOAPRequestEnvelope asoaprequestenvelope1_I)
        {
            SOAPResponseEnvelope sOAPResponseEnvelope = CreateSOAPResponseEnvelope();
            sOAPResponseEnvelope.Body.GetCustomerInfoFromActivationKeyResponse = new GetCustomerInfoFromActivationKeyResponse();
            string result = string.Empty;
            string dataSet = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(asoaprequestenvelope1_I);
                GetCustomerInfoFromActivationKeyRequest eParam = asoaprequestenvelope1_I.Body.GetCustomerInfoFromActivationKey;
                // Only the activation key is forwarded; the ref and out handling matches
                // GetCustomerInfo.
                QlmLicenseService.GetCustomerInfoFromActivationKey(qlmContext, eParam.eActivationKey, ref dataSet, out result);
            }
            catch (Exception e)
            {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 735, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, e.Message);
            }
            finally
            {
                sOAPResponseEnvelope.Body.GetCustomerInfoFromActivationKeyResponse.result = result;
                sOAPResponseEnvelope.Body.GetCustomerInfoFromActivationKeyResponse.dataSet = dataSet;
            }

            return Ok(sOAPResponseEnvelope);
        }
        /// <summary>
        /// Turns a generic flag on or off for records matched by a field name and value, and
        /// returns the service's result string.
        /// </summary>
        private IActionResult EnableGeneric(SOAPRequestEnvelope asoaprequestenvelope1_I)
        {
            SOAPResponseEnvelope sOAPResponseEnvelope = CreateSOAPResponseEnvelope();
            sOAPResponseEnvelope.Body.EnableGenericResponse = new EnableGenericResponse();
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(asoaprequestenvelope1_I);
                EnableGenericRequest eParam = asoaprequestenvelope1_I.Body.EnableGeneric;
                // eParam.enable is passed as is; the service decides whether a given call turns
                // the flag on or off.
                QlmLicenseService.EnableGeneric(qlmContext, eParam.fieldName, eParam.eFieldValue, eParam.enable, out result);
            }
            catch (Exception e)
            {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 740, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, e.Message);
            }
            finally
            {
                sOAPResponseEnvelope.Body.EnableGenericResponse.result = result;
            }

            return Ok(sOAPResponseEnvelope);
        }

        /// <summary>
        /// This is a public action reached on the same route by both GET and POST, unlike the
        /// private SOAP handlers around it.
        /// </summary>
        [HttpGet("EnableMaintenancePlan")]
        [HttpPost("EnableMaintenancePlan")]
        public IActionResult EnableMaintenancePlan()
        {
            // Called outside the try, so an exception here is not logged by this action and
            // propagates to the framework.
            EnsureContextInitialized();

            try
            {
                // The only argument is qlmContext; this action reads no request fields itself.
                QlmRestService.QlmLicenseServiceRest.EnableMaintenancePlan(qlmContext);
            }
            catch (Exception e)
            {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 745, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, e.Message);
            }

            // The action returns an EmptyResult and adds no response body of its own.
            return new EmptyResult();
        }

        /// <summary>
        /// Reads rows from a named table with a filter and returns them as a string in dataSet,
        /// with a status in result.
        /// </summary>
        private IActionResult GetDataSet(SOAPRequestEnvelope asoaprequestenvelope1_I)
        {
            SOAPResponseEnvelope sOAPResponseEnvelope = CreateSOAPResponseEnvelope();
            sOAPResponseEnvelope.Body.GetDataSetResponse = new GetDataSetResponse();
            string result = string.Empty;
            string dataSet = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(asoaprequestenvelope1_I);
                GetDataSetRequest eParam = asoaprequestenvelope1_I.Body.GetDataSet;
                // Unlike the handlers above, this one calls the REST service class
                // QlmRestService.QlmLicenseServiceRest rather than QlmLicenseService.
                QlmRestService.QlmLicenseServiceRest.GetDataSet(qlmContext, eParam.eTable, eParam.filter, ref dataSet, out result);
            }
            catch (Exception e)
            {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 750, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, e.Message);
            }
            finally
            {
                sOAPResponseEnvelope.Body.GetDataSetResponse.result = result;
                sOAPResponseEnvelope.Body.GetDataSetResponse.dataSet = dataSet;
            }

            return Ok(sOAPResponseEnvelope);
        }

        /// <summary>
        /// Like GetDataSet, but also forwards maxRecords through the GetDataSetEx service method.
        /// </summary>
        private IActionResult GetDataSetEx(SOAPRequestEnvelope asoaprequestenvelope1_I)
        {
            SOAPResponseEnvelope sOAPResponseEnvelope = CreateSOAPResponseEnvelope();
            sOAPResponseEnvelope.Body.GetDataSetExResponse = new GetDataSetExResponse();
            string result = string.Empty;
            string dataSet = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(asoaprequestenvelope1_I);
                GetDataSetExRequest eParam = asoaprequestenvelope1_I.Body.GetDataSetEx;
                // The two string.Empty arguments fill the distinct-field and unique-ID-field
                // parameters that GetDataSetEx2 takes from its request; this request type has no
                // such fields.
                QlmRestService.QlmLicenseServiceRest.GetDataSetEx(qlmContext, eParam.eTable, eParam.filter, eParam.maxRecords, string.Empty, string.Empty, ref dataSet, out result);
            }
            catch (Exception e)
            {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 755, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, e.Message);
            }
            finally
            {
                sOAPResponseEnvelope.Body.GetDataSetExResponse.result = result;
                sOAPResponseEnvelope.Body.GetDataSetExResponse.dataSet = dataSet;
            }

            return Ok(sOAPResponseEnvelope);
        }
        /// <summary>
        /// Shares the GetDataSetEx service method with GetDataSetEx, and also forwards
        /// distinctFieldValue and uniqueIDField from the request.
        /// </summary>
        private IActionResult GetDataSetEx2(SOAPRequestEnvelope asoaprequestenvelope1_I)
        {
            SOAPResponseEnvelope sOAPResponseEnvelope = CreateSOAPResponseEnvelope();
            sOAPResponseEnvelope.Body.GetDataSetEx2Response = new GetDataSetEx2Response();
            string result = string.Empty;
            string dataSet = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(asoaprequestenvelope1_I);
                GetDataSetEx2Request eParam = asoaprequestenvelope1_I.Body.GetDataSetEx2;
                // This is the same call as in GetDataSetEx; only the fifth and sixth arguments
                // differ.
                QlmRestService.QlmLicenseServiceRest.GetDataSetEx(qlmContext, eParam.eTable, eParam.filter, eParam.maxRecords, eParam.distinctFieldValue, eParam.uniqueIDField, ref dataSet, out result);
            }
            catch (Exception e)
            {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 760, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, e.Message);
            }
            finally
            {
                sOAPResponseEnvelope.Body.GetDataSetEx2Response.result = result;
                sOAPResponseEnvelope.Body.GetDataSetEx2Response.dataSet = dataSet;
            }

            return Ok(sOAPResponseEnvelope);
        }

        /// <summary>
        /// Returns the schema produced by the service for a SQL text taken from the request, in
        /// dataSet, with a status in result.
        /// </summary>
        private IActionResult GetDataSetSchema(SOAPRequestEnvelope asoaprequestenvelope1_I)
        {
            SOAPResponseEnvelope sOAPResponseEnvelope = CreateSOAPResponseEnvelope();
            sOAPResponseEnvelope.Body.GetDataSetSchemaResponse = new GetDataSetSchemaResponse();
            string result = string.Empty;
            string dataSet = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(asoaprequestenvelope1_I);
                GetDataSetSchemaRequest eParam = asoaprequestenvelope1_I.Body.GetDataSetSchema;
                // eParam.eSql is forwarded unchanged to QlmLicenseService.GetDataSetSchema.
                QlmLicenseService.GetDataSetSchema(qlmContext, eParam.eSql, ref dataSet, out result);
            }
            catch (Exception e)
            {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 765, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, e.Message);
            }
            finally
            {
                sOAPResponseEnvelope.Body.GetDataSetSchemaResponse.result = result;
                sOAPResponseEnvelope.Body.GetDataSetSchemaResponse.dataSet = dataSet;
            }

            return Ok(sOAPResponseEnvelope);
        }

        /// <summary>
        /// Looks up the floating-license location for an activation key and returns it as a single
        /// result string.
        /// </summary>
        private IActionResult GetFloatingLicenseLocation(SOAPRequestEnvelope asoaprequestenvelope1_I)
        {
            SOAPResponseEnvelope sOAPResponseEnvelope = CreateSOAPResponseEnvelope();
            sOAPResponseEnvelope.Body.GetFloatingLicenseLocationResponse = new GetFloatingLicenseLocationResponse();
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(asoaprequestenvelope1_I);
                GetFloatingLicenseLocationRequest eParam = asoaprequestenvelope1_I.Body.GetFloatingLicenseLocation;
                // The service writes only result; nothing else is returned for this operation.
                QlmLicenseService.GetFloatingLicenseLocation(qlmContext, eParam.eActivationKey, out result);
            }
            catch (Exception e)
            {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 770, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, e.Message);
            }
            finally
            {
                sOAPResponseEnvelope.Body.GetFloatingLicenseLocationResponse.result = result;
            }

            return Ok(sOAPResponseEnvelope);
        }
        /// <summary>
        /// Returns the list of generic email providers as a StringCollection next to a status
        /// string.
        /// </summary>
        private IActionResult GetGenericEmailProviders(SOAPRequestEnvelope asoaprequestenvelope1_I)
        {
            SOAPResponseEnvelope sOAPResponseEnvelope = CreateSOAPResponseEnvelope();
            sOAPResponseEnvelope.Body.GetGenericEmailProvidersResponse = new GetGenericEmailProvidersResponse();
            string result = string.Empty;
            // A non-null empty collection is created before the call, so the response never
            // carries a null list even when the service call does not run.
            StringCollection genericEmailProviders = new StringCollection();

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(asoaprequestenvelope1_I);
                // Only the envelope is validated; no typed request is read from the body, because
                // the service needs nothing beyond qlmContext.
                QlmRestService.QlmLicenseServiceRest.GetGenericEmailProviders(qlmContext, ref genericEmailProviders, out result);
            }
            catch (Exception e)
            {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 775, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, e.Message);
            }
            finally
            {
                sOAPResponseEnvelope.Body.GetGenericEmailProvidersResponse.result = result;
                sOAPResponseEnvelope.Body.GetGenericEmailProvidersResponse.genericEmailProviders = genericEmailProviders;
            }

            return Ok(sOAPResponseEnvelope);
        }
        /// <summary>
        /// Returns the schema of the illegal-computers data; like the other schema handlers, it
        /// reads no request fields.
        /// </summary>
        private IActionResult GetIllegalComputersSchema(SOAPRequestEnvelope asoaprequestenvelope1_I)
        {
            SOAPResponseEnvelope sOAPResponseEnvelope = CreateSOAPResponseEnvelope();
            sOAPResponseEnvelope.Body.GetIllegalComputersSchemaResponse = new GetIllegalComputersSchemaResponse();
            string result = string.Empty;
            string dataSet = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(asoaprequestenvelope1_I);
                // Validation is followed directly by the service call, with dataSet by ref and
                // result by out.
                QlmLicenseService.GetIllegalComputersSchema(qlmContext, ref dataSet, out result);
            }
            catch (Exception e)
            {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 780, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, e.Message);
            }
            finally
            {
                sOAPResponseEnvelope.Body.GetIllegalComputersSchemaResponse.result = result;
                sOAPResponseEnvelope.Body.GetIllegalComputersSchemaResponse.dataSet = dataSet;
            }

            return Ok(sOAPResponseEnvelope);
        }
        /// <summary>
        /// Asks for the latest version a given activation key and computer key are eligible for,
        /// for a product and version, and returns it as a result string.
        /// </summary>
        private IActionResult GetLatestEligibleVersion(SOAPRequestEnvelope asoaprequestenvelope1_I)
        {
            SOAPResponseEnvelope sOAPResponseEnvelope = CreateSOAPResponseEnvelope();
            sOAPResponseEnvelope.Body.GetLatestEligibleVersionResponse = new GetLatestEligibleVersionResponse();
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(asoaprequestenvelope1_I);
                GetLatestEligibleVersionRequest eParam = asoaprequestenvelope1_I.Body.GetLatestEligibleVersion;
                // All five request values are passed in order after qlmContext, to the REST
                // service class.
                QlmRestService.QlmLicenseServiceRest.GetLatestEligibleVersion(qlmContext, eParam.activationKey, eParam.computerKey, eParam.productID, eParam.majorVersion, eParam.minorVersion, out result);
            }
            catch (Exception e)
            {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 785, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, e.Message);
            }
            finally
            {
                sOAPResponseEnvelope.Body.GetLatestEligibleVersionResponse.result = result;
            }

            return Ok(sOAPResponseEnvelope);
        }

        /// <summary>
        /// Returns the latest version of a product for the given major and minor version, without
        /// any key information.
        /// </summary>
        private IActionResult GetLatestVersion(SOAPRequestEnvelope asoaprequestenvelope1_I)
        {
            SOAPResponseEnvelope sOAPResponseEnvelope = CreateSOAPResponseEnvelope();
            sOAPResponseEnvelope.Body.GetLatestVersionResponse = new GetLatestVersionResponse();
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(asoaprequestenvelope1_I);
                GetLatestVersionRequest eParam = asoaprequestenvelope1_I.Body.GetLatestVersion;
                // Unlike GetLatestEligibleVersion, no activation key or computer key is passed
                // here.
                QlmRestService.QlmLicenseServiceRest.GetLatestVersion(qlmContext, eParam.productID, eParam.majorVersion, eParam.minorVersion, out result);
            }
            catch (Exception e)
            {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 790, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, e.Message);
            }
            finally
            {
                sOAPResponseEnvelope.Body.GetLatestVersionResponse.result = result;
            }

            return Ok(sOAPResponseEnvelope);
        }

        /// <summary>
        /// A public GET/POST action; EnsureContextInitialized runs first, outside the try, just as
        /// in EnableMaintenancePlan.
        /// </summary>
        [HttpGet("GetLatestVersionHttp")]
        [HttpPost("GetLatestVersionHttp")]
        public IActionResult GetLatestVersionHttp()
        {
            EnsureContextInitialized();
            string result = string.Empty;

            try
            {
                // The second argument is the literal true; the string the call returns is stored
                // in result.
                result = QlmRestService.QlmLicenseServiceRest.GetLatestVersionHttp(qlmContext, true);
            }
            catch (Exception e)
            {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 795, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, e.Message);
            }

            // Returns an EmptyResult with no body from the controller itself, the same as the
            // other public actions in this file.
            return new EmptyResult();
        }

        /// <summary>
        /// Produces license-file content by running key validation with the server's own version,
        /// and places the output in the response field.
        /// </summary>
        private IActionResult GetLicenseFile(SOAPRequestEnvelope asoaprequestenvelope1_I)
        {
            SOAPResponseEnvelope sOAPResponseEnvelope = CreateSOAPResponseEnvelope();
            sOAPResponseEnvelope.Body.GetLicenseFileResponse = new GetLicenseFileResponse();
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(asoaprequestenvelope1_I);
                GetLicenseFileRequest eParam = asoaprequestenvelope1_I.Body.GetLicenseFile;
                // GetServerQlmVersion runs as an argument, before ValidateLicenseKeyEx2, so an
                // exception there also ends up in the catch. The string.Empty slots, false and
                // EComputerType.None fill the parameters this request does not provide; oaep and
                // sign come from the caller.
                QlmLicenseService.ValidateLicenseKeyEx2(qlmContext, eParam.activationKey, eParam.computerKey, eParam.computerID, string.Empty, QlmRestService.QlmLicenseServiceRest.GetServerQlmVersion(qlmContext), string.Empty, string.Empty, string.Empty, string.Empty, eParam.productID, eParam.majorVersion, eParam.minorVersion, eParam.oaep, eParam.sign, false, EComputerType.None, out result);
            }
            catch (Exception e)
            {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 800, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, e.Message);
            }
            finally
            {
                // The service output is stored in a local named result, but it is written to the
                // response property, not to a result property.
                sOAPResponseEnvelope.Body.GetLicenseFileResponse.response = result;
            }

            return Ok(sOAPResponseEnvelope);
        }

        /// <summary>
        /// A public GET/POST action that forwards only qlmContext to GetLicenseFileHttp and returns
        /// an empty result.
        /// </summary>
        [HttpGet("GetLicenseFileHttp")]
        [HttpPost("GetLicenseFileHttp")]
        public IActionResult GetLicenseFileHttp()
        {
            EnsureContextInitialized();

            try
            {
                // Nothing is passed in from the request here, and the value of the call is not
                // used.
                QlmRestService.QlmLicenseServiceRest.GetLicenseFileHttp(qlmContext);
            }
            catch (Exception e)
            {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 805, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, e.Message);
            }

            return new EmptyResult();
        }

        /// <summary>
        /// Returns the schema of the license-history data, with the same dataSet and result shape
        /// as the other schema handlers.
        /// </summary>
        private IActionResult GetLicenseHistoryInfoSchema(SOAPRequestEnvelope asoaprequestenvelope1_I)
        {
            SOAPResponseEnvelope sOAPResponseEnvelope = CreateSOAPResponseEnvelope();
            sOAPResponseEnvelope.Body.GetLicenseHistoryInfoSchemaResponse = new GetLicenseHistoryInfoSchemaResponse();
            string result = string.Empty;
            string dataSet = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(asoaprequestenvelope1_I);
                // No typed request is read; validation of the envelope is the only use of the
                // input.
                QlmLicenseService.GetLicenseHistoryInfoSchema(qlmContext, ref dataSet, out result);
            }
            catch (Exception e)
            {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 810, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, e.Message);
            }
            finally
            {
                sOAPResponseEnvelope.Body.GetLicenseHistoryInfoSchemaResponse.result = result;
                sOAPResponseEnvelope.Body.GetLicenseHistoryInfoSchemaResponse.dataSet = dataSet;
            }

            return Ok(sOAPResponseEnvelope);
        }

        /// <summary>
        /// Queries license records by field name, operator and value, and the historyTable flag
        /// chooses which table the service reads.
        /// </summary>
        private IActionResult GetLicenseInfo(SOAPRequestEnvelope asoaprequestenvelope1_I)
        {
            SOAPResponseEnvelope sOAPResponseEnvelope = CreateSOAPResponseEnvelope();
            sOAPResponseEnvelope.Body.GetLicenseInfoResponse = new GetLicenseInfoResponse();
            string result = string.Empty;
            string dataSet = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(asoaprequestenvelope1_I);
                GetLicenseInfoRequest eParam = asoaprequestenvelope1_I.Body.GetLicenseInfo;
                // historyTable is passed straight through, so one handler covers both the current
                // and the history records.
                QlmLicenseService.GetLicenseInfo(qlmContext, eParam.fieldName, eParam.fieldOperator, eParam.fieldValue, eParam.historyTable, ref dataSet, out result);
            }
            catch (Exception e)
            {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 815, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, e.Message);
            }
            finally
            {
                sOAPResponseEnvelope.Body.GetLicenseInfoResponse.result = result;
                sOAPResponseEnvelope.Body.GetLicenseInfoResponse.dataSet = dataSet;
            }

            return Ok(sOAPResponseEnvelope);
        }

        /// <summary>
        /// Returns the schema of the license-info data; it is built like
        /// GetLicenseHistoryInfoSchema but calls a different service method.
        /// </summary>
        private IActionResult GetLicenseInfoSchema(SOAPRequestEnvelope asoaprequestenvelope1_I)
        {
            SOAPResponseEnvelope sOAPResponseEnvelope = CreateSOAPResponseEnvelope();
            sOAPResponseEnvelope.Body.GetLicenseInfoSchemaResponse = new GetLicenseInfoSchemaResponse();
            string result = string.Empty;
            string dataSet = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(asoaprequestenvelope1_I);
                // With no request fields needed, the envelope check is the only input step before
                // the service fills dataSet and result.
                QlmLicenseService.GetLicenseInfoSchema(qlmContext, ref dataSet, out result);
            }
            catch (Exception e)
            {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 820, QlmEventType.Error, MethodBase.GetCurrentMethod().Name, string.Empty, e.Message);
            }
            finally
            {
                sOAPResponseEnvelope.Body.GetLicenseInfoSchemaResponse.result = result;
                sOAPResponseEnvelope.Body.GetLicenseInfoSchemaResponse.dataSet = dataSet;
            }

            return Ok(sOAPResponseEnvelope);
        }

    }
}
