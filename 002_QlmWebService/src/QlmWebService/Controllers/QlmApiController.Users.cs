/*
 * Exposes customer, license validation, subscription, maintenance and reporting operations as
 * routes on the partial QlmApiController. Every action follows the same steps: fetch the
 * connection string, wrap it with the current HttpContext in a new QlmContext, then call one
 * static method on QlmLicenseService or QlmLicenseServiceRest. Actions bound to a JSON body
 * receive XML through an out parameter and send it back as application/xml. The parameterless
 * actions accept both GET and POST, pass nothing but the context and return EmptyResult, so the
 * body comes from whatever the called method writes on the response. A few reporting actions
 * instead return text or wrapped results through helpers defined elsewhere in the class. No state
 * is kept between requests.
 */
using System.Xml.Serialization;
using System.Security.Cryptography;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Routing;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Configuration;
using System.Collections.Specialized;

namespace QlmWebService.Controllers
{
    public partial class QlmApiController : ControllerBase
    {
        // -----------------------------------------------------------------
        // Customer management
        // -----------------------------------------------------------------

        [HttpPost("AddUserEx2")]
        public IActionResult AddUserEx2([FromBody] _AddUserEx2Request request)
        {
            // The connection string is fetched again on every call rather than held in a field, so
            // the controller keeps no state of its own between requests.
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            // This two-argument constructor sets no RequestSource; the body-bound actions all use
            // it, while most parameterless actions pass HttpMethod_Get or HttpMethod_Update
            // explicitly.
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext);
            // Declared without a value; the out parameter of the call below guarantees it is
            // assigned before Content reads it.
            string xml;
            // Forwards request.privacyConsent and a fixed -1 as the last argument before the out
            // value; AddUserEx calls the same service method but sends false in the consent slot.
            QlmLicenseServer.QlmLicenseService.AddUserEx(context,
                request.customerName, request.eCustomerEmail, request.customerPhone, request.customerFax,
                request.customerMobile, request.customerCompany, request.customerAddress1, request.customerAddress2,
                request.customerCity, request.customerState, request.customerZip, request.customerCountry,
                request.customerIP, request.customerNotes, request.includeInMailList, request.affiliateID,
                request.privacyConsent, request.updateIfExists, -1, out xml);

            // The XML produced by the service is returned unchanged as the body with the fixed
            // application/xml type; nothing here inspects it or changes the status code.
            return Content(xml, "application/xml");
        }

        /// <summary>
        /// Same service call as AddUserEx2, except that false is always sent where AddUserEx2
        /// forwards the caller's privacyConsent value.
        /// </summary>
        [HttpPost("AddUserEx")]
        public IActionResult AddUserEx([FromBody] _AddUserExRequest request)
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext);
            string xml;
            QlmLicenseServer.QlmLicenseService.AddUserEx(context,
                request.customerName, request.eCustomerEmail, request.customerPhone, request.customerFax,
                request.customerMobile, request.customerCompany, request.customerAddress1, request.customerAddress2,
                request.customerCity, request.customerState, request.customerZip, request.customerCountry,
                request.customerIP, request.customerNotes, request.includeInMailList, request.affiliateID,
                false, request.updateIfExists, -1, out xml);

            return Content(xml, "application/xml");
        }

        /// <summary>
        /// Calls the shorter AddUser service method, which receives no affiliateID, privacy
        /// consent, updateIfExists flag or trailing -1.
        /// </summary>
        [HttpPost("AddUser")]
        public IActionResult AddUser([FromBody] _AddUserRequest request)
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext);
            string xml;
            QlmLicenseServer.QlmLicenseService.AddUser(context,
                request.customerName, request.eCustomerEmail, request.customerPhone, request.customerFax,
                request.customerMobile, request.customerCompany, request.customerAddress1, request.customerAddress2,
                request.customerCity, request.customerState, request.customerZip, request.customerCountry,
                request.customerIP, request.customerNotes, request.includeInMailList, out xml);

            return Content(xml, "application/xml");
        }

        /// <summary>
        /// Sends ePreviousEmail ahead of customerEmail, so the service receives both an earlier and
        /// a current email value in one call.
        /// </summary>
        [HttpPost("UpdateUser")]
        public IActionResult UpdateUser([FromBody] _UpdateUserRequest request)
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext);
            string xml;
            // This is the only update action that calls QlmLicenseService; the Ex variants below
            // all go through QlmLicenseServiceRest.
            QlmLicenseServer.QlmLicenseService.UpdateUser(context,
                request.ePreviousEmail, request.customerName, request.customerEmail, request.customerPhone,
                request.customerFax, request.customerMobile, request.customerCompany, request.customerAddress1,
                request.customerAddress2, request.customerCity, request.customerState, request.customerZip,
                request.customerCountry, request.customerIP, request.customerNotes, request.includeInMailList, out xml);

            return Content(xml, "application/xml");
        }

        /// <summary>
        /// Differs from UpdateUser by also forwarding affiliateID, and by calling
        /// QlmLicenseServiceRest.UpdateUserEx.
        /// </summary>
        [HttpPost("UpdateUserEx")]
        public IActionResult UpdateUserEx([FromBody] _UpdateUserExRequest request)
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext);
            string xml;
            QlmRestService.QlmLicenseServiceRest.UpdateUserEx(context,
                request.ePreviousEmail, request.customerName, request.customerEmail, request.customerPhone,
                request.customerFax, request.customerMobile, request.customerCompany, request.customerAddress1,
                request.customerAddress2, request.customerCity, request.customerState, request.customerZip,
                request.customerCountry, request.customerIP, request.customerNotes, request.includeInMailList,
                request.affiliateID, out xml);

            return Content(xml, "application/xml");
        }

        /// <summary>
        /// Route and service names are offset here: the UpdateUserEx2 route calls the UpdateUserEx3
        /// service method.
        /// </summary>
        [HttpPost("UpdateUserEx2")]
        public IActionResult UpdateUserEx2([FromBody] _UpdateUserEx2Request request)
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext);
            string xml;
            // Passes -1 in the slot where the UpdateUserEx3 route forwards request.organizationID,
            // so this route never sends a caller-chosen organization.
            QlmRestService.QlmLicenseServiceRest.UpdateUserEx3(context,
                request.ePreviousEmail, request.customerName, request.customerEmail, request.customerPhone,
                request.customerFax, request.customerMobile, request.customerCompany, request.customerAddress1,
                request.customerAddress2, request.customerCity, request.customerState, request.customerZip,
                request.customerCountry, request.customerIP, request.customerNotes, request.includeInMailList,
                request.affiliateID, request.privacyConsent, -1, out xml);

            return Content(xml, "application/xml");
        }

        [HttpPost("UpdateUserEx3")]
        public IActionResult UpdateUserEx3([FromBody] _UpdateUserEx3Request request)
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext);
            string xml;
            // Same service method as UpdateUserEx2, but organizationID comes from the request body
            // instead of the fixed -1.
            QlmRestService.QlmLicenseServiceRest.UpdateUserEx3(context,
                request.ePreviousEmail, request.customerName, request.customerEmail, request.customerPhone,
                request.customerFax, request.customerMobile, request.customerCompany, request.customerAddress1,
                request.customerAddress2, request.customerCity, request.customerState, request.customerZip,
                request.customerCountry, request.customerIP, request.customerNotes, request.includeInMailList,
                request.affiliateID, request.privacyConsent, request.organizationID, out xml);

            return Content(xml, "application/xml");
        }

        [HttpPost("UpdateUserEx4")]
        public IActionResult UpdateUserEx4([FromBody] _UpdateUserEx4Request request)
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext);
            string xml;
            // Unlike the other update actions, every customer field travels in the single
            // customerInfo object instead of as separate arguments.
            QlmRestService.QlmLicenseServiceRest.UpdateUserEx4(context,
                request.ePreviousEmail, request.customerInfo, out xml);

            return Content(xml, "application/xml");
        }

        /// <summary>
        /// Both verbs map to the same action, and the action reads no bound parameters, so any
        /// input the service uses has to come from the request through the context.
        /// </summary>
        [HttpGet("UpdateUserInformation")]
        [HttpPost("UpdateUserInformation")]
        public IActionResult UpdateUserInformation()
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            // HttpMethod_Update is chosen by the action, not by the verb used, so a GET and a POST
            // to this route build the same kind of context.
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext, QlmServerHelper.QlmContext.RequestSource.HttpMethod_Update);
            QlmRestService.QlmLicenseServiceRest.UpdateUserInformation(context);
            // EmptyResult writes no body of its own, so the client receives whatever the called
            // method wrote to the response through the context.
            return new EmptyResult();
        }

        [HttpGet("SubscribeToMailListHttp")]
        [HttpPost("SubscribeToMailListHttp")]
        public IActionResult SubscribeToMailListHttp()
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            // Passes HttpMethod_Get, unlike UpdateUserInformation above, even though this route
            // also answers POST requests.
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext, QlmServerHelper.QlmContext.RequestSource.HttpMethod_Get);
            QlmRestService.QlmLicenseServiceRest.SubscribeToMailListHttp(context);
            return new EmptyResult();
        }

        [HttpGet("DisableMaintenancePlanNotificationHttp")]
        [HttpPost("DisableMaintenancePlanNotificationHttp")]
        public IActionResult DisableMaintenancePlanNotificationHttp()
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext, QlmServerHelper.QlmContext.RequestSource.HttpMethod_Update);
            // Calls QlmLicenseService rather than QlmLicenseServiceRest, with an HttpMethod_Update
            // context.
            QlmLicenseServer.QlmLicenseService.DisableMaintenancePlanNotificationHttp(context);
            return new EmptyResult();
        }

        [HttpGet("UpgradeLicense")]
        [HttpPost("UpgradeLicense")]
        public IActionResult UpgradeLicense()
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext, QlmServerHelper.QlmContext.RequestSource.HttpMethod_Update);
            // HttpMethod_Update context; the reply body is left to the called method, as with the
            // other parameterless actions.
            QlmRestService.QlmLicenseServiceRest.UpgradeLicense(context);
            return new EmptyResult();
        }

        [HttpGet("UpdateLicenseHttp")]
        [HttpPost("UpdateLicenseHttp")]
        public IActionResult UpdateLicenseHttp()
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext, QlmServerHelper.QlmContext.RequestSource.HttpMethod_Update);
            QlmRestService.QlmLicenseServiceRest.UpdateLicenseHttp(context);
            return new EmptyResult();
        }

        // -----------------------------------------------------------------
        // License validation
        // -----------------------------------------------------------------

        [HttpPost("ValidateLicenseKey")]
        public IActionResult ValidateLicenseKey([FromBody] _ValidateLicenseKeyRequest request)
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext);
            string xml;
            // Passes string.Empty in the seventh slot, where ValidateLicenseKeyEx2 forwards
            // request.aLogUserData1.
            QlmLicenseServer.QlmLicenseService.ValidateLicenseKey(context,
                request.activationKey, request.computerKey, request.computerID, request.computerName,
                request.qlmVersion, request.userData1, string.Empty, request.affiliateID, request.email, out xml);

            return Content(xml, "application/xml");
        }

        [HttpPost("ValidateLicenseKeyEx")]
        public IActionResult ValidateLicenseKeyEx([FromBody] _ValidateLicenseKeyExRequest request)
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext);
            string xml;
            // Adds product and version fields plus the oaep and sign values, and always sends
            // EComputerType.None as the computer type.
            QlmLicenseServer.QlmLicenseService.ValidateLicenseKeyEx(context,
                request.activationKey, request.computerKey, request.computerID, request.computerName,
                request.qlmVersion, request.userData1, string.Empty, request.affiliateID, request.email,
                request.productID, request.majorVersion, request.minorVersion, request.oaep, request.sign,
                QlmAspService.EComputerType.None, out xml);

            return Content(xml, "application/xml");
        }

        [HttpPost("ValidateLicenseKeyEx2")]
        public IActionResult ValidateLicenseKeyEx2([FromBody] _ValidateLicenseKeyExRequest2 request)
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext);
            string xml;
            // Calls the same ValidateLicenseKeyEx service method as the route above; the only
            // difference is that request.aLogUserData1 replaces the empty string.
            QlmLicenseServer.QlmLicenseService.ValidateLicenseKeyEx(context,
                request.activationKey, request.computerKey, request.computerID, request.computerName,
                request.qlmVersion, request.userData1, request.aLogUserData1, request.affiliateID, request.email,
                request.productID, request.majorVersion, request.minorVersion, request.oaep, request.sign,
                QlmAspService.EComputerType.None, out xml);

            return Content(xml, "application/xml");
        }

        [HttpPost("GetLicenseFile")]
        public IActionResult GetLicenseFile([FromBody] _GetLicenseFileRequest request)
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext);
            string xml;
            // Calls the ValidateLicenseKeyEx2 service method with an empty computer name, empty
            // user, affiliate and email values, false, and EComputerType.None. The QLM version is
            // not taken from the caller: GetServerQlmVersion is evaluated with the same context as
            // an argument before the validation call runs.
            QlmLicenseServer.QlmLicenseService.ValidateLicenseKeyEx2(context,
                request.activationKey, request.computerKey, request.computerID, string.Empty,
                QlmRestService.QlmLicenseServiceRest.GetServerQlmVersion(context), string.Empty, string.Empty,
                string.Empty, string.Empty, request.productID, request.majorVersion, request.minorVersion,
                request.oaep, request.sign, false, QlmAspService.EComputerType.None, out xml);

            // The body is the validation XML from the call above, returned with the same
            // application/xml type as the other validation routes.
            return Content(xml, "application/xml");
        }

        [HttpGet("ValidateLicenseHttp")]
        [HttpPost("ValidateLicenseHttp")]
        public IActionResult ValidateLicenseHttp()
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            // HttpMethod_Get context; as with the other parameterless routes, the result reaches
            // the client only through what the called method writes.
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext, QlmServerHelper.QlmContext.RequestSource.HttpMethod_Get);
            QlmRestService.QlmLicenseServiceRest.ValidateLicenseHttp(context);
            return new EmptyResult();
        }

        [HttpGet("ValidateLicense")]
        [HttpPost("ValidateLicense")]
        public IActionResult ValidateLicense()
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext, QlmServerHelper.QlmContext.RequestSource.HttpMethod_Get);
            // Unlike ValidateLicenseHttp, this route goes to QlmLicenseService.ValidateLicense.
            QlmLicenseServer.QlmLicenseService.ValidateLicense(context);
            return new EmptyResult();
        }

        [HttpGet("GetLicenseFileHttp")]
        [HttpPost("GetLicenseFileHttp")]
        public IActionResult GetLicenseFileHttp()
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext, QlmServerHelper.QlmContext.RequestSource.HttpMethod_Get);
            QlmRestService.QlmLicenseServiceRest.GetLicenseFileHttp(context);
            return new EmptyResult();
        }

        [HttpGet("ActivateKey")]
        [HttpPost("ActivateKey")]
        public IActionResult ActivateKey()
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext, QlmServerHelper.QlmContext.RequestSource.HttpMethod_Get);
            // The second argument is fixed to true for every request on this route.
            QlmRestService.QlmLicenseServiceRest.ActivateKey(context, true);
            return new EmptyResult();
        }

        // -----------------------------------------------------------------
        // Subscription management
        // -----------------------------------------------------------------

        [HttpPost("RenewSubscription")]
        public IActionResult RenewSubscription([FromBody] _RenewSubscriptionRequest request)
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext);
            string xml;
            // Sends -1 for quantity, false for floating and empty strings for product properties
            // and QLM version; the Ex routes below fill these slots from the body.
            QlmLicenseServer.QlmLicenseService.RenewSubscription(context,
                request.eActivationKey, request.expiryDate, -1, false, string.Empty, string.Empty, out xml);

            return Content(xml, "application/xml");
        }

        [HttpPost("RenewSubscriptionEx")]
        public IActionResult RenewSubscriptionEx([FromBody] _RenewSubscriptionExRequest request)
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext);
            string xml;
            // Forwards quantity, floating and productProperties, but still sends an empty QLM
            // version.
            QlmLicenseServer.QlmLicenseService.RenewSubscription(context,
                request.eActivationKey, request.expiryDate, request.quantity, request.floating,
                request.productProperties, string.Empty, out xml);

            return Content(xml, "application/xml");
        }

        [HttpPost("RenewSubscriptionEx2")]
        public IActionResult RenewSubscriptionEx2([FromBody] _RenewSubscriptionEx2Request request)
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext);
            string xml;
            // All three RenewSubscription routes share one service method; this one forwards every
            // field, including qlmVersion.
            QlmLicenseServer.QlmLicenseService.RenewSubscription(context,
                request.eActivationKey, request.expiryDate, request.quantity, request.floating,
                request.productProperties, request.qlmVersion, out xml);

            return Content(xml, "application/xml");
        }

        [HttpGet("RenewSubscriptionHttp")]
        [HttpPost("RenewSubscriptionHttp")]
        public IActionResult RenewSubscriptionHttp()
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext, QlmServerHelper.QlmContext.RequestSource.HttpMethod_Update);
            string xml = string.Empty;
            // Passes true and an HttpMethod_Update context; the reply sent to the client is
            // EmptyResult below, not the xml value.
            QlmRestService.QlmLicenseServiceRest.RenewSubscriptionHttp(context, true, out xml);
            return new EmptyResult();
        }

        [HttpGet("RenewMaintenancePlan")]
        [HttpPost("RenewMaintenancePlan")]
        public IActionResult RenewMaintenancePlan()
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext, QlmServerHelper.QlmContext.RequestSource.HttpMethod_Update);
            // HttpMethod_Update context; the body is left to the called method.
            QlmRestService.QlmLicenseServiceRest.RenewMaintenancePlan(context);
            return new EmptyResult();
        }

        // -----------------------------------------------------------------
        // Web hook handler
        // -----------------------------------------------------------------

        [HttpGet("QlmWebHookHandler")]
        [HttpPost("QlmWebHookHandler")]
        public IActionResult QlmWebHookHandler()
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            // Uses the two-argument constructor with no RequestSource, unlike most parameterless
            // routes, which pass HttpMethod_Get or HttpMethod_Update.
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext);
            QlmLicenseServer.QlmLicenseService.QlmWebHookHandler(context);
            return new EmptyResult();
        }

        // -----------------------------------------------------------------
        // License and maintenance
        // -----------------------------------------------------------------

        [HttpGet("EnableMaintenancePlan")]
        [HttpPost("EnableMaintenancePlan")]
        public IActionResult EnableMaintenancePlan()
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext, QlmServerHelper.QlmContext.RequestSource.HttpMethod_Update);
            // HttpMethod_Update context, as with the other actions that change maintenance plan
            // state here.
            QlmRestService.QlmLicenseServiceRest.EnableMaintenancePlan(context);
            return new EmptyResult();
        }

        [HttpGet("ReleaseLicenseHttp")]
        [HttpPost("ReleaseLicenseHttp")]
        public IActionResult ReleaseLicenseHttp()
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext, QlmServerHelper.QlmContext.RequestSource.HttpMethod_Update);
            // The second argument is always true on this route.
            QlmRestService.QlmLicenseServiceRest.ReleaseLicenseHttp(context, true);
            return new EmptyResult();
        }

        [HttpGet("RevokeLicenseHttp")]
        [HttpPost("RevokeLicenseHttp")]
        public IActionResult RevokeLicenseHttp()
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext, QlmServerHelper.QlmContext.RequestSource.HttpMethod_Update);
            // HttpMethod_Update context; nothing is returned from the call, so the body comes only
            // from the called method.
            QlmRestService.QlmLicenseServiceRest.RevokeLicenseHttp(context);
            return new EmptyResult();
        }

        [HttpGet("GetLatestVersionHttp")]
        [HttpPost("GetLatestVersionHttp")]
        public IActionResult GetLatestVersionHttp()
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext, QlmServerHelper.QlmContext.RequestSource.HttpMethod_Get);
            // HttpMethod_Get context with the second argument fixed to true;
            // GetLatestEligibleVersionHttp below follows the same pattern.
            QlmRestService.QlmLicenseServiceRest.GetLatestVersionHttp(context, true);
            return new EmptyResult();
        }

        [HttpGet("GetLatestEligibleVersionHttp")]
        [HttpPost("GetLatestEligibleVersionHttp")]
        public IActionResult GetLatestEligibleVersionHttp()
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext, QlmServerHelper.QlmContext.RequestSource.HttpMethod_Get);
            // Same shape as GetLatestVersionHttp: HttpMethod_Get context and a fixed true.
            QlmRestService.QlmLicenseServiceRest.GetLatestEligibleVersionHttp(context, true);
            return new EmptyResult();
        }

        [HttpGet("GetRecentOrdersHttp")]
        [HttpPost("GetRecentOrdersHttp")]
        public IActionResult GetRecentOrdersHttp()
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            // No RequestSource is passed, the same as GetAnalyticsInstallsHttp and the reporting
            // routes that follow.
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext);
            QlmRestService.QlmLicenseServiceRest.GetRecentOrdersHttp(context);
            return new EmptyResult();
        }

        [HttpGet("GetAnalyticsInstallsHttp")]
        [HttpPost("GetAnalyticsInstallsHttp")]
        public IActionResult GetAnalyticsInstallsHttp()
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext);
            // Default context; the body is left to the called method.
            QlmRestService.QlmLicenseServiceRest.GetAnalyticsInstallsHttp(context);
            return new EmptyResult();
        }

        [HttpGet("GetLicensesHttp")]
        [HttpPost("GetLicensesHttp")]
        public IActionResult GetLicensesHttp()
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext);
            // Unlike the other parameterless routes, this call returns its output as a string, so
            // the controller decides below whether to send it; the second argument is always
            // false.
            var xml = QlmRestService.QlmLicenseServiceRest.GetLicensesHttp(context, false);
            // Null, empty or whitespace-only output gives an empty body. It is logged at level 5,
            // while a non-empty result is logged at level 10 with its character count. (An error reply the
            // handler has written itself stands too.)
            if (string.IsNullOrWhiteSpace(xml) || this.HttpContext.Response.HasStarted)
            {
                QlmRestService.QlmLicenseServiceRest.LogEvent(context, "QlmApiController", 5,
                    QlmLicenseLib.QlmEventType.Information, "QlmApiController", string.Empty, "returning empty response");
                return new EmptyResult();
            }

            QlmRestService.QlmLicenseServiceRest.LogEvent(context, "QlmApiController", 10,
                QlmLicenseLib.QlmEventType.Information, "QlmApiController", string.Empty, "returning " + xml.Length + " characters");
            // The content type comes from ValidateContent applied to the text, not from the fixed
            // application/xml used by the body-bound routes.
            return Content(xml, ValidateContent(xml));
        }

        [HttpGet("GetActivationLogHttp")]
        [HttpPost("GetActivationLogHttp")]
        public IActionResult GetActivationLogHttp()
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext);
            // Returns the log as a string, handled the same way as GetLicensesHttp above.
            var xml = QlmRestService.QlmLicenseServiceRest.GetActivationLogHttp(context);
            // Once Response.HasStarted is true the headers are already sent, and a ContentResult
            // could no longer set its content type or write a body, so the EmptyResult branch
            // leaves any reply that was already started as it is.
            if (string.IsNullOrWhiteSpace(xml) || this.HttpContext.Response.HasStarted)
            {
                // Level 5 marks the empty case and level 10 the normal one, matching
                // GetLicensesHttp.
                QlmRestService.QlmLicenseServiceRest.LogEvent(context, "QlmApiController", 5,
                    QlmLicenseLib.QlmEventType.Information, "QlmApiController", string.Empty, "returning empty response");
                return new EmptyResult();
            }

            QlmRestService.QlmLicenseServiceRest.LogEvent(context, "QlmApiController", 10,
                QlmLicenseLib.QlmEventType.Information, "QlmApiController", string.Empty, "returning " + xml.Length + " characters");
            // The content type is chosen from the text by ValidateContent, as in GetLicensesHttp.
            return Content(xml, ValidateContent(xml));
        }

        [HttpGet("RetrieveActivationKeyHttp")]
        [HttpPost("RetrieveActivationKeyHttp")]
        public IActionResult RetrieveActivationKeyHttp()
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext, QlmServerHelper.QlmContext.RequestSource.HttpMethod_Get);
            // HttpMethod_Get context; the body is whatever the called method writes.
            QlmRestService.QlmLicenseServiceRest.RetrieveActivationKeyHttp(context);
            return new EmptyResult();
        }

        // -----------------------------------------------------------------
        // Activation log and systems
        // -----------------------------------------------------------------

        [HttpPost("GetActivationLog")]
        public IActionResult GetActivationLog([FromBody] _GetActivationLogRequest request)
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext);
            // Initialized because C# requires a definite value before a variable is passed by ref;
            // if the service leaves it alone, the empty string is what gets wrapped.
            var xml = string.Empty;
            string error;
            // The log comes back through the ref xml value and any message through the out error
            // value; both are wrapped together below.
            QlmRestService.QlmLicenseServiceRest.GetActivationLog(context, request.eActivationKey, ref xml, out error);
            // The helper receives the values by position: the XML at index 0 and the error at
            // index 1.
            return WrapInQlmResponse(new string[] { xml, error });
        }

        [HttpPost("GetActivatedSystems")]
        public IActionResult GetActivatedSystems([FromBody] _GetActivatedSystemsRequest request)
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext);
            var xml = string.Empty;
            string error;
            // Same ref/out pattern and wrapping order as GetActivationLog, with the activated
            // systems in place of the log.
            QlmRestService.QlmLicenseServiceRest.GetActivatedSystems(context, request.eActivationKey, ref xml, out error);
            return WrapInQlmResponse(new string[] { xml, error });
        }

        [HttpPost("GetGenericEmailProviders")]
        public IActionResult GetGenericEmailProviders([FromBody] _EmptyRequest request)
        {
            var strConn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(strConn, this.HttpContext);
            // Created before the call because it is passed by ref; if the service adds nothing, an
            // empty collection is what gets wrapped.
            StringCollection domains = new StringCollection();
            string error;
            QlmRestService.QlmLicenseServiceRest.GetGenericEmailProviders(context, ref domains, out error);
            // "GenericEmailProviders" is the name handed to the helper along with the collected
            // domains and the error text.
            return WrapStringCollectionResponse("GenericEmailProviders", domains, error);
        }
    }
}
