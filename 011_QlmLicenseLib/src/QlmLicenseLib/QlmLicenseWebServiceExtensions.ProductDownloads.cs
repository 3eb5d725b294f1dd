/*
 * Extension methods on QlmLicense that each wrap one remote operation. Each packs its arguments
 * into an ordered array of name/value pairs, passes that array with the license instance, the
 * service URL and an operation name to ServiceInvoker.CallWebService, and returns the string
 * reply. Calls that carry a last-update timestamp then pass the reply to
 * ResponseParser.ParseWebResponse along with that timestamp's field name. Calls that only fetch a
 * data set go through DataSetExtractor.ExtractDataSet instead. Those helpers take the timestamp,
 * data set and reply by reference, and the methods share no state.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QlmAspService;

namespace QlmLicenseLib
{
    public static class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Sends the feature name as the single field eFeature and returns the raw reply with no
        /// parsing step.
        /// </summary>
        public static string IsOperationEnabled(this QlmLicense instance, string webServiceUrl, string eFeature)
        {
            string response = null;
            // The first item of each tuple is the parameter name the service receives, so renaming
            // it changes the request itself, not just local code.
            var fields = new (string, object)[]
            {
                ("eFeature", eFeature)
            };
            response = ServiceInvoker.CallWebService(instance, webServiceUrl, "OperationEnabled", fields);
            return response;
        }

        /// <summary>
        /// The caller's lastProductUpdate is both sent in the request and passed by reference to
        /// the parser, so one variable holds the value sent and any value the parser writes back.
        /// </summary>
        public static string DownloadProducts(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastProductUpdate, ref string dataSet)
        {
            string response = null;
            var fields = new (string, object)[]
            {
                ("eRequest", eRequest),
                ("lastProductUpdate", lastProductUpdate)
            };
            response = ServiceInvoker.CallWebService(instance, webServiceUrl, "DownloadProducts", fields);
            // The string "lastProductUpdate" matches the field name sent above, so the request and
            // the parse step use the same name. Because response is passed by reference, the value
            // returned below is whatever the parser leaves in it, which need not be the raw reply.
            ResponseParser.ParseWebResponse(response, "lastProductUpdate", ref lastProductUpdate, ref dataSet, ref response);
            return response;
        }

        /// <summary>
        /// The service-side names differ from the parameter names: productsXml goes out as
        /// eProductsXml and updatedUtcDate as eUpdatedUtcDate. The DateTime and bool are boxed as
        /// object, so CallWebService decides how they are encoded.
        /// </summary>
        public static string UploadProductsEx2(this QlmLicense instance, string webServiceUrl, string eVersion, string productsXml, DateTime updatedUtcDate, bool overwrite)
        {
            string response = null;
            var fields = new (string, object)[]
            {
                ("eVersion", eVersion),
                ("eProductsXml", productsXml),
                ("eUpdatedUtcDate", updatedUtcDate),
                ("overwrite", overwrite),
            };
            response = ServiceInvoker.CallWebService(instance, webServiceUrl, "UploadProductsEx2", fields);
            return response;
        }

        public static string UpdateProductLatestVersionInformation(this QlmLicense instance, string webServiceUrl, string eXmlVersionInformation, int productID, int majorVersion, int minorVersion)
        {
            string response = null;
            var fields = new (string, object)[]
            {
                ("eXmlVersionInformation", eXmlVersionInformation),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
            };
            // The operation name sent is UpdateProductLatestVersionInformationEx2, not the
            // method's own name, so searching for the method name alone will not find the remote
            // operation.
            response = ServiceInvoker.CallWebService(instance, webServiceUrl, "UpdateProductLatestVersionInformationEx2", fields);
            return response;
        }

        public static string DownloadAffiliates(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastAffiliateUpdate, ref string dataSet)
        {
            string response = null;
            var fields = new (string, object)[]
            {
                ("eRequest", eRequest),
                ("lastAffiliateUpdate", lastAffiliateUpdate),
            };
            response = ServiceInvoker.CallWebService(instance, webServiceUrl, "DownloadAffiliates", fields);
            // Follows the same pattern as DownloadProducts but is keyed on lastAffiliateUpdate, so
            // the parser receives the affiliate timestamp the caller passed in.
            ResponseParser.ParseWebResponse(response, "lastAffiliateUpdate", ref lastAffiliateUpdate, ref dataSet, ref response);
            return response;
        }

        public static string GetUserGroup(this QlmLicense instance, string webServiceUrl, string eUsername, ref string dataSet)
        {
            string response = null;
            var fields = new (string, object)[]
            {
                ("eUsername", eUsername ),
            };
            response = ServiceInvoker.CallWebService(instance, webServiceUrl, "GetUserGroup", fields);
            // No timestamp is involved here, so the extractor receives only the data set and the
            // reply. Both can be rewritten through their references before response is returned.
            DataSetExtractor.ExtractDataSet(response, ref dataSet, ref response);
            return response;
        }

        public static string DownloadComputerProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            string response = null;
            var fields = new (string, object)[]
            {
                ("eActivationKey", eActivationKey),
            };
            response = ServiceInvoker.CallWebService(instance, webServiceUrl, "DownloadComputerProperties", fields);
            DataSetExtractor.ExtractDataSet(response, ref dataSet, ref response);
            return response;
        }

        /// <summary>
        /// Unlike the other timestamped downloads, the timestamp field here is named plain
        /// lastUpdate.
        /// </summary>
        public static string DownloadOrganizations(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastUpdate, ref string dataSet)
        {
            string response = null;
            var fields = new (string, object)[]
            {
                ("eRequest", eRequest),
                ("lastUpdate", lastUpdate)
            };
            response = ServiceInvoker.CallWebService(instance, webServiceUrl, "DownloadOrganizations", fields);
            // The key given to the parser is the same lastUpdate name used in the request, so the
            // two must be changed together.
            ResponseParser.ParseWebResponse(response, "lastUpdate", ref lastUpdate, ref dataSet, ref response);
            return response;
        }

        public static string GetOrganizations(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            string response = null;
            var fields = new (string, object)[]
            {
                ("eFilter", eFilter),
            };
            response = ServiceInvoker.CallWebService(instance, webServiceUrl, "GetOrganizations", fields);
            DataSetExtractor.ExtractDataSet(response, ref dataSet, ref response);
            return response;
        }

        /// <summary>
        /// Sends only the organization value and returns the reply unparsed, as every Update method
        /// in this file does.
        /// </summary>
        public static string UpdateCustomersOrganizationByDomain(this QlmLicense instance, string webServiceUrl, string eOrganization)
        {
            string response = null;
            var fields = new (string, object)[]
            {
                ("eOrganization", eOrganization),
            };
            response = ServiceInvoker.CallWebService(instance, webServiceUrl, "UpdateCustomersOrganizationByDomain", fields);
            return response;

        }

        /// <summary>
        /// eOrganization and customerEmail are sent in that order, and neither is checked for null
        /// or empty before the call.
        /// </summary>
        public static string UpdateCustomerOrganization(this QlmLicense instance, string webServiceUrl, string eOrganization, string customerEmail)
        {
            string response = null;
            var fields = new (string, object)[]
            {
                ("eOrganization", eOrganization),
                ("customerEmail", customerEmail)
            };
            response = ServiceInvoker.CallWebService(instance, webServiceUrl, "UpdateCustomerOrganization", fields);
            return response;

        }

        /// <summary>
        /// The two contact IDs go out as ints with no check on their values, so zero or negative
        /// IDs reach the service unchanged.
        /// </summary>
        public static string UpdateOrganizationContacts(this QlmLicense instance, string webServiceUrl, string eOrganization, int primaryContactID, int secondaryContactID)
        {
            string response = null;
            var fields = new (string, object)[]
            {
                ("eOrganization", eOrganization),
                ("primaryContactID", primaryContactID),
                ("secondaryContactID", secondaryContactID)
            };
            response = ServiceInvoker.CallWebService(instance, webServiceUrl, "UpdateOrganizationContacts", fields);
            return response;
        }

        /// <summary>
        /// Upload counterpart to DownloadQueries: the XML string goes out as one field and the raw
        /// reply comes back.
        /// </summary>
        public static string UploadQueries(this QlmLicense instance, string webServiceUrl, string eQueriesXml)
        {
            string response = null;
            var fields = new (string, object)[]
            {
                ("eQueriesXml", eQueriesXml),
            };
            response = ServiceInvoker.CallWebService(instance, webServiceUrl, "UploadQueries", fields);
            return response;
        }

        public static string DownloadQueries(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastQueriesUpdate, ref string dataSet)
        {
            string response = null;
            var fields = new (string, object)[]
            {
                ("eRequest", eRequest),
                ("lastQueriesUpdate", lastQueriesUpdate)
            };
            response = ServiceInvoker.CallWebService(instance, webServiceUrl, "DownloadQueries", fields);
            // Keyed on lastQueriesUpdate. If the caller keeps this variable between calls, the
            // next request sends whatever value the parser wrote back this time.
            ResponseParser.ParseWebResponse(response, "lastQueriesUpdate", ref lastQueriesUpdate, ref dataSet, ref response);
            return response;
        }
    }
}
