/*
 * Extension methods that forward product, affiliate, user-group, computer-property, organization,
 * query and vendor operations to ServiceInvoker2.yok, passing the license instance, the URL, the
 * operation name and an array of named arguments. Upload and update methods return that response
 * string unchanged. Download and get methods then post-process the response: those taking a
 * last-update DateTime go through DataSetReader.yoq with a resource key, the others through
 * DataSetCleaner.stq. Each post-processing call takes the local response by ref and may replace
 * it, so callers receive whatever string is left there.
 */
using QlmAspService;
using Newtonsoft.Json;
using System;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using System.Security.Claims;

namespace QlmLicenseLib
{
    public static class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// The caller's lastProductUpdate is boxed into the request at the moment of the call, so
        /// any later change made through the ref parameter does not alter what was sent.
        /// </summary>
        public static string DownloadProducts(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastProductUpdate, ref string dataSet)
        {
            string loc_Response;

            loc_Response = ServiceInvoker2.yok(instance, webServiceUrl, $"DownloadProducts", new (string, object)[] { ("eRequest", eRequest), ("lastProductUpdate", lastProductUpdate) });

            // loc_Response is passed twice, by value as the input and by ref as the output, so yoq
            // can overwrite the returned string while still reading the original reply;
            // lastProductUpdate and dataSet may also be reassigned here.
            DataSetReader.yoq(loc_Response, StringResourceLookup.kol(87931), ref lastProductUpdate, ref dataSet, ref loc_Response);

            return loc_Response;
        }

        /// <summary>
        /// The four arguments go into the request by name, in the order shown, with no local checks
        /// on them.
        /// </summary>
        public static string UploadProductsEx2(this QlmLicense instance, string webServiceUrl, string eVersion, string productsXml, DateTime updatedUtcDate, bool overwrite)
        {
            return ServiceInvoker2.yok(instance, webServiceUrl, $"UploadProductsEx2", new (string, object)[] { ("eVersion", eVersion), ("productsXml", productsXml), ("updatedUtcDate", updatedUtcDate), ("overwrite", overwrite) });
        }

        /// <summary>
        /// Product ID and the two version numbers are passed as ints with no range checks on this
        /// side.
        /// </summary>
        public static string UpdateProductLatestVersionInformation(this QlmLicense instance, string webServiceUrl, string eXmlVersionInformation, int productID, int majorVersion, int minorVersion)
        {
            return ServiceInvoker2.yok(instance, webServiceUrl, $"UpdateProductLatestVersionInformation", new (string, object)[] { ("eXmlVersionInformation", eXmlVersionInformation), ("productID", productID), ("majorVersion", majorVersion), ("minorVersion", minorVersion) });
        }

        public static string DownloadAffiliates(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastAffiliateUpdate, ref string dataSet)
        {
            string loc_Response;

            // The request carries lastAffiliateUpdate as it was on entry, because the tuple
            // captures the value before yoq runs.
            loc_Response = ServiceInvoker2.yok(instance, webServiceUrl, $"DownloadAffiliates", new (string, object)[] { ("eRequest", eRequest), ("lastAffiliateUpdate", lastAffiliateUpdate) });

            // Same post-processing as DownloadProducts, with a different resource key; the
            // DateTime, dataSet and response may each come back changed.
            DataSetReader.yoq(loc_Response, StringResourceLookup.kol(87598), ref lastAffiliateUpdate, ref dataSet, ref loc_Response);

            return loc_Response;
        }
        public static string GetUserGroup(this QlmLicense instance, string webServiceUrl, string eUsername, ref string dataSet)
        {
            string loc_Response;

            // No last-update DateTime is involved here, so the reply goes to DataSetCleaner.stq
            // rather than yoq.
            loc_Response = ServiceInvoker2.yok(instance, webServiceUrl, $"GetUserGroup", new (string, object)[] { ("eUsername", eUsername) });

            // stq receives the reply by value and again by ref, so the string returned below is
            // whatever stq leaves in loc_Response; dataSet may also be reassigned.
            DataSetCleaner.stq(loc_Response, ref dataSet, ref loc_Response);

            return loc_Response;
        }

        public static string DownloadComputerProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            string loc_Response;

            // The activation key is the only argument; the result follows the same stq path as
            // GetUserGroup.
            loc_Response = ServiceInvoker2.yok(instance, webServiceUrl, $"DownloadComputerProperties", new (string, object)[] { ("eActivationKey", eActivationKey) });

            DataSetCleaner.stq(loc_Response, ref dataSet, ref loc_Response);

            return loc_Response;
        }

        public static string DownloadOrganizations(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastUpdate, ref string dataSet)
        {
            string loc_Response;

            // Here the DateTime argument is named lastUpdate in the request, unlike the
            // type-specific names the other download methods use.
            loc_Response = ServiceInvoker2.yok(instance, webServiceUrl, $"DownloadOrganizations", new (string, object)[] { ("eRequest", eRequest), ("lastUpdate", lastUpdate) });

            DataSetReader.yoq(loc_Response, StringResourceLookup.kol(86462), ref lastUpdate, ref dataSet, ref loc_Response);

            return loc_Response;
        }

        public static string GetOrganizations(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            string loc_Response;

            // eFilter is sent as is; the dataSet result comes from the stq step that follows.
            loc_Response = ServiceInvoker2.yok(instance, webServiceUrl, $"GetOrganizations", new (string, object)[] { ("eFilter", eFilter) });

            DataSetCleaner.stq(loc_Response, ref dataSet, ref loc_Response);

            return loc_Response;
        }

        public static string UpdateCustomersOrganizationByDomain(this QlmLicense instance, string webServiceUrl, string eOrganization)
        {
            // Returns the raw service reply with no post-processing of the response.
            return ServiceInvoker2.yok(instance, webServiceUrl, $"UpdateCustomersOrganizationByDomain", new (string, object)[] { ("eOrganization", eOrganization) });
        }

        public static string UpdateCustomerOrganization(this QlmLicense instance, string webServiceUrl, string eOrganization, string customerEmail)
        {
            return ServiceInvoker2.yok(instance, webServiceUrl, $"UpdateCustomerOrganization", new (string, object)[] { ("eOrganization", eOrganization), ("customerEmail", customerEmail) });
        }

        public static string UpdateOrganizationContacts(this QlmLicense instance, string webServiceUrl, string eOrganization, int primaryContactID, int secondaryContactID)
        {
            // Both contact IDs are sent as plain ints, with no checks made before the call.
            return ServiceInvoker2.yok(instance, webServiceUrl, $"UpdateOrganizationContacts", new (string, object)[] { ("eOrganization", eOrganization), ("primaryContactID", primaryContactID), ("secondaryContactID", secondaryContactID) });
        }

        public static string UploadQueries(this QlmLicense instance, string webServiceUrl, string eQueriesXml)
        {
            return ServiceInvoker2.yok(instance, webServiceUrl, $"UploadQueries", new (string, object)[] { ("eQueriesXml", eQueriesXml) });
        }

        public static string DownloadQueries(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastQueriesUpdate, ref string dataSet)
        {
            string loc_Response;

            // Follows the DownloadProducts sequence, sending lastQueriesUpdate and then handing
            // the reply to yoq with its own resource key.
            loc_Response = ServiceInvoker2.yok(instance, webServiceUrl, $"DownloadQueries", new (string, object)[] { ("eRequest", eRequest), ("lastQueriesUpdate", lastQueriesUpdate) });

            DataSetReader.yoq(loc_Response, StringResourceLookup.kol(87004), ref lastQueriesUpdate, ref dataSet, ref loc_Response);

            return loc_Response;
        }

        public static string DownloadVendors(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastVendorUpdate, ref string dataSet)
        {
            string loc_Response;

            // lastVendorUpdate and dataSet are in/out; after yoq returns, each may hold new values
            // for the caller to keep.
            loc_Response = ServiceInvoker2.yok(instance, webServiceUrl, $"DownloadVendors", new (string, object)[] { ("eRequest", eRequest), ("lastVendorUpdate", lastVendorUpdate) });

            DataSetReader.yoq(loc_Response, StringResourceLookup.kol(86936), ref lastVendorUpdate, ref dataSet, ref loc_Response);

            return loc_Response;
        }
    }
}
