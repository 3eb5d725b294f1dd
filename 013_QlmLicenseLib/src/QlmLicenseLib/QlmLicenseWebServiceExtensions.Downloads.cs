using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// Extension methods on QlmLicense that wrap one web service operation each. Every call passes
    /// the instance, the URL, an operation name and name/value pairs; the names must match the
    /// server's parameter names exactly, so renaming a C# parameter is safe but changing a tuple's
    /// string is not.
    /// </summary>
    public static class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Call the server to retrieve the latest products information.
        /// </summary>
        /// <param name="webServiceUrl">Url to a QLM web service used to retrieve date from server.</param>
        /// <param name="eRequest">Encrypted request to send to the web service.</param>
        /// <param name="lastProductUpdate">Last updated UTC date and time of a QLM business library to use for incremental updates.</param>
        /// <param name="dataSet">Updated dataset.</param>
        /// <returns>Returns the updated dataset in encrypted format.</returns>
        public static string DownloadProducts(
            this QlmLicense instance,
            string webServiceUrl,
            string eRequest,
            ref DateTime lastProductUpdate,
            ref string dataSet)
        {
            string result, response;

            // The current lastProductUpdate is sent before parsing, so the request always carries
            // the caller's value, not any value the parser writes back afterwards.
            response = WebServiceInvoker.WebServiceQlmLicense(instance, webServiceUrl, "EQlmDownloadProducts", new ValueTuple<string, object>("ERequest", eRequest), new ValueTuple<string, object>("LastProductUpdate", lastProductUpdate));
            // Passes response both as the input and by ref as the output, so after this call
            // response may no longer hold the raw server reply. The "Products" table name and
            // lastProductUpdate are handed to the loader, which can overwrite the caller's
            // timestamp and dataset through the ref arguments.
            DataSetLoader.ParseDataSetResponse(response, "Products", ref lastProductUpdate, ref dataSet, ref response);
            // Returns whatever ParseDataSetResponse left in response, not necessarily the raw
            // reply from the server.
            result = response;
            return result;
        }

        /// <summary>
        /// Call the server to upload an XML document containing software module, version and revision information.
        /// </summary>
        /// <param name="webServiceUrl">Url to a QLM web service used to send date to server.</param>
        /// <param name="eVersion">Version of the products xml.</param>
        /// <param name="productsXml">Encrypted XML document containing software module, version and revision information.</param>
        /// <param name="updatedUtcDate">The latest UTC date and time the modules, versions and revisions were updated.</param>
        /// <param name="overwrite">Indicate if existing entry is to be overwrite</param>
        /// <returns>Returns any error description.</returns>
        public static string UploadProductsEx2(
            this QlmLicense instance,
            string webServiceUrl,
            string eVersion,
            string productsXml,
            DateTime updatedUtcDate,
            bool overwrite)
        {
            string response;

            // The four values are sent as separate parameters; updatedUtcDate and overwrite go
            // through as DateTime and bool, not as strings.
            response = WebServiceInvoker.WebServiceQlmLicense(instance, webServiceUrl, "EQlmUploadProductsEx2", new ValueTuple<string, object>("EVersion", eVersion), new ValueTuple<string, object>("EProductsXml", productsXml), new ValueTuple<string, object>("UpdatedUtcDate", updatedUtcDate), new ValueTuple<string, object>("Overwrite", overwrite));
            // The raw server reply is returned unchanged; no parsing is done for upload calls.
            return response;
        }

        /// <summary>
        /// Call the server to update the latest product version information.
        /// </summary>
        /// <param name="webServiceUrl">Url to a QLM web service used to send date to server.</param>
        /// <param name="eXmlVersionInformation">Version information encrypted as an XML document.</param>
        /// <param name="productID">ID of the product.</param>
        /// <param name="majorVersion">Major release number.</param>
        /// <param name="minorVersion">Minor build number.</param>
        /// <returns>Returns any error description.</returns>
        public static string UpdateProductLatestVersionInformation(
            this QlmLicense instance,
            string webServiceUrl,
            string eXmlVersionInformation,
            int productID,
            int majorVersion,
            int minorVersion)
        {
            string response;

            // Only eXmlVersionInformation is encrypted by the caller; productID, majorVersion and
            // minorVersion are sent as plain ints alongside it.
            response = WebServiceInvoker.WebServiceQlmLicense(instance, webServiceUrl, "EQlmUpdateProductLatestVersionInformation", new ValueTuple<string, object>("EXmlVersionInformation", eXmlVersionInformation), new ValueTuple<string, object>("ProductID", productID), new ValueTuple<string, object>("MajorVersion", majorVersion), new ValueTuple<string, object>("MinorVersion", minorVersion));
            return response;
        }

        /// <summary>
        /// Call the server to retrieve the latest affiliates information.
        /// </summary>
        /// <param name="webServiceUrl">Url to a QLM web service used to retrieve date from server.</param>
        /// <param name="eRequest">Encrypted request to send to the web service.</param>
        /// <param name="lastAffiliateUpdate">Last updated UTC date and time of a QLM business library to use for incremental updates.</param>
        /// <param name="dataSet">Updated dataset.</param>
        /// <returns>Returns the updated dataset in encrypted format.</returns>
        public static string DownloadAffiliates(
            this QlmLicense instance,
            string webServiceUrl,
            string eRequest,
            ref DateTime lastAffiliateUpdate,
            ref string dataSet)
        {
            string result, response;

            // The timestamp is sent under the name "LastAffiliateUpdate", which differs from the
            // products call; each download operation uses its own parameter name.
            response = WebServiceInvoker.WebServiceQlmLicense(instance, webServiceUrl, "EQlmDownloadAffiliates", new ValueTuple<string, object>("ERequest", eRequest), new ValueTuple<string, object>("LastAffiliateUpdate", lastAffiliateUpdate));
            // Same pattern as DownloadProducts with the "Affiliates" table name;
            // lastAffiliateUpdate and dataSet may be replaced by the loader.
            DataSetLoader.ParseDataSetResponse(response, "Affiliates", ref lastAffiliateUpdate, ref dataSet, ref response);
            result = response;
            return result;
        }

        /// <summary>
        /// Call the server to retrieve the user group for a customer.
        /// </summary>
        /// <param name="webServiceUrl">Url to a QLM web service used to send date to server.</param>
        /// <param name="eUsername">Customer username encrypted with a product authorization and server product key.</param>
        /// <param name="dataSet">Updated dataset.</param>
        /// <returns>Returns the user group of the requested customer in encrypted format.</returns>
        public static string GetUserGroup(
            this QlmLicense instance,
            string webServiceUrl,
            string eUsername,
            ref string dataSet)
        {
            string result, response;

            // This operation takes no timestamp, so there is no incremental update and nothing is
            // written back to a date.
            response = WebServiceInvoker.WebServiceQlmLicense(instance, webServiceUrl, "EQlmGetUserGroup", new ValueTuple<string, object>("EUsername", eUsername));
            // Uses the HolderNode397 overload, which takes no table name and no date; only dataSet
            // and response are passed by ref.
            HolderNode397.ParseDataSetResponse(response, ref dataSet, ref response);
            result = response;
            return result;
        }

        /// <summary>
        /// Call the server to retrieve the latest computer properties information.
        /// </summary>
        /// <param name="webServiceUrl">Url to a QLM web service used to retrieve computer properties date from server.</param>
        /// <param name="eActivationKey">Customer activation key encrypted with a product authorization and server product key.</param>
        /// <param name="dataSet">Updated dataset.</param>
        /// <returns>Returns the computer properties in encrypted format.</returns>
        public static string DownloadComputerProperties(
            this QlmLicense instance,
            string webServiceUrl,
            string eActivationKey,
            ref string dataSet)
        {
            string result, response;

            // The activation key is the only parameter; the caller must encrypt it before the
            // call.
            response = WebServiceInvoker.WebServiceQlmLicense(instance, webServiceUrl, "EQlmDownloadComputerProperties", new ValueTuple<string, object>("EActivationKey", eActivationKey));
            // Parsed the same way as GetUserGroup; dataSet and response may both be replaced.
            HolderNode397.ParseDataSetResponse(response, ref dataSet, ref response);
            result = response;
            return result;
        }

        /// <summary>
        /// Call the server to retrieve the latest organizations information.
        /// </summary>
        /// <param name="webServiceUrl">Url to a QLM web service used to retrieve date from server.</param>
        /// <param name="eRequest">Encrypted request to send to the web service.</param>
        /// <param name="lastUpdate">Last updated UTC date and time of a QLM business library to use for incremental updates.</param>
        /// <param name="dataSet">Updated dataset.</param>
        /// <returns>Returns the updated dataset in encrypted format.</returns>
        public static string DownloadOrganizations(
            this QlmLicense instance,
            string webServiceUrl,
            string eRequest,
            ref DateTime lastUpdate,
            ref string dataSet)
        {
            string result, response;

            // Sent under "LastUpdate", not a name tied to organizations, so this string must stay
            // as it is to match the server.
            response = WebServiceInvoker.WebServiceQlmLicense(instance, webServiceUrl, "EQlmDownloadOrganizations", new ValueTuple<string, object>("ERequest", eRequest), new ValueTuple<string, object>("LastUpdate", lastUpdate));
            // Parsed against the "Organizations" table; lastUpdate may be advanced by the loader
            // for the next incremental call.
            DataSetLoader.ParseDataSetResponse(response, "Organizations", ref lastUpdate, ref dataSet, ref response);
            result = response;
            return result;
        }

        /// <summary>
        /// Call the server to retrieve a filtered list of organizations.
        /// </summary>
        /// <param name="webServiceUrl">Url to a QLM web service used to send request to server.</param>
        /// <param name="eFilter">Filter to apply encrypted with a product authorization and server product key.</param>
        /// <param name="dataSet">Updated dataset.</param>
        /// <returns>Returns the organizations dataset in encrypted format.</returns>
        public static string GetOrganizations(
            this QlmLicense instance,
            string webServiceUrl,
            string eFilter,
            ref string dataSet)
        {
            string result, response;

            // A filtered fetch with no timestamp, unlike DownloadOrganizations, so it is parsed
            // with the HolderNode397 overload.
            response = WebServiceInvoker.WebServiceQlmLicense(instance, webServiceUrl, "EQlmGetOrganizations", new ValueTuple<string, object>("EFilter", eFilter));
            HolderNode397.ParseDataSetResponse(response, ref dataSet, ref response);
            result = response;
            return result;
        }

        /// <summary>
        /// Call the server to set the Organization field of a customer to the organization, if any, with the same domain as the customer.
        /// </summary>
        /// <param name="webServiceUrl">Url to a QLM web service used to send date to server.</param>
        /// <param name="eOrganization">Organization encrypted with a product authorization and database product key.</param>
        /// <returns>Returns any error description.</returns>
        public static string UpdateCustomersOrganizationByDomain(
            this QlmLicense instance,
            string webServiceUrl,
            string eOrganization)
        {
            string response;

            // Only the encrypted organization is sent; matching customers to it by domain is left
            // to the server.
            response = WebServiceInvoker.WebServiceQlmLicense(instance, webServiceUrl, "EQlmUpdateCustomersOrganizationByDomain", new ValueTuple<string, object>("EOrganization", eOrganization));
            return response;
        }

        /// <summary>
        /// Call the server to update the organization of a customer.
        /// </summary>
        /// <param name="webServiceUrl">Url to a QLM web service used to send date to server.</param>
        /// <param name="eOrganization">Organization info along with the authorization ID and version ID of the product encrypted with a product authorization and database product key.</param>
        /// <param name="customerEmail">Email of the customer to update.</param>
        /// <returns>Returns any error description.</returns>
        public static string UpdateCustomerOrganization(
            this QlmLicense instance,
            string webServiceUrl,
            string eOrganization,
            string customerEmail)
        {
            string response;

            // customerEmail is sent as given, without encryption, next to the encrypted
            // organization.
            response = WebServiceInvoker.WebServiceQlmLicense(instance, webServiceUrl, "EQlmUpdateCustomerOrganization", new ValueTuple<string, object>("EOrganization", eOrganization), new ValueTuple<string, object>("CustomerEmail", customerEmail));
            return response;
        }

        /// <summary>
        /// Call the server to update the organization primary and secondary contact.
        /// </summary>
        /// <param name="webServiceUrl">Url to a QLM web service used to send date to server.</param>
        /// <param name="eOrganization">Organization encrypted with a product authorization and database product key.</param>
        /// <param name="primaryContactID">ID of the primary contact.</param>
        /// <param name="secondaryContactID">ID of the secondary contact.</param>
        /// <returns>Returns any error description.</returns>
        public static string UpdateOrganizationContacts(
            this QlmLicense instance,
            string webServiceUrl,
            string eOrganization,
            int primaryContactID,
            int secondaryContactID)
        {
            string response;

            // Both contact IDs are sent as plain ints alongside the encrypted organization.
            response = WebServiceInvoker.WebServiceQlmLicense(instance, webServiceUrl, "EQlmUpdateOrganizationContacts", new ValueTuple<string, object>("EOrganization", eOrganization), new ValueTuple<string, object>("PrimaryContactID", primaryContactID), new ValueTuple<string, object>("SecondaryContactID", secondaryContactID));
            return response;
        }

        /// <summary>
        /// Call the server to upload a XML document containing information to create a query to retrieve encrypted data.
        /// </summary>
        /// <param name="webServiceUrl">Url to a QLM web service used to send his request to server.</param>
        /// <param name="eQueriesXml">Query XML information encrypted with a product authorization and database product key</param>
        /// <returns>Returns any error description.</returns>
        public static string UploadQueries(
            this QlmLicense instance,
            string webServiceUrl,
            string eQueriesXml)
        {
            string response;

            // The encrypted queries XML is the only parameter; the reply is returned without
            // parsing.
            response = WebServiceInvoker.WebServiceQlmLicense(instance, webServiceUrl, "EQlmUploadQueries", new ValueTuple<string, object>("EQueriesXml", eQueriesXml));
            return response;
        }

        /// <summary>
        /// Call the server to retrieve the latest queries information.
        /// </summary>
        /// <param name="webServiceUrl">Url to a QLM web service used to retrieve date from server.</param>
        /// <param name="eRequest">Encrypted request to send to the web service.</param>
        /// <param name="lastQueriesUpdate">Last updated UTC date and time of a QLM business library to use for incremental updates.</param>
        /// <param name="dataSet">Updated dataset.</param>
        /// <returns>Returns the updated dataset in encrypted format.</returns>
        public static string DownloadQueries(
            this QlmLicense instance,
            string webServiceUrl,
            string eRequest,
            ref DateTime lastQueriesUpdate,
            ref string dataSet)
        {
            string result, response;

            // The timestamp goes out under "LastQueriesUpdate" before any parsing can change it.
            response = WebServiceInvoker.WebServiceQlmLicense(instance, webServiceUrl, "EQlmDownloadQueries", new ValueTuple<string, object>("ERequest", eRequest), new ValueTuple<string, object>("LastQueriesUpdate", lastQueriesUpdate));
            // Parsed against the "Queries" table; lastQueriesUpdate and dataSet may be replaced.
            DataSetLoader.ParseDataSetResponse(response, "Queries", ref lastQueriesUpdate, ref dataSet, ref response);
            result = response;
            return result;
        }

        /// <summary>
        /// Call the server to retrieve the latest vendors information.
        /// </summary>
        /// <param name="webServiceUrl">Url to a QLM web service used to retrieve date from server.</param>
        /// <param name="eRequest">Encrypted request to send to the web service.</param>
        /// <param name="lastVendorUpdate">Last updated UTC date and time of a QLM business library to use for incremental updates.</param>
        /// <param name="dataSet">Updated dataset.</param>
        /// <returns>Returns the updated dataset in encrypted format.</returns>
        public static string DownloadVendors(
            this QlmLicense instance,
            string webServiceUrl,
            string eRequest,
            ref DateTime lastVendorUpdate,
            ref string dataSet)
        {
            string result, response;

            // The timestamp goes out under "LastVendorUpdate" before any parsing can change it.
            response = WebServiceInvoker.WebServiceQlmLicense(instance, webServiceUrl, "EQlmDownloadVendors", new ValueTuple<string, object>("ERequest", eRequest), new ValueTuple<string, object>("LastVendorUpdate", lastVendorUpdate));
            // Parsed against the "Vendors" table; lastVendorUpdate and dataSet may be replaced,
            // and response may be rewritten before it is returned.
            DataSetLoader.ParseDataSetResponse(response, "Vendors", ref lastVendorUpdate, ref dataSet, ref response);
            result = response;
            return result;
        }
    }
}
