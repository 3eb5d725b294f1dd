/*
 * Helpers that parse XML replies from the license web service into the caller's dataSet, date and
 * result values. ParseXmlRoot turns the raw reply into a root element, and FindElementByPath then
 * looks up elements by a list of candidate names. Each public Parse method returns false only when
 * the reply is empty or not well-formed XML, and true otherwise. It fills its ref and out values
 * from whichever elements are present. Any ref value whose element is missing keeps the caller's
 * original value, and result falls back to an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Sends a request synchronously by blocking on PostRequestAsync. The parameters go into a
        /// dictionary that ignores case, so two names that differ only in case make Dictionary.Add
        /// throw ArgumentException.
        /// </summary>
        private static string PostRequestWithValues(this QlmLicense qlm, string method, string content, params (string Name, object Value)[] parameters)
        {
            var dict = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var (Name, Value) in parameters)
                dict.Add(Name, Value);

            return qlm.PostRequestAsync(method, content, dict, CancellationToken.None).GetAwaiter().GetResult();
        }

        private static XElement? ParseXmlRoot(string response)
        {
            // A null or empty reply returns null, so every caller returns false for it.
            if (string.IsNullOrEmpty(response))
                return null;

            // Malformed XML is swallowed here, and the caller sees it the same way as an empty
            // reply.
            try
            {
                var doc = XDocument.Parse(response);
                var root = doc.Root;
                return root;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Names are tried in order, and the first name that matches anywhere wins. XName.Get
        /// without a namespace matches only elements that have no namespace.
        /// </summary>
        private static XElement? FindElementByPath(XElement? root, params string[] elementNames)
        {
            if (root == null)
                return null;

            XElement? element;
            foreach (var name in elementNames)
            {
                element = root.Element(XName.Get(name));
                if (element != null)
                    return element;

                element = root.Descendants(XName.Get(name)).FirstOrDefault();
                if (element != null)
                    return element;

                // The retry capitalizes only the first letter, so "msg" is also tried as "Msg". An
                // empty name throws IndexOutOfRangeException here.
                var n = $"{char.ToUpper(name[0])}{name[1..]}";
                element = root.Element(XName.Get(n)) ?? root.Descendants(XName.Get(n)).FirstOrDefault();
                if (element != null)
                    return element;
            }
            return null;
        }

        /// <summary>
        /// Precedence for dataSet: Msg text, then DataSet as outer XML, then the first descendant
        /// passing IsSuccessElement. A later Error element overrides all of these.
        /// </summary>
        public static bool ParseDataSetResponse(string response, ref string dataSet, out string result)
        {
            result = string.Empty;
            var xml = ParseXmlRoot(response);
            if (xml == null)
                return false;

            var msg = FindElementByPath(xml, "Msg");
            if (msg != null)
                dataSet = msg.Value;
            else
            {
                msg = FindElementByPath(xml, "DataSet", "DataSet", "DataSet");
                if (msg != null)
                    dataSet = msg.ToString();
                else
                {
                    var firstElement = xml.Descendants().FirstOrDefault(IsSuccessElement);
                    if (firstElement != null)
                    {
                        // Structured content is kept as markup. Plain text is kept as its bare
                        // value.
                        if (firstElement.HasElements || firstElement.Value.Contains('<'))
                            dataSet = firstElement.ToString();
                        else
                            dataSet = firstElement.Value;
                    }
                }
            }

            msg = FindElementByPath(xml, "Error");
            if (msg != null)
                dataSet = msg.Value;

            // When Errors is present, its outer XML becomes result and the method returns at once.
            var errors = FindElementByPath(xml, "Errors");
            if (errors != null)
            {
                result = errors.ToString();
                return true;
            }

            // Errors was already not found at this point, so in practice this search picks up an
            // Error element.
            var elem = FindElementByPath(xml, "Errors", "Error");
            if (elem != null)
                result = elem.ToString();

            return true;
        }

        public static bool ParseDownloadUserAccountsResponse(string response, ref string dataSet, out string result)
        {
            result = string.Empty;
            var xml = ParseXmlRoot(response);
            if (xml == null)
                return false;

            // The whole EncryptedMsg element, tags included, is passed to DecryptDataSet, and its
            // output replaces dataSet.
            var element = FindElementByPath(xml, "EncryptedMsg");
            if (element != null)
            {
                dataSet = element.ToString();
                dataSet = QlmLicense.DecryptDataSet(dataSet);
            }
            else
            {
                // With no encrypted payload, the first descendant passing IsFailureElement
                // supplies dataSet instead.
                var firstElement = xml.Descendants().FirstOrDefault(IsFailureElement);
                if (firstElement != null)
                {
                    if (firstElement.HasElements || firstElement.Value.Contains('<'))
                        dataSet = firstElement.ToString();
                    else
                        dataSet = firstElement.Value;
                }
            }

            element = FindElementByPath(xml, "Errors");
            if (element != null)
            {
                result = element.ToString();
                return true;
            }

            element = FindElementByPath(xml, "Errors", "Error");
            if (element != null)
                result = element.ToString();

            return true;
        }

        public static bool ParseDateTimeDataSetResponse(string response, string dateElementName, ref DateTime dateValue, ref string dataSet, out string result)
        {
            result = string.Empty;
            var xml = ParseXmlRoot(response);
            if (xml == null)
                return false;

            // An empty dateElementName throws on the [0] index. With RoundtripKind, a value ending
            // in "Z" parses with UTC kind, and an unparseable value leaves dateValue unchanged.
            var element = FindElementByPath(xml, dateElementName, $"{char.ToUpper(dateElementName[0])}{dateElementName[1..]}");
            if (element != null && DateTime.TryParse(element.Value, null, System.Globalization.DateTimeStyles.RoundtripKind, out var date))
                dateValue = date;

            // Unlike ParseDataSetResponse, this keeps only the element's inner text, even when it
            // holds child elements.
            element = FindElementByPath(xml, "EncryptedMsg", "Msg", "DataSet");
            if (element != null)
                dataSet = element.Value;

            element = FindElementByPath(xml, "Errors");
            if (element != null)
            {
                result = element.ToString();
                return true;
            }

            // When there is no Errors element, a result or Result element supplies the outer XML
            // for result.
            element = FindElementByPath(xml, "result", "Result");
            if (element != null)
                result = element.ToString();

            return true;
        }

        public static bool ParseDateTimeDataSetResponse_Old(string response, string dateElementName, ref DateTime dateValue, ref string dataSet, out string result)
        {
            result = string.Empty;
            var xml = ParseXmlRoot(response);

            if (xml == null)
                return false;

            var element = FindElementByPath(xml, dateElementName, $"{char.ToUpper(dateElementName[0])}{dateElementName[1..]}");
            if (element != null && DateTime.TryParse(element.Value, null, System.Globalization.DateTimeStyles.RoundtripKind, out var date))
                dateValue = date;

            // Here dataSet comes from Msg, then dataSet or DataSet, and EncryptedMsg is not
            // consulted.
            element = FindElementByPath(xml, "Msg", "dataSet", "DataSet");
            if (element != null)
                dataSet = element.Value;

            // Only the text of Errors or Error is stored, without tags.
            element = FindElementByPath(xml, "Errors", "Error");
            if (element != null)
                result = element.Value;
            return true;
        }

        public static bool ParseDateTimeResponse(string response, string elementName, ref DateTime dateValue, out string result)
        {
            result = string.Empty;
            XElement? xml = ParseXmlRoot(response);

            if (xml == null)
                return false;

            // If the named element is absent, a generic dateTime or DateTime element is used as a
            // fallback date source.
            var element = FindElementByPath(xml, elementName, $"{char.ToUpper(elementName[0])}{elementName[1..]}", "dateTime", "DateTime");
            if (element != null && DateTime.TryParse(element.Value, null, System.Globalization.DateTimeStyles.RoundtripKind, out var date))
                dateValue = date;

            // As in the method above, result receives only the text of Errors or Error.
            element = FindElementByPath(xml, "Errors", "Error");
            if (element != null)
                result = element.Value;
            return true;
        }

    }
}
