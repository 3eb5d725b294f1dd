using System;
using Microsoft.AspNetCore.Mvc;
using Asp.Versioning;
using System.Security;
using System.Text;
using Microsoft.AspNetCore.Authorization;
using QlmLicenseLib;
using QlmServerHelper;
using QlmLicenseServer;
using QlmServerUtils;
using QlmRestService;

namespace QlmWebService.Controllers
{
    public partial class QlmApiController : ControllerBase
    {
        #region GET/POST VERBS THAT CORRESPOND TO FUNCTIONS STANDARD API FUNCTIONS

        // Activation keys validation and information
        [HttpPost("GetLicenseKeyInformation")]
        public IActionResult GetLicenseKeyInformation([FromBody] _GetLicenseKeyInformationRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string result_ = string.Empty;
            // ex_ is an out value. It is returned beside result_ so the wrapper can report an
            // error message alongside the result.
            string ex_;
            // This basic form passes an empty computer ID and fixes the level at
            // ExtendedLicenseInformation.Basic. Callers who need a computer or a richer level must
            // use GetLicenseKeyInformationEx.
            QlmLicenseService.GetLicenseKeyInformation(context_, request.eActivationKey, string.Empty, ExtendedLicenseInformation.Basic, ref result_, out ex_);
            // Wrap and return
            return WrapInQlmResponse(new string[] {result_, ex_ });
        }

        /// <summary>
        /// Same call as GetLicenseKeyInformation, but the caller supplies the computer ID and the
        /// extended information level.
        /// </summary>
        [HttpPost("GetLicenseKeyInformationEx")]
        public IActionResult GetLicenseKeyInformationEx([FromBody] _GetLicenseKeyInformationExRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string result_ = string.Empty;
            string ex_;
            // result_ is passed by ref with an empty start value, so an untouched result comes
            // back as an empty string.
            QlmLicenseService.GetLicenseKeyInformation(context_, request.eActivationKey, request.computerID, request.extendedInformation, ref result_, out ex_);
            // Wrap and return
            return WrapInQlmResponse(new string[] {result_, ex_ });
        }

        /// <summary>
        /// Looks up licenses matching one field, operator and value. historyTable chooses which
        /// table is searched.
        /// </summary>
        [HttpPost("GetLicenseInfo")]
        public IActionResult GetLicenseInfo([FromBody] _GetLicenseInfoRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string result_ = string.Empty;
            string ex_;
            // The field name, operator and value come from the request unchanged; this method does
            // no checking of them.
            QlmLicenseService.GetLicenseInfo(context_, request.fieldName, request.fieldOperator, request.fieldValue, request.historyTable, ref result_, out ex_);
            // Wrap and return
            return WrapInQlmResponse(new string[] {result_, ex_ });
        }

        /// <summary>
        /// The schema endpoints take an empty request body and differ only in which service call
        /// supplies the schema.
        /// </summary>
        [HttpPost("GetActivationAttemptsSchema")]
        public IActionResult GetActivationAttemptsSchema([FromBody] _EmptyRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string result_ = string.Empty;
            string ex_;
            // The schema text and any error text are both wrapped into a QlmResponse.
            QlmLicenseService.GetActivationAttemptsSchema(context_, ref result_, out ex_);
            // Wrap and return
            return WrapInQlmResponse(new string[] {result_, ex_ });
        }

        /// <summary>
        /// Returns the audit trail schema through the same wrapper.
        /// </summary>
        [HttpPost("GetAuditTrailSchema")]
        public IActionResult GetAuditTrailSchema([FromBody] _EmptyRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string result_ = string.Empty;
            string ex_;
            QlmLicenseService.GetAuditTrailSchema(context_, ref result_, out ex_);
            // Wrap and return
            return WrapInQlmResponse(new string[] {result_, ex_ });
        }

        /// <summary>
        /// Returns the license history schema through the same wrapper.
        /// </summary>
        [HttpPost("GetLicenseHistoryInfoSchema")]
        public IActionResult GetLicenseHistoryInfoSchema([FromBody] _EmptyRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string result_ = string.Empty;
            string ex_;
            QlmLicenseService.GetLicenseHistoryInfoSchema(context_, ref result_, out ex_);
            // Wrap and return
            return WrapInQlmResponse(new string[] {result_, ex_ });
        }

        /// <summary>
        /// Returns the illegal computers schema through the same wrapper.
        /// </summary>
        [HttpPost("GetIllegalComputersSchema")]
        public IActionResult GetIllegalComputersSchema([FromBody] _EmptyRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string result_ = string.Empty;
            string ex_;
            QlmLicenseService.GetIllegalComputersSchema(context_, ref result_, out ex_);
            // Wrap and return
            return WrapInQlmResponse(new string[] {result_, ex_ });
        }

        /// <summary>
        /// Returns the analytics installs schema through the same wrapper.
        /// </summary>
        [HttpPost("GetAnalyticsInstallsSchema")]
        public IActionResult GetAnalyticsInstallsSchema([FromBody] _EmptyRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string result_ = string.Empty;
            string ex_;
            QlmLicenseService.GetAnalyticsInstallsSchema(context_, ref result_, out ex_);
            // Wrap and return
            return WrapInQlmResponse(new string[] {result_, ex_ });
        }

        /// <summary>
        /// The schema is derived from the caller's eSql statement rather than from a fixed table.
        /// </summary>
        [HttpPost("GetDataSetSchema")]
        public IActionResult GetDataSetSchema([FromBody] _GetDataSetSchemaRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string result_ = string.Empty;
            string ex_;
            // eSql is forwarded as given, with no validation at this layer.
            QlmLicenseService.GetDataSetSchema(context_, request.eSql, ref result_, out ex_);
            // Wrap and return
            return WrapInQlmResponse(new string[] {result_, ex_ });
        }

        // DLL validation functions;
        [HttpPost("ValidateDbConnection")]
        public IActionResult ValidateDbConnection([FromBody] _EmptyRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string result;
            // The validation endpoints skip WrapInQlmResponse. The service's out string is sent
            // directly as application/xml, so it must already be a complete XML document.
            QlmLicenseService.ValidateDbConnection(context_, out result);
            // Return the result
            return Content(result, "application/xml");
        }

        [HttpPost("ValidateQlmDll")]
        public IActionResult ValidateQlmDll([FromBody] _EmptyRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string result;
            // Same direct pass-through of the service's XML.
            QlmLicenseService.ValidateQlmDll(context_, out result);
            // Return the result
            return Content(result, "application/xml");
        }

        [HttpPost("ValidateProductsXml")]
        public IActionResult ValidateProductsXml([FromBody] _EmptyRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string result;
            // Same direct pass-through of the service's XML.
            QlmLicenseService.ValidateProductsXml(context_, out result);
            // Return the result
            return Content(result, "application/xml");
        }

        [HttpPost("ValidateQlmProviders")]
        public IActionResult ValidateQlmProviders([FromBody] _EmptyRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string result;
            // Same direct pass-through of the service's XML.
            QlmLicenseService.ValidateQlmProviders(context_, out result);
            // Return the result
            return Content(result, "application/xml");
        }

        [HttpPost("ValidateEncryption")]
        public IActionResult ValidateEncryption([FromBody] _ValidateEncryptionRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string result;
            // Both keys are forwarded so the service can check communication and admin encryption
            // together in one result.
            QlmLicenseService.ValidateEncryption(context_, request.eCommunicationEncryptionKey, request.eAdminEncryptionKey, out result);
            // Return the result
            return Content(result, "application/xml");
        }

        // Database upgrade functions;
        [HttpPost("UpgradeDatabase")]
        public IActionResult UpgradeDatabase([FromBody] _UpgradeDatabaseRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string result;
            // The target version comes from the request, and the service's XML result is returned
            // directly.
            QlmLicenseService.UpgradeDatabase(context_, request.qlmVersion, out result);
            // Return the result
            return Content(result, "application/xml");
        }

        [HttpPost("UpgradeDatabaseEx")]
        public IActionResult UpgradeDatabaseEx([FromBody] _UpgradeDatabaseExRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string result;
            // Like UpgradeDatabase, but also forwards repairOptions.
            QlmLicenseService.UpgradeDatabaseEx(context_, request.qlmVersion, request.repairOptions, out result);
            // Return the result
            return Content(result, "application/xml");
        }

        // Get configuration info
        [HttpPost("GetServerInfoEx2")]
        public IActionResult GetServerInfoEx2([FromBody] _GetServerInfoEx2Request request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string dbVersion_ = string.Empty, prodVersion_ = string.Empty, serverLicKey_ = string.Empty, portalLicKey_ = string.Empty, wsServerVersion_ = string.Empty;
            // Both dates start at DateTime.MinValue. If the service leaves them unset, the
            // response shows year one at midnight rather than an empty element, so clients must
            // treat that value as "no update recorded".
            DateTime dateLastProductUpdate_ = DateTime.MinValue, dateLastAffiliatesUpdate_ = DateTime.MinValue;
            // Arguments are passed by position through ref. Their order must match the service
            // signature exactly, since swapping two string refs would compile and silently put
            // values in the wrong elements.
            QlmLicenseService.GetServerInfoEx2(context_, request.eClientLicenseKey, ref dbVersion_, ref prodVersion_, ref dateLastProductUpdate_, ref dateLastAffiliatesUpdate_, ref serverLicKey_, ref portalLicKey_, ref wsServerVersion_);
            // Build response XML
            StringBuilder builder_ = new StringBuilder();
            // The response XML is built by string concatenation, not by an XML writer. Each string
            // value goes through SecurityElement.Escape so that characters like &, <, > and quotes
            // become entities and cannot break the document. Any new string element must be
            // escaped the same way.
            builder_.Append(@"<?xml version=""1.0"" encoding=""utf-8""?>");
            builder_.Append(@"<QlmResponse>");
            builder_.Append($"<DbVersion>{System.Security.SecurityElement.Escape(dbVersion_)}</DbVersion>");
            builder_.Append($"<ProductVersion>{System.Security.SecurityElement.Escape(prodVersion_)}</ProductVersion>");
            // Dates are not escaped because this format yields only digits, dashes, colons and a
            // space. The format has no time zone, and HH is the 24-hour clock, so the client sees
            // whatever kind of time the service returned.
            builder_.Append($"<DateLastProductUpdate>{dateLastProductUpdate_.ToString("yyyy-MM-dd HH:mm:ss")}</DateLastProductUpdate>");
            builder_.Append($"<DateLastAffiliatesUpdate>{dateLastAffiliatesUpdate_.ToString("yyyy-MM-dd HH:mm:ss")}</DateLastAffiliatesUpdate>");
            builder_.Append($"<ServerLicenseKey>{System.Security.SecurityElement.Escape(serverLicKey_)}</ServerLicenseKey>");
            builder_.Append($"<PortalLicenseKey>{System.Security.SecurityElement.Escape(portalLicKey_)}</PortalLicenseKey>");
            builder_.Append($"<WebServiceVersion>{System.Security.SecurityElement.Escape(wsServerVersion_)}</WebServiceVersion>");
            builder_.Append(@"</QlmResponse>");
            // Return the result
            return Content(builder_.ToString(), "application/xml");
        }

        /// <summary>
        /// This endpoint reuses the Ex2 request type, since it needs only the client license key.
        /// It adds PortalLicenseKeys after the Ex2 fields, so existing Ex2 elements keep their
        /// order.
        /// </summary>
        [HttpPost("GetServerInfoEx3")]
        public IActionResult GetServerInfoEx3([FromBody] _GetServerInfoEx2Request request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string dbVersion_ = string.Empty, prodVersion_ = string.Empty, serverLicKey_ = string.Empty, portalLicKey_ = string.Empty, wsServerVersion_ = string.Empty, portalLicKeys_ = string.Empty;
            // As in Ex2, the dates default to MinValue when the service does not set them.
            DateTime dateLastProductUpdate_ = DateTime.MinValue, dateLastAffiliatesUpdate_ = DateTime.MinValue;
            QlmLicenseService.GetServerInfoEx3(context_, request.eClientLicenseKey, ref dbVersion_, ref prodVersion_, ref dateLastProductUpdate_, ref dateLastAffiliatesUpdate_, ref serverLicKey_, ref portalLicKey_, ref wsServerVersion_, ref portalLicKeys_);
            // Build response XML
            StringBuilder builder_ = new StringBuilder();
            builder_.Append(@"<?xml version=""1.0"" encoding=""utf-8""?>");
            builder_.Append(@"<QlmResponse>");
            builder_.Append($"<DbVersion>{System.Security.SecurityElement.Escape(dbVersion_)}</DbVersion>");
            builder_.Append($"<ProductVersion>{System.Security.SecurityElement.Escape(prodVersion_)}</ProductVersion>");
            builder_.Append($"<DateLastProductUpdate>{dateLastProductUpdate_.ToString("yyyy-MM-dd HH:mm:ss")}</DateLastProductUpdate>");
            builder_.Append($"<DateLastAffiliatesUpdate>{dateLastAffiliatesUpdate_.ToString("yyyy-MM-dd HH:mm:ss")}</DateLastAffiliatesUpdate>");
            builder_.Append($"<ServerLicenseKey>{System.Security.SecurityElement.Escape(serverLicKey_)}</ServerLicenseKey>");
            builder_.Append($"<PortalLicenseKey>{System.Security.SecurityElement.Escape(portalLicKey_)}</PortalLicenseKey>");
            builder_.Append($"<WebServiceVersion>{System.Security.SecurityElement.Escape(wsServerVersion_)}</WebServiceVersion>");
            builder_.Append($"<PortalLicenseKeys>{System.Security.SecurityElement.Escape(portalLicKeys_)}</PortalLicenseKeys>");
            builder_.Append(@"</QlmResponse>");
            // Return the result
            return Content(builder_.ToString(), "application/xml");
        }

        /// <summary>
        /// This also takes the Ex2 request type. Its output is Ex3 plus three further update dates.
        /// </summary>
        [HttpPost("GetServerInfoEx4")]
        public IActionResult GetServerInfoEx4([FromBody] _GetServerInfoEx2Request request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string dbVersion_ = string.Empty, prodVersion_ = string.Empty, serverLicKey_ = string.Empty, portalLicKey_ = string.Empty, wsServerVersion_ = string.Empty, portalLicKeys_ = string.Empty;
            // The extra dates follow the same MinValue default as the first two.
            DateTime dateLastProductUpdate_ = DateTime.MinValue, dateLastAffiliatesUpdate_ = DateTime.MinValue;
            DateTime dateLastCustomersUpdate_ = DateTime.MinValue, dateLastOrganizationsUpdate_ = DateTime.MinValue, dateLastEmailTemplatesUpdate_ = DateTime.MinValue;
            // Same positional rule as in Ex2, with three more dates appended at the end. Keep this
            // order in step with the element order below only where clients parse by name; the
            // call order itself must follow the service signature.
            QlmLicenseService.GetServerInfoEx4(context_, request.eClientLicenseKey, ref dbVersion_, ref prodVersion_, ref dateLastProductUpdate_, ref dateLastAffiliatesUpdate_,
                ref serverLicKey_, ref portalLicKey_, ref wsServerVersion_, ref portalLicKeys_, ref dateLastCustomersUpdate_, ref dateLastOrganizationsUpdate_, ref dateLastEmailTemplatesUpdate_);
            // Build response XML
            StringBuilder builder_ = new StringBuilder();
            builder_.Append(@"<?xml version=""1.0"" encoding=""utf-8""?>");
            builder_.Append(@"<QlmResponse>");
            builder_.Append($"<DbVersion>{System.Security.SecurityElement.Escape(dbVersion_)}</DbVersion>");
            builder_.Append($"<ProductVersion>{System.Security.SecurityElement.Escape(prodVersion_)}</ProductVersion>");
            builder_.Append($"<DateLastProductUpdate>{dateLastProductUpdate_.ToString("yyyy-MM-dd HH:mm:ss")}</DateLastProductUpdate>");
            builder_.Append($"<DateLastAffiliatesUpdate>{dateLastAffiliatesUpdate_.ToString("yyyy-MM-dd HH:mm:ss")}</DateLastAffiliatesUpdate>");
            builder_.Append($"<ServerLicenseKey>{System.Security.SecurityElement.Escape(serverLicKey_)}</ServerLicenseKey>");
            builder_.Append($"<PortalLicenseKey>{System.Security.SecurityElement.Escape(portalLicKey_)}</PortalLicenseKey>");
            builder_.Append($"<WebServiceVersion>{System.Security.SecurityElement.Escape(wsServerVersion_)}</WebServiceVersion>");
            builder_.Append($"<PortalLicenseKeys>{System.Security.SecurityElement.Escape(portalLicKeys_)}</PortalLicenseKeys>");
            builder_.Append($"<DateLastCustomersUpdate>{dateLastCustomersUpdate_.ToString("yyyy-MM-dd HH:mm:ss")}</DateLastCustomersUpdate>");
            builder_.Append($"<DateLastOrganizationsUpdate>{dateLastOrganizationsUpdate_.ToString("yyyy-MM-dd HH:mm:ss")}</DateLastOrganizationsUpdate>");
            builder_.Append($"<DateLastEmailTemplatesUpdate>{dateLastEmailTemplatesUpdate_.ToString("yyyy-MM-dd HH:mm:ss")}</DateLastEmailTemplatesUpdate>");
            builder_.Append(@"</QlmResponse>");
            // Return the result
            return Content(builder_.ToString(), "application/xml");
        }

        /// <summary>
        /// Unlike Ex2 to Ex4, no XML is built here. The service's string is returned as is, so its
        /// shape and escaping depend entirely on the service. If the service leaves it unset, the
        /// body is empty.
        /// </summary>
        [HttpPost("GetServerInfoEx5")]
        public IActionResult GetServerInfoEx5([FromBody] _GetServerInfoEx2Request request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string serverInformationXml_ = string.Empty;
            QlmLicenseService.GetServerInfoEx5(context_, request.eClientLicenseKey, ref serverInformationXml_);
            // Return the raw XML result
            return Content(serverInformationXml_, "application/xml");
        }

        // PORTAL
        [HttpPost("GetNumberOfPortalCALs")]
        public IActionResult GetNumberOfPortalCALs([FromBody] _GetNumberOfPortalCALsRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            int noOfPortalCALs_ = 0;
            string ex_;
            // The count starts at zero, so a response with no value set by the service reports
            // zero CALs. The error text travels in the same response.
            QlmLicenseService.GetNumberOfPortalCALs(context_, request.eRequestor, ref noOfPortalCALs_, out ex_);
            // Wrap and return the result
            return WrapIntResponse("NumberOfPortalCALs", noOfPortalCALs_, ex_);
        }

        // EXTENSION LICENSE KEY
        [HttpPost("ActivateExtensionLicense")]
        public IActionResult ActivateExtensionLicense([FromBody] _ExtensionLicenseRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string extensionLicenseResponse_;
            // The six request fields are forwarded by position. Activate and Validate share both
            // the request type and the argument order.
            QlmLicenseService.ActivateExtensionLicense(context_, request.eLicenseKey, request.extensionName, request.productID,
                request.majorVersion, request.minorVersion, request.publicKey, out extensionLicenseResponse_);
            // Return the result
            return Content(extensionLicenseResponse_, "application/xml");
        }

        [HttpPost("ValidateExtensionLicense")]
        public IActionResult ValidateExtensionLicense([FromBody] _ExtensionLicenseRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string extensionLicenseResponse_;
            // Uses the same argument list as ActivateExtensionLicense; only the service operation
            // differs.
            QlmLicenseService.ValidateExtensionLicense(context_, request.eLicenseKey, request.extensionName, request.productID,
                request.majorVersion, request.minorVersion, request.publicKey, out extensionLicenseResponse_);
            // Return the result
            return Content(extensionLicenseResponse_, "application/xml");
        }

        // Call the internal function; Refer to help documentation for API details;
        [HttpPost("ActivatePortalLicenseKey")]
        public IActionResult ActivatePortalLicenseKey([FromBody] _PortalLicenseKeyRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string licenseKeyResponse_;
            // Activate and Release share one request type holding a single key.
            QlmLicenseService.ActivatePortalLicenseKey(context_, request.ePortalLicenseKey, out licenseKeyResponse_);
            // Return the result
            return Content(licenseKeyResponse_, "application/xml");
        }

        // Call the internal function;
        [HttpPost("ReleasePortalLicenseKey")]
        public IActionResult ReleasePortalLicenseKey([FromBody] _PortalLicenseKeyRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string licenseKeyResponse_;
            // The service's XML is returned without wrapping.
            QlmLicenseService.ReleasePortalLicenseKey(context_, request.ePortalLicenseKey, out licenseKeyResponse_);
            // Return the result
            return Content(licenseKeyResponse_, "application/xml");
		}

        // Call the internal function; Refer to help documentation for API details;
        [HttpPost("ActivatePortalCALs")]
        public IActionResult ActivatePortalCALs([FromBody] _PortalLicenseKeysRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string portalCALsResponse_;
            // Unlike ReleasePortalCAL, this takes the plural request type, ePortalLicenseKeys.
            QlmLicenseService.ActivatePortalCALs(context_, request.ePortalLicenseKeys, out portalCALsResponse_);
            // Return the result
            return Content(portalCALsResponse_, "application/xml");
        }

        // Call the internal function;
        [HttpPost("ReleasePortalCAL")]
        public IActionResult ReleasePortalCAL([FromBody] _PortalLicenseKeyRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string portalCALsResponse_;
            // Releases one CAL using the single-key request type.
            QlmLicenseService.ReleasePortalCAL(context_, request.ePortalLicenseKey, out portalCALsResponse_);
            // Return the result
            return Content(portalCALsResponse_, "application/xml");
        }

        // LOGGING/DIAGNOSTICS

        // Call the internal function;
        [HttpPost("UpdateLoggingLevel")]
        public IActionResult UpdateLoggingLevel([FromBody] _UpdateLoggingLevelRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string result;
            // The level is forwarded as given, and the result is returned as XML.
            QlmLicenseService.UpdateLoggingLevel(context_, request.loggingLevel, out result);
            // Return the result
            return Content(result, "application/xml");
        }

		// Call the internal function;
        [HttpPost("DeleteEvents")]
        public IActionResult DeleteEvents([FromBody] _DeleteByFilterRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string result;
            // The three bulk delete endpoints share one filter request and differ only in the
            // target table.
            QlmLicenseService.DeleteEvents(context_, request.eFilter, out result);
            // Return the result
            return Content(result, "application/xml");
        }

        // Call the internal function;
        [HttpPost("DeleteAuditTrail")]
        public IActionResult DeleteAuditTrail([FromBody] _DeleteByFilterRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string result;
            // Same filter request, applied to the audit trail.
            QlmLicenseService.DeleteAuditTrail(context_, request.eFilter, out result);
            // Return the result
            return Content(result, "application/xml");
        }

        // Call the internal function;
        [HttpPost("DeleteActivationAttempts")]
        public IActionResult DeleteActivationAttempts([FromBody] _DeleteByFilterRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string result;
            // Same filter request, applied to activation attempts.
            QlmLicenseService.DeleteActivationAttempts(context_, request.eFilter, out result);
            // Return the result
            return Content(result, "application/xml");
        }

        // Call the internal function;
        [HttpPost("DeleteActivationAttempt")]
        public IActionResult DeleteActivationAttempt([FromBody] _DeleteActivationAttemptRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string result;
            // Deletes one attempt by its ID rather than by filter.
            QlmLicenseService.DeleteActivationAttempt(context_, request.eID, out result);
            // Return the result
            return Content(result, "application/xml");
        }

        // AUTHENTICATION

        // Let's have a login function;
        [HttpPost("LogIn")]
        public IActionResult LogIn([FromBody] _LogInRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string logInResult_;
            // Login uses the identityUserManager member, while the mobile endpoints get their
            // manager from GetUserAccountsMgr.
            QlmLicenseService.LogIn(context_, identityUserManager, request.userName, request.ePassword, out logInResult_);
            // Return the login result
            return Content(logInResult_, "application/xml");
        }

        // MOBILE APP FUNCTIONS
        // Mobile apps use these functions;
        // (1) When user logs in from a mobile app;
        [HttpPost("MobileAppLogin")]
        public IActionResult MobileAppLogin([FromBody] _MobileAppLoginRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string logInResult_ = QlmLicenseService.MobileAppLogin(context_, GetUserAccountsMgr(context_), request.userName, request.ePassword, request.deviceId, request.deviceName, request.forceLogin).Result;
            // Return the result
            return Content(logInResult_, "application/xml");
        }

        // (2) Verify an existing mobile app session;
        [HttpPost("MobileAppVerifySession")]
        public IActionResult MobileAppVerifySession([FromBody] _MobileAppVerifySessionRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string verifySessionResult_;
            // The basic form sends an empty device name. MobileAppVerifySessionEx is the variant
            // that forwards the caller's device name.
            QlmLicenseService.MobileAppVerifySession(context_, GetUserAccountsMgr(context_), request.userName, request.ePassword, request.deviceId, string.Empty, out verifySessionResult_);
            // Return the result
            return Content(verifySessionResult_, "application/xml");
        }
        /// <summary>
        /// Same service call as MobileAppVerifySession, with request.deviceName in place of an
        /// empty string.
        /// </summary>
        [HttpPost("MobileAppVerifySessionEx")]
        public IActionResult MobileAppVerifySessionEx([FromBody] _MobileAppVerifySessionExRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string verifySessionResult_;
            // The argument order matches the basic variant, so both variants reach one service
            // method.
            QlmLicenseService.MobileAppVerifySession(context_, GetUserAccountsMgr(context_), request.userName, request.ePassword, request.deviceId, request.deviceName, out verifySessionResult_);
            // Return the result
            return Content(verifySessionResult_, "application/xml");
        }


        // (3) When user logs out from the mobile app;
        [HttpPost("MobileAppLogout")]
        public IActionResult MobileAppLogout([FromBody] _MobileAppLogoutRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string logOutResult_;
            // The session is identified by user name, device ID and session token together.
            QlmLicenseService.MobileAppLogout(context_, request.eUserName, request.deviceId, request.sessionToken, out logOutResult_);
            // Return the result
            return Content(logOutResult_, "application/xml");
        }

        // (4) Reset mobile app sessions;
        [HttpPost("MobileAppResetSessions")]
        public IActionResult MobileAppResetSessions([FromBody] _MobileAppResetSessionsRequest request)
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string logOutResult_;
            // Resets the sessions of the given user; no device ID is passed.
            QlmLicenseService.MobileAppResetSessions(context_, request.eUserName, out logOutResult_);
            // Return the result
            return Content(logOutResult_, "application/xml");
        }

        // OTHER
        // Ping HTTP: /PingHttp; Accept GET and POST.
        [HttpGet("PingHttp")]
        [HttpPost("PingHttp")]
        public IActionResult PingHttp()
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext, QlmServerHelper.QlmContext.RequestSource.HttpMethod_Get);
            // Simply call the internal function
            QlmLicenseServiceRest.PingHttp(context_);
            // EmptyResult writes nothing, so any body the client gets comes from the PingHttp call
            // above.
            return new EmptyResult();
        }

        // Ping: /api/v1/QlmApi/Ping
        [HttpGet("Ping")]
        public IActionResult Ping()
        {
            // Get connection string
            string url = QlmLicenseServiceRest.GetConnectionString();
            // Create context object
            QlmServerHelper.QlmContext context_ = new QlmServerHelper.QlmContext(url, HttpContext);
            // Call the internal function
            string pingResponse_;
            // Unlike PingHttp, this route accepts only GET and returns the ping text as XML.
            QlmLicenseServiceRest.Ping(context_, out pingResponse_);
            // Return the result
            return Content(pingResponse_, "application/xml");
        }

		#endregion
	}
}
