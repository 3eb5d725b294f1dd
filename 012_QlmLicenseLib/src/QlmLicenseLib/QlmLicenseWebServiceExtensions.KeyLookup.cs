/*
 * Wraps a set of license web-service operations as extension methods on QlmLicense. Each request
 * method hands the instance, the service URL, a resolved string and a list of
 * resolved-name/argument pairs to ServiceCaller.CallRequestExecutor, and returns the string it
 * produces. Companion Parse methods turn those response strings into typed values. The two
 * Download methods also pass the response through a data-set unpacker that can update both the
 * returned string and the caller's dataSet.
 */
using System;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Sends the product name with the id, major and minor numbers. The returned string is the
        /// input ParseGetProductInfoResponse expects.
        /// </summary>
        public static string GetProductInfo(
            this QlmLicense instance,
            string webServiceUrl,
            string eProductName,
            int productID,
            int major,
            int minor)
        {
            // Each value is boxed to object so the int and string arguments fit one tuple array,
            // paired in a fixed order with its resolved key.
            return ServiceCaller.CallRequestExecutor(
                instance,
                webServiceUrl,
                StringTable.Resolve(166420),
                new[]
                {
                    (StringTable.Resolve(166405), (object)eProductName),
                    (StringTable.Resolve(166516), (object)productID),
                    (StringTable.Resolve(166475), (object)major),
                    (StringTable.Resolve(166545), (object)minor)
                });
        }

        /// <summary>
        /// Builds a QlmProductInfo from a response string, or returns null when the string is null
        /// or empty, when the parameters element cannot be found, or when any step throws.
        /// </summary>
        public static IQlmProductInfo ParseGetProductInfoResponse(string response)
        {
            if (string.IsNullOrEmpty(response))
                return null;

            // Any exception here, including XElement.Parse rejecting malformed XML, ends in the
            // catch below and yields null rather than propagating.
            try
            {
                XElement xResult = XElement.Parse(response);
                if (xResult == null)
                    return null;

                // Locates the element that every field below is read from, using three resolved
                // strings; without it there is nothing to parse.
                XElement xParamsElement = XmlElementFinder.GetChildElement(
                    xResult,
                    new[] { StringTable.Resolve(165160), StringTable.Resolve(165137), StringTable.Resolve(165133) });

                if (xParamsElement == null)
                    return null;

                // From here on, a missing field element does not abort parsing; each field falls
                // back to a default instead.
                QlmProductInfo info = new QlmProductInfo();

                int productID;
                XElement xElt = XmlElementFinder.GetChildElement(
                    xParamsElement,
                    new[] { StringTable.Resolve(165241), StringTable.Resolve(165239) });

                // A missing element gives xElt null, so TryParse receives null and fails; a value
                // such as "abc" also fails. Both cases store 0, while "42" stores 42.
                info.ProductID = int.TryParse(xElt?.Value, out productID) ? productID : 0;

                xElt = XmlElementFinder.GetChildElement(
                    xParamsElement,
                    new[] { StringTable.Resolve(165229), StringTable.Resolve(165209) });

                // An absent element gives an empty name rather than null, so callers need not
                // null-check ProductName.
                info.ProductName = xElt?.Value ?? string.Empty;

                int majorVersion;
                xElt = XmlElementFinder.GetChildElement(
                    xParamsElement,
                    new[] { StringTable.Resolve(165205), StringTable.Resolve(165184) });

                info.MajorVersion = int.TryParse(xElt?.Value, out majorVersion) ? majorVersion : 0;

                int minorVersion;
                xElt = XmlElementFinder.GetChildElement(
                    xParamsElement,
                    new[] { StringTable.Resolve(165299), StringTable.Resolve(165294) });

                info.MinorVersion = int.TryParse(xElt?.Value, out minorVersion) ? minorVersion : 0;

                xElt = XmlElementFinder.GetChildElement(
                    xParamsElement,
                    new[] { StringTable.Resolve(165273), StringTable.Resolve(165264) });

                // The next five fields are assigned through setter helpers rather than properties,
                // each receiving the element text or an empty string when the element is missing.
                ProductInfoTextSetter1.Assign(info, xElt?.Value ?? string.Empty);

                xElt = XmlElementFinder.GetChildElement(
                    xParamsElement,
                    new[] { StringTable.Resolve(165263), StringTable.Resolve(165369) });

                ProductInfoTextSetter2.Assign(info, xElt?.Value ?? string.Empty);

                xElt = XmlElementFinder.GetChildElement(
                    xParamsElement,
                    new[] { StringTable.Resolve(165355), StringTable.Resolve(165338) });

                ProductInfoTextSetter3.Assign(info, xElt?.Value ?? string.Empty);

                xElt = XmlElementFinder.GetChildElement(
                    xParamsElement,
                    new[] { StringTable.Resolve(165321), StringTable.Resolve(164926) });

                ProductInfoTextSetter4.Assign(info, xElt?.Value ?? string.Empty);

                xElt = XmlElementFinder.GetChildElement(
                    xParamsElement,
                    new[] { StringTable.Resolve(164899), StringTable.Resolve(164895) });

                ProductInfoTextSetter5.Assign(info, xElt?.Value ?? string.Empty);

                // The last field is parsed as a DateTime.
                xElt = XmlElementFinder.GetChildElement(
                    xParamsElement,
                    new[] { StringTable.Resolve(164875), StringTable.Resolve(164871) });

                DateTime activationDate;
                // ActivationDate is written only when the element exists and parses under the
                // current culture; otherwise the property keeps whatever value the new
                // QlmProductInfo already had.
                if (xElt != null && DateTime.TryParse(xElt.Value, out activationDate))
                    info.ActivationDate = activationDate;

                return info;
            }
            catch
            {
                // A bare catch means every failure looks the same to the caller: a null result.
                return null;
            }
        }

        /// <summary>
        /// Returns the service response after UnpackDataSet has had a chance to rewrite it and to
        /// fill dataSet through the ref parameter.
        /// </summary>
        public static string DownloadUserAccounts(
            this QlmLicense instance,
            string webServiceUrl,
            string eRequestData,
            ref string dataSet)
        {
            string result = ServiceCaller.CallRequestExecutor(
                instance,
                webServiceUrl,
                StringTable.Resolve(165811),
                new[] { (StringTable.Resolve(165786), (object)eRequestData) });

            // result is passed both as input and by ref, so whatever the unpacker leaves in it is
            // what this method returns.
            DataSetUnpacker.UnpackDataSet(result, ref dataSet, ref result);

            return result;
        }

        public static string GetVendorID(this QlmLicense instance, string webServiceUrl, string user)
        {
            return ServiceCaller.CallRequestExecutor(
                instance,
                webServiceUrl,
                StringTable.Resolve(165858),
                new[] { (StringTable.Resolve(165437), (object)user) });
        }

        /// <summary>
        /// Delegates to UnpackStringPair with one resolved key. The bool it returns is passed
        /// through unchanged, and both out strings are set by that helper.
        /// </summary>
        public static bool ParseGetVendorIDResponse(string response, out string vendorID, out string result)
        {
            return ServiceResponseReader.UnpackStringPair(
                response,
                StringTable.Resolve(165428),
                out vendorID,
                out result);
        }

        public static string GetActivationKeyFromOrder(this QlmLicense instance, string webServiceUrl, string eOrder)
        {
            return ServiceCaller.CallRequestExecutor(
                instance,
                webServiceUrl,
                StringTable.Resolve(165409),
                new[] { (StringTable.Resolve(165379), (object)eOrder) });
        }

        /// <summary>
        /// Follows the same pattern as ParseGetVendorIDResponse but uses a different resolved key,
        /// so the two parsers are not interchangeable.
        /// </summary>
        public static bool ParseGetActivationKeyResponse(string response, out string activationKey, out string result)
        {
            return ServiceResponseReader.UnpackStringPair(
                response,
                StringTable.Resolve(165380),
                out activationKey,
                out result);
        }

        /// <summary>
        /// A request-only wrapper with no parser in this file; the caller receives the raw response
        /// string.
        /// </summary>
        public static string GetActivationKeyFromUserData(this QlmLicense instance, string webServiceUrl, string eUserData)
        {
            return ServiceCaller.CallRequestExecutor(
                instance,
                webServiceUrl,
                StringTable.Resolve(165472),
                new[] { (StringTable.Resolve(165443), (object)eUserData) });
        }

        /// <summary>
        /// Like the other request wrappers, it forwards the argument unchanged. The e prefix on the
        /// parameter name is kept as it stands.
        /// </summary>
        public static string GetActivationKeyFromLegacyKey(this QlmLicense instance, string webServiceUrl, string eLegacyKey)
        {
            return ServiceCaller.CallRequestExecutor(
                instance,
                webServiceUrl,
                StringTable.Resolve(165536),
                new[] { (StringTable.Resolve(165506), (object)eLegacyKey) });
        }

        /// <summary>
        /// Returns the raw response string, not a bool; interpreting it is left to the caller.
        /// </summary>
        public static string UsesAdminEncryption(this QlmLicense instance, string webServiceUrl, string eMethodName)
        {
            return ServiceCaller.CallRequestExecutor(
                instance,
                webServiceUrl,
                StringTable.Resolve(165609),
                new[] { (StringTable.Resolve(165597), (object)eMethodName) });
        }

        public static string DownloadECommerceProviders(
            this QlmLicense instance,
            string webServiceUrl,
            string eRequest,
            ref string dataSet)
        {
            string result = ServiceCaller.CallRequestExecutor(
                instance,
                webServiceUrl,
                StringTable.Resolve(165580),
                new[] { (StringTable.Resolve(164141), (object)eRequest) });

            // Unlike DownloadUserAccounts, this unpacks with AnalyticsDataSetReader. result is
            // again both the input and a ref target, and dataSet is filled through ref.
            AnalyticsDataSetReader.UnpackDataSet(result, ref dataSet, ref result);

            return result;
        }

        /// <summary>
        /// Forwards the providers XML as a single argument and returns the service response without
        /// any unpacking.
        /// </summary>
        public static string UploadECommerceProviders(
            this QlmLicense instance,
            string webServiceUrl,
            string eProvidersXml)
        {
            return ServiceCaller.CallRequestExecutor(
                instance,
                webServiceUrl,
                StringTable.Resolve(164132),
                new[] { (StringTable.Resolve(164099), (object)eProvidersXml) });
        }
    }
}
