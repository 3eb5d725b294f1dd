/*
 * Exposes web service calls for vendors, products, user accounts, vendor IDs and activation keys
 * as extension methods on QlmLicense. Each request method passes an endpoint path and named
 * parameters to QlmService and returns the reply string. Callers then hand that string to the
 * matching static Parse method. DownloadVendors and DownloadUserAccounts instead parse the reply
 * at once: they write the extracted values back through ref parameters and return the helper's
 * output string, not the raw reply.
 */
using System;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// The caller's lastVendorUpdate is sent as sDateTime. The helper then overwrites it,
        /// dataSet and response, so both ref values and the returned string come from parsing the
        /// reply.
        /// </summary>
        public static string DownloadVendors(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastVendorUpdate, ref string dataSet)
        {
            string response = instance.QlmService(webServiceUrl, "/DownloadVendors", ("sRequest", eRequest), ("sDateTime", lastVendorUpdate));
            response.GetDownloadVendorsResponse(Messages.msgDownloadingVendorsFromQlmWebsite, out lastVendorUpdate, out dataSet, out response);

            return response;
        }

        public static string GetProductByVendorProductID(this QlmLicense instance, string webServiceUrl, string vendorProductID)
        {
            return instance.QlmService(webServiceUrl, "/GetProductByVendorProductID", ("sVendorProductID", vendorProductID));
        }

        /// <summary>
        /// Pairs with GetProductByVendorProductID: pass that method's reply here to read the
        /// product ID and version numbers into the out parameters.
        /// </summary>
        public static bool ParseGetProductByVendorProductIDResponse(string response, out int productID, out int major, out int minor, out string result)
        {
            return response.GetProductByVendorProductIDResponse(out productID, out major, out minor, out result);
        }

        /// <summary>
        /// Obtains product information from the web using the product
        /// name and major and minor product version numbers.
        /// </summary>
        public static string GetProductInfo(this QlmLicense instance, string webServiceUrl, string eProductName, int productID, int major, int minor)
        {
            return instance.QlmService(webServiceUrl, "/GetProductInfo", ("eProductName", eProductName), ("iProductID", productID), ("iMajor", major), ("iMinor", minor));
        }

        /// <summary>
        /// Reads the reply as XML and copies each product field it finds into a new QlmProductInfo.
        /// </summary>
        public static IQlmProductInfo ParseGetProductInfoResponse(string response)
        {
            QlmProductInfo productInfo = default;
            int productID;
            int majorVersion;
            int minorVersion;
            DateTime productDate;

            // A null or empty reply skips parsing, so the method returns the default set on the
            // first line.
            if (!String.IsNullOrEmpty(response))
            {
                // Any exception while parsing is caught, and the method returns default rather
                // than a partly filled object.
                try
                {
                    XElement xKeys = response.ToXElement();

                    if (xKeys is null)
                        return default;

                    // The result element is looked up under three candidate names. If none is
                    // found, the method gives up and returns default.
                    XElement xKey = xKeys.FindElement("ResultKey", "resultKey", "Result");

                    if (xKey is null)
                        return default;

                    productInfo = new QlmProductInfo();

                    // Once the result element exists, every numeric field falls back to 0 when its
                    // element is missing or not an integer. For example, a ProductID of "abc"
                    // gives 0. Missing text fields become string.Empty.
                    productInfo.ProductID = Int32.TryParse(xKey.FindElement("ProductID", "productID")?.Value, out productID) ? productID : default;
                    productInfo.ProductName = xKey.FindElement("ProductName", "productName")?.Value ?? string.Empty;
                    productInfo.MajorVersion = Int32.TryParse(xKey.FindElement("MajorVersion", "majorVersion")?.Value, out majorVersion) ? majorVersion : default;
                    productInfo.MinorVersion = Int32.TryParse(xKey.FindElement("MinorVersion", "minorVersion")?.Value, out minorVersion) ? minorVersion : default;
                    productInfo.ProductTitle = xKey.FindElement("ProductTitle", "productTitle")?.Value ?? string.Empty;
                    productInfo.ProductEdition = xKey.FindElement("ProductEdition", "productEdition")?.Value ?? string.Empty;
                    productInfo.ProductRelease = xKey.FindElement("ProductRelease", "productRelease")?.Value ?? string.Empty;
                    productInfo.ProductUrl = xKey.FindElement("ProductUrl", "productUrl")?.Value ?? string.Empty;
                    productInfo.ProductNote = xKey.FindElement("ProductNote", "productNote")?.Value ?? string.Empty;

                    XElement xProductDate = xKey.FindElement("ProductDate", "productDate");

                    // Unlike the other fields, the date text passes through
                    // ToStringAfterDecryption before parsing. If the element is absent or the text
                    // doesn't parse, ProductDate keeps whatever value the new QlmProductInfo
                    // already held.
                    if (xProductDate != null && DateTime.TryParse(xProductDate.ToStringAfterDecryption(), out productDate)) productInfo.ProductDate = productDate;
                }
                catch { return default; }
            }

            return productInfo;
        }

        /// <summary>
        /// GetUserAccounts fills dataSet and replaces dataXml, so the returned string is the
        /// helper's output rather than the service reply.
        /// </summary>
        public static string DownloadUserAccounts(this QlmLicense instance, string webServiceUrl, string eRequestData, ref string dataSet)
        {
            string dataXml = instance.QlmService(webServiceUrl, "/DownloadUserAccounts", ("sRequestData", eRequestData));
            dataXml.GetUserAccounts(out dataSet, out dataXml);

            return dataXml;
        }

        public static string GetVendorID(this QlmLicense instance, string webServiceUrl, string user)
        {
            return instance.QlmService(webServiceUrl, "/GetVendorID", ("sUser", user));
        }

        /// <summary>
        /// Pairs with GetVendorID. The not-found message is handed to the helper along with the
        /// reply, and the outcome comes back in vendorID and result.
        /// </summary>
        public static bool ParseGetVendorIDResponse(string response, out string vendorID, out string result)
        {
            return response.GetGetVendorIDResponse(Messages.msgVendorIDNotFound, out vendorID, out result);
        }

        public static string GetActivationKeyFromOrder(this QlmLicense instance, string webServiceUrl, string eOrder)
        {
            // request information for a new activation key for specified order id
            return instance.QlmService(webServiceUrl, "/GetActivationKeyFromOrder", ("eorder", eOrder)); 
        }

        /// <summary>
        /// Reads the reply of any of the three GetActivationKeyFrom methods below. It passes the
        /// activation-key-not-found message to the helper and returns the key through
        /// activationKey.
        /// </summary>
        public static bool ParseGetActivationKeyResponse(string response, out string activationKey, out string result)
        {
            return response.GetActivationKeyResponse(Messages.msgActivationKeyNotFound, out activationKey, out result);
        }

        /// <summary>
        /// Get an activation key from an encrypted user data string.
        /// </summary>
        public static string GetActivationKeyFromUserData(this QlmLicense instance, string webServiceUrl, string eUserData)
        {
            // request information for new activation key based on given user data
            return instance.QlmService(webServiceUrl, "/GetActivationKeyFromUserData", ("eUserData", eUserData));
        }

        /// <summary>
        /// Get an activation key from an encrypted legacy key string.
        /// </summary>
        public static string GetActivationKeyFromLegacyKey(this QlmLicense instance, string webServiceUrl, string eLegacyKey)
        {
            // request information for new activation key based on given legacy key
            return instance.QlmService(webServiceUrl, "/GetActivationKeyFromLegacyKey", ("etextKey", eLegacyKey));
        }
    }
}
