/*
 * Maps HTTP routes on QlmApiController to static calls on QlmLicenseService and
 * QlmLicenseServiceRest for key lookup, versions, key release, renewal, mailing lists, install
 * analytics, event logging and key or order creation. Each action reads the connection string,
 * builds a new QlmContext from it and the current HttpContext, forwards request fields, and
 * returns the service's out string as an application/xml body. No fields are declared here, so
 * actions share no state of their own. Several routes feed one service method with fixed defaults;
 * all five release routes reach ReleaseKeyEx4. No action catches exceptions, so service failures
 * reach the ASP.NET Core pipeline.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Microsoft.AspNetCore.Mvc;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using QlmRestService;
using QlmServerHelper;
using QlmLicenseServer;

namespace QlmWebService.Controllers
{
    public partial class QlmApiController : ControllerBase
    {
        // ==================== Configuration & Validation ====================

        /// <summary>
        /// Get list of banned email providers
        /// POST /api/v1/QlmApi/GetBannedEmailProviders
        /// </summary>
        [HttpPost("GetBannedEmailProviders")]
        public IActionResult GetBannedEmailProviders([FromBody] _EmptyRequest request)
        {
            // The connection string is read again on every request; nothing in this file caches
            // it, so each action sees whatever GetConnectionString returns at that moment.
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            // The two-argument QlmContext constructor is used here and by every body-based action;
            // only the query-driven analytics routes further down pass a third RequestSource
            // argument.
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            // A fresh, empty collection is made per request so one caller's list can never carry
            // entries into another caller's response.
            var emailProviders = new StringCollection();
            string qlmResponse;
            
            // The collection goes by ref, so the service may fill it or replace it with another
            // instance; the local variable holds whichever one the call leaves behind.
            QlmLicenseServiceRest.GetBannedEmailProviders(qlmContext, ref emailProviders, out qlmResponse);
            
            // Unlike most actions here, the reply is not the raw response string: the collection
            // and the response text both go to WrapStringCollectionResponse under the element name
            // BannedEmailProviders.
            return WrapStringCollectionResponse("BannedEmailProviders", emailProviders, qlmResponse);
        }

        // ==================== Activation Key Methods ====================

        /// <summary>
        /// Get activation key from order ID
        /// POST /api/v1/QlmApi/GetActivationKeyFromOrder
        /// </summary>
        [HttpPost("GetActivationKeyFromOrder")]
        public IActionResult GetActivationKeyFromOrder([FromBody] _GetActivationKeyFromOrderRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // request.eOrder is passed exactly as bound from the JSON body; the action does no
            // checking or conversion, so an empty or missing value reaches the service as is.
            QlmLicenseService.GetActivationKeyFromOrder(qlmContext, request.eOrder, out qlmResponse);
            
            // Content sends the string untouched with an application/xml content type; the action
            // neither parses nor validates it, so whatever text the service produced, error text
            // included, becomes the body.
            return Content(qlmResponse, "application/xml");
        }

        /// <summary>
        /// Get activation key from user data
        /// POST /api/v1/QlmApi/GetActivationKeyFromUserData
        /// </summary>
        [HttpPost("GetActivationKeyFromUserData")]
        public IActionResult GetActivationKeyFromUserData([FromBody] _GetActivationKeyFromUserDataRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // Same shape as the order lookup, but the key is looked up from request.eUserData
            // instead of an order value.
            QlmLicenseService.GetActivationKeyFromUserData(qlmContext, request.eUserData, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        /// <summary>
        /// Get activation key from legacy key
        /// POST /api/v1/QlmApi/GetActivationKeyFromLegacyKey
        /// </summary>
        [HttpPost("GetActivationKeyFromLegacyKey")]
        public IActionResult GetActivationKeyFromLegacyKey([FromBody] _GetActivationKeyFromLegacyKeyRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // The third lookup route differs from the other two only in the service method and in
            // forwarding request.eLegacyKey.
            QlmLicenseService.GetActivationKeyFromLegacyKey(qlmContext, request.eLegacyKey, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        // ==================== Version Methods ====================

        /// <summary>
        /// Get latest eligible version
        /// POST /api/v1/QlmApi/GetLatestEligibleVersion
        /// </summary>
        [HttpPost("GetLatestEligibleVersion")]
        public IActionResult GetLatestEligibleVersion([FromBody] _GetLatestEligibleVersionRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // Besides the product and version numbers this route forwards the caller's activation
            // and computer keys, which GetLatestVersion below does not take.
            QlmLicenseServiceRest.GetLatestEligibleVersion(qlmContext, request.activationKey, request.computerKey, 
                request.productID, request.majorVersion, request.minorVersion, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        /// <summary>
        /// Get latest version
        /// POST /api/v1/QlmApi/GetLatestVersion
        /// </summary>
        [HttpPost("GetLatestVersion")]
        public IActionResult GetLatestVersion([FromBody] _GetLatestVersionRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // Only product ID and major and minor version are forwarded; no key is involved, so
            // the answer cannot depend on the caller's license.
            QlmLicenseServiceRest.GetLatestVersion(qlmContext, request.productID, request.majorVersion, 
                request.minorVersion, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        // ==================== Product Features ====================

        /// <summary>
        /// Get product features
        /// POST /api/v1/QlmApi/GetProductFeatures
        /// </summary>
        [HttpPost("GetProductFeatures")]
        public IActionResult GetProductFeatures([FromBody] _GetProductFeaturesRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // This goes through QlmLicenseService rather than QlmLicenseServiceRest and passes
            // both request.eProductName and request.productID along with the version pair.
            QlmLicenseService.GetProductFeatures(qlmContext, request.eProductName, request.productID, 
                request.majorVersion, request.minorVersion, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        // ==================== Key Release Methods ====================

        /// <summary>
        /// Release activation key and computer binding
        /// POST /api/v1/QlmApi/ReleaseKey
        /// </summary>
        [HttpPost("ReleaseKey")]
        public IActionResult ReleaseKey([FromBody] _ReleaseKeyRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // The plain route fills the remaining ReleaseKeyEx4 slots itself: string.Empty for the
            // computer key, then true, false, false for the three flags that the Ex2, Ex3 and Ex4
            // routes take from the request.
            QlmLicenseServiceRest.ReleaseKeyEx4(qlmContext, request.fieldName, request.eFieldValue, 
                request.computerID, string.Empty, true, false, false, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        /// <summary>
        /// Release activation key with computer key validation
        /// POST /api/v1/QlmApi/ReleaseKeyEx
        /// </summary>
        [HttpPost("ReleaseKeyEx")]
        public IActionResult ReleaseKeyEx([FromBody] _ReleaseKeyExRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // Differs from ReleaseKey only in forwarding request.computerKey; the three flags keep
            // the same fixed true, false, false.
            QlmLicenseServiceRest.ReleaseKeyEx4(qlmContext, request.fieldName, request.eFieldValue, 
                request.computerID, request.computerKey, true, false, false, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        /// <summary>
        /// Release activation key with log release flag
        /// POST /api/v1/QlmApi/ReleaseKeyEx2
        /// </summary>
        [HttpPost("ReleaseKeyEx2")]
        public IActionResult ReleaseKeyEx2([FromBody] _ReleaseKeyEx2Request request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // request.logRelease takes the slot where the two routes above pass a fixed true, so a
            // body with logRelease false changes the call from (…, true, false, false) to (…,
            // false, false, false).
            QlmLicenseServiceRest.ReleaseKeyEx4(qlmContext, request.fieldName, request.eFieldValue, 
                request.computerID, request.computerKey, request.logRelease, false, false, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        /// <summary>
        /// Release activation key with activation count
        /// POST /api/v1/QlmApi/ReleaseKeyEx3
        /// </summary>
        [HttpPost("ReleaseKeyEx3")]
        public IActionResult ReleaseKeyEx3([FromBody] _ReleaseKeyEx3Request request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // Adds request.useActivationCount in the second flag slot; the last flag stays false.
            // For logRelease false and useActivationCount true the call ends with (…, false, true,
            // false).
            QlmLicenseServiceRest.ReleaseKeyEx4(qlmContext, request.fieldName, request.eFieldValue, 
                request.computerID, request.computerKey, request.logRelease, request.useActivationCount, 
                false, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        /// <summary>
        /// Release activation key with admin flag
        /// POST /api/v1/QlmApi/ReleaseKeyEx4
        /// </summary>
        [HttpPost("ReleaseKeyEx4")]
        public IActionResult ReleaseKeyEx4([FromBody] _ReleaseKeyEx4Request request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // Every flag comes from the request here, so this is the only release route that can
            // pass true in the last slot via request.adminMode.
            QlmLicenseServiceRest.ReleaseKeyEx4(qlmContext, request.fieldName, request.eFieldValue, 
                request.computerID, request.computerKey, request.logRelease, request.useActivationCount, 
                request.adminMode, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        // ==================== Maintenance Methods ====================

        /// <summary>
        /// Renew maintenance plan
        /// POST /api/v1/QlmApi/RenewMaintenancePlanEx
        /// </summary>
        [HttpPost("RenewMaintenancePlanEx")]
        public IActionResult RenewMaintenancePlanEx([FromBody] _RenewMaintenancePlanExRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // request.renewalDate is forwarded in whatever form model binding produced; the action
            // performs no range or format check on it.
            QlmLicenseService.RenewMaintenancePlanEx(qlmContext, request.eActivationKey, request.renewalDate, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        // ==================== Mailing List ====================

        /// <summary>
        /// Subscribe to mailing list
        /// POST /api/v1/QlmApi/SubscribeToMailList
        /// </summary>
        [HttpPost("SubscribeToMailList")]
        public IActionResult SubscribeToMailList([FromBody] _SubscribeToMailListRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // The email and the request.includeInMailList flag go straight through, so the same
            // route both subscribes and, with the flag false, passes that choice on to the
            // service.
            QlmLicenseServiceRest.SubscribeToMailList(qlmContext, request.eCustomerEmail, 
                request.includeInMailList, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        // ==================== Analytics HTTP Methods (GET/POST) ====================

        /// <summary>
        /// Analytics Add Install via HTTP GET
        /// GET /api/v1/QlmApi/AnalyticsAddInstallHttp
        /// </summary>
        [HttpGet("AnalyticsAddInstallHttp")]
        [HttpPost("AnalyticsAddInstallHttp")]
        public IActionResult AnalyticsAddInstallHttp()
        {
            // The analytics routes below accept both GET and POST and bind no body, so all their
            // input has to reach the service through the HttpContext held by the context.
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            // The third argument, RequestSource.HttpMethod_Update, is the one difference from the
            // body-based actions' context and is shared by all four query-driven analytics routes.
            var qlmContext = new QlmContext(webServicePath, HttpContext, 
                QlmContext.RequestSource.HttpMethod_Update);
            
            // No out string is requested, so the controller has no reply text of its own for this
            // call.
            QlmLicenseServiceRest.AnalyticsAddInstallHttp(qlmContext);
            
            // EmptyResult writes nothing, so the response carries only what was written to it
            // before this point; the action adds no XML of its own.
            return new EmptyResult();
        }

        /// <summary>
        /// Analytics Update Install via HTTP GET
        /// GET /api/v1/QlmApi/AnalyticsUpdateInstallHttp
        /// </summary>
        [HttpGet("AnalyticsUpdateInstallHttp")]
        [HttpPost("AnalyticsUpdateInstallHttp")]
        public IActionResult AnalyticsUpdateInstallHttp()
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext, 
                QlmContext.RequestSource.HttpMethod_Update);
            
            // Identical to the add-install route apart from the service method called.
            QlmLicenseServiceRest.AnalyticsUpdateInstallHttp(qlmContext);
            
            return new EmptyResult();
        }

        /// <summary>
        /// Analytics Update Last Accessed Date via HTTP GET
        /// GET /api/v1/QlmApi/AnalyticsUpdateLastAccessedDateHttp
        /// </summary>
        [HttpGet("AnalyticsUpdateLastAccessedDateHttp")]
        [HttpPost("AnalyticsUpdateLastAccessedDateHttp")]
        public IActionResult AnalyticsUpdateLastAccessedDateHttp()
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext, 
                QlmContext.RequestSource.HttpMethod_Update);
            
            // Same pattern again; only the service method differs from the neighbouring
            // query-driven routes.
            QlmLicenseServiceRest.AnalyticsUpdateLastAccessedDateHttp(qlmContext);
            
            return new EmptyResult();
        }

        /// <summary>
        /// Analytics Remove Install via HTTP GET
        /// GET /api/v1/QlmApi/AnalyticsRemoveInstallHttp
        /// </summary>
        [HttpGet("AnalyticsRemoveInstallHttp")]
        [HttpPost("AnalyticsRemoveInstallHttp")]
        public IActionResult AnalyticsRemoveInstallHttp()
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext, 
                QlmContext.RequestSource.HttpMethod_Update);
            
            // Last of the four query-driven routes; like the others it returns EmptyResult after
            // the call.
            QlmLicenseServiceRest.AnalyticsRemoveInstallHttp(qlmContext);
            
            return new EmptyResult();
        }

        // ==================== Analytics Methods (POST with body) ====================

        /// <summary>
        /// Analytics Add Install
        /// POST /api/v1/QlmApi/AddInstall
        /// </summary>
        [HttpPost("AddInstall")]
        public IActionResult AddInstall([FromBody] _AnalyticsAddInstallRequest request)
        {
            // Two routes share one implementation: AddInstall calls the AnalyticsAddInstall action
            // directly with the already bound request, so model binding is not repeated.
            return AnalyticsAddInstall(request);
        }

        /// <summary>
        /// Analytics Add Install
        /// POST /api/v1/QlmApi/AnalyticsAddInstall
        /// </summary>
        [HttpPost("AnalyticsAddInstall")]
        public IActionResult AnalyticsAddInstall([FromBody] _AnalyticsAddInstallRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // Eleven request fields go through in a fixed order; reordering them would silently
            // pass values into the wrong service parameters when types coincide, as with the
            // version numbers or string fields.
            QlmLicenseServiceRest.AnalyticsAddInstall(qlmContext, request.eSoftwareVersion, request.osVersion,
                request.computerName, request.computerID, request.activationKey, request.computerKey,
                request.trial, request.productName, request.majorVersion, request.minorVersion,
                out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        /// <summary>
        /// Analytics Add Install with custom data
        /// POST /api/v1/QlmApi/AnalyticsAddInstallEx
        /// </summary>
        [HttpPost("AnalyticsAddInstallEx")]
        public IActionResult AnalyticsAddInstallEx([FromBody] _AnalyticsAddInstallExRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // Same arguments as AnalyticsAddInstall, in the same order, plus customData1 to
            // customData3 before the out parameter.
            QlmLicenseServiceRest.AnalyticsAddInstallEx(qlmContext, request.eSoftwareVersion, request.osVersion,
                request.computerName, request.computerID, request.activationKey, request.computerKey,
                request.trial, request.productName, request.majorVersion, request.minorVersion,
                request.customData1, request.customData2, request.customData3, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        /// <summary>
        /// Analytics Update Install
        /// POST /api/v1/QlmApi/AnalyticsUpdateInstall
        /// </summary>
        [HttpPost("AnalyticsUpdateInstall")]
        public IActionResult AnalyticsUpdateInstall([FromBody] _AnalyticsUpdateInstallRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // An update names the install with request.eInstallID first, then repeats the
            // add-install fields; note softwareVersion here has no e prefix, unlike the add
            // routes.
            QlmLicenseServiceRest.AnalyticsUpdateInstall(qlmContext, request.eInstallID, request.softwareVersion,
                request.osVersion, request.computerName, request.computerID, request.activationKey,
                request.computerKey, request.trial, request.productName, request.majorVersion,
                request.minorVersion, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        /// <summary>
        /// Analytics Update Install with custom data
        /// POST /api/v1/QlmApi/AnalyticsUpdateInstallEx
        /// </summary>
        [HttpPost("AnalyticsUpdateInstallEx")]
        public IActionResult AnalyticsUpdateInstallEx([FromBody] _AnalyticsUpdateInstallExRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // Update plus the three custom data fields, keeping the argument order of
            // AnalyticsUpdateInstall and appending the extras at the end.
            QlmLicenseServiceRest.AnalyticsUpdateInstallEx(qlmContext, request.eInstallID, request.softwareVersion,
                request.osVersion, request.computerName, request.computerID, request.activationKey,
                request.computerKey, request.trial, request.productName, request.majorVersion,
                request.minorVersion, request.customData1, request.customData2, request.customData3,
                out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        /// <summary>
        /// Analytics Remove Install
        /// POST /api/v1/QlmApi/RemoveInstall
        /// </summary>
        [HttpPost("RemoveInstall")]
        public IActionResult RemoveInstall([FromBody] _AnalyticsRemoveInstallRequest request)
        {
            // RemoveInstall is a second route onto AnalyticsRemoveInstall below, called directly
            // with the bound request.
            return AnalyticsRemoveInstall(request);
        }

        /// <summary>
        /// Analytics Update Last Accessed Date
        /// POST /api/v1/QlmApi/AnalyticsUpdateLastAccessedDate
        /// </summary>
        [HttpPost("AnalyticsUpdateLastAccessedDate")]
        public IActionResult AnalyticsUpdateLastAccessedDate([FromBody] _AnalyticsUpdateLastAccessedDateRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // Only the install ID is needed to touch the last accessed date; no other install data
            // is sent.
            QlmLicenseServiceRest.AnalyticsUpdateLastAccessedDate(qlmContext, request.eInstallID, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        /// <summary>
        /// Analytics Remove Install
        /// POST /api/v1/QlmApi/AnalyticsRemoveInstall
        /// </summary>
        [HttpPost("AnalyticsRemoveInstall")]
        public IActionResult AnalyticsRemoveInstall([FromBody] _AnalyticsRemoveInstallRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // The removal is addressed solely by request.eInstallID.
            QlmLicenseServiceRest.AnalyticsRemoveInstall(qlmContext, request.eInstallID, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        /// <summary>
        /// Analytics Get All Installs
        /// POST /api/v1/QlmApi/AnalyticsGetAllInstalls
        /// </summary>
        [HttpPost("AnalyticsGetAllInstalls")]
        public IActionResult AnalyticsGetAllInstalls([FromBody] _AnalyticsGetAllInstallsRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse = string.Empty;
            // This service method returns two strings through out parameters, so both locals are
            // filled by the call.
            string qlmResponse2;
            
            QlmLicenseService.AnalyticsGetAllInstalls(qlmContext, request.eFilter, out qlmResponse, out qlmResponse2);
            
            // Both strings go in order, first then second, into a two-element array for
            // WrapInQlmResponse, rather than being returned raw like the single-result actions.
            return WrapInQlmResponse(new[] { qlmResponse, qlmResponse2 });
        }

        /// <summary>
        /// Analytics Get Installs By Day
        /// POST /api/v1/QlmApi/AnalyticsGetInstallsByDay
        /// </summary>
        [HttpPost("AnalyticsGetInstallsByDay")]
        public IActionResult AnalyticsGetInstallsByDay([FromBody] _AnalyticsGetInstallsByDayRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse = string.Empty;
            string qlmResponse2;
            
            // Adds request.dateField next to the filter; the two out strings are combined the same
            // way as in AnalyticsGetAllInstalls.
            QlmLicenseService.AnalyticsGetInstallsByDay(qlmContext, request.eFilter, request.dateField, 
                out qlmResponse, out qlmResponse2);
            
            return WrapInQlmResponse(new[] { qlmResponse, qlmResponse2 });
        }

        /// <summary>
        /// Analytics Get Users Per Day
        /// POST /api/v1/QlmApi/AnalyticsGetUsersPerDay
        /// </summary>
        [HttpPost("AnalyticsGetUsersPerDay")]
        public IActionResult AnalyticsGetUsersPerDay([FromBody] _AnalyticsGetUsersPerDayRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse = string.Empty;
            string qlmResponse2;
            
            // Same argument and result shape as the installs-by-day route, calling the
            // users-per-day service method instead.
            QlmLicenseService.AnalyticsGetUsersPerDay(qlmContext, request.eFilter, request.dateField, 
                out qlmResponse, out qlmResponse2);
            
            // Reply is built as in the other two-result analytics routes: both strings in a fixed
            // two-element order.
            return WrapInQlmResponse(new[] { qlmResponse, qlmResponse2 });
        }

        /// <summary>
        /// Delete Install
        /// POST /api/v1/QlmApi/DeleteInstall
        /// </summary>
        [HttpPost("DeleteInstall")]
        public IActionResult DeleteInstall([FromBody] _DeleteInstallRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // The route is DeleteInstall but the service method is AnalyticsDeleteInstall; a
            // single install is chosen by request.eInstallID.
            QlmLicenseService.AnalyticsDeleteInstall(qlmContext, request.eInstallID, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        /// <summary>
        /// Delete Installs (batch)
        /// POST /api/v1/QlmApi/DeleteInstalls
        /// </summary>
        [HttpPost("DeleteInstalls")]
        public IActionResult DeleteInstalls([FromBody] _DeleteInstallsRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // The batch form selects installs by request.eFilter rather than by ID, so one call
            // can affect many records.
            QlmLicenseService.AnalyticsDeleteInstalls(qlmContext, request.eFilter, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        // ==================== Remote Log Event ====================

        /// <summary>
        /// Log a remote event
        /// POST /api/v1/QlmApi/RemoteLogEvent
        /// </summary>
        [HttpPost("RemoteLogEvent")]
        public IActionResult RemoteLogEvent([FromBody] _RemoteLogEventRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            
            // RemoteLogEvent returns no response string, so the action cannot tell from this call
            // alone whether the event was stored.
            QlmLicenseServiceRest.RemoteLogEvent(qlmContext, request.eSource, request.eventID, 
                request.type, request.category, request.details);
            
            // The reply is a fixed literal, sent whenever the call returns without throwing,
            // regardless of the event's contents.
            string qlmResponse = "<ZenvoTor><result>Event logged</result></ZenvoTor>";
            
            return Content(qlmResponse, "application/xml");
        }

        /// <summary>
        /// Test the web service connection
        /// GET or POST /api/v1/QlmApi/TestUrl
        /// </summary>
        [HttpGet("TestUrl")]
        [HttpPost("TestUrl")]
        public IActionResult TestUrl()
        {
            // Builds the context the same way as the other actions, so this route exercises the
            // connection string and context creation for the current request.
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // A request with no body, it reports only what the service returns for this context.
            // Useful to check the connection string and routing.
            QlmLicenseService.TestUrl(qlmContext, out qlmResponse);
            
            // The service has started the response with the query string: its text follows there.
            QlmLicenseServiceRest.HttpContextWrite(HttpContext, qlmResponse);
            // The text has already been written through HttpContextWrite, and EmptyResult adds
            // nothing, so that text is the whole body from this action.
            return new EmptyResult();
        }

        // ==================== Create Activation Keys ====================

        /// <summary>
        /// Create an activation key
        /// POST /api/v1/QlmApi/CreateActivationKey
        /// </summary>
        [HttpPost("CreateActivationKey")]
        public IActionResult CreateActivationKey([FromBody] _CreateActivationKeyRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // Request fields go in the order the service expects; request.features is forwarded as
            // bound, without the null-to-empty replacement that CreateOrder and
            // CreateActivationKeyWithExpiryDate apply.
            QlmLicenseService.CreateActivationKey(qlmContext, request.eEmail, request.productID, request.majorVersion,
                request.minorVersion, request.features, request.quantity, request.useMultipleActivationsKey,
                request.qlmVersion, request.vendor, request.userData1, request.affiliateID, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        /// <summary>
        /// Create an order
        /// POST /api/v1/QlmApi/CreateOrder
        /// </summary>
        [HttpPost("CreateOrder")]
        public IActionResult CreateOrder([FromBody] _CreateOrderRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // A null features array is replaced with an empty one before the call, so the service
            // never gets null there; the order-specific fields expiryDate, expiryDuration, orderID
            // and orderStatus follow affiliateID.
            QlmLicenseService.CreateOrder(qlmContext, request.eEmail, request.productID, request.majorVersion,
                request.minorVersion, request.features ?? Array.Empty<int>(), request.quantity,
                request.useMultipleActivationsKey, request.qlmVersion, request.vendor, request.userData1, 
                request.affiliateID, request.expiryDate, request.expiryDuration, request.orderID, 
                request.orderStatus, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        /// <summary>
        /// Create a computer-bound trial activation key
        /// POST /api/v1/QlmApi/CreateComputerBoundTrialKey
        /// </summary>
        [HttpPost("CreateComputerBoundTrialKey")]
        public IActionResult CreateComputerBoundTrialKey([FromBody] _CreateComputerBoundTrialKeyRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // The plain route passes String.Empty in the last slot before the out parameter, the
            // slot where the Ex route forwards request.qlmVersion.
            QlmLicenseService.CreateComputerBoundTrialKey(qlmContext, request.eComputerid, request.computerName,
                request.productID, request.majorVersion, request.minorVersion, request.email, request.features,
                request.affiliateID, request.userData1, String.Empty, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        /// <summary>
        /// Create a computer-bound trial activation key with QLM version
        /// POST /api/v1/QlmApi/CreateComputerBoundTrialKeyEx
        /// </summary>
        [HttpPost("CreateComputerBoundTrialKeyEx")]
        public IActionResult CreateComputerBoundTrialKeyEx([FromBody] _CreateComputerBoundTrialKeyExRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // Same call as CreateComputerBoundTrialKey except that request.qlmVersion fills the
            // final slot instead of an empty string.
            QlmLicenseService.CreateComputerBoundTrialKey(qlmContext, request.eComputerid, request.computerName,
                request.productID, request.majorVersion, request.minorVersion, request.email, request.features,
                request.affiliateID, request.userData1, request.qlmVersion, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        /// <summary>
        /// Create an activation key with expiry date (Ex4)
        /// POST /api/v1/QlmApi/CreateActivationKeyWithExpiryDateEx4
        /// </summary>
        [HttpPost("CreateActivationKeyWithExpiryDateEx4")]
        public IActionResult CreateActivationKeyWithExpiryDateEx4([FromBody] _CreateActivationKeyWithExpiryDateEx4Request request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // Ex4 forwards everything Ex3 does and appends request.licenseModel after generic.
            QlmLicenseService.CreateActivationKeyWithExpiryDateEx4(qlmContext, request.eEmail, request.productID,
                request.majorVersion, request.minorVersion, request.features, request.numKeysToCreate,
                request.quantity, request.numFloatingSeats, request.useMultipleActivationsKey, request.qlmVersion,
                request.vendor, request.userData1, request.affiliateID, request.expiryDate, request.expiryDuration,
                request.maintenance, request.generic, request.licenseModel, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        /// <summary>
        /// Create an activation key from QLM arguments
        /// POST /api/v1/QlmApi/CreateActivationKeyFromArgs
        /// </summary>
        [HttpPost("CreateActivationKeyFromArgs")]
        public IActionResult CreateActivationKeyFromArgs([FromBody] _CreateActivationKeyFromArgsRequest request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // Only the email and request.qlmArguments are forwarded; any other key settings must
            // travel inside the arguments value.
            QlmLicenseService.CreateActivationKeyFromArgs(qlmContext, request.eEmail, request.qlmArguments, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        /// <summary>
        /// Create an activation key with expiry date (Ex3)
        /// POST /api/v1/QlmApi/CreateActivationKeyWithExpiryDateEx3
        /// </summary>
        [HttpPost("CreateActivationKeyWithExpiryDateEx3")]
        public IActionResult CreateActivationKeyWithExpiryDateEx3([FromBody] _CreateActivationKeyWithExpiryDateEx3Request request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // Ex3 extends the Ex2 argument list with numKeysToCreate before quantity,
            // numFloatingSeats after it, and maintenance and generic after expiryDuration.
            QlmLicenseService.CreateActivationKeyWithExpiryDateEx3(qlmContext, request.eEmail, request.productID,
                request.majorVersion, request.minorVersion, request.features, request.numKeysToCreate,
                request.quantity, request.numFloatingSeats, request.useMultipleActivationsKey, request.qlmVersion,
                request.vendor, request.userData1, request.affiliateID, request.expiryDate, request.expiryDuration,
                request.maintenance, request.generic, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        /// <summary>
        /// Create an activation key with expiry date (Ex2)
        /// POST /api/v1/QlmApi/CreateActivationKeyWithExpiryDateEx2
        /// </summary>
        [HttpPost("CreateActivationKeyWithExpiryDateEx2")]
        public IActionResult CreateActivationKeyWithExpiryDateEx2([FromBody] _CreateActivationKeyWithExpiryDateEx2Request request)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // Ex2 takes the same thirteen inputs as the plain expiry-date route but forwards
            // request.features as bound, with no null replacement.
            QlmLicenseService.CreateActivationKeyWithExpiryDateEx2(qlmContext, request.eEmail, request.productID,
                request.majorVersion, request.minorVersion, request.features, request.quantity,
                request.useMultipleActivationsKey, request.qlmVersion, request.vendor, request.userData1,
                request.affiliateID, request.expiryDate, request.expiryDuration, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }

        /// <summary>
        /// Create an activation key with expiry date
        /// POST /api/v1/QlmApi/CreateActivationKeyWithExpiryDate
        /// </summary>
        [HttpPost("CreateActivationKeyWithExpiryDate")]
        public IActionResult CreateActivationKeyWithExpiryDate([FromBody] _CreateActivationKeyWithExpiryDateRequest request)
        {
            // The action only unpacks the request into the private core method; a null features
            // array becomes an empty one on the way.
            return CreateActivationKeyWithExpiryDateCore(request.eEmail, request.productID, request.majorVersion,
                request.minorVersion, request.features ?? Array.Empty<int>(), request.quantity,
                request.useMultipleActivationsKey, request.qlmVersion, request.vendor, request.userData1, 
                request.affiliateID, request.expiryDate, request.expiryDuration);
        }

        /// <summary>
        /// Taking plain parameters instead of a request object lets the core method be called with
        /// values from any source; it is private, so it is not an action of its own.
        /// </summary>
        private IActionResult CreateActivationKeyWithExpiryDateCore(string eEmail, int productID, int majorVersion,
            int minorVersion, int[] features, int quantity, bool useMultipleActivationsKey, string qlmVersion,
            string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration)
        {
            var webServicePath = QlmLicenseServiceRest.GetConnectionString();
            var qlmContext = new QlmContext(webServicePath, HttpContext);
            string qlmResponse;
            
            // The thirteen values pass straight to the service in the same order they arrived in,
            // then the out string is returned as XML like the other single-result actions.
            QlmLicenseService.CreateActivationKeyWithExpiryDate(qlmContext, eEmail, productID, majorVersion,
                minorVersion, features, quantity, useMultipleActivationsKey, qlmVersion, vendor, userData1, 
                affiliateID, expiryDate, expiryDuration, out qlmResponse);
            
            return Content(qlmResponse, "application/xml");
        }
    }
}
