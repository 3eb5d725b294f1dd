/*
 * Extension methods on QlmLicense each call one web service operation through
 * ServiceCaller.InvokeService. The operation name and every argument name are looked up from
 * StringTable by number, and the values are passed as name/value tuples. Calls that end there
 * return the service reply unchanged. The download and get calls also hand the reply to a reader.
 * ProductsDataLoader.ReadDataSetTables is used when a last-update timestamp travels with the
 * request, and AnalyticsDataSetReader.ReadDataSet otherwise.
 * ParseGetProductByVendorProductIDResponse is the separate step that reads the reply of
 * GetProductByVendorProductID.
 */
using QlmAspService;
using System;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        public static string UpdateProductLatestVersionInformation(this QlmLicense instance, string webServiceUrl, string eXmlVersionInformation, int productID, int majorVersion, int minorVersion)
        {
            // The version information goes out as one string beside three integers. The reply is
            // returned without any parsing.
            return ServiceCaller.InvokeService(instance, webServiceUrl, StringTable.Resolve(94326), new (string, object)[] { (StringTable.Resolve(94376), eXmlVersionInformation), (StringTable.Resolve(94441), productID), (StringTable.Resolve(94439), majorVersion), (StringTable.Resolve(94409), minorVersion) });
        }
        public static string DownloadAffiliates(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastAffiliateUpdate, ref string dataSet)
        {
            // The caller's current lastAffiliateUpdate is sent to the service. The same variable
            // is then passed by ref to the reader, so after the call it holds whatever value the
            // reader leaves in it.
            string response = ServiceCaller.InvokeService(instance, webServiceUrl, StringTable.Resolve(94845), new (string, object)[] { (StringTable.Resolve(94818), eRequest), (StringTable.Resolve(94809), lastAffiliateUpdate) });

            // response itself is passed by ref, so the string returned below is the reader's final
            // value of response and may differ from the raw reply.
            ProductsDataLoader.ReadDataSetTables(response, StringTable.Resolve(94738), ref lastAffiliateUpdate, ref dataSet, ref response);
            return response;
        }
        public static string GetUserGroup(this QlmLicense instance, string webServiceUrl, string eUsername, ref string dataSet)
        {
            // The request carries no timestamp here, which is why the timestamp-free reader is
            // used.
            string response = ServiceCaller.InvokeService(instance, webServiceUrl, StringTable.Resolve(94889), new (string, object)[] { (StringTable.Resolve(94863), eUsername) });

            // Only dataSet and response are passed by ref to this reader. The method returns
            // response as the reader leaves it.
            AnalyticsDataSetReader.ReadDataSet(response, ref dataSet, ref response);
            return response;
        }
        public static string DownloadComputerProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            // Follows the same shape as GetUserGroup, with eActivationKey as the only argument.
            string response = ServiceCaller.InvokeService(instance, webServiceUrl, StringTable.Resolve(167191), new (string, object)[] { (StringTable.Resolve(167292), eActivationKey) });

            AnalyticsDataSetReader.ReadDataSet(response, ref dataSet, ref response);
            return response;
        }
        public static string DownloadOrganizations(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastUpdate, ref string dataSet)
        {
            // lastUpdate is sent first and then handed by ref to the reader below, as in
            // DownloadAffiliates.
            string response = ServiceCaller.InvokeService(instance, webServiceUrl, StringTable.Resolve(167277), new (string, object)[] { (StringTable.Resolve(167255), eRequest), (StringTable.Resolve(167246), lastUpdate) });
 
            // Each timestamped download passes its own StringTable table name to the shared
            // reader.
            ProductsDataLoader.ReadDataSetTables(response, StringTable.Resolve(167355), ref lastUpdate, ref dataSet, ref response);
            return response;
        }
        public static string GetOrganizations(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            // eFilter is the only argument sent.
            string response = ServiceCaller.InvokeService(instance, webServiceUrl, StringTable.Resolve(167344), new (string, object)[] { (StringTable.Resolve(167335), eFilter) });

            AnalyticsDataSetReader.ReadDataSet(response, ref dataSet, ref response);
            return response;
        }
        public static string UpdateCustomersOrganizationByDomain(this QlmLicense instance, string webServiceUrl, string eOrganization)
        {
            // Sends only eOrganization and returns the raw reply.
            return ServiceCaller.InvokeService(instance, webServiceUrl, StringTable.Resolve(167327), new (string, object)[] { (StringTable.Resolve(167411), eOrganization) });
        }
        public static string UpdateCustomerOrganization(this QlmLicense instance, string webServiceUrl, string eOrganization, string customerEmail)
        {
            // Sends the organization and customerEmail as two named arguments and returns the
            // reply unparsed.
            return ServiceCaller.InvokeService(instance, webServiceUrl, StringTable.Resolve(167405), new (string, object)[] { (StringTable.Resolve(167370), eOrganization), (StringTable.Resolve(167364), customerEmail) });
        }
        public static string UpdateOrganizationContacts(this QlmLicense instance, string webServiceUrl, string eOrganization, int primaryContactID, int secondaryContactID)
        {
            // Both contact IDs are passed through unchanged as ints.
            return ServiceCaller.InvokeService(instance, webServiceUrl, StringTable.Resolve(166966), new (string, object)[] { (StringTable.Resolve(166931), eOrganization), (StringTable.Resolve(166925), primaryContactID), (StringTable.Resolve(167036), secondaryContactID) });
        }
        public static string UploadQueries(this QlmLicense instance, string webServiceUrl, string eQueriesXml)
        {
            // The queries go out as a single string, and the reply is returned as is.
            return ServiceCaller.InvokeService(instance, webServiceUrl, StringTable.Resolve(167009), new (string, object)[] { (StringTable.Resolve(167096), eQueriesXml) });
        }
        public static string DownloadQueries(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastQueriesUpdate, ref string dataSet)
        {
            string response = ServiceCaller.InvokeService(instance, webServiceUrl, StringTable.Resolve(167921), new (string, object)[] { (StringTable.Resolve(167900), eRequest), (StringTable.Resolve(166750), lastQueriesUpdate) });

            // lastQueriesUpdate and dataSet are updated by the reader through ref, in the same way
            // as the other timestamped downloads.
            ProductsDataLoader.ReadDataSetTables(response, StringTable.Resolve(167737), ref lastQueriesUpdate, ref dataSet, ref response);

            return response;
        }
        public static string DownloadVendors(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastVendorUpdate, ref string dataSet)
        {
            string response = ServiceCaller.InvokeService(instance, webServiceUrl, StringTable.Resolve(166791), new (string, object)[] { (StringTable.Resolve(166903), eRequest), (StringTable.Resolve(166894), lastVendorUpdate) });
 
            // Same pattern as DownloadQueries, with lastVendorUpdate as the timestamp sent and
            // then refreshed.
            ProductsDataLoader.ReadDataSetTables(response, StringTable.Resolve(166828), ref lastVendorUpdate, ref dataSet, ref response);

            return response;
        }
        public static string GetProductByVendorProductID(this QlmLicense instance, string webServiceUrl, string vendorProductID)
        {
            // Returns the raw reply. Pass it to ParseGetProductByVendorProductIDResponse to get
            // the product ID and the major and minor numbers.
            return ServiceCaller.InvokeService(instance, webServiceUrl, StringTable.Resolve(166871), new (string, object)[] { (StringTable.Resolve(166451), vendorProductID) });
 
        }
        /// <summary>
        /// A static helper rather than an extension method. It returns QlmWcfUtils' bool, and the
        /// four out values are whatever that call assigns.
        /// </summary>
        public static bool ParseGetProductByVendorProductIDResponse(string response, out int productID, out int major, out int minor, out string result)
        {
            return QlmWcfUtils.GetGetProductByVendorProductIDFromResponse(response, out productID, out major, out minor, out result);
        }
    }
}
