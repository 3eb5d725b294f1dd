/*
 * Extension helpers that send a license-server request synchronously and turn its XML reply into
 * ref and out values. Each Parse method first loads the root with LoadXmlRoot. It returns false
 * when the text is blank or not well-formed XML; ParseIntResponse can also return false for a bad
 * number. It then pulls named values with FindElementByPath, taking most element names from
 * StringResources.GetString. Ref parameters keep the caller's value when nothing matches, while
 * out parameters start empty. In most methods a result element, when present, fills result and
 * takes precedence over an exception element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
 
namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        #region Support Methods
        
        /// <summary>
        /// Collects the name/value pairs into a dictionary, then blocks on the async call. A
        /// repeated elementName throws ArgumentException from Dictionary.Add before any request is
        /// made. Exceptions from the awaited task surface directly rather than wrapped in an
        /// AggregateException.
        /// </summary>
        private static string ExecuteRequest(this QlmLicense license, string accountId, string requestListCode, params (string elementName, object elementValue) [] elements)
        {
            Dictionary<string, object> requestParams = new Dictionary<string, object>();
            foreach ((string elementName, object elementValue) in elements)
                requestParams.Add(elementName, elementValue);

            return license.GetLicenseServerRequestAndResponseAsync(accountId, requestListCode, requestParams).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Parse an XML string and return its root element.
        /// </summary>
        /// <param name="xml">XML string to deserialise.</param>
        /// <returns>XElement object, or a null value if the deserialisation fails.</returns>
        private static XElement LoadXmlRoot(string xml)
        {
            // Blank input and any parse exception both become null, which every Parse method turns
            // into a false return.
            if (String.IsNullOrWhiteSpace(xml))
                return null;
            try
            {
                XElement xmlElement = XDocument.Parse(xml).Root;
                return xmlElement;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Get the first descendent of an XML element with one of the specified element names.
        /// </summary>
        /// <param name="parent">parent XML element.</param>
        /// <param name="elementNames">Element names, tried in order.</param>
        /// <returns>The first descendent XML element.</returns>
        private static XElement FindElementByPath(XElement parent, params string[] elementNames)
        {
            if (parent is null)
                return null;

            // For each name in order, it tries a direct child, then the first descendant in
            // document order, then both again with the first letter upper-cased. For example,
            // "result" checks child result, any result, child Result, then any Result. The first
            // hit wins, so an earlier name found deep in the tree beats a later name that is a
            // direct child. A null or empty name makes XName.Get throw.
            foreach (string elementName in elementNames)
            {
                XElement descendent = parent.Element(XName.Get(elementName));
                if (descendent is null)
                    descendent = parent.Descendants(XName.Get(elementName)).FirstOrDefault();
                if (descendent is not null)
                    return descendent;
                // A name that already starts upper-case repeats the same two lookups here.
                string controStylePrefix = char.ToUpper(elementName[0]) + elementName.Substring(1);
                descendent = parent.Element(XName.Get(controStylePrefix));
                if (descendent is null)
                    descendent = parent.Descendants(XName.Get(controStylePrefix)).FirstOrDefault();
                if (descendent is not null)
                    return descendent;
            }
            return null;
        }

        #endregion

        #region XML Responses

        public static bool ParseDataSetResponse(string response, ref string dataSet, out string result)
        {
            result = string.Empty;
            XElement xmlElement = LoadXmlRoot(response);
            if (xmlElement is null)
                return false;

            // Data-set sources are tried in priority order. The first name's plain text comes
            // first, then the next three names through DecompressBase64CData, then a direct child
            // matched by exact name only.
            XElement data = FindElementByPath(xmlElement, StringResources.GetString(23228));

            if (data is not null)
                dataSet = data.Value;
            else
            {
                data = FindElementByPath(xmlElement, StringResources.GetString(20647), StringResources.GetString(20575), StringResources.GetString(20489));
                if (data is not null)
                    dataSet = data.DecompressBase64CData();

                else
                {
                    XElement element = xmlElement.Elements().FirstOrDefault(e => e.Name == XName.Get(StringResources.GetString(20442)));
                    if (element is not null)
                    {
                        // Decoding depends on IsCData or a fixed text prefix; otherwise the
                        // element text is used unchanged.
                        if (element.IsCData() || element.Value.StartsWith(StringResources.GetString(18901)))
                            dataSet = element.DecompressBase64CData();
                        else
                            dataSet = element.Value;
                    }
                }
            }

            // This lookup runs after all the branches above and, when found, overwrites whatever
            // dataSet they produced, decoding the element text through the string overload.
            data = FindElementByPath(xmlElement, StringResources.GetString(18895));
            if (data is not null)
                dataSet = data.Value.DecompressBase64CData();

            // A result element ends the method here. The exception element is consulted only when
            // no result element exists, and both paths still return true.
            XElement resultElement = FindElementByPath(xmlElement, StringResources.GetString(18884));
            if (resultElement is not null)
            {
                result = resultElement.DecompressBase64CData();
                return true;
            }

            XElement exceptionElement = FindElementByPath(xmlElement, StringResources.GetString(18844), StringResources.GetString(40693));
            if (exceptionElement is not null)
                result = exceptionElement.DecompressBase64CData();

            // A true return means only that the XML parsed; dataSet may be unchanged and result
            // empty.
            return true;
        }

        public static bool ParseDownloadUserAccountsResponse(string response, ref string dataSet, out string result)
        {
            result = string.Empty;
            XElement xmlElement = LoadXmlRoot(response);
            if (xmlElement is null)
                return false;

            XElement userAccountsElement = FindElementByPath(xmlElement, StringResources.GetString(39326));
            if (userAccountsElement is not null)
            {
                // ToString includes the element's own tags and children, not just its text, before
                // decoding. The decoded text is then XML-escaped, so characters such as < and &
                // become entities.
                dataSet = userAccountsElement.ToString().DecompressBase64CData();
                dataSet = System.Security.SecurityElement.Escape(dataSet);
            }
            else
            {
                System.Collections.Generic.IEnumerable<XElement> subElements = xmlElement.Elements();
                // The fallback looks only at direct children with an exact name, without the
                // upper-case variant that FindElementByPath adds.
                XElement userAccountElement = subElements.FirstOrDefault(e => e.Name == XName.Get(StringResources.GetString(20442)));
                if (userAccountElement is not null)
                {
                    if (userAccountElement.IsCData() || userAccountElement.Value.StartsWith(StringResources.GetString(39079)))
                        dataSet = userAccountElement.DecompressBase64CData();
                    else
                        dataSet = userAccountElement.Value;
                }
            }

            // Same precedence as ParseDataSetResponse: a decoded result element, else a decoded
            // exception element, returning true either way.
            XElement resultElement = FindElementByPath(xmlElement, StringResources.GetString(39001));
            if (resultElement is not null)
            {
                result = resultElement.DecompressBase64CData();
                return true;
            }

            XElement exceptionElement = FindElementByPath(xmlElement, StringResources.GetString(39021), StringResources.GetString(39891));
            if (exceptionElement is not null)
                result = exceptionElement.DecompressBase64CData();

            return true;
        }

        public static bool ParseDateTimeDataSetResponse(string response, string dateElementName, ref DateTime dateValue, ref string dataSet, out string result)
        {
            result = string.Empty;
            XElement xmlElement = LoadXmlRoot(response);
            if (xmlElement is null)
                return false;

            // dateElementName must be non-null and non-empty; indexing [0] on an empty string
            // throws IndexOutOfRangeException before any lookup.
            XElement dateElement = FindElementByPath(xmlElement, new string[] { dateElementName, $"{char.ToUpper(dateElementName[0])}{dateElementName.Substring(1)}" });
            if (dateElement is not null)
            {
                // InvariantCulture with RoundtripKind keeps the Kind the text declares: a trailing
                // Z gives Utc, an explicit offset gives Local and no zone gives Unspecified.
                // Unparseable text leaves dateValue as the caller passed it.
                if (DateTime.TryParse(dateElement.Value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out var date))
                    dateValue = date;
            }

            // dataSet takes the element text as-is here, with no decoding step.
            XElement data = FindElementByPath(xmlElement, StringResources.GetString(39486), StringResources.GetString(37538), StringResources.GetString(37397));
            if (data is not null)
                dataSet = data.Value;

            // Same result-then-exception precedence as the other data-set parsers.
            XElement resultElement = FindElementByPath(xmlElement, StringResources.GetString(35812));
            if (resultElement is not null)
            {
                result = resultElement.DecompressBase64CData();
                return true;
            }

            XElement exceptionElement = FindElementByPath(xmlElement, StringResources.GetString(35714), StringResources.GetString(35749));
            if (exceptionElement is not null)
                result = exceptionElement.DecompressBase64CData();

            return true;
        }

        public static bool ParseDateTimeDataSetResponse_Old(string response, string dateElementName, ref DateTime dateValue, ref string dataSet, out string result)
        {
            result = string.Empty;
            XElement xmlElement = LoadXmlRoot(response);
            if (xmlElement is null)
                return false;

            XElement dateElement = FindElementByPath(xmlElement, new string[] { dateElementName, $"{char.ToUpper(dateElementName[0])}{dateElementName.Substring(1)}" });
            if (dateElement is not null)
            {
                if (DateTime.TryParse(dateElement.Value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out var date))
                    dateValue = date;
            }

            // The date handling matches ParseDateTimeDataSetResponse. However, result is read as
            // plain text from either of two names, and no exception element is checked.
            XElement data = FindElementByPath(xmlElement, StringResources.GetString(44100), StringResources.GetString(44143), StringResources.GetString(44135));
            if (data is not null)
                dataSet = data.Value;

            XElement resultElement = FindElementByPath(xmlElement, StringResources.GetString(44041), StringResources.GetString(44032));
            if (resultElement is not null)
                result = resultElement.Value;

            return true;
        }

        public static bool ParseDateTimeResponse(string response, string elementName, ref DateTime dateValue, out string result)
        {
            result = string.Empty;
            XElement xmlElement = LoadXmlRoot(response);
            if (xmlElement is null)
                return false;

            // Two fixed fallback names follow the caller's name and its capitalised form, so a
            // reply using neither still yields a date.
            XElement dateElement = FindElementByPath(xmlElement, new string[] { elementName, $"{char.ToUpper(elementName[0])}{elementName.Substring(1)}", StringResources.GetString(45013), StringResources.GetString(44953) });
            if (dateElement is not null)
            {
                if (DateTime.TryParse(dateElement.Value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out var date))
                    dateValue = date;
            }

            // result here is the element's raw text, not passed through DecompressBase64CData, and
            // no exception element is consulted.
            XElement resultElement = FindElementByPath(xmlElement, StringResources.GetString(44971), StringResources.GetString(44918));
            if (resultElement is not null)
                result = resultElement.Value;

            return true;
        }

        public static bool ParseStringResponse(string response, string elementName, out string value, out string result)
        {
            value = string.Empty;
            result = string.Empty;
            XElement xmlElement = LoadXmlRoot(response);
            if (xmlElement is null)
                return false;

            // value stays empty when the element is missing, which callers cannot tell apart from
            // an element whose text is empty.
            XElement element = FindElementByPath(xmlElement, new string[] { elementName, $"{char.ToUpper(elementName[0])}{elementName.Substring(1)}" });
            if (element is not null)
                value = element.Value;

            // A decoded result element wins; otherwise a decoded exception element fills result,
            // and either way the method returns true.
            XElement resultElement = FindElementByPath(xmlElement, StringResources.GetString(43318));
            if (resultElement is not null)
            {
                result = resultElement.DecompressBase64CData();
                return true;
            }

            XElement exceptionElement = FindElementByPath(xmlElement, StringResources.GetString(43211), StringResources.GetString(43202));
            if (exceptionElement is not null)
                result = exceptionElement.DecompressBase64CData();

            return true;
        }

        public static bool ParseStringResponse_Old(string response, string elementName, out string value, out string result)
        {
            value = string.Empty;
            result = string.Empty;
            XElement xmlElement = LoadXmlRoot(response);
            if (xmlElement is null)
                return false;

            XElement element = FindElementByPath(xmlElement, new string[] { elementName, $"{char.ToUpper(elementName[0])}{elementName.Substring(1)}" });
            if (element is not null)
                value = element.Value;

            // Unlike ParseStringResponse, result is taken as plain text from either of two names,
            // and exceptions are not checked.
            XElement resultElement = FindElementByPath(xmlElement, StringResources.GetString(43251), StringResources.GetString(43101));
            if (resultElement is not null)
                result = resultElement.Value;

            return true;
        }

        public static bool ParseIntResponse(string response, string elementName, out int value, out string result)
        {
            value = 0;
            result = string.Empty;
            XElement xmlElement = LoadXmlRoot(response);
            if (xmlElement is null)
                return false;

            XElement element = FindElementByPath(xmlElement, new string[] { elementName, $"{char.ToUpper(elementName[0])}{elementName.Substring(1)}" });
            // A missing element, or text that is not a valid Int32 in the current culture
            // (including overflow), leaves value at 0; such text returns false.
            bool parsed = element is null || int.TryParse(element.Value, out value);

            XElement resultElement = FindElementByPath(xmlElement, StringResources.GetString(44006));
            if (resultElement is not null)
            {
                result = resultElement.DecompressBase64CData();
                // Unlike the other parsers, the return reflects the integer parse even when a
                // result element is present, so false can mean either bad XML or a bad number.
                return parsed;
            }

            XElement exceptionElement = FindElementByPath(xmlElement, StringResources.GetString(43910), StringResources.GetString(41878));
            if (exceptionElement is not null)
                result = exceptionElement.DecompressBase64CData();

            return parsed;
        }

        public static bool ParseBytesResponse(string response, string elementName, out byte[] bytes, out string result)
        {
            bytes = default;
            result = string.Empty;
            XElement xmlElement = LoadXmlRoot(response);
            if (xmlElement is null)
                return false;

            // The caller's name, its capitalised form and two fixed names are tried in turn; bytes
            // stays null when none exists.
            XElement element = FindElementByPath(xmlElement, new string[] { elementName, $"{char.ToUpper(elementName[0])}{elementName.Substring(1)}", StringResources.GetString(56619), StringResources.GetString(56393) });
            if (element is not null)
            {
                if (!string.IsNullOrWhiteSpace(element.Value))
                {
                    try
                    {
                        // Text that is not valid Base64 throws FormatException, which is
                        // swallowed, leaving bytes null while the method still returns true.
                        bytes = Convert.FromBase64String(element.Value);
                    }
                    catch { }
                }
            }

            // The result and exception handling matches the other decoded parsers, so a missing or
            // undecodable payload is reported only through bytes being null.
            XElement resultElement = FindElementByPath(xmlElement, StringResources.GetString(56344));
            if (resultElement is not null)
            {
                result = resultElement.DecompressBase64CData();
                return true;
            }

            XElement exceptionElement = FindElementByPath(xmlElement, StringResources.GetString(55137), StringResources.GetString(55095));
            if (exceptionElement is not null)
                result = exceptionElement.DecompressBase64CData();

            return true;
        }

        #endregion
    }
}
