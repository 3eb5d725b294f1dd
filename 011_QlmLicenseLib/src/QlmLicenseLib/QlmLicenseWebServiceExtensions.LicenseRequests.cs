using QlmLicenseLib;
using System.Xml;
using QlmCommonLib;
using System.Collections.Generic;

namespace QlmLicenseLib
{
    /// <summary>
    /// Helpers for QlmLicense Web service.
    /// </summary>
    public static partial class QlmLicenseWebServiceExtensions
    {
        #region Public methods

        /// <summary>
        /// Post the privacy policy URL to the web service and parse the reply.
        /// </summary>
        /// <param name="license">QLM license</param>
        /// <param name="webServiceUrl">The web service to call</param>
        /// <param name="privacyPolicyUrl">The URL for the privacy policy.</param>
        /// <param name="token">The authentication token, if available</param>
        /// <returns></returns>
        internal static string SendLicenseActivation(QlmLicense license, string webServiceUrl, string privacyPolicyUrl, ref string token)
        {
            var args = new Dictionary<string, object>();
            args["productPrivacyPolicyUrl"] = privacyPolicyUrl;
            // Blocks the calling thread until the asynchronous post completes, so calling this
            // from the UI thread freezes the tray tool for the whole round trip.
            string result = MakePostRequestAsync(license, webServiceUrl, "/api/json/reply/UpdatePrivacyConsent", args, RequestContext.alrv()).GetAwaiter().GetResult();
            var hasResponse = !string.IsNullOrWhiteSpace(result);
            if (hasResponse)
            {
                // The parser may replace the raw reply with the parsed text and may update the
                // caller's token; an empty or whitespace reply is returned unchanged and leaves
                // the token as it was.
                JsonApiExtensions.ParseStringResponse(result, ref token, ref result);
            }
            return result;
        }

        /// <summary>
        /// Post a request whose endpoint is chosen by the given operation name and parse the reply.
        /// </summary>
        /// <param name="license">QLM license</param>
        /// <param name="webServiceUrl">The web service to call</param>
        /// <param name="operation">The name of the operation</param>
        /// <param name="token">The authentication token, if available</param>
        /// <returns></returns>
        internal static string SendLicenseValidation(QlmLicense license, string webServiceUrl, string operation, ref string token)
        {
            string result = string.Empty;
            string path = string.Empty;
            string operationName = operation;

            // Operation names are matched in this order and the first match sets the endpoint; an
            // operation that matches none leaves path empty, and the request is still posted to
            // that empty path.
            if (operationName == StringTable.Lookup(427604) || operationName == StringTable.Lookup(428009) || operationName == StringTable.Lookup(427999))
            {
                path = StringTable.Lookup(489940);
            }
            else if (operationName == StringTable.Lookup(427610) || operationName == StringTable.Lookup(427562))
            {
                path = StringTable.Lookup(489903);
            }
            else if (operationName == StringTable.Lookup(427568) || operationName == StringTable.Lookup(427530))
            {
                path = StringTable.Lookup(489916);
            }
            else if (operationName == StringTable.Lookup(427751) || operationName == StringTable.Lookup(427762))
            {
                path = StringTable.Lookup(489872);
            }
            else if (operationName == StringTable.Lookup(427712))
            {
                path = StringTable.Lookup(489551);
            }
            else if (operationName == StringTable.Lookup(427733) || operationName == StringTable.Lookup(427695))
            {
                path = StringTable.Lookup(489563);
            }
            else if (operationName == StringTable.Lookup(427696) || operationName == StringTable.Lookup(427660))
            {
                path = StringTable.Lookup(489482);
            }
            else if (operationName == StringTable.Lookup(489971) || operationName == StringTable.Lookup(489922))
            {
                path = StringTable.Lookup(489696);
            }

            // No arguments go with this request, so the operation name alone chooses what the
            // service does.
            var args = new Dictionary<string, object>();
            result = MakePostRequestAsync(license, webServiceUrl, path, args, RequestContext.alrv()).GetAwaiter().GetResult();
            var hasResponse = !string.IsNullOrWhiteSpace(result);
            if (hasResponse)
            {
                // The raw reply is passed in and the parsed text is written back over it, so the
                // caller never receives the raw reply once it has content.
                JsonApiExtensions.ParseStringResponse(result, ref token, ref result);
            }
            return result;
        }

        /// <summary>
        /// Returns the error text from an XML reply, or an empty string when the input is null,
        /// whitespace, unreadable or has no error.
        /// </summary>
        private static string ExtractXmlValue(string stringValue)
        {
            var str = string.Empty;
            try
            {
                if (!string.IsNullOrWhiteSpace(stringValue))
                {
                    var returnDoc = QlmSynchronizationExtensions.CreateNewXMLDocument();
                    // With no resolver, external entities and DTDs named in the reply are not
                    // fetched while the document loads.
                    returnDoc.XmlResolver = null;
                    XMLExtensions.SetInnerXml(returnDoc, stringValue);
                    XmlNode returnNode = null;
                    // Only the first Error element anywhere in the document is read; a reply that
                    // has no Error element gives an empty string.
                    returnNode = returnDoc.SelectSingleNode("//Error");
                    if (returnNode != null)
                    {
                        // The attribute value wins, and the element's inner text is used only when
                        // the attribute is missing or blank.
                        str = Xml.GetAttributeValue(returnNode);
                        if (string.IsNullOrWhiteSpace(str))
                        {
                            str = returnNode.InnerText;
                        }
                    }
                }
            }
            catch { };
            return str;
        }

        /// <summary>
        /// Post a single value to the web service and return the raw reply.
        /// </summary>
        /// <param name="license">QLM license</param>
        /// <param name="webServiceUrl">The web service to call</param>
        /// <param name="value">The value to send</param>
        /// <returns></returns>
        internal static string RequestLicenseStatus(QlmLicense license, string webServiceUrl, string value)
        {
            var args = new Dictionary<string, object>();
            args[StringTable.Lookup(488948)] = value;
            // The reply is returned raw without token parsing, unlike the other calls here.
            string result = MakePostRequestAsync(license, webServiceUrl, StringTable.Lookup(488730), args, RequestContext.alrv()).GetAwaiter().GetResult();
            return result;
        }

        /// <summary>
        /// Update the privacy consent for this license.
        /// </summary>
        /// <param name="license">QLM license</param>
        /// <param name="webServiceUrl">The web service to call</param>
        /// <param name="privacyPolicyUrl">The URL for the privacy policy displayed beside the opt-in checkboxes, usually the product website where the privacy policy can be found.</param>
        /// <param name="privacyPolicyVersion">The version of the privacy policy.</param>
        /// <param name="optIn">The opt-in status of the customer (true = opt-in for future emails from this company).</param>
        /// <returns></returns>
        internal static string SubmitLicenseConsent(QlmLicense license, string webServiceUrl, string privacyPolicyUrl, string privacyPolicyVersion, bool optIn)
        {
            var args = new Dictionary<string, object>();
            args["privacyPolicyUrl"] = privacyPolicyUrl;
            args["privacyPolicyVersion"] = privacyPolicyVersion;
            // The opt-in flag goes as a boolean object, so its form on the wire depends on how
            // MakePostRequestAsync serializes the arguments.
            args[StringTable.Lookup(488865)] = optIn;
            // This path differs from the consent call in SendLicenseActivation, which posts to
            // /api/json/reply/UpdatePrivacyConsent.
            string result = MakePostRequestAsync(license, webServiceUrl, "/api/reply/UpdatePrivacyConsent", args, RequestContext.alrv()).GetAwaiter().GetResult();
            return result;
        }

        #endregion
    }
}
