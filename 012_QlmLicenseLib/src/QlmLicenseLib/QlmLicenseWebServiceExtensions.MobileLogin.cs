/*
 * Extension methods on QlmLicense that call web service operations by name over an HTTPS POST,
 * sending name and value pairs, and return the raw response text to the caller. Several methods
 * also parse that response as XML and copy one value into a ref argument. They do this only when
 * parsing and the element lookup succeed; otherwise the caller's value is left as it was. The
 * internal request method instead uses a separate async poster with extra headers and blocks until
 * it finishes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    public static class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// The reader gets response by ref, so the returned string is whatever the reader leaves
        /// there, and bannedEmailProviders is filled only when the "$value" collection parses.
        /// </summary>
        public static string GetBannedEmailProviders(this QlmLicense instance, string webServiceUrl, ref string[] bannedEmailProviders)
        {
            string response;
            StringCollection result = null;
            response = ServiceCaller.SendHttpsPost(instance, webServiceUrl, nameof(GetBannedEmailProviders), Array.Empty<(string, object)>());
            if (StringCollectionReader.TryParseStringCollection(response, "$value", ref result, ref response))
            {
                // The array is sized to the parsed count, so three entries give a length-3 array,
                // and an empty collection still replaces the caller's array with an empty one.
                bannedEmailProviders = new string[result.Count];
                result.CopyTo(bannedEmailProviders, 0);
            }
            return response;
        }

        /// <summary>
        /// Parses the reply exactly as GetNonInstalledOrdersCount does and differs only in the one
        /// filter parameter it sends.
        /// </summary>
        public static string GetNonInstalledOrdersCountEx(this QlmLicense instance, string webServiceUrl, string eFilter, ref int nonInstalledOrdersCount)
        {
            string response;
            XElement xml;
            int count = 0;
            response = ServiceCaller.SendHttpsPost(instance, webServiceUrl, nameof(GetNonInstalledOrdersCountEx), new (string, object)[] { ("eFilter", eFilter) });
            xml = XmlDocumentParser2.Parse(response);
            // The finder follows KeyValueOfstringint then Value, and the first match is used. A
            // reply with "42" there sets the count to 42, while a missing element or non-integer
            // text leaves it unchanged.
            if ((xml != null) && XmlElementFinder.GetFirstSubElement(xml, new string[] { "KeyValueOfstringint", "Value" }) is XElement subElement && IntParser2.TryParse(subElement.Value, ref count))
            {
                nonInstalledOrdersCount = count;
            }
            return response;
        }

        public static string GetNonInstalledOrdersCount(this QlmLicense instance, string webServiceUrl, int licenseModel, DateTime minDate, DateTime maxDate, ref int nonInstalledOrdersCount)
        {
            string response;
            XElement xml;
            int count = 0;
            response = ServiceCaller.SendHttpsPost(instance, webServiceUrl, nameof(GetNonInstalledOrdersCount), new (string, object)[] { ("licenseModel", licenseModel), ("minDate", minDate), ("maxDate", maxDate) });
            xml = XmlDocumentParser2.Parse(response);
            // A null parse result short-circuits before the lookup, so an unparseable reply
            // returns the raw text and does not touch the count.
            if ((xml != null) && XmlElementFinder.GetFirstSubElement(xml, new string[] { "KeyValueOfstringint", "Value" }) is XElement subElement && IntParser2.TryParse(subElement.Value, ref count))
            {
                nonInstalledOrdersCount = count;
            }
            return response;
        }

        public static string CheckOutForOfflineUsage(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, DateTime offlineExpiryDate)
        {
            // Nothing is parsed here, so the caller gets the raw reply to interpret.
            return ServiceCaller.SendHttpsPost(instance, webServiceUrl, nameof(CheckOutForOfflineUsage), new (string, object)[] { ("eActivationKey", eActivationKey), ("computerID", computerID), ("offlineExpiryDate", offlineExpiryDate) });
        }

        public static string LogIn(this QlmLicense instance, string webServiceUrl, string userName, string ePassword)
        {
            return ServiceCaller.SendHttpsPost(instance, webServiceUrl, nameof(LogIn), new (string, object)[] { ("userName", userName), ("ePassword", ePassword) });
        }

        public static string MobileAppLogin(this QlmLicense instance, string webServiceUrl, string userName, string ePassword, string deviceId, string deviceName, bool forceLogin, ref string sessionToken)
        {
            string result;
            XElement xml;
            result = ServiceCaller.SendHttpsPost(instance, webServiceUrl, nameof(MobileAppLogin), new (string, object)[] { ("userName", userName), ("ePassword", ePassword), ("deviceId", deviceId), ("deviceName", deviceName), ("forceLogin", forceLogin) });
            xml = XmlDocumentParser2.Parse(result);
            // When the reply is not XML, sessionToken keeps the value the caller passed in.
            if (xml != null)
            {
                // The four-name path is handed to the finder as one sequence, and only an element
                // found at its end supplies the token text.
                if (XmlElementFinder.GetFirstSubElement(xml, new string[] { "int100Int32NullableSysError", "Long2String", "int100Int32NullableSysError", "string" }) is XElement subElement)
                {
                    sessionToken = subElement.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Extracts the token the same way as MobileAppLogin but sends no forceLogin flag.
        /// </summary>
        public static string MobileAppVerifySessionEx(this QlmLicense instance, string webServiceUrl, string userName, string ePassword, string deviceId, string deviceName, ref string sessionToken)
        {
            string result;
            XElement xml;
            result = ServiceCaller.SendHttpsPost(instance, webServiceUrl, nameof(MobileAppVerifySessionEx), new (string, object)[] { ("userName", userName), ("ePassword", ePassword), ("deviceId", deviceId), ("deviceName", deviceName) });
            xml = XmlDocumentParser2.Parse(result);
            if (xml != null)
            {
                if (XmlElementFinder.GetFirstSubElement(xml, new string[] { "int100Int32NullableSysError", "Long2String", "int100Int32NullableSysError", "string" }) is XElement subElement)
                {
                    sessionToken = subElement.Value;
                }
            }
            return result;
        }

        public static string MobileAppLogout(this QlmLicense instance, string webServiceUrl, string eUserName, string deviceId, string sessionToken)
        {
            // The session token is sent as a plain parameter, and the reply is returned without
            // parsing.
            return ServiceCaller.SendHttpsPost(instance, webServiceUrl, nameof(MobileAppLogout), new (string, object)[] { ("eUserName", eUserName), ("deviceId", deviceId), ("sessionToken", sessionToken) });
        }

        /// <summary>
        /// Not an extension method, and unlike the public methods it posts through the async
        /// analytics builder with headers from HeaderProvider.
        /// </summary>
        internal static string SubmitLicenseRequest(QlmLicense license, string webServiceUrl, string eFilter, ref string value)
        {
            Dictionary<string, object> parameters;
            string result;
            TaskAwaiter<string> awaiter;
            // The capacity of 4 is only a sizing hint, and eFilter is the single entry sent.
            parameters = new(4)
            {
                ["eFilter"] = eFilter
            };
            awaiter = AnalyticsRequestBuilder.SendHttpPostAsync(license, webServiceUrl, StringTable.Resolve(181234), parameters, HeaderProvider.GetHeaders()).GetAwaiter();
            // GetResult blocks the calling thread until the post completes and rethrows any
            // failure directly instead of wrapping it.
            result = awaiter.GetResult();
            // A null or empty reply skips extraction, so value is unchanged and that reply is
            // returned.
            if (!string.IsNullOrEmpty(result))
            {
                // The reader may overwrite both value and result, so the returned string can
                // differ from the raw reply.
                AnalyticsDataSetReader.ExtractValue(result, ref value, ref result);
            }
            return result;
        }
    }
}
