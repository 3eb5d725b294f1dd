/*
 * Turns SOAP operations for updating customers, upgrading licenses and databases, uploading
 * configuration sets, and validating keys, encryption and installs into calls on the license
 * service layer. It also exposes three GET/POST routes that hand the shared qlmContext straight to
 * that layer. Each envelope handler follows one sequence: build a response envelope and its typed
 * response object, check the envelope, read the operation's request from the body, call the
 * service with qlmContext, and copy the service's out string into the response in a finally block.
 * Every exception is caught and written to the event log under an operation-specific id, mostly in
 * steps of five from 1220. The caller still gets HTTP 200, carrying whatever the out string held,
 * or an empty string if the service never set it.
 */
using System;
using System.Xml.Serialization;

using SOAP.Model;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;

namespace QlmWebService.Controllers {
    public partial class WebServiceController : SOAPControllerBase {

        /// <summary>
        /// Handles UpdateUserEx3 by passing every customer field from the request as a separate
        /// argument to the REST layer's UpdateUserEx3, together with ePreviousEmail. Being private,
        /// it is not routed as an MVC action and has to be called from within the class.
        /// </summary>
        private IActionResult UpdateUserEx3(SOAPRequestEnvelope envelope) {

            // The response object is attached before the try so the finally block always has a
            // target. If that step moved inside the try, an earlier failure would make the finally
            // throw a NullReferenceException.
            SOAPResponseEnvelope env = CreateSOAPResponseEnvelope();
            env.Body.UpdateUserEx3Response = new QlmWebService.Model.SOAP.UpdateUserEx3Response();

            // Starts as empty so the finally block can read it even when the service is never
            // reached. Because the service writes through the out parameter, a value it set before
            // throwing is still what gets returned.
            string result = string.Empty;
            try {

                // Nothing is read from this check; it stops the handler only by throwing, which
                // skips the service call and leaves result empty.
                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                // If the body carries no UpdateUserEx3 element this is null, and the first field
                // access below throws a NullReferenceException that the catch logs.
                QlmWebService.Model.SOAP.UpdateUserEx3Request request = envelope.Body.UpdateUserEx3;

                // All nineteen request values are forwarded as received, with no defaulting in
                // this handler, so a field the client leaves out arrives as whatever
                // deserialization left in it.
                QlmRestService.QlmLicenseServiceRest.UpdateUserEx3(qlmContext, request.ePreviousEmail, request.customerName, request.customerEmail, request.customerPhone,
                                                                  request.customerFax, request.customerMobile, request.customerCompany, request.customerAddress1, request.customerAddress2, request.customerCity,
                                                                  request.customerState, request.customerZip, request.customerCountry, request.customerIP, request.customerNotes, request.includeInMailList, request.affiliateID, request.privacyConsent, request.organizationID, out result);
            }
            catch (Exception ex) {
                // Only the exception message is passed to the log, under event id 1220, with no
                // request fields. The client learns of the failure only through an empty or
                // partial response value.
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1220, QlmLicenseLib.QlmEventType.Error, nameof(UpdateUserEx3), string.Empty, ex.Message);
            }
            finally {
                // Runs on success and failure alike, so the response field is always set before
                // the envelope is returned.
                env.Body.UpdateUserEx3Response.response = result;
            }

            // Returns HTTP 200 in every case, including after a logged exception.
            return Ok(env);
        }
        /// <summary>
        /// Same flow as UpdateUserEx3, but the customer fields travel as one customerInfo value
        /// instead of separate arguments. Failures are logged under 1225.
        /// </summary>
        private IActionResult UpdateUserEx4(SOAPRequestEnvelope envelope) {

            SOAPResponseEnvelope env = CreateSOAPResponseEnvelope();
            env.Body.UpdateUserEx4Response = new QlmWebService.Model.SOAP.UpdateUserEx4Response();

            string result = string.Empty;
            try {

                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                QlmWebService.Model.SOAP.UpdateUserEx4Request request = envelope.Body.UpdateUserEx4;

                QlmRestService.QlmLicenseServiceRest.UpdateUserEx4(qlmContext, request.ePreviousEmail, request.customerInfo,out result);
            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1225, QlmLicenseLib.QlmEventType.Error, nameof(UpdateUserEx4), string.Empty, ex.Message);
            }
            finally {
                env.Body.UpdateUserEx4Response.response = result;
            }

            return Ok(env);
        }
        /// <summary>
        /// Answers both GET and POST at the UpdateUserInformation route. No envelope is parsed
        /// here, because the REST layer receives only qlmContext, so any input it uses has to come
        /// through that context.
        /// </summary>
        [HttpGet]
        [HttpPost]
        [Route("UpdateUserInformation")]
        public IActionResult UpdateUserInformation() {

            string result = string.Empty;
            try {

                // qlmContext has to be set up before the service call. If initialization throws,
                // the call is skipped and the error is logged under 1230.
                EnsureContextInitialized();

                QlmRestService.QlmLicenseServiceRest.UpdateUserInformation(qlmContext);
            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1230, QlmLicenseLib.QlmEventType.Error, nameof(UpdateUserInformation), string.Empty, ex.Message);
            }

            // EmptyResult adds no content of its own, so this action does not report the outcome
            // of the service call to the client itself.
            return new EmptyResult();
        }
        /// <summary>
        /// Passes the client's qlmVersion to the license server layer's UpgradeDatabase, unlike the
        /// two update handlers above, which use the REST layer. The out string goes to the response
        /// field, and failures are logged under 1235.
        /// </summary>
        private IActionResult UpgradeDatabase(SOAPRequestEnvelope envelope) {

            SOAPResponseEnvelope env = CreateSOAPResponseEnvelope();
            env.Body.UpgradeDatabaseResponse = new QlmWebService.Model.SOAP.UpgradeDatabaseResponse();

            string result = string.Empty;
            try {

                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                QlmWebService.Model.SOAP.UpgradeDatabaseRequest request = envelope.Body.UpgradeDatabase;

                QlmLicenseServer.QlmLicenseService.UpgradeDatabase(qlmContext, request.qlmVersion, out result);
            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1235, QlmLicenseLib.QlmEventType.Error, nameof(UpgradeDatabase), string.Empty, ex.Message);
            }
            finally {
                env.Body.UpgradeDatabaseResponse.response = result;
            }

            return Ok(env);
        }
        /// <summary>
        /// Second routed GET/POST action, with the same pattern as UpdateUserInformation:
        /// initialize the context, hand it to the REST layer's UpgradeLicense, log failures under
        /// 1240 and return an empty result.
        /// </summary>
        [HttpGet]
        [HttpPost]
        [Route("UpgradeLicense")]
        public IActionResult UpgradeLicense() {

            string result = string.Empty;
            try {

                EnsureContextInitialized();

                // qlmContext is the member that every handler in this class passes to the service
                // layer. Here it is used only after EnsureContextInitialized has returned
                // normally.
                QlmRestService.QlmLicenseServiceRest.UpgradeLicense(qlmContext);
            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1240, QlmLicenseLib.QlmEventType.Error, nameof(UpgradeLicense), string.Empty, ex.Message);
            }

            return new EmptyResult();
        }
        /// <summary>
        /// Forwards the activation key, product id, major and minor version, qlmVersion, features,
        /// expiry date, expiry duration and comment unchanged to the license server's
        /// UpgradeLicenseEx. The handler itself checks none of them.
        /// </summary>
        private IActionResult UpgradeLicenseEx(SOAPRequestEnvelope envelope) {

            SOAPResponseEnvelope env = CreateSOAPResponseEnvelope();
            env.Body.UpgradeLicenseExResponse = new QlmWebService.Model.SOAP.UpgradeLicenseExResponse();

            string result = string.Empty;
            try {

                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                QlmWebService.Model.SOAP.UpgradeLicenseExRequest request = envelope.Body.UpgradeLicenseEx;

                QlmLicenseServer.QlmLicenseService.UpgradeLicenseEx(qlmContext, request.eActivationKey, request.productID, request.majorVersion, request.minorVersion,
                                                                    request.qlmVersion, request.features, request.dtExpiry, request.expiryDuration, request.comment, out result);
            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1245, QlmLicenseLib.QlmEventType.Error, nameof(UpgradeLicenseEx), string.Empty, ex.Message);
            }
            finally {
                env.Body.UpgradeLicenseExResponse.response = result;
            }

            return Ok(env);
        }
        /// <summary>
        /// Only eFilter is taken from the request; the handler calls the REST layer's
        /// UpgradeProductProperties and logs failures under 1250.
        /// </summary>
        private IActionResult UpgradeProductProperties(SOAPRequestEnvelope envelope) {

            SOAPResponseEnvelope env = CreateSOAPResponseEnvelope();
            env.Body.UpgradeProductPropertiesResponse = new QlmWebService.Model.SOAP.UpgradeProductPropertiesResponse();

            string result = string.Empty;
            try {

                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                QlmWebService.Model.SOAP.UpgradeProductPropertiesRequest request = envelope.Body.UpgradeProductProperties;
                // The other inputs are fixed here to an empty string and three -1 values, whatever
                // the client sends, so callers of this operation cannot set them.
                QlmRestService.QlmLicenseServiceRest.UpgradeProductProperties(qlmContext, request.eFilter, string.Empty, -1, -1, -1, out result);
            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1250, QlmLicenseLib.QlmEventType.Error, nameof(UpgradeProductProperties), string.Empty, ex.Message);
            }
            finally {
                env.Body.UpgradeProductPropertiesResponse.response = result;
            }

            return Ok(env);
        }
        /// <summary>
        /// The upload handlers from here to UploadVendors share one shape. An XML or template
        /// payload from the request, sometimes with updatedUtcDate, goes to the matching license
        /// server upload method. The out string is copied into the response's result property
        /// rather than response.
        /// </summary>
        private IActionResult UploadAffiliates(SOAPRequestEnvelope envelope) {

            SOAPResponseEnvelope env = CreateSOAPResponseEnvelope();
            env.Body.UploadAffiliatesResponse = new QlmWebService.Model.SOAP.UploadAffiliatesResponse();

            string result = string.Empty;
            try {

                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                QlmWebService.Model.SOAP.UploadAffiliatesRequest request = envelope.Body.UploadAffiliates;
                QlmLicenseServer.QlmLicenseService.UploadAffiliates(qlmContext, request.eAffiliatesXml, request.updatedUtcDate, out result);
            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1255, QlmLicenseLib.QlmEventType.Error, nameof(UploadAffiliates), string.Empty, ex.Message);
            }
            finally {
                // Upload responses expose result rather than response, so the field name here
                // differs from the update and upgrade handlers above, and each handler must write
                // to its own response type's property.
                env.Body.UploadAffiliatesResponse.result = result;
            }

            return Ok(env);
        }
        /// <summary>
        /// Forwards ePropertiesXml alone to UploadComputerProperties; failures are logged under
        /// 1260.
        /// </summary>
        private IActionResult UploadComputerProperties(SOAPRequestEnvelope envelope) {

            SOAPResponseEnvelope env = CreateSOAPResponseEnvelope();
            env.Body.UploadComputerPropertiesResponse = new QlmWebService.Model.SOAP.UploadComputerPropertiesResponse();

            string result = string.Empty;
            try {

                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                QlmWebService.Model.SOAP.UploadComputerPropertiesRequest request = envelope.Body.UploadComputerProperties;
                QlmLicenseServer.QlmLicenseService.UploadComputerProperties(qlmContext, request.ePropertiesXml, out result);
            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1260, QlmLicenseLib.QlmEventType.Error, nameof(UploadComputerProperties), string.Empty, ex.Message);
            }
            finally {
                env.Body.UploadComputerPropertiesResponse.result = result;
            }

            return Ok(env);
        }
        /// <summary>
        /// Same upload flow for eProvidersXml. No date argument is passed, unlike the affiliate,
        /// organization, product and vendor uploads.
        /// </summary>
        private IActionResult UploadECommerceProviders(SOAPRequestEnvelope envelope) {

            SOAPResponseEnvelope env = CreateSOAPResponseEnvelope();
            env.Body.UploadECommerceProvidersResponse = new QlmWebService.Model.SOAP.UploadECommerceProvidersResponse();

            string result = string.Empty;
            try {

                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                QlmWebService.Model.SOAP.UploadECommerceProvidersRequest request = envelope.Body.UploadECommerceProviders;
                QlmLicenseServer.QlmLicenseService.UploadECommerceProviders( qlmContext, request.eProvidersXml, out result);
            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1265, QlmLicenseLib.QlmEventType.Error, nameof(UploadECommerceProviders), string.Empty, ex.Message);
            }
            finally {
                env.Body.UploadECommerceProvidersResponse.result = result;
            }

            return Ok(env);
        }
        /// <summary>
        /// Passes eVersion together with emailTemplates to UploadEmailTemplates; failures are
        /// logged under 1270.
        /// </summary>
        private IActionResult UploadEmailTemplates(SOAPRequestEnvelope envelope) {

            SOAPResponseEnvelope env = CreateSOAPResponseEnvelope();
            env.Body.UploadEmailTemplatesResponse = new QlmWebService.Model.SOAP.UploadEmailTemplatesResponse();

            string result = string.Empty;
            try {

                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                QlmWebService.Model.SOAP.UploadEmailTemplatesRequest request = envelope.Body.UploadEmailTemplates;
                QlmLicenseServer.QlmLicenseService.UploadEmailTemplates( qlmContext, request.eVersion, request.emailTemplates, out result);
            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1270, QlmLicenseLib.QlmEventType.Error, nameof(UploadEmailTemplates), string.Empty, ex.Message);
            }
            finally {
                env.Body.UploadEmailTemplatesResponse.result = result;
            }

            return Ok(env);
        }
        /// <summary>
        /// Mirrors UploadAffiliates for organizations, passing XML plus updatedUtcDate, with event
        /// id 1275.
        /// </summary>
        private IActionResult UploadOrganizations(SOAPRequestEnvelope envelope) {

            SOAPResponseEnvelope env = CreateSOAPResponseEnvelope();
            env.Body.UploadOrganizationsResponse = new QlmWebService.Model.SOAP.UploadOrganizationsResponse();

            string result = string.Empty;
            try {

                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                QlmWebService.Model.SOAP.UploadOrganizationsRequest request = envelope.Body.UploadOrganizations;
                QlmLicenseServer.QlmLicenseService.UploadOrganizations(qlmContext, request.eOrganizationsXml, request.updatedUtcDate, out result);
            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1275, QlmLicenseLib.QlmEventType.Error, nameof(UploadOrganizations), string.Empty, ex.Message);
            }
            finally {
                env.Body.UploadOrganizationsResponse.result = result;
            }

            return Ok(env);
        }
        /// <summary>
        /// Uploads products through the unversioned UploadProducts with eProductsXml and
        /// updatedUtcDate, logging under 1280.
        /// </summary>
        private IActionResult UploadProducts(SOAPRequestEnvelope envelope) {

            SOAPResponseEnvelope env = CreateSOAPResponseEnvelope();
            env.Body.UploadProductsResponse = new QlmWebService.Model.SOAP.UploadProductsResponse();

            string result = string.Empty;
            try {

                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                QlmWebService.Model.SOAP.UploadProductsRequest request = envelope.Body.UploadProducts;
                QlmLicenseServer.QlmLicenseService.UploadProducts(qlmContext, request.eProductsXml, request.updatedUtcDate, out result);

            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1280, QlmLicenseLib.QlmEventType.Error, nameof(UploadProducts), string.Empty, ex.Message);
            }
            finally {
                env.Body.UploadProductsResponse.result = result;
            }

            return Ok(env);
        }
        /// <summary>
        /// Calls the versioned UploadProductsEx with the overwrite argument fixed to true. This
        /// operation always passes true, where UploadProductsEx2 lets the client choose.
        /// </summary>
        private IActionResult UploadProductsEx(SOAPRequestEnvelope envelope) {

            SOAPResponseEnvelope env = CreateSOAPResponseEnvelope();
            env.Body.UploadProductsExResponse = new QlmWebService.Model.SOAP.UploadProductsExResponse();

            string result = string.Empty;
            try {

                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                QlmWebService.Model.SOAP.UploadProductsExRequest request = envelope.Body.UploadProductsEx;
                QlmLicenseServer.QlmLicenseService.UploadProductsEx( qlmContext, request.eVersion, request.productsXml, request.updatedUtcDate, true, out result);

            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1285, QlmLicenseLib.QlmEventType.Error, nameof(UploadProductsEx), string.Empty, ex.Message);
            }
            finally {
                env.Body.UploadProductsExResponse.result = result;
            }

            return Ok(env);
        }
        /// <summary>
        /// Uses the same service method as UploadProductsEx. The only difference is that
        /// request.overwrite decides the flag instead of the constant true. Failures are logged
        /// under 1290.
        /// </summary>
        private IActionResult UploadProductsEx2(SOAPRequestEnvelope envelope) {

            SOAPResponseEnvelope env = CreateSOAPResponseEnvelope();
            env.Body.UploadProductsEx2Response = new QlmWebService.Model.SOAP.UploadProductsEx2Response();

            string result = string.Empty;
            try {

                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                QlmWebService.Model.SOAP.UploadProductsEx2Request request = envelope.Body.UploadProductsEx2;
                QlmLicenseServer.QlmLicenseService.UploadProductsEx( qlmContext, request.eVersion, request.productsXml, request.updatedUtcDate, request.overwrite, out result);

            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1290, QlmLicenseLib.QlmEventType.Error, nameof(UploadProductsEx2), string.Empty, ex.Message);
            }
            finally {
                env.Body.UploadProductsEx2Response.result = result;
            }

            return Ok(env);
        }
        /// <summary>
        /// Forwards eQueriesXml to UploadQueries; failures are logged under 1295.
        /// </summary>
        private IActionResult UploadQueries(SOAPRequestEnvelope envelope) {

            SOAPResponseEnvelope env = CreateSOAPResponseEnvelope();
            env.Body.UploadQueriesResponse = new QlmWebService.Model.SOAP.UploadQueriesResponse();

            string result = string.Empty;
            try {

                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                QlmWebService.Model.SOAP.UploadQueriesRequest request = envelope.Body.UploadQueries;
                QlmLicenseServer.QlmLicenseService.UploadQueries(qlmContext, request.eQueriesXml, out result);
            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1295, QlmLicenseLib.QlmEventType.Error, nameof(UploadQueries), string.Empty, ex.Message);
            }
            finally {
                env.Body.UploadQueriesResponse.result = result;
            }

            return Ok(env);
        }
        /// <summary>
        /// Forwards ePropertiesXml to UploadServerProperties; failures are logged under 1300.
        /// </summary>
        private IActionResult UploadServerProperties(SOAPRequestEnvelope envelope) {

            SOAPResponseEnvelope env = CreateSOAPResponseEnvelope();
            env.Body.UploadServerPropertiesResponse = new QlmWebService.Model.SOAP.UploadServerPropertiesResponse();

            string result = string.Empty;
            try {

                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                QlmWebService.Model.SOAP.UploadServerPropertiesRequest request = envelope.Body.UploadServerProperties;
                QlmLicenseServer.QlmLicenseService.UploadServerProperties( qlmContext, request.ePropertiesXml, out result);
            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1300, QlmLicenseLib.QlmEventType.Error, nameof(UploadServerProperties), string.Empty, ex.Message);
            }
            finally {
                env.Body.UploadServerPropertiesResponse.result = result;
            }

            return Ok(env);
        }
        /// <summary>
        /// Same request shape as UploadServerProperties, but it reads the UploadServerPropertiesEx
        /// body element and calls UploadServerPropertiesEx. Each handler reads and writes only its
        /// own pair of body members, so the two must stay matched.
        /// </summary>
        private IActionResult UploadServerPropertiesEx(SOAPRequestEnvelope envelope) {

            SOAPResponseEnvelope env = CreateSOAPResponseEnvelope();
            env.Body.UploadServerPropertiesExResponse = new QlmWebService.Model.SOAP.UploadServerPropertiesExResponse();

            string result = string.Empty;
            try {

                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                QlmWebService.Model.SOAP.UploadServerPropertiesExRequest request = envelope.Body.UploadServerPropertiesEx;
                QlmLicenseServer.QlmLicenseService.UploadServerPropertiesEx( qlmContext, request.ePropertiesXml, out result);
            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1305, QlmLicenseLib.QlmEventType.Error, nameof(UploadServerPropertiesEx), string.Empty, ex.Message);
            }
            finally {
                env.Body.UploadServerPropertiesExResponse.result = result;
            }

            return Ok(env);
        }
        /// <summary>
        /// The only upload that also passes identityUserManager, a class member, to the service
        /// together with eUserAccountsXml. Failures are logged under 1310.
        /// </summary>
        private IActionResult UploadUserAccounts(SOAPRequestEnvelope envelope) {

            SOAPResponseEnvelope env = CreateSOAPResponseEnvelope();
            env.Body.UploadUserAccountsResponse = new QlmWebService.Model.SOAP.UploadUserAccountsResponse();

            string result = string.Empty;
            try {

                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                QlmWebService.Model.SOAP.UploadUserAccountsRequest request = envelope.Body.UploadUserAccounts;
                QlmLicenseServer.QlmLicenseService.UploadUserAccounts( qlmContext, identityUserManager, request.eUserAccountsXml, out result);

            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1310, QlmLicenseLib.QlmEventType.Error, nameof(UploadUserAccounts), string.Empty, ex.Message);
            }
            finally {
                env.Body.UploadUserAccountsResponse.result = result;
            }

            return Ok(env);
        }
        /// <summary>
        /// Vendors upload, passing XML plus updatedUtcDate with event id 1315; this is the last
        /// handler that writes to result.
        /// </summary>
        private IActionResult UploadVendors(SOAPRequestEnvelope envelope) {

            SOAPResponseEnvelope env = CreateSOAPResponseEnvelope();
            env.Body.UploadVendorsResponse = new QlmWebService.Model.SOAP.UploadVendorsResponse();

            string result = string.Empty;
            try {

                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                QlmWebService.Model.SOAP.UploadVendorsRequest request = envelope.Body.UploadVendors;
                QlmLicenseServer.QlmLicenseService.UploadVendors( qlmContext, request.eVendorsXml, request.updatedUtcDate, out result);
            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1315, QlmLicenseLib.QlmEventType.Error, nameof(UploadVendors), string.Empty, ex.Message);
            }
            finally {
                env.Body.UploadVendorsResponse.result = result;
            }

            return Ok(env);
        }
        /// <summary>
        /// Passes eMethodName to UsesAdminEncryption and copies the out string into results
        /// (plural), as ValidateEncryption, ValidateProductsXml and ValidateQlmDll also do.
        /// </summary>
        private IActionResult UsesAdminEncryption(SOAPRequestEnvelope envelope) {

            SOAPResponseEnvelope env = CreateSOAPResponseEnvelope();
            env.Body.UsesAdminEncryptionResponse = new QlmWebService.Model.SOAP.UsesAdminEncryptionResponse();

            string result = string.Empty;
            try {

                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                QlmWebService.Model.SOAP.UsesAdminEncryptionRequest request = envelope.Body.UsesAdminEncryption;
                QlmLicenseServer.QlmLicenseService.UsesAdminEncryption(qlmContext, request.eMethodName, out result);
            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1320, QlmLicenseLib.QlmEventType.Error, nameof(UsesAdminEncryption), string.Empty, ex.Message);
            }
            finally {
                env.Body.UsesAdminEncryptionResponse.results = result;
            }

            return Ok(env);
        }
        /// <summary>
        /// Sends both the communication and the admin encryption key from the request to
        /// ValidateEncryption in one call. The log call on failure receives only the exception
        /// message, not these keys.
        /// </summary>
        private IActionResult ValidateEncryption(SOAPRequestEnvelope envelope) {

            SOAPResponseEnvelope env = CreateSOAPResponseEnvelope();
            env.Body.ValidateEncryptionResponse = new QlmWebService.Model.SOAP.ValidateEncryptionResponse();

            string result = string.Empty;
            try {

                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                QlmWebService.Model.SOAP.ValidateEncryptionRequest request = envelope.Body.ValidateEncryption;
                QlmLicenseServer.QlmLicenseService.ValidateEncryption(qlmContext, request.eCommunicationEncryptionKey, request.eAdminEncryptionKey, out result);

            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1325, QlmLicenseLib.QlmEventType.Error, nameof(ValidateEncryption), string.Empty, ex.Message);
            }
            finally {
                env.Body.ValidateEncryptionResponse.results = result;
            }

            return Ok(env);
        }
        /// <summary>
        /// Forwards the license key, extension name, product id, major and minor version and
        /// publicKey to ValidateExtensionLicense. The out string goes to result (singular), and
        /// failures are logged under 1330.
        /// </summary>
        private IActionResult ValidateExtensionLicense(SOAPRequestEnvelope envelope) {

            SOAPResponseEnvelope env = CreateSOAPResponseEnvelope();
            env.Body.ValidateExtensionLicenseResponse = new QlmWebService.Model.SOAP.ValidateExtensionLicenseResponse();

            string result = string.Empty;
            try {

                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                QlmWebService.Model.SOAP.ValidateExtensionLicenseRequest request = envelope.Body.ValidateExtensionLicense;
                QlmLicenseServer.QlmLicenseService.ValidateExtensionLicense( qlmContext, request.eLicenseKey, request.extensionName, request.productID, request.majorVersion, request.minorVersion, request.publicKey, out result);
            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1330, QlmLicenseLib.QlmEventType.Error, nameof(ValidateExtensionLicense), string.Empty, ex.Message);
            }
            finally {
                env.Body.ValidateExtensionLicenseResponse.result = result;
            }

            return Ok(env);
        }
        /// <summary>
        /// Third routed GET/POST action. Unlike the other two, it calls the license server layer
        /// rather than the REST layer, with the context as its only argument, and it logs under
        /// 1335.
        /// </summary>
        [HttpGet]
        [HttpPost]
        [Route("ValidateLicense")]
        public IActionResult ValidateLicense() {

            string result = string.Empty;
            try {

                EnsureContextInitialized();

                QlmLicenseServer.QlmLicenseService.ValidateLicense(qlmContext);
            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1335, QlmLicenseLib.QlmEventType.Error, nameof(ValidateLicense), string.Empty, ex.Message);
            }

            return new EmptyResult();
        }
        /// <summary>
        /// Forwards the activation key, computer key, computer id and name, qlmVersion, userData1,
        /// affiliateID and email to ValidateLicenseKey. The out string goes to response.
        /// </summary>
        private IActionResult ValidateLicenseKey(SOAPRequestEnvelope envelope) {

            SOAPResponseEnvelope env = CreateSOAPResponseEnvelope();
            env.Body.ValidateLicenseKeyResponse = new QlmWebService.Model.SOAP.ValidateLicenseKeyResponse();

            string result = string.Empty;
            try {

                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                QlmWebService.Model.SOAP.ValidateLicenseKeyRequest request = envelope.Body.ValidateLicenseKey;
                // The argument between userData1 and affiliateID is fixed to an empty string here.
                // ValidateLicenseKeyEx2 is the handler that fills that position from
                // request.aLogUserData1.
                QlmLicenseServer.QlmLicenseService.ValidateLicenseKey( qlmContext, request.activationKey, request.computerKey, request.computerID, request.computerName, request.qlmVersion, request.userData1, string.Empty, request.affiliateID, request.email, out result);

            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1340, QlmLicenseLib.QlmEventType.Error, nameof(ValidateLicenseKey), string.Empty, ex.Message);
            }
            finally {
                env.Body.ValidateLicenseKeyResponse.response = result;
            }

            return Ok(env);
        }
        /// <summary>
        /// Extends ValidateLicenseKey's inputs with productID, major and minor version, oaep and
        /// sign, and calls ValidateLicenseKeyEx.
        /// </summary>
        private IActionResult ValidateLicenseKeyEx(SOAPRequestEnvelope envelope) {

            SOAPResponseEnvelope env = CreateSOAPResponseEnvelope();
            env.Body.ValidateLicenseKeyExResponse = new QlmWebService.Model.SOAP.ValidateLicenseKeyExResponse();

            string result = string.Empty;
            try {

                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                QlmWebService.Model.SOAP.ValidateLicenseKeyExRequest request = envelope.Body.ValidateLicenseKeyEx;
                // The computer type is always EComputerType.None, and the argument after userData1
                // is an empty string, so the client cannot set either through this operation.
                QlmLicenseServer.QlmLicenseService.ValidateLicenseKeyEx( qlmContext, request.activationKey, request.computerKey, request.computerID, request.computerName, request.qlmVersion, request.userData1, string.Empty, request.affiliateID, request.email, request.productID, request.majorVersion, request.minorVersion, request.oaep, request.sign, QlmAspService.EComputerType.None, out result);

            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1345, QlmLicenseLib.QlmEventType.Error, nameof(ValidateLicenseKeyEx), string.Empty, ex.Message);
            }
            finally {
                env.Body.ValidateLicenseKeyExResponse.response = result;
            }

            return Ok(env);
        }
        /// <summary>
        /// Makes the same service call as ValidateLicenseKeyEx with one change:
        /// request.aLogUserData1 replaces the empty string after userData1. The computer type stays
        /// None.
        /// </summary>
        private IActionResult ValidateLicenseKeyEx2(SOAPRequestEnvelope envelope) {

            SOAPResponseEnvelope env = CreateSOAPResponseEnvelope();
            env.Body.ValidateLicenseKeyEx2Response = new QlmWebService.Model.SOAP.ValidateLicenseKeyEx2Response();

            string result = string.Empty;
            try {

                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                QlmWebService.Model.SOAP.ValidateLicenseKeyEx2Request request = envelope.Body.ValidateLicenseKeyEx2;
                QlmLicenseServer.QlmLicenseService.ValidateLicenseKeyEx(qlmContext, request.activationKey, request.computerKey, request.computerID, request.computerName, request.qlmVersion, request.userData1, request.aLogUserData1, request.affiliateID, request.email, request.productID, request.majorVersion, request.minorVersion, request.oaep, request.sign, QlmAspService.EComputerType.None, out result);

            }
            catch (Exception ex) {
                // This entry has its own id, 1347, but carries the name ValidateLicenseKeyEx, so
                // only the id tells this handler's failures apart from those of
                // ValidateLicenseKeyEx, which logs under 1345.
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1347, QlmLicenseLib.QlmEventType.Error, nameof(ValidateLicenseKeyEx), string.Empty, ex.Message);
            }
            finally {
                env.Body.ValidateLicenseKeyEx2Response.response = result;
            }

            return Ok(env);
        }
        /// <summary>
        /// The license server's ValidateProductsXml receives only the context, and its out string
        /// goes to results. Failures are logged under 1350.
        /// </summary>
        private IActionResult ValidateProductsXml(SOAPRequestEnvelope envelope) {

            SOAPResponseEnvelope env = CreateSOAPResponseEnvelope();
            env.Body.ValidateProductsXmlResponse = new QlmWebService.Model.SOAP.ValidateProductsXmlResponse();

            string result = string.Empty;
            try {

                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                QlmWebService.Model.SOAP.ValidateProductsXmlRequest request = envelope.Body.ValidateProductsXml;
                QlmLicenseServer.QlmLicenseService.ValidateProductsXml(qlmContext, out result);
            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1350, QlmLicenseLib.QlmEventType.Error, nameof(ValidateProductsXml), string.Empty, ex.Message);
            }
            finally {
                env.Body.ValidateProductsXmlResponse.results = result;
            }

            return Ok(env);
        }
        /// <summary>
        /// Same shape as ValidateProductsXml, applied to ValidateQlmDll: the context goes in, the
        /// out string goes to results, and event id 1355 is used.
        /// </summary>
        private IActionResult ValidateQlmDll(SOAPRequestEnvelope envelope) {

            SOAPResponseEnvelope env = CreateSOAPResponseEnvelope();
            env.Body.ValidateQlmDllResponse = new QlmWebService.Model.SOAP.ValidateQlmDllResponse();

            string result = string.Empty;
            try {

                QlmWebServiceHelper.IsEnvelopeValid(envelope);

                QlmWebService.Model.SOAP.ValidateQlmDllRequest request = envelope.Body.ValidateQlmDll;
                QlmLicenseServer.QlmLicenseService.ValidateQlmDll(qlmContext, out result);
            }
            catch (Exception ex) {
                QlmWebServiceHelper.WriteEventLog(nameof(WebServiceController), 1355, QlmLicenseLib.QlmEventType.Error, nameof(ValidateQlmDll), string.Empty, ex.Message);
            }
            finally {
                env.Body.ValidateQlmDllResponse.results = result;
            }

            return Ok(env);
        }
    }
}
