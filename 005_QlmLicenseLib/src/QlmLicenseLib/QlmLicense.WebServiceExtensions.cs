/*
 * Turns the XML text returned by license web-service calls into out and ref values, and can also
 * issue such a call synchronously. Each public Parse method first calls ParseLicenseXml to get the
 * root element and returns false only when the text is blank or not well-formed XML. It then finds
 * named elements, either through FindFirstMatchingElement or an inline ?? chain, and copies their
 * text or serialized markup into the caller's variables. A ref parameter is written only when a
 * matching element is found, so otherwise the caller keeps its prior value.
 */
using System.Xml.Linq;

namespace QlmLicenseLib;

public static partial class QlmLicenseWebServiceExtensions
{
    /// <summary>
    /// Packs the tuples into a dictionary and blocks on GetWebServiceBridgeResponseAsync until its
    /// string result is ready, with no way to cancel the call. If a key repeats, the later tuple's
    /// value replaces the earlier one.
    /// </summary>
    private static string AddRequestParameters(
        this QlmLicense license,
        string operationName,
        string apiVersion,
        params (string Key, object? Value)[] parameters)
    {
        var values = new Dictionary<string, object?>();
        foreach (var parameter in parameters)
        {
            values[parameter.Key] = parameter.Value;
        }

        // GetAwaiter().GetResult() rethrows the task's own exception rather than wrapping it in an
        // AggregateException.
        return license.GetWebServiceBridgeResponseAsync(operationName, apiVersion, values, CancellationToken.None).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Returns the document root, or null for null, empty, whitespace-only or malformed text.
    /// Callers treat null as the single failure case that makes them return false.
    /// </summary>
    private static XElement? ParseLicenseXml(string response)
    {
        if (string.IsNullOrWhiteSpace(response))
        {
            return null;
        }

        try
        {
            var document = XDocument.Parse(response);
            var envelope = document.Root;
            return envelope;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Tries each name in the order given and returns the first hit. Names are matched as plain
    /// XNames, so an element that carries a namespace never matches.
    /// </summary>
    private static XElement? FindFirstMatchingElement(XElement? root, params string[] localNames)
    {
        if (root == null)
        {
            return null;
        }

        foreach (var localName in localNames)
        {
            // A direct child is checked before the descendant search. Descendants walks in
            // document order, so a deeper match under an earlier sibling would otherwise win over
            // a later direct child.
            var element = root.Element(localName);
            if (element != null)
            {
                return element;
            }

            element = root.Descendants(localName).FirstOrDefault();
            if (element != null)
            {
                return element;
            }

            // Adds an alias with the first letter in upper case, for example "xmlData" becomes
            // "XmlData". A name that already starts with a capital yields the same name, and the
            // search simply runs again. An empty name throws at this indexing.
            var pascalAlias = char.ToUpperInvariant(localName[0]) + localName[1..];
            element = root.Element(pascalAlias);
            if (element == null)
            {
                element = root.Descendants(pascalAlias).FirstOrDefault();
            }

            if (element != null)
            {
                return element;
            }
        }

        return null;
    }

    /// <summary>
    /// The text of Result goes into dataSet. Without a Result element, a legacy DataSet, NewDataSet
    /// or xmlData element is used as markup. Failing that, the first leaf descendant is used, or
    /// the first descendant whose text holds "&lt;". Returns true for any parseable XML, even when
    /// nothing matched.
    /// </summary>
    public static bool ParseDataSetResponse(string response, ref string dataSet, out string result)
    {
        result = string.Empty;
        var responseEnvelope = ParseLicenseXml(response);
        bool hasResponseEnvelope = responseEnvelope != null;
        if (!hasResponseEnvelope)
        {
            return false;
        }

        XElement? resultElement = FindFirstMatchingElement(responseEnvelope!, "Result");
        bool hasResultElement = resultElement != null;
        if (hasResultElement)
        {
            dataSet = resultElement!.Value;
        }
        else
        {
            XElement? legacyDataSetElement = FindFirstMatchingElement(responseEnvelope!, "DataSet", "NewDataSet", "xmlData");
            bool hasLegacyDataSetElement = legacyDataSetElement != null;
            if (hasLegacyDataSetElement)
            {
                // ToString keeps the element's tags, so dataSet receives XML here, while the
                // Result branch gives text only.
                dataSet = legacyDataSetElement!.ToString();
            }
            else
            {
                IEnumerable<XElement> descendants = responseEnvelope!.Descendants();
                // Picks the first descendant that is a leaf, or one whose combined text contains a
                // literal "<", which is the case for escaped markup such as "&lt;row&gt;".
                Func<XElement, bool> predicate = static element =>
                    !element.HasElements
                    || element.Value.Contains("<");
                XElement? firstDescendant = descendants.FirstOrDefault(predicate);
                bool hasFirstDescendant = firstDescendant != null;
                // A leaf whose text holds "<" is serialized with its tags and its text re-escaped.
                // A plain leaf such as <Id>42</Id> gives just "42".
                if (hasFirstDescendant && (firstDescendant!.HasElements || firstDescendant.Value.Contains("<")))
                {
                    dataSet = firstDescendant.ToString();
                }
                else if (hasFirstDescendant)
                {
                    dataSet = firstDescendant!.Value;
                }
            }
        }

        // Message is read after the dataSet steps, so a Message element replaces whatever they
        // produced.
        XElement? messageElement = FindFirstMatchingElement(responseEnvelope!, "Message");
        bool hasMessageElement = messageElement != null;
        if (hasMessageElement)
        {
            dataSet = messageElement!.Value;
        }

        // An Error element wins over a description. Its full markup, tags included, goes into
        // result, and the method returns without the description check.
        XElement? errorElement = FindFirstMatchingElement(responseEnvelope!, "Error");
        bool hasErrorElement = errorElement != null;
        if (hasErrorElement)
        {
            result = errorElement!.ToString();
            return true;
        }

        XElement? descriptionElement = FindFirstMatchingElement(responseEnvelope!, "Description", "ErrorDescription");
        bool hasDescriptionElement = descriptionElement != null;
        if (hasDescriptionElement)
        {
            result = descriptionElement!.ToString();
        }

        return true;
    }

    /// <summary>
    /// Works like ParseDataSetResponse, except that the Result text is trimmed, there is no legacy
    /// DataSet lookup and no Message override.
    /// </summary>
    public static bool ParseDownloadUserAccountsResponse(string response, ref string dataSet, out string result)
    {
        result = string.Empty;
        var responseEnvelope = ParseLicenseXml(response);
        bool hasResponseEnvelope = responseEnvelope != null;
        if (!hasResponseEnvelope)
        {
            return false;
        }

        XElement? resultElement = FindFirstMatchingElement(responseEnvelope!, "Result");
        bool hasResultElement = resultElement != null;
        if (hasResultElement)
        {
            dataSet = resultElement!.Value;
            dataSet = dataSet.Trim();
        }
        else
        {
            IEnumerable<XElement> descendants = responseEnvelope!.Descendants();
            Func<XElement, bool> predicate = static element =>
                !element.HasElements
                || element.Value.Contains("<");
            XElement? firstDescendant = descendants.FirstOrDefault(predicate);
            bool hasFirstDescendant = firstDescendant != null;
            if (hasFirstDescendant && (firstDescendant!.HasElements || firstDescendant.Value.Contains("<")))
            {
                dataSet = firstDescendant.ToString();
            }
            else if (hasFirstDescendant)
            {
                dataSet = firstDescendant!.Value;
            }
        }

        XElement? errorElement = FindFirstMatchingElement(responseEnvelope!, "Error");
        bool hasErrorElement = errorElement != null;
        if (hasErrorElement)
        {
            result = errorElement!.ToString();
            return true;
        }

        XElement? descriptionElement = FindFirstMatchingElement(responseEnvelope!, "Description", "ErrorDescription");
        bool hasDescriptionElement = descriptionElement != null;
        if (hasDescriptionElement)
        {
            result = descriptionElement!.ToString();
        }

        return true;
    }

    /// <summary>
    /// Keeps dateValue unchanged unless the found element's text parses as a date. With
    /// RoundtripKind, a trailing "Z" gives a Utc Kind, and text with no designator gives
    /// Unspecified.
    /// </summary>
    public static bool ParseDateTimeDataSetResponse(string response, string dateElementName, ref DateTime dateValue, ref string dataSet, out string result)
    {
        result = string.Empty;
        var responseEnvelope = ParseLicenseXml(response);
        bool hasResponseEnvelope = responseEnvelope != null;
        if (!hasResponseEnvelope)
        {
            return false;
        }

        // FindFirstMatchingElement already tries the capitalized alias, so the second name repeats
        // that search. An empty dateElementName throws here.
        XElement? dateElement = FindFirstMatchingElement(responseEnvelope!, dateElementName, char.ToUpperInvariant(dateElementName[0]) + dateElementName[1..]);
        bool hasDateElement = dateElement != null;
        if (hasDateElement)
        {
            var isDateTime = DateTime.TryParse(dateElement!.Value, QlmLicense.Culture, System.Globalization.DateTimeStyles.RoundtripKind, out var parsedDateValue);
            if (isDateTime)
            {
                dateValue = parsedDateValue;
            }
        }

        XElement? dataSetElement = FindFirstMatchingElement(responseEnvelope!, "DataSet", "NewDataSet", "xmlData");
        bool hasDataSet1 = dataSetElement != null;
        if (hasDataSet1)
        {
            // Here dataSet receives the element's text content only, unlike ParseDataSetResponse,
            // which stores the same element as markup.
            dataSet = dataSetElement!.Value;
        }

        XElement? errorElement = FindFirstMatchingElement(responseEnvelope!, "Error");
        if (errorElement != null)
        {
            result = errorElement.ToString();
            return true;
        }

        XElement? descriptionElement = FindFirstMatchingElement(responseEnvelope!, "Description", "ErrorDescription");
        bool hasDescriptionElement = descriptionElement != null;
        if (hasDescriptionElement)
        {
            result = descriptionElement!.ToString();
        }

        return true;
    }

    /// <summary>
    /// Uses inline ?? chains in place of FindFirstMatchingElement. The DataSet names are tried
    /// without capitalized aliases.
    /// </summary>
    public static bool ParseDateTimeDataSetResponse_Old(string response, string dateElementName, ref DateTime dateValue, ref string dataSet, out string result)
    {
        result = string.Empty;
        var responseEnvelope = ParseLicenseXml(response);
        bool hasResponseEnvelope = responseEnvelope != null;
        if (!hasResponseEnvelope)
        {
            return false;
        }

        XElement? dateElement = responseEnvelope!.Element(dateElementName)
            ?? responseEnvelope.Descendants(dateElementName).FirstOrDefault()
            ?? responseEnvelope.Element(char.ToUpperInvariant(dateElementName[0]) + dateElementName[1..])
            ?? responseEnvelope.Descendants(char.ToUpperInvariant(dateElementName[0]) + dateElementName[1..]).FirstOrDefault();
        DateTime parsedDateValue = default;
        var isDateTime = dateElement != null && DateTime.TryParse(dateElement!.Value, QlmLicense.Culture, System.Globalization.DateTimeStyles.RoundtripKind, out parsedDateValue);
        if (isDateTime)
        {
            dateValue = parsedDateValue;
        }

        XElement? dataSetElement = responseEnvelope!.Element("DataSet")
            ?? responseEnvelope.Descendants("DataSet").FirstOrDefault()
            ?? responseEnvelope.Element("NewDataSet")
            ?? responseEnvelope.Descendants("NewDataSet").FirstOrDefault()
            ?? responseEnvelope.Element("xmlData")
            ?? responseEnvelope.Descendants("xmlData").FirstOrDefault();
        var hasDataSet1 = dataSetElement != null;
        if (hasDataSet1)
        {
            dataSet = dataSetElement!.Value;
        }

        // Result is preferred to Error, and result receives only the element's text, not its
        // markup.
        XElement? resultElement = responseEnvelope!.Element("Result")
            ?? responseEnvelope.Descendants("Result").FirstOrDefault()
            ?? responseEnvelope.Element("Error")
            ?? responseEnvelope.Descendants("Error").FirstOrDefault();
        var hasResultElement = resultElement != null;
        if (hasResultElement)
        {
            result = resultElement!.Value;
        }

        return true;
    }

    /// <summary>
    /// The date search falls back from elementName and its capitalized form to ResponseDateTime and
    /// then Value. Because descendants are searched, any nested element named Value can supply the
    /// date.
    /// </summary>
    public static bool ParseDateTimeResponse(string response, string elementName, ref DateTime dateValue, out string result)
    {
        result = string.Empty;
        var responseEnvelope = ParseLicenseXml(response);
        bool hasResponseEnvelope = responseEnvelope != null;
        if (!hasResponseEnvelope)
        {
            return false;
        }

        XElement? dateElement = responseEnvelope!.Element(elementName)
            ?? responseEnvelope.Descendants(elementName).FirstOrDefault()
            ?? responseEnvelope.Element(char.ToUpperInvariant(elementName[0]) + elementName[1..])
            ?? responseEnvelope.Descendants(char.ToUpperInvariant(elementName[0]) + elementName[1..]).FirstOrDefault()
            ?? responseEnvelope.Element("ResponseDateTime")
            ?? responseEnvelope.Descendants("ResponseDateTime").FirstOrDefault()
            ?? responseEnvelope.Element("Value")
            ?? responseEnvelope.Descendants("Value").FirstOrDefault();
        DateTime parsedDateValue = default;
        var isDateTime = dateElement != null && DateTime.TryParse(dateElement!.Value, QlmLicense.Culture, System.Globalization.DateTimeStyles.RoundtripKind, out parsedDateValue);
        if (isDateTime)
        {
            dateValue = parsedDateValue;
        }

        XElement? resultElement = responseEnvelope!.Element("Result")
            ?? responseEnvelope.Descendants("Result").FirstOrDefault()
            ?? responseEnvelope.Element("Error")
            ?? responseEnvelope.Descendants("Error").FirstOrDefault();
        var hasResultElement = resultElement != null;
        if (hasResultElement)
        {
            // Only the element's text is stored, so a Result or Error containing child elements
            // gives their concatenated text.
            result = resultElement!.Value;
        }

        return true;
    }
}
