/*
 * Parses XML responses from the license web service into out and ref values, and can post a named
 * parameter set to the service synchronously. Each public parser first gets the root element
 * through ParseRootElement, then looks up values through FindElementByPath by trying several
 * element names in turn. The parsers return false only when the response is blank or not
 * well-formed XML. Otherwise they return true, even when no expected element is found. When
 * nothing matches, ref arguments keep the caller's value, and result is always assigned, falling
 * back to an empty string.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    using System;
    using System.Threading;
    using QlmLicenseWebServices;

    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Turns the name/value tuples into a dictionary and blocks on the async request with no
        /// cancellation, so the calling thread waits until the request finishes.
        /// </summary>
        private static string PostWithParameters(this QlmLicense license, string url, string operation, params (string Name, object Value)[] parameters)
        {
            var dictionary = new Dictionary<string, object>();
            foreach (var t in parameters)
            {
                var (name, value) = t;
                // The indexer overwrites existing keys, so a duplicate name keeps its last value
                // rather than throwing.
                dictionary[name] = value;
            }

            return license.PostProEditionRequestAsync(url, operation, dictionary, CancellationToken.None).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Returns null for a blank response and for any parse exception, which lets callers treat
        /// malformed XML the same as an empty reply.
        /// </summary>
        private static XElement? ParseRootElement(string response)
        {
            if (string.IsNullOrWhiteSpace(response))
                return null;
            try
            {
                var doc = XDocument.Parse(response);
                var root = doc.Root;
                if (root != null && root.Name.LocalName.Equals(nameof(ResponseResult)))
                    return root;
                return root;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// For each name in order, tries four lookups: a direct child, then any descendant, then
        /// the same two lookups with the first letter lower-cased. The first hit wins, and later
        /// names are tried only if every lookup for the earlier name fails.
        /// </summary>
        private static XElement? FindElementByPath(XElement? root, params string[] names)
        {
            if (root == null)
                return null;
            foreach (var name in names)
            {
                var direct = root.Element(name);
                if (direct != null)
                    return direct;
                var alt = root.Descendants(name).FirstOrDefault();
                if (alt != null)
                    return alt;
                // Requires non-empty names, because name[0] throws on an empty string.
                var lower = char.ToLowerInvariant(name[0]) + name.Substring(1);
                direct = root.Element(lower);
                if (direct != null)
                    return direct;
                alt = root.Descendants(lower).FirstOrDefault();
                if (alt != null)
                    return alt;
            }
            return null;
        }

        public static bool ParseDataSetResponse(string response, ref string dataSet, out string result)
        {
            var root = ParseRootElement(response);
            if (root == null)
            {
                result = string.Empty;
                return false;
            }

            // The Message text takes priority. The named alternatives are used only if Message is
            // absent, and a Fault-like child is used only if those are absent too.
            var messageNode = FindElementByPath(root, nameof(ResponseResult.Message));
            if (messageNode != null)
                dataSet = messageNode.Value;
            else
            {
                messageNode = FindElementByPath(root, StringTable.Lookup(118551), StringTable.Lookup(118754), StringTable.Lookup(118721));
                if (messageNode != null)
                    dataSet = messageNode.ToString();
                else
                {
                    var fault = root.Elements().FirstOrDefault(e => e.Name.LocalName.Contains("Fault", StringComparison.OrdinalIgnoreCase));
                    if (fault != null)
                        dataSet = fault.HasElements || fault.Value.Contains("<") ? fault.ToString() : fault.Value;
                }
            }

            // Runs after the Message lookups, so a ResultString element, when present, replaces
            // whatever dataSet was set above.
            var resultNode = FindElementByPath(root, nameof(ResponseResult.ResultString));
            if (resultNode != null)
                dataSet = resultNode.Value;
            var resultEl = FindElementByPath(root, "Result");
            if (resultEl != null)
                result = resultEl.Value;
            else
            {
                // When there is no Result element, the first error element found becomes result.
                // If neither is found, result is empty.
                var errorNode = FindElementByPath(root, nameof(ResponseResult.ErrorMessage), nameof(ResponseResult.ErrorMessage2));
                result = errorNode == null ? string.Empty : errorNode.Value;
            }

            return true;
        }

        public static bool ParseDownloadUserAccountsResponse(string response, ref string dataSet, out string result)
        {
            var root = ParseRootElement(response);
            if (root == null)
            {
                result = string.Empty;
                return false;
            }

            var messageNode = FindElementByPath(root, nameof(ResponseResult.Message));
            if (messageNode != null)
                dataSet = messageNode.Value;
            else
            {
                // Matches only direct children of the root, ignoring case, unlike
                // FindElementByPath, which also searches descendants.
                var accessCode = root.Elements().FirstOrDefault(e => e.Name.LocalName.Equals("UserAccessCode", StringComparison.OrdinalIgnoreCase) || e.Name.LocalName.Equals("AccessCode", StringComparison.OrdinalIgnoreCase));
                if (accessCode != null)
                    dataSet = accessCode.HasElements || accessCode.Value.Contains("<") ? accessCode.ToString() : accessCode.Value;
            }

            var resultNode = FindElementByPath(root, "Result");
            if (resultNode != null)
                result = resultNode.Value;
            else
            {
                var errorNode = FindElementByPath(root, nameof(ResponseResult.ErrorMessage), nameof(ResponseResult.ErrorMessage2));
                result = errorNode == null ? string.Empty : errorNode.Value;
            }
            return true;
        }

        public static bool ParseDateTimeDataSetResponse(string response, string dateElementName,
            ref DateTime dateValue, ref string dataSet, out string result)
        {
            var root = ParseRootElement(response);
            if (root == null)
            {
                result = string.Empty;
                return false;
            }

            // A value that fails to parse leaves dateValue unchanged. RoundtripKind keeps the kind
            // given in the text, so a trailing Z yields a UTC DateTime.
            var date = FindElementByPath(root, dateElementName, char.ToLowerInvariant(dateElementName[0]) + dateElementName.Substring(1));
            if (date != null && DateTime.TryParse(date.Value, null, System.Globalization.DateTimeStyles.RoundtripKind,
                out var dt)) dateValue = dt;

            // Message is tried before ResultString, so when both exist, dataSet takes Message.
            var ds = FindElementByPath(root, nameof(ResponseResult.Message), nameof(ResponseResult.ResultString));
            if (ds != null) dataSet = ds.Value;

            var resultEl = FindElementByPath(root, "Result");
            if (resultEl != null)
            {
                result = resultEl.Value;
                return true;
            }

            // Falls back to the error elements only when Result is missing, and the method still
            // returns true.
            var err = FindElementByPath(root, "ErrorMessage", "ErrorMessage2");
            result = err == null ? string.Empty : err.Value;
            return true;
        }

        public static bool ParseDateTimeDataSetResponse_Old(string response, string dateElementName,
            ref DateTime dateValue, ref string dataSet, out string result)
        {
            var root = ParseRootElement(response);
            if (root == null)
            {
                result = string.Empty;
                return false;
            }

            var date = FindElementByPath(root, dateElementName, char.ToLowerInvariant(dateElementName[0]) + dateElementName.Substring(1));
            if (date != null && DateTime.TryParse(date.Value, null, System.Globalization.DateTimeStyles.RoundtripKind,
                out var dt)) dateValue = dt;

            var ds = FindElementByPath(root, nameof(ResponseResult.Message), nameof(ResponseResult.ResultString));
            if (ds != null) dataSet = ds.Value;

            var resultEl = FindElementByPath(root, "Result");
            // Unlike ParseDateTimeDataSetResponse, this version has no error-element fallback: a
            // missing Result simply gives an empty result.
            if (resultEl != null)
                result = resultEl.Value;
            else
                result = string.Empty;
            return true;
        }

        public static bool ParseDateTimeResponse(string response, string elementName, ref DateTime dateValue, out string result)
        {
            var root = ParseRootElement(response);
            if (root == null)
            {
                result = string.Empty;
                return false;
            }

            // If neither spelling of elementName is found, the ProEditionEndDate element is used
            // as the date source.
            var date = FindElementByPath(root, elementName, char.ToLowerInvariant(elementName[0]) + elementName.Substring(1), nameof(ResponseResult.ProEditionEndDate));
            if (date != null && DateTime.TryParse(date.Value, null, System.Globalization.DateTimeStyles.RoundtripKind,
                out var dt)) dateValue = dt;

            // A Result element is preferred over ResultString. Error elements are not consulted
            // here.
            var resultEl = FindElementByPath(root, "Result", "ResultString");
            if (resultEl != null)
                result = resultEl.Value;
            else
                result = string.Empty;
            return true;
        }
    }
}
