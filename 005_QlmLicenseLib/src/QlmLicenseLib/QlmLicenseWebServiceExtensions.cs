/*
 * Helpers that turn an XML web-service reply string into typed out values: a string, an int,
 * Base64-decoded bytes, a list of strings, or a server version with two update dates. Each parser
 * first converts the reply with ToXml and returns false, with its out values at their defaults,
 * when that yields no root. Otherwise it looks up the wanted element under its given name and
 * under a variant with the first letter lowercased, and copies any ErrMsg text into result. The
 * methods share no state and can be called in any order.
 */
using System;
using System.Xml.Linq;
using System.Collections.Specialized;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        #region Extension Methods - String Response Helpers

        /// <summary>
        /// Returns true whenever the reply has a root, even if neither the value element nor ErrMsg
        /// is present, so callers must inspect value and result to tell a missing element from an
        /// empty one. elementName needs at least one character, because elementName[0] throws on an
        /// empty string.
        /// </summary>
        public static bool ParseStringResponse(string response, string elementName, out string value, out string result)
        {
            value = string.Empty;
            result = string.Empty;

            XElement root = response.ToXml();
            if (root == null)
            {
                return false;
            }

            // Search for the element with or without a namespace prefix.
            XElement element = root.FindDescendantWithOrWithoutNamespacePrefix(elementName, char.ToLower(elementName[0]) + elementName.Substring(1));
            if (element != null)
            {
                value = element.Value;
            }
            // The exact name ErrMsg is tried first, and the search is repeated with errMsg also
            // allowed only if that finds nothing; result stays empty when neither appears.
            XElement errorElement = root.FindDescendantWithOrWithoutNamespacePrefix("ErrMsg");
            if (errorElement != null)
            {
                result = errorElement.Value;
            }
            else
            {
                XElement resultElement = root.FindDescendantWithOrWithoutNamespacePrefix("ErrMsg", "errMsg");
                if (resultElement != null)
                {
                    result = resultElement.Value;
                }
            }

            return true;
        }

        // Old version kept for reference...
        public static bool ParseStringResponse_Old(string response, string elementName, out string value, out string result)
        {
            // Behaves like ParseStringResponse, except that ErrMsg and errMsg are looked up
            // together in one call instead of trying ErrMsg alone first.
            value = string.Empty;
            result = string.Empty;

            XElement root = response.ToXml();
            if (root == null)
            {
                return false;
            }

            XElement element = root.FindDescendantWithOrWithoutNamespacePrefix(elementName, char.ToLower(elementName[0]) + elementName.Substring(1));
            if (element != null)
            {
                value = element.Value;
            }

            XElement resultElement = root.FindDescendantWithOrWithoutNamespacePrefix("ErrMsg", "errMsg");
            if (resultElement != null)
            {
                result = resultElement.Value;
            }
            return true;
        }

        #endregion

        #region Extension Methods - Integer Response Helpers

        /// <summary>
        /// Unlike the string and byte helpers, the return value also reports whether the element
        /// text is an int. For example, "42" gives value 42 and true, "abc" gives 0 and false, and
        /// a missing element gives 0 and true.
        /// </summary>
        public static bool ParseIntResponse(string response, string elementName, out int value, out string result)
        {
            value = 0;
            result = string.Empty;

            XElement root = response.ToXml();
            if (root == null)
            {
                return false;
            }

            // Only the first character is lowercased, so "LicenseKey" is also searched as
            // "licenseKey"; the rest of the name keeps its case.
            XElement element = root.FindDescendantWithOrWithoutNamespacePrefix(elementName, char.ToLower(elementName[0]) + elementName.Substring(1));
            // TryParse writes 0 to value when it fails, and the failure is returned.
            bool parsed = element == null || int.TryParse(element.Value, out value);

            XElement errorElement = root.FindDescendantWithOrWithoutNamespacePrefix("ErrMsg");
            if (errorElement != null)
            {
                result = errorElement.Value;
            }
            else
            {
                XElement resultElement = root.FindDescendantWithOrWithoutNamespacePrefix("ErrMsg", "errMsg");
                if (resultElement != null)
                {
                    result = resultElement.Value;
                }
            }

            // ErrMsg is read even when the number fails to parse, so result can carry the server's
            // explanation alongside a false return.
            return parsed;
        }

        #endregion

        #region Extension Methods - Byte Array Response Helpers

        /// <summary>
        /// The value element is searched under four names: the given one, its
        /// first-letter-lowercased form, responseData and binary.
        /// </summary>
        public static bool ParseBytesResponse(string response, string elementName, out byte[] bytes, out string result)
        {
            bytes = null;
            result = string.Empty;

            XElement root = response.ToXml();
            if (root == null)
            {
                return false;
            }

            XElement element = root.FindDescendantWithOrWithoutNamespacePrefix(elementName, char.ToLower(elementName[0]) + elementName.Substring(1), "responseData", "binary");
            // Blank text is skipped, so an empty element leaves bytes null rather than producing
            // an empty array.
            if (element != null && !string.IsNullOrWhiteSpace(element.Value))
            {
                try
                {
                    // Invalid Base64 is swallowed by the empty catch, so bytes stays null while
                    // the method still returns true; a null bytes therefore means missing, blank
                    // or undecodable data.
                    bytes = Convert.FromBase64String(element.Value);
                }
                catch { }
            }

            XElement errorElement = root.FindDescendantWithOrWithoutNamespacePrefix("ErrMsg");
            if (errorElement != null)
            {
                result = errorElement.Value;
            }
            else
            {
                XElement resultElement = root.FindDescendantWithOrWithoutNamespacePrefix("ErrMsg", "errMsg");
                if (resultElement != null)
                {
                    result = resultElement.Value;
                }
            }

            return true;
        }

        // Old version kept for reference...
        public static bool ParseBytesResponse_Old(string response, string elementName, out byte[] bytes, out string result)
        {
            // Decodes exactly as ParseBytesResponse does; only the error lookup differs, using one
            // call with both spellings.
            bytes = null;
            result = string.Empty;

            XElement root = response.ToXml();
            if (root == null)
            {
                return false;
            }

            XElement element = root.FindDescendantWithOrWithoutNamespacePrefix(elementName, char.ToLower(elementName[0]) + elementName.Substring(1), "responseData", "binary");
            if (element != null && !string.IsNullOrWhiteSpace(element.Value))
            {
                try
                {
                    bytes = Convert.FromBase64String(element.Value);
                }
                catch { }
            }

            XElement resultElement = root.FindDescendantWithOrWithoutNamespacePrefix("ErrMsg", "errMsg");
            if (resultElement != null)
            {
                result = resultElement.Value;
            }

            return true;
        }

        #endregion

        #region Extension Methods - String Collection Response Helpers

        public static bool ParseStringCollectionResponse(string response, string elementName, out StringCollection collection, out string result)
        {
            // The collection is created before the XML check, so callers get an empty, non-null
            // collection even when false is returned.
            collection = new StringCollection();
            result = string.Empty;

            XElement root = response.ToXml();
            if (root == null)
            {
                return false;
            }

            XElement element = root.FindDescendantWithOrWithoutNamespacePrefix(elementName, char.ToLower(elementName[0]) + elementName.Substring(1));
            if (element != null)
            {
                // Elements whose local name is "string" match in any namespace. It
                // also collects nested ones at any depth, in document order.
                foreach (XElement child in element.Descendants())
                {
                    if (child.Name.LocalName == "string")
                    {
                        collection.Add(child.Value);
                    }
                }
            }
            // Here ErrMsg and errMsg are looked up in a single call, without the separate
            // exact-name attempt the other current helpers make first.
            XElement resultElement = root.FindDescendantWithOrWithoutNamespacePrefix("ErrMsg", "errMsg");
            if (resultElement != null)
            {
                result = resultElement.Value;
            }

            return true;
        }

        #endregion

        #region Extension Methods - ServerInfo Parsing Helpers

        /// <summary>
        /// The element names are fixed rather than passed in, and each is searched under that
        /// single spelling only.
        /// </summary>
        public static bool ParseServerInfoResponse(string response, out string dbVersion, out DateTime dateLastProductUpdate, out DateTime dateLastAffiliatesUpdate)
        {
            dbVersion = string.Empty;
            dateLastProductUpdate = DateTime.MinValue;
            dateLastAffiliatesUpdate = DateTime.MinValue;

            XElement root = response.ToXml();
            if (root == null)
            {
                return false;
            }

            XElement version = root.FindDescendantWithOrWithoutNamespacePrefix("version");
            if (version != null)
            {
                dbVersion = version.Value;
            }

            XElement productUpdate = root.FindDescendantWithOrWithoutNamespacePrefix("dateLastProductUpdate");
            // The empty bodies just discard TryParse's result. On a failed parse DateTime.TryParse
            // writes default(DateTime), which equals DateTime.MinValue, so a missing date and an
            // unparseable date both end up as MinValue.
            if (productUpdate != null && DateTime.TryParse(productUpdate.Value, out dateLastProductUpdate)) {}

            XElement affiliatesUpdate = root.FindDescendantWithOrWithoutNamespacePrefix("dateLastAffiliatesUpdate");
            if (affiliatesUpdate != null && DateTime.TryParse(affiliatesUpdate.Value, out dateLastAffiliatesUpdate))
            {}

            // Returns true even when all three elements are absent, so an empty dbVersion and
            // MinValue dates are the only sign that nothing was found.
            return true;
        }

        #endregion
    }
}
