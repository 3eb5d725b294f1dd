using System;
using System.Linq;
using System.Text.Json;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    /// <summary>
    /// Provides the functionality by using the <see cref="QlmLicenseLib.QlmLicense"/>
    /// class to retrieve commonly used data embedded in the Web Service's responses.
    /// </summary>
    public static partial class QlmLicenseWebServiceExtensions
    {
        public static string GetProductByVendorProductID(this QlmLicense instance, string webServiceUrl, string vendorProductID)
        {
            // The parameter names sent to the service, such as EncVendorProductID, must match the
            // service's method signature exactly; the value is passed on as given.
            return instance.WebServiceInvokeXml(webServiceUrl, "GetProductByVendorProductID",
                new("EncVendorProductID", vendorProductID));
        }

        /// <summary>
        /// Parses data from the result of a call to the GetProductByVendorProductID Web service method.
        /// </summary>
        /// <param name="response">The result of the Web service method call.</param>
        /// <param name="productID">Upon return contains the identifier of the product registered for this license.</param>
        /// <param name="major">Upon return contains the major version of the product registered for this license.</param>
        /// <param name="minor">Upon return contains the minor version of the product registered for this license.</param>
        /// <param name="result">Upon return contains the literal result returned by the Web service method.</param>
        /// <returns>True if the productID, major version, and minor version are successfully extracted from the response.</returns>
        public static bool ParseGetProductByVendorProductIDResponse(string response, out int productID,
out int major, out int minor, out string result)
        {
            // Parsing is delegated so all four out values are set by the parser, even when it
            // returns false.
            return VendorProductResponseParser.Parse(response, out productID, out major, out minor, out result);
        }

        public static string GetProductInfo(this QlmLicense instance, string webServiceUrl, string eProductName, int productID, int major, int minor)
        {
            // ProductID, Major and Minor are sent as numbers, while the product name is passed
            // through as the encoded string the caller supplies.
            return instance.WebServiceInvokeXml(webServiceUrl,"GetProductInfo",
                new("EncProductName", eProductName),
                new("ProductID", productID),
                new("Major", major),
                new("Minor", minor));
        }

        /// <summary>
        /// Parses product info from the result of a call to the GetProductInfo Web service method.
        /// </summary>
        /// <param name="response">The result of the Web service method call.</param>
        /// <returns>Returns an <see cref="IQlmProductInfo"/> instance, or returns null if the product
        /// information could not be determined from the response.</returns>
        public static IQlmProductInfo? ParseGetProductInfoResponse(string response)
        {
            // A null or empty reply returns null before any parsing is attempted.
            if (string.IsNullOrEmpty(response))
                return null;

            // Any exception while reading the XML or filling the object is swallowed and reported
            // as null, the same as a missing section, so callers cannot tell a malformed reply
            // from an empty one.
            try
            {
                XElement? root = XmlDocumentParser.ParseXmlStream(response);
                if (root == null)
                    return null;

                // The lookup path starts at the reply's root element, so the service reply is
                // expected as StealthResult > GetProductInfoResult > ProductInfo; any other shape
                // yields null rather than a partly filled object.
                XElement? infoRoot = root.Element(new[] { "StealthResult", "GetProductInfoResult", "ProductInfo" });
                if (infoRoot == null)
                    return null;

                QlmProductInfo result = new();

                int v;
                // Each numeric field falls back to 0 when its element is absent or its text does
                // not deserialize, so a missing ProductId and a real ID of 0 look the same to
                // callers.
                result.SetProductID(infoRoot.Element(new[] { "ProductInfo", "ProductId" }).StringValueOrEmpty().Deserialize(out v) ? v : 0);
                // Text fields become an empty string when the element is missing, never null, so
                // setters receive a value even for partial replies.
                result.SetProductName(infoRoot.Element(new[] { "ProductInfo", "ProductName" }).StringValueOrEmpty());
                result.SetMajorVersion(infoRoot.Element(new[] { "ProductInfo", "MajorVersion" }).StringValueOrEmpty().Deserialize(out v) ? v : 0);
                result.SetMinorVersion(infoRoot.Element(new[] { "ProductInfo", "MinorVersion" }).StringValueOrEmpty().Deserialize(out v) ? v : 0);
                result.SetDownloadEmbed(infoRoot.Element(new[] { "ProductInfo", "DownloadEmbed" }).StringValueOrEmpty());
                result.SetMaintenancePlanExpiration(infoRoot.Element(new[] { "ProductInfo", "MaintenancePlanExpiration" }).StringValueOrEmpty());
                result.SetEditionName(infoRoot.Element(new[] { "ProductInfo", "EditionName" }).StringValueOrEmpty());
                result.SetPasswordWrap(infoRoot.Element(new[] { "ProductInfo", "PasswordWrap" }).StringValueOrEmpty());
                result.SetMaintenancePurchaseID(infoRoot.Element(new[] { "ProductInfo", "MaintenancePONumber" }).StringValueOrEmpty());

                DateTime dateTime;
                // Expiration is the only optional field: when the element is absent or its text
                // does not parse, SetExpiration is never called and the object keeps whatever
                // default it starts with.
                XElement? expiration = infoRoot.Element(new[] { "ProductInfo", "ExpirationDate" });
                if (expiration != null && DateTimeParser2.TryParse(ElementTextReader.GetText(expiration),
                    out dateTime))
                {
                    result.SetExpiration(dateTime);
                }

                return result;
            }
            catch {}

            return null;
        }

        public static string DownloadUserAccounts(this QlmLicense instance,
string webServiceUrl, string eRequestData, ref string dataSet)
        {
            string response = instance.WebServiceInvokeXml(webServiceUrl,
                "DownloadUserAccounts", new("ERequestData", eRequestData));

            // The parser receives the raw reply and may overwrite both dataSet and response
            // through ref, so the string returned below can differ from what the service sent.
            UserAccountsDataParser.ParseDataSet(response, ref dataSet, ref response);

            return response;
        }

        public static string GetVendorID(this QlmLicense instance,
string webServiceUrl, string user)
        {
            return instance.WebServiceInvokeXml(webServiceUrl, "GetVendorID",
                new("EncVendorEmail", user));
        }

        /// <summary>
        /// Parses data from the result of a call to the GetVendorID Web service method.
        /// </summary>
        /// <param name="response">The result of the Web service method call.</param>
        /// <param name="vendorID">Upon return contains the vendor ID.</param>
        /// <param name="result">Upon return contains the literal result returned by the Web service method.</param>
        /// <returns>True if all values are successfully extracted from the response.</returns>
        public static bool ParseGetVendorIDResponse(string response, out string vendorID, out string result)
        {
            // The literal service result is returned through result alongside the extracted
            // VendorID, so a false return can still carry a message worth showing.
            return PropertyExtractor.ExtractValue(response, "VendorID", out vendorID, out result);
        }

        public static string GetActivationKeyFromOrder(this QlmLicense instance,
string webServiceUrl, string eOrder)
        {
            return instance.WebServiceInvokeXml(webServiceUrl,
                "GetActivationKey", new("EncOrder", eOrder));
        }

        /// <summary>
        /// Parses data from the result of a call to the GetActivationKey Web service method.
        /// </summary>
        /// <param name="response">The result of the Web service method call.</param>
        /// <param name="activationKey">Upon return contains the activation key.</param>
        /// <param name="result">Upon return contains the literal result returned by the Web service method.</param>
        /// <returns>True if all values are successfully extracted from the response.</returns>
        public static bool ParseGetActivationKeyResponse(string response, out string activationKey, out string result)
        {
            // Same extraction as the vendor ID, keyed on the ActivationKey element of the reply.
            return PropertyExtractor.ExtractValue(response, "ActivationKey", out activationKey, out result);
        }

        public static string GetActivationKeyFromUserData(this QlmLicense instance,
string webServiceUrl, string eUserData)
        {
            return instance.WebServiceInvokeXml(webServiceUrl,
                "GetActivationKeyFromUserData", new("EncUserData", eUserData));
        }

        public static string GetActivationKeyFromLegacyKey(this QlmLicense instance,
string webServiceUrl, string eLegacyKey)
        {
            return instance.WebServiceInvokeXml(webServiceUrl,
                "GetActivationKeyFromLegacyKey", new("EncLegacyKey", eLegacyKey));
        }

        public static string UsesAdminEncryption(this QlmLicense instance,
string webServiceUrl, string eMethodName)
        {
            return instance.WebServiceInvokeXml(webServiceUrl,
                "UsesAdminEncryption", new("EMethodName", eMethodName));
        }
        
        public static string DownloadECommerceProviders(this QlmLicense instance,
string webServiceUrl, string eRequest, ref string dataSet)
        {
            string response = instance.WebServiceInvokeXml(webServiceUrl,
                "DownloadECommerceProviders", new("EncRequest", eRequest));

            // As with user accounts, the decoder can replace both the data set and the response
            // text; callers should read dataSet only after this call and treat the returned
            // response as the decoded result.
            DataSetDecoder.DecodeDataSet(response, ref dataSet, ref response);

            return response;
        }
    }
}
