/*
 * Wraps each named remote operation as one blocking call and reads fields back out of the XML
 * reply. Each extension method turns its arguments into (name, value) pairs. InvokeServiceMethod
 * copies those pairs into a dictionary whose keys ignore case, passes it with the operation name
 * and the QlmLicense instance to TransportGateway.SendViaTransportAsync, and waits for the string
 * reply. Methods that return data then pass the reply to a Parse helper. Each helper parses the
 * reply with XDocument and finds elements through GetDescendantByLocalName, which accepts several
 * spellings at any depth. Most wrappers with ref outputs return what the parser extracts as the
 * result in place of the reply, so an empty or malformed reply comes back as an empty string,
 * while a few return the raw reply. A few internal methods build the dictionary themselves and
 * call the transport directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    /// <summary>
    /// QLM License Web Service Extension Methods
    /// Provides extension methods for QlmLicense class to call QLM Web Service methods
    /// </summary>
    public static class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Send path for every extension wrapper in this class. The pairs go into a dictionary
        /// whose keys ignore case, so "productID" and "productId" are the same key and the later
        /// pair would replace the earlier one. The caller is blocked until the transport's task
        /// completes. GetAwaiter().GetResult() rethrows a transport exception as itself rather than
        /// wrapped in an AggregateException. A call with no pairs, such as Ping, sends an empty
        /// dictionary.
        /// </summary>
        private static string InvokeServiceMethod(
            this QlmLicense instance,
            string url,
            string methodName,
            params (string name, object value)[] args)
        {
            var inputParams = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var (name, value) in args)
            {
                // The indexer is used rather than Add, so a repeated name overwrites the earlier
                // value instead of throwing.
                inputParams[name] = value;
            }

            // CancellationToken.None means no cancellation is requested from this side; the wait
            // ends only when the transport's task finishes or fails.
            return TransportGateway.SendViaTransportAsync(instance, url, methodName, inputParams, CancellationToken.None).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Turns the raw reply into the document's root element, or null for a null, empty or
        /// malformed reply. Every Parse helper treats that null as its only failure case. It
        /// returns the root itself, so later name searches start at the outermost element rather
        /// than at its first child.
        /// </summary>
        private static XElement GetFirstResponseElement(string response)
        {
            if (string.IsNullOrEmpty(response))
            {
                return null;
            }

            // Any parse exception is swallowed here, so callers cannot tell a truncated reply from
            // an empty one.
            try
            {
                var doc = XDocument.Parse(response);
                return doc.Root;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Finds the first element that matches any of the given names, trying the names in order.
        /// For each name it checks a direct child, then any descendant in document order, then the
        /// same two steps with the first letter upper-cased, and only then moves on to the next
        /// name. A nested match on an earlier name therefore beats a direct child on a later name:
        /// with ("dataSet", "NewDataSet") and a root holding &lt;NewDataSet/&gt; and
        /// &lt;x&gt;&lt;dataSet/&gt;&lt;/x&gt;, the nested dataSet wins. Each string converts to an
        /// XName with no namespace, so only elements without a namespace match. Every name must be
        /// non-empty, because its first character is indexed.
        /// </summary>
        private static XElement GetDescendantByLocalName(XElement parent, params string[] localNames)
        {
            if (parent == null)
            {
                return null;
            }

            foreach (var localName in localNames)
            {
                // The direct child is checked first because Descendants lists in document order. A
                // child's nested elements come before that child's later siblings, so a deeper
                // same-named element could otherwise win over a direct child.
                var element = parent.Element(localName);
                if (element != null)
                {
                    return element;
                }

                element = parent.Descendants(localName).FirstOrDefault();
                if (element != null)
                {
                    return element;
                }

                // Only the first letter is raised: "result" becomes "Result". A name that already
                // starts upper-case yields itself, so that lookup just repeats.
                var camelCase = char.ToUpper(localName[0]) + localName.Substring(1);
                element = parent.Element(camelCase) ?? parent.Descendants(camelCase).FirstOrDefault();
                if (element != null)
                {
                    return element;
                }
            }

            // Null when no name matches at any depth. Callers then leave the matching output at
            // its prior or default value.
            return null;
        }

        /// <summary>
        /// Fills dataSet and result from a reply and returns false only when the reply is empty or
        /// not XML. dataSet is ref, so it keeps the caller's value unless a search below finds
        /// something, while result always starts empty. dataSet is chosen in tiers: eDataSet text,
        /// then a dataSet, DataSet or NewDataSet element as full markup, then the first other
        /// direct child of the root. An exml element found anywhere overrides whichever tier won.
        /// </summary>
        public static bool ParseDataSetResponse(string response, ref string dataSet, out string result)
        {
            result = string.Empty;
            var root = GetFirstResponseElement(response);
            if (root == null)
            {
                return false;
            }

            // eDataSet is read as text, so any child markup is flattened to the joined text of its
            // descendants. For example, <eDataSet><a>1</a><b>2</b></eDataSet> gives "12".
            var dataSetElement = GetDescendantByLocalName(root, "eDataSet");
            if (dataSetElement != null)
            {
                dataSet = dataSetElement.Value;
            }
            else
            {
                // In this tier the whole element is kept, tags included, so the caller gets
                // parseable markup such as "<NewDataSet>...</NewDataSet>" rather than its text.
                dataSetElement = GetDescendantByLocalName(root, "dataSet", "DataSet", "NewDataSet");
                if (dataSetElement != null)
                {
                    dataSet = dataSetElement.ToString();
                }
                else
                {
                    // Fallback: the first direct child that is not a result or ZenvoTor
                    // element. Only direct children are looked at here, unlike the name searches
                    // above.
                    var firstElement = root.Elements().FirstOrDefault(x => x.Name.LocalName != "result" && x.Name.LocalName != "Result" && x.Name.LocalName != "ZenvoTor");
                    if (firstElement != null)
                    {
                        // A child with nested elements, or with text that holds escaped markup, is
                        // returned as markup. Plain text is returned as its value. For example,
                        // <x>&lt;a/&gt;</x> has Value "<a/>", so it is returned as the element.
                        if (firstElement.HasElements || firstElement.Value.Contains("<"))
                        {
                            dataSet = firstElement.ToString();
                        }
                        else
                        {
                            dataSet = firstElement.Value;
                        }
                    }
                }
            }

            // exml is checked after all three tiers and replaces their outcome when present, even
            // an eDataSet value already taken. Value is already a string, so the ToString call
            // returns the same text.
            var evalDataSet = GetDescendantByLocalName(root, "exml");
            if (evalDataSet != null)
            {
                dataSet = evalDataSet.Value.ToString();
            }

            // ZenvoTor takes precedence over result. Its full markup is returned, and
            // any result element is then ignored.
            var zenvoTor = GetDescendantByLocalName(root, "ZenvoTor");
            if (zenvoTor != null)
            {
                result = zenvoTor.ToString();
                return true;
            }

            // result holds the element's full markup, for example "<result>OK</result>" rather
            // than "OK"; the _Old parsers return only the text. When neither result nor Result
            // exists, result stays empty and the method still returns true.
            var resultElement = GetDescendantByLocalName(root, "result", "Result");
            if (resultElement != null)
            {
                result = resultElement.ToString();
            }

            return true;
        }

        /// <summary>
        /// Same outline as ParseDataSetResponse, with three differences. Only a dataSet element, or
        /// its upper-first DataSet form, is searched by name. There is no eDataSet or exml step.
        /// Content is taken from the element's first child node and HTML-decoded, rather than read
        /// as text or as whole markup.
        /// </summary>
        public static bool ParseDownloadUserAccountsResponse(string response, ref string dataSet, out string result)
        {
            result = string.Empty;
            var root = GetFirstResponseElement(response);
            if (root == null)
            {
                return false;
            }

            var dataSetElement = GetDescendantByLocalName(root, "dataSet");
            if (dataSetElement != null)
            {
                // An empty dataSet element yields empty text. A child that is
                // escaped text, such as "&lt;Users&gt;", is decoded back into markup by the next
                // line.
                dataSet = dataSetElement.FirstNode?.ToString() ?? string.Empty;
                // Only the first node is kept, so <dataSet><a/><b/></dataSet> yields "<a />" and
                // drops the second element. When that node is an element, its markup is decoded
                // too, so entities such as &amp; inside it become their characters.
                dataSet = WebUtility.HtmlDecode(dataSet);
            }
            else
            {
                // This fallback is the same as in ParseDataSetResponse: the first direct child
                // other than result, Result or ZenvoTor. It is taken as markup when it has child
                // elements or its text contains '<', and as text otherwise.
                var firstElement = root.Elements().FirstOrDefault(x => x.Name.LocalName != "result" && x.Name.LocalName != "Result" && x.Name.LocalName != "ZenvoTor");
                if (firstElement != null)
                {
                    if (firstElement.HasElements || firstElement.Value.Contains("<"))
                    {
                        dataSet = firstElement.ToString();
                    }
                    else
                    {
                        dataSet = firstElement.Value;
                    }
                }
            }

            // As in the other parsers that check ZenvoTor, finding it returns before any result or
            // Result element is read.
            var zenvoTor = GetDescendantByLocalName(root, "ZenvoTor");
            if (zenvoTor != null)
            {
                result = zenvoTor.ToString();
                return true;
            }

            var resultElement = GetDescendantByLocalName(root, "result", "Result");
            if (resultElement != null)
            {
                result = resultElement.ToString();
            }

            return true;
        }

        /// <summary>
        /// Reads a caller-named date together with a data set; the Download* wrappers use it to
        /// carry a last-update stamp. dateValue and dataSet are ref and change only when their
        /// element is found, and for the date only when it also parses, so a caller's earlier stamp
        /// survives a reply that lacks one. dateElementName must be non-null and non-empty, because
        /// its first character is indexed.
        /// </summary>
        public static bool ParseDateTimeDataSetResponse(string response, string dateElementName, ref DateTime dateValue, ref string dataSet, out string result)
        {
            result = string.Empty;
            var root = GetFirstResponseElement(response);
            if (root == null)
            {
                return false;
            }

            var dateElement = GetDescendantByLocalName(root, dateElementName, char.ToUpper(dateElementName[0]) + dateElementName.Substring(1));
            // InvariantCulture with RoundtripKind keeps the kind the text states. A trailing Z
            // gives a Utc value, an explicit offset is converted to Local time, and text with
            // neither gives Unspecified. Text that fails to parse leaves dateValue as the caller
            // passed it, and the method still returns true.
            if (dateElement != null && DateTime.TryParse(dateElement.Value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out var parsedDate))
            {
                dateValue = parsedDate;
            }

            // Unlike ParseDataSetResponse, only eDataSet, dataSet and DataSet are tried, each read
            // as text. There is no NewDataSet, exml or first-child fallback, so markup inside a
            // dataSet element comes back flattened to its text.
            var dataSetElement = GetDescendantByLocalName(root, "eDataSet", "dataSet", "DataSet");
            if (dataSetElement != null)
            {
                dataSet = dataSetElement.Value;
            }

            // ZenvoTor markup takes precedence over any result element.
            var zenvoTor = GetDescendantByLocalName(root, "ZenvoTor");
            if (zenvoTor != null)
            {
                result = zenvoTor.ToString();
                return true;
            }

            // result is full markup here, as in ParseDataSetResponse, and is reached only when no
            // ZenvoTor element exists.
            var resultElement = GetDescendantByLocalName(root, "result", "Result");
            if (resultElement != null)
            {
                result = resultElement.ToString();
            }

            return true;
        }

        /// <summary>
        /// Same as ParseDateTimeDataSetResponse, except that ZenvoTor is not consulted
        /// and result is the result element's text, not its markup.
        /// </summary>
        public static bool ParseDateTimeDataSetResponse_Old(string response, string dateElementName, ref DateTime dateValue, ref string dataSet, out string result)
        {
            result = string.Empty;
            var root = GetFirstResponseElement(response);
            if (root == null)
            {
                return false;
            }

            var dateElement = GetDescendantByLocalName(root, dateElementName, char.ToUpper(dateElementName[0]) + dateElementName.Substring(1));
            if (dateElement != null && DateTime.TryParse(dateElement.Value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out var parsedDate))
            {
                dateValue = parsedDate;
            }

            var dataSetElement = GetDescendantByLocalName(root, "eDataSet", "dataSet", "DataSet");
            if (dataSetElement != null)
            {
                dataSet = dataSetElement.Value;
            }

            var resultElement = GetDescendantByLocalName(root, "result", "Result");
            if (resultElement != null)
            {
                result = resultElement.Value;
            }

            return true;
        }

        /// <summary>
        /// Reads a single date with no data set, for the maintenance-renewal and
        /// subscription-expiry wrappers. After the caller's name and its upper-first form, two
        /// fixed names are tried in order. So a reply holding only SubscriptionExpiryDate still
        /// fills the date for a caller asking for MaintenancePlanRenewalDate. result is the text of
        /// result or Result, not markup, and ZenvoTor is not checked.
        /// </summary>
        public static bool ParseDateTimeResponse(string response, string elementName, ref DateTime dateValue, out string result)
        {
            result = string.Empty;
            var root = GetFirstResponseElement(response);
            if (root == null)
            {
                return false;
            }

            var dateElement = GetDescendantByLocalName(root, elementName, char.ToUpper(elementName[0]) + elementName.Substring(1), "MaintenanceRenewalDate", "SubscriptionExpiryDate");
            // A missing or unparseable date leaves dateValue as passed in, while the method still
            // returns true. Parsing uses the same invariant, round-trip rules as
            // ParseDateTimeDataSetResponse.
            if (dateElement != null && DateTime.TryParse(dateElement.Value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out var parsedDate))
            {
                dateValue = parsedDate;
            }

            var resultElement = GetDescendantByLocalName(root, "result", "Result");
            if (resultElement != null)
            {
                result = resultElement.Value;
            }

            return true;
        }

        /// <summary>
        /// value is the element's text, or empty when it is missing. result is ZenvoTor
        /// markup when that element exists, otherwise result markup, otherwise empty. Returns false
        /// only for empty or unparseable replies.
        /// </summary>
        public static bool ParseStringResponse(string response, string elementName, out string value, out string result)
        {
            value = string.Empty;
            result = string.Empty;
            var root = GetFirstResponseElement(response);
            if (root == null)
            {
                return false;
            }

            // elementName must be non-empty because its first character is indexed. The callers in
            // this class pass fixed names such as "Value", "ProductProperties" and
            // "NewActivationKey".
            var valueElement = GetDescendantByLocalName(root, elementName, char.ToUpper(elementName[0]) + elementName.Substring(1));
            if (valueElement != null)
            {
                // Value joins the text of all descendants, so an element with child elements
                // yields their concatenated text and no tags.
                value = valueElement.Value;
            }

            var zenvoTor = GetDescendantByLocalName(root, "ZenvoTor");
            if (zenvoTor != null)
            {
                result = zenvoTor.ToString();
                return true;
            }

            var resultElement = GetDescendantByLocalName(root, "result", "Result");
            if (resultElement != null)
            {
                result = resultElement.ToString();
            }

            return true;
        }

        /// <summary>
        /// Older form of ParseStringResponse: ZenvoTor is ignored and result is the
        /// result element's text.
        /// </summary>
        public static bool ParseStringResponse_Old(string response, string elementName, out string value, out string result)
        {
            value = string.Empty;
            result = string.Empty;
            var root = GetFirstResponseElement(response);
            if (root == null)
            {
                return false;
            }

            var valueElement = GetDescendantByLocalName(root, elementName, char.ToUpper(elementName[0]) + elementName.Substring(1));
            if (valueElement != null)
            {
                value = valueElement.Value;
            }

            var resultElement = GetDescendantByLocalName(root, "result", "Result");
            if (resultElement != null)
            {
                result = resultElement.Value;
            }

            return true;
        }

        /// <summary>
        /// Returns false for an empty or non-XML reply, and also for a value element that exists
        /// but is not an int; in the second case result is still filled. An absent element is not a
        /// failure: value stays 0 and the method returns true. With elementName "Count",
        /// &lt;r&gt;&lt;Count&gt;12&lt;/Count&gt;&lt;/r&gt; gives 12 and true, while
        /// &lt;Count&gt;abc&lt;/Count&gt; gives 0 and false.
        /// </summary>
        public static bool ParseIntResponse(string response, string elementName, out int value, out string result)
        {
            value = 0;
            result = string.Empty;
            var root = GetFirstResponseElement(response);
            if (root == null)
            {
                return false;
            }

            var valueElement = GetDescendantByLocalName(root, elementName, char.ToUpper(elementName[0]) + elementName.Substring(1));
            // int.TryParse sets value to 0 when it fails, so a bad number never leaves a partly
            // parsed value. It also uses the current culture.
            bool parsed = valueElement == null || int.TryParse(valueElement.Value, out value);

            var zenvoTor = GetDescendantByLocalName(root, "ZenvoTor");
            if (zenvoTor != null)
            {
                result = zenvoTor.ToString();
                // The parse outcome is returned, not a plain true, so a caller still learns of a
                // bad number when a ZenvoTor element is present.
                return parsed;
            }

            var resultElement = GetDescendantByLocalName(root, "result", "Result");
            if (resultElement != null)
            {
                result = resultElement.ToString();
            }

            return parsed;
        }

        /// <summary>
        /// Decodes a base64 element into bytes. After the caller's name and its upper-first form,
        /// it also tries CompressedDataSet and EmailTemplates. So a reply with either of those
        /// fills bytes even when the caller asked for another name. An empty element leaves bytes
        /// null rather than an empty array. A true return does not mean bytes were found, so
        /// callers check bytes for null.
        /// </summary>
        public static bool ParseBytesResponse(string response, string elementName, out byte[] bytes, out string result)
        {
            bytes = null;
            result = string.Empty;
            var root = GetFirstResponseElement(response);
            if (root == null)
            {
                return false;
            }

            var bytesElement = GetDescendantByLocalName(root, elementName, char.ToUpper(elementName[0]) + elementName.Substring(1), "CompressedDataSet", "EmailTemplates");
            if (bytesElement != null && !string.IsNullOrEmpty(bytesElement.Value))
            {
                try
                {
                    // Convert.FromBase64String skips whitespace but throws on other invalid
                    // characters or a wrong length. The empty catch turns that into null bytes,
                    // with the method still returning true.
                    bytes = Convert.FromBase64String(bytesElement.Value);
                }
                catch { }
            }

            var zenvoTor = GetDescendantByLocalName(root, "ZenvoTor");
            if (zenvoTor != null)
            {
                result = zenvoTor.ToString();
                return true;
            }

            var resultElement = GetDescendantByLocalName(root, "result", "Result");
            if (resultElement != null)
            {
                result = resultElement.ToString();
            }

            return true;
        }

        /// <summary>
        /// Older form of ParseBytesResponse: ZenvoTor is ignored and result is plain
        /// text.
        /// </summary>
        public static bool ParseBytesResponse_Old(string response, string elementName, out byte[] bytes, out string result)
        {
            bytes = null;
            result = string.Empty;
            var root = GetFirstResponseElement(response);
            if (root == null)
            {
                return false;
            }

            var bytesElement = GetDescendantByLocalName(root, elementName, char.ToUpper(elementName[0]) + elementName.Substring(1), "CompressedDataSet", "EmailTemplates");
            if (bytesElement != null && !string.IsNullOrEmpty(bytesElement.Value))
            {
                try
                {
                    bytes = Convert.FromBase64String(bytesElement.Value);
                }
                catch { }
            }

            var resultElement = GetDescendantByLocalName(root, "result", "Result");
            if (resultElement != null)
            {
                result = resultElement.Value;
            }

            return true;
        }

        /// <summary>
        /// Builds a list from the Item children of the named element. collection is always a new,
        /// non-null instance, empty when the reply fails or has no matching element, so callers can
        /// read Count without a null check.
        /// </summary>
        public static bool ParseStringCollectionResponse(string response, string elementName, out System.Collections.Specialized.StringCollection collection, out string result)
        {
            collection = new System.Collections.Specialized.StringCollection();
            result = string.Empty;
            var root = GetFirstResponseElement(response);
            if (root == null)
            {
                return false;
            }

            var collectionElement = GetDescendantByLocalName(root, elementName, char.ToUpper(elementName[0]) + elementName.Substring(1));
            if (collectionElement != null)
            {
                // Only direct children named exactly Item are taken. Lower-case item elements and
                // deeper Item elements are ignored, and duplicates are kept in reply order.
                foreach (var item in collectionElement.Elements("Item"))
                {
                    collection.Add(item.Value);
                }
            }

            // result is plain text here, and ZenvoTor is not consulted.
            var resultElement = GetDescendantByLocalName(root, "result", "Result");
            if (resultElement != null)
            {
                result = resultElement.Value;
            }

            return true;
        }

        /// <summary>
        /// Reads the database version and two update stamps. Unlike the ParseDateTime* helpers, the
        /// dates use DateTime.TryParse with the thread's current culture and default styles, so how
        /// day and month order is read depends on that culture. A missing or unparseable date stays
        /// DateTime.MinValue, and a missing version stays empty.
        /// </summary>
        public static bool ParseServerInfoResponse(string response, out string dbVersion, out DateTime dateLastProductUpdate, out DateTime dateLastAffiliatesUpdate)
        {
            dbVersion = string.Empty;
            dateLastProductUpdate = DateTime.MinValue;
            dateLastAffiliatesUpdate = DateTime.MinValue;
            var root = GetFirstResponseElement(response);
            if (root == null)
            {
                return false;
            }

            var dbVersionElement = GetDescendantByLocalName(root, "DbVersion", "dbVersion");
            if (dbVersionElement != null)
            {
                dbVersion = dbVersionElement.Value;
            }

            var lastProductUpdateElement = GetDescendantByLocalName(root, "DateLastProductUpdate", "dateLastProductUpdate");
            if (lastProductUpdateElement != null && DateTime.TryParse(lastProductUpdateElement.Value, out var parsedProductDate))
            {
                dateLastProductUpdate = parsedProductDate;
            }

            var lastAffiliatesUpdateElement = GetDescendantByLocalName(root, "DateLastAffiliatesUpdate", "dateLastAffiliatesUpdate");
            if (lastAffiliatesUpdateElement != null && DateTime.TryParse(lastAffiliatesUpdateElement.Value, out var parsedAffiliatesDate))
            {
                dateLastAffiliatesUpdate = parsedAffiliatesDate;
            }

            return true;
        }

        /// <summary>
        /// Same as ParseServerInfoResponse plus ProductVersion. All outputs start at empty text or
        /// DateTime.MinValue, so after a false return they hold exactly those defaults;
        /// GetServerInfoEx copies them to its caller only on true.
        /// </summary>
        public static bool ParseServerInfoExResponse(string response, out string dbVersion, out string productVersion, out DateTime dateLastProductUpdate, out DateTime dateLastAffiliatesUpdate)
        {
            dbVersion = string.Empty;
            productVersion = string.Empty;
            dateLastProductUpdate = DateTime.MinValue;
            dateLastAffiliatesUpdate = DateTime.MinValue;
            var root = GetFirstResponseElement(response);
            if (root == null)
            {
                return false;
            }

            var dbVersionElement = GetDescendantByLocalName(root, "DbVersion", "dbVersion");
            if (dbVersionElement != null)
            {
                dbVersion = dbVersionElement.Value;
            }

            var productVersionElement = GetDescendantByLocalName(root, "ProductVersion", "productVersion");
            if (productVersionElement != null)
            {
                productVersion = productVersionElement.Value;
            }

            var lastProductUpdateElement = GetDescendantByLocalName(root, "DateLastProductUpdate", "dateLastProductUpdate");
            if (lastProductUpdateElement != null && DateTime.TryParse(lastProductUpdateElement.Value, out var parsedProductDate))
            {
                dateLastProductUpdate = parsedProductDate;
            }

            var lastAffiliatesUpdateElement = GetDescendantByLocalName(root, "DateLastAffiliatesUpdate", "dateLastAffiliatesUpdate");
            if (lastAffiliatesUpdateElement != null && DateTime.TryParse(lastAffiliatesUpdateElement.Value, out var parsedAffiliatesDate))
            {
                dateLastAffiliatesUpdate = parsedAffiliatesDate;
            }

            return true;
        }

        /// <summary>
        /// Reads a product id and version numbers. Each number stays 0 when its element is missing
        /// or is not an int. result is the plain text of result or Result; ZenvoTor is not checked.
        /// </summary>
        public static bool ParseProductInfoResponse(string response, out int productID, out int majorVersion, out int minorVersion, out string result)
        {
            productID = 0;
            majorVersion = 0;
            minorVersion = 0;
            result = string.Empty;
            var root = GetFirstResponseElement(response);
            if (root == null)
            {
                return false;
            }

            var productIDElement = GetDescendantByLocalName(root, "ProductID", "productID");
            if (productIDElement != null && int.TryParse(productIDElement.Value, out var parsedProductID))
            {
                productID = parsedProductID;
            }

            // The bare "major" name is tried last, so a MajorVersion element anywhere in the reply
            // wins over a major element; the same order holds for minor below.
            var majorVersionElement = GetDescendantByLocalName(root, "MajorVersion", "majorVersion", "major");
            if (majorVersionElement != null && int.TryParse(majorVersionElement.Value, out var parsedMajor))
            {
                majorVersion = parsedMajor;
            }

            var minorVersionElement = GetDescendantByLocalName(root, "MinorVersion", "minorVersion", "minor");
            if (minorVersionElement != null && int.TryParse(minorVersionElement.Value, out var parsedMinor))
            {
                minorVersion = parsedMinor;
            }

            var resultElement = GetDescendantByLocalName(root, "result", "Result");
            if (resultElement != null)
            {
                result = resultElement.Value;
            }

            return true;
        }

        /// <summary>
        /// Builds an organisation record only when an OrganizationInfo or organizationInfo element
        /// exists somewhere in the reply. Otherwise orgInfo stays null while the method still
        /// returns true, so true alone does not mean an organisation was found. Fields that are
        /// absent or not numeric keep QlmOrganizationInfo's constructor values.
        /// AllowOrganizationUsersToAcquireLicenses is not read here, unlike in the single-argument
        /// overload.
        /// </summary>
        public static bool ParseOrganizationResponse(string response, out IQlmOrganizationInfo orgInfo, out string result)
        {
            orgInfo = null;
            result = string.Empty;
            var root = GetFirstResponseElement(response);
            if (root == null)
            {
                return false;
            }

            var orgInfoElement = GetDescendantByLocalName(root, "OrganizationInfo", "organizationInfo");
            if (orgInfoElement != null)
            {
                var info = new QlmOrganizationInfo();
                
                // Field lookups start at the organisation element, so same-named elements
                // elsewhere in the reply are ignored, though deeper ones inside it can match.
                var orgIDElement = GetDescendantByLocalName(orgInfoElement, "OrganizationID", "organizationID");
                if (orgIDElement != null && int.TryParse(orgIDElement.Value, out var orgID))
                {
                    info.OrganizationID = orgID;
                }

                var orgNameElement = GetDescendantByLocalName(orgInfoElement, "OrganizationName", "organizationName");
                if (orgNameElement != null)
                {
                    info.OrganizationName = orgNameElement.Value;
                }

                var domainsElement = GetDescendantByLocalName(orgInfoElement, "Domains", "domains");
                if (domainsElement != null)
                {
                    info.Domains = domainsElement.Value;
                }

                var primaryContactElement = GetDescendantByLocalName(orgInfoElement, "PrimaryContactID", "primaryContactID");
                if (primaryContactElement != null && int.TryParse(primaryContactElement.Value, out var primaryID))
                {
                    info.PrimaryContactID = primaryID;
                }

                var secondaryContactElement = GetDescendantByLocalName(orgInfoElement, "SecondaryContactID", "secondaryContactID");
                if (secondaryContactElement != null && int.TryParse(secondaryContactElement.Value, out var secondaryID))
                {
                    info.SecondaryContactID = secondaryID;
                }

                var notesElement = GetDescendantByLocalName(orgInfoElement, "OrganizationNotes", "organizationNotes");
                if (notesElement != null)
                {
                    info.OrganizationNotes = notesElement.Value;
                }

                var userGroupElement = GetDescendantByLocalName(orgInfoElement, "UserGroupID", "userGroupID");
                if (userGroupElement != null)
                {
                    info.UserGroupID = userGroupElement.Value;
                }

                orgInfo = info;
            }

            var resultElement = GetDescendantByLocalName(root, "result", "Result");
            if (resultElement != null)
            {
                result = resultElement.Value;
            }

            return true;
        }

        /// <summary>
        /// Fixes the element name to CompressedDataSet; ParseBytesResponse then also falls back to
        /// EmailTemplates on its own.
        /// </summary>
        public static bool ParseCompressedDataSetResponse(string response, out byte[] compressedDataSet, out string result)
        {
            return ParseBytesResponse(response, "CompressedDataSet", out compressedDataSet, out result);
        }

        /// <summary>
        /// Sends the key-creation request and returns the raw reply unparsed. Several sent names
        /// differ from the parameter names: numSeats goes out as "quantity" and productId as
        /// "productID". A null features array is replaced with an empty one, so the transport
        /// always receives an array.
        /// </summary>
        public static string CreateActivationKey(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "CreateActivationKey",
                ("eEmail", eEmail),
                ("productID", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("features", features ?? Array.Empty<int>()),
                ("quantity", numSeats),
                ("useMultipleActivationsKey", useMultipleActivationsKey),
                ("qlmVersion", qlmVersion),
                ("vendor", vendor),
                ("userData1", userData1),
                ("affiliateID", affiliateID));
        }

        /// <summary>
        /// Sends the CreateActivationKey fields plus expiryDate and expiryDuration, under its own
        /// operation name.
        /// </summary>
        public static string CreateActivationKeyWithExpiryDate(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "CreateActivationKeyWithExpiryDate",
                ("eEmail", eEmail),
                ("productID", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("features", features ?? Array.Empty<int>()),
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
        /// Ex2 takes features as a string and passes it on as given, null included, instead of
        /// substituting an empty array.
        /// </summary>
        public static string CreateActivationKeyWithExpiryDateEx2(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, string features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "CreateActivationKeyWithExpiryDateEx2",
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
        /// Ex3 adds numKeysToCreate, numFloatingSeats, maintenance and generic to the Ex2 fields;
        /// numSeats is still sent as "quantity".
        /// </summary>
        public static string CreateActivationKeyWithExpiryDateEx3(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool generic)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "CreateActivationKeyWithExpiryDateEx3",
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
        /// Ex4 is Ex3 plus licenseModel, sent as a plain int.
        /// </summary>
        public static string CreateActivationKeyWithExpiryDateEx4(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool generic, int licenseModel)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "CreateActivationKeyWithExpiryDateEx4",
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
        /// The QlmArguments object is sent whole as one parameter value; turning it into wire form
        /// is left to the transport.
        /// </summary>
        public static string CreateActivationKeyFromArgs(this QlmLicense instance, string webServiceUrl, string eEmail, QlmArguments args)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "CreateActivationKeyFromArgs",
                ("eEmail", eEmail),
                ("qlmArguments", args));
        }

        /// <summary>
        /// Unlike the Create* wrappers, seats are sent as "numSeats" rather than "quantity", and
        /// the product key is spelled "productId". A null features array is still replaced with an
        /// empty one.
        /// </summary>
        public static string IssueActivationKeyEx3(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "IssueActivationKeyEx3",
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
                ("features", features ?? Array.Empty<int>()),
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
        /// Ex4 adds productProperties, as a string, to the Ex3 fields.
        /// </summary>
        public static string IssueActivationKeyEx4(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "IssueActivationKeyEx4",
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
                ("features", features ?? Array.Empty<int>()),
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
        /// Ex5 replaces the maintenance flag of Ex4 with a maintenancePlanExpiryDate date; the
        /// other fields are the same.
        /// </summary>
        public static string IssueActivationKeyEx5(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, DateTime maintenancePlanExpiryDate, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "IssueActivationKeyEx5",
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
                ("features", features ?? Array.Empty<int>()),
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
        /// Sends the CreateActivationKeyWithExpiryDate fields plus orderID and orderStatus, under
        /// the CreateOrder operation.
        /// </summary>
        public static string CreateOrder(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "CreateOrder",
                ("eEmail", eEmail),
                ("productID", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("features", features ?? Array.Empty<int>()),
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
        /// Sends the same operation and parameter names as CreateActivationKeyFromArgs but accepts
        /// any object as the arguments value.
        /// </summary>
        public static string _CreateActivationKeyFromArgs(this QlmLicense instance, string webServiceUrl, string eEmail, object qlmArguments)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "CreateActivationKeyFromArgs",
                ("eEmail", eEmail),
                ("qlmArguments", qlmArguments));
        }

        /// <summary>
        /// The computer id is sent under "eComputerid", with a lower-case final d. features is a
        /// string passed on as given.
        /// </summary>
        public static string CreateComputerBoundTrialKey(this QlmLicense instance, string webServiceUrl, string eComputerId, string computerName, int productId, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "CreateComputerBoundTrialKey",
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
        /// Ex adds qlmVersion to the CreateComputerBoundTrialKey fields.
        /// </summary>
        public static string CreateComputerBoundTrialKeyEx(this QlmLicense instance, string webServiceUrl, string eComputerId, string computerName, int productId, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1, string qlmVersion)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "CreateComputerBoundTrialKeyEx",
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

        public static string GetProductFeatures(this QlmLicense instance, string webServiceUrl, string eProductName, int productId, int majorVersion, int minorVersion)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "GetProductFeatures",
                ("eProductName", eProductName),
                ("productID", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion));
        }

        /// <summary>
        /// Sends exactly the operation and fields that ValidateLicenseKeyEx sends, so the two
        /// methods give the same request for the same arguments.
        /// </summary>
        public static string ValidateLicenseHttp(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "ValidateLicenseKeyEx",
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
        /// Builds the same request as GetLicenseFile.
        /// </summary>
        public static string GetLicenseFileHttp(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "GetLicenseFile",
                ("activationKey", activationKey),
                ("computerKey", computerKey),
                ("computerID", computerID),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("oaep", oaep),
                ("sign", sign));
        }

        public static string ReactivateLicense(this QlmLicense instance, string webServiceUrl, string eActivationKey, string pcid, int productID, int majorVersion, int minorVersion)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "ReactivateLicense",
                ("eActivationKey", eActivationKey),
                ("pcid", pcid),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion));
        }

        /// <summary>
        /// Ex adds computerName and clientVersion to the ReactivateLicense fields; Ex2 further adds
        /// qlmVersion.
        /// </summary>
        public static string ReactivateLicenseEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string clientVersion)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "ReactivateLicenseEx",
                ("eActivationKey", eActivationKey),
                ("pcid", pcid),
                ("computerName", computerName),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("clientVersion", clientVersion));
        }

        public static string ReactivateLicenseEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string clientVersion, string qlmVersion)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "ReactivateLicenseEx2",
                ("eActivationKey", eActivationKey),
                ("pcid", pcid),
                ("computerName", computerName),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("clientVersion", clientVersion),
                ("qlmVersion", qlmVersion));
        }

        public static string ValidateLicenseKeyEx(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "ValidateLicenseKeyEx",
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
        /// Uses the ValidateLicenseKeyEx operation name and sends the ValidateLicenseKeyEx fields
        /// plus aLogUserData1.
        /// </summary>
        public static string ValidateLicenseKeyEx2(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "ValidateLicenseKeyEx",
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
        /// computerType is sent as an int and enforceProductProperties as a string. The raw reply
        /// is returned, and no parser in this class is applied to it.
        /// </summary>
        public static string ActivateKeyForUserEx5(this QlmLicense instance, string webServiceUrl, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion, bool incrementActivationCount, string enforceProductProperties)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "ActivateKeyForUserEx5",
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
        /// Identifies the license by an eFieldName and fieldValue pair instead of an activation
        /// key; the other fields follow the ActivateKeyForUser pattern.
        /// </summary>
        public static string ActivateKeyByField(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldValue, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "ActivateKeyByField",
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

        public static string RequestAuthorizationCodeForActivation(this QlmLicense instance, string webServiceUrl, string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "RequestAuthorizationCodeForActivation",
                ("eEmail", eEmail),
                ("pcid", pcid),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("mobile", mobile));
        }

        /// <summary>
        /// Ex adds authProvider and accessToken to the authorization-code request.
        /// </summary>
        public static string RequestAuthorizationCodeForActivationEx(this QlmLicense instance, string webServiceUrl, string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion, int authProvider, string accessToken)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "RequestAuthorizationCodeForActivationEx",
                ("eEmail", eEmail),
                ("mobile", mobile),
                ("pcid", pcid),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("authProvider", authProvider),
                ("accessToken", accessToken));
        }

        public static string ActivateKeyByAuthorizationCodeEx2(this QlmLicense instance, string webServiceUrl, string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string email, string appVersion, bool incrementActivationCount)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "ActivateKeyByAuthorizationCodeEx2",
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
        /// Authenticates with username and ePwd instead of a key; both are sent as given, alongside
        /// the usual computer and product fields.
        /// </summary>
        public static string ActivateKeyByBasicAuthentication(this QlmLicense instance, string webServiceUrl, string username, string ePwd, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string appVersion, bool incrementActivationCount)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "ActivateKeyByBasicAuthentication",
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

        public static string AuthenticateUser(this QlmLicense instance, string webServiceUrl, string username, string ePwd)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "AuthenticateUser",
                ("username", username),
                ("ePwd", ePwd));
        }

        public static string ReleaseKeyEx4(this QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount, bool adminMode)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "ReleaseKeyEx4",
                ("fieldName", fieldName),
                ("eFieldValue", eFieldValue),
                ("computerID", computerID),
                ("computerKey", computerKey),
                ("logRelease", logRelease),
                ("useActivationCount", useActivationCount),
                ("adminMode", adminMode));
        }

        public static string DeleteLicense(this QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, bool historyTable)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "DeleteLicense",
                ("fieldName", fieldName),
                ("eFieldValue", eFieldValue),
                ("historyTable", historyTable));
        }

        public static string DeleteMultipleActivationsKeyLicenseEx(this QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, string computerId, string computerKey, bool historyTable)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "DeleteMultipleActivationsKeyLicenseEx",
                ("fieldName", fieldName),
                ("eFieldValue", eFieldValue),
                ("computerId", computerId),
                ("computerKey", computerKey),
                ("historyTable", historyTable));
        }

        public static string DeleteLicenseFromHistoryTable(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "DeleteLicenseFromHistoryTable",
                ("eActivationKey", eActivationKey),
                ("computerID", computerID));
        }

        public static string DeleteLicenseFromHistoryTableEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, int licenseID)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "DeleteLicenseFromHistoryTableEx",
                ("eActivationKey", eActivationKey),
                ("computerID", computerID),
                ("licenseID", licenseID));
        }

        public static string GetLicenseFile(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "GetLicenseFile",
                ("activationKey", activationKey),
                ("computerKey", computerKey),
                ("computerID", computerID),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("oaep", oaep),
                ("sign", sign));
        }

        public static string DeleteIllegalComputer(this QlmLicense instance, string webServiceUrl, string eId)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "DeleteIllegalComputer",
                ("eId", eId));
        }

        public static string ResolveIllegalComputer(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerKey)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "ResolveIllegalComputer",
                ("eActivationKey", eActivationKey),
                ("computerKey", computerKey));
        }

        /// <summary>
        /// customerInfo is sent as one object value, in the same way as the QlmArguments case.
        /// </summary>
        public static string AddUserEx5(this QlmLicense instance, string webServiceUrl, IQlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "AddUserEx5",
                ("customerInfo", customerInfo),
                ("updateIfExists", updateIfExists),
                ("createUserAccount", createUserAccount));
        }

        /// <summary>
        /// ePreviousEmail and customerEmail are both sent, so one request carries the earlier and
        /// the current address.
        /// </summary>
        public static string UpdateUserEx2(this QlmLicense instance, string webServiceUrl, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UpdateUserEx2",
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
        /// Ex3 adds organizationID to the UpdateUserEx2 fields.
        /// </summary>
        public static string UpdateUserEx3(this QlmLicense instance, string webServiceUrl, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent, int organizationID)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UpdateUserEx3",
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
        /// Ex4 replaces the long field list with a single customer object.
        /// </summary>
        public static string UpdateUserEx4(this QlmLicense instance, string webServiceUrl, string ePreviousEmail, IQlmCustomerInfo customerInfo)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UpdateUserEx4",
                ("ePreviousEmail", ePreviousEmail),
                ("customerInfo", customerInfo));
        }

        public static string UpdatePrivacyConsent(this QlmLicense instance, string webServiceUrl, string eCustomerEmail, bool consent)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UpdatePrivacyConsent",
                ("eCustomerEmail", eCustomerEmail),
                ("consent", consent));
        }

        public static string DeleteUserEx(this QlmLicense instance, string webServiceUrl, string eCustomerEmail, bool deleteUserAccount)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "DeleteUserEx",
                ("eCustomerEmail", eCustomerEmail),
                ("deleteUserAccount", deleteUserAccount));
        }

        public static string IsLicenseKeyValid(this QlmLicense instance, string webServiceUrl, string eActivationKey)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "IsLicenseKeyValid",
                ("eActivationKey", eActivationKey));
        }

        public static string IsLicenseKeyActivated(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "IsLicenseKeyActivated",
                ("eActivationKey", eActivationKey),
                ("computerID", computerID));
        }

        public static string GetRemainingActivations(this QlmLicense instance, string webServiceUrl, string eActivationKey)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "GetRemainingActivations",
                ("eActivationKey", eActivationKey));
        }

        /// <summary>
        /// AddOrganization, UpdateOrganization and DeleteOrganization all send the whole record
        /// under the key "organizationInfo"; only the operation name differs.
        /// </summary>
        public static string AddOrganization(this QlmLicense instance, string webServiceUrl, QlmOrganizationInfo organizationInfo)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "AddOrganization",
                ("organizationInfo", organizationInfo));
        }

        public static string UpdateOrganization(this QlmLicense instance, string webServiceUrl, QlmOrganizationInfo organizationInfo)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UpdateOrganization",
                ("organizationInfo", organizationInfo));
        }

        public static string DeleteOrganization(this QlmLicense instance, string webServiceUrl, QlmOrganizationInfo organizationInfo)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "DeleteOrganization",
                ("organizationInfo", organizationInfo));
        }

        /// <summary>
        /// Returns the raw reply; either ParseOrganizationResponse overload can read it.
        /// </summary>
        public static string GetOrganization(this QlmLicense instance, string webServiceUrl, int organizationID, string eOrganizationName)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "GetOrganization",
                ("organizationID", organizationID),
                ("eOrganizationName", eOrganizationName));
        }

        /// <summary>
        /// Returns the record directly, or null for an empty, malformed or organisation-free reply.
        /// Its lookups differ from the two-output overload. The container may also be named
        /// QlmOrganizationInfo and is found by exact name at any depth. Each field must be a direct
        /// child in one of the two spellings given. Every field is assigned, with 0, empty text or
        /// false as the fallback, so no constructor value survives.
        /// </summary>
        public static IQlmOrganizationInfo ParseOrganizationResponse(string response)
        {
            if (string.IsNullOrEmpty(response))
            {
                return null;
            }

            try
            {
                var doc = XDocument.Parse(response);

                // The three names are tried in this order over the whole document. So an
                // OrganizationInfo element anywhere wins over a QlmOrganizationInfo element that
                // appears earlier.
                var orgInfoElement = doc.Descendants("OrganizationInfo").FirstOrDefault() ?? 
                                    doc.Descendants("organizationInfo").FirstOrDefault() ??
                                    doc.Descendants("QlmOrganizationInfo").FirstOrDefault();
                if (orgInfoElement == null)
                {
                    return null;
                }

                var orgInfo = new QlmOrganizationInfo();
                
                var orgIDElement2 = orgInfoElement.Element("OrganizationID") ?? orgInfoElement.Element("organizationID");
                orgInfo.OrganizationID = orgIDElement2 != null && int.TryParse(orgIDElement2.Value, out var orgID2) ? orgID2 : 0;
                
                var orgNameElement2 = orgInfoElement.Element("OrganizationName") ?? orgInfoElement.Element("organizationName");
                orgInfo.OrganizationName = orgNameElement2?.Value ?? string.Empty;
                
                var orgNotesElement2 = orgInfoElement.Element("OrganizationNotes") ?? orgInfoElement.Element("organizationNotes");
                orgInfo.OrganizationNotes = orgNotesElement2?.Value ?? string.Empty;
                
                var primaryContactElement2 = orgInfoElement.Element("PrimaryContactID") ?? orgInfoElement.Element("primaryContactID");
                orgInfo.PrimaryContactID = primaryContactElement2 != null && int.TryParse(primaryContactElement2.Value, out var primaryID2) ? primaryID2 : 0;
                
                var secondaryContactElement2 = orgInfoElement.Element("SecondaryContactID") ?? orgInfoElement.Element("secondaryContactID");
                orgInfo.SecondaryContactID = secondaryContactElement2 != null && int.TryParse(secondaryContactElement2.Value, out var secondaryID2) ? secondaryID2 : 0;
                
                var userGroupElement2 = orgInfoElement.Element("UserGroupID") ?? orgInfoElement.Element("userGroupID");
                orgInfo.UserGroupID = userGroupElement2?.Value ?? string.Empty;
                
                var domainsElement2 = orgInfoElement.Element("Domains") ?? orgInfoElement.Element("domains");
                orgInfo.Domains = domainsElement2?.Value ?? string.Empty;
                
                var allowUsersElement2 = orgInfoElement.Element("AllowOrganizationUsersToAcquireLicenses") ?? orgInfoElement.Element("allowOrganizationUsersToAcquireLicenses");
                // True only when the element exists and bool.TryParse reads it as true, ignoring
                // case; "1" or "yes" give false.
                orgInfo.AllowOrganizationUsersToAcquireLicenses = allowUsersElement2 != null && bool.TryParse(allowUsersElement2.Value, out var allowUsers2) && allowUsers2;

                return orgInfo;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Ping and TestUrl send no parameters, so the transport receives an empty dictionary.
        /// </summary>
        public static string Ping(this QlmLicense instance, string webServiceUrl)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "Ping");
        }

        public static string TestUrl(this QlmLicense instance, string webServiceUrl)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "TestUrl");
        }

        public static string IsOperationEnabled(this QlmLicense instance, string webServiceUrl, string eFeature)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "IsOperationEnabled",
                ("eFeature", eFeature));
        }

        /// <summary>
        /// lastProductUpdate is sent as the stamp and comes back updated when the reply has a
        /// parseable LastProductUpdate; otherwise the caller's value is kept. The parser's bool is
        /// ignored, so a non-XML reply returns an empty string.
        /// </summary>
        public static string DownloadProducts(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastProductUpdate, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "DownloadProducts",
                ("eRequest", eRequest),
                ("lastProductUpdate", lastProductUpdate));

            // response is overwritten with the result element or the ZenvoTor markup,
            // so the raw reply is lost from here on.
            ParseDateTimeDataSetResponse(response, "LastProductUpdate", ref lastProductUpdate, ref dataSet, out response);

            return response;
        }

        public static string UploadProductsEx2(this QlmLicense instance, string webServiceUrl, string eVersion, string productsXml, DateTime updatedUtcDate, bool overwrite)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UploadProductsEx2",
                ("eVersion", eVersion),
                ("productsXml", productsXml),
                ("updatedUtcDate", updatedUtcDate),
                ("overwrite", overwrite));
        }

        public static string UpdateProductLatestVersionInformation(this QlmLicense instance, string webServiceUrl, string eXmlVersionInformation, int productID, int majorVersion, int minorVersion)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UpdateProductLatestVersionInformation",
                ("eXmlVersionInformation", eXmlVersionInformation),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion));
        }

        /// <summary>
        /// Same pattern as DownloadProducts. The stamp is sent as lastAffiliateUpdate and read back
        /// from a LastAffiliateUpdate element.
        /// </summary>
        public static string DownloadAffiliates(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastAffiliateUpdate, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "DownloadAffiliates",
                ("eRequest", eRequest),
                ("lastAffiliateUpdate", lastAffiliateUpdate));

            ParseDateTimeDataSetResponse(response, "LastAffiliateUpdate", ref lastAffiliateUpdate, ref dataSet, out response);

            return response;
        }

        /// <summary>
        /// dataSet follows ParseDataSetResponse's tiers. The returned string is ZenvoTor or result
        /// markup, or empty when the reply was not XML.
        /// </summary>
        public static string GetUserGroup(this QlmLicense instance, string webServiceUrl, string eUsername, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetUserGroup",
                ("eUsername", eUsername));

            ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        public static string DownloadComputerProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "DownloadComputerProperties",
                ("eActivationKey", eActivationKey));

            ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        /// <summary>
        /// Same pattern as DownloadProducts, with the stamp read back from a LastUpdate element.
        /// </summary>
        public static string DownloadOrganizations(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastUpdate, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "DownloadOrganizations",
                ("eRequest", eRequest),
                ("lastUpdate", lastUpdate));

            ParseDateTimeDataSetResponse(response, "LastUpdate", ref lastUpdate, ref dataSet, out response);

            return response;
        }

        public static string GetOrganizations(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetOrganizations",
                ("eFilter", eFilter));

            ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        public static string UpdateCustomersOrganizationByDomain(this QlmLicense instance, string webServiceUrl, string eOrganization)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UpdateCustomersOrganizationByDomain",
                ("eOrganization", eOrganization));
        }

        public static string UpdateCustomerOrganization(this QlmLicense instance, string webServiceUrl, string eOrganization, string customerEmail)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UpdateCustomerOrganization",
                ("eOrganization", eOrganization),
                ("customerEmail", customerEmail));
        }

        public static string UpdateOrganizationContacts(this QlmLicense instance, string webServiceUrl, string eOrganization, int primaryContactID, int secondaryContactID)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UpdateOrganizationContacts",
                ("eOrganization", eOrganization),
                ("primaryContactID", primaryContactID),
                ("secondaryContactID", secondaryContactID));
        }

        public static string UploadQueries(this QlmLicense instance, string webServiceUrl, string eQueriesXml)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UploadQueries",
                ("eQueriesXml", eQueriesXml));
        }

        /// <summary>
        /// Sends the DownloadQueriesEx operation and reads the stamp back from LastQueriesUpdate.
        /// </summary>
        public static string DownloadQueries(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastQueriesUpdate, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "DownloadQueriesEx",
                ("eRequest", eRequest),
                ("lastQueriesUpdate", lastQueriesUpdate));

            ParseDateTimeDataSetResponse(response, "LastQueriesUpdate", ref lastQueriesUpdate, ref dataSet, out response);

            return response;
        }

        /// <summary>
        /// Same pattern as DownloadProducts, with the stamp read back from LastVendorUpdate.
        /// </summary>
        public static string DownloadVendors(this QlmLicense instance, string webServiceUrl, string eRequest, ref DateTime lastVendorUpdate, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "DownloadVendors",
                ("eRequest", eRequest),
                ("lastVendorUpdate", lastVendorUpdate));

            ParseDateTimeDataSetResponse(response, "LastVendorUpdate", ref lastVendorUpdate, ref dataSet, out response);

            return response;
        }

        public static string GetProductByVendorProductID(this QlmLicense instance, string webServiceUrl, string vendorProductID)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "GetProductByVendorProductID",
                ("vendorProductID", vendorProductID));
        }

        /// <summary>
        /// Delegates to ParseProductInfoResponse without change, so bare major and minor elements
        /// also match.
        /// </summary>
        public static bool ParseGetProductByVendorProductIDResponse(string response, out int productID, out int major, out int minor, out string result)
        {
            return ParseProductInfoResponse(response, out productID, out major, out minor, out result);
        }

        /// <summary>
        /// major and minor are sent under those short names, not the majorVersion and minorVersion
        /// keys most other wrappers use.
        /// </summary>
        public static string GetProductInfo(this QlmLicense instance, string webServiceUrl, string eProductName, int productID, int major, int minor)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "GetProductInfo",
                ("eProductName", eProductName),
                ("productID", productID),
                ("major", major),
                ("minor", minor));
        }

        /// <summary>
        /// Returns null for an empty or malformed reply, or when no QlmProductInfo, productInfo or
        /// ProductInfo element exists. Otherwise it sets every listed field, falling back to 0 or
        /// empty text; ReleaseDate is the exception and keeps its constructor value. Fields are
        /// searched in the product element's whole subtree, with direct children preferred.
        /// </summary>
        public static IQlmProductInfo ParseGetProductInfoResponse(string response)
        {
            if (string.IsNullOrEmpty(response))
            {
                return null;
            }

            // The try covers the field reads; a bad reply has already become null through
            // GetFirstResponseElement.
            try
            {
                var root = GetFirstResponseElement(response);
                if (root == null)
                {
                    return null;
                }

                var productInfoElement = GetDescendantByLocalName(root, "QlmProductInfo", "productInfo", "ProductInfo");
                if (productInfoElement == null)
                {
                    return null;
                }

                var info = new QlmProductInfo();
                
                var productIDElement = GetDescendantByLocalName(productInfoElement, "ProductID", "productID");
                info.ProductID = productIDElement != null && int.TryParse(productIDElement.Value, out var productID) ? productID : 0;
                
                var productNameElement = GetDescendantByLocalName(productInfoElement, "ProductName", "productName");
                info.ProductName = productNameElement?.Value ?? string.Empty;
                
                var majorVersionElement = GetDescendantByLocalName(productInfoElement, "MajorVersion", "majorVersion");
                info.MajorVersion = majorVersionElement != null && int.TryParse(majorVersionElement.Value, out var major) ? major : 0;
                
                var minorVersionElement = GetDescendantByLocalName(productInfoElement, "MinorVersion", "minorVersion");
                info.MinorVersion = minorVersionElement != null && int.TryParse(minorVersionElement.Value, out var minor) ? minor : 0;
                
                var featuresElement = GetDescendantByLocalName(productInfoElement, "Features", "features");
                info.Features = featuresElement?.Value ?? string.Empty;
                
                var latestVersionElement = GetDescendantByLocalName(productInfoElement, "LatestVersion", "latestVersion");
                info.LatestVersion = latestVersionElement?.Value ?? string.Empty;
                
                var latestVersionUrlElement = GetDescendantByLocalName(productInfoElement, "LatestVersionUrl", "latestVersionUrl");
                info.LatestVersionUrl = latestVersionUrlElement?.Value ?? string.Empty;
                
                var latestVersionNotesElement = GetDescendantByLocalName(productInfoElement, "LatestVersionNotes", "latestVersionNotes");
                info.LatestVersionNotes = latestVersionNotesElement?.Value ?? string.Empty;
                
                var productDataElement = GetDescendantByLocalName(productInfoElement, "ProductData", "productData");
                info.ProductData = productDataElement?.Value ?? string.Empty;
                
                // ReleaseDate uses the current culture and default styles, unlike the invariant,
                // round-trip parsing in the ParseDateTime* helpers.
                var releaseDateElement = GetDescendantByLocalName(productInfoElement, "ReleaseDate", "releaseDate");
                if (releaseDateElement != null && DateTime.TryParse(releaseDateElement.Value, out var releaseDate))
                {
                    info.ReleaseDate = releaseDate;
                }

                return info;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Uses the first-node-and-decode rule of ParseDownloadUserAccountsResponse for dataSet,
        /// not the tiers of ParseDataSetResponse.
        /// </summary>
        public static string DownloadUserAccounts(this QlmLicense instance, string webServiceUrl, string eRequestData, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "DownloadUserAccounts",
                ("eRequestData", eRequestData));

            ParseDownloadUserAccountsResponse(response, ref dataSet, out response);

            return response;
        }

        public static string GetVendorID(this QlmLicense instance, string webServiceUrl, string user)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "GetVendorID",
                ("user", user));
        }

        /// <summary>
        /// The vendor id is read from an element named Value, not one named after the vendor id;
        /// result is markup.
        /// </summary>
        public static bool ParseGetVendorIDResponse(string response, out string vendorID, out string result)
        {
            return ParseStringResponse(response, "Value", out vendorID, out result);
        }

        public static string GetActivationKeyFromOrder(this QlmLicense instance, string webServiceUrl, string eOrder)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "GetActivationKeyFromOrder",
                ("eOrder", eOrder));
        }

        /// <summary>
        /// Reads the key from a Value element in the same way as ParseGetVendorIDResponse.
        /// </summary>
        public static bool ParseGetActivationKeyResponse(string response, out string activationKey, out string result)
        {
            return ParseStringResponse(response, "Value", out activationKey, out result);
        }

        public static string GetActivationKeyFromUserData(this QlmLicense instance, string webServiceUrl, string eUserData)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "GetActivationKeyFromUserData",
                ("eUserData", eUserData));
        }

        public static string GetActivationKeyFromLegacyKey(this QlmLicense instance, string webServiceUrl, string eLegacyKey)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "GetActivationKeyFromLegacyKey",
                ("eLegacyKey", eLegacyKey));
        }

        public static string UsesAdminEncryption(this QlmLicense instance, string webServiceUrl, string eMethodName)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UsesAdminEncryption",
                ("eMethodName", eMethodName));
        }

        public static string DownloadECommerceProviders(this QlmLicense instance, string webServiceUrl, string eRequest, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "DownloadECommerceProviders",
                ("eRequest", eRequest));

            ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        public static string UploadECommerceProviders(this QlmLicense instance, string webServiceUrl, string eProvidersXml)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UploadECommerceProviders",
                ("eProvidersXml", eProvidersXml));
        }

        /// <summary>
        /// Three strings are sent, and the reply's data set is extracted by ParseDataSetResponse,
        /// the same way GetDataSet does it.
        /// </summary>
        public static string GetDataSetFromFeatures(this QlmLicense instance, string webServiceUrl, string eFeatures, string licenseInfoXml, string featureOperator, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetDataSetFromFeatures",
                ("eFeatures", eFeatures),
                ("licenseInfoXml", licenseInfoXml),
                ("featureOperator", featureOperator));

            ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        public static string GetDataSet(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetDataSet",
                ("eTable", eTable),
                ("filter", filter));

            ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        /// <summary>
        /// GetDataSetEx adds maxRecords to the GetDataSet fields; GetDataSetEx2 further adds
        /// distinctFieldValue and uniqueIDField.
        /// </summary>
        public static string GetDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetDataSetEx",
                ("eTable", eTable),
                ("filter", filter),
                ("maxRecords", maxRecords));

            ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        public static string GetDataSetEx2(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetDataSetEx2",
                ("eTable", eTable),
                ("filter", filter),
                ("maxRecords", maxRecords),
                ("distinctFieldValue", distinctFieldValue),
                ("uniqueIDField", uniqueIDField));

            ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        /// <summary>
        /// The element is decoded from base64 and, when that works, encoded again into dataSet. Any
        /// whitespace or line breaks inside the element are therefore dropped on the way through. A
        /// missing element or invalid base64 leaves dataSet unchanged, while the returned string
        /// still becomes the result markup.
        /// </summary>
        public static string GetCompressedDataSet(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetCompressedDataSet",
                ("eTable", eTable),
                ("filter", filter));

            if (ParseBytesResponse(response, "CompressedDataSet", out var bytes, out response) && bytes != null)
            {
                dataSet = Convert.ToBase64String(bytes);
            }

            return response;
        }

        /// <summary>
        /// Returns the decoded bytes directly. compressedDataSet is null when the element is
        /// missing, empty or not valid base64.
        /// </summary>
        public static string GetCompressedDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, out byte[] compressedDataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetCompressedDataSetEx",
                ("eTable", eTable),
                ("filter", filter),
                ("maxRecords", maxRecords));

            ParseCompressedDataSetResponse(response, out compressedDataSet, out response);

            return response;
        }

        /// <summary>
        /// Same request shape and parsing as GetCompressedDataSetEx, under the
        /// GetTableDataForBackup operation.
        /// </summary>
        public static string GetTableDataForBackup(this QlmLicense instance, string webServiceUrl, string eTable, string filter, int maxRecords, out byte[] compressedDataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetTableDataForBackup",
                ("eTable", eTable),
                ("filter", filter),
                ("maxRecords", maxRecords));

            ParseCompressedDataSetResponse(response, out compressedDataSet, out response);

            return response;
        }

        public static string GetActivationLog(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetActivationLog",
                ("eActivationKey", eActivationKey));

            ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        public static string GetActivatedSystems(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetActivatedSystems",
                ("eActivationKey", eActivationKey));

            ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        public static string GetServerInfo(this QlmLicense instance, string webServiceUrl)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "GetServerInfo");
        }

        /// <summary>
        /// Combines ParseServerInfoResponse with ProductVersion and result, parsing the reply a
        /// second time for those two. The database version is handed back under the name
        /// qlmVersion. The return value comes from the first parse, and both parses see the same
        /// text. So on a false return productVersion and result stay empty.
        /// </summary>
        public static bool ParseGetServerInfoResponse(string response, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate, out string result)
        {
            productVersion = string.Empty;
            result = string.Empty;

            var success = ParseServerInfoResponse(response, out qlmVersion, out productLastUpdate, out affiliatesLastUpdate);

            var root = GetFirstResponseElement(response);
            if (root != null)
            {
                var productVersionElement = GetDescendantByLocalName(root, "ProductVersion", "productVersion");
                if (productVersionElement != null)
                {
                    productVersion = productVersionElement.Value;
                }

                var resultElement = GetDescendantByLocalName(root, "result", "Result");
                if (resultElement != null)
                {
                    result = resultElement.Value;
                }
            }

            return success;
        }

        /// <summary>
        /// Parses into locals and copies all four values only when parsing succeeds, so a non-XML
        /// reply leaves the caller's values as they were. On success, fields missing from the reply
        /// overwrite the caller's values with empty text or DateTime.MinValue. The raw reply is
        /// returned, not result markup.
        /// </summary>
        public static string GetServerInfoEx(this QlmLicense instance, string webServiceUrl, ref string dbVersion, ref string productVersion, ref DateTime dateLastProductUpdate, ref DateTime dateLastAffiliatesUpdate)
        {
            var rawResponse = instance.InvokeServiceMethod(webServiceUrl, "GetServerInfoEx");

            if (ParseServerInfoExResponse(rawResponse, out var parsedDbVersion, out var parsedProductVersion, out var parsedLastProductUpdate, out var parsedLastAffiliatesUpdate))
            {
                dbVersion = parsedDbVersion;
                productVersion = parsedProductVersion;
                dateLastProductUpdate = parsedLastProductUpdate;
                dateLastAffiliatesUpdate = parsedLastAffiliatesUpdate;
            }

            return rawResponse;
        }

        /// <summary>
        /// Parses inline instead of through a Parse helper. Each ref output changes only when its
        /// own element is found; the dates must also parse under the current culture. So a field
        /// missing from the reply keeps the caller's value. The raw reply is returned.
        /// </summary>
        public static string GetServerInfoEx2(this QlmLicense instance, string webServiceUrl, string eClientLicenseKey, ref string dbVersion, ref string productVersion, ref DateTime dateLastProductUpdate, ref DateTime dateLastAffiliatesUpdate, ref string serverLicenseKey, ref string portalLicenseKey, ref string webServiceVersion)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetServerInfoEx2",
                ("eClientLicenseKey", eClientLicenseKey));

            var root = GetFirstResponseElement(response);
            if (root != null)
            {
                var dbVersionElement = GetDescendantByLocalName(root, "DbVersion", "dbVersion");
                if (dbVersionElement != null)
                {
                    dbVersion = dbVersionElement.Value;
                }

                var productVersionElement = GetDescendantByLocalName(root, "ProductVersion", "productVersion");
                if (productVersionElement != null)
                {
                    productVersion = productVersionElement.Value;
                }

                var lastProductUpdateElement = GetDescendantByLocalName(root, "DateLastProductUpdate", "dateLastProductUpdate");
                if (lastProductUpdateElement != null && DateTime.TryParse(lastProductUpdateElement.Value, out var parsedProductDate))
                {
                    dateLastProductUpdate = parsedProductDate;
                }

                var lastAffiliatesUpdateElement = GetDescendantByLocalName(root, "DateLastAffiliatesUpdate", "dateLastAffiliatesUpdate");
                if (lastAffiliatesUpdateElement != null && DateTime.TryParse(lastAffiliatesUpdateElement.Value, out var parsedAffiliatesDate))
                {
                    dateLastAffiliatesUpdate = parsedAffiliatesDate;
                }

                var serverLicenseKeyElement = GetDescendantByLocalName(root, "ServerLicenseKey", "serverLicenseKey");
                if (serverLicenseKeyElement != null)
                {
                    serverLicenseKey = serverLicenseKeyElement.Value;
                }

                var portalLicenseKeyElement = GetDescendantByLocalName(root, "PortalLicenseKey", "portalLicenseKey");
                if (portalLicenseKeyElement != null)
                {
                    portalLicenseKey = portalLicenseKeyElement.Value;
                }

                var webServiceVersionElement = GetDescendantByLocalName(root, "WebServiceVersion", "webServiceVersion");
                if (webServiceVersionElement != null)
                {
                    webServiceVersion = webServiceVersionElement.Value;
                }
            }

            return response;
        }

        /// <summary>
        /// Hands back the raw reply through serverInfoXml instead of a return value; nothing is
        /// parsed.
        /// </summary>
        public static void GetServerInfoEx5(this QlmLicense instance, string webServiceUrl, string eClientLicenseKey, ref string serverInfoXml)
        {
            serverInfoXml = instance.InvokeServiceMethod(webServiceUrl, "GetServerInfoEx5",
                ("eClientLicenseKey", eClientLicenseKey));
        }

        /// <summary>
        /// The compressed data set is sent as a byte array value; any encoding for the wire is left
        /// to the transport. UpdateDataSetEx also sends an append flag.
        /// </summary>
        public static string UpdateDataSet(this QlmLicense instance, string webServiceUrl, string eTable, byte[] compressedDataSet)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UpdateDataSet",
                ("eTable", eTable),
                ("compressedDataSet", compressedDataSet));
        }

        public static string UpdateDataSetEx(this QlmLicense instance, string webServiceUrl, string eTable, byte[] compressedDataSet, bool append)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UpdateDataSetEx",
                ("eTable", eTable),
                ("compressedDataSet", compressedDataSet),
                ("append", append));
        }

        /// <summary>
        /// The operation sent is GetCustomersEmails, with an s after Customer, while the method is
        /// named GetCustomerEmails.
        /// </summary>
        public static string GetCustomerEmails(this QlmLicense instance, string webServiceUrl, string eTable, string filter, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetCustomersEmails",
                ("eTable", eTable),
                ("filter", filter));

            ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        /// <summary>
        /// GetCustomersInfo and GetCustomerInfo send the same three fields and differ only in the
        /// operation name.
        /// </summary>
        public static string GetCustomersInfo(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldOperator, string fieldValue, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetCustomersInfo",
                ("eFieldName", eFieldName),
                ("fieldOperator", fieldOperator),
                ("fieldValue", fieldValue));

            ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        public static string GetCustomerInfo(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldOperator, string fieldValue, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetCustomerInfo",
                ("eFieldName", eFieldName),
                ("fieldOperator", fieldOperator),
                ("fieldValue", fieldValue));

            ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        public static string GetOrderStatus(this QlmLicense instance, string webServiceUrl, string eActivationKey, out string orderStatus)
        {
            orderStatus = string.Empty;
            return instance.InvokeServiceMethod(webServiceUrl, "GetOrderStatus",
                ("eActivationKey", eActivationKey));
        }

        public static string GetOrder(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetOrder",
                ("eFilter", eFilter));

            ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        public static string GetUserData(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetUserData",
                ("eFilter", eFilter));

            ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        public static string SetUserData(this QlmLicense instance, string webServiceUrl, string eActivationKey, string userData)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "SetUserData",
                ("eActivationKey", eActivationKey),
                ("userData", userData));
        }

        public static string SetUserDataInActivationLog(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, string userData)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "SetUserDataInActivationLog",
                ("eActivationKey", eActivationKey),
                ("computerID", computerID),
                ("userData", userData));
        }

        public static string GetUserDataFromActivationLog(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetUserDataFromActivationLog",
                ("eFilter", eFilter));

            ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        /// <summary>
        /// The properties are read from a ProductProperties element into dataSet, as flattened
        /// text. A parsed reply without that element sets dataSet to empty; only a non-XML reply
        /// leaves it unchanged.
        /// </summary>
        public static string GetProductProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetProductProperties",
                ("eActivationKey", eActivationKey));

            if (ParseStringResponse(response, "ProductProperties", out var value, out response))
            {
                dataSet = value;
            }

            return response;
        }

        public static string SetProductProperties(this QlmLicense instance, string webServiceUrl, string eActivationKey, string productProperties)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "SetProductProperties",
                ("eActivationKey", eActivationKey),
                ("productProperties", productProperties));
        }

        public static string UpgradeProductProperties(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UpgradeProductProperties",
                ("eFilter", eFilter));
        }

        /// <summary>
        /// The ref outputs are passed where the parser takes out parameters, so the parser resets
        /// them to empty text before reading. A non-XML reply or a missing element therefore clears
        /// them instead of keeping the caller's values. The parser's result text is discarded and
        /// the raw reply is returned.
        /// </summary>
        public static string GetLatestVersion(this QlmLicense instance, string webServiceUrl, int productID, int majorVersion, int minorVersion, ref string latestVersion, ref string downloadUrl, ref string notes)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetLatestVersion",
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion));

            ParseGetLatestVersionResponse(response, out latestVersion, out downloadUrl, out notes, out var _);

            return response;
        }

        /// <summary>
        /// Same handling as GetLatestVersion; the request also carries activationKey and
        /// computerKey.
        /// </summary>
        public static string GetLatestEligibleVersion(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, ref string latestVersion, ref string downloadUrl, ref string notes)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetLatestEligibleVersion",
                ("activationKey", activationKey),
                ("computerKey", computerKey),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion));

            ParseGetLatestVersionResponse(response, out latestVersion, out downloadUrl, out notes, out var _);

            return response;
        }

        /// <summary>
        /// All four outputs are plain text, result included, and ZenvoTor is not checked.
        /// </summary>
        public static bool ParseGetLatestVersionResponse(string response, out string latestVersion, out string downloadUrl, out string notes, out string result)
        {
            latestVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            result = string.Empty;

            var root = GetFirstResponseElement(response);
            if (root == null)
            {
                return false;
            }

            var latestVersionElement = GetDescendantByLocalName(root, "LatestVersion", "latestVersion");
            if (latestVersionElement != null)
            {
                latestVersion = latestVersionElement.Value;
            }

            var downloadUrlElement = GetDescendantByLocalName(root, "DownloadUrl", "downloadUrl");
            if (downloadUrlElement != null)
            {
                downloadUrl = downloadUrlElement.Value;
            }

            var notesElement = GetDescendantByLocalName(root, "Notes", "notes");
            if (notesElement != null)
            {
                notes = notesElement.Value;
            }

            var resultElement = GetDescendantByLocalName(root, "result", "Result");
            if (resultElement != null)
            {
                result = resultElement.Value;
            }

            return true;
        }

        public static string SubscribeToMailList(this QlmLicense instance, string webServiceUrl, string eCustomerEmail, bool includeInMailList)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "SubscribeToMailList",
                ("eCustomerEmail", eCustomerEmail),
                ("includeInMailList", includeInMailList));
        }

        public static string UploadAffiliates(this QlmLicense instance, string webServiceUrl, string eAffiliatesXml, DateTime updatedUtcDate)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UploadAffiliates",
                ("eAffiliatesXml", eAffiliatesXml),
                ("updatedUtcDate", updatedUtcDate));
        }

        public static string UploadComputerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UploadComputerProperties",
                ("ePropertiesXml", ePropertiesXml));
        }

        public static string UploadOrganizations(this QlmLicense instance, string webServiceUrl, string eOrganizationsXml, DateTime updatedUtcDate)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UploadOrganizations",
                ("eOrganizationsXml", eOrganizationsXml),
                ("updatedUtcDate", updatedUtcDate));
        }

        public static string UploadUserAccounts(this QlmLicense instance, string webServiceUrl, string eUserAccountsXml)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UploadUserAccounts",
                ("eUserAccountsXml", eUserAccountsXml));
        }

        public static string UnlockUserAccount(this QlmLicense instance, string webServiceUrl, string userAccount)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UnlockUserAccount",
                ("userAccount", userAccount));
        }

        public static string CreateUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount, object ua)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "CreateUserAccount",
                ("eUserAccount", eUserAccount),
                ("ua", ua));
        }

        public static string UpdateUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount, object ua)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UpdateUserAccount",
                ("eUserAccount", eUserAccount),
                ("ua", ua));
        }

        public static string DeleteUserAccount(this QlmLicense instance, string webServiceUrl, string eUserAccount)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "DeleteUserAccount",
                ("eUserAccount", eUserAccount));
        }

        public static string UploadVendors(this QlmLicense instance, string webServiceUrl, string eVendorsXml, DateTime updatedUtcDate)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UploadVendors",
                ("eVendorsXml", eVendorsXml),
                ("updatedUtcDate", updatedUtcDate));
        }

        public static string GetServerProperties(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetServerProperties",
                ("eFilter", eFilter));

            ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        /// <summary>
        /// historyTable chooses the table name sent: true gives "ActivationLog" and false gives
        /// "LicenseKeys". qlmVersion is always the fixed string shown. Any data set in the reply is
        /// parsed into a local and dropped, so only the result markup is returned.
        /// </summary>
        public static string UpdateLicenseInfoEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string xmlData, bool historyTable, string filter)
        {
            var tableName = historyTable ? "ActivationLog" : "LicenseKeys";
            var response = instance.InvokeServiceMethod(webServiceUrl, "UpdateLicenseInfoEx",
                ("eActivationKey", eActivationKey),
                ("xmlData", xmlData),
                ("tableName", tableName),
                ("filter", filter),
                ("qlmVersion", "6.0.00"));

            var dataSet = string.Empty;
            ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        /// <summary>
        /// Same request as UpdateLicenseInfoEx under the Ex2 operation. The parsed data set is
        /// handed back through dataSet, which stays empty when the reply holds none.
        /// </summary>
        public static string UpdateLicenseInfoEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey, string xmlData, bool historyTable, string filter, out string dataSet)
        {
            dataSet = string.Empty;
            var tableName = historyTable ? "ActivationLog" : "LicenseKeys";
            var response = instance.InvokeServiceMethod(webServiceUrl, "UpdateLicenseInfoEx2",
                ("eActivationKey", eActivationKey),
                ("xmlData", xmlData),
                ("tableName", tableName),
                ("filter", filter),
                ("qlmVersion", "6.0.00"));

            ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        /// <summary>
        /// Targets the ActivationLog table through the UpdateLicenseInfoEx2 operation, with a
        /// filter built from computerID. Single quotes are doubled so the id stays inside the
        /// quoted literal: PC'1 becomes ComputerID='PC''1'. A null id gives ComputerID=''. The raw
        /// reply is returned unparsed.
        /// </summary>
        public static string UpdateActivationLogInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, string computerKey, string computerName, string xmlData)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UpdateLicenseInfoEx2",
                ("eActivationKey", eActivationKey),
                ("xmlData", xmlData),
                ("tableName", "ActivationLog"),
                ("filter", "ComputerID='" + computerID?.Replace("'", "''") + "'"),
                ("qlmVersion", "6.0.00"));
        }

        /// <summary>
        /// Sends the UpdateLicenseHttp operation with the two keys under is_currentkey and
        /// is_newkey.
        /// </summary>
        public static string UpdateLicenseKey(this QlmLicense instance, string webServiceUrl, string eCurrentKey, string eNewKey)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UpdateLicenseHttp",
                ("is_currentkey", eCurrentKey),
                ("is_newkey", eNewKey));
        }

        public static string UpdateLoggingLevel(this QlmLicense instance, string webServiceUrl, int loggingLevel)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UpdateLoggingLevel",
                ("loggingLevel", loggingLevel));
        }

        public static string UpdateOrderStatus(this QlmLicense instance, string webServiceUrl, string eOrderID, int orderStatus)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UpdateOrderStatus",
                ("eOrderID", eOrderID),
                ("orderStatus", orderStatus));
        }

        /// <summary>
        /// UpgradeLicense and UpgradeLicenseEx both send the UpgradeLicenseEx operation. This one
        /// replaces a null features array with an empty one, while UpgradeLicenseEx passes null on.
        /// </summary>
        public static string UpgradeLicense(this QlmLicense instance, string webServiceUrl, string eActivationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, DateTime dtExpiry, int expiryDuration, string comment)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UpgradeLicenseEx",
                ("eActivationKey", eActivationKey),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("qlmVersion", qlmVersion),
                ("features", features ?? Array.Empty<int>()),
                ("dtExpiry", dtExpiry),
                ("expiryDuration", expiryDuration),
                ("comment", comment));
        }

        public static string UpgradeLicenseEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, DateTime dtExpiry, int expiryDuration, string comment)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UpgradeLicenseEx",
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
        /// The new key is read as text from NewActivationKey, and result is markup, through
        /// ParseStringResponse.
        /// </summary>
        public static bool ParseUpgradeLicenseResponse(string response, out string newActivationKey, out string result)
        {
            return ParseStringResponse(response, "NewActivationKey", out newActivationKey, out result);
        }

        public static string CancelMaintenancePlanByFilter(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "CancelMaintenancePlanByFilter",
                ("eFilter", eFilter));
        }

        /// <summary>
        /// extendedInformation is sent as the value given. The data set is extracted with
        /// ParseDataSetResponse's tiers.
        /// </summary>
        public static string GetLicenseKeyInformationEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, ExtendedLicenseInformation extendedInformation, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetLicenseKeyInformationEx",
                ("eActivationKey", eActivationKey),
                ("computerID", computerID),
                ("extendedInformation", extendedInformation));

            ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        public static string GetActivationLogLicenseInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetActivationLogLicenseInfo",
                ("eActivationKey", eActivationKey),
                ("computerID", computerID));

            ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        /// <summary>
        /// Asks for MaintenancePlanRenewalDate, after which ParseDateTimeResponse falls back to
        /// MaintenanceRenewalDate and then SubscriptionExpiryDate. renewalDate stays as passed when
        /// no date parses. The returned string is the result text, or empty when the reply was not
        /// XML.
        /// </summary>
        public static string GetMaintenancePlanRenewalDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref DateTime renewalDate)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetMaintenancePlanRenewalDate",
                ("eActivationKey", eActivationKey));

            ParseDateTimeResponse(response, "MaintenancePlanRenewalDate", ref renewalDate, out response);

            return response;
        }

        /// <summary>
        /// Same parsing as GetMaintenancePlanRenewalDate; the request identifies the license by
        /// eComputerKey instead.
        /// </summary>
        public static string GetMaintenancePlanRenewalDateByComputerKey(this QlmLicense instance, string webServiceUrl, string eComputerKey, ref DateTime renewalDate)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetMaintenancePlanRenewalDateByComputerKey",
                ("eComputerKey", eComputerKey));

            ParseDateTimeResponse(response, "MaintenancePlanRenewalDate", ref renewalDate, out response);

            return response;
        }

        public static string SetMaintenancePlanRenewalDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime maintenanceRenewalDate)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "SetMaintenancePlanRenewalDate",
                ("eActivationKey", eActivationKey),
                ("maintenanceRenewalDate", maintenanceRenewalDate));
        }

        public static string RenewSubscriptionEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime expiryDate, int quantity, bool floating, string productProperties)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "RenewSubscriptionEx",
                ("eActivationKey", eActivationKey),
                ("expiryDate", expiryDate),
                ("quantity", quantity),
                ("floating", floating),
                ("productProperties", productProperties));
        }

        /// <summary>
        /// RenewSubscriptionEx2 adds qlmVersion to the RenewSubscriptionEx fields.
        /// </summary>
        public static string RenewSubscriptionEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime expiryDate, int quantity, bool floating, string productProperties, string qlmVersion)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "RenewSubscriptionEx2",
                ("eActivationKey", eActivationKey),
                ("expiryDate", expiryDate),
                ("quantity", quantity),
                ("floating", floating),
                ("productProperties", productProperties),
                ("qlmVersion", qlmVersion));
        }

        public static string RenewMaintenancePlanEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, DateTime renewalDate)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "RenewMaintenancePlanEx",
                ("eActivationKey", eActivationKey),
                ("renewalDate", renewalDate));
        }

        /// <summary>
        /// activationKey is sent under the name "eActivationKey", as in every IsIllegalComputer
        /// variant.
        /// </summary>
        public static string IsIllegalComputer(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "IsIllegalComputer",
                ("eActivationKey", activationKey),
                ("computerKey", computerKey),
                ("computerID", computerID),
                ("computerName", computerName),
                ("qlmVersion", qlmVersion));
        }

        public static string IsIllegalComputerEx(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "IsIllegalComputerEx",
                ("eActivationKey", activationKey),
                ("computerKey", computerKey),
                ("computerID", computerID),
                ("computerName", computerName),
                ("qlmVersion", qlmVersion),
                ("autoActivate", autoActivate));
        }

        /// <summary>
        /// computerType is sent as the EComputerType value itself, while Ex3 takes a plain int.
        /// </summary>
        public static string IsIllegalComputerEx2(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, EComputerType computerType)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "IsIllegalComputerEx2",
                ("eActivationKey", activationKey),
                ("computerKey", computerKey),
                ("computerID", computerID),
                ("computerName", computerName),
                ("qlmVersion", qlmVersion),
                ("autoActivate", autoActivate),
                ("computerType", computerType));
        }

        public static string IsIllegalComputerEx3(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, int computerType, string applicationVersion)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "IsIllegalComputerEx3",
                ("eActivationKey", eActivationKey),
                ("computerKey", computerKey),
                ("computerID", computerID),
                ("computerName", computerName),
                ("qlmVersion", qlmVersion),
                ("autoActivate", autoActivate),
                ("computerType", computerType),
                ("applicationVersion", applicationVersion));
        }

        /// <summary>
        /// Ex2 sends a plain filter and counts named recentOrders and upcomingRenewals.
        /// GetDashboardInfoEx sends eCustomSearch and the ...Period names instead.
        /// </summary>
        public static string GetDashboardInfoEx2(this QlmLicense instance, string webServiceUrl, int recentOrders, int upcomingRenewals, string filter, string affiliateID)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "GetDashboardInfoEx2",
                ("recentOrders", recentOrders),
                ("upcomingRenewals", upcomingRenewals),
                ("filter", filter),
                ("affiliateID", affiliateID));
        }

        /// <summary>
        /// Copies four fields from an element onto a new LicenseInfo. A field whose element is
        /// absent keeps the constructor's value, and a null element gives null. Lookups search the
        /// element's subtree, preferring direct children.
        /// </summary>
        private static ILicenseInfo ParseLicenseInfo(XElement element)
        {
            if (element == null)
            {
                return null;
            }

            var info = new LicenseInfo();
            var activationKeyElement = GetDescendantByLocalName(element, "ActivationKey", "activationKey");
            if (activationKeyElement != null)
            {
                info.ActivationKey = activationKeyElement.Value;
            }

            var computerKeyElement = GetDescendantByLocalName(element, "ComputerKey", "computerKey");
            if (computerKeyElement != null)
            {
                info.ComputerKey = computerKeyElement.Value;
            }

            var computerIDElement = GetDescendantByLocalName(element, "ComputerID", "computerID");
            if (computerIDElement != null)
            {
                info.ComputerID = computerIDElement.Value;
            }

            var computerNameElement = GetDescendantByLocalName(element, "ComputerName", "computerName");
            if (computerNameElement != null)
            {
                info.ComputerName = computerNameElement.Value;
            }

            return info;
        }

        public static string UploadEmailTemplates(this QlmLicense instance, string webServiceUrl, string eVersion, byte[] emailTemplates)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UploadEmailTemplates",
                ("eVersion", eVersion),
                ("emailTemplates", emailTemplates));
        }

        /// <summary>
        /// emailTemplates is passed as an out argument, so it is reset to null before parsing. It
        /// stays null when neither EmailTemplates nor the CompressedDataSet fallback is found, or
        /// when the text is not valid base64.
        /// </summary>
        public static string DownloadEmailTemplates(this QlmLicense instance, string webServiceUrl, string eVersion, ref byte[] emailTemplates)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "DownloadEmailTemplates", ("eVersion", eVersion));
            ParseBytesResponse(response, "EmailTemplates", out emailTemplates, out response);
            return response;
        }

        /// <summary>
        /// Passed as an out argument, so emailTemplatesNames is reset to empty first and stays
        /// empty after a failed parse or when the element is missing.
        /// </summary>
        public static string DownloadEmailTemplatesNames(this QlmLicense instance, string webServiceUrl, string eVersion, ref string emailTemplatesNames)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "DownloadEmailTemplatesNames", ("eVersion", eVersion));
            ParseStringResponse(response, "EmailTemplatesNames", out emailTemplatesNames, out response);
            return response;
        }

        public static string SendMail(this QlmLicense instance, string webServiceUrl, string eEmail, string emailTemplateName, string activationKey)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "SendMail",
                ("eEmail", eEmail),
                ("emailTemplateName", emailTemplateName),
                ("activationKey", activationKey));
        }

        public static string MobileAppResetSessions(this QlmLicense instance, string webServiceUrl, string eUserName)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "MobileAppResetSessions",
                ("eUserName", eUserName));
        }

        public static string UpgradeDatabaseEx(this QlmLicense instance, string webServiceUrl, string qlmVersion, int repairOptions)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UpgradeDatabaseEx",
                ("qlmVersion", qlmVersion),
                ("repairOptions", repairOptions));
        }

        public static string DeleteActivationAttempts(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "DeleteActivationAttempts",
                ("eFilter", eFilter));
        }

        public static string DeleteActivationAttempt(this QlmLicense instance, string webServiceUrl, string eID)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "DeleteActivationAttempt",
                ("eID", eID));
        }

        public static string DeleteEvents(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "DeleteEvents",
                ("eFilter", eFilter));
        }

        public static string DeleteAuditTrail(this QlmLicense instance, string webServiceUrl, string eFilter)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "DeleteAuditTrail",
                ("eFilter", eFilter));
        }

        public static string LogToAuditTrail(this QlmLicense instance, string webServiceUrl, string eEventCategory, string eventDescription, string eventOwner, int eventID)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "LogToAuditTrail",
                ("eEventCategory", eEventCategory),
                ("eventDescription", eventDescription),
                ("eventOwner", eventOwner),
                ("eventID", eventID));
        }

        public static string ValidateDbConnection(this QlmLicense instance, string webServiceUrl)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "ValidateDbConnection");
        }

        public static string ValidateProductsXml(this QlmLicense instance, string webServiceUrl)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "ValidateProductsXml");
        }

        public static string ValidateEncryption(this QlmLicense instance, string webServiceUrl, string eCommunicationEncryptionKey, string eAdminEncryptionKey)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "ValidateEncryption",
                ("eCommunicationEncryptionKey", eCommunicationEncryptionKey),
                ("eAdminEncryptionKey", eAdminEncryptionKey));
        }

        /// <summary>
        /// numberOfPortalCALs is reset to 0 through the out argument and then set only from a
        /// parseable NumberOfPortalCALs element. The parser's bool is ignored, so a non-numeric
        /// count shows up only as 0.
        /// </summary>
        public static string GetNumberOfPortalCALs(this QlmLicense instance, string webServiceUrl, string eRequestor, ref int numberOfPortalCALs)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetNumberOfPortalCALs",
                ("eRequestor", eRequestor));

            ParseIntResponse(response, "NumberOfPortalCALs", out numberOfPortalCALs, out response);

            return response;
        }

        public static string ReleasePortalLicenseKey(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "ReleasePortalLicenseKey",
                ("ePortalLicenseKey", ePortalLicenseKey));
        }

        public static string ReleasePortalCAL(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "ReleasePortalCAL",
                ("ePortalLicenseKey", ePortalLicenseKey));
        }

        public static string ActivatePortalLicenseKey(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKey)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "ActivatePortalLicenseKey",
                ("ePortalLicenseKey", ePortalLicenseKey));
        }

        public static string ActivatePortalCALs(this QlmLicense instance, string webServiceUrl, string ePortalLicenseKeys)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "ActivatePortalCALs",
                ("ePortalLicenseKeys", ePortalLicenseKeys));
        }

        public static string ActivateExtensionLicense(this QlmLicense instance, string webServiceUrl, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "ActivateExtensionLicense",
                ("eLicenseKey", eLicenseKey),
                ("extensionName", extensionName),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("publicKey", publicKey));
        }

        public static string ValidateExtensionLicense(this QlmLicense instance, string webServiceUrl, string eLicenseKey, string extensionName, int productID, int majorVersion, int minorVersion, string publicKey)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "ValidateExtensionLicense",
                ("eLicenseKey", eLicenseKey),
                ("extensionName", extensionName),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("publicKey", publicKey));
        }

        public static string AddLicenseSettingsTemplate(this QlmLicense instance, string webServiceUrl, string eTemplateName, string templateCategory, string licenseInfoXml)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "AddLicenseSettingsTemplate",
                ("eTemplateName", eTemplateName),
                ("templateCategory", templateCategory),
                ("licenseInfoXml", licenseInfoXml));
        }

        public static string UpdateLicenseSettingsTemplate(this QlmLicense instance, string webServiceUrl, string eTemplateName, int templateID, string templateCategory, string licenseInfoXml)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UpdateLicenseSettingsTemplate",
                ("eTemplateName", eTemplateName),
                ("templateID", templateID),
                ("templateCategory", templateCategory),
                ("licenseInfoXml", licenseInfoXml));
        }

        public static string DeleteLicenseSettingsTemplate(this QlmLicense instance, string webServiceUrl, string eTemplateName, int templateID)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "DeleteLicenseSettingsTemplate",
                ("eTemplateName", eTemplateName),
                ("templateID", templateID));
        }

        public static string ValidateQlmDll(this QlmLicense instance, string webServiceUrl)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "ValidateQlmDll");
        }

        public static string GetDashboardInfoEx(this QlmLicense instance, string webServiceUrl, string eCustomSearch, int recentOrdersPeriod, int upcomingRenewalsPeriod, string affiliateID)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "GetDashboardInfoEx",
                ("eCustomSearch", eCustomSearch),
                ("recentOrdersPeriod", recentOrdersPeriod),
                ("upcomingRenewalsPeriod", upcomingRenewalsPeriod),
                ("affiliateID", affiliateID));
        }

        public static string GetDashboardLicenseInfo(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerKey, string computerID)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "GetDashboardLicenseInfo",
                ("eActivationKey", eActivationKey),
                ("computerKey", computerKey),
                ("computerID", computerID));
        }

        public static string RemoteLogEvent(this QlmLicense instance, string webServiceUrl, string eSource, int eventID, int type, string category, string details)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "RemoteLogEvent",
                ("eSource", eSource),
                ("eventID", eventID),
                ("type", type),
                ("category", category),
                ("details", details));
        }

        /// <summary>
        /// location changes only when one of the four names is found, and is otherwise left as
        /// passed in. The names are tried in order, so a FloatingLicenseLocation element anywhere
        /// in the reply beats a Location element. The raw reply is returned.
        /// </summary>
        public static string GetFloatingLicenseLocation(this QlmLicense instance, string webServiceUrl, string eActivationKey, ref string location)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetFloatingLicenseLocation",
                ("eActivationKey", eActivationKey));

            var root = GetFirstResponseElement(response);
            if (root != null)
            {
                var locationElement = GetDescendantByLocalName(root, "FloatingLicenseLocation", "floatingLicenseLocation", "Location", "location");
                if (locationElement != null)
                {
                    location = locationElement.Value;
                }
            }

            return response;
        }

        public static string SetFloatingLicenseLocation(this QlmLicense instance, string webServiceUrl, string eActivationKey, string location)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "SetFloatingLicenseLocation",
                ("eActivationKey", eActivationKey),
                ("location", location));
        }

        /// <summary>
        /// value is reset to empty through the out argument and then filled from a Value element;
        /// the returned string is result or ZenvoTor markup.
        /// </summary>
        public static string GetServerPropertyEx(this QlmLicense instance, string webServiceUrl, string eProperty, string category, ref string value)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetServerPropertyEx",
                ("eProperty", eProperty),
                ("category", category));

            ParseStringResponse(response, "Value", out value, out response);

            return response;
        }

        public static string DownloadServerProperties(this QlmLicense instance, string webServiceUrl, string eFilter, ref string dataSet)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "DownloadServerProperties",
                ("eFilter", eFilter));

            ParseDataSetResponse(response, ref dataSet, out response);

            return response;
        }

        /// <summary>
        /// SubscriptionExpiryDate is tried first, then the fixed fallbacks in
        /// ParseDateTimeResponse. So a reply carrying only MaintenanceRenewalDate would still set
        /// subscriptionExpiryDate.
        /// </summary>
        public static string GetSubscriptionExpiryDate(this QlmLicense instance, string webServiceUrl, string eActivationKey, string eComputerKey, ref DateTime subscriptionExpiryDate)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetSubscriptionExpiryDate",
                ("eActivationKey", eActivationKey),
                ("eComputerKey", eComputerKey));

            ParseDateTimeResponse(response, "SubscriptionExpiryDate", ref subscriptionExpiryDate, out response);

            return response;
        }

        public static string UploadServerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UploadServerProperties",
                ("ePropertiesXml", ePropertiesXml));
        }

        public static string UploadServerPropertiesEx(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UploadServerPropertiesEx",
                ("ePropertiesXml", ePropertiesXml));
        }

        public static string SetServerProperties(this QlmLicense instance, string webServiceUrl, string ePropertiesXml)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "SetServerProperties",
                ("ePropertiesXml", ePropertiesXml));
        }

        public static string SetServerProperty(this QlmLicense instance, string webServiceUrl, string ePropertyName, string propertyCategory, string value)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "SetServerProperty",
                ("ePropertyName", ePropertyName),
                ("propertyCategory", propertyCategory),
                ("value", value));
        }

        public static string ArchiveLicenses(this QlmLicense instance, string webServiceUrl, string eActivationKeys, bool revoked, bool expiredTrials, int expiredDays, DateTime from, DateTime to, bool simulate)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "ArchiveLicenses",
                ("eActivationKeys", eActivationKeys),
                ("revoked", revoked),
                ("expiredTrials", expiredTrials),
                ("expiredDays", expiredDays),
                ("from", from),
                ("to", to),
                ("simulate", simulate));
        }

        public static string UnarchiveLicenses(this QlmLicense instance, string webServiceUrl, string eActivationKeys)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "UnarchiveLicenses",
                ("eActivationKeys", eActivationKeys));
        }

        /// <summary>
        /// The array is replaced only when the reply parses; a parsed reply without the
        /// GenericEmailProviders element replaces it with an empty array. The returned string is
        /// plain result text, since ParseStringCollectionResponse does not use markup.
        /// </summary>
        public static string GetGenericEmailProviders(this QlmLicense instance, string webServiceUrl, ref string[] genericEmailProviders)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetGenericEmailProviders");

            if (ParseStringCollectionResponse(response, "GenericEmailProviders", out var emailProviders, out response))
            {
                genericEmailProviders = new string[emailProviders.Count];
                emailProviders.CopyTo(genericEmailProviders, 0);
            }

            return response;
        }

        /// <summary>
        /// Same handling as GetGenericEmailProviders, reading the BannedEmailProviders element.
        /// </summary>
        public static string GetBannedEmailProviders(this QlmLicense instance, string webServiceUrl, ref string[] bannedEmailProviders)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetBannedEmailProviders");

            if (ParseStringCollectionResponse(response, "BannedEmailProviders", out var emailProviders, out response))
            {
                bannedEmailProviders = new string[emailProviders.Count];
                emailProviders.CopyTo(bannedEmailProviders, 0);
            }

            return response;
        }

        /// <summary>
        /// The count changes only when a NonInstalledOrdersCount element holds a valid int, and is
        /// otherwise left as passed in. The raw reply is returned.
        /// </summary>
        public static string GetNonInstalledOrdersCountEx(this QlmLicense instance, string webServiceUrl, string eFilter, ref int nonInstalledOrdersCount)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetNonInstalledOrdersCountEx",
                ("eFilter", eFilter));

            var root = GetFirstResponseElement(response);
            if (root != null)
            {
                var countElement = GetDescendantByLocalName(root, "NonInstalledOrdersCount", "nonInstalledOrdersCount");
                if (countElement != null && int.TryParse(countElement.Value, out var parsedCount))
                {
                    nonInstalledOrdersCount = parsedCount;
                }
            }

            return response;
        }

        /// <summary>
        /// Same parsing as GetNonInstalledOrdersCountEx; the request sends licenseModel and a date
        /// range instead of a filter.
        /// </summary>
        public static string GetNonInstalledOrdersCount(this QlmLicense instance, string webServiceUrl, int licenseModel, DateTime minDate, DateTime maxDate, ref int nonInstalledOrdersCount)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "GetNonInstalledOrdersCount",
                ("licenseModel", licenseModel),
                ("minDate", minDate),
                ("maxDate", maxDate));

            var root = GetFirstResponseElement(response);
            if (root != null)
            {
                var countElement = GetDescendantByLocalName(root, "NonInstalledOrdersCount", "nonInstalledOrdersCount");
                if (countElement != null && int.TryParse(countElement.Value, out var parsedCount))
                {
                    nonInstalledOrdersCount = parsedCount;
                }
            }

            return response;
        }

        public static string CheckOutForOfflineUsage(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, DateTime offlineExpiryDate)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "CheckOutForOfflineUsage",
                ("eActivationKey", eActivationKey),
                ("computerID", computerID),
                ("offlineExpiryDate", offlineExpiryDate));
        }

        public static string LogIn(this QlmLicense instance, string webServiceUrl, string userName, string ePassword)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "LogIn",
                ("userName", userName),
                ("ePassword", ePassword));
        }

        /// <summary>
        /// sessionToken is updated from the first of SessionToken, sessionToken, Token or token
        /// found in the reply; otherwise the caller's token is kept. The raw reply is returned, not
        /// a result string.
        /// </summary>
        public static string MobileAppLogin(this QlmLicense instance, string webServiceUrl, string userName, string ePassword, string deviceId, string deviceName, bool forceLogin, ref string sessionToken)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "MobileAppLogin",
                ("userName", userName),
                ("ePassword", ePassword),
                ("deviceId", deviceId),
                ("deviceName", deviceName),
                ("forceLogin", forceLogin));

            var root = GetFirstResponseElement(response);
            if (root != null)
            {
                var tokenElement = GetDescendantByLocalName(root, "SessionToken", "sessionToken", "Token", "token");
                if (tokenElement != null)
                {
                    sessionToken = tokenElement.Value;
                }
            }

            return response;
        }

        /// <summary>
        /// Same token handling as MobileAppLogin, without the forceLogin flag in the request.
        /// </summary>
        public static string MobileAppVerifySessionEx(this QlmLicense instance, string webServiceUrl, string userName, string ePassword, string deviceId, string deviceName, ref string sessionToken)
        {
            var response = instance.InvokeServiceMethod(webServiceUrl, "MobileAppVerifySessionEx",
                ("userName", userName),
                ("ePassword", ePassword),
                ("deviceId", deviceId),
                ("deviceName", deviceName));

            var root = GetFirstResponseElement(response);
            if (root != null)
            {
                var tokenElement = GetDescendantByLocalName(root, "SessionToken", "sessionToken", "Token", "token");
                if (tokenElement != null)
                {
                    sessionToken = tokenElement.Value;
                }
            }

            return response;
        }

        public static string MobileAppLogout(this QlmLicense instance, string webServiceUrl, string eUserName, string deviceId, string sessionToken)
        {
            return instance.InvokeServiceMethod(webServiceUrl, "MobileAppLogout",
                ("eUserName", eUserName),
                ("deviceId", deviceId),
                ("sessionToken", sessionToken));
        }

        /// <summary>
        /// Builds its dictionary directly and sends GetDataSetSchema without going through
        /// InvokeServiceMethod, but with the same case-insensitive keys and blocking wait. On a
        /// non-empty reply, dataSet follows ParseDataSetResponse's tiers and the result markup is
        /// returned.
        /// </summary>
        internal static string GetDataSetSchemaByQuery(QlmLicense instance, string webServiceUrl, string eSql, ref string dataSet)
        {
            var inputParams = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
            {
                ["eSql"] = eSql
            };

            var response = TransportGateway.SendViaTransportAsync(instance, webServiceUrl, "GetDataSetSchema", inputParams, CancellationToken.None).GetAwaiter().GetResult();

            // A null or empty reply is returned as it is, and dataSet is left alone. A non-empty
            // but malformed reply still becomes an empty string through the parser.
            if (!string.IsNullOrEmpty(response))
            {
                ParseDataSetResponse(response, ref dataSet, out response);
            }

            return response;
        }

        /// <summary>
        /// Maps a table or query name onto its schema operation and then sends that operation with
        /// no parameters. Matching is exact and case-sensitive. "&lt;Default&gt;" shares the
        /// license-info schema with LicenseKeys and qryLicenseInfo.
        /// </summary>
        internal static string GetTableSchema(QlmLicense instance, string webServiceUrl, string eTable, ref string dataSet)
        {
            var schemaMethod = string.Empty;
            switch (eTable)
            {
                case "qryLicenseInfo":
                case "LicenseKeys":
                case "<Default>":
                    schemaMethod = "GetLicenseInfoSchema";
                    break;
                case "Customers":
                case "qryCustomerInfo":
                    schemaMethod = "GetCustomersSchema";
                    break;
                case "qryActivationAttempts":
                case "ActivationAttempts":
                    schemaMethod = "GetActivationAttemptsSchema";
                    break;
                case "qryAnalyticsInstalls":
                case "AnalyticsInstalls":
                    schemaMethod = "GetAnalyticsInstallsSchema";
                    break;
                case "AuditTrail":
                    schemaMethod = "GetAuditTrailSchema";
                    break;
                case "LicenseHistory":
                case "qryLicenseHistoryInfo":
                    schemaMethod = "GetLicenseHistoryInfoSchema";
                    break;
                case "qryIllegalComputers":
                case "IllegalComputers":
                    schemaMethod = "GetIllegalComputersSchema";
                    break;
                case "qryActivationLog":
                case "ActivationLog":
                    schemaMethod = "GetActivationLogSchema";
                    break;
            }

            // An empty, non-null dictionary is sent, just as InvokeServiceMethod would send for a
            // call with no pairs.
            var emptyInput = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            var response = TransportGateway.SendViaTransportAsync(instance, webServiceUrl, schemaMethod, emptyInput, CancellationToken.None).GetAwaiter().GetResult();

            if (!string.IsNullOrEmpty(response))
            {
                ParseDataSetResponse(response, ref dataSet, out response);
            }

            return response;
        }

        /// <summary>
        /// Returns the inner markup of the first dataSet element anywhere in the reply. It returns
        /// empty text for a null, empty or malformed reply, or when no such element exists. It uses
        /// XmlDocument with XPath, so only the exact name dataSet matches, without the spelling
        /// variants GetDescendantByLocalName accepts.
        /// </summary>
        private static string ParseXmlResponse(string response)
        {
            var value = string.Empty;

            try
            {
                if (string.IsNullOrEmpty(response))
                {
                    return value;
                }

                var xmlDoc = new System.Xml.XmlDocument();
                // With XmlResolver cleared, LoadXml does not fetch external DTDs or entities that
                // the reply refers to.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(response);

                var node = xmlDoc.SelectSingleNode("//dataSet");

                if (node != null)
                {
                    value = node.InnerXml;

                    if (string.IsNullOrEmpty(value))
                    {
                        value = node.InnerText;
                    }
                }
            }
            catch { }

            return value;
        }

        /// <summary>
        /// Sends CancelMaintenancePlan for one key and returns the raw reply.
        /// CancelMaintenancePlanByFilter is the extension form that takes a filter instead.
        /// </summary>
        internal static string CancelMaintenancePlanByKey(QlmLicense instance, string webServiceUrl, string eActivationKey)
        {
            var inputParams = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
            {
                ["eActivationKey"] = eActivationKey
            };

            return TransportGateway.SendViaTransportAsync(instance, webServiceUrl, "CancelMaintenancePlan", inputParams, CancellationToken.None).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Sends the EnableGeneric operation with enable as a bool next to the field name and
        /// value, and returns the raw reply.
        /// </summary>
        internal static string EnableGenericFeature(QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, bool enable)
        {
            var inputParams = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
            {
                ["fieldName"] = fieldName,
                ["eFieldValue"] = eFieldValue,
                ["enable"] = enable
            };

            return TransportGateway.SendViaTransportAsync(instance, webServiceUrl, "EnableGeneric", inputParams, CancellationToken.None).GetAwaiter().GetResult();
        }
    }
}
