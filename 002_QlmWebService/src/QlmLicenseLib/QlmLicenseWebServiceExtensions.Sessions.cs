using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml;

namespace QlmLicenseLib
{
    /// <summary>
    /// Extension methods to the QlmLicense class, to implement support for most QlmLicenseServer web service functionality
    /// </summary>
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Get non-installed orders from QLM License Server
        /// </summary>
        /// <returns>Response</returns>
        /// <param name="instance">QlmLicense object instance</param>
        /// <param name="webServiceUrl">Web service URL</param>
        /// <param name="licenseModel">License model to report</param>
        /// <param name="minDate">Minimum order date</param>
        /// <param name="maxDate">Maximum order date</param>
        /// <param name="nonInstalledOrdersCount">Output: number of non-installed orders in XML response</param>
        public static string GetNonInstalledOrdersCount(this QlmLicense instance, string webServiceUrl,
            int licenseModel, DateTime minDate, DateTime maxDate, ref int nonInstalledOrdersCount)
        {
            // The three filters go to the server as named parameters, and the names must match
            // what the service expects. The count is only written when the reply parses, so
            // callers should seed nonInstalledOrdersCount with a default beforehand.
            var response = PostWebService(instance, webServiceUrl, QlmLicenseWebServices.GetNonInstalledOrdersCount,
                new[] {new ValueTuple<string, object>("licenseModel", licenseModel), new ValueTuple<string, object>("minDate", minDate), new ValueTuple<string, object>("maxDate", maxDate)
            });
            var xml = ToResponseRoot(response);
            if (xml != null)
            {
                // The element is looked up by a two-step path: the lowercase name of the orders
                // metadata entry, then its "non-installed-orders" child.
                var nonInstalledOrders = FindResponseElement(xml, new[] { QlmLicenseMetaData.Orders.GetLowercaseName(), "non-installed-orders" });
                if (nonInstalledOrders != null)
                {
                    int count;
                    // When the value is non-numeric or empty, the caller's ref value is left
                    // untouched rather than being reset to zero.
                    if (int.TryParse(nonInstalledOrders.Value, out count))
                    {
                        nonInstalledOrdersCount = count;
                    }
                }
            }
            // The raw response is returned even when parsing fails, so callers can still inspect
            // server errors.
            return response;
        }
        /// <summary>
        /// Check out an offline activation key (actually the same thing as an offline entitlement ID) from the server, for use by a specified computer ID (GUID).
        /// </summary>
        /// <returns>Response</returns>
        /// <param name="instance">QlmLicense object instance</param>
        /// <param name="webServiceUrl">Web service URL</param>
        /// <param name="eActivationKey">Online activation key</param>
        /// <param name="computerID">Computer GUID, e.g. obtained using <see cref="QlmLicense.GetSuggestedComputerId"/></param>
        /// <param name="offlineExpiryDate">Offline activation expiry date, a <see cref="DateTime"/> type</param>
        public static string CheckOutForOfflineUsage(this QlmLicense instance, string webServiceUrl,
            string eActivationKey, string computerID, DateTime offlineExpiryDate)
        {
            return PostWebService(instance, webServiceUrl, QlmLicenseWebServices.CheckOutForOfflineUsage,
                new[] {new ValueTuple<string, object>("eActivationKey", eActivationKey), new ValueTuple<string, object>("computerID", computerID), new ValueTuple<string, object>("offlineExpiryDate", offlineExpiryDate)});
        }
        /// <summary>
        /// Log in user name and password at QLM License Server
        /// </summary>
        /// <returns>Response</returns>
        /// <param name="instance">QlmLicense object instance</param>
        /// <param name="webServiceUrl">Web service URL</param>
        /// <param name="userName">User name to log on to QlmLicenseServer (e.g. from an iOS or Android app)</param>
        /// <param name="ePassword">Encrypted password - see <see cref="QlmLicense.EncryptStringWithSecretProductKey(string)"/></param>
        public static string LogIn(this QlmLicense instance, string webServiceUrl, string userName, string ePassword)
        {
            return PostWebService(instance, webServiceUrl, QlmLicenseWebServices.LogIn,
                new[] {new ValueTuple<string, object>("userName", userName), new ValueTuple<string, object>("ePassword", ePassword)});
        }
        /// <summary>
        /// MobileAppLogin: call mobileAppLogin and update session token if successful
        /// </summary>
        /// <returns>Success response</returns>
        /// <param name="instance">QlmLicense object instance</param>
        /// <param name="webServiceUrl">Web service URL</param>
        /// <param name="userName">User name to log on to QlmLicenseServer (e.g. from an iOS or Android app)</param>
        /// <param name="ePassword">Encrypted password - see <see cref="QlmLicense.EncryptStringWithSecretProductKey(string)"/></param>
        /// <param name="deviceId">Android or iOS device ID, e.g. obtained from Settings / General / About in iOS</param>
        /// <param name="deviceName">Android or iOS device name, e.g. obtained from Settings / General / About / Name in iOS</param>
        /// <param name="forceLogin">Whether to log user out of another device first, if already logged in there, otherwise login will fail.</param>
        /// <param name="sessionToken">Output session token. Only included in response if successful.</param>
        public static string MobileAppLogin(this QlmLicense instance, string webServiceUrl, string userName, string ePassword, string deviceId,
            string deviceName, bool forceLogin, ref string sessionToken)
        {
            var response = PostWebService(instance, webServiceUrl, QlmLicenseWebServices.MobileAppLogin,
                new[] {new ValueTuple<string, object>("userName", userName), new ValueTuple<string, object>("ePassword", ePassword), new ValueTuple<string, object>("deviceId", deviceId), new ValueTuple<string, object>("deviceName", deviceName), new ValueTuple<string, object>("forceLogin", forceLogin)});
            // If the response is not XML or has no root, sessionToken keeps the value the caller
            // passed in.
            var xml = ToResponseRoot(response);
            if (xml != null)
            {
                // The token is read from SessionStart/sessionToken, and it is present only on a
                // successful login.
                var e = FindResponseElement(xml, new[] { "SessionStart", "sessionToken" });
                if (e != null)
                {
                    sessionToken = e.Value;
                }
            }
            return response;
        }
        /// <summary>
        /// MobileAppVerifySession: call mobileAppVerifySession and update session token if successful
        /// </summary>
        /// <returns>Success response</returns>
        /// <param name="instance">QlmLicense object instance</param>
        /// <param name="webServiceUrl">Web service URL</param>
        /// <param name="userName">User name to log on to QlmLicenseServer (e.g. from an iOS or Android app)</param>
        /// <param name="ePassword">Encrypted password - see <see cref="QlmLicense.EncryptStringWithSecretProductKey(string)"/></param>
        /// <param name="deviceId">Android or iOS device ID, e.g. obtained from Settings / General / About in iOS</param>
        /// <param name="deviceName">Android or iOS device name, e.g. obtained from Settings / General / About / Name in iOS</param>
        /// <param name="sessionToken">Output session token. Only included in response if successful.</param>
        public static string MobileAppVerifySessionEx(this QlmLicense instance, string webServiceUrl, string userName, string ePassword, string deviceId,
            string deviceName, ref string sessionToken)
        {
            // The parameter names here are capitalised (UserName, EPassword, ...), unlike
            // MobileAppLogin. They are sent as written, so the casing must stay as the server
            // expects.
            var response = PostWebService(instance, webServiceUrl, QlmLicenseWebServices.MobileAppVerifySessionEx,
                new[] {new ValueTuple<string, object>("UserName", userName), new ValueTuple<string, object>("EPassword", ePassword), new ValueTuple<string, object>("DeviceId", deviceId), new ValueTuple<string, object>("DeviceName", deviceName)});
            var xml = ToResponseRoot(response);
            if (xml != null)
            {
                // This uses the same path as MobileAppLogin. The ref token changes only when the
                // server returns a new one.
                var e = FindResponseElement(xml, new[] { "SessionStart", "sessionToken" });
                if (e != null)
                {
                    sessionToken = e.Value;
                }
            }
            return response;
        }
        /// <summary>
        /// MobileAppLogout: Log out of a session.
        /// </summary>
        /// <returns>Response</returns>
        /// <param name="instance">QlmLicense object instance</param>
        /// <param name="webServiceUrl">Web service URL</param>
        /// <param name="eUserName">User name (encoded as a string)</param>
        /// <param name="deviceId">Device is (encoded as a string)</param>
        /// <param name="sessionToken">Session token</param>
        public static string MobileAppLogout(this QlmLicense instance, string webServiceUrl, string eUserName, string deviceId,
            string sessionToken)
        {
            return PostWebService(instance, webServiceUrl, QlmLicenseWebServices.MobileAppLogout,
                new[] {new ValueTuple<string, object>("eUserName", eUserName), new ValueTuple<string, object>("deviceId", deviceId), new ValueTuple<string, object>("sessionToken", sessionToken)});
        }
        /// <summary>
        /// This blocks on the async call via GetAwaiter().GetResult() and cannot be cancelled.
        /// </summary>
        internal static string RunSqlQuery(QlmLicense instance, string webServiceUrl, string eSql, ref string dataSet)
        {
            string response;
            var p = new Dictionary<string, object>();
            p.Add("eSql", eSql);
            response = FormEncoding.CallMethodAsync(instance, webServiceUrl, QlmLicenseWebServices.Query, p, CancellationToken.None).GetAwaiter().GetResult();
            // On a non-empty reply, ParseDataSetResponse fills dataSet and replaces response with
            // its own output. An empty reply is returned unchanged and leaves dataSet alone.
            if (!string.IsNullOrEmpty(response))
                ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }

        internal static string GetTableData(QlmLicense instance, string webServiceUrl, string table, ref string dataSet)
        {
            var response = string.Empty;
            var webservice = string.Empty;

            // Several table names map to one service name, so the switch chooses the endpoint, not
            // the table. An unlisted name leaves webservice empty, and the call is still made with
            // that empty name.
            switch (table)
            {
                case "qmsgProducts":
                case "<License>":
                case "Transaction":
                    webservice = QlmLicenseWebServices.Transaction;
                    break;
                case "Customer":
                case "ClientActivity":
                    webservice = QlmLicenseWebServices.ClientActivity;
                    break;
                case "<ArrayOfProduct>":
                case "LicenseLimitations":
                    webservice = QlmLicenseWebServices.LicenseLimitations;
                    break;
                case "ProductMaintenances":
                case "LicenseMaintenance":
                    webservice = "LicenseMaintenances";
                    break;
                case "CopyRight":
                    webservice = "Copyright";
                    break;
                case "License":
                case "<ArrayOfLicense>":
                    webservice = QlmLicenseWebServices.License;
                    break;
                case "InstallComputer":
                case "LicenseExtraOption":
                    webservice = "LicenseExtraOptions";
                    break;
                case "qmsgTransactions":
                case "LicenseFeature":
                    webservice = "LicenseFeatures";
                    break;
            }

            // No parameters are sent; the endpoint alone selects the data.
            var p = new Dictionary<string, object>();
            response = FormEncoding.CallMethodAsync(instance, webServiceUrl, webservice, p, CancellationToken.None).GetAwaiter().GetResult();
            if (!string.IsNullOrEmpty(response))
                ParseDataSetResponse(response, ref dataSet, out response);
            return response;
        }
        static string ExtractResultValue(string response)
        {
            var s = string.Empty;
            try
            {
                // An empty or null response yields an empty string rather than an error.
                if (string.IsNullOrEmpty(response))
                    return s;
                var doc = new XmlDocument();
                // With XmlResolver set to null, no external entities or DTDs are resolved while
                // loading.
                doc.XmlResolver = null;
                doc.LoadXml(response);
                // The relative XPath only matches when QlmLicenseServerError is the document's
                // root element. Any other root gives an empty result.
                var node = doc.SelectSingleNode("QlmLicenseServerError");
                if (node != null)
                {
                    s = node.InnerText;
                    // An error element whose text is empty falls back to its inner markup, so
                    // nested error content is still returned.
                    if (string.IsNullOrEmpty(s))
                    {
                        s = node.InnerXml;
                    }
                }
            }
            catch
            {
            }
            // Malformed XML is swallowed by the catch, so the caller sees an empty string rather
            // than an exception.
            return s;
        }
        internal static string GetActivationData(QlmLicense instance, string webServiceUrl, string eActivationKey)
        {
            var p = new Dictionary<string, object>();
            // nameof keeps the form field name equal to the parameter name, so renaming the
            // parameter changes what the server receives.
            p.Add(nameof(eActivationKey), eActivationKey);
            return FormEncoding.CallMethodAsync(instance, webServiceUrl, QlmLicenseWebServices.CheckOut, p, CancellationToken.None).GetAwaiter()
                .GetResult();
        }
        internal static string UpdateFieldValue(QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, bool enable)
        {
            var p = new Dictionary<string, object>();
            // All three field names come from nameof, so renaming these parameters changes the
            // wire protocol.
            p.Add(nameof(fieldName), fieldName);
            p.Add(nameof(eFieldValue), eFieldValue);
            p.Add(nameof(enable), enable);
            return FormEncoding.CallMethodAsync(instance, webServiceUrl, QlmLicenseWebServices.Enable, p, CancellationToken.None).GetAwaiter()
                .GetResult();
        }
    }
}
