/*
 * Wraps a long list of named remote operations as extension methods on QlmLicense and turns their
 * XML replies into plain values. Every request goes through WebServiceTransport.InvokeAsync,
 * nearly always by way of CallQlmWebServiceByName, which packs (name, value) tuples into a
 * case-insensitive dictionary and blocks until the reply string arrives. The Parse* methods load
 * that string with ParseResponseXml and find elements with FindElement, which accepts a match at
 * any depth and with either a lowercase or capitalised first letter. Some wrappers pass the raw
 * reply through a parser and return only the extracted result fragment, while others return the
 * reply untouched, so the returned string depends on the method. The class keeps no state between
 * calls; each call receives the instance and URL as arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace QlmLicenseLib
{
    /// <summary>
    /// Has no fields and only static methods, so calls can run in any order; the instance and URL
    /// are handed to the transport on every request.
    /// </summary>
    public static class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Performs one synchronous round trip: the tuples become post values, the named operation
        /// is invoked, and the transport's reply string is returned unchanged, with no parsing.
        /// </summary>
        static string CallQlmWebServiceByName(this QlmLicense instance, string webServiceUrl, string operationName, params (string Name, object Value)[] args)
        {
            // Keys compare case-insensitively, so two tuple names that differ only in letter case
            // end up as one entry.
            var postValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            // The indexer overwrites, so when names collide the later tuple wins: ("a", 1)
            // followed by ("A", 2) leaves a single entry holding 2. With no tuples, as for Ping,
            // the dictionary is simply empty.
            foreach (var arg in args) postValues[arg.Name] = arg.Value;

            // The third argument is null in every call in this class. CancellationToken.None means
            // the wait cannot be cancelled from this side, so only the transport can end a slow
            // call.
            var task = WebServiceTransport.InvokeAsync(instance, webServiceUrl, null, operationName, postValues, CancellationToken.None);
            // GetAwaiter().GetResult() blocks the calling thread until the task finishes, and it
            // rethrows a failure as the original exception instead of wrapping it in an
            // AggregateException.
            var result = task.GetAwaiter().GetResult();
            return result;
        }

        /// <summary>
        /// Turns a reply into its root element. It returns null when the reply is null, empty or
        /// not well-formed XML, and every parser here treats that null as its one failure signal.
        /// </summary>
        static System.Xml.Linq.XElement ParseResponseXml(string response)
        {
            // The empty check comes before the parse, so null and "" give the same result as
            // malformed text without throwing.
            if (string.IsNullOrEmpty(response))
                return null;

            // Every parse exception is swallowed, so a plain-text reply such as "Error" comes back
            // as null instead of reaching the caller as an exception.
            try
            {
                var doc = System.Xml.Linq.XDocument.Parse(response);
                var root = doc.Root;
                // Both branches return the root, so a reply is accepted whatever its root tag is
                // called; later lookups run against that root whatever its name.
                if (root?.Name.LocalName == "QlmResponse")
                    return root;
                return root;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Returns the first element that matches any of the names, or null when parent is null or
        /// nothing matches. Each name is tried in full before the next name is considered.
        /// </summary>
        static System.Xml.Linq.XElement FindElement(
            System.Xml.Linq.XElement parent,
            params string[] names)
        {
            // A null parent gives null instead of throwing, so a caller can chain a lookup on the
            // result of an earlier lookup that failed.
            if (parent == null)
                return null;

            // For each name the order is: direct child, then first descendant in document order,
            // then the same two steps with the first letter upper-cased. For "dataSet" that is
            // child dataSet, any dataSet below it, child DataSet, then any DataSet. Because the
            // descendant search runs before the next name, a deeply nested match for an earlier
            // name beats a top-level match for a later one.
            foreach (var name in names)
            {
                // Element(string) builds an XName with no namespace, so elements in a default
                // namespace never match, here or in the Descendants call below.
                var el = parent.Element(name);
                if (el != null)
                    return el;

                // Descendants walks in document order, so with several nested elements of the same
                // name the first one in the text wins, whatever its depth.
                el = parent.Descendants(name).FirstOrDefault();
                if (el != null)
                    return el;

                // name[0] needs a non-empty name; an empty string throws IndexOutOfRangeException.
                // A name that already starts with a capital, such as "Result", just repeats the
                // same two lookups.
                var upperName = char.ToUpper(name[0]) + name.Substring(1);
                el = parent.Element(upperName) ?? parent.Descendants(upperName).FirstOrDefault();
                if (el != null)
                    return el;
            }

            // Null means no candidate name matched at any depth.
            return null;
        }

        /// <summary>
        /// Fills dataSet from the reply's data-set payload and result from its result element.
        /// dataSet is written only when something is found, so the caller's value survives a reply
        /// without a payload. False is returned only when the reply cannot be parsed at all.
        /// </summary>
        public static bool ParseDataSetResponse(string response, ref string dataSet, out string result)
        {
            // result is cleared before parsing, so a failed parse leaves it empty instead of
            // holding the caller's previous value.
            result = string.Empty;

            var root = ParseResponseXml(response);
            // On a null root, dataSet is left exactly as the caller passed it.
            if (root == null)
                return false;

            // eDataSet is tried first. Because FindElement also tries the capitalised name,
            // EDataSet matches as well.
            var node = FindElement(root, "eDataSet");
            if (node != null)
            {
                // Value is the concatenated text of the element, so any child tags inside eDataSet
                // are dropped and only their text remains.
                dataSet = node.Value;
            }
            else
            {
                // These three names are tried only when no eDataSet exists at any depth.
                // NewDataSet is a third, distinct candidate.
                node = FindElement(root, "dataSet", "DataSet", "NewDataSet");
                if (node != null)
                {
                    // The full outer XML, including the element's own tag, is kept.
                    // XElement.ToString indents its output, so the whitespace can differ from the
                    // reply text.
                    dataSet = node.ToString();
                }
                else
                {
                    // As a last resort, the first direct child whose local name is not result,
                    // Result or ZenvoTor is used. LocalName ignores namespaces, so this step can
                    // match elements the FindElement lookups above miss.
                    var fallback = root.Elements().FirstOrDefault(x =>
                        x.Name.LocalName != "result" &&
                        x.Name.LocalName != "Result" &&
                        x.Name.LocalName != "ZenvoTor");
                    if (fallback != null)
                    {
                        // Structured content keeps its tags and plain text is unwrapped:
                        // <Count>5</Count> gives "5", and <Rows><Row/></Rows> gives the whole Rows
                        // element. Text that contains "<", meaning markup that arrived escaped,
                        // also keeps its wrapper, and ToString escapes it again.
                        if (fallback.HasElements || fallback.Value.Contains("<"))
                            dataSet = fallback.ToString();
                        else
                            dataSet = fallback.Value;
                    }
                }
            }

            // This step runs after all of the above, so an exml element replaces whatever dataSet
            // received, including an eDataSet value.
            node = FindElement(root, "exml");
            if (node != null)
            {
                // Value is already a string, so the ToString call returns the same text.
                dataSet = node.Value.ToString();
            }

            // A ZenvoTor block takes precedence over result/Result. It is returned as
            // full XML, including its tag, not just its text.
            node = FindElement(root, "ZenvoTor");
            if (node != null)
            {
                // The outer XML is returned, tags included, and the method stops here without
                // looking for result.
                result = node.ToString();
                return true;
            }

            // result receives the element's outer XML, not its text: <result>OK</result> gives the
            // string "<result>OK</result>". With neither ZenvoTor nor result present, result stays
            // empty and true is still returned.
            node = FindElement(root, "result", "Result");
            if (node != null)
                result = node.ToString();

            return true;
        }

        /// <summary>
        /// Has the same shape and result rule as ParseDataSetResponse. Only a dataSet element is
        /// looked for, though, and its first child node, not the element itself, becomes the
        /// payload. There is no eDataSet or exml step.
        /// </summary>
        public static bool ParseDownloadUserAccountsResponse(string response, ref string dataSet, out string result)
        {
            // Cleared first for the same reason as in ParseDataSetResponse: a failed parse then
            // yields an empty result.
            result = string.Empty;

            var root = ParseResponseXml(response);
            if (root == null)
                return false;

            // FindElement also tries DataSet and searches every depth before the fallback below is
            // used.
            var node = FindElement(root, "dataSet");
            if (node != null)
            {
                // Only the first node is taken, so from <dataSet><a/><b/></dataSet> only "<a/>" is
                // kept. An empty dataSet element has no FirstNode, and the null check turns that
                // into an empty string.
                dataSet = node.FirstNode?.ToString() ?? string.Empty;
                // When the first node is text, ToString escapes it again. Decoding restores the
                // markup: for example, the text "<a/>" serializes as "&lt;a/&gt;" and decodes back
                // to "<a/>".
                dataSet = System.Net.WebUtility.HtmlDecode(dataSet);
            }
            else
            {
                // This fallback matches the one in ParseDataSetResponse. It runs only when no
                // dataSet or DataSet element exists anywhere in the reply.
                var fallback = root.Elements().FirstOrDefault(x =>
                    x.Name.LocalName != "result" &&
                    x.Name.LocalName != "Result" &&
                    x.Name.LocalName != "ZenvoTor");
                if (fallback != null)
                {
                    if (fallback.HasElements || fallback.Value.Contains("<"))
                        dataSet = fallback.ToString();
                    else
                        dataSet = fallback.Value;
                }
            }

            // The result rules match ParseDataSetResponse: ZenvoTor outer XML first, otherwise
            // result or Result outer XML.
            node = FindElement(root, "ZenvoTor");
            if (node != null)
            {
                result = node.ToString();
                return true;
            }

            node = FindElement(root, "result", "Result");
            if (node != null)
                result = node.ToString();

            return true;
        }

        /// <summary>
        /// Reads a date and a data-set text from the reply. Each ref value is overwritten only when
        /// its element is found, and for the date only when it parses, so callers can pass their
        /// current values in as defaults.
        /// </summary>
        public static bool ParseDateTimeDataSetResponse(
            string response,
            string dateElementName,
            ref DateTime dateValue,
            ref string dataSet,
            out string result)
        {
            // result is cleared before parsing, so a failed parse returns false with an empty
            // result and leaves both refs untouched.
            result = string.Empty;

            var root = ParseResponseXml(response);
            if (root == null)
                return false;

            // dateElementName must be non-empty because its first character is read. The
            // capitalised second candidate repeats a step FindElement already performs for the
            // first name.
            var node = FindElement(root, dateElementName, char.ToUpper(dateElementName[0]) + dateElementName.Substring(1));
            // The date is parsed with the invariant culture and RoundtripKind. A trailing Z gives
            // a Utc DateTime, an explicit offset is converted to local time with Kind Local, and a
            // string with no zone gives Unspecified.
            if (node != null && DateTime.TryParse(node.Value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out var dt))
            {
                dateValue = dt;
            }

            // Unlike ParseDataSetResponse, each candidate here contributes only its Value text, so
            // child elements lose their tags. eDataSet is searched at every depth before dataSet
            // is tried.
            node = FindElement(root, "eDataSet", "dataSet", "DataSet");
            if (node != null) 
                dataSet = node.Value;

            // result follows the same ZenvoTor-first, outer-XML rule as ParseDataSetResponse.
            node = FindElement(root, "ZenvoTor");
            if (node != null)
            {
                result = node.ToString();
                return true;
            }

            node = FindElement(root, "result", "Result");
            if (node != null)
                result = node.ToString();

            return true;
        }

        /// <summary>
        /// Variant without the ZenvoTor check. It returns the result element's text
        /// rather than its outer XML.
        /// </summary>
        public static bool ParseDateTimeDataSetResponse_Old(
            string response,
            string dateElementName,
            ref DateTime dateValue,
            ref string dataSet,
            out string result)
        {
            // Cleared before parsing, as in the newer variant.
            result = string.Empty;

            var root = ParseResponseXml(response);
            if (root == null)
                return false;

            // The date and data-set steps match ParseDateTimeDataSetResponse line for line, so the
            // two methods differ only in the result step.
            var node = FindElement(root, dateElementName, char.ToUpper(dateElementName[0]) + dateElementName.Substring(1));
            if (node != null && DateTime.TryParse(node.Value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out var dt))
            {
                dateValue = dt;
            }

            node = FindElement(root, "eDataSet", "dataSet", "DataSet");
            if (node != null) 
                dataSet = node.Value;

            // Value drops the tags, so <result>OK</result> gives "OK", and a reply that also
            // carries ZenvoTor still yields this text.
            node = FindElement(root, "result", "Result");
            if (node != null)
                result = node.Value;

            return true;
        }

        /// <summary>
        /// Reads one date and the result text. dateValue keeps the caller's value unless some
        /// candidate element holds a date that parses.
        /// </summary>
        public static bool ParseDateTimeResponse(string response, string elementName, ref DateTime dateValue, out string result)
        {
            // result starts empty, so a reply without a result element, or one that fails to
            // parse, returns an empty result.
            result = string.Empty;

            var root = ParseResponseXml(response);
            if (root == null)
                return false;

            // Besides the requested name and its capitalised form, MaintenanceRenewalDate and
            // SubscriptionExpiryDate are accepted. A reply carrying only one of those fills
            // dateValue whatever name the caller asked for.
            var node = FindElement(root, elementName, char.ToUpper(elementName[0]) + elementName.Substring(1), "MaintenanceRenewalDate", "SubscriptionExpiryDate");
            // Parsing is invariant-culture with RoundtripKind, as in ParseDateTimeDataSetResponse.
            // A string that does not parse leaves dateValue untouched even though the element
            // exists.
            if (node != null && DateTime.TryParse(node.Value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out var dt))
            {
                dateValue = dt;
            }

            // The result here is text only, with no ZenvoTor precedence.
            node = FindElement(root, "result", "Result");
            if (node != null)
                result = node.Value;

            return true;
        }

        /// <summary>
        /// value is empty, not null, when the element is missing. result follows the same
        /// ZenvoTor-first rule as ParseDataSetResponse.
        /// </summary>
        public static bool ParseStringResponse(string response, string elementName, out string value, out string result)
        {
            value = string.Empty;
            result = string.Empty;

            var root = ParseResponseXml(response);
            if (root == null)
                return false;

            // elementName must be non-empty. value receives the text of the first match at any
            // depth, with nested tags flattened into their text.
            var node = FindElement(root, elementName, char.ToUpper(elementName[0]) + elementName.Substring(1));
            if (node != null)
                value = node.Value;

            node = FindElement(root, "ZenvoTor");
            if (node != null)
            {
                result = node.ToString();
                return true;
            }

            node = FindElement(root, "result", "Result");
            // Without ZenvoTor, the outer XML of result or Result is used. With neither, result
            // stays empty and true is still returned.
            if (node != null)
                result = node.ToString();

            return true;
        }

        /// <summary>
        /// Returns the result element's text and ignores ZenvoTor.
        /// </summary>
        public static bool ParseStringResponse_Old(string response, string elementName, out string value, out string result)
        {
            value = string.Empty;
            result = string.Empty;

            var root = ParseResponseXml(response);
            if (root == null)
                return false;

            // The value lookup is the same as in ParseStringResponse, so the two methods differ
            // only in how result is built.
            var node = FindElement(root, elementName, char.ToUpper(elementName[0]) + elementName.Substring(1));
            if (node != null)
                value = node.Value;

            node = FindElement(root, "result", "Result");
            // Only the text is taken: <result>OK</result> becomes "OK".
            if (node != null)
                result = node.Value;

            return true;
        }

        /// <summary>
        /// value stays 0 when the element is missing or not an integer, and the return is false
        /// when it is not an integer. A reply of "0" cannot be told apart from a missing one.
        /// int.TryParse uses the current culture, so group separators follow the machine's settings.
        /// </summary>
        public static bool ParseIntResponse(string response, string elementName, out int value, out string result)
        {
            // Both outputs are preset so the method can return false early with defined values.
            value = 0;
            result = string.Empty;

            var root = ParseResponseXml(response);
            // A reply that cannot be parsed also returns false with value 0, the same outcome as a
            // non-integer element.
            if (root == null)
                return false;

            var node = FindElement(root, elementName, char.ToUpper(elementName[0]) + elementName.Substring(1));
            // A missing element counts as success, so parsed is false only when an element exists
            // and its text is not an int: "12" gives true and 12, "12a" gives false and 0, and
            // "99999999999" overflows, giving false and 0.
            bool parsed = node == null || int.TryParse(node.Value, out value);

            // The parse outcome is carried through both result branches, so a ZenvoTor reply still
            // reports a bad integer.
            node = FindElement(root, "ZenvoTor");
            if (node != null)
            {
                result = node.ToString();
                return parsed;
            }

            node = FindElement(root, "result", "Result");
            if (node != null)
                result = node.ToString();

            return parsed;
        }

        /// <summary>
        /// Decodes a base64 element into bytes. bytes stays null when the element is missing, empty
        /// or not valid base64, yet the method still returns true, so callers must test bytes for
        /// null.
        /// </summary>
        public static bool ParseBytesResponse(string response, string elementName, out byte[] bytes, out string result)
        {
            bytes = null;
            result = string.Empty;

            var root = ParseResponseXml(response);
            if (root == null)
                return false;

            // CompressedDataSet and EmailTemplates are accepted as fallbacks whatever elementName
            // is, after the requested name has been searched at every depth.
            var node = FindElement(root, elementName, char.ToUpper(elementName[0]) + elementName.Substring(1), "CompressedDataSet", "EmailTemplates");
            // The IsNullOrEmpty check skips decoding an empty element, leaving bytes null instead
            // of an empty array.
            if (node != null && !string.IsNullOrEmpty(node.Value))
            {
                try
                {
                    // Convert.FromBase64String ignores whitespace, so line-wrapped payloads
                    // decode; "AQID" becomes the three bytes 1, 2 and 3. A FormatException is
                    // caught just below and bytes stays null.
                    bytes = Convert.FromBase64String(node.Value);
                }
                catch
                {
                }
            }

            // result follows the same ZenvoTor-first, outer-XML rule as ParseDataSetResponse.
            node = FindElement(root, "ZenvoTor");
            if (node != null)
            {
                result = node.ToString();
                return true;
            }

            node = FindElement(root, "result", "Result");
            if (node != null)
                result = node.ToString();

            return true;
        }

        /// <summary>
        /// Identical to ParseBytesResponse except that ZenvoTor is not checked and result receives
        /// the text of result or Result, not its outer XML.
        /// </summary>
        public static bool ParseBytesResponse_Old(string response, string elementName, out byte[] bytes, out string result)
        {
            bytes = null;
            result = string.Empty;

            var root = ParseResponseXml(response);
            if (root == null)
                return false;

            // The same fallback names, CompressedDataSet and EmailTemplates, apply as in
            // ParseBytesResponse.
            var node = FindElement(root, elementName, char.ToUpper(elementName[0]) + elementName.Substring(1), "CompressedDataSet", "EmailTemplates");
            if (node != null && !string.IsNullOrEmpty(node.Value))
            {
                try
                {
                    bytes = Convert.FromBase64String(node.Value);
                }
                catch
                {
                }
            }

            node = FindElement(root, "result", "Result");
            // Only the text is taken.
            if (node != null)
                result = node.Value;

            return true;
        }

        /// <summary>
        /// Collects the text of each Item child of the named element into a StringCollection, in
        /// document order, and puts the result text in result.
        /// </summary>
        public static bool ParseStringCollectionResponse(string response, string elementName, out System.Collections.Specialized.StringCollection collection, out string result)
        {
            // The collection is created before parsing, so the out value is never null, even when
            // false is returned for an unparsable reply.
            collection = new System.Collections.Specialized.StringCollection();
            result = string.Empty;

            var root = ParseResponseXml(response);
            if (root == null)
                return false;

            // elementName must be non-empty; as with the other lookups, the element may sit at any
            // depth.
            var node = FindElement(root, elementName, char.ToUpper(elementName[0]) + elementName.Substring(1));
            if (node != null)
            {
                // Only direct children named exactly Item count, matched case-sensitively with no
                // namespace. Duplicates are kept, and an element with no Item children yields an
                // empty collection.
                foreach (var item in node.Elements("Item"))
                {
                    collection.Add(item.Value);
                }
            }

            // result is text only, and ZenvoTor is not checked.
            node = FindElement(root, "result", "Result");
            if (node != null)
                result = node.Value;

            return true;
        }

        /// <summary>
        /// Fills three server values from the reply. Each defaults to empty or DateTime.MinValue
        /// when its element is missing or, for the dates, does not parse. There is no result
        /// output.
        /// </summary>
        public static bool ParseServerInfoResponse(string response, out string dbVersion, out DateTime dateLastProductUpdate, out DateTime dateLastAffiliatesUpdate)
        {
            dbVersion = string.Empty;
            dateLastProductUpdate = DateTime.MinValue;
            dateLastAffiliatesUpdate = DateTime.MinValue;

            // A null root returns false with every output still at its default.
            var root = ParseResponseXml(response);
            if (root == null)
                return false;

            // The capitalised name is listed first; FindElement tries it once more when it reaches
            // the lowercase name.
            var node = FindElement(root, "DbVersion", "dbVersion");
            if (node != null)
                dbVersion = node.Value;

            node = FindElement(root, "DateLastProductUpdate", "dateLastProductUpdate");
            // DateTime.TryParse here uses the current culture and no style flags, unlike the
            // invariant RoundtripKind parse in ParseDateTimeResponse. A day/month string can
            // therefore be read differently on machines with different regional settings.
            if (node != null && DateTime.TryParse(node.Value, out var dt))
                dateLastProductUpdate = dt;

            node = FindElement(root, "DateLastAffiliatesUpdate", "dateLastAffiliatesUpdate");
            // The date is parsed the same way, into its own variable, so one bad date does not
            // affect the other.
            if (node != null && DateTime.TryParse(node.Value, out var dt2))
                dateLastAffiliatesUpdate = dt2;

            return true;
        }

        /// <summary>
        /// Does the same as ParseServerInfoResponse and adds ProductVersion. All four outputs get
        /// defaults first, so a true return can still carry empty or MinValue values.
        /// </summary>
        public static bool ParseServerInfoExResponse(string response, out string dbVersion, out string productVersion, out DateTime dateLastProductUpdate, out DateTime dateLastAffiliatesUpdate)
        {
            dbVersion = string.Empty;
            productVersion = string.Empty;
            dateLastProductUpdate = DateTime.MinValue;
            dateLastAffiliatesUpdate = DateTime.MinValue;

            var root = ParseResponseXml(response);
            if (root == null)
                return false;

            var node = FindElement(root, "DbVersion", "dbVersion");
            if (node != null)
                dbVersion = node.Value;

            // The version is copied as text, with no parsing or validation.
            node = FindElement(root, "ProductVersion", "productVersion");
            if (node != null)
                productVersion = node.Value;

            node = FindElement(root, "DateLastProductUpdate", "dateLastProductUpdate");
            // Dates are parsed with the current culture, as in ParseServerInfoResponse.
            if (node != null && DateTime.TryParse(node.Value, out var dt))
                dateLastProductUpdate = dt;

            node = FindElement(root, "DateLastAffiliatesUpdate", "dateLastAffiliatesUpdate");
            if (node != null && DateTime.TryParse(node.Value, out var dt2))
                dateLastAffiliatesUpdate = dt2;

            return true;
        }

        /// <summary>
        /// Reads the product ID, major and minor version, and the result text. Each number defaults
        /// to 0 when missing or not an integer.
        /// </summary>
        public static bool ParseProductInfoResponse(string response, out int productID, out int majorVersion, out int minorVersion, out string result)
        {
            productID = 0;
            majorVersion = 0;
            minorVersion = 0;
            result = string.Empty;

            var root = ParseResponseXml(response);
            if (root == null)
                return false;

            var node = FindElement(root, "ProductID", "productID");
            // int.TryParse follows the current culture, and a 0 here cannot be told apart from a
            // missing element.
            if (node != null && int.TryParse(node.Value, out var i))
                productID = i;

            // The short names major and minor are accepted as further fallbacks after the long
            // forms.
            node = FindElement(root, "MajorVersion", "majorVersion", "major");
            if (node != null && int.TryParse(node.Value, out var i2))
                majorVersion = i2;

            node = FindElement(root, "MinorVersion", "minorVersion", "minor");
            if (node != null && int.TryParse(node.Value, out var i3))
                minorVersion = i3;

            // result is text only, with no ZenvoTor check.
            node = FindElement(root, "result", "Result");
            if (node != null)
                result = node.Value;

            return true;
        }

        /// <summary>
        /// Builds a QlmOrganizationInfo from an OrganizationInfo element. orgInfo stays null when
        /// there is none, and true is still returned, so callers must test orgInfo.
        /// </summary>
        public static bool ParseOrganizationResponse(string response, out IQlmOrganizationInfo orgInfo, out string result)
        {
            orgInfo = null;
            result = string.Empty;

            var root = ParseResponseXml(response);
            if (root == null)
                return false;

            // Found at any depth, capitalised name first.
            var orgNode = FindElement(root, "OrganizationInfo", "organizationInfo");
            if (orgNode != null)
            {
                var info = new QlmOrganizationInfo();
                // Lookups are scoped to orgNode, but FindElement also walks descendants, so a
                // nested element with the same name can be picked up.
                var node = FindElement(orgNode, "OrganizationID", "organizationID");
                // Each property is set only when its element is found and, for the numbers,
                // parses; otherwise it keeps whatever QlmOrganizationInfo starts with.
                if (node != null && int.TryParse(node.Value, out var i))
                    info.OrganizationID = i;

                node = FindElement(orgNode, "OrganizationName", "organizationName");
                if (node != null)
                    info.OrganizationName = node.Value;

                node = FindElement(orgNode, "Domains", "domains");
                if (node != null)
                    info.Domains = node.Value;

                node = FindElement(orgNode, "PrimaryContactID", "primaryContactID");
                if (node != null && int.TryParse(node.Value, out var i2))
                    info.PrimaryContactID = i2;

                node = FindElement(orgNode, "SecondaryContactID", "secondaryContactID");
                if (node != null && int.TryParse(node.Value, out var i3))
                    info.SecondaryContactID = i3;

                node = FindElement(orgNode, "OrganizationNotes", "organizationNotes");
                if (node != null)
                    info.OrganizationNotes = node.Value;

                node = FindElement(orgNode, "UserGroupID", "userGroupID");
                if (node != null)
                    info.UserGroupID = node.Value;

                // Unlike the one-argument ParseOrganizationResponse, this overload does not read
                // AllowOrganizationUsersToAcquireLicenses.
                orgInfo = info;
            }

            // result is text only, with no ZenvoTor check.
            var resultNode = FindElement(root, "result", "Result");
            if (resultNode != null)
                result = resultNode.Value;

            return true;
        }

        /// <summary>
        /// Shorthand for ParseBytesResponse with CompressedDataSet as the element name; the bytes
        /// stay null when the payload is missing or not valid base64.
        /// </summary>
        public static bool ParseCompressedDataSetResponse(string response, out byte[] compressedDataSet, out string result)
        {
            return ParseBytesResponse(response, "CompressedDataSet", out compressedDataSet, out result);
        }

        /// <summary>
        /// Requests creation of an activation key and returns the raw reply. numSeats is posted
        /// under the name quantity, and a null features array is sent as an empty int array.
        /// </summary>
        public static string CreateActivationKey(
            this QlmLicense instance,
            string webServiceUrl,
            string eEmail,
            int productId,
            int majorVersion,
            int minorVersion,
            int[] features,
            int numSeats,
            bool useMultipleActivationsKey,
            string qlmVersion,
            string vendor,
            string userData1,
            string affiliateID)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "CreateActivationKey",
                ("eEmail", eEmail),
                ("productID", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("features", features ?? new int[0]),
                ("quantity", numSeats),
                ("useMultipleActivationsKey", useMultipleActivationsKey),
                ("qlmVersion", qlmVersion),
                ("vendor", vendor),
                ("userData1", userData1),
                ("affiliateID", affiliateID));
        }

        /// <summary>
        /// Adds expiryDate and expiryDuration to the CreateActivationKey arguments; features still
        /// becomes an empty array when null.
        /// </summary>
        public static string CreateActivationKeyWithExpiryDate(
            this QlmLicense instance,
            string webServiceUrl,
            string eEmail,
            int productId,
            int majorVersion,
            int minorVersion,
            int[] features,
            int numSeats,
            bool useMultipleActivationsKey,
            string qlmVersion,
            string vendor,
            string userData1,
            string affiliateID,
            DateTime expiryDate,
            int expiryDuration)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "CreateActivationKeyWithExpiryDate",
                ("eEmail", eEmail),
                ("productID", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("features", features ?? new int[0]),
                ("quantity", numSeats),
                ("useMultipleActivationsKey", useMultipleActivationsKey),
                ("qlmVersion", qlmVersion),
                ("vendor", vendor),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("expiryDate", expiryDate),
                ("expiryDuration", expiryDuration));
        }

        /// <summary>
        /// Takes features as a string and forwards it as given, null included, unlike the int[]
        /// overloads that substitute an empty array.
        /// </summary>
        public static string CreateActivationKeyWithExpiryDateEx2(
            this QlmLicense instance,
            string webServiceUrl,
            string eEmail,
            int productId,
            int majorVersion,
            int minorVersion,
            string features,
            int numSeats,
            bool useMultipleActivationsKey,
            string qlmVersion,
            string vendor,
            string userData1,
            string affiliateID,
            DateTime expiryDate,
            int expiryDuration)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "CreateActivationKeyWithExpiryDateEx2",
                ("eEmail", eEmail),
                ("productID", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("features", features),
                ("quantity", numSeats),
                ("useMultipleActivationsKey", useMultipleActivationsKey),
                ("qlmVersion", qlmVersion),
                ("vendor", vendor),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("expiryDate", expiryDate),
                ("expiryDuration", expiryDuration));
        }

        /// <summary>
        /// Adds numKeysToCreate, numFloatingSeats, maintenance and generic to the Ex2 arguments.
        /// numSeats is still posted as quantity, and numFloatingSeats goes under its own name.
        /// </summary>
        public static string CreateActivationKeyWithExpiryDateEx3(
            this QlmLicense instance,
            string webServiceUrl,
            string eEmail,
            int productId,
            int majorVersion,
            int minorVersion,
            string features,
            int numKeysToCreate,
            int numSeats,
            int numFloatingSeats,
            bool useMultipleActivationsKey,
            string qlmVersion,
            string vendor,
            string userData1,
            string affiliateID,
            DateTime expiryDate,
            int expiryDuration,
            bool maintenance,
            bool generic)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "CreateActivationKeyWithExpiryDateEx3",
                ("eEmail", eEmail),
                ("productID", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("features", features),
                ("numKeysToCreate", numKeysToCreate),
                ("quantity", numSeats),
                ("numFloatingSeats", numFloatingSeats),
                ("useMultipleActivationsKey", useMultipleActivationsKey),
                ("qlmVersion", qlmVersion),
                ("vendor", vendor),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("expiryDate", expiryDate),
                ("expiryDuration", expiryDuration),
                ("maintenance", maintenance),
                ("generic", generic));
        }

        /// <summary>
        /// Sends the Ex3 argument set plus licenseModel, with features still forwarded as a string.
        /// </summary>
        public static string CreateActivationKeyWithExpiryDateEx4(
            this QlmLicense instance,
            string webServiceUrl,
            string eEmail,
            int productId,
            int majorVersion,
            int minorVersion,
            string features,
            int numKeysToCreate,
            int numSeats,
            int numFloatingSeats,
            bool useMultipleActivationsKey,
            string qlmVersion,
            string vendor,
            string userData1,
            string affiliateID,
            DateTime expiryDate,
            int expiryDuration,
            bool maintenance,
            bool generic,
            int licenseModel)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "CreateActivationKeyWithExpiryDateEx4",
                ("eEmail", eEmail),
                ("productID", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("features", features),
                ("numKeysToCreate", numKeysToCreate),
                ("quantity", numSeats),
                ("numFloatingSeats", numFloatingSeats),
                ("useMultipleActivationsKey", useMultipleActivationsKey),
                ("qlmVersion", qlmVersion),
                ("vendor", vendor),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("expiryDate", expiryDate),
                ("expiryDuration", expiryDuration),
                ("maintenance", maintenance),
                ("generic", generic),
                ("licenseModel", licenseModel));
        }

        /// <summary>
        /// Posts the QlmArguments object as one value under qlmArguments; how that object is
        /// serialised is left to WebServiceTransport.
        /// </summary>
        public static string CreateActivationKeyFromArgs(this QlmLicense instance, string webServiceUrl, string eEmail, QlmArguments args)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "CreateActivationKeyFromArgs",
                ("eEmail", eEmail),
                ("qlmArguments", args));
        }

        /// <summary>
        /// Unlike the CreateActivationKey family, the seat count is posted as numSeats, not
        /// quantity, and the product key is spelled productId. features becomes an empty array when
        /// null.
        /// </summary>
        public static string IssueActivationKeyEx3(
            this QlmLicense instance,
            string webServiceUrl,
            string eEmail,
            int productId,
            int majorVersion,
            int minorVersion,
            int numKeysToIssue,
            int numSeats,
            int numFloatingSeats,
            bool maintenance,
            bool generic,
            bool multipleActivationsKey,
            string qlmVersion,
            int[] features,
            string userData1,
            string affiliateID,
            DateTime expiryDate,
            int expiryDuration,
            string orderID,
            int orderStatus,
            string comment,
            int licenseModel)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "IssueActivationKeyEx3",
                ("eEmail", eEmail),
                ("productId", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("numKeysToIssue", numKeysToIssue),
                ("numSeats", numSeats),
                ("numFloatingSeats", numFloatingSeats),
                ("maintenance", maintenance),
                ("generic", generic),
                ("multipleActivationsKey", multipleActivationsKey),
                ("qlmVersion", qlmVersion),
                ("features", features ?? new int[0]),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("expiryDate", expiryDate),
                ("expiryDuration", expiryDuration),
                ("orderID", orderID),
                ("orderStatus", orderStatus),
                ("comment", comment),
                ("licenseModel", licenseModel));
        }

        /// <summary>
        /// Sends the IssueActivationKeyEx3 arguments plus productProperties, posted to the Ex4
        /// operation.
        /// </summary>
        public static string IssueActivationKeyEx4(
            this QlmLicense instance,
            string webServiceUrl,
            string eEmail,
            int productId,
            int majorVersion,
            int minorVersion,
            int numKeysToIssue,
            int numSeats,
            int numFloatingSeats,
            bool maintenance,
            bool generic,
            bool multipleActivationsKey,
            string qlmVersion,
            int[] features,
            string userData1,
            string affiliateID,
            DateTime expiryDate,
            int expiryDuration,
            string orderID,
            int orderStatus,
            string comment,
            int licenseModel,
            string productProperties)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "IssueActivationKeyEx4",
                ("eEmail", eEmail),
                ("productId", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("numKeysToIssue", numKeysToIssue),
                ("numSeats", numSeats),
                ("numFloatingSeats", numFloatingSeats),
                ("maintenance", maintenance),
                ("generic", generic),
                ("multipleActivationsKey", multipleActivationsKey),
                ("qlmVersion", qlmVersion),
                ("features", features ?? new int[0]),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("expiryDate", expiryDate),
                ("expiryDuration", expiryDuration),
                ("orderID", orderID),
                ("orderStatus", orderStatus),
                ("comment", comment),
                ("licenseModel", licenseModel),
                ("productProperties", productProperties));
        }

        /// <summary>
        /// Replaces Ex4's maintenance flag with maintenancePlanExpiryDate and leaves every other
        /// argument unchanged.
        /// </summary>
        public static string IssueActivationKeyEx5(
            this QlmLicense instance,
            string webServiceUrl,
            string eEmail,
            int productId,
            int majorVersion,
            int minorVersion,
            int numKeysToIssue,
            int numSeats,
            int numFloatingSeats,
            DateTime maintenancePlanExpiryDate,
            bool generic,
            bool multipleActivationsKey,
            string qlmVersion,
            int[] features,
            string userData1,
            string affiliateID,
            DateTime expiryDate,
            int expiryDuration,
            string orderID,
            int orderStatus,
            string comment,
            int licenseModel,
            string productProperties)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "IssueActivationKeyEx5",
                ("eEmail", eEmail),
                ("productId", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("numKeysToIssue", numKeysToIssue),
                ("numSeats", numSeats),
                ("numFloatingSeats", numFloatingSeats),
                ("maintenancePlanExpiryDate", maintenancePlanExpiryDate),
                ("generic", generic),
                ("multipleActivationsKey", multipleActivationsKey),
                ("qlmVersion", qlmVersion),
                ("features", features ?? new int[0]),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("expiryDate", expiryDate),
                ("expiryDuration", expiryDuration),
                ("orderID", orderID),
                ("orderStatus", orderStatus),
                ("comment", comment),
                ("licenseModel", licenseModel),
                ("productProperties", productProperties));
        }

        /// <summary>
        /// Sends the CreateActivationKeyWithExpiryDate arguments plus orderID and orderStatus,
        /// posted to CreateOrder; numSeats is again posted as quantity.
        /// </summary>
        public static string CreateOrder(
            this QlmLicense instance,
            string webServiceUrl,
            string eEmail,
            int productId,
            int majorVersion,
            int minorVersion,
            int[] features,
            int numSeats,
            bool useMultipleActivationsKey,
            string qlmVersion,
            string vendor,
            string userData1,
            string affiliateID,
            DateTime expiryDate,
            int expiryDuration,
            string orderID,
            int orderStatus)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "CreateOrder",
                ("eEmail", eEmail),
                ("productID", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("features", features ?? new int[0]),
                ("quantity", numSeats),
                ("useMultipleActivationsKey", useMultipleActivationsKey),
                ("qlmVersion", qlmVersion),
                ("vendor", vendor),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("expiryDate", expiryDate),
                ("expiryDuration", expiryDuration),
                ("orderID", orderID),
                ("orderStatus", orderStatus));
        }

        /// <summary>
        /// Posts to the same CreateActivationKeyFromArgs operation as CreateActivationKeyFromArgs,
        /// but accepts any object for the arguments.
        /// </summary>
        public static string _CreateActivationKeyFromArgs(this QlmLicense instance, string webServiceUrl, string eEmail, object qlmArguments)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "CreateActivationKeyFromArgs",
                ("eEmail", eEmail),
                ("qlmArguments", qlmArguments));
        }

        /// <summary>
        /// Features arrive as a string and are forwarded as given, and the computer ID goes under
        /// eComputerid. The reply is returned without parsing.
        /// </summary>
        public static string CreateComputerBoundTrialKey(
            this QlmLicense instance,
            string webServiceUrl,
            string eComputerId,
            string computerName,
            int productId,
            int majorVersion,
            int minorVersion,
            string email,
            string features,
            string affiliateID,
            string userData1)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "CreateComputerBoundTrialKey",
                ("eComputerid", eComputerId),
                ("computerName", computerName),
                ("productID", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("email", email),
                ("features", features),
                ("affiliateID", affiliateID),
                ("userData1", userData1));
        }

        /// <summary>
        /// Does the same as CreateComputerBoundTrialKey and adds qlmVersion, posted to the Ex
        /// operation.
        /// </summary>
        public static string CreateComputerBoundTrialKeyEx(
            this QlmLicense instance,
            string webServiceUrl,
            string eComputerId,
            string computerName,
            int productId,
            int majorVersion,
            int minorVersion,
            string email,
            string features,
            string affiliateID,
            string userData1,
            string qlmVersion)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "CreateComputerBoundTrialKeyEx",
                ("eComputerid", eComputerId),
                ("computerName", computerName),
                ("productID", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("email", email),
                ("features", features),
                ("affiliateID", affiliateID),
                ("userData1", userData1),
                ("qlmVersion", qlmVersion));
        }

        /// <summary>
        /// Posts the product name together with its ID and version numbers, and returns the raw
        /// reply.
        /// </summary>
        public static string GetProductFeatures(this QlmLicense instance, string webServiceUrl, string eProductName, int productId, int majorVersion, int minorVersion)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "GetProductFeatures",
                ("eProductName", eProductName),
                ("productID", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion));
        }

        /// <summary>
        /// Posts to ValidateLicenseKeyEx with the same arguments as the ValidateLicenseKeyEx method
        /// further down, so the two calls send identical requests.
        /// </summary>
        public static string ValidateLicenseHttp(
            this QlmLicense instance,
            string webServiceUrl,
            string activationKey,
            string computerKey,
            string computerID,
            string computerName,
            string qlmVersion,
            string userData1,
            string affiliateID,
            string email,
            int productID,
            int majorVersion,
            int minorVersion,
            bool oaep,
            bool sign)
        {
            // The operation name here is ValidateLicenseKeyEx, not ValidateLicenseHttp.
            return CallQlmWebServiceByName(instance, webServiceUrl, "ValidateLicenseKeyEx",
                ("activationKey", activationKey),
                ("computerKey", computerKey),
                ("computerID", computerID),
                ("computerName", computerName),
                ("qlmVersion", qlmVersion),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("email", email),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("oaep", oaep),
                ("sign", sign));
        }

        /// <summary>
        /// Sends the same operation and arguments as GetLicenseFile further down.
        /// </summary>
        public static string GetLicenseFileHttp(
            this QlmLicense instance,
            string webServiceUrl,
            string activationKey,
            string computerKey,
            string computerID,
            int productID,
            int majorVersion,
            int minorVersion,
            bool oaep,
            bool sign)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "GetLicenseFile",
                ("activationKey", activationKey),
                ("computerKey", computerKey),
                ("computerID", computerID),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("oaep", oaep),
                ("sign", sign));
        }

        /// <summary>
        /// Posts eActivationKey, pcid and the product version numbers to ReactivateLicense and
        /// returns the raw reply.
        /// </summary>
        public static string ReactivateLicense(
            this QlmLicense instance,
            string webServiceUrl,
            string eActivationKey,
            string pcid,
            int productID,
            int majorVersion,
            int minorVersion)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "ReactivateLicense",
                ("eActivationKey", eActivationKey),
                ("pcid", pcid),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion));
        }

        /// <summary>
        /// Sends the ReactivateLicense arguments plus computerName and clientVersion.
        /// </summary>
        public static string ReactivateLicenseEx(
            this QlmLicense instance,
            string webServiceUrl,
            string eActivationKey,
            string pcid,
            string computerName,
            int productID,
            int majorVersion,
            int minorVersion,
            string clientVersion)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "ReactivateLicenseEx",
                ("eActivationKey", eActivationKey),
                ("pcid", pcid),
                ("computerName", computerName),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("clientVersion", clientVersion));
        }

        /// <summary>
        /// Sends the ReactivateLicenseEx arguments plus qlmVersion.
        /// </summary>
        public static string ReactivateLicenseEx2(
            this QlmLicense instance,
            string webServiceUrl,
            string eActivationKey,
            string pcid,
            string computerName,
            int productID,
            int majorVersion,
            int minorVersion,
            string clientVersion,
            string qlmVersion)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "ReactivateLicenseEx2",
                ("eActivationKey", eActivationKey),
                ("pcid", pcid),
                ("computerName", computerName),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("clientVersion", clientVersion),
                ("qlmVersion", qlmVersion));
        }

        /// <summary>
        /// oaep and sign are forwarded as booleans, and the reply is returned without parsing.
        /// </summary>
        public static string ValidateLicenseKeyEx(
            this QlmLicense instance,
            string webServiceUrl,
            string activationKey,
            string computerKey,
            string computerID,
            string computerName,
            string qlmVersion,
            string userData1,
            string affiliateID,
            string email,
            int productID,
            int majorVersion,
            int minorVersion,
            bool oaep,
            bool sign)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "ValidateLicenseKeyEx",
                ("activationKey", activationKey),
                ("computerKey", computerKey),
                ("computerID", computerID),
                ("computerName", computerName),
                ("qlmVersion", qlmVersion),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("email", email),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("oaep", oaep),
                ("sign", sign));
        }

        /// <summary>
        /// Sends the ValidateLicenseKeyEx arguments plus aLogUserData1, posted to the Ex2
        /// operation.
        /// </summary>
        public static string ValidateLicenseKeyEx2(
            this QlmLicense instance,
            string webServiceUrl,
            string activationKey,
            string computerKey,
            string computerID,
            string computerName,
            string qlmVersion,
            string userData1,
            string aLogUserData1,
            string affiliateID,
            string email,
            int productID,
            int majorVersion,
            int minorVersion,
            bool oaep,
            bool sign)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "ValidateLicenseKeyEx2",
                ("activationKey", activationKey),
                ("computerKey", computerKey),
                ("computerID", computerID),
                ("computerName", computerName),
                ("qlmVersion", qlmVersion),
                ("userData1", userData1),
                ("aLogUserData1", aLogUserData1),
                ("affiliateID", affiliateID),
                ("email", email),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("oaep", oaep),
                ("sign", sign));
        }

        /// <summary>
        /// Sends the full activation option set, including privacyConsent, incrementActivationCount
        /// and enforceProductProperties, and returns the raw reply.
        /// </summary>
        public static string ActivateKeyForUserEx5(
            this QlmLicense instance,
            string webServiceUrl,
            string eActivationKey,
            string email,
            string pcid,
            string computerName,
            int productID,
            int majorVersion,
            int minorVersion,
            string qlmVersion,
            string userData1,
            string affiliateID,
            int computerType,
            bool privacyConsent,
            string clientVersion,
            bool incrementActivationCount,
            string enforceProductProperties)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "ActivateKeyForUserEx5",
                ("eActivationKey", eActivationKey),
                ("email", email),
                ("pcid", pcid),
                ("computerName", computerName),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("qlmVersion", qlmVersion),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("computerType", computerType),
                ("privacyConsent", privacyConsent),
                ("clientVersion", clientVersion),
                ("incrementActivationCount", incrementActivationCount),
                ("enforceProductProperties", enforceProductProperties));
        }

        /// <summary>
        /// Activates by an arbitrary field: eFieldName names the field and fieldValue gives its
        /// value. The remaining arguments match ActivateKeyForUserEx5's computer and product
        /// fields.
        /// </summary>
        public static string ActivateKeyByField(
            this QlmLicense instance,
            string webServiceUrl,
            string eFieldName,
            string fieldValue,
            string email,
            string pcid,
            string computerName,
            int productID,
            int majorVersion,
            int minorVersion,
            string qlmVersion,
            string userData1,
            string affiliateID,
            int computerType)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "ActivateKeyByField",
                ("eFieldName", eFieldName),
                ("fieldValue", fieldValue),
                ("email", email),
                ("pcid", pcid),
                ("computerName", computerName),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("qlmVersion", qlmVersion),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("computerType", computerType));
        }

        /// <summary>
        /// Posts eEmail, mobile, pcid and the product version numbers, and returns the raw reply.
        /// </summary>
        public static string RequestAuthorizationCodeForActivation(
            this QlmLicense instance,
            string webServiceUrl,
            string eEmail,
            string mobile,
            string pcid,
            int productID,
            int majorVersion,
            int minorVersion)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "RequestAuthorizationCodeForActivation",
                ("eEmail", eEmail),
                ("pcid", pcid),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("mobile", mobile));
        }

        /// <summary>
        /// Adds authProvider and accessToken to RequestAuthorizationCodeForActivation's arguments.
        /// </summary>
        public static string RequestAuthorizationCodeForActivationEx(
            this QlmLicense instance,
            string webServiceUrl,
            string eEmail,
            string mobile,
            string pcid,
            int productID,
            int majorVersion,
            int minorVersion,
            int authProvider,
            string accessToken)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "RequestAuthorizationCodeForActivationEx",
                ("eEmail", eEmail),
                ("mobile", mobile),
                ("pcid", pcid),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("authProvider", authProvider),
                ("accessToken", accessToken));
        }

        /// <summary>
        /// Activates with eAuthCode in place of an activation key. email, appVersion and
        /// incrementActivationCount come after the usual computer and product fields.
        /// </summary>
        public static string ActivateKeyByAuthorizationCodeEx2(
            this QlmLicense instance,
            string webServiceUrl,
            string eAuthCode,
            string pcid,
            string computerName,
            int productID,
            int majorVersion,
            int minorVersion,
            string qlmVersion,
            string userData1,
            string affiliateID,
            int computerType,
            string email,
            string appVersion,
            bool incrementActivationCount)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "ActivateKeyByAuthorizationCodeEx2",
                ("eAuthCode", eAuthCode),
                ("pcid", pcid),
                ("computerName", computerName),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("qlmVersion", qlmVersion),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("computerType", computerType),
                ("email", email),
                ("appVersion", appVersion),
                ("incrementActivationCount", incrementActivationCount));
        }

        /// <summary>
        /// Sends username and ePwd with the activation arguments; the password value is forwarded
        /// exactly as passed in.
        /// </summary>
        public static string ActivateKeyByBasicAuthentication(
            this QlmLicense instance,
            string webServiceUrl,
            string username,
            string ePwd,
            string pcid,
            string computerName,
            int productID,
            int majorVersion,
            int minorVersion,
            string qlmVersion,
            string userData1,
            string affiliateID,
            int computerType,
            string appVersion,
            bool incrementActivationCount)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "ActivateKeyByBasicAuthentication",
                ("username", username),
                ("ePwd", ePwd),
                ("pcid", pcid),
                ("computerName", computerName),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("qlmVersion", qlmVersion),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("computerType", computerType),
                ("appVersion", appVersion),
                ("incrementActivationCount", incrementActivationCount));
        }

        /// <summary>
        /// Posts the username and ePwd pair and returns the raw reply.
        /// </summary>
        public static string AuthenticateUser(this QlmLicense instance, string webServiceUrl, string username, string ePwd)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "AuthenticateUser",
                ("username", username),
                ("ePwd", ePwd));
        }

        /// <summary>
        /// Releases a key chosen by field: fieldName picks the field and eFieldValue gives its
        /// value. logRelease, useActivationCount and adminMode are forwarded as flags.
        /// </summary>
        public static string ReleaseKeyEx4(
            this QlmLicense instance,
            string webServiceUrl,
            string fieldName,
            string eFieldValue,
            string computerID,
            string computerKey,
            bool logRelease,
            bool useActivationCount,
            bool adminMode)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "ReleaseKeyEx4",
                ("fieldName", fieldName),
                ("eFieldValue", eFieldValue),
                ("computerID", computerID),
                ("computerKey", computerKey),
                ("logRelease", logRelease),
                ("useActivationCount", useActivationCount),
                ("adminMode", adminMode));
        }

        /// <summary>
        /// historyTable is posted as a boolean here, unlike UpdateLicenseInfoEx, which turns it
        /// into a table name before sending.
        /// </summary>
        public static string DeleteLicense(this QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, bool historyTable)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "DeleteLicense",
                ("fieldName", fieldName),
                ("eFieldValue", eFieldValue),
                ("historyTable", historyTable));
        }

        /// <summary>
        /// Narrows a DeleteLicense-style request to one computer through computerId and
        /// computerKey.
        /// </summary>
        public static string DeleteMultipleActivationsKeyLicenseEx(
            this QlmLicense instance,
            string webServiceUrl,
            string fieldName,
            string eFieldValue,
            string computerId,
            string computerKey,
            bool historyTable)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "DeleteMultipleActivationsKeyLicenseEx",
                ("fieldName", fieldName),
                ("eFieldValue", eFieldValue),
                ("computerId", computerId),
                ("computerKey", computerKey),
                ("historyTable", historyTable));
        }

        /// <summary>
        /// Posts the key and computerID to DeleteLicenseFromHistoryTable.
        /// </summary>
        public static string DeleteLicenseFromHistoryTable(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "DeleteLicenseFromHistoryTable",
                ("eActivationKey", eActivationKey),
                ("computerID", computerID));
        }

        /// <summary>
        /// Also sends licenseID, so the request names a single entry.
        /// </summary>
        public static string DeleteLicenseFromHistoryTableEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, int licenseID)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "DeleteLicenseFromHistoryTableEx",
                ("eActivationKey", eActivationKey),
                ("computerID", computerID),
                ("licenseID", licenseID));
        }

        /// <summary>
        /// oaep and sign are forwarded unchanged, and the reply is returned raw.
        /// </summary>
        public static string GetLicenseFile(
            this QlmLicense instance,
            string webServiceUrl,
            string activationKey,
            string computerKey,
            string computerID,
            int productID,
            int majorVersion,
            int minorVersion,
            bool oaep,
            bool sign)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "GetLicenseFile",
                ("activationKey", activationKey),
                ("computerKey", computerKey),
                ("computerID", computerID),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("oaep", oaep),
                ("sign", sign));
        }

        /// <summary>
        /// Posts a single eId value and returns the raw reply.
        /// </summary>
        public static string DeleteIllegalComputer(this QlmLicense instance, string webServiceUrl, string eId)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "DeleteIllegalComputer",
                ("eId", eId));
        }

        /// <summary>
        /// Posts the activation key with a computerKey and returns the raw reply.
        /// </summary>
        public static string ResolveIllegalComputer(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerKey)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "ResolveIllegalComputer",
                ("eActivationKey", eActivationKey),
                ("computerKey", computerKey));
        }

        /// <summary>
        /// Sends the customer object as one value, with updateIfExists and createUserAccount as
        /// flags.
        /// </summary>
        public static string AddUserEx5(
            this QlmLicense instance,
            string webServiceUrl,
            IQlmCustomerInfo customerInfo,
            bool updateIfExists,
            bool createUserAccount)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "AddUserEx5",
                ("customerInfo", customerInfo),
                ("updateIfExists", updateIfExists),
                ("createUserAccount", createUserAccount));
        }

        /// <summary>
        /// Posts every customer field separately; ePreviousEmail is sent alongside customerEmail,
        /// so the two addresses can differ.
        /// </summary>
        public static string UpdateUserEx2(
            this QlmLicense instance,
            string webServiceUrl,
            string ePreviousEmail,
            string customerName,
            string customerEmail,
            string customerPhone,
            string customerFax,
            string customerMobile,
            string customerCompany,
            string customerAddress1,
            string customerAddress2,
            string customerCity,
            string customerState,
            string customerZip,
            string customerCountry,
            string customerIP,
            string customerNotes,
            bool includeInMailList,
            string affiliateID,
            bool privacyConsent)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UpdateUserEx2",
                ("ePreviousEmail", ePreviousEmail),
                ("customerName", customerName),
                ("customerEmail", customerEmail),
                ("customerPhone", customerPhone),
                ("customerFax", customerFax),
                ("customerMobile", customerMobile),
                ("customerCompany", customerCompany),
                ("customerAddress1", customerAddress1),
                ("customerAddress2", customerAddress2),
                ("customerCity", customerCity),
                ("customerState", customerState),
                ("customerZip", customerZip),
                ("customerCountry", customerCountry),
                ("customerIP", customerIP),
                ("customerNotes", customerNotes),
                ("includeInMailList", includeInMailList),
                ("affiliateID", affiliateID),
                ("privacyConsent", privacyConsent));
        }

        /// <summary>
        /// Sends the UpdateUserEx2 fields plus organizationID.
        /// </summary>
        public static string UpdateUserEx3(
            this QlmLicense instance,
            string webServiceUrl,
            string ePreviousEmail,
            string customerName,
            string customerEmail,
            string customerPhone,
            string customerFax,
            string customerMobile,
            string customerCompany,
            string customerAddress1,
            string customerAddress2,
            string customerCity,
            string customerState,
            string customerZip,
            string customerCountry,
            string customerIP,
            string customerNotes,
            bool includeInMailList,
            string affiliateID,
            bool privacyConsent,
            int organizationID)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UpdateUserEx3",
                ("ePreviousEmail", ePreviousEmail),
                ("customerName", customerName),
                ("customerEmail", customerEmail),
                ("customerPhone", customerPhone),
                ("customerFax", customerFax),
                ("customerMobile", customerMobile),
                ("customerCompany", customerCompany),
                ("customerAddress1", customerAddress1),
                ("customerAddress2", customerAddress2),
                ("customerCity", customerCity),
                ("customerState", customerState),
                ("customerZip", customerZip),
                ("customerCountry", customerCountry),
                ("customerIP", customerIP),
                ("customerNotes", customerNotes),
                ("includeInMailList", includeInMailList),
                ("affiliateID", affiliateID),
                ("privacyConsent", privacyConsent),
                ("organizationID", organizationID));
        }

        /// <summary>
        /// Sends the whole customer object in place of separate fields, keyed by ePreviousEmail.
        /// </summary>
        public static string UpdateUserEx4(
            this QlmLicense instance,
            string webServiceUrl,
            string ePreviousEmail,
            IQlmCustomerInfo customerInfo)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UpdateUserEx4",
                ("ePreviousEmail", ePreviousEmail),
                ("customerInfo", customerInfo));
        }

        /// <summary>
        /// Posts the consent flag for one customer email and returns the raw reply.
        /// </summary>
        public static string UpdatePrivacyConsent(this QlmLicense instance, string webServiceUrl, string eCustomerEmail, bool consent)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UpdatePrivacyConsent",
                ("eCustomerEmail", eCustomerEmail),
                ("consent", consent));
        }

        /// <summary>
        /// deleteUserAccount is forwarded as a flag alongside the email.
        /// </summary>
        public static string DeleteUserEx(this QlmLicense instance, string webServiceUrl, string eCustomerEmail, bool deleteUserAccount)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "DeleteUserEx",
                ("eCustomerEmail", eCustomerEmail),
                ("deleteUserAccount", deleteUserAccount));
        }

        /// <summary>
        /// Posts a single key value and returns the raw reply without parsing.
        /// </summary>
        public static string IsLicenseKeyValid(this QlmLicense instance, string webServiceUrl, string eActivationKey)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "IsLicenseKeyValid",
                ("eActivationKey", eActivationKey));
        }

        /// <summary>
        /// Posts the key and computerID and returns the raw reply.
        /// </summary>
        public static string IsLicenseKeyActivated(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "IsLicenseKeyActivated",
                ("eActivationKey", eActivationKey),
                ("computerID", computerID));
        }

        /// <summary>
        /// Returns the raw reply; no count is parsed here.
        /// </summary>
        public static string GetRemainingActivations(this QlmLicense instance, string webServiceUrl, string eActivationKey)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "GetRemainingActivations",
                ("eActivationKey", eActivationKey));
        }

        /// <summary>
        /// Posts the organization object as one value. The parameter type is the concrete
        /// QlmOrganizationInfo, not the interface.
        /// </summary>
        public static string AddOrganization(this QlmLicense instance, string webServiceUrl, QlmOrganizationInfo organizationInfo)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "AddOrganization",
                ("organizationInfo", organizationInfo));
        }

        /// <summary>
        /// Sends the same single-object request as AddOrganization to UpdateOrganization.
        /// </summary>
        public static string UpdateOrganization(this QlmLicense instance, string webServiceUrl, QlmOrganizationInfo organizationInfo)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UpdateOrganization",
                ("organizationInfo", organizationInfo));
        }

        /// <summary>
        /// Sends the whole object here as well, not just an ID.
        /// </summary>
        public static string DeleteOrganization(this QlmLicense instance, string webServiceUrl, QlmOrganizationInfo organizationInfo)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "DeleteOrganization",
                ("organizationInfo", organizationInfo));
        }

        /// <summary>
        /// Sends organizationID and eOrganizationName together; the raw reply can be read with
        /// ParseOrganizationResponse.
        /// </summary>
        public static string GetOrganization(this QlmLicense instance, string webServiceUrl, int organizationID, string eOrganizationName)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "GetOrganization",
                ("organizationID", organizationID),
                ("eOrganizationName", eOrganizationName));
        }

        /// <summary>
        /// Builds an organization from the first OrganizationInfo, organizationInfo or
        /// QlmOrganizationInfo element anywhere in the reply. It returns null when the reply is
        /// empty, malformed or has none of them.
        /// </summary>
        public static IQlmOrganizationInfo ParseOrganizationResponse(string response)
        {
            if (string.IsNullOrEmpty(response))
                return null;
            try
            {
                // This overload parses with XDocument.Parse itself instead of ParseResponseXml, so
                // a malformed reply throws and is caught below.
                var doc = System.Xml.Linq.XDocument.Parse(response);

                // Each name is searched over the whole document before the next is tried, so a
                // nested OrganizationInfo beats a top-level QlmOrganizationInfo.
                var orgElement = doc.Descendants("OrganizationInfo").FirstOrDefault()
                                 ?? doc.Descendants("organizationInfo").FirstOrDefault()
                                 ?? doc.Descendants("QlmOrganizationInfo").FirstOrDefault();
                if (orgElement == null)
                    return null;
                // Fields come only from direct children found with Element, unlike FindElement's
                // descendant search. Missing numbers become 0 because int.TryParse(null) fails,
                // and missing strings become empty. bool.TryParse accepts True or false in any
                // letter case but not "1", so "1" leaves AllowOrganizationUsersToAcquireLicenses
                // false.
                var info = new QlmOrganizationInfo
                {
                    OrganizationID = int.TryParse(orgElement.Element("OrganizationID")?.Value ?? orgElement.Element("organizationID")?.Value, out var orgID) ? orgID : 0,
                    OrganizationName = orgElement.Element("OrganizationName")?.Value ?? orgElement.Element("organizationName")?.Value ?? string.Empty,
                    OrganizationNotes = orgElement.Element("OrganizationNotes")?.Value ?? orgElement.Element("organizationNotes")?.Value ?? string.Empty,
                    PrimaryContactID = int.TryParse(orgElement.Element("PrimaryContactID")?.Value ?? orgElement.Element("primaryContactID")?.Value, out var priID) ? priID : 0,
                    SecondaryContactID = int.TryParse(orgElement.Element("SecondaryContactID")?.Value ?? orgElement.Element("secondaryContactID")?.Value, out var secID) ? secID : 0,
                    UserGroupID = orgElement.Element("UserGroupID")?.Value ?? orgElement.Element("userGroupID")?.Value ?? string.Empty,
                    Domains = orgElement.Element("Domains")?.Value ?? orgElement.Element("domains")?.Value ?? string.Empty,
                    AllowOrganizationUsersToAcquireLicenses = bool.TryParse(orgElement.Element("AllowOrganizationUsersToAcquireLicenses")?.Value ?? orgElement.Element("allowOrganizationUsersToAcquireLicenses")?.Value, out var aluOrganizations) && aluOrganizations
                };
                return info;
            }
            catch
            {
                // Any exception, including a parse failure, gives null, the same as a reply with
                // no organization element.
                return null;
            }
        }

        /// <summary>
        /// Sends an empty set of post values and returns the raw reply.
        /// </summary>
        public static string Ping(this QlmLicense instance, string webServiceUrl)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "Ping");
        }

        /// <summary>
        /// Sends no arguments, like Ping.
        /// </summary>
        public static string TestUrl(this QlmLicense instance, string webServiceUrl)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "TestUrl");
        }

        /// <summary>
        /// Posts the eFeature name and returns the raw reply; the caller reads the answer from it.
        /// </summary>
        public static string IsOperationEnabled(this QlmLicense instance, string webServiceUrl, string eFeature)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "IsOperationEnabled",
                ("eFeature", eFeature));
        }

        /// <summary>
        /// Posts the last-update date and reads a new date and data set back into the ref
        /// arguments. The returned string is the parsed result fragment, not the raw reply.
        /// </summary>
        public static string DownloadProducts(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastProductUpdate, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "DownloadProducts",
                ("eRequest", eRequest),
                ("lastProductUpdate", lastProductUpdate));
            // result is passed by value before the out argument clears it, so the parser sees the
            // full reply. Afterwards the same variable holds only the result fragment, which is
            // empty if the reply had none or did not parse.
            ParseDateTimeDataSetResponse(result, "LastProductUpdate", ref lastProductUpdate, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// Forwards the products XML, the UTC date and the overwrite flag, and returns the raw
        /// reply.
        /// </summary>
        public static string UploadProductsEx2(this QlmLicense instance, string webServiceUrl, string eVersion, string productsXml, DateTime updatedUtcDate, bool overwrite)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UploadProductsEx2",
                ("eVersion", eVersion),
                ("productsXml", productsXml),
                ("updatedUtcDate", updatedUtcDate),
                ("overwrite", overwrite));
        }

        /// <summary>
        /// Posts the version-information XML for one product and version.
        /// </summary>
        public static string UpdateProductLatestVersionInformation(
            this QlmLicense instance,
            string webServiceUrl,
            string eXmlVersionInformation,
            int productID,
            int majorVersion,
            int minorVersion)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UpdateProductLatestVersionInformation",
                ("eXmlVersionInformation", eXmlVersionInformation),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion));
        }

        /// <summary>
        /// Follows the same pattern as DownloadProducts, reading LastAffiliateUpdate back into
        /// lastAffiliateUpdate.
        /// </summary>
        public static string DownloadAffiliates(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastAffiliateUpdate, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "DownloadAffiliates",
                ("eRequest", eRequest),
                ("lastAffiliateUpdate", lastAffiliateUpdate));
            ParseDateTimeDataSetResponse(result, "LastAffiliateUpdate", ref lastAffiliateUpdate, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// Parses with ParseDataSetResponse, so dataSet may receive outer XML or plain text
        /// depending on which element the reply uses. The return is the result fragment.
        /// </summary>
        public static string GetUserGroup(this QlmLicense instance, string webServiceUrl, string eUsername, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetUserGroup",
                ("eUsername", eUsername));
            ParseDataSetResponse(result, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// Uses the same parse-and-return-fragment pattern as GetUserGroup, so dataSet stays
        /// unchanged when the reply carries no payload.
        /// </summary>
        public static string DownloadComputerProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "DownloadComputerProperties",
                ("eActivationKey", eActivationKey));
            ParseDataSetResponse(result, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// The date element read back is LastUpdate, which ParseDateTimeDataSetResponse also
        /// matches as lastUpdate.
        /// </summary>
        public static string DownloadOrganizations(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastUpdate, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "DownloadOrganizations",
                ("eRequest", eRequest),
                ("lastUpdate", lastUpdate));
            ParseDateTimeDataSetResponse(result, "LastUpdate", ref lastUpdate, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// Posts a filter and handles the reply as GetUserGroup does.
        /// </summary>
        public static string GetOrganizations(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetOrganizations",
                ("eFilter", eFilter));
            ParseDataSetResponse(result, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// Posts one value and returns the raw reply.
        /// </summary>
        public static string UpdateCustomersOrganizationByDomain(this QlmLicense instance, string webServiceUrl, string eOrganization)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UpdateCustomersOrganizationByDomain",
                ("eOrganization", eOrganization));
        }

        /// <summary>
        /// Sends the organization value with a single customerEmail.
        /// </summary>
        public static string UpdateCustomerOrganization(
            this QlmLicense instance,
            string webServiceUrl,
            string eOrganization,
            string customerEmail)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UpdateCustomerOrganization",
                ("eOrganization", eOrganization),
                ("customerEmail", customerEmail));
        }

        /// <summary>
        /// Both contact IDs are posted as integers.
        /// </summary>
        public static string UpdateOrganizationContacts(
            this QlmLicense instance,
            string webServiceUrl,
            string eOrganization,
            int primaryContactID,
            int secondaryContactID)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UpdateOrganizationContacts",
                ("eOrganization", eOrganization),
                ("primaryContactID", primaryContactID),
                ("secondaryContactID", secondaryContactID));
        }

        /// <summary>
        /// Posts the queries XML and returns the raw reply.
        /// </summary>
        public static string UploadQueries(this QlmLicense instance, string webServiceUrl, string eQueriesXml)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UploadQueries",
                ("eQueriesXml", eQueriesXml));
        }

        /// <summary>
        /// The operation name is DownloadQueriesEx although the method is DownloadQueries; the date
        /// read back is LastQueriesUpdate.
        /// </summary>
        public static string DownloadQueries(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastQueriesUpdate, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "DownloadQueriesEx",
                ("eRequest", eRequest),
                ("lastQueriesUpdate", lastQueriesUpdate));
            ParseDateTimeDataSetResponse(result, "LastQueriesUpdate", ref lastQueriesUpdate, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// Follows the DownloadProducts pattern, with LastVendorUpdate as the date element.
        /// </summary>
        public static string DownloadVendors(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastVendorUpdate, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "DownloadVendors",
                ("eRequest", eRequest),
                ("lastVendorUpdate", lastVendorUpdate));
            ParseDateTimeDataSetResponse(result, "LastVendorUpdate", ref lastVendorUpdate, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// Returns the raw reply, which ParseGetProductByVendorProductIDResponse can read.
        /// </summary>
        public static string GetProductByVendorProductID(this QlmLicense instance, string webServiceUrl, string vendorProductID)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "GetProductByVendorProductID",
                ("vendorProductID", vendorProductID));
        }

        /// <summary>
        /// Alias for ParseProductInfoResponse, so the ID and versions default to 0 and result is
        /// text.
        /// </summary>
        public static bool ParseGetProductByVendorProductIDResponse(string response, out int productID, out int major, out int minor, out string result)
        {
            return ParseProductInfoResponse(response, out productID, out major, out minor, out result);
        }

        /// <summary>
        /// The version numbers are posted as major and minor, not majorVersion and minorVersion.
        /// </summary>
        public static string GetProductInfo(this QlmLicense instance, string webServiceUrl, string eProductName, int productID, int major, int minor)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "GetProductInfo",
                ("eProductName", eProductName),
                ("productID", productID),
                ("major", major),
                ("minor", minor));
        }

        /// <summary>
        /// Returns null when the reply is empty, unparsable or lacks a QlmProductInfo, productInfo
        /// or ProductInfo element. Otherwise every string field is set, using empty as the default,
        /// and every number uses 0.
        /// </summary>
        public static IQlmProductInfo ParseGetProductInfoResponse(string response)
        {
            if (string.IsNullOrEmpty(response))
                return null;
            // ParseResponseXml already absorbs parse errors; this try also covers the property
            // assignments.
            try
            {
                var root = ParseResponseXml(response);
                if (root == null)
                    return null;
                // FindElement searches descendants, so the product element and each of its fields
                // may sit at any depth.
                var productElement = FindElement(root, "QlmProductInfo", "productInfo", "ProductInfo");
                if (productElement == null)
                    return null;
                var info = new QlmProductInfo
                {
                    ProductID = int.TryParse(FindElement(productElement, "ProductID", "productID")?.Value, out var pid) ? pid : 0,
                    ProductName = FindElement(productElement, "ProductName", "productName")?.Value ?? string.Empty,
                    MajorVersion = int.TryParse(FindElement(productElement, "MajorVersion", "majorVersion")?.Value, out var maj) ? maj : 0,
                    MinorVersion = int.TryParse(FindElement(productElement, "MinorVersion", "minorVersion")?.Value, out var min) ? min : 0,
                    Features = FindElement(productElement, "Features", "features")?.Value ?? string.Empty,
                    LatestVersion = FindElement(productElement, "LatestVersion", "latestVersion")?.Value ?? string.Empty,
                    LatestVersionUrl = FindElement(productElement, "LatestVersionUrl", "latestVersionUrl")?.Value ?? string.Empty,
                    LatestVersionNotes = FindElement(productElement, "LatestVersionNotes", "latestVersionNotes")?.Value ?? string.Empty,
                    ProductData = FindElement(productElement, "ProductData", "productData")?.Value ?? string.Empty
                };
                // The date is parsed with the current culture. When the node is missing or does
                // not parse, ReleaseDate keeps whatever QlmProductInfo starts with.
                var releaseDateNode = FindElement(productElement, "ReleaseDate", "releaseDate");
                if (releaseDateNode != null && DateTime.TryParse(releaseDateNode.Value, out var releaseDate))
                    info.ReleaseDate = releaseDate;
                return info;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Uses the user-account parser, which keeps only the first node of dataSet and
        /// HTML-decodes it.
        /// </summary>
        public static string DownloadUserAccounts(this QlmLicense instance, string webServiceUrl, string eRequestData, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "DownloadUserAccounts",
                ("eRequestData", eRequestData));
            // The parser's result fragment replaces the raw reply before it is returned.
            ParseDownloadUserAccountsResponse(result, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// Posts the user value and returns the raw reply.
        /// </summary>
        public static string GetVendorID(this QlmLicense instance, string webServiceUrl, string user)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "GetVendorID",
                ("user", user));
        }

        /// <summary>
        /// Reads an element named Value as the vendor ID, with ParseStringResponse's ZenvoTor-first
        /// rule for result.
        /// </summary>
        public static bool ParseGetVendorIDResponse(string response, out string vendorID, out string result)
        {
            return ParseStringResponse(response, "Value", out vendorID, out result);
        }

        /// <summary>
        /// Posts eOrder and returns the raw reply; ParseGetActivationKeyResponse reads the key from
        /// it.
        /// </summary>
        public static string GetActivationKeyFromOrder(this QlmLicense instance, string webServiceUrl, string eOrder)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "GetActivationKeyFromOrder",
                ("eOrder", eOrder));
        }

        /// <summary>
        /// Takes the key from the Value element, with empty as the default.
        /// </summary>
        public static bool ParseGetActivationKeyResponse(string response, out string activationKey, out string result)
        {
            return ParseStringResponse(response, "Value", out activationKey, out result);
        }

        /// <summary>
        /// Posts eUserData and returns the raw reply.
        /// </summary>
        public static string GetActivationKeyFromUserData(this QlmLicense instance, string webServiceUrl, string eUserData)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "GetActivationKeyFromUserData",
                ("eUserData", eUserData));
        }

        /// <summary>
        /// Posts eLegacyKey and returns the raw reply.
        /// </summary>
        public static string GetActivationKeyFromLegacyKey(this QlmLicense instance, string webServiceUrl, string eLegacyKey)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "GetActivationKeyFromLegacyKey",
                ("eLegacyKey", eLegacyKey));
        }

        /// <summary>
        /// Posts the method name to check and returns the raw reply.
        /// </summary>
        public static string UsesAdminEncryption(this QlmLicense instance, string webServiceUrl, string eMethodName)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UsesAdminEncryption",
                ("eMethodName", eMethodName));
        }

        /// <summary>
        /// Handles the reply like GetUserGroup: dataSet is filled when a payload is present and the
        /// result fragment is returned.
        /// </summary>
        public static string DownloadECommerceProviders(this QlmLicense instance, string webServiceUrl, string eRequest, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "DownloadECommerceProviders",
                ("eRequest", eRequest));
            ParseDataSetResponse(result, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// Posts the providers XML and returns the raw reply.
        /// </summary>
        public static string UploadECommerceProviders(this QlmLicense instance, string webServiceUrl, string eProvidersXml)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UploadECommerceProviders",
                ("eProvidersXml", eProvidersXml));
        }

        /// <summary>
        /// featureOperator is forwarded as given, and the reply passes through
        /// ParseDataSetResponse.
        /// </summary>
        public static string GetDataSetFromFeatures(
            this QlmLicense instance,
            string webServiceUrl,
            string eFeatures,
            string licenseInfoXml,
            string featureOperator,
            ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetDataSetFromFeatures",
                ("eFeatures", eFeatures),
                ("licenseInfoXml", licenseInfoXml),
                ("featureOperator", featureOperator));
            ParseDataSetResponse(result, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// Posts the table and filter; dataSet may receive outer XML or text depending on the
        /// reply's element names.
        /// </summary>
        public static string GetDataSet(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetDataSet",
                ("eTable", eTable),
                ("filter", filter));
            ParseDataSetResponse(result, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// Adds maxRecords to GetDataSet's request.
        /// </summary>
        public static string GetDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetDataSetEx",
                ("eTable", eTable),
                ("filter", filter),
                ("maxRecords", maxRecords));
            ParseDataSetResponse(result, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// Adds distinctFieldValue and uniqueIDField to GetDataSetEx's request.
        /// </summary>
        public static string GetDataSetEx2(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetDataSetEx2",
                ("eTable", eTable),
                ("filter", filter),
                ("maxRecords", maxRecords),
                ("distinctFieldValue", distinctFieldValue),
                ("uniqueIDField", uniqueIDField));
            ParseDataSetResponse(result, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// Decodes the CompressedDataSet element and re-encodes it as base64 for dataSet, which
        /// normalises the text by dropping whitespace. dataSet stays untouched when the payload is
        /// missing or not valid base64.
        /// </summary>
        public static string GetCompressedDataSet(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetCompressedDataSet",
                ("eTable", eTable),
                ("filter", filter));
            // ParseBytesResponse runs before the null test, so result is already the fragment even
            // when bytes is null.
            if (ParseBytesResponse(result, "CompressedDataSet", out var bytes, out result) && bytes != null)
            {
                dataSet = Convert.ToBase64String(bytes);
            }
            return result;
        }

        /// <summary>
        /// compressedDataSet is null when the reply has no decodable payload.
        /// </summary>
        public static string GetCompressedDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, out byte[] compressedDataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetCompressedDataSetEx",
                ("eTable", eTable),
                ("filter", filter),
                ("maxRecords", maxRecords));
            ParseCompressedDataSetResponse(result, out compressedDataSet, out result);
            return result;
        }

        /// <summary>
        /// Posts and parses the same way as GetCompressedDataSetEx, under the GetTableDataForBackup
        /// operation.
        /// </summary>
        public static string GetTableDataForBackup(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, out byte[] compressedDataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetTableDataForBackup",
                ("eTable", eTable),
                ("filter", filter),
                ("maxRecords", maxRecords));
            ParseCompressedDataSetResponse(result, out compressedDataSet, out result);
            return result;
        }

        /// <summary>
        /// Uses the standard data-set handling: dataSet is updated only when a payload is present.
        /// </summary>
        public static string GetActivationLog(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetActivationLog",
                ("eActivationKey", eActivationKey));
            ParseDataSetResponse(result, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// Uses the same handling as GetActivationLog.
        /// </summary>
        public static string GetActivatedSystems(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetActivatedSystems",
                ("eActivationKey", eActivationKey));
            ParseDataSetResponse(result, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// Returns the raw reply for ParseGetServerInfoResponse to read.
        /// </summary>
        public static string GetServerInfo(this QlmLicense instance, string webServiceUrl)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "GetServerInfo");
        }

        /// <summary>
        /// Combines ParseServerInfoResponse with a second parse of the same reply for
        /// ProductVersion and the result text. qlmVersion is filled from the DbVersion element.
        /// </summary>
        public static bool ParseGetServerInfoResponse(string response, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate, out string result)
        {
            productVersion = string.Empty;
            result = string.Empty;
            // ret only says whether the reply parsed; when it is false, every output stays at its
            // default.
            var ret = ParseServerInfoResponse(response, out qlmVersion, out productLastUpdate, out affiliatesLastUpdate);
            var root = ParseResponseXml(response);
            if (root != null)
            {
                var node = FindElement(root, "ProductVersion", "productVersion");
                if (node != null)
                    productVersion = node.Value;

                node = FindElement(root, "result", "Result");
                // result is the element's text here, not its outer XML.
                if (node != null)
                    result = node.Value;
            }
            return ret;
        }

        /// <summary>
        /// The refs change only when the reply parses, and then all four are replaced, with empty
        /// or MinValue for any missing element. A partial reply can therefore clear values the
        /// caller passed in.
        /// </summary>
        public static string GetServerInfoEx(this QlmLicense instance, string webServiceUrl, ref string dbVersion, ref string productVersion, ref DateTime dateLastProductUpdate, ref DateTime dateLastAffiliatesUpdate)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetServerInfoEx");
            if (ParseServerInfoExResponse(result, out var dbv, out var pv, out var dlpu, out var dlau))
            {
                dbVersion = dbv;
                productVersion = pv;
                dateLastProductUpdate = dlpu;
                dateLastAffiliatesUpdate = dlau;
            }
            return result;
        }

        /// <summary>
        /// Unlike GetServerInfoEx, each ref changes only when its own element is found, so missing
        /// elements keep the caller's values. The raw reply is returned.
        /// </summary>
        public static string GetServerInfoEx2(
            this QlmLicense instance,
            string webServiceUrl,
            string eClientLicenseKey,
            ref string dbVersion,
            ref string productVersion,
            ref DateTime dateLastProductUpdate,
            ref DateTime dateLastAffiliatesUpdate,
            ref string serverLicenseKey,
            ref string portalLicenseKey,
            ref string webServiceVersion)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetServerInfoEx2",
                ("eClientLicenseKey", eClientLicenseKey));
            var root = ParseResponseXml(result);
            if (root != null)
            {
                var node = FindElement(root, "DbVersion", "dbVersion");
                if (node != null)
                    dbVersion = node.Value;

                node = FindElement(root, "ProductVersion", "productVersion");
                if (node != null)
                    productVersion = node.Value;

                node = FindElement(root, "DateLastProductUpdate", "dateLastProductUpdate");
                // Dates are parsed with the current culture; a string that does not parse leaves
                // the ref unchanged.
                if (node != null && DateTime.TryParse(node.Value, out var dlpu))
                    dateLastProductUpdate = dlpu;

                node = FindElement(root, "DateLastAffiliatesUpdate", "dateLastAffiliatesUpdate");
                if (node != null && DateTime.TryParse(node.Value, out var dlau))
                    dateLastAffiliatesUpdate = dlau;

                // The license-key strings are copied as text.
                node = FindElement(root, "ServerLicenseKey", "serverLicenseKey");
                if (node != null)
                    serverLicenseKey = node.Value;

                node = FindElement(root, "PortalLicenseKey", "portalLicenseKey");
                if (node != null)
                    portalLicenseKey = node.Value;

                node = FindElement(root, "WebServiceVersion", "webServiceVersion");
                if (node != null)
                    webServiceVersion = node.Value;
            }
            return result;
        }

        /// <summary>
        /// Returns nothing itself: the raw reply, possibly empty, is written to serverInfoXml
        /// without parsing.
        /// </summary>
        public static void GetServerInfoEx5(
            this QlmLicense instance,
            string webServiceUrl,
            string eClientLicenseKey,
            ref string serverInfoXml)
        {
            serverInfoXml = CallQlmWebServiceByName(instance, webServiceUrl, "GetServerInfoEx5",
                ("eClientLicenseKey", eClientLicenseKey));
        }

        /// <summary>
        /// Passes the byte array as one value; encoding it is left to the transport.
        /// </summary>
        public static string UpdateDataSet(this QlmLicense instance, string webServiceUrl, string eTable, byte[] compressedDataSet)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UpdateDataSet",
                ("eTable", eTable),
                ("compressedDataSet", compressedDataSet));
        }

        /// <summary>
        /// Adds the append flag to UpdateDataSet's request.
        /// </summary>
        public static string UpdateDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, byte[] compressedDataSet, bool append)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UpdateDataSetEx",
                ("eTable", eTable),
                ("compressedDataSet", compressedDataSet),
                ("append", append));
        }

        /// <summary>
        /// Posts to GetCustomersEmails, with a plural Customers, although the method is
        /// GetCustomerEmails.
        /// </summary>
        public static string GetCustomerEmails(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetCustomersEmails",
                ("eTable", eTable),
                ("filter", filter));
            ParseDataSetResponse(result, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// Sends the same arguments as GetCustomerInfo but to the plural GetCustomersInfo
        /// operation.
        /// </summary>
        public static string GetCustomersInfo(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldOperator, string fieldValue, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetCustomersInfo",
                ("eFieldName", eFieldName),
                ("fieldOperator", fieldOperator),
                ("fieldValue", fieldValue));
            ParseDataSetResponse(result, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// Sends the same arguments as GetCustomersInfo to the singular operation.
        /// </summary>
        public static string GetCustomerInfo(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldOperator, string fieldValue, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetCustomerInfo",
                ("eFieldName", eFieldName),
                ("fieldOperator", fieldOperator),
                ("fieldValue", fieldValue));
            ParseDataSetResponse(result, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// Posts the activation key to GetOrderStatus and returns the raw reply.
        /// </summary>
        public static string GetOrderStatus(this QlmLicense instance, string webServiceUrl, string eActivationKey, out string orderStatus)
        {
            orderStatus = string.Empty;
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetOrderStatus",
                ("eActivationKey", eActivationKey));
            return result;
        }

        /// <summary>
        /// Posts a filter and handles the reply as GetUserGroup does.
        /// </summary>
        public static string GetOrder(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetOrder",
                ("eFilter", eFilter));
            ParseDataSetResponse(result, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// Uses the same pattern as GetOrder, under GetUserData.
        /// </summary>
        public static string GetUserData(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetUserData",
                ("eFilter", eFilter));
            ParseDataSetResponse(result, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// Posts the key and userData and returns the raw reply.
        /// </summary>
        public static string SetUserData(this QlmLicense instance, string webServiceUrl, string eActivationKey, string userData)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "SetUserData",
                ("eActivationKey", eActivationKey),
                ("userData", userData));
        }

        /// <summary>
        /// Also sends computerID, so the request names one activation-log entry.
        /// </summary>
        public static string SetUserDataInActivationLog(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, string userData)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "SetUserDataInActivationLog",
                ("eActivationKey", eActivationKey),
                ("computerID", computerID),
                ("userData", userData));
        }

        /// <summary>
        /// dataSet is updated only when the reply carries a payload.
        /// </summary>
        public static string GetUserDataFromActivationLog(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetUserDataFromActivationLog",
                ("eFilter", eFilter));
            ParseDataSetResponse(result, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// dataSet is replaced whenever the reply parses, even with an empty string when
        /// ProductProperties is absent. It is left alone only for an empty or malformed reply.
        /// </summary>
        public static string GetProductProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetProductProperties",
                ("eActivationKey", eActivationKey));
            if (ParseStringResponse(result, "ProductProperties", out var properties, out result))
            {
                dataSet = properties;
            }
            return result;
        }

        /// <summary>
        /// Posts the key and productProperties and returns the raw reply.
        /// </summary>
        public static string SetProductProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, string productProperties)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "SetProductProperties",
                ("eActivationKey", eActivationKey),
                ("productProperties", productProperties));
        }

        /// <summary>
        /// Posts eFilter and returns the raw reply.
        /// </summary>
        public static string UpgradeProductProperties(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UpgradeProductProperties",
                ("eFilter", eFilter));
        }

        /// <summary>
        /// The three refs go to the parser as out arguments, so they are always overwritten, with
        /// empty strings when the reply lacks them or does not parse. The raw reply is returned and
        /// the parser's result is discarded.
        /// </summary>
        public static string GetLatestVersion(
            this QlmLicense instance,
            string webServiceUrl,
            int productID,
            int majorVersion,
            int minorVersion,
            ref string latestVersion,
            ref string downloadUrl,
            ref string notes)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetLatestVersion",
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion));
            ParseGetLatestVersionResponse(result, out latestVersion, out downloadUrl, out notes, out var _);
            return result;
        }

        /// <summary>
        /// Handles the reply like GetLatestVersion, with the activation and computer keys added to
        /// the request.
        /// </summary>
        public static string GetLatestEligibleVersion(
            this QlmLicense instance,
            string webServiceUrl,
            string activationKey,
            string computerKey,
            int productID,
            int majorVersion,
            int minorVersion,
            ref string latestVersion,
            ref string downloadUrl,
            ref string notes)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetLatestEligibleVersion",
                ("activationKey", activationKey),
                ("computerKey", computerKey),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion));
            ParseGetLatestVersionResponse(result, out latestVersion, out downloadUrl, out notes, out var _);
            return result;
        }

        /// <summary>
        /// Reads three strings and the result text. Everything defaults to empty, and true means
        /// only that the reply parsed.
        /// </summary>
        public static bool ParseGetLatestVersionResponse(string response, out string latestVersion, out string downloadUrl, out string notes, out string result)
        {
            latestVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            result = string.Empty;

            var root = ParseResponseXml(response);
            if (root == null)
                return false;

            var node = FindElement(root, "LatestVersion", "latestVersion");
            if (node != null)
                latestVersion = node.Value;

            node = FindElement(root, "DownloadUrl", "downloadUrl");
            if (node != null)
                downloadUrl = node.Value;

            node = FindElement(root, "Notes", "notes");
            if (node != null)
                notes = node.Value;

            // result is text only, with no ZenvoTor check.
            node = FindElement(root, "result", "Result");
            if (node != null)
                result = node.Value;

            return true;
        }

        /// <summary>
        /// Posts the email and flag and returns the raw reply.
        /// </summary>
        public static string SubscribeToMailList(this QlmLicense instance, string webServiceUrl, string eCustomerEmail, bool includeInMailList)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "SubscribeToMailList",
                ("eCustomerEmail", eCustomerEmail),
                ("includeInMailList", includeInMailList));
        }

        /// <summary>
        /// Posts the affiliates XML with its UTC update date.
        /// </summary>
        public static string UploadAffiliates(this QlmLicense instance, string webServiceUrl, string eAffiliatesXml, DateTime updatedUtcDate)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UploadAffiliates",
                ("eAffiliatesXml", eAffiliatesXml),
                ("updatedUtcDate", updatedUtcDate));
        }

        /// <summary>
        /// Posts the properties XML and returns the raw reply.
        /// </summary>
        public static string UploadComputerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UploadComputerProperties",
                ("ePropertiesXml", ePropertiesXml));
        }

        /// <summary>
        /// Posts the organizations XML with its UTC update date.
        /// </summary>
        public static string UploadOrganizations(this QlmLicense instance, string webServiceUrl, string eOrganizationsXml, DateTime updatedUtcDate)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UploadOrganizations",
                ("eOrganizationsXml", eOrganizationsXml),
                ("updatedUtcDate", updatedUtcDate));
        }

        /// <summary>
        /// Posts the user accounts XML and returns the raw reply.
        /// </summary>
        public static string UploadUserAccounts(this QlmLicense instance, string webServiceUrl, string eUserAccountsXml)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UploadUserAccounts",
                ("eUserAccountsXml", eUserAccountsXml));
        }

        /// <summary>
        /// Posts userAccount and returns the raw reply.
        /// </summary>
        public static string UnlockUserAccount(this QlmLicense instance, string webServiceUrl, string userAccount)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UnlockUserAccount",
                ("userAccount", userAccount));
        }

        /// <summary>
        /// ua may be any object; it is posted as one value beside eUserAccount.
        /// </summary>
        public static string CreateUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount, object ua)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "CreateUserAccount",
                ("eUserAccount", eUserAccount),
                ("ua", ua));
        }

        /// <summary>
        /// Posts the same pair as CreateUserAccount to UpdateUserAccount.
        /// </summary>
        public static string UpdateUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount, object ua)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UpdateUserAccount",
                ("eUserAccount", eUserAccount),
                ("ua", ua));
        }

        /// <summary>
        /// Posts eUserAccount and returns the raw reply.
        /// </summary>
        public static string DeleteUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "DeleteUserAccount",
                ("eUserAccount", eUserAccount));
        }

        /// <summary>
        /// Posts the vendors XML with its UTC update date.
        /// </summary>
        public static string UploadVendors(this QlmLicense instance, string webServiceUrl, string eVendorsXml, DateTime updatedUtcDate)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UploadVendors",
                ("eVendorsXml", eVendorsXml),
                ("updatedUtcDate", updatedUtcDate));
        }

        /// <summary>
        /// dataSet changes only when the reply carries a payload.
        /// </summary>
        public static string GetServerProperties(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetServerProperties",
                ("eFilter", eFilter));
            ParseDataSetResponse(result, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// Updates license information and returns the result fragment. The data set in the reply
        /// is parsed into a local and discarded.
        /// </summary>
        public static string UpdateLicenseInfoEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string xmlData, bool historyTable, string filter)
        {
            // historyTable selects the table name sent to the service, as the SOAP branch does:
            // LicenseKeysHistory when true, LicenseKeys otherwise.
            string tableName = historyTable ? "LicenseKeysHistory" : "LicenseKeys";
            // qlmVersion is a constant in the request, not a caller value.
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "UpdateLicenseInfoEx",
                ("eActivationKey", eActivationKey),
                ("xmlData", xmlData),
                ("tableName", tableName),
                ("filter", filter),
                ("qlmVersion", "6.0.00"));
            string dataSet = string.Empty;
            ParseDataSetResponse(result, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// Sends the same request as UpdateLicenseInfoEx to the Ex2 operation, but returns the
        /// parsed data set through dataSet, which stays empty when the reply has none.
        /// </summary>
        public static string UpdateLicenseInfoEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey, string xmlData, bool historyTable, string filter, out string dataSet)
        {
            dataSet = string.Empty;
            string tableName = historyTable ? "LicenseKeysHistory" : "LicenseKeys";
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "UpdateLicenseInfoEx2",
                ("eActivationKey", eActivationKey),
                ("xmlData", xmlData),
                ("tableName", tableName),
                ("filter", filter),
                ("qlmVersion", "6.0.00"));
            ParseDataSetResponse(result, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// Updates activation-log rows through the UpdateLicenseInfoEx2 operation with tableName
        /// ActivationLog, narrowing the match with a filter built from whichever computer fields
        /// are supplied.
        /// </summary>
        public static string UpdateActivationLogInfo(
            this QlmLicense instance,
            string webServiceUrl,
            string eActivationKey,
            string computerID,
            string computerKey,
            string computerName,
            string xmlData)
        {
            // This builds the filter that the server appends to the key's condition as the SOAP
            // branch does: one " and ..." fragment for each of the computer key, ID and name given,
            // single quotes doubled so that a value stays inside its quotes (O'Neil becomes
            // ComputerID='O''Neil').
            string Part(string column, string value) => string.IsNullOrEmpty(value) ? string.Empty : string.Format(" and ActivationLog.{0}='{1}' ", column, value.Replace("'", "''"));
            // The fragments are joined in key, ID, name order, and null or empty values add
            // nothing. With only computerKey K1 and computerName PC the filter is " and
            // ActivationLog.ComputerKey='K1'  and ActivationLog.ComputerName='PC' ", and with none
            // of the three it is empty.
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "UpdateLicenseInfoEx2",
                ("eActivationKey", eActivationKey),
                ("xmlData", xmlData),
                ("tableName", "ActivationLog"),
                ("filter", Part("ComputerKey", computerKey) + Part("ComputerID", computerID) + Part("ComputerName", computerName)),
                ("qlmVersion", "6.0.00"));
            // The parsed data set is discarded; only the result fragment is returned.
            string dataSet = string.Empty;
            ParseDataSetResponse(result, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// Posts to UpdateLicenseHttp, with the keys named is_currentkey and is_newkey.
        /// </summary>
        public static string UpdateLicenseKey(this QlmLicense instance, string webServiceUrl, string eCurrentKey, string eNewKey)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UpdateLicenseHttp",
                ("is_currentkey", eCurrentKey),
                ("is_newkey", eNewKey));
        }

        /// <summary>
        /// Posts the level as an integer and returns the raw reply.
        /// </summary>
        public static string UpdateLoggingLevel(this QlmLicense instance, string webServiceUrl, int loggingLevel)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UpdateLoggingLevel",
                ("loggingLevel", loggingLevel));
        }

        /// <summary>
        /// Posts the order ID and status and returns the raw reply.
        /// </summary>
        public static string UpdateOrderStatus(this QlmLicense instance, string webServiceUrl, string eOrderID, int orderStatus)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UpdateOrderStatus",
                ("eOrderID", eOrderID),
                ("orderStatus", orderStatus));
        }

        /// <summary>
        /// Posts to UpgradeLicenseEx, the same operation as the UpgradeLicenseEx method; here a
        /// null features array becomes an empty array.
        /// </summary>
        public static string UpgradeLicense(
            this QlmLicense instance,
            string webServiceUrl,
            string eActivationKey,
            int productID,
            int majorVersion,
            int minorVersion,
            string qlmVersion,
            int[] features,
            DateTime dtExpiry,
            int expiryDuration,
            string comment)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UpgradeLicenseEx",
                ("eActivationKey", eActivationKey),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("qlmVersion", qlmVersion),
                ("features", features ?? new int[0]),
                ("dtExpiry", dtExpiry),
                ("expiryDuration", expiryDuration),
                ("comment", comment));
        }

        /// <summary>
        /// features is forwarded as given, null included.
        /// </summary>
        public static string UpgradeLicenseEx(
            this QlmLicense instance,
            string webServiceUrl,
            string eActivationKey,
            int productID,
            int majorVersion,
            int minorVersion,
            string qlmVersion,
            int[] features,
            DateTime dtExpiry,
            int expiryDuration,
            string comment)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UpgradeLicenseEx",
                ("eActivationKey", eActivationKey),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("qlmVersion", qlmVersion),
                ("features", features),
                ("dtExpiry", dtExpiry),
                ("expiryDuration", expiryDuration),
                ("comment", comment));
        }

        /// <summary>
        /// Reads NewActivationKey, using ParseStringResponse's ZenvoTor-first result rule.
        /// </summary>
        public static bool ParseUpgradeLicenseResponse(string response, out string newActivationKey, out string result)
        {
            return ParseStringResponse(response, "NewActivationKey", out newActivationKey, out result);
        }

        /// <summary>
        /// Posts eFilter and returns the raw reply.
        /// </summary>
        public static string CancelMaintenancePlanByFilter(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "CancelMaintenancePlanByFilter",
                ("eFilter", eFilter));
        }

        /// <summary>
        /// extendedInformation is sent as an ExtendedLicenseInformation value, and the reply goes
        /// through ParseDataSetResponse.
        /// </summary>
        public static string GetLicenseKeyInformationEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, ExtendedLicenseInformation extendedInformation, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetLicenseKeyInformationEx",
                ("eActivationKey", eActivationKey),
                ("computerID", computerID),
                ("extendedInformation", extendedInformation));
            ParseDataSetResponse(result, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// Posts the key and computerID and handles the reply like GetActivationLog.
        /// </summary>
        public static string GetActivationLogLicenseInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetActivationLogLicenseInfo",
                ("eActivationKey", eActivationKey),
                ("computerID", computerID));
            ParseDataSetResponse(result, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// renewalDate changes only when a parsable date is found under MaintenancePlanRenewalDate
        /// or one of ParseDateTimeResponse's fallback names. The return is the result text.
        /// </summary>
        public static string GetMaintenancePlanRenewalDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref DateTime renewalDate)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetMaintenancePlanRenewalDate",
                ("eActivationKey", eActivationKey));
            ParseDateTimeResponse(result, "MaintenancePlanRenewalDate", ref renewalDate, out result);
            return result;
        }

        /// <summary>
        /// Handles the reply like GetMaintenancePlanRenewalDate, with the request keyed by computer
        /// key.
        /// </summary>
        public static string GetMaintenancePlanRenewalDateByComputerKey(this QlmLicense instance, string webServiceUrl, string eComputerKey, ref DateTime renewalDate)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetMaintenancePlanRenewalDateByComputerKey",
                ("eComputerKey", eComputerKey));
            ParseDateTimeResponse(result, "MaintenancePlanRenewalDate", ref renewalDate, out result);
            return result;
        }

        /// <summary>
        /// Posts the key and date and returns the raw reply.
        /// </summary>
        public static string SetMaintenancePlanRenewalDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime maintenanceRenewalDate)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "SetMaintenancePlanRenewalDate",
                ("eActivationKey", eActivationKey),
                ("maintenanceRenewalDate", maintenanceRenewalDate));
        }

        /// <summary>
        /// floating and productProperties are forwarded with the new expiry date and quantity.
        /// </summary>
        public static string RenewSubscriptionEx(
            this QlmLicense instance,
            string webServiceUrl,
            string eActivationKey,
            DateTime expiryDate,
            int quantity,
            bool floating,
            string productProperties)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "RenewSubscriptionEx",
                ("eActivationKey", eActivationKey),
                ("expiryDate", expiryDate),
                ("quantity", quantity),
                ("floating", floating),
                ("productProperties", productProperties));
        }

        /// <summary>
        /// Sends the RenewSubscriptionEx arguments plus qlmVersion.
        /// </summary>
        public static string RenewSubscriptionEx2(
            this QlmLicense instance,
            string webServiceUrl,
            string eActivationKey,
            DateTime expiryDate,
            int quantity,
            bool floating,
            string productProperties,
            string qlmVersion)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "RenewSubscriptionEx2",
                ("eActivationKey", eActivationKey),
                ("expiryDate", expiryDate),
                ("quantity", quantity),
                ("floating", floating),
                ("productProperties", productProperties),
                ("qlmVersion", qlmVersion));
        }

        /// <summary>
        /// Posts the key and renewal date and returns the raw reply.
        /// </summary>
        public static string RenewMaintenancePlanEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime renewalDate)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "RenewMaintenancePlanEx",
                ("eActivationKey", eActivationKey),
                ("renewalDate", renewalDate));
        }

        /// <summary>
        /// Posts the activation key under eActivationKey although the parameter is named
        /// activationKey, and returns the raw reply.
        /// </summary>
        public static string IsIllegalComputer(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "IsIllegalComputer",
                ("eActivationKey", activationKey),
                ("computerKey", computerKey),
                ("computerID", computerID),
                ("computerName", computerName),
                ("qlmVersion", qlmVersion));
            return result;
        }

        /// <summary>
        /// Adds the autoActivate flag to IsIllegalComputer's request.
        /// </summary>
        public static string IsIllegalComputerEx(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "IsIllegalComputerEx",
                ("eActivationKey", activationKey),
                ("computerKey", computerKey),
                ("computerID", computerID),
                ("computerName", computerName),
                ("qlmVersion", qlmVersion),
                ("autoActivate", autoActivate));
            return result;
        }

        /// <summary>
        /// computerType is posted as an EComputerType enum value; how it is encoded is left to the
        /// transport.
        /// </summary>
        public static string IsIllegalComputerEx2(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, EComputerType computerType)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "IsIllegalComputerEx2",
                ("eActivationKey", activationKey),
                ("computerKey", computerKey),
                ("computerID", computerID),
                ("computerName", computerName),
                ("qlmVersion", qlmVersion),
                ("autoActivate", autoActivate),
                ("computerType", computerType));
            return result;
        }

        /// <summary>
        /// computerType is a plain int here, and applicationVersion is added.
        /// </summary>
        public static string IsIllegalComputerEx3(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, int computerType, string applicationVersion)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "IsIllegalComputerEx3",
                ("eActivationKey", eActivationKey),
                ("computerKey", computerKey),
                ("computerID", computerID),
                ("computerName", computerName),
                ("qlmVersion", qlmVersion),
                ("autoActivate", autoActivate),
                ("computerType", computerType),
                ("applicationVersion", applicationVersion));
            return result;
        }

        /// <summary>
        /// Posts the two counts, the filter and affiliateID, and returns the raw reply.
        /// </summary>
        public static string GetDashboardInfoEx2(this QlmLicense instance, string webServiceUrl, int recentOrders, int upcomingRenewals, string filter, string affiliateID)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "GetDashboardInfoEx2",
                ("recentOrders", recentOrders),
                ("upcomingRenewals", upcomingRenewals),
                ("filter", filter),
                ("affiliateID", affiliateID));
        }

        /// <summary>
        /// Copies four identifying strings from a license element into a new LicenseInfo. A null
        /// node gives null, and missing children leave the matching properties as LicenseInfo sets
        /// them.
        /// </summary>
        static ILicenseInfo ParseLicenseInfoNode(System.Xml.Linq.XElement node)
        {
            if (node == null)
                return null;
            var licenseInfo = new LicenseInfo();
            // FindElement also searches the node's descendants, so a deeper element with the same
            // name can be picked up.
            var child = FindElement(node, "ActivationKey", "activationKey");
            if (child != null)
                licenseInfo.ActivationKey = child.Value;

            child = FindElement(node, "ComputerKey", "computerKey");
            if (child != null)
                licenseInfo.ComputerKey = child.Value;

            child = FindElement(node, "ComputerID", "computerID");
            if (child != null)
                licenseInfo.ComputerID = child.Value;

            child = FindElement(node, "ComputerName", "computerName");
            if (child != null)
                licenseInfo.ComputerName = child.Value;

            return licenseInfo;
        }

        /// <summary>
        /// Posts the byte array as one value beside eVersion.
        /// </summary>
        public static string UploadEmailTemplates(this QlmLicense instance, string webServiceUrl, string eVersion, byte[] emailTemplates)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UploadEmailTemplates",
                ("eVersion", eVersion),
                ("emailTemplates", emailTemplates));
        }

        /// <summary>
        /// emailTemplates is passed to an out parameter, so it is always replaced: with the decoded
        /// bytes, or with null when the payload is absent or not valid base64.
        /// </summary>
        public static string DownloadEmailTemplates(this QlmLicense instance, string webServiceUrl, string eVersion, ref byte[] emailTemplates)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "DownloadEmailTemplates",
                ("eVersion", eVersion));
            ParseBytesResponse(result, "EmailTemplates", out emailTemplates, out result);
            return result;
        }

        /// <summary>
        /// emailTemplatesNames is always overwritten, with empty when the element is missing.
        /// </summary>
        public static string DownloadEmailTemplatesNames(this QlmLicense instance, string webServiceUrl, string eVersion, ref string emailTemplatesNames)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "DownloadEmailTemplatesNames",
                ("eVersion", eVersion));
            ParseStringResponse(result, "EmailTemplatesNames", out emailTemplatesNames, out result);
            return result;
        }

        /// <summary>
        /// Posts the address, template name and key and returns the raw reply.
        /// </summary>
        public static string SendMail(this QlmLicense instance, string webServiceUrl, string eEmail, string emailTemplateName, string activationKey)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "SendMail",
                ("eEmail", eEmail),
                ("emailTemplateName", emailTemplateName),
                ("activationKey", activationKey));
        }

        /// <summary>
        /// Posts eUserName and returns the raw reply.
        /// </summary>
        public static string MobileAppResetSessions(this QlmLicense instance, string webServiceUrl, string eUserName)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "MobileAppResetSessions",
                ("eUserName", eUserName));
        }

        /// <summary>
        /// repairOptions is posted as an integer.
        /// </summary>
        public static string UpgradeDatabaseEx(this QlmLicense instance, string webServiceUrl, string qlmVersion, int repairOptions)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UpgradeDatabaseEx",
                ("qlmVersion", qlmVersion),
                ("repairOptions", repairOptions));
        }

        /// <summary>
        /// Posts eFilter and returns the raw reply.
        /// </summary>
        public static string DeleteActivationAttempts(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "DeleteActivationAttempts",
                ("eFilter", eFilter));
        }

        /// <summary>
        /// Posts a single eID and returns the raw reply.
        /// </summary>
        public static string DeleteActivationAttempt(this QlmLicense instance, string webServiceUrl, string eID)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "DeleteActivationAttempt",
                ("eID", eID));
        }

        /// <summary>
        /// Posts eFilter and returns the raw reply.
        /// </summary>
        public static string DeleteEvents(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "DeleteEvents",
                ("eFilter", eFilter));
        }

        /// <summary>
        /// Posts eFilter and returns the raw reply.
        /// </summary>
        public static string DeleteAuditTrail(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "DeleteAuditTrail",
                ("eFilter", eFilter));
        }

        /// <summary>
        /// Posts the category, description, owner and eventID and returns the raw reply.
        /// </summary>
        public static string LogToAuditTrail(
            this QlmLicense instance,
            string webServiceUrl,
            string eEventCategory,
            string eventDescription,
            string eventOwner,
            int eventID)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "LogToAuditTrail",
                ("eEventCategory", eEventCategory),
                ("eventDescription", eventDescription),
                ("eventOwner", eventOwner),
                ("eventID", eventID));
        }

        /// <summary>
        /// Sends no arguments and returns the raw reply.
        /// </summary>
        public static string ValidateDbConnection(this QlmLicense instance, string webServiceUrl)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "ValidateDbConnection");
        }

        /// <summary>
        /// Sends no arguments and returns the raw reply.
        /// </summary>
        public static string ValidateProductsXml(this QlmLicense instance, string webServiceUrl)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "ValidateProductsXml");
        }

        /// <summary>
        /// Posts both key values as given and returns the raw reply.
        /// </summary>
        public static string ValidateEncryption(this QlmLicense instance, string webServiceUrl, string eCommunicationEncryptionKey, string eAdminEncryptionKey)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "ValidateEncryption",
                ("eCommunicationEncryptionKey", eCommunicationEncryptionKey),
                ("eAdminEncryptionKey", eAdminEncryptionKey));
        }

        /// <summary>
        /// numberOfPortalCALs is always overwritten: 0 for a missing, non-integer or unparsable
        /// reply. The returned string is the result fragment.
        /// </summary>
        public static string GetNumberOfPortalCALs(this QlmLicense instance, string webServiceUrl, string eRequestor, ref int numberOfPortalCALs)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetNumberOfPortalCALs",
                ("eRequestor", eRequestor));
            ParseIntResponse(result, "NumberOfPortalCALs", out numberOfPortalCALs, out result);
            return result;
        }

        /// <summary>
        /// Posts the key and returns the raw reply.
        /// </summary>
        public static string ReleasePortalLicenseKey(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "ReleasePortalLicenseKey",
                ("ePortalLicenseKey", ePortalLicenseKey));
        }

        /// <summary>
        /// Posts the same argument as ReleasePortalLicenseKey to a different operation.
        /// </summary>
        public static string ReleasePortalCAL(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "ReleasePortalCAL",
                ("ePortalLicenseKey", ePortalLicenseKey));
        }

        /// <summary>
        /// Posts the key and returns the raw reply.
        /// </summary>
        public static string ActivatePortalLicenseKey(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "ActivatePortalLicenseKey",
                ("ePortalLicenseKey", ePortalLicenseKey));
        }

        /// <summary>
        /// Posts ePortalLicenseKeys as one string.
        /// </summary>
        public static string ActivatePortalCALs(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKeys)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "ActivatePortalCALs",
                ("ePortalLicenseKeys", ePortalLicenseKeys));
        }

        /// <summary>
        /// Posts the extension name, product version numbers and publicKey with the license key.
        /// </summary>
        public static string ActivateExtensionLicense(this QlmLicense instance, string webServiceUrl, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "ActivateExtensionLicense",
                ("eLicenseKey", eLicenseKey),
                ("extensionName", extensionName),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("publicKey", publicKey));
        }

        /// <summary>
        /// Sends the same arguments as ActivateExtensionLicense, posted to
        /// ValidateExtensionLicense.
        /// </summary>
        public static string ValidateExtensionLicense(this QlmLicense instance, string webServiceUrl, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "ValidateExtensionLicense",
                ("eLicenseKey", eLicenseKey),
                ("extensionName", extensionName),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("publicKey", publicKey));
        }

        /// <summary>
        /// Posts the template name, category and license XML.
        /// </summary>
        public static string AddLicenseSettingsTemplate(
            this QlmLicense instance,
            string webServiceUrl,
            string eTemplateName,
            string templateCategory,
            string licenseInfoXml)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "AddLicenseSettingsTemplate",
                ("eTemplateName", eTemplateName),
                ("templateCategory", templateCategory),
                ("licenseInfoXml", licenseInfoXml));
        }

        /// <summary>
        /// Adds templateID to the add request's fields.
        /// </summary>
        public static string UpdateLicenseSettingsTemplate(
            this QlmLicense instance,
            string webServiceUrl,
            string eTemplateName,
            int templateID,
            string templateCategory,
            string licenseInfoXml)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UpdateLicenseSettingsTemplate",
                ("eTemplateName", eTemplateName),
                ("templateID", templateID),
                ("templateCategory", templateCategory),
                ("licenseInfoXml", licenseInfoXml));
        }

        /// <summary>
        /// Posts both the name and templateID.
        /// </summary>
        public static string DeleteLicenseSettingsTemplate(this QlmLicense instance, string webServiceUrl, string eTemplateName, int templateID)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "DeleteLicenseSettingsTemplate",
                ("eTemplateName", eTemplateName),
                ("templateID", templateID));
        }

        /// <summary>
        /// Sends no arguments and returns the raw reply.
        /// </summary>
        public static string ValidateQlmDll(this QlmLicense instance, string webServiceUrl)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "ValidateQlmDll");
        }

        /// <summary>
        /// Posts the search and the two periods and returns the raw reply.
        /// </summary>
        public static string GetDashboardInfoEx(this QlmLicense instance, string webServiceUrl, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod, string affiliateID)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "GetDashboardInfoEx",
                ("eCustomSearch", eCustomSearch),
                ("recentOrdersPeriod", recentOrdersPeriod),
                ("upcomingRenewalsPeriod", upcomingRenewalsPeriod),
                ("affiliateID", affiliateID));
        }

        /// <summary>
        /// Posts the key and both computer identifiers and returns the raw reply.
        /// </summary>
        public static string GetDashboardLicenseInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerKey, string computerID)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "GetDashboardLicenseInfo",
                ("eActivationKey", eActivationKey),
                ("computerKey", computerKey),
                ("computerID", computerID));
        }

        /// <summary>
        /// type and eventID are posted as integers beside the text fields.
        /// </summary>
        public static string RemoteLogEvent(this QlmLicense instance, string webServiceUrl, string eSource, int eventID, int type, string category, string details)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "RemoteLogEvent",
                ("eSource", eSource),
                ("eventID", eventID),
                ("type", type),
                ("category", category),
                ("details", details));
        }

        /// <summary>
        /// location changes only when one of the four names is found; the raw reply is returned.
        /// </summary>
        public static string GetFloatingLicenseLocation(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string location)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetFloatingLicenseLocation",
                ("eActivationKey", eActivationKey));
            var root = ParseResponseXml(result);
            if (root != null)
            {
                var node = FindElement(root, "FloatingLicenseLocation", "floatingLicenseLocation", "Location", "location");
                if (node != null)
                    location = node.Value;
            }
            return result;
        }

        /// <summary>
        /// Posts the key and location and returns the raw reply.
        /// </summary>
        public static string SetFloatingLicenseLocation(this QlmLicense instance, string webServiceUrl, string eActivationKey, string location)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "SetFloatingLicenseLocation",
                ("eActivationKey", eActivationKey),
                ("location", location));
        }

        /// <summary>
        /// value is always overwritten, with empty when the Value element is missing.
        /// </summary>
        public static string GetServerPropertyEx(this QlmLicense instance, string webServiceUrl, string eProperty, string category, ref string value)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetServerPropertyEx",
                ("eProperty", eProperty),
                ("category", category));
            ParseStringResponse(result, "Value", out value, out result);
            return result;
        }

        /// <summary>
        /// dataSet changes only when the reply carries a payload.
        /// </summary>
        public static string DownloadServerProperties(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "DownloadServerProperties",
                ("eFilter", eFilter));
            ParseDataSetResponse(result, ref dataSet, out result);
            return result;
        }

        /// <summary>
        /// ParseDateTimeResponse also accepts MaintenanceRenewalDate, so a reply carrying only that
        /// element sets subscriptionExpiryDate too.
        /// </summary>
        public static string GetSubscriptionExpiryDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, string eComputerKey, ref DateTime subscriptionExpiryDate)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetSubscriptionExpiryDate",
                ("eActivationKey", eActivationKey),
                ("eComputerKey", eComputerKey));
            ParseDateTimeResponse(result, "SubscriptionExpiryDate", ref subscriptionExpiryDate, out result);
            return result;
        }

        /// <summary>
        /// Posts the properties XML and returns the raw reply.
        /// </summary>
        public static string UploadServerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UploadServerProperties",
                ("ePropertiesXml", ePropertiesXml));
        }

        /// <summary>
        /// Sends the same single argument to the Ex operation.
        /// </summary>
        public static string UploadServerPropertiesEx(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UploadServerPropertiesEx",
                ("ePropertiesXml", ePropertiesXml));
        }

        /// <summary>
        /// Posts the properties XML and returns the raw reply.
        /// </summary>
        public static string SetServerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "SetServerProperties",
                ("ePropertiesXml", ePropertiesXml));
        }

        /// <summary>
        /// Posts one name, category and value.
        /// </summary>
        public static string SetServerProperty(this QlmLicense instance, string webServiceUrl, string ePropertyName, string propertyCategory, string value)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "SetServerProperty",
                ("ePropertyName", ePropertyName),
                ("propertyCategory", propertyCategory),
                ("value", value));
        }

        /// <summary>
        /// Forwards the selection flags and the date range; simulate is passed through as a
        /// boolean.
        /// </summary>
        public static string ArchiveLicenses(
            this QlmLicense instance,
            string webServiceUrl,
            string eActivationKeys,
            bool revoked,
            bool expiredTrials,
            int expiredDays,
            DateTime from,
            DateTime to,
            bool simulate)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "ArchiveLicenses",
                ("eActivationKeys", eActivationKeys),
                ("revoked", revoked),
                ("expiredTrials", expiredTrials),
                ("expiredDays", expiredDays),
                ("from", from),
                ("to", to),
                ("simulate", simulate));
        }

        /// <summary>
        /// Posts the key list as one string and returns the raw reply.
        /// </summary>
        public static string UnarchiveLicenses(this QlmLicense instance, string webServiceUrl, string eActivationKeys)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "UnarchiveLicenses",
                ("eActivationKeys", eActivationKeys));
        }

        /// <summary>
        /// The array is replaced only when the reply parses. A reply with no GenericEmailProviders
        /// element yields an empty array, while a malformed reply keeps the caller's array.
        /// </summary>
        public static string GetGenericEmailProviders(this QlmLicense instance, string webServiceUrl, ref string[] genericEmailProviders)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetGenericEmailProviders");
            if (ParseStringCollectionResponse(result, "GenericEmailProviders", out var collection, out result))
            {
                genericEmailProviders = new string[collection.Count];
                collection.CopyTo(genericEmailProviders, 0);
            }
            return result;
        }

        /// <summary>
        /// Handles the reply like GetGenericEmailProviders, with BannedEmailProviders as the
        /// element.
        /// </summary>
        public static string GetBannedEmailProviders(this QlmLicense instance, string webServiceUrl, ref string[] bannedEmailProviders)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetBannedEmailProviders");
            if (ParseStringCollectionResponse(result, "BannedEmailProviders", out var collection, out result))
            {
                bannedEmailProviders = new string[collection.Count];
                collection.CopyTo(bannedEmailProviders, 0);
            }
            return result;
        }

        /// <summary>
        /// The count changes only when the element holds an int; the raw reply is returned.
        /// </summary>
        public static string GetNonInstalledOrdersCountEx(this QlmLicense instance, string webServiceUrl, string eFilter, ref int nonInstalledOrdersCount)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetNonInstalledOrdersCountEx",
                ("eFilter", eFilter));
            var root = ParseResponseXml(result);
            if (root != null)
            {
                var node = FindElement(root, "NonInstalledOrdersCount", "nonInstalledOrdersCount");
                if (node != null && int.TryParse(node.Value, out var count))
                {
                    nonInstalledOrdersCount = count;
                }
            }
            return result;
        }

        /// <summary>
        /// Handles the reply like GetNonInstalledOrdersCountEx; licenseModel and the date bounds
        /// are posted instead of a filter.
        /// </summary>
        public static string GetNonInstalledOrdersCount(this QlmLicense instance, string webServiceUrl, int licenseModel, DateTime minDate, DateTime maxDate, ref int nonInstalledOrdersCount)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "GetNonInstalledOrdersCount",
                ("licenseModel", licenseModel),
                ("minDate", minDate),
                ("maxDate", maxDate));
            var root = ParseResponseXml(result);
            if (root != null)
            {
                var node = FindElement(root, "NonInstalledOrdersCount", "nonInstalledOrdersCount");
                if (node != null && int.TryParse(node.Value, out var count))
                {
                    nonInstalledOrdersCount = count;
                }
            }
            return result;
        }

        /// <summary>
        /// Posts the key, computerID and offline expiry date and returns the raw reply.
        /// </summary>
        public static string CheckOutForOfflineUsage(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, DateTime offlineExpiryDate)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "CheckOutForOfflineUsage",
                ("eActivationKey", eActivationKey),
                ("computerID", computerID),
                ("offlineExpiryDate", offlineExpiryDate));
        }

        /// <summary>
        /// Posts userName and ePassword and returns the raw reply.
        /// </summary>
        public static string LogIn(this QlmLicense instance, string webServiceUrl, string userName, string ePassword)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "LogIn",
                ("userName", userName),
                ("ePassword", ePassword));
        }

        /// <summary>
        /// sessionToken keeps its value unless the reply carries one of the four token names; the
        /// raw reply is returned.
        /// </summary>
        public static string MobileAppLogin(this QlmLicense instance, string webServiceUrl, string userName, string ePassword, string deviceId, string deviceName, bool forceLogin, ref string sessionToken)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "MobileAppLogin",
                ("userName", userName),
                ("ePassword", ePassword),
                ("deviceId", deviceId),
                ("deviceName", deviceName),
                ("forceLogin", forceLogin));
            var root = ParseResponseXml(result);
            if (root != null)
            {
                var node = FindElement(root, "SessionToken", "sessionToken", "Token", "token");
                if (node != null)
                {
                    sessionToken = node.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Handles the token like MobileAppLogin, without the forceLogin flag.
        /// </summary>
        public static string MobileAppVerifySessionEx(this QlmLicense instance, string webServiceUrl, string userName, string ePassword, string deviceId, string deviceName, ref string sessionToken)
        {
            string result = CallQlmWebServiceByName(instance, webServiceUrl, "MobileAppVerifySessionEx",
                ("userName", userName),
                ("ePassword", ePassword),
                ("deviceId", deviceId),
                ("deviceName", deviceName));
            var root = ParseResponseXml(result);
            if (root != null)
            {
                var node = FindElement(root, "SessionToken", "sessionToken", "Token", "token");
                if (node != null)
                {
                    sessionToken = node.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Posts the user, device and token and returns the raw reply.
        /// </summary>
        public static string MobileAppLogout(this QlmLicense instance, string webServiceUrl, string eUserName, string deviceId, string sessionToken)
        {
            return CallQlmWebServiceByName(instance, webServiceUrl, "MobileAppLogout",
                ("eUserName", eUserName),
                ("deviceId", deviceId),
                ("sessionToken", sessionToken));
        }

        /// <summary>
        /// Calls the transport directly, with the GetDataSetSchema operation name and a single eSql
        /// value.
        /// </summary>
        internal static string GetDataSetSchemaBySql(this QlmLicense instance, string webServiceUrl, string eSql, ref string dataSet)
        {
            var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { { "eSql", eSql } };

            var task = WebServiceTransport.InvokeAsync(instance, webServiceUrl, null, "GetDataSetSchema", values, CancellationToken.None);
            var r = task.GetAwaiter().GetResult();

            // An empty reply is returned unchanged. A non-empty one is replaced by its result
            // fragment, which is empty if the text is not XML, because the out argument is cleared
            // before parsing.
            if(!string.IsNullOrEmpty(r))
            {
                ParseDataSetResponse(r, ref dataSet, out r);
            }

            return r;
        }

        /// <summary>
        /// Maps a table or query name to a schema operation and requests it with no arguments.
        /// </summary>
        internal static string GetSchemaForTable(this QlmLicense instance, string webServiceUrl, string tableName, ref string dataSet)
        {
            var r = string.Empty;
            var elementName = string.Empty;
            // Matching is exact and case-sensitive. Any name not listed leaves elementName empty,
            // and that empty string is then sent as the operation name.
            switch (tableName)
            {
                case "qryLicenseInfo":
                case "LicenseKeys":
                case "<Default>":
                    elementName = "GetLicenseInfoSchema";
                    break;
                case "qryCustomerInfo":
                case "Customers":
                    elementName = "GetCustomersSchema";
                    break;
                case "qryActivationAttempts":
                case "ActivationAttempts":
                    elementName = "GetActivationAttemptsSchema";
                    break;
                case "qryAnalyticsInstalls":
                case "AnalyticsInstalls":
                    elementName = "GetAnalyticsInstallsSchema";
                    break;
                case "AuditTrail":
                    elementName = "GetAuditTrailSchema";
                    break;
                case "qryLicenseHistoryInfo":
                case "LicenseHistory":
                    elementName = "GetLicenseHistoryInfoSchema";
                    break;
                case "qryIllegalComputers":
                case "IllegalComputers":
                    elementName = "GetIllegalComputersSchema";
                    break;
                case "qryActivationLog":
                case "ActivationLog":
                    elementName = "GetActivationLogSchema";
                    break;
            }

            // Schema requests carry no arguments, so the dictionary stays empty.
            var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            var task = WebServiceTransport.InvokeAsync(instance, webServiceUrl, null, elementName, values, CancellationToken.None);
            r = task.GetAwaiter().GetResult();

            // Handles the reply like GetDataSetSchemaBySql: empty stays empty, and otherwise only
            // the result fragment is returned.
            if(!string.IsNullOrEmpty(r))
            {
                ParseDataSetResponse(r, ref dataSet, out r);
            }

            return r;
        }

        /// <summary>
        /// Returns the inner content of the first dataSet element anywhere in the XML, or empty for
        /// null, empty or malformed input.
        /// </summary>
        static string ExtractDataSetContent(string xml)
        {
            var dataSet = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(xml))
                    return dataSet;

                var doc = new System.Xml.XmlDocument();
                // With no resolver, external entities and DTD references in the input are not
                // fetched while loading.
                doc.XmlResolver = null;
                doc.LoadXml(xml);

                // The XPath //dataSet matches only that exact name with no namespace; unlike
                // FindElement, it does not try DataSet.
                var node = doc.SelectSingleNode("//dataSet");
                if (node != null)
                {
                    // InnerXml keeps child markup but not the dataSet tag itself. Text content
                    // comes back escaped, so "<a/>" stored as text appears as "&lt;a/&gt;".
                    dataSet = node.InnerXml;
                    if (string.IsNullOrEmpty(dataSet))
                        dataSet = node.InnerText;
                }
            }
            catch
            {
            }

            return dataSet;
        }

        /// <summary>
        /// Posts eActivationKey to CancelMaintenancePlan and returns the raw reply.
        /// </summary>
        internal static string CancelMaintenancePlanRequest(this QlmLicense instance, string webServiceUrl, string eActivationKey)
        {
            var postValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { { "eActivationKey", eActivationKey } };

            var task = WebServiceTransport.InvokeAsync(instance, webServiceUrl, null, "CancelMaintenancePlan", postValues, CancellationToken.None);
            var ret = task.GetAwaiter().GetResult();

            return ret;
        }

        /// <summary>
        /// Posts the field selector and the enable flag to EnableGeneric and returns the raw reply.
        /// </summary>
        internal static string EnableGenericRequest(this QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, bool enable)
        {
            var postValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { { "fieldName", fieldName }, { "eFieldValue", eFieldValue }, { "enable", enable } };

            var task = WebServiceTransport.InvokeAsync(instance, webServiceUrl, null, "EnableGeneric", postValues, CancellationToken.None);
            var ret = task.GetAwaiter().GetResult();

            return ret;
        }
    }
}
