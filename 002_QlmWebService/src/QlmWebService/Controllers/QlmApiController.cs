using System;
using System.Collections.Specialized;
using System.Security;
using System.Text;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using QlmWebService.Model;
using QlmWebService.Model.SOAP;
using QlmServerHelper;
using QlmLicenseLib;
using QlmRestService;
using QlmServerUtils;

namespace QlmWebService.Controllers
{


    [ApiController]
    //
    // Summary:
    //     Configures a route at the controller level.
    [Route("api/v{version:apiVersion}/[controller]")]
    //
    // Summary:
    //     Specifies the API version that the controller supports.
    [ApiVersionAttribute(1D)]
    [Microsoft.AspNetCore.Authorization.AllowAnonymous]
    [Produces("application/xml", "application/json")]
    public partial class QlmApiController : ControllerBase
    {

        //
        // Summary:
        //     Defines the name of the class.
        const string ControllerName = "QlmApiController";

        //
        // Summary:
        //     Represents the HTTP context of the current request.
        public HttpContext? CurrentContext;

        //
        // Summary:
        //     Represents the QLM context used throughout the controller.
        public QlmContext? qlmContext;

        //
        // Summary:
        //     Represents the user manager for QLM identity users.
        private readonly UserManager<QlmIdentityUser> _userManager;

        //
        // Summary:
        //     Represents the QLM identity user manager.
        private readonly QlmIdentityUserManager? identityUserManager = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmApiController"/> class.
        /// </summary>
        /// <param name="config">The application configuration options.</param>
        /// <param name="configuration">The application configuration.</param>
        /// <param name="userManager">The QLM identity user manager.</param>
        /// <param name="signInManager">The sign in manager.</param>
        /// <param name="dbContext">The identity database context.</param>
        /// <param name="serviceProvider">The service provider.</param>
        /// <returns>Returns nothing.</returns>
        public QlmApiController(IOptions<QlmWebServiceSettings> config, IConfiguration configuration, UserManager<QlmIdentityUser> userManager, SignInManager<QlmIdentityUser> signInManager, QlmIdentityDbContext dbContext, IServiceProvider serviceProvider)
        {

            QlmWebServiceHelper._config = config;
            global::QlmWebService.Properties.Settings._config = configuration;
            if (identityUserManager == null)
            {

                //
                // Summary:
                //     Object representing the QLM identity user manager.
                identityUserManager = new QlmIdentityUserManager(userManager, signInManager, serviceProvider);
                _userManager = userManager;
            }

            qlmContext = new QlmContext(QlmWebServiceHelper.GetConnectionString(), HttpContext);
        }

        //
        // Summary:
        //     Gets the user accounts manager instance using the given QLM context.
        private QlmUserAccountsMgr? GetUserAccountsMgr(QlmServerHelper.QlmContext qlmContext)
        {
            QlmUserAccountsMgr userAccountsMgr = new QlmUserAccountsMgr(qlmContext, 0, QlmLicenseServiceRest.LoggingLevel, identityUserManager);
            return userAccountsMgr;
        }

        //
        // Summary:
        //     Checks that the given content is a proper XML string response.
        //     Returns an error message when it is not, or an empty string otherwise.
        private static string ValidateContent(string content)
        {
            if (string.IsNullOrEmpty(content))
                return "#Server Error. Response is not a proper XML.#";

            //  Check that the string has a proper framing.
            string mail_info_string_lower = content.ToLower();

            if ((!mail_info_string_lower.Contains("<arrayofstring>")) &&
                (!mail_info_string_lower.Contains("<string")))
            {
                return "#Server Error. Response is not a proper XML.#";
            }

            return string.Empty;
        }

        //
        // Summary:
        //     Wraps the given XML fragments in a QlmResponse element, dropping their XML declarations.
        private ContentResult WrapInQlmResponse(params string[] xmlFragments)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sb.Append("<QlmResponse>");

            foreach (string fragment in xmlFragments)
            {
                string text = fragment ?? string.Empty;

                //  Drop the XML declaration of the fragment.
                if (text.StartsWith("<?xml", StringComparison.OrdinalIgnoreCase))
                {
                    int declarationEnd = text.IndexOf("?>", StringComparison.Ordinal);
                    if (declarationEnd >= 0)
                        text = text.Substring(declarationEnd + 2).TrimStart();
                }

                sb.Append(text);
            }

            sb.Append("</QlmResponse>");
            return Content(sb.ToString(), "application/xml");
        }

        //
        // Summary:
        //     Wraps an encrypted XML string and a result fragment in a QlmResponse element.
        private ContentResult WrapEncryptedXmlResponse(string encryptedXml, string resultFragment)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sb.Append("<QlmResponse>");
            sb.Append("<exml>");
            sb.Append(SecurityElement.Escape(encryptedXml ?? string.Empty));
            sb.Append("</exml>");
            AppendResultFragment(sb, resultFragment);
            sb.Append("</QlmResponse>");
            return Content(sb.ToString(), "application/xml");
        }

        //
        // Summary:
        //     Wraps a date value and a result fragment in a QlmResponse element.
        private ContentResult WrapDateTimeResponse(string elementName, DateTime dateValue, string resultFragment)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sb.Append("<QlmResponse>");
            sb.Append($"<{elementName}>{dateValue.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)}</{elementName}>");
            AppendResultFragment(sb, resultFragment);
            sb.Append("</QlmResponse>");
            return Content(sb.ToString(), "application/xml");
        }

        //
        // Summary:
        //     Wraps a byte array, as Base64, and a result fragment in a QlmResponse element.
        private ContentResult WrapBytesResponse(string elementName, byte[] bytes, string resultFragment)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sb.Append("<QlmResponse>");
            string encoded = bytes != null ? Convert.ToBase64String(bytes) : string.Empty;
            sb.Append($"<{elementName}>{encoded}</{elementName}>");
            AppendResultFragment(sb, resultFragment);
            sb.Append("</QlmResponse>");
            return Content(sb.ToString(), "application/xml");
        }

        //
        // Summary:
        //     Wraps a string collection, one Item element per entry, and a result fragment in a QlmResponse element.
        private ContentResult WrapStringCollectionResponse(string elementName, StringCollection collection, string resultFragment)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sb.Append("<QlmResponse>");
            sb.Append($"<{elementName}>");

            if (collection != null)
            {
                foreach (string item in collection)
                {
                    sb.Append($"<Item>{SecurityElement.Escape(item ?? string.Empty)}</Item>");
                }
            }

            sb.Append($"</{elementName}>");
            AppendResultFragment(sb, resultFragment);
            sb.Append("</QlmResponse>");
            return Content(sb.ToString(), "application/xml");
        }

        //
        // Summary:
        //     Wraps product identification and a result fragment in a QlmResponse element.
        private ContentResult WrapProductInfoResponse(int productID, int major, int minor, string resultFragment)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sb.Append("<QlmResponse>");
            sb.Append($"<ProductID>{productID}</ProductID>");
            sb.Append($"<MajorVersion>{major}</MajorVersion>");
            sb.Append($"<MinorVersion>{minor}</MinorVersion>");
            AppendResultFragment(sb, resultFragment);
            sb.Append("</QlmResponse>");
            return Content(sb.ToString(), "application/xml");
        }

        //
        // Summary:
        //     Wraps an integer value and a result fragment in a QlmResponse element.
        private ContentResult WrapIntResponse(string elementName, int value, string resultFragment)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sb.Append("<QlmResponse>");
            sb.Append($"<{elementName}>{value}</{elementName}>");
            AppendResultFragment(sb, resultFragment);
            sb.Append("</QlmResponse>");
            return Content(sb.ToString(), "application/xml");
        }

        //
        // Summary:
        //     Wraps a string value and a result fragment in a QlmResponse element.
        private ContentResult WrapStringResponse(string elementName, string value, string resultFragment)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sb.Append("<QlmResponse>");
            sb.Append($"<{elementName}>{SecurityElement.Escape(value ?? string.Empty)}</{elementName}>");
            AppendResultFragment(sb, resultFragment);
            sb.Append("</QlmResponse>");
            return Content(sb.ToString(), "application/xml");
        }

        //
        // Summary:
        //     Wraps a date value, a data set fragment and a result fragment in a QlmResponse element.
        private ContentResult WrapDateTimeDataSetResponse(string dateElementName, DateTime dateValue, string dataSetFragment, string resultFragment)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sb.Append("<QlmResponse>");
            sb.Append($"<{dateElementName}>{dateValue.ToString("yyyy-MM-dd HH:mm:ss")}</{dateElementName}>");
            AppendResultFragment(sb, dataSetFragment);
            AppendResultFragment(sb, resultFragment);
            sb.Append("</QlmResponse>");
            return Content(sb.ToString(), "application/xml");
        }

        //
        // Summary:
        //     Wraps a date value, an encrypted data set and a result fragment in a QlmResponse element.
        private ContentResult WrapEncryptedDataSetResponse(string dateElementName, DateTime dateValue, string encryptedDataSet, string resultFragment)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sb.Append("<QlmResponse>");
            sb.Append($"<{dateElementName}>{dateValue.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)}</{dateElementName}>");
            sb.Append("<eDataSet>");
            sb.Append(SecurityElement.Escape(encryptedDataSet ?? string.Empty));
            sb.Append("</eDataSet>");
            AppendResultFragment(sb, resultFragment);
            sb.Append("</QlmResponse>");
            return Content(sb.ToString(), "application/xml");
        }

        //
        // Summary:
        //     Wraps an encrypted data set and a result fragment in a QlmResponse element.
        private ContentResult WrapEncryptedDataSetOnlyResponse(string encryptedDataSet, string resultFragment)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sb.Append("<QlmResponse>");
            sb.Append("<eDataSet>");
            sb.Append(SecurityElement.Escape(encryptedDataSet ?? string.Empty));
            sb.Append("</eDataSet>");
            AppendResultFragment(sb, resultFragment);
            sb.Append("</QlmResponse>");
            return Content(sb.ToString(), "application/xml");
        }

        //
        // Summary:
        //     Wraps a data set and a result fragment in a QlmResponse element.
        private ContentResult WrapdDataSetOnlyResponse(string dataSet, string resultFragment)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sb.Append("<QlmResponse>");
            sb.Append("<dataSet>");
            sb.Append(SecurityElement.Escape(dataSet ?? string.Empty));
            sb.Append("</dataSet>");
            AppendResultFragment(sb, resultFragment);
            sb.Append("</QlmResponse>");
            return Content(sb.ToString(), "application/xml");
        }

        //
        // Summary:
        //     Wraps the server information in a QlmResponse element.
        private ContentResult WrapServerInfoResponse(string dbVersion, DateTime dateLastProductUpdate, DateTime dateLastAffiliatesUpdate)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sb.Append("<QlmResponse>");
            sb.Append($"<DbVersion>{SecurityElement.Escape(dbVersion)}</DbVersion>");
            sb.Append($"<DateLastProductUpdate>{dateLastProductUpdate.ToString("yyyy-MM-dd HH:mm:ss")}</DateLastProductUpdate>");
            sb.Append($"<DateLastAffiliatesUpdate>{dateLastAffiliatesUpdate.ToString("yyyy-MM-dd HH:mm:ss")}</DateLastAffiliatesUpdate>");
            sb.Append("</QlmResponse>");
            return Content(sb.ToString(), "application/xml");
        }

        //
        // Summary:
        //     Wraps the extended server information in a QlmResponse element.
        private ContentResult WrapServerInfoExResponse(string dbVersion, string productVersion, DateTime dateLastProductUpdate, DateTime dateLastAffiliatesUpdate)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sb.Append("<QlmResponse>");
            sb.Append($"<DbVersion>{SecurityElement.Escape(dbVersion)}</DbVersion>");
            sb.Append($"<ProductVersion>{SecurityElement.Escape(productVersion)}</ProductVersion>");
            sb.Append($"<DateLastProductUpdate>{dateLastProductUpdate.ToString("yyyy-MM-dd HH:mm:ss")}</DateLastProductUpdate>");
            sb.Append($"<DateLastAffiliatesUpdate>{dateLastAffiliatesUpdate.ToString("yyyy-MM-dd HH:mm:ss")}</DateLastAffiliatesUpdate>");
            sb.Append("</QlmResponse>");
            return Content(sb.ToString(), "application/xml");
        }

        //
        // Summary:
        //     Wraps the organization information and a result fragment in a QlmResponse element.
        private ContentResult WrapOrganizationResponse(QlmOrganizationInfo orgInfo, string resultFragment)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sb.Append("<QlmResponse>");

            if (orgInfo != null)
            {
                sb.Append("<OrganizationInfo>");
                sb.Append($"<OrganizationID>{orgInfo.OrganizationID}</OrganizationID>");
                sb.Append($"<OrganizationName>{SecurityElement.Escape(orgInfo.OrganizationName ?? string.Empty)}</OrganizationName>");
                sb.Append($"<Domains>{SecurityElement.Escape(orgInfo.Domains ?? string.Empty)}</Domains>");
                sb.Append($"<PrimaryContactID>{orgInfo.PrimaryContactID}</PrimaryContactID>");
                sb.Append($"<SecondaryContactID>{orgInfo.SecondaryContactID}</SecondaryContactID>");
                sb.Append($"<OrganizationNotes>{SecurityElement.Escape(orgInfo.OrganizationNotes?.ToString() ?? string.Empty)}</OrganizationNotes>");
                sb.Append($"<UserGroupID>{SecurityElement.Escape(orgInfo.UserGroupID ?? string.Empty)}</UserGroupID>");
                sb.Append($"<AllowOrganizationUsersToAcquireLicenses>{orgInfo.AllowOrganizationUsersToAcquireLicenses}</AllowOrganizationUsersToAcquireLicenses>");
                sb.Append("</OrganizationInfo>");
            }

            AppendResultFragment(sb, resultFragment);
            sb.Append("</QlmResponse>");
            return Content(sb.ToString(), "application/xml");
        }

        //
        // Summary:
        //     Wraps the analytics information in a QlmResponse element.
        private ContentResult WrapAnalyticsInfoResponse(AnalyticsInfo ai)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sb.Append("<QlmResponse>");

            if (ai != null)
            {
                sb.Append("<AnalyticsInfo>");
                sb.Append($"<InstallID>{SecurityElement.Escape(ai.InstallID ?? string.Empty)}</InstallID>");
                sb.Append($"<SoftwareVersion>{SecurityElement.Escape(ai.SwVersion ?? string.Empty)}</SoftwareVersion>");
                sb.Append($"<SwVersion>{SecurityElement.Escape(ai.SwVersion ?? string.Empty)}</SwVersion>");
                sb.Append($"<OsVersion>{SecurityElement.Escape(ai.OsVersion ?? string.Empty)}</OsVersion>");
                sb.Append($"<ComputerName>{SecurityElement.Escape(ai.ComputerName ?? string.Empty)}</ComputerName>");
                sb.Append($"<ComputerID>{SecurityElement.Escape(ai.ComputerID ?? string.Empty)}</ComputerID>");
                sb.Append($"<ActivationKey>{SecurityElement.Escape(ai.ActivationKey ?? string.Empty)}</ActivationKey>");
                sb.Append($"<ComputerKey>{SecurityElement.Escape(ai.ComputerKey ?? string.Empty)}</ComputerKey>");
                sb.Append($"<Trial>{ai.Trial}</Trial>");
                sb.Append($"<ProductName>{SecurityElement.Escape(ai.ProductName ?? string.Empty)}</ProductName>");
                sb.Append($"<MajorVersion>{ai.MajorVersion}</MajorVersion>");
                sb.Append($"<MinorVersion>{ai.MinorVersion}</MinorVersion>");
                sb.Append($"<ExpiryDate>{ai.ExpiryDate.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)}</ExpiryDate>");
                sb.Append($"<InstallDate>{ai.InstallDate.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)}</InstallDate>");
                sb.Append($"<UninstallDate>{ai.UninstallDate.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)}</UninstallDate>");
                sb.Append($"<LastAccessedDate>{ai.LastAccessedDate.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)}</LastAccessedDate>");
                sb.Append($"<IdleDays>{ai.IdleDays}</IdleDays>");
                sb.Append($"<DaysInstalled>{ai.DaysInstalled}</DaysInstalled>");
                sb.Append($"<DaysUsed>{ai.DaysUsed}</DaysUsed>");
                sb.Append($"<CustomData1>{SecurityElement.Escape(ai.CustomData1 ?? string.Empty)}</CustomData1>");
                sb.Append($"<CustomData2>{SecurityElement.Escape(ai.CustomData2 ?? string.Empty)}</CustomData2>");
                sb.Append($"<CustomData3>{SecurityElement.Escape(ai.CustomData3 ?? string.Empty)}</CustomData3>");
                sb.Append($"<ErrorMessage>{SecurityElement.Escape(ai.ErrorMessage ?? string.Empty)}</ErrorMessage>");
                sb.Append("</AnalyticsInfo>");
            }

            sb.Append("</QlmResponse>");
            return Content(sb.ToString(), "application/xml");
        }

        //
        // Summary:
        //     Appends a result fragment to the response, dropping its XML declaration.
        private static void AppendResultFragment(StringBuilder sb, string fragment)
        {
            if (string.IsNullOrEmpty(fragment))
                return;

            string text = fragment;

            if (text.Contains("<?xml", StringComparison.OrdinalIgnoreCase))
            {
                int declarationEnd = text.IndexOf("?>", StringComparison.Ordinal);
                if (declarationEnd >= 0)
                    text = text.Substring(declarationEnd + 2).TrimStart();
            }

            sb.Append(text);
        }

        [HttpGet("GetActivationKey")]
        [HttpPost("GetActivationKey")]
        public IActionResult GetActivationKey()
        {
            string sConnectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext qlmContext = new QlmContext(sConnectionString, HttpContext, QlmContext.RequestSource.HttpMethod_Create);
            QlmLicenseServiceRest.GetActivationKey(qlmContext);
            return new EmptyResult();
        }

        [HttpGet("GetActivationKeyWithExpiryDate")]
        [HttpPost("GetActivationKeyWithExpiryDate")]
        public IActionResult GetActivationKeyWithExpiryDate()
        {
            string sConnectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext qlmContext = new QlmContext(sConnectionString, HttpContext, QlmContext.RequestSource.HttpMethod_Create);
            QlmLicenseServiceRest.GetActivationKeyWithExpiryDate(qlmContext);
            return new EmptyResult();
        }

        [HttpGet("RequestAuthorizationCodeForActivationHttp")]
        [HttpPost("RequestAuthorizationCodeForActivationHttp")]
        public IActionResult RequestAuthorizationCodeForActivationHttp()
        {
            string sConnectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext qlmContext = new QlmContext(sConnectionString, HttpContext, QlmContext.RequestSource.HttpMethod_Get);
            QlmLicenseServiceRest.RequestAuthorizationCodeForActivationHttp(qlmContext);
            return new EmptyResult();
        }

        [HttpGet("ActivateKeyByAuthorizationCodeHttp")]
        [HttpPost("ActivateKeyByAuthorizationCodeHttp")]
        public IActionResult ActivateKeyByAuthorizationCodeHttp()
        {
            string sConnectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext qlmContext = new QlmContext(sConnectionString, HttpContext, QlmContext.RequestSource.HttpMethod_Get);
            QlmLicenseServiceRest.ActivateKeyByAuthorizationCodeHttp(qlmContext);
            return new EmptyResult();
        }

        #region IssueActivationKey

        /// <summary>
        /// Send a customer email address and the product ID of the product to issue an activation key.
        /// </summary>
        /// <param name="eEmail">Encoded customers email address.</param>
        /// <param name="productId">Product identifier.</param>
        /// <param name="majorVersion">Integer value representing the major product version.</param>
        /// <param name="minorVersion">Integer value representing the minor product version.</param>
        /// <param name="quantity">Number of activation keys to return in a single call.</param>
        /// <param name="maintenance">Apply maintenance. (Beginning with QLM version 7.0).</param>
        /// <param name="generic">Generate generic activation keys.</param>
        /// <param name="multipleActivationsKey">Create a multiple activations key. It can be converted to a single activation key once activated.</param>
        /// <param name="qlmVersion">QLM version.</param>
        /// <param name="features">Additional features.</param>
        /// <param name="userData1">User Assigned data.</param>
        /// <param name="affiliateID">Affiliate identifier.</param>
        /// <param name="expiryDate">Future date when the license key expires.</param>
        /// <param name="expiryDuration">Number of days after activation when the key expires.</param>
        /// <returns></returns>
        [HttpPost("IssueActivationKey")]
        public IActionResult IssueActivationKey([FromBody] _IssueActivationKeyRequest request)
        {

            //
            // Summary:
            //     Define HTTP context source.
            string sConnectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext qlmContext = new QlmContext(sConnectionString, HttpContext);

            string keys;
            QlmLicenseServer.QlmLicenseService.IssueActivationKey(qlmContext, request.eEmail, request.productId, request.majorVersion, request.minorVersion,
                    request.quantity, request.maintenance, request.generic, request.multipleActivationsKey, request.qlmVersion, request.features ?? new int[0],
                    request.userData1, request.affiliateID, request.expiryDate, request.expiryDuration, out keys);

            return Content(keys, "application/xml");
        }

        /// <summary>
        /// Send a customer email address and the product ID of the product to issue an activation key.
        /// </summary>
        /// <param name="eEmail">Encoded customers email address.</param>
        /// <param name="productId">Product identifier.</param>
        /// <param name="majorVersion">Integer value representing the major product version.</param>
        /// <param name="minorVersion">Integer value representing the minor product version.</param>
        /// <param name="maintenance">Apply maintenance. (Beginning with QLM version 7.0).</param>
        /// <param name="generic">Generate generic activation keys.</param>
        /// <param name="multipleActivationsKey">Create a multiple activations key. It can be converted to a single activation key once activated.</param>
        /// <param name="qlmVersion">QLM version.</param>
        /// <param name="features">Additional features.</param>
        /// <param name="userData1">User Assigned data.</param>
        /// <param name="affiliateID">Affiliate identifier.</param>
        /// <param name="expiryDate">Future date when the license key expires.</param>
        /// <param name="expiryDuration">Number of days after activation when the key expires.</param>
        /// <param name="numFloatingSeats">Total number of floating license seats allocated in the license key.  Deprecated in QLM version 4.0</param>
        /// <param name="orderId">A string value representing the id of the order to which this key is connected.</param>
        /// <returns></returns>
        [HttpPost("IssueActivationKeyEx")]
        public IActionResult IssueActivationKeyEx([FromBody] _IssueActivationKeyExRequest request)
        {

            //
            // Summary:
            //     Define HTTP context source.
            string sConnectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext qlmContext = new QlmContext(sConnectionString, HttpContext);

            //
            // Summary:
            //     Return result.
            string keys;
            QlmLicenseServer.QlmLicenseService.IssueActivationKeyEx(qlmContext, request.eEmail, request.productId, request.majorVersion, request.minorVersion, request.numKeysToIssue, request.numSeats, request.numFloatingSeats,
                request.maintenance, request.generic, request.multipleActivationsKey, request.qlmVersion, request.features ?? new int[0], request.userData1, request.affiliateID,
                request.expiryDate, request.expiryDuration, request.orderID, request.orderStatus, out keys);

            return Content(keys, "application/xml");
        }

        /// <summary>
        /// Send a customer email address and the product ID of the product to issue an activation key.
        /// </summary>
        /// <param name="eEmail">Encoded customers email address.</param>
        /// <param name="productId">Product identifier.</param>
        /// <param name="majorVersion">Integer value representing the major product version.</param>
        /// <param name="minorVersion">Integer value representing the minor product version.</param>
        /// <param name="maintenance">Apply maintenance. (Beginning with QLM version 7.0).</param>
        /// <param name="generic">Generate generic activation keys.</param>
        /// <param name="multipleActivationsKey">Create a multiple activations key. It can be converted to a single activation key once activated.</param>
        /// <param name="qlmVersion">QLM version.</param>
        /// <param name="features">Additional features.</param>
        /// <param name="userData1">User Assigned data.</param>
        /// <param name="affiliateID">Affiliate identifier.</param>
        /// <param name="expiryDate">Future date when the license key expires.</param>
        /// <param name="expiryDuration">Number of days after activation when the key expires.</param>
        /// <param name="numFloatingSeats">Total number of floating license seats allocated in the license key.  Deprecated in QLM version 4.0</param>
        /// <param name="orderId">A string value representing the id of the order to which this key is connected.</param>
        /// <param name="comment">A name or comment to be associated with the generated activation key.</param>
        /// <returns></returns>
        [HttpPost("IssueActivationKeyEx2")]
        public IActionResult IssueActivationKeyEx2([FromBody] _IssueActivationKeyEx2Request request)
        {

            //
            // Summary:
            //     Define HTTP context source.
            string sConnectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext qlmContext = new QlmContext(sConnectionString, HttpContext);

            //
            // Summary:
            //     Return result.
            string result;
            QlmLicenseServer.QlmLicenseService.IssueActivationKeyEx2(qlmContext, request.eEmail, request.productId, request.majorVersion, request.minorVersion, request.numKeysToIssue,
                request.numSeats, request.numFloatingSeats, request.maintenance, request.generic, request.multipleActivationsKey, request.qlmVersion, request.features ?? new int[0],
                request.userData1, request.affiliateID, request.expiryDate, request.expiryDuration, request.orderID, request.orderStatus, request.comment, out result);

            return Content(result, "application/xml");
        }

        /// <summary>
        /// Send a customer email address and the product ID of the product to issue an activation key.
        /// </summary>
        /// <param name="eEmail">Encoded customers email address.</param>
        /// <param name="productId">Product identifier.</param>
        /// <param name="majorVersion">Integer value representing the major product version.</param>
        /// <param name="minorVersion">Integer value representing the minor product version.</param>
        /// <param name="maintenance">Apply maintenance. (Beginning with QLM version 7.0).</param>
        /// <param name="generic">Generate generic activation keys.</param>
        /// <param name="multipleActivationsKey">Create a multiple activations key. It can be converted to a single activation key once activated.</param>
        /// <param name="qlmVersion">QLM version.</param>
        /// <param name="features">Additional features.</param>
        /// <param name="userData1">User Assigned data.</param>
        /// <param name="affiliateID">Affiliate identifier.</param>
        /// <param name="expiryDate">Future date when the license key expires.</param>
        /// <param name="expiryDuration">Number of days after activation when the key expires.</param>
        /// <param name="numFloatingSeats">Total number of floating license seats allocated in the license key.  Deprecated in QLM version 4.0</param>
        /// <param name="orderId">A string value representing the id of the order to which this key is connected.</param>
        /// <param name="comment">A name or comment to be associated with the generated activation key.</param>
        /// <param name="licenseModel">A license model. Supported by QLM version 5 and above</param>
        /// <returns></returns>
        [HttpPost("IssueActivationKeyEx3")]
        public IActionResult IssueActivationKeyEx3([FromBody] _IssueActivationKeyEx3Request request)
        {

            //
            // Summary:
            //     Define HTTP context source.
            string sConnectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext qlmContext = new QlmContext(sConnectionString, HttpContext);

            //
            // Summary:
            //     Return result.
            string result;
            QlmLicenseServer.QlmLicenseService.IssueActivationKeyEx3(qlmContext, request.eEmail, request.productId, request.majorVersion, request.minorVersion, request.numKeysToIssue,
                request.numSeats, request.numFloatingSeats, request.maintenance, request.generic, request.multipleActivationsKey, request.qlmVersion, request.features ?? new int[0],
                request.userData1, request.affiliateID, request.expiryDate, request.expiryDuration, request.orderID, request.orderStatus, request.comment, request.licenseModel, out result);

            return Content(result, "application/xml");
        }

        /// <summary>
        /// Send a customer email address and the product ID of the product to issue an activation key.
        /// </summary>
        /// <param name="eEmail">Encoded customers email address.</param>
        /// <param name="productId">Product identifier.</param>
        /// <param name="majorVersion">Integer value representing the major product version.</param>
        /// <param name="minorVersion">Integer value representing the minor product version.</param>
        /// <param name="maintenance">Apply maintenance. (Beginning with QLM version 7.0).</param>
        /// <param name="generic">Generate generic activation keys.</param>
        /// <param name="multipleActivationsKey">Create a multiple activations key. It can be converted to a single activation key once activated.</param>
        /// <param name="qlmVersion">QLM version.</param>
        /// <param name="features">Additional features.</param>
        /// <param name="userData1">User Assigned data.</param>
        /// <param name="affiliateID">Affiliate identifier.</param>
        /// <param name="expiryDate">Future date when the license key expires.</param>
        /// <param name="expiryDuration">Number of days after activation when the key expires.</param>
        /// <param name="numFloatingSeats">Total number of floating license seats allocated in the license key.  Deprecated in QLM version 4.0</param>
        /// <param name="orderId">A string value representing the id of the order to which this key is connected.</param>
        /// <param name="comment">A name or comment to be associated with the generated activation key.</param>
        /// <param name="licenseModel">A license model. Supported by QLM version 5 and above.</param>
        /// <param name="productProperties">Generic product properties in XML format.</param>
        /// <returns></returns>
        [HttpPost("IssueActivationKeyEx4")]
        public IActionResult IssueActivationKeyEx4([FromBody] _IssueActivationKeyEx4Request request)
        {

            //
            // Summary:
            //     Define HTTP context source.
            string sConnectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext qlmContext = new QlmContext(sConnectionString, HttpContext);

            //
            // Summary:
            //     Return result.
            string result;
            QlmLicenseServer.QlmLicenseService.IssueActivationKeyEx4(qlmContext, request.eEmail, request.productId, request.majorVersion, request.minorVersion, request.numKeysToIssue,
                request.numSeats, request.numFloatingSeats, request.maintenance, request.generic, request.multipleActivationsKey, request.qlmVersion, request.features ?? new int[0],
                request.userData1, request.affiliateID, request.expiryDate, request.expiryDuration, request.orderID, request.orderStatus, request.comment, request.licenseModel,
                request.productProperties, out result);

            return Content(result, "application/xml");
        }

        /// <summary>
        /// Send a customer email address and the product ID of the product to issue an activation key.
        /// </summary>
        /// <param name="eEmail">Encoded customers email address.</param>
        /// <param name="productId">Product identifier.</param>
        /// <param name="majorVersion">Integer value representing the major product version.</param>
        /// <param name="minorVersion">Integer value representing the minor product version.</param>
        /// <param name="generic">Generate generic activation keys.</param>
        /// <param name="multipleActivationsKey">Create a multiple activations key. It can be converted to a single activation key once activated.</param>
        /// <param name="qlmVersion">QLM version.</param>
        /// <param name="features">Additional features.</param>
        /// <param name="userData1">User Assigned data.</param>
        /// <param name="affiliateID">Affiliate identifier.</param>
        /// <param name="expiryDate">Future date when the license key expires.</param>
        /// <param name="expiryDuration">Number of days after activation when the key expires.</param>
        /// <param name="numFloatingSeats">Total number of floating license seats allocated in the license key.  Deprecated in QLM version 4.0</param>
        /// <param name="orderId">A string value representing the id of the order to which this key is connected.</param>
        /// <param name="comment">A name or comment to be associated with the generated activation key.</param>
        /// <param name="licenseModel">A license model. Supported by QLM version 5 and above.</param>
        /// <param name="productProperties">Generic product properties in XML format.</param>
        /// <returns></returns>
        [HttpPost("IssueActivationKeyEx5")]
        public IActionResult IssueActivationKeyEx5([FromBody] _IssueActivationKeyEx5Request request)
        {

            return IssueActivationKeyEx5Core(
                request.eEmail,
                request.productId,
                request.majorVersion,
                request.minorVersion,
                request.numKeysToIssue,
                request.numSeats,
                request.numFloatingSeats,
                request.maintenancePlanExpiryDate,
                request.generic,
                request.multipleActivationsKey,
                request.qlmVersion,
                request.features ?? new int[0],
                request.userData1,
                request.affiliateID,
                request.expiryDate,
                request.expiryDuration,
                request.orderID,
                request.orderStatus,
                request.comment,
                request.licenseModel,
                request.productProperties);
        }

        private IActionResult IssueActivationKeyEx5Core(string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, DateTime maintenancePlanExpiryDate, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties)
        {
            //
            // Summary:
            //     Define HTTP context source.
            string sConnectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext qlmContext = new QlmContext(sConnectionString, HttpContext);

            // Check for MintenancePlanDate.
            bool bFound = false;
            if (maintenancePlanExpiryDate > IsUtils.IsDate.MinAspValue)
            {
                bFound = true;
            }

            //
            // Summary:
            //     Return result.
            string result;
            QlmLicenseServer.QlmLicenseService.IssueActivationKeyEx5(qlmContext, eEmail, productId, majorVersion, minorVersion, numKeysToIssue,
                numSeats, numFloatingSeats, bFound, maintenancePlanExpiryDate, generic, multipleActivationsKey, qlmVersion, features, userData1, affiliateID,
                expiryDate, expiryDuration, orderID, orderStatus, comment, licenseModel, productProperties, out result);

            return Content(result, "application/xml");
        }

        #endregion IssueActivationKey

        #region AddUser
        [HttpPost("AddUserEx5")]
        public IActionResult AddUserEx5([FromBody] _AddUserEx5Request request)
        {
            string sConnectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext qlmContext = new QlmContext(sConnectionString, HttpContext);

            var customerInfo = request.customerInfo;

            string result;
            QlmLicenseServer.QlmLicenseService.AddUserEx2(qlmContext, customerInfo, request.updateIfExists, request.createUserAccount, out result);

            return Content(result, "application/xml");
        }

        [HttpPost("AddUserEx4")]
        public IActionResult AddUserEx4([FromBody] _AddUserEx4Request request)
        {
            string sConnectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext qlmContext = new QlmContext(sConnectionString, HttpContext);

            string result;
            QlmLicenseServer.QlmLicenseService.AddUserEx2(qlmContext, request.customerInfo, request.updateIfExists, false, out result);

            return Content(result, "application/xml");
        }

        [HttpPost("AddUserEx3")]
        public IActionResult AddUserEx3([FromBody] _AddUserEx3Request request)
        {
            string sConnectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext qlmContext = new QlmContext(sConnectionString, HttpContext);

            string result;
            QlmLicenseServer.QlmLicenseService.AddUserEx(qlmContext, request.customerName, request.eCustomerEmail, request.customerPhone, request.customerFax, request.customerMobile,
                request.customerCompany, request.customerAddress1, request.customerAddress2, request.customerCity, request.customerState, request.customerZip, request.customerCountry,
                request.customerIP, request.customerNotes, request.includeInMailList, request.affiliateID, request.privacyConsent, request.updateIfExists, request.organizationID, out result);

            return Content(result, "application/xml");
        }

        #endregion AddUser
    }


}
