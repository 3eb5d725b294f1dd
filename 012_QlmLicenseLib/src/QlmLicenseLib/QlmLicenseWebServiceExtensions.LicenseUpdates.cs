using System;
using System.Linq.Expressions;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Deletes a user account.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="eUserAccount">encrypted account</param>
        /// <returns>OK or error message</returns>
        public static string DeleteUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount)
        {
            // Call the route "Server/DeleteUserAccount".
            return instance.InvokeMethod(webServiceUrl, "Server/DeleteUserAccount", new (string, object?)[]
            {
                (nameof(eUserAccount), eUserAccount)
            });
        }

        /// <summary>
        /// Uploads a list of vendors, overwriting the current list with the new one.
        ///
        /// This version does not support the historyTable option.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="eVendorsXml">encrypted vendor's xml list</param>
        /// <param name="updatedUtcDate">vendors xml list last updated Utc data</param>
        /// <returns>OK or error message</returns>
        public static string UploadVendors(this QlmLicense instance, string webServiceUrl, string eVendorsXml, DateTime updatedUtcDate)
        {
            // Call the route "Server/UploadVendors".
            return instance.InvokeMethod(webServiceUrl, "Server/UploadVendors", new (string, object?)[]
            {
                (nameof(eVendorsXml), eVendorsXml),
                (nameof(updatedUtcDate), updatedUtcDate)
            });
        }

        /// <summary>
        /// Gets information about the server based on the specified filter.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="eFilter">encryped filter</param>
        /// <param name="dataSet">returned XML (if filter is "Files", a string[] containing file names and file contents)</param>
        /// <returns>OK or error message</returns>
        public static string GetServerProperties(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            // Call the method "Server/GetServerProperties".
            string response = instance.InvokeMethod(webServiceUrl, "Server/GetServerProperties", new (string, object?)[]
            {
                (nameof(eFilter), eFilter)
            });
            // After this call response holds only the status portion of the server reply, and
            // dataSet receives the data portion. The original combined text is not kept anywhere.
            // Code added after this line that needs the raw reply must copy it beforehand.
            AnalyticsDataSetReader.SplitResponse(response, ref dataSet, ref response);
            // The copy into result changes nothing. The value returned is the status part left in
            // response by the split above.
            string result = response;

            // This returns OK or an error message, while any returned data is passed back through
            // dataSet.
            return result;
        }

        /// <summary>
        /// Updates or inserts a license into the database.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="eActivationKey">encrypted activation key of the license</param>
        /// <param name="xmlData">the license information</param>
        /// <param name="historyTable">record the license information in the license history table</param>
        /// <returns>OK or error message</returns>
        public static string UpdateLicenseInfoEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string xmlData, bool historyTable, string filter)
        {
            // The server receives the history flag as the literal text "TRUE" or "FALSE" under the
            // name logEntry, not as a bool under historyTable. Changing the spelling or the case
            // changes the request the server sees.
            string logEntry = historyTable ? "TRUE" : "FALSE";
            // This local exists only so SplitResponse has a ref target. Its content is thrown away
            // when the method returns.
            string dataSet = string.Empty;

            // Call the route "Server/UpdateLicenseInfoEx".
            string response = instance.InvokeMethod(webServiceUrl, "Server/UpdateLicenseInfoEx", new (string, object?)[]
            {
                (nameof(eActivationKey), eActivationKey),
                (nameof(xmlData), xmlData),
                (nameof(logEntry), logEntry),
                (nameof(filter), filter),
                ("timeZoneOffset", StringTable.Resolve(168317))
            });

            // SplitResponse receives response both as its input and as a ref output, so after this
            // call response no longer holds the raw reply. It holds only the status part, and the
            // data part goes to the local dataSet. That local is discarded, so callers of this
            // overload get back only the status text. Use UpdateLicenseInfoEx2 when the returned
            // data is needed.
            AnalyticsDataSetReader.SplitResponse(response, ref dataSet, ref response);
            // The value returned is only the status portion of the reply, not the full server
            // response.
            string result = response;

            // Callers receive OK or an error message here, and any data part of the reply is not
            // returned.
            return result;
        }

        /// <summary>
        /// Updates or inserts a license into the database.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="eActivationKey">encrypted activation key of the license</param>
        /// <param name="xmlData">the license information</param>
        /// <param name="historyTable">record the license information in the license history table</param>
        /// <param name="dataSet">returned XML (if filter is "Files", a string[] containing file names and file contents)</param>
        /// <returns>OK or error message</returns>
        public static string UpdateLicenseInfoEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey, string xmlData, bool historyTable, string filter, out string dataSet)
        {
            // An out parameter must be assigned before it is passed by ref to SplitResponse.
            // Setting it to empty also means callers see an empty string rather than a stale value
            // if the reply carries no data part.
            dataSet = string.Empty;
            // The bool is converted to the strings "TRUE" or "FALSE" and sent as logEntry. Apart
            // from the out dataSet, this request matches the one built by UpdateLicenseInfoEx.
            string logEntry = historyTable ? "TRUE" : "FALSE";

            // Call the method "Server/UpdateLicenseInfoEx".
            string response = instance.InvokeMethod(webServiceUrl, "Server/UpdateLicenseInfoEx", new (string, object?)[]
            {
                (nameof(eActivationKey), eActivationKey),
                (nameof(xmlData), xmlData),
                (nameof(logEntry), logEntry),
                (nameof(filter), filter),
                ("timeZoneOffset", StringTable.Resolve(167998))
            });

            // This call overwrites response with the status part of the reply and writes the data
            // part into the out parameter dataSet. The order matters: dataSet must already have
            // been assigned before it can be passed by ref, which is why it is cleared at the top
            // of the method.
            AnalyticsDataSetReader.SplitResponse(response, ref dataSet, ref response);
            // The value returned is only the status portion of the reply. The data portion leaves
            // the method through dataSet instead.
            string result = response;

            // Callers receive OK or an error message here, and the data part is available through
            // dataSet.
            return result;
        }

        /// <summary>
        /// Uploads a new activation log for an activation key and computer ID.
        ///
        /// This version does not support the historyTable option.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="eActivationKey">encrypted activation key</param>
        /// <param name="computerID">computer ID</param>
        /// <param name="computerKey">computer key</param>
        /// <param name="xmlData">the activation log data</param>
        /// <returns>OK or error message</returns>
        public static string UpdateActivationLogInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, string computerKey, string computerName, string xmlData)
        {
            // Call the route "Server/UpdateActivationLogInfo".
            return instance.InvokeMethod(webServiceUrl, "Server/UpdateActivationLogInfo", new (string, object?)[]
            {
                (nameof(eActivationKey), eActivationKey),
                (nameof(xmlData), xmlData),
                ("timeZoneOffset", StringTable.Resolve(168001)),
                ("computerId", SelfHolder323.Combine(StringTable.Resolve(168105), computerID, StringTable.Resolve(168100))),
                (nameof(computerKey), StringTable.Resolve(168079))
            });
        }

        /// <summary>
        /// Changes the activation key.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="eCurrentKey">the current activation key (encrypted)</param>
        /// <param name="eNewKey">the new activation key (encrypted)</param>
        /// <returns>OK or error message</returns>
        public static string UpdateLicenseKey(this QlmLicense instance, string webServiceUrl, string eCurrentKey, string eNewKey)
        {
            // Call the route "Server/UpdateLicenseKey".
            return instance.InvokeMethod(webServiceUrl, "Server/UpdateLicenseKey", new (string, object?)[]
            {
                (nameof(eCurrentKey), eCurrentKey),
                (nameof(eNewKey), eNewKey),
            });
        }

        /// <summary>
        /// Adjusts the server logging level, 3 is for trace and 0 is for inactive (no logging).
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="loggingLevel">0 to 3</param>
        /// <returns>OK or error message</returns>
        public static string UpdateLoggingLevel(this QlmLicense instance, string webServiceUrl, int loggingLevel)
        {
            // Call the method "Server/UpdateLoggingLevel".
            return instance.InvokeMethod(webServiceUrl, "Server/UpdateLoggingLevel", new (string, object?)[]
            {
                (nameof(loggingLevel), loggingLevel),
            });
        }

        /// <summary>
        /// Updates a license order status.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="eOrderID">encrypted order ID</param>
        /// <param name="orderStatus">order status</param>
        /// <returns>OK or error message</returns>
        public static string UpdateOrderStatus(this QlmLicense instance, string webServiceUrl, string eOrderID, int orderStatus)
        {
            // Call the route "Server/UpdateOrderStatus".
            return instance.InvokeMethod(webServiceUrl, "Server/UpdateOrderStatus", new (string, object?)[]
            {
                (nameof(eOrderID), eOrderID),
                (nameof(orderStatus), orderStatus),
            });
        }

        /// <summary>
        /// Upgrades a license and returns a new activation key.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="eActivationKey">encrypted a./ctivation key</param>
        /// <param name="productID">licensed product ID</param>
        /// <param name="majorVersion">licensed product major version</param>
        /// <param name="minorVersion">licensed product minor version</param>
        /// <param name="features">licensed features, see LicenseInformation.UpdateFromXml</param>
        /// <param name="dtExpiry">expiry date</param>
        /// <param name="expiryDuration">expiry duration (only used for subscriptions)</param>
        /// <param name="comment">comment</param>
        /// 
        /// <returns>activation key for upgraded license or error message</returns>
        public static string UpgradeLicense(this QlmLicense instance, string webServiceUrl, string eActivationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[]? features, DateTime dtExpiry, int expiryDuration, string comment)
        {

            // Call the method "Server/UpgradeLicense".
            string response = instance.InvokeMethod(webServiceUrl, "Server/UpgradeLicense", new (string, object?)[]
            {
                (nameof(eActivationKey), eActivationKey),
                (nameof(productID), productID),
                (nameof(majorVersion), majorVersion),
                (nameof(minorVersion), minorVersion),
                (nameof(qlmVersion), qlmVersion),
                (nameof(features), features ?? Array.Empty<int>()),
                (nameof(dtExpiry), dtExpiry),
                (nameof(expiryDuration), expiryDuration),
                (nameof(comment), comment)
            });

            // The reply is returned unparsed, and it may be either an activation key or an error
            // message. Pass it to ParseUpgradeLicenseResponse to tell the two apart. A null
            // features argument was sent above as an empty int array. UpgradeLicenseEx sends
            // features as given, including null.
            return response;
        }

        /// <summary>
        /// Upgrades a license and returns a new activation key.
        ///
        /// This version supports:
        /// * upgrading licenses with smaller activation key length (check new TotalCharacters returned in newActivationKey)
        /// * specifying some fields as NULL using the value QlmLicenseLibrary.QlmLicense.NullProperty (universal and license network licensing only)
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="eActivationKey">encrypted a./ctivation key</param>
        /// <param name="productID">licensed product ID</param>
        /// <param name="majorVersion">licensed product major version</param>
        /// <param name="minorVersion">licensed product minor version</param>
        /// <param name="features">licensed features, see LicenseInformation.UpdateFromXml</param>
        /// <param name="dtExpiry">expiry date</param>
        /// <param name="expiryDuration">expiry duration (only used for subscriptions)</param>
        /// <param name="comment">comment</param>
        /// 
        /// <returns>activation key for upgraded license or error message</returns>
        public static string UpgradeLicenseEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[]? features, DateTime dtExpiry, int expiryDuration, string comment)
        {
            // Call the route "Server/UpgradeLicenseEx".
            return instance.InvokeMethod(webServiceUrl, "Server/UpgradeLicenseEx", new (string, object?)[]
            {
                (nameof(eActivationKey), eActivationKey),
                (nameof(productID), productID),
                (nameof(majorVersion), majorVersion),
                (nameof(minorVersion), minorVersion),
                (nameof(qlmVersion), qlmVersion),
                (nameof(features), features),
                (nameof(dtExpiry), dtExpiry),
                (nameof(expiryDuration), expiryDuration),
                (nameof(comment), comment)
            });
        }

        /// <summary>
        /// Parses a response from the UpgradeLicense and UpgradeLicenseEx methods.
        /// </summary>
        /// <param name="response">response from webservice</param>
        /// <param name="newActivationKey">upgraded activation key</param>
        /// <param name="result">OK or error message</param>
        /// <returns></returns>
        public static bool ParseUpgradeLicenseResponse(string response, out string newActivationKey, out string result)
        {
            // nameof(newActivationKey) supplies the literal name "newActivationKey" as the field
            // to extract from the reply. Renaming the out parameter therefore changes which field
            // is looked up. The bool returned is the result from ServiceResponseReader.
            return ServiceResponseReader.ParseResponse(response, nameof(newActivationKey), out newActivationKey, out result);
        }

        /// <summary>
        /// Cancels a maintenance plan activation of a license.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="eFilter">filter to select licenses</param>
        /// <returns>OK or error message</returns>
        public static string CancelMaintenancePlanByFilter(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            // Call the route "Server/CancelMaintenancePlanByFilter".
            return instance.InvokeMethod(webServiceUrl, "Server/CancelMaintenancePlanByFilter", new (string, object?)[]
            {
                (nameof(eFilter), eFilter)
            });
        }

        /// <summary>
        /// Returns XML data that describes a list of license information (including features, maintenance, and top 50 events), and removes all outdated licenses in the database.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="eActivationKey">encrypted filter, or encrypted activation key</param>
        /// <param name="computerID">computer ID</param>
        /// <param name="extendedInformation">extended license information</param>
        /// <param name="dataSet">returned XML</param>
        /// <returns>OK or error message</returns>
        public static string GetLicenseKeyInformationEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, ExtendedLicenseInformation extendedInformation, ref string dataSet)
        {
            // Call the route "Ifb/GetLicenseKeyInformationEx".
            string response = instance.InvokeMethod(webServiceUrl, "Ifb/GetLicenseKeyInformationEx", new (string, object?)[]
            {
                (nameof(eActivationKey), eActivationKey),
                (nameof(computerID), computerID),
                (nameof(extendedInformation), extendedInformation),
            });

            // SplitResponse reuses response as both input and output, in the same way as in
            // GetServerProperties. After this line, response is the status text and dataSet holds
            // the returned license XML.
            AnalyticsDataSetReader.SplitResponse(response, ref dataSet, ref response);
            // The copy into result changes nothing. It is the status text left in response after
            // the split.
            string result = response;

            // This returns OK or an error message, and the license XML itself is passed back
            // through dataSet.
            return result;
        }
    }
}
