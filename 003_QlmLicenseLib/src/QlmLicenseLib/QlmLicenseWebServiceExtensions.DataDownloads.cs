/*
 * Extension methods on QlmLicense that call endpoints under Services/DataServices.asmx on a given
 * server root. Each call goes through WebServiceCaller.HttpGetRequestToString with a list of named
 * parameters. Upload and update methods return the service's string answer as is. Download and
 * lookup methods pass that answer to an extractor: timestamped downloads use
 * DataSetMerger.ExtractDataSetFromResultEx with the name of their timestamp field, and the rest
 * use DataSetDecoder.ExtractDataSetFromResult. Results come back through ref parameters, so
 * callers read the data set, and for timestamped calls the timestamp, from their own variables
 * after the call.
 */
using System;
using System.Net.Http;

namespace QlmLicenseLib
{
	public static partial class QlmLicenseWebServiceExtensions
    {
        #region ASP Web Service Extensions

        /// <summary>
        /// Requests products for eRequest and the current lastProductUpdate. The same variable is
        /// then handed by ref to the merger under the key "lastProductUpdate". Passing the value
        /// left in it into the next call lets successive calls run on one shared timestamp, while
        /// dataSet is filled by the same extractor call.
        /// </summary>
        public static string DownloadProducts(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastProductUpdate, ref string dataSet)
        {
            // Holds the raw response first, then goes by ref into the extractor as both input and
            // output, so its content after extraction may differ from what the service sent.
            string xmlData;

            // get the xml
            xmlData = WebServiceCaller.HttpGetRequestToString(instance, webServiceUrl + "/Services/DataServices.asmx/DownloadProducts", new[]
            {
                new ValueTuple<string, object>("eRequest", eRequest), new ValueTuple<string, object>("lastProductUpdate", lastProductUpdate)
            });

            // extract the data
            DataSetMerger.ExtractDataSetFromResultEx(xmlData, "lastProductUpdate", ref lastProductUpdate, ref dataSet,
                ref xmlData);

            // Returns what the extractor left in xmlData, not necessarily the raw response text.
            return xmlData;
        }

        /// <summary>
        /// Sends the products XML, the UTC date and the overwrite flag. Nothing is extracted here:
        /// the service's string is returned unchanged.
        /// </summary>
        public static string UploadProductsEx2(this QlmLicense instance, string webServiceUrl, string eVersion,
            string productsXml, DateTime updatedUtcDate, bool overwrite)
        {
            // The endpoint path is appended to webServiceUrl verbatim, so a root R yields
            // R/Services/DataServices.asmx/UploadProductEx2.
            return WebServiceCaller.HttpGetRequestToString(instance, $"{webServiceUrl}/Services/DataServices.asmx/UploadProductEx2", new[]
            {
                new ValueTuple<string, object>("eVersion", eVersion),
                new ValueTuple<string, object>("eXmlProducts", productsXml),
                new ValueTuple<string, object>("updatedUtcDate", updatedUtcDate),
                new ValueTuple<string, object>("overwrite", overwrite)
            });
        }

        /// <summary>
        /// Sends version XML for one product, with productID, majorVersion and minorVersion as
        /// separate integer parameters. For example, product 7 at version 2.1 sends 7, 2 and 1
        /// beside the XML. The answer is returned raw.
        /// </summary>
        public static string UpdateProductLatestVersionInformation(this QlmLicense instance, string webServiceUrl, string eXmlVersionInformation,
            int productID, int majorVersion, int minorVersion)
        {
            return WebServiceCaller.HttpGetRequestToString(instance, $"{webServiceUrl}/Services/DataServices.asmx/UpdateProductLatestVersionInformation", new[]
            {
                new ValueTuple<string, object>("eXmlVersionInformation", eXmlVersionInformation),
                new ValueTuple<string, object>("productID", productID),
                new ValueTuple<string, object>("majorVersion", majorVersion),
                new ValueTuple<string, object>("minorVersion", minorVersion)
            });
        }

        /// <summary>
        /// Same flow as DownloadProducts, for affiliates. lastAffiliateUpdate is read for the
        /// request before the merger, given the key "lastAffiliateUpdate", can overwrite it.
        /// </summary>
        public static string DownloadAffiliates(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastAffiliateUpdate,
            ref string dataSet)
        {
            // Reused by ref in the extraction step, like the other download methods.
            string xmlData;

            // get the xml
            xmlData = WebServiceCaller.HttpGetRequestToString(instance, $"{webServiceUrl}/Services/DataServices.asmx/DownloadAffiliates", new[]
            {
                new ValueTuple<string, object>("eRequest", eRequest),
                new ValueTuple<string, object>("lastAffiliatetUpdate", lastAffiliateUpdate)
            });

            // extract the data
            DataSetMerger.ExtractDataSetFromResultEx(xmlData, "lastAffiliateUpdate", ref lastAffiliateUpdate, ref dataSet,
                ref xmlData);

            // Returns the extractor's version of xmlData.
            return xmlData;
        }

        /// <summary>
        /// Looks up data for one user name. No timestamp is involved, so the decoder is used; it
        /// takes only the response, dataSet and xmlData.
        /// </summary>
        public static string GetUserGroup(this QlmLicense instance, string webServiceUrl, string eUsername, ref string dataSet)
        {
            string xmlData;

            // get the xml
            xmlData = WebServiceCaller.HttpGetRequestToString(instance, $"{webServiceUrl}/Services/DataServices.asmx/GetUserGroup", new ValueTuple<string, object>[]
            {
                new ValueTuple<string, object>("eUsername", eUsername)
            });

            // extract the data
            DataSetDecoder.ExtractDataSetFromResult(xmlData, ref dataSet,
                ref xmlData);

            // Returns xmlData as left by the decoder.
            return xmlData;
        }

        /// <summary>
        /// Fetches properties tied to one activation key, decoded the same way as GetUserGroup.
        /// </summary>
        public static string DownloadComputerProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            string xmlData;

            // get the xml
            xmlData = WebServiceCaller.HttpGetRequestToString(instance, $"{webServiceUrl}/Services/DataServices.asmx/DownloadComputerProperties", new[]
            {
                new ValueTuple<string, object>("eActivationKey", eActivationKey)
            });

            // extract the data
            DataSetDecoder.ExtractDataSetFromResult(xmlData, ref dataSet,
                ref xmlData);

            return xmlData;
        }

        /// <summary>
        /// Timestamped organization download. The merger key "lastUpdate" matches the request
        /// parameter name here, and lastUpdate carries the timestamp between calls.
        /// </summary>
        public static string DownloadOrganizations(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastUpdate,
            ref string dataSet)
        {
            string xmlData;

            // get the xml
            xmlData = WebServiceCaller.HttpGetRequestToString(instance, $"{webServiceUrl}/Services/DataServices.asmx/DownloadOrganizations", new[]
            {
                new ValueTuple<string, object>("eRequest", eRequest),
                new ValueTuple<string, object>("lastUpdate", lastUpdate)
            });

            // extract the data
            DataSetMerger.ExtractDataSetFromResultEx(xmlData, "lastUpdate", ref lastUpdate, ref dataSet,
                ref xmlData);

            // The returned string and the ref outputs all come from the merger call above.
            return xmlData;
        }

        /// <summary>
        /// Filter-based organization lookup. Unlike DownloadOrganizations it sends no timestamp and
        /// decodes without merging.
        /// </summary>
        public static string GetOrganizations(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            string xmlData;

            // get the xml
            xmlData = WebServiceCaller.HttpGetRequestToString(instance, $"{webServiceUrl}/Services/DataServices.asmx/GetOrganizations", new[]
            {
                new ValueTuple<string, object>("eFilter", eFilter)
            });

            // extract the data
            DataSetDecoder.ExtractDataSetFromResult(xmlData, ref dataSet,
                ref xmlData);

            return xmlData;
        }

        /// <summary>
        /// Sends one organization value to the UpdateCustomerOrganizationByDomain endpoint and
        /// returns the raw answer.
        /// </summary>
        public static string UpdateCustomersOrganizationByDomain(this QlmLicense instance, string webServiceUrl, string eOrganization)
        {
            return WebServiceCaller.HttpGetRequestToString(instance, $"{webServiceUrl}/Services/DataServices.asmx/UpdateCustomerOrganizationByDomain",
                new[]
                {
                    new ValueTuple<string, object>("eOrganization", eOrganization)
                });
        }

        /// <summary>
        /// Pairs the organization value with a customer email address as two named parameters; the
        /// answer is not parsed.
        /// </summary>
        public static string UpdateCustomerOrganization(this QlmLicense instance, string webServiceUrl, string eOrganization, string customerEmail)
        {
            return WebServiceCaller.HttpGetRequestToString(instance, $"{webServiceUrl}/Services/DataServices.asmx/UpdateCustomerOrganization", new[]
            {
                new ValueTuple<string, object>("eOrganization", eOrganization),
                new ValueTuple<string, object>("customerEmail", customerEmail)
            });
        }

        /// <summary>
        /// Sends the organization with two integer contact IDs. Both IDs are always sent, each
        /// under its own parameter name.
        /// </summary>
        public static string UpdateOrganizationContacts(this QlmLicense instance, string webServiceUrl, string eOrganization,
            int primaryContactID, int secondaryContactID)
        {
            return WebServiceCaller.HttpGetRequestToString(instance, $"{webServiceUrl}/Services/DataServices.asmx/UpdateOrganizationContacts", new[]
            {
                new ValueTuple<string, object>("eOrganization", eOrganization), new ValueTuple<string, object>("primaryContactID", primaryContactID),
                new ValueTuple<string, object>("secondaryContactID", secondaryContactID)
            });
        }

        /// <summary>
        /// The argument eQueriesXml travels under the service-side name eXmlQueries, so that name
        /// is the one the endpoint matches.
        /// </summary>
        public static string UploadQueries(this QlmLicense instance, string webServiceUrl, string eQueriesXml)
        {
            return WebServiceCaller.HttpGetRequestToString(instance, $"{webServiceUrl}/Services/DataServices.asmx/UploadQueries", new ValueTuple<string, object>[]
            {
                new ValueTuple<string, object>("eXmlQueries", eQueriesXml)
            });
        }

        /// <summary>
        /// Timestamped query download. lastQueriesUpdate is sent, then passed to the merger under
        /// the key "lastQueriesUpdate" along with dataSet.
        /// </summary>
        public static string DownloadQueries(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastQueriesUpdate, ref string dataSet)
        {
            string xmlData;

            // get the xml
            xmlData = WebServiceCaller.HttpGetRequestToString(instance, $"{webServiceUrl}/Services/DataServices.asmx/DownloadQueries", new[]
            {
                new ValueTuple<string, object>("eRequest", eRequest),
                new ValueTuple<string, object>("lastQueriesUpdate", lastQueriesUpdate)
            });

            // extract the data
            DataSetMerger.ExtractDataSetFromResultEx(xmlData, "lastQueriesUpdate", ref lastQueriesUpdate, ref dataSet,
                ref xmlData);

            // Returns xmlData after the merger has processed it.
            return xmlData;
        }

        /// <summary>
        /// Timestamped vendor download following the DownloadProducts pattern, with the merger key
        /// "lastVendorUpdate".
        /// </summary>
        public static string DownloadVendors(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastVendorUpdate, ref string dataSet)
        {
            string xmlData;

            // get the xml
            xmlData = WebServiceCaller.HttpGetRequestToString(instance, $"{webServiceUrl}/Services/DataServices.asmx/DownloadVendors", new[]
            {
                new ValueTuple<string, object>("eRequest", eRequest),
                new ValueTuple<string, object>("lastVendorUpdate", lastVendorUpdate)
            });

            // extract the data
            DataSetMerger.ExtractDataSetFromResultEx(xmlData, "lastVendorUpdate", ref lastVendorUpdate, ref dataSet,
                ref xmlData);

            // Like the other timestamped downloads, the result is the extractor-adjusted xmlData,
            // and lastVendorUpdate and dataSet hold the extracted values.
            return xmlData;
        }

        #endregion

    }
}
