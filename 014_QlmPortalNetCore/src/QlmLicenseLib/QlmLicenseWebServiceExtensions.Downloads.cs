/*
 * Wraps portal web-service operations as extension methods on QlmLicense and parses their XML
 * replies into typed results. Each wrapper calls InvokeWebService with the caller's URL, an
 * operation name fetched from StringLookup by numeric key, and any name/value argument pairs,
 * whose names are looked up the same way. Wrappers that return tabular or dated data then pass the
 * raw reply to a shared parser. That parser writes the caller's ref dataSet (and ref timestamp)
 * and replaces the string returned to the caller. Standalone static parsers turn organization and
 * product replies into info objects, returning null instead of throwing on empty or unreadable
 * input.
 */
using System;
using System.Xml.Linq;
using System.Linq;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        // Helper: parse organization from response - tries multiple element names
        public static IQlmOrganizationInfo ParseOrganizationResponse(string response)
        {
            // A null or empty reply returns null before XML parsing is attempted, so callers see
            // the same result as for malformed XML.
            if (string.IsNullOrEmpty(response)) return null;
            try
            {
                // XDocument.Parse throws on text that is not well-formed XML; the catch below
                // turns that into a null result.
                XDocument doc = XDocument.Parse(response);
                // Look for common organization element names
                XElement orgEl = doc.Descendants("OrganizationInfo").FirstOrDefault()
                        ?? doc.Descendants("organizationInfo").FirstOrDefault()
                        ?? doc.Descendants("QlmOrganizationInfo").FirstOrDefault();
                // Descendants searches the whole tree, not just the root, and takes the first
                // match in document order; the camelCase and QlmOrganizationInfo names are tried
                // only when no OrganizationInfo element exists anywhere, so a reply holding both
                // uses the PascalCase one.
                if (orgEl == null) return null;
                var info = new QlmOrganizationInfo();
                // Each field reads a direct child of orgEl (Element does not search deeper),
                // trying the PascalCase name and then the camelCase one. The fallback applies only
                // when the first element is absent: an empty OrganizationID element yields an
                // empty string, the camelCase element is never read, TryParse fails and the ID
                // becomes 0.
                info.OrganizationID = int.TryParse(orgEl.Element("OrganizationID")?.Value ?? orgEl.Element("organizationID")?.Value, out var oid) ? oid : 0;
                // Text fields are assigned an empty string rather than null when neither spelling
                // of the element is present.
                info.OrganizationName = orgEl.Element("OrganizationName")?.Value ?? orgEl.Element("organizationName")?.Value ?? string.Empty;
                info.OrganizationNotes = orgEl.Element("OrganizationNotes")?.Value ?? orgEl.Element("organizationNotes")?.Value ?? string.Empty;
                // Contact IDs follow the same rule as the organization ID: missing text,
                // non-numeric text or a value outside the int range all become 0.
                info.PrimaryContactID = int.TryParse(orgEl.Element("PrimaryContactID")?.Value ?? orgEl.Element("primaryContactID")?.Value, out var pcid) ? pcid : 0;
                info.SecondaryContactID = int.TryParse(orgEl.Element("SecondaryContactID")?.Value ?? orgEl.Element("secondaryContactID")?.Value, out var scid) ? scid : 0;
                // UserGroupID and Domains are stored as raw text with no parsing, so whatever
                // format the reply uses for them passes through unchanged.
                info.UserGroupID = orgEl.Element("UserGroupID")?.Value ?? orgEl.Element("userGroupID")?.Value ?? string.Empty;
                info.Domains = orgEl.Element("Domains")?.Value ?? orgEl.Element("domains")?.Value ?? string.Empty;
                // The flag is true only when the text parses as a boolean and that boolean is
                // true; bool.TryParse ignores case, so "True" and "true" both count, while "1" or
                // a missing element gives false.
                info.AllowOrganizationUsersToAcquireLicenses = bool.TryParse(orgEl.Element("AllowOrganizationUsersToAcquireLicenses")?.Value ?? orgEl.Element("allowOrganizationUsersToAcquireLicenses")?.Value, out var allow) && allow;
                return info;
            }
            catch
            {
                // Any exception inside the try, including malformed XML, is swallowed and reported
                // as null, the same result as a missing organization element.
                return null;
            }
        }

        /// <summary>
        /// Ping and TestUrl send no arguments; Array.Empty supplies a shared zero-length array
        /// instead of allocating one per call.
        /// </summary>
        public static string Ping(this QlmLicense instance, string webServiceUrl) => InvokeWebService(instance, webServiceUrl, StringLookup.GetString(213901), Array.Empty<(string, object)>());
        public static string TestUrl(this QlmLicense instance, string webServiceUrl) => InvokeWebService(instance, webServiceUrl, StringLookup.GetString(213910), Array.Empty<(string, object)>());
        /// <summary>
        /// The feature identifier is sent unchanged as the single argument, and the raw reply
        /// string is returned without parsing.
        /// </summary>
        public static string IsOperationEnabled(this QlmLicense instance, string webServiceUrl, string eFeature) => InvokeWebService(instance, webServiceUrl, StringLookup.GetString(214011), new (string, object)[] { (StringLookup.GetString(213809), eFeature) });
        public static string DownloadProducts(this QlmLicense instance, string webServiceUrl, string eRequest, ref System.DateTime lastProductUpdate, ref string dataSet)
        {
            // The request carries lastProductUpdate as the caller passed it, so it must hold the
            // previous sync time before the call; only afterwards can the parser replace it.
            string response = InvokeWebService(instance, webServiceUrl, StringLookup.GetString(213822), new (string, object)[] { (StringLookup.GetString(213782), eRequest), (StringLookup.GetString(213791), lastProductUpdate) });
            // The parser receives the raw reply plus a looked-up element name, writes dataSet and
            // lastProductUpdate through ref, and overwrites response through out, so the caller
            // gets the parser's result string rather than the raw XML.
            ParseDateTimeDataSetResponse(response, StringLookup.GetString(214075), ref lastProductUpdate, ref dataSet, out response);
            return response;
        }
        /// <summary>
        /// Four named arguments are sent in this order: version, products XML, the UTC update date
        /// and the overwrite flag; the reply is returned unparsed.
        /// </summary>
        public static string UploadProductsEx2(this QlmLicense instance, string webServiceUrl, string eVersion, string productsXml, System.DateTime updatedUtcDate, bool overwrite) => InvokeWebService(instance, webServiceUrl, StringLookup.GetString(214562), new (string, object)[] { (StringLookup.GetString(227477), eVersion), (StringLookup.GetString(227554), productsXml), (StringLookup.GetString(227530), updatedUtcDate), (StringLookup.GetString(227541), overwrite) });
        /// <summary>
        /// Product ID and both version numbers are sent as ints alongside the version XML; no reply
        /// parsing happens here.
        /// </summary>
        public static string UpdateProductLatestVersionInformation(this QlmLicense instance, string webServiceUrl, string eXmlVersionInformation, int productID, int majorVersion, int minorVersion) => InvokeWebService(instance, webServiceUrl, StringLookup.GetString(227345), new (string, object)[] { (StringLookup.GetString(227396), eXmlVersionInformation), (StringLookup.GetString(227423), productID), (StringLookup.GetString(227767), majorVersion), (StringLookup.GetString(227785), minorVersion) });
        public static string DownloadAffiliates(this QlmLicense instance, string webServiceUrl, string eRequest, ref System.DateTime lastAffiliateUpdate, ref string dataSet)
        {
            string response = InvokeWebService(instance, webServiceUrl, StringLookup.GetString(302087), new (string, object)[] { (StringLookup.GetString(299053), eRequest), (StringLookup.GetString(299066), lastAffiliateUpdate) });
            // Same request-then-parse sequence as DownloadProducts, with its own operation,
            // argument and element names looked up by key; lastAffiliateUpdate is sent first and
            // may be replaced afterwards.
            ParseDateTimeDataSetResponse(response, StringLookup.GetString(300984), ref lastAffiliateUpdate, ref dataSet, out response);
            return response;
        }
        public static string GetUserGroup(this QlmLicense instance, string webServiceUrl, string eUsername, ref string dataSet)
        {
            string response = InvokeWebService(instance, webServiceUrl, StringLookup.GetString(300940), new (string, object)[] { (StringLookup.GetString(301034), eUsername) });
            // Only a dataset is expected back, so ParseDataSetResponse is used with no timestamp;
            // dataSet is written through ref and the returned string is replaced through out.
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }
        public static string DownloadComputerProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            // The activation key is the sole argument, and the reply is parsed the same way as in
            // GetUserGroup.
            string response = InvokeWebService(instance, webServiceUrl, StringLookup.GetString(300997), new (string, object)[] { (StringLookup.GetString(300845), eActivationKey) });
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }
        public static string DownloadOrganizations(this QlmLicense instance, string webServiceUrl, string eRequest, ref System.DateTime lastUpdate, ref string dataSet)
        {
            string response = InvokeWebService(instance, webServiceUrl, StringLookup.GetString(300865), new (string, object)[] { (StringLookup.GetString(297089), eRequest), (StringLookup.GetString(297102), lastUpdate) });
            // lastUpdate round-trips like the timestamp in DownloadProducts: it is sent in the
            // request and then handed to the parser by ref.
            ParseDateTimeDataSetResponse(response, StringLookup.GetString(297190), ref lastUpdate, ref dataSet, out response);
            return response;
        }
        public static string GetOrganizations(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            // eFilter is passed through as-is, and the reply goes through the dataset-only parser.
            string response = InvokeWebService(instance, webServiceUrl, StringLookup.GetString(297158), new (string, object)[] { (StringLookup.GetString(297007), eFilter) });
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }
        public static string UpdateCustomersOrganizationByDomain(this QlmLicense instance, string webServiceUrl, string eOrganization) => InvokeWebService(instance, webServiceUrl, StringLookup.GetString(297015), new (string, object)[] { (StringLookup.GetString(296987), eOrganization) });
        public static string UpdateCustomerOrganization(this QlmLicense instance, string webServiceUrl, string eOrganization, string customerEmail) => InvokeWebService(instance, webServiceUrl, StringLookup.GetString(297061), new (string, object)[] { (StringLookup.GetString(297440), eOrganization), (StringLookup.GetString(298817), customerEmail) });
        /// <summary>
        /// Both contact IDs are sent as ints; the reply string is returned unparsed, like the other
        /// Update and Upload wrappers in this class.
        /// </summary>
        public static string UpdateOrganizationContacts(this QlmLicense instance, string webServiceUrl, string eOrganization, int primaryContactID, int secondaryContactID) => InvokeWebService(instance, webServiceUrl, StringLookup.GetString(295077), new (string, object)[] { (StringLookup.GetString(294928), eOrganization), (StringLookup.GetString(295010), primaryContactID), (StringLookup.GetString(295027), secondaryContactID) });
        public static string UploadQueries(this QlmLicense instance, string webServiceUrl, string eQueriesXml) => InvokeWebService(instance, webServiceUrl, StringLookup.GetString(294982), new (string, object)[] { (StringLookup.GetString(294992), eQueriesXml) });
        public static string DownloadQueries(this QlmLicense instance, string webServiceUrl, string eRequest, ref System.DateTime lastQueriesUpdate, ref string dataSet)
        {
            string response = InvokeWebService(instance, webServiceUrl, StringLookup.GetString(295004), new (string, object)[] { (StringLookup.GetString(295346), eRequest), (StringLookup.GetString(295355), lastQueriesUpdate) });
            // Same request-then-parse sequence as the other Download methods, using the
            // queries-specific element name key.
            ParseDateTimeDataSetResponse(response, StringLookup.GetString(295395), ref lastQueriesUpdate, ref dataSet, out response);
            return response;
        }
        public static string DownloadVendors(this QlmLicense instance, string webServiceUrl, string eRequest, ref System.DateTime lastVendorUpdate, ref string dataSet)
        {
            string response = InvokeWebService(instance, webServiceUrl, StringLookup.GetString(310266), new (string, object)[] { (StringLookup.GetString(310237), eRequest), (StringLookup.GetString(310686), lastVendorUpdate) });
            // lastVendorUpdate is sent with the request before the parser may overwrite it, so the
            // order of these two calls matters.
            ParseDateTimeDataSetResponse(response, StringLookup.GetString(308586), ref lastVendorUpdate, ref dataSet, out response);
            return response;
        }
        /// <summary>
        /// Returns the raw reply; ParseGetProductByVendorProductIDResponse is the matching decoder.
        /// </summary>
        public static string GetProductByVendorProductID(this QlmLicense instance, string webServiceUrl, string vendorProductID) => InvokeWebService(instance, webServiceUrl, StringLookup.GetString(305842), new (string, object)[] { (StringLookup.GetString(305805), vendorProductID) });
        /// <summary>
        /// Delegates entirely to ParseProductInfoResponse, so its success flag and out values
        /// follow that method's rules.
        /// </summary>
        public static bool ParseGetProductByVendorProductIDResponse(string response, out int productID, out int major, out int minor, out string result) => ParseProductInfoResponse(response, out productID, out major, out minor, out result);
        /// <summary>
        /// Product name, ID and both version numbers are sent together; the raw reply is decoded by
        /// ParseGetProductInfoResponse.
        /// </summary>
        public static string GetProductInfo(this QlmLicense instance, string webServiceUrl, string eProductName, int productID, int major, int minor) => InvokeWebService(instance, webServiceUrl, StringLookup.GetString(305821), new (string, object)[] { (StringLookup.GetString(305915), eProductName), (StringLookup.GetString(305860), productID), (StringLookup.GetString(305874), major), (StringLookup.GetString(305876), minor) });
        public static IQlmProductInfo ParseGetProductInfoResponse(string response)
        {
            // A null or empty reply returns null before any parsing is attempted.
            if (string.IsNullOrEmpty(response)) return null;
            try
            {
                // The portal responses historically vary in casing and element names.
                XElement doc_info = ParseRootElement(response);
                // A null root means the reply yielded no readable element, and null is passed
                // straight to the caller.
                if (doc_info == null) return null;

                // sub-element containing product info
                var productEl = FindElement(doc_info, new[] { "ProductInfo", "productInfo", "productinfo" });
                // Without a product element there is nothing to fill, so null is returned rather
                // than an object holding default values.
                if (productEl == null) return null;

                var prod = new QlmProductInfo();
                // Numeric fields become 0 when the element is missing or its text is not an int;
                // for example, a MajorVersion of "2.1" fails int.TryParse and yields 0.
                prod.ProductID = int.TryParse(FindElement(productEl, new[] { "ProductID", "productID" })?.Value, out var pid) ? pid : 0;
                // String fields are assigned an empty string rather than null when no spelling of
                // the element is found.
                prod.ProductName = FindElement(productEl, new[] { "ProductName", "productName" })?.Value ?? string.Empty;
                prod.MajorVersion = int.TryParse(FindElement(productEl, new[] { "MajorVersion", "majorVersion" })?.Value, out var mv) ? mv : 0;
                prod.MinorVersion = int.TryParse(FindElement(productEl, new[] { "MinorVersion", "minorVersion" })?.Value, out var miv) ? miv : 0;
                prod.Features = FindElement(productEl, new[] { "Features", "features" })?.Value ?? string.Empty;
                prod.LatestVersion = FindElement(productEl, new[] { "LatestVersion", "latestVersion" })?.Value ?? string.Empty;
                prod.LatestVersionUrl = FindElement(productEl, new[] { "LatestVersionUrl", "latestVersionUrl" })?.Value ?? string.Empty;
                prod.LatestVersionNotes = FindElement(productEl, new[] { "LatestVersionNotes", "latestVersionNotes" })?.Value ?? string.Empty;
                prod.ProductData = FindElement(productEl, new[] { "ProductData", "productData" })?.Value ?? string.Empty;
                var relDateEl = FindElement(productEl, new[] { "ReleaseDate", "releaseDate" });
                // ReleaseDate is assigned only when the element exists and DateTime.TryParse
                // accepts its text under the current culture; otherwise it keeps whatever value
                // QlmProductInfo is constructed with.
                if (relDateEl != null && DateTime.TryParse(relDateEl.Value, out var rd)) prod.ReleaseDate = rd;
                return prod;
            }
            catch
            {
                // Exceptions from parsing or element lookup are turned into null, matching the
                // empty-input case.
                return null;
            }
        }
        public static string DownloadUserAccounts(this QlmLicense instance, string webServiceUrl, string eRequestData, ref string dataSet)
        {
            string response = InvokeWebService(instance, webServiceUrl, StringLookup.GetString(320947), new (string, object)[] { (StringLookup.GetString(320908), eRequestData) });
            // User accounts use ParseDownloadUserAccountsResponse instead of the generic dataset
            // parser, but with the same ref dataSet and out response contract.
            ParseDownloadUserAccountsResponse(response, ref dataSet, out response);
            return response;
        }
        public static string GetVendorID(this QlmLicense instance, string webServiceUrl, string user) => InvokeWebService(instance, webServiceUrl, StringLookup.GetString(320993), new (string, object)[] { (StringLookup.GetString(267396), user) });
        /// <summary>
        /// The vendor ID is read from the reply under a looked-up element name; vendorID and result
        /// come back through out, and the bool reports success as ParseStringResponse defines it.
        /// </summary>
        public static bool ParseGetVendorIDResponse(string response, out string vendorID, out string result) => ParseStringResponse(response, StringLookup.GetString(263420), out vendorID, out result);
        public static string GetActivationKeyFromOrder(this QlmLicense instance, string webServiceUrl, string eOrder) => InvokeWebService(instance, webServiceUrl, StringLookup.GetString(263376), new (string, object)[] { (StringLookup.GetString(272528), eOrder) });
        /// <summary>
        /// Shares ParseStringResponse with the vendor ID parser and differs only in the element
        /// name key.
        /// </summary>
        public static bool ParseGetActivationKeyResponse(string response, out string activationKey, out string result) => ParseStringResponse(response, StringLookup.GetString(272632), out activationKey, out result);
        public static string GetActivationKeyFromUserData(this QlmLicense instance, string webServiceUrl, string eUserData) => InvokeWebService(instance, webServiceUrl, StringLookup.GetString(272599), new (string, object)[] { (StringLookup.GetString(272432), eUserData) });
        public static string GetActivationKeyFromLegacyKey(this QlmLicense instance, string webServiceUrl, string eLegacyKey) => InvokeWebService(instance, webServiceUrl, StringLookup.GetString(272446), new (string, object)[] { (StringLookup.GetString(286624), eLegacyKey) });
        public static string UsesAdminEncryption(this QlmLicense instance, string webServiceUrl, string eMethodName) => InvokeWebService(instance, webServiceUrl, StringLookup.GetString(286599), new (string, object)[] { (StringLookup.GetString(286695), eMethodName) });
        public static string DownloadECommerceProviders(this QlmLicense instance, string webServiceUrl, string eRequest, ref string dataSet)
        {
            string response = InvokeWebService(instance, webServiceUrl, StringLookup.GetString(282861), new (string, object)[] { (StringLookup.GetString(283027), eRequest) });
            // Same dataset-only parsing as GetUserGroup: dataSet is written through ref and the
            // raw reply is replaced by the parser's result.
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }
        public static string UploadECommerceProviders(this QlmLicense instance, string webServiceUrl, string eProvidersXml) => InvokeWebService(instance, webServiceUrl, StringLookup.GetString(282207), new (string, object)[] { (StringLookup.GetString(282497), eProvidersXml) });
        public static string GetDataSetFromFeatures(this QlmLicense instance, string webServiceUrl, string eFeatures, string licenseInfoXml, string featureOperator, ref string dataSet)
        {
            // Features, license XML and the operator string are sent together; featureOperator is
            // sent as text and is not checked here.
            string response = InvokeWebService(instance, webServiceUrl, StringLookup.GetString(282515), new (string, object)[] { (StringLookup.GetString(282616), eFeatures), (StringLookup.GetString(282566), licenseInfoXml), (StringLookup.GetString(282577), featureOperator) });
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }
        public static string GetDataSet(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
        {
            // GetDataSet, GetDataSetEx and GetDataSetEx2 differ only in the operation name and the
            // extra arguments. Ex adds maxRecords, and Ex2 also adds the distinct-value and
            // unique-ID field names; all three parse the reply with ParseDataSetResponse.
            string response = InvokeWebService(instance, webServiceUrl, StringLookup.GetString(282401), new (string, object)[] { (StringLookup.GetString(291013), eTable), (StringLookup.GetString(290865), filter) });
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }
        public static string GetDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, ref string dataSet)
        {
            // maxRecords is sent as an int with no range check here, so 0 or negative values reach
            // the web service unchanged.
            string response = InvokeWebService(instance, webServiceUrl, StringLookup.GetString(290872), new (string, object)[] { (StringLookup.GetString(290841), eTable), (StringLookup.GetString(290912), filter), (StringLookup.GetString(290923), maxRecords) });
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }
        public static string GetDataSetEx2(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField, ref string dataSet)
        {
            string response = InvokeWebService(instance, webServiceUrl, StringLookup.GetString(290941), new (string, object)[] { (StringLookup.GetString(290905), eTable), (StringLookup.GetString(291232), filter), (StringLookup.GetString(291243), maxRecords), (StringLookup.GetString(291213), distinctFieldValue), (StringLookup.GetString(291296), uniqueIDField) });
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }
        /// <summary>
        /// The reply is decoded to bytes, and dataSet is replaced with their Base64 text only when
        /// parsing succeeds and yields a non-null array; otherwise dataSet keeps the caller's
        /// value. Because res is an out argument of the parser, it is always reassigned before
        /// being returned.
        /// </summary>
        public static string GetCompressedDataSet(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet) { string res = InvokeWebService(instance, webServiceUrl, StringLookup.GetString(291314), new (string, object)[] { (StringLookup.GetString(291286), eTable), (StringLookup.GetString(291289), filter) }); if (ParseBytesResponse(res, "GetCompressedDataSet", out var b, out res) && b != null) dataSet = System.Convert.ToBase64String(b); return res; }
    }
}
