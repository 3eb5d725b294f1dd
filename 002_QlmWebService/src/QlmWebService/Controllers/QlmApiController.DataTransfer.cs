/*
 * Exposes the license server's data-transfer and administration operations as HTTP POST actions:
 * downloading and uploading products, affiliates, organizations, vendors, queries, e-commerce
 * providers, server properties and user accounts, and deleting licenses and illegal-computer
 * records. Every action follows the same path. It reads the connection string from
 * QlmLicenseServiceRest, builds a new QlmContext from it and the current HttpContext, and hands
 * the fields bound from the JSON body to one static QlmLicenseService method. It then returns what
 * that method produced. Each request gets its own context. The only shared state used here is the
 * controller's identityUserManager, which the user-account actions pass along. Results are either
 * sent back verbatim as application/xml or handed to a Wrap helper together with any timestamp,
 * value or data set the service wrote.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using QlmLicenseLib;
using QlmLicenseServer;
using QlmRestService;
using QlmServerHelper;
using QlmServerUtils;
using System;

namespace QlmWebService.Controllers
{
    public partial class QlmApiController : ControllerBase
    {
        /// <summary>
        /// Forwards the caller's filter to QlmLicenseService.CancelMaintenancePlanByFilter and
        /// returns its reply unchanged. Content sets no status code, so ASP.NET Core sends 200
        /// whether the reply text reports success or an error. Callers must read the XML body to
        /// learn the outcome, and the same holds for every action below that returns Content.
        /// </summary>
        [HttpPost("CancelMaintenancePlanByFilter")]
        public IActionResult CancelMaintenancePlanByFilter([FromBody] _CancelMaintenancePlanByFilterRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            // The context takes both the database connection string and the live HttpContext, so
            // it has to be built inside the action, per request, before any service call that
            // needs it.
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            QlmLicenseService.CancelMaintenancePlanByFilter(ctx, request.eFilter, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("GetSubscriptionExpiryDate")]
        public IActionResult GetSubscriptionExpiryDate([FromBody] _GetSubscriptionExpiryDateRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            DateTime subscriptionExpiryDate;
            string reply;
            // The expiry date comes back through an out parameter beside the reply. The service
            // must assign both, so neither local needs an initial value.
            QlmLicenseService.GetSubscriptionExpiryDate(ctx, request.eActivationKey, request.eComputerKey, out subscriptionExpiryDate, out reply);

            // The date and reply go to WrapDateTimeResponse under the name
            // "SubscriptionExpiryDate". If the service writes a reply but leaves the date at its
            // default, that default is still wrapped and sent.
            return WrapDateTimeResponse("SubscriptionExpiryDate", subscriptionExpiryDate, reply);
        }

        [HttpPost("DownloadProducts")]
        public IActionResult DownloadProducts([FromBody] _DownloadProductsRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            // A request that omits lastProductUpdate gets DateTime.MinValue, the earliest possible
            // DateTime, so the service always receives a concrete timestamp that no stored date
            // can precede.
            DateTime lastProductUpdate = request.lastProductUpdate ?? DateTime.MinValue;
            string dataSet = string.Empty;
            string reply;
            // lastProductUpdate and dataSet are passed by ref, so the service may replace either
            // one. A ref argument must be definitely assigned before the call, which is why
            // dataSet starts as string.Empty. If the service leaves it alone, an empty data set is
            // what gets returned.
            QlmLicenseService.DownloadProducts(ctx, request.eRequest, ref lastProductUpdate, ref dataSet, out reply);

            // The values after the call are what the response carries, not the request's. For
            // example, a request with no timestamp sends DateTime.MinValue in; if the service sets
            // lastProductUpdate to a newer time, that newer time is returned under
            // "LastProductUpdate".
            return WrapEncryptedDataSetResponse("LastProductUpdate", lastProductUpdate, dataSet, reply);
        }

        [HttpPost("DownloadAffiliates")]
        public IActionResult DownloadAffiliates([FromBody] _DownloadAffiliatesRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            // Same timestamp-in, timestamp-out pattern as DownloadProducts, using the request's
            // lastAffiliateUpdate and returning the service's value under "LastAffiliateUpdate".
            DateTime lastAffiliateUpdate = request.lastAffiliateUpdate ?? DateTime.MinValue;
            string dataSet = string.Empty;
            string reply;
            QlmLicenseService.DownloadAffiliates(ctx, request.eRequest, ref lastAffiliateUpdate, ref dataSet, out reply);

            return WrapEncryptedDataSetResponse("LastAffiliateUpdate", lastAffiliateUpdate, dataSet, reply);
        }

        [HttpPost("GetUserGroup")]
        public IActionResult GetUserGroup([FromBody] _GetUserGroupRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string dataSet = string.Empty;
            string reply;
            // No timestamp is exchanged here. The username goes in, and only the data set and
            // reply come back, through WrapEncryptedDataSetOnlyResponse.
            QlmLicenseService.GetUserGroup(ctx, request.eUsername, ref dataSet, out reply);

            return WrapEncryptedDataSetOnlyResponse(dataSet, reply);
        }

        [HttpPost("DownloadOrganizations")]
        public IActionResult DownloadOrganizations([FromBody] _DownloadOrganizationsRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            // The request's timestamp field here is lastUpdate, and it is returned under the plain
            // name "LastUpdate" rather than an entity-specific one.
            DateTime lastUpdate = request.lastUpdate ?? DateTime.MinValue;
            string dataSet = string.Empty;
            string reply;
            QlmLicenseService.DownloadOrganizations(ctx, request.eRequest, ref lastUpdate, ref dataSet, out reply);

            return WrapEncryptedDataSetResponse("LastUpdate", lastUpdate, dataSet, reply);
        }

        [HttpPost("GetOrganizations")]
        public IActionResult GetOrganizations([FromBody] _GetOrganizationsRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string dataSet = string.Empty;
            string reply;
            // Takes a filter instead of a timestamp, so this call has no incremental cutoff. The
            // data set the service fills is returned without any date.
            QlmLicenseService.GetOrganizations(ctx, request.eFilter, ref dataSet, out reply);

            return WrapEncryptedDataSetOnlyResponse(dataSet, reply);
        }

        [HttpPost("UpdateCustomersOrganizationByDomain")]
        public IActionResult UpdateCustomersOrganizationByDomain([FromBody] _UpdateCustomersOrganizationByDomainRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // Only the organization is sent, with no customer identifier. Contrast this with
            // UpdateCustomerOrganization below, which names one customer by email.
            QlmLicenseService.UpdateCustomersOrganizationByDomain(ctx, request.eOrganization, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("UpdateCustomerOrganization")]
        public IActionResult UpdateCustomerOrganization([FromBody] _UpdateCustomerOrganizationRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // customerEmail is forwarded exactly as bound from the body, next to eOrganization;
            // the controller does no lookup or validation of it.
            QlmLicenseService.UpdateCustomerOrganization(ctx, request.eOrganization, request.customerEmail, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("UpdateOrganizationContacts")]
        public IActionResult UpdateOrganizationContacts([FromBody] _UpdateOrganizationContactsRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // The two contact IDs are passed in primary, secondary order. Swapping the arguments
            // would swap the roles the service assigns.
            QlmLicenseService.UpdateOrganizationContacts(ctx, request.eOrganization, request.primaryContactID, request.secondaryContactID, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("DownloadUserAccounts")]
        public IActionResult DownloadUserAccounts([FromBody] _DownloadUserAccountsRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string dataSet = string.Empty;
            string reply;
            // The request field here is eRequestData, where the other download actions use
            // eRequest.
            QlmLicenseService.DownloadUserAccounts(ctx, request.eRequestData, ref dataSet, out reply);

            // The data set goes to WrapdDataSetOnlyResponse, not to the
            // WrapEncryptedDataSetOnlyResponse used by the other data-set-only actions in this
            // controller.
            return WrapdDataSetOnlyResponse(dataSet, reply);
        }

        [HttpPost("DownloadQueries")]
        public IActionResult DownloadQueries([FromBody] _DownloadQueriesRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string dataSet = string.Empty;
            string reply;
            // This variant sends no timestamp. DownloadQueriesEx below adds the ref
            // lastQueriesUpdate exchange and returns the updated value.
            QlmLicenseService.DownloadQueries(ctx, request.eRequest, ref dataSet, out reply);

            return WrapEncryptedDataSetOnlyResponse(dataSet, reply);
        }

        [HttpPost("DownloadQueriesEx")]
        public IActionResult DownloadQueriesEx([FromBody] _DownloadQueriesExRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            DateTime lastQueriesUpdate = request.lastQueriesUpdate ?? DateTime.MinValue;
            string dataSet = string.Empty;
            string reply;
            // Same ref pattern as DownloadProducts: a missing lastQueriesUpdate becomes
            // DateTime.MinValue, and whatever the service leaves in it is returned under
            // "LastQueriesUpdate".
            QlmLicenseService.DownloadQueriesEx(ctx, request.eRequest, ref lastQueriesUpdate, ref dataSet, out reply);

            return WrapEncryptedDataSetResponse("LastQueriesUpdate", lastQueriesUpdate, dataSet, reply);
        }

        [HttpPost("GetVendorID")]
        public IActionResult GetVendorID([FromBody] _GetVendorIDRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // GetUserAccountsMgr is built from the context created just above, so this call must
            // come after ctx is constructed. The request's user field is forwarded as given.
            QlmLicenseService.GetVendorID(ctx, GetUserAccountsMgr(ctx), request.user, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("GetServerProperty")]
        public IActionResult GetServerProperty([FromBody] _GetServerPropertyRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string value, reply;
            // Passes an empty string as the category. GetServerPropertyEx calls the same service
            // method with the caller's category, so the two routes differ only in that argument.
            QlmLicenseService.GetServerProperty(ctx, request.eProperty, "", out value, out reply);

            // The property value arrives through an out parameter and is wrapped under the name
            // "Value" together with the reply.
            return WrapStringResponse("Value", value, reply);
        }

        [HttpPost("GetServerPropertyEx")]
        public IActionResult GetServerPropertyEx([FromBody] _GetServerPropertyExRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string value, reply;
            // Same as GetServerProperty except that request.category is forwarded, letting the
            // caller choose a category instead of the empty one.
            QlmLicenseService.GetServerProperty(ctx, request.eProperty, request.category, out value, out reply);

            return WrapStringResponse("Value", value, reply);
        }

        [HttpPost("DownloadVendors")]
        public IActionResult DownloadVendors([FromBody] _DownloadVendorsRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            DateTime lastVendorUpdate = request.lastVendorUpdate ?? DateTime.MinValue;
            string dataSet = string.Empty;
            string reply;
            // Follows the same ref timestamp and ref data set exchange as the other incremental
            // downloads; the result is returned under "LastVendorUpdate".
            QlmLicenseService.DownloadVendors(ctx, request.eRequest, ref lastVendorUpdate, ref dataSet, out reply);

            return WrapEncryptedDataSetResponse("LastVendorUpdate", lastVendorUpdate, dataSet, reply);
        }

        [HttpPost("DownloadECommerceProviders")]
        public IActionResult DownloadECommerceProviders([FromBody] _DownloadECommerceProvidersRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string encryptedProvidersXml = string.Empty;
            string reply;
            // The ref string starts empty and carries back the provider XML the service writes.
            // WrapEncryptedXmlResponse receives it with the reply, with no timestamp involved.
            QlmLicenseService.DownloadECommerceProviders(ctx, request.eRequest, ref encryptedProvidersXml, out reply);

            return WrapEncryptedXmlResponse(encryptedProvidersXml, reply);
        }

        [HttpPost("UploadProductsEx2")]
        public IActionResult UploadProductsEx2([FromBody] _UploadProductsEx2Request request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // Passes the caller's overwrite flag. The service method is the same UploadProductsEx
            // used by the UploadProductsEx route.
            QlmLicenseService.UploadProductsEx(ctx, request.eVersion, request.productsXml, request.updatedUtcDate, request.overwrite, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("UploadProductsEx")]
        public IActionResult UploadProductsEx([FromBody] _UploadProductsExRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // Fixes overwrite to true. Apart from that, this route matches UploadProductsEx2,
            // which lets the caller choose the flag.
            QlmLicenseService.UploadProductsEx(ctx, request.eVersion, request.productsXml, request.updatedUtcDate, true, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("UploadProducts")]
        public IActionResult UploadProducts([FromBody] _UploadProductsRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // Calls a different service method from the Ex routes, with a single eProductsXml
            // field in place of eVersion and productsXml, plus the update date.
            QlmLicenseService.UploadProducts(ctx, request.eProductsXml, request.updatedUtcDate, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("UploadQueries")]
        public IActionResult UploadQueries([FromBody] _UploadQueriesRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // Unlike the product, affiliate, organization and vendor uploads, this one sends no
            // updatedUtcDate, only the queries XML.
            QlmLicenseService.UploadQueries(ctx, request.eQueriesXml, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("DownloadServerProperties")]
        public IActionResult DownloadServerProperties([FromBody] _DownloadServerPropertiesRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string propertiesXml = string.Empty;
            string encryptedPropertiesXml = string.Empty;
            // The only action here that gets no reply string. propertiesXml is passed by ref and
            // may be replaced. encryptedPropertiesXml is passed by out, so the service must assign
            // it, and its empty starting value never reaches the response.
            QlmLicenseService.DownloadServerProperties(ctx, request.eFilter, ref propertiesXml, out encryptedPropertiesXml);

            // Both strings are handed to WrapInQlmResponse as a two-element array, plain
            // properties first and encrypted second, exactly as the service left them.
            return WrapInQlmResponse(new[] { propertiesXml, encryptedPropertiesXml });
        }

        [HttpPost("UploadServerProperties")]
        public IActionResult UploadServerProperties([FromBody] _UploadServerPropertiesRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // UploadServerProperties and UploadServerPropertiesEx bind the same
            // _UploadServerPropertiesRequest and forward the same ePropertiesXml. They differ only
            // in which service method receives it.
            QlmLicenseService.UploadServerProperties(ctx, request.ePropertiesXml, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("UploadServerPropertiesEx")]
        public IActionResult UploadServerPropertiesEx([FromBody] _UploadServerPropertiesRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // Routes the same request shape to QlmLicenseService.UploadServerPropertiesEx instead
            // of UploadServerProperties.
            QlmLicenseService.UploadServerPropertiesEx(ctx, request.ePropertiesXml, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("SetServerProperties")]
        public IActionResult SetServerProperties([FromBody] _SetServerPropertiesRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // Forwards the caller's properties XML to SetServerProperties, a separate service
            // method from the two upload variants above.
            QlmLicenseService.SetServerProperties(ctx, request.ePropertiesXml, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("SetServerProperty")]
        public IActionResult SetServerProperty([FromBody] _SetServerPropertyRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // Sets one property. Its name, category and value are passed in that order, and the
            // value is forwarded as bound without conversion.
            QlmLicenseService.SetServerProperty(ctx, request.ePropertyName, request.propertyCategory, request.value, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("UploadUserAccounts")]
        public IActionResult UploadUserAccounts([FromBody] _UploadUserAccountsRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // Account changes receive the controller's identityUserManager as well as the
            // per-request context, so the service can use both the database and the identity
            // store.
            QlmLicenseService.UploadUserAccounts(ctx, identityUserManager, request.eUserAccountsXml, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("UnlockUserAccount")]
        public IActionResult UnlockUserAccount([FromBody] _UnlockUserAccountRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // userAccount is forwarded as bound, together with identityUserManager. The reply is
            // returned directly.
            QlmLicenseService.UnlockUserAccount(ctx, identityUserManager, request.userAccount, out reply);
            return Content(reply, "application/xml");
        }

        [HttpPost("CreateUserAccount")]
        public IActionResult CreateUserAccount([FromBody] _UserAccountRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // Create and Update share _UserAccountRequest and forward both the encrypted account
            // and the account object (ua).
            QlmLicenseService.CreateUserAccount(ctx, identityUserManager, request.eUserAccount, request.ua, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("UpdateUserAccount")]
        public IActionResult UpdateUserAccount([FromBody] _UserAccountRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // Binds the same _UserAccountRequest as CreateUserAccount and forwards the same pair
            // of fields to UpdateUserAccount.
            QlmLicenseService.UpdateUserAccount(ctx, identityUserManager, request.eUserAccount, request.ua, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("DeleteUserAccount")]
        public IActionResult DeleteUserAccount([FromBody] _DeleteUserAccountRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // Deletion needs only the encrypted account, not the ua object, plus
            // identityUserManager.
            QlmLicenseService.DeleteUserAccount(ctx, identityUserManager, request.eUserAccount, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("UploadAffiliates")]
        public IActionResult UploadAffiliates([FromBody] _UploadAffiliatesRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // The caller's updatedUtcDate travels with the affiliates XML. The controller does not
            // check or convert it.
            QlmLicenseService.UploadAffiliates(ctx, request.eAffiliatesXml, request.updatedUtcDate, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("UploadOrganizations")]
        public IActionResult UploadOrganizations([FromBody] _UploadOrganizationsRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // Same shape as UploadAffiliates: the organizations XML plus the caller's
            // updatedUtcDate, forwarded unchanged.
            QlmLicenseService.UploadOrganizations(ctx, request.eOrganizationsXml, request.updatedUtcDate, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("UploadVendors")]
        public IActionResult UploadVendors([FromBody] _UploadVendorsRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // Same shape again, for vendors: the XML plus updatedUtcDate.
            QlmLicenseService.UploadVendors(ctx, request.eVendorsXml, request.updatedUtcDate, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("UploadECommerceProviders")]
        public IActionResult UploadECommerceProviders([FromBody] _UploadECommerceProvidersRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // Sends only the providers XML. Unlike the entity uploads above, no update date is
            // passed.
            QlmLicenseService.UploadECommerceProviders(ctx, request.eProvidersXml, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("DeleteLicense")]
        public IActionResult DeleteLicense([FromBody] _DeleteLicenseRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // The caller chooses both the field to match (fieldName) and its value (eFieldValue),
            // and historyTable is forwarded as given. Which record is deleted therefore depends
            // entirely on the request.
            QlmLicenseService.DeleteLicense(ctx, request.fieldName, request.eFieldValue, request.historyTable, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("DeleteLicenseFromHistoryTable")]
        public IActionResult DeleteLicenseFromHistoryTable([FromBody] _DeleteLicenseFromHistoryTableRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // Passes the fixed value -1 where DeleteLicenseFromHistoryTableEx passes the caller's
            // licenseID. This is the only difference between the two routes.
            QlmLicenseService.DeleteLicenseFromHistoryTable(ctx, request.eActivationKey, request.computerID, -1, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("DeleteLicenseFromHistoryTableEx")]
        public IActionResult DeleteLicenseFromHistoryTableEx([FromBody] _DeleteLicenseFromHistoryTableExRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // Forwards request.licenseID to the same service method that the non-Ex route calls
            // with -1.
            QlmLicenseService.DeleteLicenseFromHistoryTable(ctx, request.eActivationKey, request.computerID, request.licenseID, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("DeleteMultipleActivationsKeyLicense")]
        public IActionResult DeleteMultipleActivationsKeyLicense([FromBody] _DeleteMultipleActivationsKeyLicenseRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // Calls DeleteMultipleActivationsKeyLicenseEx with string.Empty as the computer key;
            // the other arguments come from the request.
            QlmLicenseService.DeleteMultipleActivationsKeyLicenseEx(ctx, request.fieldName, request.eFieldValue, request.computerId, string.Empty, request.historyTable, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("DeleteSingleActivationKeyLicense")]
        public IActionResult DeleteSingleActivationKeyLicense([FromBody] _DeleteSingleActivationKeyLicenseRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // Makes exactly the same service call as DeleteMultipleActivationsKeyLicense, with
            // string.Empty as the computer key. The two routes reach the same code and differ only
            // in their request types.
            QlmLicenseService.DeleteMultipleActivationsKeyLicenseEx(ctx, request.fieldName, request.eFieldValue, request.computerId, string.Empty, request.historyTable, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("DeleteMultipleActivationsKeyLicenseEx")]
        public IActionResult DeleteMultipleActivationsKeyLicenseEx([FromBody] _DeleteMultipleActivationsKeyLicenseExRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // Same service method as the two routes above, but forwards the caller's computerKey
            // instead of string.Empty.
            QlmLicenseService.DeleteMultipleActivationsKeyLicenseEx(ctx, request.fieldName, request.eFieldValue, request.computerId, request.computerKey, request.historyTable, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("ResolveIllegalComputer")]
        public IActionResult ResolveIllegalComputer([FromBody] _ResolveIllegalComputerRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // Pairs the activation key with the computer key from the request; both are forwarded
            // unchanged.
            QlmLicenseService.ResolveIllegalComputer(ctx, request.eActivationKey, request.computerKey, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("DeleteIllegalComputer")]
        public IActionResult DeleteIllegalComputer([FromBody] _DeleteIllegalComputerRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // The record is identified only by eId, which is forwarded without any other key.
            QlmLicenseService.DeleteIllegalComputer(ctx, request.eId, out reply);

            return Content(reply, "application/xml");
        }

        [HttpPost("EnableGeneric")]
        public IActionResult EnableGeneric([FromBody] _EnableGenericRequest request)
        {
            string connectionString = QlmLicenseServiceRest.GetConnectionString();
            QlmContext ctx = new QlmContext(connectionString, HttpContext);

            string reply;
            // Uses the same field-name and field-value selection as DeleteLicense, plus the
            // caller's enable flag, forwarded as bound.
            QlmLicenseService.EnableGeneric(ctx, request.fieldName, request.eFieldValue, request.enable, out reply);

            return Content(reply, "application/xml");
        }
    }
}
