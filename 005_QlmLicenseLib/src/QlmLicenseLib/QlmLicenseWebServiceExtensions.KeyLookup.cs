/*
 * Wraps a set of remote license-server methods as extension methods on QlmLicense. Each one
 * forwards a method name and named arguments through QlmAjaxMethodCall and returns the raw
 * response string. Static Parse methods turn those responses into typed values, mostly by
 * delegating to QlmAspAjaxHelper, so a caller sends a request first and then hands its string to
 * the matching parser. ParseGetProductInfoResponse walks the XML itself and builds a
 * QlmProductInfo. The two Download methods send and parse in one step: they return the status text
 * and pass the data set back by reference.
 */
using System.Xml.Linq;
using QlmFingerPrint;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        public static string GetProductByVendorProductID(this QlmLicense instance, string webServiceUrl, string vendorProductID)
        {
            return instance.QlmAjaxMethodCall
            (
                webServiceUrl,
                "GetProductByVendorProductID",
                ("vendorProductID", @vendorProductID)
            );
        }

        /// <summary>
        /// Pairs with GetProductByVendorProductID. Every out value and the returned bool come
        /// straight from QlmAspAjaxHelper.
        /// </summary>
        public static bool ParseGetProductByVendorProductIDResponse
        (
            string response,
            out int productID,
            out int major,
            out int minor,
            out string result
        )
        {
            return QlmFingerPrint.QlmAspAjaxHelper.ParseGetProductByVendorProductIDResponse
            (
                response,
                out @productID,
                out @major,
                out @minor,
                out @result
            );
        }


        /// <summary>
        /// Sends the product name along with the numeric ID and version.
        /// ParseGetProductInfoResponse reads the reply.
        /// </summary>
        public static string GetProductInfo(this QlmLicense instance, string webServiceUrl, string eProductName, int productID, int major, int minor)
        {
            return instance.QlmAjaxMethodCall
            (
                webServiceUrl,
                "GetProductInfo",
                ("eProductName", @eProductName),
                ("productID", @productID),
                ("major", @major),
                ("minor", @minor)
            );
        }

        /// <summary>
        /// Returns null in four cases: the response is null or empty, the parsed reply is missing,
        /// its Table element can't be found, or any exception is thrown while parsing. Otherwise it
        /// returns a filled QlmProductInfo.
        /// </summary>
        public static IQlmProductInfo ParseGetProductInfoResponse(string response)
        {
            if (string.IsNullOrEmpty(response))
            {
                return null;
            }
            try
            {
                XElement element = QlmAspAjaxHelper.ParseQlmAjaxResponse(response);
                if (element == null)
                {
                    return null;
                }
                // Every product field below is read from this one Table element, located with
                // FindElement and diffgram.
                XElement xElement = element.FindElement("Table", "diffgram");
                if (xElement == null)
                {
                    return null;
                }
                QlmProductInfo qlmProductInfo = new QlmProductInfo();
                // result and qlmProductInfo are the same object, so the assignments below fill
                // what is returned.
                QlmProductInfo result = qlmProductInfo;
                string value = xElement.FindElement("ProductID", "Table")?.Value;
                // Missing or non-numeric text falls back to 0: "12" gives 12, while an absent
                // element or "abc" gives 0. The version fields below work the same way.
                qlmProductInfo.ProductID = int.TryParse(value, out var result2) ? result2 : 0;

                // An absent string field becomes an empty string rather than null. The same rule
                // holds for each string field that follows.
                qlmProductInfo.eProductName = xElement.FindElement("ProductName", "Table")?.Value ?? string.Empty;
                value = xElement.FindElement("ProductMajor", "Table")?.Value;
                qlmProductInfo.ProductMajor = int.TryParse(value, out var result3) ? result3 : 0;

                value = xElement.FindElement("ProductMinor", "Table")?.Value;
                qlmProductInfo.ProductMinor = int.TryParse(value, out var result4) ? result4 : 0;

                qlmProductInfo.eProductVersion = xElement.FindElement("ProductVersion", "Table")?.Value ?? string.Empty;
                qlmProductInfo.eProductFileName = xElement.FindElement("ProductFileName", "Table")?.Value ?? string.Empty;
                qlmProductInfo.eProductFolder = xElement.FindElement("ProductFolder", "Table")?.Value ?? string.Empty;
                qlmProductInfo.eProductCode = xElement.FindElement("ProductCode", "Table")?.Value ?? string.Empty;
                qlmProductInfo.eProductDescription = xElement.FindElement("ProductDescription", "Table")?.Value ?? string.Empty;
                qlmProductInfo.eProductUpdateCode = xElement.FindElement("ProductUpdateCode", "Table")?.Value ?? string.Empty;
                XElement xElement2 = xElement.FindElement("ProductUpdateTimeStamp", "Table");
                // The timestamp is set only when the element is present and FwDate can parse it.
                // Otherwise the property keeps whatever the QlmProductInfo constructor gave it.
                if (xElement2 != null && FwDate.TryParse(xElement2.Value, out var result5))
                {
                    qlmProductInfo.lProductUpdateTimeStamp = result5;
                }

                return result;
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// The incoming dataSet value is never read or sent; only eRequestData goes to the server.
        /// The parser then overwrites dataSet with the data it extracts.
        /// </summary>
        public static string DownloadUserAccounts(this QlmLicense instance, string webServiceUrl, string eRequestData, ref string dataSet)
        {
            string strSoapResult;
            string returnValue = instance.QlmAjaxMethodCall
            (
                webServiceUrl,
                "DownloadUserAccounts",
                ("eRequestData", @eRequestData)
            );

            QlmAspAjaxHelper.ParseDownloadUserAccountsResponse
            (
                returnValue,
                out @dataSet,
                out @strSoapResult
            );


            // Returns the status text the parser produced, whatever the parse outcome.
            return strSoapResult;
        }

        /// <summary>
        /// The user argument is sent under the name eUserEmail.
        /// </summary>
        public static string GetVendorID(this QlmLicense instance, string webServiceUrl, string user)
        {
            return instance.QlmAjaxMethodCall
            (
                webServiceUrl,
                "GetVendorID",
                ("eUserEmail", @user)
            );
        }

        /// <summary>
        /// The name of the result element comes from StringResourceLookup rather than a literal,
        /// unlike in ParseGetActivationKeyResponse.
        /// </summary>
        public static bool ParseGetVendorIDResponse(string response, out string vendorID, out string result)
        {
            return QlmAspAjaxHelper.ParseStringReturnValueResponse
            (
                response,
                StringResourceLookup.kol(77034),
                out @vendorID,
                out @result
            );
        }

        public static string GetActivationKeyFromOrder(this QlmLicense instance, string webServiceUrl, string eOrder)
        {
            return instance.QlmAjaxMethodCall
            (
                webServiceUrl,
                "GetActivationKeyFromOrder",
                ("eOrder", @eOrder)
            );
        }

        /// <summary>
        /// Reads the GetActivationKeyFromOrderResult element, so it matches
        /// GetActivationKeyFromOrder. No parser here is specific to the user-data or legacy-key
        /// requests.
        /// </summary>
        public static bool ParseGetActivationKeyResponse(string response, out string activationKey, out string result)
        {
            return QlmAspAjaxHelper.ParseStringReturnValueResponse
            (
                response,
                "GetActivationKeyFromOrderResult",
                out @activationKey,
                out @result
            );
        }

        public static string GetActivationKeyFromUserData(this QlmLicense instance, string webServiceUrl, string eUserData)
        {
            return instance.QlmAjaxMethodCall
            (
                webServiceUrl,
                "GetActivationKeyFromUserData",
                ("eUserData", @eUserData)
            );
        }

        /// <summary>
        /// Returns the raw response. The caller must interpret the resulting key.
        /// </summary>
        public static string GetActivationKeyFromLegacyKey(this QlmLicense instance, string webServiceUrl, string eLegacyKey)
        {
            return instance.QlmAjaxMethodCall
            (
                webServiceUrl,
                "GetActivationKeyFromLegacyKey",
                ("eLegacyKey", @eLegacyKey)
            );
        }

        /// <summary>
        /// Sends the method name to ask about and returns the raw response without parsing it.
        /// </summary>
        public static string UsesAdminEncryption(this QlmLicense instance, string webServiceUrl, string eMethodName)
        {
            return instance.QlmAjaxMethodCall
            (
                webServiceUrl,
                "UsesAdminEncryption",
                ("eMethodName", @eMethodName)
            );
        }

        /// <summary>
        /// Works like DownloadUserAccounts: eRequest is sent, dataSet is replaced by the parsed
        /// data set, and the status text is returned.
        /// </summary>
        public static string DownloadECommerceProviders(this QlmLicense instance, string webServiceUrl, string eRequest, ref string dataSet)
        {
            string strSoapResult;
            string returnValue = instance.QlmAjaxMethodCall
            (
                webServiceUrl,
                "DownloadECommerceProviders",
                ("eRequest", @eRequest)
            );

            QlmAspAjaxHelper.ParseDownloadECommerceProvidersResponse
            (
                returnValue,
                out @dataSet,
                out @strSoapResult
            );

            return strSoapResult;
        }
    }

}
