/*
 * Sends form-encoded web service calls and turns their XML replies into plain values.
 * PostWebService collects name/value pairs into a dictionary and waits for
 * FormEncoding.CallMethodAsync to finish. The Parse methods all begin with ToResponseRoot, which
 * yields null for empty or malformed XML, and then look up elements through FindResponseElement.
 * Most parsers fill the data value first and then set result from Status, falling back to
 * ErrorMessage or Message. They return false when the reply is not XML; ParseIntResponse also
 * returns false when its value is not an integer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.IO.Compression;
using System.Web;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Diagnostics;
using System.Data.SqlClient;

namespace QlmLicenseLib
{
    //----------------------------------------------------------------------
    public static partial class QlmLicenseWebServiceExtensions
    {
        #region Private methods
        //----------------------------------------------------------------------
        private static string PostWebService(this QlmLicense license, string webServiceUrl, string methodName, params (string, object)[] parameters)
        {
            // Assignment through the indexer lets a repeated name keep its last value, so
            // ("id",1),("id",2) sends id=2.
            var parms = new Dictionary<string, object>();
            foreach ((string, object) parameter in parameters)
                parms[parameter.Item1] = parameter.Item2;
            // Blocks the calling thread until the call completes, with no cancellation;
            // GetAwaiter().GetResult() rethrows the task's own exception rather than an
            // AggregateException.
            string response = FormEncoding.CallMethodAsync(license, webServiceUrl, methodName, parms, CancellationToken.None).GetAwaiter().GetResult();
            return response;
        }
        //----------------------------------------------------------------------
        private static XElement ToResponseRoot(string response)
        {
            // Null or empty text gives a null root, which every parser reports by returning false.
            if (string.IsNullOrEmpty(response))
                return null;
            try
            {
                // Malformed XML throws here; the catch turns that into the same null result as an
                // empty reply.
                XElement responseElem = XElement.Load(new StringReader(response));
                // Debug.WriteLine is compiled only into DEBUG builds, so release builds skip this
                // trace.
                Debug.WriteLine(responseElem == null ? "<null>" : responseElem.ToString());
                return responseElem;
            }
            catch { return null; }
        }
        //----------------------------------------------------------------------
        private static XElement FindResponseElement(XElement root, params string[] names)
        {
            // Callers pass the result of ToResponseRoot straight in, so a null root must give null
            // rather than throw.
            if (root == null)
                return null;
            // Names are tried in the order given, and the first name found anywhere wins before
            // the next name is tried. Each name must be non-empty because its first character is
            // read below.
            foreach (string name in names)
            {
                // The direct child is checked before any deeper descendant, so an immediate child
                // beats a nested element of the same name. A plain string converts to an XName
                // with no namespace, so only un-namespaced elements match.
                XElement dataElem = root.Element(name);
                if (dataElem != null)
                    return dataElem;
                dataElem = root.Descendants(name).FirstOrDefault();
                if (dataElem != null)
                    return dataElem;
               // try alternative capitalization xxxResult -> XxxResult
               string otherName = Char.ToUpper(name[0]) + name.Substring(1);
               dataElem = root.Element(otherName);
               if (dataElem != null)
                   return dataElem;
               dataElem = root.Descendants(otherName).FirstOrDefault();
               if (dataElem != null)
                   return dataElem;
            }
            return null;
        }
        //----------------------------------------------------------------------
        #endregion
        #region Public Methods
        //----------------------------------------------------------------------
        public static bool ParseDataSetResponse(string response, ref string dataSet, out string result)
        {
            // result is an out parameter, so it is set before the first possible return. dataSet
            // is ref and is left unchanged when no source below matches.
            result = string.Empty;
            XElement root = ToResponseRoot(response);
            if (root == null)
                return false;
            var dataSetElement = FindResponseElement(root, "DataSet");
            if (dataSetElement != null)
            {
                dataSet = dataSetElement.Value;
            }
            else
            {
                // check ODATA
                dataSetElement = FindResponseElement(root, "content", "properties", "CurrentValue");
                if (dataSetElement != null)
                {
                    dataSet = dataSetElement.Value;
                }
                else
                {
                    // check JSON
                    var jsonContent = root.Descendants().FirstOrDefault(node => node.Name.LocalName == "Content");
                    if (jsonContent != null)
                    {
                        // When Content has child elements or its text mentions d:CurrentValue, the
                        // whole element's XML markup is kept instead of its flattened text.
                        if (jsonContent.HasElements || jsonContent.Value.Contains("d:CurrentValue"))
                            dataSet = jsonContent.ToString();
                        else
                            dataSet = jsonContent.Value;
                    }
                }
            }
            // A Result element, when present, overrides whatever the DataSet, OData or Content
            // branches stored.
            var resultElem = FindResponseElement(root, "Result");
            if (resultElem != null)
                dataSet = resultElem.Value;
            // Status takes precedence over ErrorMessage and Message. If none of them exist, true
            // is still returned with an empty result.
            XElement statusElement = FindResponseElement(root, "Status");
            if (statusElement != null)
            {
                result = statusElement.Value;
                return true;
            }
            XElement errorMessageElement = FindResponseElement(root, "ErrorMessage", "Message");
            if (errorMessageElement != null)
                result = errorMessageElement.Value;
            return true;
        }
        //----------------------------------------------------------------------
        public static bool ParseDownloadUserAccountsResponse(string response, ref string dataSet, out string result)
        {
            result = string.Empty;
            XElement root = ToResponseRoot(response);
            if (root == null)
                return false;
            // The account data arrives as base64 of UTF-8 text; invalid base64 makes
            // Convert.FromBase64String throw, and that exception is not caught here.
            XElement base64Element = FindResponseElement(root, "DownloadUserAccountsResult");
            if (base64Element != null)
            {
                dataSet = Encoding.UTF8.GetString(Convert.FromBase64String(base64Element.Value));
            }
            else
            {
                XElement dataSetElement = root.Descendants().FirstOrDefault(node => node.Name.LocalName == "Content");
                if (dataSetElement != null)
                {
                    // Child elements, or text containing the word Content, keep the element's
                    // markup; otherwise only its text is stored.
                    if (dataSetElement.HasElements || dataSetElement.Value.Contains("Content"))
                    {
                        dataSet = dataSetElement.ToString();
                    }
                    else
                    {
                        dataSet = dataSetElement.Value;
                    }
                }
            }
            XElement statusElement = FindResponseElement(root, "Status");
            if (statusElement != null)
            {
                result = statusElement.Value;
                return true;
            }
            XElement errorMessageElement = FindResponseElement(root, "ErrorMessage", "Message");
            if (errorMessageElement != null)
                result = errorMessageElement.Value;
            return true;
        }
        //----------------------------------------------------------------------
        public static bool ParseDateTimeDataSetResponse(string response, string dateElementName, ref DateTime dateValue, ref string dataSet, out string result)
        {
            result = string.Empty;
            XElement root = ToResponseRoot(response);
            if (root == null)
                return false;
            // dateElementName must be non-empty because its first character is uppercased for the
            // second lookup name.
            var dateElement = FindResponseElement(root, dateElementName, Char.ToUpper(dateElementName[0]) + dateElementName.Substring(1));
            if (dateElement != null)
            {
                // RoundtripKind keeps the kind the text states: a trailing Z gives a Utc value,
                // and no zone gives Unspecified. A failed parse leaves dateValue unchanged.
                if (DateTime.TryParse(dateElement.Value, null, System.Globalization.DateTimeStyles.RoundtripKind, out DateTime dt))
                    dateValue = dt;
            }
            // ReturnDataSet is tried before DataSet and then CurrentValue.
            var dataSetElement = FindResponseElement(root, "ReturnDataSet", "DataSet", "CurrentValue");
            if (dataSetElement != null)
                dataSet = dataSetElement.Value;
            XElement statusElement = FindResponseElement(root, "Status");
            if (statusElement != null)
            {
                result = statusElement.Value;
                return true;
            }
            XElement errorMessageElement = FindResponseElement(root, "ErrorMessage", "Message");
            if (errorMessageElement != null)
                result = errorMessageElement.Value;
            return true;
        }
        //----------------------------------------------------------------------
        public static bool ParseDateTimeDataSetResponse_Old(string response, string dateElementName, ref DateTime dateValue, ref string dataSet, out string result)
        {
            result = string.Empty;
            XElement root = ToResponseRoot(response);
            if (root == null)
                return false;
            var dateElement = FindResponseElement(root, dateElementName, Char.ToUpper(dateElementName[0]) + dateElementName.Substring(1));
            if (dateElement != null)
            {
                if (DateTime.TryParse(dateElement.Value, null, System.Globalization.DateTimeStyles.RoundtripKind, out DateTime dt))
                    dateValue = dt;
            }
            // Unlike ParseDateTimeDataSetResponse, the data set comes from properties,
            // CurrentValue or Text, and Status is never consulted.
            var dataSetElement = FindResponseElement(root, "properties", "CurrentValue", "Text");
            if (dataSetElement != null)
                dataSet = dataSetElement.Value;
            // An element named Text can serve as the error message here.
            var resultElement = FindResponseElement(root, "ErrorMessage", "Text");
            if (resultElement != null)
                result = resultElement.Value;
            return true;
        }
        //----------------------------------------------------------------------
        public static bool ParseDateTimeResponse(string response, string elementName, ref DateTime dateValue, out string result)
        {
            result = string.Empty;
            XElement root = ToResponseRoot(response);
            if (root == null)
                return false;
            // If neither form of elementName is found, ExpireDate and then ReturnExpireDate are
            // tried.
            var dateElement = FindResponseElement(root, elementName, Char.ToUpper(elementName[0]) + elementName.Substring(1), "ExpireDate", "ReturnExpireDate");
            if (dateElement != null)
            {
                if (DateTime.TryParse(dateElement.Value, null, System.Globalization.DateTimeStyles.RoundtripKind, out DateTime dt))
                    dateValue = dt;
            }
            // Result is preferred over ErrorMessage, and no Status lookup happens in this parser.
            var resultElement = FindResponseElement(root, "Result", "ErrorMessage");
            if (resultElement != null)
                result = resultElement.Value;
            return true;
        }
        //----------------------------------------------------------------------
        public static bool ParseStringResponse(string response, string elementName, out string value, out string result)
        {
            value = string.Empty;
            result = string.Empty;
            XElement root = ToResponseRoot(response);
            if (root == null)
                return false;
            // When neither name matches, value stays empty while the method still returns true.
            var valueElement = FindResponseElement(root, elementName, Char.ToUpper(elementName[0]) + elementName.Substring(1));
            if (valueElement != null)
                value = valueElement.Value;
            XElement statusElement = FindResponseElement(root, "Status");
            if (statusElement != null)
            {
                result = statusElement.Value;
                return true;
            }
            // Reached only when no Status element exists.
            var resultElement = FindResponseElement(root, "ErrorMessage", "Message");
            if (resultElement != null)
                result = resultElement.Value;
            return true;
        }
        //----------------------------------------------------------------------
        public static bool ParseStringResponse_Old(string response, string elementName, out string value, out string result)
        {
            value = string.Empty;
            result = string.Empty;
            XElement root = ToResponseRoot(response);
            if (root == null)
                return false;
            var valueElement = FindResponseElement(root, elementName, Char.ToUpper(elementName[0]) + elementName.Substring(1));
            if (valueElement != null)
                value = valueElement.Value;
            // Unlike ParseStringResponse, result comes from ErrorMessage or Text, and Status is
            // ignored.
            var resultElement = FindResponseElement(root, "ErrorMessage", "Text");
            if (resultElement != null)
                result = resultElement.Value;
            return true;
        }
        //----------------------------------------------------------------------
        public static bool ParseIntResponse(string response, string elementName, out int value, out string result)
        {
            value = 0;
            result = string.Empty;
            XElement root = ToResponseRoot(response);
            if (root == null)
                return false;
            var valueElement = FindResponseElement(root, elementName, Char.ToUpper(elementName[0]) + elementName.Substring(1));
            // parsed is true when the element is missing, leaving value 0, or when its text is an
            // integer, so "42" gives 42. Text like "12a" makes it false, and TryParse resets value
            // to 0.
            bool parsed = valueElement == null || int.TryParse(valueElement.Value, out value);
            XElement statusElement = FindResponseElement(root, "Status");
            if (statusElement != null)
            {
                result = statusElement.Value;
                // Returns the parse outcome rather than true, so a bad integer is reported even
                // when Status is present.
                return parsed;
            }
            var resultElement = FindResponseElement(root, "ErrorMessage", "Message");
            if (resultElement != null)
                result = resultElement.Value;
            return parsed;
        }
        //----------------------------------------------------------------------
        public static bool ParseBytesResponse(string response, string elementName, out byte[] bytes, out string result)
        {
            bytes = null;
            result = string.Empty;
            XElement root = ToResponseRoot(response);
            if (root == null)
                return false;
            // Besides both forms of elementName, generic Value and Text elements are accepted as
            // the payload.
            var bytesElement = FindResponseElement(root, elementName, Char.ToUpper(elementName[0]) + elementName.Substring(1), "Value", "Text");
            if (bytesElement != null)
            {
                // Empty text is skipped, so bytes stays null.
                if (!string.IsNullOrEmpty(bytesElement.Value))
                {
                    try
                    {
                        // Invalid base64 is swallowed and leaves bytes null, so a null payload can
                        // mean missing, empty or malformed.
                        bytes = System.Convert.FromBase64String(bytesElement.Value);
                    }
                    catch { }
                }
            }
            XElement statusElement = FindResponseElement(root, "Status");
            if (statusElement != null)
            {
                result = statusElement.Value;
                return true;
            }
            var resultElement = FindResponseElement(root, "ErrorMessage", "Message");
            if (resultElement != null)
                result = resultElement.Value;
            return true;
        }
        //----------------------------------------------------------------------
        #endregion
    }
    //----------------------------------------------------------------------
}
