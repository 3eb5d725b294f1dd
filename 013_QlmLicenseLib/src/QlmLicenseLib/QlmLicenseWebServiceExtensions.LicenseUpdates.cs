/*
 * Each method wraps one remote web-service operation by packing its arguments into name/value
 * pairs, keyed by the operation name, and passing them with the license instance and URL to
 * WebServiceInvoker.ExecuteWebServiceEx, which returns the response string. Four of them
 * (GetServerProperties, UpdateLicenseInfoEx, UpdateLicenseInfoEx2 and GetLicenseKeyInformationEx)
 * pass that response through HolderNode397.ParseData, which fills a separate dataSet string and
 * replaces the returned text. ParseUpgradeLicenseResponse is a plain static helper for reading
 * replies from the upgrade calls. The methods keep no state of their own, so the calls need no set
 * order.
 */
using System;
using System.Linq;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        public static string DeleteUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount)
        {
            // The raw service response is returned unchanged.
            return WebServiceInvoker.ExecuteWebServiceEx(instance, webServiceUrl, "DeleteUserAccount", new (string, object)[] { ("eUserAccount", eUserAccount) });
        }

        /// <summary>
        /// The upload date travels as a DateTime value, not a preformatted string, so the invoker
        /// decides how it is serialized.
        /// </summary>
        public static string UploadVendors(this QlmLicense instance, string webServiceUrl, string eVendorsXml, DateTime updatedUtcDate)
        {
            return WebServiceInvoker.ExecuteWebServiceEx(instance, webServiceUrl, "UploadVendors", new (string, object)[] {
                ("eVendorsXml", eVendorsXml),
                ("updatedUtcDate", updatedUtcDate) });
        }

        public static string GetServerProperties(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            // The caller's ref dataSet is handed to ParseData along with the response, so its
            // incoming value reaches the parser.
            string data = WebServiceInvoker.ExecuteWebServiceEx(instance, webServiceUrl, "GetServerProperties", new (string, object)[] { ("eFilter", eFilter) });
            
            // The response is split in place: dataSet receives one part and data is overwritten
            // with the text that is returned.
            HolderNode397.ParseData(data, ref dataSet, out data);
            return data;
        }

        public static string UpdateLicenseInfoEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string xmlData, bool historyTable, string filter)
        {
            // The flag is sent as the lowercase text "true" or "false", not as a bool value.
            string sHistoryTable = historyTable ? "true" : "false";

            // Responses are always requested uncompressed, because "gzcompressed" is fixed to
            // "false".
            string data = WebServiceInvoker.ExecuteWebServiceEx(instance, webServiceUrl, "UpdateLicenseInfoEx", new (string, object)[] {
                ("eActivationKey", eActivationKey),
                ("xmlData", xmlData),
                ("historyTable", sHistoryTable),
                ("filter", filter),
                ("gzcompressed", "false") });

            // The dataSet produced by ParseData stays in this local and is dropped, so callers get
            // only the returned text; use UpdateLicenseInfoEx2 when the dataSet is needed.
            string dataSet = string.Empty;

            HolderNode397.ParseData(data, ref dataSet, out data);
            return data;
        }

        public static string UpdateLicenseInfoEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey, string xmlData, bool historyTable, string filter, out string dataSet)
        {
            // The out parameter must be assigned before it can be passed by ref below, so it
            // starts empty.
            dataSet = string.Empty;

            string sHistoryTable = historyTable ? "true" : "false";

            // Same parameters as UpdateLicenseInfoEx, but this calls the "UpdateLicenseInfoEx2"
            // operation and hands the parsed dataSet back to the caller.
            string data = WebServiceInvoker.ExecuteWebServiceEx(instance, webServiceUrl, "UpdateLicenseInfoEx2", new (string, object)[] {
                ("eActivationKey", eActivationKey),
                ("xmlData", xmlData),
                ("historyTable", sHistoryTable),
                ("filter", filter),
                ("gzcompressed", "false") });

            HolderNode397.ParseData(data, ref dataSet, out data);
            return data;
        }

        public static string UpdateActivationLogInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, string computerKey, string computerName, string xmlData)
        {
            // The product is always sent as the fixed string "QLM". Of the computer values, only
            // computerID is sent, wrapped by StringFormatter.Concat between two empty strings.
            return WebServiceInvoker.ExecuteWebServiceEx(instance, webServiceUrl, "UpdateActivationLogInfo", new (string, object)[] {
                ("eActivationKey", eActivationKey),
                ("xmlData", xmlData),
                ("product", "QLM"),
                ("customerCulture", StringFormatter.Concat("", computerID, "")),
                ("gzcompressed", "false") });
        }

        public static string UpdateLicenseKey(this QlmLicense instance, string webServiceUrl, string eCurrentKey, string eNewKey)
        {
            return WebServiceInvoker.ExecuteWebServiceEx(instance, webServiceUrl, "UpdateLicenseKey", new (string, object)[] {
                ("eCurrentKey", eCurrentKey),
                ("eNewKey", eNewKey) });
        }

        public static string UpdateLoggingLevel(this QlmLicense instance, string webServiceUrl, int loggingLevel)
        {
            // The int level is passed as a boxed value, not converted to text first.
            return WebServiceInvoker.ExecuteWebServiceEx(instance, webServiceUrl, "UpdateLoggingLevel", new (string, object)[] {
                ("loggingLevel", loggingLevel) });
        }

        public static string UpdateOrderStatus(this QlmLicense instance, string webServiceUrl, string eOrderID, int orderStatus)
        {
            return WebServiceInvoker.ExecuteWebServiceEx(instance, webServiceUrl, "UpdateOrderStatus", new (string, object)[] {
                ("eOrderID", eOrderID),
                ("orderStatus", orderStatus) });
        }

        #region UpgradeLicense

        public static string UpgradeLicense(this QlmLicense instance, string webServiceUrl, string eActivationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, DateTime dtExpiry, int expiryDuration, string comment)
        {
            // A null features array is replaced by an empty array, so the service always receives
            // an array.
            string result = WebServiceInvoker.ExecuteWebServiceEx(instance, webServiceUrl, "UpgradeLicense", new (string, object)[] {
                ("eActivationKey", eActivationKey),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("qlmVersion", qlmVersion),
                ("features", features == null ? new int[0] : features), 
                ("dtExpiry", dtExpiry),
                ("expiryDuration", expiryDuration),
                ("comment", comment) });

            return result;
        }

        public static string UpgradeLicenseEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, DateTime dtExpiry, int expiryDuration, string comment)
        {
            // Unlike UpgradeLicense, features is passed exactly as given, so a null array is sent
            // as null.
            string result = WebServiceInvoker.ExecuteWebServiceEx(instance, webServiceUrl, "UpgradeLicenseEx", new (string, object)[] {
                ("eActivationKey", eActivationKey),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("qlmVersion", qlmVersion),
                ("features", features),
                ("dtExpiry", dtExpiry),
                ("expiryDuration", expiryDuration),
                ("comment", comment) });

            return result;
        }

        public static bool ParseUpgradeLicenseResponse(string response, out string newActivationKey, out string result)
        {
            // This is not an extension method and makes no network call. It reads a response
            // string already returned by UpgradeLicense or UpgradeLicenseEx, using the
            // "QlmLicenseWebService" tag, and returns PropertyReader's success flag together with
            // the key and result it extracts.
            bool res = PropertyReader.ParseResponse(response, "QlmLicenseWebService", out newActivationKey, out result);
            return res;
        }

        #endregion

        #region CancelMaintenancePlan

        public static string CancelMaintenancePlanByFilter(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            // The filter string selects which maintenance plans the service cancels.
            return WebServiceInvoker.ExecuteWebServiceEx(instance, webServiceUrl, "CancelMaintenancePlanByFilter", new (string, object)[] {
                ("eFilter", eFilter) });
        }

        #endregion CancelMaintenancePlan

        public static string GetLicenseKeyInformationEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, ExtendedLicenseInformation extendedInformation, ref string dataSet)
        {
            // The extendedInformation object is sent under the name "requestInfo", not under its
            // parameter name.
            string data = WebServiceInvoker.ExecuteWebServiceEx(instance, webServiceUrl, "GetLicenseKeyInformationEx", new (string, object)[] {
                ("eActivationKey", eActivationKey),
                ("computerID", computerID),
                ("requestInfo", extendedInformation) });

            // As in GetServerProperties, the caller's dataSet is filled by ParseData and the
            // remaining text is returned.
            HolderNode397.ParseData(data, ref dataSet, out data);
            return data;
        }
    }
}
