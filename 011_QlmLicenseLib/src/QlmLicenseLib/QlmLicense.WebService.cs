using System;
using System.Linq;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    /// <summary>
    /// Extension methods for QlmLicense that call methods of the license server web service.
    /// </summary>
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Updates a key/value pair of custom data associated with an eActivation.
        /// </summary>
        /// <param name = "instance">The QlmLicense instance.</param>
        /// <param name="webServiceUrl"></param>
        /// <param name="eActivationKey">The input eActivation key to update.</param>
        /// <param name="userData">The user data to write. Values should be string/string key value pairs separated by ;.</param>
        /// <returns>The web service response.</returns>
        public static string SetUserData(this QlmLicense instance, string webServiceUrl, string eActivationKey, string userData)
        {
            // The userData string is passed through unchanged; splitting the semicolon-separated
            // pairs is left to the server.
            return ServiceInvoker.Invoke(instance, webServiceUrl, "SetUserData",
                new (string, object)[]
                {
                    ("eActivationKey", eActivationKey),
                    ("userData", userData)
                });
        }

        /// <summary>
        /// Updates a key/value pair of custom data about a computer associated with a license activation.
        /// </summary>
        /// <param name="instance">The QlmLicense instance.</param>
        /// <param name="webServiceUrl"></param>
        /// <param name="eActivationKey">The input eActivation key to update.</param>
        /// <param name="computerID">The key that uniquely represents the computer whose data you want to update.</param>
        /// <param name = "userData">The user data to write. Values should be string/string key value pairs separated by ;.</param>
        /// <returns>The web service response.</returns>
        public static string SetUserDataInActivationLog(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, string userData)
        {
            // The computer ID picks which activation log entry receives the data for the given
            // activation key.
            return ServiceInvoker.Invoke(instance, webServiceUrl, "SetUserDataInActivationLog",
                new (string, object)[]
                {
                    ("eActivationKey", eActivationKey),
                    ("computerID", computerID),
                    ("userData", userData)
                });
        }

        /// <summary>
        /// Get the currently defined custom user data from the activation log.
        /// </summary>
        /// <param name="instance">The QlmLicense instance.</param>
        /// <param name="webServiceUrl"></param>
        /// <param name="eFilter">A filter to match values required to obtain the corresponding log entry, such as a computer ID.</param>
        /// <param name="dataSet">The XML dataset returned.</param>
        /// <returns>The web service response.</returns>
        public static string GetUserDataFromActivationLog(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            // The filter argument is sent under the name "filter", which differs from this
            // method's eFilter argument name.
            var response = ServiceInvoker.Invoke(instance, webServiceUrl, "GetUserDataFromActivationLog",
                new (string, object)[]
                {
                    ("filter", eFilter)
                });

            // Both dataSet and response are passed by reference, so the value returned below is
            // whatever the extractor leaves in response, not necessarily the raw server reply.
            DataSetExtractor.Extract(response, ref dataSet, ref response);

            // Returns the possibly rewritten response rather than the original reply from the
            // invoker.
            return response;
        }

        /// <summary>
        /// GetProductProperties retrieves properties defined for a specified product, returning an XML
        /// dataset you can then parse to perform your own business logic.
        /// </summary>
        /// <param name="instance">The QlmLicense instance.</param>
        /// <param name="webServiceUrl"></param>
        /// <param name="eActivationKey">The input eActivation key to query for product properties.</param>
        /// <param name="dataSet">The XML dataset returned. Parse this dataset for properties about an input product.</param>
        /// <returns>The web service response.</returns>
        public static string GetProductProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            // Holds the parsed dataset separately so a failed parse never touches the caller's
            // dataSet.
            string extractedDataSet = null;

            var response = ServiceInvoker.Invoke(instance, webServiceUrl, "GetProductProperties",
                new (string, object)[]
                {
                    ("eActivationKey", eActivationKey)
                });

            // The dataSet argument is only overwritten when parsing succeeds, so on failure the
            // caller keeps whatever value it passed in; response may still be replaced by the
            // parser.
            if (ActivationResponseParser.TryParse(response, "dataSet", ref extractedDataSet, ref response))
            {
                dataSet = extractedDataSet;
            }

            return response;
        }

        /// <summary>
        /// You use SetProductProperties to programmatically define properties for a particular product.
        /// </summary>
        /// <param name="instance">The QlmLicense instance.</param>
        /// <param name="webServiceUrl"></param>
        /// <param name="eActivationKey">The input eActivation key for updating product properties.</param>
        /// <param name="productProperties"></param>
        /// <returns>The web service response.</returns>
        public static string SetProductProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, string productProperties)
        {
            // The properties string is forwarded as is, with no validation on the client side.
            return ServiceInvoker.Invoke(instance, webServiceUrl, "SetProductProperties",
                new (string, object)[]
                {
                    ("eActivationKey", eActivationKey),
                    ("productProperties", productProperties)
                });
        }

        /// <summary>
        /// Invokes the UpgradeProductProperties web method for the licenses matching the filter.
        /// </summary>
        /// <param name="instance">The QlmLicense instance.</param>
        /// <param name="webServiceUrl"></param>
        /// <param name="eFilter"></param>
        /// <returns>The web service response.</returns>
        public static string UpgradeProductProperties(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            // The filter is sent under the name "sFilter", not "filter" as in
            // GetUserDataFromActivationLog.
            return ServiceInvoker.Invoke(instance, webServiceUrl, "UpgradeProductProperties",
                new (string, object)[]
                {
                    ("sFilter", eFilter)
                });
        }

        /// <summary>
        /// Obtains the latest available version and download URL of an installer or other software download for a
        /// major and minor version combination.
        /// </summary>
        /// <param name="instance">The QlmLicense instance.</param>
        /// <param name="webServiceUrl"></param>
        /// <param name="productID">The ID of the product to query.</param>
        /// <param name="majorVersion">The major version of the product.</param>
        /// <param name="minorVersion">The minor version of the product.</param>
        /// <param name="latestVersion">The expected latest version of the product.</param>
        /// <param name="downloadUrl">The expected download URL for the latest eligible version of the product.</param>
        /// <param name="notes">Notes returned about the download eligibility.</param>
        /// <returns>The web service response.</returns>
        public static string GetLatestVersion(this QlmLicense instance, string webServiceUrl, int productID, int majorVersion, int minorVersion, ref string latestVersion, ref string downloadUrl, ref string notes)
        {
            // Receives the result element from the parser but is never returned, so callers cannot
            // see it through this method.
            string result = null;

            // The major and minor versions are sent as ints under parameter names that begin with
            // "s"; the names must match the server's web method parameters exactly.
            var response = ServiceInvoker.Invoke(instance, webServiceUrl, "GetLatestVersion",
                new (string, object)[]
                {
                    ("productID", productID),
                    ("sMajorVersion", majorVersion),
                    ("sMinorVersion", minorVersion)
                });

            // The parsed result is discarded; only the version, URL and notes reach the caller,
            // and the raw response is returned for the caller to inspect.
            LatestVersionParser.Parse(response, ref latestVersion, ref downloadUrl, ref notes, ref result);

            return response;
        }

        /// <summary>
        /// Obtains the latest eligible version and download URL of an installer or other software download for a
        /// eActivation key.
        /// </summary>
        /// <param name="instance">The QlmLicense instance.</param>
        /// <param name="webServiceUrl">The URL for the QLM AspService.</param>
        /// <param name="activationKey">The eActivation key of the user.</param>
        /// <param name="computerKey">The unique computer key that identifies the computer.</param>
        /// <param name="productID">The ID of the product to query.</param>
        /// <param name="majorVersion">The major version of the product.</param>
        /// <param name="minorVersion">The minor version of the product.</param>
        /// <param name="latestVersion">The expected latest version of the product.</param>
        /// <param name="downloadUrl">The expected download URL for the latest eligible version of the product.</param>
        /// <param name="notes">Notes returned about the download eligibility.</param>
        /// <returns>The web service response.</returns>
        public static string GetLatestEligibleVersion(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, ref string latestVersion, ref string downloadUrl, ref string notes)
        {
            // Local sink for the parser's result output, which this method does not expose.
            string result = null;

            // The parameter names sent differ from this method's argument names (eActivationKey,
            // eComputerKey); the server matches on the names in this list.
            var response = ServiceInvoker.Invoke(instance, webServiceUrl, "GetLatestEligibleVersion",
                new (string, object)[]
                {
                    ("eActivationKey", activationKey),
                    ("eComputerKey", computerKey),
                    ("productID", productID),
                    ("sMajorVersion", majorVersion),
                    ("sMinorVersion", minorVersion)
                });

            // As with GetLatestVersion, the result value is dropped and the raw response is
            // returned unchanged.
            LatestVersionParser.Parse(response, ref latestVersion, ref downloadUrl, ref notes, ref result);

            return response;
        }

        /// <summary>
        /// Parses the response from GetLatestVersion.
        /// </summary>
        /// <param name="response"></param>
        /// <param name="latestVersion"></param>
        /// <param name="downloadUrl"></param>
        /// <param name="notes"></param>
        /// <param name="result"></param>
        /// <returns>False if the response could not be loaded, otherwise true.</returns>
        public static bool ParseGetLatestVersionResponse(string response, out string latestVersion, out string downloadUrl, out string notes, out string result)
        {
            // Every output is set to empty first, so callers get empty strings, never null, for
            // any element that is absent or when the response cannot be loaded.
            latestVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            result = string.Empty;


            // A null result means the response could not be loaded as XML; the method then returns
            // false with all outputs left empty.
            XElement doc = XmlResponseParser.Load(response);
            if (doc == null)
            {
                return false;
            }

            XElement n1, n2, n3, n4;

            // Each lookup tries the bare element path first and then the same path under an
            // aspservice root, so responses with or without that wrapper both parse.
            n1 = XmlElementFinder.FindFirst(doc, new string[] { "LatestVersion", "aspservice/LatestVersion" });
            if (n1 != null)
            {
                latestVersion = n1.Value;
            }

            n2 = XmlElementFinder.FindFirst(doc, new string[] { "DownloadUrl", "aspservice/DownloadUrl" });
            if (n2 != null)
            {
                downloadUrl = n2.Value;
            }

            n3 = XmlElementFinder.FindFirst(doc, new string[] { "Notes", "aspservice/Notes" });
            if (n3 != null)
            {
                notes = n3.Value;
            }

            // The result sits deep inside a nested dataset; both the bare and the
            // aspservice-wrapped forms of the full path are tried.
            n4 = XmlElementFinder.FindFirst(doc, new string[] { "dsLatestVersion/ResultError/LatestVersion_eActivationKey_ProductID_MajorVersion_MinorVersion/Result", "aspservice/dsLatestVersion/ResultError/LatestVersion_eActivationKey_ProductID_MajorVersion_MinorVersion/Result" });
            if (n4 != null)
            {
                result = n4.Value;
            }

            // Returns true once the document loads, even if none of the four elements were found.
            return true;
        }

        /// <summary>
        /// Subscribes to or unsubscribes from the mail list.
        /// </summary>
        /// <param name="instance">The QlmLicense instance.</param>
        /// <param name="webServiceUrl"></param>
        /// <param name="eCustomerEmail">The email address of the customer.</param>
        /// <param name="includeInMailList">True to include the customer on the mail list, or false to unsubscribe on the mail list.</param>
        /// <returns>The web service response.</returns>
        public static string SubscribeToMailList(this QlmLicense instance, string webServiceUrl, string eCustomerEmail, bool includeInMailList)
        {
            // The boolean is passed as is; true subscribes and false unsubscribes the given
            // address.
            return ServiceInvoker.Invoke(instance, webServiceUrl, "SubscribeToMailList",
                new (string, object)[]
                {
                    ("eCustomerEmail", eCustomerEmail),
                    ("includeInMailList", includeInMailList)
                });
        }

        /// <summary>
        /// Uploads affiliate information to the license server.
        /// </summary>
        /// <param name="instance">The QlmLicense instance.</param>
        /// <param name="webServiceUrl">The URL for the QLM AspService.</param>
        /// <param name="eAffiliatesXml">An affiliates XML block that defines one or more affiliates.</param>
        /// <param name="updatedUtcDate">The UTC date and time at which the uploaded affiliates were last modified.</param>
        /// <returns>The web service response.</returns>
        public static string UploadAffiliates(this QlmLicense instance, string webServiceUrl, string eAffiliatesXml, DateTime updatedUtcDate)
        {
            // The date is sent as a DateTime value and is expected to be in UTC, as the parameter
            // name states.
            return ServiceInvoker.Invoke(instance, webServiceUrl, "UploadAffiliates",
                new (string, object)[]
                {
                    ("affiliatesXml", eAffiliatesXml),
                    ("updatedUtcDate", updatedUtcDate)
                });
        }

        /// <summary>
        /// Uploads computer properties to the license server.
        /// </summary>
        /// <param name="instance">The QlmLicense instance.</param>
        /// <param name="webServiceUrl">The URL for the QLM AspService.</param>
        /// <param name="ePropertiesXml">A properties XML block that defines one or more properties.</param>
        /// <returns>The web service response.</returns>
        public static string UploadComputerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
        {
            // Unlike the affiliate and organization uploads, no modification date is sent with
            // computer properties.
            return ServiceInvoker.Invoke(instance, webServiceUrl, "UploadComputerProperties",
                new (string, object)[]
                {
                    ("propertiesXml", ePropertiesXml)
                });
        }


        /// <summary>
        /// Uploads organization information to the license server.
        /// </summary>
        /// <param name="instance">The QlmLicense instance.</param>
        /// <param name="webServiceUrl">The URL for the QLM AspService.</param>
        /// <param name="eOrganizationsXml">An organizations XML block that defines one or more organizations.</param>
        /// <param name="updatedUtcDate">The UTC date and time at which the uploaded organizations were last modified.</param>
        /// <returns>The web service response.</returns>
        public static string UploadOrganizations(this QlmLicense instance, string webServiceUrl, string eOrganizationsXml, DateTime updatedUtcDate)
        {
            // Same shape as UploadAffiliates: the XML block plus the UTC time of the last change.
            return ServiceInvoker.Invoke(instance, webServiceUrl, "UploadOrganizations",
                new (string, object)[]
                {
                    ("organizationsXml", eOrganizationsXml),
                    ("updatedUtcDate", updatedUtcDate)
                });
        }
    }
}
