/*
 * Exposes a set of POST endpoints on the QlmApiController partial class, plus one endpoint that
 * answers both GET and POST. Each POST endpoint takes a JSON request body and forwards its fields
 * to a static QlmLicenseService operation. Each POST action follows the same sequence: read the
 * connection string from QlmLicenseServiceRest, combine it with the current HttpContext in a new
 * QlmContext, call the service, and return the string the service writes to its out parameter as
 * an application/xml response. The controller keeps no fields of its own here; every action builds
 * its own context, so the actions do not depend on call order. GetUrlForServiceHttp differs: it
 * takes no body and lets the REST service produce the response.
 */
using System;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QlmLicenseLib;
using QlmLicenseServer;
using QlmServerHelper;
using QlmServerUtils;
using System.Runtime.Loader;
using System.Xml.Serialization;
using System.Xml.XPath;


namespace QlmWebService.Controllers
{
    public partial class QlmApiController : ControllerBase
    {
        /******************************* HTTP POST *********************************/

        [HttpPost("GetDashboardLicenseInfo")]
        public IActionResult GetDashboardLicenseInfo([FromBody] _GetDashboardLicenseInfoRequest request)
        {
            // The connection string is fetched on every call rather than held by the controller,
            // so each request uses whatever QlmLicenseServiceRest returns at that moment.
            var conn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            // The context pairs the data source with the live HttpContext, so the service call
            // receives both the connection and the current request.
            QlmContext ctx = new QlmContext(conn, HttpContext);
            string retVal;

            // String.Empty fills the affiliate argument, so this is the no-affiliate form of the
            // same service call that GetDashboardLicenseInfoEx makes with request.affiliateID.
            QlmLicenseService.GetDashboardLicenseInfo(ctx,
                                                      request.eActivationKey,
                                                      request.computerKey,
                                                      request.computerID,
                                                      String.Empty,
                                                      out retVal);
            // The service's output string is returned verbatim as XML. The controller neither
            // inspects nor reshapes it, so whatever the service placed in retVal, including any
            // error text, is the whole response body.
            return Content(retVal, "application/xml");
        }


        /// <summary>
        /// Same operation as GetDashboardLicenseInfo, but it binds the Ex request type, which
        /// carries an affiliateID.
        /// </summary>
        [HttpPost("GetDashboardLicenseInfoEx")]
        public IActionResult GetDashboardLicenseInfoEx([FromBody] _GetDashboardLicenseInfoExRequest request)
        {
            var conn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(conn, HttpContext);
            string retVal;

            // Calls the same QlmLicenseService.GetDashboardLicenseInfo method as the non-Ex
            // action. The only difference is that the affiliate value comes from the body instead
            // of String.Empty.
            QlmLicenseService.GetDashboardLicenseInfo(ctx,
                                                      request.eActivationKey,
                                                      request.computerKey,
                                                      request.computerID,
                                                      request.affiliateID,
                                                      out retVal);
            return Content(retVal, "application/xml");
        }

        [HttpPost("GetNonInstalledOrdersCount")]
        public IActionResult GetNonInstalledOrdersCount([FromBody] _GetNonInstalledOrdersCountRequest request)
        {
            var conn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(conn, HttpContext);
            string retVal;

            // The license model and the date range go to the service unchanged. No parsing or
            // range check on minDate and maxDate is done in this action.
            QlmLicenseService.GetNonInstalledOrdersCount(ctx,
                                                        request.licenseModel,
                                                        request.minDate,
                                                        request.maxDate,
                                                        out retVal);
            return Content(retVal, "application/xml");
        }

        [HttpPost("GetNonInstalledOrdersCountEx")]
        public IActionResult GetNonInstalledOrdersCountEx([FromBody] _GetNonInstalledOrdersCountExRequest request)
        {
            var conn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(conn, HttpContext);
            string retVal;

            // The Ex variant replaces the separate licenseModel, minDate and maxDate arguments
            // with a single eFilter value. It calls a distinct service method,
            // GetNonInstalledOrdersCountEx.
            QlmLicenseService.GetNonInstalledOrdersCountEx(ctx, request.eFilter, out retVal);
            return Content(retVal, "application/xml");
        }

        [HttpPost("CheckOutForOfflineUsage")]
        public IActionResult CheckOutForOfflineUsage([FromBody] _CheckOutForOfflineUsageRequest request)
        {
            var conn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(conn, HttpContext);
            string retVal;

            // The offline expiry date from the body is forwarded as is, together with the
            // activation key and computer ID it applies to.
            QlmLicenseService.CheckOutForOfflineUsage(ctx,
                                                     request.eActivationKey,
                                                     request.computerID,
                                                     request.offlineExpiryDate,
                                                     out retVal);
            return Content(retVal, "application/xml");
        }

        [HttpPost("LogToAuditTrail")]
        public IActionResult LogToAuditTrail([FromBody] _LogToAuditTrailRequest request)
        {
            var conn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(conn, HttpContext);
            string retVal;

            // Category, description, owner and event ID are passed through in that order. The
            // result string from the service is the only response content.
            QlmLicenseService.LogToAuditTrail(ctx,
                                              request.eEventCategory,
                                              request.eventDescription,
                                              request.eventOwner,
                                              request.eventID,
                                              out retVal);
            return Content(retVal, "application/xml");
        }

        [HttpPost("AddLicenseSettingsTemplate")]
        public IActionResult AddLicenseSettingsTemplate([FromBody] _AddLicenseSettingsTemplateRequest request)
        {
            var conn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(conn, HttpContext);
            string retVal;

            // The template payload in licenseInfoXml is forwarded as a plain string. This action
            // neither parses nor validates the XML.
            QlmLicenseService.AddLicenseSettingsTemplate(ctx,
                                                        request.eTemplateName,
                                                        request.templateCategory,
                                                        request.licenseInfoXml,
                                                        out retVal);
            return Content(retVal, "application/xml");
        }

        [HttpPost("DeleteLicenseSettingsTemplate")]
        public IActionResult DeleteLicenseSettingsTemplate([FromBody] _DeleteLicenseSettingsTemplateRequest request)
        {
            var conn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(conn, HttpContext);
            string retVal;

            // Both the name and the numeric templateID are sent to the service. The controller
            // does not choose between them when identifying the template to delete.
            QlmLicenseService.DeleteLicenseSettingsTemplate(ctx,
                                                            request.eTemplateName,
                                                            request.templateID,
                                                            out retVal);
            return Content(retVal, "application/xml");
        }   


        [HttpPost("UpdateLicenseSettingsTemplate")]
        public IActionResult UpdateLicenseSettingsTemplate([FromBody] _UpdateLicenseSettingsTemplateRequest request)
        {
            var conn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(conn, HttpContext);
            string retVal;

            // Takes the same values as AddLicenseSettingsTemplate plus templateID. Its request
            // type _UpdateLicenseSettingsTemplateRequest is therefore
            // _AddLicenseSettingsTemplateRequest with that one extra member.
            QlmLicenseService.UpdateLicenseSettingsTemplate(ctx,
                                                            request.eTemplateName,
                                                            request.templateID,
                                                            request.templateCategory,
                                                            request.licenseInfoXml,
                                                            out retVal);
            return Content(retVal, "application/xml");
        }

        [HttpPost("UploadComputerProperties")]
        public IActionResult UploadComputerProperties([FromBody] _UploadComputerPropertiesRequest request)
        {
            var conn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(conn, HttpContext);
            string retVal;

            // The whole properties document arrives as one string field, ePropertiesXml, and is
            // handed to the service unchanged.
            QlmLicenseService.UploadComputerProperties(ctx,
                                                       request.ePropertiesXml,
                                                       out retVal);
            return Content(retVal, "application/xml");
        }

        [HttpPost("AnalyticsDeleteInstall2")]
        public IActionResult AnalyticsDeleteInstall2([FromBody] _AnalyticsDeleteInstallRequest request)
        {
            var conn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(conn, HttpContext);
            string retVal;

            // The route is AnalyticsDeleteInstall2 while the service method is
            // AnalyticsDeleteInstall. Clients must call the route name with the trailing 2.
            QlmLicenseService.AnalyticsDeleteInstall(ctx,
                                                     request.eInstallID,
                                                     out retVal);

            return Content(retVal, "application/xml");
        }

        /*********************** HTTP GET - HTTP POST *************************/

        [HttpGet("GetUrlForServiceHttp")]
        [HttpPost("GetUrlForServiceHttp")]
        public IActionResult GetUrlForServiceHttp()
        {
            // This action takes no body, which lets one method serve both the GET and the POST
            // route.
            var conn = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            // The context is tagged HttpMethod_Get whichever verb was used, so a POST here reaches
            // the service with the same request source as a GET.
            QlmContext ctx = new QlmContext(conn, HttpContext, QlmContext.RequestSource.HttpMethod_Get);
            // The service writes the URL into the response itself; EmptyResult adds nothing to it.
            QlmRestService.QlmLicenseServiceRest.GetUrlForServiceHttp(ctx);
            return new EmptyResult();
        }
    }
}
