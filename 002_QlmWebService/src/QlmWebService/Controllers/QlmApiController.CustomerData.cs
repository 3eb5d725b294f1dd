/*
 * Exposes license-server operations as POST endpoints, and every one follows the same three steps.
 * It reads the connection string from QlmRestService.QlmLicenseServiceRest.GetConnectionString and
 * wraps it with the current HttpContext in a new QlmServerHelper.QlmContext. It then hands that
 * context and the request body's fields to one static method on QlmLicenseServer.QlmLicenseService
 * or QlmRestService.QlmLicenseServiceRest. The actions read results only from out and ref
 * parameters and never use a return value. A lone result string is sent as application/xml
 * content, while results with an extra payload go through this partial class's Wrap* helpers. The
 * controller keeps no state between calls, so endpoints can be called in any order, and several
 * endpoints are variants that fill in parameters a base version leaves fixed.
 */
using System;
using Microsoft.AspNetCore.Mvc;

namespace QlmWebService.Controllers
{
    /// <summary>
    /// REST API controller exposing the QLM License Server operations as HTTP POST endpoints.
    ///
    /// Endpoint prefix: /api/v{version}/Api/
    /// Authentication: [AllowAnonymous]
    /// </summary>
    public partial class QlmApiController : ControllerBase
    {
        // ==================== Core Activation Methods ====================

        /// <summary>
        /// Check if a computer is registered for a product activation.
        /// MODERNIZED: Delegates to core QlmLicenseService.IsIllegalComputer()
        /// </summary>
        [HttpPost("IsIllegalComputer")]
        public IActionResult IsIllegalComputer([FromBody] _IsIllegalComputerRequest request)
        {
            // Fetched on each request rather than held in a field, so every call uses whatever
            // GetConnectionString returns at that moment.
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            // The context pairs the connection string with the live HttpContext. It is built fresh
            // for each request and passed as the first argument to the service method, its only
            // use here.
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            // Declared unassigned because it is an out argument. C# requires the callee to assign
            // it before a normal return, so it is always set when Content reads it.
            string data;
            
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.IsIllegalComputer(context, request.eActivationKey,
                request.computerKey, request.computerID, request.computerName, request.qlmVersion,
                true, QlmAspService.EComputerType.None, string.Empty, out data);
            // The service's reply string becomes the body unchanged, labelled application/xml. No
            // status code is set, so whatever data holds goes out with ContentResult's default
            // status. Apart from the values below, this base check fixes autoActivate to true,
            // computer type to None and application version to an empty string.
            return Content(data, "application/xml");
        }

        /// <summary>
        /// Same check as IsIllegalComputer except autoActivate comes from the request instead of
        /// the fixed true. Computer type stays None and application version stays empty. Example: a
        /// body with autoActivate false reaches the service as false, where the base endpoint would
        /// have sent true.
        /// </summary>
        [HttpPost("IsIllegalComputerEx")]
        public IActionResult IsIllegalComputerEx([FromBody] _IsIllegalComputerExRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string data;
            
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.IsIllegalComputer(context, request.eActivationKey,
                request.computerKey, request.computerID, request.computerName, request.qlmVersion,
                request.autoActivate, QlmAspService.EComputerType.None, string.Empty, out data);
            return Content(data, "application/xml");
        }

        /// <summary>
        /// Adds the caller's computer type on top of IsIllegalComputerEx, while application version
        /// is still passed as an empty string. request.computerType is converted with a plain enum
        /// cast, and nothing here checks that the number names a defined EComputerType member.
        /// </summary>
        [HttpPost("IsIllegalComputerEx2")]
        public IActionResult IsIllegalComputerEx2([FromBody] _IsIllegalComputerEx2Request request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string data;
            
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.IsIllegalComputer(context, request.eActivationKey,
                request.computerKey, request.computerID, request.computerName, request.qlmVersion,
                request.autoActivate, (QlmAspService.EComputerType)request.computerType, string.Empty, out data);
            return Content(data, "application/xml");
        }

        /// <summary>
        /// The fullest variant: every parameter of QlmLicenseService.IsIllegalComputer comes from
        /// the request, including applicationVersion, which the other three variants pass as an
        /// empty string. computerType is cast the same way as in IsIllegalComputerEx2.
        /// </summary>
        [HttpPost("IsIllegalComputerEx3")]
        public IActionResult IsIllegalComputerEx3([FromBody] _IsIllegalComputerEx3Request request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string data;
            
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.IsIllegalComputer(context, request.eActivationKey,
                request.computerKey, request.computerID, request.computerName, request.qlmVersion,
                request.autoActivate, (QlmAspService.EComputerType)request.computerType,
                request.applicationVersion, out data);
            return Content(data, "application/xml");
        }

        // ==================== Admin Encryption ====================

        [HttpPost("UsesAdminEncryption")]
        public IActionResult UsesAdminEncryption([FromBody] _UsesAdminEncryptionRequest request)
        {
            // Only the method name from the request is forwarded. The answer for that name comes
            // back inside data and is returned as XML.
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.UsesAdminEncryption(context, request.eMethodName, out data);
            return Content(data, "application/xml");
        }

        // ==================== Floating License ====================

        [HttpPost("GetFloatingLicenseLocation")]
        public IActionResult GetFloatingLicenseLocation([FromBody] _GetFloatingLicenseLocationRequest request)
        {
            // Reads the location stored for the activation key. The value travels back inside
            // data, not through a separate out parameter as in the Wrap* endpoints further down.
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.GetFloatingLicenseLocation(context, request.eActivationKey, out data);
            return Content(data, "application/xml");
        }

        /// <summary>
        /// Write counterpart of GetFloatingLicenseLocation: request.location is passed with the
        /// activation key, and data carries only the service's reply.
        /// </summary>
        [HttpPost("SetFloatingLicenseLocation")]
        public IActionResult SetFloatingLicenseLocation([FromBody] _SetFloatingLicenseLocationRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.SetFloatingLicenseLocation(context, request.eActivationKey,
                request.location, out data);
            return Content(data, "application/xml");
        }

        // ==================== Archive ====================

        [HttpPost("ArchiveLicenses")]
        public IActionResult ArchiveLicenses([FromBody] _ArchiveLicensesRequest request)
        {
            // All the criteria (the explicit key list, the revoked and expiredTrials flags,
            // expiredDays, the From/To range) and the simulate flag are forwarded unchanged. How
            // they combine is decided by QlmLicenseService.ArchiveLicenses, and the controller
            // checks none of them itself.
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.ArchiveLicenses(context, request.eActivationKeys, request.revoked,
                request.expiredTrials, request.expiredDays, request.From, request.To, request.simulate, out data);
            return Content(data, "application/xml");
        }

        /// <summary>
        /// Reverse of ArchiveLicenses, but it takes only the key list; none of the date or flag
        /// criteria are passed.
        /// </summary>
        [HttpPost("UnarchiveLicenses")]
        public IActionResult UnarchiveLicenses([FromBody] _UnarchiveLicensesRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.UnarchiveLicenses(context, request.eActivationKeys, out data);
            return Content(data, "application/xml");
        }

        // ==================== Download/Update Computer Properties ====================

        [HttpPost("DownloadComputerProperties")]
        public IActionResult DownloadComputerProperties([FromBody] _DownloadComputerPropertiesRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            // A ref argument must be assigned before the call. If the service leaves it untouched,
            // the empty string is what WrapEncryptedDataSetOnlyResponse receives.
            string computerProperties = string.Empty;
            string compressedDataSet;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.DownloadComputerProperties(context, request.eActivationKey,
                ref computerProperties, out compressedDataSet);
            // The properties string and the compressed data set go to
            // WrapEncryptedDataSetOnlyResponse together. Unlike most endpoints, this service call
            // has no data out parameter, so no separate reply string exists to return.
            return WrapEncryptedDataSetOnlyResponse(computerProperties, compressedDataSet);
        }

        /// <summary>
        /// Sends the client's compressed data set for the table named by eTable. UpdateDataSetEx
        /// below takes an extra append flag, which this endpoint does not pass.
        /// </summary>
        [HttpPost("UpdateDataSet")]
        public IActionResult UpdateDataSet([FromBody] _UpdateDataSetRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.UpdateDataSet(context, request.eTable,
                request.compressedDataSet, out data);
            return Content(data, "application/xml");
        }

        /// <summary>
        /// Same as UpdateDataSet plus request.append, forwarded as is;
        /// QlmLicenseService.UpdateDataSetEx decides what append changes.
        /// </summary>
        [HttpPost("UpdateDataSetEx")]
        public IActionResult UpdateDataSetEx([FromBody] _UpdateDataSetExRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.UpdateDataSetEx(context, request.eTable,
                request.compressedDataSet, request.append, out data);
            return Content(data, "application/xml");
        }

        // ==================== User Data ====================

        [HttpPost("GetUserData")]
        public IActionResult GetUserData([FromBody] _GetUserDataRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            // endUsers is passed by ref, so C# requires a value before the call; string.Empty is
            // the starting value the service sees.
            string endUsers = string.Empty;
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.GetUserData(context, request.eFilter,
                ref endUsers, out data);
            // The array puts the payload first and the reply data second. Every WrapInQlmResponse
            // call in this file keeps that order, so responses stay uniform across endpoints.
            return WrapInQlmResponse(new string[] { endUsers, data });
        }

        /// <summary>
        /// Reuses _GetUserDataRequest and the same ref/out pattern as GetUserData but calls
        /// GetUserDataFromActivationLog instead. Only request.eFilter is read from the body.
        /// </summary>
        [HttpPost("GetUserDataFromActivationLog")]
        public IActionResult GetUserDataFromActivationLog([FromBody] _GetUserDataRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string endUsers = string.Empty;
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.GetUserDataFromActivationLog(context,
                request.eFilter, ref endUsers, out data);
            return WrapInQlmResponse(new string[] { endUsers, data });
        }

        /// <summary>
        /// Passes request.userData with the activation key; only the service's reply in data is
        /// returned.
        /// </summary>
        [HttpPost("SetUserData")]
        public IActionResult SetUserData([FromBody] _SetUserDataRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.SetUserData(context, request.eActivationKey,
                request.userData, out data);
            return Content(data, "application/xml");
        }

        /// <summary>
        /// Like SetUserData, but it also passes request.computerID, so the service receives both
        /// the key and the computer.
        /// </summary>
        [HttpPost("SetUserDataInActivationLog")]
        public IActionResult SetUserDataInActivationLog([FromBody] _SetUserDataInActivationLogRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.SetUserDataInActivationLog(context, request.eActivationKey,
                request.computerID, request.userData, out data);
            return Content(data, "application/xml");
        }

        // ==================== Product Properties ====================

        [HttpPost("GetProductProperties")]
        public IActionResult GetProductProperties([FromBody] _GetProductPropertiesRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            // Unlike most payload strings here, productProperties is an out parameter, so it needs
            // no starting value and the service must set it.
            string productProperties;
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.GetProductProperties(context, request.eActivationKey,
                out productProperties, out data);
            // WrapStringResponse receives the element name ProductProperties along with the value
            // and the reply data. The only other named string response in this file uses
            // EmailTemplatesNames.
            return WrapStringResponse("ProductProperties", productProperties, data);
        }

        [HttpPost("SetProductProperties")]
        public IActionResult SetProductProperties([FromBody] _SetProductPropertiesRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.SetProductProperties(context, request.eActivationKey,
                request.productProperties, out data);
            return Content(data, "application/xml");
        }

        /// <summary>
        /// Only request.eFilter comes from the client. The remaining arguments are fixed at an
        /// empty string and three -1 values, so callers of this endpoint cannot set them.
        /// </summary>
        [HttpPost("UpgradeProductProperties")]
        public IActionResult UpgradeProductProperties([FromBody] _UpgradeProductPropertiesRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string data;
            // MODERNIZED: Core logic in QlmRestService
            QlmRestService.QlmLicenseServiceRest.UpgradeProductProperties(context, request.eFilter,
                string.Empty, -1, -1, -1, out data);
            return Content(data, "application/xml");
        }

        // ==================== Order & Version ====================

        [HttpPost("GetOrder")]
        public IActionResult GetOrder([FromBody] _GetOrderRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            // Starting value of the ref argument, which is returned unchanged if the service does
            // not overwrite it.
            string order = string.Empty;
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.GetOrder(context, request.eFilter,
                ref order, out data);
            return WrapInQlmResponse(new string[] { order, data });
        }

        /// <summary>
        /// Forwards the version-information XML with productID and the major and minor numbers; the
        /// reply is XML in data.
        /// </summary>
        [HttpPost("UpdateProductLatestVersionInformation")]
        public IActionResult UpdateProductLatestVersionInformation([FromBody] _UpdateProductLatestVersionInformationRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.UpdateProductLatestVersionInformation(context,
                request.eXmlVersionInformation, request.productID, request.majorVersion, request.minorVersion, out data);
            return Content(data, "application/xml");
        }

        // ==================== Activation Log ====================

        [HttpPost("GetActivationLogLicenseInfo")]
        public IActionResult GetActivationLogLicenseInfo([FromBody] _GetActivationLogLicenseInfoRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            // The lookup takes both the activation key and computerID. The license info for that
            // pair comes back through this ref argument and is wrapped together with data.
            string licenseInfo = string.Empty;
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.GetActivationLogLicenseInfo(context, request.eActivationKey,
                request.computerID, ref licenseInfo, out data);
            return WrapInQlmResponse(new string[] { licenseInfo, data });
        }

        // ==================== Analytics ====================

        [HttpPost("GetAnalyticsInfo")]
        public IActionResult GetAnalyticsInfo([FromBody] _GetAnalyticsInfoRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            // Receives a typed AnalyticsInfo object rather than a string. It therefore cannot go
            // through Content or WrapInQlmResponse and is shaped by WrapAnalyticsInfoResponse
            // instead.
            QlmLicenseLib.AnalyticsInfo info;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.GetAnalyticsInfo(context, request.eActivationKey,
                request.computerID, out info);
            return WrapAnalyticsInfoResponse(info);
        }

        // ==================== Customer Info ====================

        [HttpPost("GetCustomersInfo")]
        public IActionResult GetCustomersInfo([FromBody] _GetCustomersInfoRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            // The filter arrives split into field name, operator and value, all forwarded
            // unchanged. Matching records come back through customersInfo.
            string customersInfo = string.Empty;
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.GetCustomersInfo(context, request.eFieldName,
                request.fieldOperator, request.fieldValue, ref customersInfo, out data);
            return WrapInQlmResponse(new string[] { customersInfo, data });
        }

        /// <summary>
        /// Takes the same request type and arguments as GetCustomersInfo but calls the singular
        /// GetCustomerInfo on the service. The two endpoints differ only in which service method
        /// runs.
        /// </summary>
        [HttpPost("GetCustomerInfo")]
        public IActionResult GetCustomerInfo([FromBody] _GetCustomersInfoRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string customersInfo = string.Empty;
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.GetCustomerInfo(context, request.eFieldName,
                request.fieldOperator, request.fieldValue, ref customersInfo, out data);
            return WrapInQlmResponse(new string[] { customersInfo, data });
        }

        /// <summary>
        /// Looks up by activation key alone instead of a field, operator and value triple.
        /// </summary>
        [HttpPost("GetCustomerInfoFromActivationKey")]
        public IActionResult GetCustomerInfoFromActivationKey([FromBody] _GetCustomerInfoFromActivationKeyRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string customerInfo = string.Empty;
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.GetCustomerInfoFromActivationKey(context, request.eActivationKey,
                ref customerInfo, out data);
            return WrapInQlmResponse(new string[] { customerInfo, data });
        }

        // ==================== Schema ====================

        [HttpPost("GetLicenseInfoSchema")]
        public IActionResult GetLicenseInfoSchema([FromBody] _EmptyRequest request)
        {
            // _EmptyRequest is bound from the body, but nothing from it is read. The schema result
            // depends only on the context passed to the service.
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string licenseInfo = string.Empty;
            string data;
            QlmLicenseServer.QlmLicenseService.GetLicenseInfoSchema(context, ref licenseInfo, out data);
            return WrapInQlmResponse(new string[] { licenseInfo, data });
        }

        /// <summary>
        /// Same schema pattern as GetLicenseInfoSchema, with the customers schema returned through
        /// customersInfo.
        /// </summary>
        [HttpPost("GetCustomersSchema")]
        public IActionResult GetCustomersSchema([FromBody] _EmptyRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string customersInfo = string.Empty;
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.GetCustomersSchema(context, ref customersInfo, out data);
            return WrapInQlmResponse(new string[] { customersInfo, data });
        }

        /// <summary>
        /// Same schema pattern again, with the activation log schema returned through
        /// activationLogInfo.
        /// </summary>
        [HttpPost("GetActivationLogSchema")]
        public IActionResult GetActivationLogSchema([FromBody] _EmptyRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string activationLogInfo = string.Empty;
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.GetActivationLogSchema(context, ref activationLogInfo, out data);
            return WrapInQlmResponse(new string[] { activationLogInfo, data });
        }

        // ==================== Email Templates ====================

        [HttpPost("UploadEmailTemplates")]
        public IActionResult UploadEmailTemplates([FromBody] _UploadEmailTemplatesRequest request)
        {
            // request.emailTemplates is forwarded together with eVersion. The two download
            // endpoints below also select by eVersion.
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.UploadEmailTemplates(context, request.eVersion,
                request.emailTemplates, out data);
            return Content(data, "application/xml");
        }

        [HttpPost("DownloadEmailTemplates")]
        public IActionResult DownloadEmailTemplates([FromBody] _DownloadEmailTemplatesRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            // Starts as null because it is passed by ref and C# needs it assigned. If the service
            // leaves it null, WrapBytesResponse receives null.
            byte[] emailTemplates = null;
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.DownloadEmailTemplates(context, request.eVersion,
                ref emailTemplates, out data);
            // The binary payload goes through WrapBytesResponse under the name EmailTemplates. The
            // compressed data set endpoints use the same helper with the name CompressedDataSet.
            return WrapBytesResponse("EmailTemplates", emailTemplates, data);
        }

        /// <summary>
        /// Shares _DownloadEmailTemplatesRequest with DownloadEmailTemplates but returns only
        /// template names as a string, through the service method DownloadEmailTemplatesName.
        /// </summary>
        [HttpPost("DownloadEmailTemplatesNames")]
        public IActionResult DownloadEmailTemplatesNames([FromBody] _DownloadEmailTemplatesRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string templateNames = string.Empty;
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.DownloadEmailTemplatesName(context, request.eVersion,
                ref templateNames, out data);
            return WrapStringResponse("EmailTemplatesNames", templateNames, data);
        }

        // ==================== Email ====================

        [HttpPost("SendMail")]
        public IActionResult SendMail([FromBody] _SendMailRequest request)
        {
            // Forwards eEmail, emailTemplateName and activationKey as given. In this request the
            // key field is named activationKey rather than eActivationKey as in the other requests
            // here.
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.SendMail(context, request.eEmail, request.emailTemplateName,
                request.activationKey, out data);
            return Content(data, "application/xml");
        }

        // ==================== Large DataSets ====================

        [HttpPost("GetCompressedDataSet")]
        public IActionResult GetCompressedDataSet([FromBody] _GetCompressedDataSetRequest request)
        {
            // eTable and filter select the rows. The result arrives as a byte array through the
            // ref argument and is returned by WrapBytesResponse.
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            // Starts null for the ref call; a null left by the service is what WrapBytesResponse
            // gets.
            byte[] compressedDataSet = null;
            string data;
            // MODERNIZED: Core logic in QlmRestService
            QlmRestService.QlmLicenseServiceRest.GetCompressedDataSet(context, request.eTable,
                request.filter, ref compressedDataSet, out data);
            return WrapBytesResponse("CompressedDataSet", compressedDataSet, data);
        }

        /// <summary>
        /// Adds request.maxRecords to the GetCompressedDataSet call; how a given maxRecords limits
        /// the rows is left to the service.
        /// </summary>
        [HttpPost("GetCompressedDataSetEx")]
        public IActionResult GetCompressedDataSetEx([FromBody] _GetCompressedDataSetExRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            byte[] compressedDataSet = null;
            string data;
            // MODERNIZED: Core logic in QlmRestService
            QlmRestService.QlmLicenseServiceRest.GetCompressedDataSetEx(context, request.eTable,
                request.filter, request.maxRecords, ref compressedDataSet, out data);
            return WrapBytesResponse("CompressedDataSet", compressedDataSet, data);
        }

        /// <summary>
        /// Reuses _GetCompressedDataSetExRequest and the same argument list as
        /// GetCompressedDataSetEx, differing only in calling GetTableDataForBackup. The response
        /// uses the same CompressedDataSet name.
        /// </summary>
        [HttpPost("GetTableDataForBackup")]
        public IActionResult GetTableDataForBackup([FromBody] _GetCompressedDataSetExRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            byte[] compressedDataSet = null;
            string data;
            // MODERNIZED: Core logic in QlmRestService
            QlmRestService.QlmLicenseServiceRest.GetTableDataForBackup(context, request.eTable,
                request.filter, request.maxRecords, ref compressedDataSet, out data);
            return WrapBytesResponse("CompressedDataSet", compressedDataSet, data);
        }

        // ==================== Dataset Queries ====================

        [HttpPost("GetDataSetFromFeatures")]
        public IActionResult GetDataSetFromFeatures([FromBody] _GetDataSetFromFeaturesRequest request)
        {
            // Selection comes from eFeatures, a license-info XML and featureOperator. The matching
            // data set returns as a string, not bytes, so it goes through WrapInQlmResponse.
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string dataSet = string.Empty;
            string data;
            // MODERNIZED: Core logic in QlmRestService
            QlmRestService.QlmLicenseServiceRest.GetDataSetFromFeatures(context, request.eFeatures,
                request.licenseInfoXml, request.featureOperator, ref dataSet, out data);
            return WrapInQlmResponse(new string[] { dataSet, data });
        }

        /// <summary>
        /// String counterpart of GetCompressedDataSet: it takes the same eTable and filter, but the
        /// data set comes back as a string paired with data.
        /// </summary>
        [HttpPost("GetDataSet")]
        public IActionResult GetDataSet([FromBody] _GetDataSetRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string dataSet = string.Empty;
            string data;
            // MODERNIZED: Core logic in QlmRestService
            QlmRestService.QlmLicenseServiceRest.GetDataSet(context, request.eTable,
                request.filter, ref dataSet, out data);
            return WrapInQlmResponse(new string[] { dataSet, data });
        }

        /// <summary>
        /// Calls the same GetDataSetEx service method as GetDataSetEx2 but with distinctFieldValue
        /// and uniqueIDField both empty. Example: posting filter F and maxRecords 100 here makes
        /// the same call as posting them to GetDataSetEx2 with those two fields set to empty
        /// strings.
        /// </summary>
        [HttpPost("GetDataSetEx")]
        public IActionResult GetDataSetEx([FromBody] _GetDataSetExRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string dataSet = string.Empty;
            string data;
            // MODERNIZED: Core logic in QlmRestService
            QlmRestService.QlmLicenseServiceRest.GetDataSetEx(context, request.eTable,
                request.filter, request.maxRecords, string.Empty, string.Empty, ref dataSet, out data);
            return WrapInQlmResponse(new string[] { dataSet, data });
        }

        /// <summary>
        /// Exposes the two extra GetDataSetEx arguments that the GetDataSetEx endpoint fixes at
        /// empty strings.
        /// </summary>
        [HttpPost("GetDataSetEx2")]
        public IActionResult GetDataSetEx2([FromBody] _GetDataSetEx2Request request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string dataSet = string.Empty;
            string data;
            // MODERNIZED: Core logic in QlmRestService
            QlmRestService.QlmLicenseServiceRest.GetDataSetEx(context, request.eTable,
                request.filter, request.maxRecords, request.distinctFieldValue, request.uniqueIDField, ref dataSet, out data);
            return WrapInQlmResponse(new string[] { dataSet, data });
        }

        // ==================== Product ====================

        [HttpPost("GetProductByVendorProductID")]
        public IActionResult GetProductByVendorProductID([FromBody] _GetProductByVendorProductIDRequest request)
        {
            // Four results are declared inline as out variables because the service returns a
            // product ID, two version numbers and a name rather than an XML string.
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.GetProductByVendorProductID(context, request.vendorProductID,
                out int productID, out int majorVersion, out int minorVersion, out string productName);
            // The four values go to WrapProductInfoResponse in the order ID, major, minor, name.
            return WrapProductInfoResponse(productID, majorVersion, minorVersion, productName);
        }

        /// <summary>
        /// The product is selected by name, ID and major/minor version as sent, and the answer is
        /// XML in data.
        /// </summary>
        [HttpPost("GetProductInfo")]
        public IActionResult GetProductInfo([FromBody] _GetProductInfoRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.GetProductInfo(context, request.eProductName,
                request.productID, request.major, request.minor, out data);
            return Content(data, "application/xml");
        }

        // ==================== Dashboard & Analytics ====================

        [HttpPost("GetCustomersEmails")]
        public IActionResult GetCustomersEmails([FromBody] _GetCustomersEmailsRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            // An out parameter, so no starting value is needed, unlike the ref strings elsewhere
            // in this file.
            string customersEmails;
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.GetCustomersEmails(context, request.eTable,
                request.filter, out customersEmails, out data);
            return WrapInQlmResponse(new string[] { customersEmails, data });
        }

        /// <summary>
        /// Passes an empty string in the position GetDashboardInfoEx fills with affiliateID, so
        /// both endpoints call the same service method.
        /// </summary>
        [HttpPost("GetDashboardInfo")]
        public IActionResult GetDashboardInfo([FromBody] _GetDashboardInfoRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.GetDashboardInfo(context, request.eCustomSearch,
                request.recentOrdersPeriod, request.upcomingRenewalsPeriod,
                string.Empty, out data);
            return Content(data, "application/xml");
        }

        /// <summary>
        /// Same as GetDashboardInfo plus request.affiliateID. Example: an empty affiliateID here
        /// gives the same service call as GetDashboardInfo with the same search and periods.
        /// </summary>
        [HttpPost("GetDashboardInfoEx")]
        public IActionResult GetDashboardInfoEx([FromBody] _GetDashboardInfoExRequest request)
        {
            string connectionString = QlmRestService.QlmLicenseServiceRest.GetConnectionString();
            var context = new QlmServerHelper.QlmContext(connectionString, HttpContext);
            string data;
            // MODERNIZED: Core logic directly in service class
            QlmLicenseServer.QlmLicenseService.GetDashboardInfo(context, request.eCustomSearch,
                request.recentOrdersPeriod, request.upcomingRenewalsPeriod, request.affiliateID, out data);
            return Content(data, "application/xml");
        }
    }
}
