/*
 * Exposes remote web methods as extension methods on QlmLicense, along with static parsers for
 * some of their replies. Each wrapper passes the instance, the service URL, a method name and an
 * array of name/value pairs to SingletonHolder2764.CallWebMethod, and treats the returned string
 * as the response. Wrappers that take a ref dataSet or an out byte array then hand that response
 * to a parser. The parser fills the data parameter and replaces the response with its own result
 * text before it is returned. The other wrappers return the response unchanged. The Parse methods
 * load the response as an element tree, read values by name paths, and fall back to defaults when
 * an element is missing.
 */
using System;
using QlmLicenseLib;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        #region GetProductInfo

        /// <summary>
        /// Builds a product-info object from a response string. It returns null for a null or empty
        /// string, a response with no root, a response lacking the product-info element, or any
        /// exception thrown while reading. Each field comes from a child of that element. A missing
        /// child yields 0 for numeric fields and an empty string for text fields, so a partly
        /// filled reply still produces an object rather than null.
        /// </summary>
        public static IQlmProductInfo? ParseGetProductInfoResponse(string response)
        {
            // Checked before the try block, so an empty reply returns null without any parsing.
            if (StringChecker.IsNullOrEmpty(response))
            {
                return null;
            }

            try
            {
                // A null root gives null directly, without going through the catch below.
                var root = SingletonHolder2644.LoadRootElement(response);
                if (root == null)
                {
                    return null;
                }

                // Finds the product-info element by a three-name path whose names come from
                // resource lookups. If the element is absent, the method returns null rather than
                // an empty object.
                var productInfoElement = SingletonHolder2654.Descendant(root, new[] { ResourceStrings.GetMessage(468283), ResourceStrings.GetMessage(468303), ResourceStrings.GetMessage(468315) });
                if (productInfoElement == null)
                {
                    return null;
                }

                // The object is created only after the element is found, and every field below is
                // then assigned explicitly.
                var productInfo = SingletonHolder2814.CreateProductInfo();

                {
                    var productIDElement = SingletonHolder2654.Descendant(productInfoElement, new[] { "ProductID", "ProductID" });
                    var idText = productIDElement != null ? SingletonHolder2774.Value(productIDElement) : null;
                    // Missing or unparsable text becomes 0. For example, text "42" sets 42, while
                    // text "4x" or no element both set 0, so a stored 0 cannot be told apart from
                    // a missing ID.
                    SingletonHolder2824.SetProductID(productInfo, IntParser.TryParse(idText, out var productID) ? productID : 0);
                }

                {
                    var nameElement = SingletonHolder2654.Descendant(productInfoElement, new[] { "ProductName", "ProductName" });
                    var nameText = nameElement != null ? SingletonHolder2774.Value(nameElement) : null;
                    // Null text from a missing element is replaced by an empty string, so
                    // ProductName is never set to null.
                    SingletonHolder2834.SetProductName(productInfo, nameText ?? string.Empty);
                }

                {
                    var majorElement = SingletonHolder2654.Descendant(productInfoElement, new[] { "MajorVersion", "MajorVersion" });
                    var majorText = majorElement != null ? SingletonHolder2774.Value(majorElement) : null;
                    // Uses the same 0 fallback as ProductID: "3" gives 3, and an empty or missing
                    // value gives 0.
                    SingletonHolder2844.SetMajorVersion(productInfo, IntParser.TryParse(majorText, out var major) ? major : 0);
                }

                {
                    var minorElement = SingletonHolder2654.Descendant(productInfoElement, new[] { "MinorVersion", "MinorVersion" });
                    var minorText = minorElement != null ? SingletonHolder2774.Value(minorElement) : null;
                    // Uses the same 0 fallback: "7" gives 7, and "x" gives 0.
                    SingletonHolder2854.SetMinorVersion(productInfo, IntParser.TryParse(minorText, out var minor) ? minor : 0);
                }

                {
                    var releaseTypeElement = SingletonHolder2654.Descendant(productInfoElement, new[] { "ReleaseType", "ReleaseType" });
                    var releaseTypeText = releaseTypeElement != null ? SingletonHolder2774.Value(releaseTypeElement) : null;
                    // Release type, number and date are stored as raw text. The release date is
                    // not parsed here, unlike the last-updated value below.
                    SingletonHolder2864.SetReleaseType(productInfo, releaseTypeText ?? string.Empty);
                }

                {
                    var releaseNumberElement = SingletonHolder2654.Descendant(productInfoElement, new[] { "ReleaseNumber", "ReleaseNumber" });
                    var releaseNumberText = releaseNumberElement != null ? SingletonHolder2774.Value(releaseNumberElement) : null;
                    SingletonHolder2874.SetReleaseNumber(productInfo, releaseNumberText ?? string.Empty);
                }

                {
                    var releaseDateElement = SingletonHolder2654.Descendant(productInfoElement, new[] { "ReleaseDate", "ReleaseDate" });
                    var releaseDateText = releaseDateElement != null ? SingletonHolder2774.Value(releaseDateElement) : null;
                    // Any text form passes through unchanged, so no date validation happens for
                    // ReleaseDate.
                    SingletonHolder2884.SetReleaseDate(productInfo, releaseDateText ?? string.Empty);
                }

                {
                    var notesElement = SingletonHolder2654.Descendant(productInfoElement, new[] { "UpdateNotes", "UpdateNotes" });
                    var notesText = notesElement != null ? SingletonHolder2774.Value(notesElement) : null;
                    SingletonHolder2894.SetUpdateNotes(productInfo, notesText ?? string.Empty);
                }

                {
                    // The download element's path names come from resource lookups. A missing
                    // element leaves an empty string.
                    var downloadElement = SingletonHolder2654.Descendant(productInfoElement, new[] { ResourceStrings.GetMessage(468533), ResourceStrings.GetMessage(467935) });
                    var downloadText = downloadElement != null ? SingletonHolder2774.Value(downloadElement) : null;
                    SingletonHolder2904.SetDownloadUrl(productInfo, downloadText ?? string.Empty);
                }

                // The property pattern binds only a non-null element. LastUpdated is set only when
                // the element exists and its text parses as a date; otherwise it keeps whatever
                // value CreateProductInfo gave it.
                if (SingletonHolder2654.Descendant(productInfoElement, new[] { ResourceStrings.GetMessage(467947), ResourceStrings.GetMessage(467943) }) is { } lastUpdatedElement)
                {
                    // Reads the text through ElementTextReader rather than the Value helper used
                    // for the fields above.
                    var lastUpdatedText = ElementTextReader.ReadValue(lastUpdatedElement);
                    if (DateParser2.TryParse(lastUpdatedText, out var lastUpdated))
                    {
                        SingletonHolder2914.SetLastUpdated(productInfo, lastUpdated);
                    }
                }

                return productInfo;
            }
            catch
            {
                // Every exception during loading or reading is reported as null, the same result
                // as a missing element, so callers cannot distinguish malformed input from absent
                // data.
                return null;
            }
        }

        #endregion

        #region User Accounts

        /// <summary>
        /// Sends the encrypted request and passes the reply to the dataset parser. The parser
        /// assigns dataSet through its out parameter and overwrites response, so the caller
        /// receives the parser's result text rather than the raw reply. Because dataSet is passed
        /// as out, the caller's earlier value is always replaced.
        /// </summary>
        public static string DownloadUserAccounts(this QlmLicense instance, string webServiceUrl, string eRequestData, ref string dataSet)
        {
            var response = SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "DownloadUserAccounts", new (string, object)[] { ("eRequestData", eRequestData) });
            SingletonHolder2924.ParseDataSetResponse(response, out dataSet, out response);
            return response;
        }

        #endregion

        #region Vendors / Orders / Activation Keys

        /// <summary>
        /// Returns the raw reply. ParseGetVendorIDResponse can extract the ID from it.
        /// </summary>
        public static string GetVendorID(this QlmLicense instance, string webServiceUrl, string user)
        {
            return SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetVendorID", new (string, object)[] { ("user", user) });
        }

        /// <summary>
        /// Reads the value stored under the name eVendorID. The bool comes straight from the string
        /// parser, and result receives its result text.
        /// </summary>
        public static bool ParseGetVendorIDResponse(string response, out string vendorID, out string result)
        {
            return SingletonHolder2934.ParseStringResponse(response, "eVendorID", out vendorID, out result);
        }

        /// <summary>
        /// Returns the raw reply, which ParseGetActivationKeyResponse can then read.
        /// </summary>
        public static string GetActivationKeyFromOrder(this QlmLicense instance, string webServiceUrl, string eOrder)
        {
            return SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetActivationKeyFromOrder", new (string, object)[] { ("eOrder", eOrder) });
        }

        /// <summary>
        /// Uses the same string parser as ParseGetVendorIDResponse, keyed on eActivationKey
        /// instead.
        /// </summary>
        public static bool ParseGetActivationKeyResponse(string response, out string activationKey, out string result)
        {
            return SingletonHolder2934.ParseStringResponse(response, "eActivationKey", out activationKey, out result);
        }

        /// <summary>
        /// Returns the raw reply without parsing it.
        /// </summary>
        public static string GetActivationKeyFromUserData(this QlmLicense instance, string webServiceUrl, string eUserData)
        {
            return SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetActivationKeyFromUserData", new (string, object)[] { ("eUserData", eUserData) });
        }

        /// <summary>
        /// Returns the raw reply without parsing it, like GetActivationKeyFromUserData.
        /// </summary>
        public static string GetActivationKeyFromLegacyKey(this QlmLicense instance, string webServiceUrl, string eLegacyKey)
        {
            return SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetActivationKeyFromLegacyKey", new (string, object)[] { ("eLegacyKey", eLegacyKey) });
        }

        /// <summary>
        /// Sends the method name to check and returns the raw reply unchanged.
        /// </summary>
        public static string UsesAdminEncryption(this QlmLicense instance, string webServiceUrl, string eMethodName)
        {
            return SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "UsesAdminEncryption", new (string, object)[] { ("eMethodName", eMethodName) });
        }

        #endregion

        #region Downloads

        /// <summary>
        /// Follows the same dataset pattern as DownloadUserAccounts, but uses
        /// DataSetResponseParser. dataSet is always replaced, and the returned string is the
        /// parser's result text.
        /// </summary>
        public static string DownloadECommerceProviders(this QlmLicense instance, string webServiceUrl, string eRequest, ref string dataSet)
        {
            var response = SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "DownloadECommerceProviders", new (string, object)[] { ("eRequest", eRequest) });
            DataSetResponseParser.Parse(response, out dataSet, out response);
            return response;
        }

        /// <summary>
        /// Upload call; it returns the raw reply with no dataset step.
        /// </summary>
        public static string UploadECommerceProviders(this QlmLicense instance, string webServiceUrl, string eProvidersXml)
        {
            return SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "UploadECommerceProviders", new (string, object)[] { ("eProvidersXml", eProvidersXml) });
        }

        /// <summary>
        /// The three values are sent as separate name/value pairs in the listed order before the
        /// reply is parsed into dataSet.
        /// </summary>
        public static string GetDataSetFromFeatures(this QlmLicense instance, string webServiceUrl, string eFeatures, string licenseInfoXml, string featureOperator, ref string dataSet)
        {
            var response = SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetDataSetFromFeatures", new (string, object)[] { ("eFeatures", eFeatures), ("licenseInfoXml", licenseInfoXml), ("featureOperator", featureOperator) });
            DataSetResponseParser.Parse(response, out dataSet, out response);
            return response;
        }

        public static string GetDataSet(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
        {
            var response = SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetDataSet", new (string, object)[] { ("eTable", eTable), ("filter", filter) });
            DataSetResponseParser.Parse(response, out dataSet, out response);
            return response;
        }

        /// <summary>
        /// maxRecords goes into the object slot of its pair as a boxed int. Otherwise this matches
        /// GetDataSet.
        /// </summary>
        public static string GetDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, ref string dataSet)
        {
            var response = SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetDataSetEx", new (string, object)[] { ("eTable", eTable), ("filter", filter), ("maxRecords", maxRecords) });
            DataSetResponseParser.Parse(response, out dataSet, out response);
            return response;
        }

        /// <summary>
        /// Adds the distinct-field and unique-ID values to the GetDataSetEx request. The reply is
        /// handled the same way.
        /// </summary>
        public static string GetDataSetEx2(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField, ref string dataSet)
        {
            var response = SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetDataSetEx2", new (string, object)[] { ("eTable", eTable), ("filter", filter), ("maxRecords", maxRecords), ("distinctFieldValue", distinctFieldValue), ("uniqueIDField", uniqueIDField) });
            DataSetResponseParser.Parse(response, out dataSet, out response);
            return response;
        }

        /// <summary>
        /// Unlike the other dataset wrappers, this changes dataSet only when ParseBytesResponse
        /// returns true and yields non-null bytes; otherwise the caller's value is kept. response
        /// is still overwritten by the parser's out text in every case.
        /// </summary>
        public static string GetCompressedDataSet(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
        {
            var response = SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetCompressedDataSet", new (string, object)[] { ("eTable", eTable), ("filter", filter) });
            if (SingletonHolder2754.ParseBytesResponse(response, "compressedDataSet", out var bytes, out response) && bytes != null)
            {
                // The byte payload is turned into text by Base64Encoder.Encode so that it fits the
                // string dataSet parameter.
                dataSet = Base64Encoder.Encode(bytes);
            }
            return response;
        }

        /// <summary>
        /// The compressed payload stays as bytes in the out parameter. The returned string is the
        /// parser's result text.
        /// </summary>
        public static string GetCompressedDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, out byte[]? compressedDataSet)
        {
            var response = SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetCompressedDataSetEx", new (string, object)[] { ("eTable", eTable), ("filter", filter), ("maxRecords", maxRecords) });
            SingletonHolder2944.ParseCompressedDataSetResponse(response, out compressedDataSet, out response);
            return response;
        }

        /// <summary>
        /// Uses the same request shape and parser as GetCompressedDataSetEx; only the web method
        /// name differs.
        /// </summary>
        public static string GetTableDataForBackup(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, out byte[]? compressedDataSet)
        {
            var response = SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetTableDataForBackup", new (string, object)[] { ("eTable", eTable), ("filter", filter), ("maxRecords", maxRecords) });
            SingletonHolder2944.ParseCompressedDataSetResponse(response, out compressedDataSet, out response);
            return response;
        }

        #endregion

        #region Activations

        /// <summary>
        /// Reads the log for one activation key into dataSet through the shared dataset parser.
        /// </summary>
        public static string GetActivationLog(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            var response = SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetActivationLog", new (string, object)[] { ("eActivationKey", eActivationKey) });
            DataSetResponseParser.Parse(response, out dataSet, out response);
            return response;
        }

        /// <summary>
        /// Same as GetActivationLog, but calls GetActivatedSystems.
        /// </summary>
        public static string GetActivatedSystems(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            var response = SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetActivatedSystems", new (string, object)[] { ("eActivationKey", eActivationKey) });
            DataSetResponseParser.Parse(response, out dataSet, out response);
            return response;
        }

        #endregion

        #region Server Info / Update Dataset(s)

        public static string GetServerInfo(this QlmLicense instance, string webServiceUrl)
        {
            // The method takes no arguments, so an empty pair array is sent.
            return SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetServerInfo", Array.Empty<(string, object)>());
        }

        /// <summary>
        /// Combines two reads of the same response. ParseServerInfo supplies qlmVersion, both dates
        /// and the bool result. The response is then loaded again to pick out productVersion and
        /// the result text. The return value comes only from ParseServerInfo, so it can be true
        /// while productVersion or result stays empty.
        /// </summary>
        public static bool ParseGetServerInfoResponse(string response, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate, out string result)
        {
            // Both are preset to empty, so these out parameters are assigned even when the root or
            // their elements are missing.
            productVersion = string.Empty;
            result = string.Empty;

            var res = SingletonHolder2954.ParseServerInfo(response, out qlmVersion, out productLastUpdate, out affiliatesLastUpdate);

            var root = SingletonHolder2644.LoadRootElement(response);
            if (root != null)
            {
                // productVersion is read from the ProductVersion path.
                var resultElement = SingletonHolder2654.Descendant(root, new[] { "InfoTextEncrypted", "ProductVersion" });
                if (resultElement != null)
                {
                    productVersion = ElementTextReader.ReadValue(resultElement);
                }

                // The result text is read from the eResult/Result path, independently of the
                // ParseServerInfo outcome.
                var resultElement2 = SingletonHolder2654.Descendant(root, new[] { "eResult", "Result" });
                if (resultElement2 != null)
                {
                    result = ElementTextReader.ReadValue(resultElement2);
                }
            }

            return res;
        }

        /// <summary>
        /// The four ref values are updated only when ParseServerInfoEx returns true; if it fails,
        /// all of them keep the caller's values. The raw reply is returned either way.
        /// </summary>
        public static string GetServerInfoEx(this QlmLicense instance, string webServiceUrl, ref string dbVersion, ref string productVersion, ref DateTime dateLastProductUpdate, ref DateTime dateLastAffiliatesUpdate)
        {
            var response = SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetServerInfoEx", Array.Empty<(string, object)>());
            // Parsing into locals first means a failed parse cannot overwrite some of the caller's
            // values and leave others.
            if (SingletonHolder2964.ParseServerInfoEx(response, out var localDBVersion, out var localProductVersion, out var localDateLastProductUpdate, out var localDateLastAffiliatesUpdate))
            {
                dbVersion = localDBVersion;
                productVersion = localProductVersion;
                dateLastProductUpdate = localDateLastProductUpdate;
                dateLastAffiliatesUpdate = localDateLastAffiliatesUpdate;
            }

            return response;
        }

        /// <summary>
        /// Unlike GetServerInfoEx, each ref value is updated independently whenever its element
        /// exists, so a partial reply updates some values and leaves the rest as passed in. The raw
        /// reply is returned unchanged.
        /// </summary>
        public static string GetServerInfoEx2(this QlmLicense instance, string webServiceUrl, string eClientLicenseKey, ref string dbVersion, ref string productVersion, ref DateTime dateLastProductUpdate, ref DateTime dateLastAffiliatesUpdate, ref string serverLicenseKey, ref string portalLicenseKey, ref string webServiceVersion)
        {
            var response = SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetServerInfoEx2", new (string, object)[] { ("eClientLicenseKey", eClientLicenseKey) });
            var root = SingletonHolder2644.LoadRootElement(response);
            if (root != null)
            {
                // DatabaseVersion and WebServiceVersion are read under InfoTextEncrypted, while
                // the other five values are read under eResult.
                var resultElement = SingletonHolder2654.Descendant(root, new[] { "InfoTextEncrypted", "DatabaseVersion" });
                if (resultElement != null)
                {
                    dbVersion = ElementTextReader.ReadValue(resultElement);
                }

                var resultElement2 = SingletonHolder2654.Descendant(root, new[] { "eResult", "ProductVersion" });
                if (resultElement2 != null)
                {
                    productVersion = ElementTextReader.ReadValue(resultElement2);
                }

                var resultElement3 = SingletonHolder2654.Descendant(root, new[] { "eResult", "DateLastProductUpdate" });
                if (resultElement3 != null)
                {
                    // The date is replaced only when the text parses, so an unreadable date leaves
                    // the caller's value in place.
                    if (DateParser2.TryParse(ElementTextReader.ReadValue(resultElement3), out DateTime result))
                    {
                        dateLastProductUpdate = result;
                    }
                }

                var resultElement4 = SingletonHolder2654.Descendant(root, new[] { "eResult", "DateLastAffiliatesUpdate" });
                if (resultElement4 != null)
                {
                    // Same rule as the product date. The second result variable lives in its own
                    // block, so the name can be reused.
                    if (DateParser2.TryParse(ElementTextReader.ReadValue(resultElement4), out DateTime result))
                    {
                        dateLastAffiliatesUpdate = result;
                    }
                }

                // The key is copied as text only when the element is present.
                var resultElement5 = SingletonHolder2654.Descendant(root, new[] { "eResult", "ServerLicenseKey" });
                if (resultElement5 != null)
                {
                    serverLicenseKey = ElementTextReader.ReadValue(resultElement5);
                }

                var resultElement6 = SingletonHolder2654.Descendant(root, new[] { "eResult", "PortalLicenseKey" });
                if (resultElement6 != null)
                {
                    portalLicenseKey = ElementTextReader.ReadValue(resultElement6);
                }

                var resultElement7 = SingletonHolder2654.Descendant(root, new[] { "InfoTextEncrypted", "WebServiceVersion" });
                if (resultElement7 != null)
                {
                    webServiceVersion = ElementTextReader.ReadValue(resultElement7);
                }
            }

            return response;
        }

        /// <summary>
        /// No parsing is done here: the whole reply is assigned to serverInfoXml, replacing the
        /// caller's value.
        /// </summary>
        public static void GetServerInfoEx5(this QlmLicense instance, string webServiceUrl, string eClientLicenseKey, ref string serverInfoXml)
        {
            serverInfoXml = SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetServerInfoEx5", new (string, object)[] { ("eClientLicenseKey", eClientLicenseKey) });
        }

        /// <summary>
        /// The byte array is sent as the object value of its pair, and the raw reply is returned.
        /// </summary>
        public static string UpdateDataSet(this QlmLicense instance, string webServiceUrl, string eTable, byte[] compressedDataSet)
        {
            return SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "UpdateDataSet", new (string, object)[] { ("eTable", eTable), ("compressedDataSet", compressedDataSet) });
        }

        /// <summary>
        /// Same as UpdateDataSet, with the append flag added as a third pair.
        /// </summary>
        public static string UpdateDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, byte[] compressedDataSet, bool append)
        {
            return SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "UpdateDataSetEx", new (string, object)[] { ("eTable", eTable), ("compressedDataSet", compressedDataSet), ("append", append) });
        }

        /// <summary>
        /// Uses the table-and-filter request shape of GetDataSet under a different method name,
        /// with the reply parsed into dataSet.
        /// </summary>
        public static string GetCustomerEmails(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
        {
            var response = SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetCustomerEmails", new (string, object)[] { ("eTable", eTable), ("filter", filter) });
            DataSetResponseParser.Parse(response, out dataSet, out response);
            return response;
        }

        /// <summary>
        /// Sends a field name, an operator and a value as three pairs, then parses the reply into
        /// dataSet.
        /// </summary>
        public static string GetCustomersInfo(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldOperator, string fieldValue, ref string dataSet)
        {
            var response = SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetCustomersInfo", new (string, object)[] { ("eFieldName", eFieldName), ("fieldOperator", fieldOperator), ("fieldValue", fieldValue) });
            DataSetResponseParser.Parse(response, out dataSet, out response);
            return response;
        }

        /// <summary>
        /// Same request and parsing as GetCustomersInfo, but calls GetCustomerInfo.
        /// </summary>
        public static string GetCustomerInfo(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldOperator, string fieldValue, ref string dataSet)
        {
            var response = SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetCustomerInfo", new (string, object)[] { ("eFieldName", eFieldName), ("fieldOperator", fieldOperator), ("fieldValue", fieldValue) });
            DataSetResponseParser.Parse(response, out dataSet, out response);
            return response;
        }

        /// <summary>
        /// orderStatus is set to an empty string before the call and is not touched afterwards. The
        /// raw reply is what carries the server's answer.
        /// </summary>
        public static string GetOrderStatus(this QlmLicense instance, string webServiceUrl, string eActivationKey, out string orderStatus)
        {
            orderStatus = string.Empty;
            return SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetOrderStatus", new (string, object)[] { ("eActivationKey", eActivationKey) });
        }

        /// <summary>
        /// The filter is the only argument, and the reply goes through the shared dataset parser.
        /// </summary>
        public static string GetOrder(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            var response = SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetOrder", new (string, object)[] { ("eFilter", eFilter) });
            DataSetResponseParser.Parse(response, out dataSet, out response);
            return response;
        }

        #endregion

        #region User Data

        /// <summary>
        /// Same shape as GetOrder, but calls GetUserData.
        /// </summary>
        public static string GetUserData(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            var response = SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetUserData", new (string, object)[] { ("eFilter", eFilter) });
            DataSetResponseParser.Parse(response, out dataSet, out response);
            return response;
        }

        /// <summary>
        /// Sends the key and the user data, and returns the raw reply.
        /// </summary>
        public static string SetUserData(this QlmLicense instance, string webServiceUrl, string eActivationKey, string userData)
        {
            return SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "SetUserData", new (string, object)[] { ("eActivationKey", eActivationKey), ("userData", userData) });
        }

        /// <summary>
        /// The computer ID sits between the key and the user data in the pair array.
        /// </summary>
        public static string SetUserDataInActivationLog(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, string userData)
        {
            return SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "SetUserDataInActivationLog", new (string, object)[] { ("eActivationKey", eActivationKey), ("computerID", computerID), ("userData", userData) });
        }

        /// <summary>
        /// Reads user data from the activation log into dataSet through the shared dataset parser.
        /// </summary>
        public static string GetUserDataFromActivationLog(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            var response = SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetUserDataFromActivationLog", new (string, object)[] { ("eFilter", eFilter) });
            DataSetResponseParser.Parse(response, out dataSet, out response);
            return response;
        }

        #endregion

        #region Product Properties

        /// <summary>
        /// Reads the value named productPropertiesXml from the reply with the string parser.
        /// dataSet changes only when parsing succeeds; otherwise it keeps the caller's value. The
        /// returned string is always the parser's result text.
        /// </summary>
        public static string GetProductProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            var response = SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetProductProperties", new (string, object)[] { ("eActivationKey", eActivationKey) });
            if (SingletonHolder2934.ParseStringResponse(response, "productPropertiesXml", out var productPropertiesXml, out response))
            {
                dataSet = productPropertiesXml;
            }
            return response;
        }

        /// <summary>
        /// Sends the properties text for one activation key and returns the raw reply.
        /// </summary>
        public static string SetProductProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, string productProperties)
        {
            return SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "SetProductProperties", new (string, object)[] { ("eActivationKey", eActivationKey), ("productProperties", productProperties) });
        }

        /// <summary>
        /// Takes only a filter and returns the raw reply.
        /// </summary>
        public static string UpgradeProductProperties(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            return SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "UpgradeProductProperties", new (string, object)[] { ("eFilter", eFilter) });
        }

        /// <summary>
        /// ParseLatestVersion writes the three ref values through out parameters, so they are
        /// always overwritten. Its result text is discarded, and the raw reply is returned, unlike
        /// the dataset wrappers.
        /// </summary>
        public static string GetLatestVersion(this QlmLicense instance, string webServiceUrl, int productID, int majorVersion, int minorVersion, ref string latestVersion, ref string downloadUrl, ref string notes)
        {
            var response = SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetLatestVersion", new (string, object)[] { ("productID", productID), ("majorVersion", majorVersion), ("minorVersion", minorVersion) });
            SingletonHolder2974.ParseLatestVersion(response, out latestVersion, out downloadUrl, out notes, out var result);
            return response;
        }

        /// <summary>
        /// Parses the reply the same way as GetLatestVersion, but also sends the activation key and
        /// computer key with the product and version numbers.
        /// </summary>
        public static string GetLatestEligibleVersion(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, ref string latestVersion, ref string downloadUrl, ref string notes)
        {
            var response = SingletonHolder2764.CallWebMethod(instance, webServiceUrl, "GetLatestEligibleVersion", new (string, object)[] { ("activationKey", activationKey), ("computerKey", computerKey), ("productID", productID), ("majorVersion", majorVersion), ("minorVersion", minorVersion) });
            SingletonHolder2974.ParseLatestVersion(response, out latestVersion, out downloadUrl, out notes, out var result);
            return response;
        }
        #endregion  
    }
}
