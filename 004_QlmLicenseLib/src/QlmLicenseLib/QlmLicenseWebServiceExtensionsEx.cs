/*
 * Exposes license-server web-service operations as extension methods on QlmLicense. Each method
 * sends one named operation through the shared ExecutePOST helper, with its arguments as
 * name/value pairs, and gets back the reply text. Some methods return that text unparsed. Others
 * run a parser over it that fills ref or out parameters (data sets, compressed bytes, version
 * details) and then replace the returned string with the parser's result text. The standalone
 * Parse methods let callers decode the raw replies that other methods return. No method here
 * stores anything between calls.
 */
using System;
using System.Xml.Linq;
using QlmCommonLib;
using QlmServerUtils;
using QlmLicenseLib;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Uses a parser made for user accounts rather than the general ParseDataSetResponse that
        /// most data-set methods below share.
        /// </summary>
        public static string DownloadUserAccounts(this QlmLicense instance, string webServiceUrl, string eRequestData, ref string dataSet)
        {
            string response = ExecutePOST(instance, webServiceUrl, "DownloadUserAccounts", ("eRequestData", eRequestData));
            // The reply is passed twice. The by-value argument gives the parser the original reply
            // text, since it is evaluated before the call. The out argument then overwrites the
            // local with the parser's result text, which is what the caller receives. dataSet is
            // passed by ref, so its value afterwards depends on whether the parser assigns it.
            ParseDownloadUserAccountsResponse(response, ref dataSet, out response);
            return response;
        }

        /// <summary>
        /// Returns the unparsed reply; pass it to ParseGetVendorIDResponse to read the value.
        /// </summary>
        public static string GetVendorID(this QlmLicense instance, string webServiceUrl, string user)
        {
            return ExecutePOST(instance, webServiceUrl, "GetVendorID", ("user", user));
        }
        
        /// <summary>
        /// Looks up the element named vendorID through the shared string parser. The bool and the
        /// result text both come from that parser.
        /// </summary>
        public static bool ParseGetVendorIDResponse(string response, out string vendorID, out string result)
        {
            return ParseStringResponse(response, "vendorID", out vendorID, out result);
        }

        /// <summary>
        /// Returns the unparsed reply; ParseGetActivationKeyResponse reads its ActivationKey
        /// element.
        /// </summary>
        public static string GetActivationKeyFromOrder(this QlmLicense instance, string webServiceUrl, string eOrder)
        {
            return ExecutePOST(instance, webServiceUrl, "GetActivationKeyFromOrder", ("eOrder", eOrder));
        }

        /// <summary>
        /// Follows the same pattern as ParseGetVendorIDResponse, but looks up ActivationKey
        /// instead.
        /// </summary>
        public static bool ParseGetActivationKeyResponse(string response, out string activationKey, out string result)
        {
            return ParseStringResponse(response, "ActivationKey", out activationKey, out result);
        }

        /// <summary>
        /// Like the two methods after it, this returns the raw reply. Only the operation name and
        /// the single argument differ between them.
        /// </summary>
        public static string GetActivationKeyFromUserData(this QlmLicense instance, string webServiceUrl, string eUserData)
        {
            return ExecutePOST(instance, webServiceUrl, "GetActivationKeyFromUserData", ("eUserData", eUserData));
        }

        public static string GetActivationKeyFromLegacyKey(this QlmLicense instance, string webServiceUrl, string eLegacyKey)
        {
            return ExecutePOST(instance, webServiceUrl, "GetActivationKeyFromLegacyKey", ("eLegacyKey", eLegacyKey));
        }

        public static string UsesAdminEncryption(this QlmLicense instance, string webServiceUrl, string eMethodName)
        {
            return ExecutePOST(instance, webServiceUrl, "UsesAdminEncryption", ("eMethodName", eMethodName));
        }

        /// <summary>
        /// Follows the fetch-then-parse pattern of DownloadUserAccounts, but through
        /// ParseDataSetResponse. The caller gets the parser's result text, not the reply.
        /// </summary>
        public static string DownloadECommerceProviders(this QlmLicense instance, string webServiceUrl, string eRequest, ref string dataSet)
        {
            string response = ExecutePOST(instance, webServiceUrl, "DownloadECommerceProviders", ("eRequest", eRequest));
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        /// <summary>
        /// Upload methods like this one send the XML text as a single pair and return the raw reply
        /// without parsing.
        /// </summary>
        public static string UploadECommerceProviders(this QlmLicense instance, string webServiceUrl, string eProvidersXml)
        {
            return ExecutePOST(instance, webServiceUrl, "UploadECommerceProviders", ("eProvidersXml", eProvidersXml));
        }

        public static string GetDataSetFromFeatures(this QlmLicense instance, string webServiceUrl, string eFeatures, string licenseInfoXml, string featureOperator, 
            ref string dataSet)
        {
            // Each argument goes out as its own name/value pair in the order listed.
            // featureOperator is passed through as given.
            string response = ExecutePOST(instance, webServiceUrl, "GetDataSetFromFeatures", 
                ("eFeatures", eFeatures), ("licenseInfoXml", licenseInfoXml), ("featureOperator", featureOperator));
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        public static string GetDataSet(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
        {
            string response = ExecutePOST(instance, webServiceUrl, "GetDataSet", ("eTable", eTable), ("filter", filter));
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        public static string GetDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, ref string dataSet)
        {
            // maxRecords is sent as an int pair value. GetDataSetEx2 sends the same pairs plus
            // distinctFieldValue and uniqueIDField.
            string response = ExecutePOST(instance, webServiceUrl, "GetDataSetEx", ("eTable", eTable), ("filter", filter), ("maxRecords", maxRecords));
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        public static string GetDataSetEx2(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField, 
            ref string dataSet)
        {
            string response = ExecutePOST(instance, webServiceUrl, "GetDataSetEx2", ("eTable", eTable), ("filter", filter), ("maxRecords", maxRecords), 
                ("distinctFieldValue", distinctFieldValue), ("uniqueIDField", uniqueIDField));
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }
        /// <summary>
        /// Unlike GetDataSet, this reads bytes from the CompressedDataSet element. It returns them
        /// to the caller Base64-encoded in the string dataSet, without decompressing them.
        /// </summary>
        public static string GetCompressedDataSet(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
        {
            string response = ExecutePOST(instance, webServiceUrl, "GetCompressedDataSet", ("eTable", eTable), ("filter", filter));
            // dataSet is written only when the parser reports success and yields a non-null array;
            // otherwise the caller's previous value is kept. response becomes the parser's result
            // text either way, because an out argument is always assigned. For example, a 3-byte
            // array becomes a 4-character Base64 string.
            if (ParseBytesResponse(response, "CompressedDataSet", out var compressedDataSet, out response) && compressedDataSet != null)
                dataSet = Convert.ToBase64String(compressedDataSet);
            return response;
        }
        /// <summary>
        /// Returns the raw bytes through an out parameter instead of Base64 text.
        /// ParseCompressedDataSetResponse assigns that parameter, so it is always set after the
        /// call.
        /// </summary>
        public static string GetCompressedDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, 
            out byte[] compressedDataSet)
        {
            string response = ExecutePOST(instance, webServiceUrl, "GetCompressedDataSetEx", ("eTable", eTable), ("filter", filter), ("maxRecords", maxRecords));
            ParseCompressedDataSetResponse(response, out compressedDataSet, out response);
            return response;
        }

        /// <summary>
        /// Uses the same request pairs and the same parser as GetCompressedDataSetEx; only the
        /// operation name differs.
        /// </summary>
        public static string GetTableDataForBackup(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, 
            out byte[] compressedDataSet)
        {
            string response = ExecutePOST(instance, webServiceUrl, "GetTableDataForBackup", ("eTable", eTable), ("filter", filter), ("maxRecords", maxRecords));
            ParseCompressedDataSetResponse(response, out compressedDataSet, out response);
            return response;
        }

        /// <summary>
        /// Keyed by activation key. GetActivatedSystems below uses the identical request and parse
        /// shape.
        /// </summary>
        public static string GetActivationLog(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            string response = ExecutePOST(instance, webServiceUrl, "GetActivationLog", ("eActivationKey", eActivationKey));
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        public static string GetActivatedSystems(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            string response = ExecutePOST(instance, webServiceUrl, "GetActivatedSystems", ("eActivationKey", eActivationKey));
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        public static string GetServerInfo(this QlmLicense instance, string webServiceUrl)
        {
            // Sends no pairs at all. The reply comes back raw, ready for
            // ParseGetServerInfoResponse.
            return ExecutePOST(instance, webServiceUrl, "GetServerInfo");
        }

        /// <summary>
        /// Reads productVersion and result from the ResponseData block itself. It then hands the
        /// same raw text to ParseServerInfoResponse for the other three values and for the bool it
        /// returns.
        /// </summary>
        public static bool ParseGetServerInfoResponse(string response, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate, out string result)
        {
            // These defaults are set first because every out parameter must be assigned on every
            // path, including the branch taken for a non-XML reply.
            productVersion = string.Empty;
            result = string.Empty;

            XElement xmlResponse = ExecutePOSTParseXmlResponse(response);
            if (xmlResponse == null)
            {
                // When the reply is not XML, ParseServerInfoResponse still runs on the raw text.
                // productVersion and result then come back empty, while the other three values may
                // still be filled.
                return ParseServerInfoResponse(response, out qlmVersion, out productLastUpdate, out affiliatesLastUpdate);
            }
            // A missing element leaves the empty default. An element that is present but empty
            // also gives an empty string.
            XElement? productVersionElement = FindXElement(xmlResponse, ["ResponseData", "ProductVersion"]);
            if (productVersionElement != null)
            {
                productVersion = productVersionElement.Value;
            }
            XElement? resultElement = FindXElement(xmlResponse, ["ResponseData", "Result"]);
            if (resultElement != null)
            {
                result = resultElement.Value;
            }
            // The return value comes only from ParseServerInfoResponse, so finding ProductVersion
            // or Result here does not change it.
            return ParseServerInfoResponse(response, out qlmVersion, out productLastUpdate, out affiliatesLastUpdate);
        }

        /// <summary>
        /// The four ref values change together or not at all. They are copied from temporaries only
        /// when ParseServerInfoExResponse returns true, so a failed parse leaves every caller value
        /// untouched. The raw reply is returned in both cases.
        /// </summary>
        public static string GetServerInfoEx(this QlmLicense instance, string webServiceUrl, ref string dbVersion, ref string productVersion, ref DateTime dateLastProductUpdate, ref DateTime dateLastAffiliatesUpdate)
        {
            string response = ExecutePOST(instance, webServiceUrl, "GetServerInfoEx");
            // The parser writes into locals rather than receiving the ref parameters as out
            // arguments. This is what keeps the caller's values intact when parsing fails.
            if (ParseServerInfoExResponse(response, out string dbVersionResponse, out string productVersionResponse, out DateTime dateLastProductUpdateResponse, out DateTime dateLastAffiliatesUpdateResponse))
            {
                dbVersion = dbVersionResponse;
                productVersion = productVersionResponse;
                dateLastProductUpdate = dateLastProductUpdateResponse;
                dateLastAffiliatesUpdate = dateLastAffiliatesUpdateResponse;
            }
            return response;
        }

        //This version allows a portal client license to be used to check the server license status
        public static string GetServerInfoEx2(this QlmLicense instance, string webServiceUrl, string eClientLicenseKey, 
            ref string dbVersion, ref string productVersion, ref DateTime dateLastProductUpdate, ref DateTime dateLastAffiliatesUpdate,
            ref string serverLicenseKey, ref string portalLicenseKey, ref string webServiceVersion)
        {
            // Unlike GetServerInfoEx, each ref value is updated on its own when its element exists
            // under ResponseData. A partial reply therefore changes only some values and leaves
            // the rest as the caller passed them.
            string response = ExecutePOST(instance, webServiceUrl, "GetServerInfoEx2", ("eClientLicenseKey", eClientLicenseKey));
            XElement xmlResponse = ExecutePOSTParseXmlResponse(response);
            // A reply that does not parse as XML skips every update, and the raw text is still
            // returned.
            if (xmlResponse != null)
            {
                XElement? dbVersionElement = FindXElement(xmlResponse, ["ResponseData", "DBVersion"]);
                if (dbVersionElement != null)
                {
                    dbVersion = dbVersionElement.Value;
                }
                XElement? productVersionElement = FindXElement(xmlResponse, ["ResponseData", "ProductVersion"]);
                if (productVersionElement != null)
                {
                    productVersion = productVersionElement.Value;
                }
                XElement? dateLastProductUpdateElement = FindXElement(xmlResponse, ["ResponseData", "DateLastProductUpdate"]);
                // DateTime.TryParse uses the current culture. Text that does not parse leaves the
                // caller's date unchanged instead of throwing.
                if (dateLastProductUpdateElement != null && DateTime.TryParse(dateLastProductUpdateElement.Value, out DateTime dateLastProductUpdateValue))
                {
                    dateLastProductUpdate = dateLastProductUpdateValue;
                }
                XElement? dateLastAffiliatesUpdateElement = FindXElement(xmlResponse, ["ResponseData", "DateLastAffiliatesUpdate"]);
                if (dateLastAffiliatesUpdateElement != null && DateTime.TryParse(dateLastAffiliatesUpdateElement.Value, out DateTime dateLastAffiliatesUpdateValue))
                {
                    dateLastAffiliatesUpdate = dateLastAffiliatesUpdateValue;
                }
                XElement? serverLicenseKeyElement = FindXElement(xmlResponse, ["ResponseData", "ServerLicenseKey"]);
                if (serverLicenseKeyElement != null)
                {
                    serverLicenseKey = serverLicenseKeyElement.Value;
                }
                XElement? portalLicenseKeyElement = FindXElement(xmlResponse, ["ResponseData", "PortalLicenseKey"]);
                if (portalLicenseKeyElement != null)
                {
                    portalLicenseKey = portalLicenseKeyElement.Value;
                }
                // The element read here is PortalWebServiceVersion, and its value is stored in
                // webServiceVersion.
                XElement? webServiceVersionElement = FindXElement(xmlResponse, ["ResponseData", "PortalWebServiceVersion"]);
                if (webServiceVersionElement != null)
                {
                    webServiceVersion = webServiceVersionElement.Value;
                }
            }
            return response;
        }

        //This version gives server license details
        public static void GetServerInfoEx5(this QlmLicense instance, string webServiceUrl, string eClientLicenseKey, ref string serverInfoXml)
        {
            // Nothing is parsed: the whole reply replaces whatever serverInfoXml held.
            serverInfoXml = ExecutePOST(instance, webServiceUrl, "GetServerInfoEx5", ("eClientLicenseKey", eClientLicenseKey));
        }
        /// <summary>
        /// The byte array is sent as a pair value as-is. UpdateDataSetEx sends the same pairs plus
        /// the append flag.
        /// </summary>
        public static string UpdateDataSet(this QlmLicense instance, string webServiceUrl, string eTable, byte[] compressedDataSet)
        {
            return ExecutePOST(instance, webServiceUrl, "UpdateDataSet", ("eTable", eTable), ("compressedDataSet", compressedDataSet));
        }
        public static string UpdateDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, byte[] compressedDataSet, bool append)
        {
            return ExecutePOST(instance, webServiceUrl, "UpdateDataSetEx", ("eTable", eTable), ("compressedDataSet", compressedDataSet), ("append", append));
        }

        /// <summary>
        /// Sends the table and filter pairs like GetDataSet, under its own operation name, and goes
        /// through the same data-set parser.
        /// </summary>
        public static string GetCustomerEmails(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
        {
            string response = ExecutePOST(instance, webServiceUrl, "GetCustomerEmails", ("eTable", eTable), ("filter", filter));
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        /// <summary>
        /// The field name, operator and value go out as three separate pairs. GetCustomerInfo below
        /// sends the identical pairs under a different operation name.
        /// </summary>
        public static string GetCustomersInfo(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldOperator, string fieldValue, ref string dataSet)
        {
            string response = ExecutePOST(instance, webServiceUrl, "GetCustomersInfo", ("eFieldName", eFieldName), ("fieldOperator", fieldOperator), ("fieldValue", fieldValue));
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        public static string GetCustomerInfo(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldOperator, string fieldValue, ref string dataSet)
        {
            string response = ExecutePOST(instance, webServiceUrl, "GetCustomerInfo", ("eFieldName", eFieldName), ("fieldOperator", fieldOperator), ("fieldValue", fieldValue));
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        public static string GetOrderStatus(this QlmLicense instance, string webServiceUrl, string eActivationKey, out string orderStatus)
        {
            // orderStatus is set to empty before the request and is not assigned from the reply.
            // The returned string is the unparsed reply.
            orderStatus = string.Empty;
            return ExecutePOST(instance, webServiceUrl, "GetOrderStatus", ("eActivationKey", eActivationKey));
        }

        /// <summary>
        /// Filter-based fetches such as this one, GetUserData and GetUserDataFromActivationLog all
        /// share the data-set parse pattern.
        /// </summary>
        public static string GetOrder(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            string response = ExecutePOST(instance, webServiceUrl, "GetOrder", ("eFilter", eFilter));
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        public static string GetUserData(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            string response = ExecutePOST(instance, webServiceUrl, "GetUserData", ("eFilter", eFilter));
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        /// <summary>
        /// The write methods from here on return the raw reply. SetUserDataInActivationLog adds
        /// computerID to target a single activation-log entry.
        /// </summary>
        public static string SetUserData(this QlmLicense instance, string webServiceUrl, string eActivationKey, string userData)
        {
            return ExecutePOST(instance, webServiceUrl, "SetUserData", ("eActivationKey", eActivationKey), ("userData", userData));
        }

        public static string SetUserDataInActivationLog(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, string userData)
        {
            return ExecutePOST(instance, webServiceUrl, "SetUserDataInActivationLog", ("eActivationKey", eActivationKey), ("computerID", computerID), ("userData", userData));
        }

        public static string GetUserDataFromActivationLog(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            string response = ExecutePOST(instance, webServiceUrl, "GetUserDataFromActivationLog", ("eFilter", eFilter));
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        public static string GetProductProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            string response = ExecutePOST(instance, webServiceUrl, "GetProductProperties", ("eActivationKey", eActivationKey));
            // Unlike the data-set methods, this reads ProductProperties as a plain string element.
            // dataSet is replaced only when that parse succeeds, and the returned string is the
            // parser's result text.
            if (ParseStringResponse(response, "ProductProperties", out string productProperties, out response))
            {
                dataSet = productProperties;
            }
            return response;
        }

        public static string SetProductProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, string productProperties)
        {
            return ExecutePOST(instance, webServiceUrl, "SetProductProperties", ("eActivationKey", eActivationKey), ("productProperties", productProperties));
        }

        public static string UpgradeProductProperties(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            return ExecutePOST(instance, webServiceUrl, "UpgradeProductProperties", ("eFilter", eFilter));
        }

        public static string GetLatestVersion(this QlmLicense instance, string webServiceUrl, int productID, int majorVersion, int minorVersion, 
            ref string latestVersion, ref string downloadUrl, ref string notes)
        {
            // The three ref parameters are passed on as out arguments, so every call overwrites
            // them. With a non-XML reply they become empty strings and the caller's earlier values
            // are lost. The parsed Result is discarded and the raw reply is returned.
            string response = ExecutePOST(instance, webServiceUrl, "GetLatestVersion", ("productID", productID), ("majorVersion", majorVersion), ("minorVersion", minorVersion));
            ParseGetLatestVersionResponse(response, out latestVersion, out downloadUrl, out notes, out string result);
            return response;
        }

        public static string GetLatestEligibleVersion(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, 
            ref string latestVersion, ref string downloadUrl, ref string notes)
        {
            // Parses exactly like GetLatestVersion. activationKey and computerKey are sent
            // unchanged alongside the product and version numbers.
            string response = ExecutePOST(instance, webServiceUrl, "GetLatestEligibleVersion", ("activationKey", activationKey), ("computerKey", computerKey), ("productID", productID), ("majorVersion", majorVersion), ("minorVersion", minorVersion));
            ParseGetLatestVersionResponse(response, out latestVersion, out downloadUrl, out notes, out string result);
            return response;
        }

        /// <summary>
        /// Returns false only when the reply cannot be parsed as XML. Any subset of the four
        /// ResponseData elements still returns true, with the missing ones left empty.
        /// </summary>
        public static bool ParseGetLatestVersionResponse(string response, out string latestVersion, out string downloadUrl, out string notes, out string result)
        {
            // All outputs start empty so that each one is assigned even on the early false return.
            latestVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            result = string.Empty;

            XElement xmlResponse = ExecutePOSTParseXmlResponse(response);
            if (xmlResponse == null)
            {
                return false;
            }
            XElement? latestVersionElement = FindXElement(xmlResponse, ["ResponseData", "LatestVersion"]);
            if (latestVersionElement != null)
            {
                latestVersion = latestVersionElement.Value;
            }
            XElement? downloadUrlElement = FindXElement(xmlResponse, ["ResponseData", "DownloadUrl"]);
            if (downloadUrlElement != null)
            {
                downloadUrl = downloadUrlElement.Value;
            }
            XElement? notesElement = FindXElement(xmlResponse, ["ResponseData", "Notes"]);
            if (notesElement != null)
            {
                notes = notesElement.Value;
            }
            XElement? resultElement = FindXElement(xmlResponse, ["ResponseData", "Result"]);
            if (resultElement != null)
            {
                result = resultElement.Value;
            }
            return true;
        }

        public static string SubscribeToMailList(this QlmLicense instance, string webServiceUrl, string eCustomerEmail, bool includeInMailList)
        {
            // The argument eCustomerEmail is sent under the pair name customerEmail, not
            // eCustomerEmail.
            return ExecutePOST(instance, webServiceUrl, "SubscribeToMailList", ("customerEmail", eCustomerEmail), ("includeInMailList", includeInMailList));
        }

        public static string UploadAffiliates(this QlmLicense instance, string webServiceUrl, string eAffiliatesXml, DateTime updatedUtcDate)
        {
            // updatedUtcDate is handed to ExecutePOST as a DateTime value, as it is in
            // UploadOrganizations and UploadVendors.
            return ExecutePOST(instance, webServiceUrl, "UploadAffiliates", ("eAffiliatesXml", eAffiliatesXml), ("updatedUtcDate", updatedUtcDate));
        }

        public static string UploadComputerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
        {
            return ExecutePOST(instance, webServiceUrl, "UploadComputerProperties", ("ePropertiesXml", ePropertiesXml));
        }

        public static string UploadOrganizations(this QlmLicense instance, string webServiceUrl, string eOrganizationsXml, DateTime updatedUtcDate)
        {
            return ExecutePOST(instance, webServiceUrl, "UploadOrganizations", ("eOrganizationsXml", eOrganizationsXml), ("updatedUtcDate", updatedUtcDate));
        }

        public static string UploadUserAccounts(this QlmLicense instance, string webServiceUrl, string eUserAccountsXml)
        {
            return ExecutePOST(instance, webServiceUrl, "UploadUserAccounts", ("eUserAccountsXml", eUserAccountsXml));
        }

        /// <summary>
        /// Sends the account name under the pair name userAccount and returns the raw reply.
        /// </summary>
        public static string UnlockUserAccount(this QlmLicense instance, string webServiceUrl, string userAccount)
        {
            return ExecutePOST(instance, webServiceUrl, "UnlockUserAccount", ("userAccount", userAccount));
        }

        public static string CreateUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount, object ua)
        {
            // ua is typed object and is sent as a pair value next to eUserAccount.
            // UpdateUserAccount uses the same pair names, and DeleteUserAccount sends eUserAccount
            // alone.
            return ExecutePOST(instance, webServiceUrl, "CreateUserAccount", ("eUserAccount", eUserAccount), ("ua", ua));
        }

        public static string UpdateUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount, object ua)
        {
            return ExecutePOST(instance, webServiceUrl, "UpdateUserAccount", ("eUserAccount", eUserAccount), ("ua", ua));
        }

        public static string DeleteUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount)
        {
            return ExecutePOST(instance, webServiceUrl, "DeleteUserAccount", ("eUserAccount", eUserAccount));
        }

        public static string UploadVendors(this QlmLicense instance, string webServiceUrl, string eVendorsXml, DateTime updatedUtcDate)
        {
            return ExecutePOST(instance, webServiceUrl, "UploadVendors", ("eVendorsXml", eVendorsXml), ("updatedUtcDate", updatedUtcDate));
        }

        public static string GetServerProperties(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            // Uses the same filter-and-parse shape as GetOrder, under the GetServerProperties
            // operation.
            string response = ExecutePOST(instance, webServiceUrl, "GetServerProperties", ("eFilter", eFilter));
            ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }
    }
}
