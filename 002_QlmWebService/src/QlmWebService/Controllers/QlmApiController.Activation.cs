/*
 * Exposes licensing operations as HTTP actions: order status, user and organization maintenance,
 * privacy consent, key activation and reactivation, license queries and updates, and
 * maintenance-plan dates. Each action, either directly or by delegating to another action, reads
 * the connection string from QlmLicenseServiceRest and wraps it with the current HttpContext in a
 * new QlmContext. It then passes that context and request-body fields to a static
 * QlmLicenseService or QlmLicenseServiceRest method, which reports its outcome through an out
 * string. Most actions return that string unchanged as application/xml; the organization lookup,
 * license-info updates and renewal-date reads pass it through wrapping helpers together with extra
 * out values. Many actions are variants that call one service method and differ only in which
 * arguments come from the request and which are fixed.
 */
using System;
using System.Net.Mime;
using Microsoft.AspNetCore.Mvc;
using QlmLicenseLib;
using QlmLicenseServer;
using QlmRestService;
using QlmServerHelper;
using IsUtils;

namespace QlmWebService.Controllers
{
    /// <summary>
    /// QLM License REST API Controller
    /// Provides RESTful access to QLM licensing services
    /// </summary>
    public partial class QlmApiController : ControllerBase
    {
        #region Order Management Endpoints

        /// <summary>
        /// Updates the status of an order
        /// </summary>
        [HttpPost("UpdateOrderStatus")]
        public IActionResult UpdateOrderStatus([FromBody] _UpdateOrderStatusRequest request)
        {
            // The connection string is fetched again on every request rather than held in a field,
            // so each action builds its context from whatever GetConnectionString returns at that
            // moment.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            // The context pairs the database connection with the live HttpContext, and every
            // service call in this controller takes it as its first argument, so a context is
            // built before each call.
            var context = new QlmContext(connectionString, HttpContext);
            
            // The service reports both success and failure only through returnString; the action
            // does not inspect it before replying.
            QlmLicenseService.UpdateOrderStatus(context, request.eOrderID, request.orderStatus, out string returnString);
            
            // Content is given no status code, so the client gets the framework's default status
            // whatever the service wrote into returnString; callers must read the XML body to
            // learn the outcome.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        #endregion

        #region User Management Endpoints

        /// <summary>
        /// Deletes a user (does not delete user account)
        /// </summary>
        [HttpPost("DeleteUser")]
        public IActionResult DeleteUser([FromBody] _DeleteUserRequest request)
        {
            // Built the same way as in every other action; the service receives a fresh context
            // per request.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // The literal false is the delete-account flag, so this route never asks the service
            // to remove the user account; DeleteUserEx is the route that forwards a caller-chosen
            // value.
            QlmLicenseService.DeleteUser(context, identityUserManager, request.eCustomerEmail, false, out string returnString);
            
            // Whatever the service wrote, including an error text, is returned as XML unchanged.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Deletes a user with option to delete user account
        /// </summary>
        [HttpPost("DeleteUserEx")]
        public IActionResult DeleteUserEx([FromBody] _DeleteUserExRequest request)
        {
            // Same per-request context construction as DeleteUser.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // Identical to DeleteUser except that request.deleteUserAccount replaces the fixed
            // false. For example, a body with deleteUserAccount set to true asks the service to
            // remove the account as well.
            QlmLicenseService.DeleteUser(context, identityUserManager, request.eCustomerEmail, request.deleteUserAccount, out string returnString);
            
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        #endregion

        #region Organization Management Endpoints

        /// <summary>
        /// Adds a new organization
        /// </summary>
        [HttpPost("AddOrganization")]
        public IActionResult AddOrganization([FromBody] _OrganizationRequest request)
        {
            // Add, update and delete all bind the same _OrganizationRequest type, and only its
            // organizationInfo member is read.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // The whole organizationInfo object is forwarded as sent; no field is checked or
            // filled in here.
            QlmLicenseService.AddOrganization(context, request.organizationInfo, out string returnString);
            
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Updates an existing organization
        /// </summary>
        [HttpPost("UpdateOrganization")]
        public IActionResult UpdateOrganization([FromBody] _OrganizationRequest request)
        {
            // Per-request context, as for AddOrganization.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // Receives the same request shape as AddOrganization; which record is changed is
            // decided inside the service from organizationInfo.
            QlmLicenseService.UpdateOrganization(context, request.organizationInfo, out string returnString);
            
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Deletes an organization
        /// </summary>
        [HttpPost("DeleteOrganization")]
        public IActionResult DeleteOrganization([FromBody] _OrganizationRequest request)
        {
            // Per-request context, as for the other organization actions.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // Deletion is driven by the full organizationInfo object rather than by a separate ID
            // field.
            QlmLicenseService.DeleteOrganization(context, request.organizationInfo, out string returnString);
            
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Gets organization information
        /// </summary>
        [HttpPost("GetOrganization")]
        public IActionResult GetOrganization([FromBody] _GetOrganizationRequest request)
        {
            // Unlike the add, update and delete actions, this one binds _GetOrganizationRequest,
            // which carries an ID and a name instead of an info object.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // Both organizationID and eOrganizationName are forwarded as given, and the service
            // decides how to use them. The found organization comes back through the first out
            // parameter.
            QlmLicenseService.GetOrganization(context, request.organizationID, request.eOrganizationName, 
                out QlmOrganizationInfo organizationInfo, out string returnString);
            
            // The organization object and returnString are combined by WrapOrganizationResponse
            // instead of being returned as raw XML, so this action's reply format differs from its
            // neighbours.
            return WrapOrganizationResponse(organizationInfo, returnString);
        }

        #endregion

        #region Privacy & Consent Endpoints

        /// <summary>
        /// Updates privacy consent
        /// </summary>
        [HttpPost("UpdatePrivacyConsent")]
        public IActionResult UpdatePrivacyConsent([FromBody] _UpdatePrivacyConsentRequest request)
        {
            // Per-request context; this group calls QlmLicenseServiceRest rather than
            // QlmLicenseService.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // Only the email and consent value are forwarded; the outcome comes back as an XML
            // string like the other actions.
            QlmLicenseServiceRest.UpdatePrivacyConsent(context, request.eCustomerEmail, request.consent, out string returnString);
            
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Updates privacy consent via HTTP
        /// </summary>
        [HttpGet("UpdatePrivacyConsentHttp")]
        [HttpPost("UpdatePrivacyConsentHttp")]
        public IActionResult UpdatePrivacyConsentHttp()
        {
            // This action binds no request body. Everything the service needs must come from the
            // context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            // The third argument tags the context with RequestSource.HttpMethod_Update, the only
            // action here that sets a request source. The service gets the raw HttpContext and so
            // reads the GET query or POST form itself.
            var context = new QlmContext(connectionString, HttpContext, QlmContext.RequestSource.HttpMethod_Update);
            
            // The service returns nothing to this action, so there is no returnString to relay.
            QlmLicenseServiceRest.UpdatePrivacyConsentHttp(context);
            
            // The action adds no body of its own; any content the client sees beyond an empty
            // reply comes from what the service does with the HttpContext.
            return new EmptyResult();
        }

        #endregion

        #region License Activation Endpoints

        /// <summary>
        /// Upgrades a license
        /// </summary>
        [HttpPost("UpgradeLicenseEx")]
        public IActionResult UpgradeLicenseEx([FromBody] _UpgradeLicenseExRequest request)
        {
            // Per-request context, as in the other actions.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // A null features array is replaced by an empty one, so the service never receives
            // null there. For example, a body that omits features passes int[0], and the expiry
            // date, duration and comment go through unchanged.
            QlmLicenseService.UpgradeLicenseEx(context, request.eActivationKey, request.productID, 
                request.majorVersion, request.minorVersion, request.qlmVersion, 
                request.features ?? Array.Empty<int>(), request.dtExpiry, request.expiryDuration, 
                request.comment, out string returnString);
            
            // The upgrade result is relayed as XML without inspection.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Activates a license key
        /// </summary>
        [HttpPost("ActivateKeyEx")]
        public IActionResult ActivateKeyEx([FromBody] _ActivateKeyExRequest request)
        {
            // Per-request context for the base activation route.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // Activates by key, machine identifier (pcid) and computer name, with no user email.
            // userData1 and affiliateID are forwarded as sent.
            QlmLicenseService.ActivateKeyEx(context, request.eActivationKey, request.pcid, 
                request.computerName, request.productID, request.majorVersion, request.minorVersion, 
                request.qlmVersion, request.userData1, request.affiliateID, out string returnString);
            
            // Result relayed as XML.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Activates a key for a specific user
        /// </summary>
        [HttpPost("ActivateKeyForUser")]
        public IActionResult ActivateKeyForUser([FromBody] _ActivateKeyForUserRequest request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // Same arguments as ActivateKeyEx plus request.email, placed after the key, which ties
            // the activation to a user.
            QlmLicenseService.ActivateKeyForUser(context, request.eActivationKey, request.email, request.pcid,
                request.computerName, request.productID, request.majorVersion, request.minorVersion, 
                request.qlmVersion, request.userData1, request.affiliateID, out string returnString);
            
            // Result relayed as XML.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Activates a key for user with extended options
        /// </summary>
        [HttpPost("ActivateKeyForUserEx")]
        public IActionResult ActivateKeyForUserEx([FromBody] _ActivateKeyForUserExRequest request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // The Ex through Ex5 routes all call ActivateKeyForUserEx with the same first eleven
            // arguments. This route fixes the rest: IsBool.IsNotSet for privacy consent, true for
            // incrementing the activation count, empty client version, true, and empty
            // enforceProductProperties.
            QlmLicenseService.ActivateKeyForUserEx(context, request.eActivationKey, request.email, request.pcid,
                request.computerName, request.productID, request.majorVersion, request.minorVersion, 
                request.qlmVersion, request.userData1, request.affiliateID, request.computerType, 
                IsBool.IsNotSet, true, string.Empty, true, string.Empty, out string returnString);
            
            // Result relayed as XML.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Activates a key for user with Ex2 options
        /// </summary>
        [HttpPost("ActivateKeyForUserEx2")]
        public IActionResult ActivateKeyForUserEx2([FromBody] _ActivateKeyForUserEx2Request request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // Differs from ActivateKeyForUserEx only in the privacy-consent slot, which is the
            // request value converted with a plain cast to IsBool instead of IsNotSet.
            QlmLicenseService.ActivateKeyForUserEx(context, request.eActivationKey, request.email, request.pcid,
                request.computerName, request.productID, request.majorVersion, request.minorVersion, 
                request.qlmVersion, request.userData1, request.affiliateID, request.computerType, 
                (IsBool)request.privacyConsent, true, string.Empty, true, string.Empty, out string returnString);
            
            // Result relayed as XML.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Activates a key for user with Ex3 options
        /// </summary>
        [HttpPost("ActivateKeyForUserEx3")]
        public IActionResult ActivateKeyForUserEx3([FromBody] _ActivateKeyForUserEx3Request request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // Adds request.clientVersion in the slot Ex and Ex2 leave empty. Privacy consent is
            // taken from the request as in Ex2, and the count is still always incremented.
            QlmLicenseService.ActivateKeyForUserEx(context, request.eActivationKey, request.email, request.pcid,
                request.computerName, request.productID, request.majorVersion, request.minorVersion, 
                request.qlmVersion, request.userData1, request.affiliateID, request.computerType, 
                (IsBool)request.privacyConsent, true, request.clientVersion, true, string.Empty, out string returnString);
            
            // Result relayed as XML.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Activates a key for user with Ex4 options
        /// </summary>
        [HttpPost("ActivateKeyForUserEx4")]
        public IActionResult ActivateKeyForUserEx4([FromBody] _ActivateKeyForUserEx4Request request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // Adds request.incrementActivationCount in place of the fixed true, so a caller can
            // activate without consuming an activation. The flag after clientVersion stays true
            // and enforceProductProperties stays empty.
            QlmLicenseService.ActivateKeyForUserEx(context, request.eActivationKey, request.email, request.pcid,
                request.computerName, request.productID, request.majorVersion, request.minorVersion, 
                request.qlmVersion, request.userData1, request.affiliateID, request.computerType, 
                (IsBool)request.privacyConsent, request.incrementActivationCount, request.clientVersion, 
                true, string.Empty, out string returnString);
            
            // Result relayed as XML.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Activates a key for user with Ex5 options
        /// </summary>
        [HttpPost("ActivateKeyForUserEx5")]
        public IActionResult ActivateKeyForUserEx5([FromBody] _ActivateKeyForUserEx5Request request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // Forwards every caller-supplied value, adding enforceProductProperties; only the flag
            // after clientVersion is still fixed at true. Reading the slots left to right: Ex
            // fixes all five, Ex2 frees consent, Ex3 client version, Ex4 the increment flag and
            // Ex5 the enforce value.
            QlmLicenseService.ActivateKeyForUserEx(context, request.eActivationKey, request.email, request.pcid,
                request.computerName, request.productID, request.majorVersion, request.minorVersion, 
                request.qlmVersion, request.userData1, request.affiliateID, request.computerType, 
                (IsBool)request.privacyConsent, request.incrementActivationCount, request.clientVersion, 
                true, request.enforceProductProperties, out string returnString);
            
            // Result relayed as XML.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Activates a license key from supplied arguments
        /// </summary>
        [HttpPost("ActivateLicenseKeyFromArgs")]
        public IActionResult ActivateLicenseKeyFromArgs([FromBody] _ActivateLicenseKeyFromArgsRequest request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // Only the key and a single qlmArguments value are forwarded; any parsing of those
            // arguments happens in the service.
            QlmLicenseService.ActivateLicenseKeyFromArgs(context, request.eActivationKey, request.qlmArguments, 
                out string returnString);
            
            // Result relayed as XML.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        #endregion

        #region License Reactivation Endpoints

        /// <summary>
        /// Reactivates a license
        /// </summary>
        [HttpPost("ReactivateLicense")]
        public IActionResult ReactivateLicense([FromBody] _ReactivateLicenseRequest request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // The plain route sends empty strings for computer name, client version and QLM
            // version, so only key, pcid, product and version numbers reach ReactivateLicenseEx2.
            QlmLicenseService.ReactivateLicenseEx2(context, request.eActivationKey, request.pcid,
                string.Empty, request.productID, request.majorVersion, request.minorVersion, 
                string.Empty, string.Empty, out string returnString);
            
            // Result relayed as XML.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Reactivates a license with extended options
        /// </summary>
        [HttpPost("ReactivateLicenseEx")]
        public IActionResult ReactivateLicenseEx([FromBody] _ReactivateLicenseExRequest request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // Same call as ReactivateLicense but with request.clientVersion filled in; computer
            // name and QLM version stay empty.
            QlmLicenseService.ReactivateLicenseEx2(context, request.eActivationKey, request.pcid,
                string.Empty, request.productID, request.majorVersion, request.minorVersion, 
                request.clientVersion, string.Empty, out string returnString);
            
            // Result relayed as XML.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Reactivates a license with Ex2 options
        /// </summary>
        [HttpPost("ReactivateLicenseEx2")]
        public IActionResult ReactivateLicenseEx2([FromBody] _ReactivateLicenseEx2Request request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // The full form: every slot of ReactivateLicenseEx2 comes from the request, including
            // computerName and qlmVersion.
            QlmLicenseService.ReactivateLicenseEx2(context, request.eActivationKey, request.pcid,
                request.computerName, request.productID, request.majorVersion, request.minorVersion, 
                request.clientVersion, request.qlmVersion, out string returnString);
            
            // Result relayed as XML.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        #endregion

        #region Advanced Activation Endpoints

        /// <summary>
        /// Activates a key by field
        /// </summary>
        [HttpPost("ActivateKeyByField")]
        public IActionResult ActivateKeyByField([FromBody] _ActivateKeyByFieldRequest request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // Activation is keyed by a field name and value instead of an activation key; the
            // remaining machine, product and user arguments match ActivateKeyForUser plus
            // computerType.
            QlmLicenseService.ActivateKeyByField(context, request.eFieldName, request.fieldValue, 
                request.email, request.pcid, request.computerName, request.productID, 
                request.majorVersion, request.minorVersion, request.qlmVersion, request.userData1, 
                request.affiliateID, request.computerType, out string returnString);
            
            // Result relayed as XML.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Requests an authorization code for activation by email
        /// </summary>
        [HttpPost("ActivateKeyByEmail")]
        public IActionResult ActivateKeyByEmail([FromBody] _ActivateKeyByEmailRequest request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // Despite the route name, this requests an authorization code rather than activating.
            // It is the same call as RequestAuthorizationCodeForActivation with the mobile
            // argument empty, the provider fixed to EAuthProvider.Qlm and no access token.
            QlmLicenseServiceRest.RequestAuthorizationCodeForActivation(context, request.eEmail, "", 
                request.pcid, request.productID, request.majorVersion, request.minorVersion, 
                EAuthProvider.Qlm, string.Empty, out string returnString);
            
            // Result relayed as XML.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Requests authorization code for activation
        /// </summary>
        [HttpPost("RequestAuthorizationCodeForActivation")]
        public IActionResult RequestAuthorizationCodeForActivation([FromBody] _RequestAuthorizationCodeForActivationRequest request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // Adds the caller's mobile value; the provider is still EAuthProvider.Qlm with an
            // empty access token.
            QlmLicenseServiceRest.RequestAuthorizationCodeForActivation(context, request.eEmail, request.mobile, 
                request.pcid, request.productID, request.majorVersion, request.minorVersion, 
                EAuthProvider.Qlm, string.Empty, out string returnString);
            
            // Result relayed as XML.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Requests authorization code for activation with extended options
        /// </summary>
        [HttpPost("RequestAuthorizationCodeForActivationEx")]
        public IActionResult RequestAuthorizationCodeForActivationEx([FromBody] _RequestAuthorizationCodeForActivationExRequest request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // The provider is the request value cast to EAuthProvider, and its access token is
            // forwarded, so authentication through a provider other than Qlm is chosen by the
            // caller here.
            QlmLicenseServiceRest.RequestAuthorizationCodeForActivation(context, request.eEmail, request.mobile, 
                request.pcid, request.productID, request.majorVersion, request.minorVersion, 
                (EAuthProvider)request.authProvider, request.accessToken, out string returnString);
            
            // Result relayed as XML.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Activates a key by authorization code
        /// </summary>
        [HttpPost("ActivateKeyByAuthorizationCode")]
        public IActionResult ActivateKeyByAuthorizationCode([FromBody] _ActivateKeyByAuthorizationCodeRequest request)
        {
            // Copies the basic request into the Ex request, setting email and appVersion to empty,
            // and calls the Ex action as an ordinary method. The Ex route and its [FromBody]
            // binding play no part, and the activation count is always incremented because Ex
            // fixes that flag to true.
            return ActivateKeyByAuthorizationCodeEx(new _ActivateKeyByAuthorizationCodeExRequest
            {
                eAuthCode = request.eAuthCode,
                pcid = request.pcid,
                computerName = request.computerName,
                productID = request.productID,
                majorVersion = request.majorVersion,
                minorVersion = request.minorVersion,
                qlmVersion = request.qlmVersion,
                userData1 = request.userData1,
                affiliateID = request.affiliateID,
                computerType = request.computerType,
                email = string.Empty,
                appVersion = string.Empty
            });
        }

        /// <summary>
        /// Activates a key by authorization code with extended options
        /// </summary>
        [HttpPost("ActivateKeyByAuthorizationCodeEx")]
        public IActionResult ActivateKeyByAuthorizationCodeEx([FromBody] _ActivateKeyByAuthorizationCodeExRequest request)
        {
            // Per-request context; the base authorization-code route also reaches this point.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // The literal true means this route always increments the activation count;
            // ActivateKeyByAuthorizationCodeEx2 lets the caller choose.
            QlmLicenseServiceRest.ActivateKeyByAuthorizationCode(context, request.eAuthCode, request.pcid,
                request.computerName, request.productID, request.majorVersion, request.minorVersion, 
                request.qlmVersion, request.userData1, request.affiliateID, request.computerType, 
                request.email, request.appVersion, true, out string returnString);
            
            // Result relayed as XML.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Activates a key by authorization code with Ex2 options
        /// </summary>
        [HttpPost("ActivateKeyByAuthorizationCodeEx2")]
        public IActionResult ActivateKeyByAuthorizationCodeEx2([FromBody] _ActivateKeyByAuthorizationCodeEx2Request request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // Same call as the Ex route, except that request.incrementActivationCount replaces the
            // fixed true.
            QlmLicenseServiceRest.ActivateKeyByAuthorizationCode(context, request.eAuthCode, request.pcid,
                request.computerName, request.productID, request.majorVersion, request.minorVersion, 
                request.qlmVersion, request.userData1, request.affiliateID, request.computerType, 
                request.email, request.appVersion, request.incrementActivationCount, out string returnString);
            
            // Result relayed as XML.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Activates a key by basic authentication
        /// </summary>
        [HttpPost("ActivateKeyByBasicAuthentication")]
        public IActionResult ActivateKeyByBasicAuthentication([FromBody] _ActivateKeyByBasicAuthenticationRequest request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // Activation is authorized by username and ePwd checked through identityUserManager
            // rather than by a key or authorization code. The increment flag and appVersion come
            // from the request.
            QlmLicenseServiceRest.ActivateKeyByBasicAuthentication(context, identityUserManager, request.username, request.ePwd,
                request.pcid, request.computerName, request.productID, request.majorVersion, request.minorVersion, 
                request.qlmVersion, request.userData1, request.affiliateID, request.computerType, 
                request.appVersion, request.incrementActivationCount, out string returnString);
            
            // Result relayed as XML.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Authenticates a user
        /// </summary>
        [HttpPost("AuthenticateUser")]
        public IActionResult AuthenticateUser([FromBody] _AuthenticateUserRequest request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // Credentials are checked through the same identityUserManager used by the
            // basic-authentication activation; no activation is performed.
            QlmLicenseServiceRest.AuthenticateUser(context, identityUserManager, request.username, request.ePwd, out string returnString);
            
            // Result relayed as XML.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        #endregion

        #region License Query Endpoints

        /// <summary>
        /// Checks if a license key is valid
        /// </summary>
        [HttpPost("IsLicenseKeyValid")]
        public IActionResult IsLicenseKeyValid([FromBody] _IsLicenseKeyValidRequest request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // Takes only the activation key; no machine data is needed for this check.
            QlmLicenseService.IsLicenseKeyValid(context, request.eActivationKey, out string returnString);
            
            // Result relayed as XML.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Checks if a license key is activated
        /// </summary>
        [HttpPost("IsLicenseKeyActivated")]
        public IActionResult IsLicenseKeyActivated([FromBody] _IsLicenseKeyActivatedRequest request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // Unlike IsLicenseKeyValid, this check also takes request.computerID, so the answer
            // concerns a key on a particular computer.
            QlmLicenseService.IsLicenseKeyActivated(context, request.eActivationKey, request.computerID, 
                out string returnString);
            
            // Result relayed as XML.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Gets remaining activations for a license key
        /// </summary>
        [HttpPost("GetRemainingActivations")]
        public IActionResult GetRemainingActivations([FromBody] _GetRemainingActivationsRequest request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // The count is reported inside returnString; no numeric out value is exposed here.
            QlmLicenseService.GetRemainingActivations(context, request.eActivationKey, out string returnString);
            
            // Result relayed as XML.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Gets order status for a license key
        /// </summary>
        [HttpPost("GetOrderStatus")]
        public IActionResult GetOrderStatus([FromBody] _GetOrderStatusRequest request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // The order is looked up from the activation key, not from an order ID as in
            // UpdateOrderStatus.
            QlmLicenseService.GetOrderStatus(context, request.eActivationKey, out string returnString);
            
            // Result relayed as XML.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Checks if an operation is enabled
        /// </summary>
        [HttpPost("IsOperationEnabled")]
        public IActionResult IsOperationEnabled([FromBody] _IsOperationEnabledRequest request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // Only the eFeature value is passed; no license key is involved.
            QlmLicenseService.IsOperationEnabled(context, request.eFeature, out string returnString);
            
            // Result relayed as XML.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        #endregion

        #region License Information Endpoints

        /// <summary>
        /// Updates license information
        /// </summary>
        [HttpPost("UpdateLicenseInfo")]
        public IActionResult UpdateLicenseInfo([FromBody] _UpdateLicenseInfoRequest request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // strError starts empty and is passed by ref, so the service can overwrite it with an
            // error text.
            var strError = string.Empty;
            // QLM version is sent as an empty string on this route; the Ex routes forward the
            // caller's value.
            QlmLicenseService.UpdateLicenseInfo(context, request.eActivationKey, request.xmlData, 
                request.tableName, request.filter, string.Empty, ref strError, out string returnString);
            
            // The error text goes first and the result string second into WrapInQlmResponse. For
            // example, if the service leaves strError untouched, the array is an empty string
            // followed by returnString.
            return WrapInQlmResponse(new[] { strError, returnString });
        }

        /// <summary>
        /// Updates license information with version
        /// </summary>
        [HttpPost("UpdateLicenseInfoEx")]
        public IActionResult UpdateLicenseInfoEx([FromBody] _UpdateLicenseInfoExRequest request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // Reset to empty per request so an error from one call cannot carry into the next.
            var strError = string.Empty;
            // Same call as UpdateLicenseInfo except that request.qlmVersion fills the version
            // slot.
            QlmLicenseService.UpdateLicenseInfo(context, request.eActivationKey, request.xmlData, 
                request.tableName, request.filter, request.qlmVersion, ref strError, out string returnString);
            
            // Same two-part wrapping as UpdateLicenseInfo, error first.
            return WrapInQlmResponse(new[] { strError, returnString });
        }

        /// <summary>
        /// Updates license information with version 2
        /// </summary>
        [HttpPost("UpdateLicenseInfoEx2")]
        public IActionResult UpdateLicenseInfoEx2([FromBody] _UpdateLicenseInfoEx2Request request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // Fresh error holder for the by-ref argument.
            var strError = string.Empty;
            // Passes the same arguments as UpdateLicenseInfoEx, including request.qlmVersion.
            QlmLicenseService.UpdateLicenseInfo(context, request.eActivationKey, request.xmlData, 
                request.tableName, request.filter, request.qlmVersion, ref strError, out string returnString);
            
            // Same two-part wrapping, error first.
            return WrapInQlmResponse(new[] { strError, returnString });
        }

        #endregion

        #region Maintenance Plan Endpoints

        /// <summary>
        /// Gets maintenance plan renewal date
        /// </summary>
        [HttpPost("GetMaintenancePlanRenewalDate")]
        public IActionResult GetMaintenancePlanRenewalDate([FromBody] _GetMaintenancePlanRenewalDateRequest request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // The renewal date comes back through the out DateTime alongside returnString.
            QlmLicenseService.GetMaintenancePlanRenewalDate(context, request.eActivationKey, 
                out DateTime dt, out string returnString);
            
            // The date is wrapped under the element name MaintenanceRenewalDate together with
            // returnString, so the reply is not the raw service string.
            return WrapDateTimeResponse("MaintenanceRenewalDate", dt, returnString);
        }

        /// <summary>
        /// Gets maintenance plan renewal date by computer key
        /// </summary>
        [HttpPost("GetMaintenancePlanRenewalDateByComputerKey")]
        public IActionResult GetMaintenancePlanRenewalDateByComputerKey([FromBody] _GetMaintenancePlanRenewalDateByComputerKeyRequest request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // Identical to the previous action except that the lookup uses a computer key instead
            // of an activation key.
            QlmLicenseService.GetMaintenancePlanRenewalDateByComputerKey(context, request.eComputerKey, 
                out DateTime dt, out string returnString);
            
            // Uses the same MaintenanceRenewalDate wrapping, so clients can parse both routes
            // alike.
            return WrapDateTimeResponse("MaintenanceRenewalDate", dt, returnString);
        }

        /// <summary>
        /// Sets maintenance plan renewal date
        /// </summary>
        [HttpPost("SetMaintenancePlanRenewalDate")]
        public IActionResult SetMaintenancePlanRenewalDate([FromBody] _SetMaintenancePlanRenewalDateRequest request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // The new date from the body is forwarded as sent; unlike the read actions, the reply
            // is the plain service string.
            QlmLicenseService.SetMaintenancePlanRenewalDate(context, request.eActivationKey, 
                request.maintenanceRenewalDate, out string returnString);
            
            // Result relayed as XML.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        /// <summary>
        /// Cancels maintenance plan
        /// </summary>
        [HttpPost("CancelMaintenancePlan")]
        public IActionResult CancelMaintenancePlan([FromBody] _CancelMaintenancePlanRequest request)
        {
            // Per-request context.
            var connectionString = QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmContext(connectionString, HttpContext);
            
            // Only the activation key is needed; the outcome comes back as XML text like the other
            // write actions.
            QlmLicenseService.CancelMaintenancePlan(context, request.eActivationKey, out string returnString);
            
            // Result relayed as XML.
            return Content(returnString, MediaTypeNames.Application.Xml);
        }

        #endregion
    }
}
