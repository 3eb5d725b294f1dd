/*
 * Wraps named web service operations as extension methods on QlmLicense, covering email provider
 * lists, counts of orders not yet installed, offline checkout and mobile login sessions. Each
 * public method passes its operation name and named arguments to WebServiceCaller.vri and returns
 * the response string it gets back. Some methods then read a value out of that response and copy
 * it into a ref parameter. The ref value is written only when the expected value is found, so
 * otherwise the caller's value is kept. InvokeWebService takes a different route: it builds a
 * parameter dictionary, waits on RequestBuilder.prw and may rewrite both the response and the data
 * set.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Xml.Linq;


namespace QlmLicenseLib
{

    public static partial class QlmLicenseWebServiceExtensions
    {
        public static string GetGenericEmailProviders(this QlmLicense instance, string webServiceUrl, ref string[] genericEmailProviders)
        {
            string output = WebServiceCaller.vri(instance, webServiceUrl, "GetGenericEmailProviders", Array.Empty<(string, object)>());
            StringCollection xmlNodes = null;
            // The response is passed both as the text to read and as a ref target, so vte can
            // replace the string this method returns.
            var status = ResponseListReader.vte(output, "string", ref xmlNodes, ref output);
            if (status)
            {
                // The array is rebuilt only when vte reports success, so on failure the caller's
                // array is left as it was.
                genericEmailProviders = new string[xmlNodes.Count];
                xmlNodes.CopyTo(genericEmailProviders, 0);
            }
            return output;
        }

        /// <summary>
        /// Works the same way as GetGenericEmailProviders, but calls the banned-provider operation
        /// and fills the banned list.
        /// </summary>
        public static string GetBannedEmailProviders(this QlmLicense instance, string webServiceUrl, ref string[] bannedEmailProviders)
        {
            string output = WebServiceCaller.vri(instance, webServiceUrl, "GetBannedEmailProviders", Array.Empty<(string, object)>());
            StringCollection xmlNodes = null;
            var status = ResponseListReader.vte(output, "string", ref xmlNodes, ref output);
            if(status)
            {
                bannedEmailProviders = new string[xmlNodes.Count];
                xmlNodes.CopyTo(bannedEmailProviders, 0);
            }
            return output;
        }

        /// <summary>
        /// The count is looked up under result/nonInstalledOrdersCount, which is two levels below
        /// the parsed root element.
        /// </summary>
        public static string GetNonInstalledOrdersCountEx(this QlmLicense instance, string webServiceUrl, string eFilter, ref int nonInstalledOrdersCount)
        {
            string output = WebServiceCaller.vri(instance, webServiceUrl, "GetNonInstalledOrdersCountEx", new (string, object)[] { ("eFilter", eFilter) });
            XElement root = XmlDocumentParser.vpw(output);
            if (root != null)
            {
                XElement xNode = ElementFinder.vpy(root, new string[] { "result", "nonInstalledOrdersCount" });
                int _nonInstalledOrdersCount = 0;
                // The count is written only when the node exists and its text parses as an int.
                // For example, "42" gives 42, while a missing node, "abc" or an overflowing
                // "3000000000" leaves the caller's value unchanged.
                if (xNode != null && int.TryParse(xNode.Value, out _nonInstalledOrdersCount))
                    nonInstalledOrdersCount = _nonInstalledOrdersCount;
            }
            return output;
        }

        /// <summary>
        /// Runs the same count lookup, but sends a license model and a date range instead of a
        /// filter string.
        /// </summary>
        public static string GetNonInstalledOrdersCount(this QlmLicense instance, string webServiceUrl, int licenseModel, DateTime minDate, DateTime maxDate, ref int nonInstalledOrdersCount)
        {
            string output = WebServiceCaller.vri(instance, webServiceUrl, "GetNonInstalledOrdersCount", new (string, object)[] { ("licenseModel", licenseModel), ("minDate", minDate), ("maxDate", maxDate) });
            XElement root = XmlDocumentParser.vpw(output);
            if (root != null)
            {
                XElement xNode = ElementFinder.vpy(root, new string[] { "result", "nonInstalledOrdersCount" });
                int _nonInstalledOrdersCount = 0;
                if (xNode != null && int.TryParse(xNode.Value, out _nonInstalledOrdersCount))
                    nonInstalledOrdersCount = _nonInstalledOrdersCount;
            }
            return output;
        }

        /// <summary>
        /// Sends the request and returns the raw response without reading it.
        /// </summary>
        public static string CheckOutForOfflineUsage(this QlmLicense instance, string webServiceUrl, 
            string eActivationKey, string computerID, DateTime offlineExpiryDate)
        {
            return WebServiceCaller.vri(instance, webServiceUrl, "CheckOutForOfflineUsage", new (string, object)[] { ("eActivationKey", eActivationKey), ("computerID", computerID), ("offlineExpiryDate", offlineExpiryDate) });
        }

        /// <summary>
        /// Returns the raw response, with no session state pulled out of it.
        /// </summary>
        public static string LogIn(this QlmLicense instance, string webServiceUrl, string userName, string ePassword)
        {
            return WebServiceCaller.vri(instance, webServiceUrl, "LogIn", new (string, object)[] { ("userName", userName), ("ePassword", ePassword) });
        }

        public static string MobileAppLogin(this QlmLicense instance, string webServiceUrl, string userName, string ePassword, string deviceId, string deviceName, bool forceLogin, ref string sessionToken)
        {
            string output = WebServiceCaller.vri(instance, webServiceUrl, "MobileAppLogin", new (string, object)[] { ("userName", userName), ("ePassword", ePassword), ("deviceId", deviceId), ("deviceName", deviceName), ("forceLogin", forceLogin) });
            XElement root = XmlDocumentParser.vpw(output);
            if (root != null)
            {
                // The token is copied only when result/sessionToken exists, and an empty element
                // sets it to an empty string.
                XElement xNode = ElementFinder.vpy(root, new string[] { "result", "sessionToken" });
                if (xNode != null)
                    sessionToken = xNode.Value;
            }
            return output;
        }

        /// <summary>
        /// Sends the same fields as MobileAppLogin except forceLogin, and reads the token the same
        /// way.
        /// </summary>
        public static string MobileAppVerifySessionEx(this QlmLicense instance, string webServiceUrl, string userName, string ePassword, string deviceId, string deviceName, ref string sessionToken)
        {
            string output = WebServiceCaller.vri(instance, webServiceUrl, "MobileAppVerifySessionEx", new (string, object)[] { ("userName", userName), ("ePassword", ePassword), ("deviceId", deviceId), ("deviceName", deviceName) });
            XElement root = XmlDocumentParser.vpw(output);
            if (root != null)
            {
                XElement xNode = ElementFinder.vpy(root, new string[] { "result", "sessionToken" });
                if (xNode != null)
                    sessionToken = xNode.Value;
            }
            return output;
        }

        /// <summary>
        /// Returns the response as received, and the caller's token is not changed.
        /// </summary>
        public static string MobileAppLogout(this QlmLicense instance, string webServiceUrl, string eUserName, string deviceId, string sessionToken)
        {
            return WebServiceCaller.vri(instance, webServiceUrl, "MobileAppLogout", new (string, object)[] { ("eUserName", eUserName), ("deviceId", deviceId), ("sessionToken", sessionToken) });
        }

        internal static string InvokeWebService(QlmLicense license, string webServiceUrl, string argument, ref string dataSet)
        {
            // The single argument is stored under an empty-string key in the dictionary.
            Dictionary<string, object> parameters = DictionaryCreator.prq(ContextProvider.nvd());
            DictionaryEntryWriter.vtk(parameters, "", argument);
            // Blocks the calling thread until the task completes. GetAwaiter().GetResult() throws
            // any fault directly rather than wrapping it in an AggregateException.
            string response = RequestBuilder.prw(license, webServiceUrl, "", parameters, ClientOptionsProvider.pru()).GetAwaiter().GetResult();
            // Only when kqi is false does prm get the chance to overwrite both dataSet and the
            // response that is returned.
            if (!StringChecks.kqi(response))
                DataSetDecoder.prm(response, ref dataSet, ref response);
            return response;
        }
    }
}
