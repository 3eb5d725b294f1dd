/*
 * Extracts fields from XML web-service responses. Each method parses the response text through
 * QlmNoZombie.ParseXElement and treats a null result as unparseable. It then looks up a named
 * element under a lowercase-first and an uppercase-first spelling and converts that element's text
 * into the out value. Most methods also copy a result or Result element into the result string.
 * Out values get defaults before parsing, so they are defined even on failure, and the boolean
 * return mostly reports only whether the XML parsed.
 */
using System;
using System.Xml.Linq;
using System.Collections.Specialized;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        public static bool ParseStringResponse(string response, string elementName, out string value, out string result)
        {
            result = String.Empty;
            // Defaults are set before parsing so a caller gets empty strings, not null, when the
            // XML or either element is missing.
            value = String.Empty;
            var r = QlmNoZombie.ParseXElement(response);

            var ok = r != null;

            if (ok)
            {
                // Only the first character is uppercased, so "licenseKey" is also tried as
                // "LicenseKey"; an empty elementName throws because index 0 is read.
                var element = r.Element(elementName,
                    elementName[0].ToString().ToUpper() + elementName.Substring(1));
                if (element != null)
                    value = element.Value.ToString();
                var resultElement = r.Element(new[] { "result", "Result" });
                if (resultElement != null)
                {
                    result = resultElement.Value.ToString();
                }
            }

            // True means only that the XML parsed; a missing field still returns true with value
            // left empty.
            return ok;
        }
        /// <summary>
        /// Gives the same outcomes as ParseStringResponse, keeping the status in a separate flag
        /// that is set only after both lookups.
        /// </summary>
        public static bool ParseStringResponse_Old(string response, string elementName, out string value, out string result)
        {
            XElement xParsedXML = null;
            result = String.Empty;
            value = String.Empty;
            bool bStatus = false;

            xParsedXML = QlmNoZombie.ParseXElement(response);

            var bGotValidXml = (xParsedXML != null);
            if (bGotValidXml)
            {
                var element = xParsedXML.Element(elementName,
                        elementName[0].ToString().ToUpper() + elementName.Substring(1));
                if (element != null)
                    value = element.Value.ToString();
                var resultElement = xParsedXML.Element(new[] { "result", "Result" });
                if (resultElement != null)
                {
                    result = resultElement.Value.ToString();
                }

                bStatus = true;
            }

            return bStatus;
        }
        /// <summary>
        /// The return is false when the XML does not parse or the element holds a non-numeric
        /// value. A missing element leaves value at 0, and a caller cannot tell that apart from a
        /// real zero.
        /// </summary>
        public static bool ParseIntResponse(string response, string elementName, out int value, out string result)
        {
            XElement xParsedXML = null;
            result = String.Empty;
            value = 0;
            bool bStatus = false;

            xParsedXML = QlmNoZombie.ParseXElement(response);
            var bGotValidXml = (xParsedXML != null);
            if (bGotValidXml)
            {
                var element = xParsedXML.Element(elementName,
                        elementName[0].ToString().ToUpper() + elementName.Substring(1));
                if (element != null)
                {
                    var number = element.Value;
                    // On non-numeric text such as "12a", TryParse returns false and sets value to
                    // 0.
                    bStatus = int.TryParse(number, out value);
                }

                var resultElement = xParsedXML.Element(new[] { "result", "Result" });
                if (resultElement != null)
                {
                    result = resultElement.Value.ToString();
                }

                // Overrides the flag so an absent element reads as true; when the element is
                // present, the TryParse outcome stands.
                bStatus = (element == null) || bStatus;
            }

            return bStatus;
        }
        public static bool ParseBytesResponse(string response, string elementName, out byte[] bytes, out string result)
        {
            result = String.Empty;
            bytes = null;
            var r = QlmNoZombie.ParseXElement(response);

            var ok = r != null;

            if (ok)
            {
                // Besides both spellings of elementName, an element named base64Binary or
                // Base64Binary is also accepted.
                var element = r.Element(elementName,
                    elementName[0].ToString().ToUpper() + elementName.Substring(1),
                    "base64Binary", "Base64Binary");
                // An empty element is skipped, leaving bytes null rather than a zero-length array.
                if (element != null && !String.IsNullOrEmpty(element.Value.ToString()))
                {
                    try
                    {
                        // Text that is not valid base64 makes FromBase64String throw; the
                        // exception is swallowed, bytes stays null and the method still returns
                        // true.
                        bytes = Convert.FromBase64String(element.Value.ToString());
                    }
                    catch
                    {
                    }
                }
                var resultElement = r.Element(new[] { "result", "Result" });
                if (resultElement != null)
                {
                    result = resultElement.Value.ToString();
                }
            }

            return ok;
        }

        /// <summary>
        /// Same outcomes as ParseBytesResponse, with the status kept in a flag set after the
        /// lookups.
        /// </summary>
        public static bool ParseBytesResponse_Old(string response, string elementName, out byte[] bytes, out string result)
        {
            XElement xParsedXML = null;
            result = String.Empty;
            bytes = null;
            bool bStatus = false;

            xParsedXML = QlmNoZombie.ParseXElement(response);
            var bGotValidXml = (xParsedXML != null);
            if (bGotValidXml)
            {
                var element = xParsedXML.Element(elementName,
                        elementName[0].ToString().ToUpper() + elementName.Substring(1),
                        "base64Binary", "Base64Binary");
                if (element != null && !String.IsNullOrEmpty(element.Value.ToString()))
                {
                    try
                    {
                        bytes = Convert.FromBase64String(element.Value.ToString());
                    }
                    catch
                    {
                    }
                }

                var resultElement = xParsedXML.Element(new[] { "result", "Result" });
                if (resultElement != null)
                {
                    result = resultElement.Value.ToString();
                }

                bStatus = true;
            }

            return bStatus;
        }

        public static bool ParseStringCollectionResponse(string response, string elementName, out StringCollection collection, out string result)
        {
            result = String.Empty;
            // The collection is created up front, so it is never null, even when the XML fails to
            // parse.
            collection = new StringCollection();
            var r = QlmNoZombie.ParseXElement(response);

            var ok = r != null;

            if (ok)
            {
                var element = r.Element(elementName,
                    elementName[0].ToString().ToUpper() + elementName.Substring(1));
                if (element != null)
                {
                    // Items come from every agentName descendant at any depth below the matched
                    // element, whatever elementName was; other child names are ignored, and only
                    // the lowercase spelling matches.
                    var elements = element.Descendants("agentName");
                    foreach (var item in elements)
                    {
                        collection.Add(item.Value.ToString());
                    }
                }
                var resultElement = r.Element(new[] { "result", "Result" });
                if (resultElement != null)
                {
                    result = resultElement.Value.ToString();
                }
            }

            return ok;
        }

        /// <summary>
        /// Reads server metadata and has no result string. Each date stays DateTime.MinValue when
        /// its element is missing or its text fails to parse, so MinValue marks an unknown date.
        /// </summary>
        public static bool ParseServerInfoResponse(string response, out string dbVersion, out DateTime dateLastProductUpdate, out DateTime dateLastAffiliatesUpdate)
        {
            XElement xParsedXML = null;
            dbVersion = String.Empty;
            dateLastProductUpdate = DateTime.MinValue;
            dateLastAffiliatesUpdate = DateTime.MinValue;
            bool bStatus = false;

            xParsedXML = QlmNoZombie.ParseXElement(response);
            var bGotValidXml = (xParsedXML != null);
            if (bGotValidXml)
            {
                // read elements
                var oVersionElement = xParsedXML.Element(new[] { "dbVersion", "DbVersion" });
                if (oVersionElement != null)
                    dbVersion = oVersionElement.Value.ToString();

                var oLastProductUpdateElement = xParsedXML.Element(new[] { "dateLastProductUpdate", "DateLastProductUpdate" });
                if (oLastProductUpdateElement != null)
                {
                    DateTime dVal;
                    // TryParse follows the current thread culture, so the same text can parse
                    // differently on machines with different regional settings; a failed parse
                    // leaves the MinValue default.
                    if (DateTime.TryParse(oLastProductUpdateElement.Value.ToString(), out dVal))
                        dateLastProductUpdate = dVal;
                }

                var oLastAffiliatesUpdateElement = xParsedXML.Element(new[] { "dateLastAffiliatesUpdate", "DateLastAffiliatesUpdate" });
                if (oLastAffiliatesUpdateElement != null)
                {
                    DateTime dVal;
                    if (DateTime.TryParse(oLastAffiliatesUpdateElement.Value.ToString(), out dVal))
                        dateLastAffiliatesUpdate = dVal;
                }

                // Returns true once the XML parses, even if none of the three elements was
                // present.
                bStatus = true;
            }

            return bStatus;
        }



    }
}
