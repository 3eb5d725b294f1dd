/*
 * Adds extension methods on QlmLicense that call license-server operations for activations,
 * organizations, connectivity checks, feature checks and product data. Each call hands the
 * instance, the service URL, an operation name from StringTable.Resolve and name/value pairs to
 * ServiceCaller.alpf, and returns what that call returns. The one local piece of logic is
 * ParseOrganizationResponse, which turns an XML response string into a QlmOrganizationInfo.
 * DownloadProducts also passes the raw result through ProductsDataLoader.alpl, which can rewrite
 * its ref arguments.
 */
using System.Xml.Linq;

using QlmLicenseLib.QlmPortalWebService.v4;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        public static string? IsLicenseKeyActivated(this QlmLicense instance, string webServiceUrl, string? eActivationKey, string computerID)
        {
            // Both the activation key and the computer ID go out as named parameters, in that
            // order, under the resolved operation name.
            return ServiceCaller.alpf(instance, webServiceUrl, StringTable.Resolve(90878),
                new (string, object)[]
                {
                    (StringTable.Resolve(90848), eActivationKey),
                    (StringTable.Resolve(90833), computerID)
                });
        }

        public static string? GetRemainingActivations(this QlmLicense instance, string webServiceUrl, string? eActivationKey)
        {
            return ServiceCaller.alpf(instance, webServiceUrl, StringTable.Resolve(90830),
                new (string, object)[]
                {
                    (StringTable.Resolve(97590), eActivationKey)
                });
        }

        /// <summary>
        /// The whole QlmOrganizationInfo object is passed as a single parameter value, not split
        /// into fields.
        /// </summary>
        public static string? AddOrganization(this QlmLicense instance, string webServiceUrl, QlmOrganizationInfo organizationInfo)
        {
            return ServiceCaller.alpf(instance, webServiceUrl, StringTable.Resolve(97575),
                new (string, object)[]
                {
                    (StringTable.Resolve(97559), organizationInfo)
                });
        }

        public static string? UpdateOrganization(this QlmLicense instance, string webServiceUrl, QlmOrganizationInfo organizationInfo)
        {
            return ServiceCaller.alpf(instance, webServiceUrl, StringTable.Resolve(97542),
                new (string, object)[]
                {
                    (StringTable.Resolve(97643), organizationInfo)
                });
        }

        /// <summary>
        /// Deletes a Organization/Customer from the server.
        /// </summary>
        public static string? DeleteOrganization(this QlmLicense instance, string webServiceUrl, QlmOrganizationInfo organizationInfo)
        {
            return ServiceCaller.alpf(instance, webServiceUrl, StringTable.Resolve(97626),
                new (string, object)[]
                {
                    (StringTable.Resolve(97615), organizationInfo)
                });
        }

        /// <summary>
        /// Get Organization from the License Server.
        /// </summary>
        public static string? GetOrganization(this QlmLicense instance, string webServiceUrl, int organizationID, string? eOrganizationName)
        {
            // Both the numeric ID and the name are always sent, whichever one the caller actually
            // fills in.
            return ServiceCaller.alpf(instance, webServiceUrl, StringTable.Resolve(97726),
                new (string, object)[]
                {
                    (StringTable.Resolve(97710), organizationID),
                    (StringTable.Resolve(97695), eOrganizationName)
                });
        }

        public static IQlmOrganizationInfo? ParseOrganizationResponse(string response)
        {
            // A null or empty response gives null without attempting to parse it.
            if (string.IsNullOrEmpty(response))
                return null;

            try
            {
                // XDocument.Parse throws on malformed XML, and the catch below turns that into a
                // null result.
                XDocument rootNode = XDocument.Parse(response);

                // Three element names are tried in turn across all descendants, and the first
                // match found is used. If none of them is present, the method returns null rather
                // than an empty object.
                XElement? eel = rootNode.Descendants(StringTable.Resolve(97762)).FirstOrDefault();
                if (eel == null)
                    eel = rootNode.Descendants(StringTable.Resolve(97749)).FirstOrDefault();
                if (eel == null)
                    eel = rootNode.Descendants(StringTable.Resolve(97227)).FirstOrDefault();
                if (eel == null)
                    return null;

                string? v;
                QlmOrganizationInfo organizationInfo = new QlmOrganizationInfo();

                // Integer fields become 0 when the child element is missing or its text is not an
                // integer. For example, the text "12" gives 12, while "abc" or an absent element
                // gives 0.
                OrganizationIdSetter2.alor(organizationInfo,
                    (v = GetChildValue(eel, StringTable.Resolve(96794), StringTable.Resolve(96890))) != null && Int32.TryParse(v, out int organizationID) ? organizationID : 0);
                // String fields fall back to string.Empty, so the object never holds null for
                // them.
                OrganizationCodeSetter.aiop(organizationInfo,
                    GetChildValue(eel, StringTable.Resolve(96840), StringTable.Resolve(96959)) ?? string.Empty);
                OrganizationAddressSetter.aloz(organizationInfo,
                    GetChildValue(eel, StringTable.Resolve(96942), StringTable.Resolve(96924)) ?? string.Empty);
                OrganizationCitySetter.alov(organizationInfo,
                    (v = GetChildValue(eel, StringTable.Resolve(96898), StringTable.Resolve(97009))) != null && Int32.TryParse(v, out int fourthValue) ? fourthValue : 0);
                OrganizationFlagSetter.alox(organizationInfo,
                    (v = GetChildValue(eel, StringTable.Resolve(96992), StringTable.Resolve(96981))) != null && Int32.TryParse(v, out int fifthValue) ? fifthValue : 0);
                OrganizationStatusSetter.alpb(organizationInfo,
                    GetChildValue(eel, StringTable.Resolve(95546), StringTable.Resolve(95542)) ?? string.Empty);
                OrganizationEmailSetter.alot(organizationInfo,
                    GetChildValue(eel, StringTable.Resolve(95522), StringTable.Resolve(95514)) ?? string.Empty);
                // The boolean is true only when the element exists and its text parses as true,
                // such as "True" or "true". A missing element, "false" or unparsable text all give
                // false.
                OrganizationEmailSetter2.alpj(organizationInfo,
                    (v = GetChildValue(eel, StringTable.Resolve(95506), StringTable.Resolve(95594))) != null && Boolean.TryParse(v, out bool expired) && expired);

                return organizationInfo;
            }
            catch
            {
                // Any exception while parsing or setting fields gives null, so callers cannot tell
                // bad XML apart from a missing organization element.
                return null;
            }
        }

        private static string? GetChildValue(XElement parent, string name, string fallbackName)
        {
            // The fallback name is used only when the first element is absent. An element that is
            // present but empty returns "" and stops the lookup there, because XElement.Value is
            // never null.
            return parent.Element(name)?.Value ?? parent.Element(fallbackName)?.Value;
        }

        public static string? Ping(this QlmLicense instance, string webServiceUrl)
        {
            // Ping and TestUrl send no parameters, only the operation name, so they return
            // whatever the server gives for a bare call.
            return ServiceCaller.alpf(instance, webServiceUrl, StringTable.Resolve(96253), Array.Empty<(string, object)>());
        }

        public static string? TestUrl(this QlmLicense instance, string webServiceUrl)
        {
            return ServiceCaller.alpf(instance, webServiceUrl, StringTable.Resolve(96194), Array.Empty<(string, object)>());
        }

        /// <summary>
        /// Checks if an operation is enabled in the back-end.
        /// </summary>
        public static string? IsOperationEnabled(this QlmLicense instance, string webServiceUrl, string? eFeature)
        {
            return ServiceCaller.alpf(instance, webServiceUrl, StringTable.Resolve(95971),
                new (string, object)[]
                {
                    (StringTable.Resolve(95952), eFeature)
                });
        }

        public static string? DownloadProducts(this QlmLicense instance, string webServiceUrl, string? eRequest, ref DateTime lastProductUpdate, ref string? dataSet)
        {
            // lastProductUpdate is sent with its value as it is on entry, before alpf runs.
            string? result = ServiceCaller.alpf(instance, webServiceUrl, StringTable.Resolve(94495),
                new (string, object)[]
                {
                    (StringTable.Resolve(94466), eRequest),
                    (StringTable.Resolve(94585), lastProductUpdate)
                });
            // lastProductUpdate, dataSet and result are passed by ref, so alpl may replace any of
            // them. The caller gets back whatever values it leaves, and the returned string may
            // differ from the raw service reply.
            ProductsDataLoader.alpl(result, StringTable.Resolve(94505), ref lastProductUpdate, ref dataSet, ref result);
            return result;
        }

        public static string? UploadProductsEx2(this QlmLicense instance, string webServiceUrl, string? eVersion, string? productsXml, DateTime updatedUtcDate, bool overwrite)
        {
            // The four values are sent in order: version, products XML, UTC update date and
            // overwrite flag. The updatedUtcDate value is passed through unchanged and is not
            // converted here.
            return ServiceCaller.alpf(instance, webServiceUrl, StringTable.Resolve(94686),
                new (string, object)[]
                {
                    (StringTable.Resolve(94244), eVersion),
                    (StringTable.Resolve(94227), productsXml),
                    (StringTable.Resolve(94223), updatedUtcDate),
                    (StringTable.Resolve(94328), overwrite)
                });
        }
    }
}
