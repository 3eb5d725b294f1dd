/*
 * Turns XML replies from the license web service into typed out-values plus a message string. Each
 * parser hands the raw reply to QlmLicenseWebService.GetXml and reads direct children of the
 * returned root. A requested element is looked up by the given name first and then with its first
 * letter lowered. Except in ParseIntResponse, a true return only means a root was obtained, not
 * that the element was present or that the server reported no error; callers must also inspect the
 * out values.
 */
using System;
using System.Collections.Specialized;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    public static class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Reads one child's text into value; result comes from an "Error" child, or from
        /// "Message"/"message" when there is no "Error". When no root is obtained, returns false
        /// with both outputs empty.
        /// </summary>
        public static bool ParseStringResponse(string response, string elementName, out string value, out string result)
        {
            value = string.Empty;
            result = string.Empty;
            XElement xRoot = QlmLicenseWebService.GetXml(response);
            if (xRoot != null)
            {
                // elementName must be non-empty. For example, "LicenseKey" is tried as
                // "LicenseKey" and then as "licenseKey".
                XElement e = xRoot.Element(elementName) ?? xRoot.Element(elementName[0].ToString().ToLowerInvariant() + elementName[1..]);
                if (e != null)
                    value = e.Value;
                // Only the capitalized "Error" is checked here, and it takes priority: a reply
                // holding both Error and Message reports the Error text.
                XElement xError = xRoot.Element("Error");
                if (xError != null)
                {
                    result = xError.Value;
                }
                else
                {
                    XElement xMessage = xRoot.Element("Message") ?? xRoot.Element("message");
                    if (xMessage != null)
                        result = xMessage.Value;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same lookup as ParseStringResponse, but result is filled only from "Message"/"message";
        /// any "Error" child is ignored, so an error reply can still yield an empty result.
        /// </summary>
        public static bool ParseStringResponse_Old(string response, string elementName, out string value, out string result)
        {
            value = string.Empty;
            result = string.Empty;
            XElement xRoot = QlmLicenseWebService.GetXml(response);
            if (xRoot != null)
            {
                XElement e = xRoot.Element(elementName) ?? xRoot.Element(elementName[0].ToString().ToLowerInvariant() + elementName[1..]);
                if (e != null)
                    value = e.Value;
                XElement xMessage = xRoot.Element("Message") ?? xRoot.Element("message");
                if (xMessage != null)
                    result = xMessage.Value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike the other parsers, the return value also reflects whether the element's text is a
        /// valid int. A missing element still counts as success with value 0.
        /// </summary>
        public static bool ParseIntResponse(string response, string elementName, out int value, out string result)
        {
            value = 0;
            result = string.Empty;
            XElement xRoot = QlmLicenseWebService.GetXml(response);
            if (xRoot != null)
            {
                XElement e = xRoot.Element(elementName) ?? xRoot.Element(elementName[0].ToString().ToLowerInvariant() + elementName[1..]);
                // A missing or non-numeric element leaves value at 0; a non-numeric one returns
                // false.
                bool parsed = e == null || int.TryParse(e.Value, out value);
                // Error and message are read even when the number failed to parse, so a false
                // return can still carry the server's explanation.
                XElement xError = xRoot.Element("Error");
                if (xError != null)
                {
                    result = xError.Value;
                }
                else
                {
                    XElement xMessage = xRoot.Element("Message") ?? xRoot.Element("message");
                    if (xMessage != null)
                        result = xMessage.Value;
                }
                return parsed;
            }
            return false;
        }

        /// <summary>
        /// Decodes a Base64 payload, accepting the named element or, when neither casing is
        /// present, a generic "Value"/"value" child.
        /// </summary>
        public static bool ParseBytesResponse(string response, string elementName, out byte[] bytes, out string result)
        {
            bytes = null;
            result = string.Empty;
            XElement xRoot = QlmLicenseWebService.GetXml(response);
            if (xRoot != null)
            {
                XElement xBytes = xRoot.Element(elementName) ?? xRoot.Element(elementName[0].ToString().ToLowerInvariant() + elementName[1..]) ??
                                  xRoot.Element("Value") ?? xRoot.Element("value");
                // Blank or whitespace-only text is skipped, so bytes stays null rather than
                // becoming an empty array.
                if (xBytes != null && !string.IsNullOrWhiteSpace(xBytes.Value))
                {
                    try
                    {
                        bytes = Convert.FromBase64String(xBytes.Value);
                    }
                    catch { }
                }
                XElement xError = xRoot.Element("Error");
                if (xError != null)
                {
                    result = xError.Value;
                }
                else
                {
                    XElement xMessage = xRoot.Element("Message") ?? xRoot.Element("message");
                    if (xMessage != null)
                        result = xMessage.Value;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same byte decoding as ParseBytesResponse, but result is taken only from
        /// "Message"/"message", never from "Error".
        /// </summary>
        public static bool ParseBytesResponse_Old(string response, string elementName, out byte[] bytes, out string result)
        {
            bytes = null;
            result = string.Empty;
            XElement xRoot = QlmLicenseWebService.GetXml(response);
            if (xRoot != null)
            {
                XElement xBytes = xRoot.Element(elementName) ?? xRoot.Element(elementName[0].ToString().ToLowerInvariant() + elementName[1..]) ??
                                  xRoot.Element("Value") ?? xRoot.Element("value");
                if (xBytes != null && !string.IsNullOrWhiteSpace(xBytes.Value))
                {
                    try
                    {
                        bytes = Convert.FromBase64String(xBytes.Value);
                    }
                    catch { }
                }
                XElement xMessage = xRoot.Element("Message") ?? xRoot.Element("message");
                if (xMessage != null)
                    result = xMessage.Value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The collection is created before parsing, so callers always receive a non-null, possibly
        /// empty collection, even when false is returned.
        /// </summary>
        public static bool ParseStringCollectionResponse(string response, string elementName, out StringCollection collection, out string result)
        {
            collection = new StringCollection();
            result = string.Empty;
            XElement xRoot = QlmLicenseWebService.GetXml(response);
            if (xRoot != null)
            {
                XElement e = xRoot.Element(elementName) ?? xRoot.Element(elementName[0].ToString().ToLowerInvariant() + elementName[1..]);
                if (e != null)
                {
                    // Only direct children named exactly "String" are collected, in document
                    // order; differently cased or nested items are skipped.
                    foreach (XElement s in e.Elements("String"))
                    {
                        collection.Add(s.Value);
                    }
                }
                // This parser reports only Error/error in result and never falls back to a Message
                // element.
                XElement xError = xRoot.Element("Error") ?? xRoot.Element("error");
                if (xError != null)
                    result = xError.Value;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Element names are fixed rather than passed in. Both dates remain DateTime.MinValue when
        /// absent or unparseable, which callers can use as a "no date" marker.
        /// </summary>
        public static bool ParseServerInfoResponse(string response, out string dbVersion, out DateTime dateLastProductUpdate, out DateTime dateLastAffiliatesUpdate)
        {
            dbVersion = string.Empty;
            dateLastProductUpdate = DateTime.MinValue;
            dateLastAffiliatesUpdate = DateTime.MinValue;
            XElement xRoot = QlmLicenseWebService.GetXml(response);
            if (xRoot != null)
            {
                XElement xDbVersion = xRoot.Element("DbVersion") ?? xRoot.Element("dbVersion");
                if (xDbVersion != null)
                    dbVersion = xDbVersion.Value;
                XElement xDateLastProductUpdate = xRoot.Element("DateLastProductUpdate") ?? xRoot.Element("dateLastProductUpdate");
                // DateTime.TryParse with no culture argument uses the current culture, so the same
                // reply text may parse differently on machines with different regional settings.
                if (xDateLastProductUpdate != null && DateTime.TryParse(xDateLastProductUpdate.Value, out DateTime dateLastProduct))
                    dateLastProductUpdate = dateLastProduct;
                XElement xDateLastAffiliatesUpdate = xRoot.Element("DateLastAffiliatesUpdate") ?? xRoot.Element("dateLastAffiliatesUpdate");
                if (xDateLastAffiliatesUpdate != null && DateTime.TryParse(xDateLastAffiliatesUpdate.Value, out DateTime dateLastAffiliates))
                    dateLastAffiliatesUpdate = dateLastAffiliates;
                return true;
            }
            return false;
        }
    }
}
