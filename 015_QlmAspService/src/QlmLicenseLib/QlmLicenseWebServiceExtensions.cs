/*
 * Posts requests to a licensing web service and turns its XML replies into plain values for
 * callers. CallWebService gathers named parameters into a dictionary and waits on PostValueXml for
 * the reply text. Each Parse method first calls ParseResponseXml and returns false when that gives
 * no root. It then uses FindElementByPath to pick a payload element and a status element, trying
 * fallback names in turn. When nothing matches, ref parameters keep the caller's value and out
 * strings stay empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        #region Web Service Validation Method Extensions
        private static string CallWebService(this QlmLicense license, string url, string action,
            params (string Name, object Value)[] parameters)
        {
            // Keys compare case-insensitively, so two parameters whose names differ only in case
            // collapse into one entry, and the later one's value wins through the indexer.
            var encryptedParameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var parameter in parameters)
            {
                encryptedParameters[parameter.Name] = parameter.Value;
            }

            // Blocks the calling thread until the post completes, with no way to cancel;
            // GetAwaiter().GetResult() rethrows the task's own exception rather than wrapping it
            // in an AggregateException.
            return license.PostValueXml(url, action, encryptedParameters, CancellationToken.None).GetAwaiter().GetResult();
        }

        private static XElement? ParseResponseXml(string response)
        {
            // Empty or whitespace-only replies map to null, the same as malformed XML, so every
            // Parse method reports both cases as false.
            if (string.IsNullOrWhiteSpace(response))
            {
                return null;
            }

            try
            {
                // Only the document's root element is kept; a document with a declaration but no
                // root yields null here.
                var result = XDocument.Parse(response).Root;
                // Writes the root's local name, or an empty line when it is null, to the trace
                // listeners under a "Debug Assertion" category.
                System.Diagnostics.Trace.WriteLine(result?.Name.LocalName, "Debug Assertion");

                return result;
            }
            catch
            {
                //Invalid XML
                return null;
            }
        }

        /// <summary>
        /// Names are tried in the order given, and each name is fully searched before the next is
        /// tried. For each name the search checks direct children, then descendants at any depth,
        /// then the same two with the first letter lowercased. For the names "ValidationResponse"
        /// and "ValidationResult", a ValidationResponse nested deep in the tree is returned ahead
        /// of a ValidationResult that is a direct child. Plain string names carry no XML namespace,
        /// so elements in a default namespace do not match.
        /// </summary>
        private static XElement? FindElementByPath(XElement? root, params string[] names)
        {
            if (root == null)
            {
                return null;
            }

            foreach (var name in names)
            {
                var result = root.Elements(name).FirstOrDefault();
                if (result != null)
                {
                    return result;
                }

                result = root.Descendants(name).FirstOrDefault();
                if (result != null)
                {
                    return result;
                }

                // An empty name makes Substring throw ArgumentOutOfRangeException here, after the
                // two exact-name lookups have already failed.
                var convertedName = name.Substring(0, 1).ToLower() + name.Substring(1);
                result = root.Elements(convertedName).FirstOrDefault();
                if (result != null)
                {
                    return result;
                }

                result = root.Descendants(convertedName).FirstOrDefault();
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns false only when the reply is not usable XML; a parsed reply with none of the
        /// expected elements still returns true, with dataSet unchanged and result empty.
        /// </summary>
        public static bool ParseDataSetResponse(string response, ref string dataSet, out string result)
        {
            result = string.Empty;

            var root = ParseResponseXml(response);
            if (root == null)
            {
                //Invalid XML
                return false;
            }

            // The Validation element's inner text is taken as the data set. The lookups below are
            // used only when it is missing.
            var element = FindElementByPath(root, "Validation");
            if (element != null)
            {
                dataSet = element.Value;
            }
            else
            {
                element =
                    FindElementByPath(root, "ValidationResponse",
                        "ValidationResult",
                        "SimpleValidateResult");
                if (element != null)
                {
                    // Convert.ToString on an XElement calls its ToString, so dataSet gets the
                    // element's markup including its own tags, not only its text.
                    dataSet = Convert.ToString(element);
                }
                else
                {
                    var installationElement = root.Elements().FirstOrDefault(XmlElementFilters.Instance.MatchesProductElement);
                    if (installationElement != null)
                    {
                        // A child with sub-elements, or whose text passes EqualsIgnoreCase against
                        // "Installation", is kept as markup. Otherwise only its text is used.
                        if (installationElement.HasElements ||
                            installationElement.Value.EqualsIgnoreCase("Installation"))
                        {
                            dataSet = Convert.ToString(installationElement);
                        }
                        else
                        {
                            dataSet = installationElement.Value;
                        }
                    }
                }
            }

            // Runs after the branches above and overwrites whatever they placed in dataSet
            // whenever an EncryptedValidationStatus element exists.
            element = FindElementByPath(root, "EncryptedValidationStatus");
            if (element != null)
            {
                dataSet = element.Value;
            }

            element = FindElementByPath(root, "ValidationStatus");
            if (element != null)
            {
                // The status is returned as markup. The SimpleValidateStatus and ErrorMessage
                // lookups below run only when ValidationStatus is absent.
                result = Convert.ToString(element);

                return true;
            }

            element = FindElementByPath(root, "SimpleValidateStatus", "ErrorMessage");
            if (element != null)
            {
                result = Convert.ToString(element);
            }

            return true;
        }

        public static bool ParseDownloadUserAccountsResponse(string response, ref string dataSet, out string result)
        {
            result = string.Empty;

            var root = ParseResponseXml(response);
            if (root == null)
            {
                //Invalid XML
                return false;
            }

            // The GetDatasetResult content is passed through SingletonHolder2664.GetContent, and
            // that string then goes through SingletonHolder2674.Transform before being stored.
            var element = FindElementByPath(root, "GetDatasetResult");
            if (element != null)
            {
                dataSet = Convert.ToString(SingletonHolder2664.GetContent(element));
                dataSet = SingletonHolder2674.Transform(dataSet);
            }
            else
            {
                var accountsElement = root.Elements().FirstOrDefault(XmlElementFilters.Instance.MatchesLicenseElement);
                if (accountsElement != null)
                {
                    // The same rule as the installation branch: markup is kept when the element
                    // has children or its text matches the StringDecoder value; otherwise plain
                    // text is used.
                    if (accountsElement.HasElements ||
                        accountsElement.Value.EqualsIgnoreCase(StringDecoder.GetString(333037)))
                    {
                        dataSet = Convert.ToString(accountsElement);
                    }
                    else
                    {
                        dataSet = accountsElement.Value;
                    }
                }
            }

            element = FindElementByPath(root, "GetDatasetStatus");
            if (element != null)
            {
                result = Convert.ToString(element);

                return true;
            }

            element = FindElementByPath(root, "GetDatasetStatus", "ErrorMessage");
            if (element != null)
            {
                result = Convert.ToString(element);
            }

            return true;
        }

        public static bool ParseDateTimeDataSetResponse(string response, string dateElementName,
            ref DateTime dateValue, ref string dataSet, out string result)
        {
            result = string.Empty;

            var root = ParseResponseXml(response);
            if (root == null)
            {
                //Invalid XML
                return false;
            }

            // Slicing with [..1] throws on an empty dateElementName, so callers must pass a name
            // with at least one character.
            var element = FindElementByPath(root, dateElementName, dateElementName[..1].ToLower() + dateElementName[1..]);
            if (element != null)
            {
                // Parsing uses the current culture. If the text does not parse, dateValue keeps
                // the caller's value while the method still goes on to read the data set and
                // status.
                if (DateTime.TryParse(element.Value, CultureInfo.CurrentCulture, DateTimeStyles.RoundtripKind,
                        out var date))
                {
                    dateValue = date;
                }
            }

            // Validation, EncryptedValidationStatus and Value are tried in that order, and the
            // first match supplies the data set text.
            element = FindElementByPath(root, "Validation", "EncryptedValidationStatus", "Value");
            if (element != null)
            {
                dataSet = element.Value;
            }

            element = FindElementByPath(root, "ValidationStatus");
            if (element != null)
            {
                result = Convert.ToString(element);

                return true;
            }

            element = FindElementByPath(root, "ValidationStatus", "ErrorMessage");
            if (element != null)
            {
                result = Convert.ToString(element);
            }

            return true;
        }

        public static bool ParseDateTimeDataSetResponse_Old(string response, string dateElementName,
            ref DateTime dateValue, ref string dataSet, out string result)
        {
            result = string.Empty;

            var root = ParseResponseXml(response);
            if (root == null)
            {
                //Invalid XML
                return false;
            }

            var element = FindElementByPath(root, dateElementName, dateElementName[..1].ToLower() + dateElementName[1..]);
            if (element != null)
            {
                if (DateTime.TryParse(element.Value, CultureInfo.CurrentCulture, DateTimeStyles.RoundtripKind,
                        out var date))
                {
                    dateValue = date;
                }
            }

            // This variant tries different fallback names for the data set, and below it stores
            // the status element's plain text rather than its markup.
            element = FindElementByPath(root, "EncryptedValidationStatus", "Value", "AesEncryptedString");
            if (element != null)
            {
                dataSet = element.Value;
            }

            element = FindElementByPath(root, "ValidationStatus", "ErrorMessage");
            if (element != null)
            {
                result = element.Value;
            }

            return true;
        }

        public static bool ParseDateTimeResponse(string response, string elementName, ref DateTime dateValue,
            out string result)
        {
            result = string.Empty;

            var root = ParseResponseXml(response);
            if (root == null)
            {
                //Invalid XML
                return false;
            }

            // ServerTime and result serve as fallbacks after the requested name and its
            // lowercase-first form.
            var element = FindElementByPath(root, elementName, elementName[..1].ToLower() + elementName[1..],
                "ServerTime", "result");
            if (element != null)
            {
                if (DateTime.TryParse(element.Value, CultureInfo.CurrentCulture, DateTimeStyles.RoundtripKind,
                        out var date))
                {
                    dateValue = date;
                }
            }

            // The status is stored as text only, so callers see the message without tags.
            element = FindElementByPath(root, "Status", "Error");
            if (element != null)
            {
                result = element.Value;
            }

            return true;
        }

        public static bool ParseStringResponse(string response, string elementName, out string value, out string result)
        {
            value = string.Empty;
            result = string.Empty;

            var root = ParseResponseXml(response);
            if (root == null)
            {
                //Invalid XML
                return false;
            }

            // A missing element leaves value as the empty string; the method's return value does
            // not show whether it was found.
            XElement element = FindElementByPath(root, elementName, elementName[..1].ToLower() + elementName[1..]);
            if (element != null)
            {
                value = element.Value;
            }

            // Status is returned as markup. The ValidationStatus and ErrorMessage lookups below
            // run only when no Status element exists.
            element = FindElementByPath(root, "Status");
            if (element != null)
            {
                result = Convert.ToString(element);

                return true;
            }

            element = FindElementByPath(root, "ValidationStatus", "ErrorMessage");
            if (element != null)
            {
                result = Convert.ToString(element);
            }

            return true;
        }

        public static bool ParseStringResponse_Old(string response, string elementName, out string value,
            out string result)
        {
            value = string.Empty;
            result = string.Empty;

            var root = ParseResponseXml(response);
            if (root == null)
            {
                //Invalid XML
                return false;
            }

            XElement element = FindElementByPath(root, elementName, elementName[..1].ToLower() + elementName[1..]);
            if (element != null)
            {
                value = element.Value;
            }

            // Unlike ParseStringResponse, this variant also accepts an Error element and stores
            // plain text.
            element = FindElementByPath(root, "Status", "Error");
            if (element != null)
            {
                result = element.Value;
            }

            return true;
        }

        /// <summary>
        /// Text "42" sets value to 42 and the method returns true. Text "4x" leaves value at 0 and
        /// the method returns false, though result is still filled from any status element.
        /// </summary>
        public static bool ParseIntResponse(string response, string elementName, out int value, out string result)
        {
            value = 0;
            result = string.Empty;

            var root = ParseResponseXml(response);
            if (root == null)
            {
                //Invalid XML
                return false;
            }

            XElement element = FindElementByPath(root, elementName, elementName[..1].ToLower() + elementName[1..]);
            // On a missing element or unparsable text, value stays 0, and unparsable text returns
            // false.
            bool parsed = element == null || int.TryParse(element.Value, out value);

            element = FindElementByPath(root, "ValidationStatus");
            if (element != null)
            {
                result = Convert.ToString(element);

                return parsed;
            }

            element = FindElementByPath(root, "ExportDatasetStatus", "Error");
            if (element != null)
            {
                result = Convert.ToString(element);
            }

            return parsed;
        }

        public static bool ParseBytesResponse(string response, string elementName, out byte[]? bytes, out string result)
        {
            bytes = null;
            result = string.Empty;

            var root = ParseResponseXml(response);
            if (root == null)
            {
                //Invalid XML
                return false;
            }

            // Encrypted and EncryptedBytes serve as fallbacks after the requested name and its
            // lowercase-first form.
            XElement? element = FindElementByPath(root, elementName, elementName[..1].ToLower() + elementName[1..],
                "Encrypted", "EncryptedBytes");
            if (element != null)
            {
                if (!string.IsNullOrWhiteSpace(element.Value))
                {
                    try
                    {
                        // Text "AQID" decodes to the bytes 1, 2 and 3. Text that is not valid
                        // Base64 is swallowed by the catch, so bytes stays null while the method
                        // still returns true.
                        bytes = Convert.FromBase64String(element.Value);
                    }
                    catch
                    {
                    }
                }
            }

            XElement? statusXml = FindElementByPath(root, "Status");
            if (statusXml != null)
            {
                result = Convert.ToString(statusXml);

                return true;
            }

            // This lookup runs only when no Status element exists; an Error element is preferred
            // over a Message element.
            XElement? messageXml = FindElementByPath(root, "Error", "Message");
            if (messageXml != null)
            {
                result = Convert.ToString(messageXml);
            }

            return true;
        }
        #endregion
    }
}
