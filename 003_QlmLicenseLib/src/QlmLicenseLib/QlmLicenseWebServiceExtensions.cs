/*
 * Turns SOAP responses from a license web service into strings and dates, and can send a named
 * SOAP call with parameters. Each public parser gets the response root from TryLoadRootElement and
 * returns false when there is none, meaning a blank response or one that fails to parse; otherwise
 * it returns true. Parsers then look up elements with FindElementByPath and write what they find
 * into ref and out parameters. A ref value stays unchanged when its element is missing, so callers
 * supply the defaults.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Xml.Linq;

namespace QlmLicenseLib {
    public static class QlmLicenseWebServiceExtensions {
        /// <summary>
        /// Sends the call synchronously by blocking on CallRequest with the system default proxy,
        /// so an exception from the request reaches the caller directly rather than wrapped.
        /// </summary>
        private static string InvokeServiceWithParams( this QlmLicense license, string soapMethod, string Url, params ( string parameterName, object parameterValue )[] parameters ) {
            Dictionary<string, object> parms = new( StringComparer.OrdinalIgnoreCase );

            foreach( ( string parameterName, object parameterValue ) in parameters ) {
                // Uses the indexer rather than Add, so repeated names do not throw and the last
                // one wins; ("Key",1),("key",2) leaves one entry holding 2 because the comparer
                // ignores case.
                parms[parameterName] = parameterValue;
            }

            string result = license.CallRequest( soapMethod, Url, parms, HttpClient.DefaultProxy ).GetAwaiter().GetResult();

            return result;
        }
        /// <summary>
        /// Returns null for a blank response, and swallows any exception raised while parsing or
        /// locating the SOAP response element.
        /// </summary>
        private static XElement TryLoadRootElement( string response ) {
            if( string.IsNullOrWhiteSpace( response ) )
                return null;
            XElement root = null;
            try {
                XDocument doc = XDocument.Parse( response );
                XElement resultRoot = doc.GetSoapResponseElement();
                root = resultRoot;
            }
            catch { root = null; }

            return root;
        }
        /// <summary>
        /// Tries each name in turn: as a direct child, then as any descendant in document order,
        /// then the same two steps with the first letter lowercased. The first match wins, so an
        /// earlier name found deep in the tree beats a later name that is a direct child. String
        /// names carry no namespace, so namespaced elements are not matched.
        /// </summary>
        private static XElement FindElementByPath( XElement root, params string[] elementNames ) {
            XElement element;
            if( root is null )
                return null;
            foreach( string elementName in elementNames ) {
                element = root.Element( elementName );
                if( element != null )
                    return element;
                element = root.Descendants( elementName ).FirstOrDefault();
                if( element != null )
                    return element;
                // Lowercases only the first character, so "DataSetText" becomes "dataSetText".
                string alternateName = char.ToLowerInvariant( elementName[0] ) + elementName.Substring( 1 );
                element = root.Element( alternateName );
                if( element is null )
                    element = root.Descendants( alternateName ).FirstOrDefault();
                if( element != null )
                    return element;
            }
            return null;
        }
        /// <summary>
        /// Fills dataSet from the first source that matches. The order is DataSetText text, then
        /// DataSet, DataSetText or ResultAsXmlRecordset as unescaped XML, then a nametable or
        /// NewDataSet element.
        /// </summary>
        public static bool ParseDataSetResponse( string response, ref string dataSet, out string result ) {
            result = "";
            bool wasParsed = false;
            XElement root = TryLoadRootElement( response );
            if( root is null )
                return wasParsed;
            XElement element = FindElementByPath( root, "DataSetText" );
            if( element != null )
                dataSet = element.GetValue();
            else {
                element = FindElementByPath( root, "DataSet", "DataSetText", "ResultAsXmlRecordset" );
                if( element != null )
                    dataSet = element.ToXmlUnescaped();
                else {
                    IEnumerable<XElement> children = root.Descendants();
                    // Matches by local name, so unlike FindElementByPath this finds the element
                    // under any namespace.
                    XElement nameTable = children.FirstOrDefault( c => c.Name.LocalName is "nametable" or "NewDataSet" );
                    bool hasNameTableElements = nameTable?.HasElements ?? false;
                    if( nameTable != null ) {
                        string nameTableText = nameTable.GetValue();
                        // Uses the XML form when the element has child elements or its text starts
                        // with markup, and the plain text otherwise.
                        if( hasNameTableElements || nameTableText.StartsWith( "<" ) )
                            dataSet = nameTable.ToXmlUnescaped();
                        else
                            dataSet = nameTable.GetValue();
                    }
                }
            }
            // An UpgradedUri element replaces whatever dataSet was set above.
            element = FindElementByPath( root, "UpgradedUri" );
            if( element != null )
                dataSet = element.ToXmlUnescaped();

            // A Result element takes precedence, and the early return skips the
            // ResultForHistoryForm and Results lookup.
            element = FindElementByPath( root, "Result" );
            if( element is not null ) {
                result = element.ToXmlUnescaped();
                wasParsed = true;
                return wasParsed;
            }
            XElement response_root = FindElementByPath( root, "ResultForHistoryForm", "Results" );
            if( response_root != null ) {
                result = response_root.ToXmlUnescaped();
            }

            wasParsed = true;
            return wasParsed;
        }
        /// <summary>
        /// Follows the same pattern as ParseDataSetResponse but reads DownloadUserAccountsResult.
        /// It applies an extra unescaping step for XML and CDATA, and has no UpgradedUri override.
        /// </summary>
        public static bool ParseDownloadUserAccountsResponse( string response, ref string dataSet, out string result ) {
            result = "";
            bool wasParsed = false;
            XElement root = TryLoadRootElement( response );
            if( root is null )
                return wasParsed;
            XElement element = FindElementByPath( root, "DownloadUserAccountsResult" );
            if( element != null )
                dataSet = element.ToXmlUnescaped().UnescapeXmlAndCData();
            else {
                IEnumerable<XElement> children = root.Descendants();
                XElement nameTable = children.FirstOrDefault( c => c.Name.LocalName is "nametable" or "NewDataSet" );
                bool hasNameTableElements = nameTable?.HasElements ?? false;
                if( nameTable != null ) {
                    string nameTableText = nameTable.GetValue();
                    if( hasNameTableElements || nameTableText.StartsWith( "<" ) )
                        dataSet = nameTable.ToXmlUnescaped();
                    else
                        dataSet = nameTable.GetValue();
                }
            }
            element = FindElementByPath( root, "Result" );
            if( element is not null ) {
                result = element.ToXmlUnescaped();
                wasParsed = true;
                return wasParsed;
            }
            XElement response_root = FindElementByPath( root, "ResultForHistoryForm", "Results" );
            if( response_root != null ) {
                result = response_root.ToXmlUnescaped();
            }

            wasParsed = true;
            return wasParsed;
        }
        /// <summary>
        /// Reads a date and a dataset from one response; the date is parsed from the element named
        /// by dateElementName.
        /// </summary>
        public static bool ParseDateTimeDataSetResponse( string response, string dateElementName, ref DateTime dateValue, ref string dataSet, out string result ) {
            result = "";
            bool wasParsed = false;
            XElement root = TryLoadRootElement( response );
            if( root is null )
                return wasParsed;
            XElement element;
            // dateElementName must be non-empty, because its first character is indexed here
            // before any lookup.
            XElement node = FindElementByPath( root, dateElementName, char.ToLowerInvariant( dateElementName[0] ) + dateElementName.Substring( 1 ) );
            // Invariant culture with RoundtripKind keeps the kind the text implies: a trailing Z
            // gives a Utc value, and text without an offset gives Unspecified. If parsing fails,
            // dateValue keeps its incoming value.
            if( node != null && DateTime.TryParse( node.GetValue(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime value ) )
                dateValue = value;
            element = FindElementByPath( root, "DataSet", "DataSetText", "ResultAsXmlRecordset" );
            if( element != null )
                dataSet = element.GetValue();

            element = FindElementByPath( root, "Result" );
            if( element is not null ) {
                result = element.ToXmlUnescaped();
                wasParsed = true;
                return wasParsed;
            }
            element = FindElementByPath( root, "ResultForHistoryForm", "Results" );

            if( element != null )
                result = element.ToXmlUnescaped();

            wasParsed = true;
            return wasParsed;
        }
        /// <summary>
        /// Differs from ParseDateTimeDataSetResponse in how result is filled. It takes the plain
        /// text of Result, or of Description when Result is absent, rather than unescaped XML, and
        /// never consults ResultForHistoryForm.
        /// </summary>
        public static bool ParseDateTimeDataSetResponse_Old( string response, string dateElementName, ref DateTime dateValue, ref string dataSet, out string result ) {
            result = string.Empty;
            bool wasParsed = false;
            XElement root = TryLoadRootElement( response );
            if( root is null )
                return wasParsed;
            XElement element;
            XElement node = FindElementByPath( root, dateElementName, char.ToLowerInvariant( dateElementName[0] ) + dateElementName.Substring( 1 ) );
            if( node != null && DateTime.TryParse( node.GetValue(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime value ) )
                dateValue = value;
            element = FindElementByPath( root, "DataSet", "DataSetText", "ResultAsXmlRecordset" );
            if( element != null )
                dataSet = element.GetValue();
            element = FindElementByPath( root, "Result", "Description" );
            if( element != null ) {
                result = element.GetValue();
            }
            wasParsed = true;

            return wasParsed;
        }
        /// <summary>
        /// Looks for the date under elementName, then its lowercased form, then
        /// ResultAsXmlRecordset, then Value. The first of these that exists is parsed, even if a
        /// later one would hold a valid date.
        /// </summary>
        public static bool ParseDateTimeResponse( string response, string elementName, ref DateTime dateValue, out string result ) {
            result = string.Empty;
            bool wasParsed = false;
            XElement root = TryLoadRootElement( response );
            if( root is null )
                return wasParsed;
            XElement node = FindElementByPath( root, elementName, char.ToLowerInvariant( elementName[0] ) + elementName.Substring( 1 ), "ResultAsXmlRecordset", "Value" );
            if( node != null && DateTime.TryParse( node.GetValue(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime value ) ) {
                dateValue = value;
            }
            // The result is the text of Result, or of Description when Result is absent; without
            // either it stays empty, yet the method still returns true.
            XElement element = FindElementByPath( root, "Result", "Description" );
            if( element != null )
                result = element.GetValue();
            wasParsed = true;

            return wasParsed;
        }
    }
}
