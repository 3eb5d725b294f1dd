/*
 * Answers SOAP query operations for license keys, maintenance plans, orders, organizations,
 * products, server information and properties, subscriptions, table backups and user data. Every
 * handler takes a parsed SOAPRequestEnvelope and runs the same steps: create a response envelope
 * with an empty typed response part, validate the envelope, read the matching typed request from
 * its body, and pass that request's fields plus the class's qlmContext field to a static service
 * method. The service fills local variables through ref or out parameters, and a finally block
 * copies those locals into the response part. Exceptions are caught and written to the event log
 * under a number unique to each handler, then the handler still returns Ok. A failed call
 * therefore reaches the client only as the locals' starting values.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using SOAP.Model;

namespace QlmWebService.Controllers
{
    public partial class WebServiceController : SOAPControllerBase
    {
        /// <summary>
        /// Looks up one license key without a computer ID and at the Basic detail level, and
        /// returns a result string and a dataSet string.
        /// </summary>
        private IActionResult GetLicenseKeyInformation(SOAPRequestEnvelope envelope)
        {
            // The envelope is created before the try so there is always something to return, even
            // when validation or the service call throws.
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            // Assigning the typed response part here means the finally block can write into it
            // without a null check on any path.
            responseEnvelope.Body.GetLicenseKeyInformationResponse = new Model.SOAP.GetLicenseKeyInformationResponse();

            // These empty strings are what the client receives when the call throws before it
            // fills them.
            string result = string.Empty;
            string dataSet = string.Empty;

            try
            {
                // Validation runs before the body is read. If it throws, control goes straight to
                // the catch, the service is never reached, and the response carries the empty
                // defaults.
                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                // The body exposes one property per operation. This handler reads only the
                // GetLicenseKeyInformation part, which matches the response part set above.
                Model.SOAP.GetLicenseKeyInformationRequest request = envelope.Body.GetLicenseKeyInformation;

                    // Passing string.Empty as the computer ID and fixing the level at Basic is
                    // what sets this handler apart from GetLicenseKeyInformationEx. dataSet goes
                    // by ref, so the service may leave it as it is. result goes by out.
                    QlmLicenseServer.QlmLicenseService.GetLicenseKeyInformation(qlmContext, request.eActivationKey, string.Empty, QlmLicenseLib.ExtendedLicenseInformation.Basic, ref dataSet, out result);
            }
            catch (Exception ex)
            {
                // The handler logs only ex.Message, under event number 825, and does not rethrow.
                // The client gets a normal 200 response rather than a fault.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 825, QlmLicenseLib.QlmEventType.Error,
                                  "GetLicenseKeyInformation", string.Empty, ex.Message);
            }
            finally
            {
               // finally runs on the success path and on the exception path, so the response
               // always holds whatever the locals contain at that point.
               responseEnvelope.Body.GetLicenseKeyInformationResponse.result = result;
               responseEnvelope.Body.GetLicenseKeyInformationResponse.dataSet = dataSet;
            }

            // Ok wraps the envelope in a 200 response whatever the outcome. Failure shows only
            // through the values inside, such as empty strings.
            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Same lookup as GetLicenseKeyInformation, but forwards the caller's computerID and
        /// requested detail level instead of fixed values.
        /// </summary>
        private IActionResult GetLicenseKeyInformationEx(SOAPRequestEnvelope envelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.GetLicenseKeyInformationExResponse = new Model.SOAP.GetLicenseKeyInformationExResponse();

            string result = string.Empty;
            string dataSet = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                Model.SOAP.GetLicenseKeyInformationExRequest request = envelope.Body.GetLicenseKeyInformationEx;

                    // The request's extendedInformation value is cast to
                    // QlmLicenseLib.ExtendedLicenseInformation. C# enum casts do not check that a
                    // value is a defined member, so any number the client sends reaches the
                    // service unchanged.
                    QlmLicenseServer.QlmLicenseService.GetLicenseKeyInformation(qlmContext, 
                    request.eActivationKey, request.computerID, (QlmLicenseLib.ExtendedLicenseInformation)request.extendedInformation, ref dataSet, out result);
            }
            catch (Exception ex)
            {
                // Event number 830 sets these log entries apart from the plain variant's 825,
                // although both call the same service method.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 830, QlmLicenseLib.QlmEventType.Error,
                                  "GetLicenseKeyInformationEx", string.Empty, ex.Message);
            }
            finally
            {
                // The response field names match the plain variant (result and dataSet), so a
                // client can read either response the same way.
                responseEnvelope.Body.GetLicenseKeyInformationExResponse.result = result;
                responseEnvelope.Body.GetLicenseKeyInformationExResponse.dataSet = dataSet;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Fetches a maintenance plan renewal date keyed by eComputerKey.
        /// GetMaintenancePlanRenewalDate below keys by activation key instead.
        /// </summary>
        private IActionResult GetMaintenancePlanRenewalDateByComputerKey(SOAPRequestEnvelope envelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.GetMaintenancePlanRenewalDateByComputerKeyResponse = new Model.SOAP.GetMaintenancePlanRenewalDateByComputerKeyResponse();

            string result = string.Empty;
            // new DateTime() equals DateTime.MinValue, and that is the date returned if the
            // service throws before assigning its out parameter.
            DateTime renewalDate = new DateTime();

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                Model.SOAP.GetMaintenancePlanRenewalDateByComputerKeyRequest request = envelope.Body.GetMaintenancePlanRenewalDateByComputerKey;

                    // Both outputs are out parameters, so on a normal return the service must have
                    // assigned them. The starting values survive only when it throws.
                    QlmLicenseServer.QlmLicenseService.GetMaintenancePlanRenewalDateByComputerKey(qlmContext, request.eComputerKey, out renewalDate, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 835, QlmLicenseLib.QlmEventType.Error,
                                  "GetMaintenancePlanRenewalDateByComputerKey", string.Empty, ex.Message);
            }
            finally
            {
                // Here the status string goes into a field named response rather than result, so
                // clients must read that name for this operation.
                responseEnvelope.Body.GetMaintenancePlanRenewalDateByComputerKeyResponse.response = result;
                responseEnvelope.Body.GetMaintenancePlanRenewalDateByComputerKeyResponse.maintenanceRenewalDate = renewalDate;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Same shape as the computer-key variant, but the renewal date is looked up by
        /// eActivationKey.
        /// </summary>
        private IActionResult GetMaintenancePlanRenewalDate(SOAPRequestEnvelope envelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.GetMaintenancePlanRenewalDateResponse = new Model.SOAP.GetMaintenancePlanRenewalDateResponse();

            string result = string.Empty;
            // As above, DateTime.MinValue is what the client sees if the service throws before
            // assigning renewalDate.
            DateTime renewalDate = new DateTime();

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                Model.SOAP.GetMaintenancePlanRenewalDateRequest request = envelope.Body.GetMaintenancePlanRenewalDate;

                    // out parameters again: a normal return always overwrites both locals.
                    QlmLicenseServer.QlmLicenseService.GetMaintenancePlanRenewalDate(qlmContext, request.eActivationKey, out renewalDate, out result);
            }
            catch (Exception ex)
            {
                // Logged under number 837, separate from the computer-key variant's 835.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 837, QlmLicenseLib.QlmEventType.Error,
                                  "GetMaintenancePlanRenewalDate", string.Empty, ex.Message);
            }
            finally
            {
                // The status goes to response and the date to maintenanceRenewalDate, the same
                // mapping as the computer-key variant.
                responseEnvelope.Body.GetMaintenancePlanRenewalDateResponse.response = result;
                responseEnvelope.Body.GetMaintenancePlanRenewalDateResponse.maintenanceRenewalDate = renewalDate;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Counts orders matching a license model and a date range, and returns the count as a
        /// string.
        /// </summary>
        private IActionResult GetNonInstalledOrdersCount(SOAPRequestEnvelope envelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.GetNonInstalledOrdersCountResponse = new Model.SOAP.GetNonInstalledOrdersCountResponse();

            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                Model.SOAP.GetNonInstalledOrdersCountRequest request = envelope.Body.GetNonInstalledOrdersCount;

                // licenseModel, minDate and maxDate are passed as received, with no checks in this
                // handler.
                QlmLicenseServer.QlmLicenseService.GetNonInstalledOrdersCount(qlmContext, request.licenseModel, request.minDate, request.maxDate, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 840, QlmLicenseLib.QlmEventType.Error,
                                  "GetNonInstalledOrdersCount", string.Empty, ex.Message);
            }
            finally
            {
                // The count comes back as a single string in the response field. There is no
                // separate numeric field.
                responseEnvelope.Body.GetNonInstalledOrdersCountResponse.response = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Variant of GetNonInstalledOrdersCount that takes a single eFilter value in place of the
        /// model and date arguments.
        /// </summary>
        private IActionResult GetNonInstalledOrdersCountEx(SOAPRequestEnvelope envelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.GetNonInstalledOrdersCountExResponse = new Model.SOAP.GetNonInstalledOrdersCountExResponse();

            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                Model.SOAP.GetNonInstalledOrdersCountExRequest request = envelope.Body.GetNonInstalledOrdersCountEx;

                    // The filter is handed to the service unparsed. Its format is whatever
                    // GetNonInstalledOrdersCountEx accepts.
                    QlmLicenseServer.QlmLicenseService.GetNonInstalledOrdersCountEx(qlmContext, request.eFilter, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 845, QlmLicenseLib.QlmEventType.Error,
                                  "GetNonInstalledOrdersCountEx", string.Empty, ex.Message);
            }
            finally
            {
                // As in the plain variant, only the response string is returned.
                responseEnvelope.Body.GetNonInstalledOrdersCountExResponse.response = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Returns the number of portal CALs for the given eRequestor, together with a result
        /// string.
        /// </summary>
        private IActionResult GetNumberOfPortalCALs(SOAPRequestEnvelope envelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.GetNumberOfPortalCALsResponse = new Model.SOAP.GetNumberOfPortalCALsResponse();

            string result = string.Empty;
            // The count starts at -1 and is passed by ref, so the client receives -1 whenever the
            // service leaves it untouched or throws before setting it.
            int numberOfPortalCALs = -1;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                Model.SOAP.GetNumberOfPortalCALsRequest request = envelope.Body.GetNumberOfPortalCALs;

                    // ref lets the service read the -1 starting value as well as replace it.
                    // result is out and is always assigned on a normal return.
                    QlmLicenseServer.QlmLicenseService.GetNumberOfPortalCALs(qlmContext, request.eRequestor, ref numberOfPortalCALs, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 850, QlmLicenseLib.QlmEventType.Error,
                                  "GetNumberOfPortalCALs", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.GetNumberOfPortalCALsResponse.result = result;
                // Both the result text and the integer count are copied, so a failed call yields
                // an empty result and -1.
                responseEnvelope.Body.GetNumberOfPortalCALsResponse.numberOfPortalCALs = numberOfPortalCALs;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Fetches order data matching eFilter as a dataSet string.
        /// </summary>
        private IActionResult GetOrder(SOAPRequestEnvelope envelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.GetOrderResponse = new Model.SOAP.GetOrderResponse();

            string result = string.Empty;
            string dataSet = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                Model.SOAP.GetOrderRequest request = envelope.Body.GetOrder;

                    // dataSet is passed by ref, so if the service does not write it, the empty
                    // default is returned.
                    QlmLicenseServer.QlmLicenseService.GetOrder(qlmContext, request.eFilter, ref dataSet, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 855, QlmLicenseLib.QlmEventType.Error,
                                  "GetOrder", string.Empty, ex.Message);
            }
            finally
            {
                // Response field names are result and dataSet, the same as the license key
                // lookups.
                responseEnvelope.Body.GetOrderResponse.result = result;
                responseEnvelope.Body.GetOrderResponse.dataSet = dataSet;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Returns the order status string for one activation key.
        /// </summary>
        private IActionResult GetOrderStatus(SOAPRequestEnvelope envelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.GetOrderStatusResponse = new Model.SOAP.GetOrderStatusResponse();

            string result = string.Empty;
      
            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                Model.SOAP.GetOrderStatusRequest request = envelope.Body.GetOrderStatus;

                    // Only one output, which the service must assign on a normal return because it
                    // is an out parameter.
                    QlmLicenseServer.QlmLicenseService.GetOrderStatus(qlmContext, request.eActivationKey, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 860, QlmLicenseLib.QlmEventType.Error,
                                  "GetOrderStatus", string.Empty, ex.Message);
            }
            finally
            {
                // The status goes into the response field, not result.
                responseEnvelope.Body.GetOrderStatusResponse.response = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Fetches organizations matching eFilter as a dataSet string.
        /// </summary>
        private IActionResult GetOrganizations(SOAPRequestEnvelope envelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.GetOrganizationsResponse = new Model.SOAP.GetOrganizationsResponse();

            string result = string.Empty;
            string dataSet = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                Model.SOAP.GetOrganizationsRequest request = envelope.Body.GetOrganizations;

                    // The call has the same shape as GetOrder: a filter in, a dataSet by ref and a
                    // result by out.
                    QlmLicenseServer.QlmLicenseService.GetOrganizations(qlmContext, request.eFilter, ref dataSet, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 865, QlmLicenseLib.QlmEventType.Error,
                                  "GetOrganizations", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.GetOrganizationsResponse.result = result;
                // The local named dataSet is written to a field named eDataSet here, unlike the
                // dataSet field the other handlers use.
                responseEnvelope.Body.GetOrganizationsResponse.eDataSet = dataSet;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Resolves a vendor product ID to the internal product ID and its major and minor version
        /// numbers.
        /// </summary>
        private IActionResult GetProductByVendorProductID(SOAPRequestEnvelope envelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.GetProductByVendorProductIDResponse = new Model.SOAP.GetProductByVendorProductIDResponse();

            string result = string.Empty;
            // All three start at -1, but because they are out parameters these values reach the
            // client only when the service throws.
            int productID = -1;
            int major = -1;
            int minor = -1;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                Model.SOAP.GetProductByVendorProductIDRequest request = envelope.Body.GetProductByVendorProductID;

                    // vendorProductID is forwarded as is. The four outputs come back in the order
                    // productID, major, minor, result.
                    QlmLicenseServer.QlmLicenseService.GetProductByVendorProductID(qlmContext, request.vendorProductID, out productID, out major, out minor, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 870, QlmLicenseLib.QlmEventType.Error,
                                  "GetProductByVendorProductID", string.Empty, ex.Message);
            }
            finally
            {
                // All four fields are copied even on failure, giving the client an empty result
                // and three -1 values.
                responseEnvelope.Body.GetProductByVendorProductIDResponse.result = result;
                responseEnvelope.Body.GetProductByVendorProductIDResponse.productID = productID;
                responseEnvelope.Body.GetProductByVendorProductIDResponse.major = major;
                responseEnvelope.Body.GetProductByVendorProductIDResponse.minor = minor;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Returns the feature list for a product identified by name, ID and major and minor
        /// version.
        /// </summary>
        private IActionResult GetProductFeatures(SOAPRequestEnvelope envelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.GetProductFeaturesResponse = new Model.SOAP.GetProductFeaturesResponse();

            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                Model.SOAP.GetProductFeaturesRequest request = envelope.Body.GetProductFeatures;

                    // This request names its version fields majorVersion and minorVersion, while
                    // GetProductInfo's request uses major and minor.
                    QlmLicenseServer.QlmLicenseService.GetProductFeatures(qlmContext, request.eProductName, request.productID, request.majorVersion, request.minorVersion, out result);
            }
            catch (Exception ex)
            {
                // Logged under number 875.
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 875, QlmLicenseLib.QlmEventType.Error,
                                  "GetProductFeatures", string.Empty, ex.Message);
            }
            finally
            {
                // Only the result string is returned. Any feature data comes back inside it.
                responseEnvelope.Body.GetProductFeaturesResponse.result = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Returns product information for a name, ID and version, with the same inputs as
        /// GetProductFeatures but a different service method.
        /// </summary>
        private IActionResult GetProductInfo(SOAPRequestEnvelope envelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.GetProductInfoResponse = new Model.SOAP.GetProductInfoResponse();

            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                Model.SOAP.GetProductInfoRequest request = envelope.Body.GetProductInfo;

                // The request fields are named major and minor here. Keep them in this order to
                // match the service's parameters.
                QlmLicenseServer.QlmLicenseService.GetProductInfo(qlmContext, request.eProductName, request.productID, request.major, request.minor, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 880, QlmLicenseLib.QlmEventType.Error,
                                  "GetProductInfo", string.Empty, ex.Message);
            }
            finally
            {
                // As with GetProductFeatures, the single result string carries everything
                // returned.
                responseEnvelope.Body.GetProductInfoResponse.result = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Returns the product properties attached to an activation key, plus a status string.
        /// </summary>
        private IActionResult GetProductProperties(SOAPRequestEnvelope envelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.GetProductPropertiesResponse = new Model.SOAP.GetProductPropertiesResponse();

            string result = string.Empty;
            string productProperties = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                Model.SOAP.GetProductPropertiesRequest request = envelope.Body.GetProductProperties;

                    // Both outputs are out parameters, so a normal return always replaces the
                    // empty defaults.
                    QlmLicenseServer.QlmLicenseService.GetProductProperties(qlmContext, request.eActivationKey, out productProperties, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 885, QlmLicenseLib.QlmEventType.Error,
                                  "GetProductProperties", string.Empty, ex.Message);
            }
            finally
            {
                // The status goes to response and the properties text to productProperties.
                responseEnvelope.Body.GetProductPropertiesResponse.response = result;
                responseEnvelope.Body.GetProductPropertiesResponse.productProperties = productProperties;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Returns the remaining activation count for one activation key as a string.
        /// </summary>
        private IActionResult GetRemainingActivations(SOAPRequestEnvelope envelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.GetRemainingActivationsResponse = new Model.SOAP.GetRemainingActivationsResponse();

            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                Model.SOAP.GetRemainingActivationsRequest request = envelope.Body.GetRemainingActivations;

                // The single out value is the only thing the service returns.
                QlmLicenseServer.QlmLicenseService.GetRemainingActivations(qlmContext, request.eActivationKey, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 890, QlmLicenseLib.QlmEventType.Error,
                                  "GetRemainingActivations", string.Empty, ex.Message);
            }
            finally
            {
                // Mapped to the response field.
                responseEnvelope.Body.GetRemainingActivationsResponse.response = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Returns seven server details (database and product versions, two last-update dates, two
        /// license keys and the web service version) for a client license key.
        /// </summary>
        private IActionResult GetServerInfoEx2(SOAPRequestEnvelope envelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.GetServerInfoEx2Response = new Model.SOAP.GetServerInfoEx2Response();

            // Every local starts empty or at DateTime.MinValue and is passed by ref, so any value
            // the service leaves untouched goes back to the client as these defaults.
            string dbVersion = string.Empty;
            string productVersion = string.Empty;
            DateTime dateLastProductUpdate = new DateTime();
            DateTime dateLastAffiliatesUpdate = new DateTime();
            string serverLicenseKey = string.Empty;
            string portalLicenseKey = string.Empty;
            string webServiceVersion = string.Empty;

            try
            {
                // Unlike most handlers there is no result string, so a validation failure shows
                // only as all seven values keeping their defaults.
                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                Model.SOAP.GetServerInfoEx2Request request = envelope.Body.GetServerInfoEx2;

                // Several adjacent parameters share the type string or DateTime, so swapping two
                // arguments would still compile. The order must follow the service method's
                // parameter list exactly.
                QlmLicenseServer.QlmLicenseService.GetServerInfoEx2(qlmContext, request.eClientLicenseKey, ref dbVersion, ref productVersion, 
                                                                    ref dateLastProductUpdate, ref dateLastAffiliatesUpdate,
                                                                    ref serverLicenseKey, ref portalLicenseKey, ref webServiceVersion);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 905, QlmLicenseLib.QlmEventType.Error,
                                  "GetServerInfoEx2", string.Empty, ex.Message);
            }
            finally
            {
                // All seven values are copied on every path, including after an exception.
                responseEnvelope.Body.GetServerInfoEx2Response.dbVersion = dbVersion;
                responseEnvelope.Body.GetServerInfoEx2Response.productVersion = productVersion;
                responseEnvelope.Body.GetServerInfoEx2Response.dateLastProductUpdate = dateLastProductUpdate;
                responseEnvelope.Body.GetServerInfoEx2Response.dateLastAffiliatesUpdate = dateLastAffiliatesUpdate;
                responseEnvelope.Body.GetServerInfoEx2Response.serverLicenseKey = serverLicenseKey;
                responseEnvelope.Body.GetServerInfoEx2Response.portalLicenseKey = portalLicenseKey;
                responseEnvelope.Body.GetServerInfoEx2Response.webServiceVersion = webServiceVersion;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Extends GetServerInfoEx2 with an eighth output, portalLicenseKeys, returned alongside
        /// the single portalLicenseKey.
        /// </summary>
        private IActionResult GetServerInfoEx3(SOAPRequestEnvelope envelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.GetServerInfoEx3Response = new Model.SOAP.GetServerInfoEx3Response();

            string dbVersion = string.Empty;
            string productVersion = string.Empty;
            DateTime dateLastProductUpdate = new DateTime();
            DateTime dateLastAffiliatesUpdate = new DateTime();
            string serverLicenseKey = string.Empty;
            string portalLicenseKey = string.Empty;
            string webServiceVersion = string.Empty;
            // Extra ref output specific to Ex3, and like the others it defaults to empty.
            string portalLicenseKeys = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                Model.SOAP.GetServerInfoEx3Request request = envelope.Body.GetServerInfoEx3;

                // The first seven ref arguments follow the same order as Ex2. portalLicenseKeys is
                // appended last.
                QlmLicenseServer.QlmLicenseService.GetServerInfoEx3(qlmContext, request.eClientLicenseKey, ref dbVersion, ref productVersion,
                                                                    ref dateLastProductUpdate, ref dateLastAffiliatesUpdate,
                                                                    ref serverLicenseKey, ref portalLicenseKey, ref webServiceVersion, ref portalLicenseKeys);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 910, QlmLicenseLib.QlmEventType.Error,
                                  "GetServerInfoEx3", string.Empty, ex.Message);
            }
            finally
            {
                // The copy list mirrors Ex2 plus portalLicenseKeys.
                responseEnvelope.Body.GetServerInfoEx3Response.dbVersion = dbVersion;
                responseEnvelope.Body.GetServerInfoEx3Response.productVersion = productVersion;
                responseEnvelope.Body.GetServerInfoEx3Response.dateLastProductUpdate = dateLastProductUpdate;
                responseEnvelope.Body.GetServerInfoEx3Response.dateLastAffiliatesUpdate = dateLastAffiliatesUpdate;
                responseEnvelope.Body.GetServerInfoEx3Response.serverLicenseKey = serverLicenseKey;
                responseEnvelope.Body.GetServerInfoEx3Response.portalLicenseKey = portalLicenseKey;
                responseEnvelope.Body.GetServerInfoEx3Response.webServiceVersion = webServiceVersion;
                responseEnvelope.Body.GetServerInfoEx3Response.portalLicenseKeys = portalLicenseKeys;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Extends GetServerInfoEx3 with three more last-update dates, for customers, organizations
        /// and email templates, making eleven outputs.
        /// </summary>
        private IActionResult GetServerInfoEx4(SOAPRequestEnvelope envelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.GetServerInfoEx4Response = new Model.SOAP.GetServerInfoEx4Response();

            string dbVersion = string.Empty;
            string productVersion = string.Empty;
            DateTime dateLastProductUpdate = new DateTime();
            DateTime dateLastAffiliatesUpdate = new DateTime();
            string serverLicenseKey = string.Empty;
            string portalLicenseKey = string.Empty;
            string webServiceVersion = string.Empty;
            string portalLicenseKeys = string.Empty;
            // The three new dates start at DateTime.MinValue and keep that value unless the
            // service writes them.
            DateTime dateLastCustomersUpdate = new DateTime();
            DateTime dateLastOrganizationsUpdate = new DateTime();
            DateTime dateLastEmailTemplatesUpdate = new DateTime();

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                Model.SOAP.GetServerInfoEx4Request request = envelope.Body.GetServerInfoEx4;

                // The eleven ref arguments are the Ex3 list followed by the three new dates. As
                // with Ex2, the order matters because same-typed neighbours could be swapped
                // silently.
                QlmLicenseServer.QlmLicenseService.GetServerInfoEx4(qlmContext, request.eClientLicenseKey, ref dbVersion, ref productVersion,
                                                                    ref dateLastProductUpdate, ref dateLastAffiliatesUpdate,
                                                                    ref serverLicenseKey, ref portalLicenseKey, ref webServiceVersion, ref portalLicenseKeys,
                                                                    ref dateLastCustomersUpdate, ref dateLastOrganizationsUpdate, ref dateLastEmailTemplatesUpdate);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 915, QlmLicenseLib.QlmEventType.Error,
                                  "GetServerInfoEx4", string.Empty, ex.Message);
            }
            finally
            {
                // All eleven fields are copied in the finally block, whether or not the call
                // succeeded.
                responseEnvelope.Body.GetServerInfoEx4Response.dbVersion = dbVersion;
                responseEnvelope.Body.GetServerInfoEx4Response.productVersion = productVersion;
                responseEnvelope.Body.GetServerInfoEx4Response.dateLastProductUpdate = dateLastProductUpdate;
                responseEnvelope.Body.GetServerInfoEx4Response.dateLastAffiliatesUpdate = dateLastAffiliatesUpdate;
                responseEnvelope.Body.GetServerInfoEx4Response.serverLicenseKey = serverLicenseKey;
                responseEnvelope.Body.GetServerInfoEx4Response.portalLicenseKey = portalLicenseKey;
                responseEnvelope.Body.GetServerInfoEx4Response.webServiceVersion = webServiceVersion;
                responseEnvelope.Body.GetServerInfoEx4Response.portalLicenseKeys = portalLicenseKeys;
                responseEnvelope.Body.GetServerInfoEx4Response.dateLastCustomersUpdate = dateLastCustomersUpdate;
                responseEnvelope.Body.GetServerInfoEx4Response.dateLastOrganizationsUpdate = dateLastOrganizationsUpdate;
                responseEnvelope.Body.GetServerInfoEx4Response.dateLastEmailTemplatesUpdate = dateLastEmailTemplatesUpdate;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Returns server information as one XML string instead of separate fields.
        /// </summary>
        private IActionResult GetServerInfoEx5(SOAPRequestEnvelope envelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.GetServerInfoEx5Response = new Model.SOAP.GetServerInfoEx5Response();

            string serverInfoXml = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                Model.SOAP.GetServerInfoEx5Request request = envelope.Body.GetServerInfoEx5;

                // serverInfoXml is passed by ref, so an empty string is returned if the service
                // does not set it.
                QlmLicenseServer.QlmLicenseService.GetServerInfoEx5(qlmContext, request.eClientLicenseKey, ref serverInfoXml);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 920, QlmLicenseLib.QlmEventType.Error,
                                  "GetServerInfoEx5", string.Empty, ex.Message);
            }
            finally
            {
                // Only this single field is set. Clients parse the XML themselves.
                responseEnvelope.Body.GetServerInfoEx5Response.serverInfoXml = serverInfoXml;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Reads one server property, looked up with an empty category.
        /// </summary>
        private IActionResult GetServerProperty(SOAPRequestEnvelope envelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.GetServerPropertyResponse = new Model.SOAP.GetServerPropertyResponse();

            string value = string.Empty;
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                Model.SOAP.GetServerPropertyRequest request = envelope.Body.GetServerProperty;

                // The literal "" for the category is what sets this handler apart from
                // GetServerPropertyEx, which forwards the caller's category to the same service
                // method.
                QlmLicenseServer.QlmLicenseService.GetServerProperty(qlmContext, request.eProperty, "", out value, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 925, QlmLicenseLib.QlmEventType.Error,
                                  "GetServerProperty", string.Empty, ex.Message);
            }
            finally
            {
                // Both the property value and the status string are returned.
                responseEnvelope.Body.GetServerPropertyResponse.value = value;
                responseEnvelope.Body.GetServerPropertyResponse.result = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Reads one server property within a caller-supplied category.
        /// </summary>
        private IActionResult GetServerPropertyEx(SOAPRequestEnvelope envelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.GetServerPropertyExResponse = new Model.SOAP.GetServerPropertyExResponse();

            string value = string.Empty;
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                Model.SOAP.GetServerPropertyExRequest request = envelope.Body.GetServerPropertyEx;

                // This is the same GetServerProperty service method as the plain handler, with
                // request.category in place of the empty string.
                QlmLicenseServer.QlmLicenseService.GetServerProperty(qlmContext, request.eProperty, request.category, out value, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 930, QlmLicenseLib.QlmEventType.Error,
                                  "GetServerPropertyEx", string.Empty, ex.Message);
            }
            finally
            {
                responseEnvelope.Body.GetServerPropertyExResponse.value = value;
                responseEnvelope.Body.GetServerPropertyExResponse.result = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Returns the subscription expiry date for an activation key and computer key pair.
        /// </summary>
        private IActionResult GetSubscriptionExpiryDate(SOAPRequestEnvelope envelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.GetSubscriptionExpiryDateResponse = new Model.SOAP.GetSubscriptionExpiryDateResponse();

            // The date defaults to DateTime.MinValue, and that reaches the client only if the
            // service throws, because it is an out parameter.
            DateTime expiryDate = new DateTime();
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                Model.SOAP.GetSubscriptionExpiryDateRequest request = envelope.Body.GetSubscriptionExpiryDate;

                    // Both keys are forwarded together, activation key first, then computer key.
                    QlmLicenseServer.QlmLicenseService.GetSubscriptionExpiryDate(qlmContext, request.eActivationKey, request.eComputerKey, out expiryDate, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 935, QlmLicenseLib.QlmEventType.Error,
                                  "GetSubscriptionExpiryDate", string.Empty, ex.Message);
            }
            finally
            {
                // The date goes to subscriptionExpiryDate and the status string to response.
                responseEnvelope.Body.GetSubscriptionExpiryDateResponse.subscriptionExpiryDate = expiryDate;
                responseEnvelope.Body.GetSubscriptionExpiryDateResponse.response = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Returns compressed table data for backup. It is the only handler here that calls
        /// QlmRestService.QlmLicenseServiceRest rather than QlmLicenseServer.QlmLicenseService.
        /// </summary>
        private IActionResult GetTableDataForBackup(SOAPRequestEnvelope envelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.GetTableDataForBackupResponse = new Model.SOAP.GetTableDataForBackupResponse();

            // The 4096-byte array starts zero-filled and is passed by ref. If the service throws
            // before replacing it, the client receives these 4096 zero bytes.
            byte[] compressedDataSet = new byte[4096];
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                Model.SOAP.GetTableDataForBackupRequest request = envelope.Body.GetTableDataForBackup;

                // eTable, filter and maxRecords are forwarded unchanged, and the service decides
                // how many records go into the returned bytes.
                QlmRestService.QlmLicenseServiceRest.GetTableDataForBackup(qlmContext, request.eTable, request.filter, request.maxRecords, ref compressedDataSet, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 940, QlmLicenseLib.QlmEventType.Error,
                                  "GetTableDataForBackup", string.Empty, ex.Message);
            }
            finally
            {
                // The byte array is copied as it stands after the call, however large the service
                // made it.
                responseEnvelope.Body.GetTableDataForBackupResponse.compressedDataSet = compressedDataSet;
                responseEnvelope.Body.GetTableDataForBackupResponse.result = result;
            }

            return Ok(responseEnvelope);
        }

        /// <summary>
        /// Fetches user data matching eFilter as a dataSet string.
        /// </summary>
        private IActionResult GetUserData(SOAPRequestEnvelope envelope)
        {
            SOAPResponseEnvelope responseEnvelope = CreateSOAPResponseEnvelope();
            responseEnvelope.Body.GetUserDataResponse = new Model.SOAP.GetUserDataResponse();

            string dataSet = string.Empty;
            string result = string.Empty;

            try
            {
                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                Model.SOAP.GetUserDataRequest request = envelope.Body.GetUserData;

                // dataSet goes by ref and result by out, the same contract as GetOrder.
                QlmLicenseServer.QlmLicenseService.GetUserData(qlmContext, request.eFilter, ref dataSet, out result);
            }
            catch (Exception ex)
            {
                QlmWebServiceHelper.WriteEventLog("WebServiceController", 945, QlmLicenseLib.QlmEventType.Error,
                                  "GetUserData", string.Empty, ex.Message);
            }
            finally
            {
                // Copied on every path, so a failure yields two empty strings.
                responseEnvelope.Body.GetUserDataResponse.dataSet = dataSet;
                responseEnvelope.Body.GetUserDataResponse.result = result;
            }

            return Ok(responseEnvelope);
        }
    }
}
