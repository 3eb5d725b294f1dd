/*
 * Turns XML responses from a licensing web service into plain values and result strings, and
 * offers a blocking wrapper for sending a service call. Every Parse method first gets the root
 * element through ParseRootElement, then looks up named elements with FindElement and copies what
 * it finds into ref or out parameters. A ref parameter keeps the caller's value when its element
 * is missing or unparseable. These methods return false when the response is empty or is not
 * well-formed XML, and ParseIntResponse also returns false when its element holds non-numeric
 * text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Collects the name and value pairs into a dictionary and calls CallWebServiceAsync on the
        /// license. It blocks until the call finishes and returns the raw response string, which
        /// the Parse methods below can read.
        /// </summary>
        private static string InvokeWebService(this QlmLicense license, string webServiceUrl, string methodName, params (string key, object value)[] parameters)
        {
            // Keys are compared without regard to case, so a later pair overwrites an earlier one
            // whose name differs only in letter case: ("Key", 1) followed by ("key", 2) sends a
            // single entry with the value 2.
            var args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            foreach (var p in parameters)
                args[p.key] = p.value;

            // GetAwaiter().GetResult() waits on the task synchronously and rethrows its exception
            // directly rather than wrapped in an AggregateException. CancellationToken.None means
            // the call cannot be cancelled from here.
            var r = license.CallWebServiceAsync(webServiceUrl, methodName, args, CancellationToken.None).GetAwaiter().GetResult();
            return r;
        }

        /// <summary>
        /// Returns the document's root element, or null for a null or empty string. Because any
        /// parse exception is swallowed and also gives null, callers treat null as "not a usable
        /// response".
        /// </summary>
        private static XElement ParseRootElement(string response)
        {
            if (string.IsNullOrEmpty(response))
                return null;

            try
            {
                var xml = XDocument.Parse(response);
                var root = xml.Root;
                return root;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Tries each name in the order given and returns the first match, or null when none
        /// matches or the root is null. For every name it checks a direct child, then any
        /// descendant, then the same two lookups with the first letter uppercased.
        /// </summary>
        private static XElement FindElement(XElement root, params string[] names)
        {
            if (root == null)
                return null;

            foreach (var name in names)
            {
                var element = root.Element(name);
                if (element != null)
                    return element;

                // The descendant search runs before the next name is tried. So FindElement(root,
                // "result", "Results") on <r><x><result/></x><Results/></r> returns the nested
                // result element, not the direct child Results.
                element = root.Descendants(name).FirstOrDefault();
                if (element != null)
                    return element;

                // Reads name[0], so each name needs at least one character. For a name that
                // already starts with an uppercase letter, this repeats the lookups above.
                var alt = char.ToUpper(name[0]) + name.Substring(1);
                element = root.Element(alt);
                if (element == null)
                    element = root.Descendants(alt).FirstOrDefault();

                if (element != null)
                    return element;
            }

            return null;
        }

        /// <summary>
        /// Fills dataSet from the first element found in this order: the QlmLicense data set
        /// element (as text), one of the result data set names (as markup), or the first child that
        /// has text.
        /// </summary>
        public static bool ParseDataSetResponse(string response, ref string dataSet, out string result)
        {
            result = string.Empty;

            XElement root = ParseRootElement(response);
            if (root == null)
                return false;

            XElement dataSetElement = FindElement(root, QlmLicense.XMLDataSetName);
            if (dataSetElement != null)
                dataSet = dataSetElement.Value;
            else
            {
                XElement dataSetElement2 = FindElement(root, QlmLicense.XMLResultDataSetName, "ResultDataSet", "dataSet");
                if (dataSetElement2 != null)
                    dataSet = dataSetElement2.ToString();
                else
                {
                    // Fallback: the root's first child with non-empty text. If it has child
                    // elements or its text contains "<", it is kept as serialized markup;
                    // otherwise only its text is kept.
                    XElement dataElement = root.Elements().FirstOrDefault(x => !string.IsNullOrEmpty(x.Value));
                    if (dataElement != null)
                    {
                        if (dataElement.HasElements || dataElement.Value.Contains("<"))
                            dataSet = dataElement.ToString();
                        else
                            dataSet = dataElement.Value;
                    }
                }
            }

            dataSetElement = FindElement(root, QlmLicense.XMLResultDescriptionName);
            if (dataSetElement != null)
                dataSet = dataSetElement.Value.ToString();

            // result is given as markup, which includes the element's own tags. For
            // <Result>OK</Result> it is that whole string, not "OK". Finding this element ends the
            // method early.
            XElement resultElement = FindElement(root, "Result");
            if (resultElement != null)
            {
                result = resultElement.ToString();
                return true;
            }

            XElement resultElement2 = FindElement(root, "result", "Results");
            if (resultElement2 != null)
                result = resultElement2.ToString();

            return true;
        }

        /// <summary>
        /// Reads dataSet from the QlmLicense data set element, or else from the same
        /// first-child-with-text fallback used by ParseDataSetResponse. result prefers the
        /// QlmLicense description element, returned as markup.
        /// </summary>
        public static bool ParseDownloadUserAccountsResponse(string response, ref string dataSet, out string result)
        {
            result = string.Empty;

            XElement root = ParseRootElement(response);
            if (root == null)
                return false;

            XElement dataSetElement = FindElement(root, QlmLicense.XMLDataSetName);
            if (dataSetElement != null)
            {
                // Only the element's first node is taken. When that node is escaped text, ToString
                // keeps the escaping, which the next step undoes.
                dataSet = dataSetElement.FirstNode.ToString();
                // Decoding turns escaped markup such as "&lt;Row&gt;" back into "<Row>".
                dataSet = WebUtility.HtmlDecode(dataSet);
            }
            else
            {
                XElement dataElement = root.Elements().FirstOrDefault(x => !string.IsNullOrEmpty(x.Value));
                if (dataElement != null)
                {
                    if (dataElement.HasElements || dataElement.Value.Contains("<"))
                        dataSet = dataElement.ToString();
                    else
                        dataSet = dataElement.Value;
                }
            }

            XElement resultElement = FindElement(root, QlmLicense.XMLResultDescriptionName);
            if (resultElement != null)
            {
                result = resultElement.ToString();
                return true;
            }

            XElement resultElement2 = FindElement(root, "ResultDescription", "description");
            if (resultElement2 != null)
                result = resultElement2.ToString();

            return true;
        }

        /// <summary>
        /// Reads a date from dateElementName and copies a data set element's text into dataSet.
        /// result is the description element or the result element, both as markup, with the
        /// description tried first.
        /// </summary>
        public static bool ParseDateTimeDataSetResponse(string response, string dateElementName, ref DateTime dateValue, ref string dataSet, out string result)
        {
            result = string.Empty;

            XElement root = ParseRootElement(response);
            if (root == null)
                return false;

            XElement dateElement = FindElement(root, dateElementName, char.ToUpper(dateElementName[0]) + dateElementName.Substring(1));
            if (dateElement != null)
            {
                // Text is parsed with the invariant culture, and a time that carries an offset is
                // converted to UTC; 10:00 at +02:00 becomes 08:00 UTC. Text that cannot be parsed
                // leaves dateValue unchanged.
                if (DateTime.TryParse(dateElement.Value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out DateTime dt))
                    dateValue = dt;
            }

            XElement resultElement = FindElement(root, QlmLicense.XMLResultDataSetName, "ResultDataSet", "DataSet");
            if (resultElement != null)
                dataSet = resultElement.Value;

            XElement resultElement1 = FindElement(root, QlmLicense.XMLResultDescriptionName);
            if (resultElement1 != null)
            {
                result = resultElement1.ToString();
                return true;
            }

            XElement resultElement2 = FindElement(root, QlmLicense.XMLResultName, "Result");
            if (resultElement2 != null)
                result = resultElement2.ToString();

            return true;
        }

        /// <summary>
        /// Reads the date and data set in the same way as ParseDateTimeDataSetResponse. result,
        /// however, is the plain text of a description or Description element, not markup.
        /// </summary>
        public static bool ParseDateTimeDataSetResponse_Old(string response, string dateElementName, ref DateTime dateValue, ref string dataSet, out string result)
        {
            result = string.Empty;

            XElement root = ParseRootElement(response);
            if (root == null)
                return false;

            XElement dateElement = FindElement(root, dateElementName, char.ToUpper(dateElementName[0]) + dateElementName.Substring(1));
            if (dateElement != null)
            {
                if (DateTime.TryParse(dateElement.Value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out DateTime dt))
                    dateValue = dt;
            }

            XElement resultElement = FindElement(root, QlmLicense.XMLResultDataSetName, "ResultDataSet", "DataSet");
            if (resultElement != null)
                dataSet = resultElement.Value;

            XElement resultElement1 = FindElement(root, "description", "Description");
            if (resultElement1 != null)
                result = resultElement1.Value;

            return true;
        }

        /// <summary>
        /// Looks for elementName first, then for "value" or "Value". The date is parsed with the
        /// same rules as above, and result is the plain text of a description element.
        /// </summary>
        public static bool ParseDateTimeResponse(string response, string elementName, ref DateTime dateValue, out string result)
        {
            result = string.Empty;

            XElement root = ParseRootElement(response);
            if (root == null)
                return false;

            XElement resultElement = FindElement(root, elementName, char.ToUpper(elementName[0]) + elementName.Substring(1), "value", "Value");
            if (resultElement != null)
            {
                if (DateTime.TryParse(resultElement.Value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out DateTime dt))
                    dateValue = dt;
            }

            XElement resultMsgElement = FindElement(root, "description", "Description");
            if (resultMsgElement != null)
                result = resultMsgElement.Value;

            return true;
        }

        /// <summary>
        /// value is the text of elementName, or empty when it is missing. result is the description
        /// element as markup, falling back to the result element as markup.
        /// </summary>
        public static bool ParseStringResponse(string response, string elementName, out string value, out string result)
        {
            value = string.Empty;
            result = string.Empty;

            XElement root = ParseRootElement(response);
            if (root == null)
                return false;

            XElement resultElement = FindElement(root, elementName, char.ToUpper(elementName[0]) + elementName.Substring(1));
            if (resultElement != null)
                value = resultElement.Value;

            XElement resultMsgElement = FindElement(root, "description");
            if (resultMsgElement != null)
            {
                result = resultMsgElement.ToString();
                return true;
            }

            XElement resultMsgElement2 = FindElement(root, "result", "Result");
            if (resultMsgElement2 != null)
                result = resultMsgElement2.ToString();

            return true;
        }

        /// <summary>
        /// Same lookup for value, but result is the plain text of a resultDescription element.
        /// </summary>
        public static bool ParseStringResponse_Old(string response, string elementName, out string value, out string result)
        {
            value = string.Empty;
            result = string.Empty;

            XElement root = ParseRootElement(response);
            if (root == null)
                return false;

            XElement resultElement = FindElement(root, elementName, char.ToUpper(elementName[0]) + elementName.Substring(1));
            if (resultElement != null)
                value = resultElement.Value;

            XElement resultMsgElement = FindElement(root, "resultDescription", "ResultDescription");
            if (resultMsgElement != null)
                result = resultMsgElement.Value;

            return true;
        }

        /// <summary>
        /// value starts at 0 and stays 0 when the element is missing; a missing element still
        /// counts as parsed. The return value tells the caller both whether the XML was readable
        /// and whether the number was valid.
        /// </summary>
        public static bool ParseIntResponse(string response, string elementName, out int value, out string result)
        {
            value = 0;
            result = string.Empty;

            XElement root = ParseRootElement(response);
            if (root == null)
                return false;

            XElement resultElement = FindElement(root, elementName, char.ToUpper(elementName[0]) + elementName.Substring(1));
            // This parse uses the current culture. Non-numeric or out-of-range text leaves
            // value at 0 and returns false.
            bool parsed = resultElement == null || int.TryParse(resultElement.Value, out value);

            // The result text is taken the same way as in ParseStringResponse, but the method
            // returns the number's parse outcome instead of true.
            XElement resultMsgElement = FindElement(root, "description");
            if (resultMsgElement != null)
            {
                result = resultMsgElement.ToString();
                return parsed;
            }

            XElement resultMsgElement2 = FindElement(root, "result", "Result");
            if (resultMsgElement2 != null)
                result = resultMsgElement2.ToString();

            return parsed;
        }
    }
}
